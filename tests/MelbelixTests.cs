/*
 * Tests the Melbelix survey book and layer handling. Each Libretto is converted to KML, the KML is
 * parsed, and each placemark's coordinates and style are compared with offsets computed here on
 * the WGS84 ellipsoid. AnLayerMngr is tested creating, changing, querying and clearing layers in a
 * document added to the CAD application's document manager. Positions are compared to five decimal
 * places of a degree, about a metre of latitude.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Melbelix;
using Xunit;

namespace TotalStation.Tests
{
    /// <summary>Conversione del libretto in KML e gestore dei layer del plug-in CAD (host: stand-in)</summary>
    public class MelbelixTests
    {
        /// <summary>
        /// Reference point at about 45.46° N, 9.19° E, where the GPS base lies; metre offsets are
        /// turned into degrees around it.
        /// </summary>
        const double dLat0 = 45.4642, dLon0 = 9.19;

        static string Dati(string csFile)
        {
            // CodeBase is a URI, so it is turned into a local path to find the folder of the test
            // binaries; fixtures sit one level up, under tests/data/melbelix.
            return Path.Combine(Path.GetDirectoryName(new Uri(typeof(MelbelixTests).Assembly.CodeBase).LocalPath), "..", "tests", "data", "melbelix", csFile);
        }

        /// <summary>Raggi di curvatura dell'ellissoide WGS84 alla latitudine dLat0: spostamenti in metri -> gradi</summary>
        static double GradiNord(double dMetri)
        {
            // Divides by the meridian radius of curvature a(1-e²)/(1-e²sin²φ)^1.5 and converts
            // radians to degrees. At 45.4642° that radius is about 6,367,900 m, so 100 m north is
            // about 0.0009°.
            double a = 6378137, e2 = 0.00669438, s = Math.Sin(dLat0 * Math.PI / 180);
            return dMetri / (a * (1 - e2) / Math.Pow(1 - e2 * s * s, 1.5)) * 180 / Math.PI;
        }

        static double GradiEst(double dMetri)
        {
            double a = 6378137, e2 = 0.00669438, s = Math.Sin(dLat0 * Math.PI / 180);
            // Divides by the parallel radius, the prime vertical radius a/√(1-e²sin²φ) times cos
            // φ. Here that is about 4,480,700 m, so 100 m east is about 0.00128°.
            return dMetri / (a / Math.Sqrt(1 - e2 * s * s) * Math.Cos(dLat0 * Math.PI / 180)) * 180 / Math.PI;
        }

        /// <summary>Latitudine e longitudine e stile del segnaposto del punto</summary>
        static void Segnaposto(XmlDocument xKml, string csName, out double dLat, out double dLon, out string csStyle)
        {
            XmlNode cPm = xKml.GetElementsByTagName("Placemark").Cast<XmlNode>().First(n => n["name"].InnerText == csName);
            // KML writes a point as longitude, latitude and an optional altitude, so longitude
            // comes first; both are parsed with the invariant culture.
            string[] a = cPm["Point"]["coordinates"].InnerText.Split(',');
            dLon = double.Parse(a[0], CultureInfo.InvariantCulture);
            dLat = double.Parse(a[1], CultureInfo.InvariantCulture);
            csStyle = cPm["styleUrl"].InnerText;
        }

        static XmlDocument Kml(Libretto cLibretto)
        {
            string csKml = "";
            Assert.True(cLibretto.ConvertLibrettoToKml(ref csKml));
            XmlDocument x = new XmlDocument();
            x.LoadXml(csKml);
            return x;
        }

        [Theory]
        [InlineData("")]
        [InlineData("it-IT")]
        public void MixedLibrettoBecomesKmlWithWgs84Positions(string csCultura)
        {
            // ReadLibretto reads from AnCommon.FileXmlTmpPath, so the mixed fixture is first
            // copied over that file.
            File.Copy(Dati("libretto_misto.xml"), AnCommon.FileXmlTmpPath, true);
            Libretto cLibretto = new Libretto();
            cLibretto.ReadLibretto();
            CultureInfo cCultura = CultureInfo.CurrentCulture;
            // An empty name selects the invariant culture, and it-IT uses a decimal comma; either
            // way the KML must parse with invariant numbers. The previous culture is restored even
            // if the conversion throws.
            CultureInfo.CurrentCulture = new CultureInfo(csCultura);
            XmlDocument x;
            try { x = Kml(cLibretto); }
            finally { CultureInfo.CurrentCulture = cCultura; }

            double dLat, dLon;
            string csStyle;
            Segnaposto(x, "GPS1", out dLat, out dLon, out csStyle);
            // The GPS base is the anchor: it lands exactly on the reference point and gets the
            // BaseGps style.
            Assert.Equal(dLat0, dLat, 5);
            Assert.Equal(dLon0, dLon, 5);
            Assert.Equal("#BaseGps", csStyle);
            // la stazione totale è 100 m a est della base GPS, il fiduciale 100 m a nord della stazione
            Segnaposto(x, "S100", out dLat, out dLon, out csStyle);
            Assert.Equal(dLat0, dLat, 5);
            Assert.Equal(dLon0 + GradiEst(100), dLon, 5);
            Assert.Equal("#Totale", csStyle);
            Segnaposto(x, "PF12/0034", out dLat, out dLon, out csStyle);
            Assert.Equal(dLat0 + GradiNord(100), dLat, 5);
            Assert.Equal("#PointFiduciale", csStyle);
            Segnaposto(x, "P1", out dLat, out dLon, out csStyle);
            Assert.Equal("#PointGps", csStyle);
        }

        /// <summary>Libretto senza GPS orientato su due punti noti: nel rilievo PF02 è a nord di PF01,
        /// in realtà a est, quindi il rilievo va ruotato di 90 gradi e P3 (a est nel rilievo) cade a sud</summary>
        [Fact]
        public void LibrettoWithoutGpsIsPlacedOnTwoKnownPoints()
        {
            // The station has no position of its own; only PF01 and PF02 carry latitude and
            // longitude, and ListPointCeliGPS names them as the two known points.
            AnStazione cStaz = new AnStazione { Name = "S1" };
            AnPoint cPf1 = new AnPoint { Name = "PF01", Latitude = dLat0, Longitude = dLon0 };
            AnPoint cPf2 = new AnPoint { Name = "PF02", Y = 100, Latitude = dLat0, Longitude = dLon0 + GradiEst(100) };
            cStaz.Points.AddRange(new[] { cPf1, cPf2, new AnPoint { Name = "P3", X = 100 } });
            Libretto cLibretto = new Libretto();
            cLibretto.Stazioni.Add(cStaz);
            cLibretto.ListPointCeliGPS = new List<AnPoint> { cPf1, cPf2 };
            XmlDocument x = Kml(cLibretto);

            double dLat, dLon;
            string csStyle;
            Segnaposto(x, "PF02", out dLat, out dLon, out csStyle);
            Assert.Equal(dLat0, dLat, 5);
            Assert.Equal(dLon0 + GradiEst(100), dLon, 5);
            Segnaposto(x, "P3", out dLat, out dLon, out csStyle);
            // P3 lies 100 m along X in the survey. After the 90-degree turn it ends up 100 m south
            // of PF01, at the same longitude, with the total-station point style.
            Assert.Equal(dLat0 - GradiNord(100), dLat, 5);
            Assert.Equal(dLon0, dLon, 5);
            Assert.Equal("#PointTotale", csStyle);
        }

        [Fact]
        public void LibrettoWithoutGpsNeedsTwoKnownPoints()
        {
            Libretto cLibretto = new Libretto();
            cLibretto.ListPointCeliGPS = new List<AnPoint> { new AnPoint { Name = "PF01", Latitude = dLat0, Longitude = dLon0 } };
            string csKml = "";
            // A single known point is not enough to orient the survey, so the conversion reports
            // failure.
            Assert.False(cLibretto.ConvertLibrettoToKml(ref csKml));
        }

        [Fact]
        public void LayerManagerCreatesModifiesAndQueriesLayers()
        {
            // Adds a new document for the layer manager to work on; afterwards it holds layer 0
            // plus the layers made here, as the final assert shows.
            Application.DocumentManager.Add("");
            AnLayerMngr cMng = new AnLayerMngr();
            ObjectId cId;
            Assert.True(cMng.Create("STRADE", false, Color.FromColorIndex(ColorMethod.ByAci, 1), false, out cId));
            Assert.True(cMng.Exist("STRADE"));

            // With both flags true, the layer comes back frozen and locked, with ACI colour 3.
            Assert.True(cMng.Modify("STRADE", true, true, Color.FromColorIndex(ColorMethod.ByAci, 3), false));
            AnLayer cLayer;
            Assert.True(cMng.GetLayerFromName("STRADE", out cLayer));
            Assert.Equal(cId, cLayer.ObjectId);
            Assert.Equal(3, cLayer.ColorIndex);
            Assert.True(cLayer.IsFrozen);
            Assert.True(cMng.IsLayerLocked("STRADE"));
            Assert.False(cMng.Modify("FOSSI", false, false, null, false));

            List<AnLayer> cLayers;
            Assert.True(cMng.GetLayers(out cLayers));
            Assert.Equal(new[] { "0", "STRADE" }, cLayers.Select(l => l.Name));
        }

        /// <summary>Ricreare un layer esistente lo sblocca, ma il colore cambia solo se è ancora il bianco (7)</summary>
        [Fact]
        public void CreateOnExistingLayerUnlocksAndRecoloursOnlyWhiteLayers()
        {
            Application.DocumentManager.Add("");
            AnLayerMngr cMng = new AnLayerMngr();
            ObjectId cId;
            cMng.Create("ROSSO", false, Color.FromColorIndex(ColorMethod.ByAci, 1), false, out cId);
            cMng.Create("BIANCO", false, null, false, out cId);
            // ROSSO is modified with its second flag set and no colour, so it keeps colour 1.
            cMng.Modify("ROSSO", false, true, null, false);

            // Both layers are recreated with colour 5. ROSSO is not white, so it keeps ACI 1 but
            // ends up unlocked; BIANCO was created without a colour, so it takes 5.
            cMng.Create("ROSSO", true, Color.FromColorIndex(ColorMethod.ByAci, 5), false, out cId);
            cMng.Create("BIANCO", true, Color.FromColorIndex(ColorMethod.ByAci, 5), false, out cId);
            AnLayer cRosso, cBianco;
            cMng.GetLayerFromName("ROSSO", out cRosso);
            cMng.GetLayerFromName("BIANCO", out cBianco);
            Assert.Equal(1, cRosso.ColorIndex);
            Assert.False(cRosso.IsLocked);
            Assert.Equal(5, cBianco.ColorIndex);
        }

        [Fact]
        public void NewLayerNameIsNumberedWhenTaken()
        {
            Application.DocumentManager.Add("");
            AnLayerMngr cMng = new AnLayerMngr();
            ObjectId cId;
            // L_STRADE is taken, so the name suggested for prefix L_ and "strade" is upper-cased
            // and gets the suffix (1); "fossi" is free and gets no suffix.
            cMng.Create("L_STRADE", out cId);
            Assert.Equal("L_STRADE(1)", cMng.GetNewLayerName("L_", "strade"));
            Assert.Equal("L_FOSSI", cMng.GetNewLayerName("L_", "fossi"));
        }

        [Fact]
        public void ClearErasesOnlyTheEntitiesOfTheLayer()
        {
            Document cDoc = Application.DocumentManager.Add("");
            // One line goes on STRADE and one text on layer 0, so clearing one layer can be
            // checked against the other.
            AnPromptMng.DrawLine(new Point3d(0, 0, 0), new Point3d(10, 0, 0), "STRADE", 1);
            AnPromptMng.DrawText("Strada", new Point3d(5, 5, 0), 2.5, "0");
            AnLayerMngr cMng = new AnLayerMngr();
            ObjectId[] aIds;
            Assert.True(cMng.GetEntIdArrayFromLayer("STRADE", "LINE", out aIds));
            Assert.Single(aIds);

            // Clear given the lower-case name still clears STRADE: the old id is marked erased and
            // no LINE remains there, while the text on layer 0 is still found.
            Assert.True(cMng.Clear("strade"));
            Assert.True(aIds[0].IsErased);
            Assert.False(cMng.GetEntIdArrayFromLayer("STRADE", "LINE", out aIds));
            Assert.True(cMng.GetEntIdArrayFromLayer("0", "TEXT", out aIds));
        }
    }
}
