// Stand-in dell'interop COM di AutoCAD (Autodesk.AutoCAD.Interop / .Common): solo i membri chiamati da
// Melbelix. Gli oggetti aggiunti dal ModelSpace finiscono nel disegno in memoria del documento.
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.Interop.Common
{
    public enum ACAD_COLOR { acByBlock = 0, acRed = 1, acYellow = 2, acGreen = 3, acCyan = 4, acBlue = 5, acMagenta = 6, acWhite = 7, acByLayer = 256 }

    public interface AcadEntity
    {
        string Layer { get; set; }
        ACAD_COLOR color { get; set; }
        string Linetype { get; set; }
        int ObjectID { get; }
        void Erase();
        void Rotate(object BasePoint, double RotationAngle);
    }

    public interface AcadLine : AcadEntity { object StartPoint { get; set; } object EndPoint { get; set; } }
    public interface AcadCircle : AcadEntity { }
    public interface AcadText : AcadEntity { object InsertionPoint { get; set; } string TextString { get; set; } }
    public interface AcadPolyline : AcadEntity { bool Closed { get; set; } }
    public interface Acad3DPolyline : AcadEntity { bool Closed { get; set; } }
    public interface AcadPoint : AcadEntity { }
    public interface Acad3DFace : AcadEntity { }
    public interface AcadHatch : AcadEntity { }
    public interface AcadRasterImage : AcadEntity { }

    public class AcadModelSpace
    {
        private Database m_cDb;
        internal AcadModelSpace(Database cDb) { m_cDb = cDb; }

        private T Aggiungi<T>(T cEnt) where T : Entity
        {
            using (Transaction t = m_cDb.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)t.GetObject(m_cDb.BlockTableId, OpenMode.ForRead);
                ((BlockTableRecord)t.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite)).AppendEntity(cEnt);
                t.AddNewlyCreatedDBObject(cEnt, true);
                t.Commit();
            }
            return cEnt;
        }

        private static List<Point3d> Punti(object oCoord)
        {
            double[] d = (double[])oCoord;
            List<Point3d> cPunti = new List<Point3d>();
            for (int i = 0; i + 2 < d.Length; i += 3)
                cPunti.Add(new Point3d(d[i], d[i + 1], d[i + 2]));
            return cPunti;
        }

        public AcadLine AddLine(object StartPoint, object EndPoint) { return Aggiungi(new Line(Entity.APunto(StartPoint), Entity.APunto(EndPoint))); }
        public AcadPolyline AddPolyline(object VerticesList) { return Aggiungi(new Polyline2d(Punti(VerticesList))); }
        public Acad3DPolyline Add3DPoly(object PointsArray) { return Aggiungi(new Polyline3d(Punti(PointsArray))); }
        public AcadPoint AddPoint(object Point) { return Aggiungi(new DBPoint(Entity.APunto(Point))); }
        public AcadCircle AddCircle(object Center, double Radius) { return Aggiungi(new Circle(Entity.APunto(Center), new Vector3d(0, 0, 1), Radius)); }
        /// <summary>
        /// Height is ignored in this stub, whereas AutoCAD's AddText gives the new text that
        /// height.
        /// </summary>
        public AcadText AddText(string TextString, object InsertionPoint, double Height) { return Aggiungi(new DBText(TextString, Entity.APunto(InsertionPoint))); }
        public Acad3DFace Add3DFace(object Point1, object Point2, object Point3, object Point4)
        {
            return Aggiungi(new Face(Entity.APunto(Point1), Entity.APunto(Point2), Entity.APunto(Point3), Entity.APunto(Point4)));
        }
        public AcadRasterImage AddRaster(string imageFileName, object InsertionPoint, double ScaleFactor, double RotationAngle)
        {
            return Aggiungi(new RasterImage(imageFileName, Entity.APunto(InsertionPoint), ScaleFactor, RotationAngle));
        }
    }

    public class AcadDatabase
    {
        internal AcadDatabase(Database cDb) { ModelSpace = new AcadModelSpace(cDb); }
        public AcadModelSpace ModelSpace { get; private set; }
    }
}

namespace Autodesk.AutoCAD.Interop
{
    using Autodesk.AutoCAD.Interop.Common;

    public class AcadDocument
    {
        private Autodesk.AutoCAD.ApplicationServices.Document m_cDoc;
        internal AcadDocument(Autodesk.AutoCAD.ApplicationServices.Document cDoc) { m_cDoc = cDoc; Database = new AcadDatabase(cDoc.Database); }
        public AcadDatabase Database { get; private set; }
        public void SendCommand(string Command) { m_cDoc.SendStringToExecute(Command, true, false, false); }
    }
}
