/*
 * Shows the ledger lines of one office for a chosen date range in a grid. RefreshSheet builds SQL
 * that joins accountbook_m, accountbook_d and account_cust, filtered by date, office and
 * optionally by creator. When no creator is given it adds an opening-balance row and a running
 * balance, then always passes the table to AccountBookMstTable.AddDailyAccount before binding it.
 * One option from the form config, held in isChecked[0], switches the query between single lines
 * for account code '10100' and grouped sums over that code plus four others. Function keys, an
 * office change and a successful creator lookup all route to the query button.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;

using MjLib;
using MjLib.DB;

using MjWpfForms;
using MjWpfControls;
using J3Main.UserControls;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main {
    /// <summary>
    /// AcntCashTellerUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class AcntCashTellerUC : MdiChildCommon {
        /// <summary>
        /// The grid config is looked up by the form config's ID in the constructor, so the form
        /// config must be loaded first.
        /// </summary>
        IConfigManager m_cfgForm = null;
        IConfigManager m_cfgGrid = null;

        /// <summary>
        /// A single element holds the option; RefreshSheet reads it for the SELECT, WHERE, GROUP BY
        /// and ORDER BY clauses, and AddBeginningBalance reads it for the ignore list.
        /// </summary>
        bool[] isChecked = new bool[1];

        public AcntCashTellerUC() {
            this.InitializeComponent();
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            if( false == InitControls( ) ) {
                this.Close( );
                return;
            }

            // Boolean.Parse throws FormatException if the stored text is neither "True" nor
            // "False" (case-insensitive); a missing key defaults to "False".
            isChecked[0] = Boolean.Parse(m_cfgForm.GetValue("매입(출)환입 및 에누리 포함", "False"));

            
        }

        private bool InitControls() {
            if( false == LoadedCommon( m_cfgForm ) )
                return false;

            // 그리드
            InitSpread();

            // 콤보박스
            FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false), FillComboBoxUtil.TopItemType.NONE, GVar.LoginUser.OfficeCode);
            // Non-admin users cannot change the office, so they stay on the login user's office.
            if (GVar.LoginUser.IsAdmin == false)
                cmbOffice.IsEnabled = false;

            // UserControl
            EmployeesFindWindow.Params parms = new EmployeesFindWindow.Params("");
            // Unboxing SelectedValue to int requires the fill to have selected an item; a null
            // value would throw here.
            parms.Ocode = (int)cmbOffice.SelectedValue;
            fbCreator.Parms = parms;

            termDate.ToDay();

            return true;
        }

        private void InitSpread() {
            dataGrid.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.VIEW);
            cmbColDataCreator.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);
            cmbColDataUpdater.ItemsSource = EmployeesTable.GetGridComboBoxItems(GVar.Db);

            dataGrid.SetColumnTypeNumber("dr_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid.SetColumnTypeNumber("cr_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid.SetColumnTypeNumber("balance", GVar.ConfigDB.OptAmtDecNum);
        }

        private void Window_ContentRendered(object sender, EventArgs e) {
            // The permission check runs after rendering, and a failed check closes the window.
            if( GVar.Auth.CheckAuth( this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true ) == false ) {
                this.Close( );
                return;
            }
        }

        private void Window_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e) {
            ClosingCommon( m_cfgForm );
            dataGrid.MjSaveLayout( );
        }
        #region 키보드 F1,F5,F6,F7, ESC 이벤트
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e) {
            switch (e.Key) {
                case Key.F5: // 조회
                    // Only unmodified keys are handled; combinations such as Shift+F5 pass through
                    // to other handlers.
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;
                    ControlsUtil.PerformClick(btnQuery);
                    e.Handled = true;
                    break;
                case Key.F7: // 인쇄
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;
                    ControlsUtil.PerformClick(btnPrint);
                    e.Handled = true;
                    break;
                case Key.F8: // excel 변환
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;
                    ControlsUtil.PerformClick(btnExcel);
                    e.Handled = true;
                    break;
                case Key.Escape: // 닫기
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;
                    ControlsUtil.PerformClick(btnClose);
                    e.Handled = true;
                    break;
            }
        }
        #endregion

        private void btnQuery_Click(object sender, RoutedEventArgs e) {
            RefreshSheet();
        }

        private void RefreshSheet() {
            // A range of more than one year is rejected before any query runs.
            if (termDate.IsMoreThenOneYear()) {
                MsgBox.ShowInformation(Properties.Resources.MSG_VIEW_OVER_YEAR);
                return;
            }

            this.Cursor = Cursors.Wait;

            DataTable dtTable;
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT m.midx, m.dealdate");

            if (!isChecked[0]) sb.Append(", d.seq");

            // With the option on, lines with the same voucher, description, customer and audit
            // fields merge; for example, two lines of one voucher with debits 100 and 200 become
            // one row with dr_amt 300.
            if (!isChecked[0])
                sb.Append(", d.brief_cont, d.dr_amt, d.cr_amt");
            else
                sb.Append(", d.brief_cont, SUM(d.dr_amt) AS dr_amt, SUM(d.cr_amt) AS cr_amt ");

            sb.Append(", d.ac_ccode, c.co_name");
            sb.Append(", d.data_created, d.data_creator, d.data_updated, d.data_updater");
            sb.Append(" FROM accountbook_m m");
            sb.Append(" INNER JOIN accountbook_d d ON m.midx = d.midx");
            sb.Append(" LEFT JOIN account_cust c ON d.ac_ccode = c.code");
            // BETWEEN includes both end dates of the range.
            sb.AppendFormat(" WHERE m.dealdate BETWEEN '{0}' AND '{1}'", termDate.Text1, termDate.Text2);
            sb.AppendFormat(" AND m.ocode = {0}", cmbOffice.SelectedValue);
            if (!isChecked[0])
                sb.Append(" AND d.account_code = '10100'"); //---2013-03-13 d.dvcode --> d.account_code
            else
            {
                sb.Append(" AND ( d.account_code = '10100' ");
                sb.Append(" OR d.account_code = '40200' OR d.account_code = '40500' OR d.account_code = '14700' OR d.account_code = '15400' ) ");
            }

            // A creator code that is not a number adds "1 = 0", so the query returns no rows
            // instead of failing.
            if (fbCreator.Code != string.Empty)
            {
                long creatorCode;
                if (long.TryParse(fbCreator.Code, out creatorCode))
                    sb.AppendFormat(" AND d.data_creator = {0}", creatorCode);
                else
                    sb.Append(" AND 1 = 0");
            }

            if (isChecked[0])
                sb.Append(" GROUP BY m.midx, m.dealdate, d.brief_cont, d.ac_ccode, c.co_name, d.data_created, d.data_creator, d.data_updated, d.data_updater ");

            // ORDER BY uses MIN(d.seq) when the option is on, since d.seq is then grouped away; the
            // running balance below depends on this date-then-voucher order.
            sb.Append(" ORDER BY m.dealdate, m.midx");
            sb.Append(isChecked[0] ? ", MIN(d.seq)" : ", d.seq");

            string query = sb.ToString();
            dtTable = GVar.Db.GetDataTable(query);

            // These columns are not in the query result, so they are added here and filled later.
            dtTable.Columns.Add("balance", typeof(double));
            dtTable.Columns.Add("rowtype", typeof(SByte));

            // 관리담당자 입력한 조건이 없을 경우에만 전기이월금, 잔액 계산
            if (fbCreator.Code == string.Empty)
            {
                // With a creator filter, no opening row is added and every balance cell stays
                // DBNull.
                AddBeginningBalance(dtTable);
                CalcBalance(dtTable);
            }

            // This runs after CalcBalance, so the running balance covers only the opening row and
            // the query rows.
            AccountBookMstTable.AddDailyAccount(dtTable, "dealdate", new string[] { "dr_amt", "cr_amt" }, "brief_cont",
                Properties.Resources.Str06869, Properties.Resources.Str06801, Properties.Resources.Str06802);

            // AcceptChanges marks every row, including the added ones, as unchanged before
            // binding.
            dtTable.AcceptChanges();
            dataGrid.ItemsSource = dtTable;

            if (dtTable.Rows.Count == 0)
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this, false);

            this.Cursor = Cursors.Arrow;
        }

        private void AddBeginningBalance(DataTable _dtTable) {
            // 대상일자
            DateTime applyDate = termDate.SelectedDate1;

            // 전기이월금을 구한다.
            String[] ignoreAcctCodes = null;
            if(isChecked[0])
            {
                // These are the same four extra codes the grouped WHERE clause adds, and they are
                // passed to the opening-balance lookup as codes to leave out.
                ignoreAcctCodes = new string[] { "40200", "40500", "14700", "15400" };
            }
            
            double beginTotalDrAmt, beginTotalCrAmt;
            // Debit and credit totals for code "10100" come back separately, for the selected
            // office and the range's first date.
            AccountBookMstTable.GetAccountBeginningBalance(GVar.Db, applyDate, "10100", (int)cmbOffice.SelectedValue, AccountDrCrType.Debit,
                false, out beginTotalDrAmt, out beginTotalCrAmt, ignoreAcctCodes); //이월강제전표 계정과목 빼기

            DataRow row = _dtTable.NewRow();
            row["brief_cont"] = Properties.Resources.Str05055;
            row["rowtype"] = (SByte)0; // rowtype은 data가 변경되어도 적용하고 싶지 않은 row이므로...
            row["dr_amt"] = beginTotalDrAmt;
            row["cr_amt"] = beginTotalCrAmt;

            // Inserting at index 0 puts the opening row first, so CalcBalance starts its running
            // total from it.
            _dtTable.Rows.InsertAt(row, 0);
        }

        private void CalcBalance(DataTable _dtTable) {
            double crAmt, drAmt;
            double totalBalance = 0;
            foreach (DataRow row in _dtTable.Rows) {
                // DBNull counts as 0; the cast requires the column to hold double values. For
                // example, an opening row of 1000/400 gives 600, and a next row of 0/150 gives
                // 450.
                drAmt = (row["dr_amt"] == DBNull.Value ? 0 : (double)row["dr_amt"]);
                crAmt = (row["cr_amt"] == DBNull.Value ? 0 : (double)row["cr_amt"]);

                totalBalance += (drAmt - crAmt);
                row["balance"] = totalBalance;
            }
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e) {
            if (GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false) == false) {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str11068);
                return;
            }

            MjDataGridPrintContent printContent = new MjDataGridPrintContent();
            printContent.Header.Title = Title;
            // Takes the office text after "]" and skips one more character; for "[01] Main" this
            // gives "Main". Without a "]", IndexOf returns -1, so only the first character is
            // dropped.
            printContent.Header.LeftText = cmbOffice.Text.Substring(cmbOffice.Text.IndexOf("]") + 2);
            printContent.Header.CenterText = String.Format(Properties.Resources.Str04019, termDate.Text1, termDate.Text2);
            dataGrid.PrintDialog(printContent);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e) {
            GMod.ExportToExcel(dataGrid);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // This skips events where either side is empty, such as the first selection made by
            // the fill.
            if (e.RemovedItems.Count == 0 || e.AddedItems.Count == 0)
                return;

            int ocode = (int)(e.AddedItems[0] as DataRowView)[cmbOffice.SelectedValuePath];
            (this.fbCreator.Parms as EmployeesFindWindow.Params).Ocode = ocode;
            fbCreator.ClearTextAndCode();

            // The query runs only when the added item is the current selection.
            if (ocode != (int)cmbOffice.SelectedValue)
                return;

            // query
            ControlsUtil.PerformClick(btnQuery);
        }

        private void findbox_AfterFind(object sender, bool succ) {
            // A failed lookup leaves the grid unchanged.
            if (!succ)
                return;

            // query
            ControlsUtil.PerformClick(btnQuery);
        }

        private void btnOption_Click(object sender, RoutedEventArgs e) {
            AcntCashTellerOptionWindow win = new AcntCashTellerOptionWindow(m_cfgForm);
            win.Owner = this.Owner;

            // Cancelling keeps the current option; confirming reloads it without running the
            // query, so it takes effect on the next query.
            if (win.ShowDialog() != true)
                return;

            InitFormConfig();
        }

        private void InitFormConfig() {
            isChecked[0] = Boolean.Parse(m_cfgForm.GetValue("매입(출)환입 및 에누리 포함", "False"));
        }

    }
}
