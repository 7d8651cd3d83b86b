// Jobs of J3Main screens A-O that run without a window: the cash book's and ledgers' opening balances and
// day/month subtotal rows (AcntCashTellerUC, AcntAccountLedgerUC, AcntCustomerLedgerUC; run in ko-KR, whose
// date text they group by), a quotation's save (EstimateSaveUC), a tier price for every office and its rule
// (MultiPriceManageUC, FnPrice.GetMultiPrice), a customer balance moved between offices (OfficeXCustomerMoveBalanceManageUC).
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Threading;
using J3Main;
using J3Main.DbObject;
using Xunit;

namespace Tests.J3MainTests
{
	/// <summary>
	/// Every test shares one accounting seed. Office 5 has carried balances from the prior year and
	/// slips in the next two years. Office 6's rows and a slip dated in the prior year exist only
	/// to be left out of the totals.
	/// </summary>
	public class LedgerPriceAndBalanceJobTests
	{
		/// <summary>
		/// INSERT IGNORE keeps the seed from failing when the constructor runs again for the next
		/// test and the keys already exist.
		/// </summary>
		public LedgerPriceAndBalanceJobTests()
		{
			J3App.Open(
				"CREATE TABLE IF NOT EXISTS offices (code INT PRIMARY KEY)",
				"CREATE TABLE IF NOT EXISTS accounts (code VARCHAR(10) PRIMARY KEY, balance_side TINYINT NOT NULL DEFAULT 0, cate_code VARCHAR(10) NOT NULL DEFAULT '', sum_code VARCHAR(10) NOT NULL DEFAULT '')",
				"CREATE TABLE IF NOT EXISTS account_yearly_bs (yyyy INT NOT NULL, ocode INT NOT NULL, account_code VARCHAR(10) NOT NULL, dr_amt DOUBLE NOT NULL DEFAULT 0, cr_amt DOUBLE NOT NULL DEFAULT 0, PRIMARY KEY (yyyy, ocode, account_code))",
				"CREATE TABLE IF NOT EXISTS account_yearly_cust (yyyy INT NOT NULL, ocode INT NOT NULL, ac_ccode VARCHAR(20) NOT NULL, account_code VARCHAR(10) NOT NULL, amt DOUBLE NOT NULL DEFAULT 0, PRIMARY KEY (yyyy, ocode, ac_ccode, account_code))",
				"CREATE TABLE IF NOT EXISTS accountbook_m (midx INT PRIMARY KEY, dealdate DATE NOT NULL, ocode INT NOT NULL)",
				"CREATE TABLE IF NOT EXISTS accountbook_d (midx INT NOT NULL, seq INT NOT NULL, account_code VARCHAR(10) NOT NULL, ac_ccode VARCHAR(20) NULL, dr_amt DOUBLE NOT NULL DEFAULT 0, cr_amt DOUBLE NOT NULL DEFAULT 0, PRIMARY KEY (midx, seq))",
				"CREATE TABLE IF NOT EXISTS estimate_m (midx INT AUTO_INCREMENT PRIMARY KEY, estidate DATE NULL, deliverydate DATE NULL, ccode INT NULL, comp_name VARCHAR(70) NOT NULL, telno VARCHAR(20) NOT NULL, faxno VARCHAR(20) NOT NULL, email VARCHAR(50) NOT NULL, ocode INT NOT NULL, charge_code INT NOT NULL, refer VARCHAR(50) NOT NULL, title VARCHAR(50) NOT NULL, amount DOUBLE NOT NULL, validate VARCHAR(50) NOT NULL, paytype VARCHAR(100) NOT NULL, vattype TINYINT NOT NULL, input_type TINYINT NOT NULL, gcode INT NOT NULL, remarks VARCHAR(1000) NOT NULL, extra1 VARCHAR(100) NOT NULL, extra2 VARCHAR(100) NOT NULL, data_created DATETIME NULL, data_creator INT NOT NULL, data_updated TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP, data_updater INT NOT NULL)",
				"CREATE TABLE IF NOT EXISTS estimate_d (midx INT NOT NULL, seq INT NOT NULL, pcode INT NOT NULL, pname VARCHAR(100) NOT NULL, pnorm VARCHAR(100) NOT NULL, unit VARCHAR(20) NOT NULL, qty DOUBLE NOT NULL, price DOUBLE NOT NULL, dc DOUBLE NOT NULL, sup_amt DOUBLE NOT NULL, vat DOUBLE NOT NULL, tot_amt DOUBLE NOT NULL, tax_type TINYINT NULL, box_qty DOUBLE NOT NULL, bowl_qty DOUBLE NOT NULL, pce_qty DOUBLE NOT NULL, remarks VARCHAR(500) NOT NULL, input_type TINYINT NOT NULL, pricetype VARCHAR(10) NOT NULL, data_created DATETIME NULL, data_creator INT NOT NULL, data_updated TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP, data_updater INT NOT NULL, PRIMARY KEY (midx, seq))",
				"CREATE TABLE IF NOT EXISTS multi_price (nidx INT AUTO_INCREMENT PRIMARY KEY, ocode INT NOT NULL DEFAULT 1, biztype INT NOT NULL, pcode INT NOT NULL, seq INT NOT NULL DEFAULT 0, price DOUBLE NOT NULL DEFAULT 0, price_type INT NOT NULL DEFAULT 0, remarks VARCHAR(100) NOT NULL DEFAULT '', data_created DATETIME NULL, data_creator INT NOT NULL DEFAULT 0, data_updated TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP, data_updater INT NOT NULL DEFAULT 0)",
				"CREATE TABLE IF NOT EXISTS office_x_customer_current_balance (ccode INT NOT NULL, ocode INT NOT NULL, cur_arrear DOUBLE NOT NULL DEFAULT 0, cur_recvbl DOUBLE NOT NULL DEFAULT 0, cur_pt DOUBLE NOT NULL DEFAULT 0, PRIMARY KEY (ccode, ocode))",
				"CREATE TABLE IF NOT EXISTS office_x_customer_move_balance (nidx INT AUTO_INCREMENT PRIMARY KEY, dealdate DATE NOT NULL, ocode_o INT NOT NULL, ocode_i INT NOT NULL, ccode INT NOT NULL, arrear DOUBLE NOT NULL DEFAULT 0, recvbl DOUBLE NOT NULL DEFAULT 0, pt DOUBLE NOT NULL DEFAULT 0, remarks VARCHAR(100) NOT NULL DEFAULT '', data_created DATETIME NOT NULL, data_creator INT NOT NULL DEFAULT 0, data_updated TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP, data_updater INT NOT NULL DEFAULT 0)",
				"INSERT IGNORE INTO offices VALUES (1), (2), (3)",
				"INSERT IGNORE INTO accounts VALUES ('10100', 0, '111', '10100'), ('10800', 0, '121', '10800'), ('13500', 0, '111', '13500'), ('13501', 0, '111', '13500'), ('25100', 1, '210', '25100'), ('25500', 1, '210', '25500')",
				"INSERT IGNORE INTO account_yearly_bs VALUES (2040, 5, '10100', 1000000, 0), (2040, 6, '10100', 7, 0), (2040, 5, '13500', 10, 0), (2040, 5, '13501', 20, 0), (2040, 5, '25100', 0, 300)",
				"INSERT IGNORE INTO accountbook_m VALUES (1, '2041-01-10', 5), (2, '2041-02-01', 5), (3, '2041-03-01', 5), (4, '2041-01-15', 6), (5, '2040-12-31', 5), (11, '2042-01-05', 5), (12, '2042-02-05', 5), (13, '2042-03-05', 5), (14, '2042-02-01', 6)",
				"INSERT IGNORE INTO accountbook_d VALUES (1, 1, '10100', NULL, 200000, 0), (1, 2, '13501', NULL, 5, 0), (1, 3, '25100', NULL, 50, 200), (2, 1, '10100', NULL, 0, 50000), (3, 1, '10100', NULL, 999, 0), (4, 1, '10100', NULL, 7777, 0), (5, 1, '10100', NULL, 1, 0)",
				"INSERT IGNORE INTO account_yearly_cust VALUES (2041, 5, 'C100', '10800', 700), (2041, 5, 'C100', '25100', 100), (2041, 6, 'C100', '10800', 99)",
				"INSERT IGNORE INTO accountbook_d VALUES (11, 1, '10800', 'C100', 300, 0), (11, 2, '25500', 'C100', 0, 60), (11, 3, '25100', 'C100', 0, 30), (12, 1, '10800', 'C100', 0, 250), (12, 2, '10100', 'C100', 250, 0), (13, 1, '10800', 'C100', 1, 0), (14, 1, '10800', 'C100', 5555, 0)");
		}

