/*
 * Holds plain records for survey data: IStrumento describes an instrument by codes, name, file
 * extension, data format, communication type and three flags, and TSPoint is a measured point.
 * TSPoint keeps horizontal angle, zenith angle, slope distance, horizontal distance and height
 * difference in step, with angles in gon (400 to a full turn, zenith 100 horizontal) turned to
 * radians as value * π / 200. Setting the zenith angle or slope distance recomputes distance and
 * height difference through CalcInfoDisl, while SetValuesDislivello goes the other way through
 * CalcInfoIncl.
 */
using System;

namespace Interfaces
{
    public class IStrumento
    {
        //Codice univoco dello strumento
        private string m_csCodiceStrumento;

        //Codice della marca di appartenenza
        private string m_csCodiceMarca;

        private string m_csNome;
        private string m_csExtensionFile;
        /// <summary>
        /// Protected, unlike the other fields, so derived classes can read and change the data
        /// format directly.
        /// </summary>
        protected TSDataFormat m_eFormatoDati;
        private TSCommunicationType m_eCommunicationType;
        private bool m_bIsReadLavori;
        private bool m_bIsCommunicator;
        private bool m_bIsCoordFormat;

        public string CodiceStrumento
        {
            get { return m_csCodiceStrumento; }
            set { m_csCodiceStrumento = value; }
        }

        public string CodiceMarca
        {
            get { return m_csCodiceMarca; }
            set { m_csCodiceMarca = value; }
        }

        public string Nome
        {
            get { return m_csNome; }
            set { m_csNome = value; }
        }

        public string ExtensionFile
        {
            get { return m_csExtensionFile; }
            set { m_csExtensionFile = value; }
        }

        public TSDataFormat DataFormat
        {
            get { return m_eFormatoDati; }
            set { m_eFormatoDati = value; }
        }

        public TSCommunicationType CommunicationType
        {
            get { return m_eCommunicationType; }
            set { m_eCommunicationType = value; }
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

        public bool IsCoordFormat
        {
            get { return m_bIsCoordFormat; }
            set { m_bIsCoordFormat = value; }
        }

        /// <summary>
        /// Sets only brand code and name; every other field keeps its default, null strings and
        /// false flags.
        /// </summary>
        public IStrumento(string csCodiceMarca, string csNome)
        {
            m_csCodiceMarca = csCodiceMarca;
            m_csNome = csNome;
        }

        public IStrumento(string csCodiceStrumento, string csCodiceMarca, string csNome, string csExtensionFile,
                          TSDataFormat eFormatoDati, TSCommunicationType eCommunicationType, bool bIsReadlavori,
                          bool bIsCoordFormat=false, bool bIsCommTr=false)
        {
            m_csCodiceStrumento = csCodiceStrumento;
            m_csCodiceMarca = csCodiceMarca;
            m_csNome = csNome;
            m_csExtensionFile = csExtensionFile;
            m_eFormatoDati = eFormatoDati;
            m_eCommunicationType = eCommunicationType;
            m_bIsReadLavori = bIsReadlavori;

            m_bIsCoordFormat = bIsCoordFormat;
            m_bIsCommunicator = bIsCommTr;
        }
    }

    public class TSPoint : TSObject
    {
        private string m_csStazione = "";
        private double m_dHPrisma;
        /// <summary>
        /// Starts at 100 gon, a horizontal sight, so a fresh point has its full slope distance as
        /// horizontal distance.
        /// </summary>
        private double m_dAngZenitale = 100;
        private double m_dAngolo;
        private double m_dDistInclinata;
        private double m_dDislivello;
        private double m_dDistanza;
        private bool m_bIsCoorType;

        #region PROPERTIES
        public string Stazione
        {
            get { return m_csStazione; }
            set { m_csStazione = value; }
        }

        public double HPrisma
        {
            get { return m_dHPrisma; }
            set { m_dHPrisma = value; }
        }

        public double AngZenitale
        {
            get { return m_dAngZenitale; }
            // A zero zenith angle is replaced by 100, then distance and height difference are
            // recomputed from the current slope distance.
            set
            {
                double tmpAngZ = value;
                if (tmpAngZ == 0)
                    tmpAngZ = 100;
                m_dAngZenitale = tmpAngZ;
                CalcInfoDisl();
            }
        }

        public double Angolo
        {
            get { return m_dAngolo; }
            set { m_dAngolo = value; }
        }

        public double DistInclinata
        {
            get { return m_dDistInclinata; }
            set
            {
                m_dDistInclinata = value;
                CalcInfoDisl();
            }
        }

        public double Dislivello
        {
            get { return m_dDislivello; }
            set { m_dDislivello = value; }
        }

        public double Distanza
        {
            get { return m_dDistanza; }
            set { m_dDistanza = value; }
        }

        public bool IsCoordType
        {
            get { return m_bIsCoorType; }
            set { m_bIsCoorType = value; }
        }
        #endregion

