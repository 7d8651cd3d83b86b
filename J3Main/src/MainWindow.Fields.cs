/*
 * Declares the main window's shared state in this part of the partial class: a slot for a hosted
 * Windows Forms control, a phone-receiving API control, a UDP sender and receiver pair tied to a
 * fixed port, timers, a background thread slot, configuration objects and startup and exit flags.
 * All instance fields start at their default null or false values.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.LayoutControl;
using J3Main.DbObject;
using J3Main.Modules;
using AxLGUBASEOPENAPILib;
using MjLib;
using MjWpfForms;
using MjWpfForms.ZipCode;
using MjWpfControls;
using Newtonsoft.Json;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using DevExpress.Xpf.Grid.LookUp;
using System.Runtime.Caching;
using MjLib.DB;
using MjLib.Email;
using System.Windows.Threading;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Core;
using System.Net.NetworkInformation;

namespace J3Main
{    
    public partial class MainWindow : System.Windows.Window
    {
        #region private var's.

        private System.Windows.Forms.Integration.WindowsFormsHost m_host = null;

        //전화수신자동화 서버
        private AxLGUBaseOpenApi axLGUBaseOpenApi1;
        /// <summary>
        /// Static, so every MainWindow instance shares one value, which starts as true.
        /// </summary>
        private static bool m_bRingCancel = true;
        /// <summary>
        /// Compile-time constant port number shared by all instances.
        /// </summary>
        private const int PORT_NUM = 16590;
        private UdpClient m_UDP_SENDER = null;               //발신용 UDP Client
        private UdpClient m_UDP_RECEIVER = null;             //수신용 UDP Client
        /// <summary>
        /// IAsyncResult is the handle type of .NET's Begin/End asynchronous pattern; it is null
        /// until assigned.
        /// </summary>
        private IAsyncResult ar_ = null;

        private DevExpress.Mvvm.UI.NotificationService service;

        BitmapImage bitmapImage;

        // 예약알림 스레드
        Thread alert_order = null;

        private CallaVel.DbObject.Options m_configDB;

        /// <summary>
        /// These four fields are public and static, so any class can read or change them and every
        /// instance sees the same values.
        /// </summary>
        public static bool g_bOrder_Alert_SMSYn;
        public static string g_bOrder_Alert_SMSID;
        public static string g_bOrder_Alert_SMSPW;
        public static string g_bOrder_Alert_SMSFROMHP;
        #endregion

        #region public var's.
        public bool isOpenMainOpen;

        /// <summary>
        /// A DispatcherTimer raises Tick on its dispatcher's thread, so tick handlers may touch WPF
        /// controls directly.
        /// </summary>
        private DispatcherTimer m_gcTimer = null;
        private System.Windows.Media.ImageSource mainImageSource;
        private IConfigManager m_cfgForm;
        public J3Main.Modules.SettingsBackupManager mainSettingsBackupManager;

        public bool m_isForceExit;
        private bool m_isFinishLoadedEvent;

        /// <summary>
        /// 자동백업 타이머
        /// </summary>
        private DispatcherTimer m_tmr;

        private bool isMaximized = false;       // 최대화 여부
        private bool isStarted = false;
        private bool _mdiShowPending = false;       // MDI 표시 대기 플래그
        private bool isCheckingLicenseUserCount;
        #endregion
    }
}