		/// <summary>
		/// The finally block restores the thread's culture even when job throws, so later tests on
		/// the thread keep their own culture.
		/// </summary>
		static void InKorean(Action job)
		{
			CultureInfo old = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = new CultureInfo("ko-KR");
			try { job(); }
			finally { Thread.CurrentThread.CurrentCulture = old; }
		}

		/// <summary>
		/// Builds a ledger page the way the screens pass it in. Rows come as triples of date text,
		/// debit and credit, each labelled 전표 with rowtype left null. The opening 이월 row goes first
		/// and has no date.
		/// </summary>
		static DataTable Listing(double openDr, double openCr, params object[] rows)
		{
			DataTable t = new DataTable();
			t.Columns.Add("dealdate", typeof(DateTime)); t.Columns.Add("brief_cont", typeof(string));
			t.Columns.Add("dr_amt", typeof(double)); t.Columns.Add("cr_amt", typeof(double)); t.Columns.Add("rowtype", typeof(sbyte));
			// rows.Length must be a multiple of three, or rows[i + 2] runs past the end.
			for (int i = 0; i < rows.Length; i += 3)
				t.Rows.Add(DateTime.Parse((string)rows[i]), "전표", rows[i + 1], rows[i + 2], DBNull.Value);
			// The opening row is inserted at index 0 and filled afterwards, so it sits ahead of
			// every slip.
			t.Rows.InsertAt(t.NewRow(), 0);
			t.Rows[0]["brief_cont"] = "이월"; t.Rows[0]["rowtype"] = 0; t.Rows[0]["dr_amt"] = openDr; t.Rows[0]["cr_amt"] = openCr;
			return t;
		}

