using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using System.Data;
using System.Linq;
using System.Text;

using MjLib;
using DevExpress.Xpf.Grid;
using J3Main.UserControls;
using J3Main.BaseClasses;
using J3Main.Modules;
using MjWpfControls;
using J3Main.DbObject;
using MjWpfForms;

namespace J3Main {
	public partial class AcntFindWindow : Window, IFindWindow {
		// ------------------------------------------------------------
		#region (변수 선언)
		/// <summary>
		///	파라미터의 타입을 선언
		/// </summary>
		public class Params : FindWindowParamsBase {
			public bool IsShowHiddenData { get; set; }
			public sbyte[] AccountKinds { get; set; }
			public Params(string _findText = "") : base(_findText, "") {}
		}
		private AcntFindWindow.Params m_parms;
		private FindWindowHelper m_helper;
		private FindSetupWindow m_FindSetupWindow;
		private AccountsTable m_dbObject;

		private IConfigManager m_cfgForm = null;		// 폼에 대한 설정 데이타
		private IConfigManager m_cfgGrid = null;		// 그리드에 대한 설정 데이타
		#endregion


		// ------------------------------------------------------------
		#region AcntFindWindow(생성자)
		public AcntFindWindow(object _parms) {
			InitializeComponent();
			// Any argument that is not a Params, including null, falls back to defaults: an empty
			// search text, no kind filter and hidden accounts excluded.
			if (_parms == null || !(_parms is AcntFindWindow.Params)) {
				m_parms = new AcntFindWindow.Params("");
			} else {
				m_parms = (AcntFindWindow.Params)_parms;
			}//end if
			//
			// initialize 
			string strFormID = this.GetType().Name;
			m_dbObject = new AccountsTable(GVar.Db);
			// The form ID is the class name, so every instance of this window shares one saved
			// configuration. The find setup settings are stored under that ID with a "_FindSetup"
			// suffix.
			m_cfgForm = GMod.GetUserConfig(strFormID, 1);										// 폼의 설정 데이타의 ID, 관리자 한명 설정 고정
			m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
			m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
			// "a" is the table alias used in GetSqlSelect and in the search conditions ("a.code",
			// "a.name"). It must stay in step with them.
			m_helper = new FindWindowHelper(this, dataGrid1, Properties.Resources.Str00800, m_dbObject, m_FindSetupWindow, m_cfgForm, "a");
		}//end constructor
		#endregion

		#region Window_Loaded
		private void Window_Loaded(object sender, RoutedEventArgs e) {
			// If the common load step fails, the window closes before its grid or search
			// conditions are set up.
			if (GMod.WindowLoadedCommon(this, m_cfgForm) == false) {			// 공통으로 사용하는 폼(form)에 대한 초기화 설정
				this.Close();
				return;
			}//end if
			searchLimitBox.Setting(m_cfgForm);
			InitSpread();
			// 찾기 조건 설정화면 생성 및 기본 찾기 조건 추가
			m_FindSetupWindow.AddA("a.code", Properties.Resources.Str00742, FindSetupWindow.OperatorType.EQUAL, true);
			m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00712);
			m_FindSetupWindow.LoadRecentSetting();
			m_FindSetupWindow.Owner = this;
			txtFind.Text = m_parms.FindText;
		}//end method
		#endregion

		#region InitSpread()
		private void InitSpread() {
			// Grid 공통사항 초기화
			dataGrid1.SetMjStyle(m_cfgGrid, this);
			// 그리드 콤보박스아이템소스 초기화
			cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
			cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
			// The remarks column is shown only for the Korean UI language.
			if (Properties.Settings.Default.Language != "ko-KR") {
				dataGrid1.SetColumnHidden("remarks", true);
			}//endif
			// 다중 선택을 쓰는 경우, 초기화해준다.
			if (m_parms.IsAllowMultiSelect) {
				m_helper.InitMultiSelectGrid();
			}//endif
		}//end method
		#endregion

