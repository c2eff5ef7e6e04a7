using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace QuariTor
{
    /// <summary>
    /// Costanti del motore Melbelix.
    /// </summary>
    public static class Melbelix
    {
        public const double kPi = 3.141592653589793;

        #region Importazione Esportazione

        /// <summary>PREGEO Legge il file xml da pregeo. Importa o esporta il xml di pregeo</summary>
        public const int ePregeo = 1;
        /// <summary>Importa o esporta il xml di pregeo</summary>
        public const int ePregeoEMP = 2;
        /// <summary>Legge il file prp da pregeo. Importa o esporta il prp di pregeo</summary>
        public const int ePregeoPRP = 3;
        /// <summary>Importa o esporta Pregeo Libero</summary>
        public const int ePregeoLib = 4;
        /// <summary>Importa o esporta dal registratore di precisione LW40 della SIAL</summary>
        public const int eLw300 = 5;
        /// <summary>Importa o esporta una lista di coord da file di testo</summary>
        public const int eCoordXYZ = 6;
        /// <summary>Importa o esporta dottore GPS</summary>
        public const int eWGS84d = 7;
        /// <summary>Importa o esporta file emp. Solo libreria PistaEngine</summary>
        public const int eEmp = 8;
        /// <summary>Importa o esporta pregeo 3 formato SPC</summary>
        public const int ePregeo3SPC = 9;
        /// <summary>Importa o esporta pregeo 5.1 formato FTP</summary>
        public const int ePregeo51FTP = 10;
        /// <summary>Importa o esporta pregeo M31 formato f1</summary>
        public const int ePregeoM31F1 = 11;
        /// <summary>Esporta pregeo nuova vendita</summary>
        public const int ePregeoSupport = 12;

        /// <summary>Formato numerico dati: 0.00</summary>
        public const int dNormal = 1;
        /// <summary>Formato numerico dati: 0.0000</summary>
        public const int dEstratto = 2;
        /// <summary>Formato numerico dati: 0.000</summary>
        public const int dProposta = 3;
        #endregion

        #region Definizioni di poligonali

        /// <summary>Poligonale generica</summary>
        public const int ePoly = 0;
        /// <summary>Poligonale emp</summary>
        public const int eEmpLine = 1;
        /// <summary>Poligonale emp particella</summary>
        public const int eEmpParticella = 2;
        /// <summary>Poligonale emp fabbricato</summary>
        public const int eEmpFabbricato = 3;
        /// <summary>Poligonale emp fabbricato con annotazione</summary>
        public const int eEmpFabbricatoAnn = 4;
        /// <summary>Poligonale emp con precorsi databaseforo</summary>
        public const int eEmpForo = 5;
        /// <summary>Poligonale emp da elaborare particelle</summary>
        public const int ePrpParticella = 6;
        /// <summary>Poligonale emp da elaborare fabbricato</summary>
        public const int ePrpFabbricato = 7;
        /// <summary>Poligonale emp da elaborare fabbricato con garage</summary>
        public const int ePrpFabbricatoAnn = 8;
        public const int ePrpForo = 9;
        #endregion
        #region Costanti grafiche

        /// <summary>Colore Nero</summary>
        public const int CL_NERO = 0;
        /// <summary>Colore Rosso</summary>
        public const int CL_ROSSO = 1;
        /// <summary>Colore Verde</summary>
        public const int CL_VERDE = 3;
        /// <summary>Colore Punto</summary>
        public const int CL_PUNTO = 4;

        /// <summary>Linea continua</summary>
        public const int TL_CONTINUA = 0;
        /// <summary>Linea tratteggiata</summary>
        public const int TL_TRATTEGGIATO = 1;
        /// <summary>Linea punteggiata</summary>
        public const int TL_PUNTEGGIATO = 2;
        /// <summary>Linea vertice</summary>
        public const int TL_VERTICE = 3;
        /// <summary>Linea direzione</summary>
        public const int TL_DIREZIONE = 4;
        #endregion

        /// <summary>Entità grafica POLYLINE</summary>
        public const int CAD_ENT_POLYLINE = 104;


        #region Costanti survey per distinguere gli elementi del documento
        /// <summary>Root Survey</summary>
        public const int PELVIDOR_ROOT = 0;
        /// <summary>Survey</summary>
        public const int PELVIDOR_SURVEY = 1;
        /// <summary>StazioneCEL</summary>
        public const int PELVIDOR_STATION_CEL = 2;
        /// <summary>StazioneGPS</summary>
        public const int PELVIDOR_STATION_GPS = (1 << 2);
        /// <summary>PuntoCEL</summary>
        public const int PELVIDOR_POINT_CEL = (1 << 3);
        /// <summary>PuntoGPS</summary>
        public const int PELVIDOR_POINT_GPS = (1 << 4);
        /// <summary>Stazioni CEL e GPS</summary>
        public const int PELVIDOR_STATION_ALL = (1 << 5);
        /// <summary>Punti quadrettatura</summary>
        public const int PELVIDOR_POINT_SQ = (1 << 6);
        /// <summary>Stazioni link</summary>
        public const int PELVIDOR_STATION_CRD = (1 << 7);
        /// <summary>Poligonali</summary>
        public const int PELVIDOR_PLG = (1 << 8);
        /// <summary>Punti inclusi nelle Poligonali</summary>
        public const int PELVIDOR_POINT_PLG = (1 << 9);
        /// <summary>StazionePost facile</summary>
        public const int PELVIDOR_STATION_PF = (1 << 10);
        /// <summary>PuntoPost facile</summary>
        public const int PELVIDOR_POINT_PF = (1 << 11);
        /// <summary>Comento</summary>
        public const int PELVIDOR_COMMENTO = (1 << 12);
        /// <summary>Relazione</summary>
        public const int PELVIDOR_RELAZIONE = (1 << 13);

        /// <summary>Testo linee spezzate da Emp (punti E,S)</summary>
        public const int PELVIDOR_EMP_TEXT = (1 << 14);
        /// <summary>LInee spezzate da Emp (punti E,S)</summary>
        public const int PELVIDOR_EMP_LINE = (1 << 15);

        /// <summary>Poligonali</summary>
        public const int PELVIDOR_POLIGONALE = (1 << 16);
        #endregion

        #region Errori
        /// <summary>Completato Ok</summary>
        public const int eOk = 0;
        /// <summary>Completato con errore</summary>
        public const int eError = 1;
        /// <summary>Percorso Id chiave errato</summary>
        public const int eInvalidSubKey = 2;
        /// <summary>Id chiave non trovato</summary>
        public const int eKeyNotFound = 3;
        /// <summary>Memoria insufficiente</summary>
        public const int eOutOfMemory = 4;
        /// <summary>Parametro passato non valido</summary>
        public const int eInvalidValue = 5;
        /// <summary>Valore non trovato</summary>
        public const int eValueNotFound = 6;
        /// <summary>Id chiave già esistente</summary>
        public const int eKeyExists = 7;
        /// <summary>Id chiave aggiunto</summary>
        public const int eKeyAdded = 8;
        /// <summary>Accesso negato</summary>
        public const int eRegAccessDenied = 9;
        /// <summary>Errore chiave a chiave</summary>
        public const int eUnknownError = 11;
        /// <summary>Errore chiave a chiave</summary>
        public const int eInvalidInput = 12;
        /// <summary>Errore chiave a chiave</summary>
        public const int eFileOpenError = 13;
        /// <summary>Il punto esiste già</summary>
        public const int ePointExist = 14;
        /// <summary>La stazione esiste già</summary>
        public const int eStationExist = 15;
        /// <summary>La stazione non esiste</summary>
        public const int eStationNotExist = 16;
        #endregion

        #region Costanti options
        /// <summary>CriterioRadio Cel Stazione</summary>
        public const int eOpt_STAZ_RADIUS_CEL = 0;
        /// <summary>CriterioRadio Gps Stazione</summary>
        public const int eOpt_STAZ_RADIUS_GPS = 1;
        /// <summary>CriterioRadio Cel Punto</summary>
        public const int eOpt_POINT_RADIUS_CEL = 2;
        /// <summary>CriterioRadio Gps Punto</summary>
        public const int eOpt_POINT_RADIUS_GPS = 3;
        /// <summary>CriterioRadio Text Gps Stazione</summary>
        public const int eOpt_STAZ_HTEXT_GPS = 4;
        /// <summary>CriterioRadio Text Gps Punto</summary>
        public const int eOpt_POINT_HTEXT_GPS = 5;
        /// <summary>CriterioRadio Text Cel Stazione</summary>
        public const int eOpt_STAZ_HTEXT_CEL = 6;
        /// <summary>CriterioRadio Text Cel Punto</summary>
        public const int eOpt_POINT_HTEXT_CEL = 7;
        /// <summary>HText punti quadrettatura</summary>
        public const int eOpt_POINT_HTEXT_PQ = 8;
        /// <summary>HText PostFacile Punto</summary>
        public const int eOpt_POINT_HTEXT_PF = 9;
        /// <summary>Radio PostFacile Punto</summary>
        public const int eOpt_POINT_RADIUS_PF = 10;
        /// <summary>Stile Text Emp</summary>
        public const int eOpt_EMP_TEXT = 11;
        /// <summary>HText emp label</summary>
        public const int eOpt_EMP_HTEXT_LABEL = 12;

        public const int eOptRoto = 200;
        public const int eOptPianoQuotato = 201;
        public const int eOptQuota = 202;
        public const int eOptCaposaldo = 203;
        public const int eOptRotoVinc = 204;

        public const int PELVIDOR_ENGINE = 100;
        #endregion



        #region Motore di calcolo MELBELIX_JOBS.DLL
        /// <summary>
        /// Restitusce la versione del motore di calcolo.
        /// </summary>
        /// <returns></returns>
        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineGetVer", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int GetVer();

        [DllImport("melbelixjobs.dll", EntryPoint = "anEnginePolyMasterCreate", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iPolyMasterCreate();

        [DllImport("melbelixjobs.dll", EntryPoint = "anEnginePolyMasterCreateDiv", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iPolyMasterCreateDiv();

        [DllImport("melbelixjobs.dll", EntryPoint = "anEnginePolyMasterCreateFromPoly", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iPolyMasterCreateFromPoly(double dRadius, int nSide);

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineTriangleCoordAdd", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern void iTrianglePointAdd(double dX, double dY, double dZ);

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineTriangleCoordGet", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern void iTrianglePointGet(int nIndex, out double dX, out double dY, out double dZ);

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineTriangleInit", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern void iTriangleInit();

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineTriangleVtxCount", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iTriangleVtxCount();

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineTriangleGetItems", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iTriangleGetItems(int hHandle, int nIndex, out double p1X, out double p1Y, out double p1Z, out double p2X, out double p2Y, out double p2Z, out double p3X, out double p3Y, out double p3Z);

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineTriangleProcess", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iTriangleProcess(int hHandle);

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineDataStreamSet", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int DataStreamSet(int hHandle, int nFormat);

        /// <summary>
        /// Restitusce il numero di righe generate durante l`esportazione
        /// </summary>
        /// <returns></returns>
        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineDataStreamCount", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int DataStreamCount();

        /// <summary>
        /// Restitusce la riga numero nIndex generata durante l`esportazione
        /// </summary>
        /// <returns></returns>
        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineDataStreamGet", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iDataStreamGet(int nIndex, StringBuilder csData);

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineDataStreamReset", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int DataStreamReset();

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineDataStreamAdd", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int DataStreamAdd(string csData);

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineDataStreamProcess", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int DataStreamProcess(int hHandle);

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineDataStreamLoad", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int DataStreamLoad(int hHandle);

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineGetPointNear", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iGetPointNear(int hHandle, double dX, double dY, double dRange, StringBuilder csbName, out double dNX, out double dNY, out double bNZ);

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineGetPointNear3D", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iGetPointNear3D(int hHandle, [MarshalAs(UnmanagedType.LPWStr)] string csDiscard, double dX, double dY, double dZ, double dRange, StringBuilder csbName, out double dNX, out double dNY, out double bNZ);

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineGetNextName", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iGetNextName(int hHandle, [MarshalAs(UnmanagedType.LPWStr)] string csBase, [MarshalAs(UnmanagedType.LPWStr)] string csSuf, StringBuilder csbName);

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineCoordDicReset", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iEngineCoordDicReset(int hHandle);

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineCoordDicGet", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iEngineCoordDicGet(int hHandle, [MarshalAs(UnmanagedType.LPWStr)] string csName, out double dX, out double dY, out double dZ, out int nProcessed);

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineCoordDicSet", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iEngineCoordDicSet(int hHandle, int nType, [MarshalAs(UnmanagedType.LPWStr)] string csName, double dX, double dY, double dZ, int bUpdate);

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineCoordRotoSet", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern void iEngineCoordRotoSet(int hHandle, [MarshalAs(UnmanagedType.LPWStr)] string csName1, double dX1, double dY1, [MarshalAs(UnmanagedType.LPWStr)] string csName2, double dX2, double dY2);

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineCoordDicSetProcessed", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iEngineCoordDicSetProcessed(int hHandle, [MarshalAs(UnmanagedType.LPWStr)] string csName, int nMode);

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineCoordAt", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int CoordAt(int hHandle, int nIndex);

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineCoordDicCount", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int CoordDicCount(int hHandle);

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineSetHightPrecision", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern void iEngineSetHightPrecision(int nVal);

        /// <summary>
        /// Esporta i dati dell'arco preceeentemente elaboraati dall`Engile
        /// </summary>
        /// <param name="hHandle">Handle dell'engine utilizzato per l'esportazione</param>
        /// <param name="csFileName">Nome del file da salvare</param>
        /// <param name="nFormat">Formato numerico nDimNORMAL, nDimESTRATTO</param>
        /// <returns>0=Ok; !=0 Errore</returns>
        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineExport", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int EngineExport(int hHandle, [MarshalAs(UnmanagedType.LPWStr)] string csFileName, int nFormat);

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineStream", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int EngineStream(int hHandle, int nFormat);

        /// <summary>Creazione dell'enggine</summary>
        /// <returns>ptr all'engine</returns>
        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineCreate", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iEngineCreate();

        /// <summary>
        /// Rilascio dell'engine
        /// </summary>
        /// <param name="hHandle"></param>
        /// <returns></returns>
        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineRelease", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int EngineRelease(int hHandle);

        /// <summary>
        /// Import dati da file esterni
        /// </summary>
        /// <param name="hHandle">Harome del motore</param>
        /// <param name="szFileName">Nome del filke da importare</param>
        /// <param name="nFormat">Atesso del form da importare</param>
        /// <returns></returns>
        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineImportPregeo", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int EngineImport(int hHandle, string szFileName, int nFormat);


        /// <summary>Processa le misure presenti nell`engines</summary>
        /// <param name="hHandle">Handle dell'engine</param>
        /// <param name="hHandleHost">Parent Engine in caso di annidamenti di engine</param>
        /// <returns></returns>
        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineProcess", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int EngineProcess(int hHandle, int hHandleHost);

        /// <summary>
        /// Aggiorna le coordinate da un file esterno
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="szFileName"></param>
        /// <returns></returns>
        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineUpdateCoordFromFile", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int EngineUpdateCoordFromFile(int hHandle, string szFileName);

        /// <summary>
        /// Fix idel rilievo Leica
        /// </summary>
        /// <param name="hHandle"></param>
        /// <returns></returns>
        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineLeicaFixGpsSurvey", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int LeicaFixGpsSurvey(int hHandle);

        #region Funzioni di Gestione MISURE (CEL+GPS)

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineGetErrorStatus", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int GetErrorStatus(int hHandle);

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineGetErrorCount", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int GetErrorCount(int hHandle);

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineGetErrorAt", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern void iGetErrorAt(int hHandle, int nIndex, StringBuilder csError);

        /// <summary>
        /// Crea un dato celerimetro
        /// </summary>
        /// <param name="csStazione"></param>
        /// <param name="dX"></param>
        /// <param name="dY"></param>
        /// <param name="dZ"></param>
        /// <param name="dAngOriz"></param>
        /// <param name="dDist"></param>
        /// <param name="dAngVert"></param>
        /// <returns></returns>
        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineMeasureCEL", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iEngineMeasureCEL(int hHandle, [MarshalAs(UnmanagedType.LPWStr)] string csStazione, double dX, double dY, double dZ, out double dAngOriz, out double dDist, out double dAngVert);

        /// <summary>
        /// Crea una dato celerimetro
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="csStazione"></param>
        /// <param name="dX"></param>
        /// <param name="dY"></param>
        /// <param name="dZ"></param>
        /// <param name="csStazOrient"></param>
        /// <param name="dHStrum"></param>
        /// <returns></returns>
        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineCreateStazCEL", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iEngineCreateStazCEL(int hHandle, [MarshalAs(UnmanagedType.LPWStr)] string csStazione, double dX, double dY, double dZ, [MarshalAs(UnmanagedType.LPWStr)] string csStazOrient, double dHStrum);

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineMoveStation", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iEngineMoveStation(int hHandle, int nType, [MarshalAs(UnmanagedType.LPWStr)] string csStazione, double dX, double dY, double dZ);

        /// <summary>
        /// Crea stazine GPS utilizzando i punti di orientamento di una stazione CELL
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="hHandleCel"></param>
        /// <param name="hHandleGPS"></param>
        /// <returns></returns>
        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineCreateStazGPSFromCelerim", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iEngineCreateStazGPSFromCelerim(int hHandle, int hHandleCel, int hHandleGPS);

        /// <summary>
        /// Crea un dato GPS
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="hStazioneGPS"></param>
        /// <param name="csPunto"></param>
        /// <param name="dX"></param>
        /// <param name="dY"></param>
        /// <param name="dZ"></param>
        /// <returns></returns>
        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineMeasureGPS", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iEngineMeasureGPS(int hHandle, int hStazioneGPS, [MarshalAs(UnmanagedType.LPWStr)] string csPunto, double dX, double dY, double dZ);

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineMeasureGPSGet", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iEngineMeasureGPSGet(int hHandle, int hStazioneGPS, double dInX, double dInY, double dInZ, out double dX, out double dY, out double dZ);
        #endregion
        #region Funzioni di ricerca

        /// <summary>
        /// Restitusce la distanza tra due punti nel motore
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="csPoint1"></param>
        /// <param name="csPoint2"></param>
        /// <param name="dDist"></param>
        /// <returns></returns>
        [DllImport("melbelixjobs.dll", EntryPoint = "anEnginePointGetDist2D", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int PointGetDist2D(int hHandle, string csPoint1, string csPoint2, out double dDist);
        #endregion

        #region Opzioni
        /// <summary>
        /// Set di opzioni per effettuae i calcoli
        /// nOpt	=	Opzione da settare
        /// nVal	=	Valore opzione
        /// </summary>
        /// <returns></returns>
        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineOptSet", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int OptSet(int hHandle, int nOpt, double nVal);

        /// <summary>
        /// Set di opzioni per effettuae i calcoli nOpt = Opzione da settare csVal = Valore opzione
        /// </summary>
        /// <returns></returns>
        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineOptSetString", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int OptSetString(int hHandle, int nOpt, [MarshalAs(UnmanagedType.LPWStr)] string csVal);

        /// <summary>
        /// Get di opzioni per controllare i calcoli
        /// nOpt	=	Opzione da getre
        /// dVal	=	Valore opzione
        /// </summary>
        /// <returns></returns>
        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineOptGet", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iOptGet(int hHandle, int nOpt, out double dVal);

        /// <summary>
        /// Get di opzioni per effettuae i calcoli nOpt = Opzione da settare csVal = Valore opzione
        /// </summary>
        /// <returns></returns>
        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineOptGetString", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iOptGetString(int hHandle, int nOpt, StringBuilder csVal);
        #endregion


        #region Funzioni do-ut-des con affinendo

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineAffineIsActive", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int AffineIsActive(int hHandle);

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineAffineReset", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern void AffineReset(int hHandle);

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineAffineSetActive", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern void AffineSetActive(int hHandle, int nVal);

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineAffineAdd2", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern void AffineAdd2(int hHandle, double dFromX1, double dFromY1, double dToX1, double dToY1, double dFromX2, double dFromY2, double dToX2, double dToY2);

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineAffineAdd", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iAffineSet(int hHandle, int nIndex, string csStart, double dFromX1, double dFromY1, string csDest, double dToX1, double dToY1);

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineAffineCount", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int AffineCount(int hHandle);

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineAffineGetAt", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iAffineGetAt(int hHandle, int nIndex, StringBuilder csStart, out double dFromX1, out double dFromY1, StringBuilder csDest, out double dToX1, out double dToY1);

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineAffineUpdate", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int AffineUpdate(int hHandle);

        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineGetSurvey", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int iGetSurvey(int hHandle);

        #endregion

        #region Funzioni per le statistiche di poligonazione

        /// <summary>
        /// Restitusce il numero di Pregeo di errori trovati
        /// </summary>
        /// <param name="hHandle"></param>
        /// <returns></returns>
        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineLibErrGetCount", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int LibErrGetCount(int hHandle);

        /// <summary>
        /// Processamento statistiche
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="nMode"></param>
        /// <returns></returns>
        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineLibErrProcess", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int LibErrProcess(int hHandle, int nMode);

        /// <summary>
        /// Restitusce errore Pregeo specificato
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="nIndex"></param>
        /// <param name="cs1"></param>
        /// <param name="cs2"></param>
        /// <param name="cs3"></param>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <param name="Z"></param>
        /// <returns></returns>
        [DllImport("melbelixjobs.dll", EntryPoint = "anEngineLibErrGet", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        extern static int iLibErrGet(int hHandle, int nIndex, StringBuilder cs1, StringBuilder cs2, StringBuilder cs3, out double X, out double Y, out double Z);
        #endregion

        #region Host e Cad

        [DllImport("melbelixjobs.dll", EntryPoint = "AnHostCreate", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int HostCreate(IntPtr hWnd, string csPath);

        [DllImport("melbelixjobs.dll", EntryPoint = "AnHostRelease", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern void HostRelease(int hHost);

        [DllImport("melbelixjobs.dll", EntryPoint = "anHostGetCad", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int HostGetCad(int hHost);

        [DllImport("melbelixjobs.dll", EntryPoint = "anCadGetRaster", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int CadGetRaster(int hHandleCad);

        [DllImport("melbelixjobs.dll", EntryPoint = "anCadZoomExtend", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern void CadZoomExtent(int hCad);

        [DllImport("melbelixjobs.dll", EntryPoint = "anCadZoom", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern void iCadZoom(int hCad, double dVal);

        [DllImport("melbelixjobs.dll", EntryPoint = "anCadResize", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int CadResize(int hHandleCad, int nW, int nH);

        [DllImport("melbelixjobs.dll", EntryPoint = "anRasterPan", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern int RasterPan(int hHandleRaster, int x1, int y1, int x2, int y2);

        [DllImport("melbelixjobs.dll", EntryPoint = "anRasterZoom", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern void RasterZoom(int hHandleRaster, double dFactor);
        #endregion

        #endregion

        #region Funzioni di utilità MELBELIX_JOBS.DLL
        public static int LibErrGet(int hHandle, int i, out AnError cErr)
        {
            StringBuilder S1 = new StringBuilder(255);
            StringBuilder S2 = new StringBuilder(255);
            StringBuilder S3 = new StringBuilder(255);
            cErr = new AnError();

            double V1;
            double V2;
            double V3;
            int nRet = iLibErrGet(hHandle, i, S1, S2, S3, out V1, out V2, out V3);

            cErr.S1 = S1.ToString();
            cErr.S2 = S2.ToString();
            cErr.S3 = S3.ToString();
            cErr.V1 = V1;
            cErr.V2 = V2;
            cErr.V3 = V3;

            return nRet;
        }

        public static int LibErrGet(int hHandle, int i, out string csVal1, out string csVal2, out string csVal3, out double dX, out double dY, out double dZ)
        {
            StringBuilder S1 = new StringBuilder(255);
            StringBuilder S2 = new StringBuilder(255);
            StringBuilder S3 = new StringBuilder(255);


            int nRet = iLibErrGet(hHandle, i, S1, S2, S3, out dX, out dY, out dZ);

            csVal1 = S1.ToString();
            csVal2 = S2.ToString();
            csVal3 = S3.ToString();
            return nRet;
        }

        public static AnSurvey GetSurvey(int hHandle)
        {
            AnSurvey cSurvey = new AnSurvey();
            cSurvey.SetEngine(hHandle);

            return cSurvey;
        }

        public static bool OptGetString(int hHandle, int nOpt, out string csVal)
        {
            StringBuilder sb = new StringBuilder(255);
            int nRes = iOptGetString(hHandle, nOpt, sb);
            csVal = sb.ToString();
            if (nRes == AnError.eFALSE)
                return false;

            return true;
        }

        public static bool OptGet(int hHandle, int nOpt, out double dVal)
        {
            if (iOptGet(hHandle, nOpt, out dVal) == AnError.eFALSE)
                return false;

            return true;
        }

        public static int EngineCreate()
        {
            return iEngineCreate();
        }

        public static void CoordDicReset(int hHandle)
        {
            iEngineCoordDicReset(hHandle);
        }

        public static void VertexBufferAdd(AnPoint3d cPoint)
        {
            iTrianglePointAdd(cPoint.X, cPoint.Y, cPoint.Z);
        }

        public static void VertexBufferAdd(AnCoord cPoint)
        {
            iTrianglePointAdd(cPoint.X, cPoint.Y, cPoint.Z);
        }

        public static void VertexBufferInit()
        {
            iTriangleInit();
        }

        public static int VertexBufferCount()
        {
            return iTriangleVtxCount();
        }

        public static int TriangleGetItems(int hHandle, List<AnPoint3d> cTriangles)
        {
            cTriangles.Clear();

            int nPts = iTriangleProcess(hHandle) * 3;

            if (nPts == 0) return 0;
            for (int i = 0; i < nPts; i += 2, i += 1)
            {
                AnPoint3d cP1 = new AnPoint3d();
                AnPoint3d cP2 = new AnPoint3d();
                AnPoint3d cP3 = new AnPoint3d();

                iTriangleGetItems(hHandle, i, out cP1.X, out cP1.Y, out cP1.Z, out cP2.X, out cP2.Y, out cP2.Z, out cP3.X, out cP3.Y, out cP3.Z);

                cTriangles.Add(cP1);
                cTriangles.Add(cP2);
                cTriangles.Add(cP3);
            }

            return nPts;
        }

        public static void VertexGetPoint(int nIndex, AnPoint3d cPoint)
        {
            iTrianglePointGet(nIndex, out cPoint.X, out cPoint.Y, out cPoint.Z);
        }

        public static void VertexGetPoints(List<AnPoint3d> cPoints)
        {
            int nPts = VertexBufferCount();
            for (int i = 0; i < nPts; i++)
            {
                double nX, nY, nZ;
                iTrianglePointGet(i, out nX, out nY, out nZ);
                cPoints.Add(new AnPoint3d(nX, nY, nZ));
            }
        }

        public static int AffineGetAt(int hHandle, int nIndex, out string csStart, AnPoint2d cStartPoint, out string csDest, AnPoint2d cToPoint)
        {
            csStart = string.Empty;
            csDest = string.Empty;

            StringBuilder Sb1 = new StringBuilder(50), Sb2 = new StringBuilder(50);

            if (iAffineGetAt(hHandle, nIndex, Sb1, out cStartPoint.X, out cStartPoint.Y, Sb2, out cToPoint.X, out cToPoint.Y) == AnError.eFALSE)
                return AnError.eFALSE;

            csStart = Sb1.ToString();
            csDest = Sb2.ToString();
            return AnError.eTRUE;
        }

        public static int AffineSet(int hHandle, int nIndex, string csStart, AnPoint2d cStartPoint, string csDest, AnPoint2d cToPoint)
        {
            return iAffineSet(hHandle, nIndex, csStart, cStartPoint.X, cStartPoint.Y, csDest, cToPoint.X, cToPoint.Y);
        }

        public static int CoordDicSetProcessed(int hHandle, string csName, int nMode)
        {
            return iEngineCoordDicSetProcessed(hHandle, csName, nMode);
        }

        public static void CoordRotoSet(int hHandle, string csName1, double dX1, double dY1, string csName2, double dX2, double dY2)
        {
            iEngineCoordRotoSet(hHandle, csName1, dX1, dY1, csName2, dX2, dY2);
        }

        public static int CoordDicSet(int hHandle, int nType, string csName, double dX, double dY, double dZ, bool bUpdate)
        {
            return iEngineCoordDicSet(hHandle, nType, csName, dX, dY, dZ, bUpdate ? 1 : 0);
        }

        /// <summary>
        /// Restituisce la stringa di errore, per avere tutti gli errori Engine.IsErrorOccurred 
        /// </summary>
        /// <param name="hHandle">Handle del motore</param>
        /// <param name="nIndex">Numero dell`errore</param>
        /// <param name="csError">Stringa di errore</param>
        public static void GetErrorAt(int hHandle, int nIndex, out string csError)
        {

            StringBuilder sb = new StringBuilder(PELVIDOR_PLG);
            iGetErrorAt(hHandle, nIndex, sb);
            csError = sb.ToString();

        }

        /// <summary>
        /// Restituisce le coordinate cart salvati nel motore.
        /// </summary>
        /// <param name="hHandle">Handle parser</param>
        /// <param name="csName">Indirizzo dato da estrarre</param>
        /// <param name="dX">Coordinata X</param>
        /// <param name="dY">Coordinata Y</param>
        /// <param name="dZ">Coordinata Z</param>
        /// <returns>true=Dato trovato; false=Dato non trovato</returns>
        public static bool CoordDicGet(int hHandle, string csName, out double dX, out double dY, out double dZ, out int nProcessed)
        {
            if (iEngineCoordDicGet(hHandle, csName, out dX, out dY, out dZ, out nProcessed) == AnError.eFALSE)
                return false;

            return true;
        }

        /// <summary>
        /// Restituisce le coordinate cart salvati nel motore.
        /// </summary>
        /// <param name="hHandle">Handle parser</param>
        /// <param name="csName">Indirizzo dato da estrarre</param>
        /// <param name="cPoint">Coordinate estratte</param>
        /// <returns>true=Dato trovato; false=Dato non trovato</returns>

        public static bool CoordDicGet(int hHandle, string csName, AnPoint3d cPoint)
        {
            int nProcessed = 0;
            if (iEngineCoordDicGet(hHandle, csName, out cPoint.X, out cPoint.Y, out cPoint.Z, out nProcessed) == AnError.eFALSE)
                return false;

            return true;
        }

        public static int MeasureGPS(int hHandle, AnStationGPS cStazioneGPS, string csPunto, double dX, double dY, double dZ)
        {
            if (iEngineMeasureGPS(hHandle, cStazioneGPS.Handle, csPunto, dX, dY, dZ) == AnError.eFALSE)
                return AnError.eTRUE;

            return AnError.eFALSE;
        }

        public static int MeasureGPSGet(int hHandle, AnStationGPS cStazioneGPS, double dXin, double dYin, double dZin, out double dX, out double dY, out double dZ)
        {
            if (iEngineMeasureGPSGet(hHandle, cStazioneGPS.Handle, dXin, dYin, dZin, out dX, out dY, out dZ) == AnError.eFALSE)
                return AnError.eTRUE;

            return AnError.eFALSE;
        }

        /// <summary>
        /// Restituisce le coordinate salvate nel motore.
        /// </summary>
        /// <param name="hHandle">Handle parser</param>
        /// <param name="cList">Lista dati</param>

        public static void GetCoords(int hHandle, List<AnCoord> cList)
        {
            cList.Clear();
            int nPts = QuariTor.Melbelix.CoordDicCount(hHandle);
            for (int i = 0; i < nPts; i++)
            {
                AnCoord cPt1 = new AnCoord(QuariTor.Melbelix.CoordAt(hHandle, i));
                cList.Add(cPt1);
            }
        }

        /// <summary>
        /// Restitusce riga della stamapa
        /// </summary>
        /// <param name="nIndex">Index rig</param>
        /// <param name="csData">Restituisce la stringa</param>
        /// <returns>true=Dato trovato; false=Dato non trovato</returns>

        public static bool DataStreamGet(int nIndex, out string csData)
        {
            csData = string.Empty;
            StringBuilder sb = new StringBuilder(PELVIDOR_PLG);
            if (iDataStreamGet(nIndex, sb) == AnError.eFALSE)
                return false;

            csData = sb.ToString();
            return true;
        }

        /// <summary>
        /// Restituisce il punto da engine in prossimità delle coordinate dX, dY.
        /// </summary>
        /// <param name="hHandle">Handle parser</param>
        /// <param name="dX">Coordinata X</param>
        /// <param name="dY">Coordinata Y</param>
        /// <param name="dRange">Raggio di estrazione</param>
        /// <param name="csName">Nome punto estratto</param>
        /// <param name="dNX">Coordinata X punto estratto</param>
        /// <param name="dNY">Coordinata Y punto estratto</param>
        /// <param name="dNZ">Quota Z punto estratto</param>
        /// <returns>true=successo; false=fallito</returns>
        public static bool GetPointNear(int hHandle, double dX, double dY, double dRange, out string csName, out double dNX, out double dNY, out double dNZ)
        {
            csName = string.Empty;
            StringBuilder sb = new StringBuilder(PELVIDOR_PLG);
            int nRes = iGetPointNear(hHandle, dX, dY, dRange, sb, out dNX, out dNY, out dNZ);
            csName = sb.ToString();

            if (nRes != AnError.eTRUE)
                return false;

            return true;
        }

        /// <summary>
        /// Restituisce il punto da engine in prossimità delle coordinate dX, dY, dZ.
        /// </summary>
        /// <param name="hHandle">Handle parser</param>
        /// <param name="csDiscard">Punti da scartare</param>
        /// <param name="dX">Coordinata X</param>
        /// <param name="dY">Coordinata Y</param>
        /// <param name="dZ">Coordinata Z</param>
        /// <param name="dRange">Raggio di estrazione</param>
        /// <param name="csName">Nome punto estratto</param>
        /// <param name="dNX">Coordinata X punto estratto</param>
        /// <param name="dNY">Coordinata Y punto estratto</param>
        /// <param name="dNZ">Quota Z punto estratto</param>
        /// <returns></returns>
        public static bool GetPointNear3D(int hHandle, string csDiscard, double dX, double dY, double dZ, double dRange, out string csName, out double dNX, out double dNY, out double dNZ)
        {
            csName = string.Empty;
            StringBuilder sb = new StringBuilder(PELVIDOR_PLG);
            int nRes = iGetPointNear3D(hHandle, csDiscard, dX, dY, dZ, dRange, sb, out dNX, out dNY, out dNZ);
            csName = sb.ToString();

            if (nRes != AnError.eTRUE)
                return false;

            return true;
        }

        /// <summary>
        /// Restituisce il profissimo nome del punto
        /// </summary>
        /// <param name="hHandle">Handle parser</param>
        /// <param name="csBase">Stringa iniziale per AAA###, passandola come parametro aggiungo ### avanti incrementandolo di uno, ex AAA001 - AAA999</param>
        /// <param name="csSuf">Stringa iniziale per ##ABC , passandola come parametro aggiungo ## indietro incrementandolo di uno, ex 01ABC - 99ABC</param>
        /// <param name="csName">Nome punto estratto</param>
        /// <returns>true=Dato trovato; false=Dato non trovato</returns>
        public static bool GetNextName(int hHandle, string csBase, string csSuf, out string csName)
        {
            csName = string.Empty;
            StringBuilder sb = new StringBuilder(50);
            if (iGetNextName(hHandle, csBase, csSuf, sb) == AnError.eFALSE)
                return false;

            csName = sb.ToString();
            return true;
        }

        /// <summary>
        /// Restituisce il punto da engine in prossimità delle coordinate cPoint2d.
        /// </summary>
        /// <param name="hHandle">Handle parser</param>
        /// <param name="cPoint2d">Coordinate</param>
        /// <param name="dRange">Raggio di estrazione</param>
        /// <param name="csName">Nome punto estratto</param>
        /// <param name="dPointOut">Restituisce le coordinate trovate </param>
        /// <returns>true=successo; false=fallito</returns>
        public static bool GetPointNear(int hHandle, AnPoint2d cPoint2d, double dRange, out string csName, AnPoint2d dPointOut)
        {
            dPointOut.X = 0.0;
            dPointOut.Y = 0.0;
            double nNZ = 0.0;
            return GetPointNear(hHandle, cPoint2d.X, cPoint2d.Y, dRange, out csName, out dPointOut.X, out dPointOut.Y, out nNZ);
        }

        /// <summary>
        /// Crea una dato celerimetro
        /// </summary>
        /// <param name="csStazione"></param>
        /// <param name="dX"></param>
        /// <param name="dY"></param>
        /// <param name="dZ"></param>
        /// <param name="dAngOriz"></param>
        /// <param name="dDist"></param>
        /// <param name="dAngVert"></param>
        /// <returns></returns>
        public static bool CelMeasure(int hHandle, string csStazione, double dX, double dY, double dZ, out double dAngOriz, out double dDist, out double dAngVert)
        {
            if (iEngineMeasureCEL(hHandle, csStazione, dX, dY, dZ, out dAngOriz, out dDist, out dAngVert) == AnError.eFALSE)
                return true;

            return false;

        }

        public static int CelCreateStaz(int hHandle, string csStazione, double dX, double dY, double dZ, string csStazToOrient, double dHStrum)
        {
            return iEngineCreateStazCEL(hHandle, csStazione, dX, dY, dZ, csStazToOrient, dHStrum);
        }

        public static int MoveStation(int hHandle, int nType, string csStazione, double dX, double dY, double dZ)
        {
            return iEngineMoveStation(hHandle, nType, csStazione, dX, dY, dZ);
        }

        public static int CreateStazGPSFromCEL(int hHandle, AnStationCel cStazCel, AnStationGPS cStazioneGps)
        {
            return iEngineCreateStazGPSFromCelerim(hHandle, cStazCel.Handle, cStazioneGps.Handle);
        }

        public static FrPolygon FrPolygonCreate(int hHandle, AnPolygon anPolygon)
        {
            if (anPolygon == null)
                return null;

            List<AnPolygonVertex> cVtx = new List<AnPolygonVertex>();
            anPolygon.GetItems(cVtx);
            VertexBufferInit();
            foreach (AnPolygonVertex cVertex in cVtx)
            {
                AnPoint3d cPoint = new AnPoint3d();
                if (!CoordDicGet(hHandle, cVertex.Name, cPoint))
                    return null;

                VertexBufferAdd(cPoint);
            }
            //Crea il poligono dalla lista dei vertici caricati in precedenza
            int hPoly = iPolyMasterCreate();
            if (hPoly == QuariTor.AnError.eFALSE)
                return null;

            return new FrPolygon(hPoly);
        }

        public static FrPolygon FrPolygonCreateDiv(int hHandle, AnPolygon anPolygon)
        {
            List<AnPolygonVertex> cVtx = new List<AnPolygonVertex>();
            anPolygon.GetItems(cVtx);
            VertexBufferInit();
            foreach (AnPolygonVertex cVertex in cVtx)
            {
                AnPoint3d cPoint = new AnPoint3d();
                if (!CoordDicGet(hHandle, cVertex.Name, cPoint))
                    return null;

                VertexBufferAdd(cPoint);
            }
            //Crea il poligono dalla lista dei vertici caricati in precedenza
            int hPoly = iPolyMasterCreateDiv();
            if (hPoly == QuariTor.AnError.eFALSE)
                return null;

            return new FrPolygon(hPoly);
        }

        public static FrPolygon FrPolygonCreateDivByCoords(int hHandle, List<AnPoint3d> cPoints)
        {
            VertexBufferInit();
            foreach (AnPoint3d cPoint in cPoints)
            {
                VertexBufferAdd(cPoint);
            }
            //Crea il poligono dalla lista dei vertici caricati in precedenza
            int hPoly = iPolyMasterCreateDiv();
            if (hPoly == QuariTor.AnError.eFALSE)
                return null;

            return new FrPolygon(hPoly);
        }

        public static FrPolygon FrPolygonCreate()
        {
            //Crea il poligono dalla lista dei vertici caricati in precedenza
            int hPoly = iPolyMasterCreate();
            if (hPoly == QuariTor.AnError.eFALSE)
                return null;

            return new FrPolygon(hPoly);
        }

        /// <summary>
        /// Trasforma una renderizzazione in un poligono in formato particella o foro
        /// </summary>
        /// <param name="cFrPoly"></param>
        /// <param name="cPolys"></param>
        /// <returns></returns>
        internal static int FrPolygonBuild(int hEngine, string csPartMadre, AnSurvey cSurvey, FrPolygon cFrPoly, int nType, List<AnPolygon> cPolys)
        {
            if (cFrPoly == null)
                return 0;

            //Fori e loop
            int nLoops = cFrPoly.LoopCount();
            for (int i = 0; i < nLoops; ++i)
            {
                AnPolygon cPolygon = cSurvey.AddPolygon(string.Empty, nType);
                cPolys.Add(cPolygon);
                cPolygon.Name = "FrPoly" + (i + 1).ToString();
                cPolygon.Type = ePoly;


                FrPolygon cPolyLoop = cFrPoly.GetLoop(i);
                if (cPolyLoop != null)
                {
                    //E' un foro
                    if (cPolyLoop.IsHole())
                        cPolygon.Type = ePrpForo;

                    cPolyLoop.IsHole();

                    int nVtx = cPolyLoop.Count();
                    string csLastPrefix = string.Empty;
                    AnPoint2d cLastPoint = new AnPoint2d();

                    for (int j = 0; j < nVtx + 1; ++j)
                    {
                        AnPoint2d cPoint = new AnPoint2d();
                        if (j < nVtx)
                        {
                            cPolyLoop.GetAt(j, cPoint);
                        }
                        else
                        {
                            cPoint.X = cLastPoint.X;
                            cPoint.Y = cLastPoint.Y;
                        }


                        if (j == 0)
                        {
                            cLastPoint.X = cPoint.X;
                            cLastPoint.Y = cPoint.Y;
                        }



                        string csNameFound;
                        AnPoint2d cPtFounded = new AnPoint2d();
                        if (GetPointNear(hEngine, cPoint, 0.01, out csNameFound, cPtFounded))
                        {
                            if ((csNameFound.Contains(@"#") || csNameFound.Contains(@"*") || csNameFound.Contains(@"%")) == false)
                            {
                                if (csLastPrefix == @"%")
                                    cPolygon.AddVertex(csNameFound + @"*", 0, 0);
                                else
                                    cPolygon.AddVertex(csNameFound + @"*", 1, 0);

                                CoordDicSet(hEngine, nType, csNameFound + @"*", cPoint.X, cPoint.Y, 0.0, false);
                                csLastPrefix = @"*";

                            }
                            else if (csNameFound.Contains(@"#") && csLastPrefix == @"*")
                            {
                                cPolygon.AddVertex(csNameFound, 1, 0);
                                csLastPrefix = @"#";
                            }
                            else if (csNameFound.Contains(@"#"))
                            {
                                cPolygon.AddVertex(csNameFound, 0, 0);

                                csLastPrefix = @"#";
                            }
                            else if (csNameFound.Contains(@"%"))
                            {
                                cPolygon.AddVertex(csNameFound, 0, 0);
                                csLastPrefix = @"%";
                            }
                            else if (csNameFound.Contains(@"*") && csLastPrefix == @"%")
                            {
                                cPolygon.AddVertex(csNameFound, 0, 0);
                                csLastPrefix = @"#";
                            }
                            else if (csNameFound.Contains(@"*"))
                            {
                                cPolygon.AddVertex(csNameFound, 1, 0);
                                csLastPrefix = @"#";
                            }
                        }
                        else
                        {
                            string csName;
                            GetNextName(hEngine, @"1000", @"#", out csName);

                            CoordDicSet(hEngine, nType, csName, cPoint.X, cPoint.Y, 0.0, false);
                            if (csLastPrefix == @"*")
                            {
                                cPolygon.AddVertex(csName, 1, 0);
                                csLastPrefix = @"#";

                            }
                            else
                            {
                                cPolygon.AddVertex(csName, 0, 0);
                                csLastPrefix = @"#";
                            }

                        }
                    }
                    cPolygon.CalcAreaCatastale();
                    cPolygon.ParticellaMadre = csPartMadre;
                }
            }
            
            return nLoops;
        }

        internal static FrPolygon FrPolygonCreate(List<AnPoint3d> cCoords, double dRadius, bool bSide)
        {
            if (cCoords.Count < 2)
                return null;

            VertexBufferInit();
            foreach (AnPoint3d cCoord in cCoords)
            {
                VertexBufferAdd(cCoord);
            }

            int nRadius = QuariTor.Melbelix.iPolyMasterCreateFromPoly(dRadius, bSide ? 1 : 0);
            if (nRadius == QuariTor.AnError.eFALSE)
                return null;

            return new FrPolygon(nRadius);

        }
        #endregion

    }
}
