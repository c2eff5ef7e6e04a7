/*
 * Wraps a native station object reached through an integer handle and lists its points. GetItems
 * asks the native side for the count, then wraps the handle at each index in a new AnPointPF,
 * whose constructor skips zero handles. Clear hands deletion of the contents to the native side.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

/*********************************************************************************************************************/
namespace QuariTor
{
    /*********************************************************************************************************************/
    // Stazione totale
    /*********************************************************************************************************************/
    public class AnStationPF : AnObject
    {
        /*********************************************************************************************************************/
        // Funzioni DLL
        /*********************************************************************************************************************/
        [DllImport("melbelixjobs.dll", EntryPoint = "anStationPFDeleteContents", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)] extern private static void iDeleteContents(int hStationPF);

        [DllImport("melbelixjobs.dll", EntryPoint = "anStationPFGetPointsCount", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)] extern private static int iGetPointsCount(int hStationPF);

        [DllImport("melbelixjobs.dll", EntryPoint = "anStationPFGetPointAt", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)] extern private static int GetPointAt(int hStationPF, int nIndex);

        /*********************************************************************************************************************/
        public override void Clear()
        {
            iDeleteContents(base.m_hHandle);
        }

        public int GetPointsCount()
        {
            return iGetPointsCount(base.m_hHandle);
        }

        public void GetItems(List<AnPointPF> cList)
        {
            // The list is emptied first, and new AnPointPF wrappers are built on every call, so
            // nothing is cached between calls.
            cList.Clear();
            int nCount = GetPointsCount();
            for (int i=0; i<nCount; ++i)
            {
                // GetPointAt returns a native point handle for index i, and each one becomes its
                // own wrapper.
                AnPointPF p = new AnPointPF(GetPointAt(base.m_hHandle, i));
                cList.Add(p);
            }
        }

        /*********************************************************************************************************************/
        public AnStationPF(int hStation)
        {
            // A zero handle skips the assignment, so this constructor gives m_hHandle no value in
            // that case.
            if (hStation == 0) return;
            m_hHandle = hStation;
        }
    }
}