        public TSPoint() { }

        /// <summary>
        /// Coordinate form; the inherited name, coordinates and comment are set and no angle or
        /// distance data is computed.
        /// </summary>
        public TSPoint(string csName, double dX, double dY, double dZ, string csCommento)
        {
            Nome = csName;
            X = dX;
            Y = dY;
            Z = dZ;
            Commento = csCommento;
        }

        /// <summary>
        /// Polar form from horizontal angle, zenith angle and slope distance. It differs from the
        /// next constructor only in argument order, string then double, so swapping the first
        /// arguments selects the other computation.
        /// </summary>
        public TSPoint(string csPunto, string csCommento, double dHPrisma, 
            double dAngOriz, double dAngVert, double dDistIncl)
        {
            Nome = csPunto;
            Commento = csCommento;
            HPrisma = dHPrisma;
            SetValuesInclinata(dAngOriz, dAngVert, dDistIncl);
        }

        /// <summary>
        /// Form from horizontal distance and height difference; the slope distance and zenith angle
        /// are derived from them.
        /// </summary>
        public TSPoint(string csPunto, double dHPrisma, string csCommento, 
            double dAngOriz, double dDistanza, double dDislivello)
        {
            Nome = csPunto;
            Commento = csCommento;
            HPrisma = dHPrisma;
            SetValuesDislivello(dDislivello, dDistanza, dAngOriz);
        }

        /// <summary>
        /// Zenith angles above 200 are mirrored, so 300 becomes 100. Alfa is the elevation in
        /// radians: zenith 50 and slope 10 give Alfa -π/4, height difference 7.071 and distance
        /// 7.071. The later AngZenitale and DistInclinata setters rerun CalcInfoDisl, which
        /// overwrites both with the same values.
        /// </summary>
        public void SetValuesInclinata(double dAngOriz, double dAngVert, double dDistIncl)
        {
            if (dAngVert > 200)
                dAngVert = 400 - dAngVert;
            double Alfa = (dAngVert - 100) / 200 * Math.PI;
            double Diff1LunghezzaInclinata = dDistIncl * Math.Sin(Alfa);
            double Diff1Distanza = dDistIncl * Math.Cos(Alfa);
            Dislivello = -Diff1LunghezzaInclinata;
            Distanza = Diff1Distanza;
            Angolo = dAngOriz;
            AngZenitale = dAngVert;
            DistInclinata = dDistIncl;
        }

        public void SetValuesDislivello(double disliv, double distanza, double dAngOriz)
        {
            Dislivello = disliv;
            Distanza = distanza;
            Angolo = dAngOriz;
            CalcInfoIncl(0);
        }

        /// <summary>
        /// Uses the stored zenith angle and slope distance: distance = slope * sin(zenith), height
        /// difference = slope * cos(zenith). Example: zenith 100 and slope 10 give distance 10 and
        /// height difference 0.
        /// </summary>
        public void CalcInfoDisl()
        {
            double T1ZA = m_dAngZenitale;
            double diff1zenith = m_dAngZenitale - 200;
            if (diff1zenith > 0)
                T1ZA = 400 - T1ZA;
            m_dDistanza = m_dDistInclinata * _sin(T1ZA);
            m_dDislivello = m_dDistInclinata * _cos(T1ZA);
        }


        /// <summary>
        /// Inverse of CalcInfoDisl. Example: distance 10 and height difference 10 give Alfa π/4,
        /// slope 14.142 and zenith 50. A zero distance gives slope 0 and zenith 100 whatever the
        /// height difference. Fields are written directly, so the setters do not rerun
        /// CalcInfoDisl.
        /// </summary>
        public void CalcInfoIncl(double dHStrum)
        {
            double Alfa = 0;
            if (Distanza == 0)
            {
                m_dDistInclinata = 0;
                m_dAngZenitale = 100;
                return;
            }
            Alfa = Math.Atan(Dislivello / Distanza);
            double Diff1LunghezzaInclinata = Math.Cos(Alfa);
            if (Diff1LunghezzaInclinata != 0)
                m_dDistInclinata = Distanza / Diff1LunghezzaInclinata;
            m_dAngZenitale = -(Alfa / Math.PI) * 200 + 100;
        }

        ///**********************************************/
        /// <summary>
        /// Funzione che calcola il seno usando l'angolo in gradi cartesiani
        /// in base 200.		 
        /// </summary>
        private double _sin(double r)
        {
            return Math.Sin((r * Math.PI) / 200);
        }
        ///**********************************************/
        /// <summary>
        /// Funzione che calcola il coseno usando l'angolo in gradi cartesiani
        /// in base 200. 
        /// </summary>
        /// <param name="r">L'angolo in gradi centesimali</param>
        /// <returns>Il valore calcolato</returns>
        private double _cos(double r)
        {
            return Math.Cos((r * Math.PI) / 200);
        }
    }
}
