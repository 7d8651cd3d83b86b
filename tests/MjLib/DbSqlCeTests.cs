// MjLib's DbSqlCe making and using the PDA's local database file (PDA_WORK\dbMain.sdf) with the
// SQL the PDA screen writes (CreateSdfTables, CreateSdfIndex, InsertSdfData, the receive checks).
using System;
using System.Data;
using System.IO;
using MjLib.DB;
using Xunit;

namespace Tests.MjLibTests
{
	public class DbSqlCeTests
	{
		[Fact]
		public void MakesTheFileThenWritesAndReadsItsRows()
		{
			// A fresh GUID in the file name keeps each run's database file apart.
			string path = Path.Combine(Path.GetTempPath(), "dbMain_" + Guid.NewGuid().ToString("N") + ".sdf");
			DbSqlCe db = new DbSqlCe();
			Assert.False(db.OpenDB(path, "", "", "", false));
			// The first CreateDB makes the file. Called again on the now-existing file with false,
			// it returns false.
			Assert.True(db.CreateDB(path, true));
			Assert.False(db.CreateDB(path, false));
			Assert.True(db.OpenDB(path, "", "", "", ""));

			// A CREATE statement reports no row count, so the check only rules out the negative
			// failure mark.
			Assert.True(db.ExecuteNonQuery(" CREATE TABLE sendinfo ( code INT  DEFAULT '' NOT NULL, value NVARCHAR(100) DEFAULT '' NOT NULL, last_send_date  DATETIME default '' NOT NULL, Primary Key(code) ) ") >= 0);
			Assert.True(db.ExecuteNonQuery(" CREATE TABLE stock_move ( nidx int identity(1,1) NOT NULL, dealdate DATETIME DEFAULT '' NOT NULL, pcode INT DEFAULT '' NOT NULL, qty FLOAT DEFAULT '0' NOT NULL, trans_yn INT  DEFAULT '0' NOT NULL, data_updated DATETIME DEFAULT GETDATE() NOT NULL, Primary Key (nidx)) ") >= 0);
			Assert.True(db.ExecuteNonQuery(" CREATE TABLE receive ( nidx INT NOT NULL IDENTITY(1,1), amount FLOAT DEFAULT '0' NOT NULL, Primary Key (nidx) )") >= 0);
			// index names are per table: the screen gives stock_move_plan's one another table's name
			Assert.True(db.ExecuteNonQuery(" CREATE INDEX fk_product_d_ocode ON sendinfo(last_send_date)") >= 0);
			Assert.True(db.ExecuteNonQuery(" CREATE INDEX fk_product_d_ocode ON stock_move(dealdate)") >= 0);

			Assert.Equal(1, db.ExecuteNonQuery(" INSERT INTO sendinfo (code, last_send_date) VALUES (1,  '2024-05-06 07:08:09' ) "));
			Assert.Equal(1, db.ExecuteNonQuery("INSERT INTO stock_move (dealdate, pcode, qty) VALUES ('2016-05-13', 7, 2.5)"));
			// This second row leaves pcode to its '' default and gives dealdate ''. The blank-row
			// checks below read these values back.
			Assert.Equal(1, db.ExecuteNonQuery("INSERT INTO stock_move (dealdate, qty) VALUES ('', -1)"));
			// Identity(1,1) numbers the rows 1 and 2, so only the first row stays at trans_yn = 0.
			Assert.Equal(1, db.ExecuteNonQuery(" UPDATE stock_move SET trans_yn = 1 WHERE nidx = 2"));

			DataRow info = db.GetDataTable(" SELECT * FROM sendinfo WHERE code = 1 ", true, false).Rows[0];
			Assert.Equal("", info["value"]);
			Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), info["last_send_date"]);

			DataTable moves = db.GetDataTable(" SELECT * FROM stock_move WHERE trans_yn = 0", true, false);
			Assert.Single(moves.Rows);
			DataRow move = moves.Rows[0];
			Assert.Equal(1, move["nidx"]);
			Assert.Equal(new DateTime(2016, 5, 13), (DateTime)move["dealdate"]);
			Assert.Equal(7, move["pcode"]);
			Assert.Equal(2.5, move["qty"]);
			// data_updated is filled by GETDATE() at insert time, so only its day is compared.
			Assert.Equal(DateTime.Today, ((DateTime)move["data_updated"]).Date);
			// '' in a number or date column reads as SQL Server Compact reads it
			DataRow blank = db.GetDataTable(" SELECT * FROM stock_move WHERE nidx = 2", true, false).Rows[0];
			Assert.Equal(0, blank["pcode"]);
			Assert.Equal(new DateTime(1900, 1, 1), blank["dealdate"]);
			Assert.Equal("2", db.ExecuteScalar("SELECT COUNT(*) FROM stock_move"));
			Assert.Equal(1, db.ExecuteNonQuery("INSERT INTO receive (amount) VALUES (5000)"));
			Assert.Equal("1", db.ExecuteScalar("SELECT nidx FROM receive"));

			// The database is closed first so the file is free to delete.
			db.CloseDB(true);
			File.Delete(path);
			Assert.False(File.Exists(path));
		}
	}
}
