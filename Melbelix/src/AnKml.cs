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
            string csKml = "<Folder>\n";
            csKml += string.Format("<name>Stazione:{0}</name>\n", csName);
            csKml += "<visibility>1</visibility>\n";
            csKml += string.Format("<description><![CDATA[{0}]]></description>\n", csDescr);
            csKml += WritekmlPoint(csName, csDescr, dLat, dLong, 2);
            return csKml;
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
            string csKml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n";
            csKml += "<kml xmlns=\"http://www.opengis.net/kml/2.2\">\n";
            csKml += "<Document>\n";
            csKml += "<name>Melbelix 2009</name>\n";
            csKml += "<Name>Rilievo GPS</Name>\n";
            csKml += "<Icon>\n";
            csKml += "<href>http://www.kmlassets.example/kml/Rilievo/images/rilievo.png</href>\n";
            csKml += "</Icon>\n";
            csKml += "<Name>Rilievo GPS</Name>\n";
            csKml += "<open>1</open>\n";
            // The style ids declared here are the targets that GetKmlStyle and the polyline heads
            // refer to with a leading '#'; renaming one without changing those methods leaves the
            // matching placemarks unstyled.
            csKml += "<Style id='BaseGps'>\n";
            csKml += "<IconStyle>\n";
            csKml += "<Icon>\n";
            csKml += "<href>http://www.kmlassets.example/kml/Rilievo/images/basegps.png</href>\n";
            csKml += "</Icon>\n";
            csKml += " <scale>0.8</scale>\n";
            csKml += "</IconStyle>\n";
            csKml += "</Style>\n";
            csKml += "<Style id='PointGps'>\n";
            csKml += "<IconStyle>\n";
            csKml += "<Icon>\n";
            csKml += "<href>http://www.kmlassets.example/kml/Rilievo/images/puntogps.png</href>\n";
            csKml += "</Icon>\n";
            csKml += " <scale>0.8</scale>\n";
            csKml += "</IconStyle>\n";
            csKml += "</Style>\n";
            csKml += "<Style id='Totale'>\n";
            csKml += "<IconStyle>\n";
            csKml += "<Icon>\n";
            csKml += "<href>http://www.kmlassets.example/kml/Rilievo/images/basetotale.png</href>\n";
            csKml += "</Icon>\n";
            csKml += " <scale>0.8</scale>\n";
            csKml += "</IconStyle>\n";
            csKml += "</Style>\n";
            csKml += "<Style id='PointTotale'>\n";
            csKml += "<IconStyle>\n";
            csKml += "<Icon>\n";
            csKml += "<href>http://www.kmlassets.example/kml/Rilievo/images/puntototale.png</href>\n";
            csKml += "</Icon>\n";
            csKml += " <scale>0.8</scale>\n";
            csKml += "</IconStyle>\n";
            csKml += "</Style>\n";
            // The last two point styles use scale 1.2 instead of 0.8, so those markers are drawn
            // larger than the other points.
            csKml += "<Style id='PointFiduciale'>\n";
            csKml += "<IconStyle>\n";
            csKml += "<Icon>\n";
            csKml += "<href>http://www.kmlassets.example/kml/Rilievo/images/puntofiduciale.png</href>\n";
            csKml += "</Icon>\n";
            csKml += " <scale>1.2</scale>\n";
            csKml += "</IconStyle>\n";
            csKml += "</Style>\n";
            csKml += "<Style id='PointAllineamento'>\n";
            csKml += "<IconStyle>\n";
            csKml += "<Icon>\n";
            csKml += "<href>http://www.kmlassets.example/kml/Rilievo/images/puntoallineamento.png</href>\n";
            csKml += "</Icon>\n";
            csKml += " <scale>1.2</scale>\n";
            csKml += "</IconStyle>\n";
            csKml += "</Style>\n";

            // These are the only three line styles, so WriteKmlPolyHead maps its five codes onto
            // them.
            csKml += "<Style id='PoligonRosso'>\n<LineStyle>\n<color>ff0000ff</color>\n<width>3</width>\n</LineStyle>\n<PolyStyle>\n<color>ff0000ff</color>\n</PolyStyle>\n</Style>\n";
            csKml += "<Style id='PoligonNero'>\n<LineStyle>\n<color>ff000000</color>\n<width>3</width>\n</LineStyle>\n<PolyStyle>\n<color>ff000000</color>\n<width>3</width>\n</PolyStyle>\n</Style>\n";
            csKml += "<Style id='PoligonVerde'>\n<LineStyle>\n<color>ff4c8f47</color>\n<width>3</width>\n</LineStyle>\n<PolyStyle>\n<color>ff4c8f47</color>\n<width>3</width>\n</PolyStyle>\n</Style>\n";

            // This outer Folder holds every station and polyline and is closed by the first tag
            // that WriteTailKml returns.
            csKml += "<Folder>\n";
            csKml += "<name>Rilievo GPS</name>\n";
            csKml += "<description>KML creato da Melbelix </description>\n";
            csKml += "<Icon>\n";
            csKml += "<href>http://www.kmlassets.example/kml/Rilievo/images/rilievo.png</href>\n";
            csKml += "</Icon>\n";

            return csKml;
        }
        /// <summary>
        /// Closes, in reverse order, the Folder, Document and kml elements opened by WriteHeadKml;
        /// any station Folder or polyline still open must be closed before this fragment is
        /// appended.
        /// </summary>
        public static string WriteTailKml()
        {
            string csKml = "</Folder>\n";
            csKml += "</Document>\n";
            csKml += "</kml>\n";
            return csKml;
        }
        /// <summary>
        /// Builds a complete, self-contained Placemark, so it can go inside a station Folder or
        /// directly into the outer Folder.
        /// </summary>
        public static string WritekmlPoint(string csName, string csDescr, double dLat, double dLong, int nStyle)
        {
            string csKml = "<Placemark>\n";
            csKml += string.Format("<name>{0}</name>\n", csName);
            // The description is wrapped in CDATA so it can carry markup; the name is inserted
            // exactly as given.
            csKml += string.Format("<description><![CDATA[{0}]]></description>\n", csDescr);
            // An nStyle outside 0–5 makes GetKmlStyle return an empty string, so the placemark
            // then gets an empty styleUrl.
            csKml += string.Format("<styleUrl>{0}</styleUrl>\n", AnKml.GetKmlStyle(nStyle));
            csKml += "<Point>\n";
            // KML expects longitude before latitude, so the arguments appear in the reverse of the
            // parameter order; seven decimals of a degree is about one centimetre.
            csKml += string.Format(CultureInfo.InvariantCulture, "<coordinates>{0:f7},{1:f7}</coordinates>\n", dLong, dLat);
            csKml += "</Point>\n";
            csKml += "<LookAt>\n";
            csKml += string.Format(CultureInfo.InvariantCulture, "<longitude>{0:f7}</longitude>\n", dLong);
            csKml += string.Format(CultureInfo.InvariantCulture, "<latitude>{0:f7}</latitude>\n", dLat);
            // The LookAt places the camera over the point, at altitude 50 measured relative to the
            // ground.
            csKml += "<altitudeMode>relativeToGround</altitudeMode><altitude>50</altitude>\n";
            csKml += "</LookAt>\n";
            csKml += "</Placemark>\n";
            
            return csKml;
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
            string csKml = "<Folder>\n";
            csKml += string.Format("<name>Stazione GPS:{0}</name>\n", csName);
            csKml += "<visibility>1</visibility>\n";
            csKml += string.Format("<description><![CDATA[{0}]]></description>\n", csDescr);
            csKml += WritekmlPoint(csName, csDescr, dLat, dLong, 0);
            return csKml;
        }
        /// <summary>
        /// Titles the folder "Allineamento GPS:" and uses style 2 (#Totale), the same as
        /// WriteKmlStation; the Folder is left open for WriteKmlCloseStation.
        /// </summary>
        public static string WriteKmlAllineamento(string csName, string csDescr, double dLat, double dLong)
        {
            string csKml = "<Folder>\n";
            csKml += string.Format("<name>Allineamento GPS:{0}</name>\n", csName);
            csKml += "<visibility>1</visibility>\n";
            csKml += string.Format("<description><![CDATA[{0}]]></description>\n", csDescr);
            csKml += WritekmlPoint(csName, csDescr, dLat, dLong, 2);
            return csKml;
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
            string csKml = "<Placemark>\n";
            csKml += string.Format("<name>{0}</name>\n", csName);
            csKml += string.Format("<description>{0}</description>\n", csName);
            csKml += "<styleUrl>#PoligonRosso</styleUrl>\n";
            csKml += "<LineString>\n";
            // With clampToGround each vertex is placed on the terrain, so the viewer ignores the
            // altitude that WriteKmlVertex writes.
            csKml += "<extrude>0</extrude>\n<tessellate>0</tessellate>\n<altitudeMode>clampToGround</altitudeMode>\n<coordinates>\n";
            return csKml;
        }
        /// <summary>
        /// Same as the #PoligonRosso head, but with the #PoligonNero style.
        /// </summary>
        public static string WriteKmlPolyNeroHead(string csName)
        {
            string csKml = "<Placemark>\n";
            csKml += string.Format("<name>{0}</name>\n", csName);
            csKml += string.Format("<description>{0}</description>\n", csName);
            csKml += "<styleUrl>#PoligonNero</styleUrl>\n";
            csKml += "<LineString>\n";
            csKml += "<extrude>0</extrude>\n<tessellate>0</tessellate>\n<altitudeMode>clampToGround</altitudeMode>\n<coordinates>\n";
            return csKml;
        }
        /// <summary>
        /// Same as the #PoligonRosso head, but with the #PoligonVerde style.
        /// </summary>
        public static string WriteKmlPolyVerdeHead(string csName)
        {
            string csKml = "<Placemark>\n";
            csKml += string.Format("<name>{0}</name>\n", csName);
            csKml += string.Format("<description>{0}</description>\n", csName);
            csKml += "<styleUrl>#PoligonVerde</styleUrl>\n";
            csKml += "<LineString>\n";
            csKml += "<extrude>0</extrude>\n<tessellate>0</tessellate>\n<altitudeMode>clampToGround</altitudeMode>\n<coordinates>\n";
            return csKml;
        }
        /// <summary>
        /// Closes the coordinates, LineString and Placemark elements opened by any of the three
        /// polyline heads.
        /// </summary>
        public static string WriteKmlPolyTail()
        {
            string csKml = "</coordinates>\n";
            csKml += "</LineString>\n";
            csKml += "</Placemark>\n";
            return csKml;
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
