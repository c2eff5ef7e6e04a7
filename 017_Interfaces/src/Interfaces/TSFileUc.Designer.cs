namespace Interfaces
{
    partial class TSFileUc
    {
        /// <summary> 
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione componenti

        /// <summary> 
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare 
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TSFileUc));
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_linkCoord = new AppleLinkLabel(this.components);
            this.m_linkExportCoord = new AppleLinkLabel(this.components);
            this.m_linkExportMelbelix = new AppleLinkLabel(this.components);
            this.m_linkGrafica = new AppleLinkLabel(this.components);
            this.m_linkLibretto = new AppleLinkLabel(this.components);
            this.m_linkSaveFile = new AppleLinkLabel(this.components);
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.m_lbData = new System.Windows.Forms.ListView();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.m_linkCoord);
            this.panel1.Controls.Add(this.m_linkExportCoord);
            this.panel1.Controls.Add(this.m_linkExportMelbelix);
            this.panel1.Controls.Add(this.m_linkGrafica);
            this.panel1.Controls.Add(this.m_linkLibretto);
            this.panel1.Controls.Add(this.m_linkSaveFile);
            this.panel1.Name = "panel1";
            // 
            // m_linkCoord
            // 
            this.m_linkCoord.ActiveLinkColor = System.Drawing.Color.FromArgb(0,118,177);
            resources.ApplyResources(this.m_linkCoord, "m_linkCoord");
            this.m_linkCoord.BackColor = System.Drawing.Color.Transparent;
            this.m_linkCoord.BackColorOff = System.Drawing.Color.Transparent;
            this.m_linkCoord.BackColorOn = System.Drawing.Color.FromArgb(214, 229, 242);
            this.m_linkCoord.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.m_linkCoord.LinkColor = System.Drawing.Color.DimGray;
            this.m_linkCoord.Name = "m_linkCoord";
            this.m_linkCoord.TabStop = true;
            this.m_linkCoord.VisitedLinkColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.m_linkCoord.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkCoord_LinkClicked);
            // 
            // m_linkExportCoord
            // 
            this.m_linkExportCoord.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 118, 177);
            resources.ApplyResources(this.m_linkExportCoord, "m_linkExportCoord");
            this.m_linkExportCoord.BackColor = System.Drawing.Color.Transparent;
            this.m_linkExportCoord.BackColorOff = System.Drawing.Color.Transparent;
            this.m_linkExportCoord.BackColorOn = System.Drawing.Color.FromArgb(214, 229, 242);
            this.m_linkExportCoord.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.m_linkExportCoord.LinkColor = System.Drawing.Color.DimGray;
            this.m_linkExportCoord.Name = "m_linkExportCoord";
            this.m_linkExportCoord.TabStop = true;
            this.m_linkExportCoord.VisitedLinkColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.m_linkExportCoord.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.m_linkExportCoord_LinkClicked);
            // 
            // m_linkExportMelbelix
            // 
            this.m_linkExportMelbelix.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 118, 177);
            resources.ApplyResources(this.m_linkExportMelbelix, "m_linkExportMelbelix");
            this.m_linkExportMelbelix.BackColor = System.Drawing.Color.Transparent;
            this.m_linkExportMelbelix.BackColorOff = System.Drawing.Color.Transparent;
            this.m_linkExportMelbelix.BackColorOn = System.Drawing.Color.FromArgb(214, 229, 242);
            this.m_linkExportMelbelix.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.m_linkExportMelbelix.LinkColor = System.Drawing.Color.DimGray;
            this.m_linkExportMelbelix.Name = "m_linkExportMelbelix";
            this.m_linkExportMelbelix.TabStop = true;
            this.m_linkExportMelbelix.VisitedLinkColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.m_linkExportMelbelix.Click += new System.EventHandler(this.m_linkExportMelbelix_Click);
            // 
            // m_linkGrafica
            // 
            this.m_linkGrafica.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 118, 177);
            resources.ApplyResources(this.m_linkGrafica, "m_linkGrafica");
            this.m_linkGrafica.BackColor = System.Drawing.Color.Transparent;
            this.m_linkGrafica.BackColorOff = System.Drawing.Color.Transparent;
            this.m_linkGrafica.BackColorOn = System.Drawing.Color.FromArgb(214, 229, 242);
            this.m_linkGrafica.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.m_linkGrafica.LinkColor = System.Drawing.Color.DimGray;
            this.m_linkGrafica.Name = "m_linkGrafica";
            this.m_linkGrafica.TabStop = true;
            this.m_linkGrafica.VisitedLinkColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.m_linkGrafica.Click += new System.EventHandler(this.m_linkGrafica_Click);
            // 
            // m_linkLibretto
            // 
            this.m_linkLibretto.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 118, 177);
            resources.ApplyResources(this.m_linkLibretto, "m_linkLibretto");
            this.m_linkLibretto.BackColor = System.Drawing.Color.Transparent;
            this.m_linkLibretto.BackColorOff = System.Drawing.Color.Transparent;
            this.m_linkLibretto.BackColorOn = System.Drawing.Color.FromArgb(214, 229, 242);
            this.m_linkLibretto.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.m_linkLibretto.LinkColor = System.Drawing.Color.DimGray;
            this.m_linkLibretto.Name = "m_linkLibretto";
            this.m_linkLibretto.TabStop = true;
            this.m_linkLibretto.VisitedLinkColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.m_linkLibretto.Click += new System.EventHandler(this.m_linkLibretto_Click);
            // 
            // m_linkSaveFile
            // 
            this.m_linkSaveFile.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 118, 177);
            resources.ApplyResources(this.m_linkSaveFile, "m_linkSaveFile");
            this.m_linkSaveFile.BackColor = System.Drawing.Color.Transparent;
            this.m_linkSaveFile.BackColorOff = System.Drawing.Color.Transparent;
            this.m_linkSaveFile.BackColorOn = System.Drawing.Color.FromArgb(214, 229, 242);
            this.m_linkSaveFile.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.m_linkSaveFile.LinkColor = System.Drawing.Color.DimGray;
            this.m_linkSaveFile.Name = "m_linkSaveFile";
            this.m_linkSaveFile.TabStop = true;
            this.m_linkSaveFile.VisitedLinkColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.m_linkSaveFile.Click += new System.EventHandler(this.m_linkSaveFile_Click);
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.FileName = "serial_data";
            resources.ApplyResources(this.saveFileDialog1, "saveFileDialog1");
            // 
            // m_lbData
            // 
            resources.ApplyResources(this.m_lbData, "m_lbData");
            this.m_lbData.BackColor = System.Drawing.Color.FromArgb(225, 225, 225);
            this.m_lbData.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2});
            this.m_lbData.ForeColor = System.Drawing.Color.FromArgb(75, 75, 75);
            this.m_lbData.FullRowSelect = true;
            this.m_lbData.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.m_lbData.HideSelection = false;
            this.m_lbData.MultiSelect = false;
            this.m_lbData.Name = "m_lbData";
            this.m_lbData.UseCompatibleStateImageBehavior = false;
            this.m_lbData.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // TSFileUc
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_lbData);
            this.Controls.Add(this.panel1);
            this.Name = "TSFileUc";
            this.Load += new System.EventHandler(this.TSFileUc_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private AppleLinkLabel m_linkSaveFile;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private AppleLinkLabel m_linkLibretto;
        private AppleLinkLabel m_linkGrafica;
        private AppleLinkLabel m_linkExportMelbelix;
        private AppleLinkLabel m_linkExportCoord;
        private AppleLinkLabel m_linkCoord;
        private System.Windows.Forms.ListView m_lbData;
        private System.Windows.Forms.ColumnHeader columnHeader2;
    }
}
