/*
 * Builds one SQL query for the customer-category sales report. It returns one row per customer
 * with the opening balance, the sales, receipts and discounts for the period and the final
 * balance. The query is a customer subquery "a" left-joined to three per-customer totals: "b" for
 * movement before the period, "c" for sales detail in the period and "d" for receipts in the
 * period. The caller's filter is kept in two copies. sWHERECust stays as given and is used on the
 * customer and receipt queries. sWHERE gains the employee, product, slip and shop conditions and
 * is used only where the sales detail alias sd exists.
 */
using DevExpress.Xpf.Editors;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using System;
using System.ComponentModel;
using System.Windows.Controls;

namespace J3Main
{
    public partial class BuySaleTypeReportUC : MdiChildCommon
    {
        /// <summary>
        /// sBaseField becomes the opening balance column and sCharge is the customer charge column.
        /// sLastMonth is the begin month as yyyy-MM. sDateFrom and sDateTo bound the movement
        /// before the report period, while the report period itself is read from dtpDate.
        /// </summary>
        private string GetSQL1(string sBaseField, string sCharge, string sLastMonth,
           string sDateTo, string sDateFrom, string _sWHERE)
        {
            string strSQL1 = string.Empty;
            // Both copies start from the same caller filter. Only sWHERE grows below, because its
            // extra conditions name sd, p and pc columns that the receipt table queries do not
            // have.
            string sWHERE = _sWHERE;
            string sWHERECust = _sWHERE;

            // 거래처별 그룹 만들기
            string sCustCateTable = string.Empty;
            // Picks the category table that supplies group_code and group_name: index 0 uses
            // customer_category, 1 uses customer_category2 and any other index uses
            // customer_category3. Each string ends with a closing parenthesis that pairs with an
            // opening one written in the customer FROM clause.
            switch (cmbGroupType.SelectedIndex)
            {
                case 0:
                    sCustCateTable = " INNER JOIN customer_category as cc ON (c.cust_cate_code = cc.code))";
                    break;
                case 1:
                    sCustCateTable = " INNER JOIN customer_category2 AS cc on (c.cust_cate2_code = cc.code))";
                    break;
                default:
                    sCustCateTable = " INNER JOIN customer_category3 AS cc on (c.cust_cate3_code = cc.code))";
                    break;
            }

            // 담당자코드 조건. 사용자구분 콤보박스에 따라 조건 필드를 다르게 사용.
            if (!string.IsNullOrEmpty(fbEmployees.ResultMutiCode) || !string.IsNullOrEmpty(fbEmployees.Code))
            {
                // Appends only the column that identifies the employee, with no operator; the step
                // after the switch adds "= code" or the multi-code fragment. Case 3 reads the
                // sales charge from product_d for the same product and the order's office.
                switch (CmbUserType.SelectedIndex)
                {
                    case 0:
                        sWHERE += " AND c.charge_code";
                        break;
                    case 1:
                        sWHERE += " AND sd.charge_code";
                        break;
                    case 2:
                        sWHERE += " AND sd.data_creator";
                        break;
                    case 3:
                        sWHERE += " AND (SELECT pd.sale_charge_code FROM product_d AS pd WHERE pd.pcode = sd.pcode AND pd.ocode = m.ocode)";
                        break;
                    case 4:
                        sWHERE += " AND c.charge_code2";
                        break;
                    case 5:
                        // The checks run in a fixed order (shop order management, then CP2201,
                        // then Weblink), so the first enabled flag decides the column. For
                        // Weblink, cmbWlChargeType index 0 selects wlcharge_code1.
                        if (GVar.ConfigDB.AddonShopOrderManageYn) // 쇼핑몰 주문관리
                            sWHERE += " AND sd.shop_charge_code";
                        else if (GVar.ConfigDB.AddonCp2201Yn) // CP2201에만 사용.
                            sWHERE += " AND sd.charge_code_cp";
                        else if (GVar.ConfigDB.AddonWeblink)
                            sWHERE += " AND c.wlcharge_code" + (cmbWlChargeType.SelectedIndex + 1).ToString();
                        break;
                }

                // A multi-selection wins over a single code. It is appended directly after the
                // column, so the fragment must carry its own comparison.
                if (!string.IsNullOrEmpty(fbEmployees.ResultMutiCode))
                {
                    // 다중 담당자 조건문
                    sWHERE += fbEmployees.ResultMutiCode;
                }
                else
                {
                    // 단일 담당자 조건문
                    sWHERE += " = " + fbEmployees.Code;
                }
            }

            // 거래처 조건
            if (fbCustomers.Code != string.Empty)
                sWHERE += " AND c.code = " + fbCustomers.Code;

            // 프로젝트 조건
            if (fbProject.ResultMutiCode == "" || fbProject.ResultMutiCode == null)
            {
                // A single project code is used only when no multi-project selection exists.
                if (!fbProject.Code.Equals(string.Empty) && fbProject.Code != null)
                {
                    sWHERE += string.Format(" AND sd.gcode = {0}", fbProject.Code);
                }
            }
            else
            {
                sWHERE += string.Format(" AND sd.gcode {0}", fbProject.ResultMutiCode);
            }

            // 매출증빙 조건
            if (cmbRecvPrn2.SelectedIndex == 1)
            {
                // Index 1 keeps lines without a tax number, index 2 keeps lines that have one, and
                // index 0 adds nothing.
                sWHERE += " AND sd.taxno IS NULL";
            }
            else if (cmbRecvPrn2.SelectedIndex == 2)
            {
                sWHERE += " AND sd.taxno IS NOT NULL";
            }

            // 입금구분 조건
            if (cmbRecvPrn1.IsVisible && cmbRecvPrn1.SelectedIndex == 1)
            {
                // The receipt condition applies only while cmbRecvPrn1 is shown, so a hidden combo
                // never filters.
                sWHERE += " AND m.receipt_yn = 0";
            }
            else if (cmbRecvPrn1.IsVisible && cmbRecvPrn1.SelectedIndex == 2)
            {
                sWHERE += " AND m.receipt_yn = true";
            }

            // VAT 조건
            if (cmbProdVat.SelectedIndex > 0)
            {
                // The combo is offset by one from the stored type: index 1 gives tax_type 0, index
                // 2 gives tax_type 1.
                sWHERE += " AND sd.tax_type = " + (cmbProdVat.SelectedIndex - 1);
            }

            // 단말 권한이 있는 경우
            if (m_bViewMe)
            {
                // 관리자 또는 부서관리자가 아닌 경우 로그인 한 사용자가 작성한 자료로 검색 조건을 만든다.
                if (m_bViewAdmin == false || !GVar.LoginUser.IsAdminOrOfficeAdmin)
                {
                    // With view-own rights, the lines are limited to those created by the
                    // logged-in user, unless the admin view is on and the user is an admin or
                    // office admin.
                    sWHERE += " AND sd.data_creator = " + GVar.LoginUser.UserCode;
                }
            }

            // 상품 조건
            if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
            {
                // A positive product code filters on the exact product. Otherwise any typed text
                // is matched against the product name, with backslashes and single quotes doubled
                // so the text stays inside the literal. No wildcard is added.
                sWHERE += " AND sd.pcode = " + fbProduct.Code;
            }
            else if (fbProduct.Text != string.Empty)
            {
                sWHERE += " AND sd.pname LIKE '" + fbProduct.Text?.Replace("\\", "\\\\").Replace("'", "''") + "'";
            }

            // 상품카테고리 조건
            if (cmbProductCategory.SelectedIndex > 0)
            {
                // The trailing % makes this a prefix match, so every category code that begins
                // with the selected value is included.
                sWHERE += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
            }

            // 상품그룹 조건
            if (cmbProductGroup1.SelectedItems.Count > 0)
            {
                // GetComboBoxEditString supplies the operator and the value list for the selected
                // groups.
                sWHERE += string.Format(" AND p.prod_cate_code2 {0}",
                    FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup1, false));
            }
            if (cmbProductGroup2.SelectedItems.Count > 0)
            {
                sWHERE += string.Format(" AND p.prod_cate_code3 {0}",
                    FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup2, false));
            }

