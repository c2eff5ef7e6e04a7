/*
 * Holds imported drawing and GNSS records. TSArea groups TSLine objects with a color and style,
 * TSLine links two points by name, and TSGPSPoint carries geographic position, antenna height,
 * observation times, a covariance block, RMS, dilution-of-precision data, geocentric coordinates
 * and a list of child points. SetRiga6 fills the time and dilution fields of a TSGPSPoint from
 * five text fields; the other types are filled through their properties.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Interfaces
{
    public class TSArea : TSObject
    {
        /// <summary>
        /// Created empty with each area, so LinesList is non-null unless a caller assigns null.
        /// </summary>
        private List<TSLine> m_cLinesList = new List<TSLine>();

        private string m_csColor;
        private string m_csStyle;
        public string Color
        {
            get { return m_csColor; }
            set { m_csColor = value; }
        }

        public string Style
        {
            get { return m_csStyle; }
            set { m_csStyle = value; }
        }

        public List<TSLine> LinesList
        {
            get { return m_cLinesList; }
            set { m_cLinesList = value; }
        }
    }

    public class TSGPSPoint : TSObject
    {
        private string m_csType = "";
        private double m_dHAntenna;
        private double m_dLatitude;
        private double m_dLongitude;
        private double m_dAltitude;
        /// <summary>
        /// Both observation times default to the moment the point is built, not to an empty value.
        /// </summary>
        private System.DateTime m_cDateStartOss = System.DateTime.Now;
        private System.DateTime m_cDateEndOss = System.DateTime.Now;

        private double m_dCovarianceXX;
        private double m_dCovarianceXY;
        private double m_dCovarianceXZ;
        private double m_dCovarianceYY;
        private double m_dCovarianceYZ;
        private double m_dCovarianceZZ;
        private double m_dRMS;
        private bool m_bIsPDOP;
        private double m_dValueDOP;

        private double m_dGeoX;
        private double m_dGeoY;
        private double m_dGeoZ;

        /// <summary>
        /// Child points; each constructor leaves a new empty list here, and the copy constructor
        /// does not copy the source's children.
        /// </summary>
        private List<TSGPSPoint> m_cPointsList = new List<TSGPSPoint>();

        public TSGPSPoint()
        {
            m_cPointsList = new List<TSGPSPoint>();
        }

        public TSGPSPoint(string csName, string csComm, double dLat, double dLong, double dEl)
        {
            this.Nome = csName;
            this.Commento   = csComm;
            m_dLatitude     = dLat;
            m_dLongitude    = dLong;
            m_dAltitude     = dEl;
        }

        /// <summary>
        /// Latitude, longitude and altitude are read through properties, so the copy's altitude is
        /// the source's rounded value.
        /// </summary>
        public TSGPSPoint(TSGPSPoint cPntCopy)
        {
            this.Nome = cPntCopy.Nome;
            this.Commento   = cPntCopy.Commento;
            m_dLatitude     = cPntCopy.Latitude;
            m_dLongitude    = cPntCopy.Longitude;
            m_dAltitude     = cPntCopy.Altitude;
            m_csType        = cPntCopy.m_csType;
            m_dHAntenna     = cPntCopy.m_dHAntenna;
            m_cDateStartOss = cPntCopy.m_cDateStartOss;
            m_cDateEndOss   = cPntCopy.m_cDateEndOss;
            m_dCovarianceXX = cPntCopy.m_dCovarianceXX;
            m_dCovarianceXY = cPntCopy.m_dCovarianceXY;
            m_dCovarianceXZ = cPntCopy.m_dCovarianceXZ;
            m_dCovarianceYY = cPntCopy.m_dCovarianceYY;
            m_dCovarianceYZ = cPntCopy.m_dCovarianceYZ;
            m_dCovarianceZZ = cPntCopy.m_dCovarianceZZ;
            m_dRMS          = cPntCopy.m_dRMS;
            m_bIsPDOP       = cPntCopy.m_bIsPDOP;
            m_dValueDOP     = cPntCopy.m_dValueDOP;
            m_dGeoX         = cPntCopy.m_dGeoX;
            m_dGeoY         = cPntCopy.m_dGeoY;
            m_dGeoZ         = cPntCopy.m_dGeoZ;
        }

        public string Tipologia
        {
            get { return m_csType; }
            set { m_csType = value; }
        }

        /// <summary>
        /// Altezza d'antenna 
        /// </summary>
        public double HAntenna
        {
            get { return m_dHAntenna; }
            set { m_dHAntenna = value; }
        }

        public double Latitude
        {
            get { return m_dLatitude; }
            set { m_dLatitude = value; }
        }

        public double Longitude
        {
            get { return m_dLongitude; }
            set { m_dLongitude = value; }
        }

        public double Altitude
        {
            // Only the getter rounds; the stored value keeps full precision. Example: 123.45678 is
            // returned as 123.457.
            get { return Math.Round(m_dAltitude, 3); }
            set { m_dAltitude = value; }
        }

        public double CovarianceXX
        {
            get { return m_dCovarianceXX; }
            set { m_dCovarianceXX = value; }
        }

        public double CovarianceXY
        {
            get { return m_dCovarianceXY; }
            set { m_dCovarianceXY = value; }
        }

        public double CovarianceXZ
        {
            get { return m_dCovarianceXZ; }
            set { m_dCovarianceXZ = value; }
        }

        public double CovarianceYY
        {
            get { return m_dCovarianceYY; }
            set { m_dCovarianceYY = value; }
        }

        public double CovarianceYZ
        {
            get { return m_dCovarianceYZ; }
            set { m_dCovarianceYZ = value; }
        }

        public double CovarianceZZ
        {
            get { return m_dCovarianceZZ; }
            set { m_dCovarianceZZ = value; }
        }

        public double RMS
        {
            get { return m_dRMS; }
            set { m_dRMS = value; }
        }

        public bool IsPDOP
        {
            get { return m_bIsPDOP; }
            set { m_bIsPDOP = value; }
        }

        public double ValueDOP
        {
            get { return m_dValueDOP; }
            set { m_dValueDOP = value; }
        }

        public System.DateTime DateStartOss
        {
            get { return m_cDateStartOss; }
            set { m_cDateStartOss = value; }
        }

        public System.DateTime DateEndOss
        {
            get { return m_cDateEndOss; }
            set { m_cDateEndOss = value; }
        }

        public double GeoX
        {
            get { return m_dGeoX; }
            set { m_dGeoX = value; }
        }

        public double GeoY
        {
            get { return m_dGeoY; }
            set { m_dGeoY = value; }
        }

        public double GeoZ
        {
            get { return m_dGeoZ; }
            set { m_dGeoZ = value; }
        }

        public List<TSGPSPoint> PointsList
        {
            get { return m_cPointsList; }
            set { m_cPointsList = value; }
        }

        /// <summary>
        /// Only the second, third and fifth fields are read. Empty times fall back to the current
        /// time; otherwise the text must match the day, month, four-digit year, dash, hours:minutes
        /// pattern exactly or ParseExact throws a FormatException.
        /// </summary>
        public void SetRiga6(string csFld1, string csFld2, string csFld3, string csFld4,
                             string csFld5)
        {
            if (string.IsNullOrEmpty(csFld2))
            {
                m_cDateStartOss = System.DateTime.Now;
            }
            else
            {
                IFormatProvider culture = new CultureInfo("it-IT", true);
                m_cDateStartOss = System.DateTime.ParseExact(csFld2, "ddMMyyyy-HH:mm", culture);
            }

            if (string.IsNullOrEmpty(csFld3))
            {
                m_cDateEndOss = System.DateTime.Now;
            }
            else
            {
                IFormatProvider culture = new CultureInfo("it-IT", true);
                m_cDateEndOss = System.DateTime.ParseExact(csFld3, "ddMMyyyy-HH:mm", culture);
            }

            // csFld5 must not be null, since ToUpper is called on it. The flag is only ever set to
            // true here, never cleared.
            if (csFld5.ToUpper().StartsWith("PDOP"))
                m_bIsPDOP = true;
            // Example: "PDOP=2.5" sets IsPDOP and passes "2.5" to TSUtil.ConvertToDouble; text
            // without exactly one equals sign leaves ValueDOP unchanged.
            string[] stringSplittate = csFld5.Split('=');
            if (stringSplittate.Length == 2)
            {
                m_dValueDOP = TSUtil.ConvertToDouble(stringSplittate[1]);
            }
        }
    }

    public class TSLine : TSObject
    {
        private string m_csColor;
        private string m_csStyle;
        private string m_csPoint1;
        private string m_csPoint2;

        public TSLine() { }

        /// <summary>
        /// The name is built once from the two point names, so changing Point1 or Point2 later does
        /// not update it.
        /// </summary>
        public TSLine(string csPoint1, string csPoint2)
        {
            Nome = csPoint1 + " - " + csPoint2;
            m_csPoint1 = csPoint1;
            m_csPoint2 = csPoint2;
        }

        public string Color
        {
            get { return m_csColor; }
            set { m_csColor = value; }
        }

        public string Style
        {
            get { return m_csStyle; }
            set { m_csStyle = value; }
        }

        public string Point1
        {
            get { return m_csPoint1; }
            set { m_csPoint1 = value; }
        }

        public string Point2
        {
            get { return m_csPoint2; }
            set { m_csPoint2 = value; }
        }
    }
}
