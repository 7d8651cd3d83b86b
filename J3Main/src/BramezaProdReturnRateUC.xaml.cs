/*
 * Shows and edits per-customer product return rates for one office. On load it fills the office
 * and product-category combos, restores saved screen settings, sets up the grid and registers the
 * search fields. The query handler builds a SQL string from the combos, both customer pickers, the
 * search text and the checkboxes, loads the result into m_dtTable, stamps every row with the
 * chosen customer code and prepares a blank entry row. Cell edits are written at once: a product
 * name goes through a product finder, product fields update the product record, and a return-rate
 * edit inserts or updates a return-rate record depending on whether the row has an nidx. Delete
 * and copy work on the same table and the grid selection; batch entry opens a separate window.
 */
namespace J3Main {
    using DevExpress.Data;
    using DevExpress.Utils;
    using DevExpress.Xpf.Docking.Base;
    using DevExpress.Xpf.Grid;
    using J3Main.DbObject;
    using J3Main.Modules;
    using J3Main.UserControls;
    using MjLib;
    using MjWpfControls;
    using MjWpfForms;
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Linq;

    [DesignTimeVisible(false)]
    public partial class BramezaProdReturnRateUC : MdiChildCommon {
        #region 전역변수
        /// <summary>
        /// Data-access object for the return-rate records, built on GVar.Db. It supplies new rows
        /// and performs the insert, update, product update and delete calls that the edit and
        /// delete handlers make.
        /// </summary>
        BramezaProdReturnrateTable m_dbObject;
        /// <summary>
        /// Result of the last query, bound to dataGrid1. It is null until the first query runs,
        /// which is why the clear-on-reset paths check it for null before calling Clear.
        /// </summary>
        DataTable m_dtTable;
        
        /// <summary>
        /// Per-user settings for this screen, keyed by the class name. It stores the chkLock,
        /// chkReturnrate, expander1 and cmbProduct values and is handed to LoadedCommon and
        /// ClosingCommon.
        /// </summary>
        IConfigManager m_cfgForm = null;
        /// <summary>
        /// Grid layout settings, keyed by the ID of the form settings, so m_cfgForm must be loaded
        /// before this one.
        /// </summary>
        IConfigManager m_cfgGrid = null;

        /// <summary>
        /// Dialog for choosing which columns the search box matches against. btnQuery_Click turns
        /// its selection plus txtFind text into one extra SQL condition.
        /// </summary>
        FindSetupWindow m_FindSetupWindow;

        /// <summary>
        /// 사업장별상품보이기
        /// </summary>
        Boolean m_bOfficeProdView;

        /// <summary>
        /// 사업장별소분류보이기
        /// </summary>
        Boolean m_bOfficePCategoryView;
        #endregion

        #region 생성자

        /// <summary>
        /// 생성자
        /// </summary>
        public BramezaProdReturnRateUC () {
            InitializeComponent();

            // The remaining fields are created here rather than in Window_Loaded because
            // Window_Loaded and the grid setup both read m_cfgForm and m_cfgGrid.
            m_dbObject = new BramezaProdReturnrateTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // Search-field choices are stored under the form ID plus a "_FindSetup" suffix, so
            // they are kept apart from the other form settings.
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
        }
        #endregion

        #region Windows Event
        /// <summary>
        /// 화면이 로드될때
        /// </summary>
        private void Window_Loaded (object sender, RoutedEventArgs e) {
            // When the common load step fails, the screen closes before any combo or grid is
            // filled.
            if(!LoadedCommon(m_cfgForm)) {
                Close();
                return;
            }

            // 사용자관리에서 사업장추가검색 체크여부( true-사업소, false-본점,사업소)
            if(GVar.ConfigDB.AddonOfficesDirector) {
                // 사업장을 가맹본사 다까지 포함해서 보여준다.
                FillComboBoxUtil.Fill(cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            } else {
                // Both branches preselect the login user's office; they differ only in the second
                // argument passed to GetFillComboBoxData.
                FillComboBoxUtil.Fill(cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }

            // Only admins get the office combo enabled here; for other users it keeps whatever
            // state the markup gives it.
            if(GVar.LoginUser.IsAdmin) {
                cmbOfficeCategory.IsEnabled = true;
            }

            // 상품소분류
            FillComboBoxUtil.Fill(cmbProduct, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProduct", "-1"));

            // Boolean.Parse throws on any stored text other than True or False. m_bOfficeProdView
            // adds the "c.hidden = 0" filter in btnQuery_Click, and m_bOfficePCategoryView adds
            // the office category join in GetSqlSelect.
            m_bOfficeProdView = Boolean.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False"));
            m_bOfficePCategoryView = Boolean.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False"));

            // Both customer pickers are scoped to the office chosen above. Parsing SelectedValue
            // relies on the earlier Fill having selected an item.
            fbCustomers.Parms = new CustomersFindWindow.Params("") {
                Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString()),
            };
            // The purchase-side picker also runs in BUY mode. Its code later becomes the
            // c.cust_buy_code_d filter.
            fbCustomersBuy.Parms = new CustomersFindWindow.Params("") {
                Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString()),
                BizMode = BizMode.BUY
            };

            // Restores the row-limit checkbox and count from the form settings.
            searchLimitBox.Setting(m_cfgForm);
            
            InitSpread();
            // Each call registers a SQL column expression with a label and a comparison operator.
            // The aliases a, b and c match the tables joined in GetSqlSelect, so a renamed alias
            // there breaks these searches.
            m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.norm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddN("c.buyprice", Properties.Resources.Str00108, FindSetupWindow.OperatorType.EQUAL, false);
            m_FindSetupWindow.AddN("c.saleprice", Properties.Resources.Str00830, FindSetupWindow.OperatorType.EQUAL, false);
            m_FindSetupWindow.AddN("b.returnrate", "반품비율", FindSetupWindow.OperatorType.EQUAL, false);
            // Runs after every field has been registered, so the saved choices have fields to
            // apply to.
            m_FindSetupWindow.LoadRecentSetting();
            // The dialog shares this screen's owner window.
            m_FindSetupWindow.Owner = this.Owner;

            // 체크박스-화면저장
            if (m_cfgForm.GetValue("chkLock", "False") == "False")
            {
                // Only the exact stored text "False" leaves the box unchecked; any other value,
                // such as "True", checks it. The chkReturnrate block below follows the same rule.
                chkLock.IsChecked = false;
            }
            else
            {
                chkLock.IsChecked = true;
            }
            // 화면저장
            if (m_cfgForm.GetValue("chkReturnrate", "False") == "False")
            {
                chkReturnrate.IsChecked = false;
            }
            else
            {
                chkReturnrate.IsChecked = true;
            }
            // 화면저장
            expander1.IsExpanded = Boolean.Parse(m_cfgForm.GetValue("expander1", "False"));
        }

        /// <summary>
        /// 그리드 초기화
        /// </summary>
        void InitSpread () {
            // Applies the saved grid layout first; the number formats and column visibility below
            // are set on top of it.
            dataGrid1.SetMjStyle(m_cfgGrid, this);

            // 표기형식
            dataGrid1.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum);
            // Prices use the configured number of price decimals, while returnrate is always shown
            // with two decimals.
            dataGrid1.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("returnrate", 2);
            

            // Without buy-price permission the column is hidden and also removed from the column
            // chooser, so the user cannot show it again from the grid.
            if(!GVar.Auth.IsShowBuyPrice) {
                dataGrid1.Columns.GetColumnByFieldName("buyprice").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("buyprice").ShowInColumnChooser = false;
            }
        }

