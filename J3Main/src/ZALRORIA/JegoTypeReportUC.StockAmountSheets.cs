/*
 * Builds four stock-value reports, one per grid from dataGrid5 to dataGrid8, each from SQL
 * assembled as text over the product, category and current-stock tables. Every refresh takes the
 * same path: it optionally opens a WaitDialog, clears its grid, and appends the shared product
 * filter (fbProduct, then the two category combo boxes) to its query. It then runs the query
 * through GVar.Db and stops early when no rows come back, showing a short message only if the
 * dialog was opened. Otherwise it appends a "합 계" totals row and binds the table. Each refresh
 * assigns a query result to the shared m_dtTable field, so it replaces whatever an earlier sheet
 * left there. RefreshSheet_5 also spreads stock across warehouse columns created at run time and
 * records them in mListGridColumn5, so that the next call removes them first.
 */
#pragma warning disable 1591

namespace J3Main.ZALRORIA
{
    using DevExpress.Xpf.Grid;
    using MjWpfControls;
    using MjWpfForms;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;


    public partial class JegoTypeReportUC : MdiChildCommon
    {
        // SQL 문자열 리터럴용 이스케이프
        private static string EscapeSqlText(string text)
        {
            // A null text comes back as null instead of being processed.
            if (text == null) return null;
            // Backslashes are doubled and each single quote becomes two, so the input a'b\c
            // becomes a''b\\c; LIKE wildcards such as % and _ are left as they are and still act
            // as patterns.
            return text.Replace("\\", "\\\\").Replace("'", "''");
        }

