/*
 * Shows and edits per-customer special prices for one business mode (buy or sale) in an MDI child
 * screen. On load it fills the office and category combos, sets the find fields and the
 * product-search parameters, and restores check-box states from per-mode user settings.
 * btnQuery_Click builds a joined SQL query, loads it into m_dtTable and adds computed columns
 * (multi price, margin percentages, customer code). It then binds the table to dataGrid1 with one
 * blank entry row appended. Edits reach the database straight from grid events:
 * Grid_CellValueChanged inserts, updates or deletes special_price rows through m_dbObject after
 * AssignData fills the table object's columns, and name_Validate lets a product be picked into the
 * blank row. m_dtTable is null until the first query, yet every grid handler indexes into it
 * through row handles.
 */
#region using
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;

using DevExpress.Xpf.Grid;

using MjLib;
using MjLib.DB;
using MjWpfForms;
using MjWpfControls;

using J3Main.Modules;
using J3Main.DbObject;
using J3Main.UserControls;

using J3Main.Properties;
using DevExpress.Xpf.Grid;
#endregion

namespace J3Main
{
	/// <summary>
	/// 특별단가 등록/조회
    /// 입력되는 값들을 ContainerDbObjcect로 관리하지 않고
    /// 내부에서 DataTable을 구성해서 처리
	/// </summary>
	[System.ComponentModel.DesignTimeVisible(false)]
    public partial class SpecialpriceManageUC : MdiChildCommon
	{
        /// <summary>
        /// Authority key passed to every CheckAuth call; only the BUY and SALE branches of the
        /// constructor set it, so in BOTH mode it stays empty.
        /// </summary>
        string m_Title_Name = string.Empty;

		/// <summary>
		/// Table object that makes new rows and runs the insert, update and delete of special price
		/// rows and product values.
		/// </summary>
		SpecialpriceTable m_dbObject;
		/// <summary>
		/// Grid data source, rebuilt by each query; its last row is the blank entry row from
		/// AddEmptyRow, and both dataGrid1_CustomColumnSort and btnCopy_Click rely on that
		/// position.
		/// </summary>
		private DataTable m_dtTable;
        /// <summary>
        /// Filled only by setMultiPriceDataTable, which disposes the previous table before
        /// replacing it.
        /// </summary>
        private DataTable m_dtMultipriceTable;

		/// <summary>
		/// Per-user form settings keyed by class name plus mode, so the buy and sale screens keep
		/// separate values; several keys also append m_BizMode.
		/// </summary>
		IConfigManager m_cfgForm;
		/// <summary>
		/// Grid layout settings stored under the form settings' ID, so each mode keeps its own
		/// layout.
		/// </summary>
		IConfigManager m_cfgGrid;

		/// <summary>
		/// Defines which columns the txtFind text is matched against; its GetSQL output is added to
		/// the query's WHERE clause.
		/// </summary>
		MjWpfForms.FindSetupWindow m_FindSetupWindow;
        BizMode m_BizMode;

        /// <summary>
        /// Filter switches read at load: the first adds "c.hidden = 0", the second adds the
        /// office_x_product_category join, and the third adds the customer_x_product join and
        /// filter; only the third is reread after the option dialog.
        /// </summary>
        bool m_bOfficeProdView, m_bOfficePCategoryView, m_bCustomerProdView;

        /// <summary>
        /// The default mode is BOTH; the caller chooses BUY or SALE to get a titled, coloured
        /// screen.
        /// </summary>
        public SpecialpriceManageUC(BizMode _bizMode = BizMode.BOTH)
		{
            InitializeComponent();

			m_dbObject = new SpecialpriceTable(GVar.Db);
			// The settings key joins class name and mode, for example "SpecialpriceManageUCSALE",
			// and the grid and find settings hang off its ID.
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name + _bizMode.ToString(), 1);
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

			m_FindSetupWindow = new MjWpfForms.FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
            m_BizMode = _bizMode;

