namespace Interfaces.Properties {
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public long g_nIdProfilo {
            get {
                return ((long)(this["g_nIdProfilo"]));
            }
            set {
                this["g_nIdProfilo"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string g_csNomeProfilo {
            get {
                return ((string)(this["g_csNomeProfilo"]));
            }
            set {
                this["g_csNomeProfilo"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string g_csMarcaStrumento {
            get {
                return ((string)(this["g_csMarcaStrumento"]));
            }
            set {
                this["g_csMarcaStrumento"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string g_csTipoStrumento {
            get {
                return ((string)(this["g_csTipoStrumento"]));
            }
            set {
                this["g_csTipoStrumento"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("COM1")]
        public string g_csPortName {
            get {
                return ((string)(this["g_csPortName"]));
            }
            set {
                this["g_csPortName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("9600")]
        public int g_nVelocita {
            get {
                return ((int)(this["g_nVelocita"]));
            }
            set {
                this["g_nVelocita"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int g_nBitStop {
            get {
                return ((int)(this["g_nBitStop"]));
            }
            set {
                this["g_nBitStop"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8")]
        public int g_nLunghezza {
            get {
                return ((int)(this["g_nLunghezza"]));
            }
            set {
                this["g_nLunghezza"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int g_nParita {
            get {
                return ((int)(this["g_nParita"]));
            }
            set {
                this["g_nParita"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("500")]
        public int g_nTimeout {
            get {
                return ((int)(this["g_nTimeout"]));
            }
            set {
                this["g_nTimeout"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool g_bIsDTR {
            get {
                return ((bool)(this["g_bIsDTR"]));
            }
            set {
                this["g_bIsDTR"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool g_bIsRTS {
            get {
                return ((bool)(this["g_bIsRTS"]));
            }
            set {
                this["g_bIsRTS"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool g_bIsXonXoff {
            get {
                return ((bool)(this["g_bIsXonXoff"]));
            }
            set {
                this["g_bIsXonXoff"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int g_nFuso {
            get {
                return ((int)(this["g_nFuso"]));
            }
            set {
                this["g_nFuso"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("32")]
        public int g_nFusoUTM {
            get {
                return ((int)(this["g_nFusoUTM"]));
            }
            set {
                this["g_nFusoUTM"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool g_bCancelPointRTCM {
            get {
                return ((bool)(this["g_bCancelPointRTCM"]));
            }
            set {
                this["g_bCancelPointRTCM"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8765/")]
        public string g_UrlAggiornamento {
            get {
                return ((string)(this["g_UrlAggiornamento"]));
            }
            set {
                this["g_UrlAggiornamento"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("STAZIONI")]
        public string LayerStazioni {
            get {
                return ((string)(this["LayerStazioni"]));
            }
            set {
                this["LayerStazioni"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public short LayerStazioniColorIndex {
            get {
                return ((short)(this["LayerStazioniColorIndex"]));
            }
            set {
                this["LayerStazioniColorIndex"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CERCHI_STAZIONI")]
        public string LayerCerchiStazioni {
            get {
                return ((string)(this["LayerCerchiStazioni"]));
            }
            set {
                this["LayerCerchiStazioni"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public short LayerCerchiStazioniColorIndex {
            get {
                return ((short)(this["LayerCerchiStazioniColorIndex"]));
            }
            set {
                this["LayerCerchiStazioniColorIndex"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("TESTI_STAZIONI")]
        public string LayerTestiStazioni {
            get {
                return ((string)(this["LayerTestiStazioni"]));
            }
            set {
                this["LayerTestiStazioni"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("7")]
        public short LayerTestiStazioniColorIndex {
            get {
                return ((short)(this["LayerTestiStazioniColorIndex"]));
            }
            set {
                this["LayerTestiStazioniColorIndex"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PUNTI")]
        public string LayerPunti {
            get {
                return ((string)(this["LayerPunti"]));
            }
            set {
                this["LayerPunti"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public short LayerPuntiColorIndex {
            get {
                return ((short)(this["LayerPuntiColorIndex"]));
            }
            set {
                this["LayerPuntiColorIndex"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("CERCHI_PUNTI")]
        public string LayerCerchiPunti {
            get {
                return ((string)(this["LayerCerchiPunti"]));
            }
            set {
                this["LayerCerchiPunti"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public short LayerCerchiPuntiColorIndex {
            get {
                return ((short)(this["LayerCerchiPuntiColorIndex"]));
            }
            set {
                this["LayerCerchiPuntiColorIndex"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("TESTI_PUNTI")]
        public string LayerTestiPunti {
            get {
                return ((string)(this["LayerTestiPunti"]));
            }
            set {
                this["LayerTestiPunti"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("7")]
        public short LayerTestiPuntiColorIndex {
            get {
                return ((short)(this["LayerTestiPuntiColorIndex"]));
            }
            set {
                this["LayerTestiPuntiColorIndex"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PIANO_QUOTATO")]
        public string LayerPianoQuotato {
            get {
                return ((string)(this["LayerPianoQuotato"]));
            }
            set {
                this["LayerPianoQuotato"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public short LayerPianoQuotatoColorIndex {
            get {
                return ((short)(this["LayerPianoQuotatoColorIndex"]));
            }
            set {
                this["LayerPianoQuotatoColorIndex"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("COMMENTI")]
        public string LayerCommenti {
            get {
                return ((string)(this["LayerCommenti"]));
            }
            set {
                this["LayerCommenti"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("POLIGONALI")]
        public string LayerPoligonali {
            get {
                return ((string)(this["LayerPoligonali"]));
            }
            set {
                this["LayerPoligonali"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("4")]
        public short LayerPoligonaliColorIndex {
            get {
                return ((short)(this["LayerPoligonaliColorIndex"]));
            }
            set {
                this["LayerPoligonaliColorIndex"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("COLL_FIDUCIALI")]
        public string LayerCollFiduciali {
            get {
                return ((string)(this["LayerCollFiduciali"]));
            }
            set {
                this["LayerCollFiduciali"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("6")]
        public short LayerCollFiducialiColorIndex {
            get {
                return ((short)(this["LayerCollFiducialiColorIndex"]));
            }
            set {
                this["LayerCollFiducialiColorIndex"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("RIL_RETE_RILIEVO")]
        public string LayerRILReteRilievo {
            get {
                return ((string)(this["LayerRILReteRilievo"]));
            }
            set {
                this["LayerRILReteRilievo"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("POLIGONI")]
        public string LayerPoligoni {
            get {
                return ((string)(this["LayerPoligoni"]));
            }
            set {
                this["LayerPoligoni"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public short LayerPoligoniColorIndex {
            get {
                return ((short)(this["LayerPoligoniColorIndex"]));
            }
            set {
                this["LayerPoligoniColorIndex"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("POLIGONI_TRATT")]
        public string LayerPoligoniTratt {
            get {
                return ((string)(this["LayerPoligoniTratt"]));
            }
            set {
                this["LayerPoligoniTratt"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public short LayerPoligoniTrattColorIndex {
            get {
                return ((short)(this["LayerPoligoniTrattColorIndex"]));
            }
            set {
                this["LayerPoligoniTrattColorIndex"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("RIL_FIDUCIALI")]
        public string LayerRILFiduciali {
            get {
                return ((string)(this["LayerRILFiduciali"]));
            }
            set {
                this["LayerRILFiduciali"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("6")]
        public short LayerRILFiducialiColorIndex {
            get {
                return ((short)(this["LayerRILFiducialiColorIndex"]));
            }
            set {
                this["LayerRILFiducialiColorIndex"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("RIL_TRIANGOLI_PF")]
        public string LayerRILTriangoliPF {
            get {
                return ((string)(this["LayerRILTriangoliPF"]));
            }
            set {
                this["LayerRILTriangoliPF"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("6")]
        public short LayerRILTriangoliPFColorIndex {
            get {
                return ((short)(this["LayerRILTriangoliPFColorIndex"]));
            }
            set {
                this["LayerRILTriangoliPFColorIndex"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("4")]
        public short LayerReteRilievoColorIndex {
            get {
                return ((short)(this["LayerReteRilievoColorIndex"]));
            }
            set {
                this["LayerReteRilievoColorIndex"] = value;
            }
        }
    }
}
