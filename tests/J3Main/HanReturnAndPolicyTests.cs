// 반품 요청 (HanSaleRtnUC) and 반품 심사 (HanSaleRtnManageUC) write han_sale_rtn through HanSaleRtnTable;
// 발주정책 (HanOrderPolicyManageUC) and its copy window write han_customer_x_product through HanCustomerXProductTable. The tables
// have the columns AddonRegisterWindow.DbUpdate_HanForYu creates (.19.xaml.cs:79-101, 358-405); that method is a Window's and
// can't run here, nor can the screens' handlers, so the table calls are made as the handlers make them.
using System;
using System.Data;
using J3Main;
using J3Main.DbObject;
using Xunit;

namespace Tests.J3MainTests
{
	public class HanReturnAndPolicyTests
	{
		[Fact]
		public void TwoReturnRequestsOneApprovedWithAChangedQuantityOneRejected()
		{
			J3App.Open("CREATE TABLE IF NOT EXISTS han_sale_rtn (midx INT NOT NULL AUTO_INCREMENT PRIMARY KEY, ccode INT NOT NULL, requestdate DATE NOT NULL, pcode INT NOT NULL, pname VARCHAR(100) NOT NULL DEFAULT '', pnorm VARCHAR(100) NOT NULL DEFAULT '', qty DOUBLE NOT NULL DEFAULT '0', price DOUBLE NOT NULL DEFAULT '0', sup_amt DOUBLE NOT NULL DEFAULT '0', vat DOUBLE NOT NULL DEFAULT '0', tot_amt DOUBLE NOT NULL DEFAULT '0', tax_type TINYINT(4) NOT NULL DEFAULT '1', remarks VARCHAR(500) NOT NULL DEFAULT '', complete_qty DOUBLE NOT NULL DEFAULT '0', complete_price DOUBLE NOT NULL DEFAULT '0', completedate DATE NULL DEFAULT NULL, rtn_state TINYINT(4) NOT NULL DEFAULT '0', complete_user INT NULL DEFAULT NULL, rtn_reason VARCHAR(500) NOT NULL DEFAULT '', input_type TINYINT(4) NOT NULL DEFAULT '0', rtn_midx_sale INT NULL DEFAULT NULL, rtn_midx_sale_seq INT NULL DEFAULT NULL, rtn_midx_buy INT NULL DEFAULT NULL, rtn_midx_buy_seq INT NULL DEFAULT NULL, data_created DATETIME NOT NULL, data_creator INT NOT NULL DEFAULT '0', data_updated TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP, data_updater INT NOT NULL DEFAULT '0')");
			HanSaleRtnTable dbRtn = new HanSaleRtnTable(GVar.Db);
			DataTable dt = GVar.Db.GetEmptyDataTable(dbRtn.TableName);

			// the franchise (customer 4601) requests two returns: HanSaleRtnUC.TrySaveRow (.xaml.cs:706-719)
			foreach (int pcode in new[] { 4611, 4612 })
			{
				DataRow r = dbRtn.GetNewRow(dt);
				r["ccode"] = 4601; r["requestdate"] = new DateTime(2024, 5, 10); r["pcode"] = pcode; r["pname"] = "상품" + pcode;
				r["qty"] = 3.0; r["price"] = 1000.0; r["sup_amt"] = 3000.0; r["vat"] = 300.0; r["tot_amt"] = 3300.0; r["tax_type"] = 1;
				r["rtn_state"] = 0; r["input_type"] = 1; r["data_creator"] = GVar.LoginUser.UserCode; r["data_updater"] = GVar.LoginUser.UserCode;
				Assert.True(dbRtn.InsertRow(r));
			}
			DataRow r1 = dt.Rows[0], r2 = dt.Rows[1];

			// the head office approves 2 of the first (TryUpdateDetail, .xaml.cs:338-360; btnApprove_Click :528)
			r1["complete_qty"] = 2.0; r1["complete_price"] = 1000.0; r1["rtn_state"] = 1;
			Assert.True(dbRtn.UpdateDetail(r1));
			Assert.True(dbRtn.UpdateApproveState(r1, 2));

			// and rejects the second with a reason (btnReject_Click :595)
			r2["rtn_reason"] = "반품 기한 지남";
			Assert.True(dbRtn.UpdateDetail(r2));
			Assert.True(dbRtn.UpdateApproveState(r2, 3));

			Assert.Equal("4611:2:2:1:,4612:3:0:0:반품 기한 지남", TestDb.Scalar("SELECT GROUP_CONCAT(pcode, ':', rtn_state, ':', complete_qty, ':', completedate IS NOT NULL, ':', rtn_reason ORDER BY midx) FROM han_sale_rtn WHERE ccode = 4601"));
		}

