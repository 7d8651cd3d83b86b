/*
 * Edits seven tax-related checkbox options, read and written through an OptionWindowHelper that
 * wraps the config passed in. LoadSettings fills each box. IsChanged then compares each box's Tag
 * with its IsChecked, which relies on Tag holding a bool once loading has run. Saving by button or
 * by F2 goes ahead only when some box differs from its Tag. A successful save sets DialogResult,
 * which closes the window without the unsaved-changes prompt. One option row is shown only for
 * certain database users, yet its value is loaded and saved for everyone.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjLib;
using J3Main.BaseClasses;
using J3Main.Modules;
using System.Security.Principal;

namespace J3Main
{
    /// <summary>
    /// SaleTaxOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleTaxOptionWindow : Window
    {
        private OptionWindowHelper m_helper;
        private IConfigManager m_cfgForm;

        public SaleTaxOptionWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();

            // The helper and m_cfgForm refer to the same config, so saved options land in this
            // form's settings.
            m_helper = new OptionWindowHelper(_cfgForm);

            m_cfgForm = _cfgForm;

            //------------------------------------------------------------------------------
            this.Title = this.Title + "(" + Properties.Resources.Str12002 + ")";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }
            InitControls();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The prompt is skipped after a successful save because DialogResult is then true.
            // Answering No cancels the close and also skips the shared closing routine.
            if (DialogResult != true && IsChanged() && MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No)
            { e.Cancel = true; return; }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only F2 with no modifier keys triggers saving. PerformClick goes through
            // btnSave_Click, so it applies the same change check.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            { ControlsUtil.PerformClick(btnSave); e.Handled = true; }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // With nothing changed, an information message is shown and the window stays open.
            if (!IsChanged()) { MsgBox.ShowInformation(Properties.Resources.Str00813); return; }
            if (!SaveSettings()) { return; }
            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, Owner);
            DialogResult = true;
        }

        private bool InitControls()
        {
            //-------------------------------------------------------------
            LoadSettings();


            //------------------------
            //권한부여
            if (GVar.Db.DbUser.Equals("sampleadmin1") || GVar.Db.DbUser.Equals("sampleuser") || GVar.Db.DbUser.Equals("sampleuser9999"))
            {
                // The row for the truncate-long-product-names option is visible only when the
                // database user is one of the three accounts listed above.
                StackIgnorePname.Visibility = Visibility.Visible;
            }
            else
            {
                StackIgnorePname.Visibility = Visibility.Collapsed;
            }
            //-------------------------------------------------------------
            return true;
        }

        private void LoadSettings()
        {
            //금액
            m_helper.LoadSettingCheckBox(chkSetPrice, "chkSetPrice");
            // Each key string matches its control name, and the same key must be used in
            // SaveSettings, or the saved value will not be read back.
            m_helper.LoadSettingCheckBox(chkTaxCancelMail, "chkTaxCancelMail");
            m_helper.LoadSettingCheckBox(chkIgnorePname, "chkIgnorePname");
            m_helper.LoadSettingCheckBox(chkPaperPrintYN, "chkPaperPrintYN");
            m_helper.LoadSettingCheckBox(chkVatRemain, "chkVatRemain");
            m_helper.LoadSettingCheckBox(chkReRefresh, "chkReRefresh");
            m_helper.LoadSettingCheckBox(chkTaxCancelDBCheck, "chkTaxCancelDBCheck");
        }

        private bool IsChanged()
        {
            //금액
            if ((bool)chkSetPrice.Tag != chkSetPrice.IsChecked) { return true; }
            // The first box whose state differs from the value stored in its Tag makes the whole
            // form count as changed.
            if ((bool)chkTaxCancelMail.Tag != chkTaxCancelMail.IsChecked) { return true; }
            if ((bool)chkIgnorePname.Tag != chkIgnorePname.IsChecked) { return true; }
            if ((bool)chkPaperPrintYN.Tag != chkPaperPrintYN.IsChecked) { return true; }
            if ((bool)chkVatRemain.Tag != chkVatRemain.IsChecked) { return true; }
            if ((bool)chkReRefresh.Tag != chkReRefresh.IsChecked) { return true; }
            if ((bool)chkTaxCancelDBCheck.Tag != chkTaxCancelDBCheck.IsChecked) { return true; }

            return false;
        }

        private bool IsValid()
        {
            return true;
        }

        private bool SaveSettings()
        {
            // A failed validation stops the save before anything is written, and btnSave_Click
            // then leaves the window open.
            if (!this.IsValid()) { return false; }

            //금액
            m_helper.SaveSettingCheckBox(chkSetPrice, "chkSetPrice");
            m_helper.SaveSettingCheckBox(chkTaxCancelMail, "chkTaxCancelMail");
            m_helper.SaveSettingCheckBox(chkIgnorePname, "chkIgnorePname");
            m_helper.SaveSettingCheckBox(chkPaperPrintYN, "chkPaperPrintYN");
            m_helper.SaveSettingCheckBox(chkVatRemain, "chkVatRemain");
            m_helper.SaveSettingCheckBox(chkReRefresh, "chkReRefresh");
            m_helper.SaveSettingCheckBox(chkTaxCancelDBCheck, "chkTaxCancelDBCheck");

            return true;
        }

        private void btnIgnoreproductname_Click(object sender, RoutedEventArgs e)
        {
            // Explains the option shown in StackIgnorePname: long product names are cut to length
            // when issued.
            MsgBox.ShowInformation("상품명 길이가 긴 경우 상품명 길이를 잘라서 발행되도록 합니다.", Properties.Resources.Str01055);
        }

        private void chkVatRemain_MouseMove(object sender, MouseEventArgs e)
        {
            // Hovering shows the development number tied to this option.
            GMod.MsgDevelopmentNumber(sender, "#20578");
        }

        private void chkReRefresh_MouseMove(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "#22384");
        }
    }
}
