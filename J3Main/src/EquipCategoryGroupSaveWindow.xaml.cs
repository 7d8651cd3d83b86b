/*
 * Edits one row of an equipment category group table in a dialog, either a new row (ADDNEW) or the
 * row whose code the caller puts in Code (EDIT); the constructor takes the table name. On load the
 * row is fetched by code, and in add mode GetNewRow supplies the row. RefreshData copies the row
 * into the text boxes. Saving runs AssignData (boxes to row), then IsValid, then DbInsert or
 * DbUpdate. It then reports Code to CallerHandler and either closes with DialogResult true or
 * resets for another entry. Closing without saving asks for confirmation when AssignData leaves
 * the row Modified.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Docking;


using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.Modules;
using J3Main.DbObject;
using J3Main.BaseClasses;

namespace J3Main
{
    public partial class EquipCategoryGroupSaveWindow : Window
    {
        /// <summary>
        /// Used only as the MaxLength of the code box, so a typed code has at most 4 characters and
        /// always fits the int parse in AssignData.
        /// </summary>
        private const int CODE_MAX_LENGTH = 4;

        /// <summary>
        /// Holds the table name set in the constructor and does the validation, insert and update
        /// for the row in m_dtTable.
        /// </summary>
        private DbObject.EquipCategoryGroupTable m_dbObject;
        /// <summary>
        /// The loaded result set; every method works on Rows[0], so it must hold a row once
        /// InitControls has finished.
        /// </summary>
        private DataTable m_dtTable;

        private IConfigManager m_cfgForm;
        private SaveMode m_saveMode;

        public string Code { get; set; }
        /// <summary>
        /// When false, the continue-saving checkbox stays hidden even in add mode.
        /// </summary>
        public bool IsShowContinue { private get; set; }
        /// <summary>
        /// Called after each successful save with the saved code and the mode, including each save
        /// in continuous add mode.
        /// </summary>
        public SaveWindowDelegate CallerHandler { private get; set; }

        public EquipCategoryGroupSaveWindow(SaveMode _saveMode, string _tableName)
        {
            InitializeComponent();
            m_saveMode = _saveMode;
            m_dbObject = new DbObject.EquipCategoryGroupTable(GVar.Db);
            m_dbObject.TableName = _tableName;
            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            // Code "-1" is the add-mode default; LoadDataTable queries for it, and GetNewRow then
            // supplies the row. An EDIT caller must set Code before the window loads.
            this.Code = "-1";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // InitControls returns false when the common load, the query or the refresh fails, and
            // the window closes.
            if (!this.InitControls())
            {
                Close();
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Runs after Loaded, so the data is already shown when the INPUT permission for the
            // management window is checked; without it the dialog closes.
            if (!GVar.Auth.CheckAuth("EquipCategoryGroupManageWindow", DbObject.AuthorityType.INPUT, false, true, true))
            {
                Close();
                return;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // After a successful save DialogResult is true, so no prompt appears. AssignData runs
            // here to push the current box text into the row before its state is checked. In add
            // mode, a non-numeric code makes AssignData return false, and the window then closes
            // without a prompt.
            if (DialogResult != true && this.m_dtTable != null && this.m_dtTable.Rows.Count > 0
                    && this.AssignData() && this.m_dtTable.Rows[0].RowState == DataRowState.Modified
                    && MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011) == MessageBoxResult.No)
            {
                e.Cancel = true;
                return;
            }

            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        // Window Event : KeyDown
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2 with no modifier key acts like clicking Save.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
            }
        }

        private void chkCodeAuto_Click(object sender, RoutedEventArgs e)
        {
            // In auto-code mode the box is read-only and emptied. AssignData then stores DBNull
            // for the code, and IsValid skips its empty-code check.
            this.txtCode.IsReadOnly = ((CheckBox)sender).IsChecked.GetValueOrDefault();
            if (this.txtCode.IsReadOnly)
            {
                this.txtCode.Text = string.Empty;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            this.DataSave();
        }

        ///////////////////////////////////////////////// Window common functions

        // Init Controls
        private bool InitControls()
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) { return false; }

            this.txtCode.MaxLength = CODE_MAX_LENGTH;
            this.txtName.MaxLength = 50;
            this.txtRemarks.MaxLength = 100;

            // Both modes run the query: EDIT for the caller's code, ADDNEW for "-1".
            if (!LoadDataTable(this.Code))
            {
                return false;
            }

            switch (this.m_saveMode)
            {
                case SaveMode.ADDNEW:
                    this.Title += Properties.Resources.Str04012;
                    // GetNewRow adds the row, and AcceptChanges marks it Unchanged. Because of
                    // this, the Modified state checked in Window_Closing comes only from what
                    // AssignData writes later.
                    this.m_dbObject.GetNewRow(this.m_dtTable);
                    this.m_dtTable.Rows[0].AcceptChanges();
                    break;
                case SaveMode.EDIT:
                    this.Title += Properties.Resources.Str04013;
                    // The code of an existing row cannot be switched to auto. AssignData does not
                    // write the code outside ADDNEW.
                    this.chkCodeAuto.Visibility = System.Windows.Visibility.Hidden;
                    break;
                default:
                    break;
            }

            if (!RefreshData())
            {
                return false;
            }

            this.txtName.Focus();

            if (m_saveMode == SaveMode.ADDNEW && this.IsShowContinue)
            {
                this.chkContinueSave.Visibility = Visibility.Visible;
                // Any stored value other than "False" checks the box. A missing key defaults to
                // "False".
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
                this.chkContinueSave.Visibility = Visibility.Hidden; ;
            }

            return true;
        }

        // 기초자료, 수정 - LoadData
        private bool LoadDataTable(string _code)
        {
            long codeValue;
            // Parsing to long means only a number reaches the SQL text. A non-numeric Code returns
            // false, and the window then closes.
            if (!long.TryParse(_code, out codeValue))
            {
                return false;
            }

            string strQuery = String.Empty;

            strQuery += "SELECT a.*, b.name AS data_updater_name, c.name AS data_creator_name ";

            strQuery += String.Format(" FROM {0} as a ", this.m_dbObject.TableName);
            strQuery += " LEFT JOIN employees as b ON a.data_updater = b.code ";
            strQuery += " LEFT JOIN employees as c ON a.data_creator = c.code ";

            // Invariant culture keeps the number free of culture-specific characters. For Code
            // "-1" this appends " WHERE a.code = -1".
            strQuery += " WHERE a.code = " + codeValue.ToString(System.Globalization.CultureInfo.InvariantCulture);

            m_dtTable = GVar.Db.GetDataTable(strQuery);
            if (m_dtTable == null)
            {
                return false;
            }

            return true;
        }

        private bool RefreshData()
        {
            // Rows[0] throws if the query found no row and none was added. In EDIT mode this
            // happens when Code matches no record.
            DataRow dataRow = m_dtTable.Rows[0];

            this.txtCode.Text = dataRow["code"].ToString();
            this.txtName.Text = dataRow["name"].ToString();
            this.txtRemarks.Text = dataRow["remarks"].ToString();

            // The creation and update fields, and the joined employee names, are shown only for
            // existing rows.
            if (this.m_saveMode != SaveMode.ADDNEW)
            {
                this.txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dataRow["data_created"]);
                this.txtDataCreatorName.Text = dataRow["data_creator_name"].ToString();
                this.txtDataCreator.Text = string.Format(" ({0})", dataRow["data_creator"]);
                this.txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dataRow["data_updated"]);
                this.txtDataUpdaterName.Text = dataRow["data_updater_name"].ToString();
                this.txtDataUpdater.Text = string.Format(" ({0})", dataRow["data_updater"]);
            }

            return true;
        }

        // 데이터 저장요청
        private void DataSave()
        {
            // Focus moves to the Save button first. This also happens when F2 triggers the save
            // while a text box has focus.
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

            bool result = false;

            switch (this.m_saveMode)
            {
                case SaveMode.ADDNEW:
                    result = DbInsert();
                    break;
                case SaveMode.EDIT:
                    result = DbUpdate();
                    break;
                default:
                    break;
            }

            // On failure the dialog stays open with its edits, so the user can retry.
            if (!result)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }

            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner);

            // callback event call
            if (this.CallerHandler != null)
            {
                this.CallerHandler(this.Code, this.m_saveMode);
            }

            // Continuous entry applies only to adding; an edit always ends with DialogResult true.
            if (this.chkContinueSave.IsChecked == true
                && this.m_saveMode == SaveMode.ADDNEW)
            {
                ContinueAddNew();
                return;
            }

            this.DialogResult = true;
        }

        // 새코드 추가
        private void ContinueAddNew()
        {
            // This resets to the add-mode state InitControls creates: Code "-1", one fresh row
            // marked Unchanged, and cleared boxes.
            this.Code = "-1";
            this.m_dtTable.Rows.Clear();
            this.m_dbObject.GetNewRow(this.m_dtTable);
            this.m_dtTable.Rows[0].AcceptChanges();

            if (!RefreshData())
            {
                Close();
                return;
            }

            this.txtName.Focus();
        }

        // Window Event : AssignData
        private bool AssignData()
        {
            DataRow dataRow = m_dtTable.Rows[0];

            // The code is written only when adding, since an edited row keeps its existing code.
            if (this.m_saveMode == SaveMode.ADDNEW)
            {
                // An empty code box, either in auto mode or left blank, becomes DBNull. Typed text
                // is parsed as int; input that is not numeric is reported and nothing is assigned.
                if (this.txtCode.Text == string.Empty)
                {
                    DbObject.TableBase.ChangedAssign(dataRow, "code", DBNull.Value);
                }
                else
                {
                    int codeValue;
                    if (!int.TryParse(this.txtCode.Text, out codeValue))
                    {
                        MessageBox.Show(Properties.Resources.Str00270);
                        this.txtCode.Focus();
                        return false;
                    }
                    DbObject.TableBase.ChangedAssign(dataRow, "code", codeValue);
                }
            }

            DbObject.TableBase.ChangedAssign(dataRow, "name", this.txtName.Text);
            DbObject.TableBase.ChangedAssign(dataRow, "remarks", this.txtRemarks.Text);

            return true;
        }

        // Window Event : InputValidation
        private bool IsValid()
        {
            // The empty-code check applies only when the code is typed by hand; auto mode lets the
            // empty code pass.
            if (this.m_saveMode == SaveMode.ADDNEW
                    && !this.txtCode.IsReadOnly
                    && ControlsUtil.IsEmptyControl(this.txtCode, Properties.Resources.Str00270, true))
            {
                return false;
            }

            // Table-level validation reports its own message and the failing field name; that
            // field's control gets the focus when it can take it.
            if (!m_dbObject.IsValidInput(this.m_saveMode, m_dtTable.Rows[0]))
            {
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                }

                Control lastInvalidCtrl = ControlsUtil.GetControlByFieldName(this.m_dbObject.LastInvalidErrField, this);
                if (lastInvalidCtrl != null && lastInvalidCtrl.Focusable)
                {
                    lastInvalidCtrl.Focus();
                }

                return false;
            }

            return true;
        }

        // Insert
        private bool DbInsert()
        {
            // A new row gets the logged-in user as both creator and updater.
            DbObject.TableBase.ChangedAssign(m_dtTable.Rows[0], DbObject.EquipCategoryGroupTable.eColumns.data_creator, GVar.LoginUser.UserCode);
            DbObject.TableBase.ChangedAssign(m_dtTable.Rows[0], DbObject.EquipCategoryGroupTable.eColumns.data_updater, GVar.LoginUser.UserCode);

            if (!m_dbObject.InsertRow(m_dtTable.Rows[0], true))
            {
                return false;
            }

            // Code is read back from the row once InsertRow has succeeded; DataSave then passes it
            // to CallerHandler.
            this.Code = m_dtTable.Rows[0][DbObject.EquipCategoryGroupTable.eColumns.code].ToString();
            return true;
        }

        // Update
        private bool DbUpdate()
        {
            // Only the updater is set here; creator fields are left as loaded.
            DbObject.TableBase.ChangedAssign(m_dtTable.Rows[0], DbObject.EquipCategoryGroupTable.eColumns.data_updater, GVar.LoginUser.UserCode);

            return m_dbObject.UpdateRow(m_dtTable.Rows[0], true);
        }

        private void chkContinueSave_Click(object sender, RoutedEventArgs e)
        {
            // The setting is stored as the nullable bool's text, which InitControls compares with
            // "False" on the next load.
            this.m_cfgForm.SetValue("chkContinueSave", chkContinueSave.IsChecked.ToString());
        }
    }
}
