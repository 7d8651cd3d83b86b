/*
 * Builds MySQL query text for a per-customer sales report from the form's filter controls, and
 * handles several of the form's control events. GetSQL1 starts from each customer's beginning
 * balance and left-joins three grouped subqueries: earlier movement, sales in the period and
 * receipts in the period. From these it works out a running balance. GetSQL2 returns plain grouped
 * sales totals per customer group and customer. In GetSQL1 the caller's condition text is spliced
 * after an existing WHERE condition, so it must be empty or start with AND. The checkbox and combo
 * handlers save their state to m_cfgForm and then rerun the report by clicking btnQuery.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using J3Main.Modules;

namespace J3Main.ZALRORIA
{
    public partial class JegoTypeReportUC : MdiChildCommon
    {
        /// <summary>
        /// sBaseField is a SQL expression for the beginning-balance column, and sCharge is the
        /// column compared to the chosen employee for the customer list. sLastMonth picks the
        /// customer_begin_balance month. sDateFrom and sDateTo bound the earlier-movement subquery
        /// b, while subqueries c and d use the dtpDate range instead.
        /// </summary>
        private string GetSQL1(string sBaseField, string sCharge, string sLastMonth, string sDateTo, string sDateFrom, string _sWHERE)
        {
            string strSQL = string.Empty;
            // Keeps the caller's condition unchanged for the customer list and the receipt
            // subqueries. Those queries do not join sale-detail or product tables, so the sd, p
            // and pc filters added to strWHERE below would not resolve there.
            string strSQLtemp = _sWHERE;
            // Collects every filter for the sales subqueries, which join the sale detail, product,
            // category and maker tables these filters reference.
            string strWHERE = _sWHERE;
            string strFrom = string.Empty;
     
            if (fbEmployees.Code != string.Empty)
            {
                // CmbUserType chooses which employee column the selected employee code is matched
                // against.
                switch (CmbUserType.SelectedIndex)
                {
                    case 0:
                        strWHERE += " AND c.charge_code = " + fbEmployees.Code;
                        break;
                    case 1:
                        strWHERE += " AND sd.charge_code = " + fbEmployees.Code;
                        break;
                    case 2:
                        strWHERE += " AND sd.data_creator = " + fbEmployees.Code;
                        break;
                    case 3:
                        strWHERE += " AND pd.sale_charge_code = " + fbEmployees.Code;
                        break;
                    case 4:
                        strWHERE += " AND c.charge_code2 = " + fbEmployees.Code;
                        break;
                    case 5:
                        // Index 5 checks the shop-order addon before the Cp2201 addon; with
                        // neither enabled, no employee filter is added.
                        if (GVar.ConfigDB.AddonShopOrderManageYn)
                            strWHERE += " AND sd.shop_charge_code = " + fbEmployees.Code;
                        else if (GVar.ConfigDB.AddonCp2201Yn)
                            strWHERE += " AND sd.charge_code_cp = " + fbEmployees.Code;
                        break;
                }
            }
            if (fbCustomers.Code != string.Empty)
            {
                strWHERE += " AND c.code = " + fbCustomers.Code;
            }
            // 프로젝트
            if ((fbProject.ResultMutiCode == "") || (fbProject.ResultMutiCode == null))
            {
                if (!(fbProject.Code.Equals(string.Empty) || fbProject.Code == null))
                {
                    strWHERE += string.Format(" AND sd.gcode = {0}", fbProject.Code);
                }
            }
            else
            {
                // Only the column name is written here, so ResultMutiCode has to carry its own
                // operator and values.
                strWHERE += string.Format(" AND sd.gcode {0}", fbProject.ResultMutiCode);              
            }
            // 증빙구분 처리
            if (cmbRecvPrn2.SelectedIndex == 1)
                strWHERE += " AND sd.taxno IS NULL";
            else if (cmbRecvPrn2.SelectedIndex == 2)
                strWHERE += " AND sd.taxno IS NOT NULL";

            // 영수증출력완료처리
            if (cmbRecvPrn1.IsVisible)
            {
                // The receipt-printed filter applies only while that combo is shown on the form.
                if (cmbRecvPrn1.SelectedIndex == 1)
                    strWHERE += " AND m.receipt_yn = 0";
                else if (cmbRecvPrn1.SelectedIndex == 2)
                    strWHERE += " AND m.receipt_yn = true";
            }

            // 부가세유형 처리
            if (cmbProdVat.SelectedIndex > 0)
            {
                // Index 0 means no filter, so index 1 selects tax_type 0 and index 2 selects
                // tax_type 1.
                strWHERE += " AND sd.tax_type = " + (cmbProdVat.SelectedIndex - 1);
            }
            // Limits rows to the logged-in user's own entries unless admin viewing is allowed and
            // the user is an admin or office admin.
            if (m_bViewMe && !( m_bViewAdmin && (GVar.LoginUser.IsAdminOrOfficeAdmin)))
            {
                strWHERE += " AND sd.data_creator = " + GVar.LoginUser.UserCode;
            }
            
            // int.Parse throws on a non-numeric code. A code of zero or less falls through to
            // matching by product name.
            if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
            {
                strWHERE += " AND sd.pcode = " + fbProduct.Code;
            }
            else if (fbProduct.Text != string.Empty)
            {
                // Backslashes and single quotes are doubled so the name stays inside the quoted
                // literal. No wildcards are added, so this is an exact match unless the typed text
                // contains % or _.
                strWHERE += " AND sd.pname LIKE '" + fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";
            }

            if (cmbProductCategory.SelectedIndex > 0)
            {
                // Trailing % turns this into a prefix match, so subcategories whose code2 begins
                // with the selected code also match.
                strWHERE += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue + "%'";
            }

            if (cmbProductGroup1.SelectedItems.Count > 0)
            {
                // GetComboBoxEditString supplies both the operator and the value list for the
                // selected items.
                strWHERE += string.Format(" AND p.prod_cate_code2 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup1));
            }

            if (cmbProductGroup2.SelectedItems.Count > 0)
            {
                strWHERE += string.Format(" AND p.prod_cate_code3 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup2));
            }

            if (cmbProductMaker.SelectedIndex > 0)
            {
                strWHERE += " AND p.maker_code = " + cmbProductMaker.SelectedValue;
            }

            // Index 1 keeps normal sales rows (quantity zero or more), and index 2 keeps only
            // returns (negative quantity).
            if (cmbReturn.SelectedIndex == 1)
            {
                strWHERE += " AND sd.qty >= 0";
            }
            else if (cmbReturn.SelectedIndex == 2)
            {
                strWHERE += " AND sd.qty < 0";
            }

            if (!searchManageBox.IsEmpty())
            {
                // The parentheses keep any OR inside the search box's condition from escaping the
                // surrounding AND chain.
                strWHERE += " AND (" + searchManageBox.GetSQL() + ")";
            }

            if (cmbVatYN.SelectedIndex == 1)
            {
                strWHERE += " AND sd.vat <> 0";
            }
            else if (cmbVatYN.SelectedIndex == 2)
            {
                strWHERE += " AND sd.vat = 0";
            }

            if (cmbSlipType.SelectedIndex > 0)
            {
                strWHERE += " AND sd.slip_type = " + cmbSlipType.SelectedValue;
            }

            // The shop-input filter is considered only when one of the shop addons is enabled;
            // otherwise cmbInputTypeShop is ignored.
            if ((GVar.ConfigDB.AddonShopManage || GVar.ConfigDB.AddonCafe24 || GVar.ConfigDB.AddonGodo5 || GVar.ConfigDB.AddonShopLinker || GVar.ConfigDB.AddonMjOpenMarket))
            {
                if (cmbInputTypeShop.SelectedIndex == 1)
                {
                    strWHERE += " AND sd.shop_type = 0";
                }
                else if (cmbInputTypeShop.SelectedIndex == 2)
                {
                    strWHERE += " AND sd.shop_type <> 0";
                }
            }
            // Outer select: one row per customer from derived table a. cnt is a constant 1 so grid
            // summaries can count customers.
            strSQL = " SELECT a.cust_cate_code as group_code, a.cust_name as group_name, a.code, a.comp_alias as cust_name  ";
            strSQL += ", 1 AS cnt ";
            strSQL += ", IFNULL(a.basebaln, 0) + IFNULL(b.sumval, 0) as prev_price";
            strSQL += ", IFNULL(c.sumval, 0) as sale_price";
            strSQL += ", IFNULL(d.sumval, 0) as recv_price";
            strSQL += ", IFNULL(c.sumdc, 0) + IFNULL(d.sumdc, 0) as dc_price";
            strSQL += ", IFNULL(c.daysumval, 0) as daysale_price";
            strSQL += ", IFNULL(d.daysumval, 0) as dayrecv_price";
            strSQL += ", IFNULL(c.daysumdc, 0) + IFNULL(d.daysumdc, 0) as daydc_price";
            // Example: basebaln 1000, b 200, sales 500, receipts 300, sales discount 20, receipt
            // discount 10 gives prev_price 1200 and bal_price 1200 + 500 − 300 − 20 − 10 = 1370.
            // IFNULL turns a customer missing from any subquery into zeros.
            strSQL += ", IFNULL(a.basebaln, 0) + IFNULL(b.sumval, 0) + IFNULL(c.sumval, 0) - IFNULL(d.sumval, 0) - IFNULL(c.sumdc, 0) - IFNULL(d.sumdc, 0) as bal_price";
            strSQL += " FROM (((( ";
            // Derived table a lists customers with their beginning balance; every later subquery
            // is left-joined to it by customer code.
            strSQL += " SELECT cc.code AS cust_cate_code, cc.name AS cust_name, c.code, c.comp_alias, " + sBaseField + " as basebaln";
            // With a project chosen, customer_x_constrt narrows the customer list to customers
            // linked to that project.
            if (fbProject.Code != string.Empty)
            {
                strSQL += " FROM ";
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    strSQL += " (";
                }
                strSQL += "(((customers AS c";
                strSQL += " INNER JOIN customer_begin_balance AS bc ON (c.code = bc.ccode))";
                strSQL += " INNER JOIN customer_x_constrt AS xc ON (xc.ccode = c.code AND xc.gcode = " + fbProject.Code + "))";
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    strSQL += " INNER JOIN office_x_office ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                }
            } else
            {
                strSQL += " FROM ";
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    strSQL += " (";
                }
                strSQL += "((customers AS c";
                strSQL += " INNER JOIN customer_begin_balance AS bc ON (c.code = bc.ccode))";
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    strSQL += " INNER JOIN office_x_office ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                }
            }
            strSQL += strFrom;
            // Dashes are stripped so a "yyyy-MM" month becomes the yyyymm form stored in
            // customer_begin_balance.
            strSQL += " WHERE bc.yyyymm = " + sLastMonth.Replace("-", "");
            // The unfiltered condition is used here so customers with no matching sales are still
            // listed with their balances.
            strSQL += strSQLtemp;
            if (CmbUserType.SelectedIndex == 0 && fbEmployees.Code != string.Empty)
            {
                // For the customer-employee type, the customer list is also narrowed by the
                // caller's sCharge column.
                strSQL += " AND " + sCharge + " = '" + fbEmployees.Code + "'";
            }
            // This ordering sits inside the derived table; the order of the final result is set at
            // the end of the method.
            strSQL += " ORDER BY cc.name, cc.code, c.comp_alias, c.code) as a";
            strSQL += " LEFT JOIN(";
            // For the sale-detail employee type, b is built with WHERE 1=0 and returns no rows, so
            // prev_price falls back to basebaln alone.
            if (CmbUserType.SelectedIndex == 1 && fbEmployees.Code != string.Empty)
            {
                strSQL += " SELECT m.ccode, SUM(sd.tot_amt) as sumval";
                strSQL += " FROM " + m_TableName_M + " as m";
                strSQL += " INNER JOIN " + m_TableName_D + " as sd ON (m.midx = sd.midx)";
                strSQL += " WHERE 1=0 GROUP BY m.ccode";
                strSQL += " ) as b ON (a.code = b.ccode))";
            }
            else
            {
                // b adds up the sales and the negated receipts for each customer in the sDateFrom
                // to sDateTo range, then regroups the UNION ALL rows into one sum per customer.
                strSQL += " SELECT a.ccode, SUM(a.sumval) as sumval FROM(";
                strSQL += " SELECT m.ccode, SUM(sd.tot_amt) as sumval";
                strSQL += " FROM ";
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    strSQL += " (";
                }
                strSQL += " (((((" + m_TableName_M + " as m";
                strSQL += " INNER JOIN " + m_TableName_D + " as sd ON (m.midx = sd.midx))";
                strSQL += " INNER JOIN customers as c ON (m.ccode = c.code))";
                strSQL += " INNER JOIN product_m as p on (sd.pcode = p.code))";
                strSQL += " INNER JOIN product_category as pc ON (p.prod_cate_code = pc.code))";
                strSQL += " INNER JOIN product_maker as pm ON (p.maker_code = pm.code))";
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    strSQL += " INNER JOIN office_x_office ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                }
                // Date type 0 filters on deal date; any other type filters on the creation
                // timestamp. sDateFrom and sDateTo are strings, so the date format is not applied
                // and the text goes in as given.
                if (cmbDateType.SelectedIndex == 0)
                    strSQL += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
                else
                    strSQL += string.Format(" WHERE sd.data_created BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd hh:mm:ss}'", sDateFrom, Convert.ToDateTime(sDateTo).AddDays(1).AddSeconds(-1));
                // Sales in b use the fully filtered condition, so earlier movement follows the
                // same product and employee filters as the period sales.
                strSQL += strWHERE;
                strSQL += " GROUP BY m.ccode";
                strSQL += " UNION ALL ";
                // Receipts are negated so the sums net out. Example: sales 500 and a receipt of
                // amount 250, dc 30 and usepoint 20 give 500 − 300 = 200 for b.
                strSQL += " SELECT m.ccode, SUM(m.amount + m.dc + m.usepoint)*-1 as sumval";
                strSQL += " FROM " + m_sTableName2 + " as m";
                strSQL += " INNER JOIN customers as c ON (m.ccode = c.code)";
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    strSQL += " INNER JOIN office_x_office ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
                }
                if (cmbDateType.SelectedIndex == 0)
                    strSQL += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
                else
                    strSQL += string.Format(" WHERE m.data_created BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd hh:mm:ss}'", sDateFrom, Convert.ToDateTime(sDateTo).AddDays(1).AddSeconds(-1));
                // Receipts get only the caller's condition and the project code, because the
                // sale-detail filters cannot apply to the receipt table.
                strSQL += _sWHERE;
                if (fbProject.Code != string.Empty)
                {
                    strSQL += " AND m.gcode = " + fbProject.Code;
                }
                strSQL += " GROUP BY m.ccode ) as a ";
                strSQL += " GROUP BY a.ccode ORDER BY ccode";
                strSQL += " ) as b ON (a.code = b.ccode))";
            }
            // c holds period sales per customer in the dtpDate range: total amount, total
            // discount, and the same two sums limited to the range's end date.
            strSQL += " LEFT JOIN (";
            strSQL += " SELECT m.ccode, SUM(sd.tot_amt) as sumval, SUM(sd.dc) as sumdc, ";
            // The day columns count only rows whose deal date equals dtpDate's second date, giving
            // that day's figures next to the period totals.
            strSQL += " SUM( IF(m.dealdate = '" + dtpDate.SelectedDate2.ToString("yyyy-MM-dd") + "', sd.tot_amt + sd.dc, 0)) as daysumval, ";
            strSQL += " SUM( IF(m.dealdate = '" + dtpDate.SelectedDate2.ToString("yyyy-MM-dd") + "', sd.dc, 0)) as daysumdc";
            strSQL += " FROM ";
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                strSQL += " (";
            }
            strSQL += " (((((" + m_TableName_M + " as m";
            strSQL += " INNER JOIN " + m_TableName_D + " as sd ON (m.midx = sd.midx))";
            strSQL += " INNER JOIN customers as c ON (m.ccode = c.code))";
            strSQL += " INNER JOIN product_m as p on (sd.pcode = p.code))";
            strSQL += " INNER JOIN product_category as pc ON (p.prod_cate_code = pc.code))";
            strSQL += " INNER JOIN product_maker as pm ON (p.maker_code = pm.code))";
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                strSQL += " INNER JOIN office_x_office ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
            }
            if (cmbDateType.SelectedIndex == 0)
                strSQL += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            else
                strSQL += string.Format(" WHERE sd.data_created BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd hh:mm:ss}'", dtpDate.Text1, Convert.ToDateTime(dtpDate.Text2).AddDays(1).AddSeconds(-1));
            strSQL += strWHERE;
            strSQL += " GROUP BY m.ccode ORDER BY m.ccode";
            strSQL += " ) as c ON (a.code = c.ccode))";
            strSQL += " LEFT JOIN (";
            // d holds period receipts per customer: amount plus used points as the received value,
            // and dc as the discount, with matching day columns.
            strSQL += " SELECT m.ccode, SUM(m.amount + m.usepoint) AS sumval, SUM(m.dc) AS sumdc, ";
            strSQL += " SUM( IF(m.dealdate = '" + dtpDate.SelectedDate2.ToString("yyyy-MM-dd") + "', m.amount + m.usepoint, 0)) AS daysumval, ";
            strSQL += " SUM( IF(m.dealdate = '" + dtpDate.SelectedDate2.ToString("yyyy-MM-dd") + "', m.dc, 0)) AS daysumdc";
            strSQL += " FROM " + m_sTableName2 + " as m";
            strSQL += " INNER JOIN customers as c ON (m.ccode = c.code)";
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                strSQL += " INNER JOIN office_x_office ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
            }
            if (cmbDateType.SelectedIndex == 0)
                strSQL += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            else
                strSQL += string.Format(" WHERE m.data_created BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd hh:mm:ss}'", dtpDate.Text1, Convert.ToDateTime(dtpDate.Text2).AddDays(1).AddSeconds(-1));
            // Receipts again use the unfiltered caller condition plus the project code.
            strSQL += strSQLtemp;
            if (fbProject.Code != string.Empty)
            {
                strSQL += " AND m.gcode = " + fbProject.Code;
            }
            strSQL += " GROUP BY m.ccode ORDER BY m.ccode";
            strSQL += " ) as d ON (a.code = d.ccode))";

            // cmbOrderBy7 index 0 sorts by group name first; any other index sorts by group code
            // first.
            if (cmbOrderBy7.SelectedIndex == 0)
                strSQL += " ORDER BY a.cust_name, a.comp_alias, a.cust_cate_code";
            else
                strSQL += " ORDER BY a.cust_cate_code, a.cust_name, a.comp_alias";

            return strSQL;
        }

        /// <summary>
        /// Returns sales totals grouped by customer group and customer from sale_m and sale_d,
        /// without balances or receipts. It applies most of the same filters as GetSQL1 directly to
        /// a single query.
        /// </summary>
        private string GetSQL2(string _sWHERE, string sCharge)
        {
            string strSQL = string.Empty;
            string strFrom = string.Empty;

            strSQL = " SELECT cc.code as group_code, cc.name as group_name, m.ccode, c.comp_alias as cust_name, ";
            strSQL += " SUM(sd.tot_amt) as sale_price, SUM(sd.dc) as dc_price, ";
            strSQL += " SUM( IF(m.dealdate = '" + dtpDate.SelectedDate2.ToString("yyyy-MM-dd") + "', sd.tot_amt, 0)) as daysale_price, ";
            strSQL += " SUM( IF(m.dealdate = '" + dtpDate.SelectedDate2.ToString("yyyy-MM-dd") + "', sd.dc, 0)) as daydc_price ";
            // cnt is 0 here, unlike the 1 that GetSQL1 returns.
            strSQL += ", 0 as cnt";
            strSQL += " FROM ";
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                strSQL += " (";
            }

            strSQL += " ((((((sale_m as m";
            strSQL += " INNER JOIN sale_d as sd ON (m.midx = sd.midx))";
            strSQL += " INNER JOIN customers as c ON (c.code = m.ccode))";
            strSQL += strFrom;

            strSQL += " INNER JOIN product_m as p ON (sd.pcode = p.code))";
            strSQL += " INNER JOIN product_category as pc ON (p.prod_cate_code = pc.code))";
            strSQL += " INNER JOIN product_maker as pm ON (p.maker_code = pm.code))";
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                strSQL += " INNER JOIN office_x_office ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
            }
            // Only the deal-date type adds a date range in this query.
            if (cmbDateType.SelectedIndex == 0)
                strSQL += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            strSQL += _sWHERE;
            if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
            {
                strSQL += " AND sd.pcode = " + fbProduct.Code;
            }
            else if (fbProduct.Text != string.Empty)
            {
                strSQL += " AND sd.pname LIKE '" + fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";
            }

            if (cmbProductCategory.SelectedIndex > 0)
            {
                strSQL += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue + "%'";
            }

            if (cmbProductGroup1.SelectedItems.Count > 0)
            {
                strSQL += string.Format(" AND p.prod_cate_code2 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup1));
            }

            if (cmbProductGroup2.SelectedItems.Count > 0)
            {
                strSQL += string.Format(" AND p.prod_cate_code3 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup2));
            }

            if (cmbProductMaker.SelectedIndex > 0)
            {
                strSQL += " AND p.maker_code = " + cmbProductMaker.SelectedValue;
            }

            if (fbEmployees.Code != string.Empty)
            {
                switch (CmbUserType.SelectedIndex)
                {
                    case 0:
                        strSQL += " AND c.charge_code = " + fbEmployees.Code;
                        break;
                    case 1:
                        strSQL += " AND sd.charge_code = " + fbEmployees.Code;
                        break;
                    case 2:
                        strSQL += " AND sd.data_creator = " + fbEmployees.Code;
                        break;
                    case 3:
                        strSQL += " AND pd.sale_charge_code = " + fbEmployees.Code;
                        break;
                    case 4:
                        strSQL += " AND c.charge_code2 = " + fbEmployees.Code;
                        break;
                    case 5:
                        if (GVar.ConfigDB.AddonShopOrderManageYn)
                            strSQL += " AND sd.shop_charge_code = " + fbEmployees.Code;
                        else if(GVar.ConfigDB.AddonCp2201Yn)
                            strSQL += " AND sd.charge_code_cp = " + fbEmployees.Code;
                        break;
                }
            }

            if (cmbReturn.SelectedIndex == 1)
            {
                strSQL += " AND sd.qty >= 0";
            }
            else if (cmbReturn.SelectedIndex == 2)
            {
                strSQL += " AND sd.qty < 0";
            }

            if (cmbSlipType.SelectedIndex > 0)
            {
                strSQL += " AND sd.slip_type = " + cmbSlipType.SelectedValue;
            }

            if (!searchManageBox.IsEmpty())
            {
                strSQL += " AND (" + searchManageBox.GetSQL() + ")";
            }

            //조건>>
            if (fbCustomers.Code != string.Empty)
            {
                strSQL += " AND c.code = " + fbCustomers.Code;
            }

            // 프로젝트
            if (fbProject.Code != string.Empty)
            {
                strSQL += " AND sd.gcode = " + fbProject.Code;
            }

            // 증빙구분 처리
            if (cmbRecvPrn2.SelectedIndex == 1)
                strSQL += " AND sd.taxno IS NULL";
            else if (cmbRecvPrn2.SelectedIndex == 2)
                strSQL += " AND sd.taxno IS NOT NULL";

            // 영수증출력완료처리
            if (cmbRecvPrn1.IsVisible)
            {
                if (cmbRecvPrn1.SelectedIndex == 1)
                    strSQL += " AND m.receipt_yn = 0";
                else if (cmbRecvPrn1.SelectedIndex == 2)
                    strSQL += " AND m.receipt_yn = 1";
            }

            // 부가세유형 처리
            if (cmbProdVat.SelectedIndex > 0)
            {
                strSQL += " AND sd.tax_type = " + (cmbProdVat.SelectedIndex - 1);
            }
            if (cmbVatYN.SelectedIndex == 1)
            {
                strSQL += " AND sd.vat <> 0";
            }
            else if (cmbVatYN.SelectedIndex == 2)
            {
                strSQL += " AND sd.vat = 0";
            }
            
            // The storehouse filter appears only in this query, not in GetSQL1.
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                strSQL += " AND sd.scode = " + cmbStoreHouses.SelectedValue;
            }

            if (m_bViewMe && !(m_bViewAdmin && (GVar.LoginUser.IsAdminOrOfficeAdmin)))
            {
                strSQL += " AND sd.data_creator = " + GVar.LoginUser.UserCode;
            }

            if ((GVar.ConfigDB.AddonShopManage || GVar.ConfigDB.AddonCafe24 || GVar.ConfigDB.AddonGodo5 || GVar.ConfigDB.AddonShopLinker || GVar.ConfigDB.AddonMjOpenMarket))
            {
                if (cmbInputTypeShop.SelectedIndex == 1)
                {
                    strSQL += " AND sd.shop_type = 0";
                }
                else if (cmbInputTypeShop.SelectedIndex == 2)
                {
                    strSQL += " AND sd.shop_type <> 0";
                }
            }
            // Grouping covers every non-aggregate column in the select list, so there is one row
            // per customer within each group.
            strSQL += " GROUP BY cc.code, cc.name, m.ccode, c.comp_alias";
            if (cmbOrderBy7.SelectedIndex == 0)
                strSQL += " ORDER BY cc.name, c.comp_alias, cc.code , m.ccode";
            else
                strSQL += " ORDER BY cc.code, m.ccode, cc.name, c.comp_alias ";

            return strSQL;
        }

        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
        }
        private void cmbVatYN_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns when nothing was deselected, as on the first selection, so nothing is saved
            // or queried then.
            if (e.RemovedItems.Count == 0)
                return;
            // Saves the selected index under this form's config key so the choice persists.
            m_cfgForm.SetValue("유형별매출현황_부가세구분", this.cmbVatYN.SelectedIndex.ToString());
            // Reruns the query only once the combos have finished loading, which avoids queries
            // during setup.
            if (m_isLoadCombo == true)
                ControlsUtil.PerformClick(btnQuery);
        }

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // The options window receives the same m_cfgForm object this form reads its settings
            // from.
            BuySaleTypeOptionWindow window = new BuySaleTypeOptionWindow(this.m_cfgForm);
            window.Owner = Window.GetWindow(this);
            // ShowDialog blocks until the window closes, so InitFormConfig runs after any options
            // have been changed.
            window.ShowDialog();
            InitFormConfig();
        }

        private void InitFormConfig()
        {
        }

        private void chkAllProduct_Click(object sender, RoutedEventArgs e)
        {
        }

        private void cmbDateType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Maps the employee type to a column name. Indexes 0 and 1 both give charge_code, index 5
        /// depends only on the Cp2201 addon, and any other index gives data_creator.
        /// </summary>
        private string GetCmbUserTypeCode()
        {
            string param = string.Empty;
            if (CmbUserType.SelectedIndex == 0)
            {
                param = "charge_code";
            }
            else if (CmbUserType.SelectedIndex == 1)
            {
                param = "charge_code";
            }
            else if (CmbUserType.SelectedIndex == 2)
            {
                param = "data_creator";
            }
            else if (CmbUserType.SelectedIndex == 3)
            {
                param = "sale_charge_code";
            }
            else if (CmbUserType.SelectedIndex == 4)
            {
                param = "charge_code2";
            }
            else if (CmbUserType.SelectedIndex == 5)
            {
                if (GVar.ConfigDB.AddonCp2201Yn)
                    param = "charge_code_cp";
                else
                    param = "data_creator";
            }
            else
            {
                param = "data_creator";
            }
            return param;
        }

        private void chkBoxManualYn_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so the stored value is "True" or "False", or an empty
            // string when the state is indeterminate.
            m_cfgForm.SetValue("유형별매출현황_박스수동계산", this.chkBoxManualYn.IsChecked.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }

        private void chkSubTotalHide4_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("유형별매출현황_담당별업체집계소계생략", this.chkSubTotalHide4.IsChecked.ToString());
            // Saves the subtotal-hiding choice and requeries so the grid reflects it.
            ControlsUtil.PerformClick(btnQuery);
        }

        private void UpdateDataGrid4SumType()
        {

        }

        /// <summary>
        /// Converts between the integer color column and the unbound color_display column, in both
        /// directions.
        /// </summary>
        private void dataGrid1_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            // Rows with no color value are skipped for both reading and writing.
            if (e.GetListSourceFieldValue("color") == null || e.GetListSourceFieldValue("color").ToString() == string.Empty)
                return;

            if (e.Column.FieldName == "color_display")
            {
                if (e.IsGetData)
                {
                    // The bytes follow the machine's byte order. On little-endian hardware,
                    // 0x11223344 becomes 44, 33, 22, 11, so A = 0x44, R = 0x33, G = 0x22 and B =
                    // 0x11.
                    byte[] colorArray = BitConverter.GetBytes(int.Parse(e.GetListSourceFieldValue("color").ToString()));
                    Color color = new Color();
                    color.A = colorArray[0];
                    color.R = colorArray[1];
                    color.G = colorArray[2];
                    color.B = colorArray[3];
                    e.Value = color;
                }
                else
                {
                    // On a write, the edited value goes back to the color column of the matching
                    // row, found through its list index.
                    this.dataGrid1.SetCellValue(dataGrid1.GetRowHandleByListIndex(e.ListSourceRowIndex), "color", e.Value);
                }
            }
        }

        private void chkShowHiddinStoreHouseYn_click(object sender, RoutedEventArgs e)
        {
            // Saves the hidden-storehouse choice and requeries.
            m_cfgForm.SetValue("유형별매출현황_숨김창고조회안함", this.chkShowHiddinStoreHouseYn.IsChecked.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }

        private void chkStockHide_Click(object sender, RoutedEventArgs e)
        {
            // Saves the stock-column choice and requeries.
            m_cfgForm.SetValue("유형별매출현황_상품별재고조회", this.chkStockHide.IsChecked.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }
    }
}
