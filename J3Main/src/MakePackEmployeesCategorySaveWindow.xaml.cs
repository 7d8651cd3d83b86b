// MakePackEmployeesCategorySaveWindow: written as its sibling MakePackPlaceCategorySaveWindow over MakePackEmployeesCategoryTable (same columns); no file of the first commit had it.
using System;
using System.Windows;
using System.Windows.Input;
using MjLib;
using M1 = MjWpfForms;
using M2 = MjWpfControls;
using J3Main.Modules;
using J3Main.DbObject;

namespace J3Main {
    public partial class MakePackEmployeesCategorySaveWindow : Window {
        /// <summary>
        /// Limits the code box to four characters.
        /// </summary>
        private const int CODE_MAX_LENGTH = 4;      // 코드 최대 길이

        private MakePackEmployeesCategoryTable m_dbObject;      // DB개체
        /// <summary>
        /// Holds the single row being edited; in add mode the query returns no rows, and GetNewRow
        /// adds the one row that all later steps read as Rows[0].
        /// </summary>
        private System.Data.DataTable m_dtTable;    // 기준데이블
        private IConfigManager m_cfgForm;   // 환경설정

        /// <summary>
        /// Chosen once by the constructor; it sets the title, which fields are saved, and whether
        /// an insert or an update runs.
        /// </summary>
        private SaveMode m_saveMode = SaveMode.ADDNEW;   // 추가,수정,삭제모드

        /// <summary>
        /// Key of the row to edit, set by the caller before ShowDialog; "-1" means a new row. After
        /// an insert it holds the saved row's code, which is passed to CallerHandler.
        /// </summary>
        public string Code{
            get; set;
        }

        /// <summary>
        /// When set in add mode, the "continue adding" check box is shown and its last state is
        /// restored.
        /// </summary>
        public bool IsShowContinue {
            private get; set;
        }

        /// <summary>
        /// Called after every successful save with the code and mode, before the window either
        /// resets for the next row or closes.
        /// </summary>
        public SaveWindowDelegate CallerHandler {
            private get; set;
        }

        public MakePackEmployeesCategorySaveWindow(SaveMode _saveMode) {
            InitializeComponent();

            m_saveMode = _saveMode;
            m_dbObject = new MakePackEmployeesCategoryTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);  // cfg
            Code = "-1";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            if( !InitControls() ){
                this.Close();
                return;
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e) {
            
        }

