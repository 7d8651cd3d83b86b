using MjWpfControls;
using MjWpfForms;
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using J3Main.BaseClasses;
using DevExpress.Xpf.Grid;
using J3Main.Modules;



namespace J3Main {
    public partial class EmployeesFindWindow : Window, IFindWindow {
        #region 클래스 변수
        private Params m_parms = null;                          // 매개변수들

        private FindWindowHelper m_helper;                      // 현장 relate FindWindow와 거의 흡사하므로....
        private FindSetupWindow m_FindSetupWindow;

        private J3Main.DbObject.EmployeesTable m_dbObject = null;
        private IConfigManager m_cfgForm = null;                        // form 에 해당되는 config manager
        private IConfigManager m_cfgGrid = null;                        // grid 에 해당되는 config manager
        #endregion

        public EmployeesFindWindow(Object _parms) {
            this.InitializeComponent();

            // 넘어온 매개변수를 모두 보관
            // 매개변수 해석
            if (_parms != null && _parms is Params) {
                m_parms = (Params)_parms;
            } else {
                m_parms = new Params();
            }

            string windowName = this.GetType().Name;

            //반드시 Helper 생성전에 수행되어 MjDataGrid 가 유지되도록 해야함
            this.m_dbObject = new J3Main.DbObject.EmployeesTable(GVar.Db);

            // 유저 설정파일 초기설정
            m_cfgForm = GMod.GetUserConfig(windowName);                     // form 에 해당되는 config manager
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());                                      // grid 에 해당되는 config manager

