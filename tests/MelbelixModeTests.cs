/*
 * Drives the application's static Program state through its Windows Forms code. It writes
 * coordinates and libretto to the Melbelix folder and reads them back, draws the libretto in the
 * graphics panel and reads it back through the DXF export, and opens a Pregeo libretto with the
 * engine. Message boxes and the save dialog are modal, so helpers start a Windows Forms timer
 * whose ticks run inside the modal loop to close or fill them. HDraw and MainFrm are shared with
 * later tests and are reset in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Interfaces;
using Interfaces.Properties;
using Xunit;

namespace TotalStation.Tests
{
    /// <summary>
    /// Modalita' Melbelix (coordinate.dat scritto e riletto), disegno del libretto nel pannello
    /// grafico (riletto dal DXF di "Esporta DXF") e libretto Pregeo aperto con il motore QuariTor.
    /// </summary>
    public class MelbelixModeTests
    {
        /// <summary>
        /// Fixture folder, reached by going one level up from the base directory of the test
        /// binaries into tests/data/quaritor.
        /// </summary>
        private static readonly string m_csDataDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "tests", "data", "quaritor");

        // Esegue azione chiudendo i messaggi (MessageBox) che apre; restituisce quanti ne ha chiusi
        internal static int ChiudiMessaggi(Action azione)
        {
            int nChiusi = 0;
            // A modal MessageBox runs its own message loop on this thread, so timer ticks still
            // arrive while azione is blocked inside it. Every 100 ms the tick closes each open
            // form whose type name contains "MessageBox".
            using (Timer cTimer = new Timer { Interval = 100 })
            {
                cTimer.Tick += delegate
                {
                    foreach (Form cForm in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList())
                    {
                        cForm.Close();
                        nChiusi++;
                    }
                };
                cTimer.Start();
                // Disposing the timer after azione returns stops the polling, so the count covers
                // only boxes opened during the action.
                azione();
            }
            return nChiusi;
        }

        private static bool ReadCoordinate()
        {
            // ReadCoordinate is a non-public static method of Interfaces.Program, so it is found
            // by reflection and invoked with no instance and no arguments; the result is unboxed
            // to bool.
            return (bool)typeof(TSMainFrm).Assembly.GetType("Interfaces.Program")
                .GetMethod("ReadCoordinate", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        [Fact]
        public void CoordinateEsportateInMelbelixRiletteOrdinateDallaModalitaExport()
        {
            string csDir = Path.Combine(Path.GetTempPath(), "melbmodes_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(csDir);
            try
            {
                Program.MelbelixFolder = csDir;
                TSStation cStazione = new TSStation("S1", 1.5, "staz uno") { X = 10, Y = 20, Z = 30 };
                TSPoint cPunto = new TSPoint { Nome = "B2", Commento = "PALO", X = 1.25, Y = -2.5, Z = 0.75 };
                TSPoint cPunto2 = new TSPoint { Nome = "A7", Commento = "MURO", X = 100.125, Y = 200.5, Z = 3 };
                Program.Coordinate = new List<TSObject> { cStazione, cPunto, cPunto2 };

                // The export must show exactly one message box and leave coordinate.dat behind.
                Assert.Equal(1, ChiudiMessaggi(Program.ExportCoordinateInMelbelix));
                Assert.True(File.Exists(Path.Combine(csDir, "coordinate.dat")));

                Program.Coordinate = new List<TSObject>();
                Assert.True(ReadCoordinate());
                // Points come back in name order, not insertion order: S1, B2, A7 become A7, B2,
                // S1, and the station is listed with the points.
                Assert.Equal(new[] { "A7", "B2", "S1" }, Program.Coordinate.Select(c => c.Nome).ToArray());
                Assert.Equal(new[] { 100.125, 200.5, 3 }, new[] { Program.Coordinate[0].X, Program.Coordinate[0].Y, Program.Coordinate[0].Z });
                Assert.Equal("PALO", Program.Coordinate[1].Commento);
                Assert.Equal(new[] { 10.0, 20, 30 }, new[] { Program.Coordinate[2].X, Program.Coordinate[2].Y, Program.Coordinate[2].Z });

                // libretto.dat: commenti della stazione e del punto nelle righe 1 e 2
                cStazione.ListaPunti.Add(new TSPoint("P1", "spigolo", 1.3, 100, 90, 50));
                Program.Libretto = new List<TSObject> { cStazione };
                Assert.Equal(1, ChiudiMessaggi(Program.ExportLibrettoInMelbelix));
                // Indexes 2 and 3 are the third and fourth lines; each must end with the comment
                // wrapped in pipe characters.
                string[] arLibretto = File.ReadAllLines(Path.Combine(csDir, "libretto.dat"));
                Assert.EndsWith("|staz uno|", arLibretto[2]);
                Assert.EndsWith("|spigolo|", arLibretto[3]);
            }
            finally
            {
                Directory.Delete(csDir, true);
            }
        }

        [Fact]
        public void ModalitaExportSenzaCoordinateDatAvvisaENonLegge()
        {
            Program.MelbelixFolder = Path.Combine(Path.GetTempPath(), "melbmodes_manca_" + Guid.NewGuid().ToString("N"));
            // Starts as true, so the assert below proves that ReadCoordinate really returned false
            // while its single warning box was closed.
            bool bLetto = true;
            Assert.Equal(1, ChiudiMessaggi(() => bLetto = ReadCoordinate()));
            Assert.False(bLetto);
            Assert.Empty(Program.Coordinate);
        }

        // Esegue azione scrivendo csFile nella finestra Salva che apre (FileDialog di Mono) e confermandola
        private static void SalvaCome(string csFile, Action azione)
        {
            using (Timer cTimer = new Timer { Interval = 100 })
            {
                cTimer.Tick += delegate
                {
                    // Polls for the save dialog by its type name; until the dialog is open, the
                    // tick does nothing.
                    Form cDlg = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "DialogForm");
                    if (cDlg == null) return;
                    // Stopping first keeps later ticks from typing the name again or clicking a
                    // dialog that is already closed.
                    cTimer.Stop();
                    // The editable combo box (DropDown style) holds the file name; clicking the
                    // accept button confirms the dialog and lets azione return.
                    cDlg.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = csFile;
                    ((IButtonControl)cDlg.AcceptButton).PerformClick();
                };
                cTimer.Start();
                azione();
            }
        }

        // "Esporta DXF" del pannello Grafica, con il nome del file scritto nel dialogo di salvataggio;
        // del DXF restituisce tipo, layer e testo, raggio o posizione di ogni entita'
        private static List<string[]> EntitaDisegnate(TSLiteCADUc cCadPnl)
        {
            string csDxf = Path.Combine(Path.GetTempPath(), "grafica_" + Guid.NewGuid().ToString("N") + ".dxf");
            // The panel's private link handler is invoked with a null sender and null arguments,
            // as if the export link had been clicked.
            SalvaCome(csDxf, () => typeof(TSLiteCADUc).GetMethod("m_linkExportDxf_LinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(cCadPnl, new object[] { null, null }));
            string[] a = File.ReadAllLines(csDxf);
            File.Delete(csDxf);
            List<Dictionary<string, string>> cEntita = new List<Dictionary<string, string>>();
            // DXF is a sequence of group-code and value lines, so i steps by two from the line
            // after ENTITIES. Code 0 starts a new entity, and each following pair is stored under
            // its code; a repeated code keeps only its last value. The loop stops when the next
            // value is ENDSEC.
            for (int i = Array.IndexOf(a, "ENTITIES") + 1; a[i + 1] != "ENDSEC"; i += 2)
            {
                if (a[i] == "0") cEntita.Add(new Dictionary<string, string>());
                cEntita.Last()[a[i]] = a[i + 1];
            }
            System.Globalization.CultureInfo cInv = System.Globalization.CultureInfo.InvariantCulture;
            // For each entity it returns the type (code 0), the layer (8), then a third value. For
            // TEXT that is the text (1); for CIRCLE it is the radius (40) with at least one
            // decimal, so 1 becomes "1.0" and 0.5 stays "0.5"; for anything else it is x;y;z from
            // codes 10, 20 and 30.
            return cEntita.Select(e => new[] { e["0"], e["8"], e["0"] == "TEXT" ? e["1"]
                : e["0"] == "CIRCLE" ? double.Parse(e["40"], cInv).ToString("0.0###", cInv) : e["10"] + ";" + e["20"] + ";" + e["30"] }).ToList();
        }

        [Fact]
        public void DisegnoDelLibrettoSuiLayerDelleImpostazioni()
        {
            using (TSLiteCADUc cCadPnl = new TSLiteCADUc())
            {
                try
                {
                    // Creating the panel must have set a nonzero drawing handle in Program.HDraw;
                    // the finally block sets it back to zero.
                    Assert.NotEqual(0, Program.HDraw);
                    TSStation cStazione = new TSStation("S1", 1.5, "") { X = 0, Y = 0, Z = 0 };
                    TSPoint cPunto = new TSPoint { Nome = "P1", Commento = "spigolo", X = 3, Y = 4, Z = 1.25 };
                    Program.Coordinate = new List<TSObject> { cStazione, cPunto };

                    // nomi dei layer predefiniti, qualunque cosa abbia salvato un'esecuzione precedente
                    Settings s = Settings.Default;
                    // Only string settings whose names start with "Layer" are changed; each one
                    // takes its declared default.
                    foreach (System.Configuration.SettingsProperty cProp in s.Properties)
                        if (cProp.Name.StartsWith("Layer") && cProp.PropertyType == typeof(string))
                            s[cProp.Name] = cProp.DefaultValue;

                    Program.EngineMng.DrawLibretto();
                    // Each object yields a point, a circle, its name and its elevation, in list
                    // order. Elevations have three decimals, so 1.25 gives "1.250". The station
                    // circle has radius 1 and the point circle 0.5. Only the point, which has a
                    // non-empty comment, adds a comment text.
                    string[][] aAttese =
                    {
                        new[] { "POINT", s.LayerStazioni, "0;0;0" },
                        new[] { "CIRCLE", s.LayerCerchiStazioni, "1.0" },
                        new[] { "TEXT", s.LayerTestiStazioni, "S1" },
                        new[] { "TEXT", s.LayerPianoQuotato, "0.000" },
                        new[] { "POINT", s.LayerPunti, "3;4;1.25" },
                        new[] { "CIRCLE", s.LayerCerchiPunti, "0.5" },
                        new[] { "TEXT", s.LayerTestiPunti, "P1" },
                        new[] { "TEXT", s.LayerPianoQuotato, "1.250" },
                        new[] { "TEXT", s.LayerCommenti, "spigolo" },
                    };
                    Assert.Equal(aAttese, EntitaDisegnate(cCadPnl));

                    // un nuovo disegno del libretto sostituisce il precedente
                    Program.EngineMng.DrawLibretto();
                    // Comparing the whole list again shows that the second drawing did not append
                    // another nine entities.
                    Assert.Equal(aAttese, EntitaDisegnate(cCadPnl));
                }
                finally
                {
                    Program.HDraw = 0;
                }
            }
        }

        [Fact]
        public void LibrettoPregeoApertoConIlMotore()
        {
            // Importa, marca "Generale", strumento "PREGEO": la copia si salva dove dice la finestra Salva
            TSStrumento cPregeo = new TSStrumento("PREGEO", "0", "FORMATO_PREGEO", TSDataFormat.FORMATO_PREGEO, 0, ".dat", false, false);
            cPregeo.PathFile = Path.Combine(m_csDataDir, "libretto.dat");
            cPregeo.DataIn = File.ReadAllText(cPregeo.PathFile);
            string csCopia = Path.Combine(Path.GetTempPath(), "pregeo_" + Guid.NewGuid().ToString("N") + ".dat");
            // A fresh main form supplies the File panel checked below; the finally block clears
            // it.
            Program.MainFrm = new TSMainFrm();
            try
            {
                // ExtractDataByFormat opens a save dialog, which is answered with a temp path; the
                // copy written there must match the source text.
                SalvaCome(csCopia, () => Assert.True(cPregeo.ExtractDataByFormat()));
                Assert.Equal(cPregeo.DataIn, File.ReadAllText(csCopia));
                // il pannello File mostra le righe del libretto
                ListView cFile = (ListView)Program.MainFrm.m_cFilePnl.Controls.Find("m_lbData", true)[0];
                Assert.Equal(File.ReadAllLines(cPregeo.PathFile), cFile.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray());
            }
            finally
            {
                Program.MainFrm = null;
                Program.HDraw = 0;
                File.Delete(csCopia);
            }
            // Read after the finally block: the libretto and the coordinates stay in Program after
            // the form is released.
            List<TSObject> cLibretto = Program.Libretto;

            Assert.Equal(new[] { "S1", "S2" }, cLibretto.Select(c => c.Nome).ToArray());
            TSStation cS1 = (TSStation)cLibretto[0];
            Assert.Equal(new[] { "S2", "P1" }, cS1.ListaPunti.Select(p => p.Nome).ToArray());
            Assert.Equal(50.0, cS1.ListaPunti[1].DistInclinata, 6);
            Assert.Equal("spigolo", cS1.ListaPunti[1].Commento);

            // coordinate calcolate dal motore; la stazione S2 prende il posto del punto S2
            Assert.Equal(new[] { "S1", "S2", "P1", "P2" }, Program.Coordinate.Select(c => c.Nome).ToArray());
            // S2 is a TSStation here, even though S1 also measures it as a point, and its Y is
            // 100. P1 comes out at X 50, Y 0 to six decimals.
            Assert.IsType<TSStation>(Program.Coordinate[1]);
            Assert.Equal(100.0, Program.Coordinate[1].Y, 6);
            Assert.Equal(new[] { 50.0, 0 }, new[] { Math.Round(Program.Coordinate[2].X, 6), Math.Round(Program.Coordinate[2].Y, 6) });
        }

        [Fact]
        public void FilePregeoMancanteNonSiApre()
        {
            string csPlanarMap;
            // A missing file is refused, and the engine's libretto stays empty afterwards.
            Assert.False(Program.EngineMng.OpenFilePregeo(Path.Combine(m_csDataDir, "manca.dat"), out csPlanarMap));
            List<TSObject> cLibretto;
            Program.EngineMng.GetLibretto(out cLibretto);
            Assert.Empty(cLibretto);
        }
    }
}
