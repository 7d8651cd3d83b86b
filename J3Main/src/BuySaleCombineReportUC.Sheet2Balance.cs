/*
 * Builds one SQL query that totals, per customer, the amount owed to them (buy balance) and the
 * amount owed by them (sale balance) for a date range, and loads the result into m_dtTable2_2.
 * Refresh_Sheet2_2 joins five SELECT branches with UNION ALL: opening balances for the month
 * before the range, purchases in the range, sales in the range, payments made and receipts
 * collected. Payments and receipts are negated so they reduce the matching balance. Every branch
 * repeats the same customer, office, permission, employee and project filters, taken from the
 * form's controls and global settings. The buy and sale branches also apply product filters, and
 * an outer query sums all branches per customer and sorts the rows.
 */
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using MjWpfControls;
using System;
using System.Data;
using System.Data.OleDb;
using System.Drawing.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace J3Main
{
    /*
     매출매입집계 보고서
     */
    public partial class BuySaleCombineReportUC : MdiChildCommon
    {
        /****************************************************************
         * 매입매출집계 데이터베이스 쿼리
         ***************************************************************/
        private void Refresh_Sheet2_2(string _sWHERE, string _sDateTo, string _sDateFrom, string _sLastMonth)
        {
            string strSQL = string.Empty;
            // Extra opening parentheses put in front of the FROM clause of the buy and sale
            // branches. The nested-join syntax needs one "(" for each INNER JOIN that ends in ")",
            // so this string must have exactly as many characters as there are optional category
            // joins added later.
            string strPageBegin = string.Empty;

            // One "(" is added for each product category combo that has a selection, because each
            // one later adds a join ending in ")". For example, with the category and group 1
            // selected, strPageBegin becomes "((" and the buy FROM clause opens with five
            // parentheses: three close with the buy_d, customers and product_m joins, and two
            // close with the pc1 and pc2 joins.
            if (cmbProductCategory.SelectedIndex > 0)
                strPageBegin += "(";
            if (cmbProductGroup1.SelectedIndex > 0)
                strPageBegin += "(";
            if (cmbProductGroup2.SelectedIndex > 0)
                strPageBegin += "(";

            // Outer query over the union. Every branch must return code, buy_balance,
            // sale_balance, comp_name and comp_alias in this order. The outer SUM then adds the
            // opening balance, the period purchases or sales and the negated payments or receipts
            // into one net balance per customer.
            strSQL = " SELECT a.code, SUM(a.buy_balance) as buy_balance, SUM(a.sale_balance) as sale_balance, a.comp_name, a.comp_alias FROM (";

            /*******************************************************************
             * 전월자료
             ******************************************************************/
            if (GVar.ConfigDB.AddonProjectManage && fbProject.Code != string.Empty)
                strSQL += " SELECT c.code, '0' + 0.0 as buy_balance, '0' + 0.0 as sale_balance, c.comp_name, c.comp_alias";
            else
                strSQL += " SELECT c.code, b.begin_arrear as buy_balance, b.begin_recvbl as sale_balance, c.comp_name, c.comp_alias";
            // The SELECT above reads the stored opening payable and receivable from
            // customer_begin_balance. When project management is on and a project is chosen, the
            // '0' + 0.0 expressions give zero instead, so only transactions tagged with that
            // project count toward the balance.
            strSQL += " FROM customers as c";
            strSQL += " INNER JOIN customer_begin_balance as b on (c.code = b.ccode)";
            // The opening balance is taken only from the row for the month before the range.
            // Hyphens are removed so a year-month value written with a hyphen compares as the
            // plain digits stored in yyyymm.
            strSQL += " WHERE b.yyyymm = " + _sLastMonth.Replace("-", "");
            // A multi-selection result takes priority over the single customer code.
            // ResultMutiCode is appended straight after "c.code", so it must already hold a full
            // comparison fragment. A single code goes through Int32.Parse, which throws on
            // non-numeric text.
            if (this.fbCustomersBuy.ResultMutiCode == "" || this.fbCustomersBuy.ResultMutiCode == null)
            {
                if (fbCustomersBuy.Code != string.Empty)
                    strSQL += " AND c.code = " + Int32.Parse(fbCustomersBuy.Code);
            }
            else
            {
                strSQL += string.Format(" AND c.code {0}", this.fbCustomersBuy.ResultMutiCode);
            }

            // The office, business-type, customer-category and hidden-customer filters apply only
            // when no customer is picked, singly or by multi-selection. A picked customer is
            // therefore shown even if these filters would exclude it.
            if ((this.fbCustomersBuy.ResultMutiCode == "" || this.fbCustomersBuy.ResultMutiCode == null))
            {

                if (fbCustomersBuy.Code == string.Empty)
                {
                    // Without a chosen customer, rows are limited to the logged-in user's office.
                    strSQL += " AND c.ocode = " + GVar.LoginUser.OfficeCode;
                    if (checkbox1.IsChecked == true)
                        strSQL += " AND c.biztype = " + (int)BizMode.BOTH;

                    // 거래처
                    if (cmbCustomerCategory.SelectedIndex > 0)
                        strSQL += " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue?.ToString();
                    // 거래처 분류2
                    if (cmbCustomerCategory2.SelectedIndex > 0)
                        strSQL += " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue?.ToString();
                    // 거래처 분류3
                    if (cmbCustomerCategory3.SelectedIndex > 0)
                        strSQL += " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue?.ToString();

                    // The form setting is read with "false" as its default. When true, customers
                    // flagged hidden are left out. bool.Parse throws if the stored value is not
                    // "true" or "false" in any letter case.
                    if (bool.Parse(m_cfgForm.GetValue("매입매출집계_관리안함업체제외", "false")))
                    {
                        strSQL += " AND c.hidden = 0";
                    }
                }
            }
            //'2018/12/24 총괄과관련하여 추가된거래처사원코드와 group_code 체크유무 확인여부 진행  나머지는 사원코드 group_code체크 유무 확인하여진행
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                // When the add-on flag is on, the restriction depends only on
                // IsEnabledTotalCustomerYn. A user without that right sees only customers whose
                // primary charge_code is their own user code.
                if (!GVar.Auth.IsEnabledTotalCustomerYn)
                {
                    strSQL += string.Format(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
                }                
            }
            else if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", DbObject.AuthorityType.VIEW_OR_USE, false, true))
            {
                // Without the add-on, a user lacking the "(GV)OtherCustCharge_3CS" view-or-use
                // right sees customers where they are the primary or secondary person in charge.
                // The parentheses keep the OR inside one AND term, so the earlier conditions still
                // apply.
                strSQL += string.Format(" AND (c.charge_code = {0}", GVar.LoginUser.UserCode);
                strSQL += string.Format(" OR c.charge_code2 = {0})", GVar.LoginUser.UserCode);
            }

            // 직원
            if (fbEmployees.Code != string.Empty && CmbUserType.SelectedIndex == 0)
            {
                // Opening balances belong to customers, not transaction lines, so the employee
                // filter applies here only when CmbUserType selects the customer's person in
                // charge (index 0). With any other user type the opening balances are not filtered
                // by employee.
                strSQL += " AND c.charge_code = " + int.Parse(fbEmployees.Code).ToString();
            }

            // UNION ALL keeps duplicate rows. This matters because the same customer can appear in
            // several branches with identical amounts, and every row must reach the outer SUM.
            strSQL += " UNION ALL";

            /*******************************************************************
             * 매입 자료
             ******************************************************************/
            strSQL += " SELECT s.ccode as code";
            // chkVatInclude1 chooses gross or net amounts. For a line with tot_amt 1100 and vat
            // 100, the buy balance adds 1100 when checked and 1000 when unchecked. The sale branch
            // uses the same rule.
            if (chkVatInclude1.IsChecked == true)
                strSQL += ", SUM(d.tot_amt) as buy_balance";
            else
                strSQL += ", SUM(d.tot_amt - d.vat) as buy_balance";

            // The purchase branch contributes nothing to the sale column. A literal 0 fills it so
            // the column count and order match the other branches.
            strSQL += ", 0 as sale_balance, c.comp_name, c.comp_alias";
            if (fbProduct.Code != "" || fbProduct.ResultMutiCode != "" || fbProduct.ResultMutiCode != null || cmbProductCategory.SelectedIndex != 0 || cmbProductGroup1.SelectedIndex > 0 || cmbProductGroup2.SelectedIndex > 0)
            {
                // The nested parentheses join buy_m to its detail lines, the customer and the
                // product. The product_m alias p is what the product code, name and category
                // filters below, and the category joins, refer to.
                strSQL += " FROM " + strPageBegin + "(((buy_m as s";
                strSQL += " INNER JOIN buy_d as d on (s.midx = d.midx))";
                strSQL += " INNER JOIN customers as c on (s.ccode = c.code))";
                strSQL += " INNER JOIN product_m as p on (d.pcode = p.code))";
            }
            else
            {
                strSQL += " FROM " + strPageBegin + "((buy_m as s";
                strSQL += " INNER JOIN buy_d as d on (s.midx = d.midx))";
                strSQL += " INNER JOIN customers as c on (s.ccode = c.code))";
            }
            // Each category join closes one of the parentheses opened through strPageBegin. The
            // three checks here must stay identical to the three checks that built strPageBegin,
            // or the parentheses stop balancing.
            if (cmbProductCategory.SelectedIndex > 0)
                strSQL += " INNER JOIN product_category as pc1 on (p.prod_cate_code = pc1.code))";
            if (cmbProductGroup1.SelectedIndex > 0)
                strSQL += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code))";
            if (cmbProductGroup2.SelectedIndex > 0)
                strSQL += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code))";

            // This branch starts its WHERE here when a customer is picked. Otherwise the office
            // filter below starts it, so exactly one WHERE is written and every later condition is
            // joined with AND.
            if (this.fbCustomersBuy.ResultMutiCode == null || this.fbCustomersBuy.ResultMutiCode == "")
            {
                if (fbCustomersBuy.Code != string.Empty)
                {
                    strSQL += " WHERE c.code = " + Int32.Parse(fbCustomersBuy.Code);
                }
            }
            else
            {
                strSQL += string.Format(" WHERE c.code {0}", this.fbCustomersBuy.ResultMutiCode);
            }


            //거래처검색을 하지 않았을때
            if (fbCustomersBuy.Code == string.Empty)
            {
                // Same office, business-type, category and hidden-customer conditions as the
                // opening-balance branch. They apply only when no customer is picked, and here
                // they open the WHERE clause.
                if ((this.fbCustomersBuy.ResultMutiCode == "" || this.fbCustomersBuy.ResultMutiCode == null))
                {

                    strSQL += " WHERE c.ocode = " + GVar.LoginUser.OfficeCode;
                    if (checkbox1.IsChecked == true)
                        strSQL += " AND c.biztype = " + (int)BizMode.BOTH;

                    // 거래처
                    if (cmbCustomerCategory.SelectedIndex > 0)
                        strSQL += " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue?.ToString();
                    // 거래처 분류2
                    if (cmbCustomerCategory2.SelectedIndex > 0)
                        strSQL += " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue?.ToString();
                    // 거래처 분류3
                    if (cmbCustomerCategory3.SelectedIndex > 0)
                        strSQL += " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue?.ToString();

                    if (bool.Parse(m_cfgForm.GetValue("매입매출집계_관리안함업체제외", "false")))
                    {
                        strSQL += " AND c.hidden = 0";
                    }
                }
            }

            //'2018/12/24 총괄과관련하여 추가된거래처사원코드와 group_code 체크유무 확인여부 진행  나머지는 사원코드 group_code체크 유무 확인하여진행
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (!GVar.Auth.IsEnabledTotalCustomerYn)
                {
                    strSQL += string.Format(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
                }
            }
            else if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", DbObject.AuthorityType.VIEW_OR_USE, false, true))
            {
                strSQL += string.Format(" AND (c.charge_code = {0}", GVar.LoginUser.UserCode);
                strSQL += string.Format(" OR c.charge_code2 = {0})", GVar.LoginUser.UserCode);
            }

            // With an employee chosen, CmbUserType index 0 matches the customer's person in
            // charge. Any other index matches the charge_code on each purchase detail line, so one
            // invoice can be split across employees.
            if (fbEmployees.Code != string.Empty)
            {
                if (CmbUserType.SelectedIndex == 0)
                    strSQL += " AND c.charge_code = " + int.Parse(fbEmployees.Code).ToString();
                else
                    strSQL += " AND d.charge_code = " + int.Parse(fbEmployees.Code).ToString();
            }

            // 제품코드
            if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)
            {
                // A single product code of 0 or less adds no filter. Int32.Parse throws if the
                // code is not numeric.
                if (fbProduct.Code != string.Empty && Int32.Parse(fbProduct.Code) > 0)
                    strSQL += " AND p.code = " + int.Parse(fbProduct.Code).ToString();
            }
            else
            {
                // The multi-selection fragment is appended straight after "p.code", in the same
                // way as the customer multi-code.
                strSQL += string.Format(" AND p.code {0}", this.fbProduct.ResultMutiCode);
            }

            if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)
            {
                // The product name and category conditions apply only when no product code or
                // multi-selection is given. Single quotes in the name are doubled to keep the
                // literal intact. No wildcard is added, so the name matches exactly unless the
                // typed text has its own wildcards. The category matches any code2 that begins
                // with the selected value.
                if (fbProduct.Code == string.Empty)
                {

                    //제품명
                    if (fbProduct.Text != string.Empty)
                        strSQL += " AND p.name LIKE '" + fbProduct.Text.Replace("'", "''") + "'";
                    // 상품종류
                    if (cmbProductCategory.SelectedIndex > 0)
                        strSQL += " AND pc1.code2 LIKE '" + this.cmbProductCategory.SelectedValue?.ToString() + "%'";
                }

            }
            // 제품분류1
            if (cmbProductGroup1.SelectedIndex > 0)
                strSQL += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
            // 제품분류2
            if (cmbProductGroup2.SelectedIndex > 0)
                strSQL += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();

            // The date parameters are strings, and string does not implement IFormattable, so the
            // yyyy-MM-dd format is ignored. The caller must pass the dates already in the text
            // form the database compares against dealdate. BETWEEN includes both end dates.
            strSQL += string.Format(" AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", _sDateFrom, _sDateTo);
            // 프로젝트
            if (GVar.ConfigDB.AddonProjectManage && fbProject.Code != string.Empty)
            {
                // The project filter uses gcode on the detail lines, so only the lines tagged with
                // the chosen project are summed.
                strSQL += " AND d.gcode = " + Int32.Parse(fbProject.Code);
            }
            // Grouping also by name and alias gives one purchase row per customer, with those
            // columns available for the outer grouping.
            strSQL += " GROUP BY s.ccode, c.comp_name, c.comp_alias";

            strSQL += " UNION ALL";
            /*******************************************************************
             * 매출 자료
             ******************************************************************/
            strSQL += " SELECT s.ccode as code, 0 as buy_balance";
            // Sales use the same VAT choice as purchases, so both columns are net or both are
            // gross.
            if (chkVatInclude1.IsChecked == true)
                strSQL += ", SUM(d.tot_amt) as sale_balance";
            else
                strSQL += ", SUM(d.tot_amt - d.vat) as sale_balance";

            strSQL += ", c.comp_name, c.comp_alias";
            // The sale branch mirrors the purchase branch. Its product join supplies alias p for
            // the product filters and category joins, and strPageBegin adds the same number of
            // extra parentheses as in the buy branch.
            if (fbProduct.Code != "" || fbProduct.ResultMutiCode != "" || cmbProductCategory.SelectedIndex > 0 || cmbProductGroup1.SelectedIndex > 0 || cmbProductGroup2.SelectedIndex > 0)
            {
                strSQL += " FROM " + strPageBegin + "(((sale_m as s";
                strSQL += " INNER JOIN sale_d as d on (s.midx = d.midx))";
                strSQL += " INNER JOIN customers as c on (s.ccode = c.code))";
                strSQL += " INNER JOIN product_m as p on (d.pcode = p.code))";
            }
            else
            {
                strSQL += " FROM " + strPageBegin + "((sale_m as s";
                strSQL += " INNER JOIN sale_d as d on (s.midx = d.midx))";
                strSQL += " INNER JOIN customers as c on (s.ccode = c.code))";
            }
            if (cmbProductCategory.SelectedIndex > 0)
                strSQL += " INNER JOIN product_category as pc1 on (p.prod_cate_code = pc1.code))";
            if (cmbProductGroup1.SelectedIndex > 0)
                strSQL += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code))";
            if (cmbProductGroup2.SelectedIndex > 0)
                strSQL += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code))";

            // The customer conditions here match the buy branch, so both columns cover the same
            // set of customers.
            if (this.fbCustomersBuy.ResultMutiCode == null || this.fbCustomersBuy.ResultMutiCode == "")
            {
                if (fbCustomersBuy.Code != string.Empty)
                {
                    strSQL += " WHERE c.code = " + Int32.Parse(fbCustomersBuy.Code);

                }
            }
            else
            {
                strSQL += string.Format(" WHERE c.code {0}", this.fbCustomersBuy.ResultMutiCode);
            }

            //거래처검색을 하지 않았을때
            if (fbCustomersBuy.Code == string.Empty)
            {
                if ((this.fbCustomersBuy.ResultMutiCode == "" || this.fbCustomersBuy.ResultMutiCode == null))
                {
                    strSQL += " WHERE c.ocode = " + GVar.LoginUser.OfficeCode;
                    if (checkbox1.IsChecked == true)
                        strSQL += " AND c.biztype = " + (int)BizMode.BOTH;

                    // 거래처
                    if (cmbCustomerCategory.SelectedIndex > 0)
                        strSQL += " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue?.ToString();
                    // 거래처 분류2
                    if (cmbCustomerCategory2.SelectedIndex > 0)
                        strSQL += " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue?.ToString();
                    // 거래처 분류3
                    if (cmbCustomerCategory3.SelectedIndex > 0)
                        strSQL += " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue?.ToString();

                    if (bool.Parse(m_cfgForm.GetValue("매입매출집계_관리안함업체제외", "false")))
                    {
                        strSQL += " AND c.hidden = 0";
                    }
                }
            }

            //'2018/12/24 총괄과관련하여 추가된거래처사원코드와 group_code 체크유무 확인여부 진행  나머지는 사원코드 group_code체크 유무 확인하여진행
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (!GVar.Auth.IsEnabledTotalCustomerYn)
                {
                    strSQL += string.Format(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
                }

            }
            else if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", DbObject.AuthorityType.VIEW_OR_USE, false, true))
            {
                strSQL += string.Format(" AND (c.charge_code = {0}", GVar.LoginUser.UserCode);
                strSQL += string.Format(" OR c.charge_code2 = {0})", GVar.LoginUser.UserCode);
            }

            // As in the purchase branch, a user type other than 0 filters by the charge_code on
            // each sale detail line.
            if (fbEmployees.Code != string.Empty)
            {
                if (CmbUserType.SelectedIndex == 0)
                    strSQL += " AND c.charge_code = " + int.Parse(fbEmployees.Code).ToString();
                else
                    strSQL += " AND d.charge_code = " + int.Parse(fbEmployees.Code).ToString();
            }

            // 제품코드
            if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && Int32.Parse(fbProduct.Code) > 0)
                    strSQL += " AND p.code = " + int.Parse(fbProduct.Code).ToString();
            }
            else
            {
                strSQL += string.Format(" AND p.code {0}", this.fbProduct.ResultMutiCode);
            }

            if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code == string.Empty)
                {

                    //제품명
                    if (fbProduct.Text != string.Empty)
                        strSQL += " AND p.name LIKE '" + fbProduct.Text.Replace("'", "''") + "'";
                    // 상품종류
                    if (cmbProductCategory.SelectedIndex > 0)
                        strSQL += " AND pc1.code2 LIKE '" + this.cmbProductCategory.SelectedValue?.ToString() + "%'";
                }

            }
            // 제품분류1
            if (cmbProductGroup1.SelectedIndex > 0)
                strSQL += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
            // 제품분류2
            if (cmbProductGroup2.SelectedIndex > 0)
                strSQL += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();

            // The same string date range is applied to sale_m.dealdate.
            strSQL += string.Format(" AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", _sDateFrom, _sDateTo);
            // 프로젝트
            if (GVar.ConfigDB.AddonProjectManage && fbProject.Code != string.Empty)
            {
                strSQL += " AND d.gcode = " + Int32.Parse(fbProject.Code);
            }
            strSQL += " GROUP BY s.ccode, c.comp_name, c.comp_alias";


            strSQL += " UNION ALL";
            /*******************************************************************
             * 선급금 자료 및 처리
             ******************************************************************/
            strSQL += " SELECT s.ccode as code, SUM(s.amount + s.dc + s.usepoint) * -1 as buy_balance, 0 as sale_balance, c.comp_name, c.comp_alias";
            // Payments reduce the buy balance by amount plus dc plus usepoint, negated. For
            // example, purchases of 1000 and one payment with amount 700, dc 50 and usepoint 0
            // give a buy contribution of 1000 and −750, which sum to 250 in the outer query. No
            // product filters apply, because payment rows are not tied to products.
            strSQL += " FROM payment as s";
            strSQL += " INNER JOIN customers as c on (s.ccode = c.code)";
            if (this.fbCustomersBuy.ResultMutiCode == null || this.fbCustomersBuy.ResultMutiCode == "")
            {
                if (fbCustomersBuy.Code != string.Empty)
                {
                    strSQL += " WHERE c.code = " + Int32.Parse(fbCustomersBuy.Code);
                }
            }
            else
            {
                strSQL += string.Format(" WHERE c.code {0}", this.fbCustomersBuy.ResultMutiCode);
            }
            //거래처검색을 하지 않았을때
            if (fbCustomersBuy.Code == string.Empty)
            {
                if ((this.fbCustomersBuy.ResultMutiCode == "" || this.fbCustomersBuy.ResultMutiCode == null))
                {
                    strSQL += " WHERE c.ocode = " + GVar.LoginUser.OfficeCode;
                    if (checkbox1.IsChecked == true)
                        strSQL += " AND c.biztype = " + (int)BizMode.BOTH;

                    // 거래처
                    if (cmbCustomerCategory.SelectedIndex > 0)
                        strSQL += " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue?.ToString();
                    // 거래처 분류2
                    if (cmbCustomerCategory2.SelectedIndex > 0)
                        strSQL += " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue?.ToString();
                    // 거래처 분류3
                    if (cmbCustomerCategory3.SelectedIndex > 0)
                        strSQL += " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue?.ToString();

                    if (bool.Parse(m_cfgForm.GetValue("매입매출집계_관리안함업체제외", "false")))
                    {
                        strSQL += " AND c.hidden = 0";
                    }
                }
            }
            //'2018/12/24 총괄과관련하여 추가된거래처사원코드와 group_code 체크유무 확인여부 진행  나머지는 사원코드 group_code체크 유무 확인하여진행
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (!GVar.Auth.IsEnabledTotalCustomerYn)
                {
                    strSQL += string.Format(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
                }
            }
            else if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", DbObject.AuthorityType.VIEW_OR_USE, false, true))
            {
                strSQL += string.Format(" AND (c.charge_code = {0}", GVar.LoginUser.UserCode);
                strSQL += string.Format(" OR c.charge_code2 = {0})", GVar.LoginUser.UserCode);
            }

            // For payments, a user type other than 0 matches the charge_code stored on the payment
            // row itself.
            if (fbEmployees.Code != string.Empty)
            {
                if (CmbUserType.SelectedIndex == 0)
                    strSQL += " AND c.charge_code = " + int.Parse(fbEmployees.Code).ToString();
                else
                    strSQL += " AND s.charge_code = " + int.Parse(fbEmployees.Code).ToString();
            }

            strSQL += string.Format(" AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", _sDateFrom, _sDateTo);
            // 프로젝트
            if (GVar.ConfigDB.AddonProjectManage && fbProject.Code != string.Empty)
            {
                // Project filtering for payments uses the gcode on the payment row.
                strSQL += " AND s.gcode = " + Int32.Parse(fbProject.Code);
            }
            strSQL += " GROUP BY s.ccode, c.comp_name, c.comp_alias";

            strSQL += " UNION ALL";

            /*******************************************************************
             * 수금 자료 및 처리
             ******************************************************************/
            strSQL += " SELECT s.ccode as code, 0 as buy_balance, SUM(s.amount + s.dc + s.usepoint) * -1 as sale_balance, c.comp_name, c.comp_alias";
            // Receipts reduce the sale balance in the same way that payments reduce the buy
            // balance: amount, dc and usepoint are added together and negated.
            strSQL += " FROM receive as s";
            strSQL += " INNER JOIN customers as c on (s.ccode = c.code)";
            if (this.fbCustomersBuy.ResultMutiCode == null || this.fbCustomersBuy.ResultMutiCode == "")
            {
                if (fbCustomersBuy.Code != string.Empty)
                {
                    strSQL += " WHERE c.code = " + Int32.Parse(fbCustomersBuy.Code);
                }
            }
            else
            {
                strSQL += string.Format(" WHERE c.code {0}", this.fbCustomersBuy.ResultMutiCode);
            }

            //거래처검색을 하지 않았을때
            if (fbCustomersBuy.Code == string.Empty)
            {
                if ((this.fbCustomersBuy.ResultMutiCode == "" || this.fbCustomersBuy.ResultMutiCode == null))
                {
                    strSQL += " WHERE c.ocode = " + GVar.LoginUser.OfficeCode;
                    if (checkbox1.IsChecked == true)
                        strSQL += " AND c.biztype = " + (int)BizMode.BOTH;

                    // 거래처
                    if (cmbCustomerCategory.SelectedIndex > 0)
                        strSQL += " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue?.ToString();
                    // 거래처 분류2
                    if (cmbCustomerCategory2.SelectedIndex > 0)
                        strSQL += " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue?.ToString();
                    // 거래처 분류3
                    if (cmbCustomerCategory3.SelectedIndex > 0)
                        strSQL += " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue?.ToString();

                    if (bool.Parse(m_cfgForm.GetValue("매입매출집계_관리안함업체제외", "false")))
                    {
                        strSQL += " AND c.hidden = 0";
                    }
                }
            }
            //'2018/12/24 총괄과관련하여 추가된거래처사원코드와 group_code 체크유무 확인여부 진행  나머지는 사원코드 group_code체크 유무 확인하여진행
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (!GVar.Auth.IsEnabledTotalCustomerYn)
                {
                    strSQL += string.Format(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
                }
            }
            else if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", DbObject.AuthorityType.VIEW_OR_USE, false, true))
            {
                strSQL += string.Format(" AND (c.charge_code = {0}", GVar.LoginUser.UserCode);
                strSQL += string.Format(" OR c.charge_code2 = {0})", GVar.LoginUser.UserCode);
            }

            // For receipts, a user type other than 0 matches the charge_code on the receipt row.
            if (fbEmployees.Code != string.Empty)
            {
                if (CmbUserType.SelectedIndex == 0)
                    strSQL += " AND c.charge_code = " + int.Parse(fbEmployees.Code).ToString();
                else
                    strSQL += " AND s.charge_code = " + int.Parse(fbEmployees.Code).ToString();
            }

            strSQL += string.Format(" AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", _sDateFrom, _sDateTo);
            // 프로젝트
            if (GVar.ConfigDB.AddonProjectManage && fbProject.Code != string.Empty)
            {
                strSQL += " AND s.gcode = " + Int32.Parse(fbProject.Code);
            }
            strSQL += " GROUP BY s.ccode, c.comp_name, c.comp_alias";

            // This ORDER BY belongs to the last branch inside the derived table. The final row
            // order comes only from the outer ORDER BY added below.
            strSQL += " ORDER BY code";
            // The outer grouping adds the five branches per customer. For example, an opening
            // payable of 100, purchases of 500 and payments of −300 give a buy_balance of 300. A
            // customer with no rows in any branch does not appear.
            strSQL += ") as a GROUP BY a.code, a.comp_name, a.comp_alias";

            // cmbOrderBY index 0 sorts by customer code. Any other index sorts by name, then
            // alias, with the code breaking ties.
            if (cmbOrderBY.SelectedIndex == 0)
                strSQL += " ORDER BY code";
            else
                strSQL += " ORDER BY comp_name, comp_alias, code";

            try
            {
                // The query text is run as built and the table is stored for the sheet's display.
                // If it throws, the exception goes to GMod.ExceptionCommon and m_dtTable2_2 keeps
                // whatever it held before.
                m_dtTable2_2 = GVar.Db.GetDataTable(strSQL, true, false);
            }catch(Exception ex)
            {
                GMod.ExceptionCommon(ex, true, "");
            }
        }


    }
}
