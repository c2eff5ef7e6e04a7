/*
 * Reads survey data over the serial port for the instrument in the current profile, or lets the
 * user choose a file instead. Load fetches the current profile, subscribes two handlers to
 * Program.SerialPortManager and shows panels according to the instrument's IsReadLavori and
 * IsCommunicator flags; FormClosing removes both handlers and stops listening. For IsReadLavori
 * instruments, ReadLavori fills m_lvLavori through _spManager_NewSerialDataLavoriRecieved, and the
 * Tag of the selected entry is later passed to StartReadDataFromStation by m_btnStart_Click.
 * Incoming lines reach _spManager_NewSerialDataRecieved, which appends them to m_lvData and
 * m_lvData2, counts rows in m_nRighe and closes with DialogResult.OK when the transfer ends.
 * Closing with OK leaves the lines readable through Data, Ignore means a file path is in FilePath,
 * and the mGroupSerial buttons send AT commands on the open port.
 */
using System;
using System.Windows.Forms;
using System.Configuration;
using Interfaces.Properties;

namespace Interfaces
{
    public partial class TSCommunicationDlg : TSBaseDlg
    {
        /// <summary>
        /// Count of completed rows shown in both row labels; every path that clears m_lvData and
        /// m_lvData2 also resets it to zero.
        /// </summary>
        private int m_nRighe;
        /// <summary>
        /// Instrument of the current profile, set by InitControls; the data handler reads its
        /// CommunicationType to detect the end of a transfer, and the file dialog reads its
        /// extension and name.
        /// </summary>
        private TSStrumento m_cStrumentoSel;
        /// <summary>
        /// Set only by m_btnLoadFle_Click, just before the dialog closes with DialogResult.Ignore.
        /// </summary>
        private string m_csFilePath;
        private string m_csData;
        /// <summary>
        /// Filled when the lavori handler receives a PROTOCOLLO status; while it is still empty,
        /// Start for LEICA_LW300 and LAMPO_2 opens the protocol dialog instead of reading.
        /// </summary>
        private string m_csProtocollo = "";

        /// <summary>
        /// The delegate instances are kept so FormClosing can unsubscribe the very same objects,
        /// and the null checks in Load stop a second subscription.
        /// </summary>
        private EventHandler<SerialDataEventArgs> cNewSerialDataLavoriRecieved;
        private EventHandler<SerialDataEventArgs> cNewSerialDataRecieved;
        private int nIndex;

        /// <summary>Get file path </summary>
        public string FilePath
        {
            get { return m_csFilePath; }
        }
        /// <summary>Get datas </summary>
        public string Data
        {
            // Rebuilt on every read: each item text followed by CRLF, so items "A" and "B" give
            // "A\r\nB\r\n" and an empty list gives "".
            get 
            {
                m_csData = "";
                foreach (ListViewItem item in m_lvData.Items)
                {
                    // A row that ended with a line break leaves an empty last item, which adds one
                    // more bare CRLF at the end.
                    m_csData = m_csData + item.Text + "\r\n";
                }
                return m_csData;
            }
        }

        /// <summary> Constructor </summary>
        public TSCommunicationDlg(bool bCheckUpdate)
        {
            // Controls must exist before anything else touches them.
            InitializeComponent();

            Program.InitializeLanguage();

            // The version check runs only when the caller asks for it.
            if (bCheckUpdate)
            {
                TSCheckProgramVersion.CheckProgramVersion();
            }
        }

