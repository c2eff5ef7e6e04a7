/*
 * Stand-in del motore nativo melbelixjobs.dll (non disponibile su questa macchina).
 * Esporta solo le funzioni che QuariTor raggiunge per aprire ed elaborare un libretto Pregeo
 * e rileggerne stazioni, punti, coordinate ed errori. Le stringhe sono UTF-16 come il
 * CharSet.Unicode dei DllImport di QuariTor.
 *
 * Righe del libretto lette (separatore '|'):
 *   1|stazione|altezza strumento|commento|
 *   2|punto|angolo orizzontale|angolo zenitale|distanza inclinata|altezza prisma|commento|
 * Le righe 0, 9 e gli altri tipi sono ignorati. Angoli in gradi centesimali, distanze in metri.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
#include <math.h>
#include <stdarg.h>

#define EXPORT __attribute__((visibility("default")))

typedef uint16_t wch;

/* codici di Melbelix.cs */
#define eOk 0
#define eError 1
#define eInvalidValue 5
#define eInvalidInput 12
#define eFileOpenError 13
#define ePregeo 1
#define ePregeoLib 4
#define PELVIDOR_STATION_CEL 2
#define PELVIDOR_STATION_ALL (1 << 5)
/* tipi di AN_TYPE (AnTypes.cs) */
#define ST_STATION_CEL 1

#define NAME_LEN 128
#define TEXT_LEN 255

enum { K_ENGINE = 1, K_SURVEY, K_STATION, K_POINT, K_COORD };

typedef struct { int nKind; int nOwner; } Obj;
typedef struct { Obj o; wch szName[NAME_LEN]; wch szCom[NAME_LEN]; double dAngOriz, dAngVert, dDist, dHPrisma; } Point;
typedef struct { Obj o; wch szName[NAME_LEN]; wch szCom[NAME_LEN]; double dHStrum; int *pPts; int nPts; } Station;
typedef struct { Obj o; wch szName[NAME_LEN]; double dX, dY, dZ; int nProcessed; } Coord;
typedef struct { Obj o; int *pStaz; int nStaz; } Survey;
typedef struct { Obj o; int hSurvey; int *pCoords; int nCoords; wch **ppErr; int nErr; } Engine;

/* tabella degli oggetti: handle = indice + 1 */
static Obj **g_ppObj;
static int g_nObj;
/* collezione corrente, riempita dall'ultima funzione di conteggio */
static int *g_pColl, *g_pCollType, g_nColl;

static void *Push(int **ppArr, int *pnCount, int nVal)
{
    *ppArr = realloc(*ppArr, sizeof(int) * (*pnCount + 1));
    (*ppArr)[(*pnCount)++] = nVal;
    return *ppArr;
}

static int NewObj(int nKind, size_t nSize, int nOwner)
{
    Obj *p = calloc(1, nSize);
    p->nKind = nKind;
    p->nOwner = nOwner;
    g_ppObj = realloc(g_ppObj, sizeof(Obj *) * (g_nObj + 1));
    g_ppObj[g_nObj++] = p;
    return g_nObj;
}

static void *Get(int h, int nKind)
{
    if (h <= 0 || h > g_nObj || g_ppObj[h - 1] == NULL || g_ppObj[h - 1]->nKind != nKind)
        return NULL;
    return g_ppObj[h - 1];
}

static void CollReset(void) { g_nColl = 0; }
static void CollAdd(int h, int nType)
{
    int n = g_nColl;
    Push(&g_pColl, &n, h);
    Push(&g_pCollType, &g_nColl, nType);
}

