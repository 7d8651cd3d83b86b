/*
 * Carries one office's accounting figures for a selected year into yearly summary tables, and can
 * delete those tables again. StartFunction runs a series of checks and confirmations, then
 * StartForWard runs the work items in order. Work item 0 writes the balance sheet and item 1 the
 * income statement. Item 2 writes sales cost, item 3 customer balances, and item 4, run only when
 * closing and retained-earnings data both exist, the retained earnings statement. Later items read
 * rows that earlier items wrote, so the order matters. m_sareMidx and m_bTemp are set by
 * StartFunction and read during forwarding, and WriteLog records each step to a daily file and to
 * the on-screen log.
 */
using MjLib;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Input;
using MjWpfControls;
using System.Windows.Controls;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class AcntBoltUpWindow : Window
    {
        /// <summary>
        /// Per-window configuration handle fetched in the constructor; InitControls hands it to
        /// GMod.WindowLoadedCommon, and the window closes if that call fails.
        /// </summary>
        private IConfigManager m_cfgForm;
        /// <summary>
        /// Path of the daily log file that WriteLog appends to; it is set in InitControls, so
        /// WriteLog depends on the window having loaded first.
        /// </summary>
        private string m_sFilePath;
        /// <summary>
        /// accountbook_code of December's retained-earnings voucher for the selected year, or -1
        /// when none is registered; StartFunction resets and fills it before forwarding, and
        /// Work_1_GetTable leaves that voucher out of the income statement totals.
        /// </summary>
        private int m_sareMidx = -1;
        /// <summary>
        /// First year per office code, cached by GetFirstYear for the window's lifetime, so rows
        /// written or deleted later in the same window do not change a cached value.
        /// </summary>
        private Dictionary<int, int> m_firstYears;
        /// <summary>
        /// Stays true only when both closing data and a retained earnings statement exist for the
        /// year; when false, StartForWard builds four work items instead of five and Work_4_Main is
        /// not run.
        /// </summary>
        private bool m_bTemp;

        public AcntBoltUpWindow()
        {
            InitializeComponent();

            // The config key is the runtime type name of the window.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_firstYears = new Dictionary<int, int>();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // InitControls returns false only when the shared window setup fails; the window is
            // then closed before anything else runs.
            if (!InitControls())
            {
                Close();
                return;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // ContentRendered fires after Loaded, so the authority check for this window type runs
            // once the controls are set up; without VIEW_OR_USE rights the window closes.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }
        }

        private bool InitControls()
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                return false;
            }

            //
            var strCurrentPath = AppDomain.CurrentDomain.BaseDirectory + "Log";
            // Logs go into a Log folder under the application base directory, created on demand;
            // the file name carries the date the window was opened, so one file collects all runs
            // of that day.
            FileDir.CreateDirectoryIfNotExist(strCurrentPath);
            m_sFilePath = strCurrentPath + @"\회계전표이월_Log_" + DateTime.Now.ToString("yyyy-MM-dd") + ".dat";

            //
            int[] years = new int[10];
            // With the current year Y, the list holds Y, Y-1, … Y-9, newest first.
            for (int i = 0; i < years.Length; i++)
            {
                years[i] = DateTime.Today.Year - i;
            }

            cmbYear.ItemsSource = years;
            // Index 1 preselects Y-1; setting it raises cmbYear_SelectionChanged, which fills
            // lblNextYear.
            cmbYear.SelectedIndex = 1;
            

            return true;
        }

        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            StartFunction();
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            DeleteFuncion();
        }

        private void cmbYear_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Shows the year after the selection, e.g. selecting Y-1 shows Y.
            lblNextYear.Content = (int)cmbYear.SelectedItem + 1;
        }

        /// <summary>
        /// Each check below can return before anything is logged or written: first year, vouchers
        /// for the year, closing data, retained-earnings data, then a final confirmation. The two
        /// optional checks let the user continue, but each clears m_bTemp. The StringBuilder is
        /// reused for the second query after Clear.
        /// </summary>
        private void StartFunction()
        {
            StringBuilder sb = new StringBuilder();
            string msg;

            int ocode = GVar.LoginUser.OfficeCode;
            int year = (int)cmbYear.SelectedItem;

            m_bTemp = true;

            //-------------------------
            // 도입년도 체크
            //-------------------------
            if (GetFirstYear(ocode) >= year)
            {
                // Only years after the office's first year can be forwarded: with first year F,
                // choosing F or earlier stops here and F+1 passes. An office with no yearly rows
                // gets 0 and always passes. The second GetFirstYear call is answered from the
                // cache.
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str07006, GetFirstYear(ocode)));
                return;
            }

            //-------------------------
            // 당해 년도 전표데이터 체크
            //-------------------------
            if (!IsExistData(year, ocode))
            {
                // Stops when the office has no vouchers dated within the selected year.
                MsgBox.ShowInformation(Properties.Resources.Str06815);
                return;
            }

            //-------------------------
            // 결산자료 체크
            //-------------------------
            sb.Append("SELECT m.accountbook_code FROM account_closing_m m");
            sb.AppendFormat(" WHERE m.yyyymm = {0}12", year);
            sb.AppendFormat(" AND m.ocode = {0}", ocode);
            // Only the presence of a closing row matters here; the returned code is not used
            // further. "{0}12" appends 12 to the year, so year Y is matched as the number Y
            // followed by 12.
            object val = GVar.Db.ExecuteScalarObject(sb.ToString());
            if(val == null || val == DBNull.Value)
            {
                if (MsgBox.ShowYesNo("[회계 결산자료입력]등록내역이 없습니다. 계속 진행하시겠습니까?", "", false) == MessageBoxResult.No)
                {
                    return;
                }

                // Continuing without closing data drops the retained earnings step from
                // StartForWard.
                m_bTemp = false;
            }

            //-------------------------
            // 이익잉여금 체크
            //-------------------------
            m_sareMidx = -1;

            sb.Clear();
            sb.Append("SELECT m.accountbook_code FROM account_earnings_m m");
            sb.AppendFormat(" WHERE m.yyyymm = {0}12", year);
            sb.AppendFormat(" AND m.ocode = {0}", ocode);

            val = GVar.Db.ExecuteScalarObject(sb.ToString());
            if (val != null && val != DBNull.Value)
            {
                // The cast needs the scalar to come back as a boxed int; any other numeric type
                // would throw InvalidCastException.
                m_sareMidx = (int)val;
            }
            

            // -1 here means no retained-earnings row was found, and Work_1_GetTable later compares
            // voucher midx against this same value.
            if (m_sareMidx == -1)
            {
                if (MsgBox.ShowYesNo("[이익잉여금처분계산서] 등록내역이 없습니다. 계속 진행하시겠습니까?", "", false) == MessageBoxResult.No)
                {
                    return;
                }

                m_bTemp = false;
            }

            //------------------------------
            // 경고 메시지
            //------------------------------
            if (IsExistYearlyData(year, ocode))
            {
                // Existing yearly balance sheet rows pick the first message and their absence the
                // second; only account_yearly_bs is consulted.
                msg = Properties.Resources.Str06816;
            }
            else
            {
                msg = Properties.Resources.Str06817;
            }
            if (MsgBox.ShowYesNo(msg, Properties.Resources.Str01108, false) == MessageBoxResult.No)
            {
                return;
            }



            // The header lines go into the same daily log file as the step messages written by
            // StartForWard.
            WriteLog("-------------------------------");
            WriteLog(Properties.Resources.Str01110 + " " + year.ToString());
            WriteLog(Properties.Resources.Str06818 + " " + ocode.ToString());
            WriteLog("-------------------------------");

            //------------------------------
            // 이월하기
            //------------------------------
            this.Cursor = Cursors.Wait;
            // Forwarding runs synchronously inside the click handler, with the wait cursor shown
            // for its whole duration.
            StartForWard(year, ocode);
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Clears the four yearly tables for the selected year in a fixed order: balance sheet,
        /// income statement, sales cost, customers. The total bar has a maximum of 4 and moves one
        /// step per table. Only exactly the first year is refused, and existing data is judged from
        /// account_yearly_bs alone. DeleteYear results are not checked, so each log line follows
        /// its call regardless of outcome.
        /// </summary>
        private void DeleteFuncion()
        {
            int ocode = GVar.LoginUser.OfficeCode;
            int year = (int)cmbYear.SelectedItem;

            //-------------------------
            // 도입년도 체크
            //-------------------------
            if (GetFirstYear(ocode) == year)
            {
                // Here equality alone stops the deletion, unlike StartFunction, which also refuses
                // years before the first year.
                MsgBox.ShowInformation(string.Format(Properties.Resources.Str07007, GetFirstYear(ocode)));
                return;
            }

            //-------------------------
            // 입력된 내용 체크
            //-------------------------
            if (!IsExistYearlyData(year, ocode))
            {
                // Nothing to delete when no yearly balance sheet rows exist for the year and
                // office.
                MsgBox.ShowInformation(Properties.Resources.Str06819);
                return;
            }

            if (MsgBox.ShowYesNo(Properties.Resources.Str06820, Properties.Resources.Str06821, false) == MessageBoxResult.No)
            {
                return;
            }

            WriteLog("-------------------------------");
            WriteLog(Properties.Resources.Str06822 + " " + year.ToString());
            WriteLog(Properties.Resources.Str06818 + " " + ocode.ToString());
            WriteLog("-------------------------------");

            //------------------------------
            // 삭제하기
            //------------------------------
            this.Cursor = Cursors.Wait;

            //---------------------------
            UpdateProgressUtil.SetValue(m_TotalProgressBar, 0);
            // The maximum equals the four tables cleared below.
            UpdateProgressUtil.SetMaximum(m_TotalProgressBar, 4);

            AccountYearlyBsTable dbBsTable = new AccountYearlyBsTable(GVar.Db);
            dbBsTable.DeleteYear(year, ocode);
            UpdateProgressUtil.SetValue(m_TotalProgressBar, (int)m_TotalProgressBar.Value + 1);

            //---------------------------
            WriteLog(string.Format(Properties.Resources.Str06823, Properties.Resources.Str03814));

            AccountYearlyIsTable dbIsTable = new AccountYearlyIsTable(GVar.Db);
            dbIsTable.DeleteYear(year, ocode);
            UpdateProgressUtil.SetValue(m_TotalProgressBar, (int)m_TotalProgressBar.Value + 1);
            WriteLog(string.Format(Properties.Resources.Str06823, Properties.Resources.Str03825));

            //---------------------------
            AccountYearlySaleCostTable dbSaleCostTable = new AccountYearlySaleCostTable(GVar.Db);
            dbSaleCostTable.DeleteYear(year, ocode);
            UpdateProgressUtil.SetValue(m_TotalProgressBar, (int)m_TotalProgressBar.Value + 1);
            WriteLog(string.Format(Properties.Resources.Str06823, Properties.Resources.Str03826));

            //---------------------------
            AccountYearlyCustTable dbCustTable = new AccountYearlyCustTable(GVar.Db);
            dbCustTable.DeleteYear(year, ocode);
            UpdateProgressUtil.SetValue(m_TotalProgressBar, (int)m_TotalProgressBar.Value + 1);
            WriteLog(string.Format(Properties.Resources.Str06823, Properties.Resources.Str01216));

            this.Cursor = Cursors.Arrow;

            // The closing lines mirror the ones StartForWard writes after a successful run.
            WriteLog("-------------------------------");
            WriteLog(Properties.Resources.Str04883);

            MsgBox.ShowInformation(Properties.Resources.Str06824);
        }

        private bool IsExistData(int _year, int _ocode)
        {
            // The whole calendar year is covered by quoting the first and last day as text date
            // literals in the BETWEEN range.
            string cond = string.Format("dealdate BETWEEN '{0}-01-01' AND '{0}-12-31' AND ocode = {1}", _year, _ocode);

            return GVar.Db.IsExistRow("accountbook_m", cond);
        }

        private bool IsExistYearlyData(int _year, int _ocode)
        {
            // Yearly data counts as present when account_yearly_bs has any row for the year; other
            // yearly tables are not checked.
            string cond = string.Format("yyyy = {0} AND ocode = {1}", _year, _ocode);

            return GVar.Db.IsExistRow("account_yearly_bs", cond);
        }

        private int GetFirstYear(int _ocode)
        {
            // The cached value is 0 when neither yearly table has rows for the office, which lets
            // StartFunction's year check pass for any year. UNION drops the duplicate when both
            // minimums are equal, so one row comes back either way.
            if (!m_firstYears.ContainsKey(_ocode))
            {
                // Takes the minimum year from both the balance sheet and the income statement
                // table. Because of ORDER BY, ExecuteScalarObject returns the smaller of the two.
                // A table with no rows for the office returns no row, so it does not affect the
                // result.
                string query = "SELECT MIN(yyyy) FROM account_yearly_bs WHERE ocode = " + _ocode.ToString()
                            + " HAVING MIN(yyyy) IS NOT NULL"
                            + " UNION"
                            + " SELECT MIN(yyyy) FROM account_yearly_is WHERE ocode = " + _ocode.ToString()
                            + " HAVING MIN(yyyy) IS NOT NULL"
                            + " ORDER BY 1";

                object val = GVar.Db.ExecuteScalarObject(query);

                if (val == null || val == DBNull.Value)
                {
                    // 0 stands for "no yearly data yet" and is cached like any real year.
                    m_firstYears.Add(_ocode, 0);
                }
                else
                {
                    // The cast needs the query to return a boxed int.
                    m_firstYears.Add(_ocode, (int)val);
                }
            }

            return m_firstYears[_ocode];
        }

        /// <summary>
        /// Runs the work items in order, each reporting success or failure. The total progress bar
        /// counts items, and each item sets its own maximum on the present bar. The first failure
        /// logs it, shows a message and returns, so later items do not run. Tables written by
        /// earlier items keep their new rows.
        /// </summary>
        private void StartForWard(int _year, int _ocode)
        {
            bool done = false;
            bool result = false;
            string msg;

            //----------------------------
            // 전기 이월 작업 아이템(Y)
            //----------------------------
            string[] workItems;
            // The array's positions must match the case numbers in the switch below, because each
            // entry's index chooses its Work_N_Main.
            if (m_bTemp)
            {
                workItems = new string[] {
                Properties.Resources.Str03814,                     // 재무상태표, 
                Properties.Resources.Str03825,                     // 손익계산서, 
                Properties.Resources.Str03826,                     // 판매원가, 
                Properties.Resources.Str01216,                     // 거래처, 
                Properties.Resources.Str07058 };                   // 이익잉여금처분계산서
            }
            else
            {
                workItems = new string[] {
                Properties.Resources.Str03814,                     // 재무상태표, 
                Properties.Resources.Str03825,                     // 손익계산서, 
                Properties.Resources.Str03826,                     // 판매원가, 
                Properties.Resources.Str01216 };                   // 거래처, 
            }


            // The total maximum is 5 or 4 depending on m_bTemp.
            UpdateProgressUtil.SetMaximum(m_TotalProgressBar, workItems.Length);
            UpdateProgressUtil.SetValue(m_TotalProgressBar, 0);

            //---------------------------
            for (int i = 0; i < workItems.Length; i++)
            {
                WriteLog(string.Format(Properties.Resources.Str06825, workItems[i]));
                // The present bar is reset to 0 before each item.
                UpdateProgressUtil.SetValue(m_PresentProgressBar, 0);

                // Index 0 must run before 2 and 3, because Work_2 reads yearly balance sheet
                // inventory and Work_3 requires yearly balance sheet rows that Work_0 writes for
                // the year.
                switch (i)
                {
                    case 0: result = Work_0_Main(_year, _ocode); break;
                    case 1: result = Work_1_Main(_year, _ocode); break;
                    case 2: result = Work_2_Main(_year, _ocode); break;
                    case 3: result = Work_3_Main(_year, _ocode); break;
                    case 4: result = Work_4_Main(_year, _ocode); break;

                    default: result = false; break;
                }

                // On failure, a step may already have cleared its own year rows through DeleteYear
                // before stopping.
                if (result)
                {
                    WriteLog(string.Format(Properties.Resources.Str06826, workItems[i]));
                }
                else
                {
                    msg = string.Format(Properties.Resources.Str06827, workItems[i]);
                    WriteLog(msg);
                    MsgBox.ShowInformation(msg);
                    return;
                }

                UpdateProgressUtil.SetValue(m_TotalProgressBar, (int)m_TotalProgressBar.Value + 1);
            }

            //---------------------------
            WriteLog("-------------------------------");
            WriteLog(Properties.Resources.Str04883);
            done = true;

            if (done)
            {
                MsgBox.ShowInformation(Properties.Resources.Str06828);
            }
        }

        private void WriteLog(string msg)
        {
            // Each entry gets an HH:mm:ss prefix and a CRLF ending.
            string result = "[" + DateTime.Now.ToString("HH:mm:ss") + "] " + msg + "\r\n";

            try
            {
                // The file append comes first; if it throws, the line is not added to txtState and
                // the exception text is shown instead.
                File.AppendAllText(m_sFilePath, result);
                txtState.AppendText(result);
            }
            catch (Exception ex)
            {
                MsgBox.ShowInformation(ex.Message);
            }
            // Runs even after a failed write, keeping the last line visible.
            txtState.ScrollToEnd();
        }
        #region ---- [ 01. 재무상태표 ] ------------------------------------
        /// <summary>
        /// Writes one yearly balance sheet row per summary account by combining the prior year's
        /// yearly rows with this year's vouchers. Returns false on a validation or insert failure,
        /// and rows inserted before it remain.
        /// </summary>
        private bool Work_0_Main(int _year, int _ocode)
        {
            int i;

            DataRow newRow;
            double curDebit;
            double curCredit;

            //---------------------------------
            DataTable dataSource = Work_0_GetTable(_year, _ocode);
            // An empty source returns success without clearing existing year rows; Work_3_Main
            // later refuses to run if no yearly balance sheet rows exist.
            if (dataSource == null || dataSource.Rows.Count == 0)
            {
                return true;
            }

            //---------------------------------
            UpdateProgressUtil.SetMaximum(m_PresentProgressBar, dataSource.Rows.Count);

            AccountYearlyBsTable dbTable = new AccountYearlyBsTable(GVar.Db);
            // Deleting first means a rerun for the same year replaces its rows instead of adding
            // duplicates.
            dbTable.DeleteYear(_year, _ocode);
            DataTable emptyTable = dbTable.GetEmptyDataTable();

            foreach (DataRow dsRow in dataSource.Rows)
            {
                newRow = dbTable.GetNewRow(emptyTable);

                newRow["yyyy"] = _year;
                newRow["ocode"] = _ocode;

                newRow["account_code"] = dsRow["account_code"];
                // A SUM over no values comes back as DBNull and is treated as 0; non-null values
                // must be boxed doubles for the cast.
                curDebit = (dsRow["cur_debit"] == DBNull.Value) ? 0 : (double)dsRow["cur_debit"];
                curCredit = (dsRow["cur_credit"] == DBNull.Value) ? 0 : (double)dsRow["cur_credit"];

                //--------------------------
                // 증감액 계산
                //--------------------------
                i = Convert.ToSByte(dsRow["balance_side"]);
                // A debit-side account (balance_side 0) with debit 500 and credit 200 stores
                // dr_amt 300. A credit-side account with the same figures stores cr_amt -300. Only
                // one amount column is set per row, and rows with a zero amount are still
                // inserted. Convert.ToSByte throws if balance_side is outside -128..127.
                if (i == 0)     // 차변동액
                {
                    newRow["dr_amt"] = curDebit - curCredit;
                }
                else
                {
                    newRow["cr_amt"] = curCredit - curDebit;
                }

                //--------------------------
                // 작성자 작성일시 정보
                //--------------------------
                newRow["data_creator"] = GVar.LoginUser.UserCode;
                newRow["data_updater"] = GVar.LoginUser.UserCode;

                //--------------------------
                // 입력 값 유효성 체크
                //--------------------------
                if (!dbTable.IsValidInput(SaveMode.ADDNEW, newRow))
                {
                    // The table's own error message is shown when it has one, otherwise a generic
                    // resource message; either way the step fails.
                    if (dbTable.LastInvalidErrMessage != string.Empty)
                    {
                        System.Windows.MessageBox.Show(dbTable.LastInvalidErrMessage);
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(Properties.Resources.Str03985);
                    }

                    return false;
                }

                //--------------------------
                // 테이블 정보 저장
                //--------------------------
                if (!dbTable.InsertRow(newRow, true))
                {
                    return false;
                }

                UpdateProgressUtil.SetValue(m_PresentProgressBar, (int)m_PresentProgressBar.Value + 1);
            }

            return true;
        }

        /// <summary>
        /// The inner query adds together two parts. One is the prior year's yearly balance sheet
        /// amounts, grouped by sum_code. The other is this year's voucher lines for accounts with
        /// cate_code below '400', also grouped by sum_code. The outer query joins sum_code back to
        /// accounts.code and groups again, giving one row per summary account. For example, a
        /// prior-year debit of 1000 plus this year's debit 300 and credit 100 gives cur_debit 1300
        /// and cur_credit 100.
        /// </summary>
        private DataTable Work_0_GetTable(int _year, int _ocode)
        {
            StringBuilder sb = new StringBuilder();

            //---------------------
            sb.Append("SELECT a.code AS account_code, a.balance_side");
            sb.Append(", SUM(s.cur_debit) AS cur_debit, SUM(s.cur_credit) AS cur_credit");
            sb.Append(" FROM (");

            //-----------------------
            sb.Append("SELECT a1.sum_code");
            sb.Append(", SUM(d.dr_amt) AS cur_debit, SUM(d.cr_amt) AS cur_credit");
            sb.Append(" FROM account_yearly_bs d");
            sb.Append(" INNER JOIN accounts a1 ON d.account_code = a1.code");
            // The prior year's closing amounts act as this year's opening amounts.
            sb.AppendFormat(" WHERE d.yyyy = {0}", _year - 1);
            sb.AppendFormat(" AND d.ocode = {0}", _ocode);
            sb.Append(" GROUP BY a1.sum_code");

            //-----------------------
            sb.Append(" UNION ALL ");

            sb.Append("SELECT a1.sum_code");
            sb.Append(", SUM(d.dr_amt) AS cur_debit, SUM(d.cr_amt) AS cur_credit");
            sb.Append(" FROM (accountbook_m m");
            sb.Append(" INNER JOIN accountbook_d d ON m.midx = d.midx)");
            sb.Append(" INNER JOIN accounts a1 ON d.account_code = a1.code");
            sb.AppendFormat(" WHERE m.dealdate BETWEEN '{0}-01-01' AND '{0}-12-31'", _year);
            sb.AppendFormat(" AND m.ocode = {0}", _ocode);
            // cate_code is compared as text against '400', so ordering follows string comparison
            // rather than numeric value.
            sb.Append(" AND a1.cate_code < '400'");
            sb.Append(" GROUP BY a1.sum_code");

            //-----------------------
            sb.Append(") AS s");
            sb.Append(" INNER JOIN accounts a ON s.sum_code = a.code");
            sb.Append(" GROUP BY a.code, a.balance_side");
            sb.Append(" ORDER BY a.code");

            //-----------------------
            return GVar.Db.GetDataTable(sb.ToString(), true, false);
        }
        #endregion

        #region ---- [ 02. 손익계산서 ] ------------------------------------
        /// <summary>
        /// Works like Work_0_Main but uses only this year's vouchers. It writes a single signed amt
        /// per account and skips accounts whose amount is zero.
        /// </summary>
        private bool Work_1_Main(int _year, int _ocode)
        {
            DataRow newRow;
            double curDebit;
            double curCredit;
            double amt;
            int i;

            DataTable dataSource = Work_1_GetTable(_year, _ocode);
            if (dataSource == null || dataSource.Rows.Count == 0)
            {
                return true;
            }

            UpdateProgressUtil.SetMaximum(m_PresentProgressBar, dataSource.Rows.Count);

            AccountYearlyIsTable dbTable = new AccountYearlyIsTable(GVar.Db);
            dbTable.DeleteYear(_year, _ocode);
            DataTable emptyTable = dbTable.GetEmptyDataTable();

            foreach (DataRow dsRow in dataSource.Rows)
            {
                curDebit = (dsRow["cur_debit"] == DBNull.Value) ? 0 : (double)dsRow["cur_debit"];
                curCredit = (dsRow["cur_credit"] == DBNull.Value) ? 0 : (double)dsRow["cur_credit"];

                //--------------------------
                // 증감액 계산
                //--------------------------
                i = Convert.ToSByte(dsRow["balance_side"]);
                if (i == 0)     // 차변동액
                {
                    amt = curDebit - curCredit;
                }
                else
                {
                    amt = curCredit - curDebit;
                }

                // Zero amounts are skipped, and the present bar only advances for inserted rows,
                // so it may stop short of its maximum.
                if (amt != 0)
                {
                    newRow = dbTable.GetNewRow(emptyTable);

                    newRow["yyyy"] = _year;
                    newRow["ocode"] = _ocode;

                    newRow["account_code"] = dsRow["account_code"];
                    newRow["amt"] = amt;

                    //--------------------------
                    // 작성자 작성일시 정보
                    //--------------------------
                    newRow["data_creator"] = GVar.LoginUser.UserCode;
                    newRow["data_updater"] = GVar.LoginUser.UserCode;

                    //--------------------------
                    // 입력 값 유효성 체크
                    //--------------------------
                    if (!dbTable.IsValidInput(SaveMode.ADDNEW, newRow))
                    {
                        if (dbTable.LastInvalidErrMessage != string.Empty)
                        {
                            System.Windows.MessageBox.Show(dbTable.LastInvalidErrMessage);
                        }
                        else
                        {
                            System.Windows.MessageBox.Show(Properties.Resources.Str03985);
                        }

                        return false;
                    }

                    //--------------------------
                    // 테이블 정보 저장
                    //--------------------------
                    if (!dbTable.InsertRow(newRow, true))
                    {
                        return false;
                    }
                    UpdateProgressUtil.SetValue(m_PresentProgressBar, (int)m_PresentProgressBar.Value + 1);
                }
            }

            return true;
        }

        /// <summary>
        /// Takes voucher lines whose account cate_code starts with '4', grouped per account rather
        /// than per summary code. Vouchers whose midx equals m_sareMidx are left out; when
        /// m_sareMidx is -1, only a voucher with midx -1 would be excluded.
        /// </summary>
        private DataTable Work_1_GetTable(int _year, int _ocode)
        {
            StringBuilder sb = new StringBuilder();

            //---------------------
            sb.Append("SELECT d.account_code, a.balance_side");
            sb.Append(", SUM(d.dr_amt) AS cur_debit, SUM(d.cr_amt) AS cur_credit");
            sb.Append(" FROM accountbook_m m");
            sb.Append(" INNER JOIN accountbook_d d ON m.midx = d.midx");
            sb.Append(" INNER JOIN accounts a ON d.account_code = a.code");
            sb.AppendFormat(" WHERE m.dealdate BETWEEN '{0}-01-01' AND '{0}-12-31'", _year);
            sb.AppendFormat(" AND m.ocode = {0}", _ocode);
            sb.Append(" AND a.cate_code LIKE '4%'");
            sb.AppendFormat(" AND m.midx <> {0}", m_sareMidx);
            sb.Append(" GROUP BY d.account_code, a.balance_side");
            sb.Append(" ORDER BY d.account_code");

            //-----------------------
            return GVar.Db.GetDataTable(sb.ToString(), true, false);
        }

        #endregion

        #region ---- [ 03. 판매원가 ] ------------------------------------
        /// <summary>
        /// Writes exactly one sales cost row for each of two fixed account codes, so the present
        /// bar's maximum is 2. Each row gets a fresh DataRow from the same empty table.
        /// </summary>
        private bool Work_2_Main(int _year, int _ocode)
        {
            UpdateProgressUtil.SetMaximum(m_PresentProgressBar, 2);

            AccountYearlySaleCostTable dbTable = new AccountYearlySaleCostTable(GVar.Db);
            dbTable.DeleteYear(_year, _ocode);

            DataTable emptyTable = dbTable.GetEmptyDataTable();
            DataRow newRow = dbTable.GetNewRow(emptyTable);

            if (!Work_2_SaveCost(dbTable, newRow, "45100", _year, _ocode))
            {
                return false;
            }
            UpdateProgressUtil.SetValue(m_PresentProgressBar, (int)m_PresentProgressBar.Value + 1);

            newRow = dbTable.GetNewRow(emptyTable);

            if (!Work_2_SaveCost(dbTable, newRow, "45500", _year, _ocode))
            {
                return false;
            }
            UpdateProgressUtil.SetValue(m_PresentProgressBar, (int)m_PresentProgressBar.Value + 1);

            return true;
        }

        /// <summary>
        /// Builds one sales cost row from inventory and cost-detail amounts for the full calendar
        /// year, then validates and inserts it. Returns false on either failure.
        /// </summary>
        private bool Work_2_SaveCost(AccountYearlySaleCostTable _dbObject, DataRow newRow, string _accountCode, int _year, int _ocode)
        {
            double[] values = new double[10];

            // 기초재고
            values[0] = _dbObject.GetEndInventoryByYearlyBs(_accountCode, _year - 1, _ocode);

            // 상세 발생액
            DateTime dateA = new DateTime(_year, 1, 1);
            DateTime dateB = new DateTime(_year, 12, 31);

            // Detail kinds 1, 2, 3 and 6 fill slots 1, 2, 3 and 6, stored below as buy_in,
            // buy_ret, dc and tariff_ret.
            values[1] = _dbObject.GetCostDetailsAmount(_accountCode, 1, dateA, dateB, _ocode);
            values[2] = _dbObject.GetCostDetailsAmount(_accountCode, 2, dateA, dateB, _ocode);
            values[3] = _dbObject.GetCostDetailsAmount(_accountCode, 3, dateA, dateB, _ocode);
            values[6] = _dbObject.GetCostDetailsAmount(_accountCode, 6, dateA, dateB, _ocode);

            // 기말재고
            values[9] = _dbObject.GetEndInventoryByYearlyBs(_accountCode, _year, _ocode);

            // 순매출원가
            double salecost = values[0] + values[1] - values[2] - values[3] + values[4] - values[5]
                                - values[6] + values[7] - values[8] - values[9];

            //--------------------------
            // 테이블 정보 저장
            //--------------------------
            newRow["yyyy"] = _year;
            newRow["ocode"] = _ocode;

            newRow["account_code"] = _accountCode;
            newRow["begin_invn"] = values[0];
            newRow["buy_in"] = values[1];
            newRow["buy_ret"] = values[2];
            newRow["dc"] = values[3];
            // Slots 4, 5, 7 and 8 are never assigned, so trans_in, trans_out, losses and
            // losses_ret store the array default 0, and they add nothing to salecost.
            newRow["trans_in"] = values[4];
            newRow["trans_out"] = values[5];
            newRow["tariff_ret"] = values[6];
            newRow["losses"] = values[7];
            newRow["losses_ret"] = values[8];
            newRow["end_invn"] = values[9];
            // Example: begin 1000, buy_in 500, buy_ret 50, dc 20, tariff_ret 30, end 400 gives
            // 1000 + 500 - 50 - 20 - 30 - 400 = 1000.
            newRow["salecost"] = salecost;

            //--------------------------
            // 작성자 작성일시 정보
            //--------------------------
            newRow["data_creator"] = GVar.LoginUser.UserCode;
            newRow["data_updater"] = GVar.LoginUser.UserCode;

            //--------------------------
            // 입력 값 유효성 체크
            //--------------------------
            if (!_dbObject.IsValidInput(SaveMode.ADDNEW, newRow))
            {
                if (_dbObject.LastInvalidErrMessage != string.Empty)
                {
                    System.Windows.MessageBox.Show(_dbObject.LastInvalidErrMessage);
                }
                else
                {
                    System.Windows.MessageBox.Show(Properties.Resources.Str03985);
                }

                return false;
            }

            //--------------------------
            // 테이블 정보 저장
            //--------------------------
            if (!_dbObject.InsertRow(newRow, true))
            {
                return false;
            }

            return true;
        }

        #endregion

        #region ---- [ 04. 거래처 ] ------------------------------------
        /// <summary>
        /// Writes yearly customer balances per account and customer code. Without yearly balance
        /// sheet rows for the year, it logs a message and returns false, which stops StartForWard.
        /// </summary>
        private bool Work_3_Main(int _year, int _ocode)
        {
            if (!IsExistYearlyBs(_year, _ocode))
            {
                WriteLog(Properties.Resources.Str06829);
                // This happens, for example, when Work_0_Main found no source rows and so inserted
                // nothing.
                return false;
            }

            DataRow newRow;
            //--------------------------
            DataTable dataSource = Work_3_GetTable(_year, _ocode);
            if (dataSource == null || dataSource.Rows.Count == 0)
            {
                return true;
            }

            UpdateProgressUtil.SetMaximum(m_PresentProgressBar, dataSource.Rows.Count);

            AccountYearlyCustTable dbTable = new AccountYearlyCustTable(GVar.Db);
            dbTable.DeleteYear(_year, _ocode);
            DataTable emptyTable = dbTable.GetEmptyDataTable();

            foreach (DataRow dsRow in dataSource.Rows)
            {
                newRow = dbTable.GetNewRow(emptyTable);

                newRow["yyyy"] = _year;
                newRow["ocode"] = _ocode;

                newRow["account_code"] = dsRow["account_code"];
                newRow["ac_ccode"] = dsRow["ac_ccode"];
                // The amount is the net sum from Work_3_GetTable, which is never zero because of
                // its HAVING clause.
                newRow["amt"] = dsRow["sumamt"];

                //--------------------------
                // 작성자 작성일시 정보
                //--------------------------
                newRow["data_creator"] = GVar.LoginUser.UserCode;
                newRow["data_updater"] = GVar.LoginUser.UserCode;

                //--------------------------
                // 입력 값 유효성 체크
                //--------------------------
                if (!dbTable.IsValidInput(SaveMode.ADDNEW, newRow))
                {
                    if (dbTable.LastInvalidErrMessage != string.Empty)
                    {
                        System.Windows.MessageBox.Show(dbTable.LastInvalidErrMessage);
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(Properties.Resources.Str03985);
                    }

                    return false;
                }

                //--------------------------
                // 테이블 정보 저장
                //--------------------------
                if (!dbTable.InsertRow(newRow, true))
                {
                    return false;
                }

                UpdateProgressUtil.SetValue(m_PresentProgressBar, (int)m_PresentProgressBar.Value + 1);
            }

            return true;
        }

        /// <summary>
        /// Same test as IsExistYearlyData, used here as a precondition for the customer step.
        /// </summary>
        private bool IsExistYearlyBs(int _year, int _ocode)
        {
            return GVar.Db.IsExistRow("account_yearly_bs", string.Format("yyyy = {0} AND ocode = {1}", _year, _ocode));
        }

        /// <summary>
        /// Adds the prior year's customer balances to this year's voucher lines that carry a
        /// customer code. Only the listed category codes are included, and the excluded summary
        /// codes are left out. Results are grouped per account and customer, and only nonzero
        /// totals are kept. For example, a prior balance of 100 plus this year's debit 50 and
        /// credit 30 on a debit-side account gives 120.
        /// </summary>
        private DataTable Work_3_GetTable(int _year, int _ocode)
        {
            StringBuilder sb = new StringBuilder();

            //---------------------
            sb.Append("SELECT s.account_code, s.ac_ccode, SUM(s.amt) AS sumamt");
            sb.Append(" FROM (");

            //-----------------------
            sb.Append("SELECT d.account_code, d.ac_ccode");
            sb.Append(", d.amt");
            sb.Append(" FROM account_yearly_cust d");
            sb.AppendFormat(" WHERE d.yyyy = {0}", _year - 1);
            sb.AppendFormat(" AND d.ocode = {0}", _ocode);

            //-----------------------
            sb.Append(" UNION ALL ");

            sb.Append("SELECT d.account_code, d.ac_ccode");
            // Each voucher line is signed by its account's balance side, with missing amounts
            // counted as 0: debit minus credit for side 0, credit minus debit otherwise.
            sb.Append(", IF(a1.balance_side = 0, IFNULL(d.dr_amt, 0) - IFNULL(d.cr_amt, 0), IFNULL(d.cr_amt, 0) - IFNULL(d.dr_amt, 0)) AS amt");
            sb.Append(" FROM (accountbook_m m");
            sb.Append(" INNER JOIN accountbook_d d ON m.midx = d.midx)");
            sb.Append(" INNER JOIN accounts a1 ON d.account_code = a1.code");
            sb.AppendFormat(" WHERE m.dealdate BETWEEN '{0}-01-01' AND '{0}-12-31'", _year);
            sb.AppendFormat(" AND m.ocode = {0}", _ocode);
            sb.Append(" AND a1.cate_code IN ('111', '121', '122', '124', '210', '220')");
            sb.Append(" AND a1.sum_code NOT IN ('10100', '13500', '25500')");
            // Lines without a customer code cannot be assigned to a customer and are excluded.
            sb.Append(" AND d.ac_ccode IS NOT NULL");

            //-----------------------
            sb.Append(") AS s");
            sb.Append(" GROUP BY s.account_code, s.ac_ccode");
            sb.Append(" HAVING SUM(s.amt) <> 0");
            sb.Append(" ORDER BY s.account_code");

            //-----------------------
            return GVar.Db.GetDataTable(sb.ToString(), true, false);
        }

        #endregion
        #region ---- [ 05. 이익잉여금처분계산서 ] ------------------------------------
        /// <summary>
        /// Builds up to two statement amounts in memory, clears the year, and inserts each through
        /// AccountYearlySareTable.InsertRow. An empty table returns success without clearing
        /// existing rows.
        /// </summary>
        private bool Work_4_Main(int _year, int _ocode)
        {
            AccountYearlySareTable dbTable = new AccountYearlySareTable(GVar.Db);
            DataTable dataSource = Work_4_GetTable(_year, _ocode, dbTable);
            if (dataSource == null || dataSource.Rows.Count == 0)
            {
                return true;
            }


            UpdateProgressUtil.SetMaximum(m_PresentProgressBar, dataSource.Rows.Count);
            dbTable.DeleteYear(_year, _ocode);

            int d_midx = -1;

            foreach (DataRow dsRow in dataSource.Rows)
            {
                // d_midx starts at -1 and is passed by ref, so the method can update it and each
                // later call sees what the previous call left.
                if (!dbTable.InsertRow(ref d_midx, _year, _ocode, dsRow))
                {
                    return false;
                }

                UpdateProgressUtil.SetValue(m_PresentProgressBar, (int)m_PresentProgressBar.Value + 1);
            }

            return true;
        }

        /// <summary>
        /// Returns a seq/amt table with at most two rows: seq 1100 for the prior year's retained
        /// earnings carried forward, and seq 1600 for this year's net income. A row is added only
        /// when its amount is nonzero.
        /// </summary>
        private DataTable Work_4_GetTable(int _year, int _ocode, AccountYearlySareTable _dbTbl)
        {
            DataTable dt = new DataTable();

            dt.Columns.Add("seq", typeof(int));
            dt.Columns.Add("amt", typeof(double));
            // The primary key on seq makes a repeated seq throw on Rows.Add; the two fixed seq
            // values never collide.
            GVar.Db.CreateTablePrimaryKey(dt, new string[] { "seq" });

            double amt = _dbTbl.GetAfterRetainedEarnings(_year - 1, _ocode);
            if (amt != 0)       // 1.대변.전기이월이익잉여금
            {
                Work_4_AddRow(dt, 1100, amt);
            }

            // The third argument is passed as the literal -1.
            amt = _dbTbl.GetNetIncome(_year, _ocode, -1);
            if (amt != 0)       // 4.대변.당기순이익
            {
                Work_4_AddRow(dt, 1600, amt);
            }

            return dt;
        }

        /// <summary>
        /// Appends one seq/amt row to the given table; the columns must already exist, as
        /// Work_4_GetTable creates them.
        /// </summary>
        private void Work_4_AddRow(DataTable _dtTable, int _seq, double _amt)
        {
            DataRow newRow = _dtTable.NewRow();

            newRow["seq"] = _seq;
            newRow["amt"] = _amt;
            _dtTable.Rows.Add(newRow);
        }
        #endregion
    }
}
