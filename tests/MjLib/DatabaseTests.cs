// Tests of MjLib's database layer against MariaDB, through DbMySQL opened as the programs open it.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text;
using MjLib.DB;
using Xunit;

namespace Tests.MjLibTests
{
	/// <summary>
	/// xUnit makes a new instance of this class for every test, so each test gets its own
	/// connection from the field initializer, and Dispose closes it when the test ends.
	/// </summary>
	public class DatabaseTests : IDisposable
	{
		readonly DbMySQL db = Open();

		/// <summary>As 002/003/004 open their databases (App.OpenMainDb, Program).</summary>
		static DbMySQL Open()
		{
			TestDb.Exec("SELECT 1");
			DbMySQL db = new DbMySQL();
			// "allow user variables" lets statements keep their own @ variables, as
			// TakesParametersAndUserVariables checks. CharSet=utf8 carries the Korean text both
			// ways. A command timeout of 0 means the connector never cuts a long command short.
			Assert.True(db.OpenDB(TestDb.Host, TestDb.Name, TestDb.User, TestDb.Password, ";allow user variables=true;CharSet=utf8;default command timeout=0;"));
			// This switches on error logging. FailuresReturnTheirMarksAndAreLogged later finds a
			// failed statement in the daily sql_ log file.
			db.InitLogWriter(SqlLogWriteType.Error, 3, true);
			return db;
		}

		public void Dispose() { db.CloseDB(true); }

		static string Table(string _name, string _columns)
		{
			// Six hex characters of a new GUID give names like prod_ plus six characters, so tests
			// that run side by side never share a table. The column text goes into CREATE TABLE
			// exactly as given.
			string name = _name + "_" + Guid.NewGuid().ToString("N").Substring(0, 6);
			TestDb.Exec("CREATE TABLE " + name + " (" + _columns + ")");
			return name;
		}

		[Fact]
		public void WritesWithTheSqlBuildersAndReadsBack()
		{
			// Because code is AUTO_INCREMENT on a new table, the two inserts below get codes 1 and
			// 2. The rest of the test relies on those numbers.
			string t = Table("prod", "code INT AUTO_INCREMENT PRIMARY KEY, code1 VARCHAR(10), name VARCHAR(50), price DOUBLE, made DATETIME NULL, memo VARCHAR(50) NULL");
			// The first name mixes a single quote, a backslash and double quotes, which
			// InsertAppendA must escape. The second name checks that Korean survives the UTF-8
			// round trip.
			foreach (string name in new[] { "O'Neil \\ \"1\"", "가나다" })
			{
				StringBuilder sb = new StringBuilder();
				// code1 comes from the name's length modulo 10. The first name has 12 characters
				// and gives "000002"; the second has 3 and gives "000003".
				db.InsertAppendA(sb, "00000" + (name.Length % 10));
				db.InsertAppendA(sb, name);
				db.InsertAppendN(sb, 1234.5);
				db.InsertAppendD(sb, new DateTime(2024, 5, 6, 7, 8, 9));
				// DBNull.Value is written as SQL NULL, which is read back as DBNull below.
				db.InsertAppendA(sb, DBNull.Value);
				Assert.Equal(1, db.ExecuteNonQuery("INSERT INTO " + t + " (code1, name, price, made, memo) VALUES (" + sb + ")"));
			}
			// After the second insert, the last insert id is that row's code, 2.
			int id = db.GetLastInsertID();
			Assert.Equal(2, id);

			// GetDataRow returns the first matching row, or null when nothing matches.
			DataRow row = db.GetDataRow("SELECT * FROM " + t + " WHERE code = 1");
			Assert.Equal("O'Neil \\ \"1\"", row["name"]);
			Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), row["made"]);
			Assert.Equal(DBNull.Value, row["memo"]);
			Assert.Null(db.GetDataRow("SELECT * FROM " + t + " WHERE code = 99"));

