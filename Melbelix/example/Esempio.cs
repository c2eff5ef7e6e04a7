// Esempio: fa la parte dell'host CAD con lo stand-in di stubs/AutoCAD (NETLOAD di Melbelix.dll, risposte alle
// richieste, i due dialoghi dei comandi) e poi chiama le classi della libreria su dati preparati per l'esecuzione.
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
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using FiducialiStandIn;
using Melbelix;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Writer;
using Color = Autodesk.AutoCAD.Colors.Color;

namespace MelbelixExample
{
    /// <summary>
    /// Runs the plug-in inside the host, first through its command line and then by calling its
    /// classes directly. Main fixes the order: the fiducial server is started, a document is
    /// opened, the DLL is loaded, and then Dialoghi, Kml, Disegno and Pdf run one after another,
    /// all inside the server's lifetime.
    /// </summary>
    static class Esempio
    {
        /// <summary>
        /// One GPS station, whose point coordinates are relative to the base, and one total station
        /// with a single point. Kml converts this mix into placemarks.
        /// </summary>
        const string LibrettoMisto =
            "<Libretto><StazioneGps><Name>GPS1</Name><Commento>Base GPS</Commento>" +
            "<GpsX>4423530.352</GpsX><GpsY>715663.299</GpsY><GpsZ>4523765.040</GpsZ>" +
            "<PuntiGps><Punto><Name>P1</Name><Commento>Spigolo</Commento><GpsX>-12.5</GpsX><GpsY>30.2</GpsY><GpsZ>8.1</GpsZ></Punto></PuntiGps></StazioneGps>" +
            "<Stazione><Name>S100</Name><X>100</X><Y>0</Y><Z>0</Z>" +
            "<Punti><Punto><Name>PF12/0034</Name><Commento>Fiduciale</Commento><X>100</X><Y>100</Y><Z>0</Z></Punto></Punti></Stazione></Libretto>";

        /// <summary>
        /// A single station with three points. PF01 and PF02 are the two names that Main registers
        /// with the fiducial server, and P3 is not, so a lookup for P3 finds no entry.
        /// </summary>
        const string LibrettoCeli =
            "<Libretto><Stazione><Name>S1</Name><X>0</X><Y>0</Y><Z>0</Z><Punti>" +
            "<Punto><Name>PF01</Name><X>100</X><Y>0</Y><Z>0</Z></Punto>" +
            "<Punto><Name>PF02</Name><X>0</X><Y>100</Y><Z>0</Z></Punto>" +
            "<Punto><Name>P3</Name><X>50</X><Y>50</Y><Z>0</Z></Punto></Punti></Stazione></Libretto>";

        /// <summary>
        /// WinForms needs a single-threaded apartment for the modal dialogs and for the
        /// Application.Idle handling in QuandoAperto.
        /// </summary>
        [STAThread]
        static int Main()
        {
            // Scratch folder for the generated PDF and the extracted image. CreateDirectory does
            // nothing if the folder already exists.
            string csDir = Path.Combine(Path.GetTempPath(), "MelbelixEsempio");
            Directory.CreateDirectory(csDir);

            // server stand-in dei punti fiduciali, all'indirizzo dell'impostazione FiducialiUrl
            Dictionary<string, double[]> cFiduciali = new Dictionary<string, double[]>();
            // Each entry maps a fiducial name to two numbers, latitude then longitude in degrees,
            // the order in which AnFiducialiMng.GetLatLongByName parses the "lat;long" reply.
            cFiduciali["PF01"] = new double[] { 45.4642, 9.19128 };
            cFiduciali["PF02"] = new double[] { 45.46510, 9.19 };
            // Disposing the server at the end of the using block stops it, so every step that may
            // look up fiducials has to run inside this block.
            using (new AnFiducialiServer("http://127.0.0.1:8093/fiduciali/", cFiduciali))
            {
                Document cDoc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.Add("acad.dwt");
                // NETLOAD's prompt is answered with the path of Melbelix.dll, which is expected in
                // the same folder as this example's assembly.
                Esegui(cDoc, "NETLOAD", Path.Combine(Path.GetDirectoryName(typeof(Esempio).Assembly.Location), "Melbelix.dll"));
                // da qui, a plug-in caricato, i metodi seguenti usano le classi di Melbelix
                Dialoghi(cDoc);
                // These three steps use Melbelix classes directly instead of going through
                // commands.
                Kml();
                Disegno();
                Pdf(csDir);
            }
            return 0;
        }

