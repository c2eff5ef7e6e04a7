/*
 * Looks up instruments, brands and the current profile in the lists held by
 * Program.ArchiveManager. Brands are also TSStrumento objects. Each lookup is a linear scan that
 * returns the first item whose code matches. When nothing matches, it gives a null out value and
 * false.
 */
using System.Collections.Generic;
using System.Xml.Serialization;


namespace Interfaces
{
    public class TSStrumentiMng
    {

        public static List<TSStrumento> GetElencoMarche()
        {
            return Program.ArchiveManager.Marche;
        }
        public static List<TSStrumento> GetElencoStrumenti(string csCodiceMarca)
        {
            return Program.ArchiveManager.GetStrumentiByMarca(csCodiceMarca);
        }
        public static bool GetStrumento(string csCodiceMarca, string csCodiceStrumento, out TSStrumento cStrumento)
        {
            cStrumento = null;
            foreach (TSStrumento cTmp in GetElencoStrumenti(csCodiceMarca))
            {
                if (cTmp.CodiceStrumento == csCodiceStrumento)
                {
                    cStrumento = cTmp;
                    return true;
                }
            }
            return false;
        }
        public static bool GetMarca(string csCodiceMarca, out TSStrumento cMarca)
        {
            cMarca = null;
            foreach (TSStrumento cTmp in GetElencoMarche())
            {
                if (cTmp.CodiceMarca == csCodiceMarca)
                {
                    cMarca = cTmp;
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// Compares the saved g_nIdProfilo setting with each profile's Id.
        /// </summary>
        public static bool GetCurrentProfile(out TSProfile cProfile)
        {
            long Profile = Interfaces.Properties.Settings.Default.g_nIdProfilo;
            cProfile = null;
            foreach (TSProfile cTmp in Program.ArchiveManager.Profiles)
            {
                if (cTmp.Id == Profile)
                {
                    cProfile = cTmp;
                    return true;
                }
            }
            return false;
        }
    }
}
