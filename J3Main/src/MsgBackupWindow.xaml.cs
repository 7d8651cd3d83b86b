/*
 * A modal choice dialog that records which backup option the user clicked in m_SelectedButton and
 * then closes, leaving the caller to read the result. Hard backup is the exception: it raises
 * CloseAllWindows, hides this window and runs DataBackUpWindow as a child dialog. If that child
 * dialog is not accepted, the choice dialog is shown again. The three dpl panels each open a fixed
 * web page instead of choosing anything.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    /// <summary>
    /// msgbackupwindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MsgBackupWindow : Window
    {
        /// <summary>
        /// Read by the caller after the dialog ends; it keeps CANCEL unless a button sets it.
        /// </summary>
        public RetunBackupType m_SelectedButton = RetunBackupType.CANCEL;
        public MsgBackupWindow()
        {
            this.InitializeComponent();
            // Insert code required on object creation below this point.
            btnExit.Focus();
        }

        /// <summary>
        /// Shared by every button Border. It dispatches on the element's Name, and any unmatched
        /// name simply closes the window.
        /// </summary>
        private void btn_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Border btn = sender as Border;

            switch (btn.Name)
            {
                case "btnServerBackup":
                    this.m_SelectedButton = RetunBackupType.SERVERBACKUP;
                    break;
                case "btnHardBackup":
                    this.m_SelectedButton = RetunBackupType.HARDBACKUP;
                    
                    // Subscribers are told to close their windows before the backup dialog opens.
                    // This branch returns without Close, so this window stays alive but hidden
                    // during the backup.
                    CloseAllWindows();
                    DataBackUpWindow frm = new DataBackUpWindow();
                    frm.Owner = this;
                    this.Hide();
                    frm.ShowDialog();

                    // A DialogResult of false or null brings the choice dialog back so the user
                    // can pick again.
                    if (frm.DialogResult != true )
                    {
                        this.ShowDialog();
                    }
                    
                    return;
                case "btnExit":
                    m_SelectedButton = RetunBackupType.EXIT;
                    break;
                case "btnCancel":
                    m_SelectedButton = RetunBackupType.CANCEL;
                    break;
                default:
                    break;
            }
            this.Close();
        }

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Escape and Return close without touching m_SelectedButton, so the caller sees
            // whatever value was last set.
            if (e.Key == System.Windows.Input.Key.Escape || e.Key == System.Windows.Input.Key.Return)
            {
                this.Close();
            }
        }
        public delegate void CLOSEALLWINDOWS();
        public event CLOSEALLWINDOWS CloseAllWindows;

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// These panel handlers hand a fixed web address to the shell, which opens it in the
        /// default handler.
        /// </summary>
        private void dplLeft_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            System.Diagnostics.Process.Start("https://vendor.example/html/millennium/smart_main.php");
        }

        private void dplRight_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            System.Diagnostics.Process.Start("http://shop.example/");
        }

        private void dplMiddle_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            System.Diagnostics.Process.Start("https://vendor.example/html/millennium/order_main.php");
        }
    }
}
