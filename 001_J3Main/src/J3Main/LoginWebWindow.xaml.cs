using System;
using System.Net;
using System.Text;
using System.Windows;

using MjLib;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// RestoreJego3's member login (as J3Main's LoginWebWindow): DialogResult is true and
    /// MembInfo.LoginID is set once the member server accepts the ID and password.
    /// </summary>
    public partial class LoginWebWindow : Window
    {
        int m_iTryLoginCount;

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

            if (uid == string.Empty)
            {
                MsgBox.ShowInformation("아이디를 입력해 주십시요.", "아이디 확인");
                txtUserID.Focus();
                return;
            }

            if (pwd == string.Empty)
            {
                MsgBox.ShowInformation("비밀번호를 입력해 주십시요.", "비밀번호 확인");
                txtPassword.Focus();
                return;
            }

            if (!IsLoginOk(uid, pwd))
            {
                if (!this.IsVisible)
                    return;

                if (++m_iTryLoginCount >= 3)
                {
                    MsgBox.ShowInformation("제한된 암호 입력횟수(3번)를 초과하였습니다.", "");
                    this.Close();
                    return;
                }
                txtPassword.Focus();
                return;
            }

            this.DialogResult = true;
        }

        /// <summary>
        /// Posts the ID and password to web_membinfo.php; the answer is "[ok];key=value;..." or
        /// "[err];cd=..;msg=..;". An error other than code 1 (wrong ID or password) closes the window.
        /// </summary>
        private bool IsLoginOk(string uid, string upwd)
        {
            String url = "http://" + GVar.WAS_RALNETIA_URL + "/login/web_membinfo.php";
            String postParam = String.Format("&uid={0}&passwd={1}", Uri.EscapeDataString(uid), Uri.EscapeDataString(upwd));
            String result;

            this.Cursor = System.Windows.Input.Cursors.Wait;
            WaitDialog wait = new WaitDialog(this, "회원 사용자 여부를 확인중입니다. 잠시만 기다려주세요...");
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                    result = client.UploadString(url, postParam);
                }
            }
            catch (WebException)
            {
                result = string.Empty;
            }
            wait.Close();
            this.Cursor = System.Windows.Input.Cursors.Arrow;

            if (!result.StartsWith("[ok]"))
            {
                int errno = 0;
                string msg = result;
                if (result.StartsWith("[err]") && WebResultParseData(result, "msg") != string.Empty)
                {
                    msg = WebResultParseData(result, "msg");
                    int.TryParse(WebResultParseData(result, "cd"), out errno);
                }

                MsgBox.ShowInformation(msg, "");
                // 상용서버 응답없음
                if (errno != 1)
                    this.Close();
                return false;
            }

            MembInfo.LoginID = uid;
            return true;
        }

        private static string WebResultParseData(string resultAllText, string skey)
        {
            int nPos = resultAllText.IndexOf(string.Format(";{0}=", skey));
            if (nPos == -1)
                return string.Empty;

            nPos += (skey.Length + 2);
            int nEndPos = resultAllText.IndexOf(";", nPos);
            if (nEndPos == -1)
                nEndPos = resultAllText.Length;

            return resultAllText.Substring(nPos, nEndPos - nPos);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            txtUserID.Focus();
        }

        public class CMemberInfo
        {
            public string LoginID { get; set; } = string.Empty;
        }
    }
}
