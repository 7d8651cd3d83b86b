// Jobs that run through table calls, made as the screens make them: one line of an animal stock
// move deleted (AnimalOutWindow), a shop customer link saved (ShopMallOptionWindow), a saved stock-check UDI line
// changed (RenlevikStockCheckManageUC), an invoice printed again (SaleInvoiceOutputManageUC.ObroraEdi), and the month's
// carry-over of each customer's points per office (DataBoltUpWindow through CustomersTable.GetOfficeCustAllPrev), and an office's
// Amaranth10 key saved (PrefPanel_24_DB).
using System;
using System.Data;
using System.Linq;
using CallaVel.DbObject;
using J3Main;
using J3Main.DbObject;
using MjLib.DB;
using Xunit;

namespace Tests.J3MainTests
{
	/// <summary>
	/// Each test here makes only the tables its calls touch (CREATE TABLE IF NOT EXISTS, through
	/// J3App.Open) on the shared test database and uses codes in the 61xx range, so the checking
	/// queries pick up no rows that other tests leave behind; the carry-over test is the one that
	/// takes a database of its own.
	/// </summary>
	public class ScreenTableCallTests
	{
		[Fact]
		public void DeletingOneAnimalLineOfAStockMoveTakesBackOnlyThatLinesAnimals()
		{
			// animal_stock holds each lot's full and current quantity (f_qty, c_qty);
			// stock_move_animal's key (midx, animal_seq) lets a move hold one row per animal line.
			J3App.Open("CREATE TABLE IF NOT EXISTS animal_stock (midx INT AUTO_INCREMENT PRIMARY KEY, dealdate DATE NULL, pcode INT NOT NULL, ocode INT NOT NULL, scode INT NOT NULL, animal_no VARCHAR(50) NOT NULL DEFAULT '', f_qty DOUBLE NOT NULL DEFAULT 0, c_qty DOUBLE NOT NULL DEFAULT 0, in_type TINYINT NOT NULL, link_key_mast VARCHAR(20) NULL)",
				"CREATE TABLE IF NOT EXISTS stock_move_animal (midx INT NOT NULL, pcode INT NOT NULL, animal_seq INT NOT NULL, animal_no VARCHAR(50) NOT NULL DEFAULT '', qty DOUBLE NOT NULL DEFAULT 0, animal_midx INT NULL, data_created DATETIME NULL, PRIMARY KEY (midx, animal_seq))");
			// Two lots of the same product 611, each starting with 5 in f_qty and c_qty.
			TestDb.Exec("INSERT INTO animal_stock (midx, pcode, ocode, scode, animal_no, f_qty, c_qty, in_type) VALUES (6111, 611, 1, 1, 'A1', 5, 5, 1), (6112, 611, 1, 1, 'A2', 5, 5, 1)");
			// The move head is built by hand with just the columns the move calls read;
			// Columns.Add with a name alone makes string columns, so 6110 and the other values are
			// stored as text.
			DataTable head = new DataTable();
			foreach (string c in new[] { "nidx", "dealdate", "pcode", "ocode_i", "scode_i" })
				head.Columns.Add(c);
			// nidx 6110 is the move's key: DeleteMoveAnimal is given "6110" below, and the final
			// query finds the move's rows by link_key_mast = '6110'.
			DataRow move = head.Rows.Add(6110, "2031-04-01", 611, 2, 2);

			// move 2 of A1 and 3 of A2, as AnimalOutWindow does (AnimalOutWindow.xaml.cs:1071-1075)
			foreach (string lot in new[] { "6111", "6112" })
			{
				// Lot 6111 (A1) moves 2 and lot 6112 (A2) moves 3, so the two lines can be told
				// apart by quantity as well as by animal number.
				double qty = lot == "6111" ? 2 : 3;
				// DBUpdateJego runs before the lot row is read back for InsertMoveProduct, the
				// same order the window uses.
				Assert.True(AnimalStockTable.DBUpdateJego(GVar.Db, lot, qty));
				// The lot's row is read fresh from animal_stock for each line rather than kept
				// from before the stock update.
				Assert.True(AnimalStockTable.InsertMoveProduct(GVar.Db, move, GVar.Db.GetDataRow("SELECT * FROM animal_stock WHERE midx = " + lot), qty));
			}

			// "1" names the move's first line, which is A1's because it was inserted first.
			Assert.True(AnimalStockTable.DeleteMoveAnimal(GVar.Db, "6110", "1"));   // 이동내역: its first line deleted (.xaml.cs:524)

			// Worked result "5 1 A2 3": lot 6111's c_qty is back at 5 after its 2 are returned,
			// one in_type 2 row remains on move 6110, and it is A2's with 3. Convert.ToString is
			// used because CONCAT_WS comes back as a string or as bytes, depending on the
			// connection.
			Assert.Equal("5 1 A2 3", Convert.ToString(TestDb.Scalar("SELECT CONCAT_WS(' ', (SELECT c_qty FROM animal_stock WHERE midx = 6111), COUNT(*), MAX(animal_no), SUM(c_qty)) FROM animal_stock WHERE in_type = 2 AND link_key_mast = '6110'")));
		}

