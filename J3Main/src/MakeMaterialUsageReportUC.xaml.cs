/*
 * Builds a per-material raw-material usage report for production runs and shows it in a grid that
 * can be printed or exported to Excel. The constructor loads the saved form and grid settings,
 * Window_Loaded fills the filter controls and sets up the grid, and the query button or a filter
 * change runs RefreshSheet. RefreshSheet builds SQL from GetSqlSelect plus WHERE, GROUP BY and
 * ORDER BY clauses taken from the filters. It then binds the result and adds subtotal rows per
 * material. dataGrid1_CustomSummary works out the footer totals and leaves the subtotal rows out
 * of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Printing;

using MjLib;
using MjLib.DB;
using MjWpfForms;
using MjWpfControls;
using MjLib.Email;
using System.Data;

namespace J3Main
{
    // <summary>
    /// 품목별 원부자재사용현황
    /// </summary>    
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class MakeMaterialUsageReportUC : MdiChildCommon
    {
        /// <summary>
        /// Result of the last query, bound to dataGrid1; it is disposed and replaced on every
        /// refresh.
        /// </summary>
        private System.Data.DataTable m_dtTable;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Customer search parameters; Window_Loaded sets multi-select, the login office and sale
        /// mode on them.
        /// </summary>
        private CustomersFindWindow.Params m_parm_cust;
        private int m_iMaxCnt;

        public MakeMaterialUsageReportUC()
        {
            InitializeComponent();

            // The grid config is keyed by the form config's ID, so the form config must be loaded
            // first.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_iMaxCnt = 0;

            m_parm_cust = new CustomersFindWindow.Params("");
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //데이터불러올때까지...
            if (LoadedCommon(m_cfgForm) == false)
            {
                // If the common load step fails, the view closes before any control is filled.
                Close();
                return;
            }

            // 그리드이외의 콤보박스 설정
            J3Main.Modules.FillComboBoxUtil.Fill(cmbOffice, J3Main.DbObject.OfficesTable.GetFillComboBoxData(false), J3Main.Modules.FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            // Storehouses are listed for the login office here; cmbOffice_SelectionChanged refills
            // them when the office changes.
            J3Main.Modules.FillComboBoxUtil.Fill(cmbStoreHouses, J3Main.DbObject.StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode), J3Main.Modules.FillComboBoxUtil.TopItemType.ALL, null);

            m_parm_cust.IsAllowMultiSelect = true;
            m_parm_cust.Ocode = GVar.LoginUser.OfficeCode;
            m_parm_cust.BizMode = BizMode.SALE;
            // 25.03.07 검색창 분기처리
            if (Boolean.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true)
            {
                // The first PC setting takes priority. Only when it is off does the second setting
                // choose between the informal and the full product search window. Every choice
                // allows multi-select without the quantity view.
                var parm_product_k = new ProductDalvazoFindWindow.Params("");
                parm_product_k.IsAllowMultiSelect = true;
                parm_product_k.IsMultiQtyView = false;
                fbProduct.Parms = parm_product_k;
            }
            else
            {
                if (Boolean.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
                {
                    var parm_product = new ProductFindWindow.Params("");
                    parm_product.IsAllowMultiSelect = true;
                    parm_product.IsMultiQtyView = false;
                    fbProduct.Parms = parm_product;
                }
                else
                {
                    var parm_product_inform = new ProductInformalFindWindow.Params("");
                    parm_product_inform.IsAllowMultiSelect = true;
                    parm_product_inform.IsMultiQtyView = false;
                    fbProduct.Parms = parm_product_inform;
                }
            }

            //디폴트 날자 : 당월
            dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(1 - dtpDate.SelectedDate1.Day);
            // Moves the range to the whole current month. For example, from the 17th of March, the
            // start moves back 16 days to the 1st. The end goes to the 17th of April and then back
            // 17 days to the 31st of March.
            dtpDate.SelectedDate2 = dtpDate.SelectedDate2.AddMonths(1).AddDays(-dtpDate.SelectedDate2.AddMonths(1).Day);

            // expander여부
            expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1", bool.FalseString));

            // Grid setup runs after the filters are filled so the saved layout in m_cfgGrid is
            // applied at load.
            InitSpread();
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this);
            // Quantity columns use the decimal count set in the database config.
            dataGrid1.SetColumnTypeNumber("unitqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("useqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("realuseqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("baduseqty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid1.SetColumnTypeNumber("makeqty", GVar.ConfigDB.OptQtyDecNum);
            // Custom summaries get no value from the grid itself; dataGrid1_CustomSummary computes
            // them.
            dataGrid1.AddTotalSummary("useqty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Custom); // value
            dataGrid1.AddTotalSummary("realuseqty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Custom); // value
            dataGrid1.AddTotalSummary("baduseqty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Custom); // value
            dataGrid1.AddTotalSummary("makeqty", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Custom); // value


        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            //뷰, 프린트, 엑셀 권한체크
            if (GVar.Auth.CheckAuth(this.GetType().Name, J3Main.DbObject.AuthorityType.VIEW_OR_USE) == false)
            {
                // A user without view-or-use rights is shown nothing, because the check runs once
                // the content is rendered.
                Close();
                return;
            }

            dtpDate.Focus();
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves form settings, such as the expander state, and then the grid layout, so both
            // are restored on the next open.
            ClosingCommon(m_cfgForm);

            dataGrid1.MjSaveLayout();

        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Shortcut keys work only with no modifier held. Setting Handled stops the key
                // from reaching the focused control.
                case Key.F5: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { J3Main.Modules.ControlsUtil.PerformClick(btnQuery); e.Handled = true; } break;
                case Key.F7: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { J3Main.Modules.ControlsUtil.PerformClick(btnPrint); e.Handled = true; } break;
                case Key.F8: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { J3Main.Modules.ControlsUtil.PerformClick(btnExcel); e.Handled = true; } break;
                case Key.Escape: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { J3Main.Modules.ControlsUtil.PerformClick(btnClose); e.Handled = true; } break;

            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the global print permission; without it a message is shown and
            // nothing is printed.
            if (GVar.Auth.GetValue("(GV)PrintYn") == false)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent mjPrintContent = new MjDataGridPrintContent();
            mjPrintContent.Header.Title = this.Title;
            mjPrintContent.Header.LeftText = GVar.LoginUser.OfficeName;
            mjPrintContent.IsLandscape = true;

            dataGrid1.PrintDialog(mjPrintContent, false);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor covers the query, which runs on the UI thread.
            this.Cursor = Cursors.Wait;
            RefreshSheet();
            this.Cursor = Cursors.Arrow;
        }

        private void RefreshSheet()
        {
            // 기본 쿼리 구성
            string strQuery = GetSqlSelect();
            // Each condition starts with " AND" so the first one can be cut off when the WHERE
            // clause is put together.
            string strWhere = String.Empty;
            
            // 날짜 조건
            strWhere += String.Format(" AND m.dealdate BETWEEN '{0}' AND '{1}'", dtpDate.Text1, dtpDate.Text2);
            
            // 사업장 필터
            if (cmbOffice.SelectedIndex > 0)
            {
                // Index 0 is the "all" top item, so a filter is added only for a real office or
                // storehouse.
                strWhere += " AND m.ocode = " + cmbOffice.SelectedValue?.ToString();
            }
            
            // 창고 필터
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                strWhere += " AND m.scode = " + cmbStoreHouses.SelectedValue?.ToString();
            }
            
            // 상품 필터
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                // With no multi-selection, a numeric code above zero filters by exact material
                // code. Otherwise the typed text is matched by name. Code must be numeric when it
                // is not empty.
                if (fbProduct.Code != String.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    strWhere += " AND d.pcode = " + fbProduct.Code;
                }
                else if (fbProduct.Text != String.Empty)
                {
                    // Backslashes and single quotes are doubled so the text stays inside the SQL
                    // string literal. No wildcards are added, so the text matches only as the user
                    // typed it.
                    strWhere += " AND pd.name LIKE '" + fbProduct.Text?.Replace("\\", "\\\\").Replace("'", "''") + "'";
                }
            }
            else
            {
                // The multi-select result is appended right after d.pcode, so it must hold its own
                // operator and value list.
                strWhere += string.Format(" AND d.pcode  {0}", fbProduct.ResultMutiCode);
            }

            // WHERE 절 완성
            if (strWhere != String.Empty) 
                strQuery += " WHERE" + strWhere.Substring(4);

            // 그룹 설정
            strQuery += " GROUP BY d.pcode, m.pcode, m.dealdate, bom.qty, d.price, m.line_code, m.ord_ccode ";
            strQuery += " ORDER BY pd.name, m.dealdate ";

            // 데이터 조회
            if (m_dtTable != null) m_dtTable.Dispose();
            // The date condition is always added, so the WHERE clause is never empty. For example,
            // " AND m.dealdate BETWEEN …" becomes " WHERE m.dealdate BETWEEN …" after the first
            // four characters are dropped.
            m_dtTable = GVar.Db.GetDataTable(strQuery);
            // The key set is emptied each time new data is loaded.
            processedKeys.Clear();
            
            // 그리드에 데이터 설정
            dataGrid1.ItemsSource = m_dtTable;
            
            // 소계 행 추가
            if (m_dtTable.Rows.Count > 0)
            {
                var groupFields = new string[] { "pcode_d" };
                var sumFields = new string[] { "useqty", "realuseqty", "baduseqty", "makeqty" };
                // Subtotal rows are inserted per material code pcode_d and sum the four quantity
                // columns, with dealdate passed as the label column. This is only done when the
                // query returned rows.
                dataGrid1.AddSubTotalRowMutliIndicate(m_dtTable, groupFields, sumFields, J3Main.Properties.Resources.Str04549, "dealdate");
                dataGrid1.View.Focus();
            }
        }

        private string GetSqlSelect()
        {
            var sb = new StringBuilder();
            
            // SELECT 절 구성
            sb.Append("SELECT pd.code1 AS pcode_d, pd.name AS pname_d, pd.norm AS norm_d,");
            // Each material (pd) is joined to the finished product made from it (pm); both come
            // from product_m.
            sb.Append(" pm.code1 AS pcode_m, pm.name AS pname_m, pm.norm AS norm_m,");
            sb.Append(" DATE_FORMAT(m.dealdate, '%Y-%m-%d') AS dealdate, SUM(d.qty) AS useqty, SUM(m.qty) AS makeqty,");
            // Real usage is used quantity minus defective quantity. For example, 100 used with 4
            // bad gives 96.
            sb.Append(" SUM(d.badqty) AS baduseqty, SUM(d.qty) - SUM(d.badqty) AS realuseqty,");
            sb.Append(" d.unitqty, pd.unit AS unit_d, pm.unit AS unit_m,");
            
            // BOM 계산 - 예상사용량, 차이
            sb.Append(" bom.qty * SUM(m.qty) AS bom_expected_qty, SUM(d.qty) AS actual_consumed_qty, SUM(d.qty) - (bom.qty * SUM(m.qty)) AS qty_diff,");
            
            // 단가, 라인, 제조타입
            sb.Append(" d.price AS unit_price, SUM(d.qty * d.price) AS total_cost,");
            sb.Append(" m.line_code, line.name AS line_name,");
            sb.Append(" m.maketype, m.ord_ccode");
            
            // FROM 절
            sb.Append(" FROM makelist_d AS d");
            sb.Append(" INNER JOIN makelist_m AS m ON d.midx = m.midx");
            sb.Append(" LEFT JOIN product_m AS pd ON d.pcode = pd.code");
            sb.Append(" LEFT JOIN product_m AS pm ON m.pcode = pm.code");
            
            // BOM 테이블 조인
            sb.Append(" LEFT JOIN bomlist AS bom ON bom.bomtype = m.bomtype AND bom.pscode = d.pcode AND bom.pcode = m.pcode AND bom.seq = m.bomtype_seq");
            
            // 라인 테이블 조인
            sb.Append(" LEFT JOIN makeline_m AS line ON m.line_code = line.code");
            
            // 고객 테이블 조인
            sb.Append(" LEFT JOIN customers AS c ON m.ord_ccode = c.code");

            // Only SELECT and FROM are returned; RefreshSheet appends the filter, grouping and
            // ordering.
            return sb.ToString();
        }


        private void searchManageBox_Query(object sender, EventArgs e)
        {
            // Raising the Click event runs the same path as pressing the query button.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection with nothing removed, such as the first fill of the list, does not start
            // a query.
            if (e.RemovedItems.Count == 0) return;

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (e.RemovedItems.Count == 0) return;

            // SelectedValue must parse as an integer office code, and the storehouse list resets
            // to its "all" item.
            J3Main.Modules.FillComboBoxUtil.Fill(cmbStoreHouses, J3Main.DbObject.StoreHousesTable.GetFillComboBoxData(int.Parse(cmbOffice.SelectedValue.ToString())), J3Main.Modules.FillComboBoxUtil.TopItemType.ALL, null);
        }

        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
        }

        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            // Both handlers store the expander state that Window_Loaded reads back.
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        private void cmbMftType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || cmbMftType.Items.Count == 0) return;

            if (cmbMftType.SelectedValue != null)
            {
                // When nothing is selected, the stored value is written back as it is, with "-1"
                // if none exists.
                m_cfgForm.SetValue("cmbMftType", cmbMftType.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbMftType", m_cfgForm.GetValue("cmbMftType", "-1"));
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbMkListYn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            //콤보박스를 선택시 Query함
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Emptied on every refresh.
        /// </summary>
        private HashSet<string> processedKeys = new HashSet<string>();
        private void dataGrid1_CustomSummary(object sender, DevExpress.Data.CustomSummaryEventArgs e)
        {
            // Only footer totals are computed here; group summaries are left as they are.
            if (!e.IsTotalSummary)
                return;

            var totalSummary = e.Item as DevExpress.Xpf.Grid.GridSummaryItem;
            if (e.SummaryProcess == DevExpress.Data.CustomSummaryProcess.Start)
            {
                // The total starts at 0.0 so the Calculate step can always add to a double.
                e.TotalValue = 0.0;
            }
            else if (e.SummaryProcess == DevExpress.Data.CustomSummaryProcess.Calculate)
            {
                var row = e.Row as DataRowView;
                if (row == null) return;

                // 소계 행은 제외
                if (row["dealdate"].ToString() == "[소계]") return;

                // 다른 값들 계산
                double value = e.FieldValue == null ? 0.0 : (double)e.FieldValue;

                // makeqty와 useqty는 특별 처리
                if (totalSummary.FieldName == "makeqty")
                {
                    // makeqty and useqty are read from the row, and DBNull counts as zero. For
                    // example, rows holding 10, DBNull and 5 total 15.
                    value = (row["makeqty"] == DBNull.Value) ? 0.0 : (double)row["makeqty"];
                }
                else if (totalSummary.FieldName == "useqty")
                {
                    value = (row["useqty"] == DBNull.Value) ? 0.0 : (double)row["useqty"];
                }

                // 합계 계산
                e.TotalValue = Convert.ToDouble(e.TotalValue) + value;
            }
        }
    }
}
