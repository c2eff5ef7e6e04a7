/*
 * Describes one instrument: its name, brand code, instrument code, file extension and flags, on
 * top of the data-format state in TSDataParserMng. The constructors copy values from arguments or
 * from an IStrumento. The methods turn that state into a column list and into a file-dialog filter
 * string, and resolve the brand name through TSStrumentiMng.
 */
using System;

namespace Interfaces
{
    public class TSStrumento : TSDataParserMng
    {
        private string m_csNome;
        
        /// <summary>
        /// Only this constructor generates a code. The (name, brand) constructor leaves
        /// CodiceStrumento null.
        /// </summary>
        public TSStrumento()
        {
            GenerateCodiceStrumento();
        }



        protected void GenerateCodiceStrumento()
        {
            // Reads the first eight bytes of a new GUID as an Int64, so the decimal code may be
            // negative.
            long nTime = BitConverter.ToInt64(Guid.NewGuid().ToByteArray(), 0);
            
            m_csCodiceStrumento = nTime.ToString();
        }

        private string m_csCodiceMarca;
        private string m_csCodiceStrumento;
        private string m_csExtensionFile = ".txt";
        private bool m_bIsReadLavori = false;
        private bool m_bIsCommunicator = false;

        public string Nome
        {
            get { return m_csNome; }
            set { m_csNome = value; }
        }
        public string CodiceMarca
        {
            get { return m_csCodiceMarca; }
            set { m_csCodiceMarca = value; }
        }
        public string CodiceStrumento
        {
            get { return m_csCodiceStrumento; }
            set { m_csCodiceStrumento = value; }
        }
        public string ExtensionFile
        {
            get { return m_csExtensionFile; }
            set { m_csExtensionFile = value; }
        }
        public bool IsReadLavori
        {
            get { return m_bIsReadLavori; }
            set { m_bIsReadLavori = value; }
        }
        public bool IsCommunicator
        {
            get { return m_bIsCommunicator; }
            set { m_bIsCommunicator = value; }
        }

        public TSStrumento(string csNome, string csCodiceMarca)
        {
            m_csNome = csNome;
            m_csCodiceMarca = csCodiceMarca;
        }

        public TSStrumento(string csNome, string csCodiceMarca, string csCodiceStr, TSDataFormat eDataFormat,
            TSCommunicationType eCommType, string csExt, bool bIsReadLavori, bool bIsCoordFormat = false)
        {
            m_csNome = csNome;
            m_csCodiceMarca = csCodiceMarca;
            m_csCodiceStrumento = csCodiceStr;
            m_eFormatoDati = eDataFormat;
            m_eCommunicationType = eCommType;
            m_csExtensionFile = csExt;
            m_bIsReadLavori = bIsReadLavori;
            m_bIsCoordFormat = bIsCoordFormat;
        }

        public TSStrumento(IStrumento cStrum)
        {
            m_csCodiceStrumento = cStrum.CodiceStrumento;
            m_csCodiceMarca = cStrum.CodiceMarca;
            m_csNome = cStrum.Nome;
            m_csExtensionFile = cStrum.ExtensionFile;
            m_eFormatoDati = cStrum.DataFormat;
            m_eCommunicationType = cStrum.CommunicationType;
            m_bIsReadLavori = cStrum.IsReadLavori;
            m_bIsCoordFormat = cStrum.IsCoordFormat;
            m_bIsCommunicator = cStrum.IsCommunicator;
        }

        /// <summary>
        /// Picks ColumnsGPSList when IsGPS is true, otherwise ColumnsList, and joins the entries
        /// with ", " (for example "X, Y, Z"). An empty list gives "".
        /// </summary>
        public string GetColumnsString()
        {
            string nameCol = "";

            if (IsGPS)
            {
                for (int i = 0; i < ColumnsGPSList.Count; i++)
                {
                    nameCol += ColumnsGPSList[i].ToString();
                    if (i != ColumnsGPSList.Count - 1)
                    {
                        nameCol += ", ";
                    }
                }
            }
            else
            {
                for (int i = 0; i < ColumnsList.Count; i++)
                {
                    nameCol += ColumnsList[i].ToString();
                    if (i != ColumnsList.Count - 1)
                    {
                        nameCol += ", ";
                    }
                }
            }
            return nameCol;
        }
        /// <summary>
        /// Builds a filter in "label|pattern" pairs with the instrument's own extension first. For
        /// ".dat" it yields "DAT Files|*.DAT;*.dat|Txt Files|*.txt|Csv Files|*.csv|Asc
        /// Files|*.asc", leaving out the duplicate. A null or empty extension returns all four
        /// standard entries.
        /// </summary>
        public string GetExtensionFileFromFormat()
        {
            if (String.IsNullOrEmpty(m_csExtensionFile))
            {
                return "Txt Files|*.txt|Dat Files|*.dat|Csv Files|*.csv|Asc Files|*.asc";
            }
            string result = m_csExtensionFile.Replace(".", "").ToUpper();
            string res = result;
            res += " Files|*." + res + ";*." + res.ToLower();
            if (result != "TXT")
            {
                res += "|Txt Files|*.txt";
            }
            if (result != "DAT")
            {
                res += "|Dat Files|*.dat";
            }
            if (result != "CSV")
            {
                res += "|Csv Files|*.csv";
            }
            if (result != "ASC")
            {
                res += "|Asc Files|*.asc";
            }
            return res;
        }

        /// <summary>
        /// Returns "" when no brand has this CodiceMarca.
        /// </summary>
        public string GetNomeMarca()
        {
            TSStrumento cBrand;
            if (!TSStrumentiMng.GetMarca(CodiceMarca, out cBrand))
            {
                return "";
            }
            else
            {
                return cBrand.Nome;
            }
        }
    }
}
