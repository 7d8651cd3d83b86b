// 주문처별 주문현황 옵션 (OrderLIstReportUC's btnOption): the four settings the report reads from its
// form config and nothing else sets — detail grid, last delivery date, delivery date on full delivery,
// order print lines (0: 25, 1: 16). Written as its sibling OrderProductOptionWindow; no file of the first
// commit had it.
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using J3Main.Modules;

namespace J3Main
{
    public partial class OrderLIstReportOptionWindow : Window
    {
        /// <summary>
        /// Form configuration handed in by the caller; every setting this window shows is read from
        /// it and written back to it through m_helper.
        /// </summary>
        IConfigManager m_cfgForm;
        OptionWindowHelper m_helper;

        public OrderLIstReportOptionWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();

            m_cfgForm = _cfgForm;
            m_helper = new OptionWindowHelper(m_cfgForm);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // IsChecked later casts each control's Tag to bool or int, so after these calls every
            // Tag must hold the value as loaded. Absent settings show unchecked, and the combo
            // shows index 0.
            m_helper.LoadSettingCheckBox(chkDetailGrid, "주문처별주문현황_상세내역보기", false);
            m_helper.LoadSettingCheckBox(chkLastDealdate, "주문처별주문현황_최종납품일자표기", false);
            m_helper.LoadSettingCheckBox(chkDeliveryDateOnComplete, "완납시납품일자변경", false);
            m_helper.LoadSettingComboBoxIndex(cmbPrintLines, "주문서인쇄라인수설정", "0");
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // DialogResult is true only after btnSave_Click has saved, so a save-and-close skips
            // the prompt, while any other close with edits asks first.
            if (DialogResult != true && IsChanged())
            {
                if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }
        }

        bool IsChanged()
        {
            // Tag holds the loaded value and IsChecked is a nullable bool, so an indeterminate
            // checkbox also counts as changed. A Tag of the wrong type makes the cast throw.
            return (bool)chkDetailGrid.Tag != chkDetailGrid.IsChecked
                || (bool)chkLastDealdate.Tag != chkLastDealdate.IsChecked
                || (bool)chkDeliveryDateOnComplete.Tag != chkDeliveryDateOnComplete.IsChecked
                || (int)cmbPrintLines.Tag != cmbPrintLines.SelectedIndex;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                // F2 with no modifier is routed to btnSave through ControlsUtil.PerformClick;
                // Handled keeps the key from reaching the focused control.
                ControlsUtil.PerformClick(btnSave); e.Handled = true;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (IsChanged() == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813);
                return;
            }

            // These keys must match the ones read in Window_Loaded, or the next load would not
            // show what was saved here.
            m_helper.SaveSettingCheckBox(chkDetailGrid, "주문처별주문현황_상세내역보기");
            m_helper.SaveSettingCheckBox(chkLastDealdate, "주문처별주문현황_최종납품일자표기");
            m_helper.SaveSettingCheckBox(chkDeliveryDateOnComplete, "완납시납품일자변경");
            m_helper.SaveSettingComboBoxIndex(cmbPrintLines, "주문서인쇄라인수설정");

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);
            this.DialogResult = true;
        }
    }
}