		/// <summary>
		/// Each row is rendered as label, debit and credit. A null amount prints as empty text,
		/// which is how blank subtotal cells appear in the expected strings.
		/// </summary>
		static string[] Lines(DataTable t)
		{
			List<string> lines = new List<string>();
			foreach (DataRow r in t.Rows)
				lines.Add(r["brief_cont"] + " " + r["dr_amt"] + "/" + r["cr_amt"]);
			return lines.ToArray();
		}

		[Fact]
		public void TheCashBookOpensWithLastYearsCashAndThisYearsSlipsAndClosesEachDayAndMonth()
		{
			double openDr, openCr;
			// For office 5, the prior year's carried 1000000 plus slip 1's 200000 debit gives
			// 1200000, and slip 2's 50000 is the credit. Slip 3 falls on the query date and is
			// listed instead. Slip 4, office 6's carry of 7 and the prior-year slip stay out.
			AccountBookMstTable.GetAccountBeginningBalance(GVar.Db, new DateTime(2041, 3, 1), "10100", 5, AccountDrCrType.Debit, false, out openDr, out openCr);
			// Slip 3's 999 comes on the first day, followed by two slips on the second day.
			DataTable book = Listing(openDr, openCr, "2041-03-01", 999.0, 0.0, "2041-03-02", 0.0, 300.0, "2041-03-02", 100.0, 0.0);

			InKorean(() => AccountBookMstTable.AddDailyAccount(book, "dealdate", new[] { "dr_amt", "cr_amt" }, "brief_cont", "일계", "월계", "누계"));

			// 누계 adds the month to the opening row: 1200000 + 1099 = 1201099 and 50000 + 300 =
			// 50300. A zero day total is left blank, as in "일계 999/".
			Assert.Equal(new[] { "이월 1200000/50000", "전표 999/0", "일계 999/", "전표 0/300", "전표 100/0", "일계 100/300", "월계 1099/300", "누계 1201099/50300" }, Lines(book));
		}

