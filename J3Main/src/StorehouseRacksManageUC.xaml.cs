/*
 * Screen that lists the storage racks of one storehouse in a grid and lets the user query, add,
 * edit, delete, print and export them. Loading fills the storehouse combo, the search limit and
 * the search-field definitions; the first render checks view rights, reads the table's total row
 * count and runs the first query. Add and edit open StorehouseRacksSaveWindow and then re-read
 * only the saved rack with the same SELECT, merging it into the loaded DataTable instead of
 * re-querying everything. m_countAll is kept in step with adds and deletes so the total shown
 * stays current without a new count query.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using J3Main.DbObject;
using J3Main.Modules;
using DevExpress.Xpf.Grid;
using DevExpress.XtraPrinting;
using MjWpfControls;
using J3Main.UserControls;
using MjWpfForms;
using DevExpress.Xpf.Editors.Settings;
using J3Main.Properties;
using DevExpress.Xpf.Printing;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class StorehouseRacksManageUC : MdiChildCommon
    {
        StorehouseRacksTable m_dbObject;
        DataTable m_dtTable;
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        FindSetupWindow m_FindSetupWindow;

        /// <summary>
        /// Holds -1 until Window_ContentRendered reads the table's row count; afterwards
        /// incremented on each add and decremented on each delete.
        /// </summary>
        int m_countAll = -1;

        public StorehouseRacksManageUC()
        {
            InitializeComponent();

            m_dbObject = new StorehouseRacksTable(GVar.Db);

            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // The search window keeps its own user config under the form's ID with a "_FindSetup"
            // suffix, separate from the form and grid configs.
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the screen closes before any controls are filled.
            if (!LoadedCommon(m_cfgForm))
            {
                this.Close();
                return;
            }

            // Lists the storehouses of the user's office with no extra top item and preselects the
            // user's own storehouse, so cmbStoreHouses has a value for btnQuery_Click and
            // btnAdd_Click to use.
            FillComboBoxUtil.Fill(cmbStoreHouses, StoreHousesTable.GetFillComboBoxData(GVar.LoginUser.OfficeCode), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.StoreHouseCode);

            searchLimitBox.Setting(m_cfgForm);

            InitSpread();

            // Registers the columns the free-text search may match: rack code by equality, rack
            // name and remarks by LIKE.
            m_FindSetupWindow.AddN("a.rack_code", "렉코드", FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.rack_name", "렉명칭", FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126, FindSetupWindow.OperatorType.LIKE);

            // Runs after the columns are registered, so the saved search choices are read against
            // the fields just added.
            m_FindSetupWindow.LoadRecentSetting();

            m_FindSetupWindow.Owner = this.Owner;
        }

        private void InitSpread()
        {
            // DataGrid 공통 스타일 적용
            dataGrid1.SetMjStyle(m_cfgGrid, this);

            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Access is checked on first render; without view rights the screen closes before any
            // data is read.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                this.Close();
                return;
            }

            // Counts every row of the rack table without the storehouse or hidden filters, so the
            // "all" figure can exceed the loaded rows.
            m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName);

            // Raising the click event runs the first query automatically once the screen is shown.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // The search window is closed before the form config and grid layout are saved.
            m_FindSetupWindow.Close();

            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each function key maps to a toolbar button (F2 add, F3 edit, F4 delete, F5 query, F7
            // print, F8 Excel, Escape close) and fires only when no modifier key is held.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnAdd);
                        e.Handled = true;
                    }
                    break;
                case Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnEdit);
                        e.Handled = true;
                    }
                    break;
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnDel);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;
                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        ControlsUtil.PerformClick(btnClose);
                        e.Handled = true;
                    }
                    break;
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Wait;

            // 검색 SQL
            string ssql = GetSqlSelect();

            // 조회 조건
            string condition = string.Empty;
            // The storehouse filter is always appended, so the condition is never empty and the
            // WHERE clause is always built.
            condition += string.Format(" AND a.scode = {0}", cmbStoreHouses.SelectedValue);

            if (cmbHideData.SelectedIndex > 0)
            {
                // Index 0 means no hidden filter; index 1 gives Convert.ToBoolean(0) = False and
                // index 2 gives True.
                condition += string.Format(" AND a.hidden = {0}", Convert.ToBoolean(cmbHideData.SelectedIndex - 1));
            }

            // Free-text search applies only when text is entered and at least one search field is
            // selected in the search window.
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                condition += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, false) + ")";
            }

            if (condition != string.Empty)
            {
                // Substring(4) drops the leading " AND", so " AND a.scode = 3" becomes "WHERE
                // a.scode = 3".
                ssql += " WHERE" + condition.Substring(4);
            }

            ssql += " ORDER BY a.rack_no";

            // SELECT 결과 Limit
            if (searchLimitBox.IsChecked == true)
                ssql = GVar.Db.MakeSqlLimit(ssql, searchLimitBox.GetIntValue());

            // Data를 DataTable 에 넣기
            if (m_dtTable != null) m_dtTable.Dispose();
            // The previous table is disposed first because each query replaces it with a new
            // DataTable.
            m_dtTable = GVar.Db.GetDataTable(ssql);
            // Keys the loaded table on rack_no, the column RefreshSheetRow uses to re-read a
            // single rack.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[]{ "rack_no" });

            // DataGrid에 출력
            dataGrid1.ItemsSource = m_dtTable;
            RefreshDataCount();

            // The "no rows" notice appears only for a text search; an empty result from the combo
            // filters alone stays silent.
            if (m_dtTable.Rows.Count == 0 && txtFind.Text != string.Empty)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }

            if (m_dtTable.Rows.Count > 0)
            {
                dataGrid1.View.Focus();
            }

            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private string GetSqlSelect()
        {
            return "SELECT a.* FROM storehouse_racks AS a";
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // Edit works on the focused row; with no focused row the key is null and the user is
            // told to select one.
            string key = GetRowKey(dataGrid1.View.FocusedRowHandle);

            if (key == null)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT);
                return;
            }

            StorehouseRacksSaveWindow subWindow = new StorehouseRacksSaveWindow(SaveMode.EDIT);
            subWindow.Owner = this.Owner;
            subWindow.RackNo = key;
            // The dialog is told which grid column was current so it can start with focus on the
            // matching field.
            subWindow.FirstFocusFieldName = dataGrid1.CurrentColumn.FieldName;

            bool? result = subWindow.ShowDialog();
            // A cancelled or closed dialog leaves the grid untouched; only a true result re-reads
            // the rack.
            if (result == null || result == false) return;

            RefreshSheetRow(key, SaveMode.EDIT);
        }

        private void RefreshSheetRow(string _rackNo, SaveMode _savemode)
        {
            // Re-reads the rack with the same SELECT as the main query so the returned row has the
            // grid's columns.
            string ssql = string.Format("{0} WHERE a.rack_no = {1}", GetSqlSelect(), _rackNo);
            DataRow dr = GVar.Db.GetDataRow(ssql);
            // If the rack can no longer be read, the grid is left as it is.
            if (dr == null) return;

            switch (_savemode)
            {
                case SaveMode.ADDNEW:
                    // ImportRow appends the new row at the end, so index Rows.Count - 1 selects
                    // the just-added rack.
                    m_dtTable.ImportRow(dr);
                    dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);
                    ++m_countAll;
                    RefreshDataCount();
                    break;
                case SaveMode.EDIT:
                    // An edited rack is written over the matching row already in the loaded table
                    // instead of being appended.
                    GVar.Db.DataRowOverwrite(dr, m_dtTable);
                    break;
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            StorehouseRacksSaveWindow subWindow = new StorehouseRacksSaveWindow(SaveMode.ADDNEW);
            subWindow.Owner = this.Owner;
            // The new rack is created under the storehouse currently chosen in the combo.
            subWindow.StoreHouseCode = (int)cmbStoreHouses.SelectedValue;

            subWindow.IsShowContinue = true;
            // The dialog's return value is not checked here; each save is reported through
            // SaveWindowHandler, which updates the grid.
            subWindow.CallerHandler = new SaveWindowDelegate(SaveWindowHandler);

            subWindow.ShowDialog();
        }

        private void SaveWindowHandler(string _rackNo, SaveMode _saveMode)
        {
            RefreshSheetRow(_rackNo, _saveMode);
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Wait;
            DataDelete(dataGrid1.View.FocusedRowHandle);
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <param name="_rowHandle">데이터 Row Index</param>
        private bool DataDelete(int _rowHandle)
        {
            // Only administrators may delete; others get a warning and nothing is removed.
            if (!GVar.LoginUser.IsAdmin)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str04132);
                return false;
            }

            string key = GetRowKey(_rowHandle);

            if (key == null)
            {
                System.Windows.MessageBox.Show(Properties.Resources.MSG_DEL_SELECT);
                return false;
            }

            // Answering No to the confirmation stops the delete before the database is touched.
            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str01311) == MessageBoxResult.No) return false;

            // The database row is deleted first; if that fails, the loaded table and counts stay
            // unchanged.
            if (!m_dbObject.DeleteRow(key)) return false;

            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);

            // After a successful delete the row is removed from the loaded table and the total is
            // decremented, so both counts drop by one.
            GVar.Db.DataRowDelete(m_dtTable, key);
            dataGrid1.View.Focus();

            --m_countAll;
            RefreshDataCount();

            return true;
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // 출력 권한 체크
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent mjContext = new MjDataGridPrintContent();
            mjContext.Header.Title = this.Title;
            mjContext.Header.LeftText = GVar.LoginUser.OfficeName;
            // The grid is printed landscape with the screen title as heading and the office name
            // at the left.
            mjContext.IsLandscape = true;

            dataGrid1.PrintDialog(mjContext, false, null, true);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup);
        }

        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first selection has no removed items, so filling the combo does not start an
            // extra query; only later user changes re-query.
            if (e.RemovedItems.Count == 0) return;
            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbStoreHouses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private string GetRowKey(int _rowHandle)
        {
            if (_rowHandle < 0) return null;
            // A negative handle returns null; otherwise the key is read from the row's key column
            // as a string.
            return (dataGrid1.GetRow(_rowHandle) as System.Data.DataRowView).Row[m_dbObject.KeyField].ToString();
        }

        private void RefreshDataCount()
        {
            // Formats with thousands separators, for example 12345 becomes "12,345"; the first
            // figure is the table total, the second the rows currently loaded.
            this.txtDataCntAll.Text = m_countAll.ToString("#,##0");
            this.txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");
        }

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left) return;
            ControlsUtil.PerformClick(btnEdit);
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                ControlsUtil.PerformClick(btnEdit);
            }
        }
    }
}
