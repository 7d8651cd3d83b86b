/*
 * Edits one stored check-box option for the cash-teller account view, reading and writing it
 * through an OptionWindowHelper that shares the config manager passed to the constructor. On load,
 * the helper fills the check box. IsChanged then treats the box's Tag as the saved value and
 * compares it with the current IsChecked, so loading must run before any change check. Saving goes
 * through the helper and sets DialogResult, which also tells Window_Closing to skip the
 * unsaved-changes prompt. F2 with no modifier keys triggers the save button.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using MjLib;
using MjWpfForms;
using MjWpfControls;

using J3Main.BaseClasses;
using J3Main.Modules;
using J3Main.Properties;

namespace J3Main
{
    public partial class AcntCashTellerOptionWindow : Window
    {
        // Vars
        private OptionWindowHelper m_helper;
        /// <summary>
        /// Kept for the shared load and close handling in GMod. The helper gets the same instance,
        /// so window state and the option use one store.
        /// </summary>
        private IConfigManager m_cfgForm;

        /// ///////////////////////////////////////////////////////////////////////////////////////////////
        /// Construtors
        /// ///////////////////////////////////////////////////////////////////////////////////////////////

        public AcntCashTellerOptionWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();

            // Load and save both go through this helper, so the check box is read from and written
            // to the same setting key.
            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;
        }

        /// ///////////////////////////////////////////////////////////////////////////////////////////////
        /// Handling Window events...
        /// ///////////////////////////////////////////////////////////////////////////////////////////////

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before any control is filled, so
            // IsChanged never runs against an unset Tag.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            InitControls();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // DialogResult is true only after a successful save, so the prompt appears only when
            // the window closes some other way while the box differs from its loaded value.
            if (!(DialogResult == true) && IsChanged() == true)
            {
                // Answering No cancels the close and returns before WindowClosingCommon, so that
                // closing step runs only when the window really closes.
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
            switch (e.Key)
            {
                case Key.F2:
                    // Only a bare F2 saves; Ctrl+F2 or Shift+F2 reach the controls unhandled.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnSave);
                        e.Handled = true;
                    }
                    break;
            }
        }

        /// ///////////////////////////////////////////////////////////////////////////////////////////////
        /// Handling Control events...
        /// ///////////////////////////////////////////////////////////////////////////////////////////////

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // When nothing changed, an information message is shown and the window stays open
            // without writing anything.
            if (!IsChanged())
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813);
                return;
            }

            if (!SaveSettings())
            {
                return;
            }

            // Setting DialogResult on this modal window closes it. The success message is shown
            // over the owner so it stays visible after this window goes away.
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner);
            DialogResult = true;
        }

        /// ///////////////////////////////////////////////////////////////////////////////////////////////
        /// Custom Methods....
        /// ///////////////////////////////////////////////////////////////////////////////////////////////

        #region Methods

        private bool InitControls()
        {
            LoadSettings();
            return true;
        }

        private void LoadSettings()
        {
            /// ////////////////////////////////////////////////////////////////////////////////////////////
            /// 체크 박스들...
            /// ////////////////////////////////////////////////////////////////////////////////////////////
            m_helper.LoadSettingCheckBox(chkIncludeDiscount, "매입(출)환입 및 에누리 포함");
        }

        private bool IsChanged()
        {
            bool bChecked;

            /// ////////////////////////////////////////////////////////////////////////////////////////////
            /// 체크 박스들...
            /// ////////////////////////////////////////////////////////////////////////////////////////////
            bChecked = (bool)chkIncludeDiscount.Tag;
            // Tag is cast straight to bool, so it must hold the loaded value. IsChecked is a
            // nullable bool, and a null state compares unequal to either bool, so it counts as a
            // change.
            if (bChecked != chkIncludeDiscount.IsChecked) return true;

            return false;
        }

        private bool IsValid()
        {
            return true;
        }

        // 저장
        private bool SaveSettings()
        {
            // A failed validation returns false, and btnSave_Click then leaves the window open
            // without a message.
            if (!IsValid()) return false;

            /// ////////////////////////////////////////////////////////////////////////////////////////////
            /// 체크 박스들...
            /// ////////////////////////////////////////////////////////////////////////////////////////////
            m_helper.SaveSettingCheckBox(chkIncludeDiscount, "매입(출)환입 및 에누리 포함");

            return true;
        }

        #endregion

        private void chkIncludeDiscount_MouseMove(object sender, MouseEventArgs e)
        {
            // Hovering the check box hands it and its development number to
            // GMod.MsgDevelopmentNumber.
            GMod.MsgDevelopmentNumber(sender, "#18815");
        }
    }
}
