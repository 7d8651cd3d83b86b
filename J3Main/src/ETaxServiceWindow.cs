using System.Windows;
using System.Windows.Controls;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// The windows of the e-tax-invoice service account (TASP: 회원가입 ETaxJoinWindow, 로그인 ETaxLoginWindow)
    /// the tax-invoice screens open for the supplier's business number when EtaxDB says it has not passed
    /// membership: Params(사업자번호, 상호) then ShowDialog; the callers check EtaxDB.IsPassMember afterwards.
    /// ModETax_OpenNet.OPNET_LogIn opens the login without Params. The dialog returns true once the request
    /// passes; joining is a request to the outside service, not rebuilt here: it answers that the
    /// service cannot be reached.
    /// </summary>
    public abstract class ETaxServiceWindow : Window
    {
        public readonly TextBox txtCompSn = new TextBox { Width = 200, Margin = new Thickness(4), IsReadOnly = true };
        public readonly TextBox txtCompName = new TextBox { Width = 200, Margin = new Thickness(4), IsReadOnly = true };
        public readonly TextBox txtUserID = new TextBox { Width = 200, Margin = new Thickness(4) };
        public readonly PasswordBox txtPassword = new PasswordBox { Width = 200, Margin = new Thickness(4) };
        public readonly Button btnOk = new Button { Width = 80, Margin = new Thickness(4), IsDefault = true };
        public readonly Button btnClose = new Button { Content = "닫기", Width = 80, Margin = new Thickness(4), IsCancel = true };

        /// <summary>사업자번호 / 상호 of the supplier (set by Params)</summary>
        public string m_sCompSn = string.Empty;
        public string m_sCompName = string.Empty;

        private readonly Grid m_grid = new Grid { Margin = new Thickness(8) };

        protected ETaxServiceWindow(string _title, string _okText)
        {
            Title = _title;
            btnOk.Content = _okText;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            m_grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            m_grid.ColumnDefinitions.Add(new ColumnDefinition());
            AddRow("사업자번호", txtCompSn);
            AddRow("상호", txtCompName);
            AddRow("아이디", txtUserID);
            AddRow("비밀번호", txtPassword);

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(btnOk);
            buttons.Children.Add(btnClose);
            StackPanel back = new StackPanel();
            back.Children.Add(m_grid);
            back.Children.Add(buttons);
            Content = back;

            btnOk.Click += btnOk_Click;
        }

        /// <summary>a labelled entry row under the ones before</summary>
        protected void AddRow(string _label, FrameworkElement _input)
        {
            int row = m_grid.RowDefinitions.Count;
            m_grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Label label = new Label { Content = _label };
            Grid.SetRow(label, row);
            Grid.SetRow(_input, row);
            Grid.SetColumn(_input, 1);
            m_grid.Children.Add(label);
            m_grid.Children.Add(_input);
        }

        /// <summary>the supplier whose account this is</summary>
        public void Params(string _compSn, string _compName)
        {
            m_sCompSn = _compSn ?? string.Empty;
            m_sCompName = _compName ?? string.Empty;
            txtCompSn.Text = m_sCompSn;
            txtCompName.Text = m_sCompName;
        }

        /// <summary>the entries the request needs; false (and a message) when one is missing</summary>
        protected virtual bool IsValidInput()
        {
            if (txtUserID.Text.Trim() == string.Empty) { MessageBox.Show("아이디를 입력하세요.", Title); txtUserID.Focus(); return false; }
            if (txtPassword.Password == string.Empty) { MessageBox.Show("비밀번호를 입력하세요.", Title); txtPassword.Focus(); return false; }
            return true;
        }

        /// <summary>the service's request for the entries: true when it passed (the callers' own messages tell why not)</summary>
        protected virtual bool Request()
        {
            // joining is a request to the outside e-tax service (not rebuilt): nothing can be registered
            MessageBox.Show("전자세금계산서 서비스에 연결할 수 없습니다.", Title);
            return false;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (!IsValidInput()) return;
            if (Request()) DialogResult = true;
        }
    }

    /// <summary>전자세금계산서 서비스 회원가입 (see ETaxServiceWindow)</summary>
    public class ETaxJoinWindow : ETaxServiceWindow
    {
        public readonly TextBox txtCeoName = new TextBox { Width = 200, Margin = new Thickness(4) };
        public readonly TextBox txtEmail = new TextBox { Width = 200, Margin = new Thickness(4) };
        public readonly TextBox txtTelNo = new TextBox { Width = 200, Margin = new Thickness(4) };

        public ETaxJoinWindow()
            : base("전자세금계산서 회원가입", "가입")
        {
            AddRow("대표자", txtCeoName);
            AddRow("이메일", txtEmail);
            AddRow("전화번호", txtTelNo);
        }

        protected override bool IsValidInput()
        {
            if (!base.IsValidInput()) return false;
            if (txtEmail.Text.Trim() == string.Empty) { MessageBox.Show("이메일을 입력하세요.", Title); txtEmail.Focus(); return false; }
            return true;
        }
    }

    /// <summary>전자세금계산서 서비스 로그인 (see ETaxServiceWindow)</summary>
    public class ETaxLoginWindow : ETaxServiceWindow
    {
        public ETaxLoginWindow()
            : base("전자세금계산서 로그인", "로그인")
        {
        }

        /// <summary>
        /// for a business (Params): the e-mail invoice membership check, which passes the business in EtaxDB;
        /// else the e-tax (OPNET) login, which keeps the member in ModETax_OpenNet
        /// </summary>
        protected override bool Request()
        {
            if (m_sCompSn != string.Empty)
                return EtaxDB.CheckPWD(this, m_sCompSn, txtUserID.Text.Trim(), txtPassword.Password);
            return BaseClasses.ModETax_OpenNet.ETAX_V3_Init(txtUserID.Text.Trim(), txtPassword.Password, this);
        }
    }
}
