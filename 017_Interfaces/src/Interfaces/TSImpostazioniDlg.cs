/*
 * Loads the serial-port and conversion settings from Settings.Default into the controls, clamping
 * each number into its control's range. OK writes every value back and saves; Cancel closes
 * through its DialogResult and leaves the settings untouched.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Interfaces.Properties;

namespace Interfaces
{
    /// <summary>
    /// Impostazioni generali: parametri della porta seriale, fusi delle conversioni e punti RTCM.
    /// </summary>
    public class TSImpostazioniDlg : TSBaseDlg
    {
        private GroupBox m_grpSeriale;
        private Label m_lblTimeout;
        private NumericUpDown m_numTimeout;
        private CheckBox m_ckDTR;
        private CheckBox m_ckRTS;
        private CheckBox m_ckXonXoff;
        private GroupBox m_grpConversioni;
        private Label m_lblFuso;
        private ComboBox m_cmbFuso;
        private Label m_lblFusoUTM;
        private NumericUpDown m_numFusoUTM;
        private CheckBox m_ckRTCM;
        private Button m_btnOk;
        private Button m_btnCancel;

        public TSImpostazioniDlg()
        {
            InitializeComponent();

            // NumericUpDown.Value throws when given a value outside Minimum..Maximum, so the
            // stored value is clamped first. For example, a stored 5000 shows as 1000 and is saved
            // as 1000 if the user presses OK.
            m_numTimeout.Value = Math.Max(m_numTimeout.Minimum, Math.Min(m_numTimeout.Maximum, Settings.Default.g_nTimeout));
            m_ckDTR.Checked = Settings.Default.g_bIsDTR;
            m_ckRTS.Checked = Settings.Default.g_bIsRTS;
            m_ckXonXoff.Checked = Settings.Default.g_bIsXonXoff;
            // A stored zone of 2 selects index 1 ("2 - Est"), and any other value selects index 0.
            m_cmbFuso.SelectedIndex = Settings.Default.g_nFuso == 2 ? 1 : 0;
            m_numFusoUTM.Value = Math.Max(1, Math.Min(60, Settings.Default.g_nFusoUTM));
            m_ckRTCM.Checked = Settings.Default.g_bCancelPointRTCM;
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            Settings.Default.g_nTimeout = (int)m_numTimeout.Value;
            Settings.Default.g_bIsDTR = m_ckDTR.Checked;
            Settings.Default.g_bIsRTS = m_ckRTS.Checked;
            Settings.Default.g_bIsXonXoff = m_ckXonXoff.Checked;
            // This is the inverse of the load mapping: index 0 saves 1 and index 1 saves 2. A
            // stored value other than 1 or 2 therefore becomes 1 after OK.
            Settings.Default.g_nFuso = m_cmbFuso.SelectedIndex + 1;
            Settings.Default.g_nFusoUTM = (int)m_numFusoUTM.Value;
            Settings.Default.g_bCancelPointRTCM = m_ckRTCM.Checked;
            Settings.Default.Save();

            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            this.m_grpSeriale = new GroupBox();
            this.m_lblTimeout = new Label();
            this.m_numTimeout = new NumericUpDown();
            this.m_ckDTR = new CheckBox();
            this.m_ckRTS = new CheckBox();
            this.m_ckXonXoff = new CheckBox();
            this.m_grpConversioni = new GroupBox();
            this.m_lblFuso = new Label();
            this.m_cmbFuso = new ComboBox();
            this.m_lblFusoUTM = new Label();
            this.m_numFusoUTM = new NumericUpDown();
            this.m_ckRTCM = new CheckBox();
            this.m_btnOk = new Button();
            this.m_btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_numTimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numFusoUTM)).BeginInit();
            this.m_grpSeriale.SuspendLayout();
            this.m_grpConversioni.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_grpSeriale
            // 
            this.m_grpSeriale.Controls.Add(this.m_lblTimeout);
            this.m_grpSeriale.Controls.Add(this.m_numTimeout);
            this.m_grpSeriale.Controls.Add(this.m_ckDTR);
            this.m_grpSeriale.Controls.Add(this.m_ckRTS);
            this.m_grpSeriale.Controls.Add(this.m_ckXonXoff);
            this.m_grpSeriale.Location = new Point(12, 12);
            this.m_grpSeriale.Name = "m_grpSeriale";
            this.m_grpSeriale.Size = new Size(330, 110);
            this.m_grpSeriale.TabIndex = 0;
            this.m_grpSeriale.TabStop = false;
            this.m_grpSeriale.Text = "Porta seriale";
            this.m_lblTimeout.Location = new Point(10, 26);
            this.m_lblTimeout.Name = "m_lblTimeout";
            this.m_lblTimeout.Size = new Size(150, 20);
            this.m_lblTimeout.Text = "Timeout (ms)";
            this.m_numTimeout.Location = new Point(170, 24);
            this.m_numTimeout.Maximum = 1000;
            this.m_numTimeout.Name = "m_numTimeout";
            this.m_numTimeout.Size = new Size(140, 20);
            this.m_numTimeout.TabIndex = 1;
            this.m_ckDTR.Location = new Point(10, 56);
            this.m_ckDTR.Name = "m_ckDTR";
            this.m_ckDTR.Size = new Size(100, 20);
            this.m_ckDTR.TabIndex = 2;
            this.m_ckDTR.Text = "DTR";
            this.m_ckRTS.Location = new Point(120, 56);
            this.m_ckRTS.Name = "m_ckRTS";
            this.m_ckRTS.Size = new Size(100, 20);
            this.m_ckRTS.TabIndex = 3;
            this.m_ckRTS.Text = "RTS";
            this.m_ckXonXoff.Location = new Point(10, 82);
            this.m_ckXonXoff.Name = "m_ckXonXoff";
            this.m_ckXonXoff.Size = new Size(200, 20);
            this.m_ckXonXoff.TabIndex = 4;
            this.m_ckXonXoff.Text = "Controllo flusso Xon/Xoff";
            // 
            // m_grpConversioni
            // 
            this.m_grpConversioni.Controls.Add(this.m_lblFuso);
            this.m_grpConversioni.Controls.Add(this.m_cmbFuso);
            this.m_grpConversioni.Controls.Add(this.m_lblFusoUTM);
            this.m_grpConversioni.Controls.Add(this.m_numFusoUTM);
            this.m_grpConversioni.Controls.Add(this.m_ckRTCM);
            this.m_grpConversioni.Location = new Point(12, 130);
            this.m_grpConversioni.Name = "m_grpConversioni";
            this.m_grpConversioni.Size = new Size(330, 110);
            this.m_grpConversioni.TabIndex = 5;
            this.m_grpConversioni.TabStop = false;
            this.m_grpConversioni.Text = "Conversioni e GPS";
            this.m_lblFuso.Location = new Point(10, 26);
            this.m_lblFuso.Name = "m_lblFuso";
            this.m_lblFuso.Size = new Size(150, 20);
            this.m_lblFuso.Text = "Fuso Gauss-Boaga";
            this.m_cmbFuso.DropDownStyle = ComboBoxStyle.DropDownList;
            this.m_cmbFuso.Items.AddRange(new object[] { "1 - Ovest", "2 - Est" });
            this.m_cmbFuso.Location = new Point(170, 23);
            this.m_cmbFuso.Name = "m_cmbFuso";
            this.m_cmbFuso.Size = new Size(140, 21);
            this.m_cmbFuso.TabIndex = 6;
            this.m_lblFusoUTM.Location = new Point(10, 54);
            this.m_lblFusoUTM.Name = "m_lblFusoUTM";
            this.m_lblFusoUTM.Size = new Size(150, 20);
            this.m_lblFusoUTM.Text = "Fuso UTM";
            this.m_numFusoUTM.Location = new Point(170, 52);
            this.m_numFusoUTM.Maximum = 60;
            this.m_numFusoUTM.Minimum = 1;
            this.m_numFusoUTM.Name = "m_numFusoUTM";
            this.m_numFusoUTM.Size = new Size(140, 20);
            this.m_numFusoUTM.TabIndex = 7;
            this.m_ckRTCM.Location = new Point(10, 82);
            this.m_ckRTCM.Name = "m_ckRTCM";
            this.m_ckRTCM.Size = new Size(300, 20);
            this.m_ckRTCM.TabIndex = 8;
            this.m_ckRTCM.Text = "Elimina i punti RTCM";
            // 
            // m_btnOk / m_btnCancel
            // 
            this.m_btnOk.Location = new Point(186, 250);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new Size(75, 23);
            this.m_btnOk.TabIndex = 9;
            this.m_btnOk.Text = "OK";
            this.m_btnOk.Click += new EventHandler(this.m_btnOk_Click);
            this.m_btnCancel.DialogResult = DialogResult.Cancel;
            this.m_btnCancel.Location = new Point(267, 250);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new Size(75, 23);
            this.m_btnCancel.TabIndex = 10;
            this.m_btnCancel.Text = "Annulla";
            // 
            // TSImpostazioniDlg
            // 
            this.AcceptButton = this.m_btnOk;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new Size(354, 285);
            this.Controls.Add(this.m_grpSeriale);
            this.Controls.Add(this.m_grpConversioni);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnCancel);
            this.Name = "TSImpostazioniDlg";
            this.Text = "Impostazioni";
            ((System.ComponentModel.ISupportInitialize)(this.m_numTimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_numFusoUTM)).EndInit();
            this.m_grpSeriale.ResumeLayout(false);
            this.m_grpConversioni.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
