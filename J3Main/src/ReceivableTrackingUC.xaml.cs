/*
 * Shows customer receivable balances in one of two views, chosen by chkMonth: year by year in
 * dataGrid1, or month by month within a single year in dataGrid2. RefreshSheet builds one row per
 * customer from a query filtered by CreateWhere. It then adds plain amount columns and DataColumn
 * expression columns for totals and running balances. Next it copies in the opening balance that
 * pre_bal_count computed, and remainamount_count writes the per-period sales and receipts, at
 * which point the expressions recompute. pre_bal_count must run before each table is built,
 * because its result is read back through the shared pre_bal field. Double-clicking one of two
 * columns opens the customer ledger for the selected row and the chosen period.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;

using MjLib;
using MjWpfControls;

using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// ReceivableTrackingUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ReceivableTrackingUC : MdiChildCommon
    {
        /// <summary>
        /// Customer-finder parameters kept across office changes; cmbOffice_SelectionChanged sets
        /// their Ocode and assigns them to fbCustomersBuy again.
        /// </summary>
        CustomersFindWindow.Params m_parm = new CustomersFindWindow.Params(string.Empty);

        /// <summary>
        /// Year-view table with one row per customer keyed by code. Its year columns use suffixes 1
        /// to 10, where 10 is the current year and 1 is nine years back, matching band numbers in
        /// dataGrid1.
        /// </summary>
        DataTable m_dtTable1;
        /// <summary>
        /// Month-view table with one row per customer keyed by code. Its month columns use suffixes
        /// 1 to 12 for the year chosen in cmbMonth.
        /// </summary>
        DataTable m_dtTable2;
        /// <summary>
        /// Opening balance per customer (columns code and pre_bal) from before the first period
        /// shown. pre_bal_count rebuilds it at the start of each RefreshSheet branch, and it is
        /// copied into the view table by code.
        /// </summary>
        DataTable pre_bal;

        /// <summary>
        /// Per-user form settings, loaded in the constructor and saved through ClosingCommon when
        /// the view closes.
        /// </summary>
        IConfigManager m_cfgForm;
        /// <summary>
        /// Grid settings looked up by the form config's ID and applied to both grids in InitSpread.
        /// </summary>
        IConfigManager m_cfgGrid;

        /// <summary>
        /// Flags returned by the option window. In this class only index 3 is read, by CreateWhere
        /// to keep hidden customers out. All eight start false until the option window has been
        /// used.
        /// </summary>
        private bool[] isChecked = new bool[8];

        public ReceivableTrackingUC()
        {
            InitializeComponent();

            // Both config objects must exist before the Loaded handler runs, since LoadedCommon
            // and InitSpread read them.
            m_cfgForm = GMod.GetUserConfig(GetType().Name, 1);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());
        }

        #region Event Handler

        private void MdiChildCommon_Loaded(object sender, RoutedEventArgs e)
        {
            // A false result from InitControls, which comes from LoadedCommon failing, closes the
            // view.
            if (!InitControls()) Close();

            // The employee finder gets its own parameter object with Ocode -1, while the customer
            // finder's Ocode follows the office combo.
            EmployeesFindWindow.Params param = new EmployeesFindWindow.Params(string.Empty);
            param.Ocode = -1;
            fbEmployees.Parms = param;  
            
        }

        private void MdiChildCommon_Closing(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            // Saves form settings and both grids' layouts, including the grid of the view not
            // currently shown.
            ClosingCommon(m_cfgForm);
            this.dataGrid1.MjSaveLayout();
            this.dataGrid2.MjSaveLayout();
            
        }

        private void MdiChildCommon_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // F5 runs the query, F7 prints and F8 exports. With any modifier held, the case breaks
            // out and the key is left unhandled here. Without a modifier, the matching button's
            // click is raised and the method returns.
            switch (e.Key)
            {
                case Key.F5:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;

                    ControlsUtil.PerformClick(btnQuery);
                    return;

                case Key.F7:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;

                    ControlsUtil.PerformClick(btnPrint);
                    return;

                case Key.F8:
                    if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                        break;

                    ControlsUtil.PerformClick(btnExcel);
                    return;
            }
        }


        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            // Printing needs the print permission; otherwise an information message is shown and
            // nothing is printed.
            if (GVar.Auth.GetValue("(GV)PrintYn", DbObject.AuthorityType.VIEW_OR_USE) == false)
            {
                MsgBox.ShowInformation(Properties.Resources.Str11068);
                return;
            }
            MjDataGridPrintContent content = new MjDataGridPrintContent();

            // Both grids are printed with the same content object, one dialog each, including the
            // grid of the hidden view.
            dataGrid1.PrintDialog(content, false, null, true);
            dataGrid2.PrintDialog(content, false, null, true);
        }

        private void btnExcel_Click(object sender, RoutedEventArgs e)
        {
            // Exports both grids one after the other, whichever view is visible.
            GMod.ExportToExcel(dataGrid1, false, "", false, false, false, true, false, false, "", "", false, null, false);
            GMod.ExportToExcel(dataGrid2, false, "", false, false, false, true, false, false, "", "", false, null, false);
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            RefreshSheet();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // Only admins pass. Both tables must then hold rows, which means both the year view
            // and the month view have been queried in this session. Only then is the sheet
            // reloaded.
            if (GVar.LoginUser.IsAdmin == false)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str07012);
                return;
            }

            if (m_dtTable1 == null || m_dtTable1.Rows.Count == 0)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str04998);
                return;
            }

            if (m_dtTable2 == null || m_dtTable2.Rows.Count == 0)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str04998);
                return;
            }

            RefreshSheet();
        }

        #endregion

        #region Private Methods

        private bool InitControls()
        {
            // The grids are styled before any combo is filled or any data is bound.
            if (!LoadedCommon(m_cfgForm)) return false;

            InitSpread();

            // Index 0 filters on the main charge employee and index 1 on the second one.
            // CreateWhere switches on SelectedIndex, so this order must stay.
            List<KeyValuePair<int, string>> listChargeSubject = new List<KeyValuePair<int, string>>();
            listChargeSubject.Add(new KeyValuePair<int, string>(0, Properties.Resources.Str00239));
            listChargeSubject.Add(new KeyValuePair<int, string>(1, Properties.Resources.Str01666));
            this.cmbCharge.ItemsSource = listChargeSubject;

            cmbCharge.SelectedIndex = 0;

            // Each category combo is filled from its own category table name.
            FillComboBoxUtil.Fill(cmbCustomerCategory, CustomerCategoryTable.GetFillComboBoxData("customer_category"));
            FillComboBoxUtil.Fill(cmbCustomerCategory2, CustomerCategoryTable.GetFillComboBoxData("customer_category2"));
            FillComboBoxUtil.Fill(cmbCustomerCategory3, CustomerCategoryTable.GetFillComboBoxData("customer_category3"));

            // The office list depends on the offices-director add-on. Both fills put an
            // all-offices item on top and pass the login user's office code.
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 1, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }
            else
            {
                FillComboBoxUtil.Fill(this.cmbOffice, OfficesTable.GetFillComboBoxData(false, 0, ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.OfficeCode);
            }

            // Non-admins cannot change the office filter.
            if (GVar.LoginUser.IsAdmin == false)
            {
                this.cmbOffice.IsEnabled = false; 
            }

            // Index 0 is the current year and index 9 is nine years back. Band 10 - i gets year
            // i's header, so band 10 is the current year and band 1 the oldest. Example: i = 3
            // puts the year three back on band 7, which is the same suffix remainamount_count uses
            // for that year.
            int[] year = new int[10];
            for(int i = 0; i <10; ++i)
            {
                year[i] = DateTime.Today.Year - i;
                this.dataGrid1.Bands[10 - i].Header = year[i].ToString() + "년";
            }
            // All three year combos share this array and start at the current year. cmbYear is the
            // start year, cmbYear2 the end year, and cmbMonth the year whose months are shown.
            cmbYear.ItemsSource = year;
            cmbYear.SelectedIndex = 0;

            cmbYear2.ItemsSource = year;
            cmbYear2.SelectedIndex = 0;

            cmbMonth.ItemsSource = year;
            cmbMonth.SelectedIndex = 0;

            return true;
        }

        private void InitSpread()
        {
            // Both grids share the same grid configuration and style.
            dataGrid1.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);
            
            dataGrid2.SetMjStyle(m_cfgGrid, this, MjDataGrid.MjDataGridStyle.NORMAL);


            // Amount columns use the configured number of amount decimals for both display and
            // total summaries.
            dataGrid1.SetColumnTypeNumber("pre_bal", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("recv_change", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.SetColumnTypeNumber("tot_recv", GVar.ConfigDB.OptAmtDecNum);

            dataGrid1.AddTotalSummary("pre_bal", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddTotalSummary("recv_change", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddTotalSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid1.AddTotalSummary("tot_recv", GVar.ConfigDB.OptAmtDecNum);

            // Bands 1 to 10 of dataGrid1 hold the ten years. Each band and its first three columns
            // are made visible here, and RefreshSheet later hides the years outside the selected
            // range.
            for (int i = 1; i < 11; i++)
            {
                dataGrid1.AddTotalSummary($"tot_amt_year_{i}", GVar.ConfigDB.OptAmtDecNum);
                dataGrid1.AddTotalSummary($"recv_year_{i}", GVar.ConfigDB.OptAmtDecNum);
                dataGrid1.Bands[i].Visible = true;
                dataGrid1.Bands[i].Columns[0].Visible = true;
                dataGrid1.Bands[i].Columns[1].Visible = true;
                dataGrid1.Bands[i].Columns[2].Visible = true;
            }

            dataGrid2.SetColumnTypeNumber("pre_bal", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.SetColumnTypeNumber("recv_change", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.SetColumnTypeNumber("tot_recv", GVar.ConfigDB.OptAmtDecNum);

            dataGrid2.AddTotalSummary("pre_bal", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.AddTotalSummary("recv_change", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.AddTotalSummary("tot_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid2.AddTotalSummary("tot_recv", GVar.ConfigDB.OptAmtDecNum);

            // dataGrid2 has bands 1 to 12, one per month. Nothing in this class hides them later.
            for (int i = 1; i < 13; i++)
            {
                dataGrid2.AddTotalSummary($"tot_amt_month_{i}", GVar.ConfigDB.OptAmtDecNum);
                dataGrid2.AddTotalSummary($"recv_month_{i}", GVar.ConfigDB.OptAmtDecNum);
                dataGrid2.Bands[i].Visible = true;
                dataGrid2.Bands[i].Columns[0].Visible = true;
                dataGrid2.Bands[i].Columns[1].Visible = true;
                dataGrid2.Bands[i].Columns[2].Visible = true;
            }
        }

        /// <summary>
        /// Builds the AND clauses appended after WHERE 1=1 in the customer queries; an empty result
        /// means no extra filter. Example: customer code 15 with a specific office selected gives "
        /// AND c.code = 15 AND (c.ocode = office OR c.custshare = true)", plus any charge clauses
        /// below.
        /// </summary>
        private string CreateWhere(bool bDateWhere, string sProject = "")
        {
            string result = string.Empty;

            // A multi-selection takes precedence over the single code. Its text is appended
            // straight after c.code, so it must carry its own comparison operator.
            if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
            {
                if (!fbCustomersBuy.Code.Equals(string.Empty) && fbCustomersBuy.Code != null)
                {
                    result += string.Format(" AND c.code = {0}", fbCustomersBuy.Code);
                }
            }
            else
            {
                result += string.Format(" AND c.code {0}", fbCustomersBuy.ResultMutiCode);
            }

            // Category filters are added only when something is selected. The helper's text
            // follows the column name directly, so it supplies the operator as well.
            if (FillComboBoxUtil.GetComboBoxEditSelectCheck(cmbCustomerCategory))
            {
                result += string.Format(" AND c.cust_cate_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory, false));
            }

            if (FillComboBoxUtil.GetComboBoxEditSelectCheck(cmbCustomerCategory2))
            {
                result += string.Format(" AND c.cust_cate2_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory2, false));
            }

            if (FillComboBoxUtil.GetComboBoxEditSelectCheck(cmbCustomerCategory3))
            {
                result += string.Format(" AND c.cust_cate3_code {0}", FillComboBoxUtil.GetComboBoxEditString(cmbCustomerCategory3, false));
            }

            // Without the right to see all customers, only customers whose main charge is the
            // login user are listed. Which right is checked depends on the add-on setting.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (!GVar.Auth.IsEnabledTotalCustomerYn)
                {
                    result += " AND c.charge_code = " + GVar.LoginUser.UserCode;
                }
            }
            else
            {
                if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", DbObject.AuthorityType.VIEW_OR_USE) == false)
                {
                    result += " AND c.charge_code = " + GVar.LoginUser.UserCode;
                }
            }

            // Index 0 is the all-offices item. Choosing any other office also keeps customers
            // marked as shared.
            if (this.cmbOffice.SelectedIndex > 0)
            {
                result += string.Format(" AND (c.ocode = {0} OR c.custshare = true)", this.cmbOffice.SelectedValue);
            }
            // Set from the option window; keeps only customers whose hidden column is 0.
            if (isChecked[3] == true)
            {
                result += " AND c.hidden = 0";
            }

            // Filters on the chosen charge column by the employee finder's code; an empty code
            // adds nothing. This clause can stack with the login-user restriction on c.charge_code
            // above.
            switch (cmbCharge.SelectedIndex)
            {
                case 0:
                    if (this.fbEmployees.Code != string.Empty)
                    {
                        result += " AND c.charge_code = " + fbEmployees.Code;
                    }

                    break;
                case 1:
                    if (this.fbEmployees.Code != string.Empty)
                    {
                        result += " AND c.charge_code2 = " + fbEmployees.Code;
                    }
                    break;
            }

            return result;
        }


        /// <summary>
        /// Rebuilds the selected view from scratch. Order matters inside each branch: pre_bal is
        /// computed first, the key is set so Rows.Find works, and plain columns are added before
        /// any expression that names them. Amounts are written last, and the expressions then
        /// recompute from them.
        /// </summary>
        private void RefreshSheet()
        {
            if (cmbYear.SelectedIndex < cmbYear2.SelectedIndex)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str04410);
            }
            if (chkMonth.IsChecked == false) //현재 체크 안됨 - 년도별보기
            {
                // Opening balance runs up to the end of the year before the start year.
                pre_bal_count(cmbYear.Text);
                dataGrid1.ItemsSource = null;
                string where = string.Empty;

                // Inner joins keep only customers whose two charge employees and three categories
                // all exist. GROUP BY c.code leaves one row per customer.
                string strSQL = "SELECT c.code1, c.code as code, c.comp_name, c.comp_alias, e.name AS charge_name, e2.name AS charge_name2, cc1.name as cust_cate_name, cc2.name as cust_cate2_name, cc3.name as cust_cate3_name, c.remarks";
                strSQL += " FROM customers AS c INNER JOIN employees AS e ON c.charge_code = e.code INNER JOIN employees AS e2 ON c.charge_code2 = e2.code INNER JOIN customer_category AS cc1 ON cc1.code = c.cust_cate_code";
                strSQL += " INNER JOIN customer_category2 AS cc2 ON cc2.code = c.cust_cate2_code INNER JOIN customer_category3 AS cc3 ON cc3.code = c.cust_cate3_code";
                where = CreateWhere(true);
                strSQL += " WHERE 1=1" + where;
                strSQL += " GROUP BY c.code";

                m_dtTable1 = GVar.Db.GetDataTable(strSQL);
                // The primary key on code is what lets Rows.Find match pre_bal rows and sales and
                // receipt rows to customers.
                GVar.Db.CreateTablePrimaryKey(m_dtTable1, "code");

                // Columns added to a filled table take their DefaultValue in the existing rows, so
                // every amount starts at 0.
                var columnPreBal = new DataColumn("pre_bal", typeof(double)); //예전 잔액 컬럼 추가
                columnPreBal.DefaultValue = 0;
                m_dtTable1.Columns.Add(columnPreBal);

                // Sales and receipt columns exist for all ten years, even outside the selected
                // range. Number formatting is also set for the balance columns, which only some
                // years get.
                for (int i = 1; i < 11; i++)
                {
                    dataGrid1.SetColumnTypeNumber($"tot_amt_year_{i}", GVar.ConfigDB.OptAmtDecNum);
                    dataGrid1.SetColumnTypeNumber($"recv_year_{i}", GVar.ConfigDB.OptAmtDecNum);
                    dataGrid1.SetColumnTypeNumber($"remainamount_year_{i}", GVar.ConfigDB.OptAmtDecNum);

                    var columnTotal = new DataColumn($"tot_amt_year_{i}", typeof(double));
                    columnTotal.DefaultValue = 0;
                    m_dtTable1.Columns.Add(columnTotal);

                    var columnRecv = new DataColumn($"recv_year_{i}", typeof(double));
                    columnRecv.DefaultValue = 0;
                    m_dtTable1.Columns.Add(columnRecv);
                }

                // Sums all ten year columns; years outside the range still hold 0 and add nothing.
                var columnTotalSum = new DataColumn("tot_amt", typeof(double), "tot_amt_year_1+tot_amt_year_2+tot_amt_year_3+tot_amt_year_4+tot_amt_year_5+tot_amt_year_6+tot_amt_year_7+tot_amt_year_8+tot_amt_year_9+tot_amt_year_10"); //모든 tot_amt 합?
                columnTotalSum.DefaultValue = 0;
                m_dtTable1.Columns.Add(columnTotalSum);

                var columnTotalRecv = new DataColumn("tot_recv", typeof(double), "recv_year_1+recv_year_2+recv_year_3+recv_year_4+recv_year_5+recv_year_6+recv_year_7+recv_year_8+recv_year_9+recv_year_10"); //모든 recv 합?
                columnTotalRecv.DefaultValue = 0;
                m_dtTable1.Columns.Add(columnTotalRecv);

                // Balance columns run from the start year up to the current year; with start index
                // s, the suffixes go from 10 - s to 10. Example: s = 2 and end index 0 give
                // suffixes 8, 9 and 10. Suffix 8 is sales minus receipts plus pre_bal, and 9 and
                // 10 chain from the balance before them.
                for (int i = 1; i < cmbYear.SelectedIndex + 2; i++)
                {
                    DataColumn columnRemainAmount = null;
                    // When start and end are the same year, each balance column adds pre_bal
                    // directly instead of chaining.
                    if (cmbYear.SelectedIndex - cmbYear2.SelectedIndex == 0)
                    {
                        columnRemainAmount = new DataColumn($"remainamount_year_{10 - cmbYear.SelectedIndex + i - 1}", typeof(double), $"tot_amt_year_{10 - cmbYear.SelectedIndex + i - 1} - recv_year_{10 - cmbYear.SelectedIndex + i - 1}+pre_bal");

                        columnRemainAmount.DefaultValue = 0;
                    }
                    else if (i == 1)
                    {
                        columnRemainAmount = new DataColumn($"remainamount_year_{10 - cmbYear.SelectedIndex}", typeof(double), $"tot_amt_year_{10 - cmbYear.SelectedIndex} - recv_year_{10 - cmbYear.SelectedIndex}+pre_bal");

                        columnRemainAmount.DefaultValue = 0;
                    }
                    else
                    {
                        // This year's balance is its sales minus its receipts plus the balance of
                        // the year before it in column order. Example: sales 500, receipts 200 and
                        // a prior balance of 1,000 give 1,300.
                        columnRemainAmount = new DataColumn($"remainamount_year_{10 - cmbYear.SelectedIndex + i - 1}", typeof(double), $"tot_amt_year_{10 - cmbYear.SelectedIndex + i - 1} - recv_year_{10 - cmbYear.SelectedIndex + i - 1}+remainamount_year_{10 - cmbYear.SelectedIndex + i - 2}");

                        columnRemainAmount.DefaultValue = 0;
                    }

                    // Columns are added in ascending order because each chained expression names
                    // the column added just before it.
                    m_dtTable1.Columns.Add(columnRemainAmount);
                }

                // Customers with no pre_bal row keep 0, and pre_bal codes missing from the
                // filtered list are ignored.
                foreach (DataRow row in pre_bal.Rows)
                {
                    DataRow rowItem = m_dtTable1.Rows.Find(row["code"]);
                    if (rowItem != null)
                    {
                        rowItem["pre_bal"] = row["pre_bal"];
                    }


                }
                // Net change over the whole table: total sales minus total receipts.
                var columnRecvChange = new DataColumn("recv_change", typeof(double), "tot_amt - tot_recv");
                m_dtTable1.Columns.Add(columnRecvChange);

                // Writes the per-year sales and receipts; the total and balance expressions follow
                // automatically.
                remainamount_count("year");

                // The grid was unbound before the rebuild and is bound again only once the table
                // is complete.
                dataGrid1.ItemsSource = m_dtTable1;
            }


            else
            {
                // Month view: the opening balance runs up to the end of the year before cmbMonth's
                // year.
                pre_bal_count(cmbMonth.Text);
                dataGrid2.ItemsSource = null;
                string where = string.Empty;

                string strSQL = "SELECT c.code1, c.code as code, c.comp_name, c.comp_alias, e.name AS charge_name, e2.name AS charge_name2, cc1.name as cust_cate_name, cc2.name as cust_cate2_name, cc3.name as cust_cate3_name, c.remarks";
                strSQL += " FROM customers AS c INNER JOIN employees AS e ON c.charge_code = e.code INNER JOIN employees AS e2 ON c.charge_code2 = e2.code INNER JOIN customer_category AS cc1 ON cc1.code = c.cust_cate_code";
                strSQL += " INNER JOIN customer_category2 AS cc2 ON cc2.code = c.cust_cate2_code INNER JOIN customer_category3 AS cc3 ON cc3.code = c.cust_cate3_code";
                where = CreateWhere(true);
                strSQL += " WHERE 1=1" + where;
                strSQL += " GROUP BY c.code";

                m_dtTable2 = GVar.Db.GetDataTable(strSQL);
                GVar.Db.CreateTablePrimaryKey(m_dtTable2, "code");

                var columnPreBal = new DataColumn("pre_bal", typeof(double)); //예전 잔액 컬럼 추가
                columnPreBal.DefaultValue = 0;
                m_dtTable2.Columns.Add(columnPreBal);

                // Sales and receipt columns for months 1 to 12, all starting at 0.
                for (int i = 1; i < 13; i++)
                {
                    dataGrid2.SetColumnTypeNumber($"tot_amt_month_{i}", GVar.ConfigDB.OptAmtDecNum);
                    dataGrid2.SetColumnTypeNumber($"recv_month_{i}", GVar.ConfigDB.OptAmtDecNum);
                    dataGrid2.SetColumnTypeNumber($"remainamount_month_{i}", GVar.ConfigDB.OptAmtDecNum);

                    var columnTotal = new DataColumn($"tot_amt_month_{i}", typeof(double));
                    columnTotal.DefaultValue = 0;
                    m_dtTable2.Columns.Add(columnTotal);

                    var columnRecv = new DataColumn($"recv_month_{i}", typeof(double));
                    columnRecv.DefaultValue = 0;
                    m_dtTable2.Columns.Add(columnRecv);
                }

                var columnTotalSum = new DataColumn("tot_amt", typeof(double), "tot_amt_month_1+tot_amt_month_2+tot_amt_month_3+tot_amt_month_4+tot_amt_month_5+tot_amt_month_6+tot_amt_month_7+tot_amt_month_8+tot_amt_month_9+tot_amt_month_10+tot_amt_month_11+tot_amt_month_12"); //모든 tot_amt 합?
                columnTotalSum.DefaultValue = 0;
                m_dtTable2.Columns.Add(columnTotalSum);

                var columnTotalRecv = new DataColumn("tot_recv", typeof(double), "recv_month_1+recv_month_2+recv_month_3+recv_month_4+recv_month_5+recv_month_6+recv_month_7+recv_month_8+recv_month_9+recv_month_10+recv_month_11+recv_month_12"); //모든 recv 합?
                columnTotalRecv.DefaultValue = 0;
                m_dtTable2.Columns.Add(columnTotalRecv);

                // Month 1 starts from pre_bal, and each later month adds its net to the previous
                // month's balance. Example: pre_bal 1,000 with month 1 sales of 300 and receipts
                // of 100 gives 1,200. Month 2 with no sales and receipts of 200 then gives 1,000.
                for (int i = 1; i < 13; i++) //잔액 계산
                {
                    DataColumn columnRemainAmount = null;
                    if (i == 1)
                    {
                        columnRemainAmount = new DataColumn($"remainamount_month_{i}", typeof(double), $"tot_amt_month_{i} - recv_month_{i}+pre_bal");

                        columnRemainAmount.DefaultValue = 0;
                    }
                    else
                    {
                        columnRemainAmount = new DataColumn($"remainamount_month_{i}", typeof(double), $"tot_amt_month_{i} - recv_month_{i}+remainamount_month_{i - 1}");

                        columnRemainAmount.DefaultValue = 0;
                    }

                    m_dtTable2.Columns.Add(columnRemainAmount);
                }

                foreach (DataRow row in pre_bal.Rows)
                {
                    DataRow rowItem = m_dtTable2.Rows.Find(row["code"]);
                    if (rowItem != null)
                    {
                        rowItem["pre_bal"] = row["pre_bal"];
                    }


                }
                var columnRecvChange = new DataColumn("recv_change", typeof(double), "tot_amt - tot_recv");
                m_dtTable2.Columns.Add(columnRecvChange);

                remainamount_count("month");

                dataGrid2.ItemsSource = m_dtTable2;
            }

            // Runs in both views and only changes dataGrid1's bands. Bands from 10 - start index
            // up to 10 are shown, then bands from 11 - end index up to 10 are hidden. Example:
            // start index 3 and end index 1 show 7 to 10 and then hide 10, leaving 7, 8 and 9.
            // Band 0 is always shown.
            for (int i = 1; i < 11; i++)
            {
                dataGrid1.Bands[i].Visible = false;
            }

            int yearIndex = cmbYear.SelectedIndex + 1;
            int year2Index = cmbYear2.SelectedIndex;

            for (int i = 11 - yearIndex; i < 11; i++)
            {
                dataGrid1.Bands[i].Visible = true;
            }
            for (int i = 11 - year2Index; i < 11; i++)
            {
                dataGrid1.Bands[i].Visible = false;
            }
            dataGrid1.Bands[0].Visible = true;

        }

        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {

             // Without view rights the window closes before anything is focused.
             if (GVar.Auth.CheckAuth(GetType().Name, DbObject.AuthorityType.VIEW_OR_USE) == false)
             {
                Close();
                return;
             }
             pnlMonth.Focus();
        }

        #endregion

        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            // Modal option dialog sharing the form config. After it closes, its check values
            // replace isChecked and take effect at the next query.
            CustomerBalanceOptionWindow window = new CustomerBalanceOptionWindow(m_cfgForm);
            window.Owner = Window.GetWindow(this);
            window.ShowDialog();
            isChecked = window.GetCheckValue();
            dataGrid1.Focus(); 
        }

        private void cmbDivide_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void fbEmployees_AfterFind(object sender, bool succ)
        {
        }

        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {

        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection change with nothing removed, such as the first one made while filling,
            // leaves the finder alone.
            if (e.RemovedItems.Count == 0) return;
            // Scopes the customer finder to the selected office; SelectedValue must parse as an
            // integer.
            m_parm.Ocode = int.Parse(cmbOffice.SelectedValue.ToString());
            fbCustomersBuy.Parms = m_parm;
        }

        private void dataGrid1_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
        }

        private void dataview_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
        }

        private void chkMonth_Checked(object sender, RoutedEventArgs e)
        {
            if(chkMonth.IsChecked == true)
            {
                pnlMonth.Visibility = Visibility.Visible;
                pnlYear.Visibility = Visibility.Collapsed;
                dataGrid1.Visibility = Visibility.Collapsed;
                dataGrid2.Visibility = Visibility.Visible;
            }
            else
            {
                pnlMonth.Visibility = Visibility.Collapsed;
                pnlYear.Visibility = Visibility.Visible;
                dataGrid1.Visibility = Visibility.Visible;
                dataGrid2.Visibility = Visibility.Collapsed;
            }
            // Stores the view choice as the text of the nullable bool: True, False, or empty when
            // the state is null.
            m_cfgForm.SetValue("월별보기", chkMonth.IsChecked.ToString());
           
        }

        private void cmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void cmbCustomerCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }

        private void cmbCustomerCategory2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void cmbCustomerCategory3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void dataGrid2_CurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {

        }

        /// <summary>
        /// Fills pre_bal for the year text passed in, which comes from cmbYear or cmbMonth and must
        /// parse as a year.
        /// </summary>
        private void pre_bal_count(string cmbdate)
        {
            // The opening balance starts from the customer begin-balance month found for the
            // selected year. It then adds sales from that month up to the selected year and subtracts
            // receipts over the same range. Receipts are negated in the union so that one SUM gives the net.
            // Example: begin 1,000, prior sales 5,000 and prior receipts 4,500 give 1,500.
            var beginMonth = CallaVel.DbObject.Options.GetLastBeginMonth(GVar.Db, DateTime.Parse($"{cmbdate}-01-01"));
            string where = CreateWhere(true); 
            string strSQL = $"SELECT ccode AS code, SUM(tot_amt) AS pre_bal";
            strSQL += $" FROM (";
            strSQL += $" SELECT cb.ccode, cb.begin_recvbl AS tot_amt";
            // beginMonth is used without its dash to match the yyyymm column, and with -01
            // appended as a start date below.
            strSQL += $" FROM customer_begin_balance AS cb WHERE cb.yyyymm = {beginMonth.Replace("-","")}";
            strSQL += $" UNION ALL";
            strSQL += $" SELECT s.ccode, SUM(sd.tot_amt) AS tot_amt";
            strSQL += $" FROM sale_m AS s";
            strSQL += $" INNER JOIN sale_d AS sd ON s.midx = sd.midx";
            // The period ends on the last day of the year before the selected one, so that year's
            // own activity is left to remainamount_count.
            strSQL += $" WHERE s.dealdate BETWEEN '{beginMonth}-01'" + $" AND '{Int32.Parse(cmbdate) - 1}-12-31'";
            strSQL += $" GROUP BY s.ccode";
            strSQL += $" UNION ALL";
            strSQL += $" SELECT r.ccode, SUM(r.amount +r.dc + r.usepoint) * -1 AS tot_recv";
            strSQL += $" FROM receive AS r";
            strSQL += $" WHERE r.dealdate BETWEEN '{beginMonth}-01'" + $" AND '{Int32.Parse(cmbdate) - 1}-12-31'";
            strSQL += $" GROUP BY r.ccode";
            strSQL += $") AS a";
            strSQL += $" GROUP BY ccode";
            // Customers whose net is 0 are dropped here; they keep pre_bal 0 from the column
            // default.
            strSQL += $" HAVING SUM(tot_amt) <> 0";
            pre_bal = GVar.Db.GetDataTable(strSQL);
            // Keyed by code like the view tables, so rows line up by customer.
            GVar.Db.CreateTablePrimaryKey(pre_bal, "code");

        }

        /// <summary>
        /// Writes sales and receipts into m_dtTable1 when check is "year", and into m_dtTable2 for
        /// any other value. Rows whose code is not in the view table are skipped by the Find check.
        /// </summary>
        private void remainamount_count(string check)
        {
            string strSQL = string.Empty;
            string strSQL1 = string.Empty;
            string where = CreateWhere(true);
            if (check == "year")
            {
                strSQL = "SELECT s.ccode AS code, YEAR(s.dealdate) AS YEAR, SUM(sd.tot_amt) AS tot_sale";
                strSQL += " FROM sale_m AS s";
                strSQL += " INNER JOIN sale_d AS sd ON s.midx = sd.midx";
                // The yyyy-MM-dd specifiers have no effect on string arguments, so the range is
                // simply the start year's first day to the end year's last day as text.
                strSQL += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", Int32.Parse(cmbYear.Text) + "-01-01", Int32.Parse(cmbYear2.Text) + "-12-31");
                strSQL += " GROUP BY s.ccode, YEAR(s.dealdate)";
                var dtSale = GVar.Db.GetDataTable(strSQL);
                foreach (DataRow sale in dtSale.Rows)
                {
                    DataRow customer = m_dtTable1.Rows.Find(sale["code"]);
                    if (customer != null)
                    {
                        // j walks the indexes from the end year to the start year, and year
                        // Items[0] - j goes into suffix 10 - j. Example: a row dated two years
                        // before the current year matches j = 2 and fills tot_amt_year_8.
                        for (int j = cmbYear2.SelectedIndex; j < cmbYear.SelectedIndex + 1; j++)
                        {
                            if (sale["YEAR"].ToString() == $"{Int32.Parse(cmbYear.Items[0].ToString()) - j}")
                            {
                                customer[$"tot_amt_year_{10 - j}"] = sale["tot_sale"];
                            }
                        }
                    }
                }

                // Receipts are amount + dc + usepoint, the same sum that pre_bal_count subtracts.
                strSQL1 = "SELECT s.ccode AS code, YEAR(s.dealdate) AS YEAR, SUM(s.amount + s.dc + s.usepoint) AS tot_recv";
                strSQL1 += " FROM receive AS s";
                strSQL1 += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", Int32.Parse(cmbYear.Text) + "-01-01", Int32.Parse(cmbYear2.Text) + "-12-31");
                strSQL1 += " GROUP BY s.ccode, YEAR(s.dealdate)";
                var dtrecv = GVar.Db.GetDataTable(strSQL1);
                foreach (DataRow sale in dtrecv.Rows)
                {
                    DataRow customer = m_dtTable1.Rows.Find(sale["code"]);
                    if (customer != null)
                    {
                        for (int j = cmbYear2.SelectedIndex; j < cmbYear.SelectedIndex + 1; j++)
                        {
                            if (sale["YEAR"].ToString() == $"{Int32.Parse(cmbYear.Items[0].ToString()) - j}")
                            {
                                customer[$"recv_year_{10 - j}"] = sale["tot_recv"];
                            }
                        }
                    }
                }



            }
            else
            {
                strSQL = "SELECT s.ccode AS code, MONTH(s.dealdate) AS MONTH, SUM(sd.tot_amt) AS tot_sale";
                strSQL += " FROM sale_m AS s";
                strSQL += " INNER JOIN sale_d AS sd ON s.midx = sd.midx";
                // Covers the single year picked in cmbMonth, grouped by month number 1 to 12.
                strSQL += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", Int32.Parse(cmbMonth.Text) + "-01-01", Int32.Parse(cmbMonth.Text) + "-12-31");
                strSQL += " GROUP BY s.ccode, MONTH(s.dealdate)";
                var dtSale = GVar.Db.GetDataTable(strSQL);
                foreach (DataRow sale in dtSale.Rows)
                {
                    DataRow customer = m_dtTable2.Rows.Find(sale["code"]);
                    if (customer != null)
                    {
                        // Month number m goes into suffix m; the loop only looks for the matching
                        // j.
                        for (int j = 0; j < 12; j++)
                        {
                            if (sale["MONTH"].ToString() == $"{j + 1}")
                            {
                                customer[$"tot_amt_month_{j + 1}"] = sale["tot_sale"];
                            }
                        }
                    }
                }

                strSQL1 = "SELECT s.ccode AS code, month(s.dealdate) AS month, SUM(s.amount + s.dc + s.usepoint) AS tot_recv";
                strSQL1 += " FROM receive AS s";
                strSQL1 += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", Int32.Parse(cmbMonth.Text) + "-01-01", Int32.Parse(cmbMonth.Text) + "-12-31");
                strSQL1 += " GROUP BY s.ccode, month(s.dealdate)";
                var dtrecv = GVar.Db.GetDataTable(strSQL1);
                foreach (DataRow sale in dtrecv.Rows)
                {
                    DataRow customer = m_dtTable2.Rows.Find(sale["code"]);
                    if (customer != null)
                    {
                        for (int j = 0; j < 12; j++)
                        {
                            if (sale["month"].ToString() == $"{j + 1}")
                            {
                                customer[$"recv_month_{j + 1}"] = sale["tot_recv"];
                            }
                        }
                    }
                }
            }

        }

        private void dataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only left double-clicks on one of the two specific column headers open the ledger;
            // other columns do nothing.
            if (e.ChangedButton != MouseButton.Left) return;

            if ((dataGrid1.CurrentColumn.Header).ToString() == Properties.Resources.Str00516
                 || (dataGrid1.CurrentColumn.Header).ToString() == Properties.Resources.Str00745.ToString())
            {
                // The ledger is filled later, in LinkWin_ContentRendered, once it has rendered.
                MdiChildCommon newUC = new CustomerLedgerReportUC(BizMode.SALE);
                ShowLinkWindow(newUC);
            }

           
        }

        private void dataGrid2_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left) return;

            if ((dataGrid2.CurrentColumn.Header).ToString() == Properties.Resources.Str00516
                || (dataGrid2.CurrentColumn.Header).ToString() == Properties.Resources.Str00745.ToString())
            {
                MdiChildCommon newUC = new CustomerLedgerReportUC(BizMode.SALE);
                ShowLinkWindow(newUC);
            }
        }

        private void LinkWin_ContentRendered(object sender, EventArgs e)
        {
            // Uses the selected row of the visible grid. The year view passes the start year's
            // first day through the end year's last day; the month view passes the first and last
            // day of cmbMonth's year.
            CustomerLedgerReportUC newUC = sender as CustomerLedgerReportUC;

            if (chkMonth.IsChecked == false) {
                DataRowView item = dataGrid1.SelectedItem as DataRowView;

                // ParseExact with "yyyy" alone gives the first day of that year.
                var begindate = DateTime.ParseExact(cmbYear.SelectedItem.ToString(), "yyyy", null);
                var enddate = DateTime.ParseExact(cmbYear2.SelectedItem?.ToString() + "1231", "yyyyMMdd", null);
                newUC.RefreshSheetFromCustomerBalance(item["code"].ToString(), item["comp_name"].ToString(), false, begindate, enddate);
            }
            else{
                DataRowView item = dataGrid2.SelectedItem as DataRowView;

                var begindate = DateTime.ParseExact(cmbMonth.SelectedItem.ToString(), "yyyy", null);
                var enddate = DateTime.ParseExact(cmbMonth.SelectedItem?.ToString() + "1231", "yyyyMMdd", null);
                newUC.RefreshSheetFromCustomerBalance(item["code"].ToString(), item["comp_name"].ToString(), false, begindate, enddate);

            }
            // Runs the ledger's own query after the customer and dates are handed over.
            ControlsUtil.PerformClick(newUC.btnQuery);

            // Unsubscribes so later renders of the ledger do not reload it.
            newUC.ContentRendered -= LinkWin_ContentRendered;
        }

        private void ShowLinkWindow(MdiChildCommon newUC)
        {
            // Goes through the main window to close and then show the ledger as an MDI child. The
            // handler is attached to the returned object so it fires when that view renders.
            MainWindow owner = (MainWindow)System.Windows.Application.Current.MainWindow;
            owner.MdiChildClose(newUC);
            owner.MdiChildShow(newUC, true).ContentRendered += LinkWin_ContentRendered;
        }

        
    }
}
