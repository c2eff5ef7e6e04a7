// Esempio: fa la parte dell'host CAD con lo stand-in di stubs/AutoCAD (NETLOAD di Melbelix.dll e comandi
// dalla riga di comando) su dati preparati per l'esecuzione, e rilegge ciò che i comandi hanno fatto.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using FiducialiStandIn;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Writer;

namespace MelbelixExample
{
    static class Esempio
    {
        const string LibrettoMisto =
            "<Libretto><StazioneGps><Name>GPS1</Name><Commento>Base GPS</Commento>" +
            "<GpsX>4423530.352</GpsX><GpsY>715663.299</GpsY><GpsZ>4523765.040</GpsZ>" +
            "<PuntiGps><Punto><Name>P1</Name><Commento>Spigolo</Commento><GpsX>-12.5</GpsX><GpsY>30.2</GpsY><GpsZ>8.1</GpsZ></Punto></PuntiGps></StazioneGps>" +
            "<Stazione><Name>S100</Name><X>100</X><Y>0</Y><Z>0</Z>" +
            "<Punti><Punto><Name>PF12/0034</Name><Commento>Fiduciale</Commento><X>100</X><Y>100</Y><Z>0</Z></Punto></Punti></Stazione></Libretto>";

        const string LibrettoCeli =
            "<Libretto><Stazione><Name>S1</Name><X>0</X><Y>0</Y><Z>0</Z><Punti>" +
            "<Punto><Name>PF01</Name><X>100</X><Y>0</Y><Z>0</Z></Punto>" +
            "<Punto><Name>PF02</Name><X>0</X><Y>100</Y><Z>0</Z></Punto>" +
            "<Punto><Name>P3</Name><X>50</X><Y>50</Y><Z>0</Z></Punto></Punti></Stazione></Libretto>";

        [STAThread]
        static int Main()
        {
            string csDir = Path.Combine(Path.GetTempPath(), "MelbelixEsempio");
            Directory.CreateDirectory(csDir);
            string csBin = Path.GetDirectoryName(typeof(Esempio).Assembly.Location);

            // server stand-in dei punti fiduciali, all'indirizzo dell'impostazione FiducialiUrl
            Dictionary<string, double[]> cFiduciali = new Dictionary<string, double[]>();
            cFiduciali["PF01"] = new double[] { 45.4642, 9.19128 };
            cFiduciali["PF02"] = new double[] { 45.46510, 9.19 };
            using (new AnFiducialiServer("http://127.0.0.1:8093/fiduciali/", cFiduciali))
            {
                Document cDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.Add("acad.dwt");
                Esegui(cDoc, "NETLOAD", Path.Combine(csBin, "Melbelix.dll"));
                Assembly cMelbelix = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Melbelix");
                string csLibretto = (string)cMelbelix.GetType("Melbelix.AnCommon").GetProperty("FileXmlTmpPath").GetValue(null, null);

                // 1. libretto con stazione GPS e stazione totale -> KML
                Console.WriteLine("\n=== 1. Libretto -> KML ===");
                File.WriteAllText(csLibretto, LibrettoMisto);
                string csKml = Path.Combine(csDir, "libretto.kml");
                Esegui(cDoc, "MLXKML", csKml);
                XmlDocument xKml = new XmlDocument();
                xKml.Load(csKml);
                foreach (XmlNode cPm in xKml.GetElementsByTagName("Placemark"))
                    Console.WriteLine("  {0,-10} {1}", cPm["name"].InnerText, cPm["Point"]["coordinates"].InnerText);

                // 2. dialogo del libretto: punti trovati dal server, coordinate assegnate a mano
                Console.WriteLine("\n=== 2. Dialogo libretto Google Earth ===");
                File.WriteAllText(csLibretto, LibrettoCeli);
                QuandoAperto("AnpGoogleEarthLibrettoDlg", cDlg =>
                {
                    foreach (TreeNode cStaz in Campo<TreeView>(cDlg, "m_tvLibretto").Nodes[0].Nodes)
                        Console.WriteLine("  stazione {0}: {1}", cStaz.Text, string.Join(", ", cStaz.Nodes.Cast<TreeNode>().Select(n => n.Text)));
                    ListView cLista = Campo<ListView>(cDlg, "m_lvPoints");
                    foreach (ListViewItem cRiga in cLista.Items)
                        Console.WriteLine("  riga {0}: {1}", cRiga.Text, cRiga.SubItems[1].Text);
                    cLista.Items[1].Selected = true;
                    Campo<TextBox>(cDlg, "m_txtLatitude").Text = "45°28'0.00\"";
                    Campo<TextBox>(cDlg, "m_txtLongitude").Text = "9°11'30.00\"";
                    Campo<ToolStripMenuItem>(cDlg, "m_mnuAssCoordinatw").PerformClick();
                    Console.WriteLine("  dopo l'assegnazione a mano di {0}: {1}", cLista.Items[1].Text, cLista.Items[1].SubItems[1].Text);
                });
                Esegui(cDoc, "MLXLIBRETTO");

                // finestra di importazione del terreno (layout dal suo .resx)
                QuandoAperto("AnpGoogleEarthImpDlg", cDlg => Console.WriteLine("  aperto \"{0}\", vista di Google Earth in {1}",
                    cDlg.Text, Campo<Panel>(cDlg, "m_pnlGoogle").Bounds));
                Esegui(cDoc, "MLXTERRENO");

                // 3. layer, polilinea e testo nel disegno
                Console.WriteLine("\n=== 3. Layer e disegno ===");
                Esegui(cDoc, "MLXLAYER", "STRADE", "1");
                Esegui(cDoc, "MLXPOLILINEA", "STRADE", "3", "0,0", "10,0", "10,10");
                Esegui(cDoc, "MLXTESTO", "Strada comunale", "5,5", "2.5", "STRADE");
                Esegui(cDoc, "MLXMODLAYER", "STRADE", "3", "N", "S", "N");

                // 4. immagini da un PDF
                Console.WriteLine("\n=== 4. Immagini da PDF ===");
                string csPdf = Path.Combine(csDir, "tavola.pdf");
                CreaPdf(csPdf);
                Esegui(cDoc, "MLXPDF", csPdf, "20,0");

                Console.WriteLine("\n=== Contenuto del disegno ===");
                ElencaDisegno(cDoc.Database);
            }
            return 0;
        }

