/*
 * Edits a default remarks text kept in the config manager. The key joins a fixed prefix with the
 * logged-in user's office code, so each office code has its own value. The text is loaded into the
 * box when the window loads. Save (or F2) writes it back and closes the dialog with DialogResult
 * true.
 */
using System.Windows;
using System.Windows.Input;
using J3Main.Modules;
using MjLib;
using MjWpfControls;

namespace J3Main
{
    public partial class EstimateDefaultRemarksWindow : Window
    {
        private IConfigManager m_cfgForm;

        public EstimateDefaultRemarksWindow(IConfigManager _cfgForm)
        {
            InitializeComponent();

            m_cfgForm = _cfgForm;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            // If no value is stored under this key yet, the box starts empty.
            txtDefaultRemarks.Text = m_cfgForm.GetValue("기본비고_" + GVar.LoginUser.OfficeCodeStr, string.Empty);

            txtDefaultRemarks.Focus();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }
        
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Uses the same key as Window_Loaded, and stores any text, including an empty one.
            m_cfgForm.SetValue("기본비고_" + GVar.LoginUser.OfficeCodeStr, txtDefaultRemarks.Text);

            DialogResult = true;
        }
    }
}
