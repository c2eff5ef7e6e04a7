using System.Linq;
using Interfaces;
using Xunit;

namespace TotalStation.Tests
{
    public class ArchiveTests
    {
        [Fact]
        public void ProfiloEFormatoUtenteSalvatiSiRitrovanoDopoIlRicaricamento()
        {
            TSArchiveMng cArchivio = Program.ArchiveManager;
            cArchivio.LoadArchive();

            // formato utente GPS: compare tra gli strumenti della marca
            TSStrumento cFormato = new TSStrumento { Nome = "Formato prova GPS", CodiceMarca = "0", DataFormat = TSDataFormat.USERFORMAT, IsGPS = true, Separator = ";" };
            cFormato.ColumnsGPSList.Add(TSGPSUserFormatColumn.Nome);
            cArchivio.NewUserFormat(cFormato);

            TSStrumento cStrumento = cArchivio.Strumenti.First(s => s.CodiceMarca != "0");
            TSProfile cProfile = new TSProfile(true) { Strumento = cStrumento };
            cProfile.SerialSettings.PortName = "COM7";
            cProfile.SerialSettings.BaudRate = 4800;
            cArchivio.Profiles.Add(cProfile);
            cArchivio.SaveArchive();
            cArchivio.SaveProfileCorrente(cProfile);

            cArchivio.LoadArchive();
            TSProfile cLetto;
            Assert.True(TSStrumentiMng.GetCurrentProfile(out cLetto));
            Assert.Equal(cProfile.Name, cLetto.Name);
            Assert.Equal(cStrumento.CodiceStrumento, cLetto.Strumento.CodiceStrumento);
            Assert.Equal("COM7", cLetto.SerialSettings.PortName);
            Assert.Equal(4800, cLetto.SerialSettings.BaudRate);

            TSStrumento cFormatoLetto = cArchivio.GetStrumentiByMarca("0").Single(s => s.Nome == "Formato prova GPS");
            Assert.True(cFormatoLetto.IsGPS);
            Assert.Equal(";", cFormatoLetto.Separator);
            Assert.Equal(TSGPSUserFormatColumn.Nome, cFormatoLetto.ColumnsGPSList.Single());
        }
    }
}
