// ProdPoorCategorySaveWindow: the add/edit window ProdPoorCategoryFindWindow opens (no file of the first commit defines it), written as its sibling
// MakeMapCategorySaveWindow over ProdPoorCategoryGroupTable (code, name, remarks).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.Properties;

using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// ProdPoorCategorySaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProdPoorCategorySaveWindow : Window
    {
        /// <summary>
        /// The code box is capped at four characters, so typed codes such as "9999" fit the int
        /// parse in AssignData.
        /// </summary>
        private const int  CODE_MAX_LENGTH = 4;
        /// <summary>
        /// Its TableName is set from the constructor argument. It creates the blank row, validates
        /// the row, and inserts or updates it.
        /// </summary>
        private ProdPoorCategoryGroupTable m_dbObject;
        private SaveMode m_saveMode;
        /// <summary>
        /// The one-row working table. Every method uses Rows[0], which is loaded by LoadDataTable
        /// in edit mode or added by GetNewRow in add mode.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Settings stored under this class's name. They are used by the common load and close
        /// steps and for the chkContinueSave state.
        /// </summary>
        private IConfigManager m_cfgForm;

        /// <summary>
        /// Must be set before the Loaded event to choose the record to edit. After an insert it
        /// carries the saved row's code to CallerHandler.
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// Can only be set from outside. It matters only in ADDNEW mode, where it reveals
        /// chkContinueSave.
        /// </summary>
        public bool IsShowContinue { private get; set; }
        /// <summary>
        /// Invoked after every successful save, before the window either closes or resets.
        /// </summary>
        public SaveWindowDelegate CallerHandler { private get; set; }

        public ProdPoorCategorySaveWindow(SaveMode _saveMode, string _tableName)
        {
            InitializeComponent();

            this.m_saveMode = _saveMode;
            this.m_dbObject = new ProdPoorCategoryGroupTable(GVar.Db);
            this.m_dbObject.TableName = _tableName;
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name);

            // "-1" parses as a long, so LoadDataTable still runs its query. In add mode the result
            // supplies only the columns for GetNewRow.
            this.Code = "-1";
        }

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Initialization failure, such as a bad Code, a null result or a missing row in edit
            // mode, closes the window immediately.
            if (!InitControls())
            {
                this.Close();
            }
        }

        private void Window_ContentRendered(object sender, System.EventArgs e)
        {
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // After a successful save DialogResult is true and this check is skipped. Otherwise
            // the control values are written into the row so that RowState reveals changes made
            // since the last AcceptChanges.
            if (!(this.DialogResult == true) && this.m_dtTable != null && this.m_dtTable.Rows.Count > 0)
            {
                // dataChangedCheck
                AssignData();
                if (this.m_dtTable.Rows[0].RowState == DataRowState.Modified &&
                    MjLib.MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011) == MessageBoxResult.No)
                {
                    // Cancelling here also skips WindowClosingCommon.
                    e.Cancel = true;
                    return;
                }
            }

            // Reached by every close that is not cancelled.
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F2:            // 저장
                    // F2 combined with Shift, Ctrl or Alt is ignored and not marked handled.
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;

                    // Runs the same click handler as the mouse, and so the same DataSave path.
                    ControlsUtil.PerformClick(btnSave);
                    e.Handled = true;
                    break;
            }
        }

        private void chkCodeAuto_Click(object sender, RoutedEventArgs e)
        {
            // Checking auto-code clears the code box and locks it. AssignData then stores DBNull,
            // and IsValid does not require a code.
            txtCode.IsReadOnly = this.chkCodeAuto.IsChecked.GetValueOrDefault();
            if (txtCode.IsReadOnly)
            {
                txtCode.Text = string.Empty;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            DataSave();
        }

        private bool InitControls()
        {
            if (!GMod.WindowLoadedCommon(this, this.m_cfgForm))
            {
                // Nothing else is set up if the common load step fails.
                return false;
            }
            this.txtCode.MaxLength = CODE_MAX_LENGTH;
            this.txtName.MaxLength = 50;
            this.txtRemarks.MaxLength = 100;

            // ----------------

            if (!LoadDataTable(this.Code))
            {
                // Window_Loaded closes the window when loading fails.
                return false;
            }

            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    this.Title += Properties.Resources.Str04012;
                    // The blank row is added to the table that the query returned. AcceptChanges
                    // makes it Unchanged, the baseline Window_Closing compares against.
                    this.m_dbObject.GetNewRow(this.m_dtTable);
                    this.m_dtTable.Rows[0].AcceptChanges();
                    break;
                case SaveMode.EDIT:
                    this.Title += Properties.Resources.Str04013;
                    // AssignData writes code only in ADDNEW, so edit mode hides the auto-code
                    // option.
                    this.chkCodeAuto.Visibility = Visibility.Collapsed;
                    break;
            }

            // ----------------

            if (!RefreshData())
            {
                return false;
            }

            this.txtName.Focus();

            if (m_saveMode == SaveMode.ADDNEW && this.IsShowContinue)
            {
                this.chkContinueSave.Visibility = Visibility.Visible;
                
                // The setting holds bool.ToString() text and defaults to "False". Anything other
                // than "False" leaves the box checked.
                if (m_cfgForm.GetValue("chkContinueSave", false.ToString()) == false.ToString())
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

            return true;
        }

        private bool LoadDataTable(string _code)
        {
            long code;
            // The key is parsed as a long before it goes into the SQL text. For example, "5"
            // yields "WHERE a.code = 5", and text that does not parse returns false with no query.
            if (!long.TryParse(_code, out code))
            {
                return false;
            }

            string sql = string.Empty;

            sql += "SELECT a.*, b.name AS data_updater_name, c.name AS data_creator_name ";
            // The table name is used exactly as passed to the constructor.
            sql += string.Format(" FROM {0} as a ", m_dbObject.TableName);
            sql += " LEFT JOIN employees as b ON a.data_updater = b.code ";
            sql += " LEFT JOIN employees as c ON a.data_creator = c.code ";
            sql += " WHERE a.code = " + code;

            this.m_dtTable = GVar.Db.GetDataTable(sql, true, false);

            if (this.m_dtTable == null)
            {
                return false;
            }
            // No row is normal when adding, but it is a failure when editing.
            if (this.m_saveMode == SaveMode.EDIT && this.m_dtTable.Rows.Count == 0)
            {
                return false;
            }

            return true;
        }

        private bool RefreshData()
        {
            // Rows[0] exists here by LoadDataTable's edit-mode check or by GetNewRow in add mode.
            DataRow dr = this.m_dtTable.Rows[0];

            this.txtCode.Text = dr["code"].ToString();
            this.txtName.Text = dr["name"].ToString();
            this.txtRemarks.Text = dr["remarks"].ToString();


            // Creator and updater details apply only to a stored row. Their names come from the
            // two employees joins.
            if (m_saveMode != SaveMode.ADDNEW)
            {
                this.txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dr["data_created"]);
                this.txtDataCreatorName.Text = dr["data_creator_name"].ToString();
                // The code is wrapped in parentheses after the name, for example " (3)".
                this.txtDataCreator.Text = string.Format(" ({0})", dr["data_creator"]);
                this.txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dr["data_updated"]);
                this.txtDataUpdaterName.Text = dr["data_updater_name"].ToString();
                this.txtDataUpdater.Text = string.Format(" ({0})", dr["data_updater"]);
            }

            return true;
        }

        private void DataSave()
        {
            // Focus moves off the current editor before the values are read.
            if (!btnSave.IsFocused)
            {
                btnSave.Focus();
            }

            // Fails only for a non-integer typed code in add mode. The code box is refocused
            // without a message.
            if (!AssignData())
            {
                txtCode.Focus();
                return;
            }

            if (!IsValid())
            {
                return;
            }

            bool result = false;
            switch(m_saveMode)
            {
                case SaveMode.ADDNEW:
                    result = DbInsert();
                    break;
                case SaveMode.EDIT:
                    result = DbUpdate();
                    break;
            }

            // A failed insert or update leaves the form as it was, so the user can retry.
            if(!result)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner);

            if(this.CallerHandler != null)
            {
                // The caller is notified before ContinueAddNew resets Code, so it sees the code
                // just saved.
                this.CallerHandler(this.Code, m_saveMode);
            }

            if (chkContinueSave.IsChecked == true && m_saveMode == SaveMode.ADDNEW)
            {
                ContinueAddNew();
            }
            else
            {
                // Closes the dialog. Because DialogResult is true, Window_Closing does not prompt.
                this.DialogResult = true;
            }
        }

        private void ContinueAddNew()
        {
            // Resets to add mode on the same table without querying again: the rows are cleared
            // and one fresh row is added at index 0.
            Code = "-1";
            m_dtTable.Rows.Clear();
            m_dbObject.GetNewRow(m_dtTable);
            // A fresh baseline so that Window_Closing sees the reset form as unchanged.
            m_dtTable.Rows[0].AcceptChanges();

            // ----------------

            if (!RefreshData())
            {
                this.Close();
                return;
            }

            this.txtName.Focus();
        }

        private bool AssignData()
        {
            // Edit mode copies only name and remarks, so a stored row's code is never changed
            // here.
            DataRow savedr = m_dtTable.Rows[0];
            bool codeParsed = true;

            if (m_saveMode == SaveMode.ADDNEW)
            {
                if (txtCode.Text == string.Empty)
                {
                    TableBase.ChangedAssign(savedr, "code", DBNull.Value);
                }
                else
                {
                    int code;
                    // For example, "007" parses to 7, while "7x" fails, leaves the code column
                    // unchanged and makes the method return false.
                    codeParsed = int.TryParse(txtCode.Text, out code);
                    if (codeParsed)
                    {
                        TableBase.ChangedAssign(savedr, "code", code);
                    }
                }
            }
            
            TableBase.ChangedAssign(savedr, "name", txtName.Text);
            TableBase.ChangedAssign(savedr, "remarks", txtRemarks.Text);

            return codeParsed;
        }

        private bool IsValid()
        {
            // Requires a code only when one must be typed: add mode with the box not read-only.
            // The message uses the Str00270 label.
            if (m_saveMode == SaveMode.ADDNEW && txtCode.IsReadOnly == false 
                && ControlsUtil.IsEmptyControl(txtCode, Properties.Resources.Str00270, true))
            {
                return false;
            }
            // Rules of ProdPoorCategoryGroupTable. The failing column in LastInvalidErrField is
            // matched to a control that gets focus.
            if (m_dbObject.IsValidInput(m_saveMode, this.m_dtTable.Rows[0]) == false)
            {
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                }

                System.Windows.Controls.Control ctrl = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                if (ctrl != null && ctrl.Focusable)
                {
                    ctrl.Focus();
                }

                return false;
            }

            return true;
        }

        private bool DbInsert()
        {
            // On insert the logged-in user becomes both creator and updater.
            TableBase.ChangedAssign(this.m_dtTable.Rows[0], "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(this.m_dtTable.Rows[0], "data_updater", GVar.LoginUser.UserCode);

            if (m_dbObject.InsertRow(this.m_dtTable.Rows[0], true) == false)
            {
                return false;
            }

            // Takes the code column's value after InsertRow and hands it to CallerHandler through
            // Code.
            Code = m_dtTable.Rows[0]["code"].ToString();

            return true;
        }

        private bool DbUpdate()
        {
            // An update stamps only the updater and leaves the creator unchanged.
            TableBase.ChangedAssign(this.m_dtTable.Rows[0], "data_updater", GVar.LoginUser.UserCode);

            return m_dbObject.UpdateRow(this.m_dtTable.Rows[0], true);
        }

        private void chkContinueSave_Click(object sender, RoutedEventArgs e)
        {
            // Saves "True" or "False" for InitControls to restore the next time this option is
            // shown.
            m_cfgForm.SetValue("chkContinueSave", this.chkContinueSave.IsChecked.ToString());
        }
    }
}
