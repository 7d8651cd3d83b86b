/*
 * Computes per-product totals for the current year to date and the two previous calendar years,
 * and handles several option and grid-setting events. RefreshEtcInfo reads the same filter
 * controls as the main queries and builds one WHERE clause. It reuses that clause in three UNION
 * ALL branches, which differ only in date window and in which output column receives the sum. The
 * result comes back through an out parameter. The remaining handlers save each choice into
 * m_cfgForm or m_cfgGrid, and most rerun the report through btnQuery so the new setting is used at
 * once.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.UI;
using MjLib;

using J3Main.Modules;

namespace J3Main
{
	/// <summary> 
	/// 상품/매입/매출 구분 보고서
	/// </summary>
	public partial class BuySaleTypeReportUC : MdiChildCommon
	{
		#region 2) 조회 데이터 Helper 함수
		/// <summary>
		/// _dtTable_Etc stays null whenever _dtTable is null or has no rows, so callers must check
		/// it. Otherwise it holds one row per product code with summed y0_qty, y1_qty and y2_qty
		/// plus the product's growth_rate. _dtTable is only checked for rows; its values are not
		/// read.
		/// </summary>
		private void RefreshEtcInfo(DataTable _dtTable, out DataTable _dtTable_Etc)
		{
			_dtTable_Etc	= null;

			var sbQuery	= string.Empty;

			var sbWhere = string.Empty;
			var sbOrderBy = string.Empty;

			var sbEmployeeField	= string.Empty;

			var sbNowYearStartDate	= string.Empty;
			var sbNowYearEndDate	= string.Empty;
			var sbLastYearStartDate	= string.Empty;
			var sbLastYearEndDate	= string.Empty;
			var sbYear2StartDate = string.Empty;
			var sbYear2EndDate = string.Empty;

			var sbGroupSumMainTQuery	= string.Empty;

			if(_dtTable == null)
			{
				return;
			}
			if(_dtTable.Rows.Count == 0)
			{
				return;
			}

			#region -- 전년집계 조회구간 설정(년시작:month, 년종료:day) --
			// All windows come from the range end date in year Y. The current window runs from
			// Y-01-01 to the end date itself. The other two cover the whole calendar years Y-1 and
			// Y-2. The range start date plays no part.
			sbNowYearStartDate	=	dtpDate.SelectedDate2.Year.ToString() + "-01-01";
			sbNowYearEndDate		=	dtpDate.SelectedDate2.ToShortDateString();
			sbLastYearStartDate	=	dtpDate.SelectedDate2.AddYears(-1).Year.ToString() + "-01-01";
			sbLastYearEndDate		=	dtpDate.SelectedDate2.AddYears(-1).Year.ToString() + "-12-31";

			sbYear2StartDate = dtpDate.SelectedDate2.AddYears(-2).Year.ToString() + "-01-01";
			sbYear2EndDate = dtpDate.SelectedDate2.AddYears(-2).Year.ToString() + "-12-31";
			#endregion

			#region -- 단위(수량/매출액/부가세포함[체크]) --
			// The measure is net sales (total minus VAT) when price is chosen without VAT, gross
			// sales when VAT is included, or quantity. Despite their names, the _qty columns hold
			// whichever of these is chosen.
			if(radioPrice.IsChecked == true && chkIncVat.IsChecked == false)
			{
				sbGroupSumMainTQuery = "SUM(sd.tot_amt - sd.vat)";
			}
			else if(radioPrice.IsChecked == true)
			{
				sbGroupSumMainTQuery = "SUM(sd.tot_amt)";
			}
			else if(radioQty.IsChecked == true)
			{
				sbGroupSumMainTQuery = "SUM(sd.qty)";
			}
			#endregion

			#region -- 기준(자분구분) --
			// sbEmployeeField is the column joined to employees.code. Because that join is INNER,
			// lines whose chosen column matches no employee are left out of all three totals.
			// Index 3 reads pd, the product_d row for the slip's office.
			if (CmbUserType.SelectedIndex == 0)
			{
				sbEmployeeField = "c.charge_code";
			}
			else if (CmbUserType.SelectedIndex == 1)
			{
				sbEmployeeField = "sd.charge_code";
			}
			else if (CmbUserType.SelectedIndex == 2)
			{
				sbEmployeeField = "sd.data_creator";
			}
			else if (CmbUserType.SelectedIndex == 3)
			{
				sbEmployeeField = "pd.sale_charge_code";
			}
			else if (CmbUserType.SelectedIndex == 4)
			{
				sbEmployeeField = "c.charge_code2";
			}
			else if (CmbUserType.SelectedIndex == 5)
			{
				if (GVar.ConfigDB.AddonCp2201Yn) { sbEmployeeField = "sd.charge_code_cp"; }
				else if (GVar.ConfigDB.AddonWeblink) { sbEmployeeField = "c.wlcharge_code" + (cmbWlChargeType.SelectedIndex + 1).ToString(); }
				else { sbEmployeeField = "sd.data_creator"; }
			}
			else
			{
				sbEmployeeField = "sd.data_creator";
			}

			// With sum type 5 at index 2, the employee join always uses the customer charge column
			// whatever CmbUserType says. The employee filter built below still follows
			// CmbUserType.
			if (cmbSumType5.SelectedIndex == 2)
			{
				sbEmployeeField = "c.charge_code";
			}
			#endregion

			#region -- sbWhere 조건절 설정 --
			// The constant true condition lets every later filter be appended with a leading AND.
			sbWhere	= " WHERE 1 = 1";

            // 2집계 관리자는 거래처담당자를 강제로 넣어주기
            if (GVar.ConfigDB.AddonMarsaYn && GVar.Auth.IsEnabledTotalCustomerYn == false)
            {
                // When AddonMarsaYn is set and the user lacks IsEnabledTotalCustomerYn, only
                // customers whose charge_code equals the user's own code are counted.
                sbWhere += string.Format(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
            }

            if (!string.IsNullOrEmpty(fbEmployees.ResultMutiCode) || !string.IsNullOrEmpty(fbEmployees.Code))
			{
                // This mirrors the employee choice in GetSQL2, including the shop order flag being
                // checked first at index 5. A multi-code result carries its own operator and list;
                // otherwise a single code is compared with =.
                switch (CmbUserType.SelectedIndex)
                {
                    case 0:
                        sbWhere += " AND c.charge_code";
                        break;

                    case 1:
                        sbWhere += " AND sd.charge_code";
                        break;

                    case 2:
                        sbWhere += " AND sd.data_creator";
                        break;

                    case 3:
                        sbWhere += " AND pd.sale_charge_code";
                        break;

                    case 4:
                        sbWhere += " AND c.charge_code2";
                        break;

                    case 5:
                        if (GVar.ConfigDB.AddonShopOrderManageYn) { sbWhere += " AND sd.shop_charge_code"; }
                        else if (GVar.ConfigDB.AddonCp2201Yn) { sbWhere += " AND sd.charge_code_cp"; }
                        else if (GVar.ConfigDB.AddonWeblink) { sbWhere += " AND c.wlcharge_code" + (cmbWlChargeType.SelectedIndex + 1).ToString(); }
                        break;
                }

                if (!string.IsNullOrEmpty(fbEmployees.ResultMutiCode))
                {
					sbWhere += fbEmployees.ResultMutiCode;
				}
                else
                {
					sbWhere	+= " = " + fbEmployees.Code;
				}
            }

			// 거래처
            if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
            {
                // Customer filter: a multi-selection replaces the single code, and the single code
                // applies only when it is non-empty. The project filter below follows the same
                // rule on sd.gcode.
                if (!fbCustomers.Code.Equals(string.Empty) && fbCustomers.Code != null)
				{
					sbWhere += string.Format(" AND c.code = {0}", fbCustomers.Code);
				}
			}
            else
            {
				sbWhere += string.Format(" AND c.code {0}", fbCustomers.ResultMutiCode);
			}

			// 프로젝트
			if(fbProject.ResultMutiCode == "" || fbProject.ResultMutiCode == null)
			{
                if (!fbProject.Code.Equals(string.Empty) && fbProject.Code != null)
                {
                    sbWhere += string.Format(" AND sd.gcode = {0}", fbProject.Code);
                }
			}
            else
            {
                sbWhere += string.Format(" AND sd.gcode {0}", fbProject.ResultMutiCode);
			}

            // 미매출 체크
            if (cmbRecvPrn2.SelectedIndex == 1)
            {
                sbWhere += " AND sd.taxno IS NULL";
            }
            else if (cmbRecvPrn2.SelectedIndex == 2)
            {
                sbWhere += " AND sd.taxno IS NOT NULL";
            }

            // 수금여부
            if (cmbRecvPrn1.IsVisible && cmbRecvPrn1.SelectedIndex == 1)
            {
                // Payment status is read from the slip header alias s and applies only while
                // cmbRecvPrn1 is visible. Index 1 keeps receipt_yn 0, and index 2 keeps receipt_yn
                // true.
                sbWhere += " AND s.receipt_yn = 0";
            }
            else if (cmbRecvPrn1.IsVisible && cmbRecvPrn1.SelectedIndex == 2)
            {
                sbWhere += " AND s.receipt_yn = true";
            }

			// 거래선 숨김
			if (m_bCustHidden)
			{
				// m_bCustHidden is loaded by InitFormConfig; when set, customers flagged hidden
				// are dropped.
				sbWhere += " AND c.hidden = 0";
			}

			// 상품VAT유형
            if (cmbProdVat.SelectedIndex > 0)
            {
                sbWhere += " AND sd.tax_type = " + (cmbProdVat.SelectedIndex - 1).ToString();
            }

			// 부서코드
			if(cmbOffice.SelectedIndex > 0)
			{
				// With m_bShareView, a line counts for the office when the slip belongs to it,
				// when the customer belongs to it, or when the customer is shared. Without it,
				// only the slip's office is checked.
				if(m_bShareView)
				{
					sbWhere += " AND (s.ocode = " + cmbOffice.SelectedValue?.ToString() + " OR c.ocode = " + cmbOffice.SelectedValue?.ToString() + " OR c.custshare = true)";
				}
				else
				{
					sbWhere	+= " AND s.ocode = " + cmbOffice.SelectedValue?.ToString();
				}
			}

			//창고
			if(cmbStoreHouses.SelectedIndex > 0)
			{
				sbWhere	+= " AND sd.scode = " + cmbStoreHouses.SelectedValue?.ToString();
			}

            // BRINELIX 출력구분
            if (GVar.ConfigDB.AddonBrinelix1937Yn && cmbChangeBrinelixPrintType.SelectedIndex > 0)
            {
                sbWhere += " AND sd.brinelix_print_type = " + cmbChangeBrinelixPrintType.SelectedValue?.ToString();
            }

            // 본인것만 조회
            if (m_bViewMe)
            {
                // Same rule as in GetSQL2: the own-records filter is skipped only for an admin or
                // office admin while m_bViewAdmin is on.
                if (!(m_bViewAdmin && GVar.LoginUser.IsAdminOrOfficeAdmin))
                {
                    sbWhere += " AND sd.data_creator = " + GVar.LoginUser.UserCode;
                }
			}

			// 제품선택이라면?
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                // Product filter priority is: multi-selection first, then a positive numeric code,
                // then the typed name together with the load place. The load place condition
                // therefore applies only when no product code is chosen. int.Parse throws on a
                // non-numeric code.
                if (!fbProduct.Code.Equals(string.Empty) && int.Parse(fbProduct.Code) > 0)
                {
                    sbWhere += " AND sd.pcode = " + fbProduct.Code;
                }
                else
                {
                    if (!fbProduct.Text.Equals(string.Empty))
                    {
                        sbWhere += " AND sd.pname LIKE '" + fbProduct.Text.Replace("'", "''") + "'";
                    }

                    if(cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty) == false)
                    {
                        // pl comes from the LEFT JOIN added below under the same non-empty load
                        // place test. So whenever this condition is present, its alias is too.
                        sbWhere += " AND pl.loadplace = '" + cmbLoadPlace.Text.ToString().Replace("'", "''") + "'";
                    }
                }
            }
            else
            {
				sbWhere += string.Format(" AND sd.pcode  {0}", fbProduct.ResultMutiCode);
            }

			#region -- 상품분류별 --
            // 분류별구분
            if (cmbProductCategory.SelectedIndex > 0)
            {
                sbWhere	+= " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
            }

            // 상품분류1 선택시
            if (cmbProductGroup1.SelectedItems.Count > 0)
            {
                sbWhere += string.Format(" AND p.prod_cate_code2 {0}", J3Main.Modules.FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup1, false));
            }

			// 상품분류2 선택시
			if (cmbProductGroup2.SelectedItems.Count > 0)
			{
				sbWhere += string.Format(" AND p.prod_cate_code3 {0}", J3Main.Modules.FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup2, false));
			}

            // 상품제조사
            if (cmbProductMaker.SelectedIndex > 0)
            {
                sbWhere	+= " AND p.maker_code = " + cmbProductMaker.SelectedValue?.ToString();
			}
			#endregion

			#region -- 거래처분류별 --
			// Customer category filters use the combo's own selection check and operator string.
			// The matching INNER JOINs further down are added by SelectedIndex instead.
			if (cmbCustomerCategory.GetComboBoxEditSelectCheck())
            {
                sbWhere	+= string.Format(" AND c.cust_cate_code {0}", cmbCustomerCategory.GetComboBoxEditString());
			}

			if (cmbCustomerCategory2.GetComboBoxEditSelectCheck())
			{
				sbWhere += string.Format(" AND c.cust_cate2_code {0}", cmbCustomerCategory2.GetComboBoxEditString());
			}

			if (cmbCustomerCategory3.GetComboBoxEditSelectCheck())
			{
				sbWhere += string.Format(" AND c.cust_cate3_code {0}", cmbCustomerCategory3.GetComboBoxEditString());
			}
			#endregion

			#region -- 반품여부 --
			if (cmbReturn.SelectedIndex == 1)
            {
                sbWhere	+= " AND sd.qty >= 0";
            }
            else if (cmbReturn.SelectedIndex == 2)
            {
                sbWhere	+= " AND sd.qty < 0";
			}
			#endregion

			#region -- 관리메모 --
			if (!searchManageBox.IsEmpty())
			{
				sbWhere += " AND (" + searchManageBox.GetSQL() + ")";
			}
			#endregion

			// 부가세 포함 여부
			if (cmbVatYN.SelectedIndex == 1)
            {
                sbWhere	+= " AND sd.vat <> 0";
            }
            else if (cmbVatYN.SelectedIndex == 2)
            {
                sbWhere	+= " AND sd.vat = 0";
            }

			if(cmbSlipType.SelectedIndex > 0)
			{
				sbWhere += " AND sd.slip_type = " + cmbSlipType.SelectedValue?.ToString();
			}

			// 매입담당자
			if (string.IsNullOrEmpty(fbCustomersBuy.ResultMutiCode))
			{
				// Filters on the buying customer stored in product_d, as a single code or as a
				// multi-selection.
				if (!fbCustomersBuy.Code.Equals(string.Empty) && fbCustomersBuy.Code != null)
				{
					sbWhere += string.Format(" AND pd.cust_buy_code_d = {0}", fbCustomersBuy.Code);
				}
			}
			else
			{
				sbWhere += " AND pd.cust_buy_code_d " + fbCustomersBuy.ResultMutiCode;
			}

            // 숨김창고표시
            if (chkShowHiddinStoreHouseYn.IsChecked == true)
            {
                // When checked, lines stored in hidden storehouses are excluded through the sh
                // join.
                sbWhere += " AND sh.hidden = 0";
            }

			// 선물상품제외
			sbWhere += " AND sd.pcode <> 1";
			#endregion

			#region -- QUERY --
			// The outer SELECT adds the branch rows per product. For example, a product with 10
			// this year and 7 last year gives inner rows (10,0,0) and (0,7,0), and one output row
			// (10,7,0). Products with no sales in any of the three windows do not appear.
			sbQuery = "SELECT";
			sbQuery += " a.pcode,";
			sbQuery += " p.growth_rate,";
			sbQuery += " SUM(y0_qty) AS y0_qty,";
			sbQuery += " SUM(y1_qty) AS y1_qty,";
			sbQuery	+= " SUM(y2_qty) AS y2_qty";
			sbQuery	+= " FROM";
			sbQuery	+= " (";

			// Current-year branch: the sum goes to y0_qty and the other two columns are zero, so
			// UNION ALL can stack the branches column by column.
			sbQuery += " SELECT";
			sbQuery += " sd.pcode,";
			sbQuery += " " + sbGroupSumMainTQuery + " AS y0_qty,";
			sbQuery += " 0 AS y1_qty,";
			sbQuery	+= " 0 AS y2_qty";
			sbQuery	+= " FROM sale_m AS s";
			sbQuery	+= " INNER JOIN sale_d AS sd ON s.midx = sd.midx";

			// 거래처
			sbQuery += " INNER JOIN customers AS c on s.ccode = c.code";
			// 제품
			sbQuery	+= " INNER JOIN product_m AS p on sd.pcode = p.code";
            // 지역
			sbQuery += " INNER JOIN product_d AS pd on p.code = pd.pcode AND pd.ocode = s.ocode";
			// 분류별
			sbQuery += " INNER JOIN product_category AS pc on p.prod_cate_code = pc.code";
			// 사원
			sbQuery += " INNER JOIN employees AS u on " + sbEmployeeField + " = u.code";
			// 제조사
			sbQuery += " INNER JOIN product_maker as pmk on p.maker_code = pmk.code";
			// 창고
			sbQuery += " INNER JOIN storehouses AS sh ON sd.scode = sh.code";
            // 부서
            sbQuery += " INNER JOIN offices AS o ON s.ocode = o.code";

            // 본부관리
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                // Keeps only slips from offices linked to the user's office, as in GetSQL2 but
                // keyed on the slip's office instead of the customer's.
                sbQuery += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
            }

			// Optional joins are added only for combos with a selection. Because they are INNER, a
			// product or customer with no matching category row drops out once that combo is used.
			if(cmbProductGroup1.SelectedIndex > 0)
			{
				sbQuery	+= " INNER JOIN product_category2 AS pc2 on (p.prod_cate_code2 = pc2.code)";
			}

			if(cmbProductGroup2.SelectedIndex > 0)
			{
				sbQuery	+= " INNER JOIN product_category3 AS pc3 on (p.prod_cate_code3 = pc3.code)";
			}

			if(cmbProductMaker.SelectedIndex > 0)
			{
				sbQuery	+= " INNER JOIN product_maker AS pm on (p.maker_code = pm.code)";
			}

			if(cmbCustomerCategory.SelectedIndex > 0)
			{
				sbQuery	+= " INNER JOIN customer_category AS cc1 on (c.cust_cate_code = cc1.code)";
			}

			if(cmbCustomerCategory2.SelectedIndex > 0)
			{
				sbQuery	+= " INNER JOIN customer_category2 AS cc2 on (c.cust_cate2_code = cc2.code)";
			}

			if(cmbCustomerCategory3.SelectedIndex > 0)
			{
				sbQuery	+= " INNER JOIN customer_category3 AS cc3 on (c.cust_cate3_code = cc3.code)";
			}

			if(cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty) == false)
			{
				// pl.scode is tied to the selected storehouse when one is chosen; otherwise it is
				// tied to each line's own storehouse.
				sbQuery	+= " LEFT JOIN product_loadplace AS pl ON (pd.pcode = pl.pcode AND pd.ocode = pl.ocode AND pl.scode = " + (cmbStoreHouses.SelectedIndex > 0 ? cmbStoreHouses.SelectedValue.ToString() : "sd.scode") +")"; 
			}

			// The shared sbWhere is followed by this branch's date window, so all three branches
			// apply identical filters.
			sbQuery	+= sbWhere;
			sbQuery	+= string.Format(" AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sbNowYearStartDate, sbNowYearEndDate);
			sbQuery	+= " GROUP BY sd.pcode";
			sbQuery	+= " UNION ALL";
			// Last-year branch: identical joins and filters, with the sum placed in y1_qty and the
			// window covering calendar year Y-1.
			sbQuery += " SELECT";
			sbQuery += " sd.pcode,";
			sbQuery += " 0 AS y0_qty,";
			sbQuery += " " + sbGroupSumMainTQuery + " AS y1_qty,";
			sbQuery	+= " 0 AS y2_qty";
			sbQuery	+= " FROM sale_m AS s";
			sbQuery	+= " INNER JOIN sale_d AS sd ON s.midx = sd.midx";

			// 거래처
			sbQuery += " INNER JOIN customers AS c on s.ccode = c.code";
			// 제품
			sbQuery	+= " INNER JOIN product_m AS p on sd.pcode = p.code";
            // 지역
			sbQuery += " INNER JOIN product_d AS pd on p.code = pd.pcode AND pd.ocode = s.ocode";
			// 분류별
			sbQuery += " INNER JOIN product_category AS pc on p.prod_cate_code = pc.code";
			// 사원
			sbQuery += " INNER JOIN employees AS u on " + sbEmployeeField + " = u.code";
			// 제조사
			sbQuery += " INNER JOIN product_maker as pmk on p.maker_code = pmk.code";
			// 창고
			sbQuery += " INNER JOIN storehouses AS sh ON sd.scode = sh.code";
            // 부서
            sbQuery += " INNER JOIN offices AS o ON s.ocode = o.code";

            // 본부관리
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                sbQuery += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
            }

			if (cmbProductGroup1.SelectedIndex > 0)
			{
				sbQuery	+= " INNER JOIN product_category2 AS pc2 on (p.prod_cate_code2 = pc2.code)";
			}

			if(cmbProductGroup2.SelectedIndex > 0)
			{
				sbQuery	+= " INNER JOIN product_category3 AS pc3 on (p.prod_cate_code3 = pc3.code)";
			}

			if(cmbProductMaker.SelectedIndex > 0)
			{
				sbQuery	+= " INNER JOIN product_maker AS pm on (p.maker_code = pm.code)";
			}

			if(cmbCustomerCategory.SelectedIndex > 0)
			{
				sbQuery	+= " INNER JOIN customer_category AS cc1 on (c.cust_cate_code = cc1.code)";
			}

			if(cmbCustomerCategory2.SelectedIndex > 0)
			{
				sbQuery	+= " INNER JOIN customer_category2 AS cc2 on (c.cust_cate2_code = cc2.code)";
			}

			if(cmbCustomerCategory3.SelectedIndex > 0)
			{
				sbQuery	+= " INNER JOIN customer_category3 AS cc3 on (c.cust_cate3_code = cc3.code)";
			}

			if(cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty) == false)
			{
				sbQuery	+= " LEFT JOIN product_loadplace AS pl ON (pd.pcode = pl.pcode AND pd.ocode = pl.ocode AND pl.scode = " + (cmbStoreHouses.SelectedIndex > 0 ? cmbStoreHouses.SelectedValue.ToString() : "sd.scode") +")"; 
			}

			sbQuery	+= sbWhere;
			sbQuery	+= string.Format(" AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sbLastYearStartDate, sbLastYearEndDate);
			sbQuery	+= " GROUP BY sd.pcode";

			sbQuery += " UNION ALL";
			// Branch for the year before last, with the sum in y2_qty and the window covering
			// calendar year Y-2.
			sbQuery += " SELECT";
			sbQuery += " sd.pcode,";
			sbQuery += " 0 AS y0_qty,";
			sbQuery += " 0 AS y1_qty,";
			sbQuery += " " + sbGroupSumMainTQuery + " AS y2_qty";
			sbQuery += " FROM sale_m AS s";
			sbQuery += " INNER JOIN sale_d AS sd ON s.midx = sd.midx";

			// 거래처
			sbQuery += " INNER JOIN customers AS c on s.ccode = c.code";
			// 제품
			sbQuery += " INNER JOIN product_m AS p on sd.pcode = p.code";
			// 지역
			sbQuery += " INNER JOIN product_d AS pd on p.code = pd.pcode AND pd.ocode = s.ocode";
			// 분류별
			sbQuery += " INNER JOIN product_category AS pc on p.prod_cate_code = pc.code";
			// 사원
			sbQuery += " INNER JOIN employees AS u on " + sbEmployeeField + " = u.code";
			// 제조사
			sbQuery += " INNER JOIN product_maker as pmk on p.maker_code = pmk.code";
			// 창고
			sbQuery += " INNER JOIN storehouses AS sh ON sd.scode = sh.code";
			// 부서
			sbQuery += " INNER JOIN offices AS o ON s.ocode = o.code";

			// 본부관리
			if (GVar.ConfigDB.AddonOfficesDirector)
			{
				sbQuery += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
			}

			if (cmbProductGroup1.SelectedIndex > 0)
			{
				sbQuery += " INNER JOIN product_category2 AS pc2 on (p.prod_cate_code2 = pc2.code)";
			}

			if (cmbProductGroup2.SelectedIndex > 0)
			{
				sbQuery += " INNER JOIN product_category3 AS pc3 on (p.prod_cate_code3 = pc3.code)";
			}

			if (cmbProductMaker.SelectedIndex > 0)
			{
				sbQuery += " INNER JOIN product_maker AS pm on (p.maker_code = pm.code)";
			}

			if (cmbCustomerCategory.SelectedIndex > 0)
			{
				sbQuery += " INNER JOIN customer_category AS cc1 on (c.cust_cate_code = cc1.code)";
			}

			if (cmbCustomerCategory2.SelectedIndex > 0)
			{
				sbQuery += " INNER JOIN customer_category2 AS cc2 on (c.cust_cate2_code = cc2.code)";
			}

			if (cmbCustomerCategory3.SelectedIndex > 0)
			{
				sbQuery += " INNER JOIN customer_category3 AS cc3 on (c.cust_cate3_code = cc3.code)";
			}

			if (cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty) == false)
			{
				sbQuery += " LEFT JOIN product_loadplace AS pl ON (pd.pcode = pl.pcode AND pd.ocode = pl.ocode AND pl.scode = " + (cmbStoreHouses.SelectedIndex > 0 ? cmbStoreHouses.SelectedValue.ToString() : "sd.scode") + ")";
			}

			sbQuery += sbWhere;
			sbQuery += string.Format(" AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sbYear2StartDate, sbYear2EndDate);
			// Closes derived table a. It is joined back to product_m only to fetch growth_rate,
			// and grouping by pcode and growth_rate leaves one row per product.
			sbQuery += " GROUP BY sd.pcode) AS a";
			sbQuery	+= " INNER JOIN product_m AS p ON a.pcode = p.code";
			sbQuery	+= " GROUP BY a.pcode, p.growth_rate";
			#endregion

			// The data table is handed to the caller through the out parameter.
			_dtTable_Etc = GVar.Db.GetDataTable(sbQuery, true, false);
		}
		#endregion
        #region 4) 환경 설정부.
        /// <summary>
        /// 재고조회
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkStockHide_Click(object sender, RoutedEventArgs e)
        {
            // Saves the stock lookup flag, then reruns the query so the grid reflects it.
            m_cfgForm.SetValue("유형별매출현황_상품별재고조회", chkStockHide.IsChecked.ToString());
            J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
        }
		#endregion

		#region 5) 그리드 관련 Method
		/// <summary>
		/// 상품명으로 소계 체크박스 이벤트
		/// </summary>
		/// <param name="sender">sender object</param>
		/// <param name="e">RoutedEventArgs</param>
		private void chkSubTProd_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// Saves the subtotal-by-name flag, then reruns the query.
			m_cfgForm.SetValue("유형별매출현황_상품명으로소계[무토]", chkSubTProd.IsChecked.ToString());
            J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
		}

		/// <summary>
		/// 비고 콤보박스 SelectionChanged 이벤트
		/// </summary>
		private void cmbRemarks_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
		}
		#endregion

		#region + 체킹된 옵션형을 저장하는 컬렉션 콜렉션 컬럼헤더 표시 Method
		/// <summary>
		/// Records which optional columns sit in dataGrid1's column chooser. Each tracked key is
		/// first reset to "False". Then, for every column found in ColumnChooserColumns, its key is
		/// set to "True" and its VisibleIndex is stored under the matching _idx key. Matching is by
		/// reference against the named column fields, so columns not listed here are ignored.
		/// </summary>
		private void dataview_HiddenColumnChooser(object sender, RoutedEventArgs e)
		{
			// Default False.
			m_cfgGrid.SetValue("charge_name2", "False");
			m_cfgGrid.SetValue("customer_code2", "False");
			m_cfgGrid.SetValue("expriation_type", "False");
			m_cfgGrid.SetValue("expriation_day", "False");
			m_cfgGrid.SetValue("expriation_date", "False");

			m_cfgGrid.SetValue("prod_cate_name2", "False");
			m_cfgGrid.SetValue("prod_cate_name3", "False");
			m_cfgGrid.SetValue("perform_charge_name", "False");
			m_cfgGrid.SetValue("process_charge_name", "False");
			m_cfgGrid.SetValue("product_charge_name", "False");
			m_cfgGrid.SetValue("tax_yn_text", "False");
			m_cfgGrid.SetValue("receipt_yn_text", "False");

			// Get Bool And Save.
			foreach (DevExpress.Xpf.Grid.GridColumn column in dataGrid1.View.ColumnChooserColumns)
			{
				if (column == col_charge_name_2)
				{
					m_cfgGrid.SetValue("charge_name2", "True");
				}
				else if (column == col_customer_code2)
				{
					m_cfgGrid.SetValue("customer_code2", "True");
				}
				else if (column == col_expriation_type)
				{
					m_cfgGrid.SetValue("expriation_type", "True");
					m_cfgGrid.SetValue("expriation_type_idx", col_expriation_type.VisibleIndex.ToString());
				}
				else if (column == col_expriation_day)
				{
					m_cfgGrid.SetValue("expriation_day", "True");
					m_cfgGrid.SetValue("expriation_day_idx", col_expriation_day.VisibleIndex.ToString());
				}
				else if (column == col_expriation_date)
				{
					m_cfgGrid.SetValue("expriation_date", "True");
					m_cfgGrid.SetValue("expriation_date_idx", col_expriation_date.VisibleIndex.ToString());
				}
				else if (column == col_prod_cate_name2)
				{
					m_cfgGrid.SetValue("prod_cate_name2", "True");
					m_cfgGrid.SetValue("prod_cate_name2_idx", col_prod_cate_name2.VisibleIndex.ToString());
				}
				else if (column == col_prod_cate_name3)
				{
					m_cfgGrid.SetValue("prod_cate_name3", "True");
					m_cfgGrid.SetValue("prod_cate_name3_idx", col_prod_cate_name3.VisibleIndex.ToString());
				}
				else if (column == col_perform_charge_name_1)
				{
					m_cfgGrid.SetValue("perform_charge_name", "True");
					m_cfgGrid.SetValue("perform_charge_name_idx", col_perform_charge_name_1.VisibleIndex.ToString());
				}
				else if (column == col_process_charge_name_1)
				{
					m_cfgGrid.SetValue("process_charge_name", "True");
					m_cfgGrid.SetValue("process_charge_name_idx", col_process_charge_name_1.VisibleIndex.ToString());
				}
				else if (column == col_product_charge_name_1)
				{
					m_cfgGrid.SetValue("product_charge_name", "True");
					m_cfgGrid.SetValue("product_charge_name_idx", col_product_charge_name_1.VisibleIndex.ToString());
				}
				else if (column == col_tax_yn_text)
				{
					m_cfgGrid.SetValue("tax_yn_text", "True");
					m_cfgGrid.SetValue("tax_yn_text_idx", col_tax_yn_text.VisibleIndex.ToString());
				}
				else if (column == col_receipt_yn_text)
				{
					m_cfgGrid.SetValue("receipt_yn_text", "True");
					m_cfgGrid.SetValue("receipt_yn_text_idx", col_receipt_yn_text.VisibleIndex.ToString());
				}
				else if (column == col_baseprice_1)
				{
					m_cfgGrid.SetValue("baseprice", "True");
					m_cfgGrid.SetValue("baseprice1_idx", col_baseprice_1.VisibleIndex.ToString());
				}
			}
		}
		#endregion

        #region - 대분류별 집계/정렬구분 변경 이벤트
        /// <summary>
        /// A change with an empty RemovedItems is the initial assignment, so nothing is saved or
        /// queried. Any real change saves the sum type and reruns the query.
        /// </summary>
        private void cmbSumType8_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            m_cfgForm.SetValue("유형별매출현황_대분류별집계구분", cmbSumType8.SelectedIndex.ToString());
            J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Saves the sort order for the same tab and reruns the query, again skipping the initial
        /// assignment.
        /// </summary>
        private void cmbOrderBy8_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            m_cfgForm.SetValue("유형별매출현황_대분류별정렬구분", cmbOrderBy8.SelectedIndex.ToString());
            J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        #region - 부서명출력 이벤트
        private void chkShowDname_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("유형별매출현황_부서구분", chkShowDname.IsChecked.ToString());

            // The saved value is read back and compared with the text "True". An unchecked or
            // indeterminate box therefore disables cmbDname.
            if (m_cfgForm.GetValue("유형별매출현황_부서구분", false.ToString()) == true.ToString())
            {
                cmbDname.IsEnabled = true;
            }
            else
            {
                cmbDname.IsEnabled = false;
            }
            
            J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        #region - 중분류별 집계/정렬구분 변경 이벤트
        /// <summary>
        /// Saves the middle-category sum type and reruns the query, skipping the initial
        /// assignment.
        /// </summary>
        private void cmbSumType9_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            m_cfgForm.SetValue("유형별매출현황_중분류별집계구분", cmbSumType9.SelectedIndex.ToString());
            J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Saves the middle-category sort order and reruns the query, skipping the initial
        /// assignment.
        /// </summary>
        private void cmbOrderBy9_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            m_cfgForm.SetValue("유형별매출현황_중분류별정렬구분", cmbOrderBy9.SelectedIndex.ToString());
            J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
        }
        #endregion
    }
}
