/*
 * The screen lists production lots (makelist_m rows) that still hold a positive remaining quantity
 * in one warehouse, with one tab per warehouse, and moves a chosen quantity of each selected lot
 * into another warehouse. On load it resolves the warehouse codes for the login office and
 * registers each one found as a destination candidate. A query or a tab switch runs RefreshSheet,
 * which passes the active tab's grid, table field and warehouse code to RefreshSheet_Lot. The SQL
 * computes remain_qty from stock_move rows linked by ref_makemidx, and the code adds an editable
 * move_qty column. The move button validates the selection, asks for a destination, inserts one
 * stock_move row per valid lot, collects failures in m_dtTable_Err and then queries again.
 */
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Input;

namespace J3Main
{
    // 재고이동 관리
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class BritetiaStockMoveManageUC : MdiChildCommon
    {
        /// <summary>
        /// Warehouse codes for each tab, resolved in Window_Loaded; -1 means the office has no such
        /// warehouse, so GetSQL_Lot returns an empty result, AddDestWarehouse skips it and
        /// DoStockMove_Lot refuses it as a source.
        /// </summary>
        int m_iScode_Make = -1;
        int m_iScode_Outsource = -1;
        int m_iScode_Cutting = -1;
        int m_iScode_Pack = -1;
        int m_iScode_AutoPack = -1; // 자동포장 창고코드
        int m_iScode_HQ = -1;       // 본사창고 창고코드
        int m_iScode_Waiting = -1;  // 출하대기 창고코드
        int m_iScode_Defect = -1;   // 불량 창고코드
        int m_iScode_Discard = -1;  // 폐기 창고코드

        /// <summary>
        /// Destination candidates as (code, display name) pairs, in the order Window_Loaded adds
        /// them; the whole list is handed to the destination dialog.
        /// </summary>
        List<KeyValuePair<int, string>> m_destWarehouses = new List<KeyValuePair<int, string>>();

        /// <summary>
        /// Table currently bound to each tab's grid; it stays null until that tab is first queried,
        /// which DoStockMove_Lot reports as no data, and each refresh disposes and replaces it.
        /// </summary>
        DataTable m_dtTable_Production = null;
        DataTable m_dtTable_Outsource = null;
        DataTable m_dtTable_Cutting = null;
        DataTable m_dtTable_Pack = null;
        DataTable m_dtTable_AutoPack = null;
        DataTable m_dtTable_HQ = null;
        DataTable m_dtTable_Waiting = null;
        DataTable m_dtTable_Defect = null;
        DataTable m_dtTable_Discard = null;
        /// <summary>
        /// Failure rows from the last move run, shown in the error dialog; SetErrDataTable fills
        /// its midx and msg columns.
        /// </summary>
        DataTable m_dtTable_Err = null;

        /// <summary>
        /// Per-user form settings (saved combo value, window state) and grid settings shared by all
        /// nine grids.
        /// </summary>
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;

        public BritetiaStockMoveManageUC()
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            // The grid config is keyed by the form config's ID, so the form config must be loaded
            // first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // Copy gives this screen its own table with the error layout, so Clear and row adds
            // here act only on that copy.
            m_dtTable_Err = ModShopLinker.GetSLErrEmptyTable().Copy();
        }

        #region 차수별제품별 - 공통 이벤트

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the form closes before any warehouse lookup runs.
            if (!LoadedCommon(m_cfgForm)) { this.Close(); return; }

            // Widens the picked range to whole months: a start on day 17 moves back 16 days to day
            // 1; an end on day 20 becomes day 20 of the next month minus 20 days, which is the
            // last day of the end month.
            dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(1 - dtpDate.SelectedDate1.Day);
            dtpDate.SelectedDate2 = dtpDate.SelectedDate2.AddMonths(1).AddDays(-dtpDate.SelectedDate2.AddMonths(1).Day);

