/*
 * Shows the employees_pmb rows in a grid and lets the user query, add, edit, delete, print and
 * export them, with keyboard shortcuts that route through the same buttons. Loading runs
 * InitControls, and ContentRendered then fetches the total count and clicks Query. DataSelect
 * fills m_dtTable, which is the grid's ItemsSource and stays the shared row store. After each add,
 * edit or delete, only the affected row is re-read or removed in place, and the two counters are
 * updated. Closing saves the form settings and the grid layout.
 */
namespace J3Main {
    /// <summary>
    /// PmbEmployeesManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PmbEmployeesManageUC : MdiChildCommon {
        /// <summary>
        /// Database object for the employees_pmb table, used for its table name, its key field and
        /// single-row deletes.
        /// </summary>
        private J3Main.DbObject.EmployeesPmbTable m_dbObject;

        /// <summary>
        /// The grid's data source, rebuilt by every DataSelect and then changed in place by
        /// RefreshSheetRow and DataDelete, so those two need a prior query.
        /// </summary>
        private System.Data.DataTable m_dtTable;

        private MjLib.IConfigManager m_cfgForm;

        private MjLib.IConfigManager m_cfgGrid;

        private MjWpfForms.FindSetupWindow m_FindSetupWindow;

        /// <summary>
        /// Total row count shown in txtDataCntAll; starts at -1 until ContentRendered sets it, then
        /// moves by one on each add or delete instead of being re-queried.
        /// </summary>
        private int m_countAll = -1;

        public PmbEmployeesManageUC() {
            this.InitializeComponent();
            this.m_dbObject = new J3Main.DbObject.EmployeesPmbTable(J3Main.GVar.Db);
            // The form config's ID is the key for the grid config and, with "_FindSetup" appended,
            // for the search-field config, so these three settings stay tied to this control's
            // type name.
            this.m_cfgForm = J3Main.GMod.GetUserConfig(this.GetType().Name, 1);
            this.m_cfgGrid = J3Main.GMod.GetUserGridConfig(this.m_cfgForm.GetID());
            this.m_FindSetupWindow = new MjWpfForms.FindSetupWindow(J3Main.GVar.Db.DataBaseKind, J3Main.GMod.GetUserConfig(this.m_cfgForm.GetID() + "_FindSetup", 1));
        }

