/*
 * Shows two checkboxes for options kept in a config file, read and written as the strings "True"
 * and "False" through the config manager. LoadSettings sets each checkbox and records its value in
 * the Tag. IsChanged and Save then compare each checkbox against that Tag.
 */
using MjLib;
using System.Windows;
using System.Windows.Controls;

namespace J3Main.UserControls.Preferences
{
    /// <summary>
    /// PrefPanel_21_PC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class PrefPanel_21_PC : System.Windows.Controls.UserControl, J3Main.BaseClasses.IPreferences
    {
        private IConfigManager m_configFile;

        public PrefPanel_21_PC(IConfigManager _configFile)
        {
            InitializeComponent();

            m_configFile = _configFile;
        }

        public bool IsValid()
        {
            return true;
        }

        public bool IsChanged()
        {
            if ((bool)this.chkUdiInsertYn.Tag != this.chkUdiInsertYn.IsChecked)
            {
                return true;
            }

            if ((bool)this.chkUdiSecurityProtocolYn.Tag != this.chkUdiSecurityProtocolYn.IsChecked)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes only the keys whose checkbox differs from its Tag, each as the bool's ToString
        /// ("True" or "False"), which is the form LoadSettings reads back.
        /// </summary>
        public void Save()
        {
            // 상품정보설정
            if ((bool)this.chkUdiInsertYn.Tag != this.chkUdiInsertYn.IsChecked)
            {
                m_configFile.SetValue("UDI입력확인생략", this.chkUdiInsertYn.IsChecked.ToString());
            }
            if ((bool)this.chkUdiSecurityProtocolYn.Tag != this.chkUdiSecurityProtocolYn.IsChecked)
            {
                m_configFile.SetValue("UDI보안프로토콜사용", this.chkUdiSecurityProtocolYn.IsChecked.ToString());
            }
        }

        public void LoadSettings()
        {
            // A missing key falls back to "False", leaving this box unchecked; any stored text
            // other than exactly "True" also reads as unchecked.
            this.chkUdiInsertYn.IsChecked = (m_configFile.GetValue("UDI입력확인생략", "False") == "True");
            this.chkUdiInsertYn.Tag = this.chkUdiInsertYn.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(this.chkUdiInsertYn, false);

            // Here the fallback is "True", so with no stored value this box starts checked.
            this.chkUdiSecurityProtocolYn.IsChecked = (m_configFile.GetValue("UDI보안프로토콜사용", "True") == "True");
            this.chkUdiSecurityProtocolYn.Tag = this.chkUdiSecurityProtocolYn.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(this.chkUdiSecurityProtocolYn, false);
        }
    }
}
