/*
 * Edits three checkbox options of the daily order status view and stores them through an
 * OptionWindowHelper built on the given config manager. On load each checkbox is filled from its
 * settings key. IsChanged later casts each checkbox's Tag to bool and compares it with IsChecked,
 * so every Tag must hold a bool before saving or closing. Saving, by button or F2, runs only when
 * something differs and IsValid passes, then sets DialogResult to true so the Closing handler
 * skips its unsaved-changes prompt.
 */
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjLib;
using J3Main.Properties;

namespace J3Main
{
    // 일자별 주문현황 옵션창
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class OrderDailyOptionWindow : Window
    {
        IConfigManager m_cfgForm;
        OptionWindowHelper m_helper;
        /// <summary>
        /// When false, the last-delivery-date checkbox is hidden and is neither loaded nor saved;
        /// the constructor default is true.
        /// </summary>
        bool m_bShowLastDealdate = true;        // 최종납품일자표기 보이기 여부

        // 생성자
        public OrderDailyOptionWindow(IConfigManager _cfgForm, bool _bShowLastDealdate = true)
        {
            this.InitializeComponent();
            this.m_cfgForm = _cfgForm;
            this.m_helper = new OptionWindowHelper(_cfgForm);
            this.m_bShowLastDealdate = _bShowLastDealdate;
            // The resource text is appended in parentheses to the title set in XAML.
            this.Title += "(" + J3Main.Properties.Resources.Str12002 + ")";

        }

        //--------------------------------------------------------------------------------------------------------------
        // 이벤트

        // Window_Loaded
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.LoadSettings();
        }

        // Window_Closing
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A DialogResult of true means btnSave_Click has just saved, so no prompt is shown;
            // otherwise unsaved changes ask first, and answering No cancels the close and also
            // skips the common closing step.
            if (this.DialogResult != true && this.IsChanged())
            {
                if (MsgBox.ShowYesNo(this, J3Main.Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }

            // Runs on every close that is not cancelled, including the close that follows a save.
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        //--------------------------------------------------------------------------------------------------------------
        // 개별 항목

        // 설정을 불러옵니다.
        private void LoadSettings()
        {
            // 소계숨김
            this.m_helper.LoadSettingCheckBox(chkHiddenSubTotal, "일자별주문현황_소계숨김");

            // 조회시 마지막 줄 이동
            this.m_helper.LoadSettingCheckBox(chkMoveLastRow, "일자별주문현황_조회시마지막줄이동");

            // 최종납품일자표기
            if (this.m_bShowLastDealdate)
            {
                this.m_helper.LoadSettingCheckBox(chkLastRow, "일자별주문현황_최종납품일자표기");
            }
            else
            {
                // A false baseline gives IsChanged a bool to cast; Hidden still reserves layout
                // space, so the window layout does not shift.
                chkLastRow.Tag = false;
                chkLastRow.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        // 변경된 항목이 있는지 확인합니다.
        private bool IsChanged()
        {
            // 소계숨김
            if ((bool)this.chkHiddenSubTotal.Tag != this.chkHiddenSubTotal.IsChecked)
            {
                // The comparison is bool against bool?, so a null IsChecked differs from either
                // baseline and counts as a change.
                return true;
            }

            // 조회시 마지막 줄 이동
            if ((bool)this.chkMoveLastRow.Tag != this.chkMoveLastRow.IsChecked)
            {
                return true;
            }

            // 최종납품일자표기
            if ((bool)this.chkLastRow.Tag != this.chkLastRow.IsChecked)
            {
                return true;
            }

            // All three match their baselines, including the hidden checkbox whose baseline is
            // false.
            return false;
        }

        // 설정을 저장합니다.
        private bool SaveSettings()
        {
            // IsValid returns true, so this gate never stops a save here.
            if (!this.IsValid())
            {
                return false;
            }

            // 소계숨김
            this.m_helper.SaveSettingCheckBox(chkHiddenSubTotal, "일자별주문현황_소계숨김");

            // 조회시 마지막 줄 이동
            this.m_helper.SaveSettingCheckBox(chkMoveLastRow, "일자별주문현황_조회시마지막줄이동");

            // 최종납품일자표기
            if (this.m_bShowLastDealdate)
            {
                // Skipped when the checkbox is hidden, so the stored value under this key is left
                // as it was.
                this.m_helper.SaveSettingCheckBox(chkLastRow, "일자별주문현황_최종납품일자표기");
            }

            return true;
        }

        // 항목들이 유효한지 확인합니다.
        private bool IsValid()
        {
            return true;
        }

        // 단축키 처리
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier keys is handed to the save button; marking it handled stops the
            // key from reaching the focused control.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                Modules.ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        // 버튼

        // 저장
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Nothing differs from the loaded values, so an information message is shown and the
            // window stays open.
            if (!this.IsChanged())
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str00813);
                return;
            }

            if (!this.SaveSettings())
            {
                return;
            }

            // The owner window is passed because the next line closes this one.
            MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, this.Owner);

            // Setting DialogResult closes a window shown with ShowDialog; Window_Closing then sees
            // true and skips the prompt.
            this.DialogResult = true;
        }

    }
}
