/*
 * Binds chkUseOrderAlert to Settings.Default.Order_Alert. IsChanged compares the box with the
 * stored setting. Save does nothing when they match; otherwise it sets the value and persists
 * Settings.Default.
 */
using System.Windows.Controls;
using J3Main.BaseClasses;
using MjLib;
using J3Main.Properties;

namespace J3Main.UserControls.Preferences
{
    /// <summary>
    /// 환경설정 - 온라인주문 (PC): Settings.Order_Alert, saved to this PC's settings.
    /// </summary>
    public partial class PrefPanel_14_PC : UserControl, IPreferences
    {
        public PrefPanel_14_PC(IConfigManager _configFile)
        {
            InitializeComponent();
        }

        public bool IsValid()
        {
            return true;
        }

        public bool IsChanged()
        {
            // An indeterminate (null) IsChecked compares as false.
            return Settings.Default.Order_Alert != (chkUseOrderAlert.IsChecked == true);
        }

        public void Save()
        {
            if (!IsChanged())
                return;
            Settings.Default.Order_Alert = chkUseOrderAlert.IsChecked == true;
            Settings.Default.Save();
        }

        public void LoadSettings()
        {
            chkUseOrderAlert.IsChecked = Settings.Default.Order_Alert;
            PrefPanelHelper.DisplayDefaultIndicator(chkUseOrderAlert, false);
        }
    }
}
