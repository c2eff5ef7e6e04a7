/*
 * Stand-in del wrapper LiteCAD (Lcad), il controllo CAD nativo che non si trova su questa macchina.
 * Ha solo i membri che chiamano TSLiteCADUc, TSPromptMng e TSDrawMng. Tiene in memoria disegni,
 * blocchi, layer, stili di testo ed entita' (punti, linee, cerchi, testi, polilinee) con le loro
 * proprieta'. Le finestre non sono native: gli handle di finestra (HWnd) sono accettati e ignorati,
 * CreateWindow restituisce un handle proprio.
 * DrwSave scrive il disegno in DXF (R12).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

public delegate void F_MOUSEDOWN(int hLcWnd, int Button, int Flags, int Xwin, int Ywin, double X, double Y);
public delegate void F_MOUSEMOVE(int hLcWnd, int Button, int Flags, int Xwin, int Ywin, double X, double Y);
public delegate void F_MOUSEDBLCLK(int hLcWnd, int Button, int Flags, int Xwin, int Ywin, double X, double Y);
public delegate void F_MOUSEWHEEL(int hLcWnd, int Flags, int Delta);
public delegate void F_GRIPSELECT(int hEnt, int iGrip, double X, double Y);
public delegate void F_GRIPMOVE(int hEnt, int iGrip, ref double pX, ref double pY, ref double pAngle, bool bDrag);
public delegate void F_ENTERASE(int hEnt);
public delegate void F_CMD_FINISH(int hCmd);
public delegate void F_ENTMOVE(int hEnt, double DX, double DY, bool bDrag);
public delegate void F_SELECTION(int hDrw, int hBlock, bool bSelect, int nEnts, int hEnt, int nTotal);

public static class Lcad
{
    public const int CMD_ZOOM_PREV = 4;
    public const int CMD_ZOOM_EXT = 5;

    public enum DRW_OBJECT { DRW_BLOCK = 1, DRW_LAYER = 2, DRW_TEXTSTYLE = 3 }
    public enum DRW_PROPERTY { DRW_HLAYER = 1220 }
    public enum LAY_MODE { LAY_NOPLOT = 1 }
    public enum ENT_PROPERTY
    {
        ENT_HLAYER = 3010, ENT_COLOR_INDEX = 3011, ENT_ELEVATION = 3012, ENT_USER = 3013,
        ENT_PLINEGEN = 3030, ENT_TEXT = 3432, ENT_TEXT_FONT = 3440, ENT_TEXT_SIZE = 3441, ENT_TEXT_ANGLE = 3442,
        ENT_LAYER_COLOR = 1410, ENT_LAYER_ISLOCKED = 1411, ENT_LAYER_ISPRINTABLE = 1412, ENT_LAYER_ISFROZEN = 1413
    }
    /// <summary>Tipi di entita', scritti nel DXF da DrwSave</summary>
    private enum ENT_OBJECT { ENT_POINT = 1, ENT_LINE = 2, ENT_CIRCLE = 3, ENT_TEXT = 4, ENT_POLYLINE = 5 }

    // proprieta' che i chiamanti usano col numero: blocco dell'entita', disegno del blocco
    private const int PROP_ENT_HBLOCK = 3017;
    private const int PROP_BLOCK_HDRW = 1218;
    private const int KIND_WND = 10, KIND_DRW = 11, KIND_ENT = 12;

    private class LcObj
    {
        public int nKind;           // DRW_OBJECT, KIND_WND, KIND_DRW o KIND_ENT
        public int hOwner;          // disegno per blocchi/layer/stili, blocco per le entita'
        public ENT_OBJECT nEntType;
        public string csName = "";
        public bool bErased;
        public bool bClosed;
        public double dX, dY, dX2, dY2, dRadius;
        public List<double[]> cVers = new List<double[]>();
        public List<int> cItems = new List<int>();          // oggetti del disegno, entita' del blocco
        public Dictionary<int, object> cProps = new Dictionary<int, object>();
        public Stack<double> cZoom = new Stack<double>();   // scale precedenti della finestra
    }

    private static readonly List<LcObj> m_cObjs = new List<LcObj>();
    private static readonly LcObj m_cGlobal = new LcObj();
    private static F_ENTERASE m_fEntErase;
    private static F_MOUSEDOWN m_fMouseDown;
    private static F_MOUSEMOVE m_fMouseMove;
    private static F_MOUSEDBLCLK m_fMouseDblClk;
    private static F_MOUSEWHEEL m_fMouseWheel;
    private static F_GRIPSELECT m_fGripSelect;
    private static F_GRIPMOVE m_fGripMove;
    private static F_CMD_FINISH m_fCmdFinish;
    private static F_ENTMOVE m_fEntMove;
    private static F_SELECTION m_fSelection;

    private static LcObj Get(int h)
    {
        if (h == 0) return m_cGlobal;
        return (h > 0 && h <= m_cObjs.Count) ? m_cObjs[h - 1] : null;
    }

    private static LcObj Get(int h, int nKind)
    {
        LcObj cObj = Get(h);
        return (cObj != null && cObj.nKind == nKind) ? cObj : null;
    }

    private static int Add(LcObj cObj)
    {
        m_cObjs.Add(cObj);
        int h = m_cObjs.Count;
        LcObj cOwner = Get(cObj.hOwner);
        if (cObj.hOwner != 0 && cOwner != null) cOwner.cItems.Add(h);
        return h;
    }

    private static bool m_bInit;

    /// <summary>Va chiamata prima di creare finestre e disegni.</summary>
    public static bool Initialize()
    {
        m_bInit = true;
        return true;
    }

    #region Eventi
    /// <summary>
    /// Of the callbacks stored here, this stub only ever calls two: the erase callback (from
    /// EntErase) and the command-finish callback (from WndExeCommand). The mouse, wheel, grip, move
    /// and selection callbacks are kept but never raised, whereas LiteCAD raises them on user input
    /// in its window.
    /// </summary>
    public static void OnEventMouseDown(F_MOUSEDOWN f) { m_fMouseDown = f; }
    public static void OnEventMouseMove(F_MOUSEMOVE f) { m_fMouseMove = f; }
    public static void OnEventMouseDblClk(F_MOUSEDBLCLK f) { m_fMouseDblClk = f; }
    public static void OnEventMouseWheel(F_MOUSEWHEEL f) { m_fMouseWheel = f; }
    public static void OnEventGripSelect(F_GRIPSELECT f) { m_fGripSelect = f; }
    public static void OnEventGripMove(F_GRIPMOVE f) { m_fGripMove = f; }
    public static void OnEventEntErase(F_ENTERASE f) { m_fEntErase = f; }
    public static void OnEventCmdFinish(F_CMD_FINISH f) { m_fCmdFinish = f; }
    public static void OnEventEntMove(F_ENTMOVE f) { m_fEntMove = f; }
    public static void OnEventSelection(F_SELECTION f) { m_fSelection = f; }
    #endregion

    #region Finestra (senza finestra nativa)
    public static int CreateWindow(IntPtr hParent, int nStyle, int nX, int nY, int nW, int nH)
    {
        if (!m_bInit) return 0;
        LcObj cWnd = new LcObj { nKind = KIND_WND };
        cWnd.cProps[0] = 1.0;   // scala di zoom
        return Add(cWnd);
    }

    /// <summary>
    /// This only checks that hWnd is a window and does not move or resize anything, whereas LiteCAD
    /// resizes its native window.
    /// </summary>
    public static bool WndResize(int hWnd, int nX, int nY, int nW, int nH)
    {
        return Get(hWnd, KIND_WND) != null;
    }

    public static bool WndSetFocus(int hWnd)
    {
        if (Get(hWnd) == null) return false;
        m_cGlobal.cProps[KIND_WND] = hWnd;
        return true;
    }

    /// <summary>
    /// Nothing is drawn in this stub, so a redraw only checks that the handle exists, whereas
    /// LiteCAD repaints the window.
    /// </summary>
    public static bool WndRedraw(int hWnd)
    {
        return Get(hWnd) != null;
    }

    /// <summary>
    /// The scale is only recorded, with the previous scale pushed for CMD_ZOOM_PREV, and no view
    /// changes, whereas LiteCAD zooms the displayed drawing.
    /// </summary>
    public static bool WndZoomScale(int hWnd, double dScale)
    {
        LcObj cWnd = Get(hWnd, KIND_WND);
        if (cWnd == null || dScale <= 0) return false;
        cWnd.cZoom.Push((double)cWnd.cProps[0]);
        cWnd.cProps[0] = dScale;
        return true;
    }

    /// <summary>
    /// Only CMD_ZOOM_PREV and CMD_ZOOM_EXT are accepted and any other command gives false, whereas
    /// LiteCAD runs its whole command set. ZOOM_EXT sets the scale back to 1.0 instead of fitting
    /// the drawing's extents, and the finish callback fires at once.
    /// </summary>
    public static bool WndExeCommand(int hWnd, int nCmd, int nParam)
    {
        LcObj cWnd = Get(hWnd, KIND_WND);
        if (cWnd == null || (nCmd != CMD_ZOOM_PREV && nCmd != CMD_ZOOM_EXT)) return false;
        if (nCmd == CMD_ZOOM_EXT) WndZoomScale(hWnd, 1.0);   // tutto il disegno
        else if (cWnd.cZoom.Count > 0) cWnd.cProps[0] = cWnd.cZoom.Pop();
        if (m_fCmdFinish != null) m_fCmdFinish(nCmd);
        return true;
    }
    #endregion

    #region Disegno
    public static int CreateDrawing()
    {
        if (!m_bInit) return 0;
        return Add(new LcObj { nKind = KIND_DRW });
    }

    /// <summary>Svuota il disegno e crea lo spazio modello, il layer "0" e lo stile "Standard".</summary>
    public static bool DrwNew(int hDrw, string csName, int hWnd)
    {
        LcObj cDrw = Get(hDrw, KIND_DRW);
        if (cDrw == null) return false;
        cDrw.csName = csName;
        cDrw.cItems.Clear();
        cDrw.cProps.Clear();
        Add(new LcObj { nKind = (int)DRW_OBJECT.DRW_BLOCK, hOwner = hDrw, csName = "*Model_Space" });
        int hLayer = DrwAddLayer(hDrw, "0", "7", 0, -3);
        cDrw.cProps[(int)DRW_PROPERTY.DRW_HLAYER] = hLayer;
        int hStyle = Add(new LcObj { nKind = (int)DRW_OBJECT.DRW_TEXTSTYLE, hOwner = hDrw, csName = "Standard" });
        Get(hStyle).cProps[(int)ENT_PROPERTY.ENT_TEXT_SIZE] = 1.0;
        Get(hStyle).cProps[(int)ENT_PROPERTY.ENT_TEXT_FONT] = "Arial";
        return true;
    }

    /// <summary>
    /// nLweight is ignored and only the LAY_NOPLOT bit of nMode is used, whereas LiteCAD also
    /// stores the layer's line weight and the other mode flags.
    /// </summary>
    public static int DrwAddLayer(int hDrw, string csName, string csColor, int nMode, int nLweight)
    {
        if (Get(hDrw, KIND_DRW) == null || string.IsNullOrEmpty(csName)) return 0;
        int hLayer = DrwGetObjectByName(hDrw, (int)DRW_OBJECT.DRW_LAYER, csName);
        if (hLayer != 0) return hLayer;
        LcObj cLayer = new LcObj { nKind = (int)DRW_OBJECT.DRW_LAYER, hOwner = hDrw, csName = csName };
        cLayer.cProps[(int)ENT_PROPERTY.ENT_LAYER_COLOR] = csColor;
        cLayer.cProps[(int)ENT_PROPERTY.ENT_LAYER_ISPRINTABLE] = (nMode & (int)LAY_MODE.LAY_NOPLOT) == 0;
        return Add(cLayer);
    }

    public static int DrwGetFirstObject(int hDrw, int nType)
    {
        LcObj cDrw = Get(hDrw, KIND_DRW);
        if (cDrw == null) return 0;
        foreach (int h in cDrw.cItems)
            if (Get(h).nKind == nType) return h;
        return 0;
    }

    /// <summary>Nomi confrontati senza distinguere maiuscole, come i nomi dei layer CAD.</summary>
    public static int DrwGetObjectByName(int hDrw, int nType, string csName)
    {
        LcObj cDrw = Get(hDrw, KIND_DRW);
        if (cDrw == null) return 0;
        foreach (int h in cDrw.cItems)
            if (Get(h).nKind == nType && string.Equals(Get(h).csName, csName, StringComparison.OrdinalIgnoreCase)) return h;
        return 0;
    }

    public static bool DrwRegenViews(int hDrw, int hEnt)
    {
        return Get(hDrw, KIND_DRW) != null && (hEnt == 0 || Get(hEnt, KIND_ENT) != null);
    }
    #endregion

    #region Blocchi ed entita'
    private static int AddEnt(int hBlock, ENT_OBJECT nType, double dX, double dY)
    {
        LcObj cBlock = Get(hBlock, (int)DRW_OBJECT.DRW_BLOCK);
        if (cBlock == null) return 0;
        LcObj cEnt = new LcObj { nKind = KIND_ENT, hOwner = hBlock, nEntType = nType, dX = dX, dY = dY };
        object oLayer;
        Get(cBlock.hOwner).cProps.TryGetValue((int)DRW_PROPERTY.DRW_HLAYER, out oLayer);
        cEnt.cProps[(int)ENT_PROPERTY.ENT_HLAYER] = oLayer ?? 0;
        return Add(cEnt);
    }

    /// <summary>
    /// nMode and dSize are ignored, so every point is stored as a bare position with no point style
    /// or size, unlike LiteCAD.
    /// </summary>
    public static int BlockAddPoint2(int hBlock, double dX, double dY, int nMode, double dSize)
    {
        return AddEnt(hBlock, ENT_OBJECT.ENT_POINT, dX, dY);
    }

    public static int BlockAddLine(int hBlock, double dX1, double dY1, double dX2, double dY2)
    {
        int hEnt = AddEnt(hBlock, ENT_OBJECT.ENT_LINE, dX1, dY1);
        if (hEnt != 0) { Get(hEnt).dX2 = dX2; Get(hEnt).dY2 = dY2; }
        return hEnt;
    }

    /// <summary>
    /// bFilled is ignored and the circle is only stored, whereas LiteCAD can create a filled
    /// circle.
    /// </summary>
    public static int BlockAddCircle(int hBlock, double dX, double dY, double dRadius, bool bFilled)
    {
        int hEnt = AddEnt(hBlock, ENT_OBJECT.ENT_CIRCLE, dX, dY);
        if (hEnt != 0) Get(hEnt).dRadius = dRadius;
        return hEnt;
    }

    /// <summary>Il testo prende carattere e altezza dello stile di testo corrente (il primo del disegno).</summary>
    public static int BlockAddTextWin(int hBlock, string csText, double dX, double dY)
    {
        int hEnt = AddEnt(hBlock, ENT_OBJECT.ENT_TEXT, dX, dY);
        if (hEnt == 0) return 0;
        LcObj cStyle = Get(DrwGetFirstObject(Get(hBlock).hOwner, (int)DRW_OBJECT.DRW_TEXTSTYLE));
        Get(hEnt).csName = csText;
        foreach (ENT_PROPERTY nProp in new[] { ENT_PROPERTY.ENT_TEXT_SIZE, ENT_PROPERTY.ENT_TEXT_FONT })
            if (cStyle != null && cStyle.cProps.ContainsKey((int)nProp)) Get(hEnt).cProps[(int)nProp] = cStyle.cProps[(int)nProp];
        return hEnt;
    }

    /// <summary>
    /// nFit and bFilled are ignored, so no curve fitting or fill is kept, unlike LiteCAD; only the
    /// closed flag is stored.
    /// </summary>
    public static int BlockAddPolyline(int hBlock, int nFit, bool bClosed, bool bFilled)
    {
        int hEnt = AddEnt(hBlock, ENT_OBJECT.ENT_POLYLINE, 0, 0);
        if (hEnt != 0) Get(hEnt).bClosed = bClosed;
        return hEnt;
    }

    /// <summary>Aggiunge un vertice dopo hVer (0 = in fondo); restituisce il numero del vertice (1..n).</summary>
    public static int PlineAddVer(int hPline, int hVer, double dX, double dY)
    {
        LcObj cEnt = Get(hPline, KIND_ENT);
        if (cEnt == null || cEnt.nEntType != ENT_OBJECT.ENT_POLYLINE) return 0;
        int nPos = (hVer > 0 && hVer <= cEnt.cVers.Count) ? hVer : cEnt.cVers.Count;
        cEnt.cVers.Insert(nPos, new[] { dX, dY });
        return nPos + 1;
    }

    public static int BlockGetFirstEnt(int hBlock)
    {
        return BlockGetNextEnt(hBlock, 0);
    }

    /// <summary>Entita' successiva non cancellata del blocco (hEnt = 0: la prima).</summary>
    public static int BlockGetNextEnt(int hBlock, int hEnt)
    {
        LcObj cBlock = Get(hBlock, (int)DRW_OBJECT.DRW_BLOCK);
        if (cBlock == null) return 0;
        int nStart = hEnt == 0 ? 0 : cBlock.cItems.IndexOf(hEnt) + 1;
        if (hEnt != 0 && nStart == 0) return 0;
        for (int i = nStart; i < cBlock.cItems.Count; i++)
            if (!Get(cBlock.cItems[i]).bErased) return cBlock.cItems[i];
        return 0;
    }

    /// <summary>Prima entita' del blocco con la chiave (ENT_USER) data.</summary>
    public static int BlockGetEntByKey(int hBlock, int nKey)
    {
        for (int h = BlockGetFirstEnt(hBlock); h != 0; h = BlockGetNextEnt(hBlock, h))
        {
            object oKey;
            if (Get(h).cProps.TryGetValue((int)ENT_PROPERTY.ENT_USER, out oKey) && (int)oKey == nKey) return h;
        }
        return 0;
    }

    /// <summary>Cancella le entita' del blocco sul layer dato (0 = tutte); false se hBlock non e' un blocco.</summary>
    public static bool BlockClear(int hBlock, int hLayer)
    {
        LcObj cBlock = Get(hBlock, (int)DRW_OBJECT.DRW_BLOCK);
        if (cBlock == null) return false;
        foreach (int h in cBlock.cItems)
            if (hLayer == 0 || PropGetHandle(h, (int)ENT_PROPERTY.ENT_HLAYER) == hLayer) EntErase(h, true);
        return true;
    }

    public static bool EntErase(int hEnt, bool bErase)
    {
        LcObj cEnt = Get(hEnt, KIND_ENT);
        if (cEnt == null || cEnt.bErased == bErase) return false;
        cEnt.bErased = bErase;
        if (bErase && m_fEntErase != null) m_fEntErase(hEnt);
        return true;
    }
    #endregion

    #region Proprieta'
    private static bool Put(int h, int nProp, object oVal)
    {
        LcObj cObj = Get(h);
        if (cObj == null) return false;
        if (cObj.nKind == KIND_ENT && nProp == (int)ENT_PROPERTY.ENT_TEXT) cObj.csName = (string)oVal;
        else cObj.cProps[nProp] = oVal;
        return true;
    }

    public static bool PropPutStr(int h, int nProp, string csVal) { return Put(h, nProp, csVal); }
    public static bool PropPutBool(int h, int nProp, bool bVal) { return Put(h, nProp, bVal); }
    public static bool PropPutInt(int h, int nProp, int nVal) { return Put(h, nProp, nVal); }
    public static bool PropPutFloat(int h, int nProp, double dVal) { return Put(h, nProp, dVal); }
    public static bool PropPutHandle(int h, int nProp, int hVal) { return Put(h, nProp, hVal); }

    public static int PropGetHandle(int h, int nProp)
    {
        LcObj cObj = Get(h);
        if (cObj == null) return 0;
        if ((nProp == PROP_ENT_HBLOCK && cObj.nKind == KIND_ENT) || (nProp == PROP_BLOCK_HDRW && cObj.nKind == (int)DRW_OBJECT.DRW_BLOCK))
            return cObj.hOwner;
        object oVal;
        return cObj.cProps.TryGetValue(nProp, out oVal) && oVal is int ? (int)oVal : 0;
    }

    // Proprieta' scritte con PropPut*, lette da DrwSave
    private static double PropGetFloat(int h, int nProp)
    {
        object oVal;
        return Get(h).cProps.TryGetValue(nProp, out oVal) && oVal is double ? (double)oVal : 0;
    }

    private static string PropGetStr(int h, int nProp)
    {
        object oVal;
        return Get(h).cProps.TryGetValue(nProp, out oVal) ? Convert.ToString(oVal, CultureInfo.InvariantCulture) : "";
    }
    #endregion

    #region Salvataggio DXF
    /// <summary>Salva il disegno in DXF; "&lt;Dialog&gt;" chiede il nome del file.</summary>
    public static bool DrwSave(int hDrw, string csFileName, bool bOverwrite, IntPtr hParent)
    {
        LcObj cDrw = Get(hDrw, KIND_DRW);
        if (cDrw == null) return false;
        if (csFileName == "<Dialog>")
        {
            using (SaveFileDialog cDlg = new SaveFileDialog { Filter = "DXF|*.dxf", FileName = cDrw.csName + ".dxf" })
            {
                if (cDlg.ShowDialog() != DialogResult.OK) return false;
                csFileName = cDlg.FileName;
            }
        }
        if (File.Exists(csFileName) && !bOverwrite) return false;
        using (StreamWriter cOut = new StreamWriter(csFileName))
        {
            Action<int, object> W = (nCode, oVal) => cOut.Write("{0}\r\n{1}\r\n", nCode, Convert.ToString(oVal, CultureInfo.InvariantCulture));
            // The DXF written here holds only the layer table and the model space's points, lines,
            // circles, texts and polylines that are not erased. Entity colour, text font and
            // angle, layer lock and freeze, and blocks other than model space are not written,
            // whereas LiteCAD's own DXF export carries them.
            W(0, "SECTION"); W(2, "TABLES"); W(0, "TABLE"); W(2, "LAYER");
            foreach (int h in cDrw.cItems)
                if (Get(h).nKind == (int)DRW_OBJECT.DRW_LAYER)
                {
                    int nColor;
                    W(0, "LAYER"); W(2, Get(h).csName); W(70, 0);
                    W(62, int.TryParse(PropGetStr(h, (int)ENT_PROPERTY.ENT_LAYER_COLOR), out nColor) ? nColor : 7); W(6, "CONTINUOUS");
                }
            W(0, "ENDTAB"); W(0, "ENDSEC"); W(0, "SECTION"); W(2, "ENTITIES");
            int hModel = DrwGetFirstObject(hDrw, (int)DRW_OBJECT.DRW_BLOCK);
            for (int h = BlockGetFirstEnt(hModel); h != 0; h = BlockGetNextEnt(hModel, h))
            {
                LcObj e = Get(h);
                LcObj cLayer = Get(PropGetHandle(h, (int)ENT_PROPERTY.ENT_HLAYER));
                double dZ = PropGetFloat(h, (int)ENT_PROPERTY.ENT_ELEVATION);
                W(0, e.nEntType == ENT_OBJECT.ENT_POLYLINE ? "POLYLINE" : e.nEntType.ToString().Substring(4));
                W(8, cLayer != null && cLayer.nKind == (int)DRW_OBJECT.DRW_LAYER ? cLayer.csName : "0");
                if (e.nEntType == ENT_OBJECT.ENT_POLYLINE)
                {
                    W(66, 1); W(70, e.bClosed ? 1 : 0);
                    foreach (double[] aV in e.cVers) { W(0, "VERTEX"); W(8, "0"); W(10, aV[0]); W(20, aV[1]); W(30, dZ); }
                    W(0, "SEQEND");
                    continue;
                }
                W(10, e.dX); W(20, e.dY); W(30, dZ);
                if (e.nEntType == ENT_OBJECT.ENT_LINE) { W(11, e.dX2); W(21, e.dY2); W(31, dZ); }
                if (e.nEntType == ENT_OBJECT.ENT_CIRCLE) W(40, e.dRadius);
                if (e.nEntType == ENT_OBJECT.ENT_TEXT) { W(40, PropGetFloat(h, (int)ENT_PROPERTY.ENT_TEXT_SIZE)); W(1, e.csName); }
            }
            W(0, "ENDSEC"); W(0, "EOF");
        }
        return true;
    }
    #endregion
}
