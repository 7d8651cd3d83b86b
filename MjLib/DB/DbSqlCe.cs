// MjLib.DB.DbSqlCe: the Database kind for a SQL Server Compact (.sdf) file, the PDA's database.
// DbHost is the file's path; the password is the file's password. Here the provider is a stand-in
// (stubs/SqlServerCe) that keeps the file as a SQLite database.
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.IO;
using MjLib.DB.Properties;
using System.Text.RegularExpressions;

namespace MjLib.DB
{
	public class DbSqlCe : Database
	{
		public override DataBaseKind DataBaseKind { get { return DataBaseKind.SqlCe; } }

		/// <summary>Makes a new empty .sdf file (an existing one is replaced when _isOverwrite); false, with the error shown, when it cannot.</summary>
		public bool CreateDB(string _sdfPath, bool _isOverwrite)
		{
			try
			{
				if (File.Exists(_sdfPath))
				{
					if (!_isOverwrite)
						return false;
					File.Delete(_sdfPath);
				}
				using (SqlCeEngine engine = new SqlCeEngine(MakeConnectionString(_sdfPath, string.Empty, string.Empty, string.Empty, string.Empty, false, string.Empty)))
					engine.CreateDatabase();
				return true;
			}
			catch (Exception ex) when (ex is InvalidOperationException || ex is IOException || ex is UnauthorizedAccessException || ex is DbException)
			{
				MsgBox.ShowError(ex.Message, Resources.MSG_DB_ERROR);
				return false;
			}
		}

		/// <summary>Opens the .sdf file (no password).</summary>
		public bool OpenDB(string _sdfPath)
		{
			return OpenDB(_sdfPath, string.Empty, string.Empty, string.Empty, string.Empty);
		}

		protected override DbProviderFactory Factory { get { return SqlCeProviderFactory.Instance; } }

		protected override string MakeConnectionString(string _host, string _dbName, string _user, string _passwd, string _option, bool _isCompress, string _port)
		{
			string cs = string.Format("Data Source={0};", _host);
			if (_passwd != string.Empty)
				cs += string.Format("Password={0};", _passwd);
			return cs + _option.TrimStart(';');
		}

		protected override string LastInsertIdSql { get { return "SELECT @@IDENTITY"; } }

		protected override void ClearPool()
		{
			// SQL Server Compact runs in this process and keeps no pool: closing released the file.
		}

		protected override string QuoteName(string _name)
		{
			return "[" + _name + "]";
		}

		public override string AddSlashes(object _value)
		{
			if (_value == null || _value == DBNull.Value)
				return string.Empty;
			return _value.ToString().Replace("'", "''");
		}

		public override string MakeSqlLimit(string _sql, int _count)
		{
			if (_count <= 0)
				return _sql;
			return new Regex(@"^\s*SELECT(\s+DISTINCT)?", RegexOptions.IgnoreCase).Replace(_sql, m => m.Value + " TOP (" + _count + ")", 1);
		}

		public override bool IsExistTable(string _table)
		{
			return GetRowCount("INFORMATION_SCHEMA.TABLES", "TABLE_NAME = '" + AddSlashes(_table) + "'") > 0;
		}

		public override bool IsExistColumn(string _table, string _column)
		{
			return GetRowCount("INFORMATION_SCHEMA.COLUMNS", "TABLE_NAME = '" + AddSlashes(_table) + "' AND COLUMN_NAME = '" + AddSlashes(_column) + "'") > 0;
		}

		/// <summary>The INFORMATION_SCHEMA view named by _collection (COLUMNS, TABLES, INDEXES...) for the table.</summary>
		public override DataTable GetDbSchema(string _collection, string _table)
		{
			return GetDataTable("SELECT * FROM INFORMATION_SCHEMA." + _collection + " WHERE TABLE_NAME = '" + AddSlashes(_table) + "'");
		}

		protected override string ColumnDefinition(string _type, bool _isNullable, string _defaultValue, string _comment)
		{
			// SQL Server Compact keeps no column comment.
			string def = _type + (_isNullable ? " NULL" : " NOT NULL");
			if (!string.IsNullOrEmpty(_defaultValue))
				def += " DEFAULT " + _defaultValue;
			return def;
		}

		/// <summary>The file is this process's alone: one user while it is open.</summary>
		public override int GetConnectUsersCount(int _sleepTimeOut, bool _isShowErrMsg)
		{
			return IsOpenedDB ? 1 : 0;
		}
	}
}
