namespace Melbelix {
    public partial class AnpGoogleEarthLibrettoDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Button m_btnGo;
            System.Windows.Forms.Button m_btnSearchPF;
            System.Windows.Forms.Button m_btnInsertPoint;
            System.Windows.Forms.Button m_btnOk;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnpGoogleEarthLibrettoDlg));
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Libretto");
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.salvaKmlToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.esciToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.opzioniToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mnuStatusBar = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mnuGrid = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mnuAtmosph = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mnuNavigation = new System.Windows.Forms.ToolStripMenuItem();
            this.layersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mnuTerr = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mnuRoad = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mnuBuild = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mnuBorder = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_mnuFindInGoogle = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mnuAssCoordinatw = new System.Windows.Forms.ToolStripMenuItem();
            this.m_mnuModify = new System.Windows.Forms.ToolStripMenuItem();
            this.eliminaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.panel2 = new System.Windows.Forms.Panel();
            this.m_pnlSearch = new Melbelix.GradientPanel();
            this.label8 = new System.Windows.Forms.Label();
            this.m_txtLocation = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.m_pnlGoogle = new Melbelix.GradientPanel();
            this.webBrowserGe = new System.Windows.Forms.WebBrowser();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.panel1 = new Melbelix.GradientPanel();
            this.m_pnlInsertPoint = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            m_btnSearchPF = new System.Windows.Forms.Button();
            this.m_lvPoints = new System.Windows.Forms.ListView();
            this.columnHeader14 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader5 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.label6 = new System.Windows.Forms.Label();
            m_btnInsertPoint = new System.Windows.Forms.Button();
            this.m_txtLongitude = new System.Windows.Forms.TextBox();
            this.m_txtLatitude = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_txtName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_tvLibretto = new System.Windows.Forms.TreeView();
            m_btnOk = new System.Windows.Forms.Button();
            this.m_txtDescription = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.m_cMenuGps = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            m_btnGo = new System.Windows.Forms.Button();
            this.menuStrip1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.m_pnlSearch.SuspendLayout();
            this.m_pnlGoogle.SuspendLayout();
            this.panel1.SuspendLayout();
            this.m_pnlInsertPoint.SuspendLayout();
            this.m_cMenuGps.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_btnGo
            // 
            m_btnGo.Anchor = System.Windows.Forms.AnchorStyles.Right;
            m_btnGo.BackColor = System.Drawing.Color.DarkGray;
            m_btnGo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            m_btnGo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(129)))), ((int)(((byte)(177)))));
            m_btnGo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            m_btnGo.Location = new System.Drawing.Point(617, 6);
            m_btnGo.Name = "m_btnGo";
            m_btnGo.Size = new System.Drawing.Size(55, 23);
            m_btnGo.TabIndex = 1;
            m_btnGo.Text = "Vai";
            m_btnGo.UseVisualStyleBackColor = true;
            m_btnGo.Click += new System.EventHandler(this.button1_Click);
            // 
            // m_btnSearchPF
            // 
            m_btnSearchPF.BackColor = System.Drawing.Color.DarkGray;
            m_btnSearchPF.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            m_btnSearchPF.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(129)))), ((int)(((byte)(177)))));
            m_btnSearchPF.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            m_btnSearchPF.Location = new System.Drawing.Point(32, 85);
            m_btnSearchPF.Name = "m_btnSearchPF";
            m_btnSearchPF.Size = new System.Drawing.Size(125, 23);
            m_btnSearchPF.TabIndex = 290;
            m_btnSearchPF.Text = "Ricarica PF dalla TAF";
            m_btnSearchPF.UseVisualStyleBackColor = true;
            m_btnSearchPF.Click += new System.EventHandler(this.m_btnSearchPF_Click);
            // 
            // m_btnInsertPoint
            // 
            m_btnInsertPoint.BackColor = System.Drawing.Color.DarkGray;
            m_btnInsertPoint.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            m_btnInsertPoint.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(129)))), ((int)(((byte)(177)))));
            m_btnInsertPoint.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            m_btnInsertPoint.Location = new System.Drawing.Point(163, 85);
            m_btnInsertPoint.Name = "m_btnInsertPoint";
            m_btnInsertPoint.Size = new System.Drawing.Size(95, 23);
            m_btnInsertPoint.TabIndex = 289;
            m_btnInsertPoint.Text = "Registra Punto";
            m_btnInsertPoint.UseVisualStyleBackColor = true;
            m_btnInsertPoint.Click += new System.EventHandler(this.m_btnInsertPoint_Click);
            // 
            // m_btnOk
            // 
            m_btnOk.BackColor = System.Drawing.Color.DarkGray;
            m_btnOk.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            m_btnOk.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(84)))), ((int)(((byte)(129)))), ((int)(((byte)(177)))));
            m_btnOk.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            m_btnOk.Location = new System.Drawing.Point(136, 483);
            m_btnOk.Name = "m_btnOk";
            m_btnOk.Size = new System.Drawing.Size(124, 23);
            m_btnOk.TabIndex = 5;
            m_btnOk.Text = "Visualizza Libretto >>";
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
            this.menuStrip1.Font = new System.Drawing.Font("Lucida Sans Unicode", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.opzioniToolStripMenuItem,
            this.layersToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.menuStrip1.Size = new System.Drawing.Size(978, 24);
            this.menuStrip1.TabIndex = 253;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.salvaKmlToolStripMenuItem,
            this.esciToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // salvaKmlToolStripMenuItem
            // 
            this.salvaKmlToolStripMenuItem.Name = "salvaKmlToolStripMenuItem";
            this.salvaKmlToolStripMenuItem.Size = new System.Drawing.Size(125, 22);
            this.salvaKmlToolStripMenuItem.Text = "Salva Kml";
            this.salvaKmlToolStripMenuItem.Click += new System.EventHandler(this.salvaKmlToolStripMenuItem_Click);
            // 
            // esciToolStripMenuItem
            // 
            this.esciToolStripMenuItem.Name = "esciToolStripMenuItem";
            this.esciToolStripMenuItem.Size = new System.Drawing.Size(125, 22);
            this.esciToolStripMenuItem.Text = "Esci";
            this.esciToolStripMenuItem.Click += new System.EventHandler(this.esciToolStripMenuItem_Click);
            // 
            // opzioniToolStripMenuItem
            // 
            this.opzioniToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuStatusBar,
            this.m_mnuGrid,
            this.m_mnuAtmosph,
            this.m_mnuNavigation});
            this.opzioniToolStripMenuItem.Name = "opzioniToolStripMenuItem";
            this.opzioniToolStripMenuItem.Size = new System.Drawing.Size(61, 20);
            this.opzioniToolStripMenuItem.Text = "Opzioni";
            // 
            // m_mnuStatusBar
            // 
            this.m_mnuStatusBar.Checked = true;
            this.m_mnuStatusBar.CheckOnClick = true;
            this.m_mnuStatusBar.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_mnuStatusBar.Name = "m_mnuStatusBar";
            this.m_mnuStatusBar.Size = new System.Drawing.Size(145, 22);
            this.m_mnuStatusBar.Text = "Barra di Stato";
            this.m_mnuStatusBar.CheckStateChanged += new System.EventHandler(this.m_mnuStatusBar_CheckStateChanged);
            // 
            // m_mnuGrid
            // 
            this.m_mnuGrid.CheckOnClick = true;
            this.m_mnuGrid.Name = "m_mnuGrid";
            this.m_mnuGrid.Size = new System.Drawing.Size(145, 22);
            this.m_mnuGrid.Text = "Griglia";
            this.m_mnuGrid.CheckStateChanged += new System.EventHandler(this.m_mnuGrid_CheckStateChanged);
            // 
            // m_mnuAtmosph
            // 
            this.m_mnuAtmosph.Checked = true;
            this.m_mnuAtmosph.CheckOnClick = true;
            this.m_mnuAtmosph.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_mnuAtmosph.Name = "m_mnuAtmosph";
            this.m_mnuAtmosph.Size = new System.Drawing.Size(145, 22);
            this.m_mnuAtmosph.Text = "Atmosfera";
            this.m_mnuAtmosph.CheckStateChanged += new System.EventHandler(this.m_mnuAtmosph_CheckStateChanged);
            // 
            // m_mnuNavigation
            // 
            this.m_mnuNavigation.Checked = true;
            this.m_mnuNavigation.CheckOnClick = true;
            this.m_mnuNavigation.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_mnuNavigation.Name = "m_mnuNavigation";
            this.m_mnuNavigation.Size = new System.Drawing.Size(145, 22);
            this.m_mnuNavigation.Text = "Navigazione";
            this.m_mnuNavigation.CheckStateChanged += new System.EventHandler(this.m_mnuNavigation_CheckStateChanged);
            // 
            // layersToolStripMenuItem
            // 
            this.layersToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuTerr,
            this.m_mnuRoad,
            this.m_mnuBuild,
            this.m_mnuBorder});
            this.layersToolStripMenuItem.Name = "layersToolStripMenuItem";
            this.layersToolStripMenuItem.Size = new System.Drawing.Size(54, 20);
            this.layersToolStripMenuItem.Text = "Layers";
            // 
            // m_mnuTerr
            // 
            this.m_mnuTerr.Checked = true;
            this.m_mnuTerr.CheckOnClick = true;
            this.m_mnuTerr.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_mnuTerr.Name = "m_mnuTerr";
            this.m_mnuTerr.Size = new System.Drawing.Size(178, 22);
            this.m_mnuTerr.Text = "Terreno";
            this.m_mnuTerr.CheckStateChanged += new System.EventHandler(this.m_mnuTerr_CheckStateChanged);
            // 
            // m_mnuRoad
            // 
            this.m_mnuRoad.Checked = true;
            this.m_mnuRoad.CheckOnClick = true;
            this.m_mnuRoad.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_mnuRoad.Name = "m_mnuRoad";
            this.m_mnuRoad.Size = new System.Drawing.Size(178, 22);
            this.m_mnuRoad.Text = "Strade";
            this.m_mnuRoad.CheckStateChanged += new System.EventHandler(this.m_mnuRoad_CheckStateChanged);
            // 
            // m_mnuBuild
            // 
            this.m_mnuBuild.CheckOnClick = true;
            this.m_mnuBuild.Name = "m_mnuBuild";
            this.m_mnuBuild.Size = new System.Drawing.Size(178, 22);
            this.m_mnuBuild.Text = "Edifici";
            this.m_mnuBuild.CheckStateChanged += new System.EventHandler(this.m_mnuBuild_CheckStateChanged);
            // 
            // m_mnuBorder
            // 
            this.m_mnuBorder.Checked = true;
            this.m_mnuBorder.CheckOnClick = true;
            this.m_mnuBorder.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_mnuBorder.Name = "m_mnuBorder";
            this.m_mnuBorder.Size = new System.Drawing.Size(178, 22);
            this.m_mnuBorder.Text = "Confini ed Etichette";
            this.m_mnuBorder.CheckStateChanged += new System.EventHandler(this.m_mnuBorder_CheckStateChanged);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mnuFindInGoogle,
            this.m_mnuAssCoordinatw,
            this.m_mnuModify,
            this.eliminaToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(240, 92);
            // 
            // m_mnuFindInGoogle
            // 
            this.m_mnuFindInGoogle.Name = "m_mnuFindInGoogle";
            this.m_mnuFindInGoogle.Size = new System.Drawing.Size(239, 22);
            this.m_mnuFindInGoogle.Text = "Trova in Google Earth";
            this.m_mnuFindInGoogle.Click += new System.EventHandler(this.m_mnuFindInGoogle_Click);
            // 
            // m_mnuAssCoordinatw
            // 
            this.m_mnuAssCoordinatw.Name = "m_mnuAssCoordinatw";
            this.m_mnuAssCoordinatw.Size = new System.Drawing.Size(239, 22);
            this.m_mnuAssCoordinatw.Text = "Assegna coordinate selezionate";
            this.m_mnuAssCoordinatw.Click += new System.EventHandler(this.m_mnuAssCoordinatw_Click);
            // 
            // m_mnuModify
            // 
            this.m_mnuModify.Name = "m_mnuModify";
            this.m_mnuModify.Size = new System.Drawing.Size(239, 22);
            this.m_mnuModify.Text = "Modifica";
            this.m_mnuModify.Click += new System.EventHandler(this.m_mnuModify_Click);
            // 
            // eliminaToolStripMenuItem
            // 
            this.eliminaToolStripMenuItem.Name = "eliminaToolStripMenuItem";
            this.eliminaToolStripMenuItem.Size = new System.Drawing.Size(239, 22);
            this.eliminaToolStripMenuItem.Text = "Elimina";
            this.eliminaToolStripMenuItem.Click += new System.EventHandler(this.eliminaToolStripMenuItem_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "statio2_16x16.BMP");
            this.imageList1.Images.SetKeyName(1, "epiphany-bookmarks_16x16.png");
            this.imageList1.Images.SetKeyName(2, "point16x16.BMP");
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.Controls.Add(this.m_pnlSearch);
            this.panel2.Controls.Add(this.m_pnlGoogle);
            this.panel2.Location = new System.Drawing.Point(279, 25);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(699, 681);
            this.panel2.TabIndex = 281;
            this.panel2.MouseEnter += new System.EventHandler(this.panel2_MouseEnter);
            // 
            // m_pnlSearch
            // 
            this.m_pnlSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_pnlSearch.BackColor = System.Drawing.Color.Gainsboro;
            this.m_pnlSearch.BorderColor = System.Drawing.Color.DarkGray;
            this.m_pnlSearch.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_pnlSearch.BorderWidth = 1;
            this.m_pnlSearch.ColorA = System.Drawing.Color.WhiteSmoke;
            this.m_pnlSearch.ColorB = System.Drawing.Color.White;
            this.m_pnlSearch.Controls.Add(m_btnGo);
            this.m_pnlSearch.Controls.Add(this.label8);
            this.m_pnlSearch.Controls.Add(this.m_txtLocation);
            this.m_pnlSearch.Controls.Add(this.label4);
            this.m_pnlSearch.Location = new System.Drawing.Point(8, 9);
            this.m_pnlSearch.Name = "m_pnlSearch";
            this.m_pnlSearch.Size = new System.Drawing.Size(680, 36);
            this.m_pnlSearch.TabIndex = 282;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.BackColor = System.Drawing.Color.Transparent;
            this.label8.Font = new System.Drawing.Font("Lucida Sans Unicode", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label8.ForeColor = System.Drawing.Color.DimGray;
            this.label8.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label8.Location = new System.Drawing.Point(3, 7);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(69, 18);
            this.label8.TabIndex = 279;
            this.label8.Text = "Località:";
            // 
            // m_txtLocation
            // 
            this.m_txtLocation.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.m_txtLocation.Location = new System.Drawing.Point(379, 7);
            this.m_txtLocation.Name = "m_txtLocation";
            this.m_txtLocation.Size = new System.Drawing.Size(232, 20);
            this.m_txtLocation.TabIndex = 0;
            this.m_txtLocation.TextChanged += new System.EventHandler(this.m_txtLocation_TextChanged);
            this.m_txtLocation.KeyUp += new System.Windows.Forms.KeyEventHandler(this.m_txtLocation_KeyUp);
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Font = new System.Drawing.Font("Lucida Sans Unicode", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label4.Location = new System.Drawing.Point(90, 9);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(277, 15);
            this.label4.TabIndex = 276;
            this.label4.Text = "Ad es. New York oppure 40°45\'15.81 -73°59\'11.27";
            // 
            // m_pnlGoogle
            // 
            this.m_pnlGoogle.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_pnlGoogle.BorderColor = System.Drawing.Color.DarkGray;
            this.m_pnlGoogle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_pnlGoogle.BorderWidth = 1;
            this.m_pnlGoogle.ColorA = System.Drawing.Color.White;
            this.m_pnlGoogle.ColorB = System.Drawing.Color.White;
            this.m_pnlGoogle.Controls.Add(this.webBrowserGe);
            this.m_pnlGoogle.Location = new System.Drawing.Point(8, 51);
            this.m_pnlGoogle.Name = "m_pnlGoogle";
            this.m_pnlGoogle.Size = new System.Drawing.Size(680, 620);
            this.m_pnlGoogle.TabIndex = 194;
            // 
            // webBrowserGe
            // 
            this.webBrowserGe.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowserGe.Location = new System.Drawing.Point(0, 0);
            this.webBrowserGe.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowserGe.Name = "webBrowserGe";
            this.webBrowserGe.Size = new System.Drawing.Size(678, 618);
            this.webBrowserGe.TabIndex = 0;
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.Filter = "Kml files|*.kml";
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.panel1.BorderColor = System.Drawing.Color.DarkGray;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.BorderWidth = 1;
            this.panel1.ColorA = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
            this.panel1.ColorB = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.m_pnlInsertPoint);
            this.panel1.Controls.Add(this.m_tvLibretto);
            this.panel1.Controls.Add(this.m_txtDescription);
            this.panel1.Controls.Add(this.label7);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(m_btnOk);
            this.panel1.Location = new System.Drawing.Point(9, 34);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(269, 662);
            this.panel1.TabIndex = 193;
            this.panel1.MouseEnter += new System.EventHandler(this.panel1_MouseEnter);
            // 
            // m_pnlInsertPoint
            // 
            this.m_pnlInsertPoint.BackColor = System.Drawing.Color.Transparent;
            this.m_pnlInsertPoint.Controls.Add(this.label2);
            this.m_pnlInsertPoint.Controls.Add(m_btnSearchPF);
            this.m_pnlInsertPoint.Controls.Add(this.m_lvPoints);
            this.m_pnlInsertPoint.Controls.Add(this.label6);
            this.m_pnlInsertPoint.Controls.Add(m_btnInsertPoint);
            this.m_pnlInsertPoint.Controls.Add(this.m_txtLongitude);
            this.m_pnlInsertPoint.Controls.Add(this.m_txtLatitude);
            this.m_pnlInsertPoint.Controls.Add(this.label3);
            this.m_pnlInsertPoint.Controls.Add(this.m_txtName);
            this.m_pnlInsertPoint.Controls.Add(this.label1);
            this.m_pnlInsertPoint.Location = new System.Drawing.Point(2, 255);
            this.m_pnlInsertPoint.Name = "m_pnlInsertPoint";
            this.m_pnlInsertPoint.Size = new System.Drawing.Size(261, 226);
            this.m_pnlInsertPoint.TabIndex = 291;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("Lucida Sans Unicode", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(6, 7);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(78, 16);
            this.label2.TabIndex = 287;
            this.label2.Text = "Punto Selez.";
            // 
            // m_lvPoints
            // 
            this.m_lvPoints.BackColor = System.Drawing.Color.White;
            this.m_lvPoints.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader14,
            this.columnHeader5});
            this.m_lvPoints.ContextMenuStrip = this.contextMenuStrip1;
            this.m_lvPoints.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lvPoints.FullRowSelect = true;
            this.m_lvPoints.GridLines = true;
            this.m_lvPoints.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.m_lvPoints.Location = new System.Drawing.Point(5, 134);
            this.m_lvPoints.MultiSelect = false;
            this.m_lvPoints.Name = "m_lvPoints";
            this.m_lvPoints.Size = new System.Drawing.Size(253, 88);
            this.m_lvPoints.TabIndex = 258;
            this.m_lvPoints.UseCompatibleStateImageBehavior = false;
            this.m_lvPoints.View = System.Windows.Forms.View.Details;
            this.m_lvPoints.DoubleClick += new System.EventHandler(this.m_lvPoints_DoubleClick);
            this.m_lvPoints.KeyUp += new System.Windows.Forms.KeyEventHandler(this.m_lvPoints_KeyUp);
            // 
            // columnHeader14
            // 
            this.columnHeader14.Text = "Nome";
            this.columnHeader14.Width = 92;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Latitudine e Longitudine";
            this.columnHeader5.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeader5.Width = 137;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Font = new System.Drawing.Font("Lucida Sans Unicode", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new System.Drawing.Point(6, 112);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(135, 16);
            this.label6.TabIndex = 288;
            this.label6.Text = "Punti di appoggio GPS";
            // 
            // m_txtLatitude
            // 
            this.m_txtLatitude.BackColor = System.Drawing.Color.White;
            this.m_txtLatitude.Location = new System.Drawing.Point(85, 33);
            this.m_txtLatitude.Name = "m_txtLatitude";
            this.m_txtLatitude.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.m_txtLatitude.Size = new System.Drawing.Size(173, 20);
            this.m_txtLatitude.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Lucida Sans Unicode", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(6, 34);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(64, 16);
            this.label1.TabIndex = 265;
            this.label1.Text = "Latitudine";
            // 
            // m_txtLongitude
            // 
            this.m_txtLongitude.BackColor = System.Drawing.Color.White;
            this.m_txtLongitude.Location = new System.Drawing.Point(85, 59);
            this.m_txtLongitude.Name = "m_txtLongitude";
            this.m_txtLongitude.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.m_txtLongitude.Size = new System.Drawing.Size(173, 20);
            this.m_txtLongitude.TabIndex = 3;
            // 
            // m_txtName
            // 
            this.m_txtName.BackColor = System.Drawing.Color.White;
            this.m_txtName.Location = new System.Drawing.Point(85, 6);
            this.m_txtName.Name = "m_txtName";
            this.m_txtName.ReadOnly = true;
            this.m_txtName.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.m_txtName.Size = new System.Drawing.Size(173, 20);
            this.m_txtName.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Font = new System.Drawing.Font("Lucida Sans Unicode", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(6, 60);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(74, 16);
            this.label3.TabIndex = 270;
            this.label3.Text = "Longitudine";
            // 
            // m_tvLibretto
            // 
            this.m_tvLibretto.ImageIndex = 0;
            this.m_tvLibretto.ImageList = this.imageList1;
            this.m_tvLibretto.LineColor = System.Drawing.Color.DarkGray;
            this.m_tvLibretto.Location = new System.Drawing.Point(7, 30);
            this.m_tvLibretto.Name = "m_tvLibretto";
            treeNode1.ImageKey = "epiphany-bookmarks_16x16.png";
            treeNode1.Name = "Libretto";
            treeNode1.SelectedImageKey = "epiphany-bookmarks_16x16.png";
            treeNode1.Text = "Libretto";
            this.m_tvLibretto.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode1});
            this.m_tvLibretto.SelectedImageIndex = 0;
            this.m_tvLibretto.Size = new System.Drawing.Size(253, 222);
            this.m_tvLibretto.TabIndex = 0;
            this.m_tvLibretto.DoubleClick += new System.EventHandler(this.m_tvLibretto_DoubleClick);
            this.m_tvLibretto.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_tvLibretto_MouseUp);
            this.m_tvLibretto.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.m_tvLibretto_AfterSelect);
            // 
            // m_txtDescription
            // 
            this.m_txtDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_txtDescription.BackColor = System.Drawing.Color.Transparent;
            this.m_txtDescription.Font = new System.Drawing.Font("Lucida Sans Unicode", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_txtDescription.ForeColor = System.Drawing.Color.DimGray;
            this.m_txtDescription.Location = new System.Drawing.Point(6, 538);
            this.m_txtDescription.Name = "m_txtDescription";
            this.m_txtDescription.Size = new System.Drawing.Size(257, 122);
            this.m_txtDescription.TabIndex = 279;
            this.m_txtDescription.Text = "Inserire il nome della località che stai cercando, oppure la relativa latitudine " +
                "e longitudine.";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.Font = new System.Drawing.Font("Lucida Sans Unicode", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.ForeColor = System.Drawing.Color.DimGray;
            this.label7.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label7.Location = new System.Drawing.Point(6, 7);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(67, 18);
            this.label7.TabIndex = 278;
            this.label7.Text = "Libretto";
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Font = new System.Drawing.Font("Lucida Sans Unicode", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.ForeColor = System.Drawing.Color.DimGray;
            this.label5.Location = new System.Drawing.Point(6, 514);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(101, 18);
            this.label5.TabIndex = 273;
            this.label5.Text = "Guida rapida";
            // 
            // m_cMenuGps
            // 
            this.m_cMenuGps.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.toolStripMenuItem2,
            this.toolStripMenuItem4});
            this.m_cMenuGps.Name = "contextMenuStrip1";
            this.m_cMenuGps.Size = new System.Drawing.Size(240, 70);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(239, 22);
            this.toolStripMenuItem1.Text = "Trova in Google Earth";
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(239, 22);
            this.toolStripMenuItem2.Text = "Assegna coordinate selezionate";
            this.toolStripMenuItem2.Click += new System.EventHandler(this.toolStripMenuItem2_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(239, 22);
            this.toolStripMenuItem4.Text = "Elimina";
            // 
            // AnpGoogleEarthLibrettoDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(978, 705);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(986, 739);
            this.Name = "AnpGoogleEarthLibrettoDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.WindowsDefaultBounds;
            this.Text = "Melbelix - Visualizza Libretto in Google Earth ver. 2010.2";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.AnGetPointsDlg_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.m_pnlSearch.ResumeLayout(false);
            this.m_pnlSearch.PerformLayout();
            this.m_pnlGoogle.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.m_pnlInsertPoint.ResumeLayout(false);
            this.m_pnlInsertPoint.PerformLayout();
            this.m_cMenuGps.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private GradientPanel panel1;
        private System.Windows.Forms.ListView m_lvPoints;
        private System.Windows.Forms.ColumnHeader columnHeader14;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.TextBox m_txtLatitude;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem opzioniToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem layersToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_mnuStatusBar;
        private System.Windows.Forms.ToolStripMenuItem m_mnuGrid;
        private System.Windows.Forms.ToolStripMenuItem m_mnuAtmosph;
        private System.Windows.Forms.ToolStripMenuItem m_mnuNavigation;
        private System.Windows.Forms.ToolStripMenuItem m_mnuTerr;
        private System.Windows.Forms.ToolStripMenuItem m_mnuRoad;
        private System.Windows.Forms.ToolStripMenuItem m_mnuBuild;
        private System.Windows.Forms.ToolStripMenuItem m_mnuBorder;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem m_mnuModify;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox m_txtLongitude;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ToolStripMenuItem eliminaToolStripMenuItem;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        public GradientPanel m_pnlGoogle;
        private System.Windows.Forms.Label m_txtDescription;
        private System.Windows.Forms.Panel panel2;
        private GradientPanel m_pnlSearch;
        private System.Windows.Forms.TextBox m_txtLocation;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TreeView m_tvLibretto;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox m_txtName;
        private System.Windows.Forms.ToolStripMenuItem m_mnuAssCoordinatw;
        private System.Windows.Forms.Panel m_pnlInsertPoint;
        private System.Windows.Forms.WebBrowser webBrowserGe;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem salvaKmlToolStripMenuItem;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.ToolStripMenuItem esciToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_mnuFindInGoogle;
        private System.Windows.Forms.ContextMenuStrip m_cMenuGps;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem4;
    }
}
