/*
 * Shows a dialog that adds or edits one row of the accounts table, with the mode fixed by the
 * SaveMode given at construction. On load it picks an account category from the parent account's
 * cate_code and reads that category's level, names and code range into m_rowParent. It then loads
 * the account row into m_dtTable (an empty result in add mode, which AddNewRow fills with
 * defaults) and copies the row into the controls. Saving copies the controls back with AssignData,
 * checks them with IsValid, inserts or updates, and passes the code and mode to CallerHandler. In
 * add mode with continue-save checked, the window stays open with a fresh row.
 */
namespace J3Main {
	using System;
	using System.Linq;
	using System.Text;
	using System.Data;
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using MjLib;
	using MjWpfControls;
	using J3Main.DbObject;
	using J3Main.Modules;
	
	public partial class AcntUserAccountSaveWindow : Window {

		/// <summary>
		/// Required length of an account code, checked by IsValidCode; a valid code also ends in
		/// "00".
		/// </summary>
		private	const int CODE_LENGTH = 5;
 
		public string			Code				{ get; set; }
		public string 			ParentCode 			{ private get; set; }
		public bool				IsShowContinue		{ private get; set; }
		public SaveWindowDelegate	CallerHandler	{ private get; set; }
		public string			FirstFocusFieldName	{ private get; set; }

		private AccountsTable	m_dbObject;
		/// <summary>
		/// Holds the single account row the window edits, always read at index 0.
		/// </summary>
		private DataTable		m_dtTable;
		private IConfigManager 	m_cfgForm;
		/// <summary>
		/// Despite its name, holds the account_category row chosen in cmbCate2Name, loaded by
		/// GetAccountInform; AddNewRow and IsValidCode read its code, balance_side and range.
		/// </summary>
		private DataRow			m_rowParent;
		private	SaveMode		m_saveMode;

		public AcntUserAccountSaveWindow(SaveMode _saveMode){
			InitializeComponent();
			m_saveMode = _saveMode; 

			m_dbObject = new AccountsTable(GVar.Db);
			// Settings are keyed by this class name; they supply the continue-save state and are
			// passed to the common load and close helpers.
			m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
			this.Code = "";
		}

		private void	Window_Loaded(object sender, RoutedEventArgs e) {
			// 기본로드
			if (!GMod.WindowLoadedCommon(this, m_cfgForm)) {
				this.Close();
				return;
			}	

			// 폼창의 디자인에 특정한 폼의 초기화. 필요할 때만 사용
			// 컨트롤의 초기화. 폼창 디자이너에서, 컨트롤의 Visible 속성은 어찌됐든 보이게 해야 다룰 수 있으므로 여기서 수정한다.
			// 컨트롤의 초기화는 "필요한 경우에만" 한다.
			this.txtCode.MaxLength = 5;
			this.txtAcntName.MaxLength = 50;
			this.txtRemarks.MaxLength = 100;
	
			LoadParentAcnt();

			// Gives the parent account's category code, or 111 when the parent is not found, as
			// the category to select in the combo box.
			int selectCategory1 = SearchBaseCategory(this.ParentCode);

			// 계정명1에 들어갈 계정테이블의  cate_code에 해당하는 계정코드 값을 구하기 위해
			// 첫째자리의 코드는 디자이너에서 입력한 값이 됨
			// 초기 셋팅값 0 => 디자이너 상의 계정명1에 들어갈 값을 셋팅해주기위한 작업
			string sql = GetCategorySql();
			FillComboBoxUtil.Fill(cmbCate2Name, AccountsTable.GetFillComboBoxData(sql), FillComboBoxUtil.TopItemType.NONE, selectCategory1);
			// Loads m_rowParent for the selected category, so it has to run before AddNewRow,
			// which copies that row's code and balance_side.
			GetAccountInform(GMod.ConvertToInt(cmbCate2Name.SelectedValue.ToString())); 
		

			// 데이터 테이블 생성
			if (!this.LoadDataTable(Code)) { Close(); return; }

			switch (m_saveMode) {
			case SaveMode.ADDNEW:
				this.Title					+= Properties.Resources.Str04012;
				cmbCate2Name.IsEnabled		= true;
				this.txtCode.IsEnabled		= true;
				this.AddNewRow();
				break;
			case SaveMode.EDIT:
				this.Title					+= Properties.Resources.Str04013;
				// Derives the parent from the first three digits of the edited code, e.g. "10230"
				// gives "10200".
				ParentCode					= Code.Substring(0, 3) + "00";
				cmbCate2Name.IsEnabled		= false;
				this.txtCode.IsEnabled		= false;
				break;
			}
			if(m_saveMode == SaveMode.ADDNEW && IsShowContinue){
				chkContinueSave.Visibility	= System.Windows.Visibility.Visible;
			
				// The stored text is compared with "False"; any other stored value, including
				// "True", checks the box.
				if (m_cfgForm.GetValue("chkContinueSave", false.ToString()) == false.ToString()) {	// 계속등록상태를 읽어온다.
					chkContinueSave.IsChecked	= false;
				} else {
					chkContinueSave.IsChecked	= true;
				}
			}else{
				chkContinueSave.Visibility	= System.Windows.Visibility.Hidden;
			}


			if (!this.RefreshData()) { Close(); return; }

			bool	setFocusedByUser = false;
			// A caller-named field takes focus first; txtCode is the fallback when the name
			// matches no focusable control.
			if (!string.IsNullOrWhiteSpace(FirstFocusFieldName)) {
				Control control = ControlsUtil.GetControlByFieldName(FirstFocusFieldName, this);
				if (control != null && control.Focusable) {
					control.Focus();
					setFocusedByUser = true;
				}
			}
			if (!setFocusedByUser) {
				this.txtCode.Focus();
			}
		}

