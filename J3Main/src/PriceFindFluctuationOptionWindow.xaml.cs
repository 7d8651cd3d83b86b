/*
 * Dialog that edits two boolean options of the price fluctuation lookup, stored in the given
 * config manager, through two checkboxes. LoadSettings fills the checkboxes and keeps each loaded
 * value in the checkbox's Tag, and IsChanged compares the current state against it. Saving writes
 * both values back, sets DialogResult to true and closes; closing with unsaved changes asks for
 * confirmation first. GMod's common load and closing steps wrap the window's lifecycle, and F2
 * triggers Save.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.BaseClasses;
using MjLib;
using MjWpfForms;
using J3Main.Modules;
using J3Main.Properties;

namespace J3Main
{
    public partial class PriceFindFluctuationOptionWindow : Window
    {
        private OptionWindowHelper m_helper = null;
        private IConfigManager m_cfgForm = null;
        private BizMode m_bizMode;

        // =========================================================================================
        #region [Constructor]

        public PriceFindFluctuationOptionWindow(IConfigManager _cfgForm, BizMode _bizMode)
        {
            InitializeComponent();
            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;
            m_bizMode = _bizMode;
            // Every mode gets the same title; only modes other than BUY and SALE hide
            // chkCurrentCus.
            switch (m_bizMode)
            {
                case BizMode.BUY:
                    Title = J3Main.Properties.Resources.Str00930;
                    break;
                case BizMode.SALE:
                    Title = J3Main.Properties.Resources.Str00930;
                    break;
                default:
                    Title = J3Main.Properties.Resources.Str00930;
                    chkCurrentCus.Visibility = Visibility.Collapsed;
                    break;
            }
        }
       
        #endregion


        #region [Event - - - Window]

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes without loading any settings.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }
            InitControls();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A save sets DialogResult to true first, so closing after it skips the prompt;
            // answering No cancels the close and also skips WindowClosingCommon.
            if (DialogResult != true && IsChanged())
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
            // Only plain F2, with no modifier keys, saves; Handled keeps the key from reaching the
            // focused control.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == 0) {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        #endregion


        #region [Event - - - Control]

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // With nothing changed, an information message is shown and the window stays open.
            if (IsChanged() == false)
            {
                MsgBox.ShowInformation(this, J3Main.Properties.Resources.Str00813, GMod.GetApplicationProductName());
                return;
            }
            if (SaveSettings() == false) { return; }
            FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, Owner);
            DialogResult = true;
            Close();
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion


        // =========================================================================================
        #region [Private Methods]

        private bool InitControls()
        {
            LoadSettings();
            return true;
        }

        private void LoadSettings()
        {
            // Users who are neither office admin nor admin can't change chkAllOffice, and it shows
            // unchecked whatever value is stored.
            if (!GVar.LoginUser.IsOfficeAdmin && !GVar.LoginUser.IsAdmin)
            {
                this.chkAllOffice.IsEnabled = false;
                this.chkAllOffice.IsChecked = false;
            }
            else
            {
                // bool.Parse accepts only true or false, ignoring case; the second argument gives
                // False as the value when the key is missing.
                this.chkAllOffice.IsChecked = bool.Parse(this.m_cfgForm.GetValue("단가변동표_전체거래처보기", bool.FalseString));
            }

            // The loaded values are kept in Tag as the baseline that IsChanged compares against.
            chkAllOffice.Tag = chkAllOffice.IsChecked;

            chkCurrentCus.IsChecked = bool.Parse(this.m_cfgForm.GetValue("단가변동표_최종이력우선조회", bool.FalseString));

            chkCurrentCus.Tag = chkCurrentCus.IsChecked;   
        }

        private bool IsChanged()
        {
            if ((bool)chkAllOffice.Tag != chkAllOffice.IsChecked) { return true; }
            if ((bool)chkCurrentCus.Tag != chkCurrentCus.IsChecked) { return true; }
            
            return false;
        }

        private bool IsValid()
        {
            return true;
        }

        private bool SaveSettings()
        {
            if (IsValid() == false) { return false; }

            // IsChecked.ToString() writes True or False, which LoadSettings parses back; for a
            // non-admin the disabled box writes False.
            this.m_cfgForm.SetValue("단가변동표_전체거래처보기", chkAllOffice.IsChecked.ToString());
            this.m_cfgForm.SetValue("단가변동표_최종이력우선조회", chkCurrentCus.IsChecked.ToString());

            return true;
        }
        #endregion
    }



    
}
