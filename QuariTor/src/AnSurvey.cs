/*
 * Wraps the melbelixjobs.dll survey API in an object that holds an engine handle and the survey
 * handle taken from it. SetEngine must run first. After that, every instance method passes
 * m_hSurvey (AddPF passes m_hEngine) to one native entry point and turns the integer result into a
 * bool, string, wrapper object or list. Native results use 0 for failure and any other value as a
 * handle. The delete, remove and insert calls are the exception: they count as success only on
 * exactly 1. Listing methods first ask the library for a count, then read entries by index through
 * collectionGetAtIndex and wrap each returned handle by its reported type.
 */
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using log4net;

namespace QuariTor
{
    /// <summary>
    /// All native declarations use the Cdecl calling convention and CharSet.Unicode, so strings are
    /// marshalled as UTF-16. The StringBuilder parameters are output buffers that the caller sizes
    /// and the library writes into.
    /// </summary>
    public class AnSurvey
    {
        #region  ---------FUNZIONI

        // Pulisce tutta la survey
        [DllImport("melbelixjobs.dll", EntryPoint = "anSurveyClear", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        static extern void Clear(int hSurvey);

        // Inserisci un item dopo un altro
        [DllImport("melbelixjobs.dll", EntryPoint = "anSurveyInsertItemAfter", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iSurveyInsertItemAfter(int hSurvey, int hItemBase, int hItem);

        //Rimuovi un item
        [DllImport("melbelixjobs.dll", EntryPoint = "anSurveyRemoveItem", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iSurveyRemoveItem(int hSurvey, int hItem);
        
        //Cancella un item
        [DllImport("melbelixjobs.dll", EntryPoint = "anSurveyDeleteItem", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iSurveyDeleteItem(int hSurvey, int hItem);

        // Cerca una particella per ID
        [DllImport("melbelixjobs.dll", EntryPoint = "anSurveyFindParticella", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        static extern int iFindParticella(int hSurvey, string csName);

        // Inserisci un poligono
        [DllImport("melbelixjobs.dll", EntryPoint = "anSurveyAddPolygon", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iSurveyAddPolygon(int hSurvey, string csName, int nType);
        
        // Inserisci una poligonale
        [DllImport("melbelixjobs.dll", EntryPoint = "anSurveyAddPolygonal", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        protected static extern int iSurveyAddPolygonal(int hSurvey);

        // Inserisci una stazione cel
        [DllImport("melbelixjobs.dll", EntryPoint = "anSurveyAddStationCel", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iSurveyAddStationCel(int hSurvey, string csName, string csCom, double dHStrum);

        // Inserisci una stazione gps
        [DllImport("melbelixjobs.dll", EntryPoint = "anSurveyAddStationGps", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iSurveyAddStationGps(int hSurvey, string csName, double dHStrum, double dX, double dY, double dZ, string csCom);

        // Ottiene un oggetto specifico estrattato o no, da una collection
        [DllImport("melbelixjobs.dll", EntryPoint = "anCollectionGetAtIndex", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int collectionGetAtIndex(int nPos, out int nType);

        // E aggiunto il conteggio del numero elementi questo a causa della lentezza vbscriptnello scrrivere l'intero elenco
        // Limitandosi a fare il conteggio, il programma vbscript deve richiamare questa funzione e conteggiare il valore
        // Restituito
        [DllImport("melbelixjobs.dll", EntryPoint = "anSurveyGetEstrattoItemCount", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int surveyGetEstrattoItemCount(int hSurvey);

        // Fornisce il conteggio degli elementi della lista proposta.
        [DllImport("melbelixjobs.dll", EntryPoint = "anSurveyGetPropostaItemCount", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int surveyGetPropostaItemCount(int hSurvey);

        // E aggiunto il conteggio del numero elementi questo a causa della lentezza vbscriptnello scrrivere l'intero elenco
        // Limitandosi a fare il conteggio, il programma vbscript deve richiamare questa funzione e conteggiare il valore
        // Restituito
        [DllImport("melbelixjobs.dll", EntryPoint = "anSurveyGetItemByTypeCount", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int surveyGetItemByTypeCount(int hSurvey, int nType);

        // Cancella lo specifico tipo di oggetto di una stazione
        [DllImport("melbelixjobs.dll", EntryPoint = "anSurveyDeleteSubItemByNameType", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int surveyDeleteSubItemByNameType(int hSurvey, string csName, int nType, string csSubObjName);

        // Cancella per specifico nome univoco.
        [DllImport("melbelixjobs.dll", EntryPoint = "anSurveyDeleteItemByNameType", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int surveyDeleteItemByNameType(int hSurvey, string csName, int nType);

        // Ottiene il nuovo nome di una stazione libera
        [DllImport("melbelixjobs.dll", EntryPoint = "anSurveyGetNewName", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iSurveyGetNewName(int hSurvey, string csStationName, StringBuilder csNewName);

        // Funzioni riga 0
        [DllImport("melbelixjobs.dll", EntryPoint = "anSurveyGetRiga0", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iSurveyGetRiga0(int hSurvey, StringBuilder csbAnno, StringBuilder csbProt, StringBuilder csbCodCom, 
                                                StringBuilder csbFoglio, StringBuilder csbMappale, StringBuilder csbTecnico, StringBuilder csbProf, StringBuilder csbProv);

        /// <summary>
        /// Setter counterpart of iSurveyGetRiga0. It takes the same eight fields in the same order,
        /// passed as plain strings instead of buffers.
        /// </summary>
        [DllImport("melbelixjobs.dll", EntryPoint = "anSurveySetRiga0", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iSurveySetRiga0(int hSurvey, string csbAnno, string csbProt, string csbCodCom, string csbFoglio, string csbMappale, string csbTecnico, string csbProf, string csbProv);

        // Funzioni Riga 9
        [DllImport("melbelixjobs.dll", EntryPoint = "anSurveySetRiga9ex", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iSurveySetRiga9ex(int hSurvey, string csAgg);

        /// <summary>
        /// The library fills each of the seven StringBuilder buffers. GetRiga9 allocates 256
        /// characters for each one.
        /// </summary>
        [DllImport("melbelixjobs.dll", EntryPoint = "anSurveyGetRiga9", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iSurveyGetRiga9(int hSurvey, StringBuilder csQuota, StringBuilder csPrecLin, StringBuilder csPrecAng,
            StringBuilder csEstMedia, StringBuilder csVer, StringBuilder csTipoAgg, StringBuilder csNote);

        /// <summary>
        /// Takes the same seven fields as iSurveyGetRiga9, in the same order, and writes them back
        /// to the survey.
        /// </summary>
        [DllImport("melbelixjobs.dll", EntryPoint = "anSurveySetRiga9", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iSurveySetRiga9(int hSurvey, string csQuota, string csPrecLin, string csPrecAng,
            string csEstMedia, string csVer, string csTipoAgg, string csNote);

        // Aggiunta punto fisso
        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineCreatePF", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iSurveyAddPF(int hEngine, string csName, double dNord, double dEst, int nAtt, string csCom);

        // Inserisce un allineamento
        [DllImport("melbelixjobs.dll", EntryPoint = "anSurveyAddAllineamento", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iSurveyAddAllineamento(int hSurvey, string csName, string csAllineamento, string csComm, double dCorrAng);

        // Inserisce un commento
        [DllImport("melbelixjobs.dll", EntryPoint = "anSurveyAddCommento", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iSurveyAddCommento(int hSurvey, string csComm);

        // Inserisce una relazione
        [DllImport("melbelixjobs.dll", EntryPoint = "anSurveyAddRelazione", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iSurveyAddRelazione(int hSurvey, string csComm);

        // Pulizia estratto
        [DllImport("melbelixjobs.dll", EntryPoint = "anSurveyEstrattoClear", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iEstrattoClear(int hSurvey);

        /// <summary>
        /// Counterpart of iEstrattoClear for the proposta list. It also takes only the survey
        /// handle.
        /// </summary>
        [DllImport("melbelixjobs.dll", EntryPoint = "anSurveyPropostaClear", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iPropostaClear(int hSurvey);

        // Ottiene il raster estratto attivo
        [DllImport("melbelixjobs.dll", EntryPoint = "anSurveyEstrattoGetRaster", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        static extern int iSurveyEstrattoGetRaster(int hSurvey, out double dOrgX, out double dOrgY, out double dScale, out double dRot);

        #endregion

        #region ----  APPPOGIO --- METODI
        /// <summary>
        /// Engine handle stored by SetEngine. Only AddPF passes it to the library; every other
        /// method uses m_hSurvey. It stays 0 until SetEngine receives a non-zero handle.
        /// </summary>
        int m_hEngine = 0;
        /// <summary>
        /// Survey handle obtained from the engine in SetEngine. Every survey call passes it, so
        /// calls made before SetEngine runs pass 0.
        /// </summary>
        int m_hSurvey = 0;

        /// <summary>
        /// A zero handle is ignored and leaves both stored handles as they were. Calling
        /// SetEngine(0) after a valid engine therefore keeps the previous survey bound. A non-zero
        /// handle replaces both handles.
        /// </summary>
        public void SetEngine(int hEngine)
        {
            if (hEngine == 0)
                return;

            m_hEngine = hEngine;

            // The survey handle is always re-read from the new engine and never kept from an
            // earlier one, so the two fields stay paired.
            m_hSurvey = Melbelix.iGetSurvey(m_hEngine);
        }

        public bool GetRiga0(out string csAnno, out string csProt, out string csCodCom, out string csFoglio, 
                            out string csMappale, out string csTecnico, out string csProf, out string csProv)
        {
            // Eight 256-character buffers, one per row-0 field, are handed to the library to write
            // into. They must stay in the native parameter order. All are the same type, so the
            // compiler would not catch a swap.
            StringBuilder csbAnno = new StringBuilder(256), csbProt = new StringBuilder(256), csbCodCom = new StringBuilder(256); 
            StringBuilder csbFoglio = new StringBuilder(256), csbMappale = new StringBuilder(256), csbTecnico = new StringBuilder(256); 
            StringBuilder csbProf = new StringBuilder(256), csbProv = new StringBuilder(256);

            int nRet = iSurveyGetRiga0(m_hSurvey, csbAnno, csbProt, csbCodCom, csbFoglio, csbMappale, csbTecnico, csbProf, csbProv);
            // These outputs are assigned even when the native call fails. On failure the caller
            // gets whatever the buffers hold (empty strings if the library wrote nothing) along
            // with a false result.
            csAnno = csbAnno.ToString();
            csProt = csbProt.ToString();
            csCodCom = csbCodCom.ToString();
            csFoglio = csbFoglio.ToString();
            csMappale = csbMappale.ToString();
            csTecnico = csbTecnico.ToString();
            csProf = csbProf.ToString();
            csProv = csbProv.ToString();

            // Any non-zero native result counts as success, not only 1.
            return nRet != 0;
        }

        /// <summary>
        /// Passes the whole row-9 content as a single string, whereas SetRiga9 takes seven separate
        /// fields. Returns false only when the library returns 0.
        /// </summary>
        public bool SetRiga9ex(string csData)
        {
            int nRet = iSurveySetRiga9ex(m_hSurvey, csData);

            if (nRet == 0)
                return false;

            return true;
        }

        public bool SetRiga0(string csAnno, string csProt, string csCodCom, string csFoglio, string csMappale, string csTecnico, string csProf, string csProv)
        {
            // Arguments follow the iSurveySetRiga0 order exactly. No checks are made here, so null
            // or empty fields reach the library unchanged.
            int nRet = iSurveySetRiga0(m_hSurvey, csAnno, csProt, csCodCom, csFoglio, csMappale, csTecnico, csProf, csProv);

            if (nRet == 0)
                return false;

            return true;
        }

        /// <summary>
        /// The native return value is discarded, so callers cannot tell whether the clear
        /// succeeded.
        /// </summary>
        public void EstrattoClear()
        {
            iEstrattoClear(m_hSurvey);
        }

        /// <summary>
        /// As with EstrattoClear, the result of the native call is dropped and the method gives no
        /// success signal.
        /// </summary>
        public void PropostaClear()
        {
            iPropostaClear(m_hSurvey);
        }

        /// <summary>
        /// The returned bool is the only success signal, and it is false when the library returns
        /// 0. Callers should check it before using the four coordinates.
        /// </summary>
        public bool EstrattoGetRaster(out double dOrgX, out double dOrgY, out double dScale, out double dRot)
        {
            int nRet = iSurveyEstrattoGetRaster(m_hSurvey, out dOrgX, out dOrgY, out dScale, out dRot);

            if (nRet == 0)
                return false;

            return true;
        }

        public bool GetRiga9(out string csQuota, out string csPrecLin, out string csPrecAng, out string csEstMedia, 
                            out string csVer, out string csTipoAgg, out string csNote)
        {
            // Seven 256-character buffers in the order iSurveyGetRiga9 expects. As in GetRiga0,
            // swapping two of them would compile without error.
            StringBuilder csbQuota = new StringBuilder(256), csbPrecLin = new StringBuilder(256), csbPrecAng = new StringBuilder(256); 
            StringBuilder csbEstMedia = new StringBuilder(256), csbVer = new StringBuilder(256), csbTipoAgg = new StringBuilder(256);
            StringBuilder csbNote = new StringBuilder(256);
            int nRet = iSurveyGetRiga9(m_hSurvey, csbQuota, csbPrecLin, csbPrecAng, csbEstMedia, csbVer, csbTipoAgg, csbNote); 
            // As in GetRiga0, the out strings are filled from the buffers whether or not the
            // native call succeeded.
            csQuota = csbQuota.ToString();
            csPrecLin = csbPrecLin.ToString();
            csPrecAng = csbPrecAng.ToString();
            csEstMedia = csbEstMedia.ToString();
            csVer = csbVer.ToString();
            csTipoAgg = csbTipoAgg.ToString();
            csNote = csbNote.ToString();

            return nRet != 0;
        }
        public bool SetRiga9(string csQuota, string csPrecLin, string csPrecAng, string csEstMedia, 
                            string csVer, string csTipoAgg, string csNote)
        {
            // Any non-zero result is success; only 0 gives false.
            int nRet = iSurveySetRiga9(m_hSurvey, csQuota, csPrecLin, csPrecAng, csEstMedia, csVer, csTipoAgg, csNote); 
            if (nRet == 0)
                return false;

            return true;
        }

        /// <summary>
        /// A zero result means nothing was created, and null is returned. Otherwise the new handle
        /// is wrapped in an AnPolygon. nType is passed to the library unchanged.
        /// </summary>
        public AnPolygon AddPolygon(string csName, int nType)
        {
            int dwRet = iSurveyAddPolygon(m_hSurvey, csName, nType);
            if(dwRet == 0)
                return null;

            return new AnPolygon(dwRet);
        }
        
        /// <summary>
        /// Same pattern as AddPolygon: a zero handle gives null, and any other value becomes an
        /// AnPolygonal.
        /// </summary>
        public AnPolygonal AddPolygonal()
        {
            int dwRet = iSurveyAddPolygonal(m_hSurvey);
            if (dwRet == 0)
                return null;

            return new AnPolygonal(dwRet);
        }

        /// <summary>
        /// Unlike AddPolygon, the returned handle is not checked, so an AnStationCel is built even
        /// when the library returns 0.
        /// </summary>
        public AnStationCel AddStationCel(string csName, string csCom, double dHStrum)
        {
            return new AnStationCel(iSurveyAddStationCel(m_hSurvey, csName, csCom, dHStrum));
        }

        /// <summary>
        /// As in AddStationCel, the handle is wrapped without a zero check. The argument order
        /// matches the native declaration one to one.
        /// </summary>
        public AnStationGPS AddStationGps(string csName, double dHStrum, double dX, double dY, double dZ, string csCom)
        {
            return new AnStationGPS(iSurveyAddStationGps(m_hSurvey, csName, dHStrum, dX, dY, dZ, csCom));
        }

        /// <summary>
        /// csSubObjType is passed as the native csSubObjName argument. The parent item is selected
        /// by csName together with nType.
        /// </summary>
        public bool DeleteSubItemByNameType(string csName, int nType, string csSubObjType)
        {
            int dwRet = surveyDeleteSubItemByNameType(m_hSurvey, csName, nType, csSubObjType);
            if (dwRet == 0)
                return false;

            return true;
        }
        /// <summary>
        /// Deletes the item matched by name and type. Returns false only when the library returns
        /// 0.
        /// </summary>
        public bool DeleteItemByNameType(string csName, int nType)
        {
            int dwRet = surveyDeleteItemByNameType(m_hSurvey, csName, nType);
            if (dwRet == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Success requires exactly 1, which is stricter than the non-zero tests used elsewhere, so
        /// any other code reads as failure. A null cItem throws before the native call is made.
        /// </summary>
        public bool DeleteItem(AnObject cItem)
        {
            int dwRet = iSurveyDeleteItem(m_hSurvey, cItem.m_hHandle);
            if (dwRet == 1)
                return true;

            return false;
        }

        /// <summary>
        /// Uses the same exact-1 test as DeleteItem. Like DeleteItem it reads the m_hHandle field
        /// directly, while InsertItemAfter goes through the Handle property.
        /// </summary>
        public bool RemoveItem(AnObject cItem)
        {
            int dwRet = iSurveyRemoveItem(m_hSurvey, cItem.m_hHandle);
            if (dwRet == 1)
                return true;

            return false;
        }

        /// <summary>
        /// Places cItem after cItemBase in the survey. Both arguments must be non-null, and only a
        /// native result of exactly 1 counts as success.
        /// </summary>
        public bool InsertItemAfter(AnObject cItemBase, AnObject cItem)
        {
            int dwRet = iSurveyInsertItemAfter(m_hSurvey, cItemBase.Handle, cItem.Handle);
            if (dwRet == 1)
                return true;

            return false;
        }

        public void GetEstratto(List<AnObject> cList)
        {
            // The caller's list is emptied first, so afterwards it holds only this call's results.
            cList.Clear();
            // The count is requested before the index loop. collectionGetAtIndex takes no survey
            // handle, so the native side decides which list it reads. Here it is always read right
            // after the estratto count.
            int dwCount = surveyGetEstrattoItemCount(m_hSurvey);
            int nType = 0;
            for (int i = 0; i < dwCount; i++)
            {
                int dwRet = collectionGetAtIndex(i, out nType);
                // Only polygons are kept, and entries of any other type are skipped, so the list
                // can be shorter than the count. For example, a count of 4 with types poly, other,
                // poly, poly gives 3 AnPolygon objects.
                if (nType == (int)AN_TYPE.ST_POLY)
                {
                    AnPolygon cPoly = new AnPolygon(dwRet);
                    cList.Add(cPoly);
                }
            }
        }

        public void GetProposta(List<AnObject> cList)
        {
            // Same flow as GetEstratto, but the count comes from the proposta list. The caller's
            // list is cleared first.
            cList.Clear();
            int nType = 0;
            int dwCount = surveyGetPropostaItemCount(m_hSurvey);
            
            for (int i = 0; i < dwCount; i++)
            {
                int dwRet = collectionGetAtIndex(i, out nType);
                // Same filter as GetEstratto: only ST_POLY entries become AnPolygon, and all
                // others are dropped.
                if (nType == (int)AN_TYPE.ST_POLY)
                {
                    AnPolygon cPoly = new AnPolygon(dwRet);
                    cList.Add(cPoly);
                }
            }
        }

        /// <summary>
        /// nType is used only to get the count. Inside the loop it is overwritten by each entry's
        /// own type, and that per-entry type chooses the wrapper class.
        /// </summary>
        public void GetItems(int nType, List<AnObject> cList)
        {
            cList.Clear();
            int nCount = surveyGetItemByTypeCount(m_hSurvey, nType);

            for (int i = 0; i < nCount; i++)
            {
                // Reusing nType as the out argument discards the requested type after the first
                // iteration. The branches below test the type reported for this index.
                int dwRet = collectionGetAtIndex(i, out nType);              
                // An entry whose type matches none of the eight branches is skipped, so cList may
                // end up with fewer items than nCount.
                if (nType == (int)AN_TYPE.ST_POLY_POLYGONAL)
                {
                    AnPolygonal cPoly = new AnPolygonal(dwRet);
                    cList.Add(cPoly);
                }
                else if (nType == (int)AN_TYPE.ST_STATION_GPS)
                {
                    AnStationGPS cPoly = new AnStationGPS(dwRet);
                    cList.Add(cPoly);
                }
                else if (nType == (int)AN_TYPE.ST_STATION_CEL)
                {
                    AnStationCel cPoly = new AnStationCel(dwRet);
                    cList.Add(cPoly);
                }
                
                else if (nType == (int)AN_TYPE.ST_NETW_PF)
                {
                    // ST_NETW_PF entries become AnStationPF, not the AnPointPF class that AddPF
                    // returns.
                    AnStationPF cPoly = new AnStationPF(dwRet);
                    cList.Add(cPoly);
                }
                else if (nType == (int)AN_TYPE.ST_COMMENT_JOB)
                {
                    // ST_COMMENT_JOB maps to AnRelazione, the class AddRelazione returns. Plain
                    // ST_COMMENT, below, maps to AnCommento.
                    AnRelazione cPoly = new AnRelazione(dwRet);
                    cList.Add(cPoly);
                }
                else if (nType == (int)AN_TYPE.ST_COMMENT)
                {
                    AnCommento cPoly = new AnCommento(dwRet);
                    cList.Add(cPoly);
                }
                else if (nType == (int)AN_TYPE.ST_POLY)
                {
                    AnPolygon cPoly = new AnPolygon(dwRet);
                    cList.Add(cPoly);
                }
                else if (nType == (int)AN_TYPE.ST_ALL)
                {
                    // ST_ALL entries are wrapped as AnAllineamento, the class AddAllineamento
                    // returns.
                    AnAllineamento cPoly = new AnAllineamento(dwRet);
                    cList.Add(cPoly);
                }
            }
        }

        /// <summary>
        /// Returns only the count. This lets callers walk the collection themselves with
        /// GetItemFromCollection instead of building a wrapper list.
        /// </summary>
        public int GetItemByTypeCount(int nType)
        {
            return surveyGetItemByTypeCount(m_hSurvey, nType);
        }

        /// <summary>
        /// nCount is the zero-based index passed to collectionGetAtIndex. Returns the raw handle,
        /// with its type in nType and no wrapping.
        /// </summary>
        public int GetItemFromCollection(int nCount, out int nType)
        { 
            return collectionGetAtIndex(nCount, out nType);
        }

        public bool GetNewName(string csStationName, out string csNewName)
        {
            // csNewName starts empty so the out value is defined on failure. The buffer is copied
            // into it only when the library returns non-zero.
            csNewName = string.Empty;
            // 256-character buffer into which the library writes the proposed name.
            StringBuilder csbNewName = new StringBuilder(256);
            int dwRet = iSurveyGetNewName(m_hSurvey, csStationName, csbNewName);
            if (dwRet == 0)
                return false;

            csNewName = csbNewName.ToString();
            return true;
        }

        /// <summary>
        /// Calls the static native Clear(int) overload; it is chosen over this method because it
        /// takes the survey handle.
        /// </summary>
        public void Clear()
        {
            Clear(m_hSurvey);
        }

        public AnPointPF AddPF(string csName, double dNord, double dEst, int nAtt, string csComm)
        {
            // Unlike the other Add methods, this one passes the engine handle, not the survey
            // handle, so it depends on SetEngine having stored a non-zero engine.
            int dwRet = iSurveyAddPF(m_hEngine, csName, dNord, dEst, nAtt, csComm);
            if (dwRet == 0)
                return null;

            return new AnPointPF(dwRet);
        }
        public AnRelazione AddRelazione(string csComm)
        {
            // A zero result gives null; otherwise the handle is wrapped in an AnRelazione.
            int dwRet = iSurveyAddRelazione(m_hSurvey, csComm);
            if (dwRet == 0)
                return null;

            return new AnRelazione(dwRet);
        }
        public AnCommento AddCommento(string csComm)
        {
            // A zero result gives null; otherwise the handle is wrapped in an AnCommento.
            int dwRet = iSurveyAddCommento(m_hSurvey, csComm);
            if (dwRet == 0)
                return null;

            return new AnCommento(dwRet);
        }
        public AnAllineamento AddAllineamento(string csName, string csAllineamento, string csComm, double dCorrAng)
        {
            // Name, alignment text, comment and angle correction are passed in native order. A
            // zero result gives null.
            int dwRet = iSurveyAddAllineamento(m_hSurvey, csName, csAllineamento, csComm, dCorrAng);
            if (dwRet == 0)
                return null;
            return new AnAllineamento(dwRet);
        }

        public bool FindParticella(string csName, out AnParticella cPart)
        {
            cPart = null;

            // Null or empty names are rejected before the library is called, so cPart stays null
            // and false is returned.
            if (string.IsNullOrEmpty(csName))
                return false;

            int dwRet = iFindParticella(m_hSurvey, csName);
            if (dwRet == 0)
                return false;

            // A non-zero native result is the particella handle, and it is wrapped before
            // returning true.
            cPart = new AnParticella(dwRet);
            return true;
        }
        #endregion
    }
}
