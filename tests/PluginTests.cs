/*
 * Runs the instrument import and export paths on sample files in tests/data/plugins. Each import
 * test picks an instrument from the loaded archive, sets PathFile and DataIn, calls
 * ExtractDataByFormat, then checks the process-wide lists Program.Libretto and Program.Coordinate.
 * Export tests fill Program.Coordinate by hand, call ExportDataByFormat and compare the written
 * file. The archive is loaded once through a lazy flag, and the plug-in assemblies under DllImport
 * are loaded once, on first use by the plug-in test. Tests that check the shared lists rebuild
 * them first, and a setting one test switches on is switched off again in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Interfaces;
using Xunit;

namespace TotalStation.Tests
{
    /// Importazioni ed esportazioni come le fa il programma: lo strumento scelto dall'archivio
    /// (Program.ArchiveManager, plug-in da bin/DllImport), DataIn/PathFile, ExtractDataByFormat o
    /// ExportDataByFormat, poi Program.Libretto e Program.Coordinate.
    public class PluginTests
    {
        /// <summary>
        /// The lambda loads the archive the first time Value is read and afterwards only yields
        /// true. LoadArchive therefore runs once per test process, however many tests ask for an
        /// instrument.
        /// </summary>
        private static readonly Lazy<bool> m_bArchivio = new Lazy<bool>(() => { Program.ArchiveManager.LoadArchive(); return true; });

        /// <summary>
        /// Plug-in instances are keyed by their assembly's simple name and built on first access.
        /// That key is what OgniPluginPassaLeRichiesteNonSue compares with the plug-in names in its
        /// format table.
        /// </summary>
        private static readonly Lazy<List<KeyValuePair<string, IUserInterface>>> m_cPlugins =
            new Lazy<List<KeyValuePair<string, IUserInterface>>>(LoadDll);

        private static string DataDir
        {
            // Sample files are resolved one directory above the test binaries' base directory,
            // under tests/data/plugins.
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "tests", "data", "plugins"); }
        }

        private static List<KeyValuePair<string, IUserInterface>> LoadDll()
        {
            List<KeyValuePair<string, IUserInterface>> cList = new List<KeyValuePair<string, IUserInterface>>();
            // Every *.dll in the DllImport folder under the base directory is loaded. If the
            // folder is missing, Directory.GetFiles throws and the plug-in test fails.
            foreach (string csDll in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DllImport"), "*.dll"))
            {
                Assembly cAssembly = Assembly.LoadFrom(csDll);
                foreach (Type cType in cAssembly.GetExportedTypes())
                {
                    // A type is instantiated only when it implements IUserInterface (found by
                    // name, ignoring case) and is named exactly IStrumentiMng.
                    // Activator.CreateInstance needs a public parameterless constructor on that
                    // type.
                    if (cType.GetInterface("IUserInterface", true) != null && cType.Name == "IStrumentiMng")
                        cList.Add(new KeyValuePair<string, IUserInterface>(cAssembly.GetName().Name, (IUserInterface)Activator.CreateInstance(cType)));
                }
            }
            return cList;
        }

        /// Strumento dell'archivio per marca e nome, come lo offre TSImportFileDlg
        private static TSStrumento Strumento(string csMarca, string csNome)
        {
            // Forces the one-time archive load before the instrument list is queried.
            Assert.True(m_bArchivio.Value);
            // Assert.Single fails both when the brand has no instrument of this name and when the
            // name appears more than once. A duplicated archive entry therefore breaks every test
            // that uses it.
            return Assert.Single(TSStrumentiMng.GetElencoStrumenti(csMarca), c => c.Nome == csNome);
        }

        /// Come TSLibrettoUc.ImportFile senza le griglie
        private static void Importa(string csMarca, string csNome, string csFile)
        {
            TSStrumento cStrumento = Strumento(csMarca, csNome);
            cStrumento.PathFile = Path.Combine(DataDir, csFile);
            // The whole file goes into DataIn as text. ExtractDataByFormat then fills the shared
            // lists, and a false return fails the test before any list is inspected.
            cStrumento.DataIn = File.ReadAllText(cStrumento.PathFile, Encoding.Default);
            Assert.True(cStrumento.ExtractDataByFormat());
        }

        /// <summary>
        /// xUnit's precision overload rounds both values to the given number of decimals before
        /// comparing: 4 for angles, 3 for distance and prism height. For example, a parsed 99.50004
        /// matches 99.5 at 4 decimals.
        /// </summary>
        private static void AssertPunto(TSPoint cPunto, string csNome, double dAng, double dZen, double dDist, double dHPrisma)
        {
            Assert.Equal(csNome, cPunto.Nome);
            Assert.Equal(dAng, cPunto.Angolo, 4);
            Assert.Equal(dZen, cPunto.AngZenitale, 4);
            Assert.Equal(dDist, cPunto.DistInclinata, 3);
            Assert.Equal(dHPrisma, cPunto.HPrisma, 3);
        }

        /// <summary>
        /// Uses the same rounding rule at 3 decimals for the name's X, Y and Z.
        /// </summary>
        private static void AssertCoord(TSObject cObj, string csNome, double dX, double dY, double dZ)
        {
            Assert.Equal(csNome, cObj.Nome);
            Assert.Equal(dX, cObj.X, 3);
            Assert.Equal(dY, cObj.Y, 3);
            Assert.Equal(dZ, cObj.Z, 3);
        }

        /// <summary>
        /// Every row is one format's sample of the same survey: station S1, instrument height 1.55,
        /// observations P1 and P2. One set of expected values therefore covers all rows, including
        /// two Pentax files with the same instrument.
        /// </summary>
        [Theory]
        [InlineData("0", "Formato Generica", "005_generica.txt")]
        [InlineData("Foif", "OTS538", "009_foif.dat")]
        [InlineData("GEOMAX", "Geomax - GSI", "010_geomax.gsi")]
        [InlineData("LEICA", "Leica TS 06", "011_leica_ts06.gsi")]
        [InlineData("NIKON", "Nikon Formato RAW", "012_nikon.raw")]
        [InlineData("1", "Pentax R-425 VDN (Dati Polari DC1)", "013_pentax.dc1")]
        [InlineData("1", "Pentax R-425 VDN (Dati Polari DC1)", "013_pentax_ppd.dc1")]
        [InlineData("SOKKIA", "Sokkia Formato SDR", "014_sokkia.sdr")]
        [InlineData("TOPCON", "Topcon GPT TXT", "015_topcon_gpt.txt")]
        public void StazioneTotaleLibrettoECoordinate(string csMarca, string csNome, string csFile)
        {
            Importa(csMarca, csNome, csFile);

            // The import must yield exactly one element of exactly type TSStation; Assert.IsType
            // rejects derived types too.
            TSStation cStazione = Assert.IsType<TSStation>(Assert.Single(Program.Libretto));
            Assert.Equal("S1", cStazione.Nome);
            Assert.Equal(1.55, cStazione.HStrumento, 3);
            Assert.Equal(2, cStazione.ListaPunti.Count);
            AssertPunto(cStazione.ListaPunti[0], "P1", 100, 99.5, 25, 1.3);
            AssertPunto(cStazione.ListaPunti[1], "P2", 200, 101, 30.5, 1.5);

            // S1 origine; P1 a 100 gon (Est), P2 a 200 gon (Sud); quota = HStrum + Dincl cos(zenit) - HPrisma
            Assert.Equal(3, Program.Coordinate.Count);
            // For P1 the horizontal distance is 25 × sin(99.5 gon) = 25 × 0.999969 = 24.999, along
            // 100 gon, so X = 24.999 and Y = 0. The height is 1.55 + 25 × cos(99.5 gon) - 1.3 =
            // 1.55 + 0.196 - 1.3 = 0.446.
            AssertCoord(Program.Coordinate[0], "S1", 0, 0, 0);
            AssertCoord(Program.Coordinate[1], "P1", 24.999, 0, 0.446);
            // For P2 the horizontal distance is 30.5 × sin(101 gon) = 30.496, toward 200 gon, so Y
            // = -30.496. The height is 1.55 + 30.5 × cos(101 gon) - 1.5 = 1.55 - 0.479 - 1.5 =
            // -0.429.
            AssertCoord(Program.Coordinate[2], "P2", 0, -30.496, -0.429);

            // Dislivello del libretto: P1 sopra la stazione, P2 sotto; P1 uguale letto in seconda faccia
            Assert.Equal(0.196, cStazione.ListaPunti[0].Dislivello, 3);
            // Dislivello holds only slope distance times cos(zenith), with no instrument or prism
            // height. P1 gives 25 × cos(99.5 gon) = 0.196 and P2 gives 30.5 × cos(101 gon) =
            // -0.479.
            Assert.Equal(-0.479, cStazione.ListaPunti[1].Dislivello, 3);
            // This sets the imported point's zenith in place to 400 - 99.5 = 300.5 gon. Since
            // cos(400 - z) = cos(z), the expected difference stays 0.196.
            cStazione.ListaPunti[0].AngZenitale = 400 - 99.5;
            Assert.Equal(0.196, cStazione.ListaPunti[0].Dislivello, 3);
        }

        /// <summary>
        /// Only the two GSI samples take part, because the test removes GSI words by their leading
        /// digits.
        /// </summary>
        [Theory]
        [InlineData("GEOMAX", "Geomax - GSI", "010_geomax.gsi")]
        [InlineData("LEICA", "Leica TS 06", "011_leica_ts06.gsi")]
        public void OsservazioneGsiSenzaZenitDistanzaEPrismaNonPrendeQuelliDelPuntoPrima(string csMarca, string csNome, string csFile)
        {
            // la riga di P2 senza le parole 22, 31 e 87
            TSStrumento cStrumento = Strumento(csMarca, csNome);
            cStrumento.PathFile = Path.Combine(DataDir, csFile);
            // Lines are rejoined with CRLF, and the last line gets none, since ReadAllLines drops
            // terminators. On any line containing "P2 ", every space-separated word beginning with
            // 22, 31 or 87 is dropped.
            cStrumento.DataIn = string.Join("\r\n", File.ReadAllLines(cStrumento.PathFile).Select(l => !l.Contains("P2 ") ? l :
                string.Join(" ", l.Split(' ').Where(w => !w.StartsWith("22") && !w.StartsWith("31") && !w.StartsWith("87")))));
            // If the parser carried P1's values forward, P2 would show 99.5, 25 and 1.3 instead of
            // the values checked below.
            Assert.True(cStrumento.ExtractDataByFormat());

            TSStation cStazione = Assert.IsType<TSStation>(Assert.Single(Program.Libretto));
            AssertPunto(cStazione.ListaPunti[0], "P1", 100, 99.5, 25, 1.3);
            // lo zenit che manca vale 100 (orizzontale), come per TSPoint
            AssertPunto(cStazione.ListaPunti[1], "P2", 200, 100, 0, 0);
        }

        /// <summary>
        /// The three receiver files share one base position, but base and rover names differ per
        /// file, so the names come in as parameters.
        /// </summary>
        [Theory]
        [InlineData("Melbelix", "Gps ProTrack", "004_melbelix.anls", "BASE1", "P1")]
        [InlineData("CHC", "CHC - i80", "006_chc_i80.csv", "B1", "P1")]
        [InlineData("Datronix", "D1", "008_datronix_d1.csv", "EMO15xx15.raw", "EMO16xx16.raw")]
        public void GpsConCoordinateGeocentriche(string csMarca, string csNome, string csFile, string csBase, string csPunto)
        {
            Importa(csMarca, csNome, csFile);

            // base a 44.8794323 N, 11.3548641 E, 937.594 m: geocentriche WGS84 (EPSG:4978)
            TSGPSPoint cBase = Assert.IsType<TSGPSPoint>(Assert.Single(Program.Libretto));
            Assert.Equal(csBase, cBase.Nome);
            Assert.Equal(44.8794323, cBase.Latitude, 6);
            // The tolerance overload accepts X within ±0.01 of the value. Geocentric X = (N + h)
            // cos φ cos λ on the WGS84 ellipsoid, computed from the base's latitude, longitude and
            // height.
            Assert.Equal(4439096.668, cBase.X, 0.01);
            Assert.Equal(891440.310, cBase.Y, 0.01);
            Assert.Equal(4478525.675, cBase.Z, 0.01);
            // The base holds the rover as its only child in PointsList.
            Assert.Equal(csPunto, Assert.Single(cBase.PointsList).Nome);

            // la base non si mostra tra le coordinate (tipo di comunicazione non NET_INTERNET)
            TSObject cCoord = Assert.Single(Program.Coordinate);
            // Assert.Same checks reference identity: the coordinate list holds the rover object
            // itself, not a copy.
            Assert.Same(cBase.PointsList[0], cCoord);
            // A loose bound that only shows the rover's X is geocentric, in the millions, rather
            // than a degree value.
            Assert.True(cCoord.X > 4.4e6);
        }

        [Fact]
        public void LandXmlLeicaStazioneGpsELineeSenzaRtcm()
        {
            // l'impostazione "scarta i punti RTCM" arriva al plug-in
            Interfaces.Properties.Settings.Default.g_bCancelPointRTCM = true;
            // The RTCM flag is a shared user setting, so finally switches it off even when the
            // import assertion throws. Later imports would otherwise drop RTCM points too.
            try
            {
                Importa("LEICA", "Export GPS LandXml", "011_leica_landxml.xml");
            }
            finally
            {
                Interfaces.Properties.Settings.Default.g_bCancelPointRTCM = false;
            }

            // G2 e' della stazione RTCM e si scarta; G1 e' la sessione GPS
            TSGPSPoint cGps = Assert.IsType<TSGPSPoint>(Program.Libretto[0]);
            // The GPS session leads the book; its X matches the same geocentric value as the
            // receiver tests.
            Assert.Equal("G1", cGps.Nome);
            Assert.Equal(1.8, cGps.HAntenna, 3);
            Assert.Equal(4439096.668, cGps.X, 0.01);
            Assert.Empty(cGps.PointsList);
            Assert.Equal("P1 - S1", Assert.IsType<TSLine>(Program.Libretto[1]).Nome);
            // The third element is the station. It holds the same P1 observation as the polar
            // samples, so the same rounding checks apply.
            TSStation cStazione = Assert.IsType<TSStation>(Program.Libretto[2]);
            Assert.Equal(1.55, cStazione.HStrumento, 3);
            AssertPunto(Assert.Single(cStazione.ListaPunti), "P1", 100, 99.5, 25, 1.3);
            Assert.Equal(685432.1, Assert.IsType<TSPoint>(Program.Libretto[3]).X, 3);
            // The element count is checked only after each position's type, so a missing or extra
            // element shows up as a count mismatch.
            Assert.Equal(4, Program.Libretto.Count);

            // la sessione G1 e' il primo elemento: non si mostra; S1 e P1 calcolati
            Assert.Equal(2, Program.Coordinate.Count);
            AssertCoord(Program.Coordinate[0], "S1", 0, 0, 0);
            // S1 and P1 come out as in the polar test (24.999 and 0.446), because the observation
            // values are identical.
            AssertCoord(Program.Coordinate[1], "P1", 24.999, 0, 0.446);
        }

        [Fact]
        public void FormatoUtentePenzcDaColonne()
        {
            // file con i soli a capo LF
            Importa("0", "PENZC (separatore virgola)", "000_penzc.txt");

            // This is a coordinate-only format: the field book stays empty and every row lands in
            // Program.Coordinate.
            Assert.Empty(Program.Libretto);
            Assert.Equal(2, Program.Coordinate.Count);
            AssertCoord(Program.Coordinate[0], "P1", 685.1, 970.45, 37.5);
            Assert.Equal("spigolo", Program.Coordinate[0].Commento);
            // il separatore tra doppi apici diventa uno spazio
            AssertCoord(Program.Coordinate[1], "P2", 690.25, 975, 38.125);
            // Two spaces are expected inside the comment, so the quoted separator is replaced
            // rather than removed.
            Assert.Equal("palo  luce", Program.Coordinate[1].Commento);
        }

        [Fact]
        public void UnvGaussBoagaInSessioneGps()
        {
            Importa("0", "GPS Formato UNV", "000_gps.unv");

            // Gauss-Boaga fuso Ovest (g_nFuso = 1) -> WGS84; il primo nodo e' la sessione
            TSGPSPoint cSessione = Assert.IsType<TSGPSPoint>(Assert.Single(Program.Libretto));
            // The session's latitude and longitude come from the projection conversion and are
            // compared at only 4 decimals.
            Assert.Equal("B1", cSessione.Nome);
            Assert.Equal(44.88598, cSessione.Latitude, 4);
            Assert.Equal(11.35489, cSessione.Longitude, 4);
            Assert.Equal(937.594, cSessione.Altitude, 3);
            TSGPSPoint cPunto = Assert.Single(cSessione.PointsList);
            Assert.Equal("P1", cPunto.Nome);
            // The rover's position is checked only as lying north-east of the session, not by
            // value.
            Assert.True(cPunto.Latitude > cSessione.Latitude && cPunto.Longitude > cSessione.Longitude);

            // con UNV anche la sessione si mostra tra le coordinate, geocentriche
            Assert.Equal(new[] { "B1", "P1" }, Program.Coordinate.Select(c => c.Nome));
            // Geocentric X and Z are accepted within ±2, against ±0.01 for files that give
            // latitude and longitude directly.
            Assert.Equal(4438593.0, cSessione.X, 2.0);
            Assert.Equal(4479041.2, cSessione.Z, 2.0);
            Assert.True(cPunto.X > 4.4e6);
        }

        [Fact]
        public void FormatoUtenteGpsSessioneEPuntiGeocentrici()
        {
            Importa("0", "GPS (P,Lat,Long,Q,HAnt,C,T)", "000_gps_utente.txt");

            TSGPSPoint cSessione = Assert.IsType<TSGPSPoint>(Assert.Single(Program.Libretto));
            Assert.Equal(44.8794323, cSessione.Latitude, 6);
            Assert.Equal(4439096.668, cSessione.X, 0.01);
            Assert.Equal(4478525.675, cSessione.Z, 0.01);
            // al punto si somma l'altezza d'antenna
            TSGPSPoint cPunto = Assert.Single(cSessione.PointsList);
            // With the antenna height added, the expected altitude is 940.1.
            Assert.Equal(940.1, cPunto.Altitude, 3);
            Assert.True(cPunto.X > 4.4e6);
            // As with UNV, the session B1 is listed in Program.Coordinate ahead of its point,
            // unlike GpsConCoordinateGeocentriche.
            Assert.Equal(new[] { "B1", "P1" }, Program.Coordinate.Select(c => c.Nome));
        }

        /// <summary>
        /// Each row exports the same single point P7 and compares the whole file, final CRLF
        /// included. The GSI row writes 685.1, 970.45 and 37.5 as thousandths (685100, 970450,
        /// 37500). The comma format keeps the values as given; the semicolon format pads them to
        /// four decimals.
        /// </summary>
        [Theory]
        [InlineData("GEOMAX", "Geomax - GSI", "*110001+00000000000000P7 71....+000000000000muro 81..10+0000000000685100 82..10+0000000000970450 83..10+0000000000037500\r\n")]
        [InlineData("Foif", "OTS538", "P7,685.1,970.45,37.5,muro,\r\n")]
        [InlineData("0", "PENZC (separatore punto e virgola)", "P7;685.1000;970.4500;37.5000;muro;\r\n")]
        public void EsportaCoordinatePluginDefaultEFormatoUtente(string csMarca, string csNome, string csAtteso)
        {
            // Program.Coordinate is the export source. Replacing it outright also discards
            // whatever earlier tests left there.
            Program.Coordinate = new List<TSObject>() { new TSPoint("P7", 685.1, 970.45, 37.5, "muro") };
            // GetTempFileName creates an empty file. The export writes into it, and finally
            // deletes it even when an assertion fails.
            string csFile = Path.GetTempFileName();
            try
            {
                Assert.True(Strumento(csMarca, csNome).ExportDataByFormat(csFile));
                Assert.Equal(csAtteso, File.ReadAllText(csFile));
            }
            finally
            {
                File.Delete(csFile);
            }
        }

        [Fact]
        public void LandXmlEsportatoSiReimportaComeCoordinate()
        {
            Program.Coordinate = new List<TSObject>() { new TSPoint("P7", 685432.1, 4970123.45, 937.5, "muro") };
            string csFile = Path.GetTempFileName();
            try
            {
                Assert.True(Strumento("LEICA", "Export GPS LandXml").ExportDataByFormat(csFile));
                // LandXML lists northing before easting: Y 4970123.45, X 685432.1, Z 937.5, each
                // with four decimals.
                Assert.Contains("<CgPoint name=\"P7\" code=\"muro\">4970123.4500 685432.1000 937.5000</CgPoint>", File.ReadAllText(csFile));

                // The list is cleared so that the single coordinate asserted afterwards can come
                // only from the re-import.
                Program.Coordinate = new List<TSObject>();
                TSStrumento cCoord = Strumento("LEICA", "Leica GPS Viva (LandXml) - Coordinate");
                cCoord.PathFile = csFile;
                cCoord.DataIn = File.ReadAllText(csFile);
                Assert.True(cCoord.ExtractDataByFormat());
            }
            finally
            {
                File.Delete(csFile);
            }
            Assert.Empty(Program.Libretto);
            // Reading back swaps the order again, so X = 685432.1 and Y = 4970123.45 as exported.
            AssertCoord(Assert.Single(Program.Coordinate), "P7", 685432.1, 4970123.45, 937.5);
        }

        [Fact]
        public void SecondaStazioneOrientataSullaPrima()
        {
            // S1 (origine) batte S2 a 100 gon; S2 legge S1 a 0 gon e P3 a 100 gon
            TSStation cS1 = new TSStation("S1", 0, "");
            // This book is built by hand, with no plug-in. Read against the expected results, S1
            // observes S2 at 100 gon and distance 10, and P1 at 0 gon and distance 4.
            cS1.ListaPunti.Add(new TSPoint("S2", "", 0, 100, 100, 10));
            cS1.ListaPunti.Add(new TSPoint("P1", "", 0, 0, 100, 4));
            TSStation cS2 = new TSStation("S2", 0, "");
            cS2.ListaPunti.Add(new TSPoint("S1", "", 0, 0, 100, 10));
            cS2.ListaPunti.Add(new TSPoint("P3", "", 0, 100, 100, 5));
            List<TSObject> cLibretto = new List<TSObject>() { cS1, cS2 };

            // ProcessLibretto computes coordinates from the hand-built book and writes them to
            // Program.Coordinate.
            Program.EngineMng.ProcessLibretto(ref cLibretto, false);

            // S2 prende le coordinate battute da S1 e ne prende il posto; S1 non si ripete
            Assert.Equal(new[] { "S1", "S2", "P1", "P3" }, Program.Coordinate.Select(c => c.Nome));
            // Same instance: S2's computed coordinates are stored in the station object itself, so
            // cS2 is checked directly.
            Assert.Same(cS2, Program.Coordinate[1]);
            // S2 = 10 × (sin 100 gon, cos 100 gon) = (10, 0) from the origin; P1 = 4 × (sin 0, cos
            // 0) = (0, 4).
            AssertCoord(cS2, "S2", 10, 0, 0);
            AssertCoord(Program.Coordinate[2], "P1", 0, 4, 0);
            // azimut S2->S1 = 300 gon, letto 0: orientamento 300, P3 a 100 + 300 = 0 gon (Nord)
            AssertCoord(Program.Coordinate[3], "P3", 10, 5, 0);
        }

        [Fact]
        public void OgniPluginPassaLeRichiesteNonSue()
        {
            // formato di ogni file di prova e plug-in a cui appartiene
            Dictionary<TSDataFormat, string> cFormati = new Dictionary<TSDataFormat, string>()
            {
                { TSDataFormat.MELBELIX_RTK, "ImportMelbelix" }, { TSDataFormat.GENERICA, "ImportDll005" },
                { TSDataFormat.CHC_I80, "ImportCHC" }, { TSDataFormat.DATRONIX_D1, "ImportDetronix" },
                { TSDataFormat.FOIF_OTS538, "ImportFoif" }, { TSDataFormat.GSI, "ImportGeomax" },
                { TSDataFormat.LANDXML, "ImportDll011" }, { TSDataFormat.NIKONRAW, "ImportNikon" },
                { TSDataFormat.DC1, "ImportPentax" }, { TSDataFormat.SOKKIA_SDR, "ImportDll014" },
                { TSDataFormat.TOPCON_GPT_TXT, "ImportDll015" }
            };
            // There are twelve plug-ins against eleven distinct owners in the table. At least one
            // plug-in owns no format and is therefore asked about all eleven.
            Assert.Equal(12, m_cPlugins.Value.Count);
            foreach (KeyValuePair<string, IUserInterface> cPlugin in m_cPlugins.Value)
            {
                IUserInterface cUi = cPlugin.Value;
                // Each plug-in is offered every format owned by another assembly and must decline
                // it with TYPENOTFOUND.
                foreach (KeyValuePair<TSDataFormat, string> cFormato in cFormati.Where(c => c.Value != cPlugin.Key))
                {
                    List<TSObject> cLibretto = new List<TSObject>();
                    // A fresh list is made for each call because it is passed by ref. The message
                    // names the plug-in and format, so a failure points at the pair that answered
                    // wrongly.
                    Assert.True(TSErrorCode.TYPENOTFOUND == cUi.ExtractDataByDataType(cFormato.Key, "", ref cLibretto, false), cPlugin.Key + " " + cFormato.Key);
                }

                // tipo di comunicazione di nessun plug-in: l'host legge la porta da se'
                int nStato = 0, nIdx = 0;
                string csLinea = "", csValore, csCorr = "";
                // Every serial entry point must also decline the DEFAULT communication type. Null
                // is passed for the port argument, so a plug-in that uses it before checking the
                // type fails here.
                Assert.Equal(TSErrorCode.TYPENOTFOUND, cUi.StartReadLavoriFromStation(TSCommunicationType.DEFAULT, null, ref nStato));
                Assert.Equal(TSErrorCode.TYPENOTFOUND, cUi.ReadLavoriFromStation(TSCommunicationType.DEFAULT, null, ref nStato, ref csLinea, out csValore));
                Assert.Equal(TSErrorCode.TYPENOTFOUND, cUi.StartReadDataFromStation(TSCommunicationType.DEFAULT, null, ref nStato, "", ""));
                Assert.True(TSErrorCode.TYPENOTFOUND == cUi.ReadDataFromStation(TSCommunicationType.DEFAULT, null, ref nStato, out csLinea, ref csCorr), cPlugin.Key);
                Assert.Equal(TSErrorCode.TYPENOTFOUND, cUi.ExportDataToStation(TSCommunicationType.DEFAULT, null, new List<TSObject>(), "", ref nIdx, ref csCorr));
            }
        }
    }
}