		/// <summary>
		/// The last slip falls either on a new day of the same month or in a new month. Either way
		/// its group must still be closed with its own totals.
		/// </summary>
		[Theory]
		[InlineData("2041-03-06", "이월 1000/0|전표 100/0|일계 100/|전표 50/0|일계 50/|월계 150/|누계 1150/")]
		[InlineData("2041-04-01", "이월 1000/0|전표 100/0|일계 100/|월계 100/|누계 1100/|전표 50/0|일계 50/|월계 50/|누계 1150/")]
		public void ALastSlipOnANewDayGetsItsOwnDayAndMonthTotals(string lastDate, string expected)
		{
			// Every credit is zero, so every credit total, 누계 included, prints blank.
			DataTable book = Listing(1000, 0, "2041-03-05", 100.0, 0.0, lastDate, 50.0, 0.0);

			InKorean(() => AccountBookMstTable.AddDailyAccount(book, "dealdate", new[] { "dr_amt", "cr_amt" }, "brief_cont", "일계", "월계", "누계"));

			Assert.Equal(expected.Split('|'), Lines(book));
		}

		[Fact]
		public void TheDaysCashIsTheOfficesCarriedCashAndItsSlipsOfTheYear()
		{
			// 1000000 + 200000 − 50000 + 999 = 1150999. Unlike the opening balance, the slip dated
			// on the day itself counts. Office 6, the prior-year slip and the other accounts'
			// lines on slip 1 do not.
			Assert.Equal(1150999, AccountBookMstTable.GetCashBalance(GVar.Db, new DateTime(2041, 3, 1), 5));
		}

		/// <summary>
		/// With sub-accounts, the 13500 carry of 10, the 13501 carry of 20 and slip 1's 13501 debit
		/// of 5 make 35. Without them, only the 13500 carry counts. For 25100, the 300 credit carry
		/// plus slip 1's 200 credit, less its 50 debit, makes 450.
		/// </summary>
		[Theory]
		[InlineData("13500", AccountDrCrType.Debit, true, 35)]    // 135xx sub-accounts summed
		[InlineData("13500", AccountDrCrType.Debit, false, 10)]
		[InlineData("25100", AccountDrCrType.Credit, false, 450)] // a liability: credit less debit
		public void AnAccountsOpeningBalanceFollowsItsSideAndSubAccounts(string account, AccountDrCrType side, bool withSubAccounts, double balance)
		{
			// The returned value is the balance on the given side. The out amounts are discarded
			// here.
			Assert.Equal(balance, AccountBookMstTable.GetAccountBeginningBalance(GVar.Db, new DateTime(2041, 3, 1), account, 5, side, withSubAccounts, out double dr, out double cr));
		}

