/*
 * Edits printer, margin and checkbox options for one of two print profiles, chosen by the type
 * passed to the constructor: 0 selects the invoice settings, and any other value selects the
 * ship-ask settings. On load, a shared check either closes the window or lets InitControls fill
 * the controls from stored settings. Printer and page-orientation picks are saved as soon as the
 * user changes them. Everything is saved again by Last_Setting when the window closes, before the
 * shared closing routine runs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Drawing.Printing;
using System.Printing;
using J3Main.BaseClasses;
using MjLib;

namespace J3Main
{
    /// <summary>
    /// Godo5InvoiceOutputOptionWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Godo5InvoiceOutputOptionWindow : Window
    {
        private OptionWindowHelper m_helper;
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Profile selector: 0 means invoice, and every other value means ship-ask. The constructor
        /// sets it and nothing changes it afterwards.
        /// </summary>
        private int m_IType = 0;

        /// <summary>
        /// The helper and m_cfgForm wrap the same config manager. The helper handles the checkbox
        /// settings, and m_cfgForm is passed to the shared load and close routines.
        /// </summary>
        public Godo5InvoiceOutputOptionWindow(IConfigManager _cfgForm, int _iType = 0)
        {
            InitializeComponent();
            m_helper = new OptionWindowHelper(_cfgForm);
            m_cfgForm = _cfgForm;
            m_IType = _iType;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load check fails, the window closes before any control is filled.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }
            this.InitControls();
        }

        /// <summary>
        /// Runs Last_Setting first, so the current control values are stored before the shared
        /// closing routine runs.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.Last_Setting();
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private bool InitControls()
        {
            #region init

            // Both branches fill the same margin boxes and checkbox, but from the keys of the
            // selected profile. For the ship-ask profile, the checkbox label is also replaced.
            if (m_IType == 0)
            {
                txtUpMargin.Text = Properties.Settings.Default.Printer_Invoice_UpMargin;
                txtLeftMargin.Text = Properties.Settings.Default.Printer_Invoice_LeftMargin;

                m_helper.LoadSettingCheckBox(chkAutoPrint, "송장인쇄_송장출력시자동인쇄", false, null);
            }
            else
            {
                chkAutoPrint.Content = "송장출력시 미리보기 제외";
                txtUpMargin.Text = Properties.Settings.Default.Printer_ShipAsk_UpMargin;
                txtLeftMargin.Text = Properties.Settings.Default.Printer_ShipAsk_LeftMargin;

                m_helper.LoadSettingCheckBox(chkAutoPrint, "송장인쇄_미리보기제외", false, null);
            }

            // The PLTO checkbox is shown and loaded only when this addon flag is true.
            // Last_Setting checks the same flag before saving it.
            if (GVar.ConfigDB.AddonGoldentr == true)
            {
                // 플레이토 골든트리 송장계약에 대한 옵션 표시
                dpAutoTrans_PLTO.Visibility = Visibility.Visible;
                m_helper.LoadSettingCheckBox(chkAutoTrans_PLTO, "송장인쇄_송장출력시자동플토전송", false, null);
            }
            SetPrint();

            txtUpMargin.Focus();

            dpPageOrientation.Visibility = this.Visibility;
            cmbPageOrientation.Items.Add("기본값");
            cmbPageOrientation.Items.Add("가로");
            cmbPageOrientation.Items.Add("세로");
            // The stored index maps onto the three items in the order they were added (0, 1, 2).
            // This one setting is used for both profiles.
            cmbPageOrientation.SelectedIndex = Properties.Settings.Default.Printer_Invoice_PageOrientation;
            #endregion

            return true;
        }

        private void SetPrint()
        {
            string prnName = string.Empty;
            // Lists every installed printer before a selection is attempted, so the stored name
            // can match an item.
            foreach (string name in PrinterSettings.InstalledPrinters)
            {
                cmbPrint_Setting.Items.Add(name);
            }

            // 리모트 데스크탑 모드일 경우 로컬 드라이브가 UNC 공유가 된다 드라이브 공유 옵션이 있는 경우는 공유 드라이브가 DefaultPrinter로 설정되는 문제로 인해 리모트 접속에서는 예외 처리한다
            if(GMod.DrivePrintYn()) {
                // default printer name으로 설정한다 
                LocalPrintServer ps = new LocalPrintServer();
                // If the print server reports no default queue, an empty name is used.
                prnName = ps.DefaultPrintQueue?.FullName ?? string.Empty;
            }

            // The stored printer name for the current type is checked here.
            // When it is empty, the default queue name (or an empty string when DrivePrintYn is
            // false) is selected and the stored printer is skipped. An empty name matches no item,
            // so the combo box keeps no selection.
            if ((m_IType == 0 ? Properties.Settings.Default.Printer_Invoice : Properties.Settings.Default.Printer_ShipAsk) == "") // printer 설정 name이 없을때 
            {
                cmbPrint_Setting.SelectedItem = prnName;
                return;
            }

            if (m_IType == 0)
            {
                // Setting SelectedItem to a name that is not in the list leaves the combo box with
                // no selection.
                cmbPrint_Setting.SelectedItem = Properties.Settings.Default.Printer_Invoice;
            }
            else
            {
                cmbPrint_Setting.SelectedItem = Properties.Settings.Default.Printer_ShipAsk;
            }
        }

        private void cmbPrint_Setting_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips selections that replace no earlier item, such as the first selection made
            // while loading. For example, when the stored printer is selected from an empty combo
            // box, nothing is removed, so nothing is saved. When the user later switches printers,
            // the old name is in RemovedItems and the new one is saved.
            if (e.RemovedItems.Count == 0) return;

            if (cmbPrint_Setting.SelectedItem != null)
            {
                if (m_IType == 0)
                {
                    Properties.Settings.Default.Printer_Invoice = cmbPrint_Setting.SelectedItem.ToString();
                    Properties.Settings.Default.Save();
                }
                else
                {
                    Properties.Settings.Default.Printer_ShipAsk = cmbPrint_Setting.SelectedItem.ToString();
                    Properties.Settings.Default.Save();
                }
            }
        }

        /// <summary>
        /// The printer name is saved only when an item is selected. The margins are stored exactly
        /// as typed, with no parsing.
        /// </summary>
        private void Last_Setting()
        {
            if (m_IType == 0)
            {
                if (cmbPrint_Setting.SelectedItem != null)
                {
                    Properties.Settings.Default.Printer_Invoice = cmbPrint_Setting.SelectedItem.ToString();
                    Properties.Settings.Default.Save();
                }
                Properties.Settings.Default.Printer_Invoice_UpMargin = txtUpMargin.Text.ToString();
                Properties.Settings.Default.Printer_Invoice_LeftMargin = txtLeftMargin.Text.ToString();
                Properties.Settings.Default.Save();
                m_helper.SaveSettingCheckBox(chkAutoPrint, "송장인쇄_송장출력시자동인쇄", null);
            }
            else
            {
                if (cmbPrint_Setting.SelectedItem != null)
                {
                    Properties.Settings.Default.Printer_ShipAsk = cmbPrint_Setting.SelectedItem.ToString();
                    Properties.Settings.Default.Save();
                }
                Properties.Settings.Default.Printer_ShipAsk_UpMargin = txtUpMargin.Text.ToString();
                Properties.Settings.Default.Printer_ShipAsk_LeftMargin = txtLeftMargin.Text.ToString();
                Properties.Settings.Default.Save();
                m_helper.SaveSettingCheckBox(chkAutoPrint, "송장인쇄_미리보기제외", null);
            }

            if (GVar.ConfigDB.AddonGoldentr == true)
            {
                m_helper.SaveSettingCheckBox(chkAutoTrans_PLTO, "송장인쇄_송장출력시자동플토전송", null);
            }

            // With no selection (index -1), the stored orientation is kept.
            if (cmbPageOrientation.SelectedIndex != -1)
            {
                Properties.Settings.Default.Printer_Invoice_PageOrientation = cmbPageOrientation.SelectedIndex;
                Properties.Settings.Default.Save();
            }
            
        }

        private void cmbPageOrientation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Uses the same guard as the printer combo box, so the initial index set in
            // InitControls is not written back.
            if (e.RemovedItems.Count == 0) return;

            if (cmbPageOrientation.SelectedIndex != -1)
            {
                Properties.Settings.Default.Printer_Invoice_PageOrientation = cmbPageOrientation.SelectedIndex;
                Properties.Settings.Default.Save();
            }
        }
    }
}
