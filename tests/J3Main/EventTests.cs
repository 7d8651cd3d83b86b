// The POS bonus events and bundle discounts (BonusEventUtill, BundleDisCountUtill) as their save
// windows and manage screens call them, and the serial guard a slip line's edit rests on
// (SerialAndDate.Utill). Tables as AddonRegisterWindow creates them (without the product_m keys).
using System;
using System.Collections.Generic;
using System.Data;
using J3Main;
using J3Main.SerialAndDate;
using Xunit;

namespace Tests.J3MainTests
{
	/// <summary>
	/// Each test runs on the tables the constructor opens. The detail tables cascade from their
	/// masters on delete, and each serial_d row points at a slip line by slip type, slip midx and
	/// slip seq.
	/// </summary>
	public class EventTests
	{
		/// <summary>
		/// xUnit builds a new instance for every test, so this runs before each one. CREATE TABLE
		/// IF NOT EXISTS lets the second and later runs reuse tables that are already there.
		/// </summary>
		public EventTests()
		{
			J3App.Open(
				"CREATE TABLE IF NOT EXISTS bonus_event_m (midx INT(11) NOT NULL AUTO_INCREMENT, name VARCHAR(100) NULL DEFAULT '', qty DOUBLE NOT NULL DEFAULT '0', start_date DATE NULL DEFAULT NULL, end_date DATE NULL DEFAULT NULL, PRIMARY KEY (midx))",
				"CREATE TABLE IF NOT EXISTS bonus_event_d (midx INT(11) NOT NULL, type INT(11) NULL DEFAULT '0', seq INT(11) NOT NULL DEFAULT '0', pcode INT(11) NOT NULL, PRIMARY KEY (midx, type, seq), CONSTRAINT fk_bonus_event_d__midx FOREIGN KEY (midx) REFERENCES bonus_event_m (midx) ON UPDATE CASCADE ON DELETE CASCADE)",
				"CREATE TABLE IF NOT EXISTS bundle_discount_m (midx INT(11) NOT NULL AUTO_INCREMENT, qty DOUBLE NOT NULL DEFAULT '0', discount_qty DOUBLE NOT NULL DEFAULT '0', price DOUBLE NOT NULL DEFAULT '0', name VARCHAR(100) NULL DEFAULT '', start_date DATE NULL DEFAULT NULL, end_date DATE NULL DEFAULT NULL, PRIMARY KEY (midx))",
				"CREATE TABLE IF NOT EXISTS bundle_discount_d (midx INT(11) NOT NULL, seq INT(11) NOT NULL DEFAULT '0', pcode INT(11) NOT NULL, pname VARCHAR(100) NOT NULL DEFAULT '', price DOUBLE NOT NULL DEFAULT '0', PRIMARY KEY (midx, seq), CONSTRAINT fk_bundle_discount_d__midx FOREIGN KEY (midx) REFERENCES bundle_discount_m (midx) ON UPDATE CASCADE ON DELETE CASCADE)",
				"CREATE TABLE IF NOT EXISTS serial_m (midx INT(11) NOT NULL AUTO_INCREMENT, serialno VARCHAR(50) NOT NULL DEFAULT '', pcode INT(11) NOT NULL, ocode INT(11) NOT NULL DEFAULT '1', scode INT(11) NOT NULL DEFAULT '1', out_yn TINYINT(1) NOT NULL DEFAULT '0', type INT(11) NULL DEFAULT '0', creator INT(11) NULL DEFAULT '0', PRIMARY KEY (midx))",
				"CREATE TABLE IF NOT EXISTS serial_d (midx INT(11) NOT NULL, seq INT(11) NOT NULL, ocode INT(11) NOT NULL DEFAULT '1', scode INT(11) NOT NULL DEFAULT '1', ccode INT(11) NOT NULL DEFAULT '-1', slip_type TINYINT(4) NOT NULL DEFAULT '0', slip_midx INT(11) NOT NULL, slip_seq INT(11) NOT NULL DEFAULT '0', data_created DATETIME NOT NULL, data_creator INT(11) NOT NULL DEFAULT '0', PRIMARY KEY (midx, seq))");
		}

