/*
 * Wraps the Lcad drawing calls on Program.HDraw and Program.HWnd in static helpers for layers,
 * view refresh and adding entities. Each Add method follows the same order: remember the current
 * layer, make the target layer current, add the entity to the first block object of the drawing,
 * adjust its properties, then restore the remembered layer. Restoring leaves the caller's current
 * layer unchanged. The layer used depends on SetCurrentLayer(string): an empty or unknown name
 * leaves the current layer as it was, so the entity lands there. AddPolyline also works out the
 * enclosed area of closed outlines.
 */
using System;
using System.Collections.Generic;
using QuariTor;
using System.Windows.Forms;

namespace Interfaces
{
    class TSPromptMng
    {
        /// <summary>
        /// User-property values kept as constants; AddPolyline writes KeyPline into the ENT_USER
        /// property of each polyline it adds.
        /// </summary>
        private const int KeyPline = 101;
        private const int KeyTextV = 102;
        private const int KeyTextX = 103;
        private const int KeyTextY = 104;

        /// <summary>
        /// Erases every entity in the first block object whose layer handle equals the handle found
        /// for csLayer. It always returns true.
        /// </summary>
        public static bool Clear(string csLayer)
        {
            int layrId = Lcad.DrwGetObjectByName(Program.HDraw, (int)Lcad.DRW_OBJECT.DRW_LAYER, csLayer);
            int nEntLayer;
            int model = Lcad.DrwGetFirstObject(Program.HDraw, (int)Lcad.DRW_OBJECT.DRW_BLOCK);
            int ent = Lcad.BlockGetFirstEnt(model);
            while (ent != 0)
            {
                nEntLayer = Lcad.PropGetHandle(ent, (int)Lcad.ENT_PROPERTY.ENT_HLAYER);
                // The next entity is read before the current one may be erased, so the walk can go
                // on after EntErase.
                int next = Lcad.BlockGetNextEnt(model, ent);
                if (nEntLayer == layrId)
                {
                    Lcad.EntErase(ent, true);
                }
                ent = next;
            }
            return true;
        }

        /// <summary>
        /// Returns false with nLayerId 0 when Program.HDraw is not positive. Otherwise it passes
        /// the color index as its decimal text and the LAY_NOPLOT mode to DrwAddLayer.
        /// </summary>
        public static bool Create(string csLayer, short nIndexColor, out long nLayerId)
        {
            nLayerId = 0;
            if (Program.HDraw <= 0)
                return false;
            string color = nIndexColor.ToString();
            nLayerId = Lcad.DrwAddLayer(Program.HDraw, csLayer, color, (int)Lcad.LAY_MODE.LAY_NOPLOT,-3);
            return true;
        }
        /// <summary>
        /// Ignores the results of both calls and always returns true. nLayerId ends up as the
        /// handle that Modify finds by name, not the value DrwAddLayer returned.
        /// </summary>
        public static bool Create(string csLayer, bool bIsFrozen, bool bIsLocked, bool bIsOff, short nIndexColor, out long nLayerId)
        {
            nLayerId = 0;
            Create(csLayer, nIndexColor, out nLayerId);
            Modify(csLayer, bIsFrozen, bIsLocked, bIsOff, nIndexColor, out nLayerId);
            return true;
        }
        /// <summary>
        /// Each null flag leaves its property unchanged, and a color of -1 leaves the color
        /// unchanged. Returns false with nObjectId 0 when no layer has that name.
        /// </summary>
        public static bool Modify(string csLayer, bool? bIsFrozen, bool? bIsLocked, bool? bIsOff, short nIndexColor, out long nObjectId)
        {
            nObjectId = 0;
            nObjectId = Lcad.DrwGetObjectByName(Program.HDraw, (int)Lcad.DRW_OBJECT.DRW_LAYER, csLayer);
            if (nObjectId == 0) return false;
            if (bIsFrozen != null)
                Lcad.PropPutBool((int)nObjectId, (int)Lcad.ENT_PROPERTY.ENT_LAYER_ISFROZEN, (bool)bIsFrozen);
            // bIsOff is written inverted into ENT_LAYER_ISPRINTABLE, so bIsOff true stores false.
            if (bIsOff != null)
                Lcad.PropPutBool((int)nObjectId, (int)Lcad.ENT_PROPERTY.ENT_LAYER_ISPRINTABLE, !((bool)bIsOff));
            if (bIsLocked != null)
                Lcad.PropPutBool((int)nObjectId, (int)Lcad.ENT_PROPERTY.ENT_LAYER_ISLOCKED, (bool)bIsLocked);
            if (nIndexColor != -1)
                Lcad.PropPutStr((int)nObjectId, (int)Lcad.ENT_PROPERTY.ENT_LAYER_COLOR, ((int)nIndexColor).ToString());
            return true;
        }

