/*
 * Sends the coordinates in Program.Coordinate to the instrument of the current profile through
 * Program.SerialPortManager and shows the progress. Load reads the profile and subscribes to the
 * manager's data event. Start checks the input, prepares the instrument, opens the port and calls
 * ExportDataToStation. The event handler runs on the UI thread, moves the progress bar and ends
 * the transfer on STOP or ERROR. The flag m_bInvioInCorso tells the handler, Stop and FormClosing
 * whether the port is still open for this transfer.
 */
using System;
using System.Windows.Forms;

namespace Interfaces
{
    /// <summary>
    /// Carica: invia allo strumento del profilo corrente le coordinate di Program.Coordinate
    /// attraverso Program.SerialPortManager (ExportDataToStation del plug-in o testo di default).
    /// </summary>
    public partial class TSCommExpDlg : TSBaseDlg
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox m_txtStrumento;
        private System.Windows.Forms.TextBox m_txtParamComm;
        private System.Windows.Forms.TextBox m_txtNomeLav;
        private System.Windows.Forms.ProgressBar m_prgInvio;
        private System.Windows.Forms.Label m_lblRigheNum;
        private System.Windows.Forms.Button m_btnStart;
        private System.Windows.Forms.Button m_btnStop;
        private System.Windows.Forms.Button m_btnCancel;

        /// <summary>
        /// Current profile, read in Load. Start prepares its Strumento, and the handler reads its
        /// NIdex as the count of rows sent.
        /// </summary>
        private TSProfile m_cProfile;
        /// <summary>
        /// Kept so that FormClosing can unsubscribe the same delegate that Load registered. Null
        /// means nothing is registered, as when Load closes for lack of a profile.
        /// </summary>
        private EventHandler<SerialDataEventArgs> m_cNewSerialDataRecieved;
        /// <summary>
        /// True from just before ExportDataToStation until FermaInvio. Data events that arrive
        /// while it is false are ignored, and FormClosing stops the port only when it is true.
        /// </summary>
        private bool m_bInvioInCorso = false;

        /// <summary> Constructor </summary>
        public TSCommExpDlg()
            : base()
        {
            InitializeComponent();

            Program.InitializeLanguage();
        }

        #region EventHandler
        private void TSCommExpDlg_Load(object sender, EventArgs e)
        {
            // recupero il profilo corrente
            if (!TSStrumentiMng.GetCurrentProfile(out m_cProfile))
            {
                MessageBox.Show(TSCustomResource.msgNoProfileCorrSel);
                // Closing here runs FormClosing while the handler field is still null, so it does
                // no unsubscription and no port stop.
                Close();
                return;
            }

            // visualizzo lo strumento e i parametri di comunicazione
            m_txtStrumento.Text = m_cProfile.Strumento.Nome;
            m_txtParamComm.Text = m_cProfile.SerialSettings.GetSettingsString();
            m_lblRigheNum.Text = TSCustomResource.lblRowExp + " 0";

            // registro l'evento del serial manager (avanzamento e fine dell'invio)
            m_cNewSerialDataRecieved = new EventHandler<SerialDataEventArgs>(_spManager_NewSerialDataRecieved);
            Program.SerialPortManager.NewSerialDataRecieved += m_cNewSerialDataRecieved;
        }

        private void m_btnStart_Click(object sender, EventArgs e)
        {
            // Both checks run before the port is opened, so empty coordinates or a missing job
            // name leave the instrument untouched.
            if (Program.Coordinate == null || Program.Coordinate.Count == 0)
            {
                MessageBox.Show(TSCustomResource.msgNoCoordFound);
                return;
            }
            if (String.IsNullOrEmpty(m_txtNomeLav.Text.Trim()))
            {
                MessageBox.Show(TSCustomResource.msgJobNameReq);
                m_txtNomeLav.Focus();
                return;
            }

            TSStrumento cStrumento = m_cProfile.Strumento;
            cStrumento.m_csNomeLav = m_txtNomeLav.Text.Trim();
            cStrumento.NIdex = -2;      // come TSExportLw300: l'invio a richiesta parte da -2
            cStrumento.DataCorr = "";

            // Progress is counted in coordinates: with 12 coordinates the bar runs from 0 to 12.
            m_prgInvio.Maximum = Program.Coordinate.Count;
            m_prgInvio.Value = 0;
            m_lblRigheNum.Text = TSCustomResource.lblRowExp + " 0";

            // apro la porta in modalita' esportazione
            string csErrorMessage;
            // The manager receives this profile before the port is opened.
            Program.SerialPortManager.CurrentProfile = m_cProfile;
            if (!Program.SerialPortManager.StartListening(out csErrorMessage, true))
            {
                MessageBox.Show(csErrorMessage);
                return;
            }

            // disabilito i comandi
            m_btnStart.Enabled = false;
            m_btnStop.Enabled = true;
            // Close is disabled while sending, but closing the window anyway still goes through
            // FormClosing, which stops the port.
            m_btnCancel.Enabled = false;
            m_bInvioInCorso = true;
            this.Cursor = Cursors.WaitCursor;

            TSErrorCode eRes;
            try
            {
                // If this throws, FineInvio closes the port and shows the exception message.
                eRes = Program.SerialPortManager.ExportDataToStation();
            }
            catch (Exception ex)
            {
                FineInvio(TSErrorCode.ERROR, ex.Message);
                return;
            }

            // LW300: e' lo strumento a chiedere i punti, l'invio prosegue a ogni sua richiesta
            if (eRes == TSErrorCode.OK && cStrumento.CommunicationType == TSCommunicationType.LEICA_LW300)
            {
                // The port stays open and the buttons stay in the sending state. The transfer then
                // ends only through a STOP or ERROR data event or through the Stop button.
                this.Cursor = Cursors.Arrow;
                return;
            }
            // For every other case the export call has already returned its result, so the port is
            // closed and the outcome is shown.
            FineInvio(eRes, "");
        }

