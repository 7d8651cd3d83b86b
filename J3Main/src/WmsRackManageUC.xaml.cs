using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using J3Main.DbObject;
using MjWpfForms;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;

namespace J3Main
{
	[DesignTimeVisible(false)]
	public partial class WmsRackManageUC : MdiChildCommon
	{
		WmsRackTable	m_dbObject;
		DataTable		m_dtTable;

		/// <summary>
		/// 폼 전체에 대한 Config
		/// </summary>
		IConfigManager m_cfgForm;

		/// <summary>
		/// 그리드에 대한 Config
		/// </summary>
		IConfigManager m_cfgGrid;

		/// <summary>
		/// 찾기 설정 창
		/// </summary>
		FindSetupWindow m_FindSetupWindow;

		// 테이블의 count(*)
		int	m_countAll = -1;

		public WmsRackManageUC()
		{
			InitializeComponent();

			// 연결 데이터베이스 설정
			m_dbObject = new WmsRackTable( GVar.Db );

			// The grid config and the find setup config are both keyed from the form config ID, so
			// the form config must be created first.
			m_cfgForm = GMod.GetUserConfig( this.GetType().Name, 1 );
			m_cfgGrid = GMod.GetUserGridConfig( m_cfgForm.GetID() );

			m_FindSetupWindow	= new FindSetupWindow( GVar.Db.DataBaseKind, GMod.GetUserConfig( m_cfgForm.GetID() + "_FindSetup", 1 ) );
		}

		/// <summary>
		/// 보이기 전 작업
		/// </summary>
		private void Window_Loaded( object sender, RoutedEventArgs e )
		{
			// LoadedCommon decides whether the form may open; on failure nothing else is set up.
			if ( !LoadedCommon( m_cfgForm ) )
			{
				Close();
				return;
			}

			// 콤보박스 설정
			Modules.FillComboBoxUtil.Fill( cmbStoreHouses, StoreHousesTable.GetFillComboBoxData( 0 ), Modules.FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode );

			// 찾기설정
			searchLimitBox.Setting( m_cfgForm );

			// 그리드 설정
		    InitSpread( );

			// 찾기, 기간 설정 창 설정
			m_FindSetupWindow.AddN( "a.code",		 Properties.Resources.Str08457, FindSetupWindow.OperatorType.EQUAL, true );
			// Only code and name are selected by default; the barcode and remarks fields must be
			// switched on in the find setup.
			m_FindSetupWindow.AddA( "a.name",		 Properties.Resources.Str08459, FindSetupWindow.OperatorType.LIKE, true );
			m_FindSetupWindow.AddA( "a.r_bcode1",	 Properties.Resources.Str08448, FindSetupWindow.OperatorType.LIKE, false );
			m_FindSetupWindow.AddA( "a.r_bcode2",	 Properties.Resources.Str08449, FindSetupWindow.OperatorType.LIKE, false );
			m_FindSetupWindow.AddA( "a.r_bcode3",	 Properties.Resources.Str08450, FindSetupWindow.OperatorType.LIKE, false );
			m_FindSetupWindow.AddA( "a.remarks",	 Properties.Resources.Str00126, FindSetupWindow.OperatorType.LIKE, false );
			// Loads the user's last chosen fields after all fields are registered, so this must
			// stay after the Add calls.
			m_FindSetupWindow.LoadRecentSetting();

			// 찾기설정창 Owner 설정
			m_FindSetupWindow.Owner = this.Owner;
		}

		/// <summary>
		/// 그리드 초기화 설정
		/// </summary>
		private void InitSpread( )
		{
			// Column layout saved in the grid config is applied here and written back by
			// MjSaveLayout on closing.
			dataGrid1.SetMjStyle( m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.None);

			// 콤보박스 에디터 아이템 소스 설정
			this.cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems( GVar.Db );
			this.cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems( GVar.Db );
		}

