/*
 * Shows a one-checkbox option dialog. It loads one stored flag through an OptionWindowHelper,
 * tracks whether the user changed it, and writes it back on save. The helper and the
 * IConfigManager passed to the constructor are used by loading, saving and the common load and
 * close routines. Save sets DialogResult to true before closing, so Window_Closing skips its
 * unsaved-changes prompt. Any other close with a changed box asks the user first and can be
 * cancelled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.Modules;
using J3Main.BaseClasses;
using J3Main.DbObject;
using MjWpfForms;
using MjLib;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// RenlevikOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class RenlevikOptionWindow : Window
    {
        /// <summary>
        /// Reads and writes option values against the same IConfigManager that m_cfgForm holds.
        /// </summary>
        OptionWindowHelper m_helper = null;
        IConfigManager m_cfgForm;

        #region 초기화
        //-------------------------------------------------------------------------
        public RenlevikOptionWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();

            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;
        }
        //-------------------------------------------------------------------------
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            // If the common load routine fails, the dialog closes before any setting is read, so
            // InitControls never runs.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            InitControls();
        }
        //-------------------------------------------------------------------------
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A successful save has already set DialogResult to true, so only closes without
            // saving reach the prompt.
            if (this.DialogResult != true && IsChanged())
            {
                if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, "") == System.Windows.MessageBoxResult.No)  // 변경된 데이터가 저장되지 않았습니다\r\n\r\n이대로 닫으시겠습니까?
                {
                    // Answering No cancels the close and also skips WindowClosingCommon, so the
                    // common closing work runs only when the window really closes.
                    e.Cancel = true;
                    return;
                }
            }

            //-----------------------------------------------------
            GMod.WindowClosingCommon(this, m_cfgForm);
        }
        //-------------------------------------------------------------------------
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:
                    // Only a bare F2 acts as save; with Ctrl, Shift or Alt held, the key passes
                    // through unhandled.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnSave);
                        e.Handled = true;
                    }
                    break;
            }
        }
        #endregion
        #region 버튼 및 컨트롤이벤트
        //-------------------------------------------------------------------------
        private void btnSave_Click(object sender, RoutedEventArgs e)        // 저장하기
        {
            // Saving with nothing changed shows a notice and leaves the dialog open, so
            // DialogResult stays unset.
            if (!IsChanged())
            {
                MsgBox.ShowInformation(this, Properties.Resources.Str00813, GMod.GetApplicationProductName());  // 확인할 항목이 없습니다
                return;
            }
            if (SaveSettings() == false) return;

            // The message is anchored to the owner window because this dialog closes right after
            // it.
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);

            // 옵션창은 닫혀진 후에 결과를 응답한다
            this.DialogResult = true;
            this.Close();
        }
        #endregion
        #region 컨트롤 메서드
        //-------------------------------------------------------------------------
        bool InitControls()
        {
            // The setting is read when the window loads, after the common load check has passed,
            // not in the constructor.
            LoadSettings();

            return true;
        }
        #endregion
        #region 기능 메서드
        //-------------------------------------------------------------------------
        private void LoadSettings()
        {
            //-----------------------------------------------------
            m_helper.LoadSettingCheckBox(chkSlipDelTogether, "의료기기공급내역보고_전표같이삭제", false);
        }
        //-------------------------------------------------------------------------
        private bool IsChanged()        // 입력된 항목 확인
        {
            //-----------------------------------------------------
            if ((bool)this.chkSlipDelTogether.Tag != this.chkSlipDelTogether.IsChecked) return true;

            // Reaching here means the checkbox still matches the bool kept in its Tag, which is
            // the baseline IsChanged compares against. Tag must hold a bool, or the unboxing cast
            // above throws.
            return false;
        }
        //-------------------------------------------------------------------------
        private bool IsValid()
        {
            // No rule is checked here, so SaveSettings always goes on to write the value.
            return true;
        }
        //-------------------------------------------------------------------------
        private bool SaveSettings()     // 저장하기
        {
            if (IsValid() == false)
            {
                return false;
            }

            //----------------------------------------------------
            m_helper.SaveSettingCheckBox(chkSlipDelTogether, "의료기기공급내역보고_전표같이삭제");

            return true;
        }
        #endregion
    }
}
