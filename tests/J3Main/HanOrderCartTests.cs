// 발주함 (HanHeadOrderManageUC) 담기 writes the store's cart through HanSaleImsiMstTable/HanSaleImsiDetTable
// into han_sale_imsi_m/_d, the tables the Han add-on creates and the screen's own queries read. The tables are made with the
// columns AddonRegisterWindow.DbUpdate_HanForYu creates (.19.xaml.cs:168-254); that method is a Window's and can't run here.
using System;
using System.Data;
using J3Main;
using J3Main.DbObject;
using Xunit;

namespace Tests.J3MainTests
{
	/// <summary>
	/// The single test creates its own tables instead of relying on a constructor.
	/// </summary>
	public class HanOrderCartTests
	{
		[Fact]
		public void TwoProductsAddedToTheCartAreOneHanCartWithTwoLines()
		{
			J3App.Open(
				"CREATE TABLE IF NOT EXISTS han_sale_imsi_m (midx INT NOT NULL AUTO_INCREMENT PRIMARY KEY, orddate DATE NOT NULL, deliverydate DATE NOT NULL, route TINYINT(4) NOT NULL DEFAULT '0', ordstate TINYINT(4) NOT NULL DEFAULT '0', ccode INT NOT NULL, ocode INT NOT NULL DEFAULT '1', charge_code INT NOT NULL DEFAULT '0', input_type TINYINT(4) NOT NULL DEFAULT '0', remarks VARCHAR(100) NOT NULL DEFAULT '', gcode INT NOT NULL DEFAULT '0', consignee_name VARCHAR(70) NOT NULL DEFAULT '', consignee_zipcode VARCHAR(7) NOT NULL DEFAULT '', consignee_addr_m VARCHAR(150) NOT NULL DEFAULT '', consignee_addr_d VARCHAR(100) NOT NULL DEFAULT '', consignee_telno VARCHAR(20) NOT NULL DEFAULT '', consignee_hpno VARCHAR(20) NOT NULL DEFAULT '', transport_msg VARCHAR(100) NOT NULL DEFAULT '', freight_term TINYINT(4) NOT NULL DEFAULT '0', tracking_number VARCHAR(50) NOT NULL DEFAULT '', cart_state TINYINT(4) NOT NULL DEFAULT '0', s_nidx INT NOT NULL, close_datatime DATETIME NOT NULL, data_created DATETIME NOT NULL, data_creator INT NOT NULL DEFAULT '0', data_updated TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP, data_updater INT NOT NULL DEFAULT '0')",
				"CREATE TABLE IF NOT EXISTS han_sale_imsi_d (midx INT NOT NULL, seq INT NOT NULL DEFAULT '0', pcode INT NOT NULL, pname VARCHAR(100) NOT NULL DEFAULT '', pnorm VARCHAR(100) NOT NULL DEFAULT '', qty DOUBLE NOT NULL DEFAULT '0', price DOUBLE NOT NULL DEFAULT '0', sup_amt DOUBLE NOT NULL DEFAULT '0', vat DOUBLE NOT NULL DEFAULT '0', dc DOUBLE NOT NULL DEFAULT '0', tot_amt DOUBLE NOT NULL DEFAULT '0', tax_type TINYINT(4) NOT NULL DEFAULT '1', box_qty DOUBLE NOT NULL DEFAULT '0', pce_qty DOUBLE NOT NULL DEFAULT '0', remarks VARCHAR(100) NOT NULL DEFAULT '', input_type TINYINT(4) NOT NULL DEFAULT '0', out_tot_qty DOUBLE NOT NULL DEFAULT '0', delivery_qty DOUBLE NOT NULL DEFAULT '0', cancel_qty DOUBLE NOT NULL DEFAULT '0', keep_qty DOUBLE NOT NULL DEFAULT '0', delay_qty DOUBLE NOT NULL DEFAULT '0', bowl_qty DOUBLE NOT NULL DEFAULT '0', pricetype VARCHAR(50) NOT NULL DEFAULT '', data_created DATETIME NOT NULL, data_creator INT NOT NULL DEFAULT '0', data_updated TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP, data_updater INT NOT NULL DEFAULT '0', PRIMARY KEY (midx, seq))");
			// One cut-off time serves as the order date and the close time. Delivery is set two
			// days later.
			DateTime end = new DateTime(2024, 5, 10, 18, 0, 0);

			// TransOrdMain: no open cart yet, so ExportToOrdMaster makes the header (.xaml.cs:1450-1454, 1576-1601)
			TableBase dbOrdMst = new HanSaleImsiMstTable(GVar.Db);
			// The empty table supplies the column layout for the new header row.
			DataRow mst = dbOrdMst.GetNewRow(GVar.Db.GetEmptyDataTable(dbOrdMst.TableName));
			// cart_state is never set, so its column default 0 is the value the open-cart lookup
			// below matches on.
			mst["orddate"] = end; mst["deliverydate"] = end.AddDays(2); mst["route"] = 0; mst["ccode"] = 4201; mst["ocode"] = 1;
			mst["input_type"] = 0; mst["ordstate"] = 0; mst["s_nidx"] = 42; mst["close_datatime"] = end; mst["remarks"] = "";
			mst["data_creator"] = GVar.LoginUser.UserCode; mst["data_updater"] = GVar.LoginUser.UserCode;
			// The message argument makes a failed validation report LastInvalidErrField.
			Assert.True(dbOrdMst.IsValidInput(SaveMode.ADDNEW, mst), dbOrdMst.LastInvalidErrField);
			Assert.True(dbOrdMst.InsertRow(mst, true));
			// midx is read back from the row, so InsertRow must have written the generated key
			// into it. The cast needs the value boxed as an int.
			int midx = (int)mst["midx"];

			// ExportToOrdDetail for two products (.xaml.cs:1491-1496, 1604-1661)
			foreach (int pcode in new[] { 101, 102 })
			{
				// Each product gets a fresh table object, as each export call makes its own.
				TableBase dbOrdDet = new HanSaleImsiDetTable(GVar.Db);
				DataRow det = dbOrdDet.GetNewRow(GVar.Db.GetEmptyDataTable(dbOrdDet.TableName));
				// seq is left unset. The expected "1:101,2:102" shows that the insert numbers the
				// lines within the cart.
				det["midx"] = mst["midx"]; det["pcode"] = pcode; det["pname"] = "상품" + pcode; det["pnorm"] = "";
				// 12 at 1500 gives the tot_amt of 18000. That splits as 16364 supply (18000 / 1.1,
				// rounded) plus the remaining 1636 as vat.
				det["qty"] = 12.0; det["price"] = 1500.0; det["sup_amt"] = 16364.0; det["vat"] = 1636.0; det["dc"] = 0; det["tot_amt"] = 18000.0;
				det["tax_type"] = 1; det["box_qty"] = 1.0; det["bowl_qty"] = 0.0; det["pce_qty"] = 2.0; det["remarks"] = "";
				// The enum value is stored in the TINYINT input_type column.
				det["input_type"] = DataInputPath.NONE;
				det["data_creator"] = GVar.LoginUser.UserCode; det["data_updater"] = GVar.LoginUser.UserCode;
				Assert.True(dbOrdDet.IsValidInput(SaveMode.ADDNEW, det), dbOrdDet.LastInvalidErrField);
				// The detail insert is also given the header row, which carries the midx the line
				// belongs to.
				Assert.True(dbOrdDet.InsertRow(det, mst, true));
			}

			// the next 담기 finds this open cart (GetMstOrdKey, .xaml.cs:1552-1556), and the cart list (:622-623) shows both lines
			Assert.Equal(midx, Convert.ToInt32(TestDb.Scalar("SELECT midx FROM han_sale_imsi_m WHERE ccode = 4201 AND s_nidx = 42 AND cart_state = 0")));
			// Ordering GROUP_CONCAT by seq keeps the expected string from depending on the join's
			// row order.
			Assert.Equal("1:101,2:102", TestDb.Scalar("SELECT GROUP_CONCAT(b.seq, ':', b.pcode ORDER BY b.seq) FROM han_sale_imsi_m AS a INNER JOIN han_sale_imsi_d AS b ON a.midx = b.midx WHERE a.midx = " + midx));
		}
	}
}
