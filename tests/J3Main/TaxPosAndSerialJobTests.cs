// Jobs of the P and S screens and the BaseClasses/ExpiryDate folders that run without a window: the
// batch tax invoice issue and cancel (SaleTaxManageUC's CallaVel ModTaxMutilThread), a buy line's expiry lot
// and the sales taken from it, a stock move's expiry lines (ExpriationStockTable), the POS payment's shift key
// and prior balance (RecvPayTable, SaleMstTable), the KIS card terminal frames, and production serials (ModSerial).
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using CallaVel.BaseClasses;
using J3Main;
using J3Main.BaseClasses;
using J3Main.BaseClasses.KIS.KISDevice;
using J3Main.DbObject;
using MySqlConnector;
using Xunit;

namespace Tests.J3MainTests
{
	/// <summary>
	/// The fixture is built once before the first test of this class and disposed after the last,
	/// so the login and settings it makes are shared; the constructor below runs before each test.
	/// </summary>
	public class TaxPosAndSerialJobTests : IClassFixture<TaxPosAndSerialJobTests.TaxWorkerLogin>
	{
		public TaxPosAndSerialJobTests()
		{
			// Every statement can run again: CREATE TABLE IF NOT EXISTS and MariaDB's ADD COLUMN
			// IF NOT EXISTS let a table first made elsewhere with fewer columns gain the ones
			// these jobs read, and since rows persist between runs each test works in its own
			// range of codes (7101, 7201, 7401 and so on).
			J3App.Open(
				"CREATE TABLE IF NOT EXISTS sale_m (midx INT AUTO_INCREMENT PRIMARY KEY, dealdate DATE NOT NULL, dealseq INT NOT NULL DEFAULT 0, dealnum VARCHAR(30) NOT NULL DEFAULT '', ccode INT NOT NULL, ocode INT NOT NULL, input_type TINYINT NOT NULL DEFAULT 0, receipt_yn TINYINT(1) NOT NULL DEFAULT 0, receipt_date DATETIME NULL, receipt_publisher INT NOT NULL DEFAULT 0, remarks VARCHAR(500) NOT NULL DEFAULT '', data_created DATETIME NULL, data_creator INT NOT NULL DEFAULT 0, data_updated TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP, data_updater INT NOT NULL DEFAULT 0)",
				"ALTER TABLE sale_m ADD COLUMN IF NOT EXISTS pos_close_key INT NOT NULL DEFAULT 0",
				"CREATE TABLE IF NOT EXISTS sale_d (midx INT NOT NULL, seq INT NOT NULL, PRIMARY KEY (midx, seq))",
				"ALTER TABLE sale_d ADD COLUMN IF NOT EXISTS tot_amt DOUBLE NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS taxno INT NULL, ADD COLUMN IF NOT EXISTS data_updated TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP",
				"CREATE TABLE IF NOT EXISTS sale_tax_m (midx INT AUTO_INCREMENT PRIMARY KEY, ocode INT NOT NULL, taxsn INT NOT NULL DEFAULT 0, bookno1 INT NOT NULL DEFAULT 0, bookno2 INT NOT NULL DEFAULT 0, immd_yn TINYINT NOT NULL DEFAULT 0, tax_type TINYINT NOT NULL DEFAULT 1, ccode INT NOT NULL, writedate DATE NOT NULL, issue_dttime DATETIME NULL, blank INT NOT NULL DEFAULT 0, remarks VARCHAR(100) NOT NULL DEFAULT '', recved_yn TINYINT NOT NULL DEFAULT 0, card_yn TINYINT NOT NULL DEFAULT 0, etax_appv_no VARCHAR(50) NOT NULL DEFAULT '', etax_srvc_no VARCHAR(50) NOT NULL DEFAULT '', cng_reason VARCHAR(100) NOT NULL DEFAULT '', shop_yn TINYINT NOT NULL DEFAULT 0, accountbook_code INT NULL, data_created DATETIME NULL, data_creator INT NOT NULL DEFAULT 0, data_updater INT NOT NULL DEFAULT 0)",
				"CREATE TABLE IF NOT EXISTS sale_tax_d (midx INT NOT NULL, seq INT NOT NULL, dealdate DATE NOT NULL, pname VARCHAR(100) NOT NULL DEFAULT '', pname_trans VARCHAR(100) NOT NULL DEFAULT '', pnorm VARCHAR(100) NOT NULL DEFAULT '', unit VARCHAR(20) NOT NULL DEFAULT '', qty DOUBLE NOT NULL DEFAULT 0, price DOUBLE NOT NULL DEFAULT 0, sup_amt DOUBLE NOT NULL DEFAULT 0, vat DOUBLE NOT NULL DEFAULT 0, remarks VARCHAR(100) NOT NULL DEFAULT '', data_created DATETIME NULL, data_creator INT NOT NULL DEFAULT 0, data_updater INT NOT NULL DEFAULT 0, PRIMARY KEY (midx, seq))",
				"CREATE TABLE IF NOT EXISTS buy_m (midx INT PRIMARY KEY, dealdate DATE NOT NULL, ocode INT NOT NULL)",
				"CREATE TABLE IF NOT EXISTS buy_d (midx INT NOT NULL, seq INT NOT NULL, PRIMARY KEY (midx, seq))",
				"ALTER TABLE buy_d ADD COLUMN IF NOT EXISTS expriation_midx INT NULL",
				"CREATE TABLE IF NOT EXISTS expriation_stock (midx INT AUTO_INCREMENT PRIMARY KEY, dealdate DATE NULL, ocode INT NOT NULL, pcode INT NOT NULL, scode INT NOT NULL, expriation_date DATE NULL, f_qty DOUBLE NOT NULL DEFAULT 0, c_qty DOUBLE NOT NULL DEFAULT 0, in_type TINYINT NOT NULL, link_key_mast VARCHAR(20) NULL, link_key_det VARCHAR(20) NULL)",
				"CREATE TABLE IF NOT EXISTS sale_d_expriation (midx INT NOT NULL, seq INT NOT NULL, pcode INT NOT NULL, expriation_seq INT NOT NULL, expriation_date DATE NULL, qty DOUBLE NOT NULL DEFAULT 0, expriation_midx INT NULL, data_created DATETIME NULL, PRIMARY KEY (midx, seq, expriation_seq))",
				"CREATE TABLE IF NOT EXISTS customers (code INT PRIMARY KEY, cur_arrear DOUBLE NOT NULL DEFAULT 0, cur_recvbl DOUBLE NOT NULL DEFAULT 0, cur_pt DOUBLE NOT NULL DEFAULT 0, data_updated TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP)",
				"CREATE TABLE IF NOT EXISTS workshift (code INT PRIMARY KEY, regucode INT NOT NULL, ocode INT NOT NULL)",
				"CREATE TABLE IF NOT EXISTS receive (nidx INT AUTO_INCREMENT PRIMARY KEY)",
				"ALTER TABLE receive ADD COLUMN IF NOT EXISTS dealidx INT NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS ccode INT NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS ocode INT NOT NULL DEFAULT 1, ADD COLUMN IF NOT EXISTS dealdate DATE NULL, ADD COLUMN IF NOT EXISTS dealtype TINYINT NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS input_type TINYINT NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS amount DOUBLE NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS total DOUBLE NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS pos_close_key INT NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS bf_recvbl_back DOUBLE NOT NULL DEFAULT -1",
				"CREATE TABLE IF NOT EXISTS makelist_m (midx INT PRIMARY KEY, pcode INT NOT NULL, ocode INT NOT NULL, scode INT NOT NULL)",
				"CREATE TABLE IF NOT EXISTS serial_m_new (midx INT AUTO_INCREMENT PRIMARY KEY, serialno VARCHAR(50) NOT NULL DEFAULT '', serialseq INT NOT NULL DEFAULT 0, pcode INT NOT NULL, ocode INT NOT NULL, scode INT NOT NULL, out_yn TINYINT NOT NULL DEFAULT 0)",
				"CREATE TABLE IF NOT EXISTS serial_d_new (midx INT NOT NULL, seq INT NOT NULL, ocode INT NOT NULL, scode INT NOT NULL, slip_type INT NOT NULL, slip_midx INT NOT NULL, slip_seq INT NOT NULL, PRIMARY KEY (midx, seq))");
		}

