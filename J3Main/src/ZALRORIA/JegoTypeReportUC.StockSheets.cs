/*
 * Builds the stock report grids for this form. Each RefreshSheet_N can show a wait dialog, clears
 * its grid, and builds a SQL string from fixed joins. Sheets 1, 3 and 4 also add the product and
 * category filters read from fbProduct, cmbProductGroup1 and cmbProductGroup2. Each sheet loads
 * its query through GVar.Db.GetDataTable into the shared m_dtTable field, adds summary rows and
 * binds the result, so m_dtTable holds the data of whichever sheet ran last. SetComma adds
 * thousands separators to numeric strings for sheet 1. Sheet 4 also creates one grid column per
 * warehouse and records them in mListGridColumn4 so the next refresh can remove them first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using J3Main.Modules;
using J3Main.UserControls;

namespace J3Main.ZALRORIA
{
    public partial class JegoTypeReportUC : MdiChildCommon
    {
        #region SetComma
        /////////////////////////////////////////////////////////////////////////////////////
		public string SetComma(string argNum)
		{
			// Adds thousands separators to the integer part and keeps the fractional digits
			// exactly as given, with no rounding. For example, "1234567.891" becomes
			// "1,234,567.891". The input must parse as a double, or double.Parse throws.
			string strResult = string.Empty;
			if(argNum.Contains("."))
			{
                _ = argNum.Substring(argNum.IndexOf('.')).Length;
                String[] NumString = argNum.Split('.');
                // Only the part before the dot is parsed and formatted with "#,0". The text after
                // the dot is put back unchanged at the end.
                string strNum = string.Format("{0:#,0}", double.Parse(NumString[0]));
                // This branch adds a minus sign in front when the whole value lies strictly
                // between -1 and 0. In that case the integer part on its own is zero.
                if (double.Parse(argNum) < 0 && double.Parse(argNum) > -1)
                    strNum = "-" + strNum;
                // Split keeps the text between the first and second dot as NumString[1], so the
                // input is expected to contain at most one dot.
                strResult = string.Format("{0}.{1}", strNum, NumString[1]);
			}
			else
			{
				// Without a dot the whole value is formatted, e.g. "1500" becomes "1,500".
				string strNum = string.Format("{0:#,0}", double.Parse(argNum));
				strResult = string.Format("{0}", strNum);
			}
			return strResult;
        }
        #endregion

        #region RefreshSheet_1 :: Location기준
        /// <summary>
        /// Builds the location sheet with one row per purchase line. Rows are grouped by company
        /// alias (location3), then by alias plus construction name (location2). A subtotal row
        /// follows each inner group, another follows each outer group, and a grand total row comes
        /// last. When isShowProgress is false, no wait dialog is shown and an empty result returns
        /// silently.
        /// </summary>
        private void RefreshSheet_1(bool isShowProgress = true)        
        {
            WaitDialog waitDialog = null;
            if (isShowProgress)
            {
                // The dialog is closed on both exit paths below: the early return and the end of
                // the method.
                waitDialog = new WaitDialog(this.Owner, Properties.Resources.Str04546);
            }
            dataGrid1.ItemsSource = null;

            string sSql = "";            
            sSql = "";
            // location2 joins the alias and the constrt name, with one specific const_name
            // replaced by '00'. location adds dashes and the seq padded to three digits: alias
            // "A", name "3" and seq 7 give "A-3-007". no and isSubTotal start empty and are filled
            // later.
            sSql = " SELECT '' AS no, c.comp_alias AS location3, CONCAT(c.comp_alias, case when cc.const_name = '(미지정)' then '00' ELSE cc.const_name end) AS location2";
            // jegoPrice is cast to CHAR so the column is text. It can then hold comma-formatted
            // prices and count labels for summary rows.
            sSql += " ,CONCAT(c.comp_alias, '-', case when cc.const_name = '(미지정)' then '00' ELSE cc.const_name end, '-', LPAD(sd.seq, 3, '0')) AS location, p.pce_bcode1 AS barcode, p.name AS pname, CAST(pd.saleprice AS CHAR) AS jegoPrice";
            sSql += " , sd.qty, p.code, '' AS isSubTotal";
            sSql += " FROM buy_m AS s";
            sSql += " INNER JOIN buy_d AS sd ON s.midx = sd.midx";
            sSql += " INNER JOIN product_m AS p ON sd.pcode = p.code";
            // product_d is matched on the purchase's ocode, so the price comes from the same
            // office as the purchase.
            sSql += " INNER JOIN product_d AS pd ON p.code = pd.pcode AND s.ocode = pd.ocode";
            sSql += " INNER JOIN customers AS c ON s.ccode = c.code";            
            sSql += " INNER JOIN constrt AS cc ON sd.gcode = cc.code";
            sSql += " INNER JOIN customer_x_constrt AS cxc ON c.code = cxc.ccode AND cc.code = cxc.gcode";
            sSql += " WHERE";
            // Excludes product code 1 and purchase lines with zero quantity.
            sSql += " sd.pcode <> 1 AND sd.qty <> 0";
            
            // Product filter order: a non-empty ResultMutiCode wins and is appended directly after
            // p.code, so it must carry its own operator. Otherwise a positive single code is used.
            // Otherwise the typed text becomes a LIKE pattern, with backslashes and single quotes
            // doubled.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                // int.Parse runs on any non-empty Code, so a non-numeric code throws here.
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    sSql += " AND p.code = " + fbProduct.Code;
                }
                else if (fbProduct.Text != string.Empty)
                {
                    sSql += " AND p.name LIKE '" + fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";
                }
            }
            else
            {
                sSql += $" AND p.code  {fbProduct.ResultMutiCode}";
            }
            if (cmbProductGroup1.SelectedItems.Count > 0)
            {
                // GetComboBoxEditString supplies the comparison that follows the category column,
                // built from the selected items.
                sSql += string.Format(" AND p.prod_cate_code2 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup1));
            }
            if (cmbProductGroup2.SelectedItems.Count > 0)
            {
                sSql += string.Format(" AND p.prod_cate_code3 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup2));                
            }

            // Sorting by location2 and then location keeps each group's rows in location order.
            // GroupBy below keeps the order in which keys first appear.
            sSql += " ORDER BY location2, location";
            
            // The result replaces the shared m_dtTable.
            m_dtTable = GVar.Db.GetDataTable(sSql, true, false);

            if (m_dtTable.Rows.Count == 0)
            {
                // The no-rows message is shown only when the wait dialog was used.
                if (waitDialog != null)
                {
                    waitDialog.Close();
                    MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
                }
                return;
            }
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                DataRow dr = m_dtTable.Rows[i];
                // Each price is rounded to OptPriceDecNum decimals, with halves away from zero,
                // then formatted. With 0 decimals, 1234.5 becomes 1235 and then "1,235". With 2
                // decimals, 1200.50 prints as "1200.5" and becomes "1,200.5".
                dr["jegoPrice"] = SetComma(
                    Math.Round(double.Parse(dr["jegoPrice"].ToString()), GVar.ConfigDB.OptPriceDecNum,
                        MidpointRounding.AwayFromZero).ToString());
            }

            // Clone copies the schema only. Data rows are copied back group by group, with summary
            // rows placed between them.
            var totalRow = m_dtTable.Clone();
            var grouped = m_dtTable.AsEnumerable().GroupBy(row => row["location3"].ToString());
            foreach (var item in grouped)
            {
                var location3 = item.Key;
                var subgrouped = item.GroupBy(row => row["location2"].ToString());
                foreach (var itemsub in subgrouped)
                {
                    var location2 = itemsub.Key;
                    foreach (var row in itemsub)
                    {
                        totalRow.ImportRow(row);
                    }

                    // Inner subtotal row: location3 is set, location gets the inner label,
                    // jegoPrice holds a count text with the group's row count, and qty holds the
                    // group's summed quantity. isSubTotal = 1 marks it as a summary row.
                    var newSummaryRow = totalRow.NewRow();
                    newSummaryRow["location3"] = location3;
                    newSummaryRow["location"] = "단    소계";
                    newSummaryRow["jegoPrice"] = string.Format("조사건수 : {0}", itemsub.Count());                    
                    newSummaryRow["qty"] = itemsub.Sum(r => Convert.ToDecimal(r["qty"]));
                    newSummaryRow["isSubTotal"] = 1;
                    totalRow.Rows.Add(newSummaryRow);
                }

                // Outer subtotal row, added after all inner groups of one alias. Its count and qty
                // cover the whole alias, and location3 is left empty.
                var newSummaryRow2 = totalRow.NewRow();
                newSummaryRow2["location"] = "Location 소계";
                newSummaryRow2["jegoPrice"] = string.Format("조사건수 : {0}", item.Count());
                newSummaryRow2["qty"] = item.Sum(r => Convert.ToDecimal(r["qty"]));
                newSummaryRow2["isSubTotal"] = 1;
                totalRow.Rows.Add(newSummaryRow2);
            }

            #region; No의 값 넣기
            // Numbering is matched by location text. Every summary row resets the counter, so each
            // inner group is numbered from 1. For example, 3 rows, a subtotal, then 2 rows give
            // 1,2,3,—,1,2. Summary rows get no number.
            int no = 0;
            for (int i = 0; i < totalRow.Rows.Count; i++)
            {                
                DataRow row = totalRow.Rows[i];
                if (row["location"].Equals("단    소계") || row["location"].Equals("Location 소계"))
                {
                    no = 0;
                }
                else
                {
                    no++;
                    row["no"] = no;
                }
            }
            // The grand total counts and sums only data rows and skips both kinds of subtotal, so
            // nothing is counted twice. Two groups of 3 and 2 rows give a count of 5.
            DataRow row2 = totalRow.NewRow();
            double alljijumCount = 0;
            double alljumCount = 0;
            for (int i = 0; i < totalRow.Rows.Count; i++)
            {
                DataRow row3 = totalRow.Rows[i];
                if (!row3["location"].Equals("단    소계") && !row3["location"].Equals("Location 소계"))
                {
                    alljijumCount += 1;
                    alljumCount += double.Parse(row3["qty"].ToString());
                }
            }
            row2["location"] = "합 계";
            // The count and the summed quantity are both passed through SetComma before they are
            // stored in the grand total row.
            row2["jegoPrice"] = string.Format("조사건수:{0}", SetComma(alljijumCount.ToString()));
            row2["qty"] = SetComma(alljumCount.ToString());
            totalRow.Rows.Add(row2);
            #endregion

            // The grid is bound only after all data and summary rows exist in totalRow.
            dataGrid1.ItemsSource = totalRow;


            if (waitDialog != null)
            {
                waitDialog.Close();
            }
        }
        #endregion
        #region RefreshSheet_2 :: 검수 2탭
        /// <summary>
        /// Builds sheet 2. Each product whose user_define7 holds a barcode is rolled up onto the
        /// product with that barcode (p2). Its current stock is multiplied by its own user_define8
        /// factor and summed per target product. None of the form's filters apply. Rows are ordered
        /// by that quantity, highest first, and a total row is added.
        /// </summary>
        private void RefreshSheet_2(bool isShowProgress = true)        
        {
            WaitDialog waitDialog = null;
            if (isShowProgress)
            {
                waitDialog = new WaitDialog(this.Owner, Properties.Resources.Str04546);
            }
            string sSql = "";
            dataGrid2.ItemsSource = null;
            sSql = " SELECT p2.pce_bcode1 AS pcode,p2.name AS pname,";
            // For example, source stocks of 10 and 4 with factors 6 and 12 give 10*6 + 4*12 = 108.
            // jegoPrice is then the target's sale price times 108. IFNULL turns a missing price or
            // sum into 0.
            sSql += " IFNULL(pd2.saleprice, 0) AS salePrice, IFNULL(SUM(sc.qty * p.user_define8), 0) AS qty,";
            sSql += " (IFNULL(pd2.saleprice, 0) * IFNULL(SUM(sc.qty * p.user_define8), 0)) AS jegoPrice";
            sSql += " FROM (";
            sSql += " SELECT pp.code, pp.code1, pp.name, pp.prod_cate_code2, pp.prod_cate_code3, pp.user_define7, pp.user_define8";
            sSql += " FROM product_m AS pp";
            // The derived table keeps only products whose user_define7 is not empty.
            sSql += " WHERE user_define7 <> '') AS p";
            sSql += " INNER JOIN product_d AS pd ON p.code = pd.pcode";
            sSql += " INNER JOIN product_category2 AS pc2 ON p.prod_cate_code2 = pc2.code";
            sSql += " INNER JOIN product_category3 AS pc3 ON p.prod_cate_code3 = pc3.code";
            sSql += " INNER JOIN product_m AS p2 ON p.user_define7 = p2.pce_bcode1";
            sSql += " INNER JOIN product_d AS pd2 ON p2.code = pd2.pcode AND pd.ocode = pd2.ocode";
            // Products with no stock_current row get a NULL qty, and the sc.qty <> 0 condition
            // below removes them.
            sSql += " LEFT JOIN stock_current AS sc ON p.code = sc.pcode";
            sSql += " WHERE p.code <> 1 AND sc.qty <> 0 AND pd.ocode = 1";
            sSql += " GROUP BY pcode, pname";
            sSql += " ORDER BY qty DESC";

            m_dtTable = GVar.Db.GetDataTable(sSql, true, false);

            if (m_dtTable.Rows.Count == 0)
            {
                if (waitDialog != null)
                {
                    waitDialog.Close();
                    MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
                }
                return;
            }

            // The total row is created here but added only after the loop, so it is not counted in
            // its own sums.
            DataRow row1 = m_dtTable.NewRow();

            double jumQy = 0;
            double jumJegoPrice = 0;
            foreach (DataRow row in m_dtTable.Rows)
            {
                jumQy += double.Parse(row["qty"].ToString());
                jumJegoPrice += double.Parse(row["jegoPrice"].ToString());
            }

            // The total label goes into pname. Only qty and jegoPrice get values, and the other
            // columns stay empty.
            row1["pname"] = "합 계";
            row1["qty"] = jumQy;
            row1["jegoPrice"] = jumJegoPrice;

            m_dtTable.Rows.Add(row1);
            dataGrid2.ItemsSource = m_dtTable;

            if (waitDialog != null)
            {
                waitDialog.Close();
            }
        }

        #endregion
        #region RefreshSheet_3 :: 창미생수(이벤트미인정)
        /// <summary>
        /// Builds sheet 3: current stock quantity and value per product and price pair, with the
        /// form's filters and an optional office filter. Extra user_define columns are added to the
        /// query for every label set in the configuration. A total row is added at the end.
        /// </summary>
        private void RefreshSheet_3(bool isShowProgress = true)
        {
            WaitDialog waitDialog = null;
            if (isShowProgress)
            {
                waitDialog = new WaitDialog(this.Owner, Properties.Resources.Str04546);
            }
            dataGrid3.ItemsSource = null;
            string sSql = "";
            string where = "";
            // 상품 추가항목 그리드 표시
            List<string> UseProductInfo = new List<string>(); // 사용중인 상품추가항목
            // Checks ten configuration labels. For each one that is not empty, column
            // p.user_define{i} is added to the select list, so the columns depend on the
            // configuration.
            for (int i = 1; i <= 10; i++)
            {
                if (GVar.ConfigDB.GetValue("상품추가항목명칭_" + i.ToString(), "") != string.Empty)
                {
                    UseProductInfo.Add(string.Format("p.user_define{0}", i));
                }
            }

            sSql = "SELECT";
            // wonjang joins the first three characters of both category names, and wonjangName
            // takes the pc3 name from its fifth character. Product code 1 gets empty strings for
            // both.
            sSql += " case when p.code <> 1 then CONCAT(LEFT(pc2.name, 3), LEFT(pc3.name, 3)) ELSE '' END AS wonjang";
            sSql += ", case when p.code <> 1 then SUBSTRING(pc3.name, 5) ELSE '' END AS wonjangName";
            sSql += ", p.pce_bcode1 AS pcode, p.name AS pname, pd.saleprice AS jegoSalePrice, SUM(sc.qty) AS qty, (pd.saleprice * SUM(sc.qty)) AS jegoPrice, pd.buyprice AS buyPrice";
            
            for (int i = 0; i < UseProductInfo.Count; i++)
            {

                // Each extra column gets a leading comma, which the select list needs because it
                // already ends with buyPrice.
                if (i < UseProductInfo.Count)
                    sSql += ", ";

                sSql += UseProductInfo[i];
            }

            sSql += " FROM product_m AS p";
            sSql += " INNER JOIN product_d AS pd ON p.code = pd.pcode";
            sSql += " INNER JOIN product_category2 AS pc2 ON p.prod_cate_code2 = pc2.code";
            sSql += " INNER JOIN product_category3 AS pc3 ON p.prod_cate_code3 = pc3.code";
            // The LEFT JOIN matches stock on product and office. Products with no stock in that
            // office still appear with NULL qty, unless an sc condition in WHERE removes them.
            sSql += " LEFT JOIN stock_current AS sc ON p.code = sc.pcode AND sc.ocode = pd.ocode";
            // Index 0 of cmbOffice means no office filter. Any later entry filters on the office
            // code it selects.
            if (cmbOffice.SelectedIndex > 0)
            {
                where += $" AND sc.ocode = {int.Parse(cmbOffice.SelectedValue.ToString())}";
            }
            // The same product filter order as sheet 1 applies here, but conditions are collected
            // in where instead of being added to sSql.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    where += " AND p.code = " + fbProduct.Code;
                }
                else if (fbProduct.Text != string.Empty)
                {
                    where += " AND p.name LIKE '" + fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";
                }
            }
            else
            {
                where += $" AND p.code  {fbProduct.ResultMutiCode}";
            }
            if (cmbProductGroup1.SelectedItems.Count > 0)
            {
                where += string.Format(" AND p.prod_cate_code2 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup1));
            }
            if (cmbProductGroup2.SelectedItems.Count > 0)
            {
                where += string.Format(" AND p.prod_cate_code3 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup2));                
            }
            // 검색조건
            if (!string.IsNullOrEmpty(where))
            {
                // Every condition starts with " AND", and Substring(4) removes those first four
                // characters. For example, " AND p.code = 5" becomes " p.code = 5" after WHERE.
                sSql += " WHERE";
                sSql += where.Substring(4, where.Length - 4);
            }
            // Grouping by product and both prices gives one row for each distinct price pair of a
            // product. Stock from all offices sharing that pair is summed into one qty.
            sSql += " GROUP BY p.code, pd.saleprice, pd.buyprice";

            m_dtTable = GVar.Db.GetDataTable(sSql, true, false);

            if (m_dtTable.Rows.Count == 0)
            {
                if (waitDialog != null)
                {
                    waitDialog.Close();
                    MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
                }
                return;
            }

            DataRow row1 = m_dtTable.NewRow();

            double jumQy = 0;
            double jumJegoPrice = 0;

            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                DataRow row = m_dtTable.Rows[i];
                // Rows whose qty is NULL (no matching stock) are left out of the totals. Their
                // jegoPrice is NULL as well.
                if (row != null && row["qty"] != DBNull.Value)
                {
                    jumQy += double.Parse(row["qty"].ToString());
                    jumJegoPrice += double.Parse(row["jegoPrice"].ToString());                    
                }
            }
            // The total label goes into pname, with the summed qty and jegoPrice next to it.
            row1["pname"] = "합 계";
            row1["qty"] = jumQy;
            row1["jegoPrice"] = jumJegoPrice;
            m_dtTable.Rows.Add(row1);

            dataGrid3.ItemsSource = m_dtTable;

            if (waitDialog != null)
            {
                waitDialog.Close();
            }
        }
        #endregion
        #region RefreshSheet_4 :: 창고아이템별재고
        /// <summary>
        /// Builds sheet 4. Each filtered product gets one amount column per warehouse name, plus a
        /// total amount and a total quantity. Rows with zero quantity are dropped, and at most 100
        /// rows are kept, ranked by total amount. A total row follows. Warehouse columns are
        /// created at run time.
        /// </summary>
        private void RefreshSheet_4(bool isShowProgress = true)
        {
            WaitDialog waitDialog = null;
            if (isShowProgress)
            {
                waitDialog = new WaitDialog(this.Owner, Properties.Resources.Str04546);
            }
            dataGrid4.ItemsSource = null;

            // Clear
            if (mListGridColumn4.Count > 0)
            {
                // Removes the columns added by the last refresh, first by instance and then by
                // matching FieldName. This stops columns from piling up over repeated refreshes.
                foreach (DevExpress.Xpf.Grid.GridColumn column in mListGridColumn4)
                {
                    dataGrid4.Columns.Remove(column);
                    for (int j = 0; j < dataGrid4.Columns.Count; j++)
                    {
                        if (dataGrid4.Columns[j].FieldName.Equals(column.FieldName))
                        {
                            dataGrid4.Columns.RemoveAt(j);
                        }
                    }
                }
                mListGridColumn4.Clear();
                dataGrid4.RefreshData();
            }

            string sSql = "";
            
            List<string> storeList = new List<string>();

	       
            // The first query uses the filters and lists the distinct products, which become the
            // rows of m_dtTable. The second query reads every stock row without these filters.
            sSql = "SELECT DISTINCT ";
            sSql += " CASE WHEN p.code <> 1 THEN CONCAT(LEFT(pc2.name, 3),LEFT(pc3.name, 3)) ELSE '' END AS wonjang";
            sSql += ",CASE WHEN p.code <> 1 THEN SUBSTRING(pc3.name, 5) ELSE '' END AS wonjangName";            
            sSql += ",p.pce_bcode1 AS pcode, p.name AS pname";
            sSql += " FROM product_m AS p";
            sSql += " INNER JOIN product_d AS pd ON p.code = pd.pcode";
            sSql += " INNER JOIN product_category2 AS pc2 ON p.prod_cate_code2 = pc2.code";
            sSql += " INNER JOIN product_category3 AS pc3 ON p.prod_cate_code3 = pc3.code";

            sSql += " WHERE";
            sSql += " p.code <> 1";

            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    sSql += " AND p.code = " + fbProduct.Code;
                }
                else if (fbProduct.Text != string.Empty)
                {
                    sSql += " AND p.name LIKE '" + fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";
                }
            }
            else
            {
                sSql += $" AND p.code  {fbProduct.ResultMutiCode}";
            }
            if (cmbProductGroup1.SelectedItems.Count > 0)
            {
                sSql += string.Format(" AND p.prod_cate_code2 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup1));
            }
            if (cmbProductGroup2.SelectedItems.Count > 0)
            {
                sSql += string.Format(" AND p.prod_cate_code3 {0}", FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup2));
            }


            m_dtTable = GVar.Db.GetDataTable(sSql, true, false);

            sSql = "SELECT sc.ocode, sc.scode, p.pce_bcode1 AS pcode, p.name AS pname, sc.qty, pd.saleprice, (sc.qty * pd.saleprice) AS jegoprice, sh.name AS sname";
            sSql += " FROM product_m AS p";
            sSql += " INNER JOIN product_d AS pd ON p.code = pd.pcode";
            sSql += " INNER JOIN stock_current AS sc ON sc.pcode = p.code";
            sSql += " INNER JOIN storehouses AS sh ON sc.scode = sh.code";
            sSql += " WHERE";
            // Each stock row is priced with the product_d row of its own office. jegoprice is qty
            // times that sale price.
            sSql += " pd.ocode = sc.ocode and p.code <> 1";

            DataTable dt = GVar.Db.GetDataTable(sSql, true, false);
            // This check covers only the stock rows. If the product list is empty, the check at
            // allDt catches it later.
            if (dt.Rows.Count == 0)
            {
                if (waitDialog != null)
                {
                    waitDialog.Close();
                    MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
                }
                return;
            }

            #region ::Column 추가:: 창고추가하기

            // storeList keeps warehouse names in the order they first appear, and a name at index
            // i maps to column storePrice{i}. Two warehouses with the same name therefore share
            // one column.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                if (!storeList.Any(t => t.Equals(row["sname"].ToString())))
                {
                    storeList.Add(row["sname"].ToString());    
                }
            }

            for (int i = 0; i < storeList.Count; i++)
            {                
                DevExpress.Xpf.Grid.GridColumn gridcol = new DevExpress.Xpf.Grid.GridColumn();
                gridcol.Header = string.Format("{0}금액", storeList[i]);
                gridcol.FieldName = string.Format("storePrice{0}", i);
                gridcol.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                gridcol.Width = 150;
                mListGridColumn4.Add(gridcol);
                dataGrid4.Columns.Add(gridcol);
                dataGrid4.SetColumnTypeNumber(string.Format("storePrice{0}", i), GVar.ConfigDB.OptPriceDecNum, false, false, true, false);


                // Default 0 means every product row starts at zero, so amounts can be added to it
                // and warehouses without stock show 0.
                DataColumn col = new DataColumn(string.Format("storePrice{0}", i), typeof(double));
                col.DefaultValue = 0;
                m_dtTable.Columns.Add(col);
                

                
            }

            // jegoPrice and jegoQty are not in the first query's result, so they are added here
            // with default 0.
            DataColumn col4 = new DataColumn("jegoPrice", typeof(double));
            col4.DefaultValue = 0;
            m_dtTable.Columns.Add(col4);

            DataColumn col5 = new DataColumn("jegoQty", typeof(double));
           col5.DefaultValue = 0;
            m_dtTable.Columns.Add(col5);

                   

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                int scode = Convert.ToInt32(row["scode"].ToString());
                int ocode = Convert.ToInt32(row["ocode"].ToString());
                string pcode = row["pcode"].ToString();
                string stock_c_sname = row["sname"].ToString();

                int index = -1;                
                // The index is always found, because storeList was built from this same dt.
                index = storeList.FindIndex(t => t.Equals(stock_c_sname));


                // Stock rows are matched to products by barcode text. Stock for products outside
                // the filtered list is ignored. For example, amounts of 3000 and 2000 for one
                // barcode in warehouse 0 add up to storePrice0 = 5000.
                for (int j = 0; j < m_dtTable.Rows.Count; j++)
                {
                    DataRow cr = m_dtTable.Rows[j];
                    string p_pcod = cr["pcode"].ToString();
                    if (pcode.Equals(p_pcod))
                    {
                        // Within one warehouse column, the amounts and quantities of several stock
                        // rows add up, so stock split across several offices is fully counted.
                        string storePriceCol = $"storePrice{index}";
                        if(m_dtTable.Columns.Contains(storePriceCol))
                        { 
                            cr[$"storePrice{index}"] = double.Parse(cr[$"storePrice{index}"].ToString()) + double.Parse(row["jegoprice"].ToString());
                            double old_jegoQty = double.Parse(cr["jegoQty"].ToString());
                            cr["jegoQty"] = old_jegoQty + double.Parse(row["qty"].ToString());
                        }
                    }
                }
            }





            // The total amount and total quantity columns are added after all warehouse columns,
            // so they appear to their right. They are also recorded in mListGridColumn4, so the
            // next refresh removes them too.
            DevExpress.Xpf.Grid.GridColumn gridcol2 = new DevExpress.Xpf.Grid.GridColumn();
            gridcol2.Header = "재고금액";
            gridcol2.FieldName = "jegoPrice";
            gridcol2.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
            gridcol2.Width = 150;
            mListGridColumn4.Add(gridcol2);
            dataGrid4.Columns.Add(gridcol2);
            dataGrid4.SetColumnTypeNumber("jegoPrice", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);

            DevExpress.Xpf.Grid.GridColumn gridcol3 = new DevExpress.Xpf.Grid.GridColumn();
            gridcol3.Header = "재고수량";
            gridcol3.FieldName = "jegoQty";
            gridcol3.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
            gridcol3.Width = 150;
            mListGridColumn4.Add(gridcol3);
            dataGrid4.Columns.Add(gridcol3);
            dataGrid4.SetColumnTypeNumber("jegoQty", GVar.ConfigDB.OptQtyDecNum, false, false, true, false);

            // Refresh!!
            dataGrid4.RefreshData();

            #endregion


            // allDt takes the schema only and is filled with the rows that pass the quantity check
            // below.
            DataTable allDt = m_dtTable.Clone();
            foreach (DataRow row in m_dtTable.Rows)
            {
                double rowsum = 0;
                double rowSaleQtySum = 0;
                // Each row's jegoPrice is set to the sum of its warehouse amounts.
                for (int i = 0; i < storeList.Count; i++)
                {
                    double price = 0;
                    if (double.TryParse(row[string.Format("storePrice{0}", i)].ToString(), out price))
                    {
                        rowsum += price;
                        // 판매가격 기반 판매수량 계산
                        if (price != 0 && row.Table.Columns.Contains("saleprice"))
                        {
                            double salePrice = 0;
                            if (double.TryParse(row["saleprice"].ToString(), out salePrice) && salePrice > 0)
                            {
                                rowSaleQtySum += price / salePrice;
                            }
                        }
                    }
                }
                row["jegoPrice"] = rowsum;

                // Rows are dropped when jegoQty converts to exactly "0". A double zero converts to
                // "0", so products with no matched stock are removed.
                if (!row["jegoQty"].ToString().Equals("0"))
                {
                    allDt.ImportRow(row);
                }
            }

            if (allDt.Rows.Count == 0)
            {
                if (waitDialog != null)
                {
                    waitDialog.Close();
                    MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
                }
                return;
            }

            // Rows are sorted by total amount, highest first, and only the first 100 are kept in a
            // new table.
            DataTable allDt2 = allDt.AsEnumerable().OrderByDescending(row => row["jegoPrice"]).Take(100).CopyToDataTable();

            if (allDt2.Rows.Count > 0)
            {
                DataRow row2 = allDt2.NewRow();
                double jum1 = 0;
                double jum2 = 0;
                double jum3 = 0;
                double jum4 = 0;
                for (int i = 0; i < allDt2.Rows.Count; i++)
                {
                    DataRow row = allDt2.Rows[i];
                    // The first two warehouse columns are totalled here. Further storePrice
                    // columns are totalled below.
                    if (allDt2.Columns.Contains("storePrice0"))
                    {
                        jum1 += double.Parse(row["storePrice0"].ToString());
                    }
                    if (allDt2.Columns.Contains("storePrice1"))
                    {
                        jum2 += double.Parse(row["storePrice1"].ToString());
                    }                    
                    jum3 += double.Parse(row["jegoPrice"].ToString());
                    jum4 += double.Parse(row["jegoQty"].ToString());                    
                }

                // The total label goes into pcode.
                row2["pcode"] = "합 계";
                if (allDt2.Columns.Contains("storePrice0"))
                {
                    row2["storePrice0"] = jum1;
                }
                if (allDt2.Columns.Contains("storePrice1"))
                {
                    row2["storePrice1"] = jum2;
                }
                // Warehouse columns from index 2 on are summed here, so every warehouse column
                // gets a total. With three warehouses, storePrice0 and storePrice1 come from the
                // loop above and storePrice2 from this line.
                for (int k = 2; k < storeList.Count; k++)
                {
                    row2[$"storePrice{k}"] = allDt2.AsEnumerable().Sum(r => double.Parse(r[$"storePrice{k}"].ToString()));
                }
                row2["jegoPrice"] = jum3;
                row2["jegoQty"] = jum4;
                allDt2.Rows.Add(row2);
            }            
            // The bound table holds at most 100 product rows plus the total row.
            dataGrid4.ItemsSource = allDt2;
            if (waitDialog != null)
            {
                waitDialog.Close();
            }
        }
        #endregion
    }
}
