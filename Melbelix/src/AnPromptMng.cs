using System;
using System.IO;
using System.Diagnostics;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;

using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;

namespace Melbelix
{
    /// <summary>
    /// Every member that callers use is static. Most of them act on whatever document
    /// Program.AnDocument reports as active at the moment of the call. MirrorEntity, MoveEntity,
    /// DrawHatch and DeleteEntity(ObjectId) instead reach the editor or database through
    /// MdiActiveDocument or HostApplicationServices.WorkingDatabase.
    /// </summary>
    class AnPromptMng
    {
        /// <summary>
        /// Recupera l'entity da id
        /// </summary>
        /// <param name="cObjectId">id</param>
        /// <param name="cEntity">Entity rappresentata dall'id</param>
        /// <returns>Ritorna true se è riuscito a recupearre l'entity</returns>
        public static bool GetEntityById(Int32 cObjectId, out DBObject cEntity)
        {
            // The integer is used as the native pointer behind an ObjectId. This is the same
            // conversion DrawProgressiva applies to the COM ObjectID values that the drawing calls
            // return.
            ObjectId cObjId = new ObjectId(new IntPtr(cObjectId));
            // Delegates so the null, erased and destroyed-document checks and the read transaction
            // live in one place.
            return GetEntityById(cObjId, out cEntity);
        }

        /// <summary>
        /// Recupera l'entity da id
        /// </summary>
        /// <param name="cObjectId">id</param>
        /// <param name="cEntity">Entity rappresentata dall'id</param>
        /// <returns>Ritorna true se è riuscito a recupearre l'entity</returns>
        public static bool GetEntityById(ObjectId cObjectId, out DBObject cEntity)
        {
            // The out value is cleared first, so the early exits below leave the caller with null
            // rather than an unassigned reference.
            cEntity = null;
            //se il database è stato modificato gli id ottenuti dalle comboBox non sono più validi
            if (Program.AnDocument.DocumentDestroyed) return false;
            // Null, invalid or erased ids are refused before any lock or transaction is taken. An
            // erased object would make GetObject throw anyway.
            if (cObjectId == ObjectId.Null || !cObjectId.IsValid || cObjectId.IsErased)
                return false;

            // The document comes from Program.AnDocument, not from the id itself. An id that
            // belongs to another open drawing therefore fails inside GetObject and ends in the
            // catch.
            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            // Locking lets the database be read even when the call comes from outside a command
            // context, such as a form event.
            using (mydoc.LockDocument())
            {
                Database db = Program.AnDocument.ActiveDatabase;
                try
                {
                    // The object is opened ForRead and handed back after the transaction is
                    // disposed. Callers in this class only read its Handle or reach it through its
                    // COM AcadObject, which does not depend on the transaction.
                    using (Transaction myT = db.TransactionManager.StartTransaction())
                    {
                        cEntity = myT.GetObject(cObjectId, OpenMode.ForRead);
                        // Committing a read-only transaction changes nothing in the drawing; it
                        // only closes it without the abort path.
                        myT.Commit();
                        return true;
                    }
                }
                catch
                {
                    // Any exception while opening the object collapses into false, so callers
                    // never see why a lookup failed.
                    return false;
                }
            }
        }

