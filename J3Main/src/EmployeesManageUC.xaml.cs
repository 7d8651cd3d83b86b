using DevExpress.Xpf.Grid;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Editors;

using J3Main.DbObject;
using Newtonsoft.Json;
using J3Main.Properties;
using J3Main.Modules;



namespace J3Main
{
	/// <summary>
	/// EmployeesManageUC.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class EmployeesManageUC : MdiChildCommon
	{

		
		//===============================================
		//모듈 변수
		//===============================================		
		private EmployeesTable m_dbObject;
		private DataTable m_dtTable;
		private IConfigManager m_cfgForm;
		private IConfigManager m_cfgGrid;
		private FindSetupWindow m_FindSetupWindow;
		public DockLayoutManager d_DockManager;
		private int m_countAll = -1;


		//===============================================
		//생성자
		//===============================================
		public EmployeesManageUC(DockLayoutManager dockLayoutManager = null)
		{
			InitializeComponent();

			//초기화
			m_dbObject = new EmployeesTable(GVar.Db);
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
			// The search-setup settings are stored under this form's config ID plus "_FindSetup".
			m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
			d_DockManager = dockLayoutManager;
		}


		/// <summary>
		/// Form Loaded Event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
		{
			 // If common loading fails the child closes before it is queried.
			 if(!InitControls())
			 {
				 this.Close();
			 }
			
		}


		/// <summary>
		/// Form ContentRendered Event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
		{
			// The total count is read once here and then adjusted locally, up on each add and down
			// on each delete, rather than re-counted. Until this runs it holds -1.
			m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName) - 1;	// exclude root

			// The query runs before the row check so VisibleRowCount reflects freshly loaded data.
			// An empty table then opens the add form straight away.
			ControlsUtil.PerformClick(this.btnQuery); //자료 조회

			if (this.dataGrid1.VisibleRowCount == 0)
			{
				ControlsUtil.PerformClick(this.btnAdd); //입력창 열기
			}
		}


		/// <summary>
		/// Form Closing Event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
		{
			ClosingCommon(m_cfgForm);

			//Grid Layout 저장
			dataGrid1.MjSaveLayout();

			// The search-setup window is created once in the constructor and reused by every
			// dialog, so it is closed only when this screen closes.
			m_FindSetupWindow.Close();
		}


