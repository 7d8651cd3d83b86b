/*
 * Edits a single storehouse rack record in a dialog, either a new rack or an existing one looked
 * up by rack number. Loading reads the rack, joined with creator and updater names, into a one-row
 * DataTable, or adds a fresh row for a new rack. It then calls AcceptChanges so that row starts
 * out unchanged. RefreshData copies the row into the controls and AssignData copies the controls
 * back. Saving validates, inserts or updates, notifies CallerHandler, then closes with
 * DialogResult true or starts another new rack. Closing without saving checks the row state to
 * warn about unsaved edits.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using MjWpfForms;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// 팝업 저장창 - 저장용 창
    /// </summary>
    public partial class StorehouseRacksSaveWindow : Window 
    {
        private StorehouseRacksTable m_dbObject;
        private DataTable m_dtTable;
        private IConfigManager m_cfgForm;

        private SaveMode m_saveMode;
        
        public StorehouseRacksSaveWindow(SaveMode _saveMode)
        {
            InitializeComponent();
            
            // The mode is fixed for the life of the window; Load, Save and Closing all branch on
            // it.
            m_saveMode = _saveMode;
            m_dbObject = new StorehouseRacksTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // "-1" parses as a number, so in ADDNEW the query in LoadDataTable still runs and
            // returns the columns for GetNewRow. An empty result is accepted in that mode.
            this.RackNo = "-1";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                Close();
                return;
            }

            // textbox maxlength 설정
            this.txtRackCode.MaxLength = 50;
            this.txtRackName.MaxLength = 50;
            this.txtRemarks.MaxLength = 100;

            // The table must be loaded before the mode switch, because GetNewRow needs its
            // columns.
            if (LoadDataTable(this.RackNo) == false)
            {
                Close();
                return;
            }
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    this.Title += Properties.Resources.Str04012;
                    m_dbObject.GetNewRow(m_dtTable);
                    // A new rack takes the storehouse code the caller set on StoreHouseCode.
                    m_dtTable.Rows[0]["scode"] = this.StoreHouseCode;
                    if (String.IsNullOrEmpty(AddNewDefaultText) == false)
                    {
                        m_dtTable.Rows[0]["rack_name"] = AddNewDefaultText;
                    }
                    // Accepting here makes the default values the baseline, so only later edits
                    // leave the row Modified for the check in Window_Closing.
                    m_dtTable.Rows[0].AcceptChanges();
                    break;
                case SaveMode.EDIT:
                    this.Title += Properties.Resources.Str04013;
                    break;
                default:
                    break;
            }
            // 연속입력 설정
            if (m_saveMode == SaveMode.ADDNEW && IsShowContinue)
            {
                this.chkContinueSave.Visibility = Visibility.Visible;
                // With no stored value the default is "True"; the Click handler stores "True" or
                // "False", for example after the user unticks the box.
                if (m_cfgForm.GetValue("chkContinueSave_IsChecked", "True") == "True")
                {
                    this.chkContinueSave.IsChecked = true;
                }
                else
                {
                    this.chkContinueSave.IsChecked = false;
                }
            }
            else
            {
                this.chkContinueSave.Visibility = Visibility.Collapsed;
            }
            if (RefreshData() == false)
            {
                Close();
                return;
            }
            bool bFirstFocused = false;
            // The caller's FirstFocusFieldName wins when it resolves to a focusable control;
            // otherwise the rack name box gets focus.
            if (String.IsNullOrWhiteSpace(this.FirstFocusFieldName) == false)
            {
                Control field = ControlsUtil.GetControlByFieldName(this.FirstFocusFieldName, this);
                if (field != null && field.Focusable)
                {
                    field.Focus();
                    bFirstFocused = true;
                }
            }
            if (bFirstFocused == false)
            {
                this.txtRackName.Focus();
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            bool isValid = true;
            string validMsg = String.Empty;

            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    break;
                case SaveMode.EDIT:
                    break;
                case SaveMode.COPY:
                    break;
            }
            if (!isValid)
            {
                MsgBox.ShowExclamation(validMsg);
                Close();
                return;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The check runs only when no save closed the window. AssignData first copies the
            // controls into the row, so a Modified state reflects what the user changed.
            if (DialogResult != true && m_dtTable != null && m_dtTable.Rows.Count > 0 && AssignData() == true)
            {
                if (m_dtTable.Rows[0].RowState == DataRowState.Modified)
                {
                    if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011, false) == MessageBoxResult.No)
                    {
                        // Answering No cancels the close, and the shared closing step is skipped.
                        e.Cancel = true;
                        return;
                    }
                }
            }
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case System.Windows.Input.Key.F2:
                    // F2 with no modifier saves through the Save button's own handler.
                    if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnSave);
                        e.Handled = true;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// rackNo 지정하여 폼데이터만 가져오는 함수
        /// </summary>
        private bool LoadDataTable(string _rackNo)
        {
            long rackNo;
            // A non-numeric rack number fails here, and the caller closes the window. Only a
            // parsed long is put into the SQL text.
            if (long.TryParse(_rackNo, out rackNo) == false)
                return false;

            string sql = "select a.*, b.name AS data_updater_name, c.name AS data_creator_name from storehouse_racks a";
            // These are inner joins, so a rack whose creator or updater code has no employee row
            // is not returned, and an EDIT for it closes the window.
            sql += " inner join employees b on a.data_updater=b.code";
            sql += " inner join employees c on a.data_creator=c.code";
            sql += " where a.rack_no=" + rackNo;

            m_dtTable = GVar.Db.GetDataTable(sql);
            if(m_dtTable == null)
                return false;
            // Only EDIT needs an existing row; ADDNEW adds its own row afterwards.
            if(m_saveMode == SaveMode.EDIT && m_dtTable.Rows.Count == 0)
                return false;

            return true;
        }

        private bool RefreshData()
        {
            // Expects at least one row; LoadDataTable refuses an EDIT with a rack number that
            // matches nothing.
            DataRow row = m_dtTable.Rows[0];

            this.txtRackNo.Text = row["rack_no"].ToString();
            this.txtRackCode.Text = row["rack_code"].ToString();
            this.txtRackName.Text = row["rack_name"].ToString();
            // scode and hidden are cast directly, so the row must hold an int and a bool there.
            // Reading scode also sets StoreHouseCode, which AssignData writes back.
            this.StoreHouseCode = (int)row["scode"];
            this.txtRemarks.Text = row["remarks"].ToString();
            this.chkHidden.IsChecked = (bool)row["hidden"];

            // A new row has no creation or update history yet, so those fields stay blank in
            // ADDNEW.
            if (m_saveMode != SaveMode.ADDNEW)
            {
                this.txtDataCreated.Text = String.Format("{0:yyyy-MM-dd HH:mm:ss}", row["data_created"]);
                this.txtDataCreatorName.Text = row["data_creator_name"].ToString();
                // The code appears after the name in parentheses, for example " (12)".
                this.txtDataCreator.Text = String.Format(" ({0})", row["data_creator"]);
                this.txtDataUpdated.Text = String.Format("{0:yyyy-MM-dd HH:mm:ss}", row["data_updated"]);
                this.txtDataUpdaterName.Text = row["data_updater_name"].ToString();
                this.txtDataUpdater.Text = String.Format(" ({0})", row["data_updater"]);
            }
            return true;
        }

        private bool AssignData()
        {
            // Only rack_code, rack_name, scode, remarks and hidden go from the controls to the
            // row; audit columns are set in DbInsert and DbUpdate.
            DataRow row = m_dtTable.Rows[0];

            TableBase.ChangedAssign(row, "rack_code", this.txtRackCode.Text);
            TableBase.ChangedAssign(row, "rack_name", this.txtRackName.Text);
            TableBase.ChangedAssign(row, "scode", this.StoreHouseCode);
            TableBase.ChangedAssign(row, "remarks", this.txtRemarks.Text);
            TableBase.ChangedAssign(row, "hidden", this.chkHidden.IsChecked);

            return true;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Focus moves off any editor before AssignData reads the controls.
            if (this.btnSave.IsFocused == false)
            {
                this.btnSave.Focus();
            }
            if (AssignData() == false)
            {
                return;
            }
            if (IsValid() == false)
            {
                return;
            }

            bool bSuccess = false;
            // Modes other than ADDNEW and EDIT leave bSuccess false, so the save-failed message is
            // shown.
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    bSuccess = DbInsert();
                    break;
                case SaveMode.EDIT:
                    bSuccess = DbUpdate();
                    break;
                default:
                    break;
            }
            if (bSuccess == false)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);
            if (CallerHandler != null)
            {
                // After an insert, RackNo is already the new rack's number, so the handler gets
                // the stored key.
                CallerHandler(this.RackNo, m_saveMode);
            }
            // 팝업창에서 무언가 데이터를 리턴하기 위한 명시적 표현
            if (chkContinueSave.IsChecked == true)
            {
                // With continue checked the window stays open and DialogResult is not set;
                // otherwise setting it closes the dialog and ShowDialog returns true.
                ContinueAddNew();
            }
            else
            {
                DialogResult = true;
            }
        }

        private void ContinueAddNew()
        {
            // StoreHouseCode is kept from the previous rack, but AddNewDefaultText is not applied
            // again to the fresh row.
            this.RackNo = "-1";
            m_dtTable.Rows.Clear();
            m_dbObject.GetNewRow(m_dtTable);
            m_dtTable.Rows[0]["scode"] = this.StoreHouseCode;
            // The fresh row is accepted so that closing right away does not prompt about unsaved
            // changes.
            m_dtTable.Rows[0].AcceptChanges();
            if (RefreshData() == false)
            {
                Close();
                return;
            }
            this.txtRackName.Focus();
        }

        private bool IsValid()
        {
            if (m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]) == false)
            {
                // An empty message is not shown, but the field named in LastInvalidErrField still
                // gets focus if it matches a focusable control.
                if (m_dbObject.LastInvalidErrMessage != String.Empty)
                {
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                }
                Control invalidControl = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                if(invalidControl != null && invalidControl.Focusable)
                {
                    invalidControl.Focus();
                }
                return false;
            }
            return true;
        }

        private bool DbInsert()
        {
            DataRow row = m_dtTable.Rows[0];

            // The name columns are set as well as the codes, so the in-memory row carries the
            // joined names.
            row["data_creator"] = GVar.LoginUser.UserCode;
            row["data_creator_name"] = GVar.LoginUser.UserName;
            row["data_updater"] = GVar.LoginUser.UserCode;
            row["data_updater_name"] = GVar.LoginUser.UserName;

            if (m_dbObject.InsertRow(row) == false)
            {
                return false;
            }

            // RackNo is read back from the row after the insert, and the find window uses it to
            // reload that rack.
            this.RackNo = row["rack_no"].ToString();
            return true;

        }

        private bool DbUpdate()
        {
            DataRow row = m_dtTable.Rows[0];

            // An update changes only the updater; the creator columns keep their loaded values.
            row["data_updater"] = GVar.LoginUser.UserCode;
            row["data_updater_name"] = GVar.LoginUser.UserName;

            return m_dbObject.UpdateRow(row);
        }

        #region "properties"

        /// <summary>
        /// RackNo holds the key to load in EDIT, and the new key after an insert; ADDNEW and
        /// ContinueAddNew set it to "-1".
        /// </summary>
        public string RackNo { get; set; }
        public int StoreHouseCode { get; set; }
        public string AddNewDefaultText { private get; set; }
        public bool IsShowContinue { private get; set; }
        // 상대 폼에 리턴할 핸들러델리게이트
        public SaveWindowDelegate CallerHandler { private get; set; }
        // 첫 커서가 위치할 필드이름
        public string FirstFocusFieldName { private get; set; }

        #endregion

        private void chkContinueSave_Click(object sender, RoutedEventArgs e)
        {
            // A nullable bool gives "True" or "False" here, and Window_Loaded compares the stored
            // value with "True".
            m_cfgForm.SetValue("chkContinueSave_IsChecked", chkContinueSave.IsChecked.ToString());
        }
    }
}
