/*
 * Lets the user pick a server folder, map it to a free drive letter through net.exe, and store
 * both in application settings that take effect after a restart. On load, the stored path and
 * drive fill the text boxes, and the constructor's type value picks which of two panels is shown.
 * Choosing a folder clears the drive field and enables the auto-map button. A successful mapping
 * fills the drive field and disables that button again. Saving writes the fields to Settings, or
 * clears them and switches to local-database mode when both are empty; a separate button resets
 * the stored registration values.
 */
using System;
using System.Windows;
using System.Windows.Input;

using MjLib;
using J3Main.Modules;
using J3Main.Properties;


namespace J3Main
{
    /// <summary>
    /// NetWorkMsgWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class NetWorkMsgWindow : Window
    {
        private bool bChangeSetting = false;
        /// <summary>
        /// Panel selector from the constructor: 0 shows stp1, and any other value shows stp2.
        /// </summary>
        private int m_iType;     

        public NetWorkMsgWindow(int _iType)
        {
            InitializeComponent();
            m_iType = _iType;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.txtPath.Text = Settings.Default.DB_NetworkPath;
            this.txtDrivePath.Text = Settings.Default.DB_NetworkDrive;
            this.lblDrive.Content = Settings.Default.DB_NetworkDrive + ": 드라이버를 찾을 수 없습니다.";

            if (this.m_iType == 0)
            {
                this.stp1.Visibility = Visibility.Visible;
                this.stp2.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.stp1.Visibility = Visibility.Collapsed;
                this.stp2.Visibility = Visibility.Visible;
            }
        }

        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            string sDir = string.Empty;
            try
            {
                System.Windows.Forms.FolderBrowserDialog f = new System.Windows.Forms.FolderBrowserDialog();

                f.Description = "서버 경로 설정(서버내『천년경영3』폴더를 선택하세요.)";
                f.ShowNewFolderButton = false;
                f.ShowDialog();

                // The ShowDialog result is not checked, so an empty SelectedPath is what keeps a
                // cancelled dialog from changing the fields.
                if (f.SelectedPath != string.Empty)
                {
                    sDir = f.SelectedPath;

                    this.txtPath.Text = sDir;
                    // A new server path makes any earlier mapping stale, so the drive field is
                    // cleared and auto-mapping is allowed again.
                    this.txtDrivePath.Text = "";

                    this.btnAutoNTDrv.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message, "");
            }
        }

        private void btnAutoNTDrv_Click(object sender, RoutedEventArgs e)
        {
            string sDrive = string.Empty;
            if (this.txtPath.Text == "")
            {
                MsgBox.ShowInformation(this, "서버경로를 먼저 입력하세요", "");
                this.txtPath.Focus();
                return;
            }

            // The path is checked here so that a missing folder gets a clear message before
            // net.exe is ever started.
            if (!System.IO.Directory.Exists(this.txtPath.Text))
            {
                MsgBox.ShowInformation(this, "서버경로가 존재하지 않습니다. 다시 입력하세요.", "");
                this.txtPath.Focus();
                return;
            }

            sDrive = FreeDrive(this.txtPath.Text, string.Empty, "", false);
            // A non-empty result such as "H:" counts as success; an empty string means net.exe
            // printed nothing.
            if (sDrive != "")
            {
                MsgBox.ShowInformation(this, sDrive + "￦ 드라이브로 네트워크 드라이브 연결이 되었습니다.", "");
                this.txtDrivePath.Text = sDrive;
                this.btnAutoNTDrv.IsEnabled = false;
                bChangeSetting = true;
            }
            else
            {
                MsgBox.ShowInformation(this, "드라이브로 네트워크 드라이브 연결을 실패하였습니다.", "");
            }
        }

