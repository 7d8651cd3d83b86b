// 세금계산서 인쇄 여백: SaleTaxPrintWindow's margin button opens it and, on OK, stores the two boxes
// under 세금계산서인쇄_위쪽여백 / 세금계산서인쇄_왼쪽여백 (the file had no other copy).
using System.Windows;
using System.Windows.Input;
using MjLib;
using J3Main.Modules;

namespace J3Main
{
    public partial class SaleTaxMarginWindow : Window
    {
        private IConfigManager m_cfgForm;

        /// <param name="_callerName">The window whose print margins are edited; the form settings are kept under it.</param>
        public SaleTaxMarginWindow(string _callerName)
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(_callerName + "_" + GetType().Name, 1);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }
            // The boxes start from the stored margins the caller last saved.
            txtUpMargin.Text = GVar.ConfigPC.GetValue("세금계산서인쇄_위쪽여백", "0");
            txtLeftMargin.Text = GVar.ConfigPC.GetValue("세금계산서인쇄_왼쪽여백", "0");
            txtUpMargin.Focus();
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
            DialogResult = true;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
