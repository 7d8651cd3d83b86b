/*
 * Runs a screen for keeping a remark per customer for each product, with a product grid on top of
 * a customer grid. Products are queried by office, category and search text, and the chosen
 * product's code is held in m_Pcode. The customer query uses m_Pcode and LEFT JOINs the saved
 * remarks, so every matching customer shows, with or without a remark. An edit to a customer cell
 * is written to the database at once as an insert or an update, and delete clears the selected
 * rows' remarks. Each grid gets a blank row at the end for adding entries, and the custom sort
 * handlers keep that row last.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using MjLib;
using J3Main.DbObject;
using MjWpfControls;
using MjWpfForms;
using DevExpress.Xpf.Grid;
using J3Main.Modules;
using J3Main.UserControls;



namespace J3Main
{
	/// <summary>
	/// 거래처 상품별 전용비고
	/// </summary>

	[DesignTimeVisible(false)]
	public partial class CustomerProductBigoManageUC : MdiChildCommon
	{
		/// <summary>
		/// Holds the type name, which serves as the key for every GVar.Auth.CheckAuth call on this
		/// screen.
		/// </summary>
		private string m_Title_Name = string.Empty;

		private CustomerXProductBigoTable m_dbObject;														// 자료 Table
		/// <summary>
		/// Customer rows for the product in m_Pcode, plus the blank add row; it is rebuilt by
		/// Search_Special and edited in place by the grid handlers.
		/// </summary>
		private DataTable m_dtTable;																		// 조회될 자료 Data
		/// <summary>
		/// Product rows from Search_Product, plus the blank add row at the last index, which the
		/// sort handler relies on.
		/// </summary>
		private DataTable m_dtTable_Product;																// 상품 자료 Data
		private IConfigManager m_cfgForm;																	// Form Config
		private IConfigManager m_cfgGrid;																	// Grid Config
		/// <summary>
		/// Zero means no product is chosen; Search_Special then empties the customer grid instead
		/// of querying.
		/// </summary>
		private int m_Pcode;																				// 이전터치 상품코드
		/// <summary>
		/// Both office flags are read in Window_Loaded and change the product SQL: one adds a
		/// c.hidden filter, the other adds a category join.
		/// </summary>
		private bool m_bOfficeProdView;																		// 사업장별지정상품만검색 설정
		private bool m_bOfficePCategoryView;																// 사업장별지정상품소분류만검색 설정

		/***********************************************************************************************
		 * Form 초기화
		 * *********************************************************************************************/

		public CustomerProductBigoManageUC()
		{
			InitializeComponent();

			m_dbObject = new CustomerXProductBigoTable(GVar.Db);
			// The form config must exist before the grid config, because the grid config is looked
			// up by the form config's ID.
			m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
			m_Pcode = 0;
			Title = "거래처 상품별 전용비고";
			m_Title_Name = GetType().Name;
		}


		//------------------------------------------------------------------------------------------------
		// Window Load
		//------------------------------------------------------------------------------------------------
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// If the shared load step fails, the screen closes before any combo or grid is set up.
			if (!LoadedCommon(m_cfgForm))
			{
				Close();
				return;
			}

			// The add-on setting only switches the second argument passed to
			// OfficesTable.GetFillComboBoxData; either way the user's own office is preselected
			// next.
			if (GVar.ConfigDB.AddonOfficesDirector)
			{
				FillComboBoxUtil.Fill(cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.NONE);
			}
			else
			{
				FillComboBoxUtil.Fill(cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.NONE);
			}
			cmbOfficeCategory.SelectedValue = GVar.LoginUser.OfficeCode;

			// 관리자라면
			if (GVar.LoginUser.IsAdmin)
			{
				cmbOfficeCategory.IsEnabled = true;
			}

			FillComboBoxUtil.Fill(cmbProduct, ProductCategoryTable.GetFillComboBoxData(true, -1), FillComboBoxUtil.TopItemType.ALL);
			// bool.Parse throws unless the stored text is "True" or "False" (in any case), so a
			// bad config value fails the load.
			m_bOfficeProdView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False"));
            m_bOfficePCategoryView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", "False"));

            searchLimitBox.Setting(m_cfgForm);
			InitSpread();

			// Each search item maps SQL column text to a label, and searchManageBox.GetSQL later
			// builds a condition from these; the barcode item searches three columns at once.
			System.Collections.ArrayList sm = new System.Collections.ArrayList();
			sm.Add(new SearchManageBox.SearchItem("a.code1", Properties.Resources.Str00270));					// 상품코드
			sm.Add(new SearchManageBox.SearchItem("a.name", Properties.Resources.Str00086));					// 상품명
			sm.Add(new SearchManageBox.SearchItem("a.norm", Properties.Resources.Str00083));					// 상품규격
			sm.Add(new SearchManageBox.SearchItem("a.pce_bcode1, a.pce_bcode2, a.pce_bcode3", Properties.Resources.Str00082));	// 상품바코드
			searchManageBox.Setting(sm, 1, m_cfgForm);

			// Multi-select lets the customer finder return ResultMutiCode, which Search_Special
			// prefers over the single Code.
			CustomersFindWindow.Params prm = new CustomersFindWindow.Params();
			prm.IsAllowMultiSelect = true;
			fbCustomer.Parms = prm;

			// The saved category is restored with no removed item in the change, so
			// cmbProduct_SelectionChanged returns early and no query runs until
			// Window_ContentRendered.
			cmbProduct.SelectedValue = m_cfgForm.GetValue("cmbProduct", "-1");
		}


		// Grid Config Load
		private void InitSpread()
		{
			// 상품 Grid
			dataGridProduct.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.DETAIL);

			// 거래처 Grid
			dataGridSpecial.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.DETAIL);
		}



		private void Window_ContentRendered(object sender, EventArgs e)
		{
			// A user without view authority loses the screen here. Without input authority, the
			// three editable columns are locked but querying still works.
			if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.VIEW_OR_USE, false, true))
			{
				Close();
				return;
			}

			if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.INPUT, false, true))
			{
				dataGridProduct.Columns["name"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
				dataGridSpecial.Columns["comp_name"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
				dataGridSpecial.Columns["remarks"].AllowEditing = DevExpress.Utils.DefaultBoolean.False;
			}

			// Raising Click runs btnQuery_Click, so the first query runs only after the auth
			// checks pass.
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}



		//------------------------------------------------------------------------------------------------
		// Window Close 시 모든 리소스 반납
		//------------------------------------------------------------------------------------------------
		private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
		{
			ClosingCommon(m_cfgForm);
			dataGridProduct.MjSaveLayout();
			dataGridSpecial.MjSaveLayout();
		}



		private void Window_MdiTabActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs ea)
		{
			BugFixGridFocus(dataGridProduct, cmbOfficeCategory);
		}



		/***********************************************************************************************
		 * Event 처리
		 * *********************************************************************************************/

		private void dataview_product_ShownEditor(object sender, EditorEventArgs e)
		{
			Dispatcher.BeginInvoke(
				new Action(() =>
				{
					e.Editor.SelectAll();
				}), new object[] { });
		}


		private void dataview_ShownEditor(object sender, EditorEventArgs e)
		{
			Dispatcher.BeginInvoke(
				new Action(() =>
				{
					e.Editor.SelectAll();
				}), new object[] { });
		}

		#region Window_PreviewKeyDown
		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// F-key shortcuts fire only with no modifier keys held, so combinations like Ctrl+F5
			// pass through to other handlers.
			switch (e.Key)
			{
				case Key.F4:			// 행삭제
					if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
					ControlsUtil.PerformClick(btnDel);
					e.Handled = true;
					break;
				case Key.F5:			// 조회
					if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
					ControlsUtil.PerformClick(btnQuery);
					e.Handled = true;
					break;
				case Key.F7:			// 인쇄
					if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
					ControlsUtil.PerformClick(btnPrint);
					e.Handled = true;
					break;
				case Key.F8:			// 엑셀
					if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break;
					ControlsUtil.PerformClick(btnExcel);
					e.Handled = true;
					break;

				case Key.Escape:
					// While either grid has an open editor, Escape is left to that editor to
					// cancel the edit, so it does not close the screen.
					if (dataGridProduct.View.ActiveEditor != null) return;
					if (dataGridSpecial.View.ActiveEditor != null) return;
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(btnClose);
						e.Handled = true;
					}
					break;
			}
		}
		#endregion


		#region btnPrint_Click ( 인쇄 )
		private void btnPrint_Click(object sender, RoutedEventArgs e)
		{
			if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false))
			{
				MsgBox.ShowInformation(Properties.Resources.Str11068);
				return;
			}

			// The flag makes Grid_CellValueChanged return early, so value changes raised while
			// printing are not written to the database; it is cleared once the dialog returns.
			dataGridSpecial.isCellValueChangedNotEvent = true;
			MjDataGridPrintContent mjDataGridPrintContent = new MjDataGridPrintContent();
			mjDataGridPrintContent.Header.Title = Title;
			mjDataGridPrintContent.Header.LeftText = GVar.LoginUser.OfficeName;
			mjDataGridPrintContent.IsLandscape = true;

			dataGridSpecial.PrintDialog(mjDataGridPrintContent, false);
			dataGridSpecial.isCellValueChangedNotEvent = false;
		}
		#endregion


		#region btnExcel_Click ( 엑셀 )
		private void btnExcel_Click(object sender, RoutedEventArgs e)
		{
			// Same guard as printing: cell change events raised during the export must not trigger
			// saves.
			dataGridSpecial.isCellValueChangedNotEvent = true;

			GMod.ExportToExcel(dataGridSpecial, false);
			dataGridSpecial.isCellValueChangedNotEvent = false;
		}
		#endregion


		#region btnClose_Click ( 닫기 )
		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}
		#endregion


		#region btnQuery_Click ( 조회 )
		private void btnQuery_Click(object sender, RoutedEventArgs e)
		{
			Search_Product();
		}


		private void searchManageBox_Query(object sender, EventArgs e)
		{
			ControlsUtil.PerformClick(btnQuery);
		}


		private string GetSqlSelect_Product()
		{
			// Joining product_d gives one row per product and office, and the office filter in
			// Search_Product narrows this to the selected office.
			string sql = " SELECT a.name, a.norm, a.code, a.code1 AS pcode1, a.code2 AS pcode2, a.pce_bcode1," +
						 " c.ocode, c.pcode," +
						 " b.code2, a.data_updater, a.hidden" +
						 " FROM product_m AS a" +
						 " INNER JOIN product_category AS b ON b.code = a.prod_cate_code" +
						 " INNER JOIN product_d AS c ON a.code = c.pcode";
			// When category-by-office mode is on and the selected office has category assignments,
			// the inner join keeps only products in categories assigned to that office.
			if (m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(int.Parse(cmbOfficeCategory.SelectedValue.ToString())))
			{
				sql += " INNER JOIN office_x_product_category i ON i.prod_cate_code = a.prod_cate_code" +
					   " AND i.ocode = " + cmbOfficeCategory.SelectedValue?.ToString();
			}
			return sql;
		}


		/// <summary>
		/// Rebuilds the product grid from the filters, resets the customer side and its labels,
		/// then loads customers for the first product row.
		/// </summary>
		private void Search_Product()
		{
			string sql = GetSqlSelect_Product();
			string where = string.Empty;

			where = where + " AND a.hidden = 0"; ;							// 숨김여부 = 보이기
			// Every condition starts with " AND", and a.hidden is always added, so where is never
			// empty.
			if (cmbOfficeCategory.SelectedIndex > -1)
			{
				where += string.Format(" AND c.ocode = {0}", cmbOfficeCategory.SelectedValue);
			}
            if (m_bOfficeProdView)
            {
                where = where + " AND c.hidden = 0";                            // 사업장 숨김여부 = 보이기
            }
			// Index 0 is the ALL top item, so it adds no filter. Other values are prefix matches
			// on b.code2; for example, a value of 01 matches codes 01, 0102 and 010305.
			if (cmbProduct.SelectedIndex > 0)
			{
				where += " AND b.code2 LIKE '" + cmbProduct.SelectedValue?.ToString().Replace("'", "''") + "%'";
			}

			// 조건 검색창
			if (!searchManageBox.IsEmpty())
			{
				where += string.Format(" AND ({0})", searchManageBox.GetSQL());
			}

			where += " AND a.code <> 1";											// 자료없음 상품코드 제외
			if (where != string.Empty)
			{
				// Substring(4) strips the leading " AND"; for example, " AND a.hidden = 0 AND
				// c.ocode = 3" becomes " WHERE a.hidden = 0 AND c.ocode = 3".
				sql += " WHERE" + where.Substring(4);
			}

			sql += " ORDER BY a.code";
			// The row limit wraps the whole statement after ORDER BY, so it keeps the lowest
			// product codes.
			if (searchLimitBox.IsChecked)
			{
				sql = GVar.Db.MakeSqlLimit(sql, searchLimitBox.GetIntValue());
			}

			// 쿼리 수행후 초기화
			m_Pcode = 0;
			if (m_dtTable != null)
			{
				m_dtTable.Clear();
			}
			dataGridSpecial.ItemsSource = null;
			lab_pcode.Content = Properties.Resources.Str02105;
			lab_pname.Content = Properties.Resources.Str00509;
			lab_norm.Content = Properties.Resources.Str02106;

			if (m_dtTable_Product != null) m_dtTable_Product.Dispose();
			m_dtTable_Product = GVar.Db.GetDataTable(sql, true);
			dataGridProduct.ItemsSource = m_dtTable_Product;

			// The no-rows notice is shown only when search text was entered; an empty list from
			// the combo filters alone stays silent.
			if ((m_dtTable_Product.Rows.Count == 0) && (!searchManageBox.IsEmpty()))           // 검색결과가 없을 경우
			{
				FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
			}

			if (m_dtTable_Product.Rows.Count > 0)
			{
				dataGridProduct.View.Focus();
			}

			// The blank row is added after binding, so it appears as the last grid row where a
			// product can be picked through the name column.
			AddEmptyRow_Product();

			if (m_dtTable_Product.Rows.Count > 0)
			{
				// 첫번째 상품코드 받아서 거래처 비고 조회
				string s_code = m_dtTable_Product.Rows[0]["code"].ToString();
				int code = 0;

				// Only a positive numeric code starts the customer query; a first row with an
				// empty code, such as the blank row, leaves the customer grid cleared.
				if (!string.IsNullOrEmpty(s_code) && int.TryParse(s_code, out code) && code > 0)
				{
					m_Pcode = code;
					Search_Special();
				}
			}
		}


		/// <summary>
		/// Appends the blank product row through ProductTable.GetNewRow and stamps the current user
		/// as updater; name_Validate_product fills it in later.
		/// </summary>
		private void AddEmptyRow_Product()
		{
			ProductTable dbObject = new ProductTable(GVar.Db);
			DataRow newRow = dbObject.GetNewRow(m_dtTable_Product);
			newRow["data_updater"] = GVar.LoginUser.UserCode;
		}


		private string GetSqlSelect_Special()
		{
			// The product code is placed into the SELECT as a literal and used again in the join,
			// so each customer row carries m_Pcode. A customer with no remark gets a null nidx and
			// a savecheck of 'False'.
			return 	  " SELECT" +
					  " IFNULL(b.nidx, 'False') AS savecheck," +
					  " " + m_Pcode.ToString() + " AS pcode," +
					  " a.code AS ccode, a.code1, a.comp_name, a.comp_alias," +
					  " b.nidx, b.remarks," +
					  " b.data_created, b.data_creator, b.data_updated, b.data_updater" +
					  " FROM customers AS a" +
					  " LEFT JOIN customer_x_product_bigo AS b ON (a.code = b.ccode AND b.pcode = " + m_Pcode.ToString() + ")";
		}


		private void Search_Special()
		{
			// With no product chosen, the grid is detached and emptied rather than showing remarks
			// for product 0.
			if (m_Pcode <= 0)
			{
				if (m_dtTable != null)
				{
					m_dtTable.Clear();
				}
				dataGridSpecial.ItemsSource = null;
				return;
			}

			// Sorting is cleared before rebinding, so the new table starts in the SQL order by
			// a.code1.
			dataGridSpecial.ClearSorting();							// Grid Sorting 초기화
			string sql = GetSqlSelect_Special();
			string where = string.Empty;

			if (cmbOfficeCategory.SelectedIndex > -1)
			{
				where += string.Format(" AND a.ocode = {0}", cmbOfficeCategory.SelectedValue);
			}

			// ResultMutiCode is appended straight after "a.code ", so it carries its own operator;
			// a single Code uses equality. A multi-select result takes precedence over a single
			// code.
			if (fbCustomer.ResultMutiCode != null && fbCustomer.ResultMutiCode != string.Empty)
			{
				where += string.Format(" AND a.code {0}", fbCustomer.ResultMutiCode);
			}
			else if (fbCustomer.Code != string.Empty)
			{
				where += string.Format(" AND a.code = {0}", fbCustomer.Code);
			}


			// Unlike the product query, where can be empty here when no office is selected and no
			// customer filter is set.
			if (where != string.Empty)
			{
				sql += " WHERE" + where.Substring(4);
			}

			sql += " ORDER BY a.code1";

			if (m_dtTable != null) m_dtTable.Dispose();
			m_dtTable = GVar.Db.GetDataTable(sql, true);
			dataGridSpecial.ItemsSource = m_dtTable;

			AddEmptyRow_Special();
		}

		private void AddEmptyRow_Special()
		{

			// The blank customer row is added only while a product row with a code is selected;
			// otherwise the grid has no add row and the labels keep their reset text.
			System.Data.DataRowView drv = dataGridProduct.SelectedItem as System.Data.DataRowView;
			if (drv == null)
			{
				return;
			}

			DataRow dr = drv.Row;
			if (dr["code"] == DBNull.Value || dr["code"].ToString() == "")
			{
				return;
			}

			DataRow newRow = m_dbObject.GetNewRow(m_dtTable);
			newRow["pcode"] = m_Pcode;
			newRow["ccode"] = DBNull.Value;
			newRow["data_creator"] = GVar.LoginUser.UserCode;
			newRow["data_updater"] = GVar.LoginUser.UserCode;

			// The labels join their resource caption with the selected product's code1, name and
			// norm; Search_Product resets them to the bare captions.
			lab_pcode.Content = Properties.Resources.Str02105 + " " + dr["pcode1"]?.ToString();
			lab_pname.Content = Properties.Resources.Str00509 + " " + dr["name"]?.ToString();
			lab_norm.Content = Properties.Resources.Str02106 + " " + dr["norm"]?.ToString();
		}
		#endregion

		private void dataGridProduct_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
		{
			// Changes raised without a routed event are ignored, so only real focus moves reload
			// the customer grid.
			if (e.RoutedEvent == null)
			{
				return;
			}

			System.Data.DataRowView drv = e.NewItem as System.Data.DataRowView;
			if (drv != null && drv.Row["code"].ToString() != "")
			{
				// int.Parse throws on a non-numeric code; an empty code, as on the blank row, sets
				// m_Pcode to 0 and the grid clears.
				m_Pcode = int.Parse(drv.Row["code"].ToString());
			}
			else
			{
				m_Pcode = 0;
			}
			Search_Special();
		}


		private void dataview_product_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Tab)
			{
				// Tab jumps to the customer grid only when it has rows to land on.
				if (m_dtTable != null && m_dtTable.Rows.Count > 0)
				{
					dataGridSpecial.View.Focus();
				}
			}

			if (e.Key == Key.Return)
			{
				// The forced value round trip applies only to the name column, and only when both
				// the stored value and the editor text are empty while an editor is open.
				if (new string[] { "name" }.Contains(dataGridProduct.CurrentColumn.FieldName))
				{
					string focusedValue = dataGridProduct.GetFocusedValue() != null ? dataGridProduct.GetFocusedValue().ToString() : string.Empty;
					string activeEditValue = dataGridProduct.View.ActiveEditor != null && dataGridProduct.View.ActiveEditor.EditValue != null ? dataGridProduct.View.ActiveEditor.EditValue.ToString() : string.Empty;
					if (focusedValue == string.Empty && activeEditValue == string.Empty && dataGridProduct.View.ActiveEditor != null)
					{
						dataGridProduct.View.ActiveEditor.EditValue = 1;                // 1을 강제 입력함으로 Validate 이벤트를 호출한다.
						dataGridProduct.View.ActiveEditor.EditValue = string.Empty;     // MjDataGrid.PreviewKeyDown() 함수가 있는데
																						// 이 함수에 오류가 있다. Return키로 입력마칠경우 방향키 아래키처럼 처리됨
																						// 그래서 똑같이 ValidateSearch() 처리하기 위함
																						// 엔터키외의 키로 마친다면 이 코드가 없어도 됨.
					}
				}
			}
		}


		private void name_Validate_product(object sender, GridCellValidationEventArgs e)
		{
			// The focused row handle is mapped to a list index, so the edited DataRow is found
			// even when the grid is sorted.
			System.Data.DataRow cpDR = m_dtTable_Product.Rows[dataGridProduct.GetListIndexByRowHandle(dataGridProduct.View.FocusedRowHandle)];
			System.Data.DataRow dr = null;

			// PC config picks one of three product finders. Each is seeded with the typed text,
			// limited to the selected office and allowed to add new products.
			if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False")))
			{
				ProductDalvazoFindWindow.Params prms = new ProductDalvazoFindWindow.Params((e.Value == null ? string.Empty : e.Value.ToString()));
				prms.Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());

				prms.IsAllowAddNew = true;
				dr = TableBase.ShowFindWindow(new ProductTable.DataFind(), prms, Window.GetWindow(this));
			}
			else if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False")))
			{
				ProductFindWindow.Params prms = new ProductFindWindow.Params((e.Value == null ? string.Empty : e.Value.ToString()));
				prms.Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());

				prms.IsAllowAddNew = true;
				dr = TableBase.ShowFindWindow(new ProductTable.DataFind(), prms, Window.GetWindow(this));
			}
			else
			{
				ProductInformalFindWindow.Params prms = new ProductInformalFindWindow.Params((e.Value == null ? string.Empty : e.Value.ToString()));
				prms.Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());

				prms.IsAllowAddNew = true;
				dr = TableBase.ShowFindWindow(new ProductTable.DataFind(), prms, Window.GetWindow(this));
			}

			if (dr != null)
			{
				// Check_ProductCode scans every row, including the one being edited, so picking a
				// product that is already listed is rejected and the edit is dropped.
				if (!Check_ProductCode(dr["code"].ToString()))
				{
					MessageBox.Show(Properties.Resources.Str05374, Properties.Resources.Str01055);
					dataGridProduct.View.HideEditor();
					return;
				}
				// If the row being filled is the blank add row, a new blank row is appended first,
				// so there is always one empty row at the end.
				if (cpDR["code"].ToString() == "" || cpDR["code"].ToString() == string.Empty)
				{
					AddEmptyRow_Product();
				}

				// The editor value is set too; otherwise the committed cell would keep the typed
				// search text instead of the product name.
				dataGridProduct.View.ActiveEditor.EditValue = dr["name"];
				cpDR["norm"] = dr["norm"];
				cpDR["code"] = dr["code"];
				cpDR["name"] = dr["name"];
				cpDR["ocode"] = dr["ocode"];
				cpDR["pcode1"] = dr["code1"];
				cpDR["pcode2"] = dr["code2"];
				cpDR["pce_bcode1"] = dr["pce_bcode1"];

				// After the row is filled, the new product becomes current and its customers load
				// right away.
				m_Pcode = int.Parse(dr["code"].ToString());
				Search_Special();
			}
			else
			{
				dataGridProduct.View.HideEditor();
			}
		}


		/// <summary>
		/// Returns false when the code's string form already appears in any product row; the loop
		/// is linear in row count.
		/// </summary>
		private bool Check_ProductCode(string _code)
		{
			for (int i = 0; i < m_dtTable_Product.Rows.Count; i++)
			{
				if (m_dtTable_Product.Rows[i]["code"].ToString() == _code)
				{
					return false;
				}
			}

			return true;
		}



		private void GridView_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				if (new string[] { "comp_name" }.Contains(dataGridSpecial.CurrentColumn.FieldName))
				{
					string focusedValue = dataGridSpecial.GetFocusedValue() != null ? dataGridSpecial.GetFocusedValue().ToString() : string.Empty;
					string activeEditValue = dataGridSpecial.View.ActiveEditor != null && dataGridSpecial.View.ActiveEditor.EditValue != null ? dataGridSpecial.View.ActiveEditor.EditValue.ToString() : string.Empty;
					if (focusedValue == string.Empty && activeEditValue == string.Empty && dataGridSpecial.View.ActiveEditor != null)
					{
						dataGridSpecial.View.ActiveEditor.EditValue = 1;                // 1을 강제 입력함으로 Validate 이벤트를 호출한다.
						dataGridSpecial.View.ActiveEditor.EditValue = string.Empty;     // MjDataGrid.PreviewKeyDown() 함수가 있는데
																						// 이 함수에 오류가 있다. Return키로 입력마칠경우 방향키 아래키처럼 처리됨
																						// 그래서 똑같이 ValidateSearch() 처리하기 위함
																						// 엔터키외의 키로 마친다면 이 코드가 없어도 됨.
					}
				}
			}
		}


		private void name_Validate(object sender, GridCellValidationEventArgs e)
		{
			// The focused row is found through the list index, as in the product grid, so sorting
			// does not misdirect the write.
			System.Data.DataRow sDR = m_dtTable.Rows[dataGridSpecial.GetListIndexByRowHandle(dataGridSpecial.View.FocusedRowHandle)];

			// The customer finder is seeded with the typed text and limited to the selected
			// office.
			CustomersFindWindow.Params prms = new CustomersFindWindow.Params((e.Value == null ? string.Empty : e.Value.ToString()));
			prms.Ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());

			prms.IsAllowAddNew = true;
			var dr = TableBase.ShowFindWindow(new CustomersTable.DataFind(), prms, Window.GetWindow(this));

			if (dr != null)
			{
				// Check_CustomersCode compares against every ccode, so a customer can appear only
				// once for the product.
				if (!Check_CustomersCode(dr["code"].ToString()))
				{
					MessageBox.Show(Properties.Resources.Str05411, Properties.Resources.Str01055);
					dataGridSpecial.View.HideEditor();
					return;
				}
				// A blank ccode marks the add row; a fresh blank row is appended before it is
				// filled.
				if (sDR["ccode"].ToString() == "" || sDR["ccode"].ToString() == string.Empty)
				{
					AddEmptyRow_Special();
				}

				if (dataGridSpecial.View.ActiveEditor != null)
				{
					dataGridSpecial.View.ActiveEditor.EditValue = dr["comp_name"];
				}
				sDR["ccode"] = dr["code"];
				sDR["code1"] = dr["code1"];
				sDR["comp_name"] = dr["comp_name"];
				sDR["comp_alias"] = dr["comp_alias"];
				sDR["pcode"] = m_Pcode;

				// Loads any saved remark for this customer and product, so a later edit updates
				// that record instead of inserting a second one.
				Search_CustomerBigo(sDR);
			}
			else
			{
				dataGridSpecial.View.HideEditor();
			}
		}


		/// <summary>
		/// Looks up the remark for m_Pcode and the row's ccode. The ccode goes through int.Parse,
		/// so a non-numeric value throws before the query.
		/// </summary>
		private void Search_CustomerBigo(System.Data.DataRow dtRow)
		{
			string sql = " SELECT nidx, remarks FROM customer_x_product_bigo";
			sql = sql + " WHERE pcode = " + m_Pcode.ToString();
			sql = sql + " AND ccode = " + int.Parse(dtRow["ccode"].ToString()).ToString();

			System.Data.DataTable dt = GVar.Db.GetDataTable(sql, true);

			// With no match, only savecheck is reset; nidx and remarks keep whatever the row held.
			if (dt == null || dt.Rows.Count == 0)
			{
				dtRow["savecheck"] = "False";
				return;
			}

			// Only the first match is used, and its nidx goes into savecheck as well, like the
			// value the main query returns.
			dtRow["nidx"] = dt.Rows[0]["nidx"];
			dtRow["remarks"] = dt.Rows[0]["remarks"];
			dtRow["savecheck"] = dt.Rows[0]["nidx"];
		}


		/// <summary>
		/// Returns false when the code matches a row's ccode; the blank row's null ccode becomes an
		/// empty string and never matches a real code.
		/// </summary>
		private bool Check_CustomersCode(string _code)
		{
			for (int i = 0; i < m_dtTable.Rows.Count; i++)
			{
				if (m_dtTable.Rows[i]["ccode"].ToString() == _code)
				{
					return false;
				}
			}

			return true;
		}


		private void Grid_CellValueChanged(object sender, CellValueChangedEventArgs e)
		{
			// Print and export set this flag, and any change raised while it is set is not saved.
			if (dataGridSpecial.isCellValueChangedNotEvent) return;

			DataRow dr = m_dtTable.Rows[dataGridSpecial.GetListIndexByRowHandle(e.RowHandle)];
			System.Data.DataRowView drv = dataGridSpecial.GetRow(e.RowHandle) as System.Data.DataRowView;

			if (e.OldValue == e.Value)
			{
				return;
			}
			// A remark typed on a row with no customer is refused and cleared, because the record
			// needs a ccode.
			if (dr["ccode"].ToString() == "" || dr["ccode"].ToString() == string.Empty)
			{
				MessageBox.Show(Properties.Resources.Str05421, Properties.Resources.Str01055);
				dr["remarks"] = string.Empty;
				return;
			}

			// The choice is taken before AssignData: a row with an nidx already has a stored
			// record and is updated; otherwise it is inserted.
			bool reCheck = (dr["nidx"] != DBNull.Value && dr["nidx"].ToString() != string.Empty) ? true : false;
			AssignData(dr);

			if (!reCheck)
			{
				dr["data_creator"] = GVar.LoginUser.UserCode;
				if (!m_dbObject.InsertRow(dr, true))
				{
					FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this);
					return;
				}
				// After a successful insert, nidx is copied into savecheck, so the row reads as
				// saved like rows loaded by the query.
				dr["savecheck"] = dr["nidx"];
			}
			else
			{
				if (!m_dbObject.UpdateRow(dr, true))
				{
					FloatMsg.Show(Properties.Resources.MSG_SAVE_FAIL, this);
					// On a failed update, the cell is set back to the old value so the grid does
					// not show an unsaved remark.
					drv.Row[e.Column.Name] = e.OldValue;
					return;
				}
			}
			dataGridSpecial.View.Focus();
		}


		/// <summary>
		/// Passes nidx, pcode, ccode, remarks and updater through TableBase.ChangedAssign; pcode is
		/// always taken from m_Pcode, and the updater from the login user.
		/// </summary>
		private void AssignData(System.Data.DataRow dtRow)
		{
			TableBase.ChangedAssign(dtRow, "nidx", dtRow["nidx"]);
			TableBase.ChangedAssign(dtRow, "pcode", m_Pcode);
			TableBase.ChangedAssign(dtRow, "ccode", dtRow["ccode"]);
			TableBase.ChangedAssign(dtRow, "remarks", dtRow["remarks"]);
			TableBase.ChangedAssign(dtRow, "data_updater", GVar.LoginUser.UserCode);
		}


		private void btnCopy_Click(object sender, RoutedEventArgs e)
		{
			// 수정 권한 체크
			if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.INPUT, false, true)) return;
			// Copying needs loaded customers and at least one row with a saved nidx, because only
			// saved remarks have anything to copy.
			if (m_dtTable == null || m_dtTable.Rows.Count == 0)
			{
				MjLib.MsgBox.ShowInformation("조회된 거래처 비고 데이터가 없습니다.");
				return;
			}
			bool isCheckedBigo = false;
			for (int i=0; i<m_dtTable.Rows.Count; i++)
			{
				if (m_dtTable.Rows[i]["nidx"].ToString() != null && m_dtTable.Rows[i]["nidx"].ToString() != "")
				{
					isCheckedBigo = true;
					break;
				}
			}
			if (!isCheckedBigo)
			{
				MjLib.MsgBox.ShowInformation("저장된 비고가 없습니다. 비고를 먼저 등록 후 복사해 주세요.");
				return;
			}

			// A null product code stops the copy; the name and code are then read from the focused
			// product row.
			if (dataGridProduct.GetCellValue(dataGridProduct.View.FocusedRowHandle, "code") == null) return;
			string prodName = dataGridProduct.GetCellValue(dataGridProduct.View.FocusedRowHandle, "name").ToString();
			int pcode = int.Parse(dataGridProduct.GetCellValue(dataGridProduct.View.FocusedRowHandle, "code").ToString());
			int ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());

			// The copy window gets the whole customer table along with the product name, product
			// code and office code, and runs modally.
			CustomerProductBigoCopyWindow win = new CustomerProductBigoCopyWindow(m_dtTable, prodName, pcode, ocode);
			win.Owner = Owner;
			win.ShowDialog();
		}


		private void btnDel_Click(object sender, RoutedEventArgs e)
		{
			// 수정 권한 체크
			if (!GVar.Auth.CheckAuth(m_Title_Name, AuthorityType.DEL, false, true)) return;

			if (dataGridSpecial.SelectedItems.Count == 0)
			{
				MessageBox.Show(Properties.Resources.Str05398, Properties.Resources.Str01055);
				return;
			}

			Cursor = Cursors.Wait;
			DataDelete();

			dataGridSpecial.View.Focus();
			Cursor = Cursors.Arrow;
		}


		/// <summary>
		/// A first pass counts the selected rows that have a saved nidx, and this count sets the
		/// progress maximum. A second pass deletes them one by one and resets each row to unsaved.
		/// The first failure stops the loop, and rows deleted before it stay deleted.
		/// </summary>
		private void DataDelete()
		{
			bool isSucc = true;
			bool bigo = false;
			double hCount = 0;

			foreach (System.Data.DataRowView drv in dataGridSpecial.SelectedItems)
			{
				if (drv.Row["nidx"].ToString() != string.Empty && drv.Row["nidx"].ToString() != "")
				{
					hCount++;
					bigo = true;
				}
			}

			// If the selected rows have no saved remarks, the method returns without asking for
			// confirmation.
			if (!bigo)
			{
				FloatMsg.Show(Properties.Resources.Str05400, this);
				return;
			}

			if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str05425) == MessageBoxResult.No)
			{
				return;
			}

			MjWpfForms.ProgressDialog pd = new MjWpfForms.ProgressDialog();
			pd.Show(Owner, Properties.Resources.Str05424, hCount);
			foreach (System.Data.DataRowView drv in dataGridSpecial.SelectedItems)
			{
				if (drv.Row["nidx"].ToString() != string.Empty && drv.Row["nidx"].ToString() != "")
				{
					string nidx = drv.Row["nidx"].ToString();
					pd.Increase();

					if (!m_dbObject.DeleteRow(nidx, true))
					{
						Cursor = Cursors.Arrow;
						pd.Close();
						isSucc = false;
						break;
					}

					// The row is reset to the same state the query gives a customer without a
					// remark, so a new edit inserts again.
					drv.Row["nidx"] = DBNull.Value;
					drv.Row["remarks"] = string.Empty;
					drv.Row["savecheck"] = "False";
				}
			}

			pd.Close();

			if (isSucc)
			{
				FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);
			}
			else
			{
				MessageBox.Show(Properties.Resources.Str05428, Properties.Resources.Str01055);
			}
		}


		// 거래처번호 Find 버튼을 눌러 자료를 선택했다면
		private void fbCustomer_AfterFind(object sender, bool succ)
		{
			// A cancelled find leaves the current list unchanged; a successful one requeries with
			// the new customer filter.
			if (!succ)
			{
				return;
			}

			Search_Special();
		}


		// 사업장 변경 이벤트
		private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// The initial selection has no removed items and is ignored. A real office change
			// empties both grids but does not requery, so the user must run the query again.
			if (e.RemovedItems.Count == 0)
			{
				return;
			}

			if (m_dtTable_Product != null) m_dtTable_Product.Clear();
			if (m_dtTable != null) m_dtTable.Clear();
			dataGridSpecial.ItemsSource = null;
		}


		// 상품분류를 변경하여 조회
		private void cmbProduct_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0)
			{
				return;
			}

			// The chosen category is stored in the form config for the next load. A null selection
			// writes the stored value back unchanged.
			if (cmbProduct.SelectedValue != null)
			{
				m_cfgForm.SetValue("cmbProduct", cmbProduct.SelectedValue.ToString());
			}
			else
			{
				m_cfgForm.SetValue("cmbProduct", m_cfgForm.GetValue("cmbProduct", "-1"));
			}

			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}


		private void btnProduct_Click(object sender, RoutedEventArgs e)
		{
			ProductCategoryPopUpWindow pop = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
			pop.Owner = Owner;
			bool? result = pop.ShowDialog();

			// Only a confirmed popup sets the category and queries.
			if (result == true)
			{
				cmbProduct.SelectedValue = pop.Code2_Sub_Result;
				btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
			}
		}

		private void dataGridProduct_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
		{
			if (m_dtTable_Product == null)
			{
				return;
			}

			// The last index is the blank add row from AddEmptyRow_Product or AddEmptyRow_Special.
			int addRowIndex = m_dtTable_Product.Rows.Count - 1;                             // +버튼이 눌러진 행의 인덱스
			e.Handled = true;

			if (e.ListSourceRowIndex1 == addRowIndex)
			{
				// A comparison involving the add row gets a result that matches the sort
				// direction, so the row sorts last either way. For example, ascending with row 1
				// as the add row returns 1, so it goes after the other row.
				e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? 1 : -1;
				return;
			}
			else if (e.ListSourceRowIndex2 == addRowIndex)
			{
				e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? -1 : 1;
				return;
			}

			// Other pairs fall back to the grid's default comparison.
			e.Handled = false;
		}

		private void dataGridSpecial_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
		{
			if (m_dtTable == null)
			{
				return;
			}

			// Same rule for the customer grid: its blank add row stays at the bottom whatever the
			// sort direction.
			int addRowIndex = m_dtTable.Rows.Count - 1;                             // +버튼이 눌러진 행의 인덱스
			e.Handled = true;

			if (e.ListSourceRowIndex1 == addRowIndex)
			{
				e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? 1 : -1;
				return;
			}
			else if (e.ListSourceRowIndex2 == addRowIndex)
			{
				e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? -1 : 1;
				return;
			}

			e.Handled = false;
		}
	}
}
