/*
 * Runs a master–detail editor over the tables mft_process_m and mft_process_d, with the master
 * rows in dataGrid_mftm and the detail rows of the current master row in dataGrid_mftd. Data is
 * saved cell by cell rather than through a save button. Each grid always ends with a blank entry
 * row. Entering a name in that row inserts it through the table objects and adds a fresh blank
 * row, while changes to existing rows are written at once or rolled back. The code of the current
 * master row is held in m_iCodeM; it decides which detail rows load and which master new detail
 * rows belong to. The window loads settings in the constructor and Window_Loaded, checks
 * permission and runs the first query in Window_ContentRendered, and saves grid layout and
 * splitter widths when it closes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MjLib;
using J3Main.DbObject;
using System.Data;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class MakeProcessInfoManageUC : MdiChildCommon
    {
        /// <summary>
        /// Data-access objects for the two tables; they validate, insert, update and delete single
        /// rows and report the last validation error through LastInvalidErrMessage.
        /// </summary>
        MakeFtMstTable m_dbObject_Mftm;
        MakeFtDetTable m_dbObject_Mftd;

        /// <summary>
        /// Tables currently bound to the two grids; every refresh disposes the previous table and
        /// replaces it with a newly queried one.
        /// </summary>
        DataTable m_dtTable_Mftm;
        DataTable m_dtTable_Mftd;

        /// <summary>
        /// Per-user settings for this form, such as splitter widths; m_cfgGrid holds grid layout
        /// settings and is keyed by the form config's ID.
        /// </summary>
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;

        /// <summary>
        /// Quick-search setup dialogs, one per grid; each builds the extra WHERE clause from the
        /// text typed in txtFind_Mftm or txtFind_Mftd.
        /// </summary>
        MjWpfForms.FindSetupWindow m_FindSetupWindow_Mftm;
        MjWpfForms.FindSetupWindow m_FindSetupWindow_Mftd;

        /// <summary>
        /// Stay true until the matching grid first gets focus; until then CurrentColumnChanged
        /// skips non-tab-stop columns even without Enter being pressed.
        /// </summary>
        private bool m_bFirstGridFocus_Mftm = true;
        private bool m_bFirstGridFocus_Mftd = true;

        // 마스터 자동증가번호 -----------------------
        private int m_iCodeM;
        // --------------------------------------------

        public MakeProcessInfoManageUC()
        {
            // The grid and find-window setup that needs the visual tree is deferred to
            // Window_Loaded, so this only creates objects and loads configuration.
            InitializeComponent();

            m_dbObject_Mftm = new MakeFtMstTable(GVar.Db);
            m_dbObject_Mftd = new MakeFtDetTable(GVar.Db);

            // Config is keyed by the concrete type name, so settings stay separate for each form
            // class.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // Zero means no master row is selected; RefreshData_Mftd then shows no detail entry
            // row.
            m_iCodeM = 0;

            // Both find windows are created here but only get their searchable columns in
            // Window_Loaded, after InitSpread.
            m_FindSetupWindow_Mftm = new MjWpfForms.FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID()));
            m_FindSetupWindow_Mftd = new MjWpfForms.FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID()));
        }

        /// <summary>
        /// Runs the shared load logic first; if that fails the window closes before any grid or
        /// search setup.
        /// </summary>
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!LoadedCommon(m_cfgForm))
            {
                this.Close();
                return;
            }

            InitSpread();

            /* Mftm */
            m_FindSetupWindow_Mftm.AddA("a.name", Properties.Resources.Str08122, MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);
            // Both search options use LIKE on a.name and a.remarks, so typed text matches part of
            // a value; the "a." prefix matches the alias in GetSqlSelect_Mftm.
            m_FindSetupWindow_Mftm.AddA("a.remarks", Properties.Resources.Str00126, MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);
            // Restores the user's last choice of searched columns; the Owner is set so the dialog
            // opens over the same window.
            m_FindSetupWindow_Mftm.LoadRecentSetting();
            m_FindSetupWindow_Mftm.Owner = this.Owner;


            /* Mftd */
            m_FindSetupWindow_Mftd.AddA("a.name", Properties.Resources.Str08123, MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);
            // The detail search uses the same column aliases, which match the alias in
            // GetSqlSelect_Mftd.
            m_FindSetupWindow_Mftd.AddA("a.remarks", Properties.Resources.Str00126, MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow_Mftd.LoadRecentSetting();
            m_FindSetupWindow_Mftd.Owner = this.Owner;
        }

        /// <summary>
        /// Sets up both grids, then restores the splitter column widths that SaveColumnDefinition
        /// stored at close.
        /// </summary>
        private void InitSpread()
        {
            /* Mftm */
            InitSpread_Mftm();

            /* Mftd */
            InitSpread_Mftd();


            // 컬럼 넓이
            // Mftm, Mftd
            double gridcol1Width = GMod.ConvertToDouble(m_cfgForm.GetValue("gridcol1Width", "0"));
            // A missing setting comes back as "0", and zero leaves the XAML width in place. Widths
            // were saved from ActualWidth and are restored as star sizes, so saved widths of 600
            // and 400 give 600* and 400*, a 60/40 split of whatever space is now available.
            double gridcol2Width = GMod.ConvertToDouble(m_cfgForm.GetValue("gridcol2Width", "0"));

            if (gridcol1Width != 0)
            {
                gridcol1.Width = new GridLength(gridcol1Width, GridUnitType.Star);
            }
            if (gridcol2Width != 0)
            {
                gridcol2.Width = new GridLength(gridcol2Width, GridUnitType.Star);
            }
        }

        #region InitSpread_Mftm
        /// <summary>
        /// Applies the stored grid layout and fills the creator and updater combo columns, so
        /// stored user codes show as employee names.
        /// </summary>
        private void InitSpread_Mftm()
        {
            dataGrid_mftm.SetMjStyle(m_cfgGrid, this);

            cmbColDataCreator_mftm.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater_mftm.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
        }
        #endregion

        #region InitSpread_Mftd
        /// <summary>
        /// Same setup as the master grid, for the detail grid's own combo columns.
        /// </summary>
        private void InitSpread_Mftd()
        {
            dataGrid_mftd.SetMjStyle(m_cfgGrid, this);

            cmbColDataCreator_mftd.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater_mftd.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
        }
        #endregion

        /// <summary>
        /// The first data load waits until the window has rendered and the user holds VIEW_OR_USE
        /// rights; without them the window closes and no query runs.
        /// </summary>
        private void Window_ContentRendered(object sender, System.EventArgs e)
        {
            // 권한 확인
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }

            // Raises the Query button's click event rather than calling RefreshData_Mftm, so the
            // first load goes through the same handler as a manual query.
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        /// <summary>
        /// Persists the window state before it goes away: common settings, both grid layouts and
        /// splitter widths. Then it closes the two find dialogs, which are separate windows.
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);

            /* Mftm */
            dataGrid_mftm.MjSaveLayout();

            /* Mftd */
            dataGrid_mftd.MjSaveLayout();

            SaveColumnDefinition();

            m_FindSetupWindow_Mftm.Close();
            m_FindSetupWindow_Mftd.Close();
        }

        /// <summary>
        /// Escape closes the window and F5 queries again, but only when no modifier key is held;
        /// marking the event handled keeps the grids from also processing the key.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case System.Windows.Input.Key.Escape:
                    if (System.Windows.Input.Keyboard.Modifiers != System.Windows.Input.ModifierKeys.None) break;

                    Modules.ControlsUtil.PerformClick(btnClose);

                    e.Handled = true;
                    break;

                case System.Windows.Input.Key.F5:    // 자료 재조회
                    if (System.Windows.Input.Keyboard.Modifiers != System.Windows.Input.ModifierKeys.None) break;

                    Modules.ControlsUtil.PerformClick(btnQuery);

                    e.Handled = true;
                    break;
            }
        }

        private void btnClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Only the master grid is reloaded here; the detail grid reloads when the master's current
        /// row changes or after a master insert.
        /// </summary>
        private void btnQuery_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            #region RefreshData_Mftm
            RefreshData_Mftm();
            #endregion
        }

        #region RefreshData_Mftm
        /// <summary>
        /// Builds the master query from a fixed exclusion, the optional quick-search clause and the
        /// optional hidden filter, then rebinds the grid and appends the blank entry row.
        /// </summary>
        private void RefreshData_Mftm()
        {
            // Mftm
            string strSQL = GetSqlSelect_Mftm();

            // 조건
            string strWhere = string.Empty;
            // Each condition starts with " AND"; the Substring(4) below removes the first one. For
            // example, " AND a.code <> 1 AND a.hidden = False" becomes " WHERE a.code <> 1 AND
            // a.hidden = False".
            strWhere += " AND a.code <> 1";

            // 빠른검색
            if (txtFind_Mftm.Text != string.Empty && m_FindSetupWindow_Mftm.SelCount() > 0)
            {
                strWhere += string.Format(" AND ({0})", (m_FindSetupWindow_Mftm.GetSQL(txtFind_Mftm.Text, false, false)));
            }

            #region 숨김자료

            // Index 0 adds no filter. Index 1 gives Convert.ToBoolean(0), which is False, and
            // index 2 gives True, so the filter matches a.hidden = False or a.hidden = True.
            if (cmbHideData_Mftm.SelectedIndex > 0)
                strWhere += string.Format(" AND a.hidden = {0}", Convert.ToBoolean(cmbHideData_Mftm.SelectedIndex - 1));
            #endregion

            // 조건토글
            if (strWhere != string.Empty)
            {
                strSQL += " WHERE" + strWhere.Substring(4);
            }

            strSQL += " ORDER BY a.code";

            if (m_dtTable_Mftm != null) m_dtTable_Mftm.Dispose();
            m_dtTable_Mftm = GVar.Db.GetDataTable(strSQL);
            // The table is keyed on code; the delete methods later remove local rows by their code
            // value.
            GVar.Db.CreateTablePrimaryKey(m_dtTable_Mftm, "code");
            dataGrid_mftm.ItemsSource = m_dtTable_Mftm;


            // The blank entry row is added after binding, becomes the last row and gets focus. The
            // first tab-stop column becomes current, so typing starts in an editable field.
            AddNewRow_Mftm();
            dataview_mftm.MoveLastRow();

            dataGrid_mftm.CurrentColumn = dataGrid_mftm.GetFirstTabColumn(IsTabStopColumn_Mftm);
            dataGrid_mftm.SelectItem(dataGrid_mftm.View.FocusedRowHandle);
        }
        #endregion

        #region GetSqlSelect_Mftm
        /// <summary>
        /// The column list must include code, because the primary key and m_iCodeM are read from
        /// it.
        /// </summary>
        private string GetSqlSelect_Mftm()
        {
            string strSQL = string.Empty;

            strSQL += string.Concat("",
                                    " SELECT ",
                                    " a.code, a.name, a.remarks, a.hidden, a.data_created, a.data_creator, a.data_updated, a.data_updater");

            strSQL += string.Concat(" FROM mft_process_m AS a");

            return strSQL;
        }
        #endregion

        #region RefreshData_Mftd
        /// <summary>
        /// Loads the detail rows of the master whose code is in m_iCodeM. It adds a blank entry row
        /// only when a real master row is selected.
        /// </summary>
        private void RefreshData_Mftd()
        {
            #region Mftm
            // With m_iCodeM at -1 and a table already bound, the rows are cleared without
            // querying.
            if (m_iCodeM == -1 && m_dtTable_Mftd != null)
            {
                m_dtTable_Mftd.Clear();
            }
            else
            {
                string strSQL = GetSqlSelect_Mftd();

                // 조건
                strSQL += " WHERE a.mft_code = " + m_iCodeM.ToString();

                #region 빠른검색
                if (txtFind_Mftd.Text != string.Empty && m_FindSetupWindow_Mftd.SelCount() > 0)
                {
                    strSQL += " AND (" + m_FindSetupWindow_Mftd.GetSQL(txtFind_Mftd.Text, false, false) + ")";
                }
                #endregion

                #region 숨김자료
                if (cmbHideData_Mftd.SelectedIndex > 0)
                    strSQL += string.Format(" AND a.hidden = {0}", Convert.ToBoolean(cmbHideData_Mftd.SelectedIndex - 1));
                #endregion

                // The query is built from m_iCodeM plus the same quick-search and hidden-filter
                // rules as the master, with index 1 meaning not hidden and index 2 meaning hidden.
                strSQL += " ORDER BY a.code ";

                if (m_dtTable_Mftd != null) m_dtTable_Mftd.Dispose();
                m_dtTable_Mftd = GVar.Db.GetDataTable(strSQL);
                GVar.Db.CreateTablePrimaryKey(m_dtTable_Mftd, "code");
                dataGrid_mftd.ItemsSource = m_dtTable_Mftd;
            }
            #endregion


            // A code of 0 means the current master row is the blank entry row. The query above
            // then runs with mft_code = 0, and no detail entry row is added, so details cannot be
            // typed for an unsaved master.
            if (m_iCodeM == 0) return;

            AddNewRow_Mftd();
            dataview_mftd.MoveLastRow();

            #region 스프레드 포커스
            // Puts the cursor in the first tab-stop column of the focused entry row so the user
            // can start typing there.
            dataGrid_mftd.CurrentColumn = dataGrid_mftd.GetFirstTabColumn(IsTabStopColumn_Mftd);
            dataGrid_mftd.SelectItem(dataGrid_mftd.View.FocusedRowHandle);  // SelectRow
            #endregion
        }
        #endregion

        #region GetSqlSelect_Mftd
        /// <summary>
        /// mft_code is selected along with code because the detail delete and the new-row default
        /// both need the owning master's code.
        /// </summary>
        private string GetSqlSelect_Mftd()
        {
            string strSQL = string.Empty;

            strSQL += string.Concat(" SELECT ",
                                    " a.mft_code, a.code, a.name, a.remarks, a.hidden, a.out_yn, a.data_created, a.data_creator, a.data_updated, a.data_updater");

            strSQL += string.Concat(" FROM mft_process_d AS a");

            return strSQL;
        }
        #endregion

        #region SaveColumnDefinition
        /// <summary>
        /// Stores the current rendered widths; InitSpread reads them back as star sizes.
        /// </summary>
        private void SaveColumnDefinition()
        {
            m_cfgForm.SetValue("gridcol1Width", gridcol1.ActualWidth.ToString());
            m_cfgForm.SetValue("gridcol2Width", gridcol2.ActualWidth.ToString());
        }
        #endregion

        /// <summary>
        /// Tracks the master's current row in m_iCodeM and reloads the detail grid for it.
        /// </summary>
        private void dataGrid_mftm_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            dataGrid_mftm.RowChangedSelection(e);

            // After the selection update, a change that did not come through a routed event
            // returns here, so it does not reload the details.
            if (e.RoutedEvent == null)
                return;

            #region Mftm, Mftd

            DataRowView row = e.NewItem as DataRowView;
            // A row whose code is DBNull or empty is the blank entry row, so m_iCodeM becomes 0
            // and the detail grid loads without an entry row.
            if (row != null && row.Row["code"].ToString() != "")
            {
                m_iCodeM = int.Parse(row.Row["code"].ToString());
            }
            else
            {
                m_iCodeM = 0;
            }

            RefreshData_Mftd();

            #endregion
        }

        #region AddNewRow_Mftm
        /// <summary>
        /// The returned row is ignored by callers, which rely on it being in the table as its last
        /// row. Defaults are not hidden, and the current login user as creator and updater.
        /// </summary>
        private DataRow AddNewRow_Mftm()
        {
            DataRow drReturn = m_dbObject_Mftm.GetNewRow_Each(m_dtTable_Mftm);
            drReturn["hidden"] = 0;
            drReturn["data_creator"] = GVar.LoginUser.UserCode;
            drReturn["data_updater"] = GVar.LoginUser.UserCode;

            return drReturn;
        }
        #endregion

        #region AddNewRow_Mftd
        /// <summary>
        /// The new detail row is tied to the current master through m_iCodeM, so it must run after
        /// m_iCodeM is set for that master. out_yn starts at 0 as well.
        /// </summary>
        private DataRow AddNewRow_Mftd()
        {
            DataRow drReturn = m_dbObject_Mftd.GetNewRow_Each(m_dtTable_Mftd);
            drReturn["mft_code"] = m_iCodeM;
            drReturn["hidden"] = 0;
            drReturn["out_yn"] = 0;
            drReturn["data_creator"] = GVar.LoginUser.UserCode;
            drReturn["data_updater"] = GVar.LoginUser.UserCode;

            return drReturn;
        }
        #endregion

        /// <summary>
        /// Runs only for Enter in an open editor on the name column.
        /// </summary>
        private void dataview_mftd_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            #region 스프레드_KeyDown
            if (e.Key != System.Windows.Input.Key.Enter) return;
            if (dataGrid_mftd.View.ActiveEditor == null) return;
            if (!(new string[] { "name" }).Contains<string>(dataGrid_mftd.CurrentColumn.FieldName)) return;

            // 빈 문자열일 경우 추가편집모드 작동 안함
            // 강제로 데이터를 바꿔서 작동하게 하는 방법
            string strValue = string.Empty;
            string strEditValue = string.Empty;

            if (dataGrid_mftd.GetFocusedValue() != null)
                strValue = dataGrid_mftd.GetFocusedValue().ToString();

            if (dataGrid_mftd.View.ActiveEditor != null && dataGrid_mftd.View.ActiveEditor.EditValue != null)
                strEditValue = dataGrid_mftd.View.ActiveEditor.EditValue.ToString();

            // When both the cell and the editor are empty, the editor value is set to 1 and then
            // back to empty. The editor then holds a changed value when Enter commits it.
            if (strValue == string.Empty && strEditValue == string.Empty)
            {
                dataGrid_mftd.View.ActiveEditor.EditValue = 1;
                dataGrid_mftd.View.ActiveEditor.EditValue = string.Empty;
            }
            #endregion
        }

        #region CellValueChanged
        /// <summary>
        /// Saves detail edits as they happen. An edit in the blank entry row inserts a record,
        /// while an edit in an existing row updates it or is rolled back.
        /// </summary>
        private void dataview_mftd_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            object value = e.Value;
            DataRow row = ((DataRowView)(e.Row)).Row;

            // A cleared cell becomes the non-null default for the column's type and is written
            // into the row, so neither the comparison below nor the database save sees DBNull.
            if (value == DBNull.Value)
            {
                value = GVar.Db.GetDbNotNullValue(m_dtTable_Mftd.Columns[e.Column.FieldName].DataType);
                row[e.Column.FieldName] = value;
            }

            // Nothing is saved when the value did not actually change; Equals catches equal boxed
            // values that are different objects.
            if (e.OldValue == value || e.OldValue.Equals(value))
                return;

            int indexRow = dataGrid_mftd.GetListIndexByRowHandle(e.RowHandle);

            // Added rows are the blank entry row, which exists only in the local table until
            // inserted.
            if (row.RowState == DataRowState.Added)
            {
                #region Insert
                if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true))
                    return;

                // In the entry row only a name edit triggers the insert; other columns keep their
                // local values and go in with the row once a name is entered.
                if (e.Column.FieldName != "name")
                    return;

                DataRow _drWork = row;
                if (!m_dbObject_Mftd.IsValidInput(SaveMode.ADDNEW, _drWork))
                {
                    if (m_dbObject_Mftd.LastInvalidErrMessage != string.Empty)
                    {
                        MessageBox.Show(m_dbObject_Mftd.LastInvalidErrMessage);
                    }
                    else
                    {
                        MessageBox.Show(J3Main.Properties.Resources.Str03985);
                    }
                    // A rejected value is put back so the row keeps its old content; the row stays
                    // an unsaved entry row.
                    _drWork[e.Column.FieldName] = e.OldValue;
                    return;
                }

                if (m_dbObject_Mftd.InsertRow(_drWork))
                {
                    // After a successful insert the row is stored and a new blank entry row takes
                    // over its role at the bottom.
                    AddNewRow_Mftd();
                }
                #endregion
            }
            else
            {
                // Existing rows need EDIT rights; without them the handler returns before saving
                // anything.
                if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.EDIT, false, true, true)) return;

                // A row can still be Unchanged while holding a proposed version from an open edit.
                // EndEdit commits the proposed values so the row becomes Modified before it is
                // saved.
                if (row.RowState == DataRowState.Unchanged && row.HasVersion(DataRowVersion.Proposed)) row.EndEdit();

                if (!UpdateDetail_Mftd(row))
                {
                    // RejectChanges puts back the original values, so the grid again matches what
                    // is stored.
                    row.RejectChanges();
                }
            }
        }
        #endregion

        #region UpdateDetail_Mftm
        /// <summary>
        /// Stamps the current user as updater, validates in EDIT mode, showing the table's own
        /// message or a generic one, and returns whether UpdateRow stored the row. The caller rolls
        /// back on false.
        /// </summary>
        private bool UpdateDetail_Mftm(DataRow _dtRow)
        {
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;

            if (!m_dbObject_Mftm.IsValidInput(SaveMode.EDIT, _dtRow))
            {
                if (m_dbObject_Mftm.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbObject_Mftm.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str03985);
                }
                return false;
            }

            if (!m_dbObject_Mftm.UpdateRow(_dtRow))
            {
                return false;
            }

            return true;
        }
        #endregion

        #region UpdateDetail_Mftd
        /// <summary>
        /// Same steps as UpdateDetail_Mftm, using the detail table object.
        /// </summary>
        private bool UpdateDetail_Mftd(DataRow _dtRow)
        {
            _dtRow["data_updater"] = GVar.LoginUser.UserCode;

            if (!m_dbObject_Mftd.IsValidInput(SaveMode.EDIT, _dtRow))
            {
                if (m_dbObject_Mftd.LastInvalidErrMessage != string.Empty)
                {
                    MessageBox.Show(m_dbObject_Mftd.LastInvalidErrMessage);
                }
                else
                {
                    MessageBox.Show(J3Main.Properties.Resources.Str03985);
                }
                return false;
            }

            if (!m_dbObject_Mftd.UpdateRow(_dtRow))
            {
                return false;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// When the only row is the blank entry row, its editor opens on focus so the user can type
        /// straight away. This also ends the first-focus phase for the column skipping.
        /// </summary>
        private void dataview_mftd_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            if (m_dtTable_Mftd != null && m_dtTable_Mftd.Rows.Count == 1 && dataview_mftd.ActiveEditor == null)
                dataview_mftd.ShowEditor();

            m_bFirstGridFocus_Mftd = false;
        }

        /// <summary>
        /// Skips columns that are not tab stops, but only before the grid's first focus or while
        /// Enter drives the move. Clicking a read-only column leaves it current.
        /// </summary>
        private void dataGrid_mftd_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            if (!this.IsInitialized) return;

            if (!m_bFirstGridFocus_Mftd && !System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.Enter) && !dataGrid_mftd.IsEnterKeyPressed)
                return;

            if (!IsTabStopColumn_Mftd(e.NewColumn.FieldName))
            {
                // MoveNextCell moves one cell; if that lands on another non-tab-stop column and
                // this handler fires again under the same conditions, it moves on again.
                dataview_mftd.MoveNextCell();
            }
        }

        /// <summary>
        /// The columns Enter navigation stops on: name, remarks, hidden and out_yn. Audit columns
        /// such as data_created are passed over.
        /// </summary>
        private bool IsTabStopColumn_Mftd(string _fieldName)
        {
            bool isTabStop;

            if (_fieldName == "name"
                || _fieldName == "remarks"
                || _fieldName == "hidden"
                || _fieldName == "out_yn"
                )
            {
                isTabStop = true;
            }
            else
            {
                isTabStop = false;
            }
            return isTabStop;
        }

        /// <summary>
        /// The detail grid only updates its selection; no other grid depends on its current row.
        /// </summary>
        private void dataGrid_mftd_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            dataGrid_mftd.RowChangedSelection(e);
        }

        /// <summary>
        /// Same skipping rule as the detail grid, using the master's tab-stop set.
        /// </summary>
        private void dataGrid_mftm_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {
            if (!this.IsInitialized) return;

            if (!m_bFirstGridFocus_Mftm && !System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.Enter) && !dataGrid_mftm.IsEnterKeyPressed)
                return;

            if (!IsTabStopColumn_Mftm(e.NewColumn.FieldName))
            {
                dataview_mftm.MoveNextCell();
            }
        }

        /// <summary>
        /// The master grid stops on name, remarks and hidden; it has no out_yn column.
        /// </summary>
        private bool IsTabStopColumn_Mftm(string _fieldName)
        {
            bool isTabStop;

            if (_fieldName == "name" || _fieldName == "remarks" || _fieldName == "hidden"
                )
            {
                isTabStop = true;
            }
            else
            {
                isTabStop = false;
            }
            return isTabStop;
        }

        /// <summary>
        /// Same empty-name handling as the detail grid's Enter key handler.
        /// </summary>
        private void dataview_mftm_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            #region 스프레드_KeyDown
            if (e.Key != System.Windows.Input.Key.Enter) return;
            if (dataGrid_mftm.View.ActiveEditor == null) return;
            if (!(new string[] { "name" }).Contains<string>(dataGrid_mftm.CurrentColumn.FieldName)) return;

            // 빈 문자열일 경우 추가편집모드 작동 안함
            // 강제로 데이터를 바꿔서 작동하게 하는 방법
            string strValue = string.Empty;
            string strEditValue = string.Empty;

            if (dataGrid_mftm.GetFocusedValue() != null)
                strValue = dataGrid_mftm.GetFocusedValue().ToString();

            if (dataGrid_mftm.View.ActiveEditor != null && dataGrid_mftm.View.ActiveEditor.EditValue != null)
                strEditValue = dataGrid_mftm.View.ActiveEditor.EditValue.ToString();

            if (strValue == string.Empty && strEditValue == string.Empty)
            {
                dataGrid_mftm.View.ActiveEditor.EditValue = 1;
                dataGrid_mftm.View.ActiveEditor.EditValue = string.Empty;
            }
            #endregion
        }

        #region CellValueChanged
        /// <summary>
        /// Master version of the cell save. It differs from the detail version because a new row
        /// must get its name first, and a successful insert selects the new master for the detail
        /// grid.
        /// </summary>
        private void dataview_mftm_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            object value = e.Value;
            DataRow row = ((DataRowView)(e.Row)).Row;

            // A cleared cell becomes the type's non-null default, the same as in the detail grid.
            if (value == DBNull.Value)
            {
                value = GVar.Db.GetDbNotNullValue(m_dtTable_Mftm.Columns[e.Column.FieldName].DataType);
                row[e.Column.FieldName] = value;
            }

            if (e.OldValue == value || e.OldValue.Equals(value))
                return;

            int indexRow = dataGrid_mftd.GetListIndexByRowHandle(e.RowHandle);

            // Added rows are the blank entry row at the bottom of the master grid.
            if (row.RowState == DataRowState.Added)
            {
                #region Insert
                if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true))
                    return;

                // In the entry row any column other than name is refused with a message and put
                // back, so a master record is never started without its name.
                if (e.Column.FieldName != "name")
                {
                    MessageBox.Show("공정명부터 입력하여 주십시오.", "확인");
                    row[e.Column.FieldName] = e.OldValue;
                    return;
                }

                DataRow _drWork = row;
                if (!m_dbObject_Mftm.IsValidInput(SaveMode.ADDNEW, _drWork))
                {
                    if (m_dbObject_Mftm.LastInvalidErrMessage != string.Empty)
                    {
                        MessageBox.Show(m_dbObject_Mftm.LastInvalidErrMessage);
                    }
                    else
                    {
                        MessageBox.Show(J3Main.Properties.Resources.Str03985);
                    }
                    _drWork[e.Column.FieldName] = e.OldValue;
                    return;
                }

                // After InsertRow the row's code is parsed into m_iCodeM and the detail grid is
                // reloaded for it. The new master then gets a detail entry row at once, before the
                // next blank master row is appended.
                if (m_dbObject_Mftm.InsertRow(_drWork))
                {
                    m_iCodeM = int.Parse(_drWork["code"].ToString());
                    RefreshData_Mftd();

                    AddNewRow_Mftm();
                }
                #endregion
            }
            else
            {
                // Existing master rows need EDIT rights and follow the same commit, update and
                // rollback path as detail rows.
                if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.EDIT, false, true, true)) return;

                if (row.RowState == DataRowState.Unchanged && row.HasVersion(DataRowVersion.Proposed)) row.EndEdit();

                if (!UpdateDetail_Mftm(row))
                {
                    row.RejectChanges();
                }
            }
        }
        #endregion

        /// <summary>
        /// Opens the editor when only the blank entry row is present, and ends the first-focus
        /// phase for the master grid.
        /// </summary>
        private void dataview_mftm_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            if (m_dtTable_Mftm != null && m_dtTable_Mftm.Rows.Count == 1 && dataview_mftm.ActiveEditor == null)
                dataview_mftm.ShowEditor();

            m_bFirstGridFocus_Mftm = false;
        }

        #region Delete

        /// <summary>
        /// Needs DEL rights. The grid is refocused afterwards because a delete can take away the
        /// focused row.
        /// </summary>
        private void btnDel_Mftm_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false, true, true))
                return;

            #region Mftm
            this.Cursor = System.Windows.Input.Cursors.Wait;

            if (DeleteDetail_Mftm(false) > 0)
            {
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
            }

            dataGrid_mftm.View.Focus();   // 전체 삭제시 강제 포커스필요
            this.Cursor = System.Windows.Input.Cursors.Arrow;
            #endregion
        }

        /// <summary>
        /// Deletes the selected master rows, or every row when _isAllDelete is true, but never the
        /// blank entry row. It asks for confirmation and returns how many rows were deleted.
        /// </summary>
        private int DeleteDetail_Mftm(bool _isAllDelete)
        {
            // A table with one row holds only the blank entry row, so there is nothing to delete.
            if (m_dtTable_Mftm.Rows.Count <= 1) return 0;

            bool isDeleteItemSelected = false;

            #region isDeleteItemSelected
            if (!_isAllDelete)
            {
                // With nothing selected the focused row is selected. isDeleteItemSelected records
                // that this method made the selection, so it can be undone if the delete is
                // refused or cancelled.
                if (dataGrid_mftm.SelectedItems.Count == 0)
                {
                    dataGrid_mftm.SelectItem(dataview_mftm.FocusedRowHandle);
                    isDeleteItemSelected = true;
                }
            }
            else
            {
                dataGrid_mftm.SelectAll();
                isDeleteItemSelected = true;
            }


            // The last list index is the blank entry row. If it is the only selected row the
            // delete is refused; otherwise it is unselected so it never reaches the delete loop.
            int lastRowHandle = dataGrid_mftm.GetRowHandleByListIndex(m_dtTable_Mftm.Rows.Count - 1);

            if (dataGrid_mftm.SelectedItems.Count == 1 && dataGrid_mftm.GetSelectedRowHandles()[0] == lastRowHandle)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.MSG_DEL_LAST_ROW);

                if (isDeleteItemSelected)
                    dataGrid_mftm.UnselectAll();

                return 0;
            }

            dataGrid_mftm.UnselectItem(lastRowHandle);
            #endregion

            #region Messages
            string _sTitMsg;
            string _sEdtMsg;

            if (!_isAllDelete)
            {
                _sTitMsg = J3Main.Properties.Resources.Str02600;
                _sEdtMsg = string.Format(J3Main.Properties.Resources.Str04025, J3Main.Properties.Resources.MSG_DEL_YN, dataGrid_mftm.SelectedItems.Count);
            }
            else
            {
                _sTitMsg = J3Main.Properties.Resources.Str00003;
                _sEdtMsg = string.Format("{0}", J3Main.Properties.Resources.MSG_DEL_ALL_YN);
            }

            // The confirmation shows the selected count, which no longer includes the entry row.
            if (MsgBox.ShowYesNo(_sEdtMsg, _sTitMsg) == MessageBoxResult.No)
            {
                if (isDeleteItemSelected)
                    dataGrid_mftm.UnselectAll();

                return 0;
            }
            #endregion

            // Selected Key In Grid
            string[] saCode = new string[dataGrid_mftm.SelectedItems.Count];

            int iKey_1 = 0;

            foreach (DataRowView row in dataGrid_mftm.SelectedItems)
            {
                saCode[iKey_1++] = row["code"].ToString();
            }

            MjWpfForms.ProgressDialog progressDialog = null;
            // A progress dialog appears only when more than one row is deleted.
            if (saCode.Length > 1)
            {
                progressDialog = new MjWpfForms.ProgressDialog();
                progressDialog.Show(this.Owner, J3Main.Properties.Resources.Str04026, saCode.Length);
            }

            int successCount = 0;

            // Stops at the first row that fails IsValidDelete or DeleteRow and returns the count
            // so far; rows already deleted stay deleted. For example, with three rows selected and
            // the second refused, it returns 1.
            for (int i = 0; i < saCode.Length; i++)
            {
                if (!m_dbObject_Mftm.IsValidDelete(saCode[i]))
                {
                    if (m_dbObject_Mftm.LastInvalidErrMessage != string.Empty)
                    {
                        MessageBox.Show(m_dbObject_Mftm.LastInvalidErrMessage);
                    }

                    if (progressDialog != null)
                        progressDialog.Close();

                    return successCount;
                }

                if (!m_dbObject_Mftm.DeleteRow(saCode[i]))
                {
                    if (progressDialog != null)
                        progressDialog.Close();

                    return successCount;
                }

                successCount++;
                // Each stored delete is mirrored in the local table by its code, so the grid
                // updates without another query.
                GVar.Db.DataRowDelete(m_dtTable_Mftm, saCode[i]);

                if (progressDialog != null)
                    progressDialog.Increase();
            }

            if (progressDialog != null)
                progressDialog.Close();

            return successCount;
        }

        /// <summary>
        /// Same flow as btnDel_Mftm_Click, for the detail grid.
        /// </summary>
        private void btnDel_Mftd_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false, true, true))
                return;

            #region Mftd
            this.Cursor = System.Windows.Input.Cursors.Wait;

            if (DeleteDetail_Mftd(false) > 0)
            {
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this, false, 1000);
            }

            dataGrid_mftd.View.Focus();   // 전체 삭제시 강제 포커스필요
            this.Cursor = System.Windows.Input.Cursors.Arrow;
            #endregion
        }

        /// <summary>
        /// Same selection, confirmation and stop-at-first-failure rules as DeleteDetail_Mftm, for
        /// detail rows.
        /// </summary>
        private int DeleteDetail_Mftd(bool _isAllDelete)
        {
            #region Mftd
            if (m_dtTable_Mftd.Rows.Count <= 1) return 0;

            bool isDeleteItemSelected = false;

            #region isDeleteItemSelected
            if (!_isAllDelete)
            {
                if (dataGrid_mftd.SelectedItems.Count == 0)
                {
                    dataGrid_mftd.SelectItem(dataview_mftd.FocusedRowHandle);
                    isDeleteItemSelected = true;
                }
            }
            else
            {
                dataGrid_mftd.SelectAll();
                isDeleteItemSelected = true;
            }


            int lastRowHandle = dataGrid_mftd.GetRowHandleByListIndex(m_dtTable_Mftd.Rows.Count - 1);

            if (dataGrid_mftd.SelectedItems.Count == 1 && dataGrid_mftd.GetSelectedRowHandles()[0] == lastRowHandle)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.MSG_DEL_LAST_ROW);

                if (isDeleteItemSelected)
                    dataGrid_mftd.UnselectAll();

                return 0;
            }

            dataGrid_mftd.UnselectItem(lastRowHandle);
            #endregion

            #region Messages
            string _sTitMsg;
            string _sEdtMsg;

            if (!_isAllDelete)
            {
                _sTitMsg = J3Main.Properties.Resources.Str02600;
                _sEdtMsg = string.Format(J3Main.Properties.Resources.Str04025, J3Main.Properties.Resources.MSG_DEL_YN, dataGrid_mftd.SelectedItems.Count);
            }
            else
            {
                _sTitMsg = J3Main.Properties.Resources.Str00003;
                _sEdtMsg = string.Format("{0}", J3Main.Properties.Resources.MSG_DEL_ALL_YN);
            }

            if (MsgBox.ShowYesNo(_sEdtMsg, _sTitMsg) == MessageBoxResult.No)
            {
                if (isDeleteItemSelected)
                    dataGrid_mftd.UnselectAll();

                return 0;
            }
            #endregion

            // Selected Key In Grid
            string[] saMftCode = new string[dataGrid_mftd.SelectedItems.Count];
            // Detail rows are validated and deleted in the database by the pair of mft_code and
            // code. The local table is keyed on code alone and removes by code.
            string[] saCode = new string[dataGrid_mftd.SelectedItems.Count];

            int iKey_1 = 0;
            int iKey_2 = 0;

            foreach (DataRowView row in dataGrid_mftd.SelectedItems)
            {
                saMftCode[iKey_1++] = row["mft_code"].ToString();
                saCode[iKey_2++] = row["code"].ToString();
            }

            MjWpfForms.ProgressDialog progressDialog = null;
            if (saCode.Length > 1)
            {
                progressDialog = new MjWpfForms.ProgressDialog();
                progressDialog.Show(this.Owner, J3Main.Properties.Resources.Str04026, saCode.Length);
            }

            int successCount = 0;

            for (int i = 0; i < saCode.Length; i++)
            {
                if (!m_dbObject_Mftd.IsValidDelete(saMftCode[i], saCode[i]))
                {
                    if (m_dbObject_Mftd.LastInvalidErrMessage != string.Empty)
                    {
                        MessageBox.Show(m_dbObject_Mftd.LastInvalidErrMessage);
                    }

                    if (progressDialog != null)
                        progressDialog.Close();

                    return successCount;
                }

                if (!m_dbObject_Mftd.DeleteRow(saMftCode[i], saCode[i]))
                {
                    if (progressDialog != null)
                        progressDialog.Close();

                    return successCount;
                }

                successCount++;
                GVar.Db.DataRowDelete(m_dtTable_Mftd, saCode[i]);

                if (progressDialog != null)
                    progressDialog.Increase();
            }

            if (progressDialog != null)
                progressDialog.Close();

            #endregion

            return successCount;
        }
        #endregion

        /// <summary>
        /// Enter in the master search box runs the master query again with the typed text.
        /// </summary>
        private void txtFind_Mftm_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            #region Mftm
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                RefreshData_Mftm();
                e.Handled = true;
            }
            #endregion
        }

        /// <summary>
        /// Opens the dialog that chooses which columns the quick search covers, centred under its
        /// button.
        /// </summary>
        private void btnFindSetup_Mftm_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            #region Mftm
            m_FindSetupWindow_Mftm.ShowDialog(btnFindSetup_Mftm, System.Windows.HorizontalAlignment.Center);
            #endregion
        }

        /// <summary>
        /// Enter in the detail search box reloads only the detail grid, still limited to the
        /// current master code.
        /// </summary>
        private void txtFind_Mftd_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            #region Mftd
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                RefreshData_Mftd();
                e.Handled = true;
            }
            #endregion
        }

        private void btnFindSetup_Mftd_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            #region Mftd
            m_FindSetupWindow_Mftd.ShowDialog(btnFindSetup_Mftd, System.Windows.HorizontalAlignment.Center);
            #endregion
        }

        private void btnPrint_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        private void btnExcel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        /// <summary>
        /// A change with no removed item is the first selection, which does not query. Later
        /// changes query the master again through the Query button's click event.
        /// </summary>
        private void cmbHideData_Mftm_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        /// <summary>
        /// The detail filter reloads only the detail rows for the current master, and skips the
        /// first selection in the same way.
        /// </summary>
        private void cmbHideData_Mftd_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            RefreshData_Mftd();
        }
    }
}
