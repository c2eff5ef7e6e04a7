/*
 * Drives the serial port manager and the communication dialog against a scripted instrument on a
 * pseudo-terminal pair. StrumentoSeriale starts socat to link two ptys and runs a python3 script
 * on one end with a protocol name and a data file. The program opens the other end as its port,
 * and every byte it writes reaches the script, which records it in a register file read back
 * through Registro. Program.SerialPortManager, the archive's profile list and the current profile
 * setting are shared across tests, so tests set CurrentProfile before listening. Where they add
 * handlers, start listening or change settings, they undo that in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Interfaces;
using Xunit;

namespace TotalStation.Tests
{
    /// <summary>
    /// Coppia di pseudo-terminali socat con lo stand-in dello strumento (stubs/Instrument/instrument.py)
    /// sul capo dello strumento; la porta del programma e' m_csPorta, cio' che arriva va in m_csRegistro.
    /// </summary>
    public sealed class StrumentoSeriale : IDisposable
    {
        /// <summary>
        /// Path of the pty link that the program opens as its port.
        /// </summary>
        public readonly string m_csPorta;
        /// <summary>
        /// File the script writes received bytes to. The constructor waits for it to appear before
        /// returning.
        /// </summary>
        public readonly string m_csRegistro;
        private readonly Process m_cSocat;
        private readonly Process m_cStrumento;

        public StrumentoSeriale(string csProtocollo, string csDati)
        {
            // A random 8-character hex prefix in the temp folder keeps parallel instances from
            // sharing links or register files.
            string csBase = Path.Combine(Path.GetTempPath(), "ts_ser_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            string csLato = csBase + "_1";
            m_csPorta = csBase + "_0";
            m_csRegistro = csBase + ".reg";
            // raw,echo=0 on both ends passes bytes unchanged and without echo, so the register
            // holds what the program sent.
            m_cSocat = Avvia("socat", $"pty,raw,echo=0,link={m_csPorta} pty,raw,echo=0,link={csLato}");
            // Waits up to 50 × 100 ms = 5 s for socat to create the script-side link. If the link
            // is still missing after that, construction continues anyway.
            for (int i = 0; i < 50 && !File.Exists(csLato); i++) Thread.Sleep(100);
            string csScript = Path.Combine(SerialTests.Radice, "stubs", "Instrument", "instrument.py");
            // The script's arguments are the protocol, the script-side link, the quoted data file
            // path and the register path, in that order.
            m_cStrumento = Avvia("python3", $"\"{csScript}\" {csProtocollo} {csLato} \"{csDati}\" {m_csRegistro}");
            // Uses the same 5 s bound for the register file to appear.
            for (int i = 0; i < 50 && !File.Exists(m_csRegistro); i++) Thread.Sleep(100);
        }

        private static Process Avvia(string csFile, string csArgs)
        {
            ProcessStartInfo psi = new ProcessStartInfo(csFile, csArgs);
            // With UseShellExecute false the executable is started directly, resolved from PATH,
            // with no shell.
            psi.UseShellExecute = false;
            return Process.Start(psi);
        }

        /// <summary> Attende che il registro contenga almeno nByte byte e lo restituisce </summary>
        public string Registro(int nByte)
        {
            // Polls up to 100 × 100 ms = 10 s for the file to reach nByte bytes, then returns
            // whatever is there. A short register therefore fails the comparison instead of
            // hanging the test; nByte 0 reads at once.
            for (int i = 0; i < 100 && new FileInfo(m_csRegistro).Length < nByte; i++) Thread.Sleep(100);
            return File.ReadAllText(m_csRegistro);
        }

        public void Dispose()
        {
            // Stops the script first and then socat, waiting for each to exit before the register
            // file is deleted.
            m_cStrumento.Kill();
            m_cStrumento.WaitForExit();
            m_cSocat.Kill();
            m_cSocat.WaitForExit();
            File.Delete(m_csRegistro);
        }
    }

    public class SerialTests
    {
        /// <summary>
        /// Parent of the test base directory, used to find the serial data files and the script.
        /// </summary>
        public static string Radice
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."); }
        }

        private static string Dati(string csFile)
        {
            return Path.Combine(Radice, "tests", "data", "serial", csFile);
        }

        private static TSProfile Profilo(TSStrumento cStrumento, string csPorta)
        {
            TSProfile cProfile = new TSProfile(false);
            cProfile.Strumento = cStrumento;
            cProfile.SerialSettings.PortName = csPorta;
            return cProfile;
        }

        private static TSStrumento Nikon()
        {
            // Builds the RAW-format instrument directly, without the archive, for the upload and
            // error tests.
            return new TSStrumento("Nikon Formato RAW", "NIKON", "NIKONRAW", TSDataFormat.NIKONRAW, TSCommunicationType.NIKONRAW, ".raw", false);
        }

        [Fact]
        public void Scarica_Geomax_ElencoLavoriPoiDatiDelLavoro()
        {
            using (StrumentoSeriale cStrumento = new StrumentoSeriale("geomax", Dati("geomax.txt")))
            {
                TSSerialPortManager cMng = Program.SerialPortManager;
                List<SerialDataEventArgs> cEventi = new List<SerialDataEventArgs>();
                ManualResetEvent cFine = new ManualResetEvent(false);
                // The handler runs on whichever thread raises the events, so the list is locked. A
                // STOP status releases the test thread waiting on cFine.
                EventHandler<SerialDataEventArgs> hEvento = (s, e) =>
                {
                    lock (cEventi) cEventi.Add(e);
                    if (e.Stato == TSErrorCode.STOP) cFine.Set();
                };
                // One handler on both events gathers the job-list phase and the data phase into
                // the same list.
                cMng.NewSerialDataLavoriRecieved += hEvento;
                cMng.NewSerialDataRecieved += hEvento;
                try
                {
                    string csErr;
                    cMng.CurrentProfile = Profilo(new TSStrumento("Geomax - GSI", "GEOMAX", "GSIGEOMAX", TSDataFormat.GSI, TSCommunicationType.GEOMAXGSI, ".gsi", true), cStrumento.m_csPorta);
                    // IsReadLavori is set before each StartListening: true for the job listing,
                    // false before the data download.
                    cMng.IsReadLavori = true;
                    Assert.True(cMng.StartListening(out csErr, false), csErr);
                    cMng.StartReadLavoriFromStation();
                    // The 15 s bound makes a silent instrument fail the test instead of blocking
                    // it.
                    Assert.True(cFine.WaitOne(15000), "elenco lavori non concluso");

                    // The PROTOCOLLO event carries the protocol number; each OK event carries one
                    // job, with its display text in Data.
                    SerialDataEventArgs cProtocollo = cEventi.Find(e => e.Stato == TSErrorCode.PROTOCOLLO);
                    List<SerialDataEventArgs> cLavori = cEventi.FindAll(e => e.Stato == TSErrorCode.OK);
                    Assert.Equal("16", cProtocollo.Data);
                    Assert.Equal(new[] { "RILIEVO1 [Rilievo di prova]", "CONFINE [Secondo lavoro]" }, cLavori.ConvertAll(e => e.Data).ToArray());

                    Thread.Sleep(500);   // il manager chiude la porta dopo aver segnalato la fine dell'elenco
                    cEventi.Clear();
                    // A ManualResetEvent stays signalled until Reset, so without this the second
                    // wait would return at once.
                    cFine.Reset();
                    cMng.IsReadLavori = false;
                    Assert.True(cMng.StartListening(out csErr, false), csErr);
                    // The first job's Value and the protocol reported in the listing are passed
                    // back to request that job's data.
                    cMng.StartReadDataFromStation(cLavori[0].Value, cProtocollo.Data);
                    Assert.True(cFine.WaitOne(15000), "dati del lavoro non conclusi");

                    string[] arAttese = File.ReadAllLines(Dati("geomax.txt"));
                    string csAttesi = arAttese[1] + "\r\n" + arAttese[2] + "\r\n" + arAttese[3] + "\r\n";
                    Assert.Equal(csAttesi, string.Concat(cEventi.ConvertAll(e => e.Data)));
                    Assert.Equal(csAttesi, File.ReadAllText(TSCommon.LocalFolderPath + "\\serial_in.txt"));
                    // Registro(0) reads the register without waiting. The host's protocol and job
                    // commands must appear there, in this order.
                    Assert.Contains("FORM/SET/16\r\nJOB/RCV/OBSERV/1\r\n", cStrumento.Registro(0));
                }
                finally
                {
                    // The handlers are removed because the manager is shared and would otherwise
                    // keep adding to this test's list.
                    cMng.NewSerialDataLavoriRecieved -= hEvento;
                    cMng.NewSerialDataRecieved -= hEvento;
                    cMng.StopListening(false);
                }
            }
        }

        [Fact]
        public void Scarica_Pentax_RigheImportateQuanteLeRigheInviate()
        {
            string[] arRighe = File.ReadAllLines(Dati("pentax.dc1"));
            using (StrumentoSeriale cStrumento = new StrumentoSeriale("pentax", Dati("pentax.dc1")))
            {
                // profilo corrente con la porta dello stand-in
                Program.ArchiveManager.LoadArchive();
                // The dialog receives no profile. The test therefore adds one to the archive for
                // the script's port and makes it current through g_nIdProfilo.
                TSProfile cProfile = new TSProfile(true) { Strumento = new TSStrumento("Pentax R-425 VDN (Dati Polari DC1)", "1", "5743451713633337430", TSDataFormat.DC1, TSCommunicationType.PENTAXR425, ".dc1", false) };
                cProfile.SerialSettings.PortName = cStrumento.m_csPorta;
                Program.ArchiveManager.Profiles.Add(cProfile);
                long nProfilo = Interfaces.Properties.Settings.Default.g_nIdProfilo;
                Interfaces.Properties.Settings.Default.g_nIdProfilo = cProfile.Id;
                try
                {
                    // Scarica: Avvia, poi Ferma quando e' arrivata l'ultima riga (al piu' 20 s)
                    using (TSCommunicationDlg cDlg = new TSCommunicationDlg(false))
                    using (System.Windows.Forms.Timer cAttesa = new System.Windows.Forms.Timer { Interval = 200 })
                    {
                        int nTick = 0;
                        // The Windows Forms timer ticks on the UI thread inside ShowDialog's loop,
                        // every 200 ms. It waits until the data end with the file's last line plus
                        // two CRLFs, or until 100 ticks (20 s) have passed, then stops itself and
                        // clicks Stop.
                        cAttesa.Tick += delegate
                        {
                            if (!cDlg.Data.EndsWith(arRighe[arRighe.Length - 1] + "\r\n\r\n") && ++nTick < 100)
                                return;
                            cAttesa.Stop();
                            ((Button)cDlg.Controls.Find("m_btnStop", true)[0]).PerformClick();
                        };
                        // Start is clicked only after the dialog is shown, when its controls and
                        // handle exist.
                        cDlg.Shown += delegate { ((Button)cDlg.Controls.Find("m_btnStart", true)[0]).PerformClick(); cAttesa.Start(); };
                        MelbelixModeTests.ChiudiMessaggi(() => Assert.Equal(DialogResult.OK, cDlg.ShowDialog()));
                        // The row counter must report the file's line count, showing that every
                        // line sent was imported.
                        Assert.Equal(TSCustomResource.msgImportRows + " " + arRighe.Length, cDlg.Controls.Find("m_lblRigheNum2", true)[0].Text);
                    }
                }
                finally
                {
                    // The previous profile id and the archive's profile list are restored even
                    // when an assertion fails.
                    Interfaces.Properties.Settings.Default.g_nIdProfilo = nProfilo;
                    Program.ArchiveManager.Profiles.Remove(cProfile);
                }
            }
        }

        [Fact]
        public void Carica_Nikon_UnaRigaPerCoordinata()
        {
            // With the invariant culture, number formatting that follows the current culture
            // writes a decimal point, as the expected text requires.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            using (StrumentoSeriale cStrumento = new StrumentoSeriale("nikon", Dati("geomax.txt")))
            {
                TSSerialPortManager cMng = Program.SerialPortManager;
                string csErr;
                cMng.CurrentProfile = Profilo(Nikon(), cStrumento.m_csPorta);
                Program.Coordinate = new List<TSObject> { new TSPoint("P1", 1000.5, 2000.25, 100, "spigolo"), new TSPoint("P2", 1010, 1990.125, 99.5, "") };
                Assert.True(cMng.StartListening(out csErr, true), csErr);
                try
                {
                    // ExportDataToStation returns only when the upload is over, with STOP;
                    // listening is stopped after it.
                    Assert.Equal(TSErrorCode.STOP, cMng.ExportDataToStation());
                }
                finally
                {
                    cMng.StopListening(true);
                }
                // Each coordinate becomes name, X, Y and Z with four decimals, then the comment,
                // ended by CRLF. An empty comment leaves a trailing comma.
                string csAtteso = "P1,1000.5000,2000.2500,100.0000,spigolo\r\nP2,1010.0000,1990.1250,99.5000,\r\n";
                // Waits until the register holds the full expected length before comparing.
                Assert.Equal(csAtteso, cStrumento.Registro(csAtteso.Length));
            }
        }

        [Fact]
        public void PortaInesistente_NonSiApreEDaIlMessaggio()
        {
            TSSerialPortManager cMng = Program.SerialPortManager;
            string csErr;
            // The port path points at a file that does not exist, so opening it must fail.
            cMng.CurrentProfile = Profilo(Nikon(), Path.Combine(Path.GetTempPath(), "ts_porta_inesistente"));
            Assert.False(cMng.StartListening(out csErr, false));
            Assert.False(string.IsNullOrEmpty(csErr));
        }

        [Fact]
        public void Carica_SenzaCoordinate_NessunDato()
        {
            Program.SerialPortManager.CurrentProfile = Profilo(Nikon(), Path.Combine(Path.GetTempPath(), "ts_porta_inesistente"));
            Program.Coordinate = new List<TSObject>();
            // No listening is started and the port does not exist, so NODATA can come only from
            // the empty coordinate list.
            Assert.Equal(TSErrorCode.NODATA, Program.SerialPortManager.ExportDataToStation());
        }
    }
}
