/*
 * Builds three inventory report sheets by assembling SQL strings from the shared product filter
 * box and two category multi-select combos, running them through GVar.Db.GetDataTable, appending a
 * totals row in code and binding the table to that sheet's own data grid. All three methods
 * overwrite the same m_dtTable field, so the table belongs to whichever sheet was refreshed last.
 * Each can show a WaitDialog while it runs and closes it before returning. When a query returns no
 * rows the grid stays cleared, and the no-rows message appears only if the dialog was shown. Sheet
 * 11 also runs a second query and merges its per-category results into the first table before
 * totals are computed.
 */
namespace J3Main.ZALRORIA
{
    using J3Main.Modules;
    using MjLib.DB;
    using MjWpfForms;
    using System;
    using System.Data;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;

    /// <summary>
    /// 재고현황
    /// </summary>
    public partial class JegoTypeReportUC : MdiChildCommon
    {

        /// <summary>
        /// 상품 구성 상품별 재고집계
        /// </summary>
        /// <param name="isShowProgress"></param>
        private void RefreshSheet_9(bool isShowProgress = true)
        {
            // Stays null when isShowProgress is false, which is why every close and the no-rows
            // message below are guarded by a null check.
            WaitDialog dlg = null;

            if (isShowProgress)
            {
                dlg = new WaitDialog(Owner, J3Main.Properties.Resources.Str04546);
            }

            // The grid is unbound before the query runs, so an empty result leaves it blank
            // instead of showing the previous sheet's data.
            this.dataGrid9.ItemsSource = null;

            string sql = ""; ;

            // The outer query keeps the rows of derived table a (storehouse code 2) that have no
            // barcode match in derived table b (storehouse code 1), and returns only a's columns.
            sql = " SELECT a.*";
            sql += " FROM (";

            #region 1. 소모품 수량 

            // wonjang joins the first three characters of the category2 name with the first three
            // of the category3 name, and wonjangName is the category3 name from its fifth
            // character on. For example, "ABCDE" and "XYZ-Widget" give "ABCXYZ" and "Widget".
            sql += " SELECT c.comp_alias AS name, CASE WHEN p.code <> 1 THEN CONCAT(LEFT(pc2.name, 3),LEFT(pc3.name, 3)) ELSE '' END AS wonjang"; ;
            sql += " ,  CASE WHEN p.code <> 1 THEN SUBSTRING(pc3.name, 5) ELSE '' END AS wonjangName, p.pce_bcode1, p.name AS pname"; ;
            // A missing line quantity counts as 0, so jegoPrice also becomes 0 instead of null.
            // Example: qty 4 at saleprice 2500 gives 10000.
            sql += " , IFNULL(bd.qty, 0) AS qty, (IFNULL(bd.qty, 0) * pd.saleprice) AS jegoPrice"; ;
            sql += " FROM buy_m AS b";
            sql += " INNER JOIN buy_d AS bd ON b.midx = bd.midx";
            sql += " INNER JOIN customers AS c ON b.ccode = c.code";
            sql += " INNER JOIN customer_x_constrt AS cxc ON c.code = cxc.ccode AND bd.gcode = cxc.gcode";
            sql += " INNER JOIN constrt AS cc ON cxc.gcode = cc.code";
            sql += " INNER JOIN product_m AS p ON bd.pcode = p.code";
            sql += " INNER JOIN product_d AS pd ON p.code = pd.pcode AND b.ocode = pd.ocode";
            sql += " INNER JOIN product_category2 AS pc2 ON p.prod_cate_code2 = pc2.code";
            sql += " INNER JOIN product_category3 AS pc3 ON p.prod_cate_code3 = pc3.code";
            // The stock_current join must match the line's own storehouse (sc.scode = bd.scode),
            // so the sc.scode test in WHERE also restricts which purchase lines are included.
            sql += " INNER JOIN stock_current AS sc ON bd.pcode = sc.pcode AND b.ocode = sc.ocode AND sc.scode = bd.scode";
            sql += " WHERE";
            sql += " sc.scode = 2 AND p.code <> 1";
            // Filter precedence: a non-empty multi-code result wins, then a positive single Code,
            // then the typed name. Only one of the three is ever applied.
            if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)
            {
                // Code is expected to be empty or an integer string, because int.Parse throws on
                // anything else before the comparison with 0.
                if (this.fbProduct.Code != string.Empty && int.Parse(this.fbProduct.Code) > 0)
                {
                    sql += " AND p.code = " + this.fbProduct.Code;
                }
                else if (this.fbProduct.Text != string.Empty)
                {
                    // No wildcard is added around the typed text, so the LIKE matches only what
                    // the escaped text itself allows.
                    sql += " AND p.name LIKE '" + EscapeSqlText(this.fbProduct.Text) + "'";
                }
            }
            else
            {
                // ResultMutiCode is appended verbatim right after the column name, so it must
                // carry its own operator and operand list.
                sql += string.Format(" AND p.code  {0}", this.fbProduct.ResultMutiCode);
            }
            if (cmbProductGroup1.SelectedItems.Count > 0)
            {
                // GetComboBoxEditString's result is likewise appended straight after the column
                // with no operator, so it must supply the full comparison. The same pattern
                // repeats for category3 and in every query below.
                sql += string.Format(" AND p.prod_cate_code2 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup1));
            }
            if (cmbProductGroup2.SelectedItems.Count > 0)
            {
                sql += string.Format(" AND p.prod_cate_code3 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup2));
            }
            // Rows are grouped per product, customer and line sequence, so each purchase line
            // stays a separate row rather than being summed.
            sql += " GROUP BY bd.pcode, b.ccode, bd.seq) AS a";

            #endregion

            #region 2. 2차 소모품 수량

            // This block repeats the first query word for word except for the storehouse code. Any
            // change to the columns, joins or filters has to be made in both, or the barcode
            // anti-match will compare different row sets.
            sql += " LEFT JOIN (";
            sql += " SELECT c.comp_alias AS name, CASE WHEN p.code <> 1 THEN CONCAT(LEFT(pc2.name, 3),LEFT(pc3.name, 3)) ELSE '' END AS wonjang"; ;
            sql += " ,  CASE WHEN p.code <> 1 THEN SUBSTRING(pc3.name, 5) ELSE '' END AS wonjangName, p.pce_bcode1, p.name AS pname"; ;
            sql += " , IFNULL(bd.qty, 0) AS qty, (IFNULL(bd.qty, 0) * pd.saleprice) AS jegoPrice";
            sql += " FROM buy_m AS b";
            sql += " INNER JOIN buy_d AS bd ON b.midx = bd.midx";
            sql += " INNER JOIN customers AS c ON b.ccode = c.code";
            sql += " INNER JOIN customer_x_constrt AS cxc ON c.code = cxc.ccode AND bd.gcode = cxc.gcode";
            sql += " INNER JOIN constrt AS cc ON cxc.gcode = cc.code";
            sql += " INNER JOIN product_m AS p ON bd.pcode = p.code";
            sql += " INNER JOIN product_d AS pd ON p.code = pd.pcode AND b.ocode = pd.ocode";
            sql += " INNER JOIN product_category2 AS pc2 ON p.prod_cate_code2 = pc2.code";
            sql += " INNER JOIN product_category3 AS pc3 ON p.prod_cate_code3 = pc3.code";
            sql += " INNER JOIN stock_current AS sc ON bd.pcode = sc.pcode AND b.ocode = sc.ocode AND sc.scode = bd.scode";
            sql += " WHERE";
            sql += " sc.scode = 1 AND p.code <> 1";
            if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)
            {
                if (this.fbProduct.Code != string.Empty && int.Parse(this.fbProduct.Code) > 0)
                {
                    sql += " AND p.code = " + this.fbProduct.Code;
                }
                else if (this.fbProduct.Text != string.Empty)
                {
                    sql += " AND p.name LIKE '" + EscapeSqlText(this.fbProduct.Text) + "'";
                }
            }
            else
            {
                sql += string.Format(" AND p.code  {0}", this.fbProduct.ResultMutiCode);
            }
            if (cmbProductGroup1.SelectedItems.Count > 0)
            {
                sql += string.Format(" AND p.prod_cate_code2 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup1));
            }
            if (cmbProductGroup2.SelectedItems.Count > 0)
            {
                sql += string.Format(" AND p.prod_cate_code3 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup2));
            }
            // The join is on the barcode only, so one barcode present under storehouse 1 removes
            // every storehouse-2 row carrying that barcode.
            sql += " GROUP BY bd.pcode, b.ccode, bd.seq) AS b ON a.pce_bcode1 = b.pce_bcode1";

            #endregion

            // Keeping only rows where b found nothing turns the LEFT JOIN into an "in a but not in
            // b" test.
            sql += " WHERE b.pce_bcode1 IS NULL";
            sql += " ORDER BY name";

            // The result replaces the shared m_dtTable, which also becomes the grid's data source
            // below.
            this.m_dtTable = GVar.Db.GetDataTable(sql, true, false);

            // The method returns before any totals row is added, so an empty table is never bound
            // to the grid.
            if (m_dtTable.Rows.Count == 0)
            {
                if (dlg != null)
                {
                    dlg.Close();
                    MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, false, 1000);
                }

                return;
            }

            #region 합계

            // The totals row is created from the same table, so it has every column, but only the
            // label, qty and jegoPrice are filled and the rest stay null.
            DataRow totalInfo = m_dtTable.NewRow();

            double totalQty = 0;
            double totalId = 0;
            
            foreach (DataRow item in m_dtTable.Rows)
            {
                // Values are parsed from their string form, so each qty and jegoPrice cell must
                // hold a number; the IFNULL calls in the query keep them from being null.
                totalQty += double.Parse(item["qty"].ToString());
                totalId += double.Parse(item["jegoPrice"].ToString());
            }

            // The label goes into the barcode column, because this sheet has no dedicated label
            // column.
            totalInfo["pce_bcode1"] = "합 계";
            totalInfo["qty"] = totalQty;
            totalInfo["jegoPrice"] = totalId;

            // Because the SQL has already sorted by name, the appended totals row always shows
            // last.
            m_dtTable.Rows.Add(totalInfo);  //합계 추가

            #endregion

            this.dataGrid9.ItemsSource = this.m_dtTable;

            if (dlg != null)
            {
                dlg.Close();
            }
        }

        /// <summary>
        /// 세트상품 기 반출 현황
        /// </summary>
        /// <param name="isShowProgress"></param>
        private void RefreshSheet_10(bool isShowProgress = true)
        {
            WaitDialog dlg = null;

            if (isShowProgress)
            {
                dlg = new WaitDialog(Owner, J3Main.Properties.Resources.Str04546);
            }

            // Cleared for the same reason as sheet 9: an empty result must not leave stale rows
            // visible.
            this.dataGrid10.ItemsSource = null;

            string sql = "";
            // ind groups rows as alias_constructionName. section adds the line sequence padded to
            // three digits, so alias A, construction B and seq 7 give "A-B-007".
            sql += " SELECT s.midx, sd.seq, CONCAT(c.comp_alias, '_', cc.const_name) AS ind, CONCAT(c.comp_alias, '-', cc.const_name, '-', LPAD(sd.seq, 3, '0')) AS section";
            // isTotal is 0 for detail rows and 1 for subtotal rows, and it is used as the second
            // sort key. wrc_code carries the construction code used in ordering.
            sql += " , p.pce_bcode1 AS pcode, sd.pname AS pname, pd.saleprice AS salePrice, sd.qty AS qty, (pd.saleprice * sd.qty) AS jegoPrice, 0 AS isTotal, cc.code AS wrc_code";
            sql += " FROM buy_m AS s";
            sql += " INNER JOIN buy_d AS sd ON s.midx = sd.midx";
            sql += " INNER JOIN product_m AS p ON sd.pcode = p.code";
            sql += " INNER JOIN product_d AS pd ON p.code = pd.pcode AND s.ocode = pd.ocode";
            sql += " INNER JOIN customers AS c ON s.ccode = c.code";
            sql += " INNER JOIN customer_x_constrt AS cxc ON c.code = cxc.ccode AND sd.gcode = cxc.gcode";
            sql += " INNER JOIN constrt AS cc ON cxc.gcode = cc.code";
            sql += " INNER JOIN storehouses AS sh ON sd.scode = sh.code";
            sql += " INNER JOIN product_category2 AS pc2 ON p.prod_cate_code2 = pc2.code";
            sql += " INNER JOIN product_category3 AS pc3 ON p.prod_cate_code3 = pc3.code";
            // The sd.pcode = p.code test repeats the join condition. The real filters here are a
            // positive quantity and excluding product code 1.
            sql += " WHERE sd.qty > 0 AND p.code <> 1 AND sd.pcode = p.code ";
            if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)
            {
                if (this.fbProduct.Code != string.Empty && int.Parse(this.fbProduct.Code) > 0)
                {
                    sql += " AND p.code = " + this.fbProduct.Code;
                }
                else if (this.fbProduct.Text != string.Empty)
                {
                    sql += " AND p.name LIKE '" + EscapeSqlText(this.fbProduct.Text) + "'";
                }
            }
            else
            {
                sql += string.Format(" AND p.code  {0}", this.fbProduct.ResultMutiCode);
            }
            if (cmbProductGroup1.SelectedItems.Count > 0)
            {
                sql += string.Format(" AND p.prod_cate_code2 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup1));
            }
            if (cmbProductGroup2.SelectedItems.Count > 0)
            {
                sql += string.Format(" AND p.prod_cate_code3 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup2));
            }

            // The subtotal branch must return the same number and order of columns as the detail
            // branch. Here salePrice carries a text label instead of a price.
            sql += " UNION ALL";
            // One subtotal row is produced per customer alias across all its constructions. Its
            // fixed wrc_code 999999 and isTotal 1 decide where it sorts among rows with the same
            // ind.
            sql += " SELECT '' as midx, '' as seq, CONCAT(c.comp_alias, '_isSub') AS ind, CONCAT(c.comp_alias, '_소계') AS section, '' AS pcode, '' AS pname, '섹 션 소 계' AS salePrice, SUM(sd.qty) AS qty, SUM(pd.saleprice * sd.qty) AS jegoPrice,1 AS isTotal, 999999 AS wrc_code";
            sql += " FROM buy_m AS s";
            sql += " INNER JOIN buy_d AS sd ON s.midx = sd.midx";
            sql += " INNER JOIN product_m AS p ON sd.pcode = p.code";
            sql += " INNER JOIN product_d AS pd ON p.code = pd.pcode AND s.ocode = pd.ocode";
            sql += " INNER JOIN customers AS c ON s.ccode = c.code";
            sql += " INNER JOIN customer_x_constrt AS cxc ON c.code = cxc.ccode AND sd.gcode = cxc.gcode";
            sql += " INNER JOIN constrt AS cc ON cxc.gcode = cc.code";
            sql += " INNER JOIN storehouses AS sh ON sd.scode = sh.code";
            sql += " INNER JOIN product_category2 AS pc2 ON p.prod_cate_code2 = pc2.code";
            sql += " INNER JOIN product_category3 AS pc3 ON p.prod_cate_code3 = pc3.code";
            sql += " WHERE sd.qty > 0 AND p.code <> 1 AND sd.pcode = p.code ";
            if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)
            {
                if (this.fbProduct.Code != string.Empty && int.Parse(this.fbProduct.Code) > 0)
                {
                    sql += " AND p.code = " + this.fbProduct.Code;
                }
                else if (this.fbProduct.Text != string.Empty)
                {
                    sql += " AND p.name LIKE '" + EscapeSqlText(this.fbProduct.Text) + "'";
                }
            }
            else
            {
                sql += string.Format(" AND p.code  {0}", this.fbProduct.ResultMutiCode);
            }
            if (cmbProductGroup1.SelectedItems.Count > 0)
            {
                sql += string.Format(" AND p.prod_cate_code2 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup1));
            }
            if (cmbProductGroup2.SelectedItems.Count > 0)
            {
                sql += string.Format(" AND p.prod_cate_code3 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup2));
            }
            // Grouping by the two generated strings is the same as grouping by comp_alias, since
            // both are built from it alone.
            sql += " GROUP BY CONCAT(c.comp_alias, '_isSub'), CONCAT(c.comp_alias, '_소계')";

            // Sorting by ind first clusters rows by its string value. Each subtotal's
            // "alias_isSub" ind is placed wherever that string falls among its customer's
            // "alias_construction" keys.
            sql += " ORDER BY ind, istotal, wrc_code, midx, seq";

            // The shared m_dtTable now holds sheet 10's rows, replacing any earlier sheet's table.
            this.m_dtTable = GVar.Db.GetDataTable(sql, true, false);

            if (m_dtTable.Rows.Count == 0)
            {
                if (dlg != null)
                {
                    dlg.Close();
                    MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, false, 1000);
                }

                return;
            }

            #region 합계

            DataRow totalInfo = m_dtTable.NewRow();

            double totalQty = 0;
            double totalId = 0;

            // Subtotal rows are skipped so the grand total adds only detail rows. Otherwise each
            // amount would be counted twice.
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                DataRow item = m_dtTable.Rows[i];
                if (item != null)
                {
                    // Subtotal rows are recognised by the label text in salePrice, because that is
                    // the only column the query sets to that string. Their section text is blanked
                    // so only the label shows.
                    if (item["salePrice"].Equals("섹 션 소 계"))
                    {
                        item["section"] = "";
                        continue;
                    }
                    else
                    {
                        // Only detail rows reach here, so their qty and jegoPrice come from sd.qty
                        // and the computed product and are expected to be numeric.
                        totalQty += double.Parse(item["qty"].ToString());
                        totalId += double.Parse(item["jegoPrice"].ToString());
                    }
                }

            }

            // The grand-total label also goes in salePrice, matching where the subtotal label
            // sits.
            totalInfo["salePrice"] = "총 합 계";
            totalInfo["qty"] = totalQty;
            totalInfo["jegoPrice"] = totalId;

            m_dtTable.Rows.Add(totalInfo);  //합계 추가

            #endregion

            this.dataGrid10.ItemsSource = this.m_dtTable;

            if (dlg != null)
            {
                dlg.Close();
            }
        }

        /// <summary>
        /// 대체재제고 현황(검사기 정원별)
        /// </summary>
        /// <param name="isShowProgress"></param>
        private void RefreshSheet_11(bool isShowProgress = true)
        {
            string sql = string.Empty;
            WaitDialog dlg = null;

            if (isShowProgress)
            {
                dlg = new WaitDialog(Owner, J3Main.Properties.Resources.Str04546);
            }

            this.dataGrid11.ItemsSource = null;

            #region 매장,외고적재 재고 수량 가져오기

            // The outer level turns per-storehouse rows into one row per category pair.
            // total_price3 adds the two quantity-type totals. For example, if storehouse 1 has
            // total_price1 100, storehouse 2 has total_price1 40 and total_price2 is 30, the row
            // shows storePrice1 100, storePrice2 40, total_price 140, total_price2 30 and
            // total_price3 170.
            sql = "SELECT";
            sql += " a.prod_cate_code2, a.prod_cate_code3,";
            sql += " CASE WHEN a.prod_cate_code2 <> 0 THEN";
            sql += " CONCAT(LEFT(pc2.name, 3), LEFT(pc3.name, 3)) ELSE '' END AS wonjang,";
            sql += " CASE WHEN a.prod_cate_code3 <> 0 THEN SUBSTRING(pc3.name, 5) ELSE '' END AS wonjangName,";
            // The aliases storePrice1, storePrice2, total_price, total_price2 and total_price3
            // must match the Compute expressions in the totals block below, or those lookups fail.
            sql += " SUM(storePrice1) AS storePrice1,";
            sql += " SUM(storePrice2) AS storePrice2,";
            // 외고점
            sql += " SUM(total_price1) AS total_price,";
            // 외고적재
            sql += " SUM(total_price2) AS total_price2,";
            // 합산
            sql += " SUM(total_price1) +SUM(total_price2) AS total_price3";
            sql += " FROM(";
            sql += " SELECT";
            sql += " a.prod_cate_code2, a.prod_cate_code3,";
            // total_price1 is split by storehouse code into two columns. Rows with any other
            // storehouse code add to neither storePrice column but still count in total_price.
            sql += " CASE WHEN a.scode = 1 THEN a.total_price1 ELSE 0 END AS storePrice1,";
            sql += " CASE WHEN a.scode = 2 THEN a.total_price1 ELSE 0 END AS storePrice2,";
            sql += " a.total_price1,";
            sql += " a.total_price2";
            sql += " FROM";
            sql += " (SELECT";
            sql += " p.prod_cate_code2, p.prod_cate_code3,";
            // Products with no stock rows get a null sc.scode from the LEFT JOIN and are shown as
            // storehouse 1 with zero totals, so their category still appears.
            sql += " IFNULL(sc.scode, 1) AS scode,";
            // total_price1 is saleprice times the quantity of type 0, and total_price2 is
            // saleprice times the quantity of type 1. Example: saleprice 300 with qty1 5 gives
            // 1500.
            sql += " IFNULL(SUM(sc.qty1), 0) AS total_qty1, IFNULL(SUM(pd.saleprice * sc.qty1), 0) AS total_price1,";
            sql += " IFNULL(SUM(sc.qty2), 0) AS total_qty2, IFNULL(SUM(pd.saleprice * sc.qty2), 0) AS total_price2";
            sql += " FROM product_m AS p";
            // Sale prices are always taken from product_d rows with ocode 1, which matches the
            // ocode filter on both stock sources below.
            sql += " INNER JOIN product_d AS pd ON p.code = pd.pcode AND pd.ocode = 1";
            sql += " LEFT JOIN";
            sql += " (SELECT";
            sql += " a.pcode, a.ocode, a.scode, SUM(qty1) AS qty1, SUM(qty2) AS qty2";
            sql += " FROM";
            sql += " (";
            sql += " SELECT";
            sql += " a.pcode, a.ocode, a.scode,";
            // Quantities are split by jhtype: 0 goes to qty1 and 1 goes to qty2. Any other jhtype
            // value adds to neither.
            sql += " CASE WHEN a.jhtype = 0 THEN a.qty ELSE 0 END AS qty1,";
            sql += " CASE WHEN a.jhtype = 1 THEN a.qty ELSE 0 END AS qty2";
            sql += " FROM";
            sql += " (SELECT a.jhtype, a.pcode, a.ocode, a.scode, SUM(a.qty) AS qty";
            sql += " FROM";
            // Opening stock rows with yyyymm 000000 are always tagged jhtype 0, so they count
            // toward qty1.
            sql += " (SELECT 0 AS jhtype, a.pcode, a.ocode, a.scode, IFNULL(SUM(a.qty), 0) AS qty";
            sql += " FROM stock_begin AS a";
            sql += " WHERE";
            sql += " a.yyyymm = 000000";
            sql += " AND a.qty <> 0";
            sql += " AND a.pcode > 1";
            sql += " AND a.ocode = 1";
            sql += " GROUP BY a.pcode, a.ocode, a.scode";
            sql += " UNION ALL";
            // Purchase lines take the jhtype of their customer, which decides whether they land in
            // qty1 or qty2.
            sql += " SELECT c.jhtype AS jhtype, d.pcode, m.ocode, d.scode, IFNULL(SUM(d.qty), 0) AS qty";
            sql += " FROM buy_m AS m";
            sql += " INNER JOIN buy_d AS d ON m.midx = d.midx";
            sql += " INNER JOIN customers AS c ON m.ccode = c.code";
            sql += " WHERE";
            sql += " d.qty <> 0";
            sql += " AND d.pcode > 1";
            sql += " AND m.ocode = 1";
            sql += " GROUP BY c.jhtype, d.pcode, m.ocode, d.scode";
            sql += " ) AS a";
            sql += " GROUP BY a.jhtype, a.pcode, a.ocode, a.scode) AS a) AS a";
            // This LEFT JOIN is what keeps products without any stock rows in the result, with
            // null quantities that the IFNULL calls turn into zero.
            sql += " GROUP BY a.pcode, a.ocode, a.scode) AS sc ON p.code = sc.pcode";
            sql += " WHERE 1 = 1";
            if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)
            {
                if (this.fbProduct.Code != string.Empty && int.Parse(this.fbProduct.Code) > 0)
                {
                    sql += " AND p.code = " + this.fbProduct.Code;
                }
                else if (this.fbProduct.Text != string.Empty)
                {
                    sql += " AND p.name LIKE '" + EscapeSqlText(this.fbProduct.Text) + "'";
                }
            }
            else
            {
                sql += string.Format(" AND p.code  {0}", this.fbProduct.ResultMutiCode);
            }
            if (cmbProductGroup1.SelectedItems.Count > 0)
            {
                sql += string.Format(" AND p.prod_cate_code2 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup1));
            }
            if (cmbProductGroup2.SelectedItems.Count > 0)
            {
                sql += string.Format(" AND p.prod_cate_code3 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup2));
            }
            // The product, name and category filters apply at this level, before category names
            // are joined. Grouping by category pair and storehouse gives the per-storehouse rows
            // that the next level splits.
            sql += " GROUP BY p.prod_cate_code2, p.prod_cate_code3, sc.scode) AS a";
            sql += " ) AS a";
            // Inner joins drop any category pair whose code has no row in the category tables.
            sql += " INNER JOIN product_category2 AS pc2 ON a.prod_cate_code2 = pc2.code";
            sql += " INNER JOIN product_category3 AS pc3 on a.prod_cate_code3 = pc3.code";
            sql += " WHERE";
            // Category code 0 is excluded on both levels, so only fully categorised products are
            // reported.
            sql += " a.prod_cate_code2 <> 0";
            sql += " AND a.prod_cate_code3 <> 0";
            sql += " GROUP BY a.prod_cate_code2, a.prod_cate_code3";
            sql += " ORDER BY wonjang";

            // Each row of this result is unique per category pair, which the merge below relies on
            // when it takes the first matching row.
            this.m_dtTable = GVar.Db.GetDataTable(sql, true, false);

            if (m_dtTable.Rows.Count == 0)
            {
                if (dlg != null)
                {
                    dlg.Close();
                    MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, false, 1000);
                }

                return;
            }

            #region 기부품화 재고 계산

            // The column is added in code because the first query doesn't return it. The default
            // of 0 leaves category pairs with no match in the second query at zero instead of
            // null.
            DataColumn colTotalPrice_Bottle = new DataColumn("total_price_Bottle", typeof(double));
            colTotalPrice_Bottle.DefaultValue = 0;

            m_dtTable.Columns.Add(colTotalPrice_Bottle);

            sql = "SELECT";
            sql += " a.prod_cate_code2,";
            sql += " a.prod_cate_code3,";
            sql += " a.wonjang, a.wonjangName, SUM(jegoPrice) AS total_price_Bottle";
            sql += " FROM";
            sql += " (";
            sql += " SELECT";
            sql += " ab.prod_cate_code2,";
            sql += " ab.prod_cate_code3,";
            sql += " CASE WHEN ab.prod_cate_code2 <> 0 THEN";
            sql += " CONCAT(LEFT(pc2.name, 3), LEFT(pc3.name, 3)) ELSE '' END AS wonjang,";
            sql += " CASE WHEN ab.prod_cate_code3 <> 0 THEN SUBSTRING(pc3.name, 5) ELSE '' END AS wonjangName,";
            // The value uses the sale price of the linked product, times the stock quantity, times
            // user_define8 of the stocked product. Example: qty 10, user_define8 6 and linked
            // saleprice 500 give 30000.
            sql += " c.saleprice * (a.qty * ab.user_define8) AS jegoPrice";
            sql += " FROM";
            sql += " (SELECT a.pcode, IFNULL(SUM(a.qty), 0) AS qty";
            sql += " FROM stock_begin AS a";
            sql += " INNER JOIN";
            sql += " (";
            // Only products with a non-empty user_define7 take part, and the same product and
            // category filters are applied to them through the bp alias.
            sql += " SELECT bp.code FROM product_m AS bp WHERE bp.user_define7 <> ''";
            //where조건 추가
            if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)
            {
                if (this.fbProduct.Code != string.Empty && int.Parse(this.fbProduct.Code) > 0)
                {
                    sql += " AND bp.code = " + this.fbProduct.Code;
                }
                else if (this.fbProduct.Text != string.Empty)
                {
                    sql += " AND bp.name LIKE '" + EscapeSqlText(this.fbProduct.Text) + "'";
                }
            }
            else
            {
                sql += string.Format(" AND bp.code  {0}", this.fbProduct.ResultMutiCode);
            }
            if (cmbProductGroup1.SelectedItems.Count > 0)
            {
                sql += string.Format(" AND bp.prod_cate_code2 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup1));
            }
            if (cmbProductGroup2.SelectedItems.Count > 0)
            {
                sql += string.Format(" AND bp.prod_cate_code3 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup2));
            }
            // This inner join limits opening-stock rows to the qualifying products found by the
            // subquery.
            sql += " ) AS b ON a.pcode = b.code";
            sql += " WHERE";
            sql += " a.yyyymm = 000000";
            sql += " AND a.qty <> 0";
            sql += " AND a.pcode > 1";
            sql += " AND a.ocode = 1";
            sql += " GROUP BY a.pcode";
            // The purchase quantities are added as separate rows rather than merged per product.
            // Both kinds still add into the same category sum, because the outer SUM adds every
            // row.
            sql += " UNION ALL";
            sql += " SELECT d.pcode, IFNULL(SUM(d.qty), 0) AS qty";
            sql += " FROM buy_m AS m";
            sql += " INNER JOIN buy_d AS d ON m.midx = d.midx";
            sql += " INNER JOIN";
            sql += " (";
            sql += " SELECT bp.code FROM product_m AS bp WHERE bp.user_define7 <> ''";
            //where조건 추가
            if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)
            {
                if (this.fbProduct.Code != string.Empty && int.Parse(this.fbProduct.Code) > 0)
                {
                    sql += " AND bp.code = " + this.fbProduct.Code;
                }
                else if (this.fbProduct.Text != string.Empty)
                {
                    sql += " AND bp.name LIKE '" + EscapeSqlText(this.fbProduct.Text) + "'";
                }
            }
            else
            {
                sql += string.Format(" AND bp.code  {0}", this.fbProduct.ResultMutiCode);
            }
            if (cmbProductGroup1.SelectedItems.Count > 0)
            {
                sql += string.Format(" AND bp.prod_cate_code2 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup1));
            }
            if (cmbProductGroup2.SelectedItems.Count > 0)
            {
                sql += string.Format(" AND bp.prod_cate_code3 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup2));
            }
            sql += " ) AS b ON d.pcode = b.code";
            sql += " WHERE";
            sql += " d.qty <> 0";
            sql += " AND d.pcode > 1";
            sql += " AND m.ocode = 1";
            sql += " GROUP BY d.pcode) AS a";
            sql += " INNER JOIN product_m AS ab ON a.pcode = ab.code";
            sql += " INNER JOIN product_category2 AS pc2 ON ab.prod_cate_code2 = pc2.code";
            sql += " INNER JOIN product_category3 AS pc3 on ab.prod_cate_code3 = pc3.code";
            // user_define7 is matched against another product's barcode. That product supplies the
            // price, and stocked products with no match are dropped.
            sql += " INNER JOIN product_m AS b ON ab.user_define7 = b.pce_bcode1";
            sql += " INNER JOIN product_d AS c ON b.code = c.pcode AND c.ocode = 1";
            sql += " ) AS a";
            sql += " GROUP BY a.prod_cate_code2, a.prod_cate_code3,a.wonjang, a.wonjangName";

            // This second query's result is used only to fill total_price_Bottle in m_dtTable and
            // is not bound anywhere.
            DataTable dtbyPass = GVar.Db.GetDataTable(sql, true, false);


            if (dtbyPass != null && dtbyPass.Rows.Count > 0)
            {
                foreach (DataRow dr in dtbyPass.Rows)
                {
                    // The codes are formatted into the filter expression without quotes, so this
                    // works only while they are numeric. Category pairs that are missing from
                    // m_dtTable are skipped.
                    DataRow[] foundRows = this.m_dtTable.Select(string.Format("prod_cate_code2 = {0} AND prod_cate_code3 = {1}",
                        dr["prod_cate_code2"].ToString(), dr["prod_cate_code3"].ToString()));

                    if (foundRows != null && foundRows.Length > 0)
                    {
                        // Only the first match is updated, which covers every case because the
                        // first query has one row per category pair.
                        foundRows[0]["total_price_Bottle"] = dr["total_price_Bottle"];
                    }
                }
            }
            #endregion

            #region 합계

            // Compute runs before the totals row is added, so the totals don't include themselves.
            // The early return above ensures there is at least one row to sum.
            double totalStorePrice1 = Convert.ToDouble(this.m_dtTable.Compute("SUM(storePrice1)", ""));
            double totalStorePrice2 = Convert.ToDouble(this.m_dtTable.Compute("SUM(storePrice2)", ""));
            double totalPrice = Convert.ToDouble(this.m_dtTable.Compute("SUM(total_price)", ""));
            double totalPrice2 = Convert.ToDouble(this.m_dtTable.Compute("SUM(total_price2)", ""));
            double totalPrice3 = Convert.ToDouble(this.m_dtTable.Compute("SUM(total_price3)", ""));
            double totalPriceByBottle = Convert.ToDouble(this.m_dtTable.Compute("SUM(total_price_Bottle)", ""));

            DataRow totalInfo = this.m_dtTable.NewRow();
            // The label goes into wonjangName, and all category codes on the totals row stay null.
            totalInfo["wonjangName"] = "합 계";
            totalInfo["storePrice1"] = totalStorePrice1;
            totalInfo["storePrice2"] = totalStorePrice2;
            totalInfo["total_price"] = totalPrice;
            totalInfo["total_price2"] = totalPrice2;
            totalInfo["total_price3"] = totalPrice3;
            totalInfo["total_price_Bottle"] = totalPriceByBottle;

            // Since the first query already ordered rows by wonjang, the appended totals row
            // always appears last.
            m_dtTable.Rows.Add(totalInfo);  //합계 추가

            #endregion

            // The grid is bound only after the merged column and the totals row are in place, so
            // it shows the finished table.
            this.dataGrid11.ItemsSource = this.m_dtTable;

            #endregion

            // The dialog is closed only on this path and on the empty-result return above.
            if (dlg != null)
            {
                dlg.Close();
            }
        }


    }

}
