/*
 * Holds a libretto's stations, GPS stations, alignments and polygons and turns them into KML text.
 * ReadLibretto fills the lists from the temporary XML file. FindFiduciali can then look up
 * latitude and longitude of stations and points by name through a web service, and it collects the
 * points it finds in ListPointCeliGPS. ConvertLibrettoToKml writes the KML along one of two paths.
 * With any GPS station, the first GPS station anchors all local coordinates. Without one, the
 * first two points of ListPointCeliGPS fix position and rotation, so that list must be filled
 * first, by FindFiduciali or through its setter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Interop;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Application;
using AcadWindows = Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Interfaces;

namespace Melbelix
{
    public class Libretto
    {
        private List<AnStazioneGps> m_cListStazioneGps = null;
        private List<AnStazione> m_cListStazione = null;
        private List<AnAllineamento> m_cListAllineamento = null;
        private List<AnPoligono> m_cListPoligono = null;
        /// <summary>
        /// Filled by AddRow with one entry per point name. It stays null until the first AddRow or
        /// an external set, and ConvertLibrettoCeliToKml takes its first two entries as reference
        /// points.
        /// </summary>
        private List<AnPoint> m_cListPointCeliGPS = null;

        internal List<AnStazioneGps> StazioniGps
        {
            get { return m_cListStazioneGps; }
            set { m_cListStazioneGps = value; }
        }
        internal List<AnStazione> Stazioni
        {
            get { return m_cListStazione; }
            set { m_cListStazione = value; }
        }
        internal List<AnAllineamento> Allineamento
        {
            get { return m_cListAllineamento; }
            set { m_cListAllineamento = value; }
        }
        internal List<AnPoligono> Poligono
        {
            get { return m_cListPoligono; }
            set { m_cListPoligono = value; }
        }
        public List<AnPoint> ListPointCeliGPS
        {
            get { return m_cListPointCeliGPS; }
            set { m_cListPointCeliGPS = value; }
        }
        /// <summary>
        /// Creates the four lists that ReadLibretto appends to. ListPointCeliGPS is not created
        /// here and stays null.
        /// </summary>
        public Libretto()
        {
            m_cListStazione = new List<AnStazione>();
            m_cListPoligono = new List<AnPoligono>();
            m_cListStazioneGps = new List<AnStazioneGps>();
            m_cListAllineamento = new List<AnAllineamento>();
        }
        /// <summary>
        /// The mixed path always returns true. The other path returns false, leaving csKml as it
        /// was, when fewer than two reference points are available.
        /// </summary>
        public bool ConvertLibrettoToKml(ref string csKml)
        {
            if (IsGps())
               return ConvertLibrettoMistoToKml(ref csKml);
            else 
                return ConvertLibrettoCeliToKml(ref csKml);
        }
        /// <summary>
        /// True as soon as ReadLibretto has read one StazioneGps element, which sends
        /// ConvertLibrettoToKml down the GPS-anchored path.
        /// </summary>
        public bool IsGps()
        {
            if (StazioniGps.Count == 0) return false; else return true;
        }
        /// <summary>
        /// Returns how many stations and points received coordinates; for example, a found station
        /// plus two of its three points gives 3. Stations are only updated in place, while their
        /// points are also passed to AddRow.
        /// </summary>
        public int FindFiduciali()
        {
            AnFiducialiMng cMng = new AnFiducialiMng();
            // verifico connessione valido
            if (!cMng.VerifyConnection())
            {
                // When the service cannot be reached, nothing is looked up or changed.
                AnUtil.AnpMessageError("Attenzione connessione con il WebServer non riuscita. Nessuna connessione ad internet.");
                return 0;
            }

            int nFind = 0;
            foreach (AnStazione cStaz in Stazioni)
            {
                
                // cerco staz per nome
                double lat, lon;
                bool fRes = cMng.GetLatLongByName(cStaz.Name, out lat, out lon);
                if (fRes)
                {
                    // A zero latitude or longitude is not counted and leaves the previous
                    // coordinates in place.
                    if (lon != 0d && lat != 0d)
                    {
                        nFind++;
                        cStaz.Longitude = lon;
                        cStaz.Latitude = lat;
                    }
                }
                //aggiorno i punti
                foreach (AnPoint cPoint in cStaz.Points)
                {
                    fRes = cMng.GetLatLongByName(cPoint.Name, out lat, out lon);
                    // A point whose lookup fails is skipped and never reaches AddRow. A point
                    // whose lookup answers with a zero coordinate still does.
                    if (!fRes) continue;
                    if (lon != 0d && lat != 0d)
                    {
                        nFind++;
                        cPoint.Longitude = lon;
                        cPoint.Latitude = lat;
                    }
                    AddRow(cPoint);
                }
            }
            return nFind;
        }
        /// <summary>
        /// Adds a point to ListPointCeliGPS, creating the list on first use. An entry with the same
        /// Name is replaced in its own slot, so the order of first appearance is kept and a
        /// repeated name does not change which points are first and second.
        /// </summary>
        private void AddRow(AnPoint cPoint)
        {
            if (ListPointCeliGPS == null) ListPointCeliGPS = new List<AnPoint>();
            int nCount = ListPointCeliGPS.Count;
            for(int i = 0; i < nCount; i++)
            {
                AnPoint cP = ListPointCeliGPS[i];
                // Names are compared with ordinal, case-sensitive string equality.
                if (cPoint.Name == cP.Name)
                {
                    ListPointCeliGPS[i] = cPoint;
                    return;
                }
            }
            ListPointCeliGPS.Add(cPoint);
        }
        /// <summary>
        /// Appends to the lists without clearing them, so a second call duplicates every item. Each
        /// group is found by element name anywhere in the document, and any child of a Punti or
        /// PuntiGps element becomes one point whatever its own name.
        /// </summary>
        public void ReadLibretto()
        {
            string csFile = AnCommon.FileXmlTmpPath;
            // A missing file shows an error and leaves the lists unchanged.
            if (!System.IO.File.Exists(csFile))
            {
                AnUtil.AnpMessageError("Errore nella lettura dei punti impossibile continuare.");
                return;
            }
            XmlDocument xDoc = new XmlDocument();
            // A malformed file makes Load throw an XmlException, which is not caught here.
            xDoc.Load(csFile);
            XmlNodeList gStazioni = xDoc.GetElementsByTagName("Stazione");
            foreach (XmlNode node in gStazioni)
            {
                AnStazione cStazione = new AnStazione();
                // Each object is added before its children are read, so a child missing from the
                // XML leaves that property at its default value. Unknown child names are ignored.
                Stazioni.Add(cStazione);
                foreach (XmlNode child in node.ChildNodes)
                {
                    if (child.Name == "Name") cStazione.Name = child.InnerText;
                    else if (child.Name == "Commento") cStazione.Commento = child.InnerText;
                    else if (child.Name == "X") cStazione.X = AnUtil.ConvertToDouble(child.InnerText);
                    else if (child.Name == "Y") cStazione.Y = AnUtil.ConvertToDouble(child.InnerText);
                    else if (child.Name == "Z") cStazione.Z = AnUtil.ConvertToDouble(child.InnerText);
                    else if (child.Name == "Punti")
                    {
                        foreach (XmlNode pointnode in child.ChildNodes)
                        {
                            AnPoint cPoint = new AnPoint();
                            cStazione.Points.Add(cPoint);
                            foreach (XmlNode pc in pointnode.ChildNodes)
                            {
                                if (pc.Name == "Name") cPoint.Name = pc.InnerText;
                                else if (pc.Name == "Commento") cPoint.Commento = pc.InnerText;
                                else if (pc.Name == "X") cPoint.X = AnUtil.ConvertToDouble(pc.InnerText);
                                else if (pc.Name == "Y") cPoint.Y = AnUtil.ConvertToDouble(pc.InnerText);
                                else if (pc.Name == "Z") cPoint.Z = AnUtil.ConvertToDouble(pc.InnerText);
                            }
                        }
                    }
                }
            }

            XmlNodeList gStazioniGps = xDoc.GetElementsByTagName("StazioneGps");
            foreach (XmlNode node in gStazioniGps)
            {
                AnStazioneGps cStazioneGps = new AnStazioneGps();
                StazioniGps.Add(cStazioneGps);
                foreach (XmlNode child in node.ChildNodes)
                {
                    // Besides local X, Y and Z, a GPS station carries GpsX, GpsY and GpsZ, which
                    // ConvertLibrettoMistoToKml passes to ConvertCartesianeToWGS84.
                    if (child.Name == "Name") cStazioneGps.Name = child.InnerText;
                    else if (child.Name == "Commento") cStazioneGps.Commento = child.InnerText;
                    else if (child.Name == "X") cStazioneGps.X = AnUtil.ConvertToDouble(child.InnerText);
                    else if (child.Name == "Y") cStazioneGps.Y = AnUtil.ConvertToDouble(child.InnerText);
                    else if (child.Name == "Z") cStazioneGps.Z = AnUtil.ConvertToDouble(child.InnerText);
                    else if (child.Name == "GpsX") cStazioneGps.GpsX = AnUtil.ConvertToDouble(child.InnerText);
                    else if (child.Name == "GpsY") cStazioneGps.GpsY = AnUtil.ConvertToDouble(child.InnerText);
                    else if (child.Name == "GpsZ") cStazioneGps.GpsZ = AnUtil.ConvertToDouble(child.InnerText);
                    else if (child.Name == "PuntiGps")
                    {
                        foreach (XmlNode pointnode in child.ChildNodes)
                        {
                            // GPS point values are stored as read. The KML conversion adds them to
                            // the station's GpsX, GpsY and GpsZ, so they act as offsets from it.
                            AnPointGps cPointGps = new AnPointGps();
                            cStazioneGps.Points.Add(cPointGps);
                            foreach (XmlNode pc in pointnode.ChildNodes)
                            {
                                if (pc.Name == "Name") cPointGps.Name = pc.InnerText;
                                else if (pc.Name == "Commento") cPointGps.Commento = pc.InnerText;
                                else if (pc.Name == "X") cPointGps.X = AnUtil.ConvertToDouble(pc.InnerText);
                                else if (pc.Name == "Y") cPointGps.Y = AnUtil.ConvertToDouble(pc.InnerText);
                                else if (pc.Name == "Z") cPointGps.Z = AnUtil.ConvertToDouble(pc.InnerText);
                                else if (pc.Name == "GpsX") cPointGps.GpsX = AnUtil.ConvertToDouble(pc.InnerText);
                                else if (pc.Name == "GpsY") cPointGps.GpsY = AnUtil.ConvertToDouble(pc.InnerText);
                                else if (pc.Name == "GpsZ") cPointGps.GpsZ = AnUtil.ConvertToDouble(pc.InnerText);
                            }
                        }
                    }
                }
            }

            // Alignments share the station layout: a reference X, Y, Z plus a Punti list.
            XmlNodeList gAllineamento = xDoc.GetElementsByTagName("Allineamento");
            foreach (XmlNode node in gAllineamento)
            {
                AnAllineamento cAllineamento = new AnAllineamento();
                Allineamento.Add(cAllineamento);
                foreach (XmlNode child in node.ChildNodes)
                {
                    if (child.Name == "Name") cAllineamento.Name = child.InnerText;
                    else if (child.Name == "Commento") cAllineamento.Commento = child.InnerText;
                    else if (child.Name == "X") cAllineamento.X = AnUtil.ConvertToDouble(child.InnerText);
                    else if (child.Name == "Y") cAllineamento.Y = AnUtil.ConvertToDouble(child.InnerText);
                    else if (child.Name == "Z") cAllineamento.Z = AnUtil.ConvertToDouble(child.InnerText);
                    else if (child.Name == "Punti")
                    {
                        foreach (XmlNode pointnode in child.ChildNodes)
                        {
                            AnPoint cPoint = new AnPoint();
                            cAllineamento.Points.Add(cPoint);
                            foreach (XmlNode pc in pointnode.ChildNodes)
                            {
                                if (pc.Name == "Name") cPoint.Name = pc.InnerText;
                                else if (pc.Name == "Commento") cPoint.Commento = pc.InnerText;
                                else if (pc.Name == "X") cPoint.X = AnUtil.ConvertToDouble(pc.InnerText);
                                else if (pc.Name == "Y") cPoint.Y = AnUtil.ConvertToDouble(pc.InnerText);
                                else if (pc.Name == "Z") cPoint.Z = AnUtil.ConvertToDouble(pc.InnerText);
                            }
                        }
                    }
                }
            }

            XmlNodeList gPoligono = xDoc.GetElementsByTagName("Poligono");
            foreach (XmlNode node in gPoligono)
            {
                AnPoligono cAllineamento = new AnPoligono();
                Poligono.Add(cAllineamento);
                foreach (XmlNode child in node.ChildNodes)
                {
                    // Polygons have no X, Y or Z of their own. Colore is parsed with
                    // Convert.ToInt32, which throws on text that is not an integer.
                    if (child.Name == "Name") cAllineamento.Name = child.InnerText;
                    else if (child.Name == "Colore") cAllineamento.Colore = Convert.ToInt32(child.InnerText);
                    else if (child.Name == "Punti")
                    {
                        foreach (XmlNode pointnode in child.ChildNodes)
                        {
                            // Vertices are kept in file order in Vertex, and that order becomes
                            // the outline written to the KML.
                            AnVertex cVert = new AnVertex();
                            cAllineamento.Vertex.Add(cVert);
                            foreach (XmlNode pc in pointnode.ChildNodes)
                            {
                                if (pc.Name == "Name") cVert.Name = pc.InnerText;
                                else if (pc.Name == "Commento") cVert.Commento = pc.InnerText;
                                else if (pc.Name == "X") cVert.X = AnUtil.ConvertToDouble(pc.InnerText);
                                else if (pc.Name == "Y") cVert.Y = AnUtil.ConvertToDouble(pc.InnerText);
                                else if (pc.Name == "Z") cVert.Z = AnUtil.ConvertToDouble(pc.InnerText);
                            }
                        }
                    }
                }
            }

        }
        /// <summary>
        /// GPS stations and points are placed directly from their Gps values. Every other item is
        /// treated as local coordinates around the first GPS station, taken back through the
        /// inverse transform and then converted. Latitude and longitude come back in radians and
        /// pass through Rad2Deg before writing.
        /// </summary>
        private bool ConvertLibrettoMistoToKml(ref string csKml)
        {
            // lat and lon are shared by every conversion below, and each call overwrites both
            // before they are written.
            double lat = 0, lon = 0;
            csKml = AnKml.WriteHeadKml();
            foreach (AnStazioneGps cStaz in m_cListStazioneGps)
            {
                AnGpsUtil.ConvertCartesianeToWGS84(cStaz.GpsX, cStaz.GpsY, cStaz.GpsZ, ref lon, ref lat);
                csKml += AnKml.WriteKmlStationGPS(cStaz.Name, cStaz.Name, AnGpsUtil.Rad2Deg(lat), AnGpsUtil.Rad2Deg(lon));
                foreach (AnPointGps cPoint in cStaz.Points)
                {
                    // Point values are added to the station's; for example, a point with GpsX 2
                    // under a station at GpsX 4500000 is converted at 4500002.
                    AnGpsUtil.ConvertCartesianeToWGS84(cStaz.GpsX + cPoint.GpsX,
                                        cStaz.GpsY + cPoint.GpsY, cStaz.GpsZ + cPoint.GpsZ,
                                        ref lon, ref lat);
                    // Names starting with PF get style 4 in both station lists. Otherwise GPS
                    // points get 1, station points get 3 and alignment points always get 5.
                    if (cPoint.Name.StartsWith("PF"))
                        csKml += AnKml.WritekmlPoint(cPoint.Name, cPoint.Commento,
                                                AnGpsUtil.Rad2Deg(lat), AnGpsUtil.Rad2Deg(lon), 4);
                    else
                        csKml += AnKml.WritekmlPoint(cPoint.Name, cPoint.Commento,
                                                AnGpsUtil.Rad2Deg(lat), AnGpsUtil.Rad2Deg(lon), 1);
                }
                // Each station's points sit between its opening entry and WriteKmlCloseStation,
                // and alignments reuse the same closing call.
                csKml += AnKml.WriteKmlCloseStation();
            }

            //uso la prima stazione come riferimento di trasf
            AnStazioneGps cStaz1 = StazioniGps[0];
            // Reached only through ConvertLibrettoToKml when IsGps is true, so StazioniGps has at
            // least one item. TrasformPointInv turns each local X, Y, Z into offsets that are
            // added to this station's Gps values.
            AnEuleroTrasf cEuTrasf = new AnEuleroTrasf(cStaz1.GpsX, cStaz1.GpsY, cStaz1.GpsZ);
            double x = 0, y = 0, z = 0;

            foreach (AnStazione cStaz in m_cListStazione)
            {
                x = cStaz.X; y = cStaz.Y; z = cStaz.Z;
                cEuTrasf.TrasformPointInv(ref x, ref y, ref z);
                AnGpsUtil.ConvertCartesianeToWGS84(cStaz1.GpsX + x, cStaz1.GpsY + y,
                    cStaz1.GpsZ + z, ref lon, ref lat);
                csKml += AnKml.WriteKmlStation(cStaz.Name, cStaz.Name, AnGpsUtil.Rad2Deg(lat), AnGpsUtil.Rad2Deg(lon));
                foreach (AnPoint cPoint in cStaz.Points)
                {
                    x = cPoint.X; y = cPoint.Y; z = cPoint.Z;
                    cEuTrasf.TrasformPointInv(ref x, ref y, ref z);
                    AnGpsUtil.ConvertCartesianeToWGS84(cStaz1.GpsX + x, cStaz1.GpsY + y,
                        cStaz1.GpsZ + z, ref lon, ref lat);
                    if (cPoint.Name.StartsWith("PF"))
                        csKml += AnKml.WritekmlPoint(cPoint.Name, cPoint.Commento,
                                                AnGpsUtil.Rad2Deg(lat), AnGpsUtil.Rad2Deg(lon), 4);
                    else
                        csKml += AnKml.WritekmlPoint(cPoint.Name, cPoint.Commento,
                                                AnGpsUtil.Rad2Deg(lat), AnGpsUtil.Rad2Deg(lon), 3);
                }
                csKml += AnKml.WriteKmlCloseStation();
            }

            foreach (AnPoligono cPol in m_cListPoligono)
            {
                csKml += AnKml.WriteKmlPolyHead(cPol.Name, cPol.Colore);
                foreach (AnVertex cVert in cPol.Vertex)
                {
                    x = cVert.X; y = cVert.Y; z = cVert.Z;
                    cEuTrasf.TrasformPointInv(ref x, ref y, ref z);
                    AnGpsUtil.ConvertCartesianeToWGS84(cStaz1.GpsX + x, cStaz1.GpsY + y,
                        cStaz1.GpsZ + z, ref lon, ref lat);
                    // The third argument is always 0, whatever the vertex Z.
                    csKml += AnKml.WriteKmlVertex(AnGpsUtil.Rad2Deg(lat), AnGpsUtil.Rad2Deg(lon),
                        0);
                }
                csKml += AnKml.WriteKmlPolyTail();
            }


            foreach (AnAllineamento cAll in m_cListAllineamento)
            {
                x = cAll.X; y = cAll.Y; z = cAll.Z;
                cEuTrasf.TrasformPointInv(ref x, ref y, ref z);
                AnGpsUtil.ConvertCartesianeToWGS84(cStaz1.GpsX + x, cStaz1.GpsY + y,
                    cStaz1.GpsZ + z, ref lon, ref lat);
                csKml += AnKml.WriteKmlAllineamento(cAll.Name, cAll.Name, AnGpsUtil.Rad2Deg(lat), AnGpsUtil.Rad2Deg(lon));
                foreach (AnPoint cPoint in cAll.Points)
                {
                    x = cPoint.X; y = cPoint.Y; z = cPoint.Z;
                    cEuTrasf.TrasformPointInv(ref x, ref y, ref z);
                    AnGpsUtil.ConvertCartesianeToWGS84(cStaz1.GpsX + x, cStaz1.GpsY + y,
                        cStaz1.GpsZ + z, ref lon, ref lat);
                    csKml += AnKml.WritekmlPoint(cPoint.Name, cPoint.Commento,
                    AnGpsUtil.Rad2Deg(lat), AnGpsUtil.Rad2Deg(lon), 5);
                }
                csKml += AnKml.WriteKmlCloseStation();
            }


            csKml += AnKml.WriteTailKml();
            // csKml now holds header, all items and tail; this path never returns false.
            return true;
        }

        /// <summary>
        /// The first two points of ListPointCeliGPS are known both in survey X, Y and in GPS
        /// values, and the baseline between them gives the rotation that places the whole survey.
        /// Returns false, with csKml untouched, when the list is null or holds fewer than two
        /// points.
        /// </summary>
        private bool ConvertLibrettoCeliToKml(ref string csKml)
        {
            if (m_cListPointCeliGPS == null || m_cListPointCeliGPS.Count == 0) return false;
            if (m_cListPointCeliGPS.Count < 2) return false;
            // Because AddRow keeps the order of first appearance, the first two distinct names
            // found decide the reference pair.
            AnPointGps cP1 = new AnPointGps(m_cListPointCeliGPS[0]);
            AnPointGps cP2 = new AnPointGps(m_cListPointCeliGPS[1]);
            
            // calcolo le coord gps in base relative a rif
            double dRelGpsX = cP2.GpsX - cP1.GpsX;
            double dRelGpsY = cP2.GpsY - cP1.GpsY;
            double dRelGpsZ = cP2.GpsZ - cP1.GpsZ;
            
            // applico euler trasf per ruotarre nella posizione base1
            AnEuleroTrasf cEt = new AnEuleroTrasf(cP1.GpsX , cP1.GpsY , cP1.GpsZ);
            // The P1-to-P2 difference is turned into the frame centred on P1, so that its first
            // two components can be compared with the survey X and Y.
            cEt.TrasformPoint(ref dRelGpsX, ref dRelGpsY, ref dRelGpsZ);

            double Az1 = 0, Az2 = 0;
            AnGpsUtil.CalcAzimut(cP1.X, cP1.Y, cP2.X, cP2.Y, ref Az1);
            AnGpsUtil.CalcAzimut(0, 0, dRelGpsX, dRelGpsY, ref Az2);
            // AngRot is the turn from the survey baseline direction to the GPS baseline direction;
            // for example, Az1 0.5 and Az2 0.8 give AngRot 0.3, which RotatePoint then applies to
            // every item.
            double AngRot = Az2 - Az1;

            // ho le coordinate gps dei punti dei punti celi, converto in wgs84
            double lat = 0, lon = 0;

            // applico decoll + rotazione + trasf, (non rotazione in posizione base)
            double xd= cP1.X ; double yd = cP1.Y; double zd = cP1.Z;
            AnGpsUtil.RotatePoint(ref xd, ref yd, AngRot);
            xd = -xd; yd = -yd; zd = -zd;
            // P1's rotated position is negated and taken back to geocentric axes, which gives the
            // offset from P1 to the point whose survey X and Y are 0.
            cEt.TrasformPointInv(ref xd, ref yd, ref zd);

            double x0 = xd + cP1.GpsX;
            double y0 = yd + cP1.GpsY;
            double z0 = zd + cP1.GpsZ;
            // x0, y0 and z0 are that survey origin in geocentric values, and cNew is centred there
            // for all later items.
            AnEuleroTrasf cNew = new AnEuleroTrasf(x0, y0, z0);

            double y1 = 0, x1 = 0, z1 = zd;
            csKml = AnKml.WriteHeadKml();
            foreach (AnStazione cStaz in m_cListStazione)
            {
                // Every item uses zd, the value left by the inverse transform above, in place of
                // its own Z, so the survey heights do not enter the result. Only X and Y are
                // rotated by AngRot.
                x1 = cStaz.X; y1 = cStaz.Y; z1 = zd; // non ruoto le quote...
                AnGpsUtil.RotatePoint(ref x1, ref y1, AngRot);

                // The rotated values are taken back to offsets from the survey origin before
                // conversion.
                cNew.TrasformPointInv(ref x1, ref y1, ref z1);
                AnGpsUtil.ConvertCartesianeToWGS84(x0 + x1, y0 + y1,
                                    z0 + z1, ref lon, ref lat);
                csKml += AnKml.WriteKmlStation(cStaz.Name, cStaz.Name,
                                        AnGpsUtil.Rad2Deg(lat), AnGpsUtil.Rad2Deg(lon));
                foreach (AnPoint cPoint in cStaz.Points)
                {
                    x1 = cPoint.X; y1 = cPoint.Y; z1 = zd; // non ruoto le quote...
                    AnGpsUtil.RotatePoint(ref x1, ref y1, AngRot);

                    cNew.TrasformPointInv(ref x1, ref y1, ref z1);
                    AnGpsUtil.ConvertCartesianeToWGS84(x0 + x1, y0 + y1,
                                        z0 + z1, ref lon, ref lat);
                    // The styles are the same as in the mixed path: 4 for PF names, otherwise 3.
                    if (cPoint.Name.StartsWith("PF"))
                        csKml += AnKml.WritekmlPoint(cPoint.Name, cPoint.Commento,
                                        AnGpsUtil.Rad2Deg(lat), AnGpsUtil.Rad2Deg(lon), 4);
                    else
                        csKml += AnKml.WritekmlPoint(cPoint.Name, cPoint.Commento,
                                        AnGpsUtil.Rad2Deg(lat), AnGpsUtil.Rad2Deg(lon), 3);
                }
                csKml += AnKml.WriteKmlCloseStation();
            }
            foreach (AnPoligono cPol in m_cListPoligono)
            {
                // Polygons and then alignments follow the same rotate, inverse-transform and
                // convert steps with the same zd height.
                csKml += AnKml.WriteKmlPolyHead(cPol.Name, cPol.Colore);
                foreach (AnVertex cVert in cPol.Vertex)
                {
                    x1 = cVert.X; y1 = cVert.Y; z1 = zd; // non ruoto le quote...
                    AnGpsUtil.RotatePoint(ref x1, ref y1, AngRot);

                    cNew.TrasformPointInv(ref x1, ref y1, ref z1);
                    AnGpsUtil.ConvertCartesianeToWGS84(x0 + x1, y0 + y1,
                                        z0 + z1, ref lon, ref lat);
                    // As in the mixed path, the third argument is always 0.
                    csKml += AnKml.WriteKmlVertex(AnGpsUtil.Rad2Deg(lat), AnGpsUtil.Rad2Deg(lon),
                    0);
                }
                csKml += AnKml.WriteKmlPolyTail();
            }

            foreach (AnAllineamento cAll in m_cListAllineamento)
            {
                x1 = cAll.X; y1 = cAll.Y; z1 = zd; // non ruoto le quote...
                AnGpsUtil.RotatePoint(ref x1, ref y1, AngRot);

                cNew.TrasformPointInv(ref x1, ref y1, ref z1);
                AnGpsUtil.ConvertCartesianeToWGS84(x0 + x1, y0 + y1,
                                    z0 + z1, ref lon, ref lat);
                csKml += AnKml.WriteKmlAllineamento(cAll.Name, cAll.Name,
                                        AnGpsUtil.Rad2Deg(lat), AnGpsUtil.Rad2Deg(lon));
                foreach (AnPoint cPoint in cAll.Points)
                {
                    x1 = cPoint.X; y1 = cPoint.Y; z1 = zd; // non ruoto le quote...
                    AnGpsUtil.RotatePoint(ref x1, ref y1, AngRot);

                    cNew.TrasformPointInv(ref x1, ref y1, ref z1);
                    AnGpsUtil.ConvertCartesianeToWGS84(x0 + x1, y0 + y1,
                                        z0 + z1, ref lon, ref lat);
                    // Alignment points always use style 5, whatever their name.
                    csKml += AnKml.WritekmlPoint(cPoint.Name, cPoint.Commento,
                    AnGpsUtil.Rad2Deg(lat), AnGpsUtil.Rad2Deg(lon), 5);
                }
                csKml += AnKml.WriteKmlCloseStation();
            }

            // Once the header passes the earlier checks, this path always ends here with true.
            csKml += AnKml.WriteTailKml();
            return true;

        }
    }
}
