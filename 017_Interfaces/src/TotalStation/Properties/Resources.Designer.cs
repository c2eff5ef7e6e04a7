namespace TotalStation.Properties {
    /// <summary>
    ///   Una classe di risorse con restrizioni di tipo e così via per eseguire la ricerca di stringhe localizzate.
    /// </summary>
    // Questa classe è stata generata automaticamente dalla classe StronglyTypedResourceBuilder
    // tramite uno strumento come ResGen o Visual Studio.
    // Per aggiungere o rimuovere un membro, modificare il file con estensione ResX ed eseguire nuovamente ResGen
    // con l'opzione /str oppure ricompilare il progetto VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Restituisce la cache dell'istanza ResourceManager utilizzata da questa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TotalStation.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Esegue l'override della proprietà CurrentUICulture del thread corrente per tutte le
        ///   ricerche di risorse tramite questa classe di risorse fortemente tipizzata.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa di tipo System.Drawing.Bitmap dinamicamente correlata.
        /// </summary>
        internal static System.Drawing.Bitmap btnConfiguraOff {
            get {
                object obj = ResourceManager.GetObject("btnConfiguraOff", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa di tipo System.Drawing.Bitmap dinamicamente correlata.
        /// </summary>
        internal static System.Drawing.Bitmap btnConfiguraOn {
            get {
                object obj = ResourceManager.GetObject("btnConfiguraOn", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa di tipo System.Drawing.Bitmap dinamicamente correlata.
        /// </summary>
        internal static System.Drawing.Bitmap button_empty {
            get {
                object obj = ResourceManager.GetObject("button_empty", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa di tipo System.Drawing.Bitmap dinamicamente correlata.
        /// </summary>
        internal static System.Drawing.Bitmap button_last {
            get {
                object obj = ResourceManager.GetObject("button_last", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa di tipo System.Drawing.Bitmap dinamicamente correlata.
        /// </summary>
        internal static System.Drawing.Bitmap CaricaOff {
            get {
                object obj = ResourceManager.GetObject("CaricaOff", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa di tipo System.Drawing.Bitmap dinamicamente correlata.
        /// </summary>
        internal static System.Drawing.Bitmap CaricaOn {
            get {
                object obj = ResourceManager.GetObject("CaricaOn", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa di tipo System.Drawing.Bitmap dinamicamente correlata.
        /// </summary>
        internal static System.Drawing.Bitmap EsportaOff {
            get {
                object obj = ResourceManager.GetObject("EsportaOff", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa di tipo System.Drawing.Bitmap dinamicamente correlata.
        /// </summary>
        internal static System.Drawing.Bitmap EsportaOn {
            get {
                object obj = ResourceManager.GetObject("EsportaOn", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa di tipo System.Drawing.Bitmap dinamicamente correlata.
        /// </summary>
        internal static System.Drawing.Bitmap HomeOff {
            get {
                object obj = ResourceManager.GetObject("HomeOff", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa di tipo System.Drawing.Bitmap dinamicamente correlata.
        /// </summary>
        internal static System.Drawing.Bitmap HomeOn {
            get {
                object obj = ResourceManager.GetObject("HomeOn", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   Cerca una risorsa di tipo System.Drawing.Bitmap dinamicamente correlata.
        /// </summary>
        internal static System.Drawing.Bitmap ImportaOff {
            get {
                object obj = ResourceManager.GetObject("ImportaOff", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa di tipo System.Drawing.Bitmap dinamicamente correlata.
        /// </summary>
        internal static System.Drawing.Bitmap ImportaOn {
            get {
                object obj = ResourceManager.GetObject("ImportaOn", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa di tipo System.Drawing.Bitmap dinamicamente correlata.
        /// </summary>
        internal static System.Drawing.Bitmap ScaricaOff {
            get {
                object obj = ResourceManager.GetObject("ScaricaOff", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa di tipo System.Drawing.Bitmap dinamicamente correlata.
        /// </summary>
        internal static System.Drawing.Bitmap ScaricaOn {
            get {
                object obj = ResourceManager.GetObject("ScaricaOn", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
