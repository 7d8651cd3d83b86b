/*
 * Dialog for choosing up to four printers. On OK it returns the checked ones as a comma-separated
 * list in m_sSetPrint, along with the m_bRigthPrintYn flag. Printer names are stored in
 * application settings: the constructor reads them through LoadPrintOptions, and OK writes them
 * back. Checkbox states are stored in the per-user form configuration as Boolean strings. The
 * caller reads both public properties after ShowDialog returns true.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using System.Printing;
using System.Drawing.Printing;

namespace J3Main
{
    public partial class WebLinkRegPrintDialog : System.Windows.Window
    {
        private IConfigManager m_cfgForm;

        /// <summary>
        /// Comma-joined names of the chosen printers, set only when OK succeeds.
        /// </summary>
        public string m_sSetPrint { get; set; }

        public bool m_bRigthPrintYn { get; set; }

        /// <summary>
        /// Printer names loaded from settings before the combo boxes exist. InitControls uses them
        /// to preselect each slot.
        /// </summary>
        public string PrinterName1;
        public string PrinterName2;
        public string PrinterName3;
        public string PrinterName4;


        public WebLinkRegPrintDialog()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            // Runs before Loaded, so the saved names are ready by the time InitControls fills the
            // combo boxes.
            LoadPrintOptions();
        }


        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))   // 공통변수설정, 폼설정 읽기, 컨트롤 초기화
            { Close(); return; }

            InitControls();
        }

        public void LoadPrintOptions()
        {
            PrinterName1 = Properties.Settings.Default.Printer_WebLinkPrint1;
            PrinterName2 = Properties.Settings.Default.Printer_WebLinkPrint2;
            PrinterName3 = Properties.Settings.Default.Printer_WebLinkPrint3;
            PrinterName4 = Properties.Settings.Default.Printer_WebLinkPrint4;
        }

        private bool InitControls()
        {
            // The system default print queue fills any slot that has no saved printer name.
            string sPrintName = new LocalPrintServer().DefaultPrintQueue.FullName;

            // All four combo boxes get the same list of installed printers, in the same order.
            foreach (string sDevice in PrinterSettings.InstalledPrinters)
            {
                cmbPrinter1.Items.Add(sDevice);
                cmbPrinter2.Items.Add(sDevice);
                cmbPrinter3.Items.Add(sDevice);
                cmbPrinter4.Items.Add(sDevice);
            }

            cmbPrinter1.SelectedItem = string.IsNullOrEmpty(PrinterName1) ? sPrintName : PrinterName1;
            cmbPrinter2.SelectedItem = string.IsNullOrEmpty(PrinterName2) ? sPrintName : PrinterName2;
            cmbPrinter3.SelectedItem = string.IsNullOrEmpty(PrinterName3) ? sPrintName : PrinterName3;
            cmbPrinter4.SelectedItem = string.IsNullOrEmpty(PrinterName4) ? sPrintName : PrinterName4;

            // Missing keys default to "False". Any stored value other than that string makes the
            // checkbox checked.
            if (m_cfgForm.GetValue("chkPrinter1", false.ToString()) == false.ToString())
                chkPrinter1.IsChecked = false;
            else
                chkPrinter1.IsChecked = true;

            if (m_cfgForm.GetValue("chkPrinter2", false.ToString()) == false.ToString())
                chkPrinter2.IsChecked = false;
            else
                chkPrinter2.IsChecked = true;

            if (m_cfgForm.GetValue("chkPrinter3", false.ToString()) == false.ToString())
                chkPrinter3.IsChecked = false;
            else
                chkPrinter3.IsChecked = true;

            if (m_cfgForm.GetValue("chkPrinter4", false.ToString()) == false.ToString())
                chkPrinter4.IsChecked = false;
            else
                chkPrinter4.IsChecked = true;

            if(m_cfgForm.GetValue("chkRightPrintYn", false.ToString()) == false.ToString())
                chkRightPrintYn.IsChecked = false;
            else
                chkRightPrintYn.IsChecked = true;

            return true;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);  // 폼설정 저장
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Rejects OK when no slot is checked, and leaves the dialog open.
            if (chkPrinter1.IsChecked != true && chkPrinter2.IsChecked != true &&
                chkPrinter3.IsChecked != true && chkPrinter4.IsChecked != true)
            {
                MessageBox.Show("출력할 프린터가 선택되지 않았습니다.\n최소 한개를 선택하여 주십시오.", "확인");
                return;
            }

            // A slot contributes its printer only if its combo is enabled and its checkbox is
            // checked. A combo with no selection gives null, which is filtered out below.
            string[] printerNames = new[]
            {
                cmbPrinter1.IsEnabled && chkPrinter1.IsChecked == true ? cmbPrinter1.SelectedItem?.ToString() : null,
                cmbPrinter2.IsEnabled && chkPrinter2.IsChecked == true ? cmbPrinter2.SelectedItem?.ToString() : null,
                cmbPrinter3.IsEnabled && chkPrinter3.IsChecked == true ? cmbPrinter3.SelectedItem?.ToString() : null,
                cmbPrinter4.IsEnabled && chkPrinter4.IsChecked == true ? cmbPrinter4.SelectedItem?.ToString() : null
            };

            string[] nonNullPrinters = printerNames.Where(value => value != null).ToArray();

            // Catches the case where boxes are checked but every one of them is disabled or has no
            // selection.
            if (nonNullPrinters.Length == 0)
            {
                MessageBox.Show("출력할 프린터가 선택되지 않았습니다.\n최소 한개를 선택하여 주십시오.", "확인");
                return;
            }
          
            // Saves each slot's selection whether or not it is checked, so unchecked slots keep
            // their printer for next time.
            if(cmbPrinter1.SelectedItem != null)
                Properties.Settings.Default.Printer_WebLinkPrint1 = cmbPrinter1.SelectedItem.ToString();

            if(cmbPrinter2.SelectedItem != null)
                Properties.Settings.Default.Printer_WebLinkPrint2 = cmbPrinter2.SelectedItem.ToString();

            if (cmbPrinter3.SelectedItem != null)
                Properties.Settings.Default.Printer_WebLinkPrint3 = cmbPrinter3.SelectedItem.ToString();

            if (cmbPrinter4.SelectedItem != null)
                Properties.Settings.Default.Printer_WebLinkPrint4 = cmbPrinter4.SelectedItem.ToString();

            Properties.Settings.Default.Save();

            m_cfgForm.SetValue("chkPrinter1", chkPrinter1.IsChecked.ToString());
            m_cfgForm.SetValue("chkPrinter2", chkPrinter2.IsChecked.ToString());
            m_cfgForm.SetValue("chkPrinter3", chkPrinter3.IsChecked.ToString());
            m_cfgForm.SetValue("chkPrinter4", chkPrinter4.IsChecked.ToString());
            m_cfgForm.SetValue("chkRightPrintYn", chkRightPrintYn.IsChecked.ToString());

            // For example, with slots 1 and 3 checked on printers "A" and "C", printerNames is [A,
            // null, C, null], and this gives "A,C".
            this.m_sSetPrint = string.Join(",", nonNullPrinters);
            this.m_bRigthPrintYn = chkRightPrintYn.IsChecked.Value;

            // Setting DialogResult closes the dialog, and ShowDialog returns true to the caller.
            this.DialogResult = true;
        }
    }
}
