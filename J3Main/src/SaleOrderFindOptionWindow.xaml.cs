/*
 * Lets the user edit the search defaults for the sale order list: the default search term, whether
 * the last search date is kept, an optional default cursor field, and the chkDuplication and
 * chkLastOrdState options. Each value is stored under a string key through an OptionWindowHelper
 * built on the given config manager. LoadSettings fills each control, and IsChanged compares each
 * control's Tag with its current state to find edits. Saving by button or F2 writes the same keys
 * back and sets DialogResult to true, which closes the dialog without the unsaved-changes prompt.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    public partial class SaleOrderFindOptionWindow : Window
    {
        private OptionWindowHelper m_helper;

        private IConfigManager m_cfgForm;
        private BizMode m_bizMode;

        public SaleOrderFindOptionWindow(IConfigManager _cfgForm, BizMode _bizMode)
        {
            InitializeComponent();
            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;
            m_bizMode = _bizMode;

            // BUY only swaps the title for a resource string and SALE keeps the XAML title. Any
            // other mode shows a message, but construction continues.
            switch (m_bizMode)
            {
                case BizMode.BUY:
                    Title = Properties.Resources.Str06768;
                    break;
                case BizMode.SALE:
                    break;
                default:
                    MessageBox.Show(Properties.Resources.Str04250);
                    break;
            }
        }

        #region 윈도우 이벤트
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes and InitControls never runs.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }

            InitControls();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The unsaved-changes prompt is asked only when the dialog was not saved and IsChanged
            // reports an edit. Choosing No cancels the close.
            if (this.DialogResult != true && (this.IsChanged() &&
                MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No))
            {
                e.Cancel = true;
            }
            else
            {
                GMod.WindowClosingCommon(this, m_cfgForm);
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifiers clicks the save button from any focused control. Handled stops
            // the key from reaching that control.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave); // 저장버튼 Click 이벤트
                e.Handled = true;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Saving with no edits only shows an information message and leaves the window open.
            if (!this.IsChanged())
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813);
                return;
            }

            if (!this.SaveSettings()) return;

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
            // A true DialogResult closes the dialog and makes Window_Closing skip its prompt.
            this.DialogResult = true;
        }
        #endregion

        #region 일반 메서드
        private bool InitControls()
        {
            // The term items must be in place before LoadSettings selects the stored value.
            cmbTermDefault1.ItemsSource = GVar.TermSettingItems;

            LoadSettings();

            return true;
        }

        private void LoadSettings()
        {
            // The default is FROM_YESTERDAY's integer as a decimal string. The term combo saves
            // its selected value, while the cursor combo saves an index.
            m_helper.LoadSettingComboBox(cmbTermDefault1, "기본검색기간1", ((int)TermSettingType.FROM_YESTERDAY).ToString("D")); 
            m_helper.LoadSettingCheckBox(chkKeepLastDate, "최종검색일유지", false); 

            //-- 기본커서 설정
            List<KeyValuePair<int, string>> li = new List<KeyValuePair<int, string>>();
            // There are seven entries, at positions 0 to 6. The stored cursor setting is the
            // position, so inserting or reordering entries changes what saved values select.
            li.Add(new KeyValuePair<int, string>(0, "거래처"));
            li.Add(new KeyValuePair<int, string>(1, "주문비고"));
            li.Add(new KeyValuePair<int, string>(2, "내역비고"));
            li.Add(new KeyValuePair<int, string>(3, "상품"));
            li.Add(new KeyValuePair<int, string>(4, "주문담당"));
            li.Add(new KeyValuePair<int, string>(5, "업체담당"));
            li.Add(new KeyValuePair<int, string>(6, "주문번호"));

            cmbAddSearch.ItemsSource = li;

            m_helper.LoadSettingComboBoxIndex(cmbAddSearch, "기본커서위치", "0");
            m_helper.LoadSettingCheckBox(chkAddSearch, "기본커서사용여부", false); 
            // The field combo is usable only while its checkbox is checked, and chkAddSearch_Click
            // keeps the two in step.
            cmbAddSearch.IsEnabled = chkAddSearch.IsChecked.Value;

            m_helper.LoadSettingCheckBox(chkDuplication, "중복건체크", false); 
            m_helper.LoadSettingCheckBox(chkLastOrdState, "처리상태값유지", false); 
        }

        private bool IsChanged()
        {
            // Every Tag holds the baseline for its control. A difference on any one control makes
            // the window count as changed.
            if (cmbTermDefault1.Tag != cmbTermDefault1.SelectedValue) return true;
            if ((bool)chkKeepLastDate.Tag != chkKeepLastDate.IsChecked) return true;

            if ((bool)chkAddSearch.Tag != chkAddSearch.IsChecked) return true;
            if ((int)cmbAddSearch.Tag != cmbAddSearch.SelectedIndex) return true;

            if ((bool)chkDuplication.Tag != chkDuplication.IsChecked) return true;
            if ((bool)chkLastOrdState.Tag != chkLastOrdState.IsChecked) return true;
            
            return false;
        }

        private bool IsValid()
        {
            return true;
        }

        private bool SaveSettings()
        {
            // If IsValid returns false, nothing is written and btnSave_Click keeps the window
            // open.
            if (!this.IsValid()) return false;

            // These keys must match the ones read in LoadSettings, including the two extra
            // checkbox keys.
            m_helper.SaveSettingComboBox(cmbTermDefault1, "기본검색기간1"); 
            m_helper.SaveSettingCheckBox(chkKeepLastDate, "최종검색일유지"); 

            m_helper.SaveSettingCheckBox(chkAddSearch, "기본커서사용여부"); 
            m_helper.SaveSettingComboBoxIndex(cmbAddSearch, "기본커서위치");

            m_helper.SaveSettingCheckBox(chkDuplication, "중복건체크"); 
            m_helper.SaveSettingCheckBox(chkLastOrdState, "처리상태값유지");

            return true;
        }

        #endregion

        #region 컨트롤 이벤트

        private void chkAddSearch_Click(object sender, RoutedEventArgs e)
        {
            cmbAddSearch.IsEnabled = chkAddSearch.IsChecked.Value;
        }

        private void btnDuplication_Click(object sender, RoutedEventArgs e)
        {
            // The literal message states the duplicate rule: rows count as duplicates when order
            // date, planned delivery date, customer, item and order quantity all match. The
            // later-registered slip is then shown in red.
            MsgBox.ShowInformation("중복 기준은 다음 항목이 모두 동일한 경우입니다. \r\r"
                                    + "[주문일자, 납품예정일, 거래처, 품목, 주문수량] \r\r" + "중복된 데이터 중 나중에 등록된 전표는 빨간색으로 표시됩니다.");
        }
        #endregion
    }
}
