/*
 * Builds a manufacturing cost sheet for one office, comparing the current year up to a chosen date
 * with the whole previous year. When a query runs, RefreshSheets sets the date and band headers,
 * and RefreshSheet1 then runs a fixed pipeline: GetSQL loads per-account totals, AddCategorySum
 * rolls them into category rows and derived total rows, FitAcntName indents and numbers the names,
 * and CalcBalance fills the four balance columns that the grid shows. Every step reads the office
 * combo and the date picker directly, so all steps use the same office and period. Double-clicking
 * a detail row opens the customer ledger for that account, using the same period.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using DevExpress.Xpf.Grid;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using J3Main.DbObject;

namespace J3Main
{
    /// <summary>
    /// AcntManufacturingCostSheetUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class AcntManufacturingCostSheetUC : MdiChildCommon
    {
        /// <summary>
        /// Per-user form settings keyed by the class name; it also persists the monthly-view and
        /// print-mode check states under the keys read in InitControls.
        /// </summary>
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;

        #region constructor
        public AcntManufacturingCostSheetUC()
        {
            InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            // The grid settings are looked up by the form config's ID, so m_cfgForm must be loaded
            // first.
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void Window_Loaded(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            // If the shared loading step fails, the window closes before any query can run.
            if (InitControls() == false) { Close(); return; }
        }

        private bool InitControls()
        {
            if (LoadedCommon(m_cfgForm) == false) { return false; }

            InitSpread(dataGrid1);

            // The office list starts on the logged-in user's office, and only admins may switch to
            // another office.
            FillComboBoxUtil.Fill(cmbOffice,
                                  OfficesTable.GetFillComboBoxData(),
                                  FillComboBoxUtil.TopItemType.NONE,
                                  GVar.LoginUser.OfficeCode);
            if (!GVar.LoginUser.IsAdmin) { cmbOffice.IsEnabled = false; }

            dtpDate.ToDay();
            // The year combo holds the current year followed by the nine years before it, newest
            // first, so index 0 is always the current year.
            int[] arr = new int[10];
            for (int i = 0; i < arr.Length; i++) { arr[i] = (DateTime.Today.Year - i); }
            cmbYear.ItemsSource = arr;
            cmbYear.SelectedIndex = 0;
            // Month indexes are zero-based, so the current month m selects index m-1;
            // RefreshSheets adds the 1 back.
            cmbMonth.SelectedIndex = DateTime.Today.Month - 1;

            // Stored values are compared with "True", which matches the bool ToString text that
            // chkMonth_Checked and chkBeforePrint_Click write back.
            chkMonth.IsChecked = (m_cfgForm.GetValue("월별보기", "False") == "True");
            chkBeforePrint.IsChecked = (m_cfgForm.GetValue("구모듈인쇄_손익계산서", "False") == "True");

            return true;
        }

        /// <summary>
        /// These four columns don't come from the query; RefreshSheet1 adds them later, and
        /// CalcBalance fills them.
        /// </summary>
        private void InitSpread(MjDataGrid _grid)
        {
            _grid.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW, MjDataGrid.CustomSummaryType.None);
            _grid.SetColumnTypeNumber("cur_amt1", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("cur_amt2", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("pre_amt1", GVar.ConfigDB.OptAmtDecNum);
            _grid.SetColumnTypeNumber("pre_amt2", GVar.ConfigDB.OptAmtDecNum);
        }

        private void Window_ContentRendered(System.Object sender, System.EventArgs e)
        {
            // Rights are checked after the content renders, and a user without view/use rights has
            // the window closed.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE)) { Close(); return; }
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves the form settings and the grid layout while the window closes.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each function key fires its toolbar button only when no modifier is held, so the
            // button's own handler and checks run; Handled stops the key from going further.
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnQuery); e.Handled = true; }
                    break;

                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnPrint); e.Handled = true; }
                    break;

                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnExcel); e.Handled = true; }
                    break;

                case Key.Escape:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnClose); e.Handled = true; }
                    break;
            }
        }
        #endregion

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheets();
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the print right; without it, an information message is shown instead.
            if (!GVar.Auth.GetValue("(GV)PrintYn")) { MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068); return; }

            MjDataGridPrintContent content = new MjDataGridPrintContent();
            content.Header.Title = Title;
            // The left header takes the office text from two characters after the first "]", so
            // "[01] Main" becomes "Main"; if there is no "]", IndexOf returns -1 and only the
            // first character is dropped.
            content.Header.LeftText = cmbOffice.Text.Substring(cmbOffice.Text.IndexOf("]") + 2);

            // The check box chooses between the two PrintDialog calls, and its state is saved in
            // chkBeforePrint_Click.
            if (chkBeforePrint.IsChecked == false)
            {
                dataGrid1.PrintDialog(content);
            }
            else
            {
                dataGrid1.PrintDialog(content, true, null, true);
            }
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores the first selection (nothing removed) and clearing (nothing added).
            if (e.RemovedItems.Count == 0 || e.AddedItems.Count == 0) { return; }
            // Queries only when the added item's key equals the combo's committed SelectedValue.
            if ((int)(e.AddedItems[0] as DataRowView)[cmbOffice.SelectedValuePath] != (int)cmbOffice.SelectedValue) { return; }

            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Changing the automatic end-stock option queries again.
        /// </summary>
        private void chkAutoEndStock_Click(object sender, RoutedEventArgs e)
        {
            ControlsUtil.PerformClick(btnQuery);
        }

        #region 데이터 뷰

        private void RefreshSheets()
        {
            // The wait cursor is put back only after the table is bound, so an exception on the
            // way would leave it showing.
            this.Cursor = Cursors.Wait;

            if (chkMonth.IsChecked == true)
            {
                // In monthly mode, the year and month combos replace the picked date with the last
                // day of that month, e.g. year Y with month index 1 gives the last day of month 2
                // of Y.
                dtpDate.DateTime = DateTimeUtil.LastDayOfMonth(new DateTime((int)cmbYear.SelectedItem, cmbMonth.SelectedIndex + 1, 1));
            }

            // 개업일 구하기
            string sqlOpendate = string.Format("SELECT opendate FROM offices WHERE code = {0}", cmbOffice.SelectedValue);
            // The office's opening date is needed only to count the fiscal term shown in the band
            // headers.
            DateTime opendate = Convert.ToDateTime(GVar.Db.ExecuteScalar(sqlOpendate));

            // 기수 구하기
            int curTerms = dtpDate.DateTime.Year - opendate.Year + 1;
            if (curTerms < 0) { curTerms = 0; }

            // 컬럼명 융통성 발휘하기
            bandCurrTerm1.Header = string.Format(Properties.Resources.Str06804 + " [{1}-01-01 ~ {2}]", curTerms, dtpDate.DateTime.Year, dtpDate.DateText);
            bandPrevTerm1.Header = string.Format(Properties.Resources.Str06805 + " [{1}-01-01 ~ {1}-12-31]", (curTerms - 1), dtpDate.DateTime.Year - 1);

            DataTable dtTable1 = RefreshSheet1();
            dataGrid1.ItemsSource = dtTable1;
            this.Cursor = Cursors.Arrow;

            // An empty result shows a floating notice; otherwise the grid takes focus so the
            // keyboard works at once.
            if (dtTable1.Rows.Count == 0) { FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this); }
            if (dtTable1.Rows.Count > 0) { dataGrid1.View.Focus(); }
        }

        /// <summary>
        /// Order matters here: the primary key lets AddCategorySum and PlusDataRows find rows by
        /// account_code, the category rows must exist before FitAcntName formats names, and the
        /// amount columns are added only just before CalcBalance fills them. AcceptChanges then
        /// marks every row as unchanged.
        /// </summary>
        private DataTable RefreshSheet1()
        {
            DataTable dtTable;

            string sql = GetSQL();
            dtTable = GVar.Db.GetDataTable(sql);
            GVar.Db.CreateTablePrimaryKey(dtTable, new string[] { "account_code" });

            AddCategorySum(dtTable);

            FitAcntName(dtTable);

            dtTable.Columns.Add("cur_amt1", typeof(double));
            dtTable.Columns.Add("cur_amt2", typeof(double));
            dtTable.Columns.Add("pre_amt1", typeof(double));
            dtTable.Columns.Add("pre_amt2", typeof(double));

            CalcBalance(dtTable);

            dtTable.AcceptChanges();
            return dtTable;
        }

        /// <summary>
        /// Combines the current-year journal totals with the prior year's stored yearly amounts in
        /// a UNION ALL, then the outer GROUP BY merges both halves into one row per account, marked
        /// lv 9 as a detail row.
        /// </summary>
        private string GetSQL()
        {
            StringBuilder sb = new StringBuilder();
            sb.Clear();

            sb.Append("SELECT a.cate_code, s.account_code, a.name AS account_name, a.balance_side, 9 AS lv");
            sb.Append(", SUM(s.cur_debit) AS cur_debit, SUM(s.cur_credit) AS cur_credit, SUM(s.pre_debit) AS pre_debit, SUM(s.pre_credit) AS pre_credit");

            sb.Append(" FROM (");

            // 제품매출원가(CODE 510)는 원재료비(502) 합계금액을 적용 한다.
            sb.Append("SELECT IF(a1.cate_code = 510, -502, d.account_code) AS account_code");
            sb.Append(", SUM(d.dr_amt) AS cur_debit, SUM(d.cr_amt) AS cur_credit, 0 AS pre_debit, 0 AS pre_credit");
            sb.Append(" FROM accountbook_m m");
            sb.Append(" INNER JOIN accountbook_d d ON m.midx = d.midx");
            sb.Append(" INNER JOIN accounts a1 ON d.account_code = a1.code");
            // The "yyyy-01-01" format keeps "-01-01" as literal text, which gives January 1 of the
            // selected year as the start of the range.
            sb.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", dtpDate.DateTime.ToString("yyyy-01-01"), dtpDate.DateText);
            sb.AppendFormat(" AND m.ocode = {0}", cmbOffice.SelectedValue);
            // Only accounts whose category code starts with 5 and whose code is positive are
            // included in the current-year half.
            sb.Append(" AND a1.cate_code LIKE '5%'");
            sb.Append(" AND a1.code > 0");
            sb.Append(" GROUP BY d.account_code");

            sb.Append(" UNION ALL ");

            sb.Append("SELECT d.account_code");
            // The prior-year table has one amount per account; it is placed on the debit side when
            // balance_side is 0, and on the credit side otherwise.
            sb.Append(", 0 AS cur_debit, 0 AS cur_credit, IF(a1.balance_side = 0, d.amt, 0) AS pre_debit, IF(a1.balance_side = 0, 0, d.amt) AS pre_credit");
            sb.Append(" FROM account_yearly_mc d");
            sb.Append(" INNER JOIN accounts a1 ON d.account_code = a1.code");
            // Previous-year figures come from the year before the selected date.
            sb.AppendFormat(" WHERE d.yyyy = {0}", dtpDate.DateTime.Year - 1);
            sb.AppendFormat(" AND d.ocode = {0}", cmbOffice.SelectedValue);
            sb.Append(" GROUP BY d.account_code");
            sb.Append(") AS s");

            sb.Append(" INNER JOIN accounts a ON s.account_code = a.code");
            sb.Append(" INNER JOIN account_category c ON a.cate_code = c.code");

            sb.Append(" GROUP BY a.cate_code, s.account_code, a.name, a.balance_side");
            sb.Append(" ORDER BY a.cate_code, s.account_code");

            return sb.ToString();
        }

        /// <summary>
        /// Sums the detail rows into their level-2 categories, adds those into their parents,
        /// appends every category as a row, and then builds the derived totals 540, 570 and 599
        /// from those rows.
        /// </summary>
        private void AddCategorySum(DataTable _dtTable)
        {
            // Loads the kind-5 categories with lv above 0, renaming one category name in the SQL.
            string sql = string.Format("SELECT a.code, if({0}.name = '재료비', '원재료비', {0}.name) AS name, a.lv, a.parent_code, a.balance_side, a.kind_code FROM account_category a{1} WHERE a.kind_code = 5 AND a.lv > 0 ORDER BY a.code", AccountsTable.TransTblAlias("a"), AccountsTable.TransTblJoin("account_category", "a"));
            DataTable dtTable = GVar.Db.GetDataTable(sql);
            string[] debCreStr = { "cur_debit", "cur_credit", "pre_debit", "pre_credit" };

            for (int i = 0; i < debCreStr.Length; i++)
            {
                DataColumn column = new DataColumn(debCreStr[i], typeof(double));
                // A default of 0 lets the sums below cast to double without hitting DBNull.
                column.DefaultValue = 0;
                dtTable.Columns.Add(column);
            }

            GVar.Db.CreateTablePrimaryKey(dtTable, new string[] { "code" });

            foreach (DataRow dr in _dtTable.Rows)
            {
                // Rows at lv 10 are never rolled up into categories.
                if (Convert.ToInt64(dr["lv"]) == 10) { continue; }

                string cateCode = dr["cate_code"].ToString();

                DataRow parentRow = dtTable.Rows.Find(cateCode);
                // Category 112 is skipped before the null check, so a missing 112 category doesn't
                // raise the error below.
                if (cateCode == "112") { continue; /* 이월사업손실금 계정 제외 */}
                // A detail row whose category is not in the list stops the whole roll-up after the
                // message, so no category or total rows are added to the sheet.
                if (parentRow == null) { MessageBox.Show(Properties.Resources.Str06806); return; }

                for (int i = 0; i < debCreStr.Length; i++)
                {
                    // A null detail amount leaves the parent's running sum unchanged.
                    if (dr[debCreStr[i]] == DBNull.Value) { parentRow[debCreStr[i]] = (double)parentRow[debCreStr[i]]; continue; }
                    parentRow[debCreStr[i]] = (double)parentRow[debCreStr[i]] + (double)dr[debCreStr[i]];
                }
            }

            // This loop body runs once, with i = 2, so each level-2 category's sums are added into
            // its parent category.
            for (int i = 2; i > 1; i--)
            {
                var selected = dtTable.Select("lv = " + i.ToString());

                foreach (var dr in selected)
                {
                    string cateCode = dr["parent_code"].ToString();
                    DataRow parentRow = dtTable.Rows.Find(cateCode);
                    if (parentRow == null) { MessageBox.Show(Properties.Resources.Str06807); return; }

                    for (int j = 0; j < debCreStr.Length; j++)
                    {
                        parentRow[debCreStr[j]] = (double)parentRow[debCreStr[j]] + (double)dr[debCreStr[j]];
                    }
                }
            }

            // Every category becomes a sheet row whose account_code is "00000" plus its code; this
            // is the key that PlusDataRows uses to find it.
            foreach (DataRow dr in dtTable.Rows)
            {
                DataRow newRow = _dtTable.NewRow();
                newRow["cate_code"] = dr["code"];
                newRow["account_code"] = "00000" + dr["code"];
                newRow["account_name"] = dr["name"];
                newRow["balance_side"] = dr["balance_side"];
                newRow["lv"] = dr["lv"];
                // The category query already keeps lv above 0, so every appended category row gets
                // its sums.
                if (Convert.ToSByte(dr["lv"]) > 0)
                {
                    for (int i = 0; i < debCreStr.Length; i++)
                    {
                        newRow[debCreStr[i]] = dr[debCreStr[i]];
                    }
                }

                _dtTable.Rows.Add(newRow);
            }

            // Row 540 is 510 + 511 + 520 + 530, each taken as a net balance on its own side.
            DataRow row540 = CreateNewRow(_dtTable, "540", "00000540", "당기 총 제조비용", 1);
            PlusDataRows(_dtTable, new string[] { "510", "511", "520", "530" }, new char[] { '+', '+', '+' }, row540, debCreStr);

            // Row 570 is 540 + 550 + 560, so row 540 must already be in the table.
            DataRow row570 = CreateNewRow(_dtTable, "570", "00000570", "합계", 1);
            PlusDataRows(_dtTable, new string[] { "540", "550", "560" }, new char[] { '+', '+' }, row570, debCreStr);

            // 599 = 570 - 580 - 590 by the operator list as written; it depends on 570
            // already existing.
            DataRow row599 = CreateNewRow(_dtTable, "599", "00000599", "당기제품 제조원가", 1);
            PlusDataRows(_dtTable, new string[] { "570", "580", "590" }, new char[] { '-', '-'}, row599, debCreStr);
        }

        /// <summary>
        /// For each listed row and each period, the net is debit minus credit when balance_side is
        /// 0, and credit minus debit otherwise; the first net is the base, and each later one is
        /// added or subtracted by _op[i-1], so _op needs one entry fewer than _cate. The result
        /// goes to the debit column when the new row's side is 0, and to the credit column
        /// otherwise. If any listed row is missing, it returns with nothing written. Example: 570 =
        /// 100, 580 = 30, 590 = 20 with '-','-' gives 50 in 599's debit.
        /// </summary>
        private void PlusDataRows(DataTable _dtTable, string[] _cate, char[] _op, DataRow _newRow, string[] _sumfields)
        {
            string[] prefix = { "cur", "pre" };
            double[] sum = new double[2];

            for (int i = 0; i < _cate.Length; i++)
            {
                var dr = _dtTable.Rows.Find("00000" + _cate[i]) ;
                if (dr == null) { return; }

                for (int t = 0; t < 2; t++)
                {
                    double debit = dr[prefix[t] + "_debit"] == DBNull.Value ? 0D : (double)dr[prefix[t] + "_debit"];
                    double credit = dr[prefix[t] + "_credit"] == DBNull.Value ? 0D : (double)dr[prefix[t] + "_credit"];

                    double sum2 = 0D;
                    if (Convert.ToSByte(dr["balance_side"]) == 0) { sum2 = debit - credit; } else { sum2 = credit - debit; }
                    if (i == 0) { sum[t] = sum2; continue; }

                    if (_op[i - 1] == '+') { sum[t] += sum2; }
                    else { sum[t] -= sum2; }
                }
            }

            for (int i = 0; i < 2; i++)
            {
                if (Convert.ToSByte(_newRow["balance_side"]) == 0) { _newRow[prefix[i] + "_debit"] = sum[i]; } else { _newRow[prefix[i] + "_credit"] = sum[i]; }
            }
        }

        /// <summary>
        /// New rows always get balance_side 0; passing _doAdd false lets the caller decide later
        /// whether to add the row.
        /// </summary>
        private DataRow CreateNewRow(DataTable _dtTable, string _cateCode, string _accountCode, string _accountName, sbyte _lv, bool _doAdd = true)
        {
            DataRow newRow = _dtTable.NewRow();
            newRow["cate_code"] = _cateCode;
            newRow["account_code"] = _accountCode;
            newRow["account_name"] = _accountName;
            newRow["balance_side"] = 0;
            newRow["lv"] = _lv;

            if (_doAdd) { _dtTable.Rows.Add(newRow); }
            return newRow;
        }

        /// <summary>
        /// Builds detail lines under category 420 for one sales-cost account: opening stock,
        /// purchases, three deductions and closing stock. The first two lines are added at once,
        /// the three deductions only when nonzero, and closing stock always. If the account is
        /// absent it returns at once; if there is no prior-year row it returns after the first two
        /// lines are added, with no amounts.
        /// </summary>
        private void AddSaleCostRows(DataTable _dtTable, string _accountCode, string _title)
        {
            var oneRow = _dtTable.Rows.Find(_accountCode);
            if (oneRow == null) { return; }

            string acntNm;
            // Account 45100 uses a different suffix in the purchases line text from the other
            // accounts.
            if (_accountCode == "45100")
            {
                acntNm = Properties.Resources.Str01105 + _title + Properties.Resources.Str06883;
            }
            else
            {
                acntNm = Properties.Resources.Str01105 + _title + Properties.Resources.Str06884;
            }
            // Line codes are the account's first three characters plus Z0 to Z9, so they sort
            // together after the account.
            DataRow newRow1 = CreateNewRow(_dtTable, "420", _accountCode.Substring(0, 3) + "Z0", Properties.Resources.Str06878 + _title + Properties.Resources.Str06885, 10, true);
            DataRow newRow2 = CreateNewRow(_dtTable, "420", _accountCode.Substring(0, 3) + "Z1", acntNm, 10, true);
            DataRow newRow3 = CreateNewRow(_dtTable, "420", _accountCode.Substring(0, 3) + "Z2", Properties.Resources.Str06886, 10, false);
            DataRow newRow4 = CreateNewRow(_dtTable, "420", _accountCode.Substring(0, 3) + "Z3", Properties.Resources.Str06887, 10, false);
            DataRow newRow5 = CreateNewRow(_dtTable, "420", _accountCode.Substring(0, 3) + "Z6", Properties.Resources.Str06888, 10, false);
            DataRow newRow6 = CreateNewRow(_dtTable, "420", _accountCode.Substring(0, 3) + "Z9", Properties.Resources.Str06889 + _title + Properties.Resources.Str06885, 10, false);

            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT begin_invn, buy_in, buy_ret, dc, trans_in, trans_out, tariff_ret, losses, losses_ret, end_invn, salecost");
            sb.Append(" FROM account_yearly_salecost");
            sb.AppendFormat(" WHERE yyyy = {0}", dtpDate.DateTime.Year - 1);
            sb.AppendFormat(" AND ocode = {0}", cmbOffice.SelectedValue);
            // Backslashes and quotes are doubled before the code is embedded in the SQL literal.
            sb.AppendFormat(" AND account_code = '{0}'", _accountCode.Replace("\\", "\\\\").Replace("'", "''"));
            DataTable dt = GVar.Db.GetDataTable(sb.ToString());
            if (dt == null || dt.Rows.Count == 0) { return; }

            // 전기분 금액
            newRow1["pre_debit"] = dt.Rows[0]["begin_invn"];
            newRow2["pre_debit"] = dt.Rows[0]["buy_in"];
            newRow3["pre_debit"] = dt.Rows[0]["buy_ret"];
            newRow4["pre_debit"] = dt.Rows[0]["dc"];
            newRow5["pre_debit"] = dt.Rows[0]["tariff_ret"];
            newRow6["pre_debit"] = dt.Rows[0]["end_invn"];

            // 당기분 금액
            bool bAutoEndStock = chkAutoEndStock.IsChecked.GetValueOrDefault();

            // This year's opening stock is last year's closing stock.
            newRow1["cur_debit"] = newRow6["pre_debit"];
            double curBeginInvn = GMod.ConvertDbToDouble(newRow1["cur_debit"]);

            AccountYearlySaleCostTable saleCostTbl = new AccountYearlySaleCostTable(GVar.Db);
            DateTime fromDate = new DateTime(dtpDate.DateTime.Year, 1, 1);

            // The purchases and deduction amounts come from GetCostDetailsAmount, with kinds 1, 2,
            // 3 and 6, over January 1 to the selected date.
            newRow2["cur_debit"] = saleCostTbl.GetCostDetailsAmount(_accountCode, 1, fromDate, dtpDate.DateTime, (int)cmbOffice.SelectedValue);
            newRow3["cur_debit"] = saleCostTbl.GetCostDetailsAmount(_accountCode, 2, fromDate, dtpDate.DateTime, (int)cmbOffice.SelectedValue);
            newRow4["cur_debit"] = saleCostTbl.GetCostDetailsAmount(_accountCode, 3, fromDate, dtpDate.DateTime, (int)cmbOffice.SelectedValue);
            newRow5["cur_debit"] = saleCostTbl.GetCostDetailsAmount(_accountCode, 6, fromDate, dtpDate.DateTime, (int)cmbOffice.SelectedValue);
            double curEndInvn = 0D;
            double curSaleCost = 0D;
            double curBeginInvn2 = 0D;

            // Available stock = opening + purchases - returns - discounts - tariff refunds, e.g.
            // 100 + 50 - 5 - 0 - 5 = 140.
            curSaleCost = curBeginInvn;
            curSaleCost += GMod.ConvertDbToDouble(newRow2["cur_debit"]); // 입고
            curSaleCost -= GMod.ConvertDbToDouble(newRow3["cur_debit"]); // 반출
            curSaleCost -= GMod.ConvertDbToDouble(newRow4["cur_debit"]);
            curSaleCost -= GMod.ConvertDbToDouble(newRow5["cur_debit"]); // 관세환급금

            // In automatic mode, the closing stock comes from current stock and the account's cost
            // is the available stock minus that (140 - 40 = 100 overwrites the account's debit);
            // otherwise, the account's booked debit is kept and the closing stock is derived from
            // it.
            if (bAutoEndStock)
            {
                // A wait dialog stays open while the stock amount is calculated.
                WaitDialog wait = new WaitDialog(Owner, Properties.Resources.Str06890);
                curEndInvn = StockCurrentTable.GetStockAmount(GVar.Db, dtpDate.DateText, (int)cmbOffice.SelectedValue);
                wait.Close();

                curBeginInvn2 = curSaleCost - curEndInvn;
                oneRow["cur_debit"] = curBeginInvn2;
                oneRow["cur_credit"] = 0;
            }
            else
            {
                curBeginInvn2 = GMod.ConvertDbToDouble(oneRow["cur_debit"]);
                curEndInvn = curSaleCost - curBeginInvn2;
            }
            // 당기말
            newRow6["cur_debit"] = curEndInvn;

            // Deduction lines show only when either period has a nonzero amount.
            if (GMod.ConvertDbToDouble(newRow3["cur_debit"]) != 0 || GMod.ConvertDbToDouble(newRow3["pre_debit"]) != 0) { _dtTable.Rows.Add(newRow3); }
            if (GMod.ConvertDbToDouble(newRow4["cur_debit"]) != 0 || GMod.ConvertDbToDouble(newRow4["pre_debit"]) != 0) { _dtTable.Rows.Add(newRow4); }
            if (GMod.ConvertDbToDouble(newRow5["cur_debit"]) != 0 || GMod.ConvertDbToDouble(newRow5["pre_debit"]) != 0) { _dtTable.Rows.Add(newRow5); }
            _dtTable.Rows.Add(newRow6);
        }

        /// <summary>
        /// Walks the rows sorted by category and account code, adding an indent and a numbering
        /// prefix by level, and then fits each name to a level-specific maximum length. A level 0
        /// row resets both counters, each level 1 row gets a Roman numeral and restarts level 2
        /// numbering at "(1)", level 10 rows get the deepest indent, and all other levels,
        /// including lv 9 details, share one indent. The totals 540, 570 and 599 are level 1, so
        /// they are numbered too.
        /// </summary>
        private void FitAcntName(DataTable _dtTable)
        {
            string[] indents = { new string(' ', 2), new string(' ', 3), new string(' ', 6), new string(' ', 7), new string(' ', 8) };
            int[] acntNmMaxLens = { 28, 23, 20, 23, 22 };
            int lv1Cnt = 0;
            int lv2Cnt = 0;

            _dtTable.DefaultView.Sort = "cate_code, account_code";
            foreach (DataRowView dr in _dtTable.DefaultView)
            {
                string indent; int acntNmMaxLen; string chr;
                sbyte lv = Convert.ToSByte(dr["lv"]);
                if (lv == 0)
                {
                    lv1Cnt = 0; lv2Cnt = 0;
                    indent = indents[0]; acntNmMaxLen = acntNmMaxLens[0];
                    chr = string.Empty;
                }
                else if (lv == 1)
                {
                    lv1Cnt++; lv2Cnt = 0;
                    indent = indents[1]; acntNmMaxLen = acntNmMaxLens[1];

                    // Above ten, the numeral is built from its tens and units, e.g. 12 gives
                    // GetRomaNum(10) + GetRomaNum(2); exactly 10 takes the else branch.
                    if (lv1Cnt > 10) { chr = MjLib.StringUtil.GetRomaNum((lv1Cnt / 10) * 10) + MjLib.StringUtil.GetRomaNum(lv1Cnt % 10) + ". "; }// 로마자 표기 
                    else { chr = MjLib.StringUtil.GetRomaNum(lv1Cnt) + ". "; }// 로마자 표기 
                }
                else if (lv == 2)
                {
                    lv2Cnt++;
                    indent = indents[2]; acntNmMaxLen = acntNmMaxLens[2];

                    chr = "(" + lv2Cnt + ") ";
                }
                else if (lv == 10)
                {
                    indent = indents[4]; acntNmMaxLen = acntNmMaxLens[4];
                    chr = string.Empty;
                }
                else
                {
                    indent = indents[3]; acntNmMaxLen = acntNmMaxLens[3];
                    chr = string.Empty;
                }

                string acntNm = indent + chr + DbObject.AccountsTable.GetFitAccountName(dr["account_name"].ToString(), acntNmMaxLen);
                // Only account_name, which is not a sort key, changes, so the sorted view keeps
                // its order during the loop.
                dr["account_name"] = acntNm;
            }
        }

        /// <summary>
        /// For each period, the net is debit minus credit on side 0 and credit minus debit
        /// otherwise, with nulls counted as 0; e.g. side 1 with credit 300 and debit 100 gives 200.
        /// </summary>
        private void CalcBalance(DataTable _dtTable)
        {
            foreach (DataRow dr in _dtTable.Rows)
            {
                string[] prefix = { "cur", "pre" };

                for (int i = 0; i < 2; i++)
                {
                    double debit = dr[prefix[i] + "_debit"] == DBNull.Value ? 0D : (double)dr[prefix[i] + "_debit"];
                    double credit = dr[prefix[i] + "_credit"] == DBNull.Value ? 0D : (double)dr[prefix[i] + "_credit"];

                    double sum = 0D;
                    if (Convert.ToSByte(dr["balance_side"]) == 0) { sum = debit - credit; } else { sum = credit - debit; }

                    // Rows at lv 8 or above that aren't sales-cost accounts fill the *_amt1
                    // column, while categories, totals and sales-cost accounts fill *_amt2, so the
                    // grid shows them in separate columns.
                    if (Convert.ToSByte(dr["lv"]) >= 8 && !AccountsTable.IsSaleCostAccount(dr["account_code"].ToString()))
                    {
                        dr[prefix[i] + "_amt1"] = sum;
                    }
                    else
                    {
                        dr[prefix[i] + "_amt2"] = sum;
                    }
                }
            }
        }

        private void dataview1_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left double-click opens the ledger.
            if (e.ChangedButton != MouseButton.Left) { return; }

            ShowAcntCustLedger();
        }

        private System.Data.DataRowView GetFocusedRowView(MjDataGrid dataGrid)
        {
            // Returns null when no row is focused or the focused item is not a DataRowView.
            int hnd = dataGrid.View.FocusedRowHandle;
            if (hnd == DevExpress.Xpf.Grid.GridControl.InvalidRowHandle) { return null; }

            var row = dataGrid.GetRow(hnd);
            if (row == null) { return null; }

            return row as System.Data.DataRowView;
        }

        private void ShowAcntCustLedger()
        {
            var drv = (System.Data.DataRowView)GetFocusedRowView(dataGrid1);

            if (drv == null) { return; }
            // Only lv 9 detail rows have a ledger; category and total rows are ignored.
            if (Convert.ToInt64(drv["lv"]) != 9) { return; }

            string acntCode = drv["account_code"].ToString();
            // Removing all spaces strips the indent added by FitAcntName, and also any spaces
            // inside the name.
            string acntName = drv["account_name"].ToString().Replace(" ", string.Empty);

            AcntCustomerLedgerUC.Params param = new AcntCustomerLedgerUC.Params();
            param.OfficeCode = (int)cmbOffice.SelectedValue;
            // The ledger uses the same period as the sheet: January 1 of the selected year to the
            // selected date.
            param.DateFrom = new DateTime(dtpDate.DateTime.Year, 1, 1);
            param.DateTo = dtpDate.DateTime;
            param.AccountCode = acntCode;
            param.AccountName = acntName;
            var newMenu1 = new AcntCustomerLedgerUC(param);
            // MdiChildShow may return an already open ledger instead of the new one; that instance
            // is refreshed with the new parameters.
            AcntCustomerLedgerUC opennedMenu1 = ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(newMenu1) as AcntCustomerLedgerUC;
            if (opennedMenu1 == null) { return; }
            if (opennedMenu1 != newMenu1) { opennedMenu1.ConditionRefresh(param); }
        }
        #endregion

        private void cmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Runs the query on a selection change, except the first selection, where nothing was
            // removed.
            if (e.RemovedItems.Count == 0) { return; }
            ControlsUtil.PerformClick(btnQuery);
        }

        private void chkMonth_Checked(object sender, RoutedEventArgs e)
        {
            // Monthly mode hides the date picker and shows the month panel, and the choice is
            // saved to the form config.
            if (chkMonth.IsChecked == true)
            {
                dtpDate.Visibility = Visibility.Collapsed;
                pnlMonth.Visibility = Visibility.Visible;
            }
            else
            {
                dtpDate.Visibility = Visibility.Visible;
                pnlMonth.Visibility = Visibility.Collapsed;
            }

            m_cfgForm.SetValue("월별보기", chkMonth.IsChecked.ToString());
        }

        private void chkBeforePrint_Click(object sender, RoutedEventArgs e)
        {
            // The print mode is saved at once, so it is restored on the next open.
            m_cfgForm.SetValue("구모듈인쇄_손익계산서", chkBeforePrint.IsChecked.ToString());
        }

        private void btnPrintPublish_Click(object sender, RoutedEventArgs e)
        {
            // Calls without a routed event are ignored; otherwise it only shows an information
            // message.
            if (e.RoutedEvent == null) { return; }
            MsgBox.ShowInformation("당기, 전기를 포함하여 화면에 보여지는대로 인쇄합니다.");
        }
    }
}
