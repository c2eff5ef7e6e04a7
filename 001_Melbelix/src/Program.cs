using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;

[assembly: ExtensionApplication(typeof(Melbelix.Program))]
[assembly: CommandClass(typeof(Melbelix.Program))]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("TotalStation.Tests")]

namespace Melbelix
{
    /// <summary>
    /// Classe di avvio caricata dall'host CAD (NETLOAD) e comandi che registra
    /// </summary>
    public class Program : IExtensionApplication
    {
        private static AnDocument s_cAnDocument = new AnDocument();

        /// <summary>Documento attivo dell'host: disegno, editor, XData</summary>
        public static AnDocument AnDocument { get { return s_cAnDocument; } }

        public void Initialize()
        {
            AnPromptMng.EditorWriteMessage("\nMelbelix caricato. Comandi: MLXLIBRETTO, MLXKML, MLXTERRENO, MLXLAYER, MLXMODLAYER, MLXPOLILINEA, MLXTESTO, MLXPDF\n");
        }

        public void Terminate()
        {
            // nessuna risorsa da rilasciare: i file temporanei restano a disposizione del programma
        }

        /// <summary>Libretto in Google Earth sul file indicato da AnCommon</summary>
        [CommandMethod("MLXLIBRETTO")]
        public void CmdLibretto()
        {
            using (AnpGoogleEarthLibrettoDlg cDlg = new AnpGoogleEarthLibrettoDlg())
                Application.ShowModalDialog(cDlg);
        }

        /// <summary>Importazione del terreno da Google Earth</summary>
        [CommandMethod("MLXTERRENO")]
        public void CmdTerreno()
        {
            using (AnpGoogleEarthImpDlg cDlg = new AnpGoogleEarthImpDlg())
                Application.ShowModalDialog(cDlg);
        }

        /// <summary>Converte il libretto in KML e lo salva nel file richiesto</summary>
        [CommandMethod("MLXKML")]
        public void CmdKml()
        {
            Libretto cLibretto = new Libretto();
            cLibretto.ReadLibretto();
            if (!cLibretto.IsGps() && cLibretto.FindFiduciali() < 2)
            {
                AnPromptMng.EditorWriteMessage("\nServono le coordinate WGS84 di almeno due punti del libretto.\n");
                return;
            }
            string csKml = "";
            if (!cLibretto.ConvertLibrettoToKml(ref csKml))
            {
                AnPromptMng.EditorWriteMessage("\nAttenzione errore esportazione libretto!\n");
                return;
            }
            string csFile;
            if (AnPromptMng.GetText(out csFile, "\nFile KML da salvare: ", Path.ChangeExtension(AnCommon.FileXmlTmpPath, ".kml")) != 0)
                return;
            File.WriteAllText(csFile, csKml);
            AnPromptMng.EditorWriteMessage("\nKML salvato in " + csFile + "\n");
        }

        /// <summary>Crea un layer con il colore richiesto e elenca i layer del disegno</summary>
        [CommandMethod("MLXLAYER")]
        public void CmdLayer()
        {
            string csLayer;
            double dColore;
            if (AnPromptMng.GetText(out csLayer, "\nNome del layer: ", "") != 0 || string.IsNullOrEmpty(csLayer)) return;
            if (AnPromptMng.GetValue(out dColore, "\nColore (indice 1-255): ") != 0) return;

            AnLayerMngr cLyrMng = new AnLayerMngr();
            ObjectId cId;
            cLyrMng.Create(csLayer, false, Color.FromColorIndex(ColorMethod.ByAci, (short)dColore), false, out cId);
            ScriviLayer(cLyrMng);
        }

        /// <summary>Modifica colore, congelamento, blocco e visibilità di un layer esistente</summary>
        [CommandMethod("MLXMODLAYER")]
        public void CmdModLayer()
        {
            string csLayer, csCongelato, csBloccato, csSpento;
            double dColore;
            if (AnPromptMng.GetText(out csLayer, "\nNome del layer: ", "") != 0) return;
            if (AnPromptMng.GetValue(out dColore, "\nColore (indice 1-255): ") != 0) return;
            if (AnPromptMng.GetText(out csCongelato, "\nCongelato (S/N): ", "N") != 0) return;
            if (AnPromptMng.GetText(out csBloccato, "\nBloccato (S/N): ", "N") != 0) return;
            if (AnPromptMng.GetText(out csSpento, "\nSpento (S/N): ", "N") != 0) return;

            AnLayerMngr cLyrMng = new AnLayerMngr();
            if (!cLyrMng.Modify(csLayer, csCongelato.ToUpper() == "S", csBloccato.ToUpper() == "S",
                Color.FromColorIndex(ColorMethod.ByAci, (short)dColore), csSpento.ToUpper() == "S"))
                AnPromptMng.EditorWriteMessage("\nLayer " + csLayer + " inesistente.\n");
            ScriviLayer(cLyrMng);
        }

