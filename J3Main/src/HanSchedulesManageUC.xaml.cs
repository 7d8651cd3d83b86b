/*
 * Manages two linked tables and a product catalog in three grids. The master rows come from
 * han_schedules_ord_m, the detail rows from han_schedules_ord_d, and the catalog from product_m
 * filtered by category. Window_Loaded sets up the grids, find windows and saved combobox values.
 * Window_ContentRendered then checks permission and office and runs the first master query and
 * catalog query. Focusing a master row stores its nidx in m_iNidx and reloads the detail grid,
 * which always ends in one blank placeholder row made by AddNewRow. Products reach that
 * placeholder by moving catalog rows right or by typing a name into its pname cell and choosing
 * from a search window. Every detail insert, update and delete goes straight to the database
 * through m_dbObject_Prod, then UpdateEventProdCount rewrites the master row's prod_count from the
 * detail rows loaded in the grid.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using DevExpress.Xpf.Grid;
using DevExpress.XtraEditors;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.BaseClasses;
using J3Main.Properties;
using J3Main.DbObject;
using J3Main.Modules;
using MessageBox = System.Windows.MessageBox;

namespace J3Main
    {
        /// <summary>
        ///  클  래  스 : 한발주함관리 파일(HanSchedulesManageUC.cs)
        /// </summary>
        [System.ComponentModel.DesignTimeVisible(false)]
        public partial class HanSchedulesManageUC : MdiChildCommon
        {
            /// <summary>
            /// Table object for the master rows; in this class it only supplies KeyField, the
            /// column GetRowKey reads to turn a grid row into its key string.
            /// </summary>
            private HanSchedulesOrdMstTable m_dbObject_Event = null;
            /// <summary>
            /// Table object for detail rows: it builds placeholder rows (GetNewRow), validates
            /// (IsValidInput, IsValidDelete) and writes inserts, updates and deletes to the
            /// database one row at a time.
            /// </summary>
            private HanSchedulesOrdDetTable m_dbObject_Prod = null;
            /// <summary>
            /// Master rows bound to dataGrid_event, replaced on every RefreshData_Event; single
            /// rows are later appended (ImportRow) or overwritten in place, and prod_count is
            /// edited locally by UpdateEventProdCount.
            /// </summary>
            private DataTable m_dtTable_Event = null;
            /// <summary>
            /// Detail rows of the master in m_iNidx, bound to dataGrid_prod. Whenever a master is
            /// selected, the last row is the blank placeholder added by AddNewRow. btnMoveRight
            /// fills Rows[Count - 1], and DeleteDetail, IsValidSelectedEdit and the all-rows branch
            /// of MutilEdit all leave that last row out.
            /// </summary>
            private DataTable m_dtTable_Prod = null;
            /// <summary>
            /// Products chosen in the last search window opened from the pname cell;
            /// dataview_prod_CellValueChanged reads it afterwards to insert one detail row per
            /// chosen product.
            /// </summary>
            private DataTable m_prodFindedTable;

            /// <summary>
            /// Form settings: saved combobox selections, the hide filter index and the splitter
            /// sizes written by SaveColumnDefinition.
            /// </summary>
            IConfigManager m_cfgForm = null;
            /// <summary>
            /// Layout settings for dataGrid_event, keyed by the form config ID plus "_1".
            /// </summary>
            IConfigManager m_cfgGrid1 = null;
            /// <summary>
            /// Layout settings for dataGrid_prod, keyed by the form config ID plus "_2".
            /// </summary>
            IConfigManager m_cfgGrid2 = null;
            /// <summary>
            /// Supplies the extra SQL condition RefreshData_Event builds from txtFind_Event; its
            /// searchable columns are registered in Window_Loaded.
            /// </summary>
            FindSetupWindow m_FindSetupWindow_Event;
            /// <summary>
            /// Supplies the extra SQL condition RefreshData_Prod builds from txtFind_Prod, using
            /// columns of the p (product_m) alias.
            /// </summary>
            FindSetupWindow m_FindSetupWindow_Prod;

            /// <summary>
            /// Set by GridColumn_Pname_Validate when a row that already holds a product gets a new
            /// one, so dataview_prod_CellValueChanged goes on even if the pname text is the same;
            /// that handler clears it again once it gets past its equality check.
            /// </summary>
            private bool m_bForceCellValueChanged = false; // 강제 CellValueChanged 이벤트 발생을 표시하기 위함.
            /// <summary>
            /// Read by dataGrid_prod_CurrentColumnChanged; while it is false, that handler only
            /// skips columns when Enter is down.
            /// </summary>
            private bool m_bFirstGridFocus = false;
            private const string REGIST_FIELD_NAME = "regist";
            /// <summary>
            /// nidx of the focused master row, or -1 when no master is focused; it decides which
            /// detail rows RefreshData_Prod loads and which nidx new placeholder rows get.
            /// </summary>
            private int m_iNidx;

            public HanSchedulesManageUC()
            {
                // Builds the XAML controls first, because the config and find objects below are
                // later tied to grids and comboboxes declared there.
                InitializeComponent();

                // Member Data
                m_dbObject_Event = new HanSchedulesOrdMstTable(GVar.Db);
                // Both table objects share the global connection GVar.Db, which every query in
                // this class also uses.
                m_dbObject_Prod = new HanSchedulesOrdDetTable(GVar.Db);


                // 서식
                m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1); // 1 == ConfigType.WINDOW, 2 == ConfigType.PAGE
                // Grid layout IDs come from the form config ID, so each grid's layout is stored
                // separately under the same form.
                m_cfgGrid1 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_1");
                m_cfgGrid2 = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_2");
                // The catalog grid's config is made here, although its field is declared further
                // down the class next to InitSpread_Mid.
                m_cfgGrid_Mid = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_mid");

                // Starts with no master selected, so the first RefreshData_Prod only builds an
                // empty detail table and adds no placeholder.
                m_iNidx = -1;


                // Find 초기화
                m_FindSetupWindow_Event = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID(), 1)); // 1 == ConfigType.WINDOW, 2 == ConfigType.PAGE
                // Each find window is its own object, so its column list and recent setting stay
                // separate even though all three get their config from the same form ID.
                m_FindSetupWindow_Prod = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID(), 1)); // 1 == ConfigType.WINDOW, 2 == ConfigType.PAGE
                // The catalog find window; its columns are registered at the end of Window_Loaded.
                m_FindSetupWindow_Mid = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID(), 1)); // 1 == ConfigType.WINDOW, 2 == ConfigType.PAGE
            }

            /// <summary>
            ///  설      명 : 윈도우 로드 이벤트
            /// </summary>
            private void Window_Loaded(object sender, RoutedEventArgs e)
            {
                // Loaded 이벤트 핸들러가 두 번 실행되는 현상 방지는 이곳에서 수행됨.
                if (LoadedCommon(m_cfgForm) == false)
                {
                    // LoadedCommon returning false closes the control before any grid or find
                    // window is set up.
                    Close();
                    return;
                }

                // Spread 초기화
                InitSpread();


                // Fills the detail grid's category filter with an "all" top item and restores the
                // saved category, defaulting to ProductCategoryTable.GetCateGoryMinValue when
                // nothing is saved.
                FillComboBoxUtil.Fill(cmbProduct, ProductCategoryTable.GetFillComboBoxData(true), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProduct", ProductCategoryTable.GetCateGoryMinValue()));
                // Restores the hide filter as an index string, default "1". Setting it here raises
                // cmbHideData_SelectionChanged with no removed items, which returns early, so no
                // query runs before ContentRendered.
                cmbHideData.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbHideData", "1"));
                // Master search only matches a.name, with LIKE; the alias a is the one
                // GetSqlSelect_Event gives han_schedules_ord_m.
                m_FindSetupWindow_Event.AddA("a.name", "발주함명", FindSetupWindow.OperatorType.LIKE, true);
                // Restores the last chosen search columns before the window is first shown by
                // btnFindSetup_Event_Click.
                m_FindSetupWindow_Event.LoadRecentSetting();
                m_FindSetupWindow_Event.Owner = this.Owner;

                
                // Detail search columns use the alias p, which GetSqlSelect_Prod gives product_m;
                // code1 is matched exactly and the other fields with LIKE.
                m_FindSetupWindow_Prod.AddA("p.code1", Properties.Resources.Str00270, FindSetupWindow.OperatorType.EQUAL, true);
                m_FindSetupWindow_Prod.AddA("p.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.LIKE, true);
                m_FindSetupWindow_Prod.AddA("p.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE, true);
                m_FindSetupWindow_Prod.AddA("p.norm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.LIKE, true);
                m_FindSetupWindow_Prod.AddA("p.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.LIKE, true);
                m_FindSetupWindow_Prod.AddA("p.unit", Properties.Resources.Str00070, FindSetupWindow.OperatorType.LIKE, true);
                m_FindSetupWindow_Prod.AddA("p.pce_bcode1", Properties.Resources.Str00082, FindSetupWindow.OperatorType.LIKE, true);
                m_FindSetupWindow_Prod.LoadRecentSetting();
                m_FindSetupWindow_Prod.Owner = this.Owner;

                // The catalog has its own category filter and saved value, separate from the
                // detail grid's cmbProduct.
                FillComboBoxUtil.Fill(cmbProduct_Mid, ProductCategoryTable.GetFillComboBoxData(true), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProduct_Mid", ProductCategoryTable.GetCateGoryMinValue()));
                // Catalog search columns also use p, the product_m alias in GetSqlSelect_Mid;
                // remarks and unit are not offered here because that query does not join them.
                m_FindSetupWindow_Mid.AddA("p.code1", Properties.Resources.Str00270, FindSetupWindow.OperatorType.EQUAL, true);
                m_FindSetupWindow_Mid.AddA("p.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.LIKE, true);
                m_FindSetupWindow_Mid.AddA("p.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE, true);
                m_FindSetupWindow_Mid.AddA("p.norm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.LIKE, true);
                m_FindSetupWindow_Mid.AddA("p.pce_bcode1", Properties.Resources.Str00082, FindSetupWindow.OperatorType.LIKE, true);
                m_FindSetupWindow_Mid.LoadRecentSetting();
                m_FindSetupWindow_Mid.Owner = this.Owner;

            }

            /// <summary>
            /// 설      명 : 스프레드 초기화
            /// </summary>
            private void InitSpread()
            {
                // Applies styles and combobox sources to all three grids before the saved splitter
                // sizes are restored.
                InitSpread_Event();
                InitSpread_Mid();
                InitSpread_Prod();


                // The sizes were stored as pixel heights in SaveColumnDefinition and come back as
                // star weights, so only their ratio matters: saved 300 and 150 give the top and
                // bottom rows a 2:1 split.
                double row_top = (double)GMod.ConvertToDouble(m_cfgForm.GetValue("gridrow_topHeight", "0"));
                double row_bottom = (double)GMod.ConvertToDouble(m_cfgForm.GetValue("gridrow_bottomHeight", "0"));


                double col_mid = (double)GMod.ConvertToDouble(m_cfgForm.GetValue("gridcol_midWidth", "0"));
                double col_prod = (double)GMod.ConvertToDouble(m_cfgForm.GetValue("gridcol_prodWidth", "0"));


                // A stored 0 (also the default when nothing is saved) keeps the size given in
                // XAML.
                if (row_top != 0)
                {
                    gridrow_top.Height = new GridLength(row_top, GridUnitType.Star);
                }
                if (row_bottom != 0)
                {
                    gridrow_bottom.Height = new GridLength(row_bottom, GridUnitType.Star);
                }


                // The same rule holds for the two column widths: a width is replaced only when a
                // non-zero value was saved.
                if (col_mid != 0)
                {
                    gridcol_mid.Width = new GridLength(col_mid, GridUnitType.Star);
                }
                if (col_prod != 0)
                {
                    gridcol_prod.Width = new GridLength(col_prod, GridUnitType.Star);
                }
            }

            private void InitSpread_Event()
            {
                // The master grid uses the VIEW style, while the catalog and detail grids use
                // NORMAL.
                dataGrid_event.SetMjStyle(m_cfgGrid1, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None, true);
                // Formats prod_count as a number with no decimals; the value comes from the
                // subquery in GetSqlSelect_Event or from UpdateEventProdCount.
                dataGrid_event.SetColumnTypeNumber("prod_count", 0);

                // Creator and updater columns hold employee codes; these item lists let the grid
                // show them through employee combobox items.
                cmbColDataCreator_event.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
                cmbColDataUpdater_event.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            }

            /// <summary>
            /// Catalog rows bound to dataGrid_mid, replaced by each RefreshData_Mid; they are
            /// read-only sources for btnMoveRight.
            /// </summary>
            private DataTable m_dtTable_Mid = null;
            private IConfigManager m_cfgGrid_Mid = null;
            FindSetupWindow m_FindSetupWindow_Mid;

            /// <summary>
            /// Only applies the grid style; the catalog has no creator/updater columns to fill.
            /// </summary>
            private void InitSpread_Mid()
            {
                dataGrid_mid.SetMjStyle(m_cfgGrid_Mid, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None, true);
            }

            private void InitSpread_Prod()
            {
                // Detail grid in NORMAL style with the layout from m_cfgGrid2, which
                // Window_Closing saves again with MjSaveLayout.
                dataGrid_prod.SetMjStyle(m_cfgGrid2, this, MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None, true);

                // The detail grid's own creator/updater combobox columns, filled from the same
                // employee list as the master grid.
                cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
                cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            }

            /// <summary>
            /// 설      명 : 컨텐츠 렌더 완료 </br>
            ///                모든 컨트롤의 렌더링이 완료 됨.
            /// </summary>
            private void Window_ContentRendered(object sender, EventArgs e)
            {

                // Permission is checked only after rendering; on failure the control closes before
                // any data is queried.
                if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true) == false)
                {
                    Close();
                    return;
                }

                // Only users whose OfficeCode is 1 may use this screen; anyone else sees a message
                // and the control closes.
                if (GVar.LoginUser.OfficeCode != 1) { MessageBox.Show("해당메뉴는 본사전용 메뉴입니다.", "확인"); Close(); return; }

                // Raising Click runs btnQuery_Click and so RefreshData_Event; the detail grid is
                // filled later, when the master grid reports its current item.
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                // Loads the catalog once at start; after that it reloads only on its own filter or
                // find input.
                RefreshData_Mid();
            }

            /// <summary>
            ///  설      명 : 윈도우 닫힘 이벤트
            /// </summary>
            private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
            {
                // Form-level settings are saved first, then the grid layouts and splitter sizes
                // are written into the same configs.
                ClosingCommon(m_cfgForm);

                // Only the master and detail grid layouts are saved here.
                dataGrid_event.MjSaveLayout();
                dataGrid_prod.MjSaveLayout();

                // Must run while the grid rows and columns still have their real ActualHeight and
                // ActualWidth.
                SaveColumnDefinition();

                // The find windows are separate windows owned by this control's owner, so each one
                // is closed explicitly.
                m_FindSetupWindow_Event.Close();
                m_FindSetupWindow_Prod.Close();
                m_FindSetupWindow_Mid.Close();
            }

            /// <summary>
            ///  설      명 : 윈도우 키다운(수동) 이벤트
            /// </summary>
            private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
            {
                // Handled in the preview phase so the keys work from any child control; each key
                // works only without modifiers, so Shift+F2 and similar are left to the focused
                // control.
                switch (e.Key)
                {
                    // Keys go through PerformClick, so each shortcut follows the same click path,
                    // and any permission check inside it, as the mouse does.
                    case Key.F2: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { Modules.ControlsUtil.PerformClick(btnAdd); e.Handled = true; } break;
                    case Key.F3: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { Modules.ControlsUtil.PerformClick(btnEdit); e.Handled = true; } break;
                    case Key.F4: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { Modules.ControlsUtil.PerformClick(btnDel); e.Handled = true; } break;
                    case Key.F5: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { Modules.ControlsUtil.PerformClick(btnQuery); e.Handled = true; } break;
                    case Key.F7: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { Modules.ControlsUtil.PerformClick(btnPrint); e.Handled = true; } break;
                    case Key.F8: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { Modules.ControlsUtil.PerformClick(btnExcel); e.Handled = true; } break;
                    case Key.Escape: if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { Modules.ControlsUtil.PerformClick(btnClose); e.Handled = true; } break;
                }
            }



            // 닫기 버튼
            private void btnClose_Click(object sender, RoutedEventArgs e)
            {
                Close();
            }

            private void btnQuery_Click(object sender, RoutedEventArgs e)
            {

                // The query button only reloads the master rows; the catalog and detail grids keep
                // their data until something else refreshes them.
                RefreshData_Event();
            }
            /// <summary>
            /// 그리드의 데이터를 설정조건절을 넣어서 다시 읽어 옵니다.
            /// </summary>
            private void RefreshData_Event()
            {
                // Conditions are collected as a chain of " AND ..." parts; the first " AND" is cut
                // off below when WHERE is added.
                var sql = GetSqlSelect_Event();
                var sqlCondi = string.Empty;

                # region 숨김 데이터 포함여부 추가
                // Index 1 gives Convert.ToBoolean(0), written as "a.hidden = False"; index 2 gives
                // "a.hidden = True"; index 0 adds no condition.
                if (cmbHideData.SelectedIndex > 0) // 0은 전체, 1은 자료만 보기, 2는 숨김 자료만 보기
                {
                    sqlCondi = sqlCondi + String.Format(" AND a.hidden = {0}", Convert.ToBoolean(cmbHideData.SelectedIndex - 1));
                }
                #endregion


                #region 찾기에서 처리
                // The find text is applied only when it is non-empty and the find window has at
                // least one column selected.
                if (txtFind_Event.Text != string.Empty && m_FindSetupWindow_Event.SelCount() > 0)
                {
                    sqlCondi = sqlCondi + String.Format(" AND ({0})", m_FindSetupWindow_Event.GetSQL(txtFind_Event.Text));
                }

                if (sqlCondi != string.Empty)
                {
                    // Substring(4) drops the first " AND" and keeps its leading space, so " AND
                    // a.hidden = False AND (x)" becomes " WHERE a.hidden = False AND (x)".
                    sql = sql + " WHERE" + sqlCondi.Substring(4); // " AND" 다음부터
                }
                #endregion

                // Sorting by nidx puts newer masters last, the same place where ImportRow later
                // appends rows in RefreshSheetRow and RefreshSheet_Event_Row.
                sql = sql + " ORDER BY a.nidx";

                // The previous table is disposed before the new result is assigned to the field.
                if (m_dtTable_Event != null)
                {
                    m_dtTable_Event.Dispose();
                }

                m_dtTable_Event = GVar.Db.GetDataTable(sql);
                if (m_dtTable_Event == null)
                {
                    // A null result stops here, before the grid is rebound or the key is set.
                    return;
                }

                // 스프레드에 결과표시
                GVar.Db.CreateTablePrimaryKey(m_dtTable_Event, new string[] { "nidx" });
                dataGrid_event.ItemsSource = m_dtTable_Event;

                // An empty result still binds the empty table and shows a short floating notice.
                if (m_dtTable_Event.Rows.Count == 0)
                {
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false);
                }
            }

            /// <summary>
            /// 설      명 : 발주함 SQL Select 문 얻기
            /// </summary>
            /// <returns></returns>
            private string GetSqlSelect_Event()
            {
                // Returns the SELECT with no WHERE or ORDER BY, so RefreshData_Event,
                // RefreshSheetRow and RefreshSheet_Event_Row can append their own.
                string sql = string.Empty;

                sql += "";

                            // select
                sql += " SELECT ";
                sql += " a.nidx, a.name, a.o_type, a.start_day, a.end_day,";
                sql += " a.start_time, a.end_time, a.release_day, a.closing_date, a.remarks, a.manual_order_yn, a.hidden,";
                sql += " a.data_created, a.data_creator,";
                sql += " a.data_updated, a.data_updater,";

                // Turns o_type 0 and 1 into display text; any other value gives NULL in
                // o_type_name.
                sql += " CASE a.o_type WHEN 0 THEN '요일' WHEN 1 THEN '일자' END AS o_type_name,";
                // prod_count counts every detail row of the master in the database, with no
                // category or find filter.
                sql += " (SELECT COUNT(*) FROM han_schedules_ord_d d WHERE d.nidx = a.nidx) AS prod_count";
                            
                // The alias a is the one the find columns and the hidden and nidx conditions refer
                // to.
                sql += " FROM han_schedules_ord_m AS a";
                
                return sql;
            }
            /// <summary>
            /// 그리드의 데이터를 설정조건절을 넣어서 다시 읽어 옵니다.
            /// </summary>
            private void RefreshData_Mid()
            {
                // Builds the catalog query the same way as RefreshData_Event: collected " AND"
                // conditions, then WHERE in front.
                string sql = GetSqlSelect_Mid();
                string sqlCondi = string.Empty;


                #region 분류 필터
                // -1 is the "all" value of the category combobox, which adds no filter.
                if (cmbProduct_Mid.SelectedValue != null && int.Parse(cmbProduct_Mid.SelectedValue.ToString()) != -1)
                {
                    // The filter is a prefix match on the category's code2, so it also takes in
                    // sub-categories: a selected "01" matches code2 "01" and "0102".
                    sqlCondi = sqlCondi + String.Format(" AND c.code2 LIKE '{0}%'", cmbProduct_Mid.SelectedValue);
                }
                #endregion
                #region 찾기에서 처리
                if (txtFind_Mid.Text != string.Empty && m_FindSetupWindow_Mid.SelCount() > 0)
                {
                    sqlCondi = sqlCondi + String.Format(" AND ({0})", m_FindSetupWindow_Mid.GetSQL(txtFind_Mid.Text));
                }

                if (sqlCondi != string.Empty)
                {
                    sql = sql + " WHERE" + sqlCondi.Substring(4); // " AND" 다음부터
                }
                #endregion

                // Orders the catalog by product code1, then code2.
                sql = sql + " ORDER BY p.code1, p.code2";

                if (m_dtTable_Mid != null)
                {
                    m_dtTable_Mid.Dispose();
                }

                // Unlike the master table, this result is bound without a null check and gets no
                // primary key.
                m_dtTable_Mid = GVar.Db.GetDataTable(sql);
                dataGrid_mid.ItemsSource = m_dtTable_Mid;

                // Both a null result and an empty result show the floating "no rows" notice.
                if (m_dtTable_Mid == null || m_dtTable_Mid.Rows.Count == 0)
                {
                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false);
                }
            }

            /// <summary>
            /// 설      명 : 상품내역 SQL Select 문 얻기
            /// </summary>
            /// <returns></returns>
            private string GetSqlSelect_Mid()
            {
                // Column aliases (pcode, pcode1, pcode2, pname, pnorm) match the detail table's
                // column names, so btnMoveRight can copy fields by the same names.
                string sql = string.Empty;

                // select
                sql += " SELECT p.code AS pcode, p.code1 AS pcode1, p.code2 AS pcode2,";
                sql += " p.pce_bcode1, p.name AS pname, p.norm AS pnorm";
                sql += " FROM product_m p";
                // The inner join keeps only products whose category exists and gives the c alias
                // used by the category filter.
                sql += " INNER JOIN product_category c ON p.prod_cate_code = c.code";

                return sql;
            }


            /// <summary>
            /// 그리드의 데이터를 설정조건절을 넣어서 다시 읽어 옵니다.
            /// </summary>
            private void RefreshData_Prod()
            {
                // With no master focused and a table already built, the detail rows are only
                // cleared and no placeholder is added.
                if (m_iNidx == -1 && m_dtTable_Prod != null)
                {
                    m_dtTable_Prod.Clear();
                }
                else
                {
                    // The query also runs when m_iNidx is -1 but the table is still null: "a.nidx
                    // = -1" returns no rows yet builds the table's columns, which later code
                    // needs.
                    string sql = GetSqlSelect_Prod();
                    sql = sql + " WHERE a.nidx = " + m_iNidx;
                    if (cmbProduct.SelectedValue != null && int.Parse(cmbProduct.SelectedValue.ToString()) != -1)
                    {
                        // The same code2 prefix filter as the catalog, but it follows the detail
                        // grid's own cmbProduct.
                        sql = sql + " AND c.code2 like  '" + cmbProduct.SelectedValue + "%' ";
                    }

                    // The detail find text is added only when it is non-empty and at least one
                    // search column is selected.
                    if (txtFind_Prod.Text != string.Empty && m_FindSetupWindow_Prod.SelCount() > 0)
                    {
                        sql = sql + " AND (" + m_FindSetupWindow_Prod.GetSQL(txtFind_Prod.Text) + ")";
                    }


                    // Sorted by product code; the placeholder added afterwards always comes last
                    // in list order.
                    sql += " ORDER BY a.pcode ";

                    if (m_dtTable_Prod != null)
                    {
                        m_dtTable_Prod.Dispose();
                    }

                    m_dtTable_Prod = GVar.Db.GetDataTable(sql);
                    // pcode is the key of this table, so each product appears at most once per
                    // master, and GVar.Db.DataRowDelete later removes rows by that pcode.
                    GVar.Db.CreateTablePrimaryKey(m_dtTable_Prod, new string[] { "pcode" });
                    dataGrid_prod.ItemsSource = m_dtTable_Prod;
                }

                // No placeholder is added without a master, so there is no blank row to type into.
                if (m_iNidx == -1)
                {
                    return;
                }
                // Appends the blank entry row that btnMoveRight fills and that the pname search
                // fills through the grid.
                AddNewRow();
            }

            /// <summary>
            /// 설      명 : 상품내역 SQL Select 문 얻기
            /// </summary>
            /// <returns></returns>
            private string GetSqlSelect_Prod()
            {
                // Returns the detail SELECT without WHERE; RefreshData_Prod adds the nidx,
                // category and find conditions.
                string sql = string.Empty;

                sql += "";

                // select

                sql += " SELECT ";
                // Product fields use the same aliases as the catalog query, so catalog rows and
                // detail rows share column names.
                sql += " p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.name AS pname, ";
                sql += " p.norm AS pnorm, a.nidx, a.pcode,";
                sql += " a.data_created, a.data_creator, a.data_updated, a.data_updater ";
                sql += " FROM han_schedules_ord_d AS a ";
                // The inner joins keep only detail rows whose master, product and category all
                // exist; p and c are the aliases the filters refer to.
                sql += " INNER JOIN han_schedules_ord_m AS e ON a.nidx = e.nidx ";
                sql += " INNER JOIN product_m AS p ON a.pcode = p.code ";
                sql += " INNER JOIN product_category as c on p.prod_cate_code = c.code ";

                return sql;
            }


            /// <summary>
            /// 설      명 : 발주함 등록 버튼
            /// </summary>
            private void btnAdd_Click(object sender, RoutedEventArgs e)
            {
                // Opens the save window in add mode with a "continue" option; the grid is updated
                // through SaveWindowHandler, which the window calls, not from the dialog result.
                bool? _isOpen = new HanSchedulesSaveWindow(SaveMode.ADDNEW) { Owner = this.Owner, IsShowContinue = true, CallerHandler = new SaveWindowDelegate(SaveWindowHandler) }.ShowDialog();
                if (_isOpen == null || _isOpen == false) return;
            }

            /// <summary>
            /// Callback given to HanSchedulesSaveWindow; it gets the saved key as a string and
            /// whether the save added or edited a row.
            /// </summary>
            private void SaveWindowHandler(string _nidx, SaveMode _saveMode)
            {
                RefreshSheetRow(_nidx, _saveMode);
            }

            /// <summary>
            /// Reads one master row again with the same SELECT as the grid plus its nidx, so
            /// computed columns such as o_type_name and prod_count come out the same as in a full
            /// query.
            /// </summary>
            private void RefreshSheetRow(string _nidx, SaveMode _savemode)
            {
                string sql = string.Format("{0} WHERE a.nidx = {1}", GetSqlSelect_Event(), _nidx);
                DataRow dr = GVar.Db.GetDataRow(sql);
                // If the row cannot be read, the grid stays as it is.
                if (dr == null)
                {
                    return;
                }

                switch (_savemode)
                {
                    case SaveMode.ADDNEW:
                        // New rows are appended whatever the hide and find filters are, and then
                        // selected.
                        m_dtTable_Event.ImportRow(dr);
                        dataGrid_event.SelectedItem = dataGrid_event.GetRowByListIndex(m_dtTable_Event.Rows.Count - 1); // 열을 맨 뒤로 Import하기 때문에 새로 추가된 열은 맨 뒤에 자동으로 붙는다. 따라서 그리드의 행의 마지막 내용으로 변경.
                        break;

                    case SaveMode.EDIT:
                        // For an edit, the existing row in m_dtTable_Event is overwritten with the
                        // row just read.
                        GVar.Db.DataRowOverwrite(dr, m_dtTable_Event);
                        break;
                }
            }

            private void btnEdit_Click(object sender, RoutedEventArgs e)
            {
                // Uses the focused row, not the selection; a negative handle or a non-row item
                // gives null.
                string nidx = GetRowKey(dataGrid_event.View.FocusedRowHandle);
                if (nidx == null)
                {
                    MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                    return;
                }

                // Edit mode gets the key; this dialog gets no callback, so the row is reread below
                // only when it returns true.
                bool? _isOpen = new HanSchedulesSaveWindow(SaveMode.EDIT) { Owner = this.Owner, Nidx = nidx }.ShowDialog();
                

                if (_isOpen == null || _isOpen == false) return;
                
                // Wait cursor only for the single-row reread.
                Cursor = Cursors.Wait;
                RefreshSheetRow(nidx, SaveMode.EDIT);
                Cursor = Cursors.Arrow;
            }

            private void btnDel_Click(object sender, RoutedEventArgs e)
            {
                // Deleting a master needs DEL permission; the detail grid's delete button checks
                // the same permission.
                if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false, true, true) == false) return;
                DataDelete(dataGrid_event.View.FocusedRowHandle);
            }

            private bool DataDelete(int _rowHandle)
            {
                // Steps: key, confirmation, check for pending carts, optional second confirmation,
                // then the update; each refusal returns false without a change.
                string _nidx = GetRowKey(_rowHandle);
                if (_nidx == null)
                {
                    MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                    return false;
                }

                if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str03865) == MessageBoxResult.No)
                {
                    return false;
                }

                // (2020.01.06) 발주함 관리에서 삭제 시 매출 등록하기에서 발주함을 불러오지 못하는 오류 대응
                string sql = string.Format("SELECT COUNT(*) FROM han_sale_imsi_m WHERE s_nidx = {0} AND cart_state = 0", _nidx);
                // Counts rows in han_sale_imsi_m that point to this master with cart_state 0; any
                // count above 0 brings up a second, more specific confirmation.
                int _cnt = GMod.ConvertToInt(GVar.Db.ExecuteScalar(sql, false));
                if (_cnt > 0)
                {
                    if (MsgBox.ShowYesNo(string.Format("해당 발주함에 장바구니 대기 중인 자료가 {0}건 있습니다.\n삭제 처리 시 가맹점에서 해당 발주함을 확인할 수 없게 됩니다.\n그래도 삭제 처리하시겠습니까?", _cnt), "삭제 처리 확인") == MessageBoxResult.No) return false;
                }

                // Deleting only sets hidden = 1; the master row and its detail rows stay in the
                // database, and a hide filter of 0 still shows them.
                sql = string.Format("UPDATE han_schedules_ord_m SET hidden = 1 WHERE nidx = {0}", _nidx);
                // Zero affected rows counts as a failure and returns false without a message.
                if (GVar.Db.ExecuteNonQuery(sql) <= 0)
                {
                    return false;
                }

                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false);
                // Reloads the whole master grid, so the row disappears only when the hide filter
                // excludes hidden rows.
                RefreshData_Event();

                dataGrid_event.View.Focus();


                return true;
            }

            /// <summary>
            /// 설      명 : Row 키
            /// </summary>
            /// <param name="_rowHandle"></param>
            /// <returns></returns>
            private string GetRowKey(int _rowHandle)
            {
                // Negative handles, such as the invalid handle or group rows, have no data row and
                // give null.
                if (_rowHandle < 0)
                {
                    return null;
                }

                // The grid row is read as a DataRowView; anything else also gives null.
                DataRowView dRow = dataGrid_event.GetRow(_rowHandle) as DataRowView;

                if (dRow == null)
                {
                    return null;
                }

                // The key is returned as text and later placed straight into SQL strings and
                // SaveWindow properties.
                return dRow.Row[m_dbObject_Event.KeyField].ToString();
            }

            /// <summary>
            /// 설      명 : 윈도우 닫힘 이벤트시 그리드 영역의 높이와 폭 저장
            /// </summary>
            private void SaveColumnDefinition()
            {
                // Stores actual pixel sizes, which InitSpread turns back into star weights; this
                // keeps the ratio between the two rows and between the two columns.
                m_cfgForm.SetValue("gridrow_topHeight", gridrow_top.ActualHeight.ToString());
                m_cfgForm.SetValue("gridrow_bottomHeight", gridrow_bottom.ActualHeight.ToString());
                m_cfgForm.SetValue("gridcol_midWidth", gridcol_mid.ActualWidth.ToString());
                m_cfgForm.SetValue("gridcol_prodWidth", gridcol_prod.ActualWidth.ToString());
            }


            /// <summary>
            /// 설      명 : 그리드 이벤트 - 엔터 눌렸을 시
            /// </summary>
            private void dataGrid_event_PreviewKeyDown(object sender, KeyEventArgs e)
            {
                // Enter on the master grid opens the edit dialog for the focused row instead of
                // moving to the next row.
                if (e.Key == Key.Return)
                {
                    e.Handled = true;
                    Modules.ControlsUtil.PerformClick(btnEdit);
                }
            }

            /// <summary>
            /// 설      명 : 그리드 이벤트 - 더블클릭 했을 시
            /// </summary>
            private void dataview_event_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
            {
                // Only a left double-click opens the edit dialog.
                if (e.ChangedButton != MouseButton.Left)
                {
                    return;
                }

                Modules.ControlsUtil.PerformClick(btnEdit);
            }
            private void dataGrid_event_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
            {
                // Events without a RoutedEvent are ignored, so the detail grid is not reloaded for
                // those.
                if (e.RoutedEvent == null)
                {
                    return;
                }

                DataRowView row = e.NewItem as DataRowView;

                // A row with a non-empty nidx becomes the current master; otherwise m_iNidx goes
                // back to -1 and the header loses the name.
                if (row != null && row.Row["nidx"].ToString() != "")
                {
                    // Parses the key as int, because it is put into detail SQL and stored in the
                    // placeholder's nidx column.
                    m_iNidx = int.Parse(row.Row["nidx"].ToString());
                    GrpHeader_Prod.Header = String.Format("등록 상품 — {0}", row.Row["name"]);
                }
                else
                {
                    m_iNidx = -1;
                    GrpHeader_Prod.Header = "등록 상품";
                }
                // Every change of master reloads the detail grid with the current category and
                // find filters.
                RefreshData_Prod();
            }

            /// <summary>
            /// Fills three unbound columns from other fields of the same row; nothing is set when
            /// o_type is NULL.
            /// </summary>
            private void dataGrid_event_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
            {
                if (e.IsGetData && e.GetListSourceFieldValue("o_type") != DBNull.Value)
                {
                    // o_type 0 means start_day and end_day are weekday numbers; any other value
                    // shows the number as it is.
                    int oType = Convert.ToInt32(e.GetListSourceFieldValue("o_type"));
                    // Example: o_type 0 and start_day 3 give the third weekday name in the switch;
                    // o_type 1 and start_day 15 give "15"; o_type 0 with a day outside 1 to 7
                    // gives an empty string.
                    if (e.Column == this.col1_start_day_name)
                    {
                        string targetDay = string.Empty;
                        if (e.GetListSourceFieldValue("start_day") != DBNull.Value)
                        {
                            int day = Convert.ToInt32(e.GetListSourceFieldValue("start_day"));
                            if (oType == 0)
                            {
                                switch (day)
                                {
                                    case 1: targetDay = "월요일"; break;
                                    case 2: targetDay = "화요일"; break;
                                    case 3: targetDay = "수요일"; break;
                                    case 4: targetDay = "목요일"; break;
                                    case 5: targetDay = "금요일"; break;
                                    case 6: targetDay = "토요일"; break;
                                    case 7: targetDay = "일요일"; break;
                                }
                            }
                            else
                            {
                                targetDay = day.ToString();
                            }
                        }
                        e.Value = targetDay;
                    }
                    // end_day follows the same rule as start_day.
                    if (e.Column == this.col1_end_day_name)
                    {
                        string targetDay = string.Empty;
                        if (e.GetListSourceFieldValue("end_day") != DBNull.Value)
                        {
                            int day = Convert.ToInt32(e.GetListSourceFieldValue("end_day"));
                            if (oType == 0)
                            {
                                switch (day)
                                {
                                    case 1: targetDay = "월요일"; break;
                                    case 2: targetDay = "화요일"; break;
                                    case 3: targetDay = "수요일"; break;
                                    case 4: targetDay = "목요일"; break;
                                    case 5: targetDay = "금요일"; break;
                                    case 6: targetDay = "토요일"; break;
                                    case 7: targetDay = "일요일"; break;
                                }
                            }
                            else
                            {
                                targetDay = day.ToString();
                            }
                        }
                        e.Value = targetDay;
                    }
                    // manual_order_yn true shows the first label, and false, NULL or a missing
                    // value shows the second.
                    if (e.Column == this.col1_manual_order_yn_name)
                    {
                        var yn = e.GetListSourceFieldValue("manual_order_yn");
                        e.Value = (yn != null && yn != DBNull.Value && (bool)yn) ? "가능" : "불가";
                    }
                }
            }

            /// <summary>
            /// 설      명 : 상품 목록에서 선택한 상품을 발주함에 등록
            /// </summary>
            private void btnMoveRight_Click(object sender, RoutedEventArgs e)
            {
                // Needs INPUT permission; moving catalog rows writes to the database at once.
                if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true) == false)
                {
                    return;
                }

                // Without a focused master there is no placeholder row, and the checks below never
                // reach the table.
                if (m_iNidx == -1)
                {
                    MessageBox.Show("발주함을 먼저 선택해주세요.", "확인");
                    return;
                }

                if (dataGrid_mid.SelectedItems.Count == 0)
                {
                    MessageBox.Show("등록할 상품을 선택해주세요.", "확인");
                    return;
                }

                int addCount = 0;
                int dupCount = 0;

                ProgressDialog dialog = null;
                // A progress dialog appears only when more than one product is moved.
                if (dataGrid_mid.SelectedItems.Count > 1)
                {
                    dialog = new ProgressDialog();
                    dialog.Show(this.Owner, Properties.Resources.Str04074, dataGrid_mid.SelectedItems.Count);
                }

                // Each selected catalog row is handled on its own; a failure on one does not stop
                // the rest.
                foreach (DataRowView drv in dataGrid_mid.SelectedItems)
                {
                    DataRow midRow = drv.Row;
                    int pcode = GMod.ConvertToInt(midRow["pcode"]);

                    // The duplicate check asks the database, so it also finds products that the
                    // detail grid's filters hide.
                    string sql = string.Format("SELECT COUNT(*) FROM han_schedules_ord_d WHERE nidx = {0} AND pcode = {1}", m_iNidx, pcode);
                    if (GMod.ConvertToInt(GVar.Db.ExecuteScalar(sql, false)) > 0)
                    {
                        // Duplicates are counted and skipped; they appear in the final message.
                        dupCount++;
                    }
                    else
                    {
                        // The placeholder is always the last row, and it is filled with the
                        // catalog product's fields before validation and insert.
                        DataRow newRow = m_dtTable_Prod.Rows[m_dtTable_Prod.Rows.Count - 1];
                        newRow["pcode"] = pcode;
                        newRow["pcode1"] = midRow["pcode1"];
                        newRow["pcode2"] = midRow["pcode2"];
                        newRow["pce_bcode1"] = midRow["pce_bcode1"];
                        newRow["pname"] = midRow["pname"];
                        newRow["pnorm"] = midRow["pnorm"];

                        // On failure RejectChanges clears the placeholder, which is still Added.
                        // That removes it, so a fresh placeholder is added in its place.
                        if (m_dbObject_Prod.IsValidInput(SaveMode.ADDNEW, newRow) == false)
                        {
                            // Also runs when validation fails, so one bad product leaves the table
                            // in the same shape it had before this product.
                            newRow.RejectChanges();
                            AddNewRow();
                        }
                        else if (m_dbObject_Prod.InsertRow(newRow) == true)
                        {
                            addCount++;
                            // After each successful insert a new placeholder is added, so the next
                            // product again finds a blank last row.
                            AddNewRow();
                            // The master count is recalculated after every insert, not once at the
                            // end.
                            UpdateEventProdCount(m_iNidx);
                        }
                        else
                        {
                            newRow.RejectChanges();
                            AddNewRow();
                        }
                    }

                    if (dialog != null)
                    {
                        dialog.Increase();
                    }
                }

                if (dialog != null)
                {
                    dialog.Close();
                }

                // The message counts only successful inserts and skipped duplicates; products that
                // fail validation or insert are in neither count.
                string msg = string.Format("{0}건 등록 완료.", addCount);
                if (dupCount > 0)
                {
                    msg += string.Format(" ({0}건 중복 제외)", dupCount);
                }
                FloatMsg.Show(msg, this, false);
            }
            private DataRow AddNewRow()
            {
                // m_dbObject_Prod makes the blank row in m_dtTable_Prod; btnMoveRight and
                // dataview_prod_CellValueChanged expect it at the end of the table.
                DataRow newRow = m_dbObject_Prod.GetNewRow(m_dtTable_Prod);

                // The placeholder gets the current master's nidx and the logged-in user as creator
                // and updater, so an insert needs no further filling of these fields.
                newRow["nidx"] = m_iNidx;
                newRow["data_creator"] = GVar.LoginUser.UserCode;
                newRow["data_updater"] = GVar.LoginUser.UserCode;

                return newRow;
            }
            /// <summary>
            /// 설      명 : 상품 검색 이벤트
            /// </summary>
            private void GridColumn_Pname_Validate(object sender, GridCellValidationEventArgs e)
            {
                // Runs when the pname cell's edit is validated; the typed text becomes the search
                // term for a product search window.
                DataRowView row = (DataRowView)e.Row;
                // Changes to rows use the list index, because m_dtTable_Prod.Rows is indexed by
                // list position and not by grid row handle.
                int nChangedListIndex = dataGrid_prod.GetListIndexByRowHandle(e.RowHandle);

                // pcode > 0 means the row already holds a product; then the search allows only one
                // choice, which replaces that product.
                bool bIsExistRowDelelte = ((int)row["pcode"] > 0);

                string search = (e.Value == null) ? string.Empty : e.Value.ToString();

                // A PC setting (default "False") picks between the short and the full product
                // search window; both get the same parameters.
                if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
                {
                    var _params = new ProductInformalFindWindow.Params(search);
                    _params.IsAllowMultiSelect = !bIsExistRowDelelte;

                    _params.IsAllowProdAddNew = false;
                    // The search gets this row's nidx along with the user's office and storehouse
                    // codes; adding new products from the search is turned off.
                    _params.Event_Nidx = (int)row["nidx"];
                    _params.Ocode = GVar.LoginUser.OfficeCode;
                    _params.Scode = GVar.LoginUser.StoreHouseCode;

                    IFindBox findBox = new ProductTable.DataFind();

                    // The chosen products are kept in m_prodFindedTable, which
                    // dataview_prod_CellValueChanged later walks through row by row.
                    m_prodFindedTable = TableBase.ShowMuitiFindWindow(findBox, _params, Window.GetWindow(this));
                }
                else
                {
                    var _params = new ProductFindWindow.Params(search);
                    _params.IsAllowMultiSelect = !bIsExistRowDelelte;

                    _params.IsAllowProdAddNew = false;
                    _params.Event_Nidx = (int)row["nidx"];
                    _params.Ocode = GVar.LoginUser.OfficeCode;
                    _params.Scode = GVar.LoginUser.StoreHouseCode;

                    IFindBox findBox = new ProductTable.DataFind();

                    // Same call as the short search; only the parameter type differs.
                    m_prodFindedTable = TableBase.ShowMuitiFindWindow(findBox, _params, Window.GetWindow(this));
                }

                if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0)
                {
                    // 찾기 팝업에서 상품을 선택하였음. 선택된 상품으로 수치를 셋팅한다.
                    // 처음 행인지 여부를 체크해서 처리 방법을 분리.
                    if (bIsExistRowDelelte == true) // 기존에 선택된 '상품'이 존재하므로 처리 흐름을 Gotofocus 이벤트로 넘기지 않고 그냥 넣는다.
                    {
                        // A replacement is written straight into the existing row, and the flag
                        // makes dataview_prod_CellValueChanged save it even if the name is the
                        // same.
                        m_bForceCellValueChanged = true;
                    }
                    else // 선택된 상품이 없으므로 처음 행이다. 중복 체크를 한다.
                    {
                        // For the placeholder, any chosen product already loaded in the detail
                        // grid rejects the whole choice.
                        if ((Check_ProductCode(m_prodFindedTable)) == false)
                        {
                            MessageBox.Show("이미 입력된 상품이 있습니다.\n확인 후 다시 선택하여 주십시오.", Properties.Resources.Str01055);
                            dataGrid_prod.View.HideEditor();

                            // After Enter the grid stays on the current cell, so the user can type
                            // again.
                            if (dataGrid_prod.IsEnterKeyPressed == true)
                            {
                                dataGrid_prod.StayCurrentCell(e);
                            }
                            return;
                        }
                    }


                    // Only the first chosen product goes into the edited row here; the rest are
                    // added by dataview_prod_CellValueChanged after it saves this one.
                    if (InputProduct(nChangedListIndex, m_prodFindedTable.Rows[0], true) == false)
                    {
                        dataGrid_prod.View.HideEditor();
                        if (dataGrid_prod.IsEnterKeyPressed == true)
                        {
                            dataGrid_prod.StayCurrentCell(e); // 현재 행을 유지 한다. (중요!!!)
                            return;                           // 현재 행 유지라면 에디터를 숨기지 않고 나간다.
                        }
                    }

                }
                else
                {
                    // 찾기 취소시 수치 복원.
                    dataGrid_prod.View.HideEditor();

                    if (dataGrid_prod.IsEnterKeyPressed == true)
                    {
                        dataGrid_prod.StayCurrentCell(e); // 현재 행을 유지 한다. (중요!!!)
                    }
                }
            }

            /// <summary>
            /// 설      명 : 상품 입력이 가능한지를 반환
            /// </summary>
            private bool Check_ProductCode(DataTable _dtTable)
            {
                // Compares each chosen product's code with the pcode of rows loaded in
                // m_dtTable_Prod; products hidden by the detail filters are not seen here.
                foreach (DataRow dr in _dtTable.Rows)
                {
                    // Returns false at the first match: with chosen codes 10 and 20 and a loaded
                    // row of pcode 20, the result is false. An empty chosen table gives true.
                    if (m_dtTable_Prod.Select("pcode = " + dr["code"].ToString()).Length > 0)
                    {
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// 설      명 : 상품 입력
            /// </summary>
            private bool InputProduct(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor)
            {
                // _listindex is a position in m_dtTable_Prod.Rows, which is why callers pass a
                // list index and not a grid row handle.
                DataRow dr = m_dtTable_Prod.Rows[_listindex];

                int nRowPcode = (int)dr["pcode"];

                int nfindPcode = (int)_prodFindedRow["code"];

                // Copies the product key and code fields from the search result's columns (code,
                // code1, code2) into the detail columns (pcode, pcode1, pcode2).
                dr["pcode"] = nfindPcode;
                dr["pcode1"] = _prodFindedRow["code1"];
                dr["pcode2"] = _prodFindedRow["code2"];
                dr["pce_bcode1"] = _prodFindedRow["pce_bcode1"];
                // While the pname cell is being edited, the name goes into the active editor so
                // the grid commits it as the cell's new value; otherwise it goes into the DataRow
                // directly.
                if (_isActiveEditor)
                {
                    dataGrid_prod.View.ActiveEditor.EditValue = _prodFindedRow["name"];
                }
                else
                {
                    dr["pname"] = _prodFindedRow["name"];
                }
                


                // Always returns true once the fields are copied.
                dr["pnorm"] = _prodFindedRow["norm"];
                return true;
            }


            /// <summary>
            /// 설      명 : 엔터키 입력시 에디팅 종료
            /// </summary>
            private void dataview_prod_PreviewKeyDown(object sender, KeyEventArgs e)
            {
                // Only Enter inside an open editor on the pname column is handled here.
                if (e.Key != Key.Return)
                {
                    return;
                }

                if (dataGrid_prod.View.ActiveEditor == null)
                {
                    return;
                }

				 string[] editColumns = { "pname" };
                if (!editColumns.Contains(dataGrid_prod.CurrentColumn.FieldName)) return;

                // thisValue is the cell's stored value and prevValue the editor's current text.
                string thisValue = string.Empty;
                string prevValue = string.Empty;
                if (dataGrid_prod.GetFocusedValue() != null)
                {
                    thisValue = dataGrid_prod.GetFocusedValue().ToString();
                }
                if (dataGrid_prod.View.ActiveEditor != null && dataGrid_prod.View.ActiveEditor.EditValue != null)
                {
                    prevValue = dataGrid_prod.View.ActiveEditor.EditValue.ToString();
                }
                // When both are empty, the editor is set to 1 and then to an empty string, so it
                // has changed value even though it ends empty.
                if (thisValue == string.Empty && prevValue == string.Empty)
                {
                    dataGrid_prod.View.ActiveEditor.EditValue = 1;
                    dataGrid_prod.View.ActiveEditor.EditValue = string.Empty;
                }
            }


            /// <summary>
            /// 설      명 : CellValueChanged 이벤트 핸들러
            /// </summary>
            /// <remarks>
            /// 현재 셀의 데이터가 변경되면 발생하는 이벤트.
            /// 추가행에 대해서는 Commit과 함께 발생하고, 기존 행에 대해서는 RowUpdated 이벤트와 함께 발생된다.
            /// </remarks>
            private void dataview_prod_CellValueChanged(object sender, CellValueChangedEventArgs e)
            {
                // Needs INPUT permission; without it the change is not written to the database.
                if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true) == false)
                {
                    return;
                }

                object newValue = e.Value;
                DataRow dr = ((DataRowView)e.Row).Row;

                // DBNull is replaced with a non-null default for the column's type, both in the
                // row and in the value compared below.
                if (newValue == DBNull.Value)
                {
                    newValue = GVar.Db.GetDbNotNullValue(m_dtTable_Prod.Columns[e.Column.FieldName].DataType);
                    dr[e.Column.FieldName] = newValue;
                }

                // An unchanged value stops here unless m_bForceCellValueChanged was set by a
                // replacement search.
                if (e.OldValue == newValue || e.OldValue.Equals(newValue) == true)
                {
                    if (m_bForceCellValueChanged == false)
                    {
                        return;
                    }
                }

                // The force flag applies to one change only.
                m_bForceCellValueChanged = false;

                // List index of the changed row; nNewListIndex moves down from it as more chosen
                // products are added.
                int nChangedListIndex = dataGrid_prod.GetListIndexByRowHandle(e.RowHandle);  // 그리드 리스트 인덱스. - 배열 변수에서 인덱스 위치를 가져 올때는 핸들을 사용하면 엉뚱한 값을 가져 올 수 있다. (중요!!!)
                int nNewListIndex = nChangedListIndex;                           // (옵션) 새로이 재선택된 위치. 셋팅되지 않는다면 기존 위치를 사용한다.


                // An Added row is the placeholder; only a change to its pname column starts an
                // insert.
                if (dr.RowState == DataRowState.Added) // 새로운 행
                {
                    if (e.Column.FieldName != "pname")
                    {
                        return;
                    }

                    ProgressDialog dialog = null;
                    // A progress dialog appears only when the search returned more than one
                    // product.
                    if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 1)
                    {
                        dialog = new ProgressDialog();
                        dialog.Show(this.Owner, Properties.Resources.Str04074, m_prodFindedTable.Rows.Count);
                    }
                    int cnt = 0;
                    int multiCnt = 0;

                    // _dr starts as the edited row and moves to each next row as more chosen
                    // products are written into them.
                    DataRow _dr = dr;

                    while (true)
                    {
                        // 데이터 검증 행 추가 실패시 변경전 값을 복원 한다.
                        if (m_dbObject_Prod.IsValidInput(SaveMode.ADDNEW, _dr) == false)
                        {
                            if (m_dbObject_Prod.LastInvalidErrMessage != "")
                            {
                                MessageBox.Show(m_dbObject_Prod.LastInvalidErrMessage);
                            }
                            else
                            {
                                MessageBox.Show(Properties.Resources.Str03985);
                            }
                            // A validation failure puts back the old value of the changed field
                            // and ends the loop; rows inserted earlier in the loop stay in the
                            // database.
                            _dr[e.Column.FieldName] = e.OldValue;
                            break;
                        }
                        else
                        {
                            if (m_dbObject_Prod.InsertRow(_dr) == true)
                            {
                                cnt++;
                                // A new placeholder is added only when the row just inserted was
                                // the last one, so there is always a blank row to fill next.
                                if (nNewListIndex == m_dtTable_Prod.Rows.Count - 1)
                                {
                                    AddNewRow();
                                }
                                multiCnt++;

                                // Example: three products chosen into the placeholder at index 5
                                // insert row 5, add row 6 and fill it with product 2, insert it,
                                // add row 7 with product 3, insert it, add row 8, then stop
                                // because multiCnt is 3.
                                if (m_prodFindedTable != null && multiCnt < m_prodFindedTable.Rows.Count)
                                {
                                    nNewListIndex++;
                                    // The next row is the placeholder that AddNewRow just added.
                                    _dr = m_dtTable_Prod.Rows[nNewListIndex];
                                    var rowHandle = dataGrid_prod.GetRowHandleByListIndex(nNewListIndex);

                                    // InputProduct reads m_dtTable_Prod.Rows at this argument, so
                                    // the list index is passed here, not the row handle.
                                    if (InputProduct(nNewListIndex, m_prodFindedTable.Rows[multiCnt], false) == false)
                                    {
                                        break;
                                    }

                                    if (dialog != null)
                                    {
                                        dialog.Increase();
                                    }
                                }
                                else
                                {
                                    // Ends the loop when every chosen product has been written, or
                                    // when there was no search result.
                                    break;
                                }
                            }
                            else
                            {
                                // A failed insert ends the loop and leaves that row as it is.
                                break;
                            }
                        }
                    }
                    if (dialog != null)
                    {
                        dialog.Close();
                    }



                    // The master count is recalculated once after all inserts.
                    UpdateEventProdCount(m_iNidx);
                }

                else // 기존 행이 변경 된 경우.
                {

                    // Existing rows with a pending Proposed version are committed first, so the
                    // changed value is the Current one that UpdateDetail sends.
                    if (dr.RowState == DataRowState.Unchanged && dr.HasVersion(DataRowVersion.Proposed))
                    {
                        dr.EndEdit();  // 변경 된 행을 현재 행으로 반영(커밋) 한다..($$$ 중요!! $$$)
                        // 현재 행이 Unchanged로 변하는 부분은, 셀의 값이 컬럼의 DataType과 맞지 않아서 DataAdaptor.Update시에 오류가 발생하는 점을
                        // 처리하기 위한 것으로 판단됨.
                        // - 강제 UnChanged.
                        // 그런데, 현재 행을 강제로 UnChanged를 만들기 때문에, e.Value 값이 넘어오지 않는다.
                        // 따라서 FindBox에서 넘어온 게 아닌 수정에 의한 CellValueChanged 이벤트 명령은 DataType 불일치를
                        // 해결하지 못하고 에러가 발생하게 되므로, newValue를 DataType으로 강제 변환 시켜 준다. - DataType에 맞지 않는 행을 강제로 Unchanged로 만든 후에 값을 바꾸어도 변경 행이 Unchanged로 남아 오류 발생.
                        // - newValue 를 변경하는 방법은, 편집 가능 여부를 주로 체크하는 BeginningEdit 이벤트 핸드러나, Validate 이벤트에서
                        //   새로운 편집 값이 정해질 때 설정 값을 만들어 EditValue를 변경 해 주면 된다.
                        //   이때 DataType과 맞지 않는 값은 강제로 변경해야 0건 수정 현상을 방지할 수 있다.
                        //   ====> 테스트로 d수치 int 컬럼에 빈 문자열("")을 넣으니, DBNull.Value로 자동 변환됨.
                    }

                    int nPcode = (int)dr["pcode"]; // 변경 전 상품코드

                    // A failed update puts back the row's original values, so the grid again
                    // matches the database.
                    if ((UpdateDetail(dr)) == false)
                    {
                        dr.RejectChanges();
                    }
                }
            }
            /// <summary>
            /// 설      명 : 수정
            /// </summary>
            private bool UpdateDetail(DataRow _dtRow)
            {
                // The original pcode is read before the change, so the database row is found by
                // its old product while the new values are written: replacing product 10 with 20
                // calls UpdateRow_New with the row (pcode 20) and 10. This needs a row with an
                // Original version, not a row that was only just added.
                int nOldPcode = (int)_dtRow["pcode", DataRowVersion.Original];
                // The current user becomes data_updater before validation, so this is saved along
                // with the change.
                _dtRow["data_updater"] = GVar.LoginUser.UserCode;

                // Validation failures show m_dbObject_Prod's own message, or a generic resource
                // message when it has none.
                if (m_dbObject_Prod.IsValidInput(SaveMode.EDIT, _dtRow) == false)
                {
                    if (m_dbObject_Prod.LastInvalidErrMessage != "")
                    {
                        MessageBox.Show(m_dbObject_Prod.LastInvalidErrMessage);
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Str03985);
                    }
                    return false;
                }
                else
                {
                    // UpdateRow_New gets the old pcode next to the changed row.
                    if (!m_dbObject_Prod.UpdateRow_New(_dtRow, nOldPcode))
                        return false;

                }

                return true;
            }



            /// <summary>
            /// 설      명 : 디테일 그리드 - gotfocus 이벤트 핸들러
            /// </summary>
            private void dataview_prod_GotFocus(object sender, RoutedEventArgs e)
            {
                // When the table holds only the placeholder and no editor is open, focusing the
                // grid opens the editor so typing starts a product search at once.
                if (m_dtTable_Prod != null && m_dtTable_Prod.Rows.Count == 1 && dataview_prod.ActiveEditor == null)
                {
                    dataview_prod.ShowEditor();
                }
                m_bFirstGridFocus = false;
            }

            /// <summary>
            /// 설      명 : 디테일 그리드에서 컬럼 포커스 변경 감지 이벤트 핸들러
            /// </summary>
            private void dataGrid_prod_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
            {
                // Column changes during start-up are ignored.
                if (!this.IsInitialized)
                {
                    return;
                }

                // 아래와 같은 조건시에만 Tab stop 컬럼 이동 동작을 수행처리한다.
                if (m_bFirstGridFocus == false &&                                                  // 포커스가 처음 실행이 아니어야 하며,
                    Keyboard.IsKeyDown(Key.Return) == false && dataGrid_prod.IsEnterKeyPressed == false)  // 엔터키가 눌린 상태가 아니어야 한다. - 새 자료 추가 조건
                {
                    return;
                }

                // Columns other than the single tab stop are skipped one cell at a time, so Enter
                // moves toward pname.
                if (IsTabStopColumn(e.NewColumn.FieldName) == false)
                {
                    dataview_prod.MoveNextCell();
                }
            }

            /// <summary>
            /// 설      명 : Tabstop 속성이 적용된 필드명 판정
            /// </summary>
            private bool IsTabStopColumn(string _fieldName)
            {
                // pname is the only column that opens a search and inserts rows.
                if (_fieldName == "pname")
                {
                    return true;
                }
                else
                    return false;
            }

            private void dataGrid_prod_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
            {
                // Selection follows the current row through the grid's own helper.
                dataGrid_prod.RowChangedSelection(e);
            }


            /// <summary>
            /// 설      명 : 상품 삭제 버튼
            /// </summary>
            private void btnDel_Prod_Click(object sender, RoutedEventArgs e)
            {
                // Deleting detail rows needs DEL permission.
                if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false, true, true) == false)
                    return;

                

                // DeleteDetail(false) deletes the selected rows, or the focused row when nothing
                // is selected.
                Cursor = Cursors.Wait;
                // 선택된 디테일 행이 있을 경우는 선택된 행만, 없을 경우 포커스 위치의 행을 삭제 한다.
                if (DeleteDetail(false) > 0)
                {
                    FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false);
                }

                // Focus goes back to the detail grid whether or not anything was deleted.
                dataGrid_prod.View.Focus();
                Cursor = Cursors.Arrow;
            }

            /// <summary>
            /// 설      명 : 디테일 선택 삭제
            /// </summary>
            /// <remarks>
            /// 사용자가 조건절에 의해 조회된 결과에서, 특정 행을 체크했을 경우 체크되지 않은 행은 삭제하지 않겠다는 의도로서,
            /// 삭제 명령 수행시 체크된 행에 대해서만 삭제 처리를 수행한다.
            /// ※ DB 테이블의 데이터가 조회 결과 행수보다 많아도, 사용자가 체크하지 않은 행에 대해서는 해당 명령은 아무 영향을 미치지 않음에 주의!
            ///    DataGrid에 표시 중인 행 중에서만 선택을 위한 체크 박스를 설정할 수 있기 때문이다.
            /// </remarks>
            private int DeleteDetail(bool _isAllDelete)
            {
                // Returns the number of rows deleted from the database and the table.
                if (m_dtTable_Prod == null)
                {
                    return 0;
                }

                // One row or fewer means only the placeholder, so there is nothing to delete.
                if (m_dtTable_Prod.Rows.Count <= 1)
                {
                    return 0;
                }

                bool bIsFocusedDelete = false;

                if (_isAllDelete == false)
                {
                    if (dataGrid_prod.SelectedItems.Count == 0)
                    {
                        // The focused row is selected here, and bIsFocusedDelete records that this
                        // selection must be cleared again if the delete is refused.
                        dataGrid_prod.SelectItem(dataview_prod.FocusedRowHandle); // 포커스된 행으로 선택을 강제로 등록 후 삭제 수행.
                        bIsFocusedDelete = true;
                    }
                }
                else
                {
                    // Deleting all selects every row, including the placeholder, which is
                    // unselected below.
                    dataGrid_prod.SelectAll();
                    bIsFocusedDelete = true;
                }

                // The placeholder is the last list row; a selection that is only the placeholder
                // is refused, and otherwise the placeholder is dropped from the selection.
                int lastRowHandle = dataGrid_prod.GetRowHandleByListIndex(m_dtTable_Prod.Rows.Count - 1);
                if (dataGrid_prod.SelectedItems.Count == 1 && dataGrid_prod.GetSelectedRowHandles()[0] == lastRowHandle)
                {
                    MsgBox.ShowInformation(Properties.Resources.MSG_DEL_LAST_ROW);
                    if (bIsFocusedDelete == true) // 강제로 선택을 만들었다면 선택을 지운다.
                    {
                        dataGrid_prod.UnselectAll();
                    }
                    return 0;
                }
                else
                {
                    dataGrid_prod.UnselectItem(lastRowHandle);
                }

                string title;
                string msg;
                if (!_isAllDelete)
                {
                    title = Properties.Resources.Str02600;
                    // The confirmation shows the selected count after the placeholder was
                    // unselected, so three products plus the placeholder ask about 3.
                    msg = string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGrid_prod.SelectedItems.Count);
                }
                else
                {
                    title = Properties.Resources.Str00003;
                    msg = string.Format("{0}", Properties.Resources.MSG_DEL_ALL_YN);
                }

                if (MsgBox.ShowYesNo(msg, title) == MessageBoxResult.No)
                {
                    if (bIsFocusedDelete == true) // 강제로 선택을 만들었다면 선택을 지운다.
                    {
                        dataGrid_prod.UnselectAll();
                    }
                    return 0;
                }

                // Keys are copied before deleting, as the existing comment explains; nidx and
                // pcode together point to one detail row in the database.
                string[] pcodes = new string[dataGrid_prod.SelectedItems.Count];  // 이유는 aeditor의 selecteditems 컬렉션은 내부에서 Datatable의 데이터 행이 삭제되면 즉시 갱신되므로, 루프 내에서 데이터를 삭제하면 검색 실패나 인덱스 넘침 오류가 발생한다. 따라서 삭제 행의 핵심 데이터를 임시로 보관해 놓은 후 삭제 한다.
                string[] nidxs = new string[dataGrid_prod.SelectedItems.Count];  // 이유는 aeditor의 selecteditems 컬렉션은 내부에서 Datatable의 데이터 행이 삭제되면 즉시 갱신되므로, 루프 내에서 데이터를 삭제하면 검색 실패나 인덱스 넘침 오류가 발생한다. 따라서 삭제 행의 핵심 데이터를 임시로 보관해 놓은 후 삭제 한다.

                int i = 0;
                int i2 = 0;
                foreach (DataRowView drv in dataGrid_prod.SelectedItems)
                {
                    // i and i2 always move together, so both arrays hold the same row at each
                    // index.
                    nidxs[i] = drv["nidx"].ToString();
                    pcodes[i2] = drv["pcode"].ToString();
                    i++;
                    i2++;
                }

                ProgressDialog dialog = null;
                // A progress dialog appears only when more than one row is deleted.
                if (pcodes.Length > 1)
                {
                    dialog = new ProgressDialog();
                    dialog.Show(this.Owner, Properties.Resources.Str04026, pcodes.Length);
                }
                int delcount = 0;
                // Each row is validated and deleted on its own; the first refusal or failure
                // returns the count so far, and rows deleted before it stay deleted.
                for (int ix = 0; ix < pcodes.Length; ix++)
                {
                    // 데이터 검증 실패시
                    if (m_dbObject_Prod.IsValidDelete(nidxs[ix], pcodes[ix]) == false)
                    {
                        if (m_dbObject_Prod.LastInvalidErrMessage != "")
                        {
                            MessageBox.Show(m_dbObject_Prod.LastInvalidErrMessage);
                        }
                        else
                        {
                            MessageBox.Show(Properties.Resources.Str03985);
                        }
                        return delcount;
                    }
                    else if (m_dbObject_Prod.DeleteRow(nidxs[ix], pcodes[ix]) == false)
                    {
                        return delcount;
                    }
                    // 데이터 삭제 성공시
                    else
                    {
                        delcount++;
                        // After the database delete succeeds, the row is removed from
                        // m_dtTable_Prod by its pcode key.
                        GVar.Db.DataRowDelete(m_dtTable_Prod, pcodes[ix]);
                        if (dialog != null)
                        {
                            dialog.Increase();
                        }
                    }
                }

                // The master count is recalculated once after the loop, and only if something was
                // deleted.
                if (delcount > 0)
                {
                    UpdateEventProdCount(m_iNidx);
                }

                if (dialog != null)
                {
                    dialog.Close();
                }
                return delcount;
            }
            private void btnMultiEdit_Click(object sender, RoutedEventArgs e)
            {
                // Editing selected rows needs INPUT permission.
                if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true) == false)
                    return;

                Cursor = Cursors.Wait;

                // Uses the default selection mode, which checks the selection and asks for
                // confirmation first.
                MutilEdit();

                Cursor = Cursors.Arrow;
            }

            /// <summary>
            /// 설      명 : 디테일 선택 수정
            /// </summary>
            /// <remarks>
            /// 사용자가 조건절에 의해 조회된 결과에서, 특정 행을 체크했을 경우 체크되지 않은 행은 수정하지 않겠다는 의도로서,
            /// 수정 명령 수행시 체크된 행에 대해서만 수정 처리를 수행한다.
            /// ※ DB 테이블의 데이터가 조회 결과 행수보다 많아도, 사용자가 체크하지 않은 행에 대해서는 해당 명령은 아무 영향을 미치지 않음에 주의!
            ///    DataGrid에 표시 중인 행 중에서만 선택을 위한 체크 박스를 설정할 수 있기 때문이다.
            /// </remarks>
            private bool MutilEdit(bool bItemAll = false)
            {
                // Selection mode: validate the selection, confirm, then save each selected row
                // through UpdateDetail, which also stamps the current user as updater.
                if (!bItemAll)
                {
                    string title = Properties.Resources.Str05811;
                    // IsValidSelectedEdit also removes the placeholder from the selection.
                    if (!IsValidSelectedEdit(title)) return false;

                    if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str05812, title, dataGrid_prod.SelectedItems.Count), title) == MessageBoxResult.No)
                        return false;

                    // In this mode a progress dialog is always shown, even for a single row.
                    ProgressDialog dialog = null;
                    dialog = new ProgressDialog();
                    dialog.Show(this.Owner, Properties.Resources.Str05810, dataGrid_prod.SelectedItems.Count);

                    foreach (DataRowView drv in dataGrid_prod.SelectedItems)
                    {
                        DataRow selRow = drv.Row;

                        if (!UpdateDetail(selRow))
                        {
                            // A failed row gets its original values back, and the loop goes on
                            // with the next one.
                            selRow.RejectChanges();
                        }


                        if (dialog != null)
                        {
                            dialog.Increase();
                        }
                    }

                    if (dialog != null)
                    {
                        dialog.Close();
                    }
                }
                else
                {
                    // All-rows mode saves every row except the last one, the placeholder, with no
                    // confirmation.
                    for (int i = 0; i < m_dtTable_Prod.Rows.Count - 1; i++)
                    {
                        DataRow dr = m_dtTable_Prod.Rows[i];

                        if (UpdateDetail(dr) == false)
                        {
                            dr.RejectChanges();
                        }
                    }
                }

                // Returns true even when some rows failed; false only when the selection check or
                // the confirmation stops it.
                return true;
            }

            private bool IsValidSelectedEdit(string _title)
            {
                // Refuses when the table holds only the placeholder, when nothing is selected, or
                // when only the placeholder is selected; each refusal shows the title plus one
                // resource message.
                if (m_dtTable_Prod.Rows.Count <= 1)
                {
                    MsgBox.ShowInformation(_title + Properties.Resources.Str04349);
                    return false;
                }

                int lastRowHandle = dataGrid_prod.GetRowHandleByListIndex(m_dtTable_Prod.Rows.Count - 1);
                if (dataGrid_prod.SelectedItems.Count == 0)
                {
                    MsgBox.ShowInformation(_title + Properties.Resources.Str04349);
                    return false;
                }
                else if (dataGrid_prod.SelectedItems.Count == 1 && dataGrid_prod.GetSelectedRowHandles()[0] == lastRowHandle)
                {
                    MsgBox.ShowInformation(_title + Properties.Resources.Str04349);
                    return false;
                }
                else
                {
                    // On success the placeholder is removed from the selection, a side effect
                    // MutilEdit relies on.
                    dataGrid_prod.UnselectItem(lastRowHandle);
                }

                return true;
            }

            private void UpdateEventProdCount(int nidx)
            {
                // Both tables must be loaded; otherwise the displayed count is left alone.
                if (m_dtTable_Event == null || m_dtTable_Prod == null)
                {
                    return;
                }

                // Finds the master row by nidx in the loaded master table; a master not shown
                // (filtered or hidden) is skipped.
                DataRow[] rows = m_dtTable_Event.Select("nidx = " + nidx);
                if (rows.Length == 0)
                {
                    return;
                }

                // Counts loaded detail rows with pcode > 0, which leaves out a placeholder without
                // a product: three products plus the placeholder give 3. Because only loaded rows
                // count, the number follows the detail grid's category and find filters.
                var cnt = m_dtTable_Prod.Select("pcode > 0").Length;

                rows[0]["prod_count"] = cnt;
                // The local value is set and the grid refreshed, with no new database query.
                dataGrid_event.RefreshData();
            }

            /// <summary>
            /// 설      명 : 발주함 검색
            /// </summary>
            private void txtFind_Event_KeyDown(object sender, KeyEventArgs e)
            {
                // Enter in the master find box reruns the master query, and marking the key
                // handled stops any further handling of it.
                if (e.Key == Key.Return)
                {
                    RefreshData_Event();
                    e.Handled = true;
                }
            }

            /// <summary>
            /// 설      명 : 발주함의 검색 조건 설정
            /// </summary>
            private void btnFindSetup_Event_Click(object sender, RoutedEventArgs e)
            {
                // Opens the column setup anchored at the button; the new choice takes effect on
                // the next query.
                m_FindSetupWindow_Event.ShowDialog(btnFindSetup_Event, HorizontalAlignment.Center);
            }

            private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
                // The first selection, made in Window_Loaded with nothing removed, is ignored
                // here.
                if (e.RemovedItems.Count == 0)
                {
                    return;
                }

                // The index is saved as text, the same form Window_Loaded parses back; with no
                // selected value the stored setting is written back unchanged.
                if (cmbHideData.SelectedValue != null)
                {
                    m_cfgForm.SetValue("cmbHideData", cmbHideData.SelectedIndex.ToString());
                }
                else
                {
                    m_cfgForm.SetValue("cmbHideData", m_cfgForm.GetValue("cmbHideData", "1"));
                }

                // Reruns the master query through the query button's click path.
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }

            /// <summary>
            /// 설      명 : 상품 텍스트배스 상품분류 변경 이벤트
            /// </summary>
            private void cmbProduct_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
                // Ignores the first selection and changes while the combobox still has no items.
                if (e.RemovedItems.Count == 0 || cmbProduct.Items.Count == 0)
                {
                    return;
                }

                if (cmbProduct.SelectedValue != null)
                {
                    // Saves the category value so Window_Loaded restores it next time.
                    m_cfgForm.SetValue("cmbProduct", cmbProduct.SelectedValue.ToString());
                }
                else
                {
                    m_cfgForm.SetValue("cmbProduct", m_cfgForm.GetValue("cmbProduct", "-1"));
                }
                // Reloads only the detail grid for the current master with the new category.
                RefreshData_Prod();
            }

            /// <summary>
            /// 설      명 : 상품명 찾기(돋보기) 버튼 클릭
            /// </summary>
            private void btnProduct_Click(object sender, RoutedEventArgs e)
            {
                // Setting SelectedValue after OK raises cmbProduct_SelectionChanged, which saves
                // the value and reloads the detail grid.
                ProductCategoryPopUpWindow popup = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH) { Owner = this.Owner };
                bool? bResult = popup.ShowDialog();
                if (bResult == true)
                {
                    cmbProduct.SelectedValue = popup.Code2_Sub_Result;
                }
            }

            /// <summary>
            /// 설      명 : 상품검색 종료
            /// </summary>
            private void txtFind_Prod_KeyDown(object sender, KeyEventArgs e)
            {
                // Enter in the detail find box reloads the detail grid with the current filters.
                if (e.Key == Key.Return)
                {
                    RefreshData_Prod();
                    e.Handled = true;
                }
            }

            /// <summary>
            /// 설      명 : 상품번호의 검색 조건 설정
            /// </summary>
            private void btnFindSetup_Prod_Click(object sender, RoutedEventArgs e)
            {
                // Column setup for the detail search; used on the next RefreshData_Prod.
                m_FindSetupWindow_Prod.ShowDialog(btnFindSetup_Prod, HorizontalAlignment.Center);
            }

            /// <summary>
            /// 설      명 : 상품번호의 검색 조건 설정
            /// </summary>
            private void btnFindSetup_Mid_Click(object sender, RoutedEventArgs e)
            {
                // Column setup for the catalog search; used on the next RefreshData_Mid.
                m_FindSetupWindow_Mid.ShowDialog(btnFindSetup_Mid, HorizontalAlignment.Center);
            }
            /// <summary>
            /// 설      명 : 상품검색 종료
            /// </summary>
            private void txtFind_Mid_KeyDown(object sender, KeyEventArgs e)
            {
                // Enter in the catalog find box reloads the catalog.
                if (e.Key == Key.Return)
                {
                    RefreshData_Mid();
                    e.Handled = true;
                }
            }
            private void cmbProduct_Mid_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
                // The same guards as cmbProduct_SelectionChanged, for the catalog's category
                // filter.
                if (e.RemovedItems.Count == 0 || cmbProduct_Mid.Items.Count == 0)
                {
                    return;
                }

                if (cmbProduct_Mid.SelectedValue != null)
                {
                    // Saved under its own key, separate from the detail grid's category.
                    m_cfgForm.SetValue("cmbProduct_Mid", cmbProduct_Mid.SelectedValue.ToString());
                }
                else
                {
                    m_cfgForm.SetValue("cmbProduct_Mid", m_cfgForm.GetValue("cmbProduct_Mid", "-1"));
                }
                // Reloads only the catalog.
                RefreshData_Mid();
            }

            /// <summary>
            /// 설      명 : 상품명 찾기(돋보기) 버튼 클릭
            /// </summary>
            private void btnProduct_Mid_Click(object sender, RoutedEventArgs e)
            {
                // Choosing a category here sets the catalog filter and so raises
                // cmbProduct_Mid_SelectionChanged.
                ProductCategoryPopUpWindow popup = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH) { Owner = this.Owner };
                bool? bResult = popup.ShowDialog();
                if (bResult == true)
                {
                    cmbProduct_Mid.SelectedValue = popup.Code2_Sub_Result;
                }
            }

            private void btnPrint_Click(object sender, RoutedEventArgs e)
            {
            }

            private void btnExcel_Click(object sender, RoutedEventArgs e)
            {
                // Exports the detail grid (dataGrid_prod), not the master grid.
                GMod.ExportToExcel(this.dataGrid_prod, false, String.Empty);
            }

            private void btnCopy_Click(object sender, RoutedEventArgs e)
            {
                // Moves focus onto the button before reading the focused master row, so any open
                // grid editor loses focus first.
                if (btnCopy.IsFocused == false)
                {
                    btnCopy.Focus(); // 포커스가 강제 이동
                }

                string newName = string.Empty;
                // The master to copy is the focused row; with none, the user is told and nothing
                // is copied.
                string nidx = GetRowKey(dataGrid_event.View.FocusedRowHandle);
                int _nNewNidx = -1;

                if (nidx == null)
                {
                    MessageBox.Show(Properties.Resources.Str09291);
                    return;
                }

                string log = "복사할 새로운 발주함 명을 입력하여 주십시오.";
                var row = dataGrid_event.GetRow(dataGrid_event.View.FocusedRowHandle) as System.Data.DataRowView;
                // The prompt names the source master, whose detail products are copied.
                log = log + "\n\n상품내역은 현재 선택된 발주함명" + "\n[" + row.Row["name"].ToString() + "]에서 복사가 됩니다.";

                newName = InputBox.Show(this.Owner, log, string.Empty, "발주함 복사");

                // The 50 limit is measured by StringUtil.GetKoreanLength, not by string.Length.
                if (StringUtil.GetKoreanLength(newName) > 50)
                {
                    MessageBox.Show("한글로 최대 50자 까지 입력됩니다.");
                    return;
                }
                if (MsgBox.ShowYesNo("정말 선택한 발주함을 [" + newName + "]명으로 복사하시겠습니까?", "발주함 복사") == MessageBoxResult.No)
                {
                    return;
                }

                // Returns the new master's key, or -1 when the master row could not be inserted.
                _nNewNidx = copyEventData(nidx, newName);

                if (_nNewNidx != -1)
                {
                    // The new master is read and appended to the grid without a full reload.
                    RefreshSheet_Event_Row(_nNewNidx);
                }
                else
                {
                    MessageBox.Show("발주함 복사를 실패하였습니다.", "확인");
                }
            }

            private void RefreshSheet_Event_Row(int _iNewNidx)
            {
                // Same single-row read and append as the ADDNEW branch of RefreshSheetRow, but
                // with an int key.
                string sql = string.Format("{0} WHERE a.nidx = {1}", GetSqlSelect_Event(), _iNewNidx.ToString());
                DataRow dr = GVar.Db.GetDataRow(sql);

                m_dtTable_Event.ImportRow(dr);
                dataGrid_event.SelectedItem = dataGrid_event.GetRowByListIndex(m_dtTable_Event.Rows.Count - 1); // 열을 맨 뒤로 Import하기 때문에 새로 추가된 열은 맨 뒤에 자동으로 붙는다. 따라서 그리드의 행의 마지막 내용으로 변경.

            }

            private int copyEventData(string _iNidx, string sName)
            {
                string sql = string.Empty;
                int iLastKey = -1;
                // Doubles backslashes and single quotes for the SQL literal, so a'b is written as
                // a''b; a null name becomes empty.
                string safeName = (sName ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");

                // INSERT ... SELECT copies the source master's schedule fields under the new name,
                // with the current time and user as creator and updater. hidden and
                // manual_order_yn are not in the column list, so they take the table's defaults.
                sql = "INSERT INTO han_schedules_ord_m (name, o_type, start_day, end_day, start_time, end_time, release_day, closing_date, remarks, data_created, data_creator, data_updated, data_updater)";
                sql += " SELECT '" + safeName + "', o_type, start_day, end_day, start_time, end_time, release_day, closing_date, remarks, NOW(), " + GVar.LoginUser.UserCode + ", NOW(), " + GVar.LoginUser.UserCode;
                sql += " FROM han_schedules_ord_m";
                sql += " WHERE nidx = " + _iNidx;

                if (GVar.Db.ExecuteNonQuery(sql) > 0)
                {
                    // The new master's key comes from the last insert ID on the same connection;
                    // it is read right after the master insert, before the detail insert runs.
                    iLastKey = GVar.Db.GetLastInsertID();

                    // Copies every product of the source master to the new key; a source with no
                    // products inserts nothing here.
                    sql = "INSERT INTO han_schedules_ord_d (nidx, pcode, data_created, data_creator)";
                    sql += " SELECT " + iLastKey + ", pcode, NOW(), " + GVar.LoginUser.UserCode;
                    sql += " FROM han_schedules_ord_d";
                    sql += " WHERE nidx = " + _iNidx;

                    GVar.Db.ExecuteNonQuery(sql);
                }

                // The new key is returned once the master insert succeeds, whatever the detail
                // copy affected.
                return iLastKey;
            }
        }
    }
