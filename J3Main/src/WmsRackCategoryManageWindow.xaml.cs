/*
 * Lists the rows of one of three rack-group tables (wms_rack_category1 to 3) in a grid and lets
 * the user add, edit, delete, search, print and export them. The group combo box sets
 * m_dbObject.TableName, and every count, query, save window and delete then works on that table.
 * Saves are merged into the cached m_dtTable one row at a time through RefreshSheetRow instead of
 * re-querying. m_countAll and m_isModified are kept in step with each change, and on closing
 * m_isModified sets DialogResult to true.
 */
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using MjWpfForms.ZipCode;
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace J3Main
{
    /// <summary>
    /// WmsRackCategoryManageWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class WmsRackCategoryManageWindow : Window
    {
        /// <summary>
        /// Its TableName picks which of the three group tables every other method works on.
        /// </summary>
        WmsRackCategoryTable m_dbObject;
        /// <summary>
        /// Holds the last query result bound to the grid; each query disposes and replaces it, and
        /// single-row refreshes and deletes edit it in place.
        /// </summary>
        DataTable m_dtTable = null;
        /// <summary>
        /// Holds the unfiltered row count of the whole table, shown beside the filtered count; it
        /// stays -1 until the first count after rendering.
        /// </summary>
        int m_countAll = -1;
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        /// <summary>
        /// Holds the search-field setup, filled in InitControls, whose selected fields and
        /// operators turn the search text into a WHERE fragment.
        /// </summary>
        FindSetupWindow m_FindSetupWindow;
        /// <summary>
        /// Set after any add, edit or delete, so closing reports a change through DialogResult.
        /// </summary>
        bool m_isModified;

        /// <summary>
        /// _cateIndex is zero-based, and the table suffix is one more: index 1 gives
        /// wms_rack_category2.
        /// </summary>
        public WmsRackCategoryManageWindow(int _cateIndex = 0)
        {
            this.InitializeComponent();
            m_dbObject = new WmsRackCategoryTable(GVar.Db);

            m_cfgForm = GMod.GetUserConfig(GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            // Search settings are stored under the form's config ID with "_FindSetup" appended, so
            // they are kept apart from the form and grid layout.
            m_FindSetupWindow = new FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));

            // This selection goes through cmbCate_SelectionChanged with no removed items, so it
            // does not set TableName or run a query; TableName is set for the group here.
            cmbCate.SelectedIndex = _cateIndex;
            m_dbObject.TableName = "wms_rack_category" + (_cateIndex + 1).ToString();
        }


        /// <summary>
        /// Closes the window if the common load step or control setup fails.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (InitControls() == false)
            {
                Close();
                return;
            }
        }

        /// <summary>
        /// Checks view authority only once the content has rendered, then counts the table and runs
        /// the first query through the Query button.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE) == false)
            {
                Close();
                return;
            }

            m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName);

            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Saves the window and grid layout, closes the search setup window, and returns true when
        /// data changed.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);

            dataGrid1.MjSaveLayout();

            m_FindSetupWindow.Close();

            if (m_isModified)
            {
                DialogResult = true;
            }
        }

        /// <summary>
        /// Each function key only acts with no modifier held and is marked handled, so it is not
        /// processed again further down.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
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
                    {
                        if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        {
                            ControlsUtil.PerformClick(btnClose);
                            e.Handled = true;
                        }
                    }
                    break;
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            DataQuery();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            DataAdd();
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            DataEdit();
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.Auth.CheckAuth(GetType().Name, AuthorityType.DEL) == false)
            {
                return;
            }
            DataDelete();
        }

        /// <summary>
        /// Printing needs the print permission; the title ends with the one-based group number,
        /// e.g. group index 2 prints as Title + "3".
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.Auth.GetValue("(GV)PrintYn") == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent headerContent = new MjDataGridPrintContent();
            headerContent.Header.Title = Title + (cmbCate.SelectedIndex + 1).ToString();
            headerContent.Header.LeftText = Properties.Resources.Str00404 + " " + GVar.LoginUser.OfficeName;
            headerContent.IsLandscape = true;
            dataGrid1.PrintDialog(headerContent, false, null, true);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        /// <summary>
        /// Switching group changes the target table, so the total count is read again and the grid
        /// re-queried.
        /// </summary>
        private void cmbCate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first selection, including the one set in the constructor, has no removed items
            // and is skipped here; the constructor sets TableName for its group. Here TableName is
            // switched when the user moves from one group to another.
            if (e.RemovedItems.Count == 0)
            {
                return;
            }

            // Only indices 0 to 2 change the table; any other index leaves TableName as it was.
            switch (cmbCate.SelectedIndex)
            {
                case 0:
                    m_dbObject.TableName = "wms_rack_category1";
                    break;
                case 1:
                    m_dbObject.TableName = "wms_rack_category2";
                    break;
                case 2:
                    m_dbObject.TableName = "wms_rack_category3";
                    break;
            }

            m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName);
            ControlsUtil.PerformClick(btnQuery);
        }

        private void btnCate_Click(object sender, RoutedEventArgs e)
        {
            MsgBox.ShowInformation("랙 그룹은 총 3가지가 있으며\n\n각 그룹별로 항목을 정리할 수 있습니다.", "확인");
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

        /// <summary>
        /// Formats both counts with thousands separators, e.g. 12345 shows as "12,345"; m_dtTable
        /// must already be loaded.
        /// </summary>
        private void RefreshDataCount()
        {
            txtDataCntAll.Text = m_countAll.ToString("#,##0");
            txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");
        }

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            ControlsUtil.PerformClick(btnEdit);
        }

        /// <summary>
        /// Enter in the grid opens the focused row for editing instead of moving between rows.
        /// </summary>
        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                ControlsUtil.PerformClick(btnEdit);
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Returns false only when the common window load step fails, and the caller then closes
        /// the window.
        /// </summary>
        bool InitControls()
        {
            if (GMod.WindowLoadedCommon(this, m_cfgForm) == false)
            {
                return false;
            }

            #region m_FindSetupWindow AddRow

            // code is matched by equality, the other columns by LIKE; the final argument is true
            // only for code and name.
            m_FindSetupWindow.AddN("a.code", J3Main.Properties.Resources.Str00270, FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.name", J3Main.Properties.Resources.Str02889, FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.rc_bcode1", J3Main.Properties.Resources.Str08448, FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.rc_bcode2", J3Main.Properties.Resources.Str08449, FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.rc_bcode3", J3Main.Properties.Resources.Str08450, FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.remarks", J3Main.Properties.Resources.Str00126, FindSetupWindow.OperatorType.LIKE, false);

            #endregion

            m_FindSetupWindow.LoadRecentSetting();
            // Uses this window's own owner, so the search setup window is not tied to this window.
            m_FindSetupWindow.Owner = Owner;

            InitSpread();
            return true;
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None);
            // Both audit columns show employee names from the same employee list.
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
        }

        /// <summary>
        /// Builds the SELECT for the current table, adds the search filter, reloads the cached
        /// table and refreshes the grid and counts.
        /// </summary>
        void DataQuery()
        {
            string sSql = GetSelectSql();
            string sWhere = string.Empty;

            // A filter is added only when there is search text and at least one search field is
            // selected.
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                sWhere += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text) + ")";
            }

            if (sWhere != string.Empty)
            {
                // Substring(4) drops the leading " AND": " AND (x)" becomes " (x)", giving " WHERE
                // (x)".
                sSql += " WHERE" + sWhere.Substring(4);
            }

            sSql += " ORDER BY a.code ";

            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
            }
            m_dtTable = GVar.Db.GetDataTable(sSql);
            // Keys the table by code, the same column the grid row keys are read from.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");

            dataGrid1.ItemsSource = m_dtTable;
            RefreshDataCount();

            // 필터 검색시 결과가 0일 경우 알림창.
            if (m_dtTable.Rows.Count == 0 && txtFind.Text != string.Empty)
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, this);
            }
            // Focuses the grid only when there are rows to move through.
            if (m_dtTable.Rows.Count > 0)
            {
                dataGrid1.View.Focus();
            }
        }

        /// <summary>
        /// The alias a matches the "a." column names registered in the search setup.
        /// </summary>
        string GetSelectSql()
        {
            string sSql = string.Empty;
            sSql += " SELECT a.* ";

            sSql += string.Format(" FROM {0} a ", m_dbObject.TableName);

            return sSql;
        }

        /// <summary>
        /// Reloads one saved row by code and merges it into m_dtTable, so the grid updates without
        /// a full query.
        /// </summary>
        void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            long codeValue;
            // A code that does not parse as a long leaves the grid unchanged, since the code goes
            // straight into the WHERE clause.
            if (!long.TryParse(_code, out codeValue))
            {
                return;
            }

            string sSql = string.Format("{0} WHERE a.code = {1}", GetSelectSql(), _code);
            DataRow dr = GVar.Db.GetDataRow(sSql); // 행 하나 읽는다.

            // A row that cannot be found, for example one removed meanwhile, leaves the grid as it
            // is.
            if (dr == null)
            {
                return;
            }

            switch (_savemode)
            {
                // The new row is appended last, so it is selected by the last list index, and the
                // table total grows by one.
                case SaveMode.ADDNEW:
                    m_dtTable.ImportRow(dr);
                    dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);
                    m_countAll++;
                    RefreshDataCount();
                    break;
                case SaveMode.EDIT:
                    GVar.Db.DataRowOverwrite(dr, m_dtTable);
                    break;
            }
        }

        /// <summary>
        /// A negative handle means no data row is focused, so null is returned; otherwise the key
        /// column value of that row is returned as text.
        /// </summary>
        string GetRowKey(int _rowHandle)
        {
            if (_rowHandle < 0) return null;

            return (dataGrid1.GetRow(_rowHandle) as DataRowView).Row[m_dbObject.KeyField].ToString();
        }

        /// <summary>
        /// With IsShowContinue set, several rows can be saved in one dialog session. Each save
        /// calls SaveWindowHandler, which adds the row to the grid even if the dialog itself later
        /// returns false.
        /// </summary>
        void DataAdd()
        {
            WmsRackCategorySaveWindow win = new WmsRackCategorySaveWindow(SaveMode.ADDNEW, m_dbObject.TableName);
            win.Owner = this;
            win.IsShowContinue = true;
            win.CallerHandler = SaveWindowHandler;

            bool? dialogResult = win.ShowDialog();
            if (dialogResult == null || dialogResult == false)
            {
                return;
            }
            m_isModified = true;
        }

        void SaveWindowHandler(string _code, SaveMode _saveMode)
        {
            RefreshSheetRow(_code, _saveMode);
            m_isModified = true;
        }

        /// <summary>
        /// Edits the focused row; key "0" is rejected as default data, and after a confirmed save
        /// only that row is reloaded.
        /// </summary>
        void DataEdit()
        {
            string key = GetRowKey(dataGrid1.View.FocusedRowHandle);
            if(key == null)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_EDIT_SELECT);
                return;
            }
            if (key.Equals("0")) 
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DONT_EDIT_DEF_DATA);
                return;
            }
            WmsRackCategorySaveWindow win = new WmsRackCategorySaveWindow(SaveMode.EDIT, m_dbObject.TableName);
            win.Owner = this;
            win.Code = key;

            bool? dialogResult = win.ShowDialog();
            if (dialogResult == null || dialogResult == false)
            {
                return;
            }
            RefreshSheetRow(key, SaveMode.EDIT);
            m_isModified = true;
        }

        /// <summary>
        /// Deletes the focused row after a yes/no confirmation. If DeleteRow fails, nothing else
        /// changes. On success the row is removed from the cached table and the total drops by one.
        /// </summary>
        void DataDelete()
        {
            if (GVar.Auth.CheckAuth(GetType().Name, AuthorityType.DEL) == false)
            {
                return;
            }

            string key = GetRowKey(dataGrid1.View.FocusedRowHandle);
            if (key == null)
            {
                MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_SELECT);
                return;
            }
            if (MsgBox.ShowYesNo(J3Main.Properties.Resources.MSG_DEL_YN, "그룹 삭제") == MessageBoxResult.No)
            {
                return;
            }
            if (!m_dbObject.DeleteRow(key))
            {
                return;
            }

            FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, Owner);

            GVar.Db.DataRowDelete(m_dtTable, key);
            dataGrid1.View.Focus();
            m_countAll--;
            RefreshDataCount();

            m_isModified = true;
        }
    }
}