            // 제조사 조건
            if (cmbProductMaker.SelectedIndex > 0)
            {
                sWHERE += " AND p.maker_code = " + cmbProductMaker.SelectedValue?.ToString();
            }

            // 반품 조건
            if (cmbReturn.SelectedIndex == 1)
            {
                // Index 1 keeps normal lines (quantity zero or more), index 2 keeps returns
                // (negative quantity).
                sWHERE += " AND sd.qty >= 0";
            }
            else if (cmbReturn.SelectedIndex == 2)
            {
                sWHERE += " AND sd.qty < 0";
            }

            // 구분자 조건
            if (!searchManageBox.IsEmpty())
            {
                // The search box's condition is wrapped in parentheses so any OR inside it cannot
                // widen the other AND conditions.
                sWHERE += " AND (" + searchManageBox.GetSQL() + ")";
            }

            // 세금계산서 조건
            if (cmbVatYN.SelectedIndex == 1)
            {
                // Index 1 keeps lines with VAT and index 2 keeps lines with zero VAT.
                sWHERE += " AND sd.vat <> 0";
            }
            else if (cmbVatYN.SelectedIndex == 2)
            {
                sWHERE += " AND sd.vat = 0";
            }

            // 전표구분 조건
            if (cmbSlipType.SelectedIndex > 0)
            {
                // The slip type value is taken from the combo's SelectedValue, not its index.
                sWHERE += " AND sd.slip_type = " + cmbSlipType.SelectedValue?.ToString();
            }

            
            // The shop input filter applies only when a shop integration option is enabled. Index
            // 1 keeps shop_type 0 and index 2 keeps every other shop_type.
            if (GVar.ConfigDB.AddonShopManage || GVar.ConfigDB.AddonCafe24 || GVar.ConfigDB.AddonGodo5 || GVar.ConfigDB.AddonShopLinker
                || GVar.ConfigDB.AddonMjOpenMarket)
            {
                if (cmbInputTypeShop.SelectedIndex == 1)
                    sWHERE += " AND sd.shop_type = 0";
                else if (cmbInputTypeShop.SelectedIndex == 2)
                    sWHERE += " AND sd.shop_type <> 0";
            }

