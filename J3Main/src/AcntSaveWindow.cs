/*
 * An account add/edit dialog loads one row of the accounts table into a DataTable, shows it in the
 * form, and writes the user's entries back to the database. Window_Loaded fixes the call order:
 * LoadDataTable, then LoadParentAcnt, then AddNewRow in ADDNEW mode, then RefreshData to fill the
 * controls. Saving copies the controls into that same row with AssignData, checks it with IsValid,
 * then runs DbInsert or DbUpdate and reports the saved Code to CallerHandler. In ADDNEW mode, a
 * new account takes its category, balance side, sum code and related code from a parent account
 * whose code ends in "00".
 */
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfForms;
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    public partial class AcntSaveWindow : Window
    {
        /// <summary>
        /// Caps the code box; a full account code such as "10312" is five characters.
        /// </summary>
        private const int CODE_LENGTH = 5;

        // ****************************************
        // Local Variables
        // ****************************************
        // 기본 Table 연결 기존 클래스
        private AccountsTable m_dbObject = null;
        // 저장 Data를 표시할 DataTable
        private DataTable m_dtTable = null;
        private IConfigManager m_cfgForm = null;
        /// <summary>
        /// Holds the parent account loaded by LoadParentAcnt; AddNewRow copies its classification
        /// columns into each new row.
        /// </summary>
        private DataRow m_rowParent = null;
        private SaveMode m_saveMode;

        // ****************************************
        // Public Variables - Property
        // ****************************************
        // 입력된 자료의 PK 필드값(출력. 프로그램 실행결과)
        // ==> 계속 입력 처리할 때 유용
        public String Code { get; set; }

        /// <summary>
        /// Write-only from outside; LoadParentAcnt normalizes it to the parent form, so "10312"
        /// becomes "10300".
        /// </summary>
        public String ParentCode { private get; set; }

        // ==> 2016.07.19 : "저장 후 계속" 이라는 정규 기능이 추가됨
        // 창을 표시할 때, "계속 입력" 기능을 표시할 것인지.
        public Boolean IsShowContinue { private get; set; }

        // Call한 Window의 변경된 Row정보를 Refresh할 수 있도록 지원
        public SaveWindowDelegate CallerHandler { private get; set; }

        // 표시가 완료된 다음 포커스를 지정할 필드 명 (null이면 txtAcntName)
        public String FirstFocusFieldName { private get; set; }

        public AcntSaveWindow(SaveMode _saveMode)
        {
            InitializeComponent();

            //
            m_saveMode = _saveMode;

            // 기본 DB접근 Class 설정
            m_dbObject = new AccountsTable(GVar.Db);

            // Per-window settings are keyed by the class name, "AcntSaveWindow".
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);

            // 저장 후점에 표기해주는 기능을 위해서 속성값 초기화
            Code = "";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Form 공통 설정
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }

            //----------------------------------------
            // ControlBox Area
            //----------------------------------------
            txtCode.MaxLength = CODE_LENGTH; // 신규구좌의 길이는 5로 정한다(2017.05.09)
            txtAcntName.MaxLength = 50;
            txtRemarks.MaxLength = 100;

            // 화면 DataTable 할당
            if (LoadDataTable(this.Code) == false)
            {
                Close();
                return;
            }

            // 상위 정보 할당
            if (LoadParentAcnt() == false && m_saveMode == SaveMode.ADDNEW)
            {
                Close();
                return;
            }

            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    this.Title += Properties.Resources.Str04012;
                    AddNewRow();
                    break;

                case SaveMode.EDIT:
                    this.Title += Properties.Resources.Str04013;
                    // Edit mode derives the parent from the edited code, so Code must have at
                    // least three characters here; "10312" gives "10300".
                    ParentCode = Code.Substring(0, 3) + "00";
                    break;
            }

            // The continue option appears only when adding, and only if the caller asked for it.
            if (m_saveMode == SaveMode.ADDNEW && IsShowContinue == true)
            {
                chkContinueSave.Visibility = Visibility.Visible;
                chkContinueSave.IsChecked = true;
            }
            else
            {
                chkContinueSave.Visibility = Visibility.Collapsed;
            }

            // DataTable(dtTable)의 값을 메모리부(Control)로 할당
            if (RefreshData() == false)
            {
                Close();
                return;
            }

            // 포커스
            bool isFocused = false;
            // The caller's field name is mapped to a control; if no control matches or it cannot
            // take focus, the account name box gets focus.
            if (string.IsNullOrWhiteSpace(FirstFocusFieldName) == false)
            {
                Control original = ControlsUtil.GetControlByFieldName(FirstFocusFieldName, this);
                if (original is null == false && original.Focusable)
                {
                    original.Focus();
                    isFocused = true;
                }
            }

            if (isFocused == false)
            {
                txtAcntName.Focus();
            }
        }

        private void AddNewRow()
        {
            // The row is prefilled with the three-character prefix of the parent, e.g. "103" for
            // parent "10300", plus the parent's classification columns.
            DataRow row = m_dbObject.GetNewRow(m_dtTable);

            TableBase.ChangedAssign(row, "code", this.ParentCode.Substring(0, 3));
            TableBase.ChangedAssign(row, "cate_code", this.m_rowParent["cate_code"]);
            TableBase.ChangedAssign(row, "balance_side", this.m_rowParent["balance_side"]);
            TableBase.ChangedAssign(row, "sum_code", this.m_rowParent["sum_code"]);
            TableBase.ChangedAssign(row, "rel_code", this.m_rowParent["rel_code"]);

            // Accepting changes here means the defaults alone do not leave Rows[0] Modified, so
            // Window_Closing only prompts after the user has typed something.
            m_dtTable.Rows[0].AcceptChanges();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 사용자 입력 권한 검사
            if (GVar.Auth.CheckAuth("AcntManageUC",
                AuthorityType.INPUT, false, true) == false)
            {
                Close();
                return;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The null and row-count checks are needed because Close can be called from
            // Window_Loaded before the table exists, or while it still has no row. AssignData
            // copies the controls into the row first, so unsaved typing shows up as Modified.
            if (this.DialogResult != true &&
                m_dtTable != null && m_dtTable.Rows.Count > 0 &&
                AssignData() == true &&
                m_dtTable.Rows[0].RowState == DataRowState.Modified)
            {
                if (MsgBox.ShowYesNo(this,
                    Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }

            // Common closing work runs on every close that is not cancelled, including closes
            // after a save.
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Plain F2 saves; Shift+F2 and other modified keys pass through.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                btnSave.PerformClick();
                e.Handled = true;
            }
        }

        // 화면에 자료를 표시할 Data를 읽어서 DataTable을 만든다.
        private bool LoadDataTable(String _code)
        {
            // ※ 처리속도 향상을 위해 케이스별로 문장을 명시하였음
            StringBuilder sbCmd = new StringBuilder();
            // The creator and updater name columns are selected here because RefreshData displays
            // them and DbInsert writes them.
            sbCmd.AppendFormat("SELECT a.code, {0}.name, a.cate_code, a.balance_side, a.remarks, a.is_extra, a.sum_code, a.rel_code, a.hidden, a.data_created, a.data_creator, a.data_updated, a.data_updater",
                AccountsTable.TransTblAlias("a"));
            sbCmd.Append(", b.name AS data_updater_name, c.name AS data_creator_name");
            sbCmd.Append(" FROM accounts a");
            sbCmd.Append(AccountsTable.TransTblJoin("accounts", "a"));
            // Left joins keep an account whose creator or updater has no employee row; the
            // name columns are then empty.
            sbCmd.Append(" LEFT JOIN employees b on a.data_updater=b.code");
            sbCmd.Append(" LEFT JOIN employees c on a.data_creator=c.code");
            // Single quotes are doubled to keep the value inside the SQL literal: "10'3" becomes
            // "10''3".
            sbCmd.AppendFormat(" WHERE a.code='{0}'", (_code ?? String.Empty).Replace("'", "''"));

            m_dtTable = GVar.Db.GetDataTable(sbCmd.ToString(), true);

            // A table with no rows still counts as success; ADDNEW depends on this, since
            // AddNewRow supplies the row.
            if (m_dtTable == null)
            {
                return false;
            }

            return true;
        }

        private bool LoadParentAcnt()
        {
            // ParentCode is null when the caller had no focused row, and "" when set empty.
            if (String.IsNullOrEmpty(this.ParentCode))
            {
                return false;
            }

            // ParentCode must have at least five characters here, or Substring(3, 2) throws
            // ArgumentOutOfRangeException.
            if (this.ParentCode.Substring(3, 2) != "00")
            {
                this.ParentCode = this.ParentCode.Substring(0, 3) + "00";
            }
            StringBuilder sbCmd = new StringBuilder();
            sbCmd.AppendFormat("SELECT a.code, {0}.name, a.cate_code, a.balance_side, a.remarks, a.is_extra, a.sum_code, a.rel_code, a.hidden, a.data_created, a.data_creator, a.data_updated, a.data_updater",
                AccountsTable.TransTblAlias("a"));
            sbCmd.Append(" FROM accounts a");
            sbCmd.Append(AccountsTable.TransTblJoin("accounts", "a"));
            sbCmd.AppendFormat(" WHERE a.code='{0}'", this.ParentCode.Replace("'", "''"));

            // The query selects no employee columns, so the parent row is used only for its own
            // account fields.
            this.m_rowParent = GVar.Db.GetDataRow(sbCmd.ToString());
            if (m_rowParent == null)
            {
                return false;
            }

            // The label reads the parent's code and name, e.g. "10300" followed by its name.
            this.lblParentName.Content = String.Format("{0} {1}", this.m_rowParent["code"], this.m_rowParent["name"]);

            return true;
        }

        /// <summary>
        /// m_dtTable에서 Data부분 행을 화면 UI에 표시
        /// </summary>
        private bool RefreshData()
        {
            // Rows[0] must exist; in ADDNEW mode AddNewRow has already added it.
            DataRow row = m_dtTable.Rows[0];

            if (m_saveMode == SaveMode.EDIT)
            {
                // In ADDNEW mode the code box stays empty instead of showing the bare prefix such
                // as "103".
                txtCode.Text = row["code"].ToString();
            }
            txtAcntName.Text = row["name"].ToString();
            txtRemarks.Text = row["remarks"].ToString();
            // The cast requires hidden to be a non-null boolean in the row.
            chkHidden.IsChecked = (bool)row["hidden"];

            // EDIT 모드일 때만 아래의 정보를 표시한다.(ADD 모드면 아무런 의미 없음)
            if (m_saveMode != SaveMode.ADDNEW)
            {
                txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", row["data_created"]);
                txtDataCreatorName.Text = row["data_creator_name"].ToString();
                txtDataCreator.Text = string.Format(" ({0})", row["data_creator"]);
                txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", row["data_updated"]);
                txtDataUpdaterName.Text = row["data_updater_name"].ToString();
                txtDataUpdater.Text = string.Format(" ({0})", row["data_updater"]);
            }

            return true;
        }

        /// <summary>
        /// UI에 입력된 자료를 DataTable에 할당
        /// </summary>
        private bool AssignData()
        {
            // Both saving and Window_Closing call this, so it must be safe to repeat; it only
            // overwrites row values with the current control contents.
            DataRow row = m_dtTable.Rows[0];

            // An empty code box keeps the parent prefix, so the insert numbers the code itself.
            if (m_saveMode == SaveMode.ADDNEW && txtCode.Text != String.Empty)
            {
                TableBase.ChangedAssign(row, "code", txtCode.Text);
            }
            TableBase.ChangedAssign(row, "name", txtAcntName.Text);
            TableBase.ChangedAssign(row, "remarks", txtRemarks.Text);
            TableBase.ChangedAssign(row, "hidden", chkHidden.IsChecked);

            return true;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // 검증을 위해서 포커스를 강제로 지정해준다.
            if (btnSave.IsFocused == false)
            {
                btnSave.Focus();
            }

            // 자료 할당 FAIL ==> 중단
            // ※ 종종 필드의 Len 설정 초과 예외도 발생되므로, 이를 방지한다
            if (AssignData() == false)
            {
                return;
            }

            // 유효성 검사 FAIL ==> 중단
            if (IsValid() == false)
            {
                return;
            }
            
            // DB INSERT or UPDATE
            bool rc = false;
            // rc stays false if m_saveMode matches neither case, and the save then reports
            // failure.
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    rc = DbInsert();
                    break;

                case SaveMode.EDIT:
                    rc = DbUpdate();
                    break;
            }

            if (rc == false)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, Owner, false, 1000);

            // CallerForm에게 Add/Edit 내용을 알려준다.
            if (this.CallerHandler != null)
            {
                // In EDIT mode Code is still the value the caller passed in; in ADDNEW mode
                // DbInsert has just set it.
                this.CallerHandler(this.Code, this.m_saveMode);
            }

            // 계속해서 추가등록 옵션이 on mode라면, 
            if (chkContinueSave.IsChecked == true)
            {
                ContinueAddNew();
                return;
            }

            DialogResult = true; // close window
        }

        private void ContinueAddNew()
        {
            // 초기화
            this.Code = "";
            // Clearing the rows lets the new row from AddNewRow become Rows[0] again. It reuses
            // the same m_rowParent and ParentCode, so every account added in a row of saves shares
            // one parent prefix.
            this.m_dtTable.Rows.Clear();
            // The saved code is cleared too, or the next save would reuse it.
            txtCode.Text = String.Empty;

            // 다시 Table을 Window에 로딩한다.
            AddNewRow();
            if (RefreshData() == false)
            {
                Close();
                return;
            }
            txtAcntName.Focus();
        }

        private bool IsValid()
        {
            // Validation rules live in AccountsTable; on failure, that object reports which field
            // failed.
            if (m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]) == false)
            {
                if (m_dbObject.LastInvalidErrMessage != String.Empty)
                {
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                }

                // The failing field name is mapped back to its control so the user lands on the
                // value to correct.
                Control original = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                if (original != null && original.Focusable == true)
                {
                    original.Focus();
                }
                return false;
            }

            return true;
        }

        private bool DbInsert()
        {
            // The name columns are set as well, so the row in memory matches the joined columns
            // LoadDataTable would return.
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_creator_name"] = GVar.LoginUser.UserName;
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            // 계정 정보 INSERT
            if (m_dbObject.InsertRow(m_dtTable.Rows[0]) == false)
            {
                return false;
            }

            // Code is read back from the row after the insert, so CallerHandler gets the code as
            // stored.
            Code = m_dtTable.Rows[0]["code"].ToString();

            return true;
        }

        private bool DbUpdate()
        {
            // Only the updater columns change on edit; the creator columns keep their loaded
            // values.
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            return m_dbObject.UpdateRow(m_dtTable.Rows[0]);
        }
    }
}
