// MjLib.DB.DbMDB: the Database kind for an Access (.mdb) file through OLE DB. DbHost is the file's
// path; the password is the file's database password. Runs on Windows (Jet / ACE provider).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace MjLib.DB
{
	public class DbMDB : Database
	{
		public override DataBaseKind DataBaseKind { get { return DataBaseKind.MDB; } }

		protected override DbProviderFactory Factory { get { return OleDbFactory.Instance; } }

		protected override string MakeConnectionString(string _host, string _dbName, string _user, string _passwd, string _option, bool _isCompress, string _port)
		{
			// Jet 4.0 exists only for 32-bit processes; a 64-bit one needs the ACE provider.
			string provider = Environment.Is64BitProcess ? "Microsoft.ACE.OLEDB.12.0" : "Microsoft.Jet.OLEDB.4.0";
			string cs = string.Format("Provider={0};Data Source={1};", provider, _host);
			if (_passwd != string.Empty)
				cs += string.Format("Jet OLEDB:Database Password={0};", _passwd);
			return cs + _option.TrimStart(';');
		}

		protected override string LastInsertIdSql { get { return "SELECT @@IDENTITY"; } }

		protected override void ClearPool()
		{
			OleDbConnection.ReleaseObjectPool();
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
			return new Regex(@"^\s*SELECT(\s+DISTINCT)?", RegexOptions.IgnoreCase).Replace(_sql, m => m.Value + " TOP " + _count, 1);
		}

		DataTable Schema(Guid _schema, object[] _restrictions)
		{
			return ((OleDbConnection)m_conn).GetOleDbSchemaTable(_schema, _restrictions);
		}

		public override bool IsExistTable(string _table)
		{
			return Schema(OleDbSchemaGuid.Tables, new object[] { null, null, _table, "TABLE" }).Rows.Count > 0;
		}

		public override bool IsExistColumn(string _table, string _column)
		{
			return Schema(OleDbSchemaGuid.Columns, new object[] { null, null, _table, _column }).Rows.Count > 0;
		}

		public override DataTable GetDbSchema(string _collection, string _table)
		{
			return m_conn.GetSchema(_collection, new[] { null, null, _table });
		}

		protected override string ColumnDefinition(string _type, bool _isNullable, string _defaultValue, string _comment)
		{
			// Access keeps no column comment.
			string def = _type + (_isNullable ? " NULL" : " NOT NULL");
			if (!string.IsNullOrEmpty(_defaultValue))
				def += " DEFAULT " + _defaultValue;
			return def;
		}

		/// <summary>The users that have the file open: those in its lock (.ldb) file.</summary>
		public override int GetConnectUsersCount(int _sleepTimeOut, bool _isShowErrMsg)
		{
			return GetLdbUsers(DbHost).Length;
		}

		/// <summary>
		/// The computer names in the lock file beside the .mdb (64 bytes a user: 32 for the computer
		/// name, 32 for the security name); none when no one has the file open.
		/// </summary>
		public static string[] GetLdbUsers(string _mdbPath)
		{
			string ldb = Path.ChangeExtension(_mdbPath, ".ldb");
			if (!File.Exists(ldb))
				return new string[0];
			byte[] data;
			using (FileStream fs = new FileStream(ldb, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
			{
				data = new byte[fs.Length];
				fs.Read(data, 0, data.Length);
			}
			List<string> users = new List<string>();
			for (int pos = 0; pos + 32 <= data.Length; pos += 64)
			{
				string name = Encoding.Default.GetString(data, pos, 32).TrimEnd('\0', ' ');
				if (name.Length > 0)
					users.Add(name);
			}
			return users.ToArray();
		}
	}
}
