/*
 * Shows a dialog that adds or edits one rack category row, held as the first row of a DataTable
 * loaded for the numeric Code. On load, InitControls queries that row, or creates a blank accepted
 * row in ADDNEW mode, and RefreshData copies it into the text boxes. A save from the button or F2
 * runs AssignData, IsValid, then DbInsert or DbUpdate, calls CallerHandler with the saved code,
 * and then closes or resets for another add. Closing without a save compares the row state to
 * decide whether to ask before discarding edits.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using MjLib;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.DbObject;
using MjWpfForms.ZipCode;
using System.Windows.Controls;
using System.Windows.Input;
using MjWpfControls;

namespace J3Main
{
    /// <summary>
    /// WmsRackCategorySaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class WmsRackCategorySaveWindow : Window
    {
        /// <summary>
        /// Caps txtCode at four characters; AssignData still has to parse the text as an integer.
        /// </summary>
        private const int CODE_MAX_LENGTH = 4;

        /// <summary>
        /// Points at the table name given to the constructor; the validation and insert/update
        /// calls go through it.
        /// </summary>
        private J3Main.DbObject.WmsRackCategoryTable m_dbObject = null;
        /// <summary>
        /// Query result; every method works only on Rows[0].
        /// </summary>
        private System.Data.DataTable m_dtTable = null;
        /// <summary>
        /// Per-window user settings, read and written for the continue-save checkbox.
        /// </summary>
        private IConfigManager m_cfgForm = null;
        /// <summary>
        /// Chooses insert or update and which controls are visible.
        /// </summary>
        private SaveMode m_saveMode;

        /// <summary>
        /// Record key as text; "-1" means no record. DbInsert replaces it with the inserted code,
        /// which CallerHandler receives.
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// Only used in ADDNEW mode to offer the continue-save checkbox.
        /// </summary>
        public bool IsShowContinue { private get; set; }
        /// <summary>
        /// Invoked after every successful save, before the window closes or resets.
        /// </summary>
        public SaveWindowDelegate CallerHandler { private get; set; }


        public WmsRackCategorySaveWindow(SaveMode _saveMode, string _tableName)
        {
            InitializeComponent();
            m_saveMode = _saveMode;
            m_dbObject = new WmsRackCategoryTable(GVar.Db);
            m_dbObject.TableName = _tableName;
            // Settings are keyed by this window's class name.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            Code = "-1";
        }


        #region Event ----------------------------------------------------------------

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!InitControls())
            {
                this.Close();
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Runs after rendering and closes the window if the INPUT authority check for the rack
            // category manage window fails.
            if (!GVar.Auth.CheckAuth("WmsRackCategoryManageWindow", AuthorityType.INPUT, false, true, true))
            {
                this.Close();
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // DialogResult is true only after a successful save, so just unsaved closes are
            // checked.
            if (this.DialogResult != true)
            {
                // The null and row-count tests come first because AssignData indexes Rows[0].
                // AssignData copies the boxes into the row so RowState reflects typed edits; if it
                // refuses a non-numeric code, no prompt is shown and the close goes ahead.
                if (m_dtTable != null && m_dtTable.Rows.Count > 0 &&
                    AssignData() &&
                    m_dtTable.Rows[0].RowState == System.Data.DataRowState.Modified)
                {
                    if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011, false) == MessageBoxResult.No)
                    {
                        // Answering No keeps the window open and skips the common closing step.
                        e.Cancel = true;
                        return;
                    }
                }
            }
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only a bare F2 saves, routed through the button so it takes the same path as a
            // click.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(this.btnSave);
                e.Handled = true;
            }
        }

        private void chkCodeAuto_Click(object sender, RoutedEventArgs e)
        {
            // Auto mode clears and locks the code box; the empty text becomes DBNull in AssignData
            // and IsValid skips the empty-code check.
            txtCode.IsReadOnly = chkCodeAuto.IsChecked.GetValueOrDefault();
            if (txtCode.IsReadOnly)
            {
                txtCode.Text = string.Empty;
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            DataSave();
        }

        #endregion
        
        private bool InitControls()
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                return false;
            }

            txtCode.MaxLength = CODE_MAX_LENGTH;
            txtName.MaxLength = 50;
            txtRc_bcode1.MaxLength = 50;
            txtRc_bcode2.MaxLength = 50;
            txtRc_bcode3.MaxLength = 50;
            txtRemarks.MaxLength = 100;

            // For a new record Code is still "-1" here, so only the columns of the query matter.
            if (!LoadDataTable(this.Code))
            {
                return false;
            }

            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    this.Title += Properties.Resources.Str04012;
                    // AcceptChanges marks the blank row Unchanged, so the closing check sees
                    // Modified only after the user's input is assigned.
                    m_dbObject.GetNewRow(m_dtTable);
                    m_dtTable.Rows[0].AcceptChanges();
                    break;

                case SaveMode.EDIT:
                    this.Title += Properties.Resources.Str04013;
                    // In EDIT mode AssignData never writes the code, so the key cannot be changed
                    // from this form.
                    chkCodeAuto.Visibility = System.Windows.Visibility.Collapsed;
                    break;
            }

            if (!RefreshData())
            {
                return false;
            }


            txtName.Focus();

            if (m_saveMode == SaveMode.ADDNEW && this.IsShowContinue)
            {
                chkContinueSave.Visibility = System.Windows.Visibility.Visible;

                // The setting is stored as bool text; a missing value defaults to "False", and any
                // other stored text counts as checked.
                if (m_cfgForm.GetValue("chkContinueSave", false.ToString()) == false.ToString())
                {
                    chkContinueSave.IsChecked = false;
                }
                else
                {
                    chkContinueSave.IsChecked = true;
                }
            }
            else
            {
                chkContinueSave.Visibility = System.Windows.Visibility.Collapsed;
            }

            return true;
        }

        #region DB ----------------------------------------------------------------

        /// <summary>
        /// Parsing to int before building the SQL keeps the WHERE clause numeric; "12" yields
        /// "WHERE a.code = 12", while non-numeric text fails the load and closes the window.
        /// </summary>
        private bool LoadDataTable(string _code)
        {
            int code;
            if (!int.TryParse(_code, out code))
            {
                return false;
            }

            string query = string.Empty;
            query += "SELECT a.*, b.name AS data_updater_name, c.name AS data_creator_name ";
            query += string.Format(" FROM {0} as a ", m_dbObject.TableName);
            // Both LEFT JOINs keep the row even when the creator or updater has no employees
            // entry, supplying display names for the audit boxes.
            query += " LEFT JOIN employees as b ON a.data_updater = b.code ";
            query += " LEFT JOIN employees as c ON a.data_creator = c.code ";
            query += " WHERE a.code = " + code;

            m_dtTable = GVar.Db.GetDataTable(query, true, false);
            // Only a null result counts as failure; an empty table is accepted here.
            if (m_dtTable == null)
            {
                return false;
            }
            return true;
        }

        private bool RefreshData()
        {
            System.Data.DataRow dr = m_dtTable.Rows[0];
            txtCode.Text = dr["code"].ToString();
            txtName.Text = dr["name"].ToString();
            txtRc_bcode1.Text = dr["rc_bcode1"].ToString();
            txtRc_bcode2.Text = dr["rc_bcode2"].ToString();
            txtRc_bcode3.Text = dr["rc_bcode3"].ToString();
            txtRemarks.Text = dr["remarks"].ToString();


            // Audit fields exist only for stored records, so a new row leaves them as they are.
            if (m_saveMode != SaveMode.ADDNEW)
            {
                this.txtDataCreated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dr["data_created"]);
                this.txtDataCreatorName.Text = dr["data_creator_name"].ToString();
                this.txtDataCreator.Text = string.Format(" ({0})", dr["data_creator"].ToString());

                this.txtDataUpdated.Text = string.Format("{0:yyyy-MM-dd HH:mm:ss}", dr["data_updated"]);
                this.txtDataUpdaterName.Text = dr["data_updater_name"].ToString();
                this.txtDataUpdater.Text = string.Format(" ({0})", dr["data_updater"].ToString());
            }


            return true;
        }

        private void DataSave()
        {
            // F2 reaches here without a click, so focus is moved off the edited box first as a
            // click would.
            if (!btnSave.IsFocused)
            {
                btnSave.Focus();
            }

            //Assign & Valid check -------------------------
            if (!AssignData())
            {
                return;
            }
            if (!IsValid())
            {
                return;
            }

            //Database Update -------------------------
            bool resultInt = false;
            // Any mode other than ADDNEW or EDIT leaves the result false and reports a save
            // failure.
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    resultInt = DbInsert();
                    break;
                case SaveMode.EDIT:
                    resultInt = DbUpdate();
                    break;
            }
            if (!resultInt)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }
            MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);

            //Caller Handler -------------------------
            if (CallerHandler != null)
            {
                // After an insert Code already holds the new key from DbInsert.
                CallerHandler(this.Code, m_saveMode);
            }

            //Close Window or Continue -------------------------
            if (this.chkContinueSave.IsChecked == true && m_saveMode == SaveMode.ADDNEW)
            {
                ContinueAddNew();
            }
            else
            {
                //Window Close
                this.DialogResult = true;
            }
        }

        /// <summary>
        /// Resets to a fresh accepted blank row with Code "-1" while keeping the window and its
        /// checkbox states.
        /// </summary>
        private void ContinueAddNew()
        {
            this.Code = "-1";

            m_dtTable.Rows.Clear();
            m_dbObject.GetNewRow(m_dtTable);
            m_dtTable.Rows[0].AcceptChanges();

            if (!RefreshData())
            {
                this.Close();
                return;
            }

            txtName.Focus();
        }

        /// <summary>
        /// Copies the boxes into Rows[0]; the code column is written only in ADDNEW mode, as DBNull
        /// when empty or the parsed integer otherwise.
        /// </summary>
        private bool AssignData()
        {
            System.Data.DataRow dr = m_dtTable.Rows[0];

            if (m_saveMode == SaveMode.ADDNEW)
            {
                if (txtCode.Text == string.Empty)
                {
                    TableBase.ChangedAssign(dr, "code", DBNull.Value);
                }
                else
                {
                    // A non-numeric code is refused and the box gets focus. Input is limited to
                    // CODE_MAX_LENGTH characters.
                    int codeValue;
                    if (!Int32.TryParse(txtCode.Text, out codeValue))
                    {
                        txtCode.Focus();
                        return false;
                    }
                    TableBase.ChangedAssign(dr, "code", codeValue);
                } 
            }

            TableBase.ChangedAssign(dr, "name", txtName.Text);
            TableBase.ChangedAssign(dr, "rc_bcode1", txtRc_bcode1.Text);
            TableBase.ChangedAssign(dr, "rc_bcode2", txtRc_bcode2.Text);
            TableBase.ChangedAssign(dr, "rc_bcode3", txtRc_bcode3.Text);
            TableBase.ChangedAssign(dr, "remarks", txtRemarks.Text);

            return true;
        }

        /// <summary>
        /// In manual code mode an empty code box is refused first; then the table-level check runs
        /// on the assigned row.
        /// </summary>
        private bool IsValid()
        {
            if (m_saveMode == SaveMode.ADDNEW)
            {
                if (txtCode.IsReadOnly == false)
                {
                    if (ControlsUtil.IsEmptyControl(txtCode, Properties.Resources.Str00270, true)) 
                    {
                        return false; 
                    }
                }
            }

            if (!m_dbObject.IsValidInput(m_saveMode, m_dtTable.Rows[0]))
            {
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                }

                // The failing field name is mapped back to its control so focus lands where the
                // user must correct input.
                Control ctrl = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                if (ctrl != null)
                {
                    if (ctrl.Focusable)
                    {
                        ctrl.Focus();
                    }
                }

                return false;
            }
            return true;
        }

        private bool DbInsert()
        {
            // An insert records the logged-in user as both creator and updater; DbUpdate changes
            // only the updater.
            TableBase.ChangedAssign(m_dtTable.Rows[0], "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(m_dtTable.Rows[0], "data_updater", GVar.LoginUser.UserCode);
            
            bool result = m_dbObject.InsertRow(m_dtTable.Rows[0], true);
            if (!result)
            {
                return false;
            }

            // The code is read back from the row after InsertRow, so an auto-coded record reports
            // its stored key.
            this.Code = m_dtTable.Rows[0]["code"].ToString();
            return true;
        }

        private bool DbUpdate()
        {
            TableBase.ChangedAssign(m_dtTable.Rows[0], "data_updater", GVar.LoginUser.UserCode);

            bool result = m_dbObject.UpdateRow(m_dtTable.Rows[0], true);
            return result;
        }

        #endregion

        private void chkContinueSave_Click(object sender, RoutedEventArgs e)
        {
            // Saved on every click so the next add dialog restores the choice in InitControls.
            m_cfgForm.SetValue("chkContinueSave", chkContinueSave.IsChecked.ToString());
        }
    }
}
