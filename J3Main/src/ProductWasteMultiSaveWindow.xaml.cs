/*
 * Lists the office's products in a grid so the user can select several, give each selected row its
 * own date, quantity, storehouse, price and remark, and save them as stock removals. The
 * constructor builds the configuration objects and the FindWindowHelper; Window_Loaded reads
 * options and sets the header defaults; ContentRendered runs the first query. RefreshSheet builds
 * a WHERE fragment, lets m_helper run the query into m_helper.m_dtTable, and then re-selects the
 * product codes remembered in m_SelectedItems. Selecting a row copies the header inputs into its
 * blank fields and unselecting clears them, while editing a field selects or unselects the row.
 * btnSave_Click validates and then calls insertMaster inside one transaction, writing a negative
 * stock_edit row and adjusting stock_current for each selected row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using DevExpress.Xpf.Grid;
using System.Configuration;
using MjLib.DB;
using System.Windows.Media;
using DevExpress.Xpf.LayoutControl;
using DevExpress.Xpf.Printing;
using System.Printing;

namespace J3Main
{
	/// <summary>
	/// ProductWasteMultiSaveWindow.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class ProductWasteMultiSaveWindow : Window
	{
		#region Member
		/// <summary>
		/// Built once in the constructor with Params(""), so Ocode and Scode start at 0 and
		/// multi-select, set and box data are on; InitSpread later forces IsRememberProd to true.
		/// </summary>
		Params m_parms;

		/// <summary>
		/// Holds the columns that the txtFind text is matched against; they are registered in
		/// Window_Loaded, and the window is closed in Window_Closing.
		/// </summary>
		MjWpfForms.FindSetupWindow m_FindSetupWindow;
		/// <summary>
		/// Passed to m_helper as the table object; GetRowKey reads its KeyField.
		/// </summary>
		J3Main.DbObject.ProductTable m_dbObject;
		/// <summary>
		/// Per-window settings store, keyed by the class name; checkbox states, the category combo
		/// value and the search options are read from and written to it.
		/// </summary>
		MjLib.IConfigManager m_cfgForm;
		/// <summary>
		/// Grid layout settings keyed from m_cfgForm's ID and applied by SetMjStyle in InitSpread.
		/// </summary>
		MjLib.IConfigManager m_cfgGrid;
		
		/// <summary>
		/// Runs the search query and holds the results: m_dtTable is the grid's current data,
		/// SelectedDataTable and CallType back the GetResult methods.
		/// </summary>
		J3Main.BaseClasses.FindWindowHelper m_helper;
		/// <summary>
		/// 검색 결과 테이블
		/// </summary>
		/// <remarks>_helper.m_dtTable의 alias</remarks>
		public System.Data.DataTable m_dtFind { get; set; }

		/// <summary>
		/// Mirrors GVar.ConfigDB.AddonProductSet; when false, RefreshSheet always excludes set_yn =
		/// 1.
		/// </summary>
		bool m_bSetUseYn;
		/// <summary>
		/// Mirrors GVar.ConfigDB.AddonBoxManage2; when false, RefreshSheet always excludes set_yn =
		/// 2.
		/// </summary>
		bool m_bBoxUseYn;
		/// <summary>
		/// When true, RefreshSheet adds b.hidden = 0, which filters on the office-specific
		/// product_d row.
		/// </summary>
		bool m_bOfficeProdView;
		bool m_bOfficePCategoryView;
		/// <summary>
		/// Office code used in the product_d join and in every insert and update made by
		/// insertMaster.
		/// </summary>
		int m_iOcode;
		/// <summary>
		/// Set by dataGrid1_SelectedItemChanged when at least one row is selected;
		/// dataGrid1_SelectionChanged reads it on bulk selection changes.
		/// </summary>
		bool m_bAllSelected;
		/// <summary>
		/// True only when the number of selected rows equals m_helper.m_dtTable.Rows.Count, meaning
		/// a select-all.
		/// </summary>
		bool m_bAllSelected_Real;
		/// <summary>
		/// Maps product code to its grid row view and persists across queries, so RefreshSheet can
		/// re-select the same products and build the code IN list for the selected-only view.
		/// </summary>
		public Dictionary<int, DataRowView> m_SelectedItems;
		/// <summary>
		/// Captures the result table of the first query made while remembering is on; later queries
		/// do not replace it because it is only assigned while null.
		/// </summary>
		DataTable m_AllDataTable;
		/// <summary>
		/// Set by Left or Right in the grid so that the next dataview_ShownEditor call skips
		/// selecting the whole editor text once.
		/// </summary>
		bool bShowEditorFirst;
		/// <summary>
		/// Makes dataview_GotFocus open the cell editor only on the first focus that finds data.
		/// </summary>
		bool bGotFocusFirst;

		RadioButton[] m_rdoPriceTypes;
		#endregion

		/// <summary>
		/// 화면 최대 사이즈 체크함, 듀얼모니터 사용시 작업표시줄이 숨겨지므로 그떄마다 값 체크함
		/// </summary>
		System.Windows.Forms.Screen[] screens = System.Windows.Forms.Screen.AllScreens;
		/// <summary>
		/// Work-area height captured at construction; Window_StateChanged applies it as MaxHeight
		/// when the window is maximized.
		/// </summary>
		double m_dMaxHeight;
		System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();

		#region 재고조사 GO check
		int m_iSelectSort;	// 재고조사화면에서 등록된 재고를 "0 : 등록된순" 또는 "1 : 상품명순"으로 배치할지를 결정하는 값
		#endregion

		/// <summary>
		/// 상품 타이틀 저장변수, Count 합계를 담는 변수
		/// </summary>
		string mTitle;

		public bool m_bPartWaste = false;

		/// <summary>
		/// InitializeComponent must run first, because the helper and the config calls below take
		/// dataGrid1 and the window itself.
		/// </summary>
		public ProductWasteMultiSaveWindow()
		{
			InitializeComponent();

			// Read once, so later taskbar or monitor changes only reach MaxHeight through
			// Window_LocationChanged.
			m_dMaxHeight = SystemParameters.WorkArea.Height;

			// form initialize
			m_parms = new Params("");
			// The type name is the config key, so every instance of this window shares one set of
			// saved settings.
			string strPath = this.GetType().Name;
			
			m_dbObject = new J3Main.DbObject.ProductTable(GVar.Db);

			// init design
			m_cfgForm = GMod.GetUserConfig(strPath);
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
			// The find-setup settings are stored under the form config ID with a suffix, separate
			// from the form and grid settings.
			m_FindSetupWindow = new MjWpfForms.FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
			// The trailing "a" matches the product_m alias used in GetSqlSelect and the "a." field
			// names registered in Window_Loaded.
			m_helper = new J3Main.BaseClasses.FindWindowHelper(this, dataGrid1, J3Main.Properties.Resources.Str01433, m_dbObject, m_FindSetupWindow, m_cfgForm, "a");

			// With the default Params built above, Ocode is 0, so the login user's office code is
			// used.
			if (m_parms.Ocode > 0)
			{
				m_iOcode = m_parms.Ocode;
			}
			else
			{
				m_iOcode = GVar.LoginUser.OfficeCode;
			}

			// A zero storehouse falls back to the login user's storehouse; Window_Closing puts
			// Scode back to 0.
			if (m_parms.Scode == 0)
			{
				m_parms.Scode = GVar.LoginUser.StoreHouseCode;
			}


			m_bAllSelected = false;
			
			// Runs after the config objects exist because it receives m_cfgForm.
			GMod.WindowLoadedCommon(this, m_cfgForm);
		}

		/// <summary>
		/// Runs after construction and before ContentRendered, so every option read here is in
		/// place before the first RefreshSheet.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e) 
		{
			m_bSetUseYn = GVar.ConfigDB.AddonProductSet;
			m_bBoxUseYn = GVar.ConfigDB.AddonBoxManage2;
			// The stored text goes through bool.Parse, so only "True" or "False" (any case) are
			// accepted; any other stored value throws FormatException.
			m_bOfficeProdView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", false.ToString()));
			m_bOfficePCategoryView = bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품소분류만검색", false.ToString()));
			// int.Parse throws if the stored sort value is not an integer.
			m_iSelectSort = int.Parse(m_cfgForm.GetValue("상품등록순서", "0"));
			searchLimitBox.Setting(m_cfgForm);

			if(m_parms.IsAllowMultiSelect)
			{
				dck_ShowRectangle.Visibility = System.Windows.Visibility.Visible;
				// Saved values are compared as the string form of false, matching the
				// IsChecked.ToString() values written by chkShowRectangle_Click.
				if(m_cfgForm.GetValue("chkShowRectangle", false.ToString())==false.ToString())
				{
					chkShowRectangle.IsChecked = false;
					// MultipleRow with RetainSelection lets clicks anywhere on a row add to or
					// toggle the selection instead of replacing it.
					dataGrid1.SelectionMode = MultiSelectMode.MultipleRow;
					dataview.RetainSelectionOnClickOutsideCheckBoxSelector = true;
				}
				else
				{
					chkShowRectangle.IsChecked = true;
					dataGrid1.SelectionMode = MultiSelectMode.Row;
					dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;
				}

			}
			else
			{
				dck_ShowRectangle.Visibility = System.Windows.Visibility.Collapsed;
			}




			// Grid style and the m_SelectedItems dictionary have to exist before the category
			// combo fill can trigger a query.
			InitSpread();
			
			// The combo gets an ALL entry at the top, so SelectedIndex 0 means no category filter
			// in RefreshSheet; the saved value defaults to -1.
			J3Main.Modules.FillComboBoxUtil.Fill(cmbProduct, J3Main.DbObject.ProductCategoryTable.GetFillComboBoxData(true, m_iOcode), J3Main.Modules.FillComboBoxUtil.TopItemType.ALL, m_cfgForm.GetValue("cmbProduct", "-1"));

			// code1 and code2 are matched exactly while name, norm and remarks use LIKE; the "a."
			// prefix ties each field to product_m in GetSqlSelect.
			m_FindSetupWindow.AddA("a.code1", J3Main.Properties.Resources.Str00081, MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);
      m_FindSetupWindow.AddA("a.code2", J3Main.Properties.Resources.Str00085, MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);
			m_FindSetupWindow.AddA("a.name", J3Main.Properties.Resources.Str00086, MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);
			m_FindSetupWindow.AddA("a.norm", J3Main.Properties.Resources.Str00083, MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);
			m_FindSetupWindow.AddA("a.remarks", J3Main.Properties.Resources.Str00126, MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);
			
			m_FindSetupWindow.Owner = this;
			
			if (m_bSetUseYn == true)
			{
				// 세트상품이 일반창에서 나오는 경우
				chkSetOnly.Visibility = System.Windows.Visibility.Visible;
				if (m_cfgForm.GetValue("chkSetOnly", false.ToString()) == false.ToString())
				{
					chkSetOnly.IsChecked = false;
				}
				else
				{
					chkSetOnly.IsChecked = true;
				}
			}
			else
			{
				// 세트상품이 보이지 않음
				chkSetOnly.Visibility = System.Windows.Visibility.Collapsed;
				chkSetOnly.IsChecked = false;
			}

			// The parameter overrides the add-on setting, so set products stay hidden and the
			// checkbox stays unchecked even when add-on sets are enabled.
			if (m_parms.IsShowSetData == false)
			{
				// 파라메타로 세트상품을 보이지 않게 구성한 경우	
				chkSetOnly.IsChecked = false;
				chkSetOnly.Visibility = System.Windows.Visibility.Collapsed;
			}

			
			List<KeyValuePair<int, string>> list = new List<KeyValuePair<int, string>>();

			list.Add(new KeyValuePair<int, string>(0, J3Main.Properties.Resources.Str00909)); // 구입한 상품만
			list.Add(new KeyValuePair<int, string>(1, J3Main.Properties.Resources.Str00908)); // 판매한 상품만
			list.Add(new KeyValuePair<int, string>(2, J3Main.Properties.Resources.Str00901)); // 재고있는 상품만
			list.Add(new KeyValuePair<int, string>(3, J3Main.Properties.Resources.Str09131)); // 재고없는 상품만

			// Whatever the saved chkShowRectangle value, the window opens checked and in Row
			// selection mode; only chkShowRectangle_Click changes this afterwards.
			chkShowRectangle.IsChecked = true;
			dataGrid1.SelectionMode = MultiSelectMode.Row;
			dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;

            // Default quantity copied into any selected row whose sqty is blank or zero.
            txtQty.Text = "1";

			string sName;
			// The first cached storehouse of the office becomes the default storehouse copied into
			// selected rows and used by insertMaster.
			int iCode = DbObject.StoreHousesTable.GetFirstDataInCache(GVar.Db, m_iOcode, out sName);
			fbStoreHouses.SetTextCode(iCode, sName);

			txtPrice.DecimalPlaces = GVar.ConfigDB.OptPriceDecNum;
			// The price column and the sqty column both use the configured price decimal places.
			dataGrid1.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum, true, false, true, false);
            dataGrid1.SetColumnTypeNumber("sqty", GVar.ConfigDB.OptPriceDecNum, false, false, true, false);
            dataGrid1.Columns["price"].Visible = true;
		}

		#region m_cfgGrid 함수
		/// <summary>
		/// Applies the saved grid style; m_SelectedItems is created only when null, so calling this
		/// again keeps the remembered selections.
		/// </summary>
		private void InitSpread()
		{
			// gird initialize
			dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.None);

			if (m_SelectedItems == null)
			{
				m_SelectedItems = new Dictionary<int, DataRowView>();
			}

			m_parms.IsRememberProd = true;				// 상품정보 기억기능은 무조건 적용됨!!!
			chkSelectedOnly.Visibility = System.Windows.Visibility.Collapsed;
		}
		#endregion

		/// <summary>
		/// With multi-select and the stored merge option on, rows are grouped and expanded by
		/// product name and group-row checkboxes are hidden; otherwise grouping is cleared, except
		/// on the first call, where there is no grouping to undo.
		/// </summary>
		private void GroupingChange(bool bFirst = false)
		{
			// A null result table means no query has run yet, so the user is told and grouping is
			// left alone.
			if (m_helper.m_dtTable == null)
			{
				MessageBox.Show(J3Main.Properties.Resources.Str05271);
				return;
			}

			if (m_parms.IsAllowMultiSelect && bool.Parse(m_cfgForm.GetValue("상품명병합", "false")) && m_helper.m_dtTable.Rows.Count > 0)
			{
				dataGrid1.GroupBy("name");
				dataGrid1.ExpandAllGroups();
				dataview.ShowCheckBoxSelectorInGroupRow = false;
			}
			else
			{
				if (bFirst == false)
				{
					dataGrid1.ClearGrouping();
					dataview.ShowCheckBoxSelectorInGroupRow = true;
				}
			}
		}

		/// <summary>
		/// Deferred until the window has rendered so the first query fills a visible grid; passing
		/// true skips clearing a grouping that was never set.
		/// </summary>
		private void Window_ContentRendered(object sender, EventArgs e)
		{
			RefreshSheet(true);
			GroupingChange(true);			
		}
		

		/// <summary>
		/// Saves window state and grid layout on every close, including the DialogResult close
		/// after a save.
		/// </summary>
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			m_parms.Scode = 0;

			// 설정 폼 
			m_FindSetupWindow.Close();

			GMod.WindowClosingCommon(this, this.m_cfgForm);
			
			dataGrid1.MjSaveLayout();
		}

		/// <summary>
		/// F2 saves, F5 queries and Escape closes, only with no modifier keys; PerformClick sends
		/// each through the button's own Click handler.
		/// </summary>
		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.F2:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						J3Main.Modules.ControlsUtil.PerformClick(btnSave);
						e.Handled = true;
					}
					break;
				case Key.F5:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)					
					{
						J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
						e.Handled = true;
					}
					break;
				case Key.Escape:
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						J3Main.Modules.ControlsUtil.PerformClick(btnClose);
						e.Handled = true;
					}
					break;
				default:
					break;
			}
			
		}

		private void btnQuery_Click(object sender, RoutedEventArgs e)
		{
			RefreshSheet();
			GroupingChange();
		}

		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Enter moves to the next cell, or to the next row from e_remark; Space toggles the
		/// focused row's selection; Up on the first row wraps to the last row and Down on the last
		/// row wraps to the first.
		/// </summary>
		private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			string strFieldName = dataGrid1.CurrentColumn.FieldName;

			if (e.Key == Key.Return)
			{
				if (strFieldName == "e_remark")
				{
					dataGrid1.View.MoveNextRow();
					e.Handled = true;
				}
				else
				{
					dataGrid1.View.MoveNextCell();
					e.Handled = true;
				}
			}
			if (e.Key == Key.Space)
			{
				// The checkbox selector column already toggles the selection on Space, so toggling
				// again here would undo it.
				if (strFieldName != "DX$CheckboxSelectorColumn")
				{
					int rowHandle = dataview.FocusedRowHandle;
					DataControlBase grid = ((TableView)dataGrid1.View).DataControl;

					if (((TableView)dataGrid1.View).IsRowSelected(rowHandle))
					{
						grid.UnselectItem(rowHandle);
					}
					else
					{
						grid.SelectItem(rowHandle);
					}
				}
			}

			if (e.Key == Key.Right || e.Key == Key.Left)
			{
				// Marks keyboard navigation so the next editor shown does not select all its text.
				if (bShowEditorFirst == false)
				{
					bShowEditorFirst = true;
				}				
			}

			if (e.Key == Key.Up && dataGrid1.View.FocusedRowHandle == 0)
			{
				if (dataGrid1.VisibleRowCount > 0)
				{
					dataGrid1.View.MoveLastRow();
					e.Handled = true;
				}
			}
			else if (e.Key == Key.Down && dataGrid1.VisibleRowCount > 0 && dataGrid1.View.FocusedRowHandle == (dataGrid1.VisibleRowCount - 1))
			{
				dataGrid1.View.MoveFirstRow();
				e.Handled = true;
			}
		}

		#region 상품정보 얻어오기
		/// <summary>
		/// 검색 SQL 문을 반환한다.
		/// </summary>
		public string GetSqlSelect()
		{
			// Returns the base query with no WHERE; each result row gets empty placeholder columns
			// (sdate, sqty, sname, scode, price, e_remark) that the grid edits per row and
			// insertMaster reads.
			string s_retVal = string.Empty;

			// The product_d join is limited to m_iOcode, and product_category is joined so
			// RefreshSheet can filter on c.code2; ImportRow appends its own WHERE to this text.
			return s_retVal
				+ "SELECT a.*," +
                " b.pcode, b.ocode, " +
				" '' as sdate, '' as sqty, '' as sname, '' as scode, '' as price, " +
				" '' as e_remark " +
				" FROM product_m as a " +
				" INNER JOIN product_d as b ON a.code = b.pcode AND b.ocode = " + m_iOcode.ToString() +
                " INNER JOIN product_category as c on a.prod_cate_code = c.code ";
		}
		#endregion

		/// <summary>
		/// Builds the filter as " AND ..." pieces; for example, on a later query with category 01,
		/// add-on sets off and box off, it becomes " AND a.code &lt;&gt; 1 AND a.hidden = 0 AND
		/// c.code2 LIKE '01%' AND a.set_yn &lt;&gt; 1 AND a.set_yn &lt;&gt; 2".
		/// </summary>
		private void RefreshSheet(bool _isFirstQuery = false)
		{
			string sWhere = string.Empty;
			string sAddgroupby = string.Empty;

			// 1 = [품번코드] 시스템 기본 상품인 재고조사 상품은 검색 되지 않게 설정
			sWhere = sWhere + " AND a.code <> 1";

			// 자료보기
			if (m_parms.IsShowHiddenData == false)
			{
				// 숨김상품은 검색하지 않음
				sWhere = sWhere + " AND a.hidden = 0";
			}

			if (m_bOfficeProdView == true)
			{
				// 해당 사업장이 보이지 않는 상품은 검색하지 않음
				sWhere = sWhere + " AND b.hidden = 0";
			}

			// On the first query the category filter is applied only when there is no find text,
			// so a search typed before opening is not narrowed by the saved category.
			if (_isFirstQuery == false)
			{
				// 첫 조회가 아닌 경우 무조건 수행
				if (cmbProduct.SelectedIndex > 0)	// 상품분류가 전체보기가 아니면
				{
                    // The category code is used as a prefix, so a parent code matches all of its
                    // subcategories.
                    sWhere = sWhere + " AND c.code2 LIKE '" + cmbProduct.SelectedValue?.ToString() + "%'";
                }
			}
			else
			{
				// 첫조회는 상품검색이 없을 때 상품분류를 적용
				if (txtFind.Text == "" && cmbProduct.SelectedIndex > 0)
				{
                    sWhere = sWhere + " AND c.code2 LIKE '" + cmbProduct.SelectedValue?.ToString() + "%'";
                }
			}

			// Set products are excluded unless the add-on is on and the parameter allows them;
			// with chkSetOnly checked, only set products are returned.
			if (m_bSetUseYn)
			{
				// 세트상품을 사용
				if (m_parms.IsShowSetData == false)
				{
					// 세트상품을 검색하지 않는 경우
					sWhere = sWhere + " AND a.set_yn <> 1";
				}
				else
				{
					// 세트상품만 보기 체크 따른 결정
					if (chkSetOnly.IsChecked == true)
					{
						// 세트상품만보기 체크하여 있는경우
						sWhere = sWhere + " AND a.set_yn = 1";
					}
				}
			}
			else
			{
				// 세트상품을 사용하지 않음
				sWhere = sWhere + " AND a.set_yn <> 1";
			}

			if (m_bBoxUseYn == false)
			{
				// 박스상품을 사용하지 않음
				sWhere = sWhere + " AND a.set_yn <> 2";
			}
			else if(m_parms.IsShowBoxData == false)
			{
				// 박스상품을 보이지 않게 구성한 경우
				sWhere = sWhere + " AND a.set_yn <> 2";
			}

			// The selected-only view replaces all filters built so far with the remembered codes;
			// for example, keys 12 and 34 give " AND a.code IN (12,34)".
			if (m_parms.IsRememberProd && m_SelectedItems != null)		// 선택한 항목만 보기 플래그 설정
			{
				if (chkSelectedOnly.IsChecked == true)							// 선택한 항목만 보기 체크 설정
				{
					sWhere = "";
					if (m_SelectedItems.Count > 0)								// 가지고 온 항목이 한 건이라도 있는 경우
					{
						sWhere = " AND a.code IN (";

						foreach (KeyValuePair<int, DataRowView> d in m_SelectedItems)
						{
							int d1 = d.Key;
							sWhere = sWhere + d1.ToString() + ",";
						}


						if (sWhere != string.Empty)
						{
							sWhere = sWhere.Substring(0, sWhere.Length - 1) + ")";
						}
					}
					else
					{
						// No remembered items gives a condition no product meets, so the grid
						// comes back empty instead of unfiltered.
						sWhere = " AND a.code = -1 ";								// 선택한 항목이 없는 경우에는 어떤 경우에도 결과를 반환하지 않도록 설정
					}
				}
			}

			// The name filter is appended after the selected-only replacement, so it still narrows
			// that view; chkSelectedOnly_Click blanks it to avoid this.
			if (txtPname.Text != string.Empty)														// 상품명 입력 여부에 따른 설정
			{
				sWhere = sWhere + " AND a.name LIKE '%" + GVar.Db.AddSlashes(txtPname.Text) + "%'";
			}

			bool bIgonoreSpace = bool.Parse(m_cfgForm.GetValue("상품검색시공백무시", false.ToString()));
			bool bSpaceSeperation = bool.Parse(m_cfgForm.GetValue("상품검색시공백으로나눔", false.ToString()));

			// Runs the query; the result replaces m_helper.m_dtTable, and every row index used
			// below refers to that new table.
			m_helper.RefreshSheetCommon(GetSqlSelect(), sWhere, txtFind.Text, this.searchLimitBox, _isFirstQuery, sAddgroupby,
				false, "", "", null, false, bIgonoreSpace, false, bSpaceSeperation, true);


			if (m_parms.IsRememberProd && m_SelectedItems != null)		// 선택한 항목 보기 플래그 설정
			{
				// 전체 데이타를 저장해 둠
				if (m_AllDataTable == null)
				{
					m_AllDataTable = m_helper.m_dtTable;
				}

				// Codes handed in as text like "in (3,5)" are stripped to "3,5", split and added
				// to m_SelectedItems when present in the results; the field is cleared afterwards
				// so it is used only once.
				if (m_parms.ResultMutiCode != null && m_parms.ResultMutiCode != string.Empty)			// PopUp으로 부터 상품코드를 얻어온 경우에는 무조건 수행
				{
					string tmpStr = m_parms.ResultMutiCode.Replace("in (", "").Replace(")", "");
					string[] tmpArray = tmpStr.Split(',');
					foreach (string tmpArr in tmpArray)
					{
						int iCode = GMod.ConvertToInt(tmpArr);

						DataRow[] rows = m_helper.m_dtTable.Select("code = " + iCode.ToString());
						if (rows.Length > 0)
						{
							int iIndex = m_helper.m_dtTable.Rows.IndexOf(rows[0]);
							DataRowView dataRowView = dataGrid1.GetRow(iIndex) as DataRowView;
							if (m_SelectedItems.ContainsKey(iCode) == false && dataRowView != null)
							{
								m_SelectedItems.Add(iCode, dataRowView);
							}
						}
					}

					m_parms.ResultMutiCode = string.Empty;
				}

				// 체크표 기억옵션 상태에서는 최종 기억된 자료 수만큼 그리드에 Check 표 붙임
				if (m_SelectedItems.Count > 0)
				{
					foreach (KeyValuePair<int, DataRowView> d in m_SelectedItems)
					{
						int tmpKey = d.Key;
						System.Data.DataRow[] rows = m_helper.m_dtTable.Select("code = " + tmpKey.ToString());
						if (rows.Length > 0)
						{
							int iIndex = m_helper.m_dtTable.Rows.IndexOf(rows[0]);
							dataGrid1.SelectItem(dataGrid1.GetRowHandleByListIndex(iIndex));
						}
					}
				}
				// The label shows the remembered count across queries, which can differ from the
				// rows selected in the current grid.
				lblSelectedCount.Content = string.Format(J3Main.Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
                
			}
		}


		/// <summary>
		/// 선택한 사항 반영
		/// </summary>
		private void ImportRow(DataTable findDatable, string code)
		{
			// Uses findDatable's primary key for the lookup and imports a found row into
			// SelectedDataTable; a code not in that table is read again from the database with the
			// same SELECT.
			DataRow row;

			row = findDatable.Rows.Find(code);

			// 이전 선택사항 있을때 
			if (row != null)
			{
				if (row.Table.Rows.Count > 0)
				{
					m_helper.SelectedDataTable.ImportRow(row);
					return;
				}
			}

			// 새로이 선택된 경우-중복 선택을 불러온 경우는 dtFind에 찾을수 없다.
			string sql = GetSqlSelect();
			sql += " WHERE a.code = " + code;

			row = GVar.Db.GetDataRow(sql);

			m_helper.SelectedDataTable.ImportRow(row);
		}

		/// <summary>
		/// 검색 결과 한개의 row를 반환 합니다.
		/// </summary>
		/// <remarks>
		/// 단일 검색시에만 사용 가능하다. ShowDialog 이후만 사용 가능하다.
		/// </remarks>
		public DataRow GetResultRow()
		{
			return m_helper.GetResultRowCommon();
		}

		/// <summary>
		/// 검색 결과 여러개의 row를 반환 합니다.
		/// </summary>
		/// <remarks>
		/// ShowDialog 이후만 사용 가능하다.
		/// </remarks>
		public DataTable GetResultTable()
		{
			return m_helper.SelectedDataTable;
		}

		/// <summary>
		/// Returns the helper's CallType as stored by the helper.
		/// </summary>
		public string GetResultCallType()
		{
			return m_helper.CallType;
		}

		/// <summary>
		/// Converts the integer color_code into a Color for display: bytes 0 to 3 of the value
		/// become A, R, G and B; for example 0x11223344 on a little-endian machine gives A=0x44,
		/// R=0x33, G=0x22, B=0x11.
		/// </summary>
		private void dataGrid1_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
		{
			if (e.IsGetData)
			{
				// Get cell values
				byte[] b = BitConverter.GetBytes(int.Parse(e.GetListSourceFieldValue("color_code").ToString()));
				Color c = new Color();
				c.A = b[0];
				c.R = b[1];
				c.G = b[2];
				c.B = b[3];

				e.Value = c;
			}
			else
			{
				// On a write, the edited value is stored back into the color_code cell of the same
				// source row.
				dataGrid1.SetCellValue(dataGrid1.GetRowHandleByListIndex(e.ListSourceRowIndex), "color_code", e.Value);
			}
		}

		/// <summary>
		/// An empty RemovedItems means the combo was being filled rather than changed by the user,
		/// so no query is run.
		/// </summary>
		private void cmbProduct_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// SelectionChanged이벤트보다 먼저 발생할 수 있기 때문에 체크 해야 한다.

			if (e.RemovedItems.Count == 0)
				return;

			if (cmbProduct.SelectedValue != null)
			{
				m_cfgForm.SetValue("cmbProduct", cmbProduct.SelectedValue.ToString());
			}
			else
			{
				// A null selection keeps the previously saved category value.
				m_cfgForm.SetValue("cmbProduct", m_cfgForm.GetValue("cmbProduct", "-1"));
			}

			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
			dataGrid1.View.Focus();
		}

		/// <summary>
		/// Opens the category popup; on OK the chosen subcategory is put into the combo, saved, and
		/// the query is run again.
		/// </summary>
		private void btnProduct_Click(object sender, RoutedEventArgs e)
		{
			ProductCategoryPopUpWindow dlg = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
			dlg.Owner = this.Owner;
			bool? result = dlg.ShowDialog();

			if (result == true)
			{
				cmbProduct.SelectedValue = dlg.Code2_Sub_Result;

				if (cmbProduct.SelectedValue != null)
				{
					m_cfgForm.SetValue("cmbProduct", cmbProduct.SelectedValue.ToString());
				}
				else
				{
					m_cfgForm.SetValue("cmbProduct", m_cfgForm.GetValue("cmbProduct", "-1"));
				}

				btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
				dataGrid1.View.Focus();
			}
		}

		/// <summary>
		/// iVisibleIndex and bSortChanged let dataGrid1_SelectionChanged ignore one selection event
		/// caused by a sort; they are set by the edit, sort and header-click handlers and reset by
		/// dataGrid1_SelectedItemChanged.
		/// </summary>
		int iVisibleIndex = -1;
		bool bSortChanged = false;

		/// <summary>
		/// After an edit the row's selection follows its content: a non-empty date, storehouse or
		/// remark, or a non-zero quantity or price, selects the row, while an empty or zero value,
		/// or an edit in any other column, unselects it.
		/// </summary>
		private void dataview_CellValueChanged(object sender, CellValueChangedEventArgs e)
		{
			bool bChk = false;

			iVisibleIndex = e.Column.VisibleIndex;
			DataRow rowSource = ((System.Data.DataRowView)e.Row).Row;

			if (e.Column.Name == "col_sdate")
			{
				if (!string.IsNullOrEmpty(rowSource["sdate"].ToString()))
				{
					// Normalizes the typed date to yyyy-MM-dd; Convert.ToDateTime throws on text
					// it cannot parse.
					rowSource["sdate"] = Convert.ToDateTime(rowSource["sdate"].ToString()).ToString("yyyy-MM-dd");
					bChk = true;
				}
			}
			else if (e.Column.Name == "col_sqty")
			{

				// double.Parse throws on non-numeric text; a value of 0 counts as empty, so the
				// row is unselected.
				if (!string.IsNullOrEmpty(rowSource["sqty"].ToString()) && double.Parse(rowSource["sqty"].ToString()) != 0)
				{
					bChk = true;
				}

			}
			else if (e.Column.Name == "col_sname")
			{
				if (!string.IsNullOrEmpty(rowSource["sname"].ToString()))
				{
					bChk = true;
				}
			}
			else if (e.Column.Name == "price")
			{
				if (!string.IsNullOrEmpty(rowSource["price"].ToString()) && double.Parse(rowSource["price"].ToString()) != 0)
				{
					bChk = true;
				}
			}
			else if (e.Column.Name == "e_remark")
			{
				if (!string.IsNullOrEmpty(rowSource["e_remark"].ToString()))
				{
					bChk = true;
				}
			}

			if (bChk)
				dataGrid1.SelectItem(e.RowHandle);
			else
				dataGrid1.UnselectItem(e.RowHandle);

		}

		/// <summary>
		/// Keeps the per-row fields and m_SelectedItems in step with the grid selection; a negative
		/// ControllerRow means a bulk change (select all or clear), otherwise one row was added or
		/// removed.
		/// </summary>
		private void dataGrid1_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
		{
			DataRowView selValue = dataGrid1.GetRow(e.ControllerRow) as DataRowView;

			// Swallows one selection event after a column header click or sort, so re-sorting does
			// not fill or clear rows.
			if (bSortChanged && iVisibleIndex > 0)
			{
				bSortChanged = false;
				iVisibleIndex = -1;
				return;
			}

			if (e.ControllerRow < 0)
			{
				DataTable dt = (DataTable)dataGrid1.ItemsSource;
				if (dt == null)
				{
					return;
				}

				int iCount = dt.Rows.Count;
				// Relies on the flags last set by dataGrid1_SelectedItemChanged: every row
				// selected fills every row, some rows selected fills only those, and none selected
				// clears every row.
				if (m_bAllSelected)
				{
					if (m_bAllSelected_Real)
					{
						// Fill rule: a blank field, or a zero quantity or price, takes the header
						// value, and the storehouse sets both name and code; for example sqty ""
						// with txtQty "3" becomes "3", while sqty "2" is kept.
						for (int iRow = 0; iRow < iCount; iRow++)
						{
							DataRowView dataRowView = dataGrid1.GetRow(iRow) as DataRowView;
							DataRow dataRow = dt.Rows[iRow];
							if (string.IsNullOrEmpty(dataRow["sdate"].ToString()))
							{
								dataRow["sdate"] = dtpTradeDate.DateTime.ToString("yyyy-MM-dd");
							}
							if (string.IsNullOrEmpty(dataRow["sqty"].ToString()) || double.Parse(dataRow["sqty"].ToString()) == 0)
							{
								dataRow["sqty"] = txtQty.Text;
							}
							if (string.IsNullOrEmpty(dataRow["sname"].ToString()))
							{
								dataRow["sname"] = fbStoreHouses.Text;
								dataRow["scode"] = fbStoreHouses.Code;
							}
							if (string.IsNullOrEmpty(dataRow["price"].ToString()) || double.Parse(dataRow["price"].ToString()) == 0)
							{
								dataRow["price"] = txtPrice.Text;
							}
							if (string.IsNullOrEmpty(dataRow["e_remark"].ToString()))
							{
								dataRow["e_remark"] = txtRemark.Text;
							}


							if (m_parms.IsRememberProd && m_SelectedItems != null)		// 선택한 항목 기억 설정
							{
								int i = GMod.ConvertToInt(dataRow["code"].ToString());
								if (m_SelectedItems.ContainsKey(i) == false && dataRowView != null)
								{
									m_SelectedItems.Add(i, dataRowView);
									lblSelectedCount.Content = string.Format(J3Main.Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
								}
							}
						}
					}
					else
					{
						if (m_parms.IsAllowMultiSelect == false)
						{
							return;
						}

                        // In Row mode with exactly one row selected, a plain click has replaced
                        // the selection, so the fields of all remembered rows are cleared and the
                        // dictionary emptied before the remaining row is filled.
                        if (chkShowRectangle.IsChecked == true && m_parms.IsRememberProd && m_SelectedItems != null && dataGrid1.SelectedItems.Count == 1)					// 개별선택 행 추가 선택 설정
                        {
							// 한 행 만 체크되어 있어 mouseup 시 선택 푸는 순간의 작업시 지우는 모션
							// drag시에는 업스로프도 하므로 그 때는 실행되지 않는다.
							// 즉 click으로 한 행만 선택시에는 moseup시 이전 데이터 초기화 함

                            foreach (var d in m_SelectedItems)
                            {
                                var row1 = d.Value.Row;
                                row1["sdate"] = string.Empty;
                                row1["sqty"] = string.Empty;
                                row1["sname"] = string.Empty;
                                row1["price"] = string.Empty;
                                row1["e_remark"] = string.Empty;
                            }
                            m_SelectedItems.Clear();
                            lblSelectedCount.Content = string.Format(J3Main.Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
						}

						foreach (DataRowView row1 in dataGrid1.SelectedItems)
						{
							var row2 = row1.Row;

							if (string.IsNullOrEmpty(row2["sdate"].ToString()))
								row2["sdate"] = dtpTradeDate.DateTime.ToString("yyyy-MM-dd");
							if (string.IsNullOrEmpty(row2["sqty"].ToString()) || double.Parse(row2["sqty"].ToString()) == 0)
							{
								row2["sqty"] = txtQty.Text;
							}
							if (string.IsNullOrEmpty(row2["sname"].ToString()))
							{
								row2["sname"] = fbStoreHouses.Text;
								row2["scode"] = fbStoreHouses.Code;
							}
							if (string.IsNullOrEmpty(row2["price"].ToString()) || double.Parse(row2["price"].ToString()) == 0)
							{
								row2["price"] = txtPrice.Text;
							}
							if (string.IsNullOrEmpty(row2["e_remark"].ToString()))
							{
								row2["e_remark"] = txtRemark.Text;
							}

							if (m_parms.IsRememberProd && m_SelectedItems != null)		// 선택한 항목 기억 설정
							{
								int iRow = GMod.ConvertToInt(row2["code"].ToString());
								if (m_SelectedItems.ContainsKey(iRow) == false && row1 != null)
								{
									m_SelectedItems.Add(iRow, row1);
									lblSelectedCount.Content = string.Format(J3Main.Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
								}
							}
						}
					}
				}


				// With nothing selected, each remembered product in the current table causes all
				// remembered rows to be blanked before that code is removed, and every row in the
				// table is blanked.
				if (m_bAllSelected == false)
				{
					for (int iRow = 0; iRow < iCount; iRow++)
					{
						var row1 = dt.Rows[iRow];

						if (m_parms.IsRememberProd && m_SelectedItems != null)		// 선택한 항목 기억 설정
						{
							if (m_SelectedItems.ContainsKey(GMod.ConvertToInt(row1["code"].ToString())))
							{
                                foreach (var d in m_SelectedItems)
                                {
                                    var row3 = d.Value.Row;
                                    row3["sdate"] = string.Empty;
                                    row3["sqty"] = string.Empty;
                                    row3["sname"] = string.Empty;
                                    row3["price"] = string.Empty;
                                    row3["e_remark"] = string.Empty;
                                }
                                m_SelectedItems.Remove(GMod.ConvertToInt(row1["code"].ToString()));
                                lblSelectedCount.Content = string.Format(J3Main.Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
							}
						}

						row1["sdate"] = string.Empty;
						row1["sqty"] = string.Empty;
						row1["sname"] = string.Empty;
						row1["price"] = string.Empty;
						row1["e_remark"] = string.Empty;
					}
				}
			}
			else
			{
				// A single added row gets the header values in its blank fields and is remembered
				// by its code.
				if (e.Action == System.ComponentModel.CollectionChangeAction.Add)
				{

					DataRowView dataRowView = dataGrid1.GetRow(e.ControllerRow) as DataRowView;

					if (string.IsNullOrEmpty(dataRowView.Row["sdate"].ToString()))
					{
						dataRowView.Row["sdate"] = dtpTradeDate.DateTime.ToString("yyyy-MM-dd");
					}
					if (string.IsNullOrEmpty(dataRowView.Row["sqty"].ToString()) || double.Parse(dataRowView.Row["sqty"].ToString()) == 0)
					{
						dataRowView.Row["sqty"] = txtQty.Text;
					}
					if (string.IsNullOrEmpty(dataRowView.Row["sname"].ToString()))
					{
						dataRowView.Row["sname"] = fbStoreHouses.Text;
						dataRowView.Row["scode"] = fbStoreHouses.Code;
					}
					if (string.IsNullOrEmpty(dataRowView.Row["price"].ToString()) || double.Parse(dataRowView.Row["price"].ToString()) == 0)
					{
						dataRowView.Row["price"] = txtPrice.Text;
					}
					if (string.IsNullOrEmpty(dataRowView.Row["e_remark"].ToString()))
					{
						dataRowView.Row["e_remark"] = txtRemark.Text;
					}

					if (m_parms.IsRememberProd && m_SelectedItems != null)		// 선택한 항목 기억 설정
					{
						int i = GMod.ConvertToInt(dataRowView.Row["code"].ToString());
						if (m_SelectedItems.ContainsKey(i) == false && selValue != null)
						{
							m_SelectedItems.Add(i, dataRowView);
							lblSelectedCount.Content = string.Format(J3Main.Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
						}
					}
				}
				else if (e.Action == System.ComponentModel.CollectionChangeAction.Remove)
				{
					DataRowView dataRowView = dataGrid1.GetRow(e.ControllerRow) as DataRowView;

					if (m_parms.IsRememberProd && m_SelectedItems != null)		// 선택한 항목 기억 설정
					{
						int i = GMod.ConvertToInt(dataRowView.Row["code"].ToString());
						if (m_SelectedItems.ContainsKey(i) == true && dataRowView != null)
						{
							m_SelectedItems.Remove(i);
							lblSelectedCount.Content = string.Format(J3Main.Properties.Resources.Str05870, m_SelectedItems.Count.ToString());
						}
					}
					dataRowView.Row["sdate"] = string.Empty;
					dataRowView.Row["sqty"] = string.Empty;
					dataRowView.Row["sname"] = string.Empty;
					dataRowView.Row["price"] = string.Empty;
					dataRowView.Row["e_remark"] = string.Empty;
				}
			}

			// The base title is captured once so the selected-count suffix replaces the previous
			// suffix instead of adding to it.
			if (mTitle == null)
			{
				mTitle = this.Title;
			}

			this.Title = mTitle + " | " + string.Format(J3Main.Properties.Resources.Str05870, dataGrid1.SelectedItems.Count.ToString());
		}

		/// <summary>
		/// Records whether any row and whether every row is selected; these flags decide the bulk
		/// branch in dataGrid1_SelectionChanged.
		/// </summary>
		private void dataGrid1_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
		{
			int iCnt = int.Parse(e.Source.SelectedItems.Count.ToString());
			if (iCnt == 0)
			{
				m_bAllSelected = false;
				m_bAllSelected_Real = false;
			}
			else
			{
				m_bAllSelected = true;

				if (iCnt == m_helper.m_dtTable.Rows.Count)
				{
					m_bAllSelected_Real = true;
				}
				else
				{
					m_bAllSelected_Real = false;
				}
			}			

			if (m_parms.IsAllowMultiSelect)
			{
				// Setting the index to 0 turns off the sort guard in dataGrid1_SelectionChanged,
				// which needs an index above 0.
				iVisibleIndex = 0;
				bSortChanged = false;
			}

		}

		/// <summary>
		/// Saves the checkbox state, then requeries through the Query button so grouping is
		/// reapplied too.
		/// </summary>
		private void chkSetOnly_Click(object sender, RoutedEventArgs e)
		{
			m_cfgForm.SetValue("chkSetOnly", chkSetOnly.IsChecked.ToString());
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		private void chkTradeOnly_Click(object sender, RoutedEventArgs e)
		{
			m_cfgForm.SetValue("chkTradeOnly", chkTradeOnly.IsChecked.ToString());
			btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
		}

		/// <summary>
		/// Selects all the editor text so typing replaces the value, except once after Left or
		/// Right navigation; BeginInvoke defers it until the editor has finished loading its value.
		/// </summary>
		private void dataview_ShownEditor(object sender, EditorEventArgs e)
		{
			if (bShowEditorFirst)
			{
				bShowEditorFirst = false;
				return;
			}
			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				e.Editor.SelectAll();
			}));
		}

		/// <summary>
		/// Marks that a sort just ended so the next selection event is ignored.
		/// </summary>
		private void dataGrid1_EndSorting(object sender, RoutedEventArgs e)
		{
			bSortChanged = true;
		}


		private void dataview_ColumnHeaderClick(object sender, ColumnHeaderClickEventArgs e)
		{
			iVisibleIndex = e.Column.VisibleIndex;
			bSortChanged = true;
		}

		/// <summary>
		/// The name filter is blanked for the query so the selected-only view lists every
		/// remembered product, then restored; RaiseEvent runs the Query handler before the text is
		/// put back.
		/// </summary>
		private void chkSelectedOnly_Click(object sender, RoutedEventArgs e)
		{
			if (chkSelectedOnly.IsChecked == true)
			{
				string sWorkText = txtPname.Text;
				txtPname.Text = string.Empty;
				   
				btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
				
				txtPname.Text = sWorkText;
			}
			else
			{
				btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
			}
		}

		/// <summary>
		/// Opens the editor on the first focus that finds rows and no active editor, so the user
		/// can type straight into a cell.
		/// </summary>
		private void dataview_GotFocus(object sender, RoutedEventArgs e)
		{
			//selectAll로 인해 포커스가 얻어진 경우 더이상 수행하지 않도록 함

			if (m_helper.m_dtTable != null && m_helper.m_dtTable.Rows.Count > 0 && bGotFocusFirst == false && dataview.ActiveEditor == null)
			{
				dataview.ShowEditor();
				bGotFocusFirst = true;
			}
		}

		/// <summary>
		/// Enter in the name box runs the query.
		/// </summary>
		private void txtPname_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
				e.Handled = true;
			}
		}

		private void txtPnorm_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
				e.Handled = true;
			}
		}

		/// <summary>
		/// Negative handles, such as group rows, have no data row, so null is returned; otherwise
		/// the KeyField value of the row is returned as text.
		/// </summary>
		private string GetRowKey(int _rowHandle)
		{
			if (_rowHandle < 0) { return null; }

			System.Data.DataRowView rowView = (System.Data.DataRowView)dataGrid1.GetRow(_rowHandle);

			return rowView.Row[m_dbObject.KeyField].ToString();
		}

		/// <summary>
		/// Deferred through the dispatcher so CellButtonClick runs after the editor button's own
		/// click handling.
		/// </summary>
		private void ButtonEditSettings_DefaultButtonClick(object sender, RoutedEventArgs e)
		{
			this.Dispatcher.BeginInvoke(new Action(CellButtonClick));
		}

		/// <summary>
		/// Clears the active editor's value; an empty editor is first set to 1 so that setting it
		/// to empty is always a change, and closing and reopening the editor posts the empty value
		/// while keeping the cell in edit mode.
		/// </summary>
		private void CellButtonClick()
		{
			if (dataGrid1.View.ActiveEditor == null)
			{
				return;
			}

			if (Convert.ToString(dataGrid1.View.ActiveEditor.EditValue) == string.Empty)
			{
				dataGrid1.View.ActiveEditor.EditValue = 1;
			}

			dataGrid1.View.ActiveEditor.EditValue = string.Empty;

			dataGrid1.View.CloseEditor();
			dataGrid1.View.ShowEditor();
		}

		/// <summary>
		/// Splits each row's jqty into box, bowl and piece quantities with GMod.CalculateQtyToBox;
		/// bowl columns are set only when GVar.IsBowlUse is on.
		/// </summary>
		private void CalculateStockQtyToBox(string _code = "")
		{
			if (m_helper.m_dtTable == null)
				return;

			int iRow = 0;

			double dQty, dBowlJqty, dBoxJqty, dPieceJqty = 0;
			int iBowlPackQty, iPackQty = 0;
			System.Data.DataRow rowSource;

			// An empty code recalculates every row; otherwise only the first row whose code
			// matches is recalculated.
			if (_code == "")
			{
				// 한건씩 제고 상자 보기
				for (iRow = 0; iRow < m_helper.m_dtTable.Rows.Count; iRow++)
				{
					dBowlJqty = 0; dBoxJqty = 0; dPieceJqty = 0; dQty = 0; iBowlPackQty = 0; iPackQty = 0;

					rowSource = m_helper.m_dtTable.Rows[iRow];
					dQty = double.Parse(rowSource["jqty"].ToString());
					iBowlPackQty = GMod.ConvertToInt(rowSource["bowlpackqty"].ToString());
					iPackQty = GMod.ConvertToInt(rowSource["packqty"].ToString());

					if (GVar.IsBowlUse)
					{
						GMod.CalculateQtyToBox(dQty, iPackQty, iBowlPackQty, out dBoxJqty, out dBowlJqty, out dPieceJqty);

						rowSource["bowl_jqty"] = dBowlJqty;
						rowSource["box_jqty"] = dBoxJqty;
						rowSource["piece_jqty"] = dPieceJqty;
					}
					else
					{
						GMod.CalculateQtyToBox(dQty, iPackQty, out dBoxJqty, out dPieceJqty);

						rowSource["box_jqty"] = dBoxJqty;
						rowSource["piece_jqty"] = dPieceJqty;
					}

					// AcceptChanges keeps these computed values from marking the row as modified.
					rowSource.AcceptChanges();
				}
			}
			else
			{
				// 선택한키 제고 상자 보기
				System.Data.DataRow[] rows = m_helper.m_dtTable.Select("code = " + _code);
				if (rows.Length > 0)
				{
					dQty = double.Parse(rows[0]["jqty"].ToString());
					iBowlPackQty = GMod.ConvertToInt(rows[0]["bowlpackqty"].ToString());
					iPackQty = GMod.ConvertToInt(rows[0]["packqty"].ToString());

					if (GVar.IsBowlUse)
					{
						GMod.CalculateQtyToBox(dQty, iPackQty, iBowlPackQty, out dBoxJqty, out dBowlJqty, out dPieceJqty);

						rows[0]["bowl_jqty"] = dBowlJqty;
						rows[0]["box_jqty"] = dBoxJqty;
						rows[0]["piece_jqty"] = dPieceJqty;
					}
					else
					{
						GMod.CalculateQtyToBox(dQty, iPackQty, out dBoxJqty, out dPieceJqty);

						rows[0]["box_jqty"] = dBoxJqty;
						rows[0]["piece_jqty"] = dPieceJqty;
					}

					rows[0].AcceptChanges();
				}
			}
		}

		/// <summary>
		/// Maximizing is limited to the work-area height captured in the constructor.
		/// </summary>
		private void Window_StateChanged(object sender, EventArgs e)
		{
			// 화면 최대 사이즈 재계산 함
			if (this.WindowState == WindowState.Maximized)
			{
				this.MaxHeight = m_dMaxHeight;
			}
		}

		/// <summary>
		/// Treats the screens as placed side by side from x = 0 in AllScreens order; for two
		/// 1920-wide screens and a window with Left 2500 and Width 800, the centre 2900 exceeds
		/// 1920 but not 3840, so the second screen's height is used.
		/// </summary>
		private void Window_LocationChanged(object sender, EventArgs e)
		{                       // 최대화 실행시 듀얼모니터에서 다른모니터 화면으로 벗어난 경우 모니터 높이를 MaxHeight 시 적용함
			int totalR = 0;
			foreach (System.Windows.Forms.Screen s in screens)
			{
				totalR = totalR + s.WorkingArea.Width;

				if (totalR >= (this.Left + (this.Width / 2)))
				{
					this.MaxHeight = s.WorkingArea.Height;
					break;
				}
			}
		}

		/// <summary>
		/// Nothing is written unless IsValid passes; a false result from insertMaster or any
		/// exception rolls back every row already written, and exceptions are rethrown.
		/// </summary>
		private void btnSave_Click(object sender, RoutedEventArgs e)
		{

			if (IsValid() == false)
				return;

			// 선택한 상품 전체를 한 트랜잭션으로 저장 (중간에 실패하면 앞서 저장된 상품도 취소)
			System.Data.Common.DbTransaction trans = GVar.Db.BeginTransaction();
			try
			{
				if (insertMaster() == false)
				{
					trans.Rollback();
					MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL); return;
				}
				trans.Commit();
			}
			catch
			{
				trans.Rollback();
				throw;
			}

			MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC);

			// Setting DialogResult closes the window when it was opened with ShowDialog.
			this.DialogResult = true;
		}

		/// <summary>
		/// 매장탐색 창 띄워주깅
		/// </summary>
		private void GridColumn_Sname_Validate(object sender, GridCellValidationEventArgs e)
		{
			string findstring = e.Value == null ? string.Empty : e.Value.ToString();

			StoreHousesFindWindow.Params param = new StoreHousesFindWindow.Params(findstring);
			DataRow row = J3Main.DbObject.TableBase.ShowFindWindow(new J3Main.DbObject.StoreHousesTable.DataFind { }, param, Window.GetWindow(this));

			if(row != null)
			{

				DataRow drow = ((DataRowView)e.Row).Row;
				drow["scode"] = row["code"];

				dataGrid1.View.ActiveEditor.EditValue = row["name"];
				return;

			}
			else
			{
				// On cancel the editor is hidden, and after Enter the focus stays on the same cell
				// instead of moving on.
				dataGrid1.View.HideEditor();
				if (dataGrid1.IsEnterKeyPressed)
				{
					dataGrid1.StayCurrentCell(e);

				}


			}

		}

		/// <summary>
		/// Checks the header storehouse and quantity, puts "0" in a blank price, and requires at
		/// least one selected row whose remark is 70 characters or fewer.
		/// </summary>
		private bool IsValid()
		{
			if(fbStoreHouses.Text == string.Empty)
			{
				MessageBox.Show(J3Main.Properties.Resources.Str04183);
				return false;
			}

			// int.Parse throws FormatException for non-integer text such as "1.5", which is why
			// insertMaster can use int.Parse on this field without a check.
			if (txtQty.Text == string.Empty || int.Parse(txtQty.Text) == 0)
			{
				MessageBox.Show("수량이 입력되지 않았습니다.");
				return false;
			}

			if (txtPrice.Text == string.Empty)
			{
				txtPrice.Text = "0";
			}

			if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("폐기 처리할 상품을 선택해주십시오.");
                return false;
            }

            foreach (var row1 in dataGrid1.SelectedItems)
			{
				int iCnt = ((System.Data.DataRowView)row1).Row["e_remark"].ToString().Length;
				if (iCnt > 70)
				{
					// The message is filled with the field label, the 70-character limit and the
					// actual length.
					MessageBox.Show(string.Format(J3Main.Properties.Resources.Str03963, "비고", 70, iCnt));
					return false;
				}
			}

			return true;
		}

        /// <summary>
        /// For each selected row, takes the row's own value or the header value when blank, writes
        /// a stock_edit row with the negated quantity, then inserts or updates stock_current by the
        /// same amount; any statement that affects no rows returns false so the caller rolls back.
        /// </summary>
        private bool insertMaster()
        {
            foreach (DataRowView row1 in dataGrid1.SelectedItems)
            {
                string sDealDate = string.Empty;
                string sScode = string.Empty;
                double iQty = 0;
                string sPrice = string.Empty;
                string sRemarks = string.Empty;

                if (string.IsNullOrEmpty(row1["sdate"].ToString()))
                {
                    sDealDate = dtpTradeDate.DateText;
                }
                else
                {
                    sDealDate = row1["sdate"].ToString();
                }

                if (string.IsNullOrEmpty(row1["scode"].ToString()))
                {
                    sScode = fbStoreHouses.Code;
                }
                else
                {
                    sScode = row1["scode"].ToString();
                }

                // A blank or zero row quantity uses the header quantity; for example txtQty "3"
                // with sqty "" gives iQty 3 and a stock_edit qty of -3.
                if (string.IsNullOrEmpty(row1["sqty"].ToString()) || double.Parse(row1["sqty"].ToString()) == 0)
                {
                    iQty = int.Parse(txtQty.Text);
                }
                else
                {
                    iQty = double.Parse(row1["sqty"].ToString());
                }

                // Unlike the quantity, only a blank price falls back to the header; a row price of
                // 0 is kept.
                if (string.IsNullOrEmpty(row1["price"].ToString()))
                {
                    double d = double.Parse(txtPrice.Text);
                    sPrice = d.ToString();
                }
                else
                {
                    double d = double.Parse(row1["price"].ToString());
                    sPrice = d.ToString();
                }

                // A row remark is written with a " - " prefix, and the header remark is written as
                // is; both are placed after a fixed literal prefix in the insert below.
                if (string.IsNullOrEmpty(row1["e_remark"].ToString()))
                {
                    sRemarks = txtRemark.Text;
                }
                else
                {
                    sRemarks = "" + " - " + row1["e_remark"].ToString();
                }

                string sQuery = "INSERT INTO stock_edit (dealdate, pcode, ocode, scode, qty, price, remarks, data_created, data_creator, data_updated, data_updater) VALUES (";
                sQuery = sQuery + "'" + GVar.Db.AddSlashes(sDealDate) + "'";
                sQuery = sQuery + ", " + row1["pcode"].ToString();
                sQuery = sQuery + ", " + m_iOcode.ToString();
                sQuery = sQuery + ", " + sScode;
                sQuery = sQuery + ", " + (-1 * iQty).ToString();
                sQuery = sQuery + ", '" + sPrice + "' ";
                sQuery = sQuery + ", '폐기" + GVar.Db.AddSlashes(sRemarks) + "' ";

                sQuery = sQuery + ", NOW()";
                sQuery = sQuery + ", " + GVar.LoginUser.UserCode.ToString();
                sQuery = sQuery + ", NOW()";
                sQuery = sQuery + ", " + GVar.LoginUser.UserCode.ToString();
                sQuery = sQuery + ")";
                if (GVar.Db.ExecuteNonQuery(sQuery) <= 0)
                {
                    return false;
                }

                // Counts the existing stock_current rows for this product and storehouse to choose
                // between insert and update.
                int iExistCnt = System.Convert.ToInt32(GVar.Db.ExecuteScalar("SELECT COUNT(*) FROM stock_current WHERE pcode = " + row1["pcode"].ToString() + " AND ocode = " + GVar.LoginUser.OfficeCodeStr + " AND scode = " + sScode, false));

                // A new stock row starts at the negated quantity, so removing 3 from a storehouse
                // with no record stores -3.
                if (iExistCnt <= 0)
                {
                    sQuery = "";
                    sQuery = "INSERT INTO stock_current (pcode, ocode, scode, qty, data_updated) VALUES (";
                    sQuery = sQuery + row1["pcode"].ToString() + ", ";
                    sQuery = sQuery + m_iOcode.ToString() + ", ";
                    sQuery = sQuery + sScode + ", ";
                    sQuery = sQuery + (-1 * iQty).ToString() + ", '";
                    sQuery = sQuery + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                    sQuery = sQuery + ")";
                    if (GVar.Db.ExecuteNonQuery(sQuery) <= 0)
                    {
                        return false;
                    }
                }
                else
                {
                    sQuery = "";
                    sQuery = " UPDATE stock_current";
                    // The quantity is adjusted in place; for example an existing qty of 10 minus 3
                    // gives 7.
                    sQuery = sQuery + " SET qty = qty +" + (-1 * iQty).ToString();
                    sQuery = sQuery + ", data_updated = '" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                    sQuery = sQuery + " WHERE pcode = " + row1["pcode"].ToString();
                    sQuery = sQuery + " AND ocode = " + m_iOcode.ToString();
                    sQuery = sQuery + " AND scode = " + sScode;
                    if (GVar.Db.ExecuteNonQuery(sQuery) <= 0)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

		/// <summary>
		/// Enter runs the query; if nothing is found, focus stays in the find box so the text can
		/// be changed.
		/// </summary>
		private void txtFind_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
				e.Handled = true;

				if (m_helper.m_dtTable.Rows.Count == 0)
				{
					txtFind.Focus();
				}
			}
		}

		/// <summary>
		/// Shows the search-field setup popup positioned at the button.
		/// </summary>
		private void btnFindSetup_Click(object sender, RoutedEventArgs e)
		{
			m_FindSetupWindow.ShowDialog(btnFindSetup, System.Windows.HorizontalAlignment.Center);
		}

		/// <summary>
		/// 사각 영역 선택 가능하도록 설정
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void chkShowRectangle_Click(object sender, RoutedEventArgs e)
		{
			// The state is saved even though Window_Loaded resets it on the next open; unchecked
			// uses MultipleRow with retained selection, checked uses Row mode.
			m_cfgForm.SetValue("chkShowRectangle", chkShowRectangle.IsChecked.ToString());

			if (chkShowRectangle.IsChecked != true)
			{
				dataGrid1.SelectionMode = MultiSelectMode.MultipleRow;
				dataview.RetainSelectionOnClickOutsideCheckBoxSelector = true;
			}
			else
			{
				dataGrid1.SelectionMode = MultiSelectMode.Row;
				dataview.RetainSelectionOnClickOutsideCheckBoxSelector = false;
			}
		}

		/// <summary>
		/// Shows a fixed help text about block selection with the mouse, Ctrl and Shift.
		/// </summary>
		private void btnShowRectangleHelp_Click(object sender, RoutedEventArgs e)
		{

			MjLib.MsgBox.ShowInformation("--블록지정기능--" + "\n\n" +
			"1. 좌측 순번이 나오는 필드에 마우스 드래그를" + "\n" +
			"   하면 상품을 다중선택 할 수 있습니다." + "\n\n" +
			"2. Ctrl버튼 누른 채로는 마우스 드래그가 지원하지 않습니다. " + "\n" +
			"   Ctrl버튼 + 선택은 기존선택값을 유지하고" + "\n" +
			"   추가로 선택을 할수 있는 기능입니다." + "\n\n" +
			"3. Shift버튼 누른 채로는 마우스 드래그가 지원하지 않습니다. " + "\n" +
			"   Shift버튼 + 선택시 범위선택이 가능합니다. ", "블록지정안내");

		}
		#region Params
		/// <summary>
		/// Options for this window; the constructor here turns on set data, box data and
		/// multi-select and zeroes the office, storehouse and Ccode values.
		/// </summary>
		public class Params : J3Main.BaseClasses.FindWindowParamsBase
		{
			/// <summary>
			/// Left false by the constructor, so RefreshSheet adds a.hidden = 0 unless it is set to
			/// true.
			/// </summary>
			public bool IsShowHiddenData { get; set; }		// 숨겨짐 자료 보이기 플래그 추가함

			public int Ocode { get; set; }
			public int Scode { get; set; }
			public int Ccode { get; set; }

			public bool IsShowSetData { get; set; }	// 세트 상품 보이기
			public bool IsShowBoxData { get; set; }	// 박스 상품 보이기

			/// <summary>
			/// 재고 수량을 단위별로 표기할지를 결정하는 flag
			/// </summary>
			/// <remarks>
			/// 단위 환산은 기준단위별로 표시되고 기준단위 자체 수량과 단위를 표시한다.
			/// </remarks>
			public bool IsMultiQtyView { get; set; }
			public Params(string _findText = "")
				: base(_findText)
			{
				Ocode = 0;
				Scode = 0;
				Ccode = 0;
				IsShowSetData = true;
				IsShowBoxData = true;
				// IsAllowMultiSelect comes from the base class and is set true here, so
				// Window_Loaded and GroupingChange take their multi-select branches by default.
				IsAllowMultiSelect = true;												// 여러건 선택 플래그 생성무조건 True 설정
			}

			/// <summary>
			/// 상품선택에 기억기능 추가
			/// </summary>
			public bool IsRememberProd { get; set; }		// 상품 정보 기억 기능 적용시 True를 아니면 False 설정
		}

		#endregion
	}
}
