using System.Windows;
using System.Windows.Controls;
using MjLib;

namespace J3Main
{
    /// <summary>
    /// 웹팩스 / 메일 발송 서비스 로그인 (the outside sending service whose points pay for faxes and mails).
    /// The callers set the title, the notice (dpNoticeCS, lbNotice1), the auto-login box and m_bFax, and
    /// on true read the account: m_sPtUserID, m_sPtUserName, m_nCurPoint, m_bFixedPoint, m_sExprieDate.
    /// The service itself is an outside web service, not rebuilt here: the window keeps the ID
    /// and the auto-login choice in the user config, and a login answers that the service cannot be
    /// reached (the dialog then returns false and nothing is sent).
    /// </summary>
    public class EmailLoginWindow : Window
    {
        public readonly TextBox txtUserID = new TextBox { Width = 180, Margin = new Thickness(4) };
        public readonly PasswordBox txtPassword = new PasswordBox { Width = 180, Margin = new Thickness(4) };
        public readonly CheckBox chkAutoLogin = new CheckBox { Content = "자동 로그인", Margin = new Thickness(4), Visibility = Visibility.Collapsed };
        public readonly DockPanel dpNoticeCS = new DockPanel { Margin = new Thickness(4) };
        public readonly Label lbNotice1 = new Label { Content = "발송 서비스 도입 문의" };
        public readonly Button btnLogin = new Button { Content = "로그인", Width = 80, Margin = new Thickness(4), IsDefault = true };
        public readonly Button btnClose = new Button { Content = "닫기", Width = 80, Margin = new Thickness(4), IsCancel = true };

        /// <summary>로그인 확인을 하는지 (the callers set it)</summary>
        public bool m_bChkLogin = false;
        /// <summary>팩스 발송용 로그인 (false: 메일)</summary>
        public bool m_bFax = false;

        /// <summary>the account, set by a successful login</summary>
        public long m_nCurPoint = 0;
        public bool m_bFixedPoint = false;
        public string m_sExprieDate = string.Empty;
        public string m_sPtUserID = string.Empty;
        public string m_sPtUserName = string.Empty;

        private readonly IConfigManager m_cfgForm;

        public EmailLoginWindow()
        {
            Title = "발송 서비스 로그인";
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            Grid grid = new Grid { Margin = new Thickness(8) };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            for (int i = 0; i < 3; i++) grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            AddCell(grid, new Label { Content = "아이디" }, 0, 0);
            AddCell(grid, txtUserID, 0, 1);
            AddCell(grid, new Label { Content = "비밀번호" }, 1, 0);
            AddCell(grid, txtPassword, 1, 1);
            AddCell(grid, chkAutoLogin, 2, 1);

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(btnLogin);
            buttons.Children.Add(btnClose);
            dpNoticeCS.Children.Add(lbNotice1);

            StackPanel back = new StackPanel();
            back.Children.Add(grid);
            back.Children.Add(dpNoticeCS);
            back.Children.Add(buttons);
            Content = back;

            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            txtUserID.Text = m_cfgForm.GetValue("UserID", string.Empty);
            chkAutoLogin.IsChecked = bool.Parse(m_cfgForm.GetValue("AutoLogin", false.ToString()));

            btnLogin.Click += btnLogin_Click;
        }

        private static void AddCell(Grid _grid, UIElement _el, int _row, int _col)
        {
            Grid.SetRow(_el, _row);
            Grid.SetColumn(_el, _col);
            _grid.Children.Add(_el);
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            if (txtUserID.Text.Trim() == string.Empty)
            {
                MessageBox.Show("아이디를 입력하세요.", Title);
                txtUserID.Focus();
                return;
            }
            m_cfgForm.SetValue("UserID", txtUserID.Text.Trim());
            m_cfgForm.SetValue("AutoLogin", (chkAutoLogin.IsChecked == true).ToString());

            // the sending service is outside (not rebuilt): no account can be confirmed
            MessageBox.Show("발송 서비스에 연결할 수 없습니다. 로그인하지 못했습니다.", Title);
        }
    }
}