		public sealed class TaxWorkerLogin : IDisposable
		{
			/// <summary>
			/// A login named after the test database plus _tmp, usable from any host.
			/// </summary>
			readonly string user = "'" + TestDb.Name + "_tmp'@'%'";

			public TaxWorkerLogin()
			{
				// Opens the app with no statements before GVar.License, GVar.ConfigDB and the
				// settings are used below.
				J3App.Open();
				// Goes through Server, a server-level connection, since creating a login and
				// granting it rights on the database are server commands.
				Server("CREATE USER IF NOT EXISTS " + user + " IDENTIFIED BY '" + TestDb.Password + "'");
				Server("GRANT ALL ON `" + TestDb.Name + "`.* TO " + user);
				// The license fields, the CallaVel DB_PASSWD setting (AES-encrypted under
				// GVar.CRYPT_KEY) and the login above all point at the test database and its
				// password.
				GVar.License.RegisterID = TestDb.Name;
				GVar.License.RegisterDbIp = TestDb.Host;
				GVar.License.RegisterDbName = TestDb.Name;
				CallaVel.Properties.Settings.Default["DB_PASSWD"] = MjLib.Crypto.EncryptAES128(TestDb.Password, GVar.CRYPT_KEY);
				// Switches off the config entry for automatic accounting from sales tax invoices,
				// so the batch issue below runs with it off; a false from SetValue fails the
				// fixture and so every test of the class.
				Assert.True(GVar.ConfigDB.SetValue("세금계산서회계자동생성(매출)", false.ToString()));
			}

