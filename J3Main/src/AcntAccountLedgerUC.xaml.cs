/*
 * Shows an accounting ledger for one account. The left grid lists accounts, and the right grid
 * lists that account's voucher lines for a chosen office, period and optional customer. Choosing a
 * left row calls RefreshSheetRights, which loads the detail lines, puts a beginning-balance row
 * first, computes a running balance and then appends monthly rows. When the form is opened with
 * Params, Window_Loaded applies the conditions and Window_ContentRendered loads only that one
 * account into the left grid. Otherwise the Query button (or F5) fills the left grid from the
 * yearly master and the period's postings. The two left-grid loaders share m_dtTableLeft, and each
 * disposes the previous table before replacing it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjWpfControls;
using MjWpfForms;
using J3Main.Modules;
using J3Main.DbObject;
using J3Main.UserControls;
using J3Main.Properties;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using MjLib;

namespace J3Main
{
    /// <summary>
    /// 계정별원장조회(계정기준)
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class AcntAccountLedgerUC : MdiChildCommon
    {
        //--------------------------------------------------------------------------

        IConfigManager m_cfgForm;
        IConfigManager m_cfgGrid;
        /// <summary>
        /// Holds the table currently bound to the left grid. RefreshSheetLeft and
        /// RefreshSheetLeftAcnt both dispose it before assigning a new one.
        /// </summary>
        System.Data.DataTable m_dtTableLeft = null;

        /// <summary>
        /// Initial search conditions passed in by a caller. DateFrom and DateTo default to today,
        /// AccountCode defaults to empty, and the child-account sum option defaults to off.
        /// </summary>
        public class Params
        {
            /// <summary>
            /// A value of 0 means "use the logged-in user's office". Both SetConditions and
            /// InitControls apply this rule.
            /// </summary>
            public int OfficeCode;
            public DateTime DateFrom;
            public DateTime DateTo;
            public string AccountCode;
            public bool IsSumChildAccount;

            public Params()
            {
                DateFrom = DateTime.Today;
                DateTo = DateTime.Today;
                AccountCode = string.Empty;
                IsSumChildAccount = false;
            }
        }
        /// <summary>
        /// Stays null when the parameterless constructor is used. In that case the form starts on
        /// the current month, and nothing is loaded until the user queries.
        /// </summary>
        Params m_initParm; 

        //--------------------------------------------------------------------------

        public AcntAccountLedgerUC()
        {
            InitializeComponent();
            // The form config's ID is used as the key for the grid config, so the two configs must
            // be created in this order.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        //--------------------------------------------------------------------------

        public AcntAccountLedgerUC(Params _pa) : this()
        {
            // Stored here and applied later, in InitControls and Window_ContentRendered, because
            // the controls are not ready inside the constructor.
            m_initParm = _pa;
        }

        //--------------------------------------------------------------------------

        public void ConditionRefresh(Params _pa)
        {
            // SetConditions does not touch the account code, so the code is passed separately to
            // the single-account loader.
            SetConditions(_pa);

            RefreshSheetLeftAcnt(dataGridLeft1, _pa.AccountCode);
        }
        
        //--------------------------------------------------------------------------

        /// <summary>
        /// 각 검색조건 세팅
        /// </summary>
        public void SetConditions(Params _pa)
        {
            // An OfficeCode of 0 falls back to the login user's office, which matches the rule
            // used when the combo is first filled.
            if (_pa.OfficeCode == 0)
            {
                cmbOffice.SelectedValue = GVar.LoginUser.OfficeCode;
            }
            else
            {
                cmbOffice.SelectedValue = _pa.OfficeCode;
            }
            termDate1.SelectedDate1 = _pa.DateFrom;
            termDate1.SelectedDate2 = _pa.DateTo;
            chkSumChildAccount.IsChecked = _pa.IsSumChildAccount;
        }

        //--------------------------------------------------------------------------
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Closes the form when the shared loading step or the control setup fails.
            if (!InitControls())
            {
                Close();
                return;
            }
        }

        //--------------------------------------------------------------------------

        bool InitControls()
        {
            // When the shared load step fails, the form is not set up any further, and
            // Window_Loaded closes it.
            if (!LoadedCommon(m_cfgForm))
            {
                return false;
            }

            // The initial selection follows the same rule as SetConditions. If no Params were
            // given, or OfficeCode is 0, the login office is selected.
            FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false), FillComboBoxUtil.TopItemType.NONE, (m_initParm == null || m_initParm.OfficeCode == 0) ? GVar.LoginUser.OfficeCode : m_initParm.OfficeCode);


            // Only administrators can switch the office. Everyone else is fixed to the preselected
            // office.
            if (!GVar.LoginUser.IsAdmin)
            {
                cmbOffice.IsEnabled = false;
            }

            // The customer finder is limited to the selected office. cmbOffice_SelectionChanged
            // updates this Ocode later when the office changes.
            AcntCustomersFindWindow.Params parm = new AcntCustomersFindWindow.Params("");
            parm.Ocode = (int)cmbOffice.SelectedValue;
            fbAcntCustomer.Parms = parm;
            
            // 스프레드 초기화
            InitSpreadRight(dataGrid1);
            InitSpreadLeft(dataGridLeft1);

            // With Params, the dates, office and checkbox come from the caller. Without them, the
            // period defaults to the current month.
            if (m_initParm != null) 
            {
                SetConditions(m_initParm);
            }
            else
            {
                termDate1.ThisMonth();
            }
            
            return true;
        }

        //--------------------------------------------------------------------------

        void InitSpreadRight(MjDataGrid _grid)
        {
            // The debit, credit and running-balance columns use the configured number of amount
            // decimals.
            _grid.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
            _grid.SetColumnTypeNumber("dr_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true);
            _grid.SetColumnTypeNumber("cr_amt", GVar.ConfigDB.OptAmtDecNum, false, false, true);
            _grid.SetColumnTypeNumber("balance", GVar.ConfigDB.OptAmtDecNum, false, false, true);
        }

        //--------------------------------------------------------------------------

        void InitSpreadLeft(MjDataGrid _grid)
        {
            _grid.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
        }

        //--------------------------------------------------------------------------

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The permission check runs after rendering. A user without view/use rights has the
            // form closed before any data is loaded.
            if (!GVar.Auth.CheckAuth(GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }
            
            // When the form is opened with Params, the left grid shows only the requested account,
            // not the full query result.
            if (m_initParm != null) 
            {
                RefreshSheetLeftAcnt(dataGridLeft1, m_initParm.AccountCode);
            }
        }

        //--------------------------------------------------------------------------

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves the form settings and then both grid layouts, so the next opening restores
            // them.
            ClosingCommon(m_cfgForm);
            
            dataGrid1.MjSaveLayout();
            dataGridLeft1.MjSaveLayout();
        }

        //--------------------------------------------------------------------------

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F5, F7, F8 and Esc act only when no modifier key is held. Each one triggers its
            // button, and e.Handled stops the key from going any further.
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

        //--------------------------------------------------------------------------

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Rebuilds only the left account list. The right grid refreshes once the current left
            // row changes.
            RefreshSheetLeft(dataGridLeft1, termDate1);
        }

        //--------------------------------------------------------------------------

        private void dataGridLeft_CurrentItemChanged(object sender, DevExpress.Xpf.Grid.CurrentItemChangedEventArgs e)
        {
            // NewItem is not a DataRowView when the grid loses its current row, for example after
            // ItemsSource is replaced. Such events are ignored.
            DataRowView dr = e.NewItem as System.Data.DataRowView;
            if (dr == null) 
            {
                return;
            }

            // balance_side is converted to sbyte and then to AccountDrCrType. It decides whether
            // the running balance is debit minus credit or credit minus debit.
            RefreshSheetRights(dr["code"].ToString(), (AccountDrCrType)Convert.ToSByte(dr["balance_side"]));
        }

        //--------------------------------------------------------------------------

        /// <summary>
        /// SQL 문자열 리터럴용 값 이스케이프
        /// </summary>
        static string SqlText(string _value)
        {
            // Doubles every single quote so the value can sit inside a quoted SQL literal, for
            // example O'Neil becomes O''Neil. A null value becomes an empty string.
            return _value == null ? string.Empty : _value.Replace("'", "''");
        }

        //--------------------------------------------------------------------------

        /// <summary>
        /// 계정과목 목록 조회
        /// </summary>
        void RefreshSheetLeft(MjDataGrid _leftDataGrid,  MjWpfControls.MjDateTerm _termDate)
        {
            DateTime dt1 = _termDate.SelectedDate1;
            DateTime dt2 = _termDate.SelectedDate2;

            // 대기 마우스
            this.Cursor = Cursors.Wait;

            // 시작 쿼리
            StringBuilder sb = new StringBuilder();

            // 회계 마스터
            string tableName = fbAcntCustomer.Code == string.Empty ? "account_yearly_bs" : "account_yearly_cust";

            // The first half reads accounts from the yearly master. That is account_yearly_bs
            // without a customer filter, and account_yearly_cust with one.
            sb.AppendFormat("SELECT a.code, {0}.name, a.balance_side, a.cate_code, a.is_extra", AccountsTable.TransTblAlias("a"));
            sb.AppendFormat(" FROM ({0} AS m", tableName);
            sb.Append(" INNER JOIN accounts a ON m.account_code = a.code)");
            sb.Append(AccountsTable.TransTblJoin("accounts", "a"));
            sb.Append(" INNER JOIN account_category b ON a.cate_code = b.code");
            // The yearly master is read for the year before the period's start year. A period
            // starting in year N selects rows where yyyy is N-1.
            sb.AppendFormat(" WHERE m.yyyy = {0}", dt1.Year - 1);
            sb.AppendFormat(" AND m.ocode = {0}", cmbOffice.SelectedValue);
            // This account code and hidden accounts are excluded in both halves of the UNION.
            sb.Append(" AND a.code <> '10100'");
            sb.Append(" AND a.hidden = 0");
            if (fbAcntCustomer.Code != string.Empty) 
            {
                sb.AppendFormat(" AND m.ac_ccode = '{0}'", SqlText(fbAcntCustomer.Code));
            }

            // 유니언
            sb.Append(" UNION ");

            // 회계 상세
            sb.AppendFormat("SELECT DISTINCT a.code, {0}.name, a.balance_side, a.cate_code, a.is_extra", AccountsTable.TransTblAlias("a"));
            // The second half adds every account that has postings in the period. UNION removes
            // duplicates, so an account found in both halves appears once.
            sb.Append(" FROM ((accountbook_m AS m");
            sb.Append(" INNER JOIN accountbook_d d ON m.midx = d.midx)");
            sb.Append(" INNER JOIN accounts a ON d.account_code = a.code)");
            sb.Append(AccountsTable.TransTblJoin("accounts", "a"));
            sb.Append(" INNER JOIN account_category b ON a.cate_code = b.code");
            // The start and end dates are formatted as yyyy-MM-dd, and BETWEEN includes both ends.
            sb.AppendFormat(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dt1, dt2);
            sb.AppendFormat(" AND m.ocode = {0}", cmbOffice.SelectedValue);
            sb.Append(" AND a.code <> '10100'");
            sb.Append(" AND a.hidden = 0");
            if (fbAcntCustomer.Code != string.Empty)
            {
                sb.AppendFormat(" AND d.ac_ccode = '{0}'", SqlText(fbAcntCustomer.Code));
            }
            // Sorts by the 4th column (cate_code), then by the 1st (code), so accounts are grouped
            // by category.
            sb.Append(" ORDER BY 4, 1");

            string s = sb.ToString();

            // 테이블
            if (m_dtTableLeft != null)
            {
                // The old table is disposed before the new one replaces it as the grid's
                // ItemsSource.
                m_dtTableLeft.Dispose();
            }
            m_dtTableLeft = GVar.Db.GetDataTable(s);

            // 데이터 테이블 세팅
            _leftDataGrid.ItemsSource = m_dtTableLeft;

            // 기본 마우스
            this.Cursor = Cursors.Arrow;
        }

        //--------------------------------------------------------------------------

        /// <summary>
        /// 계정과목 목록 조회
        /// </summary>
        void RefreshSheetLeftAcnt(MjDataGrid _leftDataGrid, string _filterAcntCode)
        {

            // 대기 마우스
            this.Cursor = Cursors.Wait;

            // 시작 쿼리
            StringBuilder sb = new StringBuilder();

            // 회계 상세
            sb.AppendFormat("SELECT a.code, {0}.name, a.balance_side, a.cate_code, a.is_extra", AccountsTable.TransTblAlias("a"));
            sb.Append(" FROM accounts a");
            sb.Append(AccountsTable.TransTblJoin("accounts", "a"));
            // Selects exactly one account. An unknown code gives an empty table, so the left grid
            // is empty and the right grid is not refreshed.
            sb.AppendFormat(" WHERE a.code = '{0}'", SqlText(_filterAcntCode));

            string s = sb.ToString();

            // 테이블
            if (m_dtTableLeft != null)
            {
                m_dtTableLeft.Dispose();
            }            
            m_dtTableLeft = GVar.Db.GetDataTable(s);

            // 데이터 테이블 세팅
            _leftDataGrid.ItemsSource = m_dtTableLeft;

            // 기본 마우스
            this.Cursor = Cursors.Arrow;
        }

        //--------------------------------------------------------------------------

        /// <summary>
        /// 계정과목별 회계 상세 내역
        /// </summary>
        /// <param name="_accountCode"></param>
        /// <param name="_balanceSide"></param>
        void RefreshSheetRights(string _accountCode, AccountDrCrType _balanceSide)
        {
            // Only one detail view exists. This method passes straight through to
            // RefreshSheetRight1.
            RefreshSheetRight1(_accountCode, _balanceSide);
        }

        //--------------------------------------------------------------------------

        void RefreshSheetRight1(string _accountCode, AccountDrCrType _balanceSide)
        {
            // 대기 마우스
            this.Cursor = Cursors.Wait;

            // 시작 쿼리
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT m.midx, m.dealdate");
            sb.Append(", d.seq, d.brief_cont, d.dr_amt, d.cr_amt");
            sb.Append(", d.ac_ccode, c.co_name");
            sb.Append(", c20.name AS slip_type_name");
            sb.Append(", e.name AS charge_name");
            sb.Append(", r.remarks AS remarks_rec");
            sb.Append(", p.remarks AS remarks_pay");
            sb.Append(" FROM accountbook_m m");
            sb.Append(" INNER JOIN accountbook_d d ON m.midx = d.midx");
            // Slip type names come from the code dictionary, category 20. These are inner joins,
            // so a line whose slip_type or charge_code has no match is left out.
            sb.Append(" INNER JOIN " + GMod.GetTransTable("code_dictionary") + " c20 ON (d.slip_type=c20.code AND c20.cate_code=20" + GMod.GetTransWhr("c20") + ")");
            sb.Append(" INNER JOIN employees e ON d.charge_code=e.code");
            sb.Append(" LEFT JOIN account_cust c ON d.ac_ccode = c.code");
            sb.Append(" LEFT JOIN receive r ON r.accountbook_code = m.midx");
            // Receipt and payment remarks are left joins on the voucher master. A voucher with no
            // receipt or payment still appears, with null remarks.
            sb.Append(" LEFT JOIN payment p ON p.accountbook_code = m.midx");

            // WHERE 일자 조건
            sb.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", termDate1.Text1, termDate1.Text2);

            // WHERE 사업장 조건
            sb.AppendFormat(" AND m.ocode = {0}", cmbOffice.SelectedValue);

            // WHERE 계정과목 조건
            if ((chkSumChildAccount.IsChecked == true) && (_accountCode.Substring(3) == "00"))
            {
                // With child summing on and a code whose part from index 3 is "00", all codes
                // sharing the first three characters are matched. For example, 12300 with the box
                // checked becomes LIKE '123%'.
                sb.AppendFormat(" AND d.account_code LIKE '{0}%'", SqlText(_accountCode.Substring(0, 3)));
            }
            else
            {
                // In every other case, only the exact account code is matched.
                sb.AppendFormat(" AND d.account_code = '{0}'", SqlText(_accountCode));
            }

            // WHERE 거래처 조건
            if (fbAcntCustomer.Code != string.Empty)
            {
                sb.AppendFormat(" AND d.ac_ccode = '{0}'", SqlText(fbAcntCustomer.Code));
            }

            // 정렬
            sb.Append(" ORDER BY m.dealdate, m.midx, d.seq");

            string s = sb.ToString();

            //데이터 테이블
            DataTable dataTable = GVar.Db.GetDataTable(s);
            // balance and rowtype are added after the load, so every queried row has them as
            // DBNull. Next, the beginning-balance row is inserted first, and the running balance
            // is computed. Monthly rows are appended last, so the balance loop covers only the
            // beginning row and the detail lines.
            dataTable.Columns.Add("balance", typeof(double));
            dataTable.Columns.Add("rowtype", typeof(sbyte));

            // 전기 이월 추가
            AddBeginningBalance(dataTable, _accountCode, _balanceSide, termDate1.SelectedDate1);

            // 잔액 계산
            CalcBalance(dataTable, _balanceSide);

            // 월계 / 누계 추가
            AccountBookMstTable.AddMonthlyAccount(dataTable, "dealdate", new string[] { "dr_amt", "cr_amt" }, "brief_cont", Properties.Resources.Str06801, Properties.Resources.Str06802);

            // 커밋
            dataTable.AcceptChanges();           

            // 데이터 테이블 세팅
            dataGrid1.ItemsSource = dataTable;

            // 조회 결과 없음 안내
            if (dataTable.Rows.Count == 0)
            {
                // When there are no rows, a short floating message is shown that closes itself
                // after 1000 ms.
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, this, false, 1000);
            }

            // 기본 마우스
            this.Cursor = Cursors.Arrow;
        }

        //--------------------------------------------------------------------------

        void AddBeginningBalance(DataTable _dtTable, string _accountCode, AccountDrCrType _balanceSide, DateTime _beginDate)
        {
            double balanceDrAmt, balanceCrAmt;
            // The same child-account option used in the detail query is passed on, so the opening
            // balance covers the same set of accounts.
            bool isSum = chkSumChildAccount.IsChecked.GetValueOrDefault();
            // Without a customer, the balance is the account's total for the office. With a
            // customer, it is restricted to that customer.
            if (fbAcntCustomer.Code == string.Empty)
            {
                AccountBookMstTable.GetAccountBeginningBalance(GVar.Db, _beginDate, _accountCode, (int)cmbOffice.SelectedValue, _balanceSide, isSum, out balanceDrAmt, out balanceCrAmt);
            }
            else 
            {
                // 거래처별 조건
                AccountBookMstTable.GetCustomerBeginningBalance(GVar.Db, _beginDate, fbAcntCustomer.Code, _accountCode, (int)cmbOffice.SelectedValue, _balanceSide, isSum, out balanceDrAmt, out balanceCrAmt);
            }

            // 현재 잔액 행 추가
            DataRow dr = _dtTable.NewRow();
            // This row has rowtype 0 and no midx. ShowAcntBook uses that to refuse to open it as a
            // voucher.
            dr["brief_cont"] = Properties.Resources.Str05055;
            dr["rowtype"] = (sbyte)0;
            dr["dr_amt"] = balanceDrAmt;
            dr["cr_amt"] = balanceCrAmt;
            // InsertAt(0) puts the opening balance at the top, so CalcBalance starts its running
            // total from it.
            _dtTable.Rows.InsertAt(dr, 0);
        }

        //--------------------------------------------------------------------------

        /// <summary>
        /// 잔액 계산
        /// </summary>
        void CalcBalance(DataTable _dtTable, AccountDrCrType _balanceSide)
        {
            double drAmt;
            double crAmt;
            double res = 0;

            // The literal 0 compares against the enum's zero value, which is the debit-balance
            // case. Every other value takes the credit branch.
            if (_balanceSide == 0) //  차변잔액
            {
                foreach (DataRow dr in _dtTable.Rows)
                {
                    drAmt = dr["dr_amt"] == DBNull.Value ? 0D : (double)dr["dr_amt"];
                    crAmt = dr["cr_amt"] == DBNull.Value ? 0D : (double)dr["cr_amt"];

                    // Null amounts count as 0. For example, a beginning row with debit 1000 and
                    // credit 200 gives 800, and a later line with credit 300 then gives 500.
                    res = res + (drAmt - crAmt);

                    dr["balance"] = res;
                }
            }
            else  // 대변잔액
            {
                foreach (DataRow dr in _dtTable.Rows)
                {
                    drAmt = dr["dr_amt"] == DBNull.Value ? 0D : (double)dr["dr_amt"];
                    crAmt = dr["cr_amt"] == DBNull.Value ? 0D : (double)dr["cr_amt"];

                    // The credit side mirrors the debit side. The same rows would give -800 and
                    // then -500.
                    res = res + (crAmt - drAmt);

                    dr["balance"] = res;
                }
            }
        }

        //--------------------------------------------------------------------------

        /// <summary>
        /// 출력
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing stops with a message when the user lacks the print permission value.
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068, "");
                return;
            }

            string code = string.Empty;
            string name = string.Empty;
            DataRowView dr = dataGridLeft1.GetFocusedRow() as DataRowView;
            var dataGrid = dataGrid1;
            var termDate = termDate1;
            
            if (dr != null)
            {
                code = dr["code"].ToString();
                name = dr["name"].ToString();
            }

            MjDataGridPrintContent dcont = new MjDataGridPrintContent();
            dcont.Header.Title = String.Format("{0}", Title);
            // Takes the office combo text after the first "]", skipping one more character, as the
            // header's left text.
            dcont.Header.LeftText = cmbOffice.Text.Substring(cmbOffice.Text.IndexOf("]") + 2);
            // Code and name come from the focused left row, and they stay empty when no row is
            // focused.
            dcont.Header.CenterText = string.Format(Properties.Resources.Str06803, termDate.Text1, termDate.Text2, code, name);
            dataGrid.PrintDialog(dcont);
        }


        //--------------------------------------------------------------------------

        //  단축키 Excel
        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }
        
        //--------------------------------------------------------------------------

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        //--------------------------------------------------------------------------

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores the combo's first selection and a cleared selection. Only a real switch from
            // one office to another goes on.
            if (e.RemovedItems.Count == 0 || e.AddedItems.Count == 0)
            {
                return;
            }

            // The newly chosen office code is read from the added row, using the combo's
            // SelectedValuePath.
            int selOffice = (int)((DataRowView)e.AddedItems[0])[cmbOffice.SelectedValuePath];
            
            ((AcntCustomersFindWindow.Params)fbAcntCustomer.Parms).Ocode = selOffice;
            fbAcntCustomer.ClearTextAndCode();
           
            // The customer finder is moved to the new office and cleared in every case. The query
            // is re-run only when the combo's SelectedValue already equals the added office.
            if (selOffice != (int)cmbOffice.SelectedValue)
            {
                return;
            }

            // Clicking the button re-runs the left list, using the office just chosen and no
            // customer filter.
            ControlsUtil.PerformClick(btnQuery);
        }

        //--------------------------------------------------------------------------

        private void findbox_AfterFind(object sender, bool succ)
        {
            if (succ == false)
            {
                return;
            }

            // A successful customer search refreshes only the right grid for the focused account.
            // The left list is not re-queried.
            DataRowView dr = dataGridLeft1.GetFocusedRow() as DataRowView;
            if (dr == null) 
            {
                return;
            }

            // The right grid is re-queried with the new customer filter, both for the detail lines
            // and for the beginning balance.
            RefreshSheetRights(dr["code"].ToString(), (AccountDrCrType)Convert.ToSByte(dr["balance_side"]));
        }

        //--------------------------------------------------------------------------
        private void chkSumChildAccount_Click(object sender, RoutedEventArgs e)
        {
            // Toggling child-account summing re-runs the detail view for the focused account, so
            // both the LIKE filter and the opening balance follow the new setting.
            DataRowView dr = dataGridLeft1.GetFocusedRow() as DataRowView;
            if (dr == null)
            {
                return;
            }

            RefreshSheetRights(dr["code"].ToString(), (AccountDrCrType)Convert.ToSByte(dr["balance_side"]));
        }

        //--------------------------------------------------------------------------

        void ShowAcntBook()
        {
            // 선택한 줄이 회계전표가 아닌 경우(잔액 또는 월누계)에는 인터럽트
            DataRowView drv = GetFocusedRowView(dataGrid1);
            // When no row is focused, nothing happens.
            if (drv == null)
            {
                return;
            }

            // Only queried voucher lines have a midx and a DBNull rowtype. The beginning-balance
            // row, which has rowtype 0 and no midx, is skipped.
            if (drv["midx"] == DBNull.Value || (drv["rowtype"] != DBNull.Value))
            {
                return;
            }

            // 폼 열기
            int midx = (int)drv["midx"];
            int seq = (int)drv["seq"];
            J3Main.AcntBookSaveUC fc = new AcntBookSaveUC(midx, seq);
            // The voucher editor is opened through the main window's MDI host. A null result means
            // nothing was shown.
            J3Main.AcntBookSaveUC result = ((MainWindow)(App.Current.MainWindow)).MdiChildShow(fc) as J3Main.AcntBookSaveUC;
            if (result == null)
            {
                return;
            }

            // When the host returns an instance other than the one just created, that instance is
            // told to load this voucher and line through RefreshDataTable.
            if (result != fc)
            {
                result.RefreshDataTable(midx, seq);
            }
        }

        //--------------------------------------------------------------------------

        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only a left-button double click opens the voucher.
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left)
            {
                return;
            }

            ShowAcntBook();
        }

        //--------------------------------------------------------------------------

        System.Data.DataRowView GetFocusedRowView(MjDataGrid dataGrid)
        {
            int rowHandle = dataGrid.View.FocusedRowHandle;
            // When no row is focused, the method returns null instead of asking the grid for an
            // invalid handle.
            if (rowHandle == DevExpress.Xpf.Grid.GridControl.InvalidRowHandle)
            {
                return null;
            }

            DataRowView drv = dataGrid.GetRow(rowHandle) as System.Data.DataRowView;

            return drv;
        }
    }
}
