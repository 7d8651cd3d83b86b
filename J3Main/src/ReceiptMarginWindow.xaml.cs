/*
 * A small dialog that edits receipt print margins and the receipt printer. The constructor binds a
 * per-user config named after the given window name. Window_Loaded fills the margins from that
 * config, lists the installed printers and preselects the saved or default one. btnSave_Click
 * writes the margins back, and writes the printer to application settings when the printer group
 * is shown; F2 triggers the same save.
 */
namespace J3Main
{
	using System.Windows;
	using System.Windows.Input;
	using MjLib;
	using DevExpress.Xpf.Core;
	using J3Main.Modules;

	public partial class ReceiptMarginWindow : Window
	{
		private string m_windowName = string.Empty;
        /// <summary>
        /// Config store for the window name passed in; it holds the margins and is handed to GMod
        /// on load and on close.
        /// </summary>
        private IConfigManager m_cfgForm;

		public ReceiptMarginWindow(string _windowName)
		{
			this.InitializeComponent();
			m_windowName = _windowName;
            m_cfgForm = GMod.GetUserConfig(_windowName);
		}
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string printerName = string.Empty;

            // If GMod's common load step fails, the dialog closes before any control is filled.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }


            // When opened under the name "ReceiptOptionWindow", only the margins are edited and
            // the printer group is hidden.
            if (m_windowName == "ReceiptOptionWindow")
            {
                grbPrint.Visibility = Visibility.Collapsed;
            }
            else
            {
                grbPrint.Visibility = Visibility.Visible;
            }

            // Margins are kept as the raw text from the boxes, with "0" as the default for each.
            this.txtUpMargin.Text = m_cfgForm.GetValue("위쪽여백", "0");
			this.txtLeftMargin.Text = m_cfgForm.GetValue("왼쪽여백", "0");

            foreach (string pName in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
            {
                cmbPrint_Setting.Items.Add(pName);
            }

			if (GMod.DrivePrintYn())
			{
				printerName = new System.Printing.LocalPrintServer().DefaultPrintQueue?.FullName ?? string.Empty;
			}

			// A saved receipt printer wins; otherwise the default print queue is used, but only
			// when GMod.DrivePrintYn() is true, and printerName stays empty otherwise.
			if (Properties.Settings.Default.Printer_Receipt == "")
			{
				cmbPrint_Setting.SelectedItem = printerName;
			}
			else
			{
				cmbPrint_Setting.SelectedItem = Properties.Settings.Default.Printer_Receipt;
			}

			this.txtUpMargin.Focus();
		}

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }   

		private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (e.Key == System.Windows.Input.Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
			{
				this.btnSave.PerformClick();
				e.Handled = true;
			}
		}

		private void btnSave_Click(object sender, RoutedEventArgs e)
		{
			this.m_cfgForm.SetValue("위쪽여백", this.txtUpMargin.Text.ToString());
			this.m_cfgForm.SetValue("왼쪽여백", this.txtLeftMargin.Text.ToString());
            // The printer is written only when its group is visible, so a margins-only dialog
            // never overwrites it. With no printer selected, the saved one is kept.
            if (grbPrint.Visibility == Visibility.Visible)
            {
                if (this.cmbPrint_Setting.SelectedItem != null)
                    Properties.Settings.Default.Printer_Receipt = this.cmbPrint_Setting.SelectedItem.ToString();
                Properties.Settings.Default.Save();
            }

			DialogResult = true;
		}
	}
}