		[Fact]
		public void ACustomersLedgerOpensWithItsCarriedBalanceAndClosesEachMonth()
		{
			AccountDrCrType side = AccountBookMstTable.GetCustomerBalanceSide(GVar.Db, "C100");
			// With an empty account code, 1000 is the 10800 carry of 700 plus slip 11's 300 debit.
			// 380 is the 25100 carry of 100 plus slip 11's 30 credit and slip 12's 250 credit.
			// Slip 12's 250 on 10100 and slip 11's 60 on 25500 are not in these totals. Slip 13
			// falls on the date, and slip 14 and the 99 carry belong to office 6.
			AccountBookMstTable.GetCustomerBeginningBalance(GVar.Db, new DateTime(2042, 3, 5), "C100", "", 5, side, false, out double openDr, out double openCr);
			DataTable ledger = Listing(openDr, openCr, "2042-03-05", 1.0, 0.0, "2042-03-20", 0.0, 100.0, "2042-04-02", 40.0, 0.0);

			// Only month closes are added here, with no day rows.
			InKorean(() => AccountBookMstTable.AddMonthlyAccount(ledger, "dealdate", new[] { "dr_amt", "cr_amt" }, "brief_cont", "월계", "누계"));

			Assert.Equal(AccountDrCrType.Debit, side);
			// 누계 runs across months: 1000 + 1 = 1001 and 380 + 100 = 480, then 1001 + 40 = 1041
			// with the credit still 480. The second month's zero credit total is blank, but its 누계
			// credit is not.
			Assert.Equal(new[] { "이월 1000/380", "전표 1/0", "전표 0/100", "월계 1/100", "누계 1001/480", "전표 40/0", "월계 40/", "누계 1041/480" }, Lines(ledger));
		}

		/// <summary>
		/// For 10800, the 700 carry + 300 − 250 makes 750. For 25100, the 100 carry plus the 30
		/// credit makes 130. Office 6's slip 14 and its 99 carry stay out.
		/// </summary>
		[Theory]
		[InlineData("10800", AccountDrCrType.Debit, 750)]
		[InlineData("25100", AccountDrCrType.Credit, 130)]
		public void ACustomersOpeningBalanceOfOneAccountFollowsItsSide(string account, AccountDrCrType side, double balance)
		{
			Assert.Equal(balance, AccountBookMstTable.GetCustomerBeginningBalance(GVar.Db, new DateTime(2042, 3, 5), "C100", account, 5, side, false, out double dr, out double cr));
		}

		/// <summary>
		/// Every NOT NULL column of estimate_m without a default is filled, since the insert would
		/// otherwise be refused. The company name carries a quote.
		/// </summary>
		static DataRow NewQuotation(EstimateMstTable mst)
		{
			DataRow head = mst.GetNewRow(mst.GetEmptyDataTable());
			head["estidate"] = new DateTime(2031, 3, 5); head["deliverydate"] = new DateTime(2031, 3, 20); head["ccode"] = 21; head["gcode"] = 0;
			head["comp_name"] = "가나 '상사'"; head["telno"] = "02-1234-5678"; head["faxno"] = ""; head["email"] = "buy@ganna.co.kr"; head["ocode"] = 1; head["charge_code"] = 7;
			head["vattype"] = 0; head["refer"] = ""; head["validate"] = "30일"; head["title"] = "봄 견적"; head["paytype"] = ""; head["remarks"] = ""; head["extra1"] = ""; head["extra2"] = "";
			head["amount"] = 0; head["input_type"] = 0; head["data_creator"] = 7; head["data_updater"] = 7;
			Assert.True(mst.IsValidInput(SaveMode.ADDNEW, head));
			// Callers read midx from head afterwards, so InsertRow must write the new key back
			// into the row.
			Assert.True(mst.InsertRow(head, true));
			return head;
		}

