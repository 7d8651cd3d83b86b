/*
 * This window sets or clears a stored closing date after checking the user's permission, password
 * and the database's open connections. Window_Loaded calls InitControls, which shows the current
 * closing date and disables the clear button when no date is recorded. Window_ContentRendered
 * closes the window if the authority check fails. Both buttons ask for confirmation, then call
 * IsValid, then SaveData. SaveData writes the config value and closes the dialog with a true
 * result on success. The failed-password counter is shared by both buttons.
 */
namespace J3Main
{
    using DevExpress.Xpf.Core;
    using DevExpress.Xpf.Docking;
    using DevExpress.Xpf.Editors;
    using DevExpress.Xpf.Editors.Settings;
    using DevExpress.Xpf.Grid;
    using MjLib;
    using MjWpfControls;
    using System;
    using System.Data;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Data.Common;

    using J3Main.Modules;
    using System.Reflection;

    public partial class ClosingBooksWindow : Window, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Counts failed password checks from both buttons for the window's lifetime; IsValid ends
        /// the dialog with a false result on the third failure.
        /// </summary>
        int m_pwdCheckCnt = 0;

        public ClosingBooksWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (false == InitControls())
            {
                Close();
                return;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Uses the declaring type's name as the authority key; this runs after rendering, so a
            // denied user sees the window close at once.
            if (!GVar.Auth.CheckAuth(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.Name, DbObject.AuthorityType.VIEW_OR_USE, false))
            {
                this.Close();
                return;
            }
        }

        // PRIVATE METHODS
        private bool InitControls()
        {
            lblLastClosingDate.Content = DateTimeUtil.GetDate(GVar.ConfigDB.LastClosingDate);

            this.dtpClosingDate.ToDay();

            // For AddonAllalor with UserCode 1, SaveData always keeps LastClosingDate at
            // 1900-01-01, so the stored config value is read here instead.
            if (GVar.ConfigDB.AddonAllalor && GVar.LoginUser.UserCode == 1)
            {
                DateTime savedClosingDate;
                // The button is disabled when the stored value fails to parse or equals the
                // 1900-01-01 sentinel, which means no closing date.
                if (!DateTime.TryParse(GVar.ConfigDB.GetValue("최종마감일자", "1900-01-01"), out savedClosingDate) ||
                    System.Convert.ToDateTime(GVar.ConfigDB.GetValue("최종마감일자", "1900-01-01")) == new DateTime(1900, 1, 1))
                {
                    btnClearAll.IsEnabled = false;
                }
            }
            else if (GVar.ConfigDB.LastClosingDate == new DateTime(1900, 1, 1))
            {
                btnClearAll.IsEnabled = false;
            }

            return true;
        }

        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            string workTitle = J3Main.Properties.Resources.Str04031;
            if (MsgBox.ShowYesNo(string.Format(J3Main.Properties.Resources.Str04033, workTitle)) == MessageBoxResult.No)
                return;

            if (false == IsValid(false))
            {
                return;
            }

