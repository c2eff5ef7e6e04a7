// Stand-in di Autodesk.AutoCAD.Geometry (host CAD non disponibile qui): solo i membri chiamati da Melbelix.
using System;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Point3d
    {
        /// <summary>
        /// These are public writable fields here, whereas AutoCAD's Point3d exposes read-only X, Y
        /// and Z properties.
        /// </summary>
        public double X, Y, Z;
        public Point3d(double dX, double dY, double dZ) { X = dX; Y = dY; Z = dZ; }
        public static Point3d Origin { get { return new Point3d(0, 0, 0); } }
    }

    public struct Point2d
    {
        public double X, Y;
        public Point2d(double dX, double dY) { X = dX; Y = dY; }
    }

    public struct Vector3d
    {
        public double X, Y, Z;
        public Vector3d(double dX, double dY, double dZ) { X = dX; Y = dY; Z = dZ; }
        public double Length { get { return Math.Sqrt(X * X + Y * Y + Z * Z); } }
        public double GetAngleTo(Vector3d v)
        {
            double d = (X * v.X + Y * v.Y + Z * v.Z) / (Length * v.Length);
            return Math.Acos(Math.Max(-1, Math.Min(1, d)));
        }
    }

    public class Line3d
    {
        public Point3d StartPoint { get; private set; }
        public Point3d EndPoint { get; private set; }
        public Line3d(Point3d cP1, Point3d cP2) { StartPoint = cP1; EndPoint = cP2; }
    }

    public struct CoordinateSystem3d
    {
        public Point3d Origin { get; private set; }
        public Vector3d Xaxis { get; private set; }
        public CoordinateSystem3d(Point3d cOrig, Vector3d cX) : this() { Origin = cOrig; Xaxis = cX; }
    }

    /// <summary>Matrice affine 3x4 (righe: x, y, z)</summary>
    public struct Matrix3d
    {
        private double[] m_d;

        private Matrix3d(double[] d) { m_d = d; }

        internal Point3d Applica(Point3d p)
        {
            double[] d = m_d;
            return new Point3d(d[0] * p.X + d[1] * p.Y + d[2] * p.Z + d[3],
                               d[4] * p.X + d[5] * p.Y + d[6] * p.Z + d[7],
                               d[8] * p.X + d[9] * p.Y + d[10] * p.Z + d[11]);
        }

        public static Matrix3d Displacement(Vector3d v)
        {
            return new Matrix3d(new double[] { 1, 0, 0, v.X, 0, 1, 0, v.Y, 0, 0, 1, v.Z });
        }

        public static Matrix3d Scaling(double dScala, Point3d c)
        {
            return new Matrix3d(new double[] { dScala, 0, 0, c.X * (1 - dScala), 0, dScala, 0, c.Y * (1 - dScala), 0, 0, dScala, c.Z * (1 - dScala) });
        }

        /// <summary>Rotazione attorno all'asse Z passante per il centro</summary>
        public static Matrix3d Rotation(double dAng, Vector3d cAsse, Point3d c)
        {
            // cAsse is ignored, unlike AutoCAD, where it sets the rotation axis.
            double cs = Math.Cos(dAng), sn = Math.Sin(dAng);
            return new Matrix3d(new double[] { cs, -sn, 0, c.X - cs * c.X + sn * c.Y, sn, cs, 0, c.Y - sn * c.X - cs * c.Y, 0, 0, 1, 0 });
        }

        /// <summary>Simmetria rispetto alla retta: p' = 2 * proiezione(p) - p</summary>
        public static Matrix3d Mirroring(Line3d cLinea)
        {
            Point3d a = cLinea.StartPoint, b = cLinea.EndPoint;
            double ux = b.X - a.X, uy = b.Y - a.Y, uz = b.Z - a.Z;
            double l = Math.Sqrt(ux * ux + uy * uy + uz * uz);
            ux /= l; uy /= l; uz /= l;
            double[] u = { ux, uy, uz };
            double[] o = { a.X, a.Y, a.Z };
            double[] d = new double[12];
            for (int r = 0; r < 3; r++)
            {
                double dT = 0;
                for (int c = 0; c < 3; c++)
                {
                    d[r * 4 + c] = 2 * u[r] * u[c] - (r == c ? 1 : 0);
                    dT += d[r * 4 + c] * o[c];
                }
                d[r * 4 + 3] = o[r] - dT;
            }
            return new Matrix3d(d);
        }
    }
}
