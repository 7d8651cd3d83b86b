/*
 * Provides an add/edit dialog for one row of a customer category table whose name is given by the
 * caller. Loading reads the row whose code is in Code, joined to employees for the creator and
 * updater names; in add mode the table object adds a new row, which is then marked unchanged.
 * Saving copies the text boxes into the row, validates it, then inserts or updates. After that it
 * either closes with DialogResult true or, with continue-save checked, reports to CallerHandler
 * and resets for another entry. Closing without saving asks for confirmation when the row has
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using J3Main.Modules;
using J3Main.DbObject;


namespace J3Main
{
    /// <summary>
    /// CustomerCategorySaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomerCategorySaveWindow : Window
    {
        /// <summary>
        /// Maximum number of characters the code box accepts.
        /// </summary>
        private const int CODE_MAX_LENGTH = 4;

        #region Properties
        /// <summary>
        /// Key of the row to load; InitControls reads it, so it must be set before the window
        /// loads. After an insert it holds the new row's code, and ContinueAddNew sets it back to
        /// -1.
        /// </summary>
        public string Code { get; set; } = "-1";
        /// <summary>
        /// Called only when continue-save is checked; a plain save closes the dialog instead.
        /// </summary>
        public SaveWindowDelegate CallerHandler { private get; set; } = null;

        #endregion

        #region Member Variables
        private CustomerCategoryTable m_dbObject = null;
        /// <summary>
        /// The row at index 0 is the one the controls read from and write into.
        /// </summary>
        private DataTable m_dtTable = null;
        private IConfigManager m_cfgForm = null;
        private SaveMode m_saveMode = SaveMode.ADDNEW;

        #endregion

        #region Constructor
        public CustomerCategorySaveWindow(SaveMode _saveMode, string _tableName)
        {
            InitializeComponent();

            this.m_saveMode = _saveMode;

            // DB 테이블 명을 지정하여 DbObject생성.
            m_dbObject = new CustomerCategoryTable(GVar.Db);
            // Must be set before loading, since LoadDataTable builds its FROM clause from
            // TableName.
            m_dbObject.TableName = _tableName;

            string _cfgFormId = this.GetType().Name;
            m_cfgForm = GMod.GetUserConfig(_cfgFormId, 0);
        }

        #endregion

        #region Event Handler
        #region Window Event
        /// <summary>
        /// Window Loaded 이벤트 핸들러
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.InitControls() == false)
            {
                this.Close();
                return;
            }
        }
        /// <summary>
        /// Window ContentRendered 이벤트 핸들러
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Closes the window once it is shown if the user lacks input authority on
            // CustomerCategoryManageWindow.
            if (GVar.Auth.CheckAuth("CustomerCategoryManageWindow", AuthorityType.INPUT, false, true, true) == false)
            {
                // 작업권한없음!
                this.Close();
                return;
            }
        }
        /// <summary>
        /// Window Closing 이벤트 핸들러
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The prompt appears only when the dialog was not confirmed, a row exists, the box
            // values copy into it, and the copy leaves it Modified. If the code text is not an
            // integer, AssignData fails and the window closes without asking.
            if (this.DialogResult != true
                && m_dtTable != null && m_dtTable.Rows.Count > 0
                && this.AssignData() == true 
                && m_dtTable.Rows[0].RowState == DataRowState.Modified)
            {
                // 변경되었으나 저장 하지 않았습니다.
                if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011) == MessageBoxResult.No)
                {
                    // Answering No cancels the close and also skips the common closing work.
                    e.Cancel = true;
                    return;
                }
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }
        /// <summary>
        /// Window PreviewKeyDown 이벤트 핸들러
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }
        #endregion

        #region Control Event

        private void chkCodeAuto_Click(object sender, RoutedEventArgs e)
        {
            // Checking auto-code makes the box read-only and clears it, so AssignData stores
            // DBNull for the code and IsValid skips the empty-code check.
            txtCode.IsReadOnly = chkCodeAuto.IsChecked.GetValueOrDefault();
            if (txtCode.IsReadOnly == true)
                txtCode.Text = string.Empty;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            this.DataSave();
        }

        #endregion
        #endregion

        #region Private Methods
        private bool InitControls()
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                return false;
            }

            // In add mode the fresh row is accepted right away, so Window_Closing counts only
            // later edits as changes.
            txtCode.MaxLength = CODE_MAX_LENGTH;

            // Load기본 데이터
            if (LoadDataTable(this.Code) == false)
                return false;

            // 입력 모드에 따른 초기화
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    this.Title += Properties.Resources.Str04012;
                    m_dbObject.GetNewRow(m_dtTable);
                    m_dtTable.Rows[0].AcceptChanges();
                    break;
                case SaveMode.EDIT:
                    this.Title += Properties.Resources.Str04013;
                    // The auto-code box is hidden in edit mode because AssignData writes the code
                    // only when adding.
                    chkCodeAuto.Visibility = Visibility.Collapsed;
                    break;
            }

            // 계속 입력여부 표시/숨김.
            if (m_saveMode == SaveMode.ADDNEW)
                chkContinueSave.Visibility = Visibility.Visible;
            else
                chkContinueSave.Visibility = Visibility.Collapsed;

            // Fails when no row is present, for example in edit mode with a code that matched
            // nothing; the window then closes.
            if (RefreshData() == false)
                return false;

            // 첫 포커스 - 이름
            txtName.Focus();

            // 화면 초기화 성공.
            return true;
        }

        /// <summary>
        /// Returns false for a non-integer code or a null table. An empty result still returns true
        /// and leaves RefreshData to reject it. The inner joins on employees drop any row whose
        /// creator or updater has no employee entry.
        /// </summary>
        private bool LoadDataTable(string _code)
        {
            int _codeValue;
            if (int.TryParse(_code, out _codeValue) == false)
                return false;

            string _sql = string.Empty;
            _sql += "SELECT a.*, ";
            _sql += "b.name AS data_updater_name, c.name AS data_creator_name ";
            _sql += string.Format(" FROM {0} a ", m_dbObject.TableName);
            _sql += " INNER JOIN employees b ON a.data_updater = b.code ";
            _sql += " INNER JOIN employees c ON a.data_creator = c.code ";
            _sql += " WHERE a.code = " + _codeValue;

            m_dtTable = GVar.Db.GetDataTable(_sql, true);

            if (m_dtTable == null)
                return false;

            return true;
        }

        private bool RefreshData()
        {
            if (m_dtTable.Rows.Count == 0)
                return false;
            DataRow _dr = m_dtTable.Rows[0];

            txtCode.Text = _dr["code"].ToString();
            txtName.Text = _dr["name"].ToString();
            txtRemarks.Text = _dr["remarks"].ToString();

            // 수정일때는 정보를 갱신한다.
            if (m_saveMode != SaveMode.ADDNEW)
            {
                // Audit fields are filled only outside add mode; creator and updater codes follow
                // the names in parentheses, e.g. " (12)".
                txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", _dr["data_created"]);
                txtDataCreatorName.Text = _dr["data_creator_name"].ToString();
                txtDataCreator.Text = string.Format(" ({0})", _dr["data_creator"]);

                txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", _dr["data_updated"]);
                txtDataUpdaterName.Text = _dr["data_updater_name"].ToString();
                txtDataUpdater.Text = string.Format(" ({0})", _dr["data_updater"]);
            }

            return true;
        }

        private void DataSave()
        {
            // Focus moves to the save button before the boxes are read, also when F2 starts the
            // save.
            if (btnSave.IsFocused == false)
                btnSave.Focus();

            // Stops without a message if the code text is not an integer, and with the validator's
            // message and focus if validation fails.
            if (this.AssignData() == false)
                return;
            if (this.IsValid() == false)
                return;

            bool _result = false;
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    _result = DbInsert();
                    break;
                case SaveMode.EDIT:
                    _result = DbUpdate();
                    break;
            }

            if (_result == false)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner);

            // With continue-save checked the dialog stays open: the caller gets the saved code,
            // then a blank row replaces the saved one.
            if (chkContinueSave.IsChecked == true)
            {
                if (CallerHandler != null)
                    CallerHandler(Code, m_saveMode);

                ContinueAddNew();
            }
            else
            {
                // Setting DialogResult to true closes the dialog, and Window_Closing then skips
                // the unsaved-changes prompt.
                DialogResult = true;
            }
        }

        /// <summary>
        /// Must run before IsValid, which checks the row rather than the text boxes.
        /// </summary>
        private bool AssignData()
        {
            DataRow _dr = m_dtTable.Rows[0];

            // The code is only written when adding. Empty text becomes DBNull; text that is not an
            // integer fails the assignment.
            if (m_saveMode == SaveMode.ADDNEW)
            {
                int _codeValue;
                if (txtCode.Text == string.Empty)
                    TableBase.ChangedAssign(_dr, "code", DBNull.Value);
                else if (int.TryParse(txtCode.Text, out _codeValue))
                    TableBase.ChangedAssign(_dr, "code", _codeValue);
                else
                {
                    txtCode.Focus();
                    return false;
                }
            }
            TableBase.ChangedAssign(_dr, "name", txtName.Text);
            TableBase.ChangedAssign(_dr, "remarks", txtRemarks.Text);

            return true;
        }

        private bool IsValid()
        {
            // An empty code is rejected only in add mode with manual code entry.
            if (m_saveMode == SaveMode.ADDNEW && txtCode.IsReadOnly == false)
            {
                if (ControlsUtil.IsEmptyControl(txtCode, Properties.Resources.Str00270, true) == true)
                    return false;
            }

            // On a failure found by the table object, its message is shown only if non-empty, and
            // focus goes to the control for the failing field when one is found and focusable.
            if (m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]) == false)
            {
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);

                Control _ctrl = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                if (_ctrl != null && _ctrl.Focusable == true)
                    _ctrl.Focus();

                return false;
            }

            return true;
        }

        private void ContinueAddNew()
        {
            // The rows are cleared before a new one is added, so Rows[0] is the blank row;
            // accepting it keeps the closing prompt from firing for an untouched entry.
            Code = "-1";

            m_dtTable.Rows.Clear();
            m_dbObject.GetNewRow(m_dtTable);
            m_dtTable.Rows[0].AcceptChanges();

            if (RefreshData() == false)
            {
                this.Close();
                return;
            }

            txtName.Focus();
        }

        private bool DbInsert()
        {
            // A new row gets the logged-in user as both creator and updater.
            TableBase.ChangedAssign(m_dtTable.Rows[0], "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(m_dtTable.Rows[0], "data_updater", GVar.LoginUser.UserCode);

            // On success Code takes the row's code, which CallerHandler and the caller then read.
            if (m_dbObject.InsertRow(m_dtTable.Rows[0], true) == false)
                return false;

            // Code를 전역변수에 할당.
            Code = m_dtTable.Rows[0]["code"].ToString();

            return true;
        }

        private bool DbUpdate()
        {
            // Editing changes only the updater; the creator stays as loaded.
            TableBase.ChangedAssign(m_dtTable.Rows[0], "data_updater", GVar.LoginUser.UserCode);

            return m_dbObject.UpdateRow(m_dtTable.Rows[0], true);
        }
        #endregion
    }
}
