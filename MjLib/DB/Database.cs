// MjLib.DB.Database: the maker's database layer. One object holds one open connection; each call
// runs its SQL on it (inside the open transaction, if any), reopens it when it was lost (raising
// DbOpend), writes the SQL log that InitLogWriter sets, and reports a failed statement as the
// callers expect: null / -1 / "" results, and a message box unless the call is the silent kind.
// The kinds: DbMySQL (MySQL, MariaDB) and DbMDB (an Access file).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using MjLib.DB.Properties;

namespace MjLib.DB
{
	/// <summary>데이터베이스 종류</summary>
	public enum DataBaseKind
	{
		MySQL,
		MDB,
		SqlCe,
	}

	/// <summary>SQL 로그 기록 방식 (InitLogWriter). A failed statement is logged in every mode but None.</summary>
	public enum SqlLogWriteType
	{
		/// <summary>기록 안 함</summary>
		None = 0,
		/// <summary>모든 SQL, 일별 파일</summary>
		File = 1,
		/// <summary>주어진 초 이상 걸린 SQL만</summary>
		File_slow = 2,
		/// <summary>오류난 SQL만</summary>
		Error = 3,
		/// <summary>모든 SQL, 월별 파일, 주어진 개월수만 보관</summary>
		log_month = 4,
	}

	public abstract class Database
	{
		/// <summary>DbOpend 이벤트 인자: 다시 열리기 전 커넥션의 ID (처음 열 때는 0)</summary>
		public class DbOpendEventArgs : EventArgs
		{
			public DbOpendEventArgs(int _oldConnectionID)
			{
				OldConnectionID = _oldConnectionID;
			}

			public int OldConnectionID { get; private set; }
		}

		/// <summary>커넥션이 열릴 때마다 (끊어진 뒤 다시 열릴 때 포함)</summary>
		public event EventHandler<DbOpendEventArgs> DbOpend;

		protected DbConnection m_conn;
		DbTransaction m_trans;
		readonly object m_lock = new object();
		string m_passwd, m_option, m_port;
		bool m_isCompress;
		int m_connectionID;
		DateTime m_lastUsed = DateTime.Now;
		Timer m_pingTimer;

		SqlLogWriteType m_logType = SqlLogWriteType.Error;
		int m_logValue;
		bool m_logDetail;
		LogFile m_logFile;

		public string DbHost { get; private set; }
		public string DbName { get; private set; }
		public string DbUser { get; private set; }

		public abstract DataBaseKind DataBaseKind { get; }

		public bool IsOpenedDB
		{
			get { return m_conn != null && m_conn.State == ConnectionState.Open; }
		}

		#region kind specific

		protected abstract DbProviderFactory Factory { get; }
		protected abstract string MakeConnectionString(string _host, string _dbName, string _user, string _passwd, string _option, bool _isCompress, string _port);
		/// <summary>The server's id of the open connection; 0 for a kind that has none.</summary>
		protected virtual int QueryConnectionID() { return 0; }
		protected abstract string LastInsertIdSql { get; }
		protected abstract void ClearPool();
		/// <summary>Quotes a table or column name.</summary>
		protected abstract string QuoteName(string _name);
		/// <summary>Escapes text so that it can stand inside a quoted SQL literal.</summary>
		public abstract string AddSlashes(object _value);
		/// <summary>Limits the rows of a finished SELECT (ORDER BY included) to _count; 0 or less: no limit.</summary>
		public abstract string MakeSqlLimit(string _sql, int _count);
		public abstract bool IsExistTable(string _table);
		public abstract bool IsExistColumn(string _table, string _column);
		/// <summary>The schema collection (e.g. "COLUMNS") restricted to one table.</summary>
		public abstract DataTable GetDbSchema(string _collection, string _table);
		/// <summary>Connections now using this database.</summary>
		public abstract int GetConnectUsersCount(int _sleepTimeOut, bool _isShowErrMsg);
		protected abstract string ColumnDefinition(string _type, bool _isNullable, string _defaultValue, string _comment);

		#endregion

		#region open, close

		public bool OpenDB(string _host, string _dbName, string _user, string _passwd, string _option = "")
		{
			return OpenDB(_host, _dbName, _user, _passwd, true, _option);
		}