		private void	AddNewRow() {
			DataRow		newRow = m_dbObject.GetNewRow(m_dtTable);

			// New accounts start with an empty code and take their category and balance side from
			// the selected category row.
			TableBase.ChangedAssign(newRow, "code",									string.Empty);
			TableBase.ChangedAssign(newRow, "cate_code",							m_rowParent["code"]);
			TableBase.ChangedAssign(newRow, "balance_side",									m_rowParent["balance_side"]);
			TableBase.ChangedAssign(newRow, "is_extra", 1);

			// Marks the defaults as unchanged, so Window_Closing sees Modified only after real
			// user edits.
			m_dtTable.Rows[0].AcceptChanges();

		}

		private void	Window_ContentRendered(object sender, EventArgs e) {
			// 테이블에 대한 쓰기 권한이 없으면 창 닫기
			if (!GVar.Auth.CheckAuth("AcntManageUC", AuthorityType.INPUT, false, true, true)) {
				this.Close();
				return;
			}
		}

		private void	Window_Closing(object sender, CancelEventArgs e) {
			// 창 저장 여부 체크
			if (DialogResult != true && m_dtTable != null && m_dtTable.Rows.Count > 0) { // 저장 상태가 아님
				if (AssignData()) {
					if (m_dtTable.Rows[0].RowState == DataRowState.Modified) {
						if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011) == MessageBoxResult.No) {
							e.Cancel	= true;
							return;
						}
					}
				}
			}

