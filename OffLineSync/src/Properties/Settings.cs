// Settings of the offline sync program: the user settings OffLineSync.cs reads and saves.
namespace J3Main.Properties {
    
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Built once, when the class is first used. Synchronized wraps the instance so that reads
        /// and writes made through Default are locked against each other across threads.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        //최근 동기화한 CS 아이디
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OffLineLastConnectID {
            // The indexer returns the value loaded from the user's settings, or an empty string
            // when nothing has been saved. A value set here stays in memory until Save is called.
            get {
                return ((string)(this["OffLineLastConnectID"]));
            }
            set {
                this["OffLineLastConnectID"] = value;
            }
        }
        
        //"yyyy-MM-dd;횟수" : 오늘 동기화 횟수
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SyncCount {
            // Returns the stored text unchanged. Splitting out the date and the count is left to
            // the code that reads it.
            get {
                return ((string)(this["SyncCount"]));
            }
            set {
                this["SyncCount"] = value;
            }
        }
    }
}