		#region Window_ContentRendered()
		/// <summary>
		/// Form이 보여진후 호출된다.  자료 조회 및 자동으로 자료를 Select 하기 위한 루틴.
		/// </summary>
		private void Window_ContentRendered(object sender, System.EventArgs e) {
			// The first query runs only after the window has been drawn, so the grid already has
			// its layout and filter controls when the helper decides how the dialog goes on.
			RefreshSheet(true);
			FindWindowHelper.FindResult findResult = m_helper.FormShownCommon(m_parms);
			switch (findResult) {
				case FindWindowHelper.FindResult.CLOSE:
					this.Close();
					break;
				case FindWindowHelper.FindResult.SELECTED:
					this.DataSelect();
					break;
				// In this case the window always closes after the add attempt, whether or not a
				// row was selected. DataAdd here always returns true.
				case FindWindowHelper.FindResult.SHOW_ADDNEW:
					// 검색한 자료가 없고, 자동 자료선택 속성이 true 이면 자료추가 창을 Open 한다.
					if (this.DataAdd()) this.DataSelect();
					this.Close();
					break;
				case FindWindowHelper.FindResult.SHOW_DIALOG:
					break;
				default:
					break;
			}//end switch
		}//end method
		#endregion
		
		#region Window_Closing_1()
		/// <summary>
		/// 창닫기 - 1
		/// </summary>
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			// The setup window is closed explicitly. It is created in the constructor and owned by
			// this window, and it is never otherwise closed.
			m_FindSetupWindow.Close();													// 찾기조건설정창을 닫아준다.
			GMod.WindowClosingCommon(this, m_cfgForm);									// 공통으로 사용하는 폼(form)의 사용완료 마무리
			// The layout is saved on every close, including the early close from Window_Loaded.
			dataGrid1.MjSaveLayout();													// 그리드의 마지막 칼럼크기 및 순서정보를 저장한다.
		}//end method
		#endregion

		#region Window_PreviewKeyDown()
		private void Window_PreviewKeyDown(object sender, KeyEventArgs e){
			switch (e.Key){
				case Key.Escape:
					// Escape and F5 work only without modifier keys. Combinations pass through to
					// other handlers.
					if (e.KeyboardDevice.Modifiers != ModifierKeys.None) { break; }
					ControlsUtil.PerformClick(btnClose);												// '닫기' 버튼 클릭 이벤트 발생
					e.Handled = true;
					break;
				case Key.F5:
					if (e.KeyboardDevice.Modifiers != ModifierKeys.None) { break; }
					ControlsUtil.PerformClick(btnQuery);												// 새로고침 버튼 클릭 이벤트 발생
					e.Handled = true;
					break;
			}//end switch
		}//end method
		#endregion
		// ------------------------------------------------------------
		#region [버튼 클릭 이벤트 처리부분] btnQuery_Click()... 계정검색창을 닫는 이벤트 처리
		private void btnQuery_Click(object sender, RoutedEventArgs e) {
			RefreshSheet();
		}//end method
		private void btnSelect_Click(object sender, RoutedEventArgs e) {
			DataSelect();
		}//end method
		private void btnAdd_Click(object sender, RoutedEventArgs e) {
			DataAdd();
		}//end method
		private void btnEdit_Click(object sender, RoutedEventArgs e) {
			DataEdit(dataGrid1.View.FocusedRowHandle);
		}//end method
		private void btnClose_Click(object sender, RoutedEventArgs e) {
			Close();
		}//end method
		private void btnFindSetup_Click(object sender, RoutedEventArgs e) {
			m_FindSetupWindow.ShowDialog(btnFindSetup, HorizontalAlignment.Center);
		}//end method
		#endregion

		// ------------------------------------------------------------
		#region 그리드 관련 이벤트 처리부분
		#region dataview_RowDoubleClick()
		private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e) {
			// Only left double-clicks select a row.
			if (e.ChangedButton != MouseButton.Left) return;
			ControlsUtil.PerformClick(btnSelect);
		}//end method
		#endregion
		
		#region grid_KeyDown()
		/// <summary>
		/// 그리드에서 엔터키를 눌러도 선택이벤트가 처리될 수 있도록 키다운을 잡는다.
		/// </summary>
		private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e) {
			// Return is marked handled first, so the grid does not also move to the next row
			// before selection runs.
			if (e.Key == Key.Return) {
				e.Handled = true;
				ControlsUtil.PerformClick(btnSelect);
			}//endif
		}//end method
		#endregion


		#endregion

		#region [검색란 이벤트] txtFind_KeyUp()
		/// <summary>
		/// 엔터키를 쳤을시 선택을 위해서 Refresh
		/// </summary>
		private void txtFind_KeyDown(object sender, KeyEventArgs e) {
			if (e.Key == Key.Return) {
				ControlsUtil.PerformClick(btnQuery);
				e.Handled = true;
			}//endif
		}//end method
		#endregion

		// ------------------------------------------------------------
		#region [Sql 문장] 및 [자료 갱신]
		#region 		SQL 문장 생성부분
		private string GetSqlSelect() {
			StringBuilder sb = new StringBuilder();
			// Column aliases must match the grid FieldNames (kind_name, cate_name, code, name and
			// so on), or those columns stay empty.
			sb.AppendFormat("SELECT a.code, {0}.name, ", AccountsTable.TransTblAlias("a"));
			sb.AppendFormat("a.cate_code, a.balance_side, a.remarks, ");
			sb.AppendFormat("a.is_extra, a.sum_code, a.rel_code, a.hidden, a.data_created, a.data_creator, a.data_updated, a.data_updater");
			sb.AppendFormat(", c.name AS kind_name, {0}.name AS cate_name", AccountsTable.TransTblAlias("b"));
			sb.Append(" FROM accounts AS a");
			sb.Append(AccountsTable.TransTblJoin("accounts", "a"));
			sb.Append(" INNER JOIN account_category b ON b.code = a.cate_code" + AccountsTable.TransTblJoin("account_category", "b"));
			// Category kinds are looked up in the code dictionary under category 18. The inner
			// joins drop any account whose category or kind has no matching row.
			sb.Append(" INNER JOIN " + GMod.GetTransTable("code_dictionary") + " AS c ON (b.kind_code = c.code AND c.cate_code = 18" + GMod.GetTransWhr("c")+ ")");
			return sb.ToString();
		}//end method		
		#endregion		

		#region RefreshSheet()...자료의 갱신
		private void RefreshSheet(bool _isFirstQuery = false) {
			string whr = string.Empty;
			// Account code 40000 is always excluded from the list, whatever the kind or hidden
			// filters say.
			whr += " AND a.code NOT IN ('40000')";
			// ----찾기옵션-----
			if (m_parms.AccountKinds != null) {
				// A single kind becomes an equality test and several become an IN list. An empty
				// array matches no rows, since "IN ()" has no values, while null applies no kind
				// filter at all.
				if (m_parms.AccountKinds.Length == 1) {
					whr += string.Format(" AND b.kind_code = {0}", m_parms.AccountKinds[0]);
				} else {
					whr += string.Format(" AND b.kind_code IN ({0})", string.Join(",", m_parms.AccountKinds));
				}//end if
			}//end if
			// Hidden accounts are filtered out unless the caller asks for them, so a default
			// Params shows only visible accounts.
			if (!m_parms.IsShowHiddenData) {
				whr += " AND a.hidden = 0";
			}//end if
			m_helper.RefreshSheetCommon(GetSqlSelect(), whr, txtFind.Text, searchLimitBox, _isFirstQuery);
		}//end method		
		#endregion

		#region DataSelect()
		/// <summary>
		/// 부모폼에게 선택한 값을 넘겨주고 부모폼에서 값을 처리할 수 있도록 리턴값에 OK를 설정한다.
		/// </summary>
		private bool DataSelect() {
			return m_helper.DataSelectCommon();
		}//end method
		#endregion
		
		#region DataAdd()
		private bool DataAdd() {
			return true;
		}//end method
		#endregion

		#region DataEdit()
		private bool DataEdit(int _rowHandle) {
			return true;
		}//end method
		#endregion

		#endregion

		// ------------------------------------------------------------
		public System.Data.DataRow GetResultRow() {
			return m_helper.GetResultRowCommon();
		}
		/// <summary>
		/// This table holds the rows picked when multi-select is enabled.
		/// </summary>
		public System.Data.DataTable GetResultTable() {
			return m_helper.SelectedDataTable;
		}
		public string GetResultCallType() {
			return m_helper.CallType;
		}

	}//end class
}//end namespace