        public static void SetFocusToActiveDocument()
        {
            Lcad.WndSetFocus(Program.HWnd);
        }
        /// <summary>
        /// Focus is set before regenerating the views, and set again after the redraw and the zoom
        /// at scale 1.
        /// </summary>
        public static void Regen()
        {
            SetFocusToActiveDocument();
            Lcad.DrwRegenViews(Program.HDraw, 0);
            Lcad.WndRedraw(Program.HWnd);
            Lcad.WndZoomScale(Program.HWnd,1);
            Lcad.WndSetFocus(Program.HWnd);
        }

        /// <summary>
        /// A null, empty or unknown name returns without changing the current layer.
        /// </summary>
        public static void SetCurrentLayer(string csLayer)
        {
            if (String.IsNullOrEmpty(csLayer)) return;
            
            long Layr = Lcad.DrwGetObjectByName(Program.HDraw, (int)Lcad.DRW_OBJECT.DRW_LAYER, csLayer);
            if (Layr == 0) return;
            Lcad.PropPutHandle(Program.HDraw, (int)Lcad.DRW_PROPERTY.DRW_HLAYER, (int)Layr);
        }
        public static void SetCurrentLayer(int hLayer)
        {
            Lcad.PropPutHandle(Program.HDraw, (int)Lcad.DRW_PROPERTY.DRW_HLAYER, hLayer);
        }
        public static int GetCurrentLayer()
        {
            return Lcad.PropGetHandle(Program.HDraw, (int)Lcad.DRW_PROPERTY.DRW_HLAYER);
        }
        public static void ZoomExtents()
        {
            Lcad.WndExeCommand(Program.HWnd, Lcad.CMD_ZOOM_EXT, 0);
        }

