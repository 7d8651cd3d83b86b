/*
 * Builds and runs the SQL behind three purchase-versus-sales summary sheets: per product and
 * storehouse (sheet 4), per month (sheet 5) and per day (sheet 6). RefreshSheet5 and RefreshSheet6
 * clear their grid and totals, turn the filter controls, form settings and login permissions into
 * one WHERE string, and pass it to Refresh_Sheet5_1 or Refresh_Sheet6_1. Each query builder joins
 * the purchase tables and the sales tables in two subqueries under the aliases s, d, c, p and pc1
 * to pc3, appends the same WHERE string to both, glues them with UNION ALL and regroups the result
 * in an outer query. The result lands in m_dtTable4, m_dtTable5 or m_dtTable6, and the refresh
 * method binds it to the grid. The WHERE text only works because the builders join every alias it
 * names, so the filter conditions and the optional joins must stay in step.
 */
using System;
using System.Data;
using System.Diagnostics.Eventing.Reader;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using J3Main.DbObject;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using Path = System.IO.Path;
using MjLib.Email;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;

namespace J3Main
{
    public partial class BuySaleCombineReportUC : MdiChildCommon
    {
        /// <summary>
        /// Sums purchases and sales per product, storehouse and product code set, using a WHERE
        /// string built by the caller, and leaves the rows in m_dtTable4. Each output row merges a
        /// product's purchase and sale figures, so diff_price is sales minus purchases for that
        /// product in that storehouse.
        /// </summary>
        private void Refresh_Sheet4_1(string _sWHERE)
        {
            string sQuery = string.Empty;
            // Holds one extra "(" for each optional category join, because every INNER JOIN below
            // closes one parenthesis. For example, with a category and group 1 chosen this is
            // "((", the FROM clause opens six parentheses and the six joins (buy_d, customers,
            // product_m, storehouses, pc1, pc2) close them.
            string sInnerJoinBrace = string.Empty;
            if (cmbProductCategory.SelectedIndex > 0)
            {
                sInnerJoinBrace += "(";
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sInnerJoinBrace += "(";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sInnerJoinBrace += "(";
            }

            //조회
            sQuery = " SELECT a.pcode as code, a.pname as prod_name, a.pnorm as norm, a.code1";
            sQuery += ", SUM(a.buy_price) as buy_price, SUM(a.sale_price) as sale_price, SUM(a.sale_price) - SUM(a.buy_price) as diff_price";
            sQuery += ", SUM(a.buy_qty) as buy_qty, SUM(a.sale_qty) as sale_qty";
            sQuery += ", a.scode , a.sname";
            sQuery += ", a.pce_bcode1, a.pce_bcode2, a.pce_bcode3, a.box_bcode1, a.box_bcode2, a.box_bcode3";
            sQuery += " FROM (";

            // Purchase half: sums buy_d rows per product and storehouse and emits zero for the
            // sale columns, so the outer SUMs can add both halves without double counting.
            sQuery += " SELECT d.pcode, d.pname, d.pnorm, p.code1";
            // With chkVatInclude3 checked the line total is used as is; otherwise VAT is taken
            // off, so a line with tot_amt 11000 and vat 1000 counts as 10000.
            if (this.chkVatInclude3.IsChecked is true)
            {
                sQuery += ", SUM(d.tot_amt) as buy_price, 0 as sale_price";
            }
            else
            {
                sQuery += ", SUM(d.tot_amt - d.vat) as buy_price, 0 as sale_price";
            }

            sQuery += ", SUM(d.qty) as buy_qty, 0 as sale_qty";
            sQuery += ", d.scode , sh.name as sname ";
            sQuery += ", p.pce_bcode1, p.pce_bcode2, p.pce_bcode3, p.box_bcode1, p.box_bcode2, p.box_bcode3";
            // The four fixed "(" pair with the four fixed joins below; sInnerJoinBrace adds the
            // openers for the optional category joins.
            sQuery += " FROM " + sInnerJoinBrace + "((((buy_m as s";
            sQuery += " INNER JOIN buy_d as d on (s.midx = d.midx))";
            sQuery += " INNER JOIN customers as c on (s.ccode = c.code))";
            sQuery += " INNER JOIN product_m as p on (p.code = d.pcode))";
            sQuery += " INNER JOIN storehouses AS sh ON (d.scode = sh.code))";
            // These joins are added only when the matching combo has a selection past index 0,
            // which is also when the WHERE builder refers to pc1, pc2 or pc3.
            if (cmbProductCategory.SelectedIndex > 0)
            {
                sQuery += " INNER JOIN product_category as pc1 on (p.prod_cate_code = pc1.code))";
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sQuery += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code))";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sQuery += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code))";
            }

