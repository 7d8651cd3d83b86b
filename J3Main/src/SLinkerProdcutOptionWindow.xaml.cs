/*
 * Edits three on/off options for stored product prices, kept as "1" or "0" values in the config
 * database. Loading copies each value into a checkbox and keeps the loaded state in the checkbox's
 * Tag. IsChanged compares the two to decide whether saving is needed and whether closing should
 * ask first. Saving through the button or F2 writes all three keys and closes with DialogResult
 * true, which also skips the unsaved-changes prompt.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Data;

using MjLib;
using MjWpfForms;
using System.Windows.Input;
using J3Main.Modules;

namespace J3Main
{
    public partial class SLinkerProdcutOptionWindow : Window{
        private J3Main.OptionWindowHelper m_helper;

        private IConfigManager m_cfgForm;

        public SLinkerProdcutOptionWindow(IConfigManager _cfgForm){
            this.InitializeComponent();
            this.m_helper = new J3Main.OptionWindowHelper(_cfgForm);
            this.m_cfgForm = _cfgForm;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The checkboxes are filled only after the shared load step succeeds.
            if (!GMod.WindowLoadedCommon(this, this.m_cfgForm))
            {
                this.Close();
                return;
            }

            this.InitControls();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A successful save has already set DialogResult to true, so only unsaved edits
            // prompt; answering No cancels the close, and the shared closing step is then skipped.
            if (DialogResult != true && this.IsChanged())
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
            // Only a bare F2 counts; with any modifier held the key passes through untouched.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == 0) 
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        #region 샵링커상품 저장설정
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // With no edits the user is told so and the window stays open.
            if (!this.IsChanged())
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813);
                return;
            }

            if (!this.SaveSettings()) return;

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false);
            this.DialogResult = true;
        }

        private bool InitControls()
        {
            this.LoadSettings();
            return true;
        }

        private void LoadSettings()
        {
            // Any stored value other than "1", including a missing key read as "0", loads as
            // unchecked; the Tag keeps this starting state for IsChanged.
            this.chkBasePrice.IsChecked = GVar.ConfigDB.GetValue("샵링커상품_기준단가", "0") == "1" ? true : false;
            this.chkBasePrice.Tag = this.chkBasePrice.IsChecked;

            this.chkSalePrice.IsChecked = GVar.ConfigDB.GetValue("샵링커상품_매출단가", "0") == "1" ? true : false;
            this.chkSalePrice.Tag = this.chkSalePrice.IsChecked;

            this.chkBuyPrice.IsChecked = GVar.ConfigDB.GetValue("샵링커상품_매입단가", "0") == "1" ? true : false;
            this.chkBuyPrice.Tag = this.chkBuyPrice.IsChecked;

        }

        private bool IsChanged()
        {
            // Tag holds the loaded bool while IsChecked is a bool?, so an indeterminate checkbox
            // also compares as a change.
            if ((bool)this.chkBasePrice.Tag != this.chkBasePrice.IsChecked) return true;
            if ((bool)this.chkSalePrice.Tag != this.chkSalePrice.IsChecked) return true;
            if ((bool)this.chkBuyPrice.Tag != this.chkBuyPrice.IsChecked) return true;
            return false;
        }

        private bool IsValid()
        {
            return true;
        }

        private bool SaveSettings()
        {
            if (!this.IsValid()) return false;

            // IsChecked == true maps both false and null to "0".
            GVar.ConfigDB.SetValue("샵링커상품_기준단가", this.chkBasePrice.IsChecked == true ? "1" : "0");
            GVar.ConfigDB.SetValue("샵링커상품_매출단가", this.chkSalePrice.IsChecked == true ? "1" : "0");
            GVar.ConfigDB.SetValue("샵링커상품_매입단가", this.chkBuyPrice.IsChecked == true ? "1" : "0");

            return true;
        }
        #endregion
    }
}
