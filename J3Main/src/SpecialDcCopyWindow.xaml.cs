/*
 * A WPF window that copies a set of special discount rows, passed in as a DataTable, from one
 * customer to other customers the user picks in a grid. The constructor stores the source rows,
 * the source customer and office, and sets the background and authority key from the buy/sale
 * mode. On load, saved filter settings are restored, and once rendered the authority is checked
 * and the first query runs. btnQuery_Click builds the customer query from the filter controls and
 * user permissions, always leaving out the source customer. Saving goes through the selected
 * customers and, for each product code in the source rows, updates the matching special_dc row or
 * inserts one, stopping at the first failure.
 */
namespace J3Main {
	using System;
	using System.Windows;
	using System.Windows.Input;
	using System.Windows.Controls;
	using MjLib;
	using J3Main.DbObject;
	
	using J3Main.Modules;
	using J3Main.Properties;

	[System.ComponentModel.DesignTimeVisible(false)]
	public partial class SpecialDcCopyWindow : Window {

		/// <summary>
		/// Supplies the GetNewRow, InsertRow and UpdateRow calls used when saving copied discounts.
		/// </summary>
		private SpecialDcTable m_dbObject;
		/// <summary>
		/// Customer rows bound to the grid; each query disposes the previous table and replaces it.
		/// </summary>
		private System.Data.DataTable m_dtTable;
		/// <summary>
		/// Result of the latest Check_Save_Mode lookup: Copy_Special updates its first row or uses
		/// it as the schema for a new row, so the lookup must run just before each use.
		/// </summary>
		private System.Data.DataTable m_dtTable_Save;

		private MjLib.IConfigManager m_cfgForm;
		private MjLib.IConfigManager m_cfgGrid;

		private BizMode m_BizMode;
		/// <summary>
		/// 0 for BUY, 1 for SALE, 2 for BOTH; it is set in Window_Loaded and drives both the
		/// query's biztype filter and the biztype written to saved rows.
		/// </summary>
		private int m_BizMode_int;

		/// <summary>
		/// Source discount rows to copy; the columns read are nidx, pcode, dc, start_date and
		/// end_date.
		/// </summary>
		private System.Data.DataTable m_dtSP;
		/// <summary>
		/// Code of the customer being copied from; the query excludes it, so it can never be a
		/// target.
		/// </summary>
		private int m_strPreCode;
		private string m_strPreName;

		/// <summary>
		/// Office filter for the query: a value above -1 adds an ocode condition, and changing the
		/// office combo replaces it.
		/// </summary>
		private int m_strPreOCode;

		private string m_Title_Name = string.Empty;

		private int ocode = -1;

		public SpecialDcCopyWindow(BizMode _bizMode
		                           , System.Data.DataTable _dtTable
		                           , string _preName, int _PreCode, int _PreOcode ) {
			InitializeComponent();
			m_BizMode = _bizMode;
			m_dtSP = _dtTable;

			m_strPreName = _preName;
			m_strPreCode = _PreCode;
			
			m_strPreOCode = _PreOcode;
			
			// The form config is keyed by the class name and the grid config by the form config's
			// ID; both are read on load and written back on close or when a filter changes.
			m_dbObject = new SpecialDcTable(GVar.Db);
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

			// BOTH matches no case here, so that mode gets no background and keeps an empty
			// authority key for Window_ContentRendered.
			switch (m_BizMode) {
				case BizMode.BUY:
					ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
					m_Title_Name = "SpecialDcManageUC_BUY";
					break;
				case BizMode.SALE:
					ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);
					m_Title_Name = "SpecialDcManageUC_SALE";
					break;
			}


			InitControls();
		}
		
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// If the shared load check fails, the window closes before any controls are set up.
			if (!GMod.WindowLoadedCommon(this, m_cfgForm)) {
				Close();
				return;
			}

			this.InitSpread();
			
			txtPreName.Content = m_strPreName;
			
			switch (m_BizMode) {
				case BizMode.BUY:
					m_BizMode_int = 0;
					break;
				case BizMode.SALE:
					m_BizMode_int = 1;
					break;
				case BizMode.BOTH:
					m_BizMode_int = 2;
					break;
			}

			//Other Config...
			if (m_cfgForm.GetValue("chkHide", false.ToString()) == false.ToString()) {
				chkHide.IsChecked = false;
			} else {
				chkHide.IsChecked = true;
			}

