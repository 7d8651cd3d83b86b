/*
 * Lists the user groups from authority_user_group in a grid and lets the user add, edit, delete,
 * print and export them. ContentRendered first counts all rows and then runs the first query.
 * Every query rebuilds m_dtTable from a SELECT plus an optional search condition from the
 * find-setup window. Add and edit open AuthorityUserGroupSaveWindow; on success, RefreshSheetRow
 * re-reads only the affected row instead of re-querying, while a delete removes its row locally.
 * m_countAll and m_isModified are kept in step with these local changes, and closing saves the
 * layout settings and reports any change through DialogResult.
 */
namespace J3Main
{
    using J3Main.DbObject;
    using MjLib;
    using MjWpfControls;
    using System;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// 사용자그룹 관리 대화상자 클래스입니다.
    /// </summary>
    public partial class AuthorityUserGroupManageWindow : Window
    {
        private AuthorityUserGroupTable m_dbObject;
        /// <summary>
        /// Grid source: replaced and disposed on each query, and patched in place by add, edit and
        /// delete.
        /// </summary>
        private DataTable m_dtTable = null;
        private MjLib.IConfigManager m_cfgForm;
        private MjLib.IConfigManager m_cfgGrid;
        /// <summary>
        /// Owned by this window's owner rather than by this window, so it is closed explicitly in
        /// Window_Closing.
        /// </summary>
        private MjWpfForms.FindSetupWindow m_FindSetupWindow = null;
        /// <summary>
        /// Set by any add, edit or delete, and turned into a true DialogResult on closing.
        /// </summary>
        private bool m_isModified = false;
        /// <summary>
        /// Total rows in the table regardless of the search; it is -1 until ContentRendered counts
        /// them, and then moves by one on each add or delete.
        /// </summary>
        private int m_countAll = -1;

        /// <summary>
        /// 생성자(디폴트 생성자)입니다.
        /// </summary>
        public AuthorityUserGroupManageWindow()
        {
            InitializeComponent();
            m_dbObject = new AuthorityUserGroupTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            // The grid settings and the find-setup settings are both keyed by the form config's
            // ID, so m_cfgForm must be loaded first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID()); 
            m_FindSetupWindow = new MjWpfForms.FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup"));
        }

