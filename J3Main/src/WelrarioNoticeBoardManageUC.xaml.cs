/*
 * Shows a web page inside an MDI child panel, addressing it with a query string built from the
 * current day of the month and the database user name. Loading runs the shared setup and then
 * navigates; F5, the refresh button and SetResult navigate again, rebuilding the address each
 * time. When the license flag is false the panel closes once its content has rendered.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Docking.Base;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class WelrarioNoticeBoardManageUC : MdiChildCommon
    {
        MjLib.IConfigManager m_cfgForm;

        public WelrarioNoticeBoardManageUC()
        {
            this.InitializeComponent();
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step fails, the panel closes without navigating.
            if (this.LoadedCommon(this.m_cfgForm) == false)
            {
                this.Close();
                return;
            }

            this.Refresh();
        }

        private void Refresh()
        { 
            string strAddr = string.Empty;
            string strDate = string.Empty;

            // "dd" gives a two-digit day, so the parameter name changes daily, e.g. on the 5th it
            // ends in "_05".
            strDate = DateTime.Today.ToString("dd");
            
            // The database user name is appended as is, without URL encoding.
            strAddr = "http://shop2.example/sk/?sk_user_login_" + strDate + "=Y&oa_id=" + GVar.Db.DbUser;

            this.webOpen.Navigate(new Uri(strAddr));
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Without the license flag the panel closes as soon as its content is rendered.
            if (GVar.License.bWelrarioAgencyYn == false)
            {
                this.Close();
                return;
            }
        }

        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            this.ClosingCommon(m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Esc closes and F5 refreshes only when no modifier key is held; other keys pass
            // through.
            switch (e.Key)
            {
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(this.btnClose);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        Modules.ControlsUtil.PerformClick(this.btnRefresh);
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
            this.Refresh();
        }

        /// <summary>
        /// Focuses the panel and then refreshes through the button so the same click path runs.
        /// </summary>
        public void SetResult()
        {
            this.Focus();
            Modules.ControlsUtil.PerformClick(this.btnRefresh);
        }
    }
}