            // Three codes come from the StoreHousesTable helpers and the rest by name lookup; all
            // must be set before the AddDestWarehouse calls below read them.
            m_iScode_Make = StoreHousesTable.GetProdMakeStoreCode(GVar.Db, GVar.LoginUser.OfficeCode);
            m_iScode_Cutting = StoreHousesTable.GetCuttingStoreCode(GVar.Db, GVar.LoginUser.OfficeCode);
            m_iScode_Pack = StoreHousesTable.GetPackStoreCode(GVar.Db, GVar.LoginUser.OfficeCode);
            m_iScode_Outsource = GetStoreCodeByName("외주");
            m_iScode_AutoPack = GetStoreCodeByName("자동포장");
            m_iScode_HQ = GetStoreCodeByName("본사창고");
            m_iScode_Waiting = GetStoreCodeByName("출하대기");
            m_iScode_Defect = GetStoreCodeByName("불량");
            m_iScode_Discard = GetStoreCodeByName("폐기");

            // Add order sets the order shown in the destination dialog; warehouses with code -1
            // are left out.
            AddDestWarehouse(m_iScode_Make, "생산");
            AddDestWarehouse(m_iScode_Outsource, "외주");
            AddDestWarehouse(m_iScode_Cutting, "자동컷팅");
            AddDestWarehouse(m_iScode_Pack, "포장");
            AddDestWarehouse(m_iScode_AutoPack, "자동포장");
            AddDestWarehouse(m_iScode_HQ, "본사창고");
            AddDestWarehouse(m_iScode_Waiting, "출하대기");
            AddDestWarehouse(m_iScode_Defect, "불량");
            AddDestWarehouse(m_iScode_Discard, "폐기");

            // 제품군 드롭다운
            FillComboBoxUtil.Fill(cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue(cmbProductCategory.Name, "-1"));

