/*
 * Shows a web page in webOpen for the current database user. Refresh builds the request from
 * today's two-digit day of the month and GVar.Db.DbUser. It runs on load, from btnRefresh or F5,
 * and from SetResult. Window_ContentRendered closes the window when GVar.License.bWelrarioAgencyYn
 * is false, which happens after Window_Loaded has already started navigating.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using MjLib;

namespace J3Main
{
    public partial class WelrarioNoticeBoardWindow : Window
    {
        IConfigManager m_cfgForm;

        /// <summary>
        /// Lets outside code reload the page; it does the same as the refresh button.
        /// </summary>
        public void SetResult()
        {
            Refresh();
        }

        /// <summary>
        /// Class constructor
        /// </summary>
        public WelrarioNoticeBoardWindow()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // [MjLib.GMod.WindowLoadedCommon]함수는 폼 로드시 기본적으로 [위치, 크기, 상태]를 유지시킨다.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }

            Refresh();
        }

        private void Refresh()
        {
            string sUrl = string.Empty;
            string sDay = string.Empty;

            // The "dd" format gives 01 to 31, so on the 7th the day part is "07", and it becomes
            // part of a query parameter name.
            sDay = DateTime.Today.ToString("dd");

            sUrl = "http://shop2.example/sk/?sk_user_login_" + sDay + "=Y&oa_id=" + GVar.Db.DbUser;

            webOpen.Navigate(new Uri(sUrl));
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The license check runs here rather than in Window_Loaded, so the page is requested
            // once before an unlicensed window closes.
            if (!GVar.License.bWelrarioAgencyYn)
            {
                Close();
                return;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // Escape and F5 act only without modifiers; each clicks its button, so the
                    // button handlers stay the single path for the action.
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                    {
                        break;
                    }
                    Modules.ControlsUtil.PerformClick(btnClose);
                    e.Handled = true;
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                    {
                        break;
                    }
                    Modules.ControlsUtil.PerformClick(btnRefresh);
                    e.Handled = true;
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
    }
}
