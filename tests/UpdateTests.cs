/*
 * Checks the update client's version comparison and its not-available notice against a local HTTP
 * server. UpdateServerFixture serves a temp folder holding Version.txt with 2, using python3's
 * http.server on a free loopback port. xUnit shares one fixture across every test in UpdateTests
 * and disposes it after the last one. Tests either write local version files into that folder or
 * point the client at a port with no listener.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using AlteRen;
using Xunit;

namespace TotalStation.Tests
{
    /// <summary> Server degli aggiornamenti locale: python3 -m http.server su 127.0.0.1, remoto versione 2 </summary>
    public class UpdateServerFixture : IDisposable
    {
        public string m_csDir = Path.Combine(Path.GetTempPath(), "ts_upd_" + Guid.NewGuid().ToString("N"));
        public int m_nPorta = UpdateTests.PortaLibera();
        private Process m_cServer;

        public UpdateServerFixture()
        {
            Directory.CreateDirectory(m_csDir);
            // Ensures the application-data folder exists before the client runs.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
            File.WriteAllText(Path.Combine(m_csDir, "Version.txt"), "2\n");
            ProcessStartInfo psi = new ProcessStartInfo("python3", $"-m http.server {m_nPorta} --bind 127.0.0.1 --directory \"{m_csDir}\"");
            psi.UseShellExecute = false;
            psi.RedirectStandardError = true;
            m_cServer = Process.Start(psi);
            // Stderr is redirected and drained asynchronously, so the server's request log cannot
            // fill the pipe and stall the server.
            m_cServer.BeginErrorReadLine();
            // Polls a TCP connect up to 100 × 100 ms = 10 s. The first success returns from the
            // constructor; otherwise the exception below fails the class.
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", m_nPorta)) return; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            throw new Exception("server degli aggiornamenti non avviato");
        }

        public void Dispose()
        {
            m_cServer.Kill();
            m_cServer.WaitForExit();
            Directory.Delete(m_csDir, true);
        }
    }

    public class UpdateTests : IClassFixture<UpdateServerFixture>
    {
        private readonly UpdateServerFixture m_cServer;

        public UpdateTests(UpdateServerFixture cServer) { m_cServer = cServer; }

        public static int PortaLibera()
        {
            // Port 0 makes the OS pick a free port, which is released at once for the server to
            // bind. ServerDownNotifiesNotAvailable instead relies on nothing listening there.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int nPorta = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return nPorta;
        }

        private bool EsisteNuova(string csVersioneLocale)
        {
            string csLocale = Path.Combine(m_cServer.m_csDir, "locale_" + csVersioneLocale + ".txt");
            File.WriteAllText(csLocale, csVersioneLocale);
            bool bExist;
            // The remote 2 against local 1 must report a new version, and against local 2 none;
            // SUCCESS only means the check itself ran.
            PELVIDORStatus.eStatus status = new PELVIDORUpdClient().ExistNewVersion("TotalStation", csLocale, false, "", "",
                $"http://127.0.0.1:{m_cServer.m_nPorta}/Version.txt", out bExist);
            Assert.Equal(PELVIDORStatus.eStatus.SUCCESS, status);
            return bExist;
        }

        [Fact]
        public void HigherRemoteVersionIsNew() => Assert.True(EsisteNuova("1"));

        [Fact]
        public void SameVersionIsNotNew() => Assert.False(EsisteNuova("2"));

        [Fact]
        public void ServerDownNotifiesNotAvailable()
        {
            string csSetup = Path.Combine(m_cServer.m_csDir, "setup.exe");
            string csLocale = Path.Combine(m_cServer.m_csDir, "Version.txt");
            string csUrl = $"http://127.0.0.1:{PortaLibera()}/";
            string csMess;
            PELVIDORStatus.eStatus status = new PELVIDORUpdClient().NotifyOnlyNewVersion("TotalStation", csLocale, false, "", "",
                csUrl + "Version.txt", csUrl + "TotalStationSetup.exe", csSetup, out csMess);
            Assert.Equal(PELVIDORStatus.eStatus.SUCCESS, status);
            Assert.NotEmpty(csMess);
            // Single() requires exactly one notification form to be open, and it is closed so
            // later tests start without it.
            KNotifio cNotifica = Application.OpenForms.OfType<KNotifio>().Single();
            Assert.StartsWith("Aggiornamento automatico non disponibile", cNotifica.txtMessage.Text);
            cNotifica.Close();
        }
    }
}