		/// <summary>
		/// 보여준 다음 작업
		/// </summary>
		private void Window_ContentRendered( object sender, EventArgs e )
		{
			// Permission is checked only after the content is shown, and the first query runs only
			// when this check passes, so no rows are loaded for a user without view rights.
			if ( !GVar.Auth.CheckAuth( this.GetType().Name, DbObject.AuthorityType.VIEW_OR_USE, false, true )  )
			{
				Close();
				return;	
			}

			// 테이블 리코드 개수 구하기
			m_countAll = GVar.Db.GetRowCount( m_dbObject.TableName, "", false );

			//조회
			this.btnQuery.RaiseEvent( new RoutedEventArgs( Button.ClickEvent ) );
		}

		/// <summary>
		/// 창 닫기 후 작업
		/// </summary>
		private void Window_Closing( object sender, ItemCancelEventArgs e )
		{
			// 찾기 설정창 닫기
			m_FindSetupWindow.Close();

			//폼 관련 Config Close
			ClosingCommon( m_cfgForm );

			//그리드 컬럼 정보 Config 저장
			this.dataGrid1.MjSaveLayout();
		}

		/// <summary>
		/// KeyDown
		/// </summary>
		private void Window_PreviewKeyDown( object sender, KeyEventArgs e )
		{
			switch ( e.Key )
			{
				case Key.F2:
					if ( e.KeyboardDevice.Modifiers == ModifierKeys.None )
					{
						Modules.ControlsUtil.PerformClick( btnAdd );
						e.Handled = true;	
					}
					break;

				case Key.F3:
					if ( e.KeyboardDevice.Modifiers == ModifierKeys.None )
					{
						Modules.ControlsUtil.PerformClick( btnEdit );
						e.Handled = true;	
					}
					break;

				case Key.F4:
					if ( e.KeyboardDevice.Modifiers == ModifierKeys.None )
					{
						Modules.ControlsUtil.PerformClick( btnDel );
						e.Handled = true;	
					}
					break;

				case Key.F5:
					if ( e.KeyboardDevice.Modifiers == ModifierKeys.None )
					{
						Modules.ControlsUtil.PerformClick( btnQuery );
						e.Handled = true;	
					}
					break;

				case Key.F7:
					if ( e.KeyboardDevice.Modifiers == ModifierKeys.None )
					{
						Modules.ControlsUtil.PerformClick( btnPrint );
						e.Handled = true;	
					}
					break;

				case Key.F8:
					if ( e.KeyboardDevice.Modifiers == ModifierKeys.None )
					{
						Modules.ControlsUtil.PerformClick( btnExcel );
						e.Handled = true;	
					}
					break;

				case Key.Escape:
					if ( e.KeyboardDevice.Modifiers == ModifierKeys.None )
					{
						Modules.ControlsUtil.PerformClick( btnClose );
						e.Handled = true;	
					}
					break;
			}
		}

		/// <summary>
		/// Print (Alt+P)
		/// </summary>
		private void btnPrint_Click( object sender, RoutedEventArgs e )
		{
			// Printing needs its own print permission on top of view rights.
			if ( !GVar.Auth.GetValue( "(GV)PrintYn", DbObject.AuthorityType.VIEW_OR_USE, false, true ) )
			{
				MjLib.MsgBox.ShowInformation( Properties.Resources.Str11068 );
				return;
			}

			var content = new MjWpfControls.MjDataGridPrintContent();
			content.Header.Title = this.Title;
			content.Header.LeftText = GVar.LoginUser.OfficeName;
			content.IsLandscape = true;

			dataGrid1.PrintDialog( content, false, null, true );
		}

