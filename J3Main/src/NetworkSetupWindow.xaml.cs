/*
 * Edits this PC's network mode: with optCSType1 the program uses a local DBS folder under its own
 * directory, and with optCSType2 it uses a shared server folder mapped to a network drive letter.
 * InitControls loads the current values from GVar.ConfigPC and GVar.ConfigDB, and the radio
 * buttons and the auto-find checkbox switch which path controls are enabled. Drive mapping goes
 * through FreeDrive, which picks an unused letter and calls WNetUseConnection from mpr.dll via
 * ConnectNetworkDrive. DataSave writes the chosen settings and CSType to GVar.ConfigPC and closes
 * the window; the new values take effect only after a restart.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using System.Windows.Threading;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// NetworkSetupWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class NetworkSetupWindow : Window
    {
        /// <summary>
        /// Window and grid layout settings keyed by this class name; they are passed to the GMod
        /// helpers on load and close.
        /// </summary>
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        /// <summary>
        /// Built in the constructor and closed in Window_Closing together with this window.
        /// </summary>
        FindSetupWindow m_FindSetupWindow;

        public NetworkSetupWindow()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
        }

        /// <summary>
        /// Sequential layout with Auto charset makes the struct match the Win32 NETRESOURCE layout
        /// that WNetUseConnection expects, so the field order must not change.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct NetworkResource
        {
            public uint Scope;
            public uint Type;
            public uint DisplayType;
            public uint Usage;
            public string LocalName;
            public string RemoteName;
            public string Comment;
            public string Provider;
        }
        /// <summary>
        /// Win32 call that connects a local device name to a remote share; it returns 0 on success
        /// or a Win32 error code.
        /// </summary>
        [DllImport("mpr.dll", CharSet = CharSet.Auto)]
        public static extern int WNetUseConnection(IntPtr ownerWindowHandle,
                                                [MarshalAs(UnmanagedType.Struct)] ref NetworkResource networkResource,
                                                string password, string userID, UInt32 flag,
                                                System.Text.StringBuilder accessNameStringBuilder,
                                                ref Int32 bufferSize, out UInt32 result);

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Closes the window when the common window setup in GMod fails.
            if (!InitControls())
            {
                this.Close();
                return;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            m_FindSetupWindow.Close();
        }

        /// <summary>
        /// Returns false only when GMod.WindowLoadedCommon fails. The user-limit label shows "1"
        /// when the DB config lacks that key.
        /// </summary>
        private bool InitControls()
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                return false;
            }

            txtNetwork.Text = GVar.ConfigPC.GetValue("네트워크경로");
            txtNetworkDrive.Text = GVar.ConfigPC.GetValue("네트워크드라이브");
            lblulimit.Content = GVar.ConfigDB.GetValue("네트워크허용접속수", "1");

            // NetworkSvType 0 selects optCSType1 and disables all server path controls.
            if (GVar.NetworkSvType == 0)
            {
                optCSType1.IsChecked = true;
                SetEnable(false);
            }
            else
            {
                optCSType2.IsChecked = true;
                SetEnable(true);
            }

            // An already saved drive letter disables automatic mapping until a new server path is
            // chosen in btnPath_Click.
            if (txtNetworkDrive.Text != "")
            {
                btnAutoNTDrv.IsEnabled = false;
            }

            // Toggles the height once at start, e.g. from any height other than 410 to 410.
            ThisFormHeight();

            return true;
        }


        /// <summary>
        /// Applies one enabled state to every server path control, the auto-find checkbox included.
        /// </summary>
        private void SetEnable(bool enable)
        {
            chkAutoFindSvr.IsEnabled = enable;
            txtNetwork.IsEnabled = enable;
            txtNetworkDrive.IsEnabled = enable;
            btnPath.IsEnabled = enable;
            btnAutoNTDrv.IsEnabled = enable;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            DataSave();
        }

        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            ThisFormHeight();
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Picks the server folder with the Windows Forms folder dialog. The drive letter is
        /// cleared and mapping re-enabled even when the dialog is cancelled.
        /// </summary>
        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog OurFolderBrowser = new System.Windows.Forms.FolderBrowserDialog();
            OurFolderBrowser.Description = "서버 경로 설정(서버내『천년경영』폴더를 선택하세요.)";


            if (OurFolderBrowser.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                txtNetwork.Text = OurFolderBrowser.SelectedPath;
            }
            txtNetworkDrive.Text = string.Empty;
            btnAutoNTDrv.IsEnabled = true;
        }

        /// <summary>
        /// Maps the server path to the first free drive letter; on success the letter, e.g. "h:",
        /// goes into txtNetworkDrive and the button is disabled so the path is not mapped twice.
        /// </summary>
        private void btnAutoNTDrv_Click(object sender, RoutedEventArgs e)
        {
            if (txtNetwork.Text == string.Empty)
            {
                MsgBox.ShowInformation("서버경로를 먼저 입력하세요.");
                return;
            }
            string retStr = string.Empty;
            retStr = FreeDrive(txtNetwork.Text, string.Empty, "", false);

            if (retStr != string.Empty)
            {
                MsgBox.ShowInformation(retStr + "\\ 드라이브로 네트워크 드라이브 연결이 되었습니다.");
                txtNetworkDrive.Text = retStr;
                btnAutoNTDrv.IsEnabled = false;
            }
        }

        /// <summary>
        /// Only the drv-empty case maps a drive; any other drv returns an empty string. The letter
        /// scan starts at i = 7, so 7 + 97 = 104 gives "h", and it moves on while the letter
        /// already has a root directory. Returns the letter with a colon on success, or an empty
        /// string after a message on failure.
        /// </summary>
        private string FreeDrive(string myshareName, string myPwd, string drv = "", bool bRemove = false)
        {
            int i = 0;
            string drvLetter = string.Empty;
            double result = 0;

            DriveInfo[] P_DriveInfo = DriveInfo.GetDrives();

            if (drv == string.Empty)
            {
                i = 6;
                do
                {
                    i = i + 1;
                    drvLetter = Convert.ToChar(i + 97).ToString();
                }
                while (new DriveInfo(drvLetter).DriveType != DriveType.NoRootDirectory);

                int retInt = ConnectNetworkDrive(drvLetter + ":", myshareName, "", myPwd);

                // 0 means connected; 1203 and 1326 get messages for a bad share path and for a
                // user/password mismatch, and any other code is shown as a number.
                if (retInt == 0)
                {
                    MessageBox.Show("정상 공유");
                    return drvLetter + ":";
                }
                else if (retInt == 1203)
                {
                    MessageBox.Show("result : " + result.ToString() + "\n공유 폴더 경로에 오류");
                }
                else if (retInt == 1326)
                {
                    MessageBox.Show("result : " + result.ToString() + "\n사용자/암호가 불일치");
                }
                else
                {
                    MessageBox.Show((retInt).ToString());
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Fills a disk-type NETRESOURCE (Type 1) for networkDrive and shareFolder and returns the
        /// raw WNetUseConnection result. Flags 0 set no connect options; the 64-character
        /// access-name buffer and the result flags are not read back.
        /// </summary>
        public int ConnectNetworkDrive(string networkDrive, string shareFolder, string userID, string password)
        {
            NetworkResource myResource = new NetworkResource();
            myResource.Type = 0x00000001;
            myResource.LocalName = networkDrive;
            myResource.RemoteName = shareFolder;
            myResource.Provider = null;

            uint flags = 0;
            int bufferSize = 64;
            System.Text.StringBuilder accessName = new System.Text.StringBuilder(bufferSize);
            uint resultUInt32;

            int result = WNetUseConnection(IntPtr.Zero, ref myResource, password,
                                           userID, flags, accessName, ref bufferSize, out resultUInt32);
            return result;
        }

        /// <summary>
        /// Checking auto-find clears the typed path; the checkbox itself stays enabled only while
        /// optCSType2 is selected.
        /// </summary>
        private void chkAutoFindSvr_Click(object sender, RoutedEventArgs e)
        {
            if ((bool)chkAutoFindSvr.IsChecked)
            {
                txtNetwork.Text = string.Empty;
            }

            if (((bool)optCSType1.IsChecked) || !((bool)chkAutoFindSvr.IsChecked))
            {
                SetEnable(true);
            }
            else
            {
                SetEnable(false);
            }

            if ((bool)optCSType1.IsChecked)
            {
                chkAutoFindSvr.IsEnabled = false;
            }
            else
            {
                chkAutoFindSvr.IsEnabled = true;
            }
        }

        /// <summary>
        /// Keeps auto-find in step with the path box: an empty path checks it and any text unchecks
        /// it. Text set by code also triggers this, e.g. in btnPath_Click or DataSave.
        /// </summary>
        private void txtNetwork_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtNetwork.Text == "")
            {
                chkAutoFindSvr.IsChecked = true;
            }
            else
                chkAutoFindSvr.IsChecked = false;
        }

        /// <summary>
        /// Shared by both radio buttons: the path controls are enabled only for optCSType2 with
        /// auto-find unchecked, and auto-find itself is enabled only for optCSType2.
        /// </summary>
        private void optCSType_Click(object sender, RoutedEventArgs e)
        {
            RadioButton ctrl = (RadioButton)sender;
            if ((ctrl.Name.Equals("optCSType1")) || ((bool)chkAutoFindSvr.IsChecked))
            {
                SetEnable(false);
            }
            else
            {
                SetEnable(true);
            }

            if (ctrl.Name.Equals("optCSType1"))
            {
                chkAutoFindSvr.IsEnabled = false;
            }
            else
            {
                chkAutoFindSvr.IsEnabled = true;
            }
        }

        /// <summary>
        /// In server mode the path and drive must both be filled before they are saved; in local
        /// mode the DBS folder under the program directory is stored as the DB path instead. CSType
        /// is always written, as 0 or 1 to match NetworkSvType.
        /// </summary>
        private void DataSave()
        {
            string sBasePath = System.AppDomain.CurrentDomain.BaseDirectory;


            if ((bool)optCSType2.IsChecked)
            {
                // With auto-find on or no path entered, both boxes are cleared and the path is
                // searched for; the status label and image are visible only during the search.
                if (txtNetwork.Text == string.Empty || (bool)chkAutoFindSvr.IsChecked)
                {
                    txtNetwork.Text = string.Empty;
                    txtNetworkDrive.Text = string.Empty;
                    lblStatus.Visibility = Visibility.Visible;
                    imgStatus.Visibility = Visibility.Visible;

                    this.Cursor = Cursors.Wait;
                    txtNetwork.Text = AutoFindSvrPath(sBasePath);   // 경로찾기
                    this.Cursor = Cursors.Arrow;

                    lblStatus.Visibility = Visibility.Hidden;
                    imgStatus.Visibility = Visibility.Hidden;

                    if (txtNetworkDrive.Text == string.Empty)
                    {
                        return;
                    }
                }

                // CheckEmpty names the empty field in its message and returns true, which stops
                // the save before anything is written.
                if (CheckEmpty(txtNetwork.Text, "서버경로")) return;
                if (CheckEmpty(txtNetworkDrive.Text, "네트워크드라이브")) return;

                GVar.ConfigPC.SetValue("네트워크경로", txtNetwork.Text);
                GVar.ConfigPC.SetValue("네트워크드라이브", txtNetworkDrive.Text);
            }
            else
            {
                GVar.ConfigPC.SetValue("DB경로", System.AppDomain.CurrentDomain.BaseDirectory + "DBS");
            }

            if ((bool)optCSType1.IsChecked)
            {
                GVar.NetworkSvType = 0;
            }
            else
            {
                GVar.NetworkSvType = 1;
            }
            GVar.ConfigPC.SetValue("CSType", GVar.NetworkSvType.ToString());


            MsgBox.ShowInformation("설정이 저장되었습니다.\n프로그램을 다시 시작해야 정상적으로 적용됩니다.\n프로그램을 종료 후 다시 시작하세요.");
            this.Close();
        }

        /// <summary>
        /// Returns true when txt is empty, after telling the user; an empty msg gives the generic
        /// message without a field name.
        /// </summary>
        private bool CheckEmpty(string txt, string msg)
        {
            if (txt == "")
            {
                if (msg == "")
                {
                    MsgBox.ShowInformation("필수 입력사항을 입력하지 않았습니다.", "필수입력");
                }
                else
                {
                    MsgBox.ShowInformation("[" + msg + "]은(는) 필수 입력사항을 입력하지 않았습니다.", "필수입력");
                }
                return true;
            }
            return false;
        }

        private string AutoFindSvrPath(string sName)
        {
            string gRetStr = string.Empty;
            int gLocalFound = 0;

            if (gLocalFound == 0)
            {
                MsgBox.ShowInformation("네트워크상에서 서버를 찾을 수 없습니다.\n먼저, 서버 컴퓨터의 해당 프로그램 폴더를 읽기/쓰기권한으로 공유하세요.\n\n" +
                "찾을 공유명:" + sName);
            }
            else if (gLocalFound > 1)
            {
                MsgBox.ShowInformation("네트워크상에서 서버가 2개이상 존재합니다.\n사용하지 않는 서버는 공유를 제거해 주세요.\n\n" +
                    "서버목록\n=====================================\n" +
                    gRetStr);
            }
            else
            {
                return gRetStr;
            }

            return string.Empty;
        }

        /// <summary>
        /// Switches between two heights: exactly 410 becomes 230 and any other height becomes 410;
        /// btnSetting_Click uses it to toggle the window size.
        /// </summary>
        private void ThisFormHeight()
        {
            if (this.Height == 410)
            {
                this.Height = 230;
            }
            else
            {
                this.Height = 410;
            }
        }
    }
}
