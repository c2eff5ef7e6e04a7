namespace Interfaces
{
    partial class TSCommunicationDlg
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TSCommunicationDlg));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.m_txtMarca = new System.Windows.Forms.TextBox();
            this.m_txtParamComm = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_txtTipologia = new System.Windows.Forms.TextBox();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_btnStart = new System.Windows.Forms.Button();
            this.m_btnStop = new System.Windows.Forms.Button();
            this.m_lblTitle = new System.Windows.Forms.Label();
            this.m_cOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.m_btnElencoLavori = new System.Windows.Forms.Button();
            this.m_btnStopLavori = new System.Windows.Forms.Button();
            this.m_lvLavori = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.m_pnlElencoLavori = new System.Windows.Forms.GroupBox();
            this.m_pnlFileData = new System.Windows.Forms.GroupBox();
            this.m_lblProtocolli = new System.Windows.Forms.Label();
            this.m_lvData = new System.Windows.Forms.ListView();
            this.m_colLines = new System.Windows.Forms.ColumnHeader();
            this.m_lblRigheNum = new System.Windows.Forms.Label();
            this.m_btnProfiloCorr = new System.Windows.Forms.Button();
            this.m_btnLoadFle = new System.Windows.Forms.Button();
            this.m_pnlFileData2 = new System.Windows.Forms.GroupBox();
            this.mGroupSerial = new System.Windows.Forms.GroupBox();
            this.txtSuf = new System.Windows.Forms.TextBox();
            this.txtPrefix = new System.Windows.Forms.TextBox();
            this.BtnProgramNameCk = new System.Windows.Forms.Button();
            this.BtnProgramName = new System.Windows.Forms.Button();
            this.BtnProgramSpeedCk = new System.Windows.Forms.Button();
            this.btnOpen = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.BtnProgram = new System.Windows.Forms.Button();
            this.m_lvData2 = new System.Windows.Forms.ListView();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.m_lblRigheNum2 = new System.Windows.Forms.Label();
            this.BtnClear = new System.Windows.Forms.Button();
            this.m_pnlElencoLavori.SuspendLayout();
            this.m_pnlFileData.SuspendLayout();
            this.m_pnlFileData2.SuspendLayout();
            this.mGroupSerial.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.DimGray;
            this.label2.Name = "label2";
            // 
            // m_txtMarca
            // 
            this.m_txtMarca.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
            resources.ApplyResources(this.m_txtMarca, "m_txtMarca");
            this.m_txtMarca.ForeColor = System.Drawing.Color.DimGray;
            this.m_txtMarca.Name = "m_txtMarca";
            // 
            // m_txtParamComm
            // 
            this.m_txtParamComm.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
            resources.ApplyResources(this.m_txtParamComm, "m_txtParamComm");
            this.m_txtParamComm.ForeColor = System.Drawing.Color.DimGray;
            this.m_txtParamComm.Name = "m_txtParamComm";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.DimGray;
            this.label3.Name = "label3";
            // 
            // m_txtTipologia
            // 
            this.m_txtTipologia.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
            resources.ApplyResources(this.m_txtTipologia, "m_txtTipologia");
            this.m_txtTipologia.ForeColor = System.Drawing.Color.DimGray;
            this.m_txtTipologia.Name = "m_txtTipologia";
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // m_btnStart
            // 
            resources.ApplyResources(this.m_btnStart, "m_btnStart");
            this.m_btnStart.Name = "m_btnStart";
            this.m_btnStart.UseVisualStyleBackColor = true;
            this.m_btnStart.Click += new System.EventHandler(this.m_btnStart_Click);
            // 
            // m_btnStop
            // 
            resources.ApplyResources(this.m_btnStop, "m_btnStop");
            this.m_btnStop.Name = "m_btnStop";
            this.m_btnStop.UseVisualStyleBackColor = true;
            this.m_btnStop.Click += new System.EventHandler(this.m_btnStop_Click);
            // 
            // m_lblTitle
            // 
            resources.ApplyResources(this.m_lblTitle, "m_lblTitle");
            this.m_lblTitle.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblTitle.Name = "m_lblTitle";
            // 
            // m_btnElencoLavori
            // 
            resources.ApplyResources(this.m_btnElencoLavori, "m_btnElencoLavori");
            this.m_btnElencoLavori.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_btnElencoLavori.Name = "m_btnElencoLavori";
            this.m_btnElencoLavori.UseVisualStyleBackColor = true;
            this.m_btnElencoLavori.Click += new System.EventHandler(this.m_btnElencoLavori_Click);
            // 
            // m_btnStopLavori
            // 
            resources.ApplyResources(this.m_btnStopLavori, "m_btnStopLavori");
            this.m_btnStopLavori.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_btnStopLavori.Name = "m_btnStopLavori";
            this.m_btnStopLavori.UseVisualStyleBackColor = true;
            this.m_btnStopLavori.Click += new System.EventHandler(this.m_btnStopLavori_Click);
            // 
            // m_lvLavori
            // 
            resources.ApplyResources(this.m_lvLavori, "m_lvLavori");
            this.m_lvLavori.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
            this.m_lvLavori.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.m_lvLavori.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(75)))), ((int)(((byte)(75)))));
            this.m_lvLavori.FullRowSelect = true;
            this.m_lvLavori.GridLines = true;
            this.m_lvLavori.HideSelection = false;
            this.m_lvLavori.MultiSelect = false;
            this.m_lvLavori.Name = "m_lvLavori";
            this.m_lvLavori.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.m_lvLavori.UseCompatibleStateImageBehavior = false;
            this.m_lvLavori.View = System.Windows.Forms.View.Details;
            this.m_lvLavori.DoubleClick += new System.EventHandler(this.m_lvLavori_DoubleClick);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // m_pnlElencoLavori
            // 
            resources.ApplyResources(this.m_pnlElencoLavori, "m_pnlElencoLavori");
            this.m_pnlElencoLavori.Controls.Add(this.m_btnStopLavori);
            this.m_pnlElencoLavori.Controls.Add(this.m_lvLavori);
            this.m_pnlElencoLavori.Controls.Add(this.m_btnElencoLavori);
            this.m_pnlElencoLavori.ForeColor = System.Drawing.Color.DimGray;
            this.m_pnlElencoLavori.Name = "m_pnlElencoLavori";
            this.m_pnlElencoLavori.TabStop = false;
            // 
            // m_pnlFileData
            // 
            resources.ApplyResources(this.m_pnlFileData, "m_pnlFileData");
            this.m_pnlFileData.Controls.Add(this.m_lblProtocolli);
            this.m_pnlFileData.Controls.Add(this.m_lvData);
            this.m_pnlFileData.Controls.Add(this.m_lblRigheNum);
            this.m_pnlFileData.ForeColor = System.Drawing.Color.DimGray;
            this.m_pnlFileData.Name = "m_pnlFileData";
            this.m_pnlFileData.TabStop = false;
            // 
            // m_lblProtocolli
            // 
            resources.ApplyResources(this.m_lblProtocolli, "m_lblProtocolli");
            this.m_lblProtocolli.ForeColor = System.Drawing.Color.Red;
            this.m_lblProtocolli.Name = "m_lblProtocolli";
            // 
            // m_lvData
            // 
            resources.ApplyResources(this.m_lvData, "m_lvData");
            this.m_lvData.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
            this.m_lvData.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_colLines});
            this.m_lvData.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(75)))), ((int)(((byte)(75)))));
            this.m_lvData.FullRowSelect = true;
            this.m_lvData.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.m_lvData.HideSelection = false;
            this.m_lvData.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("m_lvData.Items")))});
            this.m_lvData.MultiSelect = false;
            this.m_lvData.Name = "m_lvData";
            this.m_lvData.UseCompatibleStateImageBehavior = false;
            this.m_lvData.View = System.Windows.Forms.View.Details;
            // 
            // m_colLines
            // 
            resources.ApplyResources(this.m_colLines, "m_colLines");
            // 
            // m_lblRigheNum
            // 
            resources.ApplyResources(this.m_lblRigheNum, "m_lblRigheNum");
            this.m_lblRigheNum.ForeColor = System.Drawing.Color.Green;
            this.m_lblRigheNum.Name = "m_lblRigheNum";
            // 
            // m_btnProfiloCorr
            // 
            resources.ApplyResources(this.m_btnProfiloCorr, "m_btnProfiloCorr");
            this.m_btnProfiloCorr.Name = "m_btnProfiloCorr";
            this.m_btnProfiloCorr.UseVisualStyleBackColor = true;
            this.m_btnProfiloCorr.Click += new System.EventHandler(this.m_btnProfiloCorr_Click);
            // 
            // m_btnLoadFle
            // 
            resources.ApplyResources(this.m_btnLoadFle, "m_btnLoadFle");
            this.m_btnLoadFle.Name = "m_btnLoadFle";
            this.m_btnLoadFle.UseVisualStyleBackColor = true;
            this.m_btnLoadFle.Click += new System.EventHandler(this.m_btnLoadFle_Click);
            // 
            // m_pnlFileData2
            // 
            resources.ApplyResources(this.m_pnlFileData2, "m_pnlFileData2");
            this.m_pnlFileData2.Controls.Add(this.mGroupSerial);
            this.m_pnlFileData2.Controls.Add(this.m_lvData2);
            this.m_pnlFileData2.Controls.Add(this.m_lblRigheNum2);
            this.m_pnlFileData2.Controls.Add(this.m_pnlElencoLavori);
            this.m_pnlFileData2.ForeColor = System.Drawing.Color.DimGray;
            this.m_pnlFileData2.Name = "m_pnlFileData2";
            this.m_pnlFileData2.TabStop = false;
            // 
            // mGroupSerial
            // 
            this.mGroupSerial.Controls.Add(this.BtnClear);
            this.mGroupSerial.Controls.Add(this.txtSuf);
            this.mGroupSerial.Controls.Add(this.txtPrefix);
            this.mGroupSerial.Controls.Add(this.BtnProgramNameCk);
            this.mGroupSerial.Controls.Add(this.BtnProgramName);
            this.mGroupSerial.Controls.Add(this.BtnProgramSpeedCk);
            this.mGroupSerial.Controls.Add(this.btnOpen);
            this.mGroupSerial.Controls.Add(this.btnStop);
            this.mGroupSerial.Controls.Add(this.BtnProgram);
            resources.ApplyResources(this.mGroupSerial, "mGroupSerial");
            this.mGroupSerial.Name = "mGroupSerial";
            this.mGroupSerial.TabStop = false;
            // 
            // txtSuf
            // 
            resources.ApplyResources(this.txtSuf, "txtSuf");
            this.txtSuf.Name = "txtSuf";
            // 
            // txtPrefix
            // 
            resources.ApplyResources(this.txtPrefix, "txtPrefix");
            this.txtPrefix.Name = "txtPrefix";
            // 
            // BtnProgramNameCk
            // 
            resources.ApplyResources(this.BtnProgramNameCk, "BtnProgramNameCk");
            this.BtnProgramNameCk.Name = "BtnProgramNameCk";
            this.BtnProgramNameCk.UseVisualStyleBackColor = true;
            this.BtnProgramNameCk.Click += new System.EventHandler(this.BtnProgramNameCk_Click);
            // 
            // BtnProgramName
            // 
            resources.ApplyResources(this.BtnProgramName, "BtnProgramName");
            this.BtnProgramName.Name = "BtnProgramName";
            this.BtnProgramName.UseVisualStyleBackColor = true;
            this.BtnProgramName.Click += new System.EventHandler(this.BtnProgramName_Click);
            // 
            // BtnProgramSpeedCk
            // 
            resources.ApplyResources(this.BtnProgramSpeedCk, "BtnProgramSpeedCk");
            this.BtnProgramSpeedCk.Name = "BtnProgramSpeedCk";
            this.BtnProgramSpeedCk.UseVisualStyleBackColor = true;
            this.BtnProgramSpeedCk.Click += new System.EventHandler(this.BtnProgramSpeedCk_Click);
            // 
            // btnOpen
            // 
            resources.ApplyResources(this.btnOpen, "btnOpen");
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.UseVisualStyleBackColor = true;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // btnStop
            // 
            resources.ApplyResources(this.btnStop, "btnStop");
            this.btnStop.Name = "btnStop";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // BtnProgram
            // 
            resources.ApplyResources(this.BtnProgram, "BtnProgram");
            this.BtnProgram.Name = "BtnProgram";
            this.BtnProgram.UseVisualStyleBackColor = true;
            this.BtnProgram.Click += new System.EventHandler(this.BtnProgram_Click);
            // 
            // m_lvData2
            // 
            resources.ApplyResources(this.m_lvData2, "m_lvData2");
            this.m_lvData2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
            this.m_lvData2.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2});
            this.m_lvData2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(75)))), ((int)(((byte)(75)))));
            this.m_lvData2.FullRowSelect = true;
            this.m_lvData2.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.m_lvData2.HideSelection = false;
            this.m_lvData2.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("m_lvData2.Items")))});
            this.m_lvData2.MultiSelect = false;
            this.m_lvData2.Name = "m_lvData2";
            this.m_lvData2.UseCompatibleStateImageBehavior = false;
            this.m_lvData2.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // m_lblRigheNum2
            // 
            resources.ApplyResources(this.m_lblRigheNum2, "m_lblRigheNum2");
            this.m_lblRigheNum2.ForeColor = System.Drawing.Color.Green;
            this.m_lblRigheNum2.Name = "m_lblRigheNum2";
            // 
            // BtnClear
            // 
            resources.ApplyResources(this.BtnClear, "BtnClear");
            this.BtnClear.Name = "BtnClear";
            this.BtnClear.UseVisualStyleBackColor = true;
            this.BtnClear.Click += new System.EventHandler(this.BtnClear_Click);
            // 
            // TSCommunicationDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_pnlFileData2);
            this.Controls.Add(this.m_btnLoadFle);
            this.Controls.Add(this.m_btnProfiloCorr);
            this.Controls.Add(this.m_pnlFileData);
            this.Controls.Add(this.m_lblTitle);
            this.Controls.Add(this.m_btnStart);
            this.Controls.Add(this.m_btnStop);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_txtTipologia);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_txtParamComm);
            this.Controls.Add(this.m_txtMarca);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Name = "TSCommunicationDlg";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TSCommunicationDlg_FormClosing);
            this.Load += new System.EventHandler(this.TSCommunicationDlg_Load);
            this.m_pnlElencoLavori.ResumeLayout(false);
            this.m_pnlFileData.ResumeLayout(false);
            this.m_pnlFileData.PerformLayout();
            this.m_pnlFileData2.ResumeLayout(false);
            this.m_pnlFileData2.PerformLayout();
            this.mGroupSerial.ResumeLayout(false);
            this.mGroupSerial.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox m_txtMarca;
        private System.Windows.Forms.TextBox m_txtParamComm;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox m_txtTipologia;
        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.Button m_btnStart;
        private System.Windows.Forms.Button m_btnStop;
        private System.Windows.Forms.Label m_lblTitle;
        private System.Windows.Forms.OpenFileDialog m_cOpenFileDialog;
        private System.Windows.Forms.Button m_btnElencoLavori;
        private System.Windows.Forms.ListView m_lvLavori;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.Button m_btnStopLavori;
        private System.Windows.Forms.GroupBox m_pnlElencoLavori;
        private System.Windows.Forms.GroupBox m_pnlFileData;
        private System.Windows.Forms.Label m_lblRigheNum;
        private System.Windows.Forms.ListView m_lvData;
        private System.Windows.Forms.ColumnHeader m_colLines;
        private System.Windows.Forms.Button m_btnProfiloCorr;
        private System.Windows.Forms.Button m_btnLoadFle;
        private System.Windows.Forms.Label m_lblProtocolli;
        private System.Windows.Forms.GroupBox m_pnlFileData2;
        private System.Windows.Forms.ListView m_lvData2;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.Label m_lblRigheNum2;
        private System.Windows.Forms.GroupBox mGroupSerial;
        private System.Windows.Forms.Button BtnProgram;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.Button btnOpen;
        private System.Windows.Forms.Button BtnProgramSpeedCk;
        private System.Windows.Forms.Button BtnProgramNameCk;
        private System.Windows.Forms.Button BtnProgramName;
        private System.Windows.Forms.TextBox txtSuf;
        private System.Windows.Forms.TextBox txtPrefix;
        private System.Windows.Forms.Button BtnClear;
    }
}