		/// <param name="_option">더할 접속 옵션 (";allow user variables=true;CharSet=utf8;...")</param>
		/// <param name="_isCompress">압축 프로토콜 사용</param>
		/// <param name="_port">포트 (빈 값: 기본 포트)</param>
		public bool OpenDB(string _host, string _dbName, string _user, string _passwd, bool _isShowErrMsg, string _option = "", bool _isCompress = false, string _port = "")
		{
			CloseDB();

			DbHost = _host;
			DbName = _dbName;
			DbUser = _user;
			m_passwd = _passwd;
			m_option = _option;
			m_isCompress = _isCompress;
			m_port = _port;

			try
			{
				lock (m_lock)
				{
					m_conn = Factory.CreateConnection();
					m_conn.ConnectionString = MakeConnectionString(_host, _dbName, _user, _passwd, _option ?? string.Empty, _isCompress, _port ?? string.Empty);
					Open();
				}
				return true;
			}
			catch (Exception ex)
			{
				m_conn = null;
				WriteSqlLog("OPEN " + _host + "/" + _dbName, null, TimeSpan.Zero, ex, false);
				if (_isShowErrMsg)
					MsgBox.ShowError(ex.Message, Resources.MSG_DB_OPEN_FAIL);
				return false;
			}
		}

		void Open()
		{
			m_conn.Open();
			m_lastUsed = DateTime.Now;
			int oldID = m_connectionID;
			m_connectionID = QueryConnectionID();
			DbOpend?.Invoke(this, new DbOpendEventArgs(oldID));
		}

		/// <summary>A connection that was dropped (server restart, timeout) is opened again.</summary>
		void EnsureOpen()
		{
			if (m_conn == null)
				throw new InvalidOperationException(Resources.MSG_DB_NOT_OPENED);
			if (m_conn.State == ConnectionState.Open)
				return;
			m_trans = null;
			m_conn.Close();
			Open();
		}

		/// <param name="_isClearPool">true: 커넥션 풀도 비워서 서버 세션까지 끝낸다</param>
		public void CloseDB(bool _isClearPool = false)
		{
			lock (m_lock)
			{
				if (m_pingTimer != null)
				{
					m_pingTimer.Dispose();
					m_pingTimer = null;
				}
				if (m_conn == null)
					return;
				m_trans = null;
				m_conn.Close();
				if (_isClearPool)
					ClearPool();
				m_conn.Dispose();
				m_conn = null;
			}
		}

		public void DbClearPool()
		{
			if (m_conn != null)
				ClearPool();
		}

		/// <summary>The open connection, for work the calls here do not cover (reopened first if it was lost).</summary>
		public DbConnection GetDbConnection()
		{
			lock (m_lock)
			{
				EnsureOpen();
				return m_conn;
			}
		}

		/// <summary>The server's id of this connection (MySQL CONNECTION_ID()).</summary>
		public int GetConnectionID()
		{
			lock (m_lock)
			{
				EnsureOpen();
				return m_connectionID;
			}
		}

		/// <summary>
		/// Pings the server every _interval so the connection is not dropped while the program is
		/// used; after _idleLimit without any call the pings stop, and the next call reopens it.
		/// </summary>
		public void StartAutoDbPing(TimeSpan _interval, TimeSpan _idleLimit)
		{
			if (m_pingTimer != null)
				m_pingTimer.Dispose();
			m_pingTimer = new Timer(_ =>
			{
				if (DateTime.Now - m_lastUsed > _idleLimit || !Monitor.TryEnter(m_lock))
					return;
				try
				{
					if (m_conn != null && m_trans == null)
					{
						using (DbCommand cmd = m_conn.CreateCommand())
						{
							cmd.CommandText = "SELECT 1";
							cmd.ExecuteScalar();
						}
					}
				}
				catch (Exception ex)
				{
					// An open reader or a dropped connection: the next call reopens it.
					WriteSqlLog("PING", null, TimeSpan.Zero, ex, false);
				}
				finally
				{
					Monitor.Exit(m_lock);
				}
			}, null, _interval, _interval);
		}

		#endregion

		#region transaction

		/// <summary>Begins a transaction; every call on this object takes part in it until it is committed or rolled back.</summary>
		public DbTransaction BeginTransaction()
		{
			lock (m_lock)
			{
				EnsureOpen();
				m_trans = m_conn.BeginTransaction();
				return m_trans;
			}
		}

		#endregion

		#region run

