/*
 * Adds or edits one row of the makeline_m table, keyed by code and office code, through a WPF
 * dialog. The constructor only fixes the mode and default keys. On load, the window reads the row
 * (or, when adding, gets a fresh row from MakeLineTable.GetNewRow) and copies it into the
 * controls. Saving copies the controls back into the same DataRow, validates it, inserts or
 * updates it through MakeLineTable, and reports the resulting Code to CallerHandler. The one-row
 * DataTable m_dtTable is the shared state: every step works on Rows[0], so it must be loaded
 * before any of them runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using System.Data;
using System.ComponentModel;

using MjLib;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// MakeLineSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MakeLineSaveWindow : Window
    {
        #region Defines
        /// <summary>
        /// Length cap applied to txtCode on load, so a typed code has at most four characters, e.g.
        /// 9999.
        /// </summary>
        const int CODE_MAX_LENGTH = 4;
        #endregion

        #region Members
        /// <summary>
        /// Table helper over GVar.Db that supplies new rows, input checks, insert and update.
        /// </summary>
        private DbObject.MakeLineTable m_dbObject = null;
        /// <summary>
        /// Holds the single row being edited; filled by LoadDataTable and, in add mode, by
        /// GetNewRow.
        /// </summary>
        private DataTable m_dtTable = null;

        /// <summary>
        /// Per-window user settings: handed to the common load/close helpers and used to remember
        /// the continue-save checkbox.
        /// </summary>
        private IConfigManager m_cfgForm;

        /// <summary>
        /// Decides between insert and update at save time and which controls are shown.
        /// </summary>
        private SaveMode m_saveMode = SaveMode.ADDNEW;

        /// <summary>
        /// Office code used in the query's WHERE clause and, when not -1, given to the table helper
        /// before insert; the caller must set it before the window loads.
        /// </summary>
        public int m_ocode = -1;
        #endregion

        #region Properties
        /// <summary>
        /// Code of the row to edit, set by the caller; "-1" means no existing row, and after an
        /// insert it holds the row's code.
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// Has effect only in add mode, where it shows the continue-save checkbox.
        /// </summary>
        public bool IsShowContinue { private get; set; }
        /// <summary>
        /// Column name whose bound control gets first focus; txtName is the fallback when no
        /// focusable control is found.
        /// </summary>
        public string FirstFocusFieldName { private get; set; }
        /// <summary>
        /// Invoked after each successful save with the row's code and the mode.
        /// </summary>
        public SaveWindowDelegate CallerHandler { private get; set; }
        #endregion

        #region Init
        /// <summary>
        /// Data is not read here but in Window_Loaded, so Code and m_ocode set by the caller after
        /// construction are the ones used.
        /// </summary>
        public MakeLineSaveWindow(SaveMode _saveMode)
        {
            this.InitializeComponent();

            this.m_saveMode = _saveMode;

            this.m_dbObject = new MakeLineTable(GVar.Db);

            //config
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);

            this.Code = "-1";
            this.m_ocode = -1;
        }

        /// <summary>
        /// Order matters: the row must be loaded and, in add mode, created before RefreshData reads
        /// Rows[0]; any failing step closes the window.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //config
            if (!GMod.WindowLoadedCommon(this, this.m_cfgForm)) { this.Close(); return; }

            //Max Length
            this.txtCode.MaxLength = CODE_MAX_LENGTH;
            txtName.MaxLength = 100;
            txtsName.MaxLength = 100;

            //DataTable
            if (!this.LoadDataTable(this.Code)) { this.Close(); return; }

            //New Row - 신규저장일 경우
            switch (this.m_saveMode)
            {
                case SaveMode.ADDNEW:
                    this.Title += J3Main.Properties.Resources.Str04012;
                    this.m_dbObject.GetNewRow(this.m_dtTable);
                    // AcceptChanges marks the fresh row Unchanged, so Window_Closing asks about
                    // unsaved data only after the user's edits make it Modified.
                    this.m_dtTable.Rows[0].AcceptChanges();
                    break;
                case SaveMode.EDIT:
                    this.Title += J3Main.Properties.Resources.Str04013;
                    //코드자동생성
                    this.chkCodeAuto.Visibility = Visibility.Collapsed;
                    break;
                default:
                    break;
            }

            //FillData
            if (!this.RefreshData()) { this.Close(); return; }

            //ReLoaded, Default Focus
            if (this.m_saveMode == SaveMode.ADDNEW && this.IsShowContinue)
            {
                this.chkContinueSave.Visibility = Visibility.Visible;
                // The stored text is compared as a string: only "False", or a missing value that
                // defaults to it, leaves the box unchecked; any other stored text checks it.
                if (this.m_cfgForm.GetValue("chkContinueSave", false.ToString()) == false.ToString())
                {
                    this.chkContinueSave.IsChecked = false;
                }
                else
                {
                    this.chkContinueSave.IsChecked = true;
                }
            }
            else
            {
                this.chkContinueSave.Visibility = Visibility.Collapsed;
            }

            //컨트롤 포커싱
            bool isFocused = false;
            if (!string.IsNullOrWhiteSpace(this.FirstFocusFieldName))
            {
                Control findControl = ControlsUtil.GetControlByFieldName(this.FirstFocusFieldName, this);

                if (findControl != null && findControl.Focusable)
                {
                    findControl.Focus();
                    isFocused = true;
                }
            }

            if (isFocused == false)
            {
                this.txtName.Focus();
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // No prompt after a successful save (DialogResult true) or when no row was loaded.
            // AssignData runs first so edits still in the controls reach the row and change its
            // RowState; if it refuses the code text, its message shows and closing goes on without
            // the question.
            if (this.DialogResult != true && this.m_dtTable != null && this.m_dtTable.Rows.Count > 0)
            {
                //UI상의 컨트롤 변경사항을 DataTable로 AssignData
                if (this.AssignData() == true)
                {
                    //이벤트상 Row가 Modified이고 저장이 되지 않은 경우 묻기
                    if (this.m_dtTable.Rows[0].RowState == DataRowState.Modified)
                    {
                        // Answering No cancels the close; Yes continues to the common config save.
                        if (MsgBox.ShowYesNo(this, J3Main.Properties.Resources.MSG_NOT_SAVED_CLOSE, J3Main.Properties.Resources.Str04011, false) == MessageBoxResult.No)
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                }
            }

            //config
            GMod.WindowClosingCommon(this, this.m_cfgForm);
        }

        /// <summary>
        /// Preview handling sees F2 before the focused control does; only bare F2 counts.
        /// PerformClick sends it through the same path as a click on Save.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //F2 Save
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Closes the window when the login lacks input permission for this screen.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // 권한 확인
            // 입력 권한
            if (!GVar.Auth.CheckAuth("MakeLineInfoManageUC", AuthorityType.INPUT, false, true, true)) { this.Close(); return; }
        }
        #endregion

        #region DataTable
        /// <summary>
        /// The code is parsed first, so only an integer is placed in the SQL text; a non-number
        /// returns false. Creator and updater names come from employees in the same office. Returns
        /// false on a failed query, or in edit mode when no row matches; an empty result is
        /// accepted in add mode because a row is added afterwards.
        /// </summary>
        private bool LoadDataTable(string _code)
        {
            int code;
            if (!int.TryParse(_code, out code)) return false;

            string sql = "select a.ocode, a.code, a.name, a.sname, a.hidden, a.remarks ";
            sql += " , a.data_created, a.data_creator, a.data_updated, a.data_updater ";
            sql += " , b.name AS data_updater_name, c.name AS data_creator_name ";
            sql += " from makeline_m as a ";
            sql += " left join employees as b on a.data_updater=b.code and b.ocode=a.ocode";
            sql += " left join employees as c on a.data_creator=c.code and c.ocode=a.ocode";
            sql += " where a.code=" + code.ToString();
            sql += "   and a.ocode=" + this.m_ocode.ToString();

            this.m_dtTable = GVar.Db.GetDataTable(sql, true, false);
            if (this.m_dtTable == null) return false;
            if (this.m_saveMode == SaveMode.EDIT && this.m_dtTable.Rows.Count == 0) return false;

            return true;
        }

        /// <summary>
        /// The hidden column is cast straight to bool, so it must hold a non-null boolean. Audit
        /// fields show only outside add mode, e.g. creator 12 is displayed as " (12)" after the
        /// name.
        /// </summary>
        private bool RefreshData()
        {
            DataRow row = this.m_dtTable.Rows[0];

            //컨트롤에 출력
            this.txtCode.Text = row["code"].ToString();
            this.txtName.Text = row["name"].ToString();
            this.txtsName.Text = row["sname"].ToString();
            this.txtRemarks.Text = row["remarks"].ToString();
            this.chkHideData.IsChecked = (bool)row["hidden"];

            if (this.m_saveMode != SaveMode.ADDNEW)
            {
                this.txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", row["data_created"]);
                this.txtDataCreatorName.Text = row["data_creator_name"].ToString();
                this.txtDataCreator.Text = string.Format(" ({0})", row["data_creator"]);
                this.txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", row["data_updated"]);
                this.txtDataUpdaterName.Text = row["data_updater_name"].ToString();
                this.txtDataUpdater.Text = string.Format(" ({0})", row["data_updater"]);
            }

            return true;
        }

        /// <summary>
        /// Reverse of RefreshData. In add mode, an empty code box stores DBNull, which is the state
        /// the auto-code checkbox produces.
        /// </summary>
        private bool AssignData()
        {
            DataRow row = this.m_dtTable.Rows[0];

            //신규모드 - code
            if (this.m_saveMode == SaveMode.ADDNEW)
            {
                //코드 자동
                if (txtCode.Text == string.Empty)
                {
                    TableBase.ChangedAssign(row, "code", DBNull.Value);
                }
                else
                {
                    // Text that is not a whole number is refused here; nothing shown limits the box
                    // to digits, only its length to CODE_MAX_LENGTH (4).
                    int nCode;
                    if (!int.TryParse(txtCode.Text, out nCode))
                    {
                        MessageBox.Show(J3Main.Properties.Resources.Str00270);
                        txtCode.Focus();
                        return false;
                    }
                    TableBase.ChangedAssign(row, "code", nCode);
                }
            }
            //수정모드 - code: no change

            TableBase.ChangedAssign(row, "name", txtName.Text);
            TableBase.ChangedAssign(row, "sname", txtsName.Text);
            TableBase.ChangedAssign(row, "remarks", txtRemarks.Text);
            // IsChecked is a nullable bool and is passed as it is.
            TableBase.ChangedAssign(row, "hidden", chkHideData.IsChecked);

            return true;
        }
        #endregion

        #region 버튼 이벤트
        /// <summary>
        /// Runs AssignData, then IsValid, then insert or update; any failure returns with the
        /// window left open.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            //Focus
            if (!this.btnSave.IsFocused)
            {
                this.btnSave.Focus();
            }

            //UI상의 컨트롤 변경사항을 DataTable로 AssignData
            if (!this.AssignData()) return;

            //Valid Check
            if (!this.IsValid()) return;

            //신규/수정 DB 처리
            bool isOk = false;
            switch (this.m_saveMode)
            {
                case SaveMode.ADDNEW:
                    isOk = this.DbInsert();
                    break;
                case SaveMode.EDIT:
                    isOk = this.DbUpdate();
                    break;
            }

            if (!isOk)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            //저장 메시지
            MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);

            //CallerHandler
            if (this.CallerHandler != null)
            {
                // After an insert, Code holds the value DbInsert read back from the row.
                this.CallerHandler(this.Code, this.m_saveMode);
            }

            //Clear - 계속입력
            if (this.chkContinueSave.IsChecked == true && this.m_saveMode == SaveMode.ADDNEW)
            {
                this.ContinueAddNew();
            }
            else
            {
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Replaces the saved row with a blank new one in the same table, so the next save inserts
        /// again. AcceptChanges again keeps an untouched row from triggering the close prompt.
        /// </summary>
        private void ContinueAddNew()
        {
            this.Code = "-1";

            //Rows clear
            this.m_dtTable.Rows.Clear();

            // 새 Row 생성
            this.m_dbObject.GetNewRow(this.m_dtTable);
            this.m_dtTable.Rows[0].AcceptChanges();

            //FillData
            if (!this.RefreshData())
            {
                this.Close();
                return;
            }

            //Focus
            this.txtName.Focus();
        }
        #endregion

        #region DB Manage
        /// <summary>
        /// The code is required only while the box is editable, i.e. auto-code unchecked. Then the
        /// table helper's checks run, and on failure its message, if any, is shown and the field it
        /// names gets focus.
        /// </summary>
        private bool IsValid()
        {
            //코드 - 자동생성 체크박스가 꺼져 있을 경우
            if (this.m_saveMode == SaveMode.ADDNEW)
            {
                if (txtCode.IsReadOnly == false && ControlsUtil.IsEmptyControl(this.txtCode,J3Main.Properties.Resources.Str00270, true)) return false;
            }

            //IsValidInput
            if (!this.m_dbObject.IsValidInput(this.m_saveMode, this.m_dtTable.Rows[0]))
            {
                if (this.m_dbObject.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(this.m_dbObject.LastInvalidErrMessage);
                }

                Control findControl = ControlsUtil.GetControlByFieldName(this.m_dbObject.LastInvalidErrField, this);
                if (findControl != null && findControl.Focusable)
                {
                    findControl.Focus();
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Creator and updater are both set to the logged-in user; the name columns keep the
        /// display fields consistent with the joined query. Code is read back from the row after
        /// InsertRow, so whatever the row then holds is passed on to CallerHandler.
        /// </summary>
        private bool DbInsert()
        {
            //data_creator, data_updater
            this.m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            this.m_dtTable.Rows[0]["data_creator_name"] = GVar.LoginUser.UserName;
            this.m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            this.m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            //ocode
            if (this.m_ocode != -1)
            {
                // Only a caller-supplied office is passed on; otherwise the helper keeps its own
                // value.
                this.m_dbObject.Office_code = this.m_ocode;
            }

            if (this.m_dbObject.InsertRow(this.m_dtTable.Rows[0], true) == false) return false;

            //new code
            this.Code = this.m_dtTable.Rows[0]["code"].ToString();

            return true;
        }

        /// <summary>
        /// Only the updater fields change; the creator recorded at insert stays.
        /// </summary>
        private bool DbUpdate()
        {
            //data_updater
            this.m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            this.m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            return this.m_dbObject.UpdateRow(this.m_dtTable.Rows[0], true);
        }
        #endregion

        #region Event
        /// <summary>
        /// Checking makes txtCode read-only and empty, so AssignData stores DBNull and IsValid
        /// skips the empty-code check. An indeterminate state counts as unchecked.
        /// </summary>
        private void chkCodeAuto_Click(object sender, RoutedEventArgs e)
        {
            if (this.m_saveMode != SaveMode.ADDNEW) return;

            //리드온리
            this.txtCode.IsReadOnly = this.chkCodeAuto.IsChecked.GetValueOrDefault(false);
            if (this.txtCode.IsReadOnly == true)
            {
                this.txtCode.Text = string.Empty;
            }
        }

        /// <summary>
        /// Saves the state as text, which Window_Loaded later compares with "False".
        /// </summary>
        private void chkContinueSave_Click(object sender, RoutedEventArgs e)
        {
            this.m_cfgForm.SetValue("chkContinueSave", this.chkContinueSave.IsChecked.ToString());
        }
        #endregion
    }
}
