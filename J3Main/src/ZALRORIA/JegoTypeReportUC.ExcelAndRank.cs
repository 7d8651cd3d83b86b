/*
 * Formats exported Excel cells and runs the Excel export, and handles editing and ranking for the
 * inventory-count sheet shown in dataGrid12. Options_CustomizeCell is called once per exported
 * cell. It keeps the SumCount and RowCountJH fields between calls, so a subtotal label found in
 * one cell can colour the later cells of the same document row. For sheet 12, UpdateQty opens an
 * edit dialog for the focused row, then re-reads just that product with GetSqlSelect12 and writes
 * it back into m_dtTable12. ViewRankTable cuts m_dtTable12 down to the largest surpluses and
 * shortages.
 */
using DevExpress.Export;
using DevExpress.Xpf.Grid;
using MjLib;
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main.ZALRORIA
{
    public partial class JegoTypeReportUC : MdiChildCommon
    {
        private void Options_CustomizeCell(DevExpress.Export.CustomizeCellEventArgs e)
        {
            // Formatting is reset first so a cell only keeps the colours and number format this
            // handler assigns.
            e.Formatting.BackColor = Color.Empty;
            e.Formatting.Font.Color = Color.Empty;
            e.Formatting.NumberFormat = null;

            bool isCustomized = false;

            // Percent columns hold whole percentages, so they are divided by 100 for Excel's "%"
            // format: 12.5 becomes 0.125 and shows as 12.50%.
            if (m_PerCentColName.Contains(e.ColumnFieldName))
            {
                if (e.Value is Decimal)
                {
                    decimal decimalValue = (Decimal)e.Value;
                    e.Value = decimalValue / 100;

                }
                else if(e.Value is Double)
                {
                    double decimalValue = (Double)e.Value;
                    e.Value = decimalValue / 100;
                }
                e.Formatting.NumberFormat = "0.00%";
                isCustomized = true;
            }
            else if (e.Value is Double)
            {
                double intValue = (Double)e.Value;
                // Only whole doubles get the thousands format, so 1234.0 shows as 1,234; 1234.5
                // keeps Excel's default format.
                if (intValue % 1 == 0)
                {
                    e.Formatting.NumberFormat = "#,0";
                    isCustomized = true;
                }
            }

            if (e.Value != null)
            {
                // When a cell holds one of these subtotal labels, its document row is remembered.
                // Cells of that row that are processed afterwards get the light green fill below.
                if (e.Value.ToString() == "[소계]" || e.Value.ToString() == "[일계]" || e.Value.ToString() == "[월계]" || e.Value.ToString() == "[업체계]" || e.Value.ToString() == "[총 합계]")
                {
                    SumCount = e.DocumentRow;
                }
            }

            // SumCount is never reset here, so the highlight follows whichever label row was seen
            // last. Row 0 is excluded because it is the header.
            if (SumCount == e.DocumentRow && e.DocumentRow != 0)
            {
                e.Formatting.BackColor = System.Drawing.ColorTranslator.FromHtml("#E0FFE0");
                isCustomized = true;
            }

            // For the three state columns, a matching status word becomes a solid fill (green,
            // yellow or red) and the text is blanked, so only the colour is exported.
            if (e.ColumnFieldName == "cst_state_1")
            {
                if (e.Value != null && e.Value.ToString() == "미달" && e.DocumentRow != 0)
                {
                    e.Formatting.BackColor = System.Drawing.ColorTranslator.FromHtml("#008000");
                    e.Value = "";
                    isCustomized = true;
                }
            }

            if (e.ColumnFieldName == "cst_state_2")
            {
                if (e.Value != null && e.Value.ToString() == "수주" && e.DocumentRow != 0)
                {
                    e.Formatting.BackColor = System.Drawing.ColorTranslator.FromHtml("#FFFF00");
                    e.Value = "";
                    isCustomized = true;
                }
            }

            if (e.ColumnFieldName == "cst_state_3")
            {
                if (e.Value != null && e.Value.ToString() == "미납" && e.DocumentRow != 0)
                {
                    e.Formatting.BackColor = System.Drawing.ColorTranslator.FromHtml("#FF0000");
                    e.Value = "";
                    isCustomized = true;
                }
            }

            // Document row 0 is the header row and gets a dark green fill with white text,
            // whatever its content.
            if (e.DocumentRow == 0)
            {
                e.Formatting.BackColor = System.Drawing.ColorTranslator.FromHtml("#339966");
                e.Formatting.Font.Color = Color.FromArgb(255, 255, 255);
                isCustomized = true;
            }
            else
            {
                // This is a second set of subtotal labels, tracked in RowCountJH. It works the
                // same way as SumCount but with different label text.
                if (e.Value != null && (e.Value.ToString().Equals("단    소계") || e.Value.ToString().Equals("Location 소계") || e.Value.ToString().Equals("합 계") || e.Value.ToString().Equals("섹 션 소 계") || e.Value.ToString().Equals("총 합 계")))
                {
                    RowCountJH = e.DocumentRow;
                }

                if (e.DocumentRow == RowCountJH && RowCountJH != 0)
                {
                    e.Formatting.BackColor = System.Drawing.ColorTranslator.FromHtml("#E0FFE0");
                    isCustomized = true;
                }
            }
            // Handled is set only when something was customized, so untouched cells keep the
            // exporter's default handling.
            e.Handled = isCustomized;
        }

        private void btnExcel_NotOpen_Click(object sender, RoutedEventArgs e)
        {
            // dataGrid_copy is emptied before the confirmation prompt. Copy_excel can then rebuild
            // it from the grid of the selected tab.
            dataGrid_copy.ClearSorting();
            dataGrid_copy.ItemsSource = null;
            dataGrid_copy.TotalSummary.Clear();
            dataGrid_copy.Columns.Clear();
            ((TableView)dataGrid_copy.View).FormatConditions.Clear();

            string Strin = "";

            if (
                MessageBox.Show("엑셀로 자료를 내보내기 하시겠습니까?"
                , "엑셀 내보내기", MessageBoxButton.YesNo, MessageBoxImage.Question
                , MessageBoxResult.Yes) == MessageBoxResult.No)
            { return; }

            // Tab indexes 0 to 12 map to dataGrid1 to dataGrid13, and each gets a file title
            // ending in the login office name. Any other index copies nothing and leaves the title
            // empty, but MakeExcel still runs.
            switch (myTabCtrl.SelectedIndex)
            {
                case 0:
                    Copy_excel(dataGrid1);
                    Strin = string.Format("LOCATION별_ITEM_재고현황_{0}", GVar.LoginUser.OfficeName);
                    break;

                case 1:
                    Copy_excel(dataGrid2);
                    Strin = string.Format("공병재고금액_{0}", GVar.LoginUser.OfficeName);
                    break;

                case 2:
                    Copy_excel(dataGrid3);
                    Strin = string.Format("단품별_재고금액(상세)_{0}", GVar.LoginUser.OfficeName);
                    break;

                case 3:
                    Copy_excel(dataGrid4);
                    Strin = string.Format("단품별_재고금액_BIG100_{0}", GVar.LoginUser.OfficeName);
                    break;

                case 4:
                    Copy_excel(dataGrid5);
                    Strin = string.Format("단품별_재고수량_BIG100_{0}", GVar.LoginUser.OfficeName);
                    break;

                case 5:
                    Copy_excel(dataGrid6);
                    Strin = string.Format("매익률_하위상품_{0}", GVar.LoginUser.OfficeName);
                    break;

                case 6:
                    Copy_excel(dataGrid7);
                    Strin = string.Format("매입처별_재고금액(단품별)_{0}", GVar.LoginUser.OfficeName);
                    break;

                case 7:
                    Copy_excel(dataGrid8);
                    Strin = string.Format("매입처별_재고금액_{0}", GVar.LoginUser.OfficeName);
                    break;

                case 8:
                    Copy_excel(dataGrid9);
                    Strin = string.Format("매장미진열_상품리스트_{0}", GVar.LoginUser.OfficeName);
                    break;

                case 9:
                    Copy_excel(dataGrid10);
                    Strin = string.Format("섹션별_재고금액_{0}", GVar.LoginUser.OfficeName);
                    break;

                case 10:
                    Copy_excel(dataGrid11);
                    Strin = string.Format("원장별_실사내역_{0}", GVar.LoginUser.OfficeName);
                    break;
                case 11:
                    Copy_excel(dataGrid12);
                    Strin = string.Format("재고조사_집계표(단품별)_{0}", GVar.LoginUser.OfficeName);
                    break;
                case 12:
                    Copy_excel(dataGrid13);
                    Strin = string.Format("재고조사_집계표(원장별)_{0}", GVar.LoginUser.OfficeName);
                    break;

            }
            MakeExcel(myTabCtrl.SelectedIndex, false, Strin);
            MjWpfForms.FloatMsg.Show("엑셀 내보내기가 완료되었습니다.", false, 1000);
        }

        private void dataGrid12_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter is marked handled so the grid does not also process it, and it opens the same
            // edit dialog as a double-click.
            if (e.Key == Key.Enter)
            {
                e.Handled = true;
                UpdateQty();
            }
        }


        private void dataview12_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only left-button double-clicks open the editor.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left) //--포커스 마우스인식         
                return;

            UpdateQty();
        }

        private void UpdateQty()
        {
            // A negative handle (not a data row) gives a null key, and the dialog is not opened.
            var rowKey = GetRowKey12(dataGrid12.View.FocusedRowHandle);
            if (rowKey == null || rowKey == "-1")
                return;

            var frm = new JegoTypeUpdateWindow(
                (dataGrid12.GetRow(dataGrid12.View.FocusedRowHandle) as DataRowView).Row)
            { Owner = this.Owner };
            var ret = frm.ShowDialog();
            // ShowDialog returns bool?, so only an explicit false skips the refresh. A true
            // result, or null, reloads the row.
            if (ret == false)
                return;

            RefreshSheet12Row(rowKey);
        }

        private string GetRowKey12(int _rowHandle)
        {
            if (_rowHandle < 0)
                return null;
            // The key is the row's "code" column, which is later parsed as a long for the
            // single-row query.
            return (dataGrid12.GetRow(_rowHandle) as DataRowView).Row["code"].ToString();
        }

        private void RefreshSheet12Row(string _code)
        {
            long nCode;
            // Parsing to long lets only a number into the SQL text; a key that is not numeric
            // leaves the row as it is.
            if (!long.TryParse(_code, out nCode)) return;

            string sqlDataTable = GetSqlSelect12(nCode.ToString());
            // This appends to the query's closing "WHERE p.code <> 1", narrowing the outer result
            // to one product. Passing the code to GetSqlSelect12 also limits the stock subquery to
            // that product.
            sqlDataTable += string.Format(" AND p.code = {0}", nCode);

            DataRow row = GVar.Db.GetDataRow((sqlDataTable));
            if (row == null) return;
            // If the query returns no row, for example because an inner-joined category is
            // missing, the table is left unchanged.
            GVar.Db.DataRowOverwrite(row, m_dtTable12);
        }


        /// <summary>
        /// Builds the sheet 12 query. It compares book quantity (user_define6) with counted stock
        /// (summed stock_current.qty) at selling price, for office code 1, and leaves out product
        /// code 1. An empty _sPcode sums stock for all products.
        /// </summary>
        string GetSqlSelect12(string _sPcode = "")
        {
            string sqlDatatable = string.Empty;


            sqlDatatable = @"SELECT";
            sqlDatatable += @" p.code,";
            sqlDatatable += @" p.code1 AS pcode1,";
            sqlDatatable += @" p.pce_bcode1 AS pcode,";
            sqlDatatable += @" pc2.code AS pc2_code,";
            sqlDatatable += @" pc3.code AS pc3_code,";
            // wonjang joins the first three characters of the category-2 name and the category-3
            // name.
            sqlDatatable += @" CONCAT(LEFT(pc2.name, 3), LEFT(pc3.name, 3)) AS wonjang,";
            sqlDatatable += @" SUBSTRING(pc3.name, 5) AS wonjangName,";
            sqlDatatable += @" p.name AS pname,";
            sqlDatatable += @" pd.saleprice,";
            sqlDatatable += @" p.user_define6 AS jangbuQty,";
            sqlDatatable += @" p.user_define6 * pd.saleprice AS jangbuPrice,";
            sqlDatatable += @" IFNULL(sc.realQty, 0) AS realQty,";
            sqlDatatable += @" IFNULL(sc.realQty, 0) * pd.saleprice AS realPrice,";
            // overQty is counted minus book quantity. With book 10, counted 8 and price 1000,
            // overQty is -2 and overPrice is -2000.
            sqlDatatable += @" (IFNULL(sc.realQty, 0) - p.user_define6) AS overQty,";
            sqlDatatable += @" (IFNULL(sc.realQty, 0) - p.user_define6) * pd.saleprice AS overPrice";
            sqlDatatable += @" FROM";
            sqlDatatable += @" (SELECT";
            sqlDatatable += @" p.code, p.code1, p.code2, p.name, p.norm, p.prod_cate_code,";
            sqlDatatable += @" p.prod_cate_code2, p.prod_cate_code3, p.pce_bcode1,";
            sqlDatatable += @" (";
            sqlDatatable += @" CASE";
            // user_define6 is text. Only values matching the signed-number pattern are cast; NULL,
            // empty or other text becomes 0, so the arithmetic above never sees text.
            sqlDatatable += @" WHEN p.user_define6 IS NOT NULL";
            sqlDatatable += @" AND p.user_define6 <> ''";
            sqlDatatable += @" AND p.user_define6 REGEXP '^-?[0-9]+(\\.[0-9]+)?$'";
            sqlDatatable += @" THEN CAST(p.user_define6 AS DECIMAL(15, 0))";
            sqlDatatable += @" ELSE 0";
            sqlDatatable += @" END";
            sqlDatatable += @" ) AS user_define6";
            sqlDatatable += @" FROM product_m AS p) AS p";
            sqlDatatable += @" INNER JOIN product_d AS pd ON p.code = pd.pcode AND pd.ocode = 1";
            // The LEFT JOIN keeps products with no stock_current rows, and IFNULL turns their
            // missing realQty into 0.
            sqlDatatable += @" LEFT JOIN(";
            sqlDatatable += @" SELECT pcode, SUM(qty) AS realQty";
            sqlDatatable += @" FROM stock_current";
            sqlDatatable += @" WHERE";
            sqlDatatable += @" ocode = 1";

            if (_sPcode != "")
                sqlDatatable += @" AND pcode = " + _sPcode;

            sqlDatatable += @" GROUP BY pcode";
            sqlDatatable += @" ) AS sc ON p.code = sc.pcode";
            // These are inner joins, so a product missing any of the three categories is left out
            // of the sheet.
            sqlDatatable += @" INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code";
            sqlDatatable += @" INNER JOIN product_category2 AS pc2 ON p.prod_cate_code2 = pc2.code";
            sqlDatatable += @" INNER JOIN product_category3 AS pc3 ON p.prod_cate_code3 = pc3.code";
            sqlDatatable += @" WHERE p.code <> 1";
            return sqlDatatable;
        }

        private void chkOverpriceExp_Click(object sender, RoutedEventArgs e)
        {
            // The checkbox state is saved as the string of a bool? ("True", "False", or empty when
            // null) before the sheet is reloaded. The same pattern is used for the rank option.
            m_cfgForm.SetValue("과부족금액0제외", chkOverpriceExp.IsChecked.ToString());
            this.Cursor = Cursors.Wait;
            // The wait cursor covers the reload of sheet 12 and is set back to the arrow after it
            // returns.
            RefreshSheet_12(true);
            this.Cursor = Cursors.Arrow;
        }

        private void chkRankYn_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("랭킹보기", chkRankYn.IsChecked.ToString());
            this.Cursor = Cursors.Wait;
            RefreshSheet_12(true);
            this.Cursor = Cursors.Arrow;

        }

        /// <summary>
        /// Keeps up to N rows with the largest positive overPrice, followed by up to N rows with
        /// the most negative overPrice. Rows with overPrice 0 are dropped.
        /// </summary>
        private void ViewRankTable()
        {
            
            // With N=3, five surplus rows and two shortage rows, the result is the top three
            // surpluses followed by both shortages. A count of zero or less gives an empty table.
            int nShowCount = GMod.ConvertToInt(txtRankQty.Text);

            // Clone copies only the schema, so ImportRow can fill the new table without changing
            // the source rows.
            DataTable tmpTable = m_dtTable12.Clone(); //본 테이블 스키마 복사 변수 객체

            // ① 플러스 처리
            DataView profitView = new DataView(m_dtTable12); //본 테이블 뷰형식 객체 생성 필터링 용
            profitView.RowFilter = "overPrice > 0";
            profitView.Sort = "overPrice DESC";

            {
                int count = Math.Min(nShowCount, profitView.Count);
                for (int i = 0; i < count; i++)
                {
                    tmpTable.ImportRow(profitView[i].Row);
                }
            }

            // ② 마이너스 처리
            DataView lossView = new DataView(m_dtTable12);
            lossView.RowFilter = "overPrice < 0";
            // Sorting in ascending order puts the largest shortages first, for example -5000
            // before -100.
            lossView.Sort = "overPrice ASC";

            {
                int count = Math.Min(nShowCount, lossView.Count);
                for (int i = 0; i < count; i++)
                {
                    tmpTable.ImportRow(lossView[i].Row);
                }
            }

            // ③ 결과 반영
            m_dtTable12 = tmpTable;
        }
    }
}
