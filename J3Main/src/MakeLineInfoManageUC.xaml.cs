/*
 * Lists production lines in a filterable grid and lets the user add, edit and delete them through
 * a separate save window. Once the control has rendered, RefreshSheet builds one SELECT from the
 * office, hidden-state and find-text filters and counts all matches. It then loads the possibly
 * limited result into m_dtTable, which is bound to the grid. After a save or delete, only the
 * affected row of m_dtTable is patched and m_countAll is adjusted, so the grid never needs a full
 * requery. The office combo and find setup must be filled in Window_Loaded before the first query
 * runs.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    public partial class MakeLineInfoManageUC : MdiChildCommon
    {
        private MakeLineTable m_dbObject;
        private DataTable m_dtTable;

        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        /// <summary>
        /// Total number of rows matching the current filters before any limit is applied; stays -1
        /// until the first query and is then kept in step by single-row adds and deletes.
        /// </summary>
        private int m_countAll = -1;

        /// <summary>
        /// Created once and reused across queries; its settings are stored under the form config ID
        /// plus "_FindSetup", and it is closed together with this control.
        /// </summary>
        private FindSetupWindow m_FindSetupWindow;

        public MakeLineInfoManageUC()
        {
            this.InitializeComponent();

            this.m_dbObject = new MakeLineTable(GVar.Db);

            // The form config is keyed by the class name, and the grid config is derived from the
            // form config's ID, so both stay tied to this screen.
            this.m_cfgForm = GMod.GetUserConfig($"{this.GetType().Name}");
            this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());

            this.m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind,
                GMod.GetUserConfig(this.m_cfgForm.GetID() + "_FindSetup"));
        }
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            this.RefreshSheet();
        }

        private string GetSqlSelect()
        {
            string strSql = string.Empty;
            // Both joins are inner joins, so a line whose creator or updater has no matching
            // employees row is left out of the results. Callers append WHERE and ORDER BY to this
            // text.
            strSql = $" SELECT a.ocode, a.code, a.name, a.sname, a.remarks " +
                     $" , a.data_created, a.data_updated, b.name as data_updater, c.name as data_creator " +
                     $" FROM makeline_m as a " +
                     $" INNER JOIN employees as b ON a.data_updater=b.code " +
                     $" INNER JOIN employees as c ON a.data_creator=c.code ";

            return strSql;
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.EDIT, false, true, true) == false)
            {
                return;
            }

            string strCode = this.GetRowKey(this.dataGrid1.View.FocusedRowHandle);
            if (strCode == null)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_EDIT_SELECT);
                return;
            }

            MakeLineSaveWindow _win = new MakeLineSaveWindow(SaveMode.EDIT);
            _win.Owner = Owner;
            _win.Code = strCode;

            // Index 0 is the ALL item, so a specific office in the combo takes priority; otherwise
            // the office code comes from the focused row's ocode column.
            if (cmbOfficeCategory.SelectedIndex > 0)
            {
                _win.m_ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());
            }
            else
            {
                _win.m_ocode = int.Parse((this.dataGrid1.GetRow(this.dataGrid1.View.FocusedRowHandle) as DataRowView).Row["ocode"].ToString());
            }

            var dlr = _win.ShowDialog();
            // Only an explicit false cancels; a null or true result reloads the edited row.
            if (dlr != null && (bool)dlr == false)
            {
                return;
            }

            this.RefreshSheetRow(strCode, SaveMode.EDIT);
        }

        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            // Fetches just the saved row by code with the same columns as the grid, so it can be
            // merged into the bound table.
            string strSql = string.Format("{0} WHERE a.code = {1}",
                this.GetSqlSelect(), _code);

            DataRow _row = GVar.Db.GetDataRow(strSql);
            // If the row is no longer returned by the query, the table is left unchanged.
            if (_row == null) return;

            switch (_savemode)
            {
                case SaveMode.ADDNEW:
                    // The new row is added at the end, so the last list index selects it.
                    // m_countAll is also incremented, which keeps the total in step without
                    // counting again.
                    this.m_dtTable.ImportRow(_row);

                    this.dataGrid1.SelectedItem = this.dataGrid1.GetRowByListIndex(this.m_dtTable.Rows.Count - 1);

                    this.m_countAll++;
                    this.RefreshDataCount();
                    break;

                case SaveMode.EDIT:
                    GVar.Db.DataRowOverwrite(_row, this.m_dtTable);
                    break;
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.INPUT, false, true, true) == false)
            {
                return;
            }

            MakeLineSaveWindow _win = new MakeLineSaveWindow(SaveMode.ADDNEW);
            _win.Owner = Owner;
            // The grid is updated only through CallerHandler, which reloads each saved code,
            // because the dialog result is ignored here.
            _win.IsShowContinue = true;
            _win.CallerHandler = new SaveWindowDelegate(this.SaveWindowHandler);

            if (cmbOfficeCategory.SelectedIndex > 0)
            {
                _win.m_ocode = int.Parse(cmbOfficeCategory.SelectedValue.ToString());
            }

            _win.ShowDialog();
        }

        private void SaveWindowHandler(string _code, SaveMode _saveMode)
        {
            this.RefreshSheetRow(_code, _saveMode);
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.DEL, false, true, true) == false)
            {
                return;
            }

            this.DataDelete(this.dataGrid1.View.FocusedRowHandle);
        }

        private bool DataDelete(int _rowHandle)
        {
            string strCode = this.GetRowKey(_rowHandle);
            if (strCode == null)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_SELECT);
                return false;
            }

            // Deleting needs a selected row, the user's confirmation and a successful database
            // delete, in that order. The local row is removed and the count lowered only after all
            // three succeed.
            if (MsgBox.ShowYesNo(J3Main.Properties.Resources.MSG_DEL_YN, J3Main.Properties.Resources.Str01310) == MessageBoxResult.No)
            {
                return false;
            }

            if (m_dbObject.DeleteRow(strCode, false) == false)
            {
                return false;
            }

            FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, this);

            GVar.Db.DataRowDelete(this.m_dtTable, strCode);

            this.dataGrid1.View.Focus();

            this.m_countAll--;
            this.RefreshDataCount();

            return true;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
        }
        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection made with no previous item, such as the first fill, does not trigger a
            // query.
            if (e.RemovedItems.Count == 0) return;
            // Raising Click sends the change through btnQuery_Click, so every requery goes through
            // RefreshSheet.
            this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }
        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }

        private string GetRowKey(int _rowHandle)
        {
            // A negative handle means no data row is focused, and callers treat the null as
            // "nothing selected".
            if (_rowHandle < 0) return null;
            return ((this.dataGrid1.GetRow(_rowHandle) as DataRowView).Row[m_dbObject.KeyField]).ToString();
        }
        private void RefreshDataCount()
        {
            // Shows the filtered total next to the loaded row count, which can be smaller when a
            // limit applies; for example, 12345 is shown as "12,345".
            this.txtDataCntAll.Text = this.m_countAll.ToString("#,##0");
            this.txtDataCntActive.Text = this.m_dtTable.Rows.Count.ToString("#,##0");
        }

        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only a left double-click opens the editor, through the same permission check as the
            // Edit button.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left) return;
            ControlsUtil.PerformClick(this.btnEdit);
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Marking the key handled stops the grid's own Enter navigation before the edit
                // dialog opens.
                e.Handled = true;
                ControlsUtil.PerformClick(this.btnEdit);
            }
        }
        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(this.btnQuery);
                e.Handled = true;

                // When the search finds nothing, focus goes back to the find box so the user can
                // type again.
                if (this.m_dtTable.Rows.Count == 0)
                {
                    this.txtFind.Focus();
                }
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            this.m_FindSetupWindow.ShowDialog(btnFindSetup, System.Windows.HorizontalAlignment.Center);
        }

        private void dataGrid1_CurrentColumnChanged(object sender, DevExpress.Xpf.Grid.CurrentColumnChangedEventArgs e)
        {

        }

        private void dataGrid1_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {

        }

        private void dataGrid1_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {

        }

        private void tableView1_PreviewKeyDown(object sender, KeyEventArgs e)
        {

        }



        private void tableView1_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {

        }

        private void tableView1_GotFocus(object sender, RoutedEventArgs e)
        {

        }

        private void tableView1_ShowingEditor(object sender, DevExpress.Xpf.Grid.ShowingEditorEventArgs e)
        {

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Adds an ALL item at the top and preselects the logged-in user's office, so the first
            // query is filtered to that office.
            FillComboBoxUtil.Fill(this.cmbOfficeCategory, OfficesTable.GetFillComboBoxData(false, 0), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);

            // Registers the searchable columns: code is matched exactly, while name and short name
            // use LIKE.
            this.m_FindSetupWindow.AddA("a.code", "라인코드", FindSetupWindow.OperatorType.EQUAL, true);
            this.m_FindSetupWindow.AddA("a.name", "라인명", FindSetupWindow.OperatorType.LIKE, true);
            this.m_FindSetupWindow.AddA("a.sname", "라인명(약칭)", FindSetupWindow.OperatorType.LIKE, true);

            this.m_FindSetupWindow.LoadRecentSetting();
            this.m_FindSetupWindow.Owner = this.Owner;

            this.InitSpread();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Runs after rendering; without view permission the control closes before any query is
            // made.
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                this.Close();
                return;
            }

            this.RefreshSheet();
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            this.m_FindSetupWindow.Close();
        }

        private void Window_MdiTabActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs ea)
        {
        }

        private void RefreshSheet()
        {
            string strSql = this.GetSqlSelect();

            #region ======== 조건부 ========

            string strWhere = string.Empty;

            // This condition is always added, so the line with code 1 never appears and the WHERE
            // clause is never empty.
            strWhere += " AND a.code <> 1";

            // Parses the combo's selected value, so the combo must already be filled when this
            // runs; only positive values filter by office.
            if (int.Parse(this.cmbOfficeCategory.SelectedValue.ToString()) > 0)
            {
                strWhere += string.Format(" AND a.ocode = {0}", this.cmbOfficeCategory.SelectedValue);
            }
            if (cmbHideData.SelectedIndex > 0)
            {
                // Index 0 shows all rows; index 1 becomes Convert.ToBoolean(0) = false (visible
                // lines only), and index 2 becomes Convert.ToBoolean(1) = true (hidden lines
                // only).
                strWhere += string.Format(" AND a.hidden = {0}", Convert.ToBoolean((this.cmbHideData.SelectedIndex - 1)));
            }
            // Find text is used only when at least one search column is selected; otherwise the
            // typed text is ignored.
            if (this.txtFind.Text != string.Empty && this.m_FindSetupWindow.SelCount() > 0)
            {
                strWhere += string.Format(" AND ({0})", this.m_FindSetupWindow.GetSQL(this.txtFind.Text));
            }
            if (strWhere != string.Empty)
            {
                // Substring(4) drops the leading " AND", so " AND a.code <> 1 AND a.ocode = 3"
                // becomes " WHERE a.code <> 1 AND a.ocode = 3".
                strSql = strSql + string.Format(" WHERE{0}", strWhere.Substring(4));
            }

            #endregion ======== 조건부 ========

            // Counts the full filtered set before ORDER BY and the limit are applied, so the total
            // reflects every match and not just the loaded rows.
            DataRow _cntRow = GVar.Db.GetDataRow($"SELECT COUNT(*) FROM ({strSql}) cnt_t");
            this.m_countAll = _cntRow == null ? 0 : Convert.ToInt32(_cntRow[0]);

            strSql = strSql + " ORDER BY a.code";

            if (this.searchLimitBox.IsChecked == true)
            {
                strSql = GVar.Db.MakeSqlLimit(strSql, this.searchLimitBox.GetIntValue());
            }

            // The previous table is disposed before the new result replaces it as the grid's
            // source.
            if (m_dtTable != null) m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(strSql);

            // Gives the table a key on code; the single-row edit and delete updates find rows by
            // that code.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code" });

            this.dataGrid1.ItemsSource = m_dtTable;

            this.RefreshDataCount();

            // The "no rows" notice appears only when a search text was entered.
            if (this.m_dtTable.Rows.Count == 0 && this.txtFind.Text != string.Empty)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, this);
            }
        }

        private void InitSpread()
        {
            this.dataGrid1.SetMjStyle(this.m_cfgGrid,
                this, MjDataGrid.MjDataGridStyle.VIEW,
                MjDataGrid.CustomSummaryType.COUNT);
        }
    }
}
