/*
 * Wraps a native polygon object reached through an integer handle. It covers the polygon's name,
 * parcel text fields, type, area, perimeter and vertices, plus two checks of whether a point line
 * or another polygon divides it within a tolerance. Vertices are never cached: GetItems asks for
 * the count and builds a fresh AnPolygonVertex for each index on every call. GetPoint and
 * GetCoords build on GetItems, and Closed reads the same count and vertex handles. Text getters
 * pass a preallocated buffer to the native side, while setters pass the string directly.
 * CalcAreaCatastale links Area to ParticellaArea by storing the rounded area as text. AnPolygonal
 * adds only a constructor.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

/*********************************************************************************************************************/
namespace QuariTor
{
    /*********************************************************************************************************************/
    // Perimetro
    /*********************************************************************************************************************/
    public class AnPolygon : AnObject
    {

        /*********************************************************************************************************************/
        // Funzioni DLL
        /*********************************************************************************************************************/
        [DllImport("melbelixjobs.dll", EntryPoint = "anPolygonIsDiv", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)] extern private static int iIsDiv(int hHandle, int hHandleDiv, double dTol);

        /// <summary>
        /// This import takes only the handle and the tolerance. The points it checks are loaded
        /// beforehand through the Melbelix vertex buffer, as done in the first IsDividente
        /// overload.
        /// </summary>
        [DllImport("melbelixjobs.dll", EntryPoint = "anPolygonIsDivByPoints", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)] extern private static int iIsDivByPoints(int hHandle, double dTol);

