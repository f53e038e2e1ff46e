/*
 * Exposes the application's settings through one synchronized instance; the licence web service
 * address is read from the configuration file, with a built-in default.
 */
namespace UOThread.Properties {
    
    /// <summary>
    /// The program's settings, read from its .config file.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized wraps the instance so that threads sharing Default reach the settings under
        /// a lock.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// The address of the licence web service.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8085/Expirator.asmx")]
        public string UOThread_PelterelWS_Expirator {
            get {
                // The indexer looks the value up by setting name; when the .config file has no
                // entry, the DefaultSettingValue is returned.
                return ((string)(this["UOThread_PelterelWS_Expirator"]));
            }
        }
    }
}
