using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;

namespace Melbelix
{
    /// <summary>
    /// Accesso al documento attivo dell'host: documento, database, editor, database COM e XData
    /// </summary>
    public class AnDocument
    {
        private AnDatabase m_cDatabase = new AnDatabase();

        /// <summary>Vero quando non c'è più un documento attivo su cui lavorare</summary>
        public bool DocumentDestroyed
        {
            get { return Application.DocumentManager.MdiActiveDocument == null; }
        }

        public Document ActiveDocument
        {
            get { return Application.DocumentManager.MdiActiveDocument; }
        }

        public Database ActiveDatabase
        {
            get { return ActiveDocument.Database; }
        }

        public Editor ActiveEditor
        {
            get { return ActiveDocument.Editor; }
        }

        public AcadDatabase ActiveAcadDatabase
        {
            get { return ((AcadDocument)ActiveDocument.AcadDocument).Database; }
        }

        /// <summary>XData delle entità</summary>
        public AnDatabase Database
        {
            get { return m_cDatabase; }
        }
    }
}