        /// <summary>
        /// Add or update value as string in config file
        /// </summary>
        public void AddOrUpdateAppSettings(string key, string value)
        {
            // Opens the executable's configuration, adds the key if it is missing or overwrites
            // its value, and saves only modified entries.
            try
            {
                var configFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                var settings = configFile.AppSettings.Settings;
                if (settings[key] == null)
                {
                    settings.Add(key, value);
                }
                else
                {
                    settings[key].Value = value;
                }
                configFile.Save(ConfigurationSaveMode.Modified);
                // Refreshing the section makes ConfigurationManager.AppSettings return the new
                // value later in this same process.
                ConfigurationManager.RefreshSection(configFile.AppSettings.SectionInformation.Name);
            }
            catch (ConfigurationErrorsException)
            {
                // Only configuration errors are caught and written to the console; any other
                // exception reaches the caller.
                Console.WriteLine("Error writing app settings");
            }
        }

        #region EventHandler
        /// <summary>
        /// Without a current profile the dialog shows a message and closes before subscribing to
        /// any serial event.
        /// </summary>
        private void TSCommunicationDlg_Load(object sender, EventArgs e)
        {
            TSProfile cProfile;

            // recupero il profilo di correzione corrente
            if (!TSStrumentiMng.GetCurrentProfile(out cProfile))
            {
                MessageBox.Show(TSCustomResource.msgNoProfileCorrSel);
                Close();
                return;
            }

            // Restores the suffix that BtnProgramName_Click saved after a successful rename.
            string lastSuf = System.Configuration.ConfigurationManager.AppSettings.Get("CommtrLastSuf");
            if(!String.IsNullOrEmpty(lastSuf)){
                txtSuf.Text = lastSuf;
            }

            // delete serial_in.txt file
            try
            {
                // Removes serial_in.txt from the local folder before a new session; any failure to
                // delete is ignored.
                string csFileSistema = TSCommon.LocalFolderPath + "\\" + "serial_in.txt";
                if (System.IO.File.Exists(csFileSistema))
                {
                    System.IO.File.Delete(csFileSistema);
                }
            }
            catch
            {
            }

            // register a serial manager event
            if (cNewSerialDataLavoriRecieved == null)
            {
                // The null checks keep the handlers from being added twice if Load runs again
                // while they are still attached.
                cNewSerialDataLavoriRecieved = new EventHandler<SerialDataEventArgs>(_spManager_NewSerialDataLavoriRecieved);
                Program.SerialPortManager.NewSerialDataLavoriRecieved += cNewSerialDataLavoriRecieved;
            }
            if (cNewSerialDataRecieved == null)
            {
                cNewSerialDataRecieved = new EventHandler<SerialDataEventArgs>(_spManager_NewSerialDataRecieved);
                Program.SerialPortManager.NewSerialDataRecieved += cNewSerialDataRecieved;
            }

            // inizializzo i control della dialog
            InitControls(cProfile);
        }