			// 최종
			GMod.WindowClosingCommon(this, m_cfgForm);
		}

		private void    Window_PreviewKeyDown(object sender, KeyEventArgs e) {
			// Plain F2 acts as the save button; PreviewKeyDown catches it before the focused child
			// control sees the key.
			if ((e.Key == Key.F2) && (e.KeyboardDevice.Modifiers == ModifierKeys.None)) {	// 일반 단축키 처리
				ControlsUtil.PerformClick(this.btnSave);
				e.Handled	= true;
				return;
			}
		}

		private bool	LoadDataTable(string _code) {
			StringBuilder	bld		= new StringBuilder();
			bld.AppendFormat("SELECT a.code, {0}.name, a.cate_code, a.balance_side, a.remarks, a.is_extra, a.sum_code, a.rel_code, a.hidden, a.data_created, a.data_creator, a.data_updated, a.data_updater", AccountsTable.TransTblAlias("a")						);
			bld.Append(			", b.name AS data_updater_name, c.name AS data_creator_name"		);
			bld.Append(" FROM accounts a"																												);
			bld.Append(							AccountsTable.TransTblJoin("accounts", "a")													);
			bld.Append(" INNER JOIN employees b on a.data_updater=b.code");
			bld.Append(" INNER JOIN employees c on a.data_creator=c.code");
			// Single quotes are doubled in the code before it goes into the SQL literal. In add
			// mode Code is "", so the query returns no rows but gives the column layout for the
			// new row.
			bld.AppendFormat(   " WHERE a.code='{0}'", (_code ?? string.Empty).Replace("'", "''"));

			// 데이터 테이블 생성
			m_dtTable		= GVar.Db.GetDataTable(bld.ToString());
			if (m_dtTable == null) { return false; }
			// Edit mode needs an existing row. Because of the inner joins on employees, a row
			// whose creator or updater is missing from employees is not returned either.
			if (m_saveMode == SaveMode.EDIT && m_dtTable.Rows.Count == 0) { return false; }

			return true;
		}

		private bool LoadParentAcnt() {
			//내가 추가하려는 계정의 상위계정 정보를 가지고 오는 부분
			if (this.ParentCode == string.Empty) {return false;} 
			// Reduces the parent code to its "00" form, e.g. "10123" becomes "10100". A non-empty
			// code shorter than five characters would throw here.
			if(this.ParentCode.Substring(3, 2) != "00"){
				this.ParentCode	 = this.ParentCode.Substring (0, 3) + "00";
			}

			StringBuilder	bld		= new StringBuilder();
			bld.AppendFormat("SELECT a.code, {0}.name, a.cate_code, a.balance_side, a.remarks, a.is_extra, a.sum_code, a.rel_code, a.hidden, a.data_created, a.data_creator, a.data_updated, a.data_updater", AccountsTable.TransTblAlias("a")						);
			bld.Append(" FROM accounts a"																												);
			bld.Append(							AccountsTable.TransTblJoin("accounts", "a")													);
			bld.AppendFormat(   " WHERE a.code='{0}'", this.ParentCode.Replace("'", "''"));
			if (m_rowParent == null) { return false; }
			return true;
		}

		private	bool	RefreshData() {
			DataRow	dr						= m_dtTable.Rows[0];

			this.txtCode.Text				= dr["code"].ToString	();
			this.txtAcntName.Text			= dr["name"].ToString	();
			this.txtRemarks.Text			= dr["remarks"].ToString();
			this.chkHidden.IsChecked		= (bool)dr["hidden"];
			// balance_side is used directly as the combo index, so the combo items must be in
			// balance_side order.
			this.cmbSideKindName.SelectedIndex		= GMod.ConvertToInt(dr["balance_side"].ToString());
			// Creation and update details are shown only for an existing row.
			if (m_saveMode != SaveMode.ADDNEW) {
				txtDataCreated.Text			= string.Format("{0:yyyy-MM-dd HH:mm:ss}",		dr["data_created"]		);
				txtDataCreatorName.Text		= dr["data_creator_name"].ToString();
				txtDataCreator.Text			= string.Format(" ({0})",					dr["data_creator"]		);
				txtDataUpdated.Text			= string.Format("{0:yyyy-MM-dd HH:mm:ss}",		dr["data_updated"]		);
				txtDataUpdaterName.Text		= dr["data_updater_name"].ToString();
				txtDataUpdater.Text			= string.Format(" ({0})",					dr["data_updater"]		);
			}

			return true;
		}

		private bool	AssignData() {
			DataRow	dr								= m_dtTable.Rows[0];

			if (m_saveMode == SaveMode.ADDNEW) {
				// An empty code box stores DBNull; otherwise the text must parse as an integer,
				// e.g. "01200" is stored as 1200.
				if (this.txtCode.Text == string.Empty) {
					TableBase.ChangedAssign(dr, "code",					System.DBNull.Value		);
				} else {
					// IsValid runs only after this assignment, so non-numeric text is refused here.
					int nCode;
					if (!int.TryParse(this.txtCode.Text, out nCode)) {
						MessageBox.Show(Properties.Resources.Str00270);
						this.txtCode.Focus();
						return false;
					}
					TableBase.ChangedAssign(dr, "code",					nCode);
				}
			}
			TableBase.ChangedAssign(dr, "name",				this.txtAcntName.Text);
			TableBase.ChangedAssign(dr, "balance_side",		this.cmbSideKindName.SelectedIndex);
			// sum_code receives the raw text, so leading zeros are kept here but not in code.
			TableBase.ChangedAssign(dr, "sum_code",			this.txtCode.Text);
			TableBase.ChangedAssign(dr, "remarks",				this.txtRemarks.Text);
			TableBase.ChangedAssign(dr, "hidden",				this.chkHidden.IsChecked);
			return true;
		}

		private void btnSave_Click(object sender, RoutedEventArgs e) {
			// 에디트 추출
			if (!this.btnSave.IsFocused) { this.btnSave.Focus(); }
			// The row is filled before IsValid because IsValidInput checks the row, not the
			// controls.
			if (!AssignData()) { return; }

			// 입력값 체크
			if (!IsValid()) {
				return;
			}

			// DB에 데이터 쓰기
			bool	result	= false;
			switch(m_saveMode){
			case SaveMode.ADDNEW:	result = DbInsert();	break;
			case SaveMode.EDIT:		result = DbUpdate();	break;
			}

			if (!result) {
				MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
				return;
			}

			MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);

			// 외부에 알림
			if (CallerHandler != null) { CallerHandler.Invoke(Code, m_saveMode); }



			// After a save in continue mode the window stays open for the next entry; otherwise
			// DialogResult closes it.
			if (chkContinueSave.IsChecked == true) { // 계속 등록
				this.ContinueAddNew();
			} else {
				DialogResult = true;
			}
		}

		private void	ContinueAddNew() {
			// 정보를 새로 읽어온다.
			this.Code = "";
			// Removes the saved row so AddNewRow's new row becomes index 0, keeping the current
			// category.
			m_dtTable.Rows.Clear();	// 테이블 초기화
			this.AddNewRow();
			if (!this.RefreshData()) { Close(); return; }
			this.txtCode.Focus();
		}


		private bool	IsValid() {
			// 계정등록 : 계정코드
			if (m_saveMode == SaveMode.ADDNEW) {
				if (!this.IsValidCode()) {
					// An invalid code is cleared so the user retypes it.
					this.txtCode.Text = string.Empty;
					this.txtCode.Focus();
					return false;
				}
			}

			// 자동체크
			if (!m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0])) {
				// The table object reports the failing field name, which is mapped back to its
				// control for focus.
				if (m_dbObject.LastInvalidErrMessage != string.Empty) { MessageBox.Show(m_dbObject.LastInvalidErrMessage); }

				Control control = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
				if (control != null) {
					if (control.Focusable) { control.Focus(); }
				}
				return false;
			}

			return true;
		}

		private bool	DbInsert() {
			// The login user becomes both creator and updater; the name columns feed the display
			// fields.
			m_dtTable.Rows[0]["data_creator"]		= GVar.LoginUser.UserCode;
			m_dtTable.Rows[0]["data_creator_name"]	= GVar.LoginUser.UserName;
			m_dtTable.Rows[0]["data_updater"]		= GVar.LoginUser.UserCode;
			m_dtTable.Rows[0]["data_updater_name"]	= GVar.LoginUser.UserName;
			if (!m_dbObject.InsertRow(m_dtTable.Rows[0], true)) {
				return false;
			}else{
				// Code is read back from the inserted row and passed to CallerHandler.
				Code	= m_dtTable.Rows[0]["code"].ToString();
				return true;
			}
		}

		private bool	DbUpdate()	{
			m_dtTable.Rows[0]["data_updater"]		= GVar.LoginUser.UserCode;
			m_dtTable.Rows[0]["data_updater_name"]	= GVar.LoginUser.UserName;
			return m_dbObject.UpdateRow(m_dtTable.Rows[0], true);
		}
		
		private string GetCategorySql() {

			string sql	= string.Empty;
		
			// Indents each category name by its level, so the combo box shows the hierarchy in
			// code order.
			sql += " SELECT code, "
				+ " CASE lv WHEN 0 THEN CONCAT(' ',name) WHEN 1 THEN CONCAT('  ', name,' ') WHEN 2 THEN CONCAT('    ', name ,' ') ELSE name END AS name "
				+ " FROM account_category "
				+ " ORDER BY code";
		
			return sql;
		}
		
		private int SearchBaseCategory(string _parentCode){
			
			int code = 0;
			string sql = string.Empty;

			//계정과목 코드 즉, accounts테이블의 cate_code값을 기준으로 계정과목코드의 첫째자리(1,2,3,...)를 설정하기 위한 작업(기초...!)
			sql		= string.Format(" SELECT cate_code FROM accounts WHERE code = '{0}'", (_parentCode ?? string.Empty).Replace("'", "''"));
			DataTable	dt	= GVar.Db.GetDataTable(sql);

				// A missing parent falls back to category 111; a non-numeric cate_code would throw
				// in int.Parse.
				if (dt == null || dt.Rows.Count == 0) { 
					code = 111; 
				} else {
					code	= int.Parse(dt.Rows[0]["cate_code"].ToString());
				}
			return code;
		}

		private void cmbCate2Name_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
			// An empty RemovedItems means the first selection from filling the list, so no check
			// is needed.
			if (e.RemovedItems.Count == 0) { return; }
			if (cmbCate2Name.SelectedIndex < 0 || cmbCate2Name.SelectedValue.ToString() == "-1") { return; }

			// 사용자가 선택한 계정대분류가 최상위 계정이면 변경못하게 하는 작업
			if (!this.SearchAccountCateCode(int.Parse(cmbCate2Name.SelectedValue.ToString()))){
				((MjComboBox)sender).SelectedItem = e.RemovedItems[0];
			};
		}
	

		private bool SearchAccountCateCode(int _code) {
			string sql = string.Empty;
			sql = "SELECT *";
			sql += " FROM account_category ";
			// Any child category under the chosen code means it is a higher-level category, which
			// is refused.
			sql += " WHERE parent_code = " + _code.ToString();
		
			DataTable	dt	= GVar.Db.GetDataTable(sql);
			
			// When refused, the caller restores the previously selected item; otherwise the new
			// category's information is loaded.
			if (dt != null && dt.Rows.Count != 0) {
				MessageBox.Show("상위레벨의 계정은 선택할 수 없습니다.");
				return false;
			}

			this.GetAccountInform(_code);
			return true;
		}
		
		private void GetAccountInform(int _code){
			string sql = string.Empty;
					
			// 선택한 대분류계정(cmbCate2Name)에 해당하는 부모계정의 계정과목정보
			sql	= " SELECT a.code, a.name, a.lv, a.start_range, a.end_range, a.balance_side ";
			sql	+= " , b.code AS p1_code, b.name AS p1_name";
			sql	+= " , c.code AS p0_code, c.name AS p0_name";
			sql	+= " FROM account_category AS a ";
			sql	+= " LEFT JOIN account_category AS b ON a.parent_code = b.code ";
			sql	+= " LEFT JOIN account_category AS c ON b.parent_code = c.code ";
			sql	+= " WHERE a.code = " + _code.ToString();
						
			// Parent and grandparent are joined so the level 1 and level 2 names can be shown.
			m_rowParent		= GVar.Db.GetDataRow(sql);
			if (m_rowParent != null) {
				m_rowParent		= GVar.Db.GetDataRow(sql);

				//계정명 1(계정명 2를 구분하는 계정명 1)에 계정명 1(parent_code에 해당하는 계정명)인 필드값을 주기위해....				
				if(m_rowParent["lv"].ToString() == "1"){

					// A level 1 category has a single ancestor, so the second name row is hidden
					// and only the parent name is shown.
					dpCate1.Visibility						= Visibility.Hidden;
					txtKindName.Text						= m_rowParent["p1_name"].ToString();
				}else{
					dpCate1.Visibility						= Visibility.Visible;
					txtKindName.Text						= m_rowParent["p0_name"].ToString();
					txtCate1Name.Text						= m_rowParent["p1_name"].ToString();
				}
				
				// Shows the allowed code range that IsValidCode enforces, e.g. "10000 ~ 19900".
				lblRange.Content= string.Format("{0} ~ {1}", m_rowParent["start_range"].ToString(), m_rowParent["end_range"].ToString());
			}
		}

		private	bool	IsValidCode() {
			// Checks run in order: length, "00" ending, range, then uniqueness. For range
			// 10000~19900, "123" fails length, "12345" fails the ending, and "12300" goes on to
			// the database check.
			if (this.txtCode.Text.Length != CODE_LENGTH) {
				MsgBox.ShowInformation("계정과목은 5자리수로 입력하여야 합니다.", "");
				return false;
			}

			if (this.txtCode.Text.Substring(3, 2) != "00") {
				MsgBox.ShowInformation("계정과목의 코드는 '00'으로 끝나야 합니다.", "");
				return false;
			}

			// The range test is numeric, so "01200" counts as 1200.
			if ((GMod.ConvertToInt(this.txtCode.Text) < GMod.ConvertToInt(m_rowParent["start_range"].ToString())) || (GMod.ConvertToInt(this.txtCode.Text) > GMod.ConvertToInt(m_rowParent["end_range"].ToString()))) {
				MsgBox.ShowInformation("입력한 코드가 계정의 범위에 맞지 않습니다.", "");
				return false;
			}
				
			string		sql			= string.Format("SELECT COUNT(*) AS cnt FROM accounts WHERE code = '{0}'", this.txtCode.Text.Replace("'", "''"));

			DataRow	codeCnt			= GVar.Db.GetDataRow(sql);

			// Any existing account with the same code text rejects the new code.
			if(GMod.ConvertToInt(codeCnt["cnt"].ToString()) != 0){
				MsgBox.ShowInformation("이미 등록된 코드입니다.", "");
				return false;
			}
			return true;
		}

		private void chkContinueSave_Click(object sender, RoutedEventArgs e) {
			// Saves the checkbox state at once, so Window_Loaded restores it the next time the
			// window opens.
			m_cfgForm.SetValue("chkContinueSave", chkContinueSave.IsChecked.ToString());
		}
	}
}
