/*
 * Fills the analysis columns of rows already loaded into m_dtTable and handles the growth-rate,
 * beta and option buttons. RefreshEtcInfo runs two queries. The first is one UNION ALL query that
 * gives, per product, sales totals, a monthly average, the open order balance and three
 * calendar-year sales figures. The second gives the office-wide sales total for each of those
 * years. It then derives growth-adjusted sales, an appropriate stock level, months of cover and
 * each product's yearly share. btnGrowth_rate_Click writes a new rate into the selected rows and
 * saves changed products through ProductTable, then calls RefreshEtcInfo so the derived columns
 * use the new rate. InitFormConfig reloads three display flags from m_cfgForm after the option
 * dialog is confirmed.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DevExpress.Xpf.Grid;
using MjLib;
using J3Main.DbObject;
using J3Main.Properties;
using MjWpfForms;



namespace J3Main
{
    /// <summary>
    /// Interaction logic for StockSafeManageUC.xaml
    /// </summary>
    public partial class StockSafeManageUC : MdiChildCommon
    {
        /// <summary>
        /// Never adds or removes rows; it only overwrites the *_mt columns of rows whose pcode
        /// appears in the first query's result. Each row must already hold growth_rate, keepqty and
        /// product_period_mt. If the first query returns null or no rows, nothing is touched.
        /// </summary>
        private void RefreshEtcInfo()
        {
            string sSQL = string.Empty;
            string sWhere = string.Empty;
            DataTable dtSale = null;
            DataTable dtSum = null;

            double y0_qty = 0;
            double y1_qty = 0;
            double y2_qty = 0;
            string sY0From = string.Empty;
            string sY0To = string.Empty;
            string sY1From = string.Empty;
            string sY1To = string.Empty;
            string sY2From = string.Empty;
            string sY2To = string.Empty;
            string ocode_where = string.Empty;

            // If SelectedDate1 falls in year Y, Y0 runs from Y-01-01 to SelectedDate2. Y1 covers
            // all of Y-1 and Y2 all of Y-2. sY0To comes from ToShortDateString, so it follows the
            // current culture's short date pattern, while the other bounds are fixed yyyy-MM-dd
            // text.
            DateTime DateTermOfToday = dtpDuDate.SelectedDate1;
            sY0From = DateTermOfToday.Year.ToString() + "-01-01";
            DateTermOfToday = dtpDuDate.SelectedDate2;
            sY0To = DateTermOfToday.ToShortDateString();
            DateTermOfToday = dtpDuDate.SelectedDate1;
            DateTermOfToday = DateTermOfToday.AddYears(-1);
            sY1From = DateTermOfToday.Year.ToString() + "-01-01";
            DateTermOfToday = dtpDuDate.SelectedDate1;
            DateTermOfToday = DateTermOfToday.AddYears(-1);
            sY1To = DateTermOfToday.Year.ToString() + "-12-31";
            DateTermOfToday = dtpDuDate.SelectedDate1;
            DateTermOfToday = DateTermOfToday.AddYears(-2);
            sY2From = DateTermOfToday.Year.ToString() + "-01-01";
            DateTermOfToday = dtpDuDate.SelectedDate1;
            DateTermOfToday = DateTermOfToday.AddYears(-2);
            sY2To = DateTermOfToday.Year.ToString() + "-12-31";

            // Base product filter shared by every subquery: stock-managed, code greater than 1,
            // not hidden.
            sWhere = string.Format(" WHERE p.stock_mng_yn = true AND p.code > 1 AND p.hidden = 0");

            if (cmbOffice.SelectedIndex > 0)
            {
                sWhere += " AND m.ocode = " + cmbOffice.SelectedValue?.ToString();
            }
            // Snapshot taken before the customer, maker, product and category filters. The totals
            // query below therefore covers the whole office, and the yearly rate columns are a
            // share of the office total, not of the filtered set.
            ocode_where = sWhere;

            // pb exists only in subqueries that add the product_d and product_buy joins under this
            // same fbCustomersBuy condition. The filter and the joins must keep the same test.
            if (fbCustomersBuy.Code != string.Empty)
            {
                sWhere += " AND pb.ccode = " + fbCustomersBuy.Code;
            }
            // The first two entries of cmbMaker add no maker filter; only index 2 and above do.
            if (cmbMaker.SelectedIndex > 1)
            {
                sWhere += " AND p.maker_code = " + cmbMaker.SelectedValue?.ToString();
            }
            // ResultMutiCode의 경우 where code in(1, 2, 3, 4) 이런 형식으로 만들어지므로
            // null이거나 없을 때 다른 코드 값 들어옴
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                // A non-empty Code must be numeric, because int.Parse throws otherwise.
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    sWhere += " AND p.code = " + fbProduct.Code;
                }
                else
                {
                    if (fbProduct.Text != string.Empty)
                    {
                        // The typed text is used as the whole LIKE pattern, with single quotes
                        // doubled. No wildcards are added, so it matches the exact name unless the
                        // user types % or _.
                        sWhere += string.Format(" AND p.name LIKE '{0}'", fbProduct.Text?.Replace("'", "''"));
                    }
                    if (cmbProductCategory.SelectedIndex > 0)
                    {
                        // Prefix match on the category's code2, so a parent category also selects
                        // its sub-categories.
                        sWhere += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                    }
                }
            }
            else
            {
                sWhere += string.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);
            }

            // The add-on free-text search only applies when a search term is typed and at least
            // one search field is selected in m_FindSetupWindow.
            if (GVar.ConfigDB.AddonAllalor && txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                sWhere = sWhere + " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text) + ")";
            }
            if (cmbProductCategory2.SelectedIndex > 0)
            {
                sWhere += " AND p.prod_cate_code2 = " + cmbProductCategory2.SelectedValue?.ToString();
            }
            if (cmbProductCategory3.SelectedIndex > 0)
            {
                sWhere += " AND p.prod_cate_code3 = " + cmbProductCategory3.SelectedValue?.ToString();
            }

            // Each UNION branch fills one measure and sets the others to 0. The outer SUM grouped
            // by pcode then merges them into one row per product.
            sSQL = "SELECT";
            sSQL += " a.pcode,";
            sSQL += " SUM(a.sum_qty) AS sum_qty,";
            sSQL += " SUM(a.avg_qty) AS avg_qty,";
            sSQL += " SUM(a.buy_qty) AS buy_qty,";
            sSQL += " SUM(a.y0_qty) AS y0_qty,";
            sSQL += " SUM(a.y1_qty) AS y1_qty,";
            sSQL += " SUM(a.y2_qty) AS y2_qty";
            sSQL += " FROM";
            sSQL += " (";
            // Sales are first totalled per month (SUBSTR of dealdate to yyyy-MM), then summed and
            // averaged across months. AVG only counts months with sales: 30 in one month and 10 in
            // another over a three-month range gives avg_qty 20.
            sSQL += " SELECT a.pcode,";
            sSQL += " SUM(a.sum_qty) AS sum_qty,";
            sSQL += " AVG(a.sum_qty) AS avg_qty,";
            sSQL += " 0 AS buy_qty,";
            sSQL += " 0 AS y0_qty,";
            sSQL += " 0 AS y1_qty,";
            sSQL += " 0 AS y2_qty";
            sSQL += " FROM";
            sSQL += " (";
            sSQL += " SELECT";
            sSQL += " SUBSTR(m.dealdate, 1, 7) AS dealmonth, d.pcode, SUM(d.qty) AS sum_qty";
            sSQL += " FROM sale_m AS m";
            sSQL += " INNER JOIN sale_d AS d ON m.midx = d.midx";
            sSQL += " INNER JOIN product_m AS p ON d.pcode = p.code";
            sSQL += " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code";
            // Joins that make the pb alias in sWhere valid when a purchase customer is chosen. The
            // office condition is put into the product_d join itself.
            if (fbCustomersBuy.Code != string.Empty)
            {
                sSQL += " INNER JOIN product_d AS pd ON (p.code = pd.pcode ";
                if (cmbOffice.SelectedIndex > 0)
                {
                    sSQL = sSQL + " AND pd.ocode = " + cmbOffice.SelectedValue?.ToString() + ")";
                }
                else
                {
                    sSQL += ")";
                }

                sSQL += " LEFT JOIN product_buy AS pb ON (pd.pcode = pb.pcode AND pd.ocode = pb.ocode) ";
            }
            sSQL += sWhere;
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                sSQL = sSQL + " AND d.scode = " + cmbStoreHouses.SelectedValue?.ToString();
            }
            // Uses the picker's text values. A string argument ignores the yyyy-MM-dd specifier,
            // so the text is inserted exactly as displayed.
            sSQL += string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDuDate.Text1, dtpDuDate.Text2);
            sSQL += " GROUP BY SUBSTR(m.dealdate, 1, 7), d.pcode) AS a";
            sSQL += " GROUP BY a.pcode";
            sSQL += " UNION all";
            sSQL += " SELECT a.pcode,";
            sSQL += " 0 AS sum_qty,";
            sSQL += " 0 AS avg_qty,";
            sSQL += " a.buy_qty,";
            sSQL += " 0 AS y0_qty,";
            sSQL += " 0 AS y1_qty,";
            sSQL += " 0 AS y2_qty";
            sSQL += " FROM";
            sSQL += " (";
            // Open balance of purchase orders dated before the start of the range, taken as
            // ordered qty minus out_tot_qty.
            sSQL += " SELECT d.pcode, sum(d.qty - d.out_tot_qty) AS buy_qty";
            sSQL += " FROM buy_ord_m AS m";
            sSQL += " INNER JOIN buy_ord_d AS d ON m.midx = d.midx";
            sSQL += " INNER JOIN product_m AS p ON d.pcode = p.code";
            sSQL += " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code";
            if (fbCustomersBuy.Code != string.Empty)
            {
                sSQL += " INNER JOIN product_d AS pd ON (p.code = pd.pcode ";
                if (cmbOffice.SelectedIndex > 0)
                {
                    sSQL = sSQL + " AND pd.ocode = " + cmbOffice.SelectedValue?.ToString() + ")";
                }
                else
                {
                    sSQL += ")";
                }

                sSQL += " LEFT JOIN product_buy AS pb ON (pd.pcode = pb.pcode AND pd.ocode = pb.ocode) ";
            }
            sSQL += sWhere;
            sSQL += string.Format(" AND m.orddate < '{0:yyyy-MM-dd}'", dtpDuDate.Text1);
            sSQL += " GROUP BY d.pcode) AS a";
            // Drops products whose open balance is zero or negative, so they contribute nothing to
            // buy_qty.
            sSQL += " WHERE";
            sSQL += " a.buy_qty > 0";
            sSQL += " UNION ALL";
            // Calendar-year sales for Y0, Y1 and Y2 follow in three branches. They are identical
            // except for the target column and the date bounds.
            sSQL += " SELECT";
            sSQL += " d.pcode,";
            sSQL += " 0 AS sum_qty,";
            sSQL += " 0 AS avg_qty,";
            sSQL += " 0 AS buy_qty,";
            sSQL += " SUM(d.qty) AS y0_qty,";
            sSQL += " 0 AS y1_qty,";
            sSQL += " 0 AS y2_qty";
            sSQL += " FROM sale_m AS m";
            sSQL += " INNER JOIN sale_d AS d ON m.midx = d.midx";
            sSQL += " INNER JOIN product_m AS p ON d.pcode = p.code";
            sSQL += " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code";
            if (fbCustomersBuy.Code != string.Empty)
            {
                sSQL += " INNER JOIN product_d AS pd ON (p.code = pd.pcode ";
                if (cmbOffice.SelectedIndex > 0)
                {
                    sSQL = sSQL + " AND pd.ocode = " + cmbOffice.SelectedValue?.ToString() + ")";
                }
                else
                {
                    sSQL += ")";
                }

                sSQL += " LEFT JOIN product_buy AS pb ON (pd.pcode = pb.pcode AND pd.ocode = pb.ocode) ";
            }
            sSQL += sWhere;
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                sSQL = sSQL + " AND d.scode = " + cmbStoreHouses.SelectedValue?.ToString();
            }
            sSQL += string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sY0From, sY0To);
            sSQL += " GROUP BY d.pcode";
            sSQL += " UNION ALL";
            sSQL += " SELECT";
            sSQL += " d.pcode,";
            sSQL += " 0 AS sum_qty,";
            sSQL += " 0 AS avg_qty,";
            sSQL += " 0 AS buy_qty,";
            sSQL += " 0 AS y0_qty,";
            sSQL += " SUM(d.qty) AS y1_qty,";
            sSQL += " 0 AS y2_qty";
            sSQL += " FROM sale_m AS m";
            sSQL += " INNER JOIN sale_d AS d ON m.midx = d.midx";
            sSQL += " INNER JOIN product_m AS p ON d.pcode = p.code";
            sSQL += " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code";
            if (fbCustomersBuy.Code != string.Empty)
            {
                sSQL += " INNER JOIN product_d AS pd ON (p.code = pd.pcode ";
                if (cmbOffice.SelectedIndex > 0)
                {
                    sSQL = sSQL + " AND pd.ocode = " + cmbOffice.SelectedValue?.ToString() + ")";
                }
                else
                {
                    sSQL += ")";
                }

                sSQL += " LEFT JOIN product_buy AS pb ON (pd.pcode = pb.pcode AND pd.ocode = pb.ocode) ";
            }
            sSQL += sWhere;
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                sSQL = sSQL + " AND d.scode = " + cmbStoreHouses.SelectedValue?.ToString();
            }
            sSQL += string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sY1From, sY1To);
            sSQL += " GROUP BY d.pcode";
            sSQL += " UNION ALL";
            sSQL += " SELECT";
            sSQL += " d.pcode,";
            sSQL += " 0 AS sum_qty,";
            sSQL += " 0 AS avg_qty,";
            sSQL += " 0 AS buy_qty,";
            sSQL += " 0 AS y0_qty,";
            sSQL += " 0 AS y1_qty,";
            sSQL += " SUM(d.qty) AS y2_qty";
            sSQL += " FROM sale_m AS m";
            sSQL += " INNER JOIN sale_d AS d ON m.midx = d.midx";
            sSQL += " INNER JOIN product_m AS p ON d.pcode = p.code";
            sSQL += " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code";
            if (fbCustomersBuy.Code != string.Empty)
            {
                sSQL += " INNER JOIN product_d AS pd ON (p.code = pd.pcode ";
                if (cmbOffice.SelectedIndex > 0)
                {
                    sSQL = sSQL + " AND pd.ocode = " + cmbOffice.SelectedValue?.ToString() + ")";
                }
                else
                {
                    sSQL += ")";
                }

                sSQL += " LEFT JOIN product_buy AS pb ON (pd.pcode = pb.pcode AND pd.ocode = pb.ocode) ";
            }
            sSQL += sWhere;
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                sSQL = sSQL + " AND d.scode = " + cmbStoreHouses.SelectedValue?.ToString();
            }
            sSQL += string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sY2From, sY2To);
            sSQL += " GROUP BY d.pcode";
            sSQL += " ) AS a";
            sSQL += " GROUP BY a.pcode";
            sSQL += " ORDER BY a.pcode";
            // Same GetDataTable call as the other queries in this class.
            dtSale = GVar.Db.GetDataTable(sSQL, true, false);
            if (dtSale == null)
                return;
            if (dtSale.Rows.Count == 0)
            {
                return;
            }
            // Yearly totals use only ocode_where and the storehouse filter. No product_d or
            // product_buy join is needed, since that snapshot never refers to pb.
            sSQL = "SELECT";
            sSQL += " SUM(a.y0_qty_t) AS y0_qty_t, SUM(a.y1_qty_t) AS y1_qty_t, SUM(a.y2_qty_t) AS y2_qty_t";
            sSQL += " FROM(";
            sSQL += " SELECT SUM(d.qty) AS y0_qty_t, 0 AS y1_qty_t, 0 AS y2_qty_t";
            sSQL += " FROM sale_m AS m";
            sSQL += " INNER JOIN sale_d AS d ON m.midx = d.midx";
            sSQL += " INNER JOIN product_m AS p ON d.pcode = p.code";
            sSQL += " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code";
            sSQL += ocode_where;
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                sSQL = sSQL + " AND d.scode = " + cmbStoreHouses.SelectedValue?.ToString();
            }
            sSQL += string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sY0From, sY0To);
            sSQL += " UNION ALL";
            sSQL += " SELECT 0 AS y0_qty_t, SUM(d.qty) AS y1_qty_t, 0 AS y2_qty_t";
            sSQL += " FROM sale_m AS m";
            sSQL += " INNER JOIN sale_d AS d ON m.midx = d.midx";
            sSQL += " INNER JOIN product_m AS p ON d.pcode = p.code";
            sSQL += " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code";
            sSQL += ocode_where;
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                sSQL = sSQL + " AND d.scode = " + cmbStoreHouses.SelectedValue?.ToString();
            }
            sSQL += string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sY1From, sY1To);
            sSQL += " UNION ALL";
            sSQL += " SELECT 0 AS y0_qty_t, 0 AS y1_qty_t, SUM(d.qty) AS y2_qty_t";
            sSQL += " FROM sale_m AS m";
            sSQL += " INNER JOIN sale_d AS d ON m.midx = d.midx";
            sSQL += " INNER JOIN product_m AS p ON d.pcode = p.code";
            sSQL += " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code";
            sSQL += ocode_where;
            if (cmbStoreHouses.SelectedIndex > 0)
            {
                sSQL = sSQL + " AND d.scode = " + cmbStoreHouses.SelectedValue?.ToString();
            }
            sSQL += string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sY2From, sY2To);
            sSQL += " ) AS a";

            dtSum = GVar.Db.GetDataTable(sSQL, true, false);
            // If the totals query does not return exactly one row, the y*_qty values stay 0 and
            // the rate columns below are left unchanged.
            if (dtSum != null && dtSum.Rows.Count == 1)
            {
                y0_qty = GMod.ConvertToDouble(dtSum.Rows[0]["y0_qty_t"].ToString());
                y1_qty = GMod.ConvertToDouble(dtSum.Rows[0]["y1_qty_t"].ToString());
                y2_qty = GMod.ConvertToDouble(dtSum.Rows[0]["y2_qty_t"].ToString());
            }

            // SUM 과 3년간의 자료를 발췌
            double GrowthRate = 0, CurrSum = 0, Period = 1, Appro = 0, Symbol = 0;
            // Walks every loaded row, including rows with no match in dtSale.
            foreach (DataRow dr in m_dtTable.Rows)
            {
                // The rate copy is made for every row, whether or not the product had sales.
                dr["gr_rate_mt"] = dr["growth_rate"];

                // The outer GROUP BY pcode yields at most one row per product. A length of 1 means
                // the product had sales or open orders, and 0 leaves the row's previous values in
                // place.
                DataRow[] fRow = dtSale.Select("pcode = " + dr["pcode"].ToString());
                if (fRow.Length == 1)
                {
                    GrowthRate = GMod.ConvertToDouble(dr["growth_rate"].ToString());
                    dr["sale_qty_mt"] = fRow[0]["sum_qty"];
                    CurrSum = GMod.ConvertToDouble(fRow[0]["sum_qty"].ToString());
                    // A growth rate is a percentage added on top: sum_qty 200 at rate 10 gives 20
                    // extra, so gr_sale_qty_mt is 220. The monthly average below is adjusted the
                    // same way.
                    Symbol = CurrSum * (GrowthRate / 100);
                    CurrSum = CurrSum + Symbol;
                    dr["gr_sale_qty_mt"] = CurrSum;
                    dr["sale_m_qty_mt"] = fRow[0]["avg_qty"];
                    CurrSum = 0;
                    Symbol = 0;
                    CurrSum = GMod.ConvertToDouble(fRow[0]["avg_qty"].ToString());
                    Symbol = CurrSum * (GrowthRate / 100);
                    CurrSum = CurrSum + Symbol;
                    dr["gr_sale_m_qty_mt"] = CurrSum;
                    dr["unstock_order_qty_mt"] = fRow[0]["buy_qty"];
                    Period = (GMod.ConvertToDouble(dr["product_period_mt"].ToString()));

                    // Stock on hand plus open orders, minus growth-adjusted monthly sales over
                    // product_period_mt + 1 months. Example: keepqty 100, open 20, period 2,
                    // monthly 30 gives 120 - 90 = 30.
                    Appro = (GMod.ConvertToDouble(dr["keepqty"].ToString()) + GMod.ConvertToDouble(dr["unstock_order_qty_mt"].ToString())) - ((Period + 1)
                            * GMod.ConvertToDouble(dr["gr_sale_m_qty_mt"].ToString()));
                    dr["appro_jego_mt"] = Appro;

                    // Avoids dividing by zero when there are no adjusted monthly sales. In the
                    // example above, jego_month_mt is 30/30 = 1 and keepqty_month_mt is 100/30,
                    // about 3.33.
                    if (GMod.ConvertToDouble(dr["gr_sale_m_qty_mt"].ToString()) != 0)
                    {
                        dr["jego_month_mt"] = GMod.ConvertToDouble(dr["appro_jego_mt"].ToString()) / GMod.ConvertToDouble(dr["gr_sale_m_qty_mt"].ToString());
                        dr["keepqty_month_mt"] = GMod.ConvertToDouble(dr["keepqty"].ToString()) / GMod.ConvertToDouble(dr["gr_sale_m_qty_mt"].ToString());
                    }
                    else
                    {
                        dr["jego_month_mt"] = 0;
                        dr["keepqty_month_mt"] = 0;
                    }

                    dr["year_qty_mt"] = fRow[0]["y0_qty"];
                    dr["year1_qty_mt"] = fRow[0]["y1_qty"];
                    dr["year2_qty_mt"] = fRow[0]["y2_qty"];

                    // The share is a percentage of the office-wide year total: 50 out of 500 gives
                    // 10.
                    if (y0_qty != 0)
                        dr["year_rate_mt"] = GMod.ConvertToDouble(fRow[0]["y0_qty"].ToString()) / y0_qty * 100;
                    if (y1_qty != 0)
                        dr["year1_rate_mt"] = GMod.ConvertToDouble(fRow[0]["y1_qty"].ToString()) / y1_qty * 100;
                    if (y2_qty != 0)
                        dr["year2_rate_mt"] = GMod.ConvertToDouble(fRow[0]["y2_qty"].ToString()) / y2_qty * 100;
                }

                // Commits the computed values so these display-only updates do not leave the row
                // marked as modified.
                dr.AcceptChanges();
            }
        }
        /// <summary>
        /// Saves the checkbox state and asks the user to close and reopen the screen, since the
        /// setting is not applied to the open screen.
        /// </summary>
        private void chkBetaYn_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkBetaYn", chkBetaYn.IsChecked.ToString());
            MessageBox.Show("해당화면을 종료 후 다시 실행시켜 주십시오.");
        }

        private void btnGrowth_rate_Click(object sender, RoutedEventArgs e)
        {
            int iCount = 0;
            double GrowthRate = 0;
            string sPcode = string.Empty;

            // The new rate is parsed before the table and selection checks below.
            GrowthRate = double.Parse(txtGrowth_rate.Value.ToString());

            if (m_dtTable == null || m_dtTable.Rows.Count <= 0)
            {
                MsgBox.ShowInformation("목표성장율을 변경할 상품이 조회되지 않았습니다.\n자료 조회 후 다시 시도해주십시오.", "확인");
                return;
            }
            if (dataGrid1.SelectedItems.Count == 0)
            {
                MessageBox.Show("목표성장율을 변경할 데이터를 선택하여 주십시오.", Properties.Resources.Str01055);
                return;
            }

            foreach (DataRowView dr in dataGrid1.SelectedItems)
            {
                iCount++;
            }

            if (iCount == 0)
            {
                MsgBox.ShowInformation("목표성장율을 변경할 자료를 선택하여 주십시오.", "");
                return;
            }

            // The confirmation states that the product master data is updated as well, and shows
            // the number of selected rows.
            if (MsgBox.ShowYesNo(string.Format("정말로 목표성장율을 변경 처리하시겠습니까?\n상품의 기본정도 내역도 같이 수정됩니다.\n({0}건 선택됨)", iCount), "목표성장율 변경", false) == MessageBoxResult.No)
                return;

            ProductTable dbProd = new ProductTable(GVar.Db);
            ProgressDialog dlgProcess = new ProgressDialog();
            dlgProcess.Show(this.Owner, "목표성장율 변경중...", iCount);
            foreach (DataRowView dr in dataGrid1.SelectedItems)
            {
                DataRow drTemp = dr.Row;
                // Only products whose stored rate differs are collected into the comma-separated
                // code list for the database update. Every selected row still gets the new rate in
                // the grid.
                if (double.Parse(drTemp["growth_rate"].ToString()) != GrowthRate)
                {
                    if (sPcode == "")
                        sPcode = drTemp["pcode"].ToString();
                    else
                        sPcode = sPcode + "," + drTemp["pcode"].ToString();
                }

                // Both columns are set because RefreshEtcInfo only copies growth_rate into
                // gr_rate_mt for rows it runs over.
                drTemp["growth_rate"] = GrowthRate;
                drTemp["gr_rate_mt"] = GrowthRate;
                drTemp.AcceptChanges();

                if (dlgProcess != null)
                    dlgProcess.Increase();
            }

            // One update call covers every changed product through the comma-separated list. It is
            // skipped when no rate actually changed.
            if (sPcode != "")
            {
                // 업데이트 실행
                dbProd.UpdateRow_GrowthRate(sPcode, GrowthRate);
            }

            // 적정제고량, % 재조회
            RefreshEtcInfo();

            // The progress dialog stays open until RefreshEtcInfo has finished.
            if (dlgProcess != null)
                dlgProcess.Close();
        }

        /// <summary>
        /// The dialog edits m_cfgForm directly. The flags are reread only when it closes with OK.
        /// </summary>
        private void btnOption_Click(object sender, RoutedEventArgs e)
        {
            StockSafeManageOptionWindow dlg = new StockSafeManageOptionWindow(m_cfgForm);
            dlg.Owner = this.Owner;
            bool? dr = dlg.ShowDialog();

            if (dr == true)
                InitFormConfig();
        }

        /// <summary>
        /// bool.Parse needs each stored value to be "True" or "False" (case-insensitive) and
        /// defaults to "False" when the key is absent. m_bPrintExistsOutQty limits printing to rows
        /// with an order quantity.
        /// </summary>
        private void InitFormConfig()
        {
            m_bViewAllStore = bool.Parse(m_cfgForm.GetValue("적정보유량미달_창고별조회", "False"));
            m_bPrintExistsOutQty = bool.Parse(m_cfgForm.GetValue("적정보유량미달_발주량입력내역만인쇄", "False"));
            m_bViewGroupBy = bool.Parse(m_cfgForm.GetValue("적정보유량미달_전체사업장조회시집계조회", "False"));
        }
    }
}
