/*
 * Wraps a native comment object and exposes its single text value through GetData and SetData,
 * with a Name property that routes to them.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace QuariTor
{
    public class AnCommento : AnObject
    {
        #region DLL
        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anCommentoSetData", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void iCommentoSetData(int hHandle, string csCom);
        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anCommentoGetData", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern void iCommentoGetData(int hHandle, StringBuilder csbCom);
        #endregion

        #region Metodi
        public void GetData(out string csCom)
        {
            // Reads through a 2048-character buffer that the native side writes into; the string
            // is taken from the buffer after the call.
            StringBuilder csbCom = new StringBuilder(2048);
            iCommentoGetData(m_hHandle, csbCom);
            csCom = csbCom.ToString();
        }
        public void SetData(string csCom)
        {
            iCommentoSetData(m_hHandle, csCom);
        }
        #endregion

        #region Proprietà
        public string Name
        {
            set { SetData(value); }
            get
            {
                string s = string.Empty;
                GetData(out s);
                return s;
            }
        }
        #endregion

        #region Costruttori
        /// <summary>
        /// A zero handle is not stored, so m_hHandle keeps whatever value the AnObject base left it
        /// with.
        /// </summary>
        public AnCommento(int hHandle)
        {
            if (hHandle == 0)
                return;
            m_hHandle = hHandle;
        }
        #endregion
    }
}
