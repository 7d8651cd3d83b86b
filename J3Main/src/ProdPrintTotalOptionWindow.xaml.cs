/*
 * A WPF dialog that edits the printer, top and left margins and label type for one of two print
 * kinds, chosen by the type number passed in. The constructor keeps the config manager and type.
 * On load a shared check runs first, then the controls are filled from application settings.
 * Printer and label picks are saved as soon as the user changes them. Closing saves every field
 * again through Last_Setting before the shared closing step runs.
 */
using MjLib;
using J3Main.BaseClasses;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    /// <summary>
    /// ProdPrintTotalOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProdPrintTotalOptionWindow : Window
    {
        private OptionWindowHelper m_helper;
        private IConfigManager m_cfgForm;

        /// <summary>
        /// Selects which group of settings this dialog reads and writes. Only 0 and 1 have their
        /// own margin and printer settings. Any other value loads and saves just the label index.
        /// </summary>
        private int m_iType;

        public ProdPrintTotalOptionWindow(IConfigManager _cfgForm, int _iType)
        {
            InitializeComponent();

            this.m_helper = new OptionWindowHelper(_cfgForm);

            this.m_cfgForm = _cfgForm;

            this.m_iType = _iType;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the shared load check fails, the window closes before any control is filled.
            if (!GMod.WindowLoadedCommon(this, this.m_cfgForm))
            {
                this.Close();
                return;
            }
            InitControls();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Last_Setting();
            GMod.WindowClosingCommon(this, this.m_cfgForm);
        }

        private bool InitControls()
        {
            // For type 0 the margins come from the Order settings. Type 1 reads the Brcode
            // settings and also changes the group header to show that its margins use the report's
            // own units.
            if (m_iType == 0)
            {
                txtUpMargin.Text = Properties.Settings.Default.Printer_BritetiaOrder_UpMargin;
                txtLeftMargin.Text = Properties.Settings.Default.Printer_BritetiaOrder_LeftMargin;
            }
            else if (m_iType == 1)
            {
                txtUpMargin.Text = Properties.Settings.Default.Printer_BritetiaBrcode_UpMargin;
                txtLeftMargin.Text = Properties.Settings.Default.Printer_BritetiaBrcode_LeftMargin;
                grbMargin.Header = "여백설정[보고서 자체 단위]";
            }

            // The label index is shared by both types, so it is loaded whatever m_iType is.
            cmbLableTyep.SelectedIndex = Properties.Settings.Default.Printer_BritetiaBrcode_Lable;
            SetPrint();
            txtUpMargin.Focus();
            return true;
        }


        /// <summary>
        /// 인쇄 프린터 셋팅
        /// </summary>
        private void SetPrint()
        {
            string DefaultPrinter = string.Empty;
            foreach (string fPrinterName in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
            {
                cmbPrint_Setting.Items.Add(fPrinterName);
            }

            // The system default printer is looked up only when GMod.DrivePrintYn() is true.
            // Otherwise DefaultPrinter stays empty, and an empty saved printer name leaves the
            // combo box with nothing selected.
            if (GMod.DrivePrintYn())
            {
                var printServer = new System.Printing.LocalPrintServer();
                DefaultPrinter = printServer.DefaultPrintQueue?.FullName ?? string.Empty;
            }

            if (m_iType == 0)
            {
                // An empty saved name means no printer was chosen before, so the default printer
                // is used. A saved name that is not among the installed printers leaves no item
                // selected.
                if (Properties.Settings.Default.Printer_BritetiaOrder == "")
                {
                    cmbPrint_Setting.SelectedItem = DefaultPrinter;
                }
                else
                {
                    cmbPrint_Setting.SelectedItem = Properties.Settings.Default.Printer_BritetiaOrder;
                }
            }
            else if (m_iType == 1)
            {
                if (Properties.Settings.Default.Printer_BritetiaBrcode == "")
                {
                    cmbPrint_Setting.SelectedItem = DefaultPrinter;
                }
                else
                {
                    cmbPrint_Setting.SelectedItem = Properties.Settings.Default.Printer_BritetiaBrcode;
                }
            }

        }

        private void cmbPrint_Setting_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No removed items means the box had nothing selected before, as with the first
            // selection made in SetPrint. That case returns without saving, so it also skips a
            // user's first pick, which Last_Setting saves when the window closes.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            if (cmbPrint_Setting.SelectedItem != null)
            {
                if (m_iType == 0)
                {
                    Properties.Settings.Default.Printer_BritetiaOrder = cmbPrint_Setting.SelectedItem.ToString();
                    Properties.Settings.Default.Save();
                }
                else if (m_iType == 1)
                {
                    Properties.Settings.Default.Printer_BritetiaBrcode = cmbPrint_Setting.SelectedItem.ToString();
                    Properties.Settings.Default.Save();
                }
            }
        }

        private void Last_Setting()
        {

            // Margin text is stored as typed, without checking it, under the keys for the current
            // type.
            if (m_iType == 0)
            {
                if (cmbPrint_Setting.SelectedItem != null)
                {
                    Properties.Settings.Default.Printer_BritetiaOrder = cmbPrint_Setting.SelectedItem.ToString();
                    Properties.Settings.Default.Save();
                }
                Properties.Settings.Default.Printer_BritetiaOrder_UpMargin = txtUpMargin.Text.ToString();
                Properties.Settings.Default.Printer_BritetiaOrder_LeftMargin = txtLeftMargin.Text.ToString();
                Properties.Settings.Default.Save();
            }
            else if (m_iType == 1)
            {
                if (cmbPrint_Setting.SelectedItem != null)
                {
                    Properties.Settings.Default.Printer_BritetiaBrcode = cmbPrint_Setting.SelectedItem.ToString();
                    Properties.Settings.Default.Save();
                }
                Properties.Settings.Default.Printer_BritetiaBrcode_UpMargin = txtUpMargin.Text.ToString();
                Properties.Settings.Default.Printer_BritetiaBrcode_LeftMargin = txtLeftMargin.Text.ToString();
                Properties.Settings.Default.Save();
            }
            // This runs for every type. If no label is selected, SelectedIndex is -1 and that
            // value is stored.
            Properties.Settings.Default.Printer_BritetiaBrcode_Lable = cmbLableTyep.SelectedIndex;
            Properties.Settings.Default.Save();
        }

        private void cmbLableTyep_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same guard as the printer box: the first selection into an empty box is skipped, and
            // Last_Setting saves it on close.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            Properties.Settings.Default.Printer_BritetiaBrcode_Lable = cmbLableTyep.SelectedIndex;
            Properties.Settings.Default.Save();
        }
    }
}