        #region Form 이벤트 처리 ==============================================================================

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!InitControls())
            {
                Close();
            }
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The total is counted before the first query so that RefreshDataCount shows a real
            // number rather than -1.
            m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName, "", false);
            J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
            // Stores the grid's column layout so it is restored the next time the window opens.
            dataGrid1.MjSaveLayout();
            m_FindSetupWindow.Close();
            if (m_isModified)
            {
                DialogResult = true;
            }
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each function key clicks its toolbar button only when no modifier is held; F6 is
            // caught but does nothing.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        J3Main.Modules.ControlsUtil.PerformClick(btnAdd);
                        e.Handled = true;
                    }
                    break;
                case Key.F3:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        J3Main.Modules.ControlsUtil.PerformClick(btnEdit);
                        e.Handled = true;
                    }
                    break;
                case Key.F4:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        J3Main.Modules.ControlsUtil.PerformClick(btnDel);
                        e.Handled = true;
                    }
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
                        e.Handled = true;
                    }
                    break;
                case Key.F6:
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        J3Main.Modules.ControlsUtil.PerformClick(btnPrint);
                        e.Handled = true;
                    }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                    {
                        J3Main.Modules.ControlsUtil.PerformClick(btnExcel);
                        e.Handled = true;
                    }
                    break;
            }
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
            DataDelete();
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the print permission; without it a notice is shown and nothing is
            // printed.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            MjDataGridPrintContent contentData = new MjDataGridPrintContent();
            contentData.Header.Title = Title;
            contentData.Header.LeftText = Properties.Resources.Str00404 + " " + GVar.LoginUser.OfficeName;
            contentData.IsLandscape = true;
            dataGrid1.PrintDialog(contentData);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            DataQuery();
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the search box runs the query.
            if (e.Key == Key.Return)
            {
                J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
                e.Handled = true;
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup, HorizontalAlignment.Center);
        }

        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            J3Main.Modules.ControlsUtil.PerformClick(btnEdit);
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter is marked handled before the click so the grid does not also act on it;
                // the focused row is then opened for editing.
                e.Handled = true;
                J3Main.Modules.ControlsUtil.PerformClick(btnEdit);
            }
        }

        #endregion ============================================================================== Form 이벤트 처리

        #region 컨트롤 초기화 보조 메소드 ==========================================================================

        private bool InitControls()
        {
            // Returning false here makes Window_Loaded close the window.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm)) return false;

            // Search fields: code is matched by equality, while name and remarks are matched with
            // LIKE; the last used selection is then restored.
            m_FindSetupWindow.AddN("a.code", Properties.Resources.Str00270, MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.name", Properties.Resources.Str00772, MjWpfForms.FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.remarks", Properties.Resources.Str00126, MjWpfForms.FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.LoadRecentSetting();

            m_FindSetupWindow.Owner = this.Owner;

            InitSpread();
            return true;
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
            // When AddonToolSmart is on, the creation and update timestamps are hidden from users
            // who are not admins.
            if (GVar.ConfigDB.AddonToolSmart && !GVar.LoginUser.IsAdmin)
            {
                dataGrid1.SetColumnHidden("data_created", true);
                dataGrid1.SetColumnHidden("data_updated", true);
            }
        }

        #endregion ============================================================================== 컨트롤 초기화 보조 메소드

        #region Data Query 보조 메소드 ==============================================================

        private void DataQuery()
        {
            string sql = GetSelectSql();

            string strw = string.Empty;
            // A search condition is added only when there is text and at least one search field is
            // chosen.
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                strw += string.Format(" AND ( {0} )", m_FindSetupWindow.GetSQL(txtFind.Text, false, false));
            }

            if (strw != string.Empty)
            {
                // Substring(4) drops the leading " AND", so " AND ( x )" becomes " WHERE ( x )";
                // with no search, the whole table is read.
                sql = sql + " WHERE" + strw.Substring(4);
            }
            sql += " ORDER BY a.code ";

            // The previous table is disposed before a new one replaces it as the grid source.
            if (m_dtTable != null) m_dtTable.Dispose();
            m_dtTable = GVar.Db.GetDataTable(sql, true, false);
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");
            dataGrid1.ItemsSource = m_dtTable;

            RefreshDataCount();
            // The empty-result notice appears only for a search, not for an empty table.
            if (m_dtTable.Rows.Count == 0 && txtFind.Text != string.Empty)
            {
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
            }
            if (m_dtTable.Rows.Count > 0)
            {
                dataGrid1.View.Focus();
            }
        }

        private string GetSelectSql()
        {
            string sql = string.Empty + 
                " SELECT a.* " + 
                " FROM authority_user_group a";
            return sql;
        }

        private void RefreshSheetRow(string _code, SaveMode _savemode)
        {
            // Reads the one changed row by its code with the same SELECT as the grid; for example,
            // code 7 gives "... FROM authority_user_group a WHERE a.code = 7". If the row is not
            // found, neither the grid nor m_isModified changes.
            string sql = string.Format("{0} WHERE a.code = {1}", GetSelectSql(), _code);
            DataRow rowR = GVar.Db.GetDataRow(sql);
            if (rowR == null) return;

            switch (_savemode)
            {
                case SaveMode.ADDNEW:
                    // A new row goes to the end of the table and is selected through the last list
                    // index, and the total count grows by one.
                    m_dtTable.ImportRow(rowR);
                    dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);
                    m_countAll++;
                    RefreshDataCount();
                    break;
                case SaveMode.EDIT:
                    // An edited row is overwritten in place, so the counts stay the same.
                    GVar.Db.DataRowOverwrite(rowR, m_dtTable);
                    break;
            }
            m_isModified = true;
        }

        private string GetRowKey(int _rowHandle)
        {
            // A negative handle means no data row is focused, so null is returned and the callers
            // ask the user to select a row.
            if (_rowHandle < 0) return null;
            var rowview = dataGrid1.GetRow(_rowHandle) as DataRowView;
            return rowview.Row[m_dbObject.KeyField].ToString();
        }

        private void RefreshDataCount()
        {
            // Uses thousands separators, so 12345 shows as 12,345.
            txtDataCntAll.Text = m_countAll.ToString("#,##0");
            txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");
        }
        #endregion =============================================================== Data Query 보조 메소드

        #region Data Add / Edit / Delete, Refresh 보조 메소드 ================================================

        private void DataAdd()
        {
            AuthorityUserGroupSaveWindow winDlg = new AuthorityUserGroupSaveWindow(SaveMode.ADDNEW);
            winDlg.Owner = this;
            // The dialog gets SaveWindowHandler as a callback, which imports each row it reports.
            // After a true result, the row for the returned code is imported here as well.
            winDlg.CallerHandler = SaveWindowHandler;
            var dlgResult = winDlg.ShowDialog();
            if (dlgResult == null || (bool)dlgResult == false) return;
            var code = winDlg.Code;
            RefreshSheetRow(code, SaveMode.ADDNEW);
        }

        private void DataEdit()
        {
            var key = GetRowKey(dataGrid1.View.FocusedRowHandle);
            if (key == null)
            {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.MSG_EDIT_SELECT);
                return;
            }
            // The group with code 0 cannot be edited.
            if (key.Equals("0"))
            {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.MSG_DONT_EDIT_DEF_DATA);
                return;
            }
            // No callback is set for an edit; only the final dialog result triggers the refresh.
            AuthorityUserGroupSaveWindow winDlg = new AuthorityUserGroupSaveWindow(SaveMode.EDIT);
            winDlg.Owner = this;
            winDlg.Code = key;
            var dlgResult = winDlg.ShowDialog();
            if (dlgResult == null || (bool)dlgResult == false) return;
            RefreshSheetRow(key, SaveMode.EDIT);
        }

        private void DataDelete()
        {
            var key = GetRowKey(dataGrid1.View.FocusedRowHandle);
            if (key == null)
            {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.MSG_DEL_SELECT);
                return;
            }
            if (MsgBox.ShowYesNo(J3Main.Properties.Resources.MSG_DEL_YN, J3Main.Properties.Resources.Str04993, false) == MessageBoxResult.No)
                return;
            // If the database delete fails, the grid, the counts and the modified flag stay
            // unchanged.
            if (!m_dbObject.DeleteRow(key, false)) return;
            MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_DEL_SUCC, Owner, false, 1000);

            // Removes the row locally instead of re-querying, then keeps the total count and the
            // modified flag in step with it.
            GVar.Db.DataRowDelete(m_dtTable, key);
            dataGrid1.View.Focus();
            m_countAll--;
            RefreshDataCount();
            m_isModified = true;
        }

        private void SaveWindowHandler(string _code, SaveMode _saveMode)
        {
            // Whatever mode is reported, the row is imported as a new one.
            RefreshSheetRow(_code, SaveMode.ADDNEW);
            m_isModified = true;
        }

        #endregion ============================================= Data Add / Edit / Delete, Refresh 보조 메소드
    }
}
