namespace Interfaces
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    partial class TSCommExpDlg
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if( disposing )
            {
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.m_txtStrumento = new System.Windows.Forms.TextBox();
            this.m_txtParamComm = new System.Windows.Forms.TextBox();
            this.m_txtNomeLav = new System.Windows.Forms.TextBox();
            this.m_prgInvio = new System.Windows.Forms.ProgressBar();
            this.m_lblRigheNum = new System.Windows.Forms.Label();
            this.m_btnStart = new System.Windows.Forms.Button();
            this.m_btnStop = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.m_txtStrumento);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.m_txtParamComm);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(406, 80);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Strumento del profilo corrente";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Location = new System.Drawing.Point(6, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(58, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Strumento:";
            // 
            // m_txtStrumento
            // 
            this.m_txtStrumento.Location = new System.Drawing.Point(150, 19);
            this.m_txtStrumento.Name = "m_txtStrumento";
            this.m_txtStrumento.ReadOnly = true;
            this.m_txtStrumento.Size = new System.Drawing.Size(245, 20);
            this.m_txtStrumento.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.DimGray;
            this.label2.Location = new System.Drawing.Point(6, 50);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(140, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Parametri di comunicazione:";
            // 
            // m_txtParamComm
            // 
            this.m_txtParamComm.Location = new System.Drawing.Point(150, 47);
            this.m_txtParamComm.Name = "m_txtParamComm";
            this.m_txtParamComm.ReadOnly = true;
            this.m_txtParamComm.Size = new System.Drawing.Size(245, 20);
            this.m_txtParamComm.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.DimGray;
            this.label3.Location = new System.Drawing.Point(18, 108);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(68, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "Nome lavoro:";
            // 
            // m_txtNomeLav
            // 
            this.m_txtNomeLav.Location = new System.Drawing.Point(162, 105);
            this.m_txtNomeLav.Name = "m_txtNomeLav";
            this.m_txtNomeLav.Size = new System.Drawing.Size(245, 20);
            this.m_txtNomeLav.TabIndex = 2;
            // 
            // m_prgInvio
            // 
            this.m_prgInvio.Location = new System.Drawing.Point(12, 140);
            this.m_prgInvio.Name = "m_prgInvio";
            this.m_prgInvio.Size = new System.Drawing.Size(406, 20);
            this.m_prgInvio.TabIndex = 3;
            // 
            // m_lblRigheNum
            // 
            this.m_lblRigheNum.AutoSize = true;
            this.m_lblRigheNum.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblRigheNum.Location = new System.Drawing.Point(12, 168);
            this.m_lblRigheNum.Name = "m_lblRigheNum";
            this.m_lblRigheNum.Size = new System.Drawing.Size(100, 13);
            this.m_lblRigheNum.TabIndex = 4;
            this.m_lblRigheNum.Text = "Righe Esportate: 0";
            // 
            // m_btnStart
            // 
            this.m_btnStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnStart.Location = new System.Drawing.Point(181, 210);
            this.m_btnStart.Name = "m_btnStart";
            this.m_btnStart.Size = new System.Drawing.Size(75, 23);
            this.m_btnStart.TabIndex = 5;
            this.m_btnStart.Text = "Avvia";
            this.m_btnStart.UseVisualStyleBackColor = true;
            this.m_btnStart.Click += new System.EventHandler(this.m_btnStart_Click);
            // 
            // m_btnStop
            // 
            this.m_btnStop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnStop.Enabled = false;
            this.m_btnStop.Location = new System.Drawing.Point(262, 210);
            this.m_btnStop.Name = "m_btnStop";
            this.m_btnStop.Size = new System.Drawing.Size(75, 23);
            this.m_btnStop.TabIndex = 6;
            this.m_btnStop.Text = "Ferma";
            this.m_btnStop.UseVisualStyleBackColor = true;
            this.m_btnStop.Click += new System.EventHandler(this.m_btnStop_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnCancel.Location = new System.Drawing.Point(343, 210);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.TabIndex = 7;
            this.m_btnCancel.Text = "Chiudi";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // TSCommExpDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(430, 245);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_txtNomeLav);
            this.Controls.Add(this.m_prgInvio);
            this.Controls.Add(this.m_lblRigheNum);
            this.Controls.Add(this.m_btnStart);
            this.Controls.Add(this.m_btnStop);
            this.Controls.Add(this.m_btnCancel);
            this.Name = "TSCommExpDlg";
            this.Text = "TotalStation - Carica sullo strumento";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TSCommExpDlg_FormClosing);
            this.Load += new System.EventHandler(this.TSCommExpDlg_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
