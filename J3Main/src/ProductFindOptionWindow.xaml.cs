/*
 * Dialog that edits product search options held in a form configuration, with loading, change
 * detection and saving all done through OptionWindowHelper on the same setting keys. Window_Loaded
 * runs the shared load check, shows add-on panels and loads every control. After that, IsChanged
 * compares each control with the value recorded at load time. Saving through the button or F2
 * writes the settings and sets DialogResult, which lets Window_Closing skip the unsaved-changes
 * prompt. The 재고0제외 option goes through a second helper on a parent configuration when one is
 * given, otherwise into the form's own configuration.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// ProductFindOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProductFindOptionWindow : Window
    {
        /// <summary>
        /// Reads and writes this dialog's settings in m_cfgForm.
        /// </summary>
        private OptionWindowHelper m_helper;
        private IConfigManager m_cfgForm;

        /// <summary>
        /// Created only when a parent configuration is passed and used only for the 재고0제외 check
        /// box, so every use is guarded by the m_cfgForm_Parent null check.
        /// </summary>
        private OptionWindowHelper m_helper_Parent;
        private IConfigManager m_cfgForm_Parent;

        public ProductFindOptionWindow(IConfigManager _cfgForm, IConfigManager _cfgForm_Parent = null)
        {
            InitializeComponent();
            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;

            // 기본 권한설정(_cfgForm_Parent)이 없는 옵션은 _cfgForm_Parent = null
            m_cfgForm_Parent = _cfgForm_Parent;
            if (m_cfgForm_Parent != null)
            {
                m_helper_Parent = new OptionWindowHelper(m_cfgForm_Parent);
            }
        }


        #region [ 폼 메소드 ]

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load check fails, the dialog closes at once and InitControls never
            // runs.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            InitControls();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //확인 버튼으로 닫은 경우 저장하지 않은 데이터가 확인되지 않음
            if (DialogResult != true)
            {
                // DialogResult is only true after btnSave_Click has saved, so this prompt covers
                // every other way of closing; answering No cancels the close and also skips the
                // closing log.
                if (IsChanged() && MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier acts as the save button; marking the key handled keeps the
            // focused control from also receiving it.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                Modules.ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Saving with nothing changed only shows a notice and keeps the dialog open.
            if (!IsChanged())
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813);
                return;
            }
            if (!SaveSettings())
            {
                return;
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);
            // Setting DialogResult closes a dialog shown modally, and the true value lets
            // Window_Closing skip the unsaved-changes check.
            DialogResult = true;
        }

        #endregion

        #region [ 설정 ]

        private bool InitControls()
        {
            // 상품연결관리 사용 설정
            if (GVar.ConfigDB.AddonShopLinker)
            {
                // Add-on panels are only ever made visible here, each one when its add-on flag is
                // on; nothing in this method hides them.
                dckSetFindFocus.Visibility = Visibility.Visible;
            }
            // 상품관리 2 사용 설정
            if (GVar.ConfigDB.AddonShopManage)
            {
                dplRepFind.Visibility = Visibility.Visible;
            }
            if (GVar.ConfigDB.AddonAskjay)
            {
                dplTxtFind.Visibility = Visibility.Visible;
            }

            LoadSettings();

            // Always returns true.
            return true;
        }


        
        private void LoadSettings()
        {
            // 2차검색 콤보상자 - 리스트
            List<KeyValuePair<int, string>> listValue = new List<KeyValuePair<int, string>>();
            // Each key equals the item's position in the list, so the index that
            // LoadSettingComboBoxIndex selects matches the key.
            listValue.Add(new KeyValuePair<int, string>(0, "상품명"));
            listValue.Add(new KeyValuePair<int, string>(1, "규격"));
            listValue.Add(new KeyValuePair<int, string>(2, "비고"));
            listValue.Add(new KeyValuePair<int, string>(3, "적재위치"));
            listValue.Add(new KeyValuePair<int, string>(4, "수량필드"));
            listValue.Add(new KeyValuePair<int, string>(5, "상품분류명"));
            cmbAddSearch.ItemsSource = listValue;
        

           
            // 2차검색 콤보상자
            m_helper.LoadSettingComboBoxIndex(cmbAddSearch, "2차검색종류", "0");
            // 2차검색 체크박스
            m_helper.LoadSettingCheckBox(chkAddSearch, "2차검색여부", false);
            // The combo box is usable only while the check box is ticked, and chkAddSearch_Click
            // keeps this in step later; IsChecked.Value needs the box to hold true or false, not
            // null.
            cmbAddSearch.IsEnabled = chkAddSearch.IsChecked.Value;

            // N건 이상 시 서버 조회
            searchLimitBox.Setting(m_cfgForm);

            // 검색 결과 수 변경상태를 체크하기 위한 값 get
            searchLimitBoxTag tag = new searchLimitBoxTag();
            // Snapshot of the limit box right after it loads its settings; IsChanged compares the
            // box's checked state and value against it.
            tag.bIsChecked = searchLimitBox.IsChecked;
            tag.iValue = searchLimitBox.Value;
            searchLimitBox.Tag = tag;

            // 상품명병합
            m_helper.LoadSettingCheckBox(chkPNameMerge, "상품명병합", false);

            // 재고0제외
            if (m_cfgForm_Parent != null)
            {
                // 재고조회 메뉴에서 사용하는 옵션값의 현재 권한설정
                bool bValueParent = bool.Parse(m_cfgForm.GetValue("재고0제외", false.ToString()));
                // With a parent configuration, the form's own 재고0제외 text is parsed with
                // bool.Parse, which accepts only true or false in any case, with "False" when the
                // key is missing. The result is passed to the parent helper as the default, so a
                // form value of True passes true.
                m_helper_Parent.LoadSettingCheckBox(chkViewZero, "재고0제외", bValueParent);
            }
            else
            {
                // Without a parent, the option lives in the form configuration with default false.
                m_helper.LoadSettingCheckBox(chkViewZero, "재고0제외", false);
            }

            // 동일내거래정렬순서
            List<KeyValuePair<int, string>> listValue1 = new List<KeyValuePair<int, string>>();
            listValue1.Add(new KeyValuePair<int, string>(0, "처리시간순"));
            listValue1.Add(new KeyValuePair<int, string>(1, "처리시간역순"));
            cmbinnertradesort2.ItemsSource = listValue1;

            // 동일내거래정렬순서
            m_helper.LoadSettingComboBoxIndex(cmbinnertradesort2, "그리드_동일내거래정렬순서", "0");

            //6.1 상품등록순서
            List<KeyValuePair<int, string>> listValue2 = new List<KeyValuePair<int, string>>();
            // LoadSettingComboBoxIndex below selects by this index under 상품등록순서, with 0 as the
            // default.
            listValue2.Add(new KeyValuePair<int, string>(0, "체크 순서순"));
            listValue2.Add(new KeyValuePair<int, string>(1, "코드순"));
            listValue2.Add(new KeyValuePair<int, string>(2, "상품명순"));
            cmbSearchSort.ItemsSource = listValue2;

            // 상품등록검색정렬
            m_helper.LoadSettingComboBoxIndex(cmbSearchSort, "상품등록순서", "0");

            // 상품검색시 공백무시
            m_helper.LoadSettingCheckBox(chkCheckSpace, "상품검색시공백무시", false);

            // 상품검색창 자동 포커스 설정
            m_helper.LoadSettingCheckBox(chkSetFindFocus, "검색란포커스", false);

            // 상품조회 대표상품제외
            m_helper.LoadSettingCheckBox(chkRepFind, "대표상품제외", false);

            //다음행 이동
            m_helper.LoadSettingCheckBox(chkNextRow, "엔터입력시다음행이동", false);

            // 검색조건 초기화 부가기능 사용
            if (GVar.ConfigDB.AddonAskjay)
            {
                // 검색창_검색_시_검색조건_초기화 설정
                m_helper.LoadSettingCheckBox(chkTxtFind, "검색창_검색_시_검색조건_초기화", false);
            }
        }

        private bool IsChanged()
        {
            #region [ 2차검색 ]

            // 2차 검색 여부
            bool bSavedValue = (bool)chkAddSearch.Tag;
            // Each check box and combo box is compared with its Tag, which must already hold the
            // loaded bool or int; these unboxing casts throw if the Tag is null or of another
            // type. The first difference returns true, so later controls are not examined.
            if (bSavedValue != chkAddSearch.IsChecked)
            {
                return true;
            }

            // 2차 검색 종류
            if ((int)cmbAddSearch.Tag != cmbAddSearch.SelectedIndex)
            {
                return true;
            }

            #endregion

            #region [ N건 이상 시 서버 조회 ]

            // 상품등록순서 변경 여부 체크
            if ((int)cmbSearchSort.Tag != cmbSearchSort.SelectedIndex)
            {
                return true;
            }

            // 검색 결과 수 변경 여부 체크
            searchLimitBoxTag tag = (searchLimitBoxTag)searchLimitBox.Tag;
            // Example: a snapshot of (checked, 100) against a box now showing (checked, 200)
            // passes this test and reports a change on the value test below.
            if (tag.bIsChecked != searchLimitBox.IsChecked)
            {
                return true;
            }
            if (tag.iValue != searchLimitBox.Value)
            {
                return true;
            }

            #endregion

            #region [ 상품명병합 ]

            // 상품명병합
            bSavedValue = (bool)chkPNameMerge.Tag;
            if (bSavedValue != chkPNameMerge.IsChecked)
            {
                return true;
            }

            #endregion

            #region [ 재고0제외 ]

            // 재고0제외
            bSavedValue = (bool)chkViewZero.Tag;
            if (bSavedValue != chkViewZero.IsChecked)
            {
                return true;
            }

            #endregion

            #region [ 공백무시 ]

            // 공백무시
            bSavedValue = (bool)chkCheckSpace.Tag;
            if (bSavedValue != chkCheckSpace.IsChecked)
            {
                return true;
            }

            #endregion

            #region [ 검색창 포커스 ]

            // 검색창 포커스
            bSavedValue = (bool)chkSetFindFocus.Tag;
            if (bSavedValue != chkSetFindFocus.IsChecked)
            {
                return true;
            }

            #endregion

            #region [ 동일내거래상품명 ]

            // 동일내거래상품명
            if ((int)cmbinnertradesort2.Tag != cmbinnertradesort2.SelectedIndex)
            {
                return true;
            }

            #endregion

            #region [ 상품조회01 ]

            // 대표상품제외
            bSavedValue = (bool)chkRepFind.Tag;
            if (bSavedValue != chkRepFind.IsChecked)
            {
                return true;
            }

            // 다음행이동
            bSavedValue = (bool)chkNextRow.Tag;
            if (bSavedValue != chkNextRow.IsChecked)
            {
                return true;
            }

            #endregion

            #region [ 검색조건 초기화 ]
            // The add-on flag gates this check as in LoadSettings and SaveSettings, so
            // chkTxtFind's Tag is read only under the same condition in which it was loaded.
            if (GVar.ConfigDB.AddonAskjay)
            {
                // 검색창_검색_시_검색조건_초기화 설정
                bSavedValue = (bool)chkTxtFind.Tag;
                if (bSavedValue != chkTxtFind.IsChecked)
                {
                    return true;
                }
            }
            #endregion

            // No control differs from its loaded value.
            return false;
        }

        private bool IsValid()
        {
            // Always true, so SaveSettings never stops at validation.
            return true;
        }

        private bool SaveSettings()
        {
            if (!IsValid())
            {
                return false;
            }

            // 2차검색
            m_helper.SaveSettingCheckBox(chkAddSearch, "2차검색여부");
            m_helper.SaveSettingComboBoxIndex(cmbAddSearch, "2차검색종류");

            // 상품명병합
            m_helper.SaveSettingCheckBox(chkPNameMerge, "상품명병합");

            // 재고0제외
            if (m_cfgForm_Parent != null)
            {
                // 재고0제외 is written through the same helper it was loaded with, so the parent
                // configuration receives it when one was given.
                m_helper_Parent.SaveSettingCheckBox(chkViewZero, "재고0제외");
            }
            else
            {
                m_helper.SaveSettingCheckBox(chkViewZero, "재고0제외");
            }

            // The notice is shown whenever 상품명병합 is ticked at save time, even if that option
            // itself did not change.
            if (chkPNameMerge.IsChecked == true)
            {
                MsgBox.ShowInformation(this, Properties.Resources.Str06644, GMod.GetApplicationProductName());
            }

            m_helper.SaveSettingComboBoxIndex(cmbSearchSort, "상품등록순서");

            // 공백무시
            m_helper.SaveSettingCheckBox(chkCheckSpace, "상품검색시공백무시");

            // 검색창 포커스
            m_helper.SaveSettingCheckBox(chkSetFindFocus, "검색란포커스");

            // 동일내거래상품명
            m_helper.SaveSettingComboBoxIndex(cmbinnertradesort2, "그리드_동일내거래정렬순서");

            // 대표상품제외
            m_helper.SaveSettingCheckBox(chkRepFind, "대표상품제외");

            // 다음행이동
            m_helper.SaveSettingCheckBox(chkNextRow, "엔터입력시다음행이동");

            // 검색조건 초기화
            if (GVar.ConfigDB.AddonAskjay)
            {
                m_helper.SaveSettingCheckBox(chkTxtFind, "검색창_검색_시_검색조건_초기화");
            }

            return true;
        }

        /// <summary>
        /// Snapshot type for searchLimitBox.Tag, built in LoadSettings and read in IsChanged.
        /// </summary>
        private class searchLimitBoxTag
        {
            public bool bIsChecked { get; set; }
            public decimal iValue { get; set; }
        }

        #endregion

        private void chkAddSearch_Click(object sender, RoutedEventArgs e)
        {
            // Keeps the second-search combo box enabled only while its check box is ticked.
            cmbAddSearch.IsEnabled = chkAddSearch.IsChecked.Value;
        }

        private void btnBizMode_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str10124, Properties.Resources.Str01055);
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("쇼핑몰 관리안함 상품의 경우, 대표상품 여부와 관계없이 조회됩니다.", "");
        }

        private void btnNextRow_Click(object sender, RoutedEventArgs e)
        {
            // Process.Start with a web address hands it to the system's default handler.
            System.Diagnostics.Process.Start("http://guide.example/manage/guide_view.php?code=81");
        }
    }

}
