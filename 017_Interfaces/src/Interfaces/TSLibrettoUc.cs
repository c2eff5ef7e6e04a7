/*
 * Shows the work held in Program.Libretto and Program.Coordinate in two list views on separate
 * tabs. The work is loaded either from a file chosen for import or from the serial capture file of
 * the current profile's instrument. Both paths hand the text to the instrument through PathFile
 * and DataIn and call ExtractDataByFormat, which fills the shared lists. InitializeControls then
 * rebuilds both grids from those lists. An import also passes the raw text to the main form's file
 * panel, and the two links open the main form's file and graphic views.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Interfaces
{
    /// <summary>
    /// Pannello del libretto: una scheda con stazioni e osservazioni di Program.Libretto e una
    /// scheda con Program.Coordinate; legge i file importati e i dati scaricati.
    /// </summary>
    public class TSLibrettoUc : TSBaseUc
    {
        private TabControl m_tabLibretto;
        private TabPage m_tabPageLibretto;
        private TabPage m_tabPageCoordinate;
        private ListView m_lvLibretto;
        private ListView m_lvCoordinate;
        private AppleLinkLabel m_linkFile;
        private AppleLinkLabel m_linkGrafica;

        public TSLibrettoUc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Svuota il lavoro (gia' confermato dall'utente) e le griglie e mostra la scheda del libretto
        /// </summary>
        public void Initialize()
        {
            // The shared lists are reset together with the grids so that the display and the data
            // stay in step.
            Program.Libretto = new List<TSObject>();
            Program.Coordinate = new List<TSObject>();
            m_lvLibretto.Items.Clear();
            m_lvCoordinate.Items.Clear();
            m_tabLibretto.SelectedIndex = 0;
        }

        /// <summary>
        /// Seleziona la scheda nIndex (0 libretto, 1 coordinate); -1 lascia quella corrente
        /// </summary>
        public void SetTabPage(int nIndex)
        {
            // Any out-of-range index, including -1, is ignored. For example, 2 with two tabs
            // leaves the current tab selected.
            if (nIndex >= 0 && nIndex < m_tabLibretto.TabCount)
                m_tabLibretto.SelectedIndex = nIndex;
        }

        /// <summary>
        /// Importa il file con il formato dello strumento scelto
        /// </summary>
        public void ImportFile(string csFilePath, TSStrumento cStrumento)
        {
            string csData;
            try
            {
                // A read error is reported and the import stops before the file panel or the
                // shared lists are touched.
                csData = File.ReadAllText(csFilePath, Encoding.Default);
            }
            catch (Exception ex)
            {
                MessageBox.Show(TSCustomResource.msgAttFile + " " + csFilePath + "\n" + ex.Message);
                return;
            }

            // The file panel receives the raw text before extraction, so it shows the file even if
            // parsing then fails.
            Program.MainFrm.m_cFilePnl.Initialize(csData);
            ExtractData(csData, csFilePath, cStrumento);
        }

        /// <summary>
        /// Estrae stazioni e punti dai dati ricevuti dallo strumento del profilo corrente
        /// </summary>
        public void ExtractPoints()
        {
            // The capture file lives at a fixed name in the local folder. If that file is absent
            // or there is no current profile, nothing happens and no message is shown.
            string csFilePath = TSCommon.LocalFolderPath + "\\serial_in.txt";
            TSProfile cProfile;
            if (!File.Exists(csFilePath) || !TSStrumentiMng.GetCurrentProfile(out cProfile))
                return;

            ExtractData(File.ReadAllText(csFilePath, Encoding.Default), csFilePath, cProfile.Strumento);
        }

        private void ExtractData(string csData, string csFilePath, TSStrumento cStrumento)
        {
            // Data made only of whitespace counts as empty, and the instrument is then left
            // unchanged.
            if (string.IsNullOrEmpty(csData.Trim()))
            {
                MessageBox.Show(TSCustomResource.msgNoDataFound);
                return;
            }

            // The instrument takes its input from these two properties, so they must be set before
            // ExtractDataByFormat runs.
            cStrumento.PathFile = csFilePath;
            cStrumento.DataIn = csData;
            try
            {
                // A false result stops here without refreshing the grids, and no message is shown
                // by this method.
                if (!cStrumento.ExtractDataByFormat())
                    return;
            }
            catch (Exception ex)
            {
                Program.log.Info("Errore importazione: " + ex);
                MessageBox.Show("Errore nell'elaborazione del file scaricato.\n" + ex.Message);
                return;
            }

            // The grids are rebuilt even when both lists are empty, which clears any rows left
            // from earlier data.
            if (Program.Libretto.Count == 0 && Program.Coordinate.Count == 0)
                MessageBox.Show(TSCustomResource.msgNoDataFound);
            InitializeControls();
        }

        /// <summary>
        /// Riempie le griglie con Program.Libretto e Program.Coordinate
        /// </summary>
        public void InitializeControls()
        {
            m_lvLibretto.BeginUpdate();
            m_lvLibretto.Items.Clear();
            foreach (TSObject cObj in Program.Libretto)
            {
                // Each entry is tested separately as a station and as a GPS session. An entry of
                // any other type adds no row.
                TSStation cStazione = cObj as TSStation;
                if (cStazione != null)
                {
                    // A station row is bold and fills only name, instrument height, code and
                    // comment. Its observations follow beneath, with names indented by three
                    // spaces.
                    AddRiga(m_lvLibretto, true, cStazione.Nome, F(cStazione.HStrumento), "", "", "", "", "", cStazione.Codice, cStazione.Commento);
                    foreach (TSPoint cPunto in cStazione.ListaPunti)
                        AddRiga(m_lvLibretto, false, "   " + cPunto.Nome, F(cPunto.HPrisma), F(cPunto.Angolo), F(cPunto.AngZenitale),
                                F(cPunto.DistInclinata), F(cPunto.Distanza), F(cPunto.Dislivello), cPunto.Codice, cPunto.Commento);
                }

                // A GPS session gets a bold row, and each point in its PointsList follows as an
                // indented plain row.
                TSGPSPoint cSessione = cObj as TSGPSPoint;
                if (cSessione != null)
                {
                    AddGps(cSessione, true);
                    foreach (TSGPSPoint cGps in cSessione.PointsList)
                        AddGps(cGps, false);
                }
            }
            m_lvLibretto.EndUpdate();

            FillGrigliaCoordinate(Program.Coordinate);
        }

        private void AddGps(TSGPSPoint cGps, bool bSessione)
        {
            // GPS rows reuse the libretto columns: antenna height goes in the height column,
            // latitude and longitude (8 decimals) in the two angle columns, and altitude in the
            // slope-distance column. Each value carries a prefix because the column headers do not
            // describe it.
            AddRiga(m_lvLibretto, bSessione, (bSessione ? "" : "   ") + cGps.Nome, F(cGps.HAntenna), "Lat " + cGps.Latitude.ToString("f8"),
                    "Lon " + cGps.Longitude.ToString("f8"), "Alt " + F(cGps.Altitude), "", "", cGps.Codice, cGps.Commento);
        }

        /// <summary>
        /// Riempie la griglia delle coordinate
        /// </summary>
        public void FillGrigliaCoordinate(List<TSObject> cCoordinate)
        {
            m_lvCoordinate.BeginUpdate();
            m_lvCoordinate.Items.Clear();
            // Stations appear bold among the plain points. The values fill the X, Y, Z, code and
            // comment columns in that order.
            foreach (TSObject cObj in cCoordinate)
                AddRiga(m_lvCoordinate, cObj is TSStation, cObj.Nome, F(cObj.X), F(cObj.Y), F(cObj.Z), cObj.Codice, cObj.Commento);
            m_lvCoordinate.EndUpdate();
        }

        private static string F(double dValue)
        {
            // Formats with four decimals in the current culture, e.g. 12.34567 becomes "12.3457",
            // or "12,3457" where the comma is the separator.
            return dValue.ToString("f4");
        }

        private static void AddRiga(ListView cList, bool bBold, params string[] arValori)
        {
            // The first value becomes the item text (first column), and the rest fill the subitems
            // in column order.
            ListViewItem cItem = new ListViewItem(arValori);
            if (bBold)
                cItem.Font = new Font(cList.Font, FontStyle.Bold);
            cList.Items.Add(cItem);
        }

        private void m_linkFile_Click(object sender, EventArgs e)
        {
            Program.MainFrm.ViewFile();
        }

        private void m_linkGrafica_Click(object sender, EventArgs e)
        {
            Program.MainFrm.ViewGrafica();
        }

        private static ListView NewGriglia(string csName, params string[] arColonne)
        {
            ListView cList = new ListView();
            cList.Dock = DockStyle.Fill;
            cList.FullRowSelect = true;
            cList.GridLines = true;
            cList.Name = csName;
            cList.View = View.Details;
            foreach (string csCol in arColonne)
                cList.Columns.Add(csCol, 90);
            return cList;
        }

        private void InitializeComponent()
        {
            this.m_lvLibretto = NewGriglia("m_lvLibretto", "Stazione / Punto", "H strum. / prisma", "Ang. orizz.", "Ang. zenit.",
                                           "Dist. inclinata", "Distanza", "Dislivello", "Codice", "Commento");
            this.m_lvCoordinate = NewGriglia("m_lvCoordinate", "Punto", "X (Est)", "Y (Nord)", "Z (Quota)", "Codice", "Commento");
            this.m_tabPageLibretto = new TabPage("Libretto");
            this.m_tabPageCoordinate = new TabPage("Coordinate");
            this.m_tabLibretto = new TabControl();
            this.m_linkFile = NewLink("m_linkFile", "File", new Point(10, 8), 100, 0);
            this.m_linkGrafica = NewLink("m_linkGrafica", "Grafica", new Point(120, 8), 100, 1);
            this.SuspendLayout();
            this.m_tabPageLibretto.Controls.Add(this.m_lvLibretto);
            this.m_tabPageCoordinate.Controls.Add(this.m_lvCoordinate);
            // 
            // m_tabLibretto
            // 
            this.m_tabLibretto.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_tabLibretto.Controls.Add(this.m_tabPageLibretto);
            this.m_tabLibretto.Controls.Add(this.m_tabPageCoordinate);
            this.m_tabLibretto.Location = new Point(3, 34);
            this.m_tabLibretto.Name = "m_tabLibretto";
            this.m_tabLibretto.Size = new Size(776, 549);
            this.m_tabLibretto.TabIndex = 2;
            this.m_linkFile.Click += new EventHandler(this.m_linkFile_Click);
            this.m_linkGrafica.Click += new EventHandler(this.m_linkGrafica_Click);
            // 
            // TSLibrettoUc
            // 
            this.Controls.Add(this.m_linkFile);
            this.Controls.Add(this.m_linkGrafica);
            this.Controls.Add(this.m_tabLibretto);
            this.Name = "TSLibrettoUc";
            this.Size = new Size(782, 586);
            this.ResumeLayout(false);
        }
    }
}
