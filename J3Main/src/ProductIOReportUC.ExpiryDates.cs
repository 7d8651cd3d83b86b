/*
 * Adds expiry-lot detail to each row of a product in/out history table. SetExpriation copies the
 * caller's table, then builds one UNION ALL query that collects expiry lots from sales, stock
 * moves, production and purchases. Each source is tagged with a numeric types value, and every
 * branch is filtered by the same screen criteria: period, office, storehouse, product and
 * categories. The query runs once. Each copied row is then routed by its sect, inoutDiv, slip_type
 * and cust_remarks to one or two types, and the matching lots are joined into a date[qty] list
 * written to expriation_date_bigo. All writes go to the copy, never to the input table.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Printing;
using System.Windows.Forms;
using System.Drawing.Printing;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using System.Data.SqlClient;
using MjLib.DB;
using MjLib;
using DevExpress.Xpf.LayoutControl;
using System.Windows.Markup;


namespace J3Main
{
    /// <summary>
    /// 품목입출내역 - 온라인
    /// </summary>
    public partial class ProductIOReportUC : MdiChildCommon
    {
        /// <summary>
        /// 유통기한 내역 세팅
        /// </summary>
        /// <param name="_dtTable">입출고 내역</param>
        /// <returns></returns>
        private DataTable SetExpriation(DataTable _dtTable)
        {
            #region [Declaration..]

            // dtResult is the copy that gets annotated and returned; dtExpriationDate holds every
            // lot row from the single query and is only read through Select afterwards.
            DataTable dtResult = null;
            DataTable dtExpriationDate = null;
            string sSql = string.Empty;
            // sExpriationDate holds one formatted lot and sExpriationDateTot the comma list for
            // the current row; these and iOrdinal are shared by all branches and rows, so each
            // branch resets them before building its list.
            string sExpriationDate = string.Empty;
            string sExpriationDateTot = string.Empty;
            int iOrdinal = 0;

            #endregion

            // Copy brings schema and data, so every column the loop reads or writes (sect,
            // inoutDiv, slip_type, cust_remarks, in_qty, midx, seq, pcode, expriation_date_bigo)
            // must already exist in the input table.
            dtResult = _dtTable.Copy();

            // The outer SELECT wraps all branches as derived table a; a UNION takes its column
            // names from its first branch, so the f_qty values selected by branches 3, 4 and 7
            // still appear under a.qty.
            sSql = "SELECT";
            sSql += " a.types, a.midx, a.seq, a.pcode,";
            sSql += " a.expriation_date, a.expriation_seq,";
            sSql += " a.qty, a.expriation_midx";
            sSql += " FROM";
            sSql += " (";

            // Branch types 1 takes lots recorded on sale detail lines through sale_d_expriation,
            // keyed by the detail's midx and seq.
            sSql += " SELECT";  // 출고 = 거래처|매출 => 일반매출
            sSql += " 1 AS types, e.midx, e.seq, e.pcode, e.expriation_date, e.expriation_seq, e.qty, e.expriation_midx";
            sSql += " FROM sale_m AS s";
            sSql += " INNER JOIN sale_d AS d ON s.midx = d.midx";
            sSql += " INNER JOIN sale_d_expriation AS e on d.midx = e.midx AND d.seq = e.seq";
            sSql += " INNER JOIN product_m AS p ON e.pcode = p.code";
            // The category join is added under the same test that later adds the pc.code2 filter,
            // so the pc alias exists whenever it is referenced; the group joins likewise mirror
            // the pc2 and pc3 filters, and every branch repeats this pattern.
            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
            {
                sSql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sSql += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sSql += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
            }
            // WHERE 1 = 1 lets each optional filter be appended uniformly as an AND clause;
            // slip_type 10 lines are left out here because branch types 4 covers them through
            // expriation_stock.
            sSql += " WHERE 1 = 1 AND d.slip_type <> 10";
            // The period filter applies only when chkTerm is checked; both bounds go in as
            // yyyy-MM-dd text, and BETWEEN includes both ends.
            if (chkTerm.IsChecked == true)
            {
                sSql += string.Format(" AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            }
            if (cmbOffice.SelectedIndex > 0)
            {
                // A SelectedIndex of 0 means no office filter; any higher index appends the
                // selected value as a bare literal.
                sSql += " AND s.ocode = " + cmbOffice.SelectedValue.ToString();
            }
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                sSql += " AND d.scode = " + cmbStoreHouses.SelectedValue.ToString();
            }
            // fbProduct.Code must be empty or an integer string, because the empty test
            // short-circuits before int.Parse, which throws on any other text. A positive code
            // filters on the exact product and skips the name and category filters; a code of 0
            // falls through to them.
            if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
            {
                sSql += " AND p.code = " + fbProduct.Code;
            }
            else
            {
                if (fbProduct.Text != string.Empty)
                {
                    // Single quotes are doubled to keep the literal intact; no % is added, so the
                    // whole name must match unless the typed text itself contains LIKE wildcards.
                    sSql += " AND p.name LIKE '" + fbProduct.Text?.Replace("'", "''") + "'";
                }
                if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                {
                    // Category is a prefix match on code2: a selected value of 01 matches 01, 0101
                    // and 0102.
                    sSql += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                }
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sSql += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sSql += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
            }

            sSql += " UNION all";

                                    
            // Branch types 2 takes lots attached to stock moves through stock_move_expriation,
            // joined on the move's nidx. A move has no detail line, so seq is fixed at 0, and
            // every lookup for this type uses seq = 0.
            sSql += " SELECT";  // 출고 = 당사간|재고 => 이동 || 개봉수불 //  입고 => 당사간|재고 => 이동 || 개봉수불
            sSql += " 2 AS types, e.midx, 0 AS seq, e.pcode, e.expriation_date, e.expriation_seq, e.qty, e.expriation_midx";
            sSql += " FROM stock_move AS s";
            sSql += " INNER JOIN stock_move_expriation AS e ON s.nidx = e.midx";
            sSql += " INNER JOIN product_m AS p ON e.pcode = p.code";
            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
            {
                sSql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sSql += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sSql += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
            }
            sSql += " WHERE 1 = 1";
            if (chkTerm.IsChecked == true)
            {
                sSql += string.Format(" AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            }
            if (cmbOffice.SelectedIndex > 0)
            {
                // A move has an in side and an out side, and this filter keeps moves with the
                // chosen office on either side: office 3 matches both a move from 3 to 5 and a
                // move from 5 to 3.
                sSql += " AND (s.ocode_i = " + cmbOffice.SelectedValue.ToString() + " OR s.ocode_o = " + cmbOffice.SelectedValue.ToString() + ")";
            }
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                // The storehouse filter works the same way, on either the incoming or the outgoing
                // storehouse of the move.
                sSql += " AND (s.scode_i = " + cmbStoreHouses.SelectedValue.ToString() + " OR s.scode_o = " + cmbStoreHouses.SelectedValue.ToString() + ")";
            }
            if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
            {
                sSql += " AND p.code = " + fbProduct.Code;
            }
            else
            {
                if (fbProduct.Text != string.Empty)
                {
                    sSql += " AND p.name LIKE '" + fbProduct.Text?.Replace("'", "''") + "'";
                }
                if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                {
                    sSql += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                }
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sSql += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sSql += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
            }

            sSql += " UNION ALL";

            
            // Branch types 3 takes expriation_stock rows linked to a stock move by link_key_mast.
            // The lot's own midx is returned as expriation_midx, expriation_seq is fixed at 0, and
            // f_qty supplies the quantity.
            sSql += " SELECT";  // 출고 = 당사간|재고 => 이동 || 개봉수불 // 입고 => 당사간|재고 => 이동 || 개봉수불
            sSql += " 3 AS types, s.nidx AS midx, 0 AS seq, es.pcode, es.expriation_date, 0 AS expriation_seq, es.f_qty, es.midx AS expriation_midx";
            sSql += " FROM stock_move AS s";
            sSql += " INNER JOIN expriation_stock AS es ON es.link_key_mast = s.nidx";
            // Here the product join goes through the move's pcode (s.pcode), so the product
            // filters apply to the moved product, while the pcode returned and later matched is
            // es.pcode.
            sSql += " INNER JOIN product_m AS p ON s.pcode = p.code";
            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
            {
                sSql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sSql += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sSql += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
            }
            sSql += " WHERE 1 = 1";
            if (chkTerm.IsChecked == true)
            {
                sSql += string.Format(" AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            }
            if (cmbOffice.SelectedIndex > 0)
            {
                sSql += " AND (s.ocode_i = " + cmbOffice.SelectedValue.ToString() + " OR s.ocode_o = " + cmbOffice.SelectedValue.ToString() + ")";
            }
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                sSql += " AND (s.scode_i = " + cmbStoreHouses.SelectedValue.ToString() + " OR s.scode_o = " + cmbStoreHouses.SelectedValue.ToString() + ")";
            }
            if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
            {
                sSql += " AND p.code = " + fbProduct.Code;
            }
            else
            {
                if (fbProduct.Text != string.Empty)
                {
                    sSql += " AND p.name LIKE '" + fbProduct.Text?.Replace("'", "''") + "'";
                }
                if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                {
                    sSql += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                }
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sSql += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sSql += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
            }

            sSql += " UNION ALL";

            // Branch types 4 takes expriation_stock rows tied to a sale detail by both
            // link_key_mast and link_key_det.
            sSql += " SELECT 4 AS types, d.midx AS midx, d.seq AS seq, es.pcode, es.expriation_date, 0 AS expriation_seq, es.f_qty, es.midx AS expriation_midx";
            sSql += " FROM sale_m AS s";
            sSql += " INNER JOIN sale_d AS d ON s.midx = d.midx";
            sSql += " INNER JOIN expriation_stock AS es ON es.link_key_mast = d.midx AND es.link_key_det = d.seq";
            sSql += " INNER JOIN product_m AS p ON es.pcode = p.code";
            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
            {
                sSql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sSql += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sSql += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
            }
            // Only slip_type 10 lines qualify here, the exact complement of the filter in branch
            // types 1, so a sale line's lots come from one branch or the other, never both.
            sSql += " WHERE 1 = 1 AND d.slip_type = 10";
            if (chkTerm.IsChecked == true)
            {
                sSql += string.Format(" AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            }
            if (cmbOffice.SelectedIndex > 0)
            {
                sSql += " AND s.ocode = " + cmbOffice.SelectedValue.ToString();
            }
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                sSql += " AND d.scode = " + cmbStoreHouses.SelectedValue.ToString();
            }
            if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
            {
                sSql += " AND p.code = " + fbProduct.Code;
            }
            else
            {
                if (fbProduct.Text != string.Empty)
                {
                    sSql += " AND p.name LIKE '" + fbProduct.Text?.Replace("'", "''") + "'";
                }
                if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                {
                    sSql += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                }
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sSql += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sSql += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
            }

            // Branch types 5 is appended only when makelist_d_expriation exists, so the query
            // still runs without that table; rows routed to types 5 then find no lots. Each
            // optional branch starts with its own UNION ALL, so leaving it out keeps the chain of
            // branches intact.
            if (GVar.Db.IsExistTable("makelist_d_expriation"))
            {               
                sSql += " UNION ALL";
                // The lot keys (midx, seq, expriation_seq, expriation_midx) come straight from
                // makelist_d_expriation, so lookups for this type match on the production line's
                // own seq.
                sSql += " SELECT 5 AS types, e.midx, e.seq, e.pcode, e.expriation_date, e.expriation_seq, e.qty, e.expriation_midx"; // 출고 = 당사간|재고 => 생산출고 || 개봉수불 //  입고 => 생산|생산 => 생산입력
                sSql += " FROM makelist_m AS m";
                sSql += " INNER JOIN makelist_d AS d ON m.midx = d.midx";
                sSql += " INNER JOIN makelist_d_expriation AS e ON d.midx = e.midx AND d.seq = e.seq";
                sSql += " INNER JOIN product_m AS p ON e.pcode = p.code";
                if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                {
                    sSql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                }
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    sSql += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    sSql += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                }
                sSql += " WHERE 1 = 1";
                if (chkTerm.IsChecked == true)
                {
                    sSql += string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                }
                if (cmbOffice.SelectedIndex > 0)
                {
                    // Office is taken from the production detail line (d.ocode), while the date
                    // comes from the header (m.dealdate).
                    sSql += " AND d.ocode = " + cmbOffice.SelectedValue.ToString();
                }
                if (cmbStoreHouses.SelectedIndex > 0)
                {
                    sSql += " AND d.scode = " + cmbStoreHouses.SelectedValue.ToString();
                }
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    sSql += " AND p.code = " + fbProduct.Code;
                }
                else
                {
                    if (fbProduct.Text != string.Empty)
                    {
                        sSql += " AND p.name LIKE '" + fbProduct.Text?.Replace("'", "''") + "'";
                    }
                    if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                    {
                        sSql += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                    }
                }
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    sSql += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    sSql += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
                }
            }

            // Branch types 7 is appended only when AddonJejoPro is set; without it, the types 7
            // lookup further down always finds nothing.
            if(GVar.ConfigDB.AddonJejoPro)
            {
                sSql += " UNION ALL";
                sSql += " SELECT 7 AS types, m.midx, 0 AS seq, es.pcode, es.expriation_date, 0 AS expriation_seq, es.f_qty, es.midx AS expriation_midx";
                sSql += " FROM makelist_m AS m";
                // Only expriation_stock rows with in_type 5 that are linked to a production header
                // count; they have no detail key, so seq is fixed at 0.
                sSql += " INNER JOIN expriation_stock AS es ON es.link_key_mast = m.midx AND es.in_type = 5";
                sSql += " INNER JOIN product_m AS p ON es.pcode = p.code";
                if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                {
                    sSql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                }
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    sSql += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    sSql += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                }
                sSql += " WHERE 1 = 1";
                if (chkTerm.IsChecked == true)
                {
                    sSql += string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                }
                if (cmbOffice.SelectedIndex > 0)
                {
                    sSql += " AND m.ocode = " + cmbOffice.SelectedValue.ToString();
                }
                if (cmbStoreHouses.SelectedIndex > 0)
                {
                    sSql += " AND m.scode = " + cmbStoreHouses.SelectedValue.ToString();
                }
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    sSql += " AND p.code = " + fbProduct.Code;
                }
                else
                {
                    if (fbProduct.Text != string.Empty)
                    {
                        sSql += " AND p.name LIKE '" + fbProduct.Text?.Replace("'", "''") + "'";
                    }
                    if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                    {
                        sSql += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                    }
                }
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    sSql += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    sSql += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
                }
            }

            // Branch types 6 is always included and sits last, after the optional branches.
            sSql += " UNION all";


            sSql += " SELECT";  // 출고 = 거래처|매입 => 매입반품 || 개봉수불 //  입고 => 거래처|매입
            // Lots come from purchase detail lines via buy_d_expriation, keyed by the detail's
            // midx and seq like types 1.
            sSql += " 6 AS types, e.midx, e.seq, e.pcode, e.expriation_date, e.expriation_seq, e.qty, e.expriation_midx";
            sSql += " FROM buy_m AS s";
            sSql += " INNER JOIN buy_d AS d ON s.midx = d.midx";
            sSql += " INNER JOIN buy_d_expriation AS e on d.midx = e.midx AND d.seq = e.seq";
            sSql += " INNER JOIN product_m AS p ON e.pcode = p.code";
            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
            {
                sSql += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sSql += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sSql += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
            }
            sSql += " WHERE 1 = 1";
            if (chkTerm.IsChecked == true)
            {
                sSql += string.Format(" AND s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
            }
            if (cmbOffice.SelectedIndex > 0)
            {
                sSql += " AND s.ocode = " + cmbOffice.SelectedValue.ToString();
            }
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                sSql += " AND d.scode = " + cmbStoreHouses.SelectedValue.ToString();
            }
            if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
            {
                sSql += " AND p.code = " + fbProduct.Code;
            }
            else
            {
                if (fbProduct.Text != string.Empty)
                {
                    sSql += " AND p.name LIKE '" + fbProduct.Text?.Replace("'", "''") + "'";
                }
                if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                {
                    sSql += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                }
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sSql += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sSql += " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
            }

            sSql += " ) AS a";
            // Sorting by types, midx, seq and expriation_date stores each line's lots in date
            // order in the fetched table.
            sSql += " ORDER BY a.types, a.midx, a.seq, a.expriation_date";

            // One round trip fetches the lots for every branch; the loop below filters this table
            // in memory instead of querying once per row.
            dtExpriationDate = GVar.Db.GetDataTable(sSql, true, false);

            #region [Distrubute..]

            // A null result returns the copy unchanged, so the caller always gets a table back.
            if (dtExpriationDate == null)
            {
                return dtResult;
            }

            // With no lot rows at all there is nothing to attach, and the copy is returned as is.
            if (dtExpriationDate.Rows.Count == 0)
            {
                return dtResult;
            }

            // Each row is routed by sect and then by inoutDiv, slip_type or cust_remarks to the
            // types that hold its lots. A row that fits no branch, or whose lookup finds nothing,
            // keeps its copied expriation_date_bigo.
            foreach (DataRow r in dtResult.Rows)
            {
                // sect 1 rows are matched against the sale branches (types 1 and 4) or, for
                // negative purchase rows, the purchase branch (types 6).
                if (r["sect"].ToString() == "1")        // 출고
                {
                    if (r["inoutDiv"].ToString() == "1")        // 출고|당사간
                    {
                        // slip_type 10 sale lines read their lots from types 4, the same split the
                        // query makes between types 1 and 4.
                        if (r["slip_type"].ToString() == "10")      // 출고전표타입==유통기한반품
                        {
                            // midx, seq and pcode are concatenated unquoted into the filter, so
                            // they must be non-null numbers; an empty value would leave the
                            // expression incomplete, and Select would throw.
                            DataRow[] drftExpriation = dtExpriationDate.Select(" types = 4"
                                    + " AND midx = " + r["midx"].ToString()
                                    + " AND seq = " + r["seq"].ToString()
                                    + " AND pcode = " + r["pcode"].ToString()
                                    );

                            // With no matching lots the row is left untouched, so an existing
                            // value survives a failed lookup.
                            if (drftExpriation.Length > 0)
                            {
                                sExpriationDate = string.Empty;
                                sExpriationDateTot = string.Empty;

                                // Lots of this type are joined as date[qty] with no (수동) or (자동)
                                // marker.
                                for (iOrdinal = 0; iOrdinal < drftExpriation.Length; iOrdinal++)
                                {
                                    // Each lot is formatted as yyyy-MM-dd plus its quantity in
                                    // #,##0.#### form: 1234.5 becomes 1,234.5 and 12.0 becomes 12,
                                    // with at most four decimals shown. The date passes through
                                    // ToString and Convert.ToDateTime, so it must hold a parseable
                                    // date.
                                    sExpriationDate = Convert.ToDateTime(drftExpriation[iOrdinal]["expriation_date"].ToString()).ToString("yyyy-MM-dd")
                                            + "[" + string.Format("{0:#,##0.####}", drftExpriation[iOrdinal]["qty"]) + "]";
                                    // The first lot starts the list and later lots follow after a
                                    // comma, so two lots of 10 and 5 read as <date>[10],
                                    // <date>[5].
                                    if (sExpriationDateTot == "")
                                    {
                                        sExpriationDateTot = sExpriationDate;
                                    }
                                    else
                                    {
                                        sExpriationDateTot += ", " + sExpriationDate;
                                    }
                                }

                                r["expriation_date_bigo"] = sExpriationDateTot;
                                // AcceptChanges marks the row Unchanged again, so the annotation
                                // does not appear as a pending edit in RowState or GetChanges of
                                // the returned table.
                                r.AcceptChanges();
                            }
                        }
                        else        // 출고전표타입==일반매출
                        {
                            // 출고-일반매출
                            DataRow[] drftExpriation = dtExpriationDate.Select(" types = 1"
                                    + " AND midx = " + r["midx"].ToString()
                                    + " AND seq = " + r["seq"].ToString()
                                    + " AND pcode = " + r["pcode"].ToString()
                                    );

                            // Ordinary sale lines read types 1 lots, and each lot is marked
                            // according to whether it is linked to a lot record.
                            if (drftExpriation.Length > 0)
                            {
                                sExpriationDate = string.Empty;
                                sExpriationDateTot = string.Empty;

                                for (iOrdinal = 0; iOrdinal < drftExpriation.Length; iOrdinal++)
                                {
                                    // An empty expriation_midx (DBNull prints as an empty string)
                                    // marks the lot (수동), and any linked index marks it (자동). A
                                    // line with an unlinked lot of 10 and a linked lot of 5 yields
                                    // <date>(수동)[10], <date>(자동)[5].
                                    if(drftExpriation[iOrdinal]["expriation_midx"].ToString() == "")
                                    {
                                        sExpriationDate = Convert.ToDateTime(drftExpriation[iOrdinal]["expriation_date"].ToString()).ToString("yyyy-MM-dd")
                                            + "(수동)[" + string.Format("{0:#,##0.####}", drftExpriation[iOrdinal]["qty"]) + "]";
                                    }
                                    else
                                    {
                                        sExpriationDate = Convert.ToDateTime(drftExpriation[iOrdinal]["expriation_date"].ToString()).ToString("yyyy-MM-dd")
                                            + "(자동)[" + string.Format("{0:#,##0.####}", drftExpriation[iOrdinal]["qty"]) + "]";
                                    }
                                    if (sExpriationDateTot == "")
                                    {
                                        sExpriationDateTot = sExpriationDate;
                                    }
                                    else
                                    {
                                        sExpriationDateTot += ", " + sExpriationDate;
                                    }
                                }

                                r["expriation_date_bigo"] = sExpriationDateTot;
                                r.AcceptChanges();
                            }
                        }
                    }
                    else if (r["inoutDiv"].ToString() == "0" && r["in_qty"] != DBNull.Value && Convert.ToDouble(r["in_qty"]) < 0)     // 출고|매입반품
                    {
                        DataRow[] drftExpriation = dtExpriationDate.Select(" types = 6"
                                + " AND midx = " + r["midx"].ToString()
                                + " AND seq = " + r["seq"].ToString()
                                + " AND pcode = " + r["pcode"].ToString()
                                );

                        // Purchase lots get the same (수동)/(자동) marking as sale lots, based on
                        // expriation_midx.
                        if (drftExpriation.Length > 0)
                        {
                            sExpriationDate = string.Empty;
                            sExpriationDateTot = string.Empty;

                            for (iOrdinal = 0; iOrdinal < drftExpriation.Length; iOrdinal++)
                            {
                                if (drftExpriation[iOrdinal]["expriation_midx"].ToString() == "")
                                {
                                    sExpriationDate = Convert.ToDateTime(drftExpriation[iOrdinal]["expriation_date"].ToString()).ToString("yyyy-MM-dd")
                                        + "(수동)[" + string.Format("{0:#,##0.####}", drftExpriation[iOrdinal]["qty"]) + "]";
                                }
                                else
                                {
                                    sExpriationDate = Convert.ToDateTime(drftExpriation[iOrdinal]["expriation_date"].ToString()).ToString("yyyy-MM-dd")
                                        + "(자동)[" + string.Format("{0:#,##0.####}", drftExpriation[iOrdinal]["qty"]) + "]";
                                }
                                if (sExpriationDateTot == "")
                                {
                                    sExpriationDateTot = sExpriationDate;
                                }
                                else
                                {
                                    sExpriationDateTot += ", " + sExpriationDate;
                                }
                            }

                            r["expriation_date_bigo"] = sExpriationDateTot;
                            r.AcceptChanges();
                        }
                    }
                }
                else if (r["sect"].ToString() == "2" && r["cust_remarks"].ToString() == "생산출고") // 생산출고
                {
                    // The cust_remarks 생산출고 test runs before the general sect 2 branch. If the
                    // else-if order were reversed, these production issues would be matched
                    // against the stock move types 3 and 2 instead of types 5.
                    DataRow[] drftExpriation = dtExpriationDate.Select(" types = 5"
                            + " AND midx = " + r["midx"].ToString()
                            + " AND seq = " + r["seq"].ToString()
                            + " AND pcode = " + r["pcode"].ToString()
                            );

                    // Production lots from types 5 are marked (수동) or (자동) by expriation_midx and
                    // matched on the row's own seq.
                    if (drftExpriation.Length > 0)
                    {
                        sExpriationDate = string.Empty;
                        sExpriationDateTot = string.Empty;

                        for (iOrdinal = 0; iOrdinal < drftExpriation.Length; iOrdinal++)
                        {
                            if (drftExpriation[iOrdinal]["expriation_midx"].ToString() == "")
                            {
                                sExpriationDate = Convert.ToDateTime(drftExpriation[iOrdinal]["expriation_date"].ToString()).ToString("yyyy-MM-dd")
                                    + "(수동)[" + string.Format("{0:#,##0.####}", drftExpriation[iOrdinal]["qty"]) + "]";
                            }
                            else
                            {
                                sExpriationDate = Convert.ToDateTime(drftExpriation[iOrdinal]["expriation_date"].ToString()).ToString("yyyy-MM-dd")
                                    + "(자동)[" + string.Format("{0:#,##0.####}", drftExpriation[iOrdinal]["qty"]) + "]";
                            }
                            if (sExpriationDateTot == "")
                            {
                                sExpriationDateTot = sExpriationDate;
                            }
                            else
                            {
                                sExpriationDateTot += ", " + sExpriationDate;
                            }
                        }

                        r["expriation_date_bigo"] = sExpriationDateTot;
                        r.AcceptChanges();
                    }
                }
                else if (r["sect"].ToString() == "2")       // 출고
                {
                    // The out side of a stock move (inoutDiv 0) merges two lists: types 3 lots
                    // from expriation_stock first, then only the unlinked types 2 lots.
                    if (r["inoutDiv"].ToString() == "0")        // 이고出|당사간
                    {
                        // 출고
                        DataRow[] drftExpriation = dtExpriationDate.Select(" types = 3"
                                + " AND midx = " + r["midx"].ToString()
                                + " AND seq = 0"
                                + " AND pcode = " + r["pcode"].ToString()
                                );

                        // Both lookups in this branch use seq = 0 to match the fixed seq of
                        // branches 2 and 3.
                        if (drftExpriation.Length > 0)
                        {
                            sExpriationDate = string.Empty;
                            sExpriationDateTot = string.Empty;

                            for (iOrdinal = 0; iOrdinal < drftExpriation.Length; iOrdinal++)
                            {
                                // Types 3 lots get no marker, since that branch only reads
                                // expriation_stock.
                                sExpriationDate = Convert.ToDateTime(drftExpriation[iOrdinal]["expriation_date"].ToString()).ToString("yyyy-MM-dd")
                                        + "[" + string.Format("{0:#,##0.####}", drftExpriation[iOrdinal]["qty"]) + "]";
                                if (sExpriationDateTot == "")
                                {
                                    sExpriationDateTot = sExpriationDate;
                                }
                                else
                                {
                                    sExpriationDateTot += ", " + sExpriationDate;
                                }
                            }

                            // This write is the first half of the merge; the manual list below is
                            // either appended to it or, when no types 3 lots matched, written
                            // alone.
                            r["expriation_date_bigo"] = sExpriationDateTot;
                            r.AcceptChanges();
                        }

                        // 출고-수동
                        DataRow[] drftExpriation2 = dtExpriationDate.Select(" types = 2"
                                + " AND midx = " + r["midx"].ToString()
                                + " AND seq = 0"
                                + " AND pcode = " + r["pcode"].ToString()
                                );
                        // sExpriationDateManual collects only the types 2 lots with an empty
                        // expriation_midx, each marked (수동); linked types 2 lots are not shown on
                        // this row.
                        string sExpriationDateManual = string.Empty;

                        // This loop runs over every types 2 match; an empty match array simply
                        // leaves the manual list empty.
                        for (iOrdinal = 0; iOrdinal < drftExpriation2.Length; iOrdinal++)
                        {
                            if (drftExpriation2[iOrdinal]["expriation_midx"].ToString() == "")
                            {
                                sExpriationDate = Convert.ToDateTime(drftExpriation2[iOrdinal]["expriation_date"].ToString()).ToString("yyyy-MM-dd")
                                    + "(수동)[" + string.Format("{0:#,##0.####}", drftExpriation2[iOrdinal]["qty"]) + "]";

                                if (sExpriationDateManual == "")
                                {
                                    sExpriationDateManual = sExpriationDate;
                                }
                                else
                                {
                                    sExpriationDateManual += ", " + sExpriationDate;
                                }
                            }
                        }

                        // The merge happens only when at least one manual lot was found; otherwise
                        // the types 3 result, if any, stands alone.
                        if (sExpriationDateManual != "")
                        {
                            string sExpriationDateBigo = r["expriation_date_bigo"].ToString();

                            // If types 3 lots were written, the manual list is appended after a
                            // comma; if not, it replaces whatever expriation_date_bigo held.
                            // Example: types 3 gives <date>[4], and one manual lot of 2 turns this
                            // into <date>[4], <date>(수동)[2].
                            if (drftExpriation.Length > 0 && sExpriationDateBigo != "")
                            {
                                r["expriation_date_bigo"] = sExpriationDateBigo + ", " + sExpriationDateManual;
                            }
                            else
                            {
                                r["expriation_date_bigo"] = sExpriationDateManual;
                            }

                            // The row is accepted again after the merge, so it stays Unchanged
                            // whichever list was written.
                            r.AcceptChanges();
                        }
                    }
                    else if (r["inoutDiv"].ToString() == "1")       // 입고|당사간
                    {
                        // 입고-수동
                        DataRow[] drftExpriation = dtExpriationDate.Select(" types = 2"
                                + " AND midx = " + r["midx"].ToString()
                                + " AND seq = 0"
                                + " AND pcode = " + r["pcode"].ToString()
                                );

                        // The in side of a stock move (inoutDiv 1) lists all types 2 lots, each
                        // marked (수동) or (자동) by expriation_midx; types 3 is not consulted for it.
                        if (drftExpriation.Length > 0)
                        {
                            sExpriationDate = string.Empty;
                            sExpriationDateTot = string.Empty;

                            for (iOrdinal = 0; iOrdinal < drftExpriation.Length; iOrdinal++)
                            {
                                if (drftExpriation[iOrdinal]["expriation_midx"].ToString() == "")
                                {
                                    sExpriationDate = Convert.ToDateTime(drftExpriation[iOrdinal]["expriation_date"].ToString()).ToString("yyyy-MM-dd")
                                        + "(수동)[" + string.Format("{0:#,##0.####}", drftExpriation[iOrdinal]["qty"]) + "]";
                                }
                                else
                                {
                                    sExpriationDate = Convert.ToDateTime(drftExpriation[iOrdinal]["expriation_date"].ToString()).ToString("yyyy-MM-dd")
                                        + "(자동)[" + string.Format("{0:#,##0.####}", drftExpriation[iOrdinal]["qty"]) + "]";
                                }

                                if (sExpriationDateTot == "")
                                {
                                    sExpriationDateTot = sExpriationDate;
                                }
                                else
                                {
                                    sExpriationDateTot += ", " + sExpriationDate;
                                }
                            }

                            r["expriation_date_bigo"] = sExpriationDateTot;
                            r.AcceptChanges();
                        }
                    }
                }             
                else if (r["sect"].ToString() == "4" && r["cust_remarks"].ToString() == "생산입고")          // 입고|생산
                {
                    // Production receipts (sect 4 with cust_remarks 생산입고) read types 7 lots, which
                    // the query returns only when AddonJejoPro added that branch; otherwise Select
                    // finds none and the row stays as copied.
                    DataRow[] drftExpriation = dtExpriationDate.Select(" types = 7"
                            + " AND midx = " + r["midx"].ToString()
                            + " AND seq = 0"
                            + " AND pcode = " + r["pcode"].ToString()
                            );

                    if (drftExpriation.Length > 0)
                    {
                        sExpriationDate = string.Empty;
                        sExpriationDateTot = string.Empty;

                        for (iOrdinal = 0; iOrdinal < drftExpriation.Length; iOrdinal++)
                        {
                            // Like types 3 and 4, types 7 lots come from expriation_stock and are
                            // listed without a marker.
                            sExpriationDate = Convert.ToDateTime(drftExpriation[iOrdinal]["expriation_date"].ToString()).ToString("yyyy-MM-dd")
                                + "[" + string.Format("{0:#,##0.####}", drftExpriation[iOrdinal]["qty"]) + "]";
                            if (sExpriationDateTot == "")
                            {
                                sExpriationDateTot = sExpriationDate;
                            }
                            else
                            {
                                sExpriationDateTot += ", " + sExpriationDate;
                            }
                        }

                        // This is the last route; any other sect value falls through without a
                        // lookup.
                        r["expriation_date_bigo"] = sExpriationDateTot;
                        r.AcceptChanges();
                    }
                }               
            }

            #endregion

            // The annotated copy keeps the input's rows in their original order, and only
            // expriation_date_bigo may differ from the input.
            return dtResult;
        }
    }
}
