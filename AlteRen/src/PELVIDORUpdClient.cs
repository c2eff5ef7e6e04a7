/*
 * Checks whether a remote version number is higher than a local one and, if so, shows a
 * notification that can download and run a setup file. ExistNewVersion compares integers read by
 * PELVIDORUtility.GetVersionFromFile. The two Notify methods run that check on a fresh client,
 * then pass the outcome to ShowNotify, which reuses one static KNotifio dialog. The setup URL and
 * save path are kept on the instance, and the credentials on the dialog, so that a later click in
 * txtMessage_Click can call StartAggiornamento. Download progress drives a progress dialog, and a
 * successful download is launched before the process exits.
 */
using System;
using System.IO;
using System.Net;
using System.ComponentModel;
using System.Windows.Forms;

namespace AlteRen
{
    public class PELVIDORUpdClient
    {
        /// <summary>
        /// Static, so it is shared by every instance: a later notification updates the same popup
        /// instead of opening another. It is recreated whenever it is null or disposed.
        /// </summary>
        static KNotifio m_cNotifDlg = null;
        /// <summary>
        /// Set to null once a download completes; StartAggiornamento and the progress handler
        /// recreate it when it is needed again.
        /// </summary>
        PelvidorProgressBar m_cProgressBarDlg = new PelvidorProgressBar();
        /// <summary>
        /// These two paths are written by the Notify methods and StartAggiornamento, and read later
        /// by the click and completion handlers, which run after those methods have returned.
        /// </summary>
        string m_csUrlFileSetup = null;
        string m_csLocalSavePath = null;

        public PELVIDORUpdClient()
        {        }

