/*
 * Edits one MakePackPlaceCategoryTable row in a dialog, either a new one (ADDNEW) or the existing
 * row selected by Code (EDIT). On load, LoadDataTable reads the row, joined with the creator's and
 * updater's employee names, into m_dtTable, and the form works only on Rows[0]. In add mode
 * GetNewRow supplies that row. Saving copies the text boxes into the row (AssignData), validates
 * it (IsValid), then inserts or updates it. It then notifies the owner through CallerHandler, and
 * either resets for another add or closes with DialogResult true. Closing without saving asks for
 * confirmation when the row has unsaved changes.
 */
using System;
using System.Windows;
using System.Windows.Input;
using MjLib;
using M1 = MjWpfForms;
using M2 = MjWpfControls;
using J3Main.Modules;
using J3Main.DbObject;

namespace J3Main {
    /// <summary>
    /// MakePackPlaceCategory저장창
    /// </summary>
    public partial class MakePackPlaceCategorySaveWindow : Window {
        /// <summary>
        /// Limits a typed code to four characters, so a positive code can be at most 9999.
        /// </summary>
        private const int CODE_MAX_LENGTH = 4;      // 코드 최대 길이

        private MakePackPlaceCategoryTable m_dbObject;      // DB개체
        /// <summary>
        /// Holds the row being edited at Rows[0]. All loading, assigning, validating and saving
        /// work on that row.
        /// </summary>
        private System.Data.DataTable m_dtTable;    // 기준데이블
        private IConfigManager m_cfgForm;   // 환경설정

        /// <summary>
        /// Decides the title suffix, whether the code can be typed, which audit fields are shown,
        /// and whether a save inserts or updates.
        /// </summary>
        private SaveMode m_saveMode = SaveMode.ADDNEW;   // 추가,수정,삭제모드

        /// <summary>
        /// 코드
        /// </summary>
        public string Code{
            // The caller sets this to the row key before ShowDialog in EDIT mode. After an insert
            // it holds the code read back from the row, and that is what CallerHandler receives.
            get; set;
        }

        /// <summary>
        /// 계속저장버튼 Visible
        /// </summary>
        public bool IsShowContinue {
            // Has an effect only in ADDNEW mode, where it shows the continue-saving checkbox.
            private get; set;
        }

        /// <summary>
        /// 저장시 호출함수
        /// </summary>
        public SaveWindowDelegate CallerHandler {
            // Called after each successful save, before the window closes or resets, so the owner
            // can refresh one row at a time.
            private get; set;
        }

        /// <summary>
        /// 생성자
        /// </summary>
        public MakePackPlaceCategorySaveWindow(SaveMode _saveMode) {
            InitializeComponent();

            m_saveMode = _saveMode;
            m_dbObject = new MakePackPlaceCategoryTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);  // cfg
            // The default "-1" parses as an integer, so LoadDataTable succeeds in add mode. A
            // non-numeric Code would make loading fail and close the window.
            Code = "-1";
        }

