/*
 * Parses a HeXML text into five static result lists that callers read after the import. Points
 * with a WGS84 child become GPS points, and points with only a Grid child become coordinate
 * points. Each Setup becomes a station holding its Observations as target points, and Lines and
 * Area elements become lines and areas. Both public entry points run the same Read, which first
 * replaces all five lists, so every import discards the previous results. Attribute parsing and
 * line extraction come from AnLandXmlMngr (Dbl and ReadLines), so changes there affect this format
 * too.
 */
using System.Collections.Generic;
using System.Xml;
using Interfaces;

namespace ImportDll
{
    /// <summary>
    /// Lettura HeXML (esportazione Leica): Points (WGS84 lat/lon/hgt per i punti GPS, Grid e/n/h per le coordinate),
    /// Setups con le Observation della stazione totale (angoli in gradi centesimali), Lines e Areas.
    /// </summary>
    public static class AnHeXmlMngr
    {
        public static List<TSGPSPoint> m_cGPSPoints = new List<TSGPSPoint>();
        public static List<TSArea> m_cAreeList = new List<TSArea>();
        public static List<TSLine> m_cLineeList = new List<TSLine>();
        public static List<TSStation> m_cStationCelList = new List<TSStation>();
        public static List<TSPoint> m_cPointsCoordList = new List<TSPoint>();

        public static void ImportFileFromText(string csDataIn, bool bCancelRTCMPoints)
        {
            Read(csDataIn, bCancelRTCMPoints);
        }

        /// La versione 1.9 dichiara un altro schema ma ha gli stessi elementi
        public static void ImportFileFromText1_9(string csDataIn, bool bCancelRTCMPoints)
        {
            Read(csDataIn, bCancelRTCMPoints);
        }

        private static void Read(string csDataIn, bool bCancelRTCMPoints)
        {
            // New lists rather than Clear, so a caller still holding a list from an earlier import
            // keeps its old content.
            m_cGPSPoints = new List<TSGPSPoint>();
            m_cAreeList = new List<TSArea>();
            m_cLineeList = new List<TSLine>();
            m_cStationCelList = new List<TSStation>();
            m_cPointsCoordList = new List<TSPoint>();

            XmlDocument cDoc = new XmlDocument();
            cDoc.LoadXml(csDataIn);

            // The "*" namespace argument matches elements of that local name in any namespace, so
            // the schema declared by the file does not matter.
            foreach (XmlElement cEl in cDoc.GetElementsByTagName("Point", "*"))
            {
                string csNome = cEl.GetAttribute("name");
                string csCodice = cEl.GetAttribute("code");
                // Indexing past the end of an XmlNodeList yields null, so a missing WGS84 or Grid
                // child leaves the variable null; the search covers all descendants, not only
                // direct children.
                XmlElement cWgs = (XmlElement)cEl.GetElementsByTagName("WGS84", "*")[0];
                XmlElement cGrid = (XmlElement)cEl.GetElementsByTagName("Grid", "*")[0];
                // WGS84 wins over Grid: a point with both becomes only a GPS point, and a point
                // with neither is dropped.
                if (cWgs != null)
                {
                    // punti della stazione di riferimento RTCM scartati a richiesta
                    if (bCancelRTCMPoints && cEl.GetAttribute("rtcm") == "true")
                        continue;
                    // The rtcm test above is an exact, case-sensitive match on "true", and a
                    // skipped point is not retried as a Grid point.
                    m_cGPSPoints.Add(TSUtil.GetPointGps(csNome, csCodice, AnLandXmlMngr.Dbl(cWgs, "antennaHeight"),
                        AnLandXmlMngr.Dbl(cWgs, "lat"), AnLandXmlMngr.Dbl(cWgs, "lon"), AnLandXmlMngr.Dbl(cWgs, "hgt")));
                }
                else if (cGrid != null)
                {
                    // Easting is passed before northing, the same order AnLandXmlMngr uses when it
                    // reads its N E Z text.
                    TSPoint cPunto = new TSPoint(csNome, AnLandXmlMngr.Dbl(cGrid, "e"), AnLandXmlMngr.Dbl(cGrid, "n"), AnLandXmlMngr.Dbl(cGrid, "h"), csCodice);
                    cPunto.IsCoordType = true;
                    m_cPointsCoordList.Add(cPunto);
                }
            }

            foreach (XmlElement cEl in cDoc.GetElementsByTagName("Setup", "*"))
            {
                TSStation cStazione = new TSStation(cEl.GetAttribute("station"), AnLandXmlMngr.Dbl(cEl, "instrumentHeight"), cEl.GetAttribute("code"));
                // Observations are searched among all descendants of the Setup, so nested ones are
                // included too.
                foreach (XmlElement cOss in cEl.GetElementsByTagName("Observation", "*"))
                {
                    cStazione.ListaPunti.Add(new TSPoint(cOss.GetAttribute("target"), cOss.GetAttribute("code"), AnLandXmlMngr.Dbl(cOss, "th"),
                        AnLandXmlMngr.Dbl(cOss, "hz"), AnLandXmlMngr.Dbl(cOss, "v"), AnLandXmlMngr.Dbl(cOss, "sd")));
                }
                m_cStationCelList.Add(cStazione);
            }

            // ReadLines collects every descendant Line, so a Line inside a Lines element that
            // itself sits inside an Area lands both here and in that area.
            foreach (XmlElement cEl in cDoc.GetElementsByTagName("Lines", "*"))
                m_cLineeList.AddRange(AnLandXmlMngr.ReadLines(cEl));

            foreach (XmlElement cEl in cDoc.GetElementsByTagName("Area", "*"))
            {
                TSArea cArea = new TSArea() { Nome = cEl.GetAttribute("name") };
                cArea.LinesList = AnLandXmlMngr.ReadLines(cEl);
                m_cAreeList.Add(cArea);
            }
        }
    }
}