        static void Esegui(Document cDoc, string csComando, params string[] aRisposte)
        {
            cDoc.SendStringToExecute(csComando + "\n" + string.Join("\n", aRisposte) + "\n", true, false, true);
        }

        /// <summary>Agisce sul dialogo modale appena è aperto, poi lo chiude</summary>
        static void QuandoAperto(string csTipo, Action<Form> cAzione)
        {
            EventHandler cIdle = null;
            cIdle = (s, e) =>
            {
                foreach (Form f in System.Windows.Forms.Application.OpenForms)
                    if (f.GetType().Name == csTipo && f.Visible)
                    {
                        System.Windows.Forms.Application.Idle -= cIdle;
                        cAzione(f);
                        f.Close();
                        return;
                    }
            };
            System.Windows.Forms.Application.Idle += cIdle;
        }

        static T Campo<T>(Form f, string csNome)
        {
            return (T)f.GetType().GetField(csNome, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
        }

        static void CreaPdf(string csPdf)
        {
            byte[] aPng;
            using (Bitmap cBmp = new Bitmap(40, 20))
            using (MemoryStream ms = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(cBmp))
                {
                    g.Clear(Color.White);
                    g.FillEllipse(Brushes.DarkRed, 10, 2, 20, 16);
                }
                cBmp.Save(ms, ImageFormat.Png);
                aPng = ms.ToArray();
            }
            PdfDocumentBuilder cBuilder = new PdfDocumentBuilder();
            cBuilder.AddPage(595, 842).AddPng(aPng, new PdfRectangle(50, 700, 250, 800));
            File.WriteAllBytes(csPdf, cBuilder.Build());
        }

        static void ElencaDisegno(Database cDb)
        {
            using (Transaction t = cDb.TransactionManager.StartTransaction())
            {
                foreach (ObjectId cId in (BlockTableRecord)t.GetObject(cDb.CurrentSpaceId, OpenMode.ForRead))
                {
                    Entity e = (Entity)t.GetObject(cId, OpenMode.ForRead);
                    string csDati = "";
                    if (e is Polyline2d)
                        for (int i = 0; i < ((Polyline2d)e).NumberOfVertices; i++) csDati += " " + ((Polyline2d)e).GetPoint3dAt(i);
                    else if (e is DBText)
                        csDati = " \"" + ((DBText)e).TextString + "\" in " + ((DBText)e).Position;
                    else if (e is RasterImage)
                        csDati = " " + ((RasterImage)e).Path + " " + ((RasterImage)e).Width + "x" + ((RasterImage)e).Height;
                    Console.WriteLine("  {0} (layer {1}){2}", e.DxfName, e.Layer, csDati);
                }
            }
        }
    }
}
