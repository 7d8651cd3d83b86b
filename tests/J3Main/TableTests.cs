// Tests of the DbObject table classes on MariaDB: a table class's insert, update and delete, a PMB
// employee's edit, and the TableBase rules its input check runs (required key on edit, length,
// uniqueness).
using System;
using System.Data;
using J3Main;
using J3Main.DbObject;
using MjLib.DB;
using Xunit;

namespace Tests.J3MainTests
{
	/// <summary>
	/// xUnit builds a new instance for each test and calls Dispose after it, so every test runs on
	/// a connection of its own.
	/// </summary>
	public class TableTests : IDisposable
	{
		/// <summary>
		/// A connection belonging to this class, opened in the constructor; the tests that call
		/// J3App.Open work on GVar.Db instead.
		/// </summary>
		readonly DbMySQL db = new DbMySQL();

		public TableTests()
		{
			// IF NOT EXISTS keeps tables and their rows across runs, so the tests check by the key
			// they just got (nidx) or by a random invoice_seq rather than by counts of the whole
			// table.
			TestDb.Exec("CREATE TABLE IF NOT EXISTS customer_x_product_bigo (nidx INT AUTO_INCREMENT PRIMARY KEY, pcode INT NOT NULL, ccode INT NOT NULL, remarks VARCHAR(500) NOT NULL DEFAULT '', data_created DATETIME NULL, data_creator INT NULL, data_updater INT NULL)");
			TestDb.Exec("CREATE TABLE IF NOT EXISTS shop_invoice_setup (invoice_type INT, invoice_code INT, invoice_seq INT, invoice_col VARCHAR(30), invoice_colname VARCHAR(30), invoice_addtype INT)");
			// The options allow user variables, use utf8 for the Korean text and set a command
			// timeout of 0; a failed open fails the test before its body runs.
			Assert.True(db.OpenDB(TestDb.Host, TestDb.Name, TestDb.User, TestDb.Password, ";allow user variables=true;CharSet=utf8;default command timeout=0;"));
		}

		/// <summary>
		/// Closes the connection the constructor opened.
		/// </summary>
		public void Dispose() { db.CloseDB(true); }

		[Fact]
		public void WritesUpdatesAndDeletesARow()
		{
			CustomerXProductBigoTable table = new CustomerXProductBigoTable(db);
			DataTable dt = db.GetEmptyDataTable("customer_x_product_bigo");
			// GetNewRow also adds the row to dt, as the row count in the clearing test shows; nidx
			// stays unset until InsertRow.
			DataRow row = table.GetNewRow(dt);
			// The single quotes in the remark check that the text is stored exactly as written,
			// quotes included.
			row["pcode"] = 7; row["ccode"] = 3; row["remarks"] = "첫 비고 'x'"; row["data_creator"] = 1; row["data_updater"] = 1;

			Assert.True(table.InsertRow(row));
			// InsertRow writes the auto-increment nidx back into the row; UpdateRow and DeleteRow
			// below work through that key.
			long nidx = Convert.ToInt64(row["nidx"]);
			Assert.Equal("첫 비고 'x'", TestDb.Scalar("SELECT remarks FROM customer_x_product_bigo WHERE nidx = " + nidx));

			row["remarks"] = "고친 비고";
			Assert.True(table.UpdateRow(row));
			Assert.Equal("고친 비고", TestDb.Scalar("SELECT remarks FROM customer_x_product_bigo WHERE nidx = " + nidx));

			Assert.True(table.DeleteRow(nidx.ToString()));
			// A key that is not a number gives false instead of an exception and deletes nothing.
			Assert.False(table.DeleteRow("x"));
			// COUNT(*) comes back as a 64-bit integer, hence Convert.ToInt64.
			Assert.Equal(0L, Convert.ToInt64(TestDb.Scalar("SELECT COUNT(*) FROM customer_x_product_bigo WHERE nidx = " + nidx)));
		}

		[Fact]
		public void InputCheckRefusesAMissingKeyOnEditAndTooLongText()
		{
			CustomerXProductBigoTable table = new CustomerXProductBigoTable(db);
			DataRow row = table.GetNewRow(db.GetEmptyDataTable("customer_x_product_bigo"));

			// A new row has no nidx, and an edit without its key is refused as SYSTEM_DATA.
			Assert.False(table.IsValidInput(SaveMode.EDIT, row));
			Assert.Equal(TableBase.InvalidErrorType.SYSTEM_DATA, table.LastInvalidErrCode);

			row["nidx"] = 1;
			// remarks is VARCHAR(500): 501 characters fail on that field and exactly 500 pass, so
			// the boundary sits at the column size.
			row["remarks"] = new string('가', 501);
			Assert.False(table.IsValidInput(SaveMode.EDIT, row));
			Assert.Equal("remarks", table.LastInvalidErrField);

			row["remarks"] = new string('가', 500);
			Assert.True(table.IsValidInput(SaveMode.EDIT, row));
		}