/* ---- stringhe UTF-16 ---- */
static size_t WLen(const wch *s) { size_t n = 0; while (s && s[n]) n++; return n; }
static int WEq(const wch *a, const wch *b) { while (*a && *a == *b) { a++; b++; } return *a == *b; }
static void WCopy(wch *pDst, const wch *pSrc, size_t nMax)
{
    size_t i = 0;
    for (; pSrc && pSrc[i] && i + 1 < nMax; i++) pDst[i] = pSrc[i];
    pDst[i] = 0;
}
/* da UTF-8 (byte non validi presi come Latin-1) a UTF-16 */
static void Utf8ToW(wch *pDst, const char *s, size_t nMax)
{
    size_t n = 0;
    const unsigned char *p = (const unsigned char *)s;
    while (*p && n + 1 < nMax) {
        unsigned c = *p;
        if (c >= 0xC2 && c < 0xE0 && (p[1] & 0xC0) == 0x80) { c = ((c & 0x1F) << 6) | (p[1] & 0x3F); p += 2; }
        else if (c >= 0xE0 && c < 0xF0 && (p[1] & 0xC0) == 0x80 && (p[2] & 0xC0) == 0x80) { c = ((c & 0x0F) << 12) | ((p[1] & 0x3F) << 6) | (p[2] & 0x3F); p += 3; }
        else p++;
        pDst[n++] = (wch)c;
    }
    pDst[n] = 0;
}
/* da UTF-16 a UTF-8, per il nome del file */
static char *WToUtf8(const wch *s)
{
    size_t n = WLen(s), j = 0;
    char *pOut = malloc(n * 4 + 1);
    for (size_t i = 0; i < n; i++) {
        unsigned c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n) { c = 0x10000 + ((c - 0xD800) << 10) + (s[i + 1] - 0xDC00); i++; }
        if (c < 0x80) pOut[j++] = (char)c;
        else if (c < 0x800) { pOut[j++] = (char)(0xC0 | (c >> 6)); pOut[j++] = (char)(0x80 | (c & 0x3F)); }
        else if (c < 0x10000) { pOut[j++] = (char)(0xE0 | (c >> 12)); pOut[j++] = (char)(0x80 | ((c >> 6) & 0x3F)); pOut[j++] = (char)(0x80 | (c & 0x3F)); }
        else { pOut[j++] = (char)(0xF0 | (c >> 18)); pOut[j++] = (char)(0x80 | ((c >> 12) & 0x3F)); pOut[j++] = (char)(0x80 | ((c >> 6) & 0x3F)); pOut[j++] = (char)(0x80 | (c & 0x3F)); }
    }
    pOut[j] = 0;
    return pOut;
}

static void AddError(Engine *pEng, const char *szFmt, ...)
{
    char szBuf[TEXT_LEN];
    va_list args;
    va_start(args, szFmt);
    vsnprintf(szBuf, sizeof szBuf, szFmt, args);
    va_end(args);
    wch *pErr = malloc(sizeof(wch) * TEXT_LEN);
    Utf8ToW(pErr, szBuf, TEXT_LEN);
    pEng->ppErr = realloc(pEng->ppErr, sizeof(wch *) * (pEng->nErr + 1));
    pEng->ppErr[pEng->nErr++] = pErr;
}

/* numero con '.' o ',' decimale, indipendente dalla locale; 0 se il campo non e' un numero */
static int ParseNum(const char *s, double *pdVal)
{
    double dSign = 1, dVal = 0, dDiv = 1;
    int nDigits = 0, bDec = 0;
    while (*s == ' ' || *s == '\t') s++;
    if (*s == '-' || *s == '+') { if (*s == '-') dSign = -1; s++; }
    for (; *s; s++) {
        if (*s >= '0' && *s <= '9') { dVal = dVal * 10 + (*s - '0'); if (bDec) dDiv *= 10; nDigits++; }
        else if ((*s == '.' || *s == ',') && !bDec) bDec = 1;
        else break;
    }
    while (*s == ' ' || *s == '\t' || *s == '\r') s++;
    if (nDigits == 0 || *s) return 0;
    *pdVal = dSign * dVal / dDiv;
    return 1;
}