		/// <summary>
		/// 엑셀(Alt+X)
		/// </summary>
		private void btnExcel_Click( object sender, RoutedEventArgs e )
		{
			GMod.ExportToExcel( dataGrid1, false, "", false, false, false, true );
		}
		/// <summary>
		/// 닫기(Alt+C)
		/// </summary>
		private void btnClose_Click( object sender, RoutedEventArgs e )
		{
			Close();
		}
		/// <summary>
		/// 조회(Alt+Q)
		/// </summary>
		private void btnQuery_Click( object sender, RoutedEventArgs e )
		{
			// The WHERE clause is built as a chain of " AND ..." fragments and the first four
			// characters (" AND") are cut off later, so every fragment must start with exactly "
			// AND" or the Substring(4) step will produce broken SQL.
			string	sql			= GetSqlSelect();
			string	sqlCondition = string.Empty;

			//-----------------------------------------------------------
			// Where 구문 생성
			//-----------------------------------------------------------

			// 맨 앞 코드 번호 0은 '없음' 으로 고정임
			sqlCondition += " AND a.code <> 0";

			// 창고
			if ( cmbStoreHouses.SelectedIndex > 0 )
				sqlCondition += string.Format( " AND a.scode = {0}", cmbStoreHouses.SelectedValue );

			//숨김
			if ( cmbHideData.SelectedIndex > 0 )
				sqlCondition += string.Format( " AND a.hidden = {0}", System.Convert.ToBoolean( cmbHideData.SelectedIndex - 1 ) );

			// 찾기
			if ( txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0 )
				sqlCondition += " AND (" + m_FindSetupWindow.GetSQL( txtFind.Text ) + ")";

			//where 구문 넣기
			if ( sqlCondition != string.Empty )
				sql += " WHERE" + sqlCondition.Substring( 4 );

			// order by
			sql += " ORDER BY a.code";

			//limit
			if ( searchLimitBox.IsChecked )
				sql =	GVar.Db.MakeSqlLimit( sql, searchLimitBox.GetIntValue() );
			
			//-----------------------------------------------------------
			// 자료 가져오기
			//-----------------------------------------------------------

			// dataTable을 dispose 시키면 ItemSource는 null.
			if ( m_dtTable != null )
				m_dtTable.Dispose();

			// The old table is disposed before this call, so between the two steps the grid still
			// points at a disposed table; the new table replaces it right after.
			m_dtTable = GVar.Db.GetDataTable( sql );
			// A primary key on code lets the later single-row overwrite and delete find rows by
			// key; a query that returns duplicate codes would fail here.
			GVar.Db.CreateTablePrimaryKey( m_dtTable, "code" );

			// 그리드에 연결
			dataGrid1.ItemsSource = m_dtTable;

			//데이터 개수 표시
			RefreshDataCount();

			//-----------------------------------------------------------

			// 검색 자료가 0개일 때 메시지
			if ( m_dtTable.Rows.Count == 0 && txtFind.Text != string.Empty )
				MjWpfForms.FloatMsg.Show( Properties.Resources.MSG_ROWS_ZERO, this, false, 1000 );
		}
		/// <summary>
		/// 쿼리 문장 반환
		/// </summary>
		private string GetSqlSelect()
		{
			string sql	= string.Empty;
			
			sql +=
				" SELECT" +
				" a.code, a.name, a.r_bcode1, a.r_bcode2, a.r_bcode3, a.rack_cate1_code, a.rack_cate2_code, a.rack_cate3_code," +
				" a.hidden, a.remarks, a.data_created, a.data_creator, a.data_updated, a.data_updater," +
				" c1.name AS rack_cate1_name, c2.name AS rack_cate2_name, c3.name AS rack_cate3_name, s.name AS sname" +

				" FROM wms_rack AS a" +
				" INNER JOIN wms_rack_category1 AS c1 ON a.rack_cate1_code = c1.code" +
				" INNER JOIN wms_rack_category2 AS c2 ON a.rack_cate2_code = c2.code" +
				" INNER JOIN wms_rack_category3 AS c3 ON a.rack_cate3_code = c3.code" +
				" INNER JOIN storehouses AS s ON a.scode = s.code";
			return sql;
		}
		/// <summary>
		/// 상세보기(Alt+E)
		/// </summary>
		private void btnEdit_Click( object sender, RoutedEventArgs e )
		{
			string rowKey = GetRowKey( dataGrid1.View.FocusedRowHandle );
			if ( rowKey == null ) {System.Windows.MessageBox.Show( Properties.Resources.MSG_EDIT_SELECT ); return;}

			WmsRackSaveWindow win = new WmsRackSaveWindow( SaveMode.EDIT );
			win.Owner = this.Owner;
			win.Code = rowKey;
			bool? bRet = win.ShowDialog();

			// A null or false result means the dialog was cancelled, so the row is not reloaded.
			if ( bRet == null || bRet == false ) return;

			// 자료 갱신
			RefreshSheetRow( rowKey, SaveMode.EDIT );
		}

