/*
 * Shows a web page inside this window and offers a shortcut to launch an external executable from
 * the application folder. The constructor loads this window's user config, which the shared GMod
 * load and close routines then use. Refresh builds a login URL from the database user and license
 * password and navigates the webOpen browser control there. It runs on load, from the refresh
 * button or F5, and from SetResult.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Input;
using System.Diagnostics;
using System.IO;
using System.Windows.Controls.Primitives;
using System.Printing;
using MjLib;
using J3Main.Modules;
using J3Main.Properties;
using MjWpfForms;
using MjWpfForms.ZipCode;

namespace J3Main
{
    /// <summary>
    /// OpenMarketLiteWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OpenMarketLiteWindow : Window
    {
        /// <summary>
        /// Per-window user config keyed by the class name. It is read once in the constructor and
        /// handed to GMod when the window loads and closes.
        /// </summary>
        private IConfigManager m_cfgForm = null;

        /// <summary>
        /// Public entry point for other code to reload the page. It does the same thing as the
        /// refresh button.
        /// </summary>
        public void SetResult()
        {
            Refresh();
        }

        public OpenMarketLiteWindow()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load routine rejects the window, it closes before any navigation
            // happens.
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            Refresh();            
        }

        private void Refresh()
        {
            string target = string.Empty;
            // Both values go through Uri.EscapeDataString, so characters such as & or spaces
            // cannot break the query string. A null value is sent as an empty parameter, for
            // example "mid=&pw=".
            target = "https://ord.example/otms/cs_login.php?mid=" + Uri.EscapeDataString(GVar.Db.DbUser ?? string.Empty) + "&pw=" + Uri.EscapeDataString(GVar.License.sLoginPass ?? string.Empty);

            webOpen.Navigate(new Uri(target));
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // Only a bare Esc or F5 is handled, and each is routed through its button so
                    // the same click handler runs.
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnClose);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (Keyboard.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnRefresh);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();        
        }
        
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }
        
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show(Properties.Resources.Str05818, Properties.Resources.Str01055);
            // Returns focus to this window after the modal message box closes.
            this.Focus();      
        }

        private void btnBrowserUp_Click(object sender, RoutedEventArgs e)
        {
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "MJBrowserUp.exe"))
            {
                try
                {
                    if (MsgBox.ShowYesNo(Properties.Resources.Str05821, Properties.Resources.Str05839, true) == MessageBoxResult.Yes)
                    {
                        System.Diagnostics.Process process = new System.Diagnostics.Process();
                        process.StartInfo.UseShellExecute = true;
                        process.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "MJBrowserUp.exe";
                        process.StartInfo.WorkingDirectory = Environment.CurrentDirectory;
                        // With UseShellExecute set, the "runas" verb asks Windows for elevation.
                        // If the user declines, Start throws, and the catch below shows the
                        // message while the main window stays open.
                        process.StartInfo.Verb = "runas";
                        process.StartInfo.Arguments = "Jego3CS";

                        // Once the process starts, the owner must be a MainWindow. The code sets
                        // its force-exit flag, runs its closing routine, and closes it, which
                        // shuts down the application.
                        process.Start();

                        ((MainWindow)this.Owner).m_isForceExit = true;
                        ((MainWindow)this.Owner).DoWindowClosing();
                        ((MainWindow)this.Owner).Close();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message.ToString());
                }

            }
            else
            {
                // Shown when the executable is not in the application's base directory.
                MessageBox.Show(Properties.Resources.Str05865, Properties.Resources.Str01055);
            }
        }
    }
}
