/*
 * Builds a fund-position report for a date range and shows it in dataGrid1. RefreshSheet assembles
 * one UNION ALL query over payment, receive, cashbook and bankbook data and runs it twice: once
 * for all history up to the end date and once for the period. It then folds the history rows into
 * one report row per key, with outflow, inflow, period net, opening balance and closing balance.
 * InitControls fills the combos and loads the credit card and bank book lookup tables that
 * RefreshSheet reads, and it sets bFirst last. Hotkeys, the search box and most option controls
 * lead to btnQuery, which calls RefreshSheet. A row double-click or the detail button opens a
 * detail report for that row's type.
 */
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using J3Main.Modules;
using J3Main.Properties;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace J3Main
{
    /// <summary>
    /// FundAccountsReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class FundAccountsReportUC : MdiChildCommon
    {
        /// <summary>
        /// Report rows, rebuilt from scratch by every RefreshSheet and bound to dataGrid1.
        /// DetailContentView reads typecode and subcode back from the focused row of this table.
        /// </summary>
        private DataTable m_dtTable;
        private DataTable m_dtTableCRCard;

        private IConfigManager m_cfgForm;       // 검색조건 옵션관리자
        private IConfigManager m_cfgGrid;       // 그리드형태 옵션관리자
        /// <summary>
        /// Stays false until InitControls has finished. While it is false, the hide-card,
        /// cash-detail, account-kind and detail-button handlers return early, so applying the
        /// defaults runs no query.
        /// </summary>
        private Boolean bFirst = false;

        /// <summary>
        /// Filled once in InitControls with the non-hidden cards. RefreshSheet looks up a card's
        /// name here by matching nidx to the row's sub code.
        /// </summary>
        private DataTable m_CreaditCardDt;      // credit_card 데이타 테이블
        /// <summary>
        /// Reloaded whenever the office combo changes. RefreshSheet takes the bank book name and
        /// begin_amount from here, so a book that belongs to an office not loaded here shows no
        /// name and no begin amount.
        /// </summary>
        private DataTable m_BankBookDt;         // bankdook 데이타 테이블

        /// <summary>
        /// Null until the first GetRecvTypeName call loads it; it is then kept for the life of the
        /// form.
        /// </summary>
        private DataTable m_CodeDicDataTable;   // Master_Code 데이타 테이블 

        public FundAccountsReportUC()
        {
            InitializeComponent();

            // The grid config is keyed by the form config's ID, so the form config must be fetched
            // first.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        // 시작
        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // 컨트롤 초기화
            if (!InitControls())
            {
                // When the common load step or the combo setup fails, the form closes before any
                // query is built.
                Close();
                return;
            }
        }

        // 닫힘
        private void MdiChildCommon_Closing(object sender, ItemCancelEventArgs e)
        {
            // Form options are saved first, then the grid layout, each through its own mechanism.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        // 단축키
        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F3 moves focus to the date picker whatever modifiers are held. F5, F7 and F8 act
            // only with no modifier, and they simulate button clicks so the same handlers run,
            // including the print permission check.
            switch (e.Key)
            {
                case Key.F3:
                    dtpDate.Focus();
                    break;
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnQuery); }
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnPrint); }
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None) { ControlsUtil.PerformClick(btnExcel); }
                    break;
            }
        }

        #region 버튼

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing is refused with a message when the user lacks the print permission. The
            // grid itself is still shown.
            if (!GVar.Auth.GetValue("(GV)PrintYn", DbObject.AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }

            /* 헤더, 푸터 설정 */
            MjDataGridPrintContent printUI = new MjDataGridPrintContent();
            printUI.Header.Title = this.Title;
            printUI.Header.LeftText = GVar.LoginUser.OfficeName;
            // The centre header text is the resource prefix, both selected dates in short format,
            // and a closing parenthesis.
            printUI.Header.CenterText = Properties.Resources.Str04545 + " " + dtpDate.SelectedDate1.ToShortDateString() + " ~ " + dtpDate.SelectedDate2.ToShortDateString() + " )";
            printUI.IsLandscape = true;
            dataGrid1.PrintDialog(printUI);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports the grid as currently shown, subtotal and total rows included, through the
            // shared helper with these fixed flags.
            GMod.ExportToExcel(dataGrid1, false, "", false, false, false, true);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            // Every path that refreshes the report, including the hotkeys and option handlers,
            // ends up here.
            RefreshSheet();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void searchManageBox_Query(object sender, EventArgs e)
        {
            // The search box's query request is routed through the Query button, so it behaves
            // exactly like a click.
            ControlsUtil.PerformClick(btnQuery);
        }
        #endregion

        // 컨트롤 초기화
        private Boolean InitControls()
        {
            // 부모 객체 초기화
            if (!LoadedCommon(m_cfgForm))
                return false;

            // With AddonOfficesDirector, the office list is requested with the extra argument 1.
            // In both branches an "all" item is placed on top and the login office is preselected.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                FillComboBoxUtil.Fill(cmbOffice, DbObject.OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOffice, DbObject.OfficesTable.GetFillComboBoxData(false), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }

            if (!GVar.LoginUser.IsAdmin) { cmbOffice.IsEnabled = false; }
            // This runs after the admin check so that the office permission can enable the combo
            // again for non-admin users.
            if (GVar.Auth.IsEnabledOfficeComboBox) { cmbOffice.IsEnabled = true; }  // ★★ 권한에서 적용시키면 목록 변경 가능

            // Card names are loaded once, with no office filter, and are not reloaded when the
            // office changes.
            CreaditCardDataTable();

            // -2 limits bank books to the login user's office until a different office is picked.
            BankBookDataTable(-2);

            // RefreshSheet reads only SelectedIndex. Index 0 adds both the payment/receive
            // branches and the cashbook branches, index 1 adds only the payment/receive branches,
            // and index 2 adds only the cashbook branches.
            cmbAcnt.ItemsSource = new[] {
                                    new KeyValuePair<int,string>(0,Properties.Resources.Str00428),
                                    new KeyValuePair<int,string>(1,Properties.Resources.Str04542),
                                    new KeyValuePair<int,string>(2,Properties.Resources.Str04543)
                                    };
            cmbAcnt.SelectedIndex = 0;

            // Restores the hide-card choice saved by chkHideCRCard_Click; the default is the
            // string form of false. Because bFirst is still false, the click handler cannot fire a
            // query here.
            chkHideCRCard.IsChecked = bool.Parse(m_cfgForm.GetValue("자금현황_카드숨김", false.ToString()));

            // 스프레드 초기화
            InitSpread();

            // 기간에 상관없는 전체의 금액을 의미	 
            dataGrid1.ToolTip = Properties.Resources.Str04544;
            // Set last so that checkbox and combo handlers fired while the defaults are applied do
            // not start a query.
            bFirst = true;
            return true;
        }

        private void InitSpread()
        {
            // Applies the saved grid style, then formats the five amount columns with the
            // configured number of price decimals.
            dataGrid1.SetMjStyle(m_cfgGrid, this);

            dataGrid1.SetColumnTypeNumber("prev", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("in", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("out", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("termbaln", GVar.ConfigDB.OptPriceDecNum);
            dataGrid1.SetColumnTypeNumber("lastbaln", GVar.ConfigDB.OptPriceDecNum);
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the selection that happens while the combo is first filled, so the bank book
            // table is only reloaded on a real change.
            if (e.RemovedItems.Count == 0)
                return;

            // Clears the grid so figures for the old office are not left showing. A new query must
            // be started by the user.
            dataGrid1.ItemsSource = null; // 그릇을 비운다.

            if (cmbOffice.SelectedIndex == 0)
            {
                // Index 0 is the "all" entry added at the top, so -1 loads bank books of every
                // office.
                BankBookDataTable(-1); // 전체 Office Data Get
            }
            else
            {
                // Any other entry loads only the bank books of the chosen office, by its code.
                BankBookDataTable(cmbOffice.SelectedValue.ToString().ConvertToInt());
            }
        }

        private void dataGrid1_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
        }


        // 더블클릭
        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left-button double-click opens the detail view.
            if (e.ChangedButton != MouseButton.Left)
                return;

            DetailContentView();
        }

        // 상세보기
        private void DetailContentView()
        {
            // Rows with an empty typecode are ignored, so only rows whose typecode RefreshSheet
            // filled open a detail report.
            DataRowView drView = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            if (drView == null || drView["typecode"].ToString() == "")
            {
                return;
            }

            string str1 = string.Empty;
            string str2 = string.Empty;

            str1 = drView["typecode"].ToString();
            str2 = drView["subcode"].ToString();

            // ctype is used only to choose the title prefix; the type passed to the detail screen
            // is worked out again below.
            PaymentType ctype = (PaymentType)str1.ConvertToInt();

            // Type 0 opens the cash teller report; every other type opens the bank statement
            // report with the row's type and sub code.
            if (str1 == "0")
            {
                // The cash teller report receives only the period. Office and account choices are
                // not passed to it.
                CashTellerReportUC pform = new CashTellerReportUC();
                if (pform != null)
                {
                    var mm = (MainWindow)Application.Current.MainWindow;
                    mm.MdiChildClose(pform);
                    mm.MdiChildShow(pform);
                    // The period is set after the window is shown.
                    pform.SettermDate(dtpDate.SelectedDate1, dtpDate.SelectedDate2);
                    return;
                }
            }
            else
            {
                String sTitle = string.Empty;
                if (ctype == PaymentType.BANK_BOOK)
                {
                    // Bank book and credit card rows get their own title prefix. Any other type
                    // uses only the common suffix.
                    sTitle = Properties.Resources.Str01223;
                }
                else if (ctype == PaymentType.CREDIT_CARD)
                {
                    sTitle = Properties.Resources.Str00894;
                }

                sTitle += Properties.Resources.Str04547;
                BankStatementReportUC pform = new BankStatementReportUC(sTitle);
                if (pform != null)
                {
                    var mm = (MainWindow)Application.Current.MainWindow;
                    mm.MdiChildClose(pform);
                    mm.MdiChildShow(pform);

                    PaymentType iType;
                    // Type codes above 4 are passed to the statement screen as type 5 with the
                    // real code in iCreaditType, matching the query, which uses such codes as
                    // their own sub code.
                    int iCreaditType = 0;
                    if (str1.ConvertToInt() > 4)
                    {
                        // Example: a row with typecode 7 is passed with type 5 and iCreaditType 7.
                        // Codes of 4 and below pass through unchanged with iCreaditType 0.
                        iCreaditType = str1.ConvertToInt();
                        str1 = "5";
                    }
                    iType = (PaymentType)str1.ConvertToInt();

                    // The account-kind and office combos are passed as their display text, not as
                    // codes.
                    pform.SettermDate(dtpDate.SelectedDate1, dtpDate.SelectedDate2, cmbAcnt.Text, cmbOffice.Text, iType, str2, iCreaditType);
                }
            }
        }

        private void dataGrid1_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            // color_display is an unbound column backed by the integer "color" field. Reads
            // convert the integer to a Color, and writes store the edited value back into "color".
            if (e.Column.FieldName == "color_display")
            {
                if (e.IsGetData)
                {
                    // When "color" is empty, e.Value is left unset and the cell shows no colour.
                    if (e.GetListSourceFieldValue("color").ToString() != string.Empty)
                    {
                        // The stored int is split into bytes in the machine's byte order and
                        // mapped to A, R, G, B in that order, so the saved value must be written
                        // the same way.
                        byte[] tmpByte = BitConverter.GetBytes(int.Parse(e.GetListSourceFieldValue("color").ToString()));
                        System.Windows.Media.Color col = new System.Windows.Media.Color();
                        col.A = tmpByte[0];
                        col.R = tmpByte[1];
                        col.G = tmpByte[2];
                        col.B = tmpByte[3];
                        e.Value = col;
                        return;
                    }
                }
                else
                {
                    // On a write, the list index is converted to a row handle before the value is
                    // stored in the "color" field.
                    dataGrid1.SetCellValue(dataGrid1.GetRowHandleByListIndex(e.ListSourceRowIndex), "color", e.Value);
                }
            }
        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // View permission is checked once the content has rendered. Without it the form closes
            // before the user can query.
            if (!GVar.Auth.CheckAuth(this.GetType().Name, DbObject.AuthorityType.VIEW_OR_USE))
            {
                Close();
                return;
            }

            dtpDate.Focus();
        }

        private void RefreshSheet()
        {
            string sQuery = string.Empty;
            string stm = string.Empty;
            string sSubCode = string.Empty;
            string sAccName = string.Empty;
            string sGroupAcnt = string.Empty;
            DataTable dsSource = new DataTable();
            DataTable dsTemp = new DataTable();
            string sType = string.Empty;
            // dTot is the period net change of the current group, and dBalanceTot is its running
            // balance over all history up to the end date. Both are reset for each group.
            double dTot = 0;
            double dBalanceTot = 0;
            int iType = 0;
            int iSubCode = 0;
            string sTypeName = string.Empty;
            string sSubName = string.Empty;
            double dPayment = 0;
            double dIncome = 0;
            double dPrevBaln = 0;
            double dTotBaln = 0;
            double dPrevBaln2 = 0;

            // The wait cursor and wait dialog are restored and closed on both exits below: the
            // empty-result return and the normal end.
            Cursor = System.Windows.Input.Cursors.Wait;
            WaitDialog WndDialog = new WaitDialog(Owner, Properties.Resources.Str04546);

            m_dtTable = new DataTable();
            // The table is created fresh just above, so this block always runs; every refresh
            // rebuilds the columns and discards earlier rows.
            if (m_dtTable.Columns.Count == 0)
            {
                m_dtTable.Columns.Add("typename", typeof(string));
                m_dtTable.Columns.Add("typecode", typeof(string));
                m_dtTable.Columns.Add("subcode", typeof(int));
                m_dtTable.Columns.Add("subname", typeof(string));
                m_dtTable.Columns.Add("acntname", typeof(string));
                m_dtTable.Columns.Add("out", typeof(double)); // 출금금액
                m_dtTable.Columns.Add("in", typeof(double)); // 입금금액
                m_dtTable.Columns.Add("termbaln", typeof(double)); // 합계
                m_dtTable.Columns.Add("lastbaln", typeof(double)); // 잔액
                m_dtTable.Columns.Add("prev", typeof(double)); // 직전잔액
            }

            // This exact substring is later replaced to build the whole-history query, so it must
            // appear in the query text only as the date predicate.
            stm = " BETWEEN '" + dtpDate.Text1 + "' AND '" + dtpDate.Text2 + "'";


            // 카드, 계좌, 현금 통합
            if (cmbAcnt.SelectedIndex < 2 || (cmbAcnt.Text == string.Empty))
            {
                // The payment and receive branches are only added when no cash book account is
                // chosen, because they have no account code to filter on.
                if (fbCashbookAcnt.Text == string.Empty)
                {
                    //Receive + Invest 
                    for (int n = 0; n < 2; n++)   // n = 0(Receive), n = 1(Invest)
                    {
                        // The branch number n is the first selected column. Later code reads it by
                        // position to tell outlay branches from income branches.
                        sQuery = sQuery + " SELECT " + n + ", c.dealtype AS ctypeX";
                        sQuery += " , CASE";
                        // The derived sub code collapses dealtype 0 (and anything below 1), 3 and
                        // 4 to '0', uses the dealtype itself above 4, and keeps c.subcode for
                        // dealtypes 1 and 2. Example: dealtype 6 gives subcodeX 6, and dealtype 1
                        // with subcode 12 gives 12.
                        sQuery = sQuery + " WHEN c.dealtype < 1 THEN '0'";
                        sQuery = sQuery + " WHEN c.dealtype = 3 THEN '0'";
                        sQuery = sQuery + " WHEN c.dealtype = 4 THEN '0'";
                        sQuery = sQuery + " WHEN c.dealtype > 4 THEN c.dealtype ";
                        sQuery += " ELSE c.subcode";
                        sQuery += " END AS subcodeX";
                        sSubCode = "subcodeX";

                        if (chkCashDetail.IsChecked == false)
                        {
                            // In summary mode the account name is a constant, so each type and sub
                            // code forms a single group. In detail mode it is the resource text
                            // padded with spaces to 50 characters.
                            sQuery += ", '전체' AS acntname";
                        }
                        else
                        {
                            sQuery = sQuery + ", '" + Properties.Resources.Str04542.PadRight(50, ' ') + "' AS acntname";
                        }

                        if (chkIncludeFees.IsChecked == true)
                        {
                            // With fees included, each sum adds c.fee to c.amount row by row.
                            sQuery += ", SUM(c.amount + c.fee) AS sumtot";
                        }
                        else
                        {
                            sQuery += ", SUM(c.amount) AS sumtot";
                        }

                        if (n == 0)
                            sQuery += " FROM payment AS c";
                        else
                            sQuery += " FROM receive AS c";

                        if (GVar.ConfigDB.AddonOfficesDirector)
                        {
                            // With AddonOfficesDirector, only rows from offices linked to the
                            // login office through office_x_office are counted.
                            sQuery += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
                        }

                        sQuery = sQuery + " WHERE c.dealdate " + stm;
                        // Dealtype 2 is left out here because bank book movements come from the
                        // next loop, which joins bankbook. Dealtype 4 is left out of both loops.
                        sQuery = sQuery + " AND c.dealtype <> 2";
                        sQuery = sQuery + " AND c.dealtype <> 4";

                        if (cmbOffice.SelectedIndex > 0)
                        {
                            sQuery += " AND c.ocode = " + cmbOffice.SelectedValue?.ToString().ConvertToInt();
                        }

                        if (chkHideCRCard.IsChecked == true)
                        {
                            // Hiding cards drops dealtype 1 from every branch, here and in the
                            // cashbook branches below.
                            sQuery += " AND c.dealtype <> 1";
                        }

                        sQuery = sQuery + " GROUP BY c.dealtype, " + sSubCode;
                        // Each payment/receive branch ends with UNION ALL, since the bank book
                        // loop always follows.
                        sQuery += " UNION ALL ";
                    }

                    //Bank_Book
                    for (int n = 2; n < 4; n++)   // n = 2(Bank_Book Receive), n = 3(Bank_Book Invest)
                    {
                        sQuery = sQuery + " SELECT " + n + " , c.dealtype AS ctypeX ";
                        sQuery += " , CASE";
                        sQuery = sQuery + " WHEN c.dealtype < 1 THEN '0'";
                        sQuery = sQuery + " WHEN c.dealtype = 3 THEN '0'";
                        sQuery = sQuery + " WHEN c.dealtype = 4 THEN '0'";
                        sQuery = sQuery + " WHEN c.dealtype > 4 THEN c.dealtype ";
                        sQuery += " ELSE c.subcode";
                        sQuery += " END AS subcodeX";
                        sSubCode = "subcodeX";

                        if (chkCashDetail.IsChecked == false)
                        {
                            sQuery += ", '전체' AS acntname";
                        }
                        else
                        {
                            sQuery = sQuery + ", '" + Properties.Resources.Str04542.PadRight(50, ' ') + "' AS acntname";
                        }

                        if (chkIncludeFees.IsChecked == true)
                        {
                            sQuery += ", SUM(c.amount + c.fee) AS sumtot";
                        }
                        else
                        {
                            sQuery += ", SUM(c.amount) AS sumtot";
                        }

                        if (n == 2)
                            sQuery += " FROM payment AS c";
                        else
                            sQuery += " FROM receive AS c";

                        if (GVar.ConfigDB.AddonOfficesDirector)
                        {
                            sQuery += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
                        }

                        if (chkViewHidden.IsChecked == false)
                        {
                            // Hidden bank books are left out unless the view-hidden box is
                            // checked. The same join rule is used in the cashbook bank book
                            // branches.
                            sQuery += " INNER JOIN bankbook AS b ON (c.subcode = b.nidx AND b.hidden = 0)";
                        }
                        else
                        {
                            sQuery += " INNER JOIN bankbook AS b ON (c.subcode = b.nidx)";
                        }

                        sQuery = sQuery + " WHERE c.dealdate " + stm;
                        // Only bank book movements, whose subcode points into bankbook through the
                        // join above.
                        sQuery = sQuery + " AND c.dealtype = 2";
                        sQuery = sQuery + " AND c.dealtype <> 4";

                        if (cmbOffice.SelectedIndex > 0)
                        {
                            sQuery += " AND c.ocode = " + cmbOffice.SelectedValue?.ToString().ConvertToInt();
                        }

                        if (chkHideCRCard.IsChecked == true)
                        {
                            sQuery += " AND c.dealtype <> 1";
                        }

                        sQuery = sQuery + " GROUP BY c.dealtype, " + sSubCode;

                        // When only bank book entries are asked for, the cash book branches are
                        // not appended, so the trailing UNION ALL is left off after the last bank
                        // book branch.
                        if (cmbAcnt.SelectedIndex != 1 || n == 2)
                        {
                            sQuery += " UNION ALL ";
                        }
                    }

                }
            }

            // The cashbook branches are added for every account-kind index except 1.
            if (cmbAcnt.SelectedIndex != 1) // 현금, Other
            {
                //CashBook - 출금
                for (int n = 4; n < 6; n++)
                {
                    sQuery = sQuery + " SELECT " + n;
                    // ctypeX takes the value of c.ctype in every case. The result is grouped and
                    // sorted under the same column position as dealtype in the branches above.
                    sQuery += ", CASE c.ctype";
                    sQuery += " WHEN 0 THEN 0";
                    sQuery = sQuery + " WHEN 2 THEN 2";
                    sQuery = sQuery + " WHEN 1 THEN 1";
                    sQuery += " ELSE c.ctype END AS ctypeX";
                    sSubCode = "ctypeX";

                    // Unlike the payment/receive branches, the sub code here is taken directly
                    // from c.subcode.
                    sQuery += ", c.subcode AS subcodeX ";

                    if (chkCashDetail.IsChecked == false)
                    {
                        sQuery += ", '전체' AS acntname";
                        sGroupAcnt = string.Empty;
                    }
                    else
                    {
                        // Detail mode lists real cashbook account names and adds ac.name to the
                        // GROUP BY, so each account becomes its own report row.
                        sQuery += ", ac.name AS acntname";
                        sGroupAcnt = ", ac.name";
                    }

                    if (n == 4)
                    {
                        sQuery += " , SUM(c.outlay) AS sumtot";
                    }
                    else
                    {
                        sQuery += " , SUM(c.income) AS sumtot";
                    }

                    sQuery += " FROM cashbook AS c";
                    sQuery += " INNER JOIN cashbook_accounts AS ac ON ( c.acntcode = ac.code ) ";
                    if (GVar.ConfigDB.AddonOfficesDirector)
                    {
                        sQuery += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
                    }
                    sQuery = sQuery + " WHERE c.sdate " + stm;
                    // Cashbook rows of type 2 are left out here; they are counted only by the bank
                    // book cashbook loop below.
                    sQuery += " AND c.ctype <> 2";

                    if (cmbOffice.SelectedIndex > 0)
                    {
                        sQuery += " AND c.ocode = " + cmbOffice.SelectedValue?.ToString().ConvertToInt();
                    }

                    // The cashbook account filter applies only to cashbook branches. When its text
                    // is filled in, the payment/receive branches are not added at all.
                    if (fbCashbookAcnt.Code != string.Empty)
                    {
                        sQuery = sQuery + " AND c.acntcode = " + fbCashbookAcnt.Code?.ConvertToInt();
                    }

                    if (chkHideCRCard.IsChecked == true)
                    {
                        sQuery += " AND c.ctype <> 1";
                    }

                    if (n == 4)
                    {
                        // Each cashbook row carries both an outlay and an income column, so zero
                        // sums are filtered out per branch to avoid empty outlay or income groups.
                        sQuery += " AND c.outlay <> 0";
                    }
                    else
                    {
                        sQuery += " AND c.income <> 0";
                    }

                    // Groups by type, sub code and, in detail mode, account name, matching the key
                    // that the fold loop builds.
                    sQuery = sQuery + " GROUP BY " + sSubCode + ", c.subcode " + sGroupAcnt;
                    sQuery += " UNION ALL ";
                }


                //BankBook - 출금
                for (int n = 6; n < 8; n++)
                {
                    sQuery = sQuery + " SELECT " + n;
                    sQuery += ", CASE c.ctype";
                    sQuery += " WHEN 0 THEN 0";
                    sQuery = sQuery + " WHEN 2 THEN 2";
                    sQuery = sQuery + " WHEN 1 THEN 1";
                    sQuery += " ELSE c.ctype END AS ctypeX";
                    sSubCode = "ctypeX";

                    sQuery += ", c.subcode AS subcodeX ";

                    if (chkCashDetail.IsChecked == false)
                    {
                        sQuery += ", '전체' AS acntname";
                        sGroupAcnt = string.Empty;
                    }
                    else
                    {
                        sQuery += ", ac.name AS acntname";
                        sGroupAcnt = ", ac.name";
                    }

                    if (n == 6)
                    {
                        sQuery += " , SUM(c.outlay) AS sumtot";
                    }
                    else
                    {
                        sQuery += " , SUM(c.income) AS sumtot";
                    }

                    sQuery += " FROM (cashbook AS c";
                    sQuery += " INNER JOIN cashbook_accounts AS ac ON ( c.acntcode = ac.code )) ";

                    if (chkViewHidden.IsChecked == false)
                    {
                        sQuery += " INNER JOIN bankbook AS b ON (c.subcode = b.nidx AND b.hidden = 0)";
                    }
                    else
                    {
                        sQuery += " INNER JOIN bankbook AS b ON (c.subcode = b.nidx)";
                    }

                    if (GVar.ConfigDB.AddonOfficesDirector)
                    {
                        sQuery += " INNER JOIN office_x_office as ox ON (c.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
                    }

                    sQuery = sQuery + " WHERE c.sdate " + stm;
                    // Only type 2 cashbook rows, tied to a bank book through the join above.
                    sQuery += " AND c.ctype = 2";

                    if (cmbOffice.SelectedIndex > 0)
                    {
                        sQuery += " AND c.ocode = " + cmbOffice.SelectedValue?.ToString().ConvertToInt();
                    }

                    if (chkHideCRCard.IsChecked == true)
                    {
                        sQuery += " AND c.ctype <> 1";
                    }

                    if (n == 6)
                    {
                        sQuery += " AND c.outlay <> 0";
                    }
                    else
                    {
                        sQuery += " AND c.income <> 0";
                    }

                    sQuery = sQuery + " GROUP BY " + sSubCode + ", subcode " + sGroupAcnt;

                    // Only the first of the two branches ends with UNION ALL, because this is the
                    // last block of the query.
                    if (n == 6)
                    {
                        sQuery += " UNION ALL ";
                    }
                }
            }

            if (sQuery.Length > 0)
            {
                // Sorting by type, sub code and account name keeps rows of one key next to each
                // other, which the grouping loop further down depends on; the branch number is the
                // last sort key.
                sQuery += " ORDER BY 2";
                sQuery += " , 3, 4, 1";
            }


            string sQueryTotal = string.Empty;
            // The whole-history query reuses the period query text with the BETWEEN range swapped
            // for "<= end date", so both result sets share one column layout and branch numbering;
            // any edit to stm or to the query text must keep that substring replaceable.
            sQueryTotal = sQuery.Replace(stm, "<= '" + dtpDate.Text2 + "'");

            // When no branch was added, for example with index 1 and a cashbook account chosen,
            // the query text is empty. dsTemp then stays the empty table and the no-rows message
            // is shown.
            if (sQueryTotal.Length > 0)
            {
                // The whole-history query runs first. The period query runs only when history has
                // rows.
                dsTemp = GVar.Db.GetDataTable(sQueryTotal);
            }

            if (dsTemp == null || dsTemp.Rows.Count == 0)
            {
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO);
                dataGrid1.ItemsSource = null;
                Cursor = System.Windows.Input.Cursors.Arrow;
                WndDialog.Close();
                return;
            }

            // The period query uses the same filters over a narrower date range, so every key it
            // returns also appears in the history result.
            dsSource = GVar.Db.GetDataTable(sQuery);

            int j = 0;
            // bcheck marks history rows already folded into a report row; it defaults to 0 for
            // every row.
            DataColumn columnX = new DataColumn("bcheck", typeof(System.Int32));
            columnX.DefaultValue = 0;
            dsTemp.Columns.Add(columnX);

            while (j < dsTemp.Rows.Count)
            {
                // dr is never attached to the table. Its values are copied in through ItemArray,
                // so the same row object can be filled twice in one pass.
                DataRow dr = m_dtTable.NewRow();

                sAccName = string.Empty;
                sType = string.Empty;
                iType = 0;
                iSubCode = 0;
                sTypeName = string.Empty;
                sSubName = string.Empty;
                dPayment = 0;
                dIncome = 0;
                dBalanceTot = 0;
                dTotBaln = 0;
                dPrevBaln = 0;
                dPrevBaln2 = 0;

                // The grouping key is ctypeX, subcodeX and acntname concatenated as text. Example:
                // type 2, sub code 15 and name X give "215X".
                sType = dsTemp.Rows[j]["ctypeX"].ToString() + dsTemp.Rows[j]["subcodeX"].ToString() + dsTemp.Rows[j]["acntname"].ToString();
                dTot = 0;
                dBalanceTot = 0;

                // The type label comes from code dictionary group 6. An unknown code gives an
                // empty label.
                sTypeName = GetRecvTypeName(dsTemp.Rows[j]["ctypeX"].ToString().ConvertToInt());
                iType = dsTemp.Rows[j]["ctypeX"].ToString().ConvertToInt();
                iSubCode = dsTemp.Rows[j]["subcodeX"].ToString().ConvertToInt();

                switch ((PaymentType)dsTemp.Rows[j]["ctypeX"].ToString().ConvertToDouble())
                {
                    case PaymentType.BANK_BOOK:
                        if (m_BankBookDt.Rows.Count > 0)
                        {
                            // The bank book is matched by nidx against the sub code. When no book
                            // is found, the sub name stays empty and no begin amount is used.
                            DataRow[] dr1 = m_BankBookDt.Select(" nidx = " + iSubCode.ToString());
                            if (dr1.Length != 0)
                            {
                                sSubName = dr1[0]["name"].ToString();
                                if (chkCashDetail.IsChecked == false)
                                {
                                    // In summary mode the bank book's begin amount seeds the
                                    // running balance, so the closing balance includes it.
                                    dBalanceTot = dr1[0]["begin_amount"].ToString().ConvertToDouble();
                                }
                                else
                                {
                                    // 첫행 잔액 표시
                                    DataRow[] dr2 = m_dtTable.Select("typecode = " + iType.ToString() + "and subcode = " + iSubCode.ToString());
                                    // In detail mode the begin amount is shown as a separate row
                                    // placed before the first row of that type and sub code, and
                                    // only when it is nonzero. Example: begin 1000 gives a row
                                    // with prev 1000, lastbaln 1000 and zero out, in and termbaln.
                                    // The group rows themselves do not include it.
                                    double dAmount = dr1[0]["begin_amount"].ToString().ConvertToDouble();
                                    if (dr2.Length == 0 && dAmount != 0)
                                    {
                                        sAccName = "기초잔액";
                                        dPrevBaln2 = dAmount;
                                        dTotBaln = dAmount;

                                        dr["typename"] = sTypeName;
                                        dr["typecode"] = iType;
                                        dr["subcode"] = iSubCode;
                                        dr["subname"] = sSubName;
                                        dr["acntname"] = sAccName;
                                        dr["out"] = dPayment; // 출금금액
                                        dr["in"] = dIncome; // 입금금액
                                        dr["termbaln"] = dPrevBaln; // 합계
                                        dr["lastbaln"] = dTotBaln; // 잔액
                                        dr["prev"] = dPrevBaln2;//직전잔액

                                        // Copying through ItemArray adds a new row and leaves dr
                                        // free to be refilled for the group row below.
                                        m_dtTable.Rows.Add(dr.ItemArray);
                                    }
                                }
                            }
                        }
                        break;

                    case PaymentType.CREDIT_CARD:
                        if (m_CreaditCardDt.Rows.Count > 0)
                        {
                            DataRow[] dr1 = m_CreaditCardDt.Select(" nidx = " + iSubCode.ToString());
                            if (dr1.Length != 0)
                            {
                                sSubName = dr1[0]["name"].ToString();
                            }
                        }

                        break;
                    case PaymentType.CASH:
                    case PaymentType.OTHER:
                        sSubName = "";
                        break;
                }

                // The account name is taken from the query again here, replacing the label used
                // for the begin-amount row.
                sAccName = dsTemp.Rows[j]["acntname"].ToString();

                // out in sum
                if (dsSource.Rows.Count > 0)
                {
                    // Matches the period rows that belong to the same ctypeX, subcodeX and
                    // acntname key as the current whole-history row; quotes are doubled so account
                    // names containing an apostrophe do not break the filter expression.
                    DataRow[] dr1 = dsSource.Select("ctypeX = " + dsTemp.Rows[j]["ctypeX"].ToString()
                                            + " AND subcodeX = '" + dsTemp.Rows[j]["subcodeX"].ToString().Replace("'", "''")
                                            + "' AND acntname = '" + dsTemp.Rows[j]["acntname"].ToString().Replace("'", "''") + "'");
                    if (dr1.Length != 0)
                    {
                        foreach (DataRow mr in dr1)
                        {
                            // Column 0 is the branch number written by the SELECT: even branches
                            // (0, 2, 4, 6) are outlay sums and odd branches (1, 3, 5, 7) are
                            // income sums, so the period net change is income minus outlay.
                            // Example: outlay 300 and income 1000 give out 300, in 1000, termbaln
                            // 700.
                            switch (mr[0].ToString().ConvertToInt())
                            {
                                case 0:
                                case 2:
                                case 4:
                                case 6:
                                    dPayment = mr["sumtot"].ToString().ConvertToDouble() + dPayment;
                                    dTot -= mr["sumtot"].ToString().ConvertToDouble();
                                    break;
                                case 1:
                                case 3:
                                case 5:
                                case 7:
                                    dIncome = mr["sumtot"].ToString().ConvertToDouble() + dIncome;
                                    dTot += mr["sumtot"].ToString().ConvertToDouble();
                                    break;
                            }
                        }
                    }
                }

                // termbaln stays 0 when the key has no period rows or the period net is zero.
                if (dTot != 0)
                {
                    dPrevBaln = dTot;
                }

                // Walks the not-yet-consumed rows in the ORDER BY order and adds up every row that
                // shares the current key, stopping at the first different key; this only groups
                // correctly because the query sorts by ctypeX, subcodeX and acntname before the
                // branch number.
                foreach (DataRow thisRows in dsTemp.Select(" bcheck = 0"))
                {
                    if (sType != thisRows["ctypeX"].ToString() + thisRows["subcodeX"].ToString() + thisRows["acntname"].ToString())
                        break;

                    switch (thisRows[0].ToString().ConvertToInt())
                    {
                        case 0:
                        case 2:
                        case 4:
                        case 6:
                            dBalanceTot -= thisRows["sumtot"].ToString().ConvertToDouble();
                            break;
                        case 1:
                        case 3:
                        case 5:
                        case 7:
                            dBalanceTot += thisRows["sumtot"].ToString().ConvertToDouble();
                            break;
                    }

                    // Marks only row j as consumed, not thisRows; j is advanced alongside so the
                    // next outer pass starts at the first row with a new key. On the last row j
                    // stays put, and the outer loop ends through the consumed-count check.
                    dsTemp.Rows[j]["bcheck"] = "1";
                    if (j != (dsTemp.Rows.Count - 1))
                    {
                        j += 1;
                    }
                }

                // The consumed count is taken after the fold, for the exit check below.
                DataRow[] thisRows1 = dsTemp.Select(" bcheck = 1");
                // Uses the type of the current group; for type 3 the whole-history balance is
                // not carried into the balance columns.
                if (iType != 3)
                {
                    dTotBaln = dBalanceTot;          // 잔액 = 합계
                    // Opening balance is worked back from the closing one: with a closing total of
                    // 5000 and a period net of 700, prev becomes 4300.
                    dPrevBaln2 = dBalanceTot - dTot; // 직전잔액 = 잔액 - 입금 + 출금
                }

                // Type 3 rows always show zero opening and closing balances, whatever the history
                // sums give.
                if (iType == 3)
                {
                    dTotBaln = 0;
                    dPrevBaln2 = 0;
                }

                dr["typename"] = sTypeName;
                dr["typecode"] = iType;
                dr["subcode"] = iSubCode;
                dr["subname"] = sSubName;
                dr["acntname"] = sAccName;
                dr["out"] = dPayment; // 출금금액
                dr["in"] = dIncome; // 입금금액
                dr["termbaln"] = dPrevBaln; // 합계
                dr["lastbaln"] = dTotBaln; // 잔액
                dr["prev"] = dPrevBaln2;//직전잔액

                m_dtTable.Rows.Add(dr.ItemArray);

                // Exits once every whole-history row is consumed; without this the outer loop
                // would keep re-reading the last row, because j is not advanced past the final
                // index.
                if (thisRows1.Length == dsTemp.Rows.Count)
                {
                    break;
                }
            }

            // The grid is bound before the summary rows are added; the helpers work on m_dtTable
            // as it is now bound.
            dataGrid1.ItemsSource = m_dtTable; // 그릇에 붓는다.
            if (m_dtTable.Rows.Count > 0)
            {
                string[] strSumCol = new string[] { "out", "in", "termbaln", "lastbaln", "prev" };
                // Subtotal rows are only added when there is more than one data row; the grand
                // total row is always added.
                if (m_dtTable.Rows.Count > 1)
                {
                    // The two subtotal passes group by subname and then by typename, both labelled
                    // with the same resource text, and sum the five amount columns.
                    dataGrid1.AddSubTotalRowSingleIndicate(m_dtTable, "typename", strSumCol, Properties.Resources.Str04549, "subname");
                    dataGrid1.AddSubTotalRowSingleIndicate(m_dtTable, "typename", strSumCol, Properties.Resources.Str04549, "typename");
                }
                // The grand total row sums the same five columns over the table.
                dataGrid1.AddGrandTotalSummaryRow(m_dtTable, "typename", strSumCol, Properties.Resources.Str04450, "typename");
            }

            Cursor = System.Windows.Input.Cursors.Arrow;
            WndDialog.Close();

            // The success message is shown even when the fold produced no report rows.
            FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC);

        }

        private string GetRecvTypeName(int iType)
        {
            string sName = string.Empty;

            if (m_CodeDicDataTable == null)
            {
                // The dictionary is fetched at most once per form, on the first call; a null
                // result is fetched again on the next call.
                m_CodeDicDataTable = GMod.GetCodeDictionary(6);
            }

            if (m_CodeDicDataTable != null && m_CodeDicDataTable.Rows.Count > 0)
            {
                // Returns an empty string when the dictionary is empty or has no entry for the
                // code.
                DataRow[] dr = m_CodeDicDataTable.Select("code = " + iType.ToString());
                if (dr.Length != 0)
                {
                    sName = dr[0]["name"].ToString();
                }
            }
            return sName;
        }

        // credit_card 데이타 테이블
        private void CreaditCardDataTable()
        {
            string sQuery = string.Empty;
            // Loads non-hidden cards from every office; hidden cards therefore never get a name in
            // the report.
            sQuery = " SELECT nidx, ocode, biztype, name, cardnumber FROM credit_card WHERE hidden = 0";

            m_CreaditCardDt = GVar.Db.GetDataTable(sQuery);
        }

        // bankdook 데이타 테이블
        private void BankBookDataTable(int iOCode = -2, bool bHideView = false)
        {
            string sQuery = string.Empty;

            // The LEFT JOIN keeps bank books that have no begin record; their begin_amount is then
            // empty.
            sQuery = " SELECT a.* ";
            sQuery += ", b.begin_amount ";
            sQuery += " FROM bankbook AS a ";
            sQuery += " LEFT JOIN bankbook_begin as b ON a.nidx = b.bankbook_code ";
            sQuery += " WHERE 1 = 1 ";

            // -2 limits the list to the login office, -1 loads every office, and any other value
            // is used as an office code.
            if (iOCode == -2)
            {
                sQuery += " AND a.ocode = " + GVar.LoginUser.OfficeCode;
            }
            else
            {
                if (iOCode != -1)
                {
                    sQuery += " AND a.ocode = " + iOCode;
                }
            }

            // Hidden books are left out unless bHideView is true. Every call shown passes the
            // default false.
            if (!bHideView)
            {
                sQuery += " AND a.hidden = 0";
            }

            m_BankBookDt = GVar.Db.GetDataTable(sQuery);
        }

        private void chkCashDetail_Click(object sender, RoutedEventArgs e)
        {
            // Ignored during InitControls; afterwards every click re-runs the query in the new
            // mode.
            if (!bFirst) return;
            ControlsUtil.PerformClick(btnQuery);
        }

        private void chkHideCRCard_Click(object sender, RoutedEventArgs e)
        {
            if (!bFirst) return;
            var cc = sender as CheckBox;
            // The choice is stored only when the box has a value. The grid is cleared and the
            // query runs either way.
            if (cc.IsChecked.HasValue)
            {
                // Saved under the same key that InitControls reads, so the choice is kept between
                // sessions.
                m_cfgForm.SetValue("자금현황_카드숨김", cc.IsChecked.ToString());
                dataGrid1.ItemsSource = null;
            }
            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbAcnt_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Like the office combo, this ignores the selection made while the items are first
            // set, as well as any change before bFirst is set.
            if (e.RemovedItems.Count == 0)
                return;
            if (!bFirst) return;
            ControlsUtil.PerformClick(btnQuery);
        }

        private void btnDetail_Click(object sender, RoutedEventArgs e)
        {
            // Same action as a left double-click on a row, acting on the focused row.
            if (!bFirst) return;
            DetailContentView();
        }


        private void fbCashbookAcnt_AfterFind(object sender, bool succ)
        {
            // A successful account search clears the grid but does not start a query; the new
            // filter takes effect on the next query.
            if (!succ) return;
            dataGrid1.ItemsSource = null;
        }
    }
}
