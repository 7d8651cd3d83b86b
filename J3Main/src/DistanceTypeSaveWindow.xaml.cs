/*
 * Edits one distance_type record (code, name, dist) in a dialog, either adding it or editing it.
 * Window_Loaded loads the row by Code, or in ADDNEW mode creates a blank row, and RefreshData
 * copies the row into the text boxes. Saving runs AssignData to copy the boxes back into the row,
 * then IsValid, then DbInsert or DbUpdate through DistanceTypeTable. Every step works on the
 * single row at m_dtTable.Rows[0]. After a successful save, CallerHandler is notified and the
 * window either closes or starts another blank row. Closing unsaved changes asks for confirmation.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.ComponentModel;
using MjLib;
using MjWpfForms;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;

namespace J3Main
{
    /// <summary>
    /// DistanceTypeSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class DistanceTypeSaveWindow : Window
    {
        #region Constants
        /// <summary>
        /// Caps the code box at four characters, so typed codes stay within 9999 (or -999).
        /// </summary>
        const int CODE_MAX_LENGTH = 4;

        #endregion
        #region Private Fields
        /// <summary>
        /// Table helper that validates, inserts and updates the row and reports the failing field
        /// and message.
        /// </summary>
        private DistanceTypeTable m_dbObject;
        /// <summary>
        /// Holds the one row being edited, always read as Rows[0].
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Per-window user settings keyed by this type's name; Window_Loaded and
        /// chkContinueSave_Click use them to restore the continue-save checkbox.
        /// </summary>
        private IConfigManager m_cfgForm;
        private SaveMode m_saveMode;

        public int m_ocode;

        #endregion

        #region Public Fields
        /// <summary>
        /// Starts as "-1" and is the key Window_Loaded queries by, so in EDIT mode it must hold the
        /// record's code before the window loads. After an insert it holds the saved row's code.
        /// </summary>
        public String Code { get; set; }

        #endregion

        #region Public Properties
        public Boolean IsShowContinue { private get; set; }
        public String FirstFocusFieldName { private get; set; }
        public SaveWindowDelegate CallerHandler { private get; set; }
        #endregion

        #region Constructures
        public DistanceTypeSaveWindow(SaveMode _saveMode)
        {
            InitializeComponent();

            this.m_saveMode = _saveMode;

            // Uses the shared global database connection.
            m_dbObject = new DistanceTypeTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            Code = "-1";
            m_ocode = -1;

        }
        #endregion

        #region Event Handlers
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A failed common setup closes the window before any data is loaded. Window_Closing
            // then sees a null m_dtTable and skips its unsaved-changes check.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                Close();
                return;
            }
            #region Input Field Length Setting
            this.txtCode.MaxLength = CODE_MAX_LENGTH; //코드
            this.txtName.MaxLength = 20;
            this.txtDistance.MaxLength = 12; //거리
            #endregion

            #region Load Data

            // Load data
            if (!LoadDataTable(this.Code))
            {
                Close();
                return;
            }

            // Set edit mode
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    this.Title += Properties.Resources.Str04012;
                    m_dbObject.GetNewRow(m_dtTable);
                    // Marks the fresh row Unchanged, so Window_Closing's Modified test reacts only
                    // to later edits and not to the row's creation.
                    m_dtTable.Rows[0].AcceptChanges(); // 신규행의 저장 상태를 저장상태로...
                    break;
                case SaveMode.EDIT:
                    this.Title += Properties.Resources.Str04013;
                    break;
            }

            // Refresh field data
            if (!RefreshData())
            {
                Close();
                return;
            }

            if (m_saveMode == SaveMode.ADDNEW && this.IsShowContinue == true)
            {
                chkContinueSave.Visibility = Visibility.Visible;             
                // The stored value is compared with "False", the default. A missing setting leaves
                // the box unchecked, and any other stored text checks it.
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
                chkContinueSave.Visibility = Visibility.Collapsed;
            }

            bool focused = false;
            if (!String.IsNullOrWhiteSpace(FirstFocusFieldName))
            {
                // The caller names a data field rather than a control. If no focusable control
                // matches, focus falls back to txtName.
                Control FocusControl = ControlsUtil.GetControlByFieldName(FirstFocusFieldName, this);

                if (FocusControl != null)
                {
                    if (FocusControl.Focusable)
                    {
                        FocusControl.Focus();
                        focused = true;
                    }
                }
            }

            if(!focused) txtName.Focus();
            #endregion
        }
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // A successful save sets DialogResult to true, which skips the check. Otherwise the
            // boxes are copied into the row, and the user is asked when that copy fails
            // (non-numeric code) or the row is Modified. Answering No cancels the close.
            if (this.DialogResult != true && m_dtTable != null && m_dtTable.Rows.Count > 0)
            {
                if (!AssignData() || m_dtTable.Rows[0].RowState == DataRowState.Modified)
                {
                    if (MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011, false)
                          == MessageBoxResult.No)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }
            GMod.WindowClosingCommon(this, m_cfgForm);
        }
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handled in the preview phase so F2 triggers Save before the focused text box
            // consumes the key. Any modifier key disables it.
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Checks for input rights on VehicleManageUC once the window is drawn, and closes it
            // if the user lacks them.
            if (!GVar.Auth.CheckAuth("VehicleManageUC", AuthorityType.INPUT, false, true, true)) 
            {
                Close();
                return;
            }
        }
        #endregion

        #region Private Method
        private bool LoadDataTable(String _code)
        {
            int code;
            // A non-numeric code returns false, so the caller closes the window. It also keeps the
            // value concatenated into the SQL numeric.
            if (!int.TryParse(_code, out code)) return false;

            String strSelect = "SELECT a.*";
            strSelect += " FROM distance_type a";

            strSelect += " WHERE a.hidden = 0 AND a.code = " + code;
            m_dtTable = GVar.Db.GetDataTable(strSelect, true, false);

            // Only a null result counts as failure; an empty table still returns true.
            if (m_dtTable == null) return false;
            return true;
        }
        private bool RefreshData()
        {
            DataRow row = m_dtTable.Rows[0];

            this.txtCode.Text = row["code"].ToString();
            this.txtName.Text = row["name"].ToString();
            this.txtDistance.Text = row["dist"].ToString();

            return true;
        }
        private bool AssignData()
        {
            DataRow row = m_dtTable.Rows[0];
            // The code is assigned only in ADDNEW mode, so editing never changes a record's key.
            if (m_saveMode == SaveMode.ADDNEW)
            {
                // An empty code box stores DBNull; any other text must parse as an integer, else
                // the assignment stops and returns false.
                if (this.txtCode.Text == string.Empty)
                {
                    TableBase.ChangedAssign(row, "code", DBNull.Value);
                }
                else
                {
                    int code;
                    if (!int.TryParse(this.txtCode.Text, out code))
                    {
                        this.txtCode.Focus();
                        return false;
                    }
                    TableBase.ChangedAssign(row, "code", code);

                }
            }
            TableBase.ChangedAssign(row, "name", this.txtName.Text);
            TableBase.ChangedAssign(row, "dist", this.txtDistance.Text);

            return true;
        }
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Moves focus off the input boxes before their text is read.
            if (!this.btnSave.IsFocused)
            {
                this.btnSave.Focus();
            }

            // AssignData must come first because IsValid validates the row, not the boxes.
            if (!AssignData()) return;
            if (!IsValid()) return;


            bool result = false;
            switch (m_saveMode)
            {
                case SaveMode.ADDNEW:
                    result = DbInsert();
                    break;
                case SaveMode.EDIT:
                    result = DbUpdate();
                    break;
            }
            // On failure the window stays open with the entered data intact.
            if (!result)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }
            else FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);

            // In EDIT mode this passes the Code the window was opened with. After an insert it
            // passes the code read back from the row.
            if (CallerHandler != null) CallerHandler(this.Code, m_saveMode);

            // Continuing is possible only in ADDNEW mode. Otherwise setting DialogResult closes
            // the dialog.
            if (chkContinueSave.IsChecked == true && m_saveMode == SaveMode.ADDNEW)
            {
                ContinueAddNew();
            }
            else this.DialogResult = true;  // always close
        }

        private void ContinueAddNew()
        {
            // Resets Code so the next insert starts from the same state as a fresh ADDNEW window.
            this.Code = "-1";

            // Clearing first makes the new row land in an empty table for the following Rows[0]
            // reads.
            m_dtTable.Rows.Clear();

            m_dbObject.GetNewRow(m_dtTable);
            // As in Window_Loaded, accepting the blank row keeps the unsaved-changes check quiet
            // until the user types.
            m_dtTable.Rows[0].AcceptChanges();
            if (!RefreshData())
            {
                Close();
                return;
            }

            this.txtName.Focus();
        }

        private bool IsValid()
        {
            if (this.m_saveMode == SaveMode.ADDNEW)
            {
                // A read-only code box is not required to be filled. Its text is then empty, and
                // AssignData stores DBNull.
                if (!this.txtCode.IsReadOnly)
                {
                    if (ControlsUtil.IsEmptyControl(this.txtCode, Properties.Resources.Str00270, true)) return false;
                }
            }

            if (!this.m_dbObject.IsValidInput(this.m_saveMode, this.m_dtTable.Rows[0]))
            {
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                }
                // The failing field named by the table helper is mapped to its control so the user
                // lands on the field to correct.
                Control c = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                if (c != null)
                {
                    if (c.Focusable)
                        c.Focus();
                }
                return false;
            }
            else return true;
        }

        private bool DbInsert()
        {
            if (!this.m_dbObject.InsertRow(this.m_dtTable.Rows[0], true)) return false;
            // Read from the row after InsertRow rather than from the text box, so Code reflects
            // the row as inserted.
            Code = this.m_dtTable.Rows[0]["code"].ToString();
            return true;
        }

        private bool DbUpdate()
        {
            return this.m_dbObject.UpdateRow(this.m_dtTable.Rows[0], true);
        }
        #endregion

        private void chkCodeAuto_Click(object sender, RoutedEventArgs e)
        {
            if (this.m_saveMode != SaveMode.ADDNEW) return;


            // Clearing a read-only code box makes AssignData store DBNull for the code.
            if (this.txtCode.IsReadOnly)
            {
                this.txtCode.Text = string.Empty;
            }
        }
        private void chkContinueSave_Click(object sender, RoutedEventArgs e)
        {
            // Stores the nullable checkbox state as "True" or "False", matching the string
            // compared in Window_Loaded.
            m_cfgForm.SetValue("chkContinueSave", chkContinueSave.IsChecked.ToString());
        }
        
    }
}
