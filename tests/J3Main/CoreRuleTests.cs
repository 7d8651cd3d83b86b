// J3Main's core rules that run without a window: the member login reply (LoginReply), freeing a seat
// as the "too many users" dialog does (DbMySQL.KillSleepProcess with the licence's sleep timeout), detail
// numbers within their group (TableBase.GetNewDtlSeq through CustomerContactTable and NormGroupItemTable), a
// slip's required codes and its new row saved (TableBase through SaleMstTable), an employee's codes and
// true/false range (EmployeesTable), ...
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

			Assert.Equal(false, row["receipt_yn"]);   // sale_m.receipt_yn is NOT NULL: a new slip saves it as not issued
			row["ccode"] = 21; row["ocode"] = 1; row["dealdate"] = new DateTime(2039, 9, 9);   // a day no other slip test numbers
			Assert.True(table.InsertRow(row));
			Assert.Equal(1L, TestDb.Scalar("SELECT COUNT(*) FROM sale_m WHERE ccode = 21 AND receipt_yn = 0"));
		}

		[Fact]
		public void AnEmployeeOfTheDefaultDepartmentSavesAndOnlyAChosenCodeOfZeroIsRefused()
		{
			// other tests make employees with fewer columns: add what the employee window's row holds
			J3App.Open("CREATE TABLE IF NOT EXISTS employees (code INT PRIMARY KEY)", "ALTER TABLE employees ADD COLUMN IF NOT EXISTS " + string.Join(", ADD COLUMN IF NOT EXISTS ",
				"name VARCHAR(30)", "empl_no VARCHAR(20)", "ocode INT", "scode INT", "deptcode INT", "ssn VARCHAR(14)", "joindate DATE", "rejoindate DATE", "leavedate DATE",
				"zipcode VARCHAR(7)", "addr_m VARCHAR(150)", "addr_d VARCHAR(100)", "telno VARCHAR(20)", "hpno VARCHAR(20)", "hidden TINYINT(1) NOT NULL DEFAULT 0", "remarks VARCHAR(100)",
				"email VARCHAR(50)", "login_id VARCHAR(20)", "login_passwd VARCHAR(100)", "auth_group_code INT", "data_created DATETIME", "data_creator INT", "data_updater INT"));
			EmployeesTable table = new EmployeesTable(GVar.Db);
			DataRow row = table.GetNewRow(table.GetEmptyDataTable());
			row["name"] = "홍길동"; row["ocode"] = 1; row["scode"] = 2;

			Assert.Equal(0, row["deptcode"]);   // department 0 is the default one that the data clear moves everyone into
			Assert.Equal(false, row["hidden"]);
			Assert.True(table.IsValidInput(SaveMode.ADDNEW, row), table.LastInvalidErrField);
			row["hidden"] = true;
			Assert.True(table.IsValidInput(SaveMode.ADDNEW, row), table.LastInvalidErrField);

			row["scode"] = 0;   // a storehouse is chosen by the user: 0 is none chosen
			Assert.False(table.IsValidInput(SaveMode.ADDNEW, row));
			Assert.Equal("scode", table.LastInvalidErrField);
		}
}
}
