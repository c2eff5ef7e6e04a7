/*
 * Lets the user choose a brand, an instrument of that brand and a file path, and returns the
 * instrument and path through StrumentoSel and FilePath once OK closes the form with
 * DialogResult.OK. On load the brand list is bound, which rebinds the instrument list through
 * SelectedIndexChanged, and the current profile's brand and instrument are preselected when a
 * profile exists. One form serves both directions: the constructor flag sets the title, picks a
 * save or an open file dialog, and decides whether OK requires the file to exist already.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Interfaces
{
    /// <summary>
    /// Scelta dello strumento (marca e strumento, preselezionati dal profilo corrente) e del file da
    /// importare o, in esportazione, del file da scrivere.
    /// </summary>
    public class TSImportFileDlg : TSBaseDlg
    {
        private bool m_bExport;
        /// <summary>
        /// Written only after OK passes validation, so if the dialog is cancelled FilePath still
        /// returns its initial value.
        /// </summary>
        private string m_csFilePath = "";
        private TSStrumento m_cStrumentoSel;

        private Label m_lblMarca;
        private ComboBox m_cmbMarche;
        private Label m_lblStrumento;
        private ComboBox m_cmbStrumenti;
        private Label m_lblFile;
        private TextBox m_txtFile;
        private Button m_btnSfoglia;
        private Button m_btnOk;
        private Button m_btnCancel;

        public string FilePath
        {
            get { return m_csFilePath; }
        }

        public TSStrumento StrumentoSel
        {
            get { return m_cStrumentoSel; }
        }

        public TSImportFileDlg(bool bExport)
        {
            m_bExport = bExport;
            InitializeComponent();
            this.Text = bExport ? "Esporta File" : "Importa File";
        }

        private void TSImportFileDlg_Load(object sender, EventArgs e)
        {
            m_cmbMarche.DisplayMember = "Nome";
            m_cmbStrumenti.DisplayMember = "Nome";
            // DisplayMember is set before binding so items show their Nome at once. Binding a
            // non-empty list selects its first brand, which raises SelectedIndexChanged and fills
            // m_cmbStrumenti.
            m_cmbMarche.DataSource = TSStrumentiMng.GetElencoMarche();

            // preseleziono lo strumento del profilo corrente
            TSProfile cProfile;
            if (!TSStrumentiMng.GetCurrentProfile(out cProfile))
                return;
            // Brands are matched to the profile by CodiceMarca. Selecting the match rebinds
            // m_cmbStrumenti to that brand's instruments, so the inner loop searches the right
            // list.
            foreach (TSStrumento cMarca in TSStrumentiMng.GetElencoMarche())
            {
                if (cMarca.CodiceMarca != cProfile.Strumento.CodiceMarca)
                    continue;
                m_cmbMarche.SelectedItem = cMarca;
                foreach (TSStrumento cStrumento in (List<TSStrumento>)m_cmbStrumenti.DataSource)
                {
                    if (cStrumento.CodiceStrumento == cProfile.Strumento.CodiceStrumento)
                        m_cmbStrumenti.SelectedItem = cStrumento;
                }
            }
        }

        private void m_cmbMarche_SelectedIndexChanged(object sender, EventArgs e)
        {
            TSStrumento cMarca = m_cmbMarche.SelectedItem as TSStrumento;
            // SelectedItem is null when the brand list is empty, and the instrument list then
            // keeps its previous source.
            if (cMarca != null)
                m_cmbStrumenti.DataSource = TSStrumentiMng.GetElencoStrumenti(cMarca.CodiceMarca);
        }

        private void m_btnSfoglia_Click(object sender, EventArgs e)
        {
            TSStrumento cStrumento = m_cmbStrumenti.SelectedItem as TSStrumento;
            // Browsing needs an instrument because the dialog title, filter and default extension
            // all come from it.
            if (cStrumento == null)
            {
                MessageBox.Show(TSCustomResource.msgNoStrumSel);
                return;
            }

            using FileDialog cDlg = m_bExport ? (FileDialog)new SaveFileDialog() : new OpenFileDialog();
            cDlg.Title = (m_bExport ? "Esporta File " : "Apri File ") + cStrumento.Nome;
            // The instrument's own filter entry comes first, so it is the initial choice. "All
            // files" is offered as a second entry.
            cDlg.Filter = cStrumento.GetExtensionFileFromFormat() + "|Tutti i files|*.*";
            cDlg.DefaultExt = cStrumento.ExtensionFile;
            if (cDlg.ShowDialog(this) == DialogResult.OK)
                m_txtFile.Text = cDlg.FileName;
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            // Assigned before validation, so StrumentoSel may be non-null even when OK is rejected
            // and the form stays open.
            m_cStrumentoSel = m_cmbStrumenti.SelectedItem as TSStrumento;
            if (m_cStrumentoSel == null)
            {
                MessageBox.Show(TSCustomResource.msgNoStrumSel);
                return;
            }
            // An empty path is rejected in both modes. Existence is checked only on import, since
            // an export may write a new file.
            if (string.IsNullOrEmpty(m_txtFile.Text) || (!m_bExport && !System.IO.File.Exists(m_txtFile.Text)))
            {
                MessageBox.Show(TSCustomResource.msgAttFile + " " + m_txtFile.Text + " non trovato!");
                return;
            }

            m_csFilePath = m_txtFile.Text;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            this.m_lblMarca = new Label();
            this.m_cmbMarche = new ComboBox();
            this.m_lblStrumento = new Label();
            this.m_cmbStrumenti = new ComboBox();
            this.m_lblFile = new Label();
            this.m_txtFile = new TextBox();
            this.m_btnSfoglia = new Button();
            this.m_btnOk = new Button();
            this.m_btnCancel = new Button();
            this.SuspendLayout();
            // 
            // m_lblMarca / m_cmbMarche
            // 
            this.m_lblMarca.Location = new Point(12, 15);
            this.m_lblMarca.Name = "m_lblMarca";
            this.m_lblMarca.Size = new Size(90, 20);
            this.m_lblMarca.Text = "Marca";
            this.m_cmbMarche.DropDownStyle = ComboBoxStyle.DropDownList;
            this.m_cmbMarche.Location = new Point(110, 12);
            this.m_cmbMarche.Name = "m_cmbMarche";
            this.m_cmbMarche.Size = new Size(330, 21);
            this.m_cmbMarche.TabIndex = 0;
            this.m_cmbMarche.SelectedIndexChanged += new EventHandler(this.m_cmbMarche_SelectedIndexChanged);
            // 
            // m_lblStrumento / m_cmbStrumenti
            // 
            this.m_lblStrumento.Location = new Point(12, 45);
            this.m_lblStrumento.Name = "m_lblStrumento";
            this.m_lblStrumento.Size = new Size(90, 20);
            this.m_lblStrumento.Text = "Strumento";
            this.m_cmbStrumenti.DropDownStyle = ComboBoxStyle.DropDownList;
            this.m_cmbStrumenti.Location = new Point(110, 42);
            this.m_cmbStrumenti.Name = "m_cmbStrumenti";
            this.m_cmbStrumenti.Size = new Size(330, 21);
            this.m_cmbStrumenti.TabIndex = 1;
            // 
            // m_lblFile / m_txtFile / m_btnSfoglia
            // 
            this.m_lblFile.Location = new Point(12, 75);
            this.m_lblFile.Name = "m_lblFile";
            this.m_lblFile.Size = new Size(90, 20);
            this.m_lblFile.Text = "File";
            this.m_txtFile.Location = new Point(110, 72);
            this.m_txtFile.Name = "m_txtFile";
            this.m_txtFile.Size = new Size(250, 20);
            this.m_txtFile.TabIndex = 2;
            this.m_btnSfoglia.Location = new Point(365, 71);
            this.m_btnSfoglia.Name = "m_btnSfoglia";
            this.m_btnSfoglia.Size = new Size(75, 23);
            this.m_btnSfoglia.TabIndex = 3;
            this.m_btnSfoglia.Text = "Sfoglia...";
            this.m_btnSfoglia.Click += new EventHandler(this.m_btnSfoglia_Click);
            // 
            // m_btnOk / m_btnCancel
            // 
            this.m_btnOk.Location = new Point(284, 110);
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.Size = new Size(75, 23);
            this.m_btnOk.TabIndex = 4;
            this.m_btnOk.Text = "OK";
            this.m_btnOk.Click += new EventHandler(this.m_btnOk_Click);
            this.m_btnCancel.DialogResult = DialogResult.Cancel;
            this.m_btnCancel.Location = new Point(365, 110);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new Size(75, 23);
            this.m_btnCancel.TabIndex = 5;
            this.m_btnCancel.Text = "Annulla";
            // 
            // TSImportFileDlg
            // 
            this.AcceptButton = this.m_btnOk;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new Size(452, 145);
            this.Controls.Add(this.m_lblMarca);
            this.Controls.Add(this.m_cmbMarche);
            this.Controls.Add(this.m_lblStrumento);
            this.Controls.Add(this.m_cmbStrumenti);
            this.Controls.Add(this.m_lblFile);
            this.Controls.Add(this.m_txtFile);
            this.Controls.Add(this.m_btnSfoglia);
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnCancel);
            this.Name = "TSImportFileDlg";
            this.Load += new EventHandler(this.TSImportFileDlg_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
