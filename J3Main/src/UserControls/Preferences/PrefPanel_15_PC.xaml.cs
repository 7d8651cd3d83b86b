/*
 * Edits the receipt printer's serial port and rate held in Settings.Default. The port combo lists
 * COM1 to COM9, but its Text is what is compared and stored, so a typed port is kept as entered.
 * The rate combo counts only a selected item from its fixed list. Save writes only when IsChanged
 * and then persists the settings.
 */
using System.Windows.Controls;
using J3Main.BaseClasses;
using MjLib;
using J3Main.Properties;

namespace J3Main.UserControls.Preferences
{
    /// <summary>
    /// 환경설정 - 출력 (PC): port and speed of the serial receipt printer (Settings.Receipt_ComPort / Receipt_Rate),
    /// offered as the customer-memo printer's window offers them; the port may be typed.
    /// </summary>
    public partial class PrefPanel_15_PC : UserControl, IPreferences
    {
        public PrefPanel_15_PC(IConfigManager _configFile)
        {
            InitializeComponent();

            for (int i = 1; i <= 9; i++)
                cmbReceiptPort.Items.Add("COM" + i);
            foreach (string rate in new[] { "75", "110", "134", "150", "300", "600", "1200", "1800", "2400", "4800", "7200", "9600", "14400", "19200", "38400", "57600", "115200", "128000" })
                cmbReceiptRate.Items.Add(rate);
        }

        public bool IsValid()
        {
            return true;
        }

        public bool IsChanged()
        {
            // With no rate selected, only the port text decides whether anything changed.
            return cmbReceiptPort.Text != Settings.Default.Receipt_ComPort
                || (cmbReceiptRate.SelectedItem != null && (string)cmbReceiptRate.SelectedItem != Settings.Default.Receipt_Rate);
        }

        public void Save()
        {
            if (!IsChanged())
                return;
            Settings.Default.Receipt_ComPort = cmbReceiptPort.Text;
            if (cmbReceiptRate.SelectedItem != null)
                Settings.Default.Receipt_Rate = (string)cmbReceiptRate.SelectedItem;
            Settings.Default.Save();
        }

        public void LoadSettings()
        {
            cmbReceiptPort.Text = Settings.Default.Receipt_ComPort;
            // A stored rate that is not in the list leaves the rate combo with no selection.
            cmbReceiptRate.SelectedItem = Settings.Default.Receipt_Rate;
        }
    }
}
