/*
 * Reads LandXML text into five static result lists and writes GPS points back out as LandXML.
 * Every import entry point starts with Load, which replaces the lists and parses the text, and
 * then runs the readers it needs. The full import reads coordinate and GPS points, instrument
 * setups with their observations, plan-feature lines and parcel areas. The two narrower imports
 * read only coordinate points or only GPS points. ExportFile takes its input from m_cGPSPoints
 * rather than a parameter, and ReadLines and Dbl are internal because AnHeXmlMngr reuses them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using Interfaces;

namespace ImportDll
{
    /// <summary>
    /// Lettura e scrittura LandXML 1.2: CgPoints (coordinate N E Z o punti GPS con latitude/longitude/ellipsoidHeight),
    /// Survey (InstrumentSetup e RawObservation), PlanFeatures (linee) e Parcels (aree). Angoli in gradi centesimali.
    /// </summary>
    public static class AnLandXmlMngr
    {
        /// <summary>
        /// Results of the latest import; each Load replaces all five with new lists, and ExportFile
        /// reads m_cGPSPoints.
        /// </summary>
        public static List<TSGPSPoint> m_cGPSPoints = new List<TSGPSPoint>();
        public static List<TSArea> m_cAreeList = new List<TSArea>();
        public static List<TSLine> m_cLineeList = new List<TSLine>();
        public static List<TSStation> m_cStationCelList = new List<TSStation>();
        public static List<TSPoint> m_cPointsCoordList = new List<TSPoint>();

        public static void ImportFileFromText(string csDataIn, bool bCancelRTCMPoints)
        {
            // Load must run before the readers, because it resets the lists they append to.
            XmlDocument cDoc = Load(csDataIn);
            ReadCgPoints(cDoc, true, true, bCancelRTCMPoints);
            ReadSurvey(cDoc);
            ReadLinee(cDoc);
            ReadAree(cDoc);
        }

        public static void ImportFileCoordFromText(string csDataIn)
        {
            // With bGps false, CgPoints carrying a latitude are skipped, so only N E Z points are
            // kept.
            ReadCgPoints(Load(csDataIn), true, false, false);
        }

        public static void ImportGpsFileFromText(string csDataIn, bool bCancelRTCMPoints)
        {
            // With bCoord false, CgPoints without a latitude attribute are ignored.
            ReadCgPoints(Load(csDataIn), false, true, bCancelRTCMPoints);
        }

        /// Scrive i punti di m_cGPSPoints come CgPoint (N E Z; latitudine e longitudine se presenti)
        public static void ExportFile(ref string csDataOut)
        {
            StringBuilder cSb = new StringBuilder();
            // The writer omits its own declaration because over a StringBuilder it would declare
            // utf-16; a UTF-8 declaration is prepended by hand at the end.
            XmlWriterSettings cSet = new XmlWriterSettings() { Indent = true, OmitXmlDeclaration = true, NewLineChars = "\r\n" };
            using (XmlWriter cWr = XmlWriter.Create(cSb, cSet))
            {
                cWr.WriteStartElement("LandXML", "http://www.landxml.org/schema/LandXML-1.2");
                cWr.WriteAttributeString("version", "1.2");
                cWr.WriteStartElement("Units");
                cWr.WriteStartElement("Metric");
                cWr.WriteAttributeString("linearUnit", "meter");
                cWr.WriteAttributeString("angularUnit", "grads");
                cWr.WriteEndElement();
                cWr.WriteEndElement();
                cWr.WriteStartElement("CgPoints");
                foreach (TSGPSPoint cPunto in m_cGPSPoints)
                {
                    // Null entries are skipped; a null Commento is written as an empty code.
                    if (cPunto == null)
                        continue;
                    cWr.WriteStartElement("CgPoint");
                    cWr.WriteAttributeString("name", cPunto.Nome);
                    cWr.WriteAttributeString("code", cPunto.Commento ?? "");
                    // Latitude, longitude and ellipsoid height are written only when latitude or
                    // longitude is nonzero. A point at exactly 0,0 gets none of them and would be
                    // read back by ReadCgPoints as a coordinate point, since that reader keys on
                    // the latitude attribute.
                    if (cPunto.Latitude != 0 || cPunto.Longitude != 0)
                    {
                        // Invariant culture keeps a dot decimal separator on any locale; F9 turns
                        // 45.5 into "45.500000000".
                        cWr.WriteAttributeString("latitude", Num(cPunto.Latitude, "F9"));
                        cWr.WriteAttributeString("longitude", Num(cPunto.Longitude, "F9"));
                        cWr.WriteAttributeString("ellipsoidHeight", Num(cPunto.Altitude, "F4"));
                    }
                    // Text is Y, X, Z in that order with four decimals, and ReadCgPoints takes the
                    // first two tokens as N and E. For example, Y 5000, X 1000 and Z 12.5 give
                    // "5000.0000 1000.0000 12.5000".
                    cWr.WriteString(Num(cPunto.Y, "F4") + " " + Num(cPunto.X, "F4") + " " + Num(cPunto.Z, "F4"));
                    cWr.WriteEndElement();
                }
                cWr.WriteEndElement();
                cWr.WriteEndElement();
            }
            csDataOut = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" + cSb.ToString() + "\r\n";
        }

        private static XmlDocument Load(string csDataIn)
        {
            m_cGPSPoints = new List<TSGPSPoint>();
            m_cAreeList = new List<TSArea>();
            m_cLineeList = new List<TSLine>();
            m_cStationCelList = new List<TSStation>();
            m_cPointsCoordList = new List<TSPoint>();

            XmlDocument cDoc = new XmlDocument();
            cDoc.LoadXml(csDataIn);
            return cDoc;
        }

        private static void ReadCgPoints(XmlDocument cDoc, bool bCoord, bool bGps, bool bCancelRTCMPoints)
        {
            foreach (XmlElement cEl in cDoc.GetElementsByTagName("CgPoint", "*"))
            {
                string csNome = cEl.GetAttribute("name");
                // HasAttribute means an empty code attribute still wins over desc; desc is used
                // only when code is absent.
                string csCodice = cEl.HasAttribute("code") ? cEl.GetAttribute("code") : cEl.GetAttribute("desc");
                // The presence of a latitude attribute alone decides GPS point versus coordinate
                // point.
                if (cEl.HasAttribute("latitude"))
                {
                    // punto GPS: i punti della stazione di riferimento RTCM si scartano a richiesta
                    if (!bGps || (bCancelRTCMPoints && csCodice.ToUpper().Contains("RTCM")))
                        continue;
                    // The RTCM test is case-insensitive and matches anywhere in the code, so
                    // "base_rtcm" is dropped too when requested.
                    m_cGPSPoints.Add(TSUtil.GetPointGps(csNome, csCodice, Dbl(cEl, "antennaHeight"),
                        Dbl(cEl, "latitude"), Dbl(cEl, "longitude"), Dbl(cEl, "ellipsoidHeight")));
                }
                else if (bCoord)
                {
                    // Any whitespace separates the N E Z values in the element text, and the empty
                    // tokens left by repeated spaces are removed.
                    string[] arNEZ = cEl.InnerText.Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    // Fewer than two values gives no usable position, so the point is dropped;
                    // with exactly two, Z defaults to 0.
                    if (arNEZ.Length < 2)
                        continue;
                    double dZ = arNEZ.Length > 2 ? TSUtil.ConvertToDouble(arNEZ[2]) : 0;
                    // Tokens are passed E first, N second: "5000.1 1000.2 12.3" gives E 1000.2, N
                    // 5000.1, Z 12.3.
                    TSPoint cPunto = new TSPoint(csNome, TSUtil.ConvertToDouble(arNEZ[1]), TSUtil.ConvertToDouble(arNEZ[0]), dZ, csCodice);
                    cPunto.IsCoordType = true;
                    m_cPointsCoordList.Add(cPunto);
                }
            }
        }

        private static void ReadSurvey(XmlDocument cDoc)
        {
            // Maps each InstrumentSetup id to its station so observations can be attached by
            // setupID. All setups are read in a first pass, so observations may appear before
            // their setup in the document.
            Dictionary<string, TSStation> cStazioni = new Dictionary<string, TSStation>();
            foreach (XmlElement cEl in cDoc.GetElementsByTagName("InstrumentSetup", "*"))
            {
                TSStation cStazione = new TSStation(cEl.GetAttribute("stationName"), Dbl(cEl, "instrumentHeight"), cEl.GetAttribute("desc"));
                // A repeated id rebinds the key to the later station, while both stay in
                // m_cStationCelList; a missing id maps to the empty string.
                cStazioni[cEl.GetAttribute("id")] = cStazione;
                m_cStationCelList.Add(cStazione);
            }

            foreach (XmlElement cEl in cDoc.GetElementsByTagName("RawObservation", "*"))
            {
                string csSetup = cEl.GetAttribute("setupID");
                // An observation without its own setupID inherits it from its parent element.
                if (string.IsNullOrEmpty(csSetup) && cEl.ParentNode is XmlElement)
                    csSetup = ((XmlElement)cEl.ParentNode).GetAttribute("setupID");
                TSStation cStazione;
                // Observations whose setup is not in the map are dropped.
                if (!cStazioni.TryGetValue(csSetup, out cStazione))
                    continue;

                string csPunto = "";
                // With several TargetPoint descendants the last one wins; pntRef is preferred to
                // name, and with none the target name stays empty.
                foreach (XmlElement cTarget in cEl.GetElementsByTagName("TargetPoint", "*"))
                    csPunto = cTarget.HasAttribute("pntRef") ? cTarget.GetAttribute("pntRef") : cTarget.GetAttribute("name");

                cStazione.ListaPunti.Add(new TSPoint(csPunto, cEl.GetAttribute("desc"), Dbl(cEl, "targetHeight"),
                    Dbl(cEl, "horizAngle"), Dbl(cEl, "zenithAngle"), Dbl(cEl, "slopeDistance")));
            }
        }

        private static void ReadLinee(XmlDocument cDoc)
        {
            // Each PlanFeature's descendant Lines are flattened into one list, so the grouping by
            // feature is lost.
            foreach (XmlElement cEl in cDoc.GetElementsByTagName("PlanFeature", "*"))
                m_cLineeList.AddRange(ReadLines(cEl));
        }

        private static void ReadAree(XmlDocument cDoc)
        {
            foreach (XmlElement cEl in cDoc.GetElementsByTagName("Parcel", "*"))
            {
                // A Parcel with no Line elements still becomes an area with an empty line list.
                TSArea cArea = new TSArea() { Nome = cEl.GetAttribute("name") };
                cArea.LinesList = ReadLines(cEl);
                m_cAreeList.Add(cArea);
            }
        }

        /// Linee (Line con Start/End che rimandano ai punti) contenute in un elemento
        internal static List<TSLine> ReadLines(XmlElement cParent)
        {
            List<TSLine> cLinee = new List<TSLine>();
            // Descendant search, so Lines nested at any depth inside cParent are collected.
            foreach (XmlElement cLine in cParent.GetElementsByTagName("Line", "*"))
            {
                // The indexer finds a direct child named exactly Start; the fallback searches all
                // descendants in any namespace, covering prefixed names.
                XmlElement cStart = cLine["Start"] ?? (XmlElement)cLine.GetElementsByTagName("Start", "*")[0];
                XmlElement cEnd = cLine["End"] ?? (XmlElement)cLine.GetElementsByTagName("End", "*")[0];
                // A line missing either end is skipped; a missing pntRef yields an empty point
                // name.
                if (cStart != null && cEnd != null)
                    cLinee.Add(new TSLine(cStart.GetAttribute("pntRef"), cEnd.GetAttribute("pntRef")));
            }
            return cLinee;
        }

        internal static double Dbl(XmlElement cEl, string csAttr)
        {
            // A missing attribute gives an empty string, which is passed to TSUtil.ConvertToDouble
            // as it is.
            return TSUtil.ConvertToDouble(cEl.GetAttribute(csAttr));
        }

        private static string Num(double dVal, string csFmt)
        {
            return dVal.ToString(csFmt, CultureInfo.InvariantCulture);
        }
    }
}
