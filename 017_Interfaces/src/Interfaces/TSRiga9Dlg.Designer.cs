namespace Interfaces
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    partial class TSRiga9Dlg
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
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.m_txtEstMedia = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_txtQuota = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_cmbPrecAng = new System.Windows.Forms.ComboBox();
            this.m_cmbPrecLine = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.m_cmbTipoAttAgg = new System.Windows.Forms.ComboBox();
            this.m_cmbTipoAgg = new System.Windows.Forms.ComboBox();
            this.m_txtNota = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBox3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_btnOk
            // 
            this.m_btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnOk.Location = new System.Drawing.Point(302, 209);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new System.Drawing.Size(75, 23);
            this.m_btnOk.TabIndex = 3;
            this.m_btnOk.Text = "Ok";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(383, 209);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.TabIndex = 4;
            this.m_btnCancel.Text = "Annulla";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.m_txtEstMedia);
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Controls.Add(this.m_txtQuota);
            this.groupBox3.Controls.Add(this.label8);
            this.groupBox3.ForeColor = System.Drawing.Color.DimGray;
            this.groupBox3.Location = new System.Drawing.Point(12, 12);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(190, 77);
            this.groupBox3.TabIndex = 0;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Quota sul liv. medio del mare";
            // 
            // m_txtEstMedia
            // 
            this.m_txtEstMedia.Location = new System.Drawing.Point(69, 47);
            this.m_txtEstMedia.Name = "m_txtEstMedia";
            this.m_txtEstMedia.Size = new System.Drawing.Size(115, 20);
            this.m_txtEstMedia.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Location = new System.Drawing.Point(6, 50);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(57, 13);
            this.label1.TabIndex = 238;
            this.label1.Text = "Est Media:";
            // 
            // m_txtQuota
            // 
            this.m_txtQuota.Location = new System.Drawing.Point(69, 21);
            this.m_txtQuota.Name = "m_txtQuota";
            this.m_txtQuota.Size = new System.Drawing.Size(115, 20);
            this.m_txtQuota.TabIndex = 0;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.ForeColor = System.Drawing.Color.DimGray;
            this.label8.Location = new System.Drawing.Point(24, 24);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(39, 13);
            this.label8.TabIndex = 236;
            this.label8.Text = "Quota:";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_cmbPrecAng);
            this.groupBox1.Controls.Add(this.m_cmbPrecLine);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.ForeColor = System.Drawing.Color.DimGray;
            this.groupBox1.Location = new System.Drawing.Point(208, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(250, 77);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Precisioni strumentali";
            // 
            // m_cmbPrecAng
            // 
            this.m_cmbPrecAng.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbPrecAng.FormattingEnabled = true;
            this.m_cmbPrecAng.Items.AddRange(new object[] {
            "100",
            "20"});
            this.m_cmbPrecAng.Location = new System.Drawing.Point(133, 47);
            this.m_cmbPrecAng.Name = "m_cmbPrecAng";
            this.m_cmbPrecAng.Size = new System.Drawing.Size(110, 21);
            this.m_cmbPrecAng.TabIndex = 1;
            // 
            // m_cmbPrecLine
            // 
            this.m_cmbPrecLine.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbPrecLine.FormattingEnabled = true;
            this.m_cmbPrecLine.Items.AddRange(new object[] {
            "10",
            "100"});
            this.m_cmbPrecLine.Location = new System.Drawing.Point(133, 21);
            this.m_cmbPrecLine.Name = "m_cmbPrecLine";
            this.m_cmbPrecLine.Size = new System.Drawing.Size(110, 21);
            this.m_cmbPrecLine.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.DimGray;
            this.label2.Location = new System.Drawing.Point(6, 50);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(125, 13);
            this.label2.TabIndex = 238;
            this.label2.Text = "Precisione Angolare (cc):";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.DimGray;
            this.label3.Location = new System.Drawing.Point(6, 24);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(119, 13);
            this.label3.TabIndex = 236;
            this.label3.Text = "Precisione Lineare (mm)";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.m_cmbTipoAttAgg);
            this.groupBox2.Controls.Add(this.m_cmbTipoAgg);
            this.groupBox2.Controls.Add(this.m_txtNota);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.ForeColor = System.Drawing.Color.DimGray;
            this.groupBox2.Location = new System.Drawing.Point(12, 95);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(446, 102);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Nota";
            // 
            // m_cmbTipoAttAgg
            // 
            this.m_cmbTipoAttAgg.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbTipoAttAgg.Enabled = false;
            this.m_cmbTipoAttAgg.FormattingEnabled = true;
            this.m_cmbTipoAttAgg.Location = new System.Drawing.Point(139, 45);
            this.m_cmbTipoAttAgg.Name = "m_cmbTipoAttAgg";
            this.m_cmbTipoAttAgg.Size = new System.Drawing.Size(300, 21);
            this.m_cmbTipoAttAgg.TabIndex = 1;
            // 
            // m_cmbTipoAgg
            // 
            this.m_cmbTipoAgg.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbTipoAgg.FormattingEnabled = true;
            this.m_cmbTipoAgg.Location = new System.Drawing.Point(139, 18);
            this.m_cmbTipoAgg.Name = "m_cmbTipoAgg";
            this.m_cmbTipoAgg.Size = new System.Drawing.Size(300, 21);
            this.m_cmbTipoAgg.TabIndex = 0;
            this.m_cmbTipoAgg.SelectedIndexChanged += new System.EventHandler(this.m_cmbTipoAgg_SelectedIndexChanged);
            // 
            // m_txtNota
            // 
            this.m_txtNota.Location = new System.Drawing.Point(45, 73);
            this.m_txtNota.Name = "m_txtNota";
            this.m_txtNota.Size = new System.Drawing.Size(394, 20);
            this.m_txtNota.TabIndex = 2;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.ForeColor = System.Drawing.Color.DimGray;
            this.label6.Location = new System.Drawing.Point(6, 76);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(33, 13);
            this.label6.TabIndex = 240;
            this.label6.Text = "Nota:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.Color.DimGray;
            this.label4.Location = new System.Drawing.Point(6, 50);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(127, 13);
            this.label4.TabIndex = 238;
            this.label4.Text = "Tipo Atto Aggiornamento:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.ForeColor = System.Drawing.Color.DimGray;
            this.label5.Location = new System.Drawing.Point(6, 24);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(116, 13);
            this.label5.TabIndex = 236;
            this.label5.Text = "Tipo di Aggiornamento:";
            // 
            // TSRiga9Dlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(471, 244);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnCancel);
            this.Name = "TSRiga9Dlg";
            this.Text = "TotalStation - Pregeo Riga 9";
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

       
    }
}
