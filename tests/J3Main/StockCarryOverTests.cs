// 이월 (DataBoltUpWindow.Transfer_Stock_Each) carries each product's stock of an office into the next
// month through ModProdCalc.GetProdCalc_FiFo: the opening stock and the month's receipts, first-in-first-out
// against the month's issues, one stock_begin row per layer left, on the screen's connection (GVar.Db).
// Moves in (stock_move) after the month stay out of the carry-over, as buys and adjustments do.
using System;
using System.Data;
using System.Linq;
using CallaVel.DbObject;
using J3Main;
using J3Main.BaseClasses;
using Xunit;

namespace Tests.J3MainTests
{
	public class StockCarryOverTests
	{
		public StockCarryOverTests()
		{
			// other tests make some of these tables with fewer columns: add what the calculation reads (sale_m and
			// stock_move as SlipTests makes them, for the tests that run after this one)
			J3App.Open(
				"CREATE TABLE IF NOT EXISTS product_m (code INT PRIMARY KEY)",
				"ALTER TABLE product_m ADD COLUMN IF NOT EXISTS set_yn TINYINT NOT NULL DEFAULT 0",
				"CREATE TABLE IF NOT EXISTS product_d (pcode INT NOT NULL, ocode INT NOT NULL, PRIMARY KEY (pcode, ocode))",
				"ALTER TABLE product_d ADD COLUMN IF NOT EXISTS buyprice DOUBLE NOT NULL DEFAULT 0",
				"CREATE TABLE IF NOT EXISTS product_set (parent_pcode INT NOT NULL, child_pcode INT NOT NULL)",
				"CREATE TABLE IF NOT EXISTS stock_begin (nidx INT AUTO_INCREMENT PRIMARY KEY, yyyymm INT NOT NULL, pcode INT NOT NULL, ocode INT NOT NULL, scode INT NOT NULL, qty DOUBLE NOT NULL DEFAULT 0, price DOUBLE NOT NULL DEFAULT 0)",
				"CREATE TABLE IF NOT EXISTS buy_m (midx INT PRIMARY KEY, dealdate DATE NOT NULL, ocode INT NOT NULL)",
				"CREATE TABLE IF NOT EXISTS buy_d (midx INT NOT NULL, seq INT NOT NULL, PRIMARY KEY (midx, seq))",
				"ALTER TABLE buy_d ADD COLUMN IF NOT EXISTS pcode INT NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS scode INT NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS qty DOUBLE NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS tot_amt DOUBLE NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS vat DOUBLE NOT NULL DEFAULT 0",
				"CREATE TABLE IF NOT EXISTS buy_d_set (midx INT NOT NULL, seq INT NOT NULL, pcode INT NOT NULL, qty DOUBLE NOT NULL DEFAULT 0)",
				"CREATE TABLE IF NOT EXISTS sale_m (midx INT AUTO_INCREMENT PRIMARY KEY, dealdate DATE NOT NULL, dealseq INT NOT NULL DEFAULT 0, dealnum VARCHAR(30) NOT NULL DEFAULT '', ccode INT NOT NULL, ocode INT NOT NULL, input_type TINYINT NOT NULL DEFAULT 0, receipt_yn TINYINT(1) NOT NULL DEFAULT 0, receipt_date DATETIME NULL, receipt_publisher INT NOT NULL DEFAULT 0, remarks VARCHAR(500) NOT NULL DEFAULT '', data_created DATETIME NULL, data_creator INT NOT NULL DEFAULT 0, data_updated TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP, data_updater INT NOT NULL DEFAULT 0)",
				"CREATE TABLE IF NOT EXISTS sale_d (midx INT NOT NULL, seq INT NOT NULL, PRIMARY KEY (midx, seq))",
				"ALTER TABLE sale_d ADD COLUMN IF NOT EXISTS pcode INT NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS scode INT NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS qty DOUBLE NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS cost_amt DOUBLE NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS slip_type TINYINT NOT NULL DEFAULT 0",
				"CREATE TABLE IF NOT EXISTS sale_d_set (midx INT NOT NULL, seq INT NOT NULL, pcode INT NOT NULL, qty DOUBLE NOT NULL DEFAULT 0)",
				"CREATE TABLE IF NOT EXISTS stock_move (nidx INT AUTO_INCREMENT PRIMARY KEY, dealdate DATE NOT NULL, ocode_o INT NOT NULL, ocode_i INT NOT NULL, scode_o INT NOT NULL, scode_i INT NOT NULL, pcode INT NOT NULL, qty_box DOUBLE NOT NULL DEFAULT 0, qty_bowl DOUBLE NOT NULL DEFAULT 0, qty_ea DOUBLE NOT NULL DEFAULT 0, qty DOUBLE NOT NULL DEFAULT 0, price DOUBLE NOT NULL DEFAULT 0, remarks VARCHAR(500) NOT NULL DEFAULT '', data_created DATETIME NULL, data_creator INT NOT NULL DEFAULT 0, data_updated TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP, data_updater INT NOT NULL DEFAULT 0)",
				"CREATE TABLE IF NOT EXISTS stock_edit (nidx INT AUTO_INCREMENT PRIMARY KEY, dealdate DATE NOT NULL, ocode INT NOT NULL, scode INT NOT NULL, pcode INT NOT NULL, qty DOUBLE NOT NULL DEFAULT 0, price DOUBLE NOT NULL DEFAULT 0)");
		}