        /// <summary>
        /// Builds one string in which the command and each answer end with a newline. For example,
        /// ("NETLOAD", "C:\a\M.dll") gives "NETLOAD\nC:\a\M.dll\n", while a call with no answers
        /// gives "MLXTERRENO\n\n" because string.Join returns "".
        /// </summary>
        static void Esegui(Document cDoc, string csComando, params string[] aRisposte)
        {
            cDoc.SendStringToExecute(csComando + "\n" + string.Join("\n", aRisposte) + "\n", true, false, true);
        }

        /// <summary>I due comandi del plug-in: dialogo del libretto (coordinate dei punti dal server) e del terreno</summary>
        static void Dialoghi(Document cDoc)
        {
            Console.WriteLine("\n=== 1. Dialoghi dei comandi ===");
            // AnCommon.FileXmlTmpPath is the libretto exchange file, so it is filled with
            // LibrettoCeli before the command is sent.
            File.WriteAllText(AnCommon.FileXmlTmpPath, LibrettoCeli);
            // The handler is registered before the command because the dialog is modal. While the
            // dialog is open, only Idle events coming from its message loop can reach it.
            QuandoAperto("AnpGoogleEarthLibrettoDlg", cDlg =>
            {
                // Campo reads the dialog's private controls by field name. Nodes[0] is taken as
                // the root whose children are the stations, and an empty tree throws
                // ArgumentOutOfRangeException.
                foreach (TreeNode cStaz in Campo<TreeView>(cDlg, "m_tvLibretto").Nodes[0].Nodes)
                    Console.WriteLine("  stazione {0}: {1}", cStaz.Text, string.Join(", ", cStaz.Nodes.Cast<TreeNode>().Select(n => n.Text)));
                // SubItems[1] is the second column of each row. Text is the first.
                foreach (ListViewItem cRiga in Campo<ListView>(cDlg, "m_lvPoints").Items)
                    Console.WriteLine("  riga {0}: {1}", cRiga.Text, cRiga.SubItems[1].Text);
            });
            Esegui(cDoc, "MLXLIBRETTO");
            // Each handler matches only its own form type name, so the two can be registered one
            // after the other without interfering.
            QuandoAperto("AnpGoogleEarthImpDlg", cDlg => Console.WriteLine("  aperto \"{0}\", vista di Google Earth in {1}",
                cDlg.Text, Campo<Panel>(cDlg, "m_pnlGoogle").Bounds));
            Esegui(cDoc, "MLXTERRENO");
        }

        static void Kml()
        {
            Console.WriteLine("\n=== 2. Libretto -> KML ===");
            // ReadLibretto takes no path, so the mixed libretto is written to the exchange file
            // first, replacing LibrettoCeli.
            File.WriteAllText(AnCommon.FileXmlTmpPath, LibrettoMisto);
            Libretto cLibretto = new Libretto();
            cLibretto.ReadLibretto();
            string csKml = "";
            // Failure comes back as a false return value, which is turned into an exception here.
            // The KML text arrives through the ref argument.
            if (!cLibretto.ConvertLibrettoToKml(ref csKml)) throw new InvalidOperationException("KML del libretto non creato");
            XmlDocument xKml = new XmlDocument();
            xKml.LoadXml(csKml);
            // Every Placemark prints its name padded to 10 characters, followed by the text of
            // Point/coordinates.
            foreach (XmlNode cPm in xKml.GetElementsByTagName("Placemark"))
                Console.WriteLine("  {0,-10} {1}", cPm["name"].InnerText, cPm["Point"]["coordinates"].InnerText);
        }