			/// <summary>
			/// Drops the login once every test of the class has run.
			/// </summary>
			public void Dispose() { Server("DROP USER IF EXISTS " + user); }
		}

		static void Server(string sql)
		{
			// A new connection for each statement, opened with the server connection string and
			// disposed when the using block ends.
			using (var c = new MySqlConnection(TestDb.ServerConnectionString))
			{
				c.Open();
				using (var cmd = new MySqlCommand(sql, c)) cmd.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Convert.ToString turns a NULL or missing result into an empty string, so a query that
		/// finds no row compares as "".
		/// </summary>
		static string Text(string sql) => Convert.ToString(TestDb.Scalar(sql));

		/// <summary>
		/// Builds the grid the issue worker reads: every line is for customer 7001 with the same
		/// deal date, tax name and company name (with a quote), and each array in lines gives
		/// pname, qty, price, sup_amt, vat, remarks, mkey and issue_target_keys in that order.
		/// </summary>
		static DataTable TaxGrid(params object[][] lines)
		{
			DataTable dt = new DataTable();
			foreach (string c in new[] { "gcode", "dealdate_real", "tax_name", "comp_name_real2", "tax_yn", "remarks", "pname", "pnorm", "unit", "remarks_det", "mkey", "issue_target_keys" })
				dt.Columns.Add(c, typeof(string));
			foreach (string c in new[] { "qty", "price", "sup_amt", "vat", "tot_amt" })
				dt.Columns.Add(c, typeof(double));
			dt.Columns.Add("code", typeof(int));
			dt.Columns.Add("shop_yn", typeof(int));
			dt.Columns.Add("dealdate", typeof(DateTime));
			foreach (object[] l in lines)
			{
				DataRow r = dt.NewRow();
				r["gcode"] = ""; r["code"] = 7001; r["dealdate_real"] = "2031-03-05"; r["dealdate"] = new DateTime(2031, 3, 5); r["tax_name"] = "과세"; r["comp_name_real2"] = "상사'A";
				r["tax_yn"] = "1"; r["shop_yn"] = 0; r["pnorm"] = ""; r["unit"] = "EA"; r["remarks_det"] = "";
				// tot_amt is sup_amt plus vat, 10000 + 1000 = 11000 for the first line of the
				// first test; the casts unbox, so those two entries must be doubles (10000.0, not
				// 10000).
				r["pname"] = l[0]; r["qty"] = l[1]; r["price"] = l[2]; r["sup_amt"] = l[3]; r["vat"] = l[4]; r["tot_amt"] = (double)l[3] + (double)l[4];
				// issue_target_keys names the sale lines as midx:seq joined by commas, such as
				// "7101:1".
				r["remarks"] = l[5]; r["mkey"] = l[6]; r["issue_target_keys"] = l[7];
				dt.Rows.Add(r);
			}
			return dt;
		}

		/// <summary>
		/// Type 0 issues; the key joins -1 with the grid's customer code, deal date, tax name and
		/// company name, the date passed here becomes sale_tax_m.writedate as the first test
		/// checks, and each new invoice midx goes into created.
		/// </summary>
		static ModTaxMutilThread Issue(DataTable grid, ConcurrentBag<int> created) =>
			new ModTaxMutilThread(0, "-1|7001|2031-03-05|과세|상사'A", new ManualResetEvent(false), grid, "1", true, new DateTime(2031, 3, 31), _rdoGrid_Detail: true, _createdMidxBag: created);

		[Fact]
		public void TheBatchIssuesATaxInvoiceFromTheChosenSaleLinesAndTheCancelReleasesThem()
		{
			TestDb.Exec("INSERT INTO sale_m (midx, dealdate, ccode, ocode) VALUES (7101, '2031-03-05', 7001, 1)");
			TestDb.Exec("INSERT INTO sale_d (midx, seq, tot_amt) VALUES (7101, 1, 11000), (7101, 2, 5500), (7101, 3, 2200)");
			ConcurrentBag<int> created = new ConcurrentBag<int>();
			ModTaxMutilThread issue = Issue(TaxGrid(
				new object[] { "볼트", 10.0, 1000.0, 10000.0, 1000.0, "", "k1", "7101:1" },
				new object[] { "너트 'M8'", 5.0, 1000.0, 5000.0, 500.0, "3월분", "k2", "7101:2" }), created);

			// ThreadPoolCallback runs the job on the test thread, so every write is done when it
			// returns.
			issue.ThreadPoolCallback(0);

			Assert.True(issue.m_bSuccYn);
			// Single() also asserts that exactly one invoice was made for the group.
			int midx = created.Single();
			// Both return strings put a comma before each value, hence the leading comma before
			// the invoice number and before k1 and k2.
			Assert.Equal("," + midx, issue.m_sPrnno_Return);
			Assert.Equal(",k1,k2", issue.m_sKey_Return);
			// The head takes customer 7001, the write date, tax_type 1 and the remark 3월분 of the
			// second line, the first line's remark being empty.
			Assert.Equal("7001 2031-03-31 1 3월분", Text("SELECT CONCAT_WS(' ', ccode, writedate, tax_type, remarks) FROM sale_tax_m WHERE midx = " + midx));
			// One invoice line per grid line, numbered from 1 in grid order, with its sup_amt, vat
			// and deal date; the quotes in 너트 'M8' are stored as typed.
			Assert.Equal("1 볼트 10000 1000 2031-03-05|2 너트 'M8' 5000 500 2031-03-05", Text("SELECT GROUP_CONCAT(CONCAT_WS(' ', seq, pname, sup_amt, vat, dealdate) ORDER BY seq SEPARATOR '|') FROM sale_tax_d WHERE midx = " + midx));
			Assert.Equal("1,2", Text("SELECT GROUP_CONCAT(seq ORDER BY seq) FROM sale_d WHERE midx = 7101 AND taxno = " + midx));

			// Type 1 cancels, keyed by the invoice midx alone.
			ModTaxMutilThread cancel = new ModTaxMutilThread(1, midx.ToString(), new ManualResetEvent(false));
			cancel.ThreadPoolCallback(0);

			Assert.True(cancel.m_bSuccYn);
			// The cancel deletes the invoice head and its lines and sets taxno of sale 7101's
			// lines back to NULL, giving three zero counts.
			Assert.Equal("0 0 0", Text($"SELECT CONCAT_WS(' ', (SELECT COUNT(*) FROM sale_tax_m WHERE midx = {midx}), (SELECT COUNT(*) FROM sale_tax_d WHERE midx = {midx}), (SELECT COUNT(*) FROM sale_d WHERE midx = 7101 AND taxno IS NOT NULL))"));
		}

		[Fact]
		public void ALineAlreadyOnAnotherInvoiceLeavesEveryLineOfTheGroupUnmarked()
		{
			TestDb.Exec("INSERT INTO sale_d (midx, seq, tot_amt, taxno) VALUES (7102, 1, 1100, NULL), (7102, 2, 2200, 99999)");
			ModTaxMutilThread issue = Issue(TaxGrid(new object[] { "볼트", 3.0, 1000.0, 3000.0, 300.0, "", "k3", "7102:1,7102:2" }), new ConcurrentBag<int>());

			issue.ThreadPoolCallback(0);

			Assert.False(issue.m_bSuccYn);
			Assert.Equal("0", Text("SELECT COUNT(*) FROM sale_d WHERE midx = 7102 AND seq = 1 AND taxno IS NOT NULL"));
		}

		[Theory]
		[InlineData(0, "")]        // no group chosen: nothing is opened
		[InlineData(1, "")]
		[InlineData(1, "7101;1")]  // not an invoice number
		[InlineData(1, "987654")]  // an invoice without lines is not cancelled
		public void AWorkerWithoutAUsableKeyFails(int type, string key)
		{
			// Every argument not given keeps its default; only the type, the key and a result bag
			// are set.
			ModTaxMutilThread worker = new ModTaxMutilThread(type, key, new ManualResetEvent(false), _createdMidxBag: new ConcurrentBag<int>());

			worker.ThreadPoolCallback(0);

			Assert.False(worker.m_bSuccYn);
		}

		[Fact]
		public void ASaleTakesFromTheBuyLinesExpiryLotWhichCannotBeEditedUntilTheSaleIsDeleted()
		{
			TestDb.Exec("INSERT INTO buy_m VALUES (7201, '2031-03-02', 1)");
			TestDb.Exec("INSERT INTO buy_d (midx, seq) VALUES (7201, 1)");
			// Untyped columns hold strings; expriation_midx starts empty and is filled by
			// DBInsertMain.
			DataTable det = new DataTable();
			foreach (string c in new[] { "midx", "seq", "pcode", "scode", "qty", "expriation_date", "expriation_midx" })
				det.Columns.Add(c);
			DataRow line = det.Rows.Add(7201, 1, 601, 3, 10, "2031-12-31", "");

			// For office 1, DBInsertMain makes a lot for the line and writes its midx both into
			// the row and into buy_d.expriation_midx.
			Assert.True(ExpriationStockTable.DBInsertMain(GVar.Db, 1, line));
			string lot = line["expriation_midx"].ToString();
			Assert.Equal(lot, Text("SELECT expriation_midx FROM buy_d WHERE midx = 7201"));
			Assert.Equal("2031-03-02 1 601 3 2031-12-31 10 10 1 7201 1", Text("SELECT CONCAT_WS(' ', dealdate, ocode, pcode, scode, expriation_date, f_qty, c_qty, in_type, link_key_mast, link_key_det) FROM expriation_stock WHERE midx = " + lot));

			// lotRow is read before anything is taken, and InsertSaleProduct records the sale line
			// against it.
			DataRow lotRow = GVar.Db.GetDataRow("SELECT * FROM expriation_stock WHERE midx = " + lot);
			DataTable sale = new DataTable();
			foreach (string c in new[] { "midx", "seq", "pcode" })
				sale.Columns.Add(c);
			DataRow saleLine = sale.Rows.Add(7202, 1, 601);
			Assert.True(ExpriationStockTable.DBUpdateJego(GVar.Db, lot, 4));
			Assert.True(ExpriationStockTable.InsertSaleProduct(GVar.Db, saleLine, lotRow, 4));

			Assert.Equal("6", Text("SELECT c_qty FROM expriation_stock WHERE midx = " + lot));
			// Once anything is taken from the lot it may not be edited or deleted, and msg says
			// why.
			Assert.False(ExpriationStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 1, out string msg, lot));
			Assert.NotEmpty(msg);
			Assert.False(ExpriationStockTable.DBCheckSaleFunctionYn(GVar.Db, out msg, "7202", "1"));

			// Deleting the sale's expiry rows gives the 4 back: c_qty returns to 10 and no
			// sale_d_expriation row of 7202 is left.
			Assert.True(ExpriationStockTable.DeleteSaleExpriation(GVar.Db, "7202", "1"));

			Assert.Equal("10 0", Text($"SELECT CONCAT_WS(' ', c_qty, (SELECT COUNT(*) FROM sale_d_expriation WHERE midx = 7202)) FROM expriation_stock WHERE midx = {lot}"));
			// With nothing taken, the lot may be edited again.
			Assert.True(ExpriationStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 1, out msg, lot));
			Assert.False(ExpriationStockTable.DeleteSaleExpriation(GVar.Db, "7202", "1"));   // nothing left to give back
		}

