/*
 * Lets a user view and edit per-customer special discounts on products for one business mode,
 * buying or selling, stored in the special_dc table. A query joins every product with its office
 * price row and with this customer's discount row. It then adds computed margin columns and an
 * entry row prepared by AddEmptyRow. Each grid edit is written to the database as soon as the cell
 * changes: product fields go through UpdateRow_Product, and discount and date fields go through
 * InsertRow or UpdateRow depending on whether the row already has an nidx. m_dtTable is the state
 * shared by querying, validation, deletion, copying and sorting, so btnQuery_Click must load it
 * before those handlers do anything useful.
 */
using DevExpress.Xpf.Grid;
using DevExpress.XtraEditors;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// SpecialDcManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class SpecialDcManageUC : MdiChildCommon
    {
        /// <summary>
        /// All writes go through this table object: InsertRow, UpdateRow and DeleteRow for discount
        /// rows, UpdateRow_Product for product fields, and GetNewRow for the entry row.
        /// </summary>
        SpecialDcTable m_dbObject;
        String m_Title_Name = string.Empty;
        /// <summary>
        /// Holds the result of the last query and is bound to dataGrid1. It stays null until the
        /// first query, which is why several handlers test it before calling Clear. Grid row
        /// handles are mapped to its rows with GetListIndexByRowHandle, and the sort handler treats
        /// its final row as the entry row.
        /// </summary>
        DataTable m_dtTable = null;
        /// <summary>
        /// m_cfgForm keeps per-screen settings such as check box and combo selections. m_cfgGrid is
        /// keyed by the form config's ID and keeps the grid layout.
        /// </summary>
        IConfigManager m_cfgForm, m_cfgGrid;
        FindSetupWindow m_FindSetupWindow;
        BizMode m_BizMode;
        /// <summary>
        /// Both flags are read from database config in Window_Loaded. The first adds c.hidden = 0
        /// to the WHERE clause; the second may add an office-category join in GetSqlSelect.
        /// </summary>
        Boolean m_bOfficeProdView = false;
        Boolean m_bOfficePCategoryView = false;

        /// <summary>
        /// Config keys combine the type name with the mode, so BUY and SALE screens keep separate
        /// settings and layouts. Only BUY and SALE match a case in the switch. For the default
        /// BOTH, Title and Name are not set here and m_Title_Name stays empty, and every later
        /// authority check uses that name.
        /// </summary>
        public SpecialDcManageUC(BizMode _bizMode = BizMode.BOTH)
        {
            InitializeComponent();

            m_dbObject = new SpecialDcTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(GetType().Name + _bizMode.ToString());
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            // The search-setup window gets its own config entry, derived from the form config ID,
            // so its recent settings are also kept per mode.
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
            m_BizMode = _bizMode;

            switch (m_BizMode)
            {
                case BizMode.BUY:
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
                    this.Title = Properties.Resources.Str05396; // "특별 구매단가";
                    this.Name = BizMode.BUY.ToString();
                    m_Title_Name = GetType().Name + "_BUY";
                    break;

                case BizMode.SALE:
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);
                    this.Title = Properties.Resources.Str05395; // "특별 판매단가";
                    this.Name = BizMode.SALE.ToString();
                    m_Title_Name = GetType().Name + "_SALE";
                    break;
            }
        }
        /// <summary>
        /// LoadedCommon runs first with the form config, and if it fails the screen closes before
        /// any control is filled. The office combo must be filled before the customer finders are
        /// set up, because their Ocode is parsed from its selected value.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!LoadedCommon(m_cfgForm))
            {
                Close();
                return;
            }

            // With AddonOfficesDirector the office list is requested with 1 as the second argument
            // instead of 0. In both cases the login user's office is preselected and no All item
            // is added.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                FillComboBoxUtil.Fill(cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }
            // Only admins get the office combo enabled here. A change of office then goes through
            // cmbOfficeCategory_SelectionChanged, which resets the customer and clears the
            // results.
            if (GVar.LoginUser.IsAdmin)
            {
                cmbOfficeCategory.IsEnabled = true;
            }

            // 상품군 콤보박스 채우기
            FillComboBoxUtil.Fill(cmbProduct, ProductCategoryTable.GetFillComboBoxData(true), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProduct" + m_BizMode.ToString(), "-1"));

            // Boolean.Parse accepts True or False in any letter case and throws on any other text.
            // The default "False" covers a missing key.
            m_bOfficeProdView = Boolean.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False"));
            m_bOfficePCategoryView = Boolean.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False"));

            //고객검색창
            fbCustomers.Parms = new CustomersFindWindow.Params("") { Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString()), BizMode = m_BizMode };
            // fbCustomersBuy always searches in BUY mode, whatever this screen's mode is. Its code
            // later filters c.cust_buy_code_d in the query.
            fbCustomersBuy.Parms = new CustomersFindWindow.Params("") { Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString()), BizMode = BizMode.BUY };

            searchLimitBox.Setting(m_cfgForm);
            InitSpread();

            // 검색설정
            m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow.AddA("a.norm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddN("c.buyprice", Properties.Resources.Str00108, FindSetupWindow.OperatorType.EQUAL, false);
            m_FindSetupWindow.AddN("c.saleprice", Properties.Resources.Str00830, FindSetupWindow.OperatorType.EQUAL, false);
            m_FindSetupWindow.AddN("b.dc", Properties.Resources.Str05372, FindSetupWindow.OperatorType.EQUAL, false);
            // The recent search settings are loaded only after every field has been registered.
            // AddA registers text fields matched with LIKE and AddN registers numeric fields
            // matched with EQUAL; only the product name is registered without the trailing false
            // argument.
            m_FindSetupWindow.LoadRecentSetting();
            m_FindSetupWindow.Owner = Owner;

            // Stored check states are the strings written by chkLock_Click and chkPrice_Click. Any
            // stored text other than False checks the box.
            if (m_cfgForm.GetValue("chkLock" + m_BizMode.ToString(), false.ToString()) == false.ToString())
            {
                chkLock.IsChecked = false;
            }
            else
            {
                chkLock.IsChecked = true;
            }

            if (m_cfgForm.GetValue("chkPrice" + m_BizMode.ToString(), false.ToString()) == false.ToString())
            {
                chkPrice.IsChecked = false;
            }
            else
            {
                chkPrice.IsChecked = true;
            }

            // Unlike the check box keys, the expander key has no mode suffix, so BUY and SALE
            // screens share this state.
            expander1.IsExpanded = Boolean.Parse(m_cfgForm.GetValue("expander1", false.ToString()));

            // This runs after InitSpread, so the columns it locks have already been configured.
            WelrarioModeChange();

            if (GVar.Auth.IsVisibleCustBuyInfo == false)
                this.dplCustBuy.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Price columns use the configured number of price decimals. pPercentage and spPercentage
        /// are the computed columns added by setPercentage and are formatted as percentages here.
        /// </summary>
        void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjDataGrid.CustomSummaryType.None);

            dataGrid1.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum, true);
            dataGrid1.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum, true);
            dataGrid1.SetColumnTypePercent("pPercentage");
            dataGrid1.SetColumnTypeNumber("dc");
            dataGrid1.SetColumnTypePercent("spPercentage");

            // Setup
            if (!GVar.Auth.IsShowBuyPrice)
            {
                // When buy prices may not be shown, the column is hidden and also removed from the
                // column chooser, so the user cannot show it again. Band_2 is hidden with it.
                dataGrid1.Columns.GetColumnByFieldName("buyprice").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("buyprice").ShowInColumnChooser = false;

                Band_2.Visible = false;
            }
        }

        /// <summary>
        /// Runs after rendering, later than Window_Loaded. Without VIEW_OR_USE on m_Title_Name the
        /// screen closes. Without INPUT, or with AddonHanForYu on any office other than 1, the grid
        /// becomes read-only.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 권한
            Boolean bReadOnly = false;
            if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.VIEW_OR_USE))
            {
                this.Close();
                return;
            }

            if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.INPUT)) { bReadOnly = true; }
            if (GVar.ConfigDB.AddonHanForYu && GVar.LoginUser.OfficeCode != 1) { bReadOnly = true; }

            if (bReadOnly)
            {
                dataGrid1.Columns["start_date"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                dataGrid1.Columns["end_date"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                dataGrid1.Columns["name"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                dataGrid1.Columns["norm"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                dataGrid1.Columns["buyprice"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                dataGrid1.Columns["saleprice"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                dataGrid1.Columns["dc"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                // The percentage columns take start_date's cell style so they look like the other
                // locked cells. Their AllowEditing is left unchanged here.
                dataGrid1.Columns["pPercentage"].CellStyle = dataGrid1.Columns["start_date"].CellStyle;
                dataGrid1.Columns["spPercentage"].CellStyle = dataGrid1.Columns["start_date"].CellStyle;
            }

        }

        /// <summary>
        /// Closes the find-setup window this screen owns, then saves the form settings and the grid
        /// layout so both are restored when the screen opens again.
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            m_FindSetupWindow.Close();
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_MdiTabActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs ea)
        {
            BugFixGridFocus(dataGrid1, cmbOfficeCategory);
        }

        /// <summary>
        /// BeginInvoke queues SelectAll to run after the grid has finished showing the editor, so
        /// the whole cell text is selected when typing starts.
        /// </summary>
        private void dataview_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        /// <summary>
        /// Each shortcut clicks its button only when no modifier key is held: F4 deletes, F5
        /// queries, F7 prints and F8 exports to Excel. F6 is matched but does nothing.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDel);
                        e.Handled = true;
                    }
                    break;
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
                    // While a cell editor is open, Escape is left to the grid and the screen stays
                    // open.
                    if (dataGrid1.View.ActiveEditor != null) return;
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            ControlsUtil.PerformClick(btnClose);
                            e.Handled = true;
                        }
                    }
                    break;
                case Key.F6:
                    break;
            }
        }

        #region ButtonClick
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs its own authority value, and it is checked before any print content
            // is built.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;	//출력권한없음
            }

            var printContent = new MjDataGridPrintContent();
            printContent.Header.Title = this.Title;
            printContent.Header.LeftText = GVar.LoginUser.OfficeName;
            printContent.IsLandscape = true;
            dataGrid1.PrintDialog(printContent, false, null, true);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup);
        }

        /// <summary>
        /// Without a selected customer there is nothing to join discounts against, so old results
        /// are cleared and no query runs.
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            if (fbCustomers.Code == null || fbCustomers.Code == "")
            {
                if (m_dtTable != null) { m_dtTable.Clear(); }
                System.Windows.MessageBox.Show(Properties.Resources.Str05373, Properties.Resources.Str01055);
                return;
            }
            String SqlCmd = GetSqlSelect();
            String sqlWhere = string.Empty;
            // The office filter applies to the product_d row (c.ocode), so each product shows the
            // prices of the selected office.
            if (cmbOfficeCategory.SelectedIndex > -1)
            {
                sqlWhere += string.Format(" AND c.ocode = {0}", cmbOfficeCategory.SelectedValue);
            }

            // 사업장별 지정상품 만 검색 옵션 처리
            if (m_bOfficeProdView == true)
            {
                sqlWhere += " AND c.hidden = 0";
            }

            // Index 0 is the All item added by TopItemType.ALL, so only a real category filters.
            // The LIKE prefix match on code2 takes the category and every code that begins with
            // it; for example, value 01 matches 01 and 0102.
            if (cmbProduct.SelectedIndex > 0)
            {
                sqlWhere += " AND f.code2 LIKE '" + cmbProduct.SelectedValue + "%'";
            }
            if (fbCustomersBuy.Code != "" && fbCustomersBuy.Code != null)
            {
                sqlWhere += string.Format(" AND c.cust_buy_code_d = {0}", fbCustomersBuy.Code);
            }

            // 검색조건
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                // The find text is used only when at least one field is selected in the search
                // setup. GetSQL turns it into a condition over those fields, and the parentheses
                // keep that condition separate from the surrounding AND terms.
                sqlWhere += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text) + ")";
            }

            // 상품설정만 가진것만
            if (chkPrice.IsChecked == true)
            {
                // chkPrice keeps only products that already have a discount row for this customer
                // and mode. b.nidx is non-null only when the left join found such a row.
                sqlWhere += string.Format(" AND b.nidx IS NOT NULL");
            }

            // Every condition starts with " AND", and Substring(4) drops the first one. For
            // example, " AND c.ocode = 3 AND a.code <> 1" becomes " WHERE c.ocode = 3 AND a.code
            // <> 1".
            sqlWhere += string.Format(" AND a.code <> 1");
            if (sqlWhere != string.Empty)
            {
                SqlCmd += " WHERE" + sqlWhere.Substring(4);
            }
            SqlCmd += " ORDER BY a.code";

            // 검색제한
            if (searchLimitBox.IsChecked == true)
            {
                // MakeSqlLimit wraps the finished statement, including ORDER BY, with the row
                // count taken from searchLimitBox.
                SqlCmd = GVar.Db.MakeSqlLimit(SqlCmd, searchLimitBox.GetIntValue());
            }

            if (m_dtTable != null) { m_dtTable.Dispose(); }
            m_dtTable = GVar.Db.GetDataTable(SqlCmd);

            // setPercentage must run before binding. It adds pPercentage, spPercentage and
            // custcode, which the grid columns and AddEmptyRow write to.
            setPercentage(m_dtTable);

            GVar.Db.CreateTablePrimaryKey(m_dtTable, "a.code");
            dataGrid1.ItemsSource = m_dtTable;

            // With no rows and a search text, AddEmptyRow runs before the message as well as after
            // it. Grid focus moves to the results only when rows were found.
            if (m_dtTable.Rows.Count == 0 && txtFind.Text != string.Empty)
            {
                AddEmptyRow();
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }
            else if (m_dtTable.Rows.Count > 0)
            {
                dataGrid1.View.Focus();
            }
            AddEmptyRow();
        }

        /// <summary>
        /// Fills a row from m_dbObject.GetNewRow with the current customer code and the login user
        /// as creator and updater. code and both percentages start as DBNull, so name_Validate can
        /// tell that the row has no product yet.
        /// </summary>
        void AddEmptyRow()
        {
            DataRow newRow = m_dbObject.GetNewRow(m_dtTable);
            newRow["custcode"] = fbCustomers.Code; // 단가설정한 업체코드
            newRow["code"] = System.DBNull.Value;
            newRow["pPercentage"] = System.DBNull.Value;
            newRow["spPercentage"] = System.DBNull.Value;
            newRow["data_creator"] = GVar.LoginUser.UserCode;
            newRow["data_updater"] = GVar.LoginUser.UserCode;
        }

        /// <summary>
        /// Builds only the SELECT and FROM part; btnQuery_Click adds WHERE, ORDER BY and the limit.
        /// When no customer is chosen, custcode falls back to 0.
        /// </summary>
        private String GetSqlSelect()
        {
            string custcode = "0";
            if (fbCustomers.Code != null && fbCustomers.Code != "")
            {
                custcode = fbCustomers.Code;
            }
            String query = string.Empty;
            query = " SELECT ";
            // savecheck is the discount row's nidx, or the text False when the product has no
            // discount row. It is set to nidx after a save and reset to False after a delete.
            query += " ifnull(b.nidx,'False') as savecheck, ";
            query += " a.name, a.norm, a.code, a.code1, a.code2, a.pce_bcode1, c.cust_buy_code_d, b.start_date, b.end_date, ";
            query += " b.nidx, ";
            query += " b.ccode, b.biztype, ";
            query += " IFNULL(b.dc, 0) AS dc, ";
            query += " c.ocode as ocode, c.pcode as pcode, ";
            query += " IFNULL(c.buyprice,0) AS buyprice, ";
            query += " IFNULL(c.saleprice,0) AS saleprice, ";
            query += " a.hidden, ";
            query += " b.data_created AS data_created, b.data_creator AS data_creator, b.data_updated AS data_updated, b.data_updater AS data_updater ";
            query += " FROM " + "product_m" + " as a";
            query += " INNER JOIN product_category as f ON f.code = a.prod_cate_code ";
            // The mode and customer tests sit inside the ON clause, so products without a matching
            // discount are kept with null b columns instead of being dropped.
            query += " LEFT JOIN special_dc as b ON " + "(" + "a.code" + " = b.pcode AND b.biztype = " + (int)m_BizMode + " AND b.ccode = " + custcode + ")";
            query += " LEFT JOIN " + "product_d as c ON a.code = c.pcode ";

            // 사업장별지정상품소분류만검색옵션
            if (m_bOfficePCategoryView == true && ProductCategoryTable.GetOfficeXProudctCateogry(int.Parse(cmbOfficeCategory.SelectedValue.ToString())) == true)
            {
                // This join is added only when the option is on and GetOfficeXProudctCateogry
                // returns true for the selected office. Being an INNER JOIN, it keeps only
                // products whose category is assigned to that office.
                query += " INNER JOIN office_x_product_category i on i.prod_cate_code = a.prod_cate_code and i.ocode = " + cmbOfficeCategory.SelectedValue;
            }

            return query;
        }

        /// <summary>
        /// Delete clears a date cell to null and sets a cell in a column named price to 0. Other
        /// columns keep the grid's own Delete handling.
        /// </summary>
        void GridView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                if (dataGrid1.CurrentColumn.FieldName.Equals("start_date") || dataGrid1.CurrentColumn.FieldName.Equals("end_date"))
                {
                    dataGrid1.SetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.CurrentColumn.FieldName, null);
                }
                else if (dataGrid1.CurrentColumn.FieldName.Equals("price"))
                {
                    dataGrid1.SetCellValue(dataGrid1.View.FocusedRowHandle, dataGrid1.CurrentColumn.FieldName, 0);
                }
            }

            if (e.Key == Key.Enter)
            {
                String FocusValue = string.Empty;
                String EditValue = string.Empty;
                // On Enter in an empty name cell, the active editor's value is set to 1 and then
                // to an empty string, so the value changes twice and ends empty.
                if (new[] { "name" }.Contains(dataGrid1.CurrentColumn.FieldName))
                {
                    if (dataGrid1.GetFocusedValue() != null) { FocusValue = dataGrid1.GetFocusedValue().ToString(); }
                    if (dataGrid1.View.ActiveEditor != null)
                        if (dataGrid1.View.ActiveEditor.EditValue != null) { EditValue = dataGrid1.View.ActiveEditor.EditValue.ToString(); }
                    if ((FocusValue == string.Empty) && (EditValue == string.Empty))
                    {
                        if (dataGrid1.View.ActiveEditor != null) { dataGrid1.View.ActiveEditor.EditValue = 1; }
                        if (dataGrid1.View.ActiveEditor != null) { dataGrid1.View.ActiveEditor.EditValue = string.Empty; }
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the name cell is validated. The typed text becomes the search text of a
        /// product find window, and the chosen product fills the row. Two PC config flags, checked
        /// in order, decide which window opens. The focused row is mapped to m_dtTable through its
        /// list index, so sorting the grid does not change which DataRow is written.
        /// </summary>
        private void name_Validate(object sender, GridCellValidationEventArgs e)
        {
            DataRow dtRow = m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(dataGrid1.View.FocusedRowHandle)];
            DataRow keyRow = null;

            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                ProductDalvazoFindWindow.Params parms = new ProductDalvazoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString()) { Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString()) };
                keyRow = TableBase.ShowFindWindow(new ProductTable.DataFind(), parms, Window.GetWindow(this));
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductFindWindow.Params parms = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString()) { Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString()) };
                keyRow = TableBase.ShowFindWindow(new ProductTable.DataFind(), parms, Window.GetWindow(this));
            }
            else
            {
                ProductInformalFindWindow.Params parms = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString()) { Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString()) };
                keyRow = TableBase.ShowFindWindow(new ProductTable.DataFind(), parms, Window.GetWindow(this));
            }

            // A product that is already in the table, in any row including this one, is rejected.
            // The editor is hidden, and on Enter focus stays on the cell.
            if(keyRow != null)
            {
                if(Check_ProductCode(keyRow["code"].ToString()) == false)
                {
                    System.Windows.MessageBox.Show(Properties.Resources.Str05374, Properties.Resources.Str01055);
                    dataGrid1.View.HideEditor();
                    if (dataGrid1.IsEnterKeyPressed)
                    {
                        dataGrid1.StayCurrentCell(e);
                    }
                    return;
                }

                // A row with no product code is the entry row, so a new entry row is prepared
                // before this one is filled.
                if (dtRow["code"].ToString() == "" || dtRow["code"].ToString() == string.Empty )
                {
                    AddEmptyRow();
                }
                // 상품명
                dataGrid1.View.ActiveEditor.EditValue = keyRow["name"];
                // 나머지
                dtRow["norm"] = keyRow["norm"];
                dtRow["buyprice"] = keyRow["buyprice"];
                dtRow["saleprice"] = keyRow["saleprice"];
                dtRow["code"] = keyRow["code"];
                
                dtRow["name"] = keyRow["name"];
                dtRow["ocode"] = keyRow["ocode"];
                dtRow["code1"] = keyRow["code1"];
                dtRow["code2"] = keyRow["code2"];
                dtRow["pce_bcode1"] = keyRow["pce_bcode1"];

                // When the row already has a discount row (nidx present), it is saved with the new
                // product data at once. Otherwise Search_SpecialDc looks for a stored discount for
                // this product, customer and mode and loads it into the row.
                if (dtRow["nidx"].ToString() != "" && dtRow["nidx"].ToString() != string.Empty)
                {
                    if (AssignData(dtRow) == false) return;
                    if (m_dbObject.UpdateRow(dtRow) == false)
                    {
                        FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this);
                        dataGrid1.Focus();
                    }
                    else
                    {
                        dtRow["savecheck"] = dtRow["nidx"];
                    }
                }
                else
                {
                    Search_SpecialDc(dtRow);
                }
            }
            else
            {
                // When the search is cancelled, the editor is hidden, and on Enter the cell keeps
                // focus.
                dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed)
                {
                    dataGrid1.StayCurrentCell(e);
                }
            }
        }

        /// <summary>
        /// Only the first matching discount row is used; with no match the row keeps its current
        /// values. Setting savecheck to nidx marks the row as saved, the same way the main query
        /// does. int.Parse throws if code or custcode is empty.
        /// </summary>
        private void Search_SpecialDc(DataRow dtRow)
        {
            string Sql = " select nidx, dc, start_date, end_date from special_dc ";
            Sql += " where pcode = " + int.Parse(dtRow["code"].ToString());
            Sql += " and ccode = " + int.Parse(dtRow["custcode"].ToString());
            Sql += " and biztype = " + (int)m_BizMode;

            DataTable table = GVar.Db.GetDataTable(Sql);
            if (table.Rows.Count == 0) return;

            DataRow row = table.Rows[0];

            dtRow["start_date"] = row["start_date"];
            dtRow["end_date"] = row["end_date"];
            dtRow["dc"] = row["dc"];
            dtRow["nidx"] = row["nidx"];
            dtRow["savecheck"] = row["nidx"];
        }

        /// <summary>
        /// Scans every row and compares the code as text. It returns false at the first match and
        /// true otherwise, so an empty table gives true.
        /// </summary>
        private bool Check_ProductCode(string _code)
        {
            for(int i =0; i < m_dtTable.Rows.Count; i++)
            {
                    if (m_dtTable.Rows[i]["code"].ToString() == _code)
                        return false;
            }
            return true;
        }

        /// <summary>
        /// Saves each edited cell at once. Setting isCellValueChangedNotEvent, as buyprice_Validate
        /// does, makes this handler return without saving. When chkLock is checked the user must
        /// confirm the change, and answering No puts the old value back.
        /// </summary>
        private void Grid_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (dataGrid1.isCellValueChangedNotEvent)
                return;

            DataRow dtRow = m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)];
            DataRowView row = dataGrid1.GetRow(e.RowHandle) as DataRowView;
            Boolean bExist = false;

            if (e.OldValue == e.Value)
            {
                return;
            }

            if (chkLock.IsChecked == true)
            {
                if (MessageBox.Show(Properties.Resources.Str05258 + "\n" +
                                    Properties.Resources.Str05259 + e.OldValue.ToString(), Properties.Resources.Str01055,
                                    MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    row.Row[e.Column.Name] = e.OldValue;
                    return;
                }
            }

            // 단가 DB에 저장
            if (e.Column.Name == "name" || e.Column.Name == "norm" || e.Column.Name == "buyprice" || e.Column.Name == "saleprice")
            {
                // Product fields (name, norm, buy price and sale price) are saved through
                // UpdateRow_Product. If that save fails, the old value is put back.
                if (dtRow["code"].ToString() != "" || dtRow["code"].ToString() != string.Empty)
                {
                    if (AssignData(dtRow) == false) return;
                    if (m_dbObject.UpdateRow_Product(dtRow) == false)
                    {
                        FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this);
                        row.Row[e.Column.Name] = e.OldValue;
                        return;
                    }
                }
            }
            else
            {
                // Discount and date fields are routed by nidx: a row without one is inserted, and
                // a row with one is updated.
                if (dtRow["nidx"].ToString() == "" || dtRow["nidx"].ToString() == string.Empty)
                {
                    bExist = false;
                }
                else
                {
                    bExist = true;
                }

                if (!bExist)
                {
                    // A discount entered on a row that has no product is refused, and the discount
                    // fields are reset. After a successful insert, savecheck takes the row's nidx.
                    if (dtRow["code"].ToString() == "" || dtRow["code"].ToString() == string.Empty)
                    {
                        System.Windows.MessageBox.Show(Properties.Resources.Str05397, Properties.Resources.Str01055);
                        dtRow["dc"] = 0;
                        dtRow["start_date"] = System.DBNull.Value;
                        dtRow["end_date"] = System.DBNull.Value;
                        return;
                    }
                    if (AssignData(dtRow) == false) return;
                    if (m_dbObject.InsertRow(dtRow) == false)
                    {
                        FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this);
                        return;
                    }
                    else
                    {
                        dtRow["savecheck"] = dtRow["nidx"];
                    }
                }
                else
                {
                    if (dtRow["code"].ToString() == "" || dtRow["code"].ToString() == string.Empty)
                    {
                        System.Windows.MessageBox.Show(Properties.Resources.Str05397, Properties.Resources.Str01055);
                        dtRow["dc"] = 0;
                        return;
                    }
                    if (AssignData(dtRow) == false) return;
                    if (m_dbObject.UpdateRow(dtRow) == false)
                    {
                        FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this);
                        row.Row[e.Column.Name] = e.OldValue;
                        return;
                    }
                }
            }

            // Margins are recomputed only after a successful save; every early return above skips
            // this step.
            DispRealPercentage(e.RowHandle);
            dataGrid1.View.Focus();
        }

        /// <summary>
        /// Copies the grid row into the stored field names through TableBase.ChangedAssign: code
        /// becomes pcode, custcode becomes ccode, and biztype comes from the screen mode. An empty
        /// buy price, sale price or dc becomes 0. It returns true on every path.
        /// </summary>
        private Boolean AssignData(DataRow dtRow)
        {
            TableBase.ChangedAssign(dtRow, "nidx", dtRow["nidx"]);
            TableBase.ChangedAssign(dtRow, "pcode", dtRow["code"]);
            TableBase.ChangedAssign(dtRow, "ccode", dtRow["custcode"]);
            TableBase.ChangedAssign(dtRow, "ocode", dtRow["ocode"]);
            TableBase.ChangedAssign(dtRow, "biztype", (int)m_BizMode);
            TableBase.ChangedAssign(dtRow, "norm", dtRow["norm"]);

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
            if (dtRow["dc"].ToString() == "" || dtRow["dc"].ToString() == string.Empty)
            {
                TableBase.ChangedAssign(dtRow, "dc", 0);
            }
            else
            {
                TableBase.ChangedAssign(dtRow, "dc", dtRow["dc"]);
            }
            TableBase.ChangedAssign(dtRow, "start_date", dtRow["start_date"]);
            TableBase.ChangedAssign(dtRow, "end_date", dtRow["end_date"]);
            TableBase.ChangedAssign(dtRow, "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(dtRow, "data_updater", GVar.LoginUser.UserCode);

            return true;
        }
        #endregion

        #region Button Method

        /// <summary>
        /// Deleting needs DEL authority. With AddonHanForYu on any office other than 1, a message
        /// is shown and the screen closes.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.DEL)) return;

            if (GVar.ConfigDB.AddonHanForYu && GVar.LoginUser.OfficeCode != 1) { System.Windows.MessageBox.Show("해당기능은 본사에서만 가능합니다.", "확인"); Close(); return; }

            if (dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str05398, Properties.Resources.Str01055);
                return;
            }

            this.Cursor = Cursors.Wait;

            DataDelete();

            dataGrid1.View.Focus();

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// The first pass counts the selected rows that have a stored discount (nidx) to size the
        /// progress bar; if there are none, nothing is deleted. The second pass deletes them one by
        /// one and stops at the first failure, and deletions made before that point remain. A
        /// deleted row stays in the grid as a product with its discount fields cleared and
        /// savecheck set to False, the same way the query shows products without a discount.
        /// </summary>
        private void DataDelete()
        {
            Boolean retCode = true;
            Boolean bExist = false;
            String ChkdelCode = string.Empty;
            Double pCnt = 0;

            foreach (DataRowView row in dataGrid1.SelectedItems)
            {
                if (row.Row["nidx"].ToString() != string.Empty && row.Row["nidx"].ToString() != "")
                {
                    pCnt++;
                    bExist = true;
                }
            }

            if (bExist == false)
            {
                FloatMsg.Show(Properties.Resources.Str05400, this);
                return;
            }
            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str05401) == MessageBoxResult.No) return;

            ProgressDialog progressbar = new ProgressDialog();
            progressbar.Show(Owner, Properties.Resources.Str05399, pCnt);

            foreach (DataRowView row in dataGrid1.SelectedItems)
            {
                if (row.Row["nidx"].ToString() != string.Empty && row.Row["nidx"].ToString() != "")
                {
                    ChkdelCode = row.Row["nidx"].ToString();
                    progressbar.Increase();

                    if (m_dbObject.DeleteRow(ChkdelCode, true) == false)
                    {
                        this.Cursor = Cursors.Arrow;
                        progressbar.Close();
                        retCode = false;
                        break;
                    }
                    else
                    {
                        row.Row["nidx"] = DBNull.Value;
                        row.Row["dc"] = 0;
                        row.Row["spPercentage"] = DBNull.Value;
                        row.Row["start_date"] = DBNull.Value;
                        row.Row["end_date"] = DBNull.Value;
                        row.Row["savecheck"] = "False";
                    }
                }
            }

            progressbar.Close();

            if (retCode == true)
            {
                FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
            }
            else
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str05420, Properties.Resources.Str01055);
            }
        }

        /// <summary>
        /// Margin is (sale - buy) / sale × 100, and the margin after discount also subtracts dc.
        /// For sale 1000, buy 800 and dc 50 this gives 20 and 15. A zero sale price gives NaN or
        /// Infinity, which is stored as DBNull so the cell shows empty.
        /// </summary>
        void DispRealPercentage(int _Row)
        {
            DataRow dtRow = m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(_Row)];

            Double bSum = 0;
            Double sSum = 0;

            if (dtRow["buyprice"].ToString() != "" || dtRow["buyprice"].ToString() != string.Empty)
            {
                bSum = Double.Parse(dtRow["buyprice"].ToString());
            }
            if (dtRow["saleprice"].ToString() != "" || dtRow["saleprice"].ToString() != string.Empty)
            {
                sSum = Double.Parse(dtRow["saleprice"].ToString());
            }
            Double dc = Double.Parse(dtRow["dc"].ToString());

            Double pPercentage = ((sSum - bSum) / sSum) * 100;
            Double spPercentage = ((sSum - bSum - dc) / sSum) * 100;

            if (Double.IsNaN(pPercentage) == false && Double.IsInfinity(pPercentage) == false)
                dtRow["pPercentage"] = pPercentage;
            else
                dtRow["pPercentage"] = System.DBNull.Value;

            if (Double.IsNaN(spPercentage) == false && Double.IsInfinity(spPercentage) == false)
                dtRow["spPercentage"] = spPercentage;
            else
                dtRow["spPercentage"] = System.DBNull.Value;
        }

        /// <summary>
        /// The category picked in the popup is set on cmbProduct. Its SelectionChanged handler then
        /// stores the choice and reruns the query.
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            ProductCategoryPopUpWindow dlg = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            dlg.Owner = Owner;
            if (dlg.ShowDialog() == true)
            {
                cmbProduct.SelectedValue = dlg.Code2_Sub_Result;
            }
        }

        /// <summary>
        /// Passes the current customer's saved discounts to SpecialDcCopyWindow. It needs INPUT
        /// authority, a selected customer and at least one row that has an nidx.
        /// </summary>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            DataTable copyTable = null;

            if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.INPUT)) return;
            if (GVar.ConfigDB.AddonHanForYu && GVar.LoginUser.OfficeCode != 1) { System.Windows.MessageBox.Show("해당기능은 본사에서만 가능합니다.", "확인"); Close(); return; }
            if (fbCustomers.Code == null || fbCustomers.Code == "")
            {
                MsgBox.ShowInformation(Properties.Resources.Str05419);
                return;
            }

            Boolean bSavedPrice = false;

            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                if (m_dtTable.Rows[i]["nidx"].ToString() != null && m_dtTable.Rows[i]["nidx"].ToString() != "")
                {
                    bSavedPrice = true;
                    break;
                }
            }

            if (bSavedPrice == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05402);
                return;
            }

            // Pending edits are committed and accepted first, so the copy carries current values
            // and no pending row states.
            dataGrid1.View.CommitEditing();
            m_dtTable.AcceptChanges();
            copyTable = m_dtTable.Copy();

            // With a partial selection, the copy is rebuilt from the selected rows that have an
            // nidx. If nothing or everything is selected, the full table is passed, including rows
            // without a discount.
            if (dataGrid1.SelectedItems.Count != 0 && dataGrid1.SelectedItems.Count != m_dtTable.Rows.Count)
            {
                WaitDialog waitDlg = new WaitDialog(Owner, Properties.Resources.Str05403);
                copyTable.Clear();

                foreach (DataRowView row in dataGrid1.SelectedItems)
                {
                    if (row.Row["nidx"].ToString() != "")
                    {
                        DataRow dr = row.Row;
                        DataRow newRow = copyTable.NewRow();
                        for (int j = 0; j < m_dtTable.Columns.Count; j++)
                        {
                            newRow[j] = dr[j];
                        }
                        copyTable.Rows.Add(newRow);
                    }
                }

                if (waitDlg != null)
                {
                    waitDlg.Close();
                    waitDlg = null;
                }

                if (copyTable.Rows.Count == 0)
                {
                    System.Windows.MessageBox.Show(Properties.Resources.Str05418, Properties.Resources.Str01055);
                    return;
                }

                // The last row of m_dtTable is appended after the selected rows, so the rebuilt
                // copy ends with the same row as the full table.
                DataRow lastrow = copyTable.NewRow();

                for (int j = 0; j < m_dtTable.Columns.Count; j++)
                {
                    lastrow[j] = m_dtTable.Rows[m_dtTable.Rows.Count - 1][j];
                }
                copyTable.Rows.Add(lastrow);
                copyTable.AcceptChanges();
            }

            string cust = fbCustomers.Text;
            // The customer code, its display text and the selected office are passed along with
            // the table, and the copy window runs modally.
            int ccode = int.Parse(fbCustomers.Code.ToString());
            int ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());

            new SpecialDcCopyWindow(m_BizMode, copyTable, cust, ccode, ocode) { Owner = Owner }.ShowDialog();
        }

        /// <summary>
        /// Adds the three computed columns to a fresh query result and fills every row with the
        /// same margin formula as DispRealPercentage. It must be called only once per table,
        /// because adding a column name that already exists throws.
        /// </summary>
        private void setPercentage(DataTable Table)
        {
            Table.Columns.Add("pPercentage", typeof(Double));
            Table.Columns.Add("spPercentage", typeof(Double));
            Table.Columns.Add("custcode", typeof(int));

            for (int i = 0; i < Table.Rows.Count; ++i)
            {
                Double bSum = 0;
                Double sSum = 0;

                if (Table.Rows[i]["buyprice"].ToString() != string.Empty || Table.Rows[i]["buyprice"].ToString() != "")
                {
                    bSum = Double.Parse(Table.Rows[i]["buyprice"].ToString());
                }
                if (Table.Rows[i]["saleprice"].ToString() != string.Empty || Table.Rows[i]["saleprice"].ToString() != "")
                {
                    sSum = Double.Parse(Table.Rows[i]["saleprice"].ToString());
                }
                Double dc = Double.Parse(Table.Rows[i]["dc"].ToString());

                Double pPercentage = ((sSum - bSum) / sSum) * 100;
                Double spPercentage = ((sSum - bSum - dc) / sSum) * 100;

                if (Double.IsNaN(pPercentage) == false && Double.IsInfinity(pPercentage) == false)
                    Table.Rows[i]["pPercentage"] = pPercentage;
                else
                    Table.Rows[i]["pPercentage"] = System.DBNull.Value;

                if (Double.IsNaN(spPercentage) == false && Double.IsInfinity(spPercentage) == false)
                    Table.Rows[i]["spPercentage"] = spPercentage;
                else
                    Table.Rows[i]["spPercentage"] = System.DBNull.Value;

                // custcode carries the selected customer into every row. Inserts and
                // Search_SpecialDc read it to know which customer the discount belongs to.
                Table.Rows[i]["custcode"] = fbCustomers.Code;
            }
        }

        /// <summary>
        /// The lock state is stored per mode, and Window_Loaded reads it back.
        /// </summary>
        private void chkLock_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkLock" + m_BizMode.ToString(), chkLock.IsChecked.ToString());
        }

        /// <summary>
        /// chkPrice changes the WHERE clause, so its state is stored and the query runs again at
        /// once.
        /// </summary>
        private void chkPrice_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkPrice" + m_BizMode.ToString(), chkPrice.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        /// <summary>
        /// Choosing a buying customer reruns the query only when a main customer is already chosen.
        /// A failed search clears the results.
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
                if (m_dtTable != null) { m_dtTable.Clear(); }
            }
        }

        /// <summary>
        /// Choosing a main customer runs the query at once; a failed search clears the old results.
        /// </summary>
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            if (succ)
            {
                ControlsUtil.PerformClick(btnQuery);
            }
            else
            {
                if (m_dtTable != null) { m_dtTable.Clear(); }
            }
        }

        /// <summary>
        /// RemovedItems is empty for the first selection made while the combo is filled, so only
        /// real changes go on. Customers are searched per office, so the chosen customer is
        /// cleared, the finder is set to the new office and the old results are removed.
        /// </summary>
        private void cmbOfficeCategory_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            fbCustomers.SetTextCode("", "");
            fbCustomers.Parms = new CustomersFindWindow.Params("") { Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString()), BizMode = m_BizMode };
            if (m_dtTable != null) { m_dtTable.Clear(); }
        }

        /// <summary>
        /// Stores the category per mode. With no selection, it copies the value stored under the
        /// key without a mode suffix, then reruns the query.
        /// </summary>
        private void cmbProduct_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            if (cmbProduct.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbProduct" + m_BizMode.ToString(), cmbProduct.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbProduct" + m_BizMode.ToString(), m_cfgForm.GetValue("cmbProduct", "-1"));
            }

            // 강제 조회
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        #endregion

        /// <summary>
        /// Keeps the table's last row, the entry row, at the bottom in either sort direction. When
        /// it is the first operand, the result is 1 for ascending and -1 for descending, so it
        /// sorts after every other row. All other pairs fall back to the default comparison.
        /// </summary>
        private void dataGrid1_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            int lastRowIndex = m_dtTable.Rows.Count - 1;

            e.Handled = true;
            if (e.ListSourceRowIndex1 == lastRowIndex)
            {
                e.Result = e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? 1 : -1;
            }
            else if (e.ListSourceRowIndex2 == lastRowIndex)
            {
                e.Result = e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? -1 : 1;
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// Needs INPUT authority and is subject to the same office rule as delete and copy. The
        /// batch window receives the screen mode and the selected office.
        /// </summary>
        private void btnBatchCopy_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.INPUT)) return;

            if (GVar.ConfigDB.AddonHanForYu && GVar.LoginUser.OfficeCode != 1) { System.Windows.MessageBox.Show("해당기능은 본사에서만 가능합니다.", "확인"); Close(); return; }

            new CallaVel.SpecialDcBatchWindow() { Owner = Owner, m_BizType = m_BizMode, m_OfficeCode = int.Parse(cmbOfficeCategory.SelectedValue.ToString()) }.ShowDialog();
        }

        /// <summary>
        /// Both expander handlers store the new state, so either direction is remembered across
        /// sessions.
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
        /// When Enter moves the current column and the new column cannot be edited, focus moves on
        /// to the next cell, so Enter steps only through editable cells. Column changes made any
        /// other way are left alone.
        /// </summary>
        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            if (IsInitialized == false) return;
            if (!Keyboard.IsKeyDown(Key.Return))
                if (dataGrid1.IsEnterKeyPressed == false) return;

            if (IsTabStopColumn(e.NewColumn.FieldName) == false)
            {
                dataview.MoveNextCell();
            }
        }

        /// <summary>
        /// A column that is not in the grid is not a stop. AllowEditing is read as a
        /// DefaultBoolean, so only an explicit False excludes a column.
        /// </summary>
        bool IsTabStopColumn(String _fieldName)
        {
            bool ret = true;

            if (dataGrid1.Columns[_fieldName] == null) return false;
            if ((DevExpress.Utils.DefaultBoolean)dataGrid1.Columns[_fieldName].GetValue(ColumnBase.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.False)
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// When bWelrarioAgencyYn is set, norm, buy price and sale price are locked and styled like
        /// the code1 column, while discount and dates stay editable.
        /// </summary>
        private void WelrarioModeChange()
        {
            if (!GVar.License.bWelrarioAgencyYn) return;
            norm.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
            buyprice.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
            saleprice.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
            dataGrid1.Columns["norm"].CellStyle = dataGrid1.Columns["code1"].CellStyle;
            dataGrid1.Columns["buyprice"].CellStyle = dataGrid1.Columns["code1"].CellStyle;
            dataGrid1.Columns["saleprice"].CellStyle = dataGrid1.Columns["code1"].CellStyle;
        }

        /// <summary>
        /// Without buy-price edit rights the editor is closed. isCellValueChangedNotEvent is set
        /// first, so Grid_CellValueChanged returns without saving.
        /// </summary>
        private void buyprice_Validate(object sender, GridCellValidationEventArgs e)
        {
            if (GVar.Auth.IsEditBuyPrice == false)
            {
                MessageBox.Show("매입가 수정권한이 없습니다.");
                dataGrid1.isCellValueChangedNotEvent = true;
                dataGrid1.View.HideEditor();
            }
        }
    }
}
