// A line discount rounded up or down (FnPrice.GetAllDiscount's MathUtil.RoundUp/RoundDown) that is already at
// the amount decimals, and a lot typed in by hand for a production issue (MjLotOutWindow, MjLotStockTable.InsertSaleOrMoveManual).
using System;
using System.Data;
using J3Main;
using J3Main.DbObject;
using J3Main.Modules;
using Xunit;

namespace Tests.J3MainTests
{
	public class DiscountRoundingAndLotTests
	{
		// FnPrice.GetAllDiscount rounds a discount by 할인소수점처리 (FnPrice.cs:1648-1649) through MathUtil; the call itself
		// can't run under Mono (GetSpecialDcAmount names a WPF window), so the rounding is called as it calls it:
		// 10% of 11 and 1% of 29, at 2 amount decimals.
		[Fact]
		public void ADiscountAlreadyAtTheAmountDecimalsKeepsItsValueRoundedUpOrDown()
		{
			Assert.Equal(1.1, MathUtil.RoundUp(11 * (10 / 100.0), 2));
			Assert.Equal(0.29, MathUtil.RoundDown(29 * (1 / 100.0), 2));
		}

		[Fact]
		public void ALotTypedInForAProductionIssueIsSavedWithItsLine()
		{
			J3App.Open("CREATE TABLE IF NOT EXISTS makelist_d_mj_lot (midx INT NOT NULL, seq INT NOT NULL, pcode INT NOT NULL, lot_code_seq INT NOT NULL DEFAULT 0, lot_code VARCHAR(50) NOT NULL, qty DOUBLE NOT NULL DEFAULT 0, mj_lot_midx INT NULL, data_created DATETIME NOT NULL, PRIMARY KEY (midx, seq, pcode, lot_code_seq))",
				"CREATE TABLE IF NOT EXISTS stock_move_mj_lot (midx INT NOT NULL, pcode INT NOT NULL, lot_code_seq INT NOT NULL DEFAULT 0, lot_code VARCHAR(50) NOT NULL, qty DOUBLE NOT NULL DEFAULT 0, mj_lot_midx INT NULL, data_created DATETIME NOT NULL, PRIMARY KEY (midx, pcode, lot_code_seq))");
			// 생산불출 (m_iType 5): the row built from makelist_d_mj_lot's empty schema (MjLotOutWindow.xaml.cs:406-408, 769-785)
			DataTable dt = GVar.Db.GetDataTable("SELECT * FROM makelist_d_mj_lot AS a WHERE a.midx = -1", true, false).Clone();
			DataRow row = dt.NewRow();
			row["midx"] = 6301; row["seq"] = 2; row["pcode"] = 631; row["lot_code"] = "L-63"; row["qty"] = 4.0;
			dt.Rows.Add(row);

			Assert.True(MjLotStockTable.InsertSaleOrMoveManual(GVar.Db, dt.Rows[0], 5));   // MjLotOutWindow.xaml.cs:800
			Assert.Equal("2 631 1 L-63 4", Convert.ToString(TestDb.Scalar("SELECT CONCAT_WS(' ', seq, pcode, lot_code_seq, lot_code, qty) FROM makelist_d_mj_lot WHERE midx = 6301")));
		}
	}
}