        /// <summary>
        /// The circle is added with the X and Y values only; dZ is applied afterwards as the
        /// entity's elevation.
        /// </summary>
        public static bool AddCircle(double dX, double dY, double dZ, double dRadius, string csLayer, out long nId)
        {
            nId = 0;
            int nOldLayer = GetCurrentLayer();
            SetCurrentLayer(csLayer);
            int model = Lcad.DrwGetFirstObject(Program.HDraw, (int)Lcad.DRW_OBJECT.DRW_BLOCK);
            nId = Lcad.BlockAddCircle(model, dX, dY, dRadius, false);
            Lcad.PropPutFloat((int)nId, (int)Lcad.ENT_PROPERTY.ENT_ELEVATION, dZ);
            SetCurrentLayer(nOldLayer);
            return true;
        }
        /// <summary>
        /// Returns false when Program.HDraw is not positive. The font and height are written to the
        /// first text style of the drawing, not to the new text entity, so the style keeps these
        /// settings after the call.
        /// </summary>
        public static bool AddText(string csText, double dPosX, double dPosY, double dPosZ, double dHeight, string csLayer, out long nId)
        {
            nId = 0;
            if (Program.HDraw <= 0) return false;
            int nOldLayer = GetCurrentLayer();
            SetCurrentLayer(csLayer);
            int nTextStyle = Lcad.DrwGetFirstObject(Program.HDraw, (int)Lcad.DRW_OBJECT.DRW_TEXTSTYLE);
            Lcad.PropPutStr(nTextStyle, (int)Lcad.ENT_PROPERTY.ENT_TEXT_FONT, "Arial");
            Lcad.PropPutFloat(nTextStyle, (int)Lcad.ENT_PROPERTY.ENT_TEXT_SIZE, dHeight);
            int model = Lcad.DrwGetFirstObject(Program.HDraw, (int)Lcad.DRW_OBJECT.DRW_BLOCK);
            nId = Lcad.BlockAddTextWin(model, csText, dPosX, dPosY);
            Lcad.PropPutFloat((int)nId, (int)Lcad.ENT_PROPERTY.ENT_ELEVATION, dPosZ);
            SetCurrentLayer(nOldLayer);
            return true;
        }
        /// <summary>
        /// Same as the overload above, and it also writes dRot into the new entity's
        /// ENT_TEXT_ANGLE.
        /// </summary>
        public static bool AddText(string csText, double dPosX, double dPosY, double dPosZ, double dHeight, double dRot, string csLayer, out long nId)
        {
            nId = 0;
            if (Program.HDraw <= 0) return false;
            int nOldLayer = GetCurrentLayer();
            SetCurrentLayer(csLayer);
            int nTextStyle = Lcad.DrwGetFirstObject(Program.HDraw, (int)Lcad.DRW_OBJECT.DRW_TEXTSTYLE);
            Lcad.PropPutStr(nTextStyle, (int)Lcad.ENT_PROPERTY.ENT_TEXT_FONT, "Arial");
            Lcad.PropPutFloat(nTextStyle, (int)Lcad.ENT_PROPERTY.ENT_TEXT_SIZE, dHeight);
            int model = Lcad.DrwGetFirstObject(Program.HDraw, (int)Lcad.DRW_OBJECT.DRW_BLOCK);
            nId = Lcad.BlockAddTextWin(model, csText, dPosX, dPosY);
            Lcad.PropPutFloat((int)nId, (int)Lcad.ENT_PROPERTY.ENT_ELEVATION, dPosZ);
            Lcad.PropPutFloat((int)nId, (int)Lcad.ENT_PROPERTY.ENT_TEXT_ANGLE, dRot);
            SetCurrentLayer(nOldLayer);
            return true;
        }
        public static bool AddPoint(double dPosX, double dPosY, double dPosZ, string csLayer, out long nId)
        {
            nId = 0;
            int nOldLayer = GetCurrentLayer();
            SetCurrentLayer(csLayer);
            int model = Lcad.DrwGetFirstObject(Program.HDraw, (int)Lcad.DRW_OBJECT.DRW_BLOCK);
            // The point is created with Z set to 0, and dPosZ is then applied as its elevation.
            nId = Lcad.BlockAddPoint2(model, dPosX, dPosY, 0, -3);
            Lcad.PropPutFloat((int)nId, (int)Lcad.ENT_PROPERTY.ENT_ELEVATION, dPosZ);
            SetCurrentLayer(nOldLayer);
            return true;
        }
        /// <summary>
        /// The line is drawn from X and Y only. Its elevation comes from dPointZ, and nColorIndex
        /// is applied through SetEntityColor before the old layer is restored.
        /// </summary>
        public static bool AddLine(double dPointX, double dPointY, double dPointZ, double dPointX2,
            double dPointY2, double dPointZ2, string csLayer, int nColorIndex, string csLineType, out long nId)
        {
            
            int nOldLayer = GetCurrentLayer();
            SetCurrentLayer(csLayer);
            int model = Lcad.DrwGetFirstObject(Program.HDraw, (int)Lcad.DRW_OBJECT.DRW_BLOCK);
            nId = Lcad.BlockAddLine(model, dPointX, dPointY, dPointX2, dPointY2);
            Lcad.PropPutFloat((int)nId, (int)Lcad.ENT_PROPERTY.ENT_ELEVATION, dPointZ);
            SetEntityColor(nId, (short)nColorIndex);
            SetCurrentLayer(nOldLayer);
            return true;
        }
        /// <summary>
        /// Unlike the overload above, this one sets no elevation or color, so the line keeps the
        /// values that BlockAddLine gives it.
        /// </summary>
        public static bool AddLine(double dPointX, double dPointY, double dPointZ, double dPointX2,
            double dPointY2, double dPointZ2, string csLayer, out long nId)
        {
            nId = 0;
            int nOldLayer = GetCurrentLayer();
            SetCurrentLayer(csLayer);
            int model = Lcad.DrwGetFirstObject(Program.HDraw, (int)Lcad.DRW_OBJECT.DRW_BLOCK);
            nId = Lcad.BlockAddLine(model, dPointX, dPointY, dPointX2, dPointY2);
            SetCurrentLayer(nOldLayer);
            return true;
        }
        /// <summary>
        /// Each array must hold at least three values. The triangle is drawn as a closed polyline
        /// whose first point is repeated at the end, and the computed area is discarded. Only X and
        /// Y reach the polyline.
        /// </summary>
        public static bool AddFace(double[] cPoint1, double[] cPoint2, double[] cPoint3, string csLayer, out long nId)
        {
            nId = 0;
            double dArea;
            TSPromptMng.AddPolyline(new List<AnPoint3d>() { new AnPoint3d(cPoint1[0],cPoint1[1],cPoint1[2]), new AnPoint3d(cPoint2[0],cPoint2[1],cPoint2[2]),
                new AnPoint3d(cPoint3[0],cPoint3[1],cPoint3[2]), new AnPoint3d(cPoint1[0],cPoint1[1],cPoint1[2])},csLayer, true, out dArea, out nId);
            return true;
        }

