// J3Main's core rules that run without a window: the member login reply (LoginReply), freeing a seat
// as the "too many users" dialog does (DbMySQL.KillSleepProcess with the licence's sleep timeout), detail
// numbers within their group (TableBase.GetNewDtlSeq through CustomerContactTable and NormGroupItemTable), a
// slip's required codes (TableBase.IsValidCaseRequired through SaleMstTable), ...
using System;
using System.Data;
using J3Main;
using J3Main.DbObject;
using MjLib.DB;
using Xunit;

namespace Tests.J3MainTests
{
	public class CoreRuleTests
	{
		[Fact]
		public void LoginReplyGivesTheRegisteredIdAndItsDatabaseAndLeavesTheExpiryUnknown()
		{
			LicenseInfo license = LoginReply.Read("[ok];id=acme7;name=x;edate=2999-12-31;dbip=10.0.0.1");
			Assert.Equal("acme7", license.RegisterID);
			Assert.Equal("j3_acme7", license.RegisterDbName);
			Assert.True(license.ExpirationDate < DateTime.Today);   // the login's expiry check refuses it

			Assert.Null(LoginReply.Read("[err];msg=비밀번호가 틀립니다;cd=1"));
			Assert.Null(LoginReply.Read("[ok];name=x"));
		}

		[Fact]
		public void FreeingASeatEndsASleepingSessionTheLicenceCountStillCounts()
		{
			// A database of its own, so that only these sessions are in it.
			string name = TestDb.Name + "_seat";
			TestDb.Exec("CREATE DATABASE " + name);
			DbMySQL me = new DbMySQL(), old = new DbMySQL(), a = new DbMySQL(), b = new DbMySQL();
			try
			{
				Assert.True(old.OpenDB(TestDb.Host, name, TestDb.User, TestDb.Password, ";CharSet=utf8;"));
				System.Threading.Thread.Sleep(2200);   // idle past the timeout of 2 s: no longer counted
				foreach (DbMySQL d in new[] { me, a, b })
					Assert.True(d.OpenDB(TestDb.Host, name, TestDb.User, TestDb.Password, ";CharSet=utf8;"));

				// The dialog ends (connected - licensed) sessions: here one of the two counted sleepers.
				Assert.Equal(1, me.KillSleepProcess(2, 1, false));
				string alive = "SELECT COUNT(*) FROM information_schema.PROCESSLIST WHERE COMMAND <> 'Killed' AND ID IN ({0}, {1})";
				Assert.Equal("1", me.ExecuteScalar(string.Format(alive, a.GetConnectionID(), b.GetConnectionID())));
				Assert.Equal("1", me.ExecuteScalar(string.Format(alive, old.GetConnectionID(), 0)));
			}
			finally
			{
				foreach (DbMySQL d in new[] { me, old, a, b }) d.CloseDB(true);
				TestDb.Exec("DROP DATABASE " + name);
			}
		}
	
		[Fact]
		public void DetailNumbersCountWithinTheirGroup()
		{
			J3App.Open("CREATE TABLE IF NOT EXISTS customer_contact (ccode INT NOT NULL, seq INT NOT NULL, dept_nm VARCHAR(50), name VARCHAR(50), title VARCHAR(50), duty VARCHAR(50), telno VARCHAR(30), hpno VARCHAR(30), faxno VARCHAR(30), email VARCHAR(100), remarks VARCHAR(200), tax_hpno VARCHAR(30), tax_email VARCHAR(100), data_created DATETIME, data_creator INT, data_updater INT, PRIMARY KEY (ccode, seq))",
				"CREATE TABLE IF NOT EXISTS norm_group_item (code INT AUTO_INCREMENT PRIMARY KEY, ngcode INT NOT NULL, seq INT NOT NULL, item_name VARCHAR(30), data_created DATETIME, data_creator INT, data_updater INT)");
			CustomerContactTable contacts = new CustomerContactTable(GVar.Db);
			NormGroupItemTable items = new NormGroupItemTable(GVar.Db);
			DataTable dtContact = GVar.Db.GetEmptyDataTable("customer_contact"), dtItem = GVar.Db.GetEmptyDataTable("norm_group_item");
			foreach (string name in new[] { "kim", "lee" })
			{
				DataRow c = contacts.GetNewRow(dtContact);
				c["ccode"] = 501; c["name"] = name; c["email"] = c["tax_email"] = name + "@b.kr"; c["data_creator"] = 1; c["data_updater"] = 1;
				Assert.True(contacts.InsertRow(c));
				DataRow i = items.GetNewRow(dtItem);
				i["ngcode"] = 31; i["item_name"] = name; i["data_creator"] = 1; i["data_updater"] = 1;
				Assert.True(items.InsertRow(i));
			}
			Assert.Equal("1,2", TestDb.Scalar("SELECT GROUP_CONCAT(seq ORDER BY seq) FROM customer_contact WHERE ccode = 501"));
			Assert.Equal("1,2", TestDb.Scalar("SELECT GROUP_CONCAT(seq ORDER BY seq) FROM norm_group_item WHERE ngcode = 31"));
		}

		[Fact]
		public void ASlipWhoseCustomerWasNeverChosenIsRefused()
		{
			J3App.Open("CREATE TABLE IF NOT EXISTS sale_m (midx INT AUTO_INCREMENT PRIMARY KEY, dealdate DATE NOT NULL, dealseq INT NOT NULL DEFAULT 0, dealnum VARCHAR(30) NOT NULL DEFAULT '', ccode INT NOT NULL, ocode INT NOT NULL, input_type TINYINT NOT NULL DEFAULT 0, receipt_yn TINYINT(1) NOT NULL DEFAULT 0, receipt_date DATETIME NULL, receipt_publisher INT NOT NULL DEFAULT 0, remarks VARCHAR(500) NOT NULL DEFAULT '', data_created DATETIME NULL, data_creator INT NOT NULL DEFAULT 0, data_updated TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP, data_updater INT NOT NULL DEFAULT 0)");
			SaleMstTable table = new SaleMstTable(GVar.Db, BizMode.SALE);
			DataRow row = table.GetNewRow(table.GetEmptyDataTable());
			row["dealdate"] = new DateTime(2031, 3, 5);

			Assert.Equal(0, row["ccode"]);   // the screens read a new row's codes as numbers
			Assert.False(table.IsValidInput(SaveMode.ADDNEW, row));
			Assert.Equal("ccode", table.LastInvalidErrField);
		}
}
}