		[Fact]
		public void AQuotationIsSavedWithItsLinesAndItsCustomerChange()
		{
			EstimateMstTable mst = new EstimateMstTable(GVar.Db);
			EstimateDetTable det = new EstimateDetTable(GVar.Db);
			DataRow head = NewQuotation(mst);
			DataTable lines = GVar.Db.GetDataTable("SELECT * FROM estimate_d WHERE midx = -1");
			foreach (int pcode in new[] { 501, 502 })
			{
				// seq is not set. The expected "1:501,2:502" shows that the insert numbers the
				// lines under the header.
				DataRow line = det.GetNewRow(lines);
				line["midx"] = head["midx"]; line["pcode"] = pcode; line["pname"] = "상품" + pcode; line["pnorm"] = ""; line["unit"] = "EA"; line["qty"] = 2; line["price"] = 1000; line["dc"] = 0;
				// 2 at 1000 gives 2000 supply, 200 vat and 2200 in total.
				line["sup_amt"] = 2000; line["vat"] = 200; line["tot_amt"] = 2200; line["tax_type"] = 0; line["box_qty"] = 0; line["bowl_qty"] = 0; line["pce_qty"] = 2; line["remarks"] = "";
				line["input_type"] = 0; line["pricetype"] = ""; line["data_creator"] = 7; line["data_updater"] = 7;
				Assert.True(det.IsValidInput(SaveMode.ADDNEW, line));
				Assert.True(det.InsertRow(line, head));
			}
			head["ccode"] = 22; head["comp_name"] = "다라 상사"; head["telno"] = "031-000-0000"; head["gcode"] = 3;
			// Only "ccode" is named, yet the check below expects comp_name, telno and gcode to be
			// saved with it.
			Assert.True(mst.UpdateField(head, "ccode", true));
			// A second header with no lines, left behind like an unfinished quotation.
			DataRow abandoned = NewQuotation(mst);

			// DeleteEmptyMaster is called on both headers. The one with lines must survive and the
			// empty one must be gone.
			mst.DeleteEmptyMaster((int)head["midx"]);
			mst.DeleteEmptyMaster((int)abandoned["midx"]);

			Assert.Equal("22 다라 상사 031-000-0000 3", TestDb.Scalar("SELECT CONCAT_WS(' ', ccode, comp_name, telno, gcode) FROM estimate_m WHERE midx = " + head["midx"]));
			Assert.Equal("1:501,2:502", TestDb.Scalar("SELECT GROUP_CONCAT(seq, ':', pcode ORDER BY seq) FROM estimate_d WHERE midx = " + head["midx"]));
			Assert.Equal(0L, Convert.ToInt64(TestDb.Scalar("SELECT COUNT(*) FROM estimate_m WHERE midx = " + abandoned["midx"])));
		}

		[Fact]
		public void ATierPriceSavedForAllOfficesIsWrittenOrOverwrittenInEachOffice()
		{
			// Office 3 already holds a type-1 price of 500 for this tier, so the all-office save
			// has something to overwrite.
			TestDb.Exec("INSERT INTO multi_price (ocode, biztype, pcode, seq, price, price_type) VALUES (3, 1, 701, 2, 500, 1)");
			MultpriceTable table = new MultpriceTable(GVar.Db);
			DataRow row = table.GetNewRow(GVar.Db.GetDataTable("SELECT * FROM multi_price WHERE nidx = -1"));
			// biztype is cast to int for the INT column.
			row["pcode"] = 701; row["nidx"] = 0; row["ocode"] = 1; row["biztype"] = (int)BizMode.SALE; row["seq"] = 2; row["price"] = 1200; row["price_type"] = 0; row["remarks"] = "";
			row["data_creator"] = 7; row["data_updater"] = 7;

			Assert.True(table.InsertRow(row, true));
			// After the office-1 insert, the all-office save must leave exactly one row per office
			// at 1200, type 0. Office 2 gains a row, office 3's 500/1 is replaced, and office 1's
			// row is not doubled.
			Assert.True(table.UpdateProductDetTable_TotalOffice(row, true));

			Assert.Equal("1:1200/0,2:1200/0,3:1200/0", TestDb.Scalar("SELECT GROUP_CONCAT(ocode, ':', price, '/', price_type ORDER BY ocode) FROM multi_price WHERE pcode = 701 AND seq = 2 AND ocode IN (1, 2, 3)"));
		}

