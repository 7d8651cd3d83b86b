/*
 * Builds and runs the SQL behind the first sheet of a purchase and sales combined report, using
 * the filter controls on the form. Refresh_Sheet1_2 computes one net balance per customer. It
 * takes the opening balance and adds purchases, sales, payments and receipts within a date range,
 * then sums them per customer and stores the table in m_dtTable1_2. Refresh_Sheet1_3 does not run
 * anything: it returns a purchase-plus-sale line-detail query for the caller to execute. Both
 * methods add the caller's _sWHERE text right after the FROM clause, so every later " AND" filter
 * depends on it starting with a WHERE clause.
 */
#region Folder "2. Report(보고서)

using MjLib;
using MjLib.DB;
using MjWpfForms;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

#endregion

namespace J3Main
{
    public partial class BuySaleCombineReportUC : MdiChildCommon
    {
        /// <summary>
        /// Computes a signed balance per customer through a UNION ALL of five branches inside an
        /// outer SUM. Opening receivable minus arrear counts as positive, purchase totals as
        /// negative, sale totals as positive, payment sums as positive and receive sums as
        /// negative. For example, an opening 100,000, purchase 30,000, sale 50,000, payment 10,000
        /// and receive 20,000 give 100,000 - 30,000 + 50,000 + 10,000 - 20,000 = 110,000.
        /// _sLastMonth picks the opening-balance month, and _sDateFrom/_sDateTo bound dealdate in
        /// the other four branches.
        /// </summary>
        private void Refresh_Sheet1_2(string _sWHERE, string _sDateTo, string _sDateFrom, string _sLastMonth)
        {
            // The query text is built by string concatenation in branch order, so each appended
            // fragment depends on the ones before it being in place.
            string q = string.Empty;
            // Holds one "(" for each optional join that will be added to the purchase and sale
            // branches, because each such join closes with ")". For example, with a product
            // category and group 1 selected and no project addon, join is "((". The FROM then
            // opens five parentheses, and the three fixed joins plus two category joins close
            // five.
            string join = string.Empty;

            if (cmbProductCategory.SelectedIndex > 0)
                join += "(";

            if (cmbProductGroup1.SelectedIndex > 0)
                join += "(";

            if (cmbProductGroup2.SelectedIndex > 0)
                join += "(";

            // The project join also ends with ")", so it needs its own opening parenthesis here.
            // The payment and receive branches do not use this prefix, and their project join has
            // no closing parenthesis.
            if (GVar.ConfigDB.AddonProjectManage)
                join += "(";


            // The outer SELECT wraps every branch as derived table a, and the closing GROUP BY
            // further down collapses the branch rows into one row per customer.
            q = " SELECT a.code, SUM(a.sumtot) as sumtot, a.comp_name, a.comp_alias  FROM (";

            //전전월 매출채권
            if (GVar.ConfigDB.AddonProjectManage && fbProject.Code != string.Empty)
                q += " SELECT c.code, '0' + 0.0 as sumtot, c.comp_name, c.comp_alias";
            else
                q += " SELECT c.code, b.begin_recvbl - b.begin_arrear as sumtot, c.comp_name, c.comp_alias";
            q += " FROM customers as c";
            q += " INNER JOIN customer_begin_balance as b on (c.code = b.ccode)";
            // A "yyyy-MM" month string loses its dash and is parsed as a six-digit yyyyMM integer
            // to match b.yyyymm. int.Parse throws on any other shape.
            q += " WHERE b.yyyymm = " + int.Parse(_sLastMonth.Replace("-", ""));

            // A multi-selection takes precedence over a single customer code. With neither set, no
            // customer restriction comes from this block.
            if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
            {
                if (fbCustomersBuy.Code != string.Empty)
                    q += " AND c.code = " + int.Parse(fbCustomersBuy.Code);
            }
            else
            {
                // ResultMutiCode is appended right after "c.code ", so it must hold the rest of
                // the comparison itself.
                q += string.Format(" AND c.code {0}", fbCustomersBuy.ResultMutiCode);
            }

            // The office, business type, category and hidden-customer filters apply only when no
            // customer is picked at all. A chosen customer bypasses them.
            if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
            {
                if (fbCustomersBuy.Code == string.Empty)
                {
                    // Limits opening balances to customers of the logged-in user's office.
                    q += " AND c.ocode = " + GVar.LoginUser.OfficeCode;
                    if (checkbox1.IsChecked == true)
                        q += " AND c.biztype = " + ((int)BizMode.BOTH).ToString();

                    if (cmbCustomerCategory.SelectedIndex > 0)
                        q += " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue?.ToString();

                    if (cmbCustomerCategory2.SelectedIndex > 0)
                        q += " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue?.ToString();

                    if(cmbCustomerCategory3.SelectedIndex > 0)
                        q += " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue?.ToString();

                    // When the form setting read through m_cfgForm is true, customers flagged
                    // hidden are left out. A setting value that bool.Parse cannot read throws
                    // here.
                    if (bool.Parse(m_cfgForm.GetValue("매입매출집계_관리안함업체제외", "false")))
                        q += " AND c.hidden = 0";
                }
            }

            // Only the opening-balance branch gets these permission filters in this method. The
            // other branches are limited by whatever _sWHERE carries.
            if (GVar.ConfigDB.AddonMarsaYn)
            { // 마사지원.
              // 보유거래처 전체보기.
                if (GVar.Auth.IsEnabledTotalCustomerYn == false)
                    q += string.Format(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
            }
            else if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", DbObject.AuthorityType.VIEW_OR_USE, false))
            {
                // Users without the other-customer view permission see only customers where they
                // are the first or the second person in charge. The parentheses keep the OR from
                // escaping the surrounding AND chain.
                q += string.Format(" AND (c.charge_code = {0}", GVar.LoginUser.UserCode);
                q += string.Format(" OR c.charge_code2 = {0})", GVar.LoginUser.UserCode);
            }

            // Opening balances have no line-level person in charge, so the employee filter applies
            // here only when CmbUserType selects the customer's charge (index 0).
            if (fbEmployees.Code != string.Empty && CmbUserType.SelectedIndex == 0)
                q += " AND c.charge_code = " + int.Parse(fbEmployees.Code);

            q += " UNION ALL";
            //기초잔액(매입)
            q += " SELECT a.ccode as code";
            // Only for one specific database user can the VAT checkbox switch purchase totals to
            // net of VAT (tot_amt - vat). Every other user always gets tot_amt.
            if (GVar.Db.DbUser == "velvonia")
            {
                if (chkVatInclude0.IsChecked == true)
                    q += ", SUM(b.tot_amt) * -1 as sumtot";
                else
                    q += ", SUM(b.tot_amt - b.vat) * -1 as sumtot";
            }
            else
                q += ", SUM(b.tot_amt) * -1 as sumtot";

            q += ", c.comp_name, c.comp_alias";

            // When this condition holds, product_m joins as p so the product code, name and
            // category filters below can refer to it. Otherwise only the three fixed tables are
            // joined.
            if (fbProduct.Code != "" || fbProduct.ResultMutiCode != "" || fbProduct.ResultMutiCode != null ||
                 cmbProductCategory.SelectedIndex != 0 || cmbProductGroup1.SelectedIndex > 0 || cmbProductGroup2.SelectedIndex > 0)
            {
                // The join prefix is placed before the three fixed parentheses, so the optional
                // joins appended next can each close one level.
                q += " FROM " + join + "(((buy_m as a";
                q += " INNER JOIN buy_d as b on (a.midx = b.midx))";
                q += " INNER JOIN customers as c on (a.ccode = c.code))";
                q += " INNER JOIN product_m as p on (b.pcode = p.code))";
            }
            else
            {
                q += " FROM " + join + "((buy_m as a";
                q += " INNER JOIN buy_d as b on (a.midx = b.midx))";
                q += " INNER JOIN customers as c on (a.ccode = c.code))";
            }

            // The category joins depend on alias p, so they only work when the product join above
            // was included.
            if (cmbProductCategory.SelectedIndex > 0)
                q += " INNER JOIN product_category as pc1 on (p.prod_cate_code = pc1.code))";

            if (cmbProductGroup1.SelectedIndex > 0)
                q += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code))";

