/*
 * Holds plain records for text records: TSRiga0 stores a header of year, protocol, municipality
 * code, sheet, parcel, technician, qualification and province with an ordinary/other flag, and
 * TSRiga9 a closing record whose precision and version fields get defaults when left empty. TSData
 * is a name with up to two untyped values; TSRiga9.SetTipologia reads one to fill its two type
 * fields. None of these classes validates the text it stores.
 */
using System;

namespace Interfaces
{
    public class TSRiga0
    {
        private string m_csAnno = "";
        private string m_csProtocollo = "";
        private string m_csCodeComune = "";
        private string m_csFoglio = "";
        private string m_csMappale = "";
        private string m_csTecnico = "";
        private string m_csProf = "";
        private string m_csProvincia = "";
        /// <summary>
        /// Defaults to true; only the parameterized constructor, SetRiga0 or the setter change it.
        /// </summary>
        private bool m_bIsOrdinaria = true;
        public TSRiga0()
        {
            m_csAnno = "";
            m_csProtocollo = "";
            m_csCodeComune = "";
            m_csFoglio = "";
            m_csMappale = "";
            m_csTecnico = "";
            m_csProf = "";
            m_csProvincia = "";
        }

        public TSRiga0(string csAnno, string csProt, string csCodeCom,
            string csFoglio, string csMappale,
            string csTecnico, string csProf, string csProv, bool bIsOrdinaria)
        {
            // Delegates to SetRiga0, which copies every argument as given, so a null argument
            // stays null instead of becoming the empty default.
            SetRiga0(csAnno, csProt, csCodeCom, csFoglio, csMappale, csTecnico, csProf, csProv, bIsOrdinaria);
        }

        public void SetRiga0(string csAnno, string csProt, string csCodeCom,
            string csFoglio, string csMappale, string csTecnico, string csProf, string csProv,
            bool bIsOrdinaria)
        {
            m_csAnno = csAnno;
            m_csProtocollo = csProt;
            m_csCodeComune = csCodeCom;
            m_csFoglio = csFoglio;
            m_csMappale = csMappale;
            m_csTecnico = csTecnico;
            m_csProf = csProf;
            m_csProvincia = csProv;
            m_bIsOrdinaria = bIsOrdinaria;
        }

        public string Anno
        {
            get { return m_csAnno; }
            set { m_csAnno = value; }
        }

        public string Protocollo
        {
            get { return m_csProtocollo; }
            set { m_csProtocollo = value; }
        }

        public string CodeComune
        {
            get { return m_csCodeComune; }
            set { m_csCodeComune = value; }
        }

        public string Foglio
        {
            get { return m_csFoglio; }
            set { m_csFoglio = value; }
        }

        public string Mappale
        {
            get { return m_csMappale; }
            set { m_csMappale = value; }
        }

        public string Tecnico
        {
            get { return m_csTecnico; }
            set { m_csTecnico = value; }
        }

        public string Qualifica
        {
            get { return m_csProf; }
            set { m_csProf = value; }
        }

        public string Provincia
        {
            get { return m_csProvincia; }
            set { m_csProvincia = value; }
        }

        public bool IsOrdinaria
        {
            get { return m_bIsOrdinaria; }
            set { m_bIsOrdinaria = value; }
        }
    }

    /// <summary>
    /// A named pair of untyped values; callers must know what types Value and Value2 hold before
    /// casting them.
    /// </summary>
    public class TSData
    {
        private string m_csName;
        private object m_cValue;
        private object m_cValue2;

        public TSData() { }
        public TSData(string csName, object cValue)
        {
            m_csName = csName;
            m_cValue = cValue;
        }
        public TSData(string csName, object cValue, object cValue2)
        {
            m_csName = csName;
            m_cValue = cValue;
            m_cValue2 = cValue2;
        }

        public string Name
        {
            get { return m_csName; }
            set { m_csName = value; }
        }

        public object Value
        {
            get { return m_cValue; }
            set { m_cValue = value; }
        }

        public object Value2
        {
            get { return m_cValue2; }
            set { m_cValue2 = value; }
        }
        /// <summary>
        /// Returns only the name, so wherever the object is turned to text, just Name shows.
        /// </summary>
        public override string ToString()
        {
            return m_csName;
        }
    }

