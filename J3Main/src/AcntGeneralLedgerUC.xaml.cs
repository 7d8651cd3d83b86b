/*
 * Runs a two-tab general ledger inquiry window. Tab 0 shows daily debit/credit totals and tab 1
 * shows monthly totals, and each tab has its own term picker, customer find box, "include child
 * accounts" checkbox, account grid (left) and detail grid (right). The query button fills the
 * current tab's left grid with the accounts that have entries in the term for the selected office.
 * Making a left row current, finishing a customer search or clicking the checkbox rebuilds the
 * right grid through RefreshSheetRights. That method calls RefreshSheetRight1 or
 * RefreshSheetRight2, which prepend a beginning-balance row and then compute a running balance.
 * Almost every handler picks its controls from tabMain.SelectedIndex, so the selected tab is the
 * state they all share.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjLib;
using MjWpfControls;
using DevExpress.Xpf;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using DevExpress.XtraPrinting;
using DbObject = J3Main.DbObject;

using J3Main.Modules;
using System.ComponentModel;





namespace J3Main
{
    /// <summary>
    /// 총계정원장 조회
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class AcntGeneralLedgerUC : MdiChildCommon
    {
        /// <summary>
        /// Form settings are looked up by this class's type name. The grid settings are keyed by
        /// the form settings' ID. Both must be loaded before InitControls, because LoadedCommon and
        /// SetMjStyle read them, and Window_Closing writes through them again.
        /// </summary>
        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;




        /// <summary>
        /// 생성자
        /// </summary>
        public AcntGeneralLedgerUC()
        {
            InitializeComponent();
            // The form config must be loaded first, because the grid config lookup needs its ID.
            this.m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            this.m_cfgGrid = GMod.GetUserGridConfig(this.m_cfgForm.GetID());
        }




        /// <summary>
        /// 폼이 로드 되었을 때
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If initialization fails, the window is closed before any query can run.
            if (InitControls() == false)
            {
                Close();
                return;
            }
        }



        /// <summary>
        /// 컨트롤 초기화
        /// </summary>
        private bool InitControls()
        {
            if (LoadedCommon(this.m_cfgForm) == false) { return false; }

            // The office combo preselects the logged-in user's office. Non-admin users cannot
            // change it, so all their queries stay on that office.
            FillComboBoxUtil.Fill(cmbOffice, DbObject.OfficesTable.GetFillComboBoxData(false), FillComboBoxUtil.TopItemType.NONE, _selectedValue: GVar.LoginUser.OfficeCode);
            if (!GVar.LoginUser.IsAdmin) { cmbOffice.IsEnabled = false; }

            // Each find box gets its own Params instance holding an office code.
            // cmbOffice_SelectionChanged later casts and updates each one separately. Unboxing
            // SelectedValue to int requires the combo to have a selected value at this point.
            AcntCustomersFindWindow.Params fbparm = new AcntCustomersFindWindow.Params("");
            fbparm.Ocode = (int)cmbOffice.SelectedValue;
            fbAcntCustomer1.Parms = fbparm;

            fbparm = new AcntCustomersFindWindow.Params("");
            fbparm.Ocode = (int)cmbOffice.SelectedValue;
            fbAcntCustomer2.Parms = fbparm;

            // The left grids list accounts and the right grids show amounts. Only the right grids
            // get number formatting for debit, credit and balance.
            InitSpreadRight(dataGrid1);
            InitSpreadRight(dataGrid2);
            InitSpreadLeft(dataGridLeft1);
            InitSpreadLeft(dataGridLeft2);

            // The daily tab starts on the current month and the monthly tab starts on the current
            // year.
            termDate1.ThisMonth();
            termDate2.ThisYear();


            return true;
        }



        /// <summary>
        /// 상세 데이터그리드 초기화
        /// </summary>
        private void InitSpreadRight(MjDataGrid _grid)
        {
            _grid.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);

            _grid.SetColumnTypeNumber("debit", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            _grid.SetColumnTypeNumber("credit", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);
            _grid.SetColumnTypeNumber("balance", GVar.ConfigDB.OptAmtDecNum, false, false, true, false);

            // Only the monthly grid totals debit and credit. Balance is never totalled, because
            // each row already holds a running figure.
            if (_grid == dataGrid2)
            {
                _grid.AddTotalSummary("debit", GVar.ConfigDB.OptAmtDecNum);
                _grid.AddTotalSummary("credit", GVar.ConfigDB.OptAmtDecNum);
            }
        }


        /// <summary>
        /// 계정과목 데이터그리드 초기화
        /// </summary>
        private void InitSpreadLeft(MjDataGrid _grid)
        {
            _grid.SetMjStyle(this.m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
        }




        /// <summary>
        /// 폼이 표시되었을 때
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Permission is checked once the window has been shown. A user without view/use
            // authority sees the window close immediately.
            if (GVar.Auth.CheckAuth(this.GetType().Name, DbObject.AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                Close();
                return;
            }
        }



        /// <summary>
        /// 윈도우가 닫힐 때
        /// </summary>
        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Form settings and all four grid layouts are persisted so they can be restored the
            // next time the window opens.
            ClosingCommon(this.m_cfgForm);

            dataGrid1.MjSaveLayout();
            dataGrid2.MjSaveLayout();
            dataGridLeft1.MjSaveLayout();
            dataGridLeft2.MjSaveLayout();
        }




        /// <summary>
        /// FormPreviewKeyDown 이벤트 처리기
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F5 queries, F7 prints, F8 exports and Esc closes, each only when no modifier key is
            // held. Marking the event handled stops the key from reaching the focused control.
            switch (e.Key)
            {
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



        /// <summary>
        /// 조회 버튼
        /// </summary>
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // The current tab's detail grid is cleared first so old figures never sit beside a new
            // account list. The detail grid is filled again only when a left row becomes current.
            if (tabMain.SelectedIndex == 0)
            {
                dataGrid1.ItemsSource = null;
                RefreshSheetLeft(dataGridLeft1, termDate1);
            }
            else
            {
                dataGrid2.ItemsSource = null;
                RefreshSheetLeft(dataGridLeft2, termDate2);
            }
        }



        /// <summary>
        /// 데이터그리드의 현재 아이템이 변경될 때
        /// </summary>
        private void dataGridLeft_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // The new item is null when the left grid has no current row, for example after it
            // empties. In that case only the current tab's detail grid is cleared.
            DataRowView drv = e.NewItem as DataRowView;

            if (drv == null)
            {
                if (tabMain.SelectedIndex == 0)
                {
                    dataGrid1.ItemsSource = null;
                }
                else
                {
                    dataGrid2.ItemsSource = null;
                }
                return;
            }

            // The balance_side column is converted through sbyte into AccountDrCrType, which
            // decides the sign of the running balance.
            RefreshSheetRights(drv["code"].ToString(), (AccountDrCrType)Convert.ToSByte(drv["balance_side"]));
        }


        /// <summary>
        /// 계정과목 상세 리스트(왼쪽)를 갱신한다
        /// </summary>
        private void RefreshSheetLeft(MjDataGrid _leftDataGrid, MjDateTerm _termDate)
        {
            // Terms longer than one year are refused with a message, and the grid is left
            // unchanged.
            if (_termDate.IsMoreThenOneYear()) { MsgBox.ShowInformation(Properties.Resources.MSG_VIEW_OVER_YEAR); return; }


            //변수초기화
            DataTable dtTable;
            DateTime dtDateFrom = _termDate.SelectedDate1;
            DateTime dtDateTo = _termDate.SelectedDate2;

            this.Cursor = Cursors.Wait;

            //상세 데이터 조회
            StringBuilder sbQuery = new StringBuilder();
            // The joins produce one row per journal detail line, so DISTINCT collapses them to one
            // row per account. The account name comes from the expression that TransTblAlias
            // returns for alias "a".
            sbQuery.AppendFormat("SELECT DISTINCT a.code, {0}.name, a.balance_side, a.cate_code", DbObject.AccountsTable.TransTblAlias("a"));
            sbQuery.Append(" FROM accountbook_m AS m");

            sbQuery.Append(" INNER JOIN accountbook_d d ON m.midx = d.midx");
            sbQuery.Append(" INNER JOIN accounts a ON d.account_code = a.code");
            sbQuery.Append(DbObject.AccountsTable.TransTblJoin("accounts", "a"));
            sbQuery.Append(" INNER JOIN account_category b ON a.cate_code = b.code");

            // Both dates are written as yyyy-MM-dd text, and BETWEEN includes the first and last
            // day.
            sbQuery.AppendFormat(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtDateFrom, dtDateTo);
            sbQuery.AppendFormat(" AND m.ocode = {0}", cmbOffice.SelectedValue);
            // Hidden accounts are left out. Sorting by category and then code groups related
            // accounts together in the list.
            sbQuery.Append(" AND a.hidden = 0");
            sbQuery.Append(" ORDER BY a.cate_code, a.code");
            string strQuery = sbQuery.ToString();

            dtTable = GVar.Db.GetDataTable(strQuery, true);


            _leftDataGrid.ItemsSource = dtTable;
            this.Cursor = Cursors.Arrow;
        }



        /// <summary>
        /// 계정과목 상세 리스트(오른쪽)를 갱신한다
        /// </summary>
        private void RefreshSheetRights(string _accountCode, AccountDrCrType _balanceSide)
        {
            MjDateTerm curTermDate;
            MjDataGrid curDataGrid;
            // The selected tab decides which term picker and which detail grid are used. The same
            // test then picks the daily or the monthly builder.
            if (tabMain.SelectedIndex == 0)
            {
                curTermDate = termDate1;
                curDataGrid = dataGrid1;
            }
            else
            {
                curTermDate = termDate2;
                curDataGrid = dataGrid2;
            }

            // This applies the same one-year limit as the account list. It is checked again here
            // because the detail refresh can be triggered without pressing query.
            if (curTermDate.IsMoreThenOneYear()) { MsgBox.ShowInformation(Properties.Resources.MSG_VIEW_OVER_YEAR); return; }

            this.Cursor = Cursors.Wait;

            DataTable dtTable;
            if (tabMain.SelectedIndex == 0)
            {
                dtTable = RefreshSheetRight1(_accountCode, _balanceSide);
            }
            else
            {
                dtTable = RefreshSheetRight2(_accountCode, _balanceSide);
            }

            curDataGrid.ItemsSource = dtTable;
            this.Cursor = Cursors.Arrow;

            //데이터가 없으면 알림 메시지를 출력한다
            if (dtTable.Rows.Count == 0) { MjWpfForms.FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this); }
        }


        /// <summary>
        /// Builds the daily detail table. The resulting row order is: beginning balance, then one
        /// row per day with entries, followed by any rows that AddMonthlyAccount adds.
        /// </summary>
        private DataTable RefreshSheetRight1(string _accountCode, AccountDrCrType _balanceSide)
        {
            //상세 데이터 조회
            DataTable dtTable;
            StringBuilder sbQuery = new StringBuilder();
            // The date is cast to CHAR so that dealdate is a text column. That lets
            // AddBeginningBalance store its label text in the same column.
            sbQuery.Append("SELECT CAST(m.dealdate AS CHAR) AS dealdate");
            sbQuery.Append(", SUM(dr_amt) AS debit, SUM(cr_amt) AS credit");
            sbQuery.Append(" FROM accountbook_m m");

            sbQuery.Append(" INNER JOIN accountbook_d d ON m.midx = d.midx");

            sbQuery.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", termDate1.Text1, termDate1.Text2);
            sbQuery.AppendFormat(" AND m.ocode = {0}", cmbOffice.SelectedValue);

            // A code counts as a parent account when the characters from index 3 onward are "00".
            // For example, with the checkbox ticked, "10100" becomes LIKE '101%', which matches
            // "10100", "10101" and so on. "10101" is always matched exactly. Codes must be at
            // least three characters long, or Substring throws.
            if (chkSumChildAccount1.IsChecked == true && _accountCode.Substring(3) == "00")
            {
                sbQuery.AppendFormat(" AND d.account_code LIKE '{0}%'", EscapeSqlText(_accountCode.Substring(0, 3)));
            }
            else
            {
                sbQuery.AppendFormat(" AND d.account_code = '{0}'", EscapeSqlText(_accountCode));
            }

            // The customer filter is applied only when the find box holds a code.
            if (fbAcntCustomer1.Code != String.Empty)
            {
                sbQuery.AppendFormat(" AND d.ac_ccode = '{0}'", EscapeSqlText(fbAcntCustomer1.Code));
            }
            // Grouping by date gives one row per day that has entries. Days without entries do not
            // appear in the daily view.
            sbQuery.Append(" GROUP BY m.dealdate");
            sbQuery.Append(" ORDER BY m.dealdate");
            string strQuery = sbQuery.ToString();

            dtTable = GVar.Db.GetDataTable(strQuery, true);

            //필드를 추가한다
            dtTable.Columns.Add("balance", typeof(double));        //잔액
            // The beginning row gets rowtype 0. Rows from the query are not given a rowtype value
            // here.
            dtTable.Columns.Add("rowtype", typeof(sbyte));         //0:전일이월(항목명을 '전일이월(기초잔액)'으로 표시, 1:일반항목


            //잔액을 계산하고 누계잔액 데이터를 추가한다
            AddBeginningBalance(dtTable, _accountCode, _balanceSide, termDate1.SelectedDate1, (chkSumChildAccount1.IsChecked == true), fbAcntCustomer1.Code);
            CalcBalance(dtTable, _balanceSide);
            // This passes debit and credit as the columns to total, keyed on dealdate, with two
            // resource labels. It runs after CalcBalance, so any rows it adds receive no balance
            // value from this method.
            DbObject.AccountBookMstTable.AddMonthlyAccount(dtTable, "dealdate", new String[] { "debit", "credit" }, "dealdate", Properties.Resources.Str06862, Properties.Resources.Str06863);
            // Accepting changes marks every added and edited row as unchanged before the table is
            // bound to the grid.
            dtTable.AcceptChanges();

            return dtTable;
        }

        private DataTable RefreshSheetRight2(string _accountCode, AccountDrCrType _balanceSide)
        {
            //상세 데이터 조회
            DataTable dtTable;
            StringBuilder sbQuery = new StringBuilder();
            // DATE_FORMAT produces zero-padded "yyyy-MM" text. That is the same format
            // AddEmptyMonths uses, so Rows.Find can match the query rows.
            sbQuery.Append("SELECT CAST(DATE_FORMAT(m.dealdate, '%Y-%m') AS CHAR) AS dealdate");
            sbQuery.Append(", SUM(dr_amt) AS debit, SUM(cr_amt) AS credit");
            sbQuery.Append(" FROM accountbook_m m");

            sbQuery.Append(" INNER JOIN accountbook_d d ON m.midx = d.midx");

            sbQuery.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", termDate2.Text1, termDate2.Text2);
            sbQuery.AppendFormat(" AND m.ocode = {0}", cmbOffice.SelectedValue);

            if (chkSumChildAccount2.IsChecked == true && _accountCode.Substring(3) == "00")
            {
                sbQuery.AppendFormat(" AND d.account_code LIKE '{0}%'", EscapeSqlText(_accountCode.Substring(0, 3)));
            }
            else
            {
                sbQuery.AppendFormat(" AND d.account_code = '{0}'", EscapeSqlText(_accountCode));
            }

            if (fbAcntCustomer2.Code != String.Empty)
            {
                sbQuery.AppendFormat(" AND d.ac_ccode = '{0}'", EscapeSqlText(fbAcntCustomer2.Code));
            }

            sbQuery.Append(" GROUP BY DATE_FORMAT(m.dealdate, '%Y-%m')");
            // Ordering by the first column sorts the month strings, and zero-padding makes that
            // order chronological.
            sbQuery.Append(" ORDER BY 1");
            string strQuery = sbQuery.ToString();

            dtTable = GVar.Db.GetDataTable(strQuery, true);
            // A primary key on dealdate is required by Rows.Find in AddEmptyMonths.
            GVar.Db.CreateTablePrimaryKey(dtTable, new string[]{"dealdate"});

            //필드를 추가한다
            dtTable.Columns.Add("balance", typeof(double));        //잔액
            dtTable.Columns.Add("rowtype", typeof(sbyte));         //0:전일이월(항목명을 '전일이월(기초잔액)'으로 표시, 1:일반항목

            //금액이 0원인 월도 전부 표시 하도록
            AddEmptyMonths(dtTable, termDate2.SelectedDate1, termDate2.SelectedDate2);

            //잔액을 계산하고 누계잔액 데이터를 추가한다
            AddBeginningBalance(dtTable, _accountCode, _balanceSide, termDate2.SelectedDate1, (chkSumChildAccount2.IsChecked == true), fbAcntCustomer2.Code);
            CalcBalance(dtTable, _balanceSide);
            dtTable.AcceptChanges();

            return dtTable;
        }


        //쿼리 문자열에 넣을 값의 특수문자를 이스케이프한다
        private static string EscapeSqlText(string _value)
        {
            // Null is returned unchanged. Backslashes are doubled and single quotes doubled, so
            // a'b\c becomes a''b\\c inside the quoted literal.
            if (_value == null) { return _value; }
            return _value.Replace("\\", "\\\\").Replace("'", "''");
        }


        //발생기간에 생성된 데이터가 비어 있는 월을 추가한다.
        private void AddEmptyMonths(DataTable _dtTable, DateTime _beginDate, DateTime _endDate)
        {
            // index is the position the current month should occupy. This relies on the query rows
            // being sorted ascending with one row per month. Example: for a four-month term with
            // data only in months 1 and 3, month 2 is inserted at index 1 and month 4 at index 3,
            // which keeps the table in order.
            DateTime curDate = _beginDate;
            int index = 0;

            while (curDate <= _endDate)
            {
                string findDealDate = curDate.ToString("yyyy-MM");
                if (_dtTable.Rows.Find(findDealDate) == null)
                {
                    //해당 날짜로 match되는 행이 없으면 새 행 추가
                    DataRow dr = _dtTable.NewRow();
                    // Inserted months carry only dealdate. Their debit and credit stay DBNull,
                    // which CalcBalance reads as zero, so the balance carries forward unchanged
                    // through empty months.
                    dr["dealdate"] = curDate.ToString("yyyy-MM");
                    _dtTable.Rows.InsertAt(dr, index);
                }

                curDate = curDate.AddMonths(1);
                index++;
            }
        }
        


        //전일이월(기초잔액)을 추가한다
        private void AddBeginningBalance(DataTable _dtTable, string _accountCode, AccountDrCrType _balanceSide, DateTime _beginDate, bool _isSumChild, string _acntCustomerCode)
        {
            double dbDebit, dbCredit;

            // With no customer selected, the opening figures are taken for the account as a whole.
            // Otherwise they are restricted to the chosen customer. Both calls receive the same
            // office, balance side and child-account flag as the detail query.
            if (_acntCustomerCode == String.Empty)
            {
                DbObject.AccountBookMstTable.GetAccountBeginningBalance(GVar.Db, _beginDate, _accountCode, (int)cmbOffice.SelectedValue, _balanceSide, _isSumChild, out dbDebit, out dbCredit);
            }
            else
            {
                DbObject.AccountBookMstTable.GetCustomerBeginningBalance(GVar.Db, _beginDate, _acntCustomerCode, _accountCode, (int)cmbOffice.SelectedValue, _balanceSide, _isSumChild, out dbDebit, out dbCredit);
            }

            DataRow dr = _dtTable.NewRow();
            // The label text goes into the dealdate column, and position 0 puts it above every
            // dated row. Its debit and credit are the opening figures, which CalcBalance then nets
            // into the first balance.
            dr["dealdate"] = Properties.Resources.Str06877;
            dr["rowtype"] = 0;                                      //0:전일이월(기초잔액)
            dr["debit"] = dbDebit;
            dr["credit"] = dbCredit;
            _dtTable.Rows.InsertAt(dr, 0);
        }


        //잔액을 계산한다
        private void CalcBalance(DataTable _dtTable, AccountDrCrType _balanceSide)
        {
            double dbDebit, dbCredit;
            double dbBalance = 0;

            // For debit-side accounts the balance grows by debit minus credit, and for other
            // accounts it grows by credit minus debit. Each row's balance is the running total
            // from row 0 down to that row.
            if (_balanceSide == AccountDrCrType.Debit)
            {
                foreach (DataRow dr in _dtTable.Rows)
                {
                    // DBNull becomes 0. Any other value is unboxed as double, so the debit and
                    // credit columns returned by the query must be of type double.
                    dbDebit = Convert.IsDBNull(dr["debit"]) ? 0 : (double)dr["debit"];
                    dbCredit = Convert.IsDBNull(dr["credit"]) ? 0 : (double)dr["credit"];
                    dbBalance += dbDebit - dbCredit;        //차변 잔액
                    dr["balance"] = dbBalance;
                }
            }
            else
            {
                foreach (DataRow dr in _dtTable.Rows)
                {
                    dbDebit = Convert.IsDBNull(dr["debit"]) ? 0 : (double)dr["debit"];
                    dbCredit = Convert.IsDBNull(dr["credit"]) ? 0 : (double)dr["credit"];
                    dbBalance += dbCredit - dbDebit;        //대변 잔액
                    dr["balance"] = dbBalance;
                }
            }
        }


        /// <summary>
        /// 인쇄 버튼
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing requires the print permission flag. Without it, a message is shown and
            // nothing is printed.
            if (GVar.Auth.GetValue("(GV)PrintYn") == false) { MsgBox.ShowInformation(Properties.Resources.Str11068); return; }

            TabItem ti = (TabItem)tabMain.SelectedItem;

            DataRowView dv;
            string strAcntCode = String.Empty;
            string strAcntName = String.Empty;
            MjDataGrid curDg;
            MjDateTerm curDt;
            if (tabMain.SelectedIndex == 0)
            {
                dv = dataGridLeft1.GetFocusedRow() as DataRowView;
                curDg = dataGrid1;
                curDt = termDate1;
            }
            else
            {
                dv = dataGridLeft2.GetFocusedRow() as DataRowView;
                curDg = dataGrid2;
                curDt = termDate2;
            }

            // With no focused account row, the header's account code and name are left empty.
            if (dv != null)
            {
                strAcntCode = dv["code"].ToString();
                strAcntName = dv["name"].ToString();
            }


            MjDataGridPrintContent content = new MjDataGridPrintContent();
            content.Header.Title = String.Format("{0}({1})", Title, ti.Header.ToString());
            // The office text is expected to look like "[code] name". Skipping past "]" and the
            // following space leaves just the name.
            content.Header.LeftText = cmbOffice.Text.Substring(cmbOffice.Text.IndexOf("]") + 2);

            // The centre header shows the current tab's term text together with the account code
            // and name.
            content.Header.CenterText = String.Format(Properties.Resources.Str06803, curDt.Text1, curDt.Text2, strAcntCode, strAcntName);

            curDg.PrintDialog(content, false);
        }




        /// <summary>
        /// 엑셀 버튼
        /// </summary>
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            MjDataGrid curDg;
            if (tabMain.SelectedIndex == 0)
            {
                curDg = dataGrid1;
            }
            else
            {
                curDg = dataGrid2;
            }

            // Only the current tab's detail grid is exported.
            GMod.ExportToExcel(curDg, false);
        }



        /// <summary>
        /// 닫기 버튼
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }



        /// <summary>
        /// 지점 선택이 변경될 때
        /// </summary>
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The handler does nothing unless one item replaced another. For example, the first
            // selection made while the combo is filled removes nothing, so no query runs during
            // initialization.
            if (e.RemovedItems.Count == 0 || e.AddedItems.Count == 0) { return; }

            // The new office code is read from the added row through the combo's value path,
            // because SelectedValue may not yet reflect the change.
            int ocode = (int)(e.AddedItems[0] as DataRowView)[cmbOffice.SelectedValuePath];

            ((AcntCustomersFindWindow.Params)fbAcntCustomer1.Parms).Ocode = ocode;
            // Any chosen customer is cleared, because the find boxes now search the new office.
            fbAcntCustomer1.ClearTextAndCode();

            ((AcntCustomersFindWindow.Params)fbAcntCustomer2.Parms).Ocode = ocode;
            fbAcntCustomer2.ClearTextAndCode();

            //현재 지점선택 컨트롤이 변경되는 중이면 현재 이벤트에서 빠져 나간다
            if (ocode != (int)cmbOffice.SelectedValue) { return; }

            ControlsUtil.PerformClick(btnQuery);
        }




        /// <summary>
        /// 탭이 선택 될 때
        /// </summary>
        private void tabMain_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }



        /// <summary>
        /// 거래처 계정 찾기 완료시
        /// </summary>
        private void findbox_AfterFind(object sender, bool succ)
        {
            // After a successful search, the detail is rebuilt for the focused account in the
            // current tab using the new customer filter. Nothing happens if no account is focused.
            if (succ == false) { return; }

            MjDataGrid curLeftDg = (tabMain.SelectedIndex == 0) ? dataGridLeft1 : dataGridLeft2;
            DataRowView dv = curLeftDg.GetFocusedRow() as DataRowView;
            if (dv == null) { return; }

            RefreshSheetRights(dv["code"].ToString(), (AccountDrCrType)Convert.ToSByte(dv["balance_side"]));
        }

        /// <summary>
        /// 하위계정포함 체크버튼 클릭시
        /// </summary>
        private void chkSumChildAccount_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Toggling the child-account option rebuilds the detail for the focused account,
            // because both the query and the beginning balance depend on it.
            MjDataGrid curLeftDg = (tabMain.SelectedIndex == 0) ? dataGridLeft1 : dataGridLeft2;
            DataRowView dv = curLeftDg.GetFocusedRow() as DataRowView;
            if (dv == null) { return; }

            RefreshSheetRights(dv["code"].ToString(), (AccountDrCrType)Convert.ToSByte(dv["balance_side"]));
        }
    }
}
