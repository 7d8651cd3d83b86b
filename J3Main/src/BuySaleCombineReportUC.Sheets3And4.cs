/*
 * Builds and runs the SQL behind two per-customer purchase and sales summaries and a third,
 * filtered sheet, all from the same filter controls on the form. Refresh_Sheet3_2 nets each
 * customer's opening balance from the previous month against purchases, sales, payments and
 * receipts in the period, and stores the result in m_dtTable3_2. Refresh_Sheet3_3 only returns its
 * SQL text, with the four kinds of amount kept in separate columns and receipts split into cash
 * and card. RefreshSheet4 builds a WHERE clause from the same controls and hands it to
 * Refresh_Sheet4_1, then binds m_dtTable4 to dataGrid4. All three read the filters live from the
 * controls, so they must run on the UI thread after the user has set them.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// BuySaleCombineReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BuySaleCombineReportUC : MdiChildCommon
    {
        /// <summary>
        /// Builds one query with five UNION ALL parts (opening balance, purchases, sales, payments,
        /// receipts) and sums them per customer in an outer GROUP BY, so buy_balance and
        /// sale_balance are running balances. _sWHERE must begin with " WHERE" because every later
        /// condition is appended with " AND". _sDateFrom and _sDateTo are strings, so they reach
        /// the SQL exactly as given and must already be in a form the database compares as dates.
        /// _sLastMonth picks the customer_begin_balance row.
        /// </summary>
        private void Refresh_Sheet3_2(string _sWHERE, string _sDateTo, string _sDateFrom, string _sLastMonth)
        {
            //고객별
            string sSQL = string.Empty;
            // Holds one "(" for each product-category filter in use, so that the parentheses
            // balance the ")" that closes each optional INNER JOIN added further down.
            string sCOMMAND = string.Empty;
            // With the category and both group filters set, sCOMMAND becomes "(((", which is
            // prefixed to the FROM clause together with the fixed opening parentheses.
            if (cmbProductCategory.SelectedIndex > 0)
            {
                sCOMMAND += "(";
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sCOMMAND += "(";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sCOMMAND += "(";
            }
            //잔액에 매출/매입/수금/지급 금액 전체 집계
            sSQL = " SELECT a.code, SUM(a.buy_balance) as buy_balance, SUM(a.sale_balance) as sale_balance, a.comp_name, a.comp_alias, a.comp_sn FROM (";
            //전월누적잔액
            if (GVar.ConfigDB.AddonProjectManage && fbProject.Code != string.Empty)
            {
                // When a project is selected the opening balance is left out, because it isn't
                // kept per project. The expression yields a numeric zero so that the column keeps
                // the same numeric type as the other union parts.
                sSQL += " SELECT c.code, '0' + 0.0 as buy_balance, '0' + 0.0 as sale_balance, c.comp_name, c.comp_alias, c.comp_sn";
            }
            else
            {
                sSQL += " SELECT c.code, b.begin_arrear as buy_balance, b.begin_recvbl as sale_balance, c.comp_name, c.comp_alias , c.comp_sn";
            }
            sSQL += " FROM customers as c";
            sSQL += " INNER JOIN customer_begin_balance as b on (c.code = b.ccode)";
            // The dashes are removed so that a month passed as "YYYY-MM" compares as the number
            // YYYYMM held in yyyymm.
            sSQL += " WHERE b.yyyymm = " + _sLastMonth.Replace("-", "");
            //거래처 선택 시..
            if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
            {
                if (fbCustomersBuy.Code != string.Empty)
                {
                    sSQL += " AND c.code = " + int.Parse(fbCustomersBuy.Code);
                }
            }
            else
            {
                sSQL += string.Format(" AND c.code {0}", fbCustomersBuy.ResultMutiCode);
            }
            // The office, business-type, category and hidden filters apply only when no customer
            // has been picked. A picked customer is therefore shown even if it belongs to another
            // office or category.
            if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
            {
                if (fbCustomersBuy.Code == string.Empty)
                {
                    sSQL += " AND c.ocode = " + GVar.LoginUser.OfficeCode;
                    if (checkbox1.IsChecked == true)
                    {
                        sSQL += " AND c.biztype = " + 2;
                    }
                    if (cmbCustomerCategory.SelectedIndex > 0)
                    {
                        sSQL += " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue;
                    }
                    if (cmbCustomerCategory2.SelectedIndex > 0)
                    {
                        sSQL += " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue;
                    }
                    if (cmbCustomerCategory3.SelectedIndex > 0)
                    {
                        sSQL += " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue;
                    }
                    // The stored setting is read with bool.Parse, so any value other than a
                    // case-insensitive "true" or "false" throws a FormatException, and the query
                    // is then never run.
                    if (bool.Parse(m_cfgForm.GetValue("매입매출집계_관리안함업체제외", "false")))
                    {
                        sSQL += " AND c.hidden = 0";
                    }
                }
            }

            #region SetSearchWhereTotalCustomer
            // These access restrictions and the customer filters above apply only to the
            // opening-balance part. The four transaction parts are limited only through _sWHERE
            // and the filters repeated in each part.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (!GVar.Auth.IsEnabledTotalCustomerYn)
                {
                    sSQL += string.Format(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
                }
            }
            else
            {
                if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false, true))
                {
                    // The two charge-code conditions are wrapped in parentheses so that the OR
                    // stays inside the AND chain and cannot widen the whole WHERE clause.
                    sSQL += string.Format(" AND (c.charge_code = {0}", GVar.LoginUser.UserCode);
                    sSQL += string.Format(" OR c.charge_code2 = {0})", GVar.LoginUser.UserCode);
                }
            }
            #endregion SetSearchWhereTotalCustomer

            // UNION ALL is needed here. A plain UNION would merge identical rows from different
            // parts, for example two equal amounts for one customer, and the outer SUM would lose
            // one of them.
            sSQL += " UNION ALL";
            //매입 집계
            sSQL += " SELECT s.ccode as code";
            // tot_amt includes VAT. When the box is unchecked, VAT is taken off each line, so a
            // line with tot_amt 11000 and vat 1000 adds 10000.
            if (chkVatInclude2.IsChecked == true)
            {
                sSQL += ", SUM(d.tot_amt) as buy_balance";
            }
            else
            {
                sSQL += ", SUM(d.tot_amt - d.vat) as buy_balance";
            }
            sSQL += ", 0 as sale_balance, c.comp_name, c.comp_alias";
            sSQL += ", c.comp_sn ";
            // When this branch is taken, product_m is joined as p, which the p.code, p.name and
            // category filters below depend on. Three fixed "(" match the three ")" closing the
            // joins on buy_d, customers and product_m.
            if (fbProduct.Code != "" || fbProduct.ResultMutiCode != "" || fbProduct.ResultMutiCode != null || cmbProductCategory.SelectedIndex != 0
                || cmbProductGroup1.SelectedIndex > 0 || cmbProductGroup2.SelectedIndex > 0)
            {
                sSQL += " FROM " + sCOMMAND + "(((buy_m as s";
                sSQL += " INNER JOIN buy_d as d on (s.midx = d.midx))";
                sSQL += " INNER JOIN customers as c on (s.ccode = c.code))";
                sSQL += " INNER JOIN product_m as p on (d.pcode = p.code))";
            }
            else
            {
                sSQL += " FROM " + sCOMMAND + "((buy_m as s";
                sSQL += " INNER JOIN buy_d as d on (s.midx = d.midx))";
                sSQL += " INNER JOIN customers as c on (s.ccode = c.code))";
            }
            // Each optional category join closes one of the parentheses opened through sCOMMAND.
            // The joins are INNER, so products without a matching category row drop out of the
            // totals.
            if (cmbProductCategory.SelectedIndex > 0)
            {
                sSQL += " INNER JOIN product_category as pc1 on (p.prod_cate_code = pc1.code))";
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sSQL += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code))";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sSQL += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code))";
            }
            // The caller's WHERE is shared by every transaction part, so it may only use the
            // aliases all of them share: s for the header or payment row and c for customers.
            sSQL += _sWHERE;
            sSQL += string.Format(" AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", _sDateFrom, _sDateTo);
            // CmbUserType chooses whose person in charge is filtered. Index 0 uses the customer's
            // charge_code; any other index uses the charge_code on the purchase detail line.
            if (fbEmployees.Code != string.Empty)
            {
                if (CmbUserType.SelectedIndex == 0)
                {
                    sSQL += " AND c.charge_code = " + int.Parse(fbEmployees.Code);
                }
                else
                {
                    sSQL += " AND d.charge_code = " + int.Parse(fbEmployees.Code);
                }
            }
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                // A single product code is parsed with int.Parse, so a non-numeric code throws
                // here. A code of 0 or below adds no filter at all.
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    sSQL += " AND p.code = " + int.Parse(fbProduct.Code);
                }
            }
            else
            {
                sSQL += string.Format(" AND p.code {0}", fbProduct.ResultMutiCode);
            }
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code == string.Empty)
                {
                    if (fbProduct.Text != string.Empty)
                    {
                        // Backslashes and quotes are escaped so the text stays inside the SQL
                        // literal. No wildcards are added, so the name must match exactly unless
                        // the user types % or _ themselves.
                        sSQL += " AND p.name LIKE '" + (fbProduct.Text ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''") + "'";
                    }
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        // The main category matches on a prefix of pc1.code2, so choosing a parent
                        // value also takes in every code that starts with it. This applies only
                        // when no product is given.
                        sSQL += " AND pc1.code2 LIKE '" + cmbProductCategory.SelectedValue + "%'";
                    }
                }
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sSQL += " AND pc2.code = " + cmbProductGroup1.SelectedValue;
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sSQL += " AND pc3.code = " + cmbProductGroup2.SelectedValue;
            }
            if (GVar.ConfigDB.AddonProjectManage && fbProject.Code != string.Empty)
            {
                // A project filter keeps purchase lines whose gcode equals the project code.
                // Together with the zero opening balance above, the result then covers only that
                // project's activity in the period.
                sSQL += " AND d.gcode = " + int.Parse(fbProject.Code);
            }
            // comp_name, comp_alias and comp_sn are in the GROUP BY because they are selected
            // without being aggregated. They come from the customer joined on s.ccode, so they add
            // no extra groups.
            sSQL += " GROUP BY s.ccode, c.comp_name, c.comp_alias";
            sSQL += ", c.comp_sn ";

            sSQL += " UNION ALL";
            //매출 집계
            sSQL += " SELECT s.ccode as code, 0 as buy_balance";
            if (chkVatInclude2.IsChecked == true)
            {
                sSQL += ", SUM(d.tot_amt) as sale_balance";
            }
            else
            {
                sSQL += ", SUM(d.tot_amt - d.vat) as sale_balance";
            }
            sSQL += ", c.comp_name, c.comp_alias";
            sSQL += ", c.comp_sn ";
            // The product, category, employee and project filters must match those of the purchase
            // part, so that both sides of a customer's balance are measured over the same set of
            // lines.
            if (fbProduct.Code != "" || fbProduct.ResultMutiCode != "" || fbProduct.ResultMutiCode != null
                || cmbProductCategory.SelectedIndex > 0 || cmbProductGroup1.SelectedIndex > 0 || cmbProductGroup2.SelectedIndex > 0)
            {
                sSQL += " FROM " + sCOMMAND + "(((sale_m as s";
                sSQL += " INNER JOIN sale_d as d on (s.midx = d.midx))";
                sSQL += " INNER JOIN customers as c on (s.ccode = c.code))";
                sSQL += " INNER JOIN product_m as p on (d.pcode = p.code))";
            }
            else
            {
                sSQL += " FROM " + sCOMMAND + "((sale_m as s";
                sSQL += " INNER JOIN sale_d as d on (s.midx = d.midx))";
                sSQL += " INNER JOIN customers as c on (s.ccode = c.code))";
            }
            if (cmbProductCategory.SelectedIndex > 0)
            {
                sSQL += " INNER JOIN product_category as pc1 on (p.prod_cate_code = pc1.code))";
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sSQL += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code))";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sSQL += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code))";
            }
            sSQL += _sWHERE;
            sSQL += string.Format(" AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", _sDateFrom, _sDateTo);
            // Sales detail lines carry their own charge_code, so index 1 and above of CmbUserType
            // filter on the person recorded on each line.
            if (fbEmployees.Code != string.Empty)
            {
                if (CmbUserType.SelectedIndex == 0)
                {
                    sSQL += " AND c.charge_code = " + int.Parse(fbEmployees.Code);
                }
                else
                {
                    sSQL += " AND d.charge_code = " + int.Parse(fbEmployees.Code);
                }
            }
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    sSQL += " AND p.code = " + int.Parse(fbProduct.Code);
                }
            }
            else
            {
                sSQL += string.Format(" AND p.code {0}", fbProduct.ResultMutiCode);
            }
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code == string.Empty)
                {
                    if (fbProduct.Text != string.Empty)
                    {
                        sSQL += " AND p.name LIKE '" + (fbProduct.Text ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''") + "'";
                    }
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        sSQL += " AND pc1.code2 LIKE '" + cmbProductCategory.SelectedValue + "%'";
                    }
                }
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sSQL += " AND pc2.code = " + cmbProductGroup1.SelectedValue;
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sSQL += " AND pc3.code = " + cmbProductGroup2.SelectedValue;
            }
            if (GVar.ConfigDB.AddonProjectManage && fbProject.Code != string.Empty)
            {
                sSQL += " AND d.gcode = " + int.Parse(fbProject.Code);
            }
            sSQL += " GROUP BY s.ccode, c.comp_name, c.comp_alias";
            sSQL += ", c.comp_sn ";

            sSQL += " UNION ALL";
            //지급 집계
            sSQL += " SELECT s.ccode as code, SUM(s.amount + s.dc + s.usepoint) * -1 as buy_balance, 0 as sale_balance, c.comp_name, c.comp_alias";
            sSQL += ", c.comp_sn ";
            // Payments are not joined to products, so the product and category filters don't
            // reduce them. Only the employee, project and _sWHERE conditions apply.
            sSQL += " FROM payment as s";
            sSQL += " INNER JOIN customers as c on (s.ccode = c.code)";
            sSQL += _sWHERE;
            sSQL += string.Format(" AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", _sDateFrom, _sDateTo);
            if (fbEmployees.Code != string.Empty)
            {
                if (CmbUserType.SelectedIndex == 0)
                {
                    sSQL += " AND c.charge_code = " + int.Parse(fbEmployees.Code);
                }
                else
                {
                    // Payment rows have no detail table, so the non-customer charge filter uses
                    // the charge_code on the payment row itself.
                    sSQL += " AND s.charge_code = " + int.Parse(fbEmployees.Code);
                }
            }
            if (GVar.ConfigDB.AddonProjectManage && fbProject.Code != string.Empty)
            {
                sSQL += " AND s.gcode = " + int.Parse(fbProject.Code);
            }
            sSQL += " GROUP BY s.ccode, c.comp_name, c.comp_alias";
            sSQL += ", c.comp_sn ";

            sSQL += " UNION ALL";
            //수금 집계
            sSQL += " SELECT s.ccode as code, 0 as buy_balance, SUM(s.amount + s.dc + s.usepoint) * -1 as sale_balance, c.comp_name, c.comp_alias";
            sSQL += ", c.comp_sn ";
            sSQL += " FROM receive as s";
            sSQL += " INNER JOIN customers as c on (s.ccode = c.code)";
            sSQL += _sWHERE;
            sSQL += string.Format(" AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", _sDateFrom, _sDateTo);
            if (fbEmployees.Code != string.Empty)
            {
                if (CmbUserType.SelectedIndex == 0)
                {
                    sSQL += " AND c.charge_code = " + int.Parse(fbEmployees.Code);
                }
                else
                {
                    sSQL += " AND s.charge_code = " + int.Parse(fbEmployees.Code);
                }
            }
            if (GVar.ConfigDB.AddonProjectManage && fbProject.Code != string.Empty)
            {
                sSQL += " AND s.gcode = " + int.Parse(fbProject.Code);
            }
            sSQL += " GROUP BY s.ccode, c.comp_name, c.comp_alias";
            sSQL += ", c.comp_sn ";
            sSQL += " ORDER BY code";
            // The outer query adds up every part's row per customer. A customer appears if it has
            // an opening-balance row for the previous month or any transaction in the period. For
            // example, an opening receivable of 5000, sales of 3000 and receipts of 2000 give a
            // sale_balance of 6000.
            sSQL += ") as a GROUP BY a.code, a.comp_name, a.comp_alias";
            sSQL += ", a.comp_sn ";

            // Index 0 sorts by customer code. Any other index sorts by name and alias, with the
            // code breaking ties.
            if (cmbOrderBY.SelectedIndex == 0)
            {
                sSQL += " ORDER BY code";
            }
            else
            {
                sSQL += " ORDER BY comp_name, comp_alias, code";
            }

            try
            {
                // The second argument to GetDataTable is passed as true. If the query fails, the
                // error goes to GMod.ExceptionCommon and m_dtTable3_2 keeps whatever it held
                // before.
                m_dtTable3_2 = GVar.Db.GetDataTable(sSQL, true);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true);
            }
        }

        /// <summary>
        /// Builds and returns the SQL for one row per customer with separate purchase, payment,
        /// sale and receipt totals, plus receipts split by deal type; it does not run the query.
        /// Unlike Refresh_Sheet3_2, the amounts stay positive, and the date range comes from
        /// dtpDate rather than from parameters.
        /// </summary>
        private string Refresh_Sheet3_3(string _sWHERE)
        {
            string sSQL = string.Empty;
            // As in Refresh_Sheet3_2, one "(" is added for each category filter in use, to balance
            // the ")" closing each optional category join.
            string sCOMMAND = string.Empty;
            if (cmbProductCategory.SelectedIndex > 0)
            {
                sCOMMAND += "(";
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sCOMMAND += "(";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sCOMMAND += "(";
            }
            // IFNULL turns a sum that came out NULL into 0, so each customer row has numbers in
            // all columns. type is blank in the outer row because the parts, each tagged with its
            // own label, are merged into one row per customer.
            sSQL = " SELECT a.ccode, IFNULL(SUM(a.buy_price), 0) as buy_price, IFNULL(SUM(a.pay_price), 0) as pay_price";
            sSQL += ", IFNULL(SUM(a.sale_price), 0) as sale_price, IFNULL(SUM(a.recv_price), 0) as recv_price, '' as type, IFNULL(SUM(a.recv_cash), 0) AS recv_cash, IFNULL(SUM(a.recv_card), 0) AS recv_card FROM (";
            sSQL += " SELECT s.ccode";
            if (chkVatInclude2.IsChecked == true)
            {
                sSQL += ", SUM(d.tot_amt) as buy_price";
            }
            else
            {
                sSQL += ", SUM(d.tot_amt - d.vat) as buy_price";
            }
            sSQL += ", 0 as pay_price, 0 as sale_price, 0 as recv_price, '매입' as type";
            sSQL += ", 0 AS recv_cash, 0 AS recv_card";

            // Here product_m is always joined, so purchase lines whose product has no product_m
            // row are never counted, even when no product filter is set.
            sSQL += " FROM " + sCOMMAND + "(((buy_m as s";
            sSQL += " INNER JOIN buy_d as d on (s.midx = d.midx))";
            sSQL += " INNER JOIN customers as c on (s.ccode = c.code))";
            sSQL += " INNER JOIN product_m as p on (d.pcode = p.code))";
            if (cmbProductCategory.SelectedIndex > 0)
            {
                sSQL += " INNER JOIN product_category as pc1 on (p.prod_cate_code = pc1.code))";
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sSQL += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code))";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sSQL += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code))";
            }
            sSQL += _sWHERE;
            // dtpDate.Text1 and Text2 are strings, so they are inserted as they stand and must
            // already be dates the database can compare.
            sSQL += string.Format(" AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    sSQL += " AND p.code = " + int.Parse(fbProduct.Code);
                }
            }
            else
            {
                sSQL += string.Format(" AND p.code {0}", fbProduct.ResultMutiCode);
            }
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code == string.Empty)
                {
                    if (fbProduct.Text != string.Empty)
                    {
                        sSQL += " AND p.name LIKE '" + (fbProduct.Text ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''") + "'";
                    }
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        sSQL += " AND pc1.code2 LIKE '" + cmbProductCategory.SelectedValue + "%'";
                    }
                }
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sSQL += " AND pc2.code = " + cmbProductGroup1.SelectedValue;
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sSQL += " AND pc3.code = " + cmbProductGroup2.SelectedValue;
            }
            if (fbEmployees.Code != string.Empty)
            {
                if (CmbUserType.SelectedIndex == 0)
                {
                    sSQL += " AND c.charge_code = " + int.Parse(fbEmployees.Code);
                }
                else
                {
                    sSQL += " AND d.charge_code = " + int.Parse(fbEmployees.Code);
                }
            }
            if (GVar.ConfigDB.AddonProjectManage && fbProject.Code != string.Empty)
            {
                sSQL += " AND d.gcode = " + int.Parse(fbProject.Code);
            }
            sSQL += " GROUP BY s.ccode";

            sSQL += " UNION ALL";
            // Payments are summed with their sign unchanged into pay_price. They are not joined to
            // products, so product and category filters don't narrow them.
            sSQL += " SELECT s.ccode, 0 AS buy_price, SUM(s.amount + s.dc + s.usepoint) as pay_price, 0 as sale_price, 0 as recv_price, '지급' as type";
            sSQL += ", 0 AS recv_cash, 0 AS recv_card";
            sSQL += " FROM payment as s";
            sSQL += " INNER JOIN customers as c ON (c.code = s.ccode)";
            sSQL += _sWHERE;
            sSQL += string.Format(" AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            if (fbEmployees.Code != string.Empty)
            {
                if (CmbUserType.SelectedIndex == 0)
                {
                    sSQL += " AND c.charge_code = " + int.Parse(fbEmployees.Code);
                }
                else
                {
                    sSQL += " AND s.charge_code = " + int.Parse(fbEmployees.Code);
                }
            }
            if (GVar.ConfigDB.AddonProjectManage && fbProject.Code != string.Empty)
            {
                sSQL += " AND s.gcode = " + int.Parse(fbProject.Code);
            }
            sSQL += " GROUP BY s.ccode";

            sSQL += " UNION ALL";
            // The sale part uses the same joins and filters as the purchase part, so sales and
            // purchases for a customer are narrowed by the same product conditions.
            sSQL += " SELECT s.ccode, 0 as buy_price, 0 as pay_price";
            if (chkVatInclude2.IsChecked == true)
            {
                sSQL += ", SUM(d.tot_amt) as sale_price";
            }
            else
            {
                sSQL += ", SUM(d.tot_amt - d.vat) as sale_price";
            }
            sSQL += ", 0 as recv_price, '매출' as type";
            sSQL += ", 0 AS recv_cash, 0 AS recv_card";
            sSQL += " FROM " + sCOMMAND + "(((sale_m as s";
            sSQL += " INNER JOIN sale_d as d on (s.midx = d.midx))";
            sSQL += " INNER JOIN customers as c on (s.ccode = c.code))";
            sSQL += " INNER JOIN product_m as p on (d.pcode = p.code))";
            if (cmbProductCategory.SelectedIndex > 0)
            {
                sSQL += " INNER JOIN product_category as pc1 on (p.prod_cate_code = pc1.code))";
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sSQL += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code))";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sSQL += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code))";
            }
            sSQL += _sWHERE;
            sSQL += string.Format(" AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    sSQL += " AND p.code = " + int.Parse(fbProduct.Code);
                }
            }
            else
            {
                sSQL += string.Format(" AND p.code {0}", fbProduct.ResultMutiCode);
            }
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code == string.Empty)
                {
                    if (fbProduct.Text != string.Empty)
                    {
                        sSQL += " AND p.name LIKE '" + (fbProduct.Text ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''") + "'";
                    }
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        sSQL += " AND pc1.code2 LIKE '" + cmbProductCategory.SelectedValue + "%'";
                    }
                }
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sSQL += " AND pc2.code = " + cmbProductGroup1.SelectedValue;
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sSQL += " AND pc3.code = " + cmbProductGroup2.SelectedValue;
            }
            if (fbEmployees.Code != string.Empty)
            {
                if (CmbUserType.SelectedIndex == 0)
                {
                    sSQL += " AND c.charge_code = " + int.Parse(fbEmployees.Code);
                }
                else
                {
                    sSQL += " AND d.charge_code = " + int.Parse(fbEmployees.Code);
                }
            }
            if (GVar.ConfigDB.AddonProjectManage && fbProject.Code != string.Empty)
            {
                sSQL += " AND d.gcode = " + int.Parse(fbProject.Code);
            }
            sSQL += " GROUP BY s.ccode";

            sSQL += " UNION ALL";
            // Receipts are first read row by row in an inner query, so each receipt can be put
            // into the cash or card column before it is summed per customer.
            sSQL += " SELECT a.ccode, 0 as buy_price, 0 as pay_price, 0 as sale_price, SUM(a.recv_price) as recv_price, '수금' as type";
            sSQL += ", SUM(a.recv_cash) AS recv_cash, SUM(a.recv_card) AS recv_card";
            sSQL += " FROM (";
            sSQL += " SELECT s.ccode, 0 AS buy_price, 0 AS pay_price, 0 AS sale_price, (s.amount + s.dc + s.usepoint) AS recv_price, '수금' AS TYPE";
            // Deal type 0 counts as cash and 1 as card. Any other type adds only to recv_price.
            // For example, receipts of 5000 (type 0), 3000 (type 1) and 2000 (type 2) give a
            // recv_price of 10000, recv_cash of 5000 and recv_card of 3000.
            sSQL += ", IF(s.dealtype = 0, (s.amount + s.dc + s.usepoint), 0) AS recv_cash, IF(s.dealtype = 1, (s.amount + s.dc + s.usepoint), 0) AS recv_card";
            sSQL += " FROM receive as s";
            sSQL += " INNER JOIN customers as c ON (c.code = s.ccode)";
            sSQL += _sWHERE;
            sSQL += string.Format(" AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            if (fbEmployees.Code != string.Empty)
            {
                if (CmbUserType.SelectedIndex == 0)
                {
                    sSQL += " AND c.charge_code = " + int.Parse(fbEmployees.Code);
                }
                else
                {
                    sSQL += " AND s.charge_code = " + int.Parse(fbEmployees.Code);
                }
            }
            if (GVar.ConfigDB.AddonProjectManage && fbProject.Code != string.Empty)
            {
                sSQL += " AND s.gcode = " + int.Parse(fbProject.Code);
            }
            // The inner receipt query needs its own alias. It reuses "a", which is allowed because
            // it sits inside the union and not at the level of the outer "a".
            sSQL += " ) AS a";
            sSQL += " GROUP BY a.ccode";
            // The outer GROUP BY folds the four tagged rows of a customer into one row. A customer
            // with only payments still shows, with zeros in the other columns.
            sSQL += " ) AS a";
            sSQL += " GROUP BY a.ccode";
            sSQL += " ORDER BY ccode";
            return sSQL;
        }

        /// <summary>
        /// Clears the grid, builds the shared WHERE clause for sheet 4 from the filter controls,
        /// lets Refresh_Sheet4_1 run it, then binds the result.
        /// </summary>
        private void RefreshSheet4(bool isSkipMsgBox = false)
        {
            // The grid and table are cleared first. If nothing new is loaded, the previous result
            // is not left on screen, and the null check below can tell that nothing was loaded.
            dataGrid4.ItemsSource = null;
            m_dtTable4 = null;

            this.Cursor = System.Windows.Input.Cursors.Wait;

            string sSQL = string.Empty;
            // The setting is compared as a string with true.ToString(), so only a stored "True" in
            // that exact case shows shared customers (custshare) from other offices. Any other
            // value limits the rows to the login office.
            sSQL += ((m_cfgForm.GetValue("매입매출집계_공유거래처타사업장내역보기", false.ToString()) == true.ToString()) ? " WHERE (c.ocode = " + GVar.LoginUser.OfficeCode + " OR c.custshare = true)" : " WHERE c.ocode = " + GVar.LoginUser.OfficeCode);

            #region SetSearchWhereTotalCustomer
            // A multi-code selection takes the place of the single customer code and is appended
            // right after "c.code", so it must supply its own operator.
            if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
            {
                if (fbCustomersBuy.Code != string.Empty)
                {
                    sSQL += " AND c.code = " + int.Parse(fbCustomersBuy.Code);
                }
            }
            else
            {
                sSQL += string.Format(" AND c.code {0}", fbCustomersBuy.ResultMutiCode);
            }
            // The office is already limited in the leading WHERE, so only the business-type,
            // category and hidden filters depend on no customer being picked here.
            if (fbCustomersBuy.Code == string.Empty)
            {
                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                {
                    if (checkbox1.IsChecked == true)
                    {
                        sSQL += " AND c.biztype = " + 2;
                    }
                    if (cmbCustomerCategory.SelectedIndex > 0)
                    {
                        sSQL += " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue;
                    }
                    if (cmbCustomerCategory2.SelectedIndex > 0)
                    {
                        sSQL += " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue;
                    }
                    if (cmbCustomerCategory3.SelectedIndex > 0)
                    {
                        sSQL += " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue;
                    }
                    if (bool.Parse(m_cfgForm.GetValue("매입매출집계_관리안함업체제외", "false")))
                    {
                        sSQL += " AND c.hidden = 0";
                    }
                }
            }
            // Access restrictions are the same as in Refresh_Sheet3_2. Users without the wider
            // permission see only customers they are in charge of.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (!GVar.Auth.IsEnabledTotalCustomerYn)
                {
                    sSQL += string.Format(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
                }
            }
            else
            {
                if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE, false, true))
                {
                    sSQL += string.Format(" AND (c.charge_code = {0}", GVar.LoginUser.UserCode);
                    sSQL += string.Format(" OR c.charge_code2 = {0})", GVar.LoginUser.UserCode);
                }
            }
            #endregion SetSearchWhereTotalCustomer

            // From here on the clause refers to s, d, p, pc1, pc2 and pc3, so the query it is
            // joined to must define all of those aliases, with d as a detail table carrying
            // charge_code, gcode and scode.
            sSQL += string.Format(" AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            if (fbEmployees.Code != string.Empty)
            {
                if (CmbUserType.SelectedIndex == 0)
                {
                    sSQL += " AND c.charge_code = " + int.Parse(fbEmployees.Code);
                }
                else
                {
                    sSQL += " AND d.charge_code = " + int.Parse(fbEmployees.Code);
                }
            }
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    sSQL += " AND p.code = " + int.Parse(fbProduct.Code);
                }
            }
            else
            {
                sSQL += string.Format(" AND p.code {0}", fbProduct.ResultMutiCode);
            }
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code == string.Empty)
                {
                    if (fbProduct.Text != string.Empty)
                    {
                        sSQL += " AND p.name LIKE '" + (fbProduct.Text ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''") + "'";
                    }
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        sSQL += " AND pc1.code2 LIKE '" + cmbProductCategory.SelectedValue + "%'";
                    }
                }
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sSQL += " AND pc2.code = " + cmbProductGroup1.SelectedValue;
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sSQL += " AND pc3.code = " + cmbProductGroup2.SelectedValue;
            }
            if (GVar.ConfigDB.AddonProjectManage && fbProject.Code != string.Empty)
            {
                sSQL += " AND d.gcode = " + int.Parse(fbProject.Code);
            }
            // The storehouse filter exists only on this sheet and restricts detail lines by
            // d.scode. Index 0 adds no filter.
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                sSQL += " AND d.scode = " + cmbStoreHouses.SelectedValue;
            }
            // Only m_dtTable4 is read after this call. It was set to null above, so if it is still
            // null, nothing was loaded and the method returns without a message.
            Refresh_Sheet4_1(sSQL);
            this.Cursor = System.Windows.Input.Cursors.Arrow;

            if (m_dtTable4 == null)
                return;

            // With zero rows the grid stays empty (it was cleared above) and the no-rows message
            // is shown. Otherwise the table is bound and the success message is shown.
            if (m_dtTable4.Rows.Count == 0)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, false, 1000);
            }
            else
            {
                dataGrid4.ItemsSource = m_dtTable4;

                if (m_dtTable4.Rows.Count > 0)
                {
                    FloatMsg.Show(J3Main.Properties.Resources.MSG_VIEW_SUCC, false, 1000);
                }
            }
        }
    }
}
