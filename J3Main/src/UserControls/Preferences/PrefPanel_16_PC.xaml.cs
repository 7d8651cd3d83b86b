/*
 * Preferences panel with a single check box stored through a file-based config manager.
 * LoadSettings seeds the box and its Tag from the config, IsChanged compares the two, and Save
 * writes back only when they differ, so LoadSettings must run first.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using System.ComponentModel;

using J3Main.Modules;
using J3Main.BaseClasses;    /////// IPrferences
using MjLib;


namespace J3Main.UserControls.Preferences
{
    /// <summary>
    /// Interaction logic for PrefPanel_16_PC.xaml
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class PrefPanel_16_PC : UserControl, IPreferences
    {
        #region 변수 선언
        private IConfigManager m_configFile;
        #endregion 변수 선언

        public PrefPanel_16_PC(IConfigManager _configFile)
        {
            InitializeComponent();
            m_configFile = _configFile;

        }

        /// <summary>
        /// 유효성 체크
        /// </summary>
        /// <returns></returns>
        public bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// 값 변경 여부
        /// </summary>
        /// <returns></returns>
        public bool IsChanged()
        {
            if ((Boolean)chkEvPriceMsgSkip.Tag != chkEvPriceMsgSkip.IsChecked)
                return true;

            return false;
        }

        /// <summary>
        /// 설정을 저장
        /// </summary>
        public void Save()
        {
            // File
            if ((Boolean)chkEvPriceMsgSkip.Tag != chkEvPriceMsgSkip.IsChecked)
                m_configFile.SetValue("행사단가MSGSKIP", chkEvPriceMsgSkip.IsChecked.ToString());

        }

        /// <summary>
        /// 설정을 로딩
        /// </summary>
        public void LoadSettings()
        {
            // Only the exact text True checks the box; "true", "TRUE" or any other value leaves it
            // unchecked, unlike the Boolean.Parse calls in the other panels.
            chkEvPriceMsgSkip.IsChecked = (m_configFile.GetValue("행사단가MSGSKIP", "False") == "True") ? true : false;
            // The Tag holds the loaded value as the baseline for both IsChanged and Save, and
            // nothing here refreshes it after a save.
            chkEvPriceMsgSkip.Tag = chkEvPriceMsgSkip.IsChecked;
            PrefPanelHelper.DisplayDefaultIndicator(chkEvPriceMsgSkip, false);
        }
    }

}