		DbCommand NewCommand(string _sql, DbParameter[] _params, DbTransaction _trans)
		{
			DbCommand cmd = m_conn.CreateCommand();
			cmd.CommandText = _sql;
			// A committed or rolled back transaction has no connection any more.
			if (m_trans != null && m_trans.Connection == null)
				m_trans = null;
			cmd.Transaction = _trans ?? m_trans;
			if (_params != null)
				cmd.Parameters.AddRange(_params);
			return cmd;
		}

		/// <summary>
		/// Runs _body on a command for _sql. On failure the error is logged, shown when asked, and
		/// _onError returned; a connection lost outside a transaction is reopened and the
		/// statement tried once more.
		/// </summary>
		T Run<T>(string _sql, DbParameter[] _params, DbTransaction _trans, bool _isShowErrMsg, T _onError, Func<DbCommand, T> _body, bool _isDebugLog = false)
		{
			Exception error = null;
			T result = _onError;
			lock (m_lock)
			{
				Stopwatch sw = Stopwatch.StartNew();
				for (int attempt = 0; attempt < 2; attempt++)
				{
					try
					{
						EnsureOpen();
						using (DbCommand cmd = NewCommand(_sql, _params, _trans))
						{
							try
							{
								result = _body(cmd);
							}
							finally
							{
								cmd.Parameters.Clear();
							}
						}
						error = null;
						break;
					}
					catch (Exception ex)
					{
						error = ex;
						bool lost = m_conn != null && m_conn.State != ConnectionState.Open && m_trans == null && _trans == null;
						if (!lost)
							break;
					}
				}
				m_lastUsed = DateTime.Now;
				WriteSqlLog(_sql, _params, sw.Elapsed, error, _isDebugLog);
			}
			if (error == null)
				return result;
			if (_isShowErrMsg)
				MsgBox.ShowError(error.Message, Resources.MSG_DB_ERROR);
			return _onError;
		}

		#endregion

		#region select

		/// <param name="_isShowErrMsg">오류 메시지 표시</param>
		/// <param name="debugMode">true: 이 SQL과 결과 행수를 로그 설정과 상관없이 기록</param>
		/// <returns>결과 (오류시 null)</returns>
		public DataTable GetDataTable(string _sql, bool _isShowErrMsg = true, bool debugMode = false)
		{
			return GetDataTable(_sql, null, _isShowErrMsg, debugMode);
		}

		/// <summary>A query with parameters (@name, from CreateDbParameter); null on error.</summary>
		public DataTable GetDataTable(string _sql, DbParameter[] _params, bool _isShowErrMsg = true, bool debugMode = false)
		{
			return Run(_sql, _params, null, _isShowErrMsg, null, cmd =>
			{
				DbDataAdapter adapter = Factory.CreateDataAdapter();
				adapter.SelectCommand = cmd;
				DataTable dt = new DataTable();
				adapter.Fill(dt);
				return dt;
			}, debugMode);
		}

		/// <summary>The table's columns with no rows.</summary>
		public DataTable GetEmptyDataTable(string _table)
		{
			return GetDataTable("SELECT * FROM " + _table + " WHERE 1 = 0");
		}

		/// <returns>첫 행 (없거나 오류시 null)</returns>
		public DataRow GetDataRow(string _sql)
		{
			DataTable dt = GetDataTable(_sql);
			return (dt == null || dt.Rows.Count == 0) ? null : dt.Rows[0];
		}

		/// <summary>The first row of _table in the database whose _keyField is _keyValue (null when none).</summary>
		public DataRow GetDataRow(string _table, string _keyField, string _keyValue, bool _isShowErrMsg)
		{
			DataTable dt = GetDataTable(string.Format("SELECT * FROM {0} WHERE {1} = '{2}'", _table, _keyField, AddSlashes(_keyValue)), _isShowErrMsg);
			return (dt == null || dt.Rows.Count == 0) ? null : dt.Rows[0];
		}

		/// <summary>The first row of the loaded table _dtTable whose _keyField is _keyValue (null when none).</summary>
		public DataRow GetDataRow(DataTable _dtTable, string _keyField, string _keyValue)
		{
			DataRow[] rows = _dtTable.Select(string.Format("{0} = '{1}'", _keyField, (_keyValue ?? string.Empty).Replace("'", "''")));
			return rows.Length == 0 ? null : rows[0];
		}

