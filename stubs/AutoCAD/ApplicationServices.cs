// Stand-in di Autodesk.AutoCAD.ApplicationServices (host CAD non disponibile qui): un documento con il suo
// disegno in memoria, la riga di comando (SendStringToExecute) con il comando NETLOAD che carica un
// plug-in e registra i suoi [CommandMethod], e i dialoghi modali.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public static class Application
    {
        private static DocumentCollection s_cDocs = new DocumentCollection();
        public static DocumentCollection DocumentManager { get { return s_cDocs; } }

        public static System.Windows.Forms.DialogResult ShowModalDialog(System.Windows.Forms.Form cForm)
        {
            return cForm.ShowDialog();
        }
    }

    public class DocumentCollection
    {
        private Dictionary<string, MethodInfo> m_cComandi = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<Type, object> m_cIstanze = new Dictionary<Type, object>();

        public Document MdiActiveDocument { get; set; }

        /// <summary>Crea un disegno nuovo e lo rende attivo</summary>
        public Document Add(string csTemplate)
        {
            // csTemplate is ignored in this stub, whereas AutoCAD's Add builds the new drawing
            // from that template.
            Document d = new Document();
            MdiActiveDocument = d;
            return d;
        }

        internal void Esegui(Document cDoc, string csComando)
        {
            cDoc.Editor.WriteMessage("\nComando: " + csComando + "\n");
            if (string.Equals(csComando, "NETLOAD", StringComparison.OrdinalIgnoreCase))
            {
                PromptResult r = cDoc.Editor.GetString(new PromptStringOptions("Assembly da caricare: "));
                if (r.Status == PromptStatus.OK) Carica(Assembly.LoadFrom(r.StringResult));
                return;
            }
            MethodInfo m;
            if (!m_cComandi.TryGetValue(csComando, out m))
            {
                cDoc.Editor.WriteMessage("Comando sconosciuto \"" + csComando + "\".\n");
                return;
            }
            object o = null;
            if (!m.IsStatic && !m_cIstanze.TryGetValue(m.DeclaringType, out o))
                m_cIstanze[m.DeclaringType] = o = Activator.CreateInstance(m.DeclaringType);
            m.Invoke(o, null);
        }

        private void Carica(Assembly cAsm)
        {
            foreach (ExtensionApplicationAttribute a in cAsm.GetCustomAttributes(typeof(ExtensionApplicationAttribute), false))
                ((IExtensionApplication)Activator.CreateInstance(a.Type)).Initialize();
            List<Type> cTipi = new List<Type>();
            foreach (CommandClassAttribute a in cAsm.GetCustomAttributes(typeof(CommandClassAttribute), false))
                cTipi.Add(a.Type);
            if (cTipi.Count == 0) cTipi.AddRange(cAsm.GetTypes());
            foreach (Type t in cTipi)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance))
                    foreach (CommandMethodAttribute a in m.GetCustomAttributes(typeof(CommandMethodAttribute), false))
                        m_cComandi[a.GlobalName] = m;
        }
    }

    public class Document
    {
        internal Document()
        {
            Database = new Database();
            Editor = new Editor(Database);
            AcadDocument = new Autodesk.AutoCAD.Interop.AcadDocument(this);
        }

        public Database Database { get; private set; }
        public Editor Editor { get; private set; }
        public object AcadDocument { get; private set; }

        /// <summary>
        /// Locking does nothing in this stub, since the returned lock's Dispose is empty, whereas
        /// AutoCAD takes a real document lock that is released on Dispose.
        /// </summary>
        public DocumentLock LockDocument() { return new DocumentLock(); }

        /// <summary>Una riga per voce: il nome del comando e poi le risposte alle sue richieste</summary>
        public void SendStringToExecute(string csCommand, bool bActivate, bool bWrapUpInactiveDoc, bool bEchoCommand)
        {
            // The command runs at once here and the three flags are ignored, whereas AutoCAD
            // queues the string for its command line to run later.
            string[] aRighe = csCommand.Replace("\r", "").TrimEnd('\n').Split('\n');
            Editor.Svuota();
            Editor.Accoda(new ArraySegment<string>(aRighe, 1, aRighe.Length - 1));
            Application.DocumentManager.Esegui(this, aRighe[0].Trim());
        }
    }

    public class DocumentLock : IDisposable
    {
        internal DocumentLock() { }
        public void Dispose() { }
    }
}
