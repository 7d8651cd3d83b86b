// Issue 36: what a slip screen's line price edit stores, through the table code its handler calls. The handler
// (SaleOrderSaveUC's tableView1_CellValueChanged, which names MessageBoxResult) and ProductTable.SaveBasePrice
// (MessageBox) don't run under Mono; the special price a purchase order's edit keeps for its supplier does.
using System;
using J3Main;
using J3Main.DbObject;
using Xunit;

namespace Tests.J3MainTests
{
	public class SlipPriceTests
	{
		public SlipPriceTests()
		{
			J3App.Open(
				"CREATE TABLE IF NOT EXISTS special_price (nidx INT AUTO_INCREMENT PRIMARY KEY, pcode INT NOT NULL, ccode INT NOT NULL, biztype INT NOT NULL, price DOUBLE NOT NULL DEFAULT 0, start_date DATETIME NULL, end_date DATETIME NULL, remarks VARCHAR(100) NOT NULL DEFAULT '', data_created DATETIME NULL, data_creator INT NOT NULL DEFAULT 0, data_updated TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP, data_updater INT NOT NULL DEFAULT 0)");
		}

		[Fact]
		public void APriceEditedOnAPurchaseOrderIsKeptAsTheSuppliersBuyPriceFromTheOrderDate()
		{
			DateTime orddate = new DateTime(2031, 4, 2);

			Assert.True(SpecialpriceTable.SaveSpecialPrice(GVar.Db, 1200, 901, 41, BizMode.BUY, orddate));
			Assert.True(SpecialpriceTable.SaveSpecialPrice(GVar.Db, 1150, 901, 41, BizMode.BUY, orddate));   // edited again: the same row
			Assert.True(SpecialpriceTable.SaveSpecialPrice(GVar.Db, 1500, 901, 41, BizMode.SALE, orddate));  // a sale order's price stays apart

			Assert.Equal("0:1150:2031-04-02,1:1500:2031-04-02", TestDb.Scalar(
				"SELECT GROUP_CONCAT(biztype, ':', price, ':', DATE(start_date) ORDER BY biztype) FROM special_price WHERE pcode = 901 AND ccode = 41"));
		}
	}
}
