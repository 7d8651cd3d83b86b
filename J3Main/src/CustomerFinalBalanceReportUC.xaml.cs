/*
 * Shows a grid of customers with their current outstanding balance, receivables in sales mode and
 * payables in buy mode, and can post one payment per selected customer to clear that balance. The
 * constructor picks the mode and its saved settings. Loading fills the filter controls and
 * restores their saved values. Most filter changes click the query button, which builds the SQL in
 * RefreshSheet from GetSqlSelect plus a WHERE clause. The batch button checks the selection, asks
 * for payment details once, and inserts one receive row per customer through RecvPaySaveBatch_Det.
 * It then re-reads each row it saved so the grid shows the new balance.
 */
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.Modules;
using J3Main.DbObject;
using J3Main.Properties;
using MjLib.DB;
using MjWpfForms.ZipCode;

namespace J3Main
{
    public partial class CustomerFinalBalanceReportUC : MdiChildCommon
    {
        /// <summary>
        /// Result of the last query and the grid's item source. It stays null until the first
        /// query, which IsValidRecvPay uses to refuse a batch before any data is loaded.
        /// </summary>
        private DataTable m_dtTable;
        /// <summary>
        /// Per-user form settings, keyed by type name and mode, so buy and sale windows keep
        /// separate values.
        /// </summary>
        private IConfigManager m_cfgForm;
        private IConfigManager m_cfgGrid;
        /// <summary>
        /// Search parameters shared with the customer finder box; the office combo handler updates
        /// its office code in place and reassigns it.
        /// </summary>
        private CustomersFindWindow.Params m_parm = new CustomersFindWindow.Params("");
        private BizMode m_BizMode;
        /// <summary>
        /// Empty receive-table result whose columns serve as the template that every batch row is
        /// built on; LoadDataReceipt reloads it before each batch.
        /// </summary>
        private DataTable m_dtTableRecTemp;
        /// <summary>
        /// Whether point management is on. Read on load; GetSavePoint computes points only when it
        /// is set.
        /// </summary>
        private bool m_bPointUseYn;
        /// <summary>
        /// Point type of the customer being processed, rewritten by GetSavePoint for each row; only
        /// type 1 earns points.
        /// </summary>
        private int m_iPointIndex;
        private string m_AuthTitle;

        public CustomerFinalBalanceReportUC(BizMode _bizMode)
        {
            InitializeComponent();

            // The mode is part of the config key, so the grid config built on the next line
            // inherits the split as well.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name + "_" + _bizMode.ToString());
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_" + _bizMode);
            m_BizMode = _bizMode;

            // BUY gets the payable texts; every other mode, not only SALE, falls to the default
            // branch with the receivable texts and the SALE background.
            switch (m_BizMode)
            {
                case BizMode.BUY:
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.BUY, true);
                    this.Title = Properties.Resources.Str08051; //"최종 미불금 조회";
                    this.Name = BizMode.BUY.ToString();
                    lblPay.Content = Properties.Resources.Str08049; // 일괄출금
                    // Both branches use the same authority title; the mode string passed alongside
                    // it in ContentRendered is what tells the two apart.
                    m_AuthTitle = "CustomerFinalBalanceReportUC";
                    break;

                default:
                    ControlsUtil.SetDocumentPanelBackground(backPanel, BizMode.SALE, true);
                    this.Title = Properties.Resources.Str08050; //"최종 미수금 조회";
                    lblPay.Content = Properties.Resources.Str08048; // 일괄입금
                    this.Name = BizMode.SALE.ToString();
                    m_AuthTitle = "CustomerFinalBalanceReportUC";
                    break;
            }
        }

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // Read before InitControls and kept for the window's life, so a change to the setting
            // takes effect only when the window is reopened.
            m_bPointUseYn = GVar.ConfigDB.AddonPointManage;