        private void m_btnStop_Click(object sender, EventArgs e)
        {
            FermaInvio();
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void TSCommExpDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_cNewSerialDataRecieved != null)
            {
                // After this, the manager no longer calls into this form.
                Program.SerialPortManager.NewSerialDataRecieved -= m_cNewSerialDataRecieved;
                m_cNewSerialDataRecieved = null;
            }
            if (m_bInvioInCorso)
            {
                m_bInvioInCorso = false;
                Program.SerialPortManager.StopListening(true);
            }
        }

        /// <summary>
        /// Evento su richiesta dello strumento durante l'invio (thread della porta seriale)
        /// </summary>
        private void _spManager_NewSerialDataRecieved(object sender, SerialDataEventArgs e)
        {
            if (this.InvokeRequired)
            {
                // Posts the call again on the UI thread without making the serial thread wait, so
                // the checks below run only on the UI thread.
                this.BeginInvoke(new EventHandler<SerialDataEventArgs>(_spManager_NewSerialDataRecieved), new object[] { sender, e });
                return;
            }
            // Events queued before FermaInvio cleared the flag arrive here afterwards and are
            // dropped.
            if (!m_bInvioInCorso)
            {
                return;
            }

            // NIdex is clamped into the range of the bar: the starting -2 shows 0, and an index of
            // 15 with 12 coordinates shows 12.
            int nInviati = Math.Max(0, Math.Min(m_cProfile.Strumento.NIdex, m_prgInvio.Maximum));
            m_prgInvio.Value = nInviati;
            m_lblRigheNum.Text = TSCustomResource.lblRowExp + " " + nInviati.ToString();

            if (e.Stato == TSErrorCode.STOP || e.Stato == TSErrorCode.ERROR)
            {
                // In FineInvio, STOP counts as a completed transfer and ERROR as a failure.
                FineInvio(e.Stato, "");
            }
        }
        #endregion

        #region private function

        /// <summary>
        /// Esegue lo stop della comunicazione: chiude la porta e riabilita i comandi
        /// </summary>
        private void FermaInvio()
        {
            // Cleared first, so any data event still in the queue is ignored.
            m_bInvioInCorso = false;
            Program.SerialPortManager.StopListening(true);

            m_btnStart.Enabled = true;
            m_btnStop.Enabled = false;
            m_btnCancel.Enabled = true;
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Chiude la porta, riabilita i comandi e mostra l'esito dell'invio
        /// </summary>
        private void FineInvio(TSErrorCode eRes, string csErrore)
        {
            FermaInvio();

            // OK and STOP both fill the bar and report every coordinate as sent. NODATA reuses the
            // no-coordinates message. Any other code shows the error text, which is empty when the
            // code came from the instrument event.
            if (eRes == TSErrorCode.OK || eRes == TSErrorCode.STOP)
            {
                m_prgInvio.Value = m_prgInvio.Maximum;
                m_lblRigheNum.Text = TSCustomResource.lblRowExp + " " + Program.Coordinate.Count.ToString();
                MessageBox.Show(TSCustomResource.msgJobExpSucc);
            }
            else if (eRes == TSErrorCode.NODATA)
            {
                MessageBox.Show(TSCustomResource.msgNoCoordFound);
            }
            else
            {
                MessageBox.Show("Errore nell'invio dei dati allo strumento. " + csErrore);
            }
        }
        #endregion
    }
}
