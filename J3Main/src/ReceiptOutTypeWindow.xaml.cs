// ReceiptOutTypeWindow: chooses how the roll-paper receipt forms (8, 9) are output — Settings.Receipt_PrintType 0 shows
// them on screen without a printer, any other value prints. Written from ReceiptOptionWindow and ReceiptManageUC,
// which open it and read that setting.
using System.Windows;
using MjLib;

namespace J3Main
{
    public partial class ReceiptOutTypeWindow : Window
    {
        private readonly IConfigManager m_cfgForm;

        public ReceiptOutTypeWindow(IConfigManager _cfgForm)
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

            if (Properties.Settings.Default.Receipt_PrintType == 0)
                rdoScreen.IsChecked = true;
            else
                rdoPrinter.IsChecked = true;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.Receipt_PrintType = (rdoPrinter.IsChecked == true) ? 1 : 0;
            Properties.Settings.Default.Save();
            this.DialogResult = true;
        }
    }
}
