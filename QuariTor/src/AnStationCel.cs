/*
 * Wraps a native station record through its integer handle, exposing its name, comment and
 * instrument height, and the list of measured points as AnPointCel wrappers. Unlike
 * AnAllineamento, name, comment and height each have a separate native get/set export, and
 * StationCelGetData and StationCelSetData move all three together. Points are added through
 * AddPoint, which derives a native flag from the Q value, and they can be looked up or deleted by
 * name. The handle is set in the constructor through SetStation, which also lets an existing
 * wrapper be pointed at another station.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace QuariTor
{
    /// <summary>
    /// E' L'UNICA DI QUESTE CHE COMPRENDE IL CONCETTO DI PUNTO BATTUTO
    /// E' L'UNICA DI QUESTE CHE FUNZIONA PER LA STAZIONE CALIBRAZIONE PRISMI
    /// </summary>
    public class AnStationCel : AnObject
    {

        /// <summary>
        /// Returns 0 on failure, which DeleteItem maps to false.
        /// </summary>
        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anStationDeleteItem", CallingConvention = CallingConvention.Cdecl)]
        static private extern Int32 iDeleteItem(Int32 hStationCel,
                                                string csName);

        /// <summary>
        /// The Find(String) method below calls this overload, because its two-argument call matches
        /// only this signature.
        /// </summary>
        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anStationCelFind", CallingConvention = CallingConvention.Cdecl)]
        static private extern Int32 Find(Int32 hStationCel,
                                         string csName);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anStationCelDeleteContents", CallingConvention = CallingConvention.Cdecl)]
        static private extern void iDeleteContents(Int32 hStationCel);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anStationCelGetData", CallingConvention = CallingConvention.Cdecl)]
        static private extern void iStationCelGetData(  Int32 hStationCel,
														StringBuilder csName,
														StringBuilder csCom,
														out double pdHStrum);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anStationCelSetData", CallingConvention = CallingConvention.Cdecl)]
        static private extern void iStationCelSetData(  Int32 hStationCel,
														string csName,
														string csCom,
														double dHStrum);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anStationCelGetHStrum", CallingConvention = CallingConvention.Cdecl)]
        static private extern Double GetHStrum(Int32 hStationCel);

        /// <summary>
        /// The double returned here is discarded by the HStrum setter.
        /// </summary>
        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anStationCelSetHStrum", CallingConvention = CallingConvention.Cdecl)]
        static private extern double SetHStrum(Int32 hStationCel, double dVal);

        /// <summary>
        /// The Int32 result is ignored by the Name getter; only the buffer contents are used.
        /// </summary>
        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anStationCelGetName", CallingConvention = CallingConvention.Cdecl)]
        static private extern Int32 StationCelGetName(Int32 hStationCel, StringBuilder csValue);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anStationCelSetName", CallingConvention = CallingConvention.Cdecl)]
        static private extern void StationCelSetName(Int32 hStationCel, string csName);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anStationCelGetComm", CallingConvention = CallingConvention.Cdecl)]
        static private extern Int32 StationCelGetComm(Int32 hStationCel, StringBuilder csValue);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anStationCelSetComm", CallingConvention = CallingConvention.Cdecl)]
        static private extern void StationCelSetComm(Int32 hStationCel, string csData);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anStationCelGetPointsCount", CallingConvention = CallingConvention.Cdecl)]
        static private extern Int32 StationCelGetPointsCount(Int32 hStationCel);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anStationCelGetPointAt", CallingConvention = CallingConvention.Cdecl)]
        static private extern Int32 StationCelGetPointAt(Int32 hStationCel,
                                                         Int32 nIndex);

        /// <summary>
        /// nFix and dQ are both sent, so the native side receives the flag as well as the raw Q
        /// value.
        /// </summary>
        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anStationCelAddPoint", CallingConvention = CallingConvention.Cdecl)]
        static private extern Int32 iStationCelAddPoint( Int32 hStationCel,
                                                         String csName,
                                                         String csCom,
                                                         Double dAngOriz,
                                                         Double dAngVert,
                                                         Double dDistInc,
                                                         Double dHPrism,
                                                         Int32 nFix,
                                                         Double dQ);

        public override void Clear()
        {
            iDeleteContents(m_hHandle);
        }

        public Boolean DeleteItem(String csName)
        {
            // Any nonzero result counts as success.
            if (iDeleteItem(m_hHandle, csName) == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Returns the number of the points in the stazione cella (includes both fix and variable points
        /// </summary>
        /// <returns></returns>
        public Int32 GetPointsCount()
        {
            return StationCelGetPointsCount(m_hHandle);
        }


        public Boolean Find(String csName)
        {
            // Only a result of exactly 1 means found; any other value returns false.
            if (Find(m_hHandle, csName) == 1)
                return true;

            return false;
        }

        #region TUTTI I PUNTI BATTUTI IN QUESTA SQUADRA
        public void GetItems(List<AnPointCel> cList)
        {
            // The caller's list is cleared first, so a station with no points leaves it empty.
            cList.Clear();

            int i = GetPointsCount();

            for (int j = 0; j < i; j++)
            {
                // Each index from 0 to count-1 is wrapped in a new AnPointCel around the native
                // point handle.
                AnPointCel cAnPointCel = new AnPointCel(StationCelGetPointAt(m_hHandle, j));

                cList.Add(cAnPointCel);
            }
        }
        #endregion

        public AnStationCel(Int32 hStation)
        {
            // Construction delegates to SetStation, so a zero handle is ignored in the same way
            // here.
            SetStation(hStation);
        }

        public void SetStation(Int32 hStation)
        {
            // Passing 0 to an already bound wrapper keeps the station it had rather than clearing
            // it.
            if (hStation == 0)
                return;

            m_hHandle = hStation;
        }


        public void StationCelGetData(out string csName, out string csCom, out double dHStrum)
        {
            StringBuilder csbName = new StringBuilder(256);
            StringBuilder csbCom = new StringBuilder(256);

            // dHStrum is assigned directly through the out parameter, and the two strings are
            // copied out of 256-character buffers.
            iStationCelGetData(m_hHandle, csbName, csbCom, out dHStrum);

            csName = csbName.ToString();
            csCom = csbCom.ToString();
        }

        public void StationCelSetData(string csName, string csCom, double dHStrum)
        {
            iStationCelSetData(m_hHandle, csName, csCom, dHStrum);
        }

        public double HStrum
        {
            get
            {
                return GetHStrum(m_hHandle);
            }

            set
            {
                SetHStrum(m_hHandle, value);
            }
        }

        public String Name
        {
            get
            {
                // Name and Comm read through their own exports, each into a 256-character buffer.
                StringBuilder csbName = new StringBuilder(256);
                StationCelGetName(m_hHandle, csbName);
                return csbName.ToString();
            }

            set
            {
                StationCelSetName(m_hHandle, value);
            }
        }

        public String Comm
        {
            get
            {
                StringBuilder csbValue = new StringBuilder(256);
                StationCelGetComm(m_hHandle, csbValue);
                return csbValue.ToString();
            }

            set
            {
                StationCelSetComm(m_hHandle, value);
            }
        }

        /// <summary>
        /// Punto battuto dalla stazione cella come punto fisso.
        /// AngOriz,AngVert,DistInc dalla misurazione
        /// Hprisma altezza prisma se non cè prisma basta rilevare quanto sono alti il nastro o t (deve essere per lo meno 0)
        /// Flag equivale a 0 se Q vale 9999
        /// </summary>
        /// <returns></returns>
        public AnPointCel AddPoint(String csName, String csCom, Double dAngOriz, Double dAngVert, Double dDistInc, Double dHPrism, Double dQ)
        {
            // nFlag starts at 1 and becomes 0 only when dQ equals 9999.0 exactly; for example,
            // 12.5 or 9999.0001 both keep the flag at 1.
            Int32 nFlag = 1;

            if (dQ == 9999.0)
                nFlag = 0;

            // dQ is passed unchanged even when it is 9999.0, and the returned point handle is
            // wrapped without a check.
            return new AnPointCel( iStationCelAddPoint(m_hHandle, csName, csCom, dAngOriz, dAngVert, dDistInc, dHPrism, nFlag, dQ));
        }
    }
}
