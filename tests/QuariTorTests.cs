using System;
using System.Collections.Generic;
using System.IO;
using QuariTor;
using Xunit;

namespace TotalStation.Tests
{
    public class QuariTorTests
    {
        private static readonly string m_csDataDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "tests", "data", "quaritor");

        [Fact]
        public void LibrettoPregeoRestituisceStazioniPuntiECoordinate()
        {
            int hEngine = QuariTor.Melbelix.EngineCreate();
            try
            {
                Assert.Equal(QuariTor.Melbelix.eOk, QuariTor.Melbelix.EngineImport(hEngine, Path.Combine(m_csDataDir, "libretto.dat"), QuariTor.Melbelix.ePregeo));
                Assert.Equal(QuariTor.Melbelix.eOk, QuariTor.Melbelix.EngineProcess(hEngine, 0));

                List<AnObject> cItems = new List<AnObject>();
                QuariTor.Melbelix.GetSurvey(hEngine).GetItems(QuariTor.Melbelix.PELVIDOR_STATION_CEL, cItems);
                Assert.Equal(2, cItems.Count);
                AnStationCel cS1 = (AnStationCel)cItems[0], cS2 = (AnStationCel)cItems[1];
                Assert.Equal("S1", cS1.Name);
                Assert.Equal("stazione base", cS1.Comm);
                Assert.Equal(1.60, cS2.HStrum, 6);

                List<AnPointCel> cPts = new List<AnPointCel>();
                cS1.GetItems(cPts);
                Assert.Equal(new[] { "S2", "P1" }, cPts.ConvertAll(p => p.Name).ToArray());
                string csName, csComm;
                double dAng, dZen, dDist, dHPrisma;
                cPts[1].GetData(out csName, out csComm, out dAng, out dZen, out dDist, out dHPrisma);
                Assert.Equal("spigolo", csComm);
                Assert.Equal(new[] { 100.0, 100.0, 50.0, 1.30 }, new[] { dAng, dZen, dDist, dHPrisma });

                // P2 dalla seconda stazione, orientata sulla prima: azimut 100 gon, zenitale 90 gon
                double dX, dY, dZ;
                int nProcessed;
                Assert.True(QuariTor.Melbelix.CoordDicGet(hEngine, "P2", out dX, out dY, out dZ, out nProcessed));
                Assert.Equal(30 * Math.Sin(0.45 * Math.PI), dX, 6);
                Assert.Equal(100.0, dY, 6);
                Assert.Equal(30 * Math.Cos(0.45 * Math.PI), dZ, 6);
                Assert.Equal(4, QuariTor.Melbelix.CoordDicCount(hEngine));
            }
            finally
            {
                QuariTor.Melbelix.EngineRelease(hEngine);
            }
        }

        [Fact]
        public void FileMancanteDaErroreConTesto()
        {
            int hEngine = QuariTor.Melbelix.EngineCreate();
            string csPath = Path.Combine(m_csDataDir, "manca.dat");
            Assert.Equal(QuariTor.Melbelix.eFileOpenError, QuariTor.Melbelix.EngineImport(hEngine, csPath, QuariTor.Melbelix.ePregeo));
            Assert.Equal(1, QuariTor.Melbelix.GetErrorCount(hEngine));
            string csErr;
            QuariTor.Melbelix.GetErrorAt(hEngine, 0, out csErr);
            Assert.Contains("manca.dat", csErr);
            QuariTor.Melbelix.EngineRelease(hEngine);
        }
    }
}