			StringBuilder set = new StringBuilder();
			// UpdateAppendA quotes its value. UpdateAppendN writes the expression raw, so the
			// price becomes 1234.5 * 2 = 2469.
			db.UpdateAppendA(set, "name", "바뀜");
			db.UpdateAppendN(set, "price", "price * 2");
			// This overload takes the value of code1 from row 1, so row 2's code1 changes from
			// "000003" to "000002".
			db.UpdateAppendN(set, row, "code1");
			Assert.Equal(1, db.ExecuteNonQuery("UPDATE " + t + " SET " + set + " WHERE code = 2"));
			Assert.Equal("바뀜", db.ExecuteScalar("SELECT name FROM " + t + " WHERE code = 2"));
			Assert.Equal(2469.0, db.ExecuteScalarObject("SELECT price FROM " + t + " WHERE code = 2"));

			// ExecuteScalar turns both "no row" and a NULL column into "". ExecuteScalarObject
			// gives null when there is no row.
			Assert.Equal("", db.ExecuteScalar("SELECT name FROM " + t + " WHERE code = 99"));
			Assert.Equal("", db.ExecuteScalar("SELECT memo FROM " + t + " WHERE code = 1"));
			Assert.Null(db.ExecuteScalarObject("SELECT name FROM " + t + " WHERE code = 99"));
			Assert.True(db.ExecuteReader("SELECT code, name FROM " + t + " ORDER BY code", out DbDataReader reader));
			Assert.True(reader.Read() && reader.Read());
			Assert.Equal("바뀜", reader["name"]);
			// The reader holds the connection until it is closed, so it is closed before the next
			// command.
			reader.Close();
			Assert.Equal(2, db.GetRowCount(t));
			Assert.True(db.IsExistRow(t, "code1 = '000002'"));
			Assert.False(db.IsUniq(t, "name", "바뀜", "", false));
			// GetMaxData returns the maximum as text, and "" when the filter matches no row.
			Assert.Equal("2", db.GetMaxData(t, "code", "price > 2000"));
			Assert.Equal("", db.GetMaxData(t, "code", "price > 9999"));
			// The next sequence is max(code) + 1 = 3. When the filter matches nothing it is 1.
			// With 2 as the last argument the call gives -1 instead of 3.
			Assert.Equal(3, db.GetNextSeq(t, "code"));
			Assert.Equal(1, db.GetNextSeq(t, "code", "code > 5", -1));
			Assert.Equal(-1, db.GetNextSeq(t, "code", "", 2));
			// Both rows now hold code1 "000002", so the next code is 3, padded to six digits.
			Assert.Equal("000003", db.GetNextCodeNum(t, "code1", 6));
			Assert.Equal(0, db.GetEmptyDataTable(t).Rows.Count);