			// Setting the index here changes it from nothing selected, so the SelectionChanged
			// handler sees no removed items and neither saves nor queries.
			cmbCustomerType.SelectedIndex = int.Parse(m_cfgForm.GetValue("cmbCustomerType", "0"));
		}
		
		private void InitSpread() {
			dataGrid1.SetMjStyle(m_cfgGrid, this);
		}
		
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			GMod.WindowClosingCommon(this, m_cfgForm);
			dataGrid1.MjSaveLayout();
		}
		
		private void Window_ContentRendered(object sender, EventArgs e)
		{
			// Authority is checked after rendering so that a failed check closes a window that is
			// already shown; the key is the module name chosen in the constructor.
			if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.INPUT)) {
				Close();
				return;
			}

			// With this add-on enabled, only users whose office code is 1 may use the window.
			if (GVar.ConfigDB.AddonHanForYu) {
				if (GVar.LoginUser.OfficeCode != 1) {
					MessageBox.Show("해당기능은 본사에서만 가능합니다.", "확인");
					Close();
					return;
				}
			}

			// Runs the first query through the query button's click handler.
			this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// F2 saves, F5 queries and Escape closes, each only with no modifier keys; with a
			// modifier the key is left unhandled.
			switch (e.Key) {
				case Key.F2:
					if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
					ControlsUtil.PerformClick(this.btnSave);
					e.Handled = true;
					break;
				case Key.F5:
					if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
					ControlsUtil.PerformClick(this.btnQuery);
					e.Handled = true;
					break;
				case Key.Escape:
					if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
					ControlsUtil.PerformClick(this.btnClose);
					e.Handled = true;
					break;
			}
		}

		// 컨트롤 초기화
		private void InitControls() {
			//Office
			FillComboBoxUtil.Fill(this.cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false), FillComboBoxUtil.TopItemType.ALL
			                      , GVar.LoginUser.OfficeCode);

			if (ocode != -1) {
				this.cmbOfficeCategory.SelectedValue = ocode;
			}


			//ADMIN 이면 지사변경 가능하도록
			if (GVar.LoginUser.IsAdmin) {
				// Non-admin users keep the office combo in whatever enabled state the layout sets.
				this.cmbOfficeCategory.IsEnabled = true;
			}
			
			//거래처 분류
			FillComboBoxUtil.Fill(this.cmbCustCateCode, CustomerCategoryTable.GetFillComboBoxData("customer_category"), Properties.Resources.Str01661, null);
			
			//지역
			FillComboBoxUtil.Fill(this.cmbCustCate2Code, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), Properties.Resources.Str01663, null);

			//채널
			FillComboBoxUtil.Fill(this.cmbCustCate3Code, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), Properties.Resources.Str01664, null);

		}
		
		private void btnQuery_Click(object sender, RoutedEventArgs e) {
			var sql = this.GetSqlSelect();
			var whereCond = String.Empty;
			
			// A negative office code adds no office condition, so customers from all offices are
			// listed.
			if (this.m_strPreOCode > -1) {
				whereCond += string.Format(" AND a.ocode = {0}", this.m_strPreOCode);
			}

			// 거래처 옵션
			if (GVar.ConfigDB.AddonMarsaYn) {
				//	거래처 전체 보기 옵션이 체크 되어 있지 않으면
				if (!GVar.Auth.IsEnabledTotalCustomerYn) {
					// Without the total-customer permission, only customers the user is charged
					// with are listed.
					whereCond += string.Format(" AND a.charge_code = {0}", GVar.LoginUser.UserCode);
				}
			} else {
				//	거래처 전체 보기 옵션이 체크 되어 있지 않으면
				if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE) == false) {
					//	전체보기 옵션이 없으면는.......
					// 본인이 영업 담당자이거나 관리 담당 자인경우에만 조회
					whereCond += string.Format(" AND (a.charge_code = {0}", GVar.LoginUser.UserCode);
					// The opening parenthesis from the line above closes here, so the two
					// charge-code tests form one OR group.
					whereCond += string.Format(" OR a.charge_code2 = {0})", GVar.LoginUser.UserCode);
				}
			}
			
			if (chkHide.IsChecked == false) {
				// Hidden customers are left out unless the hide box is checked.
				whereCond += string.Format(" AND a.hidden = {0}", 0);
			}

			// BUY mode drops biztype 1 and any other mode drops biztype 0; for example BUY adds "
			// AND a.biztype <> 1".
			if (m_BizMode_int == 0) {
				whereCond += string.Format(" AND a.biztype <> {0}", 1);	//국내+
			} else {
				whereCond += string.Format(" AND a.biztype <> {0}", 0);	//국내+
			}

			// Index 1 keeps only biztype 2, index 2 leaves it out, and index 0 adds nothing.
			if (cmbCustomerType.SelectedIndex == 1) {
				whereCond += string.Format(" AND a.biztype = {0}", 2);
			} else if (cmbCustomerType.SelectedIndex == 2) {
				whereCond += string.Format(" AND a.biztype <> {0}", 2);
			}
			
			if (this.txtName.Text != String.Empty) {
				// Single quotes in the name are doubled so the LIKE literal stays closed.
				whereCond += string.Format(" AND a.comp_name like '%{0}%' ", this.txtName.Text.Replace("'", "''"));
			}

			//자기 자신 제외 시킴..
			whereCond += string.Format(" AND a.code <> {0}", m_strPreCode);

			// Index 0 is the top "all" item of each category combo and adds no condition.
			if (this.cmbCustCateCode.SelectedIndex > 0) {
				whereCond += string.Format(" AND a.cust_cate_code = {0}", this.cmbCustCateCode.SelectedValue);
			}
			if (this.cmbCustCate2Code.SelectedIndex > 0) {
				whereCond += string.Format(" AND a.cust_cate2_code = {0}", this.cmbCustCate2Code.SelectedValue);
			}
			if (this.cmbCustCate3Code.SelectedIndex > 0) {
				whereCond += string.Format(" AND a.cust_cate3_code = {0}", this.cmbCustCate3Code.SelectedValue);
			}
			
			if (whereCond != string.Empty) {
				// Each condition starts with " AND", so Substring(4) removes the first one; " AND
				// a.hidden = 0 AND a.code <> 12" becomes " WHERE a.hidden = 0 AND a.code <> 12".
				sql = sql + " WHERE" + whereCond.Substring(4);
			}
			
			sql += " ORDER BY a.code";

			if (m_dtTable != null) {
				m_dtTable.Dispose();
			}
			
			m_dtTable = GVar.Db.GetDataTable(sql, true, false);
			this.dataGrid1.ItemsSource = m_dtTable;
			
			if (m_dtTable.Rows.Count == 0) {
				// An empty result is reported only by a brief floating message; the grid still
				// binds to the empty table.
				MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
			}
			
		}
		
		//String Select
		private string GetSqlSelect() {
			// The left join keeps customers with no category, whose category name is then null;
			// callers add WHERE and ORDER BY.
			return @"select a.code, a.code1, a.cust_cate_code, b.name as cust_cate_name ,a.comp_name, a.comp_alias, a.remarks, a.hidden " +
				" from customers a " +
				" left join customer_category b on a.cust_cate_code = b.code ";
		}
		
		private void btnSave_Click(object sender, RoutedEventArgs e) {
			this.Cursor = System.Windows.Input.Cursors.Wait;

			Copy_Special_Mast();

			this.Cursor = System.Windows.Input.Cursors.Arrow;
		}
		
		#region Data Save
		
		private void Copy_Special_Mast() {
			var cnt = 0;
			var strComp_name = "";
			var bReturn = false;
			
			strComp_name = "";
			
			cnt = dataGrid1.SelectedItems.Count;

			// With no customers selected, nothing is copied and no confirmation is asked.
			if (cnt == 0) {
				MsgBox.ShowInformation(Properties.Resources.Str04419);
				return;
			}
			
			// One target gives "[name]"; several give the first name plus the count of the others,
			// e.g. 3 selected shows the first name with 2, and the loop breaks after that first
			// row.
			foreach (System.Data.DataRowView dr0 in dataGrid1.SelectedItems) {
				strComp_name = dr0.Row["comp_name"].ToString();
				
				if (dataGrid1.SelectedItems.Count > 1) {
					strComp_name = "[" + strComp_name + Properties.Resources.Str04418 + "" + (dataGrid1.SelectedItems.Count - 1) + Properties.Resources.Str04417;	//전체
					break;
				} else {
					strComp_name = "[" + strComp_name + "]";
				}
			}
			
			var msg = string.Format(Properties.Resources.Str05391, strComp_name);
			
			//복사하시겠습니까? 확인 
			if (MsgBox.ShowYesNo(msg, Properties.Resources.Str05394) == MessageBoxResult.No) {
				return;
			}

			var dlg = new MjWpfForms.ProgressDialog();
			// The progress maximum is the number of selected customers, advanced once per
			// customer.
			dlg.Show(this.Owner, Properties.Resources.Str05393, double.Parse(cnt.ToString()));
			
			// Customers copied before a failure stay saved; the loop only stops for the rest.
			foreach (System.Data.DataRowView dr in dataGrid1.SelectedItems) {
				bReturn = Copy_Special(int.Parse(dr.Row["code"].ToString()));
				dlg.Increase();
				if (bReturn == false) {
					dlg.Close();
					break;
				}
			}


			dlg.Close();
			
			// Any failed customer gives a single save-failure message, and the success message is
			// skipped.
			if (bReturn == false) {
				MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
				return;
			}

			MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner );
		}
		
		/// <summary>
		/// Copies the source discount rows onto one target customer and returns false as soon as an
		/// assign, update or insert fails.
		/// </summary>
		private bool Copy_Special(int _Code) {
			var i = 0;
			System.Data.DataRow dtRow_A = null;
			System.Data.DataRow dtRow = null;
			
			var iMaxRow = m_dtSP.Rows.Count;
			iMaxRow = iMaxRow - 1;
			
			for (i = 0; i < (iMaxRow); i++) {
				dtRow_A = m_dtSP.Rows[i];
				// Source rows with a null nidx are not copied.
				if (dtRow_A["nidx"] != DBNull.Value) {
					//Insert or Update
					if (Check_Save_Mode(_Code, int.Parse(dtRow_A["pcode"].ToString())) == true) {
						//Update
						dtRow = m_dtTable_Save.Rows[0];
						
						if (AssignData(dtRow, dtRow_A, _Code, int.Parse(dtRow_A["pcode"].ToString())) == false) {
							return false;
						}
						
						if (m_dbObject.UpdateRow(dtRow, true) == false) {
							return false;
						}
					} else {
						//Insert
						dtRow = m_dbObject.GetNewRow(m_dtTable_Save);
						
						if (AssignData(dtRow, dtRow_A, _Code, int.Parse(dtRow_A["pcode"].ToString())) == false) {
							return false;
						}
						
						if (m_dbObject.InsertRow(dtRow, true) == false) {
							return false;
						}
					}
				}
			}
			
			return true;
			
		}
		
		//INSERT OR UPDATE 체크하기..
		private bool Check_Save_Mode(int _Code, int _Pcode) {
			// Finds existing rows for the target customer, the window's biztype and the product;
			// returning true means Copy_Special updates the first of them.
			var strCommand = @" SELECT a.nidx, a.pcode, a.ccode, a.biztype, a.dc, a.start_date, a.end_date, a.remarks, " +
				" a.data_created, a.data_creator, a.data_updated, a.data_updater " +
				" FROM special_dc a";

			strCommand = strCommand + " WHERE a.ccode = " + _Code.ToString();
			strCommand = strCommand + " and a.biztype = " + m_BizMode_int.ToString();
			strCommand = strCommand + " and a.pcode = " + _Pcode.ToString();
			
			
			if (m_dtTable_Save != null) {
				m_dtTable_Save.Dispose();
			}
			
			m_dtTable_Save = GVar.Db.GetDataTable(strCommand, true, false);
			
			if (m_dtTable_Save.Rows.Count > 0) {
				//Update
				return true;
			} else {
				//Insert
				return false;
			}
		}

		/// <summary>
		/// Copies the discount fields of a source row into a target row, tagging it with the target
		/// customer, the product and the window's biztype; it always returns true.
		/// </summary>
		private bool AssignData(System.Data.DataRow dtRow, 
		                        System.Data.DataRow dtRow_A, int _Code, int _Pcode)
		{
		
			// nidx is set to its own value, so an updated row keeps its key.
			TableBase.ChangedAssign(dtRow, "nidx",   dtRow["nidx"] );
			TableBase.ChangedAssign(dtRow, "pcode",  _Pcode );
			TableBase.ChangedAssign(dtRow, "ccode",  _Code);
			TableBase.ChangedAssign(dtRow, "biztype", m_BizMode_int);
			
			// A null dc also gives an empty string from ToString(), so a missing discount is saved
			// as 0.
			if ( dtRow_A["dc"].ToString() == "" || dtRow_A["dc"].ToString() == string.Empty )
				TableBase.ChangedAssign(dtRow, "dc",  0);
			else
				TableBase.ChangedAssign(dtRow, "dc",  dtRow_A["dc"]);
			
			
			TableBase.ChangedAssign(dtRow, "start_date",  dtRow_A["start_date"]);
			TableBase.ChangedAssign(dtRow, "end_date",  dtRow_A["end_date"]);
			// Creator and updater are both set to the current user, on inserts and on updates
			// alike.
			TableBase.ChangedAssign(dtRow, "data_creator", GVar.LoginUser.UserCode);
			TableBase.ChangedAssign(dtRow, "data_updater", GVar.LoginUser.UserCode);
			
			return true;
		}
		#endregion

		
		private void fbCustomers_AfterFind(object sender, bool succ)
		{
			// 조회
			ControlsUtil.PerformClick(btnQuery);
		}
		
		void cmbCustomerType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// A change with no removed item, such as the first selection on load, is neither saved
			// nor queried.
			if(e.RemovedItems.Count == 0) return;

			m_cfgForm.SetValue("cmbCustomerType", cmbCustomerType.SelectedIndex.ToString());
			this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}
		
		private void chkHide_Click(object sender, RoutedEventArgs e) {
			// Stored as "True" or "False", matching the comparison in Window_Loaded.
			m_cfgForm.SetValue("chkHide", chkHide.IsChecked.ToString());
			this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}
		
		private void btnSelectClear_Click(object sender, RoutedEventArgs e) {
			// Begin/EndSelection wrap the change so the grid processes it as one batch.
			dataGrid1.BeginSelection();
			dataGrid1.UnselectAll();
			dataGrid1.EndSelection();
		}
		
		private void btnSelectBan_Click(object sender, RoutedEventArgs e) {
			// Sized to the row count because the selection can hold no more rows than the table.
			var strCodes = new string[m_dtTable.Rows.Count ];
			var cnt = 0;
			var code = 0;
			
			dataGrid1.BeginSelection();
			
			// The codes of the current selection are recorded before SelectAll, so the loop below
			// unselects them and leaves the other rows selected.
			foreach (System.Data.DataRowView dr0 in dataGrid1.SelectedItems) {
				strCodes[cnt] = dr0.Row["code"].ToString();
				cnt++;
			}
			//전체 선택
			dataGrid1.SelectAll();

			// Goes through visible rows by visible index, skipping group rows, and compares each
			// row's code as a string against the saved codes.
			for (var rowHandle = 0; rowHandle < dataGrid1.VisibleRowCount; rowHandle++) {
				var dataSourceIndex = dataGrid1.GetRowHandleByVisibleIndex(rowHandle);

				if (!dataGrid1.IsGroupRowHandle(dataSourceIndex)) {
					code = (int)dataGrid1.GetCellValue(dataSourceIndex, dataGrid1.Columns["code"]);
					for (var i = 0; i < cnt; i++) {
						if (code.ToString() == strCodes[i]) {	//동일하면 선택 해제
							dataGrid1.UnselectItem(dataSourceIndex);
						}
					}
				}
			}
			dataGrid1.EndSelection();
		}

		// 엔터 치면 자동 조회
		private void txtName_KeyDown(object sender, KeyEventArgs e)
		{
			// Enter in the name box runs the query.
			if(e.Key == Key.Return){
				this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
			}
		}
		
		private void btnClose_Click(object sender, RoutedEventArgs e) {
			this.Close();
		}

		void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			if (e.RemovedItems.Count == 0) return;
			// Sets the office filter from the new selection and runs the query again.
			this.m_strPreOCode =  Convert.ToInt32(cmbOfficeCategory.SelectedValue);
			this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		/// <summary>
		/// Changing a customer category filter runs the query again, except on the first selection.
		/// </summary>
		private void cmbCustCateCode_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			if (e.RemovedItems.Count == 0) return;
			ControlsUtil.PerformClick(btnQuery);
		}

		private void cmbCustCate2Code_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			if (e.RemovedItems.Count == 0) return;
			ControlsUtil.PerformClick(btnQuery);
		}

		private void cmbCustCate3Code_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			if (e.RemovedItems.Count == 0) return;
			ControlsUtil.PerformClick(btnQuery);
		}

	}
}
