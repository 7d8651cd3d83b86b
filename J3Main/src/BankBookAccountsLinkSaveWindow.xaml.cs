/*
 * Edits one row of the link table, either a new row or the one whose midx is in Code.
 * Window_Loaded loads that row with the customer's name and the creator and updater names. In add
 * mode it adds a blank row, then shows the row in the controls. Save copies the controls back with
 * AssignData, validates through the table object, then inserts or updates. It reports each save
 * through CallerHandler, and either closes with DialogResult true or starts another blank row.
 * Closing without saving asks for confirmation when the row was changed.
 */
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace J3Main
{
    public partial class BankBookAccountsLinkSaveWindow : Window
    {
        BankBookAccountsLinkTable m_dbObject = null;
        DataTable m_dtTable;
        IConfigManager m_cfgForm;

        /// <summary>
        /// midx of the row to load, set by the caller and defaulting to "-1"; LoadDataTable queries
        /// by it and CallerHandler receives it after each save.
        /// </summary>
        public string Code { get; set; }
        SaveMode m_saveMode;
        public string AddNewDefaultText { private get; set; }

        /// <summary>
        /// 계속 저장 체크박스 보임 여부
        /// </summary>
        public bool IsShowContinue { private get; set; }

        /// <summary>
        /// Called after every successful save with Code and the save mode.
        /// </summary>
        public SaveWindowDelegate CallerHandler { private get; set; }

        /////////////////////////////////////////////////
        // Functions
        /////////////////////////////////////////////////
        #region Functions

        public BankBookAccountsLinkSaveWindow(SaveMode _saveMode)
        {
            InitializeComponent();

            m_saveMode = _saveMode;
            m_dbObject = new BankBookAccountsLinkTable(GVar.Db);

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            Code = "-1";
        }

        #endregion
        /////////////////////////////////////////////////
        // Event Handlers
        /////////////////////////////////////////////////
        #region Event Handlers

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            // The gubun box accepts at most 50 characters.
            this.txtGubun.MaxLength = 50;

            // A failed load closes the window before any control is filled.
            if (!LoadDataTable(Code))
            {
                this.Close();
                return;
            }

            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    this.Title += J3Main.Properties.Resources.Str04012;
                    this.txtGubun.IsReadOnly = false;
                    // In add mode the table object adds a blank row, and the rest of the window
                    // works on Rows[0].
                    m_dbObject.GetNewRow(m_dtTable);

                    if (!string.IsNullOrEmpty(this.AddNewDefaultText))
                    {
                        m_dtTable.Rows[0]["name"] = this.AddNewDefaultText;
                    }

                    // AcceptChanges marks the starting row unchanged, so only the user's later
                    // edits turn it Modified and trigger the unsaved-changes prompt on close.
                    m_dtTable.Rows[0].AcceptChanges();
                    break;
                case SaveMode.EDIT:
                    this.Title += J3Main.Properties.Resources.Str04013;
                    break;
            }

            // The continue checkbox is shown, and pre-ticked, only when adding and the caller
            // asked for it.
            if (m_saveMode == SaveMode.ADDNEW && this.IsShowContinue)
            {
                chkContinueSave.Visibility = Visibility.Visible;
                chkContinueSave.IsChecked = true;
            }
            else
            {
                chkContinueSave.Visibility = Visibility.Collapsed;
            }

            if (!RefreshData())
            {
                this.Close();
                return;
            }

            this.txtGubun.Focus();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Input rights are checked against the name "BankBookAccountsLinkManageWindow", not
            // this class's name.
            if (!GVar.Auth.CheckAuth("BankBookAccountsLinkManageWindow", AuthorityType.INPUT, false, true))
            {
                this.Close();
                return;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // After a successful save DialogResult is true, and the window closes without asking.
            if (this.DialogResult != true)
            {
                // The prompt appears only when a customer is chosen and copying the controls left
                // the row Modified; answering No cancels the close.
                if (AssignData() &&
                    m_dtTable.Rows[0].RowState == DataRowState.Modified &&
                    MsgBox.ShowYesNo(this, J3Main.Properties.Resources.MSG_NOT_SAVED_CLOSE, J3Main.Properties.Resources.Str04011) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // F2 with no modifier saves.
            if (e.Key == System.Windows.Input.Key.F2)
            {
                if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                {
                    ControlsUtil.PerformClick(btnSave);
                    e.Handled = true;
                }
            }
        }

        #endregion
        /////////////////////////////////////////////////
        // UI Control Function
        /////////////////////////////////////////////////
        #region UI Control Function

        /// <summary>
        /// 데이터 테이블에 데이터 로드
        /// </summary>
        /// <param name="_code"></param>
        /// <returns></returns>
        private bool LoadDataTable(string _code)
        {
            string sql = @"select a.*, c.comp_name, c.comp_alias, b1.name AS data_updater_name, b2.name AS data_creator_name FROM link as a INNER JOIN customers AS c ON a.linkccode = c.code";

            // Left joins keep a link whose creator or updater is not in employees; the name
            // columns are then empty.
            sql += " LEFT JOIN employees AS b1	ON a.data_updater = b1.code LEFT JOIN employees AS b2 ON a.data_creator = b2.code";


            // midx is compared as a quoted literal with single quotes doubled.
            sql += " where a.midx = '" + (_code ?? string.Empty).Replace("'", "''") + "'";

            m_dtTable = GVar.Db.GetDataTable(sql,true,false);

            // Only a null table counts as failure; an empty result still returns true.
            if (m_dtTable == null)
                return false;

            return true;
        }

        /// <summary>
        /// 데이터 테이블의 내용을 컨트롤에 출력
        /// </summary>
        private bool RefreshData()
        {
            DataRow dr = m_dtTable.Rows[0];
            
            this.txtGubun.Text = dr["gubun"].ToString(); 

            // The customer picker receives the code and the joined company name.
            fbCustomers.SetTextCode(dr["linkccode"], dr["comp_name"]);

            // Audit fields are shown only for a stored row; a new row has none yet.
            if (m_saveMode != SaveMode.ADDNEW)
            {
                // Dates show as year-month-day with 24-hour time.
                this.txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dr["data_created"]);
                this.txtDataCreatorName.Text = dr["data_creator_name"].ToString();
                // Codes appear in parentheses after the names, with a leading space.
                this.txtDataCreator.Text = string.Format(" ({0})", dr["data_creator"]);
                this.txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dr["data_updated"]);
                this.txtDataUpdaterName.Text = dr["data_updater_name"].ToString();
                this.txtDataUpdater.Text = string.Format(" ({0})", dr["data_updater"]);
            }
            return true;
        }

        /// <summary>
        /// 컨트롤에 출력된 내용을 데이터 테이블 로 옮김
        /// </summary>
        private bool AssignData()
        {
            // Without a chosen customer nothing is copied and callers stop: Save does nothing and
            // closing skips the prompt.
            if (fbCustomers.Code == string.Empty)
            {
                return false;
            }
            DataRow dr = m_dtTable.Rows[0];
            
            TableBase.ChangedAssign(dr, "gubun", this.txtGubun.Text);
            TableBase.ChangedAssign(dr, "linkccode", this.fbCustomers.Code);

            return true;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Focus moves to the Save button first, so a control still being edited loses focus
            // before its value is read, for example when F2 triggers the save.
            if (!this.btnSave.IsFocused)
            {
                this.btnSave.Focus();
            }

            if (!AssignData())
            {
                return;
            }

            if (!IsValid())
            {
                return;
            }

            bool proc = false;

            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    proc = DbInsert();
                    break;
                case SaveMode.EDIT:
                    proc = DbUpdate();
                    break;
            }

            // On failure the dialog stays open with the entered values.
            if (!proc)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            // The success message is shown over the owner window.
            FloatMsg.Show(J3Main.Properties.Resources.MSG_SAVE_SUCC, this.Owner);
            
            if (this.CallerHandler != null)
            {
                // The caller's grid is refreshed for each save, including each one made in
                // continue mode.
                this.CallerHandler(this.Code, m_saveMode);
            }

            // With continue ticked the window stays open for another new row; otherwise
            // DialogResult true closes it.
            if (this.chkContinueSave.IsChecked == true)
            {
                ContinueAddNew();
            }
            else
            {
                this.DialogResult = true;
            }
        }

        #endregion
        private void ContinueAddNew()
        {
            // Code is cleared for the next new row, and the mode stays add.
            this.Code = "";

            // The saved row is dropped and replaced with a fresh blank row, accepted as unchanged
            // so the close prompt reacts only to new input.
            m_dtTable.Rows.Clear();
            m_dbObject.GetNewRow(m_dtTable);
            m_dtTable.Rows[0].AcceptChanges();

            if (!RefreshData())
            {
                this.Close();
                return;
            }

            txtGubun.Focus();
        }

        /////////////////////////////////////////////////
        // DB Control Function
        /////////////////////////////////////////////////
        #region DB Control Function

        /// <summary>
        /// 입력값 유효성 검사
        /// </summary>
        private bool IsValid()
        {
            if (!m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]))
            {
                // An empty message means the check failed with no text to show, but focus still
                // moves.
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                }

                // The invalid field name is mapped to its control, and focus goes there only if
                // such a focusable control exists.
                Control ctrl = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                if (ctrl != null && ctrl.Focusable)
                {
                    ctrl.Focus();
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// 데이터 테이블의 내용 INSERT
        /// </summary>
        private bool DbInsert()
        {
            // Creator and updater are both the logged-in user; the name columns, filled by the
            // joins on load, are also set so the row carries them.
            m_dtTable.Rows[0]["data_creator"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_creator_name"] = GVar.LoginUser.UserName;
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater_name"] = GVar.LoginUser.UserName;

            if (!m_dbObject.InsertRow(m_dtTable.Rows[0]))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 데이터 테이블의 내용 UPDATE
        /// </summary>
        private bool DbUpdate()
        {
            // Only the updater code is stamped on update; the creator fields keep their loaded
            // values.
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;
            m_dtTable.Rows[0]["data_updater"] = GVar.LoginUser.UserCode;

            if (!m_dbObject.UpdateRow(m_dtTable.Rows[0]))
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}