        /// <summary>
        /// ContentsRender 되고 나서 발생되는 이벤트(복잡하게 창을 띄우거나 할때 사용)
        /// </summary>
        private void Window_ContentRendered (object sender, EventArgs e) {
            // Permission is checked once the content has rendered. Without view-or-use rights the
            // screen closes.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true)) {
                Close();
                return;
            }

            // 조회삭제만 가능한 경우. Grid의 각 수정 Cell을 수정 불가능하게 한다.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true)) {
                // Without input rights the five editable columns are locked. Deleting is still
                // governed separately by the DEL check in btnDel_Click.
                dataGrid1.Columns["name"].AllowEditing = DefaultBoolean.False;
                dataGrid1.Columns["norm"].AllowEditing = DefaultBoolean.False;
                dataGrid1.Columns["buyprice"].AllowEditing = DefaultBoolean.False;
                dataGrid1.Columns["saleprice"].AllowEditing = DefaultBoolean.False;
                dataGrid1.Columns["returnrate"].AllowEditing = DefaultBoolean.False;
            }
        }

        /// <summary>
        /// 창 닫을 때 발생하는 이벤트
        /// </summary>
        private void Window_Closing (object sender, ItemCancelEventArgs e) {
            // The search-setup window is a separate window and is closed explicitly. Form settings
            // and the grid layout are then saved.
            m_FindSetupWindow.Close();
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// 탭메뉴가 활성화 되었을때 호출
        /// </summary>
        private void Window_MdiTabActivated (object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs ea) {
            // Runs each time this tab is activated, passing the grid and the office combo to the
            // shared focus helper.
            BugFixGridFocus(dataGrid1, cmbOfficeCategory);
        }

        private void dataview_ShownEditor(object sender, EditorEventArgs e)
        {
            // SelectAll is queued on the dispatcher so it runs after the editor has finished
            // opening, rather than while it is still being shown.
            this.Dispatcher.BeginInvoke(new Action(() => {
                e.Editor.SelectAll();
            }));
        }
        #endregion

        #region 도킹 참조처리----------------------------------------------------------
        /// <summary>
        /// 전체 KeyDown을 감지하여 필요한 건 처리..
        /// </summary>
        private void Window_PreviewKeyDown (object sender, KeyEventArgs e) {
            // Each shortcut acts only with no modifier keys and works by clicking the matching
            // button, so the button handlers and their permission checks run exactly as for a
            // mouse click.
            switch (e.Key) {
                case Key.F4:                // 삭제
                    if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(btnDel);
                        e.Handled = true;
                    }
                    break;
                // While a grid cell editor is open, Esc is left unhandled so the grid can use it
                // and the screen stays open.
                case Key.Escape:            // ESC닫기
                    // 그리드에서 편집중이면 닫지 않는다.
                    if(dataGrid1.View.ActiveEditor != null)
                        break;

                    if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:                // 조회
                    if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
                case Key.F7:                // 출력
                    if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;
                case Key.F8:                // 엑셀
                    if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;
            }
        }
        #endregion

        #region Button Event

        /// <summary>
        /// [인쇄] 버튼
        /// </summary>
        private void btnPrint_Click (object sender, RoutedEventArgs e) {
            // Printing needs the "(GV)PrintYn" right; without it only an information message is
            // shown.
            if(!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE)) {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }
            PrintView();
        }

        private void PrintView () {
            // Prints the grid in landscape, with the screen title as the heading and the login
            // office name on the left.
            MjDataGridPrintContent pc = new MjDataGridPrintContent();
            pc.Header.Title = this.Title;
            pc.Header.LeftText = GVar.LoginUser.OfficeName;
            pc.IsLandscape = true;

            dataGrid1.PrintDialog(pc);
        }

        /// <summary>
        /// [엑셀] 버튼
        /// </summary>
        private void btnExcel_Click (object sender, RoutedEventArgs e) {
            #region 엑셀로 변환
            // Exports the grid as currently displayed through the shared export helper.
            GMod.ExportToExcel(dataGrid1);
            #endregion
        }


        /// <summary>
        /// [닫기] 버튼
        /// </summary>
        private void btnClose_Click (object sender, RoutedEventArgs e) {
            this.Close();
        }

        /// <summary>
        /// 찾기KeyDown
        /// </summary>
        private void txtFind_KeyDown (object sender, KeyEventArgs e) {
            // Enter in the search box runs the same query as the query button.
            if(e.Key == Key.Return) {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        /// <summary>
        /// [설정] 버튼
        /// </summary>
        private void btnFindSetup_Click (object sender, RoutedEventArgs e) {
            // Opens the search-field dialog anchored at the setup button; changes made there apply
            // to the next query.
            m_FindSetupWindow.ShowDialog(btnFindSetup);
        }

        /// <summary>
        /// [조회] 버튼
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // A query needs a customer. With none selected, any old results are cleared and a
            // message is shown; every later step assumes fbCustomers.Code is set.
            if (fbCustomers.Code == null || fbCustomers.Code == "")
            {
                if (m_dtTable != null)
                {
                    m_dtTable.Clear();
                }
                MessageBox.Show(Properties.Resources.Str05373, Properties.Resources.Str01055);
                return;
            }

            // The base SELECT and its joins come from GetSqlSelect. Every filter below is appended
            // as a " AND ..." piece.
            string sqlCode = GetSqlSelect(); ;
            string sqlWhere = string.Empty;

            // Restricts product_d rows to the selected office.
            if (cmbOfficeCategory.SelectedIndex > -1)
            {
                sqlWhere += string.Format(" AND c.ocode = {0}", cmbOfficeCategory.SelectedValue);
            }

            // With the office product option on, only product_d rows whose hidden flag is 0 are
            // kept.
            if (m_bOfficeProdView)
            {
                sqlWhere += " AND c.hidden = 0";
            }

            // Index 0 is the "All" item added by Fill. Otherwise the category code is matched as a
            // prefix with single quotes doubled, so a value of 01 gives "f.code2 LIKE '01%'".
            if (cmbProduct.SelectedIndex > 0) // "전체"가 아니면
            {
                sqlWhere += " AND f.code2 LIKE '" + cmbProduct.SelectedValue?.ToString().Replace("'", "''") + "%'";
            }

            int buyCustCode;
            // A purchase customer is applied only when its code parses as an integer; any other
            // code is ignored rather than reported.
            if (fbCustomersBuy.Code != "" && fbCustomersBuy.Code != null && int.TryParse(fbCustomersBuy.Code, out buyCustCode)) {
                sqlWhere += string.Format(" AND c.cust_buy_code_d = {0}", buyCustCode);
            }

            // The search text is used only when at least one search field is selected; otherwise
            // the typed text has no effect.
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0) {
                sqlWhere += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, false, false) + ")";
            }

            // 반품비율등록여부
            if (chkReturnrate.IsChecked == true)
            {
                sqlWhere += string.Format(" AND b.nidx IS NOT NULL");
            }
            // 비치미사용 안함
            sqlWhere += string.Format(" AND a.code <> 1");

            // Because the a.code filter above is always appended, sqlWhere is never empty at this
            // point.
            if (sqlWhere != string.Empty)
            {
                // Substring(4) drops the leading four characters " AND". For example, " AND
                // c.ocode = 5 AND a.code <> 1" becomes " c.ocode = 5 AND a.code <> 1" after WHERE.
                sqlCode += " WHERE" + sqlWhere.Substring(4);  // "AND " 제거
            }

            // The row limit is applied after ordering, by handing the finished statement and the
            // limit count to MakeSqlLimit.
            sqlCode += " ORDER BY a.code";

            // 처리 건수 제한
            if (searchLimitBox.IsChecked) {
                sqlCode = GVar.Db.MakeSqlLimit(sqlCode, searchLimitBox.GetIntValue());
            }

            if (m_dtTable != null)// 조회를 재수행하려면 DataTable을 해제해야 함.
            {
                // The previous table is disposed before its replacement is loaded. The grid is
                // rebound to the new table below.
                m_dtTable.Dispose();
            }
            m_dtTable = GVar.Db.GetDataTable(sqlCode);

            // Adds the custcode column before the key is created and the table is bound, so the
            // grid and AddEmptyRow can both rely on it.
            AddColumns(m_dtTable);

            // 화면에 조회 자료 채우기
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "a.code");
            // Binding replaces the grid's rows. Sorting on the grid is then steered by
            // dataGrid1_CustomColumnSort.
            dataGrid1.ItemsSource = m_dtTable;

            // AddEmptyRow runs exactly once on every path. A search with no matches also gets a
            // brief zero-rows notice; a non-empty result moves focus into the grid.
            if (m_dtTable.Rows.Count == 0 && txtFind.Text != string.Empty)
            {
                AddEmptyRow();
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
                return;
            }
            else if(m_dtTable.Rows.Count > 0)
            {
                dataGrid1.View.Focus();
            }

            AddEmptyRow();
        }

        private void AddColumns(DataTable Table)
        {
            // Adds an int custcode column and writes the selected customer code into every row.
            // Later inserts and Search_Returnrate read the customer from the row through this
            // column. The loop counts the rows of the passed table, which at its only call site is
            // m_dtTable.
            m_dtTable.Columns.Add("custcode", typeof(int));

            for(int i = 0; i < Table.Rows.Count; i++)
            {
                m_dtTable.Rows[i]["custcode"] = fbCustomers.Code;
            }
        }

        private void AddEmptyRow()
        {
            // Asks m_dbObject for a new row of m_dtTable and fills it as the blank entry row: the
            // current customer, a DBNull code that name_Validate and Grid_CellValueChanged treat
            // as "no product yet", and the login user as creator and updater.
            System.Data.DataRow dtNewRow = m_dbObject.GetNewRow(m_dtTable);
            dtNewRow["custcode"] = fbCustomers.Code;
            dtNewRow["code"] = DBNull.Value;
            dtNewRow["data_creator"] = GVar.LoginUser.UserCode;
            dtNewRow["data_updater"] = GVar.LoginUser.UserCode;
        }

        private string GetSqlSelect () {
            // Falls back to "0" when the customer code is empty or not numeric. Only a parsed
            // integer is concatenated into the join, so this value is always digits.
            string Custcode = "0";
            int custCode;
            if (fbCustomers.Code != null && fbCustomers.Code != "" && int.TryParse(fbCustomers.Code, out custCode))
            {
                Custcode = custCode.ToString();
            }

            string strSql = string.Empty;

            strSql = " SELECT ";
            // savecheck holds nidx when a record exists and the text 'False' otherwise. The edit
            // and delete handlers keep it in the same form by writing nidx or "False" into it.
            strSql += " IFNULL(b.nidx,'False') as savecheck, ";
            strSql += " a.name, a.norm, a.code, a.code1, ";
            strSql += " a.code2, a.pce_bcode1, c.cust_buy_code_d,";
            strSql += " b.nidx,";
            strSql += " b.ccode,";
            // Products without a return-rate record show a rate of 0, and missing prices show as
            // 0.
            strSql += " IFNULL(b.returnrate, 0) AS returnrate,";
            strSql += " c.ocode as ocode, c.pcode as pcode,";
            strSql += " IFNULL(c.buyprice,0) AS buyprice,";
            strSql += " IFNULL(c.saleprice,0) AS saleprice,";
            strSql += " a.hidden, ";
            strSql += " b.data_created AS data_created, b.data_creator AS data_creator, b.data_updated AS data_updated, b.data_updater AS data_updater ";

            strSql += " FROM  product_m as a";

            strSql += " INNER JOIN product_category as f ON f.code = a.prod_cate_code ";   // LEFT JOIN을 쓰면 모든 상품소분류가 출력됨.
            // The customer condition sits in the ON clause, so products with no record for this
            // customer still appear with empty b columns instead of being filtered out.
            strSql += " LEFT JOIN brameza_prod_returnrate as b ON (a.code = b.pcode AND b.ccode = " + Custcode + ")";
            // A product with several product_d rows appears once per row unless the c.ocode filter
            // in btnQuery_Click narrows them.
            strSql += " LEFT JOIN product_d as c ON a.code = c.pcode ";

            // 사업장별지정상품소분류만 검색
            if (m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(Int32.Parse(cmbOfficeCategory.SelectedValue.ToString())))
            {
                // The office category join is added only when the option is on and
                // GetOfficeXProudctCateogry returns true for the selected office. It then limits
                // products to categories linked to that office.
                strSql += " INNER JOIN office_x_product_category i on i.prod_cate_code = a.prod_cate_code and i.ocode = " + cmbOfficeCategory.SelectedValue?.ToString();
            }
            
            return strSql;
        }

        private void GridView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Delete on a column named "price" sets the focused cell to 0.
            if (e.Key == Key.Delete && dataGrid1.CurrentColumn.FieldName.Equals("price"))
            {
                dataGrid1.SetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.CurrentColumn.FieldName, 0);
            }

            // Acts only for Enter on the name column. When both the stored value and the editor
            // value are empty, the editor value is set to 1 and then back to an empty string
            // before the key is processed.
            if (e.Key == Key.Return)// 전량삭제버그방지
            {
                string val = string.Empty;
                string eval = string.Empty;
                if (!(new string[] { "name"}).Contains(dataGrid1.CurrentColumn.FieldName))
                {
                    return;
                }
                if (dataGrid1.GetFocusedValue() != null)
                {
                    val = dataGrid1.GetFocusedValue().ToString();
                }
                if (dataGrid1.View.ActiveEditor != null && dataGrid1.View.ActiveEditor.EditValue != null)
                {
                    eval = dataGrid1.View.ActiveEditor.EditValue.ToString();
                }
                if (val == string.Empty && eval == string.Empty)
                {
                    if (dataGrid1.View.ActiveEditor != null)
                    {
                        dataGrid1.View.ActiveEditor.EditValue = 1;
                        dataGrid1.View.ActiveEditor.EditValue = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// 제품명 검증
        /// </summary>
        private void name_Validate(object sender, GridCellValidationEventArgs e)
        {
            // The focused row handle is mapped to its list index, so the right DataRow is found
            // even when the grid is sorted differently from the table.
            DataRow current = m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(dataGrid1.View.FocusedRowHandle)];
            DataRow dtRow = null;

            // A PC-level setting chooses between the full and the informal product finder. Both
            // are scoped to the selected office and prefilled with the typed text.
            if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                dtRow = TableBase.ShowFindWindow(new ProductTable.DataFind(),
                    new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString())
                    {
                        // 전부검색가능 했으면 상품검색창호출시 가맹본사+사업장 모두 검색되므로 아래와 같이 세팅해줌.
                        Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString())
                    }, Window.GetWindow(this));
            }
            else
            {
                dtRow = TableBase.ShowFindWindow(new ProductTable.DataFind(),
                    new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString())
                    {
                        // 전부검색가능 했으면 상품검색창호출시 가맹본사+사업장 모두 검색되므로 아래와 같이 세팅해줌.
                        Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString())
                    }, Window.GetWindow(this));
            }

            // A null result means no product was picked: the editor is closed, and when Enter was
            // pressed the focus stays on this cell.
            if (dtRow != null)
            {
                // Check_ProductCode refuses a product that is already in the table, so each
                // product appears at most once in the grid.
                if (!Check_ProductCode(dtRow["code"].ToString()))
                {
                    MessageBox.Show(Properties.Resources.Str05374, Properties.Resources.Str01055);
                    dataGrid1.View.HideEditor();

                    // set F4 as current cell
                    if (dataGrid1.IsEnterKeyPressed)
                    {
                        dataGrid1.StayCurrentCell(e);
                    }
                    return;
                }

                // A row without a product code is the blank entry row. A new blank row is prepared
                // before this one is filled, so an entry row is always available.
                if (current["code"].ToString() == "" || current["code"].ToString() == string.Empty)
                {
                    AddEmptyRow();
                }

                // Name 자체는 ActiveEditor로 변경, 나머지 항목 Grid에 데이터 강제입력.
                dataGrid1.View.ActiveEditor.EditValue = dtRow["name"];
                // The finder row's product data is copied into the current row, including code,
                // which turns it into a real product row.
                current["norm"] = dtRow["norm"];
                current["buyprice"] = dtRow["buyprice"];
                current["saleprice"] = dtRow["saleprice"];
                current["code"] = dtRow["code"];
                current["name"] = dtRow["name"];
                current["ocode"] = dtRow["ocode"];
                current["code1"] = dtRow["code1"];
                current["code2"] = dtRow["code2"];
                current["pce_bcode1"] = dtRow["pce_bcode1"];

                // Since "" and string.Empty are the same string, this is true exactly when the row
                // already has an nidx, meaning a stored return-rate record that is updated at
                // once.
                if (current["nidx"].ToString() != "" || current["nidx"].ToString() != string.Empty)
                {
                    if (!AssignData(current))
                    {
                        return;
                    }
                    // nidx가 있다는 것은 현재 반품비율에 pcode가 등록되어있다는 것임.
                    if (!m_dbObject.UpdateRow(current, true))// 로그를 남길지 최종 확인
                    {
                        FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this, false, 1000);
                        dataGrid1.Focus();
                        return;
                    }
                    current["savecheck"] = current["nidx"];
                }
                else
                {
                    // With no nidx, the database is checked for an existing record for this
                    // product and customer.
                    Search_Returnrate(current);
                }
            }
            else
            {
                dataGrid1.View.HideEditor();
                // set F4 as current cell
                if (dataGrid1.IsEnterKeyPressed)
                {
                    dataGrid1.StayCurrentCell(e);
                }
            }
        }

        /// <summary>
        /// 반품비율등록여부 + 이미 존재하는 반품비율인 경우 Spread에 반영
        /// </summary>
        private void Search_Returnrate(DataRow dtRow)
        {
            // Both codes are parsed as integers before being concatenated, so a non-numeric code
            // throws here. When no record exists the row is left unchanged.
            string sSql = " SELECT ";
            sSql += " nidx,";
            sSql += " returnrate";
            sSql += " FROM brameza_prod_returnrate";
            sSql += " WHERE pcode = " + int.Parse(dtRow["code"].ToString());
            sSql += " AND ccode = " + int.Parse(dtRow["custcode"].ToString());

            DataTable CheckTable = GVar.Db.GetDataTable(sSql);
            if(CheckTable.Rows.Count == 0)
            {
                return;
            }

            if (CheckTable.Rows.Count == 0)
            {
                dtRow["savecheck"] = "False";
            }
            else
            {
                // The first matching record supplies the rate and nidx, and savecheck is set to
                // nidx just as the main query sets it for stored rows.
                dtRow["returnrate"] = CheckTable.Rows[0]["returnrate"];
                dtRow["nidx"] = CheckTable.Rows[0]["nidx"];
                dtRow["savecheck"] = CheckTable.Rows[0]["nidx"];
            }
        }


        /// <summary>
        /// Scans every row and compares the code as text. It returns true only when no row has the
        /// same code; for example, with a row of code 1234, passing "1234" returns false.
        /// </summary>
        private bool Check_ProductCode(string _code)
        {
            bool isSucc = true;

            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                if(m_dtTable.Rows[i]["code"].ToString() == _code)
                {
                    isSucc = false;
                }
            }
            return isSucc;
        }

        private void Grid_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Returns when the grid flags the change as one that should not raise this event.
            if (dataGrid1.isCellValueChangedNotEvent)
                return;

            // Both the DataRow and its DataRowView are resolved from the row handle. Reverting an
            // edit goes through the view.
            DataRow current = m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)];
            DataRowView currentView = dataGrid1.GetRow(e.RowHandle) as DataRowView;

            Boolean bExist = false;

            if (e.OldValue == e.Value)
                return;

            // With the lock box checked, every edit asks for confirmation showing the old value.
            // Answering No puts the old value back and writes nothing.
            if (chkLock.IsChecked == true)
            {
                if (MessageBox.Show(Properties.Resources.Str05258 + "\n" + Properties.Resources.Str05259 + e.OldValue.ToString(),
                    Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    currentView.Row[e.Column.FieldName] = e.OldValue;
                    return;
                }

            }

            // Edits to name, norm, buyprice or saleprice go to the product record through
            // UpdateRow_Product. Any other column, in practice returnrate, goes to the return-rate
            // record.
            if(e.Column.Name == "col_name" || e.Column.Name == "col_norm" || e.Column.Name == "col_buyprice" || e.Column.Name == "col_saleprice")
            {
                if(current["code"].ToString() != "" || current["code"].ToString() != string.Empty)
                {
                    if (!AssignData(current))
                    {
                        return;
                    }
                    // 상품정보테이블 Update 처리
                    if (!m_dbObject.UpdateRow_Product(current, false))
                    {
                        FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this, false, 1000);
                        currentView.Row[e.Column.FieldName] = e.OldValue;
                        return;
                    }
                }
            }
            else
            {
                // nidx 가 null일때 수정이력 만들려면 INSERT라 생각.(ok)하나 update 라 잘못생각할까 싶어서 (no)로둬봄.
                if (current["nidx"].ToString() == "" || current["nidx"].ToString() == string.Empty)
                {
                    bExist = false;
                }
                else
                {
                    bExist = true;
                }

                if (bExist == false)
                {
                    // A rate needs a product. On the blank entry row the rate is reset to 0 and
                    // nothing is saved.
                    if (current["code"].ToString() == "" || current["code"].ToString() == string.Empty)
                    {
                        MessageBox.Show(Properties.Resources.Str05397, Properties.Resources.Str01055);
                        current["returnrate"] = 0;
                        return;
                    }
                    if (!AssignData(current))
                    {
                        return;
                    }
                    // After a successful insert, nidx is copied into savecheck so the row matches
                    // what a fresh query would show for a stored record.
                    if (!m_dbObject.InsertRow(current, true))
                    {
                        FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this, false, 1000);
                        return;
                    }
                    current["savecheck"] = current["nidx"];
                }
                else if (bExist == true)
                {
                    if (current["code"].ToString() == "" || current["code"].ToString() == string.Empty)
                    {
                        MessageBox.Show(Properties.Resources.Str05397, Properties.Resources.Str01055);
                        current["returnrate"] = 0;
                        return;
                    }
                    if (!AssignData(current))
                    {
                        return;
                    }
                    // A failed update restores the old cell value; a failed insert above leaves
                    // the typed value in place.
                    if (!m_dbObject.UpdateRow(current, true))// 로그를 남길지 최종 확인
                    {
                        FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this, false, 1000);
                        currentView.Row[e.Column.FieldName] = e.OldValue;
                        return;
                    }
                }
            }
            // Returns focus to the grid after any save path that reaches this point.
            dataGrid1.View.Focus();
        }

        private bool AssignData(DataRow dtRow)
        {
            // Fills the record fields from the row's own columns through ChangedAssign: pcode from
            // code and ccode from custcode.
            TableBase.ChangedAssign(dtRow, "nidx", dtRow["nidx"]);
            TableBase.ChangedAssign(dtRow, "pcode", dtRow["code"]);
            TableBase.ChangedAssign(dtRow, "ccode", dtRow["custcode"]);
            TableBase.ChangedAssign(dtRow, "ocode", dtRow["ocode"]);
            TableBase.ChangedAssign(dtRow, "norm", dtRow["norm"]);
            // Empty prices and an empty rate are written as 0.
            if (dtRow["buyprice"].ToString() == "" || dtRow["buyprice"].ToString() == string.Empty)
            {
                TableBase.ChangedAssign(dtRow, "buyprice", 0);
            }
            else
            {
                TableBase.ChangedAssign(dtRow, "buyprice", dtRow["buyprice"]);
            }
            if (dtRow["saleprice"].ToString() == "" || dtRow["saleprice"].ToString() == string.Empty)
            {
                TableBase.ChangedAssign(dtRow, "saleprice", 0);
            }
            else
            {
                TableBase.ChangedAssign(dtRow, "saleprice", dtRow["saleprice"]);
            }
            if (dtRow["returnrate"].ToString() == "" || dtRow["returnrate"].ToString() == string.Empty)
            {
                TableBase.ChangedAssign(dtRow, "returnrate", 0);
            }
            else
            {
                TableBase.ChangedAssign(dtRow, "returnrate", dtRow["returnrate"]);
            }
            // Creator and updater are set to the login user on every call, for updates as well as
            // inserts. The method returns true.
            TableBase.ChangedAssign(dtRow, "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(dtRow, "data_updater", GVar.LoginUser.UserCode);

            return true;
        }

        #region 버튼처리

        /// <summary>
        /// [삭제] 버튼
        /// </summary>
        private void btnDel_Click (object sender, RoutedEventArgs e) {
            // 조회,수정만 가능한 경우 조회-비우기 기능 허용.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false, true, true))
                return;

            // At least one selected row is required.
            if (dataGrid1.SelectedItems.Count == 0) {
                MessageBox.Show(Properties.Resources.Str05398, Properties.Resources.Str01055);
                return;
            }

            // A wait cursor is shown while DataDelete runs and restored afterwards.
            this.Cursor = Cursors.Wait;

            DataDelete();

            dataGrid1.View.Focus();
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// 데이타 삭제
        /// </summary>
        void DataDelete () {
            // Works in two passes over the selection. The first counts the rows that have an nidx,
            // which sets the progress range; if there are none, a message is shown and nothing is
            // asked. After confirmation, the second pass deletes each such record by nidx.
            Boolean bOk = true;
            Boolean bExist = false;
            string sNidx = string.Empty;
            double dWork = 0;

            foreach (DataRowView item in dataGrid1.SelectedItems)
            {
                // Since "" and string.Empty are equal, this is true for every selected row with a
                // non-empty nidx; rows never saved are skipped.
                if(item.Row["nidx"].ToString() != string.Empty || item.Row["nidx"].ToString() != "")
                {
                    dWork += 1;
                    bExist = true;
                }
            }
            if(!bExist)
            {
                FloatMsg.Show(Properties.Resources.Str05400, this, false, 1000);
                return;
            }

            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str05401) == MessageBoxResult.No)
                return;

            ProgressDialog dlg = new ProgressDialog();
            dlg.Show(this.Owner, Properties.Resources.Str05399, dWork);

            foreach (DataRowView item in dataGrid1.SelectedItems)
            {
                if (item.Row["nidx"].ToString() != string.Empty || item.Row["nidx"].ToString() != "")
                {
                    sNidx = item.Row["nidx"].ToString();
                    dlg.Increase();

                    // The first failed delete stops the loop. Rows already deleted keep their
                    // reset state, and later rows are left untouched.
                    if (!m_dbObject.DeleteRow(sNidx))
                    {
                        this.Cursor = Cursors.Arrow;
                        dlg.Close();
                        bOk = false;
                        break;
                    }

                    // A deleted row is returned to the unsaved state that the query gives: no
                    // nidx, a rate of 0 and savecheck "False".
                    item.Row["nidx"] = DBNull.Value;
                    item.Row["returnrate"] = 0;
                    item.Row["savecheck"] = "False";
                }
            }
            dlg.Close();
            if (bOk == true)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
            }
            else
            MessageBox.Show("반품비율 삭제 중 오류가 발생한 항목이 있습니다.\n확인하여 주십시오.", Properties.Resources.Str01055);
        }

        #endregion
        #endregion

        /// <summary>
        /// 상품소분류
        /// </summary>
        private void btnProduct_Click (object sender, RoutedEventArgs e) {
            // The category popup opens in search mode. Setting cmbProduct's value triggers
            // cmbProduct_SelectionChanged, which saves the choice and reruns the query when the
            // selection actually changes.
            ProductCategoryPopUpWindow pc = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            pc.Owner = this.Owner;
            if ((bool)pc.ShowDialog()) {
                // Property로 처리하여 화면간에 데이타 전달....
                cmbProduct.SelectedValue = pc.Code2_Sub_Result;
            }
        }

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // Copying needs input rights and a chosen customer.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true))
                return;

            if (fbCustomers.Code == null || fbCustomers.Code == "")
            {
                MsgBox.ShowInformation("먼저 반품비율 조회 후[복사]가능합니다.");
                return;
            }

            Boolean bOk = false;
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                // Finds the first row with a non-empty nidx; without one there is nothing to copy.
                if (m_dtTable.Rows[i]["nidx"].ToString() != null && m_dtTable.Rows[i]["nidx"].ToString() != "")
                {
                    bOk = true;
                    break;
                }
            }
            if (bOk == false)
            {
                MsgBox.ShowInformation("복사할 반품비율이 한건도 없습니다.");
                return;
            }

            // Starts from a full copy of the table. Only when the selection is partial is it
            // cleared and refilled.
            DataTable sourceTable = m_dtTable.Copy();

            // 전체 선택이 아니면
            if (dataGrid1.SelectedItems.Count != 0 && dataGrid1.SelectedItems.Count != m_dtTable.Rows.Count)
            {
                WaitDialog wdlg = new WaitDialog(this.Owner, Properties.Resources.Str05403);

                // 복사할 대상 행만 선정합니다.
                sourceTable.Clear();

                foreach (DataRowView item in dataGrid1.SelectedItems)
                {
                    if (item.Row["nidx"].ToString() != "")
                    {
                        DataRow dtRowSource = item.Row;
                        DataRow dtRowTemp = sourceTable.NewRow();
                        // Copies the values column by column by index, which works because
                        // sourceTable was made by Copy and has the same columns.
                        for (int i = 0; i < m_dtTable.Columns.Count; i++)
                        {
                            dtRowTemp[i] = dtRowSource[i];
                        }
                        sourceTable.Rows.Add(dtRowTemp);
                    }
                }

                if (wdlg != null)
                {
                    wdlg.Close();
                    wdlg = null;
                }

                // When none of the selected rows has a stored record, a message is shown and
                // nothing is copied.
                if (sourceTable.Rows.Count == 0)
                {
                    MessageBox.Show(Properties.Resources.Str05418,
                        Properties.Resources.Str01055);
                    return;
                }

                // 마지막행 복사
                DataRow dtRow = sourceTable.NewRow();
                for (int i = 0; i < m_dtTable.Columns.Count; i++)
                {
                    dtRow[i] = m_dtTable.Rows[m_dtTable.Rows.Count - 1][i];
                }
                sourceTable.Rows.Add(dtRow);
                sourceTable.AcceptChanges();
            }

            // The copy window receives the rows together with the current customer's name and code
            // and the office code.
            string sCustOldname = fbCustomers.Text;
            int sCustOldcode = int.Parse(fbCustomers.Code.ToString());
            int sOfficeCode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());

            // 데이타 복제 화면으로
            bool? bRes = new MarsaProdReturnRateCopyWindow(sourceTable, sCustOldname, sCustOldcode, sOfficeCode) {
                Owner = this.Owner
            }.ShowDialog();
        }

        /// <summary>
        /// Saves the lock box state whenever it is clicked.
        /// </summary>
        private void chkLock_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkLock", chkLock.IsChecked.ToString());
        }
        /// <summary>
        /// Saves the filter state and then raises Click on the query button, so btnQuery_Click runs
        /// with the new filter.
        /// </summary>
        private void chkReturnrate_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkReturnrate", chkReturnrate.IsChecked.ToString());

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        
        /// <summary>
        /// After a successful purchase-customer pick, the query reruns only when the main customer
        /// code is not "". A failed pick clears the current results.
        /// </summary>
        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
            if (succ)
            {
                if (fbCustomers.Code != "")
                {
                    ControlsUtil.PerformClick(btnQuery);
                }
            }
            else
            {
                if (m_dtTable != null)
                {
                    m_dtTable.Clear();
                }
            }
        }

        /// <summary>
        /// A successful customer pick reruns the query; a failed one clears the current results.
        /// </summary>
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            if (succ)
            {
                ControlsUtil.PerformClick(btnQuery);
            }
            else
            {
                if (m_dtTable != null)
                {
                    m_dtTable.Clear();
                }
            }
        }

        /// <summary>
        /// An empty RemovedItems means this is the first selection, as when Fill runs at load, so
        /// nothing is reset. A real change clears the customer, rescopes the customer picker to the
        /// new office and empties the table.
        /// </summary>
        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }
            
            fbCustomers.SetTextCode("","");
            fbCustomers.Parms = new CustomersFindWindow.Params("") {
                Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString()),
            };

            if(m_dtTable != null)
            {
                m_dtTable.Clear();
            }
        }
        
        /// <summary>
        /// The first selection is ignored. Later changes save the chosen category, or save the
        /// stored value again when nothing is selected, and then rerun the query.
        /// </summary>
        private void cmbProduct_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            if (cmbProduct.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbProduct", cmbProduct.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbProduct", m_cfgForm.GetValue("cmbProduct", "-1"));
            }

            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// 빈 줄 Grid 마지막행 고정
        /// </summary>
        private void dataGrid1_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            // The table's last row, the entry row, is pinned to the end. Its comparison result is
            // chosen from the sort direction, so it stays at the bottom whether sorting ascending
            // or descending. Every other pair of rows falls back to the grid's normal comparison.
            int i_lastRow = m_dtTable.Rows.Count - 1;

            e.Handled = true;
            // check the current row and return its result
            if (e.ListSourceRowIndex1 == i_lastRow)
                e.Result = (e.SortOrder == ColumnSortOrder.Ascending) ? 1 : -1;
            // check the other row and return its result
            else if (e.ListSourceRowIndex2 == i_lastRow)
                e.Result = (e.SortOrder == ColumnSortOrder.Ascending) ? -1 : 1;
            // return the default result
            else
                e.Handled = false;
        }

        /// <summary>
        /// [수동일괄] 버튼
        /// </summary>
        private void btnBatchCopy_Click(object sender, RoutedEventArgs e)
        {
            // Needs input rights. The batch window receives only the selected office code.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true))
                return;

            // 데이타 복제 화면으로
            bool? bRes = new MarsaProdReturnRateBatchWindow() {
                Owner = this.Owner,
                m_OfficeCode = int.Parse(cmbOfficeCategory.SelectedValue.ToString())
            }.ShowDialog();
        }

        /// <summary>
        /// Collapsing and expanding both save the current state, which Window_Loaded restores.
        /// </summary>
        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
        }

        /// <summary>
        /// Acts only while Enter is driving the navigation. A locked column is skipped by moving to
        /// the next cell, and that move raises this event again, so consecutive locked columns are
        /// passed over in turn.
        /// </summary>
        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            if (this.IsInitialized == false)
                return;

            // check any column has AllowEditing property to False and move to next cell if the field name of the column is been true.
            if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid1.IsEnterKeyPressed)
                return;

            if (!IsTabStopColumn(e.NewColumn.FieldName))
                dataview.MoveNextCell();
        }

        /// <summary>
        /// Returns false for an unknown field name or for a column whose AllowEditing is False.
        /// Default and True both count as stops.
        /// </summary>
        private bool IsTabStopColumn(string _fieldName)
        {
            bool bSucc = true;

            if (dataGrid1.Columns[_fieldName] == null)
                return false;

            if ((DefaultBoolean)dataGrid1.Columns[_fieldName].GetValue(DevExpress.Xpf.Grid.ColumnBase.AllowEditingProperty) == DefaultBoolean.False)
                bSucc = false;

            return bSucc;
        }
    }
}
