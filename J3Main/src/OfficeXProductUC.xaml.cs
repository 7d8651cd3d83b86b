/*
 * Lists the products of one office by joining product_m rows to their product_d detail, category
 * and tax-name rows. It lets the user switch each product's per-office registration flag
 * (b.hidden) for one row, for a rectangle selection, or for all filtered rows at once. On load,
 * the form restores checkbox and filter settings from m_cfgForm and fills the combos through
 * InitControls. Every filter change, Enter in txtFind or F5 ends in btnQuery and DataQuery, which
 * builds SQL from the filter controls and binds m_dtTable to dataGrid1. The grid's hidden column
 * is the inverse of b.hidden, so a checked cell means b.hidden = 0. Single-cell edits go through
 * DataRegist and DataSave, rectangle selections through ChangeMutilRowState, and the select-all
 * checkbox through GetSqlUpdate, whose WHERE clause repeats DataQuery's filters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;

using MjLib;
using MjWpfForms;
using MjWpfControls;

using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main {
	/// <summary>
	/// OfficeXProductUC.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class OfficeXProductUC : MdiChildCommon {
      /// <summary>
      /// Result of the latest DataQuery and the grid's ItemsSource; null until the first query
      /// runs, which is why print and select-all check it before use.
      /// </summary>
      private DataTable m_dtTable = null;
      private ProductTable m_dbObject = null;

      /// <summary>
      /// Per-user form settings keyed by this type's name; the checkbox, combo and expander states
      /// are read from and written back to it as strings.
      /// </summary>
      private IConfigManager m_cfgForm = null;        // 폼 설정
      private IConfigManager m_cfgGrid = null;        // 그리드 설정

		/// <summary>
		/// Created once per form and kept for its lifetime, so the chosen search columns survive
		/// between dialogs; its settings live under the form config ID plus "_FindSetup".
		/// </summary>
		private FindSetupWindow m_FindSetupWindow = null;

		public OfficeXProductUC() {
			this.InitializeComponent();

			// m_cfgForm must be created first, because the grid config and the find setup are both
			// keyed by its ID.
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
         m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

			m_dbObject = new ProductTable(GVar.Db);

			m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
		}

		/// <summary>
		/// Restores the two option checkboxes from saved "True"/"False" strings; a missing key
		/// defaults to "False", which leaves the selection rectangle off and the hidden column
		/// editable.
		/// </summary>
		private void MdiChildCommon_Loaded( object sender, RoutedEventArgs e ) {
			if (!this.InitControls()) {
				this.Close();
			}

			// 체크박스 로딩
			if (m_cfgForm.GetValue("chkShowRectangle", false.ToString()) == false.ToString()) {
				chkShowRectangle.IsChecked = false;
				dataGridView.ShowSelectionRectangle = false;
			}
			else {
				chkShowRectangle.IsChecked = true;
				dataGridView.ShowSelectionRectangle = true;
			}

			// Option lock on disables the select-all and rectangle checkboxes and makes col_hidden
			// read-only, so the lock blocks every path that changes registration;
			// chkOptionLock_Click applies the same states.
			if (m_cfgForm.GetValue("chkOptionLock", false.ToString()) == false.ToString()) {
				chkOptionLock.IsChecked = false;
				chkSelectAll.IsEnabled = true;
				chkShowRectangle.IsEnabled = true;
				col_hidden.AllowEditing = DevExpress.Utils.DefaultBoolean.True;
			}
			else {
				chkOptionLock.IsChecked = true;
				chkSelectAll.IsEnabled = false;
				chkShowRectangle.IsEnabled = false;
				col_hidden.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
			}

			if (!GVar.Auth.IsVisibleCustBuyInfo) {
				dplCustBuy.Visibility = System.Windows.Visibility.Collapsed;
			}
		}

		private void MdiChildCommon_ContentRendered( object sender, System.EventArgs e ) {
			// Closes the form when the user lacks view/use authority for this form type; the check
			// runs after rendering, not in the constructor.
			if ((GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true)) == false) {
				this.Close();
				return;
			}
		}

		// 창이 닫히기 전에 발생
		private void MdiChildCommon_Closing( object sender, global::DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e ) {
			// Saves the form settings first and then the grid layout, so both are stored before
			// the find window is dismissed.
			this.ClosingCommon(m_cfgForm);

			// 현재 폼의 그리드 레이아웃 저장
			this.dataGrid1.MjSaveLayout();

			// FindSetup 은 닫기 요청해도 닫지 않고 감추기만 한다.
			m_FindSetupWindow.Close();
		}

		// 키 눌렸을 때
		private void MdiChildCommon_PreviewKeyDown( object sender, System.Windows.Input.KeyEventArgs e ) {
			// Shortcut keys fire only with no modifier pressed and route through the buttons'
			// click handlers: F5 query, F7 print, F8 Excel, Esc close; Handled stops the key from
			// reaching the focused control.
			switch (e.Key) {
				case Key.F5:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
						ControlsUtil.PerformClick(btnQuery);
						e.Handled = true;
					}
					break;

				case Key.F7:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
						ControlsUtil.PerformClick(btnPrint);
						e.Handled = true;
					}
					break;

				case Key.F8:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
						ControlsUtil.PerformClick(btnExcel);
						e.Handled = true;
					}
					break;

				case Key.Escape:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None) {
						ControlsUtil.PerformClick(btnClose);
						e.Handled = true;
					}
					break;
			}
		}

		// 인쇄
		private void btnPrint_Click( object sender, RoutedEventArgs e ) {
			// Print needs the (GV)PrintYn permission and at least one queried row; the printout is
			// landscape, with the selected office name in the left header.
			if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true)) {
				MsgBox.ShowInformation(Properties.Resources.Str11068);
				return;
			}

			if (m_dtTable == null || m_dtTable.Rows.Count == 0) {
				MsgBox.ShowExclamation(Properties.Resources.Str05210);
				return;
			}

			MjWpfControls.MjDataGridPrintContent content = new MjDataGridPrintContent();
			content.Header.Title = this.Title;
			content.Header.LeftText = Properties.Resources.Str00404 + " " + cmbOffice.Text;
			content.IsLandscape = true;

			// Autofit 무시하지 않는다
			dataGrid1.PrintDialog(content, false);
		}

		// 엑셀
		private void btnExcel_Click( object sender, RoutedEventArgs e ) {
			GMod.ExportToExcel(dataGrid1);
		}

		// 조회
		private void btnQuery_Click( object sender, RoutedEventArgs e ) {
			this.DataQuery();
		}

		// 닫기
		private void btnClose_Click( object sender, RoutedEventArgs e ) {
			this.Close();
		}

		// 콤보박스 이동
		private void cmbOffice_SelectionChanged( object sender, SelectionChangedEventArgs e ) {
			// A selection with no removed items is the first one set while the combo is filled, so
			// it does not trigger a query; only a real user change re-queries.
			if (e.RemovedItems.Count == 0) {
				return;
			}

			ControlsUtil.PerformClick(btnQuery);
		}

		// 검색
		private void txtFind_KeyDown( object sender, KeyEventArgs e ) {
			// Enter in the search box runs the query with the current find-setup columns applied
			// to txtFind's text.
			if (e.Key == Key.Return) {
				ControlsUtil.PerformClick(btnQuery);
				e.Handled = true;
			}
		}

		// 검색 설정
		private void btnFindSetup_Click( object sender, RoutedEventArgs e ) {
			m_FindSetupWindow.ShowDialog(btnFindSetup);
		}

		// 품명 group_cate1
		private void cmbProdCate_SelectionChanged( object sender, SelectionChangedEventArgs e ) {
			if (e.RemovedItems.Count == 0) {
				return;
			}
			ControlsUtil.PerformClick(btnQuery);
		}

		// 상품코드 카테고리
		private void btnProdCate_Click(object sender, RoutedEventArgs e) {
			// Opens the category picker in search mode; setting cmbProdCate.SelectedValue fires
			// its SelectionChanged handler, which re-queries.
			ProductCategoryPopUpWindow dialog = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
			dialog.Owner = Owner;
			bool? res = dialog.ShowDialog();
			if (res == true)
			{
				cmbProdCate.SelectedValue = dialog.Code2_Sub_Result;
			}
		}

		// 품명 group_cate2
		private void cmbProdCate2_SelectionChanged( object sender, SelectionChangedEventArgs e ) {
			if (e.RemovedItems.Count == 0) {
				return;
			}
			ControlsUtil.PerformClick(btnQuery);
		}

		// 품명 group_cate3
		private void cmbProdCate3_SelectionChanged( object sender, SelectionChangedEventArgs e ) {
			if (e.RemovedItems.Count == 0) {
				return;
			}
			ControlsUtil.PerformClick(btnQuery);
		}

		/// <summary>
		/// Re-queries after any buy-customer lookup, whether it succeeded or not.
		/// </summary>
		private void fbBuyCustomers_AfterFind( object sender, bool succ ) {
			ControlsUtil.PerformClick(btnQuery);
		}

		// 전체등록
		private void chkSelectAll_Click( object sender, RoutedEventArgs e ) {
			// Needs a non-empty result, because the bulk update in DataRegistAll uses the same
			// filters as the shown query.
			if (m_dtTable == null) {
				MsgBox.ShowInformation(Properties.Resources.Str05211);
				return;
			}
			if (m_dtTable.Rows.Count <= 0) {
				MsgBox.ShowInformation(Properties.Resources.Str05211);
				return;
			}

			this.Cursor = System.Windows.Input.Cursors.Wait;
			// Checked means register all filtered rows (b.hidden = 0). Answering No puts the
			// checkbox back to its previous state and resets the cursor before returning.
			if (chkSelectAll.IsChecked == true) {
				if (MsgBox.ShowYesNo(Properties.Resources.Str05216 + "\n\n" + Properties.Resources.Str05213, Properties.Resources.Str00468) == System.Windows.MessageBoxResult.No) {
					chkSelectAll.IsChecked = false;
					this.Cursor = System.Windows.Input.Cursors.Arrow;
					return;
				}

				chkSelectAll.Content = Properties.Resources.Str05215;
				DataRegistAll(true);
			}
			else {
				// Unchecking unregisters all filtered rows; the checkbox caption is swapped so it
				// names the action the next click will take.
				if (MsgBox.ShowYesNo(Properties.Resources.Str05217 + "\n\n" + Properties.Resources.Str05213, Properties.Resources.Str05215) == System.Windows.MessageBoxResult.No) {
					chkSelectAll.IsChecked = true;
					this.Cursor = System.Windows.Input.Cursors.Arrow;
					return;
				}
				chkSelectAll.Content = Properties.Resources.Str00468;
				DataRegistAll(false);
			}
			this.Cursor = System.Windows.Input.Cursors.Arrow;
		}

		// 그리드에 변경된 값을 데이터에 적용
		private void dataviewSet_CellValueChanging( object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e ) {
			// Ignores changes raised without a routed event; user edits of the hidden checkbox
			// reach DataRegist with the grid row handle.
			if (e.RoutedEvent == null) {
				return;
			}
			DataRegist(e.RowHandle);
		}

		private void dataviewSet_RowDoubleClick( object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e ) {			
		}

		// 조회여부
		private void cmbHideData_SelectionChanged( object sender, SelectionChangedEventArgs e ) {
			// Persists the chosen index so InitControls restores it next time; with no selected
			// value it rewrites the stored index or "0". The query runs by raising Click directly
			// on btnQuery.
			if (e.RemovedItems.Count == 0 || cmbHideData.Items.Count == 0) {
				return;
			}

			if (cmbHideData.SelectedValue != null) {
				m_cfgForm.SetValue("cmbHideData", cmbHideData.SelectedIndex.ToString());
			}
			else {
				m_cfgForm.SetValue("cmbHideData", m_cfgForm.GetValue("cmbHideData", "0"));
			}
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		// 상태구분
		private void cmbState_SelectionChanged( object sender, SelectionChangedEventArgs e ) {
			// Same persistence as cmbHideData, under the key cmbState; index 1 later filters
			// b.hidden = 0 and index 2 filters b.hidden = 1.
			if (e.RemovedItems.Count == 0 || cmbHideData.Items.Count == 0) {
				return;
			}

			if (cmbState.SelectedValue != null) {
				m_cfgForm.SetValue("cmbState", cmbState.SelectedIndex.ToString());
			}
			else {
				m_cfgForm.SetValue("cmbState", m_cfgForm.GetValue("cmbState", "0"));
			}
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		// 컨트롤 초기화
		private bool InitControls() {
         // A false result from LoadedCommon makes the Loaded handler close the form.
         if (LoadedCommon(m_cfgForm) == false) {
				return false;
			}

			// 사업장
			if (GVar.ConfigDB.AddonOfficesDirector) {
				// With the offices-director add-on, the office list comes from the director office
				// kind; either way it preselects the login user's office.
				FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, (int)OfficesTable.OfficeKindType.OfficesDirector), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
			}
			else {
				FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, (int)OfficesTable.OfficeKindType.Offices), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
			}
			// Non-admin users stay on their own office because the combo is disabled.
			if (GVar.LoginUser.IsAdmin == false) {
				cmbOffice.IsEnabled = false;
			}

			// 상품군
			FillComboBoxUtil.Fill(cmbProdCate, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL, null);


			// 품명 그룹분류1
			FillComboBoxUtil.Fill(cmbProdCate2, ProductCategoryGroupTable.GetFillComboBoxData("product_category2"), Properties.Resources.Str02258, null);

			// 품명 그룹분류2
			FillComboBoxUtil.Fill(cmbProdCate3, ProductCategoryGroupTable.GetFillComboBoxData("product_category3"), Properties.Resources.Str02259, null);

			// 조회여부
			cmbHideData.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbHideData", "1"));

			// 상태 구분
			cmbState.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbState", "0"));

			// 검색 설정
			m_FindSetupWindow.AddA("a.code1", Properties.Resources.Str00270, FindSetupWindow.OperatorType.EQUAL, false);
			// Registers the product master columns the find setup can search; each column has an
			// equality or LIKE operator used when GetSQL builds the condition from txtFind's text.
			m_FindSetupWindow.AddA("a.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.EQUAL, false);
			m_FindSetupWindow.AddA("a.pce_bcode1", Properties.Resources.Str00082, FindSetupWindow.OperatorType.LIKE, false);
			m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE, true);
			m_FindSetupWindow.AddA("a.norm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.LIKE, false);
			m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00106, FindSetupWindow.OperatorType.LIKE, false);
			m_FindSetupWindow.AddA("a.unit", Properties.Resources.Str00070, FindSetupWindow.OperatorType.LIKE, false);

			// 리스트 갱신
			m_FindSetupWindow.LoadRecentSetting();
			// LoadRecentSetting restores the previously chosen search columns after all candidates
			// are added, so it needs the AddA calls to run first.
			m_FindSetupWindow.Owner = Owner;

			// 매입고객
			CustomersFindWindow.Params tpA = new CustomersFindWindow.Params();
			tpA.IsAllowMultiSelect = true;
			// Needs an office already selected in cmbOffice; the buy-customer finder is limited to
			// that office code.
			tpA.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
			tpA.BizMode = BizMode.BUY;

			fbBuyCustomers.Parms = tpA;

			List<KeyValuePair<int, string>> lst3 = new List<KeyValuePair<int, string>>();
			// The index of each entry drives the tax filter in DataQuery: index 0 adds no filter,
			// and index n filters a.tax_yn = n - 1 (index 3 gives tax_yn = 2).
			lst3.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05470));	// 전체
			lst3.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05472));	// 관심상품
			lst3.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str05462));	// 과세
			lst3.Add(new KeyValuePair<int, string>(3, Properties.Resources.Str05463));	// 면세
			cmbProdVat.ItemsSource = lst3;
			cmbProdVat.SelectedIndex = 0;

			// The saved expander state is stored with bool.ToString, so bool.Parse reads back
			// "True" or "False".
			expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue("expander1", false.ToString()));

			// 스프레드
			InitSpread();

			return true;
		}

		// 스프레드 초기화
		private void InitSpread() {

         // Applies the stored grid style and layout before the price columns get their decimal
         // places from OptPriceDecNum.
         dataGrid1.SetMjStyle(m_cfgGrid, this);

			dataGrid1.SetColumnTypeNumber("buyprice", GVar.ConfigDB.OptPriceDecNum);
			dataGrid1.SetColumnTypeNumber("saleprice", GVar.ConfigDB.OptPriceDecNum);

			// Without buy-price permission the column is both hidden and removed from the column
			// chooser, so the user cannot show it again.
			if (!GVar.Auth.IsShowBuyPrice) {
				dataGrid1.Columns.GetColumnByFieldName("buyprice").Visible = false;
				dataGrid1.Columns.GetColumnByFieldName("buyprice").ShowInColumnChooser = false;
			}
		}

		private void expander1_Collapsed(object sender, RoutedEventArgs e)
		{
			// Both expander events store the current IsExpanded value, so the saved state matches
			// the last toggle.
			m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
		}

		private void expander1_Expanded(object sender, RoutedEventArgs e)
		{
			m_cfgForm.SetValue("expander1", expander1.IsExpanded.ToString());
		}

		// 데이터 검색
		private void DataQuery() {
			// strInd always starts with " AND a.code > 1", so it is never empty, and Substring(4)
			// drops the leading " AND" to leave " a.code > 1 ...".
			string sql = this.GetSqlSelect();
			string strInd = string.Empty;

			// 스페이스 바는 포함되면 않됨
			strInd = " AND a.code > 1";	

			// 조회 여부
			if (cmbHideData.SelectedIndex > 0) {
				// Convert.ToBoolean(index - 1) makes index 1 format as "False" and index 2 as
				// "True", so the SQL reads a.hidden = False or a.hidden = True; index 0 adds no
				// filter.
				strInd = strInd + string.Format(" AND a.hidden = {0}", Convert.ToBoolean(cmbHideData.SelectedIndex - 1));
			}
			if (cmbState.SelectedIndex == 1)
			{ strInd = strInd + string.Format(" AND b.hidden = {0}", 0); }
			else if (cmbState.SelectedIndex == 2)
			{ strInd = strInd + string.Format(" AND b.hidden = {0}", 1); }

			// 찾을 내용
			if ((txtFind.Text != string.Empty) && (m_FindSetupWindow.SelCount() > 0)) {
				// The text filter applies only when at least one search column is selected in the
				// find setup; the generated conditions are wrapped in parentheses so their ORs
				// stay grouped under the AND.
				strInd = strInd + string.Format(" AND ({0})", m_FindSetupWindow.GetSQL(txtFind.Text, false));
			}

			// 품명 분류
			if (cmbProdCate.SelectedIndex > 0) {
				// Prefix match on the category code2: an embedded apostrophe is doubled so the
				// value stays inside the quoted literal, e.g. AB becomes LIKE 'AB%'.
				strInd = strInd + " AND c.code2 LIKE '" + cmbProdCate.SelectedValue?.ToString().Replace("'", "''") + "%'";
			}

			//품명1
			if (cmbProdCate2.SelectedIndex > 0) {
				strInd = strInd + string.Format(" AND a.prod_cate_code2 = {0}", cmbProdCate2.SelectedValue);
			}

			// 품명2
			if (cmbProdCate3.SelectedIndex > 0) {
				strInd = strInd + string.Format(" AND a.prod_cate_code3 = {0}", cmbProdCate3.SelectedValue);
			}

			// 매입처
			if ((fbBuyCustomers.ResultMutiCode == "" || fbBuyCustomers.ResultMutiCode == null)) {
				// A multi-select result wins over the single code; ResultMutiCode is appended
				// right after the column name, so it must carry its own operator and operand.
				if (fbBuyCustomers.Code != "" && fbBuyCustomers.Code != null) {
					strInd = strInd + string.Format(" AND b.cust_buy_code_d = {0}", fbBuyCustomers.Code);
				}
			}
			else {
				strInd = strInd + string.Format(" AND b.cust_buy_code_d {0}", fbBuyCustomers.ResultMutiCode);
			}

			// 과세여부
			if (cmbProdVat.SelectedIndex > 0) {
				strInd = strInd + " AND a.tax_yn = " + (cmbProdVat.SelectedIndex - 1).ToString();
			}

			if (strInd != string.Empty) {
				// Example: " AND a.code > 1 AND a.tax_yn = 1" becomes " WHERE a.code > 1 AND
				// a.tax_yn = 1".
				sql = sql + " WHERE" + strInd.Substring(4);
			}

			sql += " ORDER BY a.code1 ";

			// Disposes the previous result before replacing it; the new table gets a primary key
			// on code, which GetDataRow's Select lookups rely on.
			m_dtTable?.Dispose();
			m_dtTable = GVar.Db.GetDataTable(sql);

			GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code" });
			dataGrid1.ItemsSource = m_dtTable;

			// 자료가 있으면 포커스를 그리드로 보낸다.
			if (m_dtTable.Rows.Count > 0) {
				dataGrid1.View.Focus();
			}
		}

		// Sql Select 문자열 반환 : a - product_m, b - product_d, c - product_category
		private string GetSqlSelect() {
			// The selected hidden column inverts b.hidden (0 becomes 1), so a checked grid cell
			// means the product is registered for the office.
			string sql = " select a.code, a.code1, a.code2, a.pce_bcode1, a.name, a.norm, a.remarks, ";
			sql += " b.pcode, b.ocode, b.buyprice, b.saleprice, b.baseprice,";
			sql += " b.sale_charge_code, b.pointrate, ";
			sql += " case when b.hidden = 0 then 1 else 0 end as hidden,";

			// makeprice is selected only with the AddonJejoPro add-on, so grid columns bound to it
			// get no data otherwise.
			if (GVar.ConfigDB.AddonJejoPro) {
				sql += " b.makeprice, ";
			}

			sql += " a.hidden as hidden_mast, ";
			sql += " b.data_updated, b.data_updater ";
			sql += " , h.name AS tax_name ";
			sql += " , c.cate1_name, c.cate2_name, c.name as cate3_name";
			sql += " , c2.name as prod_cate_name2, c3.name as prod_cate_name3";
			sql += " from product_m a ";
			// All joins are inner joins, so a product without a product_d row for the selected
			// office, or without matching category, category2, category3 or tax-name rows, is left
			// out of the result.
			sql += " inner join product_d b on (a.code = b.pcode and b.ocode =  " + cmbOffice.SelectedValue?.ToString() + ")";
			sql += " inner join product_category c on a.prod_cate_code = c.code";
			sql += " inner join product_category2 c2 on a.prod_cate_code2 = c2.code";
			sql += " inner join product_category3 c3 on a.prod_cate_code3 = c3.code";
			sql += " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " as h on (a.tax_yn = h.code and h.cate_code = 4" + GMod.GetTransWhr("h") + ")";

			return sql;
		}

		// 데이터 등록 - 단일 row
		private void DataRegist(int _rowIndex) {
			// Reads the hidden cell while it is still changing and passes 1 when it is checked, 0
			// otherwise, to DataSave.
			if (Convert.ToBoolean(dataGrid1.GetCellValue(_rowIndex, "hidden")) == true) {
				DataSave(_rowIndex, 1);
			} 
			else {
				DataSave(_rowIndex, 0);
			}
		}

		// 데이터 저장 - 단일 row
		private bool DataSave(int _rowIndex, int _iValue) {

			// Returns false with a message when the grid row has no unique DataRow with the same
			// code.
			DataRow tNrow = GetDataRow(_rowIndex);

			if (tNrow == null) {
				MessageBox.Show(Properties.Resources.Str05307, Properties.Resources.Str01055);
				return false;
			}

			// Writes the value and the user code, marks the row unchanged, then hands it to
			// UpdateProductHidden; a failed update returns false before the grid cell is touched.
			tNrow["hidden"] = _iValue;
			tNrow["data_updater"] = GVar.LoginUser.UserCode;
			tNrow.AcceptChanges();

			if (!m_dbObject.UpdateProductHidden(tNrow)) {
				return false;
			}

			// 그리드 반대값 표시
			if (_iValue == 0) {
				dataGrid1.SetCellValue(_rowIndex, "hidden", true);
			}
			else {
				dataGrid1.SetCellValue(_rowIndex, "hidden", false);
			}

			return true;
		}

		// 전체 등록 및 해제
		private void DataRegistAll( bool _isAdd ) {
			// 전체 원장 업로드
			if (GVar.Db.ExecuteNonQuery(this.GetSqlUpdate(_isAdd)) < 0) {
				MessageBox.Show(Properties.Resources.Str05308, Properties.Resources.Str01055);
				return;
			}
			this.DataQuery();
		}

		// 그리드 행에서 해당 데이터 테이블의 DataRow 받아오기
		private DataRow GetDataRow( int _rowIndex ) {
			DataRow tNrow = null;

         string tStr_Code;

         string strInd = string.Empty;

			// Matches the grid row to m_dtTable by the code column and returns null unless exactly
			// one row matches.
			tStr_Code = ((dataGrid1.GetCellValue(_rowIndex, "code")).ToString());

			strInd = " code = " + tStr_Code;

			DataRow[] tNrows = m_dtTable.Select(strInd);

			if (tNrows.Length == 1) {
				tNrow = tNrows[0];
			}

			return tNrow;
		}

		// 전체 원장 등록 및 해제 SQL 문
		private string GetSqlUpdate( bool _bSetYn ) {
         string sql = string.Empty;
         string strInd = string.Empty;

			sql = "";
			// The joins are nested in parentheses and the bulk SET goes on product_d. _bSetYn true
			// writes b.hidden = 0, which the select shows as checked, and the update also stamps
			// data_updater.
			sql = " update ((product_m as a ";
			sql = sql + " INNER JOIN product_d as b ON (a.code = b.pcode AND b.ocode = " + cmbOffice.SelectedValue?.ToString() + "))";
			sql += " INNER JOIN product_category as c ON a.prod_cate_code = c.code) ";
			sql += " set ";
			if (_bSetYn) {
				sql += " b.hidden = 0 ";
			}
			else {
				sql += " b.hidden = 1 ";
			}

			sql = sql + ", b.data_updater = " + GVar.LoginUser.UserCode.ToString();

			// The filters below repeat DataQuery's WHERE clause, so any change to one must be made
			// in the other, or the bulk update will hit rows the grid does not show.
			strInd = " AND a.code > 1";

			// 조회 여부
			if (cmbHideData.SelectedIndex > 0) {
				strInd = strInd + string.Format(" AND a.hidden = {0}", Convert.ToBoolean(cmbHideData.SelectedIndex - 1));
			}
			if (cmbState.SelectedIndex == 1) { strInd = strInd + string.Format(" AND b.hidden = {0}", 0); }
			else if (cmbState.SelectedIndex == 2) { strInd = strInd + string.Format(" AND b.hidden = {0}", 1); }


			// 찾을 내용
			if ((txtFind.Text != string.Empty) && (m_FindSetupWindow.SelCount() > 0)) {
				strInd = strInd + string.Format(" AND ({0})", m_FindSetupWindow.GetSQL(txtFind.Text, false));
			}

			// 품명 분류
			if (cmbProdCate.SelectedIndex > 0) {
				strInd = strInd + " AND c.code2 LIKE '" + cmbProdCate.SelectedValue?.ToString().Replace("'", "''") + "%'";
			}

			//품명1
			if (cmbProdCate2.SelectedIndex > 0) {
				strInd = strInd + string.Format(" AND a.prod_cate_code2 = {0}", cmbProdCate2.SelectedValue);
			}

			// 품명2
			if (cmbProdCate3.SelectedIndex > 0) {
				strInd = strInd + string.Format(" AND a.prod_cate_code3 = {0}", cmbProdCate3.SelectedValue);
			}

			// 매입처
			if ((fbBuyCustomers.ResultMutiCode == "" || fbBuyCustomers.ResultMutiCode == null)) {
				if (fbBuyCustomers.Code != "" && fbBuyCustomers.Code != null) {
					strInd = strInd + string.Format(" AND b.cust_buy_code_d = {0}", fbBuyCustomers.Code);
				}
			}
			else {
				strInd = strInd + string.Format(" AND b.cust_buy_code_d {0}", fbBuyCustomers.ResultMutiCode);
			}

			// 과세여부
			if (cmbProdVat.SelectedIndex > 0) {
				strInd = strInd + " AND a.tax_yn = " + (cmbProdVat.SelectedIndex - 1).ToString();
			}
			if (strInd != string.Empty) {
				sql = sql + " WHERE" + strInd.Substring(4);
			}

			return sql;
		}

		private void btnCopy_Click( object sender, RoutedEventArgs e ) {
		}

		// 여러게 선택 했을떄 미등록건 등록 및 등록건 미등록 (스프래드 시트용)
		private void ChangeMutilRowState() {
			// Acts only when more than one row is selected, so a plain single click never toggles
			// rows here.
			if (dataGrid1 == null) { return; }
			if (dataGrid1.SelectedItems == null) { return; }
			if (dataGrid1.SelectedItems.Count <= 1) { return; }

			ProgressDialog dialog = new ProgressDialog();
			dialog.Show(this.Owner, Properties.Resources.Str05232, dataGrid1.SelectedItems.Count);

			// Iterates a copy of the selection. For each row it saves the row's current hidden
			// value and then sets the row's hidden to the other value; the save results are not
			// checked.
			foreach (DataRowView tRow in dataGrid1.SelectedItems.OfType<DataRowView>().ToList()) {
				dialog.Increase();

				if (Convert.ToBoolean(tRow.Row["hidden"])) {
					DataSaveMutilRow(tRow.Row, 1);
					tRow.Row["hidden"] = 0;
				}
				else {
					DataSaveMutilRow(tRow.Row, 0);
					tRow.Row["hidden"] = 1;
				}
			}
			dialog.Close();
			// Clearing the selection afterwards stops the next mouse-up from toggling the same
			// rows back.
			dataGrid1.SelectedItems.Clear();
		}

		// 데이터 저장 - 단일 row
		private bool DataSaveMutilRow( DataRow _nRow, int _iValue ) {
			
			// Same write order as DataSave, but with no grid cell update; the caller sets the
			// row's hidden value afterwards.
			_nRow["hidden"] = _iValue;
			_nRow["data_updater"] = GVar.LoginUser.UserCode;
			_nRow.AcceptChanges();

			if (!m_dbObject.UpdateProductHidden(_nRow)) {
				return false;
			}
			
			return true;
		}

		// 마우스 다중 선택 (스프래드 시트 용)
		private void dataGrid1_PreviewMouseLeftButtonUp( object sender, MouseButtonEventArgs e ) {
			// Rectangle multi-toggling runs on mouse-up only while the selection rectangle is on,
			// with a wait cursor during the per-row saves.
			if (dataGridView.ShowSelectionRectangle) {
				this.Cursor = System.Windows.Input.Cursors.Wait;
				ChangeMutilRowState();
				this.Cursor = System.Windows.Input.Cursors.Arrow;
			}
		}

		private void dataGridView_ShownEditor( object sender, DevExpress.Xpf.Grid.EditorEventArgs e ) {
			// SelectAll is queued on the dispatcher so it runs after the editor has finished
			// showing; otherwise the editor's own text placement could undo the selection.
			this.Dispatcher.BeginInvoke(new Action(() => {
				e.Editor.SelectAll();
			}));
		}

		// 체크박스 동작
		private void chkShowRectangle_Click( object sender, RoutedEventArgs e ) {
			// Clears any selection before switching modes and saves the checkbox state as "True"
			// or "False" for the next load.
			dataGrid1.SelectedItems.Clear();
			if (chkShowRectangle.IsChecked == false) {
				dataGridView.ShowSelectionRectangle = false;
			}
			else {
				dataGridView.ShowSelectionRectangle = true;
			}

			m_cfgForm.SetValue("chkShowRectangle", chkShowRectangle.IsChecked.ToString());
		}
		
		// 그리드에서 마우스 로컬 버튼 눌린 시
		private void dataGrid1_PreviewMouseLeftButtonDown( object sender, MouseButtonEventArgs e ) {
			// Turns the rectangle off when the current column is hidden, so a click there edits
			// one checkbox instead of starting a multi-row toggle on mouse-up; other columns
			// follow chkShowRectangle.
			if (dataGrid1.CurrentColumn.FieldName == "hidden") {
				dataGridView.ShowSelectionRectangle = false;
				return;
			} 
			if (chkShowRectangle.IsChecked == false) {
				dataGridView.ShowSelectionRectangle = false;
			}
			else {
				dataGridView.ShowSelectionRectangle = true;
			}
		}

		private void chkOptionLock_Click( object sender, RoutedEventArgs e ) {
			// Locking sets the same three control states the Loaded handler restores from the
			// saved chkOptionLock value.
			if (chkOptionLock.IsChecked == true) {
				chkSelectAll.IsEnabled = false;
				chkShowRectangle.IsEnabled = false;
				col_hidden.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
			}
			else {
				chkSelectAll.IsEnabled = true;
				chkShowRectangle.IsEnabled = true;
				col_hidden.AllowEditing = DevExpress.Utils.DefaultBoolean.True;
			}

			m_cfgForm.SetValue("chkOptionLock", chkOptionLock.IsChecked.ToString());
		}

		private void cmbProdVat_SelectionChanged( object sender, SelectionChangedEventArgs e ) {
			// Like the other filter combos, only a user change re-queries; index 0 means no tax
			// filter.
			if (e.RemovedItems.Count == 0) {
				return;
			}

			ControlsUtil.PerformClick(btnQuery);
		}
	}
}