		/// <summary>Runs a query; the caller reads and closes the reader.</summary>
		public bool ExecuteReader(string _sql, out DbDataReader _reader, bool _isShowErrMsg = true)
		{
			_reader = Run<DbDataReader>(_sql, null, null, _isShowErrMsg, null, cmd => cmd.ExecuteReader());
			return _reader != null;
		}

		/// <returns>첫 행 첫 열의 값을 문자열로 (값이 없으면 "", 오류시 null)</returns>
		public string ExecuteScalar(string _sql, bool showException = true)
		{
			object value = Scalar(_sql, null, showException);
			if (value == Failed)
				return null;
			return (value == NoRow || value == DBNull.Value) ? string.Empty : Convert.ToString(value);
		}

		/// <returns>첫 행 첫 열의 값 (행이 없거나 오류시 null)</returns>
		public object ExecuteScalarObject(string _sql)
		{
			return ExecuteScalarObject(_sql, null);
		}

		public object ExecuteScalarObject(string _sql, DbParameter[] _params)
		{
			object value = Scalar(_sql, _params, true);
			return (value == Failed || value == NoRow) ? null : value;
		}

		static readonly object NoRow = new object(), Failed = new object();

		/// <returns>the value, DBNull, NoRow, or Failed</returns>
		object Scalar(string _sql, DbParameter[] _params, bool _isShowErrMsg)
		{
			return Run(_sql, _params, null, _isShowErrMsg, Failed, cmd => cmd.ExecuteScalar() ?? NoRow);
		}

		/// <returns>조건에 맞는 행 수 (오류시 -1)</returns>
		public int GetRowCount(string _table, string _where = "", bool _isShowErrMsg = true)
		{
			object value = Scalar("SELECT COUNT(*) FROM " + _table + Where(_where), null, _isShowErrMsg);
			return value == Failed ? -1 : Convert.ToInt32(value);
		}

		public bool IsExistRow(string _table, string _where = "")
		{
			return GetRowCount(_table, _where) > 0;
		}

		/// <summary>No row of _table (within _where) holds _value in _field.</summary>
		public bool IsUniq(string _table, string _field, string _value, string _where, bool _isShowErrMsg)
		{
			string where = string.Format("{0} = '{1}'", _field, AddSlashes(_value));
			if (!string.IsNullOrWhiteSpace(_where))
				where += " AND (" + _where + ")";
			return GetRowCount(_table, where, _isShowErrMsg) == 0;
		}

		/// <returns>MAX(_field) 값 (없거나 오류시 "")</returns>
		public string GetMaxData(string _table, string _field, string _where, bool _isShowErrMsg = true)
		{
			return ExecuteScalar("SELECT MAX(" + _field + ") FROM " + _table + Where(_where), _isShowErrMsg) ?? string.Empty;
		}

		/// <returns>MAX(_field) + 1 (행이 없으면 1); _maxSeq보다 크거나 오류시 -1</returns>
		public int GetNextSeq(string _table, string _field, string _where = "", int _maxSeq = -1)
		{
			string max = ExecuteScalar("SELECT MAX(" + _field + ") FROM " + _table + Where(_where));
			if (max == null)
				return -1;
			int next = max == string.Empty ? 1 : (int)Convert.ToDecimal(max, CultureInfo.InvariantCulture) + 1;
			return (_maxSeq > 0 && next > _maxSeq) ? -1 : next;
		}

		/// <summary>
		/// The next free numeric code of _length digits: the largest all-digit value of _field with
		/// that length (within _where) plus one, zero-padded; "00..01" when there is none.
		/// </summary>
		/// <returns>새 코드 (자리수를 넘거나 오류시 "")</returns>
		public string GetNextCodeNum(string _table, string _field, int _length, string _where = "")
		{
			DataTable dt = GetDataTable("SELECT " + _field + " FROM " + _table + Where(_where));
			if (dt == null)
				return string.Empty;
			long max = 0;
			foreach (DataRow row in dt.Rows)
			{
				string code = row[0].ToString();
				long n;
				if (code.Length == _length && code.All(char.IsDigit) && long.TryParse(code, out n) && n > max)
					max = n;
			}
			string next = (max + 1).ToString().PadLeft(_length, '0');
			return next.Length > _length ? string.Empty : next;
		}

