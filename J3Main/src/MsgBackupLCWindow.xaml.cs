/*
 * Lets the user pick a backup action: clicking one of four Border controls stores the matching
 * RetunBackupType in m_SelectedButton and closes the window, so the caller reads that field
 * afterwards. Escape or Enter closes without changing the choice, which starts as CANCEL. Other
 * handlers swap panels on hover, open an intro window in data backup mode, or launch web pages.
 */
#region MsgBackupLC

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.Modules;
using MjLib;
using MjWpfForms;

namespace J3Main
{
    public partial class MsgBackupLCWindow : Window
    {
        public delegate void CLOSEALLWINDOWS();
        public event CLOSEALLWINDOWS CloseAllWindows;

        /// <summary>
        /// Read by the caller after the window closes; stays CANCEL when the window is closed by
        /// key.
        /// </summary>
        public RetunBackupType m_SelectedButton = RetunBackupType.CANCEL;

        public MsgBackupLCWindow()
        {
            InitializeComponent();

            this.btnExit.Focus();
        }

        private void btn_Click(object sender, MouseButtonEventArgs e)
        {
            // The Border's Name picks the result; any other name keeps the previous value, yet the
            // window still closes. A sender that is not a Border makes the cast null and Name
            // throws.
            switch ((sender as Border).Name)
            {
                case "btnServerBackup":
                    this.m_SelectedButton = RetunBackupType.SERVERBACKUP;
                    break;
                case "btnHardBackup":
                    this.m_SelectedButton = RetunBackupType.HARDBACKUP;
                    break;
                case "btnExit":
                    this.m_SelectedButton = RetunBackupType.EXIT;
                    break;
                case "btnCancel":
                    this.m_SelectedButton = RetunBackupType.CANCEL;
                    break;
            }

            this.Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Both keys only close, so the result is whatever m_SelectedButton already held,
            // normally the CANCEL default.
            if (e.Key == Key.Escape || e.Key == Key.Return)
            {
                this.Close();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {

        }

        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The intro window is modal and owned by this one, with bDataBackupMode set; this
            // handler waits until it closes.
            new AppIntroWindow() { bDataBackupMode = true, Owner = this }.ShowDialog();
        }

        #region mouse evet
        private void btnHardBackup_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the hard backup button restores dplBack; entering swaps in dplBack2.
            this.dplBack.Visibility = Visibility.Visible;
            this.dplBack2.Visibility = Visibility.Hidden;
        }

        private void btnHardBackup_MouseEnter(object sender, MouseEventArgs e)
        {
            this.dplBack.Visibility = Visibility.Hidden;
            this.dplBack2.Visibility = Visibility.Visible;
        }

        private void dplLeft_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The page is opened through the shell, which normally means the default browser.
            System.Diagnostics.Process.Start(@"https://www.vendor.example/html/millennium/smart_main.php");
        }

        private void dplRight_MouseDown(object sender, MouseButtonEventArgs e)
        {
            System.Diagnostics.Process.Start(@"http://www.shop.example/");
        }

        private void dplMiddle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            System.Diagnostics.Process.Start(@"https://www.vendor.example/html/millennium/order_main.php");
        }

        #endregion mouse evet
    }
}

#endregion
