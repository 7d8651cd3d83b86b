/*
 * Lists receipt/payment slips of deal type 4 from the `receive` table for the logged-in user's
 * office. It restores saved form and grid settings, queries rows by date range, customer and an
 * optional employee filter into a DataTable bound to dataGrid1, and keeps a total count and a
 * shown count. Adding and editing go through RecvPaySlipSaveWindow. After a save, RefreshSheetRow
 * re-reads the one row by nidx and appends or overwrites it in the cached table instead of
 * requerying. Deleting a slip reverses customer balances, deletes the slip and its matching
 * payment row, and may adjust per-office balances, all in one transaction. Window_ContentRendered
 * runs the first query, using the filters that Window_Loaded sets up.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;

using MjLib;
using MjWpfForms;
using MjWpfControls;
using J3Main.UserControls;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{ 
    [DesignTimeVisible(false)]
    public partial class RecvPaySlipManageUC : MdiChildCommon
    {
        /// <summary>
        /// Count of all deal-type-4 rows in the table, with no office, date or customer filter. It
        /// is -1 until Window_ContentRendered reads it. After that it goes up or down by one on
        /// each add or delete instead of being counted again.
        /// </summary>
        private int m_countAll = -1;

        private string MainTable = string.Empty;

        private readonly RecvPayTable m_dbObject;
        /// <summary>
        /// Rows from the latest query, bound to dataGrid1. It is null until the first query,
        /// replaced on each query, and patched in place by RefreshSheetRow and DataDelete.
        /// </summary>
        private DataTable m_dtTable;
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;

        public RecvPaySlipManageUC()
        {
            InitializeComponent();

            m_dbObject = new RecvPayTable(GVar.Db);
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            // The grid config is looked up by the form config's ID, so it can only be fetched
            // after m_cfgForm.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            MainTable = "receive";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the common load step fails, the form closes before any control is set up.
            if (!LoadedCommon(m_cfgForm)) { Close(); return; }
            
            // ----------------------------------------------------------------------------------------------------

            CustomersFindWindow.Params pm = new CustomersFindWindow.Params("");
            // Limits the customer finder to the logged-in user's office, matching the office
            // condition that btnQuery_Click always adds.
            pm.Ocode = GVar.LoginUser.OfficeCode;
            fbCustomers.Parms = pm;

            // Moves the start date to the first of its month. For example, 17 March plus (1 - 17)
            // days gives 1 March.
            dtpDate.SelectedDate1 = dtpDate.SelectedDate1.AddDays(1 - dtpDate.SelectedDate1.Day);
            // Moves the end date to the last day of its month. From 17 March, one month ahead is
            // 17 April, and subtracting 17 days gives 31 March. From 31 January, AddMonths gives
            // 28 February, and subtracting 28 days gives 31 January.
            dtpDate.SelectedDate2 = dtpDate.SelectedDate2.AddMonths(1).AddDays(-dtpDate.SelectedDate2.AddMonths(1).Day);
            searchLimitBox.Setting(m_cfgForm);
            // Stored flag, false by default, that makes Window_ContentRendered open the add dialog
            // after the first query. bool.Parse throws if the stored text is not a boolean.
            isChecked[0] = bool.Parse(m_cfgForm.GetValue("입출금상계_입력창바로띄움", "False"));

            // The charge-code picker is made visible only for two specific database user names.
            // Otherwise it keeps the visibility set in markup.
            if (GVar.Db.DbUser == "cyridex" || GVar.Db.DbUser == "dalvalia")
            {
                dpChargeCode.Visibility = System.Windows.Visibility.Visible;
            }
            // The two entries choose which customer column the employee filter matches: index 0
            // uses charge_code and index 1 uses charge_code2 in btnQuery_Click.
            List<KeyValuePair<int, string>> list = new List<KeyValuePair<int, string>>();
            list.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str05645));
            list.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str05646));
            CmbUserType.ItemsSource = list;
            // Restores the last choice, which CmbUserType_SelectionChanged saves. int.Parse throws
            // on non-numeric stored text.
            CmbUserType.SelectedIndex = int.Parse(m_cfgForm.GetValue("CmbUserType", "0"));
            // ----------------------------------------------------------------------------------------------------
            InitSpread();
        }

        /// <summary>
        /// One-element flag array holding the stored "open add dialog on start" setting read in
        /// Window_Loaded.
        /// </summary>
        bool[] isChecked = new bool[] { false };
        private void InitSpread()
        {
            // Applies the saved grid layout in view mode. Window_Closing saves it back with
            // MjSaveLayout.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None);

            // 컬럼 콤보박스 아이템 설정
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            // Both audit columns map employee codes to display items from the same lookup.
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            // 초기 숫자컬럼 포맷 설정
            dataGrid1.SetColumnTypeNumber("amount", GVar.ConfigDB.OptPriceDecNum);
            // Money columns use the configured price decimal places.
            dataGrid1.SetColumnTypeNumber("dc", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("total", GVar.ConfigDB.OptPriceDecNum);
            // The footer total of the total column is a custom summary formatted with the quantity
            // decimal places setting.
            dataGrid1.AddTotalSummary("total", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Custom);
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Without view permission the form closes before any row is counted or queried.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE)) { Close(); return; }
            // ----------------------------------------------------------------------------------------------------

            dtpDate.Focus();

            // This count is the "all" figure shown by RefreshDataCount. It is read once here and
            // afterwards only adjusted.
            m_countAll = GVar.Db.GetRowCount(MainTable, " dealtype = 4");
            // The first query runs through the query button's click handler, so it follows the
            // same path as a manual query.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

            if (isChecked[0])
            {
                // The add dialog opens only after the query, so m_dtTable already exists when
                // saved rows are appended to it.
                btnAdd.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves form settings first, then the grid layout.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F2, F3, F4, F5, F7, F8 and Escape trigger add, edit, delete, query, print, Excel
            // export and close. Any held modifier returns early and leaves the key unhandled.
            switch (e.Key)
            {
                case Key.F2:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnAdd);
                    e.Handled = true;
                    break;

                case Key.F3:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnEdit);
                    e.Handled = true;
                    break;

                case Key.F4:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnDel);
                    e.Handled = true;
                    break;

                case Key.F5:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                    break;

                case Key.F7:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnPrint);
                    e.Handled = true;
                    break;

                case Key.F8:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnExcel);
                    e.Handled = true;
                    break;

                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None) return;
                    ControlsUtil.PerformClick(btnClose);
                    e.Handled = true;
                    break;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs a separate print permission. Without it an information message is
            // shown and nothing prints.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent printContent = new MjDataGridPrintContent();
            printContent.Header.Title = this.Title;
            printContent.Header.LeftText = GVar.LoginUser.OfficeName;
            // Prints the grid in landscape with the form title and the office name in the header.
            printContent.IsLandscape = true;
            dataGrid1.PrintDialog(printContent);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            string strSql = GetSqlSelect();
            string strWhere = string.Empty;
            // The office condition is always added, so strWhere is never empty and the WHERE
            // branch below always runs.
            strWhere += string.Format(" AND m.ocode = {0}", GVar.LoginUser.OfficeCode);
            // The dates come from the picker's text values. BETWEEN includes both ends.
            strWhere += string.Format(" and m.dealdate between '{0}' and '{1}'", dtpDate.Text1, dtpDate.Text2);
            // An empty customer code means no customer condition.
            if (fbCustomers.Code != "")
            {
                strWhere += string.Format(" and m.ccode = {0}", GMod.ConvertToInt(fbCustomers.Code));
            }
         
            // Only deal type 4 is listed. The same type is used by the all-row count and by
            // SearchKey.
            strWhere += string.Format(" AND m.dealtype = {0}", 4);

            // With no employee code, or with any other selection, no employee condition is added.
            if (CmbUserType.SelectedIndex == 0)
            {
                if (fbEmployees.Code != "" && fbEmployees.Code != null)
                {
                    strWhere += string.Format(" AND c.charge_code = {0}", GMod.ConvertToInt(fbEmployees.Code));
                }
            }
            else if (CmbUserType.SelectedIndex == 1)
            {
                if (fbEmployees.Code != "" && fbEmployees.Code != null)
                {
                    strWhere += string.Format(" AND c.charge_code2 = {0}", GMod.ConvertToInt(fbEmployees.Code));
                }
            }

            // Every condition starts with a four-character connector such as " AND" or " and", so
            // Substring(4) drops only the first one. For example, " AND m.ocode = 5 and ..."
            // becomes " WHERE m.ocode = 5 and ...".
            if (strWhere != string.Empty) { strSql += " WHERE" + strWhere.Substring(4); }

            strSql += " ORDER BY m.nidx";

            // When the limit box is checked, the database helper wraps the finished statement,
            // including ORDER BY, in its row-limit syntax.
            if (searchLimitBox.IsChecked) { strSql = GVar.Db.MakeSqlLimit(strSql, searchLimitBox.GetIntValue()); }

            // The previous result is disposed before it is replaced.
            if (m_dtTable != null) { m_dtTable.Dispose(); }
            m_dtTable = GVar.Db.GetDataTable(strSql, true);
            // Sets nidx as the cached table's primary key. RefreshSheetRow and DataDelete identify
            // rows by nidx.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "nidx" });

            dataGrid1.ItemsSource = m_dtTable;
            // Refreshes both counters. A query does not re-read the all-row count.
            RefreshDataCount();

            if (m_dtTable.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);
            }
        }

        private string GetSqlSelect()
        {
            // The inner joins drop slips whose customer or deal-type dictionary entry (category 6)
            // is missing. The left joins keep slips without an employee, bill note, card or bank
            // book and leave those names null. The statement has no WHERE, so callers append their
            // own.
            string strSql = " SELECT  m.nidx, m.dealdate, m.ocode, m.ccode, c.comp_name,  c.comp_alias, m.amount, m.dc, m.dealtype, d.name as dealtypename,  m.fee, m.total, m.subcode, m.submemo, m.expiredate,  m.charge_code, e3.name AS charge_name,  m.remarks, m.dealidx, m.input_type,  m.billnote_code, bi.code as billnote_name,  m.card_code, cc.name as card_name,  m.bankbook_code, bb.name as bank_name,  m.`savepoint`,  m.usepoint,  m.data_creator,  m.data_updater,  m.data_updated, m.data_created, m.userstype "
                                + "from " + MainTable + " m "
                                + " INNER JOIN customers c ON m.ccode = c.code "
                                + " INNER JOIN " + GMod.GetTransTable("code_dictionary") + " d on (m.dealtype = d.code and d.cate_code = 6" + GMod.GetTransWhr("d") + ") "
                                + " LEFT JOIN employees e3 ON m.charge_code = e3.code "
                                + " LEFT JOIN billnote bi ON m.billnote_code = bi.code "
                                + " left join credit_card cc on m.card_code = cc.nidx "
                                + " left join bankbook bb on m.bankbook_code = bb.nidx ";

            return strSql;
        }
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // A negative handle or a row that is not a DataRowView yields null, which shows the
            // "select to edit" message.
            string keyValue = GetRowKey(dataGrid1.View.FocusedRowHandle);

            if (keyValue == null) { MessageBox.Show(Properties.Resources.MSG_EDIT_SELECT); return; }

            // A false or null dialog result means nothing was saved, so the grid is left as it is.
            bool? dlgRtn = new RecvPaySlipSaveWindow(SaveMode.EDIT) { Owner = this.Owner, Nidx = keyValue }.ShowDialog();
            if (dlgRtn == null || dlgRtn == false) { return; }

            // Only the edited row is re-read, not the whole list.
            RefreshSheetRow(keyValue, SaveMode.EDIT);
        }

        private void RefreshSheetRow(string _nidx, SaveMode _savemode)
        {
            // Reuses the list query with a single nidx condition, so the returned row has the same
            // columns as m_dtTable.
            string strSql = string.Format("{0} WHERE m.nidx = {1}", GetSqlSelect(), _nidx);
            DataRow dtRow = GVar.Db.GetDataRow(strSql);

            // When no row comes back, for example because an inner join no longer matches, the
            // cached table is left unchanged.
            if (dtRow == null) return;

            switch (_savemode)
            {
                case SaveMode.ADDNEW:
                    // The row is appended even if it falls outside the current filters. It is
                    // selected through list index Rows.Count - 1, and the all-row count goes up by
                    // one to match.
                    m_dtTable.ImportRow(dtRow);
                    dataGrid1.SelectedItem = dataGrid1.GetRowByListIndex(m_dtTable.Rows.Count - 1);
                    m_countAll++;
                    RefreshDataCount();
                    break;
                case SaveMode.EDIT:
                    // An edit overwrites the cached row and leaves both counts unchanged.
                    GVar.Db.DataRowOverwrite(dtRow, m_dtTable);
                    break;
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // SaveWindowHandler is passed as the dialog's callback, and that callback is how saved
            // slips reach the grid. The dialog's return value triggers no refresh.
            bool? dlgRtn = new RecvPaySlipSaveWindow(SaveMode.ADDNEW) { Owner = this.Owner, IsShowContinue = true, CallerHandler = SaveWindowHandler }.ShowDialog();
            if (dlgRtn == null || dlgRtn == false) { return; }
        }

        private void SaveWindowHandler(string _nidx, SaveMode _saveMode)
        {
            RefreshSheetRow(_nidx, _saveMode);
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            // Without delete permission this returns silently, before any row is examined.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.DEL)) { return; }

            DataDelete(dataGrid1.View.FocusedRowHandle);
        }

        private bool DataDelete(int _rowHandle)
        {
            string nidxKeyValue = GetRowKey(_rowHandle);

            if (nidxKeyValue == null) { MessageBox.Show(Properties.Resources.MSG_DEL_SELECT); return false; }

            // The cached DataRow is found through the grid's list index for the handle, not the
            // handle itself.
            DataRow row = m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(_rowHandle)];
            DateTime dealdate;
            int ccode;
            double total;
            // These values are parsed from their string forms. A null or malformed value throws
            // here, before any database change.
            ccode = Int32.Parse(row["ccode"].ToString());
            dealdate = DateTime.Parse(row["dealdate"].ToString());
            total = double.Parse(row["total"].ToString());

            // Slips dated on or before the last closing date are refused. With a closing date of
            // 31 March, a 31 March slip is refused and a 1 April slip continues.
            if (DateTime.Compare(dealdate, GVar.ConfigDB.LastClosingDate) <= 0)
            {
                MessageBox.Show(string.Format(Properties.Resources.Str06200 + "\n\n" + Properties.Resources.Str06203, GVar.ConfigDB.LastClosingDate), Properties.Resources.Str01055);
                return false;
            }

            if (MsgBox.ShowYesNo(Properties.Resources.MSG_DEL_YN, Properties.Resources.Str06202, false) == MessageBoxResult.No) return false;

            // Deletion runs in a fixed order: receivable adjustment, sale ledger delete, payable
            // adjustment, payment lookup and delete, then office balances. All steps run in one
            // transaction on GVar.Db, so a failure partway through rolls back the balances and rows
            // already changed.
            System.Data.Common.DbTransaction trans = GVar.Db.BeginTransaction();
            try
            {
                // Adds the slip total to the customer's cur_recvbl. If no customers row is
                // updated, everything rolls back.
                if (!Before_Customers_Update(ccode, total, BizMode.SALE))
                {
                    trans.Rollback();
                    return false;
                }
                // 매출원장 삭제 업데이트 
                if (!m_dbObject.DeleteRow_Biz(nidxKeyValue.ToString(), false, BizMode.SALE, true, 0, false))
                {
                    // Reached when the sale-mode delete of the slip's own nidx fails. The
                    // cur_recvbl increase is undone with it.
                    trans.Rollback();
                    return false;
                }

                // The payable side is adjusted before the matching payment row has been located. If
                // the lookup below fails, the increase of cur_arrear is rolled back with the rest.
                if (!Before_Customers_Update(ccode, total, BizMode.BUY))
                {
                    trans.Rollback();
                    return false;
                }


                // Looks up the payment row by customer, date formatted yyyy-MM-dd, and deal type
                // 4. SearchKey returns -1 unless exactly one row matches, so both no match and
                // several matches stop the delete with a message.
                int nRecvIdx = SearchKey(ccode, dealdate.ToString("yyyy-MM-dd"), "payment");
                if (nRecvIdx == -1)
                {
                    trans.Rollback();
                    MessageBox.Show(Properties.Resources.Str06201, Properties.Resources.Str01055);
                    return false;
                }
                //입출금 원장 삭제 업데이트 
                if (!m_dbObject.DeleteRow_Biz(nRecvIdx.ToString(), false, BizMode.BUY, false, 0, false))
                {
                    // Reached when the buy-mode delete of the matched payment row fails.
                    trans.Rollback();
                    return false;
                }

                //오피스별 키별 잔액 업데이트 처리
                if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
                {
                    // Office balances use the office code stored on the slip, not the login
                    // office. Both the arrear and recvbl balances receive the slip total.
                    int orgOcode = GMod.ConvertToInt(row["ocode"]);
                    OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, ccode, orgOcode, "arrear", total);
                    OfficeXCustomerBalanceTable.UpdateOfficeXCustomerCurrentBalance(GVar.Db, ccode, orgOcode, "recvbl", total);
                }
                // Commits only after every step above succeeded. The cached table and counters
                // change only after this point.
                trans.Commit();
            }
            catch
            {
                // Any exception rolls back and is rethrown, leaving the grid row in place.
                trans.Rollback();
                throw;
            }

            // ----------------------------------------------------------------------------------------------------

            FloatMsg.Show(Properties.Resources.MSG_DEL_SUCC, this);

            // Removes the cached row by its key and lowers the all-row count, keeping the grid
            // consistent without a requery.
            GVar.Db.DataRowDelete(m_dtTable, nidxKeyValue);
            dataGrid1.View.Focus();
            m_countAll--;
            RefreshDataCount();

            return true;
        }

        private int SearchKey(int _ccode, string _dealdate, string _sTName)
        {
            // -1 means no unique match.
            int nReturnRecv = -1;
            string strSql = string.Empty;
            DataTable dtTable = null;

            // The table name comes from the caller. DataDelete passes "payment".
            strSql = " select nidx from " + _sTName + " where";
            strSql = strSql + " ccode = " + _ccode.ToString();
            strSql = strSql + " and dealdate = '" + _dealdate + "'";
            strSql = strSql + " and dealtype = " + 4.ToString();
            dtTable = GVar.Db.GetDataTable(strSql);

            if (dtTable.Rows.Count == 1)
            {
                nReturnRecv = int.Parse(dtTable.Rows[0]["nidx"].ToString());
            }
            return nReturnRecv;
        }

        private void searchManageBox_Query(object sender, EventArgs e)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty on the first selection, so only a real change triggers a
            // query.
            if (e.RemovedItems.Count == 0) return;

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private string GetRowKey(int _rowHandle)
        {
            if (_rowHandle < 0) { return null; }

            DataRowView row = dataGrid1.GetRow(_rowHandle) as DataRowView;
            if (row == null) { return null; }

            // Returns the key column named by m_dbObject as text. RefreshSheetRow and DataDelete
            // use this string as the nidx.
            return row.Row[m_dbObject.KeyField].ToString();
        }

        private void RefreshDataCount()
        {
            // Both counts use group separators, so 12345 shows as 12,345. Before
            // Window_ContentRendered the all-count shows -1.
            txtDataCntAll.Text = m_countAll.ToString("#,##0");
            txtDataCntActive.Text = m_dtTable.Rows.Count.ToString("#,##0");
        }

        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click opens the edit dialog.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left) return;

            ControlsUtil.PerformClick(btnEdit);
        }
        private void dataGrid1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                // Enter is marked handled so the grid does not also process it, and the edit
                // dialog opens instead.
                e.Handled = true;

                ControlsUtil.PerformClick(btnEdit);
            }
        }
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            // Requeries after every customer search, whether or not the search succeeded.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

                #region "수금액 업데이트 :: Before_Customers_Update"
        /// <summary>
        /// For BUY, adds the total to cur_arrear; for SALE, to cur_recvbl. The sign is always "+",
        /// and setting data_updated to itself leaves that column unchanged. For example, total
        /// 15000.5 yields "cur_recvbl = cur_recvbl +15000.5". Any other mode builds no SQL and
        /// returns true. It returns false only when the update affects no rows.
        /// </summary>
        private bool Before_Customers_Update(int _ccode, double _total, BizMode _bizmode)
        {
            string strSql = string.Empty;

            string strIncDec = "+";
            if (_bizmode == BizMode.BUY)
                strSql = "UPDATE customers SET " +
                                     " cur_arrear = cur_arrear " + strIncDec + _total.ToString() +
                                     " , data_updated = data_updated" +
                                     " where code = " + _ccode.ToString();
            else if (_bizmode == BizMode.SALE)
                strSql = "UPDATE customers SET " +
                                      " cur_recvbl = cur_recvbl " + strIncDec + _total.ToString() +
                                      " , data_updated = data_updated" +
                                      " where code = " + _ccode.ToString();
            if (strSql != string.Empty)
            {
                if (GVar.Db.ExecuteNonQuery(strSql) <= 0)
                {
                    return false;
                }
            }

            return true;
        }
        #endregion

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // Settings are read from m_cfgForm only in Window_Loaded, so changes made in this
            // dialog apply the next time the form loads.
            new RecvPaySlipOptionWindow(m_cfgForm) { Owner = Window.GetWindow(this) }.ShowDialog();
        }

        private void CmbUserType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // Saves the index so Window_Loaded restores it next time.
            m_cfgForm.SetValue("CmbUserType", CmbUserType.SelectedIndex.ToString());

            // Requeries only when an employee code is set, because without one the choice adds no
            // condition.
            if (fbEmployees.Code != string.Empty)
            {
                
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }
        }

        private void fbEmployees_AfterFind(object sender, bool succ)
        {
            // Requeries after every employee search, whether or not it succeeded.
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
    }
}