		[Fact]
		public void AnOrderPolicysPriceAndMinimumQuantityAreSavedThenCopiedToASecondFranchise()
		{
			J3App.Open("CREATE TABLE IF NOT EXISTS han_customer_x_product (ccode INT NOT NULL, pcode INT NOT NULL, ord_price DOUBLE NOT NULL DEFAULT '0', ord_qty DOUBLE NOT NULL DEFAULT '1', data_created DATETIME NOT NULL, data_creator INT NOT NULL DEFAULT '0', data_updated TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP, data_updater INT NOT NULL DEFAULT '0', PRIMARY KEY (ccode, pcode))");
			HanCustomerXProductTable dbObject = new HanCustomerXProductTable(GVar.Db);

			// 가맹점별 상품 tab, franchise 4601: 발주단가 1200 on a product with no policy (DbInsert_C, ord_qty 1), then 최소수량 6 (DbUpdate_C)
			DataTable dtC = GVar.Db.GetEmptyDataTable(dbObject.TableName);
			DataRow row = dtC.NewRow();
			dtC.Rows.Add(row);
			row["ccode"] = 4601; row["pcode"] = 4611; row["ord_price"] = 1200.0; row["ord_qty"] = 1;
			row["data_creator"] = GVar.LoginUser.UserCode; row["data_updater"] = GVar.LoginUser.UserCode;
			Assert.True(dbObject.InsertRow(row, true));
			row["ord_qty"] = 6.0;
			Assert.True(dbObject.UpdateRow(row, true));

			// 복사 to franchise 4602, twice: HanOrderPolicyCopyWindow.Copy_OrderPolicy inserts, then updates what is there (.xaml.cs:270-305)
			for (int i = 0; i < 2; i++)
			{
				DataTable dtSave = GVar.Db.GetDataTable("SELECT a.ccode, a.pcode, a.ord_price, a.ord_qty, a.data_created, a.data_creator, a.data_updated, a.data_updater FROM han_customer_x_product AS a WHERE a.ccode = 4602 and a.pcode = 4611");
				bool exists = dtSave.Rows.Count > 0;	// Check_Save_Mode
				Assert.Equal(i == 1, exists);
				DataRow dataRow = exists ? dtSave.Rows[0] : dbObject.GetNewRow(dtSave);
				TableBase.ChangedAssign(dataRow, "pcode", 4611);
				TableBase.ChangedAssign(dataRow, "ccode", 4602);
				TableBase.ChangedAssign(dataRow, "ord_price", row["ord_price"]);
				TableBase.ChangedAssign(dataRow, "ord_qty", row["ord_qty"]);
				TableBase.ChangedAssign(dataRow, "data_creator", GVar.LoginUser.UserCode);
				TableBase.ChangedAssign(dataRow, "data_updater", GVar.LoginUser.UserCode);
				Assert.True(exists ? dbObject.UpdateRow(dataRow) : dbObject.InsertRow(dataRow));
			}

			Assert.Equal("4601:1200:6,4602:1200:6", TestDb.Scalar("SELECT GROUP_CONCAT(ccode, ':', ord_price, ':', ord_qty ORDER BY ccode) FROM han_customer_x_product WHERE pcode = 4611"));
		}
	}
}