		[Fact]
		public void TheCarryOverTakesTheMonthsReceiptsButNotThoseOfTheFirstOfTheNextMonth()
		{
			TestDb.Exec("INSERT INTO product_m (code) VALUES (3501)");
			TestDb.Exec("INSERT INTO product_d (pcode, ocode) VALUES (3501, 1)");
			TestDb.Exec("INSERT INTO stock_begin (yyyymm, pcode, ocode, scode, qty, price) VALUES (203303, 3501, 1, 1, 3, 900)");
			TestDb.Exec("INSERT INTO buy_m (midx, dealdate, ocode) VALUES (3501, '2033-03-10', 1), (3502, '2033-04-01', 1)");
			TestDb.Exec("INSERT INTO buy_d (midx, seq, pcode, scode, qty, tot_amt, vat) VALUES (3501, 1, 3501, 1, 10, 11000, 1000), (3502, 1, 3501, 1, 5, 6600, 600)");
			TestDb.Exec("INSERT INTO sale_m (midx, dealdate, ccode, ocode) VALUES (3501, '2033-03-20', 1, 1), (3502, '2033-04-01', 1, 1)");
			TestDb.Exec("INSERT INTO sale_d (midx, seq, pcode, scode, qty) VALUES (3501, 1, 3501, 1, 4), (3502, 1, 3501, 1, 2)");
			TestDb.Exec("INSERT INTO stock_edit (dealdate, ocode, scode, pcode, qty, price) VALUES ('2033-03-31', 1, 2, 3501, 2, 800), ('2033-04-01', 1, 2, 3501, 7, 800)");

			string saved = Options.LastBeginMonth;
			Options.LastBeginMonth = "203303";   // 최종기초년월: the stock_begin rows of March are the opening stock
			try
			{
				// 이월 of 2033-03, as Transfer_Stock_Each calls it (m_sBaseDate = the next month's 1st)
				DataTable layers = ModProdCalc.GetProdCalc_FiFo(new DateTime(2033, 4, 1), 1, "3501", 0, true);

				// warehouse 1: the sale of 4 takes the opening 3 and 1 of the buy of 10; warehouse 2: the
				// adjustment of the 31st; the buy and the adjustment of April 1st stay in April
				Assert.Equal("1 9@1000|2 2@800", string.Join("|", layers.Rows.Cast<DataRow>().Select(r => r["scode"] + " " + r["qty"] + "@" + r["price"])));
			}
			finally
			{
				Options.LastBeginMonth = saved;
			}
		}

		[Fact]
		public void TheCarryOverTakesTheMonthsMovesInButNotThoseOfTheFirstOfTheNextMonth()
		{
			TestDb.Exec("INSERT INTO product_m (code) VALUES (3503)");
			TestDb.Exec("INSERT INTO product_d (pcode, ocode) VALUES (3503, 1)");
			TestDb.Exec("INSERT INTO stock_move (dealdate, ocode_o, ocode_i, scode_o, scode_i, pcode, qty, price) VALUES ('2033-03-15', 2, 1, 1, 1, 3503, 4, 700), ('2033-04-01', 2, 1, 1, 1, 3503, 6, 700)");

			string saved = Options.LastBeginMonth;
			Options.LastBeginMonth = "203303";
			try
			{
				DataTable layers = ModProdCalc.GetProdCalc_FiFo(new DateTime(2033, 4, 1), 1, "3503", 0, true);   // 이월 of 2033-03

				Assert.Equal("1 4@700", string.Join("|", layers.Rows.Cast<DataRow>().Select(r => r["scode"] + " " + r["qty"] + "@" + r["price"])));
			}
			finally
			{
				Options.LastBeginMonth = saved;
			}
		}
	}
}
