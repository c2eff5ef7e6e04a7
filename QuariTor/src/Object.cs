/*
 * Wraps the native library melbelixjobs.dll in small managed classes: each wrapper keeps an int
 * handle to a native object and forwards reads and writes to cdecl exports bound by exact
 * EntryPoint names. AnObject and AnEntObj both carry that handle, and AnCoord, AnEntPolyline and
 * FrPolygon build on them. AnPoint2d, AnPoint3d and AnLine are plain managed values that native
 * calls fill through out parameters bound straight to their public fields. No wrapper caches
 * native state, so every getter makes a fresh native call, and native flags arrive as ints that
 * the properties turn into bool.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace QuariTor
{
	/// <summary>
	/// Base for handle-backed objects; Visible reads and writes the native visibility flag of the
	/// object named by m_hHandle.
	/// </summary>
	public class AnObject
	{
		/// <summary>
		/// Public so derived constructors such as AnCoord's can assign it directly; Handle reads
		/// and writes this same field.
		/// </summary>
		public int    m_hHandle;

        [DllImport("melbelixjobs.dll", EntryPoint="anObjectIsVisible", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.Cdecl)]
        public static extern int IsVisible(int hHandle);
        [DllImport("melbelixjobs.dll", EntryPoint="anObjectSetVisible", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.Cdecl)]
        public static extern void SetVisible(int hHandle, int nVal);

        /// <summary>
        /// Empty here; a derived class can override it.
        /// </summary>
        public virtual void Clear()
        {
        }
        public int Handle
        {
            get { return m_hHandle; }
            set { m_hHandle = value; }
        }
        public bool Visible
        {
            get 
            {
                // Only exactly 1 counts as visible, so 0, 2 or -1 all read as false, unlike the
                // polyline flags, where any nonzero value means true.
                if (IsVisible(m_hHandle) != 1)
                    return false;
                return true;
            }
            set
            {
                // The native side receives 1 for true and 0 for false.
                if (value)
                    SetVisible(m_hHandle, 1);
                else
                    SetVisible(m_hHandle, 0);
            }
        }
	}
    /// <summary>
    /// Mutable class with public fields, so native calls can write X and Y through out parameters,
    /// as FrPolygon.GetAt and GetBoundingCircle do.
    /// </summary>
    public class AnPoint2d
    {
        public double X;
        public double Y;

        public AnPoint2d()
        {
            X = 0;
            Y = 0;
        }

        public AnPoint2d(double dX, double dY)
        {
            X = dX;
            Y = dY;
        }

        /// <summary>
        /// Euclidean distance in the plane; from (0,0) to (3,4) it is sqrt(9+16) = 5. A null cP
        /// throws NullReferenceException.
        /// </summary>
        public double Distance(AnPoint2d cP)
        {
            return Math.Sqrt((X - cP.X) * (X - cP.X) + (Y - cP.Y) * (Y - cP.Y));
        }
    }
	/// <summary>
	/// Mutable point whose X and Y fields are written in place by AnLine.Inflate.
	/// </summary>
	public class AnPoint3d
	{
		public double X;
		public double Y;
		public double Z;

		public AnPoint3d()
		{
			X = 0;
			Y = 0;
			Z = 0;
		}
        public AnPoint3d(double dX, double dY, double dZ)
        {
            X = dX;
            Y = dY;
            Z = dZ;
        }
        /// <summary>
        /// Copies the three values, so the new point changes independently of cP.
        /// </summary>
        public AnPoint3d(AnPoint3d cP)
        {
            X = cP.X;
            Y = cP.Y;
            Z = cP.Z;
        }
        /// <summary>
        /// Returns a new 2D point with Z dropped; later changes to either point do not affect the
        /// other.
        /// </summary>
        public AnPoint2d Get2D()
        {
            return new AnPoint2d(X, Y);
        }
        internal void Zero()
        {
            X = 0;
            Y = 0;
            Z = 0;
        }
        internal double Distance(AnPoint3d cP)
        {
            return Math.Sqrt((X - cP.X) * (X - cP.X) + (Y - cP.Y) * (Y - cP.Y));
        }
    }
    /// <summary>
    /// Handle-backed view of a native coordinate record holding a name and three doubles.
    /// </summary>
    public class AnCoord : AnObject
    {
        [DllImport("melbelixjobs.dll", EntryPoint="anCoordGetData", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.Cdecl)]
        public static extern void iGetData(int hHandle, StringBuilder csName, out double dX, out double dY, out double dZ);

        /// <summary>
        /// Stores the handle as given; it is not checked for zero.
        /// </summary>
        public AnCoord(int hHandle)
        {
            m_hHandle = hHandle;
        }

        /// <summary>
        /// The native call writes the name into a 256-character StringBuilder buffer, and the
        /// string is read back from it only after the call returns.
        /// </summary>
        public void GetData(out string csName, out double dX, out double dY, out double dZ)
        {
            csName = String.Empty;
            StringBuilder s = new StringBuilder(256);
            iGetData(m_hHandle, s, out dX, out dY, out dZ);
            csName = s.ToString();
        }
        /// <summary>
        /// Each property fetches the whole record and keeps one value, so reading Name, X, Y and Z
        /// makes four separate native calls.
        /// </summary>
        public string Name
        {
            get
            {
                string csName = String.Empty;
                double dX;
                double dY;
                double dZ;
                GetData(out csName, out dX, out dY, out dZ);
                return csName;
            }
        }
        public double X
        {
            get
            {
                string csName = String.Empty;
                double dX;
                double dY;
                double dZ;
                GetData(out csName, out dX, out dY, out dZ);
                return dX;
            }
        }
        /// <summary>
        /// Formats X with "N3" in the current culture: 1234.5 becomes "1,234.500" under en-US.
        /// </summary>
        public string XS
        {
            get
            {
                string csName = String.Empty;
                double dX;
                double dY;
                double dZ;
                GetData(out csName, out dX, out dY, out dZ);
                return dX.ToString("N3");
            }
        }
        public double Y
        {
            get
            {
                string csName = String.Empty;
                double dX;
                double dY;
                double dZ;
                GetData(out csName, out dX, out dY, out dZ);
                return dY;
            }
        }
        public double Z
        {
            get
            {
                string csName = String.Empty;
                double dX;
                double dY;
                double dZ;
                GetData(out csName, out dX, out dY, out dZ);
                return dZ;
            }
        }
    }
    /// <summary>
    /// Holds only a handle and makes no native calls; it does not derive from AnObject, so it has
    /// no Visible property.
    /// </summary>
    public class AnEntObj
    {
        public int m_hHandle;
    }
    /// <summary>
    /// Managed segment between two AnPoint3d objects; Len is computed in managed code, PolarBy and
    /// Inflate in native code.
    /// </summary>
    public class AnLine
    {
        [DllImport("melbelixjobs.dll", EntryPoint="anLinePolarBy", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.Cdecl)]
        public static extern void iPolarBy(double X1, double Y1, double X2, double Y2, double dLen, double dAngle, out double dX, out double dY);
        [DllImport("melbelixjobs.dll", EntryPoint="anLineInflate", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.Cdecl)]
        public static extern int iInflate(double dLen, out double dX1, out double dY1, out double dX2, out double dY2);

        /// <summary>
        /// These initial points are replaced by whatever the constructor receives.
        /// </summary>
        private AnPoint3d m_cStart = new AnPoint3d();
        private AnPoint3d m_cEnd = new AnPoint3d();

        /// <summary>
        /// Stores the caller's references, not copies, so Inflate changes the caller's point
        /// objects and changes the caller makes show up here.
        /// </summary>
        public AnLine(AnPoint3d cStart, AnPoint3d cEnd)
        {
            m_cStart = cStart;
            m_cEnd = cEnd;
        }
        /// <summary>
        /// The native outputs go straight into the X and Y fields of the start and end points; Z
        /// stays as it was.
        /// </summary>
        public void Inflate(double dLen)
        {
            iInflate(dLen, out m_cStart.X, out m_cStart.Y, out m_cEnd.X, out m_cEnd.Y);
        }
        /// <summary>
        /// Length from Start to End, computed by AnPoint3d.Distance on every read.
        /// </summary>
        public double Len
        {
            get
            {
                return m_cStart.Distance(m_cEnd);
            }
        }
        public AnPoint3d Start
        {
            get { return m_cStart; }
            set { m_cStart = value; }
        }
        public AnPoint3d End
        {
            get { return m_cEnd; }
            set { m_cEnd = value; }
        }
        /// <summary>
        /// Sends the start and end X and Y with dLen and dAngle to the native routine and returns a
        /// new point at Z = 0.
        /// </summary>
        internal AnPoint3d PolarBy(double dLen, double dAngle)
        {
            double dX;
            double dY;
            iPolarBy(m_cStart.X, m_cStart.Y, m_cEnd.X, m_cEnd.Y, dLen, dAngle, out dX, out dY);
            return new AnPoint3d(dX, dY, 0);
        }
    }
    /// <summary>
    /// Wraps a native polyline through its handle; getters and setters call the native export each
    /// time.
    /// </summary>
    public class AnEntPolyline : AnEntObj
    {
        [DllImport("melbelixjobs.dll", EntryPoint="anPolylineGetBorder", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.Cdecl)]
        public static extern int  iPolylineGetBorder(int hHandle);
        [DllImport("melbelixjobs.dll", EntryPoint="anPolylineSetBorder", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.Cdecl)]
        public static extern void iPolylineSetBorder(int hHandle, int nVal);
        [DllImport("melbelixjobs.dll", EntryPoint="anPolylineContain", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.Cdecl)]
        public static extern int  iPolylineContain(int hHandle, double dX, double dY);
        [DllImport("melbelixjobs.dll", EntryPoint="anPolylineGetArea", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.Cdecl)]
        public static extern double iPolylineGetArea(int hHandle);
        [DllImport("melbelixjobs.dll", EntryPoint="anPolylineGetColor", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.Cdecl)]
        public static extern int  iPolylineGetColor(int hHandle);
        [DllImport("melbelixjobs.dll", EntryPoint="anPolylineSetColor", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.Cdecl)]
        public static extern void iPolylineSetColor(int hHandle, int nVal);
        [DllImport("melbelixjobs.dll", EntryPoint="anPolylineGetFillColor", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.Cdecl)]
        public static extern int  iPolylineGetFillColor(int hHandle);
        [DllImport("melbelixjobs.dll", EntryPoint="anPolylineSetFillColor", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.Cdecl)]
        public static extern void iPolylineSetFillColor(int hHandle, int nVal);
        [DllImport("melbelixjobs.dll", EntryPoint="anPolylineGetClosed", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.Cdecl)]
        public static extern int  iPolylineGetClosed(int hHandle);
        [DllImport("melbelixjobs.dll", EntryPoint="anPolylineGetFilled", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.Cdecl)]
        public static extern int  iPolylineGetFilled(int hHandle);
        [DllImport("melbelixjobs.dll", EntryPoint="anPolylineSetClosed", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.Cdecl)]
        public static extern void iPolylineSetClosed(int hHandle, int nVal);
        [DllImport("melbelixjobs.dll", EntryPoint="anPolylineSetFilled", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.Cdecl)]
        public static extern void iPolylineSetFilled(int hHandle, int nVal);

        /// <summary>
        /// A zero handle leaves m_hHandle at its default of 0, so the result is the same either
        /// way.
        /// </summary>
        public AnEntPolyline(int hHandle)
        {
            if (hHandle == 0)
                return;
            m_hHandle = hHandle;
        }
        /// <summary>
        /// Any nonzero native value reads as true; the setter sends 1 or 0.
        /// </summary>
        public bool Closed
        {
            get
            {
                if (iPolylineGetClosed(m_hHandle) != 0)
                    return true;
                return false;
            }
            set
            {
                int n = 0;
                if (value)
                    n = 1;
                iPolylineSetClosed(m_hHandle, n);
            }
        }
        /// <summary>
        /// Returns the native double unchanged.
        /// </summary>
        public double Area()
        {
           return iPolylineGetArea(m_hHandle);
        }
        /// <summary>
        /// Color, FillColor and Border pass raw ints both ways, with no range check or caching.
        /// </summary>
        public int Color
        {
            get { return iPolylineGetColor(m_hHandle); }
            set { iPolylineSetColor(m_hHandle, value); }
        }
        public int FillColor
        {
            get { return iPolylineGetFillColor(m_hHandle); }
            set { iPolylineSetFillColor(m_hHandle, value); }
        }
        public int Border
        {
            get { return iPolylineGetBorder(m_hHandle); }
            set { iPolylineSetBorder(m_hHandle, value); }
        }
        public bool Filled
        {
            get
            {
                if (iPolylineGetFilled(m_hHandle) != 0)    
                    return true;
                return false;
            }
            set 
            {
                int n = 0;
                if (value)
                    n = 1;
                iPolylineSetFilled (m_hHandle, n);
            }
        }
        /// <summary>
        /// Passes the point's X and Y and returns the native int unchanged; callers interpret its
        /// value.
        /// </summary>
        public int Contain(AnPoint2d anPoint)
        {
            return iPolylineContain(m_hHandle, anPoint.X, anPoint.Y);
        }
    }
    /// <summary>
    /// Wraps a native polygon; all boolean operations go through one export, iPolyOp, selected by
    /// an int mode.
    /// </summary>
    public class FrPolygon : AnEntObj
    {
        [DllImport("melbelixjobs.dll", EntryPoint="anFrPolygonFilter", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.Cdecl)]
        public static extern void iFilter(int hHandle);
        [DllImport("melbelixjobs.dll", EntryPoint="anFrPolygonGetAt", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.Cdecl)]
        public static extern int iGetAt(int hHandle, int nIndex, out double dX, out double dY);
        [DllImport("melbelixjobs.dll", EntryPoint="anFrPolygonCount", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.Cdecl)]
        public static extern int iCount(int hHandle);
        [DllImport("melbelixjobs.dll", EntryPoint="anFrPolygonIsHole", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.Cdecl)]
        public static extern int iIsHole(int hHandle);
        [DllImport("melbelixjobs.dll", EntryPoint="anFrPolygonHoleCount", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.Cdecl)]
        public static extern int iHoleCount(int hHandle);
        [DllImport("melbelixjobs.dll", EntryPoint="anFrPolygonLoopGet", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.Cdecl)]
        public static extern int iLoopGet(int hHandle, int nIndex);
        [DllImport("melbelixjobs.dll", EntryPoint="anFrPolygonLoopCount", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.Cdecl)]
        public static extern int iLoopCount(int hHandle);
        [DllImport("melbelixjobs.dll", EntryPoint="anFrPolygonGetBoundingCircle", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.Cdecl)]
        public static extern int iGetBoundingCircle(int hHandle, out double pdX, out double pdY, out double pdRadius);
        /// <summary>
        /// Bound to the export anFrPolygonSubtract; the boolean methods below differ only in the
        /// mode number they pass and in how they treat the returned int.
        /// </summary>
        [DllImport("melbelixjobs.dll", EntryPoint="anFrPolygonSubtract", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.Cdecl)]
        public static extern int iPolyOp(int hHandle, int hHandleSub, int nMode);
        [DllImport("melbelixjobs.dll", EntryPoint="anFrPolygonRelease", CharSet=CharSet.Unicode, ExactSpelling=true, CallingConvention=CallingConvention.Cdecl)]
        public static extern int iRelease(int hHandle);

        public FrPolygon(int hHandle)
        {
            m_hHandle = hHandle;
        }
        /// <summary>
        /// Calls the native release; the wrapper keeps its handle value afterwards.
        /// </summary>
        public void Release()
        {
            iRelease(m_hHandle);
        }
        /// <summary>
        /// Writes the centre into the fields of the caller's cCenter, which must not be null, and
        /// the radius into dRadius; the native int result is discarded.
        /// </summary>
        public void GetBoundingCircle(AnPoint2d cCenter, out double dRadius)
        {
            dRadius = 0;
            iGetBoundingCircle(m_hHandle, out cCenter.X, out cCenter.Y, out dRadius);
        }
        /// <summary>
        /// A null argument returns false without a native call; otherwise a native result of 0
        /// means false and any other value means true.
        /// </summary>
        public bool Subtract(FrPolygon cSubPoly)
        {
            if (cSubPoly == null)
                return false;
            if (iPolyOp(m_hHandle, cSubPoly.m_hHandle, 2) == 0)
                return false;
            return true;
        }
        public bool Divide(FrPolygon cSubPoly)
        {
            if (cSubPoly == null)
                return false;
            if (iPolyOp(m_hHandle, cSubPoly.m_hHandle, 1) == 0)
                return false;
            return true;
        }
        /// <summary>
        /// A null argument returns null; otherwise the returned int is wrapped as the handle of a
        /// new FrPolygon, with no zero check.
        /// </summary>
        public FrPolygon Intersect(FrPolygon cSubPoly)
        {
            if (cSubPoly == null)
                return null;
            return new FrPolygon(iPolyOp(m_hHandle, cSubPoly.m_hHandle, 2));
        }
        /// <summary>
        /// Passes mode 0; as with Subtract, only a success flag comes back.
        /// </summary>
        public bool Union(FrPolygon cSubPoly)
        {
            if (cSubPoly == null)
                return false;
            if (iPolyOp(m_hHandle, cSubPoly.m_hHandle, 0) == 0)
                return false;
            return true;
        }
        /// <summary>
        /// Passes mode 3 and wraps the returned int as a new polygon handle.
        /// </summary>
        public FrPolygon Xor(FrPolygon cSubPoly)
        {
            if (cSubPoly == null)
                return null;
            return new FrPolygon(iPolyOp(m_hHandle, cSubPoly.m_hHandle, 3));
        }
        internal int LoopCount()
        {
            return iLoopCount(m_hHandle);
        }
        /// <summary>
        /// A native handle of 0 becomes null, so callers iterating up to LoopCount must test each
        /// result.
        /// </summary>
        public FrPolygon GetLoop(int i)
        {
            int h = iLoopGet(m_hHandle, i);
            if (h == 0)
                return null;
            return new FrPolygon(h);
        }
        /// <summary>
        /// Fills cPoint's X and Y in place and returns the native int result.
        /// </summary>
        public int GetAt(int nIndex, AnPoint2d cPoint)
        {
            return iGetAt(m_hHandle, nIndex, out cPoint.X, out cPoint.Y);
        }
        /// <summary>
        /// Any exception from the call, such as DllNotFoundException or
        /// EntryPointNotFoundException, is shown in a message box titled "FrPolygon" and yields
        /// false. Because iFilter returns nothing, true only means the call did not throw.
        /// </summary>
        public bool Filter()
        {
            try
            {
                iFilter(m_hHandle);
                return true;
            }
            catch (System.Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message, "FrPolygon");
                return false;
            }
        }
        public int Count()
        {
            return iCount(m_hHandle);
        }
        internal int HoleCount()
        {
            return iHoleCount(m_hHandle);
        }
        /// <summary>
        /// Any nonzero native value counts as a hole.
        /// </summary>
        internal bool IsHole()
        {
            if (iIsHole(m_hHandle) != 0)
                return true;
            return false;
        }
    }
    /// <summary>
    /// Managed holder of three numbers and three strings; it inherits a handle and Visible from
    /// AnObject, though nothing here sets the handle.
    /// </summary>
    public class AnError : AnObject
    {
        /// <summary>Esito negativo delle funzioni del motore</summary>
        public const int eFALSE = 0;
        /// <summary>Esito positivo delle funzioni del motore</summary>
        public const int eTRUE = 1;

        private double dV1;
        private double dV2;
        private double dV3;
        private string m_cs1;
        private string m_cs2;
        private string m_cs3;

        /// <summary>
        /// The strings start empty rather than null; V1 to V3 keep their default of 0.
        /// </summary>
        public AnError()
        {
            m_cs1 = String.Empty;
            m_cs2 = String.Empty;
            m_cs3 = String.Empty;
        }
        public double V1
        {
            get { return dV1; }
            set { dV1 = value; }
        }
        public double V2
        {
            get { return dV2; }
            set { dV2 = value; }
        }
        public double V3
        {
            get { return dV3; }
            set { dV3 = value; }
        }
        public String S1
        {
            get { return m_cs1; }
            set { m_cs1 = value; }
        }
        public String S2
        {
            get { return m_cs2; }
            set { m_cs2 = value; }
        }
        public String S3
        {
            get { return m_cs3; }
            set { m_cs3 = value; }
        }
    }
}
