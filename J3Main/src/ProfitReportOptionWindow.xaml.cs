/*
 * Lets the user view and change five options of a report, stored through OptionWindowHelper under
 * fixed setting keys. LoadSettings fills each control, and IsChanged compares each control with
 * its Tag, which is expected to hold the loaded value. That comparison drives both the save button
 * and the unsaved-changes prompt on close. Saving, by button or F2, writes all five settings and
 * closes the window with a true dialog result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;

namespace J3Main
{
    /// <summary>
    /// ProfitReportOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProfitReportOptionWindow : Window
    {
        /// <summary>
        /// Reads and writes settings for the configuration passed in by the caller; the same
        /// configuration goes to the shared load and close routines.
        /// </summary>
        OptionWindowHelper m_helper = null;
        private string m_helpAddr_NoVat = @"http://guide.example/manage/guide_view.php?code=73";

        IConfigManager m_cfgForm;

        public ProfitReportOptionWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();

            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;

            // A resource string is appended to the title in parentheses.
            this.Title = this.Title + "(" + J3Main.Properties.Resources.Str12002 + ")";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            if (!InitControls())
            {
                return;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Prompts only when closing without a successful save and with unsaved differences;
            // answering No cancels the close.
            if (this.DialogResult != true && IsChanged())
            {
                if (MsgBox.ShowYesNo(this, J3Main.Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier acts as the save button.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                J3Main.Modules.ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // If nothing changed, a notice is shown and the window stays open.
            if (!IsChanged())
            {
                MsgBox.ShowInformation(this, J3Main.Properties.Resources.Str00813, GMod.GetApplicationProductName());
                return;
            }

            if (!SaveSettings())
            {
                return;
            }

            // The message is shown on the owner because this window closes right after.
            MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, this.Owner);

            this.DialogResult = true;
            this.Close();
        }

        private bool InitControls()
        {
            LoadSettings();

            return true;
        }

        private void LoadSettings()
        {
            // The default values apply when a setting has not been stored; the combo box stores
            // its selected index.
            m_helper.LoadSettingComboBoxIndex(cmbDoubleClickMoveWindow, "영업이익현황_더블클릭시이동화면", "0");
            m_helper.LoadSettingCheckBox(chkSkipSubTotal, "영업이익현황_소계생략", false);
            m_helper.LoadSettingCheckBox(chkNoVat, "영업이익현황_기본매입가부가세제외", false);
            m_helper.LoadSettingCheckBox(chkBuyDcCalc, "영업이익현황_주매입처할인율적용된원가표기", false);
            m_helper.LoadSettingCheckBox(chkChangeCompname, "영업이익현황_구분_상호약칭대신상호명", false);
        }

        private bool IsChanged()
        {
            // The casts assume LoadSettings already put an int or bool in each Tag.
            if ((int)cmbDoubleClickMoveWindow.Tag != cmbDoubleClickMoveWindow.SelectedIndex)
            {
                return true;
            }
            // IsChecked is nullable, so an indeterminate check box compares unequal and counts as
            // changed.
            if ((bool)chkSkipSubTotal.Tag != chkSkipSubTotal.IsChecked)
            {
                return true;
            }
            if ((bool)chkNoVat.Tag != chkNoVat.IsChecked)
            {
                return true;
            }
            if ((bool)chkBuyDcCalc.Tag != chkBuyDcCalc.IsChecked)
            {
                return true;
            }
            if ((bool)chkChangeCompname.Tag != chkChangeCompname.IsChecked)
            {
                return true;
            }

            return false;
        }

        private bool IsValid()
        {
            return true;
        }

        private bool SaveSettings()
        {
            // IsValid accepts every state, so saving always continues past this check.
            if (!IsValid())
            {
                return false;
            }

            // The keys must match those in LoadSettings, or a different setting is saved than the
            // one loaded.
            m_helper.SaveSettingComboBoxIndex(cmbDoubleClickMoveWindow, "영업이익현황_더블클릭시이동화면");
            m_helper.SaveSettingCheckBox(chkSkipSubTotal, "영업이익현황_소계생략");
            m_helper.SaveSettingCheckBox(chkNoVat, "영업이익현황_기본매입가부가세제외");
            m_helper.SaveSettingCheckBox(chkBuyDcCalc, "영업이익현황_주매입처할인율적용된원가표기");
            m_helper.SaveSettingCheckBox(chkChangeCompname, "영업이익현황_구분_상호약칭대신상호명");

            return true;
        }

        private void btnHelp_NoVat_Click(object sender, RoutedEventArgs e)
        {
            // Opens the help page for the VAT option in the named browser process.
            System.Diagnostics.Process.Start("IEXPLORE.EXE", m_helpAddr_NoVat);
        }

        private void chkNoVat_MouseMove(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "개발번호없음");
        }

        private void cmbDoubleClickMoveWindow_MouseMove(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "개발번호없음");
        }

        private void Label_MouseMove(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "#18229");
        }

        private void chkBuyDcCalc_MouseMove(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "#19051");
        }

        private void chkChangeCompname_MouseMove(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "#19722");
        }
    }
}