            //공용 찾기작업도우미 윈도우
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));

            //공용 찾기윈도우 도우미
            m_helper = new FindWindowHelper(this, this.dataGrid1, Properties.Resources.Str00792, m_dbObject, m_FindSetupWindow, m_cfgForm);
        }

        #region 윈도우 이벤트

        // 윈도우 로드 이벤트
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            bool _result;
            _result = InitControls();

            if (_result == false) {
                Close();
            }
        }

        // 스프레드 초기화 설정
        private void InitSpread() {
            // Grid 스타일 설정
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW | MjDataGrid.MjDataGridStyle.VIEW);


            // Multi-select is off by default, so the grid switches to one-row selection unless the
            // caller turns it on.
            if (!m_parms.IsAllowMultiSelect) {
                m_helper.InitOneSelectGrid();
            }

            if (GVar.ConfigDB.AddonToolSmart) {
                // 추가기능툴 설치시 관리자가 아니라면 등록일자, 수정일자를 표시하지 않음
                if (GVar.LoginUser.IsAdmin == false) {
                    // Only the created and updated date columns are hidden. The creator and
                    // updater columns stay visible.
                    dataGrid1.SetColumnHidden("data_created", true);            // 등록일자,등록자
                    dataGrid1.SetColumnHidden("data_updated", true);            // 수정일자,수정자
                }
            }
        }

        // 컨텐츠 랜더링 끝나 이벤트
        private void Window_ContentRendered(object sender, EventArgs e) {
            // The first query runs with true so the helper can treat it as the first load.
            // FormShownCommon is then evaluated, and its result can close the window, select at
            // once, or open the add form at once.
            this.RefreshSheet(true);            // 찾기창 초기화를 위해서 조회함 ( 조회 -> false )

            switch (m_helper.FormShownCommon(m_parms)) {
                case FindWindowHelper.FindResult.CLOSE:                 // 창 닫기
                    Close();
                    break;

                case FindWindowHelper.FindResult.SELECTED:              // 선택함
                    this.DataSelect();
                    break;

                // The window closes whether or not the add form was allowed or saved, since this
                // mode exists only to open the add form directly.
                case FindWindowHelper.FindResult.SHOW_ADDNEW:           // 등록창 바로 띄움
                    // Users who are not admins get no add form here, which matches the add and
                    // edit buttons being collapsed in InitControls.
                    if (GVar.LoginUser.IsAdminOrOfficeAdmin == true) {
                        if (this.DataAdd() == true) {
                            this.DataSelect();
                        }
                    }
                    Close();
                    break;
            }
        }

        // 윈도우닫힘 이벤트
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            // 찾기 설정창 닫음
            m_FindSetupWindow.Close();

            // 윈도우 닫힘 공통 작업을 수행함
            GMod.WindowClosingCommon(this, m_cfgForm);
            dataGrid1.MjSaveLayout();                                       // Grid 레이아웃 저장
        }

        // 윈도우에서 키보드 눌림
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
            switch(e.Key) {
                case Key.F2:
                    if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(this.btnAdd);
                        e.Handled = true;
                    }
                    break;

                case Key.F3:
                    if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(this.btnEdit);
                        e.Handled = true;
                    }
                    break;

                case Key.F5:
                    if(e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                        ControlsUtil.PerformClick(this.btnQuery);
                        e.Handled = true;
                    }
                    break;
            }
        }
        #endregion

        #region 버튼 클릭 - 조회, 등록, 수정, 선택 버튼 누름, 조회 설정

        // 자료 조회
        private void btnQuery_Click(object sender, RoutedEventArgs e) {
            this.RefreshSheet(false);
        }

        // 자료 선택
        private void btnSelect_Click(object sender, RoutedEventArgs e) {
            this.DataSelect();
        }

        // 자료 추가
        private void btnAdd_Click(object sender, RoutedEventArgs e) {
            DataAdd();
        }

        // 자료 수정
        private void btnEdit_Click(object sender, RoutedEventArgs e) {
            DataEdit(this.dataGrid1.View.FocusedRowHandle);
        }

        // 조회 설정 클릭
        private void btnFindSetup_Click(object sender, RoutedEventArgs e) {
            this.m_FindSetupWindow.ShowDialog(this.btnFindSetup, HorizontalAlignment.Center);
        }
        #endregion

        #region Grid Control Event 처리
        // dev datagrid 의 DoubleClick 이벤트 처리
        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e) {
            if (e.ChangedButton != MouseButton.Left) {
                return;
            }

            // 선택처리함
            ControlsUtil.PerformClick(this.btnSelect);
        }

        // Grid 에서 키보드 눌림 - 엔터키면 선택처리함
        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e) {
            // The grid is read-only, so Enter is taken for selection and never starts an edit.
            if (e.Key == Key.Return) {
                // 선택처리함
                ControlsUtil.PerformClick(this.btnSelect);
                e.Handled = true;
            } 
        }

        // 검색창에서 키보드 눌림 - 엔터키면 Query 실행
        private void txtFind_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return) {
                // 검색 처리함
                ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;
            } 
        }
        #endregion

        #region Helper Center
        // 컨트롤 초기화
        private bool InitControls() {
            // 윈도우 로드 공통 작업을 수행함
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) {
                return false;
            }

            // 찾기 설정창 설정
            this.m_FindSetupWindow.AddN("a.code", Properties.Resources.Str00270, FindSetupWindow.OperatorType.EQUAL, true);
            this.m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00753, FindSetupWindow.OperatorType.LIKE, true);
            this.m_FindSetupWindow.AddA("a.empl_no", Properties.Resources.Str00757, FindSetupWindow.OperatorType.LIKE, false);
            this.m_FindSetupWindow.AddA("a.telno", Properties.Resources.Str00185, FindSetupWindow.OperatorType.LIKE, true);
            this.m_FindSetupWindow.AddA("a.hpno", Properties.Resources.Str00294, FindSetupWindow.OperatorType.LIKE, true);
            this.m_FindSetupWindow.AddA("a.addr_m", Properties.Resources.Str00770, FindSetupWindow.OperatorType.LIKE, false);
            this.m_FindSetupWindow.AddA("a.addr_d", Properties.Resources.Str00762, FindSetupWindow.OperatorType.LIKE, false);
            this.m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.LIKE, false);

            // 최근에 찾은 조회설정창 설정
            m_FindSetupWindow.LoadRecentSetting();

            m_FindSetupWindow.Owner = this;

            // 초기 검색때 검색할 텍스트를 넣어줌
            this.txtFind.Text = this.m_parms.FindText;
            searchLimitBox.Setting(m_cfgForm);

            // Grid 스타일 설정
            this.InitSpread();

            if (GVar.LoginUser.IsAdminOrOfficeAdmin == false) {
                this.btnAdd.Visibility =
                    this.btnEdit.Visibility = Visibility.Collapsed;
            }

            return true;
        }

        // 조회 SQL
        private string GetSqlSelect() {
            string sql = string.Empty;

            // 자료 SQL 생성
            sql = sql + " FROM ";
            sql = sql + " employees a";
            sql = sql + " INNER JOIN offices b ON b.code = a.ocode ";
            sql = sql + " INNER JOIN storehouses c ON c.code = a.scode";
            sql = sql + " INNER JOIN authority_user_group d ON d.code = a.auth_group_code ";

            // 리턴값 셋팅
            return "SELECT a.*, " +
                    " b.comp_name AS oname, " +
                    " c.name AS sname, " +
                    " d.name AS auth_user_group_name " +
                    sql;
        }

        // 화면의 Grid 를 다시 갱신함
        private void RefreshSheet(bool _isFirstQuery = false) {
            string sqlWhere = string.Empty;

            // Hidden rows stay out unless the caller asks for them. The conditions start with AND
            // because RefreshSheetCommon adds them to its own WHERE clause.
            if (m_parms.IsShowHiddenData == false) {
                sqlWhere += " AND a.hidden = 0";
            }

            // -1은 모든 사업장임 해당 사업장만 또는 로그인 직원의 자기 사업장만 조회 (타사업장 포함 설정시 조건 없음)
            if(m_parms.Ocode != -1 && GVar.ConfigDB.GetValue("담당자검색_타사업장포함", "0") != "1") {
                if(m_parms.Ocode > 0) {
                    // Ocode is an int, so only digits go into the SQL text.
                    sqlWhere += " AND a.ocode = " + m_parms.Ocode.ToString();
                } else {
                    sqlWhere += " AND a.ocode = " + GVar.LoginUser.OfficeCode.ToString();
                }
            }

            m_helper.RefreshSheetCommon(GetSqlSelect(), sqlWhere, this.txtFind.Text, this.searchLimitBox, _isFirstQuery);
        }

        // 선택된 행만 Refresh 를 수행할때 사용함
        private void RefreshSheetRow(string _code, SaveMode _savemode) {
            m_helper.RefreshSheetRowCommon(GetSqlSelect(), _code, _savemode, "");
        }

        // 선택버튼 클릭시 창을 닫음
        private bool DataSelect() {
            return m_helper.DataSelectCommon();
        }

        // 추가 버튼 클릭
        private bool DataAdd() {
            // The owner is this window's own owner. SaveWindowHandler refreshes the list while the
            // save form is still open, and the row is refreshed again once the dialog closes with
            // a true result.
            EmployeesSaveWindow form = new EmployeesSaveWindow(SaveMode.ADDNEW) { Owner = this.Owner };
            form.CallerHandler = SaveWindowHandler;
            Nullable<bool> result = form.ShowDialog();

            // 저장 실패했다면 false 를 리턴함
            if (result == null || result == false) {
                return false;
            }

            string code = form.Code;
            RefreshSheetRow(code, SaveMode.ADDNEW);

            return true;
        }

        // 수정 버튼 클릭
        private bool DataEdit(int _rowHandle) {
            // A null key means no row has focus.
            string code = m_helper.GetRowKey(_rowHandle);
            if (code == null) {
                MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return false;
            }

            // Code "0" is a row that cannot be edited from here. The user is told and no edit form
            // opens.
            if(code.Equals("0")) {
                MsgBox.ShowInformation(Properties.Resources.Str04471);
                return false;
            }

            EmployeesSaveWindow form = new EmployeesSaveWindow(SaveMode.EDIT) { Owner = this, Code = code };
            Nullable<bool> result = form.ShowDialog();

            // 취소를 눌렀으면 점프함
            if (result == null || result == false) {
                return false;
            }

            RefreshSheetRow(code, SaveMode.EDIT);
            return true;
        }
        #endregion

        #region IFindWindow 구현

        /// <summary>
        /// 찾기창에서 선택해서 받은 데이터를 반환함
        /// </summary>
        public System.Data.DataRow GetResultRow() {
            // Helper 에서 반환해주는 값을 넘겨줌
            return m_helper.GetResultRowCommon();
        }

        /// <summary>
        /// 찾기창에서 선택해서 받은 Grid Data(Table)를 반환한다.
        /// </summary>
        public System.Data.DataTable GetResultTable() {
            return m_helper.SelectedDataTable;                                //찾아서 받은 Data
        }

        /// <summary>
        /// 찾기창에서 선택해서 반환해주는 CallType
        /// </summary>
        public string GetResultCallType() {
            // Helper 에서 반환해주는 값을 넘겨줌
            return m_helper.CallType;
        }
        #endregion

        #region 자료입력창(SaveWindow) 콜백 함수(Callback)

        // 자료입력창(SaveWindow) 로부터 콜백을 받음
        private void SaveWindowHandler(string _code, SaveMode _saveMode) {
            // The callback always refreshes in ADDNEW mode whatever save mode it receives, so a
            // row is added even when the form reports an edit.
            RefreshSheetRow(_code, SaveMode.ADDNEW);
        }

        #endregion

        // 매개변수 클래스
        public new class Params : FindWindowParamsBase {
            public bool IsShowHiddenData { get; set; }                  // 숨김 처리(삭제처리)된 자료를 보여줄 것인지
            /// <summary>
            /// -1 means every office, 0 means the user's own office, and a positive value is one
            /// particular office.
            /// </summary>
            public int    Ocode  { get; set; }                          // 사업장 아이디 
                                                                        // -1 은 모든 사업장, 0은 해당 사업장만 또는 로그인한 자기 사업장
            public Params(string _findText = "") : base(_findText){
                // 기본 변수들 초기화
                IsShowHiddenData = false;
                Ocode = 0;                                                  // 해당 사업장만 또는 로그인한 자기 사업장
            }
        }
    }
}
