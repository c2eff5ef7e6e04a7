using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Interfaces;
using Xunit;

namespace TotalStation.Tests
{
    /// Plug-in caricati da bin/DllImport come TSArchiveMng.LoadDll; ogni file di prova e' chiesto ai plug-in
    /// nell'ordine del disco, come fa TSDataParserMng, finche' uno non risponde diverso da "passa" (TYPENOTFOUND).
    public class PluginTests
    {
        private static readonly Lazy<List<KeyValuePair<string, IUserInterface>>> m_cPlugins =
            new Lazy<List<KeyValuePair<string, IUserInterface>>>(LoadDll);

        private static string DataDir
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "tests", "data", "plugins"); }
        }

        private static List<KeyValuePair<string, IUserInterface>> LoadDll()
        {
            List<KeyValuePair<string, IUserInterface>> cList = new List<KeyValuePair<string, IUserInterface>>();
            foreach (string csDll in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DllImport"), "*.dll"))
            {
                Assembly cAssembly = Assembly.LoadFrom(csDll);
                foreach (Type cType in cAssembly.GetExportedTypes())
                {
                    if (cType.GetInterface("IUserInterface", true) != null && cType.Name == "IStrumentiMng")
                        cList.Add(new KeyValuePair<string, IUserInterface>(cAssembly.GetName().Name, (IUserInterface)Activator.CreateInstance(cType)));
                }
            }
            return cList;
        }

        /// Ritorna il plug-in che ha preso il file e il libretto estratto
        private static string Import(TSDataFormat eFormat, string csFile, out List<TSObject> cLibretto, out TSErrorCode eRes)
        {
            string csPath = Path.Combine(DataDir, csFile);
            string csData = File.ReadAllText(csPath);
            foreach (KeyValuePair<string, IUserInterface> cPlugin in m_cPlugins.Value)
            {
                cLibretto = new List<TSObject>();
                cPlugin.Value.SetFileName(csPath);
                eRes = cPlugin.Value.ExtractDataByDataType(eFormat, csData, ref cLibretto, true);
                if (eRes != TSErrorCode.TYPENOTFOUND)
                    return cPlugin.Key;
            }
            cLibretto = null;
            eRes = TSErrorCode.TYPENOTFOUND;
            return null;
        }

        private static void AssertPunto(TSPoint cPunto, string csNome, double dAng, double dZen, double dDist, double dHPrisma)
        {
            Assert.Equal(csNome, cPunto.Nome);
            Assert.Equal(dAng, cPunto.Angolo, 4);
            Assert.Equal(dZen, cPunto.AngZenitale, 4);
            Assert.Equal(dDist, cPunto.DistInclinata, 3);
            Assert.Equal(dHPrisma, cPunto.HPrisma, 3);
        }

        [Theory]
        [InlineData("ImportDll005", TSDataFormat.GENERICA, "005_generica.txt")]
        [InlineData("ImportFoif", TSDataFormat.FOIF_OTS538, "009_foif.dat")]
        [InlineData("ImportGeomax", TSDataFormat.GSI, "010_geomax.gsi")]
        [InlineData("ImportNikon", TSDataFormat.NIKONRAW, "012_nikon.raw")]
        [InlineData("ImportPentax", TSDataFormat.DC1, "013_pentax.dc1")]
        [InlineData("ImportDll014", TSDataFormat.SOKKIA_SDR, "014_sokkia.sdr")]
        [InlineData("ImportDll015", TSDataFormat.TOPCON_GPT_TXT, "015_topcon_gpt.txt")]
        public void LibrettoStazioneTotaleDalProprioPlugin(string csPlugin, TSDataFormat eFormat, string csFile)
        {
            List<TSObject> cLibretto;
            TSErrorCode eRes;
            Assert.Equal(csPlugin, Import(eFormat, csFile, out cLibretto, out eRes));
            Assert.NotEqual(TSErrorCode.ERROR, eRes);

            TSStation cStazione = Assert.IsType<TSStation>(Assert.Single(cLibretto));
            Assert.Equal("S1", cStazione.Nome);
            Assert.Equal(1.55, cStazione.HStrumento, 3);
            Assert.Equal(2, cStazione.ListaPunti.Count);
            AssertPunto(cStazione.ListaPunti[0], "P1", 100, 99.5, 25, 1.3);
            AssertPunto(cStazione.ListaPunti[1], "P2", 200, 101, 30.5, 1.5);
        }

        [Theory]
        [InlineData("ImportMelbelix", TSDataFormat.MELBELIX_RTK, "004_melbelix.anls", "BASE1", "P1")]
        [InlineData("ImportCHC", TSDataFormat.CHC_I80, "006_chc_i80.csv", "B1", "P1")]
        [InlineData("ImportDetronix", TSDataFormat.DATRONIX_D1, "008_datronix_d1.csv", "EMO15xx15.raw", "EMO16xx16.raw")]
        public void PuntiGpsConCoordinateGeocentriche(string csPlugin, TSDataFormat eFormat, string csFile, string csBase, string csPunto)
        {
            List<TSObject> cLibretto;
            TSErrorCode eRes;
            Assert.Equal(csPlugin, Import(eFormat, csFile, out cLibretto, out eRes));
            Assert.Equal(TSErrorCode.OK, eRes);

            // base a 44.8794323 N, 11.3548641 E, 937.594 m: geocentriche WGS84 (EPSG:4978)
            TSGPSPoint cBase = Assert.IsType<TSGPSPoint>(Assert.Single(cLibretto));
            Assert.Equal(csBase, cBase.Nome);
            Assert.Equal(44.8794323, cBase.Latitude, 6);
            Assert.Equal(4439096.668, cBase.X, 0.01);
            Assert.Equal(891440.310, cBase.Y, 0.01);
            Assert.Equal(4478525.675, cBase.Z, 0.01);
            Assert.Equal(csPunto, Assert.Single(cBase.PointsList).Nome);
            Assert.True(cBase.PointsList[0].X > 4.4e6);
        }

        [Fact]
        public void LandXmlLeicaConStazionePuntiGpsELineeSenzaRtcm()
        {
            List<TSObject> cLibretto;
            TSErrorCode eRes;
            Assert.Equal("ImportDll011", Import(TSDataFormat.LANDXML, "011_leica_landxml.xml", out cLibretto, out eRes));
            Assert.Equal(TSErrorCode.OK, eRes);

            // G2 e' della stazione RTCM e si scarta; G1 e' la sessione GPS
            TSGPSPoint cGps = Assert.IsType<TSGPSPoint>(cLibretto[0]);
            Assert.Equal("G1", cGps.Nome);
            Assert.Equal(1.8, cGps.HAntenna, 3);
            Assert.Equal(4439096.668, cGps.X, 0.01);
            Assert.Empty(cGps.PointsList);

            Assert.Equal("P1 - S1", Assert.IsType<TSLine>(cLibretto[1]).Nome);
            TSStation cStazione = Assert.IsType<TSStation>(cLibretto[2]);
            Assert.Equal(1.55, cStazione.HStrumento, 3);
            AssertPunto(Assert.Single(cStazione.ListaPunti), "P1", 100, 99.5, 25, 1.3);
            TSPoint cCoord = Assert.IsType<TSPoint>(cLibretto[3]);
            Assert.Equal(685432.1, cCoord.X, 3);
            Assert.Equal(4970123.45, cCoord.Y, 3);
            Assert.Equal(4, cLibretto.Count);
        }

        [Fact]
        public void LandXmlScrittoSiRilegge()
        {
            IUserInterface cLeica = m_cPlugins.Value.Single(c => c.Key == "ImportDll011").Value;
            string csXml;
            List<TSObject> cCoordinate = new List<TSObject>() { new TSPoint("P7", 685432.1, 4970123.45, 937.5, "muro") };
            Assert.Equal(TSErrorCode.OK, cLeica.ExportDataByDataType(TSDataFormat.LANDXML, cCoordinate, out csXml));
            Assert.Contains("<CgPoint name=\"P7\" code=\"muro\">4970123.4500 685432.1000 937.5000</CgPoint>", csXml);

            List<TSPoint> cLetti = new List<TSPoint>();
            Assert.Equal(TSErrorCode.OK, cLeica.ExtractCoordinateByDataType(TSDataFormat.LANDXML, csXml, ref cLetti));
            TSPoint cPunto = Assert.Single(cLetti);
            Assert.Equal("P7", cPunto.Nome);
            Assert.Equal(685432.1, cPunto.X, 3);
            Assert.Equal(937.5, cPunto.Z, 3);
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
            Assert.Equal(12, m_cPlugins.Value.Count);
            foreach (KeyValuePair<string, IUserInterface> cPlugin in m_cPlugins.Value)
            {
                IUserInterface cUi = cPlugin.Value;
                foreach (KeyValuePair<TSDataFormat, string> cFormato in cFormati.Where(c => c.Value != cPlugin.Key))
                {
                    List<TSObject> cLibretto = new List<TSObject>();
                    Assert.True(TSErrorCode.TYPENOTFOUND == cUi.ExtractDataByDataType(cFormato.Key, "", ref cLibretto, false), cPlugin.Key + " " + cFormato.Key);
                }

                // tipo di comunicazione di nessun plug-in: l'host legge la porta da se'
                int nStato = 0, nIdx = 0;
                string csLinea = "", csValore, csCorr = "";
                Assert.Equal(TSErrorCode.TYPENOTFOUND, cUi.StartReadLavoriFromStation(TSCommunicationType.DEFAULT, null, ref nStato));
                Assert.Equal(TSErrorCode.TYPENOTFOUND, cUi.ReadLavoriFromStation(TSCommunicationType.DEFAULT, null, ref nStato, ref csLinea, out csValore));
                Assert.Equal(TSErrorCode.TYPENOTFOUND, cUi.StartReadDataFromStation(TSCommunicationType.DEFAULT, null, ref nStato, "", ""));
                Assert.True(TSErrorCode.TYPENOTFOUND == cUi.ReadDataFromStation(TSCommunicationType.DEFAULT, null, ref nStato, out csLinea, ref csCorr), cPlugin.Key);
                Assert.Equal(TSErrorCode.TYPENOTFOUND, cUi.ExportDataToStation(TSCommunicationType.DEFAULT, null, new List<TSObject>(), "", ref nIdx, ref csCorr));
            }
        }

        [Fact]
        public void ConversioneGpsFallitaDaIlMessaggioNonUnPuntoNullo()
        {
            // latitudine fuori campo: gdaltransform non converte
            Exception cEx = Assert.ThrowsAny<Exception>(() => TSUtil.GetPointGps("X1", "", 0, 4487.94, 1135.48, 937.0));
            Assert.Contains("X1", cEx.Message);
        }
    }
}
