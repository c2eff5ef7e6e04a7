/*
 * Describes one configured total station, holding its brand code, name, unique code, file
 * extension, communication type and data format, and inherits the plug-in parsing of
 * TSDataParserMng. The constructors fill these fields from plain values or from an IStrumento. The
 * helper methods turn them into display text: a column list, a file dialog filter, and the brand
 * name looked up through TSStrumentiMng.
 */
using System;
using System.Windows.Forms;

using Interfaces;

namespace TotalStation
{
    /// <summary>
    /// Classe per la gestione delle stazioni totali che si appoggia poi a DLL
    /// </summary>
    public class TSStrumento : TSDataParserMng
    {
        /// <summary>
        /// Default extension, kept unless a constructor or ExtensionFile replaces it.
        /// </summary>
        private string m_csExtensionFile = ".txt";
        /// <summary>
        /// Nome marca
        /// </summary>
        private string m_csNome;
        public string Nome { get { return m_csNome; } set { m_csNome = value; } }
        /// <summary>
        /// Codice marca
        /// </summary>
        private string m_csCodiceMarca;
        public string CodiceMarca { get { return m_csCodiceMarca; } set { m_csCodiceMarca = value; } }
        /// <summary>
        /// Codice unico dello strumento
        /// </summary>
        private string m_csCodiceStrumento;
        public string CodiceStrumento { get { return m_csCodiceStrumento; } set { m_csCodiceStrumento = value; } }
        /// <summary>
        /// Estensione file
        /// </summary>
        public string ExtensionFile { get { return m_csExtensionFile; } set { m_csExtensionFile = value; } }
        /// <summary>
        /// Flag per sapere se lo strumento gestisce la lista dei lavori
        /// </summary>
        private bool m_bIsReadLavori;
        public bool IsReadLavori { get { return m_bIsReadLavori; } set { m_bIsReadLavori = value; } }
         
        public TSStrumento()
        {
            // Only the parameterless constructor creates a new code; the other constructors use
            // the code they are given or leave it null.
            GenerateCodiceStrumento();
        }
        protected void GenerateCodiceStrumento()
        {
            // The first 8 bytes of a new GUID are read as a signed Int64, so the code is a decimal
            // number that may start with a minus sign.
            Byte[] buffer = Guid.NewGuid().ToByteArray();
            long iRoot = BitConverter.ToInt64(buffer, 0);
            m_csCodiceStrumento = iRoot.ToString();
        }
        public TSStrumento(string csNome, string csCodiceMarca)
        {            
            m_csNome = csNome;
            m_csCodiceMarca = csCodiceMarca;
        }
        public TSStrumento(string csNome, string csCodiceMarca, string csCodiceStr, TSDataFormat eDataFormat, TSCommunicationType eCommType, string csExt, bool bIsReadLavori)
        {
            m_csNome = csNome;
            m_csCodiceMarca = csCodiceMarca;
            m_csCodiceStrumento = csCodiceStr;
            m_eFormatoDati = eDataFormat;
            m_eCommunicationType = eCommType;
            m_csExtensionFile = csExt;
            m_bIsReadLavori = bIsReadLavori;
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
        }
        /// <summary>
        /// Funzione per ottenere il nome dell'elenco delle colonne
        /// </summary>
        public string GetColumnsString()
        {
            string csTxt = "";
            // Enum names are joined with ", " and no trailing separator, for example "Nome, Est";
            // an empty list gives an empty string.
            for (int i = 0; i < this.ColumnsList.Count; i++)
            {
                csTxt += this.ColumnsList[i].ToString();
                if (i != this.ColumnsList.Count - 1)
                    csTxt += ", ";
            }
            return csTxt;
        }
        /// <summary>
        /// Funzione per ottenere il l'estensione del file a seconda dei formati
        /// </summary>
        public string GetExtensionFileFromFormat()
        {
            // Returns a file dialog filter string: ".csv" gives "CSV Files|*.csv", and an empty
            // extension offers txt, dat and csv.
            if (string.IsNullOrEmpty(m_csExtensionFile) == true)
                return "Txt Files|*.txt|Dat Files|*.dat|Csv Files|*.csv";

            string csExt = m_csExtensionFile.Replace(".", "");
            csExt = csExt.ToUpper() + " Files|*." + csExt;
            return csExt;
        }
        /// <summary>
        /// Funzione per ritornare il nome della marca sapendo il codice univoco della marca
        /// </summary>
        /// <returns></returns>
        public string GetNomeMarca()
        {
            TSStrumento cStrum;
            // Looks up the brand by CodiceMarca; an unknown code returns an empty name.
            bool bTrov = TSStrumentiMng.GetMarca(this.CodiceMarca, out cStrum);
            if (bTrov == false) return "";
            return cStrum.Nome;
        }
    }
}
