/*
 * Partial class of a sales report control (the type-based sales status screen). It handles JSON
 * export, option checkboxes and combos, the remaining-balance column and a visual-tree search.
 * CreateJsonData picks the grid for the selected tab and turns the shared m_dtTable into indented
 * JSON. It takes the text each cell shows in that grid and leaves out subtotal rows. SaveJsonFile
 * writes any string to a file the user picks. Most option handlers store their state in m_cfgForm
 * under a fixed key and then rerun the report by clicking btnQuery. UpdateRemainamount runs one
 * SQL query to fill a per-customer remainamount column.
 */
using MjLib;
using MjWpfControls;
using MjWpfForms;
using MjWpfForms.ZipCode;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.IO;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using DevExpress.Xpf.Editors;
using J3Main.Modules;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Grid;
using DevExpress.XtraScheduler;
using System.Web;
using MjLib.DB;
using DevExpress.Xpf.Grid.LookUp;
using Newtonsoft.Json.Linq;

namespace J3Main
{
    /// <summary>
    /// BuySaleTypeReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BuySaleTypeReportUC : MdiChildCommon
    {
        //유형별매출현황 JSON 데이터 전달
        private string CreateJsonData()
        {
            // Stays null when the tab index is outside 0 to 10, for example -1 with no tab
            // selected, so the method returns an empty string.
            MjDataGrid targetGrid = null;
            string jsonData = string.Empty;
            int tabIndex = myTabCtrl.SelectedIndex;

            switch (tabIndex)
            {
                case 0: //일자별
                    targetGrid = dataGrid1;
                    break;
                case 1: //상품별
                    targetGrid = dataGrid2;
                    break;
                case 2: //업체별
                    targetGrid = dataGrid3;
                    break;
                case 3: //품목별
                    targetGrid = dataGrid4;
                    break;
                case 4: //담당자별
                    targetGrid = dataGrid5;
                    break;

                case 5: //업체담당자별
                    targetGrid = dataGrid12;
                    break;

                case 6: //표기법
                    targetGrid = dataGrid6;
                    break;
                case 7: //상세내역
                    // On the detail tab the grid depends on a second combo: index 0 uses
                    // dataGrid7, and any other index uses dataGrid8.
                    if (cmbGroupDetail.SelectedIndex == 0)
                    {
                        targetGrid = dataGrid7;
                    }
                    else
                    {
                        targetGrid = dataGrid8;
                    }
                    break;
                case 8: //SKU
                    targetGrid = dataGrid9;
                    break;
                case 9: //제품군
                    targetGrid = dataGrid10;
                    break;
                case 10: //월별
                    targetGrid = dataGrid11;
                    break;
            }

            try
            {
                // No grid means nothing can be formatted, so an empty string is returned rather
                // than null.
                if (targetGrid == null)
                {
                    return jsonData;
                }

                // The rows always come from m_dtTable whichever grid was chosen. The grid supplies
                // only column order, visibility and displayed text, so an empty table gives an
                // empty string.
                if (m_dtTable == null || m_dtTable.Rows.Count == 0)
                {
                    return jsonData;
                }

                var exportList = new List<Dictionary<string, object>>();
                // When an isSubTotal column exists, only rows whose value converts to less than 1
                // are kept: 0 stays and 1 is dropped. A DBNull value there makes Convert.ToInt32
                // throw, which ends in the catch below.
                var rows = m_dtTable.Columns.Contains("isSubTotal") ? m_dtTable.AsEnumerable().Where(row => Convert.ToInt32(row["isSubTotal"]) < 1) : m_dtTable.AsEnumerable();
                foreach (DataRow row in rows)
                {
                    // 그리드의 뷰 인덱스 기반 행 핸들 반환
                    int rowHandle = targetGrid.GetRowHandleByListIndex(m_dtTable.Rows.IndexOf(row));
                    Dictionary<string, object> exportRow = new Dictionary<string, object>();

                    // 보이는 순서대로 정렬
                    var visibleColumns = targetGrid.Columns.OfType<GridColumn>()
                        .Where(col => col.Visible).OrderBy(col => col.VisibleIndex);

                    foreach (var column in visibleColumns)
                    {
                        // Columns with no header are left out of the JSON entirely.
                        if (column.Header == null || !column.Visible) { continue; }

                        var header = column.Header.ToString();
                        string fieldName = column.FieldName;

                        // Keys are FieldName values, not headers. A visible column with no
                        // matching table field, such as an unbound column, still gets a key with
                        // an empty string. That keeps every object's key set the same.
                        if (m_dtTable.Columns.Contains(fieldName))
                        {
                            // Display text is the value as the grid formats it, so numbers and
                            // dates come out as strings, not raw cell values.
                            string value = targetGrid.GetCellDisplayText(rowHandle, column);
                            exportRow[fieldName] = value;
                        }
                        else
                        {
                            exportRow[fieldName] = "";
                        }
                    }

                    exportList.Add(exportRow);
                }

                // When every row was a subtotal the list is empty and the result stays an empty
                // string.
                if (exportList != null && exportList.Count > 0)
                {
                    jsonData = Newtonsoft.Json.JsonConvert.SerializeObject(exportList, Newtonsoft.Json.Formatting.Indented);
                }

                return jsonData;
            }
            catch (Exception ex)
            {
                // Any failure is shown to the user and returns the same empty string as "no data",
                // so callers cannot tell the two apart.
                MessageBox.Show(ex.Message);
                return jsonData;
            }
        }
        private void SaveJsonFile(string sJson)
        {
            // Opens a save dialog on the desktop, limited to .json, and writes the given text
            // unchanged.
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
            dialog.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            dialog.Title = Properties.Resources.Str04402; //"다른 이름으로 저장하기";
            dialog.DefaultExt = ".json";
            dialog.Filter = "JSON (*.json)|*.json";

            // Cancelling the dialog writes nothing and shows no message.
            if (dialog.ShowDialog() != true) { return; }

            try
            {
                // File.WriteAllText overwrites an existing file and writes UTF-8 without a byte
                // order mark.
                File.WriteAllText(dialog.FileName, sJson);
                MessageBox.Show(Properties.Resources.MSG_SAVE_SUCC); //저장되었습니다.
            }
            catch (Exception)
            {
                MessageBox.Show("파일 저장에 실패하였습니다.");
            }
        }

        private void cmbInputTypeShop_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means there was no earlier selection, as when the first value
            // is set. In that case the choice is neither saved nor queried.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // The index is stored as text under its config key before the query runs, so the next
            // load can restore it.
            m_cfgForm.SetValue("유형별매출현황_쇼핑몰자료검색입력구분", cmbInputTypeShop.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }

        private void chkSearchMainBuyer_Click(object sender, RoutedEventArgs e)
        {
            // The checkbox state is saved, then read back with "True" as the default. An
            // indeterminate state (null) saves as an empty string, which does not equal "True", so
            // it counts as off.
            m_cfgForm.SetValue("유형별매출현황_주매입처조회", (chkSearchMainBuyer.IsChecked.ToString()));
            if (m_cfgForm.GetValue("유형별매출현황_주매입처조회", true.ToString()) == true.ToString())
            {
                // mIsSearchMainBuyer is set before the query is triggered, and the main-buyer
                // column in dataGrid1 is shown or hidden to match.
                mIsSearchMainBuyer = true;
                dataGrid1.Columns["cust_buy_name"].Visible = true;
            }
            else
            {
                mIsSearchMainBuyer = false;
                dataGrid1.Columns["cust_buy_name"].Visible = false;
            }
            ControlsUtil.PerformClick(btnQuery);
        }

        private void btnShopInputTypeHelp_Click(object sender, RoutedEventArgs e)
        {
            MjLib.MsgBox.ShowInformation(Properties.Resources.Str10253, GMod.GetApplicationProductName());
        }

        private void btnSearchMainBuyerHelp_Click(object sender, RoutedEventArgs e)
        {
            MjLib.MsgBox.ShowInformation(Properties.Resources.Str14105, GMod.GetApplicationProductName());
        }

        private void cmbOrderBy1_2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            m_cfgForm.SetValue("유형별매출현황_일자별2차정렬구분", cmbOrderBy1_2.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }

        private void chkReturn_Click(object sender, RoutedEventArgs e)
        {
            // Only saves the setting; unlike the other options it does not rerun the query.
            m_cfgForm.SetValue("유형별매출현황_일자별전표구분별정렬", (chkReturn.IsChecked.ToString()));
        }

        private void chkReturn_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "#20616");   
        }

        private void cmbCustomerCategory_PopupClosed(object sender, ClosePopupEventArgs e)
        {
            // Only a normal close, not a cancelled one, clears the grids, and only when
            // AddonWeblink is enabled. The grids then stay empty until the next query fills them.
            // The four handlers below do exactly the same for the other category and product-group
            // combos.
            if (e.CloseMode == PopupCloseMode.Normal)
            {
                if (GVar.ConfigDB.AddonWeblink)
                {
                    dataGrid1.ItemsSource = null;
                    dataGrid2.ItemsSource = null;
                    dataGrid3.ItemsSource = null;
                    dataGrid4.ItemsSource = null;
                    dataGrid5.ItemsSource = null;
                    dataGrid6.ItemsSource = null;
                    dataGrid7.ItemsSource = null;
                    dataGrid8.ItemsSource = null;
                    dataGrid9.ItemsSource = null;
                    dataGrid10.ItemsSource = null;
                    dataGrid11.ItemsSource = null;
                    dataGrid12.ItemsSource = null;
                }
            }
        }

        private void cmbCustomerCategory2_PopupClosed(object sender, ClosePopupEventArgs e)
        {
            if (e.CloseMode == PopupCloseMode.Normal)
            {
                if (GVar.ConfigDB.AddonWeblink)
                {
                    dataGrid1.ItemsSource = null;
                    dataGrid2.ItemsSource = null;
                    dataGrid3.ItemsSource = null;
                    dataGrid4.ItemsSource = null;
                    dataGrid5.ItemsSource = null;
                    dataGrid6.ItemsSource = null;
                    dataGrid7.ItemsSource = null;
                    dataGrid8.ItemsSource = null;
                    dataGrid9.ItemsSource = null;
                    dataGrid10.ItemsSource = null;
                    dataGrid11.ItemsSource = null;
                    dataGrid12.ItemsSource = null;
                }
            }
        }

        private void cmbCustomerCategory3_PopupClosed(object sender, ClosePopupEventArgs e)
        {
            if (e.CloseMode == PopupCloseMode.Normal)
            {
                if (GVar.ConfigDB.AddonWeblink)
                {
                    dataGrid1.ItemsSource = null;
                    dataGrid2.ItemsSource = null;
                    dataGrid3.ItemsSource = null;
                    dataGrid4.ItemsSource = null;
                    dataGrid5.ItemsSource = null;
                    dataGrid6.ItemsSource = null;
                    dataGrid7.ItemsSource = null;
                    dataGrid8.ItemsSource = null;
                    dataGrid9.ItemsSource = null;
                    dataGrid10.ItemsSource = null;
                    dataGrid11.ItemsSource = null;
                    dataGrid12.ItemsSource = null;
                }
            }
        }

        private void cmbProductGroup1_PopupClosed(object sender, ClosePopupEventArgs e)
        {
            if (e.CloseMode == PopupCloseMode.Normal)
            {
                if (GVar.ConfigDB.AddonWeblink)
                {
                    dataGrid1.ItemsSource = null;
                    dataGrid2.ItemsSource = null;
                    dataGrid3.ItemsSource = null;
                    dataGrid4.ItemsSource = null;
                    dataGrid5.ItemsSource = null;
                    dataGrid6.ItemsSource = null;
                    dataGrid7.ItemsSource = null;
                    dataGrid8.ItemsSource = null;
                    dataGrid9.ItemsSource = null;
                    dataGrid10.ItemsSource = null;
                    dataGrid11.ItemsSource = null;
                    dataGrid12.ItemsSource = null;
                }
            }
        }

        private void cmbProductGroup2_PopupClosed(object sender, ClosePopupEventArgs e)
        {
            if (e.CloseMode == PopupCloseMode.Normal)
            {
                if (GVar.ConfigDB.AddonWeblink)
                {
                    dataGrid1.ItemsSource = null;
                    dataGrid2.ItemsSource = null;
                    dataGrid3.ItemsSource = null;
                    dataGrid4.ItemsSource = null;
                    dataGrid5.ItemsSource = null;
                    dataGrid6.ItemsSource = null;
                    dataGrid7.ItemsSource = null;
                    dataGrid8.ItemsSource = null;
                    dataGrid9.ItemsSource = null;
                    dataGrid10.ItemsSource = null;
                    dataGrid11.ItemsSource = null;
                    dataGrid12.ItemsSource = null;
                }
            }
        }

        private void chkStockShow4_Click(object sender, RoutedEventArgs e)
        {
            // Saves the option under its key and reruns the query, following the same pattern as
            // the two project-info handlers below.
            m_cfgForm.SetValue("유형별매출현황_담당자별_상품별_최종재고조회", (chkStockShow4.IsChecked.ToString()));
            ControlsUtil.PerformClick(btnQuery);
        }

        private void chkShowProjectInfo1_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("유형별매출현황_일자별_프로젝트정보표기", (chkShowProjectInfo1.IsChecked.ToString()));
            ControlsUtil.PerformClick(btnQuery);
        }

        private void chkShowProjectInfo2_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("유형별매출현황_업체별_프로젝트정보표기", (chkShowProjectInfo2.IsChecked.ToString()));
            ControlsUtil.PerformClick(btnQuery);
        }

        private void chkInRemainamount_Click(object sender, RoutedEventArgs e)
        {
            // Reruns the query without saving the checkbox state.
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Fills a remainamount column for each distinct customer code found in _ccodeField, using
        /// one SQL query. Rows whose code has no match keep their current value, which is DBNull
        /// when the column was just added.
        /// </summary>
        private void UpdateRemainamount(DataTable _dtTable, string _ccodeField)
        {
            if (_dtTable == null || _dtTable.Rows.Count == 0)
            {
                return;
            }

            // The column is added as double when missing, so the table can take the balances even
            // if the data query did not return them.
            if (!_dtTable.Columns.Contains("remainamount"))
            {
                _dtTable.Columns.Add("remainamount", typeof(double));
            }

            // Field<int> needs _ccodeField to hold non-null integers; a null there throws.
            // Distinct keeps each code once for the IN lists.
            int[] iCcodes = _dtTable.AsEnumerable().Select(r => r.Field<int>(_ccodeField)).Distinct().ToArray();

            string sWhere_beforeCcode = string.Empty;
            string sWhere_beforeCcode2 = string.Empty;
            string sWhere_ccode = string.Empty;
            string sWhere_ccode2 = string.Empty;

            // Index 0 filters by deal date, and any other index filters by data_created
            // timestamps. In both cases there is a "before" window from 1900 up to just before the
            // start and a "current" window for the selected range.
            if (this.cmbDateType.SelectedIndex == 0)
            {
                // The before window ends one day before the start date, so a start day D gives an
                // upper bound of D minus one day and the start day is not counted twice.
                sWhere_beforeCcode += string.Format(" WHERE s.dealdate BETWEEN '1900-01-01' AND '{0:yyyy-MM-dd}'", Convert.ToDateTime(this.dtpDate.Text1).AddDays(-1));
                sWhere_beforeCcode2 += string.Format(" WHERE s.dealdate BETWEEN '1900-01-01' AND '{0:yyyy-MM-dd}'", Convert.ToDateTime(this.dtpDate.Text1).AddDays(-1));
                // Text1 and Text2 are strings, so the date format has no effect. Their text goes
                // into the SQL as entered and must already be in a form the database accepts.
                sWhere_ccode += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", this.dtpDate.Text1, this.dtpDate.Text2);
                sWhere_ccode2 += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", this.dtpDate.Text1, this.dtpDate.Text2);
            }
            else
            {
                // The first clause uses the sd alias because its subquery joins the detail table.
                // The second uses s because its subquery reads only m_sTableName2.
                sWhere_beforeCcode += string.Format(" WHERE sd.data_created BETWEEN '1900-01-01' AND '{0:yyyy-MM-dd HH:mm:ss}'", Convert.ToDateTime(this.dtpDate.Text1).AddSeconds(-1));
                sWhere_beforeCcode2 += string.Format(" WHERE s.data_created BETWEEN '1900-01-01' AND '{0:yyyy-MM-dd HH:mm:ss}'", Convert.ToDateTime(this.dtpDate.Text1).AddSeconds(-1));
                // The upper bound is the end day plus one day minus one second, so it covers the
                // whole end day through 23:59:59.
                sWhere_ccode += string.Format(" WHERE sd.data_created BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd HH:mm:ss}'", this.dtpDate.Text1, Convert.ToDateTime(this.dtpDate.Text2).AddDays(1).AddSeconds(-1));
                sWhere_ccode2 += string.Format(" WHERE s.data_created BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd HH:mm:ss}'", this.dtpDate.Text1, Convert.ToDateTime(this.dtpDate.Text2).AddDays(1).AddSeconds(-1));
            }


            // Only the current-window subqueries are limited to the report's customers. The
            // before-window sums cover all customers but are narrowed by the LEFT JOIN to a.
            sWhere_ccode += " AND c.code IN (" + String.Join<int>(",", iCcodes) + ")";
            sWhere_ccode2 += " AND c.code IN (" + String.Join<int>(",", iCcodes) + ")";

            string sGroupBy = " GROUP BY s.ccode";

            string sCmdTxt = string.Empty;

            // Balance = opening balance + b − c + d − e, where missing sums count as 0 through
            // IFNULL, rounded to 4 decimals. For example, opening 100, b 50, c 30, d 20 and e 10
            // gives 130.
            sCmdTxt += "SELECT a.ccode, ROUND(a." + m_sFieldName + " + IFNULL(b.tot_amt, 0) - IFNULL(c.tot_amt, 0) + IFNULL(d.tot_amt, 0) - IFNULL(e.tot_amt, 0), 4) AS remainamount";
            // Of the five opening parentheses, the innermost encloses subquery a and the other
            // four each close after one LEFT JOIN. Adding a join needs another opening parenthesis
            // here.
            sCmdTxt += " FROM (((((";
            sCmdTxt += " SELECT c.code AS ccode, b." + m_sFieldName;
            sCmdTxt += " FROM customers AS c";
            sCmdTxt += " INNER JOIN customer_begin_balance AS b ON c.code = b.ccode";
            // Only customers with a customer_begin_balance row where yyyymm is 000000 appear.
            // Customers without one get no result row, so their remainamount is never set.
            sCmdTxt += " WHERE b.yyyymm = 000000 AND c.code IN (" + String.Join<int>(",", iCcodes) + ")";
            sCmdTxt += ") AS a";
            sCmdTxt += " LEFT JOIN (";
            sCmdTxt += " SELECT s.ccode, SUM(sd.tot_amt) AS tot_amt";
            sCmdTxt += " FROM ((" + m_TableName_M + " AS s";
            sCmdTxt += " INNER JOIN " + m_TableName_D + " AS sd ON s.midx = sd.midx)";
            sCmdTxt += " INNER JOIN customers AS c ON s.ccode = c.code)";
            sCmdTxt += sWhere_beforeCcode;
            sCmdTxt += sGroupBy;
            sCmdTxt += ") AS b ON a.ccode = b.ccode)";
            sCmdTxt += " LEFT JOIN (";
            // This sum combines amount, dc and usepoint per customer, not the detail tot_amt used
            // by b and d.
            sCmdTxt += " SELECT s.ccode, SUM(s.amount + s.dc + s.usepoint) AS tot_amt";
            sCmdTxt += " FROM " + m_sTableName2 + " AS s";
            sCmdTxt += " INNER JOIN customers AS c ON s.ccode = c.code";
            sCmdTxt += sWhere_beforeCcode2;
            sCmdTxt += sGroupBy;
            sCmdTxt += ") AS c ON a.ccode = c.ccode)";
            sCmdTxt += " LEFT JOIN (";
            sCmdTxt += " SELECT s.ccode, SUM(sd.tot_amt) AS tot_amt";
            sCmdTxt += " FROM ((" + m_TableName_M + " AS s";
            sCmdTxt += " INNER JOIN " + m_TableName_D + " AS sd ON s.midx = sd.midx)";
            sCmdTxt += " INNER JOIN customers AS c ON s.ccode = c.code)";
            sCmdTxt += sWhere_ccode;
            sCmdTxt += sGroupBy;
            sCmdTxt += ") AS d ON a.ccode = d.ccode)";
            sCmdTxt += " LEFT JOIN (";
            sCmdTxt += " SELECT s.ccode, SUM(s.amount + s.dc + s.usepoint) AS tot_amt";
            sCmdTxt += " FROM " + m_sTableName2 + " AS s";
            sCmdTxt += " INNER JOIN customers AS c ON s.ccode = c.code";
            sCmdTxt += sWhere_ccode2;
            sCmdTxt += sGroupBy;
            sCmdTxt += ") AS e ON a.ccode = e.ccode)";

            DataTable dtRemainamount = GVar.Db.GetDataTable(sCmdTxt, true, false);

            // If the query returns no table, the column is left as it was.
            if (dtRemainamount == null)
            {
                return;
            }

            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                DataRow row = _dtTable.Rows[i];

                int iCcode = GMod.ConvertToInt(row[_ccodeField]);

                // Rows with code 0 are skipped and keep their current value.
                if (iCcode == 0)
                {
                    continue;
                }

                // The filter finds the result row for this customer; when more than one matches,
                // the first is used.
                DataRow[] rows = dtRemainamount.Select(string.Format("ccode = {0}", iCcode));

                if (rows.Length > 0)
                {
                    row["remainamount"] = rows[0]["remainamount"];
                    // AcceptChanges marks the row unchanged, so this computed value is not
                    // reported as a pending edit by the table's change tracking.
                    row.AcceptChanges();
                }
            }

            dtRemainamount.Dispose();
            dtRemainamount = null;
        }

        private void chkViewLoadplace_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void chkViewBuycustname_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void chkViewLoadplace_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("유형별매출현황_상품별_적재위치조회", (chkViewLoadplace.IsChecked.ToString()));
            // Saves and reads back the setting the same way as the main-buyer option above,
            // showing or hiding loadplace in dataGrid2 before requerying.
            if (m_cfgForm.GetValue("유형별매출현황_상품별_적재위치조회", true.ToString()) == true.ToString())
            {
                dataGrid2.Columns["loadplace"].Visible = true;
            }
            else
            {
                dataGrid2.Columns["loadplace"].Visible = false;
            }
            ControlsUtil.PerformClick(btnQuery);
        }

        private void chkViewBuycustname_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("유형별매출현황_상품별_주매입처조회", (chkViewBuycustname.IsChecked.ToString()));
            // Here the checkbox is read directly: true shows cust_buy_name in dataGrid2, and false
            // or null hides it.
            if (chkViewBuycustname.IsChecked == true)
            {
                dataGrid2.Columns["cust_buy_name"].Visible = true;
            }
            else
            {
                dataGrid2.Columns["cust_buy_name"].Visible = false;
            }
            ControlsUtil.PerformClick(btnQuery);
        }

        private void btnViewBuycustnameHelp_Click(object sender, RoutedEventArgs e)
        {
            MjLib.MsgBox.ShowInformation(Properties.Resources.Str14105, GMod.GetApplicationProductName());
        }

        /// <summary>
        /// Lazy depth-first search of the visual tree, which must already be built when the result
        /// is enumerated. When a child matches T it is yielded and its own descendants are not
        /// searched, so nested matches inside a match are not returned.
        /// </summary>
        private IEnumerable<T> FindVisualChildren<T>(DependencyObject parent) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T desiredChild)
                    yield return desiredChild;
                else
                    foreach (var childOfChild in FindVisualChildren<T>(child))
                        yield return childOfChild;
            }
        }
    }
}
