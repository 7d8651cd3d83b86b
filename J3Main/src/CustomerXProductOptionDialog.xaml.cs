/*
 * Edits one checkbox option, which OptionWindowHelper loads and saves under a fixed key. The
 * window counts as changed only when the checkbox's current state differs from its Tag. That test
 * decides whether saving goes ahead and whether closing asks for confirmation. Save and F2 set
 * DialogResult, which ends the dialog without the prompt.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// CustomerXProductOptionDialog.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomerXProductOptionDialog : Window
    {
        OptionWindowHelper m_helper;
        IConfigManager m_cfgForm;

        public CustomerXProductOptionDialog(IConfigManager _cfgForm)
        {
            InitializeComponent();
            // The helper and the shared load and close routines get the same config manager.
            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;
        }

        #region event Handler

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            InitControls();
        }

        private void InitControls()
        {
            LoadSettings();

        }

        #endregion

        #region function
        private void LoadSettings()
        {
            // The key string here must match the one in SaveSettings, or a saved value will not be
            // read back.
            m_helper.LoadSettingCheckBox(chkShowFinalTransactionDate, "거래처별상품지정_최종거래일_표시");
        }

        private bool SaveSettings()
        {


            m_helper.SaveSettingCheckBox(chkShowFinalTransactionDate, "거래처별상품지정_최종거래일_표시");
            return true;
        }


        #endregion

        #region function이벤트
        private bool IsChanged()
        {

            // Requires Tag to hold a bool by the time this runs, since the cast fails otherwise. A
            // null IsChecked compares as changed.
            if ((bool)chkShowFinalTransactionDate.Tag != chkShowFinalTransactionDate.IsChecked) return true;

            return false;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //변경된 내용이 있는지 체크해서 있으면 확인 메시지를 보여준다
            if (!(this.DialogResult == true) && IsChanged() == true
                && MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, "", false) == MessageBoxResult.No)
            {
                e.Cancel = true;
                return;
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Saving with no change shows a notice and keeps the dialog open without writing.
            if (!IsChanged())
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813); //변경된 사항이 없습니다.
                return;
            }

            if (!SaveSettings()) return;

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);

            this.DialogResult = true;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only a bare F2 triggers save; Handled stops the key from reaching the focused
            // control.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                Modules.ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }
        #endregion




    }


}
