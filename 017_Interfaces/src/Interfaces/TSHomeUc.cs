/*
 * A WinForms user control that shows the current profile's name, brand, type and serial settings
 * as text, and offers links that create, edit or configure a profile. Becoming visible, or
 * finishing a create or edit, ends in Initialize, which clears and refills the four text boxes.
 * Profile lookup, creation and saving go through TSStrumentiMng, Program.MainFrm and
 * Program.ArchiveManager. Two link handlers open a web page through the shell.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Diagnostics = System.Diagnostics;

namespace Interfaces
{
    public class TSHomeUc : TSBaseUc
    {
        #region Fields
        /// <summary>
        /// The three AppleLinkLabel instances are constructed with this container, so disposing it
        /// in Dispose also disposes them.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private AppleLinkLabel m_linkBravedorGroup;
        private System.Windows.Forms.TextBox m_txtProfileName;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox m_txtTipologia;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox m_txtParamComm;
        private System.Windows.Forms.TextBox m_txtMarca;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private AppleLinkLabel appleLinkLabel1;
        private AppleLinkLabel m_linkConfigura;
        #endregion

        #region Constructor
        public TSHomeUc()
        {
            InitializeComponent();
        }
        #endregion

        #region Event Listener
        /// <summary>
        /// Starts the shell handler for a web address with the Open verb in a normal window; the
        /// using block disposes the Process object after starting it.
        /// </summary>
        private void m_linkClubMelbelix_Click(object sender, EventArgs e)
        {
            using System.Diagnostics.Process proc = new System.Diagnostics.Process();
            proc.StartInfo.FileName = @"http://www.club-portal.example";
            proc.StartInfo.Verb = "Open";
            proc.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
            proc.Start();
        }
        private void m_linkBravedorGroup_Click(object sender, EventArgs e)
        {
            using System.Diagnostics.Process proc = new System.Diagnostics.Process();
            proc.StartInfo.FileName = @"http://www.vendor-site.example";
            proc.StartInfo.Verb = "Open";
            proc.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
            proc.Start();
        }

        #endregion

        /// <summary>
        /// Refreshes only when the control becomes visible. With no current profile the user is
        /// asked to create one, and a declined creation leaves the text boxes unchanged.
        /// </summary>
        private void TSHomeUc_VisibleChanged(object sender, EventArgs e)
        {
            if (!this.Visible)
                return;
            TSProfile profile;
            if (!TSStrumentiMng.GetCurrentProfile(out profile))
            {
                if (!Program.MainFrm.CreateProfile())
                    return;
            }
            // Fetched again because the earlier call found no profile before creation ran.
            TSStrumentiMng.GetCurrentProfile(out profile);
            Initialize(profile);
        }
        /// <summary>
        /// Clearing first means a profile with an empty name leaves all four boxes blank rather
        /// than showing stale values.
        /// </summary>
        private void Initialize(TSProfile cProfile)
        {
            m_txtProfileName.Text = "";
            m_txtMarca.Text = "";
            m_txtTipologia.Text = "";
            m_txtParamComm.Text = "";
            if (string.IsNullOrEmpty(cProfile.Name))
                return;
            m_txtProfileName.Text = cProfile.Name;
            TSStrumento marca;
            // If no brand matches CodiceMarca, the brand box stays empty while the remaining
            // fields are still filled.
            if (TSStrumentiMng.GetMarca(cProfile.Strumento.CodiceMarca, out marca))
                m_txtMarca.Text = marca.Nome;
            m_txtTipologia.Text = cProfile.Strumento.Nome;
            TSSerialSettings settings = cProfile.SerialSettings;
            // Joins the settings with ", " in this order: port, baud rate, stop bits, parity, data
            // bits.
            m_txtParamComm.Text = settings.PortName + ", " + settings.BaudRate + ", " + settings.StopBits + ", " +
                                  settings.Parity + ", " + settings.DataBits;
        }
        /// <summary>
        /// When profiles exist, configuration is handed to the main form. Otherwise a profile must
        /// be created first, and the display is refreshed only if creation succeeds.
        /// </summary>
        private void m_linkConfigura_Click(object sender, EventArgs e)
        {
            if (Program.ArchiveManager.Profiles.Count > 0)
            {
                Program.MainFrm.Configura();
            }
            else
            {
                if (!Program.MainFrm.CreateProfile())
                    return;
                TSProfile cProfile;
                TSStrumentiMng.GetCurrentProfile(out cProfile);
                Initialize(cProfile);
            }
        }

        /// <summary>
        /// Creates a profile when none exist, otherwise edits the current one. Both paths end by
        /// saving through UpdateProfile and refreshing the display.
        /// </summary>
        private void appleLinkLabel1_Click(object sender, EventArgs e)
        {
            TSProfile cProfile = null;
            if (Program.ArchiveManager.Profiles.Count == 0)
            {
                // Dialog per la creazione del profilo
                if (!Program.MainFrm.CreateProfile())
                    return;
                TSStrumentiMng.GetCurrentProfile(out cProfile);
            }
            else
            {
                // No current profile, or one with an empty name, stops here with the same message
                // and nothing is saved.
                if (!TSStrumentiMng.GetCurrentProfile(out cProfile))
                {
                    MessageBox.Show(TSCustomResource.msgNoProfileCorrSel);
                    return;
                }
                if (string.IsNullOrEmpty(cProfile.Name))
                {
                    MessageBox.Show(TSCustomResource.msgNoProfileCorrSel);
                    return;
                }

                using TSProfileDlg dlg = new TSProfileDlg(cProfile);
                // Cancel returns before UpdateProfile, so nothing from the dialog is saved.
                if (dlg.ShowDialog(this) == DialogResult.Cancel) 
                    return;
            }
            Program.ArchiveManager.UpdateProfile(cProfile);
            Initialize(cProfile);
        }

        #region Designer
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each child's properties come from the resource file by name. The Click and
        /// VisibleChanged handlers are wired here, and the paired Suspend/Resume calls batch the
        /// layout work.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TSHomeUc));
            pictureBox1 = new System.Windows.Forms.PictureBox();
            groupBox1 = new System.Windows.Forms.GroupBox();
            m_linkBravedorGroup = new AppleLinkLabel(components);
            groupBox2 = new System.Windows.Forms.GroupBox();
            appleLinkLabel1 = new AppleLinkLabel(components);
            m_linkConfigura = new AppleLinkLabel(components);
            m_txtProfileName = new System.Windows.Forms.TextBox();
            label4 = new System.Windows.Forms.Label();
            m_txtTipologia = new System.Windows.Forms.TextBox();
            label3 = new System.Windows.Forms.Label();
            m_txtParamComm = new System.Windows.Forms.TextBox();
            m_txtMarca = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label m_lblTitolo = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            groupBox1.SuspendLayout();
            groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(m_lblTitolo, "m_lblTitolo");
            m_lblTitolo.ForeColor = Color.DimGray;
            m_lblTitolo.Name = "m_lblTitolo";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(pictureBox1, "pictureBox1");
            pictureBox1.Name = "pictureBox1";
            pictureBox1.TabStop = false;
            // 
            // groupBox1
            // 
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Controls.Add(m_linkBravedorGroup);
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // m_linkBravedorGroup
            // 
            resources.ApplyResources(m_linkBravedorGroup, "m_linkBravedorGroup");
            m_linkBravedorGroup.ActiveLinkColor = Color.FromArgb(0, 118, 177);
            m_linkBravedorGroup.BackColor = Color.Transparent;
            m_linkBravedorGroup.BackColorOff = Color.Transparent;
            m_linkBravedorGroup.BackColorOn = Color.FromArgb(214, 229, 242);
            m_linkBravedorGroup.LinkBehavior = LinkBehavior.AlwaysUnderline;
            m_linkBravedorGroup.LinkColor = Color.FromArgb(0, 118, 177);
            m_linkBravedorGroup.Name = "m_linkBravedorGroup";
            m_linkBravedorGroup.TabStop = true;
            m_linkBravedorGroup.VisitedLinkColor = Color.FromArgb(64, 64, 64);
            m_linkBravedorGroup.Click += new EventHandler(m_linkBravedorGroup_Click);
            // 
            // groupBox2
            // 
            resources.ApplyResources(groupBox2, "groupBox2");
            groupBox2.Controls.Add(appleLinkLabel1);
            groupBox2.Controls.Add(m_linkConfigura);
            groupBox2.Controls.Add(m_txtProfileName);
            groupBox2.Controls.Add(label4);
            groupBox2.Controls.Add(m_txtTipologia);
            groupBox2.Controls.Add(label3);
            groupBox2.Controls.Add(m_txtParamComm);
            groupBox2.Controls.Add(m_txtMarca);
            groupBox2.Controls.Add(label1);
            groupBox2.Controls.Add(label2);
            groupBox2.Controls.Add(m_lblTitolo);
            groupBox2.Name = "groupBox2";
            groupBox2.TabStop = false;
            // 
            // appleLinkLabel1
            // 
            resources.ApplyResources(appleLinkLabel1, "appleLinkLabel1");
            appleLinkLabel1.ActiveLinkColor = Color.FromArgb(0, 118, 177);
            appleLinkLabel1.BackColor = Color.Transparent;
            appleLinkLabel1.BackColorOff = Color.Transparent;
            appleLinkLabel1.BackColorOn = Color.FromArgb(214, 229, 242);
            appleLinkLabel1.LinkBehavior = LinkBehavior.AlwaysUnderline;
            appleLinkLabel1.LinkColor = Color.FromArgb(0, 118, 177);
            appleLinkLabel1.Name = "appleLinkLabel1";
            appleLinkLabel1.TabStop = true;
            appleLinkLabel1.VisitedLinkColor = Color.FromArgb(64, 64, 64);
            appleLinkLabel1.Click += new EventHandler(appleLinkLabel1_Click);
            // 
            // m_linkConfigura
            // 
            resources.ApplyResources(m_linkConfigura, "m_linkConfigura");
            m_linkConfigura.ActiveLinkColor = Color.FromArgb(0, 118, 177);
            m_linkConfigura.BackColor = Color.Transparent;
            m_linkConfigura.BackColorOff = Color.Transparent;
            m_linkConfigura.BackColorOn = Color.FromArgb(214, 229, 242);
            m_linkConfigura.LinkBehavior = LinkBehavior.AlwaysUnderline;
            m_linkConfigura.LinkColor = Color.FromArgb(0, 118, 177);
            m_linkConfigura.Name = "m_linkConfigura";
            m_linkConfigura.TabStop = true;
            m_linkConfigura.VisitedLinkColor = Color.FromArgb(64, 64, 64);
            m_linkConfigura.Click += new EventHandler(m_linkConfigura_Click);
            // 
            // m_txtProfileName
            // 
            resources.ApplyResources(m_txtProfileName, "m_txtProfileName");
            m_txtProfileName.BackColor = Color.FromArgb(225, 225, 225);
            m_txtProfileName.ForeColor = Color.DimGray;
            m_txtProfileName.Name = "m_txtProfileName";
            // 
            // label4
            // 
            resources.ApplyResources(label4, "label4");
            label4.ForeColor = Color.DimGray;
            label4.Name = "label4";
            // 
            // m_txtTipologia
            // 
            resources.ApplyResources(m_txtTipologia, "m_txtTipologia");
            m_txtTipologia.BackColor = Color.FromArgb(225, 225, 225);
            m_txtTipologia.ForeColor = Color.DimGray;
            m_txtTipologia.Name = "m_txtTipologia";
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.ForeColor = Color.DimGray;
            label3.Name = "label3";
            // 
            // m_txtParamComm
            // 
            resources.ApplyResources(m_txtParamComm, "m_txtParamComm");
            m_txtParamComm.BackColor = Color.FromArgb(225, 225, 225);
            m_txtParamComm.ForeColor = Color.DimGray;
            m_txtParamComm.Name = "m_txtParamComm";
            // 
            // m_txtMarca
            // 
            resources.ApplyResources(m_txtMarca, "m_txtMarca");
            m_txtMarca.BackColor = Color.FromArgb(225, 225, 225);
            m_txtMarca.ForeColor = Color.DimGray;
            m_txtMarca.Name = "m_txtMarca";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.ForeColor = Color.DimGray;
            label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.ForeColor = Color.DimGray;
            label2.Name = "label2";
            // 
            // TSHomeUc
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.Controls.Add(groupBox2);
            this.Controls.Add(groupBox1);
            this.Controls.Add(pictureBox1);
            this.Name = "TSHomeUc";
            this.VisibleChanged += new EventHandler(TSHomeUc_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

    }
}
