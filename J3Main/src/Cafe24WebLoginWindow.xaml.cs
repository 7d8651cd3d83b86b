/*
 * Runs an OAuth authorization login inside a browser control and turns the returned code into an
 * access token. Window_Loaded restores window settings, sets the process-wide TLS protocol list
 * and navigates to the address from RequestCafe24Oauth. Every later navigation passes through
 * wb_Navigating, which mirrors the address and watches for the configured redirect prefix. When
 * the token request succeeds the dialog closes with DialogResult true; otherwise browsing
 * continues.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using J3Main.BaseClasses;
using MjLib;
using MjLib.DB;
using Newtonsoft.Json;

namespace J3Main
{
    /// <summary>
    /// Cafe24WebLoginWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Cafe24WebLoginWindow : Window
    {
        private IConfigManager m_cfgForm;
        private ModCafe24 m_ModCafe24;
        public Cafe24WebLoginWindow()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);

            m_ModCafe24 = ModCafe24.Instance;
        }

        /// <summary>
        /// Only navigations that start with the redirect prefix are parsed, and the parsing expects
        /// code= to come before &amp;state=. For a query of ?code=abc&amp;state=xyz, code starts
        /// five characters after "code=" and runs up to "&amp;state=", giving abc, and state takes
        /// the remaining xyz.
        /// </summary>
        private void wb_Navigating(object sender, System.Windows.Navigation.NavigatingCancelEventArgs e)
        {
            address.Text = e.Uri.OriginalString;

            if (m_ModCafe24.Cafe24OauthInfo.Redirect != null &&
                e.Uri.ToString().StartsWith(m_ModCafe24.Cafe24OauthInfo.Redirect))
            {
                var code = e.Uri.ToString().Substring(e.Uri.ToString().IndexOf("code=") + 5,
                    e.Uri.ToString().IndexOf("&state=") - (e.Uri.ToString().IndexOf("code=") + 5));
                var state = e.Uri.ToString().Substring(e.Uri.ToString().IndexOf("&state=") + 7,
                    e.Uri.ToString().Length - (e.Uri.ToString().IndexOf("&state=") + 7));

                if (m_ModCafe24.RequestAccessToken(GVar.Db, code))
                {
                    this.DialogResult = true;
                    this.Close();
                }                   
            }
        }
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            // ServicePointManager.SecurityProtocol is static, so this choice applies to the whole
            // process and not only to this window.
            System.Net.ServicePointManager.SecurityProtocol =
                (System.Net.SecurityProtocolType)(System.Net.SecurityProtocolType.Tls13 | System.Net.SecurityProtocolType.Tls12 | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Ssl3);

            wb.Navigate(m_ModCafe24.RequestCafe24Oauth());
        }

        private void address_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter in the address box navigates to the typed text, and that navigation then
                // also passes through wb_Navigating.
                wb.Navigate(address.Text);
            }
        }
    }
}
