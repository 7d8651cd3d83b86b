// EmailSMTPOptionWindow: 전자세금계산서 메일을 보낼 서버(SMTP) 설정. 전자세금계산서 서버의 회원정보(members)를
// ModETax_OpenNet.GetSmtpInfoDataTable로 읽고 UpdateMemberRow로 저장한다 (같은 사업자번호의 다른 회원도 함께).
// UserId: 로그인한 전자세금계산서 아이디, CompSn: 사업자번호(숫자).
using System.Data;
using System.Windows;
using J3Main.BaseClasses;

namespace J3Main
{
    public partial class EmailSMTPOptionWindow : Window
    {
        public string UserId { get; set; }
        /// <summary>
        /// CompSn is written with format "0", so 1234567890 becomes "1234567890" with no separators
        /// or decimals.
        /// </summary>
        public double CompSn { get; set; }

        private DataRow m_drMember;

        public EmailSMTPOptionWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Without a member row for UserId the window closes at once, so nothing can be saved.
            DataTable dt = ModETax_OpenNet.GetSmtpInfoDataTable(UserId);
            if (dt == null || dt.Rows.Count == 0)
            {
                Close();
                return;
            }

            m_drMember = dt.Rows[0];
            // Only a stored mail_tran_type of 1 selects the second entry. Any other value selects
            // the first.
            cmbTranType.SelectedIndex = GMod.ConvertToInt(m_drMember["mail_tran_type"]) == 1 ? 1 : 0;
            txtHost.Text = m_drMember["mail_host"].ToString();
            txtPort.Text = m_drMember["mail_port"].ToString();
            txtUserId.Text = m_drMember["mail_user_id"].ToString();
            txtPassword.Password = m_drMember["mail_user_pass"].ToString();
            txtFrom.Text = m_drMember["mail_from"].ToString();
            chkGmail.IsChecked = m_drMember["mail_gmail_yn"].ToString() == "Y";
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Host, port and sender address are required only when the second transfer type is
            // chosen.
            if (cmbTranType.SelectedIndex == 1 && (txtHost.Text.Trim() == "" || txtPort.Text.Trim() == "" || txtFrom.Text.Trim() == ""))
            {
                MessageBox.Show("SMTP 서버, 포트, 보내는 주소를 입력하세요.", Properties.Resources.Str01055);
                return;
            }

            // companyNum is filled only when it is empty, so an existing value is kept.
            if (m_drMember["companyNum"].ToString() == "")
                m_drMember["companyNum"] = CompSn.ToString("0");
            m_drMember["mail_tran_type"] = cmbTranType.SelectedIndex;
            m_drMember["mail_host"] = txtHost.Text.Trim();
            m_drMember["mail_port"] = txtPort.Text.Trim();
            m_drMember["mail_user_id"] = txtUserId.Text.Trim();
            // The password is stored exactly as typed, without the trimming applied to the other
            // text fields.
            m_drMember["mail_user_pass"] = txtPassword.Password;
            m_drMember["mail_from"] = txtFrom.Text.Trim();
            m_drMember["mail_gmail_yn"] = chkGmail.IsChecked == true ? "Y" : "N";

            // On a failed update the dialog stays open, and the edited values remain in the row.
            if (!ModETax_OpenNet.UpdateMemberRow(m_drMember))
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL, Properties.Resources.Str01055);
                return;
            }

            DialogResult = true;
        }
    }
}
