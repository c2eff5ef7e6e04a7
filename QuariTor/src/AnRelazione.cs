/*
 * Wraps a native relation record through its integer handle, exposing only its name as a
 * read/write property that calls melbelixjobs.dll on each access.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace QuariTor
{
    public class AnRelazione : AnObject
    {
        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anRelazioneGetName", CallingConvention = CallingConvention.Cdecl)]
        private static extern void GetName(Int32 hHandle,
                                            StringBuilder csbName);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anRelazioneSetName", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetName(Int32 hHandle,
                                            String csName);

        public String Name
        {
            get
            {
                // The name buffer gets capacity 4096, much larger than the 256 used by the other
                // wrappers.
                StringBuilder csName = new StringBuilder(4096);
                GetName(m_hHandle, csName);
                return csName.ToString();
            }

            set
            {
                SetName(m_hHandle, value);
            }
        }

        public AnRelazione(Int32 hHandle)
        {
            // A zero handle is not stored, so the inherited handle keeps its default.
            if (hHandle == 0)
                return;

            m_hHandle = hHandle;
        }
    }
}