        //Dichiara se è presente nuova versione
        public PELVIDORStatus.eStatus ExistNewVersion(string csProgramName, string csLocalPathFileVersion, bool bCredenziali, string csLogin,string csPsw, string csUrlFileCheckversion, out bool bExist)
        {
            // On every early return bExist stays false, so callers must check the status before
            // trusting it. A missing local file leaves the local version at -1, and a null or
            // empty path behaves the same way because File.Exists returns false. For example, with
            // no local file and a remote version of 3, -1 < 3 gives bExist true.
            bExist = false;
            if (string.IsNullOrEmpty(csProgramName))
                return PELVIDORStatus.eStatus.STRING_EMPTY;
            //Assemblaggio del path del file versione
            if (string.IsNullOrEmpty(csUrlFileCheckversion))
                return PELVIDORStatus.eStatus.STRING_EMPTY;
            // Declared outside the try so the finally block can delete the temporary copy; while
            // it is still empty, File.Exists is false and nothing is deleted.
            string csPathLocalSave = string.Empty;
            try
            {
                PELVIDORStatus.eStatus status = PELVIDORStatus.eStatus.SUCCESS;
                // The utility holds the credentials that Download uses.
                PELVIDORUtility PELVIDORUtility = new PELVIDORUtility(bCredenziali,csLogin,csPsw);
                //Legge il vesro locale            
                int iLocalVersion = -1;
                if (File.Exists(csLocalPathFileVersion))
                {
                    status = PELVIDORUtility.GetVersionFromFile(csLocalPathFileVersion, out iLocalVersion);
                    // A local file that exists but cannot be read is turned into an exception
                    // rather than a returned status, and the catch passes that exception on to the
                    // caller.
                    if (status != PELVIDORStatus.eStatus.SUCCESS)
                    {
                        throw new System.Exception("Custom Error: " + status);
                    }
                }
                //Legge il file versione su FTP
                csPathLocalSave = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "//" + Path.GetRandomFileName();
                // Each check saves the remote version file under a random name in the
                // ApplicationData folder; a failed download returns its status unchanged.
                status = PELVIDORUtility.Download(csUrlFileCheckversion, csPathLocalSave);
                if (status != PELVIDORStatus.eStatus.SUCCESS)
                {
                    return status;
                }
                //Legge il versione da FTP
                int iFtpVersion = -1;
                status = PELVIDORUtility.GetVersionFromFile(csPathLocalSave, out iFtpVersion);
                if (status != PELVIDORStatus.eStatus.SUCCESS)
                {
                    return status;
                }
                // Only a strictly higher remote number counts. Equal or lower values fall through
                // to SUCCESS with bExist false; for example, local 5 and remote 5 report no
                // update.
                if (iLocalVersion < iFtpVersion)
                {
                    bExist = true;
                    return PELVIDORStatus.eStatus.SUCCESS;
                }
                if (status != PELVIDORStatus.eStatus.SUCCESS)
                {
                    return status;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on every path, including early returns and exceptions, so the downloaded
                // version file never outlives the check.
                if (File.Exists(csPathLocalSave))
                {
                    File.Delete(csPathLocalSave);
                }
            }
            return PELVIDORStatus.eStatus.SUCCESS;
        }

        // Notifica all' utente la possibilità di avere nuova versione soltanto se esiste nuova versione
        public PELVIDORStatus.eStatus NotifyOnlyNewVersion(string csProgramName, string csLocalPathFileVersion, bool bCredenziali, string csLogin, string csPsw, string csUrlFileCheckversion, string csUrlFileSetup, string csLocalSavePath, out String csMess)
        {
            // Unlike ExistNewVersion, this method also requires the local version path. Every
            // missing input returns STRING_EMPTY before anything is shown.
            csMess = String.Empty;
            if (string.IsNullOrEmpty(csProgramName))
                return PELVIDORStatus.eStatus.STRING_EMPTY;
            if (string.IsNullOrEmpty(csLocalPathFileVersion))
                return PELVIDORStatus.eStatus.STRING_EMPTY;
            //Assemblaggio del path del file versione
            if (string.IsNullOrEmpty(csUrlFileCheckversion))
                return PELVIDORStatus.eStatus.STRING_EMPTY;
            //Assemblaggio del path del setup
            if (string.IsNullOrEmpty(csUrlFileSetup))
                return PELVIDORStatus.eStatus.STRING_EMPTY;
            //Path di salvataggio locale del setup
            if (string.IsNullOrEmpty(csLocalSavePath))
                return PELVIDORStatus.eStatus.STRING_EMPTY;
            try
            {
                // Stored on this instance, not on the helper client below, because the click
                // handler that ShowNotify attaches reads them from this instance.
                m_csUrlFileSetup = csUrlFileSetup;
                m_csLocalSavePath = csLocalSavePath;
                // The separate client is used only for the version check; the notification is
                // shown by this instance.
                PELVIDORUpdClient PELVIDORUpdClient = new PELVIDORUpdClient();
                PELVIDORStatus.eStatus status = PELVIDORStatus.eStatus.SUCCESS;
                bool bExist = false;
                status = PELVIDORUpdClient.ExistNewVersion(csProgramName, csLocalPathFileVersion, bCredenziali,csLogin,csPsw, csUrlFileCheckversion, out bExist);
                if (status != PELVIDORStatus.eStatus.SUCCESS)
                {
                    return status;
                }
                // When there is no update, nothing is shown; this is the only difference from
                // NotifyVersion.
                if (!bExist)
                {
                    return PELVIDORStatus.eStatus.SUCCESS;
                }
                // bExist is true here, so ShowNotify makes the message clickable.
                status = ShowNotify("Nuova versione disponibile. Clicca qui per installarla",bExist,bCredenziali,csLogin,csPsw);
                if (status != PELVIDORStatus.eStatus.SUCCESS)
                {
                    return status;
                }
            }
            catch (System.Exception ex)
            {
                // Any exception is caught here, whether from the network, an unreadable local file
                // or the dialog. A non-clickable failure notice is shown, the message and stack
                // trace go to csMess, and SUCCESS is still returned, so callers detect the failure
                // only through csMess.
                ShowNotify("Aggiornamento automatico non disponibile.\r\nControlla la connessione ad internet", false,bCredenziali,csLogin,csPsw);
                csMess = ex.Message + " " + ex.StackTrace;
            }
            return PELVIDORStatus.eStatus.SUCCESS;
        }

        // Notifica all' utente la possibilità di avere nuova versione
        public PELVIDORStatus.eStatus NotifyVersion(string csProgramName, string csLocalPathFileVersion,  bool bCredenziali, string csLogin,string csPsw, string csUrlFileCheckversion, string csUrlFileSetup, string csLocalSavePath, out String csMess)
        {
            //Il messaggio di errore equivale a vuoto.
            csMess = String.Empty;
            // Same checks and flow as NotifyOnlyNewVersion, except that a non-clickable notice is
            // also shown when no update exists.
            if (string.IsNullOrEmpty(csProgramName))
                return PELVIDORStatus.eStatus.STRING_EMPTY;
            if (string.IsNullOrEmpty(csLocalPathFileVersion))
                return PELVIDORStatus.eStatus.STRING_EMPTY;
            //Assemblaggio del path del file versione
            if (string.IsNullOrEmpty(csUrlFileCheckversion))
                return PELVIDORStatus.eStatus.STRING_EMPTY;
            //Assemblaggio del path del setup
            if (string.IsNullOrEmpty(csUrlFileSetup))
                return PELVIDORStatus.eStatus.STRING_EMPTY;
            //Path di salvataggio locale del setup
            if (string.IsNullOrEmpty(csLocalSavePath))
                return PELVIDORStatus.eStatus.STRING_EMPTY;
            try
            {
                m_csUrlFileSetup = csUrlFileSetup;
                m_csLocalSavePath = csLocalSavePath;
                PELVIDORUpdClient PELVIDORUpdClient = new PELVIDORUpdClient();
                PELVIDORStatus.eStatus status = PELVIDORStatus.eStatus.SUCCESS;
                bool bExist = false;
                status = PELVIDORUpdClient.ExistNewVersion(csProgramName, csLocalPathFileVersion, bCredenziali,csLogin,csPsw, csUrlFileCheckversion, out bExist);
                if (status != PELVIDORStatus.eStatus.SUCCESS)
                {
                    return status;
                }
                string csTesto = String.Empty;
                // The text follows bExist: false gives a plain information message, and true gives
                // the clickable prompt.
                if (bExist == false)
                    csTesto = "Non sono disponibili aggiornamenti";
                else
                    csTesto = "Nuova versione disponibile. Clicca qui per installarla";
                status = ShowNotify(csTesto, bExist, bCredenziali, csLogin, csPsw);
                if (status != PELVIDORStatus.eStatus.SUCCESS)
                {
                    return status;
                }
            }
            catch (System.Exception ex)
            {
                ShowNotify("Aggiornamento automatico non disponibile.\r\nControlla la connessione ad internet", false,bCredenziali,csLogin,csPsw);
                // Errors are reported as in NotifyOnlyNewVersion: the status stays SUCCESS and the
                // details go to csMess.
                csMess = ex.Message + " " + ex.StackTrace;
            }
            return PELVIDORStatus.eStatus.SUCCESS;
        }

        //Gestisce la notifica
        private PELVIDORStatus.eStatus ShowNotify(string csMess, bool bExistNewVersion,bool bCredenziali,string csLogin,string csPsw)
        {
            // The credentials are stored on the dialog so that txtMessage_Click can read them back
            // when the user clicks, even after this method has returned.
            try
            {
                if (m_cNotifDlg == null || m_cNotifDlg.IsDisposed)
                {
                    m_cNotifDlg = new KNotifio("", 10, 10000);
                }
                m_cNotifDlg.BCredenziali = bCredenziali;
                m_cNotifDlg.CsLogin = csLogin;
                m_cNotifDlg.CsPsw = csPsw;
                if (bExistNewVersion == false)
                {
                    m_cNotifDlg.txtMessage.Text = csMess;
                    // Removing this instance's handler makes an earlier clickable notice inert
                    // when the same dialog is reused for a no-update or error message.
                    m_cNotifDlg.txtMessage.Click -= new EventHandler(txtMessage_Click); ;
                    m_cNotifDlg.txtMessage.Cursor = Cursors.Default;
                }
                else
                {
                    m_cNotifDlg.txtMessage.Text = csMess;
                    // Removing before adding ensures this instance's handler is never attached
                    // twice across repeated notifications; removing a handler that is not attached
                    // does nothing.
                    m_cNotifDlg.txtMessage.Click -= new EventHandler(txtMessage_Click); ;
                    m_cNotifDlg.txtMessage.Click += new EventHandler(txtMessage_Click);
                    m_cNotifDlg.txtMessage.Cursor = Cursors.Hand;
                }
                // Show is non-modal, so the method returns while the popup stays open.
                if (m_cNotifDlg.Visible == false)
                    m_cNotifDlg.Show();
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return PELVIDORStatus.eStatus.SUCCESS;
        }

        //Avvia aggiornamento incapsulando la chisura della notifica
        public PELVIDORStatus.eStatus StartAggiornamento(bool bCredenziali, string csFtpLogin,string csFtpPsw, string csUrlFileSetup, string csLocalSavePath)
        {
            // Only starts an asynchronous download and closes the notification. The result arrives
            // later through the two web client handlers, so SUCCESS here means only that the
            // download was started.
            try
            {
                // The completion handler later launches the file at m_csLocalSavePath, so the path
                // must be stored before the download begins.
                m_csLocalSavePath = csLocalSavePath;
                m_csUrlFileSetup = csUrlFileSetup;
                if (m_cNotifDlg == null || m_cNotifDlg.IsDisposed)
                {
                    m_cNotifDlg = new KNotifio("", 10, 10000);
                }
                m_cNotifDlg.BCredenziali = bCredenziali;
                m_cNotifDlg.CsLogin = csFtpLogin;
                m_cNotifDlg.CsPsw = csFtpPsw;
                PELVIDORStatus.eStatus status = PELVIDORStatus.eStatus.SUCCESS;
                PELVIDORUtility PELVIDORUtility = new PELVIDORUtility(bCredenziali, csFtpLogin, csFtpPsw);
                if (m_cProgressBarDlg == null)
                {
                    m_cProgressBarDlg = new PelvidorProgressBar();
                }
                // While BValid is true the progress handler keeps the download going; when it is
                // false, the handler cancels it.
                m_cProgressBarDlg.BValid = true;
                // Any file already at the target path is removed before the new setup is saved
                // there.
                if (File.Exists(m_csLocalSavePath))
                {
                    File.Delete(m_csLocalSavePath);
                }
                // The progress handler is subscribed before DownloadAsync is called.
                PELVIDORUtility.m_cWebClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(m_cWebClient_DownloadProgressChanged);
                status = PELVIDORUtility.DownloadAsync(csUrlFileSetup, csLocalSavePath);
                if (status != PELVIDORStatus.eStatus.SUCCESS)
                {
                    throw new System.Exception("Custom Error: " + status);
                }
                // The completion handler closes the progress dialog and runs the setup.
                PELVIDORUtility.m_cWebClient.DownloadFileCompleted += new AsyncCompletedEventHandler(m_cWebClient_DownloadFileCompleted);
                // The notification is closed, disposed and cleared, so the next ShowNotify creates
                // a new one.
                if (m_cNotifDlg != null)
                {
                    m_cNotifDlg.Close();
                    m_cNotifDlg.Dispose();
                    m_cNotifDlg = null;
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return PELVIDORStatus.eStatus.SUCCESS;
        }


        //Eventi*************************************************************
        private void txtMessage_Click(object sender, EventArgs e)
        {
            // Attached only to clickable notices. After the user confirms, it starts the download
            // using the credentials stored on the dialog and the paths stored on this instance.
            try
            {
                DialogResult dr = MessageBox.Show("Per effettuare l' aggiornamento è necessario chiudere l' applicazione.\r\nSicuro di volere continuare?", "Aggiornamento", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dr != DialogResult.Yes)
                {
                    return;
                }
                StartAggiornamento(m_cNotifDlg.BCredenziali, m_cNotifDlg.CsLogin, m_cNotifDlg.CsPsw, m_csUrlFileSetup, m_csLocalSavePath);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        private void m_cWebClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                WebClient client = (WebClient)sender;
                // The progress dialog is closed and cleared in every case before the result is
                // checked, so a cancelled or failed download simply ends without running anything.
                if (m_cProgressBarDlg != null)
                {
                    m_cProgressBarDlg.Close();
                    m_cProgressBarDlg.Dispose();
                    m_cProgressBarDlg = null;

                }
                if (e.Cancelled || e.Error != null)
                {
                    return;
                }
                // On success the downloaded setup is started by its path and the application exits
                // with code 0, which is why the confirmation warns that the application must
                // close.
                System.Diagnostics.Process.Start(m_csLocalSavePath);
                System.Environment.Exit(0);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        private void m_cWebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            try
            {
                WebClient wc = (WebClient)sender;
                // Runs for each progress report and recreates the progress dialog if the
                // completion handler has already cleared it.
                if (m_cProgressBarDlg == null)
                {
                    m_cProgressBarDlg = new PelvidorProgressBar();
                }
                // A BValid of false cancels the asynchronous download and skips this report; the
                // completion handler then sees Cancelled and runs nothing.
                if (m_cProgressBarDlg.BValid == false)
                {
                    wc.CancelAsync();
                    return;
                }
                if (m_cProgressBarDlg.Visible == false)
                {
                    // ShowDialog is modal and does not return until the dialog closes.
                    m_cProgressBarDlg.ShowDialog();
                }
                // The percentage goes to both the bar and the label; for example, 42 sets the bar
                // to 42 and the label to "42%".
                m_cProgressBarDlg.m_cProgBar.Value = e.ProgressPercentage;
                m_cProgressBarDlg.m_cValue.Text = e.ProgressPercentage + "%";
                m_cProgressBarDlg.Update();
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
    }
}