		/// <summary>The key of the row the last INSERT on this connection added.</summary>
		public int GetLastInsertID()
		{
			object value = Scalar(LastInsertIdSql, null, true);
			return (value == Failed || value == NoRow || value == DBNull.Value) ? -1 : Convert.ToInt32(value);
		}

		static string Where(string _where)
		{
			return string.IsNullOrWhiteSpace(_where) ? string.Empty : " WHERE " + _where;
		}

		#endregion

		#region execute

		/// <returns>적용된 행 수 (오류시 -1, 메시지 표시)</returns>
		public int ExecuteNonQuery(string _sql)
		{
			return Run(_sql, null, null, true, -1, cmd => cmd.ExecuteNonQuery());
		}

		public int ExecuteNonQuery(string _sql, DbTransaction _trans)
		{
			return Run(_sql, null, _trans, true, -1, cmd => cmd.ExecuteNonQuery());
		}

		public int ExecuteNonQuery(string _sql, DbParameter[] _params)
		{
			return Run(_sql, _params, null, true, -1, cmd => cmd.ExecuteNonQuery());
		}

		/// <summary>string.Format(_format, _args), then run.</summary>
		public int ExecuteNonQuery(string _format, params object[] _args)
		{
			return ExecuteNonQuery(string.Format(_format, _args));
		}

		/// <returns>적용된 행 수 (오류시 -1, 메시지 없음)</returns>
		public int ExecuteNonQuerySilent(string _sql)
		{
			return Run(_sql, null, null, false, -1, cmd => cmd.ExecuteNonQuery());
		}

		public int ExecuteNonQuerySilent(string _sql, DbParameter[] _params)
		{
			return Run(_sql, _params, null, false, -1, cmd => cmd.ExecuteNonQuery());
		}

		public DbParameter CreateDbParameter(string _name, object _value)
		{
			DbParameter p = Factory.CreateParameter();
			p.ParameterName = _name;
			p.Value = _value ?? DBNull.Value;
			return p;
		}

		/// <summary>DELETE FROM _table WHERE _keyField = _keyValue (value unquoted)</summary>
		public int ExecuteDeleteN(string _table, string _keyField, object _keyValue)
		{
			return ExecuteNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", _table, _keyField, ValueN(_keyValue)));
		}

