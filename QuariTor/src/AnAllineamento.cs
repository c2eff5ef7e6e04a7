/*
 * Wraps a native record reached through the integer handle m_hHandle inherited from AnObject,
 * exposing a name, a second text value, a comment, a double, a list of AnSquadro children and some
 * auxiliary fields. Every member forwards to a Cdecl export of melbelixjobs.dll with m_hHandle as
 * its first argument, and nothing is cached on the managed side, so each read goes back to native
 * memory. The Name, Allin and CorrAng setters read all four values through GetData and write them
 * back through SetData with one value replaced, so each of those setters makes two native calls.
 * GetItems rebuilds a caller-owned list by asking for the child count and then each child handle
 * by index.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace QuariTor
{
    public class AnAllineamento : AnObject
    {
        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anAllineamentoDeleteContents", CallingConvention = CallingConvention.Cdecl)]
        private static extern void iDeleteContents(Int32 hStationCel);

        /// <summary>
        /// The native side writes into the three caller-allocated StringBuilder buffers, so their
        /// capacity is the room it is given; GetData allocates 256 for each.
        /// </summary>
        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anAllineamentoGetData", CallingConvention = CallingConvention.Cdecl)]
        private static extern void iGetData(Int32 hStationCel,
											StringBuilder csName,
											StringBuilder csAll,
											StringBuilder csCom,
											out double pdCorrAng);

        /// <summary>
        /// SetData passes its corrective angle as the final double here, into the parameter named
        /// dHStrum.
        /// </summary>
        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anAllineamentoSetData", CallingConvention = CallingConvention.Cdecl)]
        private static extern void iSetData(Int32 hStationCel,
											string csName,
											string csAll,
											string csCom,
											double dHStrum);

        /// <summary>
        /// Returns the handle of the child at nIndex; GetItems wraps each returned handle in an
        /// AnSquadro.
        /// </summary>
        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anAllineamentoGetPointAt", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 GetPointAt(Int32 hHandle,
                                               Int32 nIndex);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anAllineamentoGetPointsCount", CallingConvention = CallingConvention.Cdecl)]
        static private extern Int32 iGetPointsCount(Int32 hStationPF);

        /// <summary>
        /// Returns the handle of the newly added child, which AddSquadro wraps without checking it.
        /// </summary>
        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anAllineamentoAddSquadro", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 iAddSquadro(Int32 hStationCel,
								          	String csName,
								          	double dAllineamento,
								          	double dSquadro,
								          	String csCom);

        /// <summary>
        /// The native value is read as an integer flag; the Aux getter maps it to a Boolean.
        /// </summary>
        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anAllineamentoGetAux", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 iGetAux(Int32 hStationCel);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anAllineamentoSetAux", CallingConvention = CallingConvention.Cdecl)]
        private static extern void iSetAux(Int32 hStationCel,
							          	Int32 nVal);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anAllineamentoGetQuota", CallingConvention = CallingConvention.Cdecl)]
        private static extern Double iGetQuota(Int32 hStationCel);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anAllineamentoSetQuota", CallingConvention = CallingConvention.Cdecl)]
        private static extern void iSetQuota(Int32 hStationCel,
							          	Double dVal);

        /// <summary>
        /// The Int32 result is discarded by GetAuxData; only the two buffers and the out double are
        /// used.
        /// </summary>
        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anAllineamentoGetAuxData", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 iGetAuxData(Int32 hStationCel,
									   StringBuilder csStaz1,
									   StringBuilder csStaz2,
									   out double dAllAux);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anAllineamentoSetAuxData", CallingConvention = CallingConvention.Cdecl)]
        private static extern void iSetAuxData(Int32 hStationCel,
									 String csStaz1,
								     String csStaz2,
							         Double dAllAux);

        /// <summary>
        /// Funzione utilizzata nella sola stazione nivellazione
        /// </summary>
        /// <param name="csStaz1"></param>
        /// <param name="csStaz2"></param>
        /// <param name="dAllAux"></param>
        public void SetAuxData(String csStaz1,
							   String csStaz2,
						       Double dAllAux)
        {
            iSetAuxData(m_hHandle, csStaz1, csStaz2, dAllAux);
        }

        /// <summary>
        /// funzione utilizzata nella sola stazione nivellazione
        /// </summary>
        /// <param name="csStaz1"></param>
        /// <param name="csStaz2"></param>
        /// <param name="dAllAux"></param>
        public void GetAuxData(out String csStaz1, 
							   out String csStaz2,
							   out Double dAllAux)
        {
            // Each station-name buffer gets capacity 100, which is smaller than the 256 used by
            // GetData.
            StringBuilder csbS1 = new StringBuilder(100);
            StringBuilder csbS2 = new StringBuilder(100);

            // dAllAux is filled directly by the native call, while the strings are copied out of
            // the buffers afterwards.
            iGetAuxData(m_hHandle, csbS1, csbS2, out dAllAux);

            csStaz1 = csbS1.ToString();
            csStaz2 = csbS2.ToString();
        }

        //funzione utilizzata nella sola stazione nivellazione
        public double Quota
        {
            get
            {
                return iGetQuota(m_hHandle);
            }

            set
            {
                iSetQuota(m_hHandle, value);
            }
        }

        //funzione utilizzata nella sola stazione nivellazione
        public Boolean Aux
        {
            get
            {
                // Only the value 1 maps to true; 0, or any other value such as 2, returns false.
                if (iGetAux(m_hHandle) == 1)
                    return true;

                return false;
            }

            set
            {
                // true is sent as 1 and false as 0, matching the check in the getter.
                int nVal = 0;

                if (value)
                    nVal = 1;

                iSetAux(m_hHandle, nVal);
            }
        }

        public void GetData(out string csName, out string csAll, out string csCom, out double pdCorrAng)
        {
            StringBuilder csbName = new StringBuilder(256);
            StringBuilder csbAll = new StringBuilder(256);
            StringBuilder csbCom = new StringBuilder(256);

            // The out parameter pdCorrAng is passed straight through, so the caller's variable is
            // assigned by native code.
            iGetData(m_hHandle, csbName, csbAll, csbCom, out pdCorrAng);

            csName = csbName.ToString();
            csAll = csbAll.ToString();
            csCom = csbCom.ToString();
        }

        public override void Clear()
        {
            // Clear empties the native contents through the handle; the managed wrapper and its
            // handle stay as they are.
            iDeleteContents(m_hHandle);
        }

        public AnSquadro AddSquadro(String csName,
								   Double dDist,
								   Double dSquadro,
                                   String csComm)
        {
            // The distance argument is passed to the native parameter named dAllineamento. If the
            // native call returns 0, the AnSquadro constructor does not store it, and the wrapper
            // keeps its base default handle.
            return new AnSquadro(iAddSquadro(m_hHandle, csName, dDist, dSquadro, csComm));
        }

        public void SetData(string csName, string csAll, string csCom, double dCorrAng)
        {
            iSetData(m_hHandle, csName, csAll, csCom, dCorrAng);
        }

        public Int32 GetPointsCount()
        {
            return iGetPointsCount(m_hHandle);
        }

        public void GetItems(List<AnSquadro> cList)
        {
            // The caller's list is emptied first, so any earlier entries are dropped even when the
            // count is 0.
            cList.Clear();
            // The count is read once, before the loop, so children added natively during the loop
            // are not picked up.
            Int32 nCount = GetPointsCount();

            for (int i = 0; i < nCount; i++)
            {
                // Each index from 0 to nCount-1 gives a new wrapper around a child handle, and the
                // handle is shared with the native record rather than copied.
                AnSquadro cAnSquadro = new AnSquadro(GetPointAt(m_hHandle, i));

                cList.Add(cAnSquadro);
            }
        }

        public String Allin
        {
            get
            {
                String csName, csAll, csCom;
                Double dCorrAng;
                GetData(out csName, out csAll, out csCom, out dCorrAng);
                // The getter returns the second text value (csAll), reusing the csName variable to
                // hold it.
                csName = csAll;

                return csName;
            }

            set
            {
                String csName, csAll, csCom;
                Double dCorrAng;
                // Read-modify-write: the current name, comment and angle are fetched so that
                // SetData can write them back unchanged beside the new value.
                GetData(out csName, out csAll, out csCom, out dCorrAng);

                SetData(csName, value, csCom, dCorrAng);
            }
        }

        public String Name
        {
            get
            {
                String csName, csAll, csCom;
                Double dCorrAng;
                GetData(out csName, out csAll, out csCom, out dCorrAng);

                return csName;
            }

            set
            {
                String csName, csAll, csCom;
                Double dCorrAng;
                GetData(out csName, out csAll, out csCom, out dCorrAng);

                // Only the name changes; csAll, csCom and dCorrAng are written back as they were
                // read.
                SetData(value, csAll, csCom, dCorrAng);
            }
        }

        public Double CorrAng
        {
            get
            {
                String csName, csAll, csCom;
                Double dCorrAng;
                GetData(out csName, out csAll, out csCom, out dCorrAng);

                return dCorrAng;
            }

            set
            {
                String csName, csAll, csCom;
                Double dCorrAng;
                GetData(out csName, out csAll, out csCom, out dCorrAng);
                // The fetched angle is replaced before writing, and the three strings go back
                // untouched.
                dCorrAng = value;

                SetData(csName, csAll, csCom, dCorrAng);
            }
        }

        public string ColoredName
        {
            get
            {
                String csName, csAll, csCom;
                Double dCorrAng;
                GetData(out csName, out csAll, out csCom, out dCorrAng);

                // Joins the name and the second text value with a dash; for example, a name of
                // "A1" and a value of "N" give "A1-N".
                csName = csName + "-" + csAll;

                return csName;
            }
        }


        public AnAllineamento(Int32 hHandle)
        {
            // A zero handle is not stored, so m_hHandle keeps whatever value AnObject gives it.
            if (hHandle == 0)
                return;

            m_hHandle = hHandle;
        }
    }
}
