/*
 * 기초관리 > 거래처검색 설정 입력창
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using MjLib;
using MjWpfForms;
using J3Main.BaseClasses;

namespace J3Main
{
    /// <summary>
    /// CustomersFindOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomersFindOptionWindow : Window
    {
        /// <summary>
        /// Reads and writes each setting by key name through the same config object that the
        /// constructor receives.
        /// </summary>
        private OptionWindowHelper m_helper;
        private IConfigManager m_cfgForm;

        #region 생성자
        public CustomersFindOptionWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();
            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;
        }
        #endregion

        #region Event Handler Procedure
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }
            InitControls();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Asks before closing only when the window was not closed by a successful save and
            // some control differs from its loaded value; answering No keeps the window open and
            // skips the common closing step.
            if (!(DialogResult == true) && IsChanged() &&
                MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, "") == MessageBoxResult.No)
            {
                e.Cancel = true; return;
            }
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        //윈도우 키다운
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifiers acts as the save button.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                Modules.ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }
        #endregion
        //Control Event
        #region Control Event Procedure
        //저장
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // When nothing has changed, a notice is shown and the window stays open without
            // writing any settings.
            if (!IsChanged())
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813, "");
                return;
            }
            if (!SaveSettings()) return;
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false);
            // Setting DialogResult closes the dialog, and Window_Closing then skips the
            // unsaved-changes prompt.
            DialogResult = true;
        }

    
        #endregion
        #region Utils Procedure

        private bool InitControls()
        {
            // The no-trade exclusion panel is shown only for one database user, but its settings
            // are loaded, compared and saved for every user.
            if (GVar.Db.DbUser == "dbuser_a")
                pnlSearchExcept.Visibility = System.Windows.Visibility.Visible;
            else
                pnlSearchExcept.Visibility = System.Windows.Visibility.Collapsed;

            LoadSettings();

            return true;
        }

        private void LoadSettings()
        {
            //최초검색 구분 조장
            List<KeyValuePair<int, string>> values = new List<KeyValuePair<int, string>>();
            // The cursor-position combo has a single entry at index 0, and the default index
            // passed below is also 0.
            values.Add(new KeyValuePair<int, string>(0, "검색창"));
            cmbAddSearch.ItemsSource = values;
            m_helper.LoadSettingComboBoxIndex(cmbAddSearch, "기본커서위치", "0");
            m_helper.LoadSettingCheckBox(chkAddSearch, "기본커서사용여부");
            // The combo is enabled only while its checkbox is checked, and chkAddSearch_Click
            // keeps the two in step.
            cmbAddSearch.IsEnabled = chkAddSearch.IsChecked.Value; // 기본커서위치 Enable

            //결과제한 설정
            searchLimitBox.Setting(m_cfgForm);
            // searchLimitBox keeps a snapshot of its loaded state in Tag so that IsChanged can
            // compare against it.
            searchLimitBoxTag SetTag = new searchLimitBoxTag();
            SetTag.bIsChecked = searchLimitBox.IsChecked;
            SetTag.iValue = searchLimitBox.Value;
            this.searchLimitBox.Tag = SetTag;

            //공백무시
            m_helper.LoadSettingCheckBox(chkCheckSpace, "검색시공백무시");

            //무거래업체검색제외
            m_helper.LoadSettingCheckBox(chkSearchExcept, "무거래업체검색제외");
            // The period combo falls back to index 1 when no value is stored.
            m_helper.LoadSettingComboBoxIndex(cmbSearchExcept, "무거래업체검색제외_기간", "1");

            // The category-code option is loaded here, compared in IsChanged and saved in
            // SaveSettings only for these two database users, so all three checks must name the
            // same users.
            if(GVar.Db.DbUser.Equals("dbuser_b") || GVar.Db.DbUser.Equals("dbuser_c"))
            {
                pnlUseCustCateCode.Visibility = System.Windows.Visibility.Visible;
                m_helper.LoadSettingCheckBox(chkUseCustCateCode, "거래처최종검색분류저장");
            }
            else
                pnlUseCustCateCode.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Holds the checked state and value of searchLimitBox as loaded, and only IsChanged reads
        /// it.
        /// </summary>
        private class searchLimitBoxTag
        {
            public bool bIsChecked { get; set; }
            public Decimal iValue { get; set; }
        }
        // 변경여부 조사
        private bool IsChanged()
        {
            // Each Tag is cast to bool or int, so it must already hold the value loaded for that
            // control; a difference in any single control returns true.
            if ((bool)this.chkAddSearch.Tag != this.chkAddSearch.IsChecked) return true;
            if ((int)this.cmbAddSearch.Tag != this.cmbAddSearch.SelectedIndex) return true;

            searchLimitBoxTag getTag = (searchLimitBoxTag)this.searchLimitBox.Tag;
            if (getTag.bIsChecked != this.searchLimitBox.IsChecked) return true;
            if (getTag.iValue != this.searchLimitBox.Value) return true;

            if ((bool)this.chkCheckSpace.Tag != this.chkCheckSpace.IsChecked) return true;

            if ((bool)this.chkSearchExcept.Tag != this.chkSearchExcept.IsChecked) return true;
            if ((int)this.cmbSearchExcept.Tag != this.cmbSearchExcept.SelectedIndex) return true;

            if (GVar.Db.DbUser.Equals("dbuser_b") || GVar.Db.DbUser.Equals("dbuser_c"))
            {
                if ((bool)this.chkUseCustCateCode.Tag != this.chkUseCustCateCode.IsChecked) return true;
            }

            return false;
        }

        // 유효성 검사
        private bool IsValid()
        {
            // Accepts every input, so SaveSettings always goes on to write.
            return true;
        }

        private bool SaveSettings()
        {
            if (!IsValid()) return false;
            // Each key must match the one LoadSettings reads for the same control, or a saved
            // value would not be found on the next load.
            m_helper.SaveSettingCheckBox(chkAddSearch, "기본커서사용여부"); //우선검색할 항목 사용여부
            m_helper.SaveSettingComboBoxIndex(cmbAddSearch, "기본커서위치"); //우선검색할 항목
            m_helper.SaveSettingCheckBox(chkCheckSpace, "검색시공백무시"); //검색창에서 검색시 빈칸을 무시하고 검색

            m_helper.SaveSettingCheckBox(chkSearchExcept, "무거래업체검색제외");
            m_helper.SaveSettingComboBoxIndex(cmbSearchExcept, "무거래업체검색제외_기간");

            if (GVar.Db.DbUser.Equals("dbuser_b") || GVar.Db.DbUser.Equals("dbuser_c"))
            {
                m_helper.SaveSettingCheckBox(chkUseCustCateCode, "거래처최종검색분류저장");
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Keeps the cursor-position combo enabled only while the checkbox is checked, the same
        /// rule LoadSettings applies on load.
        /// </summary>
        private void chkAddSearch_Click(object sender, RoutedEventArgs e)
        {
            cmbAddSearch.IsEnabled = chkAddSearch.IsChecked.Value; // 기본커서위치 Enable
        }
    }
}
