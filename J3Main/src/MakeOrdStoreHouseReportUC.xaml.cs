/*
 * Shows the production-order detail lines for one BOM mode, grouped by storehouse and then by
 * order date. The constructor picks a per-mode config, title and background. Window_Loaded fills
 * the filter controls and styles the grid, and ContentRendered checks authority and runs the first
 * query. Every refresh, whether from the query button, F5, a filter change or a find box, raises
 * btnQuery's Click. That handler builds a WHERE clause from the filters and reloads m_dtTable.
 * Closing saves the form and grid layouts.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Data;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class MakeOrdStoreHouseReportUC : MdiChildCommon
    {
        /// <summary>
        /// Holds the current query result, which is bound to dataGrid1; each query disposes the
        /// previous table and replaces it.
        /// </summary>
        private DataTable m_dtTable = null;

        /// <summary>
        /// The form config is keyed by class name plus mode, so each mode keeps its own settings;
        /// the grid config is derived from the form config's ID.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// The mode chooses the title, the background, the authority key and the makemode filter
        /// value used in every query.
        /// </summary>
        BomMode m_BomMode;
        BomType m_BomType;

        /// <summary>
        /// Created empty here, configured in Window_Loaded and only then handed to fbCustomers.
        /// </summary>
        private CustomersFindWindow.Params m_parm_cust;

        public MakeOrdStoreHouseReportUC(BomMode _bomMode)
        {
            InitializeComponent();

            // For example, mode YEO gives the key "MakeOrdStoreHouseReportUCYEO". This call must
            // come before the grid config, which needs m_cfgForm's ID.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + _bomMode.ToString(), 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_BomMode = _bomMode;
            m_BomType = BomType.BOM;

            if (m_BomMode == BomMode.YEO)
            {
                this.Title = "창고별 작업지시 내역(역생산)";
                this.Name = BomMode.YEO.ToString();
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
            }
            else
            {
                this.Title = "창고별 작업지시 내역(정생산)";
                this.Name = BomMode.JEONG.ToString();
                ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);
            }

            // Only a placeholder until Window_Loaded sets multi-select and the business mode.
            m_parm_cust = new CustomersFindWindow.Params("");
        }

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            //--------------------------------------------------------------------------------
            // 기본 초기화
            //--------------------------------------------------------------------------------
            if (LoadedCommon(m_cfgForm) == false)
            {
                // When the common load step fails, the window closes before any filter or grid
                // setup runs.
                this.Close();
                return;
            }

            //--------------------------------------------------------------------------------
            // 컨트롤 초기화
            //--------------------------------------------------------------------------------
            //기간
            dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(1 - (dtpDate.SelectedDate1.Day));     // 매월 1일로 표시
            // Moves the end date to the last day of its month. For example, 15 Mar plus one month
            // is 15 Apr, and subtracting 15 days gives 31 Mar.
            dtpDate.SelectedDate2 = (dtpDate.SelectedDate2.AddMonths(1)).AddDays(-(dtpDate.SelectedDate2.AddMonths(1).Day));

            // 회계명
            if (GVar.ConfigDB.AddonOfficesDirector == true)
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            else
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            
            // 창고
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(-1), FillComboBoxUtil.TopItemType.ALL);

            // 판매처(매출처) / 복수형
            m_parm_cust.IsAllowMultiSelect = true;
            m_parm_cust.Ocode = -1;
            m_parm_cust.BizMode = BizMode.SALE;
            // Multi-select lets fbCustomers return ResultMutiCode, which the query appends in
            // place of a single code.
            fbCustomers.Parms = m_parm_cust;


            // 제품
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")) == true)
            {
                // The first PC flag takes precedence over the second; all three product find
                // windows get multi-select without quantity view. bool.Parse accepts only
                // true/false text, in any case.
                ProductDalvazoFindWindow.Params paramsSProduct = new ProductDalvazoFindWindow.Params("");
                paramsSProduct.IsAllowMultiSelect = true;
                paramsSProduct.IsMultiQtyView = false;
                fbProduct.Parms = paramsSProduct;
            }
            else
            {
                if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")) == false)
                {
                    ProductFindWindow.Params paramsSProduct = new ProductFindWindow.Params("");
                    paramsSProduct.IsAllowMultiSelect = true;
                    paramsSProduct.IsMultiQtyView = false;
                    fbProduct.Parms = paramsSProduct;
                }

                else
                {
                    ProductInformalFindWindow.Params paramsSProduct = new ProductInformalFindWindow.Params("");
                    paramsSProduct.IsAllowMultiSelect = true;
                    paramsSProduct.IsMultiQtyView = false;
                    fbProduct.Parms = paramsSProduct;
                }
            }

            // 검색 제한
            searchLimitBox.Setting(m_cfgForm);

            // 스프레드 초기화
            InitSpread();


        }

        /// <summary>
        /// Formats qty with the configured decimal count and sums it per group and in the footer.
        /// Because the query groups by storehouse and date, the group sums give quantity per
        /// storehouse and per date.
        /// </summary>
        private void InitSpread()
        {
            /*
             파라미터 1 : 사용자 그리드 정보
             파라미터 2 : WPF 컨트롤
             파라미터 3 : 스타일 지정
             파라미터 4 : 통계항목 보여주기(CustomSummaryType.TotalCount)
             파라미터 5 : 상태창 보여주기
             파라미터 6 : 상태창에 표시할 문장
             파라미터 7 : 상태창에 데이터 Count 문장을 보여줄지 여부
             파라미터 8 : 상태창에 선택된 Row Count 를 보여줄지 여부
            */
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.COUNT);

            // 표시형식
            dataGrid1.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum, false);

            // 그룹요약
            dataGrid1.AddGroupSummary("qty", GVar.ConfigDB.OptQtyDecNum, false, SummaryItemType.Sum);

            // 하단요약
            dataGrid1.AddTotalSummary("qty", GVar.ConfigDB.OptQtyDecNum, SummaryItemType.Sum);
        }

        /// <summary>
        /// Authority is checked after rendering; on failure the window closes before any query
        /// runs.
        /// </summary>
        private void Window_ContentRendered(object sender, System.EventArgs e)
        {
            // 권한 체크
            if (GVar.Auth.CheckAuth(this.GetType().Name, m_BomMode.ToString(),
                AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                Close();
                return;
            }

            dtpDate.Focus();
            // Raising Click sends the first load through btnQuery_Click, the same path a user
            // click takes.
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            // Saves the form settings and the grid layout so the next opening in this mode
            // restores them.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F5:
                    // Each shortcut acts only with no modifier keys, and marking the event handled
                    // keeps the key from reaching focused controls.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        //#####################################################################################
        //  1. 각 버튼 클릭
        //#####################################################################################

        private void btnPrint_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Printing needs the print permission; without it the user gets a message and nothing
            // prints.
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }
            // 출력
            MjDataGridPrintContent content = new MjDataGridPrintContent();
            // The print header reuses the window title, so it shows which mode the report covers.
            content.Header.Title = this.Title;
            dataGrid1.PrintDialog(content);
        }
        private void btnExcel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false, "");
        }
        private void btnClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        //#####################################################################################
        //  2. 기타 각종 이벤트 처리
        //#####################################################################################
        private void btnQuery_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // 대기모드로 커서 변경
            this.Cursor = System.Windows.Input.Cursors.Wait;

            //==================================================================================
            // SQL 쿼리
            //==================================================================================
            string query = GetSqlSelect();
            // Every clause starts with " AND", and the code below strips the first four characters
            // before adding WHERE. Since the makemode clause is always added, the condition is
            // never empty. For example, " AND m.makemode = 1" becomes "WHERE m.makemode = 1".
            string condition = String.Empty;
            // The enum's integer value is compared with makemode; the date range that follows uses
            // the picker's text values with BETWEEN, so both ends are included.
            condition += String.Format(" AND m.makemode = {0}", (int)m_BomMode);

            // 조회기간
            condition += String.Format(" AND m.dealdate between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);

            // 회계명
            if (cmbOffice.SelectedIndex > 0)
                condition += String.Format(" AND m.ocode = {0}", cmbOffice.SelectedValue.ToString());

            // 거래처
            if ((fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null))
            {
                // The single code is used only when there is no multi-select result.
                // ResultMutiCode is appended right after the column name, so it must already carry
                // its own operator and operands.
                if ((fbCustomers.Code.Equals(String.Empty) == false) && (fbCustomers.Code != null))
                    condition += String.Format(" AND c.code = {0}", fbCustomers.Code);
            }

            else
            {
                condition += String.Format(" AND c.code {0}", fbCustomers.ResultMutiCode);
            }

            // 제품
            if ((fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null))
            {
                // A positive code filters by product code; otherwise typed text is matched with
                // LIKE after doubling quotes, so it matches exactly unless the user types
                // wildcards. The code must be numeric text for int.Parse.
                if ((fbProduct.Code != String.Empty) && (int.Parse(fbProduct.Code) > 0))
                    condition += " AND d.pcode = " + fbProduct.Code;
                else if (fbProduct.Text != String.Empty)
                    condition += " AND d.pname LIKE '" + fbProduct.Text.Replace("'", "''") + "'";
            }
            else
            {
                condition += String.Format(" AND d.pcode {0}", fbProduct.ResultMutiCode);
            }
            

            // 창고
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                // Index 0 is the ALL item added by FillComboBoxUtil, so only a real storehouse
                // choice adds a filter; the office combo follows the same rule.
                condition += String.Format(" AND d.scode = {0}", cmbStoreHouses.SelectedValue.ToString());
            }
            

            // 조건절이 넘어왔다면, 이것을 추가한다.
            if (condition != String.Empty)
                query = query + " WHERE" + condition.Substring(4);
            // Sorting by storehouse code and then date matches the grid grouping applied after
            // loading.
            query += " ORDER BY s.code, m.dealdate";

            // 보여줄 건수를 제한한다 : 
            if (searchLimitBox.IsChecked == true)
                query = GVar.Db.MakeSqlLimit(query, searchLimitBox.GetIntValue());

            //==================================================================================
            // 데이터 조회
            //==================================================================================
            if (m_dtTable != null)
                m_dtTable.Dispose();
            // The key set on midx and seq expects one row per order detail line.
            m_dtTable = GVar.Db.GetDataTable(query);

            // 키지정
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "midx", "seq" });

            // 항목 그룹으로 묶기
            dataGrid1.ItemsSource = m_dtTable;
            // Grouping is cleared first and set again only when there are rows, so an empty result
            // shows an ungrouped grid and a floating message.
            dataGrid1.ClearGrouping();

            if (m_dtTable.Rows.Count > 0)
            {
                // Storehouse name is the outer group and deal date the inner group, which matches
                // the ORDER BY.
                dataGrid1.Columns["sname"].GroupIndex = 0;
                dataGrid1.Columns["dealdate"].GroupIndex = 1;

                // 모든 그룹 펼치기
                dataGrid1.ExpandAllGroups();
                
            }

            // 데이터가 없다면..   
            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }
            // 대기모드 해제
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }


        /// <summary>
        /// Returns only the SELECT, FROM and JOIN parts; the aliases m, d, s, p and c are the ones
        /// the conditions in btnQuery_Click refer to. Inner joins drop detail lines without a
        /// matching storehouse, product or customer.
        /// </summary>
        private string GetSqlSelect()
        {
            string s_ret;
            s_ret = string.Empty;

            //==================================================================================
            // SELECT 문
            //==================================================================================
            s_ret = " SELECT " +
                    " m.midx, d.seq, s.name AS sname," +
                    " m.dealdate, c.comp_name, c.comp_alias," +
                    " p.name AS pname, p.norm AS pnorm, d.qty" +
                    " FROM makeord_m AS m" +
                    " INNER JOIN makeord_d AS d ON m.midx = d.midx" +
                    " INNER JOIN storehouses AS s ON d.scode = s.code" +
                    " INNER JOIN product_m AS p ON d.pcode = p.code" +
                    " INNER JOIN customers AS c ON m.ccode = c.code";

            return s_ret;
        }

        private void searchManageBox_Query(object sender, System.EventArgs e)
        {
            // Reruns the query through the same Click path as the query button.
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }
        
        //--------------------------------------------------------------
        // 하단 옵션에 따른 보여주기 리프레시
        //--------------------------------------------------------------
        private void cmbHideData_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means the first selection made while the combo was being
            // filled, so filling it does not start a query.
            if (e.RemovedItems.Count == 0) return;
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void cmbOfficeCategory_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }


        //####################################################################################
        //  Input 컨트롤
        //####################################################################################
        
        // 거래처 바로찾기
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            // Reruns the query after every find, whether or not it succeeded, so the grid always
            // reflects the current customer filter.
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // As with customers, any product find result, including a cleared one, refreshes the
            // report.
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the first selection set while filling; any later storehouse change reloads the
            // grid with the new filter.
            if (e.RemovedItems.Count == 0) return;
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }
    }
}