        private static void ScriviLayer(AnLayerMngr cLyrMng)
        {
            List<AnLayer> cLayers;
            cLyrMng.GetLayers(out cLayers);
            foreach (AnLayer cLayer in cLayers)
                AnPromptMng.EditorWriteMessage(string.Format("\nLayer {0}: colore {1}{2}{3}{4}", cLayer.Name, cLayer.ColorIndex,
                    cLayer.IsFrozen ? ", congelato" : "", cLayer.IsLocked ? ", bloccato" : "", cLayer.IsHidden ? ", nascosto" : ""));
            AnPromptMng.EditorWriteMessage("\n");
        }

        /// <summary>Disegna una polilinea sui vertici indicati</summary>
        [CommandMethod("MLXPOLILINEA")]
        public void CmdPolilinea()
        {
            string csLayer;
            double dNum;
            List<Point3d> cPunti;
            if (AnPromptMng.GetText(out csLayer, "\nLayer della polilinea: ", "0") != 0) return;
            if (AnPromptMng.GetValue(out dNum, "\nNumero di vertici: ") != 0) return;
            if (!AnPromptMng.IsCurrentLayerDrawable()) return;
            if (!AnPromptMng.SelectPoints((int)dNum, out cPunti)) return;

            ObjectId cLayerId;
            new AnLayerMngr().Create(csLayer, out cLayerId);
            if (AnPromptMng.DrawPolyline(cPunti, csLayer) == null)
                AnPromptMng.EditorWriteMessage(AnCustomResource.msgFindZero);
        }

        /// <summary>Scrive un testo nel punto indicato</summary>
        [CommandMethod("MLXTESTO")]
        public void CmdTesto()
        {
            string csTesto, csLayer;
            Point3d cPunto;
            double dAltezza;
            if (AnPromptMng.GetText(out csTesto, "\nTesto: ", "") != 0) return;
            if (AnPromptMng.SelectPoint(out cPunto, "Punto di inserimento") != 0) return;
            if (AnPromptMng.GetValue(out dAltezza, "\nAltezza del testo: ") != 0) return;
            if (AnPromptMng.GetText(out csLayer, "\nLayer del testo: ", "0") != 0) return;

            ObjectId cLayerId;
            new AnLayerMngr().Create(csLayer, out cLayerId);
            AnPromptMng.DrawText(csTesto, cPunto, dAltezza, csLayer);
        }

        /// <summary>Estrae le immagini di un PDF accanto al file e inserisce l'ultima nel disegno</summary>
        [CommandMethod("MLXPDF")]
        public void CmdPdf()
        {
            Autodesk.AutoCAD.Windows.OpenFileDialog cDlg = new Autodesk.AutoCAD.Windows.OpenFileDialog("Selezionare il PDF", "", "pdf", "MelbelixPdf",
                Autodesk.AutoCAD.Windows.OpenFileDialogFlags.NoUrls);
            if (cDlg.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;

            string csPdf = cDlg.Filename;
            string csBase = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(csPdf)), Path.GetFileNameWithoutExtension(csPdf));
            double dWidth, dHeight;
            string csFile;
            byte[] aDati;
            if (AnPdfMng.ExtractImage(new string[] { csPdf, csBase }, 0, out dWidth, out dHeight, out csFile, out aDati) != 0 || csFile.Length == 0)
            {
                AnPromptMng.EditorWriteMessage("\nNessuna immagine estratta da " + csPdf + "\n");
                return;
            }
            string[] aFile = Directory.GetFiles(Path.GetDirectoryName(csFile), Path.GetFileName(csFile) + ".*");
            if (aFile.Length == 0) return;
            AnPromptMng.EditorWriteMessage(string.Format("\nImmagine {0} ({1}x{2})\n", aFile[0], dWidth, dHeight));

            Point3d cPunto;
            if (AnPromptMng.SelectPoint(out cPunto, "Punto di inserimento dell'immagine") != 0) return;
            AnPromptMng.InsertRasterImage(aFile[0], cPunto, "", dWidth, 0);
        }
    }
}