		/// <param name="_where">더할 조건</param>
		public int ExecuteDeleteN(string _table, string _keyField, object _keyValue, string _where)
		{
			return ExecuteNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}{3}", _table, _keyField, ValueN(_keyValue),
				string.IsNullOrWhiteSpace(_where) ? string.Empty : " AND " + _where));
		}

		public int ExecuteDeleteN(string _table, string _keyField1, object _keyValue1, string _keyField2, object _keyValue2)
		{
			return ExecuteNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2} AND {3} = {4}", _table,
				_keyField1, ValueN(_keyValue1), _keyField2, ValueN(_keyValue2)));
		}

		public int ExecuteDeleteN(string _table, string _keyField1, object _keyValue1, string _keyField2, object _keyValue2, string _keyField3, object _keyValue3)
		{
			return ExecuteNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2} AND {3} = {4} AND {5} = {6}", _table,
				_keyField1, ValueN(_keyValue1), _keyField2, ValueN(_keyValue2), _keyField3, ValueN(_keyValue3)));
		}

		/// <summary>DELETE FROM _table WHERE _keyField = '_keyValue' (value quoted)</summary>
		public int ExecuteDeleteA(string _table, string _keyField, object _keyValue)
		{
			return ExecuteNonQuery(string.Format("DELETE FROM {0} WHERE {1} = {2}", _table, _keyField, ValueA(_keyValue)));
		}

		/// <summary>Adds a column unless the table has it (DB 패치).</summary>
		/// <returns>컬럼이 있거나 추가됨</returns>
		public bool AddColumn(bool _isShowErrMsg, string _table, string _column, string _type, bool _isNullable, string _defaultValue, string _comment)
		{
			if (IsExistColumn(_table, _column))
				return true;
			string sql = string.Format("ALTER TABLE {0} ADD COLUMN {1} {2}", QuoteName(_table), QuoteName(_column),
				ColumnDefinition(_type, _isNullable, _defaultValue, _comment));
			return Run(sql, null, null, _isShowErrMsg, -1, cmd => cmd.ExecuteNonQuery()) >= 0;
		}

		#endregion

		#region SQL builders

		// InsertAppend*: the VALUES list, ", " between values. UpdateAppend*: the SET list, "field = value".
		// A: quoted text, N: written as it is (numbers, NULL, SQL such as NOW()), D: date/time.

		public void InsertAppendA(StringBuilder _sb, object _value) { Append(_sb, null, ValueA(_value)); }
		public void InsertAppendN(StringBuilder _sb, object _value) { Append(_sb, null, ValueN(_value)); }
		public void InsertAppendD(StringBuilder _sb, object _value) { Append(_sb, null, ValueD(_value)); }

		public void UpdateAppendA(StringBuilder _sb, string _field, object _value) { Append(_sb, _field, ValueA(_value)); }
		public void UpdateAppendN(StringBuilder _sb, string _field, object _value) { Append(_sb, _field, ValueN(_value)); }
		public void UpdateAppendD(StringBuilder _sb, string _field, object _value) { Append(_sb, _field, ValueD(_value)); }

		public void UpdateAppendA(StringBuilder _sb, DataRow _row, string _field) { UpdateAppendA(_sb, _field, _row[_field]); }
		public void UpdateAppendN(StringBuilder _sb, DataRow _row, string _field) { UpdateAppendN(_sb, _field, _row[_field]); }
		public void UpdateAppendD(StringBuilder _sb, DataRow _row, string _field) { UpdateAppendD(_sb, _field, _row[_field]); }

		/// <summary>_field = the row's _rowField</summary>
		public void UpdateAppendN(StringBuilder _sb, DataRow _row, string _field, string _rowField) { UpdateAppendN(_sb, _field, _row[_rowField]); }

		void Append(StringBuilder _sb, string _field, string _value)
		{
			if (_sb.Length > 0)
				_sb.Append(", ");
			if (_field != null)
				_sb.Append(QuoteName(_field)).Append(" = ");
			_sb.Append(_value);
		}

		static bool IsNull(object _value)
		{
			return _value == null || _value == DBNull.Value;
		}

		string ValueA(object _value)
		{
			if (IsNull(_value))
				return "NULL";
			if (_value is DateTime)
				return "'" + ((DateTime)_value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
			if (_value is bool)
				return (bool)_value ? "'1'" : "'0'";
			return "'" + AddSlashes(Convert.ToString(_value, CultureInfo.InvariantCulture)) + "'";
		}

		static string ValueN(object _value)
		{
			if (IsNull(_value))
				return "NULL";
			if (_value is bool)
				return (bool)_value ? "1" : "0";
			string text = Convert.ToString(_value, CultureInfo.InvariantCulture);
			return text.Trim().Length == 0 ? "NULL" : text;
		}

		/// <summary>'yyyy-MM-dd' for a date alone, 'yyyy-MM-dd HH:mm:ss' when it has a time.</summary>
		string ValueD(object _value)
		{
			DateTime dt;
			if (_value is DateTime)
				dt = (DateTime)_value;
			else if (IsNull(_value) || _value.ToString().Trim().Length == 0)
				return "NULL";
			else if (!DateTime.TryParse(_value.ToString(), out dt))
				return ValueA(_value);
			return "'" + dt.ToString(dt.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
		}

		#endregion

		#region DataTable helpers

		public void CreateTablePrimaryKey(DataTable _dtTable, params string[] _fields)
		{
			_dtTable.PrimaryKey = _fields.Select(f => _dtTable.Columns[f]).ToArray();
		}

		/// <summary>Removes the row with these primary key values from the loaded table.</summary>
		/// <returns>행을 찾아 지웠는지</returns>
		public bool DataRowDelete(DataTable _dtTable, params object[] _keys)
		{
			DataRow row = _dtTable.Rows.Find(_keys);
			if (row == null)
				return false;
			_dtTable.Rows.Remove(row);
			return true;
		}

		/// <summary>
		/// Puts _srcRow's values into the row of _dtTable with the same primary key (added when
		/// there is none), leaving it unchanged for the grid.
		/// </summary>
		public void DataRowOverwrite(DataRow _srcRow, DataTable _dtTable)
		{
			object[] keys = _dtTable.PrimaryKey.Select(c => _srcRow[c.ColumnName]).ToArray();
			DataRow row = _dtTable.Rows.Find(keys);
			if (row == null)
			{
				_dtTable.ImportRow(_srcRow);
				row = _dtTable.Rows.Find(keys);
			}
			else
			{
				foreach (DataColumn col in _dtTable.Columns)
				{
					if (_srcRow.Table.Columns.Contains(col.ColumnName))
						row[col] = _srcRow[col.ColumnName];
				}
			}
			row.AcceptChanges();
		}

		/// <summary>Copies _columns of _srcTable into _destTable by _keyField (columns added as needed).</summary>
		public void JoinTwoTables(DataTable _destTable, DataTable _srcTable, string _keyField, string[] _columns)
		{
			foreach (string col in _columns)
			{
				if (!_destTable.Columns.Contains(col))
					_destTable.Columns.Add(col, _srcTable.Columns[col].DataType);
			}
			Dictionary<string, DataRow> src = new Dictionary<string, DataRow>();
			foreach (DataRow row in _srcTable.Rows)
				src[row[_keyField].ToString()] = row;
			foreach (DataRow row in _destTable.Rows)
			{
				DataRow found;
				if (!src.TryGetValue(row[_keyField].ToString(), out found))
					continue;
				foreach (string col in _columns)
					row[col] = found[col];
			}
		}

		/// <summary>The value a NOT NULL column of this type takes when left empty.</summary>
		public object GetDbNotNullValue(Type _type)
		{
			if (_type == typeof(string))
				return string.Empty;
			if (_type == typeof(DateTime))
				return DateTime.Now;
			if (_type == typeof(bool))
				return false;
			if (_type.IsValueType)
				return Convert.ChangeType(0, _type);
			return DBNull.Value;
		}

		#endregion

		#region SQL log

		/// <param name="_value">File_slow: 몇 초 이상, log_month: 보관 개월수</param>
		/// <param name="_isWriteDetail">파라미터 값과 오류 내용까지 기록</param>
		public void InitLogWriter(SqlLogWriteType _type, int _value, bool _isWriteDetail)
		{
			m_logType = _type;
			m_logValue = _value;
			m_logDetail = _isWriteDetail;
			m_logFile = null;
			if (_type != SqlLogWriteType.log_month || _value <= 0 || !Directory.Exists(LogDir))
				return;
			string oldest = "sql_" + DateTime.Now.AddMonths(-_value).ToString("yyyyMM") + ".log";
			foreach (string file in Directory.GetFiles(LogDir, "sql_??????.log"))
			{
				if (string.CompareOrdinal(Path.GetFileName(file), oldest) < 0)
					File.Delete(file);
			}
		}

		static string LogDir
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log"); }
		}

		/// <summary>Writes a line to the SQL log (unless it is off).</summary>
		public void MsgLogWrite(string _msg)
		{
			if (m_logType != SqlLogWriteType.None)
				LogWriter().WriteLine(_msg);
		}

		LogFile LogWriter()
		{
			string name = m_logType == SqlLogWriteType.log_month ? "sql_" + DateTime.Now.ToString("yyyyMM") : "sql_" + DateTime.Now.ToString("yyyyMMdd");
			string path = Path.Combine(LogDir, name + ".log");
			if (m_logFile == null || m_logFile.FilePath != path)
				m_logFile = new LogFile(path);
			return m_logFile;
		}

		void WriteSqlLog(string _sql, DbParameter[] _params, TimeSpan _elapsed, Exception _error, bool _force)
		{
			bool write;
			switch (m_logType)
			{
				case SqlLogWriteType.None: write = false; break;
				case SqlLogWriteType.Error: write = _error != null; break;
				case SqlLogWriteType.File_slow: write = _error != null || _elapsed.TotalSeconds >= m_logValue; break;
				default: write = true; break;
			}
			if (!write && !_force)
				return;
			try
			{
				StringBuilder sb = new StringBuilder();
				sb.AppendFormat("[{0:0.000}s] {1}", _elapsed.TotalSeconds, _sql);
				if (m_logDetail && _params != null)
				{
					foreach (DbParameter p in _params)
						sb.AppendFormat("\r\n    {0} = {1}", p.ParameterName, p.Value);
				}
				if (_error != null)
					sb.Append("\r\n    ERROR: ").Append(m_logDetail ? _error.ToString() : _error.Message);
				LogWriter().WriteLine(sb.ToString());
			}
			catch (IOException)
			{
				// The log is a help, never a reason for the statement to fail.
			}
			catch (UnauthorizedAccessException)
			{
			}
		}

		#endregion
	}
}