        /// <summary>
        /// If the shared load step or the setup fails, the control closes itself instead of showing
        /// a half-built grid.
        /// </summary>
        private void MdiChildCommon_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            if (!this.InitControls()) {
                this.Close();
            }
        }

        private void MdiChildCommon_ContentRendered(object sender, System.EventArgs e) {
            // The total is taken from the table's full row count, minus one, before the first
            // query. Later it changes only by the increments in RefreshSheetRow and the decrements
            // in DataDelete.
            this.m_countAll = J3Main.GVar.Db.GetRowCount(this.m_dbObject.TableName, "", false) - 1;
            J3Main.Modules.ControlsUtil.PerformClick(this.btnQuery);
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e) {
            // Saves form settings and grid layout, then closes the owned search-setup window,
            // which lives as long as this control.
            this.ClosingCommon(this.m_cfgForm);
            this.dataGrid1.MjSaveLayout();
            this.m_FindSetupWindow.Close();
        }

        /// <summary>
        /// Function keys pressed with no modifier are turned into button clicks, so each shortcut
        /// runs the same handler as the mouse. For example, F5 re-runs the query and F3 opens the
        /// edit dialog. F6 and keys with modifiers pass through unhandled.
        /// </summary>
        private void MdiChildCommon_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            switch (e.Key) {
            case System.Windows.Input.Key.F2:
                if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None) {
                    J3Main.Modules.ControlsUtil.PerformClick(this.btnAdd);
                    e.Handled = true;
                }
                break;
            case System.Windows.Input.Key.F3:
                if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None) {
                    J3Main.Modules.ControlsUtil.PerformClick(this.btnEdit);
                    e.Handled = true;
                }
                break;
            case System.Windows.Input.Key.F4:
                if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None) {
                    J3Main.Modules.ControlsUtil.PerformClick(this.btnDel);
                    e.Handled = true;
                }
                break;
            case System.Windows.Input.Key.F5:
                if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None) {
                    J3Main.Modules.ControlsUtil.PerformClick(this.btnQuery);
                    e.Handled = true;
                }
                break;
            case System.Windows.Input.Key.F7:
                if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None) {
                    J3Main.Modules.ControlsUtil.PerformClick(this.btnPrint);
                    e.Handled = true;
                }
                break;
            case System.Windows.Input.Key.F8:
                if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.None) {
                    J3Main.Modules.ControlsUtil.PerformClick(this.btnExcel);
                    e.Handled = true;
                }
                break;
            }
        }

        /// <summary>
        /// Opens the save window in add mode with the continue option. Rows saved while the dialog
        /// stays open come back through SaveWindowHandler. When the dialog returns true, the row
        /// for the code it reports is re-read and appended.
        /// </summary>
        private void btnAdd_Click(object sender, System.Windows.RoutedEventArgs e) {
            var wnd = new J3Main.PmbEmployeesSaveWindow(J3Main.SaveMode.ADDNEW);
            wnd.sThemeName = "MetropolisLight";
            wnd.Owner = this.Owner;
            wnd.IsShowContinue = true;
            wnd.CallerHandler = new J3Main.SaveWindowDelegate(this.SaveWindowHandler);
            var ret = wnd.ShowDialog();
            // A null or false dialog result means the user cancelled, so the grid is left
            // unchanged.
            if (!ret.HasValue || ret == false) {
                return;
            }
            var code = wnd.Code;
            this.RefreshSheetRow(code, J3Main.SaveMode.ADDNEW);
        }

        /// <summary>
        /// Edits the focused row. The dialog gets the row key and the current column's field name
        /// so it can focus the matching field. On success only that row is re-read.
        /// </summary>
        private void btnEdit_Click(object sender, System.Windows.RoutedEventArgs e) {
            var rowKey = this.GetRowKey(this.dataGrid1.View.FocusedRowHandle);
            if (rowKey == null) {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.MSG_EDIT_SELECT);
                return;
            }
            var wnd = new J3Main.PmbEmployeesSaveWindow(J3Main.SaveMode.EDIT);
            wnd.Owner = this.Owner;
            wnd.Code = rowKey;
            wnd.FirstFocusFieldName = this.dataGrid1.CurrentColumn.FieldName;
            var ret = wnd.ShowDialog();
            if (!ret.HasValue || ret == false) {
                return;
            }
            this.RefreshSheetRow(rowKey, J3Main.SaveMode.EDIT);
        }

        private void btnDel_Click(object sender, System.Windows.RoutedEventArgs e) {
            // The delete authority check runs before any row lookup or confirmation.
            if (!J3Main.GVar.Auth.CheckAuth(this.GetType().Name, J3Main.DbObject.AuthorityType.DEL, false, true, true)) {
                return;
            }
            this.DataDelete(this.dataGrid1.View.FocusedRowHandle);
        }

        private void btnPrint_Click(object sender, System.Windows.RoutedEventArgs e) {
            // Printing needs the "(GV)PrintYn" authority. Without it an information message is
            // shown and nothing prints.
            if (!J3Main.GVar.Auth.GetValue("(GV)PrintYn", J3Main.DbObject.AuthorityType.VIEW_OR_USE, false, true)) {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068);
                return;
            }
            var sc = new MjWpfControls.MjDataGridPrintContent();
            sc.Header.Title = this.Title;
            sc.Header.LeftText = J3Main.Properties.Resources.Str00404 + " " + J3Main.GVar.LoginUser.OfficeName;
            sc.IsLandscape = true;
            this.dataGrid1.PrintDialog(sc, false);
        }

        private void btnExcel_Click(object sender, System.Windows.RoutedEventArgs e) {
            J3Main.GMod.ExportToExcel(this.dataGrid1);
        }

        private void btnImport_Click(object sender, System.Windows.RoutedEventArgs e) {
            // Import and authority setup open as further child documents in the main window rather
            // than as modal dialogs.
            var wnd = System.Windows.Application.Current.MainWindow as J3Main.MainWindow;
            wnd.MdiChildShow(new J3Main.EmployeesImportUC());
        }

        private void btnDepart_Click(object sender, System.Windows.RoutedEventArgs e) {
            var wnd = new J3Main.DepartManageWindow();
            wnd.Owner = this.Owner;
            wnd.ShowDialog();
        }

        private void btnAuthoritySet_Click(object sender, System.Windows.RoutedEventArgs e) {
            var wnd = System.Windows.Application.Current.MainWindow as J3Main.MainWindow;
            J3Main.MdiChildCommon mdiUc = new J3Main.AuthoritySetManageUC();
            wnd.MdiChildShow(mdiUc);
        }

        private void btnQuery_Click(object sender, System.Windows.RoutedEventArgs e) {
            this.DataSelect();
        }

        private void btnClose_Click(object sender, System.Windows.RoutedEventArgs e) {
            this.Close();
        }

        private void txtFind_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            if (e.Key == System.Windows.Input.Key.Return) {
                J3Main.Modules.ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;
            }
        }

        private void btnFindSetup_Click(object sender, System.Windows.RoutedEventArgs e) {
            this.m_FindSetupWindow.ShowDialog(this.btnFindSetup, System.Windows.HorizontalAlignment.Center);
        }

        private void cmbHideData_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            // An empty RemovedItems means there was no previous selection, as on the first one
            // during load, so no query runs before ContentRendered.
            if (e.RemovedItems.Count == 0) {
                return;
            }
            J3Main.Modules.ControlsUtil.PerformClick(this.btnQuery);
        }

        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e) {
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left) {
                return;
            }
            J3Main.Modules.ControlsUtil.PerformClick(this.btnEdit);
        }

        private void dataGrid1_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            // Enter in the grid opens the edit dialog; marking it handled keeps the grid from
            // acting on the key as well.
            if (e.Key == System.Windows.Input.Key.Return) {
                J3Main.Modules.ControlsUtil.PerformClick(this.btnEdit);
                e.Handled = true;
            }
        }

        private bool InitControls() {
            if (!this.LoadedCommon(this.m_cfgForm)) {
                return false;
            }
            // Users who are neither admin nor office admin lose the Add and Delete buttons.
            if (J3Main.GVar.LoginUser.IsAdmin == false && J3Main.GVar.LoginUser.IsOfficeAdmin == false) {
                this.btnAdd.Visibility = System.Windows.Visibility.Collapsed;
                this.btnDel.Visibility = System.Windows.Visibility.Collapsed;
            }
            // Sets up the searchable columns: code uses an exact match and the text columns use
            // starts-with. LoadRecentSetting runs after all fields exist so the saved choices can
            // be applied to them.
            this.m_FindSetupWindow.AddN("a.code", J3Main.Properties.Resources.Str00270, MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);
            this.m_FindSetupWindow.AddA("a.name", J3Main.Properties.Resources.Str00753, MjWpfForms.FindSetupWindow.OperatorType.StartsWith, true);
            this.m_FindSetupWindow.AddA("a.empl_no", J3Main.Properties.Resources.Str00757, MjWpfForms.FindSetupWindow.OperatorType.StartsWith, false);
            this.m_FindSetupWindow.AddA("a.telno", J3Main.Properties.Resources.Str00185, MjWpfForms.FindSetupWindow.OperatorType.StartsWith, true);
            this.m_FindSetupWindow.AddA("a.hpno", J3Main.Properties.Resources.Str00294, MjWpfForms.FindSetupWindow.OperatorType.StartsWith, true);
            this.m_FindSetupWindow.AddA("a.addr_m", J3Main.Properties.Resources.Str00770, MjWpfForms.FindSetupWindow.OperatorType.StartsWith, false);
            this.m_FindSetupWindow.AddA("a.addr_d", J3Main.Properties.Resources.Str00762, MjWpfForms.FindSetupWindow.OperatorType.StartsWith, false);
            this.m_FindSetupWindow.AddA("a.remarks", J3Main.Properties.Resources.Str00126, MjWpfForms.FindSetupWindow.OperatorType.StartsWith, false);
            this.m_FindSetupWindow.LoadRecentSetting();
            this.m_FindSetupWindow.Owner = this.Owner;
            this.searchLimitBox.Setting(this.m_cfgForm);
            if (J3Main.GVar.ConfigDB.AddonToolSmart) {
                this.btnImport.Visibility = System.Windows.Visibility.Collapsed;
            }
            this.InitSpread();
            return true;
        }

        private void InitSpread() {
            this.dataGrid1.SetMjStyle(this.m_cfgGrid, this);
            this.cmbColDataCreator.ItemsSource = J3Main.DbObject.EmployeesTable.GetGridComboBoxItems(J3Main.GVar.Db);
            this.cmbColDataUpdater.ItemsSource = J3Main.DbObject.EmployeesTable.GetGridComboBoxItems(J3Main.GVar.Db);
        }

        /// <summary>
        /// Builds and runs the list query. The row scope depends on the user: user code 1 sees
        /// every code above 0, other admins see codes above 1, and everyone else sees only their
        /// own office, with rows whose auth_group_code is 1 excluded.
        /// </summary>
        private void DataSelect() {
            var sql = this.GetSelectSql();
            if (J3Main.GVar.LoginUser.UserCode == 1) {
                sql += " WHERE a.code > 0 ";
            } else if (J3Main.GVar.LoginUser.IsAdmin) {
                sql += " WHERE a.code > 1 ";
            } else {
                sql += string.Format(" WHERE a.code > 0 AND a.auth_group_code <> 1 AND a.ocode = {0} ", J3Main.GVar.LoginUser.OfficeCode);
            }
            // The search text is applied only if it is non-empty and at least one field is chosen
            // in the search setup. The chosen fields' SQL is wrapped in parentheses so it joins
            // the scope condition with AND.
            if (this.txtFind.Text != string.Empty && this.m_FindSetupWindow.SelCount() > 0) {
                sql = sql + " AND (" + this.m_FindSetupWindow.GetSQL(this.txtFind.Text, false, false) + ")";
            }
            // Index 0 means no hidden filter. For index 1, SelectedIndex - 1 = 0 gives
            // Convert.ToBoolean false, so the filter is "a.hidden = False"; index 2 gives 1 and
            // "a.hidden = True".
            if (this.cmbHideData.SelectedIndex > 0) {
                sql += string.Format(" AND a.hidden = {0}", System.Convert.ToBoolean(this.cmbHideData.SelectedIndex - 1));
            }
            sql += " ORDER BY a.code ";
            // The row limit is applied after ORDER BY, through the database helper, so the limit
            // syntax follows the database kind.
            if (this.searchLimitBox.IsChecked) {
                sql = J3Main.GVar.Db.MakeSqlLimit(sql, this.searchLimitBox.GetIntValue());
            }
            if (this.m_dtTable != null) {
                this.m_dtTable.Dispose();
            }
            this.m_dtTable = J3Main.GVar.Db.GetDataTable(sql, true, false);
            // A primary key on code lets DataRowOverwrite and DataRowDelete find rows by key
            // later.
            J3Main.GVar.Db.CreateTablePrimaryKey(this.m_dtTable, new string[] {
                        "code"});
            // The ssn column is decrypted row by row before binding, so the grid and later edits
            // work with the decrypted text.
            for (var ii = 0; ii < this.m_dtTable.Rows.Count; ii++) {
                this.m_dtTable.Rows[ii]["ssn"] = MjLib.Crypto.DecryptAES128(this.m_dtTable.Rows[ii]["ssn"].ToString(), J3Main.GVar.CRYPT_KEY);
            }
            this.dataGrid1.ItemsSource = this.m_dtTable;
            this.RefreshDataCount();
            // The "no rows" float message appears only for a search that returned nothing, not for
            // an empty unfiltered list.
            if (this.m_dtTable.Rows.Count == 0 && this.txtFind.Text != string.Empty) {
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, this);
            }
            if (this.m_dtTable.Rows.Count > 0) {
                this.dataGrid1.View.Focus();
            }
        }

        /// <summary>
        /// Shared SELECT for the list and for single-row refreshes. The inner joins to offices,
        /// storehouses and depart leave out any employee whose office, storehouse or department
        /// code has no match.
        /// </summary>
        private string GetSelectSql() {
            var sql = string.Empty;
            sql += "SELECT a.*, ";
            sql += " b.comp_name AS oname, ";
            sql += " c.name AS sname, ";
            sql += " e.name AS dname ";
            sql += " FROM ";
            sql += " employees_pmb AS a";
            sql += " INNER JOIN offices b ON b.code = a.ocode ";
            sql += " INNER JOIN storehouses c ON c.code = a.scode ";
            sql += " INNER JOIN depart e ON  e.code = a.deptcode  ";
            return sql;
        }

        /// <summary>
        /// Re-reads one row by code and merges it into m_dtTable. A code that does not parse as a
        /// long, or that matches no row, leaves the grid unchanged. Add mode appends the row,
        /// selects the last list index and increments the total. Edit mode overwrites the existing
        /// row by key.
        /// </summary>
        private void RefreshSheetRow(string _code, J3Main.SaveMode _savemode) {
            long codeValue;
            if (!long.TryParse(_code, out codeValue)) {
                return;
            }
            var selSql = string.Format("{0} WHERE a.code = {1}", this.GetSelectSql(), codeValue);
            var dr = J3Main.GVar.Db.GetDataRow(selSql);
            if (dr == null) {
                return;
            }
            // The single-row read is decrypted the same way as in DataSelect so the merged row
            // matches the others.
            dr["ssn"] = MjLib.Crypto.DecryptAES128(dr["ssn"].ToString(), J3Main.GVar.CRYPT_KEY);
            switch (_savemode) {
            case J3Main.SaveMode.ADDNEW:
                this.m_dtTable.ImportRow(dr);
                this.dataGrid1.SelectedItem = this.dataGrid1.GetRowByListIndex(this.m_dtTable.Rows.Count - 1);
                this.m_countAll++;
                this.RefreshDataCount();
                break;
            case J3Main.SaveMode.EDIT:
                J3Main.GVar.Db.DataRowOverwrite(dr, this.m_dtTable);
                break;
            }
        }

        private void RefreshDataCount() {
            // Both counters use the "#,##0" format, so 12345 shows as 12,345.
            this.txtDataCntAll.Text = this.m_countAll.ToString("#,##0");
            this.txtDataCntActive.Text = this.m_dtTable.Rows.Count.ToString("#,##0");
        }

        /// <summary>
        /// Deletes the row at _rowHandle after the checks pass and returns true only if the
        /// database delete succeeds. The row is then removed from m_dtTable and the total is
        /// decremented. The progress dialog gets the selection count as its range, but only this
        /// single key is deleted.
        /// </summary>
        private bool DataDelete(int _rowHandle) {
            var rowKey = this.GetRowKey(_rowHandle);
            if (rowKey == null) {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_SELECT);
                return false;
            }
            var rowIndex = this.dataGrid1.View.FocusedRowHandle;
            // The logged-in user's own row and the row with key "1" cannot be deleted; each shows
            // its own message.
            if (J3Main.GVar.LoginUser.UserCode.ToString().Equals(rowKey)) {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str04527, J3Main.GMod.GetApplicationProductName());
                return false;
            }
            if (rowKey.Equals("1")) {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str04526, J3Main.GMod.GetApplicationProductName());
                return false;
            }
            var msgRet = MjLib.MsgBox.ShowYesNo(J3Main.Properties.Resources.MSG_DEL_YN, J3Main.Properties.Resources.Str04497);
            if (msgRet == System.Windows.MessageBoxResult.No) {
                return false;
            }
            var maxCnt = double.Parse(this.dataGrid1.SelectedItems.Count.ToString());

            var pWnd = new MjWpfForms.ProgressDialog();
            pWnd.Show(this.Owner, J3Main.Properties.Resources.Str04500, this.dataGrid1.SelectedItems.Count);
            // If the database delete fails, the progress dialog is closed and the local table and
            // counters stay as they were.
            if (!this.m_dbObject.DeleteRow(rowKey, false)) {
                pWnd.Close();
                return false;
            }
            pWnd.Increase();
            System.Threading.Thread.Sleep(1000);
            pWnd.Close();
            MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this.Owner);
            J3Main.GVar.Db.DataRowDelete(this.m_dtTable, rowKey);
            this.dataGrid1.View.Focus();
            this.m_countAll--;
            this.RefreshDataCount();
            return true;
        }

        /// <summary>
        /// Negative handles give null, which callers take as "nothing selected." Otherwise the key
        /// field is read from the bound DataRowView's underlying row.
        /// </summary>
        private string GetRowKey(int _rowHandle) {
            if (_rowHandle < 0) {
                return null;
            }
            return (this.dataGrid1.GetRow(_rowHandle) as System.Data.DataRowView).Row[this.m_dbObject.KeyField].ToString();
        }

        /// <summary>
        /// Called from the save window, which btnAdd sets up as the only registrant. Every call is
        /// treated as a new row whatever _saveMode says, so each record saved while the dialog
        /// stays open is appended.
        /// </summary>
        private void SaveWindowHandler(string _code, J3Main.SaveMode _saveMode) {
            this.RefreshSheetRow(_code, J3Main.SaveMode.ADDNEW);
        }
    }
}
