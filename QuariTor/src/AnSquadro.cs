/*
 * Wraps a native record through its integer handle, exposing a name, a comment, two doubles read
 * and written together, and the separate values Quota and DistAux. GetData and SetData move all
 * four main fields in one native call. The Name setter is a read-modify-write over them, and the
 * two single-value properties each map to their own get/set exports. Instances are created from
 * handles returned by AnAllineamento.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace QuariTor
{
    public class AnSquadro : AnObject
    {
        /// <summary>
        /// Fills two caller-allocated buffers and two doubles in one call; GetData gives each
        /// buffer 256 characters.
        /// </summary>
        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anSquadroGetData", CallingConvention = CallingConvention.Cdecl)]
        private static extern void iGetData(Int32 hHandle,
                                            StringBuilder csbName,
                                            StringBuilder csbComm,
                                            out Double pdAll,
                                            out Double pdSquadro);

        /// <summary>
        /// All four values are written together, so changing one field means supplying the current
        /// values of the others.
        /// </summary>
        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anSquadroSetData", CallingConvention = CallingConvention.Cdecl)]
        private static extern void iSetData(Int32 hHandle,
                                               String csbName,
                                               String csbComm,
                                               Double dAll,
                                               Double dSquadro);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anSquadroSetQuota", CallingConvention = CallingConvention.Cdecl)]
        private static extern void iSetQuota(Int32 hHandle,
                                               Double dVal);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anSquadroGetQuota", CallingConvention = CallingConvention.Cdecl)]
        private static extern double iGetQuota(Int32 hHandle);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anSquadroSetDistAux", CallingConvention = CallingConvention.Cdecl)]
        private static extern void iSetDistAux(Int32 hHandle,
                                               Double dVal);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anSquadroGetDistAux", CallingConvention = CallingConvention.Cdecl)]
        private static extern double iGetDistAux(Int32 hHandle);

        public double Quota
        {
            get
            {
                // Quota and DistAux bypass GetData and SetData, each having its own native export.
                return iGetQuota(m_hHandle);
            }

            set
            {
                iSetQuota(m_hHandle, value);
            }
        }

        public double DistAux
        {
            get
            {
                return iGetDistAux(m_hHandle);
            }

            set
            {
                iSetDistAux(m_hHandle, value);
            }
        }

        public void GetData(out string csName, out string csCom, out double pdAll, out double pdSquadro)
        {
            StringBuilder csbName = new StringBuilder(256);
            StringBuilder csbCom = new StringBuilder(256);

            // Both doubles are assigned directly by native code through the out parameters.
            iGetData(m_hHandle, csbName, csbCom, out pdAll, out pdSquadro);

            csName = csbName.ToString();
            csCom = csbCom.ToString();
        }

        public void SetData(string csName, string csCom, double dAll, double dSquadro)
        {
            iSetData(m_hHandle, csName, csCom, dAll, dSquadro);
        }

        public String Name
        {
            get
            {
                String csName, csCom;
                // The zero initialisers are overwritten, since GetData assigns every out
                // parameter.
                Double dAll = 0, dSquadro = 0;
                GetData(out csName, out csCom, out dAll, out dSquadro);

                return csName;
            }

            set
            {
                String csName, csCom;
                Double dAll = 0, dSquadro = 0;
                // The current comment and both doubles are fetched first so that SetData writes
                // them back unchanged beside the new name.
                GetData(out csName, out csCom, out dAll, out dSquadro);

                SetData(value, csCom, dAll, dSquadro);
            }
        }


        public AnSquadro(Int32 hHandle)
        {
            // A zero handle leaves the base handle unchanged; AnAllineamento.AddSquadro relies on
            // this when the native add returns 0.
            if (hHandle == 0)
                return;

            m_hHandle = hHandle;
        }
    }
}
