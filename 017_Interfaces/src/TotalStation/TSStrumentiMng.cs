/*
 * Looks up instrument brands, instrument models and the current user profile in the archive held
 * by Program.ArchiveManager. All methods are static and keep no state of their own. GetStrumento
 * and GetMarca search the lists returned by the two list getters. The out-parameter methods set
 * their output to null first, so it is null whenever they return false.
 */
using System.Collections.Generic;

namespace TotalStation
{
    public class TSStrumentiMng
    {
        /// <summary>
        /// Metodo GetElencoMarche
        /// </summary>
        /// <returns>Lista delle marche degli strumenti caricati nell'archivio</returns>
        public static List<TSStrumento> GetElencoMarche()
        {
            return Program.ArchiveManager.Marche;
        }

        /// <summary>
        /// Metodo GetElencoStrumenti
        /// Restituisce la lista degli strumenti della marca indicata come parametro
        /// </summary>
        /// <param name="csCodiceMarca">Codice della marca dello strumento</param>
        /// <returns>Lista degli strumenti della marca indicata come parametro</returns>
        public static List<TSStrumento> GetElencoStrumenti(string csCodiceMarca)
        {
            return Program.ArchiveManager.GetStrumentiByMarca(csCodiceMarca);
        }

        /// <summary>
        /// Metodo GetStrumento
        /// </summary>
        /// <param name="csCodiceMarca">Codice della marca dello strumento</param>
        /// <param name="csCodiceStrumento">Codice dello strumento</param>
        /// <param name="cStrumento">Strumento: parametro di output: se la funzione ha successo conterrà un riferimento allo strumento richiesto</param>
        /// <returns>vero o falso in base all'esito dell'operazione</returns>
        public static bool GetStrumento(string csCodiceMarca, string csCodiceStrumento, out TSStrumento cStrumento)
        {
            // Resetting first guarantees callers see null on every false return, since an out
            // parameter must be assigned before any return.
            cStrumento = null;

            List<TSStrumento> cStrumenti = GetElencoStrumenti(csCodiceMarca);

            foreach (TSStrumento s in cStrumenti)
            {
                // This is a linear search by exact, case-sensitive string equality on
                // CodiceStrumento. The first match wins, so if a brand has duplicate codes the
                // later ones are never returned.
                if (s.CodiceStrumento == csCodiceStrumento)
                {
                    cStrumento = s;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Metodo GetMarca
        /// </summary>
        /// <param name="csCodiceMarca">Codice della marca dello strumento</param>
        /// <param name="cMarca">Marca: parametro di output: se la funzione ha successo conterrà un riferimento alla marca richiesta</param>
        /// <returns>vero o falso in base all'esito dell'operazione</returns>
        public static bool GetMarca(string csCodiceMarca, out TSStrumento cMarca)
        {
            cMarca = null;

            List<TSStrumento> cMarche = GetElencoMarche();

            foreach (TSStrumento s in cMarche)
            {
                // Brands are TSStrumento entries too and are matched on CodiceMarca alone. The
                // first matching entry is returned.
                if (s.CodiceMarca == csCodiceMarca)
                {
                    cMarca = s;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Metodo GetCurrentProfile
        /// </summary>
        /// <param name="cProfile">ultimo profilo selezionato: se la funzione ha successo conterrà un riferimento al profilo</param>
        /// <returns>vero o falso in base all'esito dell'operazione</returns>
        public static bool GetCurrentProfile(out TSProfile cProfile)
        {
            // The id of the last selected profile comes from the application settings. If no
            // archived profile has that id, the method returns false and the profile stays null.
            long nProfileId = TotalStation.Properties.Settings.Default.g_nIdProfilo;

            cProfile = null;
            foreach (TSProfile p in Program.ArchiveManager.Profiles)
            {
                if (p.Id == nProfileId)
                {
                    cProfile = p;
                    return true;
                }
            }

            return false;
        }
    }
}