		[Theory]
		[InlineData("", false, true)]        // a line without a lot
		[InlineData("12a", false, true)]     // not a lot number: matches nothing
		[InlineData("7210", false, true)]    // nothing taken from the lot yet
		[InlineData("7210", true, false)]    // 기능 check: any lot blocks
		public void AnUntouchedLotMayBeEditedUnlessTheCheckForbidsAnyLot(string key, bool anyLotBlocks, bool allowed)
		{
			// INSERT IGNORE keeps lot 7210 as first written on later runs, with f_qty and c_qty
			// both 5.
			TestDb.Exec("INSERT IGNORE INTO expriation_stock (midx, ocode, pcode, scode, f_qty, c_qty, in_type) VALUES (7210, 1, 602, 3, 5, 5, 1)");

			// Only the untouched lot with anyLotBlocks set is refused; an empty key, a non-numeric
			// key and an untouched lot all pass.
			Assert.Equal(allowed, ExpriationStockTable.DBCheckUpdateOrDeleteYn(GVar.Db, 1, out string msg, key, anyLotBlocks));
		}

		[Fact]
		public void ALineWithoutAnExpiryDateMakesNoLot()
		{
			DataTable det = new DataTable();
			foreach (string c in new[] { "midx", "seq", "pcode", "scode", "qty", "expriation_date" })
				det.Columns.Add(c);

			// An empty expiry date still returns true yet makes no lot for pcode 603.
			Assert.True(ExpriationStockTable.DBInsertMain(GVar.Db, 1, det.Rows.Add(7203, 1, 603, 3, 10, "")));
			Assert.Equal("0", Text("SELECT COUNT(*) FROM expriation_stock WHERE pcode = 603"));
		}

