using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;

[assembly: ExtensionApplication(typeof(Melbelix.Program))]
[assembly: CommandClass(typeof(Melbelix.Program))]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("TotalStation.Tests")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("MelbelixExample")]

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
            AnPromptMng.EditorWriteMessage("\nMelbelix caricato. Comandi: MLXLIBRETTO, MLXTERRENO\n");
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
    }
}
