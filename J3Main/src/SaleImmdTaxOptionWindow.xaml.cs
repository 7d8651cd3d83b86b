/*
 * A settings dialog for one checkbox option, saved per business mode under a config key made of a
 * fixed prefix plus the mode name. On load, the stored value sets the checkbox, and the checkbox
 * Tag keeps that value as the baseline. IsChanged compares against the baseline, both to block
 * saves with nothing new and to confirm before closing with unsaved edits. Saving writes through
 * OptionWindowHelper, then sets DialogResult so the close skips the prompt.
 */
using J3Main.BaseClasses;
using MjLib;
using MjWpfForms;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// SaleImmdTaxOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
	[DesignTimeVisible(false)]
    public partial class SaleImmdTaxOptionWindow : Window
    {
        IConfigManager m_cfgForm = null;

        string m_helpAddr = "http://guide.example/manage/guide_view.php?code=74";
        
        BizMode m_bizMode = BizMode.SALE;
        OptionWindowHelper m_helper;

        public SaleImmdTaxOptionWindow(IConfigManager cfgForm, BizMode _bizMode)
        {
            InitializeComponent();
            m_cfgForm = cfgForm;
            m_bizMode = _bizMode;
			m_helper = new OptionWindowHelper(m_cfgForm);
            // An unknown mode still builds the window after the message, and its name still forms
            // the config key.
            switch (m_bizMode)
            {
                case BizMode.BUY:
                    this.Title += J3Main.Properties.Resources.Str05732;
                    break;
                case BizMode.SALE:
                    this.Title += J3Main.Properties.Resources.Str05739;
                    break;
                default:
                    MessageBox.Show(J3Main.Properties.Resources.Str04250);
                    break;
            }
            this.Title += "(" + J3Main.Properties.Resources.Str12002 + ")";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // bool.Parse throws unless the stored text is "True" or "False" (any case); the
            // default false.ToString() gives "False".
            chkVatTypeChk.IsChecked = bool.Parse(m_cfgForm.GetValue("임의계산서_세액구분최근값유지_" + m_bizMode.ToString(), false.ToString()));
            chkVatTypeChk.Tag = chkVatTypeChk.IsChecked;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // After a successful save DialogResult is true, so that close is never asked to
            // confirm.
            if (DialogResult != true && IsChanged())
            {
                if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
			if (!IsChanged())
			{
				MsgBox.ShowInformation(J3Main.Properties.Resources.Str00813);
				return;
			}


			if (!this.SaveSettings())
                return;

			FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
            this.DialogResult = true;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
			// Only plain F2 triggers save; with Ctrl, Shift or Alt held the key passes through.
			if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
			{
				J3Main.Modules.ControlsUtil.PerformClick(btnSave);
				e.Handled = true;
			}
        }

        private bool IsChanged()
        {
            // The unboxing cast works because Tag holds a non-null boxed bool from the loaded
            // value.
            if ((bool)chkVatTypeChk.Tag != chkVatTypeChk.IsChecked)
                return true;

			return false;
        }

        private bool SaveSettings()
        {
			m_helper.SaveSettingCheckBox(chkVatTypeChk, "임의계산서_세액구분최근값유지_" + m_bizMode.ToString());

			// This always returns true, so btnSave_Click always goes on to show success and close.
			return true;
        }

        private void btnInform_VatType_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(m_helpAddr);
        }

		private void chkVatTypeChk_MouseMove(object sender, MouseEventArgs e)
		{
			GMod.MsgDevelopmentNumber(sender, "18294");
		}
	}
}
