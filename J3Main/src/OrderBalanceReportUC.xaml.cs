/*
 * Builds an order-balance report that lists open purchase-order and sales-order quantities per
 * product, then adds current stock and projected balances on each product's subtotal row. The
 * constructor loads the form and grid settings, and the Loaded handler fills the filter combos and
 * restores saved options. RefreshSheet is the central query path, reached from the query button,
 * F5, the search box, combo changes, external parameters or SetInitParams. RefreshSheet builds one
 * detail query and two per-product summary queries from the same joins and from GetWhereSQL. It
 * then fills cur_qty, BL_1, BL_2, BL_3 and safe_qty row by row on the subtotal rows. A left
 * double-click on a non-zero order quantity opens the matching order screen for that row's
 * customer.
 */
namespace J3Main {
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using DevExpress.Xpf.Docking.Base;
	using DevExpress.Xpf.Grid;
	using MjWpfForms;
	using J3Main.Modules;
	using J3Main.DbObject;

	/// <summary>
	/// 주문밸런스현황
	/// </summary>
	[System.ComponentModel.DesignTimeVisible(false)]
	public partial class OrderBalanceReportUC:MdiChildCommon {

		/// <summary>
		/// Result of the last detail query; RefreshSheet binds it to the grid and then writes the
		/// computed stock and balance values into its subtotal rows in place.
		/// </summary>
		private DataTable m_dtTable = null; 
		/// <summary>
		/// Per-user settings for this form, keyed by the class name; it stores the checkbox states,
		/// the date-type choice and the product group choices between sessions.
		/// </summary>
		private MjLib.IConfigManager m_cfgForm = null;
		/// <summary>
		/// Grid layout settings looked up through the form config's ID, so m_cfgForm must be loaded
		/// before this one.
		/// </summary>
		private MjLib.IConfigManager m_cfgGrid = null;

		/// <summary>
		/// The numeric values double as the type column in the queries: 0 marks purchase-order rows
		/// and 1 marks sales-order rows. GetWhereSQL uses 0 to choose the first date pair and
		/// anything else to choose the second.
		/// </summary>
		private enum BuySaleOrdType {
			/// <summary>
			/// 등록된 납품(매장입고)
			/// </summary>
			ORD_BUY,
			/// <summary>
			/// 등록된 판매(매장출고) 
			/// </summary>
			ORD_SALE,
			/// <summary>
			/// Being last, its value (2) equals the number of order kinds above it.
			/// </summary>
			BuySaleOrdType_COUNT // 제일 하단에 위치시켜 갯수를 파악한다.
		};

		/// <summary>
		/// Values passed in from another screen; when present, ContentRendered prefills the product
		/// and runs the query at once.
		/// </summary>
		public class InitParams {
			public int Ocode { get; set; }
			public int Pcode { get; set; }
			public string PcodeName { get; set; }
		}

		/// <summary>
		/// Stays null when the form is opened normally; a non-null value also stops GetWhereSQL
		/// from adding the office filter when AddonGoldentr is on.
		/// </summary>
		public InitParams ExternalParams { get; set; }

		/// <summary>
		/// OrderBalanceReportUC.
		/// </summary>
		public OrderBalanceReportUC() {
			// UI 초기화
			this.InitializeComponent();

			// DB에서 UI정보 읽어들이기
			this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
			// The grid config is looked up by the form config's ID, so this call has to come after
			// the line above.
			this.m_cfgGrid = GMod.GetUserGridConfig( this.m_cfgForm.GetID() );
		}

		/// <summary>
		/// MdiChildCommon_Loaded.
		/// </summary>
		private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e) {
			// InitControls returns false when LoadedCommon fails, and the form then closes before
			// any query runs.
			if( !this.InitControls() ) {
				// 컨트롤 초기화를 못했으면 폼을 닫아버린다.
				this.Close();
			}
		}

		/// <summary>
		/// MdiChildCommon_Closing.
		/// </summary>
		private void MdiChildCommon_Closing(object sender, ItemCancelEventArgs e) {
			// The common form settings are saved first, then the grid's own column layout.
			this.ClosingCommon(this.m_cfgForm);
			dataGrid1.MjSaveLayout();
        }