		[Fact]
		public void DeletingOneExpiryLineOfAStockMoveTakesBackOnlyThatLinesLot()
		{
			TestDb.Exec("CREATE TABLE IF NOT EXISTS stock_move_expriation (midx INT NOT NULL, pcode INT NOT NULL, expriation_seq INT NOT NULL, expriation_date DATE NULL, qty DOUBLE NOT NULL DEFAULT 0, expriation_midx INT NULL, data_created DATETIME NULL, PRIMARY KEY (midx, expriation_seq))");
			// Two lots of product 604 of 5 each, with different expiry dates.
			TestDb.Exec("INSERT INTO expriation_stock (midx, ocode, pcode, scode, expriation_date, f_qty, c_qty, in_type) VALUES (7221, 1, 604, 3, '2031-05-01', 5, 5, 1), (7222, 1, 604, 3, '2031-06-01', 5, 5, 1)");
			DataTable head = new DataTable();
			foreach (string c in new[] { "nidx", "dealdate", "pcode", "ocode_i", "scode_i" })
				head.Columns.Add(c);
			// Move 7220 goes to office 2, warehouse 4 (ocode_i, scode_i).
			DataRow move = head.Rows.Add(7220, "2031-04-01", 604, 2, 4);

			// move 3 from the first lot and 4 from the second, as expriationoutwindow does (.xaml.cs:1292-1297)
			foreach (string lot in new[] { "7221", "7222" })
			{
				// 3 from lot 7221 leaves 2 and 4 from 7222 leaves 1; each InsertMoveProduct adds
				// an in_type 2 lot linked to 7220 with the moved quantity.
				double qty = lot == "7221" ? 3 : 4;
				Assert.True(ExpriationStockTable.DBUpdateJego(GVar.Db, lot, qty));
				Assert.True(ExpriationStockTable.InsertMoveProduct(GVar.Db, move, GVar.Db.GetDataRow("SELECT * FROM expriation_stock WHERE midx = " + lot), qty));
			}

			Assert.True(ExpriationStockTable.DeleteMoveExpriation(GVar.Db, "7220", "1"));   // 이동내역: its first line deleted (.xaml.cs:724)

			// 7221 is back to 5, and one in_type 2 lot of the move remains, the one from 7222 with
			// its date and 4.
			Assert.Equal("5 1 2031-06-01 4", Text("SELECT CONCAT_WS(' ', (SELECT c_qty FROM expriation_stock WHERE midx = 7221), COUNT(*), MAX(expriation_date), SUM(c_qty)) FROM expriation_stock WHERE in_type = 2 AND link_key_mast = '7220'"));
		}