static int Split(char *szLine, char **ppField, int nMax)
{
    int n = 0;
    ppField[n++] = szLine;
    for (char *p = szLine; *p && n < nMax; p++)
        if (*p == '|') { *p = 0; ppField[n++] = p + 1; }
    return n;
}

/* ---- motore ---- */
EXPORT int anEngineCreate(void)
{
    int h = NewObj(K_ENGINE, sizeof(Engine), 0);
    ((Engine *)Get(h, K_ENGINE))->hSurvey = NewObj(K_SURVEY, sizeof(Survey), h);
    return h;
}

static void FreeChildren(int hOwner)
{
    for (int i = 0; i < g_nObj; i++)
        if (g_ppObj[i] && g_ppObj[i]->nOwner == hOwner) {
            FreeChildren(i + 1);
            if (g_ppObj[i]->nKind == K_STATION) free(((Station *)g_ppObj[i])->pPts);
            if (g_ppObj[i]->nKind == K_SURVEY) free(((Survey *)g_ppObj[i])->pStaz);
            free(g_ppObj[i]);
            g_ppObj[i] = NULL;
        }
}

/* libera survey, stazioni, punti, coordinate ed errori del motore */
static void ClearEngine(Engine *pEng, int h)
{
    FreeChildren(h);
    pEng->hSurvey = NewObj(K_SURVEY, sizeof(Survey), h);
    pEng->nCoords = 0;
    for (int i = 0; i < pEng->nErr; i++) free(pEng->ppErr[i]);
    pEng->nErr = 0;
    CollReset();
}

EXPORT int anEngineRelease(int h)
{
    Engine *pEng = Get(h, K_ENGINE);
    if (!pEng) return eInvalidValue;
    ClearEngine(pEng, h);
    FreeChildren(h);
    free(pEng->pCoords);
    free(pEng->ppErr);
    free(pEng);
    g_ppObj[h - 1] = NULL;
    return eOk;
}

EXPORT int anEngineGetSurvey(int h)
{
    Engine *pEng = Get(h, K_ENGINE);
    return pEng ? pEng->hSurvey : 0;
}

EXPORT int anEngineImportPregeo(int h, const wch *szFileName, int nFormat)
{
    Engine *pEng = Get(h, K_ENGINE);
    if (!pEng) return eInvalidValue;
    ClearEngine(pEng, h);
    if (nFormat != ePregeo && nFormat != ePregeoLib) {
        AddError(pEng, "Formato %d non gestito", nFormat);
        return eInvalidValue;
    }
    char *szPath = WToUtf8(szFileName);
    FILE *pFile = fopen(szPath, "rb");
    if (!pFile) {
        AddError(pEng, "Impossibile aprire il file: %s", szPath);
        free(szPath);
        return eFileOpenError;
    }
    free(szPath);

    Survey *pSur = Get(pEng->hSurvey, K_SURVEY);
    Station *pStaz = NULL;
    int hStaz = 0, nLine = 0;
    char szLine[4096];
    while (fgets(szLine, sizeof szLine, pFile)) {
        char *ppF[16];
        nLine++;
        szLine[strcspn(szLine, "\r\n")] = 0;
        int nF = Split(szLine, ppF, 16);
        if (strcmp(ppF[0], "1") == 0) {
            double dH = 0;
            if (nF < 3 || !ParseNum(ppF[2], &dH)) { AddError(pEng, "Riga %d: stazione non valida", nLine); pStaz = NULL; continue; }
            hStaz = NewObj(K_STATION, sizeof(Station), pEng->hSurvey);
            pStaz = Get(hStaz, K_STATION);
            Utf8ToW(pStaz->szName, ppF[1], NAME_LEN);
            Utf8ToW(pStaz->szCom, nF > 3 ? ppF[3] : "", NAME_LEN);
            pStaz->dHStrum = dH;
            Push(&pSur->pStaz, &pSur->nStaz, hStaz);
        } else if (strcmp(ppF[0], "2") == 0) {
            double d[4] = { 0, 0, 0, 0 };
            int bOk = nF >= 6 && pStaz;
            for (int i = 0; bOk && i < 4; i++) bOk = ParseNum(ppF[2 + i], &d[i]);
            if (!bOk) { AddError(pEng, "Riga %d: punto non valido o senza stazione", nLine); continue; }
            int hPt = NewObj(K_POINT, sizeof(Point), hStaz);
            Point *pPt = Get(hPt, K_POINT);
            Utf8ToW(pPt->szName, ppF[1], NAME_LEN);
            Utf8ToW(pPt->szCom, nF > 6 ? ppF[6] : "", NAME_LEN);
            pPt->dAngOriz = d[0]; pPt->dAngVert = d[1]; pPt->dDist = d[2]; pPt->dHPrisma = d[3];
            Push(&pStaz->pPts, &pStaz->nPts, hPt);
        }
    }
    fclose(pFile);
    if (pSur->nStaz == 0) {
        AddError(pEng, "Nessuna stazione nel libretto (righe lette: %d)", nLine);
        return eInvalidInput;
    }
    return eOk;
}

