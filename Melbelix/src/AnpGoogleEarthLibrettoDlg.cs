/*
 * Shows a survey booklet on a globe page hosted in the WebBrowser control, with calls going both
 * ways between the form and the page. ReadPoints loads stations, GPS stations, alignments and
 * polygons from the temporary XML into m_cLibretto and fills the tree. For a non-GPS booklet the
 * user then builds m_cSelectedPoints, the support points that carry WGS84 coordinates, in three
 * ways: clicking the globe (geEvent fills the latitude and longitude boxes) and registering a tree
 * point, picking a list row, or looking names up through AnFiducialiMng. LoadPointsInGoogle hands
 * that list to the booklet, turns the booklet into KML text and sends it to the page. Every page
 * call waits for geReady, which the page script invokes through ObjectForScripting once the
 * plug-in has loaded, so the load sequence sets the URL first and pushes options, layers and KML
 * only later.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Interfaces;

namespace Melbelix
{
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    [System.Runtime.InteropServices.ComVisible(true)]
    public partial class AnpGoogleEarthLibrettoDlg : Form
    {
        /// <summary>
        /// Support points chosen for the projection and shown in m_lvPoints. Entries are identified
        /// by Name, so AddRow replaces an entry with the same Name instead of adding a second one.
        /// LoadPointsInGoogle hands this same list object to the booklet.
        /// </summary>
        List<AnPoint> m_cSelectedPoints = new List<AnPoint>();

        /// <summary>
        /// Booklet built by ReadPoints. It is created before the file check, so after a missing
        /// file it is an empty booklet rather than null.
        /// </summary>
        Libretto m_cLibretto;

        /// <summary>
        /// Last clicked globe position in decimal degrees, written by geEvent together with the DMS
        /// text shown in the latitude and longitude boxes.
        /// </summary>
        double m_dLatitudineSelected;
        double m_dLongitudeSelected;

        /// <summary>
        /// Set only by geReady. Every invoke_ helper checks it, so no script call reaches the page
        /// before the page has reported that the plug-in loaded.
        /// </summary>
        bool geIsReady = false;

        public AnpGoogleEarthLibrettoDlg()
        {
            InitializeComponent();
        }




        #region Javascript related methods

        /// <summary>
        /// Generic script call on the hosted page; it does nothing until geReady has fired.
        /// </summary>
        private void invoke_javascript(string function, object[] args)
        {
            if (geIsReady)
                this.webBrowserGe.Document.InvokeScript(function, args);
        }
        private void invoke_toggleGeOptions()
        {
            if (geIsReady)
            {
                // Positional arguments for the page's toggleGeOptions: status bar, grid, two fixed
                // false values, atmosphere, a fixed true value, then navigation. The order must
                // match the script's parameter list.
                object[] args = new object[] {  this.m_mnuStatusBar.Checked,
											 this.m_mnuGrid.Checked,
											 false,
											 false,
											 this.m_mnuAtmosph.Checked,
											 true,
											 this.m_mnuNavigation.Checked};

                this.webBrowserGe.Document.InvokeScript("toggleGeOptions", args);
            }
        }
        private void invoke_toggleGeLayers()
        {
            if (geIsReady)
            {
                // Terrain, roads, borders, buildings in that order, matching toggleGeLayers'
                // parameters. The Layers menu lists buildings before borders, so keep this array
                // in the script's order, not the menu's.
                object[] args = new object[] {  this.m_mnuTerr.Checked,
											 this.m_mnuRoad.Checked,
											 this.m_mnuBorder.Checked,
											 this.m_mnuBuild.Checked};

                this.webBrowserGe.Document.InvokeScript("toggleGeLayers", args);
            }
        }
        private void invoke_loadStringKml(string csKml)
        {
            if (geIsReady)
            {
                // Empty text means there is nothing to show; returning here also keeps it away
                // from LoadXml below.
                if (0 == csKml.Length)
                    return;
                // The KML text itself goes to the page first; the same text is then parsed here
                // only to find where to point the view.
                this.webBrowserGe.Document.InvokeScript("parseKmlFromTextarea", new string[] { csKml });
                string latitude = "", longitude = "";

                //for the corresponding location
                XmlDocument myXmlDocument = new XmlDocument();
                myXmlDocument.LoadXml(csKml);
                // Takes the first longitude and latitude elements found anywhere in the document.
                // If either is absent, its empty string is what ConvertToDouble receives.
                XmlNodeList nodeList = myXmlDocument.GetElementsByTagName("longitude");
                if (nodeList.Count > 0)
                    longitude = nodeList[0].InnerText;

                nodeList = myXmlDocument.GetElementsByTagName("latitude");
                if (nodeList.Count > 0)
                    latitude = nodeList[0].InnerText;

                // toggleView receives latitude, longitude, two fixed "0" strings and "1200". The
                // tree double-click and find handlers call it with "30" and "50" as the last value
                // instead.
                object[] args = new object[] {  AnUtil.ConvertToDouble(latitude),
											 AnUtil.ConvertToDouble(longitude),
											 "0",
											 "0",
											 "1200"};
                this.webBrowserGe.Document.InvokeScript("toggleView", args);                
            }
        }

        private void invoke_loadNetworkLink(string uri)
        {
            if (geIsReady)
            {
                // Unlike invoke_loadStringKml, this takes a file path; a missing file is ignored
                // without any message.
                if( !File.Exists(uri) )
                    return;

                //change local style for the loaded kml file
                StreamReader eStreamReader = new StreamReader(uri);
                string sKmlString = eStreamReader.ReadToEnd();
                eStreamReader.Close();
                // The file is read twice: once as text for the page, and once through
                // XmlDocument.Load to find the position.
                this.webBrowserGe.Document.InvokeScript("parseKmlFromTextarea", new string[] { sKmlString });

                string latitude = "", longitude = "";

                //for the corresponding location
                XmlDocument myXmlDocument = new XmlDocument();
                myXmlDocument.Load(uri);
                XmlNodeList nodeList = myXmlDocument.GetElementsByTagName("longitude");
                if (nodeList.Count > 0)
                    longitude = nodeList[0].InnerText;

                nodeList = myXmlDocument.GetElementsByTagName("latitude");
                if (nodeList.Count > 0)
                    latitude = nodeList[0].InnerText;

                // The position is sent as a search string, latitude then longitude in DMS joined
                // by ", ", to toggleGeLocation rather than to toggleView.
                string saTempLocation = TSConvertAngle.DegToDms( AnUtil.ConvertToDouble(latitude) ) + ", " + TSConvertAngle.DegToDms( AnUtil.ConvertToDouble(longitude) );

                this.webBrowserGe.Document.InvokeScript("toggleGeLocation", new string[] { saTempLocation });
            }
        }
        #endregion

        #region Events handler

        /// <summary>
        /// Navigation starts before the booklet is read, so the page loads while ReadPoints and the
        /// fiducial lookup run. Any KML pushed during that time is dropped by the geIsReady checks
        /// and sent again from geReady.
        /// </summary>
        private void AnGetPointsDlg_Load(object sender, EventArgs e)
        {
            InitNavigate();
            Startgoogle();
        }






        /// <summary>
        /// Loads the booklet and prepares the side panel. A non-GPS booklet needs WGS84 support
        /// points, so the web lookup runs at once. A GPS booklet already has its own coordinates,
        /// so the point panel is hidden and the tree takes its space.
        /// </summary>
        public void Startgoogle()
        {
            ReadPoints();

            if (!m_cLibretto.IsGps())
            {
                StartSearchPF();
            }
            else
            {
                this.m_pnlInsertPoint.Visible = false;
                // 226 is the height of m_pnlInsertPoint, so the tree grows over the hidden panel:
                // 222 + 226 = 448 pixels with the designer size.
                this.m_tvLibretto.Size = new System.Drawing.Size(m_tvLibretto.Size.Width, m_tvLibretto.Size.Height + 226);
            }

            m_txtLocation.Focus();
        }



        private void InitNavigate()
        {
            // The page's script reaches this form through ObjectForScripting (hence ComVisible on
            // the class) and calls geReady, geFailed and geEvent on it.
            this.webBrowserGe.IsWebBrowserContextMenuEnabled = false;
            this.webBrowserGe.WebBrowserShortcutsEnabled = false;
            this.webBrowserGe.AllowWebBrowserDrop = false;
            this.webBrowserGe.ObjectForScripting = this;

            // DoEvents lets the control start loading the page before the rest of the load handler
            // runs on the UI thread.
            this.webBrowserGe.Url = new Uri(AnCommon.FileGEPath);
            Application.DoEvents();
        }

        /// <summary>
        /// Runs the name lookup behind a progress window and projects the booklet only when at
        /// least two coordinates were found, the same minimum that m_btnOk_Click asks for.
        /// </summary>
        private void StartSearchPF()
        {
            AnProgressBar2 cProgressBar = new AnProgressBar2("Caricamento Punti","Ricerca Coordinate Punti Fiduciali in corso...");

            cProgressBar.Show(this);

            // DoEvents lets the progress window paint before the blocking lookup starts.
            Application.DoEvents();
            this.Focus();

            int iCount = SearchPF();

            cProgressBar.Close();

            // iCount counts stations as well as points. For example, one station and one point
            // found gives 2, which triggers the projection.
            if (iCount >= 2)
            {

                LoadPointsInGoogle();
            }
        }

        /// <summary>
        /// Called by the page script once the plug-in is up. It enables script calls, applies the
        /// current menu check states, and then reuses the OK handler so points gathered during
        /// loading are shown. For a non-GPS booklet with fewer than two located points, this shows
        /// the warning instead.
        /// </summary>
        public void geReady(string earthVersion, string pluginVersion, string apiVersion)
        {
            this.geIsReady = true;

            this.invoke_toggleGeOptions();
            this.invoke_toggleGeLayers();

            //load kml if already
            this.m_btnOk_Click(null, null);
        }
        public void geFailed()
        {
            MessageBox.Show("The plug-in has failed to load, try pressing the refreh button", "Ge Error!");
        }
        /// <summary>
        /// Called by the page on a globe click; only screenLat and screenLong are used. The DMS
        /// text placed in the boxes is what InsertPoint and m_mnuAssCoordinatw_Click parse back
        /// with DmsToDeg.
        /// </summary>
        public void geEvent(string time, string type, string sX, string sY,
							string cX, string cY, string screenLat, string screenLong,
							string screenAlt)
        {
            m_dLatitudineSelected = AnUtil.ConvertToDouble(screenLat);
            m_txtLatitude.Text = TSConvertAngle.DegToDms( m_dLatitudineSelected );

            m_dLongitudeSelected = AnUtil.ConvertToDouble(screenLong);
            m_txtLongitude.Text = TSConvertAngle.DegToDms( m_dLongitudeSelected );

        }

        /// <summary>
        /// Each check item sends the whole option set (or, below, the whole layer set) again, not
        /// only the value that changed.
        /// </summary>
        private void m_mnuStatusBar_CheckStateChanged(object sender, EventArgs e)
        {
            this.invoke_toggleGeOptions();
        }

        private void m_mnuGrid_CheckStateChanged(object sender, EventArgs e)
        {
            this.invoke_toggleGeOptions();
        }

        private void m_mnuAtmosph_CheckStateChanged(object sender, EventArgs e)
        {
            this.invoke_toggleGeOptions();
        }

        private void m_mnuNavigation_CheckStateChanged(object sender, EventArgs e)
        {
            this.invoke_toggleGeOptions();
        }

        private void m_mnuTerr_CheckStateChanged(object sender, EventArgs e)
        {
            this.invoke_toggleGeLayers();
        }

        private void m_mnuRoad_CheckStateChanged(object sender, EventArgs e)
        {
            this.invoke_toggleGeLayers();
        }

        private void m_mnuBuild_CheckStateChanged(object sender, EventArgs e)
        {
            this.invoke_toggleGeLayers();
        }

        private void m_mnuBorder_CheckStateChanged(object sender, EventArgs e)
        {
            this.invoke_toggleGeLayers();
        }

        #endregion


        /// <summary>
        /// Builds m_cLibretto from the XML at AnCommon.FileXmlTmpPath and fills the tree under its
        /// root node. Each element group is found with GetElementsByTagName anywhere in the
        /// document. Child elements are matched by name and unknown ones are skipped. Each object
        /// is added to its list before its fields are read, so an entry with no Name child stays in
        /// the list with default values.
        /// </summary>
        private void ReadPoints()
        {
            m_cLibretto = new Libretto();
            string sFileName = AnCommon.FileXmlTmpPath;

            if (!File.Exists(sFileName))
            {
                AnUtil.AnpMessageError("Errore nella lettura dei punti impossibile continuare.");
                // Close is requested, but the method still returns normally, so Startgoogle goes
                // on with the empty booklet.
                this.Close();
                return;
            }

            XmlDocument myXmlDocument = new XmlDocument();
            myXmlDocument.Load(sFileName);
            // Stazione elements give ordinary stations, each with Name, Commento, X, Y, Z and a
            // Punti list of points that have the same fields.
            XmlNodeList nodeList = myXmlDocument.GetElementsByTagName("Stazione");
            foreach (XmlNode OpereNode in nodeList)
            {
                AnStazione cStazione = new AnStazione();
                this.m_cLibretto.Stazioni.Add(cStazione);

                foreach (XmlNode stazioneNode in OpereNode.ChildNodes)
                {
                    if (stazioneNode.Name == "Name") cStazione.Name = stazioneNode.InnerText;
                    else if (stazioneNode.Name == "Commento") cStazione.Commento = stazioneNode.InnerText;
                    else if (stazioneNode.Name == "X") cStazione.X = AnUtil.ConvertToDouble(stazioneNode.InnerText);
                    else if (stazioneNode.Name == "Y") cStazione.Y = AnUtil.ConvertToDouble(stazioneNode.InnerText);
                    else if (stazioneNode.Name == "Z") cStazione.Z = AnUtil.ConvertToDouble(stazioneNode.InnerText);

                    else if (stazioneNode.Name == "Punti")
                    {
                        foreach (XmlNode puntoNode in stazioneNode.ChildNodes)
                        {
                            AnPoint cPoint = new AnPoint();
                            cStazione.Points.Add(cPoint);

                            foreach (XmlNode paramNode in puntoNode.ChildNodes)
                            {
                                if (paramNode.Name == "Name") cPoint.Name = paramNode.InnerText;
                                else if (paramNode.Name == "Commento") cPoint.Commento = paramNode.InnerText;
                                else if (paramNode.Name == "X") cPoint.X = AnUtil.ConvertToDouble(paramNode.InnerText);
                                else if (paramNode.Name == "Y") cPoint.Y = AnUtil.ConvertToDouble(paramNode.InnerText);
                                else if (paramNode.Name == "Z") cPoint.Z = AnUtil.ConvertToDouble(paramNode.InnerText);
                            }
                        }
                    }

                }
            }


            //leggo gps
            nodeList = myXmlDocument.GetElementsByTagName("StazioneGps");
            // GPS stations and their points also carry GpsX, GpsY and GpsZ.
            // m_tvLibretto_DoubleClick adds the station's values and the point's values to get the
            // point's position.
            foreach (XmlNode OpereNode in nodeList)
            {
                AnStazioneGps cStazione = new AnStazioneGps();
                this.m_cLibretto.StazioniGps.Add(cStazione);

                foreach (XmlNode stazioneNode in OpereNode.ChildNodes)
                {
                    if (stazioneNode.Name == "Name") cStazione.Name = stazioneNode.InnerText;
                    else if (stazioneNode.Name == "Commento") cStazione.Commento = stazioneNode.InnerText;
                    else if (stazioneNode.Name == "X") cStazione.X = AnUtil.ConvertToDouble(stazioneNode.InnerText);
                    else if (stazioneNode.Name == "Y") cStazione.Y = AnUtil.ConvertToDouble(stazioneNode.InnerText);
                    else if (stazioneNode.Name == "Z") cStazione.Z = AnUtil.ConvertToDouble(stazioneNode.InnerText);
                    else if (stazioneNode.Name == "GpsX") cStazione.GpsX = AnUtil.ConvertToDouble(stazioneNode.InnerText);
                    else if (stazioneNode.Name == "GpsY") cStazione.GpsY = AnUtil.ConvertToDouble(stazioneNode.InnerText);
                    else if (stazioneNode.Name == "GpsZ") cStazione.GpsZ = AnUtil.ConvertToDouble(stazioneNode.InnerText);

                    else if (stazioneNode.Name == "PuntiGps")
                    {
                        foreach (XmlNode puntoNode in stazioneNode.ChildNodes)
                        {
                            AnPointGps cPoint = new AnPointGps();
                            cStazione.Points.Add(cPoint);

                            foreach (XmlNode paramNode in puntoNode.ChildNodes)
                            {
                                if (paramNode.Name == "Name") cPoint.Name = paramNode.InnerText;
                                else if (paramNode.Name == "Commento") cPoint.Commento = paramNode.InnerText;
                                else if (paramNode.Name == "X") cPoint.X = AnUtil.ConvertToDouble(paramNode.InnerText);
                                else if (paramNode.Name == "Y") cPoint.Y = AnUtil.ConvertToDouble(paramNode.InnerText);
                                else if (paramNode.Name == "Z") cPoint.Z = AnUtil.ConvertToDouble(paramNode.InnerText);
                                else if (paramNode.Name == "GpsX") cPoint.GpsX = AnUtil.ConvertToDouble(paramNode.InnerText);
                                else if (paramNode.Name == "GpsY") cPoint.GpsY = AnUtil.ConvertToDouble(paramNode.InnerText);
                                else if (paramNode.Name == "GpsZ") cPoint.GpsZ = AnUtil.ConvertToDouble(paramNode.InnerText);
                            }
                        }
                    }

                }
            }

            //AnAllineamento
            nodeList = myXmlDocument.GetElementsByTagName("Allineamento");
            // Alignments use the same point layout as stations; they are stored in the booklet but
            // not put in the tree.
            foreach (XmlNode OpereNode in nodeList)
            {
                AnAllineamento cAllineamento = new AnAllineamento();
                this.m_cLibretto.Allineamento.Add(cAllineamento);

                foreach (XmlNode allinNode in OpereNode.ChildNodes)
                {
                    if (allinNode.Name == "Name") cAllineamento.Name = allinNode.InnerText;
                    else if (allinNode.Name == "Commento") cAllineamento.Commento = allinNode.InnerText;
                    else if (allinNode.Name == "X") cAllineamento.X = AnUtil.ConvertToDouble(allinNode.InnerText);
                    else if (allinNode.Name == "Y") cAllineamento.Y = AnUtil.ConvertToDouble(allinNode.InnerText);
                    else if (allinNode.Name == "Z") cAllineamento.Z = AnUtil.ConvertToDouble(allinNode.InnerText);

                    else if (allinNode.Name == "Punti")
                    {
                        foreach (XmlNode puntoNode in allinNode.ChildNodes)
                        {
                            AnPoint cPoint = new AnPoint();
                            cAllineamento.Points.Add(cPoint);

                            foreach (XmlNode paramNode in puntoNode.ChildNodes)
                            {
                                if (paramNode.Name == "Name") cPoint.Name = paramNode.InnerText;
                                else if (paramNode.Name == "Commento") cPoint.Commento = paramNode.InnerText;
                                else if (paramNode.Name == "X") cPoint.X = AnUtil.ConvertToDouble(paramNode.InnerText);
                                else if (paramNode.Name == "Y") cPoint.Y = AnUtil.ConvertToDouble(paramNode.InnerText);
                                else if (paramNode.Name == "Z") cPoint.Z = AnUtil.ConvertToDouble(paramNode.InnerText);
                            }
                        }
                    }

                }
            }

            //AnPoligono
            nodeList = myXmlDocument.GetElementsByTagName("Poligono");
            // Polygons carry a Name, an integer Colore parsed with Convert.ToInt32, and a Punti
            // list read as vertices. Like alignments, they do not appear in the tree.
            foreach (XmlNode OpereNode in nodeList)
            {
                AnPoligono cPolygon = new AnPoligono();
                this.m_cLibretto.Poligono.Add(cPolygon);

                foreach (XmlNode allinNode in OpereNode.ChildNodes)
                {
                    if (allinNode.Name == "Name") cPolygon.Name = allinNode.InnerText;
                    else if (allinNode.Name == "Colore") cPolygon.Colore = System.Convert.ToInt32(allinNode.InnerText);

                    else if (allinNode.Name == "Punti")
                    {
                        foreach (XmlNode puntoNode in allinNode.ChildNodes)
                        {
                            AnVertex cPoint = new AnVertex();
                            cPolygon.Vertex.Add(cPoint);

                            foreach (XmlNode paramNode in puntoNode.ChildNodes)
                            {
                                if (paramNode.Name == "Name") cPoint.Name = paramNode.InnerText;
                                else if (paramNode.Name == "Commento") cPoint.Commento = paramNode.InnerText;
                                else if (paramNode.Name == "X") cPoint.X = AnUtil.ConvertToDouble(paramNode.InnerText);
                                else if (paramNode.Name == "Y") cPoint.Y = AnUtil.ConvertToDouble(paramNode.InnerText);
                                else if (paramNode.Name == "Z") cPoint.Z = AnUtil.ConvertToDouble(paramNode.InnerText);
                            }
                        }
                    }

                }
            }


            System.Windows.Forms.TreeNode parentNode = m_tvLibretto.Nodes[0];

            // GPS stations are listed only for a GPS booklet, and they come before the ordinary
            // stations, which are always added. Image index 0 marks a station and 2 marks a point.
            // Each node's Tag holds its object for the selection and double-click handlers.
            if (m_cLibretto.IsGps())
            {
                foreach (AnStazioneGps cSta in m_cLibretto.StazioniGps)
                {
                    System.Windows.Forms.TreeNode newTreeNode0 = parentNode.Nodes.Add(cSta.Name, cSta.Name, 0, 0);
                    newTreeNode0.Tag = cSta;

                    foreach (AnPointGps cPoint in cSta.Points)
                    {
                        System.Windows.Forms.TreeNode newTreeNode = newTreeNode0.Nodes.Add(cPoint.Name, cPoint.Name, 2, 2);
                        newTreeNode.Tag = cPoint;
                    }
                }
            }

            foreach (AnStazione cSta in m_cLibretto.Stazioni)
            {
                System.Windows.Forms.TreeNode newTreeNode0 = parentNode.Nodes.Add(cSta.Name, cSta.Name, 0, 0);
                newTreeNode0.Tag = cSta;

                foreach (AnPoint cPoint in cSta.Points)
                {
                    System.Windows.Forms.TreeNode newTreeNode = newTreeNode0.Nodes.Add(cPoint.Name, cPoint.Name, 2, 2);
                    newTreeNode.Tag = cPoint;
                }
            }
            m_tvLibretto.Nodes[0].Expand();
        }

        /// <summary>
        /// Rebuilds the list view from m_cSelectedPoints, showing each point's latitude and
        /// longitude as DMS text separated by ", ". Every edit path ends here, so the view always
        /// mirrors the list.
        /// </summary>
        private void InitGriglia()
        {
            m_lvPoints.Items.Clear();

            ListViewItem lvItem;
            foreach (AnPoint cPoint in m_cSelectedPoints)
            {
                lvItem = new ListViewItem(cPoint.Name);

                lvItem.SubItems.Add(TSConvertAngle.DegToDms( cPoint.Latitude ) + ", " + TSConvertAngle.DegToDms( cPoint.Longitude ) );

                lvItem.Tag = cPoint;
                m_lvPoints.Items.Add(lvItem);
            }

            m_lvPoints.Refresh();
        }

        /// <summary>
        /// A non-GPS booklet needs at least two selected points with both coordinates non-zero. For
        /// example, (45.1, 9.2) and (0, 9.3) count as one, so the warning appears and nothing is
        /// sent. A GPS booklet skips this check.
        /// </summary>
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (!m_cLibretto.IsGps())
            {

                int iCount = 0;
                foreach (AnPoint cPoint in m_cSelectedPoints)
                {
                    if (cPoint.Latitude != 0 && cPoint.Longitude != 0)
                        iCount++;
                }

                if (iCount < 2)
                {
                    AnUtil.AnpMessageWarning("Attenzione inserire almeno due punti");
                    return;
                }
            }


            LoadPointsInGoogle();
        }

        private void LoadPointsInGoogle()
        {
            // Hands over the list object itself, so later edits in this dialog are seen by the
            // booklet too.
            m_cLibretto.ListPointCeliGPS = m_cSelectedPoints;

            string sFileName = "";
            // The ref string comes back holding KML text, which invoke_loadStringKml parses with
            // LoadXml, so it is passed on as text, not as a path.
            m_cLibretto.ConvertLibrettoToKml(ref sFileName);

            invoke_loadStringKml(sFileName);
        }

        /// <summary>
        /// Asks for a place name in a separate dialog and sends it to the page's search; cancelling
        /// leaves the view unchanged.
        /// </summary>
        private void m_mnuLocal_Click(object sender, EventArgs e)
        {
            using AnGeLocalitaDlg dlg = new AnGeLocalitaDlg();
            if (dlg.ShowDialog(this) == DialogResult.Cancel)
                return;
            // Get what the user entered in the address search box...
            string sLocation = dlg.Localita;

            if (geIsReady)
                this.webBrowserGe.Document.InvokeScript("toggleGeLocation", new string[] { sLocation });
        }

        private void m_mnuModify_Click(object sender, EventArgs e)
        {
            ModifyRow();
        }

        private void m_lvPoints_DoubleClick(object sender, EventArgs e)
        {
            ModifyRow();
        }

        private void m_lvPoints_KeyUp(object sender, KeyEventArgs e)
        {
            // Key code 46 removes the selected row, as the Elimina menu item does.
            if (e.KeyValue == 46)
                DeleteRow();
        }

        private void eliminaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DeleteRow();
        }



        /// <summary>
        /// Inserts or replaces by Name, then rebuilds the view. With entries A and B, adding a
        /// point named B puts it at index 1 in place of the old B; a new name is appended at the
        /// end.
        /// </summary>
        private void AddRow(AnPoint cPoint)
        {
            int iCount = m_cSelectedPoints.Count;
            for (int i = 0; i < iCount; i++)
            {
                AnPoint cTmp = m_cSelectedPoints[i];

                if (cPoint.Name == cTmp.Name)
                {
                    m_cSelectedPoints[i] = cPoint;

                    InitGriglia();
                    return;
                }
            }

            m_cSelectedPoints.Add(cPoint);

            InitGriglia();
        }

        /// <summary>
        /// Edits the selected point in place through its Tag reference. AddRow then finds the same
        /// Name and stores the same object, which only refreshes the view; this also happens when
        /// the dialog is cancelled.
        /// </summary>
        private void ModifyRow()
        {
            if (m_lvPoints.SelectedItems.Count == 0)
                return;

            AnPoint cPoint = m_lvPoints.SelectedItems[0].Tag as AnPoint;

            if (cPoint == null)
                return;

            // The edit dialog receives decimal degrees but returns DMS text, which DmsToDeg
            // converts back.
            using AnLatLongEditDlg testDlg = new AnLatLongEditDlg(cPoint.Latitude, cPoint.Longitude);
            if (testDlg.ShowDialog(this) == DialogResult.OK)
            {
                cPoint.Latitude = TSConvertAngle.DmsToDeg(testDlg.Latitudine);
                cPoint.Longitude = TSConvertAngle.DmsToDeg(testDlg.Longitudine);
            }

            AddRow(cPoint);
        }

        private void DeleteRow()
        {
            if (m_lvPoints.SelectedItems.Count == 0)
                return;

            AnPoint selPoint = m_lvPoints.SelectedItems[0].Tag as AnPoint;

            // Removes by reference: the object held in the row's Tag.
            m_cSelectedPoints.Remove(selPoint);

            InitGriglia();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            FindLocation();
        }

        private void m_txtLocation_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                FindLocation();
            }
        }

        /// <summary>
        /// Free text, either a place name or coordinates as hinted in the search panel, goes
        /// unchanged to the page's toggleGeLocation. Empty text is ignored.
        /// </summary>
        private void FindLocation()
        {
            string sLocation = m_txtLocation.Text;
            if (string.IsNullOrEmpty(sLocation))
                return;

            if (geIsReady)
                this.webBrowserGe.Document.InvokeScript("toggleGeLocation", new string[] { sLocation });
        }

        /// <summary>
        /// The help text depends on the booklet kind, because only a non-GPS booklet needs points
        /// registered by hand.
        /// </summary>
        private void panel1_MouseEnter(object sender, EventArgs e)
        {
            if( !m_cLibretto.IsGps() )
                m_txtDescription.Text = "Cliccare su 'Registra Punto' per assegnare le coordinate WGS84 ad un determinato punto.E' necessario inserire le coordinate per almeno due punti del libretto.\nIn seguito cliccare su 'Visualizza Libretto' per proiettare i punti in Google Earth.";
            else
                m_txtDescription.Text = "Cliccare su 'Visualizza Libretto' per proiettare i punti in Google Earth.";
        }

        private void panel2_MouseEnter(object sender, EventArgs e)
        {
            // A null booklet leaves the help text unchanged.
            if (m_cLibretto == null)
                return;

            if( !m_cLibretto.IsGps() )
                m_txtDescription.Text = "Inserire il nome della località che stai cercando, oppure la relativa latitudine e longitudine. \nIn seguito cliccare su un punto in Google Earth per catturare le relative coordinate WGS84.";
            else
                m_txtDescription.Text = "Inserire il nome della località che stai cercando, oppure la relativa latitudine e longitudine.";
        }

        private void m_linkDeletePoint_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DeleteRow();
        }

        private void m_btnSearchPF_Click(object sender, EventArgs e)
        {
            // Runs the lookup again without a progress window and without projecting. The returned
            // count is discarded, so the booklet is shown only after Visualizza Libretto is
            // pressed.
            SearchPF();
        }

        private void m_btnInsertPoint_Click(object sender, EventArgs e)
        {
            InsertPoint();
        }

        /// <summary>
        /// Assigns the coordinates in the latitude and longitude boxes to the tree point selected
        /// last, which m_tvLibretto_AfterSelect keeps in m_txtName.Tag. Both boxes are validated
        /// before the wait cursor is set, and every return after that point resets the cursor.
        /// </summary>
        private void InsertPoint()
        {
            AnPoint cPoint = m_txtName.Tag as AnPoint;
            if (cPoint == null)
            {
                AnUtil.AnpMessageWarning("Attenzione selezionare un punto del libretto!");
                return;
            }

            if (!TSConvertAngle.IsDeg(m_txtLatitude.Text))
            {
                AnUtil.AnpMessageWarning("Attenzione campo latitudine non corretto");
                m_txtLatitude.Focus();
                return;
            }
            if (!TSConvertAngle.IsDeg(m_txtLongitude.Text))
            {
                AnUtil.AnpMessageWarning("Attenzione campo longitudine non corretto");
                m_txtLongitude.Focus();
                return;
            }

            this.Cursor = Cursors.WaitCursor;

            //verifico che non sia gia stato inserito il punto
            int iCount = m_cSelectedPoints.Count;
            // If the point is already in the list, the user confirms the overwrite. No leaves its
            // coordinates untouched; Yes falls through to the same update as a new point.
            for (int i = 0; i < iCount; i++)
            {
                AnPoint cTmp = m_cSelectedPoints[i];

                if (cPoint.Name == cTmp.Name)
                {
                    if (MessageBox.Show("Punto già inserito, eseguire la modifica delle coordinate?", "",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
                    {
                        this.Cursor = Cursors.Arrow;

                        return;
                    }
                    else
                        break;
                }
            }

            // The point object is changed directly, so a list entry that already holds it sees the
            // new values even before AddRow.
            cPoint.Latitude = TSConvertAngle.DmsToDeg( m_txtLatitude.Text);
            cPoint.Longitude = TSConvertAngle.DmsToDeg(m_txtLongitude.Text);

            AddRow(cPoint);
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Looks up each station and each of its points by name through AnFiducialiMng and returns
        /// how many got a position with both coordinates non-zero. Stations only receive their
        /// coordinates. Points whose lookup succeeds are also passed to AddRow even when a returned
        /// coordinate is zero, while points whose lookup fails are skipped.
        /// </summary>
        private int SearchPF()
        {
            this.Cursor = Cursors.WaitCursor;

            //Search Fiducial from TAF
            AnFiducialiMng cFiducialiMng = new AnFiducialiMng();
            // Without a connection nothing is looked up and 0 is returned, so StartSearchPF does
            // not project.
            if (!cFiducialiMng.VerifyConnection())
            {
                this.Cursor = Cursors.Arrow;
                AnUtil.AnpMessageError("Attenzione connessione con il WebServer non riuscita. Nessuna connessione ad internet.");
                return 0;
            }

            double dLatitude, dLongitude;
            int iCount = 0;

            foreach (AnStazione cStazione in m_cLibretto.Stazioni)
            {
                if (cFiducialiMng.GetLatLongByName(cStazione.Name, out dLatitude, out dLongitude))
                {
                    if (dLongitude != 0 && dLatitude != 0)
                    {
                        iCount++;
                        cStazione.Longitude = dLongitude;
                        cStazione.Latitude = dLatitude;
                    }
                }

                foreach (AnPoint cPoint in cStazione.Points)
                {
                    if (!cFiducialiMng.GetLatLongByName(cPoint.Name, out dLatitude, out dLongitude))
                    {
                        continue;
                    }
                    if (dLongitude != 0 && dLatitude != 0)
                    {
                        iCount++;
                        cPoint.Longitude = dLongitude;
                        cPoint.Latitude = dLatitude;
                    }
                    AddRow(cPoint);
                }
            }

            this.Cursor = Cursors.Arrow;

            return iCount;
        }

        /// <summary>
        /// Only point nodes change the target. Selecting the root or a station leaves the previous
        /// point in m_txtName, so InsertPoint still works on that point.
        /// </summary>
        private void m_tvLibretto_AfterSelect(object sender, TreeViewEventArgs e)
        {
            System.Windows.Forms.TreeNode eTreeViewNode = m_tvLibretto.SelectedNode;
            if (eTreeViewNode == null)
                return;

            AnPoint cPoint = eTreeViewNode.Tag as AnPoint;

            if (cPoint == null)
                return;
            m_txtName.Text = cPoint.Name;
            m_txtName.Tag = cPoint;
        }

        /// <summary>
        /// Same update as InsertPoint, but for the row picked in the list view instead of the tree,
        /// and without the overwrite question.
        /// </summary>
        private void m_mnuAssCoordinatw_Click(object sender, EventArgs e)
        {
            if (m_lvPoints.SelectedItems.Count == 0)
                return;

            AnPoint cPoint = m_lvPoints.SelectedItems[0].Tag as AnPoint;

            if (cPoint == null)
                return;

            if (!TSConvertAngle.IsDeg( m_txtLatitude.Text))
            {
                AnUtil.AnpMessageWarning("Attenzione campo latitudine non corretto");
                m_txtLatitude.Focus();
                return;
            }
            if (!TSConvertAngle.IsDeg( m_txtLongitude.Text))
            {
                AnUtil.AnpMessageWarning("Attenzione campo longitudine non corretto");
                m_txtLongitude.Focus();
                return;
            }

            cPoint.Latitude = TSConvertAngle.DmsToDeg(m_txtLatitude.Text);
            cPoint.Longitude = TSConvertAngle.DmsToDeg(m_txtLongitude.Text);

            AddRow(cPoint);
        }

        /// <summary>
        /// Moves the view to a GPS point. Its cartesian position is the station's GpsX, GpsY and
        /// GpsZ plus the point's own values; a point whose GpsX and GpsY are both zero is skipped.
        /// </summary>
        private void m_tvLibretto_DoubleClick(object sender, EventArgs e)
        {
            System.Windows.Forms.TreeNode eTreeViewNode = m_tvLibretto.SelectedNode;
            if (eTreeViewNode == null)
                return;

            AnPointGps cPoint = eTreeViewNode.Tag as AnPointGps;

            if (cPoint == null)
                return;

            if (cPoint.GpsY == 0 && cPoint.GpsX == 0)
                return;

            System.Windows.Forms.TreeNode parent = eTreeViewNode.Parent;
            if (parent == null)
                return;

            AnStazioneGps cStaz = parent.Tag as AnStazioneGps;
            if (cStaz == null)
                return;

            double dLatitudine = 0, dLongitudine = 0;

            // The converter fills longitude first and latitude second, in radians. Rad2Deg turns
            // them into degrees, as in the other toggleView calls, which take latitude before
            // longitude.
            AnGpsUtil.ConvertCartesianeToWGS84(cStaz.GpsX + cPoint.GpsX, cStaz.GpsY + cPoint.GpsY, cStaz.GpsZ + cPoint.GpsZ, ref dLongitudine, ref dLatitudine );

            object[] asArgs = new object[] { AnGpsUtil.Rad2Deg(dLatitudine), 
											 AnGpsUtil.Rad2Deg(dLongitudine), 
											 "0",
											 "0",
											 "30"};
            this.webBrowserGe.Document.InvokeScript("toggleView", asArgs);
        }

        /// <summary>
        /// Exports the whole booklet to the chosen file. FileMode.Create overwrites an existing
        /// file, and a failed conversion stops before any file is created.
        /// </summary>
        private void salvaKmlToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.saveFileDialog1.ShowDialog() == DialogResult.Cancel) return;

            // Holds the full file path chosen in the dialog.
            string csKmlPath = this.saveFileDialog1.FileName;

            string sFileKml = "";
            bool bRet = m_cLibretto.ConvertLibrettoToKml(ref sFileKml);

            if (!bRet)
            {
                MessageBox.Show("Attenzione errore esportazione libretto!");
                return;
            }

            // Stream out the kml
            using FileStream oStream = new FileStream(csKmlPath, FileMode.Create);
            using StreamWriter eStreamWriter = new StreamWriter(oStream);
            eStreamWriter.Write(sFileKml);
            eStreamWriter.Flush();
            eStreamWriter.Close();
            oStream.Close();
        }

        private void esciToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void m_txtLocation_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Centres the view on the selected support point. Only a point with both coordinates zero
        /// is skipped, so a point with a single zero coordinate is still shown.
        /// </summary>
        private void m_mnuFindInGoogle_Click(object sender, EventArgs e)
        {
            AnPoint cPoint;
            if (m_lvPoints.SelectedItems.Count == 0)
                return;

            cPoint = m_lvPoints.SelectedItems[0].Tag as AnPoint;

            if (cPoint == null)
                return;

            if (cPoint.Latitude == 0 && cPoint.Longitude == 0)
                return;

            object[] asArgs = new object[] { cPoint.Latitude, 
											 cPoint.Longitude, 
											 "0",
											 "0",
											 "50"};
            this.webBrowserGe.Document.InvokeScript("toggleView", asArgs);
        }

        private void m_tvLibretto_MouseUp(object sender, MouseEventArgs e)
        {

        }

        private void toolStripMenuItem2_Click(object sender, EventArgs e)
        {

        }
    }    
}