		[Fact]
		public void ASecondRowWithTheSameKeyIsRefused()
		{
			ShopInvoiceSetupTable table = new ShopInvoiceSetupTable(db);
			DataTable dt = db.GetEmptyDataTable("shop_invoice_setup");
			// shop_invoice_setup has no name column; the row carries one anyway and the insert
			// still succeeds.
			dt.Columns.Add("name", typeof(string));
			// The table has no primary key, so the second insert is refused by the class's own
			// uniqueness check (DUPLICATED), not by the database; a random seq keeps rows of
			// earlier runs out of the way.
			int seq = new Random().Next(1000, 900000);
			// The same values go in twice: the first insert must succeed and the second be
			// refused.
			foreach (bool expected in new[] { true, false })
			{
				DataRow row = table.GetNewRow(dt);
				row["invoice_type"] = 1; row["invoice_code"] = 1; row["invoice_seq"] = seq; row["invoice_col"] = "pname"; row["invoice_colname"] = "품명"; row["invoice_addtype"] = 0; row["name"] = "";
				Assert.Equal(expected, table.InsertRow_Mast(row));
			}
			Assert.Equal(TableBase.InvalidErrorType.DUPLICATED, table.LastInvalidErrCode);
			// Exactly one row with this seq remains, so the refused insert wrote nothing.
			Assert.Equal(1L, Convert.ToInt64(TestDb.Scalar("SELECT COUNT(*) FROM shop_invoice_setup WHERE invoice_seq = " + seq)));
		}

		[Fact]
		public void ClearingUnsavedRowsKeepsTheTrailingEntryRow()
		{
			// The slip screens copy or convert after DeleteAllEmptyRows and treat the last row as the
			// entry row (EstimateSaveUC.FieldsAndExport:327 refuses a table of one row, loops to Rows.Count - 1).
			CustomerXProductBigoTable table = new CustomerXProductBigoTable(db);
			DataTable dt = db.GetEmptyDataTable("customer_x_product_bigo");
			table.GetNewRow(dt);
			// AcceptChanges marks the only row so far as Unchanged; the next two stay Added.
			dt.AcceptChanges();   // a saved line
			table.GetNewRow(dt);   // a line left unsaved
			table.GetNewRow(dt);   // the entry row

			// Of the three rows, the Added one in the middle is removed; the Unchanged row and the
			// last Added row stay, leaving 2.
			table.DeleteAllEmptyRows(dt);
			Assert.Equal(2, dt.Rows.Count);
			Assert.Equal(DataRowState.Unchanged, dt.Rows[0].RowState);
			Assert.Equal(DataRowState.Added, dt.Rows[1].RowState);
		}

		[Fact]
		public void APmbEmployeeOpenedForEditSavesAndKeepsItsPassword()
		{
			// PmbEmployeesSaveWindow loads the row with LoadDataTable and saves it with UpdateRow.
			J3App.Open("CREATE TABLE IF NOT EXISTS employees_pmb (code INT PRIMARY KEY, name VARCHAR(50), empl_no VARCHAR(20), ocode INT, scode INT, deptcode INT, ssn VARCHAR(20), joindate DATE NULL, leavedate DATE NULL, zipcode VARCHAR(10), addr_m VARCHAR(100), addr_d VARCHAR(100), telno VARCHAR(20), hpno VARCHAR(20), hidden TINYINT, remarks VARCHAR(100), email VARCHAR(100), login_id VARCHAR(30) NULL, login_passwd VARCHAR(100) NULL, auth_group_code INT, data_created DATETIME NULL, data_creator INT NULL, data_updated DATETIME NULL, data_updater INT NULL)");
			// The row holds a login id, a password value and auth group 3, which the edit below
			// must leave as they are.
			TestDb.Exec("INSERT INTO employees_pmb (code, name, ocode, scode, deptcode, hidden, email, login_id, login_passwd, auth_group_code, data_creator, data_updater) VALUES (5, '김사원', 1, 1, 1, 0, '', 'kim', 'stored-hash', 3, 1, 1)");
			EmployeesPmbTable table = new EmployeesPmbTable(GVar.Db);

			// LoadDataTable takes the code as a string and fills dt with that employee's row.
			Assert.True(table.LoadDataTable(out DataTable dt, "5"));
			dt.Rows[0]["name"] = "김과장";
			Assert.True(table.UpdateRow(dt.Rows[0]), table.LastInvalidErrField);
			// CONCAT_WS joins name, group and password, so one query shows the new name beside the
			// untouched group and password.
			Assert.Equal("김과장|3|stored-hash", TestDb.Scalar("SELECT CONCAT_WS('|', name, auth_group_code, login_passwd) FROM employees_pmb WHERE code = 5"));
		}

		[Fact]
		public void AnEggTraceValueIsWrittenToTheSlipLinesRow()
		{
			// UpdateValueRow finds the trace row by its slip line's midx and seq, which the egg tables hold on the row itself.
			J3App.Open("CREATE TABLE IF NOT EXISTS animal_egg_trade_sale (midx INT PRIMARY KEY, dealdate VARCHAR(8) NOT NULL DEFAULT '', animal_no VARCHAR(15) NOT NULL DEFAULT '', slip_midx INT NOT NULL, slip_seq INT NOT NULL)",
				"REPLACE INTO animal_egg_trade_sale (midx, slip_midx, slip_seq) VALUES (1, 40, 1), (2, 40, 2)");
			// With BizMode.SALE this table class writes to animal_egg_trade_sale, the table set up
			// above.
			AnimalEggTradeBuyTable table = new AnimalEggTradeBuyTable(GVar.Db);
			// The row found is the one with slip_midx 40 and slip_seq 2, that is midx 2, and only
			// the named column changes.
			Assert.True(table.UpdateValueRow("animal_no", "40", "2", "L0123", BizMode.SALE, "D"));
			Assert.True(table.UpdateValueRow("dealdate", "40", "1", "20250310", BizMode.SALE, "M"));
			// Each row reads as date,animal_no: row 1 got only the date and row 2 only L0123, so
			// each call touched one column of one row.
			Assert.Equal("20250310,|,L0123", TestDb.Scalar("SELECT GROUP_CONCAT(CONCAT(dealdate, ',', animal_no) ORDER BY midx SEPARATOR '|') FROM animal_egg_trade_sale"));
		}
	}
}
