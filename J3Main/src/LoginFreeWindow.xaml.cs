/*
 * Lets the logged-in user switch to another employee account by picking its login ID. FillUserIds
 * lists non-hidden employees of non-hidden offices, leaving out empty IDs and the current ID, and
 * can narrow the list by the text box. Enter reruns the list, and a mouse press on an item calls
 * DoLogin. DoLogin loads the chosen user through IsLoginOk, refreshes login info and the closing
 * date, then closes with DialogResult true. Escape closes without a result.
 */
using System;
using System.Data.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.Properties;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// LoginFreeWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class LoginFreeWindow : Window
    {
        public LoginFreeWindow()
        {
            InitializeComponent();
        }

        #region ===================== 이벤트 함수들======================

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            FillUserIds();
        }
        
        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }

        #endregion

        #region ================================ 기타 함수들 ===========================

        private void FillUserIds()
        {
            string sql = string.Empty;

            sql += "SELECT e.login_id";
            sql += " FROM employees AS e";
            sql += " INNER JOIN offices AS o ON (e.ocode = o.code)";
            sql += " WHERE e.hidden = 0";
            // The current user's own ID never appears in the list.
            sql += " AND e.login_id NOT IN ('', '" + GMod.CnvSQLData(GVar.LoginUser.UserID, false) + "')";

            if (this.txtLoginId.Text != string.Empty) 
            {
                // Non-empty text keeps only IDs containing it anywhere. For example, "ki" matches
                // "kim" and "nikita".
                sql += " AND e.login_id LIKE '%" + GMod.CnvSQLData(this.txtLoginId.Text, false) + "%'";
            }

            sql += " AND o.hidden = 0";
            sql += " ORDER BY e.login_id";

            var table = GVar.Db.GetDataTable(sql, true);

            // Rows are bound through DefaultView. lstUserID_PreviewMouseDown reads the same
            // login_id column back from each DataRowView.
            this.lstUserID.ItemsSource = table.DefaultView;
            this.lstUserID.DisplayMemberPath = "login_id";
            this.txtLoginId.Focus();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        private void DoLogin(string _loginID)
        {
            // This case-insensitive check turns away a switch to the current user's own ID.
            if (string.Compare(_loginID, GVar.LoginUser.UserID, true) == 0)
            {
                MessageBox.Show(J3Main.Properties.Resources.Str04112); 
                return;
            }

            // IsLoginOk replaces the logged-in user info as a side effect. Every step below
            // therefore acts on the new user, including the UserCode test.
            if (!IsLoginOk(_loginID))
            {
                MessageBox.Show(J3Main.Properties.Resources.Str04114, J3Main.Properties.Resources.Str04115);
                return;
            }

            GVar.ConnectMng.UpdateLoginInfo();

            // 전자세금 명세서 대표자 아이디 초기화
            BaseClasses.ModETax_OpenNet.IDinit();

            // 추가사항(최종마감일자)
            if (GVar.ConfigDB.AddonAllalor)
            {
                // For user code 1, LastClosingDate becomes 1900-01-01, so the export dialogs' date
                // check passes for practically any date. Other users get the stored value.
                if (GVar.LoginUser.UserCode == 1)
                {
                    GVar.ConfigDB.LastClosingDate = new DateTime(1900, 1, 1);
                }
                else
                {
                    DateTime closeDt;
                    // A missing setting falls back to "1900-01-01", and unparseable text also
                    // becomes 1900-01-01.
                    if (!DateTime.TryParse(GVar.ConfigDB.GetValue("최종마감일자", "1900-01-01"), out closeDt))
                    {
                        closeDt = new DateTime(1900, 1, 1);
                    }

                    GVar.ConfigDB.LastClosingDate = closeDt;
                }
            }

            FloatMsg.Show(J3Main.Properties.Resources.Str04111); 
            // Setting DialogResult closes the window and reports the switch to the caller.
            this.DialogResult = true;
        }

        private bool IsLoginOk(string _loginID)
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("SELECT e.code FROM employees e");
            sb.Append(" WHERE e.hidden=0");
            sb.AppendFormat(" AND e.login_id = '{0}'", GMod.CnvSQLData(_loginID, false));

            var sql = sb.ToString();

            DbDataReader reader;
            // A failed query means no login; the reader is only used after success.
            if (!GVar.Db.ExecuteReader(sql, out reader, true))
            {
                return false;
            }

            // No non-hidden employee has this ID, so the reader is closed and the login fails.
            if (!reader.Read())
            {
                reader.Close();
                return false;
            }

            // The code column is unboxed to int and read before the reader is closed.
            var userCode = (int)reader["code"];

            reader.Close();

            // The result is whatever GMod.LoadLoginUserInfo reports for this user code.
            return GMod.LoadLoginUserInfo(userCode);
        }

        #endregion

        #region ================ 리스트 이벤트 이벤트 함수들===================          

        private void lstUserID_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // ContainerFromElement walks up from the clicked element to its ListBoxItem. A press
            // on empty list space gives null and does nothing.
            var item = ItemsControl.ContainerFromElement(this.lstUserID, e.OriginalSource as DependencyObject) as ListBoxItem;
            if (item != null)
            {
                var row = item.DataContext as System.Data.DataRowView;
                if (row == null) return;

                // Login fires on a single mouse press, not on a selection change.
                DoLogin(row["login_id"].ToString());
            }
        }

        private void txtLoginId_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;

            // Enter rebuilds the list from the current filter text.
            FillUserIds();
        }

        #endregion
    }

}
