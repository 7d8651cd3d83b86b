/*
 * Shows a login dialog that reads an ID and password, posts them to a web login script and, on an
 * "[ok]" reply, fills MembInfo and ends with DialogResult true. btnLogin_Click runs isValid, then
 * IsLoginOk, which calls GetRegistrationInfo for the HTTP round trip and parses the reply fields
 * into MembInfo. Three failed attempts close the window, and some server errors close it at once.
 * The saved ID, the encrypted password and the save-password flag are read from application
 * settings on load and written back on every close, whether or not login succeeded.
 */
using System;
using System.Text;
using System.Windows;

using J3Main.Modules;
using MjLib;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// LoginWebWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class LoginWebWindow : Window
    {
        /// <summary>
        /// Counts failed login attempts over this window's lifetime and is never reset, so the
        /// third failure at any point closes the dialog.
        /// </summary>
        int m_iTryLoginCount;

        /// <summary>
        /// Holds the member data parsed from the server reply, for the caller to read after the
        /// dialog returns true; until a login succeeds it keeps the CMemberInfo defaults.
        /// </summary>
        public CMemberInfo MembInfo { get; private set; }

        public LoginWebWindow()
        {
            InitializeComponent();

            MembInfo = new CMemberInfo();
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            string uid = txtUserID.Text.Trim();
            string pwd = txtPassword.Password.Trim();

            if (!isValid(uid, pwd))
            {
                return;
            }

            // On failure IsLoginOk may already have closed the window (server codes other than 1),
            // yet the count and focus steps below still run.
            if (!IsLoginOk(uid, pwd))
            {
                ++m_iTryLoginCount;

                // Example: after the first and second failures focus returns for a retry; the
                // third makes m_iTryLoginCount 3 and closes the window.
                if (m_iTryLoginCount >= 3)
                {
                    MsgBox.ShowInformation("제한된 암호 입력횟수(3번)를 초과하였습니다.");
                    this.Close();
                    return;
                }

                if (txtPassword.IsEnabled)
                {
                    txtPassword.Focus();
                }
                else
                {
                    txtUserID.Focus();
                }
            }
            else
            {
                // Setting DialogResult ends the modal dialog; MembInfo has already been filled by
                // IsLoginOk at this point.
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Works on trimmed input, so a whitespace-only ID or password counts as empty; the ID is
        /// checked first and focus moves to the first empty box.
        /// </summary>
        private bool isValid(string uid, string pwd)
        {
            if (uid == string.Empty)
            {
                MsgBox.ShowInformation("아이디를 입력해 주십시요.", "아이디 확인");
                txtUserID.Focus();
                return false;
            }

            if (pwd == string.Empty)
            {
                MsgBox.ShowInformation("비밀번호를 입력해 주십시요.", "비밀번호 확인");
                txtPassword.Focus();
                return false;
            }
            return true;
        }

        private bool IsLoginOk(string uid, string upwd)
        {
            String result;
            int errno;

            // errno stays 0 unless the reply is "[err]" with a non-empty msg and a numeric cd, and
            // only cd 1 leaves the dialog open for another try; e.g. a non-"[ok]" reply without cd
            // gives errno 0 and closes the window.
            if (!GetRegistrationInfo(uid, upwd, out result, out errno))
            {
                // 상용서버 응답없음
                if (errno != 1)
                    this.Close();
                
                return false;
            }

            MembInfo.LoginID = uid;
            // Any "isend" value other than "1", including a missing one, gives false.
            MembInfo.IsEndDate = (NetUtil.WebResultParseData(result, "isend") == "1");
            MembInfo.EndDay = NetUtil.WebResultParseData(result, "edate");

            return true;
        }

        /// <summary>
        /// Posts the ID and password as form fields in UTF-8 and returns true only when the reply
        /// text starts with "[ok]"; otherwise it shows a message and returns false. The wait cursor
        /// and WaitDialog cover the blocking call.
        /// </summary>
        private bool GetRegistrationInfo(string uid, string upwd, out String result, out int errno)
        {
            result = string.Empty;
            errno = 0;

            String url = "http://" + GVar.WAS_RALNETIA_URL + "/login/web_membinfo.php";
            String postParam = String.Format("&uid={0}&passwd={1}", uid, upwd);

            this.Cursor = System.Windows.Input.Cursors.Wait;
            WaitDialog wait = new WaitDialog(this, "회원 사용자 여부를 확인중입니다. 잠시만 기다려주세요...");
            result = NetUtil.GetWebPostResult(url, postParam, Encoding.UTF8, Encoding.UTF8);
            wait.Close();
            this.Cursor = System.Windows.Input.Cursors.Arrow;

            // For "[err]" replies the msg field is shown, or the whole reply when msg is empty;
            // any other reply text is shown as is.
            if (!result.StartsWith("[ok]"))
            {
                string msg;

                if (result.StartsWith("[err]"))
                {
                    msg = NetUtil.WebResultParseData(result, "msg");
                    if (msg == string.Empty)
                    {
                        msg = result;
                    }
                    else
                    {
                        // cd is read only when msg was found; if it does not parse, TryParse
                        // leaves errno at 0.
                        int.TryParse(NetUtil.WebResultParseData(result, "cd"), out errno);
                    }
                }
                else
                {
                    msg = result;
                }

                MsgBox.ShowInformation(msg);
                return false;
            }
            return true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A stored ID of "mj" is shown as an empty box.
            txtUserID.Text = Properties.Settings.Default.Login1ID;
            if (txtUserID.Text == "mj")
            {
                txtUserID.Text = string.Empty;
            }

            // The password is stored AES-encrypted with GVar.CRYPT_KEY and decrypted here;
            // Window_Closing writes it back the same way.
            txtPassword.Password = MjLib.Crypto.DecryptAES128(Properties.Settings.Default.Login1Passwd, GVar.CRYPT_KEY);

            chkSavePwd.IsChecked = Properties.Settings.Default.Login1PasswdSaved;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Puts the caret in the ID box when no ID was restored, otherwise in the password box.
            if (txtUserID.Text == string.Empty)
            {
                txtUserID.Focus();
            }
            else
            {
                txtPassword.Focus();
            }

        }

        /// <summary>
        /// Runs on every close, including after a failed or cancelled login. A blank ID does not
        /// overwrite the saved one, and an unchecked save-password box clears the stored password.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (txtUserID.Text.Trim() != string.Empty)
            {
                Properties.Settings.Default.Login1ID = txtUserID.Text;
            }

            Properties.Settings.Default.Login1Passwd = ((bool)chkSavePwd.IsChecked) ? MjLib.Crypto.EncryptAES128(txtPassword.Password, GVar.CRYPT_KEY) : string.Empty;
            Properties.Settings.Default.Login1PasswdSaved = (bool)chkSavePwd.IsChecked;

            Properties.Settings.Default.Save();
        }

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Enter in the password box takes the same path as clicking the login button; Handled
        /// stops further processing of the key.
        /// </summary>
        private void txtPassword_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                ControlsUtil.PerformClick(btnLogin);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Selecting all on focus lets a retyped password replace the old one, e.g. after a failed
        /// attempt focuses this box again.
        /// </summary>
        private void txtPassword_GotKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            txtPassword.SelectAll();
        }

        private void txtPassword_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ControlsUtil.PreviewMouseLeftButtonDownCommon(sender, e);
        }

        private void txtPassword_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            ControlsUtil.MyMoveFocus(sender, e, false);
        }

        private void btnFindIdPw_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(@"http://www.software-vendor.example//html/millennium/findidpw.php");
        }

        public class CMemberInfo
        {
            public string LoginID { get; set; }
            public bool IsEndDate { get; set; }
            public string EndDay { get; set; }

            /// <summary>
            /// Defaults are IsEndDate true and empty strings, which is what the caller sees if no
            /// login succeeded.
            /// </summary>
            public CMemberInfo()
            {
                IsEndDate = true;
                EndDay = string.Empty;
                LoginID = string.Empty;
            }
        }
    }
}
