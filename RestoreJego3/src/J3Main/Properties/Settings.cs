// J3Main.Properties.Settings in RestoreJego3: the settings of J3Main's that the linked LoginWebWindow
// and NetUtil read, with J3Main's defaults (user-scoped, saved to RestoreJego3's user.config).
namespace J3Main.Properties {
    using System.Configuration;

    internal sealed partial class Settings : ApplicationSettingsBase {
        /// <summary>
        /// One shared instance, wrapped by Synchronized so that access through Default is
        /// serialized across threads.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get { return defaultInstance; }
        }

        /// <summary>
        /// When no saved value exists, the text in DefaultSettingValue is converted to the
        /// property's type. For example, "0" becomes int 0 here and "False" becomes false below.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int CSLogin_SuccCnt { get { return (int)this["CSLogin_SuccCnt"]; } set { this["CSLogin_SuccCnt"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string CSLogin_SuccKey { get { return (string)this["CSLogin_SuccKey"]; } set { this["CSLogin_SuccKey"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string Login1ID { get { return (string)this["Login1ID"]; } set { this["Login1ID"] = value; } }
        /// <summary>
        /// Each setter changes only the in-memory value. The value is written to user.config only
        /// when Save is called on the instance.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string Login1Passwd { get { return (string)this["Login1Passwd"]; } set { this["Login1Passwd"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool Login1PasswdSaved { get { return (bool)this["Login1PasswdSaved"]; } set { this["Login1PasswdSaved"] = value; } }
    }
}
