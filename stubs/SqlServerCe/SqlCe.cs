// Stand-in for System.Data.SqlServerCe: SQL Server Compact is not served for net48, so its objects
// hand the work on to SQLite (Microsoft.Data.Sqlite): the .sdf "database file" is a SQLite file. The
// SQL the PDA screens write in SQL Server Compact's dialect is turned into SQLite's (SqlCeDialect),
// and read columns get the .NET type of their declared column type, as SQL Server Compact gives them.
// A file password is not kept (this SQLite has no encryption); the program passes none.
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	public sealed class SqlCeProviderFactory : DbProviderFactory
	{
		public static readonly SqlCeProviderFactory Instance = new SqlCeProviderFactory();
		public override DbConnection CreateConnection() => new SqlCeConnection();
		public override DbCommand CreateCommand() => new SqlCeCommand();
		public override DbDataAdapter CreateDataAdapter() => new SqlCeDataAdapter();
		public override DbParameter CreateParameter() => new SqlCeParameter();
	}

	/// <summary>SQL Server Compact's SQL as the PDA screens write it, made SQLite's.</summary>
	static class SqlCeDialect
	{
		static readonly Regex getDate = new Regex(@"\bGETDATE\s*\(\s*\)", RegexOptions.IgnoreCase);
		// "INT IDENTITY(1,1)" / "INT NOT NULL IDENTITY(1,1)": an INTEGER primary key counts by itself in SQLite.
		static readonly Regex identity = new Regex(@"\bINT(\s+NOT\s+NULL)?\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)", RegexOptions.IgnoreCase);
		// '' as a number or date default is 0 or 1900-01-01 in SQL Server Compact; SQLite would keep the text.
		static readonly Regex emptyNumberDefault = new Regex(@"\b(INT|INTEGER|SMALLINT|TINYINT|BIGINT|BIT|FLOAT|REAL|MONEY|NUMERIC|DECIMAL)(\s*\([\d\s,]*\))?\s+DEFAULT\s+''", RegexOptions.IgnoreCase);
		static readonly Regex emptyDateDefault = new Regex(@"\bDATETIME\s+DEFAULT\s+''", RegexOptions.IgnoreCase);
		// An index name belongs to its table in SQL Server Compact, to the whole file in SQLite.
		static readonly Regex createIndex = new Regex(@"^\s*CREATE\s+(UNIQUE\s+)?INDEX\s+\[?(\w+)\]?\s+ON\s+\[?(\w+)\]?", RegexOptions.IgnoreCase);

		public static string ToSqlite(string _sql)
		{
			string sql = getDate.Replace(_sql ?? "", "(datetime('now','localtime'))");
			sql = identity.Replace(sql, "INTEGER$1");
			sql = emptyNumberDefault.Replace(sql, "$1$2 DEFAULT 0");
			sql = emptyDateDefault.Replace(sql, "DATETIME DEFAULT '1900-01-01 00:00:00'");
			sql = createIndex.Replace(sql, m => "CREATE " + m.Groups[1].Value + "INDEX [" + m.Groups[3].Value + "." + m.Groups[2].Value + "] ON [" + m.Groups[3].Value + "]");
			return sql.Replace("@@IDENTITY", "last_insert_rowid()");
		}

		/// <summary>The .NET type SQL Server Compact gives a column of the declared type (null: none declared).</summary>
		public static Type ClrType(string _declared)
		{
			string t = Regex.Match(_declared ?? "", @"^\s*(\w+)").Groups[1].Value.ToUpperInvariant();
			switch (t)
			{
				case "INT": case "INTEGER": return typeof(int);
				case "BIGINT": return typeof(long);
				case "SMALLINT": return typeof(short);
				case "TINYINT": return typeof(byte);
				case "BIT": return typeof(bool);
				case "FLOAT": case "REAL": return typeof(double);
				case "MONEY": case "NUMERIC": case "DECIMAL": return typeof(decimal);
				case "DATETIME": return typeof(DateTime);
				case "NVARCHAR": case "NCHAR": case "NTEXT": case "VARCHAR": case "CHAR": return typeof(string);
				// A type not listed, such as UNIQUEIDENTIFIER, VARBINARY or IMAGE, falls back to
				// the type SQLite reports for the stored value, so a uniqueidentifier column does
				// not read as the Guid that SQL Server Compact gives.
				default: return null;
			}
		}
	}

	public sealed class SqlCeConnection : DbConnection
	{
		internal SqliteConnection Sqlite;
		public SqlCeConnection() { }
		public SqlCeConnection(string connectionString) { ConnectionString = connectionString; }
		public override string ConnectionString { get; set; } = "";
		public override string Database => "";
		public override string DataSource => new DbConnectionStringBuilder { ConnectionString = ConnectionString }.TryGetValue("Data Source", out var v) ? Convert.ToString(v) : "";
		public override string ServerVersion => Sqlite?.ServerVersion ?? "";
		public override ConnectionState State => Sqlite?.State ?? ConnectionState.Closed;

		/// <summary>Opens the file, which must exist (SqlCeEngine.CreateDatabase makes it); nothing is pooled.</summary>
		public override void Open()
		{
			if (Sqlite == null)
				Sqlite = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = DataSource, Mode = SqliteOpenMode.ReadWrite, Pooling = false }.ToString());
			Sqlite.Open();
		}

		public override void Close() => Sqlite?.Close();
		public override void ChangeDatabase(string databaseName) => throw new NotSupportedException();
		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => Sqlite.BeginTransaction(isolationLevel);
		protected override DbCommand CreateDbCommand() => new SqlCeCommand { Connection = this };

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Sqlite?.Dispose();
			Sqlite = null;
			base.Dispose(disposing);
		}
	}

	public sealed class SqlCeCommand : DbCommand
	{
		readonly SqlCeParameterCollection parameters = new SqlCeParameterCollection();
		public override string CommandText { get; set; } = "";
		public override int CommandTimeout { get; set; }
		/// <summary>
		/// Never read: CommandText always runs as SQL. TableDirect, which SQL Server Compact
		/// answers by opening the table named in CommandText, does not work here.
		/// </summary>
		public override CommandType CommandType { get; set; } = CommandType.Text;
		public override bool DesignTimeVisible { get; set; }
		public override UpdateRowSource UpdatedRowSource { get; set; }
		protected override DbConnection DbConnection { get; set; }
		protected override DbParameterCollection DbParameterCollection => parameters;
		protected override DbTransaction DbTransaction { get; set; }
		public override void Cancel() { }
		public override void Prepare() { }
		protected override DbParameter CreateDbParameter() => new SqlCeParameter();

		/// <summary>The SQLite command that runs this one on its connection.</summary>
		SqliteCommand Bind()
		{
			SqliteConnection conn = (DbConnection as SqlCeConnection)?.Sqlite;
			if (conn == null || conn.State != ConnectionState.Open)
				throw new InvalidOperationException("The connection is not open.");
			SqliteCommand cmd = conn.CreateCommand();
			cmd.CommandText = SqlCeDialect.ToSqlite(CommandText);
			// BeginDbTransaction hands out a SqliteTransaction, so this cast passes the command's
			// transaction on. Microsoft.Data.Sqlite refuses a command without it while its
			// connection has a transaction open.
			cmd.Transaction = DbTransaction as SqliteTransaction;
			foreach (DbParameter p in parameters)
				cmd.Parameters.AddWithValue(p.ParameterName, p.Value ?? DBNull.Value);
			return cmd;
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => new SqlCeDataReader(Bind().ExecuteReader(behavior));
		public override int ExecuteNonQuery() { using (SqliteCommand cmd = Bind()) return cmd.ExecuteNonQuery(); }
		public override object ExecuteScalar()
		{
			using (DbDataReader reader = ExecuteDbDataReader(CommandBehavior.Default))
				return reader.Read() && reader.FieldCount > 0 ? reader.GetValue(0) : null;
		}
	}

	/// <summary>SQLite's rows, each column typed by its declared type (an expression keeps the type of its value).</summary>
	public sealed class SqlCeDataReader : DbDataReader
	{
		readonly SqliteDataReader r;
		internal SqlCeDataReader(SqliteDataReader _reader) { r = _reader; }

		public override Type GetFieldType(int ordinal) => SqlCeDialect.ClrType(r.GetDataTypeName(ordinal)) ?? r.GetFieldType(ordinal);
		public override object GetValue(int ordinal)
		{
			object v = r.GetValue(ordinal);
			Type t = GetFieldType(ordinal);
			if (v == DBNull.Value || t.IsInstanceOfType(v))
				return v;
			// '' written into a number or date column reads as 0 or 1900-01-01 in SQL Server Compact.
			if (v is string s && s.Trim().Length == 0)
				v = t == typeof(DateTime) ? (object)new DateTime(1900, 1, 1) : 0;
			// A stored value is converted to the declared type: a DATETIME holding '2024-01-05
			// 10:00:00' parses to a DateTime, and a BIT holding 1 becomes true. Text that does not
			// parse throws FormatException.
			return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
		}
		public override int GetValues(object[] values)
		{
			int n = Math.Min(values.Length, FieldCount);
			for (int i = 0; i < n; i++)
				values[i] = GetValue(i);
			return n;
		}

		public override object this[int ordinal] => GetValue(ordinal);
		public override object this[string name] => GetValue(GetOrdinal(name));
		public override int Depth => r.Depth;
		public override int FieldCount => r.FieldCount;
		public override bool HasRows => r.HasRows;
		public override bool IsClosed => r.IsClosed;
		public override int RecordsAffected => r.RecordsAffected;
		public override bool Read() => r.Read();
		public override bool NextResult() => r.NextResult();
		public override void Close() => r.Close();
		public override DataTable GetSchemaTable() => r.GetSchemaTable();
		public override string GetName(int ordinal) => r.GetName(ordinal);
		public override int GetOrdinal(string name) => r.GetOrdinal(name);
		public override string GetDataTypeName(int ordinal) => r.GetDataTypeName(ordinal);
		public override bool IsDBNull(int ordinal) => r.IsDBNull(ordinal);
		public override bool GetBoolean(int ordinal) => (bool)GetValue(ordinal);
		public override byte GetByte(int ordinal) => Convert.ToByte(GetValue(ordinal));
		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => r.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
		public override char GetChar(int ordinal) => r.GetChar(ordinal);
		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => r.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
		public override DateTime GetDateTime(int ordinal) => Convert.ToDateTime(GetValue(ordinal), CultureInfo.InvariantCulture);
		public override decimal GetDecimal(int ordinal) => Convert.ToDecimal(GetValue(ordinal), CultureInfo.InvariantCulture);
		public override double GetDouble(int ordinal) => Convert.ToDouble(GetValue(ordinal), CultureInfo.InvariantCulture);
		public override float GetFloat(int ordinal) => Convert.ToSingle(GetValue(ordinal), CultureInfo.InvariantCulture);
		public override Guid GetGuid(int ordinal) => r.GetGuid(ordinal);
		public override short GetInt16(int ordinal) => Convert.ToInt16(GetValue(ordinal), CultureInfo.InvariantCulture);
		public override int GetInt32(int ordinal) => Convert.ToInt32(GetValue(ordinal), CultureInfo.InvariantCulture);
		public override long GetInt64(int ordinal) => Convert.ToInt64(GetValue(ordinal), CultureInfo.InvariantCulture);
		public override string GetString(int ordinal) => Convert.ToString(GetValue(ordinal), CultureInfo.InvariantCulture);
		public override IEnumerator GetEnumerator() => new DbEnumerator(this);
	}

	public sealed class SqlCeDataAdapter : DbDataAdapter { }

	public sealed class SqlCeEngine : IDisposable
	{
		readonly string dataSource;
		public SqlCeEngine(string connectionString) { dataSource = new SqlCeConnection(connectionString).DataSource; }

		/// <summary>Makes the new, empty database file; one that exists already is an error.</summary>
		public void CreateDatabase()
		{
			// An existing file gives an IOException here, while SQL Server Compact's
			// CreateDatabase throws a SqlCeException.
			if (File.Exists(dataSource))
				throw new IOException("The database file already exists: " + dataSource);
			using (SqliteConnection conn = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = dataSource, Mode = SqliteOpenMode.ReadWriteCreate, Pooling = false }.ToString()))
			{
				conn.Open();
				using (SqliteCommand cmd = conn.CreateCommand())
				{
					// Setting user_version writes the file's first page, so the new file holds a
					// SQLite header rather than zero bytes.
					cmd.CommandText = "PRAGMA user_version = 1";
					cmd.ExecuteNonQuery();
				}
			}
		}

		public void Dispose() { }
	}

	public sealed class SqlCeParameter : DbParameter
	{
		public override DbType DbType { get; set; } = DbType.String;
		public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
		public override bool IsNullable { get; set; }
		public override string ParameterName { get; set; } = "";
		public override int Size { get; set; }
		public override string SourceColumn { get; set; } = "";
		public override bool SourceColumnNullMapping { get; set; }
		public override object Value { get; set; }
		public override void ResetDbType() => DbType = DbType.String;
	}

	public sealed class SqlCeParameterCollection : DbParameterCollection
	{
		readonly List<DbParameter> items = new List<DbParameter>();
		public override int Count => items.Count;
		public override object SyncRoot => ((ICollection)items).SyncRoot;
		public override int Add(object value) { items.Add((DbParameter)value); return items.Count - 1; }
		public override void AddRange(Array values) { foreach (var v in values) Add(v); }
		public override void Clear() => items.Clear();
		public override bool Contains(object value) => items.Contains(value as DbParameter);
		public override bool Contains(string value) => IndexOf(value) >= 0;
		public override void CopyTo(Array array, int index) => ((ICollection)items).CopyTo(array, index);
		public override IEnumerator GetEnumerator() => items.GetEnumerator();
		public override int IndexOf(object value) => items.IndexOf((DbParameter)value);
		public override int IndexOf(string parameterName) => items.FindIndex(p => p.ParameterName == parameterName);
		public override void Insert(int index, object value) => items.Insert(index, (DbParameter)value);
		public override void Remove(object value) => items.Remove((DbParameter)value);
		public override void RemoveAt(int index) => items.RemoveAt(index);
		public override void RemoveAt(string parameterName) => items.RemoveAt(IndexOf(parameterName));
		protected override DbParameter GetParameter(int index) => items[index];
		protected override DbParameter GetParameter(string parameterName) => items[IndexOf(parameterName)];
		protected override void SetParameter(int index, DbParameter value) => items[index] = value;
		protected override void SetParameter(string parameterName, DbParameter value) => items[IndexOf(parameterName)] = value;
	}
}
