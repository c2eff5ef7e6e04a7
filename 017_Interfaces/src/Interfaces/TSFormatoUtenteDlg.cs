/*
 * Edits a user-defined file format held in a TSStrumento object: its name, file extension,
 * separator, brand and an ordered list of column definitions. The first constructor only fills the
 * brand list, and the second also loads every control from an existing format. The chosen columns
 * live as ListView column headers whose Tag holds the column object. Load fills the column-type
 * choices, Add and Remove change the header list, and OK checks the input and writes it back into
 * the same TSStrumento. In GPS mode, OK also saves the zone choices to the application settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Interfaces.Properties;

namespace Interfaces
{
	public class TSFormatoUtenteDlg : TSBaseDlg
	{
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Set only by the second constructor. It decides whether header Tags hold
		/// TSGPSUserFormatColumn or TSUserFormatColumn, and which column list is read and written,
		/// so with the first constructor it stays false.
		/// </summary>
		private bool m_bIsGPS = false;
		/// <summary>
		/// The format being edited. OK changes this instance in place, so the caller reads the
		/// result from the object it passed in.
		/// </summary>
		private TSStrumento m_cStrumento = null;
        private TextBox m_txtNome;
        private Label label8;
        private Button m_btnOk;
        private Button m_btnCancel;
        private ListView m_lvColumns;
        private ComboBox m_cmbSeparator;
        private Label label5;
        private Label label1;
        private ComboBox m_cmbExtension;
        private ComboBox m_cmbColumnType;
        private Label label2;
        private GroupBox groupBox1;
        private Button m_btnRemove;
        private Button m_btnAdd;
        private ComboBox m_cmbMarche;
        private Label label3;
        private Label m_lblFuso;
        private ComboBox m_cmbFuso;
        private Label m_lblFusoUTM;
        private ComboBox m_cmbFusoUTM;
		//---------------------------------------------------------------------
		public TSFormatoUtenteDlg(TSStrumento cUserFormat)
		{
			InitializeComponent();

			m_cStrumento = cUserFormat;

			List<TSStrumento> cElencoMarche = TSStrumentiMng.GetElencoMarche();

			// DisplayMember is set before DataSource so the list shows each brand's Nome from the
			// start.
			m_cmbMarche.DisplayMember = "Nome";
			m_cmbMarche.DataSource = cElencoMarche;
		}
		//---------------------------------------------------------------------
		public TSFormatoUtenteDlg(TSStrumento cUserFormat, TSStrumento cMarcaSel)
		{
			InitializeComponent();

			m_cStrumento = cUserFormat;

			List<TSStrumento> cElencoMarche = TSStrumentiMng.GetElencoMarche();

			m_cmbMarche.DisplayMember = "Nome";
			m_cmbMarche.DataSource = cElencoMarche;
 
			// Selects the given brand when it is one of the items in the bound list.
			m_cmbMarche.SelectedItem = cMarcaSel;
			
			m_txtNome.Text = cUserFormat.Nome;
			// A stored separator missing from the preset items is added first, so the drop-down
			// can show it; the extension below is handled the same way.
			if (!m_cmbSeparator.Items.Contains(cUserFormat.Separator)){ m_cmbSeparator.Items.Add(cUserFormat.Separator); }
			m_cmbSeparator.Text = cUserFormat.Separator;
			if (!m_cmbExtension.Items.Contains(cUserFormat.ExtensionFile)){m_cmbExtension.Items.Add(cUserFormat.ExtensionFile);}
			m_cmbExtension.Text = cUserFormat.ExtensionFile;

            //CREA LA LISTA DELLE COLONNE
            m_bIsGPS = cUserFormat.IsGPS;
            if (m_bIsGPS)
            {

                foreach (TSGPSUserFormatColumn cCol in cUserFormat.ColumnsGPSList)
                {
                    // The header text is the column's ToString, and Tag keeps the object that OK
                    // reads back in header order.
                    ColumnHeader cItem = m_lvColumns.Columns.Add(cCol.ToString());
                    cItem.Tag = cCol;
                }

                // A setting of 2 maps to index 0 and any other value to index 1; OK reverses this,
                // turning index 0 into 2 and anything else into 1.
                if (Settings.Default.g_nFuso == 2)
                {
                    m_cmbFuso.SelectedIndex = 0;
                }
                else
                {
                    m_cmbFuso.SelectedIndex = 1;
                }
                m_lblFuso.Visible = true;
                m_cmbFuso.Visible = true;

                // Values 32, 33 and 34 map to indices 0, 1 and 2. Any other value leaves nothing
                // selected, and OK then saves 33.
                int nFuso = Settings.Default.g_nFusoUTM;
                if (nFuso == 32)
                {
                    m_cmbFusoUTM.SelectedIndex = 0;
                }
                else if (nFuso == 33)
                {
                    m_cmbFusoUTM.SelectedIndex = 1;
                }
                else if (nFuso == 34)
                {
                    m_cmbFusoUTM.SelectedIndex = 2;
                }
                m_lblFusoUTM.Visible = true;
                m_cmbFusoUTM.Visible = true;
            }
            else
            {
                foreach (TSUserFormatColumn cCol in cUserFormat.ColumnsList)
                {
                    ColumnHeader cItem = m_lvColumns.Columns.Add(cCol.ToString());
                    cItem.Tag = cCol;
                }
            }

		}
		//---------------------------------------------------------------------
		private void TSFormatoUtenteDlg_Load(object sender, EventArgs e)
		{
            // This runs at Load, after the constructor has set m_bIsGPS, so the offered column
            // types match the kind of format being edited.
            if (m_bIsGPS)
                m_cmbColumnType.DataSource = Program.ArchiveManager.GetGPSUserFormatColumns();
            else
			    m_cmbColumnType.DataSource = Program.ArchiveManager.GetUserFormatColumns();
		}
		//---------------------------------------------------------------------
		private void m_btnOk_Click(object sender, EventArgs e)
		{
			string strName = m_txtNome.Text;
			// Each check shows a message and returns without closing, so the dialog stays open
			// until all fields pass.
			if (string.IsNullOrEmpty(strName))
			{
				MessageBox.Show(TSCustomResource.msgFormatNameReq);
				return;
			}

			// The extension must be non-empty and start with a dot: ".csv" passes, while "csv"
			// shows the error.
			string strExtension = m_cmbExtension.Text;
			if (string.IsNullOrEmpty(strExtension))
			{
				MessageBox.Show(TSCustomResource.msgExtFileReq);
				return;
			}
			else if (strExtension[0] != '.')
			{
				MessageBox.Show(TSCustomResource.msgExtFileError);
				return;
			}

			string strSeparator = m_cmbSeparator.Text;
			if (string.IsNullOrEmpty(strSeparator))
			{
				MessageBox.Show(TSCustomResource.msgDelimReq);
				return;
			}

			if (m_lvColumns.Columns.Count == 0)
			{
				MessageBox.Show(TSCustomResource.msgNoColInser);
				return;
			}

			if (m_cmbMarche.SelectedItem == null)
			{
				MessageBox.Show(TSCustomResource.msgNoBrandSel);
				return;
			}

			if (m_bIsGPS)
			{
                List<TSGPSUserFormatColumn> cListCol = new List<TSGPSUserFormatColumn>();
				// The order of the header collection becomes the order of the format's columns.
				foreach (ColumnHeader cItemCol in m_lvColumns.Columns)
				{
                    cListCol.Add((TSGPSUserFormatColumn)cItemCol.Tag);
				}
                m_cStrumento.ColumnsGPSList = cListCol;

                int nFuso = 1;
                if (m_cmbFuso.SelectedIndex == 0)
                {
                    nFuso = 2;
                }
                Settings.Default.g_nFuso = nFuso;

                // Index 0 gives 32, index 2 gives 34, and index 1 or no selection gives 33.
                int nFusoUTM = 33;
                if (m_cmbFusoUTM.SelectedIndex == 0)
                {
                    nFusoUTM = 32;
                }
                else if (m_cmbFusoUTM.SelectedIndex == 2)
                {
                    nFusoUTM = 34;
                }
                Settings.Default.g_nFusoUTM = nFusoUTM;
                // The zone values go to the application-wide user settings, not into the format
                // object.
                Settings.Default.Save();
			}
			else
			{
				List<TSUserFormatColumn> cListCol = new List<TSUserFormatColumn>();
				foreach (ColumnHeader cItemCol in m_lvColumns.Columns)
				{
					cListCol.Add((TSUserFormatColumn)cItemCol.Tag);
				}
				m_cStrumento.ColumnsList = cListCol;
			}



			// These fields are written only after every check has passed, and the format is marked
			// as USERFORMAT.
			m_cStrumento.Nome = strName;
			m_cStrumento.CodiceMarca = ((TSStrumento)m_cmbMarche.SelectedItem).CodiceMarca;
			m_cStrumento.ExtensionFile = strExtension;
			m_cStrumento.Separator = strSeparator;
			m_cStrumento.DataFormat = TSDataFormat.USERFORMAT;

			// The Cancel button carries DialogResult.Cancel, so cancelling closes the dialog
			// without touching m_cStrumento.
			DialogResult = DialogResult.OK;
			Close();
		}
		//---------------------------------------------------------------------
		private void m_btnAdd_Click(object sender, EventArgs e)
		{
			// Nothing is checked for duplicates, so the same column type can be added more than
			// once.
			if (m_cmbColumnType.SelectedItem == null)
				return;

            ColumnHeader cItem;
			if (m_bIsGPS)
			{
                TSGPSUserFormatColumn cGps = (TSGPSUserFormatColumn)m_cmbColumnType.SelectedItem;
                cItem = m_lvColumns.Columns.Add(cGps.ToString());
				cItem.Tag = cGps;
			}
			else
			{
				TSUserFormatColumn cCol = (TSUserFormatColumn)m_cmbColumnType.SelectedItem;
				cItem = m_lvColumns.Columns.Add(cCol.ToString());
				cItem.Tag = cCol;
			}
		}
		//---------------------------------------------------------------------
		private void m_btnRemove_Click(object sender, EventArgs e)
		{
			if (m_lvColumns.Columns.Count == 0)
				return;

			// This always removes the last header, not the one the user selected.
			ColumnHeader cItem = m_lvColumns.Columns[m_lvColumns.Columns.Count - 1];
			m_lvColumns.Columns.Remove(cItem);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Text, positions and the preset items for separator, extension and zone come from the
		/// form's resources. The Click and Load handlers are connected here.
		/// </summary>
		private void InitializeComponent()
		{
            System.Windows.Forms.Label m_lblTitolo;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TSFormatoUtenteDlg));
            this.m_txtNome = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_lvColumns = new System.Windows.Forms.ListView();
            this.m_cmbSeparator = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.m_cmbExtension = new System.Windows.Forms.ComboBox();
            this.m_cmbColumnType = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_lblFusoUTM = new System.Windows.Forms.Label();
            this.m_cmbFusoUTM = new System.Windows.Forms.ComboBox();
            this.m_lblFuso = new System.Windows.Forms.Label();
            this.m_cmbFuso = new System.Windows.Forms.ComboBox();
            this.m_btnRemove = new System.Windows.Forms.Button();
            this.m_btnAdd = new System.Windows.Forms.Button();
            this.m_cmbMarche = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            m_lblTitolo = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_lblTitolo
            // 
            resources.ApplyResources(m_lblTitolo, "m_lblTitolo");
            m_lblTitolo.ForeColor = System.Drawing.Color.DimGray;
            m_lblTitolo.Name = "m_lblTitolo";
            // 
            // m_txtNome
            // 
            resources.ApplyResources(this.m_txtNome, "m_txtNome");
            this.m_txtNome.Name = "m_txtNome";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.ForeColor = System.Drawing.Color.DimGray;
            this.label8.Name = "label8";
            // 
            // m_btnOk
            // 
            resources.ApplyResources(this.m_btnOk, "m_btnOk");
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_lvColumns
            // 
            this.m_lvColumns.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
            resources.ApplyResources(this.m_lvColumns, "m_lvColumns");
            this.m_lvColumns.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(75)))), ((int)(((byte)(75)))));
            this.m_lvColumns.FullRowSelect = true;
            this.m_lvColumns.GridLines = true;
            this.m_lvColumns.HideSelection = false;
            this.m_lvColumns.MultiSelect = false;
            this.m_lvColumns.Name = "m_lvColumns";
            this.m_lvColumns.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.m_lvColumns.UseCompatibleStateImageBehavior = false;
            this.m_lvColumns.View = System.Windows.Forms.View.Details;
            // 
            // m_cmbSeparator
            // 
            this.m_cmbSeparator.FormattingEnabled = true;
            this.m_cmbSeparator.Items.AddRange(new object[] {
            resources.GetString("m_cmbSeparator.Items"),
            resources.GetString("m_cmbSeparator.Items1"),
            resources.GetString("m_cmbSeparator.Items2"),
            resources.GetString("m_cmbSeparator.Items3"),
            resources.GetString("m_cmbSeparator.Items4"),
            resources.GetString("m_cmbSeparator.Items5"),
            resources.GetString("m_cmbSeparator.Items6"),
            resources.GetString("m_cmbSeparator.Items7"),
            resources.GetString("m_cmbSeparator.Items8"),
            resources.GetString("m_cmbSeparator.Items9"),
            resources.GetString("m_cmbSeparator.Items10"),
            resources.GetString("m_cmbSeparator.Items11"),
            resources.GetString("m_cmbSeparator.Items12"),
            resources.GetString("m_cmbSeparator.Items13"),
            resources.GetString("m_cmbSeparator.Items14"),
            resources.GetString("m_cmbSeparator.Items15"),
            resources.GetString("m_cmbSeparator.Items16"),
            resources.GetString("m_cmbSeparator.Items17")});
            resources.ApplyResources(this.m_cmbSeparator, "m_cmbSeparator");
            this.m_cmbSeparator.Name = "m_cmbSeparator";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.Color.DimGray;
            this.label5.Name = "label5";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Name = "label1";
            // 
            // m_cmbExtension
            // 
            this.m_cmbExtension.FormattingEnabled = true;
            this.m_cmbExtension.Items.AddRange(new object[] {
            resources.GetString("m_cmbExtension.Items"),
            resources.GetString("m_cmbExtension.Items1"),
            resources.GetString("m_cmbExtension.Items2")});
            resources.ApplyResources(this.m_cmbExtension, "m_cmbExtension");
            this.m_cmbExtension.Name = "m_cmbExtension";
            // 
            // m_cmbColumnType
            // 
            this.m_cmbColumnType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbColumnType.FormattingEnabled = true;
            resources.ApplyResources(this.m_cmbColumnType, "m_cmbColumnType");
            this.m_cmbColumnType.Name = "m_cmbColumnType";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.DimGray;
            this.label2.Name = "label2";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_lblFusoUTM);
            this.groupBox1.Controls.Add(this.m_cmbFusoUTM);
            this.groupBox1.Controls.Add(this.m_lblFuso);
            this.groupBox1.Controls.Add(this.m_cmbFuso);
            this.groupBox1.Controls.Add(this.m_btnRemove);
            this.groupBox1.Controls.Add(this.m_btnAdd);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.m_lvColumns);
            this.groupBox1.Controls.Add(this.m_cmbColumnType);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_lblFusoUTM
            // 
            resources.ApplyResources(this.m_lblFusoUTM, "m_lblFusoUTM");
            this.m_lblFusoUTM.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblFusoUTM.Name = "m_lblFusoUTM";
            // 
            // m_cmbFusoUTM
            // 
            this.m_cmbFusoUTM.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbFusoUTM.FormattingEnabled = true;
            this.m_cmbFusoUTM.Items.AddRange(new object[] {
            resources.GetString("m_cmbFusoUTM.Items"),
            resources.GetString("m_cmbFusoUTM.Items1"),
            resources.GetString("m_cmbFusoUTM.Items2")});
            resources.ApplyResources(this.m_cmbFusoUTM, "m_cmbFusoUTM");
            this.m_cmbFusoUTM.Name = "m_cmbFusoUTM";
            // 
            // m_lblFuso
            // 
            resources.ApplyResources(this.m_lblFuso, "m_lblFuso");
            this.m_lblFuso.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblFuso.Name = "m_lblFuso";
            // 
            // m_cmbFuso
            // 
            this.m_cmbFuso.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbFuso.FormattingEnabled = true;
            this.m_cmbFuso.Items.AddRange(new object[] {
            resources.GetString("m_cmbFuso.Items"),
            resources.GetString("m_cmbFuso.Items1")});
            resources.ApplyResources(this.m_cmbFuso, "m_cmbFuso");
            this.m_cmbFuso.Name = "m_cmbFuso";
            // 
            // m_btnRemove
            // 
            resources.ApplyResources(this.m_btnRemove, "m_btnRemove");
            this.m_btnRemove.Name = "m_btnRemove";
            this.m_btnRemove.UseVisualStyleBackColor = true;
            this.m_btnRemove.Click += new System.EventHandler(this.m_btnRemove_Click);
            // 
            // m_btnAdd
            // 
            resources.ApplyResources(this.m_btnAdd, "m_btnAdd");
            this.m_btnAdd.Name = "m_btnAdd";
            this.m_btnAdd.UseVisualStyleBackColor = true;
            this.m_btnAdd.Click += new System.EventHandler(this.m_btnAdd_Click);
            // 
            // m_cmbMarche
            // 
            this.m_cmbMarche.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cmbMarche.FormattingEnabled = true;
            resources.ApplyResources(this.m_cmbMarche, "m_cmbMarche");
            this.m_cmbMarche.Name = "m_cmbMarche";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.DimGray;
            this.label3.Name = "label3";
            // 
            // TSFormatoUtenteDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.m_cmbMarche);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_cmbExtension);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_cmbSeparator);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(m_lblTitolo);
            this.Controls.Add(this.m_txtNome);
            this.Controls.Add(this.label8);
            this.Name = "TSFormatoUtenteDlg";
            this.Load += new System.EventHandler(this.TSFormatoUtenteDlg_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
	}
}
