// 회계전표관리 옵션창 (AcntBookManageUC.btnOption_Click이 여는 창): 형제 AcntCashTellerOptionWindow와 같은 방식으로
// 폼 설정의 Str06833(조회 때 미생성 분개자료를 10분마다 확인해 생성) 값을 읽고 저장한다.
using System.Windows;
using System.Windows.Input;

using MjLib;
using MjWpfForms;

using J3Main.Modules;

namespace J3Main
{
    public partial class AcntBookManageOptionWindow : Window
    {
        /// <summary>
        /// Reads and writes the checkbox value through the form settings passed in.
        /// </summary>
        private OptionWindowHelper m_helper;
        private IConfigManager m_cfgForm;

        public AcntBookManageOptionWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();

            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the window closes before the checkbox is loaded.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            // The loaded value is also the baseline that IsChanged compares with through the
            // checkbox's Tag.
            m_helper.LoadSettingCheckBox(chkCheckCreateAcnt, Properties.Resources.Str06833);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Asks only when the window is closing without a save and the box differs from its
            // loaded value; answering No cancels the close.
            if (!(DialogResult == true) && IsChanged())
            {
                if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier acts as the Save button.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Saving an unchanged value only shows a notice and leaves the window open.
            if (!IsChanged())
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813);
                return;
            }

            m_helper.SaveSettingCheckBox(chkCheckCreateAcnt, Properties.Resources.Str06833);

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner);
            // Setting DialogResult closes the window, and Window_Closing then skips the
            // unsaved-changes prompt.
            DialogResult = true;
        }

        private bool IsChanged()
        {
            return (bool?)chkCheckCreateAcnt.Tag != chkCheckCreateAcnt.IsChecked;
        }
    }
}
