// 재고번호 관리 (StockRaisingManageUC.AddManual) records a manual 입고/출고 through StockRasingUtill.Insert
// under the 사업장 its list shows; a slip's call without an office still writes the login's office.
using J3Main;
using J3Main.Stockrasing;
using Xunit;

namespace Tests.J3MainTests
{
	public class StockRaisingManualTests
	{
		[Fact]
		public void AManualInAndOutUnderAnotherOfficeStayInThatOfficesList()
		{
			J3App.Open("CREATE TABLE IF NOT EXISTS stock_raising_m (midx INT AUTO_INCREMENT PRIMARY KEY, pcode INT NOT NULL, scode INT NOT NULL DEFAULT 1, ocode INT NOT NULL DEFAULT 1, total DOUBLE NOT NULL DEFAULT 0, stockno VARCHAR(50) NOT NULL DEFAULT '')",
				"CREATE TABLE IF NOT EXISTS stock_raising_d (midx INT NOT NULL, seq INT NOT NULL, scode INT NOT NULL DEFAULT 1, ocode INT NOT NULL DEFAULT 1, qnt DOUBLE NOT NULL DEFAULT 0, ccode INT NOT NULL DEFAULT -1, type INT NOT NULL DEFAULT 1, stype TINYINT NOT NULL DEFAULT 0, slip_type TINYINT NOT NULL DEFAULT 0, slip_midx INT NOT NULL, slip_seq INT NOT NULL DEFAULT 0, dealdate DATE NOT NULL, data_created DATETIME NOT NULL, data_creator INT NOT NULL DEFAULT 0, del INT NOT NULL DEFAULT 0, PRIMARY KEY (midx, seq))");

			// 사업장 2, 창고 21 chosen (the login's office is 1): 임의 입고 10, then 임의 출고 4 of the listed number, as AddManual calls them
			int midx = StockRasingUtill.Insert(4201, 10, "0", 21, "2024-05-02", 0, 0, StockType.AdjustBuy, "KR4201", 0, 0, -1, 2);
			Assert.True(midx > 0);
			Assert.Equal(midx, StockRasingUtill.Insert(4201, 4, "0", 21, "2024-05-02", 0, 0, StockType.AdjustSale, "KR4201", 1, 0, midx, 2));

			// what RefreshSheet lists for 사업장 2 / 창고 21, and the office of both history lines
			Assert.Equal(6.0, TestDb.Scalar("SELECT total FROM stock_raising_m WHERE ocode = 2 AND scode = 21 AND stockno = 'KR4201'"));
			Assert.Equal(2L, TestDb.Scalar("SELECT COUNT(*) FROM stock_raising_d WHERE midx = " + midx + " AND ocode = 2"));

			// a slip (SaleSaveUC2's 매입 line) passes no office and keeps the login's
			int slip = StockRasingUtill.Insert(4201, 3, "5", 21, "2024-05-02", 9001, 1, StockType.Buy, "", 0, 0, -1);
			Assert.Equal(1, TestDb.Scalar("SELECT ocode FROM stock_raising_m WHERE midx = " + slip));
		}
	}
}
