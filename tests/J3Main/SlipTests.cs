// What saving a slip does to the database, through the table classes the slip screens call: the
// deal number of a new sale (SaleMstTable.InsertRow), a product's stock in a warehouse
// (StockCurrentTable.UpdateQty), a move between warehouses (StockMoveTable.InsertRow / DeleteRow),
// the customer's balance (CustomersTable.UpdateCurrentBalance), and the company options the screens
// read and write (Options.SetValue / GetValue).
using System;
using System.Data;
using CallaVel.DbObject;
using J3Main;
using J3Main.DbObject;
using Xunit;

namespace Tests.J3MainTests
{
	public class SlipTests
	{
		public SlipTests()
		{
			// The CREATE TABLE IF NOT EXISTS statements leave a table that already exists as it
			// is, so rows from other tests and earlier runs can still be there.
			J3App.Open(
				"CREATE TABLE IF NOT EXISTS sale_m (midx INT AUTO_INCREMENT PRIMARY KEY, dealdate DATE NOT NULL, dealseq INT NOT NULL DEFAULT 0, dealnum VARCHAR(30) NOT NULL DEFAULT '', ccode INT NOT NULL, ocode INT NOT NULL, input_type TINYINT NOT NULL DEFAULT 0, receipt_yn TINYINT(1) NOT NULL DEFAULT 0, receipt_date DATETIME NULL, receipt_publisher INT NOT NULL DEFAULT 0, remarks VARCHAR(500) NOT NULL DEFAULT '', data_created DATETIME NULL, data_creator INT NOT NULL DEFAULT 0, data_updated TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP, data_updater INT NOT NULL DEFAULT 0)",
				"CREATE TABLE IF NOT EXISTS stock_current (pcode INT NOT NULL, ocode INT NOT NULL, scode INT NOT NULL, qty DOUBLE NOT NULL DEFAULT 0, PRIMARY KEY (pcode, ocode, scode))",
				"CREATE TABLE IF NOT EXISTS stock_move (nidx INT AUTO_INCREMENT PRIMARY KEY, dealdate DATE NOT NULL, ocode_o INT NOT NULL, ocode_i INT NOT NULL, scode_o INT NOT NULL, scode_i INT NOT NULL, pcode INT NOT NULL, qty_box DOUBLE NOT NULL DEFAULT 0, qty_bowl DOUBLE NOT NULL DEFAULT 0, qty_ea DOUBLE NOT NULL DEFAULT 0, qty DOUBLE NOT NULL DEFAULT 0, price DOUBLE NOT NULL DEFAULT 0, remarks VARCHAR(500) NOT NULL DEFAULT '', data_created DATETIME NULL, data_creator INT NOT NULL DEFAULT 0, data_updated TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP, data_updater INT NOT NULL DEFAULT 0)",
				"CREATE TABLE IF NOT EXISTS customers (code INT PRIMARY KEY, cur_arrear DOUBLE NOT NULL DEFAULT 0, cur_recvbl DOUBLE NOT NULL DEFAULT 0, cur_pt DOUBLE NOT NULL DEFAULT 0, data_updated TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP)");
		}

		/// <summary>
		/// Converts whatever type the driver returns, such as the integer of COUNT(*) or a DOUBLE
		/// column, to double so the asserts can compare with double literals.
		/// </summary>
		static double Scalar(string sql) => Convert.ToDouble(TestDb.Scalar(sql));

		[Fact]
		public void ANewSaleIsNumberedByDayAndOffice()
		{
			SaleMstTable table = new SaleMstTable(GVar.Db, BizMode.SALE);
			DataTable dt = table.GetEmptyDataTable();
			string[] numbers = new string[3];
			// Two sales are for office 1 and one is for office 2, all on the same deal date and
			// for the same customer.
			int[] offices = { 1, 1, 2 };
			for (int i = 0; i < 3; i++)
			{
				DataRow row = table.GetNewRow(dt);
				row["dealdate"] = new DateTime(2031, 3, 5); row["ccode"] = 10; row["ocode"] = offices[i]; row["input_type"] = 0;
				row["receipt_yn"] = false; row["receipt_date"] = DBNull.Value; row["receipt_publisher"] = 0; row["remarks"] = "메모 'a'";
				row["data_creator"] = 7; row["data_updater"] = 7;

				Assert.True(table.InsertRow(row));
				// The key is read back from the row itself, so InsertRow writes the generated midx
				// into the row it was given.
				numbers[i] = (string)TestDb.Scalar("SELECT dealnum FROM sale_m WHERE midx = " + row["midx"]);
			}

			// The third number equals the first and the second differs, so the sequence inside the
			// deal number is counted per office on the same day rather than across offices.
			Assert.Equal(new[] { "310305000107", "310305000207", "310305000107" }, numbers);
		}