		/// <summary>
		/// MdiChildCommon_PreviewKeyDown.
		/// </summary>
		private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e) {
			// Each shortcut only fires with no modifier keys held, so Ctrl+F5 and similar
			// combinations are ignored. It clicks the button, so the button's own checks still
			// run.
			switch(e.Key) {
				case Key.F5:
					if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
						ControlsUtil.PerformClick(this.btnQuery);
					}
					break;

				case Key.F7:
					if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
						ControlsUtil.PerformClick( this.btnPrint );
					}
					break;
				case Key.F8:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
						ControlsUtil.PerformClick(this.btnExcel);
					}
					break;
			}
		}

		/// <summary>
		/// btnPrint_Click.
		/// </summary>
		private void btnPrint_Click(object sender, RoutedEventArgs e) {
			// Printing needs the print permission; without it a notice is shown and nothing is
			// printed.
			if(!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true)) {
				MjLib.MsgBox.ShowInformation(Properties.Resources.Str11068);
				return;
			}

			MjWpfControls.MjDataGridPrintContent dataGridInfo = new MjWpfControls.MjDataGridPrintContent();
			dataGridInfo.Header.Title = this.Title;
			dataGridInfo.Header.LeftText = GVar.LoginUser.OfficeName;
			
			String title = String.Empty;
			// SelectedIndex 0 is the "all" top item, so the category name goes into the header
			// only when a real category is chosen.
			if (cmbProductCategory.SelectedIndex > 0) {
				title = title + Properties.Resources.Str05480 + " " + cmbProductCategory.Text + " )";
			} else {
				title = title + " )";
			}
			dataGridInfo.Header.CenterText = title;
			dataGridInfo.IsLandscape = true;

			dataGrid1.PrintDialog(dataGridInfo);

		}

		/// <summary>
		/// btnExcel_Click.
		/// </summary>
		private void btnExcel_Click(object sender, RoutedEventArgs e) {

			GMod.ExportToExcel( dataGrid1 );
		}

		/// <summary>
        /// btnQuery_Click
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e) {
            // Clearing the grid first means that a failed query, which returns from RefreshSheet
            // before rebinding, leaves the grid empty rather than showing stale rows.
            if (this.dataGrid1.ItemsSource != null) this.dataGrid1.ItemsSource = null;
            this.RefreshSheet();
		}
		
		/// <summary>
        /// 닫기 버튼(btnClose) 클릭
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e) {
			this.Close();
		}

		/// <summary>
		/// 상호 혹은 대표자명 검색창에서 검색 클릭_1
		/// </summary>
		private void searchManageBox_Query( object sender, EventArgs e ) {
			ControlsUtil.PerformClick(this.btnQuery);
		}

		/// <summary>
		/// 컨트롤 초기화.
		/// </summary>
		/// <returns>성공여부</returns>
		private bool InitControls() {

			// LoadedCommon must succeed before any control is filled; a false result makes the
			// Loaded handler close the form.
			if( !this.LoadedCommon(this.m_cfgForm) ) return false;


			// 자점 콤보박스
			{
				// With AddonOfficesDirector the office list leaves out offices whose officestype
				// is 2. Either way the list starts on the user's own office under an "all" item.
				if(GVar.ConfigDB.AddonOfficesDirector == true)
					FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, (int)OfficesTable.OfficeKindType.Offices, "officestype <> 2"),
						FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
				else
					FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, (int)OfficesTable.OfficeKindType.Offices), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
				
				// 일반사원/점주 => 바로 입력가능
				if( !GVar.LoginUser.IsAdmin ) this.cmbOffice.IsEnabled = false;
			}

			// 전체공장재고 or 권한없이 조회???
			if(
				!GVar.LoginUser.IsAdmin && OfficesTable.GetCountAll(GVar.Db, false) > 1 &&
				!GVar.Auth.AllOfficeStockView) {
				// The explanation prompt shows on every open until the user answers Yes, which
				// stores false in the PC settings so it is not shown again.
				if( bool.Parse(GVar.ConfigPC.GetValue("재고조회 권한설명", true.ToString())) ) {
					if(MjLib.MsgBox.ShowYesNo(string.Format(Properties.Resources.Str04904, GVar.LoginUser.UserName), Properties.Resources.Str04901, false) ==
						MessageBoxResult.Yes) {
						GVar.ConfigPC.SetValue("재고조회 권한설명", false.ToString());
					}
				}

				// 일반사원/점주 => 바로 입력가능
				this.cmbOffice.IsEnabled = false;
			}
            
			// 상품 카테고리(대분류) 콤보박스
			FillComboBoxUtil.Fill(this.cmbProductCategory, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL);

			//상품그룹
			FillComboBoxUtil.Fill(this.cmbProductGroup1, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), Properties.Resources.Str02258
				, this.m_cfgForm.GetValue("무거래(매출)거래처현황_상품그룹1", "-1"));

			// Both product group combos restore their last choice from the form settings, and "-1"
			// is used when nothing was stored.
			FillComboBoxUtil.Fill(this.cmbProductGroup2, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), Properties.Resources.Str02259
				, this.m_cfgForm.GetValue("무거래(매출)거래처현황_상품그룹2", "-1"));


			// InitSpread applies the saved grid style before the number formats and column
			// visibility below are set.
			this.InitSpread();

			// The keys match the combo indexes. Index 0 means no date filter, index 1 filters on
			// m.orddate, and index 2 filters on m.deliverydate, because RefreshSheet passes
			// SelectedIndex - 1 as GetWhereSQL's date type.
			List<KeyValuePair<int, string>> items = new List<KeyValuePair<int, string>>();
			items.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05536));
			items.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str00493));
			items.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str00494));
			cmbDateCate.ItemsSource = items;

			cmbDateCate.SelectedIndex = Int32.Parse(this.m_cfgForm.GetValue("주문밸런스현황_일자구분", "0"));

			// Each of the six pickers holds a from/to pair. Pickers bl1 feed the detail query and
			// BL_1, bl2 feed BL_2, and bl3 feed BL_3; within each pair, _1 applies to purchase
			// orders and _2 to sales orders.
			dtpDate_bl1_1.ThisMonthToday();
			dtpDate_bl1_2.ThisMonthToday();
			dtpDate_bl2_1.ThisMonthToday();
			dtpDate_bl2_2.ThisMonthToday();
			dtpDate_bl3_1.ThisMonthToday();
			dtpDate_bl3_2.ThisMonthToday();

			chkShowOnlySubTotal.IsChecked = Boolean.Parse(this.m_cfgForm.GetValue("주문밸런스현황_소계만", false.ToString()));
			chkHideRemarks.IsChecked = Boolean.Parse(this.m_cfgForm.GetValue("주문밸런스현황_비고숨김", false.ToString()));
			chkHideBL1.IsChecked = Boolean.Parse(this.m_cfgForm.GetValue("주문밸런스현황_BL1숨김", false.ToString()));
			chkHideBL2.IsChecked = Boolean.Parse(this.m_cfgForm.GetValue("주문밸런스현황_BL2숨김", false.ToString()));


			// These formats run after InitSpread's, so the quantity and balance columns share the
			// configured number of quantity decimals.
			dataGrid1.SetColumnTypeNumber("buy_ord_qty", GVar.ConfigDB.OptQtyDecNum, false, true);
			dataGrid1.SetColumnTypeNumber("sale_ord_qty", GVar.ConfigDB.OptQtyDecNum, false, true);
			dataGrid1.SetColumnTypeNumber("cur_qty", GVar.ConfigDB.OptQtyDecNum, false, true);
			dataGrid1.SetColumnTypeNumber("BL_1", GVar.ConfigDB.OptQtyDecNum, false, true);
			dataGrid1.SetColumnTypeNumber("BL_2", GVar.ConfigDB.OptQtyDecNum, false, true);
			dataGrid1.SetColumnTypeNumber("BL_3", GVar.ConfigDB.OptQtyDecNum, false, true);
			dataGrid1.SetColumnTypeNumber("safe_qty", GVar.ConfigDB.OptQtyDecNum, false, true);
			

			// The filter keeps only rows whose deliverydate text ends in 계], which are the rows
			// shown when "subtotals only" is on. deliverydate is the column passed last to
			// AddSubTotalRowSingleIndicate.
			if ((bool)chkShowOnlySubTotal.IsChecked) dataGrid1.FilterString = "[deliverydate] Like '%계]'";
			if ((bool)chkHideRemarks.IsChecked) this.dataGrid1.Columns["remarks"].Visible = false;
			else this.dataGrid1.Columns["remarks"].Visible = true;

			// chkHideBL1 controls the BL_2 column and chkHideBL2 controls the BL_3 column; BL_1 is
			// never hidden here.
			if ((bool)chkHideBL1.IsChecked) this.dataGrid1.Columns["BL_2"].Visible = false;
			else this.dataGrid1.Columns["BL_2"].Visible = true;

			if ((bool)chkHideBL2.IsChecked) this.dataGrid1.Columns["BL_3"].Visible = false;
			else this.dataGrid1.Columns["BL_3"].Visible = true;

			// Two PC settings choose among three product finder windows. The first setting takes
			// priority, and the informal finder is used only when the first is false and the
			// second is true. fbProduct_GotFocus repeats this choice later.
			bool searchkofas = bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False"));
			bool searchinformalProduct = bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False"));

			if (searchkofas)
			{
				ProductDalvazoFindWindow.Params param = new ProductDalvazoFindWindow.Params("");
				param.IsAllowMultiSelect = true;
				param.IsMultiQtyView = false;
				this.fbProduct.Parms = param;
			}
			else if (!searchinformalProduct)
			{
				ProductFindWindow.Params param = new ProductFindWindow.Params("");
				param.IsAllowMultiSelect = true;
				param.IsMultiQtyView = false;
				this.fbProduct.Parms = param;
			}
			else 
			{ 
				ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params("");
				param.IsAllowMultiSelect = true;
				param.IsMultiQtyView = false;
				this.fbProduct.Parms = param;
			}
				

			return true;
		}

		/// <summary>
		/// 기초그리드 초기화.
		/// </summary>
		private void InitSpread() {
			// Only the style and two number formats are set here; InitControls later sets the full
			// set of numeric columns.
			this.dataGrid1.SetMjStyle(this.m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL);
			this.dataGrid1.SetColumnTypeNumber("buy_ord_qty", GVar.ConfigDB.OptQtyDecNum);
			this.dataGrid1.SetColumnTypeNumber("sale_ord_qty", GVar.ConfigDB.OptPriceDecNum);

		}

		/// <summary>
		/// RefreshSheet.
		/// </summary>
		private void RefreshSheet(bool isSkipMsgBox = false) {
			// Builds the main query and two summary queries, loads them, and then fills the
			// computed columns on each product's subtotal row. Any query error is reported and
			// ends the refresh before the grid is rebound.
			String sql = String.Empty;

			// Holds the extra opening parentheses that balance the ")" each optional join appends.
			// With category and group1 chosen and no director add-on it becomes "(((", and
			// together with "((" in FROM that gives five openings for the joins d, c, p, pc1 and
			// pc2.
			String isAddonOfficeDirector = String.Empty;

			// product_m is joined only when at least one category or group is chosen, so this
			// extra parenthesis goes with that join.
			if (cmbProductCategory.SelectedIndex > 0 || cmbProductGroup1.SelectedIndex > 0 || cmbProductGroup2.SelectedIndex > 0)
			{
				isAddonOfficeDirector = isAddonOfficeDirector + "(";
			}

			if (cmbProductCategory.SelectedIndex > 0)
			{
				isAddonOfficeDirector = isAddonOfficeDirector + "(";
			}

			if (cmbProductGroup1.SelectedIndex > 0)
			{	
				isAddonOfficeDirector = isAddonOfficeDirector + "(";
			}
			if (cmbProductGroup2.SelectedIndex > 0)
			{
				isAddonOfficeDirector = isAddonOfficeDirector + "(";
			}

			// The office_x_office join limits rows to offices linked to the login office, and it
			// also closes one parenthesis.
			if (GVar.ConfigDB.AddonOfficesDirector == true)
			{
				isAddonOfficeDirector = isAddonOfficeDirector + "(";
			}

			// The first half returns purchase-order lines (type 0) with open quantity qty -
			// out_tot_qty in buy_ord_qty. The computed columns start at 0 and are filled later
			// only on subtotal rows.
			sql = " SELECT 0 AS type, DATE_FORMAT(m.deliverydate, '%Y-%m-%d') AS deliverydate, m.orddate";
			sql += ", m.ccode, c.comp_alias, d.pcode, d.pname, d.pnorm, d.remarks, SUM(d.qty - d.out_tot_qty) AS buy_ord_qty, 0 AS sale_ord_qty";
			sql += ", 0 AS cur_qty, 0 AS BL_1, 0 AS BL_2, 0 AS BL_3, 0 AS safe_qty";
			sql = sql + " FROM " + isAddonOfficeDirector + "((buy_ord_m AS m";
			sql += " INNER JOIN buy_ord_d AS d ON (m.midx = d.midx))";
			sql += " INNER JOIN customers AS c ON (m.ccode = c.code))";
			// These join conditions must match the parentheses counted above, and GetWhereSQL
			// relies on the pc1, pc2 and pc3 aliases existing whenever the matching combo is set.
			if (cmbProductCategory.SelectedIndex > 0 || cmbProductGroup1.SelectedIndex > 0 || cmbProductGroup2.SelectedIndex > 0)
			{
				sql += " INNER JOIN product_m AS p ON (p.code = d.pcode))";
			}
			if (cmbProductCategory.SelectedIndex > 0)
			{
				sql += " INNER JOIN product_category AS pc1 ON (p.prod_cate_code = pc1.code))";
			}
			if (cmbProductGroup1.SelectedIndex > 0)
			{
				sql += " INNER JOIN product_category2 AS pc2 ON (p.prod_cate_code2 = pc2.code))";
			}
			if (cmbProductGroup2.SelectedIndex > 0)
			{
				sql += " INNER JOIN product_category3 AS pc3 ON (p.prod_cate_code3 = pc3.code))";
			}
			if (GVar.ConfigDB.AddonOfficesDirector == true)
			{
				sql = sql + " INNER JOIN office_x_office ox ON (m.ocode = ox.sub_ocode AND ox.ocode = "+ GVar.LoginUser.OfficeCode.ToString() + "))";
			}
			sql += " WHERE ";

			// Index 0 passes no dates, so GetWhereSQL adds no date range. Otherwise the purchase
			// side uses the range in dtpDate_bl1_1.
			if (this.cmbDateCate.SelectedIndex == 0)
			{
				sql +=  GetWhereSQL((int)BuySaleOrdType.ORD_BUY);
			}
			else
				sql += GetWhereSQL((int)BuySaleOrdType.ORD_BUY, this.dtpDate_bl1_1.Text1, this.dtpDate_bl1_1.Text2, this.dtpDate_bl1_2.Text1, this.dtpDate_bl1_2.Text2, this.cmbDateCate.SelectedIndex -1);
			sql += " GROUP BY m.deliverydate, m.orddate, m.ccode, c.comp_alias, d.pcode, d.pname, d.pnorm, d.remarks";
			// The second half returns sales-order lines (type 1) with the open quantity in
			// sale_ord_qty. UNION ALL keeps both halves, so a product can have buy and sale rows
			// side by side.
			sql += " UNION ALL";
			sql += " SELECT 1 AS type, DATE_FORMAT(m.deliverydate, '%Y-%m-%d') AS deliverydate, m.orddate";
			sql += ", m.ccode, c.comp_alias, d.pcode, d.pname, d.pnorm, d.remarks, 0 as buy_ord_qty, SUM(d.qty - d.out_tot_qty) AS sale_ord_qty";
			sql += ", 0 AS cur_qty, 0 as BL_1, 0 AS BL_2, 0 AS BL_3, 0 AS safe_qty";
			sql = sql + " FROM " + isAddonOfficeDirector  + "((sale_ord_m AS m";
			sql += " INNER JOIN sale_ord_d AS d ON (m.midx = d.midx))";
			sql += " INNER JOIN customers AS c ON (m.ccode = c.code))";
			if (cmbProductCategory.SelectedIndex > 0 || cmbProductGroup1.SelectedIndex > 0 || cmbProductGroup2.SelectedIndex > 0)
			{
				sql += " INNER JOIN product_m AS p ON (p.code = d.pcode))";
			}
			if (cmbProductCategory.SelectedIndex > 0)
			{
				sql += " INNER JOIN product_category AS pc1 ON (p.prod_cate_code = pc1.code))";
			}
			if (cmbProductGroup1.SelectedIndex > 0)
			{
				sql += " INNER JOIN product_category2 AS pc2 ON (p.prod_cate_code2 = pc2.code))";
			}
			if (cmbProductGroup2.SelectedIndex > 0)
			{
				sql += " INNER JOIN product_category3 AS pc3 ON (p.prod_cate_code3 = pc3.code))";
			}
			if (GVar.ConfigDB.AddonOfficesDirector == true)
			{
				sql = sql + " INNER JOIN office_x_office ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";

			}
			sql += " WHERE ";
			if (this.cmbDateCate.SelectedIndex == 0)
			{
				sql += GetWhereSQL((int)BuySaleOrdType.ORD_SALE);
			}
			else
				sql += GetWhereSQL((int)BuySaleOrdType.ORD_SALE, this.dtpDate_bl1_1.Text1, this.dtpDate_bl1_1.Text2, this.dtpDate_bl1_2.Text1, this.dtpDate_bl1_2.Text2, this.cmbDateCate.SelectedIndex - 1);
			
			sql += " GROUP BY m.deliverydate, m.orddate, m.ccode, c.comp_alias, d.pcode, d.pname, d.pnorm, d.remarks";
			// Sorting by pcode first keeps each product's rows together, which the subtotal pass
			// below depends on.
			sql += " ORDER BY pcode, deliverydate, orddate, comp_alias";

			try {

			    this.m_dtTable = GVar.Db.GetDataTable(sql);
			}
			catch(Exception err) {
				GMod.ExceptionCommon(err, true);
				return;
			}

			DataTable dtTable2 = null;
			DataTable dtTable3 = null;
			// Pass 0 loads per-product open totals for the bl2 date ranges into dtTable2, and pass
			// 1 loads them for the bl3 ranges into dtTable3. These always pass dates, so when the
			// date combo is 0 the date type is -1, and GetWhereSQL then filters on m.deliverydate.
			for (int i = 0; i < 2; i++)
			{
				sql = String.Empty;
				// The customers join is absent here, so the FROM prefix adds one "(" rather than
				// "((" to match the closings.
				sql = " SELECT 0 AS type, d.pcode, SUM(d.qty - d.out_tot_qty) AS sumqty";
				sql = sql + " FROM " + isAddonOfficeDirector + "(buy_ord_m AS m";
				sql += " INNER JOIN buy_ord_d AS d ON (m.midx = d.midx))";
				if (cmbProductCategory.SelectedIndex > 0 || cmbProductGroup1.SelectedIndex > 0 || cmbProductGroup2.SelectedIndex > 0)
				{
					sql += " INNER JOIN product_m AS p ON (p.code = d.pcode))";
				}
				if (cmbProductCategory.SelectedIndex > 0)
				{
					sql += " INNER JOIN product_category AS pc1 ON (p.prod_cate_code = pc1.code))";
				}
				if (cmbProductGroup1.SelectedIndex > 0)
				{
					sql += " INNER JOIN product_category2 AS pc2 ON (p.prod_cate_code2 = pc2.code))";
				}
				if (cmbProductGroup2.SelectedIndex > 0)
				{
					sql += " INNER JOIN product_category3 AS pc3 ON (p.prod_cate_code3 = pc3.code))";
				}
				if (GVar.ConfigDB.AddonOfficesDirector == true)
				{
					sql = sql + " INNER JOIN office_x_office ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
				}

				sql += " WHERE ";
				if (i == 0)
				{
					sql += GetWhereSQL((int)BuySaleOrdType.ORD_BUY, this.dtpDate_bl2_1.Text1, this.dtpDate_bl2_1.Text2, this.dtpDate_bl2_2.Text1, this.dtpDate_bl2_2.Text2, this.cmbDateCate.SelectedIndex -1);
				}
				else
					sql += GetWhereSQL((int)BuySaleOrdType.ORD_BUY, this.dtpDate_bl3_1.Text1, this.dtpDate_bl3_1.Text2, this.dtpDate_bl3_2.Text1, this.dtpDate_bl3_2.Text2, this.cmbDateCate.SelectedIndex - 1);
				sql += " GROUP BY d.pcode";
				sql += " UNION ALL";
				sql += " SELECT 1 as type, d.pcode, SUM(d.qty - d.out_tot_qty) AS sumqty";
				sql = sql + " FROM " + isAddonOfficeDirector + "(sale_ord_m AS m";
				sql += " INNER JOIN sale_ord_d AS d ON (m.midx = d.midx))";
				if (cmbProductCategory.SelectedIndex > 0 || cmbProductGroup1.SelectedIndex > 0 || cmbProductGroup2.SelectedIndex > 0)
				{
					sql += " INNER JOIN product_m AS p ON (p.code = d.pcode))";
				}
				if (cmbProductCategory.SelectedIndex > 0)
				{
					sql += " INNER JOIN product_category AS pc1 ON (p.prod_cate_code = pc1.code))";
				}
				if (cmbProductGroup1.SelectedIndex > 0)
				{
					sql += " INNER JOIN product_category2 AS pc2 ON (p.prod_cate_code2 = pc2.code))";
				}
				if (cmbProductGroup2.SelectedIndex > 0)
				{
					sql += " INNER JOIN product_category3 AS pc3 ON (p.prod_cate_code3 = pc3.code))";
				}
				if (GVar.ConfigDB.AddonOfficesDirector == true)
				{
					sql = sql + " INNER JOIN office_x_office ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
				}
				sql += " WHERE ";
				if (i == 0)
				{
					sql += GetWhereSQL((int)BuySaleOrdType.ORD_SALE, this.dtpDate_bl2_1.Text1, this.dtpDate_bl2_1.Text2, this.dtpDate_bl2_2.Text1, this.dtpDate_bl2_2.Text2, this.cmbDateCate.SelectedIndex - 1);
				}
				else
					sql += GetWhereSQL((int)BuySaleOrdType.ORD_SALE, this.dtpDate_bl3_1.Text1, this.dtpDate_bl3_1.Text2, this.dtpDate_bl3_2.Text1, this.dtpDate_bl3_2.Text2, this.cmbDateCate.SelectedIndex - 1);
				sql += " GROUP BY d.pcode";
				sql += " ORDER BY pcode";

				try
				{
					if(i == 0)
						dtTable2 = GVar.Db.GetDataTable(sql);
					else
						dtTable3 = GVar.Db.GetDataTable(sql);
				}
				catch (Exception err)
				{
					GMod.ExceptionCommon(err, true);
					return;
				}

			}
				


			// The grid is bound before the subtotal pass, and the values filled in below are
			// written to the same bound table.
			this.dataGrid1.ItemsSource = this.m_dtTable;
			this.Cursor = Cursors.Arrow;

			if(this.m_dtTable.Rows.Count == 0) {
				// 조회결과가 없습니다.
				FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO);
			} else {
				string[] sumCols = { "buy_ord_qty", "sale_ord_qty" };
				// Inserts subtotal rows summing buy_ord_qty and sale_ord_qty per pcode and marks
				// them with isSubTotal = "1". The code below reads Rows[j-1] as a row of that
				// product, so each subtotal row comes after its group.
				this.dataGrid1.AddSubTotalRowSingleIndicate(this.m_dtTable, "pcode", sumCols, Properties.Resources.Str04549, "deliverydate");
				for (int j = 0; j < this.m_dtTable.Rows.Count; j++)
				{

					if (this.m_dtTable.Rows[j]["isSubTotal"].ToString() == "1")
					{
						

						DataTable stockTable = null;
						string stockSql = String.Empty;
						// Current stock is summed over all stock_current rows for the product, and
						// IFNULL gives 0 when there are none. The office combo narrows it only
						// when a specific office is chosen.
						stockSql = " SELECT ifnull(SUM(a.qty),0) as qty FROM stock_current as a ";
						if (GVar.ConfigDB.AddonOfficesDirector == true)
							stockSql = stockSql + " INNER JOIN office_x_office ox ON (a.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
						stockSql = stockSql + " WHERE a.pcode = " + this.m_dtTable.Rows[j-1]["pcode"].ToString();

						if (this.cmbOffice.SelectedIndex > 0)
							stockSql = stockSql + " AND a.ocode = " + this.cmbOffice.SelectedValue;

						stockTable = GVar.Db.GetDataTable(stockSql);
                        Double curQty = (Double)stockTable.Rows[0]["qty"];
						this.m_dtTable.Rows[j]["cur_qty"] = curQty;
                        // The subtotal row already holds the group's open quantities, so BL_1 =
                        // stock + open purchases - open sales. With stock 10, buy 5 and sale 8,
                        // BL_1 is 7.
                        this.m_dtTable.Rows[j]["BL_1"] = curQty + Double.Parse(this.m_dtTable.Rows[j]["buy_ord_qty"].ToString()) - Double.Parse(this.m_dtTable.Rows[j]["sale_ord_qty"].ToString());

                        Double bl2_sum = 0.0;
                        Double bl3_sum = 0.0;
                        // Type-0 rows of the product add their sum and type-1 rows subtract it.
                        // With stock 10, a buy total of 4 and a sale total of 6, BL_2 is 8. BL_3
                        // uses dtTable3 in the same way.
                        for (int k = 0; k < dtTable2.Rows.Count; k++)
                        {
                            if (this.m_dtTable.Rows[j - 1]["pcode"].ToString() != dtTable2.Rows[k]["pcode"].ToString())
                                continue;

                            if (dtTable2.Rows[k]["type"].ToString() == ((int)BuySaleOrdType.ORD_BUY).ToString())
                            {
                                bl2_sum = bl2_sum + Double.Parse(dtTable2.Rows[k]["sumqty"].ToString());
                            }
                            else
                                bl2_sum = bl2_sum - Double.Parse(dtTable2.Rows[k]["sumqty"].ToString());
                        }
                        for (int k = 0; k < dtTable3.Rows.Count; k++)
                        {
                            if (this.m_dtTable.Rows[j - 1]["pcode"].ToString() != dtTable3.Rows[k]["pcode"].ToString())
                                continue;

                            if (dtTable3.Rows[k]["type"].ToString() == ((int)BuySaleOrdType.ORD_BUY).ToString())
                            {
                                bl3_sum = bl3_sum + Double.Parse(dtTable3.Rows[k]["sumqty"].ToString());
                            }
                            else
                                bl3_sum = bl3_sum - Double.Parse(dtTable3.Rows[k]["sumqty"].ToString());
                        }

                        this.m_dtTable.Rows[j]["BL_2"] = curQty + bl2_sum;

                        this.m_dtTable.Rows[j]["BL_3"] = curQty + bl3_sum;

                        //최소적정재고
                        sql = " SELECT IFNULL(a.min_optimum_qty, 0) AS min_optimum_qty FROM product_loadplace as a";
                        if (GVar.ConfigDB.AddonOfficesDirector == true)
                            sql = sql + " INNER JOIN office_x_office ox ON (a.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                        sql = sql + " where a.pcode = " + this.m_dtTable.Rows[j - 1]["pcode"].ToString();
                        sql = sql + " AND a.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                        sql = sql + " AND a.scode = " + GVar.LoginUser.StoreHouseCode.ToString();
                        DataTable optDataTable = GVar.Db.GetDataTable(sql);
                        Double opt = 0.0;
                        if (optDataTable != null && optDataTable.Rows.Count > 0)
                        {
                            opt = Double.Parse(optDataTable.Rows[0]["min_optimum_qty"].ToString());
                        }
                        this.m_dtTable.Rows[j]["safe_qty"] = opt;

                    }
				}
				FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC);
			}
            this.dataGrid1.Focus();
        }

		/// <summary>
		/// Doubles backslashes and single quotes so the text can sit inside a quoted SQL literal;
		/// for example, O'Neil becomes O''Neil. A null value is returned as is.
		/// </summary>
		private static String EscapeSqlText(String value)
		{
			if (value == null) return value;
			return value.Replace("\\", "\\\\").Replace("'", "''");
		}

		/// <summary>
		/// Returns the WHERE body, without the keyword, for one side of the union. _cate 0 uses the
		/// first date pair and any other value the second. _dateType 0 filters on m.orddate and any
		/// other value on m.deliverydate. An empty first date adds no date range.
		/// </summary>
		private String GetWhereSQL(int _cate, String _dateFrom1 = "", String _dateTo1 = "", String _dateFrom2 = "", String _dateTo2 = "", int _dateType = 1)
		{
			String whereSql = String.Empty;
			String dateCateType = String.Empty;
			if (_dateType == 0)
			{
				dateCateType = "m.orddate";
			}
			else
				dateCateType = "m.deliverydate";

			// Only lines with a positive open quantity are included, so fully shipped lines never
			// appear.
			whereSql += " d.qty - d.out_tot_qty > 0";
			if (_dateFrom1 != String.Empty)
			{
				if (_cate == 0)
				{
					// The values are strings, so the yyyy-MM-dd format part has no effect and the
					// picker text is inserted as is.
					whereSql += String.Format(" AND {2} BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", EscapeSqlText(_dateFrom1), EscapeSqlText(_dateTo1), dateCateType);
				}
				else
					whereSql += String.Format(" AND {2} BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", EscapeSqlText(_dateFrom2), EscapeSqlText(_dateTo2), dateCateType);
			}
			if (this.cmbProductCategory.SelectedIndex > 0)
			{
				whereSql = whereSql + " AND pc1.code2 LIKE '" + this.cmbProductCategory.SelectedValue + "%'";
			}
			// 상품 검색창 전체 and 조회 시 전체 검색을 해야하므로 if 문 사용
			if (this.fbProduct.ResultMutiCode == string.Empty || this.fbProduct.ResultMutiCode == null)
			{
				if (this.fbProduct.Code != String.Empty && Int32.Parse(this.fbProduct.Code) > 0)
				{	
					whereSql = whereSql + " AND d.pcode = " + Int32.Parse(this.fbProduct.Code).ToString();
				}
				else
				{
					if (this.fbProduct.Text != String.Empty)
					{
						// The name match has no wildcards added, so it matches the full name
						// unless the user types the % signs.
						whereSql = whereSql + " AND d.pname LIKE '" + EscapeSqlText(this.fbProduct.Text) + "'";
					}
					if (this.cmbProductCategory.SelectedIndex > 0)
					{
						whereSql = whereSql + " AND pc1.code2 LIKE '" + this.cmbProductCategory.SelectedValue + "%'";
					}
					if (this.cmbProductGroup1.SelectedIndex > 0)
					{
						whereSql = whereSql + " AND pc2.code = " + this.cmbProductGroup1.SelectedValue;
					}
					if (this.cmbProductGroup2.SelectedIndex > 0)
					{
						whereSql = whereSql + " AND pc3.code = " + this.cmbProductGroup2.SelectedValue;
					}
					if (this.txtNorm.Text != String.Empty)
					{
						whereSql = whereSql + " AND d.pnorm LIKE '%" + EscapeSqlText(this.txtNorm.Text) + "%'";
					}
				}
			}
			else
			{
				// The multi-code result is appended as is after d.pcode, so it has to be a
				// complete comparison.
				whereSql += string.Format(" AND d.pcode  {0} " , this.fbProduct.ResultMutiCode);
			}
			// A chosen customer replaces the office filter entirely. With AddonGoldentr the office
			// filter is also skipped when ExternalParams is set.
			if (this.fbCustomersBuy.Code != String.Empty)
			{
				whereSql = whereSql + " AND m.ccode = " + Int32.Parse(this.fbCustomersBuy.Code).ToString();
			}
			else if (GVar.ConfigDB.AddonGoldentr == true)
			{
                if (this.cmbOffice.SelectedIndex > 0 && this.ExternalParams == null)
                {
                    whereSql = whereSql + " AND m.ocode = " + this.cmbOffice.SelectedValue;
                }
            }
            else
            {
                if (this.cmbOffice.SelectedIndex > 0)
                {
                    whereSql = whereSql + " AND m.ocode = " + this.cmbOffice.SelectedValue;
                }
            }
			return whereSql;
		}

		private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// An empty RemovedItems means the first selection made while the combo was being
			// filled, which must not start a query during initialisation.
			if (e.RemovedItems.Count == 0) return;
			this.RefreshSheet();
		}
		
		private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0) return;
			this.RefreshSheet();
		}

		private void MdiChildCommon_ContentRendered(object sender, EventArgs e) {
			
			// The permission check runs after the window is shown, and the form closes when it
			// fails.
			if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true)) { this.Close();	return; }

			if (this.ExternalParams != null)
			{
				// The product is prefilled only for a positive code, but the query runs whenever
				// ExternalParams is set.
				if(this.ExternalParams.Pcode > 0)
					this.fbProduct.SetTextCode(ExternalParams.Pcode.ToString(), ExternalParams.PcodeName);
				this.RefreshSheet();
			}
		}

		private void btnProduct_Click(object sender, RoutedEventArgs e) {
			// Opens the category picker owned by this form's owner, and on OK selects the returned
			// category and queries again.
			ProductCategoryPopUpWindow win = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
			win.Owner = this.Owner;
			bool? res = win.ShowDialog();
			if (res == true)
			{
				cmbProductCategory.SelectedValue = win.Code2_Sub_Result;
                this.RefreshSheet();
            }
		}

		private void fbEmployees_cust_AfterFind( object sender, bool succ ) {
			
		}

		private void cmbProductGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0) return;

			// Stores the chosen group code. A null selection stores the value currently held under
			// the key read at startup.
			if (this.cmbProductGroup1.SelectedValue != null)
				this.m_cfgForm.SetValue("주문BALANCE현황_상품그룹1", this.cmbProductGroup1.SelectedValue.ToString());
			else
				this.m_cfgForm.SetValue("주문BALANCE현황_상품그룹1", this.m_cfgForm.GetValue("무거래(매출)거래처현황_상품그룹1", "-1"));
		}

		private void cmbProductGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0) return;

			if (this.cmbProductGroup2.SelectedValue != null)
				this.m_cfgForm.SetValue("주문BALANCE현황_상품그룹2", this.cmbProductGroup2.SelectedValue.ToString());
			else
				this.m_cfgForm.SetValue("주문BALANCE현황_상품그룹2", this.m_cfgForm.GetValue("무거래(매출)거래처현황_상품그룹2", "-1"));
		}

		private void fbProduct_AfterFind(object sender, bool succ) {
			
		}

		private void fbCustomersBuy_AfterFind(object sender, bool succ)
		{
			
		}

		private void cmbOrderBY_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0) return;
			this.RefreshSheet();
		}

		private void cmbCustomerCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{

		}
		private void cmbCustomerCategory2_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{

		}

		private void cmbCustomerCategory3_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			
		}

		private void cmbDateCate_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{

			if (e.RemovedItems.Count == 0) return;
			
			// Only the index is saved; the next query uses the new date type.
			this.m_cfgForm.SetValue("주문밸런스현황_일자구분", this.cmbDateCate.SelectedIndex.ToString());
		}

		private void btnBL_Click(object sender, RoutedEventArgs e)
		{

			MessageBox.Show(Properties.Resources.Str05537, GMod.GetApplicationProductName());

		}


		private void CheckBox_Click(object sender, RoutedEventArgs e)
		{
			CheckBox chk = sender as CheckBox;

			// The Tag is parsed as a number that picks the option: 0 subtotals only, 1 hide
			// remarks, 2 hide BL_2, and 3 hide BL_3. Each choice is saved and applied at once
			// without querying again.
			int tag = Int32.Parse((String)chk.Tag);

			switch (tag)
			{
				case 0:
					this.m_cfgForm.SetValue("주문밸런스현황_소계만", chk.IsChecked.ToString());
					if ((bool)chk.IsChecked)
						dataGrid1.FilterString = "[deliverydate] Like '%계]'";
					else
						dataGrid1.FilterString = "";
					break;
				case 1:
					this.m_cfgForm.SetValue("주문밸런스현황_비고숨김", chk.IsChecked.ToString());
					this.dataGrid1.Columns["remarks"].Visible = (bool)!chk.IsChecked;

					break;
				case 2:
					this.m_cfgForm.SetValue("주문밸런스현황_BL1숨김", chk.IsChecked.ToString());
					this.dataGrid1.Columns["BL_2"].Visible = (bool)!chk.IsChecked;
					break;
				case 3:
					this.m_cfgForm.SetValue("주문밸런스현황_BL2숨김", chk.IsChecked.ToString());
					this.dataGrid1.Columns["BL_3"].Visible = (bool)!chk.IsChecked;
					break;
			}
		}

		private void fbProduct_AfterFind_1(object sender, bool succ)
		{
			// Clears the grid after a product search so the shown rows can't be mistaken for
			// results of the new filter.
			this.dataGrid1.ItemsSource = null;
		}

		private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
		{
			bool searchkofas = bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False"));
			bool searchinformalProduct = bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False"));
			if (searchkofas)
			{
				// Compares the current params' type name as returned by ToString, where '+'
				// separates a nested type. New params are created only when the kind differs from
				// the current PC setting, so a matching finder keeps its state.
				if (this.fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params"
					|| fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
				{
					ProductDalvazoFindWindow.Params param = new ProductDalvazoFindWindow.Params("");
					param.IsAllowMultiSelect = true;
					param.IsMultiQtyView = false;
					this.fbProduct.Parms = param;
				}
			}
			else if (!searchinformalProduct)
			{
				if (this.fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params"
					|| fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
				{
					ProductFindWindow.Params param = new ProductFindWindow.Params("");
					param.IsAllowMultiSelect = true;
					param.IsMultiQtyView = false;
					this.fbProduct.Parms = param;
				}
					
			}
			else
			{
				if (this.fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" 
					|| fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
				{
					ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params("");
					param.IsAllowMultiSelect = true;
					param.IsMultiQtyView = false;
					this.fbProduct.Parms = param;
				}
			}
		}

		/// <summary>
		/// Used by other screens to open this report on one office and product. Setting the office
		/// combo can itself query again through cmbOffice_SelectionChanged before the call below.
		/// </summary>
		public void SetInitParams(int ocode, int pcode, string pname) {
            this.cmbOffice.SelectedValue = ocode;
            if (pcode > 0) {
                this.fbProduct.SetTextCode(pcode.ToString(), pname);
            }
            RefreshSheet();
        }

		private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e) {
			if(e.ChangedButton != MouseButton.Left) return;

			string fieldName = this.dataview.FocusedColumn?.FieldName;
			// Only the two order quantity columns respond, and zero cells are ignored, so a click
			// opens the screen only when there are open orders.
			if(fieldName != "buy_ord_qty" && fieldName != "sale_ord_qty") {
				return;
			}

            // 숫자 클릭한 셀의 row
            DataRowView row = this.dataGrid1.GetRow(this.dataview.FocusedRowHandle) as DataRowView;
			if(row == null) {
                return;
			}
			if(GMod.ConvertToDouble(row.Row[fieldName]) == 0.0) {
				return;
			}
	
            int ccode = GMod.ConvertToInt(row.Row["ccode"]);
            string comp_alias = row.Row["comp_alias"].ToString();

			// The buy column opens the order screen in BUY mode and the sale column in SALE mode.
			BizMode biztype = (fieldName == "buy_ord_qty" ? BizMode.BUY : BizMode.SALE);
			SaleOrderSaveUC newChild = new SaleOrderSaveUC(biztype);

			var win = (MainWindow)System.Windows.Application.Current.MainWindow;
			MdiChildCommon mdiChild = win.MdiChildShow(newChild);

			// MdiChildShow may return an existing child; when it returns null, the new instance is
			// used. The finder then opens filtered to the row's customer.
			SaleOrderSaveUC viewer = (mdiChild ?? newChild) as SaleOrderSaveUC;
            viewer?.OpenFindWindowWithCustomer(ccode, comp_alias);
        }
	}
}
