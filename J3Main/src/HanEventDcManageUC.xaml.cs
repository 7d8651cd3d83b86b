//System
using System;
using System.ComponentModel;
using System.Data;

//WPF
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Linq;

//Framework
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using System.Data.Odbc;
using MjWpfControls;
using MjWpfForms;
using MjLib.DB;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using J3Main.BaseClasses;
using J3Main.Properties;
using DevExpress.Xpf.Editors;



namespace J3Main {
	[DesignTimeVisible( false )]
	public partial class HanEventDcManageUC : MdiChildCommon {

		/// <summary>
		/// Wraps the han_event_dc table. DataDelete uses it to remove an event, and GetRowKey reads
		/// its KeyField to find the key column in the event grid.
		/// </summary>
		DbObject.HanEventDCTable m_dbObject_Event;				//행사 DB Object
		/// <summary>
		/// Wraps han_event_x_product. The product grid uses it to build new rows, validate input,
		/// insert, update and delete product links of the current event.
		/// </summary>
		DbObject.HanEvent_X_ProductTable m_dbObject_Prod;		//행사 DB Object

		/// <summary>
		/// Source of dataGrid_event. RefreshData_Event gives it a primary key on nidx, so rows can
		/// later be overwritten or deleted by key.
		/// </summary>
		DataTable m_dtTable_Event;								//여러건 조회 DataTable
		/// <summary>
		/// Source of dataGrid_office, keyed on code. Its regist column holds 1 or 0 depending on
		/// whether the office is linked to the current event.
		/// </summary>
		DataTable m_dtTable_Office;								//여러건 조회 DataTable
		/// <summary>
		/// Source of dataGrid_prod, keyed on pcode. While an event is selected, its last row is
		/// always the blank entry row added by AddNewRow.
		/// </summary>
		DataTable m_dtTable_Prod;								//여러건 조회 DataTable
		/// <summary>
		/// Rows picked in the last product search. GridColumn_Pname_Validate puts row 0 into the
		/// edited row, and dataview_prod_CellValueChanged inserts the remaining rows one by one.
		/// </summary>
		DataTable m_prodFindedTable;							//상품검색 Returned Table

		/// <summary>
		/// Per-user form settings: cmbState, chkShowRectangle, cmbProduct and the three column
		/// widths are stored here and read back on load.
		/// </summary>
		IConfigManager m_cfgForm;								//개별설정 사전
		IConfigManager m_cfgGrid1;								//그리드 설정 사전1
		IConfigManager m_cfgGrid2;								//그리드 설정 사전2
		IConfigManager m_cfgGrid3;								//그리드 설정 사전3

		FindSetupWindow m_FindSetupWindow_Event;				//상세검색창
		FindSetupWindow m_FindSetupWindow_Office;				//상세검색창
		FindSetupWindow m_FindSetupWindow_Prod;					//상세검색창

		/// <summary>
		/// Set by GridColumn_Pname_Validate when a row that already has a product gets a new one.
		/// It lets dataview_prod_CellValueChanged go on even though the committed cell value
		/// compares equal, and that handler clears it.
		/// </summary>
		bool m_bForceCellValueChanged;							//강제로 Grid CellValueChanged 이벤트 발생여부
		/// <summary>
		/// Read by dataGrid_prod_CurrentColumnChanged to allow column skipping without Enter. Only
		/// dataview_prod_GotFocus assigns it, and it sets it to false.
		/// </summary>
		bool m_bFirstGridFocus;

		//유일한 필드명(관계가맹점 행추가, 행삭제 할때 사용됨)
		private const string REGIST_FIELD_NAME = "regist";
		/// <summary>
		/// Key of the event selected in dataGrid_event, or -1 when none is selected. Office and
		/// product queries, link inserts and product rows all take their event key from this field.
		/// </summary>
		int m_iNidx;											// 행사 Nidx
	
		public HanEventDcManageUC()
		{
			InitializeComponent();
			// Both table wrappers share the global database connection held in GVar.Db.
			m_dbObject_Event = new DbObject.HanEventDCTable( GVar.Db );
			m_dbObject_Prod = new DbObject.HanEvent_X_ProductTable( GVar.Db );
			m_cfgForm = GMod.GetUserConfig( GetType().Name , 1);
			// Each of the three grids gets its own layout store: the form config id plus "_1",
			// "_2" or "_3", for the event, office and product grids.
			m_cfgGrid1 = GMod.GetUserGridConfig( m_cfgForm.GetID() + "_1");  //별칭이 들어감
			m_cfgGrid2 = GMod.GetUserGridConfig( m_cfgForm.GetID() + "_2");  //별칭이 들어감
			m_cfgGrid3 = GMod.GetUserGridConfig( m_cfgForm.GetID() + "_3");  //별칭이 들어감
			// Starts with no event selected, so product loading adds no entry row until the user
			// picks an event.
			m_iNidx = -1;
			// All three detail-search windows are created over the same per-form user config; each
			// one is filled with its own fields later in Window_Loaded.
			m_FindSetupWindow_Event = new FindSetupWindow( GVar.Db.DataBaseKind, GMod.GetUserConfig( m_cfgForm.GetID() ) );
			m_FindSetupWindow_Office = new FindSetupWindow( GVar.Db.DataBaseKind, GMod.GetUserConfig( m_cfgForm.GetID() ) );
			m_FindSetupWindow_Prod = new FindSetupWindow( GVar.Db.DataBaseKind, GMod.GetUserConfig( m_cfgForm.GetID() ) );

		}

		#region Load Save Close --------------------------------------------------------------


