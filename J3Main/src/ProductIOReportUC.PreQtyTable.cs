/*
 * Runs one SQL query that sums, per product and storehouse, the signed stock quantity changes over
 * the report range. It returns them as a DataTable with iType, pcode, scode and pre_qty. The query
 * is a UNION ALL of branches, each tagged by a literal iType: stock_begin 1, stock_edit 2,
 * purchases 3, moves in 4 and out 6, sales 5, and set components bought 8 and sold 7. Branches 11,
 * 9 and 10 are added only under add-on flags. Inflows keep their sign and outflows are multiplied
 * by -1. Every branch reads the same form controls at call time, and the outer query adds them per
 * pcode and scode.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

using MjLib;


using DevExpress.Xpf.Printing;

using NAudio.Wave;
using Newtonsoft.Json;
using System.Windows.Controls.Primitives;
using DevExpress.XtraPrinting;
using System.Windows.Threading;

namespace J3Main
{
    public partial class ProductIOReportUC : MdiChildCommon
    {
        #region -> 기간입출내역 GetPreQtySQL_Datatable

        /// <summary>
        /// sJOIN is raw join text placed after each branch's own joins in every branch except the
        /// set and move ones. sWHERE is pasted after WHERE conditions, so it must begin with AND or
        /// be empty; the move branches skip it. The date strings go between quotes as passed, since
        /// the yyyy-MM-dd specifier is ignored for string arguments.
        /// </summary>
        private DataTable GetPreQtySQL_Datatable(string sJOIN, string sWHERE, string sDateFrom, string sDateTo, ref string sReturnSql)
        {
            string Sql = string.Empty;
            // The name is read once. A null Text becomes empty, and each single quote is doubled
            // so the name fits inside a SQL string literal: a'b becomes a''b.
            string productName = (fbProduct.Text ?? string.Empty).Replace("'", "''");

            // Clears GetPreQtySQL_Dt. The table built here is returned to the caller, not stored
            // in that member.
            GetPreQtySQL_Dt = null;

            // The outer SELECT sums pre_qty of all branches per pcode and scode. MIN(a.iType)
            // keeps the lowest tag among the contributing branches, so a product with stock_begin
            // rows (1) and sales (5) reports iType 1.
            Sql += "  SELECT MIN(a.iType) AS iType, a.pcode, a.scode, SUM(a.pre_qty) AS pre_qty FROM ( ";

            //기초재고
            Sql += " SELECT 1 AS iType, s.pcode, s.scode, SUM(s.qty) AS pre_qty ";
            Sql += " FROM ";

            // Joins use nested-parenthesis form. Before the first table, one "(" is opened for
            // each join that will follow, and each conditional join later closes one. The opening
            // and the closing for a join sit under the same condition. Adding or removing a join
            // needs both sides changed together, or the statement no longer parses.
            if (GVar.ConfigDB.AddonOfficesDirector) { Sql += " ("; }

            if (fbProduct.Text == string.Empty)
            {
                if (cmbProductCategory.SelectedIndex > 0)
                {
                    Sql += "(";
                }
            }

            if (cmbProductGroup1.SelectedIndex > 0)
            {
                Sql += "(";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                Sql += "(";
            }

            // The "((" opened when any product filter is set is not closed by this branch's own
            // joins. The statement balances only if the sJOIN text appended after them closes
            // those two parentheses.
            if (fbProduct.Code != string.Empty || fbProduct.Text != string.Empty || fbProduct.ResultMutiCode != string.Empty) { Sql += "(("; }

            // Set lines are kept out of branches 1 to 5. Their component quantities are booked
            // separately by branches 8 and 7 from the buy_d_set and sale_d_set rows.
            Sql += " (stock_begin AS s INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0) "; //세트제품에 대한 입고 처리를 제외하기 위해 사용
            Sql += ")";
            // With AddonOfficesDirector, rows are limited to offices listed as sub_ocode under the
            // logged-in user's office. This join closes the parenthesis opened for it before the
            // first table.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                Sql += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
                Sql += ")";
            }
            // product_category is joined only when no name is typed and a category is chosen. This
            // branch writes no condition on pc itself, so only text arriving through sWHERE can
            // use that alias.
            if (fbProduct.Text == string.Empty)
            {
                if (cmbProductCategory.SelectedIndex > 0)
                {
                    Sql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                    Sql += ")";
                }
            }

            if (cmbProductGroup1.SelectedIndex > 0)
            {
                Sql += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                Sql += ")";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                Sql += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                Sql += ")";
            }

            Sql += sJOIN;
            // With chkTerm checked, the branch takes the stock_begin month of sDateFrom. The
            // dashes are removed and six digits kept, so a value shaped 1234-56-78 gives 123456.
            // The fixed lowest date tested here maps to month 000000. The month is emitted
            // unquoted, so it is compared as the number it spells.
            if (chkTerm.IsChecked == true)
            {
                string agoDayDT = "000000";

                if (sDateFrom == "1900-01-01")
                {
                    agoDayDT = "000000";
                }
                else
                {
                    agoDayDT = sDateFrom.Replace("-", "").Substring(0, 6);
                }

                Sql = Sql + " WHERE s.yyyymm = " + agoDayDT;
            }
            else
            {
                // With chkTerm unchecked, only month 000000 of stock_begin is read. Every other
                // branch gets WHERE 1 <> 1 and returns no rows, so the result holds only those
                // rows.
                Sql += " WHERE s.yyyymm = 000000 ";
            }
            // SelectedIndex 0 counts as no selection on every combo box. From index 1 on,
            // SelectedValue is concatenated into the SQL without quotes.
            if (cmbOffice.SelectedIndex > 0)
            {
                Sql = Sql + " AND s.ocode = " + cmbOffice.SelectedValue.ToString();
            }

            // The pc2 and pc3 conditions refer to aliases that exist only because the matching
            // joins above were added under the same SelectedIndex test.
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                Sql = Sql + " AND pc2.code = " + cmbProductGroup1.SelectedValue;
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                Sql = Sql + "  AND pc3.code = " + cmbProductGroup2.SelectedValue;
            }

            // sWHERE comes after the branch's own conditions and before GROUP BY. Each branch
            // groups by pcode and storehouse, so the outer sum receives at most one row per pair
            // from each branch.
            Sql += sWHERE;
            Sql += " GROUP BY s.pcode, s.scode";

            //재고조정
            Sql += " UNION ALL";
            // Branch 2 sums stock_edit quantities whose own dealdate lies in the range. BETWEEN
            // includes both end dates, and the 1 <> 1 condition empties the branch when chkTerm is
            // unchecked.
            Sql += " SELECT 2 AS iType, s.pcode, s.scode, SUM(s.qty) AS pre_qty ";
            Sql += " FROM (";

            if (GVar.ConfigDB.AddonOfficesDirector) { Sql += " ("; }

            if (fbProduct.Text == string.Empty)
            {
                if (cmbProductCategory.SelectedIndex > 0)
                {
                    Sql += "(";
                }
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                Sql += "(";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                Sql += "(";
            }

            if (fbProduct.Code != string.Empty || fbProduct.Text != string.Empty || fbProduct.ResultMutiCode != string.Empty) { Sql += "(("; }

            // The ")" after the ON clause closes the "(" written right after FROM; the conditional
            // joins then close their own parentheses.
            Sql += "stock_edit AS s INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0)) "; //세트제품에 대한 입고 처리를 제외하기 위해 사용

            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                Sql += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
                Sql += ")";
            }
            if (fbProduct.Text == string.Empty)
            {
                if (cmbProductCategory.SelectedIndex > 0)
                {
                    Sql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                    Sql += ")";
                }
            }

            if (cmbProductGroup1.SelectedIndex > 0)
            {
                Sql += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                Sql += ")";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                Sql += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                Sql += ")";
            }

            Sql += sJOIN;
            if (chkTerm.IsChecked == true)
            {
                Sql += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
            }
            else
            {
                Sql += " WHERE 1 <> 1";
            }


            if (cmbOffice.SelectedIndex > 0)
            {
                Sql = Sql + " AND s.ocode = " + cmbOffice.SelectedValue.ToString();
            }

            if (cmbProductGroup1.SelectedIndex > 0)
            {
                Sql = Sql + " AND pc2.code = " + cmbProductGroup1.SelectedValue;
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                Sql = Sql + "  AND pc3.code = " + cmbProductGroup2.SelectedValue;
            }

            Sql += sWHERE;
            Sql += " GROUP BY s.pcode, s.scode";

            //구매입고
            Sql += " UNION ALL";
            // Branch 3 adds buy_d lines joined to their buy_m header on midx. The date, office and
            // customer filters are read from the header.
            Sql += " SELECT 3 AS iType, s.pcode, s.scode, SUM(s.qty) AS pre_qty ";
            Sql += " FROM ((";

            if (GVar.ConfigDB.AddonOfficesDirector) { Sql += " ("; }

            // customers is joined only when one of the three customer category combos has a
            // selection. Its extra "(" is opened under exactly that test and closed after the
            // join.
            if (cmbCustomerCategory.SelectedIndex > 0
                    || cmbCustomerCategory2.SelectedIndex > 0
                    || cmbCustomerCategory3.SelectedIndex > 0)
            {
                Sql += "(";
            }

            if (fbProduct.Text == string.Empty)
            {
                if (cmbProductCategory.SelectedIndex > 0)
                {
                    Sql += "(";
                }
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                Sql += "(";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                Sql += "(";
            }

            if (fbProduct.Code != string.Empty || fbProduct.Text != string.Empty || fbProduct.ResultMutiCode != string.Empty) { Sql += "(("; }

            // The two "(" from FROM (( close after buy_d and after product_m. Set products are
            // dropped by set_yn = 0 as in branches 1 and 2.
            Sql += " buy_m AS m ";
            Sql += " INNER JOIN buy_d AS s ON (m.midx = s.midx)) INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0)) ";

            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                Sql += " INNER JOIN office_x_office ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
                Sql += ")";
            }

            // Customer categories are matched through the header's customer m.ccode. Each of the
            // three levels filters its own column, and they combine with AND.
            if (cmbCustomerCategory.SelectedIndex > 0
                || cmbCustomerCategory2.SelectedIndex > 0
                || cmbCustomerCategory3.SelectedIndex > 0)
            {
                Sql += " INNER JOIN customers AS c on (m.ccode = c.code)";
                Sql += ")";
            }
            if (fbProduct.Text == string.Empty)
            {
                if (cmbProductCategory.SelectedIndex > 0)
                {
                    Sql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                    Sql += ")";
                }
            }

            if (cmbProductGroup1.SelectedIndex > 0)
            {
                Sql += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                Sql += ")";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                Sql += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                Sql += ")";
            }

            Sql += sJOIN;
            if (chkTerm.IsChecked == true)
            {
                // The range test uses the buy_m header's dealdate, so every line of a slip counts
                // by the slip date.
                Sql += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
            }
            else
            {
                Sql += " WHERE 1 <> 1 ";
            }


            if (cmbOffice.SelectedIndex > 0)
            {
                Sql = Sql + " AND m.ocode = " + cmbOffice.SelectedValue.ToString();
            }

            if (cmbProductGroup1.SelectedIndex > 0)
            {
                Sql = Sql + " AND pc2.code = " + cmbProductGroup1.SelectedValue;
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                Sql = Sql + "  AND pc3.code = " + cmbProductGroup2.SelectedValue;
            }

            if (cmbCustomerCategory.SelectedIndex > 0)
            {
                Sql = Sql + " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue;
            }
            if (cmbCustomerCategory2.SelectedIndex > 0)
            {
                Sql = Sql + " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue;
            }
            if (cmbCustomerCategory3.SelectedIndex > 0)
            {
                Sql = Sql + " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue;
            }

            Sql += sWHERE;
            Sql += " GROUP BY s.pcode, s.scode";

            // With AddonBelnenor, makeord_belnenor_w line quantities under their sale_ord_m header
            // are subtracted and tagged 11.
            if (GVar.ConfigDB.AddonBelnenor)
            {
                //- 외주등록 추가(재고수불부 집계 후 출력테스트)
                Sql += " UNION ALL";
                Sql += " SELECT 11 AS iType, s.pcode, s.scode, SUM(s.qty) * -1 AS pre_qty";
                Sql += " FROM ((";

                if (GVar.ConfigDB.AddonOfficesDirector) { Sql += "("; }

                if (fbProduct.Text == string.Empty)
                {
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        Sql += "(";
                    }
                }
                if (fbProduct.Code != string.Empty || fbProduct.Text != string.Empty || fbProduct.ResultMutiCode != string.Empty) { Sql += "(("; }
                if (cmbCustomerCategory.SelectedIndex > 0
                    || cmbCustomerCategory2.SelectedIndex > 0 || cmbCustomerCategory3.SelectedIndex > 0)
                {
                    Sql += "(";
                }
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    Sql += "(";
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    Sql += "(";
                }

                // Unlike branches 1 to 3, product_m is joined here without a set_yn test, so set
                // products are included.
                Sql += " sale_ord_m AS m";
                Sql += " INNER JOIN makeord_belnenor_w AS s ON (m.midx = s.midx)";
                Sql += " )";
                Sql += " INNER JOIN product_m AS p ON (s.pcode = p.code)";
                Sql += " )";

                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    Sql += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
                    Sql += ")";
                }
                if (fbProduct.Text == string.Empty)
                {
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        Sql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                        Sql += ")";
                    }
                }

                // Here sJOIN comes before the optional customers, pc2 and pc3 joins. Those joins
                // and their closing parentheses follow the sJOIN text, unlike the order in
                // branches 1 to 3.
                Sql += sJOIN;
                if (cmbCustomerCategory.SelectedIndex > 0
                    || cmbCustomerCategory2.SelectedIndex > 0 || cmbCustomerCategory3.SelectedIndex > 0)
                {
                    // These are LEFT JOINs, but the equality conditions on c, pc2 and pc3 added
                    // below reject rows whose joined columns are NULL. Once a filter is set, the
                    // join therefore keeps only matched rows.
                    Sql += " LEFT JOIN customers AS c on (m.ccode = c.code)";
                    Sql += ")";
                }
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    Sql += " LEFT JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                    Sql += ")";
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    Sql += " LEFT JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                    Sql += ")";
                }

                if (chkTerm.IsChecked == true)
                {
                    Sql += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
                }
                else
                {
                    Sql += " WHERE 1 <> 1 ";
                }


                // The office filter reads ocode from the makeord_belnenor_w line, not from the
                // sale_ord_m header.
                if (cmbOffice.SelectedIndex > 0)
                {
                    Sql = Sql + " AND s.ocode = " + cmbOffice.SelectedValue.ToString();
                }

                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    Sql = Sql + " AND pc2.code = " + cmbProductGroup1.SelectedValue;
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    Sql = Sql + "  AND pc3.code = " + cmbProductGroup2.SelectedValue;
                }

                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    Sql = Sql + " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue;
                }
                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    Sql = Sql + " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue;
                }
                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    Sql = Sql + " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue;
                }
                Sql += sWHERE;
                Sql += " GROUP BY s.pcode, s.scode";
                //- 외주등록 추가(재고수불부 집계 후 출력테스트)
            }

            //생산입고
            if (GVar.ConfigDB.AddonJejoPro || GVar.ConfigDB.AddonBritetiaCST)
            {
                Sql += " UNION ALL";
                Sql += " SELECT 9 AS iType, s.pcode, s.scode, SUM(s.qty) AS pre_qty";
                Sql += " FROM ((";

                if (GVar.ConfigDB.AddonOfficesDirector) { Sql += "("; }

                if (fbProduct.Text == string.Empty)
                {
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        Sql += "(";
                    }
                }
                if (fbProduct.Code != string.Empty || fbProduct.Text != string.Empty || fbProduct.ResultMutiCode != string.Empty) { Sql += "(("; }
                if (cmbCustomerCategory.SelectedIndex > 0
                    || cmbCustomerCategory2.SelectedIndex > 0 || cmbCustomerCategory3.SelectedIndex > 0)
                {
                    Sql += "(";
                }
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    Sql += "(";
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    Sql += "(";
                }

                // makelist_d lines are joined to their makelist_m header on midx. The header
                // supplies dealdate, makemode and ccode, while the line supplies pcode, scode,
                // ocode and qty.
                Sql += " makelist_m AS m";
                Sql += " INNER JOIN makelist_d AS s ON(m.midx = s.midx)";
                Sql += " )";
                Sql += " INNER JOIN product_m AS p ON(s.pcode = p.code)";
                Sql += " )";

                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    Sql += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
                    Sql += ")";
                }
                if (fbProduct.Text == string.Empty)
                {
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        Sql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                        Sql += ")";
                    }
                }

                Sql += sJOIN;
                if (cmbCustomerCategory.SelectedIndex > 0
                    || cmbCustomerCategory2.SelectedIndex > 0 || cmbCustomerCategory3.SelectedIndex > 0)
                {
                    Sql += " LEFT JOIN customers AS c on (m.ccode = c.code)";
                    Sql += ")";
                }
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    Sql += " LEFT JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                    Sql += ")";
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    Sql += " LEFT JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                    Sql += ")";
                }

                if (chkTerm.IsChecked == true)
                {
                    Sql += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
                }
                else
                {
                    Sql += " WHERE 1 <> 1 ";
                }

                // makemode is compared as a number. This branch takes only headers with makemode
                // 1, and the subtracting branch 9 near the end takes makemode 0.
                Sql += " AND m.makemode = " + 1;
                if (cmbOffice.SelectedIndex > 0)
                {
                    Sql = Sql + " AND s.ocode = " + cmbOffice.SelectedValue.ToString();
                }

                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    Sql = Sql + " AND pc2.code = " + cmbProductGroup1.SelectedValue;
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    Sql = Sql + "  AND pc3.code = " + cmbProductGroup2.SelectedValue;
                }

                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    Sql = Sql + " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue;
                }
                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    Sql = Sql + " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue;
                }
                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    Sql = Sql + " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue;
                }
                Sql += sWHERE;
                Sql += " GROUP BY s.pcode, s.scode";

                //생산차감
                Sql += " UNION ALL";
                // The alias s names makelist_m itself, so its own pcode, scode, ocode and dealdate
                // are used. For a row with qty 10 and badqty 2, this branch adds 8 to that product
                // and storehouse.
                Sql += " SELECT 10 AS iType, s.pcode, s.scode, SUM(s.qty - s.badqty) AS pre_qty";
                Sql += " FROM (";

                if (GVar.ConfigDB.AddonOfficesDirector) { Sql += "("; }

                if (fbProduct.Text == string.Empty)
                {
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        Sql += "(";
                    }
                }
                if (fbProduct.Code != string.Empty || fbProduct.Text != string.Empty || fbProduct.ResultMutiCode != string.Empty) { Sql += "(("; }
                if (cmbCustomerCategory.SelectedIndex > 0
                    || cmbCustomerCategory2.SelectedIndex > 0 || cmbCustomerCategory3.SelectedIndex > 0)
                {
                    Sql += "(";
                }
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    Sql += "(";
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    Sql += "(";
                }

                // This branch has no line table. The parenthesis after product_m closes the one
                // written after FROM.
                Sql += " makelist_m AS s";
                Sql += " INNER JOIN product_m AS p ON(s.pcode = p.code)";
                Sql += ")";

                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    Sql += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
                    Sql += ")";
                }
                if (fbProduct.Text == string.Empty)
                {
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        Sql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                        Sql += ")";
                    }
                }

                Sql += sJOIN;
                if (cmbCustomerCategory.SelectedIndex > 0
                    || cmbCustomerCategory2.SelectedIndex > 0 || cmbCustomerCategory3.SelectedIndex > 0)
                {
                    // The customer comes from the makelist_m row's own ccode because this branch
                    // has no separate header.
                    Sql += " LEFT JOIN customers AS c on (s.ccode = c.code)";
                    Sql += ")";
                }
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    Sql += " LEFT JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                    Sql += ")";
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    Sql += " LEFT JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                    Sql += ")";
                }

                if (chkTerm.IsChecked == true)
                {
                    Sql += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
                }
                else
                {
                    Sql += " WHERE 1 <> 1 ";
                }

                // Only makelist_m rows with makemode 0 add their good quantity here.
                Sql += " AND s.makemode = " + 0;
                if (cmbOffice.SelectedIndex > 0)
                {
                    Sql = Sql + " AND s.ocode = " + cmbOffice.SelectedValue.ToString();
                }

                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    Sql = Sql + " AND pc2.code = " + cmbProductGroup1.SelectedValue;
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    Sql = Sql + "  AND pc3.code = " + cmbProductGroup2.SelectedValue;
                }

                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    Sql = Sql + " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue;
                }
                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    Sql = Sql + " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue;
                }
                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    Sql = Sql + " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue;
                }
                Sql += sWHERE;
                Sql += " GROUP BY s.pcode, s.scode";
            }

            //SET 상품의 판매 입고
            Sql += " UNION ALL";
            // Branch 8 books set components bought. Each buy_d line is joined to its buy_d_set
            // rows on midx and seq, and product and quantity come from the component row t. Stock
            // therefore lands on t.pcode in the line's storehouse scode.
            Sql += " SELECT 8 AS iType, t.pcode as pcode, s.scode, SUM(t.qty) AS pre_qty ";
            Sql += " FROM ";

            if (GVar.ConfigDB.AddonOfficesDirector) { Sql += " ("; }

            if (cmbCustomerCategory.SelectedIndex > 0
                || cmbCustomerCategory2.SelectedIndex > 0
                || cmbCustomerCategory3.SelectedIndex > 0)
            {
                Sql += " (";
            }

            if (fbProduct.Text == string.Empty)
            {
                if (cmbProductCategory.SelectedIndex > 0)
                {
                    Sql += "(";
                }
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                Sql += "(";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                Sql += "(";
            }

            if ((fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0) || fbProduct.Text != string.Empty) { Sql += "("; }

            // The four "(" open here close in turn after buy_d, buy_d_set, product_m and
            // product_set. When enabled, the office join closes the " (" written before them with
            // the extra ")" at its end.
            Sql += " ((((buy_m AS m ";
            Sql += " INNER JOIN buy_d AS s ON (m.midx = s.midx)) ";
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                Sql += " INNER JOIN office_x_office ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
            }
            Sql += " INNER JOIN buy_d_set AS t ON (s.midx = t.midx  AND s.seq = t.seq )) ";
            Sql += " INNER JOIN product_m as p on (p.code = t.pcode)) ";
            // product_set is joined on the line's pcode as parent_pcode, so only buy_d lines whose
            // product is a set parent contribute.
            Sql += " INNER JOIN product_set AS ps ON (s.pcode = ps.parent_pcode))";

            if (cmbCustomerCategory.SelectedIndex > 0
                || cmbCustomerCategory2.SelectedIndex > 0
                || cmbCustomerCategory3.SelectedIndex > 0)
            {
                Sql += " INNER JOIN customers AS c on (m.ccode = c.code)";
                Sql += " )";
            }
            if (fbProduct.Text == string.Empty)
            {
                if (cmbProductCategory.SelectedIndex > 0)
                {
                    Sql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                    Sql += ")";
                }
            }

            if (cmbProductGroup1.SelectedIndex > 0)
            {
                Sql += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                Sql += ")";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                Sql += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                Sql += ")";
            }

            // The product filter here is a join to j1, a list of product codes. It holds the
            // chosen code, or the codes whose name matches productName, plus the child_pcode of
            // each product_set row whose parent is in that set. For code 100 with children 101 and
            // 102, j1 holds 100, 101 and 102, and a component row stays when t.pcode is among
            // them.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    Sql += " INNER JOIN ( SELECT a.pcode FROM(";
                    Sql += " SELECT a.code AS pcode FROM product_m AS a";
                    Sql += " WHERE";
                    Sql = Sql + " a.code = " + fbProduct.Code;
                    Sql += " UNION ALL";
                    Sql += " SELECT a.child_pcode AS pcode FROM product_set AS a";
                    Sql += " INNER JOIN";
                    Sql += " (SELECT a.code FROM product_m AS a";
                    Sql += " WHERE";
                    Sql = Sql + " a.code = " + fbProduct.Code;
                    Sql += " GROUP BY a.code";
                    Sql += " ) AS b ON a.parent_pcode = b.code) AS a";
                    Sql += " GROUP BY a.pcode";
                    Sql += ") AS j1";
                    Sql += " ON t.pcode = j1.pcode )";
                }
                else
                {
                    if (fbProduct.Text != string.Empty)
                    {
                        Sql += " INNER JOIN ( SELECT a.pcode FROM(";
                        Sql += " SELECT a.code AS pcode FROM product_m AS a";
                        Sql += " WHERE";
                        Sql = Sql + " a.name LIKE '" + productName + "'";
                        Sql += " UNION ALL";
                        Sql += " SELECT a.child_pcode AS pcode FROM product_set AS a";
                        Sql += " INNER JOIN";
                        Sql += " (SELECT a.code FROM product_m AS a";
                        Sql += " WHERE";
                        Sql = Sql + " a.name LIKE '" + productName + "'";
                        Sql += " GROUP BY a.code";
                        Sql += " ) AS b ON a.parent_pcode = b.code) AS a";
                        Sql += " GROUP BY a.pcode";
                        Sql += ") AS j1";
                        Sql += " ON t.pcode = j1.pcode )";
                    }
                    // With no code above zero and no name but a category chosen, the category
                    // prefix test is appended to sWHERE rather than to Sql. sWHERE is a by-value
                    // parameter, so the caller's string is untouched. Every branch after this one
                    // that appends sWHERE also gets the test.
                    if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                    {
                        sWHERE = sWHERE + " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue + "%'";
                    }
                }
            }
            else
            {
                // A non-empty ResultMutiCode takes precedence over Code and Text. It is pasted
                // after a.code as raw condition text, so it must start with an operator, for
                // example an IN list.
                Sql += " INNER JOIN  ( SELECT a.pcode FROM(";
                Sql += " SELECT a.code AS pcode FROM product_m AS a";
                Sql += " WHERE";
                Sql += string.Format(" a.code  {0}", fbProduct.ResultMutiCode);
                Sql += " UNION ALL";
                Sql += " SELECT a.child_pcode AS pcode FROM product_set AS a";
                Sql += " INNER JOIN";
                Sql += " (SELECT a.code FROM product_m AS a";
                Sql += " WHERE";
                Sql += string.Format(" a.code  {0}", fbProduct.ResultMutiCode);
                Sql += " GROUP BY a.code";
                Sql += " ) AS b ON a.parent_pcode = b.code) AS a";
                Sql += " GROUP BY a.pcode";
                Sql += ") AS j1 ";
                Sql += " ON t.pcode = j1.pcode )";
            }

            // Dates, office and customer filters here use the buy_m header, as in branch 3.
            if (chkTerm.IsChecked == true)
            {
                Sql += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
            }
            else
            {
                Sql += " WHERE 1 <> 1 ";
            }

            if (cmbProductGroup1.SelectedIndex > 0)
            {
                Sql = Sql + " AND pc2.code = " + cmbProductGroup1.SelectedValue;
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                Sql = Sql + "  AND pc3.code = " + cmbProductGroup2.SelectedValue;
            }
            if (cmbOffice.SelectedIndex > 0)
            {
                Sql = Sql + " AND m.ocode = " + cmbOffice.SelectedValue.ToString();
            }
            if (cmbCustomerCategory.SelectedIndex > 0)
            {
                Sql = Sql + " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue;
            }
            if (cmbCustomerCategory2.SelectedIndex > 0)
            {
                Sql = Sql + " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue;
            }
            if (cmbCustomerCategory3.SelectedIndex > 0)
            {
                Sql = Sql + " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue;
            }

            // Component rows with t.pcode 1 and lines with slip_type 11 are left out; branches 5
            // and 7 apply the same slip_type test.
            Sql += " AND t.pcode <> 1 ";
            Sql += " AND s.slip_type <> " + 11;
            Sql += sWHERE;
            Sql += " GROUP BY t.pcode, s.scode ";
            //이동입고
            Sql += " UNION ALL";
            // Branch 4 credits stock_move quantities to the receiving storehouse scode_i, renamed
            // scode so the union columns line up; branch 6 debits the same rows from scode_o. The
            // move branches take neither sJOIN, sWHERE nor the office_x_office join.
            Sql += " SELECT 4 AS iType, s.pcode, s.scode_i AS scode, SUM(s.qty) AS pre_qty  ";
            Sql += " FROM (";

            if (fbProduct.Text == string.Empty)
            {
                if (cmbProductCategory.SelectedIndex > 0)
                {
                    Sql += "(";
                }
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                Sql += " (";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                Sql += "(";
            }

            // This single "(" opens when a product code above zero or a name is set, and the j2
            // join below closes it. int.Parse runs only on a non-empty Code because && stops at
            // the first false operand.
            if ((fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0) || fbProduct.Text != string.Empty) { Sql += "("; }

            Sql += "stock_move AS s INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0) ";
            Sql += ")";

            if (fbProduct.Text == string.Empty)
            {
                if (cmbProductCategory.SelectedIndex > 0)
                {
                    Sql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                    Sql += ")";
                }
            }

            if (cmbProductGroup1.SelectedIndex > 0)
            {
                Sql += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                Sql += " )";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                Sql += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                Sql += ")";
            }

            // j2 is built like j1 in branch 8, but it is matched on p.code, the moved product
            // itself.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    Sql += " INNER JOIN (SELECT a.pcode FROM(";
                    Sql += " SELECT a.code AS pcode FROM product_m AS a";
                    Sql += " WHERE";
                    Sql = Sql + " a.code = " + fbProduct.Code;
                    Sql += " UNION ALL";
                    Sql += " SELECT a.child_pcode AS pcode FROM product_set AS a";
                    Sql += " INNER JOIN";
                    Sql += " (SELECT a.code FROM product_m AS a";
                    Sql += " WHERE";
                    Sql = Sql + " a.code = " + fbProduct.Code;
                    Sql += " GROUP BY a.code";
                    Sql += " ) AS b ON a.parent_pcode = b.code) AS a";
                    Sql += " GROUP BY a.pcode";
                    Sql += ") AS j2 ";
                    Sql += " ON p.code = j2.pcode )";
                }
                else if (fbProduct.Text != string.Empty)
                {
                    Sql += " INNER JOIN ( SELECT a.pcode FROM(";
                    Sql += " SELECT a.code AS pcode FROM product_m AS a";
                    Sql += " WHERE";
                    Sql = Sql + " a.name LIKE '" + productName + "'";
                    Sql += " UNION ALL";
                    Sql += " SELECT a.child_pcode AS pcode FROM product_set AS a";
                    Sql += " INNER JOIN";
                    Sql += " (SELECT a.code FROM product_m AS a";
                    Sql += " WHERE";
                    Sql = Sql + " a.name LIKE '" + productName + "'";
                    Sql += " GROUP BY a.code";
                    Sql += " ) AS b ON a.parent_pcode = b.code) AS a";
                    Sql += " GROUP BY a.pcode";
                    Sql += ") AS j2 ";
                    Sql += " ON p.code = j2.pcode )";
                }
            }
            else
            {
                Sql += " INNER JOIN  ( SELECT a.pcode FROM (";
                Sql += " SELECT a.code AS pcode FROM product_m AS a";
                Sql += " WHERE";
                Sql += string.Format(" a.code  {0}", fbProduct.ResultMutiCode);
                Sql += " UNION ALL";
                Sql += " SELECT a.child_pcode AS pcode FROM product_set AS a";
                Sql += " INNER JOIN";
                Sql += " (SELECT a.code FROM product_m AS a";
                Sql += " WHERE";
                Sql += string.Format(" a.code  {0}", fbProduct.ResultMutiCode);
                Sql += " GROUP BY a.code";
                Sql += " ) AS b ON a.parent_pcode = b.code) AS a";
                Sql += " GROUP BY a.pcode";
                Sql += ") as j2";
                Sql += " ON p.code = j2.pcode )";
            }

            // The range test uses the stock_move row's own dealdate.
            if (chkTerm.IsChecked == true)
            {
                Sql += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
            }
            else
            {
                Sql += " WHERE 1 <> 1 ";
            }

            //입고창고 출고창고 달라야함.
            if (GVar.ConfigDB.AddonWms)
            {
                // The codes are concatenated before comparing, so office and storehouse must both
                // match for a move to be dropped. Such a move changes neither branch 4 nor branch
                // 6.
                Sql += " AND CONCAT(s.ocode_o, s.scode_o) <> CONCAT(s.ocode_i, s.scode_i)";
            }

            if (cmbProductGroup1.SelectedIndex > 0)
            {
                Sql = Sql + " AND pc2.code = " + cmbProductGroup1.SelectedValue;
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                Sql = Sql + "  AND pc3.code = " + cmbProductGroup2.SelectedValue;
            }

            // Office and storehouse filters use the receiving side, ocode_i and scode_i, matching
            // the storehouse credited by this branch.
            if (cmbOffice.SelectedIndex > 0)
            {
                Sql = Sql + " AND s.ocode_i = " + cmbOffice.SelectedValue.ToString();
            }
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                Sql = Sql + " AND s.scode_i = " + cmbStoreHouses.SelectedValue.ToString();
            }

            // The category prefix test applies only when there is no multi-code list, no code
            // above zero and no name. The Code check short-circuits, so an empty code is never
            // parsed. A selected value 01 keeps category codes 01, 0101 and 0199.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code == string.Empty || int.Parse(fbProduct.Code) == 0)
                {
                    if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                    {
                        Sql = Sql + " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue + "%'";
                    }
                }
            }
            Sql += " GROUP BY s.pcode, s.scode_i ";

            //판매출고
            Sql += " UNION ALL";
            // Branch 5 subtracts sale_d lines of non-set products. If 5 were bought and 3 sold in
            // range, the outer sum gives 5 + (-3) = 2.
            Sql += " SELECT 5 AS iType, s.pcode, s.scode, SUM(s.qty)*-1 AS pre_qty ";
            Sql += " FROM ";

            if (GVar.ConfigDB.AddonOfficesDirector) { Sql += "("; }

            if (cmbCustomerCategory.SelectedIndex > 0
                    || cmbCustomerCategory2.SelectedIndex > 0
                    || cmbCustomerCategory3.SelectedIndex > 0)
            {
                Sql += "(";
            }

            if (fbProduct.Text == string.Empty)
            {
                if (cmbProductCategory.SelectedIndex > 0)
                {
                    Sql += "(";
                }
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                Sql += "(";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                Sql += "(";
            }

            if (fbProduct.Code != string.Empty || fbProduct.Text != string.Empty || fbProduct.ResultMutiCode != string.Empty) { Sql += "(("; }

            // The two "(" here close after sale_d and after product_m. With AddonOfficesDirector
            // on, the office join closes the "(" written before them with the extra ")" at its
            // end.
            Sql += " ((sale_m AS m ";
            Sql += " INNER JOIN sale_d AS s ON (m.midx = s.midx)) INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0)) ";

            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                Sql += " INNER JOIN office_x_office ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
            }

            if (cmbCustomerCategory.SelectedIndex > 0
                || cmbCustomerCategory2.SelectedIndex > 0
                || cmbCustomerCategory3.SelectedIndex > 0)
            {
                // customers is matched through the sale_m header's customer, and the three
                // category levels below filter its columns with AND.
                Sql += " INNER JOIN customers AS c on (m.ccode = c.code)";
                Sql += ")";
            }
            if (fbProduct.Text == string.Empty)
            {
                if (cmbProductCategory.SelectedIndex > 0)
                {
                    Sql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                    Sql += ")";
                }
            }

            if (cmbProductGroup1.SelectedIndex > 0)
            {
                Sql += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                Sql += ")";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                Sql += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                Sql += ")";
            }

            Sql += sJOIN;
            if (chkTerm.IsChecked == true)
            {
                Sql += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
            }
            else
            {
                Sql += " WHERE 1 <> 1 ";
            }


            if (cmbCustomerCategory.SelectedIndex > 0)
            {
                Sql = Sql + " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue;
            }
            if (cmbCustomerCategory2.SelectedIndex > 0)
            {
                Sql = Sql + " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue;
            }
            if (cmbCustomerCategory3.SelectedIndex > 0)
            {
                Sql = Sql + " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue;
            }

            // Sale lines with slip_type 11 are skipped, as in the set branches.
            Sql += " AND s.slip_type <> " + 11;
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                Sql = Sql + " AND pc2.code = " + cmbProductGroup1.SelectedValue;
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                Sql = Sql + "  AND pc3.code = " + cmbProductGroup2.SelectedValue;
            }

            if (cmbOffice.SelectedIndex > 0)
            {
                Sql = Sql + " AND m.ocode = " + cmbOffice.SelectedValue.ToString();
            }
            Sql += sWHERE;
            Sql += " GROUP BY s.pcode, s.scode";
            //이동출고
            Sql += " UNION ALL";
            // Branch 6 mirrors branch 4 on the sending side. The same stock_move rows, with
            // quantity times -1, are booked to scode_o and filtered by ocode_o and scode_o.
            Sql += " SELECT 6 AS iType, s.pcode, s.scode_o AS scode, SUM(s.qty)*-1 AS pre_qty ";
            Sql += " FROM (";

            if (fbProduct.Text == string.Empty)
            {
                if (cmbProductCategory.SelectedIndex > 0)
                {
                    Sql += "(";
                }
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                Sql += " (";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                Sql += "(";
            }

            if ((fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0) || fbProduct.Text != string.Empty) { Sql += "("; }

            // As in branch 4, set products are dropped by set_yn = 0, and the ")" after the ON
            // clause closes the parenthesis written after FROM.
            Sql += " stock_move AS s INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0) ";
            Sql += ")";

            if (fbProduct.Text == string.Empty)
            {
                if (cmbProductCategory.SelectedIndex > 0)
                {
                    Sql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                    Sql += " )";
                }
            }

            if (cmbProductGroup1.SelectedIndex > 0)
            {
                Sql += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                Sql += ")";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                Sql += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                Sql += ")";
            }

            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    Sql += " INNER JOIN (SELECT a.pcode FROM(";
                    Sql += " SELECT a.code AS pcode FROM product_m AS a";
                    Sql += " WHERE";
                    Sql = Sql + " a.code = " + fbProduct.Code;
                    Sql += " UNION ALL";
                    Sql += " SELECT a.child_pcode AS pcode FROM product_set AS a";
                    Sql += " INNER JOIN";
                    Sql += " (SELECT a.code FROM product_m AS a";
                    Sql += " WHERE";
                    Sql = Sql + " a.code = " + fbProduct.Code;
                    Sql += " GROUP BY a.code";
                    Sql += " ) AS b ON a.parent_pcode = b.code) AS a";
                    Sql += " GROUP BY a.pcode";
                    Sql += ") AS j2 ";
                    Sql += " ON p.code = j2.pcode )";
                }
                else if (fbProduct.Text != string.Empty)
                {
                    Sql += " INNER JOIN ( SELECT a.pcode FROM(";
                    Sql += " SELECT a.code AS pcode FROM product_m AS a";
                    Sql += " WHERE";
                    Sql = Sql + " a.name LIKE '" + productName + "'";
                    Sql += " UNION ALL";
                    Sql += " SELECT a.child_pcode AS pcode FROM product_set AS a";
                    Sql += " INNER JOIN";
                    Sql += " (SELECT a.code FROM product_m AS a";
                    Sql += " WHERE";
                    Sql = Sql + " a.name LIKE '" + productName + "'";
                    Sql += " GROUP BY a.code";
                    Sql += " ) AS b ON a.parent_pcode = b.code) AS a";
                    Sql += " GROUP BY a.pcode";
                    Sql += ") AS j2 ";
                    Sql += " ON p.code = j2.pcode )";
                }
            }
            else
            {
                Sql += " INNER JOIN  ( SELECT a.pcode FROM (";
                Sql += " SELECT a.code AS pcode FROM product_m AS a";
                Sql += " WHERE";
                Sql += string.Format(" a.code  {0}", fbProduct.ResultMutiCode);
                Sql += " UNION ALL";
                Sql += " SELECT a.child_pcode AS pcode FROM product_set AS a";
                Sql += " INNER JOIN";
                Sql += " (SELECT a.code FROM product_m AS a";
                Sql += " WHERE";
                Sql += string.Format(" a.code  {0}", fbProduct.ResultMutiCode);
                Sql += " GROUP BY a.code";
                Sql += " ) AS b ON a.parent_pcode = b.code) AS a";
                Sql += " GROUP BY a.pcode";
                Sql += ") as j2";
                Sql += " ON p.code = j2.pcode )";
            }

            if (chkTerm.IsChecked == true)
            {
                Sql += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
            }
            else
            {
                Sql += " WHERE 1 <> 1 ";
            }

            //입고창고 출고창고 달라야함.
            if (GVar.ConfigDB.AddonWms)
            {
                Sql += " AND CONCAT(s.ocode_o, s.scode_o) <> CONCAT(s.ocode_i, s.scode_i)";
            }

            if (cmbProductGroup1.SelectedIndex > 0)
            {
                Sql = Sql + " AND pc2.code = " + cmbProductGroup1.SelectedValue;
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                Sql = Sql + "  AND pc3.code = " + cmbProductGroup2.SelectedValue;
            }

            // The sending office and storehouse filters keep this branch aligned with the
            // storehouse it debits.
            if (cmbOffice.SelectedIndex > 0)
            {
                Sql = Sql + " AND s.ocode_o = " + cmbOffice.SelectedValue.ToString();
            }
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                Sql = Sql + " AND s.scode_o = " + cmbStoreHouses.SelectedValue.ToString();
            }

            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code == string.Empty || int.Parse(fbProduct.Code) == 0)
                {
                    if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                    {
                        Sql = Sql + " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue + "%'";
                    }
                }
            }
            Sql += " GROUP BY s.pcode, s.scode_o ";

            //SET 상품의 판매출고
            Sql += " UNION ALL";
            // Branch 7 mirrors branch 8 for sales. Component quantities in sale_d_set rows,
            // matched to their sale_d line on midx and seq, are subtracted from t.pcode in the
            // line's storehouse. Unlike branch 8 there is no product_set join, so every sale_d
            // line with set rows counts.
            Sql += " SELECT 7 AS iType,  t.pcode as pcode, s.scode, SUM(t.qty)*-1 AS pre_qty ";
            Sql += " FROM ";

            if (GVar.ConfigDB.AddonOfficesDirector) { Sql += " ("; }

            if (cmbCustomerCategory.SelectedIndex > 0
                || cmbCustomerCategory2.SelectedIndex > 0
                || cmbCustomerCategory3.SelectedIndex > 0)
            {
                Sql += "(";
            }

            if (fbProduct.Text == string.Empty)
            {
                if (cmbProductCategory.SelectedIndex > 0)
                {
                    Sql += "(";
                }
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                Sql += "(";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                Sql += "(";
            }

            if ((fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0) || fbProduct.Text != string.Empty) { Sql += "("; }

            // From here on each conditional join writes its own closing parenthesis in the same
            // string. For example, the customers join ends in "))": one for its ON clause and one
            // for its opening before FROM content.
            Sql += "(((sale_m AS m ";
            Sql += " INNER JOIN sale_d AS s ON (m.midx = s.midx)) ";
            Sql += " INNER JOIN sale_d_set AS t ON (s.midx = t.midx AND s.seq = t.seq)) ";
            Sql += " INNER JOIN product_m as p on (p.code = t.pcode)) ";

            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                Sql += " INNER JOIN office_x_office ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
            }

            if (cmbCustomerCategory.SelectedIndex > 0
                || cmbCustomerCategory2.SelectedIndex > 0
                || cmbCustomerCategory3.SelectedIndex > 0)
            {
                Sql += " INNER JOIN customers AS c on (m.ccode = c.code))";
            }
            if (fbProduct.Text == string.Empty)
            {
                if (cmbProductCategory.SelectedIndex > 0)
                {
                    Sql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
                }
            }

            if (cmbProductGroup1.SelectedIndex > 0)
            {
                Sql += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code))";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                Sql += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code))";
            }

            // The product filter is the same j1 list as in branch 8, matched on the component code
            // t.pcode.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    Sql += " INNER JOIN ( SELECT a.pcode FROM(";
                    Sql += " SELECT a.code AS pcode FROM product_m AS a";
                    Sql += " WHERE";
                    Sql = Sql + " a.code = " + fbProduct.Code;
                    Sql += " UNION ALL";
                    Sql += " SELECT a.child_pcode AS pcode FROM product_set AS a";
                    Sql += " INNER JOIN";
                    Sql += " (SELECT a.code FROM product_m AS a";
                    Sql += " WHERE";
                    Sql = Sql + " a.code = " + fbProduct.Code;
                    Sql += " GROUP BY a.code";
                    Sql += " ) AS b ON a.parent_pcode = b.code) AS a";
                    Sql += " GROUP BY a.pcode";
                    Sql += ") AS j1";
                    Sql += " ON t.pcode = j1.pcode )";
                }
                else
                {
                    if (fbProduct.Text != string.Empty)
                    {
                        Sql += " INNER JOIN ( SELECT a.pcode FROM(";
                        Sql += " SELECT a.code AS pcode FROM product_m AS a";
                        Sql += " WHERE";
                        Sql = Sql + " a.name LIKE '" + productName + "'";
                        Sql += " UNION ALL";
                        Sql += " SELECT a.child_pcode AS pcode FROM product_set AS a";
                        Sql += " INNER JOIN";
                        Sql += " (SELECT a.code FROM product_m AS a";
                        Sql += " WHERE";
                        Sql = Sql + " a.name LIKE '" + productName + "'";
                        Sql += " GROUP BY a.code";
                        Sql += " ) AS b ON a.parent_pcode = b.code) AS a";
                        Sql += " GROUP BY a.pcode";
                        Sql += ") AS j1";
                        Sql += " ON t.pcode = j1.pcode )";
                    }
                    if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                    {
                        // The category test is appended to sWHERE again. Branches after this one
                        // therefore carry the same AND condition twice, which does not change what
                        // they select.
                        sWHERE = sWHERE + " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue + "%'";
                    }
                }
            }
            else
            {
                Sql += " INNER JOIN  ( SELECT a.pcode FROM(";
                Sql += " SELECT a.code AS pcode FROM product_m AS a";
                Sql += " WHERE";
                Sql += string.Format(" a.code  {0}", fbProduct.ResultMutiCode);
                Sql += " UNION ALL";
                Sql += " SELECT a.child_pcode AS pcode FROM product_set AS a";
                Sql += " INNER JOIN";
                Sql += " (SELECT a.code FROM product_m AS a";
                Sql += " WHERE";
                Sql += string.Format(" a.code  {0}", fbProduct.ResultMutiCode);
                Sql += " GROUP BY a.code";
                Sql += " ) AS b ON a.parent_pcode = b.code) AS a";
                Sql += " GROUP BY a.pcode";
                Sql += ") AS j1 ";
                Sql += " ON t.pcode = j1.pcode )";
            }

            if (chkTerm.IsChecked == true)
            {
                Sql += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
            }
            else
            {
                Sql += " WHERE 1 <> 1 ";
            }

            if (cmbCustomerCategory.SelectedIndex > 0)
            {
                Sql = Sql + " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue;
            }
            if (cmbCustomerCategory2.SelectedIndex > 0)
            {
                Sql = Sql + " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue;
            }
            if (cmbCustomerCategory3.SelectedIndex > 0)
            {
                Sql = Sql + " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue;
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                Sql = Sql + " AND pc2.code = " + cmbProductGroup1.SelectedValue;
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                Sql = Sql + "  AND pc3.code = " + cmbProductGroup2.SelectedValue;
            }
            if (cmbOffice.SelectedIndex > 0)
            {
                Sql = Sql + " AND m.ocode = " + cmbOffice.SelectedValue.ToString();
            }

            // The t.pcode 1 and slip_type 11 exclusions match branch 8, so bought and sold
            // component rows are filtered alike.
            Sql += " AND t.pcode <> 1 ";
            Sql += " AND s.slip_type <> " + 11;
            Sql += sWHERE;
            Sql += " GROUP BY t.pcode, s.scode ";

            // This second AddonBelnenor branch is built like the first one tagged 11, with the
            // same negated quantity, joins and filters.
            if (GVar.ConfigDB.AddonBelnenor)
            {
                //*- 외주등록 추가(재고수불부 집계 후 출력테스트)
                Sql += " UNION ALL";
                Sql += " SELECT 11 AS iType, s.pcode, s.scode, SUM(s.qty) * -1 AS pre_qty";
                Sql += " FROM ((";

                if (GVar.ConfigDB.AddonOfficesDirector) { Sql += "("; }

                if (fbProduct.Text == string.Empty)
                {
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        Sql += "(";
                    }
                }
                if (fbProduct.Code != string.Empty || fbProduct.Text != string.Empty || fbProduct.ResultMutiCode != string.Empty) { Sql += "(("; }
                if (cmbCustomerCategory.SelectedIndex > 0
                    || cmbCustomerCategory2.SelectedIndex > 0 || cmbCustomerCategory3.SelectedIndex > 0)
                {
                    Sql += "(";
                }
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    Sql += "(";
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    Sql += "(";
                }

                Sql += " sale_ord_m AS m";
                Sql += " INNER JOIN makeord_belnenor_w AS s ON (m.midx = s.midx)";
                Sql += " )";
                Sql += " INNER JOIN product_m AS p ON (s.pcode = p.code)";
                Sql += " )";

                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    Sql += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
                    Sql += ")";
                }
                if (fbProduct.Text == string.Empty)
                {
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        Sql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                        Sql += ")";
                    }
                }

                Sql += sJOIN;
                if (cmbCustomerCategory.SelectedIndex > 0
                    || cmbCustomerCategory2.SelectedIndex > 0 || cmbCustomerCategory3.SelectedIndex > 0)
                {
                    Sql += " LEFT JOIN customers AS c on (m.ccode = c.code)";
                    Sql += ")";
                }
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    Sql += " LEFT JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                    Sql += ")";
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    Sql += " LEFT JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                    Sql += ")";
                }

                if (chkTerm.IsChecked == true)
                {
                    Sql += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
                }
                else
                {
                    Sql += " WHERE 1 <> 1 ";
                }


                if (cmbOffice.SelectedIndex > 0)
                {
                    Sql = Sql + " AND s.ocode = " + cmbOffice.SelectedValue.ToString();
                }

                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    Sql = Sql + " AND pc2.code = " + cmbProductGroup1.SelectedValue;
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    Sql = Sql + "  AND pc3.code = " + cmbProductGroup2.SelectedValue;
                }

                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    Sql = Sql + " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue;
                }
                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    Sql = Sql + " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue;
                }
                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    Sql = Sql + " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue;
                }
                Sql += sWHERE;
                Sql += " GROUP BY s.pcode, s.scode";
                //* - 외주등록 추가(재고수불부 집계 후 출력테스트)
            }

            //생산차감
            if (GVar.ConfigDB.AddonJejoPro || GVar.ConfigDB.AddonBritetiaCST)
            {
                // The production mirrors: branch 10 now subtracts qty minus badqty of makelist_m
                // rows with makemode 1, and branch 9 subtracts makelist_d quantities under headers
                // with makemode 0. Take a makemode 1 row with qty 10 and badqty 2 whose lines hold
                // 4 and 6. Its own pcode loses 8, and the line products gain 4 and 6 from the
                // earlier branch 9.
                Sql += " UNION ALL";
                Sql += " SELECT 10 AS iType, s.pcode, s.scode, SUM(s.qty - s.badqty) * -1 AS pre_qty";
                Sql += " FROM (";

                if (GVar.ConfigDB.AddonOfficesDirector) { Sql += "("; }

                if (fbProduct.Text == string.Empty)
                {
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        Sql += "(";
                    }
                }

                if (fbProduct.Code != string.Empty || fbProduct.Text != string.Empty || fbProduct.ResultMutiCode != string.Empty) { Sql += "(("; }
                if (cmbCustomerCategory.SelectedIndex > 0
                    || cmbCustomerCategory2.SelectedIndex > 0 || cmbCustomerCategory3.SelectedIndex > 0)
                {
                    Sql += "(";
                }
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    Sql += "(";
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    Sql += "(";
                }

                // As in the earlier branch 10, s is makelist_m itself, so makemode, dealdate and
                // ocode come from that row.
                Sql += " makelist_m AS s";
                Sql += " INNER JOIN product_m AS p ON(s.pcode = p.code)";
                Sql += ")";

                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    Sql += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
                    Sql += ")";
                }
                if (fbProduct.Text == string.Empty)
                {
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        Sql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                        Sql += ")";
                    }
                }

                Sql += sJOIN;
                if (cmbCustomerCategory.SelectedIndex > 0
                    || cmbCustomerCategory2.SelectedIndex > 0 || cmbCustomerCategory3.SelectedIndex > 0)
                {
                    Sql += " LEFT JOIN customers AS c on (s.ccode = c.code)";
                    Sql += ")";
                }
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    Sql += " LEFT JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                    Sql += ")";
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    Sql += " LEFT JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                    Sql += ")";
                }

                if (chkTerm.IsChecked == true)
                {
                    Sql += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
                }
                else
                {
                    Sql += " WHERE 1 <> 1 ";
                }

                // Only makelist_m rows with makemode 1 are subtracted here, the opposite of the
                // earlier branch 10.
                Sql += " AND s.makemode = " + 1;
                if (cmbOffice.SelectedIndex > 0)
                {
                    Sql = Sql + " AND s.ocode = " + cmbOffice.SelectedValue.ToString();
                }

                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    Sql = Sql + " AND pc2.code = " + cmbProductGroup1.SelectedValue;
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    Sql = Sql + "  AND pc3.code = " + cmbProductGroup2.SelectedValue;
                }

                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    Sql = Sql + " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue;
                }
                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    Sql = Sql + " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue;
                }
                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    Sql = Sql + " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue;
                }
                Sql += sWHERE;
                Sql += " GROUP BY s.pcode, s.scode";
                //생산출고
                Sql += " UNION ALL";
                // Branch 9 here subtracts makelist_d line quantities; it keeps the same tag as the
                // adding branch 9, so MIN(a.iType) cannot tell them apart.
                Sql += " SELECT 9 AS iType, s.pcode, s.scode, SUM(s.qty) * -1 AS pre_qty";
                Sql += " FROM ((";

                if (GVar.ConfigDB.AddonOfficesDirector) { Sql += "("; }
                if (fbProduct.Text == string.Empty)
                {
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        Sql += "(";
                    }
                }
                if (fbProduct.Code != string.Empty || fbProduct.Text != string.Empty || fbProduct.ResultMutiCode != string.Empty) { Sql += "(("; }
                if (cmbCustomerCategory.SelectedIndex > 0
                    || cmbCustomerCategory2.SelectedIndex > 0 || cmbCustomerCategory3.SelectedIndex > 0)
                {
                    Sql += "(";
                }
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    Sql += "(";
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    Sql += "(";
                }

                // The header and line join mirrors the earlier branch 9. The header supplies
                // dealdate, makemode and ccode, and the line supplies pcode, scode and ocode.
                Sql += " makelist_m AS m";
                Sql += " INNER JOIN makelist_d AS s ON(m.midx = s.midx)";
                Sql += ")";
                Sql += " INNER JOIN product_m AS p ON(s.pcode = p.code)";
                Sql += ")";

                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    Sql += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
                    Sql += ")";
                }
                if (fbProduct.Text == string.Empty)
                {
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        Sql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                        Sql += ")";
                    }
                }

                Sql += sJOIN;
                if (cmbCustomerCategory.SelectedIndex > 0
                    || cmbCustomerCategory2.SelectedIndex > 0 || cmbCustomerCategory3.SelectedIndex > 0)
                {
                    Sql += " LEFT JOIN customers AS c on (m.ccode = c.code)";
                    Sql += ")";
                }
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    Sql += " LEFT JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                    Sql += ")";
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    Sql += " LEFT JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                    Sql += ")";
                }

                if (chkTerm.IsChecked == true)
                {
                    Sql += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
                }
                else
                {
                    Sql += " WHERE 1 <> 1 ";
                }

                // Headers with makemode 0 have their makelist_d lines subtracted, while makemode 1
                // lines were added earlier.
                Sql += " AND m.makemode = " + 0;
                if (cmbOffice.SelectedIndex > 0)
                {
                    Sql = Sql + " AND s.ocode = " + cmbOffice.SelectedValue.ToString();
                }

                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    Sql = Sql + " AND pc2.code = " + cmbProductGroup1.SelectedValue;
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    Sql = Sql + "  AND pc3.code = " + cmbProductGroup2.SelectedValue;
                }

                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    Sql = Sql + " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue;
                }
                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    Sql = Sql + " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue;
                }
                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    Sql = Sql + " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue;
                }
                Sql += sWHERE;
                Sql += " GROUP BY s.pcode, s.scode";
            }

            // This closing parenthesis ends the derived table a opened in the first SELECT.
            // Grouping by pcode and scode leaves one row per product and storehouse, whose pre_qty
            // is the signed total of all branches.
            Sql += " ) As a GROUP BY a.pcode, a.scode  ";

            // The finished statement runs once through GVar.Db.GetDataTable, and the table it
            // returns is passed straight back to the caller.
            return GVar.Db.GetDataTable(Sql, true, false);
        }

        #endregion

    }
}