		/// <summary>
		/// 자료 갱신
		/// </summary>
		private void RefreshSheetRow( string _code, SaveMode _savemode )
		{
			// 특정 자료만 원하는 위치에 가져 오기.
			string sql	= string.Format( "{0} WHERE a.code = {1}", GetSqlSelect(), _code );
			DataRow dr	= GVar.Db.GetDataRow( sql );
			if ( dr == null ) return;

			// Rows that match the saved code but fail the inner joins return null above and are
			// left untouched in the grid.
			switch ( _savemode )
			{
				// The new row is appended at the end regardless of the current ORDER BY or
				// filters, so it can show even when it would not match them until the next query.
				case SaveMode.ADDNEW:

					//추가된 자료를 row 끝에 추가하고,
					m_dtTable.ImportRow( dr );

					//포커스를 옮김.
					dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex( m_dtTable.Rows.Count - 1 );

					// The total count is kept in step locally after an add or delete rather than
					// re-read from the database, so it can drift from the real table if other
					// users change it.
					m_countAll ++;
					RefreshDataCount();
					break;

				case SaveMode.EDIT:
					GVar.Db.DataRowOverwrite( dr, m_dtTable );
					break;
			}
		}

		/// <summary>
		/// 추가(Alt+A)
		/// </summary>
		private void btnAdd_Click( object sender, RoutedEventArgs e )
		{
			WmsRackSaveWindow win = new WmsRackSaveWindow( SaveMode.ADDNEW );
			win.Owner = this.Owner;
			win.IsShowContinue = true;	//계속 입력 보임
			win.CallerHandler = new SaveWindowDelegate( SaveWindowHandler );
			bool? bRet = win.ShowDialog();

			// Rows are added through SaveWindowHandler while the dialog is open, so the result
			// itself needs no further handling.
			if ( bRet == null || bRet == false ) return;
		}
		private void SaveWindowHandler( string _code, SaveMode _saveMode )
		{
			// 자료 갱신
			RefreshSheetRow( _code, _saveMode );
		}

		/// <summary>
		/// 삭제(Alt+D)
		/// </summary>
		private void btnDel_Click( object sender, RoutedEventArgs e )
		{
			// Delete permission is checked before the row is looked up, so a user without rights
			// never sees the confirm prompt.
			if ( !GVar.Auth.CheckAuth( this.GetType().Name, DbObject.AuthorityType.DEL, false, true ) ) return;

			DataDelete( dataGrid1.View.FocusedRowHandle );
		}
		/// <summary>
		/// 자료 삭제
		/// </summary>
		/// <param name="_rowHandle">그리드에서 삭제할 자료 위치</param>
		/// <returns>성공 : true, 실패 : false</returns>
		private bool DataDelete( int _rowHandle )
		{
			string rowKey = GetRowKey( _rowHandle );
			if ( rowKey == null ) {System.Windows.MessageBox.Show( Properties.Resources.MSG_DEL_SELECT ); return false; }

			//물어 보기
			if ( MjLib.MsgBox.ShowYesNo( Properties.Resources.MSG_DEL_YN, "랙 삭제", false ) == MessageBoxResult.No )
				return false;

			//기존 자료 유무 확인
			if ( !m_dbObject.DeleteRow( rowKey, false ) )
				return false;

			//삭제 되었다고 말함
			MjWpfForms.FloatMsg.Show( Properties.Resources.MSG_DEL_SUCC, this, false, 1000 );

			//Grid 데이타 원본에서도 삭제
			GVar.Db.DataRowDelete( m_dtTable, rowKey );

			//Grid 포커싱
			dataGrid1.View.Focus();
			
			// Only reached after the database delete succeeded, so the count falls once per
			// removed row.
			m_countAll --;

			RefreshDataCount();
			return true;
		}

