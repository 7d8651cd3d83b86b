/*
 * Shows the database sessions that push the connection count past the licensed user count and lets
 * the user retry until it fits. The constructor stores the caller's count and loads form and grid
 * settings; Window_Loaded fills the message labels and styles the grid, and Window_ContentRendered
 * runs a first RefreshSheet that only reads. Each retry, by button or F5, asks the MySQL helper to
 * kill idle sessions, waits two seconds, then re-reads information_schema.PROCESSLIST and merges
 * user details from connection_list. m_connectedCount is shared between refreshes: it sets how
 * many sessions to kill and is replaced by the counted rows. The dialog ends with DialogResult
 * true only when a refresh finds the count within the license.
 */
using System;
using System.Data;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using J3Main.Modules;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// 라이선스보다 접속자수가 많을 경우 창
    /// </summary>
    public partial class ConnectedUsersExceedDialog : Window
    {
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// Starts as the caller's count and is overwritten with the PROCESSLIST row count whenever
        /// a refresh gets query results.
        /// </summary>
        private int m_connectedCount;

        public ConnectedUsersExceedDialog(int connectedCount)
        {
            InitializeComponent();

            m_connectedCount = connectedCount;
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid settings are looked up by the form settings' ID, so the form config must be
            // loaded first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            RefreshSheet(true);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // When the shared load step fails, the dialog closes before any labels or grid styling
            // are set up.
            if(!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }
            
            InitControls();
            InitSpread();
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A close without a successful retry asks for confirmation, and answering No cancels
            // it; once btnQuery_Click has set DialogResult to true, no prompt appears.
            if((DialogResult != true) &&
                MsgBox.ShowYesNo(Properties.Resources.Str04044, Properties.Resources.Str04042, false) == MessageBoxResult.No)
            {
                e.Cancel = true;
                return;
            }
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        //재조회
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // RefreshSheet returns true only when the counted connections are within the license;
            // otherwise the dialog stays open showing the refreshed grid.
            if(!RefreshSheet(false))
            {
                return;
            }
            DialogResult = true;
        }

        private bool InitControls()
        {
            // The licensed user count fills any {0} placeholder in the joined resource strings.
            string msg = string.Format(
                Properties.Resources.Str04045 + "\n" + Properties.Resources.Str04048 + "\n\n" + 
                Properties.Resources.Str04046 + "\n\n" +
                Properties.Resources.Str04039 + "\n" +
                Properties.Resources.Str04049,
                GVar.License.UserLicenseNum);
            lblMsg.Content = msg;
            lblID.Content = GVar.License.RegisterID;

            return true;
        }

        /// <summary>
        /// 스프레드 재조회
        /// </summary>
        /// <param name="_isFirst">최초실행여부</param>
        /// <returns></returns>
        private bool RefreshSheet(bool _isFirst)
        {
            DbMySQL dbMySQL = (DbMySQL)GVar.Db;
            
            // The first call only reads the process list; later calls kill sessions before
            // reading.
            if(!_isFirst)
            {
                // 현재 접속자 수가 라이선스 수 이하로 기록된 경우에도 최소 1개는 정리한다.
                if(m_connectedCount <= GVar.License.UserLicenseNum)
                {
                    // Example: with a license of 5 and a stored count of 5, the count becomes 6,
                    // so the call below is asked for 6 - 5 = 1 session.
                    m_connectedCount = GVar.License.UserLicenseNum + 1;
                }

                // Passes the sleep timeout and the excess over the license; a stored count of 8
                // with a license of 5 passes 3.
                dbMySQL.KillSleepProcess(GVar.License.DbSleepTimeOut, (m_connectedCount - GVar.License.UserLicenseNum), true);

                // WaitDialog로 인위적으로 2초동안 잠시기다려준다.
                WaitDialog waitDlg = new WaitDialog(this, Properties.Resources.Str04043);
                // This blocks the UI thread for two seconds while the wait dialog shows, before
                // the process list is read again.
                Thread.Sleep(2000);
                waitDlg.Close();
            }

            StringBuilder sb = new StringBuilder();
            // Counts sessions of this database and user that are not marked Killed and whose Time
            // is still below the sleep timeout.
            sb.Append("SELECT `id`, `Host`, `Command`, `Time` FROM information_schema.PROCESSLIST");
            // Database and user names go through EscapeSql because they are placed inside quoted
            // literals.
            sb.AppendFormat(" WHERE `DB` = '{0}'", EscapeSql(GVar.Db.DbName));
            sb.AppendFormat(" AND `USER` = '{0}'", EscapeSql(GVar.Db.DbUser));
            sb.AppendFormat(" AND `COMMAND` <> 'Killed'", new object[0]);
            sb.AppendFormat(" AND `TIME` < {0}", GVar.License.DbSleepTimeOut);

            // Daegu, Seoul 제공외 주소는 접속 끊기위해 필터
            if(GVar.MJ_CONNECT_EXCLUDE)
            {
                // When the flag is set, hosts beginning with either office address followed by a
                // colon drop out of the count.
                sb.AppendFormat(" AND `HOST` NOT LIKE ('{0}:%%')", GVar.DAEGU_OFFICE);
                sb.AppendFormat(" AND `HOST` NOT LIKE ('{0}:%%')", GVar.SEOUL_OFFICE);
            }
            DataTable dtConn = GVar.Db.GetDataTable(sb.ToString(), true);
            // A null table makes the method return false, so a retry leaves the dialog open.
            if(dtConn == null)
            {
                return false;
            }

            m_connectedCount = dtConn.Rows.Count;
            //라이센스 최대접속자수보다 접속자수 적음
            if(m_connectedCount <= GVar.License.UserLicenseNum)
            {
                // The grid is not filled in this case, because the caller can close the dialog.
                return true;
            }

            // The key on id is what lets Rows.Find below locate this client's own connection.
            GVar.Db.CreateTablePrimaryKey(dtConn, "id");
            dtConn.Columns.Add("login_dttm", typeof(DateTime));
            dtConn.Columns.Add("user_id", typeof(string));
            dtConn.Columns.Add("user_name", typeof(string));
            dtConn.Columns.Add("pc_name", typeof(string));
            dtConn.Columns.Add("pc_mac", typeof(string));

            //추가 정보 취합
            sb.Clear();
            sb.Append("SELECT c.conn_id, u.login_id AS user_id, u.name AS user_name, c.login_dttm, c.pc_mac, c.pc_ip, c.pc_name FROM connection_list c");
            sb.Append(" INNER JOIN employees u ON c.emp_code = u.code");
            DataTable dt_conlist = GVar.Db.GetDataTable(sb.ToString(), true);
            if((dt_conlist != null) && (dt_conlist.Rows.Count > 0))
            {
                // Each process row is matched to connection_list by conn_id; when several match,
                // the last one supplies the values, and unmatched rows keep empty detail columns.
                foreach(DataRow dtRow in dtConn.Rows)
                {
                    DataRow[] foundRows = dt_conlist.Select(string.Format("conn_id = {0}", dtRow["id"]));
                    if((foundRows != null) && (foundRows.Length > 0))
                    {
                        dtRow["login_dttm"] = foundRows[foundRows.Length - 1]["login_dttm"];
                        dtRow["user_id"] = foundRows[foundRows.Length - 1]["user_id"];
                        dtRow["user_name"] = foundRows[foundRows.Length - 1]["user_name"];
                        dtRow["pc_name"] = foundRows[foundRows.Length - 1]["pc_name"];
                        dtRow["pc_mac"] = foundRows[foundRows.Length - 1]["pc_mac"];
                    }
                }
            }

            dataGrid1.ItemsSource = dtConn;

            //내 연결 확인하여 포커스
            int myConn = GVar.Db.GetConnectionID();
            lblMyConn.Content = myConn;
            // The list index is turned into a grid row handle because the grid's row order can
            // differ from the table's.
            DataRow foundRow = dtConn.Rows.Find(myConn);         //같은 conn_id 찾기
            if(foundRow != null)
            {
                //스프레드의 포커스 핸들값으로 변경해줌.
                int listIndex = dtConn.Rows.IndexOf(foundRow);
                int handleIndex = dataGrid1.GetRowHandleByListIndex(listIndex);
                dataview.FocusedRowHandle = handleIndex;
            }

            //Sleep타임 알림
            object maxValue = dtConn.Compute("MAX(Time)", "COMMAND = 'Sleep'");
            if((maxValue == null) || (maxValue == DBNull.Value))
            {
                lblRemainTime.Visibility = Visibility.Hidden;
            }
            else
            {
                // Example: timeout 600 and largest Time 125 leave 475 seconds, shown as 7 minutes
                // 55 seconds.
                TimeSpan remainTime = new TimeSpan(0, 0, (GVar.License.DbSleepTimeOut - Convert.ToInt32(maxValue)));
                lblRemainTime.Content = string.Format("(비정상 종료된 경우 {0}분{1}초 뒤 접속가능합니다.)", remainTime.Minutes, remainTime.Seconds);
                lblRemainTime.Visibility = Visibility.Visible;
            }
            
            // False here means the count still exceeds the license.
            return false;
        }

        private static string EscapeSql(string value)
        {
            // Null becomes an empty string; backslashes are doubled and single quotes become two
            // quotes.
            return (value ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");
        }
        
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F5 with no modifier keys acts as the retry button, and marking the event handled
            // stops further key processing.
            if((e.Key == Key.F5) && (e.KeyboardDevice.Modifiers == ModifierKeys.None))
            {
                //[재조회] 버튼 클릭
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }
    }
}