		[Fact]
		public void AShopCustomerLinkIsSaved()
		{
			// shop_cust_sync links a shop-side customer (sccode) to another customer code (bccode)
			// under an auto-numbered code.
			J3App.Open("CREATE TABLE IF NOT EXISTS shop_cust_sync (code INT AUTO_INCREMENT PRIMARY KEY, sccode INT NOT NULL, bccode INT NOT NULL, data_created DATETIME NOT NULL, data_creator INT NOT NULL DEFAULT 0, data_updated TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP, data_updater INT NOT NULL DEFAULT 0)");
			ShopCustSyncTable table = new ShopCustSyncTable(GVar.Db);
			// GetNewRow is given an empty table with shop_cust_sync's schema, so the row has
			// exactly the columns InsertRow writes.
			DataRow row = table.GetNewRow(GVar.Db.GetEmptyDataTable("shop_cust_sync"));
			row["sccode"] = 6121; row["bccode"] = 6122; row["data_creator"] = GVar.LoginUser.UserCode; row["data_updater"] = GVar.LoginUser.UserCode;

			Assert.True(table.InsertRow(row));   // ShopMallOptionWindow.Save (.xaml.cs:702)
			// COUNT(*) is read through Convert.ToInt64, so the check holds whatever numeric type
			// the scalar is boxed as.
			Assert.Equal(1L, Convert.ToInt64(TestDb.Scalar("SELECT COUNT(*) FROM shop_cust_sync WHERE sccode = 6121 AND bccode = 6122")));
		}

		[Fact]
		public void AStockCheckUdiLineCanBeChangedAfterItWasSaved()
		{
			// udi_stock holds the UDI entries with their quantities and links; stock_check_udi is
			// created as well, so any write the stock-check calls make to it has a table to land
			// on.
			J3App.Open("CREATE TABLE IF NOT EXISTS udi_stock (midx INT AUTO_INCREMENT PRIMARY KEY, dealdate DATE NOT NULL, pcode INT NOT NULL, ocode INT NOT NULL, scode INT NOT NULL, udi VARCHAR(100) NOT NULL DEFAULT '', f_qty DOUBLE NOT NULL DEFAULT 0, c_qty DOUBLE NOT NULL DEFAULT 0, in_type TINYINT NOT NULL DEFAULT 0, link_key_mast VARCHAR(100) NOT NULL DEFAULT '', link_key_det VARCHAR(100) NOT NULL DEFAULT '', lotno VARCHAR(20) NOT NULL DEFAULT '', manufym VARCHAR(20) NOT NULL DEFAULT '', timelimit VARCHAR(20) NOT NULL DEFAULT '', itemseq VARCHAR(20) NOT NULL DEFAULT '', cur_qty_created TINYINT NOT NULL DEFAULT 0)",
				"CREATE TABLE IF NOT EXISTS stock_check_udi (midx INT AUTO_INCREMENT PRIMARY KEY, qty DOUBLE NOT NULL DEFAULT 0, udi_midx INT NOT NULL, data_created DATETIME NOT NULL)");
			// Entry 6131 is the one the stock-check line is taken from, with 10 on hand.
			TestDb.Exec("INSERT INTO udi_stock (midx, dealdate, pcode, ocode, scode, udi, f_qty, c_qty, in_type) VALUES (6131, '2031-03-01', 613, 1, 1, 'U613', 10, 10, 1)");

			// 재고실사 (RenlevikStockCheckManageUC.xaml.cs:453): a line of -3 taken from the picked entry 6131, then changed to -5
			Assert.True(UdiStockTable.DBInsertOrUpdate(GVar.Db, 3, "613", "1", "1", "2031-03-05", "U613", -3, 0, "6131", "", "", "", "", true));
			// The first call's line is found again by in_type 3 and its UDI; the query relies on
			// it being the only such row.
			int line = Convert.ToInt32(TestDb.Scalar("SELECT midx FROM udi_stock WHERE in_type = 3 AND udi = 'U613'"));
			// Passing that midx where the first call passed 0 makes this call a change of the
			// saved line (to -5) rather than a second line.
			Assert.True(UdiStockTable.DBInsertOrUpdate(GVar.Db, 3, "613", "1", "1", "2031-03-05", "U613", -5, line, "6131", "", "", "", "", true));
		}

