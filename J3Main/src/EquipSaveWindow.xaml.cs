/*
 * Dialog for adding or editing one equipment record, held as the single row of a DataTable loaded
 * through EquipTable. On load it restores the window settings, loads the row for Code, applies
 * defaults for a new record, fills the combo boxes and copies row values into the controls.
 * Saving, by button or F2, copies the controls back into the row, validates, then inserts or
 * updates. It then either closes with DialogResult true or resets for another entry. The row's
 * RowState acts as the unsaved-changes flag, which the closing handler checks before letting the
 * window close.
 */
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// EquipSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class EquipSaveWindow : Window
    {
        #region 멤버 변수

        /// <summary>
        /// 데이터베이스 객체
        /// </summary>
        private J3Main.DbObject.EquipTable m_dbObject;

        /// <summary>
        /// 리소스 데이터
        /// </summary>
        private DataTable m_dtTable;

        /// <summary>
        /// 폼 설정 파일 관리자
        /// </summary>
        private IConfigManager m_cfgForm = null;

        /// <summary>
        /// 입력/수정 모드
        /// </summary>
        private SaveMode m_saveMode;

        /// <summary>
        /// Set from the constructor; SetControlAccordingToMode reads it to lock the route combo.
        /// </summary>
        private bool m_isCalledFindWindow = false; 

        #endregion 멤버 변수

        #region 상수 정의

        /// <summary>
        /// Key column of the equip row: RefreshData treats an empty value here as a new record, and
        /// DbInsert copies it into Code. It is separate from equip_code2, the user-visible code
        /// bound to txtEquipCode.
        /// </summary>
        private const string CODE_FIELD = "equip_code";

        /// <summary>
        /// Becomes true at the end of Window_Loaded, so the selection handlers ignore the events
        /// raised while InitControls fills and sets the combo boxes.
        /// </summary>
        private bool isCreated = false;

        #endregion 상수 정의

        #region 프로퍼티

        /// <summary>
        /// 저장된 후 리소스 코드
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 저장한 데이터베이스의 코드로 데이터를 조회하는 콜백 메소드
        /// </summary>
        public SaveWindowDelegate CallerHandler { private get; set; }

        /// <summary>
        /// 계속 입력하기 옵션을 표시할 것인지
        /// </summary>
        public bool IsShowContinue { private get; set; }

        /// <summary>
        /// 최초로 포커스를 이동할 필드명
        /// </summary>
        public string FirstFocusFieldName { private get; set; }

        #endregion 프로퍼티

        #region 생성자

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="_saveMode">ADDNEW이면 신규입력 모드</param>
        public EquipSaveWindow(SaveMode _saveMode = SaveMode.ADDNEW, bool _isCalledFindWindow = false)
        {
            InitializeComponent();

            // Mode fixes which title suffix, defaults, code field handling and DB call (insert vs
            // update) are used for the whole life of the window.
            m_saveMode = _saveMode;

            // 신규등록일 경우만 코드 자동생성을 보여준다
            if (m_saveMode.ToString() == "ADDNEW")
            {
                chkCodeAuto.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                chkCodeAuto.Visibility = System.Windows.Visibility.Collapsed;
            }

            m_isCalledFindWindow = _isCalledFindWindow;

            // Code is read only later, in InitControls during Loaded, so a caller may set Code
            // after construction and before showing the window to choose which row is loaded.
            m_dbObject = new DbObject.EquipTable(GVar.Db);
            // The same config manager stores the window layout
            // (WindowLoadedCommon/WindowClosingCommon) and the continue-entry checkbox state.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);

            Code = "-1";
        }

        #endregion 생성자

        #region 폼 및 필드 이벤트

        /// <summary>
        /// InitControls does all loading; if any step fails the window closes, though isCreated is
        /// still set afterwards.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (InitControls() == false)
            {
                Close();
            }

            isCreated = true;
        }

        /// <summary>
        /// Runs after the first render; closing here goes through Window_Closing, where an unloaded
        /// table skips the unsaved-data prompt.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 권한 체크
            if (GVar.Auth.CheckAuth("EquipManageUC", DbObject.AuthorityType.INPUT, false, true, true) == false)
            {
                this.Close();
                return;
            }

            // The category group combo is filled here and refilled by btnEquipGroup_Click, passing
            // the current SelectedValue along.
            FillComboBoxUtil.Fill(cmbEquipCateGroup, EquipCategoryGroupTable.GetFillComboBoxData("equip_category"),
                                 FillComboBoxUtil.TopItemType.NONE, cmbEquipCateGroup.SelectedValue);
        }

        /// <summary>
        /// When DialogResult is true (a successful save) the prompt is skipped. Otherwise
        /// AssignData copies the controls into the row, and a Modified row means the user changed
        /// something since the last AcceptChanges, so a No answer cancels the close. A null table
        /// makes AssignData return false, so no prompt appears.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // 창이 닫혔으면 패스
            if (this.DialogResult != true)
            {
                if (AssignData() == true &&
                    m_dtTable.Rows[0].RowState == DataRowState.Modified &&
                    MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011, false) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// <summary>
        /// F2 with no modifier goes through the save button's click, so it follows exactly the same
        /// DataSave path as the mouse.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // 단축키 처리
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        // 코드 자동 체크 상태가 변경되었을 때 처리
        private void chkCodeAuto_Click(object sender, RoutedEventArgs e)
        {
            // When auto code is checked the code box becomes read-only and is cleared. AssignData
            // then writes DBNull to equip_code2, and IsValid skips the empty-code check.
            txtEquipCode.IsReadOnly = chkCodeAuto.IsChecked.Value;

            if (txtEquipCode.IsReadOnly == true)
            {
                txtEquipCode.Text = string.Empty;
            }
        }

        #endregion 폼 및 필드 이벤트

        #region 이벤트 핸들러

        /// <summary>
        /// RemovedItems is empty for the very first selection, and isCreated is false during
        /// loading, so both guards let only later user-driven changes past.
        /// </summary>
        private void cmbRoutCode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            if(isCreated == false)
                return;

            int value = (int)cmbRoutCode.SelectedValue;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            this.DataSave();
        }

        #endregion 이벤트 핸들러

        #region 컨트롤 초기화

        /// <summary>
        /// 컨트롤 기본값 세팅 및 데이터 초기값 세팅
        /// </summary>
        private bool InitControls()
        {
            // 화면 사이즈 기능 세팅
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                return false;
            }

            // 원본 데이터 테이블 로드
            if (m_dbObject.LoadDataTable(out m_dtTable, Code) == false)
            {
                return false;
            }

            // 제목 설정
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    this.Title += Properties.Resources.Str04012;
                    // GetNewRow adds the row that every later step reads as Rows[0].
                    m_dbObject.GetNewRow(m_dtTable);

                    // 기본값 처리
                    m_dtTable.Rows[0]["equip_type"] = 1;
                    // Defaults written to the new row; RefreshData, AssignData and the closing
                    // check all work on these values.
                    m_dtTable.Rows[0]["rout_code"] = 2;
                    m_dtTable.Rows[0]["equip_cate_code"] = 0;
                    m_dtTable.Rows[0]["equip_man_name"] = Properties.Resources.Str03961;
                    

                    // AcceptChanges로 입력 대기 상태로 변환
                    m_dtTable.Rows[0].AcceptChanges();

                    break;

                case SaveMode.EDIT:
                    this.Title += Properties.Resources.Str04013;
                    break;
            }

            // 콤보박스 설정
            InitComboBox();

            // 계속입력 체크박스
            if (m_saveMode == SaveMode.ADDNEW && IsShowContinue == true)
            {
                chkContinueSave.Visibility = Visibility.Visible;
                // The stored value is a bool string: "False" (or a missing key, which defaults to
                // "False") leaves the box unchecked; any other value, e.g. "True" saved by
                // chkContinueSave_Click, checks it.
                if (m_cfgForm.GetValue("chkContinueSave_IsChecked", false.ToString()) == false.ToString())
                    chkContinueSave.IsChecked = false;
                else
                    chkContinueSave.IsChecked = true;
            }
            else
            {
                chkContinueSave.Visibility = Visibility.Collapsed;
            }

            // 각종 컨트롤에 기본값 넣기
            if (RefreshData() == false)
            {
                return false;
            }

            // 원하는 컨트롤에 포커스 옮기기
            if (string.IsNullOrWhiteSpace(FirstFocusFieldName) == false)
            {
                var fCtrl = ControlsUtil.GetControlByFieldName(FirstFocusFieldName, this);

                // Focus is only moved to a control that exists, can take focus and is enabled;
                // otherwise default focus is kept.
                if (fCtrl != null && fCtrl.Focusable == true && fCtrl.IsEnabled == true)
                {
                    fCtrl.Focus();
                }
            }

            return true;
        }

        /// <summary>
        /// 콤보박스 초기화
        /// </summary>
        private void InitComboBox()
        {

            // Fills the route combo from the query in rout_combo, with TopItemType.ALL, passing
            // the current selection along.
            FillComboBoxUtil.Fill(cmbRoutCode, rout_combo(),
                                FillComboBoxUtil.TopItemType.ALL, cmbRoutCode.SelectedValue);
        }

        private static FillComboBoxUtil.FillComboBoxData rout_combo()
        {
            FillComboBoxUtil.FillComboBoxData cbData = new FillComboBoxUtil.FillComboBoxData();

            // Each item's value is the process code and its text is "[code] name", ordered by
            // code.
            string strSql = "SELECT code, CONCAT('[', code, '] ', name) as name FROM mft_process_m ";

            strSql = strSql + "order by code";

            cbData.FullSql = strSql;
            cbData.ValueField = "code";
            cbData.DisplayField = "name";

            return cbData;
        }

        /// <summary>
        /// 모드에 따른 컨트롤 사용여부 설정
        /// </summary>
        private void SetControlAccordingToMode()
        {
            // 지시서 조회창에서 호출되었을 경우
            if (m_isCalledFindWindow)
            {
                // Route selection is locked when the constructor flag says the window was opened
                // from a find window.
                cmbRoutCode.IsEnabled = false;
            }
        }

        #endregion 컨트롤 초기화

        #region 데이터 조회 및 저장

        /// <summary>
        /// 데이터를 조회해서 컨트롤에 표시
        /// </summary>
        private bool RefreshData()
        {
            try
            {
                DataRow row = m_dtTable.Rows[0];

                // An empty key means a new row, e.g. after GetNewRow. Then only the route combo is
                // set (to the same default used in InitControls), and the equipment type combo is
                // left as it is.
                if (row[CODE_FIELD].ToString() == string.Empty)
                {
                    // 신규 입력일 경우 기본 공정 선택
                    cmbRoutCode.SelectedValue = 2;
                }
                else
                {
                    cmbRoutCode.SelectedValue = row["rout_code"];
                    cmbEquipType.SelectedValue = row["equip_type"];
                }

                txtEquipCode.Text = row["equip_code2"].ToString();
                txtEquipName.Text = row["equip_name"].ToString();
                txtEquipGbn.Text = row["equip_gbn"].ToString();
                cmbEquipCateGroup.SelectedValue = row["equip_cate_code"];
                // Dates go through ConvertToDateTime so DB nulls can be passed to the date
                // editors.
                buy_dt.EditValue = GMod.ConvertToDateTime(row["buy_dt"]);
                disuse_dt.EditValue = GMod.ConvertToDateTime(row["disuse_dt"]);
                txtEquipNo.Text = row["equip_no"].ToString();
                // The employee finder receives both code and name so it can show the name without
                // a lookup.
                fbEmployees.SetTextCode(row["equip_man"].ToString(), row["equip_man_name"].ToString());
                txtRemark.Text = row["remark"].ToString();

                // 하단 문서 상태 표시 (수정 모드일 때만)
                if (m_saveMode != SaveMode.ADDNEW)
                {
                    // Audit fields are shown only when editing. The updater name comes from the
                    // logged-in user, while the updater code beside it comes from the row.
                    txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", row["data_created"]);
                    txtDataCreatorName.Text = row["data_creater_name"].ToString();
                    txtDataCreator.Text = string.Format(" ({0})", row["data_creater"]);
                    txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", row["data_updated"]);
                    txtDataUpdaterName.Text = GVar.LoginUser.UserName;
                    txtDataUpdater.Text = string.Format(" ({0})", row["data_updater"]);
                }
            }
            catch (Exception e)
            {
                // Any failure, such as a missing column, is reported, and false makes the caller
                // close the window.
                GMod.ExceptionCommon(e, true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 데이터 저장
        /// </summary>
        private void DataSave()
        {
            // IME 외부 모니터 입력할 때 제대로 입력하기 위해 강제로 포커스 이동
            if (btnSave.IsFocused == false)
            {
                // The existing focus move commits pending input in the focused box before
                // AssignData reads the controls.
                btnSave.Focus();
            }

            // 저장
            if (AssignData() == false)
            {
                return;
            }

            // 입력 유효성 체크
            if (this.IsValid() == false)
            {
                return;
            }

            // DB 처리
            bool isSucc = false;

            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    isSucc = DbInsert();
                    break;

                case SaveMode.EDIT:
                    isSucc = DbUpdate();
                    break;
            }

            if (isSucc == false)
            {
                // Both a DB error and a failed insert/update end here, and the window stays open
                // with the user's input intact.
                MsgBox.ShowInformation(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            // 킥 메시지
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);

            // 계속 입력
            if (this.chkContinueSave.IsChecked == true &&
                this.m_saveMode == SaveMode.ADDNEW &&
                this.IsShowContinue == true)
            {
                // 입력 창을 호출한 폼의 갱신용 콜백함수 호출
                if (this.CallerHandler != null)
                {
                    // The caller is told the saved code before the form is reset, because
                    // ContinueAddNew sets Code back to "-1".
                    this.CallerHandler(Code, m_saveMode);
                }

                // 데이터 테이블 및 컨트롤 초기화
                this.ContinueAddNew();

                return;
            }

            // 정상처리
            this.DialogResult = true;
        }

        /// <summary>
        /// 컨트롤 값을 데이터테이블에 대입
        /// </summary>
        /// <returns>실패시 false 반환</returns>
        private bool AssignData()
        {
            if (m_dtTable == null)
            {
                return false;
            }

            try
            {
                #region 일반 항목 처리

                DataRow row = m_dtTable.Rows[0];

                if (m_saveMode == SaveMode.ADDNEW)
                {
                    // The user-entered code is written only for new records, so editing never
                    // changes equip_code2; an empty box stores DBNull.
                    if (txtEquipCode.Text == string.Empty)
                    {
                        TableBase.ChangedAssign(row, "equip_code2", DBNull.Value);
                    }
                    else
                    {
                        TableBase.ChangedAssign(row, "equip_code2", txtEquipCode.Text);
                    }
                }

                // Every column goes through TableBase.ChangedAssign, and the resulting RowState is
                // what Window_Closing reads as unsaved changes.
                TableBase.ChangedAssign(row, "equip_name", txtEquipName.Text);
                TableBase.ChangedAssign(row, "equip_gbn", txtEquipGbn.Text);
                TableBase.ChangedAssign(row, "rout_code", cmbRoutCode.SelectedValue);
                TableBase.ChangedAssign(row, "equip_cate_code", cmbEquipCateGroup.SelectedValue);
                // A null equipment type selection falls back to the row's own value, leaving the
                // column as it was.
                TableBase.ChangedAssign(row, "equip_type", cmbEquipType.SelectedValue ?? row["equip_type"]);
                TableBase.ChangedAssign(row, "buy_dt", buy_dt.GetSelectedDateDbNull());
                TableBase.ChangedAssign(row, "disuse_dt", disuse_dt.GetSelectedDateDbNull());
                TableBase.ChangedAssign(row, "equip_no", txtEquipNo.Text);
                // An empty employee code stores 0 in equip_man instead of an empty string.
                if (fbEmployees.Code != "")
                {
                    TableBase.ChangedAssign(row, "equip_man", fbEmployees.Code);
                }
                else
                {
                    TableBase.ChangedAssign(row, "equip_man", 0);
                }

                TableBase.ChangedAssign(row, "remark", txtRemark.Text);


                #endregion 그리드 외 항목 처리
            }
            catch (Exception e)
            {
                GMod.ExceptionCommon(e, true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 입력 유효성 체크
        /// </summary>
        /// <returns>OK: true / Fail: false</returns>
        private bool IsValid()
        {
            if (m_saveMode == SaveMode.ADDNEW)
            {
                // The empty-code check applies only when the code is typed by hand (box not
                // read-only).
                if (txtEquipCode.IsReadOnly == false && ControlsUtil.IsEmptyControl(txtEquipCode, Properties.Resources.Str00270))
                {
                    return false;
                }

                string sql = string.Empty;
                // Backslashes are doubled and single quotes doubled before the code is inserted
                // into the SQL literal; e.g. O'K becomes O''K.
                sql = "  SELECT * FROM equip WHERE equip_code2 ='" + txtEquipCode.Text.Replace("\\", "\\\\").Replace("'", "''") + " '";

                int data_cnt = GVar.Db.GetDataTable(sql).Rows.Count;

                // Any matching row in equip counts as a duplicate and blocks the insert.
                if (data_cnt > 0)
                {
                    MsgBox.ShowInformation("중복된 설비코드입니다.\n\n설비코드를 다시 입력해 주십시오.", GMod.GetApplicationProductName());
                    return false;
                }
            }

            // 공정 확인
            if (cmbRoutCode.SelectedValue == null)
            {
                MsgBox.ShowInformation("공정정보가 등록되지 않았습니다.\n\n공정코드를 입력해 주십시오.", GMod.GetApplicationProductName());
                return false;
            }

            // Table-level rules come last; EquipTable reports a message and a field name, and the
            // field is mapped back to its control to receive focus.
            if (m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]) == false)
            {
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                {
                    MsgBox.ShowInformation(m_dbObject.LastInvalidErrMessage);
                }

                // 포커스 이동
                var fCtrl = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);

                if (fCtrl != null && fCtrl.Focusable == true)
                {
                    fCtrl.Focus();
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// 계속 입력을 위해 화면 초기화
        /// </summary>
        private void ContinueAddNew()
        {
            // Resets for the next entry: Code to "-1", a fresh row replacing the saved one, and
            // AcceptChanges so the blank row does not count as unsaved when closing.
            this.Code = "-1";
            m_dtTable.Rows.Clear();
            m_dbObject.GetNewRow(m_dtTable);
            m_dtTable.Rows[0].AcceptChanges();

            // 화면 데이터 갱신하고 끝냄
            if (this.RefreshData() == false)
            {
                this.Close();
                return;
            }

            // After the reset, focus goes to the name box and not to FirstFocusFieldName.
            txtEquipName.Focus();
        }

        private bool DbInsert()
        {
            // Creator and updater columns are filled from the logged-in user just before the
            // insert.
            m_dtTable.Rows[0]["data_creater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_creater_name"] = GVar.LoginUser.UserName;
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            if (m_dbObject.InsertRow(m_dtTable.Rows[0]) == false)
            {
                return false;
            }

            // Code is read from equip_code after InsertRow; this is the value passed to
            // CallerHandler.
            this.Code = m_dtTable.Rows[0][CODE_FIELD].ToString();
            return true;
        }

        private bool DbUpdate()
        {
            // Only the updater code is stamped; the other changes were already written by
            // AssignData.
            TableBase.ChangedAssign(m_dtTable.Rows[0], "data_updater", GVar.LoginUser.UserCode);
            return m_dbObject.UpdateRow(m_dtTable.Rows[0]);
        }

        #endregion 데이터 조회 및 저장

        private void fbEmployees_AfterFind(object sender, bool succ)
        {

        }

        private void chkContinueSave_Click(object sender, RoutedEventArgs e)
        {
            // Saved as "True"/"False" under the same key that InitControls reads, so the choice
            // carries over to the next time the window opens.
            m_cfgForm.SetValue("chkContinueSave_IsChecked", chkContinueSave.IsChecked.ToString());
        }

        private void cmbEquipCateGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same guards as cmbRoutCode_SelectionChanged: the first selection and events raised
            // during loading are ignored.
            if (e.RemovedItems.Count == 0)
                return;

            if (isCreated == false)
                return;
        }
        private void btnEquipGroup_Click(object sender, RoutedEventArgs e)
        {
            // The category manager opens modally with this window as owner. On a true result the
            // group combo is refilled from the same source as Window_ContentRendered so new or
            // renamed groups appear.
            EquipCategoryGroupManageWindow equipManageWindow = new EquipCategoryGroupManageWindow(0) { Owner = this };
            bool? rslt = equipManageWindow.ShowDialog();

            if (rslt == true)
            {
                FillComboBoxUtil.Fill(cmbEquipCateGroup, EquipCategoryGroupTable.GetFillComboBoxData("equip_category"),
                                 FillComboBoxUtil.TopItemType.NONE, cmbEquipCateGroup.SelectedValue);
            }
        }
    }
}
