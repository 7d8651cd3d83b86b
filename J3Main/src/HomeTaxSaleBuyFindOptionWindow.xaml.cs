/*
 * Dialog that edits one stored option: the default search period, kept under the key "기본검색기간1". On
 * load, the common window routine runs first, and the window closes if that routine fails.
 * Otherwise the combo box is filled from GVar.TermSettingItems and its saved value is loaded
 * through the helper. Saving through the button or F2 writes the value back only when it has
 * changed. A close without a successful save asks for confirmation when there are unsaved changes.
 */
using MjLib;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjWpfControls;
using MjWpfForms;
using J3Main;
using DevExpress.XtraEditors;
using AxKisPosAgentLib;
using J3Main.BaseClasses;

namespace J3Main
{
    /// <summary>
    /// HomeTaxSaleBuyFindOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class HomeTaxSaleBuyFindOptionWindow : Window
    {
        /// <summary>
        /// Built from the same config manager passed to the constructor; it loads and saves the
        /// combo box value.
        /// </summary>
        private OptionWindowHelper m_helper;
        private IConfigManager m_cfgForm;

        public HomeTaxSaleBuyFindOptionWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();

            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { Close(); return; }

            InitControls();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // DialogResult is true only after a successful save, so that close skips the prompt.
            // Answering No cancels the close and also skips the common closing routine.
            if (DialogResult != true && IsChanged() && MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE) == MessageBoxResult.No)
            {
                e.Cancel = true; return;
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                // Goes through the button's click path so that F2 gets the same checks as clicking
                // Save.
                Modules.ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // With nothing changed, the user is told so and the dialog stays open.
            if (!IsChanged())
            {
                MsgBox.ShowInformation(Properties.Resources.Str00813);
                return;
            }

            if (!SaveSettings()) return;

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false);
            // Setting DialogResult closes the dialog.
            DialogResult = true;
        }

        private bool InitControls()
        {
            cmbTermDefault1.ItemsSource = GVar.TermSettingItems;

            LoadSettings();

            return true;
        }

        private void LoadSettings()
        {
            // The fallback is the enum's numeric string, because format "D" writes the underlying
            // integer.
            m_helper.LoadSettingComboBox(cmbTermDefault1, "기본검색기간1", TermSettingType.FROM_YESTERDAY.ToString("D"));
        }

        private bool IsChanged()
        {
            // Tag and SelectedValue are compared as objects, so any difference between them counts
            // as a change.
            if (cmbTermDefault1.Tag != cmbTermDefault1.SelectedValue) { return true; }

            return false;
        }

        private bool IsValid()
        {
            return true;
        }

        private bool SaveSettings()
        {
            // IsValid always returns true, so this method currently always saves and returns true.
            if (!IsValid()) return false;

            m_helper.SaveSettingComboBox(cmbTermDefault1, "기본검색기간1");
            return true;
        }
    }
}
