// Stand-in di Autodesk.AutoCAD.Runtime, Colors, Windows, Internal e di DOTNETARX (host CAD non disponibile
// qui): solo i membri chiamati da Melbelix e gli attributi con cui l'host trova la classe di avvio e i comandi.
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.Runtime
{
    public enum ErrorStatus { KeyNotFound, WasErased, OnLockedLayer, NullObjectId, DuplicateRecordName, InvalidInput, NoActiveTransactions, UnknownHandle, RegisteredApplicationIdNotFound }

    public class Exception : System.Exception
    {
        /// <summary>
        /// The status is kept only as the message text, whereas AutoCAD's Runtime.Exception also
        /// exposes it through its ErrorStatus property.
        /// </summary>
        public Exception(ErrorStatus eStato) : base(eStato.ToString()) { }
    }

    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public class ExtensionApplicationAttribute : Attribute
    {
        public ExtensionApplicationAttribute(Type cTipo) { Type = cTipo; }
        public Type Type { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class CommandClassAttribute : Attribute
    {
        public CommandClassAttribute(Type cTipo) { Type = cTipo; }
        public Type Type { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string csGlobalName) { GlobalName = csGlobalName; }
        public string GlobalName { get; private set; }
    }
}

namespace Autodesk.AutoCAD.Colors
{
    public enum ColorMethod { ByLayer = 192, ByBlock = 193, ByAci = 195 }

    public class Color
    {
        private Color(ColorMethod eMetodo, short nIndex) { ColorMethod = eMetodo; ColorIndex = nIndex; }
        public ColorMethod ColorMethod { get; private set; }
        public short ColorIndex { get; private set; }
        public static Color FromColorIndex(ColorMethod eMetodo, short nIndex) { return new Color(eMetodo, nIndex); }
    }
}

// AnPromptMng e Libretto (Windows) e AnLayerMngr (Internal) importano questi spazi dei nomi con using,
// senza chiamarne alcun membro
namespace Autodesk.AutoCAD.Windows
{
    public class OpenFileDialog { }
}

namespace Autodesk.AutoCAD.Internal
{
    public static class Utils { }
}

namespace DOTNETARX
{
    public static class Tools
    {
        private static void Trasforma(ObjectId cId, Matrix3d cMat)
        {
            Database cDb = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
            using (Transaction t = cDb.TransactionManager.StartTransaction())
            {
                ((Entity)t.GetObject(cId, OpenMode.ForWrite)).TransformBy(cMat);
                t.Commit();
            }
        }

        public static void Rotate(ObjectId cId, Point3d cBase, double dAngle) { Trasforma(cId, Matrix3d.Rotation(dAngle, new Vector3d(0, 0, 1), cBase)); }
        public static void Scale(ObjectId cId, Point3d cBase, double dScale) { Trasforma(cId, Matrix3d.Scaling(dScale, cBase)); }
    }
}
