/*
 * Edits a TSProfile in a modal dialog. On load it fills the name box, the brand and instrument
 * lists and the serial-port combos from the profile, and fills the timeout and handshake controls
 * from the application settings. On OK it checks each field, writes the values back into the same
 * profile object and saves the timeout and handshake flags to the settings. The brand combo drives
 * the instrument list through its change handler. The user-format button adds an instrument
 * through a second dialog and then reloads that list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Interfaces
{
    public class TSProfileDlg : TSBaseDlg
    {
        /// <summary>
        /// The caller's profile, changed in place and only by the OK handler, so a cancelled dialog
        /// leaves it as it was.
        /// </summary>
        private TSProfile m_cProfile;

        private IContainer components;

        private GroupBox groupBox2;

        private ComboBox m_cmbLunghezza;

        private ComboBox m_cmbParita;

        private Label label7;

        private ComboBox m_cmbBitStop;

        private Label label6;

        private ComboBox m_cmbVelocita;

        private Label label5;

        private ComboBox m_cmbNumPorta;

        private Label label4;

        private Label label3;

        private GroupBox groupBox1;

        private ComboBox m_cmbMarche;

        private Label label1;

        private Label label2;

        private ComboBox m_cmbStrumenti;

        private Button m_btnOk;

        private Button m_btnCancel;

        private GroupBox groupBox3;

        private Label label8;

        private TextBox m_txtNome;

        private Button m_btnUserFormat;

        private GroupBox groupBox4;

        private CheckBox m_ckXonXoff;

        private CheckBox m_ckRTS;

        private CheckBox m_ckDTR;

        private Label label9;

        private Label label10;

        private NumericUpDown m_numTimeout;

        private Label label11;

        /// <summary>
        /// The profile is first read in the Load handler, where its Strumento and SerialSettings
        /// are dereferenced, so neither may be null by then.
        /// </summary>
        public TSProfileDlg(TSProfile cProfile)
        {
            this.InitializeComponent();
            this.m_cProfile = cProfile;
        }

        private void TSProfileDlg_Load(object sender, EventArgs e)
        {
            this.m_txtNome.Text = this.m_cProfile.Name;
            string codiceMarca = this.m_cProfile.Strumento.CodiceMarca;
            string codiceStrumento = this.m_cProfile.Strumento.CodiceStrumento;
            List<TSStrumento> elencoMarche = TSStrumentiMng.GetElencoMarche();
            this.m_cmbMarche.DisplayMember = "Nome";
            this.m_cmbMarche.DataSource = elencoMarche;
            this.m_cmbStrumenti.DisplayMember = "Nome";
            // With an empty brand code no saved selection is restored, and the combos keep
            // whatever the data binding chose.
            if (!string.IsNullOrEmpty(codiceMarca))
            {
                // The handler is detached so that selecting the brand here does not rebuild the
                // instrument list. The list is instead bound directly below, so that the saved
                // instrument can be selected in it.
                this.m_cmbMarche.SelectedIndexChanged -= new EventHandler(this.m_cmbMarche_SelectedIndexChanged);
                foreach (TSStrumento marca in elencoMarche)
                {
                    // If no brand matches the saved code, neither selection is changed.
                    if (marca.CodiceMarca == codiceMarca)
                    {
                        this.m_cmbMarche.SelectedItem = marca;
                        List<TSStrumento> elencoStrumenti = TSStrumentiMng.GetElencoStrumenti(marca.CodiceMarca);
                        this.m_cmbStrumenti.DataSource = elencoStrumenti;
                        foreach (TSStrumento strumento in elencoStrumenti)
                        {
                            if (strumento.CodiceStrumento == codiceStrumento)
                            {
                                this.m_cmbStrumenti.SelectedItem = strumento;
                                break;
                            }
                        }
                        break;
                    }
                }
                this.m_cmbMarche.SelectedIndexChanged += new EventHandler(this.m_cmbMarche_SelectedIndexChanged);
            }
            // Each list is bound before its value is selected, because SelectedItem only takes an
            // item already in the list. A saved value missing from the list leaves the selection
            // as it was.
            TSSerialSettings serialSettings = this.m_cProfile.SerialSettings;
            this.m_cmbNumPorta.DataSource = serialSettings.PortNameCollection;
            this.m_cmbVelocita.DataSource = serialSettings.BaudRateCollection;
            this.m_cmbLunghezza.DataSource = serialSettings.DataBitsCollection;
            this.m_cmbBitStop.DataSource = Enum.GetValues(typeof(TSStopBits));
            this.m_cmbParita.DataSource = Enum.GetValues(typeof(TSParity));
            this.m_cmbVelocita.SelectedItem = serialSettings.BaudRate;
            this.m_cmbBitStop.SelectedItem = serialSettings.StopBits;
            this.m_cmbLunghezza.SelectedItem = serialSettings.DataBits;
            this.m_cmbParita.SelectedItem = serialSettings.Parity;
            // The port combo is editable rather than a drop-down list, so setting Text can show a
            // port name that is not in the collection.
            this.m_cmbNumPorta.Text = serialSettings.PortName;
            // These four values come from application-wide settings, not from the profile. A
            // timeout outside the spinner's range makes the Value setter throw.
            this.m_numTimeout.Value = (decimal)Interfaces.Properties.Settings.Default.g_nTimeout;
            this.m_ckDTR.Checked = Interfaces.Properties.Settings.Default.g_bIsDTR;
            this.m_ckRTS.Checked = Interfaces.Properties.Settings.Default.g_bIsRTS;
            this.m_ckXonXoff.Checked = Interfaces.Properties.Settings.Default.g_bIsXonXoff;
        }

        /// <summary>
        /// This is also called directly, with null arguments, after a user format is added. With no
        /// brand selected it returns and keeps the current instrument list.
        /// </summary>
        private void m_cmbMarche_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.m_cmbMarche.SelectedItem == null)
            {
                return;
            }
            string codiceMarca = (this.m_cmbMarche.SelectedItem as TSStrumento).CodiceMarca;
            List<TSStrumento> elencoStrumenti = TSStrumentiMng.GetElencoStrumenti(codiceMarca);
            this.m_cmbStrumenti.DataSource = elencoStrumenti;
        }

        /// <summary>
        /// The checks run in order. The first failure shows its message and returns, leaving the
        /// dialog open and the profile unchanged.
        /// </summary>
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            // Only an exactly empty name is rejected; a name of spaces passes.
            if (this.m_txtNome.Text == "")
            {
                MessageBox.Show(TSCustomResource.msgNameReq);
                return;
            }
            if (this.m_cmbStrumenti.SelectedItem == null)
            {
                MessageBox.Show(TSCustomResource.msgNoStrumSel);
                return;
            }
            string text = this.m_cmbNumPorta.Text;
            if (string.IsNullOrEmpty(text))
            {
                MessageBox.Show(TSCustomResource.msgAttNoComPortSel);
                return;
            }
            if (this.m_cmbVelocita.SelectedItem == null)
            {
                MessageBox.Show(TSCustomResource.msgNoSpeedSel);
                return;
            }
            if (this.m_cmbBitStop.SelectedItem == null)
            {
                MessageBox.Show(TSCustomResource.msgNoBitStopSel);
                return;
            }
            if (this.m_cmbParita.SelectedItem == null)
            {
                MessageBox.Show(TSCustomResource.msgNoParitySel);
                return;
            }
            if (this.m_cmbLunghezza.SelectedItem == null)
            {
                MessageBox.Show(TSCustomResource.msgNoLengthSel);
                return;
            }
            // Uppercasing before the prefix test lets lower-case input pass. For example, "com3"
            // becomes "COM3" and is accepted, while "ttyS0" becomes "TTYS0" and is rejected below.
            if (!text.StartsWith("/"))   // i nomi di porta Unix (/dev/ttyS0, /tmp/ttyTS0) restano come sono
                text = text.ToUpper();
            if (!text.StartsWith("COM") && !text.StartsWith("/"))
            {
                MessageBox.Show(TSCustomResource.msgPortNameError);
                return;
            }
            TSStrumento strumento = this.m_cmbStrumenti.SelectedItem as TSStrumento;
            this.m_cProfile.Name = this.m_txtNome.Text;
            this.m_cProfile.Strumento = strumento;
            this.m_cProfile.SerialSettings.PortName = text;
            // These unboxing casts need each selected item to be of exactly the target type; an
            // item of any other type throws InvalidCastException.
            this.m_cProfile.SerialSettings.BaudRate = (int)this.m_cmbVelocita.SelectedItem;
            this.m_cProfile.SerialSettings.StopBits = (TSStopBits)this.m_cmbBitStop.SelectedItem;
            this.m_cProfile.SerialSettings.DataBits = (int)this.m_cmbLunghezza.SelectedItem;
            this.m_cProfile.SerialSettings.Parity = (TSParity)this.m_cmbParita.SelectedItem;
            // Saving here stores the timeout and the DTR, RTS and XON/XOFF flags globally, so they
            // are shared by every profile rather than kept per profile.
            Interfaces.Properties.Settings.Default.g_nTimeout = (int)this.m_numTimeout.Value;
            Interfaces.Properties.Settings.Default.g_bIsDTR = this.m_ckDTR.Checked;
            Interfaces.Properties.Settings.Default.g_bIsRTS = this.m_ckRTS.Checked;
            Interfaces.Properties.Settings.Default.g_bIsXonXoff = this.m_ckXonXoff.Checked;
            Interfaces.Properties.Settings.Default.Save();
            // DialogResult is set before Close so that ShowDialog returns OK to the caller.
            this.DialogResult = DialogResult.OK;
            base.Close();
        }

        private void m_btnUserFormat_Click(object sender, EventArgs e)
        {
            // An empty instrument is filled in by the nested dialog, which also receives the
            // current brand; that brand is null when none is selected.
            TSStrumento strumento = new TSStrumento();
            using TSFormatoUtenteDlg formatoUtenteDlg = new TSFormatoUtenteDlg(strumento, this.m_cmbMarche.SelectedItem as TSStrumento);
            if (formatoUtenteDlg.ShowDialog() == DialogResult.Cancel)
            {
                return;
            }
            // The instrument is archived only when the dialog was not cancelled. The instrument
            // list is then reloaded for the current brand.
            Program.ArchiveManager.NewUserFormat(strumento);
            this.m_cmbMarche_SelectedIndexChanged(null, null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree, taking texts and layout from the form's resources, and wires
        /// the Load, OK, user-format and brand-change handlers. The Cancel button becomes the
        /// form's CancelButton. The timeout spinner gets a maximum of 1000 and a value of 5, which
        /// Load then replaces with the value from the settings.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(Interfaces.TSProfileDlg));
            Label label12 = new Label();
            this.groupBox2 = new GroupBox();
            this.m_cmbLunghezza = new ComboBox();
            this.m_cmbParita = new ComboBox();
            this.label7 = new Label();
            this.m_cmbBitStop = new ComboBox();
            this.label6 = new Label();
            this.m_cmbVelocita = new ComboBox();
            this.label5 = new Label();
            this.m_cmbNumPorta = new ComboBox();
            this.label4 = new Label();
            this.label3 = new Label();
            this.groupBox1 = new GroupBox();
            this.m_btnUserFormat = new Button();
            this.m_cmbMarche = new ComboBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.m_cmbStrumenti = new ComboBox();
            this.m_btnOk = new Button();
            this.m_btnCancel = new Button();
            this.groupBox3 = new GroupBox();
            this.m_txtNome = new TextBox();
            this.label8 = new Label();
            this.groupBox4 = new GroupBox();
            this.m_ckXonXoff = new CheckBox();
            this.m_ckRTS = new CheckBox();
            this.m_ckDTR = new CheckBox();
            this.label9 = new Label();
            this.label10 = new Label();
            this.m_numTimeout = new NumericUpDown();
            this.label11 = new Label();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.m_numTimeout.BeginInit();
            base.SuspendLayout();
            componentResourceManager.ApplyResources(label12, "m_lblTitolo");
            label12.ForeColor = System.Drawing.Color.DimGray;
            label12.Name = "m_lblTitolo";
            this.groupBox2.Controls.Add(this.label10);
            this.groupBox2.Controls.Add(this.m_cmbLunghezza);
            this.groupBox2.Controls.Add(this.m_numTimeout);
            this.groupBox2.Controls.Add(this.m_cmbParita);
            this.groupBox2.Controls.Add(this.label11);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.m_cmbBitStop);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.m_cmbVelocita);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.m_cmbNumPorta);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.ForeColor = System.Drawing.Color.SteelBlue;
            componentResourceManager.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            this.m_cmbLunghezza.DropDownStyle = ComboBoxStyle.DropDownList;
            this.m_cmbLunghezza.FormattingEnabled = true;
            componentResourceManager.ApplyResources(this.m_cmbLunghezza, "m_cmbLunghezza");
            this.m_cmbLunghezza.Name = "m_cmbLunghezza";
            this.m_cmbParita.DropDownStyle = ComboBoxStyle.DropDownList;
            this.m_cmbParita.FormattingEnabled = true;
            this.m_cmbParita.Items.AddRange(new object[]
            {
                componentResourceManager.GetString("m_cmbParita.Items"),
                componentResourceManager.GetString("m_cmbParita.Items1"),
                componentResourceManager.GetString("m_cmbParita.Items2")
            });
            componentResourceManager.ApplyResources(this.m_cmbParita, "m_cmbParita");
            this.m_cmbParita.Name = "m_cmbParita";
            componentResourceManager.ApplyResources(this.label7, "label7");
            this.label7.ForeColor = System.Drawing.Color.DimGray;
            this.label7.Name = "label7";
            this.m_cmbBitStop.DropDownStyle = ComboBoxStyle.DropDownList;
            this.m_cmbBitStop.FormattingEnabled = true;
            this.m_cmbBitStop.Items.AddRange(new object[]
            {
                componentResourceManager.GetString("m_cmbBitStop.Items"),
                componentResourceManager.GetString("m_cmbBitStop.Items1")
            });
            componentResourceManager.ApplyResources(this.m_cmbBitStop, "m_cmbBitStop");
            this.m_cmbBitStop.Name = "m_cmbBitStop";
            componentResourceManager.ApplyResources(this.label6, "label6");
            this.label6.ForeColor = System.Drawing.Color.DimGray;
            this.label6.Name = "label6";
            this.m_cmbVelocita.DropDownStyle = ComboBoxStyle.DropDownList;
            this.m_cmbVelocita.FormattingEnabled = true;
            componentResourceManager.ApplyResources(this.m_cmbVelocita, "m_cmbVelocita");
            this.m_cmbVelocita.Name = "m_cmbVelocita";
            componentResourceManager.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.Color.DimGray;
            this.label5.Name = "label5";
            this.m_cmbNumPorta.FormattingEnabled = true;
            componentResourceManager.ApplyResources(this.m_cmbNumPorta, "m_cmbNumPorta");
            this.m_cmbNumPorta.Name = "m_cmbNumPorta";
            componentResourceManager.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = System.Drawing.Color.DimGray;
            this.label4.Name = "label4";
            componentResourceManager.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.DimGray;
            this.label3.Name = "label3";
            this.groupBox1.Controls.Add(this.m_btnUserFormat);
            this.groupBox1.Controls.Add(this.m_cmbMarche);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.m_cmbStrumenti);
            this.groupBox1.ForeColor = System.Drawing.Color.SteelBlue;
            componentResourceManager.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            this.m_btnUserFormat.ForeColor = System.Drawing.Color.Black;
            componentResourceManager.ApplyResources(this.m_btnUserFormat, "m_btnUserFormat");
            this.m_btnUserFormat.Name = "m_btnUserFormat";
            this.m_btnUserFormat.UseVisualStyleBackColor = true;
            this.m_btnUserFormat.Click += new EventHandler(this.m_btnUserFormat_Click);
            this.m_cmbMarche.DropDownStyle = ComboBoxStyle.DropDownList;
            this.m_cmbMarche.FormattingEnabled = true;
            componentResourceManager.ApplyResources(this.m_cmbMarche, "m_cmbMarche");
            this.m_cmbMarche.Name = "m_cmbMarche";
            this.m_cmbMarche.SelectedIndexChanged += new EventHandler(this.m_cmbMarche_SelectedIndexChanged);
            componentResourceManager.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Name = "label1";
            componentResourceManager.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.DimGray;
            this.label2.Name = "label2";
            this.m_cmbStrumenti.DropDownStyle = ComboBoxStyle.DropDownList;
            this.m_cmbStrumenti.FormattingEnabled = true;
            componentResourceManager.ApplyResources(this.m_cmbStrumenti, "m_cmbStrumenti");
            this.m_cmbStrumenti.Name = "m_cmbStrumenti";
            componentResourceManager.ApplyResources(this.m_btnOk, "m_btnOk");
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new EventHandler(this.m_btnOk_Click);
            componentResourceManager.ApplyResources(this.m_btnCancel, "m_btnCancel");
            this.m_btnCancel.DialogResult = DialogResult.Cancel;
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            this.groupBox3.Controls.Add(this.m_txtNome);
            this.groupBox3.Controls.Add(this.label8);
            this.groupBox3.ForeColor = System.Drawing.Color.SteelBlue;
            componentResourceManager.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            componentResourceManager.ApplyResources(this.m_txtNome, "m_txtNome");
            this.m_txtNome.Name = "m_txtNome";
            componentResourceManager.ApplyResources(this.label8, "label8");
            this.label8.ForeColor = System.Drawing.Color.DimGray;
            this.label8.Name = "label8";
            this.groupBox4.Controls.Add(this.m_ckXonXoff);
            this.groupBox4.Controls.Add(this.m_ckRTS);
            this.groupBox4.Controls.Add(this.m_ckDTR);
            this.groupBox4.Controls.Add(this.label9);
            this.groupBox4.ForeColor = System.Drawing.Color.SteelBlue;
            componentResourceManager.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            componentResourceManager.ApplyResources(this.m_ckXonXoff, "m_ckXonXoff");
            this.m_ckXonXoff.ForeColor = System.Drawing.Color.DimGray;
            this.m_ckXonXoff.Name = "m_ckXonXoff";
            this.m_ckXonXoff.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.m_ckRTS, "m_ckRTS");
            this.m_ckRTS.ForeColor = System.Drawing.Color.DimGray;
            this.m_ckRTS.Name = "m_ckRTS";
            this.m_ckRTS.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.m_ckDTR, "m_ckDTR");
            this.m_ckDTR.ForeColor = System.Drawing.Color.DimGray;
            this.m_ckDTR.Name = "m_ckDTR";
            this.m_ckDTR.UseVisualStyleBackColor = true;
            componentResourceManager.ApplyResources(this.label9, "label9");
            this.label9.ForeColor = System.Drawing.Color.DimGray;
            this.label9.Name = "label9";
            componentResourceManager.ApplyResources(this.label10, "label10");
            this.label10.ForeColor = System.Drawing.Color.DimGray;
            this.label10.Name = "label10";
            componentResourceManager.ApplyResources(this.m_numTimeout, "m_numTimeout");
            int[] bits = new int[]
            {
                1000,
                0,
                0,
                0
            };
            this.m_numTimeout.Maximum = new decimal(bits);
            this.m_numTimeout.Name = "m_numTimeout";
            int[] bits2 = new int[]
            {
                5,
                0,
                0,
                0
            };
            this.m_numTimeout.Value = new decimal(bits2);
            componentResourceManager.ApplyResources(this.label11, "label11");
            this.label11.ForeColor = System.Drawing.Color.DimGray;
            this.label11.Name = "label11";
            componentResourceManager.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.m_btnCancel;
            base.Controls.Add(this.groupBox4);
            base.Controls.Add(this.groupBox3);
            base.Controls.Add(this.groupBox2);
            base.Controls.Add(this.groupBox1);
            base.Controls.Add(label12);
            base.Controls.Add(this.m_btnOk);
            base.Controls.Add(this.m_btnCancel);
            base.Name = "TSProfileDlg";
            base.Load += new EventHandler(this.TSProfileDlg_Load);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.m_numTimeout.EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
