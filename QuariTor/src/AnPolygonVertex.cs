/*
 * Wraps a native polygon vertex through its integer handle, exposing its name, coordinates, colour
 * and line value. Each property get or set is a single call into melbelixjobs.dll, with no managed
 * copy kept. GetCoord copies the three coordinates into a caller-supplied AnPoint3d only when the
 * native call reports success.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;


namespace QuariTor
{
    public class AnPolygonVertex : AnObject
    {
        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anPolygonVertexGetName", CallingConvention = CallingConvention.Cdecl)]
        private static extern void GetName(Int32 hHandle,
                                        StringBuilder csbName);


        /// <summary>
        /// The Int32 result is the success indicator that GetCoord checks against 0.
        /// </summary>
        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anPolygonVertexGetCoord", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 iGetCoord(Int32 hHandle,
                                              out Double dX,
                                              out Double dY,
                                              out Double dZ);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anPolygonVertexSetName", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetName(Int32 hHandle,
                                        string csName);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anPolygonVertexGetColor", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 GetColor(Int32 hHandle);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anPolygonVertexSetColor", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetColor(Int32 hHandle,
                                        int nColor);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anPolygonVertexGetLine", CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 GetLine(Int32 hHandle);

        /// <summary>
        /// The Line setter sends its value through the parameter named nColor.
        /// </summary>
        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, ExactSpelling = true, EntryPoint = "anPolygonVertexSetLine", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetLine(Int32 hHandle,
                                        int nColor);

        public bool GetCoord(AnPoint3d cPoint)
        {
            double dX, dY, dZ;

            // A result of 0 returns false and leaves cPoint untouched, so the caller's previous X,
            // Y and Z remain.
            if (iGetCoord(m_hHandle, out dX, out dY, out dZ) == 0)
                return false;

            // cPoint must be non-null, because its fields are assigned directly.
            cPoint.X = dX;
            cPoint.Y = dY;
            cPoint.Z = dZ;

            return true;
        }

        public String Name
        {
            get
            {
                // The native side writes the name into a 256-character buffer, which is then
                // copied out as a string.
                StringBuilder csbName = new StringBuilder(256);
                GetName(m_hHandle, csbName);
                return csbName.ToString();
            }

            set
            {
                SetName(m_hHandle, value);
            }
        }

        public Int32 Line
        {
            get
            {
                // Line and Color are plain integers, passed through without any conversion or
                // range check.
                return GetLine(m_hHandle);
            }

            set
            {
                SetLine(m_hHandle, value);
            }
        }

        public Int32 Color
        {
            get
            {
                return GetColor(m_hHandle);
            }

            set
            {
                SetColor(m_hHandle, value);
            }
        }

        public AnPolygonVertex(Int32 hHandle)
        {
            // A zero handle is ignored, leaving the handle inherited from AnObject unchanged.
            if (hHandle == 0)
                return;

            m_hHandle = hHandle;
        }
    }
}
