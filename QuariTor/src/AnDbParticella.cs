/*
 * Stores a native handle and declares, over P/Invoke, a string setter and a buffer-filling getter
 * keyed by that handle.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace QuariTor
{
    public class AnDbParticella : AnObject
    {
        #region DLL
        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anDbParticellaSetVal", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern void iSetVal(int hHandle, string csbVal);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anDbParticellaGetVal", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern void iGetVal(int hHandle, StringBuilder csbVal);
		#endregion
        /// <summary>
        /// A zero handle is ignored, leaving m_hHandle as the AnObject base set it.
        /// </summary>
        public AnDbParticella(int hHandle)
        {
            if (hHandle == 0)
                return;
            m_hHandle = hHandle;
        }
    }
}
