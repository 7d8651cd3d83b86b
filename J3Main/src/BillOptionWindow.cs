/*
 * Edits two bill-related checkbox options stored through an IConfigManager. Both boxes are loaded
 * from config when the window is shown, changes are tracked while the user works, and both values
 * are written back on save. Saving sets DialogResult to true, which closes the window and lets the
 * closing handler skip its unsaved-changes prompt. Closing any other way with pending changes asks
 * the user first, and answering No keeps the window open. The balance-inclusion choice is also
 * mirrored in a one-element array that callers read through GetCheckValue.
 */
using MjLib;
using MjWpfForms;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// BillOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class BillOptionWindow : Window
    {     
        private readonly IConfigManager m_cfgForm;
        private bool isModified = false;
        /// <summary>
        /// Single slot holding the balance-inclusion choice. GetCheckValue returns this same array,
        /// so a caller that keeps it sees later clicks.
        /// </summary>
        private readonly bool[] isChecked = new bool[1];
        private readonly OptionWindowHelper m_helper;

        public BillOptionWindow(IConfigManager cfgForm)
        {
            this.InitializeComponent();

            this.m_cfgForm = cfgForm;

            this.m_helper = new OptionWindowHelper(m_cfgForm);

            this.Title = this.Title + "(" + J3Main.Properties.Resources.Str12002 + ")";
        }

        #region 이벤트 처리

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            m_helper.LoadSettingCheckBox(this.chkBalanceInc, "청구서_잔액0포함", true);
            // Reads the same key with the same default "True", so the mirror starts equal to what
            // the checkbox shows. Boolean.Parse throws if the stored text is not a boolean string.
            isChecked[0] = Boolean.Parse(m_cfgForm.GetValue("청구서_잔액0포함", "True"));

            m_helper.LoadSettingCheckBox(this.chkManualView, "청구서_수동조회");
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (DialogResult != true)
            {
                if(isModified)
                {
                    if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, GMod.GetApplicationProductName(), false) == MessageBoxResult.No)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Written directly rather than through the helper, storing the checked state as "True"
            // or "False".
            m_cfgForm.SetValue("청구서_잔액0포함", this.chkBalanceInc.IsChecked.ToString());

            m_helper.SaveSettingCheckBox(chkManualView, "청구서_수동조회");

            // Cleared before DialogResult is set, because setting it closes the window and runs
            // Window_Closing.
            isModified = false;
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
            DialogResult = true;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    // Only a bare F2 presses Save; F2 with Ctrl, Shift or Alt passes through
                    // unhandled.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnSave);
                        e.Handled = true;
                    }
                    break;
            }
        }
        #endregion

        #region 보조 메서드 영역
        public bool[] GetCheckValue()
        {
            return isChecked;
        }
        #endregion

        private void chkBalanceInc_Click(object sender, RoutedEventArgs e)
        {
            isChecked[0] = ((CheckBox)sender).IsChecked.Value;
            // Any click on this box marks the form modified, even one that brings it back to its
            // loaded state.
            isModified = true;
        }

        private void bntManualView_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("화면 로드 시 자동으로 조회되지 않고 \r\n조회버튼을 눌러야 조회될 수 있는 기능입니다.", Properties.Resources.Str01055);
        }

        private void chkManualView_MouseMove(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "#21815");
        }

        /// <summary>
        /// Compares the box with the bool kept in its Tag, so toggling back to that value clears
        /// isModified; a Tag that is not a bool makes the cast throw. The flag is recomputed from
        /// this box alone, so the result also overwrites a change flagged earlier by chkBalanceInc.
        /// </summary>
        private void chkManualView_Click(object sender, RoutedEventArgs e)
        {
            // 수동조회, 자동조회 서로 변경사항 되돌리는 기능때문에 추가
            if ((bool)this.chkManualView.Tag == this.chkManualView.IsChecked)
                isModified = false;
            else
                isModified = true;
        }
    }
}
