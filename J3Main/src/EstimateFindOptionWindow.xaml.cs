/*
 * Edits the saved options for the estimate search screen: the default search period, whether a
 * default cursor position is used and which one, detail export to Excel, and closing after a
 * selection. LoadSettings fills each control from the configuration through OptionWindowHelper
 * when the window loads. IsChanged compares each control with its Tag, and both Save and Closing
 * depend on that result. Saving writes every control back through the helper and sets DialogResult
 * to true, which also stops the unsaved-changes prompt when the window closes.
 */
using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// EstimateFindOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class EstimateFindOptionWindow : Window
    {
        OptionWindowHelper m_helper;
        IConfigManager m_cfgForm;

        public EstimateFindOptionWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();
            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            if (!InitControls())
                return;
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The prompt appears only when the window was not closed by a successful save and
            // something differs from the loaded values; answering No cancels the close, and the
            // common closing routine then does not run.
            if (DialogResult != true && IsChanged() && MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No)
            {
                e.Cancel = true;
                return;
            }
            GMod.WindowClosingCommon(this, m_cfgForm);
        }
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // F2 with no modifier keys acts as a click on the save button, so it goes through the
            // same checks as a mouse click.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private void btnSave_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // With nothing changed, the user only gets a notice and nothing is written.
            if (!IsChanged())
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813, "");
                return;
            }

            if (!SaveSettings())
                return;

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner);
            this.DialogResult = true;
        }


        private bool InitControls()
        {
            cmbTermDefault1.ItemsSource = GVar.TermSettingItems;

            LoadSettings();

            return true;
        }

        private void LoadSettings()
        {
            // The fallback value is the TODAY member of TermSettingType, written as decimal
            // digits, which matches the form stored for the combo box's selected value.
            m_helper.LoadSettingComboBox(cmbTermDefault1, "기본검색기간1", ((Int32)TermSettingType.TODAY).ToString("D"));

            //콤보박스 초기화
            List<KeyValuePair<Int32, string>> pDataSource = new List<KeyValuePair<Int32, string>>();
            // The cursor position is loaded and saved by index, so the order of these three
            // entries must match the stored indexes 0 to 2.
            pDataSource.Add(new KeyValuePair<Int32, string>(0, "거래처"));
            pDataSource.Add(new KeyValuePair<Int32, string>(1, "상품"));
            pDataSource.Add(new KeyValuePair<Int32, string>(2, "기타검색"));
            cmbAddSearch.ItemsSource = pDataSource;

            //기본속성
            m_helper.LoadSettingComboBoxIndex(cmbAddSearch, "기본커서위치", "0");
            m_helper.LoadSettingCheckBox(chkAddSearch, "기본커서사용여부", false);
            // The cursor position combo box can only be edited while its checkbox is checked;
            // chkAddSearch_Click keeps the two in step after this.
            cmbAddSearch.IsEnabled = chkAddSearch.IsChecked.Value;

            //견적서 검색 세부내역 엑셀 추출
            m_helper.LoadSettingCheckBox(chkExcelDetail, "견적서검색_세부내역_엑셀", false);

            //선택후 창 닫기
            m_helper.LoadSettingCheckBox(chkSelectAfterClear, "견적서검색_선택후창닫기", false);
        }
        /// <summary>
        /// The bool and int casts unbox each control's Tag, so every Tag must already hold a value
        /// of that type when this runs, or the cast throws.
        /// </summary>
        private bool IsChanged()
        {
            if (cmbTermDefault1.Tag != cmbTermDefault1.SelectedValue)
                return true;
            if ((bool)chkAddSearch.Tag != chkAddSearch.IsChecked)
                return true;
            if ((int)cmbAddSearch.Tag != cmbAddSearch.SelectedIndex)
                return true;
            if ((bool)chkExcelDetail.Tag != chkExcelDetail.IsChecked)
                return true;
            if ((bool)chkSelectAfterClear.Tag != chkSelectAfterClear.IsChecked)
                return true;

            return false;
        }
        private bool IsValid()
        {
            return true;
        }

        private bool SaveSettings()
        {
            if (!IsValid())
                return false;

            // Each control is saved under the same key it was loaded from in LoadSettings.
            m_helper.SaveSettingComboBox(cmbTermDefault1, "기본검색기간1");

            //기본 속성
            m_helper.SaveSettingCheckBox(chkAddSearch, "기본커서사용여부");
            m_helper.SaveSettingComboBoxIndex(cmbAddSearch, "기본커서위치");

            //견적서검색_세부내역_엑셀
            m_helper.SaveSettingCheckBox(chkExcelDetail, "견적서검색_세부내역_엑셀");

            //선택후 창 닫기
            m_helper.SaveSettingCheckBox(chkSelectAfterClear, "견적서검색_선택후창닫기");

            return true;
        }

        private void chkAddSearch_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            cmbAddSearch.IsEnabled = chkAddSearch.IsChecked.Value;
        }

        private void chkSelectAfterClear_MouseMove(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(chkSelectAfterClear, "#20464");
        }
    }
}
