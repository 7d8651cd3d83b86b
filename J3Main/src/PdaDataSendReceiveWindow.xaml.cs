/*
 * Moves data between this desktop program and a connected Windows CE handheld over RAPI. On load,
 * the window creates the PDA_WORK folders, restores saved options and checks the registry for .NET
 * Framework 3.5 and SQL Server Compact 3.5. If either is missing, sending is blocked. Sending
 * builds a fresh local dbMain.sdf through CreateSdfTables and InsertSdfData, backs up the device's
 * current copy, then pushes the new file to the path of the registered device. The shared rapi
 * object is connected and disconnected around each device operation, and AddLog records every step
 * both in the on-screen list and in a dated log file.
 */
#region using directives

using DevExpress.Xpf.Grid;

using Microsoft.Win32;

using MjLib;
using MjLib.DB;

using MjWpfControls;
using MjWpfForms;

using OpenNETCF.Desktop.Communication;

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Speech.Recognition;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;

using Application = System.Windows.Forms.Application;
using CheckBox = System.Windows.Controls.CheckBox;
using Control = System.Windows.Controls.Control;
using Cursors = System.Windows.Input.Cursors;
using DataUpdater = System.Data.Common.DataAdapter;
using MessageBox = System.Windows.MessageBox;
using RadioButton = System.Windows.Controls.RadioButton;
using TextBox = System.Windows.Controls.TextBox;

#endregion

namespace J3Main
{
    public partial class PdaDataSendReceiveWindow
    {
        /// <summary>uCmd of CeGetWindow (the Win32 GetWindow relations).</summary>
        internal enum GetWindow_Cmd : uint { GW_HWNDFIRST = 0, GW_HWNDLAST = 1, GW_HWNDNEXT = 2, GW_HWNDPREV = 3, GW_OWNER = 4, GW_CHILD = 5 }

        /// <summary>
        /// Runs GetWindow against the connected device rather than the desktop, so TaskIsRunning
        /// can walk the device's top-level windows.
        /// </summary>
        [DllImport("rapi.dll", EntryPoint = "CeGetWindow", SetLastError = true)]
        internal static extern IntPtr CeGetWindow(IntPtr hWnd, GetWindow_Cmd uCmd);

        /// <summary>
        /// Copies at most nMaxCount characters of a device window's title into name; TaskIsRunning
        /// passes a buffer with a capacity of 255.
        /// </summary>
        [DllImport("rapi.dll", EntryPoint = "CeGetWindowText", SetLastError = true, CharSet = CharSet.Unicode)]
        internal static extern int CeGetWindowText(IntPtr hWnd, StringBuilder name, int nMaxCount);

        /// <summary>
        /// Loads and saves option controls through m_cfgForm; InitControls creates it, so
        /// LoadSettings has to run after that.
        /// </summary>
        OptionWindowHelper m_helper;
        private MjLib.IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        DataTable m_dtTable;

        private RadioButton[] customerSend;
        private RadioButton[] productClass;

        private enum PDA_LOG_TYPE { NORMAL, RECEIVE, SEND, ROLL_BACK };
        private PDA_LOG_TYPE pda_logType;
        private const string CUSTOMERS_TABLE_NAME = "customers";