static Coord *FindCoord(Engine *pEng, const wch *szName)
{
    for (int i = 0; i < pEng->nCoords; i++) {
        Coord *p = Get(pEng->pCoords[i], K_COORD);
        if (p && WEq(p->szName, szName)) return p;
    }
    return NULL;
}

static Coord *AddCoord(Engine *pEng, int h, const wch *szName, double dX, double dY, double dZ)
{
    int hC = NewObj(K_COORD, sizeof(Coord), h);
    Coord *p = Get(hC, K_COORD);
    WCopy(p->szName, szName, NAME_LEN);
    p->dX = dX; p->dY = dY; p->dZ = dZ; p->nProcessed = 1;
    Push(&pEng->pCoords, &pEng->nCoords, hC);
    return p;
}

/* calcola le coordinate: prima stazione in 0,0,0; le altre dalle coordinate gia' calcolate per il
   loro nome, orientate sul primo punto battuto che ha gia' coordinate */
EXPORT int anEngineProcess(int h, int hHost)
{
    Engine *pEng = Get(h, K_ENGINE);
    if (!pEng) return eInvalidValue;
    Survey *pSur = Get(pEng->hSurvey, K_SURVEY);
    int nRes = eOk;
    for (int i = 0; i < pEng->nCoords; i++) { free(g_ppObj[pEng->pCoords[i] - 1]); g_ppObj[pEng->pCoords[i] - 1] = NULL; }
    pEng->nCoords = 0;
    const double dGon = M_PI / 200.0;
    for (int i = 0; i < pSur->nStaz; i++) {
        Station *pS = Get(pSur->pStaz[i], K_STATION);
        char *szName = WToUtf8(pS->szName);
        Coord *pC = FindCoord(pEng, pS->szName);
        if (!pC) {
            if (i > 0) { AddError(pEng, "Stazione %s non collegata: posta in 0,0,0", szName); nRes = eError; }
            pC = AddCoord(pEng, h, pS->szName, 0, 0, 0);
        }
        double dXs = pC->dX, dYs = pC->dY, dZs = pC->dZ, dCorr = 0;
        int bOriented = (i == 0);
        for (int j = 0; j < pS->nPts && !bOriented; j++) {
            Point *pP = Get(pS->pPts[j], K_POINT);
            Coord *pK = FindCoord(pEng, pP->szName);
            if (pK && pK != pC && (pK->dX != dXs || pK->dY != dYs)) {
                double dAz = atan2(pK->dX - dXs, pK->dY - dYs) / dGon;
                dCorr = dAz - pP->dAngOriz;
                bOriented = 1;
            }
        }
        if (!bOriented) { AddError(pEng, "Stazione %s: nessun punto noto per l'orientamento", szName); nRes = eError; }
        free(szName);
        for (int j = 0; j < pS->nPts; j++) {
            Point *pP = Get(pS->pPts[j], K_POINT);
            if (FindCoord(pEng, pP->szName)) continue;
            double dAz = (pP->dAngOriz + dCorr) * dGon, dZen = pP->dAngVert * dGon;
            double dHd = pP->dDist * sin(dZen);
            AddCoord(pEng, h, pP->szName, dXs + dHd * sin(dAz), dYs + dHd * cos(dAz),
                     dZs + pS->dHStrum + pP->dDist * cos(dZen) - pP->dHPrisma);
        }
    }
    return nRes;
}

