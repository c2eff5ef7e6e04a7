/*
 * Wraps a native parcel object reached through an integer handle and exposes six of its text
 * fields as read-only properties. Every getter calls the same native export, which fills six
 * buffers at once, and keeps only the one field it needs. Reading all six properties therefore
 * makes six separate native calls. A native result of zero leaves the property as an empty string.
 * The constructor stores the handle in the inherited m_hHandle, and every getter reads it from
 * there.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

/*********************************************************************************************************************/
namespace QuariTor
{
    /// <summary>
    /// Holds no state of its own beyond the inherited handle, so every property read asks the
    /// native side again and reflects its current values.
    /// </summary>
    public class AnParticella : AnObject
    {
        /*********************************************************************************************************************/
        // Funzioni DLL
        /*********************************************************************************************************************/
        [DllImport("melbelixjobs.dll", EntryPoint = "anDbParticellaGetName", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        extern private static int iPartGetName(int hHandle, StringBuilder csbName, StringBuilder csbClasse, StringBuilder csbQualita, StringBuilder csbSN, StringBuilder csbSR, StringBuilder csbTipo);

        /*********************************************************************************************************************/
        // Properties
        /*********************************************************************************************************************/
        public string Name
        {
            get
            {
                String csRet = "";
                // Each buffer is created with room for 50 characters, and the native side writes
                // one Unicode field into each. All six buffers must be passed, because the export
                // has one parameter per field even when only one field is wanted.
                StringBuilder csbName = new StringBuilder(50);
                StringBuilder csbClasse = new StringBuilder(50);
                StringBuilder csbQua = new StringBuilder(50);
                StringBuilder csbSN = new StringBuilder(50);
                StringBuilder csbSR = new StringBuilder(50);
                StringBuilder csbTipo = new StringBuilder(50);

                // A nonzero return counts as success. For example, a return of 1 yields the text
                // written into the first buffer, while a return of 0 keeps csRet as the initial
                // empty string.
                if (iPartGetName(m_hHandle, csbName, csbClasse, csbQua, csbSN, csbSR, csbTipo) != 0)
                {
                    csRet = csbName.ToString();
                }
                return csRet;
            }
        }

        public String Classe
        {
            get
            {
                string csRet = "";
                StringBuilder csbName = new StringBuilder(50);
                StringBuilder csbClasse = new StringBuilder(50);
                StringBuilder csbQua = new StringBuilder(50);
                StringBuilder csbSN = new StringBuilder(50);
                StringBuilder csbSR = new StringBuilder(50);
                StringBuilder csbTipo = new StringBuilder(50);

                // This is the same call as in Name, but only the second buffer, csbClasse, is
                // kept.
                if (iPartGetName(m_hHandle, csbName, csbClasse, csbQua, csbSN, csbSR, csbTipo) != 0)
                {
                    csRet = csbClasse.ToString();
                }
                return csRet;
            }
        }

        public String Qualita
        {
            get
            {
                string csRet = "";
                StringBuilder csbName = new StringBuilder(50);
                StringBuilder csbClasse = new StringBuilder(50);
                StringBuilder csbQua = new StringBuilder(50);
                StringBuilder csbSN = new StringBuilder(50);
                StringBuilder csbSR = new StringBuilder(50);
                StringBuilder csbTipo = new StringBuilder(50);

                // Only the third buffer, csbQua, is read from the shared call.
                if (iPartGetName(m_hHandle, csbName, csbClasse, csbQua, csbSN, csbSR, csbTipo) != 0)
                {
                    csRet = csbQua.ToString();
                }
                return csRet;
            }
        }

        public string SN
        {
            get
            {
                string csRet = "";
                StringBuilder csbName = new StringBuilder(50);
                StringBuilder csbClasse = new StringBuilder(50);
                StringBuilder csbQua = new StringBuilder(50);
                StringBuilder csbSN = new StringBuilder(50);
                StringBuilder csbSR = new StringBuilder(50);
                StringBuilder csbTipo = new StringBuilder(50);

                // Only the fourth buffer, csbSN, is read from the shared call.
                if (iPartGetName(m_hHandle, csbName, csbClasse, csbQua, csbSN, csbSR, csbTipo) != 0)
                {
                    csRet = csbSN.ToString();
                }
                return csRet;
            }
        }

        public string SR
        {
            get
            {
                string csRet = "";
                StringBuilder csbName = new StringBuilder(50);
                StringBuilder csbClasse = new StringBuilder(50);
                StringBuilder csbQua = new StringBuilder(50);
                StringBuilder csbSN = new StringBuilder(50);
                StringBuilder csbSR = new StringBuilder(50);
                StringBuilder csbTipo = new StringBuilder(50);

                // Only the fifth buffer, csbSR, is read from the shared call.
                if (iPartGetName(m_hHandle, csbName, csbClasse, csbQua, csbSN, csbSR, csbTipo) != 0)
                {
                    csRet = csbSR.ToString();
                }
                return csRet;
            }
        }

        public string Tipo
        {
            get
            {
                string csRet = "";
                StringBuilder csbName = new StringBuilder(50);
                StringBuilder csbClasse = new StringBuilder(50);
                StringBuilder csbQua = new StringBuilder(50);
                StringBuilder csbSN = new StringBuilder(50);
                StringBuilder csbSR = new StringBuilder(50);
                StringBuilder csbTipo = new StringBuilder(50);

                // Only the sixth buffer, csbTipo, is read from the shared call.
                if (iPartGetName(m_hHandle, csbName, csbClasse, csbQua, csbSN, csbSR, csbTipo) != 0)
                {
                    csRet = csbTipo.ToString();
                }
                return csRet;
            }
        }

        /*********************************************************************************************************************/
        // Costruttori
        /*********************************************************************************************************************/
        public AnParticella(int hHandle)
        {
            // The handle is stored as given, with no zero check, unlike the constructors of the
            // point, polygon and station wrappers.
            m_hHandle = hHandle;
        }
    }
}