        /// <summary>
        /// Only an empty drv triggers a mapping; myPwd and bRemove are not read.
        /// </summary>
        private string FreeDrive(string myshareName, string myPwd, string drv = "", bool bRemove = false)
        {
            string sTest = string.Empty;
            int defaultDrv;
            System.IO.DriveInfo[] si = System.IO.DriveInfo.GetDrives();
            char iFree;

            if (drv == string.Empty)
            {
                // The loop increments before testing, so the first candidate is 7 + 97 = 104, 'h',
                // drive H. It then tries I, J and so on until DriveInfo reports NoRootDirectory,
                // meaning the letter has no volume.
                defaultDrv = 6;
                do
                {
                    defaultDrv++;
                    iFree = System.Convert.ToChar(defaultDrv + 97);
                    sTest = iFree.ToString().ToUpper();
                } while (new System.IO.DriveInfo(sTest).DriveType != System.IO.DriveType.NoRootDirectory);

                // Quotes are stripped from the share and the whole path is re-quoted, giving for
                // example: use H: "\\server\share".
                string myCommand = "use " + sTest + ": \"" + myshareName.Replace("\"", "") + "\"";

                System.Diagnostics.Process p = new System.Diagnostics.Process();
                System.Diagnostics.ProcessStartInfo pInfo = new System.Diagnostics.ProcessStartInfo();
                pInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                // Redirecting output requires UseShellExecute to be false; the captured text is
                // the only signal of success.
                pInfo.RedirectStandardOutput = true;
                pInfo.UseShellExecute = false;
                pInfo.FileName = "net.exe";
                pInfo.Arguments = myCommand;
                p.StartInfo = pInfo;
                System.Diagnostics.Process proes = System.Diagnostics.Process.Start(pInfo);

                string responce = string.Empty;
                string temp;
                // Reads until end of stream, keeping the last non-empty line, which is net.exe's
                // final status line.
                do
                {
                    temp = proes.StandardOutput.ReadLine();
                    if (temp != null && temp != string.Empty)
                    {
                        responce = temp;
                    }
                } while (temp != null);


                // The success text is net.exe's Korean completion message. Any other non-empty
                // text is shown to the user, yet the letter is still returned; only empty output
                // returns an empty string.
                if (responce != null && responce == "명령을 잘 실행했습니다.")
                { }
                else if (responce == "")
                    return string.Empty;
                else
                    System.Windows.MessageBox.Show(responce);
            }
            // When drv is non-empty, sTest stays empty, so the result is just ":".
            return sTest + ":";
        }


        private void btnNetInit_Click(object sender, RoutedEventArgs e)
        {
            this.txtPath.Text = "";
            this.txtDrivePath.Text = "";
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            string sMsg = string.Empty;
            // Either field being non-empty is enough to save network mode (type 1).
            if (this.txtPath.Text != "" || this.txtDrivePath.Text != "")
            {
                Settings.Default.DB_NetworkSvType = 1;
                Settings.Default.DB_NetworkPath = this.txtPath.Text;
                Settings.Default.DB_NetworkDrive = this.txtDrivePath.Text;
            }
            else
            {
                Settings.Default.DB_NetworkSvType = 0;
                Settings.Default.DB_NetworkPath = string.Empty;
                Settings.Default.DB_NetworkDrive = string.Empty;
                sMsg = "네트워크 연결경로가 없기때문에\n현 컴퓨터의 DB로 연결됩니다.\n\n";
            }

            Settings.Default.Save();
            MsgBox.ShowInformation(this, "설정이 저장되었습니다.\n\n" + sMsg + "프로그램을 다시 시작해야 정상적으로 적용됩니다.\n\n프로그램을 다시 시작하여 주십시오.", "");

            // Setting DialogResult closes the window and reports true to a ShowDialog caller.
            this.DialogResult = true;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnArticleInit_Click(object sender, RoutedEventArgs e)
        {
            // Clears the serial number and registration flag and persists them at once.
            Settings.Default.Serialnum = "";
            Settings.Default.BRegistration = "0";
            Settings.Default.Save();

            MsgBox.ShowInformation(this, "정품등록이 초기화 되었습니다.", "");
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifiers acts as the save button; marking the event handled stops the
            // key from reaching the focused control.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
            }
        }
    }
}
