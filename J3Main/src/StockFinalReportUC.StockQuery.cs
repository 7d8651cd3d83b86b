/*
 * Builds the stock report for this form and shows it. RefreshSheet turns the filter controls and
 * the add-on flags in GVar.ConfigDB into one MySQL SELECT, loads the result into m_dtTable,
 * changes rows in memory and then binds the table to dataGrid1. The joins make rows keyed by
 * product, office and storehouse. Optional joins add pending orders, load places, last sale dates
 * and remarks. After the load, add-on passes rewrite quantities, blank buy prices, add missing
 * columns and add subtotal rows before the grid shows anything. EscapeSqlText prepares free text
 * for the quoted SQL literals.
 */
using System;
using System.ComponentModel;
using System.Data;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
	public partial class StockFinalReportUC : MdiChildCommon
	{
		/// <summary>
		/// Runs the report query and fills the grid. When bOnlyReadDatatable is true, the wait
		/// dialog closes at once and the method returns right after m_dtTable is loaded. The grid
		/// stays unbound in that case, because ItemsSource was cleared first. Every office,
		/// storehouse and product condition is added by string concatenation, so the order of the
		/// appends below must keep each JOIN's ON clause balanced.
		/// </summary>
		private void RefreshSheet(bool isSkipMsgBox = false, bool bOnlyReadDatatable = false)
		{
			// multi select
			dataGrid1.ItemsSource = null;
			// With no office chosen, the login user's office is used, so the later office filters
			// and the storehouse joins have a code to work with.
			if (fbOffices.Code == null || fbOffices.Code == "")
			{
				fbOffices.SetTextCode(GVar.LoginUser.OfficeCode, GVar.LoginUser.OfficeName);
			}

			// These selection calls, and the matching Select_Multi_Find or DeleteMutilPrice call
			// after the load, depend on the same test: multi-price view off and no multi-office
			// selection.
			if (!m_bMultyPriceView && fbOffices.ResultMutiCode == "")
			{
				dataGrid1.SelectedItems.Clear();
				Select_Multi_First();
			}

			// A buyer filter needs an office, because the product_buy join is matched on d.ocode =
			// pb.ocode. If no office is set, the method stops before any query runs.
			if (fbCustomersBuy.Code != "")
			{
				if ((fbOffices.Code == null) || fbOffices.Code == "")
				{
					MsgBox.ShowInformation(Properties.Resources.Str13012, "");
					return;
				}
			}

			this.Cursor = System.Windows.Input.Cursors.Wait;
			MjWpfForms.WaitDialog wait = new MjWpfForms.WaitDialog(this.Owner, Properties.Resources.Str04546);

			// In read-only mode the dialog and the wait cursor are undone here, because the early
			// return after the query skips the normal close at the end.
			if (bOnlyReadDatatable)
			{
				wait.Close();
				this.Cursor = System.Windows.Input.Cursors.Arrow;
			}

			string sql = string.Empty;

			// The last-out-date column and its join and select are only added when this form
			// setting is on. Boolean.Parse throws if the stored value is not True or False.
			bool bUse_Settings_ShowLastOutDate = Boolean.Parse(m_cfgForm.GetValue("최종재고현황_최종출고일표기", "False"));
			if (bUse_Settings_ShowLastOutDate)
			{
				dataGrid1.SetColumnHidden("lastdate", false);

				// Puts the column back at the position saved the last time it was hidden. A
				// negative or equal saved index leaves the current position as it is.
				int lastdate_idx = GMod.ConvertToInt(m_cfgGrid.GetValue("StockFinalReport_lastdate_idx", col_lastdate.VisibleIndex.ToString()));
				if (col_lastdate.VisibleIndex != lastdate_idx && lastdate_idx >= 0)
				{
					col_lastdate.VisibleIndex = lastdate_idx;
				}
			}
			else
			{
				if (col_lastdate.Visible == true)
				{
					// The position is saved before the column is hidden, so it can be restored
					// when the setting is turned on again.
					m_cfgGrid.SetValue("StockFinalReport_lastdate_idx", col_lastdate.VisibleIndex.ToString());
				}
				dataGrid1.SetColumnHidden("lastdate", true);
			}

			// These two fragments are only used by the last-out-date subquery. They make it group
			// sales by office and/or storehouse, so each report row joins to its own last sale
			// date and not to one date per product.
			string sGroupBy = string.Empty;
			string sGroupByStoreHouses = string.Empty;

			// 사업장
			if (fbOffices.Code != "" && fbOffices.Code != null && string.IsNullOrEmpty(fbOffices.ResultMutiCode) == false)
			{
				// Grouping by office only happens for a multi-office selection. With a single
				// office, the subquery filters on that office instead.
				sGroupBy = ", sm.ocode ";
			}

			// 창고
			if (GVar.ConfigDB.AddonGoldentr)
			{
				if (cmbStoreHouses_Multi.SelectedItems.Count > 0)
				{
					// With Goldentr, the storehouse grouping follows whether any storehouses are
					// ticked in the multi-select combo.
					sGroupByStoreHouses = ", sd.scode";
				}
			}
			else
			{
				// Without Goldentr, index 0 is the unfiltered choice (filters below only apply
				// when SelectedIndex > 0). Sales are then grouped per storehouse so they match
				// each storehouse row.
				if (cmbStoreHouses.SelectedIndex == 0)
				{
					sGroupByStoreHouses = ", sd.scode";
				}
			}

			// SELECT
			sql += "SELECT p.prod_cate_code, pc.name AS category_name, p.code AS pcode, p.code1 AS pcode1, p.code2 As pcode2, p.pce_bcode1, p.name AS pname, p.norm, p.unit, d.ocode, o.comp_name AS officename, sh.name AS storehouse";
			// cur_qty is wrapped in IFNULL, but the stock value columns are not. A product with no
			// stock_current row therefore shows 0 quantity and NULL stock value.
			sql += ", sh.code AS scode, IFNULL(i.qty, 0) as cur_qty, d.buyprice, p.code2, p.pce_bcode1 AS barcode, d.saleprice, d.baseprice, p.stock_mng_yn, i.qty * d.buyprice as buy_stockprice, i.qty * d.saleprice as sale_stockprice";

			// 박스수량
			if (GVar.ConfigDB.OptNewBoxCalc)
			{
				// Splits stock into boxes, bowls and pieces, using pack sizes taken from set
				// products (the boxp/bowlp joins). Example: qty 27, box_qty 10, boru_qty 3 gives 2
				// boxes, MOD(27,10)=7 DIV 3 = 2 bowls, and 27-20-6 = 1 piece. With no box size,
				// the bowls come from the whole qty: qty 27 with boru 4 gives 6 bowls and 3
				// pieces.
				sql += ", i.qty DIV boxp.box_qty as box_qty, IF(boxp.box_qty = 0 or boxp.box_qty is null, i.qty, MOD(i.qty, boxp.box_qty)) DIV bowlp.boru_qty AS bowl_qty, CASE WHEN (boxp.box_qty = 0 or boxp.box_qty is null) AND (bowlp.boru_qty = 0 or bowlp.boru_qty is null) THEN 0 WHEN (boxp.box_qty = 0 or boxp.box_qty is null) THEN i.qty - bowlp.boru_qty * TRUNCATE(i.qty / bowlp.boru_qty, 0) WHEN (bowlp.boru_qty = 0 OR bowlp.boru_qty IS NULL ) THEN i.qty - boxp.box_qty * TRUNCATE(i.qty / boxp.box_qty, 0) ELSE i.qty - boxp.box_qty * TRUNCATE(i.qty / boxp.box_qty, 0) - bowlp.boru_qty * TRUNCATE((i.qty - boxp.box_qty * TRUNCATE(i.qty / boxp.box_qty, 0)) / bowlp.boru_qty, 0) END AS piece_qty, boxp.box_qty AS packqty, bowlp.boru_qty AS bowlpackqty";

				// A load place can only be named for a single office. For a multi-office selection
				// an empty column is selected, so the column set stays the same. With no office at
				// all, no loadplace column is added.
				if (fbOffices.Code != "" && fbOffices.Code != null)
				{
					if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
					{
						sql += ", pl.loadplace as loadplace";
					}
					else
					{
						sql += ", '' as loadplace";
					}
				}
			}
			else
			{
				// Pack sizes come straight from product_m in this mode.
				sql += ", p.packqty, p.bowlpackqty";
				if (GVar.IsBowlUse || GVar.ConfigDB.AddonBoxManage2)
				{
					// Example: qty 27, packqty 10, bowlpackqty 3 gives box 2, bowl MOD(27,10)=7
					// DIV 3 = 2, and piece MOD(7,3) = 1.
					sql += ", i.qty DIV p.packqty as box_qty, MOD(i.qty, p.packqty) DIV p.bowlpackqty as bowl_qty,  MOD(MOD(i.qty, p.packqty), p.bowlpackqty) as piece_qty";
					if (fbOffices.Code != "" && fbOffices.Code != null)
					{
						if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
						{
							sql += ", pl.loadplace as loadplace";
						}
						else
						{
							sql += ", '' as loadplace";
						}
					}
				}
				else
				{
					// Without bowls, qty 27 with packqty 10 gives box 2 and piece 7.
					sql += ", i.qty DIV p.packqty as box_qty, MOD(i.qty, p.packqty) as piece_qty";
					if (fbOffices.Code != "" && fbOffices.Code != null)
					{
						if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
						{
							sql += ", pl.loadplace as loadplace";
						}
						else
						{
							sql += ", '' as loadplace";
						}
					}
				}
			}

			if (GVar.ConfigDB.AddonSoltelio)
			{
				// max_remarks is an empty placeholder. After the load it is filled from whichever
				// of the latest sale or buy remarks is newer.
				sql += ", '' AS max_remarks, a1.maxdate AS maxdate_1, a1.remarks AS remarks_1, a2.maxdate AS maxdate_2, a2.remarks AS remarks_2";
			}

			// 상품제조사
			sql += ", pm.name AS prod_maker ";
			sql += " ,p.remarks";

			if (GVar.ConfigDB.AddonCp2201Yn)
			{
				sql += " , p.cp2201_lot";
			}

			//창고 WMS
			if (GVar.ConfigDB.AddonWms)
			{
				sql += ",i.rcode AS rcode, IFNULL(wr.name,'') AS rname";
				sql += ",i.rccode AS rccode, IFNULL(wrc.name,'') AS rcname";
			}

			// 상품매출대기
			if (GVar.ConfigDB.AddonChltmdans == false)
			{
				if (GVar.ConfigDB.AddonShopManage)
				{
					// Only the storehouse returned by this subquery (the lowest code among the
					// matched names) has unshipped sale-order quantity subtracted. Every other
					// storehouse shows its plain stock. Example: qty 40 and non_qty 15 give
					// keepqty 25.
					sql += ", case when sh.code = (SELECT code FROM storehouses WHERE name = '기본창고' OR name <>'' ORDER BY code LIMIT 1) then IFNULL(i.qty, 0) - IFNULL(non.non_qty, 0) ELSE IFNULL(i.qty, 0) END AS keepqty ";
				}
			}
			else
			{
				// 쇼핑몰요청수량 계산
				sql += ", CASE WHEN sh.code = 1";
				// For storehouse code 1, stock is reduced by both pending (status 0) and confirmed
				// (status 1) sale requests. Example: 50 - (4 + 6) = 40.
				sql += " THEN IFNULL(i.qty, 0) - (IFNULL(sr.request_qty, 0) + IFNULL(sr.confirm_qty, 0))";
				sql += " ELSE IFNULL(i.qty, 0) END AS keepqty";
			}

			// 상품소분류2/3차
			sql += ", pc2.name as prod_cate_name2, pc3.name as prod_cate_name3 ";

			// 사용자정의
			sql += ",p.user_define1";
			sql += ",p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";

			if (GVar.ConfigDB.AddonRenlevik)
			{
				sql += ", p.udi_di";
			}

			// 과세여부
			sql += ", cd.name AS tax_name";

			if (bUse_Settings_ShowLastOutDate)
			{
				// lt is the alias of the last-sale-date subquery joined further down.
				sql += ", lt.lastdate ";
			}

			// AddonGoldentr
			if (GVar.ConfigDB.AddonGoldentr)
			{
				sql += ", p.tax_yn";
				sql += ", IFNULL(ord_s.non_qty, 0) AS non_qty_s";
				sql += ", IFNULL(ord_b.non_qty, 0) AS non_qty_b";
				// availqty1 is stock minus unshipped sale orders plus unshipped buy orders, and
				// availqty2 leaves out the buy orders. Example: qty 50, non_qty_s 12 and non_qty_b
				// 5 give 43 and 38.
				sql += ", CASE WHEN IFNULL(i.qty, 0) >= 0 THEN IFNULL(i.qty, 0) - IFNULL(ord_s.non_qty, 0) + IFNULL(ord_b.non_qty, 0)";
				sql += " ELSE IFNULL(i.qty, 0) - IFNULL(ord_s.non_qty, 0) + IFNULL(ord_b.non_qty, 0) END AS availqty1";
				sql += ", CASE WHEN IFNULL(i.qty, 0) >= 0 THEN IFNULL(i.qty, 0) - IFNULL(ord_s.non_qty, 0)";
				sql += " ELSE IFNULL(i.qty, 0) - IFNULL(ord_s.non_qty, 0) END AS availqty2";
			}
			sql += ", p.maker_code";
			// pl is the load place join, so these safety quantities are NULL when the product has
			// no load place row for that office and storehouse.
			sql += ", pl.min_optimum_qty AS safe_min_qty, pl.max_optimum_qty AS safe_max_qty";
			sql += ", p.prod_wt";

			// FROM
			sql += " FROM product_m AS p INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";

			// The product_d rows are limited to the chosen office, or to the multi-office
			// predicate. ResultMutiCode is appended right after the column, so it must hold the
			// rest of a predicate.
			sql += " INNER JOIN product_d AS d ON (p.code = d.pcode";
			if (fbOffices.Code != "" && fbOffices.Code != null)
			{
				if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
				{
					sql += " AND d.ocode = " + fbOffices.Code;
				}
				else
				{
					sql += " AND d.ocode " + fbOffices.ResultMutiCode;
				}
			}

			sql += ")";

			// These joins are INNER, so a product whose maker or 2nd/3rd level category code has
			// no matching row is left out of the report.
			sql += " INNER JOIN product_maker AS pm ON ( p.maker_code = pm.code ) ";

			sql += " INNER JOIN product_category2 AS pc2 ON (p.prod_cate_code2 = pc2.code) ";
			sql += " INNER JOIN product_category3 AS pc3 ON (p.prod_cate_code3 = pc3.code) ";

			// The office category restriction needs both the database-wide setting and this form's
			// setting. The join is only added when GetOfficeXProudctCateogry returns true for the
			// office being checked.
			if (bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False")) && bool.Parse(m_cfgForm.GetValue("최종재고현황_사업장별지정상품소분류만검색", "True")))
			{
				var iOfficeCode = 0;

				if (fbOffices.Code != "" && fbOffices.Code != null)
				{
					if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
					{
						iOfficeCode = int.Parse(fbOffices.Code);
						if (ProductCategoryTable.GetOfficeXProudctCateogry(iOfficeCode))
							sql += " INNER JOIN office_x_product_category AS op ON ( pc.code = op.prod_cate_code and op.ocode = " + iOfficeCode.ToString() + ")";
					}
					else
					{
						// For a multi-office selection the check uses the login user's office, but
						// the join matches each row's own d.ocode.
						iOfficeCode = GVar.LoginUser.OfficeCode;
						if (ProductCategoryTable.GetOfficeXProudctCateogry(iOfficeCode))
							sql += " INNER JOIN office_x_product_category AS op ON ( pc.code = op.prod_cate_code and op.ocode = d.ocode)";
					}
				}
			}

			if (fbOffices.Code != "" && fbOffices.Code != null)
			{
				if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
				{
					// In MySQL a CROSS JOIN with an ON clause acts as an inner join. Each
					// product_d row is paired with every storehouse linked to its office, and
					// these filters narrow that set.
					sql += " CROSS JOIN office_x_storehouse os ON ( d.ocode = os.ocode AND os.ocode = " + fbOffices.Code;

					if (GVar.ConfigDB.AddonGoldentr)
					{
						if (cmbStoreHouses_Multi.SelectedItems.Count > 0)
						{
							sql += string.Format(" AND os.scode {0}", FillComboBoxUtil.GetComboBoxEditString(cmbStoreHouses_Multi, false));
						}
					}
					else
					{
						// Index 0 means all storehouses, so no scode condition is added.
						if (cmbStoreHouses.SelectedIndex > 0)
							sql += " AND os.scode = " + cmbStoreHouses.SelectedValue?.ToString();
					}

					sql += ") ";
					sql += " INNER JOIN storehouses sh ON (os.scode = sh.code)";
				}
				else
				{
					if (GVar.ConfigDB.AddonGoldentr)
					{
						if (cmbStoreHouses_Multi.SelectedItems.Count > 0)
						{
							// In the multi-office case, the storehouse filter sits on sh.code
							// inside the same ON clause that ties os to each row's office.
							sql += " CROSS JOIN office_x_storehouse os INNER JOIN  storehouses sh ON (os.scode = sh.code AND d.ocode = os.ocode AND sh.code " + FillComboBoxUtil.GetComboBoxEditString(cmbStoreHouses_Multi, false) + ") ";
						}
						else
						{
							sql += " CROSS JOIN office_x_storehouse os INNER JOIN storehouses sh ON (os.scode = sh.code AND d.ocode = os.ocode)  ";
						}
					}
					else
					{
						if (cmbStoreHouses.SelectedIndex > 0)
						{
							sql += " CROSS JOIN office_x_storehouse os INNER JOIN  storehouses sh ON (os.scode = sh.code AND d.ocode = os.ocode AND sh.code = " + cmbStoreHouses.SelectedValue?.ToString() + ") ";
						}
						else
						{
							sql += " CROSS JOIN office_x_storehouse os INNER JOIN storehouses sh ON (os.scode = sh.code AND d.ocode = os.ocode)  ";
						}
					}
				}
			}


			// The office name is joined through os, so it only matches for office and storehouse
			// pairs that are linked.
			sql += " LEFT JOIN offices AS o ON ( os.ocode = o.code AND o.code = d.ocode) ";

			// LEFT JOIN keeps products with no stock row, but the qty <> 0 filter in WHERE drops
			// them (NULL <> 0 is not true) unless zero stock is included.
			sql += " LEFT JOIN stock_current AS i ON  ( p.code = i.pcode ";
			if (GVar.ConfigDB.AddonGoldentr)
			{
				if (cmbStoreHouses_Multi.SelectedItems.Count > 0)
				{
					sql += "  AND i.scode = sh.code ";
				}
			}
			else
			{
				if (cmbStoreHouses.SelectedIndex > 0)
				{
					sql += "  AND i.scode = sh.code ";
				}
			}
			// Stock is always matched to the row's office. The storehouse is matched below, either
			// to the chosen one or to the row's linked storehouse.
			sql += " AND i.ocode = o.code";
			if (GVar.ConfigDB.AddonGoldentr)
			{
				if (cmbStoreHouses_Multi.SelectedItems.Count > 0)
				{
					sql += " AND i.scode " + FillComboBoxUtil.GetComboBoxEditString(cmbStoreHouses_Multi, false);
				}
				else
				{
					sql += " AND os.scode = i.scode ";
				}
			}
			else
			{
				if (cmbStoreHouses.SelectedIndex > 0)
				{
					sql += " AND i.scode = " + cmbStoreHouses.SelectedValue.ToString();
				}
				else
				{
					sql += " AND os.scode = i.scode ";
				}
			}

			if (GVar.ConfigDB.AddonWms)
			{
				// The rack and case filters sit inside the ON clause. A non-matching stock row
				// becomes NULL instead of dropping the product, and the zero-stock filter or the
				// WMS hidden check then decides what happens to it.
				if (cmbRack.SelectedIndex > 0)
				{
					sql += " AND i.rcode = " + cmbRack.SelectedValue.ToString();
				}
				if (cmbRackCase.SelectedIndex > 0)
				{
					sql += " AND i.rccode = " + cmbRackCase.SelectedValue.ToString();
				}
			}

			sql += ") ";
			//창고 WMS 진열대관리
			if (GVar.ConfigDB.AddonWms)
			{
				sql += " LEFT JOIN wms_rack AS wr ON (i.rcode = wr.code)";
				sql += " LEFT JOIN wms_rack_case AS wrc ON (i.rccode = wrc.code)";
			}

			// The load place is looked up per product, office and storehouse, with the same office
			// and storehouse limits repeated inside the ON clause.
			sql += " LEFT JOIN product_loadplace AS pl ON ( d.pcode = pl.pcode AND d.ocode = pl.ocode AND os.scode = pl.scode";
			if (fbOffices.Code != "" && fbOffices.Code != null)
			{
				if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
				{
					sql += " AND pl.ocode = " + fbOffices.Code;
				}
				else
				{
					sql += " AND pl.ocode " + fbOffices.ResultMutiCode;
				}
			}

			if (GVar.ConfigDB.AddonGoldentr)
			{
				if (cmbStoreHouses_Multi.SelectedItems.Count > 0)
				{
					sql += " AND pl.scode " + FillComboBoxUtil.GetComboBoxEditString(cmbStoreHouses_Multi, false);
				}
			}
			else
			{
				if (cmbStoreHouses.SelectedIndex > 0)
				{
					sql += " AND pl.scode = " + cmbStoreHouses.SelectedValue.ToString();
				}
			}

			sql += ")";

			if (GVar.ConfigDB.AddonSoltelio)
			{
				// a1 holds the date and remarks of the latest sale line with non-empty remarks for
				// each product, and a2 does the same for buys. The inner query groups by pcode,
				// and the outer join fetches the remarks by midx and seq.
				sql += " LEFT JOIN (";
				sql += " SELECT b.remarks, b.pcode, a.maxdate";
				sql += " FROM (";
				sql += " SELECT MAX(a.midx) AS midx, MAX(b.seq) AS seq, b.pcode, Max(a.dealdate) as maxdate";
				sql += " FROM sale_m AS a ";
				sql += " INNER JOIN sale_d AS b ON a.midx = b.midx";
				sql += " WHERE b.remarks <> ''";
				sql += " GROUP BY b.pcode) AS a";
				sql += " INNER JOIN sale_d AS b ON (a.midx = b.midx and a.seq = b.seq)";
				sql += ") AS a1 ON d.pcode = a1.pcode";
				sql += " LEFT JOIN (";
				sql += " SELECT b.remarks, b.pcode, a.maxdate";
				sql += " FROM (";
				sql += " SELECT MAX(a.midx) AS midx, MAX(b.seq) AS seq, b.pcode, Max(a.dealdate) as maxdate";
				sql += " FROM buy_m AS a ";
				sql += " INNER JOIN buy_d AS b ON a.midx = b.midx";
				sql += " WHERE b.remarks <> ''";
				sql += " GROUP BY b.pcode) AS a";
				sql += " INNER JOIN buy_d AS b ON (a.midx = b.midx and a.seq = b.seq)";
				sql += ") AS a2 ON d.pcode = a2.pcode";
			}

			if (GVar.ConfigDB.AddonChltmdans == false)
			{
				if (GVar.ConfigDB.AddonShopManage)
				{
					// non sums the unshipped quantity of uncancelled sale orders per product and
					// office. Plain lines and set components are added together.
					sql += " LEFT JOIN ( ";
					sql += " SELECT pcode, ocode, sum(non_qty) as non_qty ";
					sql += " FROM (";
					sql += " SELECT b.pcode, a.ocode, SUM(b.qty - b.out_tot_qty) AS non_qty ";
					sql += " FROM sale_ord_m AS a ";
					sql += " INNER JOIN sale_ord_d AS b ON a.midx = b.midx ";
					sql += " INNER JOIN sale_ord_s AS c ON a.midx = c.midx ";
					// Keeps lines not yet fully shipped, and also zero-quantity lines. Example:
					// qty 10 with out_tot_qty 4 adds 6.
					sql += " WHERE (ABS(b.qty) > ABS(b.out_tot_qty) OR b.qty = 0) ";
					sql += "   AND c.ord_cancel=0";
					if (fbOffices.Code != "" && fbOffices.Code != null)
					{
						if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
						{
							sql += " AND a.ocode = " + fbOffices.Code;
						}
						else
						{
							sql += " AND a.ocode" + fbOffices.ResultMutiCode;
						}
					}

					sql += " GROUP BY b.pcode, a.ocode ";
					sql += " UNION ALL ";
					// Set orders count against each component: 3 sets ordered, 1 shipped and
					// child_qty 2 give (3-1)*2 = 4 for the component.
					sql += " SELECT ps.child_pcode as pcode, a.ocode, SUM((b.qty - b.out_tot_qty) * ps.child_qty) as non_qty ";
					sql += " FROM sale_ord_m AS a ";
					sql += " INNER JOIN sale_ord_d AS b ON a.midx=b.midx ";
					sql += " INNER JOIN sale_ord_s AS c ON a.midx=c.midx ";
					sql += " INNER JOIN product_set AS ps ON b.pcode=ps.parent_pcode ";
					sql += " WHERE (ABS(b.qty) > ABS(b.out_tot_qty) OR b.qty = 0) ";
					sql += "   AND c.ord_cancel=0";
					if (fbOffices.Code != "" && fbOffices.Code != null)
					{
						if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
						{
							sql += " AND a.ocode = " + fbOffices.Code;
						}
						else
						{
							sql += " AND a.ocode " + fbOffices.ResultMutiCode;
						}
					}
					sql += " GROUP BY ps.child_pcode, a.ocode ";
					sql += " ) AS A ";
					sql += " GROUP BY pcode, ocode ";
					// non is matched on i.ocode, so rows with no stock row get no deduction.
					sql += " ) AS non ON p.code = non.pcode and i.ocode=non.ocode ";
				}
			}
			else
			{
				// The product filter is built once here so the sale_request subquery can use it.
				// Its d.pcode is renamed to a.pcode below, because the subquery has no d alias.
				string sDgParentPcode = "";
				if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
				{
					if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
					{
						sDgParentPcode += " AND d.pcode = " + fbProduct.Code;
					}
					else
					{
						if (fbProduct.Text != string.Empty)
						{
							// The name filter adds no wildcards, so the text matches as typed. The
							// norm filter puts % only in front.
							sDgParentPcode += " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
						}

						if (txtNorm.Text != string.Empty)
						{
							sDgParentPcode += " AND p.norm LIKE '%" + EscapeSqlText(txtNorm.Text) + "'";
						}
					}
				}
				else
				{
					sDgParentPcode += string.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);

					if (txtNorm.Text != string.Empty)
					{
						sDgParentPcode += " AND p.norm LIKE '%" + EscapeSqlText(txtNorm.Text) + "'";
					}
				}

				sql += " LEFT JOIN (";
				sql += " SELECT a.pcode";
				sql += " , SUM(CASE WHEN a.status = 0 THEN a.qty ELSE 0 END) AS request_qty";
				sql += " , SUM(CASE WHEN a.status = 1 THEN a.qty ELSE 0 END) AS confirm_qty";
				sql += " FROM sale_request AS a";
				sql += " INNER JOIN product_m AS p ON a.pcode=p.code";
				// Only requests within the number of days from GMod.GetKeepQtyBaseDays before
				// today are counted.
				sql += " WHERE a.dealdate >= CURDATE() - INTERVAL " + GMod.GetKeepQtyBaseDays() + " DAY";
				// Example: " AND d.pcode = 15" becomes " AND a.pcode = 15". Name and norm
				// conditions use the alias p, which this subquery also defines.
				sql += sDgParentPcode.Replace("d.pcode", "a.pcode");
				sql += " GROUP BY a.pcode";
				sql += " ) AS sr ON p.code = sr.pcode";
			}


			if (fbCustomersBuy.Code != "" && fbCustomersBuy.Code != null)
			{
				// The buyer join is only needed when a buyer filter is set, and its conditions are
				// added in WHERE.
				sql += " LEFT JOIN product_buy AS pb ON (d.pcode = pb.pcode ) ";
			}

			// An INNER join, so a product whose tax_yn has no category 4 entry in the dictionary
			// is left out. GetTransTable and GetTransWhr supply the table and the extra condition
			// for the translated names.
			sql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " as cd on p.tax_yn = cd.code and cd.cate_code = 4" + GMod.GetTransWhr("cd");

			if (GVar.ConfigDB.OptNewBoxCalc)
			{
				// Pack sizes come from parent set products with set_yn 2. boru_x_box_yn 0 supplies
				// the bowl size and 1 the box size, keyed by the child product.
				sql += " left join (select a.child_pcode, b.boru_qty from product_set a inner join product_m b on a.parent_pcode = b.code where b.boru_x_box_yn = 0 AND b.set_yn = 2) as bowlp on p.code = bowlp.child_pcode";
				sql += " left join (select a.child_pcode, b.box_qty from product_set a inner join product_m b on a.parent_pcode = b.code where b.boru_x_box_yn = 1 AND b.set_yn = 2) as boxp on p.code = boxp.child_pcode";
			}

			if (bUse_Settings_ShowLastOutDate)
			{
				sql += " LEFT JOIN ( ";
				// Groups the last sale date by product, plus office and/or storehouse when those
				// fragments are set, so the join keys below exist in the subquery.
				sql += " SELECT sd.pcode " + sGroupBy + sGroupByStoreHouses + ", MAX(sm.dealdate) AS lastdate ";
				sql += " FROM sale_m AS sm ";
				sql += " INNER JOIN sale_d AS sd ON sm.midx = sd.midx ";
				sql += " WHERE ";
				// With no office grouping, the subquery filters on the single office code instead.
				if (string.IsNullOrEmpty(sGroupBy))
				{
					sql += " sm.ocode = " + fbOffices.Code;
				}
				else
				{
					sql += " sm.ocode " + fbOffices.ResultMutiCode;
				}

				if (GVar.ConfigDB.AddonGoldentr)
				{
					if (!string.IsNullOrEmpty(sGroupByStoreHouses))
					{
						// A non-empty sGroupByStoreHouses means storehouses were chosen, so
						// sales are filtered to them.
						sql += " AND sd.scode " + FillComboBoxUtil.GetComboBoxEditString(cmbStoreHouses_Multi, false);
					}
				}
				else
				{
					// Without Goldentr, an empty storehouse fragment means a specific storehouse
					// is chosen, so sales are filtered to it.
					if (string.IsNullOrEmpty(sGroupByStoreHouses))
					{
						sql += " AND sd.scode = " + cmbStoreHouses.SelectedValue.ToString();
					}
				}

				sql += " GROUP BY sd.pcode " + sGroupBy + sGroupByStoreHouses;
				sql += " ) AS lt ON p.code = lt.pcode ";

				// The extra join keys match exactly the columns added to the subquery's GROUP BY.
				if (!string.IsNullOrEmpty(sGroupBy))
				{
					sql += " AND d.ocode = lt.ocode ";
				}

				if (!string.IsNullOrEmpty(sGroupByStoreHouses))
				{
					sql += " AND sh.code = lt.scode ";
				}
			}

			if (GVar.ConfigDB.AddonGoldentr)
			{
				sql += " LEFT JOIN";
				sql += " (";
				sql += " SELECT pcode, ocode, IFNULL(sum(non_qty), 0) as non_qty";
				// Order quantities are tied to a storehouse by office: office 1 maps to storehouse
				// 1 and office 2 to storehouse 2. Other offices get NULL, so no storehouse matches
				// and the IFNULL in the select shows 0.
				sql += " , CASE WHEN ocode=1 THEN 1 WHEN ocode=2 THEN 2 END AS scode";
				sql += " FROM";
				sql += " (";
				sql += " SELECT b.pcode, a.ocode, SUM(b.qty - b.out_tot_qty) AS non_qty";
				sql += " FROM sale_ord_m AS a";
				sql += " INNER JOIN sale_ord_d AS b ON a.midx = b.midx";
				sql += " WHERE(ABS(b.qty) > ABS(b.out_tot_qty) OR b.qty = 0)";
				sql += " GROUP BY b.pcode, a.ocode";
				// HAVING keeps only products whose total unshipped quantity is positive, so net
				// returns do not reduce the pending quantity.
				sql += " HAVING SUM(b.qty - b.out_tot_qty) > 0";
				sql += " UNION ALL";
				sql += " SELECT ps.child_pcode as pcode, a.ocode, SUM((b.qty - b.out_tot_qty) * ps.child_qty) as non_qty";
				sql += " FROM sale_ord_m AS a";
				sql += " INNER JOIN sale_ord_d AS b ON a.midx = b.midx";
				sql += " INNER JOIN product_set AS ps ON b.pcode = ps.parent_pcode";
				sql += " WHERE(ABS(b.qty) > ABS(b.out_tot_qty) OR b.qty = 0)";
				sql += " GROUP BY ps.child_pcode, a.ocode";
				sql += " HAVING SUM((b.qty - b.out_tot_qty) * ps.child_qty) > 0";
				sql += " ) AS A";
				sql += " GROUP BY pcode, ocode";
				sql += " ) AS ord_s ON p.code = ord_s.pcode AND d.ocode = ord_s.ocode";
				sql += " AND sh.code = ord_s.scode";

				// ord_b does the same for buy orders. Its result raises availqty1.
				sql += " LEFT JOIN";
				sql += " (";
				sql += " SELECT pcode, ocode, IFNULL(sum(non_qty), 0) as non_qty";
				sql += " , CASE WHEN ocode=1 THEN 1 WHEN ocode=2 THEN 2 END AS scode";
				sql += " FROM";
				sql += " (";
				sql += " SELECT b.pcode, a.ocode, SUM(b.qty - b.out_tot_qty) AS non_qty";
				sql += " FROM buy_ord_m AS a";
				sql += " INNER JOIN buy_ord_d AS b ON a.midx = b.midx";
				sql += " WHERE(ABS(b.qty) > ABS(b.out_tot_qty) OR b.qty = 0)";
				sql += " GROUP BY b.pcode, a.ocode";
				sql += " HAVING SUM(b.qty - b.out_tot_qty) > 0";
				sql += " UNION ALL";
				sql += " SELECT ps.child_pcode as pcode, a.ocode, SUM((b.qty - b.out_tot_qty) * ps.child_qty) as non_qty";
				sql += " FROM buy_ord_m AS a";
				sql += " INNER JOIN buy_ord_d AS b ON a.midx = b.midx";
				sql += " INNER JOIN product_set AS ps ON b.pcode = ps.parent_pcode";
				sql += " WHERE(ABS(b.qty) > ABS(b.out_tot_qty) OR b.qty = 0)";
				sql += " GROUP BY ps.child_pcode, a.ocode";
				sql += " HAVING SUM((b.qty - b.out_tot_qty) * ps.child_qty) > 0";
				sql += " ) AS A";
				sql += " GROUP BY pcode, ocode";
				sql += " ) AS ord_b ON p.code = ord_b.pcode AND d.ocode = ord_b.ocode";
				sql += " AND sh.code = ord_b.scode";
			}


			// 1=1 lets every later condition start with AND whatever its order.
			sql += " WHERE 1=1";

			if (chkManageInc.IsChecked == false)
			{
				sql += " AND p.stock_mng_yn = true";
			}

			if (chkStockZeroInc.IsChecked == false)
			{
				sql += " AND i.qty <> 0";
			}
			sql += " AND p.hidden = 0";

			// Set products are left out of the list. Their components are still counted through
			// the product_set joins in the order subqueries.
			sql += " AND p.set_yn = 0 ";

			if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
			{
				// A product code wins over the name and category filters. int.Parse throws if Code
				// is not numeric.
				if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
				{
					sql += " AND d.pcode = " + fbProduct.Code;
				}
				else
				{
					if (fbProduct.Text != string.Empty)
					{
						sql += " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
					}

					if (cmbProductCategory.SelectedIndex > 0)
					{
						// Category filtering is a prefix match on code2, so a parent category also
						// includes its sub-categories.
						sql += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
					}

					if (txtNorm.Text != string.Empty)
					{
						sql += " AND p.norm LIKE '%" + EscapeSqlText(txtNorm.Text) + "'";
					}
				}
			}
			else
			{
				sql += string.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);

				if (txtNorm.Text != string.Empty)
				{
					sql += " AND p.norm LIKE '%" + EscapeSqlText(txtNorm.Text) + "'";
				}
			}

			if (cmbProductCategory2.SelectedIndex > 0)
			{
				sql += " AND p.prod_cate_code2 = " + cmbProductCategory2.SelectedValue?.ToString();
			}
			if (cmbProductCategory3.SelectedIndex > 0)
			{
				sql += " AND p.prod_cate_code3 = " + cmbProductCategory3.SelectedValue?.ToString();
			}

			if (fbCustomersBuy.Code != "" && fbCustomersBuy.Code != null)
			{
				if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
				{
					sql += string.Format(" AND pb.ccode = {0}", fbCustomersBuy.Code);
				}
				else
				{
					sql += string.Format(" AND pb.ccode {0}", fbCustomersBuy.ResultMutiCode);
				}
				// Links the buyer's product_buy row to the same office as the report row.
				sql += " AND d.ocode = pb.ocode ";
			}

			if (GVar.ConfigDB.AddonJejoPro)
			{
				// Negative product type values mean no filter.
				if (cmbProdType.SelectedValue != null && GMod.ConvertToInt(cmbProdType.SelectedValue) >= 0)
				{
					sql += string.Format(" AND p.prod_type = {0}", cmbProdType.SelectedValue);
				}
			}

			if (cmbLoadPlace.Text != string.Empty)
			{
				sql += " AND pl.loadplace = '" + EscapeSqlText(cmbLoadPlace.Text) + "'";
			}

			if (bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False")) && bool.Parse(m_cfgForm.GetValue("최종재고현황_사업장별지정상품만검색", "True")))
			{
				sql += " AND d.hidden = 0";
			}
			sql += " AND sh.hidden = 0";

			if (cmbMaker.Text != string.Empty && cmbMaker.SelectedIndex > 0)
			{
				sql += " AND pm.code = " + cmbMaker.SelectedValue?.ToString();
			}

			if (cmbProdVat.SelectedIndex > 0)
			{
				// The combo index is shifted by one because index 0 means all: index 1 filters
				// tax_yn 0 and index 2 filters tax_yn 1.
				sql += " AND p.tax_yn = " + (cmbProdVat.SelectedIndex - 1);
			}

			//창고 WMS 진열대관리
			if (GVar.ConfigDB.AddonWms)
			{
				// Rows with no rack stay; rows on a hidden rack or case are dropped.
				sql += " AND (wr.code IS NULL OR wr.hidden = 0) AND (wrc.code IS NULL OR wrc.hidden = 0)";
			}

			// ORDER BY
			sql += " ORDER BY ";

			// Order option 2 sorts by load place first, and option 1 adds the maker after the
			// category. Product, office and storehouse always follow, so the rows of each product
			// stay together for the pcode subtotals.
			if (GMod.ConvertToInt(cmbOrderBy.SelectedValue) == 2)
			{
				sql += "pl.loadplace,";
			}

			sql += " pc.name, p.prod_cate_code";

			if (GMod.ConvertToInt(cmbOrderBy.SelectedValue) == 1)
			{
				sql += ", pm.name, p.maker_code";
			}

			sql += ", p.name, p.norm, p.code, d.ocode, sh.name, sh.code";

			//창고 WMS
			if (GVar.ConfigDB.AddonWms)
			{
				sql += ",i.rcode";
				sql += ",i.rccode";
			}

			try
			{
				// In read-only mode this is the last step. The caller gets m_dtTable with none of
				// the in-memory adjustments below.
				m_dtTable = GVar.Db.GetDataTable(sql, true, false);
				if (bOnlyReadDatatable)
				{
					return;
				}
			}
			catch (Exception ex)
			{
				// On a query failure the dialog is closed here, because the normal close at the
				// end is not reached. The cursor stays as it was.
				wait.Close();
				GMod.ExceptionCommon(ex, true, "");
				return;
			}

			// An empty result is only reported. Processing goes on, so the grid is still bound to
			// the empty table.
			if (m_dtTable.Rows.Count == 0)
			{
				MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
			}

			if (!m_bMultyPriceView && fbOffices.ResultMutiCode == "")
			{
				Select_Multi_Find("");
			}
			else
			{
				DeleteMutilPrice();
			}

			if (GVar.ConfigDB.AddonSoltelio)
			{
				DataTable dt1;

				// The office code for the movement queries is the single office, or the login
				// user's office for a multi-office selection.
				string strOfficeCode = string.Empty;

				if (fbOffices.Code != "" && fbOffices.Code != null)
				{
					if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
					{
						strOfficeCode += fbOffices.Code.ToString();
					}
					else
					{
						strOfficeCode += GVar.LoginUser.OfficeCodeStr;
					}
				}

				// Soltelio: cur_qty is rolled back to today's stock by removing movements dated
				// after today. Inflows (buys, set buys, moves in, positive edits) and outflows
				// (sales except slip_type 11, moves out, negative edits, set sales) are summed per
				// product and storehouse.
				sql = "";

				sql = "SELECT b.pcode, b.scode, ROUND(SUM(b.in_qty),6) AS in_qty, ROUND(SUM(b.out_qty),6) AS out_qty";
				sql += " FROM (SELECT s.pcode, s.scode, SUM(s.qty) AS in_qty, 0.0 AS out_qty";
				sql += " FROM buy_m AS m";
				sql += " INNER JOIN buy_d AS s ON (m.midx = s.midx)";
				sql += " INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0)";
				sql += " WHERE m.dealdate > '" + DateTime.Now.ToShortDateString() + "' AND m.ocode = " + strOfficeCode;

				sql += " GROUP BY s.pcode, s.scode ";
				sql += " UNION ALL";
				sql += " SELECT ds.pcode, s.scode, SUM(ds.qty) AS in_qty, 0.0 AS out_qty";
				sql += " FROM ((((buy_m AS m";
				sql += " INNER JOIN buy_d AS s ON (m.midx = s.midx))";
				sql += " INNER JOIN buy_d_set AS ds ON (s.midx = ds.midx AND s.seq = ds.seq))";
				sql += " INNER JOIN product_m AS p ON (s.pcode = p.code))";
				sql += " INNER JOIN customers AS c ON (m.ccode = c.code))";
				sql += " WHERE m.dealdate > '" + DateTime.Now.ToShortDateString() + "' AND m.ocode = " + strOfficeCode;
				sql += " GROUP BY ds.pcode, s.scode";

				sql += " UNION ALL";
				sql += " SELECT s.pcode, s.scode_i AS scode, SUM(s.qty) AS in_qty, 0.0 AS out_qty";
				sql += " FROM stock_move AS s";
				sql += " INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0)";
				sql += " WHERE s.dealdate > '" + DateTime.Now.ToShortDateString() + "' AND s.ocode_i = " + strOfficeCode;
				sql += " GROUP BY s.pcode, s.scode_i ";

				sql += " UNION ALL";
				sql += " SELECT s.pcode, s.scode, SUM(s.qty) AS in_qty, 0.0 AS out_qty";
				sql += " FROM stock_edit AS s";
				sql += " INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0)";
				sql += " WHERE s.dealdate > '" + DateTime.Now.ToShortDateString() + "' AND s.qty > 0 AND s.ocode = " + strOfficeCode;
				sql += " GROUP BY s.pcode, s.scode";

				sql += " UNION ALL";
				sql += " SELECT s.pcode, s.scode, 0 AS in_qty, SUM(s.qty) AS out_qty";
				sql += " FROM sale_m AS m";
				sql += " INNER JOIN sale_d AS s ON (m.midx = s.midx)";
				sql += " INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0)";
				sql += " WHERE m.dealdate > '" + DateTime.Now.ToShortDateString() + "' AND m.ocode = " + strOfficeCode;
				sql += " AND s.slip_type <> 11";
				sql += " GROUP BY s.pcode, s.scode";

				sql += " UNION ALL";
				sql += " SELECT s.pcode, s.scode_o AS scode, 0 AS in_qty, SUM(s.qty) AS out_qty";
				sql += " FROM stock_move AS s";
				sql += " INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0)";
				sql += " WHERE s.dealdate > '" + DateTime.Now.ToShortDateString() + "' AND s.ocode_o = " + strOfficeCode;
				sql += " GROUP BY s.pcode, s.scode_o";

				sql += " UNION ALL";
				sql += " SELECT s.pcode, s.scode, 0.0 AS in_qty, SUM(s.qty)*-1 AS out_qty";
				sql += " FROM stock_edit AS s";
				sql += " INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0)";
				sql += " WHERE s.dealdate > '" + DateTime.Now.ToShortDateString() + "' AND s.qty < 0 AND s.ocode = " + strOfficeCode;
				sql += " GROUP BY s.pcode, s.scode";

				sql += " UNION ALL";
				sql += " SELECT t.pcode, d.scode AS scode, 0 AS in_qty, SUM(t.qty) AS out_qty";
				sql += " FROM (((sale_m AS m";
				sql += " INNER JOIN sale_d AS d ON (m.midx = d.midx))";
				sql += " INNER JOIN sale_d_set AS t ON (d.midx = t.midx AND d.seq = t.seq))";
				sql += " INNER JOIN product_m AS p ON (d.pcode = p.code))";
				sql += " WHERE m.dealdate > '" + DateTime.Now.ToShortDateString() + "' AND m.ocode = " + strOfficeCode;
				sql += " GROUP BY t.pcode, d.scode) AS b";
				sql += " GROUP BY b.pcode, b.scode";

				dt1 = GVar.Db.GetDataTable(sql, true, false);
				if (dt1 != null)
				{
					foreach (DataRow dr in m_dtTable.Rows)
					{
						DataRow[] drTemp = dt1.Select("pcode = " + dr["pcode"].ToString() + " AND scode = " + dr["scode"].ToString());
						if (drTemp.Length > 0)
						{
							// Moves stock back to today by undoing future-dated movements.
							// Example: cur_qty 100, later inflow 20 and outflow 5 give 100 - 20 +
							// 5 = 85. Rows without movements keep their value.
							dr["cur_qty"] = GMod.ConvertToDouble(dr["cur_qty"].ToString()) - GMod.ConvertToDouble(drTemp[0]["in_qty"].ToString()) + GMod.ConvertToDouble(drTemp[0]["out_qty"].ToString());
						}
					}
				}

				if (m_dtTable != null && m_dtTable.Rows.Count > 0)
				{
					foreach (DataRow dr in m_dtTable.Rows)
					{
						// When both dates exist, the later one wins. If the sale date is not
						// strictly later, the buy remarks are used.
						if (dr["maxdate_1"].ToString() != "" && dr["maxdate_2"].ToString() != "")
						{
							DateTime ddMaxdate_1 = (DateTime)dr["maxdate_1"];
							DateTime ddMaxdate_2 = (DateTime)dr["maxdate_2"];

							TimeSpan ts = ddMaxdate_1 - ddMaxdate_2;

							if (ts.TotalSeconds > 0)
							{
								dr["max_remarks"] = dr["remarks_1"].ToString();
							}
							else
							{
								dr["max_remarks"] = dr["remarks_2"].ToString();
							}
						}
						else if (dr["maxdate_1"].ToString() != "")
						{
							dr["max_remarks"] = dr["remarks_1"].ToString();
						}
						else if (dr["maxdate_2"].ToString() != "")
						{
							dr["max_remarks"] = dr["remarks_2"].ToString();
						}
					}
				}
			}

			if (GVar.Auth.OtherOfficeBPriceHide)
			{
				if ((m_dtTable != null) && (m_dtTable.Rows.Count > 0))
				{
					foreach (DataRow dr in m_dtTable.Rows)
					{
						// Buy price and buy stock value are cleared only on rows of other offices.
						// Sale values stay.
						if (GMod.ConvertToInt(dr["ocode"]) != GVar.LoginUser.OfficeCode)
						{
							dr["buyprice"] = DBNull.Value;
							dr["buy_stockprice"] = DBNull.Value;
						}
					}
				}
			}

			if (GVar.ConfigDB.AddonAllalor)
			{
				// These columns are added only if the query did not return them, so the grid and
				// the keep-quantity marking always find them. New cells start as DBNull.
				if (m_dtTable.Columns.IndexOf("keep_ord_qty") == -1)
				{
					DataColumn dc = new DataColumn("keep_ord_qty", typeof(Double));
					dc.DefaultValue = DBNull.Value;
					m_dtTable.Columns.Add(dc);
				}

				if (m_dtTable.Columns.IndexOf("keepqty") == -1)
				{
					DataColumn dc = new DataColumn("keepqty", typeof(Double));
					dc.DefaultValue = DBNull.Value;
					m_dtTable.Columns.Add(dc);
				}

				if (m_dtTable.Columns.IndexOf("picking_qty") == -1)
				{
					DataColumn dc = new DataColumn("picking_qty", typeof(Double));
					dc.DefaultValue = DBNull.Value;
					m_dtTable.Columns.Add(dc);
				}

				if (m_dtTable.Columns.IndexOf("order_qty") == -1)
				{
					DataColumn dc = new DataColumn("order_qty", typeof(Double));
					dc.DefaultValue = DBNull.Value;
					m_dtTable.Columns.Add(dc);
				}
			}

			if (m_isLoadplaceColumnShow)
			{
				UpdateProductLoadplaces();
			}

			// The table is bound only after all row edits above, so the grid shows the adjusted
			// values.
			dataGrid1.ItemsSource = m_dtTable;
			dataGrid1.Focus();
			this.Cursor = System.Windows.Input.Cursors.Arrow;

			// 현재고 유지 강조
			if (GVar.ConfigDB.AddonAllalor && m_dtTable.Rows.Count > 0)
			{
				if (chkKeepQty.IsChecked == true)
				{
					ViewKeepQtyLine();
				}
			}

			if (GVar.ConfigDB.AddonGoldentr)
			{
				// The filter is cleared first, so a subtotal-only filter from an earlier run does
				// not hide the new rows.
				dataGrid1.FilterString = "";
			}

			// Subtotals break on pcode, which works because the ORDER BY keeps each product's rows
			// next to each other.
			string f = "pcode";

			if (GVar.IsBowlUse || GVar.ConfigDB.AddonBoxManage2)
			{
				string[] fromTitles = null;
				string[] toTitles = null;

				if (m_bUseCancelShowOnlySubTotal)
				{
					fromTitles = new string[2] { "norm", "prod_maker" };
					toTitles = new string[1] { "buyprice" };
				}

				// With bowls in use, bowl_qty is summed along with the other quantities and stock
				// values.
				string[] sumTitles = new string[6] { "cur_qty", "box_qty", "bowl_qty", "piece_qty", "buy_stockprice", "sale_stockprice" };

				if (chkSubTotal.IsChecked == true && m_dtTable.Rows.Count > 0)
				{
					if (bool.Parse(m_cfgForm.GetValue("최종재고현황_박스수량재계산", "False")))
					{
						dataGrid1.AddSubTotalRowSingleIndicate(m_dtTable, f, sumTitles, Properties.Resources.Str04549, "pname", m_bIsSubTotalTextAdd);
					}
					else
					{
						dataGrid1.AddSubTotalRowSingleIndicate(m_dtTable, f, sumTitles, Properties.Resources.Str04549, "pname", m_bIsSubTotalTextAdd);
					}
				}
			}
			else
			{
				if (chkSubTotal.IsChecked == true && m_dtTable.Rows.Count > 0)
				{
					if (GVar.ConfigDB.AddonGoldentr)
					{
						{
							string[] fromTitles = null;
							fromTitles = new string[9] { "cur_qty", "box_qty", "piece_qty", "buy_stockprice", "sale_stockprice", "availqty1", "availqty2", "non_qty_s", "non_qty_b" };
							// Goldentr subtotals use the product key columns and also sum the
							// pending and available quantities. The filter below then shows only
							// the subtotal rows.
							dataGrid1.AddSubTotalRowMutliIndicate(m_dtTable, new string[] { "category_name", "pcode1", "pcode2", "pcode", "pname", "norm", "unit", "packqty" }, fromTitles, "", "storehouse");
						}

						dataGrid1.FilterString = "[isSubTotal] = 1";
					}
					else
					{
						string[] fromTitles = null;
						string[] toTitles = null;

						if (m_bUseCancelShowOnlySubTotal)
						{
							fromTitles = new string[2] { "norm", "prod_maker" };
							toTitles = new string[1] { "buyprice" };
						}

						string[] sumTitles = new string[5] { "cur_qty", "box_qty", "piece_qty", "buy_stockprice", "sale_stockprice" };
						if (bool.Parse(m_cfgForm.GetValue("최종재고현황_박스수량재계산", "False")))
						{
							dataGrid1.AddSubTotalRowSingleIndicate(m_dtTable, f, sumTitles, Properties.Resources.Str04549, "pname", m_bIsSubTotalTextAdd);
						}
						else
						{
							dataGrid1.AddSubTotalRowSingleIndicate(m_dtTable, f, sumTitles, Properties.Resources.Str04549, "pname", m_bIsSubTotalTextAdd);
						}
					}
				}
			}

			// Normal completion closes the wait dialog opened at the start.
			wait.Close();
		}

		/// <summary>
		/// Doubles backslashes and single quotes so text can sit inside a quoted MySQL literal.
		/// Example: O'Neil\A becomes O''Neil\\A. Null gives an empty string.
		/// </summary>
		private static string EscapeSqlText(string value)
		{
			if (value == null)
			{
				return string.Empty;
			}
			return value.Replace("\\", "\\\\").Replace("'", "''");
		}
	}
}
