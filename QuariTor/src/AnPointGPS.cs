/*
 * Wraps a native GPS point that holds a name, X, Y and Z, the HAnt and RMS doubles, a comment and
 * a DOP string. GetData and SetData move all eight values in one native call each. Name and
 * Commento use dedicated single-field imports, so changing either one does not rewrite the other
 * fields. AnStationGPS wraps handles in this class when it lists or adds points.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace QuariTor
{
    public class AnPointGPS : AnObject
    {
        #region DLL
        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anPointGPSSetName", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern void iSetName(int hHandle, string csbName);

        /// <summary>
        /// Returns an int that the Name getter ignores; the name itself arrives in the buffer.
        /// </summary>
        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anPointGPSGetName", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern int iGetName(int hHandle, StringBuilder csbName);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anPointGPSSetComm", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern void iSetComm(int hHandle, string csbCom);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anPointGPSGetComm", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern void iGetComm(int hHandle, StringBuilder csbCom);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anPointGPSGetData", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern void iGetData(int hHandle, StringBuilder szName,
                                    out double pdX, out double pdY,
                                    out double pdZ, out double pdHAnt, out double pdRMS,
                                    StringBuilder szComm, StringBuilder szDOP);

        [DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anPointGPSSetData", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        static extern void iSetData(int hHandle, string szName,
                                    double pdX, double pdY,
                                    double pdZ, double pdHAnt, double pdRMS,
                                    string szComm, string szDOP);

        #endregion

        #region Metodi

        /// <summary>
        /// Three 256-character buffers receive the name, comment and DOP text, and the five doubles
        /// come back as out parameters, all filled by a single native call.
        /// </summary>
        public void GetData(out string szName,
                            out double pdX, out double pdY,
                            out double pdZ, out double pdHAnt, out double pdRMS,
                            out string szComm, out string szDOP)
        {
            StringBuilder csbName = new StringBuilder(256);
            StringBuilder csbComm = new StringBuilder(256);
            StringBuilder csbDOP = new StringBuilder(256);
            iGetData(m_hHandle, csbName, out pdX, out pdY, out pdZ, out pdHAnt, out pdRMS, csbComm, csbDOP);
            szName = csbName.ToString();
            szComm = csbComm.ToString();
            szDOP = csbDOP.ToString();
        }

        /// <summary>
        /// Writes every field at once; a caller changing one value must supply the rest, for
        /// example by reading them first with GetData.
        /// </summary>
        public void SetData(string szName,
                            double pdX, double pdY,
                            double pdZ, double pdHAnt, double pdRMS, 
                            string szComm, string szDOP)
        {
            iSetData(m_hHandle, szName, pdX, pdY, pdZ, pdHAnt, pdRMS, szComm, szDOP);
        }
        #endregion

        #region ProprietA'
        /// <summary>
        /// Name goes straight to its own native setter and getter instead of the read-modify-write
        /// that AnPointCel uses, so each access costs one native call.
        /// </summary>
        public string Name
        {
            set { iSetName(m_hHandle, value); }
            get { StringBuilder csbName = new StringBuilder(256);
                iGetName(m_hHandle, csbName); return csbName.ToString(); }
        }
        /// <summary>
        /// The comment getter uses a 256-character buffer, just like the name getter.
        /// </summary>
        public string Commento
        {
            set { iSetComm(m_hHandle, value); }
            get
            {
                StringBuilder csbName = new StringBuilder(256);
                iGetComm(m_hHandle, csbName);
                return csbName.ToString();
            }
        }
        #endregion

        #region Costruttori
        /// <summary>
        /// A zero handle is not stored; m_hHandle stays as the AnObject base set it.
        /// </summary>
        public AnPointGPS(int hHandle)
        {
            if (hHandle == 0)
                return;
            m_hHandle = hHandle;
        }
		#endregion

	}
}