		[Fact]
		public void APosPaymentGetsTheCashiersShiftAndTheBalanceBeforeTheSale()
		{
			// 5000 + 11000 - 6000 = 10000 is the current balance; the balance before the sale is
			// 10000 - 11000 + 6000 = 5000.
			TestDb.Exec("INSERT INTO customers (code, cur_recvbl) VALUES (7401, 10000)");   // owed 5000, then 11000 sold and 6000 paid
			// Two shifts of regucode 7 in office 1, one of regucode 8 and one in office 2; the key
			// asserted below is 7404, the higher of the first two.
			TestDb.Exec("INSERT INTO workshift VALUES (7403, 7, 1), (7404, 7, 1), (7409, 8, 1), (7410, 7, 2)");
			TestDb.Exec("INSERT INTO sale_m (midx, dealdate, ccode, ocode) VALUES (7401, '2031-04-01', 7401, 1)");
			TestDb.Exec("INSERT INTO sale_d (midx, seq, tot_amt) VALUES (7401, 1, 10000), (7401, 2, 1000)");
			TestDb.Exec("INSERT INTO receive (nidx, dealidx, ccode, dealdate, amount, total) VALUES (7405, 7401, 7401, '2031-04-01', 6000, 6000)");
			RecvPayTable receipts = new RecvPayTable(GVar.Db);

			// The sale and the payment each get the shift key, then the payment stores the balance
			// before the sale.
			new SaleMstTable(GVar.Db, BizMode.SALE).PosCloseKeyUpdate(7401);
			receipts.PosCloseKeyUpdate(7405);
			receipts.PosBfRecvblUpdate(7405);

			Assert.Equal("7404", Text("SELECT pos_close_key FROM sale_m WHERE midx = 7401"));
			Assert.Equal("7404 5000", Text("SELECT CONCAT_WS(' ', pos_close_key, bf_recvbl_back) FROM receive WHERE nidx = 7405"));
			// GetPosBfRecvbl finds the same 5000 from the sale's midx, or, with true, from the
			// payment's nidx.
			Assert.Equal(5000, RecvPayTable.GetPosBfRecvbl(7401));
			Assert.Equal(5000, RecvPayTable.GetPosBfRecvbl(7405, true));
		}