		[Fact]
		public void AnInvoicePrintedAgainUpdatesItsSavedRow()
		{
			// The invoice columns are created as nullable text, which is enough for the insert and
			// update calls to run.
			string[] columns = { "jobCustCd", "pickReqYmd", "ustRtgSctCd", "ordSct", "fareSctCd", "ordNo", "invNo", "orglInvNo", "snperNm", "snperTel", "snperCpno", "snperZipcd", "snperAdr",
				"acperNm", "acperTel", "acperCpno", "acperZipcd", "acperAdr", "cusMsgCont", "boxTypCd", "city_gun_gu", "dong", "area_no", "zip_no", "ship_fare", "air_fare", "tml_cd", "tml_nm",
				"filt_cd", "brnshp_nm", "bld_annm", "emp_nm", "lgtd", "lttd", "dlvMsgCont", "bdpkSctCd", "bdpkKey", "bdpkRpnSeq" };
			// obrora_invoice is created with no primary key; the checking query finds the row by
			// invNo.
			J3App.Open("CREATE TABLE IF NOT EXISTS obrora_invoice (state TINYINT NULL, sumFare DOUBLE NULL, " + string.Join(", ", columns.Select(c => c + " VARCHAR(100) NULL")) + ")");
			ObroraInvoiceTable table = new ObroraInvoiceTable(GVar.Db);
			DataRow row = table.GetNewRow(GVar.Db.GetEmptyDataTable("obrora_invoice"));
			row["jobCustCd"] = "J61"; row["invNo"] = "6141"; row["snperNm"] = "보내는이";
			// The same DataRow is kept after the insert and then changed, as happens when an
			// invoice is printed again.
			Assert.True(table.InsertRow(row));

			// printed again: the invoice number is saved, so the row is updated (SaleInvoiceOutputManageUC.ObroraEdi.cs:443-450)
			row["snperNm"] = "김발송";
			// UpdateRow is given the row that InsertRow has already saved; only snperNm differs.
			Assert.True(table.UpdateRow(row));
			Assert.Equal("김발송", TestDb.Scalar("SELECT snperNm FROM obrora_invoice WHERE invNo = '6141'"));
		}

