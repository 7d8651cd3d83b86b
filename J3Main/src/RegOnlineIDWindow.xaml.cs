/*
 * Shows a modal login dialog that checks a user ID and password against a web endpoint and, on
 * success, stores the ID in m_sLogId and sets DialogResult to true. Clicking login, or pressing
 * Return in the password box, runs isValid for local checks and then IsLoginOk. IsLoginOk
 * delegates to GetRegistrationInfo, which sends the HTTP POST and maps the response string to a
 * success flag and errno. The failure counter lasts for the window's lifetime, so the third
 * rejected attempt closes the dialog. When the window loads, the background image is picked from
 * the configured language.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// RegOnlineIDWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class RegOnlineIDWindow : Window
    {
        /// <summary>
        /// Counts server-rejected logins; input stopped by isValid never reaches the server, so it
        /// does not count here.
        /// </summary>
        int m_iTryLoginCount = 0;
        /// <summary>
        /// Holds the culture image path last applied; ChangeCultureImage compares against it to
        /// skip reloading an unchanged background.
        /// </summary>
        private string m_imageRoot = @"/Images/";

        /// <summary>
        /// Set only on a successful login, so callers can read it after ShowDialog returns true;
        /// otherwise it stays empty.
        /// </summary>
        public string m_sLogId { get; set; }

        public RegOnlineIDWindow()
        {
            InitializeComponent();

            m_sLogId = "";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ChangeCultureImage(Properties.Settings.Default.Language);

            System.Windows.Media.BrushConverter brushConverter = new System.Windows.Media.BrushConverter();
            System.Windows.Media.Brush brush = (System.Windows.Media.Brush)brushConverter.ConvertFrom("#FF0E998E");
            // Freezing makes the brush immutable, so WPF can share it without tracking changes.
            brush.Freeze();
            grdSetNet.Background = brush;
            
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        /// <summary>
        /// ContentRendered fires after the first render, so focus set here takes effect; a
        /// prefilled ID sends focus straight to the password box.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (txtUserID.Text == string.Empty)
            {
                txtUserID.Focus();
            }
            else
            {
                txtPassword.Focus();
            }
        }

        private void btnLinkURL_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.vendor.example/html/millennium/join.php");
        }

        private void btnFindIDPwd_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.vendor.example//html/millennium/findidpw.php");
        }

        private void txtPassword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Raising ClickEvent runs btnLogin_Click just as a mouse click would; marking the
                // key handled stops Return from travelling further.
                btnLogin.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                e.Handled = true;
            }
            else
            {
                GMod.CheckCapsLock(txtPassword);
            }
        }

        private void txtPassword_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            txtPassword.SelectAll();
        }

        private void txtPassword_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            J3Main.Modules.ControlsUtil.PreviewMouseLeftButtonDownCommon(sender, e);
        }

        private void txtPassword_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            J3Main.Modules.ControlsUtil.MyMoveFocus(sender, e, false);
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            // Both values are trimmed, so surrounding spaces are neither sent nor treated as
            // content.
            string uid = txtUserID.Text.Trim();
            string pwd = txtPassword.Password.Trim();

            if (!isValid(uid, pwd))
            {
                return;
            }

            if (!IsLoginOk(uid,pwd))
            {
                m_iTryLoginCount++;
                // The count goes 1, 2, 3 over successive failures, and at 3 the dialog closes
                // without setting DialogResult.
                if(m_iTryLoginCount >= 3)
                {
                    MjLib.MsgBox.ShowInformation(Properties.Resources.Str06236, "");
                    this.Close();
                }
                else
                {
                    if (txtPassword.IsEnabled)
                    {
                        txtPassword.Focus();
                    }
                    else
                    {
                        txtUserID.Focus();
                    }
                }
            }
            else
            {
                // Assigning DialogResult closes the dialog and makes ShowDialog return true.
                this.m_sLogId = uid;
                DialogResult = true;
            }
        }

        private bool isValid(string uid, string pwd)
        {
            if (uid == string.Empty)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str04113, Properties.Resources.Str06237);
                txtUserID.Focus();
                return false;
            }

            // The empty check above guarantees at least one character, so Substring(0, 1) cannot
            // throw; an ID such as "1abc" is rejected.
            if (MjLib.DataVerify.IsNumeric(uid.Substring(0, 1)))
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str06238, Properties.Resources.Str06237);
                txtUserID.Focus();
                return false;
            }

            // Matching is exact and case-sensitive, so "Admin" passes this check.
            switch(uid)
            {
                case "root":    
                case "admin":
                case "system":
                    MjLib.MsgBox.ShowInformation(uid + Properties.Resources.Str06241, Properties.Resources.Str06237);
                    txtUserID.Focus();
                    return false;
            }

            if (pwd == string.Empty)
            {
                MjLib.MsgBox.ShowInformation(Properties.Resources.Str06246, Properties.Resources.Str06244);
                txtPassword.Focus();
                return false;
            }
            
            return true;
        }

        private bool IsLoginOk(string uid, string upwd)
        {
            int csAppCode = 53;
            string strResult = string.Empty;
            int errno = 0;

            if (false == GetRegistrationInfo(uid, upwd, csAppCode, out strResult, out errno) )
            {
                // errno 1 marks a recognised rejection and keeps the window open for a retry; any
                // other failure closes it.
                if(errno != 1)
                {
                    this.Close();
                }

                return false;
            }

            return true;
        }

        private bool GetRegistrationInfo(string uid, string upwd, int csAppCode, out string result, out int errno)
        {
            bool bRetVal = false;
            result = string.Empty;
            errno = 0;

            string postUri = @"https://" + GVar.RALNETIA_URL + "/html/loginProcessCS.php";
            // EscapeDataString encodes characters such as & or = in the ID or password, so they
            // cannot split the form fields.
            string postData = string.Format("&id={0}&pwd={1}", Uri.EscapeDataString(uid), Uri.EscapeDataString(upwd));
            this.Cursor = Cursors.Wait;
            WaitDialog splashWindow = new WaitDialog(this, Properties.Resources.Str06239);
            // The response string is returned directly by this call; the wait cursor and dialog
            // around it stay up until it returns.
            result = J3Main.Modules.NetUtil.GetWebPostResult(postUri, postData, System.Text.UTF8Encoding.UTF8, System.Text.UTF8Encoding.UTF8, true, "");
            splashWindow.Close();
            this.Cursor = Cursors.Arrow;
            string capStr = string.Empty;
            // Only the exact response "111" is success; "001" and "000" set errno to 1 with
            // different messages, and anything else, including an empty response, leaves errno at
            // 0.
            if (result == "111")
            {
                bRetVal = true;
            }
            else if (result == "001")
            {
                errno = 1;
                capStr = Properties.Resources.Str06240;
            } 
            else if (result == "000")
            {
		        errno = 1;
                capStr = Properties.Resources.Str06245;
            } 
            else
            {
                capStr = Properties.Resources.Str06243;
            }

            // On success capStr stays empty, so no message box is shown.
            if (capStr != "")
            {
                MjLib.MsgBox.ShowInformation(capStr, Properties.Resources.Str01055);
            }

            return bRetVal;
        }

        private void btnSetNet_Click(object sender, RoutedEventArgs e)
        {
        }

        void ChangeCultureImage(string cultureName)
        {
            string imageRoot = GMod.GetCultureImagePath(cultureName);

            // If the resolved path equals the initial "/Images/", no brush is built and the
            // background from the XAML stays in place.
            if (m_imageRoot == imageRoot)
            {
                return;
            }

            m_imageRoot = imageRoot;

            // The pack URI loads the image from the application's resources under the
            // culture-specific folder.
            this.Background = new ImageBrush { ImageSource = new BitmapImage(new Uri(@"pack://application:,,," + imageRoot + "DB인증.png")) };
        }
    }
}
