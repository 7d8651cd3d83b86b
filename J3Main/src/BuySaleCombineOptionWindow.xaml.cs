/*
 * Edits a set of option values kept in the IConfigManager passed to the constructor: a print
 * checkbox with an account combo, plus six more checkboxes, each bound to a fixed config key. On
 * load the combo is filled from BankbookTable, and LoadSettings then reads the stored values
 * through OptionWindowHelper. IsChanged compares each control with its Tag to detect edits.
 * Saving, by button or F2, writes every key back and sets DialogResult to true, so Window_Closing
 * skips the unsaved-changes prompt before calling GMod.WindowClosingCommon.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using J3Main.Modules;
using J3Main.DbObject;
using J3Main.BaseClasses;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class BuySaleCombineOptionWindow : Window
    {
        private IConfigManager m_cfgForm;
        private OptionWindowHelper m_helper;

        public BuySaleCombineOptionWindow(IConfigManager cfgForm)
        {
            this.InitializeComponent();

            this.m_cfgForm = cfgForm;
            // The helper shares the same config manager, so checkbox loads and saves go to the
            // same store as the direct GetValue/SetValue calls on the account key.
            this.m_helper = new OptionWindowHelper(this.m_cfgForm);

            this.Title = this.Title + "(" + Properties.Resources.Str12002 + ")";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The combo must be filled before LoadSettings runs, because assigning SelectedValue
            // there can only select an item that already exists.
            FillComboBoxUtil.Fill(this.cmbBankbook, BankbookTable.GetFillComboBoxData_Detail(false));

            this.LoadSettings();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // A successful save sets DialogResult to true, which closes the window without asking.
            // Any other close with pending edits asks first, and answering No cancels the close.
            if (this.DialogResult != true)
            {
                if (this.IsChanged())
                {
                    if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }

            GMod.WindowClosingCommon(this, this.m_cfgForm);
        }

        private void LoadSettings()
        {
            this.m_helper.LoadSettingCheckBox(this.chkBankbook, "매입매출집계_계좌인쇄");

            // The combo is usable only while printing is checked; chkBankbook_Click keeps this in
            // step afterwards.
            if (this.chkBankbook.IsChecked == true)
            {
                this.cmbBankbook.IsEnabled = true;
            }
            else
            {
                this.cmbBankbook.IsEnabled = false;
            }

            this.cmbBankbook.SelectedValue = this.m_cfgForm.GetValue("매입매출집계_계좌번호", "-1");            // 은행계좌설정 디폴트값 (-1은 사용안함 설정 )
            // If the stored value matches no item, SelectedValue stays null and Tag is not set.
            // IsChanged then skips the account comparison until an item is chosen.
            if (this.cmbBankbook.SelectedValue != null)
            {
                cmbBankbook.Tag = cmbBankbook.SelectedValue.ToString();
            }

            this.m_helper.LoadSettingCheckBox(this.chkCustHidden, "매입매출집계_관리안함업체제외", true);

            this.m_helper.LoadSettingCheckBox(this.chkDayOmissions, "매입매출집계_일계생략", false);

            this.m_helper.LoadSettingCheckBox(this.chkMonthOmissions, "매입매출집계_월계생략", true);

            this.m_helper.LoadSettingCheckBox(this.chkCustomerOmissions, "매입매출집계_업체계생략", false);

            this.m_helper.LoadSettingCheckBox(this.chkOrdNumerOmissions, "매입매출집계_거래번호계생략", false);

            this.m_helper.LoadSettingCheckBox(this.chkShareView, "매입매출집계_공유거래처타사업장내역보기", false);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // With nothing changed, the window stays open and only an information message is
            // shown.
            if (!this.IsChanged())
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813);
                return;
            }

            // SaveSettings returns false only when IsValid fails. As IsValid now returns true,
            // every save that reaches this point goes through.
            if (this.SaveSettings() == false)
            {
                return;
            }

            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false);

            // OK
            this.DialogResult = true;
        }

        private bool IsValid()
        {
            return true;
        }

        private bool SaveSettings()
        {
            if (!this.IsValid())
            {
                return false;
            }

            this.m_helper.SaveSettingCheckBox(this.chkBankbook, "매입매출집계_계좌인쇄");
            // The account number is written only while printing is checked. Unchecking keeps the
            // previously stored number. A null selection also keeps the stored number.
            if (this.chkBankbook.IsChecked == true && this.cmbBankbook.SelectedValue != null)
            {
                this.m_cfgForm.SetValue("매입매출집계_계좌번호", this.cmbBankbook.SelectedValue.ToString());
            }

            this.m_helper.SaveSettingCheckBox(this.chkCustHidden, "매입매출집계_관리안함업체제외");

            this.m_helper.SaveSettingCheckBox(this.chkDayOmissions, "매입매출집계_일계생략");

            this.m_helper.SaveSettingCheckBox(this.chkMonthOmissions, "매입매출집계_월계생략");

            this.m_helper.SaveSettingCheckBox(this.chkCustomerOmissions, "매입매출집계_업체계생략");

            this.m_helper.SaveSettingCheckBox(this.chkOrdNumerOmissions, "매입매출집계_거래번호계생략");

            this.m_helper.SaveSettingCheckBox(this.chkShareView, "매입매출집계_공유거래처타사업장내역보기");

            return true;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only a bare F2 triggers save; Ctrl+F2 or Shift+F2 fall through. Marking the event
            // handled stops the key from reaching the focused control.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
            }
        }

        /// <summary>
        /// 데이터가 변경되었는지 조사한다.
        /// </summary>
        private bool IsChanged()
        {
            // The casts require each checkbox Tag to hold a bool by the time this runs. The checks
            // stop at the first difference, so the order does not affect the result.
            if ((bool)chkBankbook.Tag != chkBankbook.IsChecked)
            {
                return true;
            }
            // The combo's Tag holds the loaded selection as a string. For example, loading 5 and
            // then choosing 7 compares "5" with "7" and reports a change.
            if (cmbBankbook.SelectedValue != null && Convert.ToString(cmbBankbook.Tag) != cmbBankbook.SelectedValue.ToString())
            {
                return true;
            }

            if ((bool)this.chkCustHidden.Tag != this.chkCustHidden.IsChecked)
            {
                return true;
            }

            if ((bool)this.chkDayOmissions.Tag != this.chkDayOmissions.IsChecked)
            {
                return true;
            }

            if ((bool)this.chkMonthOmissions.Tag != this.chkMonthOmissions.IsChecked)
            {
                return true;
            }

            if ((bool)this.chkCustomerOmissions.Tag != this.chkCustomerOmissions.IsChecked)
            {
                return true;
            }

            if ((bool)this.chkOrdNumerOmissions.Tag != this.chkOrdNumerOmissions.IsChecked)
            {
                return true;
            }

            if ((bool)this.chkShareView.Tag != this.chkShareView.IsChecked)
            {
                return true;
            }

            return false;
        }

        private void chkBankbook_Click(object sender, RoutedEventArgs e)
        {
            // A RoutedEventArgs constructed without a routed event has a null RoutedEvent, so such
            // calls return without touching the combo's enabled state.
            if (e.RoutedEvent == null)
            {
                // 의도된 이벤트
                return;
            }

            if (this.chkBankbook.IsChecked == true)
            {
                this.cmbBankbook.IsEnabled = true;
            }
            else
            {
                this.cmbBankbook.IsEnabled = false;
            }
        }
    }
}
