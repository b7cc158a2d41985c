/*
 * Holds the main window's width, height, top and left as user-scoped application settings. They
 * are read and written by name through the shared Default instance, and each getter casts the
 * stored value to int.
 */
using System.Windows.Forms;

namespace Net2MgrBase.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.9.0.0")]
    internal sealed class Settings: global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Wrapped with Synchronized so the single shared instance can be used from more than one
        /// thread.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// The window is 666 wide by 556 high until a user value is saved.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("666")]
        public int window_width {
            get {
                // The indexer key must match the property name exactly; a mismatch fails at run
                // time, not at compile time.
                return ((int)(this["window_width"]));
            }
            set {
                this["window_width"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("556")]
        public int window_height {
            get {
                return ((int)(this["window_height"]));
            }
            set {
                this["window_height"] = value;
            }
        }
        
        /// <summary>
        /// Top and left both default to -1 until a user value is saved.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1")]
        public int window_top {
            get {
                return ((int)(this["window_top"]));
            }
            set {
                this["window_top"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("-1")]
        public int window_left {
            get {
                return ((int)(this["window_left"]));
            }
            set {
                this["window_left"] = value;
            }
        }
    }
}