            // 거래처 조회
            strSQL1 = " SELECT a.cust_cate_code as group_code, a.cust_name as group_name, a.code, a.comp_alias as cust_name  ";
            // These outer columns read the aliases that the customer subquery adds under the same
            // Weblink flag, so the two blocks must change together.
            if (GVar.ConfigDB.AddonWeblink)
            {
                strSQL1 += ", a.userdefine9, a.userdefine10, a.userdefine11, a.userdefine12";
                strSQL1 += ", a.userdefine13, a.userdefine14, a.userdefine15, a.userdefine16";
                strSQL1 += ", a.wlcharge_name1, a.wlcharge_name2, a.wlcharge_name3, a.wlcharge_name4";
                strSQL1 += ", a.wlcharge_name5, a.wlcharge_name6, a.wlcharge_name7, a.wlcharge_name8";
            }

            // A constant 1 on every customer row.
            strSQL1 += ", 1 AS cnt ";
            // prev_price is the opening balance plus movement "b", with IFNULL turning a missing
            // join into 0.
            strSQL1 += ", IFNULL(a.basebaln, 0) + IFNULL(b.sumval, 0) as prev_price";
            strSQL1 += ", IFNULL(c.sumval, 0) as sale_price";
            strSQL1 += ", IFNULL(d.sumval, 0) as recv_price";
            strSQL1 += ", IFNULL(c.sumdc, 0) + IFNULL(d.sumdc, 0) as dc_price";
            strSQL1 += ", IFNULL(c.daysumval, 0) as daysale_price";
            strSQL1 += ", IFNULL(d.daysumval, 0) as dayrecv_price";
            strSQL1 += ", IFNULL(c.daysumdc, 0) + IFNULL(d.daysumdc, 0) as daydc_price";
            // The final balance is opening balance + prior movement + sales − receipts − both
            // discounts. For example, 1000 + 200 + 500 − 300 − 20 − 10 = 1370.
            strSQL1 += ", IFNULL(a.basebaln, 0) + IFNULL(b.sumval, 0) + IFNULL(c.sumval, 0) - IFNULL(d.sumval, 0) - IFNULL(c.sumdc, 0) - IFNULL(d.sumdc, 0) as bal_price";

