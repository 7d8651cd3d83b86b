// LoginFirstWindow: the start's login, opened by App.Application_Startup; the first commit lacks it,
// so it is written from what the start needs: the member (C/S) login at the licence server
// (login/cs_login_v3.php, NetUtil routes it) gives GVar.License and the registered database,
// App.AppInit opens it, the user logs in against employees, and MainWindow opens.
// The reply is read as NetUtil and LoginWebWindow read it: "[ok];id=..;.." (id: the member's DB ID,
// License.RegisterID) or "[err];msg=..;cd=..". The database is j3_<id> with user <id>, as OffLineSync
// forms them from J3Main's DB user (the other connections add _tmp, _cal, _off). No other key of the
// reply is in the sources, so the expiry date and licence options stay unknown and their checks refuse.
using System;
using System.Data.Common;
using System.Text;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;

namespace J3Main
{
    public partial class LoginFirstWindow : Window
    {
        public LoginFirstWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (DXSplashScreen.IsActive == true)
            {
                DXSplashScreen.Close();
            }

            if (Settings.Default.Login1Auto)
            {
                txtUserID.Text = Settings.Default.Login1ID;
            }
            if (Settings.Default.Login2Auto)
            {
                txtPassword.Password = Crypto.DecryptAES128(Settings.Default.Login1Passwd, GVar.CRYPT_KEY);
            }
            chkSavePwd.IsChecked = Settings.Default.Login1PasswdSaved;

            if (txtUserID.Text == string.Empty) txtUserID.Focus();
            else if (txtPassword.Password == string.Empty) txtPassword.Focus();
            else txtLoginID.Focus();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (txtUserID.Text.Trim() != string.Empty)
            {
                Settings.Default.Login1ID = txtUserID.Text.Trim();
            }
            Settings.Default.Login1PasswdSaved = chkSavePwd.IsChecked == true;
            Settings.Default.Login1Passwd = Settings.Default.Login1PasswdSaved ? Crypto.EncryptAES128(txtPassword.Password, GVar.CRYPT_KEY) : string.Empty;
            Settings.Default.Save();
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            string uid = txtUserID.Text.Trim();
            if (uid == string.Empty)
            {
                MsgBox.ShowInformation("아이디를 입력해 주십시요.", "아이디 확인");
                txtUserID.Focus();
                return;
            }
            if (txtPassword.Password == string.Empty)
            {
                MsgBox.ShowInformation("비밀번호를 입력해 주십시요.", "비밀번호 확인");
                txtPassword.Focus();
                return;
            }

            // 회원 로그인과 DB 열기는 한 번만 (사용자 로그인이 틀리면 다시 입력)
            if (GVar.Db == null)
            {
                if (!IsMemberLoginOk(uid, txtPassword.Password))
                {
                    txtPassword.Focus();
                    return;
                }

                App app = (App)Application.Current;
                if (!app.CheckMultipleInstances2(GVar.License.RegisterID))
                {
                    return;
                }
                if (!app.AppInit(GVar.License.RegisterDbIp, GVar.License.RegisterDbName, GVar.License.RegisterID))
                {
                    // 프로그램보다 새 DB에서 "업데이트"를 고른 경우
                    if (AppDbPatch.IsAppUpgrading)
                        new AppUpdate().ShowUpdateWindow(null, false, true);
                    app.Shutdown();
                    return;
                }
            }

            object code = GVar.Db.ExecuteScalarObject("SELECT code FROM employees WHERE hidden = 0 AND login_id = @login_id AND login_passwd = @login_passwd",
                new DbParameter[] {
                    GVar.Db.CreateDbParameter("@login_id", txtLoginID.Text),
                    GVar.Db.CreateDbParameter("@login_passwd", Crypto.GetSHA256Hash(txtLoginPasswd.Password)) });
            if (code == null || code == DBNull.Value)
            {
                MessageBox.Show(Properties.Resources.Str04131, Properties.Resources.Str04115);
                txtLoginPasswd.Focus();
                return;
            }

            int userCode = Convert.ToInt32(code);
            if (!GMod.LoadLoginUserInfo(userCode) || !GMod.CheckSecurityAll(userCode))
            {
                return;
            }

            // 로그인 기록, 접속자 수 검사
            GVar.ConnectMng.UpdateLoginInfo();
            if (!GVar.ConnectMng.CheckLicenseUserCount(this))
            {
                return;
            }

            // Allalor 전용이면 최종마감일자 초기화 (사번 1번 Allalor 관리자는 제한 없음)
            if (GVar.ConfigDB.AddonAllalor)
            {
                DateTime closeDt;
                if (userCode == 1 || !DateTime.TryParse(GVar.ConfigDB.GetValue("최종마감일자", "1900-01-01"), out closeDt)) closeDt = new DateTime(1900, 1, 1);
                GVar.ConfigDB.LastClosingDate = closeDt;
            }

            if (!Settings.Default.AppIntroSkip)
            {
                new AppIntroWindow().ShowDialog();
            }

            MainWindow wndMain = new MainWindow();
            Application.Current.MainWindow = wndMain;
            wndMain.Show();
            this.Close();
        }

        /// <summary>
        /// 회원(C/S) 로그인: 라이선스 서버에서 등록 정보를 받아 GVar.License에 둔다.
        /// </summary>
        private bool IsMemberLoginOk(string _uid, string _pwd)
        {
            string url = "http://" + GVar.WAS_MJSOFT_URL + "/login/cs_login_v3.php";
            string postParam = string.Format("&uid={0}&passwd={1}", Uri.EscapeDataString(_uid), Uri.EscapeDataString(_pwd));

            this.Cursor = Cursors.Wait;
            string result = NetUtil.GetWebPostResult(url, postParam, Encoding.UTF8, Encoding.UTF8, true, _uid);
            this.Cursor = Cursors.Arrow;

            LicenseInfo license = LoginReply.Read(result);
            if (license == null)
            {
                string msg = NetUtil.WebResultParseData(result, "msg");
                MsgBox.ShowInformation(msg == string.Empty ? result : msg, GMod.GetApplicationProductName());
                return false;
            }
            license.sLoginPass = _pwd;

            // 사용기한 검사
            if (license.ExpirationDate < DateTime.Today)
            {
                MsgBox.ShowInformation("사용기한이 지났습니다.\n사용기한은 " + license.ExpirationDate.ToString("yyyy년 MM월 dd일") + "까지 입니다.", GMod.GetApplicationProductName());
                return false;
            }

            GVar.License = license;
            license.SetLicenseOptions(string.Empty);
            return true;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void txtPassword_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ControlsUtil.PreviewMouseLeftButtonDownCommon(sender, e);
        }

        private void txt_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (ControlsUtil.MyMoveFocus(sender, e, false))
            {
                e.Handled = true;
            }
        }

        private void txtLoginPasswd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnLogin);
                e.Handled = true;
            }
            else
            {
                GMod.CheckCapsLock(txtLoginPasswd);
            }
        }
    }

    /// <summary>
    /// 회원 로그인 응답("[ok];id=..")의 라이선스: 등록 ID와 그 DB(j3_ID). 응답이 [ok]가 아니거나 id가 없으면 null.
    /// </summary>
    static class LoginReply
    {
        internal static LicenseInfo Read(string _result)
        {
            string id = _result.StartsWith("[ok]") ? NetUtil.WebResultParseData(_result, "id") : string.Empty;
            if (id == string.Empty)
                return null;
            return new LicenseInfo { RegisterID = id, RegisterDbName = "j3_" + id };
        }
    }
}