        /// <summary>
        /// 창 loaded
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            if( !InitControls() ){
                this.Close();
                return;
            }
        }

        /// <summary>
        /// 창 Rendering 완료 후
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e) {
            
        }

        /// <summary>
        /// 창닫기 이벤트
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            // The check runs only when closing without a successful save. AssignData first copies
            // the current text into the row, and RowState is Modified only if the row changed
            // since it was loaded or accepted. Choosing No cancels the close. If AssignData fails
            // because the code text is not an integer, the window closes without asking.
            if( DialogResult != true ) {
                // 미저장 체크
                if(m_dtTable != null && m_dtTable.Rows.Count > 0 &&
                    AssignData() == true && m_dtTable.Rows[0].RowState ==
                    System.Data.DataRowState.Modified &&
                    MsgBox.ShowYesNo(this,
                    Properties.Resources.MSG_NOT_SAVED_CLOSE,
                    Properties.Resources.Str04011,
                    false) == MessageBoxResult.No) {
                    e.Cancel = true;
                    return;
                }
            }

            // 환경저장
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// <summary>
        /// 키 입력시 (Window level에서 키보드 이벤트처리)
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
            // F2 with no modifier key saves, and the key is marked handled.
            if(e.Key == Key.F2 &&
                e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                // 저장
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        /// <summary>
        /// 코드자동 check
        /// </summary>
        private void chkCodeAuto_Click(object sender, RoutedEventArgs e) {
            // When auto code is checked, the code box becomes read-only and is cleared. AssignData
            // then writes DBNull for code, and IsValid skips the empty-code check.
            txtCode.IsReadOnly = chkCodeAuto.IsChecked == true;

            if(txtCode.IsReadOnly){
                txtCode.Text = string.Empty;
            }
        }

        /// <summary>
        /// 저장
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e) {
            DataSave();
        }

        /// <summary>
        /// 컨트롤 초기화
        /// </summary>
        private bool InitControls() {
            // 환경파일
            if(!GMod.WindowLoadedCommon(this, m_cfgForm)) {
                return false;
            }

            // Text limits are 4 characters for code, 50 for name and 100 for remarks.
            txtCode.MaxLength = CODE_MAX_LENGTH;
            txtName.MaxLength = 50;
            txtRemarks.MaxLength = 100;

            // If loading fails, InitControls returns false and Window_Loaded closes the window.
            if(!LoadDataTable(Code)) {
                return false;
            }

            switch (m_saveMode) {
            case SaveMode.ADDNEW :
                // 추가
                this.Title += Properties.Resources.Str04012;
                // AcceptChanges marks the fresh row as Unchanged, so the unsaved-changes check in
                // Window_Closing only sees what the user typed.
                m_dbObject.GetNewRow(m_dtTable);
                m_dtTable.Rows[0].AcceptChanges(); // RowState 반영
                break;
            case SaveMode.EDIT:
                // 수정
                this.Title += Properties.Resources.Str04013;
                // Auto code is hidden in EDIT mode. AssignData does not write the code in that
                // mode anyway.
                this.chkCodeAuto.Visibility = System.Windows.Visibility.Collapsed;
                break;
            }

            if(!RefreshData()) {
                return false;
            }

            // focus
            txtName.Focus();

            // 계속 등록
            if(m_saveMode == SaveMode.ADDNEW && IsShowContinue == true) {
                chkContinueSave.Visibility = System.Windows.Visibility.Visible;

                // The stored value is a bool's text, "False" or "True". Anything other than
                // "False", including any other text, leaves the box checked.
                if(m_cfgForm.GetValue("chkContinueSave", false.ToString()) ==
                    false.ToString()) {
                    chkContinueSave.IsChecked = false;
                }
                else {
                    chkContinueSave.IsChecked = true;
                }
            }
            else {
                // Hidden otherwise, so the continue branch in DataSave needs ADDNEW,
                // IsShowContinue and a checked box.
                chkContinueSave.Visibility = System.Windows.Visibility.Collapsed;
            }

            return true;
        }

        /// <summary>
        /// Data Table Load(DockPanel는 DataGrid.RowFilter 사용안됨)
        /// </summary>
        /// <param name="_code"></param>
        private bool LoadDataTable(string _code) {
            string sSql = string.Empty;

            int codeValue;
            // Only the parsed integer goes into the SQL. Text that is not a number fails the load.
            if(!int.TryParse(_code, out codeValue)) {
                return false;
            }

            sSql += "SELECT a.*, b.name AS data_updater_name, c.name AS data_creator_name ";
            sSql += string.Format(" FROM {0} as a ", m_dbObject.TableName );
            // LEFT JOINs keep the row even when its creator or updater has no employee record. The
            // name columns are then empty.
            sSql += " LEFT JOIN employees as b ON a.data_updater = b.code ";
            sSql += " LEFT JOIN employees as c ON a.data_creator = c.code ";
            sSql += " WHERE a.code = " + codeValue;

            m_dtTable = GVar.Db.GetDataTable(sSql, true, false);

            // Only a null table counts as failure. An empty result still returns true.
            if( m_dtTable == null) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Refresh Data
        /// </summary>
        private bool RefreshData() {
            // Requires Rows[0] to exist.
            System.Data.DataRow dataR = m_dtTable.Rows[0];

            txtCode.Text = dataR["code"].ToString();
            txtName.Text = dataR["name"].ToString();
            txtRemarks.Text = dataR["remarks"].ToString();

            if( m_saveMode != SaveMode.ADDNEW ) {
                // Audit fields are filled only outside add mode. Times use year-month-day
                // hours:minutes:seconds, and the user code appears in parentheses after the name,
                // as in " (15)".
                txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}",
                    dataR["data_created"]);
                txtDataCreatorName.Text = dataR["data_creator_name"].ToString();
                txtDataCreator.Text = string.Format(" ({0})",
                    dataR["data_creator"]);
                txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}",
                    dataR["data_updated"]);
                txtDataUpdaterName.Text = dataR["data_updater_name"].ToString();
                txtDataUpdater.Text = string.Format(" ({0})",
                    dataR["data_updater"]);
            }

            return true;
        }

        /// <summary>
        /// 저장
        /// </summary>
        private void DataSave() {
            // Validation에 걸리는 것들이 Focusable = true인 경우 IsValid에서 포커스
            // 줄 예정이니, 저장버튼 누르고 나서 First focus = btnSave, 그제서야
            // IsValid체크에서 해당 컨트롤로 포커스가 가게 됨.

            if(btnSave.IsFocused == false) {
                btnSave.Focus();
            }

            // AssignData fails only when a typed code is not an integer. In that case focus moves
            // to the code box and no message is shown.
            if(AssignData() == false) {
                return;
            }

            if(IsValid() == false) {
                return;
            }

            bool isSucc = false;

            // Any other mode leaves isSucc false, which shows the save-failure message.
            switch (m_saveMode) {
            case SaveMode.ADDNEW:
                isSucc = DbInsert();
                break;
            case SaveMode.EDIT:
                isSucc = DbUpdate();
                break;
            }

            if( isSucc == false) {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            M1.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC,
                this.Owner, false, 1000);

            // 호출창 callback
            if(this.CallerHandler != null) {
                // For an insert, Code was just replaced by DbInsert, so the owner refreshes the
                // newly saved row.
                this.CallerHandler(this.Code, m_saveMode);
            }

            // 계속등록 체크된 상태에서는 창을 닫지 않고 새로저장
            if(chkContinueSave.IsChecked == true && m_saveMode == SaveMode.ADDNEW) {
                // With continued adding, the window stays open and DialogResult is not set. The
                // owner has already received each saved row through the callback.
                ContinueAddNew();
                return;
            }

            // Setting DialogResult closes the window, and the unsaved-changes check in
            // Window_Closing is skipped because it is true.
            this.DialogResult = true;
        }

        /// <summary>
        /// 계속 추가하기
        /// </summary>
        private void ContinueAddNew() {
            // Resets to add state: Code goes back to "-1", the old row is cleared so the new row
            // is at Rows[0], and it is accepted so that it counts as unchanged.
            Code = "-1";

            // 초기화
            m_dtTable.Rows.Clear();
            m_dbObject.GetNewRow(m_dtTable);
            m_dtTable.Rows[0].AcceptChanges(); // RowState 반영

            if(!RefreshData()) {
                this.Close();
                return;
            }

            // focus
            txtName.Focus();
        }

        /// <summary>
        /// Data Binding
        /// </summary>
        private bool AssignData() {
            System.Data.DataRow dataR = m_dtTable.Rows[0];

            // The code is written only in add mode. An empty box stores DBNull, "12" stores 12,
            // and "1a" fails with focus on the code box.
            if (m_saveMode == SaveMode.ADDNEW) {
                if (txtCode.Text == string.Empty) {
                    TableBase.ChangedAssign(dataR, "code", DBNull.Value);
                }
                else {
                    int codeValue;
                    if (!Int32.TryParse(txtCode.Text, out codeValue)) {
                        txtCode.Focus();
                        return false;
                    }
                    TableBase.ChangedAssign(dataR, "code", codeValue);
                }
            }

            // Name and remarks are copied in both modes.
            TableBase.ChangedAssign(dataR, "name", txtName.Text);
            TableBase.ChangedAssign(dataR, "remarks", txtRemarks.Text);

            return true;
        }

        /// <summary>
        /// 잘못 입력된 것이 있나 체크
        /// </summary>
        private bool IsValid() {
            // A typed code must not be empty. This check applies only to ADDNEW with auto code
            // turned off.
            if(m_saveMode == SaveMode.ADDNEW && txtCode.IsReadOnly == false) {
                // 코드 입력 체크 ---------
                if(ControlsUtil.IsEmptyControl(txtCode,
                    Properties.Resources.Str00270,
                    true)) {
                    return false;
                }
            }

            // DB 레벨에서 생성 가능한 Data인지
            if(!m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]) ){
                // IsValidInput reports a message and a field name. The message is shown only when
                // it is not empty, and the field name is mapped to a control to focus.
                if(m_dbObject.LastInvalidErrMessage != string.Empty) {
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                }

                // focus
                System.Windows.Controls.Control ctrl =
                    ControlsUtil.GetControlByFieldName(
                    m_dbObject.LastInvalidErrField, this);
                if(ctrl != null && ctrl.Focusable == true) {
                    ctrl.Focus();
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// DB Insert
        /// </summary>
        private bool DbInsert() {
            // An insert records the logged-in user as both creator and updater. DbUpdate sets only
            // the updater.
            TableBase.ChangedAssign(m_dtTable.Rows[0], "data_creator",
                GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(m_dtTable.Rows[0], "data_updater",
                GVar.LoginUser.UserCode);

            if(!m_dbObject.InsertRow(m_dtTable.Rows[0], true)) {
                return false;
            }

            // The code is read back from the row after InsertRow, so any value InsertRow wrote
            // there is what the callback receives.
            Code = m_dtTable.Rows[0]["code"].ToString();

            return true;
        }

        /// <summary>
        /// DB Update
        /// </summary>
        private bool DbUpdate() {
            TableBase.ChangedAssign(m_dtTable.Rows[0], "data_updater",
                GVar.LoginUser.UserCode);
            return m_dbObject.UpdateRow(m_dtTable.Rows[0], true);
        }
        
        /// <summary>
        /// 계속등록버튼 click EVENT
        /// </summary>
        private void chkContinueSave_Click(object sender, RoutedEventArgs e) {
            // The checkbox state is saved at once as "True" or "False", and InitControls reads it
            // back the next time the window opens.
            m_cfgForm.SetValue("chkContinueSave", chkContinueSave.IsChecked.ToString());
        }
    }
}
