/*
 * Alert window that shows a message with the system exclamation icon and a checkbox for the
 * special-price-term message option. The caller may set alertMsg before the window loads;
 * LoadSettings puts it into the label and sets the checkbox from GVar.ConfigDB.
 * OnSourceInitialized strips the system menu from the window style, so the title bar has no close
 * button, and the OK button or Escape close the window. OK writes the checkbox to the options
 * object passed to the constructor, only when the value differs.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Windows.Media.Imaging;
using System.Windows.Input;

using MjLib;
using MjWpfControls;
using J3Main.BaseClasses;
using J3Main.Modules;
using Microsoft.Win32;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Properties;
using J3Main;

namespace J3Main
{
    public partial class SpPriceTermAlertWindow : Window
    {
        /// <summary>
        /// Compared and updated in btnOk_Click; LoadSettings takes the checkbox's first value from
        /// GVar.ConfigDB, not from this object.
        /// </summary>
        private CallaVel.DbObject.Options m_configDB = null;                     // 설정

        private IConfigManager m_cfgForm = null;               // 창구분   

        /// <summary>
        /// Must be set before Window_Loaded; an empty string keeps the label's XAML content.
        /// </summary>
        public string alertMsg = string.Empty;

        #region Dll_Import
        /// <summary>
        /// Index that makes GetWindowLong and SetWindowLong address the window style.
        /// </summary>
        const int GWL_STYLE = -16;        //style
        /// <summary>
        /// Style bit for the system menu; clearing it also removes the close button.
        /// </summary>
        const uint WS_SYSMENU = 0x00080000;   // x버튼 숨기기

        [DllImport("user32.dll")]
        private static extern UInt32 GetWindowLong(IntPtr hWnd, int nIndex);  //윈도우 정보 가져옴

        [DllImport("user32.dll")]
        private static extern Int32 SetWindowLong(IntPtr hWnd, int nIndex, UInt32 dwNewLong); //일선
        #endregion

        #region Constructors

        public SpPriceTermAlertWindow(CallaVel.DbObject.Options _configDB)
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);    // 창사이즈 변경

            m_configDB = _configDB;        // 설정
        }

        #endregion
        #region Member_Function
        /// <summary>
        /// 화면 컨트롤 초기화.
        /// </summary>
        private bool InitControls()
        {
            this.Title = GMod.GetApplicationProductName();

            // Converts the GDI exclamation icon handle to a WPF bitmap; the empty Int32Rect takes
            // the whole icon.
            System.Windows.Media.Imaging.BitmapSource icon =
                System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(
                System.Drawing.SystemIcons.Exclamation.Handle,
                new Int32Rect(),
                BitmapSizeOptions.FromEmptyOptions());

            imgSystem.Source = icon as ImageSource;

            LoadSettings();

            return true;
        }

        #region -Abstract- LoadSettings

        /// <summary>
        /// 설정값 로드
        /// </summary>
        private void LoadSettings()
        {

            if (alertMsg != string.Empty)
            {
                this.lblContent.Content = alertMsg;
            }

            chkPriceAlert1.IsChecked = GVar.ConfigDB.OptUseSpPriceTermMsgDC;


        }
        #endregion
        #endregion

        #region Control_Event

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

            this.btnOk.Focus();
        }

        /// <summary>
        /// 폼 닫을때.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (chkPriceAlert1.IsChecked != m_configDB.OptUseSpPriceTermMsgDC)
            {
                // The flag in memory is updated only when SetValue reports success; a null check
                // state is written as 0.
                if (m_configDB.SetValue("특별단가적용기간메세지", chkPriceAlert1.IsChecked == true ? "1" : "0"))
                {
                    m_configDB.OptUseSpPriceTermMsgDC = (bool)chkPriceAlert1.IsChecked;
                }



            }


            // Closes whether or not anything was written.
            this.Close();
        }

        /// <summary>
        /// 창시작 전, 변경될때.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            // The HWND already exists here, because this override runs after the native window is
            // created and before it is shown.
            IntPtr hWnd = new WindowInteropHelper(this).Handle;

            // Reads the current style, clears only the WS_SYSMENU bit and writes it back, so every
            // other style bit is kept.
            SetWindowLong(hWnd, GWL_STYLE, GetWindowLong(hWnd, GWL_STYLE) & (~WS_SYSMENU));

            base.OnSourceInitialized(e);
        }

        /// <summary>
        ///  창 감시 키. 
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes without writing the checkbox value.
            if (e.Key == Key.Escape)
                this.Close();
        }
        #endregion
    }
}