		/// <summary>
		/// 12045 × 0.9 = 10840.5, so each rounding setting lands on a different neighbour: 10841,
		/// 10840, 10900 or 10800. The margin cases show that BuyPrice adds to 12045 and SalePrice
		/// adds to 15000.
		/// </summary>
		[Theory]
		[InlineData(0, 9999, MultiPriceBaseType.BuyPrice, "1", "0", 9999)]     // a set price is never rounded
		[InlineData(1, 500, MultiPriceBaseType.BuyPrice, "0", "0", 12545)]     // base + margin
		[InlineData(1, 500, MultiPriceBaseType.SalePrice, "0", "0", 15500)]
		[InlineData(2, 90, MultiPriceBaseType.BuyPrice, "0", "0", 10841)]      // 90% of 12045, half away from zero
		[InlineData(2, 90, MultiPriceBaseType.BuyPrice, "1", "0", 10840)]      // 원단위 반올림 to 10
		[InlineData(2, 90, MultiPriceBaseType.BuyPrice, "2", "1", 10900)]      // 올림 to 100
		[InlineData(2, 90, MultiPriceBaseType.BuyPrice, "3", "1", 10800)]      // 내림 to 100
		public void ATierPriceIsASetPriceAMarginOrARateOfTheBasePrice(int priceType, double tierPrice, MultiPriceBaseType baseType, string round, string digit, double price)
		{
			// EmptyChecker is reached statically, so its flag is shared by every test. It is set
			// here instead of being left to whatever ran earlier.
			FnPrice.EmptyChecker.SetIsEmptyValue(FnPrice.EmptyChecker.CheckTables.MultiPrice, false);
			GVar.ConfigDB.SaleMultiPriceBaseType = baseType;
			Assert.True(GVar.ConfigDB.SetValue("원단위처리", round));
			Assert.True(GVar.ConfigDB.SetValue("원단위자리수", digit));

			// The buy price 12045 and the sale price 15000 are passed as the two possible bases.
			double result = FnPrice.GetMultiPrice(tierPrice, BizMode.SALE, priceType, 12045, 15000, 0);

			// The global settings go back to their defaults before the assert, so a wrong result
			// does not leave this case's rounding for other tests.
			GVar.ConfigDB.SaleMultiPriceBaseType = MultiPriceBaseType.BuyPrice;
			GVar.ConfigDB.SetValue("원단위처리", "0");
			GVar.ConfigDB.SetValue("원단위자리수", "0");
			Assert.Equal(price, result);
		}

		[Fact]
		public void EachTierShowsTheNameSavedForItsNumber()
		{
			// The table is dropped and recreated so that it holds exactly these three names,
			// whatever earlier runs left behind.
			TestDb.Exec("DROP TABLE IF EXISTS multi_price_name");
			TestDb.Exec("CREATE TABLE multi_price_name (biztype INT NOT NULL, seq INT NOT NULL, pricename VARCHAR(50) NOT NULL, hidden TINYINT NOT NULL DEFAULT 0, PRIMARY KEY (biztype, seq))");
			TestDb.Exec("INSERT INTO multi_price_name VALUES (1, 1, '대리점', 0), (1, 2, '도매', 1), (1, 3, '소매', 0)");

			// The list is indexed by tier number, so entry 1 is seq 1.
			List<KeyValuePair<int, string>> list = MultpriceTable.GetComboBoxMultiPriceList(BizMode.SALE);

			Assert.Equal("대리점", list[1].Value);
			// Tier 2 is hidden, and the expected text is its number followed by the Str03900
			// resource text instead of its saved name.
			Assert.Equal("2" + J3Main.Properties.Resources.Str03900, list[2].Value);
			Assert.Equal("소매", list[3].Value);
		}

		static DataRow NewMove(OfficeXCustomerMoveBalanceTable table, int ccode)
		{
			// Both ccode and ccode + 1 get balances in offices 1 to 3, with office 1 holding 500
			// receivable, so a move can be edited onto the next customer. Each test uses its own
			// pair of codes, so the (ccode, ocode) keys do not clash.
			TestDb.Exec($"INSERT INTO office_x_customer_current_balance (ccode, ocode, cur_recvbl) VALUES ({ccode}, 1, 500), ({ccode}, 2, 0), ({ccode}, 3, 0), ({ccode + 1}, 1, 500), ({ccode + 1}, 2, 0), ({ccode + 1}, 3, 0)");
			DataRow row = table.GetNewRow(table.GetEmptyDataTable());
			row["dealdate"] = new DateTime(2031, 3, 5); row["ccode"] = ccode; row["ocode_o"] = 1; row["ocode_i"] = 2; row["recvbl"] = 100; row["remarks"] = "이관 'a'";
			// The insert moves 100 of receivable from office 1 (ocode_o) to office 2 (ocode_i).
			Assert.True(table.InsertRow(row));
			return row;
		}

