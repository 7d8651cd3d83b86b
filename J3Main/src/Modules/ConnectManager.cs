// ConnectManager: the record of this program's database connections in connection_list and the
// check of the connected users against the licence; written from its callers (App, MainWindow,
// LoginOtherIdWindow, LoginFreeWindow). The count is the one ConnectedUsersExceedDialog shows.
using System;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Windows;
using J3Main.DbObject;
using MjLib.DB;

namespace J3Main.Modules
{
	class ConnectManager
	{
		private LicenseInfo m_license;
		private Database m_db;
		private bool m_isExcludeOffice;

		public ConnectManager(LicenseInfo _license, Database _db, bool _isExcludeOffice)
		{
			m_license = _license;
			m_db = _db;
			m_isExcludeOffice = _isExcludeOffice;
		}

		/// <summary>
		/// 현재 커넥션을 접속 리스트에 기록 (로그인 전에는 사용자가 없으므로 로그인 시 UpdateLoginInfo에서 기록)
		/// </summary>
		public void InsertConnectionList()
		{
			if (GVar.LoginUser == null)
				return;

			string sql = "INSERT INTO connection_list (conn_id, emp_code, login_dttm, pc_mac, pc_ip, pc_name, app_ver, app_code)"
				+ " VALUES (@conn_id, @emp_code, NOW(), @pc_mac, @pc_ip, @pc_name, @app_ver, @app_code)";
			m_db.ExecuteNonQuery(sql, new DbParameter[] {
				m_db.CreateDbParameter("@conn_id", m_db.GetConnectionID()),
				m_db.CreateDbParameter("@emp_code", GVar.LoginUser.UserCode),
				m_db.CreateDbParameter("@pc_mac", GVar.MyPC.MacAddress),
				m_db.CreateDbParameter("@pc_ip", GVar.MyPC.ExternalIPAddress),
				m_db.CreateDbParameter("@pc_name", GVar.MyPC.MyComputerName),
				m_db.CreateDbParameter("@app_ver", GVar.AppVer),
				m_db.CreateDbParameter("@app_code", 53) });
		}

		/// <summary>
		/// 접속 리스트에서 해당 커넥션 삭제
		/// </summary>
		public void DeleteConnectionList(int _connID)
		{
			m_db.ExecuteNonQuery("DELETE FROM connection_list WHERE conn_id = @conn_id",
				new DbParameter[] { m_db.CreateDbParameter("@conn_id", _connID) });
		}

		/// <summary>
		/// 로그인(사용자 변경) 기록: 현재 커넥션을 새 사용자로 다시 기록
		/// </summary>
		public void UpdateLoginInfo()
		{
			DeleteConnectionList(m_db.GetConnectionID());
			InsertConnectionList();
		}

		/// <summary>
		/// 재접속 전의 커넥션 종료
		/// </summary>
		public void KillConnection(int _connID)
		{
			DeleteConnectionList(_connID);
			m_db.ExecuteNonQuerySilent("KILL " + _connID.ToString());
		}

		/// <summary>
		/// 같은 DB·계정의 접속 수가 라이선스 사용자 수를 넘으면 접속자 정리 창을 띄운다.
		/// </summary>
		/// <returns>라이선스 이내(또는 정리 완료) 여부</returns>
		public bool CheckLicenseUserCount(Window _owner)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("SELECT `id` FROM information_schema.PROCESSLIST");
			sb.AppendFormat(" WHERE `DB` = '{0}'", m_db.AddSlashes(m_db.DbName));
			sb.AppendFormat(" AND `USER` = '{0}'", m_db.AddSlashes(m_db.DbUser));
			sb.Append(" AND `COMMAND` <> 'Killed'");
			sb.AppendFormat(" AND `TIME` < {0}", m_license.DbSleepTimeOut);
			if (m_isExcludeOffice)
			{
				sb.AppendFormat(" AND `HOST` NOT LIKE ('{0}:%')", m_db.AddSlashes(GVar.DAEGU_OFFICE));
				sb.AppendFormat(" AND `HOST` NOT LIKE ('{0}:%')", m_db.AddSlashes(GVar.SEOUL_OFFICE));
			}

			DataTable dtConn = m_db.GetDataTable(sb.ToString(), true);
			if (dtConn == null)
				return false;

			if (dtConn.Rows.Count <= m_license.UserLicenseNum)
				return true;

			ConnectedUsersExceedDialog dlg = new ConnectedUsersExceedDialog(dtConn.Rows.Count);
			dlg.Owner = _owner;
			return dlg.ShowDialog() == true;
		}
	}
}