EXPORT int anEngineGetErrorCount(int h)
{
    Engine *pEng = Get(h, K_ENGINE);
    return pEng ? pEng->nErr : 0;
}

EXPORT void anEngineGetErrorAt(int h, int nIndex, wch *szError)
{
    Engine *pEng = Get(h, K_ENGINE);
    szError[0] = 0;
    if (pEng && nIndex >= 0 && nIndex < pEng->nErr) WCopy(szError, pEng->ppErr[nIndex], TEXT_LEN);
}

/* ---- dizionario coordinate ---- */
EXPORT int anEngineCoordDicGet(int h, const wch *szName, double *pdX, double *pdY, double *pdZ, int *pnProcessed)
{
    Engine *pEng = Get(h, K_ENGINE);
    Coord *p = pEng ? FindCoord(pEng, szName) : NULL;
    *pdX = *pdY = *pdZ = 0;
    *pnProcessed = 0;
    if (!p) return 0;
    *pdX = p->dX; *pdY = p->dY; *pdZ = p->dZ; *pnProcessed = p->nProcessed;
    return 1;
}

/* ---- survey e collezione ---- */
EXPORT int anSurveyGetItemByTypeCount(int hSurvey, int nType)
{
    Survey *pSur = Get(hSurvey, K_SURVEY);
    CollReset();
    if (!pSur || !(nType & (PELVIDOR_STATION_CEL | PELVIDOR_STATION_ALL))) return 0;
    for (int i = 0; i < pSur->nStaz; i++) CollAdd(pSur->pStaz[i], ST_STATION_CEL);
    return g_nColl;
}

EXPORT int anCollectionGetAtIndex(int nPos, int *pnType)
{
    *pnType = 0;
    if (nPos < 0 || nPos >= g_nColl) return 0;
    *pnType = g_pCollType[nPos];
    return g_pColl[nPos];
}

/* ---- stazione celerimetrica ---- */
EXPORT void anStationCelGetData(int h, wch *szName, wch *szCom, double *pdHStrum)
{
    Station *p = Get(h, K_STATION);
    szName[0] = szCom[0] = 0;
    *pdHStrum = 0;
    if (!p) return;
    WCopy(szName, p->szName, TEXT_LEN);
    WCopy(szCom, p->szCom, TEXT_LEN);
    *pdHStrum = p->dHStrum;
}

EXPORT int anStationCelGetPointsCount(int h)
{
    Station *p = Get(h, K_STATION);
    return p ? p->nPts : 0;
}

EXPORT int anStationCelGetPointAt(int h, int nIndex)
{
    Station *p = Get(h, K_STATION);
    if (!p || nIndex < 0 || nIndex >= p->nPts) return 0;
    return p->pPts[nIndex];
}

EXPORT void anPointCelGetData(int h, wch *szName, wch *szCom, double *pdAngOriz, double *pdAngVert, double *pdDistInc, double *pdHPrisma)
{
    Point *p = Get(h, K_POINT);
    szName[0] = szCom[0] = 0;
    *pdAngOriz = *pdAngVert = *pdDistInc = *pdHPrisma = 0;
    if (!p) return;
    WCopy(szName, p->szName, TEXT_LEN);
    WCopy(szCom, p->szCom, TEXT_LEN);
    *pdAngOriz = p->dAngOriz; *pdAngVert = p->dAngVert; *pdDistInc = p->dDist; *pdHPrisma = p->dHPrisma;
}
