/*
 * Collects a company name, mobile number and email in a dialog and inserts them as one row into a
 * MySQL table. Loading the window opens the connection and closes the window if that fails, and
 * closing the window always tries to close the connection. The save button checks the three
 * fields, builds the INSERT text with quote-escaped values, and sets DialogResult to true only
 * when the insert reports at least one affected row.
 */
using MjLib.DB;
using System;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    /// <summary>
    /// FirstMjLoginWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class FirstMjLoginWindow : Window
    {
        private Database m_db_log = new DbMySQL();

        #region DB 정보

        private const string m_SdbIp = "xxx";
        private const string m_SdbName = "xxx";
        private const string m_SdbId = "xxx";
        private const string m_SdbPass = "xxx";

        #endregion DB 정보

        public FirstMjLoginWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Closing here when the connection cannot be opened ends the dialog before anything
            // can be saved.
            if (!DB_Open()) { this.Close(); return; }
        }

        private bool DB_Open()
        {
            // Database Open
            if (!m_db_log.OpenDB(m_SdbIp, m_SdbId, m_SdbPass, m_SdbName, ";allow user variables=true;CharSet=utf8;default command timeout=0;")) return false;

            return true;
        }

        private void DB_Close()
        {
            try
            {
                // Any exception from closing is discarded so it cannot interrupt the window's
                // closing.
                m_db_log.CloseDB(true);
            }
            catch (Exception) { }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            DB_Close();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {

            if (!TextIsValid()) return;
            if (SaveData())
            {
                // Setting DialogResult closes the modal dialog and returns true to the caller; on
                // failure the dialog stays open so the user can retry.
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// The checks stop at the first empty field, show its message and focus it; text made only
        /// of spaces passes.
        /// </summary>
        private bool TextIsValid()
        {
            if (txtCompName.Text == "")
            {
                MessageBox.Show("상호명을 입력하여 주십시오.", "확인");
                txtCompName.Focus();
                return false;
            }

            if (txtTelno.Text == "")
            {
                MessageBox.Show("휴대폰번호를 입력하여 주십시오.", "확인");
                txtTelno.Focus();
                return false;
            }

            if (txtEmail.address == "")
            {
                MessageBox.Show("이메일을 입력하여 주십시오.", "확인");
                txtEmail.Focus();
                return false;
            }

            return true;
        }

        private static string EscapeSql(string value)
        {
            if (value == null) return string.Empty;
            // For example, O'Neil\ becomes O''Neil\\, so the value stays inside its single-quoted
            // literal.
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        private bool SaveData()
        {
            string sqlText = string.Empty;

            sqlText = "";
            sqlText = "INSERT INTO `adopt_mag`";
            sqlText += " (`flow_date`, `flow_method`, `flow_path`, `custname`, `hpno`, `email`, `ucode`)";
            sqlText += " VALUES (";
            sqlText += "'" + DateTime.Now.ToString("yyyy-MM-dd") + "'";
            sqlText += ", 'MJ데모'";
            sqlText += ", ''";
            sqlText += ", '" + EscapeSql(txtCompName.Text) + "'";
            sqlText += ", '" + EscapeSql(txtTelno.Text) + "'";
            sqlText += ", '" + EscapeSql(txtEmail.address) + "'";
            sqlText += ", 50";
            sqlText += ")";

            // An affected-row count of zero or less counts as a failed save.
            if (m_db_log.ExecuteNonQuery(sqlText) <= 0)
            {
                MessageBox.Show("사용자 정보 저장을 실패하였습니다.", "확인");
                return false;
            }

            return true;
        }

    }
}
