using System;
using System.IO;
using System.Windows.Forms;
using AlteRen;

namespace Interfaces
{
    /// <summary>
    /// Controllo della versione del programma sul server degli aggiornamenti (client AlteRen)
    /// </summary>
    public class TSCheckProgramVersion
    {
        /// <summary> Nome del programma per il client degli aggiornamenti </summary>
        public const string NOME_PROGRAMMA = "TotalStation";
        /// <summary> File versione: accanto all'eseguibile e sul server </summary>
        public const string FILE_VERSIONE = "Version.txt";
        /// <summary> Setup della nuova versione sul server </summary>
        public const string FILE_SETUP = "TotalStationSetup.exe";

        /// <summary> Client che gestisce la notifica e lo scaricamento del setup </summary>
        private static PELVIDORUpdClient m_cUpdClient;

        /// <summary>
        /// Confronta il file versione locale con quello del server (Settings g_UrlAggiornamento)
        /// e notifica la nuova versione. Il controllo parte appena il ciclo dei messaggi e' libero,
        /// cioe' col dialogo gia' aperto: una notifica mostrata prima di ShowDialog resterebbe disabilitata.
        /// </summary>
        public static void CheckProgramVersion()
        {
            Application.Idle -= OnIdleCheck;
            Application.Idle += OnIdleCheck;
        }

        private static void OnIdleCheck(object sender, EventArgs e)
        {
            Application.Idle -= OnIdleCheck;
            try
            {
                string csUrl = Properties.Settings.Default.g_UrlAggiornamento;
                if (!csUrl.EndsWith("/"))
                    csUrl += "/";
                string csMess;
                m_cUpdClient = new PELVIDORUpdClient();
                PELVIDORStatus.eStatus status = m_cUpdClient.NotifyOnlyNewVersion(NOME_PROGRAMMA,
                    Path.Combine(Application.StartupPath, FILE_VERSIONE), false, "", "",
                    csUrl + FILE_VERSIONE, csUrl + FILE_SETUP, Path.Combine(Path.GetTempPath(), FILE_SETUP), out csMess);
                if (status != PELVIDORStatus.eStatus.SUCCESS || !string.IsNullOrEmpty(csMess))
                    Program.log.Error("CheckProgramVersion: " + status + " " + csMess);
            }
            catch (Exception ex)
            {
                Program.log.Error("CheckProgramVersion", ex);
            }
        }
    }
}
