/*
 * Charts the monthly sales quantity of one product for a chosen year and the two years before it.
 * The user steps through a comma-separated list of product codes with the left and right buttons.
 * Each step calls RefreshSheet, which rebuilds a fixed 12-month table and fills it from one SQL
 * query for the current product and the login user's office. It also computes two percentage
 * series and sets both Y axes from the minimum and maximum tracked while filling. Window_Loaded
 * names the three series by year, and the first product is drawn on ContentRendered.
 */
using System;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Charts;
using System.Data;
using MjLib;
using J3Main.Modules;

namespace J3Main
{
    /// <summary>
    /// AllalorProdSaleAnalysisGraphWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AllalorProdSaleAnalysisGraphWindow : Window
    {
        /// <summary>
        /// Chart data source, rebuilt from scratch on every refresh.
        /// </summary>
        DataTable m_dtTable;
        IConfigManager m_cfgForm = null;
        IConfigManager m_cfgGrid = null;
        
        // 현 품목위로-아래로 그래프 보여주기
        string[] m_sProd_Keys;
        /// <summary>
        /// m_iCurProd indexes m_sProd_Keys and wraps around at both ends.
        /// </summary>
        int m_iMaxProd, m_iCurProd = 0;
        /// <summary>
        /// m_dMinY/m_dMaxY bound the quantity axis and m_dMinY2/m_dMaxY2 the rate axis. Each
        /// refresh resets them to 0, so both ranges always include 0.
        /// </summary>
        double m_dMinY, m_dMaxY;
        double m_dMinY2, m_dMaxY2;

        // 년도 비교
        DateTime m_date1, m_date2, m_date3;

        public AllalorProdSaleAnalysisGraphWindow(string _sProd_Keys, DateTime _dDate)
        {
            InitializeComponent();

            m_cfgForm = GMod.GetUserConfig(this.GetType().Name);
            m_cfgGrid = GMod.GetUserGridConfig(m_cfgForm.GetID());

            // An empty input yields one empty key, which later fails to parse and shows an
            // all-zero chart.
            m_sProd_Keys = _sProd_Keys.Split(new char[] { ',' });
            m_iMaxProd = m_sProd_Keys.Length;
            m_iCurProd = 0;

            // m_date1's year feeds bf1qty, the year before feeds bf2qty, and two years before
            // feeds bf3qty.
            m_date1 = _dDate;
            m_date2 = m_date1.AddYears(-1);
            m_date3 = m_date1.AddYears(-2);
        }
        
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            RefreshSheet(m_sProd_Keys[m_iCurProd]);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!GMod.WindowLoadedCommon(this, m_cfgForm))
            { Close(); return; }
            
