/*
 * A small options dialog that stores four checkbox settings separately for the buy and sale modes.
 * The constructor sets up the helper with the caller's form config and sets the title from the
 * mode. Loaded reads the saved values into the checkboxes, and IsChanged compares each checkbox
 * against the value held in its Tag. Saving happens only from the Save button or F2, and closing
 * with unsaved changes asks for confirmation.
 */
using System.Windows;
using J3Main.BaseClasses;
using MjLib;
using MjWpfForms;
using System.ComponentModel;
using System.Windows.Input;
using DevExpress.Xpf.Editors;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class SpecialpriceProductOptionWindow : Window
    {
        #region 멤버변수

        private IConfigManager m_cfgForm;

        /// <summary>
        /// Reads and writes the checkbox settings through the config passed to the constructor.
        /// </summary>
        private OptionWindowHelper m_helper;

        private BizMode m_BizMode;

        #endregion


        public SpecialpriceProductOptionWindow(IConfigManager _cfgForm, BizMode _bizMode)
        {
            this.InitializeComponent();
            this.m_cfgForm = _cfgForm;
            this.m_helper = new OptionWindowHelper(_cfgForm);
            
            this.m_BizMode = _bizMode;

            // A mode that is neither BUY nor SALE gets only the suffix as its title.
            if (this.m_BizMode == BizMode.BUY)
            {
                this.Title = J3Main.Properties.Resources.Str05433;
            }
            else if (this.m_BizMode == BizMode.SALE)
            {
                this.Title = J3Main.Properties.Resources.Str05434;
            }
            this.Title += "(" + J3Main.Properties.Resources.Str12002 + ")";
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.LoadSettings();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // A successful save sets DialogResult to true, which skips the prompt. Otherwise,
            // changed boxes ask before closing, and answering No cancels the close.
            if (this.DialogResult != true && this.IsChanged())
            {
                if (MsgBox.ShowYesNo(this, J3Main.Properties.Resources.MSG_NOT_SAVED_CLOSE, "", false) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }
            GMod.WindowClosingCommon(this, this.m_cfgForm);
        }

        private void LoadSettings()
        {
            // Each key ends with the mode name, so buy and sale settings are stored under
            // different keys.
            m_helper.LoadSettingCheckBox(this.chkLock, "chkLock" + this.m_BizMode.ToString());
            m_helper.LoadSettingCheckBox(this.chkPrice, "chkPrice" + this.m_BizMode.ToString());
            m_helper.LoadSettingCheckBox(this.chkChangeStartDate, "chkChangeStartDate" + this.m_BizMode.ToString());
            m_helper.LoadSettingCheckBox(this.chkHidden, "chkHidden" + this.m_BizMode.ToString());
            return;
        }

        private bool IsChanged()
        {
            // Tag is cast to bool, so every checkbox must hold a bool in Tag before this runs, or
            // the cast throws.
            if ((bool)this.chkLock.Tag != this.chkLock.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkPrice.Tag != this.chkPrice.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkChangeStartDate.Tag != this.chkChangeStartDate.IsChecked)
            {
                return true;
            }
            if ((bool)this.chkHidden.Tag != this.chkHidden.IsChecked)
            {
                return true;
            }
            return false;
        }

        private bool SaveSettings()
        {
            if (!this.IsValid())
            {
                return false;
            }
            m_helper.SaveSettingCheckBox(this.chkLock, "chkLock" + this.m_BizMode.ToString());
            m_helper.SaveSettingCheckBox(this.chkPrice, "chkPrice" + this.m_BizMode.ToString());
            m_helper.SaveSettingCheckBox(this.chkChangeStartDate, "chkChangeStartDate" + this.m_BizMode.ToString());
            m_helper.SaveSettingCheckBox(this.chkHidden, "chkHidden" + this.m_BizMode.ToString());
            return true;
        }

        /// <summary>
        /// Always true, so SaveSettings never stops here.
        /// </summary>
        private bool IsValid()
        {

            return true;
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // F2 with no modifiers acts like the Save button and marks the key as handled.
            if (e.Key == System.Windows.Input.Key.F2 && e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
            {
                J3Main.Modules.ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {   
            // With nothing changed, only a message is shown and the dialog stays open. A
            // successful save closes it through DialogResult.
            if (!this.IsChanged())
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str00813, "");
            }
            else
            {
                if (this.SaveSettings())
                {
                    FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, this.Owner);
                    this.DialogResult = true;
                }
            }
            return;
        }
    }
}