            SaveData(this.dtpClosingDate.DateTime, workTitle);
            // Once a date is set, clearing becomes possible again.
            btnClearAll.IsEnabled = true;
        }

        private void btnClearAll_Click(object sender, RoutedEventArgs e)
        {
            string workTitle = J3Main.Properties.Resources.Str00143;
            if (MsgBox.ShowYesNo(string.Format(J3Main.Properties.Resources.Str04033, workTitle) +
                                             "\n\n" + J3Main.Properties.Resources.Str06693) == MessageBoxResult.No)
                return;

            if (false == IsValid(true))
            {
                return;
            }

            // Clearing writes the 1900-01-01 sentinel, which InitControls reads as no closing
            // date.
            SaveData(new DateTime(1900, 1, 1), workTitle);
            btnClearAll.IsEnabled = false;
        }

        private static string EscapeSqlValue(string value)
        {
            // Doubles backslashes and single quotes so the text can sit inside a single-quoted SQL
            // literal, e.g. O'Brien becomes O''Brien; null becomes an empty string.
            return (value ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");
        }

        private bool IsValid(bool isCancelWork)
        {
            // The password counts as correct only if at least one employees row matches the login
            // id and the SHA-256 hash of the typed password.
            if (GVar.Db.GetRowCount("employees", "login_id = '" + EscapeSqlValue(GVar.LoginUser.UserID) +
                    @"' AND login_passwd = '" + MjLib.Crypto.GetSHA256Hash(txtPassword.Password) + "'", false) <= 0)
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str14204, "");
                txtPassword.Focus();

                m_pwdCheckCnt++;
                // The first and second failures only refocus the box; setting DialogResult on the
                // third closes the dialog.
                if (3 == m_pwdCheckCnt)
                {
                    MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04035);
                    this.DialogResult = false;
                    return false;
                }

                return false;
            }

            // Only closing does the date and connection checks; clearing needs just the password.
            if (false == isCancelWork)
            {
                // Compares the label's text with the picker's text, so choosing the date that is
                // already closed is rejected.
                if (lblLastClosingDate.Content.ToString() == this.dtpClosingDate.DateText)
                {
                    MsgBox.ShowInformation(J3Main.Properties.Resources.Str04029);
                    this.dtpClosingDate.Focus();
                    return false;
                }

                // 데이터 접속 중이 아닌 프로그램 Connection 갯수 체크
                int connectCnt = GVar.Db.GetConnectUsersCount(0, true);
                // A negative count is treated as a failure to count connections and blocks
                // closing.
                if (connectCnt < 0)
                {
                    MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04036);
                    return false;
                }

                // Any count above 1 blocks closing and shows the matching server sessions with
                // their users.
                if (connectCnt > 1)
                {
                    // 데이터 접속 중이 아닌 프로그램 Connection 리스트 검색
                    string query = string.Empty;
                    query += "SELECT `id`, `Host`, `Command`, `Time`";
                    query += " FROM information_schema.`PROCESSLIST`";
                    query += @" WHERE `DB` = '" + EscapeSqlValue(GVar.Db.DbName) + @"'";
                    query += @" AND `USER` = '" + EscapeSqlValue(GVar.Db.DbUser) + @"'";
                    query += @" AND `COMMAND` <> 'Killed'";
                    // Sessions whose host starts with either office address followed by a colon
                    // are left out of the list.
                    query += @" AND `HOST` NOT LIKE ('" + GVar.DAEGU_OFFICE + @":%%')";
                    query += @" AND `HOST` NOT LIKE ('" + GVar.SEOUL_OFFICE + @":%%')";

                    DataTable procDt = GVar.Db.GetDataTable(query, true, false);
                    // The id key and the extra empty columns are prepared so the loop below can
                    // fill user and PC details per session.
                    GVar.Db.CreateTablePrimaryKey(procDt, new string[] { "id" });
                    procDt.Columns.Add("login_dttm", typeof(DateTime));
                    procDt.Columns.Add("user_id", typeof(string));
                    procDt.Columns.Add("user_name", typeof(string));
                    procDt.Columns.Add("pc_name", typeof(string));
                    procDt.Columns.Add("pc_mac", typeof(string));

                    // 접속 PC 리스트 검색
                    query = string.Empty;
                    query += @"SELECT c.conn_id, u.login_id AS user_id, u.name AS user_name, c.login_dttm, c.pc_mac, c.pc_ip, c.pc_name";
                    query += @" FROM connection_list c";
                    query += @" INNER JOIN employees u ON c.emp_code = u.code";

                    DataTable connDt = GVar.Db.GetDataTable(query, true, false);

                    if (connDt != null && connDt.Rows.Count > 0)
                    {
                        foreach (DataRow dr in procDt.Rows)
                        {
                            // Links each server session id to connection_list.conn_id; if several
                            // rows match, the last one wins, and sessions with no match keep empty
                            // values.
                            DataRow[] drs = connDt.Select(string.Format(@"conn_id = {0}", dr["id"]));
                            if (drs != null && drs.Length > 0)
                            {
                                dr["login_dttm"] = drs[drs.Length - 1]["login_dttm"];
                                dr["user_id"] = drs[drs.Length - 1]["user_id"];
                                dr["user_name"] = drs[drs.Length - 1]["user_name"];
                                dr["pc_name"] = drs[drs.Length - 1]["pc_name"];
                                dr["pc_mac"] = drs[drs.Length - 1]["pc_mac"];
                            }
                        }
                    }

                    string msg = string.Empty;
                    msg += J3Main.Properties.Resources.Str04028 + "\n";
                    msg += J3Main.Properties.Resources.Str04030 + "\n\n";
                    msg += J3Main.Properties.Resources.Str04032 + " " + connectCnt.ToString();
                    msg += "\n\n----------------------------\n";
                    msg += J3Main.Properties.Resources.Str14088 + "\n";
                    foreach (DataRow dr in procDt.Rows)
                    {
                        // Each session prints as "pc_name (Host) - user_name (user_id)", with
                        // blanks where no connection row matched.
                        msg += string.Format("{0} ({1}) - {2} ({3})\n", dr["pc_name"], dr["Host"], dr["user_name"], dr["user_id"]);
                    }
                    msg += "----------------------------\n";
                    MsgBox.ShowInformation(msg);
                    return false;
                }
            }

            return true;
        }

        private void SaveData(DateTime _date, string workTitle)
        {
            // Only when the config write succeeds is the in-memory LastClosingDate updated and the
            // dialog closed with a true result; on failure the window stays open.
            if (GVar.ConfigDB.SetValue("최종마감일자", DateTimeUtil.GetDate(_date)))
            {
                // For AddonAllalor with UserCode 1, the in-memory date stays at the sentinel even
                // though the config holds the new date.
                if (GVar.ConfigDB.AddonAllalor && GVar.LoginUser.UserCode == 1)
                {
                    GVar.ConfigDB.LastClosingDate = new DateTime(1900, 1, 1);
                }
                else
                {
                    GVar.ConfigDB.LastClosingDate = _date;
                }

                MsgBox.ShowInformation("[" + workTitle + J3Main.Properties.Resources.Str04040);
                this.DialogResult = true;
            }
            else
            {
                MsgBox.ShowExclamation("[" + workTitle + J3Main.Properties.Resources.Str04041);
            }
        }
    }
}
