/*
 * Builds a KML document as text fragments that callers join in order: WriteHeadKml first, then
 * station folders, point placemarks and line strings, then WriteTailKml. Each method only returns
 * a string, so the XML nests correctly only when every opening call is matched by its closing
 * call. WriteKmlStation, WriteKmlStationGPS and WriteKmlAllineamento each leave a Folder open for
 * WriteKmlCloseStation. Each polyline head leaves a coordinates element open for WriteKmlVertex
 * calls and WriteKmlPolyTail. Placemarks point to the style ids declared in the header, through
 * GetKmlStyle for points and fixed ids for polylines.
 */
using Melbelix;
using Autodesk.AutoCAD.Geometry;
using System.Globalization;

namespace Melbelix
{
    /// <summary>
    /// All members are static and hold no state, so fragments from different calls can be mixed
    /// freely as long as the nesting order is kept.
    /// </summary>
    class AnKml
    {
        /// <summary>
        /// Opens a Folder for a station and puts its placemark inside with style 2 (#Totale); the
        /// Folder stays open so further points can be added before WriteKmlCloseStation closes it.
        /// </summary>
        public static string WriteKmlStation(string csName, string csDescr, double dLat, double dLong)
        {
            string tt = "<Folder>\n";
            tt += string.Format("<name>Stazione:{0}</name>\n", csName);
            tt += "<visibility>1</visibility>\n";
            tt += string.Format("<description><![CDATA[{0}]]></description>\n", csDescr);
            tt += WritekmlPoint(csName, csDescr, dLat, dLong, 2);
            return tt;
        }
        /// <summary>
        /// Closes the Folder opened by WriteKmlStation, WriteKmlStationGPS or WriteKmlAllineamento;
        /// calling it without one of those first yields unbalanced XML.
        /// </summary>
        public static string WriteKmlCloseStation()
        {
            return "</Folder>\n";
        }
        /// <summary>
        /// Returns the XML declaration and opens the kml, Document and an outer Folder element,
        /// none of which are closed here; WriteTailKml closes all three, so all other fragments
        /// must be written between the two calls.
        /// </summary>
        public static string WriteHeadKml()
        {
            string tt = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n";
            tt += "<kml xmlns=\"http://www.opengis.net/kml/2.2\">\n";
            tt += "<Document>\n";
            tt += "<name>Melbelix 2009</name>\n";
            tt += "<Name>Rilievo GPS</Name>\n";
            tt += "<Icon>\n";
            tt += "<href>http://www.kmlassets.example/kml/Rilievo/images/rilievo.png</href>\n";
            tt += "</Icon>\n";
            tt += "<Name>Rilievo GPS</Name>\n";
            tt += "<open>1</open>\n";
            // The style ids declared here are the targets that GetKmlStyle and the polyline heads
            // refer to with a leading '#'; renaming one without changing those methods leaves the
            // matching placemarks unstyled.
            tt += "<Style id='BaseGps'>\n";
            tt += "<IconStyle>\n";
            tt += "<Icon>\n";
            tt += "<href>http://www.kmlassets.example/kml/Rilievo/images/basegps.png</href>\n";
            tt += "</Icon>\n";
            tt += " <scale>0.8</scale>\n";
            tt += "</IconStyle>\n";
            tt += "</Style>\n";
            tt += "<Style id='PointGps'>\n";
            tt += "<IconStyle>\n";
            tt += "<Icon>\n";
            tt += "<href>http://www.kmlassets.example/kml/Rilievo/images/puntogps.png</href>\n";
            tt += "</Icon>\n";
            tt += " <scale>0.8</scale>\n";
            tt += "</IconStyle>\n";
            tt += "</Style>\n";
            tt += "<Style id='Totale'>\n";
            tt += "<IconStyle>\n";
            tt += "<Icon>\n";
            tt += "<href>http://www.kmlassets.example/kml/Rilievo/images/basetotale.png</href>\n";
            tt += "</Icon>\n";
            tt += " <scale>0.8</scale>\n";
            tt += "</IconStyle>\n";
            tt += "</Style>\n";
            tt += "<Style id='PointTotale'>\n";
            tt += "<IconStyle>\n";
            tt += "<Icon>\n";
            tt += "<href>http://www.kmlassets.example/kml/Rilievo/images/puntototale.png</href>\n";
            tt += "</Icon>\n";
            tt += " <scale>0.8</scale>\n";
            tt += "</IconStyle>\n";
            tt += "</Style>\n";
            // The last two point styles use scale 1.2 instead of 0.8, so those markers are drawn
            // larger than the other points.
            tt += "<Style id='PointFiduciale'>\n";
            tt += "<IconStyle>\n";
            tt += "<Icon>\n";
            tt += "<href>http://www.kmlassets.example/kml/Rilievo/images/puntofiduciale.png</href>\n";
            tt += "</Icon>\n";
            tt += " <scale>1.2</scale>\n";
            tt += "</IconStyle>\n";
            tt += "</Style>\n";
            tt += "<Style id='PointAllineamento'>\n";
            tt += "<IconStyle>\n";
            tt += "<Icon>\n";
            tt += "<href>http://www.kmlassets.example/kml/Rilievo/images/puntoallineamento.png</href>\n";
            tt += "</Icon>\n";
            tt += " <scale>1.2</scale>\n";
            tt += "</IconStyle>\n";
            tt += "</Style>\n";

            // These are the only three line styles, so WriteKmlPolyHead maps its five codes onto
            // them.
            tt += "<Style id='PoligonRosso'>\n<LineStyle>\n<color>ff0000ff</color>\n<width>3</width>\n</LineStyle>\n<PolyStyle>\n<color>ff0000ff</color>\n</PolyStyle>\n</Style>\n";
            tt += "<Style id='PoligonNero'>\n<LineStyle>\n<color>ff000000</color>\n<width>3</width>\n</LineStyle>\n<PolyStyle>\n<color>ff000000</color>\n<width>3</width>\n</PolyStyle>\n</Style>\n";
            tt += "<Style id='PoligonVerde'>\n<LineStyle>\n<color>ff4c8f47</color>\n<width>3</width>\n</LineStyle>\n<PolyStyle>\n<color>ff4c8f47</color>\n<width>3</width>\n</PolyStyle>\n</Style>\n";

            // This outer Folder holds every station and polyline and is closed by the first tag
            // that WriteTailKml returns.
            tt += "<Folder>\n";
            tt += "<name>Rilievo GPS</name>\n";
            tt += "<description>KML creato da Melbelix </description>\n";
            tt += "<Icon>\n";
            tt += "<href>http://www.kmlassets.example/kml/Rilievo/images/rilievo.png</href>\n";
            tt += "</Icon>\n";

            return tt;
        }
        /// <summary>
        /// Closes, in reverse order, the Folder, Document and kml elements opened by WriteHeadKml;
        /// any station Folder or polyline still open must be closed before this fragment is
        /// appended.
        /// </summary>
        public static string WriteTailKml()
        {
            string tt = "</Folder>\n";
            tt += "</Document>\n";
            tt += "</kml>\n";
            return tt;
        }
        /// <summary>
        /// Builds a complete, self-contained Placemark, so it can go inside a station Folder or
        /// directly into the outer Folder.
        /// </summary>
        public static string WritekmlPoint(string csName, string csDescr, double dLat, double dLong, int nStyle)
        {
            string tt = "<Placemark>\n";
            tt += string.Format("<name>{0}</name>\n", csName);
            // The description is wrapped in CDATA so it can carry markup; the name is inserted
            // exactly as given.
            tt += string.Format("<description><![CDATA[{0}]]></description>\n", csDescr);
            // An nStyle outside 0–5 makes GetKmlStyle return an empty string, so the placemark
            // then gets an empty styleUrl.
            tt += string.Format("<styleUrl>{0}</styleUrl>\n", AnKml.GetKmlStyle(nStyle));
            tt += "<Point>\n";
            // KML expects longitude before latitude, so the arguments appear in the reverse of the
            // parameter order; seven decimals of a degree is about one centimetre.
            tt += string.Format(CultureInfo.InvariantCulture, "<coordinates>{0:f7},{1:f7}</coordinates>\n", dLong, dLat);
            tt += "</Point>\n";
            tt += "<LookAt>\n";
            tt += string.Format(CultureInfo.InvariantCulture, "<longitude>{0:f7}</longitude>\n", dLong);
            tt += string.Format(CultureInfo.InvariantCulture, "<latitude>{0:f7}</latitude>\n", dLat);
            // The LookAt places the camera over the point, at altitude 50 measured relative to the
            // ground.
            tt += "<altitudeMode>relativeToGround</altitudeMode><altitude>50</altitude>\n";
            tt += "</LookAt>\n";
            tt += "</Placemark>\n";
            
            return tt;
        }
        //nStyle= 0 base gps, 1 punto gps, 2 stazione totale, 3 punto stazione totale
        //4 punto fiduciale, 5 punto allineamento
        public static string GetKmlStyle(int nStyle)
        {
            // Each code maps to one style id declared in WriteHeadKml; for example 3 gives
            // "#PointTotale".
            if (nStyle == 0)
                return "#BaseGps";
            if (nStyle == 1)
                return "#PointGps";
            if (nStyle == 2)
                return "#Totale";
            if (nStyle == 3)
                return "#PointTotale";
            if (nStyle == 4)
                return "#PointFiduciale";
            if (nStyle == 5)
                return "#PointAllineamento";
            return "";
        }
        //Stazione GPS
        public static string WriteKmlStationGPS(string csName, string csDescr, double dLat, double dLong)
        {
            string tt = "<Folder>\n";
            tt += string.Format("<name>Stazione GPS:{0}</name>\n", csName);
            tt += "<visibility>1</visibility>\n";
            tt += string.Format("<description><![CDATA[{0}]]></description>\n", csDescr);
            tt += WritekmlPoint(csName, csDescr, dLat, dLong, 0);
            return tt;
        }
        /// <summary>
        /// Titles the folder "Allineamento GPS:" and uses style 2 (#Totale), the same as
        /// WriteKmlStation; the Folder is left open for WriteKmlCloseStation.
        /// </summary>
        public static string WriteKmlAllineamento(string csName, string csDescr, double dLat, double dLong)
        {
            string tt = "<Folder>\n";
            tt += string.Format("<name>Allineamento GPS:{0}</name>\n", csName);
            tt += "<visibility>1</visibility>\n";
            tt += string.Format("<description><![CDATA[{0}]]></description>\n", csDescr);
            tt += WritekmlPoint(csName, csDescr, dLat, dLong, 2);
            return tt;
        }
        /// <summary>
        /// Codes 0 and 2 give #PoligonNero, 1 and 4 give #PoligonRosso, and 3 gives #PoligonVerde.
        /// </summary>
        public static string WriteKmlPolyHead(string csName, int nStylePoly)
        {
            // t starts as null and string concatenation treats null as empty, so a matched code
            // returns just the head while any other code returns null.
            string t = null;
            if (nStylePoly == 0)
                t += WriteKmlPolyNeroHead(csName);
            if (nStylePoly == 1)
                t += WriteKmlPolyRossoHead(csName);
            if (nStylePoly == 2)
                t += WriteKmlPolyNeroHead(csName);
            if (nStylePoly == 3)
                t += WriteKmlPolyVerdeHead(csName);
            if (nStylePoly == 4)
                t += WriteKmlPolyRossoHead(csName);

            return t;
        }
        /// <summary>
        /// Opens a Placemark with a LineString styled #PoligonRosso and ends inside the open
        /// coordinates element; vertices from WriteKmlVertex must follow, then WriteKmlPolyTail.
        /// </summary>
        public static string WriteKmlPolyRossoHead(string csName)
        {
            string tt = "<Placemark>\n";
            tt += string.Format("<name>{0}</name>\n", csName);
            tt += string.Format("<description>{0}</description>\n", csName);
            tt += "<styleUrl>#PoligonRosso</styleUrl>\n";
            tt += "<LineString>\n";
            // With clampToGround each vertex is placed on the terrain, so the viewer ignores the
            // altitude that WriteKmlVertex writes.
            tt += "<extrude>0</extrude>\n<tessellate>0</tessellate>\n<altitudeMode>clampToGround</altitudeMode>\n<coordinates>\n";
            return tt;
        }
        /// <summary>
        /// Same as the #PoligonRosso head, but with the #PoligonNero style.
        /// </summary>
        public static string WriteKmlPolyNeroHead(string csName)
        {
            string tt = "<Placemark>\n";
            tt += string.Format("<name>{0}</name>\n", csName);
            tt += string.Format("<description>{0}</description>\n", csName);
            tt += "<styleUrl>#PoligonNero</styleUrl>\n";
            tt += "<LineString>\n";
            tt += "<extrude>0</extrude>\n<tessellate>0</tessellate>\n<altitudeMode>clampToGround</altitudeMode>\n<coordinates>\n";
            return tt;
        }
        /// <summary>
        /// Same as the #PoligonRosso head, but with the #PoligonVerde style.
        /// </summary>
        public static string WriteKmlPolyVerdeHead(string csName)
        {
            string tt = "<Placemark>\n";
            tt += string.Format("<name>{0}</name>\n", csName);
            tt += string.Format("<description>{0}</description>\n", csName);
            tt += "<styleUrl>#PoligonVerde</styleUrl>\n";
            tt += "<LineString>\n";
            tt += "<extrude>0</extrude>\n<tessellate>0</tessellate>\n<altitudeMode>clampToGround</altitudeMode>\n<coordinates>\n";
            return tt;
        }
        /// <summary>
        /// Closes the coordinates, LineString and Placemark elements opened by any of the three
        /// polyline heads.
        /// </summary>
        public static string WriteKmlPolyTail()
        {
            string tt = "</coordinates>\n";
            tt += "</LineString>\n";
            tt += "</Placemark>\n";
            return tt;
        }
        /// <summary>
        /// Returns one coordinate tuple in KML order, longitude, latitude, altitude, each formatted
        /// with seven decimals.
        /// </summary>
        public static string WriteKmlVertex(double dLat, double dLong, double dAlt)
        {
            // The trailing spaces are the only separator between tuples, which KML requires to be
            // whitespace-separated.
            return string.Format(CultureInfo.InvariantCulture, "{0:f7},{1:f7},{2:f7}      ", dLong, dLat, dAlt);
        }
    }
    
}