        private void m_btnStart_Click(object sender, EventArgs e)
        {
            // Language is initialised again on every start.
            Program.InitializeLanguage();

            TSProfile cProfile; 
            string csErrorMessage;
            bool bReturn;
 
            // recupero il profilo di correzione corrente
            if (!TSStrumentiMng.GetCurrentProfile(out cProfile))
            {
                // Unlike Load, a missing profile here just returns with no message.
                return;
            }

            // The manager must get the profile before StartListening is called.
            Program.SerialPortManager.CurrentProfile = cProfile;

            TSCommunicationType communicationType = cProfile.Strumento.CommunicationType;

            // Clears the instrument's DataCorr before a new download.
            cProfile.Strumento.DataCorr = "";

            if (cProfile.Strumento.IsReadLavori)
            {
                // A read requires an entry selected in m_lvLavori.
                if (m_lvLavori.SelectedItems.Count == 0)
                {
                    MessageBox.Show(TSCustomResource.msgNoJobSel);
                    return;
                }

                // Lampo - controllo del protocollo
                if (communicationType == TSCommunicationType.LEICA_LW300 || communicationType == TSCommunicationType.LAMPO_2)
                {
                    if (String.IsNullOrEmpty(m_csProtocollo))
                    {
                        // Listening is stopped before the protocol dialog opens; the chosen
                        // position goes to ExportLW300 and the dialog closes without reading data.
                        Program.SerialPortManager.StopListening(false);
                        using TSProtocolsDlg newForm = new TSProtocolsDlg(Program.SerialPortManager.GetProtocolsList());
                        if (newForm.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                        {
                            return;
                        }
                        this.ExportLW300(newForm.PositionSel);
                        Close();
                        return;
                    }
                }

                // disabilito i comandi
                m_btnStart.Enabled = false;
                m_btnStop.Enabled = true;
                m_btnCancel.Enabled = false;
                m_lvData.Items.Clear();
                m_nRighe = 0;
                m_lblRigheNum.Text = TSCustomResource.msgImportRows + " 0";

                // Sokkia - controllo se connessa senza file
                m_lvData2.Items.Clear();
                m_lblRigheNum2.Text = TSCustomResource.msgImportRows + " 0";

                // eseguo lettura 
                string csSelectedLavoro = m_lvLavori.SelectedItems[0].Tag.ToString();

                // Turns off the list-reading mode that ReadLavori turned on before listening
                // starts again.
                Program.SerialPortManager.IsReadLavori = false;
                bReturn = Program.SerialPortManager.StartListening(out csErrorMessage, false);
                if (bReturn)
                    Program.SerialPortManager.StartReadDataFromStation(csSelectedLavoro, m_csProtocollo);
            }
            else
            {
                // eseguo lettura 
                Program.SerialPortManager.IsReadLavori = false;
                // In this branch listening starts before the controls and lists are reset, the
                // reverse of the branch above.
                bReturn = Program.SerialPortManager.StartListening(out csErrorMessage, false);
                if (bReturn)
                    Program.SerialPortManager.StartReadDataFromStation("", "");

                // disabilito i comandi
                m_btnStart.Enabled = false;
                m_btnStop.Enabled = true;
                m_btnCancel.Enabled = false;
                Opacity = 50;
                m_lvData.Items.Clear();
                m_nRighe = 0;
                m_lblRigheNum.Text = TSCustomResource.msgImportRows + " 0";
                m_nRighe = 0;
                // Sokkia - controllo se connessa senza file
                m_lvData2.Items.Clear();
                m_lblRigheNum2.Text = TSCustomResource.msgImportRows + " 0";
            }
            // On failure the buttons and opacity go back to idle and the manager's error text is
            // shown.
            if (!bReturn)
            {
                // visualizzo il messaggio di errore
                MessageBox.Show(csErrorMessage);
                m_btnStart.Enabled = true;
                m_btnStop.Enabled = false;
                m_btnCancel.Enabled = true;
                Opacity = 100;
                return;
            }
            // The wait cursor stays until m_btnStop_Click or the end of the transfer in the data
            // handler restores the arrow.
            this.Cursor = Cursors.WaitCursor;
        }

        /// <summary>
        /// Same read as the selected-entry path of m_btnStart_Click, but without the protocol check
        /// or clearing of the lists; returns silently when nothing is selected.
        /// </summary>
        public void StartReadLavoro()
        {

            if (m_lvLavori.SelectedItems.Count == 0)
            {
                return;
            }

            string lavoro = m_lvLavori.SelectedItems[0].Tag.ToString();

            // disable commands
            m_btnStart.Enabled = false;
            m_btnStop.Enabled = true;
            m_btnCancel.Enabled = false;

            Program.SerialPortManager.IsReadLavori = false;
            string csErrorMessage;
            if (!Program.SerialPortManager.StartListening(out csErrorMessage, false))
            {
                MessageBox.Show(csErrorMessage);
                return;
            }

            Program.SerialPortManager.StartReadDataFromStation(lavoro, m_csProtocollo);


        }

        /// <summary>
        /// Needs the current profile for its serial settings; the TSExportLw300 constructor reports
        /// through bSuccess whether it can go on.
        /// </summary>
        private void ExportLW300(string csPosition)
        {
            TSProfile cProfile;

            // recupero il profilo di correzione corrente
            if (!TSStrumentiMng.GetCurrentProfile(out cProfile))
            {
                return;
            }

            bool bSuccess;
            TSExportLw300 export = new TSExportLw300(csPosition, out bSuccess);
            if (!bSuccess)
            {
                return;
            }
            export.Start(cProfile.SerialSettings);
        }

        /// <summary>
        /// Stops listening, restores the idle state, then asks the user: No keeps the dialog open
        /// with the rows already read, Yes closes it with DialogResult.OK.
        /// </summary>
        private void m_btnStop_Click(object sender, EventArgs e)
        {
            // eseguo lo stop della comunicazione
            Program.SerialPortManager.StopListening(false);

            m_btnStart.Enabled = true;
            m_btnStop.Enabled = false;
            m_btnCancel.Enabled = true;
            this.Cursor = Cursors.Arrow;
            Opacity = 100;

            DialogResult ris = MessageBox.Show(TSCustomResource.msgImportFileDownload, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (ris == DialogResult.No)
            {
                return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }
        #endregion

        #region private function

        /// <summary>
        /// Inizializzo i controlli della form
        /// </summary>
        /// <param name="cProfile">Current profile</param>
        private void InitControls(TSProfile cProfile)
        {
            // Also called from m_btnProfiloCorr_Click after the profile is edited, so every
            // visibility and location is set here, not only the changed ones.
            m_cStrumentoSel = cProfile.Strumento;

            // recupero nome marca
            TSStrumento cStrumento;
            if (TSStrumentiMng.GetMarca(cProfile.Strumento.CodiceMarca, out cStrumento))
            {
                m_txtMarca.Text = cStrumento.Nome;
            }

            // visualizzo il nome dello strumento
            m_txtTipologia.Text = cProfile.Strumento.Nome;

            // visualizzo i parametri di comunicazione
            TSSerialSettings cSeialSettings = cProfile.SerialSettings;
            // Shows the settings as one line in the order port, baud rate, stop bits, parity, data
            // bits, separated by ", ".
            m_txtParamComm.Text = cSeialSettings.PortName + ", "
                                + cSeialSettings.BaudRate + ", "
                                + cSeialSettings.StopBits + ", "
                                + cSeialSettings.Parity + ", "
                                + cSeialSettings.DataBits;

            // verifico se lo strumento supporta acquisizione lavori
            if (!cProfile.Strumento.IsReadLavori)
            {
                // Without list reading only the second data panel is shown, with m_lvData2 moved
                // to x=6.
                m_pnlElencoLavori.Visible = false;
                m_pnlFileData.Visible = false;

                m_pnlFileData2.Visible = true;
                mGroupSerial.Visible = false;
                m_lvData2.Location = new System.Drawing.Point(6, 47);
            }

            else
            {
                // With list reading all three panels are shown and m_lvData2 sits at x=213 beside
                // the list.
                m_pnlElencoLavori.Visible = true;
                m_pnlFileData.Visible = true;

                m_pnlFileData2.Visible = true;
                mGroupSerial.Visible = false;
                m_lvData2.Visible = true;
                m_lvData2.Location = new System.Drawing.Point(213, 47);
            }


            // Checked last, so a communicator instrument gets this layout whatever IsReadLavori
            // is: no m_pnlFileData, serial buttons shown, m_lvData2 at x=502.
            if (cProfile.Strumento.IsCommunicator)
            {

                m_pnlElencoLavori.Visible = true;
                m_pnlFileData.Visible = false;

                m_pnlFileData2.Visible = true;
                mGroupSerial.Visible = true;
                m_lvData2.Visible = true;
                m_lvData2.Location = new System.Drawing.Point(502, 47);
            }
            
        }

        /// <summary>
        /// Funzione di inizio lettura dei lavori
        /// </summary>
        public void ReadLavori()
        {
            // cancello la lista dei lavori
            m_lvLavori.Items.Clear();

            // The list is cleared before the profile check, so it is emptied even when no profile
            // exists.
            TSProfile cProfile;
            string csErrorMessage;

            // recupero il profilo di correzione corrente
            if (!TSStrumentiMng.GetCurrentProfile(out cProfile))
            {
                return;
            }

            //dissabilito pulsanti
            m_btnElencoLavori.Enabled = false;
            m_btnStopLavori.Enabled = true;

            m_lvData.Items.Clear();
            m_lvData2.Items.Clear();
            // These labels use fixed text here, while every other path uses
            // TSCustomResource.msgImportRows.
            m_lblRigheNum.Text = "Righe Importate: 0";
            m_lblRigheNum2.Text = "Righe Importate: 0";
            m_nRighe = 0;
            cProfile.Strumento.DataCorr = "";

            Program.SerialPortManager.CurrentProfile = cProfile;
            // The flag is set before StartListening so the session starts in list-reading mode;
            // its results arrive in _spManager_NewSerialDataLavoriRecieved.
            Program.SerialPortManager.IsReadLavori = true;
            if (!Program.SerialPortManager.StartListening(out csErrorMessage, false))
            {
                MessageBox.Show(csErrorMessage);
                // On failure the list buttons go back to idle and the error is shown.
                m_btnElencoLavori.Enabled = true;
                m_btnStopLavori.Enabled = false;
                return;
            }

            Program.SerialPortManager.StartReadLavoriFromStation();


        }

        private void m_btnElencoLavori_Click(object sender, EventArgs e)
        {
            ReadLavori();
        }

        /// <summary>
        /// Evento su ricezione nuovo dato da porta seriale. 
        /// </summary>
        private void _spManager_NewSerialDataRecieved(object sender, SerialDataEventArgs e)
        {
            // Data must be handled on the UI thread.
            if (this.InvokeRequired)
            {
                // It's on a different thread, so use Invoke.
                this.BeginInvoke(new EventHandler<SerialDataEventArgs>(_spManager_NewSerialDataRecieved), new object[] { sender, e });
                // BeginInvoke queues the same call on the UI thread and returns at once, so the
                // serial thread does not wait for the UI.
                return;
            }
            nIndex++;

            if (!String.IsNullOrEmpty(e.Data))
            {
                // A leading carriage return closes the open row: the count goes up and both lists
                // get a new empty item before any text is appended.
                if (e.Data.StartsWith("\r"))
                {
                    m_nRighe++;
                    m_lvData.Items.Add("");
                    m_lvData2.Items.Add("");
                    m_lblRigheNum.Text = TSCustomResource.msgImportRows + " " + m_nRighe.ToString();
                    m_lblRigheNum2.Text = TSCustomResource.msgImportRows + " " + m_nRighe.ToString();
                }

                // Pieces split on "\r" are appended to the last item, so a row split across events
                // is joined. Example: "AB" then "C\r\nD" give the items "ABC" and "D" with
                // m_nRighe = 1.
                string[] arRighe = e.Data.Split(new string[] { "\r" }, StringSplitOptions.None);
                    
                for (int i = 0; i < arRighe.Length; i++)
                {
                    string csRiga = arRighe[i];
                    // Removing "\n" lets CRLF and bare CR input give the same rows.
                    csRiga = csRiga.Replace("\n", "");

                    
                    if (!String.IsNullOrEmpty(csRiga))
                    {
                        if (m_lvData.Items.Count > 0)
                        {
                            m_lvData.Items[m_lvData.Items.Count - 1].Text += csRiga;

                            // Sokkia - copio la riga in serial
                            m_lvData2.Items[m_lvData2.Items.Count - 1].Text += csRiga;
                        }

                        else
                        {
                            // With m_lvData empty, the text becomes the first row; on an empty
                            // m_lvData2, Insert at 0 gives the same single item as Add.
                            m_lvData.Items.Add(csRiga);

                            // Sokkia
                            m_lvData2.Items.Insert(0, csRiga);
                        }

                        // Every piece except the last ends a row; the last one ends a row only
                        // when the whole chunk ends with "\r" or "\n". Empty pieces skip this, so
                        // "A\r\r" counts one row.
                        if (i != arRighe.Length - 1 || (i == arRighe.Length - 1 && (e.Data.EndsWith("\r") || e.Data.EndsWith("\n"))))
                        {
                            m_nRighe++;
                            m_lvData.Items.Add("");
                            m_lvData2.Items.Add("");
                            m_lblRigheNum.Text = TSCustomResource.msgImportRows + " " + m_nRighe.ToString();
                            m_lblRigheNum2.Text = TSCustomResource.msgImportRows + " " + m_nRighe.ToString();
                        }
                    }
   
                }

                // Scrolls only m_lvData to its newest row and repaints it.
                if(m_lvData.Items.Count > 0 && m_lvData2.Items.Count > 0)
                {
                    m_lvData.Items[m_lvData.Items.Count - 1].EnsureVisible();
                    m_lvData.Refresh();

                    m_lblRigheNum.Text = TSCustomResource.msgImportRows + " " + m_nRighe.ToString();
                    m_lblRigheNum2.Text = TSCustomResource.msgImportRows + " " + m_nRighe.ToString();
                }
            }

            #region Verifico se download completato

            // verifico terminazione lavoro
            char charRisEOT = (char)26;

            TSCommunicationType communicationType = m_cStrumentoSel.CommunicationType;

            // The transfer is complete on a STOP or MULTILINE status, or for LAMPO_3 when the
            // chunk contains "END"; the dialog stops listening, reports success and closes with
            // OK.
            if (e.Stato == TSErrorCode.STOP ||
                e.Stato == TSErrorCode.MULTILINE ||
                (communicationType == TSCommunicationType.LAMPO_3 && e.Data.Contains("END")))
            {
                this.Cursor = Cursors.Arrow;
                Opacity = 100;

                // effettuo lo stop
                Program.SerialPortManager.StopListening(false);

                // visualizzo i messaggi di stato
                MessageBox.Show(TSCustomResource.msgJobimpSuccess);

                DialogResult = DialogResult.OK;
                Close();
                return;
            }
            else if (communicationType == TSCommunicationType.SOKKIA_SDR && e.Data.Contains(charRisEOT.ToString()))
            {
                this.Cursor = Cursors.Arrow;
                Opacity = 100;

                // effettuo lo stop
                Program.SerialPortManager.StopListening(false);

                // visualizzo i messaggi di stato
                MessageBox.Show(TSCustomResource.msgJobimpSuccess);

                DialogResult = DialogResult.OK;
                Close();
                return;
            }

            #endregion
        }

        private void _spManager_NewSerialDataLavoriRecieved(object sender, SerialDataEventArgs e)
        {
            // Data must be handled on the UI thread.
            if (this.InvokeRequired)
            {
                // It's on a different thread, so use Invoke.
                this.BeginInvoke(new EventHandler<SerialDataEventArgs>(_spManager_NewSerialDataLavoriRecieved), new object[] { sender, e });
                return;
            }

            // Data carries the entry names or a message, and Value carries the matching tags.
            string csMessage = e.Data;
            string csValue = e.Value;

            // aggiungo direttamente alla lista
            if (e.Stato == TSErrorCode.MULTILINE)
            {
                // Names and tags are split in parallel and paired by index. Example: Data
                // "J1\r\nJ2\r\n" with Value "t1\r\nt2\r\n" adds J1 tagged t1 and J2 tagged t2,
                // skipping the empty last piece.
                String[] arLavori = csMessage.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                String[] arLavoriTag = csValue.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                for (int nItem = 0; nItem < arLavori.Length; nItem++)
                {
                    if (!String.IsNullOrEmpty(arLavori[nItem]))
                    {
                        // m_lvLavori sorts ascending, so entries are shown by name, not in arrival
                        // order.
                        m_lvLavori.Items.Add(arLavori[nItem]).Tag = arLavoriTag[nItem];
                    }
                }
            }

            // STOP or MULTILINE ends list reading, so the list buttons go back to idle and Start
            // is enabled again.
            if (e.Stato == TSErrorCode.STOP || e.Stato == TSErrorCode.MULTILINE)
            {
                m_btnElencoLavori.Enabled = true;
                m_btnStopLavori.Enabled = false;

                m_btnStart.Enabled = true;
                m_btnStop.Enabled = false;
                m_btnCancel.Enabled = true;

                this.Cursor = Cursors.Arrow;
                Opacity = 100;
            }

            else if (e.Stato == TSErrorCode.PROTOCOLLO)
            {
                // Saves the protocol that m_btnStart_Click passes to StartReadDataFromStation and
                // checks for LEICA_LW300 and LAMPO_2.
                m_csProtocollo = csMessage;
            }

            else if (e.Stato == TSErrorCode.SENDCOMMAND)
            {
                // Shows progress while protocols are being read.
                m_lblProtocolli.Text = "Lettura protocolli in corso: " + csMessage;
            }

            else
            {
                // Any other status adds one entry with Value as its Tag and clears the progress
                // label.
                m_lblProtocolli.Text = "";
                m_lvLavori.Items.Add(csMessage).Tag = csValue;
            }
        }

        private void m_btnStopLavori_Click(object sender, EventArgs e)
        {
            Program.SerialPortManager.StopListening(false);
            m_btnElencoLavori.Enabled = true;
            m_btnStopLavori.Enabled = false;
        }

        /// <summary>
        /// Cancel closes with DialogResult.OK, the same result as a finished import.
        /// </summary>
        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Runs on every close path, including the Close calls in the handlers, so the manager no
        /// longer calls into a closed form; it then stops listening.
        /// </summary>
        private void TSCommunicationDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (cNewSerialDataLavoriRecieved != null)
            {
                Program.SerialPortManager.NewSerialDataLavoriRecieved -= cNewSerialDataLavoriRecieved;
                cNewSerialDataLavoriRecieved = null;
            }
            if (cNewSerialDataRecieved != null)
            {
                Program.SerialPortManager.NewSerialDataRecieved -= cNewSerialDataRecieved;
                cNewSerialDataRecieved = null;
            }
            Program.SerialPortManager.StopListening(false);
        }

        private void m_lvLavori_DoubleClick(object sender, EventArgs e)
        {
            // m_btnStart_Click ignores its arguments, so null is enough.
            m_btnStart_Click(null, null);
        }

        private void m_btnProfiloCorr_Click(object sender, EventArgs e)
        {
            TSProfile cProfile;
            TSStrumentiMng.GetCurrentProfile(out cProfile);

            using TSProfileDlg cDlg = new TSProfileDlg(cProfile);
            // TSProfileDlg edits cProfile; on anything but Cancel the archive is updated and the
            // layout rebuilt for the possibly changed instrument.
            if (cDlg.ShowDialog(this) == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }

            // effettuo l'update del profilo
            Program.ArchiveManager.UpdateProfile(cProfile);

            // aggiorno i controlli della form
            InitControls(cProfile);
        }

        private void m_btnLoadFle_Click(object sender, EventArgs e)
        {

            // The instrument's own filter comes first, then an all-files entry is appended in the
            // same "text|pattern" format.
            String fileExt = m_cStrumentoSel.GetExtensionFileFromFormat();
            // an "all files" filter is added for every instrument
            fileExt += "|Tutti i files|*.*";

            m_cOpenFileDialog.Title = "Apri File " + m_cStrumentoSel.Nome;
            m_cOpenFileDialog.Filter = fileExt;

            if (m_cOpenFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }

            m_csFilePath = m_cOpenFileDialog.FileName;

            // The brand and instrument codes are saved in user settings before the dialog closes
            // with Ignore.
            Settings.Default.g_csMarcaStrumento = m_cStrumentoSel.CodiceMarca;
            Settings.Default.g_csTipoStrumento = m_cStrumentoSel.CodiceStrumento;
            Settings.Default.Save();

            DialogResult = DialogResult.Ignore;
            Close();
        }
        #endregion

        /// <summary>
        /// Invio comando di programmazione per sokkia CX controllo porta aperta
        /// </summary>
        private void BtnProgram_Click(object sender, EventArgs e)
        {
            // A false return from SendDataCR is treated as the port not being open, and the user
            // is asked to open it.
            if (!Program.SerialPortManager.SendDataCR("AT+UART=115200,0,0"))
            {
                MessageBox.Show("Open Port");
            }
        }

        /// <summary>
        /// Stops listening without changing any button state.
        /// </summary>
        private void btnStop_Click(object sender, EventArgs e)
        {
            Program.SerialPortManager.StopListening(false);
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            TSProfile cProfile;
            string csErrorMessage;

            // recupero il profilo di correzione corrente
            if (!TSStrumentiMng.GetCurrentProfile(out cProfile))
            {
                return;
            }

            // Sets the profile and starts listening, then sends "AT"; the StartListening result is
            // not checked, so a failed open shows up only through the SendDataCR result.
            Program.SerialPortManager.CurrentProfile = cProfile;
            Program.SerialPortManager.StartListening(out csErrorMessage, false);

            Program.SerialPortManager.CurrentProfile = cProfile;

            // invio comando
            if (!Program.SerialPortManager.SendDataCR("AT"))
            {
                MessageBox.Show("Open Port");
            }
        }

        private void BtnProgramSpeedCk_Click(object sender, EventArgs e)
        {
            // Check Speed
            if (!Program.SerialPortManager.SendDataCR("AT+UART?"))
            {
                MessageBox.Show("Open Port");
            }
        }

        private void BtnProgramName_Click(object sender, EventArgs e)
        {
            // Name is prefix plus suffix, trimmed at both ends only: "CX-" and " 01 " give "CX-
            // 01"; an empty result stops here and focuses the suffix box.
            string tName = txtPrefix.Text + txtSuf.Text;
            tName = tName.Trim();
            if (String.IsNullOrEmpty(tName))
            {
                MessageBox.Show("Insert Name");
                txtSuf.Focus();
                return;
            }
            // Change Name
            if (!Program.SerialPortManager.SendDataCR("AT+NAME=" + tName))
            {
                MessageBox.Show("Open Port");
            }
            else
            {
                // Only the trimmed suffix is saved, and only after the command was sent; Load puts
                // it back into txtSuf next time.
                this.AddOrUpdateAppSettings("CommtrLastSuf", txtSuf.Text.Trim());
            }
        }

        private void BtnProgramNameCk_Click(object sender, EventArgs e)
        {
            // Check Name
            if (!Program.SerialPortManager.SendDataCR("AT+NAME?"))
            {
                MessageBox.Show("Open Port");
            }
        }

        /// <summary>
        /// Clears both data lists and resets the counter and labels the same way m_btnStart_Click
        /// does.
        /// </summary>
        private void BtnClear_Click(object sender, EventArgs e)
        {
            m_lvData.Items.Clear();
            m_nRighe = 0;
            m_lblRigheNum.Text = TSCustomResource.msgImportRows + " 0";

            // Sokkia - controllo se connessa senza file
            m_lvData2.Items.Clear();
            m_lblRigheNum2.Text = TSCustomResource.msgImportRows + " 0";
        }
    }

}
