/*
 * Lists customers with their begin and current point values, filtered by office, hidden state and
 * a configurable text search, and opens add or edit windows for one or several selected rows.
 * Window_Loaded fills the office combo, the search field setup and the per-office option.
 * Window_ContentRendered checks authority, counts all table rows and fires the query button.
 * btnQuery_Click builds SQL from GetSqlSelect plus a WHERE clause and replaces m_dtTable, which
 * the grid shows. After a save, RefreshSheetRow or RefreshSheetMutilRow re-read rows with the same
 * select and overwrite them in m_dtTable, so refreshed rows follow whatever combo and checkbox
 * state is current at that moment.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// CustomersBeginPointManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class CustomersBeginPointManageUC : J3Main.MdiChildCommon
    {
        /// <summary>
        /// Used only for its TableName when counting every row of the table.
        /// </summary>
        J3Main.DbObject.PointEditTable m_dbObject = null;
        /// <summary>
        /// Grid data source, replaced and disposed on each query and overwritten row by row after
        /// saves.
        /// </summary>
        DataTable m_dtTable = null;
        private MjLib.IConfigManager m_cfgForm = null;
        private MjLib.IConfigManager m_cfgGrid = null;
        MjWpfForms.FindSetupWindow m_FindSetupWindow;
        /// <summary>
        /// Unfiltered row count shown beside the filtered count; stays -1 until
        /// Window_ContentRendered reads it.
        /// </summary>
        int m_countAll = -1;

        public CustomersBeginPointManageUC()
        {
            InitializeComponent();

            m_dbObject = new J3Main.DbObject.PointEditTable(GVar.Db);
            // The grid and search setup configs build their keys from this config's ID, so it must
            // be created first.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
            m_FindSetupWindow = new MjWpfForms.FindSetupWindow(GVar.Db.DataBaseKind, GMod.GetUserConfig(m_cfgForm.GetID() + "_FindSetup", 1));
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the window closes before any control is set up.
            if (LoadedCommon(m_cfgForm) == false)
            {
                Close();

                return;
            }

            // 사업장 선택 옵션 에드온 처리
            if (GVar.ConfigDB.AddonOfficesDirector == true)
                J3Main.Modules.FillComboBoxUtil.Fill(cmbOfficeCategory, J3Main.DbObject.OfficesTable.GetFillComboBoxData(false, 1, ""), J3Main.Modules.FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            else
            {
                // Both branches put an ALL item on top and preselect the login user's office; they
                // differ only in the second argument to GetFillComboBoxData, which is 1 with the
                // office-director addon and 0 without it.
                J3Main.Modules.FillComboBoxUtil.Fill(cmbOfficeCategory, J3Main.DbObject.OfficesTable.GetFillComboBoxData(false, 0, ""), J3Main.Modules.FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }

            // Only admins get the combo enabled here; for other users it keeps the state it
            // already has.
            if (GVar.LoginUser.IsAdmin == true)
                cmbOfficeCategory.IsEnabled = true;

            searchLimitBox.Setting(m_cfgForm);

            InitSpread();
            // Code columns match exactly and text columns use LIKE; the trailing flag is true only
            // for the first four fields.
            m_FindSetupWindow.AddA("a.code1", J3Main.Properties.Resources.Str00270, MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.code2", J3Main.Properties.Resources.Str00085, MjWpfForms.FindSetupWindow.OperatorType.EQUAL, true);
            m_FindSetupWindow.AddA("a.comp_name", J3Main.Properties.Resources.Str03200, MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.comp_alias", J3Main.Properties.Resources.Str01636, MjWpfForms.FindSetupWindow.OperatorType.LIKE, true);
            m_FindSetupWindow.AddA("a.ceo_name", J3Main.Properties.Resources.Str01156, MjWpfForms.FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.telno", J3Main.Properties.Resources.Str00185, MjWpfForms.FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.hpno", J3Main.Properties.Resources.Str00294, MjWpfForms.FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.comp_sn", J3Main.Properties.Resources.Str00295, MjWpfForms.FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.addr_m", J3Main.Properties.Resources.Str00770, MjWpfForms.FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.addr_d", J3Main.Properties.Resources.Str00762, MjWpfForms.FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.remarks", J3Main.Properties.Resources.Str00126, MjWpfForms.FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.AddA("a.memo", J3Main.Properties.Resources.Str00034, MjWpfForms.FindSetupWindow.OperatorType.LIKE, false);
            m_FindSetupWindow.LoadRecentSetting();

            m_FindSetupWindow.Owner = this.Owner;

            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage == true)
            {
                dpOfficeCustomerBalanceShow.Visibility = Visibility.Visible;
                // Restores the option from the form config, defaulting to "False";
                // chkOfficeCustomerBalanceShow_Click writes the value back through
                // IsChecked.ToString(), which gives "True" or "False" for bool.Parse.
                chkOfficeCustomerBalanceShow.IsChecked = bool.Parse(m_cfgForm.GetValue("기초_포인트_사업장별_거래처_잔액_보기", false.ToString()));
            }
        }

        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL, MjWpfControls.MjDataGrid.CustomSummaryType.None);
            // Both point columns are read-only numbers using the configured quantity decimal
            // count.
            dataGrid1.SetColumnTypeNumber("begin_pt", GVar.ConfigDB.OptQtyDecNum, readOnly: true);
            dataGrid1.SetColumnTypeNumber("cur_pt", GVar.ConfigDB.OptQtyDecNum, readOnly: true);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // On failed authority the window closes before the count and the first query run.
            if (GVar.Auth.CheckAuth(this.GetType().Name, J3Main.DbObject.AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                Close();

                return;
            }

            // Counts the whole table, ignoring every filter, once per window.
            m_countAll = GVar.Db.GetRowCount(m_dbObject.TableName);

            // The first query runs through the same handler as the query button.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // The search setup window is separate from this view, so it is closed here before
            // settings and grid layout are saved.
            m_FindSetupWindow.Close();

            ClosingCommon(m_cfgForm);

            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Each function key acts only with no modifier held; with a modifier the case
                // breaks and the key is left unhandled.
                case Key.F2: if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break; J3Main.Modules.ControlsUtil.PerformClick(btnAdd); e.Handled = true; break;
                case Key.F3: if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break; J3Main.Modules.ControlsUtil.PerformClick(btnEdit); e.Handled = true; break;
                case Key.F5: if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break; J3Main.Modules.ControlsUtil.PerformClick(btnQuery); e.Handled = true; break;
                case Key.F7: if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break; J3Main.Modules.ControlsUtil.PerformClick(btnPrint); e.Handled = true; break;
                case Key.F8: if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break; J3Main.Modules.ControlsUtil.PerformClick(btnExcel); e.Handled = true; break;
                case Key.Escape: if (e.KeyboardDevice.Modifiers != ModifierKeys.None) break; J3Main.Modules.ControlsUtil.PerformClick(btnClose); e.Handled = true; break;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Without print permission the user gets an information message and nothing is
            // printed.
            if (GVar.Auth.GetValue("(GV)PrintYn", J3Main.DbObject.AuthorityType.VIEW_OR_USE) == false)
            {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068, "");

                return;
            }

            MjWpfControls.MjDataGridPrintContent content = new MjWpfControls.MjDataGridPrintContent();
            content.Header.Title = Title;
            content.Header.LeftText = GVar.LoginUser.OfficeName;
            content.IsLandscape = true;

            dataGrid1.PrintDialog(content, false, null, true);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false, "", false, false);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #region [기능: 조회]

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            string strSql = GetSqlSelect();
            string strWhere = string.Empty;

            // 사업장 선택 옵션 에드온 처리
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage == true &&
                chkOfficeCustomerBalanceShow.IsChecked == true)
            {
                // With the per-office option on, the office filter targets b.ocode, the per-office
                // balance table that GetSqlSelect joins; otherwise it targets the customer's
                // a.ocode. A value of 0 or less adds no office filter, and the value must parse as
                // an integer.
                if (int.Parse(cmbOfficeCategory.SelectedValue.ToString()) > 0)
                    strWhere += $" AND b.ocode = {cmbOfficeCategory.SelectedValue}";
            }
            else if (int.Parse(cmbOfficeCategory.SelectedValue.ToString()) > 0)
                strWhere += $" AND a.ocode = {cmbOfficeCategory.SelectedValue}";

            // Index 0 adds no filter; index 1 gives a.hidden = 0 and index 2 gives a.hidden = 1.
            if (cmbHideData.SelectedIndex > 0)
                strWhere += $" AND a.hidden = {cmbHideData.SelectedIndex - 1}";

            // The text search applies only when text is entered and at least one search field is
            // selected.
            if (txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
                strWhere += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, false, false) + ")";

            // This clause is always added, so strWhere is never empty. Every part starts with "
            // AND", and Substring(4) removes the first one: " AND a.biztype <> 0" becomes "
            // a.biztype <> 0" after " WHERE".
            strWhere += " AND a.biztype <> 0";

            if (strWhere != string.Empty)
                strSql += " WHERE" + strWhere.Substring(4);

            strSql += " ORDER BY a.code1";

            // The row limit is applied by the database helper, which rewrites the SQL for the
            // database kind in use.
            if (searchLimitBox.IsChecked == true)
                strSql = GVar.Db.MakeSqlLimit(strSql, searchLimitBox.GetIntValue());

            if (m_dtTable != null)
                m_dtTable.Dispose();

            m_dtTable = GVar.Db.GetDataTable(strSql, true);
            // Keys the table on code, the same column both refresh methods select by.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, "code");
            dataGrid1.ItemsSource = m_dtTable;
            RefreshDataCount();

            // The zero-rows message appears only for a text search, not for an empty filtered
            // list.
            if (m_dtTable.Rows.Count == 0 && txtFind.Text != string.Empty)
                MjWpfForms.FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
        }

        /// <summary>
        /// The per-office select needs all three conditions: the addon, a specific office (index
        /// &gt; 0, not ALL) and the checkbox. It takes begin_pt from that office's begin balance
        /// and cur_pt from the office's current balance. Otherwise it uses the customer-level begin
        /// balance and a.cur_pt. Both branches use only yyyymm = 0 begin rows through inner joins,
        /// so a customer without such a row is not listed. The column list is the same in both
        /// branches, so the grid columns match either way.
        /// </summary>
        private string GetSqlSelect()
        {
            string strSql = string.Empty;

            // 사업장 선택 옵션 에드온 처리
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage == true &&
                cmbOfficeCategory.SelectedIndex > 0 &&
                chkOfficeCustomerBalanceShow.IsChecked == true)
            {
                // 거래처별 기초잔액 , 거래처별 현재잔액(최근) 
                strSql = " select a.code, a.code1, a.comp_name, a.comp_alias, a.telno, b.begin_pt, oc.cur_pt, a.hidden from customers as a ";
                strSql += $" INNER JOIN office_x_customer_begin_balance as b on (a.code = b.ccode AND b.yyyymm = 0 AND b.ocode = {cmbOfficeCategory.SelectedValue})";
                strSql += " INNER JOIN office_x_customer_current_balance as oc on (b.ccode = oc.ccode AND b.ocode = oc.ocode)";
            }
            else
            {
                strSql = " select a.code, a.code1, a.comp_name, a.comp_alias, a.telno, b.begin_pt, a.cur_pt, a.hidden from customers as a ";
                strSql += " inner join customer_begin_balance as b on (a.code = b.ccode and b.yyyymm = 0)";
            }

            // With the office-director addon, customers are limited to offices listed as
            // sub-offices of the login user's office.
            if (GVar.ConfigDB.AddonOfficesDirector == true)
                strSql += " INNER JOIN office_x_office ox ON (a.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";

            return strSql;
        }

        #endregion

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // With several rows the add window gets the grid itself; with one or none it gets a
            // single code.
            int iSelectedItemCnt = dataGrid1.SelectedItems.Count;

            if (iSelectedItemCnt > 1)
            {
                CustomersBeginPointSaveWindow editForm = null;

                // Codes are collected before the dialog opens and become the comma list that
                // RefreshSheetMutilRow splits after a save.
                string strCode = string.Join(",", from DataRowView item in dataGrid1.SelectedItems select item["code"].ToString());

                editForm = new CustomersBeginPointSaveWindow(SaveMode.ADDNEW);
                editForm.Owner = this.Owner;
                editForm.m_Grid = dataGrid1;

                bool? bResulte = editForm.ShowDialog();

                if (bResulte == null || bResulte == false)
                    return;

                RefreshSheetMutilRow(strCode);
            }
            else
            {
                string strCode;

                // With no selection, the focused row is used; a null code means there is no row to
                // act on.
                if (iSelectedItemCnt == 0)
                    strCode = dataGrid1.GetCellValue(dataview.FocusedRowHandle, "code")?.ToString();
                else
                    strCode = (dataGrid1.SelectedItems[0] as DataRowView)["code"].ToString();

                if (strCode == null)
                {
                    MessageBox.Show(J3Main.Properties.Resources.MSG_EDIT_SELECT);

                    return;
                }

                CustomersBeginPointSaveWindow editForm = new CustomersBeginPointSaveWindow(SaveMode.ADDNEW);
                editForm.Owner = this.Owner;
                editForm.Code = strCode;

                bool? bResulte = editForm.ShowDialog();

                if (bResulte == null || bResulte == false)
                    return;

                RefreshSheetRow(strCode);
            }

            // Selection is cleared only after a confirmed save, because cancelling returns
            // earlier.
            dataGrid1.UnselectAll();
        }

        /// <summary>
        /// Both paths open the multi save window. Grid updates come through CallerHandler while the
        /// window is open, so the dialog result check here changes nothing else.
        /// </summary>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            int iSelectedItemCnt = dataGrid1.SelectedItems.Count;

            if (iSelectedItemCnt > 1)
            {
                CustomersBeginPointMutilSaveWindow editForm = new CustomersBeginPointMutilSaveWindow();

                editForm.Owner = this.Owner;
                editForm.m_Grid = dataGrid1;
                // MultiSaveWindowHandler passes the code it receives to RefreshSheetMutilRow,
                // which treats it as a comma-separated list.
                editForm.CallerHandler = new SaveWindowDelegate(MultiSaveWindowHandler);

                bool? bResulte = editForm.ShowDialog();

                if (bResulte == null || bResulte == false)
                    return;
            }
            else
            {
                string strCode;

                if (iSelectedItemCnt == 0)
                    strCode = dataGrid1.GetCellValue(dataview.FocusedRowHandle, "code")?.ToString();
                else
                    strCode = (dataGrid1.SelectedItems[0] as DataRowView)["code"].ToString();

                if (strCode == null)
                {
                    MessageBox.Show(J3Main.Properties.Resources.MSG_EDIT_SELECT);

                    return;
                }

                CustomersBeginPointMutilSaveWindow editForm = new CustomersBeginPointMutilSaveWindow();

                editForm.Owner = this.Owner;
                editForm.Code = strCode;
                editForm.CallerHandler = new SaveWindowDelegate(SaveWindowHandler);

                bool? bResulte = editForm.ShowDialog();

                if (bResulte == null || bResulte == false)
                    return;
            }
        }

        private void SaveWindowHandler(string _code, SaveMode _saveMode)
        {
            RefreshSheetRow(_code);
        }

        private void MultiSaveWindowHandler(string _code, SaveMode _saveMode)
        {
            RefreshSheetMutilRow(_code);
        }

        #region [기능: 시트 갱신]

        private void RefreshSheetRow(string _code)
        {
            // GetSqlSelect has no WHERE of its own, so appending one here gives valid SQL. If the
            // customer no longer matches the joins, no row comes back and the table is left
            // unchanged.
            string strSql = $"{GetSqlSelect()} WHERE a.code = {_code}";
            DataRow newRow = GVar.Db.GetDataRow(strSql);

            if (newRow == null)
                return;

            GVar.Db.DataRowOverwrite(newRow, m_dtTable);
        }

        private void RefreshSheetMutilRow(string _code)
        {
            // For example "12,15,20" gives three codes and a progress maximum of 3; empty pieces
            // from stray commas are dropped.
            string[] sepStr = _code.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            double dMaxCount = sepStr.Length;
            MjWpfForms.ProgressDialog progress = new MjWpfForms.ProgressDialog();

            progress.Show(Owner, J3Main.Properties.Resources.Str05155, dMaxCount);

            foreach (string item in sepStr)
            {
                string strSql = $"{GetSqlSelect()} WHERE a.code = {item}";
                DataRow newRow = GVar.Db.GetDataRow(strSql);

                // The first code with no row ends the loop, closing the progress dialog and
                // leaving the remaining codes unrefreshed.
                if (newRow == null)
                {
                    progress.Close();

                    return;
                }

                GVar.Db.DataRowOverwrite(newRow, m_dtTable);

                progress.Increase();
            }

            progress.Close();
        }

        #endregion

        #region [기타 이벤트]

        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty when the first value is set, so only a real change re-queries.
            if (e.RemovedItems.Count == 0)
                return;

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private string GetRowKey(int _rowHandle)
        {
            // A negative row handle returns null instead of reading a row.
            if (_rowHandle < 0)
                return null;

            return (dataGrid1.GetRow(_rowHandle) as DataRowView).Row["code"].ToString();
        }

        private void RefreshDataCount()
        {
            // Thousands separators are used, so 12345 shows as "12,345".
            txtDataCntAll.Text = m_countAll.ToString("#,##0");
            txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");
        }

        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only a left-button double click opens the edit window.
            if (e.ChangedButton != MouseButton.Left)
                return;

            J3Main.Modules.ControlsUtil.PerformClick(btnEdit);
        }

        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter is marked handled first, so the grid does not also process it, then the edit
            // window opens.
            if (e.Key == Key.Return)
            {
                e.Handled = true;

                J3Main.Modules.ControlsUtil.PerformClick(btnEdit);
            }
        }

        private void txtFind_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                J3Main.Modules.ControlsUtil.PerformClick(btnQuery);

                e.Handled = true;
            }
        }

        private void btnFindSetup_Click(object sender, RoutedEventArgs e)
        {
            m_FindSetupWindow.ShowDialog(btnFindSetup);
        }

        #endregion

        private void chkOfficeCustomerBalanceShow_Click(object sender, RoutedEventArgs e)
        {
            // Both the select and the office filter depend on this checkbox, so the state is saved
            // and the query is run again.
            m_cfgForm.SetValue("기초_포인트_사업장별_거래처_잔액_보기", chkOfficeCustomerBalanceShow.IsChecked.ToString());

            J3Main.Modules.ControlsUtil.PerformClick(btnQuery);
        }
    }
}
