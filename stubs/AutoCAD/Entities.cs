// Stand-in delle entità di Autodesk.AutoCAD.DatabaseServices (host CAD non disponibile qui). Come nel vero
// host l'oggetto COM (AcadObject) e l'entità .NET sono lo stesso oggetto del disegno: qui le entità
// implementano direttamente le interfacce Acad* usate da Melbelix.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Interop.Common;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Entity : DBObject, AcadEntity
    {
        private string m_csLayer;
        /// <summary>Punti che definiscono la geometria; TransformBy li trasforma tutti</summary>
        protected List<Point3d> m_cPunti = new List<Point3d>();

        protected Entity(string csDxfName) { DxfName = csDxfName; ColorIndex = 256; Linetype = "ByLayer"; }

        /// <summary>Nome DXF del tipo (LINE, TEXT, POLYLINE...), usato dai filtri di selezione</summary>
        public string DxfName { get; private set; }
        public int ColorIndex { get; set; }
        public string Linetype { get; set; }

        public string Layer
        {
            get { return m_csLayer; }
            set
            {
                if (Database != null && !((LayerTable)Database.Trova(Database.LayerTableId)).Has(value))
                    throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.KeyNotFound);
                m_csLayer = value;
            }
        }

        internal bool SuLayerBloccato
        {
            get
            {
                if (Database == null) return false;
                ObjectId id = ((LayerTable)Database.Trova(Database.LayerTableId))[m_csLayer];
                return !id.IsNull && ((LayerTableRecord)Database.Trova(id)).IsLocked;
            }
        }

        public virtual void TransformBy(Matrix3d cMat)
        {
            for (int i = 0; i < m_cPunti.Count; i++)
                m_cPunti[i] = cMat.Applica(m_cPunti[i]);
        }

        public override object Clone()
        {
            Entity e = (Entity)base.Clone();
            e.m_cPunti = new List<Point3d>(m_cPunti);
            return e;
        }

        ACAD_COLOR AcadEntity.color { get { return (ACAD_COLOR)ColorIndex; } set { ColorIndex = (int)value; } }
        int AcadEntity.ObjectID { get { return (int)ObjectId.OldIdPtr.ToInt64(); } }

        public void Rotate(object oBasePoint, double dAngle)
        {
            TransformBy(Matrix3d.Rotation(dAngle, new Vector3d(0, 0, 1), APunto(oBasePoint)));
        }

        internal static Point3d APunto(object o)
        {
            double[] d = (double[])o;
            return new Point3d(d[0], d[1], d.Length > 2 ? d[2] : 0);
        }

        internal static double[] ACoordinate(Point3d p) { return new double[] { p.X, p.Y, p.Z }; }
    }

    public class Line : Entity, AcadLine
    {
        public Line(Point3d cStart, Point3d cEnd) : base("LINE") { m_cPunti.Add(cStart); m_cPunti.Add(cEnd); }
        public Point3d StartPoint { get { return m_cPunti[0]; } set { m_cPunti[0] = value; } }
        public Point3d EndPoint { get { return m_cPunti[1]; } set { m_cPunti[1] = value; } }
        object AcadLine.StartPoint { get { return ACoordinate(StartPoint); } set { StartPoint = APunto(value); } }
        object AcadLine.EndPoint { get { return ACoordinate(EndPoint); } set { EndPoint = APunto(value); } }
    }

    public class Circle : Entity, AcadCircle
    {
        /// <summary>Il secondo punto sta sulla circonferenza, così scala e rotazione valgono anche per il raggio</summary>
        public Circle(Point3d cCenter, Vector3d cNormal, double dRadius) : base("CIRCLE")
        {
            // cNormal is ignored, so the circle stays parallel to XY, unlike AutoCAD, where the
            // normal sets the circle's plane.
            m_cPunti.Add(cCenter);
            m_cPunti.Add(new Point3d(cCenter.X + dRadius, cCenter.Y, cCenter.Z));
        }
    }

    public class DBText : Entity, AcadText
    {
        public DBText(string csText, Point3d cPos) : base("TEXT")
        {
            TextString = csText;
            m_cPunti.Add(cPos);
        }
        public string TextString { get; set; }
        public Point3d Position { get { return m_cPunti[0]; } }
        object AcadText.InsertionPoint
        {
            get { return ACoordinate(Position); }
            set
            {
                Point3d p = APunto(value);
                TransformBy(Matrix3d.Displacement(new Vector3d(p.X - Position.X, p.Y - Position.Y, p.Z - Position.Z)));
            }
        }
    }

    public class Polyline2d : Entity, AcadPolyline
    {
        public Polyline2d(IEnumerable<Point3d> cVertici) : this("POLYLINE", cVertici) { }
        protected Polyline2d(string csDxf, IEnumerable<Point3d> cVertici) : base(csDxf) { m_cPunti.AddRange(cVertici); }
        public bool Closed { get; set; }
    }

    /// <summary>
    /// In AutoCAD, Polyline3d does not derive from Polyline2d. Here it does, so `is Polyline2d`
    /// checks, such as Hatch.AppendLoop's, accept 3D polylines too.
    /// </summary>
    public class Polyline3d : Polyline2d, Acad3DPolyline
    {
        public Polyline3d(IEnumerable<Point3d> cVertici) : base("POLYLINE", cVertici) { }
    }

    public class DBPoint : Entity, AcadPoint
    {
        public DBPoint(Point3d p) : base("POINT") { m_cPunti.Add(p); }
    }

    public class Face : Entity, Acad3DFace
    {
        public Face(Point3d p1, Point3d p2, Point3d p3, Point3d p4) : base("3DFACE") { m_cPunti.AddRange(new[] { p1, p2, p3, p4 }); }
    }

    public class BlockReference : Entity
    {
        public BlockReference(Point3d p, string csName) : base("INSERT") { m_cPunti.Add(p); Name = csName; }
        public string Name { get; private set; }
    }

    public class Hatch : Entity, AcadHatch
    {
        /// <summary>
        /// The hatch keeps no points of its own, so TransformBy leaves it unchanged, unlike an
        /// AutoCAD hatch, which moves with the transform.
        /// </summary>
        private List<ObjectId> m_cContorni = new List<ObjectId>();
        public Hatch() : base("HATCH") { }
        public Vector3d Normal { get; set; }
        public double Elevation { get; set; }
        public bool Associative { get; set; }
        /// <summary>
        /// The pattern is ignored in this stub, whereas AutoCAD sets the hatch pattern type and
        /// name.
        /// </summary>
        public void SetHatchPattern(HatchPatternType eTipo, string csName) { }

        public void AppendLoop(HatchLoopTypes eTipo, ObjectIdCollection cIds)
        {
            foreach (ObjectId id in cIds)
            {
                // AutoCAD accepts other closed curves, such as circles, as loops. This stub throws
                // for anything that is not a Polyline2d.
                if (!(Database.Trova(id) is Polyline2d)) throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.InvalidInput);
                m_cContorni.Add(id);
            }
        }

        /// <summary>Il contorno deve essere chiuso</summary>
        public void EvaluateHatch(bool bUnderEstimate)
        {
            foreach (ObjectId id in m_cContorni)
                if (!((Polyline2d)Database.Trova(id)).Closed) throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.InvalidInput);
        }
    }

    public class RasterImage : Entity, AcadRasterImage
    {
        /// <summary>Punti: origine, estremo del lato X</summary>
        public RasterImage(string csPath, Point3d cOrig, double dScala, double dRot) : base("IMAGE")
        {
            Path = csPath;
            Name = System.IO.Path.GetFileNameWithoutExtension(csPath);
            using (System.Drawing.Image cImg = System.Drawing.Image.FromFile(csPath))
            {
                Width = cImg.Width;
                Height = cImg.Height;
            }
            m_cPunti.Add(cOrig);
            m_cPunti.Add(new Point3d(cOrig.X + dScala, cOrig.Y, cOrig.Z));
            TransformBy(Matrix3d.Rotation(dRot, new Vector3d(0, 0, 1), cOrig));
        }
        public string Name { get; private set; }
        public string Path { get; private set; }
        public double Width { get; private set; }
        public double Height { get; private set; }
        public CoordinateSystem3d Orientation
        {
            get
            {
                Point3d o = m_cPunti[0], x = m_cPunti[1];
                return new CoordinateSystem3d(o, new Vector3d(x.X - o.X, x.Y - o.Y, x.Z - o.Z));
            }
        }
    }
}
