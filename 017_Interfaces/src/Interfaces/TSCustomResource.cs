/*
 * Serves named text strings from the embedded resource set "Interfaces.TSCustomResource" through
 * static read-only properties. The first property read creates a single ResourceManager and keeps
 * it in a static field. Each string property then asks it for the key that matches its own name.
 * Lookups use the culture stored through Culture, and the current UI culture while that is null.
 * No instances are needed, because every member is static.
 */
namespace Interfaces {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class TSCustomResource {
        
        /// <summary>
        /// Cached manager; it stays null until the ResourceManager property is first read, then
        /// holds the one instance that every string property uses.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Culture passed to every lookup; null by default, and ResourceManager.GetString then
        /// falls back to the thread's current UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// Nothing needs to construct this class, since every member that is shown is static.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TSCustomResource() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Creates the manager on first use, so a program that never reads a string never
                // opens the resource set.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the name of the embedded .resources stream in this
                    // assembly. If it doesn't, GetString throws MissingManifestResourceException
                    // on the first lookup instead of returning a string.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Interfaces.TSCustomResource", typeof(TSCustomResource).Assembly);
                    resourceMan = temp;
                }
                // Later calls return the same cached manager, so the resource set is located only
                // once.
                return resourceMan;
            }
        }
        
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
        /// Like every property below, it looks the string up on each read instead of caching it, so
        /// a change to Culture takes effect on the next read. The key literal must match the
        /// resource key exactly, because GetString compares case-sensitively by default.
        /// </summary>
        internal static string lblRowExp {
            get {
                return ResourceManager.GetString("lblRowExp", resourceCulture);
            }
        }

        /// <summary>
        /// A key missing from the resource set makes GetString return null instead of throwing, so
        /// callers can receive null here and from the properties below.
        /// </summary>
        internal static string msgAttFile {
            get {
                return ResourceManager.GetString("msgAttFile", resourceCulture);
            }
        }

        internal static string msgAttJobPrevDel {
            get {
                return ResourceManager.GetString("msgAttJobPrevDel", resourceCulture);
            }
        }

        internal static string msgAttNoComPortSel {
            get {
                return ResourceManager.GetString("msgAttNoComPortSel", resourceCulture);
            }
        }
        
        internal static string msgBlocketNotFound {
            get {
                return ResourceManager.GetString("msgBlocketNotFound", resourceCulture);
            }
        }
        
        internal static string msgClickImport {
            get {
                return ResourceManager.GetString("msgClickImport", resourceCulture);
            }
        }
        
        internal static string msgConfOk {
            get {
                return ResourceManager.GetString("msgConfOk", resourceCulture);
            }
        }

        internal static string msgDelimReq {
            get {
                return ResourceManager.GetString("msgDelimReq", resourceCulture);
            }
        }

        internal static string msgErrorSaveFile {
            get {
                return ResourceManager.GetString("msgErrorSaveFile", resourceCulture);
            }
        }
        
        internal static string msgExportFile {
            get {
                return ResourceManager.GetString("msgExportFile", resourceCulture);
            }
        }
        
        /// <summary>
        /// The property name and key string are separate: renaming the property keeps the lookup
        /// working, but editing only the literal points it at a different or missing resource.
        /// </summary>
        internal static string msgExtFileError {
            get {
                return ResourceManager.GetString("msgExtFileError", resourceCulture);
            }
        }
        
        internal static string msgExtFileReq {
            get {
                return ResourceManager.GetString("msgExtFileReq", resourceCulture);
            }
        }
        
        internal static string msgFileExpOk {
            get {
                return ResourceManager.GetString("msgFileExpOk", resourceCulture);
            }
        }
        
        internal static string msgFileExpSucc {
            get {
                return ResourceManager.GetString("msgFileExpSucc", resourceCulture);
            }
        }

        internal static string msgFileSaveSuccess {
            get {
                return ResourceManager.GetString("msgFileSaveSuccess", resourceCulture);
            }
        }

        internal static string msgFormatNameReq {
            get {
                return ResourceManager.GetString("msgFormatNameReq", resourceCulture);
            }
        }
        
        internal static string msgImportFileDownload {
            get {
                return ResourceManager.GetString("msgImportFileDownload", resourceCulture);
            }
        }
        
        internal static string msgImportRows {
            get {
                return ResourceManager.GetString("msgImportRows", resourceCulture);
            }
        }
        
        internal static string msgJobExpSucc {
            get {
                return ResourceManager.GetString("msgJobExpSucc", resourceCulture);
            }
        }
        
        internal static string msgJobimpSuccess {
            get {
                return ResourceManager.GetString("msgJobimpSuccess", resourceCulture);
            }
        }
        
        internal static string msgJobNameReq {
            get {
                return ResourceManager.GetString("msgJobNameReq", resourceCulture);
            }
        }

        internal static string msgNameReq {
            get {
                return ResourceManager.GetString("msgNameReq", resourceCulture);
            }
        }
        
        /// <summary>
        /// This property and the other msgNo…Sel properties around it resolve their own keys
        /// independently; none depends on another's value.
        /// </summary>
        internal static string msgNoBitStopSel {
            get {
                return ResourceManager.GetString("msgNoBitStopSel", resourceCulture);
            }
        }
        
        internal static string msgNoBrandSel {
            get {
                return ResourceManager.GetString("msgNoBrandSel", resourceCulture);
            }
        }
        
        internal static string msgNoColInser {
            get {
                return ResourceManager.GetString("msgNoColInser", resourceCulture);
            }
        }
        
        internal static string msgNoCoordFound {
            get {
                return ResourceManager.GetString("msgNoCoordFound", resourceCulture);
            }
        }
        
        internal static string msgNoDataFound {
            get {
                return ResourceManager.GetString("msgNoDataFound", resourceCulture);
            }
        }

        internal static string msgNoExpFormatSel {
            get {
                return ResourceManager.GetString("msgNoExpFormatSel", resourceCulture);
            }
        }

        internal static string msgNoJobSel {
            get {
                return ResourceManager.GetString("msgNoJobSel", resourceCulture);
            }
        }
        
        internal static string msgNoLengthSel {
            get {
                return ResourceManager.GetString("msgNoLengthSel", resourceCulture);
            }
        }
        
        internal static string msgNoParitySel {
            get {
                return ResourceManager.GetString("msgNoParitySel", resourceCulture);
            }
        }

        internal static string msgNoProfileCorrSel {
            get {
                return ResourceManager.GetString("msgNoProfileCorrSel", resourceCulture);
            }
        }
        
        internal static string msgNoSpeedSel {
            get {
                return ResourceManager.GetString("msgNoSpeedSel", resourceCulture);
            }
        }
        
        internal static string msgNoStrumSel {
            get {
                return ResourceManager.GetString("msgNoStrumSel", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each call goes through the ResourceManager property, so this works even if it is the
        /// first string read in the program.
        /// </summary>
        internal static string msgNotFound {
            get {
                return ResourceManager.GetString("msgNotFound", resourceCulture);
            }
        }
        
        internal static string msgPortNameError {
            get {
                return ResourceManager.GetString("msgPortNameError", resourceCulture);
            }
        }
        
        internal static string msgProfileSelError {
            get {
                return ResourceManager.GetString("msgProfileSelError", resourceCulture);
            }
        }
        
        internal static string msgSelAsprofileCurr {
            get {
                return ResourceManager.GetString("msgSelAsprofileCurr", resourceCulture);
            }
        }

        /// <summary>
        /// The lookup uses resourceCulture as it is at the moment of the call, so one caller can
        /// get different languages before and after a Culture change.
        /// </summary>
        internal static string msgSureDelSelUserFormat {
            get {
                return ResourceManager.GetString("msgSureDelSelUserFormat", resourceCulture);
            }
        }
        
        /// <summary>
        /// Same pattern as the others; a new string needs a resource entry with the same key plus a
        /// property of this shape.
        /// </summary>
        internal static string msgSureSelProfileSel {
            get {
                return ResourceManager.GetString("msgSureSelProfileSel", resourceCulture);
            }
        }
    }   
}
