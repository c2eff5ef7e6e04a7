/*
 * Wraps one native layer handle, of the kind AnCad.GetLayers produces, and reads its name and
 * visibility through P/Invoke; visibility can also be changed.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace QuariTor
{
    public class AnLayer : AnObject
    {
        public AnLayer(int hHandle)
        {
            m_hHandle = hHandle;
        }

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anLayerGetData", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void iLayerGetData(int hHandle, StringBuilder csbName, out int nVisible);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anLayerIsVisible", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iIsVisible(int hHandle);

        /// <summary>
        /// With no MarshalAs given, the bool is marshalled in the default 4-byte Win32 BOOL layout.
        /// </summary>
        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anLayerSetVisible", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iSetVisible(int hHandle, bool bVisible);

        #region PROPRIETA'
        /// <summary>
        /// Only a native result of exactly 1 counts as visible; any other value, not just 0, yields
        /// false.
        /// </summary>
        public bool IsVisible()
        {
            if (iIsVisible(m_hHandle) == 1)
                return true;
            return false;
        }
        /// <summary>
        /// Returns false only when the native call returns 0; any nonzero result reports success.
        /// </summary>
        public bool SetVisible(bool bVisible)
        {
            if (iSetVisible(m_hHandle, bVisible) == 0)
                return false;
            return true;
        }
        /// <summary>
        /// Fetches name and visibility in one native call and discards the visibility.
        /// </summary>
        public string Name
        {
            get
            {
                string csName = string.Empty;
                int nVisible = 0;
                GetData(out csName, out nVisible);
                return csName;
            }
        }

        #endregion

        #region METODI

        public void GetData(out string csName, out int nVisible)
        {
            csName = string.Empty;
            nVisible = 1;
            // The name is read into a 256-character buffer, and nVisible is overwritten by the
            // native out value.
            StringBuilder sb = new StringBuilder(256);
            iLayerGetData(m_hHandle, sb, out nVisible);
            csName = sb.ToString();
        }
        private void SetData(string csName, int nVisible)
        {

        }

        #endregion
    }
}