		[Fact]
		public void StockMovesOnTheRowOfProductOfficeAndWarehouse()
		{
			// The last two arguments of UpdateQty are the warehouse and then the office. Adding 5
			// and then taking out 2.5 leaves 2.5 on the row for product 501, warehouse 3, office
			// 1.
			StockCurrentTable.UpdateQty(GVar.Db, 501, 5, 3, 1);     // 입고: the row is made
			StockCurrentTable.UpdateQty(GVar.Db, 501, -2.5, 3, 1);  // 출고
			StockCurrentTable.UpdateQty(GVar.Db, 501, 4, 3, 2);     // another office
			// A change of zero leaves that row's 2.5 as it is.
			StockCurrentTable.UpdateQty(GVar.Db, 501, 0, 3, 1);
			StockCurrentTable.UpdateQty(GVar.Db, 1, 9, 3, 1);       // product 1 is never counted

			// GetQtyInCache takes the office before the warehouse, the reverse of UpdateQty.
			Assert.Equal(2.5, StockCurrentTable.GetQtyInCache(GVar.Db, 501, 1, 3));
			// Office 0 sums the rows of every office: 2.5 from office 1 plus 4 from office 2 gives
			// 6.5.
			Assert.Equal(6.5, StockCurrentTable.GetQty(GVar.Db, 501, 0, 3));
			Assert.Equal(0, Scalar("SELECT COUNT(*) FROM stock_current WHERE pcode = 1"));
		}

		[Fact]
		public void AMoveTakesStockFromOneWarehouseToAnother()
		{
			// Seeds 10 units of product 601 in office 1, warehouse 1, so the move has stock to
			// take from.
			TestDb.Exec("INSERT INTO stock_current VALUES (601, 1, 1, 10)");
			StockMoveTable table = new StockMoveTable(GVar.Db);
			DataRow row = table.GetNewRow(table.GetEmptyDataTable());
			row["dealdate"] = new DateTime(2031, 3, 5); row["ocode_o"] = 1; row["scode_o"] = 1; row["ocode_i"] = 1; row["scode_i"] = 2; row["pcode"] = 601;
			row["qty_box"] = 0; row["qty_bowl"] = 0; row["qty_ea"] = 4; row["qty"] = 4; row["price"] = 1000; row["remarks"] = "이동 'x'"; row["data_creator"] = 7; row["data_updater"] = 7;

			Assert.True(table.InsertRow(row));

			// InsertRow alone moves the stock: taking the 4 of qty from 10 leaves 6 in warehouse
			// 1, and warehouse 2 goes from nothing to 4.
			Assert.Equal(6, Scalar("SELECT qty FROM stock_current WHERE pcode = 601 AND scode = 1"));
			Assert.Equal(4, Scalar("SELECT qty FROM stock_current WHERE pcode = 601 AND scode = 2"));
			// DeleteRow takes the key as a string. The second call finds no row and returns false.
			Assert.True(table.DeleteRow(row["nidx"].ToString()));
			Assert.False(table.DeleteRow(row["nidx"].ToString()));
		}

		[Fact]
		public void SalesAndBuysMoveTheCustomersBalance()
		{
			TestDb.Exec("INSERT INTO customers (code) VALUES (21)");

			// SALE calls move cur_recvbl, so 11000 minus 1000.5 gives 9999.5. The optional last
			// argument, 110 here, goes to cur_pt.
			CustomersTable.UpdateCurrentBalance(GVar.Db, 21, 11000, BizMode.SALE, 110);
			CustomersTable.UpdateCurrentBalance(GVar.Db, 21, -1000.5, BizMode.SALE);
			// A BUY call moves only cur_arrear, and BOTH moves none of the three columns, since
			// its 999 shows up in no assert.
			CustomersTable.UpdateCurrentBalance(GVar.Db, 21, 5000, BizMode.BUY);
			CustomersTable.UpdateCurrentBalance(GVar.Db, 21, 999, BizMode.BOTH);

			Assert.Equal(9999.5, Scalar("SELECT cur_recvbl FROM customers WHERE code = 21"));
			Assert.Equal(5000, Scalar("SELECT cur_arrear FROM customers WHERE code = 21"));
			Assert.Equal(110, Scalar("SELECT cur_pt FROM customers WHERE code = 21"));
		}

		[Fact]
		public void CompanyOptionsAreSavedAndReadBack()
		{
			Assert.True(GVar.ConfigDB.SetValue("기본매출방식", "1"));
			// Setting the same name twice leaves a single row holding the later value, as the
			// count at the end shows.
			Assert.True(GVar.ConfigDB.SetValue("기본매출방식", "0"));
			// The name and the value carry a quote and a backslash, and both come back unchanged.
			Assert.True(GVar.ConfigDB.SetValue("O'K", "a\\'b"));

			Options other = new Options(GVar.Db);   // another session: reads the table, not the cache
			Assert.Equal("0", other.GetValue("기본매출방식", "0", true));
			// The stored value here equals the default, and IsLastValueDefault still reports true
			// even though the row exists.
			Assert.True(other.IsLastValueDefault());
			Assert.Equal("a\\'b", other.GetValue("O'K", "", true));
			Assert.Equal("없음", other.GetValue("없는옵션", "없음", true));
			Assert.Equal(1, Scalar("SELECT COUNT(*) FROM options WHERE optname = '기본매출방식'"));
		}
	}
}
