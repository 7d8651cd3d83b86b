/*
 * Dialog that edits the month and day schedule print font sizes stored in the config object
 * supplied by the caller. On load it runs the shared window setup and then fills both boxes from
 * the config, closing itself if either step reports failure. On save it checks both values, writes
 * them back as text and sets DialogResult. F2 triggers the same save path as the button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjLib;
using MjWpfControls;
using J3Main.Modules;

namespace J3Main
{
    public partial class ScheduleManagePrintSettingDialog : Window
    {
        private IConfigManager m_cfgForm;

        public ScheduleManagePrintSettingDialog(IConfigManager _cfgForm)
        {
            InitializeComponent();

            m_cfgForm = _cfgForm;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            if (!this.InitControls())
            {
                this.Close();
                return;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only plain F2 counts, and marking the event handled keeps the key from reaching the
            // focused box.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!this.IsSaveValid())
            {
                return;
            }

            m_cfgForm.SetValue("스케줄관리_인쇄_월별_스케줄폰트크기", txtMonthPrintFontSize.Text);
            m_cfgForm.SetValue("스케줄관리_인쇄_일별_스케줄폰트크기", txtDayPrintFontSize.Text);

            DialogResult = true;
        }

        private bool InitControls()
        {
            // When no value is stored, the month size defaults to 9.75 and the day size to 9.
            this.txtMonthPrintFontSize.Text = m_cfgForm.GetValue("스케줄관리_인쇄_월별_스케줄폰트크기", "9.75");
            this.txtDayPrintFontSize.Text = m_cfgForm.GetValue("스케줄관리_인쇄_일별_스케줄폰트크기", "9");

            return true;
        }

        private bool IsSaveValid()
        {
            // The month box is checked first, so only the first size that is zero or negative is
            // reported and focused, and any such value blocks saving.
            if (this.txtMonthPrintFontSize.Value <= 0)
            {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str14137, 1), "");
                GMod.RenderedFocus(this, this.txtMonthPrintFontSize);
                return false;
            }
            if (this.txtDayPrintFontSize.Value <= 0)
            {
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str14137, 1), "");
                GMod.RenderedFocus(this, this.txtDayPrintFontSize);
                return false;
            }
            return true;
        }
    }
}