		//------------------------------------------------------------------------------------
		private void Window_Loaded( object sender, RoutedEventArgs e )
		{
		   // If common loading fails, the form closes before any grid or search window is set up.
		   if ( !this.LoadedCommon( m_cfgForm ) )
			{
				this.Close();
				return;
			}

			// Grid styles and column widths are applied before the search windows and combo boxes
			// are filled.
			this.InitSpread();

			//행사정보 상세검색
			m_FindSetupWindow_Event.AddA ( "a.name", Properties.Resources.Str01849 , FindSetupWindow.OperatorType.LIKE);			//행사명
			// LoadRecentSetting runs only after the fields are registered with AddA, so the saved
			// choice can refer to them.
			m_FindSetupWindow_Event.LoadRecentSetting();
			m_FindSetupWindow_Event.Owner = this.Owner;
			// Restores the office filter (0 all, 1 linked only, 2 unlinked only). This first
			// selection removes no item, so cmbState_SelectionChanged ignores it and no office
			// query runs yet.
			this.cmbState.SelectedIndex	= int.Parse( this.m_cfgForm.GetValue("cmbState",(0).ToString() ));		//포함셋팅

			//가맹점 상세검색
			m_FindSetupWindow_Office.AddA("a.code" , "가맹점코드", FindSetupWindow.OperatorType.StartsWith );
			m_FindSetupWindow_Office.AddA("a.comp_name" ,"가맹점명", FindSetupWindow.OperatorType.LIKE);
			m_FindSetupWindow_Office.LoadRecentSetting();
			m_FindSetupWindow_Office.Owner = this.Owner;

			//선택하기 사각형 보여주기
			if ( this.m_cfgForm.GetValue( "chkShowRectangle", false.ToString() ) == false.ToString() )
			{
				this.chkShowRectangle.IsChecked = false;
				this.dataview_office.ShowSelectionRectangle = false;
			}
			else
			{
				this.chkShowRectangle.IsChecked = true;
				this.dataview_office.ShowSelectionRectangle = true;
			}

			//상품대분류콤보박스
			FillComboBoxUtil.Fill( this.cmbProduct, ProductCategoryTable.GetFillComboBoxData(true,-1)
									, FillComboBoxUtil.TopItemType.ALL, this.m_cfgForm.GetValue( "cmbProduct", ProductCategoryTable.GetCateGoryMinValue() ) );

			//상품내역 상세검색
			m_FindSetupWindow_Prod.AddA("p.code1", Properties.Resources.Str00270, FindSetupWindow.OperatorType.StartsWith);
			m_FindSetupWindow_Prod.AddA("p.code2", Properties.Resources.Str00085, FindSetupWindow.OperatorType.LIKE);
			m_FindSetupWindow_Prod.AddA("p.name", Properties.Resources.Str00086, FindSetupWindow.OperatorType.LIKE);
			m_FindSetupWindow_Prod.AddA("p.norm", Properties.Resources.Str00083, FindSetupWindow.OperatorType.LIKE);
			m_FindSetupWindow_Prod.AddA("p.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.LIKE);
			m_FindSetupWindow_Prod.AddA("p.unit", Properties.Resources.Str00070, FindSetupWindow.OperatorType.LIKE);
			m_FindSetupWindow_Prod.AddA("p.pce_bcode1", Properties.Resources.Str00082, FindSetupWindow.OperatorType.LIKE);
			m_FindSetupWindow_Prod.LoadRecentSetting();
			m_FindSetupWindow_Prod.Owner = this.Owner;
		}

		private void InitSpread()
		{
			// Each grid is styled before the saved widths are applied to the grid columns.
			this.InitSpread_Event();
			this.InitSpread_Office();
			this.InitSpread_Prod();

			//컬럼 폭 셋팅
			double gridcol1Width = GMod.ConvertToDouble( this.m_cfgForm.GetValue( "gridcol1Width", ( 0 ).ToString() ) );
			double gridcol2Width= GMod.ConvertToDouble( this.m_cfgForm.GetValue( "gridcol2Width", ( 0 ).ToString() ) );
			double gridcol3Width = GMod.ConvertToDouble( this.m_cfgForm.GetValue( "gridcol3Width", ( 0 ).ToString() ) );

			if (gridcol1Width != 0)
			{
				// SaveColumnDefinition stores ActualWidth in pixels, and the value comes back as a
				// star weight. That keeps the proportions: saved widths 300, 600 and 300 come back
				// as a 1:2:1 split of the space.
				this.gridcol1.Width = new GridLength(gridcol1Width, GridUnitType.Star);
			}
			if (gridcol2Width != 0)
			{
				this.gridcol2.Width = new GridLength(gridcol2Width, GridUnitType.Star);
			}
			if (gridcol3Width != 0)
			{
				this.gridcol3.Width = new GridLength(gridcol3Width, GridUnitType.Star);
			}
		}

		private void InitSpread_Event()
		{
			// The event grid is read-only with sum totals. Its e_dc column is shown with the price
			// decimal count.
			this.dataGrid_event.SetMjStyle( m_cfgGrid1, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.SUM, true ); 
			//컬럼셋 수정할 때는 아래 [MjDataGrid.MjDataGridStyle.READ_ONLY / MjDataGrid.MjDataGridStyle.READ_ONLY_WITH_TOTAL] 둘중 하나를 선택하고 디버깅할 때 컬럼정보를 확인하여야 설정한 그리드 컬럼이 리사이징 된다.

			this.cmbColDataCreator_event.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems( GVar.Db ); //등록자 콤보

			this.cmbColDataUpdater_event.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems( GVar.Db ); //수정자 콤보
			this.dataGrid_event.SetColumnTypeNumber( "e_dc", GVar.ConfigDB.OptPriceDecNum, true, false, true );
		}

		private void InitSpread_Office()
		{
			this.dataGrid_office.SetMjStyle( m_cfgGrid2, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.SUM, true );
		}

		private void InitSpread_Prod()
		{
			// The product grid uses the editable DETAIL style, because product rows are typed in
			// and committed cell by cell.
			this.dataGrid_prod.SetMjStyle( m_cfgGrid3, this, MjDataGrid.MjDataGridStyle.DETAIL ); //각 카테고리 콤보셋팅되어 있는 스타일 사용 = 스타일셋은 수정일자,자료수정자,자료등록일자,자료등록자 read_only적용됨
			this.cmbColDataCreator.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems( GVar.Db ); //등록자 콤보

			this.cmbColDataUpdater.ItemsSource = DbObject.EmployeesTable.GetGridComboBoxItems( GVar.Db ); //수정자 콤보
			// baseprice uses the amount decimal count, while price and calc_price use the price
			// decimal count, the same precision InputProduct rounds with.
			this.dataGrid_prod.SetColumnTypeNumber( "baseprice", GVar.ConfigDB.OptAmtDecNum, true, false, true );
			this.dataGrid_prod.SetColumnTypeNumber( "price", GVar.ConfigDB.OptPriceDecNum, true, false, true );
			this.dataGrid_prod.SetColumnTypeNumber( "calc_price", GVar.ConfigDB.OptPriceDecNum, true, false, true );
		}

		private void Window_ContentRendered( object sender, EventArgs e )
		{
			// Permission is checked when content is first rendered. On failure the form closes
			// before the first query.
			if ( !GVar.Auth.CheckAuth( GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true ) )
			{
				this.Close();
				return;
			}

			//본사계정으로 만 접근 가능하도록 처리
			if ( GVar.LoginUser.OfficeCode != 1)
			{
				MessageBox.Show("해당메뉴는 본사전용 메뉴입니다.","확인");
				this.Close();
				return;
			}
			// Raising the button's Click event sends the first load through the same
			// btnQuery_Click path the user triggers.
			this.btnQuery.RaiseEvent( new RoutedEventArgs( Button.ClickEvent ) );				// 최초 조회
		}

		void Window_Closing( object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e )
		{
			// Common closing runs first, then grid layouts, splitter widths and the three search
			// windows are saved or closed.
			this.ClosingCommon( m_cfgForm );

			this.dataGrid_event.MjSaveLayout();
			this.dataGrid_office.MjSaveLayout();
			this.dataGrid_prod.MjSaveLayout();

			// 행사정보 - 상품정보 Splitter 너비 저장
			this.SaveColumnDefinition();

			this.m_FindSetupWindow_Event.Close();
			this.m_FindSetupWindow_Office.Close();
			this.m_FindSetupWindow_Prod.Close();
		}

		void Window_PreviewKeyDown( object sender, KeyEventArgs e )
		{
			// Handled at window level in the preview phase, so function keys work whichever child
			// has focus. A key is consumed only when no modifier is held.
			switch ( e.Key )
			{
				case Key.F2:
					if ( e.KeyboardDevice.Modifiers == ModifierKeys.None )
					{
						ControlsUtil.PerformClick( this.btnAdd );
						e.Handled = true;
					}
					break;

				case Key.F3:
					if ( e.KeyboardDevice.Modifiers == ModifierKeys.None )
					{
						ControlsUtil.PerformClick( this.btnEdit );
						e.Handled = true;
					}
					break;

				case Key.F4:
					if ( e.KeyboardDevice.Modifiers == ModifierKeys.None )
					{
						ControlsUtil.PerformClick( this.btnDel );
						e.Handled = true;
					}
					break;

				case Key.F5:
					if ( e.KeyboardDevice.Modifiers == ModifierKeys.None )
					{
						ControlsUtil.PerformClick( this.btnQuery );
						e.Handled = true;
					}
					break;

				case Key.F7:
					if ( e.KeyboardDevice.Modifiers == ModifierKeys.None )
					{
						ControlsUtil.PerformClick( this.btnPrint );
						e.Handled = true;
					}
					break;

				case Key.F8:
					if ( e.KeyboardDevice.Modifiers == ModifierKeys.None )
					{
						ControlsUtil.PerformClick( this.btnExcel );
						e.Handled = true;
					}
					break;

				case Key.Escape:
					if ( e.KeyboardDevice.Modifiers == ModifierKeys.None )
					{
						ControlsUtil.PerformClick( this.btnClose );
						e.Handled = true;
					}
					break;
			}
		}

		private void btnClose_Click( object sender, RoutedEventArgs e )
		{
			this.Close();
		}
		#endregion


		#region 조회
		private void btnQuery_Click( object sender, RoutedEventArgs e )
		{
			this.RefreshData_Event();
		}

		private void RefreshData_Event()
		{
			// Each filter fragment starts with " AND". The first one loses it through Substring(4)
			// when the WHERE clause is built.
			string sql = this.GetSqlSelect_Event();
			string strPlus = string.Empty;

			// Index 0 means no filter. Index 1 gives Convert.ToBoolean(0), written as "a.hidden =
			// False"; index 2 gives "a.hidden = True".
			if ( this.cmbHideData.SelectedIndex > 0 )
			{
				strPlus += string.Format( " AND a.hidden = {0}", Convert.ToBoolean( cmbHideData.SelectedIndex - 1 ) );
			}

			// Search text is applied only when the detail-search window has at least one field
			// selected; otherwise the text is ignored.
			if ( this.txtFind_Event.Text != string.Empty && this.m_FindSetupWindow_Event.SelCount() > 0 )
			{
				strPlus += string.Format( " AND ({0})", this.m_FindSetupWindow_Event.GetSQL( this.txtFind_Event.Text ) );
			}
			// Together with the next line this adds one condition: " AND ((start<>zero OR
			// end<>zero) OR (start is null OR end is null))". It drops only events whose start and
			// end are both '0000-00-00'.
			strPlus += string.Format(" AND ((a.start_date <> '0000-00-00' OR a.end_date <> '0000-00-00')"); //임시행사 제외
			strPlus += string.Format(" OR (a.start_date is null OR a.end_date is null))"); //임시행사 제외
			// Always true, because the date condition is always appended; the query therefore
			// always has a WHERE clause.
			if ( strPlus != string.Empty )
			{
				sql = sql + " WHERE" + strPlus.Substring( 4 );
			}

			sql = sql + " ORDER BY a.nidx";

			// The old table is disposed before the grid is rebound to the new one.
			if ( this.m_dtTable_Event != null )
			{
				this.m_dtTable_Event.Dispose();
			}

			this.m_dtTable_Event = GVar.Db.GetDataTable( sql );
			// On a null result the method returns before setting the key or rebinding the grid.
			if ( this.m_dtTable_Event == null )
			{
				return;
			}

			// The nidx key lets RefreshSheetRow overwrite a row and DataDelete remove a row by
			// key.
			GVar.Db.CreateTablePrimaryKey( this.m_dtTable_Event, new string[]{"nidx"} );

			// Rebinding raises a current-item change on the event grid, which makes
			// dataGrid_event_CurrentItemChanged reload the office and product panes.
			this.dataGrid_event.ItemsSource = this.m_dtTable_Event;

			if ( this.m_dtTable_Event.Rows.Count == 0 )
			{
				FloatMsg.Show( Properties.Resources.MSG_ROWS_ZERO, this );
			}
		}

		private string GetSqlSelect_Event()
		{
			// Gives only the SELECT and FROM of the event query; callers add WHERE and ORDER BY.
			string sql = string.Empty;
			//ALIAS = a : 행사정보 , b : 행사가맹점 , c : 상품
			sql += "";
			sql += " SELECT ";
			sql += " a.nidx, a.name, a.start_date, a.end_date,";
			sql += " a.e_base_dc, a.e_type, a.e_dc, a.remarks, a.hidden,";
			sql += " a.data_created, a.data_creator, a.data_updated, a.data_updater,";
			// base_name is a constant label. type_name turns e_type 0, 1 and 2 into the same three
			// labels btnPrint_Click prints.
			sql += " '기준단가' AS base_name,";
			sql += " CASE a.e_type WHEN 0 THEN '직접가' WHEN 1 THEN '할인%' WHEN 2 THEN '할인=' END AS type_name";
			sql += " FROM han_event_dc AS a";

			return sql;
		}

		private void RefreshData_Office()
		{
			string sql = this.GetSqlSelect_Office();
			
			// Office code 1 is never listed, matching the head-office login the form requires.
			sql += " WHERE a.code <> 1 ";

			if ( this.txtFind.Text != string.Empty && this.m_FindSetupWindow_Office.SelCount() > 0 )
			{
				sql += string.Format( " AND ({0})", this.m_FindSetupWindow_Office.GetSQL( this.txtFind.Text ) );
			}

			// Filter 2 keeps the LEFT JOIN built in GetSqlSelect_Office and keeps only offices
			// with no link row for the current event.
			if (this.cmbState.SelectedIndex == 2)
			{
				sql += " AND ISNULL(b.ocode) ";
			}

			sql += " ORDER BY a.code ";

			if ( this.m_dtTable_Office != null )
			{
				this.m_dtTable_Office.Dispose();
			}

			this.m_dtTable_Office = GVar.Db.GetDataTable( sql );

			// The code key lets GetDataRow_Office find a row by code.
			GVar.Db.CreateTablePrimaryKey( this.m_dtTable_Office, new string[]{"code"} );

			this.dataGrid_office.ItemsSource = this.m_dtTable_Office;
			// Focus moves to the office grid only when it has rows.
			if ( this.m_dtTable_Office.Rows.Count > 0 )
			{
				this.dataGrid_office.View.Focus();
			}
		}

		private string GetSqlSelect_Office()
		{
			string sql = string.Empty;
			// 가맹점 출력 쿼리
			sql += " SELECT ";
			// regist is 1 when a link row was joined and 0 otherwise. REGIST_FIELD_NAME must match
			// this alias.
			sql += " a.code, a.comp_name, b.nidx, ";
			sql += " IF(ISNULL(b.ocode), 0, 1) as regist, "; // 관계 유무에 따라 체크박스(행사-가맹점 관계정보), true/false 값이 설정되야 함.
			sql += " a.hidden ";
			sql += " FROM offices as a ";
			//0 행사와상관없이 모든매장 / 1 가맹점관계설정매장만 / 2 가맹점관계미등록매장
			if (this.cmbState.SelectedIndex == 1)
			{
				sql += " INNER ";
			}
			else
			{
				sql += " LEFT ";
			}
			
			// The event key sits in the ON clause rather than in WHERE. With a LEFT JOIN every
			// office still appears, and regist shows only whether it is linked to this event.
			sql += " JOIN han_event_x_office as b ON (b.ocode = a.code ";
			sql += " and b.nidx = " + m_iNidx.ToString() + ")";

			return sql;
		}

		private void RefreshData_Prod()
		{
			// With no event selected, an existing table is emptied in place and stays bound to the
			// grid. If no table exists yet, the else branch runs a query for nidx -1.
			if (m_iNidx == -1 && m_dtTable_Prod != null)
			{
				//상품정보 클리어
				m_dtTable_Prod.Clear();
			}
			else
			{

				string sql = this.GetSqlSelect_Prod();

				// Only product links of the selected event are loaded.
				sql = sql + " WHERE a.nidx = " + m_iNidx.ToString(); //상품내역의 행사Nidx

				// The value -1 is the ALL entry. Any other category code filters products whose
				// category code2 starts with it.
				if (int.Parse( this.cmbProduct.SelectedValue.ToString()) != -1 )
				{
					sql = sql + " AND c.code2 like  '" + this.cmbProduct.SelectedValue + "%' ";
				}

				if (this.txtFind_Prod.Text != string.Empty && this.m_FindSetupWindow_Prod.SelCount() > 0)
				{
					sql = sql + " AND (" + m_FindSetupWindow_Prod.GetSQL(this.txtFind_Prod.Text) + ")";
				}

				sql += " ORDER BY a.pcode ";

				// The previous table is disposed only after the new SQL is fully built.
				if ( this.m_dtTable_Prod != null )
				{
					this.m_dtTable_Prod.Dispose();
				}

				this.m_dtTable_Prod = GVar.Db.GetDataTable( sql );

				// The pcode key lets DeleteDetail remove rows with DataRowDelete using the product
				// code.
				GVar.Db.CreateTablePrimaryKey( this.m_dtTable_Prod, new string[]{"pcode"} );
						
				this.dataGrid_prod.ItemsSource = this.m_dtTable_Prod;
			}
			
			// With no event selected, no entry row is added, so the grid stays empty.
			if (m_iNidx == -1)
			{
				return;
			}

			// Adds the blank entry row that always sits last. DeleteDetail, MutilEdit,
			// IsValidSelectedEdit and dataview_prod_GotFocus all count on it being there.
			AddNewRow();  //마지막 행추가 Row
		}

		private string GetSqlSelect_Prod()
		{
			string sql = string.Empty;
			sql += " SELECT ";
			sql += " p.code1 AS pcode1, p.code2 AS pcode2, p.pce_bcode1, p.name AS pname, ";
			// For e_type 0 the stored a.price is the applied price, so the price column shows the
			// discount: baseprice minus a.price, or 0 when a.price is missing or not positive. For
			// types 1 and 2 it shows a.price as stored, a rate or an amount.
			sql += " p.norm AS pnorm, CASE e.e_type WHEN 0 THEN CASE WHEN IFNULL(a.price,0)<=0 THEN 0 ELSE GREATEST(0,d.baseprice-a.price) END ELSE IFNULL(a.price,0) END AS price, a.nidx, a.pcode,";
			sql += " d.baseprice, "; //product_d(지사별상품) 테이블의 제시단가
			sql += " e.start_date, e.end_date, e.e_type, e.e_dc, ";
			sql += " d.baseprice AS base_price, ";
			// calc_price is the applied price. Type 0 uses a.price, or baseprice if a.price is
			// null. With base 10000, type 1 and a rate of 15 it is 10000-1500=8500; type 2 with
			// 700 gives 9300; the result never goes below 0.
			sql += " CASE e.e_type";
			sql += "   WHEN 0 THEN IFNULL(a.price, d.baseprice)"; // 직접가
			sql += "   WHEN 1 THEN GREATEST(0, d.baseprice - ROUND(d.baseprice * IFNULL(a.price,0)/100, 0))"; // 할인%
			sql += "   WHEN 2 THEN GREATEST(0, d.baseprice - IFNULL(a.price, 0))"; // 할인=
			sql += "   ELSE GREATEST(0, d.baseprice - IFNULL(a.price, 0))"; // fallback 할인액
			sql += " END AS calc_price, ";
			sql += " a.data_created, a.data_creator, a.data_updated, a.data_updater ";
			sql += " FROM han_event_x_product AS a ";
			sql += " INNER JOIN han_event_dc AS e ON a.nidx = e.nidx ";
			sql += " INNER JOIN product_m AS p ON a.pcode = p.code ";
			// baseprice is the price row of the login user's office. Because this is an INNER
			// JOIN, products without such a row are not listed.
			sql += " INNER JOIN product_d AS d ON p.code = d.pcode AND d.ocode = " + GVar.LoginUser.OfficeCode.ToString(); //로그인 지사의 제시단가 기준
			sql += " INNER JOIN product_category as c on p.prod_cate_code = c.code ";

			return sql;
		}
		#endregion



		#region 입력/수정/삭제
		private void btnAdd_Click( object sender, RoutedEventArgs e )
		{
			// The save window may save several events in a row (IsShowContinue). Each save calls
			// SaveWindowHandler, which reloads that single event row.
			SaveMode mode = SaveMode.ADDNEW;
			new HanEventDcSaveWindow( mode ) { Owner = this.Owner, IsShowContinue = true
											, CallerHandler = this.SaveWindowHandler
											}.ShowDialog();
		}

		//-------------------------------------------------------------------------------------------
		void SaveWindowHandler( string _nidx, SaveMode _saveMode )
		{
			this.RefreshSheetRow( _nidx, _saveMode );
		}

		private void RefreshSheetRow( string _nidx, SaveMode _savemode )
		{
			// Re-reads only the saved event, using the same SELECT as the full list, so the row
			// has the same columns.
			string sql = string.Format( "{0} WHERE a.nidx = {1}", this.GetSqlSelect_Event(), _nidx );
			DataRow newrow = GVar.Db.GetDataRow( sql );

			// If the saved event cannot be read back, the grid is left unchanged.
			if ( newrow == null )
			{
				return;
			}

			switch ( _savemode )
			{
				case SaveMode.ADDNEW :
					// A new event is appended and selected at the last list index.
					this.m_dtTable_Event.ImportRow( newrow );
					this.dataGrid_event.SelectedItem = this.dataGrid_event.GetRowByListIndex( m_dtTable_Event.Rows.Count - 1 );

					break;

				case SaveMode.EDIT :
					// An edited event overwrites the local row with the same nidx, which needs the
					// key set in RefreshData_Event.
					GVar.Db.DataRowOverwrite( newrow, this.m_dtTable_Event );
					break;
			}
		}

		private void btnEdit_Click( object sender, RoutedEventArgs e )
		{
			// The focused event row gives the key; a negative handle or a non-row item gives null.
			string strnidx = GetRowKey( this.dataGrid_event.View.FocusedRowHandle );
			if ( strnidx == null )
			{
				MessageBox.Show( Properties.Resources.MSG_EDIT_SELECT );
				return;
			}

			bool? ret = new HanEventDcSaveWindow( SaveMode.EDIT ) { Owner = this.Owner , Nidx = strnidx }.ShowDialog();
			// Cancelling the edit window changes nothing here.
			if ( ret != true ) { return; }

			this.Cursor = Cursors.Wait;

			// 단가통제 설정에서 '직접가를 일괄 동기화' 옵션을 설정해제 한 경우
			if ( GVar.ConfigDB.GetValue( "chkFixPrice", false.ToString() ) == false.ToString() )
			{
				// 일괄 동기화
				this.RefreshData_Prod();
				this.MutilEdit( true );
			}

			// 행사정보 한 건의 정보 다시 조회
			this.RefreshSheetRow( strnidx, SaveMode.EDIT );
			this.Cursor = Cursors.Arrow;
		}
		
		private void btnDel_Click( object sender, RoutedEventArgs e )
		{
			// Deleting an event needs the DEL permission, on top of the view permission checked
			// when the form was rendered.
			if ( !GVar.Auth.CheckAuth( GetType().Name, AuthorityType.DEL, false, true, true ) ) { return; } // 자료삭제권한 체크

			this.DataDelete( this.dataGrid_event.View.FocusedRowHandle );
		}

		/// <summary>
		/// 선택된 자료 삭제
		/// </summary>
		//------------------------------------------------------------------------------------
		private bool DataDelete( int _rowHandle )
		{
			// A null key means no event row is focused.
			string selKey = GetRowKey( _rowHandle );

			if ( selKey == null )
			{
				MessageBox.Show( Properties.Resources.MSG_DEL_SELECT );
				return false;
			}

			if ( MsgBox.ShowYesNo( Properties.Resources.MSG_DEL_YN, Properties.Resources.Str03865 ) == MessageBoxResult.No )
			{
				return false;
			}

			// The event is deleted on the server first. After that, every event with a zero start
			// or end date is purged as well; either failure returns before the local row is
			// touched.
			if ( !this.m_dbObject_Event.DeleteRow( selKey ) )
			{
				return false;
			}
			// 기간이 비어 있는 행사는 모두 삭제
			if (GVar.Db.ExecuteNonQuery("DELETE FROM han_event_dc WHERE start_date = '0000-00-00' OR end_date = '0000-00-00'") < 0)
			{
				return false;
			}

			FloatMsg.Show( Properties.Resources.MSG_DEL_SUCC, this );

			// The event is removed from the local table only after both deletes succeed.
			GVar.Db.DataRowDelete( this.m_dtTable_Event, selKey );
			this.dataGrid_event.View.Focus();
			return true;
		}
		#endregion

		#region GridRowKey
		private string GetRowKey( int _rowHandle )
		{
			// A negative handle, such as when no row is focused, gives no key.
			if ( _rowHandle < 0 )
			{
				return null;
			}

			DataRowView selRow = this.dataGrid_event.GetRow( _rowHandle ) as DataRowView;
			if ( selRow == null )
			{
				return null;
			}

			// The key column comes from the table wrapper's KeyField rather than from a fixed
			// name.
			return selRow.Row[m_dbObject_Event.KeyField].ToString();
		}
		#endregion

		#region 행사정보 - 상품정보 Splitter 너비 저장
		/// <summary>
		/// 행사정보 - 상품정보 Splitter 너비 저장
		/// </summary>
		//------------------------------------------------------------------------------------
		void SaveColumnDefinition()
		{
			// Pixel widths are stored here and restored as star weights by InitSpread.
			this.m_cfgForm.SetValue( "gridcol1Width", this.gridcol1.ActualWidth.ToString() );
			this.m_cfgForm.SetValue( "gridcol2Width", this.gridcol2.ActualWidth.ToString() );
			this.m_cfgForm.SetValue( "gridcol3Width", this.gridcol3.ActualWidth.ToString() );
		}

		/// <summary>
		/// 행사유형별 상품정보 그리드의 컬럼 설정을 변경
		/// </summary>
		//------------------------------------------------------------------------------------
		private void SetProdGridColumnByEventType( int _eType )
		{
			// The disabled look comes from an application-wide style resource applied to the
			// read-only column.
			var disabledCellStyle = (System.Windows.Style)System.Windows.Application.Current.FindResource( "MjDataGrid_DisabledCellStyle");

			// 직접가
			if ( _eType == 0 )
			{
				this.col_prod_price.Header = "할인액"; 
				this.col_prod_price.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
				this.col_prod_price.CellStyle = disabledCellStyle;

				this.col_prod_calc_price.Header = "적용가";
				this.col_prod_calc_price.AllowEditing = DevExpress.Utils.DefaultBoolean.True;
				this.col_prod_calc_price.CellStyle = null;
			}
			// 할인%
			else if ( _eType == 1 )
			{
				// Percent (1) and amount (2): price holds the rate or amount and is edited, while
				// calc_price is derived and read-only.
				this.col_prod_price.Header = "할인율(%)";  
				this.col_prod_price.AllowEditing = DevExpress.Utils.DefaultBoolean.True;
				this.col_prod_price.CellStyle = null;

				this.col_prod_calc_price.Header = "적용가";  
				this.col_prod_calc_price.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
				this.col_prod_calc_price.CellStyle = disabledCellStyle;
			}
			// 할인=
			else
			{
				this.col_prod_price.Header = "할인액";
				this.col_prod_price.AllowEditing = DevExpress.Utils.DefaultBoolean.True;
				this.col_prod_price.CellStyle = null;

				this.col_prod_calc_price.Header = "적용가";  
				this.col_prod_calc_price.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
				this.col_prod_calc_price.CellStyle = disabledCellStyle;
			}
		}
		#endregion

		/// <summary>
		/// 선택된 행사 행의 정보(_e_type) 반환
		/// </summary>
		private int GetCurrentEventType()
		{
			// With no event table, no selected event or no matching row, 0 is returned, so
			// IsTabStopColumn then treats the rows as direct price.
			if ( this.m_dtTable_Event == null || this.m_iNidx == -1) return 0;

			DataRow[] evrows = this.m_dtTable_Event.Select("nidx = " + this.m_iNidx.ToString());
			if ( evrows.Length == 0 ) return 0;

			// Reads e_type from the locally loaded event row, not from the database.
			return GMod.ConvertToInt( evrows[0]["e_type"] );
		}

		/// <summary>
		/// 기준 단가(product_d.baseprice)를 반환합니다
		/// - _prodRow 가 있으면 _prodRow, 없으면 _dtRow 의 baseprice, 값이 없으면 0
		/// </summary>
		private double GetBasePrice(DataRow _dtRow, DataRow _prodRow = null)
		{
			// A found product row wins over the grid row. The fallback to _dtRow happens only when
			// _prodRow is null, not when _prodRow lacks a baseprice column; in that case the
			// result is 0.
			DataRow source = (_prodRow != null) ? _prodRow : _dtRow;
			// A missing column or a DBNull value gives 0, and all later discount maths then works
			// from a base of 0.
			if (!source.Table.Columns.Contains("baseprice") || source["baseprice"] == DBNull.Value)
				return 0;

			return GMod.ConvertToDouble(source["baseprice"]);
		}

		#region 행사정보 Event------------------------------------------------------
		/// <summary>
		/// 행사정보 Enter 시 수정
		/// </summary>
		//------------------------------------------------------------------------------------
		private void dataGrid_event_PreviewKeyDown( object sender, KeyEventArgs e )
		{
			if ( e.Key == Key.Return )
			{
				// Enter is consumed so the grid does not move to the next row, and it opens the
				// edit window like F3.
				e.Handled = true;
				ControlsUtil.PerformClick( this.btnEdit );
			}
		}

		/// <summary>
		/// 행사정보 표 Double Click 시 수정
		/// </summary>
		//------------------------------------------------------------------------------------
		void dataview_event_RowDoubleClick( object sender, RowDoubleClickEventArgs e )
		{
			// Only a left double-click opens the edit window.
			if ( e.ChangedButton != System.Windows.Input.MouseButton.Left ) { return; }

			ControlsUtil.PerformClick( this.btnEdit ); 
		}

		/// <summary>
		/// 행사정보 Row 변경 시 가맹점정보, 상품정보 변경
		/// </summary>
		//------------------------------------------------------------------------------------
		private void dataGrid_event_CurrentItemChanged( object sender, CurrentItemChangedEventArgs e )
		{
			// Notifications without a routed event are ignored.
			if ( e.RoutedEvent == null ) { return; }

			DataRowView currow = e.NewItem as DataRowView;

			// An empty nidx is treated the same as no row: m_iNidx becomes -1.
			if (currow != null && currow.Row["nidx"].ToString() != "")
			{
				m_iNidx = int.Parse(currow.Row["nidx"].ToString());
			}
			else
			{
				m_iNidx = -1;
			}
	
			// The product columns are arranged for the new event's type before its products load;
			// with no row the direct-price layout is used.
			int eType = currow != null ? GMod.ConvertToInt(currow.Row["e_type"]) : 0;
			SetProdGridColumnByEventType( eType );

			// Both reloads read m_iNidx, so it must be set before they run.
			this.RefreshData_Office();
			this.RefreshData_Prod();			
		}
		#endregion


		#region 가맹점정보 Event------------------------------------------------------
		private void dataGrid_office_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// With the rectangle on, releasing the mouse toggles the registration of every
			// selected office; ChangeMutilRowState does nothing when one row or none is selected.
			if (this.dataview_office.ShowSelectionRectangle)
			{
				this.Cursor = Cursors.Wait;
				this.ChangeMutilRowState();
				this.Cursor = Cursors.Arrow;
			}
		}

