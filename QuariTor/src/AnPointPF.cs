/*
 * Wraps a native point record reached through an integer handle, holding a name, three text
 * fields, Nord, Est and Quota values and two integer attributes. GetData pulls every field in one
 * native call. The Name, Nord and Est properties each run a full GetData and return a single
 * value. SetData writes all fields back in one call, and separate exports read and write the
 * enabled flag.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace QuariTor
{
    public class AnPointPF : AnObject
    {
        /// <summary>
        /// This import is public, so code outside the class can write the fields of any handle
        /// without creating a wrapper instance.
        /// </summary>
        [DllImport("melbelixjobs.dll", EntryPoint = "anPointPFSetData", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        extern public static void iPointPFSetData(int hHandle, string csName, string csCom, double dNord, double dEst, int nAtt, string csComAlt, double dQuota, int nAttAlt);

        [DllImport("melbelixjobs.dll", EntryPoint = "anPointPFGetData", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        extern private static void iPointPFGetData(int hHandle, StringBuilder csbName, StringBuilder csbCom,
                                out double pdNord, out double pdEst, out int pnAtt,
                                StringBuilder csbComAlt, out double pdQuota, out int pnAttAlt);

        [DllImport("melbelixjobs.dll", EntryPoint = "anPointPFIsEnabled", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        extern private static int iPointPFIsEnabled(int hHandle);

        [DllImport("melbelixjobs.dll", EntryPoint = "anPointPFSetEnabled", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        extern private static void iPointPFSetEnabled(int hHandle, bool bEnabled);

        public void SetEnabled(bool bEnabled)
        {
            iPointPFSetEnabled(m_hHandle, bEnabled);
        }

        /// <summary>
        /// Only a native result of exactly 1 counts as enabled; results of 0, 2 or -1 all return
        /// false.
        /// </summary>
        public bool IsEnabled()
        {
            if (iPointPFIsEnabled(m_hHandle) != 1) return false;
            return true;
        }

        public void GetData(out string csName, out string csCom,
                                out double pdNord, out double pdEst, out int pnAtt,
                                out string csComAlt, out double pdQuota, out int pnAttAlt)
        {
            // The text fields get 256-character buffers, larger than the 50 used for parcel
            // fields. The numeric fields come back directly through out parameters.
            StringBuilder csbName = new StringBuilder(256);
            StringBuilder csbCom = new StringBuilder(256);
            StringBuilder csbComAlt = new StringBuilder(256);
            iPointPFGetData(m_hHandle, csbName, csbCom, out pdNord, out pdEst, out pnAtt, csbComAlt, out pdQuota, out pnAttAlt);
            // The strings are copied out of the buffers only after the native call returns, which
            // also sets every string out parameter before the method ends.
            csName = csbName.ToString();
            csCom = csbCom.ToString();
            csComAlt = csbComAlt.ToString();
        }

        /// <summary>
        /// Every field is overwritten at once. To change one value, read the others with GetData
        /// first and pass them back unchanged.
        /// </summary>
        public void SetData(string csName, string csCom, double dNord, double dEst, int dAtt, string csComAlt, double dQuota, int nAttAlt)
        {
            iPointPFSetData(m_hHandle, csName, csCom, dNord, dEst, dAtt, csComAlt, dQuota, nAttAlt);
        }

        public string Name
        {
            get
            {
                string Name = string.Empty;
                string Com = string.Empty;
                string ComAlt = string.Empty;
                double Nord = 0, Est = 0, dQuota = 0;
                int nAtt = 0, nAttAlt = 0;
                // All eight out arguments must be supplied even though only Name is returned; Nord
                // and Est repeat this full call.
                GetData(out Name, out Com, out Nord, out Est, out nAtt, out ComAlt, out dQuota, out nAttAlt);
                return Name;
            }
        }

        public double Nord
        {
            get
            {
                string Name = string.Empty;
                string Com = string.Empty;
                string ComAlt = string.Empty;
                double Nord = 0, Est = 0, dQuota = 0;
                int nAtt = 0, nAttAlt = 0;
                GetData(out Name, out Com, out Nord, out Est, out nAtt, out ComAlt, out dQuota, out nAttAlt);
                return Nord;
            }
        }

        public double Est
        {
            get
            {
                string Name = string.Empty;
                string Com = string.Empty;
                string ComAlt = string.Empty;
                double Nord = 0, Est = 0, dQuota = 0;
                int nAtt = 0, nAttAlt = 0;
                GetData(out Name, out Com, out Nord, out Est, out nAtt, out ComAlt, out dQuota, out nAttAlt);
                return Est;
            }
        }

        public AnPointPF(int hHandle)
        {
            // A zero handle skips the assignment, so this constructor gives m_hHandle no value in
            // that case.
            if (hHandle == 0) return;
            m_hHandle = hHandle;
        }

    }
}