        /// <summary>
        /// One RAPI session object shared by every device operation. It stays null if construction
        /// failed in Window_Loaded, and RapiConnect then reports the failure instead of connecting.
        /// </summary>
        private OpenNETCF.Desktop.Communication.RAPI rapi;
        /// <summary>
        /// Both flags are set only by GetVersionFromRegistry, and SendToPda requires both to be
        /// true before it does anything with the device.
        /// </summary>
        bool lblNetFramework3Install = false;
        bool lblSqlCEInstall = false;
        WaitDialog waitWin = null;
        DbSqlCe dbCE = new DbSqlCe();
        private DbObject.CustomersTable m_CustomersDt = new DbObject.CustomersTable(GVar.Db);
        private DataTable m_CustomersTable;
        private DbObject.ProductTable m_ProductDt = new DbObject.ProductTable(GVar.Db);
        private DataTable m_ProductTable;
        private String MST_TABLE_NAME_SaleOrder = "SaleOrderMst";
        private String DET_TABLE_NAME_SaleOrder = "SaleOrderDet";
        private DbObject.SaleOrderMstTable m_SaleOrderMstDt = new DbObject.SaleOrderMstTable(GVar.Db, BizMode.SALE);
        private DbObject.SaleOrderDetTable m_SaleOrderDetDt = new DbObject.SaleOrderDetTable(GVar.Db, BizMode.SALE);
        private DataTable m_SaleOrderMstTable;
        private DataTable m_SaleOrderDetTable;
        private DataRow m_SaleOrderMstRow;
        private String MST_TABLE_NAME_Sale = "SaleMst";
        private String DET_TABLE_NAME_Sale = "SaleDet";
        private DbObject.SaleMstTable m_SaleMstDt = new DbObject.SaleMstTable(GVar.Db, BizMode.SALE);
        private DbObject.SaleDetTable m_SaleDetDt = new DbObject.SaleDetTable(GVar.Db, BizMode.SALE);
        private DataTable m_SaleMstTable;
        private DataTable m_SaleDetTable;
        private DataRow m_SaleMstRow;
        private DbObject.RecvPayTable m_RecvPayDt = new DbObject.RecvPayTable(GVar.Db);
        private DataTable m_RecvPayTable;
        /// <summary>
        /// Working folders under the program's start-up directory; InitControls creates each one
        /// that does not exist yet.
        /// </summary>
        private string pda_workPath = Application.StartupPath + "\\PDA_WORK";
        private string pda_LogsPath = Application.StartupPath + "\\PDA_WORK\\Logs";
        private string pda_RollbackPath = Application.StartupPath + "\\PDA_WORK\\Rollback";
        private string pcSdfFile = string.Empty;
        /// <summary>
        /// Default device-side target. SendToPda overwrites this and pdaSdfDirectory with paths
        /// built from the registered device path before any transfer.
        /// </summary>
        private string pdaSdfFile = "\\Program Files\\MJPDAL3\\DBS\\dbMain.sdf";
        private string pdaSdfDirectory = "\\Program Files\\MJPDAL3\\DBS";

        private DbObject.StockMoveTable m_StockMoveDt = new DbObject.StockMoveTable(GVar.Db);
        private DataTable m_StockMoveTable;
        private DbObject.StockCheckTable m_StockCheckDt = new DbObject.StockCheckTable(GVar.Db);
        private DataTable m_StockCheckTable;

        string m_sPDA_Ver = string.Empty;
        string sPath = Application.StartupPath + "\\PDA_WORK\\WhoDevice.txt";

        private string m_sFileNameRollback = string.Empty;
        private string m_sFileNameLog = string.Empty;
        string appPath = Application.StartupPath;
        private string mDeviePath = string.Empty;

        private int input_type = 20;
        string result = string.Empty;

        public PdaDataSendReceiveWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The order matters: common window setup, then InitControls for folders, configuration and
        /// options, then the grid style that needs m_cfgGrid, and only then the RAPI object. If
        /// RAPI cannot be created, the user is warned but the window stays open with rapi still
        /// null.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }
            if (!InitControls())
            {
                Close();
                return;
            }

            InitSpread();

            try
            {
                rapi = new OpenNETCF.Desktop.Communication.RAPI();
            }
            catch
            {
                MsgBox.ShowExclamation(Properties.Resources.Str04624);
                return;
            }
        }

        /// <summary>
        /// Returns true on every path that completes; exceptions from creating directories or
        /// loading configuration propagate to Window_Loaded.
        /// </summary>
        private bool InitControls()
        {
            if (!System.IO.Directory.Exists(pda_workPath))
            {
                System.IO.Directory.CreateDirectory(pda_workPath);
            }
            if (!System.IO.Directory.Exists(pda_LogsPath))
            {
                System.IO.Directory.CreateDirectory(pda_LogsPath);
            }
            if (!System.IO.Directory.Exists(pda_RollbackPath))
            {
                System.IO.Directory.CreateDirectory(pda_RollbackPath);
            }

            // form 설정 관리자
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            // The grid configuration is looked up by the form configuration's ID, so m_cfgForm
            // must be loaded first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_helper = new OptionWindowHelper(m_cfgForm);

            GetVersionFromRegistry();
            // Opens the fourth tab when either prerequisite is missing, the same tab SendToPda
            // switches to in that case.
            if (!lblNetFramework3Install || !lblSqlCEInstall)
            {
                tabMain.SelectedIndex = 3;
            }

            LoadSettings();

            // Gives the rollback button a fixed, fully opaque light beige background.
            btnRollback.Background = new SolidColorBrush(Color.FromArgb(0xFF, 0xFA, 0xEB, 0xD7));
            return true;
        }