		private void dataGrid_office_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// A press in the regist column turns the rectangle off, so the click edits just that
			// checkbox and the mouse-up handler skips the bulk toggle.
			if (this.dataGrid_office.CurrentColumn.FieldName == REGIST_FIELD_NAME)
			{
				this.dataview_office.ShowSelectionRectangle = false;
				return;
			}
			// Anywhere else the rectangle follows the user's checkbox choice.
			if ( this.chkShowRectangle.IsChecked == false )
			{
				this.dataview_office.ShowSelectionRectangle = false;
			}
			else
			{
				this.dataview_office.ShowSelectionRectangle = true;
			}
		}

		/// <summary>
		/// 가맹점정보 표 Double Click 시 수정
		/// </summary>
		//------------------------------------------------------------------------------------
		void dataview_office_RowDoubleClick( object sender, RowDoubleClickEventArgs e )
		{

			if ( e.ChangedButton != System.Windows.Input.MouseButton.Left ) { return; }

			// A double-click toggles the focused office's link through the same path as ticking
			// its checkbox.
			this.DataRegist( this.dataGrid_office.View.FocusedRowHandle );
		}

		private void dataview_office_CellValueChanging(object sender, CellValueChangedEventArgs e)
		{
			// Changes without a routed event are ignored.
			if (e.RoutedEvent == null ) { return; }

			this.DataRegist(e.RowHandle);
		}
		
