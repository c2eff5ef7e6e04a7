// Stand-in di Autodesk.AutoCAD.EditorInput (host CAD non disponibile qui). Le richieste si rispondono con
// i valori scritti dopo il nome del comando (una riga per risposta, come digitati sulla riga di comando);
// senza risposte la richiesta è annullata (Esc). I messaggi vanno sulla console.
using System;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus { None = 5000, OK = 5100, Keyword = -5005, Error = -5001, Cancel = -5002 }

    public class PromptOptions
    {
        public PromptOptions(string csMessage) { Message = csMessage; }
        public string Message { get; set; }
    }

    public class PromptPointOptions : PromptOptions { public PromptPointOptions(string cs) : base(cs) { } public bool AllowNone { get; set; } }
    public class PromptDoubleOptions : PromptOptions { public PromptDoubleOptions(string cs) : base(cs) { } public bool AllowNone { get; set; } }
    public class PromptStringOptions : PromptOptions
    {
        public PromptStringOptions(string cs) : base(cs) { DefaultValue = ""; }
        public string DefaultValue { get; set; }
    }

    public class PromptSelectionOptions
    {
        public string MessageForAdding { get; set; }
        public bool SingleOnly { get; set; }
        public bool AllowDuplicates { get; set; }
    }

    public class PromptResult
    {
        internal PromptResult(PromptStatus eStato, string cs) { Status = eStato; StringResult = cs; }
        public PromptStatus Status { get; private set; }
        public string StringResult { get; private set; }
    }

    public class PromptPointResult : PromptResult
    {
        internal PromptPointResult(PromptStatus e, Point3d p) : base(e, null) { Value = p; }
        public Point3d Value { get; private set; }
    }

    public class PromptDoubleResult : PromptResult
    {
        internal PromptDoubleResult(PromptStatus e, double d) : base(e, null) { Value = d; }
        public double Value { get; private set; }
    }

    public class SelectionSet
    {
        private ObjectId[] m_aIds;
        internal SelectionSet(ObjectId[] aIds) { m_aIds = aIds; }
        public ObjectId[] GetObjectIds() { return m_aIds; }
    }

    public class PromptSelectionResult
    {
        internal PromptSelectionResult(PromptStatus e, SelectionSet s) { Status = e; Value = s; }
        public PromptStatus Status { get; private set; }
        public SelectionSet Value { get; private set; }
    }

    public class SelectionFilter
    {
        private TypedValue[] m_aValori;
        public SelectionFilter(TypedValue[] aValori) { m_aValori = aValori; }

        internal bool Accetta(Entity e)
        {
            foreach (TypedValue v in m_aValori)
            {
                string csVal = Convert.ToString(v.Value);
                string csEnt = v.TypeCode == (short)DxfCode.Start ? e.DxfName
                    : v.TypeCode == (short)DxfCode.LayerName ? e.Layer
                    : v.TypeCode == (short)DxfCode.BlockName ? (e is BlockReference ? ((BlockReference)e).Name : null) : null;
                // Only exact, case-insensitive matches against a comma list work here. Wildcards
                // such as "*" are not expanded, -4 operators are not handled, and any other group
                // code rejects every entity, unlike AutoCAD's filters.
                if (csEnt == null || Array.FindIndex(csVal.Split(','), s => string.Equals(s.Trim(), csEnt, StringComparison.OrdinalIgnoreCase)) < 0)
                    return false;
            }
            return true;
        }
    }

    public class Editor
    {
        private Database m_cDb;
        private Queue<string> m_cRisposte = new Queue<string>();
        internal Editor(Database cDb) { m_cDb = cDb; }

        internal void Accoda(IEnumerable<string> cRisposte) { foreach (string cs in cRisposte) m_cRisposte.Enqueue(cs); }
        internal void Svuota() { m_cRisposte.Clear(); }

        private bool Risposta(string csPrompt, out string csRisp)
        {
            Console.Write(csPrompt.EndsWith(" ") ? csPrompt : csPrompt + ": ");
            csRisp = m_cRisposte.Count > 0 ? m_cRisposte.Dequeue() : null;
            Console.WriteLine(csRisp ?? "*Annulla*");
            return csRisp != null;
        }

        private static bool Numero(string cs, out double d) { return double.TryParse(cs, NumberStyles.Float, CultureInfo.InvariantCulture, out d); }

        public void WriteMessage(string csMessage) { Console.Write(csMessage); }

        public PromptPointResult GetPoint(PromptPointOptions cOpt)
        {
            string cs;
            if (!Risposta(cOpt.Message, out cs)) return new PromptPointResult(PromptStatus.Cancel, Point3d.Origin);
            // Empty, unreadable or one-coordinate answers return None or Error here, whereas
            // AutoCAD reports invalid input and prompts again until it gets a valid point or Esc.
            if (cs.Length == 0) return new PromptPointResult(cOpt.AllowNone ? PromptStatus.None : PromptStatus.Error, Point3d.Origin);
            string[] a = cs.Split(',');
            double[] d = new double[3];
            for (int i = 0; i < a.Length && i < 3; i++)
                if (!Numero(a[i], out d[i])) return new PromptPointResult(PromptStatus.Error, Point3d.Origin);
            if (a.Length < 2) return new PromptPointResult(PromptStatus.Error, Point3d.Origin);
            return new PromptPointResult(PromptStatus.OK, new Point3d(d[0], d[1], d[2]));
        }

        public PromptDoubleResult GetDouble(PromptDoubleOptions cOpt)
        {
            string cs;
            double d;
            if (!Risposta(cOpt.Message, out cs)) return new PromptDoubleResult(PromptStatus.Cancel, 0);
            if (cs.Length == 0) return new PromptDoubleResult(cOpt.AllowNone ? PromptStatus.None : PromptStatus.Error, 0);
            return Numero(cs, out d) ? new PromptDoubleResult(PromptStatus.OK, d) : new PromptDoubleResult(PromptStatus.Error, 0);
        }

        /// <summary>L'angolo si digita in gradi e si restituisce in radianti</summary>
        public PromptDoubleResult GetAngle(string csPrompt)
        {
            string cs;
            double d;
            if (!Risposta(csPrompt, out cs)) return new PromptDoubleResult(PromptStatus.Cancel, 0);
            // The angle is taken as plain degrees counterclockwise from the X axis, and AUNITS,
            // ANGBASE and ANGDIR are ignored, unlike AutoCAD. An empty answer gives Error, because
            // this method has no AllowNone.
            return Numero(cs, out d) ? new PromptDoubleResult(PromptStatus.OK, d * Math.PI / 180) : new PromptDoubleResult(PromptStatus.Error, 0);
        }

        public PromptResult GetString(PromptStringOptions cOpt)
        {
            string cs;
            if (!Risposta(cOpt.Message, out cs)) return new PromptResult(PromptStatus.Cancel, "");
            return new PromptResult(PromptStatus.OK, cs.Length == 0 ? cOpt.DefaultValue : cs);
        }

        public PromptSelectionResult SelectAll(SelectionFilter cFiltro)
        {
            List<ObjectId> cIds = new List<ObjectId>();
            foreach (ObjectId id in (BlockTableRecord)Database.Trova(m_cDb.CurrentSpaceId))
                if (cFiltro.Accetta((Entity)Database.Trova(id))) cIds.Add(id);
            if (cIds.Count == 0) return new PromptSelectionResult(PromptStatus.Error, null);
            return new PromptSelectionResult(PromptStatus.OK, new SelectionSet(cIds.ToArray()));
        }

        public PromptSelectionResult GetSelection(PromptSelectionOptions cOpt)
        {
            return GetSelection(cOpt, new SelectionFilter(new TypedValue[0]));
        }

        /// <summary>Risposta: "*" seleziona tutto ciò che passa il filtro, altrimenti gli handle separati da virgole</summary>
        public PromptSelectionResult GetSelection(PromptSelectionOptions cOpt, SelectionFilter cFiltro)
        {
            string cs;
            if (!Risposta(cOpt.MessageForAdding, out cs)) return new PromptSelectionResult(PromptStatus.Cancel, null);
            if (cs == "*") return SelectAll(cFiltro);
            List<ObjectId> cIds = new List<ObjectId>();
            foreach (string csH in cs.Split(','))
            {
                long n;
                // Handles are read as decimal ObjectId numbers, while AutoCAD handles are
                // hexadecimal.
                if (!long.TryParse(csH.Trim(), out n)) return new PromptSelectionResult(PromptStatus.Error, null);
                Entity e = Database.Trova(new ObjectId(new IntPtr(n))) as Entity;
                if (e != null && !e.IsErased && e.Database == m_cDb && cFiltro.Accetta(e)) cIds.Add(e.ObjectId);
                if (cOpt.SingleOnly && cIds.Count == 1) break;
            }
            if (cIds.Count == 0) return new PromptSelectionResult(PromptStatus.Error, null);
            return new PromptSelectionResult(PromptStatus.OK, new SelectionSet(cIds.ToArray()));
        }
    }
}