            Series1.DisplayName = m_date1.ToString("yyyy") + "년";
            Series2.DisplayName = m_date2.ToString("yyyy") + "년";
            Series3.DisplayName = m_date3.ToString("yyyy") + "년";
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GMod.WindowClosingCommon(this, m_cfgForm);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Esc with no modifier keys is routed through the close button so it behaves like a
            // click.
            if (e.Key == Key.Escape && e.KeyboardDevice.Modifiers == ModifierKeys.None)
            {
                ControlsUtil.PerformClick(btnClose);
                e.Handled = true;
                return;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void RefreshSheet(string _sProdKey)
        {
            // Clears the title and axis bounds so nothing from the previous product carries over.
            TitleName.Content = "";
            m_dMinY = 0.0; m_dMaxY = 0.0;
            m_dMinY2 = 0.0; m_dMaxY2 = 0.0;

            // The table must exist before RefreshSheet_Det runs, because that method writes into
            // its month rows.
            InitDataTable();

            RefreshSheet_Det(_sProdKey);

            // Example: OptQtyDecNum 2 gives "{V:n2}". The rate axis also uses the quantity decimal
            // count.
            Chart1axisY.ActualLabel.TextPattern = "{V:n" + GVar.ConfigDB.OptQtyDecNum.ToString() + "}";
            Chart1axisY2.ActualLabel.TextPattern = "{V:n" + GVar.ConfigDB.OptQtyDecNum.ToString() + "}";

            // The whole and visual ranges are set to the same bounds, so the axis opens showing
            // its full range.
            Chart1axisY.WholeRange.SetMinMaxValues(m_dMinY, m_dMaxY);
            Chart1axisY.VisualRange.SetMinMaxValues(m_dMinY, m_dMaxY);

            Chart1axisY2.WholeRange.SetMinMaxValues(m_dMinY2, m_dMaxY2);
            Chart1axisY2.VisualRange.SetMinMaxValues(m_dMinY2, m_dMaxY2);

            // Bound last, once the table is filled and the axes are set.
            dataChart1.DataSource = m_dtTable;
        }

        private void InitDataTable()
        {
            m_dtTable = null;

            DataTable dt = new DataTable();
            DataColumn dc = new DataColumn();

            dc = new DataColumn("dealmonth", typeof(string));
            dt.Columns.Add(dc);

            dc = new DataColumn("bf1qty", typeof(double));
            // DefaultValue 0 makes months without sales chart as zero instead of empty.
            dc.DefaultValue = 0;
            dt.Columns.Add(dc);

            dc = new DataColumn("bf2qty", typeof(double));
            dc.DefaultValue = 0;
            dt.Columns.Add(dc);

            dc = new DataColumn("bf3qty", typeof(double));
            dc.DefaultValue = 0;
            dt.Columns.Add(dc);

            dc = new DataColumn("target_rate", typeof(double));
            dc.DefaultValue = 0;
            dt.Columns.Add(dc);

            dc = new DataColumn("present_rate", typeof(double));
            dc.DefaultValue = 0;
            dt.Columns.Add(dc);

            // Example: i = 3 gives "03", which parses to 3 and yields "3월". This matches the label
            // the SQL builds, so the month lookup in RefreshSheet_Det finds the row.
            for (int i = 1; i <= 12; i++)
            {
                DataRow dtr = dt.NewRow();

                dtr["dealmonth"] = double.Parse(i.ToString().PadLeft(2, '0')).ToString() + "월";

                dt.Rows.Add(dtr);
            }

            m_dtTable = dt.Copy();
        }

        private void RefreshSheet_Det(string _sProdKey)
        {
            long lProdKey;
            // A key that does not parse as a whole number leaves the all-zero table with a blank
            // title. Re-formatting the parsed value puts plain digits into the SQL, with any
            // surrounding spaces dropped.
            if (!long.TryParse(_sProdKey, out lProdKey))
                return;
            _sProdKey = lProdKey.ToString();

            DataTable dt = null;
            string sSQL = string.Empty;
            sSQL = "SELECT";
            sSQL += " p.code AS pcode,";
            // SUBSTR(dealdate, 6, 2) of a yyyy-mm-dd date gives e.g. "03", which is converted to
            // 3. IFNULL supplies '1' when the product has no sales in any of the three years,
            // giving a single zero row labelled "1월".
            sSQL += " CONCAT(CONVERT(IFNULL(a.dealmonth, '1'), SIGNED INTEGER), '월') AS dealmonth,";
            sSQL += " p.name AS pname,";
            sSQL += " p.norm AS pnorm,";
            sSQL += " p.growth_rate,";
            sSQL += " IFNULL(SUM(a.bf1qty), 0) AS bf1qty,";
            sSQL += " IFNULL(SUM(a.bf2qty), 0) AS bf2qty,";
            sSQL += " IFNULL(SUM(a.bf3qty), 0) AS bf3qty,";
            sSQL += " 0 AS target_rate,";
            sSQL += " 0 AS present_rate";
            sSQL += " FROM";
            sSQL += " product_m AS p";
            sSQL += " LEFT JOIN";
            sSQL += " (";
            sSQL += " SELECT";
            sSQL += " d.pcode,";
            // Each UNION branch puts its year's total in its own column and zeros the other two,
            // so the outer SUM grouped by month merges the three years into one row.
            sSQL += " SUBSTR(m.dealdate, 6, 2) AS dealmonth,";
            sSQL += " SUM(d.qty) AS bf1qty, 0 AS bf2qty, 0 AS bf3qty";
            sSQL += " FROM sale_m AS m";
            sSQL += " INNER JOIN sale_d AS d ON m.midx = d.midx";
            sSQL += " WHERE";
            sSQL += " 1 = 1";
            // Digits and hyphens in the format are copied literally, so the range runs from
            // January 1 to December 31 of that year.
            sSQL += string.Format(" AND m.dealdate BETWEEN '{0}' AND '{1}'", m_date1.ToString("yyyy-01-01"), m_date1.ToString("yyyy-12-31"));
            sSQL += " AND m.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            sSQL += " AND d.pcode = " + _sProdKey;
            sSQL += " GROUP BY d.pcode, SUBSTR(m.dealdate, 6, 2)";
            sSQL += " UNION ALL";
            sSQL += " SELECT";
            sSQL += " d.pcode,";
            sSQL += " SUBSTR(m.dealdate, 6, 2) AS dealmonth,";
            sSQL += " 0 AS bf1qty, SUM(d.qty) AS bf2qty, 0 AS bf3qty";
            sSQL += " FROM sale_m AS m";
            sSQL += " INNER JOIN sale_d AS d ON m.midx = d.midx";
            sSQL += " WHERE";
            sSQL += " 1 = 1";
            sSQL += string.Format(" AND m.dealdate BETWEEN '{0}' AND '{1}'", m_date2.ToString("yyyy-01-01"), m_date2.ToString("yyyy-12-31"));
            sSQL += " AND m.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            sSQL += " AND d.pcode = " + _sProdKey;
            sSQL += " GROUP BY d.pcode, SUBSTR(m.dealdate, 6, 2)";
            sSQL += " UNION ALL";
            sSQL += " SELECT";
            sSQL += " d.pcode,";
            sSQL += " SUBSTR(m.dealdate, 6, 2) AS dealmonth,";
            sSQL += " 0 AS bf1qty, 0 AS bf2qty, SUM(d.qty) AS bf3qty";
            sSQL += " FROM sale_m AS m";
            sSQL += " INNER JOIN sale_d AS d ON m.midx = d.midx";
            sSQL += " WHERE";
            sSQL += " 1 = 1";
            sSQL += string.Format(" AND m.dealdate BETWEEN '{0}' AND '{1}'", m_date3.ToString("yyyy-01-01"), m_date3.ToString("yyyy-12-31"));
            sSQL += " AND m.ocode = " + GVar.LoginUser.OfficeCode.ToString();
            sSQL += " AND d.pcode = " + _sProdKey;
            sSQL += " GROUP BY d.pcode, SUBSTR(m.dealdate, 6, 2)";
            sSQL += " ) AS a ON p.code = a.pcode";
            sSQL += " WHERE";
            sSQL += " p.code = " + _sProdKey;
            sSQL += " GROUP BY p.code, a.dealmonth, p.name, p.norm, p.growth_rate";

            dt = GVar.Db.GetDataTable(sSQL, true, false);
            // A failed query or no rows leaves the zero table and the blank title.
            if (dt == null)
                return;

            if (dt.Rows.Count == 0)
                return;

            if (dt.Rows.Count > 0)
            {
                TitleName.Content = dt.Rows[0]["pname"].ToString() + " " + dt.Rows[0]["pnorm"].ToString();
            }

            double daBf1Qty = 0.0;
            double daBf2Qty = 0.0;
            double daGrowthRate = 0.0;
            double daBf3Qty = 0.0;

            // Computes the rate columns on the query result before copying them into the month
            // rows.
            foreach (DataRow dr in dt.Rows)
            {
                daBf1Qty = 0;
                daBf2Qty = 0;
                daGrowthRate = 0;
                daBf3Qty = 0;

                daBf1Qty = double.Parse(dr["bf1qty"].ToString());
                daBf2Qty = double.Parse(dr["bf2qty"].ToString());
                daGrowthRate = double.Parse(dr["growth_rate"].ToString());

                // Projected quantity from the prior year and growth rate. Example: bf2qty 100 with
                // growth 10 gives 110. Then target_rate = 100/110·100 ≈ 90.9, and with bf1qty 55,
                // present_rate = 50. This value is used only for the rates; the charted bf3qty
                // column keeps the SQL value.
                daBf3Qty = daBf2Qty + (daBf2Qty * (daGrowthRate / 100.0));

                // A projection of 0 or less, e.g. bf2qty 0 or growth −100, sets both rates to 0
                // instead of dividing by it.
                if (daBf3Qty > 0.0)
                {
                    dr["target_rate"] = (daBf2Qty / daBf3Qty) * 100.0;
                    dr["present_rate"] = (daBf1Qty / daBf3Qty) * 100.0;
                }
                else
                {
                    dr["target_rate"] = 0;
                    dr["present_rate"] = 0;
                }
            }

            // Copies each result row into its month row and widens the axis bounds from the copied
            // values. Months missing from the result keep zeros.
            foreach (DataRow dr in dt.Rows)
            {
                DataRow[] dataRows = null;
                // Labels such as "3월" contain no quotes, so the filter string stays valid.
                dataRows = m_dtTable.Select(" dealmonth = '" + dr["dealmonth"].ToString() + "'");
                if (dataRows.Length > 0)
                {
                    dataRows[0]["bf1qty"] = dr["bf1qty"];
                    dataRows[0]["bf2qty"] = dr["bf2qty"];
                    dataRows[0]["bf3qty"] = dr["bf3qty"];
                    dataRows[0]["target_rate"] = dr["target_rate"];
                    dataRows[0]["present_rate"] = dr["present_rate"];

                    // -1.0 ~ 0.0 ~ 1.0
                    if (double.Parse(dr["bf1qty"].ToString()) < m_dMinY)
                    {
                        m_dMinY = double.Parse(dr["bf1qty"].ToString());
                    }
                    if (double.Parse(dr["bf2qty"].ToString()) < m_dMinY)
                    {
                        m_dMinY = double.Parse(dr["bf2qty"].ToString());
                    }
                    if (double.Parse(dr["bf3qty"].ToString()) < m_dMinY)
                    {
                        m_dMinY = double.Parse(dr["bf3qty"].ToString());
                    }

                    if (double.Parse(dr["bf1qty"].ToString()) > m_dMaxY)
                    {
                        m_dMaxY = double.Parse(dr["bf1qty"].ToString());
                    }
                    if (double.Parse(dr["bf2qty"].ToString()) > m_dMaxY)
                    {
                        m_dMaxY = double.Parse(dr["bf2qty"].ToString());
                    }
                    if (double.Parse(dr["bf3qty"].ToString()) > m_dMaxY)
                    {
                        m_dMaxY = double.Parse(dr["bf3qty"].ToString());
                    }

                    // -100% ~ 0% ~ 100%
                    if (double.Parse(dr["target_rate"].ToString()) < m_dMinY2)
                    {
                        m_dMinY2 = double.Parse(dr["target_rate"].ToString());
                    }
                    if (double.Parse(dr["present_rate"].ToString()) < m_dMinY2)
                    {
                        m_dMinY2 = double.Parse(dr["present_rate"].ToString());
                    }

                    if (double.Parse(dr["target_rate"].ToString()) > m_dMaxY2)
                    {
                        m_dMaxY2 = double.Parse(dr["target_rate"].ToString());
                    }
                    if (double.Parse(dr["present_rate"].ToString()) > m_dMaxY2)
                    {
                        m_dMaxY2 = double.Parse(dr["present_rate"].ToString());
                    }
                }
            }
        }
        
        /// <summary>
        /// Example: with 3 keys, moving left from index 0 goes to index 2.
        /// </summary>
        private void btnLeft_Click(object sender, RoutedEventArgs e)
        {
            int iProd = m_iCurProd;
            iProd--;
            if (iProd < 0)
                iProd = m_iMaxProd - 1;
            m_iCurProd = iProd;
            RefreshSheet(m_sProd_Keys[m_iCurProd]);
        }

        /// <summary>
        /// Example: with 3 keys, moving right from index 2 goes to index 0.
        /// </summary>
        private void btnRight_Click(object sender, RoutedEventArgs e)
        {
            int iProd = m_iCurProd;
            iProd++;
            if (iProd == m_iMaxProd)
                iProd = 0;
            m_iCurProd = iProd;
            RefreshSheet(m_sProd_Keys[m_iCurProd]);
        }
    }
}
