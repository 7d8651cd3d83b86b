/*
 * Shows one customer and office code's sales and payments over a date range in two DevExpress
 * grids. The master grid has one row per deal date, combining sale totals with payments split by
 * type. The detail grid lists the individual sale lines behind those totals. Callers set the
 * public m_s properties after construction, and Window_Loaded reads them, configures both grids
 * and runs both queries. On closing, the form settings and both grid layouts are saved.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using MjWpfControls;

using DevExpress.Xpf.Grid;

namespace J3Main
{
    /// <summary>
    /// SaleTaxBatchDetailWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleTaxBatchDetailWindow : Window
    {
        /// <summary>
        /// Result tables bound to the two grids. Each refresh disposes the previous table and
        /// replaces it with a newly queried one.
        /// </summary>
        private DataTable m_dtTable_Mast = null;
        private DataTable m_dtTable_Det = null;

        private IConfigManager m_cfgGrid_Mast = null;
        private IConfigManager m_cfgGrid_Det = null;
        private IConfigManager m_cfgForm = null;

        /// <summary>
        /// Filter values read by both queries every time they are built, so they must be set before
        /// the window loads. Codes pass through SqlNumber and dates pass through SqlText before
        /// being placed in the SQL.
        /// </summary>
        public string m_sCCode { get; set; }
        public string m_sOCode { get; set; }
        public string m_sSdate { get; set; }
        public string m_sEdate { get; set; }
        public string m_sTitle { get; set; }

        public SaleTaxBatchDetailWindow()
        {
            InitializeComponent();

            // The form config is created first because both grid configs are named from its ID
            // plus the "_Mast" or "_Det" suffix.
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);
            m_cfgGrid_Mast = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Mast");
            m_cfgGrid_Det = GMod.GetUserGridConfig(m_cfgForm.GetID() + "_Det");

            // Defaults used when the caller sets nothing: code -1 and a range that starts and ends
            // on the same day.
            m_sCCode = "-1";
            m_sOCode = "-1";
            m_sSdate = "1000-01-01";
            m_sEdate = "1000-01-01";
            m_sTitle = "";
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // If the shared load routine reports failure, the window closes before any grid setup
            // or database query runs.
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            {
                this.Close();
                return;
            }

            txt_Main.Text = m_sTitle;

            // Columns are formatted and total summaries added before data is bound, so the first
            // display already uses them.
            InitSpread();

            this.Cursor = Cursors.Wait;
            RefreshData();
            this.Cursor = Cursors.Arrow;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);

            // Both grid layouts are saved here, alongside the form settings saved by the common
            // closing routine.
            dataGrid_Mast.MjSaveLayout();
            dataGrid_Det.MjSaveLayout();
        }

        #region InitSpread : 그리드를 초기화
        /// <summary>
        /// Formats the six master amount columns with the configured amount decimals and adds a
        /// total summary for each. The detail grid formats quantity, price and amount with separate
        /// decimal settings and gets no totals.
        /// </summary>
        private void InitSpread()
        {
            dataGrid_Mast.SetMjStyle(m_cfgGrid_Mast, this);
            dataGrid_Mast.SetColumnTypeNumber("s_tot_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_Mast.SetColumnTypeNumber("r_tot_amt_cash", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_Mast.SetColumnTypeNumber("r_tot_amt_card", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_Mast.SetColumnTypeNumber("r_tot_amt_bank", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_Mast.SetColumnTypeNumber("r_tot_amt_bill", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_Mast.SetColumnTypeNumber("s_dc", GVar.ConfigDB.OptAmtDecNum);

            dataGrid_Mast.AddTotalSummary("s_tot_amt", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_Mast.AddTotalSummary("r_tot_amt_cash", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_Mast.AddTotalSummary("r_tot_amt_card", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_Mast.AddTotalSummary("r_tot_amt_bank", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_Mast.AddTotalSummary("r_tot_amt_bill", GVar.ConfigDB.OptAmtDecNum);
            dataGrid_Mast.AddTotalSummary("s_dc", GVar.ConfigDB.OptAmtDecNum);


            dataGrid_Det.SetMjStyle(m_cfgGrid_Det, this);
            dataGrid_Det.SetColumnTypeNumber("qty", GVar.ConfigDB.OptQtyDecNum);
            dataGrid_Det.SetColumnTypeNumber("price", GVar.ConfigDB.OptPriceDecNum);
            dataGrid_Det.SetColumnTypeNumber("tot_amt", GVar.ConfigDB.OptAmtDecNum);
        }
        #endregion InitSpread : 그리드를 초기화

        #region RefreshData : 자료를 새로 고침한다.
        /// <summary>
        /// Rebuilds master then detail from the same filter properties, so both grids always
        /// reflect one set of filters.
        /// </summary>
        private void RefreshData()
        {
            this.Cursor = Cursors.Wait;

            RefreshData_Mast();
            RefreshData_Det();

            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Turns a code into an integer literal for the SQL text. Example: "0042" becomes "42",
        /// while "12a" or null becomes "-1".
        /// </summary>
        private static string SqlNumber(string sValue)
        {
            long nValue;
            return long.TryParse(sValue, out nValue) ? nValue.ToString() : "-1";
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal, and turns null
        /// into an empty string. Example: O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlText(string sValue)
        {
            return (sValue ?? "").Replace("'", "''");
        }

        /// <summary>
        /// The inner UNION ALL has five branches, each grouped by (dealdate, ccode). Each branch
        /// fills one amount column and puts 0 in the rest. The outer GROUP BY sums them into one
        /// row per date. Example: sales of 1000 and a cash receipt of 300 on the same day give
        /// inner rows (1000,0,0,0,0) and (0,300,0,0,0), which merge into (1000,300,0,0,0). The
        /// inner joins drop any date whose customer or its charge employee has no matching row.
        /// </summary>
        private void RefreshData_Mast()
        {
            String sSQL = String.Empty;
            sSQL = "";
            sSQL = "SELECT";
            sSQL += " a.dealdate, a.ccode, c.comp_name, e.name AS charge_name,";
            sSQL += " sum(a.s_tot_amt) AS s_tot_amt,";
            sSQL += " sum(a.s_dc) AS s_dc,";
            sSQL += " sum(a.r_tot_amt_cash) AS r_tot_amt_cash,";
            sSQL += " sum(a.r_tot_amt_card) AS r_tot_amt_card,";
            sSQL += " sum(a.r_tot_amt_bank) AS r_tot_amt_bank,";
            sSQL += " sum(a.r_tot_amt_bill) AS r_tot_amt_bill";
            sSQL += " FROM (";
            sSQL += " SELECT ";
            sSQL += " m.dealdate, m.ccode, ";
            sSQL += " sum(d.tot_amt) AS s_tot_amt, ";
            sSQL += " sum(d.dc) AS s_dc,";
            sSQL += " 0 AS r_tot_amt_cash, ";
            sSQL += " 0 AS r_tot_amt_card, ";
            sSQL += " 0 AS r_tot_amt_bank, ";
            sSQL += " 0 AS r_tot_amt_bill";
            sSQL += " FROM sale_m AS m";
            sSQL += " INNER JOIN sale_d AS d ON m.midx = d.midx";
            sSQL += " WHERE";
            sSQL += string.Format(" m.dealdate BETWEEN '{0}' and '{1}'", SqlText(m_sSdate), SqlText(m_sEdate));
            sSQL += string.Format(" AND m.ccode = {0}", SqlNumber(m_sCCode));
            sSQL += string.Format(" AND m.ocode = {0}", SqlNumber(m_sOCode));
            // Sale lines with a zero amount are left out. The detail query uses the same
            // condition, so its lines add up to the master sales totals.
            sSQL += " AND d.tot_amt <> 0";
            sSQL += " GROUP BY m.dealdate, m.ccode";
            sSQL += " UNION ALL";
            sSQL += " SELECT ";
            sSQL += " r.dealdate, r.ccode, ";
            sSQL += " 0 AS s_tot_amt, ";
            sSQL += " 0 AS s_dc,";
            sSQL += " SUM(r.total) AS r_tot_amt_cash,";
            sSQL += " 0 AS r_tot_amt_card, ";
            sSQL += " 0 AS r_tot_amt_bank, ";
            sSQL += " 0 AS r_tot_amt_bill ";
            sSQL += " FROM receive AS r";
            sSQL += " WHERE";
            sSQL += string.Format(" r.dealdate BETWEEN '{0}' and '{1}'", SqlText(m_sSdate), SqlText(m_sEdate));
            sSQL += string.Format(" AND r.ccode = {0}", SqlNumber(m_sCCode));
            sSQL += string.Format(" AND r.ocode = {0}", SqlNumber(m_sOCode));
            // This branch takes receive rows with dealtype 0 into the cash column. The next three
            // branches take dealtypes 1, 2 and 3 into the card, bank and bill columns.
            sSQL += " AND r.dealtype = 0";
            sSQL += " GROUP BY r.dealdate, r.ccode";
            sSQL += " UNION ALL";
            sSQL += " SELECT ";
            sSQL += " r.dealdate, r.ccode, ";
            sSQL += " 0 AS s_tot_amt, ";
            sSQL += " 0 AS s_dc,";
            sSQL += " 0 AS r_tot_amt_cash,";
            sSQL += " SUM(r.total) AS r_tot_amt_card, ";
            sSQL += " 0 AS r_tot_amt_bank, ";
            sSQL += " 0 AS r_tot_amt_bill ";
            sSQL += " FROM receive AS r";
            sSQL += " WHERE";
            sSQL += string.Format(" r.dealdate BETWEEN '{0}' and '{1}'", SqlText(m_sSdate), SqlText(m_sEdate));
            sSQL += string.Format(" AND r.ccode = {0}", SqlNumber(m_sCCode));
            sSQL += string.Format(" AND r.ocode = {0}", SqlNumber(m_sOCode));
            sSQL += " AND r.dealtype = 1";
            sSQL += " GROUP BY r.dealdate, r.ccode";
            sSQL += " UNION ALL";
            sSQL += " SELECT ";
            sSQL += " r.dealdate, r.ccode, ";
            sSQL += " 0 AS s_tot_amt, ";
            sSQL += " 0 AS s_dc,";
            sSQL += " 0 AS r_tot_amt_cash,";
            sSQL += " 0 AS r_tot_amt_card, ";
            sSQL += " SUM(r.total) AS r_tot_amt_bank, ";
            sSQL += " 0 AS r_tot_amt_bill ";
            sSQL += " FROM receive AS r";
            sSQL += " WHERE";
            sSQL += string.Format(" r.dealdate BETWEEN '{0}' and '{1}'", SqlText(m_sSdate), SqlText(m_sEdate));
            sSQL += string.Format(" AND r.ccode = {0}", SqlNumber(m_sCCode));
            sSQL += string.Format(" AND r.ocode = {0}", SqlNumber(m_sOCode));
            sSQL += " AND r.dealtype = 2";
            sSQL += " GROUP BY r.dealdate, r.ccode";
            sSQL += " UNION ALL";
            sSQL += " SELECT ";
            sSQL += " r.dealdate, r.ccode, ";
            sSQL += " 0 AS s_tot_amt, ";
            sSQL += " 0 AS s_dc,";
            sSQL += " 0 AS r_tot_amt_cash,";
            sSQL += " 0 AS r_tot_amt_card, ";
            sSQL += " 0 AS r_tot_amt_bank, ";
            sSQL += " SUM(r.total) AS r_tot_amt_bill";
            sSQL += " FROM receive AS r";
            sSQL += " WHERE";
            sSQL += string.Format(" r.dealdate BETWEEN '{0}' and '{1}'", SqlText(m_sSdate), SqlText(m_sEdate));
            sSQL += string.Format(" AND r.ccode = {0}", SqlNumber(m_sCCode));
            sSQL += string.Format(" AND r.ocode = {0}", SqlNumber(m_sOCode));
            sSQL += " AND r.dealtype = 3";
            sSQL += " GROUP BY r.dealdate, r.ccode) AS a";
            sSQL += " INNER JOIN customers AS c ON a.ccode = c.code";
            sSQL += " INNER JOIN employees AS e ON c.charge_code = e.code";
            // Which authority check applies depends on the add-on flag. When the check fails, only
            // customers whose charge_code equals the logged-in user's code are kept. This WHERE
            // must be appended after the joins and before the outer GROUP BY.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (GVar.Auth.IsEnabledTotalCustomerYn == false)
                {
                    sSQL += String.Format(" WHERE c.charge_code = {0}", GVar.LoginUser.UserCode);
                }
            }
            else
            {
                if (GVar.Auth.GetValue("(GV)OtherCustCharge_3CS", J3Main.DbObject.AuthorityType.VIEW_OR_USE, false, true) == false)
                {
                    sSQL += String.Format(" WHERE c.charge_code = {0}", GVar.LoginUser.UserCode);
                }
            }
            sSQL += " GROUP BY a.dealdate, a.ccode, c.comp_name, e.name";
            sSQL += " ORDER BY a.dealdate";

            // The previous table is disposed before the new query result replaces it as the grid
            // source.
            if (m_dtTable_Mast != null)
            {
                m_dtTable_Mast.Dispose();
            }
            m_dtTable_Mast = GVar.Db.GetDataTable(sSQL, true, false);
            dataGrid_Mast.ItemsSource = m_dtTable_Mast;
        }

        /// <summary>
        /// Lists each non-zero sale line for the same filters. pcode shows the product's code1, so
        /// lines without a matching product_m row are dropped. Rows are ordered by date and then by
        /// the sale line's own pcode.
        /// </summary>
        private void RefreshData_Det()
        {
            String sSQL = String.Empty;
            sSQL = "";
            sSQL = "SELECT";
            sSQL += " m.dealdate, p.code1 AS pcode, d.pname, d.pnorm, d.qty, d.price, d.tot_amt";
            sSQL += " FROM sale_m AS m";
            sSQL += " INNER JOIN sale_d AS d ON m.midx = d.midx";
            sSQL += " INNER JOIN product_m AS p ON d.pcode = p.code";
            sSQL += " WHERE";
            sSQL += string.Format(" m.dealdate BETWEEN '{0}' and '{1}'", SqlText(m_sSdate), SqlText(m_sEdate));
            sSQL += string.Format(" AND m.ccode = {0}", SqlNumber(m_sCCode));
            sSQL += string.Format(" AND m.ocode = {0}", SqlNumber(m_sOCode));
            sSQL += " AND d.tot_amt <> 0";
            sSQL += " ORDER BY m.dealdate, d.pcode";

            if (m_dtTable_Det != null)
            {
                m_dtTable_Det.Dispose();
            }
            // Binding the new table replaces the grid's rows. The detail grid's number formatting
            // set in InitSpread stays in place.
            m_dtTable_Det = GVar.Db.GetDataTable(sSQL, true, false);
            dataGrid_Det.ItemsSource = m_dtTable_Det;
        }
        #endregion RefreshData : 자료를 새로 고침한다.
    }
}
