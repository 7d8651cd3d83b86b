/*
 * Code-behind for the application's main window, which sets up the session and then tears it down
 * on close. The constructor reads configuration and, when the online-order add-on and the user
 * setting both allow it, prepares desktop notifications and SMS settings. It also hooks a
 * class-wide access-key filter, loads the per-form user config `m_cfgForm` and starts a two-minute
 * timer. `Window_Loaded` relabels and shows or hides menus by add-on before `DoWindowLoaded` runs,
 * then sets `m_isFinishLoadedEvent` so tree expand and collapse states start being saved.
 * `Window_ContentRendered` starts caller-ID links, helper windows, offline-sync status polling,
 * the serial port and auto-logout after the first render, and `Window_Closing` closes the same
 * services only if `DoWindowClosing` lets the close go ahead. The two menu-visibility methods
 * combine licenses, add-on flags, authority checks and database login names, and `m_cfgForm` also
 * holds the logo path and toolbar layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Diagnostics;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using System.Drawing.Printing;
using DevExpress.Utils;
using DevExpress.XtraReports.UI;
using MjLib.DB;
using MjLib;
using MjLib.Email;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using DevExpress.Xpf.Editors;
using System.Threading;
using MjWpfForms;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.ComponentModel;

namespace J3Main
{
    /// <summary>
    /// MainWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainWindow : Window
    {
        private string m_MyIP_Local = string.Empty;

        /// <summary>
        /// Copied from user settings once, when the window is constructed. The notification service
        /// is built only when this flag and `ConfigDB.AddonOnlineOrderAlert` are both true, so
        /// changing the setting later has no effect on an open window.
        /// </summary>
        public bool g_bOrder_Alert = J3Main.Properties.Settings.Default.Order_Alert;

        /// <summary>
        /// Read from user settings once, at construction, like the alert flag above.
        /// </summary>
        public int g_iOrder_Alert_Minutes = Properties.Settings.Default.Order_Alert_Minutes;

        /// <summary>
        /// Starts at the time the window is constructed, so any idle time measured from it before
        /// the first recorded input counts from window creation.
        /// </summary>
        private DateTime m_lastInputTime = System.DateTime.Now;

        /// <summary>
        /// Builds the window and runs session setup in a fixed order: `m_configDB` is assigned
        /// before the alert block reads SMS settings through it, and `m_cfgForm` is loaded before
        /// any handler that saves tree or logo state can run.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            // Must come before the alert block, which reads the SMS keys through `m_configDB` and
            // not through `GVar.ConfigDB` directly.
            m_configDB = GVar.ConfigDB;

            //온라인주문 알림창 생성
            if (GVar.ConfigDB.AddonOnlineOrderAlert && g_bOrder_Alert)
            {
                // The service is created only inside this branch, so when the add-on or the user
                // flag is off no notification service is set up here.
                service = new DevExpress.Mvvm.UI.NotificationService();
                service.ApplicationId = "천년경영3CS 온라인주문 알림";
                // Native Windows toast notifications are used where the operating system supports
                // them, with the long predefined duration and a template of a short header plus
                // two text lines.
                service.UseWin8NotificationsIfAvailable = true;
                service.PredefinedNotificationDuration = DevExpress.Mvvm.UI.PredefinedNotificationDuration.Long;
                service.PredefinedNotificationTemplate = DevExpress.Mvvm.UI.NotificationTemplate.ShortHeaderAndTwoTextFields;

                // Windows links native toast notifications to a Start-menu shortcut that carries
                // the application ID, so the ID passed here matches `service.ApplicationId` set
                // above.
                DevExpress.Data.ShellHelper.TryCreateShortcut(service.ApplicationId, "천년경영3CS 온라인주문 알림", null);

                // The pack URI loads the alert icon from the application's own resources, not from
                // a file on disk.
                Uri iconUri = new System.Uri("pack://application:,,,/Images/alert_cs.png");
                bitmapImage = new BitmapImage(iconUri);

                // Only the stored text "1" turns SMS alerts on; a missing key falls back to "0"
                // and leaves them off.
                g_bOrder_Alert_SMSYn = m_configDB.GetValue("ON주문시SMS알림", "0") == "1";
                g_bOrder_Alert_SMSID = m_configDB.GetValue("ONSMSID", "");
                // The SMS password is stored encrypted in the DB config and is decrypted here with
                // `GVar.CRYPT_KEY`, so the field holds plain text for the rest of the session.
                g_bOrder_Alert_SMSPW = Crypto.DecryptAES128(m_configDB.GetValue("ONSMSPWD", ""), GVar.CRYPT_KEY);
                g_bOrder_Alert_SMSFROMHP = m_configDB.GetValue("ONSMS보내는휴대폰", "");

                //쓰레드로 시작
                Alert_Order_DoThread();
            }

            // Ignore all press on accesskey scope
            EventManager.RegisterClassHandler(typeof(UIElement), AccessKeyManager.AccessKeyPressedEvent, new AccessKeyPressedEventHandler(OnAccessKeyPressed));

            // The config is keyed by this class's type name, so every `MainWindow` instance shares
            // one settings set. It stores tree expansion states, the logo path and the toolbar
            // layout used further down.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);

            this.isMaximized = true;
            this.isStarted = true;

            // The "log in as another ID" menu is shown only when the current user has view-or-use
            // authority for `Other_ID_Login`; otherwise it is collapsed.
            if (GVar.Auth.CheckAuth("Other_ID_Login", AuthorityType.VIEW_OR_USE, false) == true)
            {
                this.mnuLoginOtherID.Visibility = Visibility.Visible;
            }
            else
            {
                this.mnuLoginOtherID.Visibility = Visibility.Collapsed;
            }

            // Only these two database logins trigger the `modAmaranth10` app-info call, with the
            // login user's office code.
            if (GVar.Db.DbUser == "user_a01" || GVar.Db.DbUser == "user_a02")
            {
                modAmaranth10.Instance.Amaranth10AppInfo(GVar.Db, GVar.LoginUser.OfficeCode);
            }

            // A `DispatcherTimer` ticks on the UI thread, so `gcTimer_Tick` can touch UI objects.
            // `Window_Closing` stops it and removes the handler.
            m_gcTimer = new DispatcherTimer();
            m_gcTimer.Interval = TimeSpan.FromMinutes(2);
            m_gcTimer.Tick += gcTimer_Tick;
            m_gcTimer.Start();
        }
        #region ////--- event
        /// <summary>
        /// Registered class-wide for every `UIElement`, so it must be static. An access key with no
        /// scope and no target is marked handled unless Alt is held, so a bare letter key does not
        /// fire a mnemonic while Alt+letter still does.
        /// </summary>
        private static void OnAccessKeyPressed(object sender, AccessKeyPressedEventArgs e)
        {
            if (!e.Handled && e.Scope == null && e.Target == null && ((Keyboard.Modifiers & ModifierKeys.Alt) != ModifierKeys.Alt))
            {
                e.Target = null;
                e.Handled = true;
            }
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Closes the startup splash once the main window has loaded, if it is still showing.
            if (DXSplashScreen.IsActive == true)
            {
                DXSplashScreen.Close();
            }

            // With the Allalor add-on, two menu headers are replaced. For example, `mnuStockSafe`
            // then reads as the proper-stock status menu.
            if (GVar.ConfigDB.AddonAllalor)
            {
                this.mnuStockSafe.Header = "적정 재고 보유 현황";
                this.mnuSaleOrderSave.Header = "수주(반품) 등록";
            }

            // Runs after the Allalor block, so when both add-ons are on, the Belnenor header for
            // mnuSaleOrderSave wins.
            if (GVar.ConfigDB.AddonBelnenor)
            {
                this.mnuSaleOrderSave.Header = "수주 등록 [일반]";
                this.mnuSaleOrderSave_Door.Header = "수주 등록 [문짝]";
                this.mnuSaleOrderSave_Frame.Header = "수주 등록 [문틀]";
            }

            // These menus are hidden by default and shown only for the JHService add-on, which
            // also hides the daily stock menu. Before DoWindowLoaded, whose tree menu copies the visible items.
            this.SeparatorJego.Visibility = System.Windows.Visibility.Collapsed;
            // Reset to hidden on every load so that only the JHService check below can make these
            // items visible.
            this.mnuStockTypeList.Visibility = System.Windows.Visibility.Collapsed;
            this.mnuWmsEnBloc.Visibility = Visibility.Collapsed;


            if (GVar.ConfigDB.AddonJHService)
            {
                this.SeparatorJego.Visibility = System.Windows.Visibility.Visible;
                this.mnuStockTypeList.Visibility = System.Windows.Visibility.Visible;
                this.mnuWmsEnBloc.Visibility = Visibility.Visible;
                // `mnuStockDaily` is hidden only on this path; without JHService it keeps whatever
                // visibility the XAML gives it.
                this.mnuStockDaily.Visibility = Visibility.Collapsed;
            }

            // The OCR menus follow the same pattern: hidden first, then shown only when the OCR
            // add-on is on.
            mnuOCRReport.Visibility = Visibility.Collapsed;
            mnuOCRLine.Visibility = Visibility.Collapsed;
            if (GVar.ConfigDB.AddonOCR)
            {
                mnuOCRReport.Visibility = Visibility.Visible;
                mnuOCRLine.Visibility = Visibility.Visible;
            }

            // Set before `DoWindowLoaded` so that code resolving `Application.Current.MainWindow`,
            // such as the wait dialog in `CheckOptionMenuVisibility`, gets this window.
            Application.Current.MainWindow = this;
            this.DoWindowLoaded();

            // Set only after `DoWindowLoaded` has finished. Expanded or collapsed events raised
            // while the tree is being set up return early in `SaveTreeViewItemExpanded` and are
            // not written back into `m_cfgForm`.
            this.m_isFinishLoadedEvent = true;


            // 프로그램 Log
            GMod.WriteUserLog("◈로그인(PC:" + GVar.MyPC.MyComputerName + ")");

        }

        /// <summary>
        /// Runs after the window content is first drawn, so the main window is already visible when
        /// the extra windows, caller-ID listeners, sync polling and serial port below are started.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (GVar.License.bHillsAgencyYn)
            {
                HillsConsentStatus();
            }

            if (GVar.ConfigDB.AddonMesLink)
            {
                OpenMainDb_Mes();
            }

            this.DoWindowContentRendered();

            // Device 0 enters this branch if any of the use flag, port 1 or port 2 is set. For
            // example, use = false with port 1 = 5000 still calls `CIDManager.Open`, but starts
            // neither a TCP server nor a client.
            if (Properties.Settings.Default.OpenSeeID_Device == 0)
            {
                if (Properties.Settings.Default.OpenSeeIDUse == true
                    || Properties.Settings.Default.OpenSeeIDPort1 != 0
                    || Properties.Settings.Default.OpenSeeIDPort2 != 0)
                {
                    if (Properties.Settings.Default.OpenSeeIDLink == true)
                    {
                        // An open sales ledger window is looked up by type and the `SALE` key and
                        // brought forward, so a second ledger is not opened.
                        Window ledgerWindow = ControlsUtil.GetExistWindow(typeof(CustomerLedgerInformalityWindow), BizMode.SALE.ToString());
                        if (ledgerWindow == null)
                        {
                            ledgerWindow = new CustomerLedgerInformalityWindow(BizMode.SALE, this);
                            ledgerWindow.Show();
                        }
                        else
                        {
                            ledgerWindow.Show();
                            ledgerWindow.Focus();
                        }
                    }

                    CIDManager.Open();

                    if (Properties.Settings.Default.OpenSeeIDUse == true)
                    {
                        // An `OpenSeeIDType` of 1 starts a `CIDServer`; any other value starts a
                        // `CIDClient`. Each is created only when the `CIDManager` slot is null, so
                        // a server or client that already exists is not started twice.
                        if (Properties.Settings.Default.OpenSeeIDType == 1) // Tcp
                        {
                            if (CIDManager.CID_Server == null)
                            {
                                CIDManager.CID_Server = new CIDServer();
                                CIDManager.CID_Server.Start();
                            }
                        }
                        else
                        {
                            if (CIDManager.CID_Client == null)
                            {
                                CIDManager.CID_Client = new CIDClient();
                                CIDManager.CID_Client.Start(false);
                            }
                        }
                    }
                }
            }

            // Device 1 is used only when the Centrex add-on is also on. It logs in and starts the
            // UDP receiver, whether or not the ledger window is opened.
            if (GVar.ConfigDB.AddonCID_Centrex
                && Properties.Settings.Default.OpenSeeID_Device == 1
                )
            {
                // For these two database logins the ledger window is never opened automatically,
                // even with `OpenSeeIDLink` on.
                if (GVar.Db.DbUser != "user_b01" && GVar.Db.DbUser != "user_b02" && Properties.Settings.Default.OpenSeeIDLink == true)
                {
                    Window ledgerWindow = ControlsUtil.GetExistWindow(typeof(CustomerLedgerInformalityWindow), BizMode.SALE.ToString());
                    if (ledgerWindow == null)
                    {
                        ledgerWindow = new CustomerLedgerInformalityWindow(BizMode.SALE, this);
                        ledgerWindow.Show();
                    }
                    else
                    {
                        ledgerWindow.Show();
                        ledgerWindow.Focus();
                    }
                }

                CentrexLogin();
                ReceiverUDP();
            }

            // Device 2 needs the DCS add-on. After login, the three listed logins get the UDP
            // receiver but no ledger window; every other login gets the ledger window but no
            // receiver.
            if (GVar.ConfigDB.AddonCID_DCS && Properties.Settings.Default.OpenSeeID_Device == 2)
            {
                DCSLogin();

                if (GVar.Db.DbUser == "user_b01" || GVar.Db.DbUser == "user_b03" || GVar.Db.DbUser == "user_b02")
                {
                    ReceiverUDP_DCS();
                }
                else
                {
                    Window ledgerWindow = ControlsUtil.GetExistWindow(typeof(CustomerLedgerInformalityWindow), BizMode.SALE.ToString());
                    if (ledgerWindow == null)
                    {
                        ledgerWindow = new CustomerLedgerInformalityWindow(BizMode.SALE, this);
                        ledgerWindow.Show();
                    }
                    else
                    {
                        ledgerWindow.Show();
                        ledgerWindow.Focus();
                    }
                }
            }

            // The notice board opens only for non-demo users under this license flag. An existing
            // board is restored from minimized and activated instead of being opened a second
            // time.
            if (GVar.License.bWelrarioAgencyYn && !GVar.License.IsDemoUser)
            {
                WelrarioNoticeBoardWindow sgWin = (WelrarioNoticeBoardWindow)ControlsUtil.GetExistWindow(typeof(WelrarioNoticeBoardWindow));
                if (sgWin != null)
                {
                    sgWin.WindowState = WindowState.Normal;
                    sgWin.Activate();
                }
                else
                {
                    WelrarioNoticeBoardWindow newSgWindow = new WelrarioNoticeBoardWindow();
                    // The new board takes the main window's own `Owner`, not the main window
                    // itself.
                    newSgWindow.Owner = this.Owner;
                    newSgWindow.Show();
                    newSgWindow.Activate();
                }
            }
            // The dashboard report is opened as an MDI child inside the main window rather than as
            // a separate window.
            if (GVar.ConfigDB.AddonBritetiaCST)
            {
                MdiChildCommon uc = new MakeDashboardReportUC();

                MdiChildShow(uc);
            }

            // Auto-sync needs both the offline-use and auto-sync settings. `m_bAutoSync` is set
            // before `Show`, and status polling starts at once.
            if(Properties.Settings.Default.OffLineUse  && Properties.Settings.Default.OffLineAutoSync)
            {
                OffLineSyncWindow offLineWindow = new OffLineSyncWindow();
                offLineWindow.m_bAutoSync = true;
                offLineWindow.Owner = this.Owner;
                offLineWindow.Show();
                OffLineStatusShow();
            }

            if(Properties.Settings.Default.SerialUse == true)
            {
                // The serial port is opened here and closed in `Window_Closing` under the same
                // `SerialUse` check.
                InitSerialPort();
            }

            // `bool.Parse` accepts only "True" or "False" (case-insensitive) and throws on any
            // other stored text. With the default "False", the two quick-find windows open at
            // startup.
            if (bool.Parse(GVar.ConfigPC.GetValue("(구)상품검색창사용", "False")) == false)
            {
                // Both quick-find windows are opened with an empty search and `sCallType` "First",
                // in sales mode, for the login office. Allalor product search is switched on in
                // both when that add-on is active.
                ProductFindWindow_Quick.Params ps1 = new ProductFindWindow_Quick.Params("");
                ps1.sCallType = "First";
                ProductInformalFindWindow_Quick.Params ps2 = new ProductInformalFindWindow_Quick.Params("");
                ps2.sCallType = "First";

                if (GVar.ConfigDB.AddonAllalor)
                {
                    ps1.IsAllalorProdSerch = true;
                    ps2.IsAllalorProdSerch = true;
                }
                ps1.BizMode = BizMode.SALE;
                ps1.Ocode = GVar.LoginUser.OfficeCode;
                ProductFindWindow_Quick ProductW = new ProductFindWindow_Quick(ps1);
                ProductW.Owner = this.Owner;
                ProductW.Show();

                ps2.BizMode = BizMode.SALE;
                ps2.Ocode = GVar.LoginUser.OfficeCode;
                Window w = new ProductInformalFindWindow_Quick(ps2);
                w.Owner = this.Owner;
                w.Show();
            }

            // Auto-logout runs only when the option is on and the stored minutes, which default to
            // "10", convert to a number above zero. For example, "0" turns it off even with the
            // option on.
            if (bool.Parse(GVar.ConfigPC.GetValue("미사용시자동로그아웃", "False")) == true)
            {
                if (GMod.ConvertToInt(GVar.ConfigPC.GetValue("미사용시자동로그아웃_시간", "10")) > 0)
                {
                    // Input events are hooked before `AutoLogOut` starts.
                    UserInputEvents(); 
                    AutoLogOut();
                }
            }
        }
        /// <summary>
        /// Shows the status text box empty and polls the offline-sync status. A one-shot
        /// `System.Timers.Timer` first fires after 2 seconds. Its handler then sets `Interval`,
        /// which restarts a stopped one-shot timer, so the status is re-read about every 5 seconds
        /// for as long as the app runs.
        /// </summary>
        public void OffLineStatusShow()
        {
            this.txtOffLineStatus.Visibility = Visibility.Visible;
            this.txtOffLineStatus.Text = string.Empty;

            // The timer is held only by this local variable; the handler reaches it through
            // `sender`.
            System.Timers.Timer t = new System.Timers.Timer();
            t.AutoReset = false;
            t.Elapsed += new System.Timers.ElapsedEventHandler(timer_Elapsed);
            t.Interval = 2000;
            t.Start();

        }
        /// <summary>
        /// `System.Timers.Timer` raises `Elapsed` on a thread-pool thread, which is why the read
        /// method sends UI work through the `Dispatcher`. Setting `Interval` here after the
        /// one-shot fire starts the next 5-second wait.
        /// </summary>
        void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            (sender as System.Timers.Timer).Interval = 5000;
            OffLineStatusFileRead();
        }
        /// <summary>
        /// Builds the status text in two parts. The header depends on whether an `OffLineSync`
        /// process is running: with one running it says auto sync, otherwise real-time sync.
        /// Today's status log, if there is one, is appended, and the text box is updated on the UI
        /// thread.
        /// </summary>
        private void OffLineStatusFileRead()
        {            
            string sDetFilePath = string.Empty;
            string sFilePath = string.Empty;
            string sText = string.Empty;

            try
            {
                sText = string.Empty;
                // The log file is named by the current date in `yyyy_MM_dd` form, so after
                // midnight the next poll reads a different file.
                sFilePath = AppDomain.CurrentDomain.BaseDirectory + @"\OffLineSync\LOG\" + DateTime.Now.ToString("yyyy_MM_dd") + "_Status.log";
                // The log is copied to this second file and the text is read from the copy, not
                // from the log itself.
                sDetFilePath = AppDomain.CurrentDomain.BaseDirectory + @"\OffLineSync\LOG\" + DateTime.Now.ToString("yyyy_MM_dd") + "_Status_Copy.log";

                bool bFind = false;
                // Process names are matched without the `.exe` extension; any one running instance
                // counts.
                Process[] processes = Process.GetProcessesByName("OffLineSync");
                if (processes.Length != 0)
                {
                    bFind = true;
                }

                if (bFind == true)
                {
                    sText = Properties.Resources.Str06544; //"자동 동기화 중 입니다.\r\n";
                }
                else
                {
                    sText = Properties.Resources.Str06540; //"실시간 동기화 중 입니다.\r\n";
                }

                // Any open `OffLineSyncWindow` is asked on the UI thread to reread its
                // `DOWNFINISH` time at each poll.
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    OffLineSyncWindow w = (OffLineSyncWindow)ControlsUtil.GetExistWindow(typeof(OffLineSyncWindow));
                    if (w != null)
                    {
                        w.LogTimeRead("DOWNFINISH");
                    }
                    w = null;

                }));

                // Existence is checked on the timer thread, but the copy and read happen later
                // inside the dispatched action. Any failure there is swallowed and leaves the
                // previous text in place, so the poll continues.
                if (File.Exists(sFilePath))
                {
                    this.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        try
                        {
                            if (File.Exists(sDetFilePath))
                            {
                                File.Delete(sDetFilePath);
                            }

                            File.Copy(sFilePath, sDetFilePath);
                            // `sText` is captured by the lambda, so the log text is appended to
                            // the header chosen above.
                            sText += File.ReadAllText(sDetFilePath);
                            this.txtOffLineStatus.Text = sText;
                        }
                        catch
                        {

                        }

                    }));
                }
                else
                {
                    // With no log for today, only the one-line header is shown.
                    this.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        this.txtOffLineStatus.Text = sText;

                    }));
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// A false return from `DoWindowClosing` cancels the close and skips all teardown.
        /// Otherwise `CIDManager` is always closed, and the Centrex, DCS and serial connections are
        /// closed under the same flags that started them.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (this.DoWindowClosing() == false)
            {
                e.Cancel = true;  //창 닫기를 취소함.  
                return;
            }
            CIDManager.Close();
            if (GVar.ConfigDB.AddonCID_Centrex)
            {
                CentrexClose();
            }
            if (GVar.ConfigDB.AddonCID_DCS)
            {
                DCSClose();
            }
            if (Properties.Settings.Default.SerialUse == true)
            {
                CloseComPort();
            }
            // Stopping and removing the handler keeps `gcTimer_Tick` from running after the window
            // has closed. Setting the field to null keeps a second pass through here from touching
            // the timer again.
            if (m_gcTimer != null)
            {
                m_gcTimer.Stop();
                m_gcTimer.Tick -= gcTimer_Tick;
                m_gcTimer = null;
            }

        }
        /// <summary>
        /// When the main window is activated while a POS window owns other windows, the POS window
        /// is activated instead, so the POS screen and its dialogs stay in front.
        /// </summary>
        private void Window_Activated(object sender, EventArgs e)
        {
          var control = ControlsUtil.GetExistWindow(typeof(PosWindow));
          if (control != null && control.OwnedWindows.Count > 0)
          {
            control.Activate();
          }
        }
        #endregion

        /// <summary>
        /// 메뉴의 표시상태 여부를 설정 
        /// </summary>
        private void CheckGlobalizationMenuVisibility()
        {
            //+--------------------------------------------------------------------------+
            //|  메뉴정보 search
            //|    
            //|  - WHERE
            //|    (1) 설치 국가코드
            //|    
            //+--------------------------------------------------------------------------+
            if (Properties.Settings.Default.Language == "ko-KR" && GVar.ConfigDB.OptCountry == "KR")
            {
                // All menus stay as they are only when the UI language is ko-KR and the DB country
                // is KR. Any other pair, for example ko-KR with country US, falls through and
                // hides the domestic tax, offline, mall, bank, card and messaging menus.
                return;
            }

            // These items are only ever collapsed here; this method never makes anything visible
            // again.
            this.mnuPdaDataSendReceive.Visibility = Visibility.Collapsed;
            this.mnuOffLine.Visibility = Visibility.Collapsed;
            this.sep_Off.Visibility = Visibility.Collapsed;
            this.mnuOffLineStart.Visibility = Visibility.Collapsed;

            this.mnuBuyTaxManage.Visibility = Visibility.Collapsed;
            this.mnuBuyImmdTaxManage.Visibility = Visibility.Collapsed;
            this.mnuBuyTaxReport.Visibility = Visibility.Collapsed;
            this.mnuTaxReportTotal_Buy.Visibility = Visibility.Collapsed;
            
            this.mnuSaleTaxManage.Visibility = Visibility.Collapsed;
            this.mnuReceiveTaxManage.Visibility = Visibility.Collapsed;
            this.mnuSaleImmdTaxManage.Visibility = Visibility.Collapsed;
            this.mnuSaleTaxReport.Visibility = Visibility.Collapsed;
            this.mnuTaxReportTotal_Sale.Visibility = Visibility.Collapsed;
            this.mnuETaxV3Manage.Visibility = Visibility.Collapsed;

            this.mnuMallManageRoot.Visibility = Visibility.Collapsed;
            this.mnuBankAccountLink.Visibility = Visibility.Collapsed;
            this.mnuCardBuyReportLink.Visibility = Visibility.Collapsed;
            this.mnuCardSaleReportLink.Visibility = Visibility.Collapsed;
            this.mnuSendMessage.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Sets add-on, license, authority and login-specific menus. Most blocks set both Visible
        /// and Collapsed, but several only show or only hide, so an item they skip keeps its
        /// earlier state.
        /// </summary>
        private void CheckOptionMenuVisibility()
        {
            // 프로젝트 관리 Visibility 상태 	
            if (GVar.ConfigDB.AddonProjectManage)
            {
                this.mnuProjectManage.Visibility = Visibility.Visible;
                this.ProjectManageSeperator.Visibility = Visibility.Visible;
            }
            else
            {
                this.mnuProjectManage.Visibility = Visibility.Collapsed;
                this.ProjectManageSeperator.Visibility = Visibility.Collapsed;
            }
            //+--------------------------------------------------------------------------+
            // 회계 Lic 상태 	    
            //+--------------------------------------------------------------------------+
            if (GVar.License.IsAcntLicensed)
            {
                // With an accounting license the accounting root is shown, and its
                // license-registration entry is disabled because registration is no longer needed.
                this.mnuAcntRoot.Visibility = Visibility.Visible;  

                this.mnuRegAcntWindow.IsEnabled = false;
            }
            else
            {
                this.mnuAcntRoot.Visibility = Visibility.Collapsed;                
            }

            // 자동로그인 무료 메뉴 visibility


            if ((this.mnuLoginFree.Tag != null && this.mnuLoginFree.Tag.ToString() == "ForceVisible") || (GVar.LoginUser.IsAdmin && GVar.ConfigDB.GetValue("기능제한_간편로그인", "0") == "1"))
            {
                // Shown either when the item's `Tag` is "ForceVisible" or when an admin has the
                // simple-login restriction option set to "1"; in any other case it is hidden.
                this.mnuLoginFree.Visibility = Visibility.Visible; 
            }
            else
            {
                this.mnuLoginFree.Visibility = Visibility.Collapsed;                 
            }

            //+--------------------------------------------------------------------------+
            //| POS
            //|  
            //|  - WHERE
            //|    (01) POS Lic Authority
            //|    (02) User 권한(POS화면 권한, POS리포트 권한)
            //|    (03) Admin 권한
            //+--------------------------------------------------------------------------+
            if (GVar.License.IsPosLicensed)
            {
                // Full POS license: the POS screen and POS report are shown. The money report
                // appears for admins or users with `PosMoneyReportUC` authority and is otherwise
                // left as it was.
                this.sep_Pos.Visibility = Visibility.Visible;
                this.mnuPOSWindow.Visibility = Visibility.Visible;
                this.mnuPOSReportWindow.Visibility = Visibility.Visible;

                if (GVar.LoginUser.IsAdmin)
                {
                    this.mnuPOSMoneyReportUC.Visibility = Visibility.Visible;
                }
                else if (GVar.Auth.CheckAuth("PosMoneyReportUC", AuthorityType.VIEW_OR_USE, false) == true)
                {
                    this.mnuPOSMoneyReportUC.Visibility = Visibility.Visible;
                }

                //+--------------------------------------------------------------------------+
                //|  Lic 정화한 내용을 보여주기 위한 데모버전 인지 확인
                //|  
                //+--------------------------------------------------------------------------+
                if (GVar.License.IsDemoUser == false)
                {
                    // The POS registration menu is disabled for licensed non-demo users; demo
                    // users can still open it.
                    this.mnuRegPosWindow.IsEnabled = false;
                }
            }
                //POS LIC 라이센스가 없지만 매장번호 및 코어스번호가 있는 경우 사용권한 부여 조건임
            else if (GVar.License.IsPosUsedYn)
            {
                // POS in use without a POS license: the POS screen stays hidden and only the
                // reports are offered.
                this.sep_Pos.Visibility = Visibility.Visible;
                this.mnuPOSWindow.Visibility = Visibility.Collapsed;  // POS대체 프로그램을 사용하므로 개발사에서 화면권한은 비활성하고
                this.mnuPOSReportWindow.Visibility = Visibility.Visible; // POS 리포트는 사용권한 부여

                if (GVar.LoginUser.IsAdmin)
                { 
                    this.mnuPOSMoneyReportUC.Visibility = Visibility.Visible;
                }
                else if (GVar.Auth.CheckAuth("PosMoneyReportUC", AuthorityType.VIEW_OR_USE, false) == true)
                {
                    this.mnuPOSMoneyReportUC.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // No POS use at all: only a non-admin with `PosReportUC` authority gets the report
                // menu. An admin in this branch sees neither the report nor the money report from
                // here.
                if (GVar.Auth.CheckAuth("PosReportUC", AuthorityType.VIEW_OR_USE, false) == true && GVar.LoginUser.IsAdmin == false)
                {
                    this.sep_Pos.Visibility = Visibility.Collapsed;
                    this.mnuPOSWindow.Visibility = Visibility.Collapsed;
                    this.mnuPOSReportWindow.Visibility = Visibility.Visible;
                }
                else
                {
                    this.sep_Pos.Visibility = Visibility.Collapsed;
                    this.mnuPOSWindow.Visibility = Visibility.Collapsed;
                    this.mnuPOSReportWindow.Visibility = Visibility.Collapsed;
                }

                // The money report check also excludes admins here, unlike the two licensed
                // branches above.
                if (GVar.Auth.CheckAuth("PosMoneyReportUC", AuthorityType.VIEW_OR_USE, false) == true && GVar.LoginUser.IsAdmin == false)
                { 
                    this.mnuPOSMoneyReportUC.Visibility = Visibility.Visible;
                }
            }


            // PDA
            // LIC이 1개 이상인 경우에만 PDA송수신 처리 권한
            if (GVar.License.PdaLicenseNum < 1)
            {
                // A PDA license count of 0 hides send/receive. At 1 or more the item is left as it
                // was, not forced visible.
                this.mnuPdaDataSendReceive.Visibility = Visibility.Collapsed;
            }

            //+--------------------------------------------------------------------------+
            //|  OffLine 처리 사용 여부 
            //|    전체 규칙 --> 1. 오프라인처리옵션 사용 and 2.POS 라이센스 보유           
            //+--------------------------------------------------------------------------+
            if (Properties.Settings.Default.OffLineUse && GVar.License.IsPosLicensed)
            {
                // These are the same three items `CheckGlobalizationMenuVisibility` collapses
                // outside KR, so the final state depends on which of the two methods runs later.
                this.mnuOffLine.Visibility = Visibility.Visible;
                this.sep_Off.Visibility = Visibility.Visible;
                this.mnuOffLineStart.Visibility = Visibility.Visible;
            }



            //+--------------------------------------------------------------------------+
            //|  포스고객관리 [포스고객입력, 포스고객관리(차아의 고객이미지 photo 관리) UC
            //+--------------------------------------------------------------------------+
            if (GVar.ConfigDB.AddonPosCustomerChange)
            {
                mnuPOSCustomerChangeUC.Visibility = Visibility.Visible;
            }
            //+--------------------------------------------------------------------------+
            //|  전자업무지시 게시판 admin 기능 
            //|  
            //+--------------------------------------------------------------------------+
            if (GVar.License.bWelrarioAgencyYn && !GVar.License.IsDemoUser)
            {
                // The notice-board admin menu follows the same license and non-demo rule as the
                // notice board opened at content render.
                this.mnuWelrarioNoticeBoardManage.Visibility = Visibility.Visible;

                #region [거래처분류 및 제품 업데이트]
                // For these two register IDs, customer categories and then products are updated
                // while a wait dialog stays on screen.
                if (GVar.License.RegisterID_Image == "reg_user01" || GVar.License.RegisterID_Image == "reg_user02")
                {
                    MjWpfForms.WaitDialog waitDialog = new MjWpfForms.WaitDialog(Application.Current.MainWindow, Properties.Resources.Str06545); //"잠시 기다려 주십시오.");
                    ModValsaLin_Function.CustCategoryUpdateEdream();
                    ModValsaLin_Function.ProdDataUpdateEdream();
                    waitDialog.Close();
                }
                #endregion
            }

            //+--------------------------------------------------------------------------+
            //| CST 프린트 메뉴 
            //+--------------------------------------------------------------------------+
            if (GVar.ConfigDB.AddonBritetiaCST)
            {
                this.mnuProdBritetia.Visibility = Visibility.Visible;
                this.mnuSaleOrdMakeReport.Visibility = Visibility.Visible;
            }

            #region [소비자이력관리 활성화]
            if (GVar.ConfigDB.AddonAnimalTrace)
            {
                this.mnuBuyAnimalTrace.Visibility = Visibility.Visible;
                this.mnuAnimalStockEditManageUC.Visibility = Visibility.Visible;
                this.mnuAnimalStockReportUC.Visibility = Visibility.Visible;
            }
            #endregion

            if(GVar.ConfigDB.AddonUserLog)
            {
                mnuUserLog.Visibility = Visibility.Visible;
            }

            #region WMS
            // `AddonWMS` and `AddonWms` are separate properties that differ only in case. The
            // first switches the older WMS root, the second the newer one.
            if (GVar.ConfigDB.AddonWMS)
            {
                this.mnuWMSRoot.Visibility = Visibility.Visible;
            }
            else
            {
                this.mnuWMSRoot.Visibility = Visibility.Collapsed;
            }

            if (GVar.ConfigDB.AddonWms)
            {
                this.mnuWMSRootNew.Visibility = Visibility.Visible;

                // The auto-order list report appears only when both the new WMS and the
                // `AddonMarsaYn` add-ons are on.
                if(GVar.ConfigDB.AddonMarsaYn)
                    mnuWmsAutoOrdListReport.Visibility = Visibility.Visible;
            }
            #endregion

            #region [20210305 플레이오토 v2.0 추가]
            // An integration setting of "0" (also the default) shows the 2.0 menu set; any other
            // value shows the older PlayAuto menus.
            if (GVar.ConfigDB.AddonPlayAuto)
            {
                if (GVar.ConfigDB.GetValue("플레이오토연동솔루션", "0") == "0")
                {
                    this.mnuPlayAuto20ManageRoot.Visibility = Visibility.Visible;
                    this.mnuPlayAuto20OrderManageUC.Visibility = Visibility.Visible;
                    this.mnuPlayAuto20ProductManageUC.Visibility = Visibility.Visible;
                }
                else
                {
                    this.mnuPlayAutoManageRoot.Visibility = Visibility.Visible;
                    this.mnuPlayAutoProductManageUC.Visibility = Visibility.Visible;
                    this.mnuPlayAutoOrderManageUC.Visibility = Visibility.Visible;
                }
            }

            if (GVar.Db.DbUser == "user_c01")
            {
                this.mnuBankStatementReport.Visibility = Visibility.Collapsed;
            }

            #endregion

            #region [프로젝트별 수금 리포트]
            // Only these three database logins see the project collection report and its
            // separator.
            if (GVar.Db.DbUser == "user_d01" || GVar.Db.DbUser == "user_d02" || GVar.Db.DbUser == "user_d03")
            {
                this.spProjectCustomerBalanceReportUC.Visibility = Visibility.Visible;
                this.mnuProjectCustomerBalanceReportUC.Visibility = Visibility.Visible;

            }
            #endregion

            #region [제품/거래처관심 복사]
            // When both order license counts are below 1, all three interest menus are hidden.
            // Otherwise each copy menu is hidden only if the user lacks its own authority, and
            // `mnuUsedOrdersManageUC` is left as it was.
            if (GVar.License.QuirkOrderLicenseNum < 1 && GVar.License.SmartOrderLicenseNum < 1)
            {
                this.mnuCustProdInterestCopyUC.Visibility = Visibility.Collapsed;
                this.mnuBatchCustProdInterestUC.Visibility = Visibility.Collapsed;
                this.mnuUsedOrdersManageUC.Visibility = Visibility.Collapsed;
            }
            else
            {
                //+--------------------------------------------------------------------------+
                //|  하나의 거래처에 제품관심설정하여 여러 거래처에 제품/거래처관심여부 복사하는 기능
                //+--------------------------------------------------------------------------+
                if (GVar.Auth.CheckAuth("CustProdInterestCopyUC", AuthorityType.VIEW_OR_USE, false) == false)
                {
                    this.mnuCustProdInterestCopyUC.Visibility = Visibility.Collapsed;
                }

                //+--------------------------------------------------------------------------+
                //|  여러거래처에 제품관심설정하여 여러 거래처에 제품/거래처관심여부 복사하는 기능
                //+--------------------------------------------------------------------------+
                if (GVar.Auth.CheckAuth("BatchCustProdInterestUC", AuthorityType.VIEW_OR_USE, false) == false)
                {
                    this.mnuBatchCustProdInterestUC.Visibility = Visibility.Collapsed;
                }
            }
            #endregion

            //+--------------------------------------------------------------------------+
            //|  원가계산서 및 월별차이분석 
            //+--------------------------------------------------------------------------+
            if (GVar.Db.DbUser.Contains("user_e01") || GVar.Db.DbUser == "user_e02" || GVar.Db.DbUser  == "user_e03" || GVar.Db.DbUser == "user_e04" || GVar.Db.DbUser == "user_e05")
            {
                // The first login is matched with `Contains`, so any login that includes that text
                // qualifies; the other four must match exactly.
                this.mnuAcntManufacturingCostSheet.Visibility = Visibility.Visible;
                this.mnuAcntYearlyMc.Visibility = Visibility.Visible;
            }
            else
            {
                this.mnuAcntManufacturingCostSheet.Visibility = Visibility.Collapsed;
                this.mnuAcntYearlyMc.Visibility = Visibility.Collapsed;
            }

            //+--------------------------------------------------------------------------+
            //|  POS 셀프주문 메뉴
            //+--------------------------------------------------------------------------+
            if (GVar.ConfigDB.AddonZalletra563Yn || GVar.Db.DbUser.Equals("user_f01") || GVar.Db.DbUser.Equals("user_f02") || GVar.Db.DbUser.Equals("user_f03"))
            {
                // Self-order POS is shown for the add-on or for three exact logins; `Equals` here
                // is an ordinal match, just like `==`.
                this.mnuPOSSelfWindow.Visibility = Visibility.Visible;
            }
            else
            {
                this.mnuPOSSelfWindow.Visibility = Visibility.Collapsed;
            }

            //+--------------------------------------------------------------------------+
            //|  에어컨 HP 수선제품, FC부품, A/S 부품 관련 메뉴
            //+--------------------------------------------------------------------------+
            if (GVar.Db.DbUser == "user_g01" || GVar.Db.DbUser == "user_g02")
            {
                this.mnuBaseBomSymbolNoUC.Visibility = Visibility.Visible;
            }
            else
            {
                this.mnuBaseBomSymbolNoUC.Visibility = Visibility.Collapsed;
            }

            //+--------------------------------------------------------------------------+
            //|  국민은행연계 배치작업메뉴 기능 관련 메뉴처리 
            //|    관련 설정 테이블(1) 옵션설정 : 국민연계ERP사용
            //+--------------------------------------------------------------------------+
            if (GVar.ConfigDB.AddonKookminBaroErp)
            {
                // With the add-on on, each of the two KB menus follows its own authority check
                // separately.
                this.mnuKbTransferWindow.Visibility = (GVar.Auth.CheckAuth("KbTransferWindow", AuthorityType.VIEW_OR_USE, false)) ? Visibility.Visible : Visibility.Collapsed;
                this.mnuKbTransResultReportUC.Visibility = (GVar.Auth.CheckAuth("KbTransResultReportUC", AuthorityType.VIEW_OR_USE, false)) ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                this.mnuKbTransferWindow.Visibility = Visibility.Collapsed;
                this.mnuKbTransResultReportUC.Visibility = Visibility.Collapsed;
            }

            #region [HR 인사관리]
            if (GVar.ConfigDB.AddonHRPay && (GVar.LoginUser.IsAdmin || GVar.Auth.IsUseHR))
            {
                // HR needs the add-on and either admin rights or `Auth.IsUseHR`.
                this.mnuHR.Visibility = Visibility.Visible;
            }
            else
            {
                this.mnuHR.Visibility = Visibility.Collapsed;
            }
            #endregion
        }

        /// <summary>
        /// A click on a leaf tree node is forwarded to the `MenuItem` whose name is stored in the
        /// node's `Tag`, by raising its `ClickEvent`, so the tree and the main menu share the same
        /// click handlers.
        /// </summary>
        private void treeViewItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem treeViewItem = sender as TreeViewItem;
            if (treeViewItem == null)
            {
                return;
            }
            // Nodes with children only expand or collapse and never raise a menu click.
            if (treeViewItem.HasItems == true)
            {
                return;
            }
            MenuItem menuItem = this.FindName(treeViewItem.Tag.ToString()) as MenuItem;
            if (menuItem == null)
            {
                return;
            }
            menuItem.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
        }

        private void treeViewItem_Expanded(object sender, RoutedEventArgs e)
        {
            this.SaveTreeViewItemExpanded(sender as TreeViewItem);
        }

        private void treeViewItem_Collapsed(object sender, RoutedEventArgs e)
        {
            this.SaveTreeViewItemExpanded(sender as TreeViewItem);
        }

        /// <summary>
        /// Saves the expanded state under the node name plus "_IsExpanded_". For example, expanding
        /// a node named `trvSale` stores "True" under "trvSale_IsExpanded_". Changes made before
        /// loading has finished are ignored.
        /// </summary>
        private void SaveTreeViewItemExpanded(TreeViewItem item)
        {
            if (item == null)
            {
                return;
            }
            if (m_isFinishLoadedEvent == false)
            {
                return;
            }

            m_cfgForm.SetValue(item.Name + "_IsExpanded_", item.IsExpanded.ToString());
        }

        /// <summary>
        /// The option dialog edits `m_cfgForm` for the tree. Hidden items are applied again only
        /// when the dialog returns true.
        /// </summary>
        private void btnMenuOption_Click(object sender, RoutedEventArgs e)
        {
            MainTreeViewOptionWindow optionWindow = new MainTreeViewOptionWindow(m_cfgForm, this.trvMenu)
            {
                Owner = this
            };

            bool? result = optionWindow.ShowDialog();
            if (result != true)
            {
                return;
            }

            this.SetTreeViewItemsCustomHidden();
        }

        private void chkHiddenMenuView_Click(object sender, RoutedEventArgs e)
        {
            this.SetTreeViewItemsCustomHidden();
        }

        /// <summary>
        /// Right-clicking the toolbar opens the customization dialog with the main menu, the
        /// current toolbar and the alias map. The toolbar is rebuilt and refreshed only on true.
        /// </summary>
        private void mainToolBar_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            MainToolbarCustomWindow w = new MainToolbarCustomWindow(m_cfgForm, this.mainMenu.Items, this.mainToolBar.Items, this.menuItemsALias)
            {
                Owner = this,
                CallerHandler = new SaveWindowDelegate(SaveWindowHandler)
            };

            bool? result = w.ShowDialog();
            if (result == true)
            {
                LoadToolbarMenu();
                this.mainToolBar.Items.Refresh();
            }
        }

        /// <summary>
        /// A flat light grey, RGB 238,238,238.
        /// </summary>
        private SolidColorBrush nomalDockPanelColor = new System.Windows.Media.SolidColorBrush(Color.FromRgb(238, 238, 238));

        #region 기본 툴바 메뉴 처리

        private double dImgBrushWidth = 341;
        private double dImgBrushHeight = 208;

        /// <summary>
        /// Holds menu alias names, passed by reference to the toolbar customization dialog.
        /// </summary>
        private Dictionary<string, string> menuItemsALias = new Dictionary<string, string>();

        private long m_lWelrarioCnt = -1;

        /// <summary>
        /// Right-clicking with no modifier keys offers to reset the logo to the default. Ctrl opens
        /// the add-on register dialog. Any other combination, such as Shift or Ctrl+Shift, fails
        /// both equality checks and does nothing.
        /// </summary>
        private void DockPanel_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (Keyboard.Modifiers == 0) // no modifiers
            {
                if (MsgBox.ShowYesNo(Properties.Resources.Str06546, "", false) == MessageBoxResult.No) //"로고이미지를 기본으로 설정하시겠습니까?"
                {
                    return;
                }

                // An empty stored path means the default logo is already in use, so there is
                // nothing to reset.
                if (m_cfgForm.GetValue("메인창_아이콘경로", string.Empty) == string.Empty)
                {
                    MsgBox.ShowInformation(Properties.Resources.Str06541, ""); //"로고 이미지 사용 중이 아닙니다."
                    return;
                }

                // The path is cleared before `LoadUserLogoImage` runs, so the reload picks up the
                // default logo.
                m_cfgForm.SetValue("메인창_아이콘경로", string.Empty);

                this.LoadUserLogoImage();

                return;
            }

            if (Keyboard.Modifiers == ModifierKeys.Control) // Add key
            {
                var result = new AddonRegisterWindow 
                {
                    Owner = this 
                }.ShowDialog();

                return;
            }
        }
        #endregion

    }
}
