/*
 * Manages promotional prices on one MDI screen with three linked grids: promotions, the customers
 * registered to the selected promotion, and that promotion's products with their special prices.
 * Focusing a promotion row stores its nidx and ocode in m_iNidx and m_iOcode, and every customer
 * and product query, link insert, delete and print reads them, with -1 meaning none. Customer
 * check boxes insert or remove event_x_customer rows in SQL, while product edits go through
 * Event_X_ProductTable. Window_Loaded fills filters and restores layouts, ContentRendered checks
 * permission and runs the first query, and Closing saves layouts and pane widths.
 */
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main {
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class EventPriceManageUC : MdiChildCommon {
        #region Fields

        /// <summary>
        /// Data object for the promotion table. DataDelete removes a promotion through it, and
        /// GetRowKey reads the column named by its KeyField.
        /// </summary>
        private J3Main.DbObject.EventPriceTable m_dbObject_Event;
        /// <summary>
        /// Data object for promotion products. It creates the blank entry row and validates,
        /// inserts, updates and deletes product links for the product grid.
        /// </summary>
        private J3Main.DbObject.Event_X_ProductTable m_dbObject_Prod;

        /// <summary>
        /// Backing tables of the promotion, customer and product grids. Each refresh disposes the
        /// previous table before replacing it with a new query result.
        /// </summary>
        private DataTable m_dtTable_Event;
        private DataTable m_dtTable_Cust;
        private DataTable m_dtTable_Prod;
        /// <summary>
        /// Rows picked in the last product search. GridColumn_Pname_Validate sets it, and
        /// CellValueChanged reads it to insert every pick after the first into the following rows.
        /// </summary>
        private DataTable m_prodFindedTable = null;

        /// <summary>
        /// Per-user settings of this screen. The grid config is looked up by this config's ID and
        /// is handed to all three grids' SetMjStyle.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// One search setup window per grid. Each turns its text box into an extra SQL condition
        /// over the fields added to it in Window_Loaded.
        /// </summary>
        private FindSetupWindow m_FindSetupWindow_Event;
        private FindSetupWindow m_FindSetupWindow_Cust;
        private FindSetupWindow m_FindSetupWindow_Prod;

        /// <summary>
        /// Lets the next CellValueChanged treat an unchanged value as a change. It is set when a
        /// product is picked again for a row that already holds one, and is reset after one use.
        /// </summary>
        private bool m_bForceCellValueChanged = false;
        /// <summary>
        /// Checked together with the Enter key state in dataGrid_prod_CurrentColumnChanged to
        /// decide whether non-tab-stop columns are skipped; GotFocus sets it to false.
        /// </summary>
        private bool m_bFirstGridFocus = false;
        /// <summary>
        /// Column of the 0/1 registered flag computed in GetSqlSelect_Cust. The single, multi and
        /// all-customer registration paths read it to decide between insert and delete.
        /// </summary>
        private const string REGIST_FIELD_NAME = "regist";

        /// <summary>
        /// Key and branch code of the current promotion row, or -1 for each when no row is current.
        /// Customer and product queries, link inserts and deletes, and printing all read these two.
        /// </summary>
        private int m_iNidx;
        private int m_iOcode;

        #endregion Fields

        #region [Constructors]

        /// <summary>
        /// Creates the data objects, settings and search windows only. No data is loaded here; the
        /// first query runs in Window_ContentRendered after the permission check.
        /// </summary>
        public EventPriceManageUC() {
            InitializeComponent();

            m_dbObject_Event = new J3Main.DbObject.EventPriceTable(GVar.Db);
            m_dbObject_Prod = new J3Main.DbObject.Event_X_ProductTable(GVar.Db);
            // Grid layouts are looked up by the form config's ID, so they are stored with this
            // screen's own settings.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // -1 stands for no promotion selected until the first row becomes current.
            // RefreshData_Prod and the customer join both rely on that value.
            m_iNidx = -1;
            m_iOcode = -1;

            // Each search window is built from the same settings call but keeps its own field
            // list, added in Window_Loaded.
            m_FindSetupWindow_Event = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID(), 1));
            m_FindSetupWindow_Cust = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID(), 1));
            m_FindSetupWindow_Prod = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID(), 1));
        }

        #endregion [Constructors]

        #region [MemberFunction-WindowForm]

        //**********************************************************************
        // 창이 열릴때.
        //**********************************************************************

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // When the common load step reports failure, the screen closes before any combo is
            // filled or any grid is styled.
            if (LoadedCommon(m_cfgForm) == false) {
                Close();
                return;
            }

            // The Allalor add-on shows the price number combo, the import button and the customer
            // category filter, and restores the last category chosen in that filter.
            if (GVar.ConfigDB.AddonAllalor) {
                SetPriceNoCombo();
                btnEventPriceImport.Visibility = System.Windows.Visibility.Visible;
                dck_CustCate.Visibility = System.Windows.Visibility.Visible;
                FillComboBoxUtil.Fill(cmbCustCateCode, CustomerCategoryTable.GetFillComboBoxData("customer_category"), Properties.Resources.Str01661, m_cfgForm.GetValue("거래처관리_분류변경", "-1"));
            }

            if (GVar.ConfigDB.AddonMarsaYn) {
                btnEventPriceImport.Visibility = System.Windows.Visibility.Visible;
            }

            btnEventPriceImport.Visibility = System.Windows.Visibility.Visible;

            // The expander state is stored as the text of a bool and parsed back here; the default
            // "False" keeps it collapsed on first use.
            expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1", false.ToString()));

            // Grid layouts are restored before the filter combos are filled, because those combos
            // trigger queries as they change.
            InitSpread();

            // With the office-director add-on the office list is built with 1 instead of 0 as its
            // second argument; either way the login user's office is preselected.
            if (GVar.ConfigDB.AddonOfficesDirector) {
                FillComboBoxUtil.Fill(this.cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 1, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            } else {
                FillComboBoxUtil.Fill(this.cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }

            // Only administrators get the office combo enabled here; for others it keeps the state
            // set in XAML.
            if (GVar.LoginUser.IsAdmin) {
                this.cmbOfficeCategory.IsEnabled = true;
            }

            // Promotions are searched by name with LIKE, and the last search choices are restored.
            m_FindSetupWindow_Event.AddA("a.name", Properties.Resources.Str01849, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_Event.LoadRecentSetting();
            m_FindSetupWindow_Event.Owner = this.Owner;
            // Restoring the saved index can raise cmbState_SelectionChanged; that handler ignores
            // changes with no removed item, so no customer query starts here.
            cmbState.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbState", "0"));

            // Customers are searched by code1 as an exact match and by name or alias with LIKE.
            m_FindSetupWindow_Cust.AddA("a.code1", Properties.Resources.Str00634, FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow_Cust.AddA("a.comp_name", Properties.Resources.Str00516, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_Cust.AddA("a.comp_alias", Properties.Resources.Str00170, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_Cust.LoadRecentSetting();
            m_FindSetupWindow_Cust.Owner = this.Owner;

            // Only the exact text "False" turns rectangle selection off; any other saved text,
            // including a missing key's default, is compared the same way.
            if (m_cfgForm.GetValue("chkShowRectangle", "False") == "False") {
                chkShowRectangle.IsChecked = false;
                dataview_cust.ShowSelectionRectangle = false;
            } else {
                chkShowRectangle.IsChecked = true;
                dataview_cust.ShowSelectionRectangle = true;
            }

            //productControl
            FillComboBoxUtil.Fill(
                this.cmbProduct,
                ProductCategoryTable.GetFillComboBoxData(true),
                FillComboBoxUtil.TopItemType.ALL,
                m_cfgForm.GetValue("cmbProduct", ProductCategoryTable.GetCateGoryMinValue()));

            // The product sort choices. RefreshData_Prod switches on SelectedIndex 0 to 4, so the
            // order of these entries must match its ORDER BY branches.
            List<KeyValuePair<int, string>> Source = new List<KeyValuePair<int, string>>();
            Source.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00909));   // 품번순
            Source.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00908));   // 품명순
            Source.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str00901));   // 상품코드순
            // Keys 2 are shared by the last three entries; sorting uses SelectedIndex, so the key
            // values have no effect.
            Source.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str09131));   // 자주 기입한 순
            Source.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str13039));   // 규격순
            cmbOrderBy_Prod.ItemsSource = Source;
            // The saved sort index is restored; changing it later is saved under the same key by
            // cmbOrderBy_Prod_SelectionChanged.
            cmbOrderBy_Prod.SelectedIndex = int.Parse(m_cfgForm.GetValue("정렬기준_상품", "0"));

            // Product search fields: the code number matches exactly and every other field matches
            // with LIKE.
            m_FindSetupWindow_Prod.AddA("p.code1", Properties.Resources.Str00270, FindSetupWindow.OperatorType.EQUAL, true);        // 코드번호
            m_FindSetupWindow_Prod.AddA("p.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.LIKE, true);       // 상품번호
            m_FindSetupWindow_Prod.AddA("p.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE, true);        // 품명
            m_FindSetupWindow_Prod.AddA("p.norm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.LIKE, true);        // 규격
            m_FindSetupWindow_Prod.AddA("p.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.LIKE, true);     // 비고
            m_FindSetupWindow_Prod.AddA("p.unit", Properties.Resources.Str00070, FindSetupWindow.OperatorType.LIKE, true);        // 단위
            m_FindSetupWindow_Prod.AddA("p.pce_bcode1", Properties.Resources.Str00082, FindSetupWindow.OperatorType.LIKE, true);   // 상품바코드
            m_FindSetupWindow_Prod.LoadRecentSetting();
            m_FindSetupWindow_Prod.Owner = this.Owner;

            //거래처
            FillComboBoxUtil.Fill(this.cmbGroup1, CustomerCategoryTable.GetFillComboBoxData("customer_category"), Properties.Resources.Str01661, m_cfgForm.GetValue("cmbGroup1", "-1"));
            // The three customer category filters. A selection at index 0 adds no condition in
            // RefreshData_Cust; -1 is the saved default for each.
            FillComboBoxUtil.Fill(this.cmbGroup2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), Properties.Resources.Str01663, m_cfgForm.GetValue("cmbGroup2", "-1"));
            FillComboBoxUtil.Fill(this.cmbGroup3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), Properties.Resources.Str01664, m_cfgForm.GetValue("cmbGroup3", "-1"));

            // Restores the customer hidden-data filter; index 0 shows all customers.
            cmbCustHideData.SelectedIndex = int.Parse(m_cfgForm.GetValue("거래처_숨김자료조건변경", "0"));
        }

        //**********************************************************************
        // Grid 초기화. (그리드 컬럼 추가. 스타일, 정렬, 문자포멧 등)
        //**********************************************************************

        private void InitSpread() {
            // The three grids are styled first and the saved pane widths are applied afterwards.
            InitSpread_Event();
            InitSpread_Cust();
            InitSpread_Prod();

            // Saved pixel widths come back as star weights, so saved widths of 300, 600 and 300
            // give a 1:2:1 split whatever the current window size.
            GridLength defaultGridcol1Width = new GridLength(GMod.ConvertToDouble(m_cfgForm.GetValue("gridcol1Width", "0")), GridUnitType.Star);
            GridLength defaultGridcol2Width = new GridLength(GMod.ConvertToDouble(m_cfgForm.GetValue("gridcol2Width", "0")), GridUnitType.Star);
            GridLength defaultGridcol3Width = new GridLength(GMod.ConvertToDouble(m_cfgForm.GetValue("gridcol3Width", "0")), GridUnitType.Star);

            // A stored width of 0, or no stored width, keeps the star widths from XAML.
            if (defaultGridcol1Width.Value != 0) {
                gridcol1.Width = defaultGridcol1Width;
            }

            if (defaultGridcol2Width.Value != 0) {
                gridcol2.Width = defaultGridcol2Width;
            }

            if (defaultGridcol3Width.Value != 0) {
                gridcol3.Width = defaultGridcol3Width;
            }
        }

        //**********************************************************************
        // Grid 초기화. (그리드 컬럼 추가. 스타일, 정렬, 문자포멧 등)
        //**********************************************************************

        private void InitSpread_Event() {
            // The promotion grid gets the same grid config as the other two grids.
            dataGrid_event.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.CHECKLIST);

            // The creator and updater columns both draw employee names from the same lookup list.
            cmbColDataCreator_event.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater_event.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            // The promotion value column is formatted with the configured number of price
            // decimals.
            dataGrid_event.SetColumnTypeNumber("e_price", GVar.ConfigDB.OptPriceDecNum);

            // The time columns are hidden and removed from the column chooser without the Allalor
            // add-on, because GetSqlSelect_Event selects them only with it.
            if (!GVar.ConfigDB.AddonAllalor) {
                dataGrid_event.Columns.GetColumnByFieldName("start_time").Visible = false;
                dataGrid_event.Columns.GetColumnByFieldName("end_time").Visible = false;
                dataGrid_event.Columns.GetColumnByFieldName("start_time").ShowInColumnChooser = false;
                dataGrid_event.Columns.GetColumnByFieldName("end_time").ShowInColumnChooser = false;
            }
        }

        //**********************************************************************
        // Grid 초기화. (그리드 컬럼 추가. 스타일, 정렬, 문자포멧 등)
        //**********************************************************************

        private void InitSpread_Cust() {
            // Only the style is set; the customer grid's columns come from XAML.
            dataGrid_cust.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.CHECKLIST);
        }

        //**********************************************************************
        // Grid 초기화. (그리드 컬럼 추가. 스타일, 정렬, 문자포멧 등)
        //**********************************************************************

        private void InitSpread_Prod() {
            // Creator and updater columns of the product grid use the same employee list as the
            // promotion grid.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            dataGrid_prod.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);

            // The promotional price uses the price decimals while the purchase and sale prices use
            // the amount decimals.
            dataGrid_prod.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid_prod.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_prod.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptAmtDecNum);

            // price_no is selected in GetSqlSelect_Prod only with the Allalor add-on, so its
            // column is hidden otherwise.
            if (!GVar.ConfigDB.AddonAllalor) {
                dataGrid_prod.Columns.GetColumnByFieldName("price_no").Visible = false;
                dataGrid_prod.Columns.GetColumnByFieldName("price_no").ShowInColumnChooser = false;
            }

            // The ten user-defined columns take their headers from the database config. An empty
            // name falls back to a resource text plus the number, for example that text followed
            // by 3 for the third column.
            for (int i = 1; i <= 10; i++) {
                string fieldName = GVar.ConfigDB.GetValue("상품추가항목명칭_" + i.ToString(), "");
                if (fieldName != string.Empty) {
                    dataGrid_prod.Columns["user_define" + i.ToString()].Header = fieldName;
                } else {
                    dataGrid_prod.Columns["user_define" + i.ToString()].Header = Properties.Resources.Str01794 + i.ToString();
                }
            }

            // buyrate is shown only with the Goldentr add-on, which is also when GetSqlSelect_Prod
            // selects it and CalcBuyRate fills it.
            if (GVar.ConfigDB.AddonGoldentr) {
                dataGrid_prod.Columns.GetColumnByFieldName("buyrate").Visible = true;
                dataGrid_prod.Columns.GetColumnByFieldName("buyrate").ShowInColumnChooser = true;
            }
        }

        //**********************************************************************
        // 프로그램이 완전히 로드되면 발생.
        //**********************************************************************

        private void Window_ContentRendered(object sender, EventArgs e) {
            // Without view permission the screen closes before any query runs.
            if (GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true) == false) {
                Close();
                return;
            }

            // The first query runs only after the view permission check passes.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        //**********************************************************************
        // 창이 닫혀질때 발생.
        //**********************************************************************

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e) {
            // Saves the form settings and each grid's layout, then the pane widths, and closes the
            // three search windows that belong to this screen.
            ClosingCommon(m_cfgForm);
            dataGrid_event.MjSaveLayout();
            dataGrid_cust.MjSaveLayout();
            dataGrid_prod.MjSaveLayout();

            // Pane widths are read from ActualWidth here, while the panes are still laid out.
            SaveColumnDefinition();

            m_FindSetupWindow_Event.Close();
            m_FindSetupWindow_Cust.Close();
            m_FindSetupWindow_Prod.Close();
        }

        //**********************************************************************
        // 키가 눌려진 상태에서 넘어옴.
        //**********************************************************************

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            // F2 to F8 and Escape click the matching toolbar buttons only when no modifier is
            // held; with a modifier the key passes on unhandled. F6 is caught but does nothing.
            switch (e.Key) {
                case System.Windows.Input.Key.F2: if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None) { ControlsUtil.PerformClick(this.btnAdd); e.Handled = true; } break;
                case System.Windows.Input.Key.F3: if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None) { ControlsUtil.PerformClick(this.btnEdit); e.Handled = true; } break;
                case System.Windows.Input.Key.F4: if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None) { ControlsUtil.PerformClick(this.btnDel); e.Handled = true; } break;
                case System.Windows.Input.Key.F5: if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None) { ControlsUtil.PerformClick(this.btnQuery); e.Handled = true; } break;
                case System.Windows.Input.Key.F7: if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None) { ControlsUtil.PerformClick(this.btnPrint); e.Handled = true; } break;
                case System.Windows.Input.Key.F8: if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None) { ControlsUtil.PerformClick(this.btnExcel); e.Handled = true; } break;

                case System.Windows.Input.Key.Escape: if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None) { ControlsUtil.PerformClick(this.btnClose); e.Handled = true; } break;

                    #region FunctionKey Block

                case System.Windows.Input.Key.F6:
                    break;

                    #endregion FunctionKey Block
            }
        }

        //**********************************************************************
        // Spread의 Control 함수들
        //**********************************************************************

        private void btnClose_Click(object sender, RoutedEventArgs e) {
            Close();
        }

        /// <summary>
        /// Query reloads only the promotions. Customers and products reload when the current
        /// promotion row changes.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e) {
            RefreshData_Event();
        }

        //**********************************************************************
        // 데이터 보여주기 - EVENT
        //**********************************************************************

        private void RefreshData_Event() {
            // The WHERE conditions are gathered as " AND ..." pieces: branch, hidden state, search
            // text and a date condition that is added every time.
            string strSql = GetSqlSelect_Event();
            string strWhere = string.Empty;

            // An office value of 0 or less adds no branch filter; the selected value is parsed as
            // an integer.
            if (int.Parse(this.cmbOfficeCategory.SelectedValue.ToString()) > 0) {
                strWhere += string.Format(" AND a.ocode = {0}", this.cmbOfficeCategory.SelectedValue);
            }

            if (this.cmbHideData.SelectedIndex > 0) {
                // Index 1 (visible) filters on false and index 2 (hidden) on true; index 0 (all)
                // adds no filter.
                strWhere += string.Format(" AND a.hidden = {0}", Convert.ToBoolean(this.cmbHideData.SelectedIndex - 1));
            }

            // The search text applies only when at least one search field is selected in the
            // search setup window.
            if (this.txtFind_Event.Text != string.Empty && m_FindSetupWindow_Event.SelCount() > 0) {
                strWhere += string.Format(" AND ({0})", m_FindSetupWindow_Event.GetSQL(this.txtFind_Event.Text, false, false));
            }
            // Excludes promotions whose start and end dates are both zero dates, but keeps rows
            // where either date is null.
            strWhere += string.Format(" AND ((a.start_date <> '0000-00-00' OR a.end_date <> '0000-00-00')", new object[0]);
            strWhere += string.Format(" OR (a.start_date is null OR a.end_date is null))", new object[0]);


            if (strWhere != string.Empty) {
                // Each condition begins with " AND"; Substring(4) drops the first one so the
                // clause starts with WHERE.
                strSql += " WHERE" + strWhere.Substring(4);
            }

            strSql += " ORDER BY a.nidx";

            // The previous table is disposed before it is replaced by the new result.
            if (m_dtTable_Event != null) {
                m_dtTable_Event.Dispose();
            }

            m_dtTable_Event = GVar.Db.GetDataTable(strSql, true, false);
            // When the query returns null the method stops before the grid is rebound.
            if (m_dtTable_Event == null) {
                return;
            }

            // The loaded table is keyed by nidx, the same value GetRowKey returns and DataDelete
            // passes to DataRowDelete.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Event, "nidx");
            this.dataGrid_event.ItemsSource = m_dtTable_Event;

            // An empty result still binds the empty table and only shows a floating notice.
            if (m_dtTable_Event.Rows.Count == 0) {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }
        }

        //**********************************************************************
        // Sql Select문 가져오기 - EVENT
        //**********************************************************************

        private string GetSqlSelect_Event() {
            // Returns the SELECT and FROM part without WHERE. RefreshData_Event and
            // RefreshSheetRow append their own WHERE, so both load the same columns.
            string strSql = string.Empty;

            strSql = " SELECT ";
            strSql += " a.nidx, a.ocode, a.name, a.start_date, a.end_date,";
            strSql += " a.e_base_price, a.e_type, a.e_price, a.remarks, a.hidden,";
            strSql += " a.data_created, a.data_creator, a.data_updated, a.data_updater,";
            // Base and type codes 0, 1 and 2 are turned into display labels in SQL; any other code
            // gives NULL because the CASE has no ELSE.
            strSql += " CASE a.e_base_price WHEN 0 THEN '매입단가' WHEN 1 THEN '매출단가' WHEN 2 THEN '기준단가' END AS base_name,";
            strSql += " CASE a.e_type WHEN 0 THEN '단가=' WHEN 1 THEN '단가+' WHEN 2 THEN '단가%' END AS type_name";

            // A stored time of '00:00' is shown as empty text.
            if (GVar.ConfigDB.AddonAllalor) {
                strSql += " , case when a.start_time = '00:00' then '' ELSE a.start_time END AS start_time";
                strSql += " , case when a.end_time = '00:00' then '' ELSE a.end_time END AS end_time";
            }

            strSql += " FROM event_price AS a";

            // With the office-director add-on the inner join keeps only promotions of branches
            // linked to the login user's office in office_x_office.
            if (GVar.ConfigDB.AddonOfficesDirector) {
                //본사지사 연결로 조회
                strSql += " INNER JOIN office_x_office ox ON (a.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
            }

            return strSql;
        }


        #region [거래처 데이터]

        /// <summary>
        /// Builds the customer list for the current promotion: the select and joins come from
        /// GetSqlSelect_Cust and the filters are appended here.
        /// </summary>
        private void RefreshData_Cust() {
            string strSql = GetSqlSelect_Cust();

            // Customers are limited to the selected promotion's branch. With no promotion
            // selected, ocode is -1.
            strSql += " WHERE a.biztype <> 0 ";
            strSql += " and a.ocode = " + m_iOcode.ToString();

            // The Allalor category filter and cmbGroup1 both filter on cust_cate_code; when both
            // are set, both conditions apply.
            if (GVar.ConfigDB.AddonAllalor && this.cmbCustCateCode.SelectedIndex > 0) {
                strSql += string.Format(" AND a.cust_cate_code = {0}", this.cmbCustCateCode.SelectedValue);
            }

            if (this.txtFind.Text != string.Empty && m_FindSetupWindow_Cust.SelCount() > 0) {
                strSql += string.Format(" AND ({0})", m_FindSetupWindow_Cust.GetSQL(this.txtFind.Text, false, false));
            }

            // State 1 (registered) is applied through the INNER JOIN in GetSqlSelect_Cust; state 2
            // (unregistered) keeps only rows the LEFT JOIN could not match.
            if (cmbState.SelectedIndex == 2) {
                // ISNULL(b.ccode) is true for customers the LEFT JOIN found no link row for.
                strSql += " AND ISNULL(b.ccode) ";
            }

            if (this.cmbGroup1.SelectedIndex > 0) {
                strSql += string.Format(" AND a.cust_cate_code = {0}", this.cmbGroup1.SelectedValue);
            }
            if (this.cmbGroup2.SelectedIndex > 0) {
                strSql += string.Format(" AND a.cust_cate2_code = {0}", this.cmbGroup2.SelectedValue);
            }
            if (this.cmbGroup3.SelectedIndex > 0) {
                strSql += string.Format(" AND a.cust_cate3_code = {0}", this.cmbGroup3.SelectedValue);
            }

            // Customer hidden index 1 gives hidden = 0 and index 2 gives hidden = 1.
            if (this.cmbCustHideData.SelectedIndex > 0) {
                // The index minus one gives hidden 0 for visible and 1 for hidden.
                strSql += string.Format(" AND a.hidden = {0}", this.cmbCustHideData.SelectedIndex - 1);
            }

            strSql += " ORDER BY a.code ";

            if (m_dtTable_Cust != null) {
                m_dtTable_Cust.Dispose();
            }

            m_dtTable_Cust = GVar.Db.GetDataTable(strSql, true, false);

            // The customer table is keyed by code, the same value the registration inserts and
            // deletes use.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Cust, "code");
            this.dataGrid_cust.ItemsSource = m_dtTable_Cust;

            // Focus moves into the customer grid only when it has rows.
            if (m_dtTable_Cust.Rows.Count > 0) {
                dataGrid_cust.View.Focus();
            }
        }

        /// <summary>
        /// Customers are inner joined to all three category tables, so a customer without a
        /// matching row in any of them does not appear.
        /// </summary>
        private string GetSqlSelect_Cust() {
            string strSql = string.Empty;

            strSql = " SELECT ";
            strSql += " a.code, a.code1, a.code2, a.comp_name, a.comp_alias, b.nidx, ";
            // regist is 1 when a link row for this customer and promotion exists and 0 otherwise;
            // DataRegist and the bulk paths decide between insert and delete by it.
            strSql += " IF(ISNULL(b.ccode), 0, 1) as regist, ";
            strSql += " c.name AS cust_cate_name, ";
            strSql += " d.name AS cust_cate2_name, ";
            strSql += " e.name AS cust_cate3_name,  ";
            strSql += " a.hidden ";
            // The four opening parentheses are closed one per join, the last one by the closing
            // parenthesis after the event_x_customer join.
            strSql += " FROM ((((customers as a ";
            strSql += " INNER JOIN customer_category AS c ON (a.cust_cate_code = c.code)) ";
            strSql += " INNER JOIN customer_category2 AS d ON (a.cust_cate2_code = d.code)) ";
            strSql += " INNER JOIN customer_category3 AS e ON (a.cust_cate3_code = e.code)) ";
            // The promotion id is in the join condition rather than in WHERE, so the LEFT JOIN
            // keeps customers who are not registered and marks them with regist 0.
            strSql += (cmbState.SelectedIndex == 1 ? " INNER " : " LEFT ") + " JOIN event_x_customer as b ON (b.ccode = a.code ";
            strSql += " and b.nidx = " + m_iNidx.ToString() + ")";
            strSql += ")";

            return strSql;
        }

        #endregion

        #region [상품 데이터]

        /// <summary>
        /// Loads the products of the current promotion and then appends the blank entry row used to
        /// pick new products.
        /// </summary>
        private void RefreshData_Prod() {
            // With no promotion selected the product grid is only emptied; no query is run and no
            // blank entry row is added.
            if (m_iNidx == -1 && m_dtTable_Prod != null) {
                m_dtTable_Prod.Clear();
                return;
            }
            // When no table exists yet and no promotion is selected, the query still runs with
            // nidx -1 and the check further down skips the blank row.
            string strSql = GetSqlSelect_Prod();

            strSql += " WHERE a.nidx = " + m_iNidx.ToString();

            // A category value other than -1 keeps products whose category code2 starts with it,
            // for example a selected "01" keeps "01", "0101" and "0102".
            if (int.Parse(this.cmbProduct.SelectedValue.ToString()) != -1) {
                strSql += " AND c.code2 like  '" + this.cmbProduct.SelectedValue + "%' ";
            }

            if (this.txtFind_Prod.Text != string.Empty && m_FindSetupWindow_Prod.SelCount() > 0) {
                strSql += " AND (" + m_FindSetupWindow_Prod.GetSQL(this.txtFind_Prod.Text, false, false) + ")";
            }

            // Index 3 lists the most recently updated links first; unknown indexes fall back to
            // code order.
            if (cmbOrderBy_Prod.SelectedIndex == 1) {
                strSql += " ORDER BY p.name, p.norm, p.code1 ";
            } else if (cmbOrderBy_Prod.SelectedIndex == 2) {
                strSql += " ORDER BY p.code2, p.name, p.norm ";
            } else if (cmbOrderBy_Prod.SelectedIndex == 3) {
                strSql += " ORDER BY a.data_updated DESC, p.code1 ";
            } else if (cmbOrderBy_Prod.SelectedIndex == 4) {
                strSql += " ORDER BY p.norm, p.code1, p.name ";
            } else {
                strSql += " ORDER BY p.code1, p.name, p.norm ";
            }

            // The previous table is disposed before it is replaced.
            if (m_dtTable_Prod != null) {
                m_dtTable_Prod.Dispose();
            }

            m_dtTable_Prod = GVar.Db.GetDataTable(strSql, true, false);

            // The product table is keyed by pcode; DeleteDetail removes grid rows by that value.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Prod, "pcode");
            this.dataGrid_prod.ItemsSource = m_dtTable_Prod;
            // Buy rates are computed before the blank row is added, so only loaded products get a
            // rate here.
            if (GVar.ConfigDB.AddonGoldentr) {
                CalcBuyRate();
            }

            if (m_iNidx == -1) {
                return;
            }

            // A blank entry row is added after each load, so the table always has one more row
            // than the saved products. Delete and bulk edit skip that last row.
            AddNewRow();
        }

        //**********************************************************************
        // Sql Select문 가져오기 - PRODUCT
        //**********************************************************************

        private string GetSqlSelect_Prod() {
            // Builds the product select over links, their promotion, the product master, its
            // detail row and its category.
            string strSql = string.Empty;
            strSql = " SELECT ";
            strSql += " p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.name AS pname, ";
            // Promotion fields are repeated on every product row so the grid and printing can show
            // them.
            strSql += " p.norm AS pnorm, a.price, a.nidx, a.pcode,";
            strSql += " d.buyprice, d.saleprice, d.baseprice, ";
            strSql += " e.start_date, e.end_date, e.e_base_price, e.e_type, e.e_price, ";
            strSql += " a.data_created, a.data_creator, a.data_updated, a.data_updater ";
    
            // Times of '00:00' are shown empty, as in the promotion grid.
            if (GVar.ConfigDB.AddonAllalor) {
                strSql += " , case when e.start_time = '00:00' then '' ELSE e.start_time END AS start_time";
                strSql += " , case when e.end_time = '00:00' then '' ELSE e.end_time END AS end_time";
            }
            if (GVar.ConfigDB.AddonAllalor) {
                strSql += " , a.price_no";
            }

            strSql += " , p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5";
            strSql += " , p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";

            // buyrate starts as a 0.0 placeholder column that CalcBuyRate fills in memory.
            if (GVar.ConfigDB.AddonGoldentr) {
                strSql += ", 0.0 AS buyrate";
            }

            strSql += " FROM event_x_product AS a ";
            strSql += " INNER JOIN event_price AS e ON a.nidx = e.nidx ";
            strSql += " INNER JOIN product_m AS p ON a.pcode = p.code ";
            // The detail row is taken for the promotion's branch (e.ocode = d.ocode), so a product
            // with no detail row in that branch is left out.
            strSql += " INNER JOIN product_d AS d ON p.code = d.pcode AND e.ocode = d.ocode ";
            strSql += " INNER JOIN product_category as c on p.prod_cate_code = c.code ";

            return strSql;
        }

        #endregion

        //**********************************************************************
        // "행사추가" 버튼 클릭.
        //**********************************************************************

        private void btnAdd_Click(object sender, RoutedEventArgs e) {
            // Opens the save window in add mode; after a save it calls SaveWindowHandler with the
            // new id.
            EventPriceSaveWindow saveWindow = new EventPriceSaveWindow(SaveMode.ADDNEW);
            saveWindow.Owner = this.Owner;
            saveWindow.IsShowContinue = true;
            saveWindow.CallerHandler = new SaveWindowDelegate(SaveWindowHandler);
            // A specific office chosen in the filter is passed on as the new promotion's branch;
            // index 0 leaves the window's default.
            if (cmbOfficeCategory.SelectedIndex > 0) {
                saveWindow.m_ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());
            }

            // ShowDialog blocks until the save window closes.
            saveWindow.ShowDialog();
        }

        //**********************************************************************
        // 그리드에 행추가 - call by SaveWindow
        //**********************************************************************

        private void SaveWindowHandler(string _nidx, SaveMode _saveMode) {
            // Forwards the id and mode from the save window to RefreshSheetRow.
            RefreshSheetRow(_nidx, _saveMode);
        }

        //**********************************************************************
        // 그리드에 행추가.
        //**********************************************************************

        private void RefreshSheetRow(string _nidx, SaveMode _savemode) {
            // Reloads a single promotion with the grid's own select, so the row has the same
            // columns as the loaded table.
            string strSql = string.Format("{0} WHERE a.nidx = {1}", GetSqlSelect_Event(), _nidx);
            DataRow nRow = GVar.Db.GetDataRow(strSql);

            // A row no longer found in the database leaves the grid unchanged.
            if (nRow == null) {
                return;
            }

            switch (_savemode) {
                case SaveMode.ADDNEW:
                    // ImportRow copies the fetched row into the grid's table.
                    m_dtTable_Event.ImportRow(nRow);
                    // The imported row is appended last, so its list index is Count - 1.
                    dataGrid_event.SelectedItem = dataGrid_event.GetRowByListIndex(m_dtTable_Event.Rows.Count - 1);
                    break;

                case SaveMode.EDIT:
                    // In edit mode the fetched row and the promotion table are handed to
                    // DataRowOverwrite.
                    GVar.Db.DataRowOverwrite(nRow, m_dtTable_Event);
                    break;
            }
        }

        //**********************************************************************
        // "행사수정" 버튼 클릭.
        //**********************************************************************

        private void btnEdit_Click(object sender, RoutedEventArgs e) {
            // The focused promotion is edited; with no focused data row the user is told to select
            // one.
            string id = GetRowKey(dataGrid_event.View.FocusedRowHandle);
            if (id == null) {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return;
            }

            EventPriceSaveWindow saveWindow = new EventPriceSaveWindow(SaveMode.EDIT);
            saveWindow.Owner = this.Owner;
            saveWindow.Nidx = id;

            // Only an explicit false result stops; a null result continues as if saved.
            bool? dlgResult = saveWindow.ShowDialog();
            if (dlgResult.HasValue && dlgResult == false) {
                return;
            }

            // The wait cursor covers the price recalculation and the row reload.
            this.Cursor = Cursors.Wait;
            // After a promotion is edited, all product prices are recalculated unless the
            // fixed-price option is set to anything other than "False".
            if (GVar.ConfigDB.GetValue("chkFixPrice", "False") == "False") {
                // MutilEdit(true) works on the loaded product table, which holds the products of
                // the current promotion.
                MutilEdit(true);
            }


            // The edited promotion row is reloaded after the product prices are saved.
            RefreshSheetRow(id, SaveMode.EDIT);
            this.Cursor = Cursors.Arrow;

        }

        //**********************************************************************
        // "행사삭제" 버튼 클릭.
        //**********************************************************************

        private void btnDel_Click(object sender, RoutedEventArgs e) {
            // Deleting needs delete permission; without it nothing happens.
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false, true, true) == false) {
                return;
            }

            // With the HanForYu add-on only office code 1 may delete; any other office gets a
            // message and the screen closes.
            if (GVar.ConfigDB.AddonHanForYu && GVar.LoginUser.OfficeCode != 1) {
                MessageBox.Show("해당기능은 본사에서만 가능합니다.", "확인");
                Close();
                return;
            }

            // Deletes the focused promotion.
            DataDelete(dataGrid_event.View.FocusedRowHandle);
        }

        //**********************************************************************
        // 자료 지우기.
        //**********************************************************************

        private bool DataDelete(int _rowHandle) {

            // Returns true only after the database delete, the zero-date cleanup and the grid
            // update all succeed.
            string id = GetRowKey(_rowHandle);
            if (id == null) {
                MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return false;
            }

            // Answering No stops without any change.
            if (MjLib.MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str03865, false) == MessageBoxResult.No) {
                return false;
            }

            // When DeleteRow fails, the cleanup and grid update are skipped.
            if (m_dbObject_Event.DeleteRow(id) == false) {
                return false;
            }

            // After a promotion is deleted, every promotion with both a zero start and end date is
            // also removed, across all branches.
            if (GVar.Db.ExecuteNonQuery("DELETE FROM event_price WHERE DATE_FORMAT(start_date, '%Y-%m-%d') = '0000-00-00' AND DATE_FORMAT(end_date, '%Y-%m-%d') = '0000-00-00'") < 0) {
                return false;
            }

            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);

            // The grid row is removed only after the database steps succeed.
            GVar.Db.DataRowDelete(m_dtTable_Event, id);
            dataGrid_event.View.Focus();

            return true;
        }

        // the method used to return a unique row key:
        string GetRowKey(int _rowHandle) {
            // A negative row handle gives null, which every caller treats as no selection.
            if (_rowHandle < 0) {
                return null;
            }

            // A handle whose row is not a DataRowView also gives null.
            DataRowView rv = dataGrid_event.GetRow(_rowHandle) as DataRowView;
            if (rv == null) {
                return null;
            }

            // The key is read from the column named by the promotion data object's KeyField.
            return rv.Row[m_dbObject_Event.KeyField].ToString();
        }

        /// <summary>
        /// Writes the three pane widths under the keys InitSpread reads; called from
        /// Window_Closing.
        /// </summary>
        private void SaveColumnDefinition() {
            // Actual pixel widths are saved and later restored as star weights; only their
            // proportions matter.
            m_cfgForm.SetValue("gridcol1Width", gridcol1.ActualWidth.ToString());
            m_cfgForm.SetValue("gridcol2Width", gridcol2.ActualWidth.ToString());
            m_cfgForm.SetValue("gridcol3Width", gridcol3.ActualWidth.ToString());
        }

        //**********************************************************************
        // Grid에서 엔터키를 누르면 수정.
        //**********************************************************************

        private void dataGrid_event_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            // Enter in the promotion grid opens the edit window instead of moving to the next row.
            if (e.Key == System.Windows.Input.Key.Return) {
                e.Handled = true;
                ControlsUtil.PerformClick(this.btnEdit);
                return;
            }
        }

        //**********************************************************************
        // Grid 행을 마우스 더블클릭하면 발생.
        //**********************************************************************

        private void dataview_event_RowDoubleClick(object sender, RowDoubleClickEventArgs e) {
            // Only a left double-click opens the edit window.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left) {
                return;
            }

            ControlsUtil.PerformClick(this.btnEdit);
        }

        //**********************************************************************
        // Source가 변경시
        //**********************************************************************

        private void dataGrid_event_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e) {
            // Only routed changes are handled. While no row is current, both indexes are -1, which
            // empties the product grid and matches no customers.
            if (e.RoutedEvent == null) {
                return;
            }

            DataRowView nRowView = e.NewItem as DataRowView;

            // An empty nidx is treated like no row, setting both indexes to -1.
            if (nRowView != null && nRowView.Row["nidx"].ToString() != "") {
                m_iNidx = int.Parse(nRowView.Row["nidx"].ToString());
                m_iOcode = int.Parse(nRowView.Row["ocode"].ToString());
            } else {
                m_iNidx = -1;
                m_iOcode = -1;
            }
            // Customers reload before products; both read the indexes set just above.
            RefreshData_Cust();
            RefreshData_Prod();
        }

        /// <summary>
        /// With rectangle selection on, releasing the mouse toggles registration of every selected
        /// customer when more than one is selected.
        /// </summary>
        private void dataGrid_cust_PreviewMouseLeftButtonUp(object rSender, System.Windows.Input.MouseButtonEventArgs eventArgs) {
            if (dataview_cust.ShowSelectionRectangle) {
                this.Cursor = System.Windows.Input.Cursors.Wait;
                ChangeMutilRowState();
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        /// <summary>
        /// Runs before the click reaches the grid, so the rectangle setting is decided for this
        /// click.
        /// </summary>
        private void dataGrid_cust_PreviewMouseLeftButtonDown(object rSender, System.Windows.Input.MouseButtonEventArgs eventArgs) {
            // Clicks on the register column turn rectangle selection off so the checkbox can
            // toggle a single row; elsewhere the checkbox setting applies again.
            if (dataGrid_cust.CurrentColumn.FieldName == REGIST_FIELD_NAME) {
                dataview_cust.ShowSelectionRectangle = false;
            } else {
                if (chkShowRectangle.IsChecked == false) {
                    dataview_cust.ShowSelectionRectangle = false;
                } else {
                    dataview_cust.ShowSelectionRectangle = true;
                }
            }
        }

        /// <summary>
        /// A left double-click toggles registration of the focused customer.
        /// </summary>
        private void dataview_cust_RowDoubleClick(object sender, RowDoubleClickEventArgs e) {
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left) {
                return;
            }

            DataRegist(dataGrid_cust.View.FocusedRowHandle);
        }

        /// <summary>
        /// Changing fires while the check box is being clicked, so DataRegist still reads the value
        /// from before the click; only routed events are handled.
        /// </summary>
        private void dataview_cust_CellValueChanging(object rSender, CellValueChangedEventArgs eventArgs) {
            if (eventArgs.RoutedEvent == null) {
                return;
            }
            DataRegist(eventArgs.RowHandle);
        }

        /// <summary>
        /// SelectAll is queued on the dispatcher so it runs after the editor has been shown.
        /// </summary>
        private void dataview_cust_ShownEditor(object rSender, EditorEventArgs eventArgs) {
            Dispatcher.BeginInvoke((Action)(() => {
                eventArgs.Editor.SelectAll();
            }));
        }

        /// <summary>
        /// Toggles a customer's registration based on the checkbox value the cell holds before the
        /// change.
        /// </summary>
        private void DataRegist(int _rowIndex) {
            // A registered customer is removed from the promotion and an unregistered one is
            // added.
            if (Convert.ToBoolean(dataGrid_cust.GetCellValue(_rowIndex, REGIST_FIELD_NAME)) == true) {
                DataDelete_Cust(_rowIndex);
            } else {
                DataAdd_Cust(_rowIndex);
            }
        }

        /// <summary>
        /// Registers or unregisters every loaded customer; rows already in the wanted state are
        /// skipped but still counted in the progress bar.
        /// </summary>
        private void DataRegistAll(bool _isAdd) {
            string strMessage = string.Empty;
            if (_isAdd == true) {
                strMessage = Properties.Resources.Str05207;    //등록 처리중 입니다. 잠시만 기다려 주십시요.
            } else {
                strMessage = Properties.Resources.Str05206;   //등록 취소 처리중 입니다. 잠시만 기다려 주십시요.
            }

            //초기상태
            ProgressDialog progressDialog = new ProgressDialog();
            // The progress maximum is the number of loaded customers.
            progressDialog.Show(Owner, strMessage, m_dtTable_Cust.Rows.Count);

            for (int i = 0; i < m_dtTable_Cust.Rows.Count; i++) {
                // The flag is read from the table rows, which this loop does not update.
                bool isCheckedCustomer = Convert.ToBoolean(m_dtTable_Cust.Rows[i][REGIST_FIELD_NAME]);
                if (_isAdd == true && isCheckedCustomer == false) {
                    DataAdd_Row_Cust(m_dtTable_Cust.Rows[i]);
                } else if (_isAdd == false && isCheckedCustomer == true) {
                    DataDelete_Row_Cust(m_dtTable_Cust.Rows[i]);
                }

                progressDialog.Increase();
            }
            progressDialog.Close();

            // The reload brings every regist value back in line with the database.
            RefreshData_Cust();
        }

        //**********************************************************************
        // 자료 추가.
        //**********************************************************************

        private bool DataAdd_Row_Cust(DataRow _nRow) {
            // Inserts the link for the current promotion, taking the customer code from the table
            // row and stamping the current user.
            string strSql = "INSERT INTO event_x_customer " +
                            " (nidx, ccode, data_created, data_creator) " +
                            " VALUES ( " +
                            m_iNidx.ToString() + ", " +
                            _nRow["code"].ToString() + ", NOW(), " +
                            GVar.LoginUser.UserCode.ToString() + " )";

            // Fewer than one affected row counts as failure and shows a message.
            if (GVar.Db.ExecuteNonQuery(strSql) <= 0) {
                MsgBox.ShowInformation(Properties.Resources.Str05824, "");
                return false;
            }

            return true;
        }

        //**********************************************************************
        // 자료 추가.
        //**********************************************************************

        private bool DataAdd_Cust(int _rowIndex) {
            // The database is checked first; an existing link shows a message and stops the
            // insert.
            if (DataExist(true, _rowIndex) == null) {
                return false;
            }

            // The customer code comes from the grid row through GetRowKeySetTable.
            string strSql = "INSERT INTO event_x_customer " +
                            " (nidx, ccode, data_created, data_creator) " +
                            " VALUES ( " +
                            m_iNidx.ToString() + ", " +
                            GetRowKeySetTable(_rowIndex) + ", NOW(), " +
                            GVar.LoginUser.UserCode.ToString() + " )";

            if (GVar.Db.ExecuteNonQuery(strSql) <= 0) {
                MsgBox.ShowInformation(Properties.Resources.Str05824, "");
                return false;
            }

            // Once the database change succeeds, the grid cell and the table row are both updated
            // and accepted, so later toggles read the new state.
            dataGrid_cust.SetCellValue(_rowIndex, REGIST_FIELD_NAME, true);
            // The matching table row is found by code and its new flag accepted, so a later toggle
            // reads true.
            DataRow nRow = GetDataRow_Cust(_rowIndex);
            nRow[REGIST_FIELD_NAME] = true;
            nRow.AcceptChanges();

            return true;
        }

        //**********************************************************************
        // 자료 삭제.
        //**********************************************************************

        private bool DataDelete_Row_Cust(DataRow _nRow) {
            // Removes the link of this customer and the current promotion; fewer than one affected
            // row counts as failure.
            if (GVar.Db.ExecuteDeleteN("event_x_customer", "ccode", _nRow["code"].ToString(), "nidx", m_iNidx) <= 0) {
                MsgBox.ShowInformation(Properties.Resources.Str05825, "");
                return false;
            }

            return true;
        }

        //**********************************************************************
        // 자료 삭제.
        //**********************************************************************

        private bool DataDelete_Cust(int _rowIndex) {
            // In delete mode DataExist returns the stored customer code, which is then the value
            // deleted by; null means no link exists.
            string strSql = DataExist(false, _rowIndex);
            if (strSql == null) {
                return false;
            }

            if (GVar.Db.ExecuteDeleteN("event_x_customer", "ccode", strSql, "nidx", m_iNidx) <= 0) {
                MsgBox.ShowInformation(Properties.Resources.Str05825, "");
                return false;
            }

            // After the delete, the grid cell and the table row are both set to unregistered and
            // accepted.
            dataGrid_cust.SetCellValue(_rowIndex, REGIST_FIELD_NAME, false);
            DataRow nRow = GetDataRow_Cust(_rowIndex);
            nRow[REGIST_FIELD_NAME] = false;
            nRow.AcceptChanges();

            return true;
        }

        //**********************************************************************
        // 자료가 존재하는지 체크.
        //**********************************************************************

        private string DataExist(bool isAdd, int _rowIndex) {
            // Looks up the link of the grid row's customer and the current promotion.
            string strSql = "SELECT ccode FROM event_x_customer " +
                            "WHERE nidx = " + m_iNidx.ToString() + " " +
                            "AND ccode = " + GetRowKeySetTable(_rowIndex);
            DataTable dt = GVar.Db.GetDataTable(strSql, true, false);

            // Add mode returns null when a link exists and an empty string otherwise; delete mode
            // returns null when none exists and the stored code otherwise.
            if (isAdd == true) {
                if (dt.Rows.Count >= 1) {
                    MsgBox.ShowInformation(Properties.Resources.Str05826, "");
                    return null;
                }
                return "";
            } else {
                if (dt.Rows.Count <= 0) {
                    MsgBox.ShowInformation(Properties.Resources.Str05827, "");
                    return null;
                }
                return dt.Rows[0]["ccode"].ToString();
            }
        }

        /// <summary>
        /// Finds the customer table row whose code matches the grid row; it returns null unless
        /// exactly one row matches.
        /// </summary>
        private DataRow GetDataRow_Cust(int _rowIndex) {
            DataRow nRow = null;
            string set_code;
            string strWhere = string.Empty;

            // For customer code 15 the filter becomes " code = 15".
            set_code = dataGrid_cust.GetCellValue(_rowIndex, "code").ToString();

            strWhere = " " +
                        " code = " + set_code;

            DataRow[] foundRows = m_dtTable_Cust.Select(strWhere);
            if (foundRows.Length == 1) {
                nRow = foundRows[0];
            }

            return nRow;
        }

        //**********************************************************************
        // the method used to return a unique row key:
        //**********************************************************************

        private string GetRowKeySetTable(int _rowHandle) {
            // A negative handle gives null.
            if (_rowHandle < 0) {
                return null;
            }

            DataRowView rv = dataGrid_cust.GetRow(_rowHandle) as DataRowView;
            if (rv == null) {
                // A handle that does not map to a data row falls back to the first row of the
                // grid.
                rv = dataGrid_cust.GetRow(0) as DataRowView;
            }

            return rv.Row["code"].ToString();
        }


        #region [다중선택 자료삭제]

        //**********************************************************************
        // 그리드 row를 Shift 키와 Ctrl 키를 이용한 선택시에 선택 표시가 토글됨.
        //**********************************************************************

        private void ChangeMutilRowState() {
            // Stops unless at least two rows are selected; single rows go through the check box
            // path.
            if (this.dataGrid_cust == null) {
                return;
            }

            if (this.dataGrid_cust.SelectedItems == null) {
                return;
            }

            if (this.dataGrid_cust.SelectedItems.Count <= 1) {
                return;
            }

            ProgressDialog progressDialog = new ProgressDialog();
            progressDialog.Show(Owner, Properties.Resources.Str05232, this.dataGrid_cust.SelectedItems.Count);

            // Each selected row flips on its own current flag, so selecting one registered and one
            // unregistered customer swaps both.
            foreach (DataRowView nRowView in this.dataGrid_cust.SelectedItems) {
                progressDialog.Increase();

                if (Convert.ToBoolean(nRowView.Row[REGIST_FIELD_NAME]) == true) {
                    DataDeleteMutil_Cust(nRowView.Row);
                    // The multi path writes 0 and 1 into the flag, while the single path writes
                    // false and true.
                    nRowView.Row[REGIST_FIELD_NAME] = 0;    //IsChecked체크로 설정
                } else {
                    DataAddMutil_Cust(nRowView.Row);
                    nRowView.Row[REGIST_FIELD_NAME] = 1;    //IsChecked체크로 설정
                }
            }
            progressDialog.Close();

            // Clearing the selection keeps the next mouse release from toggling the same rows
            // again.
            this.dataGrid_cust.SelectedItems.Clear();
        }

        //**********************************************************************
        // 자료 삭제.
        //**********************************************************************

        private bool DataDeleteMutil_Cust(DataRow _nRow) {
            // Same existence check as the single path, but reading the code from the given table
            // row.
            string strSql = DataExistMutil_Cust(false, _nRow);

            if (strSql == null) {
                return false;
            }

            if (GVar.Db.ExecuteDeleteN("event_x_customer", "ccode", strSql, "nidx", m_iNidx) <= 0) {
                MsgBox.ShowInformation(Properties.Resources.Str05312, "");
                return false;
            }

            // AcceptChanges runs here, before the caller writes the new flag value into the row.
            this.m_dtTable_Cust.AcceptChanges();

            return true;
        }

        //**********************************************************************
        // 자료 추가.
        //**********************************************************************

        private bool DataAddMutil_Cust(DataRow _nRow) {
            // An existing link shows a message and stops the insert.
            if (DataExistMutil_Cust(true, _nRow) == null) {
                return false;
            }

            string strSql = "INSERT INTO event_x_customer " +
                            " (nidx, ccode, data_created, data_creator) " +
                            " VALUES ( " +
                            m_iNidx.ToString() + ", " +
                            _nRow["code"].ToString() + ", NOW(), " +
                            GVar.LoginUser.UserCode.ToString() + " )";

            if (GVar.Db.ExecuteNonQuery(strSql) <= 0) {
                MsgBox.ShowInformation(Properties.Resources.Str05824, "");
                return false;
            }

            // AcceptChanges runs before the caller writes the new flag value.
            this.m_dtTable_Cust.AcceptChanges();

            return true;
        }

        //**********************************************************************
        // 자료가 존재하는지 체크.
        //**********************************************************************

        private string DataExistMutil_Cust(bool isAdd, DataRow _ExistRow) {
            // Same rules as DataExist, with the customer code taken from the given row instead of
            // a grid handle.
            string strSql = "SELECT ccode FROM event_x_customer " +
                            "WHERE nidx = " + m_iNidx.ToString() + " " +
                            "AND ccode = " + _ExistRow["code"].ToString();
            DataTable dt = GVar.Db.GetDataTable(strSql, true, false);

            if (isAdd == true) {
                if (dt.Rows.Count >= 1) {
                    MsgBox.ShowInformation(Properties.Resources.Str05826, "");
                    return null;
                }
                return "";
            } else {
                if (dt.Rows.Count <= 0) {
                    MsgBox.ShowInformation(Properties.Resources.Str05827, "");
                    return null;
                }
                return dt.Rows[0]["ccode"].ToString();
            }
        }

        #endregion

        #endregion [MemberFunction-WindowForm]

        #region [MemberFunction-Product]

        //**********************************************************************
        // Event용으로 Row추가. 
        //**********************************************************************

        private DataRow AddNewRow() {
            // The blank entry row at the end of the product grid. Its price is DBNull so no price
            // shows before a product is chosen.
            DataRow nRow = m_dbObject_Prod.GetNewRow(m_dtTable_Prod);

            // The blank row is linked to the current promotion so validation, inserts and
            // CalcEventPrice find it.
            nRow["nidx"] = m_iNidx;
            nRow["price"] = System.DBNull.Value;
            nRow["data_creator"] = GVar.LoginUser.UserCode;
            nRow["data_updater"] = GVar.LoginUser.UserCode;

            return nRow;
        }

        //**********************************************************************
        // "상품번호" 또는 "품명" validate.
        //**********************************************************************

        private void GridColumn_Pname_Validate(object sender, GridCellValidationEventArgs e) {
            // Opens one of three product search windows, chosen by PC settings. Several products
            // may be picked only when the row has no product yet; an existing row can only be
            // replaced by one product.
            DataRowView editingRowView = (DataRowView)e.Row;
            // The list index, not the row handle, is used because InputProduct and
            // CellValueChanged index the table rows directly.
            int _listIndex = dataGrid_prod.GetListIndexByRowHandle(e.RowHandle);

            // A pcode above 0 means the row already holds a product.
            bool pcodeExisted = (int)editingRowView["pcode"] > 0;
            // The typed text becomes the search window's initial text.
            string initValue = e.Value == null ? string.Empty : e.Value.ToString();

            // The first PC setting picks the search window; otherwise the second setting set to
            // False picks the standard window and True the informal one. All three get the same
            // parameters.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False"))) {
                ProductDalvazoFindWindow.Params sParams = new ProductDalvazoFindWindow.Params(initValue);
                sParams.IsAllowMultiSelect = !pcodeExisted;
                sParams.IsAllowProdAddNew = false;
                sParams.Event_Nidx = (int)editingRowView["nidx"];
                sParams.Ocode = m_iOcode;
                //행사에 할당된 창고를 조회하기 위해
                sParams.Scode = GVar.LoginUser.StoreHouseCode;
                IFindBox findObject = new ProductTable.DataFind();
                // The picks are kept in m_prodFindedTable for CellValueChanged.
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(findObject, sParams, Window.GetWindow(this));

            } else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False"))) {
                ProductFindWindow.Params sParams = new ProductFindWindow.Params(initValue);
                sParams.IsAllowMultiSelect = !pcodeExisted;
                sParams.IsAllowProdAddNew = false;
                sParams.Event_Nidx = (int)editingRowView["nidx"];
                sParams.Ocode = m_iOcode;
                //행사에 할당된 창고를 조회하기 위해
                sParams.Scode = GVar.LoginUser.StoreHouseCode;
                IFindBox findObject = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(findObject, sParams, Window.GetWindow(this));

            } else {
                ProductInformalFindWindow.Params sParams = new ProductInformalFindWindow.Params(initValue);
                sParams.IsAllowMultiSelect = !pcodeExisted;
                sParams.IsAllowProdAddNew = false;
                sParams.Event_Nidx = (int)editingRowView["nidx"];
                sParams.Ocode = m_iOcode;
                //행사에 할당된 창고를 조회하기 위해
                sParams.Scode = GVar.LoginUser.StoreHouseCode;
                IFindBox findObject = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(findObject, sParams, Window.GetWindow(this));
            }

            // Only the first pick is applied here. Any further picks are inserted from
            // CellValueChanged using m_prodFindedTable.
            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0) {
                // Without the forced flag, picking a product whose name equals the current one
                // would be ignored by CellValueChanged.
                if (pcodeExisted) {
                    m_bForceCellValueChanged = true;
                }

                if (!InputProduct(_listIndex, m_prodFindedTable.Rows[0], true)) {
                    // When nothing is chosen the editor is closed. With Enter the caret stays on
                    // the same cell instead of moving on.
                    dataGrid_prod.View.HideEditor();

                    if (dataGrid_prod.IsEnterKeyPressed) {
                        dataGrid_prod.StayCurrentCell(e);
                    }
                }
            } else {
                // No pick, or a cancelled search, closes the editor without changing the row.
                dataGrid_prod.View.HideEditor();

                if (dataGrid_prod.IsEnterKeyPressed) {
                    dataGrid_prod.StayCurrentCell(e);
                }
            }
        }

        /// <summary>
        /// Copies the picked product into a grid row. A row that already has a product keeps its
        /// current price; a new row gets a price calculated from the promotion.
        /// </summary>
        private bool InputProduct(int _listindex, DataRow _prodFindedRow, bool _isActiveEditor) {
            // The row is taken from the table by list index.
            DataRow formRow = m_dtTable_Prod.Rows[_listindex];

            bool pcodeExisted = (int)formRow["pcode"] > 0;
            int pcode = (int)_prodFindedRow["code"];

            double price;
            if (pcodeExisted) {
                // A row that already has a product keeps its stored price, read as a double.
                price = (double)formRow["price"];
            } else {
                // A new row gets the calculated promotional price, which is 0 when the promotion
                // and product detail do not match exactly one row.
                price = CalcEventPrice((int)formRow["nidx"], pcode);
            }

            // The product fields are copied before the name so they are in place when the name
            // change triggers CellValueChanged.
            formRow["pcode"] = pcode;
            formRow["pcode1"] = _prodFindedRow["code1"];
            formRow["pcode2"] = _prodFindedRow["code2"];
            formRow["pce_bcode1"] = _prodFindedRow["pce_bcode1"];
            formRow["buyprice"] = _prodFindedRow["buyprice"];
            formRow["saleprice"] = _prodFindedRow["saleprice"];

            // While the name editor is open, writing the row directly would be overwritten when
            // the editor commits, so the value goes through the active editor instead.
            if (_isActiveEditor) {
                dataGrid_prod.View.ActiveEditor.EditValue = _prodFindedRow["name"];
            } else {
                formRow["pname"] = _prodFindedRow["name"];
            }

            formRow["pnorm"] = _prodFindedRow["norm"];
            // The price is written last.
            formRow["price"] = price;

            return true;
        }

        /// <summary>
        /// Derives a product's promotional price from the promotion's base kind (0 purchase, 1
        /// sale, 2 base price) and its type (0 fixed value, 1 base plus value, 2 base times value
        /// percent). It returns 0 when the query fails or does not match exactly one row.
        /// </summary>
        private double CalcEventPrice(int _iNidx, int _iPcode) {
            string strSql = string.Empty;

            int nBasePrice = 0;
            int nType = 0;
            double price_plus = 0;
            double price_base = 0;
            double price_return = 0;
            DataTable dt = null;

            strSql = "";
            strSql += "SELECT a.e_base_price, a.e_type, a.e_price, b.saleprice, b.buyprice, b.baseprice";
            strSql += " FROM event_price AS a ";
            // The product's detail row is joined for the promotion's branch and this product only.
            strSql += " INNER JOIN product_d AS b ON (a.ocode = b.ocode AND b.pcode = " + _iPcode.ToString() + ")";
            strSql += " WHERE";
            strSql += " a.nidx = " + _iNidx.ToString();

            dt = GVar.Db.GetDataTable(strSql, true, false);
            if (dt == null) {
                return 0;
            }

            // Zero or several matching rows, for example a product with no detail row in the
            // promotion's branch, produce a price of 0 instead of an error.
            if (dt.Rows.Count != 1) {
                return 0;
            }

            // The codes are parsed from their text form.
            nBasePrice = int.Parse(dt.Rows[0]["e_base_price"].ToString());
            nType = int.Parse(dt.Rows[0]["e_type"].ToString());
            price_plus = (double)dt.Rows[0]["e_price"];

            // An unknown base code leaves the base price at 0.
            switch (nBasePrice) {
                case 0: price_base = (double)dt.Rows[0]["buyprice"]; break;
                case 1: price_base = (double)dt.Rows[0]["saleprice"]; break;
                case 2: price_base = (double)dt.Rows[0]["baseprice"]; break;
            }

            // Fixed type: the promotion value is the price itself and the base price is ignored.
            if (nType == 0) {
                price_return = price_plus;
            } else if (nType == 1) {
                // Additive type, e.g. base 1,000 plus 200 gives 1,200.
                price_return = price_base + price_plus;
            } else if (nType == 2) {
                // Percentage type: the base price is scaled by e_price percent and rounded half
                // away from zero to the configured price decimals, e.g. base 12,340 at 85 gives
                // 10,489.
                price_return = Math.Round(price_base * (price_plus / 100), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
            }

            // Only percentage-derived prices go through the unit rounding below; fixed and
            // additive prices are returned as computed.
            if (nType != 2) {
                return price_return;
            }

            // Two database settings, rounding mode and digit count; text that is not a number
            // counts as 0, and mode 0 skips the rounding.
            int nEventPriceZero;
            int nEventPriceZeroCipher = int.TryParse(GVar.ConfigDB.GetValue("행사단가원단위처리", "0"), out nEventPriceZero) ? nEventPriceZero : 0;
            int nEventPriceZeroLocation;
            int nEventPriceZeroCipherLocation = int.TryParse(GVar.ConfigDB.GetValue("행사단가원단위자리수", "0"), out nEventPriceZeroLocation) ? nEventPriceZeroLocation : 0;

            if (nType != 0 && nEventPriceZeroCipher != 0) {
                // The rounding unit is 10 to the power of (|configured digits| + 1), so 0 digits
                // rounds to tens and 1 digit rounds to hundreds.
                double nCipherLocation = Math.Pow(10, Math.Abs(nEventPriceZeroCipherLocation) + 1);
                // Mode 1 rounds to the nearest unit, mode 2 rounds up and mode 3 rounds down, e.g.
                // 10,489 with unit 10 gives 10,490, 10,490 and 10,480. Any other mode leaves the
                // price unchanged.
                switch (nEventPriceZeroCipher) {
                    // With 1 configured digit the unit is 100, so 10,489 becomes 10,500 here,
                    // 10,500 with mode 2 and 10,400 with mode 3; a digit count of -1 behaves like
                    // 1.
                    case 1:
                        price_return = Math.Round(price_return / nCipherLocation, MidpointRounding.AwayFromZero) * nCipherLocation;
                        break;

                    case 2:
                        price_return = (Math.Ceiling(price_return / nCipherLocation)) * nCipherLocation;
                        break;

                    case 3:
                        price_return = (Math.Floor(price_return / nCipherLocation)) * nCipherLocation;
                        break;
                }
            }
            return price_return;
        }

        #region [엑셀입력시 상품등록 처리]

        /// <summary>
        /// Acts only on Enter with an open editor in the product name column.
        /// </summary>
        private void dataview_prod_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            if (e.Key != System.Windows.Input.Key.Return) {
                return;
            }

            if (dataGrid_prod.View.ActiveEditor == null) {
                return;
            }

            // Only pname qualifies; Enter in other columns is left to the grid.
            if (!(new string[] { "pname" }).Contains(dataGrid_prod.CurrentColumn.FieldName)) {
                return;
            }

            string editorValue = string.Empty;
            string activeEditorValue = string.Empty;

            if (dataGrid_prod.GetFocusedValue() != null) {
                editorValue = dataGrid_prod.GetFocusedValue().ToString();
            }

            if (dataGrid_prod.View.ActiveEditor != null && dataGrid_prod.View.ActiveEditor.EditValue != null) {
                activeEditorValue = dataGrid_prod.View.ActiveEditor.EditValue.ToString();
            }

            // Enter on an empty name cell sets the editor to a different value and then back to
            // empty, so the grid registers an edit and validation still opens the product search.
            if (editorValue == string.Empty && activeEditorValue == string.Empty) {
                dataGrid_prod.View.ActiveEditor.EditValue = 1;
                dataGrid_prod.View.ActiveEditor.EditValue = string.Empty;
            }
        }

        private void dataview_prod_CellValueChanged(object sender, CellValueChangedEventArgs e) {
            object newValue = e.Value;
            DataRow editingRow = ((DataRowView)e.Row).Row;

            // 편집 컬럼이 EditMask를 가지고 있을 경우 Delete 후 null 값이 들어옴으로 필드에서 사용하는 DbNotNull 값을 지정해준다:
            if (newValue == System.DBNull.Value) {
                newValue = GVar.Db.GetDbNotNullValue(m_dtTable_Prod.Columns[e.Column.FieldName].DataType);
                editingRow[e.Column.FieldName] = newValue;
            }

            // Compares by reference first and then by Equals, so a boxed value equal to the old
            // one counts as unchanged. When a product is picked again for a row that already has
            // one, the forced flag makes the change count anyway.
            if (e.OldValue == newValue || e.OldValue.Equals(newValue)) {
                if (!m_bForceCellValueChanged) {
                    return;
                }
            }

            // The forced flag covers one change only and is reset before any early exit below.
            m_bForceCellValueChanged = false;

            // The loop below starts at this list index and moves forward one row per inserted
            // pick.
            int _listIndex = dataGrid_prod.GetListIndexByRowHandle(e.RowHandle);

            // A row the database has not saved yet is inserted only when its product name is set.
            // This inserts the picked product and, if several were picked, each further pick into
            // the rows that follow.
            if (editingRow.RowState == DataRowState.Added) {
                // Changes to other columns of an unsaved row wait until a product name is set.
                if (e.Column.FieldName != "pname") {
                    return;
                }

                ProgressDialog progressDialog = null;
                // The progress dialog appears only when more than one product was picked.
                if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 1) {
                    progressDialog = new ProgressDialog();
                    progressDialog.Show(this.Owner, Properties.Resources.Str04074, m_prodFindedTable.Rows.Count);
                }

                int findedIndex = 0;
                int insertedIndex = 0;

                DataRow newFormRow = editingRow;

                while (true) {
                    // A failed validation restores the old name and stops; rows inserted earlier
                    // in this loop stay saved.
                    if (!m_dbObject_Prod.IsValidInput(SaveMode.ADDNEW, newFormRow)) {
                        if (m_dbObject_Prod.LastInvalidErrMessage != string.Empty) {
                            MessageBox.Show(m_dbObject_Prod.LastInvalidErrMessage);
                        } else {
                            MessageBox.Show(Properties.Resources.Str03985);
                        }
                        newFormRow[e.Column.FieldName] = e.OldValue;
                        break;
                    }

                    // A failed insert stops the loop without restoring the row.
                    if (m_dbObject_Prod.InsertRow(newFormRow, true) == false) {
                        break;
                    }

                    findedIndex++;
                    // The grid always keeps one blank row at the end for entry. Inserting into
                    // that last row therefore appends a new blank row so the next pick has a row
                    // to fill.
                    if (_listIndex == m_dtTable_Prod.Rows.Count - 1) {
                        AddNewRow();
                    }

                    insertedIndex++;
                    // Stops once every picked product has been inserted. A single-product pick, or
                    // no picked table, stops after the first insert.
                    if (m_prodFindedTable == null || insertedIndex >= m_prodFindedTable.Rows.Count) {
                        break;
                    }

                    _listIndex++;
                    // When the insert was into the last row, this is the blank row just appended.
                    newFormRow = m_dtTable_Prod.Rows[_listIndex];

                    int rowHandle = dataGrid_prod.GetRowHandleByListIndex(_listIndex);
                    // InputProduct takes the list index of the row in the table.
                    if (!InputProduct(_listIndex, m_prodFindedTable.Rows[insertedIndex], false)) { //선택한 상품 중에서 유효하지 않은 상품이 있으면 그전까지 추가한다.
                        break;
                    }

                    if (progressDialog != null) {
                        progressDialog.Increase();
                    }
                }

                if (progressDialog != null) {
                    progressDialog.Close();
                }
            } else {
                // Rows that are already saved are updated in place. If the update fails,
                // RejectChanges restores the grid value.
                if (editingRow.RowState == DataRowState.Unchanged) {
                    if (editingRow.HasVersion(DataRowVersion.Proposed)) {
                        editingRow.EndEdit();       // grid form에서 추가된 빈줄에 값을 입력했을때 커밋되지 않은 상태로 .Proposed상태로 저장되므로 커밋한다.
                    }
                }

                // This pcode is read here but not used afterwards.
                int pcode = (int)editingRow["pcode"];
                // A failed update restores the row's previous values.
                if (!UpdateDetail(editingRow)) {
                    editingRow.RejectChanges();
                }
            }
            // Buy rates are recomputed after every handled change.
            if (GVar.ConfigDB.AddonGoldentr) {
                CalcBuyRate();
            }
        }

        /// <summary>
        /// Validates the row for edit and saves it, using the original pcode so a replaced product
        /// still updates the stored link.
        /// </summary>
        private bool UpdateDetail(DataRow _dtRow) {
            // The original pcode is kept so the update can find the stored row even when the
            // product itself was replaced.
            int pcode_old = (int)_dtRow["pcode", DataRowVersion.Original];

            // The updater is stamped before validation so it is saved with the change.
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;

            // Validation messages come from the data object, with a generic text when it gives
            // none.
            if (!m_dbObject_Prod.IsValidInput(SaveMode.EDIT, _dtRow)) {
                if (m_dbObject_Prod.LastInvalidErrMessage != string.Empty) {
                    MessageBox.Show(m_dbObject_Prod.LastInvalidErrMessage);
                } else {
                    MessageBox.Show(Properties.Resources.Str03985);
                }
                return false;
            }

            if (m_dbObject_Prod.UpdateRow_New(_dtRow, pcode_old) == false) {
                return false;
            }

            return true;
        }
        #endregion

        private void dataview_prod_GotFocus(object rSender, System.Windows.RoutedEventArgs eventArgs) {
            // If only the blank entry row exists, focusing the grid opens its editor right away so
            // typing starts a search.
            if (m_dtTable_Prod != null &&
                m_dtTable_Prod.Rows.Count == 1 &&
                dataview_prod.ActiveEditor == null) {
                dataview_prod.ShowEditor();
            }

            // The flag is cleared every time the grid gets focus.
            m_bFirstGridFocus = false;
        }

        private void dataGrid_prod_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e) {
            // Events raised before the control is initialized are ignored.
            if (!this.IsInitialized) {
                return;
            }

            // Skipping columns that are not tab stops happens only during Enter navigation, so
            // mouse clicks can still reach any column.
            if (m_bFirstGridFocus == false && Keyboard.IsKeyDown(System.Windows.Input.Key.Return) == false && dataGrid_prod.IsEnterKeyPressed == false) {
                return;
            }

            // Any column other than name or price is passed over with MoveNextCell.
            if (!IsTabStopColumn(e.NewColumn.FieldName)) {
                dataview_prod.MoveNextCell();
            }
        }

        private bool IsTabStopColumn(string _fieldName) {
            // Only the name and price columns take focus during Enter navigation.
            if (_fieldName == "pname" || _fieldName == "price") {
                return true;
            } else {
                return false;
            }
        }


        private void dataGrid_prod_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e) {
            // The row change is handed to the grid's own selection handling.
            dataGrid_prod.RowChangedSelection(e);
        }

        /// <summary>
        /// Deletes the selected product links and reports success only when at least one was
        /// removed.
        /// </summary>
        private void btnDel_Prod_Click(object sender, RoutedEventArgs e) {
            this.Cursor = System.Windows.Input.Cursors.Wait;
            if (DeleteDetail(false) > 0) {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
            }

            dataGrid_prod.View.Focus();
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Returns the number of links removed; _isAllDelete selects every row, otherwise the
        /// selection or the focused row is used.
        /// </summary>
        private int DeleteDetail(bool _isAllDelete) {
            if (m_dtTable_Prod == null) {
                return 0;
            }

            // A single row can only be the blank entry row, so there is nothing to delete.
            if (m_dtTable_Prod.Rows.Count <= 1) {
                return 0;
            }

            bool isSelectedItems = false;

            // With nothing selected, the focused row is selected here and isSelectedItems records
            // that the selection was made by this method.
            if (!_isAllDelete) {
                if (dataGrid_prod.SelectedItems.Count == 0) {
                    dataGrid_prod.SelectItem(dataview_prod.FocusedRowHandle);
                    isSelectedItems = true;
                }
            } else {
                dataGrid_prod.SelectAll();
                isSelectedItems = true;
            }
            //마지막 줄은 삭제 할 수 없게
            int lastItemext = dataGrid_prod.GetRowHandleByListIndex(m_dtTable_Prod.Rows.Count - 1);
            // A selection of just the blank row is refused.
            if (dataGrid_prod.SelectedItems.Count == 1 && dataGrid_prod.GetSelectedRowHandles()[0] == lastItemext) {
                MsgBox.ShowInformation(Properties.Resources.MSG_DEL_LAST_ROW, "");
                if (isSelectedItems) {
                    dataGrid_prod.UnselectAll();
                }
                return 0;
            }
            // The blank row is unselected in every other case before counting.
            dataGrid_prod.UnselectItem(lastItemext);

            string title, message;

            if (!_isAllDelete) {
                title = Properties.Resources.Str02600;    //행삭제
                message = string.Format(Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, dataGrid_prod.SelectedItems.Count);  // "선택한 {0}개의 상품를 삭제하시겠습니까?";
            } else {
                title = Properties.Resources.Str00003;    //전체삭제
                message = string.Format("{0}", Properties.Resources.MSG_DEL_ALL_YN);  //모든 상품를 삭제하시겠습니까?
            }

            // On No, a selection made by this method is cleared again.
            if (MsgBox.ShowYesNo(message, title, false) == MessageBoxResult.No) {
                if (isSelectedItems) {
                    dataGrid_prod.UnselectAll();
                }
                return 0;
            }

            // Both arrays are sized from the selection after the blank row was removed from it.
            string[] detailKeys = new string[dataGrid_prod.SelectedItems.Count];
            string[] nidxKeys = new string[dataGrid_prod.SelectedItems.Count];
            int nidxCount = 0, detailKeyCount = 0;

            // Each link is identified by its promotion id and product code.
            foreach (DataRowView item in dataGrid_prod.SelectedItems) {
                nidxKeys[nidxCount++] = item["nidx"].ToString();
                detailKeys[detailKeyCount++] = item["pcode"].ToString();
            }

            ProgressDialog progressDialog = null;

            // A progress dialog is shown only for more than one row.
            if (detailKeys.Length > 1) {
                progressDialog = new ProgressDialog();
                progressDialog.Show(Owner, Properties.Resources.Str04026, detailKeys.Length);   // 선택한 상품를 삭제 처리중...
            }

            int removedRows = 0;

            // Stops at the first row that fails validation or deletion and returns how many were
            // removed up to then; rows already deleted stay deleted.
            for (int i = 0; i < detailKeys.Length; i++) {
                if (!m_dbObject_Prod.IsValidDelete(nidxKeys[i], detailKeys[i])) {
                    if (m_dbObject_Prod.LastInvalidErrMessage != string.Empty) {
                        MessageBox.Show(m_dbObject_Prod.LastInvalidErrMessage);
                    } else {
                        MessageBox.Show(Properties.Resources.Str03985);
                    }
                    return removedRows;
                }

                if (!m_dbObject_Prod.DeleteRow(nidxKeys[i], detailKeys[i], true)) {
                    return removedRows;
                }

                removedRows++;
                // The grid row is removed by pcode only after the database delete succeeds.
                GVar.Db.DataRowDelete(m_dtTable_Prod, detailKeys[i]);
                if (progressDialog != null) {
                    progressDialog.Increase();
                }
            }

            if (progressDialog != null) {
                progressDialog.Close();
            }

            return removedRows;
        }

        //**********************************************************************
        // 일괄수정
        //**********************************************************************

        private void btnMultiEdit_Click(object sender, RoutedEventArgs e) {
            this.Cursor = System.Windows.Input.Cursors.Wait;

            MutilEdit();

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        //**********************************************************************
        // 일괄수정
        //**********************************************************************

        private bool MutilEdit(bool bItemAll = false) {

            // Recalculates only the selected rows after asking for confirmation. Editing a
            // promotion calls this with bItemAll, which recalculates every row without asking.
            if (!bItemAll) {
                // The selection must hold at least one real product, checked by
                // IsValidSelectedEdit.
                string title = Properties.Resources.Str05811;      //단가일괄수정
                if (IsValidSelectedEdit(title) == false) {
                    return false;
                }

                if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str05812, title, this.dataGrid_prod.SelectedItems.Count), title, false) == MessageBoxResult.No) {
                    return false;
                }

                ProgressDialog progressDialog = null;
                progressDialog = new ProgressDialog();
                progressDialog.Show(this.Owner, Properties.Resources.Str05810, this.dataGrid_prod.SelectedItems.Count);        //수정 처리중 입니다. 잠시만 기다려 주십시요.

                foreach (DataRowView nRowView in this.dataGrid_prod.SelectedItems) {
                    DataRow editingRow = nRowView.Row;
                    // The price is replaced by a freshly calculated one, 0 when no single matching
                    // detail row exists, and then saved.
                    editingRow["price"] = CalcEventPrice((int)editingRow["nidx"], (int)editingRow["pcode"]);

                    if (!UpdateDetail(editingRow)) {
                        editingRow.RejectChanges();
                    }

                    if (progressDialog != null) {
                        progressDialog.Increase();
                    }
                }
                if (progressDialog != null) {
                    progressDialog.Close();
                }
            } else {
                // Stops one row short so the blank entry row, which has no product, is never
                // recalculated.
                for (int i = 0; i < m_dtTable_Prod.Rows.Count - 1; i++) {
                    // Each row is recalculated and saved one by one; a failed save rolls back only
                    // that row.
                    DataRow editingRow = m_dtTable_Prod.Rows[i];
                    editingRow["price"] = CalcEventPrice((int)editingRow["nidx"], (int)editingRow["pcode"]);

                    if (!UpdateDetail(editingRow)) {
                        editingRow.RejectChanges();
                    }
                }
            }
            return true;
        }

        private bool IsValidSelectedEdit(string _title) {
            // A table with only the blank row has no product to edit.
            if (this.m_dtTable_Prod.Rows.Count <= 1) {
                MsgBox.ShowInformation(_title + Properties.Resources.Str04349, "");    //선택한 상품이 없습니다.
                return false;
            }

            int lastItemext = dataGrid_prod.GetRowHandleByListIndex(m_dtTable_Prod.Rows.Count - 1);
            if (this.dataGrid_prod.SelectedItems.Count == 0) {
                MsgBox.ShowInformation(_title + Properties.Resources.Str04349, "");    //선택한 상품이 없습니다.
                return false;
            }

            // A selection holding only the blank row counts as no selection.
            if (this.dataGrid_prod.SelectedItems.Count == 1 &&
                 this.dataGrid_prod.GetSelectedRowHandles()[0] == lastItemext) {
                MsgBox.ShowInformation(_title + Properties.Resources.Str04349, "");    //선택한 상품이 없습니다.
                return false;
            }

            // Leaves the blank last row out of the selection before the bulk update.
            this.dataGrid_prod.UnselectItem(lastItemext);

            return true;
        }

        #endregion [MemberFunction-Product]

        //***************************************************************************************
        //  이벤트는 함수의 끝에 두어서 찾기 쉽게한다.
        //***************************************************************************************

        #region EventFunctions


        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e) {

            // The first selection made while the screen loads has no removed item and does not
            // start a query.
            if (e.RemovedItems.Count == 0) {
                return;
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void txtFind_Event_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == System.Windows.Input.Key.Return) {
                RefreshData_Event();
                e.Handled = true;
            }
        }

        private void btnFindSetup_Event_Click(object sender, RoutedEventArgs e) {
            m_FindSetupWindow_Event.ShowDialog(sender as Control, HorizontalAlignment.Center);
        }

        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // The first selection made while loading has no removed item and starts no query.
            if (e.RemovedItems.Count == 0) {
                return;
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbState_SelectionChanged(object sender, SelectionChangedEventArgs e) {

            if (e.RemovedItems.Count == 0) {
                return;
            }
            // The state index is saved; a null value keeps the stored one.
            if (this.cmbState.SelectedValue != null) {
                m_cfgForm.SetValue("cmbState", this.cmbState.SelectedIndex.ToString());
            } else {
                m_cfgForm.SetValue("cmbState", m_cfgForm.GetValue("cmbState", "0"));
            }

            // Only customers reload, since GetSqlSelect_Cust reads cmbState to choose the join
            // type.
            RefreshData_Cust();
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e) {
            // Enter in the customer search box reloads customers.
            if (e.Key == System.Windows.Input.Key.Return) {
                RefreshData_Cust();
                e.Handled = true;
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e) {
            m_FindSetupWindow_Cust.ShowDialog(sender as Control, HorizontalAlignment.Center);
        }

        /// <summary>
        /// Registers or unregisters all loaded customers after a confirmation; with no customers
        /// loaded only a message is shown.
        /// </summary>
        private void chkSelectAll_Click(object sender, RoutedEventArgs e) {
            if (m_dtTable_Cust == null) {
                MsgBox.ShowInformation(Properties.Resources.Str05211, "");    //거래처가 존재하지 않습니다.
                return;
            }

            if (this.m_dtTable_Cust.Rows.Count <= 0) {
                MsgBox.ShowInformation(Properties.Resources.Str05211, "");    //거래처가 존재하지 않습니다.
                return;
            }

            this.Cursor = System.Windows.Input.Cursors.Wait;

            // On No the check box goes back to its previous state and nothing changes.
            if (chkSelectAll.IsChecked == true) {
                if (MsgBox.ShowYesNo(Properties.Resources.Str05216 +
                                      "\n\n" +
                                       Properties.Resources.Str05213, Properties.Resources.Str00468) == MessageBoxResult.No) {
                    chkSelectAll.IsChecked = false;
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    return;
                }

                //여기까지 왔음 모두선택한거니까 체크박스 Text 변경
                chkSelectAll.Content = Properties.Resources.Str05215;    //모두해제

                //모두 등록처리
                DataRegistAll(true);
            } else {
                if (MsgBox.ShowYesNo(Properties.Resources.Str05217 +
                                      "\n\n" +
                                      Properties.Resources.Str05213, Properties.Resources.Str05215) == MessageBoxResult.No) {
                    chkSelectAll.IsChecked = true;
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    return;
                }

                //여기까지 왔음 모두선택한헤제 할거니까 체크박스 Text 변경
                chkSelectAll.Content = Properties.Resources.Str00468;    //모두선택

                //모두 취소처리
                DataRegistAll(false);
            }

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void chkShowRectangle_Click(object sender, RoutedEventArgs e) {
            // The selection is cleared when the mode changes, and the new state is saved as the
            // text Window_Loaded compares with "False".
            this.dataGrid_cust.SelectedItems.Clear();
            if (chkShowRectangle.IsChecked == false) {
                this.dataview_cust.ShowSelectionRectangle = false;
            } else {
                this.dataview_cust.ShowSelectionRectangle = true;
            }

            m_cfgForm.SetValue("chkShowRectangle", chkShowRectangle.IsChecked.ToString());
        }

        private void cmbProduct_SelectionChanged(object sender, SelectionChangedEventArgs e) {

            // Changes with no removed item, or while the combo has no items, are ignored.
            if (e.RemovedItems.Count == 0 || cmbProduct.Items.Count == 0) {
                return;
            }
            if (this.cmbProduct.SelectedValue != null) {
                m_cfgForm.SetValue("cmbProduct", this.cmbProduct.SelectedValue.ToString());
            } else {
                m_cfgForm.SetValue("cmbProduct", m_cfgForm.GetValue("cmbProduct", "-1"));
            }

            // The selected category is saved and the products reload.
            RefreshData_Prod();
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e) {

            //인쇄 권한 확인
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true)) {
                // Without print permission a message is shown and nothing is printed.
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            // Header lines are built from the current promotion and its branch name.
            string comp_name = string.Empty;
            string eventName = string.Empty;
            string strStartDate = string.Empty;
            string strEndDate = string.Empty;
            string strBasePrice = string.Empty;
            string strEType = string.Empty;
            string strEPrice = string.Empty;
            string strSql = string.Empty;

            DataTable dt = null;

            // With no promotion selected both indexes are -1; if no row comes back, every header
            // line is skipped and only the title is set.
            strSql = "SELECT b.comp_name, a.name, a.start_date, a.end_date, a.e_base_price, a.e_type, a.e_price";
            if (GVar.ConfigDB.AddonAllalor) {
                strSql += " , case when a.start_time = '00:00' then '' ELSE a.start_time END AS start_time";
                strSql += " , case when a.end_time = '00:00' then '' ELSE a.end_time END AS end_time";

            }
            strSql += " FROM event_price AS a";
            strSql += " INNER JOIN offices AS b ON a.ocode = b.code";
            strSql += " WHERE";
            strSql += " a.nidx = " + m_iNidx.ToString();
            strSql += " AND a.ocode = " + m_iOcode.ToString();

            dt = GVar.Db.GetDataTable(strSql, true, false);

            if (dt != null && dt.Rows.Count > 0) {
                comp_name = dt.Rows[0]["comp_name"].ToString();
                eventName = dt.Rows[0]["name"].ToString();
                strStartDate = dt.Rows[0]["start_date"].ToString();
                strEndDate = dt.Rows[0]["end_date"].ToString();
                strBasePrice = dt.Rows[0]["e_base_price"].ToString();
                // Base and type codes are turned into labels for the header.
                if (strBasePrice == "0") {
                    strBasePrice = "매입단가";
                } else if (strBasePrice == "1") {
                    strBasePrice = "매출단가";
                } else if (strBasePrice == "2") {
                    strBasePrice = "기준단가";
                }

                strEType = dt.Rows[0]["e_type"].ToString();
                if (strEType == "0") {
                    strEType = "직접";
                } else if (strEType == "1") {
                    strEType = "기본가+";
                } else if (strEType == "2") {
                    strEType = "기본사%";
                }

                strEPrice = dt.Rows[0]["e_price"].ToString();
            }

            MjDataGridPrintContent pcontent = new MjDataGridPrintContent();
            pcontent.Header.Title = Title;

            // Each header line is added only when its value is not empty.
            if (comp_name != "") {
                pcontent.Header.LeftText += Properties.Resources.Str01363 + ":" + comp_name + "\n";
            }

            if (eventName != "") {
                pcontent.Header.LeftText += Properties.Resources.Str01849 + ":" + eventName + "\n";
            }
            if (strStartDate != "" && strEndDate != "") {
                // The dates are cut to their first 10 characters, the yyyy-MM-dd part, and assume
                // at least that many characters.
                strStartDate = strStartDate.Substring(0, 10);
                strEndDate = strEndDate.Substring(0, 10);
                pcontent.Header.LeftText += Properties.Resources.Str00374 + strStartDate + " ~ " + strEndDate + "\n";
            } else if (strStartDate != "" && strEndDate == "") {
                strStartDate = strStartDate.Substring(0, 10);
                pcontent.Header.LeftText += Properties.Resources.Str00374 + strStartDate + " ~ " + "\n";
            } else if (strStartDate == "" && strEndDate != "") {
                strEndDate = strEndDate.Substring(0, 10);
                pcontent.Header.LeftText += Properties.Resources.Str00374 + " ~ " + strEndDate + "\n";
            }

            if (strBasePrice != "") {
                pcontent.Header.LeftText += Properties.Resources.Str02594 + ":" + strBasePrice + "\n";
            }

            if (strEType != "") {
                pcontent.Header.LeftText += Properties.Resources.Str02595 + ":" + strEType + "\n";
            }

            if (strEPrice != "") {
                pcontent.Header.LeftText += Properties.Resources.Str02512 + ":" + strEPrice + "\n";
            }

            // The product grid is printed in portrait.
            pcontent.IsLandscape = false;
            dataGrid_prod.PrintDialog(pcontent);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e) {
            // Exports the product grid.
            GMod.ExportToExcel(this.dataGrid_prod);
        }

        private void cmbOrderBy_Prod_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (e.RemovedItems.Count == 0) {
                return;
            }
            // The sort index is saved before the products reload.
            m_cfgForm.SetValue("정렬기준_상품", cmbOrderBy_Prod.SelectedIndex.ToString()); RefreshData_Prod();
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e) {
            var secPopWindow = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH) {
                Owner = this.Owner
            };
            // Only an OK result applies the chosen category; setting SelectedValue raises
            // cmbProduct_SelectionChanged when the value changes.
            bool? dlgResult = secPopWindow.ShowDialog();
            if (dlgResult.HasValue && dlgResult == true) {
                cmbProduct.SelectedValue = secPopWindow.Code2_Sub_Result;
            }
        }

        private void txtFind_Prod_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == System.Windows.Input.Key.Return) {
                RefreshData_Prod();
                e.Handled = true;
            }
        }

        private void btnFindSetup_Prod_Click(object sender, RoutedEventArgs e) {
            m_FindSetupWindow_Prod.ShowDialog(sender as Control, HorizontalAlignment.Center);
        }


        private void SetPriceNoCombo() {
            // Fills the price number list for sales.
            cmbPriceNo.ItemsSource = MultpriceTable.GetComboBoxMultiPriceList_Allalor(BizMode.SALE);
        }

        private void btnEventPriceImport_Click(object sender, RoutedEventArgs e)
        {
            // Opens the import screen as a child of the main window.
            MainWindow window = (MainWindow)Application.Current.MainWindow;
            window.MdiChildShow(new AllalorEventPriceImportUC());
        }
        /// <summary>
        /// 복사 버튼
        /// </summary>
        private void btnCopy_Click(object sender, RoutedEventArgs e) {
            // Copies the focused promotion after a confirmation and then reloads the promotion
            // list.
            string id = GetRowKey(dataGrid_event.View.FocusedRowHandle);
            if (id == null)
            {
                MessageBox.Show(Properties.Resources.Str09291);
                return;
            }

            if (MsgBox.ShowYesNo(Properties.Resources.Str09292, Properties.Resources.Str03865, false) == MessageBoxResult.No)
            {
                return;
            }

            copyEventData(id);
            RefreshData_Event();
        }

        /// <summary>
        /// Copies a promotion together with its customers and products. Each child insert uses
        /// LAST_INSERT_ID() right after the promotion insert, so the three statements must stay in
        /// this order on the same connection.
        /// </summary>
        private void copyEventData(string nidx)
        {
            string strSql = string.Empty;

            // The copy keeps branch, name, dates, pricing, remarks and hidden state; created and
            // updated are set to NOW() and the current user.
            strSql = "INSERT INTO event_price (ocode, NAME, start_date, end_date, e_base_price, e_type, e_price, remarks, hidden, data_created, data_creator, data_updated, data_updater)";
            strSql += " SELECT ocode, NAME, start_date, end_date, e_base_price, e_type, e_price, remarks, hidden, NOW(), " + GVar.LoginUser.UserCode.ToString() + ", NOW(), " + GVar.LoginUser.UserCode.ToString();
            strSql += " FROM event_price";
            strSql += " WHERE nidx = " + nidx;

            GVar.Db.ExecuteNonQuery(strSql);

            strSql = "INSERT INTO event_x_customer (nidx, ccode, data_created, data_creator)";
            // LAST_INSERT_ID() gives the new event_price id only while no other auto-increment
            // insert runs in between; this statement is the only insert before the product copy.
            strSql += " SELECT LAST_INSERT_ID(), ccode, NOW(), " + GVar.LoginUser.UserCode.ToString();
            strSql += " FROM event_x_customer";
            strSql += " WHERE nidx = " + nidx;

            GVar.Db.ExecuteNonQuery(strSql);

            // Product prices are copied as stored, not recalculated.
            strSql = "INSERT INTO event_x_product (nidx, pcode, price, data_created, data_creator, data_updated, data_updater)";
            strSql += " SELECT LAST_INSERT_ID(), pcode, price, NOW(), " + GVar.LoginUser.UserCode.ToString() + ", NOW(), " + GVar.LoginUser.UserCode.ToString();
            strSql += " FROM event_x_product";
            strSql += " WHERE nidx = " + nidx;

            GVar.Db.ExecuteNonQuery(strSql);
        }

        private void cmbCustCateCode_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (e.RemovedItems.Count == 0) {
                return;
            }

            // The chosen category is saved; a null value keeps the stored one.
            if (this.cmbCustCateCode.SelectedValue != null) {
                m_cfgForm.SetValue("거래처관리_분류변경", this.cmbCustCateCode.SelectedValue.ToString());
            } else {
                m_cfgForm.SetValue("거래처관리_분류변경", m_cfgForm.GetValue("거래처관리_분류변경", "-1"));
            }

            RefreshData_Cust();
        }

        private void expander1_Collapsed(object sender, RoutedEventArgs e) {
            // Collapsed and Expanded both save the current state under the same key.
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        private void expander1_Expanded(object sender, RoutedEventArgs e) {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        private void cmbGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Changes with no removed item, or while the combo has no items, are ignored;
            // cmbGroup2 and cmbGroup3 follow the same rule.
            if (e.RemovedItems.Count == 0 || this.cmbGroup1.Items.Count == 0) {
                return;
            }

            if (this.cmbGroup1.SelectedValue != null) {
                m_cfgForm.SetValue("cmbGroup1", this.cmbGroup1.SelectedValue.ToString());
            } else {
                m_cfgForm.SetValue("cmbGroup1", m_cfgForm.GetValue("cmbGroup1", "-1"));
            }

            RefreshData_Cust();
        }

        private void cmbGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (e.RemovedItems.Count == 0 || this.cmbGroup2.Items.Count == 0) {
                return;
            }

            if (this.cmbGroup2.SelectedValue != null) {
                m_cfgForm.SetValue("cmbGroup2", this.cmbGroup2.SelectedValue.ToString());
            } else {
                m_cfgForm.SetValue("cmbGroup2", m_cfgForm.GetValue("cmbGroup2", "-1"));
            }

            RefreshData_Cust();
        }

        private void cmbGroup3_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (e.RemovedItems.Count == 0 || this.cmbGroup3.Items.Count == 0) {
                return;
            }

            if (this.cmbGroup3.SelectedValue != null) {
                m_cfgForm.SetValue("cmbGroup3", this.cmbGroup3.SelectedValue.ToString());
            } else {
                m_cfgForm.SetValue("cmbGroup3", m_cfgForm.GetValue("cmbGroup3", "-1"));
            }

            RefreshData_Cust();
        }

        private void cmbCustHideData_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (e.RemovedItems.Count == 0) {
                return;
            }

            // The hidden filter index is saved and customers reload.
            m_cfgForm.SetValue("거래처_숨김자료조건변경", this.cmbCustHideData.SelectedIndex.ToString());
            RefreshData_Cust();
        }

        private void CalcBuyRate() {
            // The row count is taken from the same table the list is built from, so the copy-back
            // loop matches row for row.
            int recCount = m_dtTable_Prod.Rows.Count;

            // Buy rate is computed from the purchase price and the promotional price. Rows missing
            // a value count as 0.
            var listA = m_dtTable_Prod.AsEnumerable().Select(row => new ProdData_Temp {
                Code = GMod.ConvertToInt(row.Field<int?>("pcode")),
                BuyPrice = GMod.ConvertToDouble(row.Field<double?>("buyprice")),
                SalePrice = GMod.ConvertToDouble(row.Field<double?>("price"))
            }).ToList();

            // Each item is written by one worker only, and results are copied back by index
            // because listA keeps the table's row order.
            listA.AsParallel().ForAll(data => {
                // Each item is handled by PricePct_Basic_Parallel, which writes only that item's
                // BuyRate.
                PricePct_Basic_Parallel(data);
            });

            // The blank entry row, with missing values counted as 0, gets a rate of 0.
            for (int i = 0; i < recCount; i++) {
                ProdData_Temp p = listA[i];
                m_dtTable_Prod.Rows[i]["buyrate"] = p.BuyRate;
            }
        }

        private void PricePct_Basic_Parallel(ProdData_Temp data) {
            // SalePrice here holds the promotional price from the price column, not the product's
            // sale price.
            int bizType = GVar.ConfigDB.OptProfitFormulaType;
            double buyPrice = data.BuyPrice;
            double salePrice = data.SalePrice;
            // With purchase 800 and promotional price 1,000, type 1 gives 25, type 2 gives 125 and
            // type 3 gives 80; any other type leaves 0.
            double buyRate = 0;

            // Formula types: 0 is the margin over the sale price, 1 the margin over the purchase
            // price, 2 the sale price as a percent of purchase, and 3 the purchase price as a
            // percent of sale. A zero divisor gives 0. For example, with purchase 800 and sale
            // 1,000, type 0 gives 20.
            switch (bizType) {
                case 0: buyRate = salePrice == 0 ? 0 : ((salePrice - buyPrice) / salePrice) * 100; break;  //1-1.이익익률(매출단가-매입단가)/매출단가*100
                case 1: buyRate = buyPrice == 0 ? 0 : ((salePrice - buyPrice) / buyPrice) * 100; break;  //1-2.이익익률(매출단가-매입단가)/매입단가*100
                case 2: buyRate = buyPrice == 0 ? 0 : (salePrice / buyPrice) * 100; break;  // 1-3(매출단가/매입단가) * 100
                case 3: buyRate = salePrice == 0 ? 0 : (buyPrice / salePrice) * 100; break;  //2 바코드매입율 = (매입단가 / 매출단가) * 100     
            }

            // The rate is rounded to 2 decimals, e.g. 33.3333 becomes 33.33.
            data.BuyRate = Math.Round(buyRate, 2);
        }
        #endregion [EventFunctions]


    }
}
