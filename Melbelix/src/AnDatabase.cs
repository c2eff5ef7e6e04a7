/*
 * Stores string key/value pairs in an entity's XData under a registered application name. SetXData
 * reads the existing XData through LeggiCoppie, which separates the pairs of the requested
 * application from everything else. It then replaces or appends the key and writes back the other
 * data followed by the rebuilt group. GetXData uses the same reader without writing. Both methods
 * go through Program.AnDocument and return false when there is no active document.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace Melbelix
{
    /// <summary>
    /// XData delle entità del documento attivo: per ogni applicazione coppie chiave / valore
    /// scritte come stringhe ASCII consecutive
    /// </summary>
    public class AnDatabase
    {
        /// <summary>Legge le coppie dell'applicazione e mette da parte i dati delle altre</summary>
        private static List<KeyValuePair<string, string>> LeggiCoppie(DBObject cObj, string csApp, List<TypedValue> cAltri)
        {
            // Walks the XData keeping track of the current application, since every
            // application-name entry (DXF 1001) starts a new group. Entries outside csApp,
            // including other applications' name entries, go to cAltri in order. Inside csApp only
            // ASCII strings count, alternating key and value: "A","1","B" yields (A,1), and the
            // unpaired "B" is left out.
            List<KeyValuePair<string, string>> cCoppie = new List<KeyValuePair<string, string>>();
            if (cObj.XData == null) return cCoppie;

            string csAppCorr = null;
            string csChiave = null;
            foreach (TypedValue cVal in cObj.XData)
            {
                if (cVal.TypeCode == (short)DxfCode.ExtendedDataRegAppName)
                    csAppCorr = (string)cVal.Value;
                if (csAppCorr != csApp)
                {
                    cAltri.Add(cVal);
                    continue;
                }
                // Other codes inside csApp's group do not go to cAltri, so a later SetXData does
                // not write them back.
                if (cVal.TypeCode != (short)DxfCode.ExtendedDataAsciiString) continue;
                if (csChiave == null)
                    csChiave = (string)cVal.Value;
                else
                {
                    cCoppie.Add(new KeyValuePair<string, string>(csChiave, (string)cVal.Value));
                    csChiave = null;
                }
            }
            return cCoppie;
        }

        public bool SetXData(ObjectId cId, string csApp, string csKey, string csValue)
        {
            // The method returns false, with nothing written, when there is no active document or
            // the id is invalid or erased.
            if (Program.AnDocument.DocumentDestroyed) return false;
            if (!cId.IsValid || cId.IsErased) return false;

            // The document is locked for the duration of the write.
            using (Program.AnDocument.ActiveDocument.LockDocument())
            {
                Database cDb = Program.AnDocument.ActiveDatabase;
                using (Transaction cTrans = cDb.TransactionManager.StartTransaction())
                {
                    // registro l'applicazione se manca
                    RegAppTable cApps = (RegAppTable)cTrans.GetObject(cDb.RegAppTableId, OpenMode.ForRead);
                    // The database accepts XData only under a registered application name, so the
                    // name is added to the RegApp table first.
                    if (!cApps.Has(csApp))
                    {
                        cApps.UpgradeOpen();
                        RegAppTableRecord cRec = new RegAppTableRecord();
                        cRec.Name = csApp;
                        cApps.Add(cRec);
                        cTrans.AddNewlyCreatedDBObject(cRec, true);
                    }

                    DBObject cObj = cTrans.GetObject(cId, OpenMode.ForWrite);
                    List<TypedValue> cAltri = new List<TypedValue>();
                    List<KeyValuePair<string, string>> cCoppie = LeggiCoppie(cObj, csApp, cAltri);
                    // If the key appears more than once, only its first occurrence is replaced.
                    int nPos = cCoppie.FindIndex(c => c.Key == csKey);
                    if (nPos >= 0)
                        cCoppie[nPos] = new KeyValuePair<string, string>(csKey, csValue);
                    else
                        cCoppie.Add(new KeyValuePair<string, string>(csKey, csValue));

                    // The other applications' entries are written first, followed by csApp's group
                    // rebuilt at the end, so csApp's group moves to the end of the XData.
                    ResultBuffer cBuf = new ResultBuffer(cAltri.ToArray());
                    cBuf.Add(new TypedValue((int)DxfCode.ExtendedDataRegAppName, csApp));
                    foreach (KeyValuePair<string, string> c in cCoppie)
                    {
                        cBuf.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, c.Key));
                        cBuf.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, c.Value));
                    }
                    cObj.XData = cBuf;
                    cTrans.Commit();
                    return true;
                }
            }
        }

        public bool GetXData(ObjectId cId, string csApp, string csKey, out string csValue)
        {
            csValue = null;
            if (Program.AnDocument.DocumentDestroyed) return false;

            DBObject cObj;
            // The object is opened through AnPromptMng.GetEntityById. A failure returns false with
            // csValue still null.
            if (!AnPromptMng.GetEntityById(cId, out cObj)) return false;
            foreach (KeyValuePair<string, string> c in LeggiCoppie(cObj, csApp, new List<TypedValue>()))
                if (c.Key == csKey)
                {
                    csValue = c.Value;
                    return true;
                }
            return false;
        }
    }
}
