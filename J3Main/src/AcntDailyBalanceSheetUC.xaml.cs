/*
 * Builds a balance sheet for one office and date range, showing debit and credit sums per account,
 * each split into a cash_amt part and the remainder. RefreshSheet queries the entry tables.
 * AddCategorySum then appends category subtotal rows, and AddGrandTotal appends three summary rows
 * that use the cash balance from the day before the period. Computed total columns are added last,
 * before the table is bound to the grid. Form and grid settings are read in the constructor,
 * applied on load and saved on closing. Double-clicking an account row opens the account ledger
 * for the same office and period.
 */
using DevExpress.Xpf.Docking.Base;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Grid;

namespace J3Main
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class AcntDailyBalanceSheetUC : MdiChildCommon
    {
        /// <summary>
        /// Form settings, read in the constructor, passed to LoadedCommon when the window loads and
        /// to ClosingCommon when it closes.
        /// </summary>
        IConfigManager m_cfgForm;
        /// <summary>
        /// Grid settings applied by SetMjStyle in InitSpread and saved through MjSaveLayout on
        /// closing.
        /// </summary>
        IConfigManager m_cfgGrid;

        #region AcntDailyBalanceSheetUC
        public AcntDailyBalanceSheetUC()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            // The grid settings are looked up by the form settings' ID, so m_cfgForm must be
            // loaded first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }
        #endregion

        #region Win_Loaded
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If setup fails, the form closes before the user can query.
            if (!InitControls())
            {
                this.Close();
                return;
            }
        }
        #endregion

        #region InitControls
        private bool InitControls()
        {
            if (!LoadedCommon(m_cfgForm))
            {
                return false;
            }

            InitSpread();

            // The office list starts on the logged-in user's office, and non-admin users cannot
            // change it.
            FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            if (!GVar.LoginUser.IsAdmin)
            {
                cmbOffice.IsEnabled = false;
            }
            termDate.ToDay();

            return true;
        }
        #endregion

        #region InitSpread
        private void InitSpread()
        {
            dataGrid1.SetMjStyle(m_cfgGrid, this);

            // All six amount columns use the same configured decimal count. debit_tot and
            // credit_tot are expression columns added later in RefreshSheet, and they pick up this
            // format by name.
            dataGrid1.SetColumnTypeNumber("debit_tot", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("debit_trans", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("debit_cash", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("credit_cash", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("credit_trans", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("credit_tot", GVar.ConfigDB.OptAmtDecNum);
        }
        #endregion

        #region Window_ContentRendered
        void Window_ContentRendered(object sender, EventArgs e)
        {
            // The view permission is checked after rendering, so a user without it sees the form
            // close at once.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE))
            {
                this.Close();
                return;
            }
        }
        #endregion

        #region Win_Closing
        private void Window_Closing(object sender, ItemCancelEventArgs e)
        {
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }
        #endregion

        #region Window_PreviewKeyDown
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
            case Key.F5:
                // Each shortcut fires only with no modifier key held. It is marked handled so the
                // focused control does not also process it: F5 queries, F7 prints, F8 exports and
                // Esc closes.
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
        #endregion

        #region btnQuery_Click
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }
        #endregion

        #region RefreshSheet
        private void RefreshSheet()
        {
            // Periods longer than a year are refused before any query runs.
            if (termDate.IsMoreThenOneYear())
            {
                MsgBox.ShowInformation(Properties.Resources.MSG_VIEW_OVER_YEAR);
                return;
            }

            this.Cursor = Cursors.Wait;

            StringBuilder sb = new StringBuilder();
            // Every account row gets lv 9. AddGrandTotal sums only lv 9 rows, and ShowDetails
            // opens the ledger only for them. Category rows take their own lv, and summary rows
            // take -1.
            sb.AppendFormat("SELECT a.cate_code, d.account_code, {0}.name AS account_name, 9 AS lv", AccountsTable.TransTblAlias("a"));
            sb.Append(", SUM(CASE WHEN d.dr_amt <> 0 THEN d.dr_amt - d.cash_amt ELSE 0 END) AS debit_trans, SUM(CASE WHEN d.cr_amt <> 0 THEN d.cr_amt - d.cash_amt ELSE 0 END) AS credit_trans");
            // cash_amt counts only on the side whose amount is nonzero. Example: dr_amt 100,
            // cr_amt 0, cash_amt 30 gives debit_trans 70, debit_cash 30, credit_trans 0,
            // credit_cash 0.
            sb.Append(", SUM(CASE WHEN d.dr_amt <> 0 THEN d.cash_amt ELSE 0 END) AS debit_cash, SUM(CASE WHEN d.cr_amt <> 0 THEN d.cash_amt ELSE 0 END) AS credit_cash");
            sb.Append(" FROM accountbook_m m");
            sb.Append(" INNER JOIN accountbook_d d ON m.midx = d.midx");
            sb.Append(" INNER JOIN accounts a ON d.account_code = a.code");
            sb.Append(AccountsTable.TransTblJoin("accounts", "a"));
            sb.Append(" INNER JOIN account_category c ON a.cate_code = c.code");
            // Dates go in as quoted literals escaped by SqlText. The office code is cast to int,
            // so it is embedded as a plain number.
            sb.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", SqlText(termDate.Text1), SqlText(termDate.Text2));
            sb.AppendFormat(" AND m.ocode = {0}", (int)cmbOffice.SelectedValue);
            // Rows for account 10100 are left out of the account lines and every total built from
            // them.
            sb.Append(" AND d.account_code <> '10100'");
            // Grouping by account gives one row per account, summed over every entry in the
            // period.
            sb.Append(" GROUP BY a.cate_code, d.account_code, a.name");

            string query1;
            DataTable dtAccount;
            query1 = sb.ToString();
            dtAccount = GVar.Db.GetDataTable(query1);
            // Category rows are added before name trimming, so they are trimmed to 20 characters
            // too. They are also added before AddGrandTotal, whose lv = 9 filter keeps these
            // subtotals out of the grand sums.
            AddCategorySum(dtAccount);

            foreach (DataRow dr in dtAccount.Rows) dr["account_name"] = AccountsTable.GetFitAccountName(dr["account_name"].ToString(), 20);

            AddGrandTotal(dtAccount);

            // These expression columns total every row, including category and summary rows.
            // ISNULL turns a missing part into 0, so the closing row, which sets only cash values,
            // gets debit_tot equal to its debit_cash.
            dtAccount.Columns.Add("debit_tot", typeof(double), "ISNULL(debit_trans, 0) + ISNULL(debit_cash, 0)");
            dtAccount.Columns.Add("credit_tot", typeof(double), "ISNULL(credit_trans, 0) + ISNULL(credit_cash, 0)");

            dtAccount.AcceptChanges();
            // Category rows have no account_code, and DataView sorts nulls before values, so a
            // category row appears above the accounts sharing its code. Summary rows share
            // cate_code 999 and order among themselves by account codes 1, 2 and 3.
            dtAccount.DefaultView.Sort = "cate_code, account_code";

            dataGrid1.ItemsSource = dtAccount;


            if (dtAccount.Rows.Count == 0) FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);

            if (dtAccount.Rows.Count > 0)
            {
                dataGrid1.View.Focus();
            }

            this.Cursor = Cursors.Arrow;
        }
        #endregion
        /// <summary>
        /// Null becomes an empty string. Backslashes and single quotes are doubled so the value
        /// stays inside its quoted SQL literal; for example, a'b becomes a''b.
        /// </summary>
        private static string SqlText(string value)
        {
            if (value == null) return string.Empty;
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        #region AddCategorySum
        /// <summary>
        /// Loads every category with lv above 0 and gives each a zero sum in four amount columns.
        /// Each account row's amounts are added to its own category, and level-2 sums are then
        /// rolled into their parents. Finally one row is appended to _dtTable for each category
        /// with any nonzero sum.
        /// </summary>
        private void AddCategorySum(DataTable _dtTable)
        {
            string query;
            DataTable categoryTable;
            string[] ColNameArray;
            bool bHasValues;

            // Only categories with lv above 0 are loaded, so a category whose parent has lv 0 or
            // below cannot find that parent in the rollup.
            query = string.Format("SELECT a.code, {0}.name, a.lv, a.parent_code FROM account_category a{1} WHERE a.lv > 0", AccountsTable.TransTblAlias("a"), AccountsTable.TransTblJoin("account_category", "a"));
            categoryTable = GVar.Db.GetDataTable(query);

            ColNameArray = new string[] { "debit_trans", "credit_trans", "debit_cash", "credit_cash" };
            for (int i = 0; i < ColNameArray.Length; i++)
            {
                DataColumn dCol = new DataColumn(ColNameArray[i], typeof(double));
                // A default of 0 makes each sum start at 0 instead of DBNull, which keeps the
                // (double) casts below valid.
                dCol.DefaultValue = 0;
                categoryTable.Columns.Add(dCol);
            }

            // The primary key on code is what lets Rows.Find look up categories below.
            GVar.Db.CreateTablePrimaryKey(categoryTable, new string[] { "code" });

            foreach (DataRow rowA in _dtTable.Rows)
            {
                string accountCate;
                DataRow rowCategory;

                accountCate = rowA["cate_code"].ToString();

                rowCategory = categoryTable.Rows.Find(accountCate);
                // If an account's category is not loaded, a message is shown and the method
                // returns before any category row reaches _dtTable.
                if (rowCategory == null)
                {
                    System.Windows.MessageBox.Show(Properties.Resources.Str06806);
                    return;
                }

                for (int i = 0; i < ColNameArray.Length; i++)
                {
                    // A null amount from the query leaves the category sum unchanged.
                    if (rowA[ColNameArray[i]] == DBNull.Value)
                    {
                        rowCategory[ColNameArray[i]] = (double)rowCategory[ColNameArray[i]];
                    }
                    else
                    {
                        rowCategory[ColNameArray[i]] = (double)rowCategory[ColNameArray[i]] + (double)rowA[ColNameArray[i]];
                    }
                }
            }


            // This loop runs once, with lv 2. Each level-2 sum is added into its parent; for
            // example, two level-2 rows with debit_trans 50 and 30 raise a parent at 0 to 80. Sums
            // held by deeper levels are not passed upward.
            for (int lv = 2; lv > 1; lv--)
            {
                foreach (DataRow row in categoryTable.Select("lv = " + lv.ToString()))
                {
                    string parentCode;
                    DataRow rowParent;

                    parentCode = row["parent_code"].ToString();
                    rowParent = categoryTable.Rows.Find(parentCode);
                    if (rowParent == null)
                    {
                        // A missing parent stops the method with the rollup partly applied and no
                        // category rows appended.
                        System.Windows.MessageBox.Show(Properties.Resources.Str06807);
                        return;
                    }
                    for (int i = 0; i < ColNameArray.Length; i++)
                    {
                        rowParent[ColNameArray[i]] = (double)rowParent[ColNameArray[i]] + (double)row[ColNameArray[i]];
                    }
                }
            }

            foreach (DataRow rowCate in categoryTable.Rows)
            {
                bHasValues = false;
                for (int i = 0; i < ColNameArray.Length; i++)
                {
                    // A category is shown only if at least one of its four sums is nonzero.
                    if ((double)rowCate[ColNameArray[i]] != 0d)
                    {
                        bHasValues = true;
                        break;
                    }
                }
                if (bHasValues)
                {
                    DataRow rowNew = _dtTable.NewRow();
                    rowNew["cate_code"] = rowCate["code"];
                    // Level-1 names are wrapped in square brackets, level-2 names in angle
                    // brackets, and other levels are left plain. lv must fit in a signed byte for
                    // this conversion.
                    switch (Convert.ToSByte(rowCate["lv"]))
                    {
                        case 1:
                            rowNew["account_name"] = string.Format("[{0}]", rowCate["name"]);
                            break;
                        case 2:
                            rowNew["account_name"] = string.Format("<{0}>", rowCate["name"]);
                            break;
                        default:
                            rowNew["account_name"] = rowCate["name"];
                            break;
                    }
                    // Copying the category's lv keeps these rows out of the lv = 9 sums and stops
                    // them opening the ledger.
                    rowNew["lv"] = rowCate["lv"];
                    rowNew["debit_trans"] = rowCate["debit_trans"];
                    rowNew["credit_trans"] = rowCate["credit_trans"];
                    rowNew["debit_cash"] = rowCate["debit_cash"];
                    rowNew["credit_cash"] = rowCate["credit_cash"];
                    _dtTable.Rows.Add(rowNew);
                }
            }

        }
        #endregion

        #region AddGrandTotal
        /// <summary>
        /// Appends three rows with cate_code 999 and lv -1: period sums, the cash balance row and
        /// the final totals. In colNames, index 1 is debit_cash and index 2 is credit_cash, which
        /// the arithmetic below relies on.
        /// </summary>
        private void AddGrandTotal(DataTable _dtTable)
        {
            string[] colNames = new string[] { "debit_trans", "debit_cash", "credit_cash", "credit_trans" };
            double[] values = new double[colNames.Length];
            for (int i = 0; i < values.Length; i++)
            {
                // Only account rows are summed, so category subtotals are not counted twice.
                // Compute returns DBNull when no row matches, and that case is stored as 0.
                object sum = _dtTable.Compute(string.Format("Sum({0})", colNames[i]), "lv = 9");
                if (sum != DBNull.Value)
                {
                    values[i] = (double)sum;
                }
                else
                {
                    values[i] = 0d;
                }
            }

            DataRow row;
            row = _dtTable.NewRow();
            row["cate_code"] = "999";
            row["account_code"] = "1";
            row["account_name"] = AccountsTable.GetFitAccountName(Properties.Resources.Str06875, 24);
            row["lv"] = -1;
            for (int i = 0; i < values.Length; i++)
            {
                row[colNames[i]] = values[i];
            }
            _dtTable.Rows.Add(row);

            double closingCash;
            double closingBalance;

            // closingCash holds the cash balance on the day before the period starts. The balance
            // row's debit_cash is that balance plus credit_cash minus debit_cash. For example,
            // 1000 + 200 - 300 = 900, so the row shows 900 as debit and 1000 as credit.
            closingCash = AccountBookMstTable.GetCashBalance(GVar.Db, termDate.SelectedDate1.AddDays(-1), (int)cmbOffice.SelectedValue);
            closingBalance = closingCash + values[2] - values[1];
            row = _dtTable.NewRow();
            row["cate_code"] = "999";
            row["account_code"] = "2";
            row["account_name"] = Properties.Resources.Str06876;
            row["lv"] = -1;
            row["debit_cash"] = closingBalance;
            row["credit_cash"] = closingCash;
            _dtTable.Rows.Add(row);

            double[] totalValues;

            // The totals row adds the balance row to the period sums. Continuing the example,
            // debit_cash is 300 + 900 = 1200 and credit_cash is 200 + 1000 = 1200, so the two cash
            // totals always come out equal.
            totalValues = (double[])values.Clone();
            totalValues[1] = totalValues[1] + closingBalance;
            totalValues[2] = totalValues[2] + closingCash;

            row = _dtTable.NewRow();
            row["cate_code"] = "999";
            row["account_code"] = "3";
            row["account_name"] = AccountsTable.GetFitAccountName(Properties.Resources.Str01186, 24);
            row["lv"] = -1;
            for (int i = 0; i < totalValues.Length; i++)
            {
                row[colNames[i]] = totalValues[i];
            }
            _dtTable.Rows.Add(row);
        }
        #endregion

        #region btnPrint_Click
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing requires a separate permission from viewing.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent prn = new MjDataGridPrintContent();
            prn.Header.Title = this.Title;
            // The header takes the office text from two characters after the first "]"; for
            // example, "[01] Head" gives "Head".
            prn.Header.LeftText = cmbOffice.Text.Substring(cmbOffice.Text.IndexOf("]") + 2);
            prn.IsLandscape = true;
            dataGrid1.PrintDialog(prn, false);
        }
        #endregion

        #region btnExcel_Click
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1, false);
        }
        #endregion

        #region btnClose_Click
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        #region cmbOffice_SelectionChanged
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Nothing happens for the combo's first selection, which has no removed item, or for a
            // cleared selection.
            if (e.RemovedItems.Count == 0 || e.AddedItems.Count == 0) return;

            // The query reruns only when the added item matches the combo's current SelectedValue.
            if ((int)(e.AddedItems[0] as DataRowView)[cmbOffice.SelectedValuePath] != (int)cmbOffice.SelectedValue) return;

            ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click opens the ledger.
            if (e.ChangedButton != MouseButton.Left) return;
            ShowDetails();
        }

        void ShowDetails()
        {
            int focusedRowHandle = dataGrid1.View.FocusedRowHandle;
            // Nothing happens when no row is focused.
            if (focusedRowHandle == GridControl.InvalidRowHandle) return;

            DataRowView rowView = dataGrid1.GetRow(focusedRowHandle) as DataRowView;
            // Only account rows, lv 9, open the ledger.
            if (Convert.ToInt64(rowView["lv"]) != 9) return;

            AcntAccountLedgerUC.Params pars = new AcntAccountLedgerUC.Params();
            pars.OfficeCode = (int)cmbOffice.SelectedValue;
            pars.DateFrom = termDate.SelectedDate1;
            pars.DateTo = termDate.SelectedDate2;
            pars.AccountCode = rowView["account_code"].ToString();

            AcntAccountLedgerUC uc = new AcntAccountLedgerUC(pars);
            // MdiChildShow can return an already open ledger instead of uc; a null result ends the
            // method.
            AcntAccountLedgerUC ucX = ((MainWindow)App.Current.MainWindow).MdiChildShow(uc) as AcntAccountLedgerUC;
            if (ucX == null) return;
            if (ucX != uc) ucX.ConditionRefresh(pars); //새로 띄워진 폼이 아니라면
        }
    }
}