		/// <summary>
		/// Convert.ToInt64 accepts whatever numeric type Scalar boxes for COUNT(*), so the counts
		/// below can be added directly.
		/// </summary>
		static long Count(string sql) => Convert.ToInt64(TestDb.Scalar(sql));

		[Fact]
		public void ABonusEventIsSavedEditedAndDeletedWithItsProducts()
		{
			// 저장 창: the empty table of "midx = -1" gets one new row (ADDNEW)
			DataTable mst = GVar.Db.GetDataTable("select * from bonus_event_m where midx = -1");
			DataRow row = mst.NewRow();
			// The row joins the table before its fields are set, so InsertMaster finds it as the
			// table's one added row.
			mst.Rows.Add(row);
			// The name holds a single quote. The insert and the name lookup below only match if
			// the value goes through intact.
			row["name"] = "1+1 '봄'"; row["qty"] = 2; row["start_date"] = new DateTime(2031, 4, 1); row["end_date"] = new DateTime(2031, 4, 30);
			Assert.Equal(1, BonusEventUtill.InsertMaster(mst));
			// This is read straight after the insert, before any other insert on the connection
			// could move the last insert id.
			int midx = GVar.Db.GetLastInsertID();
			// Exactly one match is expected because the event is deleted at the end of this test,
			// so a rerun starts with no row of this name.
			Assert.Equal(1, BonusEventUtill.CheckOverlapData("bonus_event_m", "name", "1+1 '봄'"));

			// 저장 창 (EDIT): the saved row, changed
			mst = GVar.Db.GetDataTable("select * from bonus_event_m where midx = " + midx);
			// Changing the fetched row marks it modified, and UpdateMaster is expected to write it
			// and report one row.
			mst.Rows[0]["qty"] = 3; mst.Rows[0]["end_date"] = new DateTime(2031, 5, 31);
			Assert.Equal(1, BonusEventUtill.UpdateMaster(mst));
			// CONCAT prints the double 3 without a fraction and the DATE in year-month-day form,
			// so the one string proves both edited columns were stored.
			Assert.Equal("3 2031-05-31", TestDb.Scalar("SELECT CONCAT(qty, ' ', end_date) FROM bonus_event_m WHERE midx = " + midx));

			// 관리 화면: products of the event (type 0) and gifts (type 1), then the event deleted
			DataTable det = GVar.Db.GetDataTable("select * from bonus_event_d where midx = -1");
			// The detail row is never added to det. InsertDetail is handed the loose row together
			// with a type.
			DataRow d = det.NewRow();
			d["midx"] = midx; d["seq"] = 1; d["pcode"] = 501;
			Assert.Equal(1, BonusEventUtill.InsertDetail(d, 0));
			// The same row goes in twice, as type 0 and type 1. The key (midx, type, seq) lets seq
			// 1 exist once under each type, so the second insert does not collide.
			Assert.Equal(1, BonusEventUtill.InsertDetail(d, 1));
			// Deleting with "M" on the master row must leave neither the event nor its two detail
			// rows. The summed counts below check both at once.
			BonusEventUtill.Delete(mst.Rows[0], "M");

			Assert.Equal(0, Count("SELECT COUNT(*) FROM bonus_event_d WHERE midx = " + midx) + Count("SELECT COUNT(*) FROM bonus_event_m WHERE midx = " + midx));
		}

