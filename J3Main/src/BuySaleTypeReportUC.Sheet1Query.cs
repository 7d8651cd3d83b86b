/*
 * Builds the first sheet of a buy/sale report, runs it, and binds the result to dataGrid1 with
 * current-stock figures and subtotal rows. Refresh_Sheet1 works in a fixed order. First it sets
 * which grid columns may appear for the selected summary mode. Then it builds one FROM/JOIN text
 * (sFROM), appends the caller's WHERE text and any extra conditions, and wraps a mode-specific
 * SELECT list, GROUP BY and ORDER BY around it. After the query runs, rows in the product-level
 * modes get a lastQty value read from stock_current, and subtotal rows are inserted unless the
 * user hides them. EscapeSqlText prepares typed text for use inside quoted SQL literals in these
 * queries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Printing;
using MjLib;
using MjWpfForms;

namespace J3Main
{
    public partial class BuySaleTypeReportUC : MdiChildCommon
    {
        /// <summary>
        /// Turns free text into something that can sit between single quotes in a MySQL literal. A
        /// null input gives an empty string. Otherwise every backslash is doubled and every single
        /// quote is doubled. Example: O'Neil\A becomes O''Neil\\A. Neither replacement adds
        /// characters the other one looks for, so each character is escaped exactly once.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            if (value == null)
            {
                // Returning empty instead of null lets every caller concatenate the result
                // straight into a query string without its own null check.
                return string.Empty;
            }
            // By default MySQL treats a backslash inside a string literal as an escape character,
            // so a lone typed backslash would change the next character; doubling it keeps it
            // literal. A doubled quote stays text and does not close the literal.
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Rebuilds m_dtTable and the grid for the current filters and summary mode. sWHERE is
        /// appended verbatim after the joins: once in the main query, and again inside the
        /// SALE-only expiration and LOT subqueries. So it must start the WHERE clause and may use
        /// only aliases those subqueries also join: s, sd, c, p, pd, pc, sh, pmk and pl. The
        /// zero-amount, remark and department conditions added later all begin with AND and depend
        /// on it.
        /// </summary>
        private void Refresh_Sheet1(string sWHERE)
        {
            // sSELECT ends up as the whole statement: the SELECT list, then sFROM (joins, sWHERE
            // and extra conditions), then GROUP BY and ORDER BY.
            string sSELECT = string.Empty;
            // sFROM is built before any SELECT list so that every layout shares the same joins and
            // filters; some joins are added only for the layouts whose SELECT reads their alias.
            string sFROM = string.Empty;

            // The project-wise layout needs the project add-on. Without it a warning is shown and
            // nothing is queried. The return happens before the wait dialog exists, so nothing
            // needs closing.
            if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.PROJECTWISE) &&
                !GVar.ConfigDB.AddonProjectManage)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str05503, "");
                return;
            }

            // With the web-link add-on, the check quantity and check remark columns are offered
            // only in BASIC. Every aggregated layout selects constant 0 placeholders for these two
            // fields, so showing them there would show only zeros.
            if (GVar.ConfigDB.AddonWeblink &&
                GMod.ConvertToInt(cmbSumType1.SelectedValue) == (int)BuySaleTypeSummaryMode.BASIC)
            {
                // In BASIC the columns are made visible, and are also offered in the chooser so
                // the user can hide them again.
                dataGrid1.Columns.GetColumnByFieldName("check_qnt").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("check_qnt").ShowInColumnChooser = true;
                dataGrid1.Columns.GetColumnByFieldName("check_bigo").Visible = true;
                dataGrid1.Columns.GetColumnByFieldName("check_bigo").ShowInColumnChooser = true;
            }
            else
            {
                // Clearing Visible alone would still let the user turn the column back on from the
                // chooser, so ShowInColumnChooser is cleared as well; the same pairing is used for
                // every column hidden below.
                dataGrid1.Columns.GetColumnByFieldName("check_qnt").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("check_qnt").ShowInColumnChooser = false;
                dataGrid1.Columns.GetColumnByFieldName("check_bigo").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("check_bigo").ShowInColumnChooser = false;
            }

            //소비기한관리
            if ((bool)GVar.ConfigDB.AddonExpriation && GMod.ConvertToInt(cmbSumType1.SelectedValue) != (int)BuySaleTypeSummaryMode.BASIC)
            {
                // With the expiration add-on, the three expiration columns carry data only in
                // BASIC. The aggregated layouts select empty-string placeholders, so the columns
                // are hidden and removed from the chooser.
                col_expriation_type.Visible = false;
                col_expriation_type.ShowInColumnChooser = false;
                col_expriation_day.Visible = false;
                col_expriation_day.ShowInColumnChooser = false;
                col_expriation_date.Visible = false;
                col_expriation_date.ShowInColumnChooser = false;
            }
            else if (GVar.ConfigDB.AddonExpriation && GMod.ConvertToInt(cmbSumType1.SelectedValue) == (int)BuySaleTypeSummaryMode.BASIC)
            {
                // In BASIC these columns are only made choosable; their Visible state is left as
                // it was. With the add-on off, neither branch runs and the columns keep their
                // earlier state.
                col_expriation_type.ShowInColumnChooser = true;
                col_expriation_day.ShowInColumnChooser = true;
                col_expriation_date.ShowInColumnChooser = true;
            }

            //LOT관리
            if ((bool)GVar.ConfigDB.AddonLotManage && GMod.ConvertToInt(cmbSumType1.SelectedValue) != (int)BuySaleTypeSummaryMode.BASIC)
            {
                // The LOT column follows the same rule as the expiration columns: lot text is
                // selected only in the BASIC layout.
                col_lot_code.Visible = false;
                col_lot_code.ShowInColumnChooser = false;
            }
            else if ((bool)GVar.ConfigDB.AddonLotManage && GMod.ConvertToInt(cmbSumType1.SelectedValue) == (int)BuySaleTypeSummaryMode.BASIC)
            {
                // Only choosable here; whether it shows is left to the user's own layout.
                col_lot_code.ShowInColumnChooser = true;
            }

            // The base price column is exposed only in BASIC. The other layouts hide it even
            // though some of them do not select pd.baseprice at all.
            if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == (int)BuySaleTypeSummaryMode.BASIC)
            {
                dataGrid1.Columns.GetColumnByFieldName("baseprice").ShowInColumnChooser = true;

                // m_cfgGrid stores saved grid settings as strings, and a missing "baseprice" key
                // defaults to "False". bool.Parse accepts True/False in any letter case and throws
                // on other text. When the saved flag is false, the column is moved back to its
                // saved position and shown.
                if (bool.Parse(m_cfgGrid.GetValue("baseprice", false.ToString())) == false)
                {
                    // The saved index is applied only when the column is already placed
                    // (VisibleIndex 0 or higher). If "baseprice1_idx" was never saved, the current
                    // column count is used; with 80 columns that gives index 80, which puts the
                    // column at the end.
                    if (col_baseprice_1.VisibleIndex >= 0)
                    {
                        col_baseprice_1.VisibleIndex =
                            GMod.ConvertToInt(m_cfgGrid.GetValue("baseprice1_idx", dataGrid1.Columns.Count.ToString()));
                    }
                    col_baseprice_1.Visible = true;
                }
            }
            else
            {
                // Outside BASIC the column is hidden and removed from the chooser, so a saved
                // visible state cannot bring it back in aggregated layouts.
                dataGrid1.Columns.GetColumnByFieldName("baseprice").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("baseprice").ShowInColumnChooser = false;
            }

            if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == (int)BuySaleTypeSummaryMode.BASIC)
            {
                // The input type column is offered only in BASIC. EMPLOYEEWISE also selects
                // sd.input_type, but this branch still hides the column there.
                col_input_type.ShowInColumnChooser = true;
            }
            else
            {
                col_input_type.Visible = false;
                col_input_type.ShowInColumnChooser = false;
            }

            // 마스터 데이터
            MjWpfForms.WaitDialog wait = new MjWpfForms.WaitDialog(Owner, Properties.Resources.Str04546);

            // 기본정보
            sFROM = string.Format(" FROM {0} AS s", m_TableName_M);
            // Detail rows (alias sd) are joined to their master (alias s) on midx. The two table
            // names come from m_TableName_M and m_TableName_D, so one join text serves both buying
            // and selling, and every later part of the query reaches these tables only through s
            // and sd.
            sFROM += string.Format(" INNER JOIN {0} AS sd on (s.midx = sd.midx)", m_TableName_D);
            // Customer, product and storehouse are INNER JOINs, so a detail line whose customer,
            // product or storehouse row is missing never reaches the report.
            sFROM += " INNER JOIN customers AS c on (s.ccode = c.code)";
            sFROM += " INNER JOIN product_m AS p on (sd.pcode = p.code)";
            // product_d holds per-office product data and is matched on the deal's own office,
            // s.ocode. A line whose product has no row for that office is dropped.
            sFROM += " INNER JOIN product_d AS pd on p.code = pd.pcode AND pd.ocode = s.ocode";
            sFROM += " INNER JOIN product_category AS pc on (p.prod_cate_code = pc.code)";
            sFROM += " INNER JOIN storehouses AS sh on (sd.scode = sh.code)";
            // pmk supplies the maker name shown as maker_name. This join is separate from the pm
            // join below, which is added only for the maker filter.
            sFROM += " INNER JOIN product_maker as pmk on (p.maker_code = pmk.code)";
            // Two self-joins on product_category go from the product's category (pc) to its parent
            // (pc_m) and grandparent (pc_l), giving the large, middle and small category names.
            // Because both are INNER JOINs, a product whose category chain has fewer than three
            // levels is left out.
            sFROM += " INNER JOIN product_category AS pc_m ON (pc.parent_code = pc_m.code)";
            sFROM += " INNER JOIN product_category AS pc_l ON (pc_m.parent_code = pc_l.code)";

            // 사무소
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                // With the office-director add-on, deals are limited to offices listed in
                // office_x_office as sub-offices of the logged-in user's office. OfficeCode is
                // formatted straight into the SQL text.
                sFROM += string.Format(" INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = {0})", GVar.LoginUser.OfficeCode);
            }

            // sd.gcode is joined to constrt for the project name. As an INNER JOIN it requires a
            // constrt row for every line. The project layout treats proj.code 0 by falling back to
            // customer contact data.
            sFROM += " INNER JOIN constrt AS proj ON (sd.gcode = proj.code)";
            // For each of these filter combos, index 0 means no filter, so its join is added only
            // when a real entry is selected. The aliases pm, cc1, cc2 and cc3 are not read
            // anywhere in this method's own query text.
            if (cmbProductMaker.SelectedIndex > 0)
            {
                sFROM += " INNER JOIN product_maker AS pm on (p.maker_code = pm.code)";
            }
            if (cmbCustomerCategory.SelectedIndex > 0)
            {
                sFROM += " INNER JOIN customer_category AS cc1 on (c.cust_cate_code = cc1.code)";
            }
            if (cmbCustomerCategory2.SelectedIndex > 0)
            {
                sFROM += " INNER JOIN customer_category2 AS cc2 on (c.cust_cate2_code = cc2.code)";
            }
            if (cmbCustomerCategory3.SelectedIndex > 0)
            {
                sFROM += " INNER JOIN customer_category3 AS cc3 on (c.cust_cate3_code = cc3.code)";
            }

            // Under the accounting license, accounts are joined through the product's buying
            // account code when m_bizMode is BUY, and through its selling account code otherwise.
            // ac.name is then selected as acntname. Without the license the accounts table is
            // never joined, so no SELECT here reads ac.
            if (GVar.License.IsAcntDbLicensed)
            {
                if (m_bizMode == BizMode.BUY)
                    sFROM += " INNER JOIN accounts AS ac on (pd.acnt_code_buy = ac.code)";
                else
                    sFROM += " INNER JOIN accounts AS ac on (pd.acnt_code_sale = ac.code)";
            }
            //적재장소 조건검색
            if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
                sFROM += " LEFT JOIN product_loadplace AS pl ON (pd.pcode = pl.pcode AND pd.ocode = pl.ocode AND pl.scode = " + (cmbStoreHouses.SelectedIndex > 0 ? cmbStoreHouses.SelectedValue.ToString() : "sd.scode") + ")";

            //주요구매처 조회
            if (mIsSearchMainBuyer && (
              GMod.ConvertToInt(cmbSumType1.SelectedValue) == (int)BuySaleTypeSummaryMode.BASIC ||
              GMod.ConvertToInt(cmbSumType1.SelectedValue) == (int)BuySaleTypeSummaryMode.CATEGORYDAYWISE ||
              GMod.ConvertToInt(cmbSumType1.SelectedValue) == (int)BuySaleTypeSummaryMode.CUSTOMERAMOUNT ||
              GMod.ConvertToInt(cmbSumType1.SelectedValue) == (int)BuySaleTypeSummaryMode.DEPARTAMOUNT ||
              GMod.ConvertToInt(cmbSumType1.SelectedValue) == (int)BuySaleTypeSummaryMode.EMPLOYEEWISE
              ))
            {
                // Looks up each product's main buyer (pd.cust_buy_code_d) as a customer. The LEFT
                // JOIN keeps lines that have no main buyer. This list of modes must match the
                // layouts that select buy_name.comp_name; referencing that alias in any other mode
                // would fail.
                sFROM += " LEFT JOIN customers AS buy_name ON (pd.cust_buy_code_d = buy_name.code)";
            }

            if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.CUSTOMERWISE) || GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.CUSTOMERDAYWISE) || GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.UNITY))
            {
                // The customer-wise, customer-day-wise and unity layouts join the line's creator
                // (employee) and that employee's department. dp is read by the department filter
                // and by the optional dPart column.
                sFROM += " INNER JOIN employees AS u2 ON (sd.data_creator = u2.code)";
                sFROM += " INNER JOIN depart AS dp ON (u2.deptcode = dp.code)";
            }

            // offices supplies the company name of the deal's office, selected as oname in the
            // row-level layouts.
            sFROM += " INNER JOIN offices AS o ON (s.ocode = o.code)";

            // 웹링크이면
            if (GVar.ConfigDB.AddonWeblink)
            {
                // With web-link, each detail row is traced back through sale_ord_sd, whose
                // dest_midx and dest_seq point at this detail row, to its order line in
                // sale_ord_d. That order line holds check_qnt and check_bigo. Both are LEFT JOINs,
                // so lines without an order still appear.
                sFROM += " LEFT JOIN sale_ord_sd osd ON osd.dest_midx = sd.midx AND osd.dest_seq = sd.seq";
                sFROM += " LEFT JOIN sale_ord_d od ON od.midx = osd.midx AND od.seq = osd.seq";
            }

            // 소비기한관리
            if ((bool)GVar.ConfigDB.AddonExpriation && GMod.ConvertToInt(cmbSumType1.SelectedValue) == (int)BuySaleTypeSummaryMode.BASIC && m_bizMode == BizMode.SALE)
            {
                // For SALE in BASIC with the expiration add-on, the derived table ex collapses
                // each sale line's expiration records into one text. It repeats the main query's
                // joins so that sWHERE can be spliced in and narrow the subquery to the same lines
                // before grouping.
                sFROM += " LEFT JOIN (";
                // group_concat builds one string per sale line. For example, two records with
                // quantities 5 and 3 become "date1[5], date2[3]". format(e.qty, 0) rounds each
                // quantity to a whole number.
                sFROM += " select e.midx, e.seq, group_concat(e.expriation_date, '[', format(e.qty, 0), ']' separator ', ') AS exp_dt ";
                sFROM += " from sale_m as s";
                sFROM += " inner join sale_d AS sd ON s.midx=sd.midx";
                sFROM += " inner join sale_d_expriation AS e ON sd.midx=e.midx AND sd.seq=e.seq";
                sFROM += " INNER JOIN customers AS c on (s.ccode = c.code)";
                sFROM += " INNER JOIN product_m AS p on (sd.pcode = p.code)";
                sFROM += " INNER JOIN product_d AS pd on p.code = pd.pcode AND pd.ocode = s.ocode";
                sFROM += " INNER JOIN product_category AS pc on (p.prod_cate_code = pc.code)";
                sFROM += " INNER JOIN storehouses AS sh on (sd.scode = sh.code)";
                sFROM += " INNER JOIN product_maker as pmk on (p.maker_code = pmk.code)";

                //적재장소 조건검색
                if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
                    sFROM += " LEFT JOIN product_loadplace AS pl ON (pd.pcode = pl.pcode AND pd.ocode = pl.ocode AND pl.scode = " + (cmbStoreHouses.SelectedIndex > 0 ? cmbStoreHouses.SelectedValue.ToString() : "sd.scode") + ")";

                // The same WHERE text is reused here. This only works because the same aliases
                // were joined just above, including the optional load-place join.
                sFROM += sWHERE;
                // Grouping by midx and seq gives exactly one row per sale line, so the LEFT JOIN
                // back to the main query cannot duplicate detail rows.
                sFROM += "  group by e.midx, e.seq";
                // Joined back on midx and seq. Lines with no expiration records get NULL, which
                // the BASIC SELECT turns into an empty string.
                sFROM += ") AS ex ON(sd.midx = ex.midx AND sd.seq = ex.seq)";
            }

            // LOT관리
            if ((bool)GVar.ConfigDB.AddonLotManage && GMod.ConvertToInt(cmbSumType1.SelectedValue) == (int)BuySaleTypeSummaryMode.BASIC && m_bizMode == BizMode.SALE)
            {
                // The LOT derived table mirrors the expiration one. It reads sale_d_mj_lot and
                // joins each line's lot codes with their quantities, for example "lotA[10],
                // lotB[2]".
                sFROM += " LEFT JOIN (";
                sFROM += " select e.midx, e.seq, group_concat(e.lot_code, '[', format(e.qty, 0), ']' separator ', ') AS lot_code ";
                sFROM += " from sale_m as s";
                sFROM += " inner join sale_d AS sd ON s.midx=sd.midx";
                sFROM += " inner join sale_d_mj_lot AS e ON sd.midx=e.midx AND sd.seq=e.seq";
                sFROM += " INNER JOIN customers AS c on (s.ccode = c.code)";
                sFROM += " INNER JOIN product_m AS p on (sd.pcode = p.code)";
                sFROM += " INNER JOIN product_d AS pd on p.code = pd.pcode AND pd.ocode = s.ocode";
                sFROM += " INNER JOIN product_category AS pc on (p.prod_cate_code = pc.code)";
                sFROM += " INNER JOIN storehouses AS sh on (sd.scode = sh.code)";
                sFROM += " INNER JOIN product_maker as pmk on (p.maker_code = pmk.code)";

                //적재장소 조건검색
                if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
                    sFROM += " LEFT JOIN product_loadplace AS pl ON (pd.pcode = pl.pcode AND pd.ocode = pl.ocode AND pl.scode = " + (cmbStoreHouses.SelectedIndex > 0 ? cmbStoreHouses.SelectedValue.ToString() : "sd.scode") + ")";

                // Same WHERE splice and one-row-per-line grouping as the expiration subquery, for
                // the same reasons.
                sFROM += sWHERE;
                sFROM += "  group by e.midx, e.seq";
                // Joined as alias lot and read only by the BASIC SELECT for SALE, as lot.lot_code.
                sFROM += ") AS lot ON(sd.midx = lot.midx AND sd.seq = lot.seq)";
            }

            // 무토
            if (GVar.ConfigDB.AddonAllalor)
            {
                // With the Allalor add-on, the BASIC and EMPLOYEEWISE layouts join a derived table
                // sd_m of import cost data from buy_ord_sd and buy_ord_d. It is linked to the
                // current detail row through dest_midx and dest_seq. No other layout selects sd_m
                // columns, so it is joined only for these two.
                if ((GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.BASIC) || GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.EMPLOYEEWISE)))
                {
                    sFROM += " LEFT JOIN(SELECT";
                    sFROM += " sd.dest_midx, sd.dest_seq,";
                    sFROM += " d.price AS sd_price, d.tot_amt AS sd_tot_amt, d.etc_price,";
                    sFROM += " d.calc_cost_allalor, d.tariff_f_allalor, d.vat_f_allalor,";
                    sFROM += " d.exchange_f_allalor, d.chrriage_f_allalor, d.commission_f_allalor,";
                    // out_total adds the tariff, VAT, carriage and commission figures. The
                    // exchange figure is selected on its own and is not part of this sum.
                    sFROM += " (d.tariff_f_allalor +d.vat_f_allalor + d.chrriage_f_allalor + d.commission_f_allalor) AS out_total,";
                    // The link row's creation time is exposed as exportdate.
                    sFROM += " sd.data_created AS exportdate";
                    sFROM += " FROM buy_ord_sd AS sd";
                    sFROM += " INNER JOIN buy_ord_d AS d ON sd.midx = d.midx AND sd.seq = d.seq";
                    sFROM += " INNER JOIN product_m AS p ON d.pcode = p.code";
                    sFROM += " WHERE";
                    // Only link rows with nonzero destination values and deal type 0 enter the
                    // subquery.
                    sFROM += " sd.dest_midx <> 0";
                    sFROM += " AND sd.dest_seq <> 0";
                    sFROM += " AND sd.dealtype = 0";//수입
                    // The subquery's date window follows cmbDateType. Index 0 compares dealdate by
                    // calendar day; any other index compares data_created, a timestamp.
                    if (cmbDateType.SelectedIndex == 0)
                    {
                        // Both bounds are written as yyyy-MM-dd, so for a date column the BETWEEN
                        // includes both end days in full.
                        sFROM += string.Format(" AND sd.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                    }
                    else
                    {
                        // Moves the end bound to the last second of the chosen end day: one day is
                        // added and one second removed, so an end date D becomes D 23:59:59. A
                        // bare date would be read as midnight at the start of D and would drop D's
                        // records.
                        sFROM += string.Format(" AND sd.data_created BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd HH:mm:ss}'", dtpDate.Text1, Convert.ToDateTime(dtpDate.Text2).AddDays(1).AddSeconds(-1));
                    }
                    // The product filter from the outer search box is repeated inside the
                    // subquery. When ResultMutiCode holds a multi-selection, it is used instead of
                    // the single code or name.
                    if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                    {
                        // A positive product code filters on the exact pcode; int.Parse throws if
                        // Code holds non-numeric text. Otherwise typed product text is matched
                        // against d.pname with LIKE and no added wildcards, so it matches the
                        // whole name unless the user typed % or _.
                        if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                        {
                            sFROM += " AND d.pcode = " + fbProduct.Code;
                        }
                        else if (fbProduct.Text != string.Empty)
                        {
                            sFROM += " AND d.pname LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
                        }
                    }
                    else
                    {
                        // ResultMutiCode is placed right after d.pcode, so it must already carry
                        // its own operator and value list, such as an IN clause.
                        sFROM += string.Format(" AND d.pcode  {0}", fbProduct.ResultMutiCode);
                    }
                    sFROM += " GROUP BY";
                    sFROM += " sd.dest_midx, sd.dest_seq, ";
                    sFROM += " d.price, d.tot_amt, d.etc_price, d.calc_cost_allalor,";
                    sFROM += " d.tariff_f_allalor,d.vat_f_allalor,";
                    // Grouping on every selected column merges link rows that point at the same
                    // destination line with identical cost data into one. The result is aliased
                    // sd_m and left-joined, so lines without import data keep NULLs.
                    sFROM += " d.exchange_f_allalor, d.chrriage_f_allalor, d.commission_f_allalor, sd.data_created) AS sd_m ON(sd.midx = sd_m.dest_midx AND sd.seq = sd_m.dest_seq)";

                    if (m_bizMode == BizMode.SALE)
                    {
                        // For SALE, the customer's price tier number (c.sale_price_no) is looked
                        // up by name in multi_price_name.
                        sFROM += " LEFT JOIN multi_price_name AS mpn ON(mpn.seq = c.sale_price_no AND mpn.biztype = " + (int)BizMode.SALE + ")";
                        // The tier's price for this product and this deal's office comes from
                        // multi_price. Both joins are LEFT JOINs, so a missing tier falls back to
                        // defaults in the SELECT.
                        sFROM += " LEFT JOIN multi_price AS mp ON (mp.seq = c.sale_price_no AND mp.ocode = s.ocode AND mp.pcode = sd.pcode AND mp.biztype = " + (int)BizMode.SALE + ")";
                    }
                }
            }

            // The caller's WHERE text is appended only after every join is in place. Each
            // condition added after this point starts with AND and depends on it.
            sFROM += sWHERE;

            if (chkShowZero.IsChecked == true)
            {
                // With the zero-amount checkbox ticked, only lines whose total amount is exactly 0
                // are kept.
                sFROM += " AND sd.tot_amt = 0";
            }

            // 비고
            if (txtRemarks.Text != string.Empty)
            {
                // Remark search: combo index 0 searches the detail line's remark, and any other
                // index searches the slip's master remark. The escaped text is wrapped in % on
                // both sides, so it matches anywhere in the remark.
                if (cmbRemarks.SelectedIndex == 0)
                {
                    sFROM += " AND sd.remarks LIKE '%" + EscapeSqlText(txtRemarks.Text) + "%'";
                }
                else
                {
                    sFROM += " AND s.remarks LIKE '%" + EscapeSqlText(txtRemarks.Text) + "%'";
                }
            }

            // 소속구분
            if ((GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.CUSTOMERWISE) || GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.CUSTOMERDAYWISE)))
            {
                if (int.Parse(cmbDname.SelectedValue.ToString()) != -1)
                {
                    // The department filter applies only to the two customer layouts, whose joins
                    // include dp. A selected value of -1 means all departments. int.Parse requires
                    // the selected value to be numeric text.
                    sFROM += string.Format(" AND dp.code = {0}", int.Parse(cmbDname.SelectedValue.ToString()));
                }
            }

            // Select 처리
            switch (GMod.ConvertToInt(cmbSumType1.SelectedValue))
            {
                // Row-level layouts: one result row per detail line and no GROUP BY. EMPLOYEEWISE
                // adds s.dealnum to the columns, to the ORDER BY and to the subtotal grouping.
                case (int)BuySaleTypeSummaryMode.BASIC:// 기본형
                case (int)BuySaleTypeSummaryMode.EMPLOYEEWISE:// 사원별
                    {
                        #region 기본형, 사원별
                        // Dates are formatted as yyyy-mm-dd text, so the grid and the subtotal
                        // grouping compare plain strings.
                        sSELECT = " SELECT DATE_FORMAT(s.dealdate, '%Y-%m-%d') as dealdate, s.ccode, c.comp_sn, c.comp_alias";
                        sSELECT += ", c.comp_name, sd.pname as prod_name, sd.pnorm as norm, s.midx, p.code, p.code1, p.pce_bcode1, p.packqty, sd.price";
                        // Unit shown: for p.code 1 it is the line's own unit_det. Otherwise a line
                        // unit that differs from the master unit is replaced by p.unit, and when
                        // both are non-null and equal the line unit is the same value. So every
                        // other product shows its master unit.
                        sSELECT += ", IF(p.code = 1, sd.unit_det, IF(sd.unit_det <>  p.unit, p.unit, sd.unit_det)) AS unit";
                        sSELECT += ", sd.seq ";
                        sSELECT += ", p.color_code as color , p.color_name ";
                        // Each add-on flag adds its own columns, and the grid fields bound to them
                        // are filled only when that add-on is on.
                        if (GVar.ConfigDB.AddonMarsaYn)
                        {
                            sSELECT += ", s.ocode, c.vattype, sd.tax_type";
                        }

                        if (GVar.ConfigDB.AddonBoxPrice)
                        {
                            sSELECT += ", sd.box_price";
                        }

                        if (GVar.ConfigDB.AddonWeblink)
                        {
                            sSELECT += ", sd.fish_qty";
                        }

                        if (GVar.ConfigDB.AddonAllalor)
                        {
                            sSELECT += ", sd.dc_bigo";
                        }

                        sSELECT += ", p.bowlpackqty";
                        sSELECT += ", p.code2";
                        //발행타입
                        sSELECT +=", sd.slip_type";

                        if (cmbReturn.SelectedIndex == (int)BuyingSalesReportReturnType.Return)
                        {
                            // In the return view every quantity and amount is multiplied by -1, so
                            // the displayed signs are the reverse of the stored values and the
                            // subtotals follow those signs.
                            sSELECT += ", sd.qty * -1 as qty, sd.dc * -1 as dc, sd.vat * -1 as vat, sd.sup_amt * -1 as sup_amt, sd.tot_amt * -1 as tot_amt";

                            // Box and piece columns appear only when box tracking is on. With the
                            // manual checkbox unticked, the stored box_qty and pce_qty are shown;
                            // with it ticked, they are recomputed from qty and the product's pack
                            // sizes.
                            if (GVar.IsBoxUse)
                            {
                                if (chkBoxManualYn.IsChecked == false)
                                {
                                    sSELECT += ", sd.box_qty * -1 AS box_qty, sd.pce_qty * -1 AS pce_qty";
                                }
                                else
                                {
                                    // Recomputed split: boxes are qty DIV packqty, and the
                                    // remainder is split further into bowls and loose pieces when
                                    // bowls are tracked. With qty 27, packqty 10 and bowlpackqty
                                    // 3: 2 boxes, remainder 7, 7 DIV 3 = 2 bowls, and 7 - 2*3 = 1
                                    // piece. Without bowl tracking the pieces are the whole
                                    // remainder, 7.
                                    sSELECT += ", (sd.qty DIV p.packqty) * -1 as box_qty";

                                    if (GVar.IsBowlUse)
                                    {
                                        // The piece expression takes the full bowls out of the
                                        // remainder, so pieces plus bowls times bowlpackqty always
                                        // add back up to the remainder.
                                        sSELECT += ", (MOD(sd.qty,p.packqty) - (MOD(sd.qty,p.packqty) DIV p.bowlpackqty) * p.bowlpackqty) * -1 AS pce_qty";
                                    }
                                    else
                                    {
                                        sSELECT += ", MOD(sd.qty,p.packqty) * -1 as pce_qty";
                                    }
                                }
                            }
                            // Bowl tracking is checked separately from box tracking, so bowl_qty
                            // can be selected even when box columns are not.
                            if (GVar.IsBowlUse)
                            {
                                if (chkBoxManualYn.IsChecked == false)
                                {
                                    sSELECT += ", sd.bowl_qty * -1 AS bowl_qty";
                                }
                                else
                                {
                                    sSELECT += ", (MOD(sd.qty,p.packqty) DIV p.bowlpackqty) * -1 as bowl_qty";
                                }
                            }
                        }
                        else
                        {
                            // The normal view keeps stored signs. The box, piece and bowl logic
                            // below repeats the return branch without the sign change.
                            sSELECT += ", sd.qty, sd.dc, sd.vat, sd.sup_amt, sd.tot_amt";

                            if (GVar.IsBoxUse)
                            {
                                if (chkBoxManualYn.IsChecked == false)
                                {
                                    sSELECT += ", sd.box_qty, sd.pce_qty";
                                }
                                else
                                {
                                    // Same split as in the return branch, on this line's own
                                    // quantity.
                                    sSELECT += ", (sd.qty DIV p.packqty) as box_qty";

                                    if (GVar.IsBowlUse)
                                    {
                                        sSELECT += ", (MOD(sd.qty,p.packqty) - (MOD(sd.qty,p.packqty) DIV p.bowlpackqty) * p.bowlpackqty) AS pce_qty";
                                    }
                                    else
                                    {
                                        sSELECT += ", MOD(sd.qty,p.packqty)  as pce_qty";
                                    }
                                }
                            }
                            if (GVar.IsBowlUse)
                            {
                                if (chkBoxManualYn.IsChecked == false)
                                {
                                    sSELECT += ", sd.bowl_qty";
                                }
                                else
                                {
                                    sSELECT += ", (MOD(sd.qty,p.packqty) DIV p.bowlpackqty) as bowl_qty";
                                }
                            }
                        }

                        // sd.scode is selected so that the stock lookup after the query can match
                        // each row to the stock of its own storehouse and product.
                        sSELECT += ", sd.remarks, sd.scode, sh.name as store_name";
                        // The creation and update stamps are selected for display, and a sort
                        // option below orders by sd.data_created.
                        sSELECT += ", sd.data_created, sd.data_creator, sd.data_updated, sd.data_updater";
                        sSELECT += ", c.hpno, c.telno";

                        // With m_isAddrView set, the address is split into a main part and a
                        // detail part. Otherwise both parts are joined with a space into one addr
                        // column.
                        if (m_isAddrView)
                        {
                            sSELECT += ", c.addr_m AS addr, c.addr_d AS addr2";
                        }
                        else
                        {
                            sSELECT += ", CONCAT(c.addr_m, ' ', c.addr_d) as addr";
                        }
                        sSELECT += ", c.zipcode";
                        sSELECT += ", c.faxno";

                        // With load-place text typed, the storehouse-specific load place from the
                        // pl join is shown. It is matched to the selected storehouse, or to the
                        // line's own storehouse when none is selected. Otherwise the office-level
                        // pd.loadplace is shown. pl exists only in the first case, so this test
                        // must stay identical to the join's.
                        if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
                            sSELECT += ", pl.loadplace";
                        else
                            sSELECT += ", pd.loadplace";

                        sSELECT += ", c.code1 AS ccode1";
                        sSELECT += ", p.remarks AS prod_remarks";
                        sSELECT += ", pmk.name AS maker_name";
                        sSELECT += ", pd.saleprice";
                        sSELECT += ", p.prod_wt";
                        sSELECT += ", proj.const_name";
                        // Customer charge codes are selected under *_name aliases, so the columns
                        // hold codes, not looked-up names.
                        sSELECT += ", c.charge_code as charge_name";
                        sSELECT += ", c.charge_code2 as charge_name2";

                        // The main buyer name exists only where the buy_name join was added.
                        // Otherwise an empty-string column keeps the same column set.
                        if (mIsSearchMainBuyer)
                            sSELECT += ", buy_name.comp_name AS cust_buy_name";
                        else
                            sSELECT += ", '' AS cust_buy_name";

                        // Large, middle and small category names come from the three category
                        // joins.
                        sSELECT += ", pc_l.name AS prod_cate_name_l, pc_m.name AS prod_cate_name_m, pc.name AS prod_cate_name_s";

                        // acntname can be selected only under the same license check that added
                        // the accounts join.
                        if (GVar.License.IsAcntDbLicensed)
                            sSELECT += ", ac.name AS acntname";

                        if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.EMPLOYEEWISE))
                        {
                            sSELECT += ", s.dealnum";
                        }
                        // Customer user-defined fields 1 to 8 are always selected. Fields 9 to 16
                        // and the eight charge codes below need web-link.
                        sSELECT += ", c.user_define1 as userdefine1, c.user_define2 as userdefine2, c.user_define3 as userdefine3";
                        sSELECT += ", c.user_define4 as userdefine4, c.user_define5 as userdefine5, c.user_define6 as userdefine6";
                        sSELECT += ", c.user_define7 as userdefine7, c.user_define8 as userdefine8";

                        //웹링크 사용자 정의
                        if (GVar.ConfigDB.AddonWeblink)
                        {
                            sSELECT += ", c.user_define9 as userdefine9, c.user_define10 as userdefine10, c.user_define11 as userdefine11, c.user_define12 as userdefine12";
                            sSELECT += ", c.user_define13 as userdefine13, c.user_define14 as userdefine14, c.user_define15 as userdefine15, c.user_define16 as userdefine16";
                            sSELECT += ", c.wlcharge_code1 as wlcharge_name1, c.wlcharge_code2 as wlcharge_name2, c.wlcharge_code3 as wlcharge_name3, c.wlcharge_code4 as wlcharge_name4";
                            sSELECT += ", c.wlcharge_code5 as wlcharge_name5, c.wlcharge_code6 as wlcharge_name6, c.wlcharge_code7 as wlcharge_name7, c.wlcharge_code8 as wlcharge_name8";
                        }

                        if (GVar.ConfigDB.AddonLebj6307)
                        {
                            sSELECT += ", c.first_trading_date";
                        }

                        // Customer category codes are selected as raw codes under customercategory
                        // aliases.
                        sSELECT += ", c.cust_cate_code AS customercategory1, c.cust_cate2_code AS customercategory2, c.cust_cate3_code AS customercategory3";
                        sSELECT += ", s.remarks as m_remarks";
                        sSELECT += ", pd.buyprice";

                        // The profit rate formula is chosen by a stored setting with default "0".
                        // Four formulas exist, and any other value adds no profit columns. For a
                        // line price of 120 and a purchase price of 100: mode 0 gives
                        // (120-100)/120*100 = 16.67%, mode 1 gives 20/100*100 = 20%, mode 2 gives
                        // 120/100*100 = 120%, mode 3 gives 100/120*100 = 83.33%. Each mode adds a
                        // formatted text column and a numeric column.
                        switch (GVar.ConfigDB.GetValue("이익률계산방식", "0"))
                        { 
                            case "0":
                                // In mode 0, a line where both the line price and the purchase
                                // price are zero gets -100.
                                sSELECT += ", CONCAT(FORMAT(IF(sd.price = 0 AND pd.buyprice = 0, -100, (sd.price - pd.buyprice) / sd.price * 100), 2), '%') AS profitrate_string";
                                sSELECT += ", IF(sd.price = 0 AND pd.buyprice = 0, -100, (sd.price - pd.buyprice) / sd.price * 100) AS profitrate";
                                break;
                            case "1":
                                // Mode 1 returns 0 when the purchase price is zero.
                                sSELECT += ", CONCAT(FORMAT(IF(pd.buyprice = 0, 0,(sd.price - pd.buyprice) / pd.buyprice * 100), 2), '%') AS profitrate_string";
                                sSELECT += ", IF(pd.buyprice = 0, 0,(sd.price - pd.buyprice) / pd.buyprice * 100) AS profitrate";
                                break;
                            case "2":
                                // Mode 2 likewise returns 0 for a zero purchase price.
                                sSELECT += ", CONCAT(FORMAT(IF(pd.buyprice = 0, 0, sd.price / pd.buyprice * 100), 2), '%') AS profitrate_string";
                                sSELECT += ", IF(pd.buyprice = 0, 0, sd.price / pd.buyprice * 100) AS profitrate";
                                break;
                            case "3":
                                // Mode 3 returns 0 when the line price is zero.
                                sSELECT += ", CONCAT(FORMAT(IF(sd.price = 0, 0, pd.buyprice / sd.price * 100), 2), '%') AS profitrate_string";
                                sSELECT += ", IF(sd.price = 0, 0, pd.buyprice / sd.price * 100) AS profitrate";
                                break;
                            default:
                                break;
                        }

                        //세금계산서 발행여부
                        sSELECT += ", case when sd.taxno IS NULL then '미발행' ELSE '발행' END AS tax_yn_text";

                        //2539
                        sSELECT += ", p.set_yn";

                        //거래명세서 발행여부
                        sSELECT += ", case when s.receipt_yn = 0 then '미발행' ELSE '발행' END AS receipt_yn_text";
                        //고도몰 2491 주문번호
                        if (GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
                        {
                            // Order-number columns are selected only for SALE with the Allalor
                            // add-on. The next one also needs its own add-on flag.
                            sSELECT += ", sd.godo5_orderno_mast";
                        }
                        //카페24 주문번호
                        if (GVar.ConfigDB.AddonCafe24 && GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
                        {
                            sSELECT += ", sd.cafe24_orderno_mast";
                        }

                        // 배송비관리
                        if (GVar.ConfigDB.AddonSaleDelivery && m_bizMode == BizMode.SALE)
                        {
                            // Delivery columns for SALE with the delivery add-on. The consignee's
                            // main and detail address are joined into one text.
                            sSELECT += ", sd.consignee_name";
                            sSELECT += ", sd.consignee_telno, sd.consignee_hpno, sd.consignee_zipcode, sd.transport_msg, sd.tracking_number";
                            sSELECT += ", CONCAT(sd.consignee_addr_m, ' ', sd.consignee_addr_d) AS consignee_addr";

                            // The unqualified orderno column is added only for three specific
                            // database user names.
                            if (GVar.Db.DbUser == "client01" || GVar.Db.DbUser == "client02" || GVar.Db.DbUser == "client03")
                            {
                                sSELECT += ", orderno";
                            }
                        }

                        // 웹링크이면
                        if (GVar.ConfigDB.AddonWeblink)
                        {
                            // With web-link, the check quantity comes from the linked order line
                            // and becomes 0 when no order matches. Without web-link both columns
                            // are constant 0, so the result always holds these fields.
                            sSELECT += ", IFNULL(od.check_qnt, 0) AS check_qnt, od.check_bigo";
                        }
                        else
                        {
                            sSELECT += ", 0 as check_qnt, 0 as check_bigo";
                        }

                        // 소비기한 
                        if ((bool)GVar.ConfigDB.AddonExpriation && GMod.ConvertToInt(cmbSumType1.SelectedValue) == (int)BuySaleTypeSummaryMode.BASIC)
                        {
                            // The expiration type text is one of two literal labels, chosen by
                            // whether p.expriation_type is 0.
                            sSELECT += " , case when p.expriation_type=0 then '소비기한' ELSE '제조일자' END AS expriation_type";
                            sSELECT += " , p.expriation_day";
                            // For SALE the dates come from the ex subquery, which can list several
                            // dates per line. For BUY the line's own expriation_date column is
                            // used. ifnull turns a missing value into an empty string.
                            if (m_bizMode == BizMode.SALE)
                            {
                                sSELECT += " , ifnull(ex.exp_dt, '') AS expriation_date";
                            }
                            else
                            {
                                sSELECT += " , ifnull(sd.expriation_date, '') AS expriation_date";
                            }
                        }

                        // LOT 관리
                        if ((bool)GVar.ConfigDB.AddonLotManage && GMod.ConvertToInt(cmbSumType1.SelectedValue) == (int)BuySaleTypeSummaryMode.BASIC)
                        {
                            // Same SALE/BUY split for LOT codes: the joined lot subquery for SALE,
                            // the line's own lot_code otherwise.
                            if (m_bizMode == BizMode.SALE)
                            {
                                sSELECT += " , ifnull(lot.lot_code, '') AS lot_code";
                            }
                            else
                            {
                                sSELECT += " , ifnull(sd.lot_code, '') AS lot_code";
                            }
                        }

                        // 무토
                        sSELECT += ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";
                        if (GVar.ConfigDB.AddonAllalor)
                        {
                            // c.foreign_allalor decides which of two columns receives the import
                            // total. Flag 1 fills sd_tot_amt and leaves sd_price NULL. Flag 0
                            // fills sd_price and leaves sd_tot_amt NULL. Any other value,
                            // including NULL, fills both. All sd_m columns are NULL when a line
                            // has no linked import row.
                            sSELECT += ", CASE WHEN c.foreign_allalor = 1 THEN NULL ELSE sd_m.sd_tot_amt END AS sd_price";
                            sSELECT += ", CASE WHEN c.foreign_allalor = 0 THEN NULL ELSE sd_m.sd_tot_amt END AS sd_tot_amt";
                            // Per-unit figures are multiplied by this line's quantity. For
                            // example, etc_price 50 with qty 4 gives etc_price_amt 200, and
                            // calc_cost_allalor_qty is built the same way.
                            sSELECT += ", sd_m.etc_price, (sd_m.etc_price * sd.qty) as etc_price_amt";
                            sSELECT += ", sd_m.calc_cost_allalor, sd_m.tariff_f_allalor, sd_m.vat_f_allalor";
                            sSELECT += ", sd_m.exchange_f_allalor, sd_m.chrriage_f_allalor, sd_m.commission_f_allalor";
                            sSELECT += ", sd_m.out_total, sd_m.exportdate, (sd.qty * sd_m.calc_cost_allalor) AS calc_cost_allalor_qty";

                            if (m_bizMode == BizMode.SALE)
                            {
                                // Price tier label: the tier's stored name. When that is missing,
                                // a fixed label is used for tier 0, and for any other tier the
                                // number followed by a suffix.
                                sSELECT += ", IFNULL(mpn.pricename, CASE c.sale_price_no WHEN 0 THEN '기본단가' ELSE CONCAT(CAST(c.sale_price_no AS CHAR), '번 단가') END) AS mootobase_pricename";
                                // mootoprice_type is -1 when no multi_price row matched, and
                                // mootobase_price then falls back to the product's sale price.
                                // SetAllalorSaleMutilPrice is called after the query for these
                                // same layouts.
                                sSELECT += ", IFNULL(mp.price_type, -1) AS mootoprice_type";
                                sSELECT += ", IFNULL(mp.price, pd.saleprice) AS mootobase_price";
                                sSELECT += ", pd.saleprice AS mootobase_saleprice";
                                sSELECT += ", pd.buyprice AS mootobase_buyprice";
                                sSELECT += ", pd.baseprice AS mootobase_baseprice";
                            }

                        }

                        // 상세품목분류
                        if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == (int)BuySaleTypeSummaryMode.BASIC)
                        {
                            // Detailed category codes 2 and 3 are selected only in BASIC, as raw
                            // codes under name aliases.
                            sSELECT += ", p.prod_cate_code2 AS prod_cate_name2, p.prod_cate_code3 AS prod_cate_name3 ";
                        }
                        if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.BASIC) || GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.EMPLOYEEWISE))
                        {
                            // Three charge codes: the line's performer, the line's creator, and
                            // the product's sales charge. All are selected as codes under *_name
                            // aliases.
                            sSELECT += ", sd.charge_code AS perform_charge_name, sd.data_creator AS process_charge_name, pd.sale_charge_code AS product_charge_name";
                        }


                        sSELECT += ", c.code2 AS ccode2 ";
                        // s.acnt_stat is the slip's account stage, as the inline comment states;
                        // it is shown as is.
                        sSELECT += ", s.acnt_stat";     // 전표 계정차수

                        if (GVar.License.RegisterID == "client04" || GVar.License.RegisterID == "client05")
                        {
                            // Only for two specific license registrations: quantity times
                            // p.prod_wt gives one column, and the same product divided by a fixed
                            // 200 gives the other.
                            sSELECT += ", sd.qty * p.prod_wt AS liter, (sd.qty * p.prod_wt) / 200 AS drum";
                        }

                        if (GVar.Db.DbUser.Equals("client07") || GVar.ConfigDB.AddonOneFood || GVar.Db.DbUser.Equals("client08"))
                        {
                            if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == (int)BuySaleTypeSummaryMode.BASIC)
                            {
                                // Tax and price type columns are added for BASIC only, for two
                                // database user names or when AddonOneFood is on.
                                sSELECT += ", sd.tax_type, p.tax_yn, c.vattype, sd.pricetype";
                            }
                        }

                        //2537 최근 구매/판매 단가 조회
                        if (GVar.ConfigDB.AddonWeblink)
                        {
                            // With web-link, price_no holds the customer's buy or sale price tier
                            // number, according to m_bizMode.
                            if (m_bizMode == BizMode.BUY)
                                sSELECT += ", c.buy_price_no AS price_no";
                            else
                                sSELECT += ", c.sale_price_no AS price_no";
                        }

                        sSELECT += ", c.remarks AS comp_remarks, c.memo AS comp_memo";

                        sSELECT += ", o.comp_name as oname";      // 자사명칭 추가

                        sSELECT += ", sd.pricetype";
                        sSELECT += ", sd.input_type";
                        // lastQty starts as a constant 0 so the table has a slot for current
                        // stock, which is filled after the query.
                        sSELECT += ", 0 as lastQty";

                        if (GVar.ConfigDB.AddonWeblink && m_bizMode == BizMode.SALE)
                        {
                            // Inspection columns exist only for SALE with web-link. The subtotal
                            // setup adds inspection_qty to the sums in exactly this case.
                            sSELECT += ", sd.lossrate, sd.inspection_price, sd.inspection_qty";
                        }
                        sSELECT += ", pd.baseprice";

                        // 매출처조회 추가
                        if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == (int)BuySaleTypeSummaryMode.BASIC && m_bizMode == BizMode.SALE)
                        {
                            // Self cost is selected only for SALE in BASIC.
                            sSELECT += ", sd.cost_self";
                        }

                        // 원가 조회(기본형 , 사원별)
                        if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.BASIC)
                            || GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.EMPLOYEEWISE))
                        {
                            // basesale_cost is selected only for SALE when the database user name
                            // contains one of two specific values.
                            if (m_bizMode == BizMode.SALE && (GVar.Db.DbUser.Contains("client09") || GVar.Db.DbUser.Contains("client10")))
                                sSELECT += ", sd.basesale_cost";
                        }

                        if (m_bTalderio815Yn)
                        {
                            // When m_bTalderio815Yn is set, a copy of the joins and conditions is
                            // kept in m_sOrderRequest, taken before the SELECT list and ORDER BY
                            // are attached.
                            m_sOrderRequest = sFROM;
                        }

                        sSELECT += sFROM;
                        // Rows are ordered by deal date first. EMPLOYEEWISE then adds the deal
                        // number, and the user's sort choices follow.
                        sSELECT += " ORDER BY s.dealdate";
                        if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.EMPLOYEEWISE))
                        {
                            sSELECT += ", s.dealnum";
                        }

                        // With the order panel visible, index 0 sorts by customer and index 1 by
                        // creation time. With the panel hidden, or any other index, the customer's
                        // charge code is used.
                        if (OrderByDockPanel.IsVisible && cmbOrderBy1.SelectedIndex == 0)
                        {
                            sSELECT += ", c.comp_alias, c.comp_name, s.ccode";
                        }
                        else if (OrderByDockPanel.IsVisible && cmbOrderBy1.SelectedIndex == 1)
                        {
                            sSELECT += ", sd.data_created";
                        }
                        else
                        {
                            sSELECT += ", c.charge_code";
                        }

                        if (OrderByDockPanel.IsVisible && m_bizMode == BizMode.SALE)
                        {
                            // For SALE with the order panel visible, ticking chkReturn adds slip
                            // type as a further sort key.
                            if (chkReturn.IsChecked == true)
                            {
                                sSELECT += ", sd.slip_type";
                            }
                        }

                        if (OrderBy2DockPanel.IsVisible)
                        {
                            // The second order panel adds product name, creation time, or product
                            // code 1 or 2 for indexes 1 to 4. Index 0 adds nothing.
                            switch (cmbOrderBy1_2.SelectedIndex)
                            {
                                case 1:
                                    sSELECT += " , p.name";
                                    break;
                                case 2:
                                    sSELECT += " , sd.data_created";
                                    break;
                                case 3:
                                    sSELECT += " , p.code1";
                                    break;
                                case 4:
                                    sSELECT += " , p.code2";
                                    break;
                            }
                        }

                        // midx and seq come last, so rows that tie on every earlier key still come
                        // back in a fixed order.
                        sSELECT += ", s.midx, sd.seq";

                        #endregion
                    }
                    break;
                case (int)BuySaleTypeSummaryMode.CUSTOMERWISE:// 거래처별
                case (int)BuySaleTypeSummaryMode.UNITY:// 1000단위
                    #region 거래처별
                    // Customer-wise and unity layouts aggregate the lines per deal date and
                    // customer, plus the deal number for UNITY. loadplace is an empty placeholder
                    // and store_name a fixed label, because one group can span several products
                    // and storehouses.
                    sSELECT = " SELECT DATE_FORMAT(s.dealdate, '%Y-%m-%d') as dealdate, s.ccode, c.comp_sn, c.comp_alias, c.comp_name, '' AS loadplace";
                    // prod_name summarises the group. With one line it is that line's name. With
                    // three lines whose greatest name is X it becomes "X 외 2건": the largest name,
                    // the literal joiner, the count minus one, and the literal suffix.
                    sSELECT += ", '집계' as store_name, CASE COUNT(*) when 1 then MAX(sd.pname) Else CONCAT(MAX(sd.pname), ' 외 ',COUNT(*) - 1,'건') END as prod_name";
                    // MIN(s.midx) gives each aggregated row one representative slip index.
                    sSELECT += ", MIN(s.midx) AS midx";

                    if (cmbReturn.SelectedIndex == (int)BuyingSalesReportReturnType.Return)
                    {
                        // In the return view the summed totals are negated.
                        sSELECT += ", SUM(sd.qty) * -1 AS qty, SUM(sd.dc) * -1 AS dc, SUM(sd.vat) * -1 AS vat, SUM(sd.sup_amt) * -1 AS sup_amt, SUM(sd.tot_amt) * -1 AS tot_amt";
                    }
                    else
                    {
                        sSELECT += ", SUM(sd.qty) AS qty, SUM(sd.dc) AS dc, SUM(sd.vat) AS vat, SUM(sd.sup_amt) AS sup_amt, SUM(sd.tot_amt) AS tot_amt";
                    }

                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        // Fish quantity is summed whenever web-link is on. This sum is not negated
                        // in the return view.
                        sSELECT += ", SUM(sd.fish_qty) AS fish_qty ";
                    }

                    if (GVar.IsBoxUse)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sSELECT += ", SUM(sd.box_qty) AS box_qty, SUM(sd.pce_qty) AS pce_qty";
                        }
                        else
                        {
                            // Here each line is split into boxes and pieces first, and the results
                            // are then summed. The product-level layouts instead split the summed
                            // quantity. With two lines of qty 7 and 8 and packqty 10, this gives 0
                            // boxes and 15 pieces, while splitting the sum gives 1 box and 5
                            // pieces.
                            sSELECT += ", SUM(sd.qty DIV p.packqty) as box_qty";

                            if (GVar.IsBowlUse)
                            {
                                sSELECT += ", SUM(MOD(sd.qty,p.packqty) - (MOD(sd.qty,p.packqty) DIV p.bowlpackqty) * p.bowlpackqty) AS pce_qty";
                            }
                            else
                            {
                                sSELECT += ", SUM(MOD(sd.qty, p.packqty)) AS pce_qty";
                            }
                        }
                    }
                    if (GVar.IsBowlUse)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sSELECT += ", SUM(sd.bowl_qty) AS bowl_qty";
                        }
                        else
                        {
                            sSELECT += ", SUM(MOD(sd.qty,p.packqty) DIV p.bowlpackqty) as bowl_qty";
                        }
                    }
                    // Customer fields are selected bare here. Every one of them is repeated in the
                    // GROUP BY below.
                    sSELECT += ", c.code1 AS ccode1";
                    sSELECT += ", c.user_define1 as userdefine1, c.user_define2 as userdefine2, c.user_define3 as userdefine3";
                    sSELECT += ", c.user_define4 as userdefine4, c.user_define5 as userdefine5, c.user_define6 as userdefine6";
                    sSELECT += ", c.user_define7 as userdefine7, c.user_define8 as userdefine8";


                    //웹링크 사용자 정의
                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        sSELECT += ", c.user_define9 as userdefine9, c.user_define10 as userdefine10, c.user_define11 as userdefine11, c.user_define12 as userdefine12";
                        sSELECT += ", c.user_define13 as userdefine13, c.user_define14 as userdefine14, c.user_define15 as userdefine15, c.user_define16 as userdefine16";
                        sSELECT += ", c.wlcharge_code1 as wlcharge_name1, c.wlcharge_code2 as wlcharge_name2, c.wlcharge_code3 as wlcharge_name3, c.wlcharge_code4 as wlcharge_name4";
                        sSELECT += ", c.wlcharge_code5 as wlcharge_name5, c.wlcharge_code6 as wlcharge_name6, c.wlcharge_code7 as wlcharge_name7, c.wlcharge_code8 as wlcharge_name8";
                    }

                    if (GVar.ConfigDB.AddonLebj6307)
                    {
                        sSELECT += ", c.first_trading_date";
                    }

                    sSELECT += ", c.cust_cate_code AS customercategory1, c.cust_cate2_code AS customercategory2, c.cust_cate3_code AS customercategory3";


                    sSELECT += ", c.hpno, c.telno";
                    if (m_isAddrView)
                    {
                        sSELECT += ", c.addr_m AS addr, c.addr_d AS addr2";
                    }
                    else
                    {
                        sSELECT += ", CONCAT(c.addr_m, ' ', c.addr_d) as addr";
                    }
                    sSELECT += ", c.zipcode";
                    sSELECT += ", c.faxno";
                    sSELECT += ", c.code2 AS ccode2";

                    // 부서구분
                    if (m_cfgForm.GetValue("유형별매출현황_부서구분", false.ToString()) == true.ToString())
                    {
                        // The department name column is added only when the form setting is stored
                        // as "True". The same test guards the matching GROUP BY entry, so the two
                        // must change together.
                        sSELECT += ", dp.name AS dPart";
                    }

                    if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.UNITY))
                    {
                        // UNITY also splits groups by deal number, so each slip becomes its own
                        // row.
                        sSELECT += ", s.dealnum";
                    }

                    // Placeholder columns keep the check and expiration fields present in the
                    // result, although this layout does not compute them.
                    sSELECT += ", 0 as check_qnt, 0 as check_bigo";

                    //소비기한 
                    sSELECT += " , '' as expiration_type, '' as expriation_day, '' as expriation_date ";
                    sSELECT += ", c.charge_code as charge_name";

                    //최근 단가 조회
                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        if (m_bizMode == BizMode.BUY)
                            sSELECT += ", c.buy_price_no AS price_no";
                        else
                            sSELECT += ", c.sale_price_no AS price_no";
                    }

                    sSELECT += ", c.remarks AS comp_remarks, c.memo AS comp_memo";

                    sSELECT += sFROM;
                    // GROUP BY lists every selected column that is not aggregated, with the
                    // address expression written exactly as in the SELECT. A query written this
                    // way still runs when the server requires full grouping. Any column added to
                    // this SELECT list needs a matching entry here.
                    sSELECT += " GROUP BY s.dealdate, c.comp_sn, c.comp_alias, c.comp_name, s.ccode";
                    sSELECT += ", c.code1";
                    sSELECT += ", c.user_define1, c.user_define2, c.user_define3";
                    sSELECT += ", c.user_define4, c.user_define5, c.user_define6, c.user_define7, c.user_define8 ";
                    //웹링크 사용자 정의
                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        sSELECT += ", c.user_define9, c.user_define10, c.user_define11, c.user_define12";
                        sSELECT += ", c.user_define13, c.user_define14, c.user_define15, c.user_define16";
                        sSELECT += ", c.wlcharge_code1, c.wlcharge_code2, c.wlcharge_code3, c.wlcharge_code4";
                        sSELECT += ", c.wlcharge_code5, c.wlcharge_code6, c.wlcharge_code7, c.wlcharge_code8";
                    }
                    sSELECT += ", c.cust_cate_code, c.cust_cate2_code, c.cust_cate3_code";
                    sSELECT += ",c.hpno, c.telno, c.zipcode, c.faxno";
                    if (m_isAddrView)
                    {
                        sSELECT += ", c.addr_m, c.addr_d";
                    }
                    else
                    {
                        sSELECT += ", CONCAT(c.addr_m, ' ', c.addr_d)";
                    }
                    sSELECT += ", c.code2";

                    // 부서구분
                    if (m_cfgForm.GetValue("유형별매출현황_부서구분", false.ToString()) == true.ToString())
                    {
                        sSELECT += ", dp.name";
                    }

                    if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.UNITY))
                    {
                        sSELECT += ", s.dealnum";
                    }

                    sSELECT += ", c.charge_code";
                    sSELECT += ", c.remarks, c.memo";
                    // Aggregated rows sort by date, then customer alias, name and code.
                    sSELECT += " ORDER BY s.dealdate, c.comp_alias, c.comp_name, s.ccode";
                    if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.UNITY))
                    {
                        sSELECT += ", s.dealnum";
                    }

                    //최근 단가 조회
                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        // The price tier column is added to the sort as well.
                        if (m_bizMode == BizMode.BUY)
                            sSELECT += ", c.buy_price_no";
                        else
                            sSELECT += ", c.sale_price_no";
                    }
                    #endregion
                    break;
                // Product-level aggregation per deal date. Lines are grouped by product, name,
                // spec, unit and pack sizes, and quantities and amounts are summed across
                // customers and storehouses. cnt is the number of lines merged into each row.
                case (int)BuySaleTypeSummaryMode.CATEGORYDAYWISE:// 품목분류별
                    #region 품목분류별
                    sSELECT = " SELECT DATE_FORMAT(s.dealdate, '%Y-%m-%d') as dealdate, sd.pname as prod_name";
                    sSELECT += ", sd.pnorm as norm, p.code, p.code1, p.code2, p.pce_bcode1, p.packqty, '집계' as store_name ";
                    sSELECT += ", IF(p.code = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det)) AS unit";
                    sSELECT += ", p.color_code as color , p.color_name, ";
                    // The customer column shows the real name only when a single customer is
                    // chosen by code. With no customer, or a multi-selection, a fixed label stands
                    // for all of them. The GROUP BY below adds c.comp_name under the same test, so
                    // the grouping stays consistent.
                    if (fbCustomers.GetCodeToInt() > 0)
                    {
                        if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
                        {
                            sSELECT += "c.comp_name as comp_name";
                        }
                        else
                        {
                            sSELECT += "'집계' as comp_name";
                        }
                    }
                    else
                    {
                        sSELECT += "'집계' as comp_name";
                    }

                    sSELECT += ", p.bowlpackqty";
                    // count(*) records how many detail lines each aggregated row stands for.
                    sSELECT += ", count(*) AS cnt";
                    sSELECT += ", MIN(s.midx) as midx";

                    if (cmbReturn.SelectedIndex == (int)BuyingSalesReportReturnType.Return)
                    {
                        // price is the quantity-weighted average. Lines (qty 2, price 100) and
                        // (qty 3, price 200) give (200 + 600) / 5 = 160. When the summed quantity
                        // is 0 the quotient is NULL and IFNULL returns 0. box_price is averaged
                        // the same way, weighted by box_qty.
                        sSELECT += ", SUM(sd.qty) * -1 AS qty, SUM(sd.dc) * -1 AS dc, SUM(sd.vat) * -1 AS vat, SUM(sd.sup_amt) * -1 AS sup_amt, SUM(sd.tot_amt) * -1 AS tot_amt, IFNULL(SUM(sd.qty * sd.price) / SUM(sd.qty), 0) * -1 AS price";

                        if (GVar.ConfigDB.AddonBoxPrice)
                        {
                            sSELECT += ", IFNULL(SUM(sd.box_qty * sd.box_price) / SUM(sd.box_qty), 0) * -1 AS box_price";
                        }

                        if (GVar.ConfigDB.AddonWeblink)
                        {
                            sSELECT += ", SUM(sd.fish_qty) * -1 AS fish_qty";
                        }

                        if (GVar.IsBoxUse)
                        {
                            if (chkBoxManualYn.IsChecked == false)
                            {
                                sSELECT += ", SUM(sd.box_qty) * -1 AS box_qty, SUM(sd.pce_qty) * -1 AS pce_qty";
                            }
                            else
                            {
                                // Here the split is done on the summed quantity. A sum of 27 with
                                // packqty 10 and bowlpackqty 3 gives 2 boxes, 2 bowls and 1 piece.
                                // packqty and bowlpackqty are grouping keys, so each group has one
                                // pack size.
                                sSELECT += ", (SUM(sd.qty) DIV p.packqty) * -1 as box_qty";

                                if (GVar.IsBowlUse)
                                {
                                    sSELECT += ", (MOD(SUM(sd.qty),p.packqty) - (MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty) * p.bowlpackqty) * -1 AS pce_qty";
                                }
                                else
                                {
                                    sSELECT += ", (MOD(SUM(sd.qty), p.packqty)) * -1  as pce_qty";
                                }
                            }
                        }
                        if (GVar.IsBowlUse)
                        {
                            if (chkBoxManualYn.IsChecked == false)
                            {
                                sSELECT += ", SUM(sd.bowl_qty) * -1 AS bowl_qty";
                            }
                            else
                            {
                                sSELECT += ", (MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty) * -1 as bowl_qty";
                            }
                        }
                    }
                    else
                    {
                        // The normal view sums without any sign change. price uses the same
                        // weighted average as the return branch.
                        sSELECT += ", SUM(sd.qty) AS qty, SUM(sd.dc) AS dc, SUM(sd.vat) AS vat, SUM(sd.sup_amt) AS sup_amt";
                        sSELECT += ", SUM(sd.tot_amt) AS tot_amt, IFNULL(SUM(sd.qty * sd.price) / SUM(sd.qty), 0) AS price";

                        if (GVar.ConfigDB.AddonBoxPrice)
                        {
                            sSELECT += ", IFNULL(SUM(sd.box_qty * sd.box_price) / SUM(sd.box_qty), 0) AS box_price";
                        }

                        if (GVar.ConfigDB.AddonWeblink)
                        {
                            sSELECT += ", SUM(sd.fish_qty) AS fish_qty";
                        }

                        if (GVar.IsBoxUse)
                        {
                            if (chkBoxManualYn.IsChecked == false)
                            {
                                sSELECT += ", SUM(sd.box_qty) AS box_qty, SUM(sd.pce_qty) AS pce_qty";
                            }
                            else
                            {
                                sSELECT += ", SUM(sd.qty) DIV p.packqty as box_qty";

                                if (GVar.IsBowlUse)
                                {
                                    sSELECT += ", MOD(SUM(sd.qty),p.packqty) - (MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty) * p.bowlpackqty AS pce_qty";
                                }
                                else
                                {
                                    sSELECT += ", MOD(SUM(sd.qty), p.packqty) as pce_qty";
                                }
                            }
                        }
                        if (GVar.IsBowlUse)
                        {
                            if (chkBoxManualYn.IsChecked == false)
                            {
                                sSELECT += ", SUM(sd.bowl_qty) AS bowl_qty";
                            }
                            else
                            {
                                sSELECT += ", MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty as bowl_qty";
                            }
                        }
                    }


                    // The load place again follows the filter text, and the same column is
                    // repeated in the GROUP BY.
                    if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
                        sSELECT += ", pl.loadplace";
                    else
                        sSELECT += ", pd.loadplace";

                    sSELECT += ", pmk.name AS maker_name";
                    sSELECT += ", pd.saleprice";
                    sSELECT += ", p.prod_wt";

                    if (mIsSearchMainBuyer)
                        sSELECT += ", buy_name.comp_name AS cust_buy_name";
                    else
                        sSELECT += ", '' AS cust_buy_name";

                    sSELECT += ", pc_l.name AS prod_cate_name_l, pc_m.name AS prod_cate_name_m, pc.name AS prod_cate_name_s";

                    if (GVar.License.IsAcntDbLicensed)
                        sSELECT += ", ac.name AS acntname";
                    sSELECT += ", p.set_yn";

                    // Constant check, expiration and lastQty placeholders keep the columns the
                    // grid and the stock step expect.
                    sSELECT += ", 0 as check_qnt, 0 as check_bigo";

                    sSELECT += " , '' as expiration_type, '' as expriation_day, '' as expriation_date ";
                    sSELECT += ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";

                    sSELECT += ", 0 as lastQty";

                    //GROUP BY 및 ORDER BY 정보
                    sSELECT += sFROM;
                    // The grouping keys include the unit expression exactly as it was selected.
                    // p.unit is listed too because that expression reads it.
                    sSELECT += " GROUP BY s.dealdate, sd.pname, sd.pnorm, p.code, p.code1, p.code2, p.pce_bcode1, p.unit, p.packqty";
                    sSELECT += ", IF(p.code = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det))";
                    sSELECT += ", p.bowlpackqty";
                    if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
                        sSELECT += ", pl.loadplace";
                    else
                    {
                        sSELECT += ", pd.loadplace";
                        // ac.name is grouped only when the load-place filter is empty, the office
                        // combo is at index 0 and the accounting license is on.
                        if (cmbOffice.SelectedIndex == 0 && GVar.License.IsAcntDbLicensed)
                            sSELECT += ", ac.name";
                    }

                    sSELECT += ", pmk.name";
                    sSELECT += ", pd.saleprice";
                    sSELECT += ", p.prod_wt";

                    if (mIsSearchMainBuyer)
                        sSELECT += ", buy_name.comp_name";

                    sSELECT += ", pc_l.name, pc_m.name, pc.name";
                    if (fbCustomers.GetCodeToInt() > 0)
                    {
                        if (fbCustomers.ResultMutiCode == "" || fbCustomers.ResultMutiCode == null)
                        {
                            sSELECT += ", c.comp_name";
                        }
                    }
                    sSELECT += ", p.set_yn";

                    sSELECT += ", p.color_code , p.color_name ";

                    sSELECT += ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";

                    // Rows sort by date, then product name and spec.
                    sSELECT += " ORDER BY s.dealdate, sd.pname, sd.pnorm";
                    #endregion
                    break;
                // Customer total layout: like the category layout, but also grouped per customer,
                // so each row is one product for one customer on one day.
                case (int)BuySaleTypeSummaryMode.CUSTOMERAMOUNT:// 거래처합계형
                    #region 거래처합계형
                    sSELECT = " SELECT DATE_FORMAT(s.dealdate, '%Y-%m-%d') as dealdate, s.ccode, c.comp_sn, c.comp_alias, c.comp_name";
                    sSELECT += ", sd.pname as prod_name, sd.pnorm as norm, p.code, p.code1, p.code2, p.pce_bcode1";
                    sSELECT += ", IF(p.code = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det)) AS unit";
                    sSELECT += ",p.packqty, '집계' as store_name";
                    sSELECT += ", p.color_code as color , p.color_name ";
                    sSELECT += ", p.bowlpackqty";
                    sSELECT += ", count(*) AS cnt";
                    sSELECT += ", MIN(s.midx) as midx";

                    if (cmbReturn.SelectedIndex == (int)BuyingSalesReportReturnType.Return)
                    {
                        sSELECT += ", SUM(sd.qty) * -1 AS qty, SUM(sd.dc) * -1 AS dc, SUM(sd.vat) * -1 AS vat, SUM(sd.sup_amt) * -1 AS sup_amt";
                        sSELECT += ", SUM(sd.tot_amt) * -1 AS tot_amt, IFNULL(SUM(sd.qty * sd.price) / SUM(sd.qty), 0) * -1 AS price";

                        if (GVar.ConfigDB.AddonBoxPrice)
                        {
                            sSELECT += ", IFNULL(SUM(sd.box_qty * sd.box_price) / SUM(sd.box_qty), 0) * -1 AS box_price";
                        }

                        if (GVar.ConfigDB.AddonWeblink)
                        {
                            sSELECT += ", SUM(sd.fish_qty) * -1 as fish_qty";
                        }

                        if (GVar.IsBoxUse)
                        {
                            if (chkBoxManualYn.IsChecked == false)
                            {
                                sSELECT += ", SUM(sd.box_qty) * -1 as box_qty, SUM(sd.pce_qty) * -1 as pce_qty";
                            }
                            else
                            {
                                sSELECT += ", SUM(sd.qty) DIV p.packqty * -1 as box_qty";

                                if (GVar.IsBowlUse)
                                {
                                    sSELECT += ", (MOD(SUM(sd.qty),p.packqty) - (MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty) * p.bowlpackqty) * -1 AS pce_qty";
                                }
                                else
                                {
                                    sSELECT += ", MOD(SUM(sd.qty), p.packqty) * -1 as pce_qty";
                                }
                            }
                        }
                        if (GVar.IsBowlUse)
                        {
                            if (chkBoxManualYn.IsChecked == false)
                            {
                                sSELECT += ", SUM(sd.bowl_qty) * -1 as bowl_qty";
                            }
                            else
                            {
                                sSELECT += ", MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty * -1 as bowl_qty";
                            }
                        }
                    }
                    else
                    {
                        sSELECT += ", SUM(sd.qty) AS qty, SUM(sd.dc) AS dc, SUM(sd.vat) AS vat, SUM(sd.sup_amt) AS sup_amt";
                        sSELECT += ", SUM(sd.tot_amt) AS tot_amt, IFNULL(SUM(sd.qty * sd.price) / SUM(sd.qty), 0) AS price";

                        if (GVar.ConfigDB.AddonBoxPrice)
                        {
                            sSELECT += ", IFNULL(SUM(sd.box_qty * sd.box_price) / SUM(sd.box_qty), 0) AS box_price";
                        }

                        if (GVar.ConfigDB.AddonWeblink)
                        {
                            sSELECT += ", SUM(sd.fish_qty) AS fish_qty";
                        }

                        if (GVar.IsBoxUse)
                        {
                            if (chkBoxManualYn.IsChecked == false)
                            {
                                sSELECT += ", SUM(sd.box_qty) AS box_qty, SUM(sd.pce_qty) AS pce_qty";
                            }
                            else
                            {
                                sSELECT += ", SUM(sd.qty) DIV p.packqty as box_qty";

                                if (GVar.IsBowlUse)
                                {
                                    sSELECT += ", MOD(SUM(sd.qty),p.packqty) - (MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty) * p.bowlpackqty AS pce_qty";
                                }
                                else
                                {
                                    sSELECT += ", MOD(SUM(sd.qty), p.packqty) as pce_qty";
                                }
                            }
                        }
                        if (GVar.IsBowlUse)
                        {
                            if (chkBoxManualYn.IsChecked == false)
                            {
                                sSELECT += ", SUM(sd.bowl_qty) AS bowl_qty";
                            }
                            else
                            {
                                sSELECT += ", MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty as bowl_qty";
                            }
                        }
                    }

                    // The load place column follows the same filter test as its join.
                    if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
                        sSELECT += ", pl.loadplace";
                    else
                        sSELECT += ", pd.loadplace";
                    sSELECT += ", c.code1 AS ccode1";
                    sSELECT += ", pmk.name AS maker_name";
                    sSELECT += ", pd.saleprice";
                    sSELECT += ", p.prod_wt";

                    if (mIsSearchMainBuyer)
                        sSELECT += ", buy_name.comp_name AS cust_buy_name";
                    else
                        sSELECT += ", '' AS cust_buy_name";

                    sSELECT += ", pc_l.name AS prod_cate_name_l, pc_m.name AS prod_cate_name_m, pc.name AS prod_cate_name_s";

                    if (GVar.License.IsAcntDbLicensed)
                        sSELECT += ", ac.name AS acntname";

                    sSELECT += ", c.user_define1 as userdefine1, c.user_define2 as userdefine2, c.user_define3 as userdefine3";
                    sSELECT += ", c.user_define4 as userdefine4, c.user_define5 as userdefine5, c.user_define6 as userdefine6";
                    sSELECT += ", c.user_define7 as userdefine7, c.user_define8 as userdefine8";

                    //웹링크 사용자 정의
                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        sSELECT += ", c.user_define9 as userdefine9, c.user_define10 as userdefine10, c.user_define11 as userdefine11, c.user_define12 as userdefine12";
                        sSELECT += ", c.user_define13 as userdefine13, c.user_define14 as userdefine14, c.user_define15 as userdefine15, c.user_define16 as userdefine16";
                        sSELECT += ", c.wlcharge_code1 as wlcharge_name1, c.wlcharge_code2 as wlcharge_name2, c.wlcharge_code3 as wlcharge_name3, c.wlcharge_code4 as wlcharge_name4";
                        sSELECT += ", c.wlcharge_code5 as wlcharge_name5, c.wlcharge_code6 as wlcharge_name6, c.wlcharge_code7 as wlcharge_name7, c.wlcharge_code8 as wlcharge_name8";
                    }
                    if (GVar.ConfigDB.AddonLebj6307)
                    {
                        sSELECT += ", c.first_trading_date";
                    }
                    sSELECT += ", c.cust_cate_code AS customercategory1, c.cust_cate2_code AS customercategory2, c.cust_cate3_code AS customercategory3";

                    sSELECT += ",c.hpno, c.telno, c.zipcode, c.faxno";
                    if (m_isAddrView)
                    {
                        sSELECT += ", c.addr_m AS addr, c.addr_d AS addr2";
                    }
                    else
                    {
                        sSELECT += ", CONCAT(c.addr_m, ' ', c.addr_d) as addr";
                    }
                    sSELECT += ", p.set_yn";

                    sSELECT += ", 0 as check_qnt, 0 as check_bigo";

                    sSELECT += " , '' as expiration_type, '' as expriation_day, '' as expriation_date ";
                    sSELECT += ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";

                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        if (m_bizMode == BizMode.BUY)
                            sSELECT += ", c.buy_price_no AS price_no";
                        else
                            sSELECT += ", c.sale_price_no AS price_no";
                    }

                    sSELECT += ", c.remarks AS comp_remarks, c.memo AS comp_memo";
                    // sd.scode is selected and grouped so the stock lookup can match on storehouse
                    // and product, as in BASIC. Lines from different storehouses therefore stay in
                    // separate rows.
                    sSELECT += ", 0 as lastQty, sd.scode";
                    sSELECT += sFROM;
                    // This GROUP BY lists the customer, product, category, contact and
                    // user-defined columns that the SELECT above reads without aggregating them.
                    sSELECT += " GROUP BY s.dealdate, s.ccode, c.comp_sn, c.comp_alias, c.comp_name, sd.pname, sd.pnorm, p.code, p.code1, p.code2, p.pce_bcode1, p.unit, p.packqty";
                    sSELECT += ", IF(p.code = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det))";
                    sSELECT += ", p.bowlpackqty";
                    sSELECT += ", c.code1";
                    sSELECT += ", pmk.name";
                    sSELECT += ", pd.saleprice";

                    if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
                        sSELECT += ", pl.loadplace";
                    else
                    {
                        sSELECT += ", pd.loadplace";
                        if (cmbOffice.SelectedIndex == 0 && GVar.License.IsAcntDbLicensed)
                            sSELECT += ", ac.name";
                    }

                    sSELECT += ", p.prod_wt";

                    if (mIsSearchMainBuyer)
                        sSELECT += ", buy_name.comp_name";

                    sSELECT += ", pc_l.name, pc_m.name, pc.name";
                    sSELECT += ", c.user_define1, c.user_define2, c.user_define3";
                    sSELECT += ", c.user_define4, c.user_define5, c.user_define6, c.user_define7, c.user_define8 ";
                    //웹링크 사용자 정의
                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        sSELECT += ", c.user_define9, c.user_define10, c.user_define11, c.user_define12";
                        sSELECT += ", c.user_define13, c.user_define14, c.user_define15, c.user_define16";
                        sSELECT += ", c.wlcharge_code1, c.wlcharge_code2, c.wlcharge_code3, c.wlcharge_code4";
                        sSELECT += ", c.wlcharge_code5, c.wlcharge_code6, c.wlcharge_code7, c.wlcharge_code8";
                    }
                    sSELECT += ", c.cust_cate_code, c.cust_cate2_code, c.cust_cate3_code";
                    sSELECT += ", c.addr_m, c.addr_d, c.hpno, c.telno, c.zipcode, c.faxno";
                    sSELECT += ", p.set_yn";

                    sSELECT += ", p.color_code, color_name";

                    sSELECT += ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";

                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        if (m_bizMode == BizMode.BUY)
                            sSELECT += ", c.buy_price_no";
                        else
                            sSELECT += ", c.sale_price_no";
                    }

                    sSELECT += ", c.remarks, c.memo";
                    sSELECT += ", sd.scode";
                    // Rows sort by date, customer, then product name and spec.
                    sSELECT += " ORDER BY s.dealdate, c.comp_alias, c.comp_name, s.ccode, sd.pname, sd.pnorm";

                    #endregion
                    break;
                // Department total layout: product-level aggregation per date, also grouped by
                // line price, and by box price or fish quantity when those add-ons are on. Lines
                // of the same product at different prices stay in separate rows.
                case (int)BuySaleTypeSummaryMode.DEPARTAMOUNT:
                    sSELECT = " SELECT DATE_FORMAT(s.dealdate, '%Y-%m-%d') as dealdate ";
                    sSELECT += ", sd.pname as prod_name, sd.pnorm as norm, p.code, p.code1, p.code2, p.pce_bcode1, p.packqty, '집계' as store_name, '집계' as comp_name";
                    sSELECT += ", IF(p.code = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det)) AS unit";
                    sSELECT += ", p.bowlpackqty";
                    sSELECT += ", count(*) AS cnt";
                    sSELECT += ", p.color_code as color , p.color_name ";
                    // Customer and storehouse are fixed labels because each group spans all of
                    // them.
                    sSELECT += ", MIN(s.midx) as midx";

                    if (cmbReturn.SelectedIndex == (int)BuyingSalesReportReturnType.Return)
                    {
                        sSELECT += ", SUM(sd.qty) * -1 AS qty, SUM(sd.dc) * -1 AS dc, SUM(sd.vat) * -1 AS vat, SUM(sd.sup_amt) * -1 AS sup_amt";
                        sSELECT += ", SUM(sd.tot_amt) * -1 AS tot_amt, IFNULL(SUM(sd.qty * sd.price) / SUM(sd.qty), 0) * -1 AS price";

                        if (GVar.ConfigDB.AddonBoxPrice)
                        {
                            sSELECT += ", IFNULL(SUM(sd.box_qty * sd.box_price) / SUM(sd.box_qty), 0) * -1 AS box_price";
                        }

                        if (GVar.ConfigDB.AddonWeblink)
                        {
                            sSELECT += ", SUM(sd.fish_qty) * -1 AS fish_qty";
                        }

                        if (GVar.IsBoxUse)
                        {
                            if (chkBoxManualYn.IsChecked == false)
                            {
                                sSELECT += ", SUM(sd.box_qty) * -1 AS box_qty, SUM(sd.pce_qty) * -1 as pce_qty";
                            }
                            else
                            {
                                sSELECT += ", SUM(sd.qty) DIV p.packqty * -1 as box_qty";

                                if (GVar.IsBowlUse)
                                {
                                    sSELECT += ", (MOD(SUM(sd.qty),p.packqty) - (MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty) * p.bowlpackqty) * -1 AS pce_qty";
                                }
                                else
                                {
                                    sSELECT += ", MOD(SUM(sd.qty), p.packqty) * -1  as pce_qty";
                                }
                            }
                        }
                        if (GVar.IsBowlUse)
                        {
                            if (chkBoxManualYn.IsChecked == false)
                            {
                                sSELECT += ", SUM(sd.bowl_qty) * -1 AS bowl_qty";
                            }
                            else
                            {
                                sSELECT += ", MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty * -1 as bowl_qty";
                            }
                        }
                    }
                    else
                    {
                        sSELECT += ", SUM(sd.qty) AS qty, SUM(sd.dc) AS dc, SUM(sd.vat) AS vat, SUM(sd.sup_amt) AS sup_amt";
                        sSELECT += ", SUM(sd.tot_amt) AS tot_amt, IFNULL(SUM(sd.qty * sd.price) / SUM(sd.qty), 0) AS price";

                        if (GVar.ConfigDB.AddonBoxPrice)
                        {
                            sSELECT += ", IFNULL(SUM(sd.box_qty * sd.box_price) / SUM(sd.box_qty), 0) AS box_price";
                        }

                        if (GVar.ConfigDB.AddonWeblink)
                        {
                            sSELECT += ", SUM(sd.fish_qty) AS fish_qty";
                        }

                        if (GVar.IsBoxUse)
                        {
                            if (chkBoxManualYn.IsChecked == false)
                            {
                                sSELECT += ", SUM(sd.box_qty) AS box_qty, SUM(sd.pce_qty) AS pce_qty";
                            }
                            else
                            {
                                sSELECT += ", SUM(sd.qty) DIV p.packqty as box_qty";

                                if (GVar.IsBowlUse)
                                {
                                    sSELECT += ", MOD(SUM(sd.qty),p.packqty) - (MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty) * p.bowlpackqty AS pce_qty";
                                }
                                else
                                {
                                    sSELECT += ", MOD(SUM(sd.qty), p.packqty) AS pce_qty";
                                }
                            }
                        }
                        if (GVar.IsBowlUse)
                        {
                            if (chkBoxManualYn.IsChecked == false)
                            {
                                sSELECT += ", SUM(sd.bowl_qty) AS bowl_qty";
                            }
                            else
                            {
                                sSELECT += ", MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty as bowl_qty";
                            }
                        }
                    }

                    if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
                        sSELECT += ", pl.loadplace";
                    else
                        sSELECT += ", pd.loadplace";

                    sSELECT += ", pmk.name AS maker_name";
                    sSELECT += ", pd.saleprice";
                    sSELECT += ", p.prod_wt";

                    if (mIsSearchMainBuyer)
                        sSELECT += ", buy_name.comp_name AS cust_buy_name";
                    else
                        sSELECT += ", '' AS cust_buy_name";

                    sSELECT += ", pc_l.name AS prod_cate_name_l, pc_m.name AS prod_cate_name_m, pc.name AS prod_cate_name_s";

                    if (GVar.License.IsAcntDbLicensed)
                        sSELECT += ", ac.name AS acntname";
                    sSELECT += ", p.set_yn";

                    sSELECT += ", 0 as check_qnt, 0 as check_bigo";

                    sSELECT += " , '' as expiration_type, '' as expriation_day, '' as expriation_date ";
                    sSELECT += ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";

                    sSELECT += ", 0 as lastQty";

                    sSELECT += sFROM;
                    // sd.price is a grouping key here, unlike in the category layout, which is
                    // what keeps differently priced lines apart.
                    sSELECT += " GROUP BY s.dealdate, sd.pname, sd.pnorm, p.code, p.code1, p.code2, p.pce_bcode1, p.unit, p.packqty, sd.price";
                    sSELECT += ", IF(p.code = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det))";

                    if (GVar.ConfigDB.AddonBoxPrice)
                    {
                        sSELECT += ", sd.box_price";
                    }

                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        sSELECT += ", sd.fish_qty";
                    }

                    sSELECT += ", p.bowlpackqty";
                    if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
                        sSELECT += ", pl.loadplace";
                    else
                    {
                        sSELECT += ", pd.loadplace";
                        if (cmbOffice.SelectedIndex == 0 && GVar.License.IsAcntDbLicensed)
                            sSELECT += ", ac.name";
                    }

                    sSELECT += ", pmk.name";
                    sSELECT += ", pd.saleprice";
                    sSELECT += ", p.prod_wt";

                    if (mIsSearchMainBuyer)
                        sSELECT += ", buy_name.comp_name";

                    sSELECT += ", pc_l.name, pc_m.name, pc.name";
                    sSELECT += ", p.set_yn";

                    sSELECT += ", p.color_code, color_name ";

                    sSELECT += ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";

                    // Sorting ends with the maker name.
                    sSELECT += " ORDER BY s.dealdate, sd.pname, sd.pnorm";
                    sSELECT += ", pmk.name";
                    break;
                case (int)BuySaleTypeSummaryMode.PROJECTWISE:// 현장별
                    #region 현장별
                    // Project-wise layout: one row per date, customer and project. The product
                    // name is summarised as in the customer layout.
                    sSELECT = " SELECT DATE_FORMAT(s.dealdate, '%Y-%m-%d') as dealdate, s.ccode, c.comp_sn";
                    sSELECT += ", c.comp_alias, c.comp_name, proj.const_name";
                    sSELECT += ", '집계' as store_name, CASE count(*) when 1 then MAX(sd.pname) Else concat(MAX(sd.pname), ' 외 ',count(*) - 1,'건') END as prod_name";
                    sSELECT += ", MIN(s.midx) as midx, count(*) AS cnt";

                    if (cmbReturn.SelectedIndex == (int)BuyingSalesReportReturnType.Return)
                    {
                        sSELECT += ", SUM(sd.qty) * -1 AS qty, SUM(sd.dc) * -1 AS dc, SUM(sd.vat) * -1 AS vat";
                        sSELECT += ", SUM(sd.sup_amt) * -1 AS sup_amt, SUM(sd.tot_amt) * -1 AS tot_amt";
                    }
                    else
                    {
                        sSELECT += ", SUM(sd.qty) AS qty, SUM(sd.dc) AS dc, SUM(sd.vat) AS vat, SUM(sd.sup_amt) AS sup_amt";
                        // A constant 0 price is selected only in the non-return branch. The return
                        // branch selects no price column.
                        sSELECT += " , SUM(sd.tot_amt) AS tot_amt, 0 as price";
                    }

                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        // Fish quantity is negated only in the return view.
                        sSELECT += cmbReturn.SelectedIndex == (int)BuyingSalesReportReturnType.Return ? ", SUM(sd.fish_qty) * -1 AS fish_qty" : ", SUM(sd.fish_qty) AS fish_qty";
                    }

                    if (GVar.IsBoxUse)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sSELECT += ", SUM(sd.box_qty) AS box_qty, SUM(sd.pce_qty) AS pce_qty";
                        }
                        else
                        {
                            // As in the customer layout, each line is split into boxes and pieces
                            // before summing.
                            sSELECT += ", SUM(sd.qty DIV p.packqty) as box_qty";

                            if (GVar.IsBowlUse)
                            {
                                sSELECT += ", SUM(MOD(sd.qty,p.packqty) - (MOD(sd.qty,p.packqty) DIV p.bowlpackqty) * p.bowlpackqty) AS pce_qty";
                            }
                            else
                            {
                                sSELECT += ", SUM(MOD(sd.qty, p.packqty)) AS pce_qty";
                            }
                        }
                    }
                    if (GVar.IsBowlUse)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sSELECT += ", SUM(sd.bowl_qty) AS bowl_qty";
                        }
                        else
                        {
                            sSELECT += ", SUM(MOD(sd.qty,p.packqty) DIV p.bowlpackqty) as bowl_qty";
                        }
                    }

                    if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
                        sSELECT += ", pl.loadplace";
                    else
                        sSELECT += ", pd.loadplace";

                    sSELECT += ", c.code1 AS ccode1";
                    sSELECT += ", c.user_define1 as userdefine1, c.user_define2 as userdefine2, c.user_define3 as userdefine3";
                    sSELECT += ", c.user_define4 as userdefine4, c.user_define5 as userdefine5, c.user_define6 as userdefine6";
                    sSELECT += ", c.user_define7 as userdefine7, c.user_define8 as userdefine8";

                    //웹링크 사용자 정의
                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        sSELECT += ", c.user_define9 as userdefine9, c.user_define10 as userdefine10, c.user_define11 as userdefine11, c.user_define12 as userdefine12";
                        sSELECT += ", c.user_define13 as userdefine13, c.user_define14 as userdefine14, c.user_define15 as userdefine15, c.user_define16 as userdefine16";
                        sSELECT += ", c.wlcharge_code1 as wlcharge_name1, c.wlcharge_code2 as wlcharge_name2, c.wlcharge_code3 as wlcharge_name3, c.wlcharge_code4 as wlcharge_name4";
                        sSELECT += ", c.wlcharge_code5 as wlcharge_name5, c.wlcharge_code6 as wlcharge_name6, c.wlcharge_code7 as wlcharge_name7, c.wlcharge_code8 as wlcharge_name8";
                    }

                    if (GVar.ConfigDB.AddonLebj6307)
                    {
                        sSELECT += ", c.first_trading_date";
                    }

                    sSELECT += ", c.cust_cate_code AS customercategory1, c.cust_cate2_code AS customercategory2, c.cust_cate3_code AS customercategory3";
                    sSELECT += ", p.set_yn";

                    sSELECT += ", 0 as check_qnt, 0 as check_bigo";

                    sSELECT += " , '' as expiration_type, '' as expriation_day, '' as expriation_date ";

                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        if (m_bizMode == BizMode.BUY)
                            sSELECT += ", c.buy_price_no AS price_no";
                        else
                            sSELECT += ", c.sale_price_no AS price_no";
                    }

                    if (chkShowProjectInfo1.IsChecked == true)
                    {
                        // With the project-info checkbox ticked, contact fields come from the
                        // project record. When proj.code is 0 the customer's fields are used
                        // instead. The telno column takes the project's hpno column in the project
                        // case.
                        sSELECT += ", IF(proj.code = 0, c.zipcode, proj.zipcode) AS zipcode";
                        if (m_isAddrView)
                        {
                            sSELECT += ", IF(proj.code = 0, c.addr_m, proj.addr_m) AS addr";
                            sSELECT += ", IF(proj.code = 0, c.addr_d, proj.addr_d) AS addr2";
                        }
                        else
                        {
                            sSELECT += ", IF(proj.code = 0, CONCAT(c.addr_m, ' ', c.addr_d),CONCAT(proj.addr_m, ' ', proj.addr_d)) as addr";
                        }
                        sSELECT += ", IF(proj.code = 0, c.telno, proj.hpno) AS telno";
                        sSELECT += ", IF(proj.code = 0, c.faxno, proj.faxno) AS faxno";
                    }
                    sSELECT += ", c.remarks AS comp_remarks, c.memo AS comp_memo";
                    sSELECT += sFROM;
                    // Grouping by proj.code as well as its name keeps two projects with the same
                    // name apart. When project info is shown, the IF expressions are repeated in
                    // the GROUP BY.
                    sSELECT += " GROUP BY s.dealdate, s.ccode, c.comp_sn, c.comp_alias, c.comp_name, proj.code, proj.const_name";
                    if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
                        sSELECT += ", pl.loadplace";
                    else
                        sSELECT += ", pd.loadplace";
                    sSELECT += ", c.code1";
                    sSELECT += ", c.user_define1, c.user_define2, c.user_define3";
                    sSELECT += ", c.user_define4, c.user_define5, c.user_define6, c.user_define7, c.user_define8 ";
                    //웹링크 사용자 정의
                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        sSELECT += ", c.user_define9, c.user_define10, c.user_define11, c.user_define12";
                        sSELECT += ", c.user_define13, c.user_define14, c.user_define15, c.user_define16";
                        sSELECT += ", c.wlcharge_code1, c.wlcharge_code2, c.wlcharge_code3, c.wlcharge_code4";
                        sSELECT += ", c.wlcharge_code5, c.wlcharge_code6, c.wlcharge_code7, c.wlcharge_code8";
                    }
                    sSELECT += ", c.cust_cate_code, c.cust_cate2_code, c.cust_cate3_code";

                    sSELECT += ", p.set_yn";

                    sSELECT += ", p.color_code, color_name ";
                    sSELECT += ", c.remarks, c.memo";
                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        if (m_bizMode == BizMode.BUY)
                            sSELECT += ", c.buy_price_no";
                        else
                            sSELECT += ", c.sale_price_no";
                    }
                    if (chkShowProjectInfo1.IsChecked == true)
                    {
                        sSELECT += ", IF(proj.code = 0, c.zipcode, proj.zipcode)";
                        if (m_isAddrView)
                        {
                            sSELECT += ", IF(proj.code = 0, c.addr_m, proj.addr_m)";
                            sSELECT += ", IF(proj.code = 0, c.addr_d, proj.addr_d)";
                        }
                        else
                        {
                            sSELECT += ", IF(proj.code = 0, CONCAT(c.addr_m, ' ', c.addr_d),CONCAT(proj.addr_m, ' ', proj.addr_d))";
                        }
                        sSELECT += ", IF(proj.code = 0, c.telno, proj.hpno)";
                        sSELECT += ", IF(proj.code = 0, c.faxno, proj.faxno)";
                    }
                    // Rows sort by date, customer, then project code.
                    sSELECT += " ORDER BY s.dealdate, c.comp_alias, c.comp_name, s.ccode, proj.code";
                    #endregion
                    break;
                // Customer-day layout: all lines of one day collapse into a single row of totals.
                // No customer or product columns are selected.
                case (int)BuySaleTypeSummaryMode.CUSTOMERDAYWISE:// 거래처일별
                    #region 거래처일별
                    sSELECT = " SELECT DATE_FORMAT(s.dealdate, '%Y-%m-%d') as dealdate";
                    sSELECT += ", count(*) AS cnt";

                    if (cmbReturn.SelectedIndex == (int)BuyingSalesReportReturnType.Return)
                    {
                        sSELECT += ", SUM(sd.qty) * -1 AS qty, SUM(sd.dc) * -1 AS dc, SUM(sd.vat) * -1 AS vat, SUM(sd.sup_amt) * -1 AS sup_amt";
                        sSELECT += ", SUM(sd.tot_amt) * -1 AS tot_amt, IFNULL(SUM(sd.qty * sd.price) / SUM(sd.qty), 0) * -1 AS price";

                        if (GVar.ConfigDB.AddonBoxPrice)
                        {
                            sSELECT += ", IFNULL(SUM(sd.box_qty * sd.box_price) / SUM(sd.box_qty), 0) * -1 AS box_price";
                        }

                        if (GVar.ConfigDB.AddonWeblink)
                        {
                            sSELECT += ", SUM(sd.fish_qty) * -1 as fish_qty";
                        }

                        if (GVar.IsBoxUse)
                        {
                            if (chkBoxManualYn.IsChecked == false)
                            {
                                sSELECT += ", SUM(sd.box_qty) * -1 as box_qty, SUM(sd.pce_qty) * -1 as pce_qty";
                            }
                            else
                            {
                                sSELECT += ", SUM(sd.qty DIV p.packqty) * -1 as box_qty";

                                if (GVar.IsBowlUse)
                                {
                                    sSELECT += ", SUM(MOD(sd.qty,p.packqty) - (MOD(sd.qty,p.packqty) DIV p.bowlpackqty) * p.bowlpackqty) * -1 AS pce_qty";
                                }
                                else
                                {
                                    sSELECT += ", SUM(MOD(sd.qty, p.packqty)) * -1 as pce_qty";
                                }
                            }
                        }
                        if (GVar.IsBowlUse)
                        {
                            if (chkBoxManualYn.IsChecked == false)
                            {
                                sSELECT += ", SUM(sd.bowl_qty) * -1 as bowl_qty";
                            }
                            else
                            {
                                sSELECT += ", SUM(MOD(sd.qty,p.packqty) DIV p.bowlpackqty) * -1 as bowl_qty";
                            }
                        }
                    }
                    else
                    {
                        sSELECT += ", SUM(sd.qty) AS qty, SUM(sd.dc) AS dc, SUM(sd.vat) AS vat, SUM(sd.sup_amt) AS sup_amt";
                        sSELECT += ", SUM(sd.tot_amt) AS tot_amt, IFNULL(SUM(sd.qty * sd.price) / SUM(sd.qty), 0) AS price";

                        if (GVar.ConfigDB.AddonBoxPrice)
                        {
                            sSELECT += ", IFNULL(SUM(sd.box_qty * sd.box_price) / SUM(sd.box_qty), 0) AS box_price";
                        }

                        if (GVar.ConfigDB.AddonWeblink)
                        {
                            sSELECT += ", SUM(sd.fish_qty) AS fish_qty";
                        }

                        if (GVar.IsBoxUse)
                        {
                            if (chkBoxManualYn.IsChecked == false)
                            {
                                sSELECT += ", SUM(sd.box_qty) AS box_qty, SUM(sd.pce_qty) AS pce_qty";
                            }
                            else
                            {
                                sSELECT += ", SUM(sd.qty DIV p.packqty) as box_qty";

                                if (GVar.IsBowlUse)
                                {
                                    sSELECT += ", SUM(MOD(sd.qty,p.packqty) - (MOD(sd.qty,p.packqty) DIV p.bowlpackqty) * p.bowlpackqty) AS pce_qty";
                                }
                                else
                                {
                                    sSELECT += ", SUM(MOD(sd.qty, p.packqty)) AS pce_qty";
                                }
                            }
                        }
                        if (GVar.IsBowlUse)
                        {
                            if (chkBoxManualYn.IsChecked == false)
                            {
                                sSELECT += ", SUM(sd.bowl_qty) AS bowl_qty";
                            }
                            else
                            {
                                sSELECT += ", SUM(MOD(sd.qty,p.packqty) DIV p.bowlpackqty) as bowl_qty";
                            }
                        }
                    }

                    sSELECT += ", 0 as check_qnt, 0 as check_bigo";

                    sSELECT += " , '' as expiration_type, '' as expriation_day, '' as expriation_date ";

                    sSELECT += sFROM;
                    // Grouped and sorted by deal date only.
                    sSELECT += " GROUP BY s.dealdate";
                    sSELECT += " ORDER BY s.dealdate";
                    #endregion
                    break;
            }

            try
            {
                // Runs the assembled statement and replaces m_dtTable only on success.
                m_dtTable = GVar.Db.GetDataTable(sSELECT, true, false);
            }
            catch (Exception ex)
            {
                // On failure, the wait dialog is closed, the exception goes to
                // GMod.ExceptionCommon, and the refresh stops. The grid keeps its previous data
                // source.
                wait.Close();
                GMod.ExceptionCommon(ex, true);
                return;
            }
            // An empty result closes the wait dialog and shows a short message. Processing
            // continues, so the grid is still bound to the empty table, and the stock and subtotal
            // steps find no rows to work on.
            if (m_dtTable.Rows.Count == 0)
            {
                wait.Close();
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);
            }

            if (cmbSumType1.SelectedIndex == ((int)BuySaleTypeSummaryMode.BASIC))
            {
                // oname is offered in the chooser when the selected combo index equals BASIC's
                // value, and is hidden otherwise.
                dataGrid1.Columns["oname"].ShowInColumnChooser = true;
            }
            else
            {
                dataGrid1.Columns["oname"].Visible = false;
                dataGrid1.Columns["oname"].ShowInColumnChooser = false;
            }

            if (GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
            {
                if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == (int)BuySaleTypeSummaryMode.BASIC
                    || GMod.ConvertToInt(cmbSumType1.SelectedValue) == (int)BuySaleTypeSummaryMode.EMPLOYEEWISE)
                {
                    // For SALE with Allalor in the two row-level layouts, SetAllalorSaleMutilPrice
                    // processes the fetched table further. It runs before the stock lookup and
                    // before the grid is bound.
                    SetAllalorSaleMutilPrice();
                }
            }

            // These five layouts select p.code and a lastQty placeholder, so they are the ones
            // that get current stock from stock_current.
            if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.BASIC)
                || GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.CATEGORYDAYWISE)
                || GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.CUSTOMERAMOUNT)
                || GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.DEPARTAMOUNT)
                || GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.EMPLOYEEWISE))
            {
                // Distinct, non-null product codes form the IN list. For example, codes 12, 12 and
                // 40 give "12,40".
                List<string> codeList = m_dtTable.AsEnumerable()
                .Where(row => row["code"] != DBNull.Value)
                .Select(row => row["code"].ToString())
                .Distinct()
                .ToList();
                // With no codes the stock query is skipped and lastQty stays 0.
                if (codeList.Count > 0)
                {
                    string query = "";
                    if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.BASIC)
                        || GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.CUSTOMERAMOUNT)
                        || GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.EMPLOYEEWISE))
                    {

                        // Row-level and customer-total layouts fetch one stock row per storehouse,
                        // so each row can be matched to its own storehouse.
                        query = "SELECT pcode, scode, qty";
                        query += " FROM stock_current ";
                        query += " WHERE";
                        query += " pcode IN ";
                        query += "(";
                        query += string.Join(",", codeList);
                        query += ")";
                    }
                    else if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.CATEGORYDAYWISE)
                        || GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.DEPARTAMOUNT))
                    {
                        // The category and department layouts have no storehouse column, so stock
                        // is summed over all storehouses for each product.
                        query = "SELECT pcode, SUM(qty) as qty";
                        query += " FROM stock_current ";
                        query += " WHERE";
                        query += " pcode IN ";
                        query += "(";
                        query += string.Join(",", codeList);
                        query += ")";
                        query += " GROUP BY pcode";
                    }
                    DataTable stockData = GVar.Db.GetDataTable(query, true, false);
                    // If no stock rows come back, every lastQty keeps the 0 selected in SQL.
                    if (stockData.Rows.Count > 0)
                    {
                        if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.BASIC)
                                    || GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.CUSTOMERAMOUNT)
                                    || GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.EMPLOYEEWISE))
                        {
                            // Keys combine storehouse and product; scode 3 with pcode 1201 gives
                            // "3|1201". Grouping first means duplicate pairs cannot make
                            // ToDictionary throw, and only the first row's qty is kept.
                            var stockDict = stockData.AsEnumerable()
                            .GroupBy(r => r["scode"].ToString() + "|" + r["pcode"].ToString())
                            .ToDictionary(g => g.Key, g => g.First()["qty"]);

                            foreach (DataRow row in m_dtTable.Rows)
                            {
                                // The same key is built from the row's own storehouse and product
                                // code.
                                string key = row["scode"].ToString() + "|" + row["code"].ToString();

                                if (stockDict.TryGetValue(key, out object qty))
                                {
                                    row["lastQty"] = qty;
                                }
                                else
                                {
                                    // A row with no matching stock entry gets 0.
                                    row["lastQty"] = 0;
                                }
                            }
                        }
                        else if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.CATEGORYDAYWISE)
                                    || GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.DEPARTAMOUNT))
                        {
                            // Per-product totals. The SQL already grouped by pcode, so each group
                            // normally holds one row, and summing still gives the right total if
                            // more arrive.
                            var stockDict = stockData.AsEnumerable()
                            .GroupBy(r => r["pcode"].ToString())
                            .ToDictionary(g => g.Key, g => g.Sum(r => Convert.ToDecimal(r["qty"])));

                            foreach (DataRow row in m_dtTable.Rows)
                            {
                                // The key is the product code alone, matching the SQL grouping for
                                // these two layouts.
                                string key = row["code"].ToString();

                                if (stockDict.TryGetValue(key, out decimal qty))
                                {
                                    row["lastQty"] = qty;
                                }
                                else
                                {
                                    row["lastQty"] = 0;
                                }
                            }
                        }


                    }
                }
            }

            // 출력
            dataGrid1.ItemsSource = m_dtTable;


            // The grid was already bound to m_dtTable, even for an empty result. Subtotals and the
            // success message follow only when rows exist, and chkSubTotalHide1 turns the subtotal
            // rows off.
            if (m_dtTable.Rows.Count > 0)
            {
                if (chkSubTotalHide1.IsChecked == false)
                {
                    // listColumns names the subtotal grouping levels. BASIC uses date and
                    // customer, plus check quantity with web-link. EMPLOYEEWISE uses date,
                    // customer and deal number. All other layouts use date only.
                    string[] listColumns = null;
                    if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.BASIC))
                    {
                        if (GVar.ConfigDB.AddonWeblink)
                        {
                            listColumns = new string[] { "dealdate", "comp_name", "check_qnt" };
                        }
                        else
                        {
                            listColumns = new string[] { "dealdate", "comp_name" };
                        }
                    }
                    else if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.EMPLOYEEWISE))
                    {
                        listColumns = new string[] { "dealdate", "comp_name", "dealnum" };
                    }
                    else
                    {
                        listColumns = new string[] { "dealdate" };
                    }
                    string[] listSum;
                    // listSum names the columns totalled in subtotal rows. Box and bowl columns
                    // are included only when tracked, because otherwise the query did not select
                    // them. Web-link adds check and fish quantity. inspection_qty is added only
                    // for SALE in the two row-level layouts, the only case whose SELECT includes
                    // it.
                    if (GVar.IsBoxUse && GVar.IsBowlUse)
                    {
                        if (GVar.ConfigDB.AddonWeblink)
                        {
                            if (m_bizMode == BizMode.SALE)
                            {
                                if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.BASIC)
                                    || GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.EMPLOYEEWISE))
                                {
                                    listSum = new string[] { "box_qty", "bowl_qty", "pce_qty", "qty", "sup_amt", "vat", "dc"
                                , "tot_amt", "check_qnt", "fish_qty", "inspection_qty" };
                                }
                                else
                                {
                                    listSum = new string[] { "box_qty", "bowl_qty", "pce_qty", "qty", "sup_amt", "vat", "dc"
                                , "tot_amt", "check_qnt", "fish_qty" };
                                }

                            }
                            else
                            {
                                listSum = new string[] { "box_qty", "bowl_qty", "pce_qty", "qty", "sup_amt", "vat", "dc"
                                , "tot_amt", "check_qnt", "fish_qty" };
                            }

                        }
                        else
                        {
                            // Without web-link, only the box, bowl and piece quantities and the
                            // core amounts are totalled.
                            listSum = new string[] { "box_qty", "bowl_qty", "pce_qty", "qty", "sup_amt", "vat", "dc", "tot_amt" };
                        }
                    }
                    else if (GVar.IsBoxUse && !GVar.IsBowlUse)
                    {
                        if (GVar.ConfigDB.AddonWeblink)
                        {
                            if (m_bizMode == BizMode.SALE)
                            {
                                if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.BASIC)
                                    || GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.EMPLOYEEWISE))
                                {
                                    listSum = new string[] { "box_qty", "pce_qty", "qty", "sup_amt", "vat", "dc"
                                , "tot_amt", "check_qnt", "fish_qty", "inspection_qty" };
                                }
                                else
                                {
                                    listSum = new string[] { "box_qty", "pce_qty", "qty", "sup_amt", "vat", "dc"
                                , "tot_amt", "check_qnt", "fish_qty"};
                                }
                            }
                            else
                            {
                                listSum = new string[] { "box_qty", "pce_qty", "qty", "sup_amt", "vat", "dc"
                                , "tot_amt", "check_qnt", "fish_qty"};
                            }


                        }
                        else
                        {
                            // Box tracking without bowls: the same sums, without bowl_qty.
                            listSum = new string[] { "box_qty", "pce_qty", "qty", "sup_amt", "vat", "dc", "tot_amt" };
                        }
                    }
                    else
                    {

                        if (GVar.ConfigDB.AddonWeblink)
                        {
                            if (m_bizMode == BizMode.SALE)
                            {
                                if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.BASIC)
                                    || GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.EMPLOYEEWISE))
                                {
                                    listSum = new string[] { "qty", "sup_amt", "vat", "dc", "tot_amt", "check_qnt", "fish_qty", "inspection_qty" };
                                }
                                else
                                {
                                    listSum = new string[] { "qty", "sup_amt", "vat", "dc", "tot_amt", "check_qnt", "fish_qty" };
                                }

                            }
                            else
                            {
                                listSum = new string[] { "qty", "sup_amt", "vat", "dc", "tot_amt", "check_qnt", "fish_qty" };

                            }
                        }
                        else
                        {
                            // With neither boxes nor bowls tracked, only the quantity and amount
                            // columns are summed.
                            listSum = new string[] { "qty", "sup_amt", "vat", "dc", "tot_amt" };
                        }
                    }

                    // The product-level layouts also total product weight. These are the layouts
                    // that select p.prod_wt.
                    if (GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.BASIC)
                        || GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.CATEGORYDAYWISE)
                        || GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.CUSTOMERAMOUNT)
                        || GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.DEPARTAMOUNT)
                        || GMod.ConvertToInt(cmbSumType1.SelectedValue) == ((int)BuySaleTypeSummaryMode.EMPLOYEEWISE))
                    {
                        // The fixed-size array is copied into a list, so prod_wt can be added and
                        // the array rebuilt.
                        List<string> temp = new List<string>();
                        temp = listSum.ToList();
                        temp.Add("prod_wt");
                        listSum = temp.ToArray();

                        // prod_wt is set up as a number column, with 2 passed to
                        // SetColumnTypeNumber.
                        dataGrid1.SetColumnTypeNumber("prod_wt", 2);
                    }

                    // Subtotal rows are inserted into m_dtTable with the chosen grouping and sum
                    // columns, a resource label, and dealdate as the indicator column.
                    dataGrid1.AddSubTotalRowMutliIndicate(m_dtTable, listColumns, listSum, Properties.Resources.Str04549, "dealdate");


                }

                // On this path the wait dialog closes only after the subtotals are built. The
                // empty-result path closed it earlier.
                wait.Close();
                FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC, false, 1000);
            }
        }
    }
}
