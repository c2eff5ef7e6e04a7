/*
 * Describes a user-defined point export format as a file extension, a separator string and a list
 * of TSUserFormatColumn values. Both constructors call GenerateId before anything else.
 */
using System.Collections.Generic;

namespace TotalStation
{
    public enum TSUserFormatColumn { Nome, Est, Nord, Quota, Commento, Altro }
    public class TSUserFormat : TSObject
    {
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

        private string m_csExtensionFile;
        private string m_chSeparator;
        private List<TSUserFormatColumn> m_cColumnsList;

        /// <summary>
        /// Leaves the extension, separator and column list null until the properties are set.
        /// </summary>
        public TSUserFormat()
        {
            GenerateId();
        }

        public TSUserFormat(string csExtensionFile, string chSeparator, List<TSUserFormatColumn> cColumnsList)
        {
            GenerateId();
            this.m_csExtensionFile = csExtensionFile;
            this.m_chSeparator = chSeparator;
            // The list is stored as passed and is not copied, so later changes to the caller's
            // list show up in this format.
            this.m_cColumnsList = cColumnsList;
        }
    }
}