        private void InitSpread()
        {
            // Applies the shared grid style in multi-select mode, with layout kept in m_cfgGrid
            // and saved again on closing.
            dataGrid_Before.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.MULTI_SELECT);
        }

        /// <summary>
        /// Restores each option control from the saved user settings, then adjusts which controls
        /// are enabled where an option depends on another option or on the user's rights.
        /// </summary>
        private void LoadSettings()
        {
            ////////////////////
            // 옵션            
            ////////////////////
            // 거래처별상품            
            m_helper.LoadSettingCheckBox(chkCustPro, "PDA자료송수신_거래처별상품", false, null);
            // 거래처명약칭           
            m_helper.LoadSettingCheckBox(chkCompalias, "PDA자료송수신_거래처명약칭", false, null);
            // 매입가보기
            if (GVar.Auth.IsShowBuyPrice)
            {
                // The saved buy-price setting is loaded only for users allowed to see buy prices;
                // for others the box is disabled and its saved value is never read.
                chkBuyPriceHide.IsEnabled = true;
                m_helper.LoadSettingCheckBox(chkBuyPriceHide, "PDA자료송수신_매입가보기", false, null);
            }
            else
            {
                chkBuyPriceHide.IsEnabled = false;
            }
            // 단가변경
            chkPriceChange.IsEnabled = GVar.LoginUser.IsAdmin;
            // Read from the shared ConfigDB rather than the per-user settings. Only the exact
            // string "True" checks the box, so "true" or any other value leaves it unchecked. Only
            // an administrator can change it.
            chkPriceChange.IsChecked = (GVar.ConfigDB.GetValue("PDA단가수정가능", "false") == "True");
            // 거래처전송방법            
            customerSend = new RadioButton[] { optCusSendAll, optCusSendCharge, optCusSendSelf };
            // Selects one of the three customer-send radio buttons from the saved value,
            // defaulting to "All"; only the self-select choice enables the customer picker button.
            m_helper.LoadSettingRadioButton(customerSend, "PDA자료송수신_거래처전송방법", "All", null);
            if (optCusSendSelf.IsChecked == true)
            {
                btnCust.IsEnabled = true;
            }
            // 소분류별할인
            m_helper.LoadSettingCheckBox(chkPclsDC, "PDA자료송수신_소분류별할인", false, null);
            // 상품분류전송방법
            productClass = new RadioButton[] { optAll, optSelf };
            // Same pattern for the product-category choice: default "All", and the category picker
            // button is enabled only when the self-select option is restored.
            m_helper.LoadSettingRadioButton(productClass, "PDA자료송수신_상품분류전송방법", "All", null);
            if (optSelf.IsChecked == true)
            {
                btnCategory.IsEnabled = true;
            }

            // 사업장전송      
            m_helper.LoadSettingCheckBox(chkAllOffice, "PDA자료송수신_전체사업장전송", false, null);
            // 특별단가 지정 숨김 설정
            if (GVar.ConfigDB.GetValue("기능제한_특별단가지정", "0") == "0" || GVar.LoginUser.UserID.ToLower() == "admin") { chkProcessSpecial.Visibility = Visibility.Visible; chkSpecial.Visibility = Visibility.Visible; }
            else { chkProcessSpecial.Visibility = Visibility.Hidden; chkSpecial.Visibility = Visibility.Hidden; }
            // 특별단가적용
            m_helper.LoadSettingCheckBox(chkProcessSpecial, "PDA자료송수신_특별단가적용", false, null);
            // 특별단가0적용
            m_helper.LoadSettingCheckBox(chkSpecial, "PDA자료송수신_특별단가0적용", false, null);
            // Keeps the zero special-price option tied to the special-price option. When the
            // parent is off, the child is unchecked as well as disabled, so a saved value cannot
            // stay in effect on its own.
            if (chkProcessSpecial.IsChecked == true)
            { // "특별단가적용"에 체크되어 있으면
                chkSpecial.IsEnabled = true; // "특별단가0적용" 활성화
            }
            else
            { // "특별단가적용"에 체크되어 있지 않으면
                chkSpecial.IsEnabled = false; // "특별단가0적용" 비활성화
                chkSpecial.IsChecked = false;
            }
            ////////////////////
            // 실사             
            ////////////////////
            // 실사 실사자료            
            m_helper.LoadSettingComboBoxIndex(cmbSilsa, "PDA자료송수신_실사자료", "0", null);

            ////////////////////
            // 버전정보            
            ////////////////////
            lblPdaLastdtExp.Content = Properties.Resources.Str00839 + " " + GVar.ConfigDB.GetValue("PdaLastdtExp_" + GVar.LoginUser.UserCode.ToString(), string.Empty);
            // Both last-transfer labels read per-user keys, PdaLastdtExp_ or PdaLastdtImp_
            // followed by the user code; SendToPda writes the export key after a successful
            // transfer.
            lblPdaLastdtImp.Content = Properties.Resources.Str00839 + " " + GVar.ConfigDB.GetValue("PdaLastdtImp_" + GVar.LoginUser.UserCode.ToString(), string.Empty);
            lblPcUser.Content = GVar.LoginUser.UserID.ToString() + "(" + GVar.LoginUser.UserName + ")";
        }

        /// <summary>
        /// Saves the window and grid layout, then ends any open device session so RAPI is not left
        /// connected after the window goes away.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid_Before.MjSaveLayout();

            if (rapi != null && rapi.Connected)
            {
                rapi.Disconnect();
            }
        }

        /// <summary>
        /// .NetFramework_v3.5, SQL Server Compact 3.5 가 설치 되었는지 Registry를 조회해서 확인한다
        /// </summary>
        private void GetVersionFromRegistry()
        {

            // OpenRemoteBaseKey with an empty machine name opens the local machine's HKLM hive.
            try
            {
                // Opens the registry key for the .NET Framework entry.
                using (RegistryKey ndpKey =
                    RegistryKey.OpenRemoteBaseKey(
                        RegistryHive.LocalMachine, "").OpenSubKey(
                        @"SOFTWARE\Microsoft\NET Framework Setup\NDP\"))
                {
                    if (ndpKey != null)
                    {
                        // Print the contents of the additional values.
                        string[] subkeyNames = ndpKey.GetSubKeyNames();
                        if (subkeyNames != null)
                        {
                            foreach (string subkeyName in subkeyNames)
                            {
                                // v4.0 같은 형식으로 이름이 출력된다.
                                if (subkeyName.StartsWith("v"))
                                {
                                    RegistryKey subkey = ndpKey.OpenSubKey(subkeyName);
                                    // A Version value such as "3.5.x" gives "3.5" from its first
                                    // three characters; a value of two characters or fewer leaves
                                    // majorVersion empty, so it can never match.
                                    string vesion = (string)subkey.GetValue("Version", "");

                                    string majorVersion = string.Empty;
                                    if (vesion.Length > 2)
                                        majorVersion = vesion.Substring(0, 3);

                                    string servicePackLevel = subkey.GetValue("SP", "").ToString();
                                    string install = subkey.GetValue("Install", "").ToString();
                                    if (install == "")
                                    {
                                        Console.WriteLine(subkeyName + "  " + vesion);
                                    }
                                    else if (servicePackLevel != "" && install == "1")
                                    {
                                        Console.WriteLine(subkeyName + "  " + vesion + "  " + "SP" + servicePackLevel);
                                        // A version key counts as installed only when it has a
                                        // non-empty SP value and Install equals "1"; keys without
                                        // an Install value are only written to the console.
                                        if (majorVersion == "3.5")
                                        {
                                            lblNetFramework3.Content = Properties.Resources.Str04629;
                                            lblNetFramework3.Tag = "Y";
                                            lblNetFramework3Install = true;
                                        }

                                    }
                                }
                            }
                        }
                    }
                }

                // Opens the registry key for the SQL Server Compact entry.
                using (RegistryKey ndpKey =
                    RegistryKey.OpenRemoteBaseKey(
                        RegistryHive.LocalMachine, "").OpenSubKey(
                        @"SOFTWARE\Microsoft\Microsoft SQL Server Compact Edition\v3.5\"))
                {
                    // Returning here leaves lblSqlCEInstall false, so sending stays blocked.
                    if (ndpKey == null) return;

                    // Print the contents of the additional values.
                    string[] subkeyNames = ndpKey.GetSubKeyNames();
                    if (subkeyNames == null) return;

                    // Any subkey under the v3.5 key marks SQL Server Compact as installed. With no
                    // subkeys, the loop body never runs and the flag stays false.
                    foreach (string subkeyName in subkeyNames)
                    {
                        lblSqlCE.Content = Properties.Resources.Str04629;
                        lblSqlCE.Tag = "Y";
                        lblSqlCEInstall = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // A registry error is reported, and both flags keep whatever values were set
                // before the failure.
                GMod.ExceptionCommon(ex);
            }
        }
        /// <summary>
        /// Starts at the device desktop's first child, jumps to the last sibling and walks backward
        /// with GW_HWNDPREV, comparing each title exactly with windowName. On a match it logs and
        /// warns, then returns true so the caller stops. It returns false when the walk ends or
        /// when any RAPI call throws.
        /// </summary>
        public bool TaskIsRunning(string windowName, string sendOrReceive)
        {
            try
            {
                IntPtr hWnd = CeGetWindow(IntPtr.Zero, GetWindow_Cmd.GW_CHILD);
                hWnd = CeGetWindow(hWnd, GetWindow_Cmd.GW_HWNDLAST);

                List<string> ls = new List<string>();

                while (hWnd != IntPtr.Zero)
                {
                    StringBuilder buf = new StringBuilder(255);
                    // Titles longer than the buffer are cut off, so a window whose title exceeds
                    // 255 characters cannot match.
                    CeGetWindowText(hWnd, buf, 255);

                    ls.Add(buf.ToString());

                    if (buf.ToString() == windowName)
                    {
                        AddLog("(" + sendOrReceive + Properties.Resources.Str04634);
                        MsgBox.ShowExclamation(Properties.Resources.Str04636);
                        return true;
                    }

                    hWnd = CeGetWindow(hWnd, GetWindow_Cmd.GW_HWNDPREV);
                }

                return false;
            }
            catch
            {
                // opennetcf 예외 처리 해준다.
                return false;
            }
        }

        /// <summary>
        /// Opens its own device session, deletes any existing RemoteFile, creates pdaSdfDirectory
        /// if needed and copies LocalFile over with overwrite on, then disconnects. It returns
        /// false if no connection is made. Only RAPIException is caught here; other exceptions
        /// reach SendToPda.
        /// </summary>
        private bool DataToTermial(String LocalFile, String RemoteFile)
        {
            try
            {
                if (!rapi.Connected) rapi.Disconnect();
                rapi.Connect(true, 100);

                if (!rapi.Connected)
                {
                    return false;
                }

                if (rapi.DeviceFileExists(@RemoteFile))
                {
                    rapi.DeleteDeviceFile(@RemoteFile);
                }

                // The folder checked is pdaSdfDirectory, not one taken from RemoteFile, so
                // RemoteFile is expected to lie inside it, as SendToPda arranges.
                if (!rapi.DeviceFileExists(pdaSdfDirectory))
                {
                    rapi.CreateDeviceDirectory(pdaSdfDirectory);
                }

                rapi.CopyFileToDevice(LocalFile, RemoteFile, true);

                rapi.Disconnect();

                return true;
            }
            catch (OpenNETCF.Desktop.Communication.RAPIException ex)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str04632 + "\n" + ex.Message);
                rapi.Disconnect();
                return false;
            }
        }

        /// <summary>
        /// Copies RemoteFile from the device to LocalFile with overwrite on. It returns false and
        /// disconnects when the connection fails, when the remote file does not exist, or when
        /// anything throws.
        /// </summary>
        private bool DataFromTerminal(String LocalFile, String RemoteFile)
        {
            try
            {
                if (!rapi.Connected) rapi.Disconnect();
                rapi.Connect(true);

                if (!rapi.Connected)
                {
                    return false;
                }

                if (rapi.DeviceFileExists(@RemoteFile))
                {
                    rapi.CopyFileFromDevice(LocalFile, RemoteFile, true);
                    rapi.Disconnect();
                    return true;
                }
                else
                {
                    rapi.Disconnect();
                    return false;
                }
            }
            catch (Exception)
            {
                rapi.Disconnect();
                return false;
            }
        }

        private void btnSend_Click(object sender, RoutedEventArgs e)
        {
            SendToPda();
        }

        private void btnReceive_Click(object sender, RoutedEventArgs e)
        {
            ReceivePDA();
        }

        private void btnRegist_Click(object sender, RoutedEventArgs e)
        {
            // The registration window is handed the session that RapiConnect has just connected.
            if (!RapiConnect()) return;
            PdaRegistWindow window = new PdaRegistWindow(rapi);
            window.Owner = this;
            window.ShowDialog();
        }

        /// <summary>
        /// Returns true only when the RAPI object exists, a device is present and Connect does not
        /// throw. A missing device gets its own message; a null rapi or any exception falls through
        /// to the generic cannot-send message.
        /// </summary>
        private bool RapiConnect()
        {
            try
            {
                if (rapi != null)
                {
                    if (!rapi.DevicePresent)
                    {
                        MsgBox.ShowExclamation(this, Properties.Resources.Str04633, GMod.GetApplicationProductName());
                        return false;
                    }
                    else
                    {
                        // 기기가 연결되어 있는지 여부
                        if (!rapi.Connected) rapi.Disconnect();
                    }

                    rapi.Connect(true, 100);
                    return true;//전송가능
                }
            }
            catch
            {
            }

            MsgBox.ShowExclamation(this, Properties.Resources.Str04624, GMod.GetApplicationProductName());
            return false;//전송 불가
        }

        /// <summary>
        /// Tries to open the file repeatedly and reports whether it is still locked by another
        /// process. A successful open returns false at once. Each failed attempt counts as one
        /// second of waiting.
        /// </summary>
        private bool IsFileLocked(string filePath, int secondsToWait)
        {
            bool isLocked = true;
            int i = 0;

            while (isLocked && ((i < secondsToWait) || (secondsToWait == 0)))
            {
                try
                {
                    using (File.Open(filePath, FileMode.Open)) { }
                    return false;
                }
                catch (IOException e)
                {
                    // The low 16 bits of the HRESULT hold the Win32 error code; 32 is a sharing
                    // violation and 33 a lock violation. Any other IOException, such as file not
                    // found, counts as not locked and ends the loop with false.
                    var errorCode = Marshal.GetHRForException(e) & ((1 << 16) - 1);
                    isLocked = errorCode == 32 || errorCode == 33;
                    i++;

                    // With secondsToWait of 1: one failed open, a one-second wait, then i equals 1
                    // and the loop ends, returning true. With 0, the loop retries without any
                    // delay until the file opens or a different error occurs.
                    if (secondsToWait != 0)
                        new System.Threading.ManualResetEvent(false).WaitOne(1000);
                }
            }

            return isLocked;
        }

        /// <summary>
        /// Runs the whole send after a yes/no confirmation. It checks prerequisites, checks that
        /// the device application is not running, checks the connection and device registration,
        /// then builds the local database, backs up the device copy and transfers. Each handled
        /// failure after the wait dialog appears closes it and restores the arrow cursor before
        /// returning.
        /// </summary>
        private void SendToPda()
        {
            if (MsgBox.ShowYesNo(this, Properties.Resources.Str04635, Properties.Resources.Str04630, false) == MessageBoxResult.No)
            {
                return;
            }

            if (!lblNetFramework3Install || !lblSqlCEInstall)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str04627, Properties.Resources.Str03709);
                tabMain.SelectedIndex = 3;
                return;
            }
            tabMain.SelectedIndex = 0;
            pda_logType = PDA_LOG_TYPE.SEND;

            // Refuses to send while a window titled MJPDAL3 is open on the device.
            if (TaskIsRunning("MJPDAL3", Properties.Resources.Str00840)) return;

            // PDA 기기를 먼저 체크한다
            if (!RapiConnect()) return;

            // The registration window is created but never displayed here; it only supplies the
            // device path and the registration check.
            PdaRegistWindow pdaForm = new PdaRegistWindow(rapi);
            mDeviePath = pdaForm.GetDevicePath();
            if (mDeviePath == string.Empty)
            {
                AddLog(Properties.Resources.Str04631);// "등록된 기기가 없습니다.");
                return;
            }
            // For a device path of \Program Files\MJPDAL3, these yield exactly the field defaults,
            // \Program Files\MJPDAL3\DBS and \Program Files\MJPDAL3\DBS\dbMain.sdf.
            pdaSdfDirectory = mDeviePath + "\\DBS";
            pdaSdfFile = mDeviePath + "\\DBS\\dbMain.sdf";

            // 기기 등록 체크
            if (!pdaForm.CheckDeviceRegist(false))
            {
                AddLog(Properties.Resources.Str04626);
                return;
            }        

            // Built from today's date in yyyy_MM_dd form followed by _exp.log.
            m_sFileNameLog = DateTime.Now.ToString("yyyy_MM_dd") + "_exp.log";
            AddLog(Properties.Resources.Str04628 + " " + GVar.LoginUser.UserID.ToString() + "(" + GVar.LoginUser.UserName + ")");

            WaitDialog waitWin = new WaitDialog(Owner, Properties.Resources.Str04648);//PDA로 전송하는 중입니다.\n잠시만 기다려주세요

            Cursor = Cursors.Wait;//Set the busy (hourglass) cursor

            string sPath = Application.StartupPath + "\\PDA_WORK";
            if (!System.IO.Directory.Exists(sPath)) { System.IO.Directory.CreateDirectory(sPath); }
            pcSdfFile = sPath + "\\dbMain.sdf";

            // 기기 파일 전송 방식                
            DbSqlCe sdfConn = new DbSqlCe();
            AddLog(Properties.Resources.Str04649);
            // Waits up to one second for another process to release the local file before it is
            // deleted and rebuilt. If the file is still held, the send is abandoned with a message
            // naming the file.
            if (IsFileLocked(pcSdfFile, 1))
            {
                MsgBox.ShowInformation(Properties.Resources.Str04640 + pcSdfFile + "]", Properties.Resources.Str04642);// "파일이 사용 중이여서 [" + sPcSdfFile + "] 낱개파일로 별도 복사 후 전송 바랍니다.", "자료 생성 확인"
                AddLog(Properties.Resources.Str04640 + pcSdfFile + "]");
                waitWin.Close();
                Cursor = Cursors.Arrow;//Set the normal cursor
                return;
            }

            // The previous local database is removed so CreateDB starts from an empty file on
            // every send.
            if (File.Exists(pcSdfFile)) { File.Delete(pcSdfFile); }

            // Create DB File
            sdfConn.CreateDB(pcSdfFile, true);

            // Create Tables
            AddLog(Properties.Resources.Str04637);
            if (!CreateSdfTables())
            {
                AddLog(Properties.Resources.Str04641);
                waitWin.Close();
                Cursor = Cursors.Arrow;//Set the normal cursor
                return;
            }

            // Insert Sdf Data
            AddLog(Properties.Resources.Str04638);
            // An error while inserting data stops the send after showing the raw exception
            // message; the local file is left as it was when the error occurred.
            try
            {
                InsertSdfData();
            }
            catch (Exception ex)
            {
                waitWin.Close();
                Cursor = Cursors.Arrow;//Set the normal cursor
                MessageBox.Show(ex.Message.ToString());
                AddLog(Properties.Resources.Str04639);
                return;
            }

            // Backup SDF file
            AddLog(Properties.Resources.Str04643);
            // Copies the device's current dbMain.sdf into PDA_WORK\Backup_PC2PDA before it is
            // overwritten. The send continues whether or not the backup succeeds.
            BackupSDFfile();

            AddLog(Properties.Resources.Str04644);
            if (DataToTermial(pcSdfFile, pdaSdfFile))
            {
                waitWin.Close();
                Cursor = Cursors.Arrow;//Set the normal cursor
                AddLog(Properties.Resources.Str04645);
                MsgBox.ShowInformation(this, Properties.Resources.Str04646, Properties.Resources.Str04647);

                // The transfer time is stored under the per-user PdaLastdtExp_ key so LoadSettings
                // can show it the next time the window opens.
                string sData = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                lblPdaLastdtExp.Content = Properties.Resources.Str00839 + " " + sData;
                GVar.ConfigDB.SetValue("PdaLastdtExp_" + GVar.LoginUser.UserCode.ToString(), sData);
            }
            else
            {
                waitWin.Close();
                Cursor = Cursors.Arrow;//Set the normal cursor
                AddLog(Properties.Resources.Str04651);
            }
        }

        /// <summary>
        /// Prefixes the entry with the current time, shows it in the list and appends it to a daily
        /// file under PDA_WORK\Logs, named from the date and a log-type suffix. Once the list
        /// passes 3000 entries it is cleared, so the on-screen history stays bounded while the file
        /// keeps every line.
        /// </summary>
        private void AddLog(string logText)
        {
            logText = DateTime.Now.ToString("HH:mm:ss ") + logText;
            if (lstAddonNew.Items.Count > 3000) { lstAddonNew.Items.Clear(); }
            UpdateListboxUtil.AddListboxItem(lstAddonNew, logText);
            string LOG_PATH = Application.StartupPath + "\\PDA_WORK\\Logs\\";
            if (!System.IO.Directory.Exists(LOG_PATH)) { System.IO.Directory.CreateDirectory(LOG_PATH); }

            pda_logType = PDA_LOG_TYPE.SEND;

            string extStr = "_normal.log";
            if (pda_logType == PDA_LOG_TYPE.NORMAL) { extStr = "_normal.log"; }
            else if (pda_logType == PDA_LOG_TYPE.RECEIVE) { extStr = "_receive.log"; }
            else if (pda_logType == PDA_LOG_TYPE.SEND) { extStr = "_send.log"; }
            else if (pda_logType == PDA_LOG_TYPE.ROLL_BACK) { extStr = "_rollback.log"; }
            File.AppendAllText(LOG_PATH + "\\" + DateTime.Now.ToString("yyyy_MM_dd") + extStr, logText + Environment.NewLine);
            // Keeps the newest entry in view after each addition.
            lstAddonNew.ScrollIntoView(lstAddonNew.Items[lstAddonNew.Items.Count - 1]);
        }

        /// <summary>
        /// Makes sure PDA_WORK\Backup_PC2PDA exists, then opens a device session through
        /// RapiConnect. If the device already has the target database, it copies that file to the
        /// PC and disconnects. Returns false when no session can be made or a RAPIException occurs.
        /// </summary>
        private bool BackupSDFfile()
        {
            string sPath = Application.StartupPath + "\\PDA_WORK";
            if (!System.IO.Directory.Exists(sPath)) { System.IO.Directory.CreateDirectory(sPath); }
            string sPcDir = sPath + "\\Backup_PC2PDA";
            if (!System.IO.Directory.Exists(sPcDir)) { System.IO.Directory.CreateDirectory(sPcDir); }

            try
            {
                if (!RapiConnect()) return false; ;
                if (rapi.DeviceFileExists(@pdaSdfFile))
                {
                    // The backup name carries the date and time to the second,
                    // dbMain_yyyy_MM_dd_HHmmss.sdf, so sends made at different seconds each keep
                    // their own backup instead of overwriting one file.
                    rapi.CopyFileFromDevice(sPcDir + "\\dbMain_" + DateTime.Now.ToString("yyyy_MM_dd_HHmmss") + ".sdf", @pdaSdfFile);
                }

                rapi.Disconnect();

                return true;
            }
            catch (OpenNETCF.Desktop.Communication.RAPIException ex)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str04650 + ex.Message);
                return false;
            }
        }
    }
}