		[Fact]
		public void TheCarryOverGivesEachCustomerItsOwnPoints()
		{
			// A database of its own: the query reads every customer's slips, payments and points.
			string name = TestDb.Name + "_61";
			// The database gets the run's name with "_61" added, and it is dropped in finally,
			// because a plain CREATE DATABASE fails if the name is already there.
			TestDb.Exec("CREATE DATABASE " + name);
			// A DbMySQL of its own, so GVar.Db and the shared database are left as they are.
			DbMySQL db = new DbMySQL();
			// Options.LastBeginMonth is static, so its value is kept here and put back in finally
			// for the tests that run afterwards.
			string saved = Options.LastBeginMonth;
			try
			{
				Assert.True(db.OpenDB(TestDb.Host, name, TestDb.User, TestDb.Password, ";CharSet=utf8;"));
				// Every table the carry-over query reads is created, even when it is empty; the
				// only data is two customers of the same biztype, each with a savepoint in office
				// 1 (100 for customer 1, 50 for customer 2).
				foreach (string sql in new[] { "CREATE TABLE customers (code INT PRIMARY KEY, biztype TINYINT NOT NULL)",
					"CREATE TABLE office_x_customer_begin_balance (yyyymm INT, ccode INT, ocode INT, begin_arrear DOUBLE, begin_recvbl DOUBLE, begin_pt DOUBLE)",
					"CREATE TABLE buy_m (midx INT, ccode INT, ocode INT, dealdate DATE)", "CREATE TABLE buy_d (midx INT, tot_amt DOUBLE)",
					"CREATE TABLE sale_m (midx INT, ccode INT, ocode INT, dealdate DATE)", "CREATE TABLE sale_d (midx INT, tot_amt DOUBLE)",
					"CREATE TABLE payment (ccode INT, ocode INT, dealdate DATE, amount DOUBLE, dc DOUBLE, usepoint DOUBLE)",
					"CREATE TABLE receive (ccode INT, ocode INT, dealdate DATE, amount DOUBLE, dc DOUBLE, usepoint DOUBLE, savepoint DOUBLE)",
					"CREATE TABLE point_edit (ccode INT, ocode INT, dealdate DATE, point DOUBLE)",
					"CREATE TABLE office_x_customer_move_balance (ccode INT, ocode_o INT, ocode_i INT, dealdate DATE, arrear DOUBLE, recvbl DOUBLE, pt DOUBLE)",
					"INSERT INTO customers VALUES (1, 1), (2, 1)",
					"INSERT INTO receive VALUES (1, 1, '2031-02-10', 0, 0, 0, 100), (2, 1, '2031-02-11', 0, 0, 0, 50)" })
					Assert.True(db.ExecuteNonQuery(sql) >= 0);
				// "000000" means no opening balance month, so no begin_balance row applies and the
				// points come from the movement tables alone.
				Options.LastBeginMonth = "000000";   // 최종기초년월: no opening month yet

				// 데이터 이월 reads the balances at the first of the next month (DataBoltUpWindow.xaml.cs:747)
				DataTable dt = CustomersTable.GetOfficeCustAllPrev(db, "2031-03-01", "");

				// Worked result: customer 1 gets 100 and customer 2 gets 50 in office 1, each its
				// own savepoint rather than a figure shared across both; the rows are read in the
				// order the query returns them.
				Assert.Equal("1:1:100,2:1:50", string.Join(",", dt.Rows.Cast<DataRow>().Select(r => r["ccode"] + ":" + r["ocode"] + ":" + r["pt"])));
			}
			finally
			{
				Options.LastBeginMonth = saved;
				// CloseDB(true) runs before the DROP, so the test's own connection is closed when
				// the database is removed.
				db.CloseDB(true);
				TestDb.Exec("DROP DATABASE " + name);
			}
		}

		[Fact]
		public void AnOfficesAmaranthKeyKeepsItsOfficeCodeOnceSaved()
		{
			// amaranth10_key is keyed by ocode alone, with no AUTO_INCREMENT, so the office code
			// is the whole key.
			J3App.Open("CREATE TABLE IF NOT EXISTS amaranth10_key (ocode INT PRIMARY KEY, cocd VARCHAR(20), auth_type INT, domain VARCHAR(100), callername VARCHAR(50), groupseq VARCHAR(50), token VARCHAR(100), hash VARCHAR(100), login_id VARCHAR(50), login_pw VARCHAR(50))");
			Amaranth10KeyTable table = new Amaranth10KeyTable(GVar.Db);
			DataRow row = table.GetNewRow(GVar.Db.GetEmptyDataTable("amaranth10_key"));
			row["ocode"] = 6161;   // PrefPanel_24_DB.SaveApiKey: the logged-in office

			Assert.True(table.InsertRow(row, true));
			// After the insert the row must still carry 6161, since later deletes and saves find
			// the office's key by the ocode on this row.
			Assert.Equal(6161, Convert.ToInt32(row["ocode"]));   // what KEY삭제 and the next save read
		}
	}
}