            InitSpread();
        }

        // 창고 후보 등록 (창고코드 미존재 시 생략)
        void AddDestWarehouse(int _iScode, string _sName)
        {
            // Missing warehouses (-1) never become destinations.
            if (_iScode == -1) return;
            m_destWarehouses.Add(new KeyValuePair<int, string>(_iScode, _sName));
        }

        // 창고명으로 창고코드 조회. 미존재 시 -1 반환.
        int GetStoreCodeByName(string _sName)
        {
            // Only warehouses linked to the login office through office_x_storehouse match; an
            // empty scalar result means no match, and the method then returns -1.
            string sSQL = "SELECT a.code FROM storehouses AS a INNER JOIN office_x_storehouse AS b ON a.code = b.scode WHERE b.ocode = " + GVar.LoginUser.OfficeCode.ToString() + " AND a.name = '" + EscapeSql(_sName) + "'";
            string sCodeAuth = GVar.Db.ExecuteScalar(sSQL, false);
            if (sCodeAuth != string.Empty)
                return int.Parse(sCodeAuth);
            else
                return -1;
        }

        // SQL 문자열 리터럴용 이스케이프
        static string EscapeSql(string _sValue)
        {
            // Null or empty input is returned unchanged.
            if (string.IsNullOrEmpty(_sValue)) return _sValue;
            // Backslashes are doubled and single quotes doubled, so a value such as O'Neil becomes
            // O''Neil inside the quoted SQL literal.
            return _sValue.Replace("\\", "\\\\").Replace("'", "''");
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Without view/use authority the form closes as soon as it is rendered.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE)) { this.Close(); return; }
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Every grid's layout is saved, including tabs that were never queried.
            ClosingCommon(m_cfgForm);

            // 설정 저장
            dataGrid_Production.MjSaveLayout();
            dataGrid_Outsource.MjSaveLayout();
            dataGrid_Cutting.MjSaveLayout();
            dataGrid_Pack.MjSaveLayout();
            dataGrid_AutoPack.MjSaveLayout();
            dataGrid_HQ.MjSaveLayout();
            dataGrid_Waiting.MjSaveLayout();
            dataGrid_Defect.MjSaveLayout();
            dataGrid_Discard.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F5, F7, F8 and Esc press the query, print, Excel and close buttons only when no
            // modifier is held; marking the event handled stops the key going on to the focused
            // control.
            switch (e.Key)
            {
                case Key.F5:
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

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        // 인쇄
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Prints the active tab's grid in landscape, with the office name and the date range
            // in the header; nothing happens when no tab maps to a grid.
            MjDataGrid grid0 = GetCurrentGrid();
            if (grid0 == null) return;
            MjDataGridPrintContent _dataGridPrintAssist = new MjDataGridPrintContent();
            _dataGridPrintAssist.Header.Title = Title;
            _dataGridPrintAssist.Header.LeftText = GVar.LoginUser.OfficeName;
            _dataGridPrintAssist.Header.CenterText = dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString();
            _dataGridPrintAssist.IsLandscape = true;

            grid0.PrintDialog(_dataGridPrintAssist, false);
        }

        // 엑셀
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            MjDataGrid grid0 = GetCurrentGrid();
            // Exports only the active tab's grid.
            if (grid0 == null) return;
            GMod.ExportToExcel(grid0);
        }

        // 현재 활성 탭의 그리드 반환
        MjDataGrid GetCurrentGrid()
        {
            // Tab-to-grid mapping; RefreshSheet and btnStockMove_Click keep the same tab list, so
            // a new tab needs an entry in all three.
            if (tabControl.SelectedItem == tabProduction) return dataGrid_Production;
            if (tabControl.SelectedItem == tabOutsource) return dataGrid_Outsource;
            if (tabControl.SelectedItem == tabCutting) return dataGrid_Cutting;
            if (tabControl.SelectedItem == tabPack) return dataGrid_Pack;
            if (tabControl.SelectedItem == tabAutoPack) return dataGrid_AutoPack;
            if (tabControl.SelectedItem == tabHQ) return dataGrid_HQ;
            if (tabControl.SelectedItem == tabWaiting) return dataGrid_Waiting;
            if (tabControl.SelectedItem == tabDefect) return dataGrid_Defect;
            if (tabControl.SelectedItem == tabDiscard) return dataGrid_Discard;
            return null;
        }

        // 검색
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Wait cursor while the active tab is queried.
            this.Cursor = System.Windows.Input.Cursors.Wait;
            RefreshSheet();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        //그리드 스타일 세팅
        private void InitSpread()
        {
            // All grids share one grid config object.
            dataGrid_Production.SetMjStyle(m_cfgGrid, this);
            dataGrid_Outsource.SetMjStyle(m_cfgGrid, this);
            dataGrid_Cutting.SetMjStyle(m_cfgGrid, this);
            dataGrid_Pack.SetMjStyle(m_cfgGrid, this);
            dataGrid_AutoPack.SetMjStyle(m_cfgGrid, this);
            dataGrid_HQ.SetMjStyle(m_cfgGrid, this);
            dataGrid_Waiting.SetMjStyle(m_cfgGrid, this);
            dataGrid_Defect.SetMjStyle(m_cfgGrid, this);
            dataGrid_Discard.SetMjStyle(m_cfgGrid, this);

            // 재고수량은 정수 표시, 합계 표기
            SetQtyColumns(dataGrid_Production);
            SetQtyColumns(dataGrid_Outsource);
            SetQtyColumns(dataGrid_Cutting);
            SetQtyColumns(dataGrid_Pack);
            SetQtyColumns(dataGrid_AutoPack);
            SetQtyColumns(dataGrid_HQ);
            SetQtyColumns(dataGrid_Waiting);
            SetQtyColumns(dataGrid_Defect);
            SetQtyColumns(dataGrid_Discard);
        }

        // 수량 계열 컬럼 숫자 서식 + 합계요약 공통 처리
        void SetQtyColumns(MjDataGrid _grid)
        {
            // Column names must match the SQL aliases total_qty and remain_qty and the move_qty
            // column added by AddMoveQtyColumn; cells show no decimals.
            _grid.SetColumnTypeNumber("total_qty", 0);
            _grid.SetColumnTypeNumber("remain_qty", 0);
            _grid.SetColumnTypeNumber("move_qty", 0);

            // Footer totals use the configured quantity decimal count.
            _grid.AddTotalSummary("total_qty", GVar.ConfigDB.OptQtyDecNum);
            _grid.AddTotalSummary("remain_qty", GVar.ConfigDB.OptQtyDecNum);
            _grid.AddTotalSummary("move_qty", GVar.ConfigDB.OptQtyDecNum);
        }

        private void tabControl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // No removed item means this is the first selection, so no query runs then; after that
            // each tab switch re-queries only the newly active tab.
            if (e.RemovedItems.Count == 0) return;

            this.Cursor = System.Windows.Input.Cursors.Wait;
            RefreshSheet();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // Only a successful product find triggers a query, raised as a Click so it takes the
            // same path as the button.
            if (succ == false) return;
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        #endregion

        #region 조회 조건: 차수 작업 완료 수량(생산명 기준)
        void RefreshSheet()
        {
            // Only the active tab is queried; only the production tab passes true, so only there
            // does the lot's made quantity count as stock.
            if (tabControl.SelectedItem == tabProduction)
            {
                m_dtTable_Production = RefreshSheet_Lot(dataGrid_Production, m_dtTable_Production, m_iScode_Make, true);                
            }
            else if (tabControl.SelectedItem == tabOutsource)
            {
                m_dtTable_Outsource = RefreshSheet_Lot(dataGrid_Outsource, m_dtTable_Outsource, m_iScode_Outsource, false);                
            }
            else if (tabControl.SelectedItem == tabCutting)
            {
                m_dtTable_Cutting = RefreshSheet_Lot(dataGrid_Cutting, m_dtTable_Cutting, m_iScode_Cutting, false);                
            }
            else if (tabControl.SelectedItem == tabPack)
            {
                m_dtTable_Pack = RefreshSheet_Lot(dataGrid_Pack, m_dtTable_Pack, m_iScode_Pack, false);                
            }
            else if (tabControl.SelectedItem == tabAutoPack)
            {
                m_dtTable_AutoPack = RefreshSheet_Lot(dataGrid_AutoPack, m_dtTable_AutoPack, m_iScode_AutoPack, false);
            }
            else if (tabControl.SelectedItem == tabHQ)
            {
                m_dtTable_HQ = RefreshSheet_Lot(dataGrid_HQ, m_dtTable_HQ, m_iScode_HQ, false);
            }
            else if (tabControl.SelectedItem == tabWaiting)
            {
                m_dtTable_Waiting = RefreshSheet_Lot(dataGrid_Waiting, m_dtTable_Waiting, m_iScode_Waiting, false);
            }
            else if (tabControl.SelectedItem == tabDefect)
            {
                m_dtTable_Defect = RefreshSheet_Lot(dataGrid_Defect, m_dtTable_Defect, m_iScode_Defect, false);
            }
            else if (tabControl.SelectedItem == tabDiscard)
            {
                m_dtTable_Discard = RefreshSheet_Lot(dataGrid_Discard, m_dtTable_Discard, m_iScode_Discard, false);
            }
        }

        // 차수별 목록 조회
        DataTable RefreshSheet_Lot(MjDataGrid _grid, DataTable _dtOld, int _iScode, bool _bIsProductionScode)
        {
            // The grid is detached before the old table is disposed, so it never holds a disposed
            // source.
            _grid.ItemsSource = null;

            if (_dtOld != null) _dtOld.Dispose();
            DataTable dtTableOut = GVar.Db.GetDataTable(GetSQL_Lot(_iScode, _bIsProductionScode), true);

            AddMoveQtyColumn(dtTableOut);

            _grid.ItemsSource = dtTableOut;

            // A zero-row result shows a notice, and a non-empty one moves focus to the grid; a
            // null table shows neither.
            if (dtTableOut != null && dtTableOut.Rows.Count == 0) FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            else if (dtTableOut != null && dtTableOut.Rows.Count > 0) _grid.View.Focus();

            return dtTableOut;
        }

        string GetSQL_Lot(int _iScode, bool _bIsProductionScode)
        {
            // For a missing warehouse the statement returns no rows, so the tab shows an empty
            // grid and the zero-rows notice.
            if (_iScode == -1) return "SELECT 1 WHERE 1=0";

            // 생산 창고는 작업수량을 기초 재고로 포함
            string sBaseQty = _bIsProductionScode ? "m.qty" : "0";
            string sSQL = string.Empty;

            sSQL = "SELECT m.midx AS ref_makemidx, m.dealdate, m.pcode, m.qty AS total_qty, m.remarks,";
            sSQL += " p.code1 AS pcode1, p.name AS pname, p.norm AS pnorm,";
            // Lot label built as order number, "_L" and order sequence, e.g. order "A" with
            // sequence 3 gives "A_L3"; it is also written to stock_move remarks.
            sSQL += " CONCAT(po.order_no, '_L', po.orderseq) AS order_lot,";
            // remain_qty = base + moves into this warehouse − moves out of it, summed over
            // stock_move rows for this lot: a lot of 100 with 60 moved from production to packing
            // leaves 40 in production, and 60 − 25 = 35 in packing after 25 leave packing.
            sSQL += " (" + sBaseQty + " + IFNULL((SELECT SUM(qty) FROM stock_move sm WHERE sm.ref_makemidx = m.midx AND sm.scode_i = " + _iScode.ToString() + "), 0) - IFNULL((SELECT SUM(qty) FROM stock_move sm WHERE sm.ref_makemidx = m.midx AND sm.scode_o = " + _iScode.ToString() + "), 0)) AS remain_qty";
            sSQL += " FROM makelist_m AS m";
            sSQL += " INNER JOIN product_m AS p  ON m.pcode = p.code";
            sSQL += " INNER JOIN prod_order AS po ON po.midx = m.makeord_midx";
            sSQL += " WHERE m.ocode = " + GVar.LoginUser.OfficeCode.ToString();

            // 작업일자 조건
            sSQL += " AND m.dealdate BETWEEN '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";

            // Product and category filters go into the WHERE clause before HAVING.
            AppendProductFilter(ref sSQL, "p", "m");

            // HAVING filters on the computed alias, so a lot drops out of a tab once its remaining
            // quantity there reaches 0.
            sSQL += " HAVING remain_qty > 0";
            // Newest work date first, with later lots first within a day.
            sSQL += " ORDER BY m.dealdate DESC, m.midx DESC";

            return sSQL;
        }

        // 제품코드/명, 제품군(중분류) 조건
        void AppendProductFilter(ref string sSQL, string pAlias, string mainAlias)
        {
            // A positive product code filters by exact code and takes precedence; otherwise any
            // typed text filters by partial product name.
            if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                sSQL += " AND " + mainAlias + ".pcode = " + fbProduct.Code;
            else if (fbProduct.Text != string.Empty)
                sSQL += " AND " + pAlias + ".name LIKE '%" + EscapeSql(fbProduct.Text) + "%'";

            // A category matches by code2 prefix, so choosing a parent code also brings in every
            // sub-category whose code2 starts with it; "-1" (ALL) and empty add no filter.
            if (cmbProductCategory.SelectedValue != null)
            {
                string sCode = cmbProductCategory.SelectedValue.ToString();
                if (sCode != "-1" && sCode != string.Empty)
                {
                    sSQL += " AND " + pAlias + ".prod_cate_code IN (SELECT code FROM product_category WHERE code2 LIKE '" + EscapeSql(sCode) + "%')";
                }
            }
        }

        // 이동수량 컬럼 추가 (이동수량 초기값 = 잔량 전액)
        void AddMoveQtyColumn(DataTable _dt)
        {
            // Nothing is added to a null table or to one that already has the column.
            if (_dt == null) return;
            if (_dt.Columns.Contains("move_qty")) return;

            DataColumn newColumn = new DataColumn("move_qty", typeof(int));
            _dt.Columns.Add(newColumn);

            foreach (DataRow nRow in _dt.Rows)
            {
                // Each lot starts out set to move its whole remaining quantity, so a user can move
                // a full lot without editing.
                nRow["move_qty"] = GMod.ConvertToInt(nRow["remain_qty"]);
            }
        }
        #endregion

        #region 재고이동 처리
        //재고 이동 처리
        private void btnStockMove_Click(object sender, RoutedEventArgs e)
        {
            // Without input authority the button does nothing and shows no message.
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT) == false) return;

            // Each tab passes its grid, view, current table, source warehouse code and the name
            // used in its messages.
            if (tabControl.SelectedItem == tabProduction) DoStockMove_Lot(dataGrid_Production, dataview_Production, m_dtTable_Production, m_iScode_Make, "생산");
            else if (tabControl.SelectedItem == tabOutsource) DoStockMove_Lot(dataGrid_Outsource, dataview_Outsource, m_dtTable_Outsource, m_iScode_Outsource, "외주");
            else if (tabControl.SelectedItem == tabCutting) DoStockMove_Lot(dataGrid_Cutting, dataview_Cutting, m_dtTable_Cutting, m_iScode_Cutting, "자동컷팅");
            else if (tabControl.SelectedItem == tabPack) DoStockMove_Lot(dataGrid_Pack, dataview_Pack, m_dtTable_Pack, m_iScode_Pack, "포장");
            else if (tabControl.SelectedItem == tabAutoPack) DoStockMove_Lot(dataGrid_AutoPack, dataview_AutoPack, m_dtTable_AutoPack, m_iScode_AutoPack, "자동포장");
            else if (tabControl.SelectedItem == tabHQ) DoStockMove_Lot(dataGrid_HQ, dataview_HQ, m_dtTable_HQ, m_iScode_HQ, "본사창고");
            else if (tabControl.SelectedItem == tabWaiting) DoStockMove_Lot(dataGrid_Waiting, dataview_Waiting, m_dtTable_Waiting, m_iScode_Waiting, "출하대기");
            else if (tabControl.SelectedItem == tabDefect) DoStockMove_Lot(dataGrid_Defect, dataview_Defect, m_dtTable_Defect, m_iScode_Defect, "불량");
            else if (tabControl.SelectedItem == tabDiscard) DoStockMove_Lot(dataGrid_Discard, dataview_Discard, m_dtTable_Discard, m_iScode_Discard, "폐기");
        }

        // 재고이동(목적지 창고 선택 다이얼로그 연동)
        void DoStockMove_Lot(MjDataGrid _grid, TableView _view, DataTable _dt, int _iScode_Out, string _sTabName)
        {
            #region 기본 유효성 확인
            // Checks run in order: queried data, source warehouse, destination list, then
            // selection; each failure shows a message and stops.
            if (_dt == null || _dt.Rows.Count == 0)
            {
                MessageBox.Show("조회된 자료가 없습니다.", "확인");
                return;
            }

            if (_iScode_Out == -1)
            {
                MessageBox.Show(_sTabName + " 창고가 설정되지 않았습니다.\n창고 관리에서 설정하여 주십시오.", "확인");
                return;
            }

            if (m_destWarehouses.Count == 0)
            {
                MessageBox.Show("이동 가능한 창고가 설정되지 않았습니다.\n창고 관리에서 설정하여 주십시오.", "확인");
                return;
            }

            int[] nSelHandles = _grid.GetSelectedRowHandles();
            if (nSelHandles == null || nSelHandles.Length == 0)
            {
                MessageBox.Show("재고이동 처리할 항목을 선택하여 주십시오.", "확인");
                return;
            }

            // Commits an unfinished cell edit, so a move_qty just typed is in the DataRow before
            // the loop reads it.
            _view.CommitEditing();

            // Handles that do not map to a DataRowView are dropped, so the list can be empty even
            // with handles selected.
            List<DataRow> rowList = GetSelectedRows(_grid, nSelHandles);
            if (rowList.Count == 0)
            {
                MessageBox.Show("재고이동 처리할 항목을 선택하여 주십시오.", "확인");
                return;
            }
            #endregion

            #region 목적지 선택 다이얼로그
            // The dialog receives the source code and the candidate list and returns the chosen
            // code, name and an optional date.
            var dlgTarget = new BritetiaStockMoveTargetDialog(_iScode_Out, m_destWarehouses);
            dlgTarget.Owner = Application.Current.MainWindow;

            // A cancelled or closed dialog (false or null) ends the action without changes.
            if (dlgTarget.ShowDialog() != true) return;

            int iScode_In = dlgTarget.ResultScode;
            string sInName = dlgTarget.ResultName;

            if (MsgBox.ShowYesNo("[" + sInName + "] 창고로 재고이동 처리하시겠습니까?") == MessageBoxResult.No) return;
            #endregion

            #region 이동수량 유효성 확인 후 재고이동 처리
            // Clears failures left from the previous run.
            m_dtTable_Err.Clear();

            int iCntSucc = 0;
            // The target count includes rows that later fail validation.
            int iCntTargets = rowList.Count;

            WaitDialog wait = new WaitDialog(Application.Current.MainWindow, "재고이동 처리중...");

            foreach (DataRow nRow in rowList)
            {
                // Example: with remain 40, a move of 0 or 50 is logged as an error and skipped,
                // and a move of 40 is inserted.
                int iMoveQty = GMod.ConvertToInt(nRow["move_qty"]);
                int iRemainQty = GMod.ConvertToInt(nRow["remain_qty"]);

                // 이동수량 검증: 0 초과, 잔량 이내
                if (iMoveQty <= 0)
                {
                    SetErrDataTable(nRow, "이동수량을 0보다 크게 입력하여 주십시오.");
                    continue;
                }
                if (iMoveQty > iRemainQty)
                {
                    SetErrDataTable(nRow, "이동수량(" + iMoveQty.ToString() + ")이 잔량(" + iRemainQty.ToString() + ")을 초과합니다.");
                    continue;
                }

                // Each row is inserted by its own call, so a failure on one row does not stop the
                // rest; the dialog's date is used when set, otherwise the lot's work date.
                if (StockMoveInsert(nRow, _iScode_Out, iScode_In, GMod.ConvertToInt(nRow["ref_makemidx"]), iMoveQty, dlgTarget.ResultDate) == true)
                {
                    iCntSucc++;
                }
                else
                {
                    SetErrDataTable(nRow, "[" + sInName + "] 창고로 재고이동 처리 실패 (이동수량 " + iMoveQty.ToString() + ")");
                }
            }
            wait.Close();
            #endregion

            // Example: 5 selected, 1 with zero quantity and 4 inserted gives "5 ... 4 success",
            // and the error dialog lists the one failure.
            string sTotalMsg = "※ 처리대상 " + iCntTargets.ToString() + "건 중 " + iCntSucc.ToString() + "건 성공";
            if (m_dtTable_Err.Rows.Count > 0)
            {
                ShowErrDataTable(sTotalMsg);
            }
            else
            {
                FloatMsg.Show(sTotalMsg, this);
            }

            // Re-query so remain_qty reflects the new stock_move rows; this also replaces and
            // disposes the table field used above.
            this.Cursor = System.Windows.Input.Cursors.Wait;
            RefreshSheet();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        // 재고이동 INSERT
        bool StockMoveInsert(DataRow _nRow, int _iScode_Out, int _iScode_In, int _iRefMakeMidx, int _iMoveQty, DateTime? _dealdate = null)
        {
            // Builds one stock_move row from an empty table with that schema: the source goes into
            // scode_o and the destination into scode_i, which are the columns GetSQL_Lot subtracts
            // and adds per ref_makemidx.
            StockMoveTable stockMoveTable = new StockMoveTable(GVar.Db);

            DataTable dataTable = GVar.Db.GetEmptyDataTable(stockMoveTable.TableName);
            DataRow row = stockMoveTable.GetNewRow(dataTable);

            row["dealdate"] = _dealdate.HasValue ? (object)_dealdate.Value : _nRow["dealdate"];
            // Moves stay inside the login office, so the out and in office codes are the same.
            row["ocode_o"] = GVar.LoginUser.OfficeCode;
            row["ocode_i"] = GVar.LoginUser.OfficeCode;
            row["scode_o"] = _iScode_Out;
            row["scode_i"] = _iScode_In;
            row["pcode"] = _nRow["pcode"];
            // Box, bowl, each and price are zeroed; the amount moved is carried only by qty.
            row["qty_box"] = 0;
            row["qty_bowl"] = 0;
            row["qty_ea"] = 0;
            row["qty"] = _iMoveQty;
            row["price"] = 0;
            row["remarks"] = _nRow["order_lot"].ToString();
            row["data_creator"] = GVar.LoginUser.UserCode;
            row["data_updater"] = GVar.LoginUser.UserCode;
            row["ref_makemidx"] = _iRefMakeMidx;

            // CST: 차수(주문차수) 기록
            if (GVar.ConfigDB.AddonBritetiaCST == true)
            {
                // With the CST add-on on, the lot label is also stored as the lot number.
                row["dcs_lot_no"] = _nRow["order_lot"].ToString();
            }

            // Resets the row state to Unchanged before it is handed to InsertRow.
            row.AcceptChanges();

            return stockMoveTable.InsertRow(row, false);
        }

        // 선택된 행의 DataRow 목록
        List<DataRow> GetSelectedRows(MjDataGrid grid, int[] rowHandles)
        {
            List<DataRow> result = new List<DataRow>();
            foreach (int handle in rowHandles)
            {
                // A handle whose row is not a DataRowView, such as a group row, is skipped.
                DataRowView drv = grid.GetRow(handle) as DataRowView;
                if (drv != null) result.Add(drv.Row);
            }
            return result;
        }
        #endregion

        #region 이동수량 편집 UX

        //셀 포커스 시 바로 편집기 진입
        private void dataview_GotFocus(object sender, RoutedEventArgs e)
        {
            TableView view = sender as TableView;
            if (view == null) return;

            // Deferred so the focused column is settled; the editor opens only on the move_qty
            // column and only when none is open yet.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (view.ActiveEditor != null) return;                
                if (view.FocusedColumn == null) return;
                if (view.FocusedColumn.FieldName != "move_qty") return;

                view.ShowEditor();
            }));
        }

        /// <summary>
        /// 편집기 표시 시 내용 전체 선택 (바로 덮어쓰기 가능)
        /// </summary>
        private void dataview_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            // Deferred until the editor is shown, so selecting the text lets the first keystroke
            // replace the whole value.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        #endregion

        #region 이동수량 검증 오류 표출
        void SetErrDataTable(DataRow _nRow, string _sMsg)
        {
            // The midx column receives the lot label text, not a row index.
            DataRow nRow = m_dtTable_Err.NewRow();
            nRow["midx"] = _nRow["order_lot"].ToString();
            nRow["msg"] = _sMsg;
            m_dtTable_Err.Rows.Add(nRow);
        }

        void ShowErrDataTable(string _sMsg)
        {
            // Shows the failures with the summary line as a modal dialog.
            new SLinkerErrDialog(18)
            {
                m_dtTable = m_dtTable_Err,
                m_TotalMsg = _sMsg,
                Owner = this.Owner
            }.ShowDialog();
        }
        #endregion

        #region 제품군(중분류) 선택 / 제품 찾기 팝업 연동

        private void cmbProductCategory_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Skips the first selection and an empty combo, so no query runs while the combo is
            // being filled.
            if (e.RemovedItems.Count == 0 || cmbProductCategory.Items.Count == 0) return;

            // 데이터 초기화 이전에 콤보박스 값을 초기화한 경우 방지
            if (cmbProductCategory.SelectedValue != null)
            {
                // Saves the new selection; when it is null, the stored value is written back
                // unchanged, so the user's last choice is kept.
                m_cfgForm.SetValue(cmbProductCategory.Name, cmbProductCategory.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue(cmbProductCategory.Name, m_cfgForm.GetValue(cmbProductCategory.Name, "-1"));
            }

            // Every real category change runs a query on the active tab.
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // Search popup for categories; on OK, its sub-category code is set on the combo and a
            // query is run.
            ProductCategoryPopUpWindow productPop = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            productPop.Owner = this.Owner;

            if (productPop.ShowDialog() == true)
            {
                cmbProductCategory.SelectedValue = productPop.Code2_Sub_Result;
                btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            }
        }

        #endregion
    }
}
