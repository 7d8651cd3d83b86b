/*
 * Shows, for a chosen month, which customers had sales on which days: each customer row gets an
 * "O" in the column for every day with a sale, plus a count in a total column. The constructor
 * loads per-user form and grid settings, Loaded fills the office, category, year, month and
 * user-type selectors, and the query button (or F5) runs RefreshSheet. RefreshSheet asks GetSQL
 * for the filtered customer list, adds day1 to day31 and total columns to that table, then fills
 * them from a second query of sales grouped by customer and deal date. The sale_charge flag, set
 * by the user-type selector, makes both queries filter by the employee on sale detail lines.
 * Double-clicking certain columns opens a customer ledger for the same month.
 */
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.Properties;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Speech.Recognition;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace J3Main
{
    [DesignTimeVisible(false)]
    public partial class SaleMonthlyReportUC : MdiChildCommon
    {
        /// <summary>
        /// Customer table returned by GetSQL, widened in RefreshSheet with the day and total
        /// columns and then bound to the grid.
        /// </summary>
        private DataTable m_dtTable = null;
        /// <summary>
        /// Parameter objects for the customer and employee finders; their office code is kept in
        /// step with cmbOffice so lookups stay within the selected office.
        /// </summary>
        private CustomersFindWindow.Params m_parm = new CustomersFindWindow.Params("");
        private EmployeesFindWindow.Params m_parm_emp = new EmployeesFindWindow.Params("");
        private IConfigManager m_cfgForm = null;
        private IConfigManager m_cfgGrid = null;
        /// <summary>
        /// Starts as BUY but the constructor sets SALE before anything reads it, so the background,
        /// customer finder and ledger link all run in sale mode.
        /// </summary>
        private BizMode m_BizMode = BizMode.BUY;
        /// <summary>
        /// True while the third user-type entry is selected; RefreshSheet then requires an
        /// employee, and both queries join sale detail lines and filter on their charge_code.
        /// </summary>
        public bool sale_charge = false;

        public SaleMonthlyReportUC()
        {
            InitializeComponent();

            // The form config is keyed by the class name and the grid config by that form config's
            // id, so layouts and the saved user type are per user and per screen.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            m_BizMode = BizMode.SALE;

            ControlsUtil.SetDocumentPanelBackground(this.backPanel, BizMode.SALE, true);

            Title = "매출여부확인(출석)";
            this.Name = BizMode.SALE.ToString();
        }

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load step or the selector setup fails, the window closes at once
            // instead of staying open half-initialised.
            if (!InitControls())
            {
                Close();
            }
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves form settings and grid layout so the next opening restores them through the
            // configs loaded in the constructor.
            this.ClosingCommon(m_cfgForm);
            this.dataGrid1.MjSaveLayout();
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F5:
                    // The shortcuts act only without modifier keys, so Ctrl+F5 and similar
                    // combinations pass through untouched.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        ControlsUtil.PerformClick(this.btnQuery);
                    break;
                case Key.F7:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        ControlsUtil.PerformClick(this.btnPrint);
                    break;
                case Key.F8:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.None)
                        ControlsUtil.PerformClick(this.btnExcel);
                    break;
            }
        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {

        }

        private bool InitControls()
        {
            if (!this.LoadedCommon(m_cfgForm))
                return false;

            // The office list query takes 1 or 0 depending on the add-on flag; either way an "all"
            // entry sits at the top and the login user's office is preselected.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 1, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            else
            {
                FillComboBoxUtil.Fill(cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }

            // The finders take their office from the preselected combo value, so this must run
            // after the office combo is filled; the value must parse as an int.
            m_parm_emp.Ocode = int.Parse(this.cmbOffice.SelectedValue.ToString());
            fbEmployees.Parms = m_parm_emp;

            m_parm.Ocode = int.Parse(this.cmbOffice.SelectedValue.ToString());
            m_parm.BizMode = m_BizMode;
            fbCustomersBuy.Parms = m_parm;

            FillComboBoxUtil.Fill(cmbCustomerCategory, CustomerCategoryTable.GetFillComboBoxData("customer_category"), null);
            FillComboBoxUtil.Fill(cmbCustomerCategory2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"), null);
            FillComboBoxUtil.Fill(cmbCustomerCategory3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"), null);

            this.InitSpread();

            // Year choices run from the current year down to nine years earlier, with the current
            // year selected; the month index is the calendar month minus one.
            int[] lstYear = new int[10];
            for (int i = 0; i < lstYear.Length; i++)
                lstYear[i] = DateTime.Today.Year - i;

            this.cmbYear.ItemsSource = lstYear;
            this.cmbYear.SelectedIndex = 0;

            this.cmbMonth.SelectedIndex = DateTime.Today.Month - 1;

            List<KeyValuePair<int, string>> lst = new List<KeyValuePair<int, string>>();
            lst.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00239));
            lst.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str01728));
            lst.Add(new KeyValuePair<int, string>(2, Properties.Resources.Str02257));
            this.cmbUserType.ItemsSource = lst;
            // Restores the saved user type; this selection also drives sale_charge through
            // CmbUserType_SelectionChanged.
            this.cmbUserType.SelectedIndex = int.Parse(this.m_cfgForm.GetValue("cmbUserType", "0").ToString());

            return true;
        }

        private void InitSpread()
        {
            // Applies the per-user grid config and the shared grid style before any data is bound.
            this.dataGrid1.SetMjStyle(this.m_cfgGrid,                                         this,                                         MjWpfControls.MjDataGrid.MjDataGridStyle.NORMAL,                                         MjWpfControls.MjDataGrid.CustomSummaryType.None);

            ControlsUtil.SetDocumentPanelBackground(this.backPanel, m_BizMode, true);

            // Footer sum over the total column, giving the number of marked sale days across all
            // listed customers.
            this.dataGrid1.AddTotalSummary("total", GVar.ConfigDB.OptQtyDecNum, DevExpress.Data.SummaryItemType.Sum);
        }


        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the print permission; without it an information message is shown and
            // nothing prints.
            if (!GVar.Auth.GetValue("(GV)PrintYn", AuthorityType.VIEW_OR_USE))
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }
            MjDataGridPrintContent pc = new MjDataGridPrintContent();
            pc.Header.Title = this.Title;
            // The month sheet has 31 day columns, so it prints in landscape.
            pc.IsLandscape = true;
            dataGrid1.PrintDialog(pc, false, null, true);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            GMod.ExportToExcel(dataGrid1);
        }
        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            this.RefreshSheet(this.dataGrid1);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
        }

        private void cmbTerm_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var removed = e.RemovedItems.Count;
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty RemovedItems means the initial selection made while filling the combo,
            // which InitControls already handles; only later changes refresh the finder office
            // codes.
            if (e.RemovedItems.Count == 0)
                return;

            m_parm.Ocode = int.Parse(this.cmbOffice.SelectedValue.ToString());
            fbCustomersBuy.Parms = m_parm;

            m_parm_emp.Ocode = int.Parse(this.cmbOffice.SelectedValue.ToString());
            fbEmployees.Parms = m_parm_emp;
        }

        private void CmbUserType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The flag is updated before the early return, so it also follows the initial
            // selection; only user changes, which have removed items, are saved to config.
            this.sale_charge = this.cmbUserType.SelectedIndex == 2;
            if (e.RemovedItems.Count == 0)
                return;

            this.m_cfgForm.SetValue("cmbUserType", this.cmbUserType.SelectedIndex.ToString());
        }

        private void fbEmployees_AfterFind(object sender, bool succ)
        {

        }

        private void RefreshSheet(MjDataGrid _dataGrid)
        {
            // In sale-charge mode the queries filter on an employee code, so a query without a
            // chosen employee stops here with a message.
            if(sale_charge && fbEmployees.Code.Equals(""))
            {
                System.Windows.MessageBox.Show(Properties.Resources.Str13007);
                return;
            }

            this.Cursor = Cursors.Wait;

            int year = (int)cmbYear.SelectedItem;
            // The month combo is zero-based, so index 1 gives month 2.
            int month = cmbMonth.SelectedIndex + 1;

            DateTime firstDay = new DateTime(year, month, 1);
            // DaysInMonth gives the real last day, e.g. month 2 of a non-leap year gives day 28,
            // so the range covers the whole month.
            DateTime lastDay = new DateTime(year, month, DateTime.DaysInMonth(year, month));

            // The same date range feeds both the customer query and the sales query, so both look
            // at the same month.
            String _sWhere = String.Format(" AND s.dealdate BETWEEN '{0}' AND '{1}'", firstDay.ToShortDateString(), lastDay.ToShortDateString());

            String sql = GetSQL(_sWhere);
            this.m_dtTable = GVar.Db.GetDataTable(sql);


            //컬럼 셋팅
            for (int i = 1; i <= 31; i++)
            {
                GridColumn gridCol = new GridColumn();

                String bindingRemarksName = "day" + i.ToString();
                gridCol.Header = i;
                gridCol.Name = "col_" + bindingRemarksName;
                gridCol.FieldName = bindingRemarksName;

                gridCol.Width = 35;
                gridCol.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                this.m_dtTable.Columns.Add(gridCol.FieldName, Type.GetType("System.String"));
            }

            {
                GridColumn gridCol = new GridColumn();

                String bindingRemarksName = "total";
                gridCol.Header = "합계";
                gridCol.Name = "col_" + bindingRemarksName;
                gridCol.FieldName = bindingRemarksName;

                gridCol.Width = 50;
                gridCol.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
                // Holds each customer's count of matched sale rows as an int, which the footer sum
                // in InitSpread adds up.
                this.m_dtTable.Columns.Add(gridCol.FieldName, Type.GetType("System.Int32"));
            }

            DataTable dt = new DataTable();
            // Second query: one row per customer and deal date, with quantities summed, used only
            // to mark days.
            String selectSql = "SELECT s.ccode, s.dealdate, sum(d.pce_qty) as pce_qty ";
            if (sale_charge)
                selectSql += ", d.charge_code ";
            selectSql += " FROM sale_m s INNER JOIN sale_d d ON s.midx = d.midx WHERE 1=1 ";
            selectSql += _sWhere;
            if (sale_charge)
                selectSql += " AND d.charge_code = " + long.Parse(this.fbEmployees.Code) + " ";
            selectSql += " GROUP BY s.ccode, s.dealdate";

            dt = GVar.Db.GetDataTable(selectSql);
            // Nested scan of every sales row for each customer row. The code comparison uses
            // Equals on boxed values, so both columns must come back with the same type to match.
            // "dealDate" finds "dealdate" because DataTable column names ignore case by default.
            foreach (DataRow row in m_dtTable.Rows)
            {
                int rowTotalCnt = 0;
                for (int cntSaleTable = 0; cntSaleTable < dt.Rows.Count; cntSaleTable++)
                {
                    if (row["code"].Equals(dt.Rows[cntSaleTable]["ccode"]))
                    {
                        DateTime dealDate = (DateTime)dt.Rows[cntSaleTable]["dealDate"];
                        int day = dealDate.Day;
                        row["day" + day.ToString()] = "O";
                        // Counts grouped rows, one per distinct dealdate value: sales on day 3
                        // twice and day 15 once give marks in day3 and day15 and a total of 2.
                        rowTotalCnt++;
                    }
                }
                row["total"] = rowTotalCnt;
            }

            // The table is bound only after all marks are written.
            _dataGrid.ItemsSource = m_dtTable;

            this.Cursor = Cursors.Arrow;
        }

        private string GetSQL(String _sWhere)
        {
            StringBuilder sql = new StringBuilder();

            // Customer columns with both charge employees and the three category names; in
            // sale-charge mode the sale-line employee is added.
            sql.Append("SELECT c.code, c.code1, c.comp_name, c.comp_alias, e.name AS charge_name, ee.name AS charge_name2");
            sql.Append(", cc.name AS cust_cate_name, cc2.name AS cust_cate2_name, cc3.name AS cust_cate3_name, c.ocode, c.remarks, c.settlement_day");
            if (sale_charge)
            {
                sql.Append(", d.charge_code as sale_charge_code , eee.name as sale_charge_name ");
            }
            sql.Append(" FROM customers c");
            sql.Append(" INNER JOIN customer_category AS cc ON c.cust_cate_code = cc.code");
            sql.Append(" INNER JOIN customer_category2 AS cc2 ON c.cust_cate2_code = cc2.code");
            sql.Append(" INNER JOIN customer_category3 AS cc3 ON c.cust_cate3_code = cc3.code");
            sql.Append(" INNER JOIN employees e ON c.charge_code = e.code");
            sql.Append(" INNER JOIN employees ee ON c.charge_code2 = ee.code");
            // The inner join to sale_m together with the date range from _sWhere keeps only
            // customers with at least one sale in the month.
            sql.Append(" INNER JOIN sale_m s ON c.code = s.ccode");
            if (sale_charge)
            {
                sql.Append(" INNER JOIN sale_d d ON s.midx = d.midx ");
                sql.Append(" INNER JOIN employees eee ON d.charge_code = eee.code");
            }
            sql.Append(" WHERE c.biztype <> 0");
            sql.AppendFormat(_sWhere);

            // Index 0 is the "all" entry, so the office filter applies only when a specific office
            // is chosen.
            if (this.cmbOffice.SelectedIndex != 0)
                sql.AppendFormat(" AND c.ocode = {0}", this.cmbOffice.SelectedValue);

            if (!this.fbEmployees.Code.Equals(""))
            {
                // User type picks which employee column is matched: 0 the customer's main charge,
                // 1 the second charge, otherwise the sale detail employee that exists only in the
                // sale-charge join.
                if (this.cmbUserType.SelectedIndex == 0)
                    sql.AppendFormat(" AND c.charge_code = {0}", long.Parse(this.fbEmployees.Code));
                else if (this.cmbUserType.SelectedIndex == 1)
                    sql.AppendFormat(" AND c.charge_code2 = {0}", long.Parse(this.fbEmployees.Code));
                else // 매출
                    sql.AppendFormat(" AND d.charge_code = {0}", long.Parse(this.fbEmployees.Code));
            }

            if (fbCustomersBuy.Code.Equals(string.Empty) == false)
            {
                sql.AppendFormat(" AND c.code = {0}", long.Parse(fbCustomersBuy.Code));
            }

            // Each category multi-select adds a condition only when something is selected; the
            // helper supplies the comparison text placed after the column.
            if (cmbCustomerCategory.SelectedItems.Count > 0)
                sql.AppendFormat(" AND c.cust_cate_code {0} ", FillComboBoxUtil.GetComboBoxEditString(this.cmbCustomerCategory, false));

            if (cmbCustomerCategory2.SelectedItems.Count > 0)
                sql.AppendFormat(" AND c.cust_cate2_code {0} ", FillComboBoxUtil.GetComboBoxEditString(this.cmbCustomerCategory2, false));

            if (cmbCustomerCategory3.SelectedItems.Count > 0)
                sql.AppendFormat(" AND c.cust_cate3_code {0} ", FillComboBoxUtil.GetComboBoxEditString(this.cmbCustomerCategory3, false));

            // Without the relevant permission (which one depends on the add-on flag), the list is
            // limited to customers the login user is in charge of.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (!GVar.Auth.IsEnabledTotalCustomerYn)
                    sql.AppendFormat(" AND c.charge_code = {0} ", GVar.LoginUser.UserCode);
            }
            else
            {
                if (!GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", AuthorityType.VIEW_OR_USE))
                    sql.AppendFormat(" AND c.charge_code = {0} ", GVar.LoginUser.UserCode);
            }
            // Grouping collapses the joined sale rows to one row per customer, or per customer and
            // sale employee in sale-charge mode.
            if (sale_charge) {
                sql.Append(" GROUP BY c.code, d.charge_code");
            }
            else { 
                sql.Append(" GROUP BY c.code");
            }

            return sql.ToString();
        }

        private void dataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only a left double-click opens the ledger, and only on a row with a non-empty code1.
            if (e.ChangedButton != MouseButton.Left)
                return;

            string biztypeStr = (int)m_BizMode == 0 ? "_BUY" : "_SALE";

            string cusGenName = "CustomerLedgerReportUC" + biztypeStr;

            DataRowView row = this.dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            if (row == null || row["code1"].ToString() == "")
                return;

            // The ledger opens only when the current column header matches one of two resource
            // strings; clicks on other columns do nothing.
            if (this.dataGrid1.CurrentColumn.Header.ToString() == Properties.Resources.Str00516 || this.dataGrid1.CurrentColumn.Header.ToString() == Properties.Resources.Str00170)
            {
                MdiChildCommon child = null;
                MainWindow parent = Application.Current.MainWindow as MainWindow;

                child = new CustomerLedgerReportUC(this.m_BizMode, -1);

                // Any ledger already open is closed before the new one is shown, and the handler
                // is attached to the shown window so it can be filled after rendering.
                parent.MdiChildClose(child);
                parent.MdiChildShow(child, true, true).ContentRendered += LinkWin_ContentRendered;
            }
        }

        void LinkWin_ContentRendered(object sender, EventArgs e)
        {
            CustomerLedgerReportUC temp = sender as CustomerLedgerReportUC;


            // The focused row is read again at render time, so it must still be the row that was
            // double-clicked.
            DataRowView clickItem = this.dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;

            int year = (int)cmbYear.SelectedItem;
            int month = cmbMonth.SelectedIndex + 1;

            DateTime firstDay = new DateTime(year, month, 1);
            DateTime lastDay = new DateTime(year, month, DateTime.DaysInMonth(year, month));
            // The ledger is given the customer code and name and the same first and last day as
            // this sheet, then its query button is clicked to load the data.
            temp.RefreshSheetFromCustomerBalance(clickItem["code"].ToString(), clickItem["comp_name"].ToString(), false, firstDay, lastDay);
            ControlsUtil.PerformClick(temp.btnQuery);


            // Unsubscribing stops later render events from reloading the ledger with whatever row
            // is focused then.
            temp.ContentRendered -= LinkWin_ContentRendered;
        }
    }
}