    public class TSRiga9
    {
        private string m_csQuota = "";
        /// <summary>
        /// Linear and angular precision default to "10" and "100" and survive an empty argument to
        /// SetRiga9.
        /// </summary>
        private string m_csPrecLin = "10";
        private string m_csPrecAng = "100";
        private string m_csEstMedia = "";
        private string m_csVersion = "";
        private string m_csTipoAgg = "";
        private string m_csTipoAttoAgg = "";
        private string m_csNote = "";

        public TSRiga9()
        {
            m_csQuota = "";
            m_csPrecLin = "10";
            m_csPrecAng = "100";
            m_csEstMedia = "";
            m_csVersion = "";
            m_csTipoAgg = "";
            m_csTipoAttoAgg = "";
            m_csNote = "";
        }

        public TSRiga9(string csQuota, string csPrecLin, string csPrecAng, string csEstMedia, 
                       string csVer, string csTipoAgg, string csTipoAttoAgg, string csNote)
        {
            SetRiga9(csQuota, csPrecLin, csPrecAng, csEstMedia, csVer, csTipoAgg, csTipoAttoAgg, csNote);
        }
        /// <summary>
        /// Precision arguments that are null or empty keep the current values rather than clearing
        /// them; the other fields are copied as given, and an empty version is replaced by a fixed
        /// version text.
        /// </summary>
        public void SetRiga9(string csQuota, string csPrecLin, string csPrecAng, string csEstMedia,
                       string csVer, string csTipoAgg, string csTipoAttoAgg, string csNote)
        {
            m_csQuota = csQuota;
            if (!string.IsNullOrEmpty(csPrecLin))
                m_csPrecLin = csPrecLin;
            if (!string.IsNullOrEmpty(csPrecAng))
                m_csPrecAng = csPrecAng;
            m_csEstMedia = csEstMedia;
            m_csVersion = csVer;
            m_csTipoAgg = csTipoAgg;
            m_csTipoAttoAgg = csTipoAttoAgg;
            m_csNote = csNote;
            if (string.IsNullOrEmpty(csVer))
            {
                m_csVersion = "PREGEO 10.00-G,Stda 1.08";
            }
        }

        public string Quota
        {
            get { return m_csQuota; }
            set { m_csQuota = value; }
        }

        public string PrecLin
        {
            get { return m_csPrecLin; }
            set { m_csPrecLin = value; }
        }

        public string PrecAng
        {
            get { return m_csPrecAng; }
            set { m_csPrecAng = value; }
        }

        public string EstMedia
        {
            get { return m_csEstMedia; }
            set { m_csEstMedia = value; }
        }

        public string Version
        {
            get { return m_csVersion; }
            set { m_csVersion = value; }
        }

        public string TipoAgg
        {
            get { return m_csTipoAgg; }
            set { m_csTipoAgg = value; }
        }

        public string TipoAttoAgg
        {
            get { return m_csTipoAttoAgg; }
            set { m_csTipoAttoAgg = value; }
        }

        public string Note
        {
            get { return m_csNote; }
            set { m_csNote = value; }
        }

        /// <summary>
        /// Value2 and Value must be non-null, since ToString is called on both; with Value2 "P9"
        /// TipoAgg takes Value and TipoAttoAgg is cleared.
        /// </summary>
        public void SetTipologia(TSData cTipologia)
        {
            if (cTipologia.Value2.ToString() == "P9")
            {
                m_csTipoAgg = cTipologia.Value.ToString();
                m_csTipoAttoAgg = "";
            }
            else
            {
                // Other types record the name in TipoAttoAgg and cut TipoAgg to its prefix: a
                // Value "16A" gives "16", and since only the start is checked, "130" gives "13".
                m_csTipoAttoAgg = "DettaglioTipoAgg=" + cTipologia.Name.ToString();
                m_csTipoAgg = cTipologia.Value.ToString();
                if (m_csTipoAgg.StartsWith("16"))
                    m_csTipoAgg = "16";
                else if (m_csTipoAgg.StartsWith("13"))
                    m_csTipoAgg = "13";
            }

        }
    }
}
