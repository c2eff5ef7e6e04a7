/*
 * Holds a user-defined file layout: extension, separator text and an ordered list of columns. Both
 * constructors call GenerateId on TSObject. The parameterless one leaves all three fields null.
 * The other stores the caller's column list reference, so later changes to that list show through
 * ColumnsList.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Interfaces
{
    public class TSUserFormat : TSObject
    {
        public TSUserFormat()
        {
            base.GenerateId();
        }

        public TSUserFormat(string csExtensionFile, string chSeparator, List<TSUserFormatColumn> cColumnsList)
        {
            base.GenerateId();
            this.m_csExtensionFile = csExtensionFile;
            this.m_chSeparator = chSeparator;
            this.m_cColumnsList = cColumnsList;
        }

        private string m_csExtensionFile;
        private string m_chSeparator;
        private List<TSUserFormatColumn> m_cColumnsList;

        public string ExtensionFile
        {
            get { return m_csExtensionFile; }
            set { m_csExtensionFile = value; }
        }
        public string Separator
        {
            get { return m_chSeparator; }
            set { m_chSeparator = value; }
        }
        public List<TSUserFormatColumn> ColumnsList
        {
            get { return m_cColumnsList; }
            set { m_cColumnsList = value; }
        }
    }
    
}