            // Only BUY and SALE set the background, title, element name and authority key; any
            // other mode keeps the defaults.
            switch (m_BizMode)
            {
                case BizMode.BUY:
                    ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.BUY, true);
                    Title = Properties.Resources.Str05416;
                    Name = BizMode.BUY.ToString();
                    m_Title_Name = GetType().Name + "_BUY";
                    break;
                case BizMode.SALE:
                    ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.SALE, true);
                    Title = Properties.Resources.Str05417;
                    Name = BizMode.SALE.ToString();
                    m_Title_Name = GetType().Name + "_SALE";
                    break;
            }
        }

		/// <summary>
		/// LoadedCommon returning false closes the screen before any control is filled.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			if (!LoadedCommon(m_cfgForm))
			{
				this.Close();
				return;
			}

            // The office combo lists director offices or plain offices depending on
            // AddonOfficesDirector, preselects the login user's office and adds no "all" item, so
            // later code can always parse SelectedValue as an int.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                FillComboBoxUtil.Fill(this.cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, (int)OfficesTable.OfficeKindType.OfficesDirector), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);                
            }
            else
            {
                FillComboBoxUtil.Fill(this.cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, (int)OfficesTable.OfficeKindType.Offices), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            }
            // The office combo is explicitly enabled only for admins; for other users it keeps
            // whatever state the markup gives it.
            if (GVar.LoginUser.IsAdmin)
            {
                cmbOfficeCategory.IsEnabled = true;
            }
            
            // 상품대분류
            FillComboBoxUtil.Fill(this.cmbProduct, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProduct" + m_BizMode.ToString() , "-1"));
            // 사업장별 사용상품만 검색하는 가
            m_bOfficeProdView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False"));
            m_bOfficePCategoryView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False"));
            m_bCustomerProdView = bool.Parse(m_cfgForm.GetValue("거래처별지정상품만검색", "False"));

            // The customer finder is limited to the selected office and the current mode, and the
            // second finder always searches in BUY mode; both parse the office combo's value, so
            // that combo must already have a selection.
            CustomersFindWindow.Params p = new CustomersFindWindow.Params("");
            p.Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());
            p.BizMode = m_BizMode;
            fbCustomers.Parms = p;
            // 구매처 선택
            CustomersFindWindow.Params param = new CustomersFindWindow.Params("");
            param.Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());
            param.BizMode = BizMode.BUY;
            fbCustomersBuy.Parms = param;

            // InitSpread must run before the grid is used, because it sets the number formats and
            // column visibility that the query results are shown with.
            searchLimitBox.Setting(m_cfgForm);
            InitSpread();

			// 찾기 설정
			m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00086, MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.norm", Properties.Resources.Str00083, MjWpfForms.FindSetupWindow.OperatorType.LIKE);
            m_FindSetupWindow.AddN("c.buyprice", Properties.Resources.Str00108, MjWpfForms.FindSetupWindow.OperatorType.EQUAL);
            m_FindSetupWindow.AddN("c.saleprice", Properties.Resources.Str00830, MjWpfForms.FindSetupWindow.OperatorType.EQUAL);            
            m_FindSetupWindow.AddN("b.price", Properties.Resources.Str02113, MjWpfForms.FindSetupWindow.OperatorType.EQUAL);
			m_FindSetupWindow.AddA("a.code1", Properties.Resources.Str00081, MjWpfForms.FindSetupWindow.OperatorType.StartsWith);
			m_FindSetupWindow.AddA("a.code2", Properties.Resources.Str00085, MjWpfForms.FindSetupWindow.OperatorType.StartsWith);
			m_FindSetupWindow.AddA("a.pce_bcode1", Properties.Resources.Str00082, MjWpfForms.FindSetupWindow.OperatorType.StartsWith);
			// Restores which of the fields above were ticked the last time the find setup was
			// used.
			m_FindSetupWindow.LoadRecentSetting();
			m_FindSetupWindow.Owner = this.Owner;

            // Check-box states are stored as "True"/"False" text per mode; any stored value other
            // than "False" leaves the box checked.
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


            if (m_cfgForm.GetValue("chkChangeStartDate" + m_BizMode.ToString(), false.ToString()) == false.ToString())
            {
                chkChangeStartDate.IsChecked = false;
            }
            else
            {
                chkChangeStartDate.IsChecked = true;
            }

            // The expander state is stored under one key for both modes, unlike the check boxes.
            expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1", false.ToString()));

            // 상품 검색창 기본값 
			if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                // 코파스 검색
                ProductDalvazoFindWindow.Params prodkofasParam = new ProductDalvazoFindWindow.Params("");
                prodkofasParam.IsAllowMultiSelect = true;
                prodkofasParam.IsMultiQtyView = false;
                prodkofasParam.IsMultiButtonOnly = true;
                this.fbProduct.Parms = prodkofasParam;
            }
			else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductFindWindow.Params prodParam = new ProductFindWindow.Params("");
                prodParam.IsAllowMultiSelect = true;
                prodParam.IsMultiQtyView = false;
                prodParam.IsMultiButtonOnly = true;
                this.fbProduct.Parms = prodParam;
            }
            else
            {
                ProductInformalFindWindow.Params prodParam = new ProductInformalFindWindow.Params("");
                prodParam.IsAllowMultiSelect = true;
                prodParam.IsMultiQtyView = false;
                prodParam.IsMultiButtonOnly = true;
                this.fbProduct.Parms = prodParam;
            }

			// 품목정렬
			List<KeyValuePair<int, string>> list = new List<KeyValuePair<int, string>>();
            list.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00081));
            list.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00085));
            list.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str00086));
            list.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str00083));
            list.Add(new KeyValuePair<int, string>(4, Properties.Resources.Str00082));
			cmbOrderItems.ItemsSource = list;
            // The saved index is parsed with int.Parse, so a non-numeric stored value throws
            // during load.
            cmbOrderItems.SelectedIndex = int.Parse(m_cfgForm.GetValue("특별단가관리_정렬List", "0"));

			// Index 0 sorts ascending and 1 descending in btnQuery_Click.
			List<KeyValuePair<int, string>> list2 = new List<KeyValuePair<int, string>>();
            list2.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str02433));
            list2.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str02442));
			cmbOrderBy.ItemsSource = list2;
            cmbOrderBy.SelectedIndex = int.Parse(m_cfgForm.GetValue("특별단가관리_정렬순", "0"));

            // Runs after InitSpread, so the read-only settings it applies to the grid columns are
            // not undone by the grid setup.
            WelrarioModeChange();

            // 구매 단가권한
            if (!GVar.Auth.IsVisibleCustBuyInfo)
            {
                dplCustBuy.Visibility = Visibility.Collapsed;
            }
		}

		/// <summary>
		/// Sets up the grid style from saved layout, then formats price columns with the configured
		/// number of decimals and the three percentage columns as percents.
		/// </summary>
		private void InitSpread()
		{
            this.dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
            this.dataGrid1.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid1.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum);
			this.dataGrid1.SetColumnTypePercent("pPercentage");
            this.dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
			this.dataGrid1.SetColumnTypePercent("spPercentage");
            this.dataGrid1.SetColumnTypeNumber("mpPrice", GVar.ConfigDB.OptPriceDecNum);
            this.dataGrid1.SetColumnTypePercent("mpPercentage");

            // Without the buy price right, the buyprice column and Band_2 are hidden and the
            // column cannot be brought back through the column chooser.
            if (!GVar.Auth.IsShowBuyPrice)
            {
                this.dataGrid1.Columns.GetColumnByFieldName("buyprice").Visible = false;
                this.dataGrid1.Columns.GetColumnByFieldName("buyprice").ShowInColumnChooser = false;
                this.Band_2.Visible = false;
            }

            // Both employee combos get their own item list from the database, so creator and
            // updater codes show as names.
            this.cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            this.cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // 기준가
            this.dataGrid1.SetColumnTypeNumber("baseprice", GVar.ConfigDB.OptPriceDecNum);

            // Under AddonRenmero the price and percentage columns become sortable; any sort still
            // keeps the blank entry row last through dataGrid1_CustomColumnSort.
            if (GVar.ConfigDB.AddonRenmero)
            {
                this.dataGrid1.Columns["buyprice"].AllowSorting = DevExpress.Utils.DefaultBoolean.True;
                this.dataGrid1.Columns["saleprice"].AllowSorting = DevExpress.Utils.DefaultBoolean.True;
                this.dataGrid1.Columns["pPercentage"].AllowSorting = DevExpress.Utils.DefaultBoolean.True;
                this.dataGrid1.Columns["price"].AllowSorting = DevExpress.Utils.DefaultBoolean.True;
                this.dataGrid1.Columns["spPercentage"].AllowSorting = DevExpress.Utils.DefaultBoolean.True;
                this.dataGrid1.Columns["mpPrice"].AllowSorting = DevExpress.Utils.DefaultBoolean.True;
                this.dataGrid1.Columns["mpPercentage"].AllowSorting = DevExpress.Utils.DefaultBoolean.True;
            }

            btnEditLog.Visibility = System.Windows.Visibility.Visible;
            sp1.Visibility = System.Windows.Visibility.Visible;
		}

        /// <summary>
        /// The rights check runs on ContentRendered, after Window_Loaded has filled the controls,
        /// and closes the screen without view rights.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Set to true when editing must be blocked, either because input rights are missing or
            // because of the office check below.
            bool bWrite = false;

            // ContentRendered사용.
            // 읽기권한이 없으면 강제종료
            if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.VIEW_OR_USE, false))
            {
                this.Close();
                return;
            }

            // 입력권한이 없으면 수정되지 않도록 처리.
            if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.INPUT, false))
            {
                bWrite = true;
            }

            // 본사가 아니면 수정되지 않도록 처리
            if (GVar.ConfigDB.AddonHanForYu && GVar.LoginUser.OfficeCode != 1)
            {
                bWrite = true;
            }

            // Locks the editable columns and gives the percentage columns the start_date cell
            // style, so the read-only grid looks the same across them.
            if (bWrite)
            {
                this.dataGrid1.Columns["start_date"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns["end_date"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns["name"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns["norm"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns["buyprice"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns["saleprice"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns["price"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
                this.dataGrid1.Columns["pPercentage"].CellStyle = this.dataGrid1.Columns["start_date"].CellStyle;
                this.dataGrid1.Columns["spPercentage"].CellStyle = this.dataGrid1.Columns["start_date"].CellStyle;
                this.dataGrid1.Columns["mpPercentage"].CellStyle = this.dataGrid1.Columns["start_date"].CellStyle; 
            }
        }

        /// <summary>
        /// Closes the find setup window, saves form settings through ClosingCommon, then stores the
        /// grid layout for the next opening.
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            m_FindSetupWindow.Close();
            ClosingCommon(m_cfgForm);

            dataGrid1.MjSaveLayout();
        }

        /// <summary>
        /// Called when the MDI tab becomes active; the grid and the office combo are handed to
        /// BugFixGridFocus.
        /// </summary>
        private void Window_MdiTabActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs ea)
        {
            BugFixGridFocus(dataGrid1, cmbOfficeCategory);
        }

        /// <summary>
        /// SelectAll is deferred through the dispatcher so it runs after the editor has finished
        /// showing its value; called at once, the selection would be lost.
        /// </summary>
        private void dataview_ShownEditor(object sender, EditorEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                e.Editor.SelectAll();
            }));
        }

        /// <summary>
        /// Function keys act only with no modifier held, so Ctrl or Shift combinations reach other
        /// handlers.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;

                    ControlsUtil.PerformClick(this.btnDel);

                    e.Handled = true;

                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;

                    ControlsUtil.PerformClick(this.btnQuery);

                    e.Handled = true;

                    break;

                case Key.F7:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;

                    ControlsUtil.PerformClick(this.btnPrint);

                    e.Handled = true;
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;

                    ControlsUtil.PerformClick(this.btnExcel);

                    e.Handled = true;

                    break;

                case Key.Escape:
                    // While a cell editor is open, Escape is left to the grid so it cancels the
                    // edit instead of closing the screen.
                    if (this.dataGrid1.View.ActiveEditor != null) return;

                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(this.btnClose);
                        e.Handled = true;
                    }

                    break;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the "(GV)PrintYn" view right; without it an information message is
            // shown and nothing prints.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            // Prints the grid landscape, titled with the screen title and the login user's office
            // name.
            MjWpfControls.MjDataGridPrintContent content = new MjWpfControls.MjDataGridPrintContent();
            content.Header.Title = this.Title;
            content.Header.LeftText = GVar.LoginUser.OfficeName;
            content.IsLandscape = true;

            dataGrid1.PrintDialog(content);
        }

		private void btnExcel_Click(object sender, RoutedEventArgs e)
		{
            GMod.ExportToExcel(dataGrid1);
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// The option dialog edits m_cfgForm directly; on OK only the customer product flag is
		/// reread, and it takes effect on the next query.
		/// </summary>
		private void btnOption_Click(object sender, RoutedEventArgs e)
		{
			SpecialpriceOptionWindow win = new SpecialpriceOptionWindow(m_cfgForm);
			win.Owner = this.Owner;
			bool? result = win.ShowDialog();

			if (!result.HasValue || result.Value == false) return;

            m_bCustomerProdView = bool.Parse(m_cfgForm.GetValue("거래처별지정상품만검색", "False"));
		}

		private void txtFind_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter in the find box runs the query just as the query button does.
			if (e.Key == Key.Return)
			{
				ControlsUtil.PerformClick(this.btnQuery);
				e.Handled = true;
			}
		}

		private void btnFindSetup_Click(object sender, RoutedEventArgs e)
		{
			m_FindSetupWindow.ShowDialog(this.btnFindSetup);
		}

        /// <summary>
        /// Rebuilds the product finder's parameters each time it gets focus, repeating the choice
        /// made at load.
        /// </summary>
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                // 코파스 상품검색창
                ProductDalvazoFindWindow.Params prodParam = new ProductDalvazoFindWindow.Params("");
                prodParam.IsAllowMultiSelect = true;
                prodParam.IsMultiQtyView = false;
                prodParam.IsMultiButtonOnly = true;
                this.fbProduct.Parms = prodParam;
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductFindWindow.Params prodParam = new ProductFindWindow.Params("");
                prodParam.IsAllowMultiSelect = true;
                prodParam.IsMultiQtyView = false;
                prodParam.IsMultiButtonOnly = true;
                this.fbProduct.Parms = prodParam;
            }
            else
            {
                ProductInformalFindWindow.Params prodParam = new ProductInformalFindWindow.Params("");
                prodParam.IsAllowMultiSelect = true;
                prodParam.IsMultiQtyView = false;
                prodParam.IsMultiButtonOnly = true;
                this.fbProduct.Parms = prodParam;
            }
        }
        /// <summary>
        /// Clears the grid first, then queries only when a product code was chosen; btnQuery_Click
        /// clears the finder again when it finishes.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            this.dataGrid1.ItemsSource = null;

            if (this.fbProduct.Code != string.Empty)
            {
                ControlsUtil.PerformClick(this.btnQuery);
            }
        }

		private void cmbOrderItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// No removed items means the selection was set in code at load, so only user changes
			// are saved.
			if (e.RemovedItems.Count == 0) return;

            m_cfgForm.SetValue("특별단가관리_정렬List", this.cmbOrderItems.SelectedIndex.ToString());
		}

		private void cmbOrderBy_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0) return;

			m_cfgForm.SetValue("특별단가관리_정렬순", this.cmbOrderBy.SelectedIndex.ToString());
		}

		/// <summary>
		/// Without a customer the grid is emptied and a message shown, because every special price
		/// row belongs to one customer.
		/// </summary>
		private void btnQuery_Click(object sender, RoutedEventArgs e)
		{
            if (fbCustomers.Code == null || fbCustomers.Code == "")
            {
                if (m_dtTable != null)
                {
                    m_dtTable.Clear();
                }
                MessageBox.Show(Properties.Resources.Str05373, Properties.Resources.Str01055);
                return;
            }

			string sql = GetSqlSelect();

            // Each condition is added as an " AND ..." fragment; Substring(4) later drops the
            // first " AND", so " AND a.hidden = 0 AND c.ocode = 3" becomes " WHERE a.hidden = 0
            // AND c.ocode = 3".
            string sqlW = string.Empty;
            sqlW += " AND a.hidden = 0";

            if (cmbOfficeCategory.SelectedIndex > -1)
            {
                sqlW += string.Format(" AND c.ocode = {0}", this.cmbOfficeCategory.SelectedValue);
            }

            if (m_bOfficeProdView)
            {
                sqlW += " AND c.hidden = 0";
            }

			// Index 0 is the ALL item, so only a real category filters, matching by prefix on the
			// category's code2.
			if (this.cmbProduct.SelectedIndex > 0)
			{
				sqlW += " AND f.code2 LIKE '" + this.cmbProduct.SelectedValue + "%'";
			}
            if (fbCustomersBuy.Code != "" && fbCustomersBuy.Code != null)
            {
                sqlW += string.Format(" AND c.cust_buy_code_d = {0}", fbCustomersBuy.Code);
            }
			// The find text is applied only when at least one find field is ticked; otherwise it
			// is ignored.
			if (this.txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
			{
				sqlW += " AND (" + m_FindSetupWindow.GetSQL(this.txtFind.Text) + ")";
			}


            // A multi-select result already carries its own operator and list and is appended
            // straight after "a.code"; otherwise a single code filters exactly, or the typed text
            // is matched as a name with its quotes doubled.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                // int.Parse expects the finder's code to be numeric whenever it is not empty.
                if (this.fbProduct.Code != string.Empty && int.Parse(this.fbProduct.Code) > 0)
                {
                    sqlW += " AND a.code = " + this.fbProduct.Code;
                }
                else if (this.fbProduct.Text != string.Empty)
                {
                    sqlW += " AND a.name LIKE '" + this.fbProduct.Text.Replace("'", "''") + "'";
                }
            }
            else
            {
                sqlW += string.Format(" AND a.code  {0}", fbProduct.ResultMutiCode);
            }

            // With chkPrice checked, only products that already have a special price row for this
            // customer and mode are listed.
            if (chkPrice.IsChecked == true)
            {
                sqlW += string.Format(" AND b.nidx IS NOT NULL");
            }

            sqlW += string.Format(" AND a.code <> 1");

            // The customer product filter is added only when the customer has at least one
            // customer_x_product row for this mode, so customers with no assigned products still
            // see every product.
            if (m_bCustomerProdView)
            {
                if (GVar.Db.GetRowCount("customer_x_product", "ccode = " + fbCustomers.Code + " AND biztype = " + (int)m_BizMode) > 0)
                {
                    sqlW += " AND cp.pcode IS NOT NULL";
                }
            }
            
			if (sqlW != string.Empty)
			{
				sql = sql + " WHERE" + sqlW.Substring(4);
			}

			string orderCol = string.Empty;
			string orderAD = string.Empty;

			// Sorts by the chosen column and direction, then by a.code, so rows with equal values
			// keep a fixed order.
			sql += " ORDER BY";

			switch (this.cmbOrderItems.SelectedIndex)
			{
				case 0:
					orderCol = " a.code1";
					break;
				case 1:
					orderCol = " a.code2";
					break;
				case 2:
					orderCol = " a.name";
					break;
				case 3:
					orderCol = " a.norm";
					break;
				case 4:
					orderCol = " a.pce_bcode1";
					break;
			}

			if (this.cmbOrderBy.SelectedIndex == 0)
			{
				orderAD = " ASC";
			}
			else
			{
				orderAD = " DESC";
			}

			sql += orderCol + orderAD;
			sql += ", a.code" ;

            // When the limit box is checked, MakeSqlLimit caps the row count at the box's value.
            if (this.searchLimitBox.IsChecked == true)
            {
				sql = GVar.Db.MakeSqlLimit(sql, this.searchLimitBox.GetIntValue());
            }

			// The previous result table is disposed before the new one replaces it as the grid
			// source.
			if (m_dtTable != null) m_dtTable.Dispose();
			m_dtTable = GVar.Db.GetDataTable(sql, true, false);
            // The order of these calls matters: setMultiPrice reads mp_price and mp_price_type
            // from the query and adds mpPrice, which setPercentage then reads;
            // setMulitiPriceColumnName reads mp_seq.
            setMultiPrice(m_dtTable);
            setMulitiPriceColumnName(m_dtTable);
            setPercentage(m_dtTable);
			
			GVar.Db.CreateTablePrimaryKey(m_dtTable, "a.code");

			this.dataGrid1.ItemsSource = m_dtTable;

			// Both branches append the blank entry row; the only differences are the no-results
			// message, shown when a find text gave zero rows, and the grid focus when rows exist.
			if (m_dtTable.Rows.Count == 0 && this.txtFind.Text != string.Empty)
			{
				AddEmptyRow();
				FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
			}
			else
			{
				if (m_dtTable.Rows.Count > 0)
				{
					this.dataGrid1.View.Focus();
				}
				AddEmptyRow();
			}
            // Clears the product finder so the next query is not narrowed to the product just
            // searched.
            fbProduct.ClearTextAndCode();
		}

		/// <summary>
		/// Seeds the row from m_dbObject.GetNewRow as the blank entry row: it carries the selected
		/// customer but no product code or percentages, and the login user as creator and updater.
		/// </summary>
		private void AddEmptyRow()
		{
			DataRow dr = m_dbObject.GetNewRow(m_dtTable);
			dr["custcode"] = this.fbCustomers.Code;
			dr["code"] = DBNull.Value;
			dr["pPercentage"] = DBNull.Value;
            dr["spPercentage"] = DBNull.Value;
            dr["mpPercentage"] = DBNull.Value;
			dr["data_creator"] = GVar.LoginUser.UserCode;
			dr["data_updater"] = GVar.LoginUser.UserCode;
		}

		/// <summary>
		/// Builds the SELECT; with no customer selected custCode stays "0", so the customer-keyed
		/// joins find no rows.
		/// </summary>
		private string GetSqlSelect()
		{
			string sql;
            string custCode = "0";
            if (fbCustomers.Code != null && fbCustomers.Code != "")
            {
                custCode = fbCustomers.Code;
            }

			sql = @" SELECT ";
            // savecheck holds the special price nidx, or "False" when none exists; saves and
            // deletes set it the same way.
            sql += " ifnull(b.nidx,'False') as savecheck,";
			sql += " a.name, a.norm, a.code, a.code1, a.code2, a.pce_bcode1, a.code2, c.cust_buy_code_d, b.start_date, b.end_date,";
			sql += " b.nidx, ";
			sql += " b.ccode, b.biztype, ";
			sql += " b.price, ";
            sql += " c.ocode as ocode, c.pcode as pcode, ";
            sql += " IFNULL(c.buyprice,0) AS buyprice, ";
			sql += " IFNULL(c.saleprice,0) AS saleprice, ";
            sql += " IFNULL(c.baseprice,0) AS baseprice, ";
            sql += " a.hidden,";
            sql += " b.data_created AS data_created, b.data_creator as data_creator, ";
            sql += " b.data_updated AS data_updated,  b.data_updater as data_updater";
            sql += " ,b.windowname as window_name , cd.remarks AS window_name_text ";
            // The multi-price fields come from the join below and feed setMultiPrice and
            // setMulitiPriceColumnName.
            sql += " ,mp.price AS mp_price, mp.price_type AS mp_price_type, mp.seq AS mp_seq";

			sql += @" FROM ";
			// The six opening parentheses are each closed after one of the six joins that follow,
			// so adding or removing a join means changing this count.
			sql += @" ((((((";

            if (m_bOfficePCategoryView)
            {
                ProductCategoryTable.GetOfficeXProudctCateogry(int.Parse(this.cmbOfficeCategory.SelectedValue.ToString()));
            }

            sql += " product_m as a ";
			sql += " INNER JOIN product_category as f ON f.code = a.prod_cate_code )";
            // The special price is joined only for the current mode and customer, so a product
            // with no such row shows null price, dates and nidx.
            sql += " LEFT JOIN special_price as b ON (a.code = b.pcode AND b.biztype = " + ((int)m_BizMode).ToString() + " AND b.ccode = " + custCode + "))";
			sql += " LEFT JOIN product_d as c ON a.code = c.pcode )";
            sql += " left JOIN code_dictionary AS cd ON (cd.cate_code = 27 AND b.windowname = cd.name )) ";
            // The customer row is joined only to supply its price-number column to the multi_price
            // join below.
            sql += " LEFT JOIN customers AS cu ON (cu.code = " + custCode + " AND (cu.biztype = " + ((int)m_BizMode).ToString() + " OR cu.biztype = 2)))";
            // Sale mode matches the customer's sale price number, any other mode the buy price
            // number.
            string customersPriceNoCol = m_BizMode == BizMode.SALE ? "sale_price_no" : "buy_price_no";
            // The multi price must match the product, the mode, the selected office and the
            // customer's price number as its seq.
            sql += " LEFT JOIN multi_price AS mp ON (mp.pcode = a.code AND mp.biztype = " + ((int)m_BizMode).ToString() + " AND mp.ocode = " + int.Parse(this.cmbOfficeCategory.SelectedValue.ToString()) + " AND cu." + customersPriceNoCol + " = mp.seq))";

            // The office category inner join is added only when the setting is on and
            // GetOfficeXProudctCateogry returns true for the selected office.
            if (m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(int.Parse(this.cmbOfficeCategory.SelectedValue.ToString())))
            {
                sql += " INNER JOIN office_x_product_category i on i.prod_cate_code = a.prod_cate_code and i.ocode = " + this.cmbOfficeCategory.SelectedValue;
            }

            if (m_bCustomerProdView)
            {
                // A left join, so it does not filter by itself; btnQuery_Click adds "cp.pcode IS
                // NOT NULL" when this filter applies.
                sql += " LEFT JOIN customer_x_product AS cp ON (cp.ccode = " + custCode + " AND cp.pcode = a.code AND cp.biztype = " + ((int)m_BizMode).ToString() + ")";
            }

			return sql;
		}

        /// <summary>
        /// Loads every multi_price row for the selected customer, mode and office into
        /// m_dtMultipriceTable, using the same leading-" AND" trim as the main query.
        /// </summary>
        private void setMultiPriceDataTable()
        {
            string sql = GetMultiPriceSqlSelect();
            string custCode = "0";
            if (fbCustomers.Code != null && fbCustomers.Code != "")
            {
                custCode = fbCustomers.Code;
            }
            string sqlW = string.Empty;
            sqlW += " AND cu.code = " + custCode;
            sqlW += " AND mp.biztype = " + (int)m_BizMode;
            sqlW += " AND mp.ocode = " + int.Parse(this.cmbOfficeCategory.SelectedValue.ToString());
            if (sqlW != string.Empty)
            {
                sql = sql + " WHERE" + sqlW.Substring(4);
            }

            if (m_dtMultipriceTable != null) m_dtMultipriceTable.Dispose();
            m_dtMultipriceTable = GVar.Db.GetDataTable(sql, true, false);
        }

        /// <summary>
        /// Joins customers to multi_price on the mode's price-number column equal to mp.seq, for
        /// customers whose biztype equals the price's biztype or is 2.
        /// </summary>
        private string GetMultiPriceSqlSelect()
        {
            string sql = string.Empty;
            sql += "SELECT mp.* ";
            sql += "FROM multi_price AS mp" ;
            string customersPriceNoCol = m_BizMode == BizMode.SALE ? "sale_price_no" : "buy_price_no";
            sql += " LEFT JOIN customers AS cu ON (cu." + customersPriceNoCol + " = mp.seq AND (cu.biztype = mp.biztype OR cu.biztype = 2))";
           
            return sql;
        }
        /// <summary>
        /// Adds three multi-price columns and fills each row from the first _dtMpTable row whose
        /// pcode equals the row's code; rows with no match keep nulls.
        /// </summary>
        private void updateMultiPrice(DataTable _dtTable, DataTable _dtMpTable)
        {
            _dtTable.Columns.Add("mp_price", typeof(double));
            _dtTable.Columns.Add("mp_price_type", typeof(int));
            _dtTable.Columns.Add("mp_seq", typeof(int));
            for (int i = 0; i < _dtTable.Rows.Count; i++)
            {
                string pcode = _dtTable.Rows[i]["code"].ToString();
                DataRow[] drs = _dtMpTable.Select("pcode = " + pcode);
                if (drs.Length > 0)
                {
                    _dtTable.Rows[i]["mp_price"] = drs[0]["price"];
                    _dtTable.Rows[i]["mp_price_type"] = drs[0]["price_type"];
                    _dtTable.Rows[i]["mp_seq"] = drs[0]["seq"];
                }
            }
        }

		private void GridView_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Delete clears the focused date or price cell to null without opening the editor.
			if (e.Key == Key.Delete)
			{
				if (this.dataGrid1.CurrentColumn.FieldName.Equals("start_date") || this.dataGrid1.CurrentColumn.FieldName.Equals("end_date"))
				{
					this.dataGrid1.SetCellValue(this.dataGrid1.View.FocusedRowHandle, this.dataGrid1.CurrentColumn.FieldName, null);
				}
				else if (this.dataGrid1.CurrentColumn.FieldName.Equals("price"))
				{
					this.dataGrid1.SetCellValue(this.dataGrid1.View.FocusedRowHandle, this.dataGrid1.CurrentColumn.FieldName, null);
				}
			}

			if (e.Key == Key.Return)
			{
				// Enter is handled only in the name column.
				if (!new string[1] { "name" }.Contains(this.dataGrid1.CurrentColumn.FieldName)) return;

				string FocusedValue = string.Empty;
				string EidtValue = string.Empty;

				if (dataGrid1.GetFocusedValue() != null)
				{
                    FocusedValue = dataGrid1.GetFocusedValue().ToString();
				}

				if (this.dataGrid1.View.ActiveEditor != null && this.dataGrid1.View.ActiveEditor.EditValue != null)
				{
					EidtValue = this.dataGrid1.View.ActiveEditor.EditValue.ToString();
				}
				// When both the stored and the edited name are empty, the editor value is set to 1
				// and then back to empty, so the editor's value changes even though it ends empty.
				if (FocusedValue == string.Empty && EidtValue == string.Empty)
				{
					if (this.dataGrid1.View.ActiveEditor != null)
					{
						this.dataGrid1.View.ActiveEditor.EditValue = 1;
						this.dataGrid1.View.ActiveEditor.EditValue = string.Empty;
					}
				}
			}
		}

		/// <summary>
		/// Resolves the focused row through its list index, because m_dtTable is indexed by source
		/// position while the grid works in row handles.
		/// </summary>
		private void name_Validate(object sender, GridCellValidationEventArgs e)
		{
			DataRow dtRow = m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(this.dataGrid1.View.FocusedRowHandle)];
            DataRow dtFindRow = null;

            // 코파스 호출여부 추가
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
            {
                // The find window opens with the typed text, limited to the selected office;
                // whichever of the three windows is used, ProductTable.ShowFindWindow returns the
                // chosen row or null.
                ProductDalvazoFindWindow.Params param = new ProductDalvazoFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                param.Ocode = int.Parse(this.cmbOfficeCategory.SelectedValue.ToString());

                dtFindRow = ProductTable.ShowFindWindow(new ProductTable.DataFind(), param, Window.GetWindow(this));
            }
            else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
            {
                ProductFindWindow.Params param = new ProductFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                param.Ocode = int.Parse(this.cmbOfficeCategory.SelectedValue.ToString());

                dtFindRow = ProductTable.ShowFindWindow(new ProductTable.DataFind(), param, Window.GetWindow(this));
            }
            else // 약식 
            {
                ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
                param.Ocode = int.Parse(this.cmbOfficeCategory.SelectedValue.ToString());

                dtFindRow = ProductTable.ShowFindWindow(new ProductTable.DataFind(), param, Window.GetWindow(this));
            }
			if (dtFindRow != null)
			{
				// A product already in the grid is refused: a message is shown, the editor closes,
				// and with Enter pressed the focus stays on the cell.
				if (!Check_ProductCode(dtFindRow["code"].ToString()))
				{
                    MessageBox.Show(Properties.Resources.Str05374, Properties.Resources.Str01055);
					this.dataGrid1.View.HideEditor();
                    if(dataGrid1.IsEnterKeyPressed)
                        dataGrid1.StayCurrentCell(e);
				}
				else
				{
                    // When the blank entry row receives a product, a new blank row is added first
                    // so the grid always ends with one.
                    if (dtRow["code"].ToString() == "" || dtRow["code"].ToString() == string.Empty)
					{
						AddEmptyRow();
					}

					// Writes the name through the editor as well as the row, so the editor does
					// not put back the typed text when it closes.
					this.dataGrid1.View.ActiveEditor.EditValue = dtFindRow["name"];
                    dtRow["norm"] = dtFindRow["norm"];
                    dtRow["buyprice"] = dtFindRow["buyprice"];
                    dtRow["saleprice"] = dtFindRow["saleprice"];
                    dtRow["code"] = dtFindRow["code"];
                    dtRow["name"] = dtFindRow["name"];
                    dtRow["ocode"] = dtFindRow["ocode"];
                    dtRow["code1"] = dtFindRow["code1"];
                    dtRow["code2"] = dtFindRow["code2"];
                    dtRow["pce_bcode1"] = dtFindRow["pce_bcode1"];

                    if (dtRow["nidx"].ToString() != "" ||dtRow["nidx"].ToString() != string.Empty)
					{
                        // AssignData always returns true, so this return never stops the update.
                        if (!AssignData(dtRow)) return;

                        // Updating an already saved row writes the copied product values together
                        // with the special price; on success savecheck is set to nidx.
                        if (!m_dbObject.UpdateRow(dtRow))
                        {
                            FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this);
                            this.dataGrid1.Focus();
                            return;
                        }
                        else
                        {
							dtRow["savecheck"] = dtRow["nidx"];
                        }
					}
					else
					{
                       
                       // An unsaved row picks up any special price already stored for this product
                       // and customer.
                       Search_SpecialPrice(dtRow);
                        
					}
				}
			}
			else
			{
				this.dataGrid1.View.HideEditor();
                if (dataGrid1.IsEnterKeyPressed)
                    dataGrid1.StayCurrentCell(e);
			}
		}

		/// <summary>
		/// Reads the first special_price row for the row's product, customer and mode; int.Parse
		/// here needs both codes to be numeric.
		/// </summary>
		private void Search_SpecialPrice(DataRow dtRow)
		{
            string sql = " select nidx, price, start_date, end_date from special_price ";
            sql += " where pcode = " + int.Parse(dtRow["code"].ToString());
            sql += " and ccode = " + int.Parse(dtRow["custcode"].ToString());
            sql += " and biztype = " + (int)m_BizMode;
            DataTable dt = GVar.Db.GetDataTable(sql);

			// No stored price leaves the row unsaved, so the next price edit inserts a new row.
			if (dt.Rows.Count == 0)
			{
                return;
			}

            DataRow NewRow = dt.Rows[0];
            dtRow["start_date"] = NewRow["start_date"];
            dtRow["end_date"] = NewRow["end_date"];
            dtRow["price"] = NewRow["price"];
            dtRow["nidx"] = NewRow["nidx"];
            dtRow["savecheck"] = NewRow["nidx"];
		}

		/// <summary>
		/// Returns false when the code is already in m_dtTable; the blank row's null code compares
		/// as an empty string.
		/// </summary>
		private bool Check_ProductCode(string _code)
		{
			for (int i = 0; i < m_dtTable.Rows.Count; i++)
			{
				if (m_dtTable.Rows[i]["code"].ToString() == _code)
				{
					return false;
				}
			}
			return true;
		}

		private void Grid_CellValueChanged(object sender, CellValueChangedEventArgs e)
		{
            // Set by buyprice_Validate when the edit is refused, so no save runs for that change.
            if (dataGrid1.isCellValueChangedNotEvent)
                return;

			DataRow dtViewRow = m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(e.RowHandle)];
			DataRowView dtRow = this.dataGrid1.GetRow(e.RowHandle) as DataRowView;
			bool check = false;

            if (e.OldValue == e.Value)
            {
                return;
            }

			// With chkLock checked every change needs confirming; answering No writes the old
			// value back into the column named like the grid column.
			if (chkLock.IsChecked == true)
			{
                // Under AddonRenmero the percentages are recomputed and the row accepted before
                // the question, so the grid shows current margins while it is asked.
                if (GVar.ConfigDB.AddonRenmero)
                {
                    DispRealPercentage(e.RowHandle);
                    dtRow.Row.AcceptChanges();
                }

				if (
				MessageBox.Show(
					Properties.Resources.Str05258 + "\n" +
					Properties.Resources.Str05259 + e.OldValue.ToString()
					, Properties.Resources.Str01055, MessageBoxButton.YesNo, MessageBoxImage.Question)
				== MessageBoxResult.No)
				{
					dtRow.Row[e.Column.Name] = e.OldValue;
                    if (GVar.ConfigDB.AddonRenmero)
                    {
                        DispRealPercentage(e.RowHandle);
                    }
					return;
				}
			}
            // Product columns are saved to the product through UpdateRow_Product instead of the
            // special price; on failure the old value is put back.
            if (e.Column.Name == "name" || e.Column.Name == "norm" || e.Column.Name == "buyprice" || e.Column.Name == "saleprice")
            {
                if (dtViewRow["code"].ToString() != "" || dtViewRow["code"].ToString() != string.Empty)
                {
                    if (!AssignData(dtViewRow)) return;

                    if (!m_dbObject.UpdateRow_Product(dtViewRow, false))
                    {
                        FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this);
                        dtRow.Row[e.Column.Name] = e.OldValue;
                        return;
                    }
                }
            }
            else
            {
                // A row with an nidx already has a saved special price, so the edit becomes an
                // update or delete; without one it becomes an insert.
                if ((dtViewRow["nidx"].ToString() == "" || dtViewRow["nidx"].ToString() == string.Empty))
                    check = false;
                else
                    check = true;

                if (check == false)
                {
                    // A price or date typed into the blank entry row is cleared, because no
                    // special price can be saved without a product.
                    if (dtViewRow["code"].ToString() == "" || dtViewRow["code"].ToString() == string.Empty)
                    {
                        MessageBox.Show(Properties.Resources.Str05397, Properties.Resources.Str01055);
                        dtViewRow["price"] = System.DBNull.Value;
                        dtViewRow["start_date"] = System.DBNull.Value;
                        dtViewRow["end_date"] = System.DBNull.Value;
                        return;
                    }
                    // Nothing is inserted until a price is present, so a date entered first waits
                    // for the price.
                    if (dtViewRow["price"] == System.DBNull.Value)
                        return;

                    // With chkChangeStartDate checked, a new price's start date is stamped with
                    // the current time as "yyyy-MM-dd HH:mm:ss".
                    if (chkChangeStartDate.IsChecked == true)
                    {
                        dtViewRow["start_date"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    }

                    dtViewRow["data_creator"] = GVar.LoginUser.UserCode;

                    if (!AssignData(dtViewRow)) return;

                    // After InsertRow, nidx is copied into savecheck, marking the row as saved for
                    // later edits and deletes.
                    if (!m_dbObject.InsertRow(dtViewRow))
                    {
                        FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this);
                        return;
                    }
                    else
                    {
                        dtViewRow["savecheck"] = dtViewRow["nidx"];
                    }
                }
                else
                {
                    if (dtViewRow["code"].ToString() == "" || dtViewRow["code"].ToString() == string.Empty)
                    {
                        MessageBox.Show(Properties.Resources.Str05397, Properties.Resources.Str01055);
                        dtViewRow["price"] = System.DBNull.Value;
                        return;
                    }

                    // Changing the price of a saved row always restamps its start date with the
                    // current time.
                    if (e.Column.FieldName == "price")
                    {
                        dtViewRow["start_date"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    }

                    if (!AssignData(dtViewRow)) return;

                    // Emptying the price deletes the stored row by nidx and resets the grid row to
                    // the unsaved state: null nidx, price, percentages and dates, and savecheck
                    // "False".
                    if (dtViewRow["price"] == System.DBNull.Value || dtViewRow["price"].ToString() == string.Empty)
                    {
                        string NIdx = dtViewRow["nidx"].ToString();
                        if (!m_dbObject.DeleteRow(NIdx))
                        {
                            FloatMsg.Show(Properties.Resources.MSG_DEL_FAIL, this);
                            dtRow.Row[e.Column.Name] = e.OldValue;
                            return;
                        }
                        else
                        {
                            dtViewRow["nidx"] = System.DBNull.Value;
                            dtViewRow["price"] = System.DBNull.Value;
                            dtViewRow["spPercentage"] = System.DBNull.Value;
                            dtViewRow["mpPercentage"] = System.DBNull.Value;
                            dtViewRow["start_date"] = System.DBNull.Value;
                            dtViewRow["end_date"] = System.DBNull.Value;
                            dtViewRow["savecheck"] = "False";
                        }
                    }
                    else
                    {
                        // Any other edit of a saved row updates it in place; on failure the old
                        // value is put back.
                        if (!m_dbObject.UpdateRow(dtViewRow))
                        {
                            FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this);
                            dtRow.Row[e.Column.Name] = e.OldValue;
                            return;
                        }
                    }
                }
            }
            // Recomputes both margins for the edited row, whichever branch saved it.
            DispRealPercentage(e.RowHandle);
			this.dataGrid1.View.Focus();
		}

        /// <summary>
        /// Copies the grid row's values into the column names the table object writes: code becomes
        /// pcode, custcode becomes ccode, and biztype and data_updater come from the mode and the
        /// login user.
        /// </summary>
        private bool AssignData(DataRow dtRow)
		{
            TableBase.ChangedAssign(dtRow, "nidx", dtRow["nidx"]);
            TableBase.ChangedAssign(dtRow, "pcode", dtRow["code"]);
            TableBase.ChangedAssign(dtRow, "ccode", dtRow["custcode"]);
			TableBase.ChangedAssign(dtRow, "ocode", dtRow["ocode"]);
            TableBase.ChangedAssign(dtRow, "biztype", (int)m_BizMode);
            TableBase.ChangedAssign(dtRow, "norm", dtRow["norm"]);

            // An empty buy or sale price is stored as 0 instead of null.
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
		
			TableBase.ChangedAssign(dtRow, "price", dtRow["price"]);
			TableBase.ChangedAssign(dtRow, "start_date", dtRow["start_date"]);
			TableBase.ChangedAssign(dtRow, "end_date", dtRow["end_date"]);
            TableBase.ChangedAssign(dtRow, "data_updater", GVar.LoginUser.UserCode);

            // Always returns true, so callers' failure branches never run from here.
            return true;
		}

		private void btnDel_Click(object sender, RoutedEventArgs e)
		{
            // Deleting needs the delete right; without it the click does nothing and shows no
            // message.
            if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.DEL, false)) return;

            // Under AddonHanForYu, users not at office code 1 get a message and the whole screen
            // closes.
            if (GVar.ConfigDB.AddonHanForYu && GVar.LoginUser.OfficeCode != 1)
            {
                MessageBox.Show( "해당기능은 본사에서만 가능합니다.","확인");
                Close();
                return;
            }
			if (this.dataGrid1.SelectedItems.Count == 0)
			{
                MessageBox.Show(Properties.Resources.Str05398, Properties.Resources.Str01055);
				return;
			}
			// The wait cursor covers the whole delete; DataDelete also returns the cursor to the
			// arrow when one delete fails.
			this.Cursor = Cursors.Wait;

			DataDelete();

			this.dataGrid1.View.Focus();
			this.Cursor = Cursors.Arrow;
		}

		/// <summary>
		/// First counts the selected rows to set the progress maximum, then asks once for
		/// confirmation and deletes row by row through m_dbObject.
		/// </summary>
		private void DataDelete()
		{
			bool succ = true;
            bool check = false;
			string DelRows = string.Empty;
            double itemCount = 0;
            MjWpfForms.ProgressDialog ProgressView;
            
			foreach (DataRowView drow in this.dataGrid1.SelectedItems)
			{
                if (drow.Row["nidx"].ToString() != string.Empty || drow.Row["nidx"].ToString() != "")
                {
                    itemCount++;
                    check = true;
                }
			}

            if (check == false)
            {
                FloatMsg.Show(Properties.Resources.Str05400, this);
                return;
            }

            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str05425) == MessageBoxResult.No)
                return;

            ProgressView = new MjWpfForms.ProgressDialog();
            ProgressView.Show(Owner, Properties.Resources.Str05424, itemCount);

			// Each row is deleted by its nidx; the first failure closes the progress dialog and
			// stops the loop, so rows after it stay in place.
			foreach (DataRowView drow in this.dataGrid1.SelectedItems)
			{
                if (drow.Row["nidx"].ToString() != string.Empty || drow.Row["nidx"].ToString() != "")
                {
				    DelRows = drow.Row["nidx"].ToString();
                    ProgressView.Increase();
                    if (!m_dbObject.DeleteRow(DelRows))
				    {
					    this.Cursor = Cursors.Arrow;
                        ProgressView.Close();
					    succ = false;
					    break;
				    }
                    else
                    {
                        // Deleted rows return to the unsaved state, the same as emptying a price
                        // in Grid_CellValueChanged.
                        drow.Row["nidx"] = System.DBNull.Value;
                        drow.Row["price"] = System.DBNull.Value;
                        drow.Row["spPercentage"] = System.DBNull.Value;
                        drow.Row["mpPercentage"] = System.DBNull.Value;
                        drow.Row["start_date"] = System.DBNull.Value;
                        drow.Row["end_date"] = System.DBNull.Value;
                        drow.Row["savecheck"] = "False";
                    }
                }
			}
            ProgressView.Close();
            if (succ)
			{
				FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
			}
			else
			{
				MessageBox.Show(Properties.Resources.Str05428, Properties.Resources.Str01055);
			}
		}

        /// <summary>
        /// Margin is (price − buy) ÷ price × 100: buy 800 and sale 1000 give pPercentage 20, and a
        /// special price of 900 gives spPercentage (900−800)/900×100 ≈ 11.11.
        /// </summary>
        private void DispRealPercentage(int _Row)
        {
            DataRow dtRow = m_dtTable.Rows[this.dataGrid1.GetListIndexByRowHandle(_Row)];
            double dBuyPrice = 0;
            double dSalePrice = 0;

            if (dtRow["buyprice"].ToString() != "" || dtRow["buyprice"].ToString() != string.Empty)
            {
                dBuyPrice = double.Parse(dtRow["buyprice"].ToString());
            }

            if (dtRow["saleprice"].ToString() != "" || dtRow["saleprice"].ToString() != string.Empty)
            {
                dSalePrice = double.Parse(dtRow["saleprice"].ToString());
            }

            double sprice = GMod.ConvertToDouble(dtRow["price"].ToString());
            double? dRealPercentage = ((dSalePrice - dBuyPrice) / dSalePrice) * 100;
            double? dRealPrice = ((sprice - dBuyPrice) / sprice) * 100;

            // 마진율 체크 및 반영
            if (!double.IsNaN(dRealPercentage.GetValueOrDefault()) && !double.IsInfinity(dRealPercentage.GetValueOrDefault()))
            {
                dtRow["pPercentage"] = dRealPercentage;
            }
            else
            {
                dtRow["pPercentage"] = System.DBNull.Value;
            }

            if (!double.IsNaN(dRealPrice.GetValueOrDefault()) && !double.IsInfinity(dRealPrice.GetValueOrDefault()))
            {
                dtRow["spPercentage"] = dRealPrice;
            }
            else
            {
                dtRow["spPercentage"] = System.DBNull.Value;
            }            
        }

		/// <summary>
		/// On OK the category combo is set to the chosen sub-category and the query runs again.
		/// </summary>
		private void btnProduct_Click(object sender, RoutedEventArgs e)
		{
            ProductCategoryPopUpWindow win = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
			win.Owner = this.Owner;
			bool? result = win.ShowDialog();

			if (result.HasValue && result == true)
			{
				this.cmbProduct.SelectedValue = win.Code2_Sub_Result;
				this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
			}
		}

        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            DataTable copyDataTable = null;
            // Copying needs input rights, the same office check as deleting, a selected customer
            // and at least one saved row in the grid.
            if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.INPUT, false)) return;

            if (GVar.ConfigDB.AddonHanForYu && GVar.LoginUser.OfficeCode != 1)
            {
                MessageBox.Show("해당기능은 본사에서만 가능합니다.", "확인");
                Close();
                return;
            }
            if (this.fbCustomers.Code == null || this.fbCustomers.Code == "")
            {
				MsgBox.ShowInformation(Properties.Resources.Str05427);
                return;
            }
            bool flag = false;
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
		    {
                if (m_dtTable.Rows[i]["nidx"].ToString() != null && m_dtTable.Rows[i]["nidx"].ToString() != "")
                {
                    flag = true;
                    break;
                }
		    }
            if (!flag)
            {
                MsgBox.ShowInformation(Properties.Resources.Str05426);
                return;
            }
            // Pending edits are committed and accepted before the table is copied, so the copy
            // holds the values shown on screen.
            this.dataGrid1.View.CommitEditing();
            m_dtTable.AcceptChanges();
            copyDataTable = m_dtTable.Copy();
			// With some but not all rows selected, only the selected saved rows are copied; with
			// none or all selected, the whole table is passed on.
			if (dataGrid1.SelectedItems.Count != 0 && dataGrid1.SelectedItems.Count != m_dtTable.Rows.Count)
			{
                WaitDialog waitDialog = new MjWpfForms.WaitDialog(this.Owner, Properties.Resources.Str05403);
                copyDataTable.Clear();
				foreach (DataRowView drv in dataGrid1.SelectedItems)
				{
                    if (drv.Row["nidx"].ToString() != "")
                    {
                        DataRow OldRow = drv.Row;
                        DataRow NewRow = copyDataTable.NewRow();

                        for (int j = 0; j < m_dtTable.Columns.Count; j++)
                        {
                            NewRow[j] = OldRow[j];
                        }
                        copyDataTable.Rows.Add(NewRow);
                    }
				}
                if (waitDialog != null)
                {
                    waitDialog.Close();
                    waitDialog = null;
                }
                if (copyDataTable.Rows.Count == 0)
                {
                    MessageBox.Show(Properties.Resources.Str05429, Properties.Resources.Str01055);
                    return;
                }  
                // The last row of m_dtTable, the blank entry row, is appended so the partial copy
                // ends the same way as a full copy.
                DataRow FirstRow = copyDataTable.NewRow();
                for (int i = 0; i < m_dtTable.Columns.Count; i++)
                {
                    FirstRow[i] = m_dtTable.Rows[m_dtTable.Rows.Count - 1][i];
                }
                copyDataTable.Rows.Add(FirstRow);
                copyDataTable.AcceptChanges();
			}


            string CustName = this.fbCustomers.Text;
            int CustCode = int.Parse(this.fbCustomers.Code.ToString());
			int OfficeCode = int.Parse(this.cmbOfficeCategory.SelectedValue.ToString());
            // The copy window gets the mode, the rows, and the source customer and office.
            SpecialpriceCopyWindow win = new SpecialpriceCopyWindow(m_BizMode, copyDataTable,CustName, CustCode,OfficeCode);
            win.Owner = this.Owner;
            win.ShowDialog();
        }

        /// <summary>
        /// Adds mpPrice to each row from the multi price and a base price; the base column (buy,
        /// sale or base price) comes from the configured base type for this mode.
        /// </summary>
        private void setMultiPrice(DataTable Table)
        {
            Table.Columns.Add("mpPrice", typeof(double));
            for (int i = 0; i < Table.Rows.Count; i++)
            {
                double mpPrice = Double.NaN;
                double mp_price = 0;
                int mp_price_type = -1;
                double base_price = 0;
                if (m_BizMode == BizMode.BUY)
                {
                    switch (GVar.ConfigDB.BuyMultiPriceBaseType)
                    {
                        case MultiPriceBaseType.BuyPrice:
                            if (Table.Rows[i]["buyprice"].ToString() != string.Empty || Table.Rows[i]["buyprice"].ToString() != "")
                            {
                                base_price = double.Parse(Table.Rows[i]["buyprice"].ToString());
                            }
                            break;
                        case MultiPriceBaseType.SalePrice:
                            if (Table.Rows[i]["saleprice"].ToString() != string.Empty || Table.Rows[i]["saleprice"].ToString() != "")
                            {
                                base_price = double.Parse(Table.Rows[i]["saleprice"].ToString());
                            }
                            break;
                        case MultiPriceBaseType.BasePrice:
                            if (Table.Rows[i]["baseprice"].ToString() != string.Empty || Table.Rows[i]["baseprice"].ToString() != "")
                            {
                                base_price = double.Parse(Table.Rows[i]["baseprice"].ToString());
                            }
                            break;
                    }
                }
                else
                {
                    switch (GVar.ConfigDB.SaleMultiPriceBaseType)
                    {
                        case MultiPriceBaseType.BuyPrice:
                            if (Table.Rows[i]["buyprice"].ToString() != string.Empty || Table.Rows[i]["buyprice"].ToString() != "")
                            {
                                base_price = double.Parse(Table.Rows[i]["buyprice"].ToString());
                            }
                            break;
                        case MultiPriceBaseType.SalePrice:
                            if (Table.Rows[i]["saleprice"].ToString() != string.Empty || Table.Rows[i]["saleprice"].ToString() != "")
                            {
                                base_price = double.Parse(Table.Rows[i]["saleprice"].ToString());
                            }
                            break;
                        case MultiPriceBaseType.BasePrice:
                            if (Table.Rows[i]["baseprice"].ToString() != string.Empty || Table.Rows[i]["baseprice"].ToString() != "")
                            {
                                base_price = double.Parse(Table.Rows[i]["baseprice"].ToString());
                            }
                            break;
                    }
                }
                if (Table.Rows[i]["mp_price"].ToString() != string.Empty || Table.Rows[i]["mp_price"].ToString() != "")
                {
                    mp_price = double.Parse(Table.Rows[i]["mp_price"].ToString());
                }
                if (Table.Rows[i]["mp_price_type"].ToString() != string.Empty || Table.Rows[i]["mp_price_type"].ToString() != "")
                {
                    mp_price_type = int.Parse(Table.Rows[i]["mp_price_type"].ToString());
                }
                // Price uses mp_price as is; DifferentialAmount adds it to the base (1000 + (−50)
                // = 950); RatePrice takes a percentage of the base, rounded away from zero to
                // OptPriceDecNum decimals (1000 × 95/100 = 950).
                switch (mp_price_type)
                {
                    case (int)MultpriceTable.AmountType.Price:
                        mpPrice = mp_price;
                        break;
                    case (int)MultpriceTable.AmountType.DifferentialAmount:
                        mpPrice = base_price + mp_price;
                        break;
                    case (int)MultpriceTable.AmountType.RatePrice:
                        mpPrice = Math.Round(base_price * (mp_price / 100), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
                        break;
                }
                // A price type matched by none of the cases leaves mpPrice as NaN, which is stored
                // as DBNull.
                if (!double.IsNaN(mpPrice) && !double.IsInfinity(mpPrice))
                {
                    Table.Rows[i]["mpPrice"] = mpPrice;
                }
                else
                {
                    Table.Rows[i]["mpPrice"] = DBNull.Value;
                }
            }
        }

        /// <summary>
        /// The multi-price band's header takes the name of the first non-zero mp_seq;
        /// DataTable.Select leaves out rows whose mp_seq is null.
        /// </summary>
        private void setMulitiPriceColumnName(DataTable Table)
        {
            int mp_seq = 0;
            DataRow[] drs = Table.Select("mp_seq <> 0");
            if (drs.Length > 0)
            {
                mp_seq = int.Parse(drs[0]["mp_seq"].ToString());
            }
            if (Table.Rows.Count > 0 && mp_seq != 0)
            {
                this.Band_9.Header = MultpriceTable.GetMultiPriceName(m_BizMode, mp_seq);
            }
            else
            {
                // With no rows or no multi price, the header falls back to a fixed resource text.
                this.Band_9.Header = Properties.Resources.Str00944;
            }
        }

        /// <summary>
        /// Adds the three margin columns and custcode; every margin is (price − buy) ÷ price × 100
        /// for the sale, special and multi price, for example mpPrice 950 over buy 800 giving about
        /// 15.79.
        /// </summary>
        private void setPercentage(DataTable Table)
        {
            Table.Columns.Add("pPercentage", typeof(double));
            Table.Columns.Add("spPercentage", typeof(double));
            Table.Columns.Add("mpPercentage", typeof(double));
            Table.Columns.Add("custcode", typeof(int));
            for (int i = 0; i < Table.Rows.Count; i++)
            {
                double b2 = 0;
                double s2 = 0;
                double mp = 0;

                if (Table.Rows[i]["buyprice"].ToString() != string.Empty || Table.Rows[i]["buyprice"].ToString() != "")
                {
                    b2 = double.Parse(Table.Rows[i]["buyprice"].ToString());
                }

                if (Table.Rows[i]["saleprice"].ToString() != string.Empty || Table.Rows[i]["saleprice"].ToString() != "")
                {
                    s2 = double.Parse(Table.Rows[i]["saleprice"].ToString());
                }

                if (Table.Rows[i]["mpPrice"].ToString() != string.Empty || Table.Rows[i]["mpPrice"].ToString() != "")
                {
                    mp = double.Parse(Table.Rows[i]["mpPrice"].ToString());
                }

                double sp = GMod.ConvertToDouble(Table.Rows[i]["price"].ToString());
                double? Percentage = ((s2 - b2) / s2) * 100;
                double? TotalPercentage = ((sp - b2) / sp) * 100;
                double? MpPercentage = ((mp - b2) / mp) * 100;
                // 마진율 체크 및 반영
                if (!double.IsNaN(Percentage.GetValueOrDefault()) && !double.IsInfinity(Percentage.GetValueOrDefault()))
                {
                    Table.Rows[i]["pPercentage"] = Percentage;
                }
                else
                {
                    Table.Rows[i]["pPercentage"] = System.DBNull.Value;
                }

                if (!double.IsNaN(TotalPercentage.GetValueOrDefault()) && !double.IsInfinity(TotalPercentage.GetValueOrDefault()))
                {
                    Table.Rows[i]["spPercentage"] = TotalPercentage;
                }
                else
                {
                    Table.Rows[i]["spPercentage"] = System.DBNull.Value;
                }

                if (!double.IsNaN(MpPercentage.GetValueOrDefault()) && !double.IsInfinity(MpPercentage.GetValueOrDefault()))
                {
                    Table.Rows[i]["mpPercentage"] = MpPercentage;
                }
                else
                {
                    Table.Rows[i]["mpPercentage"] = System.DBNull.Value;
                }
                // Every row gets the selected customer code; AssignData and Search_SpecialPrice
                // read the customer from this column.
                Table.Rows[i]["custcode"] = fbCustomers.Code;
            }
        }
		private void chkLock_Click(object sender, RoutedEventArgs e)
		{
            m_cfgForm.SetValue("chkLock" + m_BizMode.ToString(), chkLock.IsChecked.ToString());
		}
        /// <summary>
        /// Saves the state for this mode and runs the query again at once, because the box changes
        /// the WHERE clause.
        /// </summary>
        private void chkPrice_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkPrice" + m_BizMode.ToString(), chkPrice.IsChecked.ToString());
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }
        /// <summary>
        /// A found buy customer requeries only when a main customer is set; a failed search just
        /// empties the grid.
        /// </summary>
        private void fbCustomersBuy_AfterFind(object sender, bool succ)
		{
            if (succ)
            {
                if (fbCustomers.Code != "")
                {
                    ControlsUtil.PerformClick(this.btnQuery);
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

		private void fbCustomers_AfterFind(object sender, bool succ)
		{
            if (succ)
            {
                ControlsUtil.PerformClick(this.btnQuery);
            }
            else
            {
                if (m_dtTable != null)
            {
                m_dtTable.Clear();
            }
            }
		}

		private void searchManageBox_Query(object sender, EventArgs e)
		{
			this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
		}

		/// <summary>
		/// Changing office clears the customer and rebinds the finder to the new office, and
		/// empties the grid.
		/// </summary>
		private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0) return;

            fbCustomers.SetTextCode("", "");
			CustomersFindWindow.Params param = new CustomersFindWindow.Params("");
			param.Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());
            param.BizMode = m_BizMode;
            fbCustomers.Parms = param;
            if (m_dtTable != null)
            {
                m_dtTable.Clear();
            }
		}

        private void cmbProduct_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // A null selection stores the value under the key without a mode suffix, defaulting to
            // "-1".
            if (this.cmbProduct.SelectedValue != null)
                m_cfgForm.SetValue("cmbProduct" + m_BizMode.ToString(),this.cmbProduct.SelectedValue.ToString());
            else
                m_cfgForm.SetValue("cmbProduct" + m_BizMode.ToString(), m_cfgForm.GetValue("cmbProduct","-1"));

            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));

        }

        /// <summary>
        /// Keeps the last source row, the blank entry row, at the bottom in either sort direction:
        /// as the first operand it sorts after in ascending order, and the reversed result keeps it
        /// last in descending order.
        /// </summary>
        private void dataGrid1_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            int lastRowHandle = m_dtTable.Rows.Count - 1;
            e.Handled = true;

            if (e.ListSourceRowIndex1 == lastRowHandle)
            {
                e.Result = e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? 1 : -1;
            }
            else if (e.ListSourceRowIndex2 == lastRowHandle)
            {
                e.Result = e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? -1 : 1;
            }
            else
            {
                // All other pairs are left to the grid's default comparison.
                e.Handled = false;
            }
        }


        private void btnBatchCopy_Click(object sender, RoutedEventArgs e)
        {
            // Opening the batch window needs input rights and the same office check as copy and
            // delete, and passes the mode and the selected office.
            if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.INPUT, false)) return;

            if (GVar.ConfigDB.AddonHanForYu && GVar.LoginUser.OfficeCode != 1)
            {
                MessageBox.Show("해당기능은 본사에서만 가능합니다.", "확인");
                Close();
                return;
            }
			SpecialpriceBatchWindow win = new SpecialpriceBatchWindow();
            win.Owner = this.Owner;

            win.m_BizType = m_BizMode;
            win.m_OfficeCode = int.Parse(this.cmbOfficeCategory.SelectedValue.ToString());

			win.ShowDialog();
        }

        /// <summary>
        /// Both expander events save the same key, so the stored value always matches the current
        /// state.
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
        /// Only during Enter navigation: each MoveNextCell changes the current column again and
        /// runs this handler once more, until an editable column is reached.
        /// </summary>
        private void dataGrid1_CurrentColumnChanged(object sender, CurrentColumnChangedEventArgs e)
        {
            if (!IsInitialized)
                return;

            if (!Keyboard.IsKeyDown(Key.Return) && !dataGrid1.IsEnterKeyPressed)
                return;

            if (!IsTabStopColumn(e.NewColumn.FieldName))
                dataview.MoveNextCell();
        }
        /// <summary>
        /// A column that does not exist, or whose AllowEditing is False, is not a stop; Default and
        /// True both count as stops.
        /// </summary>
        private bool IsTabStopColumn(string _fieldName)
        {
            bool isTabStop = true;

            if (dataGrid1.Columns[_fieldName] == null)
                return false;
            if ((DevExpress.Utils.DefaultBoolean)dataGrid1.Columns[_fieldName].GetValue(GridColumn.AllowEditingProperty) == DevExpress.Utils.DefaultBoolean.False)
                isTabStop = false;

            return isTabStop;
        }

        private void WelrarioModeChange()
        {
            // Without the bWelrarioAgencyYn license flag nothing changes; with it, norm, buy price
            // and sale price become read-only and take the code1 column's style.
            if (GVar.License.bWelrarioAgencyYn == false) return;
            this.norm.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
            this.buyprice.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
            this.saleprice.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
            this.dataGrid1.Columns["norm"].CellStyle = this.dataGrid1.Columns["code1"].CellStyle;
            this.dataGrid1.Columns["buyprice"].CellStyle = this.dataGrid1.Columns["code1"].CellStyle;
            this.dataGrid1.Columns["saleprice"].CellStyle = this.dataGrid1.Columns["code1"].CellStyle;
        }

        /// <summary>
        /// 변경사항에대한 시간 주석 체크박스
        /// </summary>
        private void chkChangeStartDate_Click(object sender, RoutedEventArgs e)
        {
            // The saved state is also what Grid_CellValueChanged reads through the check box when
            // it inserts a price.
            m_cfgForm.SetValue("chkChangeStartDate" + m_BizMode.ToString(), chkChangeStartDate.IsChecked.ToString());
        }

        // 그리드에서 단가 수정 권한 확인 20131105
        private void buyprice_Validate(object sender, GridCellValidationEventArgs e)
        {
            // Without the right to edit buy prices, the editor is closed and the suppression flag
            // is set, so Grid_CellValueChanged does not save the change.
            if (!GVar.Auth.IsEditBuyPrice)
            {
                MessageBox.Show("매입가 수정권한이 없습니다.");
                dataGrid1.isCellValueChangedNotEvent = true;
                this.dataGrid1.View.HideEditor();
            }
        }

        private void btnEditLog_Click(object sender, RoutedEventArgs e)
        {
            // Opens the edit log report for this mode as an MDI child, named per mode.
            SpecialPriceEditLogReportUC ucReport = new SpecialPriceEditLogReportUC(m_BizMode);
            ucReport.Name = "SpecialPriceEditLog_" + m_BizMode.ToString();
            ((MainWindow)Application.Current.MainWindow).MdiChildShow(ucReport, false);
        }

    }
}