            // Of the four parentheses, one opens the customer subquery and is closed by ") as a".
            // The other three are closed by the extra ")" after the ON clause of joins b, c and d.
            strSQL1 += " FROM (((( ";
            // The caller's base field expression is read from the begin-balance row as basebaln.
            strSQL1 += " SELECT cc.code AS cust_cate_code, cc.name AS cust_name, c.code, c.comp_alias, " + sBaseField + " as basebaln";
            if (GVar.ConfigDB.AddonWeblink)
            {
                // Each Weblink column is aliased to the name that the outer SELECT reads.
                strSQL1 += ", c.user_define9 as userdefine9, c.user_define10 as userdefine10"; 
                strSQL1 += ", c.user_define11 as userdefine11, c.user_define12 as userdefine12";
                strSQL1 += ", c.user_define13 as userdefine13, c.user_define14 as userdefine14"; 
                strSQL1 += ", c.user_define15 as userdefine15, c.user_define16 as userdefine16";
                strSQL1 += ", c.wlcharge_code1 as wlcharge_name1, c.wlcharge_code2 as wlcharge_name2";       
                strSQL1 += ", c.wlcharge_code3 as wlcharge_name3, c.wlcharge_code4 as wlcharge_name4"; 
                strSQL1 += ", c.wlcharge_code5 as wlcharge_name5, c.wlcharge_code6 as wlcharge_name6";
                strSQL1 += ", c.wlcharge_code7 as wlcharge_name7, c.wlcharge_code8 as wlcharge_name8";
            }

            // With a project selected, only customers linked to that project through
            // customer_x_constrt are kept. One more opening parenthesis is added for this extra
            // join.
            if (fbProject.Code != string.Empty)
            {
                strSQL1 += " FROM ";
                // The office director option adds a parenthesis and a join that keeps only
                // customers of sub-offices of the login user's office.
                if (GVar.ConfigDB.AddonOfficesDirector)
                    strSQL1 += " ("; // 오피스디렉터 추가
                strSQL1 += "(((customers AS c";
                strSQL1 += " INNER JOIN customer_begin_balance AS bc ON (c.code = bc.ccode))";
                strSQL1 += " INNER JOIN customer_x_constrt AS xc ON (xc.ccode = c.code AND xc.gcode = " + fbProject.Code + "))";
                if (GVar.ConfigDB.AddonOfficesDirector)
                    strSQL1 += " INNER JOIN office_x_office ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
            }
            else
            {
                strSQL1 += " FROM ";
                if (GVar.ConfigDB.AddonOfficesDirector)
                    strSQL1 += " ("; // 오피스디렉터 추가
                strSQL1 += "((customers AS c";
                strSQL1 += " INNER JOIN customer_begin_balance AS bc ON (c.code = bc.ccode))";

                if (GVar.ConfigDB.AddonOfficesDirector)
                    strSQL1 += " INNER JOIN office_x_office ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
            }

            // The category join chosen earlier closes the last open parenthesis of this FROM
            // clause.
            strSQL1 += sCustCateTable;

            // Reads the begin-balance row of the given month. Removing the dash turns yyyy-MM into
            // yyyyMM.
            strSQL1 += " WHERE bc.yyyymm = " + sLastMonth.Replace("-", "");
            strSQL1 += sWHERECust;
            // The charge condition is placed on the customer list only for user type 0, where the
            // charge belongs to the customer itself.
            if (CmbUserType.SelectedIndex == 0)   // 거래처 조건
            {
                if (!string.IsNullOrEmpty(fbEmployees.ResultMutiCode) || !string.IsNullOrEmpty(fbEmployees.Code))
                {
                    strSQL1 += " AND " + sCharge;   // 거래처
                    if (!string.IsNullOrEmpty(fbEmployees.ResultMutiCode))
                    {
                        // 다중 담당자 조건문
                        strSQL1 += fbEmployees.ResultMutiCode;
                    }
                    else
                    {
                        // 단일 담당자 조건문
                        strSQL1 += " = '" + fbEmployees.Code + "'";
                    }
                }
            }

            // The ORDER BY sits inside the derived table; the final order comes from the outer
            // ORDER BY at the end.
            strSQL1 += " ORDER BY cc.name, cc.code, c.comp_alias, c.code) as a";