		private void dataview_office_ShownEditor(object sender, EditorEventArgs e)
		{
			// SelectAll is queued on the dispatcher, so it runs after the editor has finished
			// appearing.
			Dispatcher.BeginInvoke( new Action( () =>
			{
				e.Editor.SelectAll();
			} ) );
		}

		private void DataRegist(int _rowIndex)
		{
			// The regist value read from the grid decides the action: true removes the office's
			// link to the event and false adds it. Each path then writes the new state back into
			// the grid and the table.
			if ( Convert.ToBoolean( this.dataGrid_office.GetCellValue(_rowIndex, REGIST_FIELD_NAME)) ) //체크박스가 체크되어 있으면
			{
				// DELETE SQL Query 호출
				this.DataDelete_Office(_rowIndex);
			}
			else
			{
				// INSERT SQL Query 호출
				this.DataAdd_Office(_rowIndex);
			}
		}
		
		private void DataRegistAll(bool _isAdd)
		{
			// The progress title is chosen by direction: registering or deleting.
			string strTitle = string.Empty;

			if (_isAdd)
			{
				strTitle = Properties.Resources.Str05207; // 등록 중
			}
			else
			{
				strTitle = Properties.Resources.Str05206; // 삭제 중
			}


			ProgressDialog progress = new ProgressDialog();
			// Progress counts every office row, including rows skipped because they are already in
			// the wanted state.
			progress.Show( this.Owner, strTitle, this.m_dtTable_Office.Rows.Count );

			for ( int i = 0; i < this.m_dtTable_Office.Rows.Count; i++ )
			{
				// Only rows whose state differs are changed. A failed insert or delete shows a
				// message, and the loop goes on.
				bool bExist = Convert.ToBoolean( m_dtTable_Office.Rows[i][REGIST_FIELD_NAME] );
				
				if (_isAdd && bExist == false )
				{
					this.DataAdd_Row_Office( this.m_dtTable_Office.Rows[i] );					
				}
				else if (_isAdd == false && bExist)
				{
					this.DataDelete_Row_Office( this.m_dtTable_Office.Rows[i] );
				}

				progress.Increase();
			}

			progress.Close();
			// Reloading rebuilds regist from the database instead of updating rows one by one.
			RefreshData_Office();
		}

		private bool DataAdd_Row_Office(DataRow _nRow)
		{

			// Links the row's office code to the current event, stamped with the current time and
			// user. The local row is left alone; DataRegistAll reloads afterwards.
			string sql = "INSERT INTO han_event_x_office (nidx, ocode, data_created, data_creator) " +
					" VALUES ( " + m_iNidx.ToString() + ", " + _nRow["code"].ToString() + ", NOW(), " + 
					GVar.LoginUser.UserCode.ToString() + " )";
			// Zero or negative affected rows counts as failure.
			if (GVar.Db.ExecuteNonQuery(sql) <= 0)
			{
				MsgBox.ShowInformation(Properties.Resources.Str05824, "");
				return false;
			}

			return true;
		}

		private bool DataAdd_Office(int _rowIndex)
		{
	
			// DataExist returns null if the office is already linked, after showing its message,
			// and "" when the insert may go ahead.
			string ocode = this.DataExist(true, _rowIndex );
			

			if ( ocode == null )
			{
				return false;
			}

			// The office code comes from the grid row through GetRowKeySetTable.
			string sql = "INSERT INTO han_event_x_office (nidx, ocode, data_created, data_creator) " +
					" VALUES ( " + m_iNidx.ToString() + ", " + this.GetRowKeySetTable(_rowIndex) + ", NOW(), " + 
					GVar.LoginUser.UserCode.ToString() + " )";
			
			if ( GVar.Db.ExecuteNonQuery( sql ) <= 0 )
			{
				MsgBox.ShowInformation( Properties.Resources.Str05824, "" );
				return false;
			}

			// 추가한 후 현재 Row 에 반영
			this.dataGrid_office.SetCellValue( _rowIndex, REGIST_FIELD_NAME, true );

			// m_dtTable_Office 의 해당 행에도 등록여부 반영
			DataRow nRow = this.GetDataRow_Office(_rowIndex);
			nRow[REGIST_FIELD_NAME] = true;
			nRow.AcceptChanges();

			return true;
		}

		private bool DataDelete_Row_Office(DataRow _nRow)
		{
			// Deletes the link row matching both this office code and the current event.
			if ( GVar.Db.ExecuteDeleteN( "han_event_x_office", "ocode", _nRow["code"].ToString(), "nidx", this.m_iNidx ) <= 0 )
			{
				MsgBox.ShowInformation( Properties.Resources.Str05825, "" );
				return false;
			}
		
			return true;

		}

		private bool DataDelete_Office(int _rowIndex)
		{
			// 삭제하려는 가맹점이 현재 행사에 등록되어 있는지 확인
			string ocode = this.DataExist( false, _rowIndex );

			if ( ocode == null )
			{
				return false;
			}
			// The delete uses the code read back from the database, together with the current
			// event key.
			if ( GVar.Db.ExecuteDeleteN( "han_event_x_office", "ocode", ocode, "nidx", m_iNidx ) <= 0 )
			{
				MsgBox.ShowInformation( Properties.Resources.Str05825, "" );
				return false;
			}

			// 삭제한 후 현재 Row 와 m_dtTable_Office 의 해당 행에 반영
			this.dataGrid_office.SetCellValue( _rowIndex, REGIST_FIELD_NAME, false );
			DataRow nRow = this.GetDataRow_Office(_rowIndex);
			nRow[REGIST_FIELD_NAME] = false;
			nRow.AcceptChanges();

			return true;
		}

		private string DataExist( bool _isAdd, int _rowIndex)
		{

			// Looks up the link for the current event and the grid row's office code.
			string sql = "SELECT ocode FROM han_event_x_office WHERE nidx = " + m_iNidx.ToString() +
						" AND ocode = " +  GetRowKeySetTable(_rowIndex);

			DataTable dt = GVar.Db.GetDataTable( sql );

			// There are three outcomes. Add with an existing link gives null; add without one
			// gives "". Delete with no link gives null; delete with a link gives the stored ocode.
			if ( _isAdd )
			{
				if ( dt.Rows.Count >= 1 )
				{
					MsgBox.ShowInformation( Properties.Resources.Str05826, "" );
					return null;
				}
				return "";
			}
			else
			{
				if ( dt.Rows.Count <= 0 )
				{
					MsgBox.ShowInformation( Properties.Resources.Str05827, "" );
					return null;
				}
			}
			return dt.Rows[0]["ocode"].ToString();
		}

		private DataRow GetDataRow_Office(int _rowIndex)
		{
			DataRow selRow = null;
			string strRowKey = string.Empty;
			string strSelectKey = string.Empty;

			// The grid row's office code is used to find the matching row in the backing table.
			strRowKey = this.dataGrid_office.GetCellValue(_rowIndex, "code").ToString();
			
			strSelectKey = " code = " + strRowKey;
			DataRow[] findRows = this.m_dtTable_Office.Select( strSelectKey );
			// A row is returned only when exactly one table row has that code; otherwise null.
			if ( findRows.Length == 1 )
			{
				selRow = findRows[0];
			}
			return selRow;
		}

		private string GetRowKeySetTable( int _rowHandle )
		{
			string sRet;

			// A negative handle gives null.
			if ( _rowHandle < 0 )
			{
				return null;
			}

			DataRowView selRow = this.dataGrid_office.GetRow( _rowHandle ) as DataRowView;

			// If the handle does not resolve to a data row, the grid's first row is used instead.
			if ( selRow == null )
			{
				selRow = this.dataGrid_office.GetRow( 0 ) as DataRowView;
			}

			sRet = selRow.Row["code"].ToString();

			return sRet;
		}

		private void ChangeMutilRowState()
		{
			if ( this.dataGrid_office == null )
			{
				return;
			}

			if ( this.dataGrid_office.SelectedItems == null )
			{
				return;
			}

			// Bulk toggling needs more than one selected row. Single rows go through
			// CellValueChanging or double-click.
			if ( this.dataGrid_office.SelectedItems.Count <= 1 )
			{
				return;
			}

			ProgressDialog progress = new ProgressDialog();
			progress.Show( this.Owner, Properties.Resources.Str05232, this.dataGrid_office.SelectedItems.Count );

			// Each selected office is flipped on its own: linked rows are unlinked and unlinked
			// rows are linked, with the regist value set to 0 or 1 in the local row.
			foreach(DataRowView row in this.dataGrid_office.SelectedItems)
			{
				progress.Increase();
				if ( Convert.ToBoolean( row.Row[REGIST_FIELD_NAME]) )
				{
					this.DataDeleteMutil_Office(row.Row);
					row.Row[REGIST_FIELD_NAME] = 0;
				}
				else
				{
					this.DataAddMutil_Office(row.Row);
					row.Row[REGIST_FIELD_NAME] = 1;
				}
			}
			progress.Close();
			// Clearing the selection means the next rectangle drag starts fresh.
			this.dataGrid_office.SelectedItems.Clear();
		}
		private bool DataDeleteMutil_Office(DataRow _nRow)
		{
			// Same existence check as DataExist, but it works on a DataRow instead of a grid
			// handle.
			string ocode = this.DataExistMutil_Office( false, _nRow );

			if ( ocode == null )
			{
				return false;
			}
			
			if ( GVar.Db.ExecuteDeleteN( "han_event_x_office", "ocode", ocode, "nidx", this.m_iNidx ) <= 0 )
			{
				MsgBox.ShowInformation( "해당 가맹점 지정삭제에 실패하였습니다.", "" );
				return false;
			}

			// Marks the whole office table unchanged after the server delete.
			m_dtTable_Office.AcceptChanges();
			return true;
							

		}

		private bool DataAddMutil_Office(DataRow _nRow)
		{
			// 이미 등록된 가맹점인지 확인
			string ocode = this.DataExistMutil_Office( true, _nRow );

			if ( ocode == null)
			{
				return false;
			}

			// Same link insert as DataAdd_Row_Office, stamped with the current time and user.
			string sql = "INSERT INTO han_event_x_office (nidx, ocode, data_created, data_creator) " +
						" VALUES ( " + m_iNidx.ToString() + ", " + _nRow["code"].ToString() + ", NOW(), " + 
						GVar.LoginUser.UserCode.ToString() + " )";
			if ( GVar.Db.ExecuteNonQuery( sql ) <= 0 )
			{
				MsgBox.ShowInformation( Properties.Resources.Str05824, "" );
				return false;
			}

			m_dtTable_Office.AcceptChanges();

			return true;
		}

		private string DataExistMutil_Office( bool _isAdd, DataRow _ExistRow)
		{
			// 가맹점코드와 행사 nidx 로 등록여부를 확인하여, 추가 시 이미 있거나 삭제 시 없으면 null 을 반환
			string sql = "SELECT ocode FROM han_event_x_office WHERE nidx = " + m_iNidx.ToString() +
						" AND ocode = " +  _ExistRow["code"].ToString();

			DataTable dt = GVar.Db.GetDataTable( sql );
			if ( _isAdd )
			{
				if ( dt.Rows.Count >= 1 )
				{
					MsgBox.ShowInformation( Properties.Resources.Str05826, "" );
					return null;
				}
				return "";
			}
			else
			{
				if ( dt.Rows.Count <= 0 )
				{
					MsgBox.ShowInformation( Properties.Resources.Str05827, "" );
					return null;
				}
			}
			return dt.Rows[0]["ocode"].ToString();
		}
		#endregion

		#region 행사상품 Event------------------------------------------------------
		/// <summary>
		/// 새행 추가한 초기값
		/// </summary>
		//------------------------------------------------------------------------------------
		private DataRow AddNewRow()
		{
			// The new row comes from the product table wrapper for m_dtTable_Prod and becomes the
			// blank entry row at the end of the grid.
			DataRow nRow = this.m_dbObject_Prod.GetNewRow(this.m_dtTable_Prod);
			// 현재 행사 nidx 값으로 초기값 셋팅
			nRow["nidx"] = this.m_iNidx;
			// price and calc_price start as DBNull, so the entry row shows empty cells.
			nRow["price"] = System.DBNull.Value;
			nRow["calc_price"] = System.DBNull.Value;
			nRow["data_creator"] = GVar.LoginUser.UserCode;
			nRow["data_updater"] = GVar.LoginUser.UserCode;

			// Copies e_type and e_dc from the selected event row, so InputProduct can work out
			// prices for this row. If the event is not found, both stay as the wrapper created
			// them.
			DataRow[] evrows = this.m_dtTable_Event != null ? this.m_dtTable_Event.Select("nidx = " + this.m_iNidx.ToString()) : new DataRow[0];
			if ( evrows.Length > 0 )
			{
				nRow["e_type"] = evrows[0]["e_type"];
				nRow["e_dc"] = evrows[0]["e_dc"];
			}

			return nRow;

		}