        /// <summary>
        /// A close without a successful save asks for confirmation only when the edited row differs
        /// from what was loaded; answering No keeps the window open. If the code box is not a
        /// number, AssignData fails and the window closes without asking.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            if( DialogResult != true ) {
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

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        /// <summary>
        /// F2 saves, the same as the Save button.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
            if(e.Key == Key.F2 &&
                e.KeyboardDevice.Modifiers == ModifierKeys.None) {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Automatic code makes the box read-only and empties it, so AssignData stores DBNull for
        /// the code and IsValid skips the empty-code check.
        /// </summary>
        private void chkCodeAuto_Click(object sender, RoutedEventArgs e) {
            txtCode.IsReadOnly = chkCodeAuto.IsChecked == true;

            if(txtCode.IsReadOnly){
                txtCode.Text = string.Empty;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e) {
            DataSave();
        }

        /// <summary>
        /// Fails, and the window closes, if the shared load step fails, Code is not an integer, or
        /// an edited row is not found.
        /// </summary>
        private bool InitControls() {
            if(!GMod.WindowLoadedCommon(this, m_cfgForm)) {
                return false;
            }

            txtCode.MaxLength = CODE_MAX_LENGTH;
            txtName.MaxLength = 50;
            txtRemarks.MaxLength = 100;

            if(!LoadDataTable(Code)) {
                return false;
            }

            switch (m_saveMode) {
            case SaveMode.ADDNEW :
                this.Title += Properties.Resources.Str04012;
                // AcceptChanges makes the fresh row Unchanged, so the Modified check in
                // Window_Closing reacts only to what the user types, not to the new row itself.
                m_dbObject.GetNewRow(m_dtTable);
                m_dtTable.Rows[0].AcceptChanges(); // RowState 반영
                break;
            case SaveMode.EDIT:
                this.Title += Properties.Resources.Str04013;
                // The code is fixed once a row exists, so the auto-code option is hidden when
                // editing.
                this.chkCodeAuto.Visibility = System.Windows.Visibility.Collapsed;
                break;
            }

            if(!RefreshData()) {
                return false;
            }

            txtName.Focus();

            // The stored value is the text of the check box state; only "False" or a missing value
            // leaves it unchecked, any other stored text checks it.
            if(m_saveMode == SaveMode.ADDNEW && IsShowContinue == true) {
                chkContinueSave.Visibility = System.Windows.Visibility.Visible;

                if(m_cfgForm.GetValue("chkContinueSave", false.ToString()) ==
                    false.ToString()) {
                    chkContinueSave.IsChecked = false;
                }
                else {
                    chkContinueSave.IsChecked = true;
                }
            }
            else {
                chkContinueSave.Visibility = System.Windows.Visibility.Collapsed;
            }

            return true;
        }

        /// <summary>
        /// Queries the row with the names of its creator and last updater from employees. For "-1"
        /// in add mode no row comes back, which still gives the columns GetNewRow needs; in edit
        /// mode an empty result is a failure.
        /// </summary>
        private bool LoadDataTable(string _code) {
            string sSql = string.Empty;

            int codeValue;
            if(!int.TryParse(_code, out codeValue)) {
                return false;
            }

            sSql += "SELECT a.*, b.name AS data_updater_name, c.name AS data_creator_name ";
            sSql += string.Format(" FROM {0} as a ", m_dbObject.TableName );
            sSql += " LEFT JOIN employees as b ON a.data_updater = b.code ";
            sSql += " LEFT JOIN employees as c ON a.data_creator = c.code ";
            sSql += " WHERE a.code = " + codeValue;

            m_dtTable = GVar.Db.GetDataTable(sSql, true, false);

            if( m_dtTable == null) {
                return false;
            }
            if(m_saveMode == SaveMode.EDIT && m_dtTable.Rows.Count == 0) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies Rows[0] into the text boxes; the audit fields are filled only outside add mode,
        /// because a new row has no creator or dates yet.
        /// </summary>
        private bool RefreshData() {
            System.Data.DataRow dataR = m_dtTable.Rows[0];

            txtCode.Text = dataR["code"].ToString();
            txtName.Text = dataR["name"].ToString();
            txtRemarks.Text = dataR["remarks"].ToString();

            if( m_saveMode != SaveMode.ADDNEW ) {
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
        /// Steps in order: write the boxes into the row, validate, insert or update, report to the
        /// caller, then either reset for another add or close with DialogResult = true.
        /// </summary>
        private void DataSave() {

            // Moving focus to the Save button first makes the control being edited lose focus
            // before its value is read.
            if(btnSave.IsFocused == false) {
                btnSave.Focus();
            }

            if(AssignData() == false) {
                return;
            }

            if(IsValid() == false) {
                return;
            }

            bool isSucc = false;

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

            if(this.CallerHandler != null) {
                this.CallerHandler(this.Code, m_saveMode);
            }

            // Continue mode keeps the dialog open for another row; the caller has already been
            // told about this save through CallerHandler.
            if(chkContinueSave.IsChecked == true && m_saveMode == SaveMode.ADDNEW) {
                ContinueAddNew();
                return;
            }

            this.DialogResult = true;
        }

        /// <summary>
        /// Resets to a blank new row the same way InitControls does: Code "-1", one fresh row, then
        /// AcceptChanges so closing without typing does not ask about unsaved data.
        /// </summary>
        private void ContinueAddNew() {
            Code = "-1";

            m_dtTable.Rows.Clear();
            m_dbObject.GetNewRow(m_dtTable);
            m_dtTable.Rows[0].AcceptChanges(); // RowState 반영

            if(!RefreshData()) {
                this.Close();
                return;
            }

            txtName.Focus();
        }

        /// <summary>
        /// Copies the boxes into Rows[0]. The code is written only in add mode: empty becomes
        /// DBNull, non-numeric text focuses the box and returns false, so nothing else is written.
        /// </summary>
        private bool AssignData() {
            System.Data.DataRow dataR = m_dtTable.Rows[0];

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

            TableBase.ChangedAssign(dataR, "name", txtName.Text);
            TableBase.ChangedAssign(dataR, "remarks", txtRemarks.Text);

            return true;
        }

        private bool IsValid() {
            // A manually entered code must not be blank; whitespace alone counts as blank.
            if(m_saveMode == SaveMode.ADDNEW && txtCode.IsReadOnly == false) {
                if(ControlsUtil.IsEmptyControl(txtCode,
                    Properties.Resources.Str00270,
                    true)) {
                    return false;
                }
            }

            // Table rules come from the DB object; on failure its message is shown and the control
            // named for the failing field, such as txtName for "name", gets focus if it can.
            if(!m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]) ){
                if(m_dbObject.LastInvalidErrMessage != string.Empty) {
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                }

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
        /// Stamps the signed-in user as both creator and updater, then reads the code back from the
        /// row after the insert so that CallerHandler gets the saved key.
        /// </summary>
        private bool DbInsert() {
            TableBase.ChangedAssign(m_dtTable.Rows[0], "data_creator",
                GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(m_dtTable.Rows[0], "data_updater",
                GVar.LoginUser.UserCode);

            if(!m_dbObject.InsertRow(m_dtTable.Rows[0], true)) {
                return false;
            }

            Code = m_dtTable.Rows[0]["code"].ToString();

            return true;
        }

        /// <summary>
        /// An update stamps only the updater; the creator stays as it was loaded.
        /// </summary>
        private bool DbUpdate() {
            TableBase.ChangedAssign(m_dtTable.Rows[0], "data_updater",
                GVar.LoginUser.UserCode);
            return m_dbObject.UpdateRow(m_dtTable.Rows[0], true);
        }
        
        /// <summary>
        /// Saves the check box state at once, so the next add window opens with it.
        /// </summary>
        private void chkContinueSave_Click(object sender, RoutedEventArgs e) {
            m_cfgForm.SetValue("chkContinueSave", chkContinueSave.IsChecked.ToString());
        }
    }
}
