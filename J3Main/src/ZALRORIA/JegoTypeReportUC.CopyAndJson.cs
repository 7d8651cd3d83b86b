/*
 * Event handlers for a sales report screen. Most option checkboxes and combo boxes save their new
 * state into m_cfgForm and then re-run the report by simulating a click on btnQuery, so the saved
 * value is in place before the query starts. Copy_excel builds dataGrid_copy from a source grid's
 * visible columns, their order, sort, data source, filter, total summaries and negative-value
 * formatting. The JSON export re-runs the query, turns the non-subtotal rows of m_dtTable into the
 * display text of dataGrid1's visible columns, and writes that text to a file the user picks.
 * SetAllalorSaleMutilPrice rewrites mootobase_price in m_dtTable for rows that carry a price type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Core.ConditionalFormatting;
using DevExpress.Xpf.Grid;
using J3Main.Modules;
using Microsoft.Win32;
using MjLib;
using MjWpfControls;
using Newtonsoft.Json;
using MjLib.DB;
using System.Data.OleDb;
using System.Windows.Media;
using J3Main.DbObject;
using DevExpress.Xpf.Printing;
using System.Data.SqlTypes;

namespace J3Main.ZALRORIA
{
    /// <summary>
    /// JegoTypeReportUC.xaml에 대한 상호 작용 논리
    /// 제조사/수입사명, 상품구분, 상품명(표시순), 금액[매입가/매출가], 집계액[순매출가/매출액/이익금/이익률], 유형별 매출현황 내부메소드(GetSaleData)는 SalesAnalysisSev 정보를 가져옴.
    /// 유형별 매출현황 쿼리문 0: 제조사/수입사명별(sum_saleinout_supplier0) 1:제조사/수입사명별-상세리스트(detail_sale_cust_name) 
    /// 2:거래처별(sum_saleinout_cust0) 3:거래처별-상세리스트(detail_sale_cust) 
    /// 4:거래처분류별(sum_saleinout_custcode0) 
    /// 5:거래처분류별-상세리스트(detail_sale_custcode) 
    /// 6:일자별(sum_saleinout_dealdate0) 7:일자별-상세리스트(detail_sale_dealdate_name) 
    /// 8:공급사별(sum_saleinout_dccode0) 9:공급사별-상세리스트(detail_sale_dccode)
    /// 10:담당자별(sum_saleinout_charge0) 
    /// 11:담당자별-상세리스트(detail_sale_charge_name) 
    /// 12:현장명별(sum_saleinout0) 13:현장명별-상세리스트(detail_sale_name) 
    /// 14:상품집계(sum_saleinout0 - 규격별집계) 15:대분류별(sum_saleinout_lclass0) 
    /// 16:대분류별(sum_saleinout0) 17:중분류별(sum_saleinout0) 
    /// 18:중분류별(sum_saleinout_mclass0) 19:소분류별(sum_saleinout0) 
    /// 20:소분류별(sum_saleinout_sclass0) 21:직권,예약금(detail_sale_eonm),
    /// 22:분류속성(sum_saleinout_dot0), 23:제조사/수입사명별집계-2회차(sum_saleinout_cust_mf0)
    /// </summary>
    public partial class JegoTypeReportUC : MdiChildCommon
    {
        #region Events

        #region 기타버튼 체크 이벤트
        /// <summary>
        /// Saves the checked state as text and re-runs the query. IsChecked is a nullable bool, so
        /// an indeterminate state would be stored as an empty string.
        /// </summary>
        private void chkSubTProd_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("유형별매출현황_상품명으로소계[무토]", chkSubTProd.IsChecked.ToString());
            J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
        }
        private void cmbRemarks_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        /// <summary>
        /// When the column chooser is hidden, stores "False" in m_cfgGrid for each of these twelve
        /// column keys, whatever state the user left them in.
        /// </summary>
        private void dataview_HiddenColumnChooser(object sender, RoutedEventArgs e)
        {
            m_cfgGrid.SetValue("charge_name2", "False");
            m_cfgGrid.SetValue("customer_code2", "False");
            m_cfgGrid.SetValue("expriation_type", "False");
            m_cfgGrid.SetValue("expriation_day", "False");
            m_cfgGrid.SetValue("expriation_date", "False");
            m_cfgGrid.SetValue("prod_cate_name2", "False");
            m_cfgGrid.SetValue("prod_cate_name3", "False");
            m_cfgGrid.SetValue("perform_charge_name", "False");
            m_cfgGrid.SetValue("process_charge_name", "False");
            m_cfgGrid.SetValue("product_charge_name", "False");
            m_cfgGrid.SetValue("tax_yn_text", "False");
            m_cfgGrid.SetValue("receipt_yn_text", "False");
        }

        #endregion

        #region "분류속성" CMB SELECTION CHANGE EVENT
        /// <summary>
        /// A change with no removed item is ignored, so setting the first selection does not save
        /// or query. Otherwise the selected index is saved under the key shown and the report is
        /// re-queried.
        /// </summary>
        private void cmbSumType8_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            m_cfgForm.SetValue("유형별매출현황_대분류별집계구분", cmbSumType8.SelectedIndex.ToString());

            J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        #region "분류속성" 정렬구분 CMB SELECTION CHANGE EVENT
        private void cmbOrderBy8_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            m_cfgForm.SetValue("유형별매출현황_대분류별정렬구분", cmbOrderBy8.SelectedIndex.ToString());

            J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        #region "분류속성" CHK 이벤트
        private void chkShowDname_Click(object sender, RoutedEventArgs e)
        {
            J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        #region "[중분류별] 분류속성" CMB SELECTION CHANGE EVENT
        private void cmbSumType9_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
        }


        #endregion

        #region "[중분류별] 정렬구분" CMB SELECTION CHANGE EVENT
        /// <summary>
        /// Same pattern as the other combo handlers: the first selection is ignored, then the index
        /// is saved and the report re-queried.
        /// </summary>
        private void cmbOrderBy9_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            m_cfgForm.SetValue("유형별매출현황_중분류별정렬구분", cmbOrderBy9.SelectedIndex.ToString());

            J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        #region GetSaleData() - m_dtTable - MUTILMOOTO_PRICE 계산 ( IS_SALE_ALLALOR==1 처리를 위해)
        //mootobase_price 참조
        private void SetAllalorSaleMutilPrice()
        {
            // Only rows with a positive mootoprice_type are rewritten. Type 0 and null types fail
            // the filter, so those rows keep their price.
            DataRow[] rows = m_dtTable.Select(" mootoprice_type > 0");

            if (rows.Length > 0)
            {
                for (int i = 0; i < rows.Length; i++)
                {
                    // The new price comes from FnPrice.GetMultiPrice in SALE mode, fed with the
                    // current mootobase_price, the type, and the buy, sale and base prices. Every
                    // one of these columns must hold parseable numbers, because a DBNull value
                    // turns into an empty string and double.Parse throws on it.
                    rows[i]["mootobase_price"] = FnPrice.GetMultiPrice(double.Parse(rows[i]["mootobase_price"].ToString()), BizMode.SALE, int.Parse(rows[i]["mootoprice_type"].ToString())
                                                                                    , double.Parse(rows[i]["mootobase_buyprice"].ToString()), double.Parse(rows[i]["mootobase_saleprice"].ToString()), double.Parse(rows[i]["mootobase_baseprice"].ToString()));
                }

                // Commits the rewritten prices so these rows read as unchanged rather than as
                // pending edits.
                m_dtTable.AcceptChanges();
            }
        }
        #endregion

        #region 수주처

        private void cmbConsignee_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
        }
        private void txtConsignee_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the consignee text box runs the query, the same as pressing the
            // query button.
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
            }
        }
        #endregion

        #region 정렬구분
        private void cmbOrderBy12_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

        }
        #endregion

        #region 규격별 집계
        private void chkGroupbyNorm_Click(object sender, RoutedEventArgs e)
        {
            // Persists the group-by-spec option before the re-query.
            m_cfgForm.SetValue("유형별매출현황_상품집계_규격별집계", chkGroupbyNorm.IsChecked.ToString());
            J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        #region "Total" Copy grid
        private void CopyTotalSummary(MjDataGrid sourceGrid, MjDataGrid targetGrid)
        {
            // The dealdate summary is added first. That is why the loop below skips dealdate: it
            // keeps the summary from being added twice.
            targetGrid.AddTotalSummary("dealdate");

            foreach (GridSummaryItem item in sourceGrid.TotalSummary)
            {
                // On tab index 2, a comp_name summary is copied as a Count only while
                // gsCompanyTotalCnt is visible, and it keeps its display format. When the summary
                // is hidden, nothing is added. On any other tab, comp_name falls through to the
                // last branch and is copied with its own summary type.
                if (item.FieldName == "comp_name" && myTabCtrl.SelectedIndex == 2)
                {
                    if (gsCompanyTotalCnt.Visible)
                    {
                        targetGrid.TotalSummary.Add(DevExpress.Data.SummaryItemType.Count, "comp_name").DisplayFormat = item.DisplayFormat;
                    }
                }
                else if (item.FieldName == "dealdate")
                {
                    continue;
                }
                else
                {
                    // Every other field is copied with its original summary type through
                    // AddTotalSummary.
                    targetGrid.AddTotalSummary(item.FieldName, 0, item.SummaryType);
                }
            }
        }
        #endregion

        #region 소계감추기
        private void chkSubTotalHide6_Click(object sender, RoutedEventArgs e)
        {
            ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        private void chkGroupbyNorm_MouseMove(object sender, MouseEventArgs e)
        {
            GMod.MsgDevelopmentNumber(sender, "#18626");
        }

        private void dataview_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        private void dataview_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {


        }

        private void dataview_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
        }

        /// <summary>
        /// Builds dataGrid_copy from _datagrid. The first pass adds each visible column that has a
        /// header, together with its CellStyle and EditSettings. The buyprice column is added only
        /// if the user's auth also allows showing buy prices. Columns without a header are never
        /// copied.
        /// </summary>
        private void Copy_excel(MjDataGrid _datagrid)
        {
            bool IsDoesNotMatch = false;

            for (int i = 0; i < _datagrid.Columns.Count; i++)
            {
                if (_datagrid.Columns[i].Header != null)
                {
                    if (_datagrid.Columns[i].FieldName.Equals("buyprice"))
                    {
                        if (GVar.Auth.IsShowBuyPrice && _datagrid.Columns[i].Visible)
                        {
                            dataGrid_copy.Columns.Add(_datagrid.Columns[i]);

                            //마지막에 틀고정할 때 CellStyle 정보가 유실되는 문제를 해결하기 위해서 CellStyle을 적용하는 코드를 추가함.
                            dataGrid_copy.Columns[_datagrid.Columns[i].FieldName].CellStyle = _datagrid.Columns[i].CellStyle;

                            if (_datagrid.Columns[i].EditSettings != null)
                            {
                                dataGrid_copy.Columns[_datagrid.Columns[i].FieldName].EditSettings = _datagrid.Columns[i].EditSettings;
                            }
                        }
                    }
                    else if (_datagrid.Columns[i].Visible)
                    {
                        dataGrid_copy.Columns.Add(_datagrid.Columns[i]);

                        //마지막에 틀고정할 때 CellStyle 정보가 유실되는 문제를 해결하기 위해서 CellStyle을 적용하는 코드를 추가함.
                        dataGrid_copy.Columns[_datagrid.Columns[i].FieldName].CellStyle = _datagrid.Columns[i].CellStyle;

                        if (_datagrid.Columns[i].EditSettings != null)
                        {
                            dataGrid_copy.Columns[_datagrid.Columns[i].FieldName].EditSettings = _datagrid.Columns[i].EditSettings;
                        }
                    }
                }
            }
            // The second pass copies VisibleIndex and SortOrder onto the copied columns, looked up
            // by field name. It uses the same header, buyprice and visibility tests, so it only
            // touches columns the first pass added.
            for (int i = 0; i < _datagrid.Columns.Count; i++)
            {
                if (_datagrid.Columns[i].Header != null)
                {
                    if (_datagrid.Columns[i].FieldName.Equals("buyprice"))
                    {
                        if (GVar.Auth.IsShowBuyPrice && _datagrid.Columns[i].Visible)
                        {
                            dataGrid_copy.Columns[_datagrid.Columns[i].FieldName].VisibleIndex = _datagrid.Columns[i].VisibleIndex;
                            dataGrid_copy.Columns[_datagrid.Columns[i].FieldName].SortOrder = _datagrid.Columns[i].SortOrder;
                        }
                    }
                    else if (_datagrid.Columns[i].Visible)
                    {

                        dataGrid_copy.Columns[_datagrid.Columns[i].FieldName].VisibleIndex = _datagrid.Columns[i].VisibleIndex;
                        dataGrid_copy.Columns[_datagrid.Columns[i].FieldName].SortOrder = _datagrid.Columns[i].SortOrder;
                    }
                }
            }
            //필드명이 일치하지 않으면
            for (int i = 0; i < dataGrid_copy.Columns.Count; i++)
            {
                // The comparison is positional: copy column i against source column i, not matched
                // by field name. Any difference at any position triggers the extra pass below. The
                // loop runs over the copy's columns, so the source must have at least as many
                // columns as the copy.
                if (dataGrid_copy.Columns[i].VisibleIndex != _datagrid.Columns[i].VisibleIndex)
                {
                    IsDoesNotMatch = true;
                }
            }
            //다시 딱맞게 Index
            if (IsDoesNotMatch)
            {
                // Assigns the same VisibleIndex and SortOrder values again. Setting one column's
                // VisibleIndex can shift the positions of others, so this repeat pass puts each
                // copied column back at its source position.
                for (int i = 0; i < _datagrid.Columns.Count; i++)
                {
                    if (_datagrid.Columns[i].Header != null)
                    {
                        if (_datagrid.Columns[i].FieldName.Equals("buyprice"))
                        {
                            if (GVar.Auth.IsShowBuyPrice && _datagrid.Columns[i].Visible)
                            {
                                dataGrid_copy.Columns[_datagrid.Columns[i].FieldName].VisibleIndex = _datagrid.Columns[i].VisibleIndex;
                                dataGrid_copy.Columns[_datagrid.Columns[i].FieldName].SortOrder = _datagrid.Columns[i].SortOrder;
                            }
                        }
                        else if (_datagrid.Columns[i].Visible)
                        {
                            dataGrid_copy.Columns[_datagrid.Columns[i].FieldName].VisibleIndex = _datagrid.Columns[i].VisibleIndex;
                            dataGrid_copy.Columns[_datagrid.Columns[i].FieldName].SortOrder = _datagrid.Columns[i].SortOrder;
                        }
                    }
                }
            }

            // The copy is bound to the same ItemsSource object as the source. Summaries and the
            // filter string are applied after binding, so the copy shows the same rows and totals
            // as the source grid.
            dataGrid_copy.ItemsSource = _datagrid.ItemsSource;
            CopyTotalSummary(_datagrid, dataGrid_copy);
            dataGrid_copy.FilterString = _datagrid.FilterString;

            //조건부 서식 설정 유지톨 위해서 계속 붙여넣기
            for (int i = 0; i < ((TableView)_datagrid.View).FormatConditions.Count; i++)
            {
                FormatCondition nFormatCondition = new FormatCondition()
                {
                    ValueRule = ConditionRule.Less,
                    Value1 = 0,
                    FieldName = ((TableView)_datagrid.View).FormatConditions[i].FieldName,
                    Format = new Format() { Foreground = System.Windows.Media.Brushes.Red }
                };
                ((TableView)dataGrid_copy.View).FormatConditions.Add(nFormatCondition);
            }
        }

        private void dataview_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// json File 생성.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExportJson_Click(object sender, RoutedEventArgs e)
        {
            // Runs the query first so that m_dtTable and the grid hold fresh data before they are
            // read.
            J3Main.Modules.ControlsUtil.PerformClick(btnQuery);  //3. 조회실행
            string sJson = CreateJsonData();

            // An empty string means no grid, no rows or a failure, so no save dialog is opened.
            if (!string.IsNullOrEmpty(sJson))
            {
                SaveJsonFile(sJson);
            }
        }

        /// <summary>
        /// Grid Data를 바탕으로 json Data 생성
        /// </summary>
        /// <returns></returns>
        private string CreateJsonData()
        {
            MjDataGrid gridControl = null;
            string sJsonData = string.Empty;

            // Only the first tab (index 0) is exported, from dataGrid1. On any other tab
            // gridControl stays null and an empty string is returned.
            if (this.myTabCtrl.SelectedIndex == 0) // 통합조회
            {
                gridControl = this.dataGrid1;
            }

            #region << ■ Grid Data를 Json Data로 생성 >>
            try
            {
                if (gridControl == null)
                {
                    return sJsonData;
                }

                if (m_dtTable == null || m_dtTable.Rows.Count == 0)
                {
                    return sJsonData;
                }

                List<Dictionary<string, object>> rowDicList = new List<Dictionary<string, object>>();

                // isSubTotal 컬럼이 있는지 확인하면서 필터링
                var filteredRows = m_dtTable.Columns.Contains("isSubTotal")
                                   ? m_dtTable.AsEnumerable().Where(row => Convert.ToInt32(row["isSubTotal"]) < 1)
                                   : m_dtTable.AsEnumerable();

                // Rows are taken in m_dtTable order, not in the grid's current sort order. The
                // grid row handle is found from each row's position in the table.
                foreach (var dataRow in filteredRows)
                {
                    // The row's index in m_dtTable is mapped to the grid's row handle. This lets
                    // the cell display text be read for the same data row, even when the grid is
                    // sorted differently.
                    int rowHandle = gridControl.GetRowHandleByListIndex(m_dtTable.Rows.IndexOf(dataRow)); //gridControl row index
                    Dictionary<string, object> rowDic = new Dictionary<string, object>();

                    // GridControl의 컬럼을 visibleIndex 순서대로 정렬하여 순회
                    foreach (var column in gridControl.Columns.OfType<GridColumn>()
                                                              .Where(col => col.Visible)  // 단일 조건으로 처리
                                                              .OrderBy(col => col.VisibleIndex))
                    {
                        // Keys are field names, added in VisibleIndex order. If two visible
                        // columns shared a field name, the later one would overwrite the earlier
                        // one in the dictionary.
                        if (column.Header != null && column.Visible)
                        {
                            string header = column.Header.ToString();  // UI 헤더
                            string fieldName = column.FieldName;       // 실제 필드명

                            if (m_dtTable.Columns.Contains(fieldName))
                            {
                                // Values are the grid's formatted display text, not the raw data.
                                // Numbers and dates are therefore exported as strings, exactly as
                                // shown on screen.
                                string partialValue = gridControl.GetCellDisplayText(rowHandle, column); // Grid의 셀 값에서 데이터 가져오기
                                rowDic[fieldName] = partialValue;        // Json에 Key = fieldName으로 저장 (화면상 보이는대로 저장됨) 
                            }
                            else
                            {
                                // A visible column with no backing field in m_dtTable still gets
                                // its key, with an empty value, so every row object has the same
                                // keys.
                                rowDic[fieldName]  = "";
                            }
                        }
                    }
                    rowDicList.Add(rowDic);
                }

                if (rowDicList != null && rowDicList.Count > 0)
                {
                    // Serializes the list as an indented JSON array, with one object per exported
                    // row.
                    sJsonData = JsonConvert.SerializeObject(rowDicList, Formatting.Indented);
                }

                return sJsonData;
            }
            catch (Exception ex)
            {
                // Any exception is shown to the user. The value returned is still empty, because
                // sJsonData is only set once serialization has succeeded.
                MessageBox.Show(ex.Message);
                return sJsonData;
            }
            #endregion
        }
        /// <summary>
        /// json File 저장.
        /// </summary>
        /// <param name="sJson"></param>
        private void SaveJsonFile(string sJson)
        {
            var saveFileDialog = new SaveFileDialog();
            // The dialog starts on the desktop and offers only .json files. Cancelling or closing
            // the dialog returns without writing anything.
            saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            saveFileDialog.Title = Properties.Resources.Str04402;//파일이름을 지정하여 저장하기";
            saveFileDialog.DefaultExt = ".json";
            saveFileDialog.Filter = "JSON (*.json)|*.json";

            bool? result = saveFileDialog.ShowDialog();
            if (result == false || result == null)
            {
                return;
            }

            try
            {
                // WriteAllText replaces an existing file of the same name. Any failure shows a
                // fixed message, and the exception details are not displayed.
                File.WriteAllText(saveFileDialog.FileName, sJson);
                MessageBox.Show(Properties.Resources.MSG_SAVE_SUCC); //정상저장됨.
            }
            catch (Exception)
            {
                MessageBox.Show("파일 저장에 실패하였습니다.");
            }

        }

        private void cmbInputTypeShop_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // Persists the shop-data input type and re-queries, skipping the first selection like
            // the other combo handlers.
            m_cfgForm.SetValue("유형별매출현황_쇼핑몰자료검색입력구분", cmbInputTypeShop.SelectedIndex.ToString());

            J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
        }

        private void chkSearchMainBuyer_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("유형별매출현황_주매입처조회", chkSearchMainBuyer.IsChecked.ToString());

            // The saved value is read back, with "True" as the default, and compared with "True".
            // The mIsSearchMainBuyer flag and the cust_buy_name column visibility are both set
            // before the re-query is triggered.
            if (m_cfgForm.GetValue("유형별매출현황_주매입처조회", true.ToString()) == true.ToString())
            {
                mIsSearchMainBuyer = true;
                dataGrid1.Columns["cust_buy_name"].Visible = true;
            }
            else
            {
                mIsSearchMainBuyer = false;
                dataGrid1.Columns["cust_buy_name"].Visible = false;
            }

            J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
        }

        private void btnShopInputTypeHelp_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str10253, GMod.GetApplicationProductName());
        }

        private void btnSearchMainBuyerHelp_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation(Properties.Resources.Str14105, GMod.GetApplicationProductName());
        }
        private void cmbOrderBy1_2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // Persists the second sort order for the by-date view and re-queries.
            m_cfgForm.SetValue("유형별매출현황_일자별2차정렬구분", cmbOrderBy1_2.SelectedIndex.ToString());

            J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
        }

        private void chkReturn_Click(object sender, RoutedEventArgs e)
        {
            // Only saves the option and runs no query, so the change takes effect at the next
            // query.
            m_cfgForm.SetValue("유형별매출현황_일자별전표구분별정렬", chkReturn.IsChecked.ToString());
        }
        #endregion

    }
}