        [DllImport("melbelixjobs.dll", EntryPoint = "anPolygonGetParticella", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        extern private static void GetParticella(int hHandle, StringBuilder csbName);

        [DllImport("melbelixjobs.dll", EntryPoint = "anPolygonGetParticellaMadre", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        extern private static void GetParticellaMadre(int hHandle, StringBuilder csbName);

        [DllImport("melbelixjobs.dll", EntryPoint = "anPolygonDeleteContents", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)] extern private static void iDeleteContents(int hHandle);

        /// <summary>
        /// The parameter is named hStationPF, but GetPointsCount passes the polygon's own handle to
        /// it.
        /// </summary>
        [DllImport("melbelixjobs.dll", EntryPoint = "anPolygonGetPointsCount", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        extern private static int iGetPointsCount(int hStationPF);

        /// <summary>
        /// Returns a native vertex handle for the given index. GetItems and Closed wrap that handle
        /// in an AnPolygonVertex.
        /// </summary>
        [DllImport("melbelixjobs.dll", EntryPoint = "anPolygonGetPointAt", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        extern private static int GetPointAt(int hHandle, int nIndex);

        [DllImport("melbelixjobs.dll", EntryPoint = "anPolygonGetName", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        extern private static void GetName(int hHandle, StringBuilder csbName);

        [DllImport("melbelixjobs.dll", EntryPoint = "anPolygonGetArea", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        extern private static void GetArea(int hHandle, StringBuilder csbName);

        [DllImport("melbelixjobs.dll", EntryPoint = "anPolygonSetName", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        extern private static void SetName(int hHandle, String csName);

        [DllImport("melbelixjobs.dll", EntryPoint = "anPolygonSetParticella", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        extern private static void SetParticella(int hHandle, String csName);

        [DllImport("melbelixjobs.dll", EntryPoint = "anPolygonSetParticellaArea", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        extern private static void SetParticellaArea(int hHandle, String csName);

        [DllImport("melbelixjobs.dll", EntryPoint = "anPolygonGetParticellaArea", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        extern private static void GetParticellaArea(int hHandle, StringBuilder csbName);

        [DllImport("melbelixjobs.dll", EntryPoint = "anPolygonSetParticellaMadre", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        extern private static void SetParticellaMadre(int hHandle, String csName);

        [DllImport("melbelixjobs.dll", EntryPoint = "anPolygonGetParticellaMadrePrp", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        extern private static void GetParticellaMadrePrp(int hHandle, StringBuilder csbName);

        [DllImport("melbelixjobs.dll", EntryPoint = "anPolygonSetParticellaMadrePrp", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        extern private static void SetParticellaMadrePrp(int hHandle, String csName);

        /// <summary>
        /// Fills area and perimeter in one call. The Area and Perimetro properties each make this
        /// call and keep one of the two values.
        /// </summary>
        [DllImport("melbelixjobs.dll", EntryPoint = "anPolygonGetGeoData", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        extern private static int GetGeoData(int hHandle, out double dArea, out double dPer);

        [DllImport("melbelixjobs.dll", EntryPoint = "anPolygonCreateVertex", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        extern static int iCreateVertex(int hHandle, string csName, int nColor, int nLineType);

        [DllImport("melbelixjobs.dll", EntryPoint = "anPolygonAddVertex", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        extern static int iAddVertex(int hHandle, string csName, int nColor, int nLineType);

        [DllImport("melbelixjobs.dll", EntryPoint = "anPolygonGetType", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        extern static int iGetType(int hHandle);

        [DllImport("melbelixjobs.dll", EntryPoint = "anPolygonIsPuntoVertice", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        extern static int iIsPuntoVertice(int hHandle);

        [DllImport("melbelixjobs.dll", EntryPoint = "anPolygonSetType", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        extern static void iSetType(int hHandle, int nVal);

        [DllImport("melbelixjobs.dll", EntryPoint = "anPolygonGetBary", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        extern static int iGetBary(int hHandle, out double dX, out double dY);

        /*********************************************************************************************************************/
        // Class properties
        /*********************************************************************************************************************/

        public int Type
        {
            // The type travels as a raw integer in both directions, and no range is checked here.
            get { return iGetType(base.m_hHandle); }
            set { iSetType(base.m_hHandle, value); }
        }

        public bool PuntoVertice
        {
            get
            {
                // Only a native result of exactly 1 maps to true.
                if (iIsPuntoVertice(base.m_hHandle) != 1) return false;
                return true;
            }
        }

        /*********************************************************************************************************************/
        // Constructors
        /*********************************************************************************************************************/
        protected AnPolygon()
        {
            // Subclass constructors such as AnPolygonal's run this first, so a subclass given a
            // zero handle keeps the value 0.
            m_hHandle = 0;
        }

        /*********************************************************************************************************************/
        public AnPolygon(int hHandle)
        {
            // A zero handle skips the assignment, so this constructor gives m_hHandle no value in
            // that case.
            if (hHandle == 0) return;
            m_hHandle = hHandle;
        }

        /*********************************************************************************************************************/
        public override void Clear()
        {
            // Clearing is handed entirely to the native delete-contents export for this handle.
            iDeleteContents(base.m_hHandle);
        }

        /*********************************************************************************************************************/
        public int GetPointsCount()
        {
            return iGetPointsCount(base.m_hHandle);
        }

        /*********************************************************************************************************************/
        public double Area
        {
            get
            {
                double dArea;
                double dPer;
                // Only the area out value is used; the perimeter and the int result are discarded.
                GetGeoData(base.m_hHandle, out dArea, out dPer);
                return dArea;
            }
        }

        public double Perimetro
        {
            get
            {
                double dArea;
                double dPer;
                GetGeoData(base.m_hHandle, out dArea, out dPer);
                return dPer;
            }
        }

        public bool Closed
        {
            get
            {
                // Closure is judged by vertex names, not coordinates. With vertices A, B, C, A the
                // count is 4, the first and last names match, and the result is true. With two
                // vertices A, A the count check returns false before any name is read.
                int nCount = GetPointsCount();
                if (nCount <= 2) return false;
                AnPolygonVertex p1 = new AnPolygonVertex(GetPointAt(base.m_hHandle, 0));
                AnPolygonVertex p2 = new AnPolygonVertex(GetPointAt(base.m_hHandle, nCount - 1));
                if (p1.Name == p2.Name) return true;
                return false;
            }
        }

        public String Name
        {
            get
            {
                // Name and Particella get 512-character buffers, while the other parcel fields
                // below use 128.
                StringBuilder sb = new StringBuilder(512);
                GetName(base.m_hHandle, sb);
                return sb.ToString();
            }
            set { SetName(base.m_hHandle, value); }

        }

        public String Particella
        {
            get
            {
                StringBuilder sb = new StringBuilder(512);
                GetParticella(base.m_hHandle, sb);
                return sb.ToString();
            }
            set { SetParticella(base.m_hHandle, value); }
        }

        public String ParticellaArea
        {
            get
            {
                StringBuilder sb = new StringBuilder(128);
                GetParticellaArea(base.m_hHandle, sb);
                return sb.ToString();
            }
            set { SetParticellaArea(base.m_hHandle, value); }

        }

        public String ParticellaMadre
        {
            get
            {
                StringBuilder sb = new StringBuilder(128);
                GetParticellaMadre(base.m_hHandle, sb);
                return sb.ToString();
            }
            set { SetParticellaMadre(base.m_hHandle, value); }

        }

        public String ParticellaMadrePrp
        {
            get
            {
                StringBuilder sb = new StringBuilder(128);
                GetParticellaMadrePrp(base.m_hHandle, sb);
                return sb.ToString();
            }
            set { SetParticellaMadrePrp(base.m_hHandle, value); }

        }

        /****************************************************************************************/
        public void GetItems(List<AnPolygonVertex> cList)
        {
            // The list is emptied first, so afterwards it holds exactly the current vertices. Each
            // call creates new wrapper objects, so two calls never share instances.
            cList.Clear();
            int nCount = GetPointsCount();
            for (int i = 0; i < nCount; ++i)
            {
                AnPolygonVertex p = new AnPolygonVertex(GetPointAt(base.m_hHandle, i));
                cList.Add(p);
            }
        }

        /****************************************************************************************/
        public AnPolygonVertex AddVertex(string csVertex, int nColor, int nType)
        {
            // The handle returned by the native call is wrapped as is, without a zero check.
            int h = iAddVertex(base.m_hHandle, csVertex, nColor, nType);
            return new AnPolygonVertex(h);
        }

        /**************************************************************************/
        internal AnPoint2d GetBary()
        {
            // Passing pt.X and pt.Y as out arguments writes the native results straight into the
            // new point.
            AnPoint2d pt = new AnPoint2d();
            iGetBary(base.m_hHandle, out pt.X, out pt.Y);
            return pt;
        }

        /**************************************************************************/
        internal bool GetPoint(int nIndex, AnPoint3d cP1)
        {
            // An index at or past the count returns false without touching cP1. Otherwise the
            // method builds the full vertex list to read one entry and returns what GetCoord
            // reports for it.
            if (nIndex >= GetPointsCount()) return false;
            List<AnPolygonVertex> cPoints = new List<AnPolygonVertex>();
            GetItems(cPoints);
            return cPoints[nIndex].GetCoord(cP1);
        }

        /**************************************************************************/
        public void GetCoords(List<AnPoint3d> cList)
        {
            // Unlike GetItems, this method does not clear cList, so coordinates are appended after
            // whatever the list already holds. Each vertex fills a new AnPoint3d.
            List<AnPolygonVertex> cPoints = new List<AnPolygonVertex>();
            GetItems(cPoints);
            foreach (AnPolygonVertex cPV in cPoints)
            {
                AnPoint3d cP = new AnPoint3d();
                cPV.GetCoord(cP);
                cList.Add(cP);
            }
        }

        /*************************************************************************/
        internal bool IsDividente(List<AnPoint3d> cPoints, double dTol)
        {
            // With fewer than two points the native check is not run and the result is false.
            if (cPoints.Count < 2) return false;
            // The points reach the native check only through this buffer, because iIsDivByPoints
            // takes just the handle and the tolerance. Init, fill and check must therefore run in
            // this order.
            Melbelix.VertexBufferInit();
            foreach (AnPoint3d cP in cPoints) Melbelix.VertexBufferAdd(cP);
            if (iIsDivByPoints(m_hHandle, dTol) != 1) return false;
            return true;
        }

        /************************************************************************/
        internal bool IsDividente(AnPolygon cPolyDiv, double dTol)
        {
            // A null polygon returns false before its Handle is read.
            if (cPolyDiv == null) return false;
            // Only a native result of exactly 1 counts as dividing.
            if (iIsDiv(m_hHandle, cPolyDiv.Handle, dTol) != 1) return false;
            return true;
        }

        /************************************************************************/
        internal double CalcAreaCatastale()
        {
            // The area is rounded to a whole number with invariant group separators, and the
            // separators are then stripped. For example, 12345.6 formats as "12,346" and is stored
            // as "12346", while the method returns the unrounded 12345.6.
            double dArea = this.Area;
            string csArea = dArea.ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
            csArea = csArea.Replace(",", "");
            // Setting ParticellaArea sends the text to the native side through SetParticellaArea.
            this.ParticellaArea = csArea;
            return dArea;
        }
    }

    /// <summary>
    /// Poligono rilevato
    /// </summary>
    public class AnPolygonal : AnPolygon
    {
        /*********************************************************************************************************************/
        // Costruttori
        /*********************************************************************************************************************/
        public AnPolygonal(int hHandle)
        {
            // The protected base constructor has already set the handle to 0, so a zero argument
            // leaves it at 0.
            if (hHandle == 0) return;
            m_hHandle = hHandle;
        }
    }
}