		[Fact]
		public void WithoutAShiftOrACustomerThePaymentKeepsNoKeyAndNoPriorBalance()
		{
			// Customer 7499 has no customers row and sale 7411 has no sale_m row.
			TestDb.Exec("INSERT INTO receive (nidx, dealidx, ccode, dealdate, amount, total) VALUES (7415, 7411, 7499, '2031-04-01', 100, 100)");
			RecvPayTable receipts = new RecvPayTable(GVar.Db);
			LoginUserInfo cashier = GVar.LoginUser;
			// Replaces the global login with a user who has no workshift row; finally restores it
			// so later tests keep the usual login.
			GVar.LoginUser = new LoginUserInfo { UserCode = 7499, OfficeCode = 1 };   // a cashier who opened no shift
			try
			{
				receipts.PosCloseKeyUpdate(7415);
			}
			finally
			{
				GVar.LoginUser = cashier;
			}
			// Runs after the login is restored; with no customers row it leaves the prior balance
			// unset.
			receipts.PosBfRecvblUpdate(7415);

			// pos_close_key keeps its default 0 and bf_recvbl_back its default -1.
			Assert.Equal("0 -1", Text("SELECT CONCAT_WS(' ', pos_close_key, bf_recvbl_back) FROM receive WHERE nidx = 7415"));
			Assert.Equal(-1, RecvPayTable.GetPosBfRecvbl(7412));   // no payment: the screen keeps its own figure
		}

		[Fact]
		public void TheShiftsCashCountsTheCashReceivedOnItsDays()
		{
			// Only the 3000 (key 7420) and the 2000.5 (no key, same day) count; dealtype 1,
			// input_type 10 and 11, and another day are left out, so 3000 + 2000.5 = 5000.5.
			TestDb.Exec("INSERT INTO receive (dealidx, ccode, dealdate, dealtype, input_type, amount, pos_close_key) VALUES "
				+ "(0, 7421, '2031-04-02', 0, 1, 3000, 7420), (0, 7422, '2031-04-02', 0, 0, 2000.5, 0), (0, 7423, '2031-04-02', 1, 0, 700, 7420), "
				+ "(0, 7424, '2031-04-02', 0, 10, 400, 7420), (0, 7425, '2031-04-02', 0, 11, 500, 7420), (0, 7426, '2031-04-03', 0, 0, 900, 0)");

			Assert.Equal(5000.5, RecvPayTable.GetPosSiJeTotal(7420));
			// A key with no receipts has no days, so its total is 0.
			Assert.Equal(0, RecvPayTable.GetPosSiJeTotal(7429));
		}

		[Fact]
		public void APosPaymentJobThatFailsStillSignalsThatItIsDone()
		{
			// Sets J3Main's own DB_PASSWD setting the way the fixture sets CallaVel's.
			J3Main.Properties.Settings.Default["DB_PASSWD"] = MjLib.Crypto.EncryptAES128(TestDb.Password, GVar.CRYPT_KEY);
			ManualResetEvent done = new ManualResetEvent(false);
			// An empty table: the job has no payment row to close.
			ModPosCashPayMutilThread job = new ModPosCashPayMutilThread(0, new DataTable(), done);   // no payment row to close

			// The exception still reaches the caller.
			Assert.ThrowsAny<Exception>(() => job.ThreadPoolCallback(0));

			Assert.False(job.m_bSuccYn);
			// WaitOne(0) returns at once and is true only if the event is already set, so the job
			// set done even though it threw.
			Assert.True(done.WaitOne(0));
		}

