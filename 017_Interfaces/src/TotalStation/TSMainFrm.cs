/*
 * Hosts the main window: it fixes the number format for the UI thread, then stacks three content
 * panels (home, field book, profile management) at the same spot in m_pnlMain and shows one at a
 * time. Left menu links and top toolbar buttons share click handlers. Each handler calls
 * HideControls, makes one panel visible, highlights its link and sets the title bar text. Download
 * and import warn before replacing the shared Program.Libretto and Program.Coordinate data, while
 * upload and export refuse to run until coordinates exist. FormType 1 limits the window to sending
 * data back to the instrument.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.IO;
using Microsoft.Win32;
using Interfaces;


namespace Interfaces
{
   /// <summary>
   /// ComVisible exposes the form to COM, and the PermissionSet attribute demands full trust from
   /// callers.
   /// </summary>
   [ComVisibleAttribute(true)]
   [PermissionSet(SecurityAction.Demand, Name="FullTrust")]
   public class TSMainFrm : Form
   {
      public TSMainFrm()
      {
         // Must run first, because it creates m_pnlMain, which the panels below are added to.
         InitializeComponent();

         this.Location = new Point(100, 100);

         // The culture is a copy of the current one with user overrides ignored (false). Decimals
         // always use ".", there is no group separator and "N" formatting gives six decimals, so
         // 1234.5 formats as "1234.500000". Only this thread is affected.
         CultureInfo Culture = new CultureInfo(CultureInfo.CurrentCulture.Name, false);
         Culture.NumberFormat.NumberDecimalSeparator = ".";
         Culture.NumberFormat.NumberGroupSeparator = "";
         Culture.NumberFormat.NumberDecimalDigits = 6;
         Thread.CurrentThread.CurrentCulture = Culture;

         // All three panels sit at (0,0) in the same container and anchor to all sides, so they
         // overlap fully. Visibility alone decides which one shows, and Home starts as the visible
         // one.
         m_cHomePnl = new TSHomeUc();
         m_cLibrettoPnl = new TSLibrettoUc();
         m_cGestProfili = new TSGestioneProfiliUc();
         m_cFilePnl = new TSFileUc();
         m_cCadPnl = new TSLiteCADUc();

         m_pnlMain.Controls.Add(m_cHomePnl);
         m_cHomePnl.Location = new Point(0, 0);
         m_cHomePnl.Visible = true;
         m_cHomePnl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

         m_pnlMain.Controls.Add(m_cLibrettoPnl);
         m_cLibrettoPnl.Location = new Point(0, 0);
         m_cLibrettoPnl.Visible = false;
         m_cLibrettoPnl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

         m_pnlMain.Controls.Add(m_cGestProfili);
         m_cGestProfili.Location = new Point(0, 0);
         m_cGestProfili.Visible = false;
         m_cGestProfili.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

         m_pnlMain.Controls.Add(m_cFilePnl);
         m_cFilePnl.Location = new Point(0, 0);
         m_cFilePnl.Size = m_pnlMain.ClientSize;
         m_cFilePnl.Visible = false;
         m_cFilePnl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

         m_pnlMain.Controls.Add(m_cCadPnl);
         m_cCadPnl.Location = new Point(0, 0);
         m_cCadPnl.Size = m_pnlMain.ClientSize;
         m_cCadPnl.Visible = false;
         m_cCadPnl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      }

      private System.ComponentModel.IContainer components = null;

      private GroupBox groupBox2;
      private GroupBox groupBox3;
      private GroupBox groupBox4;
      private Label m_lblTitle;
      private PictureBox pictureBox1;
      private AppleButton m_pctScarica;
      private AppleButton m_pctCarica;
      private AppleButton m_pctImport;
      private AppleButton m_pctExport;
      private AppleLinkLabel m_linkConfigura;
      private AppleLinkLabel m_linkScarica;
      private AppleLinkLabel m_linkGrafica;
      private AppleLinkLabel m_linkCodici;
      private AppleLinkLabel m_linkPregeo;
      private AppleLinkLabel m_linkExport;
      private AppleLinkLabel m_linkImport;
      private AppleLinkLabel m_linkCarica;
      private AppleLinkLabel appleLinkLabel8;
      private Panel m_pnlMain;
      private Panel panel8;
      private Panel panel7;
      private Panel panel6;
      private Panel panel5;
      private Panel panel4;
      private Panel panel3;
      private Panel panel2;
      private Panel panel1;
      private Panel panel9;
      private PictureBox pictureBox2;
      private Panel panel10;
      private AppleLinkLabel m_linkHome;
      private AppleButton appleButton1;
      private Panel panel11;
      private AppleLinkLabel m_linkImpostazioni;
      private SaveFileDialog saveFileDialog1;
      private AppleButton m_pctConfigura;
      private PictureBox pictureBox3;
      private AppleLinkLabel m_linkLibretto;
      private Panel panel12;

      internal TSLibrettoUc m_cLibrettoPnl;
      internal TSFileUc m_cFilePnl;
      internal TSLiteCADUc m_cCadPnl;
      private TSHomeUc m_cHomePnl;
      private TSGestioneProfiliUc m_cGestProfili;

      /// <summary>
      /// Public so the caller can set it before the form loads. Form1_Load only checks for the
      /// value 1, and any other value leaves every command enabled.
      /// </summary>
      public int FormType = 0;

      /// <summary>
      /// Same colour as the BackColorOn given to menu links in SetupMenuLink. Handlers use it to
      /// mark the link of the section being shown.
      /// </summary>
      private Color m_cColorEnable = Color.FromArgb(214, 229, 242);
      private Color m_cColorDisable = Color.White;

      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Gives every left-menu link the same font, colours and 133x20 size at x=6. Only the
      /// vertical position, name, text and tab order change per link.
      /// </summary>
      private static void SetupMenuLink(AppleLinkLabel link, string sName, string sText, int nTop, int nTabIndex)
      {
         link.ActiveLinkColor = Color.FromArgb(64, 64, 64);
         link.BackColor = Color.White;
         link.BackColorOff = Color.White;
         link.BackColorOn = Color.FromArgb(214, 229, 242);
         link.Font = new Font("Lucida Sans Unicode", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
         link.LinkBehavior = LinkBehavior.NeverUnderline;
         link.LinkColor = Color.FromArgb(0, 118, 177);
         link.Location = new Point(6, nTop);
         link.Name = sName;
         link.Size = new Size(133, 20);
         link.TabIndex = nTabIndex;
         link.TabStop = true;
         link.Text = sText;
         link.TextAlign = ContentAlignment.MiddleLeft;
         link.VisitedLinkColor = Color.FromArgb(64, 64, 64);
      }

      /// <summary>
      /// Draws a separator as a Gainsboro panel 127 pixels wide and 1 pixel high. Passing false
      /// hides it, which is used for separators next to links that are hidden.
      /// </summary>
      private static void SetupSeparator(Panel panel, string sName, int nLeft, int nTop, int nTabIndex, bool bVisible)
      {
         panel.BackColor = Color.Gainsboro;
         panel.Location = new Point(nLeft, nTop);
         panel.Name = sName;
         panel.Size = new Size(127, 1);
         panel.TabIndex = nTabIndex;
         if (!bVisible)
            panel.Visible = false;
      }

      /// <summary>
      /// Places a 101x36 toolbar button at y=8, starting with its "off" image. TabStop is false, so
      /// Tab never reaches these buttons; they respond to the mouse only.
      /// </summary>
      private static void SetupToolButton(AppleButton button, string sName, Image imgOff, Image imgOn, int nLeft, int nTabIndex)
      {
         button.Cursor = Cursors.Hand;
         button.Image = imgOff;
         button.ImageOff = (Bitmap)imgOff;
         button.ImageOn = (Bitmap)imgOn;
         button.Location = new Point(nLeft, 8);
         button.Name = sName;
         button.Size = new Size(101, 36);
         button.TabIndex = nTabIndex;
         button.TabStop = false;
      }

      /// <summary>
      /// Builds the layout inside SuspendLayout/BeginInit and ResumeLayout/EndInit pairs, so no
      /// layout runs until every property is set. Menu links and toolbar buttons share handlers, so
      /// Scarica, Importa, Carica, Configura and Home act the same from either place.
      /// </summary>
      private void InitializeComponent()
      {
         components = new System.ComponentModel.Container();
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TSMainFrm));
         groupBox2 = new GroupBox();
         m_lblTitle = new Label();
         groupBox3 = new GroupBox();
         m_linkLibretto = new AppleLinkLabel(components);
         panel12 = new Panel();
         panel11 = new Panel();
         m_linkImpostazioni = new AppleLinkLabel(components);
         panel10 = new Panel();
         m_linkHome = new AppleLinkLabel(components);
         pictureBox2 = new PictureBox();
         panel9 = new Panel();
         panel8 = new Panel();
         panel7 = new Panel();
         panel6 = new Panel();
         panel5 = new Panel();
         panel4 = new Panel();
         panel3 = new Panel();
         panel2 = new Panel();
         panel1 = new Panel();
         appleLinkLabel8 = new AppleLinkLabel(components);
         m_linkGrafica = new AppleLinkLabel(components);
         m_linkCodici = new AppleLinkLabel(components);
         m_linkPregeo = new AppleLinkLabel(components);
         m_linkExport = new AppleLinkLabel(components);
         m_linkImport = new AppleLinkLabel(components);
         m_linkCarica = new AppleLinkLabel(components);
         m_linkScarica = new AppleLinkLabel(components);
         m_linkConfigura = new AppleLinkLabel(components);
         groupBox4 = new GroupBox();
         m_pnlMain = new Panel();
         saveFileDialog1 = new SaveFileDialog();
         pictureBox3 = new PictureBox();
         pictureBox1 = new PictureBox();
         appleButton1 = new AppleButton(components);
         m_pctExport = new AppleButton(components);
         m_pctImport = new AppleButton(components);
         m_pctCarica = new AppleButton(components);
         m_pctScarica = new AppleButton(components);
         m_pctConfigura = new AppleButton(components);
         groupBox2.SuspendLayout();
         groupBox3.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(pictureBox2)).BeginInit();
         groupBox4.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(pictureBox3)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(pictureBox1)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(appleButton1)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(m_pctExport)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(m_pctImport)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(m_pctCarica)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(m_pctScarica)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(m_pctConfigura)).BeginInit();
         SuspendLayout();

         // groupBox2
         groupBox2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
         groupBox2.BackColor = Color.White;
         groupBox2.Controls.Add(m_lblTitle);
         groupBox2.Location = new Point(12, 49);
         groupBox2.Name = "groupBox2";
         groupBox2.Size = new Size(945, 32);
         groupBox2.TabIndex = 1;
         groupBox2.TabStop = false;

         // m_lblTitle
         m_lblTitle.AutoSize = true;
         m_lblTitle.BackColor = Color.Transparent;
         m_lblTitle.Font = new Font("Lucida Sans Unicode", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
         m_lblTitle.ForeColor = Color.DimGray;
         m_lblTitle.Location = new Point(8, 10);
         m_lblTitle.Name = "m_lblTitle";
         m_lblTitle.Size = new Size(42, 16);
         m_lblTitle.TabIndex = 0;
         m_lblTitle.Text = "Home";

         // groupBox3
         groupBox3.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
         groupBox3.BackColor = Color.White;
         groupBox3.Controls.Add(m_linkLibretto);
         groupBox3.Controls.Add(panel12);
         groupBox3.Controls.Add(panel11);
         groupBox3.Controls.Add(m_linkImpostazioni);
         groupBox3.Controls.Add(panel10);
         groupBox3.Controls.Add(m_linkHome);
         groupBox3.Controls.Add(pictureBox2);
         groupBox3.Controls.Add(panel9);
         groupBox3.Controls.Add(panel8);
         groupBox3.Controls.Add(panel7);
         groupBox3.Controls.Add(panel6);
         groupBox3.Controls.Add(panel5);
         groupBox3.Controls.Add(panel4);
         groupBox3.Controls.Add(panel3);
         groupBox3.Controls.Add(panel2);
         groupBox3.Controls.Add(panel1);
         groupBox3.Controls.Add(appleLinkLabel8);
         groupBox3.Controls.Add(m_linkGrafica);
         groupBox3.Controls.Add(m_linkCodici);
         groupBox3.Controls.Add(m_linkPregeo);
         groupBox3.Controls.Add(m_linkExport);
         groupBox3.Controls.Add(m_linkImport);
         groupBox3.Controls.Add(m_linkCarica);
         groupBox3.Controls.Add(m_linkScarica);
         groupBox3.Controls.Add(m_linkConfigura);
         groupBox3.Location = new Point(12, 84);
         groupBox3.Name = "groupBox3";
         groupBox3.Size = new Size(147, 601);
         groupBox3.TabIndex = 2;
         groupBox3.TabStop = false;

         // m_linkLibretto
         SetupMenuLink(m_linkLibretto, "m_linkLibretto", "Libretto", 318, 129);
         m_linkLibretto.Click += new EventHandler(m_linkLibretto_Click);

         SetupSeparator(panel12, "panel12", 9, 341, 124, true);
         SetupSeparator(panel11, "panel11", 9, 422, 128, false);

         // m_linkImpostazioni
         SetupMenuLink(m_linkImpostazioni, "m_linkImpostazioni", "Impostazioni", 345, 127);
         m_linkImpostazioni.Click += new EventHandler(m_linkImpostazioni_Click);

         SetupSeparator(panel10, "panel10", 9, 179, 121, true);

         // m_linkHome
         SetupMenuLink(m_linkHome, "m_linkHome", "Home", 156, 120);
         m_linkHome.Click += new EventHandler(m_linkHome_Click);

         // pictureBox2
         pictureBox2.Image = ((Image)(resources.GetObject("pictureBox2.Image")));
         pictureBox2.Location = new Point(22, 23);
         pictureBox2.Name = "pictureBox2";
         pictureBox2.Size = new Size(98, 100);
         pictureBox2.SizeMode = PictureBoxSizeMode.Zoom;
         pictureBox2.TabIndex = 127;
         pictureBox2.TabStop = false;

         SetupSeparator(panel9, "panel9", 9, 576, 123, true);
         SetupSeparator(panel8, "panel8", 12, 449, 126, false);
         SetupSeparator(panel7, "panel7", 9, 395, 125, false);
         SetupSeparator(panel6, "panel6", 9, 368, 124, true);
         SetupSeparator(panel5, "panel5", 9, 314, 123, true);
         SetupSeparator(panel4, "panel4", 9, 287, 122, true);
         SetupSeparator(panel3, "panel3", 9, 260, 121, true);
         SetupSeparator(panel2, "panel2", 9, 233, 120, true);
         SetupSeparator(panel1, "panel1", 9, 206, 119, true);

         // appleLinkLabel8
         SetupMenuLink(appleLinkLabel8, "appleLinkLabel8", "     Esci", 553, 8);
         appleLinkLabel8.Image = ((Image)(resources.GetObject("appleLinkLabel8.Image")));
         appleLinkLabel8.ImageAlign = ContentAlignment.MiddleLeft;
         appleLinkLabel8.Click += new EventHandler(appleLinkLabel8_Click);

         // m_linkGrafica
         SetupMenuLink(m_linkGrafica, "m_linkGrafica", "Grafica", 426, 7);
         m_linkGrafica.Visible = false;

         // m_linkCodici
         SetupMenuLink(m_linkCodici, "m_linkCodici", "Codici Rilievo", 399, 6);
         m_linkCodici.Visible = false;

         // m_linkPregeo
         SetupMenuLink(m_linkPregeo, "m_linkPregeo", "Salva File Pregeo", 372, 5);
         m_linkPregeo.Visible = false;
         m_linkPregeo.Click += new EventHandler(m_linkPregeo_Click);

         // m_linkExport
         SetupMenuLink(m_linkExport, "m_linkExport", "Esporta", 291, 4);
         m_linkExport.Click += new EventHandler(m_linkExport_Click);

         // m_linkImport
         SetupMenuLink(m_linkImport, "m_linkImport", "Importa", 264, 3);
         m_linkImport.Click += new EventHandler(m_pctImport_Click);

         // m_linkCarica
         SetupMenuLink(m_linkCarica, "m_linkCarica", "Carica", 237, 2);
         m_linkCarica.Click += new EventHandler(m_linkCarica_Click);

         // m_linkScarica
         SetupMenuLink(m_linkScarica, "m_linkScarica", "Scarica", 210, 1);
         m_linkScarica.Click += new EventHandler(m_pctScarica_Click);

         // m_linkConfigura
         SetupMenuLink(m_linkConfigura, "m_linkConfigura", "Configura", 183, 0);
         m_linkConfigura.Click += new EventHandler(m_pctConfigura_Click);

         // groupBox4
         groupBox4.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
         groupBox4.BackColor = Color.White;
         groupBox4.Controls.Add(m_pnlMain);
         groupBox4.Location = new Point(169, 84);
         groupBox4.Name = "groupBox4";
         groupBox4.Size = new Size(788, 601);
         groupBox4.TabIndex = 3;
         groupBox4.TabStop = false;

         // m_pnlMain
         m_pnlMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
         m_pnlMain.Location = new Point(3, 10);
         m_pnlMain.Name = "m_pnlMain";
         m_pnlMain.RightToLeft = RightToLeft.Yes;
         m_pnlMain.Size = new Size(782, 586);
         m_pnlMain.TabIndex = 0;

         // saveFileDialog1
         saveFileDialog1.Filter = "File Pregeo|*.dat";

         // pictureBox3
         pictureBox3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
         pictureBox3.Image = Interfaces.Properties.Resources.button_empty;
         pictureBox3.Location = new Point(623, 8);
         pictureBox3.Name = "pictureBox3";
         pictureBox3.Size = new Size(334, 36);
         pictureBox3.SizeMode = PictureBoxSizeMode.StretchImage;
         pictureBox3.TabIndex = 0;
         pictureBox3.TabStop = false;

         // pictureBox1
         pictureBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
         pictureBox1.BackColor = SystemColors.ButtonShadow;
         pictureBox1.Image = ((Image)(resources.GetObject("pictureBox1.Image")));
         pictureBox1.Location = new Point(12, 8);
         pictureBox1.Name = "pictureBox1";
         pictureBox1.Size = new Size(945, 36);
         pictureBox1.TabIndex = 4;
         pictureBox1.TabStop = false;

         // appleButton1
         SetupToolButton(appleButton1, "appleButton1", Interfaces.Properties.Resources.HomeOff, Interfaces.Properties.Resources.HomeOn, 12, 9);
         appleButton1.Click += new EventHandler(m_linkHome_Click);

         // m_pctExport
         SetupToolButton(m_pctExport, "m_pctExport", Interfaces.Properties.Resources.EsportaOff, Interfaces.Properties.Resources.EsportaOn, 522, 8);
         m_pctExport.Click += new EventHandler(m_linkExport_Click);

         // m_pctImport
         SetupToolButton(m_pctImport, "m_pctImport", Interfaces.Properties.Resources.ImportaOff, Interfaces.Properties.Resources.ImportaOn, 420, 7);
         m_pctImport.Click += new EventHandler(m_pctImport_Click);

         // m_pctCarica
         SetupToolButton(m_pctCarica, "m_pctCarica", Interfaces.Properties.Resources.CaricaOff, Interfaces.Properties.Resources.CaricaOn, 318, 6);
         m_pctCarica.Click += new EventHandler(m_linkCarica_Click);

         // m_pctScarica
         SetupToolButton(m_pctScarica, "m_pctScarica", Interfaces.Properties.Resources.ScaricaOff, Interfaces.Properties.Resources.ScaricaOn, 216, 5);
         m_pctScarica.Click += new EventHandler(m_pctScarica_Click);

         // m_pctConfigura
         SetupToolButton(m_pctConfigura, "m_pctConfigura", Interfaces.Properties.Resources.btnConfiguraOff, Interfaces.Properties.Resources.btnConfiguraOn, 114, 0);
         m_pctConfigura.Click += new EventHandler(m_pctConfigura_Click);

         // TSMainFrm
         AutoScaleDimensions = new SizeF(6F, 13F);
         AutoScaleMode = AutoScaleMode.Font;
         BackColor = Color.White;
         ClientSize = new Size(968, 695);
         Controls.Add(pictureBox3);
         Controls.Add(appleButton1);
         Controls.Add(m_pctExport);
         Controls.Add(m_pctImport);
         Controls.Add(m_pctCarica);
         Controls.Add(m_pctScarica);
         Controls.Add(m_pctConfigura);
         Controls.Add(pictureBox1);
         Controls.Add(groupBox4);
         Controls.Add(groupBox3);
         Controls.Add(groupBox2);
         Icon = ((Icon)(resources.GetObject("$this.Icon")));
         MinimizeBox = false;
         MinimumSize = new Size(800, 600);
         Name = "TSMainFrm";
         StartPosition = FormStartPosition.CenterScreen;
         Text = "Importazione Dati da Stazione Totale";
         WindowState = FormWindowState.Maximized;
         Load += new EventHandler(Form1_Load);
         groupBox2.ResumeLayout(false);
         groupBox2.PerformLayout();
         groupBox3.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(pictureBox2)).EndInit();
         groupBox4.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(pictureBox3)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(pictureBox1)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(appleButton1)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(m_pctExport)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(m_pctImport)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(m_pctCarica)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(m_pctScarica)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(m_pctConfigura)).EndInit();
         ResumeLayout(false);
      }

      /// <summary>
      /// Removes the highlight from the Home, Configura, Scarica and Importa links and hides all
      /// three panels. Callers must then show exactly one panel themselves, or the content area
      /// stays empty.
      /// </summary>
      public void HideControls()
      {
         m_linkHome.BackColor = m_cColorDisable;
         m_linkConfigura.BackColor = m_cColorDisable;
         m_linkScarica.BackColor = m_cColorDisable;
         m_linkImport.BackColor = m_cColorDisable;
         m_cHomePnl.Visible = false;
         m_cLibrettoPnl.Visible = false;
         m_cGestProfili.Visible = false;
         m_cFilePnl.Visible = false;
         m_cCadPnl.Visible = false;
      }

      /// <summary>
      /// Runs after the constructor, so this 300,300 position replaces the one set there. With
      /// FormType 1 the download and import commands are disabled in both the toolbar and the menu,
      /// and the upload dialog opens modally before the window finishes loading.
      /// </summary>
      private void Form1_Load(object sender, EventArgs e)
      {
         this.Left = 300;
         this.Top = 300;

         if (FormType == 1)
         {
            m_pctScarica.Enabled = false;
            m_pctImport.Enabled = false;
            m_linkScarica.Enabled = false;
            m_linkImport.Enabled = false;

            using TSCommExpDlg dlg = new TSCommExpDlg();
            dlg.ShowDialog(this);
         }
      }

      private void m_pctConfigura_Click(object sender, System.EventArgs e)
      {
         Configura();
      }

      /// <summary>
      /// Returns true only when the user confirms the dialog. The new profile is then added, the
      /// archive saved and the profile stored as current, in that order, so the saved archive
      /// already holds it. On Cancel nothing is stored.
      /// </summary>
      public bool CreateProfile()
      {
         TSProfile pProfile = new TSProfile(true);
         using TSProfileDlg ProfileDlg = new TSProfileDlg(pProfile);
         if (ProfileDlg.ShowDialog(this) == DialogResult.Cancel)
            return false;

         Program.ArchiveManager.Profiles.Add(pProfile);
         Program.ArchiveManager.SaveArchive();
         Program.ArchiveManager.SaveProfileCorrente(pProfile);
         return true;
      }

      /// <summary>
      /// Initialize fills the profile panel first. When the archive holds no profiles, the same
      /// creation steps as CreateProfile run, and Initialize is called again so the new profile
      /// appears. If the user cancels, the panel stays empty.
      /// </summary>
      public void Configura()
      {
         HideControls();
         m_cGestProfili.Visible = true;
         m_linkConfigura.BackColor = m_cColorEnable;
         m_lblTitle.Text = "Configurazione";

         m_cGestProfili.Initialize();

         if (Program.ArchiveManager.Profiles.Count == 0)
         {
            TSProfile pProfile = new TSProfile(true);
            using TSProfileDlg ProfileDlg = new TSProfileDlg(pProfile);
            if (ProfileDlg.ShowDialog(this) == DialogResult.Cancel)
               return;

            Program.ArchiveManager.Profiles.Add(pProfile);
            Program.ArchiveManager.SaveArchive();
            Program.ArchiveManager.SaveProfileCorrente(pProfile);

            m_cGestProfili.Initialize();
         }

      }

      /// <summary>
      /// The warning appears only when data already exists; answering No leaves everything
      /// unchanged. The panel is reset and switched to tab 0 before the modal communication dialog
      /// opens. ExtractPoints runs once the dialog closes, whatever its result.
      /// </summary>
      private void m_pctScarica_Click(object sender, System.EventArgs e)
      {
         // Attenzione, il lavoro precedentemente caricato viene cancellato
         if ((Program.Libretto.Count > 0) || (Program.Coordinate.Count > 0))
         {
            if (MessageBox.Show("Attenzione il lavoro importato precedentemente verrà eliminato. Continuare?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) 
                == DialogResult.No)
               return;
         }

         HideControls();
         m_cLibrettoPnl.Initialize();

         m_cLibrettoPnl.Visible = true;
         m_linkScarica.BackColor = m_cColorEnable;
         m_lblTitle.Text = "Scarica";

         m_cLibrettoPnl.SetTabPage(0);
         
         using TSCommunicationDlg CommunicationDlg = new TSCommunicationDlg(true);
         DialogResult eRes = CommunicationDlg.ShowDialog(this);

         // file scelto con "carica file": viene importato con lo strumento del profilo
         if (eRes == DialogResult.Ignore)
         {
            TSProfile cProfile;
            if (TSStrumentiMng.GetCurrentProfile(out cProfile))
               m_cLibrettoPnl.ImportFile(CommunicationDlg.FilePath, cProfile.Strumento);
            return;
         }

         m_cFilePnl.Initialize(CommunicationDlg.Data);
         m_cLibrettoPnl.ExtractPoints();
      }

      /// <summary>
      /// Shows the home panel again; it has no data checks.
      /// </summary>
      private void m_linkHome_Click(object sender, System.EventArgs e)
      {
         HideControls();

         m_cHomePnl.Visible = true;
         m_linkHome.BackColor = m_cColorEnable;
         m_lblTitle.Text = "Home";
      }

      /// <summary>
      /// Closes the main form.
      /// </summary>
      private void appleLinkLabel8_Click(object sender, System.EventArgs e)
      {
         Close();
      }

      /// <summary>
      /// The panel is reset and shown before the file dialog opens, so cancelling leaves it reset
      /// with the title unchanged. Passing false opens the dialog in import mode, and the chosen
      /// file and instrument go straight to ImportFile.
      /// </summary>
      private void m_pctImport_Click(object sender, EventArgs e)
      {
         // Attenzione, il lavoro precedentemente caricato viene cancellato
         if ((Program.Libretto.Count > 0) || (Program.Coordinate.Count > 0))
         {
            if (MessageBox.Show("Attenzione il lavoro importato precedentemente verrà eliminato. Continuare?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) 
                == DialogResult.No)
               return;
         }

         HideControls();
         m_cLibrettoPnl.Initialize();
         m_cLibrettoPnl.Visible = true;
         m_linkImport.BackColor = m_cColorEnable;

         using TSImportFileDlg FileDlg = new TSImportFileDlg(false);
         if (FileDlg.ShowDialog(this) == DialogResult.Cancel)
            return;

         string sFileName = FileDlg.FilePath;
         TSStrumento pStrumentoSel = FileDlg.StrumentoSel;

         m_lblTitle.Text = "Importazione File: " + sFileName;
         m_cLibrettoPnl.ImportFile(sFileName, pStrumentoSel);
      }

      /// <summary>
      /// Opens the settings dialog modally; the visible panel and title stay as they were.
      /// </summary>
      private void m_linkImpostazioni_Click(object sender, System.EventArgs e)
      {
         using TSImpostazioniDlg ImpostazioniDlg = new TSImpostazioniDlg();
         ImpostazioniDlg.ShowDialog(this);
      }

     
      /// <summary>
      /// Null is tested before Count, so a missing list shows the same message as an empty one.
      /// </summary>
      private void m_linkCarica_Click(object sender, System.EventArgs e)
      {
         if ((Program.Coordinate == null) || (Program.Coordinate.Count == 0))
         {
            MessageBox.Show("Attenzione nessuna coordinata trovata!");
            return;
         }

         using TSCommExpDlg dlg = new TSCommExpDlg();
         dlg.ShowDialog(this);
      }

      /// <summary>
      /// Passing true opens the shared file dialog in export mode. The export itself is left to the
      /// instrument the user picks, and a false return only shows a message; the visible panel does
      /// not change.
      /// </summary>
      private void m_linkExport_Click(object sender, EventArgs e)
      {
         if ((Program.Coordinate == null) || (Program.Coordinate.Count == 0))
         {
            MessageBox.Show("Attenzione nessuna coordinata trovata!");
            return;
         }

         using TSImportFileDlg FileDlg = new TSImportFileDlg(true);
         if (FileDlg.ShowDialog(this) == DialogResult.Cancel)
            return;

         string sFileName = FileDlg.FilePath;
         TSStrumento pStrumentoSel = FileDlg.StrumentoSel;

         m_lblTitle.Text = "Esportazione File: " + sFileName;

         // Viene direttamente chiamato il metodo dello strumento selezionato
         bool bRet = pStrumentoSel.ExportDataByFormat(sFileName);
         if (!bRet)
         {
            MessageBox.Show("Impossibile esportare il formato selezionato.");
         }
      }

      /// <summary>
      /// Only Program.Libretto's count is checked, not null. The save dialog offers *.dat files,
      /// and the chosen path goes to TSPregeoMng.ExportPregeo.
      /// </summary>
      private void m_linkPregeo_Click(object sender, EventArgs e)
      {
         if (Program.Libretto.Count == 0)
         {
            MessageBox.Show("Attenzione nessun Libretto trovato!");
            return;
         }

         if (saveFileDialog1.ShowDialog() == DialogResult.Cancel)
            return;

         TSPregeoMng.ExportPregeo(saveFileDialog1.FileName);
      }

      /// <summary>
      /// Shows the stored data without refilling the coordinate grid, passing -1 as the tab index.
      /// </summary>
      private void m_linkLibretto_Click(object sender, EventArgs e)
      {
         ViewLibretto(false, -1);
      }

      /// <summary>
      /// Public, so other code can pass true to refill the coordinate grid from Program.Coordinate
      /// before tab nIndex is selected. Unlike the other handlers, no menu link is highlighted
      /// here.
      /// </summary>
      public void ViewLibretto(bool bFillCoord, int nIndex)
      {
         HideControls();

         m_cLibrettoPnl.Visible = true;
         m_lblTitle.Text = "File scaricato, Libretto e Coordinate";

         if (bFillCoord == true)
            m_cLibrettoPnl.FillGrigliaCoordinate( Program.Coordinate );

         m_cLibrettoPnl.SetTabPage(nIndex);
      }
   
      /// <summary>
      /// Mostra il pannello con il testo ricevuto o aperto.
      /// </summary>
      public void ViewFile()
      {
         HideControls();

         m_cFilePnl.Visible = true;
         m_lblTitle.Text = "File";
      }

      /// <summary>
      /// Mostra il pannello grafico con il disegno del libretto.
      /// </summary>
      public void ViewGrafica()
      {
         HideControls();

         m_cCadPnl.Visible = true;
         m_lblTitle.Text = "Grafica";
      }
   }
}
