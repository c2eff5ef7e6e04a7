/*
 * Wraps a native GPS station that owns a list of GPS points. The station carries its own record
 * (name, comment, three Geo coordinates and a CentAnt value), a second record of five string
 * fields and a flag for zeroing the covariance matrix. Points are counted with GetPointsCount,
 * reached by index through the private GetPointAt, wrapped as AnPointGPS by GetItems, created by
 * AddPoint and removed by name with DeleteItem. The Name and Commento setters do a
 * read-modify-write over GetData and SetData, so the coordinates are written back with the values
 * just read.
 */
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace QuariTor
{
    public class AnStationGPS : AnObject
    {
        #region DLL
        /// <summary>
        /// A zero result becomes false in DeleteItem; any other value becomes true.
        /// </summary>
        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anStationGPSDeleteItem", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern int iDeleteItem(int hStationCGP, string csName);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anStationGPSDeleteContents", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern void iDeleteContents(int hStationGPS);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anStationGPSGetPointsCount", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern int GetPointsCount(int hStationCel);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anStationGPSGetPointAt", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern int GetPointAt(int hStationGPS, int nIndex);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anStationGPSGetData", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern int iGetData(int hStationGPS, StringBuilder csName, StringBuilder csCom,
                                out double pdGeoX, out double pdGeoY, out double pdGeoZ, out double pdCentAnt);
        /// <summary>
        /// The second record of five strings, read through caller buffers and kept separate from
        /// the name, comment and coordinate record.
        /// </summary>
        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anStationGPSGetDataR2", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern int iGetDataR2(int hStationGPS, StringBuilder csbField0, StringBuilder csbField1,
                StringBuilder csbField2, StringBuilder csbField3, StringBuilder csbField4);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anStationGPSSetData", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern int iSetData(int hStationGPS, string csName, string csCom,
                                double dGeoX, double dGeoY, double dGeoZ, double dHStrum);
        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anStationGPSSetDataR2", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern int iSetDataR2(int hStationGPS, string csField0, string csField1, 
				string csField2, string csField3, string csField4);

        /// <summary>
        /// Exposed as ChangeStation, which returns the integer result to the caller unchanged.
        /// </summary>
        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anStationGPSChangeStation", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern int iSetStation(int hStationGPS, string csName);

		[DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anStationGPSAddPoint", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		static extern int iAddPoint(int hStationGPS);

		[DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anStationGPSClearMat", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		static extern void iClearMatCovariance(int hStationGPS);
		[DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anStationGPSSetZeroMatCov", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		static extern void iSetZeroMatCov(int hStationGPS, int nVal);
		[DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anStationGPSGetZeroMatCov", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		static extern int iGetZeroMatCov(int hStationGPS);


		#endregion
		#region MEtodi
		/// <summary>
		/// Forwards to the native covariance clear; the ZerMatCov flag is set through a separate
		/// import.
		/// </summary>
		public void ClearMatCovariance()
		{
			iClearMatCovariance(m_hHandle);
		}
		/// <summary>
		/// Overrides the base Clear so that clearing a station deletes its native contents through
		/// the station-specific import.
		/// </summary>
		public override void Clear()
        {
            iDeleteContents(m_hHandle);
        }
        public bool DeleteItem(string csName)
        {
            if (0 == iDeleteItem(m_hHandle, csName))
                return false;
            return true;
        }
        public int GetPointsCount()
        {
            return GetPointsCount(m_hHandle);
        }
        /// <summary>
        /// Private instance overload that supplies this station's handle; the call inside resolves
        /// to the two-argument static import of the same name.
        /// </summary>
        int GetPointAt(int nIndex)
        {
            return GetPointAt(m_hHandle, nIndex);
        }
        public int ChangeStation(string csName)
        {
            return iSetStation(m_hHandle, csName);
        }
		/// <summary>
		/// Empties cList, then wraps each point handle from index 0 to the count minus one; a
		/// station with no points yields an empty list.
		/// </summary>
		public void GetItems(List<AnPointGPS> cList)
		{
			cList.Clear();
			int nCount = GetPointsCount();
			for (int i = 0; i < nCount; i++)
			{
				AnPointGPS poly = new AnPointGPS(GetPointAt(i));
				cList.Add(poly);
			}
		}
		#endregion
        #region Costruttori
        public AnStationGPS(int hStation)
        {
            m_hHandle = hStation;
        }
        #endregion
        #region METODI publici
        public void GetData(out string csName, out string csCom,
                                        out double pdGeoX, out double pdGeoY,
                                        out double pdGeoZ, out double pdCentAnt)
        {
            // Name and comment use 256-character buffers, and the four doubles arrive as out
            // parameters.
            StringBuilder csbName = new StringBuilder(256);
            StringBuilder csbCom = new StringBuilder(256);
            iGetData(m_hHandle, csbName, csbCom, out pdGeoX, out pdGeoY, out pdGeoZ,
                     out pdCentAnt);
            csName = csbName.ToString();
            csCom = csbCom.ToString();
        } 
		/// <summary>
		/// Each of the five fields gets its own 256-character buffer, and one native call fills
		/// them all.
		/// </summary>
		public void GetDataR2(out string csField0, out string csField1, 
            out string csField2, out string csField3, out string csField4)
		{
			StringBuilder field0 = new StringBuilder(256);
			StringBuilder field1 = new StringBuilder(256);
			StringBuilder field2 = new StringBuilder(256);
			StringBuilder field3 = new StringBuilder(256);
			StringBuilder field4 = new StringBuilder(256);
			iGetDataR2(m_hHandle, field0, field1, field2, field3, field4);
			csField0 = field0.ToString();
			csField1 = field1.ToString();
			csField2 = field2.ToString();
			csField3 = field3.ToString();
			csField4 = field4.ToString();
		}
        /// <summary>
        /// Writes the whole record in one call and discards the native int result.
        /// </summary>
        public void SetData(string  csName, string csCom, 
			double pdGeoX, double pdGeoY, double pdGeoZ, double pdCentAnt)
        {
            iSetData(m_hHandle, csName, csCom, pdGeoX, pdGeoY, pdGeoZ, pdCentAnt);
        }
		public void SetDataR2(string csField0, string csField1,
			string csField2, string csField3, string csField4)
		{
			iSetDataR2(m_hHandle, csField0, csField1, csField2, csField3, csField4);
		}


        #endregion
        #region PROPRIETA'
        /// <summary>
        /// Fetches the current record and writes it back with only the name replaced, which takes
        /// two native calls per assignment. Example: renaming a station that has comment "base",
        /// coordinates 10, 20, 30 and CentAnt 1.5 to S2 sends S2, base, 10, 20, 30, 1.5.
        /// </summary>
        public string Name
        {
            set
            {
                string csName, csCom;
                double dX, dY, dZ, dAnt;
                GetData(out csName, out csCom, out dX, out dY, out dZ, out dAnt);
                SetData(value, csCom, dX, dY, dZ, dAnt);
            }
            get
            {
                string csName, csCom;
                double dX, dY, dZ, dAnt;
                GetData(out csName, out csCom, out dX, out dY, out dZ, out dAnt);
                return csName;
            }
        }

		/// <summary>
		/// Crosses as an int: true sends 1 and false sends 0. The getter reports true only for
		/// exactly 1, so any other native value reads as false.
		/// </summary>
		public bool ZerMatCov
		{
			set
			{
				int nVal = value ? 1 : 0;
				iSetZeroMatCov(m_hHandle, nVal);
			}
			get
			{
				if (1 != iGetZeroMatCov(m_hHandle))
					return false;
				return true;
			}
		}

        /// <summary>
        /// Same read-modify-write as Name, replacing only the comment.
        /// </summary>
        public string Commento
        {
            set
            {
                string csName, csCom;
                double dX, dY, dZ, dAnt;
                GetData(out csName, out csCom, out dX, out dY, out dZ, out dAnt);
                SetData(csName, value, dX, dY, dZ, dAnt);
            }
            get
            {
                string csName, csCom;
                double dX, dY, dZ, dAnt;
                GetData(out csName, out csCom, out dX, out dY, out dZ, out dAnt);
                return csCom;
            }
        }
        #endregion

        /// <summary>
        /// Creates an empty native point first, wraps its handle, then fills all eight fields with
        /// one SetData call before returning the wrapper.
        /// </summary>
        public AnPointGPS AddPoint(string szName,
                            double pdX, double pdY,
                            double pdZ, double pdHAnt, double pdRMS,
                            string szComm, string szDOP)
        {
            AnPointGPS poly = new AnPointGPS(iAddPoint(m_hHandle));
            poly.SetData(szName, pdX, pdY, pdZ, pdHAnt, pdRMS, szComm, szDOP);
            return poly;
        }
    }
}