		[Fact]
		public void AKisCardRequestIsFramedAndTheTerminalsReplySplitsIntoItsFields()
		{
			byte[] frame = KisFrame.BuildFrame(Encoding.ASCII.GetBytes("A0D1"));

			Assert.Equal("02 41 30 44 31 03 27", HexDump.ToHex(frame));   // STX, data, ETX, 0x20 | XOR(data, ETX)
			// CalcLrc over the bytes after STX up to and including ETX (41 30 44 31 03) gives the
			// last byte: their XOR is 0x07, and 0x20 | 0x07 = 0x27.
			Assert.Equal(frame[frame.Length - 1], KisFrame.CalcLrc(frame.Skip(1).Take(frame.Length - 2).ToArray()));

			string[] fields = new string[32];
			for (int i = 0; i < fields.Length; i++) fields[i] = "";
			// 32 fields, most left empty; 0x1c separates them and code page 949 encodes the Korean
			// last one.
			fields[1] = "1234567890"; fields[3] = "9410-12**-****-3456"; fields[8] = "30012345"; fields[9] = "310305123000"; fields[30] = "0000"; fields[31] = "정상승인";
			Encoding ks = Encoding.GetEncoding(949);
			// The reply is the four-byte mark and trade code, the fields, then ETX, with no STX or
			// LRC.
			byte[] reply = Encoding.ASCII.GetBytes("A0D1").Concat(ks.GetBytes(string.Join("\x1c", fields))).Concat(new byte[] { KisFrame.ETX }).ToArray();

			var parsed = KISResult.DumpResponse_List(reply);

			// The parser gives back all 32 fields in order, the empty ones included.
			Assert.Equal(fields, parsed);
			Assert.Null(KISResult.DumpResponse_List(new byte[] { 0x41, 0x30, 0x44, KisFrame.ETX }));   // shorter than mark and trade code: no fields
		}

		[Fact]
		public void AProductionReceiptsSerialsFollowItsWarehouseAndBlockItsDeleteOnceOneIsOut()
		{
			// Production receipt 7501 of product 701 is now in office 2, warehouse 5.
			TestDb.Exec("INSERT INTO makelist_m VALUES (7501, 701, 2, 5)");
			// Three serials still in office 1, warehouse 1; the slip_type 4 rows tie 7501 and 7502
			// to slip 7501 and 7503 to slip 7502.
			TestDb.Exec("INSERT INTO serial_m_new (midx, serialno, pcode, ocode, scode) VALUES (7501, 'MK1', 701, 1, 1), (7502, 'MK2', 701, 1, 1), (7503, 'MK3', 701, 1, 1)");
			TestDb.Exec("INSERT INTO serial_d_new VALUES (7501, 0, 1, 1, 4, 7501, 0), (7502, 0, 1, 1, 4, 7501, 0), (7503, 0, 1, 1, 4, 7502, 0)");

			Assert.True(ModSerial.IsSerialYn(SerialType.MAKEIN, 7501, 0));
			// The serials of slip 7501 (7501 and 7502) take the receipt's office and warehouse in
			// both tables; 7503, on slip 7502, stays.
			ModSerial.UpdateSerial(SerialType.MAKEIN, 3, "", 0, 7501, 0);   // the receipt moved to office 2, warehouse 5

			Assert.Equal("7501 2 5|7502 2 5|7503 1 1", Text("SELECT GROUP_CONCAT(CONCAT_WS(' ', m.midx, m.ocode, m.scode) ORDER BY m.midx SEPARATOR '|') FROM serial_m_new m WHERE m.midx BETWEEN 7501 AND 7503"));
			Assert.Equal("2 5|2 5|1 1", Text("SELECT GROUP_CONCAT(CONCAT_WS(' ', ocode, scode) ORDER BY midx SEPARATOR '|') FROM serial_d_new WHERE midx BETWEEN 7501 AND 7503"));
			// No serial of the slip is out yet, so the delete is allowed.
			Assert.True(ModSerial.ChkDel_Validation(SerialType.MAKEIN, 7501, 0));

			TestDb.Exec("UPDATE serial_m_new SET out_yn = 1 WHERE midx = 7502");
			// out_yn on one serial of the slip is enough to block the delete.
			Assert.False(ModSerial.ChkDel_Validation(SerialType.MAKEIN, 7501, 0));

			// Of "x, 7501,", only 7501 is deleted; x and the blank entries are passed over.
			ModSerial.UpdateSerial(SerialType.MAKEIN, 2, "x, 7501,", 0, 7501, 0);   // the receipt lost a unit: only numbers are deleted
			Assert.Equal("7502,7503", Text("SELECT GROUP_CONCAT(midx ORDER BY midx) FROM serial_m_new WHERE midx BETWEEN 7501 AND 7503"));
			// A slip with no serials gives false.
			Assert.False(ModSerial.IsSerialYn(SerialType.MAKEIN, 7599, 0));
		}
	}
}
