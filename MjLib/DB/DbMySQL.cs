// MjLib.DB.DbMySQL: the Database kind for MySQL and MariaDB, on the MySqlConnector package.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using MySqlConnector;

namespace MjLib.DB
{
	public class DbMySQL : Database
	{
		/// <summary>true: 접속자 수와 정리에서 RalnetiaHosts(제작사 사무실)의 접속을 뺀다</summary>
		public bool ExcludeRalnetiaIP { get; set; }

		/// <summary>제작사 사무실 주소 (ExcludeRalnetiaIP)</summary>
		public static string[] RalnetiaHosts = new string[0];

		public override DataBaseKind DataBaseKind { get { return DataBaseKind.MySQL; } }

		protected override DbProviderFactory Factory { get { return MySqlConnectorFactory.Instance; } }

		protected override string MakeConnectionString(string _host, string _dbName, string _user, string _passwd, string _option, bool _isCompress, string _port)
		{
			MySqlConnectionStringBuilder csb = new MySqlConnectionStringBuilder();
			// The caller's options (";allow user variables=true;CharSet=utf8;default command timeout=0;")
			// come first, so that the server, account and database given here win.
			foreach (string part in _option.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = part.IndexOf('=');
				if (eq > 0)
					csb[part.Substring(0, eq).Trim()] = part.Substring(eq + 1).Trim();
			}
			csb.Server = _host;
			csb.Database = _dbName;
			csb.UserID = _user;
			csb.Password = _passwd;
			if (_port != string.Empty)
				csb.Port = uint.Parse(_port);
			if (_isCompress)
				csb.UseCompression = true;
			return csb.ConnectionString;
		}

		protected override int QueryConnectionID()
		{
			return ((MySqlConnection)m_conn).ServerThread;
		}

		protected override string LastInsertIdSql { get { return "SELECT LAST_INSERT_ID()"; } }

		protected override void ClearPool()
		{
			MySqlConnection.ClearPool((MySqlConnection)m_conn);
		}

		protected override string QuoteName(string _name)
		{
			return "`" + _name.Replace("`", "``") + "`";
		}

		public override string AddSlashes(object _value)
		{
			if (_value == null || _value == DBNull.Value)
				return string.Empty;
			return _value.ToString().Replace("\\", "\\\\").Replace("'", "\\'").Replace("\"", "\\\"").Replace("\0", "\\0");
		}

		public override string MakeSqlLimit(string _sql, int _count)
		{
			return _count > 0 ? _sql.TrimEnd() + " LIMIT " + _count : _sql;
		}

		public override bool IsExistTable(string _table)
		{
			return GetRowCount("information_schema.TABLES",
				string.Format("TABLE_SCHEMA = DATABASE() AND TABLE_NAME = '{0}'", AddSlashes(_table))) > 0;
		}

		public override bool IsExistColumn(string _table, string _column)
		{
			return GetRowCount("information_schema.COLUMNS",
				string.Format("TABLE_SCHEMA = DATABASE() AND TABLE_NAME = '{0}' AND COLUMN_NAME = '{1}'", AddSlashes(_table), AddSlashes(_column))) > 0;
		}

		public override DataTable GetDbSchema(string _collection, string _table)
		{
			return GetDataTable(string.Format("SELECT * FROM information_schema.{0} WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = '{1}'",
				_collection, AddSlashes(_table)));
		}

		protected override string ColumnDefinition(string _type, bool _isNullable, string _defaultValue, string _comment)
		{
			string def = _type + (_isNullable ? " NULL" : " NOT NULL");
			if (!string.IsNullOrEmpty(_defaultValue))
				def += " DEFAULT " + _defaultValue;
			if (!string.IsNullOrEmpty(_comment))
				def += " COMMENT '" + AddSlashes(_comment) + "'";
			return def;
		}

		/// <summary>This database's connections under this account, from the process list.</summary>
		string ProcessWhere()
		{
			string where = string.Format("`DB` = '{0}' AND `USER` = '{1}' AND `COMMAND` <> 'Killed'", AddSlashes(DbName), AddSlashes(DbUser));
			if (ExcludeRalnetiaIP)
			{
				foreach (string host in RalnetiaHosts.Where(h => !string.IsNullOrEmpty(h)))
					where += string.Format(" AND `HOST` NOT LIKE '{0}:%'", AddSlashes(host));
			}
			return where;
		}

		/// <param name="_sleepTimeOut">0보다 크면 그 초 이상 쉬고 있는 접속은 세지 않음</param>
		/// <returns>접속 수 (오류시 -1)</returns>
		public override int GetConnectUsersCount(int _sleepTimeOut, bool _isShowErrMsg)
		{
			string where = ProcessWhere();
			if (_sleepTimeOut > 0)
				where += string.Format(" AND NOT (`COMMAND` = 'Sleep' AND `TIME` >= {0})", _sleepTimeOut);
			return GetRowCount("information_schema.PROCESSLIST", where, _isShowErrMsg);
		}

		/// <summary>Ends up to _count of this database's other sleeping connections, the longest sleeping first; with _sleepTimeOut above 0 only those the licence count still counts (idle less than that).</summary>
		/// <returns>끊은 접속 수</returns>
		public int KillSleepProcess(int _sleepTimeOut, int _count, bool _isShowErrMsg)
		{
			if (_count <= 0)
				return 0;
			string sql = string.Format("SELECT `ID` FROM information_schema.PROCESSLIST WHERE {0} AND `COMMAND` = 'Sleep'{1} AND `ID` <> CONNECTION_ID() ORDER BY `TIME` DESC LIMIT {2}",
				ProcessWhere(), _sleepTimeOut > 0 ? " AND `TIME` < " + _sleepTimeOut : "", _count);
			DataTable dt = GetDataTable(sql, _isShowErrMsg);
			if (dt == null)
				return 0;
			int killed = 0;
			foreach (DataRow row in dt.Rows)
			{
				if (ExecuteNonQuerySilent("KILL " + Convert.ToInt64(row[0])) >= 0)
					killed++;
			}
			return killed;
		}
	}
}