			Assert.Equal(1, db.ExecuteDeleteN(t, "code", 2));
			// No code1 equals "none", so nothing is deleted and the call returns 0 rather than a
			// failure mark.
			Assert.Equal(0, db.ExecuteDeleteA(t, "code1", "none"));
			Assert.Equal(1, db.GetRowCount(t, "", false));
		}

		[Fact]
		public void TakesParametersAndUserVariables()
		{
			string t = Table("conn", "conn_id INT, pc_name VARCHAR(30)");
			// Parameters carry the apostrophe in "PC'1" without any escaping.
			DbParameter[] prms = { db.CreateDbParameter("@id", db.GetConnectionID()), db.CreateDbParameter("@pc", "PC'1") };
			Assert.Equal(1, db.ExecuteNonQuery("INSERT INTO " + t + " VALUES (@id, @pc)", prms));
			Assert.Equal("PC'1", db.ExecuteScalarObject("SELECT pc_name FROM " + t + " WHERE conn_id = @id",
				new[] { db.CreateDbParameter("@id", db.GetConnectionID()) }));
			Assert.Equal("PC'1", db.GetDataTable("SELECT pc_name FROM " + t + " WHERE pc_name = @pc", new[] { db.CreateDbParameter("@pc", "PC'1") }).Rows[0][0]);
			// "allow user variables" lets the SQL keep its own @ variables.
			Assert.Equal("3", db.ExecuteScalar("SELECT @n := 1 + 2"));
			// The format arguments are pasted straight into the SQL text, so the quote must go
			// through AddSlashes here, unlike in the parameter calls above.
			Assert.Equal(1, db.ExecuteNonQuery("DELETE FROM {0} WHERE pc_name = '{1}'", t, db.AddSlashes("PC'1")));
		}

		[Fact]
		public void TransactionCoversEveryCallUntilCommitOrRollback()
		{
			string t = Table("tr", "n INT");
			using (DbTransaction tr = db.BeginTransaction())
			{
				// This call is not given the transaction, yet the rollback still removes its row.
				// A begun transaction covers every call on the connection.
				db.ExecuteNonQuery("INSERT INTO " + t + " VALUES (1)");
				Assert.Equal(1, db.ExecuteNonQuery("INSERT INTO " + t + " VALUES (2)", tr));
				tr.Rollback();
			}
			Assert.Equal(0, db.GetRowCount(t));

			DbTransaction tr2 = db.BeginTransaction();
			// This insert goes through without the transaction object and is still kept by the
			// commit.
			db.ExecuteNonQuery("INSERT INTO " + t + " VALUES (3)");
			tr2.Commit();
			Assert.Equal(1, db.GetRowCount(t));
			// After the commit, statements run on their own again and succeed.
			Assert.Equal(1, db.ExecuteNonQuery("INSERT INTO " + t + " VALUES (4)"));
		}

		[Fact]
		public void FailuresReturnTheirMarksAndAreLogged()
		{
			// The message box side has no WPF under Mono: the call must still come back.
			Assert.Null(db.GetDataTable("SELECT * FROM no_such_table", true, true));
			// The Silent variant still writes to the log. The log check below looks for this very
			// statement.
			Assert.Equal(-1, db.ExecuteNonQuerySilent("UPDATE no_such_table SET a = 1"));
			Assert.Equal(-1, db.ExecuteNonQuery("UPDATE no_such_table SET a = 2"));
			// On an error ExecuteScalar gives null, unlike the "" it gives for an empty result.
			Assert.Null(db.ExecuteScalar("SELECT nothing FROM no_such_table", false));
			Assert.Equal(-1, db.GetRowCount("no_such_table", "", false));
			Assert.False(db.ExecuteReader("SELECT * FROM no_such_table", out DbDataReader reader, false));

			// The log file sits in a Log folder under the program's base directory, named by
			// today's date as yyyyMMdd.
			string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", "sql_" + DateTime.Now.ToString("yyyyMMdd") + ".log");
			Assert.Contains("UPDATE no_such_table SET a = 1", File.ReadAllText(log));

			DbMySQL bad = new DbMySQL();
			// A wrong password makes OpenDB return false and leaves the object unopened.
			Assert.False(bad.OpenDB(TestDb.Host, TestDb.Name, TestDb.User, "wrong", false, ";CharSet=utf8;"));
			Assert.False(bad.IsOpenedDB);
		}

		[Fact]
		public void ReopensALostConnectionAndTellsTheOldId()
		{
			int oldId = db.GetConnectionID();
			int told = 0;
			// The handler is attached before the connection is killed, so it sees the reopen that
			// the next call triggers.
			db.DbOpend += (s, e) => told = e.OldConnectionID;

			DbMySQL other = Open();
			// A second connection kills this test's connection on the server. The next command on
			// db finds it lost, reopens, and reports the old id through DbOpend.
			other.ExecuteNonQuery("KILL " + oldId);
			other.CloseDB(true);

			Assert.Equal("1", db.ExecuteScalar("SELECT 1"));
			Assert.Equal(oldId, told);
			Assert.NotEqual(oldId, db.GetConnectionID());
		}

		[Fact]
		public void CountsAndEndsSleepingConnectionsOfThisDatabase()
		{
			// A database of its own, so that only these two connections are in it.
			string name = TestDb.Name + "_conn";
			TestDb.Exec("CREATE DATABASE " + name);
			try
			{
				// Both connections open the private database, so a count of 2 means exactly these
				// two.
				DbMySQL first = new DbMySQL(), second = new DbMySQL();
				Assert.True(first.OpenDB(TestDb.Host, name, TestDb.User, TestDb.Password, ";CharSet=utf8;"));
				Assert.True(second.OpenDB(TestDb.Host, name, TestDb.User, TestDb.Password, ";CharSet=utf8;"));
				Assert.Equal(2, first.GetConnectUsersCount(0, false));
				// The pause of just over a second lets the idle second connection pass a
				// one-second mark. The first connection, which runs this very call, does not pass
				// it, so the count drops from 2 to 1.
				System.Threading.Thread.Sleep(1100);
				Assert.Equal(1, first.GetConnectUsersCount(1, false));
				// One sleeping connection, the second, is ended. That leaves only the first in the
				// count.
				Assert.Equal(1, first.KillSleepProcess(0, 10, false));
				Assert.Equal(1, first.GetConnectUsersCount(0, false));
				first.CloseDB(true);
				second.CloseDB(true);
			}
			finally
			{
				// The database is dropped in the finally block, so a failed assert does not leave
				// it behind.
				TestDb.Exec("DROP DATABASE " + name);
			}
		}

		[Fact]
		public void PatchesColumnsOnlyWhenMissing()
		{
			string t = Table("patch", "code INT");
			Assert.True(db.IsExistTable(t));
			Assert.False(db.IsExistColumn(t, "remarks"));
			Assert.True(db.AddColumn(false, t, "remarks", "VARCHAR(100)", false, "''", "비고"));
			// When the column already exists, a second AddColumn still returns true and changes
			// nothing.
			Assert.True(db.AddColumn(false, t, "remarks", "VARCHAR(100)", false, "''", "비고"));
			Assert.True(db.IsExistColumn(t, "remarks"));
			// The comment argument becomes the column's COLUMN_COMMENT in the schema.
			Assert.Equal("비고", db.GetDbSchema("COLUMNS", t).Select("COLUMN_NAME = 'remarks'")[0]["COLUMN_COMMENT"]);
			// MakeSqlLimit trims the trailing space before it appends LIMIT.
			Assert.Equal("SELECT * FROM t ORDER BY a LIMIT 10", db.MakeSqlLimit("SELECT * FROM t ORDER BY a ", 10));
		}

		[Fact]
		public void LoadedTablesAreFoundAndChangedByKey()
		{
			DataTable dt = db.GetDataTable("SELECT 1 AS midx, 1 AS seq, 'a' AS name UNION SELECT 1, 2, 'b'");
			// The key on midx and seq is what Rows.Find, DataRowOverwrite and DataRowDelete look
			// rows up by. Clone copies the schema, key included, to src.
			db.CreateTablePrimaryKey(dt, "midx", "seq");
			DataTable src = dt.Clone();
			src.Rows.Add(1, 2, "B");
			src.Rows.Add(1, 3, "C");
			// Key (1,2) already exists, so its name is overwritten with "B". Key (1,3) is new, so
			// that row is added, which gives 3 rows.
			db.DataRowOverwrite(src.Rows[0], dt);
			db.DataRowOverwrite(src.Rows[1], dt);
			Assert.Equal("B", dt.Rows.Find(new object[] { 1, 2 })["name"]);
			Assert.Equal(3, dt.Rows.Count);
			Assert.True(db.DataRowDelete(dt, 1, 1));
			// The row was removed by the first delete, so the second delete finds nothing and
			// returns false.
			Assert.False(db.DataRowDelete(dt, 1, 1));
			Assert.Equal("C", db.GetDataRow(dt, "seq", "3")["name"]);
		}
	}
}