		/// <summary>
		/// 상품명 컬럼 Validate (상품 찾기 버튼 연결)
		/// </summary>
		//------------------------------------------------------------------------------------
		private void GridColumn_Pname_Validate( object sender, GridCellValidationEventArgs e )
		{
			// pcode greater than 0 means the row already holds a product; this is the entry row's
			// test.
			DataRowView rowview = (DataRowView)e.Row;
			int listindex = this.dataGrid_prod.GetListIndexByRowHandle( e.RowHandle );
			bool isCurRowExistProduct = (int)rowview["pcode"] > 0;
			string findInput = e.Value == null ? string.Empty : e.Value.ToString();


			// A PC-level setting chooses between the full and the short product finder. Both get
			// the same search text, event key, office and storehouse.
			if ( !bool.Parse( GVar.ConfigPC.GetValue( "상품검색창약식호출", false.ToString() ) ) )
			{
				ProductFindWindow.Params param = new ProductFindWindow.Params( findInput );

				// Several products may be picked only on an empty row, because the extra picks are
				// inserted as new rows below it.
				param.IsAllowMultiSelect = !isCurRowExistProduct;
				param.IsAllowProdAddNew = false;
				param.Event_Nidx = (int)rowview["nidx"];
				param.Ocode = GVar.LoginUser.OfficeCode;
				param.Scode = GVar.LoginUser.StoreHouseCode;

				IFindBox findBox = new ProductTable.DataFind();
				this.m_prodFindedTable = TableBase.ShowMuitiFindWindow( findBox, param, Window.GetWindow( this ) );
			}
			else
			{
				// (요약)
				ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params( findInput );

				param.IsAllowMultiSelect = !isCurRowExistProduct;
				param.IsAllowProdAddNew = false;
				param.Event_Nidx = (int)rowview["nidx"];
				param.Ocode = GVar.LoginUser.OfficeCode;
				param.Scode = GVar.LoginUser.StoreHouseCode;

				IFindBox findBox = new ProductTable.DataFind();
				this.m_prodFindedTable = TableBase.ShowMuitiFindWindow( findBox, param, Window.GetWindow( this ) );
			}

			if ( m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0 )
			{
				if ( isCurRowExistProduct )
				{
					// ValidationEventArgs.Value 의 값을 줄 수 없어서 강제로 Grid Cell 의 CellValueChanged 이벤트 발생
					this.m_bForceCellValueChanged = true;
				}

				// The first picked product fills the current row through the active editor. When
				// the editor commits, CellValueChanged inserts it and any further picks.
				if ( !InputProduct( listindex, this.m_prodFindedTable.Rows[0], true ) )
				{
					// On a duplicate, or on an empty search below, the editor is hidden. If Enter
					// was pressed, the cell keeps focus.
					this.dataGrid_prod.View.HideEditor();

					if ( this.dataGrid_prod.IsEnterKeyPressed )
					{
						this.dataGrid_prod.StayCurrentCell(e);
					}
					return;
				}
			}
			else
			{
				// 에디터를 숨겨줌
				this.dataGrid_prod.View.HideEditor();

				if ( this.dataGrid_prod.IsEnterKeyPressed )
				{
					this.dataGrid_prod.StayCurrentCell(e);
				}
			}
		}