        /// <summary>
        /// Returns false only if the base AddPolyline does. When bIsFilled is true it sets
        /// ENT_PLINEGEN to true, and it applies the color in every case.
        /// </summary>
        public static bool AddPolyline(List<AnPoint3d> cPolyPoints, string csLayer, bool bIsClosed, bool bIsFilled, short nColorIndex, out double dArea, out long nPolyId)
        {
            if (!AddPolyline(cPolyPoints, csLayer, bIsClosed, out dArea, out nPolyId))
                return false;
            if (bIsFilled == true)
                Lcad.PropPutBool((int)nPolyId, (int)Lcad.ENT_PROPERTY.ENT_PLINEGEN, true);
            SetEntityColor(nPolyId, nColorIndex);
            return true;
        }

        /// <summary>
        /// The color index is written as its decimal text, and the result of PropPutStr is
        /// returned.
        /// </summary>
        public static bool SetEntityColor(long nEntityId, short nColorIndex)
        {
            return Lcad.PropPutStr((int)nEntityId, (int)Lcad.ENT_PROPERTY.ENT_COLOR_INDEX, nColorIndex.ToString());
        }

        /// <summary>
        /// Adds one vertex for each point, using X and Y only. dArea stays 0 unless bIsClosed is
        /// true. Always returns true.
        /// </summary>
        public static bool AddPolyline(List<AnPoint3d> cPolyPoints, string csLayer, bool bIsClosed, out double dArea, out long nObjectId)
        {
            nObjectId = 0;
            dArea = 0;
            int nOldLayer = GetCurrentLayer();
            SetCurrentLayer(csLayer);
            int model = Lcad.DrwGetFirstObject(Program.HDraw, (int)Lcad.DRW_OBJECT.DRW_BLOCK);
            int nPoly = Lcad.BlockAddPolyline(model, 0, bIsClosed, false);
            nObjectId = nPoly;
            foreach (AnPoint3d cPoint in cPolyPoints)
            {
                Lcad.PlineAddVer(nPoly, 0, cPoint.X, cPoint.Y);
            }
            if (bIsClosed)
            {
                // Shoelace formula over consecutive pairs, with the modulo closing the last point
                // back to the first. For the square (0,0),(2,0),(2,2),(0,2) the terms are 0, 4, 4
                // and 0, and |8|/2 gives 4. A repeated closing point, as in AddFace, adds a zero
                // term.
                for (int i = 0; i < cPolyPoints.Count; i++)
                {
                    AnPoint3d p1 = cPolyPoints[i];
                    AnPoint3d p2 = cPolyPoints[(i + 1) % cPolyPoints.Count];
                    dArea += p1.X * p2.Y - p2.X * p1.Y;
                }
                dArea = Math.Abs(dArea) / 2;
            }
            Lcad.PropPutInt(nPoly,(int)Lcad.ENT_PROPERTY.ENT_USER,KeyPline);
            SetCurrentLayer(nOldLayer);
            return true;
        }
    }
}
