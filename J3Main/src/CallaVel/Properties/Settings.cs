// CallaVel.Properties.Settings: the settings that the CallaVel screens reads, each with the default its code implies
// (user-scoped ones are saved to user.config; the application-scoped ones come from App.config).
namespace CallaVel.Properties {
    using System.Configuration;

    internal sealed partial class Settings : ApplicationSettingsBase {
        /// <summary>
        /// A single synchronized wrapper around one Settings object, so every caller of Default
        /// shares the same values and access to them is serialized.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Application-scoped settings such as this one have only a getter; their values come from
        /// the application config and cannot be written through this class.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("")]
        public string DB_PASSWD { get { return (string)this["DB_PASSWD"]; } }
        /// <summary>
        /// User-scoped settings have setters; an assigned value stays in memory until Save is
        /// called on the instance, which writes it to the user's config. The getter casts the
        /// stored object straight to int, so a stored value of another type throws
        /// InvalidCastException.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int ExcelExtension { get { return (int)this["ExcelExtension"]; } set { this["ExcelExtension"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string ImportExcelPath_om_invoice { get { return (string)this["ImportExcelPath_om_invoice"]; } set { this["ImportExcelPath_om_invoice"] = value; } }
        [ApplicationScopedSetting, DefaultSettingValue("96")]
        public int PrintControl { get { return (int)this["PrintControl"]; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string Printer_Invoice { get { return (string)this["Printer_Invoice"]; } set { this["Printer_Invoice"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public int Printer_Invoice_PageOrientation { get { return (int)this["Printer_Invoice_PageOrientation"]; } set { this["Printer_Invoice_PageOrientation"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public int Printer_Invoice_PageOrientation_Priority { get { return (int)this["Printer_Invoice_PageOrientation_Priority"]; } set { this["Printer_Invoice_PageOrientation_Priority"] = value; } }
        [ApplicationScopedSetting, DefaultSettingValue("")]
        public string SsoSecret { get { return (string)this["SsoSecret"]; } }
    }
}
