/*
 * Lets the user edit the search defaults for the sale list: the default search term, whether the
 * last search date is kept, the sort order and an optional default cursor field. Each value is
 * stored under a string key through an OptionWindowHelper built on the given config manager. On
 * load, LoadSettings reads every value into its control, and IsChanged later compares each
 * control's Tag with its current state to detect edits. Saving by button or F2 writes the same
 * keys back and sets DialogResult to true, which closes the dialog without the unsaved-changes
 * prompt.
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
    public partial class SaleFindOptionWindow : Window
    {
        /// <summary>
        /// Reads and writes every setting by key; it wraps the same config manager kept in
        /// m_cfgForm.
        /// </summary>
        private OptionWindowHelper m_helper;

        private IConfigManager m_cfgForm;
        private BizMode m_bizMode;

        public SaleFindOptionWindow(IConfigManager _cfgForm, BizMode _bizMode)
        {
            InitializeComponent();
            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;
            m_bizMode = _bizMode;

            // BUY replaces the title with a resource string and SALE keeps the XAML title. Any
            // other mode only shows a message, and the window is still built.
            switch (m_bizMode)
            {
                case BizMode.BUY:
                    Title = Properties.Resources.Str06767;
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
            // If the shared load step fails, the window closes at once and InitControls is
            // skipped.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }

            InitControls();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The prompt appears only when the dialog was not saved and IsChanged finds an edit.
            // Answering No cancels the close; every other path runs the shared closing step.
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
            // Preview events reach the window before the focused control, so F2 with no modifier
            // saves from anywhere and is marked handled so it goes no further.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave); // 저장버튼 Click 이벤트
                e.Handled = true;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // With nothing changed, an information message is shown and the window stays open.
            if (!this.IsChanged())
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813);
                return;
            }

            if (!this.SaveSettings()) return;

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
            // Setting DialogResult closes the dialog, and Window_Closing then skips the unsaved
            // prompt.
            this.DialogResult = true;
        }
        #endregion

        #region 일반 메서드
        private bool InitControls()
        {
            // The term list must be assigned before LoadSettings so that the stored value can be
            // selected.
            cmbTermDefault1.ItemsSource = GVar.TermSettingItems;

            LoadSettings();

            return true;
        }

        private void LoadSettings()
        {
            // The default is the TODAY enum's integer as a decimal string. This combo stores its
            // selected value, while cmbOrderBY and cmbAddSearch store an index.
            m_helper.LoadSettingComboBox(cmbTermDefault1, "기본검색기간1", ((int)TermSettingType.TODAY).ToString("D"));
            m_helper.LoadSettingCheckBox(chkKeepLastDate, "최종검색일유지", false);
            m_helper.LoadSettingComboBoxIndex(cmbOrderBY, "정렬", "1");

            //-- 기본커서 설정
            List<KeyValuePair<int, string>> li = new List<KeyValuePair<int, string>>();
            // The saved cursor setting is the entry's position, so reordering these entries
            // changes what stored values mean.
            li.Add(new KeyValuePair<int, string>(0, "거래처"));
            li.Add(new KeyValuePair<int, string>(1, "전표비고"));
            li.Add(new KeyValuePair<int, string>(2, "내역비고"));
            li.Add(new KeyValuePair<int, string>(3, "거래번호"));
            li.Add(new KeyValuePair<int, string>(4, "주담당자"));
            li.Add(new KeyValuePair<int, string>(5, "전표번호"));

            cmbAddSearch.ItemsSource = li;

            m_helper.LoadSettingComboBoxIndex(cmbAddSearch, "기본커서위치", "0");
            m_helper.LoadSettingCheckBox(chkAddSearch, "기본커서사용여부", false);
            cmbAddSearch.IsEnabled = chkAddSearch.IsChecked.Value;
        }

        private bool IsChanged()
        {
            // Each Tag is the baseline that IsChanged compares with the control's current value;
            // any one mismatch counts as a change.
            if (cmbTermDefault1.Tag != cmbTermDefault1.SelectedValue) return true;
            if ((bool)chkKeepLastDate.Tag != chkKeepLastDate.IsChecked) return true;
            if ((int)cmbOrderBY.Tag != cmbOrderBY.SelectedIndex) return true;

            if ((bool)chkAddSearch.Tag != chkAddSearch.IsChecked) return true;
            if ((int)cmbAddSearch.Tag != cmbAddSearch.SelectedIndex) return true;
            return false;
        }

        private bool IsValid()
        {
            return true;
        }

        private bool SaveSettings()
        {
            if (!this.IsValid()) return false;

            // These keys must match those in LoadSettings, or saved values will not be read back.
            m_helper.SaveSettingComboBox(cmbTermDefault1, "기본검색기간1");
            m_helper.SaveSettingCheckBox(chkKeepLastDate, "최종검색일유지");
            m_helper.SaveSettingComboBoxIndex(cmbOrderBY, "정렬");

            m_helper.SaveSettingCheckBox(chkAddSearch, "기본커서사용여부");
            m_helper.SaveSettingComboBoxIndex(cmbAddSearch, "기본커서위치");
            return true;
        }

        #endregion

        #region 컨트롤 이벤트

        private void chkAddSearch_Click(object sender, RoutedEventArgs e)
        {
            cmbAddSearch.IsEnabled = chkAddSearch.IsChecked.Value;
        }
        #endregion
    }
}