		/// <summary>
		/// One string per customer, as office:arrear/recvbl/pt, ordered by office.
		/// </summary>
		static string Balances(int ccode) =>
			Convert.ToString(TestDb.Scalar("SELECT GROUP_CONCAT(ocode, ':', cur_arrear, '/', cur_recvbl, '/', cur_pt ORDER BY ocode) FROM office_x_customer_current_balance WHERE ccode = " + ccode));

		[Fact]
		public void ABalanceMovedToAnotherOfficeFollowsItsEditsAndComesBackOnDelete()
		{
			OfficeXCustomerMoveBalanceTable table = new OfficeXCustomerMoveBalanceTable(GVar.Db);
			DataRow row = NewMove(table, 31);
			Assert.Equal("1:0/400/0,2:0/100/0,3:0/0/0", Balances(31));

			// Raising the amount takes back the old 100 and applies 150, so office 1 holds 500 −
			// 150 = 350.
			row["recvbl"] = 150;
			Assert.True(table.UpdateRow(row));
			Assert.Equal("1:0/350/0,2:0/150/0,3:0/0/0", Balances(31));

			// The new receiving office takes the whole 150, and office 2 drops back to 0.
			row["ocode_i"] = 3;
			Assert.True(table.UpdateRow(row));
			Assert.Equal("1:0/350/0,2:0/0/0,3:0/150/0", Balances(31));

			// DeleteRow takes nidx as text, which the insert must have written into the row.
			Assert.True(table.DeleteRow(row["nidx"].ToString()));
			Assert.Equal("1:0/500/0,2:0/0/0,3:0/0/0", Balances(31));
		}

		/// <summary>
		/// Every case starts from NewMove's 100 receivable moved from office 1 to office 2. Moving
		/// to another type or sender takes balances below their seed, such as −100 points or −100
		/// receivable at an office that held 0.
		/// </summary>
		[Theory]
		[InlineData(41, "pt", 41, 1, "1:0/500/-100,2:0/0/100,3:0/0/0", "1:0/500/0,2:0/0/0,3:0/0/0")]   // 미수금 -> 포인트
		[InlineData(43, "recvbl", 44, 1, "1:0/500/0,2:0/0/0,3:0/0/0", "1:0/400/0,2:0/100/0,3:0/0/0")]  // another customer
		[InlineData(45, "recvbl", 45, 3, "1:0/500/0,2:0/100/0,3:0/-100/0", "1:0/500/0,2:0/0/0,3:0/0/0")] // another sending office
		[InlineData(47, "recvbl", 48, 1, "1:0/500/0,2:0/0/0,3:0/0/0", "1:0/350/0,2:0/150/0,3:0/0/0", 150.0)] // another customer and amount in one save
		public void EditingAMovesTypeCustomerOrSendingOfficeMovesItOver(int ccode, string type, int newCcode, int newSender, string first, string second, double amount = 100)
		{
			OfficeXCustomerMoveBalanceTable table = new OfficeXCustomerMoveBalanceTable(GVar.Db);
			DataRow row = NewMove(table, ccode);

			// All three amounts are zeroed first so that only the chosen type carries the amount.
			// Otherwise the 100 receivable from NewMove would stay beside it.
			row["arrear"] = 0; row["recvbl"] = 0; row["pt"] = 0; row[type] = amount;
			row["ccode"] = newCcode; row["ocode_o"] = newSender;
			Assert.True(table.UpdateRow(row));

			// The first customer shows where the edited move now sits, or its seed again if the
			// move left it. The second shows the move only when it went there.
			Assert.Equal(new[] { first, second }, new[] { Balances(ccode), Balances(ccode + 1) });
		}
	}
}
