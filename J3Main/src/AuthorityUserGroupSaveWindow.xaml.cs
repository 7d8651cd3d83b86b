// AuthorityUserGroupSaveWindow: 권한그룹 등록/수정 창 — written from AuthorityUserGroupManageWindow's calls
// (new(SaveMode), Code, CallerHandler, ShowDialog) over AuthorityUserGroupTable, as the other code save windows do.
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfForms;

namespace J3Main
{
    public partial class AuthorityUserGroupSaveWindow : Window
    {
        /// <summary>
        /// Built on GVar.Db in the constructor, this supplies the blank row, the validation, and
        /// the insert or update. After a failed check it holds the message and field name that
        /// btnSave_Click shows and focuses.
        /// </summary>
        private readonly AuthorityUserGroupTable m_dbObject;
        /// <summary>
        /// This is fetched once by the window's type name, and the same object is passed to
        /// WindowLoadedCommon on load and to WindowClosingCommon on close.
        /// </summary>
        private readonly IConfigManager m_cfgForm;
        /// <summary>
        /// This is fixed at construction and picks insert or update, the title suffix, and whether
        /// data_creator is assigned.
        /// </summary>
        private readonly SaveMode m_saveMode;
        /// <summary>
        /// This stays null until LoadDataTable runs in Window_Loaded, and every later step reads
        /// only Rows[0].
        /// </summary>
        private DataTable m_dtTable;

        /// <summary>그룹 코드 (수정할 그룹; 신규 저장 후에는 새 코드)</summary>
        public string Code { get; set; }

        public SaveWindowDelegate CallerHandler { private get; set; }

        /// <summary>
        /// Code starts at "-1" here, so for an edit the caller has to set Code after construction
        /// and before the window loads, because Window_Loaded reads it then.
        /// </summary>
        public AuthorityUserGroupSaveWindow(SaveMode _saveMode)
        {
            InitializeComponent();

            m_saveMode = _saveMode;
            m_dbObject = new AuthorityUserGroupTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // "-1" loads the columns with no row in add mode; GetNewRow then gives row 0.
            Code = "-1";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, LoadDataTable is not called at all, and either
            // failure closes the window before any control is set up.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm) || !LoadDataTable(Code))
            {
                Close();
                return;
            }

            // The code is numbered by the table on insert and is the key on edit.
            txtCode.IsReadOnly = true;
            txtName.MaxLength = 50;
            chkAuthorityLimitYn.Visibility = GVar.ConfigDB.AddonWeblink ? Visibility.Visible : Visibility.Collapsed;

            if (m_saveMode == SaveMode.ADDNEW)
            {
                Title += Properties.Resources.Str04012;
                m_dbObject.GetNewRow(m_dtTable);
                // GetNewRow adds row 0, and accepting it marks the row Unchanged, so
                // Window_Closing asks about unsaved changes only after the user's entries make it
                // Modified.
                m_dtTable.Rows[0].AcceptChanges();
            }
            else
            {
                Title += Properties.Resources.Str04013;
                // An edit code with no matching row yields an empty table, and the window closes
                // rather than letting RefreshData read a missing Rows[0].
                if (m_dtTable.Rows.Count == 0)
                {
                    Close();
                    return;
                }
            }

            RefreshData();
            txtName.Focus();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Without input permission the window closes after it is shown, and that close still
            // passes through Window_Closing.
            if (!GVar.Auth.CheckAuth("AuthorityUserGroupManageWindow", AuthorityType.INPUT, false, true, true))
                Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // After a successful save DialogResult is true and this prompt is skipped. The null
            // and row checks cover a window closed by a failed load.
            if (DialogResult != true && m_dtTable != null && m_dtTable.Rows.Count > 0)
            {
                AssignData();
                if (m_dtTable.Rows[0].RowState == DataRowState.Modified
                    && MsgBox.ShowYesNo(this, Properties.Resources.MSG_NOT_SAVED_CLOSE, Properties.Resources.Str04011, false) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2 && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnSave);
                e.Handled = true;
            }
        }

        private bool LoadDataTable(string _code)
        {
            int code;
            // Only the parsed int goes into the query text, so "12" becomes WHERE a.code = 12,
            // while text that is not an int, such as "abc", returns false and the window closes.
            if (!int.TryParse(_code, out code)) return false;
            m_dtTable = GVar.Db.GetDataTable("SELECT a.* FROM authority_user_group a WHERE a.code = " + code);
            return m_dtTable != null;
        }

        private void RefreshData()
        {
            DataRow row = m_dtTable.Rows[0];
            txtCode.Text = row["code"].ToString();
            txtName.Text = row["name"].ToString();
            txtRemarks.Text = row["remarks"].ToString();
            // The checkbox is filled only when the loaded table has this column; a stored 1 checks
            // it and any other value leaves it unchecked.
            if (m_dtTable.Columns.Contains("authority_limit_yn"))
                chkAuthorityLimitYn.IsChecked = GMod.ConvertToInt(row["authority_limit_yn"]) == 1;
        }

        private void AssignData()
        {
            DataRow row = m_dtTable.Rows[0];
            TableBase.ChangedAssign(row, "name", txtName.Text);
            TableBase.ChangedAssign(row, "remarks", txtRemarks.Text);
            if (m_dtTable.Columns.Contains("authority_limit_yn"))
                TableBase.ChangedAssign(row, "authority_limit_yn", chkAuthorityLimitYn.IsChecked == true ? 1 : 0);
            TableBase.ChangedAssign(row, "data_updater", GVar.LoginUser.UserCode);
            // data_creator is written only when adding; an edit changes data_updater alone.
            if (m_saveMode == SaveMode.ADDNEW)
                TableBase.ChangedAssign(row, "data_creator", GVar.LoginUser.UserCode);
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Focus the button so a box still being edited hands its text over first (F2).
            if (!btnSave.IsFocused) btnSave.Focus();

            AssignData();
            DataRow row = m_dtTable.Rows[0];
            if (!m_dbObject.IsValidInput(m_saveMode, row))
            {
                // An empty message still leads to the focus step, which moves to the control
                // matched to LastInvalidErrField when one is found and can take focus.
                if (m_dbObject.LastInvalidErrMessage != string.Empty)
                    MessageBox.Show(m_dbObject.LastInvalidErrMessage);
                Control c = ControlsUtil.GetControlByFieldName(m_dbObject.LastInvalidErrField, this);
                if (c != null && c.Focusable) c.Focus();
                return;
            }

            bool result = m_saveMode == SaveMode.ADDNEW ? m_dbObject.InsertRow(row, true) : m_dbObject.UpdateRow(row, true);
            if (!result)
            {
                MessageBox.Show(Properties.Resources.MSG_SAVE_FAIL);
                return;
            }
            FloatMsg.Show(Properties.Resources.MSG_SAVE_SUCC, this.Owner, false, 1000);

            // InsertRow puts the new code into the row.
            Code = row["code"].ToString();
            // The caller's handler runs before DialogResult is set, so it sees the new Code while
            // this window is still open.
            if (CallerHandler != null) CallerHandler(Code, m_saveMode);
            DialogResult = true;
        }
    }
}