		/// <summary>
		/// 숨김 바뀔 때, 동시 실행
		/// </summary>
		private void cmbHideData_SelectionChanged( object sender, System.Windows.Controls.SelectionChangedEventArgs e )
		{
			// SelectionChanged also fires when the initial selection is set with nothing removed;
			// skipping that case avoids a query before the form has finished loading.
			if ( e.RemovedItems.Count == 0 ) return;

			this.btnQuery.RaiseEvent( new RoutedEventArgs( Button.ClickEvent ) );
		}
		/// <summary>
		/// 창고 바뀔 때, 동시 실행
		/// </summary>
		private void cmbStoreHouses_SelectionChanged( object sender, System.Windows.Controls.SelectionChangedEventArgs e )
		{
			// Filling the combo box in Window_Loaded raises this event with nothing removed; the
			// guard keeps that from running a query before the auth check in
			// Window_ContentRendered.
			if ( e.RemovedItems.Count == 0 ) return;

			this.btnQuery.RaiseEvent( new RoutedEventArgs( Button.ClickEvent ) );
		}
		/// <summary>
		/// rowKey 얻기
		/// </summary>
		private string GetRowKey( int _rowHandle )
		{
			if ( _rowHandle < 0 ) return null;
			// Assumes every row handle of zero or above maps to a DataRowView; a group row or
			// other non-data handle would make the cast yield null and throw.
			return ( dataGrid1.GetRow( _rowHandle ) as DataRowView ).Row[ m_dbObject.KeyField ].ToString();
		}
		/// <summary>
		/// 데이터 개수 새로 고침
		/// </summary>
		private void RefreshDataCount()
		{
			this.txtDataCntAll.Text	 = m_countAll.ToString( "#,##0" );
			this.txtDataCntActive.Text = m_dtTable.Rows.Count.ToString( "#,##0" );
		}

		// 행 더블 클릭
		private void dataview_RowDoubleClick( object sender, RowDoubleClickEventArgs e )
		{
			if ( e.ChangedButton != MouseButton.Left ) return;

			Modules.ControlsUtil.PerformClick( btnEdit );
		}
		// 그리드에서 엔터 누를 때
		private void dataGrid1_PreviewKeyDown( object sender, KeyEventArgs e )
		{
			if ( e.Key == Key.Return )
			{
				// Enter is marked handled before opening the editor so the grid does not also act
				// on the key.
				e.Handled = true;	// 'ding' 경고음 제거용

				Modules.ControlsUtil.PerformClick( btnEdit );
			}
		}
		// 찾기 텍스트 박스에서 엔터 누를 때
		private void txtFind_KeyDown( object sender, KeyEventArgs e )
		{
			if ( e.Key == Key.Return )
			{
				Modules.ControlsUtil.PerformClick( btnQuery );
				e.Handled = true;	// 'ding' 경고음 제거용
			}
		}

		/// <summary>
		/// 찾기 설정
		/// </summary>
		private void btnFindSetup_Click( object sender, RoutedEventArgs e )
		{
			// 찾기 설정창 열기
			m_FindSetupWindow.ShowDialog( this.btnFindSetup, System.Windows.HorizontalAlignment.Center );
		}
	}
}