            // The same WHERE text is used in both halves, so it may only name aliases that both
            // halves define (s, d, c, p, sh and the optional pc joins).
            sQuery += _sWHERE;

            if (this.chkVatInclude3.IsChecked is true)
            {
                sQuery += " GROUP BY d.pcode, d.pname, d.pnorm, p.code1";
            }
            else
            {
                sQuery += " GROUP BY d.pcode, d.pname, d.pnorm, p.code1";
            }

            sQuery += ", d.scode , sh.name";
            sQuery += ", p.pce_bcode1, p.pce_bcode2, p.pce_bcode3, p.box_bcode1, p.box_bcode2, p.box_bcode3";
            // UNION ALL keeps every row from both halves; a plain UNION would collapse a purchase
            // row and a sale row that happened to hold equal values.
            sQuery += " UNION ALL";

            sQuery += " SELECT d.pcode, d.pname, d.pnorm, p.code1, 0 as buy_price";
            if (this.chkVatInclude3.IsChecked is true)
            {
                sQuery += ", SUM(d.tot_amt) as sale_price";
            }
            else
            {
                sQuery += ", SUM(d.tot_amt - d.vat) as sale_price";
            }

            sQuery += ", 0 as buy_qty, SUM(d.qty) as sale_qty";
            sQuery += ", d.scode , sh.name as sname  ";
            sQuery += ", p.pce_bcode1, p.pce_bcode2, p.pce_bcode3, p.box_bcode1, p.box_bcode2, p.box_bcode3";
            // Sales half: mirrors the purchase half against sale_m and sale_d, this time putting
            // zero in the buy columns and summing quantities into sale_qty.
            sQuery += " FROM " + sInnerJoinBrace + "((((sale_m as s";
            sQuery += " INNER JOIN sale_d as d on (s.midx = d.midx))";
            sQuery += " INNER JOIN customers as c on (s.ccode = c.code))";
            sQuery += " INNER JOIN product_m as p on (p.code = d.pcode))";
            sQuery += " INNER JOIN storehouses AS sh ON (d.scode = sh.code))";
            if (cmbProductCategory.SelectedIndex > 0)
            {
                sQuery += " INNER JOIN product_category as pc1 on (p.prod_cate_code = pc1.code))";
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sQuery += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code))";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sQuery += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code))";
            }

            sQuery += _sWHERE;

            if (this.chkVatInclude3.IsChecked is true)
            {
                sQuery += " GROUP BY d.pcode, d.pname, d.pnorm, p.code1";
            }
            else
            {
                sQuery += " GROUP BY d.pcode, d.pname, d.pnorm, p.code1";
            }

            sQuery += ", d.scode , sh.name  ";
            sQuery += ", p.pce_bcode1, p.pce_bcode2, p.pce_bcode3, p.box_bcode1, p.box_bcode2, p.box_bcode3";
            sQuery += " ORDER BY pname, pnorm, pcode, code1";

            // Outer regroup merges the purchase and sale rows for the same product and storehouse.
            // For example, 5 units bought for 50000 and 3 sold for 45000 become one row with
            // buy_qty 5, sale_qty 3 and diff_price -5000.
            sQuery += ") as a";
            sQuery += " GROUP BY a.pcode, a.pname, a.pnorm, a.code1";
            sQuery += ", a.scode , a.sname  ";
            sQuery += ", a.pce_bcode1, a.pce_bcode2, a.pce_bcode3, a.box_bcode1, a.box_bcode2, a.box_bcode3";



            // Index 0 of cmbOrderBY sorts by product code; any other index sorts by name, then
            // code.
            if (cmbOrderBY.SelectedIndex == 0)
                sQuery += " ORDER BY a.pcode";
            else
                sQuery += " ORDER BY a.pname, a.pcode";

            // On a database error the exception goes to GMod.ExceptionCommon and m_dtTable4 is not
            // assigned.
            try
            {
                m_dtTable4 = GVar.Db.GetDataTable(sQuery);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
            }
        }

        /// <summary>
        /// Sets every slot of m_TotalSummaryValue5 to zero; callers check the array for null first,
        /// because this loop reads Length.
        /// </summary>
        private void TotalSummaryValueClear5()
        {
            for (int i = 0; i < this.m_TotalSummaryValue5.Length; i++)
            {
                this.m_TotalSummaryValue5[i] = 0;
            }
        }
        
        /// <summary>
        /// 내역 조회 버튼 클릭 이벤트
        /// </summary>
        private void RefreshSheet5(bool isSkipMsgBox = false)
        {
            // Drops the old grid source and result before building anything, so a failed or empty
            // query leaves the grid blank and not showing stale rows.
            this.dataGridTab5.ItemsSource = null;

            m_dtTable5 = null;

            if (m_TotalSummaryValue5 != null)
                TotalSummaryValueClear5();

            // The wait cursor stays until the query returns; an exception thrown while the WHERE
            // text is built leaves it set.
            Cursor = System.Windows.Input.Cursors.Wait;

            string sWHERE = string.Empty;

            // 공유거래처&타사업장내역보여주기 설정 & 사무실코드
            if (m_cfgForm.GetValue("매입매출집계_공유거래처타사업장내역보기", false.ToString()) == true.ToString())
            {
                // When the form setting is "True", rows from shared customers of other offices are
                // also shown; the OR is parenthesized so that the later AND conditions apply to
                // both branches.
                sWHERE = sWHERE + " WHERE (c.ocode = " + GVar.LoginUser.OfficeCode.ToString() + " OR c.custshare = true)";
            }
            else
            {
                sWHERE = " WHERE c.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }

            // A multi-selection in the customer box takes precedence over a single code.
            // ResultMutiCode is pasted right after "c.code", so it must carry its own comparison
            // operator; a single code must be integer text, or int.Parse throws.
            if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
            {
                if (fbCustomersBuy.Code != string.Empty)
                {
                    sWHERE = sWHERE + " AND c.code = " + int.Parse(fbCustomersBuy.Code).ToString();
                }
            }
            else
            {
                sWHERE += string.Format(" AND c.code {0}", fbCustomersBuy.ResultMutiCode);
            }

            // Customer type, category and hidden filters apply only when no customer was picked at
            // all, because a chosen customer already fixes those attributes.
            if (fbCustomersBuy.Code == string.Empty)
            {
                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                {
                    if (checkbox1.IsChecked == true)
                    {
                        sWHERE = sWHERE + " AND c.biztype = " + ((int)BizMode.SALE).ToString();
                    }

                    if (cmbCustomerCategory.SelectedIndex > 0)
                    {
                        sWHERE = sWHERE + " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue?.ToString();
                    }

                    if (cmbCustomerCategory2.SelectedIndex > 0)
                    {
                        sWHERE = sWHERE + " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue?.ToString();
                    }

                    if (cmbCustomerCategory3.SelectedIndex > 0)
                    {
                        sWHERE = sWHERE + " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue?.ToString();
                    }

                    // The setting is read as text and parsed, so a stored value other than "true"
                    // or "false" makes bool.Parse throw.
                    if (bool.Parse(m_cfgForm.GetValue("매입매출집계_관리안함업체제외", "false")) == true)
                    {
                        sWHERE += " AND c.hidden = 0";
                    }
                }
            }

            //Marsa는 전체가능여부 체크만 확인
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                // With the AddonMarsaYn add-on, a user without the all-customers right sees only
                // customers whose charge_code is their own user code.
                if (GVar.Auth.IsEnabledTotalCustomerYn == false)
                {
                    sWHERE += string.Format(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
                }
            }
            //Marsa사용 안하면 2016-09-06
            //"(GV)OtherCustCharge_3CS"(다른사람거래처조회) 권한이 없으면 담당 영업사원 거래처만 출력
            else if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", DbObject.AuthorityType.VIEW_OR_USE, false) == false)
            {
                // Without the add-on and without the other-customers permission, a customer
                // matches if the user is its first or second charge person; the parentheses keep
                // the OR from escaping the AND chain.
                sWHERE += string.Format(" AND (c.charge_code = {0}", GVar.LoginUser.UserCode);
                sWHERE += string.Format(" OR c.charge_code2 = {0})", GVar.LoginUser.UserCode);
            }

            // BETWEEN includes both ends, so the rows of the start day and the end day are both
            // counted.
            sWHERE += string.Format(" AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);

            if (fbEmployees.Code != string.Empty)
            {
                // Index 0 filters by the customer's assigned employee; any other index filters by
                // the employee recorded on each detail line.
                if (CmbUserType.SelectedIndex == 0)
                {
                    sWHERE = sWHERE + " AND c.charge_code = " + int.Parse(fbEmployees.Code).ToString();
                }
                else
                {
                    sWHERE = sWHERE + " AND d.charge_code = " + int.Parse(fbEmployees.Code).ToString();
                }
            }

            // A single product code is used only when it parses to a value above 0; a
            // multi-selection is appended after "p.code" in the same way as the customer list.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    sWHERE = sWHERE + " AND p.code = " + int.Parse(fbProduct.Code).ToString();
                }

            }
            else
            {
                sWHERE += string.Format(" AND p.code {0}", fbProduct.ResultMutiCode);
            }


            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code == string.Empty)
                {
                    if (fbProduct.Text != string.Empty)
                    {
                        // No wildcard is added, so this matches the exact name unless the user
                        // types % or _. Backslashes are doubled and quotes doubled to keep the
                        // text inside the string literal.
                        sWHERE = sWHERE + " AND p.name LIKE '" + fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";
                    }

                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        // The trailing % makes this a prefix match on pc1.code2, so items under
                        // any category code that starts with the selected value are included.
                        sWHERE = sWHERE + " AND pc1.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString().Replace("\\", "\\\\").Replace("'", "''") + "%'";
                    }
                }
            }

            // Group filters apply even when a product is chosen, and they rely on the pc2 and pc3
            // joins that the query builder adds under the same SelectedIndex > 0 test.
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sWHERE = sWHERE + " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
            }

            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sWHERE = sWHERE + " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
            }

            // 2023-08-16 프로젝트 Add-on
            if (GVar.ConfigDB.AddonProjectManage && fbProject.Code != string.Empty)
            {
                // Filters detail lines by project only when the project add-on is on and a project
                // is chosen.
                sWHERE = sWHERE + " AND d.gcode = " + int.Parse(fbProject.Code).ToString();
            }

            // Runs the monthly query and fills m_dtTable5; it sets nothing on failure, so the null
            // check below catches that case.
            Refresh_Sheet5_1(sWHERE);


            Cursor = System.Windows.Input.Cursors.Arrow;

            // A null table means the query threw; the error was already reported, so no further
            // message is shown.
            if (m_dtTable5 == null)
                return;

            // With zero rows the grid stays unbound and only the empty-result message is shown.
            if (m_dtTable5.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO);
                return;
            }

            // The grid binds straight to the DataTable, so its columns come from the query aliases
            // dealdate, buy_price, sale_price and diff_price.
            this.dataGridTab5.ItemsSource = m_dtTable5;

            if (m_dtTable5.Rows.Count > 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC);
            }
        }
        
        /// <summary>
        /// 시트5. 매출/매입 집계표- 내역 쿼리 - 월별
        /// </summary>
        /// <param name="_sWHERE">조회 조건</param>
        private void Refresh_Sheet5_1(string _sWHERE)
        {
            // Builds monthly totals keyed by a "YYYY-MM" text from DATE_FORMAT. A purchase or cost
            // subquery and a sales subquery are joined with UNION ALL and merged per month, and
            // the result is stored in m_dtTable5.
            string sQuery = string.Empty;
            string sInnerJoinBrace = string.Empty;
            if (cmbProductCategory.SelectedIndex > 0)
            {
                sInnerJoinBrace += "(";
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sInnerJoinBrace += "(";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sInnerJoinBrace += "(";
            }

            //조회
            sQuery = " SELECT a.dealdate, SUM(a.buy_price) as buy_price, SUM(a.sale_price) as sale_price, SUM(a.sale_price) - SUM(a.buy_price) as diff_price FROM (";
            // With checkbox5_1 clear, the buy side is the purchase ledger; with it checked, the
            // buy side is the cost of the goods sold, taken from the sales lines.
            if (checkbox5_1.IsChecked == false)
            {
                sQuery += " SELECT DATE_FORMAT(s.dealdate, '%Y-%m') as dealdate";
                // chkVatInclude4 decides whether VAT stays in both the buy and the sale amounts of
                // this sheet.
                if (this.chkVatInclude4.IsChecked is true)
                {
                    sQuery += ", SUM(d.tot_amt) as buy_price, 0 as sale_price";
                }
                else
                {
                    sQuery += ", SUM(d.tot_amt - d.vat) as buy_price, 0 as sale_price";
                }

                // product_m is joined here when this test passes, and the test covers every
                // category combo, so p exists whenever the pc joins below refer to it.
                if (fbProduct.Code != "" || fbProduct.ResultMutiCode != "" || fbProduct.ResultMutiCode != null || cmbProductCategory.SelectedIndex != 0 || cmbProductGroup1.SelectedIndex > 0 || cmbProductGroup2.SelectedIndex > 0)
                {
                    // Three fixed "(" pair with the buy_d, customers and product_m joins; the
                    // two-join form below opens two.
                    sQuery += " FROM " + sInnerJoinBrace + "(((buy_m as s";
                    sQuery += " INNER JOIN buy_d as d on (s.midx = d.midx))";
                    sQuery += " INNER JOIN customers as c on (s.ccode = c.code))";
                    sQuery += " INNER JOIN product_m as p on (d.pcode = p.code))";
                }
                else
                {
                    sQuery += " FROM " + sInnerJoinBrace + "((buy_m as s";
                    sQuery += " INNER JOIN buy_d as d on (s.midx = d.midx))";
                    sQuery += " INNER JOIN customers as c on (s.ccode = c.code))";
                }

                if (cmbProductCategory.SelectedIndex > 0)
                {
                    sQuery += " INNER JOIN product_category as pc1 on (p.prod_cate_code = pc1.code))";
                }
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    sQuery += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code))";
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    sQuery += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code))";
                }

                sQuery += _sWHERE;

                // Grouping by the formatted text gives one row per calendar month within each
                // half.
                sQuery += " GROUP BY DATE_FORMAT(s.dealdate, '%Y-%m')";
            }
            //원가 기준 검색 시
            else
            {
                // Cost branch: the buy column is filled from sales lines, so diff_price becomes
                // sales minus cost of sales for the month.
                sQuery += " SELECT DATE_FORMAT(s.dealdate, '%Y-%m') as dealdate";
                // cost_amt comes from sale_d, and there is no VAT choice on this side.
                sQuery += ", SUM(d.cost_amt) as buy_price, 0 as sale_price";

                if (fbProduct.Code != "" || fbProduct.ResultMutiCode != "" || fbProduct.ResultMutiCode != null || cmbProductCategory.SelectedIndex != 0 || cmbProductGroup1.SelectedIndex > 0 || cmbProductGroup2.SelectedIndex > 0)
                {
                    sQuery += " FROM " + sInnerJoinBrace + "(((sale_m as s";
                    sQuery += " INNER JOIN sale_d as d on (s.midx = d.midx))";
                    sQuery += " INNER JOIN customers as c on (s.ccode = c.code))";
                    sQuery += " INNER JOIN product_m as p on (d.pcode = p.code))";
                }
                else
                {
                    sQuery += " FROM ((sale_m as s";
                    sQuery += " INNER JOIN sale_d as d on (s.midx = d.midx))";
                    sQuery += " INNER JOIN customers as c on (s.ccode = c.code))";
                }

                if (cmbProductCategory.SelectedIndex > 0)
                {
                    sQuery += " INNER JOIN product_category as pc1 on (p.prod_cate_code = pc1.code))";
                }
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    sQuery += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code))";
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    sQuery += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code))";
                }

                sQuery += _sWHERE;

                sQuery += " GROUP BY DATE_FORMAT(s.dealdate, '%Y-%m')";
            }


            // Sales half: always read from sale_m and sale_d, with zero in the buy column.
            sQuery += " UNION ALL";
            sQuery += " SELECT DATE_FORMAT(s.dealdate, '%Y-%m') as dealdate";
            if (this.chkVatInclude4.IsChecked is true)
            {
                sQuery += ", 0 as buy_price, SUM(d.tot_amt) as sale_price";
            }
            else
            {
                sQuery += ", 0 as buy_price, SUM(d.tot_amt - d.vat) as sale_price";
            }

            if (fbProduct.Code != "" || fbProduct.ResultMutiCode != "" || fbProduct.ResultMutiCode != null || cmbProductCategory.SelectedIndex != 0 || cmbProductGroup1.SelectedIndex > 0 || cmbProductGroup2.SelectedIndex > 0)
            {
                sQuery += " FROM " + sInnerJoinBrace + "(((sale_m as s";
                sQuery += " INNER JOIN sale_d as d on (s.midx = d.midx))";
                sQuery += " INNER JOIN customers as c on (s.ccode = c.code))";
                sQuery += " INNER JOIN product_m as p on (d.pcode = p.code))";
            }
            else
            {
                sQuery += " FROM " + sInnerJoinBrace + "((sale_m as s";
                sQuery += " INNER JOIN sale_d as d on (s.midx = d.midx))";
                sQuery += " INNER JOIN customers as c on (s.ccode = c.code))";
            }
            if (cmbProductCategory.SelectedIndex > 0)
            {
                sQuery += " INNER JOIN product_category as pc1 on (p.prod_cate_code = pc1.code))";
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sQuery += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code))";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sQuery += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code))";
            }

            sQuery += _sWHERE;

            sQuery += " GROUP BY DATE_FORMAT(s.dealdate, '%Y-%m')";
            // Outer query adds the halves per month. For example, buy 80000 and sale 100000 in one
            // month become a single row with diff_price 20000. Sorting on the "YYYY-MM" text gives
            // chronological order.
            sQuery += ") as a";
            sQuery += " GROUP BY a.dealdate";
            sQuery += " ORDER BY a.dealdate";


            // Errors are reported through GMod.ExceptionCommon, and m_dtTable5 stays null from the
            // reset done in RefreshSheet5.
            try
            {
                m_dtTable5 = GVar.Db.GetDataTable(sQuery);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
            }
        }

        /// <summary>
        /// Sets every entry of m_TotalSummaryValue6 to zero; RefreshSheet6 calls it only when the
        /// array exists.
        /// </summary>
        private void TotalSummaryValueClear6()
        {
            for (int i = 0; i < this.m_TotalSummaryValue6.Length; i++)
            {
                this.m_TotalSummaryValue6[i] = 0;
            }
        }

        /// <summary>
        /// 내역 조회 버튼 클릭 이벤트
        /// </summary>
        private void RefreshSheet6(bool isSkipMsgBox = false)
        {
            // Same flow as RefreshSheet5, but it fills the daily sheet: reset, build the WHERE
            // text, query through Refresh_Sheet6_1, then bind or report.
            this.dataGridTab6.ItemsSource = null;

            m_dtTable6 = null;

            if (m_TotalSummaryValue6 != null)
                TotalSummaryValueClear6();

            Cursor = System.Windows.Input.Cursors.Wait;

            string sWHERE = string.Empty;

            // 공유거래처&타사업장내역보여주기 설정 & 사무실코드
            if (m_cfgForm.GetValue("매입매출집계_공유거래처타사업장내역보기", false.ToString()) == true.ToString())
            {
                // Office scope works as on sheet 5; both branches begin the WHERE clause, so every
                // later condition can start with AND.
                sWHERE = sWHERE + " WHERE (c.ocode = " + GVar.LoginUser.OfficeCode.ToString() + " OR c.custshare = true)";
            }
            else
            {
                sWHERE = " WHERE c.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }

            if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
            {
                if (fbCustomersBuy.Code != string.Empty)
                {
                    sWHERE = sWHERE + " AND c.code = " + int.Parse(fbCustomersBuy.Code).ToString();
                }
            }
            else
            {
                sWHERE += string.Format(" AND c.code {0}", fbCustomersBuy.ResultMutiCode);
            }

            if (fbCustomersBuy.Code == string.Empty)
            {
                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                {
                    if (checkbox1.IsChecked == true)
                    {
                        sWHERE = sWHERE + " AND c.biztype = " + ((int)BizMode.SALE).ToString();
                    }

                    if (cmbCustomerCategory.SelectedIndex > 0)
                    {
                        sWHERE = sWHERE + " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue?.ToString();
                    }

                    if (cmbCustomerCategory2.SelectedIndex > 0)
                    {
                        sWHERE = sWHERE + " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue?.ToString();
                    }

                    if (cmbCustomerCategory3.SelectedIndex > 0)
                    {
                        sWHERE = sWHERE + " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue?.ToString();
                    }

                    if (bool.Parse(m_cfgForm.GetValue("매입매출집계_관리안함업체제외", "false")) == true)
                    {
                        sWHERE += " AND c.hidden = 0";
                    }
                }
            }

            //Marsa는 전체가능여부 체크만 확인
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (GVar.Auth.IsEnabledTotalCustomerYn == false)
                {
                    sWHERE += string.Format(" AND c.charge_code = {0}", GVar.LoginUser.UserCode);
                }
            }
            //Marsa사용 안하면 2016-09-06
            //"(GV)OtherCustCharge_3CS"(다른사람거래처조회) 권한이 없으면 담당 영업사원 거래처만 출력
            else if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", DbObject.AuthorityType.VIEW_OR_USE, false) == false)
            {
                sWHERE += string.Format(" AND (c.charge_code = {0}", GVar.LoginUser.UserCode);
                sWHERE += string.Format(" OR c.charge_code2 = {0})", GVar.LoginUser.UserCode);
            }

            // Both dates are inclusive, and the day granularity of the query depends only on the
            // DATE_FORMAT pattern in Refresh_Sheet6_1.
            sWHERE += string.Format(" AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);

            if (fbEmployees.Code != string.Empty)
            {
                if (CmbUserType.SelectedIndex == 0)
                {
                    sWHERE = sWHERE + " AND c.charge_code = " + int.Parse(fbEmployees.Code).ToString();
                }
                else
                {
                    sWHERE = sWHERE + " AND d.charge_code = " + int.Parse(fbEmployees.Code).ToString();
                }
            }

            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    sWHERE = sWHERE + " AND p.code = " + int.Parse(fbProduct.Code).ToString();
                }

            }
            else
            {
                sWHERE += string.Format(" AND p.code {0}", fbProduct.ResultMutiCode);
            }


            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code == string.Empty)
                {
                    if (fbProduct.Text != string.Empty)
                    {
                        sWHERE = sWHERE + " AND p.name LIKE '" + fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";
                    }

                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        sWHERE = sWHERE + " AND pc1.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString().Replace("\\", "\\\\").Replace("'", "''") + "%'";
                    }
                }
            }

            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sWHERE = sWHERE + " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
            }

            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sWHERE = sWHERE + " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
            }

            // 2023-08-16 프로젝트 Add-on
            if (GVar.ConfigDB.AddonProjectManage && fbProject.Code != string.Empty)
            {
                sWHERE = sWHERE + " AND d.gcode = " + int.Parse(fbProject.Code).ToString();
            }


            // Fills m_dtTable6; a null result afterwards means the query failed.
            Refresh_Sheet6_1(sWHERE);


            Cursor = System.Windows.Input.Cursors.Arrow;

            if (m_dtTable6 == null)
                return;

            if (m_dtTable6.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO);
                return;
            }

            this.dataGridTab6.ItemsSource = m_dtTable6;

            if (m_dtTable6.Rows.Count > 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC);
            }
        }

        /// <summary>
        /// 시트6. 매출/매입 집계표- 내역 쿼리- 일별
        /// </summary>
        /// <param name="_sWHERE">조회 조건</param>
        private void Refresh_Sheet6_1(string _sWHERE)
        {
            // Builds daily totals keyed by "YYYY-MM-DD" text, purchases against sales, merged per
            // day into m_dtTable6. There is no cost-of-sales option here, and VAT handling follows
            // chkVatInclude5.
            string sQuery = string.Empty;
            string sInnerJoinBrace = string.Empty;
            if (cmbProductCategory.SelectedIndex > 0)
            {
                sInnerJoinBrace += "(";
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sInnerJoinBrace += "(";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sInnerJoinBrace += "(";
            }

            //조회
            sQuery = " SELECT a.dealdate, SUM(a.buy_price) as buy_price, SUM(a.sale_price) as sale_price, SUM(a.sale_price) - SUM(a.buy_price) as diff_price FROM (";

            // Formatting the date to day precision makes each inner GROUP BY produce one row per
            // day for its half.
            sQuery += " SELECT DATE_FORMAT(s.dealdate, '%Y-%m-%d') as dealdate";
            if (this.chkVatInclude5.IsChecked is true)
            {
                sQuery += ", SUM(d.tot_amt) as buy_price, 0 as sale_price";
            }
            else
            {
                sQuery += ", SUM(d.tot_amt - d.vat) as buy_price, 0 as sale_price";
            }

            // Joins product_m whenever a product or any category combo is set, so the pc joins and
            // the p.* conditions in the WHERE text have their alias.
            if (fbProduct.Code != "" || fbProduct.ResultMutiCode != "" || fbProduct.ResultMutiCode != null || cmbProductCategory.SelectedIndex != 0 || cmbProductGroup1.SelectedIndex > 0 || cmbProductGroup2.SelectedIndex > 0)
            {
                sQuery += " FROM " + sInnerJoinBrace + "(((buy_m as s";
                sQuery += " INNER JOIN buy_d as d on (s.midx = d.midx))";
                sQuery += " INNER JOIN customers as c on (s.ccode = c.code))";
                sQuery += " INNER JOIN product_m as p on (d.pcode = p.code))";
            }
            else
            {
                sQuery += " FROM " + sInnerJoinBrace + "((buy_m as s";
                sQuery += " INNER JOIN buy_d as d on (s.midx = d.midx))";
                sQuery += " INNER JOIN customers as c on (s.ccode = c.code))";
            }

            if (cmbProductCategory.SelectedIndex > 0)
            {
                sQuery += " INNER JOIN product_category as pc1 on (p.prod_cate_code = pc1.code))";
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sQuery += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code))";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sQuery += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code))";
            }

            sQuery += _sWHERE;

            sQuery += " GROUP BY DATE_FORMAT(s.dealdate, '%Y-%m-%d')";

            // The sales half reuses the same joins and WHERE text, with zero in buy_price, so the
            // outer SUMs simply add the halves.
            sQuery += " UNION ALL";
            sQuery += " SELECT DATE_FORMAT(s.dealdate, '%Y-%m-%d') as dealdate";
            if (this.chkVatInclude5.IsChecked is true)
            {
                sQuery += ", 0 as buy_price, SUM(d.tot_amt) as sale_price";
            }
            else
            {
                sQuery += ", 0 as buy_price, SUM(d.tot_amt - d.vat) as sale_price";
            }

            if (fbProduct.Code != "" || fbProduct.ResultMutiCode != "" || fbProduct.ResultMutiCode != null || cmbProductCategory.SelectedIndex != 0 || cmbProductGroup1.SelectedIndex > 0 || cmbProductGroup2.SelectedIndex > 0)
            {
                sQuery += " FROM " + sInnerJoinBrace + "(((sale_m as s";
                sQuery += " INNER JOIN sale_d as d on (s.midx = d.midx))";
                sQuery += " INNER JOIN customers as c on (s.ccode = c.code))";
                sQuery += " INNER JOIN product_m as p on (d.pcode = p.code))";
            }
            else
            {
                sQuery += " FROM " + sInnerJoinBrace + "((sale_m as s";
                sQuery += " INNER JOIN sale_d as d on (s.midx = d.midx))";
                sQuery += " INNER JOIN customers as c on (s.ccode = c.code))";
            }

            if (cmbProductCategory.SelectedIndex > 0)
            {
                sQuery += " INNER JOIN product_category as pc1 on (p.prod_cate_code = pc1.code))";
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sQuery += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code))";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sQuery += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code))";
            }

            sQuery += _sWHERE;

            sQuery += " GROUP BY DATE_FORMAT(s.dealdate, '%Y-%m-%d')";
            sQuery += " ORDER BY dealdate";

            // The outer GROUP BY merges the purchase and sale row of each day into one row.
            sQuery += ") as a";
            sQuery += " GROUP BY a.dealdate";

            // A failure is reported by GMod.ExceptionCommon, and m_dtTable6 stays null, which
            // RefreshSheet6 treats as no result.
            try
            {
                m_dtTable6 = GVar.Db.GetDataTable(sQuery);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);
            }
        }
    }
}