        /// <summary>Layer creato, polilinea e testo disegnati su di esso, poi layer modificato</summary>
        static void Disegno()
        {
            Console.WriteLine("\n=== 3. Layer e disegno ===");
            AnLayerMngr cLyrMng = new AnLayerMngr();
            // Stato looks the layer up again on every call, so the second printout reflects what
            // Modify changed, including the locked flag.
            Func<string> Stato = () => { AnLayer c; cLyrMng.GetLayerFromName("STRADE", out c); return c.Name + ": colore " + c.ColorIndex + (c.IsLocked ? ", bloccato" : ""); };
            ObjectId cId;
            // The layer is created with ACI color 1, and its ObjectId comes back in cId.
            cLyrMng.Create("STRADE", false, Color.FromColorIndex(ColorMethod.ByAci, 1), false, out cId);
            Console.WriteLine("  layer creato " + Stato());
            AnPromptMng.DrawPolyline(new List<Point3d> { new Point3d(0, 0, 0), new Point3d(10, 0, 0), new Point3d(10, 10, 0) }, "STRADE");
            AnPromptMng.DrawText("Strada comunale", new Point3d(5, 5, 0), 2.5, "STRADE");
            ObjectId[] aIds;
            // Both entity types are queried on the same layer. A false return prints 0 instead of
            // reading aIds.
            foreach (string csTipo in new[] { "POLYLINE", "TEXT" })
                Console.WriteLine("  entita' {0} sul layer STRADE: {1}", csTipo, cLyrMng.GetEntIdArrayFromLayer("STRADE", csTipo, out aIds) ? aIds.Length : 0);
            // The color is changed to ACI 3, which Stato then shows in place of 1.
            cLyrMng.Modify("STRADE", false, true, Color.FromColorIndex(ColorMethod.ByAci, 3), false);
            Console.WriteLine("  layer modificato " + Stato());
        }

        /// <summary>Immagine estratta da un PDF creato al momento (un'ellisse rossa 40x20)</summary>
        static void Pdf(string csDir)
        {
            Console.WriteLine("\n=== 4. Immagine da PDF ===");
            string csPdf = Path.Combine(csDir, "tavola.pdf");
            // The bitmap is 40x20 pixels with a white background. The ellipse starts at (10,2) and
            // measures 20x16 pixels.
            using (Bitmap cBmp = new Bitmap(40, 20))
            using (MemoryStream ms = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(cBmp))
                {
                    g.Clear(System.Drawing.Color.White);
                    g.FillEllipse(Brushes.DarkRed, 10, 2, 20, 16);
                }
                // The PNG bytes go into memory so that PdfPig can embed them without writing a
                // temporary image file.
                cBmp.Save(ms, ImageFormat.Png);
                PdfDocumentBuilder cBuilder = new PdfDocumentBuilder();
                // The page is A4 in PDF points (595x842). The rectangle from (50,700) to (250,800)
                // is 200x100 points, so the 40x20 image is drawn scaled 5 times in each direction.
                cBuilder.AddPage(595, 842).AddPng(ms.ToArray(), new PdfRectangle(50, 700, 250, 800));
                File.WriteAllBytes(csPdf, cBuilder.Build());
            }
            double dWidth, dHeight;
            string csFile;
            byte[] aDati;
            // The first array element is the PDF and the second is the base path for the output,
            // and 0 selects the image. A nonzero result or an empty csFile is treated as failure.
            if (AnPdfMng.ExtractImage(new string[] { csPdf, Path.Combine(csDir, "tavola") }, 0, out dWidth, out dHeight, out csFile, out aDati) != 0 || csFile.Length == 0)
                throw new InvalidOperationException("Nessuna immagine estratta da " + csPdf);
            // The extension of the written image is not known here, so every file with that base
            // name and any extension is listed.
            foreach (string csImg in Directory.GetFiles(csDir, Path.GetFileName(csFile) + ".*"))
                Console.WriteLine("  {0} ({1}x{2})", csImg, dWidth, dHeight);
        }

        /// <summary>Agisce sul dialogo modale appena è aperto, poi lo chiude</summary>
        static void QuandoAperto(string csTipo, Action<Form> cAzione)
        {
            // cIdle is declared null first so the lambda can refer to itself when it unhooks.
            EventHandler cIdle = null;
            cIdle = (s, e) =>
            {
                // Idle fires repeatedly, and on each firing OpenForms is searched for a visible
                // form of the requested type. The Visible check skips a form that exists but is
                // not shown yet.
                foreach (Form f in System.Windows.Forms.Application.OpenForms)
                    if (f.GetType().Name == csTipo && f.Visible)
                    {
                        // Unhooking before the action makes it run once, even if the action causes
                        // further Idle events. The return after Close stops enumerating OpenForms
                        // once the form has closed.
                        System.Windows.Forms.Application.Idle -= cIdle;
                        cAzione(f);
                        f.Close();
                        return;
                    }
            };
            System.Windows.Forms.Application.Idle += cIdle;
        }

        /// <summary>
        /// Looks up a private instance field declared on the form's runtime type. A missing name
        /// makes GetField return null and the call throw NullReferenceException, and a wrong T
        /// throws InvalidCastException.
        /// </summary>
        static T Campo<T>(Form f, string csNome)
        {
            return (T)f.GetType().GetField(csNome, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
        }
    }
}
