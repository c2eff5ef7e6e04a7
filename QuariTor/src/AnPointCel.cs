/*
 * Wraps a native point record that holds a name, a comment and four doubles (AngOriz, AngVert,
 * DistIncl, HPrism), plus a separate 2D export flag. GetData and SetData move all six values at
 * once, and each per-field property is built on them. A getter therefore makes one native read. A
 * setter does a read-modify-write: it reads all six values, replaces one, and writes all six back,
 * so a change made natively between the read and the write would be overwritten.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace QuariTor
{
    public class AnPointCel : AnObject
    {
        #region DLL

        /// <summary>
        /// The export flag crosses as an int; the Export2D property maps it to and from bool.
        /// </summary>
        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anPointCelSet2DExp", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void iPointCelSet2DExp(int hHandle, int nVal);
        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anPointCelGet2DExp", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iPointCelGet2DExp(int hHandle);
        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anPointCelSetData", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void iPointCelSetData(int hHandle, string csName, string csCom,
                                                    double dAngOriz, double dAngVert, double dDistInc, double dHPrisma);

        /// <summary>
        /// Strings come back through caller-allocated buffers and the four doubles through out
        /// parameters.
        /// </summary>
        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anPointCelGetData", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern void iPointCelGetData(int hHandle, 
                                    StringBuilder csbName, StringBuilder csbCom,
                                    out double pdAngOriz, out double pdAngVert, 
                                    out double pdDistInc, out double pdHPrisma);
        #endregion

        #region METODI publici
        public void GetData(out string csName, out string csCom,
                                        out double pdAngOriz, out double pdAngVert,
                                        out double pdDistInc, out double pdHPrisma)
        {
            // Both text buffers hold 256 characters; the native side writes into them and the
            // strings are read after the call.
            StringBuilder csbName = new StringBuilder(256);
            StringBuilder csbCom = new StringBuilder(256);
            iPointCelGetData(m_hHandle, csbName, csbCom, out pdAngOriz,
                out pdAngVert, out pdDistInc, out pdHPrisma);
            csName = csbName.ToString();
            csCom = csbCom.ToString();
        }
        public void SetData(string csName, string csCom,
                                        double pdAngOriz, double pdAngVert,
                                        double pdDistInc, double pdHPrisma)
        {
            iPointCelSetData(m_hHandle, csName, csCom, pdAngOriz,
                pdAngVert, pdDistInc, pdHPrisma);
        }
        #endregion
        #region PROPRIETA'
		/// <summary>
		/// The setter sends 1 for true and 0 for false, and the getter treats any nonzero native
		/// value as true, unlike the layer and station flags, which require exactly 1.
		/// </summary>
		public bool Export2D
        {
            set
            {
                int nVal = value ? 1 : 0;
                iPointCelSet2DExp(m_hHandle, nVal);
            }
            get
            {
                if (0 != iPointCelGet2DExp(m_hHandle))
                    return true;
                else
                    return false;
            }
        }
        /// <summary>
        /// The current six values are fetched and written back with only the distance replaced.
        /// Example: for a point holding AngOriz 100, AngVert 95, DistIncl 50 and HPrism 1.6,
        /// setting DistIncl to 52 sends 100, 95, 52, 1.6 along with the unchanged name and comment.
        /// </summary>
        public double DistIncl
        {
            set
            {
                string csName, csCom;
                double dAngOriz, dAngVert, dDistIncl, dHPrisma;
                GetData(out csName, out csCom, out dAngOriz, out dAngVert, out dDistIncl, out dHPrisma);
                SetData(csName, csCom, dAngOriz, dAngVert, value, dHPrisma);
            }
            // Each getter performs a full GetData and returns a single field, so reading several
            // properties costs one native call apiece.
            get
            {
                string csName, csCom;
                double dAngOriz, dAngVert, dDistIncl, dHPrisma;
                GetData(out csName, out csCom, out dAngOriz, out dAngVert, out dDistIncl, out dHPrisma);
                return dDistIncl;
            }
		}
		/// <summary>
		/// Same pattern as DistIncl, replacing only the AngOriz argument of SetData.
		/// </summary>
		public double AngOriz
		{
			set
			{
				string csName, csCom;
				double dAngOriz, dAngVert, dDistIncl, dHPrisma;
				GetData(out csName, out csCom, out dAngOriz, out dAngVert, out dDistIncl, out dHPrisma);
				SetData(csName, csCom, value, dAngVert, dDistIncl, dHPrisma);
			}
			get
			{
				string csName, csCom;
				double dAngOriz, dAngVert, dDistIncl, dHPrisma;
				GetData(out csName, out csCom, out dAngOriz, out dAngVert, out dDistIncl, out dHPrisma);
				return dAngOriz;
			}
		}
		/// <summary>
		/// Same pattern, replacing only the last argument of SetData.
		/// </summary>
		public double HPrism
		{
			set
			{
				string csName, csCom;
				double dAngOriz, dAngVert, dDistIncl, dHPrisma;
				GetData(out csName, out csCom, out dAngOriz, out dAngVert, out dDistIncl, out dHPrisma);
				SetData(csName, csCom, dAngOriz, dAngVert, dDistIncl, value);
			}
			get
			{
				string csName, csCom;
				double dAngOriz, dAngVert, dDistIncl, dHPrisma;
				GetData(out csName, out csCom, out dAngOriz, out dAngVert, out dDistIncl, out dHPrisma);
				return dHPrisma;
			}
		}
		/// <summary>
		/// Same pattern, replacing only the second double passed to SetData.
		/// </summary>
		public double AngVert
		{
			set
			{
				string csName, csCom;
				double dAngOriz, dAngVert, dDistIncl, dHPrisma;
				GetData(out csName, out csCom, out dAngOriz, out dAngVert, out dDistIncl, out dHPrisma);
				SetData(csName, csCom, dAngOriz, value, dDistIncl, dHPrisma);
			}
			get
			{
				string csName, csCom;
				double dAngOriz, dAngVert, dDistIncl, dHPrisma;
				GetData(out csName, out csCom, out dAngOriz, out dAngVert, out dDistIncl, out dHPrisma);
				return dAngVert;
			}
		}
        /// <summary>
        /// Name and comment go through the same full read-then-write as the numeric fields, so
        /// renaming also rewrites the four doubles with the values just read.
        /// </summary>
        public string Name
        {
            set
            {
                string csName, csCom;
                double dAngOriz, dAngVert, dDistIncl, dHPrisma;
                GetData(out csName, out csCom, out dAngOriz, out dAngVert, out dDistIncl, out dHPrisma);
                SetData(value, csCom, dAngOriz, dAngVert, dDistIncl, dHPrisma);
            }
            get
            {
                string csName, csCom;
                double dAngOriz, dAngVert, dDistIncl, dHPrisma;
                GetData(out csName, out csCom, out dAngOriz, out dAngVert, out dDistIncl, out dHPrisma);
                return csName;
            }
        }
        public string Commento
        {
            set
            {
                string csName, csCom;
                double dAngOriz, dAngVert, dDistIncl, dHPrisma;
                GetData(out csName, out csCom, out dAngOriz, out dAngVert, out dDistIncl, out dHPrisma);
                SetData(csName, value, dAngOriz, dAngVert, dDistIncl, dHPrisma);
            }
            get
            {
                string csName, csCom;
                double dAngOriz, dAngVert, dDistIncl, dHPrisma;
                GetData(out csName, out csCom, out dAngOriz, out dAngVert, out dDistIncl, out dHPrisma);
                return csCom;
            }
        }
        #endregion

        #region Costruttori
        /// <summary>
        /// A zero handle is skipped, so m_hHandle keeps whatever value AnObject gave it.
        /// </summary>
        public AnPointCel(int hHandle)
        {
            if (hHandle == 0)
                return;
            m_hHandle = hHandle;
        }
        #endregion

    }
}