		/// <summary>
		/// PreviewKeyDown Event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.F2: //신규
					// Only unmodified keys act here, so Shift, Ctrl and Alt combinations pass
					// through. Handled stops the key from reaching other handlers.
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(btnAdd);
						e.Handled = true;
					}
					break;

				case Key.F3: //수정
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(btnEdit);
						e.Handled = true;
					}
					break;

				case Key.F4: //삭제
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(btnDel);
						e.Handled = true;
					}
					break;

				case Key.F5: //조회
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(btnQuery);
						e.Handled = true;
					}
					break;

				case Key.F7: //출력
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(btnPrint);
						e.Handled = true;
					}
					break;

				case Key.F8: //엑셀전환
					if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
					{
						ControlsUtil.PerformClick(btnExcel);
						e.Handled = true;
					}
					break;
			}
		}


		/// <summary>
		/// 신규등록 입력창 열기
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnAdd_Click(object sender, RoutedEventArgs e)
		{
			EmployeesSaveWindow saveWnd = new EmployeesSaveWindow(SaveMode.ADDNEW);
			saveWnd.Owner = this.Owner;
			saveWnd.IsShowContinue = true;
			// With IsShowContinue, the add window can save several records. Each one reaches
			// SaveWindowHandler through this delegate.
			saveWnd.CallerHandler = new SaveWindowDelegate(SaveWindowHandler);
			bool? dialogResult = saveWnd.ShowDialog();

			if (dialogResult == true)
			{
				//시트에 데이터 저장
				string key = saveWnd.Code;
				RefreshSheetRow(key, SaveMode.ADDNEW);
			}
		}


		/// <summary>
		/// 수정 입력창 열기
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnEdit_Click(object sender, RoutedEventArgs e)
		{
			string key = GetRowKey(this.dataGrid1.View.FocusedRowHandle);
			if (key == null)
			{
				MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
				return;
			}

			EmployeesSaveWindow saveWnd = new EmployeesSaveWindow(SaveMode.EDIT);
			saveWnd.Owner = this.Owner;
			saveWnd.Code = key;
			// The edit form starts on the field of the grid column the user was on.
			saveWnd.FirstFocusFieldName = this.dataGrid1.CurrentColumn.FieldName;
			bool? dialogResult = saveWnd.ShowDialog();

			if (dialogResult == true)
			{
				//시트에 데이터 저장
				RefreshSheetRow(key, SaveMode.EDIT);
			}
		}


		/// <summary>
		/// 삭제
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnDel_Click(object sender, RoutedEventArgs e)
		{
			// checkOnly tests the delete right and shows a message when it is missing.
			if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false, true, true))
			{
				return;
			}

			DataDelete(this.dataGrid1.View.FocusedRowHandle);
		}


		/// <summary>
		/// 현재 조회된 화면 출력
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnPrint_Click(object sender, RoutedEventArgs e)
		{
			// Printing needs a non-zero "(GV)PrintYn" value.
			if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
			{
				MsgBox.ShowInformation(Properties.Resources.Str11068);
				return;
			}

			MjDataGridPrintContent dgpContent = new MjDataGridPrintContent();
			dgpContent.Header.Title = this.Title;
			dgpContent.Header.LeftText = Properties.Resources.Str00404 + " " + GVar.LoginUser.OfficeName;
			dgpContent.IsLandscape = true;

			this.dataGrid1.PrintDialog(dgpContent, false, null, true);
		}


		/// <summary>
		/// 엑셀 전환
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnExcel_Click(object sender, RoutedEventArgs e)
		{			
			GMod.ExportToExcel(dataGrid1, false);			
		}


		/// <summary>
		/// 엑셀에 데이터 가져오기
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnImport_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon child = new EmployeesImportUC();
			((MainWindow)Application.Current.MainWindow).MdiChildShow(child);
		}


		/// <summary>
		/// 부서설정 화면 열기
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnDepart_Click(object sender, RoutedEventArgs e)
		{
			DepartManageWindow wnd = new DepartManageWindow();
			wnd.Owner = this.Owner;
			wnd.ShowDialog();
		}


		/// <summary>
		/// 권한설정 실행
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnAuthoritySet_Click(object sender, RoutedEventArgs e)
		{
			MdiChildCommon child = new AuthoritySetManageUC();
			((MainWindow)Application.Current.MainWindow).MdiChildShow(child);
		}


		/// <summary>
		/// 자료조회
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnQuery_Click(object sender, RoutedEventArgs e)
		{
			DataSelect();
		}


		/// <summary>
		/// Form닫기
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}//end of btnClose_Click


		/// <summary>
		/// 검색문자열에서 키가 눌림
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void txtFind_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				ControlsUtil.PerformClick(btnQuery);
				e.Handled = true;
			}
		}


		/// <summary>
		/// 검색설정 버튼 클릭
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnFindSetup_Click(object sender, RoutedEventArgs e)
		{
			m_FindSetupWindow.ShowDialog(btnFindSetup, System.Windows.HorizontalAlignment.Center);
		}


		/// <summary>
		/// 숨김자료 선택상자의 상태 변경됨
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Selections with nothing removed are ignored, such as the one from SelectedIndex="0"
			// in XAML. This keeps the query from running before the screen is ready; the first
			// query comes from ContentRendered.
			if (e.RemovedItems.Count == 0)
			{
				return;
			}

			ControlsUtil.PerformClick(this.btnQuery);
		}


		/// <summary>
		/// 시트에서 더블클릭
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
		{
			// Only a left double-click opens the edit form.
			if (e.ChangedButton != MouseButton.Left)
			{
				return;
			}

			ControlsUtil.PerformClick(this.btnEdit);
		}


		private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
		{						
			// Enter opens the edit form instead of the grid's own Enter handling.
			if (e.Key == Key.Return)
			{
				ControlsUtil.PerformClick(this.btnEdit);
				e.Handled = true;
			}
		}


		/// <summary>
		/// 사용자 설정 복사처리 팝업 표시
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnSettingCopy_Click(object sender, RoutedEventArgs e)
		{			
			//모든 창닫기 처리를 할 것인지 확인
			if (MsgBox.ShowYesNo("사용자 설정 복사 처리 전에 현재 열려진 모든 창을 닫아야 합니다.\n\n" + Properties.Resources.Str06547) == MessageBoxResult.No)
			{				
				return;
			}

			//모든 창을 닫음
			if (!CloseAllWindows())
			{
				return;
			}

			EmployeesSettingCopyWindow wnd = new EmployeesSettingCopyWindow();
			wnd.Owner = this.Owner;
			wnd.ShowDialog();
		}

		#region 사용자 함수 ----------------------------------------------------------------------------------------

		/// <summary>
		/// 컨트롤 초기화
		/// </summary>
		private bool InitControls()
		{
			if (!LoadedCommon(m_cfgForm))
			{
				return false;
			}

			//컨트롤 권한 처리			
			if(!GVar.LoginUser.IsAdmin && !GVar.LoginUser.IsOfficeAdmin)
			{
				btnAdd.Visibility = Visibility.Collapsed;
				btnDel.Visibility = Visibility.Collapsed;
			}

			//검색설정 초기화
			m_FindSetupWindow.AddN("a.code", Properties.Resources.Str00270, FindSetupWindow.OperatorType.EQUAL, true); // 코드
			m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00753, FindSetupWindow.OperatorType.LIKE, true); // 이름
			m_FindSetupWindow.AddA("a.empl_no", Properties.Resources.Str00757, FindSetupWindow.OperatorType.LIKE); // 사원번호
			m_FindSetupWindow.AddA("a.telno", Properties.Resources.Str00185, FindSetupWindow.OperatorType.LIKE, true); // 전화번호
			m_FindSetupWindow.AddA("a.hpno", Properties.Resources.Str00294, FindSetupWindow.OperatorType.LIKE, true); // 핸드폰번호
			m_FindSetupWindow.AddA("a.addr_m", Properties.Resources.Str00770, FindSetupWindow.OperatorType.LIKE); // 주소1
			m_FindSetupWindow.AddA("a.addr_d", Properties.Resources.Str00762, FindSetupWindow.OperatorType.LIKE); // 상세주소
			m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.LIKE); // 비고

			m_FindSetupWindow.LoadRecentSetting();
			m_FindSetupWindow.Owner = this.Owner;

			searchLimitBox.Setting(m_cfgForm);

			// Only import is hidden here; Excel export stays visible.
			if (GVar.ConfigDB.AddonToolSmart)
			{
				//엑셀전환은 항상 보임, 2015-06-23
				btnImport.Visibility = Visibility.Collapsed; //임포트 버튼 숨김
			}

			InitSpread();

			if (!GVar.LoginUser.IsAdminOrOfficeAdmin)
			{				
				btnSettingCopy.Visibility = Visibility.Collapsed;
				sprSettingCopy.Visibility = Visibility.Collapsed;				
			}


			return true;
		}


		/// <summary>
		/// Spread 초기화
		/// </summary>
		private void InitSpread()
		{
			//스프레드 각종 속성 설정 처리
			dataGrid1.SetMjStyle(m_cfgGrid, this);

			//스프레드 콤보박스 채움 처리
			cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
			// Creator and updater columns share the same item list, so stored codes display as
			// names.
			cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

			if (!GVar.ConfigDB.AddonWeblink)
			{
				// The column is also removed from the column chooser so users cannot show it
				// again.
				this.dataGrid1.Columns.GetColumnByFieldName("weblinknotiyn").Visible = false;
				this.dataGrid1.Columns.GetColumnByFieldName("weblinknotiyn").ShowInColumnChooser = false;
			}

		}


		/// <summary>
		/// 자료 액셀에 표시
		/// </summary>
		private void DataSelect()
		{
			string sql = GetSelectSql();

			if (GVar.LoginUser.UserCode == 1)
			{
				// This filter only removes code 0, the same root row excluded from the total
				// count.
				sql = sql + " WHERE a.code > 0 "; //슈퍼유저 - 자신은 안보임			
			}
			else if (GVar.LoginUser.IsAdmin == true)
			{
				sql = sql + " WHERE a.code > 1 "; //최고관리자 - 자신과 슈퍼유저는 안보임
			}
			else
			{
				//슈퍼유저와 최고관리자는 안보이고 자신 사업장별로 조회				
				sql = sql + string.Format(" WHERE a.code > 0 AND a.auth_group_code <> 1 AND a.ocode = {0} ", GVar.LoginUser.OfficeCode);
			}

			// The search clause is added only with both text and at least one selected field. The
			// parentheses keep its ORs from binding with the AND before it.
			if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
			{
				//조회창에서 입력한 텍스트가 있고 선택된 항목이 있음				
				sql = sql + " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text) + ")";
			}

			// Index 0 means all rows and adds no filter. Otherwise the index minus one becomes the
			// flag: index 1 gives "a.hidden = False" and index 2 gives "a.hidden = True".
			if (cmbHideData.SelectedIndex > 0)
			{
				//숨김 자료 선택함
				sql += string.Format(" AND a.hidden = {0}", Convert.ToBoolean(cmbHideData.SelectedIndex - 1));
			}

			// ORDER BY is appended before MakeSqlLimit so the limit applies to the ordered result.
			sql += " ORDER BY a.code ";

			if (searchLimitBox.IsChecked)
			{
				sql = GVar.Db.MakeSqlLimit(sql, searchLimitBox.GetIntValue());
			}

			//기존 테이블이 있을 때는 먼저 dispose() 처리
			if (m_dtTable != null)
			{
				// The previous table is disposed before being replaced on each query.
				m_dtTable.Dispose();
			}
			//자료 테이블 복사
			m_dtTable = GVar.Db.GetDataTable(sql);

			// A primary key on code lets rows be found by key when a single row is overwritten or
			// deleted later.
			GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code" });

			//조회한 SSN의 복호화처리
			for (int i = 0; i < m_dtTable.Rows.Count; i++)
			{
				// SSNs are decrypted in place after loading, so the grid, print and Excel export
				// all show the decrypted value. RefreshSheetRow does the same for single rows to
				// keep them consistent.
				m_dtTable.Rows[i]["ssn"]= Crypto.DecryptAES128(m_dtTable.Rows[i]["ssn"].ToString(), GVar.CRYPT_KEY);
			}

			this.dataGrid1.ItemsSource = m_dtTable;

			//자료 갯수 갱신
			RefreshDataCount();

			//자료 없음 표시
			if (m_dtTable.Rows.Count == 0 && txtFind.Text != string.Empty)
			{
				FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
			}

			//첫 자료 선택			
			if (m_dtTable.Rows.Count > 0) // row > 0
			{
				this.dataGrid1.View.Focus();
			}

		}//end of DataSelect


		/// <summary>
		/// 테이블 조인 SQL문 작성함
		/// </summary>
		/// <returns></returns>
		private string GetSelectSql()
		{
			string sql = string.Empty;
			// INNER JOINs drop any employee whose ocode, scode, auth_group_code or deptcode has no
			// matching row. Such an employee appears neither in the list nor in RefreshSheetRow.
			sql = sql + "SELECT a.*, "
								+ " b.comp_name AS oname, "
								+ " c.name AS sname, "
								+ " d.name AS auth_user_group_name, "
								+ " e.name AS dname "
						+ " FROM "
						+ "	 employees AS a"
						+ " INNER JOIN offices b ON b.code = a.ocode "
						+ " INNER JOIN storehouses c ON c.code = a.scode "
						+ " INNER JOIN authority_user_group d ON d.code = a.auth_group_code "
						+ " INNER JOIN depart e ON  e.code = a.deptcode  ";

			return sql;
		}//end of GetSelectSql


		/// <summary>
		/// 한 개 자료를 읽어서 시트에 표시
		/// </summary>
		/// <param name="_code"></param>
		/// <param name="_savemode"></param>
		private void RefreshSheetRow(string _code, SaveMode _savemode)
		{
			// The same join SQL as the list is used so the fetched row has the columns m_dtTable
			// expects for ImportRow and the overwrite.
			string sql = string.Format("{0} WHERE a.code = {1}", GetSelectSql(), _code);
			//자료테이블에 자료행 읽음
			DataRow newRow = GVar.Db.GetDataRow(sql);

			// A null row, such as a code outside the joins, leaves the grid and counts unchanged.
			if (newRow == null)
			{
				return;
			}

			//ssn 복호화
			newRow["ssn"] = Crypto.DecryptAES128(newRow["ssn"].ToString(), GVar.CRYPT_KEY);

			switch (_savemode)
			{
				case SaveMode.ADDNEW: //신규자료 추가
					m_dtTable.ImportRow(newRow);
					//행 강조
					this.dataGrid1.SelectedItem = this.dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);					
					m_countAll++;
					RefreshDataCount();					
					break;

				case SaveMode.EDIT:	//자료 갱신					
					GVar.Db.DataRowOverwrite(newRow, m_dtTable);					
					break;
			}
		}//end of RefreshSheetRow


		/// <summary>
		/// 조회된 및 전체 자료 갯수를 표시함
		/// </summary>
		private void RefreshDataCount()
		{			
			// Counts use a thousands separator, so 1234 shows as "1,234".
			this.txtDataCntAll.Text = m_countAll.ToString("#,##0");
			this.txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");
		}


		/// <summary>
		/// 자료 삭제
		/// </summary>
		/// <param name="_rowHandle">시트의 행번호</param>
		/// <returns></returns>
		private bool DataDelete(int _rowHandle)
		{			
			string key = GetRowKey(_rowHandle);
			if (key == null)
			{
				MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
				return false;
			}

			int rowIndex = this.dataGrid1.View.FocusedRowHandle;

			// The group code is compared as a string below, "1" for top admin and "2" for office
			// admin.
			String auth_group = ((dataGrid1.GetCellValue(rowIndex, "auth_group_code")).ToString());

			//해당 계정의 삭제를 방지함
			if (GVar.LoginUser.UserCode.ToString().Equals(key) == true)
			{
				MessageBox.Show(Properties.Resources.Str04527, GMod.GetApplicationProductName());
				return false;
			}

			//슈퍼유저 계정 삭제 방지함
			if (key.Equals("1"))
			{
				MessageBox.Show(Properties.Resources.Str04526, GMod.GetApplicationProductName());
				return false;
			}

			//최고관리자만 최고관리자 계정 삭제 가능
			if (GVar.LoginUser.UserCode != 1 && GVar.LoginUser.IsAdmin == true && auth_group.Equals("1"))
			{
				MessageBox.Show(Properties.Resources.Str04499, GMod.GetApplicationProductName());
				return false;
			}

			//관리자는 관리자 계정 삭제 불가함
			if (GVar.LoginUser.UserCode != 1 && GVar.LoginUser.IsOfficeAdmin == true && auth_group.Equals("2"))
			{
				MessageBox.Show(Properties.Resources.Str04533, GMod.GetApplicationProductName());
				return false;
			}

			//삭제 처리할 것인지 확인
			if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str04497) == MessageBoxResult.No)
			{
				//삭제를 선택 안함
				return false;
			}

			double selCount = Double.Parse(this.dataGrid1.SelectedItems.Count.ToString());

			ProgressDialog prgDlg = new ProgressDialog();
			prgDlg.Show(this.Owner, Properties.Resources.Str04500, dataGrid1.SelectedItems.Count);

			//삭제 처리
			if (m_dbObject.DeleteRow(key) == false)
			{
				//삭제 처리 실패함
				prgDlg.Close();
				return false;
			}

			prgDlg.Increase();
			System.Threading.Thread.Sleep(1000);
			prgDlg.Close();

			FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this.Owner);

			//자료테이블에서 자료 삭제
			GVar.Db.DataRowDelete(m_dtTable, key);
			this.dataGrid1.View.Focus();
			m_countAll--;
			RefreshDataCount();

			return true;
		}//end of DataDelete


		/// <summary>
		/// 해당 행의 Key 열의 값을 반환
		/// </summary>
		/// <param name="_rowHandle"></param>
		/// <returns></returns>
		private string GetRowKey(int _rowHandle)
		{
			// Negative handles mean no data row is focused. Callers treat null as "nothing
			// selected".
			if (_rowHandle < 0)
			{
				return null;
			}

			// Rows are DataRowView because ItemsSource is the DataTable.
			return (dataGrid1.GetRow(_rowHandle) as DataRowView).Row[m_dbObject.KeyField].ToString();
		}


		/// <summary>
		/// 입력창에서 키값을 받음
		/// </summary>
		/// <param name="_code"></param>
		/// <param name="_saveMode"></param>
		private void SaveWindowHandler(string _code, SaveMode _saveMode)
		{
			// This always adds a new row, since only the add window is given this handler. It
			// fires for each record saved while that window stays open.
			RefreshSheetRow(_code, SaveMode.ADDNEW);
		}


		/// <summary>
		/// 모든 창 닫기
		/// </summary>
		/// <returns></returns>
		private bool CloseAllWindows()
		{
			// This stops at the first panel whose close is cancelled. Panels closed before it stay
			// closed, and the settings copy is not opened.
			foreach (BaseLayoutItem item in d_DockManager.GetItems())
			{
				DocumentPanel docPanel = item as DocumentPanel;

				if (docPanel != null)
				{
					//창을 닫음, 경우에 따라 창을 닫지 않고 취소할 수 있음
					if (!d_DockManager.DockController.Close(docPanel))
					{
						//창닫기를 취소함
						return false;
					}
				}//end of if (docPanel != null)

			}//end of foreach item

			return true;
		}


		#endregion

	}//end of class
}//end of namespace
