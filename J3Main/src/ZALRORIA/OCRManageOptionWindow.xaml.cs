/*
 * Lets the user view and change one stored checkbox setting through a config manager. On load, a
 * shared window check runs first and closes the window if it fails; then the checkbox is filled
 * from the stored setting, defaulting to true. Saving, by button or F2, compares the checkbox with
 * the bool in its Tag, writes through the helper, shows a brief message and sets a true dialog
 * result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using J3Main.BaseClasses;
using J3Main.Modules;
using MjLib;
using MjWpfForms;

namespace J3Main.ZALRORIA
{
    public partial class OCRManageOptionWindow
    {
        #region 클래스 변수

        private OptionWindowHelper m_helper;
        private IConfigManager m_cfgForm;

        #endregion

        public OCRManageOptionWindow(MjLib.IConfigManager _cfgForm)
        {
            InitializeComponent();

            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            m_helper.LoadSettingCheckBox(chkRegisterMappedProducts, "전표등록시매핑된상품만처리", true);

        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (!IsChanged())
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813);
                return;
            }

            if (!SaveSettings())
                return;

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);
            this.DialogResult = true;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only bare F2 saves; Shift+F2 or Ctrl+F2 are left to other handlers.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private bool IsChanged()
        {
            // Unboxing requires Tag to hold a bool, and a null IsChecked compares unequal, so it
            // counts as a change.
            if (((bool)chkRegisterMappedProducts.Tag) != chkRegisterMappedProducts.IsChecked)
                return true;
            return false;
        }

        private bool SaveSettings()
        {
            // The key must match the one used when loading in Window_Loaded.
            m_helper.SaveSettingCheckBox(chkRegisterMappedProducts, "전표등록시매핑된상품만처리");

            return true;
        }
    }
}