		[Fact]
		public void ABundleDiscountKeepsItsPriceAndLosesOneLine()
		{
			DataTable mst = GVar.Db.GetDataTable("select * from bundle_discount_m where midx = -1");
			DataRow row = mst.NewRow();
			mst.Rows.Add(row);
			// discount_qty starts at 0 so that the edit below has a visible change to store.
			row["name"] = "3개 묶음"; row["qty"] = 3; row["discount_qty"] = 0; row["price"] = 9900; row["start_date"] = new DateTime(2031, 4, 1); row["end_date"] = new DateTime(2031, 4, 30);
			Assert.Equal(1, BundleDisCountUtill.InsertMaster(mst));
			int midx = GVar.Db.GetLastInsertID();

			mst = GVar.Db.GetDataTable("select * from bundle_discount_m where midx = " + midx);
			// The fractional price shows whether the double is kept as given rather than cut to a
			// whole amount.
			mst.Rows[0]["discount_qty"] = 1; mst.Rows[0]["price"] = 9500.5;
			Assert.Equal(1, BundleDisCountUtill.UpdateMaster(mst));

			DataTable det = GVar.Db.GetDataTable("select * from bundle_discount_d where midx = -1");
			foreach (int seq in new[] { 1, 2 })
			{
				DataRow d = det.NewRow();
				// The lines get pcode 501 and 502 (500 + seq), and each name carries a quote.
				d["midx"] = midx; d["seq"] = seq; d["pcode"] = 500 + seq; d["pname"] = "상품'" + seq; d["price"] = 3300;
				// Adding the row to det makes det.Rows[0] below the seq 1 line.
				det.Rows.Add(d);
				Assert.Equal(1, BundleDisCountUtill.InsertDetail(d));
			}
			// Deleting with "D" removes just this detail row. The master stays, so the next assert
			// can still read its edited values.
			BundleDisCountUtill.Delete(det.Rows[0], "D");

			Assert.Equal("1 9500.5", TestDb.Scalar("SELECT CONCAT(discount_qty, ' ', price) FROM bundle_discount_m WHERE midx = " + midx));
			// Only the seq 2 line's name is left, quote included.
			Assert.Equal("상품'2", TestDb.Scalar("SELECT GROUP_CONCAT(pname) FROM bundle_discount_d WHERE midx = " + midx));
		}

		[Fact]
		public void ASoldSerialUsedByALaterSlipBlocksTheSaleLine()
		{
			// serial out by sale 20/1 (after buy 10/1); a 유통기한 entry (type 1) of the same sale line
			TestDb.Exec("INSERT INTO serial_m (midx, serialno, pcode, out_yn, type) VALUES (901, 'SN-1', 501, 1, 0), (902, '2031-12-31', 501, 1, 1)");
			TestDb.Exec("INSERT INTO serial_d (midx, seq, slip_type, slip_midx, slip_seq, data_created) VALUES (901, 1, 2, 10, 1, NOW()), (901, 2, 12, 20, 1, NOW()), (902, 1, 12, 20, 1, NOW())");
			// Slip type 12 is the only type passed as a sale.
			List<int> sale = new List<int> { 12 };

			Assert.False(Utill.CheckSelectDataUseSerial(20, 1, 12));
			Assert.True(Utill.CheckSelectDataUseSerial(20, 2, 12));
			// Before any later slip touches serial 901, the sale line passes.
			Assert.True(Utill.CheckIsValid(20, 1, sale));

			// This adds a third, later use of serial 901, on slip 30 with slip type 21.
			TestDb.Exec("INSERT INTO serial_d (midx, seq, slip_type, slip_midx, slip_seq, data_created) VALUES (901, 3, 21, 30, 1, NOW())");   // A/S

			// With that later use on record, the same sale line no longer passes. A fourth
			// argument of 1, or 902 (the type-1 entry's midx) as the fifth argument, lets it pass
			// again.
			Assert.False(Utill.CheckIsValid(20, 1, sale));
			Assert.True(Utill.CheckIsValid(20, 1, sale, 1));
			Assert.True(Utill.CheckIsValid(20, 1, sale, 0, 902));
		}
	}
}
