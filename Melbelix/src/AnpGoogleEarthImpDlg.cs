using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Drawing;
using System.Windows.Forms;

namespace Melbelix
{
	[ComVisible(true),
	PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
	public partial class AnpGoogleEarthImpDlg : Form
	{
		private bool geIsReady = false;

		// Costruttore
		public AnpGoogleEarthImpDlg()
		{
			InitializeComponent();
		}

		// Metodo per invocare uno script presente nel documento del browser
		private void invoke_javascript(string function, object[] args)
		{
			if(geIsReady == true)
				m_cWebBrowserGe.Document.InvokeScript(function, args);		// Script incluso in googleearth.html
		}

		// Attiva o disattiva le opzioni del plugin google earth
		private void invoke_toggleGeOptions()
		{
			if(geIsReady == true)
			{
				object[] args = {m_mnuStatusBar.Checked, m_mnuGrid.Checked, false, false, m_mnuAtmosph.Checked, true, m_mnuNavigation.Checked};
				m_cWebBrowserGe.Document.InvokeScript("toggleGeOptions", args);
			}
		}

		// Attiva o disattiva i layer del plugin google earth
		private void invoke_toggleGeLayers()
		{
			if(geIsReady == true)
			{
				object[] args = {m_mnuTerr.Checked, m_mnuRoad.Checked, m_mnuBorder.Checked, m_mnuBuild.Checked};
				m_cWebBrowserGe.Document.InvokeScript("toggleGeLayers", args);
			}
		}

		private void invoke_loadNetworkLink(string uri)
		{
			if(geIsReady == true)
			{
				if(!System.IO.File.Exists(uri))
					return;
				System.IO.StreamReader myFile = new System.IO.StreamReader(uri);
				string myString = myFile.ReadToEnd();
				myFile.Close();
				m_cWebBrowserGe.Document.InvokeScript("parseKmlFromTextarea", new String[]{myString});

				string lat = "";
				string lon = "";

				// read XML document
				System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
				xmlDoc.XmlResolver = null;
				xmlDoc.Load(uri);

				System.Xml.XmlNodeList val1 = xmlDoc.GetElementsByTagName("longitude");
				if (val1.Count > 0)
					lon = val1[0].InnerText;

				val1 = xmlDoc.GetElementsByTagName("latitude");
				if (val1.Count > 0)
					lat = val1[0].InnerText;
			}
		}

		// Metodo evocato al momento della creazione della dialog
		private void AnGetPointsDlg_Load(object sender, EventArgs e)
		{
			// Disabilita il menu contestuale del browser
			m_cWebBrowserGe.IsWebBrowserContextMenuEnabled = false;

			// Disabilita le scorciatoie da tastiera del browser
			m_cWebBrowserGe.WebBrowserShortcutsEnabled = false;

			// Disabilita il dopframe
			m_cWebBrowserGe.AllowWebBrowserDrop = false;

			// Permette la comunicazione tra ActiveX googleearth.html e .net sfruttando la proprietà ObjectForScripting
			m_cWebBrowserGe.ObjectForScripting = this;

			// Carica la pagina di google earth
			m_cWebBrowserGe.Url = new Uri(AnCommon.FileGEPath);

			this.Focus();
			m_txtLocation.Focus();
		}

		public void geReady(String earthVersion, String pluginVersion, String apiVersion)
		{
			geIsReady = true;
			// operazioni aggiuntive
			invoke_toggleGeOptions();
			invoke_toggleGeLayers();
		}

		// mostra un messaggio in caso di errore
		public void geFailed()
		{
			MessageBox.Show("The plug-in has failed to load, try pressing the refreh button", "Ge Error!");
		}

		private void m_mnuStatusBar_CheckStateChanged(object sender, EventArgs e)
		{
			invoke_toggleGeOptions();
		}

		private void m_mnuGrid_CheckStateChanged(object sender, EventArgs e)
		{
			invoke_toggleGeOptions();
		}

		private void m_mnuAtmosph_CheckStateChanged(object sender, EventArgs e)
		{
			invoke_toggleGeOptions();
		}

		private void m_mnuNavigation_CheckStateChanged(object sender, EventArgs e)
		{
			invoke_toggleGeOptions();
		}

		private void m_mnuTerr_CheckStateChanged(object sender, EventArgs e)
		{
			invoke_toggleGeLayers();
		}

		private void m_mnuRoad_CheckStateChanged(object sender, EventArgs e)
		{
			invoke_toggleGeLayers();
		}

		private void m_mnuBuild_CheckStateChanged(object sender, EventArgs e)
		{
			invoke_toggleGeLayers();
		}

		private void m_mnuBorder_CheckStateChanged(object sender, EventArgs e)
		{
			invoke_toggleGeLayers();
		}

		// Metodo richiamato per avviare l'importazione del terreno rileggendo un file di coordinate da google earth
		private void InportGoogleSurface(int numCampioni, bool bInportImage, bool bTriangle)
		{
			// Ripresia i valori di default delle impostazioni di Google Earth
			m_mnuNavigation.Checked = false;		// Riquadro della navigazione
			m_mnuTerr.Checked = true;				// Terreno
			m_mnuRoad.Checked = false;				// Strade
			m_mnuBorder.Checked = false;			// bordi
			m_mnuBuild.Checked = false;				// Building
			m_mnuAtmosph.Checked = true;			// Atmosfera
			m_mnuStatusBar.Checked = false;			// Barra degli avvisi

			// Leggi le posizioni dei pixel sul monitor
			int xLocation = Location.X + 178;
			int yLocation = Location.Y + 98;

			int widthGE = m_cWebBrowserGe.Size.Width;
			int heigthGE = m_cWebBrowserGe.Size.Height;

			AnpGoogleEarthMng cmng = new AnpGoogleEarthMng();
			cmng.InportGoogleSurface(numCampioni, bInportImage, bTriangle, m_cWebBrowserGe.Document, widthGE, heigthGE, xLocation, yLocation);
		}

		void GetLatLongAlt(string csCoordinate, out double dLatitude, out double dLong, out double dAltitude)
		{
			dLatitude = dLong = dAltitude = 0.0;

			// Divide la stringa di testo passata col carattere | risultando array monodimensionale di 3 celle
			string[] strArr = csCoordinate.Split(new char[] {'|'});
			if (strArr.Length != 3)
				return;

			dLatitude = AnCommon.ConvertToDouble(strArr[0]);
			dLong = AnCommon.ConvertToDouble(strArr[1]);
			dAltitude = AnCommon.ConvertToDouble(strArr[2]);
		}

		/********************************************/
		//		Interfaccia utente
		/********************************************/

		private void m_txtLocation_KeyUp(object sender, KeyEventArgs e)
		{

		}

		private void m_btnGo_Click(object sender, EventArgs e)
		{
			FindLocation();
		}

		private void FindLocation()
		{
			string location = m_txtLocation.Text;       // Stringa di ricerca
			if(String.IsNullOrEmpty(location))
				return;

			if(geIsReady == true)
			{
				object[] args = {location};
				m_cWebBrowserGe.Document.InvokeScript("toggleGeLocation", args);
			}
		}

		// Premuto il pulsante mostra il risultato dell'operazione
		// L'importazione dovrà avvenire soltanto quando viene chiusa la dialog
		private void m_btnExport_Click(object sender, System.EventArgs e)
		{
			int numCampioni = (int)m_numCamp.Value;
			bool bInportImage = m_ckImageExp.Checked;
			bool bTriangle = m_ckTriangle.Checked;

			this.Cursor = Cursors.WaitCursor;
			InportGoogleSurface(numCampioni, bInportImage, bTriangle);
			this.Cursor = Cursors.Arrow;

			DialogResult = DialogResult.OK;
			Close();
		}

		private void m_pnlLeft_MouseEnter(object sender, EventArgs e)
		{
		}

		private void AnpGoogleEarthDlg_MouseEnter(object sender, EventArgs e)
		{
		}

		private void button1_Click(object sender, EventArgs e)
		{
			FindLocation();
		}

		// Evento attivato al momento della chiusura della finestra
		// Se la dialog è stata annullata scrive il file temporaneo di importazione del terreno
		private void AnpGoogleEarthImpDlg_FormClosed(object sender, FormClosedEventArgs e)
		{
			if (DialogResult.None == this.DialogResult)
			{
				System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
				System.Xml.XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);

				// append to the document
				System.Xml.XmlElement elem = xmlDoc.CreateElement("GOOGLEIMPORT");
				xmlDoc.InsertBefore(xmldecl, xmlDoc.DocumentElement);
				xmlDoc.AppendChild(elem);

				elem.SetAttribute("import", "NO");

				// save the document to a file and auto-indent the output
				string tmpfile = AnCommon.FileXmlImportTmpPath;
				xmlDoc.Save(tmpfile);
			}
		}

		private void AnpGoogleEarthImpDlg_FormClosing(object sender, FormClosingEventArgs e)
		{
		}
	}
}
