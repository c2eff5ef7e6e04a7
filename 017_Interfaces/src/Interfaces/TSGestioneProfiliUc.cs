/*
 * Lists the archive's profiles in a details view and lets the user add, edit, delete, or make
 * current the selected profile. Each row carries its TSProfile in Tag. Every action works on that
 * object through Program.ArchiveManager and then calls Initialize, which rebuilds the list from
 * the archive and shows the current profile in bold again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Interfaces
{
    /// <summary>
    /// Pannello di Configura: elenco dei profili dell'archivio con il profilo corrente in grassetto;
    /// nuovo, modifica, elimina e imposta come corrente.
    /// </summary>
    public class TSGestioneProfiliUc : TSBaseUc
    {
        private ListView m_lvProfili;
        private ColumnHeader m_colNome;
        private ColumnHeader m_colMarca;
        private ColumnHeader m_colStrumento;
        private ColumnHeader m_colPorta;
        private AppleLinkLabel m_linkNuovo;
        private AppleLinkLabel m_linkModifica;
        private AppleLinkLabel m_linkElimina;
        private AppleLinkLabel m_linkCorrente;

        public TSGestioneProfiliUc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Riempie l'elenco con i profili dell'archivio
        /// </summary>
        public void Initialize()
        {
            TSProfile cCorrente;
            // The result is not checked. A null profile just leaves every row in the normal font.
            TSStrumentiMng.GetCurrentProfile(out cCorrente);

            m_lvProfili.Items.Clear();
            foreach (TSProfile cProfile in Program.ArchiveManager.Profiles)
            {
                TSStrumento cMarca;
                // A brand code with no match shows an empty Marca column.
                string csMarca = TSStrumentiMng.GetMarca(cProfile.Strumento.CodiceMarca, out cMarca) ? cMarca.Nome : "";
                ListViewItem cItem = new ListViewItem(new string[] { cProfile.Name, csMarca, cProfile.Strumento.Nome, cProfile.SerialSettings.PortName });
                cItem.Tag = cProfile;
                // Profiles are matched by Id, not by reference.
                if (cCorrente != null && cCorrente.Id == cProfile.Id)
                    cItem.Font = new Font(m_lvProfili.Font, FontStyle.Bold);
                m_lvProfili.Items.Add(cItem);
            }
        }

        private TSProfile GetProfiloSel()
        {
            // MultiSelect is off, so at most one row is selected. With no selection the user is
            // told and null is returned, and every caller then stops.
            if (m_lvProfili.SelectedItems.Count == 0)
            {
                MessageBox.Show("Selezionare un profilo.");
                return null;
            }
            return m_lvProfili.SelectedItems[0].Tag as TSProfile;
        }

        private void m_linkNuovo_Click(object sender, EventArgs e)
        {
            // The list is rebuilt only when a profile was actually created.
            if (Program.MainFrm.CreateProfile())
                Initialize();
        }

        /// <summary>
        /// Also bound to a double-click on the list.
        /// </summary>
        private void m_linkModifica_Click(object sender, EventArgs e)
        {
            TSProfile cProfile = GetProfiloSel();
            if (cProfile == null)
                return;

            using TSProfileDlg cDlg = new TSProfileDlg(cProfile);
            if (cDlg.ShowDialog(this) == DialogResult.Cancel)
                return;

            Program.ArchiveManager.UpdateProfile(cProfile);

            // se e' il profilo corrente ne aggiorno le impostazioni
            TSProfile cCorrente;
            // Matched by Id, so the edit is saved as current only when the edited profile is the
            // current one.
            if (TSStrumentiMng.GetCurrentProfile(out cCorrente) && cCorrente.Id == cProfile.Id)
                Program.ArchiveManager.SaveProfileCorrente(cProfile);
            Initialize();
        }

        private void m_linkElimina_Click(object sender, EventArgs e)
        {
            TSProfile cProfile = GetProfiloSel();
            if (cProfile == null)
                return;

            if (MessageBox.Show("Eliminare il profilo " + cProfile.Name + "?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                return;

            // A No answer leaves the archive untouched. Yes removes the profile and saves the
            // archive straight away.
            Program.ArchiveManager.Profiles.Remove(cProfile);
            Program.ArchiveManager.SaveArchive();
            Initialize();
        }

        private void m_linkCorrente_Click(object sender, EventArgs e)
        {
            TSProfile cProfile = GetProfiloSel();
            if (cProfile == null)
                return;

            Program.ArchiveManager.SaveProfileCorrente(cProfile);
            Initialize();
        }

        /// <summary>
        /// Builds the list and the four links, placed 150 pixels apart with tab indices 0 to 3, and
        /// gives the list index 4.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_lvProfili = new ListView();
            this.m_colNome = new ColumnHeader();
            this.m_colMarca = new ColumnHeader();
            this.m_colStrumento = new ColumnHeader();
            this.m_colPorta = new ColumnHeader();
            this.SuspendLayout();
            // 
            // m_lvProfili
            // 
            this.m_lvProfili.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_lvProfili.Columns.AddRange(new ColumnHeader[] { this.m_colNome, this.m_colMarca, this.m_colStrumento, this.m_colPorta });
            this.m_lvProfili.FullRowSelect = true;
            this.m_lvProfili.HideSelection = false;
            this.m_lvProfili.Location = new Point(10, 40);
            this.m_lvProfili.MultiSelect = false;
            this.m_lvProfili.Name = "m_lvProfili";
            this.m_lvProfili.Size = new Size(760, 535);
            this.m_lvProfili.TabIndex = 4;
            this.m_lvProfili.View = View.Details;
            this.m_lvProfili.DoubleClick += new EventHandler(this.m_linkModifica_Click);
            this.m_colNome.Text = "Profilo";
            this.m_colNome.Width = 180;
            this.m_colMarca.Text = "Marca";
            this.m_colMarca.Width = 180;
            this.m_colStrumento.Text = "Strumento";
            this.m_colStrumento.Width = 260;
            this.m_colPorta.Text = "Porta";
            this.m_colPorta.Width = 120;
            // 
            // link
            // 
            this.m_linkNuovo = NewLink("m_linkNuovo", "Nuovo profilo", new Point(10, 10), 145, 0);
            this.m_linkNuovo.Click += new EventHandler(this.m_linkNuovo_Click);
            this.m_linkModifica = NewLink("m_linkModifica", "Modifica", new Point(160, 10), 145, 1);
            this.m_linkModifica.Click += new EventHandler(this.m_linkModifica_Click);
            this.m_linkElimina = NewLink("m_linkElimina", "Elimina", new Point(310, 10), 145, 2);
            this.m_linkElimina.Click += new EventHandler(this.m_linkElimina_Click);
            this.m_linkCorrente = NewLink("m_linkCorrente", "Imposta come corrente", new Point(460, 10), 145, 3);
            this.m_linkCorrente.Click += new EventHandler(this.m_linkCorrente_Click);
            // 
            // TSGestioneProfiliUc
            // 
            this.Controls.Add(this.m_lvProfili);
            this.Controls.Add(this.m_linkNuovo);
            this.Controls.Add(this.m_linkModifica);
            this.Controls.Add(this.m_linkElimina);
            this.Controls.Add(this.m_linkCorrente);
            this.Name = "TSGestioneProfiliUc";
            this.Size = new Size(782, 586);
            this.ResumeLayout(false);
        }
    }
}