        /// <summary>
        /// Recupera l'entity da handle
        /// </summary>
        /// <param name="val">Handle dell'entity</param>
        /// <param name="cEntity">Entity rappresentata dall'handle</param>
        /// <returns>Ritorna true se è riuscito a recupearre l'entity</returns>
        public static bool GetEntityByHandle(Int64 val, out DBObject cEntity)
        {
            // Unlike the ObjectId overload, there is no DocumentDestroyed or erased check before
            // the lock. An erased handle is caught later, because opening it ForRead throws and
            // the catch returns false.
            cEntity = null;

            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {
                try
                {
                    Database db = Program.AnDocument.ActiveDatabase;
                    // The 64-bit value is the numeric form of a drawing handle; a handle displayed
                    // as hex 2F is passed as 47.
                    Handle hand = new Handle(val);
                    // The arguments ask the database not to create an id when the handle is
                    // unknown; the last argument is the reserved value 0. A handle that is not in
                    // the drawing ends here either with ObjectId.Null or with an exception, and
                    // both paths give false.
                    ObjectId cObjectId = db.GetObjectId(false, hand, 0);
                    if (cObjectId == ObjectId.Null) return false;
                    using (Transaction myT = db.TransactionManager.StartTransaction()) 
                    {
                        // The object is opened and returned in the same way as GetEntityById,
                        // after its transaction has closed.
                        cEntity = myT.GetObject(cObjectId, OpenMode.ForRead);
                        myT.Commit();
                        return true;
                    }
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Same handle-to-id translation as GetEntityByHandle, but the object is not opened, so no
        /// transaction is needed. On success cObjectId holds the id; on failure it is ObjectId.Null
        /// or whatever the failed lookup left.
        /// </summary>
        public static bool GetObjectIdByHandle(Int64 val, out ObjectId cObjectId)
        {
            cObjectId = ObjectId.Null;
            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {
                try
                {
                    Database db = Program.AnDocument.ActiveDatabase;
                    Handle hand = new Handle(val);
                    cObjectId = db.GetObjectId(false, hand, 0);
                    // Only this null check and the catch produce false; every other path falls
                    // through to true below.
                    if (cObjectId == ObjectId.Null) return false;
                }
                catch
                {
                    return false;
                }
            }
            // Reached only after the lookup succeeded inside the lock.
            return true;
        }

        /// <summary>
        /// Inverse of GetEntityByHandle: the object is opened through GetEntityById only to read
        /// Handle.Value. For a handle displayed as hex 1F4, nHandle becomes 500.
        /// </summary>
        public static bool GetHandleByObjectId(ObjectId cId, out Int64 nHandle)
        {
            // nHandle stays 0 on every false return, so 0 doubles as the value for no handle.
            nHandle = 0;
            if (Program.AnDocument.DocumentDestroyed) return false;
            DBObject cObj;
            bool bRes = GetEntityById(cId, out cObj);
            if (!bRes) return false;
            nHandle = cObj.Handle.Value;
            return true;
        }

        /// <summary>
        /// Int32 variant for ids obtained from COM ObjectID. It goes through the pointer-based
        /// GetEntityById overload.
        /// </summary>
        public static bool GetHandleByObjectId(Int32 cId, out Int64 nHandle)
        {
            nHandle = 0;
            if (Program.AnDocument.DocumentDestroyed) return false;
            DBObject cObj;
            bool bRes = GetEntityById(cId, out cObj);
            if (!bRes) return false;
            else nHandle = cObj.Handle.Value;
            return true;
        }

        /// <summary>
        /// Collects ids of every entity in the drawing whose DXF type name matches csEntType, with
        /// no user interaction. The array starts empty, so callers can iterate it even after a
        /// false return.
        /// </summary>
        public static bool GetEntitiesIdByType(string csEntType, out ObjectId[] objIdArray)
        {
            objIdArray = new ObjectId[0];

            //se il database è stato modificato gli id ottenuti dalle comboBox non sono più validi
            if (Program.AnDocument.DocumentDestroyed) return false;

            Editor ed = Program.AnDocument.ActiveEditor;

            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {
                try
                {
                    // Se ho un tipo di entity restringo la selezione
                    TypedValue[] typedValue;
                    // The filter pairs DXF group 0 (DxfCode.Start, the entity type name) with
                    // csEntType. A comma-separated value such as "LWPOLYLINE,POLYLINE" matches any
                    // of the listed types.
                    typedValue = new Autodesk.AutoCAD.DatabaseServices.TypedValue[] {new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)
                Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, csEntType)};
                    SelectionFilter sf = new SelectionFilter(typedValue);

                    // When nothing matches, the result carries no selection set. The null check
                    // below then returns false with the empty array.
                    PromptSelectionResult selRes = ed.SelectAll(sf);
                    SelectionSet objSel = selRes.Value;
                    if (objSel == null) { return false; }

                    // GetObjectIds copies the ids out of the selection set; no entity is opened,
                    // so no transaction is involved.
                    objIdArray = objSel.GetObjectIds();
                }
                catch (System.Exception ex)
                {
                    // Failures are reported twice, in a modal dialog and on the command line,
                    // before false is returned.
                    System.Windows.Forms.MessageBox.Show(ex.ToString());
                    ed.WriteMessage("Unexpected Error: " + ex.ToString());
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Aggiunge l'entity passata al database corrente
        /// </summary>
        /// <param name="cEntity">Entity</param>
        /// <returns>Ritorna true se è riuscito ad aggiungere l'entity al database</returns>
        public static bool AddEntityToDatabase(Entity cEntity, string csLayerName, out ObjectId cEntityId)
        {
            // No DocumentDestroyed check and no document lock here. A caller working outside a
            // command context has to hold the lock before calling.
            cEntityId = ObjectId.Null;
            Database db = Program.AnDocument.ActiveDatabase;
            using (Transaction myT = db.TransactionManager.StartTransaction())
            {
                // The block table only needs reading, but model space is opened ForWrite because
                // the entity is appended to it.
                BlockTable bt = (BlockTable)myT.GetObject(db.BlockTableId, OpenMode.ForRead);
                BlockTableRecord btr = (BlockTableRecord)myT.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                try
                {
                    // The layer is set before the append. A name that is not in the layer table
                    // makes the setter throw, so the catch returns false. The entity then stays
                    // outside the database and remains the caller's to dispose.
                    cEntity.Layer = csLayerName;
                    btr.AppendEntity(cEntity);
                    // Registers the new entity with the transaction started above. This lets the
                    // commit close it together with the other objects, and lets an uncommitted
                    // transaction roll the append back.
                    db.TransactionManager.AddNewlyCreatedDBObject(cEntity, true);
                    // The ObjectId only becomes meaningful after AppendEntity, so it is read here
                    // and not earlier.
                    cEntityId = cEntity.ObjectId;
                    myT.Commit();
                    return true;
                }
                catch
                {
                    // Returning from the catch disposes the transaction without a commit, so a
                    // failure after the append undoes it.
                    return false;
                }
            }
        }
        
        /// <summary>
        /// Funzione per selezionare un'entity a video
        /// </summary>
        /// <param name="cEntity">Entity selezionata (output)</param>
        /// <param name="csType">Tipo di entity</param>
        /// <param name="csPrompt">Messaggio nella riga di comando</param>
        /// <returns>Ritorna un intero con i seguenti valori:
        /// 0 = OK; 1 = REJECT; 2 = NONE;</returns>
        public static int SelectEntity(out Entity cEntity, string csType,
            string csPrompt)
        {
            // Return codes: 0 when an entity was read, 1 for a cancel, a destroyed document or an
            // exception while opening, and 2 for a prompt error, no selection set or an empty one.
            cEntity = null;

            //se il database è stato modificato gli id ottenuti dalle comboBox non sono più validi
            if (Program.AnDocument.DocumentDestroyed) return 1;

            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {
                //Messaggio
                if (string.IsNullOrEmpty(csPrompt)) 
                    csPrompt = "\nSelect a single entity";
                else csPrompt = "\n" + csPrompt;

                Editor ed = Program.AnDocument.ActiveEditor;

                PromptSelectionOptions selOpt = new PromptSelectionOptions();
                selOpt.MessageForAdding = csPrompt;
                // SingleOnly ends the prompt after one pick or window. A window can still catch
                // several objects, which is why only the first id is used below.
                selOpt.SingleOnly = true;
                PromptSelectionResult selRes = null;

                // With a type string such as "LWPOLYLINE", only matching entities can be picked.
                // An empty type lets any entity through.
                if (!string.IsNullOrEmpty(csType))
                {
                    // Se ho un tipo di entity restringo la selezione
                    TypedValue[] typedValue = new Autodesk.AutoCAD.DatabaseServices.TypedValue[1] 
                    {new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)
                    Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, csType)};
                    SelectionFilter sf = new SelectionFilter(typedValue);
                    //Richiedo la selezione a video
                    selRes = ed.GetSelection(selOpt, sf);
                }
                else selRes = ed.GetSelection(selOpt);

                // Cancel and Error are mapped to 1 and 2; any other status falls through to
                // reading the selection set.
                if (selRes.Status == PromptStatus.Cancel) return 1;
                else if (selRes.Status == PromptStatus.Error) return 2;

                SelectionSet objSel = selRes.Value;
                // A selection that produced no set is treated like an error.
                if (objSel == null) return 2;

                // Prendo il primo entity selezionato
                Database db = Program.AnDocument.ActiveDatabase;
                using (Transaction myT = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        ObjectId[] cObjectIdList = objSel.GetObjectIds();
                        foreach (ObjectId cId in cObjectIdList)
                        {
                            // The third argument also allows an erased object to be opened. The
                            // cast to Entity throws for a non-entity, which sends control to the
                            // catch. Commit and return happen on the first id, so any further ids
                            // in the set are ignored.
                            cEntity = (Entity)myT.GetObject(cId, OpenMode.ForRead, true);
                            myT.Commit();
                            return 0;
                        }
                    }
                    catch
                    {
                        // Any failure while reading the picked object is reported as 1, the same
                        // code as a cancel.
                        return 1;
                    }
                }
                // Reached when the selection set held no ids, since the loop body never ran.
                return 2; 
            }
        }

        /// <summary>
        /// Funzione per selezionare entità multiple a video
        /// </summary>
        /// <param name="cEntitiesId">entity selezionate</param>
        /// <param name="csType">Tipo di entity da filtrare</param>
        /// <param name="csPrompt">Messaggio nella riga di comando</param>
        /// <returns></returns>
        public static int SelectEntities(string csType,
            string csPrompt, out ObjectId[] cEntitiesId)
        {
            // Same return codes as SelectEntity: 0 with the ids filled in, 1 for a cancel, a
            // destroyed document or an exception, and 2 for an error or a missing selection set.
            // The ids start as an empty array, so callers can iterate them on any code.
            cEntitiesId = new ObjectId[0];

            //se il database è stato modificato gli id ottenuti dalle comboBox non sono più validi
            if (Program.AnDocument.DocumentDestroyed) return 1;

            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {

                // The default prompt text is the same one SelectEntity uses; a caller's text gets
                // a leading newline.
                if (string.IsNullOrEmpty(csPrompt)) 
                    csPrompt = "\nSelect a single entity";
                else csPrompt = "\n" + csPrompt;

                PromptSelectionOptions selOpt = new PromptSelectionOptions();
                selOpt.MessageForAdding = csPrompt;
                // The user keeps adding objects until Enter. With AllowDuplicates false, an object
                // that is picked twice appears only once in the returned ids.
                selOpt.SingleOnly = false;
                selOpt.AllowDuplicates = false;
                
                Editor ed = Program.AnDocument.ActiveEditor;
                PromptSelectionResult selRes = null;

                // An empty csType means no filter. Otherwise DXF group 0 restricts the pick to
                // those type names, and a comma-separated list allows several.
                if (!string.IsNullOrEmpty(csType))
                {

                // Se ho un tipo di entity restringo la selezione
                TypedValue[] typedValue = new Autodesk.AutoCAD.DatabaseServices.TypedValue[1] 
                {new Autodesk.AutoCAD.DatabaseServices.TypedValue((int)
                Autodesk.AutoCAD.DatabaseServices.DxfCode.Start, csType)};
                    
                SelectionFilter sf = new SelectionFilter(typedValue);
                selRes = ed.GetSelection(selOpt, sf);
                
                }
                else selRes = ed.GetSelection(selOpt);

                // A cancel gives 1 and an error gives 2; cEntitiesId is still the empty array in
                // both cases.
                if (selRes.Status == PromptStatus.Cancel) 
                { 
                    return 1; 
                }
                else if (selRes.Status == PromptStatus.Error) 
                { 
                    return 2; 
                }

                SelectionSet objSel = selRes.Value;
                if (objSel == null) return 2;

                try
                {
                    // Only ids are copied; nothing is opened, so no transaction is needed here.
                    cEntitiesId = objSel.GetObjectIds();
                }
                catch (System.Exception ex)
                {
                    // The editor is fetched again before reporting the error on the command line.
                    ed = Program.AnDocument.ActiveEditor;
                    ed.WriteMessage("Unexpected Error: " + ex.ToString());
                    return 1;
                }

                    return 0;
                } 
            }

        /// <summary>
        /// Funzione per selezionare un punto a video
        /// </summary>
        /// <param name="cPoint">Punto selezionato (output)</param>
        /// <param name="csPrompt">Messaggio nella riga di comando</param>
        /// <returns>Ritorna un intero con i seguenti valori:
        /// 0 = OK; 1 = REJECT; 2 = NONE; 3 = KEYWORD;</returns>
        public static int SelectPoint(out Point3d cPoint, string csPrompt)
        {
            // The prompt is adjusted before the destroyed-document check, so even the early return
            // has a normalised prompt. cPoint is set to the origin so every non-zero code leaves a
            // defined value.
            if (string.IsNullOrEmpty(csPrompt)) 
                csPrompt = "\nSelect a single point";
            else csPrompt = "\n" + csPrompt;

            cPoint = Point3d.Origin;

            //se il database è stato modificato gli id ottenuti dalle comboBox non sono più validi
            if (Program.AnDocument.DocumentDestroyed) return 1;

            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {
                // The options carry no keywords of their own; AllowNone lets the user press Enter
                // instead of picking.
                PromptPointOptions pPtOpts = new PromptPointOptions(csPrompt);
                //Richiedo la selezione a video
                pPtOpts.AllowNone = true;
                Editor ed = Program.AnDocument.ActiveEditor;
                // The returned point is in the current UCS, as Editor.GetPoint reports it.
                PromptPointResult pPtRes = ed.GetPoint(pPtOpts);

                // Enter (None) and Error both give 2, so callers cannot tell an empty reply from
                // an error.
                if (pPtRes.Status == PromptStatus.Cancel) return 1;
                else if (pPtRes.Status == PromptStatus.Error || pPtRes.Status == PromptStatus.None) return 2;
                else if (pPtRes.Status == PromptStatus.Keyword) return 3;
                //coordinate del punto
                cPoint = pPtRes.Value;
                // Only a successful pick reaches this point, with cPoint holding the picked
                // coordinates.
                return 0;
            }
        }

        /// <summary>
        /// Funzione per selezionare un valore a video
        /// </summary>
        /// <param name="cValue">Valore selezionato (output)</param>
        /// <param name="csPrompt">Messaggio nella riga di comando</param>
        /// <returns>Ritorna un intero con i seguenti valori:
        /// 0 = OK; 1 = REJECT; 2 = ERROR;</returns>
        public static int GetValue(out double cValue, string csPrompt)
        {
            // cValue is set to 0 first so the early returns hand back a defined number.
            cValue = 0;
            //se il database è stato modificato gli id ottenuti dalle comboBox non sono più validi
            if (Program.AnDocument.DocumentDestroyed) return 1;
            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {

                // Unlike SelectPoint, a caller's prompt is used as given, with no leading newline.
                // Only the default text starts with one.
                if (string.IsNullOrEmpty(csPrompt)) csPrompt = "\nInsert a value";

                // AllowNone lets the user answer with Enter. That status is neither Cancel nor
                // Error, so it reaches the Value read and returns 0.
                PromptDoubleOptions pPtOpts = new PromptDoubleOptions(csPrompt);
                //Richiedo la selezione a video
                pPtOpts.AllowNone = true;
                Editor ed = Program.AnDocument.ActiveEditor;
                PromptDoubleResult pPtRes = ed.GetDouble(pPtOpts);

                if (pPtRes.Status == PromptStatus.Cancel) return 1;
                else if (pPtRes.Status == PromptStatus.Error) return 2;
                // Only Cancel and Error are filtered above, so every other status ends here with
                // code 0.
                cValue = pPtRes.Value;
                return 0;
            }
        }

        /// <summary>
        /// Funzione per ottenere una stringa valore come input
        /// </summary>
        /// <param name="cText">Stringa </param>
        /// <param name="csPrompt">Messaggio nella riga di comando</param>
        /// <returns>Ritorna un intero con i seguenti valori:
        /// 0 = OK; 1 = REJECT; 2 = ERROR;</returns>
        public static int GetText(out string cText, string csPrompt, string csDefault)
        {
            // cText starts as an empty string, so the early returns never hand back null.
            cText = "";
            //se il database è stato modificato gli id ottenuti dalle comboBox non sono più validi
            if (Program.AnDocument.DocumentDestroyed) return 1;
            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {

                if (string.IsNullOrEmpty(csPrompt)) csPrompt = "\nInsert a value";

                // csDefault becomes the prompt's default value. AllowSpaces is left at its default
                // of false, so a space ends the input just like Enter.
                PromptStringOptions pPtOpts = new PromptStringOptions(csPrompt);
                pPtOpts.DefaultValue = csDefault;

                Editor ed = Program.AnDocument.ActiveEditor;
                // GetString returns a plain PromptResult; the text is read from StringResult
                // below.
                PromptResult pPtRes = ed.GetString(pPtOpts);

                if (pPtRes.Status == PromptStatus.Cancel) return 1;
                else if (pPtRes.Status == PromptStatus.Error) return 2;
                // Any status other than Cancel or Error is taken as success and returns 0 with
                // whatever StringResult holds.
                cText = pPtRes.StringResult;
                return 0;
            }
        }

        /// <summary>
        /// Funzione per selezionare un valore a video
        /// </summary>
        /// <param name="cValue">Valore selezionato (output)</param>
        /// <param name="csPrompt">Messaggio nella riga di comando</param>
        /// <returns>Ritorna un intero con i seguenti valori:
        /// 0 = OK; 1 = REJECT; 2 = ERROR;</returns>
        public static int GetAngle(out double cValue, string csPrompt)
        {
            // Same return codes as GetValue: 1 for a cancel or a destroyed document, 2 for an
            // error, and 0 otherwise.
            cValue = 0;
            //se il database è stato modificato gli id ottenuti dalle comboBox non sono più validi
            if (Program.AnDocument.DocumentDestroyed) return 1;
            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {

                if (string.IsNullOrEmpty(csPrompt)) csPrompt = "\nInsert a value";

                Editor ed = Program.AnDocument.ActiveEditor;
                // The user can type an angle or pick points on screen. The result is in radians,
                // so 90 degrees arrives as about 1.5708.
                PromptDoubleResult pPtRes = ed.GetAngle(csPrompt);

                if (pPtRes.Status == PromptStatus.Cancel) return 1;
                else if (pPtRes.Status == PromptStatus.Error) return 2;
                // Every status besides Cancel and Error reaches this read and returns 0.
                cValue = pPtRes.Value;
                return 0;
            }
        }

        /// <summary>
        /// Funzione per selezionare una list di punti a video
        /// </summary>
        /// <param name="numPoints">Numero di punti da selezionare</param>
        /// <param name="cPointsLine">Punti selezionati (output)</param>
        /// <returns>true se viene inserito l'intero numero di punti richiesto</returns>
        public static bool SelectPoints(Int32 numPoints, out List<Point3d> cPointsLine)
        {
            // Asks for numPoints points in turn and returns true only if none of the prompts was
            // cancelled or failed. On false, cPointsLine holds the points gathered before the
            // failure.
            Point3d cPoint = Point3d.Origin;
            //inserisce points nella lista
            cPointsLine = new List<Point3d>();

            // The counter is 1-based because it is appended to the prompt. For numPoints 3, the
            // prompts end in 1, 2 and 3, and three points are collected. A numPoints of 0 or less
            // skips the loop and returns true with an empty list.
            int i = 1;
            while (i <= numPoints)
            {
                // Each prompt is AnCustomResource.msgSelPoint followed by the counter. SelectPoint
                // adds the leading newline.
                int nEsito = AnPromptMng.SelectPoint(out cPoint,
                    AnCustomResource.msgSelPoint + i.ToString());

                // Only codes 1 and 2 stop the loop. Any other code, including 3, appends cPoint
                // and moves on.
                if (nEsito == 1)
                {
                    return false;
                }
                else if (nEsito == 2)
                {
                    return false;
                }

                cPointsLine.Add(cPoint);
                i++;
            }
            return true;
        }

        /// <summary>
        /// Funzione per selezione una polylinea esistente
        /// </summary>
        /// <param name="cPolyline">Restituisce la polyline selezionata</param>
        /// <returns>true se ok, altrimenti false</returns>
        public static bool SelectPolyline(out Entity cPolyline)
        {
            // The loop body runs once: success breaks out, while both failure codes return false.
            while (true)
            {
                // The filter admits both lightweight and old-style polylines, and the result comes
                // back as a plain Entity. Callers have to test its concrete type.
                int nErr = SelectEntity(out cPolyline, "LWPOLYLINE,POLYLINE",
                    AnCustomResource.msgSelPolyline);
                if (nErr == 1)
                {
                    // A cancel, a destroyed document or an opening error (code 1) also writes
                    // AnCustomResource.msgFindZero before giving up. Code 2 gives up silently.
                    Program.AnDocument.ActiveEditor.WriteMessage(AnCustomResource.msgFindZero);
                    return false;
                }
                else if (nErr == 2)
                {
                    return false;
                }
                else break;

            }
            return true;
        }

        /// <summary>
        /// Funzione per selezione una polylinea esistente
        /// </summary>
        /// <param name="cPolyline">Restituisce la polyline selezionata</param>
        /// <returns>true se ok, altrimenti false</returns>
        public static bool SelectPolyline2d(out Entity cPolyline)
        {
            // Same single-pass loop as SelectPolyline, with the same meaning for codes 1 and 2.
            while (true)
            {
                // Only lightweight polylines can be picked here, so the returned Entity can be
                // cast to Polyline by callers.
                int nErr = SelectEntity(out cPolyline, "LWPOLYLINE", 
                    AnCustomResource.msgSelPolyline);
                if (nErr == 1)
                {
                    Program.AnDocument.ActiveEditor.WriteMessage(AnCustomResource.msgFindZero);
                    return false;
                }
                else if (nErr == 2)
                {
                    return false;
                }
                else break;

            }
            return true;
        }

        /// <summary>
        /// Funzione per disegnare una polyline 3D a partire dai punti passati in input
        /// </summary>
        /// <param name="cPoints">Punti di inserimento della polyline</param>
        /// <param name="csLayerName">Layer di appartenenza</param>
        public static Acad3DPolyline DrawPolyline3D(List<Point3d> cPoints,
            string csLayerName, bool bLayerIsHidden)
        {
            // Null is returned for a destroyed document or fewer than two points. A two-point list
            // is the smallest accepted input.
            if (Program.AnDocument.DocumentDestroyed) return null;
            if (cPoints.Count < 2) return null;

            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {

                // Each Point3d becomes a three-element double array so the ArrayList overload,
                // which does the drawing, can flatten it.
                ArrayList arrPoints = new ArrayList();

                foreach (Point3d point in cPoints)
                {
                    double[] point1 = { point.X, point.Y, point.Z };
                    arrPoints.Add(point1);
                }

                // The call locks the document again inside the lock already held here, and passes
                // bLayerIsHidden on unchanged.
                return DrawPolyline3D(arrPoints, csLayerName, bLayerIsHidden);
            }
        }

        /// <summary>
        /// Funzione per disegnare una polyline 3D a partire dai punti passati in input
        /// </summary>
        /// <param name="cPoints">Punti di inserimento della polyline</param>
        /// <param name="csLayerName">Layer di appartenenza</param>
        public static Acad3DPolyline DrawPolyline3D(List<Point3d> cPoints,
            string csLayerName, bool bLayerIsHidden, short nColorIndex)
        {
            if (Program.AnDocument.DocumentDestroyed) return null;
            // The same two-point minimum is checked here, so the nested call below cannot return
            // null for that reason.
            if (cPoints.Count < 2) return null;

            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {

                ArrayList arrPoints = new ArrayList();

                foreach (Point3d point in cPoints)
                {
                    double[] point1 = { point.X, point.Y, point.Z };
                    arrPoints.Add(point1);
                }

                Acad3DPolyline cRes = DrawPolyline3D(arrPoints, csLayerName, bLayerIsHidden);

                // The short is cast straight to an ACAD_COLOR value, so nColorIndex is an AutoCAD
                // Color Index number; 1 gives red.
                cRes.color = (ACAD_COLOR)nColorIndex;

                return cRes;
            }
        }

        /// <summary>
        /// Funzione per disegnare una polyline 3D a partire dai punti passati in input
        /// </summary>
        /// <param name="cPointsLine">Punti di inserimento della polyline</param>
        /// <param name="csLayerName">Layer di appartenenza</param>
        public static Acad3DPolyline DrawPolyline3D(ArrayList cPointsLine,
            string csLayerName, bool bLayerIsHidden)
        {
            //se il database è stato modificato gli id ottenuti dalle comboBox non sono più validi
            if (Program.AnDocument.DocumentDestroyed) return null;
            // la polyline deve avere almeno 2 punti
            if (cPointsLine.Count < 2) return null;

            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {
                // The points are flattened into one array of x, y, z triples. Two points (0,0,0)
                // and (10,0,5) become {0,0,0,10,0,5}. Each element must be a double[] of exactly
                // three values for the six-slot array to be filled exactly.
                double[] db = new double[cPointsLine.Count * 3];

                int i = 0;
                foreach (double[] cPoints in cPointsLine)
                {
                    foreach (double dPoint in cPoints)
                    {
                        db[i] = dPoint; i++;
                    }
                }

                AcadDatabase cDwg = Program.AnDocument.ActiveAcadDatabase;
                // The 3D polyline is added through the COM model space of the active drawing, so
                // it is database-resident as soon as the call returns.
                Acad3DPolyline resPolyLine = cDwg.ModelSpace.Add3DPoly(db);
                // With no layer name, the polyline stays on the current layer.
                if (!string.IsNullOrEmpty(csLayerName))
                {
                    resPolyLine.Layer = csLayerName;
                }

                return resPolyLine;
            }
        }

        /// <summary>
        /// Builds an old-style polyline from a list of coordinate arrays laid out as x, y, z
        /// triples. Null is returned for a destroyed document or fewer than two entries.
        /// </summary>
        public static AcadPolyline DrawPolyline(List<double[]> cPointsLine, 
            string csLayerName)
        {
            //se il database è stato modificato gli id ottenuti dalle comboBox non sono più validi
            if (Program.AnDocument.DocumentDestroyed) return null;
            // la polyline deve avere almeno 2 punti
            if (cPointsLine.Count < 2) return null;

            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {

                // Three slots per entry: five entries give an array of fifteen doubles. Entries
                // with a length other than three shift or overflow the layout.
                double[] db = new double[cPointsLine.Count * 3];

                int i = 0;
                foreach (double[] cPoints in cPointsLine)
                {
                    foreach (Double dPoint in cPoints)
                    {
                        db[i] = dPoint; i++;
                    }
                }

                AcadDatabase cDwg = Program.AnDocument.ActiveAcadDatabase;
                // AddPolyline creates a heavyweight polyline, unlike the Add3DPoly call used by
                // DrawPolyline3D.
                AcadPolyline resPolyLine = cDwg.ModelSpace.AddPolyline(db);
                if (!string.IsNullOrEmpty(csLayerName))
                {
                    resPolyLine.Layer = csLayerName;
                }

                return resPolyLine;
            }
        }

        /// <summary>
        /// Same as the double[] overload, but each Point3d writes exactly three values, so the
        /// layout cannot drift. Two points give six doubles.
        /// </summary>
        public static AcadPolyline DrawPolyline(List<Point3d> cPointsLine,
            string csLayerName)
        {
            //se il database è stato modificato gli id ottenuti dalle comboBox non sono più validi
            if (Program.AnDocument.DocumentDestroyed) return null;
            // la polyline deve avere almeno 2 punti
            if (cPointsLine.Count < 2) return null;
            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {

                double[] db = new double[cPointsLine.Count * 3];

                int i = 0;
                foreach (Point3d cPoints in cPointsLine)
                {
                    db[i] = cPoints.X; i++;
                    db[i] = cPoints.Y; i++;
                    db[i] = cPoints.Z; i++;
                }

                AcadDatabase cDwg = Program.AnDocument.ActiveAcadDatabase;
                AcadPolyline resPolyLine = cDwg.ModelSpace.AddPolyline(db);
                if (!string.IsNullOrEmpty(csLayerName))
                {
                    resPolyLine.Layer = csLayerName;
                }

                return resPolyLine;
            }
        }

        /// <summary>
        /// Same flattening and AddPolyline call as the Point3d overload, followed by a colour
        /// assignment.
        /// </summary>
        public static AcadPolyline DrawPolyline(List<Point3d> cPointsLine,
            string csLayerName, short nColorIndex)
        {
            //se il database è stato modificato gli id ottenuti dalle comboBox non sono più validi
            if (Program.AnDocument.DocumentDestroyed) return null;
            // la polyline deve avere almeno 2 punti
            if (cPointsLine.Count < 2) return null;
            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {
                double[] db = new double[cPointsLine.Count * 3];

                int i = 0;
                foreach (Point3d cPoints in cPointsLine)
                {
                    db[i] = cPoints.X; i++;
                    db[i] = cPoints.Y; i++;
                    db[i] = cPoints.Z; i++;
                }

                AcadDatabase cDwg = Program.AnDocument.ActiveAcadDatabase;
                AcadPolyline resPolyLine = cDwg.ModelSpace.AddPolyline(db);
                if (!string.IsNullOrEmpty(csLayerName))
                {
                    resPolyLine.Layer = csLayerName;
                }
                // The colour is set after the layer, as an AutoCAD Color Index number cast to
                // ACAD_COLOR, which overrides the layer colour.
                resPolyLine.color = (ACAD_COLOR)nColorIndex;

                return resPolyLine;
            }
        }

        /// <summary>
        /// Funzione per disegnare una linea  a partire dai punti passati in input
        /// </summary>
        /// <param name="cPoint1">Punto iniziale della linea</param>
        /// <param name="cPoint2">Punto finale della linea</param>
        public static void DrawLine(double[] cPoint1, double[] cPoint2)
        {
            // This overload draws on the current layer, returns nothing, and reports errors only
            // on the command line.
            if (Program.AnDocument.DocumentDestroyed) return;

            try
            {
                Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                    Program.AnDocument.ActiveDocument;
                using (mydoc.LockDocument())
                {

                    AcadDatabase cDwg = Program.AnDocument.ActiveAcadDatabase;
                    AcadLine resLine = cDwg.ModelSpace.AddLine(cPoint1, cPoint2);
                    // "ByLayer" makes the line take its linetype from the layer it ends up on.
                    resLine.Linetype = "ByLayer";
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions are swallowed after being printed, so callers cannot tell whether a
                // line was drawn.
                Program.AnDocument.ActiveEditor.WriteMessage(ex.Message);
            }
        }

        /// <summary>
        /// Funzione per disegnare una linea  a partire dai punti passati in input
        /// </summary>
        /// <param name="cPointStart">Punto iniziale della linea</param>
        /// <param name="cPointEnd">Punto finale della linea</param>
        public static AcadLine DrawLine(Point3d cPointStart, Point3d cPointEnd,
            string csLayerName)
        {
            //se il database è stato modificato gli id ottenuti dalle comboBox non sono più validi
            if (Program.AnDocument.DocumentDestroyed) return null;

            // Returns the COM line on success and null after printing the message on failure.
            try
            {
                Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                    Program.AnDocument.ActiveDocument;
                using (mydoc.LockDocument())
                {

                    // COM drawing calls take points as three-element double arrays, so the Point3d
                    // values are copied into that form.
                    double[] cPoint1 = { cPointStart.X, cPointStart.Y, cPointStart.Z };
                    double[] cPoint2 = { cPointEnd.X, cPointEnd.Y, cPointEnd.Z };
                    
                    AcadDatabase cDwg = Program.AnDocument.ActiveAcadDatabase;
                    AcadLine resLine = cDwg.ModelSpace.AddLine(cPoint1, cPoint2);
                    resLine.Linetype = "ByLayer";
                    if (!string.IsNullOrEmpty(csLayerName))
                    {
                        resLine.Layer = csLayerName;
                    }

                    return resLine;
                }
            }
            catch (System.Exception ex)
            {
                Program.AnDocument.ActiveEditor.WriteMessage(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns null without drawing when the current layer is locked, as reported by
        /// AnLayerMngr.IsCurrentLayerLocked. DrawProgressiva checks for that null.
        /// </summary>
        public static AcadLine DrawLine(Point3d cPointStart, Point3d cPointEnd,
            string csLayerName, short nColorIndex)
        {
            //se il database è stato modificato gli id ottenuti dalle comboBox non sono più validi
            if (Program.AnDocument.DocumentDestroyed) return null;

            // The same AnLayerMngr instance is used both for the lock check and for the layer call
            // below.
            AnLayerMngr cLyrMng = new AnLayerMngr();
            if (cLyrMng.IsCurrentLayerLocked()) return null;

            try
            {
                Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                    Program.AnDocument.ActiveDocument;
                using (mydoc.LockDocument())
                {

                    double[] cPoint1 = { cPointStart.X, cPointStart.Y, cPointStart.Z };
                    double[] cPoint2 = { cPointEnd.X, cPointEnd.Y, cPointEnd.Z };

                    AcadDatabase cDwg = Program.AnDocument.ActiveAcadDatabase;
                    AcadLine resLine = cDwg.ModelSpace.AddLine(cPoint1, cPoint2);
                    resLine.Linetype = "ByLayer";
                    if (!string.IsNullOrEmpty(csLayerName))
                    {
                        ObjectId cId;
                        // This is the only DrawLine overload that calls AnLayerMngr.Create with
                        // the target name before assigning Layer. The id it hands back is not used
                        // afterwards.
                        cLyrMng.Create(csLayerName, true, null, false, out cId);
                        
                        resLine.Layer = csLayerName;
                    }
                    // The colour is applied after the layer, as an AutoCAD Color Index number.
                    resLine.color = (ACAD_COLOR)nColorIndex;

                    return resLine;
                }
            }
            catch (System.Exception ex)
            {
                Program.AnDocument.ActiveEditor.WriteMessage(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Funzione per disegnare una linea dato un layer
        /// </summary>
        /// <param name="cPoint1">Punto iniziale della linea</param>
        /// <param name="cPoint2">Punto finale della linea</param>
        public static void DrawLine(string csCurLayer, 
            double[] cPoint1, double[] cPoint2)
        {
            // The layer is the first argument in this overload; an empty name leaves the line on
            // the current layer.
            if (Program.AnDocument.DocumentDestroyed) return;

            try
            {
                Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                    Program.AnDocument.ActiveDocument;
                using (mydoc.LockDocument())
                {
                    AcadDatabase cDwg = Program.AnDocument.ActiveAcadDatabase;
                    AcadLine resLine = cDwg.ModelSpace.AddLine(cPoint1, cPoint2);
                    resLine.Linetype = "ByLayer";
                    if (!string.IsNullOrEmpty(csCurLayer)) resLine.Layer = csCurLayer;
                }
            }
            catch (System.Exception ex)
            {
                Program.AnDocument.ActiveEditor.WriteMessage(ex.Message);
            }
        }

        /// <summary>
        /// Adds a point entity on the current layer with no error handling, so COM exceptions reach
        /// the caller.
        /// </summary>
        public static AcadPoint DrawPoint(Point3d cPoint)
        {
            if (Program.AnDocument.DocumentDestroyed) return null;

            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {
                AcadDatabase cDwg = Program.AnDocument.ActiveAcadDatabase;
                double[] cPoint1 = { cPoint.X, cPoint.Y, cPoint.Z };
                return cDwg.ModelSpace.AddPoint(cPoint1);
            }
        }

        /// <summary>
        /// Same as DrawPoint, then moves the point to csLayer when a name is given.
        /// </summary>
        public static AcadPoint DrawPoint(Point3d cPoint, string csLayer)
        {
            if (Program.AnDocument.DocumentDestroyed) return null;

            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {
                AcadDatabase cDwg = Program.AnDocument.ActiveAcadDatabase;
                double[] cPoint1 = { cPoint.X, cPoint.Y, cPoint.Z };
                AcadPoint pPoint = cDwg.ModelSpace.AddPoint(cPoint1);
                if (!string.IsNullOrEmpty(csLayer)) pPoint.Layer = csLayer;
                return pPoint;
            }
        }

        /// <summary>
        /// cPointOrig is the top-left corner: width runs along +X and height downward along -Y. For
        /// origin (10,20), width 4 and height 3, the corners are (10,20), (14,20), (14,17) and
        /// (10,17). The three computed corners get Z 0, while the origin keeps its own Z.
        /// </summary>
        public static AcadPolyline DrawRect(Point3d cPointOrig, Double dHeight, Double dWidth,
            string csLayer)
        {
            if (Program.AnDocument.DocumentDestroyed) return null;
            
            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {
                Point3d pPoint2 = new Point3d(cPointOrig.X + dWidth, cPointOrig.Y, 0);
                Point3d pPoint3 = new Point3d(cPointOrig.X + dWidth, cPointOrig.Y - dHeight, 0);
                Point3d pPoint4 = new Point3d(cPointOrig.X, cPointOrig.Y - dHeight, 0);
                List<Point3d> cPointsLine = new List<Point3d>();

                cPointsLine.Add(cPointOrig);
                cPointsLine.Add(pPoint2);
                cPointsLine.Add(pPoint3);
                cPointsLine.Add(pPoint4);

                // DrawPolyline locks the document again and applies the layer; four points pass
                // its two-point minimum.
                AcadPolyline pPolyline = AnPromptMng.DrawPolyline(cPointsLine, csLayer);
                // Closing the polyline draws the fourth side back to the origin, so only four
                // vertices are needed.
                pPolyline.Closed = true;

                return pPolyline;
            }
        }

        /// <summary>
        /// Adds a circle of the given radius on the current layer, centred at the given point.
        /// </summary>
        public static AcadCircle DrawCircle(Point3d cPointCenter, Double dRafius)
        {
            if (Program.AnDocument.DocumentDestroyed) return null;

            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {
                AcadDatabase cDwg = Program.AnDocument.ActiveAcadDatabase;
                double[] cPoint1 = { cPointCenter.X, cPointCenter.Y, cPointCenter.Z };
                return cDwg.ModelSpace.AddCircle(cPoint1, dRafius);
            }
        }

        /// <summary>
        /// Same as the two-argument DrawCircle, then moves the circle to csLayer when a name is
        /// given.
        /// </summary>
        public static AcadCircle DrawCircle(Point3d cPointCenter, Double dRafius,
            string csLayer)
        {
            if (Program.AnDocument.DocumentDestroyed) return null;

            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {
                AcadDatabase cDwg = Program.AnDocument.ActiveAcadDatabase;
                double[] cPoint1 = { cPointCenter.X, cPointCenter.Y, cPointCenter.Z };
                AcadCircle pCircle = cDwg.ModelSpace.AddCircle(cPoint1, dRafius);
                if (!string.IsNullOrEmpty(csLayer)) pCircle.Layer = csLayer;
                return pCircle;
            }
        }

        /// <summary>
        /// The layer is applied first and the colour index second. DrawProgressiva uses this
        /// overload with index 1.
        /// </summary>
        public static AcadCircle DrawCircle(Point3d cPointCenter, Double dRafius,
            string csLayer, short nColorIndex)
        {
            if (Program.AnDocument.DocumentDestroyed) return null;

            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {
                AcadDatabase cDwg = Program.AnDocument.ActiveAcadDatabase;
                double[] cPoint1 = { cPointCenter.X, cPointCenter.Y, cPointCenter.Z };
                AcadCircle pCircle = cDwg.ModelSpace.AddCircle(cPoint1, dRafius);
                if (!string.IsNullOrEmpty(csLayer)) pCircle.Layer = csLayer;
                pCircle.color = (ACAD_COLOR)nColorIndex;
                return pCircle;
            }
        }

        /// <summary>
        /// aggiorna le coordinate dell'oggetto di testo
        /// </summary>
        public static bool SetTextPosition(ObjectId cTextId, Point3d cPointPosition)
        {
            // Moves an existing single-line text. It returns false for an invalid or erased id, a
            // lookup failure, an object that is not AcadText, or any COM exception.
            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {
                try
                {
                    // Checked again even though GetEntityById checks the same thing; the lock is
                    // already held when GetEntityById takes it again.
                    if (!cTextId.IsValid || cTextId.IsErased) return false;
                    DBObject cObj;
                    bool bRes = GetEntityById(cTextId, out cObj);
                    if (!bRes) return false;
                    // The managed object is used only to reach its COM wrapper. The change is made
                    // through COM, so no transaction is needed.
                    AcadText cText = cObj.AcadObject as AcadText;
                    if (cText == null) return false;
                    //convert to 3d coordinates
                    double[] cPoint1 = { cPointPosition.X, cPointPosition.Y, cPointPosition.Z };
                    // The point is applied as given, as a three-element array.
                    cText.InsertionPoint = cPoint1;
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Same pattern as SetTextPosition, but for a line entity: both ends are replaced together.
        /// An object that is not an AcadLine returns false.
        /// </summary>
        public static bool SetLinePosition(ObjectId cTextId, 
            Point3d cPointStart, Point3d cPointEnd)
        {
            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {
                try
                {
                    if (!cTextId.IsValid || cTextId.IsErased) return false;
                    DBObject cObj;
                    bool bRes = GetEntityById(cTextId, out cObj);
                    if (!bRes) return false;
                    AcadLine cText = cObj.AcadObject as AcadLine;
                    if (cText == null) return false;
                    //convert to 3d coordinates
                    double[] cPoint1 = { cPointStart.X, cPointStart.Y, cPointStart.Z };
                    double[] cPoint2 = { cPointEnd.X, cPointEnd.Y, cPointEnd.Z };
                    // Start and end are set one after the other; if the second assignment throws,
                    // the first change remains and false is returned.
                    cText.StartPoint = cPoint1;
                    cText.EndPoint = cPoint2;
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Replaces the string of an existing single-line text through its COM wrapper. Multiline
        /// text is not an AcadText and returns false.
        /// </summary>
        public static bool SetTextValue(ObjectId cTextId, string cText)
        {
            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {
                try
                {
                    if (!cTextId.IsValid || cTextId.IsErased) return false;
                    DBObject cObj;
                    bool bRes = GetEntityById(cTextId, out cObj);
                    if (!bRes) return false;
                    AcadText cTextObj = cObj.AcadObject as AcadText;
                    if (cTextObj == null) return false;
                    cTextObj.TextString = cText;
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Adds single-line text with its insertion point at cPoint1 and height dHeight. There is
        /// no try block, so COM errors reach the caller.
        /// </summary>
        public static AcadText DrawText(string csText, Point3d cPoint1, double dHeight,
            string csCurLayer)
        {
            //se il database è stato modificato gli id ottenuti dalle comboBox non sono più validi
            if (Program.AnDocument.DocumentDestroyed) return null;


            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {
                AcadDatabase cDwg = Program.AnDocument.ActiveAcadDatabase;
                AcadText pText = cDwg.ModelSpace.AddText(csText,
                    new double[3] { cPoint1.X, cPoint1.Y, cPoint1.Z }, dHeight);
                if (!string.IsNullOrEmpty(csCurLayer)) pText.Layer = csCurLayer;
                return pText;
            }
        }

        /// <summary>
        /// Same as the four-argument DrawText, followed by a colour index override.
        /// </summary>
        public static AcadText DrawText(string csText, Point3d cPoint1, double dHeight,
            string csCurLayer, short nColorIndex)
        {
            //se il database è stato modificato gli id ottenuti dalle comboBox non sono più validi
            if (Program.AnDocument.DocumentDestroyed) return null;


            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {
                AcadDatabase cDwg = Program.AnDocument.ActiveAcadDatabase;
                AcadText pText = cDwg.ModelSpace.AddText(csText,
                    new double[3] { cPoint1.X, cPoint1.Y, cPoint1.Z }, dHeight);
                if (!string.IsNullOrEmpty(csCurLayer)) pText.Layer = csCurLayer;
                pText.color = (ACAD_COLOR)nColorIndex;
                return pText;
            }
        }

        /// <summary>
        /// Draws text and then turns it a quarter turn about its own insertion point. Errors are
        /// printed with EditorWriteMessage and give null.
        /// </summary>
        public static AcadText DrawVertText(string csText, Point3d cPoint1, double dHeight,
            string csCurLayer)
        {
            if (Program.AnDocument.DocumentDestroyed) return null;

            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {
                try
                {
                    AcadDatabase cDwg = Program.AnDocument.ActiveAcadDatabase;
                    AcadText cText = cDwg.ModelSpace.AddText(csText,
                        new double[3] { cPoint1.X, cPoint1.Y, cPoint1.Z }, dHeight);
                    //ruoto il testo di 90 gradi
                    double vAngle = System.Math.PI / 2;
                    // Rotate takes radians, so PI/2 is 90 degrees counterclockwise and the text
                    // reads from bottom to top.
                    cText.Rotate(new double[3] { cPoint1.X, cPoint1.Y, cPoint1.Z }, vAngle);

                    if (!string.IsNullOrEmpty(csCurLayer)) cText.Layer = csCurLayer;
                    return cText;
                }
                catch (System.Exception ex)
                {
                    // EditorWriteMessage adds no newline, so the message follows whatever is
                    // already on the command line.
                    EditorWriteMessage(ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// The vertical text variant with a colour, used by DrawProgressiva with index 1.
        /// </summary>
        public static AcadText DrawVertText(string csText, Point3d cPoint1, double dHeight,
            string csCurLayer, short nColorIndex)
        {
            if (Program.AnDocument.DocumentDestroyed) return null;

            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {
                try
                {
                    AcadDatabase cDwg = Program.AnDocument.ActiveAcadDatabase;
                    AcadText cText = cDwg.ModelSpace.AddText(csText,
                        new double[3] { cPoint1.X, cPoint1.Y, cPoint1.Z }, dHeight);
                    //ruoto il testo di 90 gradi
                    double vAngle = System.Math.PI / 2;
                    // The rotation pivots on the insertion point, so the text's anchor stays at
                    // cPoint1 after turning.
                    cText.Rotate(new double[3] { cPoint1.X, cPoint1.Y, cPoint1.Z }, vAngle);

                    if (!string.IsNullOrEmpty(csCurLayer)) cText.Layer = csCurLayer;
                    cText.color = (ACAD_COLOR)nColorIndex;
                    return cText;
                }
                catch (System.Exception ex)
                {
                    EditorWriteMessage(ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Variant taking the insertion point already as a double array. That array is handed
        /// straight to AddText, so it must hold three coordinates.
        /// </summary>
        public static AcadText DrawText(string csText, double[] cPoint1, double dHeight,
            string csCurLayer)
        {
            //se il database è stato modificato gli id ottenuti dalle comboBox non sono più validi
            if (Program.AnDocument.DocumentDestroyed) return null;


            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {
                AcadDatabase cDwg = Program.AnDocument.ActiveAcadDatabase;
                AcadText pText = cDwg.ModelSpace.AddText(csText, cPoint1, dHeight);
                if (!string.IsNullOrEmpty(csCurLayer)) pText.Layer = csCurLayer;
                return pText;
            }
        }

        /// <summary>
        /// Funzione per tutto ciò che sopra in più con l'angolo
        /// </summary>
        public static AcadText DrawText(string csText, Point3d cPoint1, double dHeight,
            double dAngle, string csLayer)
        {
            //se il database è stato modificato gli id ottenuti dalle comboBox non sono più validi
            if (Program.AnDocument.DocumentDestroyed) return null;


            // Rotates by an arbitrary angle after creation. dAngle is in radians, so PI/4 gives a
            // 45-degree text.
            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {
                try
                {
                    AcadDatabase cDwg = Program.AnDocument.ActiveAcadDatabase;
                    AcadText cText = cDwg.ModelSpace.AddText(csText,
                        new double[3] { cPoint1.X, cPoint1.Y, cPoint1.Z }, dHeight);
                    // Rotation is about the insertion point, matching the point used to create the
                    // text.
                    cText.Rotate(new double[3] { cPoint1.X, cPoint1.Y, cPoint1.Z }, dAngle);
                    if (!string.IsNullOrEmpty(csLayer)) cText.Layer = csLayer;
                    return cText;
                }
                catch (System.Exception ex)
                {
                    EditorWriteMessage(ex.Message); return null;
                }
            }
        }

        /// <summary>
        /// Funzione per disegnare una faccia 3D
        /// </summary>
        public static Acad3DFace DrawFace(string csCurLayer, double[] cPoint1,
            double[] cPoint2, double[] cPoint3, double[] cPoint4)
        {
            // Creates a 3D face from four corners given as three-element arrays. The corners are
            // passed to Add3DFace in the order given.
            if (Program.AnDocument.DocumentDestroyed) return null;

            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {
                AcadDatabase cDwg = Program.AnDocument.ActiveAcadDatabase;
                Acad3DFace pFace = cDwg.ModelSpace.Add3DFace(cPoint1, cPoint2, cPoint3, cPoint4);
                if (!string.IsNullOrEmpty(csCurLayer)) pFace.Layer = csCurLayer;
                return pFace;
            }
        }

        /// <summary>
        /// Converts the Point3d corners to arrays and delegates, so the destroyed-document check
        /// happens only in the array overload it calls.
        /// </summary>
        public static Acad3DFace DrawFace(string csCurLayer, Point3d cP1,
            Point3d cP2, Point3d cP3, Point3d cP4)
        {
            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {

                double[] cPoint1 = { cP1.X, cP1.Y, cP1.Z };
                double[] cPoint2 = { cP2.X, cP2.Y, cP2.Z };
                double[] cPoint3 = { cP3.X, cP3.Y, cP3.Z };
                double[] cPoint4 = { cP4.X, cP4.Y, cP4.Z };
            // The nested overload locks the document again inside this lock.
            return DrawFace(csCurLayer, cPoint1, cPoint2, cPoint3, cPoint4);
                }
        }

        public static Acad3DFace DrawFace(string csCurLayer, Point3d cP1,
            Point3d cP2, Point3d cP3, Point3d cP4, int nColorIndex)
        {
            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {

                double[] cPoint1 = { cP1.X, cP1.Y, cP1.Z };
                double[] cPoint2 = { cP2.X, cP2.Y, cP2.Z };
                double[] cPoint3 = { cP3.X, cP3.Y, cP3.Z };
                double[] cPoint4 = { cP4.X, cP4.Y, cP4.Z };
                Acad3DFace cFace = DrawFace(csCurLayer, cPoint1, cPoint2, cPoint3, cPoint4);
                // This overload takes the colour as an int, not a short, before casting it to
                // ACAD_COLOR.
                cFace.color = (ACAD_COLOR)nColorIndex;
                return cFace;
            }
        }

        /// <summary>
        /// Funzione per disegnare un hatch a partire da una polylinea
        /// </summary>
        /// <param name="pLineId">Id della polylinea chiusa di riferimento</param>
        /// <param name="csLayer">Layer di appartenenza</param>
        /// <returns></returns>
        public static AcadHatch DrawHatch(ObjectId pLineId, string csLayer)
        {
            // Only the id is checked before locking; there is no DocumentDestroyed test in this
            // method.
            if (pLineId.IsErased || !pLineId.IsValid) return null;

            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {

                // The hatch goes into the working database, and errors go to the MDI active
                // document's editor. Both are fetched directly rather than through
                // Program.AnDocument.
                Database cDatabase = HostApplicationServices.WorkingDatabase;
                // The transaction is created without a using block and disposed in the finally
                // clause. Every exit, including the null return from the catch, therefore ends it.
                Transaction tr = cDatabase.TransactionManager.StartTransaction();

                Editor ed = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;

                try
                {
                    BlockTable bt;
                    bt = (BlockTable)tr.GetObject(cDatabase.BlockTableId, OpenMode.ForWrite);

                    BlockTableRecord modelSpace;
                    modelSpace = (BlockTableRecord)tr.GetObject(
                                    bt[BlockTableRecord.ModelSpace],
                                    OpenMode.ForWrite);

                    Point2d cPoint = new Point2d(0, 0);

                    ObjectIdCollection cObjIdColl = new ObjectIdCollection();
                    cObjIdColl.Add(pLineId);

                    // A solid fill, normal to world Z at elevation 0, places the hatch in the WCS
                    // XY plane.
                    Hatch cHatch = new Hatch();
                    Vector3d axis = new Vector3d(0, 0, 1);
                    cHatch.Normal = axis;
                    cHatch.Elevation = 0;
                    cHatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");

                    if (!string.IsNullOrEmpty(csLayer)) cHatch.Layer = csLayer;

                    // The hatch is made database-resident before Associative is set and the loop
                    // is appended. The association with the boundary object needs the hatch to be
                    // in the database first.
                    modelSpace.AppendEntity(cHatch);
                    tr.AddNewlyCreatedDBObject(cHatch, true);
                    cHatch.Associative = true;
                    // The single boundary is the object at pLineId. If that boundary cannot form a
                    // valid loop, this call or EvaluateHatch throws, and nothing is committed.
                    cHatch.AppendLoop(HatchLoopTypes.Default, cObjIdColl);
                    // EvaluateHatch computes the fill from the loop; without it the hatch would
                    // have a boundary but no computed fill.
                    cHatch.EvaluateHatch(true);

                    tr.Commit();

                    // The COM wrapper is taken after the commit; the cast gives null if the object
                    // does not map to AcadHatch.
                    AcadHatch cRes = cHatch.AcadObject as AcadHatch;

                    return cRes;
                }
                catch (System.Exception ex)
                {
                    ed.WriteMessage(ex.ToString());
                    return null;
                }
                finally
                {
                    tr.Dispose();
                }
            }
        }

        /// <summary>
        /// Funzione per ruotare un entity dato l'id del entity
        /// </summary>
        /// <param name="cObjectId">ObjectId di riferimento</param>
        /// <param name="dAngle">Angolo di rotazione</param>
        /// <param name="cPoint">Punto di applicazione</param>
        /// <returns>Ritorna true se è riuscito ad eseguire l'operazione.
        /// False altrimenti</returns>
        public static bool RotateByEntityId(ObjectId cObjectId, Point3d cPoint, double dAngle)
        {
            // A destroyed document or an invalid or erased id returns false before any lock is
            // taken.
            if (Program.AnDocument.DocumentDestroyed) return false;
            if (!cObjectId.IsValid || cObjectId.IsErased) return false;

            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {
                try
                {
                    // The rotation itself is delegated to DOTNETARX.Tools.Rotate with the id, the
                    // base point and the angle as given.
                    DOTNETARX.Tools.Rotate(cObjectId, cPoint, dAngle);
                    return true;
                }
                catch (System.Exception ex)
                {
                    // Any exception is printed in full on the command line and turned into false.
                    Editor ed = Program.AnDocument.ActiveEditor;
                    ed.WriteMessage("Unexpected Error: " + ex.ToString());
                    return false;
                }
            }
        }
        /// <summary>
        /// Funzione per scalare un entity dato l'id del entity
        /// </summary>
        /// <param name="cObjectId">ObjectId di riferimento</param>
        /// <param name="dScale">Fattore di scalatura</param>
        /// <param name="cPoint">Punto di riferimento</param>
        /// <returns>Ritorna true se è riuscito ad eseguire l'operazione.
        /// False altrimenti</returns>
        public static bool ScaleByEntityId(ObjectId cObjectId, Point3d cPoint, double dScale)
        {
            if (Program.AnDocument.DocumentDestroyed) return false;
            if (!cObjectId.IsValid || cObjectId.IsErased) return false;

            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {
                try
                {
                    // Delegated to DOTNETARX.Tools.Scale with the same guard and error handling as
                    // RotateByEntityId.
                    DOTNETARX.Tools.Scale(cObjectId, cPoint, dScale);
                    return true;
                }
                catch (System.Exception ex)
                {
                    Editor ed = Program.AnDocument.ActiveEditor;
                    ed.WriteMessage("Unexpected Error: " + ex.ToString());
                    return false;
                }
            }
        }

        /// <summary>
        /// Funzione per scrivere sulla riga di comando
        /// </summary>
        public static void EditorWriteMessage(string csText)
        {
            // Messages are dropped silently when the document is destroyed. No newline is added,
            // so callers include "\n" themselves.
            if (Program.AnDocument.DocumentDestroyed) return;

            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {
                Editor cEd = Program.AnDocument.ActiveEditor;
                cEd.WriteMessage(csText);
            }
        }

        /// <summary>
        /// Funzione per cancellare un'entity
        /// </summary>
        /// <param name="cObjectId">Id dell'entity</param>
        public static bool DeleteEntity(ObjectId cObjectId)
        {
            // An id that is invalid or already erased counts as deleted and returns true. Only a
            // destroyed document or a failed erase gives false.
            if (Program.AnDocument.DocumentDestroyed) return false;
            if (!cObjectId.IsValid || cObjectId.IsErased) return true;

            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {

                // The database comes from the MDI active document rather than
                // Program.AnDocument.ActiveDatabase.
                Database mySDb =
                    Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                Transaction myT = mySDb.TransactionManager.StartTransaction();
                try
                {
                    // The id must refer to an Entity: for any other object the cast yields null,
                    // Erase throws, and the catch returns false.
                    Entity cEntity = myT.GetObject(cObjectId, OpenMode.ForWrite) as Entity; ;
                    cEntity.Erase();
                    // Without the commit, disposing the transaction in the finally clause would
                    // undo the erase.
                    myT.Commit();
                    return true;
                }
                catch (System.Exception ex)
                {
                    Editor cEd = Program.AnDocument.ActiveEditor;
                    cEd.WriteMessage("Unexpected Error: " + ex.ToString());
                    return false;
                }
                finally
                {
                    myT.Dispose();
                }
            }
        }

        /// <summary>
        /// Funzione per cancellare un'entity
        /// </summary>
        /// <param name="cObj">Entity da cancellare</param>
        public static bool DeleteEntity(DBObject cObj)
        {
            if (Program.AnDocument.DocumentDestroyed) return false;
            // The DBObject must not be null, because its ObjectId is read before any check.
            if (!cObj.ObjectId.IsValid || cObj.ObjectId.IsErased) return true;

            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {

                try
                {
                    // Erased through the COM wrapper, so no transaction is needed. If the wrapper
                    // is not an AcadEntity, nothing is erased and true is still returned.
                    AcadEntity cEntity = cObj.AcadObject as AcadEntity;
                    if (cEntity != null) cEntity.Erase();
                    return true;
                }
                catch (System.Exception ex)
                {
                    Editor cEd = Program.AnDocument.ActiveEditor;
                    cEd.WriteMessage("Unexpected Error: " + ex.ToString());
                    return false;
                }
            }
        }

        /// <summary>
        /// An unlocked current layer returns true without further work. For a locked one, the
        /// result rests on AnLayerMngr.Create called with that layer's own name: an exception gives
        /// false, anything else true.
        /// </summary>
        public static bool IsCurrentLayerDrawable()
        {
            if (Program.AnDocument.DocumentDestroyed) return false;

            AnLayerMngr cLyrMng = new AnLayerMngr();
            if (cLyrMng.IsCurrentLayerLocked())
            {
                ObjectId cId;
                try
                {
                    cLyrMng.Create(cLyrMng.GetCurrentLayer().Name, out cId);
                }
                catch { return false; }
            }

            return true;
        }

        /// <summary>
        /// Draws a station marker for distance dDist. For cPoint (100,50) and dDist 12.3456, it
        /// draws a red circle of radius 1 at (100,50), a tick from (100,51) to (100,55), and
        /// vertical text "12.35" of height 1 at (101.5,51). Each piece gets the same XData value
        /// under AnCommon.AppXDataName.
        /// </summary>
        public static void DrawProgressiva(Point3d cPoint, Double dDist, string csLayerProgr)
        {
            AcadCircle cCircleProgr = AnPromptMng.DrawCircle(cPoint,
                1, csLayerProgr, (short)1);
            // The circle's COM ObjectID is turned back into a managed ObjectId through the native
            // pointer, as the Int32 overloads of this class do.
            ObjectId cId = new ObjectId(new IntPtr(cCircleProgr.ObjectID));
            Program.AnDocument.Database.SetXData(cId, AnCommon.AppXDataName, "ANP_PROGRESSIVE", "");

            // The tick uses the DrawLine overload that returns null when the current layer is
            // locked or an error occurs. Its XData is therefore set only when a line exists.
            AcadLine cLineProgr = AnPromptMng.DrawLine(
                new Point3d(cPoint.X, cPoint.Y + 1, 0),
                new Point3d(cPoint.X, cPoint.Y + 5, 0), csLayerProgr, (short)1);
            if (cLineProgr != null)
            {
                cId = new ObjectId(new IntPtr(cLineProgr.ObjectID));
                Program.AnDocument.Database.SetXData(cId, AnCommon.AppXDataName, "ANP_PROGRESSIVE", "");
            }
            
            // Math.Round keeps two decimals before ToString. The text follows the current culture,
            // so the decimal separator can be a comma.
            AcadText cTextProgr = AnPromptMng.DrawVertText(System.Math.Round(dDist, 2).ToString(),
                new Point3d(cPoint.X + 1.5, cPoint.Y + 1, 0),
                1, csLayerProgr, (short)1);
            // DrawVertText returns null after printing an error, so the text is tagged only when
            // it was created.
            if (cTextProgr != null)
            {
                cId = new ObjectId(new IntPtr(cTextProgr.ObjectID));
                Program.AnDocument.Database.SetXData(cId, AnCommon.AppXDataName, "ANP_PROGRESSIVE", "");
            }
        }

        /// <summary>
        /// Copies the entity at id, mirrors the copy across line, and appends it to model space of
        /// db. With erase true the original is also erased, leaving only the mirrored copy. No
        /// exception is caught, so failures reach the caller with the transaction undone.
        /// </summary>
        public static void MirrorEntity(Database db,
                         ObjectId id,
                         Line3d line,
                         bool erase)
        {
            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            // The matrix is built once before locking and applied only to the clone.
            Matrix3d mat = Matrix3d.Mirroring(line);
            using (mydoc.LockDocument())
            {

                // The lock is taken on the MDI active document while the transaction runs on the
                // db argument, so db is expected to belong to that document.
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    Entity ent =
                      trans.GetObject(id, OpenMode.ForRead) as Entity;

                    // Clone produces an object that is not in the database; it only becomes part
                    // of the drawing through AppendEntity below.
                    Entity cloned =
                      ent.Clone() as Entity;
                    cloned.TransformBy(mat);
                    BlockTable bt =
                      (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead);

                    BlockTableRecord ms =
                      (BlockTableRecord)trans.GetObject(
                        bt[BlockTableRecord.ModelSpace],
                          OpenMode.ForWrite
                      );
                    // The copy always goes to model space, whichever space the original lives in.
                    ms.AppendEntity(cloned);
                    trans.AddNewlyCreatedDBObject(cloned, true);
                    if (erase)
                    {
                        // The original was opened ForRead, so it must be upgraded to write before
                        // Erase is allowed.
                        ent.UpgradeOpen();
                        ent.Erase();
                    }

                    // Commit the changes and dispose of the transaction
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// Moves the entity in place by the vector. A vector (5,0,0) shifts it 5 units along X.
        /// Exceptions are not caught and propagate to the caller.
        /// </summary>
        public static void MoveEntity(ObjectId id, Vector3d line)
        {
            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Matrix3d mat = Matrix3d.Displacement(line);
            using (mydoc.LockDocument())
            {
                Database db = Program.AnDocument.ActiveDatabase;

                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    // Opened ForWrite because TransformBy changes the stored entity, not a copy.
                    Entity ent =
                      trans.GetObject(id, OpenMode.ForWrite) as Entity;

                    ent.TransformBy(mat);

                    BlockTable bt =
                      (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead);

                    BlockTableRecord ms =
                      (BlockTableRecord)trans.GetObject(
                        bt[BlockTableRecord.ModelSpace],
                          OpenMode.ForWrite
                      );

                    // The displacement is kept only because of this commit; disposing the
                    // transaction without it would restore the entity.
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// Adds a raster image from csFileName through COM, inserted at cPoint1 with the scale
        /// factor and rotation as given. The layer is applied only when a name is supplied.
        /// </summary>
        public static AcadRasterImage InsertRasterImage(string csFileName, Point3d cPoint1, 
            string csCurLayer,
            double dScaleFactor, double dRotation)
        {
            if (Program.AnDocument.DocumentDestroyed) return null;

            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {
                AcadDatabase cDwg = Program.AnDocument.ActiveAcadDatabase;
                AcadRasterImage pImage = cDwg.ModelSpace.AddRaster(csFileName, 
                    new double[3] { cPoint1.X, cPoint1.Y, cPoint1.Z }, 
                    dScaleFactor, dRotation);
                if (!string.IsNullOrEmpty(csCurLayer)) pImage.Layer = csCurLayer;
                return pImage;
            }
        }

        /// <summary>
        /// cRastImage is created before any check, so callers always receive an object, even on
        /// false. On false its fields keep whatever AnRasterImage's constructor sets.
        /// </summary>
        internal static bool GetRasteImageById(ObjectId cImageId, out AnRasterImage cRastImage)
        {
            cRastImage = new AnRasterImage();
            if (Program.AnDocument.DocumentDestroyed) return false;

            Debug.Assert(true);
            // An invalid or erased id returns false before locking.
            if (!cImageId.IsValid || cImageId.IsErased) return false;

            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {

                Database db = Program.AnDocument.ActiveDatabase;
                Transaction myT = db.TransactionManager.StartTransaction();
                try
                {
                    // The as cast makes a non-image id return false instead of throwing. Other
                    // exceptions are not caught and reach the caller after the finally clause.
                    RasterImage cRasterImage = myT.GetObject(cImageId, OpenMode.ForRead) as RasterImage;
                    if (cRasterImage != null)
                    {
                        cRastImage.Name = cRasterImage.Name;
                        // The RasterImage itself is stored alongside the copied values, although
                        // it was opened in a transaction that the finally clause disposes.
                        cRastImage.Image = cRasterImage;
                        cRastImage.Path = cRasterImage.Path;
                        cRastImage.Width = cRasterImage.Width;
                        cRastImage.Height = cRasterImage.Height;
                        // The insertion corner comes from the orientation's origin; only its X and
                        // Y are kept.
                        cRastImage.InsX = cRasterImage.Orientation.Origin.X;
                        cRastImage.InsY = cRasterImage.Orientation.Origin.Y;
                        // GetAngleTo gives an unsigned angle between 0 and PI. An X axis of
                        // (0,2,0) and one of (0,-2,0) both yield PI/2, so the direction of the
                        // rotation is not kept.
                        cRastImage.Angle = cRasterImage.Orientation.Xaxis.GetAngleTo(new Vector3d(1, 0, 0));
                        return true;
                    }
                    else return false;
                }
                finally
                {
                    myT.Dispose();
                }
            }
        }

        /// <summary>
        /// lancia lo stesso comando come fosse il dwg di autocad
        /// </summary>
        /// <param name="csCommand">Comando da inviare</param>
        public static void SendToAcadCommand(string csCommand)
        {
            // Hands a command string to AutoCAD through the document's COM SendCommand, as if
            // typed at the command line. The string needs a trailing space or newline to be
            // executed rather than left waiting for input.
            Autodesk.AutoCAD.ApplicationServices.Document mydoc =
                Program.AnDocument.ActiveDocument;
            using (mydoc.LockDocument())
            {

                // The managed document's AcadDocument property is cast to the COM interface that
                // exposes SendCommand.
                AcadDocument doc = mydoc.AcadDocument as AcadDocument;
                doc.SendCommand(csCommand);
            }
        }

        private AnLayerMngr cLyrMng = new AnLayerMngr();

    }
}