            // A failed initialisation closes the window before any query can run.
            if (!this.InitControls())
            {
                Close();
            }
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves form settings and the grid's column layout so the next opening restores them.
            ClosingCommon(m_cfgForm);
            dataGrid1.MjSaveLayout();
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Function keys act only without modifiers and work by clicking the buttons, so the
            // print permission check and the other button logic still run.
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        ControlsUtil.PerformClick(btnQuery);
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        ControlsUtil.PerformClick(btnPrint);
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        ControlsUtil.PerformClick(btnExcel);
                    break;
            }
        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            // The rights check runs after rendering rather than on load, and a user without view
            // rights sees the window close at once.
            if (!GVar.Auth.CheckAuth(m_AuthTitle, m_BizMode.ToString(), AuthorityType.VIEW_OR_USE, false, true, true))
            {
                Close();
                return;
            }
        }

        /// <summary>
        /// Both expander handlers store the current state, which InitControls reads back with
        /// collapsed as the default.
        /// </summary>
        private void expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue(expander1.Name, expander1.IsExpanded.ToString());
        }

        private void expander1_Expanded(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue(expander1.Name, expander1.IsExpanded.ToString());
        }

        private bool InitControls()
        {
            if (!LoadedCommon(m_cfgForm))
            {
                return false;
            }

            // With the offices-director addon the office list comes from a different query (extra
            // argument 1). Both lists get an "all" top item and preselect the login user's office.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }

            // Non-admins are locked to their own office, unless the addon and the user's rights
            // re-enable the combo on the next check.
            if (!GVar.LoginUser.IsAdmin)
            {
                cmbOffice.IsEnabled = false;
            }

            if (GVar.ConfigDB.AddonMarsaYn && GVar.Auth.IsEnabledOfficeComboBox)
            {
                cmbOffice.IsEnabled = true;
            }

            FillComboBoxUtil.Fill(cmbCustomerCategory, CustomerCategoryTable.GetFillComboBoxData("customer_category"));
            FillComboBoxUtil.Fill(cmbCustomerCategory2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"));
            FillComboBoxUtil.Fill(cmbCustomerCategory3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"));

            // Restores the saved expander state; a missing setting yields "False".
            expander1.IsExpanded = bool.Parse(m_cfgForm.GetValue(expander1.Name, bool.FalseString));

            // The grid must be styled before the combos below get their values, as those values
            // feed the first query.
            InitSpread();
            // Sort options: index 0 orders by code1 and index 1 by company name in RefreshSheet.
            // The saved index is restored with 0 as the default.
            List<KeyValuePair<int, string>> liSource5 = new List<KeyValuePair<int, string>>();
            liSource5.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00909));
            liSource5.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str03448));
            cmbOrderBY.ItemsSource = liSource5;
            // Setting the first selection gives an empty RemovedItems list, so
            // cmbOrderBY_SelectionChanged ignores it and no query runs during loading.
            cmbOrderBY.SelectedIndex = int.Parse(m_cfgForm.GetValue("정렬구분", "0"));

            m_parm = new CustomersFindWindow.Params("");
            // The finder searches within the office currently shown in the combo; the selected
            // value must parse as an integer.
            m_parm.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
            m_parm.BizMode = m_BizMode;
            // Multi-select lets the finder return a list of customers, which RefreshSheet reads
            // from ResultMutiCode.
            m_parm.IsAllowMultiSelect = true;
            fbCustomersBuy.Parms = m_parm;

            // Manager choice: index 0 filters on charge_code and index 1 on charge_code2 with the
            // chosen employee.
            List<KeyValuePair<int, string>> liSource4 = new List<KeyValuePair<int, string>>();
            liSource4.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00239));
            liSource4.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str01666));
            cmbCharge.ItemsSource = liSource4;
            cmbCharge.SelectedIndex = 0;

            chkBuySaleCustExc.IsChecked = bool.Parse(m_cfgForm.GetValue("최종_미수_미불금현황_매입매출처제외", bool.FalseString));

            // The per-office balance checkbox is shown and restored only when the office balance
            // addon is on. Otherwise it keeps its default state, and RefreshSheet ignores it
            // anyway.
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage)
            {
                dpOfficeCustomerBalanceShow.Visibility = System.Windows.Visibility.Visible;
                chkOfficeCustomerBalanceShow.IsChecked = bool.Parse(m_cfgForm.GetValue("최종_미수_미불금현황_사업장별_거래처_잔액_보기", bool.FalseString));
            }

            return true;
        }

        private void InitSpread()
        {
            // Formats the remain column with the configured number of decimals and adds a sum
            // total under it.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
            dataGrid1.SetColumnTypeNumber("remain", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddTotalSummary("remain", GVar.ConfigDB.OptAmtDecNum, DevExpress.Data.SummaryItemType.Sum);

            // In buy mode the remain column holds payables, so only its header changes; the data
            // column name stays the same for both modes.
            if(m_BizMode == BizMode.BUY)
            {
                dataGrid1.Columns["remain"].Header = Properties.Resources.Str08053;
            }
           
            ControlsUtil.SetDocumentPanelBackground(backPanel, m_BizMode, true);
            
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing is a separate right; users without it get a message and nothing prints.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE, false, true))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068); //인쇄에 대한 권한이 없습니다.\n관리자에게 문의 하십시요.
                return;
            }

            MjDataGridPrintContent printContent = new MjDataGridPrintContent();
            printContent.Header.Title = this.Title;
            printContent.IsLandscape = true;

            dataGrid1.PrintDialog(printContent);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The employee finder queries again whether or not its search succeeded, unlike the
        /// customer finder below, which queries only on success.
        /// </summary>
        private void fbEmployees_AfterFind(object sender, bool succ)
        {
            ControlsUtil.PerformClick(btnQuery);
        }

        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
            if (!succ)
                return;

            ControlsUtil.PerformClick(btnQuery);
        }

        private void cmbOrderBY_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips the first selection made while loading, which has no removed item; later
            // changes save the index and query again.
            if (e.RemovedItems.Count == 0)
                return;

            m_cfgForm.SetValue("정렬구분", cmbOrderBY.SelectedIndex.ToString());

            ControlsUtil.PerformClick(btnQuery); ;
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0)
                return;

            // Keeps the customer finder's office in step with the combo before the new query.
            m_parm.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
            fbCustomersBuy.Parms = m_parm;
            ControlsUtil.PerformClick(btnQuery); ;
        }

        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 adds no filter; any higher index filters on hidden = index minus 1, so index
            // 1 gives hidden = 0 and index 2 gives hidden = 1.
            if (e.RemovedItems.Count == 0)
                return;

            m_cfgForm.SetValue("숨김자료조건변경", cmbHideData.SelectedIndex.ToString());
            ControlsUtil.PerformClick(btnQuery); ;
        }

        private void btnPay_Click(object sender, RoutedEventArgs e)
        {
            RecvPayTotal();
        }

        private void chkBuySaleCustExc_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("최종_미수_미불금현황_매입매출처제외", chkBuySaleCustExc.IsChecked.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }

        /// <summary>
        /// Each condition is appended with a leading " AND" and the first one is cut off before
        /// WHERE is added. The biztype condition is always added, so every query has a WHERE
        /// clause.
        /// </summary>
        private void RefreshSheet()
        {
            string sql = GetSqlSelect();
            string strFilter = string.Empty;

            if (chkBuySaleCustExc.IsChecked == false)
            {
                // When the checkbox is clear, customers whose biztype is BizMode.BOTH are
                // included along with customers of the current mode.
                strFilter += string.Format(" AND a.biztype in ({0},{1})", ((int)m_BizMode), (int)BizMode.BOTH);
            }
            else
            {
                // Checked means only customers of the current mode, without BizMode.BOTH
                // customers.
                strFilter += string.Format(" AND a.biztype in ({0})", ((int)m_BizMode));
            }

            // A multi-selection from the finder takes priority over a single code. It is appended
            // as-is after a.code, so it carries its own operator and list.
            if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
            {
                if (!(fbCustomersBuy.Code.Equals(string.Empty) || fbCustomersBuy.Code == null))
                    strFilter += string.Format(" AND a.code = {0}", fbCustomersBuy.Code);
            }
            else
            {
                strFilter += string.Format(" AND a.code {0}", fbCustomersBuy.ResultMutiCode);
            }

            // A category filter applies only when items are selected in that multi-select combo;
            // the helper returns the operator and values to follow the column.
            if (cmbCustomerCategory.SelectedItems.Count > 0)
                strFilter += " AND a.cust_cate_code " + FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory);
            if (cmbCustomerCategory2.SelectedItems.Count > 0)
                strFilter += " AND a.cust_cate2_code " + FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory2);
            if (cmbCustomerCategory3.SelectedItems.Count > 0)
                strFilter += " AND a.cust_cate3_code " + FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory3);

            // The office condition applies only while per-office balances are off. When they are
            // on, the inner join in GetSqlSelect already limits rows to the chosen office.
            if ((GVar.ConfigDB.AddonOfficeCustomerBalanceManage == false) || chkOfficeCustomerBalanceShow.IsChecked != true)
            {
                // Index 0 is the "all" item and adds no condition; a chosen office also keeps
                // shared customers.
                if (cmbOffice.SelectedIndex > 0)
                    strFilter += string.Format(" AND (a.ocode = {0} OR a.custshare = true)", cmbOffice.SelectedValue);
            }

            if (cmbHideData.SelectedIndex > 0)
                strFilter += string.Format(" AND a.hidden = {0}", (cmbHideData.SelectedIndex - 1));

            switch (cmbCharge.SelectedIndex)
            {
                case 0: //첫 번째 담당자
                    if (fbEmployees.Code != string.Empty)
                        strFilter += " AND a.charge_code = " + fbEmployees.Code;
                    break;

                case 1: //두 번째 담당자
                    if (fbEmployees.Code != string.Empty)
                        strFilter += " AND a.charge_code2 = " + fbEmployees.Code;
                    break;
            }

            // Substring(4) removes the first " AND" while keeping its leading space. For example,
            // " AND a.biztype in (1,3)" becomes " WHERE a.biztype in (1,3)".
            if (strFilter != string.Empty)
                sql += " WHERE" + strFilter.Substring(4);

            if (cmbOrderBY.SelectedIndex == 0)
            {
                sql = sql + " ORDER BY a.code1";
            }
            else
            {
                sql = sql + " ORDER BY a.comp_name";
            }

            // Row limit from the limit box, applied through the database helper's own limit
            // syntax.
            if (searchLimitBox.IsChecked)
                sql = GVar.Db.MakeSqlLimit(sql, searchLimitBox.GetIntValue());

            // The previous result is disposed before being replaced, because the grid is rebound
            // to the new table below.
            if (m_dtTable != null)
            {
                m_dtTable.Dispose();
                m_dtTable = null;
            }

            m_dtTable = GVar.Db.GetDataTable(sql, true);
            // Keys the table on code, the column RefreshSheetRow uses to re-read a single customer
            // and write it back into this table.
            GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "code" });
            dataGrid1.ItemsSource = m_dtTable;
            if (m_dtTable.Rows.Count == 0)
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, this);

            dataGrid1.View.Focus();
        }

        /// <summary>
        /// Builds the SELECT and FROM parts with no WHERE clause, so RefreshSheet and
        /// RefreshSheetRow can each add their own conditions.
        /// </summary>
        private string GetSqlSelect()
        {
            string strSelect = string.Empty;
            strSelect = "SELECT";
            strSelect += " a.code, a.code1, a.code2, a.comp_name,";
            strSelect += " a.comp_alias, a.comp_sn, a.telno, a.hpno, a.faxno, a.ocode,";
            strSelect += " e.name AS charge_name, f.name AS charge_name2,";
            strSelect += " b.name AS cust_cate_name, c.name AS cust_cate2_name,";
            strSelect += " a.ceo_name ,";
            strSelect += " d.name AS cust_cate3_name,";
            // The balance comes from the office balance table only when the addon is on, the
            // checkbox is set and a specific office, not "all", is chosen. The same three
            // conditions control the join below and must stay matched.
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage && chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0)
            {
                if (m_BizMode == BizMode.SALE)
                {
                    strSelect += " oc.cur_recvbl as remain";
                }
                else
                {
                    strSelect += " oc.cur_arrear as remain";
                }
            }
            else
            {
                if (m_BizMode == BizMode.SALE)
                {
                    // Sale shows cur_recvbl and every other mode cur_arrear, always under the
                    // alias remain used by the grid and the batch code.
                    strSelect += " a.cur_recvbl as remain";
                }
                else
                {
                    strSelect += " a.cur_arrear as remain";
                }
            }

            strSelect += " FROM ";
            strSelect += " customers AS a";
            // These are inner joins, so a customer without matching category or employee rows is
            // left out of the result.
            strSelect += " INNER JOIN customer_category AS b ON a.cust_cate_code = b.code";
            strSelect += " INNER JOIN customer_category2 AS c ON a.cust_cate2_code = c.code";
            strSelect += " INNER JOIN customer_category3 AS d ON a.cust_cate3_code = d.code";
            strSelect += " INNER JOIN employees AS e ON a.charge_code = e.code";
            strSelect += " INNER JOIN employees AS f ON a.charge_code2 = f.code";
            if (GVar.ConfigDB.AddonOfficeCustomerBalanceManage && chkOfficeCustomerBalanceShow.IsChecked == true && cmbOffice.SelectedIndex > 0)
            {
                // Joins per-office balances for the selected office only, which also drops
                // customers that have no balance row for it.
                strSelect += string.Format(" INNER JOIN office_x_customer_current_balance oc ON oc.ccode = a.code AND oc.ocode = {0}", cmbOffice.SelectedValue);
            }

            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                // With the director addon, only customers whose office is a sub-office of the
                // login user's office are returned.
                strSelect += " INNER JOIN office_x_office ox ON (a.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
            }

            return strSelect;
        }

        /// <summary>
        /// Validation runs first and the wait cursor covers only the dialog and the saving loop.
        /// </summary>
        private void RecvPayTotal()
        {
            if (!IsValidRecvPay())
                return;

            this.Cursor = Cursors.Wait;

            RecvPaySaveBatch_Mast();

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Refuses the batch when nothing is loaded, when no selected row has a remain other than
        /// "0", or in per-office balance mode.
        /// </summary>
        private bool IsValidRecvPay()
        {
            bool bCheck = false;
            string strMsg = string.Empty;

            if (m_BizMode == BizMode.SALE)
                strMsg = "미수금";
            else
                strMsg = "미불금";

            if (m_dtTable == null)
            {
                MessageBox.Show("거래처 자료를 먼저 조회하여 주십시요", Properties.Resources.Str01055);
                return false;
            }
            else if (m_dtTable.Rows.Count == 0)
            {
                MessageBox.Show("거래처 자료를 먼저 조회하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }

            // One selected row with a non-zero remain is enough to pass; zero rows are skipped
            // later in the loop.
            foreach (System.Data.DataRowView nRow in dataGrid1.SelectedItems)
            {
                if (nRow.Row["remain"].ToString() != "0")
                    bCheck = true;
            }

            if (bCheck == false)
            {
                MessageBox.Show("일괄처리할 자료를 선택하여 주십시오." + "\n\n" + "[" + strMsg + "]이 0인 자료는 처리되지 않습니다.", Properties.Resources.Str01055);
                return false;
            }

            // Batch posting is blocked while per-office balances are shown, even if the other
            // checks pass.
            if ((GVar.ConfigDB.AddonOfficeCustomerBalanceManage) && chkOfficeCustomerBalanceShow.IsChecked == true)
            {
                MessageBox.Show(Properties.Resources.Str14169);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads the empty receive template, asks once for deal type, account, fee and dates, then
        /// applies those values to every selected customer. Cancelling the dialog stops before
        /// anything is saved.
        /// </summary>
        private void RecvPaySaveBatch_Mast()
        {
            // This reset is overwritten for each customer by GetSavePoint.
            if (m_bPointUseYn)
                m_iPointIndex = 0;

            string strMsg = string.Empty;
            int iDealType = 0;
            string strFCode = string.Empty;
            string strFText = string.Empty;
            double dFFee = 0;
            DateTime dDealdate;
            DateTime dExpiredate;

            if (m_BizMode == BizMode.SALE)
                strMsg = "일괄입금처리중...";
            else
                strMsg = "일괄출금처리중...";

            LoadDataReceipt();

            RecvPaySampleSaveWindow popForm = new RecvPaySampleSaveWindow(m_BizMode);
            popForm.Owner = this.Owner;
            if (popForm.ShowDialog() != true)
                return;

            iDealType = popForm.m_iDealType;
            strFCode = popForm.m_sFCode;
            strFText = popForm.m_sFText;
            dFFee = popForm.m_dFFee;
            dDealdate = popForm.m_dDealdate;
            dExpiredate = popForm.m_dExpiredate;

            // The progress maximum equals the selected row count. Increase runs for every row,
            // zero balances included, so the bar ends full.
            double iMaxLen = double.Parse(dataGrid1.SelectedItems.Count.ToString());

            ProgressDialog prgNote = new ProgressDialog();
            prgNote.Show(this.Owner, strMsg, iMaxLen);

            foreach (System.Data.DataRowView nRow in dataGrid1.SelectedItems)
            {
                prgNote.Increase();
                // Rows with a zero remain are skipped. Only rows whose insert succeeded are
                // re-read from the database.
                if (nRow.Row["remain"].ToString() != "0")
                    if (RecvPaySaveBatch_Det(nRow.Row, iDealType, strFCode, strFText, dFFee, dDealdate, dExpiredate)
                        == true)
                        RefreshSheetRow(nRow.Row);
            }
            prgNote.Close();
        }

        /// <summary>
        /// Builds one receive row that pays off the customer's whole remain and inserts it. It
        /// returns true only when the insert succeeds, after which the account is updated.
        /// </summary>
        private bool RecvPaySaveBatch_Det(DataRow _nRow, int _iDealType, string _sFCode, string _sFText, double _dFFee, DateTime _dDealdate, DateTime _dExpiredate)
        {
            bool bSave = false;
            RecvPayTable table = new RecvPayTable(GVar.Db);
            DataTable _dtTable = null;

            double dRemain = 0; //금액
            double dPoint = 0; //포인트
            double dFee = 0; //Visa, Master 수수료

            dRemain = GMod.ConvertToDouble(_nRow["remain"].ToString());
            dPoint = GetSavePoint(_nRow, _iDealType);

            // Each customer works on a fresh copy of the template, so rows from earlier customers
            // never reach this insert. Without a template nothing is saved.
            if (m_dtTableRecTemp != null)
                _dtTable = m_dtTableRecTemp.Copy();

            if (_dtTable == null)
                return bSave;

            table.GetNewRow(_dtTable);
            // The new row's initial values are accepted first, so the assignments below register
            // as changes on top of them.
            _dtTable.Rows[0].AcceptChanges();

            DataRow row = _dtTable.Rows[0];
            switch (m_BizMode)
            {
                case BizMode.BUY: TableBase.ChangedAssign(row, "cur_arrear", 0); break;
                case BizMode.SALE: TableBase.ChangedAssign(row, "cur_recvbl", 0); break;
            }

            TableBase.ChangedAssign(row,"ocode", _nRow["ocode"]);

            TableBase.ChangedAssign(row,"dealdate", _dDealdate);

            TableBase.ChangedAssign(row,"ccode", _nRow["code"]);

            TableBase.ChangedAssign(row, "gcode", 0); //일괄처리건은 미적용
            TableBase.ChangedAssign(row, "dealtype", _iDealType);
            // Amount and total both equal the full remain, with no discount or points used, so the
            // payment clears the balance shown in the grid.
            TableBase.ChangedAssign(row, "amount", dRemain); 
            TableBase.ChangedAssign(row, "dc", 0);
            TableBase.ChangedAssign(row, "usepoint", 0);
            TableBase.ChangedAssign(row, "total", dRemain); 

            
            // Deal type 1 records a card. In sale mode the fee is a percentage of the amount, for
            // example 150000 at 3 gives round(150000 × 0.03) = 4500. In buy mode the dialog value
            // is stored as the fee unchanged.
            if (_iDealType == 1)
            {
                if (m_BizMode == BizMode.SALE)
                {
                    dFee = Math.Round(dRemain * (_dFFee / 100));
                    TableBase.ChangedAssign(row, "fee", dFee);
                }
                else
                {
                    TableBase.ChangedAssign(row, "fee", _dFFee);
                }
                TableBase.ChangedAssign(row, "card_code", _sFCode);

                TableBase.ChangedAssign(row, "subcode", _sFCode);

                TableBase.ChangedAssign(row, "submemo", _sFText);

                TableBase.ChangedAssign(row, "expiredate", _dExpiredate); 
            }
            else if (_iDealType == 2)
            {
                TableBase.ChangedAssign(row, "fee", _dFFee); 
                TableBase.ChangedAssign(row, "bankbook_code", _sFCode);

                TableBase.ChangedAssign(row, "subcode", _sFCode);

                TableBase.ChangedAssign(row, "submemo", _sFText);
            }

            TableBase.ChangedAssign(row, "charge_code", 0); 
            TableBase.ChangedAssign(row, "savepoint", dPoint);
            TableBase.ChangedAssign(row, "remarks", "일괄처리건");
           
            // Batch rows are not linked to any deal.
            TableBase.ChangedAssign(row, "dealidx", DBNull.Value);

            TableBase.ChangedAssign(row, "input_type", DataInputPath.BASIC);

            TableBase.ChangedAssign(row, "data_creator", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(row, "data_creator_name", GVar.LoginUser.UserName);
            TableBase.ChangedAssign(row, "data_updater", GVar.LoginUser.UserCode);
            TableBase.ChangedAssign(row, "data_updater_name", GVar.LoginUser.UserName);

            // Account update runs only after a successful insert and uses the same copied table
            // that holds the inserted row.
            if (table.InsertRow_Biz(row, true, m_BizMode) == true)
            {
                table.SetAccount(GVar.Db, _dtTable, m_BizMode, SaveMode.ADDNEW);
                bSave = true;
            }

            return bSave;
        }

        /// <summary>
        /// Points are earned only when point management is on, the mode is sale, and the customer's
        /// point type is 1; every other case returns 0.
        /// </summary>
        private double GetSavePoint(DataRow _nRow, int _iDealType)
        {
            double dUseRate = 0; //사용률
            double dSaveRate = 0;//적립률
            double dPoint = 0; //포인트
            double dAmount = 0;

            if (m_bPointUseYn)
            {
                m_iPointIndex = PointEditTable.GetPointType(GVar.Db, int.Parse(_nRow["code"].ToString()));
            }
            else
            {
                m_iPointIndex = 0;
            }

            if (m_iPointIndex == 1)
            {
                if (m_BizMode == BizMode.SALE && m_bPointUseYn)
                {
                    //금액 숫자 형변환
                    dAmount = GMod.ConvertToDouble(_nRow["remain"].ToString());

                    PointEditTable.GetCustomerPointRate(GVar.Db, int.Parse(_nRow["code"].ToString()), 
                        out dUseRate, out dSaveRate);

                    // Credit card payments use the customer's save rate and other types the use
                    // rate. For example, 200000 at a rate of 1.5 gives round(200000 × 0.015) =
                    // 3000.
                    if (_iDealType == (int)J3Main.PaymentType.CREDIT_CARD)
                    {
                        dPoint = Math.Round(dAmount * (dSaveRate / 100));
                    }
                    else
                    {
                        dPoint = Math.Round(dAmount * (dUseRate / 100));
                    }
                }
                else
                {
                    dPoint = 0;
                }
            }
            else
            {
                dPoint = 0;
            }

            return dPoint;
        }

        /// <summary>
        /// Fetches only receive rows whose nidx is -1. The result serves as a column template with
        /// computed previous totals and points, net balances, and fixed vat and allot values.
        /// </summary>
        private void LoadDataReceipt()
        {
            m_dtTableRecTemp = null;

            string sql = " select "
                + " m.nidx, "
                + " m.dealdate, "
                + " m.ocode,"
                + " m.ccode,"
                + " c.comp_alias,"
                + " c.comp_name, "
                + " m.amount,"
                + " m.total,"
                + " m.dc,"
                + " m.dealtype, "
                + " m.fee,"
                + " m.subcode,"
                + " m.submemo, "
                + " m.expiredate,"
                + " m.charge_code, "
                + " e3.name as charge_name,"
                + " m.remarks, "
                + " m.dealidx,"
                + " m.input_type, "
                + " m.billnote_code,"
                + " bi.code as billnote_name, "
                + " m.card_code,"
                + " cc.name as card_name, "
                + " m.bankbook_code,"
                + " bb.name as bank_name, "
                + " m.`savepoint`, "
                + " m.usepoint, "
                + " m.amount + m.dc + m.usepoint as oldtot, "
                + " m.usepoint - m.`savepoint` as oldpoint,"
                + " m.gcode, "
                + " ct.const_name as const_name, "
                + " m.accountbook_code,"
                + " m.data_creator, "
                + " e2.name as data_creator_name, "
                + " m.data_updater, "
                + " e3.name as data_updater_name, "
                + " m.data_updated, "
                + " m.data_created,"
                + " c.cur_arrear - c.cur_recvbl as cur_arrear, "
                + " c.cur_recvbl - c.cur_arrear  as cur_recvbl,"
                + " m.ret_pair_nidx, "
                + " m.approvaltype,"
                + " 0 as vat,"
                + " '00' as allot,"
                + " m.changemoney,"
                + " m.userstype"
                + " from receive as m "
                + " inner join customers as c on m.ccode = c.code "
                + " left join employees as e1 on m.data_updater = e1.code "
                + " left join employees as e2 on m.data_creator = e2.code "
                + " left join employees as e3 on m.charge_code = e3.code "
                + " LEFT JOIN billnote as bi ON m.billnote_code = bi.code "
                + " LEFT JOIN credit_card as cc on m.card_code = cc.nidx "
                + " LEFT JOIN bankbook as bb on m.bankbook_code = bb.nidx "
                + " LEFT JOIN constrt as ct ON m.gcode = ct.code "
                + " where m.nidx = -1 "
                ;

            // The template is replaced before each batch, so column changes in the receive table
            // are picked up at that point.
            m_dtTableRecTemp = GVar.Db.GetDataTable(sql, true); ;
        }

        /// <summary>
        /// Re-reads one customer with the current SELECT, without the list filters, and writes the
        /// result over the matching row in the grid's table. If the customer is no longer returned,
        /// the row stays as it was.
        /// </summary>
        private void RefreshSheetRow(DataRow _nRow)
        {
            string strFilter = string.Format("{0} WHERE a.code = {1}", GetSqlSelect(), _nRow["code"]);
            DataRow dr = GVar.Db.GetDataRow(strFilter);
            if (dr == null) return;

            GVar.Db.DataRowOverwrite(dr, m_dtTable);

        }

        /// <summary>
        /// Stores the checkbox state and queries again, since this setting changes both the balance
        /// column and the joins in GetSqlSelect.
        /// </summary>
        private void chkOfficeCustomerBalanceShow_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("최종_미수_미불금현황_사업장별_거래처_잔액_보기", chkOfficeCustomerBalanceShow.IsChecked.ToString());
            ControlsUtil.PerformClick(btnQuery);
        }
    }
}