		/// <summary>
		/// 상품 입력
		/// </summary>
		//------------------------------------------------------------------------------------
		bool InputProduct( int _listindex, DataRow _prodFindedRow, bool _isActiveEditor)
		{
			// _listindex is a list index into the product table, not a grid row handle.
			DataRow rdt = this.m_dtTable_Prod.Rows[_listindex];
			// A row that already has a product is being changed. The duplicate check then runs
			// only if the product code actually changes.
			bool isUpdate = (int)rdt["pcode"] > 0; // 원래 상품 코드가 있으면 수정의 상황
			int prodFindedPcode = (int)_prodFindedRow["code"];

			// 행사에 동일한 상품코드인지 체크
			if ( !isUpdate )
			{
				// 입력 상황일 경우 해당 행사에 동일한 상품코드가 있으면 오류
				string sql = "SELECT COUNT(*) FROM han_event_x_product WHERE nidx = " + this.m_iNidx.ToString() + " AND pcode = " + prodFindedPcode.ToString();
				int cnt = GMod.ConvertToInt( GVar.Db.ExecuteScalar( sql, false ) );
				if ( cnt > 0 )
				{
					MsgBox.ShowInformation( "이미 등록된 상품입니다.", "" );
					return false;
				}
			}
			else if ( isUpdate && prodFindedPcode != (int)rdt["pcode"] )
			{
				// 수정 상황일 경우 원래 상품코드와 달라야 함
				string sql = "SELECT COUNT(*) FROM han_event_x_product WHERE nidx = " + this.m_iNidx.ToString() + " AND pcode = " + prodFindedPcode.ToString();
				int cnt = GMod.ConvertToInt( GVar.Db.ExecuteScalar( sql, false ) );
				if ( cnt > 0 )
				{
					MsgBox.ShowInformation( "이미 등록된 상품입니다.", "" );
					return false;
				}
			}

			// 기준 단가(baseprice)
			double baseprice = GetBasePrice(rdt, _prodFindedRow);
			rdt["base_price"] = baseprice;
			rdt["baseprice"] = baseprice;

			// 행사 정보
			int eType = GMod.ConvertToInt( rdt["e_type"]);
			double eDc = GMod.ConvertToDouble( rdt["e_dc"] );


			// 찾은 상품 값을 입력
			// 입력/수정 상황별로 행사유형(e_type)에 따라 처리
			double currentPrice;
			// When a product is swapped, the user's value is kept: the applied price for type 0,
			// or the rate or amount for types 1 and 2.
			if (isUpdate)
			{
				// 편집의 경우: 직접가(0)면 적용가(calc_price)를 보존, 할인%(1)·할인=(2)면 할인액(price)을 보존
				if (eType == 0)
				{
					currentPrice = GMod.ConvertToDouble(rdt["calc_price"]);
				}
				else
				{
					// 기존에 할인값(price)이 있다면, calc_price에 반영
					currentPrice = GMod.ConvertToDouble(rdt["price"]);
				}
			}
			else
			{
				// 신규 입력
				// 직접가는 적용가 초기값을 기준가로 설정
				// 할인%/할인= 은 이벤트 dc 기준으로 계산
				currentPrice = (eType == 0) ? baseprice : eDc;
			}
			
			rdt["pcode"] = (int)prodFindedPcode;
			rdt["pcode1"] = _prodFindedRow["code1"];
			rdt["pcode2"] = _prodFindedRow["code2"];
			rdt["pce_bcode1"] = _prodFindedRow["pce_bcode1"];
			// When called from Validate, the name goes in through the active editor, so the grid's
			// own commit raises CellValueChanged on pname. The loop in CellValueChanged writes the
			// name straight into the row.
			if ( _isActiveEditor )
			{
				this.dataGrid_prod.View.ActiveEditor.EditValue = _prodFindedRow["name"];
			}
			else
			{
				rdt["pname"] = _prodFindedRow["name"];
			}

			rdt["pnorm"] = _prodFindedRow["norm"];

			// 할인액(price)/적용가(calc_price) 초기값 세팅
			if (eType == 0)
			{
				// 직접가: 기준가와 적용가의 차액을 할인액으로 저장
				rdt["price"] = currentPrice <= 0 ? 0 : Math.Max(0, baseprice - currentPrice);
			}
			else
			{
				// 할인% or 할인=: e_dc 기준으로 초기 계산값 저장
				rdt["price"] = currentPrice;
			}

			// calc_price 계산 (e_type에 따라)
			if (eType == 0)
			{
				// 직접가: 적용가가 곧 calc_price
				rdt["calc_price"] = currentPrice;
			}
			else if (eType == 1)
			{
				// 할인%: baseprice 기준 할인율(%) → 원 단위 처리
				double calc = Math.Round(baseprice * currentPrice / 100.0, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
				rdt["calc_price"] = Math.Max(0, baseprice - calc);
			}
			else
			{
				// 할인= : baseprice - dc
				rdt["calc_price"] = Math.Max(0, baseprice - currentPrice);
			}
			return true;
		}

		/// <summary>
		/// 계산된 행사가(price_calc)를 반환
		/// </summary>
		//------------------------------------------------------------------------------------
		private double CalcEventPrice( int _iNidx, int _iPcode)
		{
			string sql = string.Empty;
			int eType = 0;            // 행사유형
			double eDc = 0.0;               // 행사할인값
			double baseprice = 0.0;        // 제시단가(기준가)
			double calcprice = 0.0;        // 계산된 행사가

			DataTable dt = null;

			// 1) 행사정보, 상품 기준가 한 번에 조회
			sql = "";
			// Reads the event's type and value together with the login office's base price for the
			// product in one query.
			sql += "SELECT a.e_type, a.e_dc, b.baseprice";
			sql += " FROM han_event_dc AS a ";
			sql += " INNER JOIN product_d AS b ON (b.ocode = " + GVar.LoginUser.OfficeCode.ToString();
			sql += " AND b.pcode = " + _iPcode.ToString() + ")";
			sql += " WHERE";
			sql += " a.nidx = " + _iNidx.ToString();

			dt = GVar.Db.GetDataTable( sql );
			if ( dt == null )
			{
				return 0.0;
			}

			// Returns 0 when the event is missing, or when the product has no price row for the
			// login office, so the join gives no single row.
			if ( dt.Rows.Count != 1 )
			{
				return 0.0;
			}

			eType = int.Parse(dt.Rows[0]["e_type"].ToString()); 
			eDc = GMod.ConvertToDouble(dt.Rows[0]["e_dc"]);         
			baseprice = GMod.ConvertToDouble(dt.Rows[0]["baseprice"]); 

			// 2) 행사가(price_calc) 계산
			//    - 직접가  : 기준가에서 dc만큼 차감된 행사가 사용
			//    - 할인율 : %할인
			//    - 할인금액: 금액할인
			if (eType == 0)
			{
				// 직접가
				if (eDc <= 0.0) return 0.0; // 직접가 미입력
				calcprice = Math.Max(0.0, baseprice - eDc);
				return calcprice;
			}
			else if (eType == 1)
			{
				// 할인율: 기준가의 % 계산 -> 원단위 처리
				calcprice = Math.Round(baseprice * (eDc / 100.0), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
			}
			else if (eType == 2)
			{
				// 할인= : 할인액 'eDc' 적용
				calcprice = eDc;
				return calcprice;
			}

			// e_type == 1 (할인%)에만 적용
			int optPriceRoundOpt = 0;  // 행사단가 원단위 처리 (0:사용안함, 1:반올림, 2:올림, 3:내림)
			int optPriceRoundDigit = 0; // 행사단가 원단위 자리수
			int iTmp;
			// A setting that cannot be parsed keeps 0, and option 0 skips the rounding.
			if ( int.TryParse( GVar.ConfigDB.GetValue( "행사단가원단위처리", "0" ), out iTmp ) )
			{
				optPriceRoundOpt = iTmp;
			}
			if ( int.TryParse( GVar.ConfigDB.GetValue( "행사단가원단위자리수", "0" ), out iTmp ) )
			{
				optPriceRoundDigit = iTmp;
			}

			if ( eType == 1 && optPriceRoundOpt != 0 )
			{
				// mod is 10 raised to |digit|+1: digit 0 gives 10 and digit 1 gives 100. With
				// 1234.5 and digit 0, rounding gives 123.45→123→1230, ceiling gives 1240 and floor
				// gives 1230.
				double mod = Math.Pow(10.0, Math.Abs(optPriceRoundDigit)+1);
				switch (optPriceRoundOpt)
				{
					case 1: // 반올림
						calcprice = Math.Round(calcprice / mod, MidpointRounding.AwayFromZero) * mod;
						break;
					case 2: // 올림
						calcprice = Math.Ceiling(calcprice / mod) * mod;
						break;
					case 3: // 내림
						calcprice = Math.Floor(calcprice / mod) * mod;
						break;
				}
			}

			return calcprice;
		}

		#region Spread Event -------------------------------------------------------------------------
		/// <summary>
		/// dataview_prod Spread Event - 키다운
		/// </summary>
		//------------------------------------------------------------------------------------
		private void dataview_prod_PreviewKeyDown( object sender, KeyEventArgs e )
		{
			// Only Enter pressed in the pname column with an editor open is handled.
			if ( e.Key != Key.Return ) { return; }

			if ( this.dataGrid_prod.View.ActiveEditor == null ) { return; }

			if ( !(new string[] { "pname" }).Contains( this.dataGrid_prod.CurrentColumn.FieldName ) ) { return; }

			string rowvalue = string.Empty;
			string editingvalue = string.Empty;

			if ( this.dataGrid_prod.GetFocusedValue() != null )
			{
				rowvalue = this.dataGrid_prod.GetFocusedValue().ToString();
			}
			if ( this.dataGrid_prod.View.ActiveEditor != null && this.dataGrid_prod.View.ActiveEditor.EditValue != null )
			{
				editingvalue = this.dataGrid_prod.View.ActiveEditor.EditValue.ToString();
			}

			// 값이 없는 상황에서는 팝업이 열리지 않으므로, 강제로 팝업을 열어줌
			if ( rowvalue == string.Empty && editingvalue == string.Empty)
			{
				// Changing the value to 1 and back to empty counts as an edit of the empty cell,
				// so the popup opens even with nothing typed.
				this.dataGrid_prod.View.ActiveEditor.EditValue = 1;
				this.dataGrid_prod.View.ActiveEditor.EditValue = string.Empty;
			}
		}
		#endregion

		/// <summary>
		/// dataview_prod Spread Event - 변경 커밋 후
		/// </summary>
		//------------------------------------------------------------------------------------
		private void dataview_prod_CellValueChanged( object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e )
		{
			// Without INPUT permission the commit is not saved.
			if ( !GVar.Auth.CheckAuth( this.GetType().Name, AuthorityType.INPUT, false, true, true ) )
			{
				return;
			}

			object newvalue = e.Value;
			DataRow rdt = ((DataRowView)e.Row).Row;
			if ( newvalue == System.DBNull.Value )
			{
				// A cleared cell is replaced by the database's not-null default for that column's
				// type and written back into the row.
				newvalue = GVar.Db.GetDbNotNullValue( this.m_dtTable_Prod.Columns[e.Column.FieldName].DataType );
				rdt[e.Column.FieldName] = newvalue;
			}

			// An unchanged value ends the handler unless Validate forced this pass. The flag is
			// then cleared, so it covers only one commit.
			if (e.OldValue == newvalue || e.OldValue.Equals(newvalue))
			{
				if (!this.m_bForceCellValueChanged)
				{
					return;
				}
			}
			this.m_bForceCellValueChanged = false;  // 강제로 Grid CellValueChanged 이벤트 발생했음을 해제해줌

			// The list index is taken before any rows are added, so the loop can step to the row
			// below.
			int listindex = this.dataGrid_prod.GetListIndexByRowHandle( e.RowHandle );

			// 추가 상황
			if ( rdt.RowState == DataRowState.Added )
			{
				// On a new row only the product name commits an insert; edits to other columns
				// wait until a product is chosen.
				if ( e.Column.FieldName != "pname" ) { return; }

				ProgressDialog progress = null;
				// Progress is shown only when more than one product was picked.
				if ( this.m_prodFindedTable != null && this.m_prodFindedTable.Rows.Count > 1 )
				{
					progress = new ProgressDialog();
					progress.Show( this.Owner, Properties.Resources.Str04074, this.m_prodFindedTable.Rows.Count );
				}

				int inserted = 0;
				int enableLoop = 0;
				while (true)
				{
					// On invalid input the old value is restored and the loop stops, so later
					// picked products are not inserted.
					if ( !this.m_dbObject_Prod.IsValidInput( SaveMode.ADDNEW, rdt ) )
					{
						if ( this.m_dbObject_Prod.LastInvalidErrMessage != string.Empty )
						{
							MessageBox.Show( this.m_dbObject_Prod.LastInvalidErrMessage );
						}
						else
						{
							MessageBox.Show( Properties.Resources.Str03985 );
						}

						// 원상복귀
						rdt[e.Column.FieldName] = e.OldValue;
						break;
					}

					int evType = GMod.ConvertToInt( rdt["e_type"] ); // 0:직접가, 1:할인%, 2:할인=

					// 사전에 계산된 calc_price 활용
					if ( evType == 0 )
					{
						// 직접가
						rdt["price"] = rdt["calc_price"];
					}
					if ( !this.m_dbObject_Prod.InsertRow( rdt, true ) )
					{

						break;
					}

					// Insert 후 price 갱신
					if (evType == 0)
					{
						double baseprice = GMod.ConvertToDouble(rdt["base_price"]);
						double calc = GMod.ConvertToDouble(rdt["calc_price"]);
						rdt["price"] = calc <= 0 ? 0 : Math.Max(0, baseprice - calc); // DB에 저장된 행사할인 금액 추출
						// The row is accepted so its new state matches what is stored.
						rdt.AcceptChanges();
					}

					inserted++;

					// pname 컬럼에서 품목 추가 될 때 마다 새로운 행 추가
					if ( listindex == this.m_dtTable_Prod.Rows.Count - 1 )
					{
						this.AddNewRow();
					}

					enableLoop++;
					// Example with three picks: pick 0 is inserted, then enableLoop 1 and 2 each
					// fill and insert the next row, and at 3 the loop stops. A single pick or no
					// search table stops after one insert.
					if ( this.m_prodFindedTable == null || enableLoop >= this.m_prodFindedTable.Rows.Count )
					{
						break;
					}

					listindex = listindex + 1;
					// The next row is the entry row just appended, and InputProduct fills it
					// without the editor.
					rdt = this.m_dtTable_Prod.Rows[listindex];
					if ( !this.InputProduct( listindex, this.m_prodFindedTable.Rows[enableLoop], false ) )
					{
						break;
					}

					if ( progress != null )
					{
						progress.Increase();
					}
				}

				if ( progress != null )
				{
					progress.Close();
				}
			}
			// 수정 상황
			else
			{
				// RowState 가 Proposed 인 경우 수정 완료하여 Unchanged 로 풀어줌
				if ( rdt.RowState == DataRowState.Unchanged && rdt.HasVersion( DataRowVersion.Proposed ) )
				{
					rdt.EndEdit();
				}

				// 기준 단가(before) 확보
				double baseprice = rdt["base_price"] != System.DBNull.Value ? GMod.ConvertToDouble(rdt["base_price"]) : 0.0;
				int eType = rdt["e_type"] != System.DBNull.Value ? GMod.ConvertToInt(rdt["e_type"]) : 0;

				// 할인%(1)·할인=(2)에서 'price'가 바뀌면 → 적용가 갱신
				if (e.Column.FieldName == "price" && eType != 0)
				{
					double rate = rdt["price"] != System.DBNull.Value ? GMod.ConvertToDouble(rdt["price"]) : 0.0;
					if (eType == 1)
					{
						double calc = Math.Round(baseprice * rate / 100.0, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
						rdt["calc_price"] = Math.Max(0, baseprice - calc);
					}
					else
					{
						rdt["calc_price"] = Math.Max(0, baseprice - rate);
					}
					this.dataGrid_prod.RefreshData();
				}

				// 적용가(calc_price) 변경 시 → price(할인액) 갱신
				else if (e.Column.FieldName == "calc_price")
				{
					double newCalc = e.Value != null ? GMod.ConvertToDouble(e.Value) : 0.0;
					rdt["price"] = newCalc <= 0 ? 0 : Math.Max(0, baseprice - newCalc);
					this.dataGrid_prod.RefreshData();
				}

				int originPcode = (int)rdt["pcode"];

				// 데이터베이스에 저장
				if ( !this.UpdateDetail( rdt ) )
				{
					// Update 실패하면 원상복귀
					rdt.RejectChanges();
				}
			}
		}

		/// <summary>
		/// 행사상품 정보 수정
		/// </summary>
		//------------------------------------------------------------------------------------
		private bool UpdateDetail( DataRow _dtRow )
		{
			// The stored product code comes from the Original version, so the update finds the
			// existing link even after InputProduct swapped pcode. The row must therefore have an
			// original version.
			int originPcode = (int)_dtRow["pcode", DataRowVersion.Original];
			_dtRow["data_updater"] = GVar.LoginUser.UserCode;

			int eType = GMod.ConvertToInt(_dtRow["e_type"]); // 0:직접가, 1:할인%, 2:할인=

			// 1) 업데이트 전 calc_price 기준으로 price를 셋업
			if (eType == 0)
			{
				// Direct price stores the applied price in the price column, as the insert path
				// does.
				_dtRow["price"] = _dtRow["calc_price"];
			}

			// 입력값 검증
			if ( !this.m_dbObject_Prod.IsValidInput( SaveMode.EDIT, _dtRow ) )
			{
				if (eType == 0)
				{
					// On failed validation the displayed discount is restored before the message,
					// so the grid does not show the applied price in the price column.
					double baseprice = GMod.ConvertToDouble(_dtRow["base_price"]);
					double calc = GMod.ConvertToDouble(_dtRow["calc_price"]);
					_dtRow["price"] = calc <= 0 ? 0 : Math.Max(0, baseprice - calc);
				}
				if ( this.m_dbObject_Prod.LastInvalidErrMessage != string.Empty )
				{
					MessageBox.Show( this.m_dbObject_Prod.LastInvalidErrMessage );
				}
				else
				{
					MessageBox.Show( Properties.Resources.Str03985 );
				}
				return false;
			}

			// The update gets the original product code together with the edited row.
			if ( !this.m_dbObject_Prod.UpdateRow_New( _dtRow, originPcode, true ) )
			{
				return false;
			}

			// Update 후 price 갱신
			if (eType == 0)
			{
				double baseprice = GMod.ConvertToDouble(_dtRow["base_price"]);
				double calc = GMod.ConvertToDouble(_dtRow["calc_price"]);
				_dtRow["price"] = calc <= 0 ? 0 : Math.Max(0, baseprice - calc); // DB에 저장된 행사할인 금액 추출
				_dtRow.AcceptChanges();
			}

			return true;
		}

		/// <summary>
		/// dataview_prod Spread Event - 포커스 도달시
		/// </summary>
		private void dataview_prod_GotFocus( object sender, RoutedEventArgs e )
		{
			// 행사상품 데이터가 없는 경우, 탭 순서를 엉망으로 만들 수 있는 Row Focus System 의 버그를 방지하기 위해 Focus 된 Row 없이
			// 상품입력창 에디터로 바로 진입
			if ( this.m_dtTable_Prod != null &&
			     this.m_dtTable_Prod.Rows.Count == 1 &&
			     this.dataview_prod.ActiveEditor == null )
			{
				this.dataview_prod.ShowEditor();
			}

			this.m_bFirstGridFocus = false;
		}
		
		/// <summary>
		/// 초기에는 takestop Column 으로 focus 되지 않으며 그리드에 진입했다가 벗어나면 CurrentColumnChanged 가 작동하지 않는 DevExpress 버그로 인한 임시방편 처리
		/// (또한 처음에 Focus 되지 않은 경우에는 Enter 두 번을 쳐야 에디터 편집모드로 진입할 수 있는 Takestop Column 을 대비)
		/// </summary>
		private void dataGrid_prod_CurrentColumnChanged( object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e )
		{
			// Ignored until the control is initialized.
			if ( !this.IsInitialized ) { return; }
			// Columns are skipped only when moving with Enter or on the first focus; mouse and Tab
			// moves are left alone.
			if ( !this.m_bFirstGridFocus &&
			     !Keyboard.IsKeyDown( Key.Return ) &&
			     !this.dataGrid_prod.IsEnterKeyPressed ) {
				return;
			}

			if ( !IsTabStopColumn( e.NewColumn.FieldName ) )
			{
				// Moves past columns that cannot be edited for the event's type. The resulting
				// column change comes back to this handler.
				this.dataview_prod.MoveNextCell();
			}
		}

		/// <summary>
		/// 키보드 포커스 전환 허용 열 여부 (e_type 에 따라 활성 열이 달라짐)
		/// </summary>
		private bool IsTabStopColumn( string _fieldName ) {
			// Example: a percent event stops on pname and price, and a direct-price event on pname
			// and calc_price. This matches the editable columns set by
			// SetProdGridColumnByEventType.
			bool isDirectPrice = this.GetCurrentEventType() == 0; // 직접가

			// 상품명(pname)은 항상 포커스 허용
			if ( _fieldName == "pname" )
			{
				return true;
			}

			// e_type != 0 (할인% or 할인=) 이면 price 활성화
			if ( _fieldName == "price" && !isDirectPrice )
			{
				return true;
			}

			// e_type == 0 (직접가) 이면 calc_price(적용가) 활성화
			if ( _fieldName == "calc_price" && isDirectPrice )
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 행사상품 Row 변경 시 초기화면(현재Row)으로...
		/// </summary>
		private void dataGrid_prod_CurrentItemChanged( object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e )
		{
			this.dataGrid_prod.RowChangedSelection(e);
		}
		#endregion
		#region 행사상품 Button------------------------------------------------------
		private void btnDel_Prod_Click( object sender, RoutedEventArgs e )
		{
			if ( !GVar.Auth.CheckAuth( GetType().Name, AuthorityType.DEL, false, true, true ) )
			{
				return;
			}

			this.Cursor = Cursors.Wait;
			// A success message appears only when at least one row was deleted.
			if ( this.DeleteDetail( false ) > 0 )
			{
				FloatMsg.Show( Properties.Resources.MSG_DEL_SUCC, this );
			}
			this.dataGrid_prod.View.Focus();
			this.Cursor = Cursors.Arrow;
		}

		/// <summary>
		/// 행사상품 정보 삭제
		/// </summary>
		//------------------------------------------------------------------------------------
		private int DeleteDetail( bool _isAllDelete )
		{
			// 삭제할 줄이 없으면 실행하지 않음
			if ( this.m_dtTable_Prod == null ) { return 0; }
			// One row or fewer means only the entry row, or nothing, is there to delete.
			if ( this.m_dtTable_Prod.Rows.Count <= 1 ) { return 0; }

			// 선택된 것이 없으면 현재 Row 만 선택됨
			bool isTempSelected = false;
			if ( !_isAllDelete )
			{
				// With nothing selected, the focused row is selected for this run only and
				// unselected again if the user cancels.
				if ( this.dataGrid_prod.SelectedItems.Count == 0 )
				{
					this.dataGrid_prod.SelectItem( this.dataGrid_prod.View.FocusedRowHandle );
					isTempSelected = true;
				}
			}
			else
			{
				// A full delete selects every row, including the entry row, which is unselected
				// below.
				this.dataGrid_prod.SelectAll();
				isTempSelected = true;
			}

			// 마지막 줄이면 임시로 선택된 것을 제거
			int lastRowHandle = this.dataGrid_prod.GetRowHandleByListIndex( this.m_dtTable_Prod.Rows.Count - 1 );
			// If the only selected row is the entry row, there is nothing to delete.
			if ( this.dataGrid_prod.SelectedItems.Count == 1 && this.dataGrid_prod.GetSelectedRowHandles()[0] == lastRowHandle )
			{
				MsgBox.ShowInformation( Properties.Resources.MSG_DEL_LAST_ROW );
				if ( isTempSelected )
				{
					this.dataGrid_prod.UnselectAll();
				}
				return 0;
			}
			this.dataGrid_prod.UnselectItem( lastRowHandle );	// 마지막 줄은 Plus 항목이므로 선택되지 않도록 조절

			// 삭제 여부를 물음
			string title;
			string msg;
			if ( !_isAllDelete )
			{
				title = Properties.Resources.Str02600;
				// The prompt for a partial delete includes the number of selected rows.
				msg = string.Format( Properties.Resources.Str04025, Properties.Resources.MSG_DEL_YN, this.dataGrid_prod.SelectedItems.Count );
			}
			else
			{
				title = Properties.Resources.Str00003;
				msg = string.Format( "{0}", Properties.Resources.MSG_DEL_ALL_YN );
			}
			if ( MsgBox.ShowYesNo( msg, title ) == MessageBoxResult.No )
			{
				if ( isTempSelected )
				{
					this.dataGrid_prod.UnselectAll();
				}
				return 0;
			}

			// 선택된 줄의 상품코드 배열로 얻기
			string[] pcodeArray = new string[this.dataGrid_prod.SelectedItems.Count];
			string[] nidxArray = new string[this.dataGrid_prod.SelectedItems.Count];
			int i = 0, j = 0;
			foreach ( DataRowView row in this.dataGrid_prod.SelectedItems )
			{
				nidxArray[j++] = row["nidx"].ToString();
				pcodeArray[i++] = row["pcode"].ToString();
			}

			ProgressDialog progress = null;
			if ( pcodeArray.Length > 1 )
			{
				progress = new ProgressDialog();
				progress.Show( this.Owner, Properties.Resources.Str04026, pcodeArray.Length );
			}

			// 선택된 수만큼 반복
			int deleted = 0;
			for ( i = 0; i < pcodeArray.Length; i++ )
			{
				// 삭제 가능 여부 체크
				if ( !this.m_dbObject_Prod.IsValidDelete( nidxArray[i], pcodeArray[i] ) )
				{
					if ( this.m_dbObject_Prod.LastInvalidErrMessage != string.Empty )
					{
						MessageBox.Show( this.m_dbObject_Prod.LastInvalidErrMessage );
					}
					else
					{
						MessageBox.Show( Properties.Resources.Str03985 );
					}
					return deleted;
				}

				// 서버에서 삭제
				if ( !this.m_dbObject_Prod.DeleteRow( nidxArray[i], pcodeArray[i], true ) )
				{
					return deleted;
				}

				// DataSource 에서 삭제
				deleted++;
				// The local row is removed by its pcode key only after the server delete succeeds.
				GVar.Db.DataRowDelete( this.m_dtTable_Prod, pcodeArray[i] );

				if ( progress != null )
				{
					progress.Increase();
				}
			}

			if ( progress != null )
			{
				progress.Close();
			}

			return deleted;
		}
		#endregion
		#region 행사 상품 여러 행 수정 로직
		private void btnMultiEdit_Click( object sender, RoutedEventArgs e )
		{
			// Bulk recalculation needs INPUT permission.
			if ( !GVar.Auth.CheckAuth( GetType().Name, AuthorityType.INPUT, false, true, true ) ) { return; }

			this.Cursor = Cursors.Wait;
			this.MutilEdit();
			this.Cursor = Cursors.Arrow;
		}
		//-------------------------------------------------------------------------
		/// <summary>
		/// 행사 상품 여러 행 수정
		/// </summary>
		/// <param name="bItemAll">true: 상품 전체 목록에 수행</param>
		//-------------------------------------------------------------------------
		private bool MutilEdit( bool bItemAll = false )
		{
			// false works on the selected rows after confirmation; true silently recalculates
			// every product row, as the btnEdit_Click sync does.
			if ( !bItemAll ) // 선택 편집
			{
				string title = Properties.Resources.Str05811; // 일괄 행사가 수정
				if ( !this.IsValidSelectedEdit( title ) ) { return false; }

				if ( MsgBox.ShowYesNo(string.Format( Properties.Resources.Str05812, title, this.dataGrid_prod.SelectedItems.Count ),title) == MessageBoxResult.No ) { return false; }

				ProgressDialog progress = null;
				progress = new ProgressDialog();
				progress.Show( this.Owner, Properties.Resources.Str05810, this.dataGrid_prod.SelectedItems.Count ); // 일괄 행사가 계산 중

				foreach ( var row in this.dataGrid_prod.SelectedItems )
				{
					var r = ((DataRowView)row).Row;

					// Type, rate and base are read from the row itself. The joined e_type and e_dc
					// reflect the event as loaded by the last RefreshData_Prod.
					int eType = GMod.ConvertToInt(r["e_type"]);
					double eDc  = GMod.ConvertToDouble(r["e_dc"]);
					double baseprice = (r["base_price"] != System.DBNull.Value) ? GMod.ConvertToDouble(r["base_price"]) : 0.0;

					// 직접가: price에 적용가(calc_price) 값 업로드
					if (eType == 0)
					{
						double calc = GMod.ConvertToDouble(r["calc_price"]);
						r["price"] = calc <= 0 ? 0 : Math.Max(0, baseprice - calc);
					}
					// 할인% : e_dc(할인율)로 적용가 산정 (원단위 처리 포함)
					else if (eType == 1)
					{
						// Example: e_dc 20 on base 5000 gives a 1000 discount, so calc_price is
						// 4000.
						r["price"] = eDc;
						double calc = Math.Round(baseprice * eDc / 100.0, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
						r["calc_price"] = Math.Max(0, baseprice - calc);
					}
					// 할인= : e_dc(할인액)만큼 차감하여 적용가 산정
					else
					{
						// Example: e_dc 700 on base 5000 gives 4300.
						r["price"] = eDc;
						r["calc_price"] = Math.Max(0, baseprice - eDc);
					}

					// DB 갱신
					if (!UpdateDetail(r)) { r.RejectChanges(); }

					if ( progress != null ) { progress.Increase(); }
				}


				if ( progress != null )
				{
					progress.Close();
				}

			}
			else // 전체 목록
			{
				// 목록의 마지막에는 + 행이 덧붙여져 있으므로 length - 1 로 루프를 돌림
				for ( int i = 0; i < this.m_dtTable_Prod.Rows.Count - 1; i++ )
				{
					DataRow row = m_dtTable_Prod.Rows[i];

					int eType = GMod.ConvertToInt(row["e_type"]);
					double eDc  = GMod.ConvertToDouble(row["e_dc"]);
					double baseprice = (row["base_price"] != System.DBNull.Value) ? GMod.ConvertToDouble(row["base_price"]) : 0.0;

					// 직접가: price에 적용가(calc_price) 값 업로드
					if (eType == 0)
					{
						double calc = GMod.ConvertToDouble(row["calc_price"]);
						row["price"] = calc <= 0 ? 0 : Math.Max(0, baseprice - calc);
					}
					// 할인%: e_dc(할인율)로 적용가 산정 (원단위 처리 포함)
					else if (eType == 1)
					{
						row["price"] = eDc;
						double calc = Math.Round(baseprice * eDc / 100.0, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
						row["calc_price"] = Math.Max(0, baseprice - calc);
					}
					// 할인=: e_dc(할인액)만큼 차감하여 적용가 산정
					else
					{
						row["price"] = eDc;
						row["calc_price"] = Math.Max(0, baseprice - eDc);
					}
					// DB 갱신
					if (!UpdateDetail(row)) { row.RejectChanges(); }
				}
			}

			return true;
		}
		
		private bool IsValidSelectedEdit( string _title )
		{
			// 데이터가 없거나 하나일 때는 일괄수정을 행할 시 안된다
			if ( this.m_dtTable_Prod.Rows.Count <= 1 )
			{
				MsgBox.ShowInformation( _title + Properties.Resources.Str04349, "" ); // ~할 수 없습니다
				return false;
			}

			// 목록의 마지막에는 + 행이 덧붙여져 있는데, 아무것도 선택이 안된 경우는 편집할 대상이 없음
			int lastRowHandle = this.dataGrid_prod.GetRowHandleByListIndex( this.m_dtTable_Prod.Rows.Count - 1 );
			if ( this.dataGrid_prod.SelectedItems.Count == 0 )
			{
				MsgBox.ShowInformation( _title + Properties.Resources.Str04349, "" );
				return false;
			}

			// +행만 선택된 상황도 마찬가지로 대상이 없음
			if ( this.dataGrid_prod.SelectedItems.Count == 1 && this.dataGrid_prod.GetSelectedRowHandles()[0] == lastRowHandle )
			{
				MsgBox.ShowInformation( _title + Properties.Resources.Str04349, "" );
				return false;
			}

			// The entry row is removed from the selection, so MutilEdit never saves it.
			this.dataGrid_prod.UnselectItem( lastRowHandle ); // 마지막 행(+)는 선택에서 제외

			return true;
		}
		#endregion

		#region FindSetupWindow & Find Button_행사------------------------------------------------------
		private void txtFind_Event_KeyDown( object sender, KeyEventArgs e )
		{
			// Enter in the event search box reloads the event list.
			if ( e.Key == Key.Return )
			{
				this.RefreshData_Event();
				e.Handled = true;
			}
		}

		private void btnFindSetup_Event_Click( object sender, RoutedEventArgs e )
		{
			// The search settings popup opens centred under its button.
			this.m_FindSetupWindow_Event.ShowDialog( this.btnFindSetup_Event, HorizontalAlignment.Center );
		}

		private void cmbHideData_SelectionChanged( object sender, SelectionChangedEventArgs e )
		{
			// A selection with no removed item, such as the first fill, does not trigger a query.
			if ( e.RemovedItems.Count == 0 ) { return; }

			this.btnQuery.RaiseEvent( new RoutedEventArgs( Button.ClickEvent ) ); // 숨김여부 콤보박스 변경 시 조회
		}
		#endregion

		#region 포함여부-콤보박스 ------------------------------------------------------
		private void cmbState_SelectionChanged( object sender, SelectionChangedEventArgs e )
		{
			// The first selection is ignored, so the restore in Window_Loaded does not reload
			// offices.
			if ( e.RemovedItems.Count == 0 ) { return; }

			if ( this.cmbState.SelectedValue != null )
			{
				this.m_cfgForm.SetValue( "cmbState", this.cmbState.SelectedIndex.ToString() );
			}
			else
			{
				// With no selected value the saved setting is kept.
				this.m_cfgForm.SetValue( "cmbState", this.m_cfgForm.GetValue( "cmbState", "0" ) );
			}
			this.RefreshData_Office();
		}
		#endregion


		#region FindSetupWindow & Find Button_가맹점------------------------------------------------------
		private void txtFind_KeyDown( object sender, KeyEventArgs e )
		{
			if ( e.Key == Key.Return )
			{
				// Enter in the office search box reloads the office list for the current event.
				this.RefreshData_Office();
				e.Handled = true;
			}
		}

		private void btnFindSetup_Click( object sender, RoutedEventArgs e )
		{
			this.m_FindSetupWindow_Office.ShowDialog( this.btnFindSetup, HorizontalAlignment.Center );
		}

		private void chkSelectAll_Click( object sender, RoutedEventArgs e )
		{
			// Without loaded offices there is nothing to register.
			if ( this.m_dtTable_Office == null )
			{
				MsgBox.ShowInformation( Properties.Resources.Str05211 );
				return;
			}

			if ( this.m_dtTable_Office.Rows.Count <= 0 )
			{
				MsgBox.ShowInformation( Properties.Resources.Str05211 );
				return;
			}

			this.Cursor = Cursors.Wait;

			// IsChecked already shows the new state. Saying No puts the checkbox back and returns;
			// otherwise every office is registered or unregistered.
			if ( this.chkSelectAll.IsChecked == true )
			{
				if ( MsgBox.ShowYesNo( Properties.Resources.Str05216 + "\n\n" + Properties.Resources.Str05213, Properties.Resources.Str00468 ) == MessageBoxResult.No )
				{
					this.chkSelectAll.IsChecked = false;
					this.Cursor = Cursors.Arrow;
					return;
				}
				this.chkSelectAll.Content = Properties.Resources.Str05215;	// 전체해제
				this.DataRegistAll( true );
			}
			else
			{
				// 체크해제
				if ( MsgBox.ShowYesNo( Properties.Resources.Str05217 + "\n\n" + Properties.Resources.Str05213, Properties.Resources.Str05215 ) == MessageBoxResult.No )
				{
					this.chkSelectAll.IsChecked = true;
					this.Cursor = Cursors.Arrow;
					return;
				}
				this.chkSelectAll.Content = Properties.Resources.Str00468;	// 전체선택
				this.DataRegistAll( false );
			}

			this.Cursor = Cursors.Arrow;
		}

		private void chkShowRectangle_Click( object sender, RoutedEventArgs e )
		{
			// The office selection is cleared whenever the rectangle mode changes.
			this.dataGrid_office.SelectedItems.Clear();
			if ( this.chkShowRectangle.IsChecked == false )
			{
				this.dataview_office.ShowSelectionRectangle = false;
			}
			else
			{
				this.dataview_office.ShowSelectionRectangle = true;
			}

			// Stored as "True" or "False", the text Window_Loaded compares against.
			this.m_cfgForm.SetValue( "chkShowRectangle", this.chkShowRectangle.IsChecked.ToString() );
		}
		#endregion
		#region 행사상품 FindSetupWindow, cmbProdCategory, TopButton------------------------------------------------------
		private void cmbProduct_SelectionChanged( object sender, SelectionChangedEventArgs e )
		{
			// Ignores the first selection and an empty combo.
			if ( e.RemovedItems.Count == 0 || this.cmbProduct.Items.Count == 0 ) { return; }
			if ( this.cmbProduct.SelectedValue != null )
			{
				this.m_cfgForm.SetValue( "cmbProduct", this.cmbProduct.SelectedValue.ToString() );
			}
			else
			{
				this.m_cfgForm.SetValue( "cmbProduct", this.m_cfgForm.GetValue( "cmbProduct", "-1" ) );
			}

			this.RefreshData_Prod();
		}

		private void btnProduct_Click( object sender, RoutedEventArgs e )
		{
			ProductCategoryPopUpWindow window = new ProductCategoryPopUpWindow( ProductCategoryPopUpWindow.ProductType.SEARCH );
			window.Owner = this.Owner;

			if ( window.ShowDialog() == true ) // 다이얼로그 창이 true라면
			{
				// Setting SelectedValue raises cmbProduct_SelectionChanged, which saves the
				// category and reloads products.
				this.cmbProduct.SelectedValue = window.Code2_Sub_Result;
			}
		}

		private void txtFind_Prod_KeyDown( object sender, KeyEventArgs e )
		{
			if ( e.Key == Key.Return )
			{
				// Enter in the product search box reloads the current event's products.
				this.RefreshData_Prod();
				e.Handled = true;
			}
		}

		private void btnFindSetup_Prod_Click( object sender, RoutedEventArgs e )
		{
			this.m_FindSetupWindow_Prod.ShowDialog( this.btnFindSetup_Prod, HorizontalAlignment.Center );
		}
		#endregion
		#region 인쇄/출력------------------------------------------------------
		private void btnPrint_Click( object sender, RoutedEventArgs e )
		{
			// 프린트 권한 검사
			if ( !GVar.Auth.GetValue( "(GV)PrintYn", AuthorityType.VIEW_OR_USE ) )
			{
				MsgBox.ShowInformation( Properties.Resources.Str11068 );
				return;
			}

			// initialize Strings related to Sql
			string sql_1 = string.Empty;
			string headerTextRow1 = string.Empty;
			string headerTextRow2 = string.Empty;
			string headerTextRow3_1 = string.Empty;
			string headerTextRow3_2 = string.Empty;
			string headerTextRow4_1 = string.Empty;
			string headerTextRow5_1 = string.Empty;

			//Gather the data what we want from MySql(DB)
			DataTable reportData = null;

			sql_1 = @"SELECT
						a.name, a.start_date, a.end_date, a.e_type, a.e_dc
						FROM han_event_dc AS a";
			sql_1 += " WHERE";
			sql_1 += " a.nidx = " + this.m_iNidx.ToString();

			// The header is read from the database for the selected event. With no row, only the
			// title is printed.
			reportData = GVar.Db.GetDataTable(sql_1);

			if (reportData != null && reportData.Rows.Count > 0)
			{
				headerTextRow1 = reportData.Rows[0]["name"].ToString();
				headerTextRow2 = reportData.Rows[0]["start_date"].ToString();
				headerTextRow3_1 = reportData.Rows[0]["end_date"].ToString();
				headerTextRow3_2 = "기준단가";
				headerTextRow4_1 = reportData.Rows[0]["e_type"].ToString();
				// e_type is turned into the same labels as type_name in GetSqlSelect_Event.
				if (headerTextRow4_1 == "0") {headerTextRow4_1 = "직접가";}
				else if (headerTextRow4_1 == "1") {headerTextRow4_1 = "할인%";}
				else if (headerTextRow4_1 == "2") {headerTextRow4_1 = "할인=";}
				headerTextRow5_1 = reportData.Rows[0]["e_dc"].ToString();
			}

			// Initialize PrintContent
			MjDataGridPrintContent pc = new MjDataGridPrintContent();

			pc.Header.Title = this.Title;
			if (headerTextRow1 != ""){pc.Header.LeftText += Properties.Resources.Str01849 + ":" + headerTextRow1 + "\n";}
			if (headerTextRow2 != "" && headerTextRow3_1 != "")
			{
				// Only the first ten characters of each date text are kept; both dates must be at
				// least that long.
				headerTextRow2 = headerTextRow2.Substring(0, 10); headerTextRow3_1 = headerTextRow3_1.Substring(0, 10);
				pc.Header.LeftText += Properties.Resources.Str00374 + headerTextRow2 + " ~ " + headerTextRow3_1 + "\n";
			}
			else if (headerTextRow2 != "" && headerTextRow3_1 == "") 
			{
				headerTextRow2 = headerTextRow2.Substring(0, 10); 
				pc.Header.LeftText += Properties.Resources.Str00374 + headerTextRow2 + " ~ " + "\n"; 
			}
			else if (headerTextRow2 == "" && headerTextRow3_1 != "")
			{ 
				headerTextRow3_1 = headerTextRow3_1.Substring(0, 10);
				pc.Header.LeftText += Properties.Resources.Str00374 + " ~ " + headerTextRow3_1 + "\n"; 
			}
			if (headerTextRow3_2 != ""){pc.Header.LeftText += Properties.Resources.Str02594 + ":" + headerTextRow3_2 + "\n";}
			if (headerTextRow4_1 != ""){pc.Header.LeftText += Properties.Resources.Str02595 + ":" + headerTextRow4_1 + "\n";}
			if (headerTextRow5_1 != ""){pc.Header.LeftText += Properties.Resources.Str02512 + ":" + headerTextRow5_1 + "\n";}

			pc.IsLandscape = false;

			// Prints the product grid in portrait with the built header.
			this.dataGrid_prod.PrintDialog( pc, false, null, true);
		}
		#endregion

		#region 엑셀변환------------------------------------------------------
		private void btnExcel_Click( object sender, RoutedEventArgs e )
		{
			// Exports the product grid only.
			GMod.ExportToExcel( this.dataGrid_prod, false, "", false, false, false, true, false, false, "", "", false, null, false );//엑셀변환 - ColumnTotalSummary 같이 엑셀변환
		}
		#endregion

		#region 선택행 복사(행복사)
		private void btnCopy_Click( object sender, RoutedEventArgs e )
		{
			// Copying needs a focused event; its name is shown in the prompt.
			string strnidx = GetRowKey( this.dataGrid_event.View.FocusedRowHandle );
			int iNewNidx = -1;
			string sEventName = string.Empty;

			if ( strnidx == null )
			{
				MessageBox.Show( Properties.Resources.Str09291 );
				return;
			}

			string inputMessage = "복사할 새로운 행사명을 입력하여 주십시오.";
			DataRowView selRow = this.dataGrid_event.GetRow( this.dataGrid_event.View.FocusedRowHandle ) as DataRowView;
			inputMessage = inputMessage + "\n\n상세정보는 현재 선택된 행사명\n[" + selRow.Row["name"].ToString() + "]에서 복사가 됩니다.";
			sEventName = InputBox.Show( this.Owner, inputMessage, string.Empty, "행사복사" );
			// A blank name cancels. A name longer than 50 by GetKoreanLength is refused.
			if ( string.IsNullOrWhiteSpace( sEventName ) ) { return; }
			if ( StringUtil.GetKoreanLength( sEventName ) > 50 ) { MessageBox.Show( "한글로 최대 50자 까지 입력됩니다." ); return; }

			if ( MsgBox.ShowYesNo( "정말 선택한 행사를 [" + sEventName + "]명으로 복사하시겠습니까?", "행사복사" ) == MessageBoxResult.No )
			{
				return;
			}

			iNewNidx = this.copyEventData( strnidx, sEventName );

			// -1 means the event insert failed; any other value is the new event's key.
			if ( iNewNidx != -1 )
			{
				this.RefreshSheet_Event_Row( iNewNidx );
				return;
			}
			MessageBox.Show( "행사복사를 실패하였습니다.", "확인" );
		}

		private void RefreshSheet_Event_Row( int _iNewNidx )
		{
			string sql = string.Format( "{0} WHERE a.nidx = {1}", this.GetSqlSelect_Event(), _iNewNidx.ToString() );
			DataRow newrow = GVar.Db.GetDataRow( sql );
			// The new event row is appended and selected at the last list index.
			this.m_dtTable_Event.ImportRow( newrow );
			this.dataGrid_event.SelectedItem = this.dataGrid_event.GetRowByListIndex( m_dtTable_Event.Rows.Count - 1 );
		}

		private int copyEventData( string _iNidx, string sName )
		{
			string sql = string.Empty;

			int iNewNidx = -1;	// 복사로 새로 생성된 행사코드(nidx)

			// Backslashes and single quotes are doubled, so the name fits inside the single-quoted
			// SQL literal below.
			string safeName = sName == null ? string.Empty : sName.Replace( "\\", "\\\\" ).Replace( "'", "''" );

			sql = "INSERT INTO han_event_dc (name, start_date, end_date, e_base_dc, e_type, e_dc, remarks, hidden, data_created, data_creator, data_updated, data_updater)";
			// Every event field is copied from the source except the name, and both created and
			// updated are stamped with the current time and user.
			sql += " SELECT '" + safeName + "', start_date, end_date, e_base_dc, e_type, e_dc, remarks, hidden, NOW(), " + GVar.LoginUser.UserCode.ToString(); sql += ", NOW(), " + GVar.LoginUser.UserCode.ToString();
			sql += " FROM han_event_dc";
			sql += " WHERE nidx = " + _iNidx;
			if ( GVar.Db.ExecuteNonQuery( sql ) > 0 )
			{
				// The new key is read right after the event insert. Office and product links are
				// then copied under it; their results are not checked, so the return value
				// reflects only the event insert.
				iNewNidx = GVar.Db.GetLastInsertID();

				sql = "INSERT INTO han_event_x_office (nidx, ocode, data_created, data_creator)";
				sql += " SELECT " + iNewNidx.ToString() + ", ocode, NOW(), " + GVar.LoginUser.UserCode.ToString();
				sql += " FROM han_event_x_office";
				sql += " WHERE nidx = " + _iNidx;
				GVar.Db.ExecuteNonQuery( sql );

				// Product links copy pcode and the stored price, so direct-price events keep their
				// applied prices.
				sql = "INSERT INTO han_event_x_product (nidx, pcode, price, data_created, data_creator, data_updated, data_updater)";
				sql += " SELECT " + iNewNidx.ToString() + ", pcode, price, NOW(), " + GVar.LoginUser.UserCode.ToString(); sql += ", NOW(), " + GVar.LoginUser.UserCode.ToString();
				sql += " FROM han_event_x_product";
				sql += " WHERE nidx = " + _iNidx;
				GVar.Db.ExecuteNonQuery( sql );
			}

			return iNewNidx;
		}
		#endregion
	}
}
