/*
 * Shows a modal option dialog for a single checkbox setting, read from and written back to the
 * configuration manager passed in. On load, the shared window setup runs first and then the
 * checkbox is filled. Whether the user changed anything is decided by comparing the checkbox's
 * current state with the bool held in its Tag. Saving writes the setting and closes the dialog
 * with a true result. Closing without a save asks for confirmation when there are unsaved changes.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using MjLib;
using MjWpfForms;
using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// 생산관리 (최근등록/일반/기존 양식)
    /// </summary>
    public partial class ProdMakeListMOptionWindow : Window
    {
        private OptionWindowHelper m_helper;
        private IConfigManager m_cfgForm;


        public ProdMakeListMOptionWindow(IConfigManager _cfgForm)
        {         
            InitializeComponent();

            // The helper is built from the same configuration manager that LoadSettings and
            // SaveSettings later pass in.
            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the shared load routine fails, the window closes before InitControls runs, so
            // the checkbox is never filled.
            if (false == GMod.WindowLoadedCommon(this, m_cfgForm))
                { Close(); return; }
            InitControls();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A successful save sets DialogResult to true, so that close skips the prompt.
            // Answering No cancels the close and also skips the shared closing routine.
            if (DialogResult != true && IsChanged() && MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No)
                { e.Cancel = true; return; }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier keys clicks btnSave, so it takes the same path as the mouse.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
                { ControlsUtil.PerformClick(btnSave); e.Handled = true; }
        }
        
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // With nothing changed, only an information message is shown and the dialog stays
            // open.
            if (!IsChanged()) { MsgBox.ShowInformation(Properties.Resources.Str00813); return; }
            if (!SaveSettings())
                return;                
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner);
            // Setting DialogResult closes the window, and Window_Closing then sees true and does
            // not prompt.
            DialogResult = true;
        }


        /// <summary>
        /// 화면 초기설정
        /// </summary>
        private bool InitControls()
        {               
            LoadSettings();
            return true;
        }

        /// <summary>
        /// 지정된 컴포넌트에 설정을 적용
        /// </summary>
        private void LoadSettings()
        {
            m_helper.LoadSettingCheckBox(chkPrevView, "최종생산현황_이전자료조회", true, m_cfgForm);
        }

        /// <summary>
        /// 사용자가 변경되었는지 여부
        /// </summary>
        private bool IsChanged()
        {
            // Tag must hold a bool before this runs, or the cast throws. IsChecked is a bool?, so
            // a null state also counts as a change.
            if ((bool)chkPrevView.Tag != chkPrevView.IsChecked) return true;
            return false;
        }

        /// <summary>
        /// 입력값 유효성 검사
        /// </summary>
        private bool IsValid()
        {
            // No checks are made yet, so SaveSettings is never stopped here.
            return true;
        }

        /// <summary>
        /// 설정내용 저장
        /// </summary>
        private bool SaveSettings()
        {
            if (!IsValid())
                return false;

            // The key must match the one used in LoadSettings, or the saved value would not be
            // read back.
            m_helper.SaveSettingCheckBox(chkPrevView, "최종생산현황_이전자료조회", m_cfgForm);
            return true;
        }
    }
}