        //재고금액현황
        private void RefreshSheet_5(bool isShowProgress = true)
        {
            //진행표시
            WaitDialog wd = null;
            // When isShowProgress is false no dialog is created, and every later wd.Close and
            // no-rows message is behind a null check, so the refresh runs without any progress or
            // empty-result feedback.
            if (isShowProgress)
            {
                wd = new WaitDialog(this.Owner, Properties.Resources.Str04546);
            }


            // 조회전 초기화
            dataGrid5.ItemsSource = null;

            //쿼리
            #region 쿼리
            string strQuery = "";
            // Holds each warehouse name once, in the order it first appears in the stock query; a
            // name's position i becomes the grid and table field storeHouse{i}.
            List<string> listStoreHouse = new List<string>();
            //동적 컬럼 추가
            if (mListGridColumn5.Count > 0)
            {
                // Columns added by the previous refresh come off the grid before new ones are
                // built, because the set of warehouses, and so the storeHouse{i} fields, can
                // change between runs.
                foreach (var item in mListGridColumn5)
                {
                    dataGrid5.Columns.Remove(item);

                    //동작 컬럼 RemoveAt 2회 실행
                    for (int i = 0; i < dataGrid5.Columns.Count; i++)
                    {
                        // Besides removing the tracked column object itself, any column still on
                        // the grid with the same FieldName is also removed by index.
                        if (dataGrid5.Columns[i].FieldName.Equals(item.FieldName))
                        {
                            dataGrid5.Columns.RemoveAt(i);
                        }
                    }
                }
                // Clearing the list keeps it in step with the grid, so from here on it holds only
                // the columns this run adds.
                mListGridColumn5.Clear();
                dataGrid5.RefreshData();
            }

            strQuery = "";
            // This first query lists the matching products with their sale price; its table
            // becomes m_dtTable and supplies one output row per pcode, while the quantities come
            // from the second query.
            strQuery = "SELECT ";
            // wonjang joins the first three characters of the category-2 name and of the
            // category-3 name, and wonjangName takes the category-3 name from its fifth character
            // on; for 'ABCD' and 'EFG HIJ' that gives 'ABCEFG' and 'HIJ'.
            strQuery += " CASE WHEN p.code <> 1 THEN CONCAT(LEFT(pc2.name, 3),LEFT(pc3.name, 3)) ELSE '' END AS wonjang";
            strQuery += ",CASE WHEN p.code <> 1 THEN SUBSTRING(pc3.name, 5) ELSE '' END AS wonjangName";
            strQuery += ",p.pce_bcode1 AS pcode, p.name AS pname, pd.saleprice";
            strQuery += " FROM product_m AS p";
            strQuery += " INNER JOIN product_d AS pd ON p.code = pd.pcode";
            strQuery += " INNER JOIN product_category2 AS pc2 ON p.prod_cate_code2 = pc2.code";
            strQuery += " INNER JOIN product_category3 AS pc3 ON p.prod_cate_code3 = pc3.code";
            strQuery += " WHERE p.code <> 1";

            // The product filter takes one of three forms. A multi-selection string is appended
            // right after p.code. Otherwise a positive numeric Code is matched exactly, and
            // failing that the typed text is matched with LIKE. With all three empty, no product
            // condition is added.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                // The && short-circuit means int.Parse runs only on a non-empty Code; a Code of 0
                // or below falls through to the text match.
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    strQuery += " AND p.code = " + fbProduct.Code;
                }
                else if (fbProduct.Text != string.Empty)
                {
                    // No % is added around the text, so it has to match the whole name unless the
                    // user types wildcards such as % themselves.
                    strQuery += " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
                }
            }
            else
            {
                // ResultMutiCode is placed as-is after "p.code ", so it has to carry its own
                // operator and values.
                strQuery += string.Format(" AND p.code {0}", fbProduct.ResultMutiCode);
            }
            // A category condition is added only when items are selected; the string from
            // GetComboBoxEditString follows the column name directly.
            if (cmbProductGroup1.SelectedItems.Count > 0) strQuery += string.Format(" AND p.prod_cate_code2 {0}", Modules.FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup1, false));
            if (cmbProductGroup2.SelectedItems.Count > 0) strQuery += string.Format(" AND p.prod_cate_code3 {0}", Modules.FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup2, false));
            #endregion

            //쿼리 실행
            m_dtTable = GVar.Db.GetDataTable(strQuery);


            // The second query totals current stock per stock ocode, warehouse and product;
            // pd.ocode = sc.ocode pairs each stock row with the product_d row of the same ocode,
            // so each total carries that ocode's sale price.
            strQuery = "SELECT sc.ocode, sc.scode, p.pce_bcode1 AS pcode, p.name AS pname, SUM(sc.qty) AS qty, pd.saleprice, sh.name AS sname";
            strQuery += " FROM product_m AS p";
            strQuery += " INNER JOIN product_d AS pd ON p.code = pd.pcode";
            strQuery += " INNER JOIN stock_current AS sc ON sc.pcode = p.code";
            strQuery += " INNER JOIN storehouses AS sh ON sc.scode = sh.code";
            strQuery += " WHERE pd.ocode = sc.ocode";
            strQuery += " AND p.code <> 1";
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    strQuery += " AND p.code = " + fbProduct.Code;
                }
                else if (fbProduct.Text != string.Empty)
                {
                    strQuery += " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
                }
            }
            else
            {
                strQuery += string.Format(" AND p.code {0}", fbProduct.ResultMutiCode);
            }

            if (cmbProductGroup1.SelectedItems.Count > 0) strQuery += string.Format(" AND p.prod_cate_code2 {0}", Modules.FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup1, false));
            if (cmbProductGroup2.SelectedItems.Count > 0) strQuery += string.Format(" AND p.prod_cate_code3 {0}", Modules.FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup2, false));
            // Grouping by sc.scode as well as sh.name keeps same-named warehouses apart in this
            // result, but they later add into one grid column, because columns are keyed by name.
            strQuery += " GROUP BY sc.ocode, sc.scode, p.pce_bcode1, p.name, pd.saleprice, sh.name";

            DataTable dt = GVar.Db.GetDataTable(strQuery);
            // With no stock rows the method returns here, so the grid stays empty and none of the
            // warehouse columns removed above are recreated.
            if (dt.Rows.Count == 0)
            {
                if (wd != null)
                {
                    wd.Close();
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
                }
                return;
            }

            listStoreHouse.Clear();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow rowData = dt.Rows[i];
                // The Any check skips names already listed; stock rows named A, B, A, C give [A,
                // B, C], so A is storeHouse0, B storeHouse1 and C storeHouse2.
                if (!listStoreHouse.Any(t => t.Equals(rowData["sname"].ToString())))
                {
                    listStoreHouse.Add(rowData["sname"].ToString());
                }
            }

            // 컬럼 추가
            for (int i = 0; i < listStoreHouse.Count; i++)
            {

                // Each warehouse gets a grid column that shows the name as its header and uses its
                // list position as FieldName; the column is also recorded in mListGridColumn5 for
                // removal on the next refresh.
                GridColumn gc = new GridColumn();
                gc.Header = string.Format("{0}", listStoreHouse[i]);
                gc.FieldName = string.Format("storeHouse{0}", i);
                gc.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
                gc.Width = 150;//컬럼 간격        
                mListGridColumn5.Add(gc);
                dataGrid5.Columns.Add(gc);
                dataGrid5.SetColumnTypeNumber(string.Format("storeHouse{0}", i), GVar.ConfigDB.OptPriceDecNum, false, false);

                // The matching DataColumn goes into m_dtTable as a double with default 0, so every
                // product row can hold that warehouse's quantity.
                if (!m_dtTable.Columns.Contains(string.Format("storeHouse{0}", i)))
                {
                    DataColumn dc = new DataColumn(string.Format("storeHouse{0}", i), typeof(Double));
                    dc.DefaultValue = 0;
                    m_dtTable.Columns.Add(dc);
                }
            }

            // The two total columns are added the same way: jegoQtyTotal adds up all warehouse
            // quantities and jegoPriceTotal the stock value.
            if (!m_dtTable.Columns.Contains("jegoQtyTotal"))
            {
                DataColumn dc = new DataColumn("jegoQtyTotal", typeof(Double));
                dc.DefaultValue = 0;
                m_dtTable.Columns.Add(dc);
            }

            if (!m_dtTable.Columns.Contains("jegoPriceTotal"))
            {
                DataColumn dc = new DataColumn("jegoPriceTotal", typeof(Double));
                dc.DefaultValue = 0;
                m_dtTable.Columns.Add(dc);
            }

            // 스타일 - 가운데 정렬
            Style contentStyleCenter = new Style(typeof(CellContentPresenter));
            // This centred style is used only for the header content of the two total columns.
            contentStyleCenter.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            contentStyleCenter.Setters.Add(new Setter(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center));
            contentStyleCenter.Setters.Add(new Setter(TextBlock.TextAlignmentProperty, System.Windows.TextAlignment.Center));

            // The total columns are added after the warehouse columns, so they follow them in the
            // grid's column collection.
            GridColumn gc_jegoQtyTotal = new GridColumn();
            gc_jegoQtyTotal.Header = "점포계";
            gc_jegoQtyTotal.FieldName = "jegoQtyTotal";
            gc_jegoQtyTotal.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
            gc_jegoQtyTotal.ColumnHeaderContentStyle = contentStyleCenter;
            gc_jegoQtyTotal.Width = 150;//컬럼 간격        
            mListGridColumn5.Add(gc_jegoQtyTotal);
            dataGrid5.Columns.Add(gc_jegoQtyTotal);
            dataGrid5.SetColumnTypeNumber("jegoQtyTotal", GVar.ConfigDB.OptQtyDecNum, false, false);

            GridColumn gc_jegoPriceTotal = new GridColumn();
            gc_jegoPriceTotal.Header = "재고금액";
            gc_jegoPriceTotal.FieldName = "jegoPriceTotal";
            gc_jegoPriceTotal.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
            gc_jegoPriceTotal.ColumnHeaderContentStyle = contentStyleCenter;
            gc_jegoPriceTotal.Width = 150;//컬럼 간격        
            mListGridColumn5.Add(gc_jegoPriceTotal);
            dataGrid5.Columns.Add(gc_jegoPriceTotal);
            dataGrid5.SetColumnTypeNumber("jegoPriceTotal", GVar.ConfigDB.OptPriceDecNum, false, false);


            //데이터 row 초기화
            DataTable dtData = m_dtTable.Clone();
            // Maps pcode to its output row. Rows are created from dtData, a schema copy of
            // m_dtTable, but are not added to it until the zero filter below. When several product
            // rows share a pcode, only the first one is used.
            Dictionary<string, DataRow> dicRowData = new Dictionary<string, DataRow>();
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                DataRow tmpRow = m_dtTable.Rows[i];
                string pcode = tmpRow["pcode"].ToString();
                if (!dicRowData.ContainsKey(pcode))
                {
                    DataRow addRow = dtData.NewRow();
                    // Values are copied column by column from the product row, which carries
                    // wonjang, the names and saleprice over; the numeric columns are then set to 0
                    // explicitly.
                    foreach (DataColumn dc in dtData.Columns)
                    {
                        if (m_dtTable.Columns.Contains(dc.ColumnName))
                        {
                            addRow[dc.ColumnName] = tmpRow[dc.ColumnName];
                        }
                    }
                    addRow["jegoQtyTotal"] = 0;
                    addRow["jegoPriceTotal"] = 0;
                    for (int i2 = 0; i2 < listStoreHouse.Count; i2++)
                    {
                        addRow[string.Format("storeHouse{0}", i2)] = 0;
                    }

                    dicRowData.Add(pcode, addRow);
                }
            }

            
            //item 만들기
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow rowData = dt.Rows[i];
                string pcode = rowData["pcode"].ToString();
                string storeHouse = rowData["sname"].ToString();
                // The warehouse index is always found, since listStoreHouse was built from these
                // same rows; the pcode check skips stock for any product that the first query did
                // not return.
                int index = listStoreHouse.FindIndex(t => t.Equals(storeHouse));
                if (index >= 0 && dicRowData.ContainsKey(pcode))
                {
                    DataRow addRow = dicRowData[pcode];
                    double qty = 0;
                    double price = 0;
                    // TryParse leaves 0 for a null or non-numeric value, because DBNull prints as
                    // an empty string, so such a row adds nothing.
                    double.TryParse(rowData["qty"].ToString(), out qty);
                    double.TryParse(rowData["saleprice"].ToString(), out price);

                    string storeHouseColName = string.Format("storeHouse{0}", index);
                    // Quantities accumulate. The same product with stock under two ocodes in one
                    // warehouse name adds into a single cell: 4 and 6 give 10 in that storeHouse
                    // column and add 10 to jegoQtyTotal.
                    addRow[storeHouseColName] = Convert.ToDouble(addRow[storeHouseColName]) + qty;
                    double dtotal = Convert.ToDouble(addRow["jegoQtyTotal"]) + qty;
                    addRow["jegoQtyTotal"] = dtotal;
                    // Each stock row adds its own quantity times its own sale price to the price
                    // total. For example, 3 units at 1000 then 2 units at 1200 give 3000 + 2400 = 5400.
                    addRow["jegoPriceTotal"] = Convert.ToDouble(addRow["jegoPriceTotal"]) + qty * price;
                }
            }


            // 재고수량 0인 이 아닌 경우만 결과 샛으로 담기
            dtData.Rows.Clear();
            // Only products whose total is not zero are kept, so negative totals also appear; each
            // kept row enters dtData as a copy of its ItemArray.
            foreach (var item in dicRowData)
            {
                if (Convert.ToDouble(item.Value["jegoQtyTotal"]) != 0)
                {
                    dtData.Rows.Add(item.Value.ItemArray);
                }
            }

            // If every product totals zero, the sheet ends empty in the same way as when there is
            // no stock at all.
            if (dtData.Rows.Count == 0)
            {
                if (wd != null)
                {
                    wd.Close();
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
                }
                return;
            }

            // 재고수령 높은순으로 상위 100개 까지만 표시
            DataTable dtView = dtData.AsEnumerable()
                            .OrderByDescending(row => row["jegoQtyTotal"])
                            .Take(100)
                            .CopyToDataTable();




            //소계 구하기
            double sumStore1 = 0;
            double sumStore2 = 0;
            double sumStoreTotal = 0;
            double sumJegoPrice = 0;
            // footer 항목 생성
            DataRow footerRow = dtView.NewRow();
            // The footer row comes from dtView, so it has the same columns; fields not set below
            // keep the columns' defaults.
            foreach (DataRow row in dtView.Rows)
            {
                // storeHouse0 and storeHouse1 are summed here for the totals row. Further
                // warehouse columns are totalled below.
                if (dtView.Columns.Contains("storeHouse0")) sumStore1 += double.Parse(row["storeHouse0"].ToString());
                if (dtView.Columns.Contains("storeHouse1")) sumStore2 += double.Parse(row["storeHouse1"].ToString());
                sumStoreTotal += double.Parse(row["jegoQtyTotal"].ToString());
                sumJegoPrice += double.Parse(row["jegoPriceTotal"].ToString());
            }
            // The label goes in pname, so the totals row reads as the last line under the product
            // names.
            footerRow["pname"] = "합 계";
            if (dtView.Columns.Contains("storeHouse0")) footerRow["storeHouse0"] = sumStore1;
            if (dtView.Columns.Contains("storeHouse1")) footerRow["storeHouse1"] = sumStore2;
            // Warehouses from index 2 onward are summed with LINQ; Sum runs at once, so the
            // captured loop variable k still names the current column.
            for (int k = 2; k < listStoreHouse.Count; k++)
            {
                footerRow[$"storeHouse{k}"] = dtView.AsEnumerable().Sum(r => double.Parse(r[$"storeHouse{k}"].ToString()));
            }
            footerRow["jegoQtyTotal"] = sumStoreTotal;
            footerRow["jegoPriceTotal"] = sumJegoPrice;
            // The footer is added to dtView itself, after the top 100 rows, and its sums cover
            // only those displayed rows, not every product with stock.
            dtView.Rows.Add(footerRow);

            dataGrid5.ItemsSource = dtView;
            // The dialog closes only after the grid is bound.
            if (wd != null) wd.Close();

        }

        //재고금액현황
        private void RefreshSheet_6(bool isShowProgress = true)
        {
            // 진행표시
            WaitDialog wd = null;
            // Same progress pattern as RefreshSheet_5: no dialog means no closing and no
            // empty-result message later.
            if (isShowProgress)
            {
                wd = new WaitDialog(this.Owner, Properties.Resources.Str04546);
            }

            //초기화
            dataGrid6.ItemsSource = null;
            //쿼리
            #region 쿼리
            string strQuery = "";
            // 추가 항목 정의 list
            List<string> listUserDefineFieldName = new System.Collections.Generic.List<string>();


            // The user_define columns among 1 to 10 that have a configured name are selected,
            // and user_define5 is always selected because the rows below read it.
            for (int i = 1; i <= 10; i++)
            {
                if (GVar.ConfigDB.GetValue("상품추가항목명칭_" + i.ToString(), "") != string.Empty)
                {
                    listUserDefineFieldName.Add(string.Format("p.user_define{0}", i));
                }
            }

            // The loop may already have added user_define5, and the Contains check keeps it from
            // being selected twice.
            if (!listUserDefineFieldName.Contains("p.user_define5")) listUserDefineFieldName.Add("p.user_define5");

            strQuery = "SELECT";
            strQuery += " CASE WHEN p.code <> 1 THEN CONCAT(LEFT(pc2.name, 3),LEFT(pc3.name, 3)) ELSE '' END AS wonjang";
            strQuery += ",CASE WHEN p.code <> 1 THEN SUBSTRING(pc3.name, 5) ELSE '' END AS wonjangName";
            strQuery += ",p.pce_bcode1 AS pcode";
            // Prices use MAX because rows are grouped per product; jegoPriceTotal multiplies that
            // price by the summed quantity, so 1000 × (2 + 3) = 5000.
            strQuery += ",p.name AS pname, MAX(pd.saleprice) AS saleprice, MAX(pd.buyprice) AS buyprice, IFNULL(SUM(s.qty), 0) AS qty";
            strQuery += ",(MAX(pd.saleprice) * IFNULL(SUM(s.qty), 0)) AS jegoPriceTotal";
            for (int i = 0; i < listUserDefineFieldName.Count; i++)
            {
                // Each chosen column is appended after jegoPriceTotal with a leading comma, which
                // gives for example ", p.user_define2, p.user_define5".
                if (i < listUserDefineFieldName.Count) strQuery += ", ";
                strQuery += listUserDefineFieldName[i];
            }
            strQuery += " FROM product_m AS p";
            strQuery += " INNER JOIN product_d AS pd ON p.code = pd.pcode";
            strQuery += " INNER JOIN product_category2 AS pc2 ON p.prod_cate_code2 = pc2.code";
            strQuery += " INNER JOIN product_category3 AS pc3 ON p.prod_cate_code3 = pc3.code";
            // The LEFT JOIN matches stock only under the same ocode as the product_d row.
            strQuery += " LEFT JOIN stock_current AS s ON p.code = s.pcode AND s.ocode = pd.ocode";
            strQuery += " WHERE";
            strQuery += " p.code <> 1";
            // A product is listed only when its user_define5, read as DECIMAL(10,2) with NULL
            // taken as 0, is below zero, so a NULL value never qualifies.
            strQuery += " AND CAST(IFNULL(p.user_define5, 0) AS DECIMAL(10,2)) < 0";
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    strQuery += " AND p.code = " + fbProduct.Code;
                }
                else if (fbProduct.Text != string.Empty)
                {
                    strQuery += " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
                }
            }
            else
            {
                strQuery += string.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);
            }

            if (cmbProductGroup1.SelectedItems.Count > 0) strQuery += string.Format(" AND p.prod_cate_code2 {0}", Modules.FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup1, false));
            if (cmbProductGroup2.SelectedItems.Count > 0) strQuery += string.Format(" AND p.prod_cate_code3 {0}", Modules.FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup2, false));
            // Only stock rows with a positive qty are counted; a product without any stock row has
            // a NULL s.qty, fails this test, and is not listed.
            strQuery += " AND s.qty > 0";
            strQuery += " GROUP BY p.code, p.pce_bcode1, p.name";
            // The rows are sorted again numerically below; rows with equal values keep this
            // database order, because OrderBy is stable.
            strQuery += " ORDER BY p.user_define5 DESC, wonjang";
            #endregion
            //쿼리 실행
            m_dtTable = GVar.Db.GetDataTable(strQuery);
            if (m_dtTable.Rows.Count == 0)
            {
                if (wd != null)
                {
                    wd.Close();
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
                }
                return;
            }

            // user_define5_double 할인율을 숫자 형태로 더 확실하게 처리하기 // user_define5_double 만들어서 데이터 옮김
            m_dtTable.Columns.Add("user_define5_double", typeof(double));
            // The text user_define5 is parsed into a double column, so the split and the sort
            // below compare numbers rather than strings (as text, "10" would sort before "9");
            // double.Parse expects every value to be numeric text.
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                DataRow newRow = m_dtTable.Rows[i];
                if (newRow != null)
                {
                    double user_define5_double = double.Parse(newRow["user_define5"].ToString());
                    
                    newRow["user_define5_double"] = user_define5_double;
                }
            }

            // 분리할 임시 테이블
            DataTable positiveRows = m_dtTable.Clone(); // user_define5 >= 0
            DataTable negativeRows = m_dtTable.Clone(); // user_define5 < 0
        
            //분기
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                DataRow currentRow = m_dtTable.Rows[i];
                DataRow newRow = positiveRows.NewRow();

                // Rows whose value is zero or above go to positiveRows and the rest to
                // negativeRows; both tables share m_dtTable's schema.
                if (Convert.ToDouble(currentRow["user_define5_double"]) >= 0)
                {
                    // Values move between tables through ItemArray, since a DataRow cannot belong
                    // to two tables.
                    newRow.ItemArray = currentRow.ItemArray.Clone() as object[];
                    positiveRows.Rows.Add(newRow);
                }
                else
                {
                    newRow = negativeRows.NewRow();
                    newRow.ItemArray = currentRow.ItemArray.Clone() as object[];
                    negativeRows.Rows.Add(newRow);
                }
            }

            // 음수 값이 큰 순서대로 정렬
            DataTable sortedPositiveRows = negativeRows.AsEnumerable()
                .OrderBy(row => row.Field<double>("user_define5_double"))
                .CopyToDataTable();

            // 할인이 큰 순서대로 정렬된 데이터로 새로운 테이블 생성
            DataTable sortedNegativeRows = m_dtTable.Clone();
            // sortedPositiveRows holds negativeRows in ascending order, so the largest negative
            // comes first (-30, -5, -12 become -30, -12, -5); this loop copies those rows into
            // sortedNegativeRows, a clone of m_dtTable that keeps user_define5_double.
            for (int i = 0; i < sortedPositiveRows.Rows.Count; i++)
            {
                DataRow currentRow = sortedPositiveRows.Rows[i];
                DataRow newRow = sortedNegativeRows.NewRow();
                newRow.ItemArray = currentRow.ItemArray.Clone() as object[];
                sortedNegativeRows.Rows.Add(newRow);
            }

            //footer 항목 합치기 // 총합 계산
            DataRow footerRow = sortedNegativeRows.NewRow();
            double sumQty = 0.0;
            double sumPriceTotal = 0.0;
            // The totals cover every listed row; quantities 2 and 5 with values 2000 and 7500 give
            // a footer of 7 and 9500.
            for (int i = 0; i < sortedNegativeRows.Rows.Count; i++)
            {
                DataRow dataRow = sortedNegativeRows.Rows[i];
                sumQty += double.Parse(dataRow["qty"].ToString());
                sumPriceTotal += double.Parse(dataRow["jegoPriceTotal"].ToString());
            }
            footerRow["pname"] = "합 계";
            footerRow["qty"] = sumQty;
            footerRow["jegoPriceTotal"] = sumPriceTotal;
            // The footer is the last row of the bound table, after the sorted products.
            sortedNegativeRows.Rows.Add(footerRow);

            //재고금액현황 - 할인율 순 그리드 결과뷰 화면 출력
            dataGrid6.ItemsSource = sortedNegativeRows;
            if (wd != null) wd.Close();
        }

        //재고금액현황
        private void RefreshSheet_7(bool isShowProgress = true)
        {
            //진행표시
            WaitDialog wd = null;
            if (isShowProgress)
            {
                wd = new WaitDialog(this.Owner, Properties.Resources.Str04546);
            }


            // 조회전 초기화
            dataGrid7.ItemsSource = null;

            //쿼리
            #region 쿼리
            string strQuery = "";

            // 추가 항목 정의 list
            List<string> listUserDefineFieldName = new System.Collections.Generic.List<string>();

            //필드 찾기
            for (int i = 1; i <= 10; i++)
            {
                // Only slots whose configured name is exactly "매입처코드" or "매입처명" are selected, and
                // either branch adds that slot's user_define column.
                string tmp = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i.ToString(), "");
                if (tmp != string.Empty)
                {
                    if (tmp.Equals("매입처코드"))
                    {
                        listUserDefineFieldName.Add(string.Format("p.user_define{0}", i));
                    }
                    else if (tmp.Equals("매입처명"))
                    {
                        listUserDefineFieldName.Add(string.Format("p.user_define{0}", i));
                    }
                }
            }

            strQuery = "";
            strQuery += "SELECT ";
            strQuery += " CASE WHEN p.code <> 1 THEN CONCAT(LEFT(pc2.name, 3),LEFT(pc3.name, 3)) ELSE '' END AS wonjang";
            strQuery += " ,CASE WHEN p.code <> 1 THEN SUBSTRING(pc3.name, 5) ELSE '' END AS wonjangName";
            // p.user_define1 is selected in every case, ahead of the configured columns.
            strQuery += " ,p.pce_bcode1 AS pcode, p.name AS pname, p.user_define1";
            for (int i = 0; i < listUserDefineFieldName.Count; i++)
            {
                if (i < listUserDefineFieldName.Count) strQuery += ", ";
                strQuery += listUserDefineFieldName[i];
            }
            // jegoPrice is the product's highest sale price across its product_d rows, and
            // jegoPriceTotal is that price times the summed quantity.
            strQuery += " ,MAX(pd.saleprice) AS jegoPrice, IFNULL(SUM(sc.qty), 0) AS qty";
            strQuery += " , (MAX(pd.saleprice) * IFNULL(SUM(sc.qty), 0)) AS jegoPriceTotal";
            strQuery += " FROM product_m AS p ";
            strQuery += " INNER JOIN product_d AS pd ON p.code = pd.pcode";
            strQuery += " INNER JOIN product_category2 AS pc2 ON p.prod_cate_code2 = pc2.code";
            strQuery += " INNER JOIN product_category3 AS pc3 ON p.prod_cate_code3 = pc3.code";
            // Stock is matched only under the same ocode as the product_d row; a product without
            // stock gets qty 0 through IFNULL.
            strQuery += " LEFT JOIN stock_current AS sc ON p.code = sc.pcode AND sc.ocode = pd.ocode";
            strQuery += " WHERE";
            strQuery += " p.code <> 1";
            // This WHERE clause drops rows where qty or pd.saleprice is zero, before grouping.
            strQuery += " AND qty <> 0 and pd.saleprice <> 0";
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    strQuery += " AND p.code = " + fbProduct.Code;
                }
                else if (fbProduct.Text != string.Empty)
                {
                    strQuery += " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
                }
            }
            else
            {
                strQuery += string.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);
            }
            if (cmbProductGroup1.SelectedItems.Count > 0) strQuery += string.Format(" AND p.prod_cate_code2 {0}", Modules.FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup1, false));
            if (cmbProductGroup2.SelectedItems.Count > 0) strQuery += string.Format(" AND p.prod_cate_code3 {0}", Modules.FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup2, false));
            // No ORDER BY is given, so rows arrive in whatever order the database returns.
            strQuery += " GROUP BY p.code, p.pce_bcode1, p.name";

            #endregion
            //쿼리 실행
            m_dtTable = GVar.Db.GetDataTable(strQuery);
            if (m_dtTable.Rows.Count == 0)
            {
                if (wd != null)
                {
                    wd.Close();
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
                }
                return;
            }

            //footer 항목 합치기
            DataRow footerRow = m_dtTable.NewRow();
            double sumQty = 0.0;
            double sumPriceTotal = 0.0;
            // The footer sums quantity and stock value over every returned product row.
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                sumQty += double.Parse(m_dtTable.Rows[i]["qty"].ToString());
                sumPriceTotal += double.Parse(m_dtTable.Rows[i]["jegoPriceTotal"].ToString());
            }
            footerRow["pname"] = "합 계";
            footerRow["qty"] = sumQty;
            footerRow["jegoPriceTotal"] = sumPriceTotal;
            // The footer is added to m_dtTable itself, which is then bound directly to the grid.
            m_dtTable.Rows.Add(footerRow);

            //결과뷰 화면 출력
            dataGrid7.ItemsSource = m_dtTable;
            if (wd != null) wd.Close();
        }

        //재고금액현황
        private void RefreshSheet_8(bool isShowProgress = true)
        {
            //진행표시
            WaitDialog wd = null;
            if (isShowProgress)
            {
                wd = new WaitDialog(this.Owner, Properties.Resources.Str04546);
            }


            // 조회전 초기화
            dataGrid8.ItemsSource = null;

            //쿼리
            #region 쿼리
            string strQuery = "";
            strQuery = "";
            // The outer query only filters and orders the per-pair totals produced by the inner
            // query.
            strQuery += "SELECT bb.user_define2, bb.user_define3, bb.jegoPrice FROM (";
            strQuery += " SELECT";
            // Stock value is summed per stock row as quantity times sale price, with missing stock
            // counted as 0; a pair with 3 units at 1000 and an unstocked item at 500 totals 3000.
            strQuery += " a.user_define2, a.user_define3, SUM(IFNULL(sc.qty, 0) * pd.saleprice) AS jegoPrice";
            strQuery += " FROM (";
            // Subquery a lists each distinct pair of user_define2 and user_define3 among products
            // whose CODE is not 1.
            strQuery += " SELECT";
            strQuery += " user_define2, user_define3";
            strQuery += " FROM product_m";
            strQuery += " WHERE CODE <> 1";
            strQuery += " GROUP BY";
            strQuery += " user_define2, user_define3";
            strQuery += " ) AS a";
            strQuery += " INNER JOIN product_m AS p ON ";
            // Joining back on both values gathers every product in each pair; under SQL equality,
            // a product with NULL in either column matches no pair.
            strQuery += " a.user_define2 = p.user_define2 AND a.user_define3 = p.user_define3";
            strQuery += " INNER JOIN product_d AS pd ON p.code = pd.pcode";
            strQuery += " LEFT JOIN stock_current AS sc ON p.code = sc.pcode AND sc.ocode = pd.ocode";
            strQuery += " WHERE p.code <> 1";
            // The same product and category filters as the other sheets apply here, to the joined
            // products and not to subquery a.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    strQuery += " AND p.code = " + fbProduct.Code;
                }
                else if (fbProduct.Text != string.Empty)
                {
                    strQuery += " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
                }
            }
            else
            {
                strQuery += string.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);
            }
            if (cmbProductGroup1.SelectedItems.Count > 0) strQuery += string.Format(" AND p.prod_cate_code2 {0}", Modules.FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup1, false));
            if (cmbProductGroup2.SelectedItems.Count > 0) strQuery += string.Format(" AND p.prod_cate_code3 {0}", Modules.FillComboBoxUtil.GetComboBoxEditString(cmbProductGroup2, false));
            strQuery += " GROUP BY";
            strQuery += " a.user_define2, a.user_define3";
            strQuery += " ) AS bb";
            strQuery += " WHERE";
            // Pairs whose total stock value is exactly zero are left out, and the rest are listed
            // from the highest value down.
            strQuery += " bb.jegoPrice <> 0";
            strQuery += " ORDER BY jegoPrice desc";
            #endregion
            //쿼리 실행
            m_dtTable = GVar.Db.GetDataTable(strQuery);
            if (m_dtTable.Rows.Count == 0)
            {
                if (wd != null)
                {
                    wd.Close();
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
                }
                return;
            }

            //footer 항목 합치기
            DataRow footerRow = m_dtTable.NewRow();
            double jegoPriceTotal = 0.0;
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                DataRow dataRow = m_dtTable.Rows[i];
                jegoPriceTotal += double.Parse(dataRow["jegoPrice"].ToString());
            }
            // This sheet has no pname column, so the totals label goes into user_define3.
            footerRow["user_define3"] = "합 계";
            footerRow["jegoPrice"] = jegoPriceTotal;
            m_dtTable.Rows.Add(footerRow);

            //결과뷰 화면 출력
            dataGrid8.ItemsSource = m_dtTable;

            // The dialog, if one was opened, closes after the grid is bound.
            if (wd != null) wd.Close();
        }
    }
}