            strSQL1 += " LEFT JOIN(";
            // For user type 1 with one employee, "b" is a query with WHERE 1=0 that returns no
            // rows, so every customer's prior movement becomes 0 through IFNULL.
            if (CmbUserType.SelectedIndex == 1 && fbEmployees.Code != string.Empty)   // 거래처 조건
            {
                strSQL1 += " SELECT m.ccode, SUM(sd.tot_amt) as sumval";
                strSQL1 += " FROM " + m_TableName_M + " as m";
                strSQL1 += " INNER JOIN " + m_TableName_D + " as sd ON (m.midx = sd.midx)";
                strSQL1 += " WHERE 1=0 GROUP BY m.ccode";
                strSQL1 += " ) as b ON (a.code = b.ccode))";
            }
            else
            {
                // Prior movement is the sales detail total minus the receipts over
                // sDateFrom..sDateTo. The two parts are combined with UNION ALL and summed again
                // per customer.
                strSQL1 += " SELECT a.ccode, SUM(a.sumval) as sumval FROM(";

                strSQL1 += " SELECT m.ccode, SUM(sd.tot_amt) as sumval";
                strSQL1 += " FROM ";
                if (GVar.ConfigDB.AddonOfficesDirector)
                    strSQL1 += " ("; // 오피스디렉터 추가
                strSQL1 += " (((((" + m_TableName_M + " as m";
                strSQL1 += " INNER JOIN " + m_TableName_D + " as sd ON (m.midx = sd.midx))";
                strSQL1 += " INNER JOIN customers as c ON (m.ccode = c.code))";
                strSQL1 += " INNER JOIN product_m as p on (sd.pcode = p.code))";
                strSQL1 += " INNER JOIN product_category as pc ON (p.prod_cate_code = pc.code))";
                strSQL1 += " INNER JOIN product_maker as pm ON (p.maker_code = pm.code))";
                if (GVar.ConfigDB.AddonOfficesDirector)
                    strSQL1 += " INNER JOIN office_x_office ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))"; // 오피스디렉터 추가

                // Date type 0 compares deal dates inclusively. Otherwise the creation time is
                // compared up to the last second of sDateTo (add one day, subtract one second).
                // sDateFrom is a string, so it is inserted as given.
                if (cmbDateType.SelectedIndex == 0)
                    strSQL1 += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'",
                         sDateFrom, sDateTo);
                else
                    strSQL1 += string.Format(" WHERE sd.data_created BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd HH:mm:ss}'",
                         sDateFrom, Convert.ToDateTime(sDateTo).AddDays(1).AddSeconds(-1));

                // Only this sales detail query gets the full filter with sd, p and pc conditions.
                strSQL1 += sWHERE;
                
                strSQL1 += " GROUP BY m.ccode";

                strSQL1 += " UNION ALL ";

