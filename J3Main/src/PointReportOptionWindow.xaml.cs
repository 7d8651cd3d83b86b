/*
 * A modal options dialog that edits one checkbox setting through OptionWindowHelper under the key
 * "내역별잔여포인트계산". Loading reads the setting into the checkbox, Save writes it back and closes the
 * dialog, and any other way of closing asks before dropping unsaved changes. IsChanged decides
 * this by comparing the checkbox with the value held in its Tag.
 */
using J3Main.BaseClasses;
using J3Main.Modules;
using MjLib;
using MjWpfForms;
using System.Windows;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// PointReportOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class PointReportOptionWindow : Window
    {
        private IConfigManager m_cfgForm;
        private OptionWindowHelper m_helper;

        public PointReportOptionWindow(IConfigManager cfgForm)
        {
            InitializeComponent();

            m_cfgForm = cfgForm;
            m_helper = new OptionWindowHelper(m_cfgForm);
            this.Title += "(" + J3Main.Properties.Resources.Str12002 + ")";
            return;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load check fails, the window closes before any setting is read.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            m_helper.LoadSettingCheckBox(this.chkRemainPoint, "내역별잔여포인트계산", false);
            return;
        }


        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // DialogResult is set to true only by btnSave_Click, so any other close (such as
            // Alt+F4) goes through the unsaved-changes check. Answering No cancels the close.
            if (this.DialogResult != true) // Alt + F4 발생 확인
            {                
                if (this.IsChanged() && MsgBox.ShowYesNo(this, J3Main.Properties.Resources.MSG_NOT_SAVED_CLOSE, GMod.GetApplicationProductName()) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            return;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            m_helper.SaveSettingCheckBox(this.chkRemainPoint, "내역별잔여포인트계산");

            FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
            // Setting DialogResult closes the dialog. Because the value is true, Window_Closing
            // skips the unsaved-changes prompt.
            this.DialogResult = true;
        }


        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                // F2 with no modifier keys acts as a click on Save. Marking the key handled stops
                // it from reaching other controls.
                ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
            }
            return;
        }


        private bool IsChanged()
        {
            // Tag is unboxed to bool, but IsChecked is a bool?, so an indeterminate (null) state
            // also counts as changed.
            if ((bool)this.chkRemainPoint.Tag != this.chkRemainPoint.IsChecked)
                return true;

            return false;
        }

        private void chkRemainPoint_MouseLeave(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "#21529");
            return;
        }
    }
}
