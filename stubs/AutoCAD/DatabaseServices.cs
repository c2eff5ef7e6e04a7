// Stand-in di Autodesk.AutoCAD.DatabaseServices (host CAD non disponibile qui): un disegno in memoria
// che conserva entità, layer e XData aggiunti, così da poter rileggere cosa ha fatto un comando.
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Interop.Common;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode { ForRead = 0, ForWrite = 1, ForNotify = 2 }
    public enum DxfCode { Start = 0, BlockName = 2, LayerName = 8, ExtendedDataAsciiString = 1000, ExtendedDataRegAppName = 1001 }
    public enum HatchPatternType { UserDefined = 0, PreDefined = 1, CustomDefined = 2 }
    public enum HatchLoopTypes { Default = 0, External = 1 }

    /// <summary>
    /// Unlike AutoCAD, where a handle is fixed within its database and is separate from the
    /// ObjectId, a handle here is just the ObjectId's number, taken from one counter shared by
    /// every Database in the process.
    /// </summary>
    public struct Handle
    {
        private long m_nValue;
        public Handle(long nValue) { m_nValue = nValue; }
        public long Value { get { return m_nValue; } }
    }

    public struct ObjectId
    {
        private IntPtr m_pId;
        public ObjectId(IntPtr pId) { m_pId = pId; }
        public static ObjectId Null { get { return new ObjectId(IntPtr.Zero); } }
        public IntPtr OldIdPtr { get { return m_pId; } }
        public bool IsNull { get { return m_pId == IntPtr.Zero; } }
        public bool IsValid { get { return Database.Trova(this) != null; } }
        public bool IsErased { get { DBObject o = Database.Trova(this); return o != null && o.IsErased; } }
        public static bool operator ==(ObjectId a, ObjectId b) { return a.m_pId == b.m_pId; }
        public static bool operator !=(ObjectId a, ObjectId b) { return a.m_pId != b.m_pId; }
        public override bool Equals(object o) { return o is ObjectId && ((ObjectId)o).m_pId == m_pId; }
        public override int GetHashCode() { return m_pId.GetHashCode(); }
    }

    public struct TypedValue
    {
        public short TypeCode { get; private set; }
        public object Value { get; private set; }
        public TypedValue(int nCode, object oValue) : this() { TypeCode = (short)nCode; Value = oValue; }
    }

    public class ResultBuffer : IEnumerable
    {
        private List<TypedValue> m_cValori = new List<TypedValue>();
        public ResultBuffer(params TypedValue[] aValori) { m_cValori.AddRange(aValori); }
        public void Add(TypedValue v) { m_cValori.Add(v); }
        public IEnumerator GetEnumerator() { return m_cValori.GetEnumerator(); }
    }

    public class ObjectIdCollection : IEnumerable
    {
        private List<ObjectId> m_cIds = new List<ObjectId>();
        public int Add(ObjectId id) { m_cIds.Add(id); return m_cIds.Count - 1; }
        public IEnumerator GetEnumerator() { return m_cIds.GetEnumerator(); }
    }

    public abstract class DBObject : IDisposable
    {
        private ResultBuffer m_cXData;
        public ObjectId ObjectId { get; internal set; }
        public Database Database { get; internal set; }
        public Handle Handle { get { return new Handle(ObjectId.OldIdPtr.ToInt64()); } }
        public bool IsErased { get; private set; }
        /// <summary>Nel vero host è l'oggetto COM; qui le entità implementano esse stesse le interfacce Acad*</summary>
        public object AcadObject { get { return this; } }

        public ResultBuffer XData
        {
            get { return m_cXData; }
            set
            {
                if (Database != null && value != null)
                    foreach (TypedValue v in value)
                        if (v.TypeCode == (short)DxfCode.ExtendedDataRegAppName && !Database.HasRegApp((string)v.Value))
                            throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.RegisteredApplicationIdNotFound);
                m_cXData = value;
            }
        }

        public virtual void Erase()
        {
            if (ObjectId.IsNull) throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.NullObjectId);
            IsErased = true;
        }

        /// <summary>
        /// This is an empty body: objects are writable in this stub whatever mode they were opened
        /// in, whereas AutoCAD's UpgradeOpen switches a read-open object to write.
        /// </summary>
        public void UpgradeOpen() { }
        public void Dispose() { }

        public virtual object Clone()
        {
            DBObject o = (DBObject)MemberwiseClone();
            o.ObjectId = ObjectId.Null;
            o.Database = null;
            o.IsErased = false;
            return o;
        }
    }

    public abstract class SymbolTableRecord : DBObject
    {
        public string Name { get; set; }
    }

    public class LayerTableRecord : SymbolTableRecord
    {
        public LayerTableRecord() { Color = Color.FromColorIndex(ColorMethod.ByAci, 7); }
        public bool IsOff { get; set; }
        public bool IsFrozen { get; set; }
        public bool IsLocked { get; set; }
        public bool IsHidden { get; set; }
        public Color Color { get; set; }
    }

    public class RegAppTableRecord : SymbolTableRecord { }

    public class BlockTableRecord : SymbolTableRecord, IEnumerable
    {
        public const string ModelSpace = "*Model_Space";
        private List<ObjectId> m_cEntita = new List<ObjectId>();

        public ObjectId AppendEntity(Entity cEnt)
        {
            Database.Aggiungi(cEnt);
            if (string.IsNullOrEmpty(cEnt.Layer))
                cEnt.Layer = ((LayerTableRecord)Database.Trova(Database.Clayer)).Name;
            else
                cEnt.Layer = cEnt.Layer;  // verifica che il layer esista
            m_cEntita.Add(cEnt.ObjectId);
            return cEnt.ObjectId;
        }

        /// <summary>Come nel vero host, gli oggetti cancellati non vengono elencati</summary>
        public IEnumerator GetEnumerator()
        {
            return m_cEntita.FindAll(id => !id.IsErased).GetEnumerator();
        }
    }

    public class SymbolTable : DBObject, IEnumerable
    {
        private List<ObjectId> m_cRecord = new List<ObjectId>();

        public bool Has(string csName) { return !this[csName].IsNull; }

        public ObjectId this[string csName]
        {
            get
            {
                foreach (ObjectId id in this)
                    if (string.Equals(((SymbolTableRecord)Database.Trova(id)).Name, csName, StringComparison.OrdinalIgnoreCase))
                        return id;
                // A name that is not in the table gives ObjectId.Null in this stub, unlike
                // AutoCAD, whose indexer throws.
                return ObjectId.Null;
            }
        }

        public ObjectId Add(SymbolTableRecord cRec)
        {
            if (string.IsNullOrEmpty(cRec.Name)) throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.InvalidInput);
            if (Has(cRec.Name)) throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.DuplicateRecordName);
            Database.Aggiungi(cRec);
            m_cRecord.Add(cRec.ObjectId);
            return cRec.ObjectId;
        }

        public IEnumerator GetEnumerator() { return m_cRecord.FindAll(id => !id.IsErased).GetEnumerator(); }
    }

    public class LayerTable : SymbolTable { }
    public class BlockTable : SymbolTable { }
    public class RegAppTable : SymbolTable { }

    public class Transaction : IDisposable
    {
        private Database m_cDb;
        private List<DBObject> m_cNuovi = new List<DBObject>();
        private bool m_bCommit;

        internal Transaction(Database cDb) { m_cDb = cDb; }

        public DBObject GetObject(ObjectId id, OpenMode eMode) { return GetObject(id, eMode, false, false); }
        public DBObject GetObject(ObjectId id, OpenMode eMode, bool bOpenErased) { return GetObject(id, eMode, bOpenErased, false); }

        public DBObject GetObject(ObjectId id, OpenMode eMode, bool bOpenErased, bool bForceOpenOnLockedLayer)
        {
            DBObject o = Database.Trova(id);
            if (o == null) throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.NullObjectId);
            if (o.IsErased && !bOpenErased) throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.WasErased);
            Entity e = o as Entity;
            if (eMode == OpenMode.ForWrite && e != null && !bForceOpenOnLockedLayer && e.SuLayerBloccato)
                throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.OnLockedLayer);
            return o;
        }

        public void AddNewlyCreatedDBObject(DBObject o, bool bAdd) { if (bAdd) m_cNuovi.Add(o); }
        public void Commit() { m_bCommit = true; }

        /// <summary>Senza Commit gli oggetti creati nella transazione vengono annullati</summary>
        public void Dispose()
        {
            // Unlike an AutoCAD abort, which rolls back every change made in the transaction,
            // disposing without Commit only erases the objects registered as newly created.
            // Changes to objects that already existed are kept, and the erased objects stay in the
            // tables.
            if (!m_bCommit)
                foreach (DBObject o in m_cNuovi)
                    if (!o.IsErased) o.Erase();
            m_cDb.TransactionManager.Chiudi(this);
        }
    }

    public class TransactionManager
    {
        private Database m_cDb;
        private Stack<Transaction> m_cAperte = new Stack<Transaction>();
        internal TransactionManager(Database cDb) { m_cDb = cDb; }

        public Transaction TopTransaction { get { return m_cAperte.Count > 0 ? m_cAperte.Peek() : null; } }

        public Transaction StartTransaction()
        {
            Transaction t = new Transaction(m_cDb);
            m_cAperte.Push(t);
            return t;
        }

        public void AddNewlyCreatedDBObject(DBObject o, bool bAdd)
        {
            if (TopTransaction == null) throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.NoActiveTransactions);
            TopTransaction.AddNewlyCreatedDBObject(o, bAdd);
        }

        internal void Chiudi(Transaction t) { if (m_cAperte.Count > 0 && m_cAperte.Peek() == t) m_cAperte.Pop(); }
    }

    public class Database
    {
        private static Dictionary<long, DBObject> s_cOggetti = new Dictionary<long, DBObject>();
        private static long s_nProssimo = 0x100;

        public ObjectId LayerTableId { get; private set; }
        public ObjectId BlockTableId { get; private set; }
        public ObjectId RegAppTableId { get; private set; }
        public ObjectId CurrentSpaceId { get; private set; }
        public ObjectId Clayer { get; set; }
        public TransactionManager TransactionManager { get; private set; }

        public Database()
        {
            TransactionManager = new TransactionManager(this);
            LayerTable cLayers = new LayerTable();
            BlockTable cBlocchi = new BlockTable();
            RegAppTable cApps = new RegAppTable();
            LayerTableId = Aggiungi(cLayers);
            BlockTableId = Aggiungi(cBlocchi);
            RegAppTableId = Aggiungi(cApps);
            // A default AutoCAD drawing also has paper space and other tables, such as linetypes
            // and text styles. This stub builds only layer 0, model space and the ACAD registered
            // application.
            Clayer = cLayers.Add(new LayerTableRecord { Name = "0" });
            CurrentSpaceId = cBlocchi.Add(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
            cApps.Add(new RegAppTableRecord { Name = "ACAD" });
        }

        internal ObjectId Aggiungi(DBObject o)
        {
            long n = ++s_nProssimo;
            o.ObjectId = new ObjectId(new IntPtr(n));
            o.Database = this;
            s_cOggetti[n] = o;
            return o.ObjectId;
        }

        internal static DBObject Trova(ObjectId id)
        {
            DBObject o;
            return s_cOggetti.TryGetValue(id.OldIdPtr.ToInt64(), out o) ? o : null;
        }

        internal bool HasRegApp(string csName) { return ((RegAppTable)Trova(RegAppTableId)).Has(csName); }

        public ObjectId GetObjectId(bool bCreateIfNotFound, Handle cHandle, int nReserved)
        {
            DBObject o;
            // bCreateIfNotFound and nReserved are ignored, so an unknown handle always throws. In
            // AutoCAD, a true bCreateIfNotFound makes an id for a handle that is not yet in use.
            if (s_cOggetti.TryGetValue(cHandle.Value, out o) && o.Database == this) return o.ObjectId;
            throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.UnknownHandle);
        }
    }

    public static class HostApplicationServices
    {
        public static Database WorkingDatabase
        {
            get { return Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database; }
        }
    }
}