            if (cmbProductGroup2.SelectedIndex > 0)
                q += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code))";

            if (GVar.ConfigDB.AddonProjectManage)
                q += " INNER JOIN constrt AS ct on (b.gcode = ct.code))";

            // _sWHERE is appended after the last join and before the date filter, so it must start
            // with WHERE for the following AND clauses to parse.
            q += _sWHERE;

            // The date strings are parsed with Convert.ToDateTime and formatted back as yyyy-MM-dd
            // literals, so any form that method accepts works. An unparsable string throws before
            // the query runs.
            q += string.Format(" AND a.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", Convert.ToDateTime(_sDateFrom), Convert.ToDateTime(_sDateTo));

            // Index 0 of CmbUserType filters by the customer's person in charge, and any other
            // index filters by the detail line's charge_code.
            if (fbEmployees.Code != string.Empty)
            {
                if (CmbUserType.SelectedIndex == 0)
                    q += " AND c.charge_code = " + int.Parse(fbEmployees.Code);
                else
                    q += " AND b.charge_code = " + int.Parse(fbEmployees.Code);
            }


            // A single product code filters only when it parses to a positive number. A
            // multi-selection is appended as a comparison tail, as for customers.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    q += " AND p.code = " + int.Parse(fbProduct.Code);
            }
            else
            {
                q += string.Format(" AND p.code {0}", fbProduct.ResultMutiCode);
            }
            
            // Name and top-category filters apply only without any product code. The typed text is
            // used as a LIKE pattern, with single quotes doubled so the literal stays closed.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code == string.Empty)
                {
                    if (fbProduct.Text != string.Empty)
                        q += " AND p.name LIKE '" + (fbProduct.Text ?? string.Empty).Replace("'", "''") + "'";

                    //대분류만 선택됐을 때도 포함시켜줌.
                    if (cmbProductCategory.SelectedIndex > 0)
                        q += " AND pc1.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                }
            }

            // The group filters are added whenever a group is selected, even when a product code
            // was given.
            if (cmbProductGroup1.SelectedIndex > 0)
                q += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
            if (cmbProductGroup2.SelectedIndex > 0)
                q += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();

            if (GVar.ConfigDB.AddonProjectManage && fbProject.Code != string.Empty)
                q += " AND b.gcode = " + int.Parse(fbProject.Code);

            // The branch is grouped per customer so each one yields at most one row per customer
            // before the outer sum.
            q += " GROUP BY a.ccode, c.comp_name, c.comp_alias";

            q += " UNION ALL";
            //기초잔액(매출)
            q += " SELECT a.ccode as code";
            // Sale totals follow the same VAT rule as purchases but keep a positive sign.
            if (GVar.Db.DbUser == "velvonia")
            {
                if (chkVatInclude0.IsChecked == true)
                    q += ", SUM(b.tot_amt) as sumtot";
                else
                    q += ", SUM(b.tot_amt - b.vat) as sumtot";
            }
            else
                q += ", SUM(b.tot_amt) as sumtot";

            q += ", c.comp_name, c.comp_alias";

            // The product-join condition here also counts typed product text, so a name filter
            // alone brings in product_m.
            if (fbProduct.Code != "" ||
                fbProduct.ResultMutiCode != "" ||
                 cmbProductCategory.SelectedIndex > 0 ||
                 cmbProductGroup1.SelectedIndex > 0 ||
                 cmbProductGroup2.SelectedIndex > 0 ||
                 fbProduct.Text != string.Empty
               )
            {
                // The FROM mirrors the purchase branch over sale_m/sale_d, reusing the same join
                // prefix, so the optional joins below must match those added to the purchase
                // branch.
                q += " FROM " + join + "(((sale_m as a";
                q += " INNER JOIN sale_d as b on (a.midx = b.midx))";
                q += " INNER JOIN customers as c on (a.ccode = c.code))";
                q += " INNER JOIN product_m as p on (b.pcode = p.code))";
            }
            else
            {
                q += " FROM " + join + "((sale_m as a";
                q += " INNER JOIN sale_d as b on (a.midx = b.midx))";
                q += " INNER JOIN customers as c on (a.ccode = c.code))";
            }

            if (cmbProductCategory.SelectedIndex > 0)
                q += " INNER JOIN product_category as pc1 on (p.prod_cate_code = pc1.code))";

            if (cmbProductGroup1.SelectedIndex > 0)
                q += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code))";

            if (cmbProductGroup2.SelectedIndex > 0)
                q += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code))";

            if (GVar.ConfigDB.AddonProjectManage)
                q += " INNER JOIN constrt AS ct on (b.gcode = ct.code))";

            q += _sWHERE;

            q += string.Format(" AND a.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", Convert.ToDateTime(_sDateFrom), Convert.ToDateTime(_sDateTo));

            if (fbEmployees.Code != string.Empty)
            {
                if (CmbUserType.SelectedIndex == 0)
                    q += " AND c.charge_code = " + int.Parse(fbEmployees.Code);
                else
                    q += " AND b.charge_code = " + int.Parse(fbEmployees.Code);
            }

            // The product, name and category filters repeat the purchase branch so both sides
            // cover the same products.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    q += " AND p.code = " + int.Parse(fbProduct.Code);
            }
            else
            {
                q += string.Format(" AND p.code {0}", fbProduct.ResultMutiCode);
            }
            
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code == string.Empty)
                {
                    if (fbProduct.Text != string.Empty)
                        q += " AND p.name LIKE '" + (fbProduct.Text ?? string.Empty).Replace("'", "''") + "'";

                    //대분류만 선택됐을 때도 포함시켜줌.
                    if (cmbProductCategory.SelectedIndex > 0)
                        q += " AND pc1.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                }
            }
            if (cmbProductGroup1.SelectedIndex > 0)
                q += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
            if (cmbProductGroup2.SelectedIndex > 0)
                q += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();

            if (GVar.ConfigDB.AddonProjectManage && fbProject.Code != string.Empty)
                q += " AND b.gcode = " + int.Parse(fbProject.Code);

            q += " GROUP BY a.ccode, c.comp_name, c.comp_alias";

            //입금 DC Point
            q += " UNION ALL";
            // Payment amounts combine amount, dc and usepoint into one positive contribution per
            // customer.
            q += " SELECT a.ccode as code, SUM(a.amount + a.dc + a.usepoint) as sumtot, c.comp_name, c.comp_alias";
            // The payment and receive branches have no product filters, so product selection does
            // not narrow them.
            q += " FROM (payment as a";
            q += " INNER JOIN customers as c on (a.ccode = c.code))";
            if (GVar.ConfigDB.AddonProjectManage)
                q += " INNER JOIN constrt AS ct on (a.gcode = ct.code)";
            // _sWHERE is shared with the other branches, so any column it names must exist under
            // the same alias in payment.
            q += _sWHERE;

            q += string.Format(" AND a.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", Convert.ToDateTime(_sDateFrom), Convert.ToDateTime(_sDateTo));

            if (fbEmployees.Code != string.Empty)
            {
                // The non-zero CmbUserType case here uses the payment row's own charge_code.
                if (CmbUserType.SelectedIndex == 0)
                    q += " AND c.charge_code = " + int.Parse(fbEmployees.Code);
                else
                    q += " AND a.charge_code = " + int.Parse(fbEmployees.Code);
            }

            if (GVar.ConfigDB.AddonProjectManage && fbProject.Code != string.Empty)
                q += " AND a.gcode = " + int.Parse(fbProject.Code);

            q += " GROUP BY a.ccode, c.comp_name, c.comp_alias";


            //입금 DC Point
            q += " UNION ALL";
            // Receipts use the same three-part sum as payments, but negated.
            q += " SELECT a.ccode as code, SUM(a.amount + a.dc + a.usepoint) * -1 as sumtot, c.comp_name, c.comp_alias";
            q += " FROM (receive as a";
            q += " INNER JOIN customers as c on (a.ccode = c.code))";
            if (GVar.ConfigDB.AddonProjectManage)
                q += " INNER JOIN constrt AS ct on (a.gcode = ct.code)";
            q += _sWHERE;

            q += string.Format(" AND a.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", Convert.ToDateTime(_sDateFrom), Convert.ToDateTime(_sDateTo));

            if (fbEmployees.Code != string.Empty)
            {
                if (CmbUserType.SelectedIndex == 0)
                    q += " AND c.charge_code = " + int.Parse(fbEmployees.Code);
                else
                    q += " AND a.charge_code = " + int.Parse(fbEmployees.Code);
            }

            if (GVar.ConfigDB.AddonProjectManage && fbProject.Code != string.Empty)
                q += " AND a.gcode = " + int.Parse(fbProject.Code);

            q += " GROUP BY a.ccode, c.comp_name, c.comp_alias";

            q += " ORDER BY code";

            // Closes derived table a and sums each customer's branch rows into the final balance.
            q += ") as a GROUP BY a.code, a.comp_name, a.comp_alias";

            // Index 0 orders by customer code and index 1 by name, alias then code. Any other
            // index leaves the result without an outer ORDER BY.
            if (cmbOrderBY.SelectedIndex == 0)
                q += " ORDER BY code";
            else if (cmbOrderBY.SelectedIndex == 1)
                q += " ORDER BY comp_name, comp_alias, code";

            // On failure the error is reported through GMod.ExceptionCommon and the method returns
            // before assigning, so m_dtTable1_2 keeps its earlier value.
            try
            {
                m_dtTable1_2 = GVar.Db.GetDataTable(q, true);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex, true, "");
                return;
            }

        }
        /// <summary>
        /// 상세내역
        /// </summary>
        /// <param name="_sWHERE"></param>
        /// <remarks>
        /// 전표일자 범위로 매출원장을 선택
        /// 전표일자, 입금일자가 같은 DB row를 출력
        /// 다른 전표번호(매출)이지만, 입금을 하지 않은 경우, 
        /// 같은 매출전표일 경우에는 매입, 매출 병행됨.
        /// </remarks>
        private string Refresh_Sheet1_3(string _sWHERE)
        {
            // Returns a line-detail query over purchase and sale lines in the dtpDate range
            // without running it. Each purchase row carries its amounts in buy_* with zeros in
            // sale_*, and each sale row does the reverse, so a consumer can total either side
            // column by column.
            string q = string.Empty;
            string join = string.Empty;

            // Same parenthesis counting as the balance query. The project parenthesis is added
            // later, inside the purchase column block, and stays in join for the sale half too.
            if (cmbProductCategory.SelectedIndex > 0)
                join += "(";

            if (cmbProductGroup1.SelectedIndex > 0)
                join += "(";

            if (cmbProductGroup2.SelectedIndex > 0)
                join += "(";

            // BUY
            q = " SELECT a.ccode, a.dealnum, a.dealdate";
            // The empty dealdate_recv column is added only when grouping by deal number. The sale
            // half adds it under the same check, keeping the column counts of both UNION ALL
            // halves equal.
            if (chkByDealNum.IsChecked == true)
                q += ", '' AS dealdate_recv";
            q += ", b.remarks, b.pcode, b.pname, b.pnorm, b.price, p.packqty, b.box_qty, b.bowl_qty, b.pce_qty, b.qty, p.unit, b.dc";

            // For one specific database user with the VAT box cleared, VAT shows as 0 and the
            // total becomes tot_amt - vat. Otherwise supply, VAT and total come straight from the
            // line.
            if (GVar.Db.DbUser == "velvonia")
            {
                if (chkVatInclude0.IsChecked == true)
                {
                    q += ", b.sup_amt as buy_amt";
                    q += ", b.vat as buy_vat";
                    q += ", b.tot_amt as buy_tot";
                }
                else
                {
                    q += ", b.sup_amt as buy_amt";
                    q += ", 0 as buy_vat";
                    q += ", b.tot_amt - b.vat as buy_tot";
                }
            }
            else
            {
                q += ", b.sup_amt as buy_amt";
                q += ", b.vat as buy_vat";
                q += ", b.tot_amt as buy_tot";
            }


            // The purchase half fills the sale columns with zeros so both halves share one column
            // layout.
            q += ", 0 as sale_amt, 0 as sale_vat, 0 as sale_tot";

            // The type column carries a fixed text label that tells purchase rows from sale rows.
            q += ", b.midx, b.seq, b.taxno, '매입' as type";

            // The project name column and its parenthesis are added together. The matching join
            // further down depends on both.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                q += ", ct.const_name";
                join += "(";
            }

            // Both halves set data_type to 1.
            q += ", 1 AS data_type"; //매입 ..1
            // These constant empty columns keep the row shape fixed, with blank values for the
            // payment-style fields in both halves.
            q += ", '' as dealtype, '' AS card_name, '' as cardnumber, '' as bankalias, '' as  bank_name, '' AS bi_name, '' as expiredate";
            q += ", c.comp_sn ";
            // box_price is appended in both halves under the same flag, so the two halves keep the
            // same column count.
            if (GVar.ConfigDB.AddonBoxPrice)
                q += ", b.box_price";

            // Unlike the balance query, the product join is always included here, because the
            // selected columns read p.packqty and p.unit.
            q += " FROM " + join + "(((buy_m as a";
            q += " INNER JOIN buy_d as b on (a.midx = b.midx))";
            q += " INNER JOIN customers as c on (a.ccode = c.code))";
            q += " INNER JOIN product_m as p on (b.pcode = p.code))";

            if (cmbProductCategory.SelectedIndex > 0)
                q += " INNER JOIN product_category as pc1 on (p.prod_cate_code = pc1.code))";

            if (cmbProductGroup1.SelectedIndex > 0)
                q += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code))";

            if (cmbProductGroup2.SelectedIndex > 0)
                q += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code))";

            if (GVar.ConfigDB.AddonProjectManage)
                q += " INNER JOIN constrt AS ct on (b.gcode = ct.code))";

            // _sWHERE must start with WHERE, as in the balance query, because the date filter
            // follows with AND.
            q += _sWHERE;

            // Dates come from the form's dtpDate control rather than from parameters, so the
            // caller cannot pass its own range.
            q += string.Format(" AND a.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", Convert.ToDateTime(dtpDate.Text1), Convert.ToDateTime(dtpDate.Text2));

            // The product filters match those of the balance query: a positive single code, a
            // multi-selection tail, or name and top-category prefix filters when no code is set.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    q += " AND p.code = " + int.Parse(fbProduct.Code).ToString();
            }
            else
            {
                q += string.Format(" AND p.code {0}", fbProduct.ResultMutiCode);
            }

            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code == string.Empty)
                {
                    if (fbProduct.Text != string.Empty)
                        q += " AND p.name LIKE '" + (fbProduct.Text ?? string.Empty).Replace("'", "''") + "'";

                    //대분류만 선택됐을 때도 포함시켜줌.
                    if (cmbProductCategory.SelectedIndex > 0)
                        q += " AND pc1.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                }
            }

            if (cmbProductGroup1.SelectedIndex > 0)
                q += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
            if (cmbProductGroup2.SelectedIndex > 0)
                q += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();

            // Index 0 filters by the customer's person in charge, and any other index filters by
            // the line's charge_code.
            if (fbEmployees.Code != string.Empty)
            {
                if (CmbUserType.SelectedIndex == 0)
                    q += " AND c.charge_code = " + int.Parse(fbEmployees.Code).ToString();
                else
                    q += " AND b.charge_code = " + int.Parse(fbEmployees.Code).ToString();
            }

            // Filters lines to the chosen project when the project addon is on.
            if (GVar.ConfigDB.AddonProjectManage && fbProject.Code != string.Empty)
                q += " AND b.gcode = " + int.Parse(fbProject.Code);

            // SALE  

            q += " UNION ALL";

            // The sale half must list the same columns in the same order as the purchase half,
            // because UNION ALL matches columns by position.
            q += " SELECT a.ccode, a.dealnum, a.dealdate";
            if (chkByDealNum.IsChecked == true)
                q += ", '' AS dealdate_recv";
            q += ", b.remarks, b.pcode, b.pname, b.pnorm, b.price, p.packqty, b.box_qty, b.bowl_qty, b.pce_qty, b.qty, p.unit, b.dc";
            // Purchase amount columns are zero for sale rows.
            q += ", 0 as buy_amt, 0 as buy_vat, 0 as buy_tot";

            if (GVar.Db.DbUser == "velvonia")
            {
                if (chkVatInclude0.IsChecked == true)
                {
                    q += ", b.sup_amt as sale_amt";
                    q += ", b.vat as sale_vat";
                    q += ", b.tot_amt as sale_tot";
                }
                else
                {
                    q += ", b.sup_amt as sale_amt";
                    q += ", 0 as sale_vat";
                    q += ", b.tot_amt - b.vat as sale_tot";
                }
            }
            else
            {
                q += ", b.sup_amt as sale_amt";
                q += ", b.vat as sale_vat";
                q += ", b.tot_amt as sale_tot";
            }

            q += ", b.midx, b.seq, b.taxno, '매출' as type";

            // The sale half adds the project name column again, while the project parenthesis in
            // join was already added in the purchase half.
            if (GVar.ConfigDB.AddonProjectManage)
                q += ", ct.const_name";

            q += ", 1 AS data_type";
            
            q += ", '' as dealtype, '' AS card_name, '' as cardnumber, '' as bankalias, '' as  bank_name, '' AS bi_name, '' as expiredate";
            q += ", c.comp_sn ";
            if (GVar.ConfigDB.AddonBoxPrice)
                q += ", b.box_price";

            // Reuses the same join prefix, so the optional joins appended below must match those
            // added to the purchase half.
            q += " FROM " + join + "(((sale_m as a";
            q += " INNER JOIN sale_d as b on (a.midx = b.midx))";
            q += " INNER JOIN customers as c on (a.ccode = c.code))";
            q += " INNER JOIN product_m as p on (b.pcode = p.code))";

            if (cmbProductCategory.SelectedIndex > 0)
                q += " INNER JOIN product_category as pc1 on (p.prod_cate_code = pc1.code))";

            if (cmbProductGroup1.SelectedIndex > 0)
                q += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code))";

            if (cmbProductGroup2.SelectedIndex > 0)
                q += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code))";

            if (GVar.ConfigDB.AddonProjectManage)
                q += " INNER JOIN constrt AS ct on (b.gcode = ct.code))";

            q += _sWHERE;

            // The same dtpDate range applies to both halves.
            q += string.Format(" AND a.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", Convert.ToDateTime(dtpDate.Text1), Convert.ToDateTime(dtpDate.Text2));


            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    q += " AND p.code = " + int.Parse(fbProduct.Code).ToString();
            }
            else
            {
                q += string.Format(" AND p.code {0}", fbProduct.ResultMutiCode);
            }

            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code == string.Empty)
                {
                    if (fbProduct.Text != string.Empty)
                        q += " AND p.name LIKE '" + (fbProduct.Text ?? string.Empty).Replace("'", "''") + "'";

                    //대분류만 선택됐을 때도 포함시켜줌.
                    if (cmbProductCategory.SelectedIndex > 0)
                        q += " AND pc1.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                }
            }

            if (cmbProductGroup1.SelectedIndex > 0)
                q += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
            if (cmbProductGroup2.SelectedIndex > 0)
                q += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();

            if (fbEmployees.Code != string.Empty)
            {
                if (CmbUserType.SelectedIndex == 0)
                    q += " AND c.charge_code = " + int.Parse(fbEmployees.Code).ToString();
                else
                    q += " AND b.charge_code = " + int.Parse(fbEmployees.Code).ToString();
            }

            if (GVar.ConfigDB.AddonProjectManage && fbProject.Code != string.Empty)
                q += " AND b.gcode = " + int.Parse(fbProject.Code);

            // This ORDER BY sorts the whole union by customer and then deal date, so the purchase
            // and sale rows of a customer interleave by date.
            q += " ORDER BY ccode, dealdate";

            // The caller is responsible for executing the returned text and for any error
            // handling.
            return q;
        }
    }
}