                // Receipts enter the union negated, so amount + dc + usepoint of 100 adds −100 to
                // the customer's prior movement.
                strSQL1 += " SELECT m.ccode, SUM(m.amount + m.dc + m.usepoint)*-1 as sumval";
                strSQL1 += " FROM " + m_sTableName2 + " as m";
                strSQL1 += " INNER JOIN customers as c ON (m.ccode = c.code)";
                if (GVar.ConfigDB.AddonOfficesDirector)
                    strSQL1 += " INNER JOIN office_x_office ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")"; // 오피스디렉터 추가
                
                if (cmbDateType.SelectedIndex == 0)
                    strSQL1 += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'",
                         sDateFrom, sDateTo);
                else
                    strSQL1 += string.Format(" WHERE m.data_created BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd HH:mm:ss}'",
                         sDateFrom, Convert.ToDateTime(sDateTo).AddDays(1).AddSeconds(-1));

                // The receipt table only has the customer-level filter; the project is matched on
                // the receipt's own gcode.
                strSQL1 += sWHERECust;
                if (fbProject.Code != string.Empty)
                    strSQL1 += " AND m.gcode = " + fbProject.Code;

                strSQL1 += " GROUP BY m.ccode ) as a ";
                strSQL1 += " GROUP BY a.ccode ORDER BY ccode";

                strSQL1 += " ) as b ON (a.code = b.ccode))";
            }

            // "c" holds the period's sales and discounts. The day columns sum only lines whose
            // deal date equals the end date of dtpDate, and daysumval includes the discount.
            strSQL1 += " LEFT JOIN (";
            strSQL1 += " SELECT m.ccode, SUM(sd.tot_amt) as sumval, SUM(sd.dc) as sumdc, ";
            strSQL1 += " SUM( IF(m.dealdate = '" + dtpDate.SelectedDate2.ToString("yyyy-MM-dd") + "', sd.tot_amt + sd.dc, 0)) as daysumval, ";
            strSQL1 += " SUM( IF(m.dealdate = '" + dtpDate.SelectedDate2.ToString("yyyy-MM-dd") + "', sd.dc, 0)) as daysumdc";
            strSQL1 += " FROM ";
            if (GVar.ConfigDB.AddonOfficesDirector)
                strSQL1 += " ("; // 오피스디렉터 추가
            strSQL1 += " (((((" + m_TableName_M + " as m";
            strSQL1 += " INNER JOIN " + m_TableName_D + " as sd ON (m.midx = sd.midx))";
            strSQL1 += " INNER JOIN customers as c ON (m.ccode = c.code))";
            strSQL1 += " INNER JOIN product_m as p on (sd.pcode = p.code))";
            strSQL1 += " INNER JOIN product_category as pc ON (p.prod_cate_code = pc.code))";
            strSQL1 += " INNER JOIN product_maker as pm ON (p.maker_code = pm.code))";
            if (GVar.ConfigDB.AddonOfficesDirector)
                strSQL1 += " INNER JOIN office_x_office ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))"; // 오피스디렉터 추가
            
            // The report period comes from the picker text, with the same rule as above for the
            // end of the day.
            if (cmbDateType.SelectedIndex == 0)
                strSQL1 += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'",
                     dtpDate.Text1, dtpDate.Text2);
            else
                strSQL1 += string.Format(" WHERE sd.data_created BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd HH:mm:ss}'",
                    dtpDate.Text1, Convert.ToDateTime(dtpDate.Text2).AddDays(1).AddSeconds(-1));

            // The full sales detail filter applies here too, so "c" and "b" are filtered the same
            // way.
            strSQL1 += sWHERE;
            
            strSQL1 += " GROUP BY m.ccode ORDER BY m.ccode";
            strSQL1 += " ) as c ON (a.code = c.ccode))";

            // "d" holds the period's receipts: amount plus usepoint as the received value, dc as
            // discount, plus day totals for the end date.
            strSQL1 += " LEFT JOIN (";
            strSQL1 += " SELECT m.ccode, SUM(m.amount + m.usepoint) AS sumval, SUM(m.dc) AS sumdc, ";
            strSQL1 += " SUM( IF(m.dealdate = '" + dtpDate.SelectedDate2.ToString("yyyy-MM-dd") + "', m.amount + m.usepoint, 0)) AS daysumval, ";
            strSQL1 += " SUM( IF(m.dealdate = '" + dtpDate.SelectedDate2.ToString("yyyy-MM-dd") + "', m.dc, 0)) AS daysumdc";

            strSQL1 += " FROM " + m_sTableName2 + " as m";
            strSQL1 += " INNER JOIN customers as c ON (m.ccode = c.code)";
            if (GVar.ConfigDB.AddonOfficesDirector)
                strSQL1 += " INNER JOIN office_x_office ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")"; // 오피스디렉터 추가
            
            if (cmbDateType.SelectedIndex == 0)
                strSQL1 += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'",
                    dtpDate.Text1, dtpDate.Text2);
            else
                strSQL1 += string.Format(" WHERE m.data_created BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd HH:mm:ss}'",
                     dtpDate.Text1, Convert.ToDateTime(dtpDate.Text2).AddDays(1).AddSeconds(-1));

            // As with the prior receipts, only the customer filter and the receipt's own project
            // code apply.
            strSQL1 += sWHERECust;
            if (fbProject.Code != string.Empty)
                strSQL1 += " AND m.gcode = " + fbProject.Code;

            strSQL1 += " GROUP BY m.ccode ORDER BY m.ccode";
            strSQL1 += " ) as d ON (a.code = d.ccode))";

            // 전체 포함
            if (chkIncludeZero.IsChecked == false)
                // 잔액이 있는 것만
                strSQL1 += " WHERE IFNULL(a.basebaln, 0) + IFNULL(b.sumval, 0) + IFNULL(c.sumval, 0) - IFNULL(d.sumval, 0) - IFNULL(c.sumdc, 0) - IFNULL(d.sumdc, 0) <> 0 ";
        
            // Index 0 sorts by category name first; any other index sorts by category code first.
            if (cmbOrderBy7.SelectedIndex == 0)
                strSQL1 += " ORDER BY a.cust_name, a.comp_alias, a.cust_cate_code";
            else
                strSQL1 += " ORDER BY a.cust_cate_code, a.cust_name, a.comp_alias";

            // Returns only the SQL text; running it is up to the caller.
            return strSQL1;
        }
    }
}
