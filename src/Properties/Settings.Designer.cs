namespace Melradex.Software.Cad.ComponentManager.Ui.Wpf.Properties {
    
    
    /// <summary>
    ///   The user settings of the dialogs, saved when a window closes.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string NewComponentWorkingDirectory {
            get {
                return ((string)(this["NewComponentWorkingDirectory"]));
            }
            set {
                this["NewComponentWorkingDirectory"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string NewComponentDefinitionTemplateDirectory {
            get {
                return ((string)(this["NewComponentDefinitionTemplateDirectory"]));
            }
            set {
                this["NewComponentDefinitionTemplateDirectory"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public string MelradexSiMode {
            get {
                return ((string)(this["MelradexSiMode"]));
            }
            set {
                this["MelradexSiMode"] = value;
            }
        }
    }
}
