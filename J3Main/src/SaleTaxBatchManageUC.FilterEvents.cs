/*
 * Builds and post-processes the customer list for batch sales tax invoice printing, and handles
 * the filter controls that re-run it. GetSqlSelect_Stand returns SQL that yields one row per
 * customer and office, with sales, issued tax invoices and receipts summed side by side.
 * ReceiveCalcVat then rewrites each row's supply and VAT columns in m_dtTable_Select from the
 * query's untouched "_back" copies, using the configured rounding rule and print-VAT mode. Most
 * event handlers save their control state in m_cfgForm and re-run the search by raising a Click
 * event on btnQuery, so the query code has a single entry point.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using MjWpfControls;
using MouseButton = System.Windows.Input.MouseButton;
using MjLib;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using DevExpress.Xpf.Grid;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.LayoutControl;

namespace J3Main
{
    /// <summary>
    /// SaleTaxBatchManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleTaxBatchManageUC : MdiChildCommon
    {
        #region 출력 데이타 소스 산출                
        /// <summary>
        /// Three sub-selects are joined with UNION ALL: sales from sale_m/sale_d by dealdate,
        /// issued invoices from sale_tax_m/sale_tax_d by writedate, and receipts with dealtype 1.
        /// Each one fills only its own s_, t_ or r_ columns and puts 0 in the others. The outer SUM
        /// grouped by ccode and ocode then merges them into one row per customer and office. The
        /// "_back" columns duplicate the raw figures so that ReceiveCalcVat can recompute from
        /// them.
        /// </summary>
        private string GetSqlSelect_Stand()
        {
            string qry = string.Empty;
            string accArea = string.Empty;

            #region 계좌번호 표시 영역
            // This setting decides whether the account number goes into the remarks column. The
            // default is false.
            IConfigManager cf = GVar.ConfigPC;
            string code = "세금계산서인쇄_계좌표기";
            bool bDefault = false;
            bool bAccArea = bool.Parse(cf.GetValue(code, bDefault.ToString()));

            // The key ends in the login user's office code followed by "_1". When nothing is
            // stored, accArea stays empty and no label is added.
            accArea = GVar.ConfigPC.GetValue("세금계산서인쇄_계좌번호_" + GVar.LoginUser.OfficeCode.ToString() + "_1", "");
            if (accArea != "")
            {
                accArea = "계좌번호 : " + accArea;
            }
            #endregion

            qry = "";
            qry = "SELECT";
            qry += " c.code,";
            qry += " c.code1,";
            qry += " c.comp_name,";
            qry += " c.comp_sn AS c_comp_sn,";
            qry += " c.comp_sn AS comp_sn,";
            qry += " o.comp_sn AS o_comp_sn,";
            // vattype 1 or 2 maps to 2. Any other value, including NULL, falls to ELSE and maps to
            // 3. tax_yn_back repeats the same value so a later mode change can restore it.
            qry += " CASE c.vattype WHEN 1 THEN 2 WHEN 2 THEN 2 ELSE 3 END AS tax_yn,";
            // This is the amount not yet invoiced: sales minus issued invoices minus receipts. For
            // example, 110000 sold, 50000 invoiced and 10000 received gives n_tot_amt 50000.
            qry += " (a.s_sup_amt - a.t_sup_amt - a.r_sup_amt) AS n_sup_amt,";
            qry += " (a.s_vat - a.t_vat - a.r_vat) AS n_vat,";
            qry += " (a.s_tot_amt - a.t_tot_amt - a.r_tot_amt) AS n_tot_amt,";
            qry += " a.s_sup_amt, a.s_vat, a.s_tot_amt, a.s_dc, a.s_cnt,";
            qry += " a.s_sup_amt AS s_sup_amt_back, a.s_vat AS s_vat_back, a.s_tot_amt AS s_tot_amt_back, a.s_dc AS s_dc_back,";
            // tt_ columns hold the part already covered, which is invoices plus receipts.
            qry += " (a.t_sup_amt + a.r_sup_amt) AS tt_sup_amt,";
            qry += " (a.t_vat + a.r_vat) AS tt_vat,";
            qry += " (a.t_tot_amt + a.r_tot_amt) AS tt_tot_amt,";
            qry += " (a.t_cnt + a.r_cnt) AS tt_cnt,";
            qry += " a.t_sup_amt, a.t_vat, a.t_tot_amt, a.t_cnt,";
            qry += " a.t_sup_amt AS t_sup_amt_back, a.t_vat AS t_vat_back, a.t_tot_amt AS t_tot_amt_back,";
            qry += " a.r_sup_amt, a.r_vat, a.r_tot_amt, a.r_cnt,";
            qry += " a.r_sup_amt AS r_sup_amt_back, a.r_vat AS r_vat_back, a.r_tot_amt AS r_tot_amt_back,";
            qry += " c.vattype,";
            qry += " CASE c.vattype WHEN 1 THEN 2 WHEN 2 THEN 2 ELSE 3 END AS tax_yn_back,";
            if (bAccArea == true)
            {
                // Single quotes are doubled so the account text stays inside one SQL string
                // literal.
                qry += " '" + accArea.Replace("'", "''") + "' AS remarks,";
            }
            else
            {
                qry += " '' AS remarks,";
            }
            // Every row gets the database's current date and time as its dealdate.
            qry += " SYSDATE() AS dealdate";
            qry += " FROM ";
            // Each join is wrapped in parentheses, so the statement is a chain of nested joins on
            // the aggregated derived table.
            qry += " (((SELECT";
            qry += " a.ccode, a.ocode,";
            qry += " SUM(a.s_sup_amt) AS s_sup_amt, SUM(a.s_vat) AS s_vat, sum(a.s_dc) AS s_dc, sum(a.s_tot_amt) AS s_tot_amt, sum(a.s_cnt) AS s_cnt, ";
            qry += " SUM(a.t_sup_amt) AS t_sup_amt, SUM(a.t_vat) AS t_vat, SUM(a.t_tot_amt) AS t_tot_amt, SUM(a.t_cnt) AS t_cnt, ";
            qry += " SUM(a.r_sup_amt) AS r_sup_amt, SUM(a.r_vat) AS r_vat, SUM(a.r_dc) AS r_dc, SUM(a.r_tot_amt) AS r_tot_amt, SUM(a.r_cnt) AS r_cnt";
            qry += " FROM (";
            qry += " SELECT ";
            qry += " m.ccode, m.ocode, ";
            // When chkNoDCYn is checked, the discount is reported as 0 and added back into the
            // total. For example, tot_amt 9000 with dc 1000 gives s_tot_amt 10000. Supply and VAT
            // are not changed.
            if (this.chkNoDCYn.IsChecked == true)
            {
                qry += " sum(d.sup_amt) AS s_sup_amt, sum(d.vat) AS s_vat, 0 AS s_dc, sum(d.tot_amt) + sum(d.dc) AS s_tot_amt, COUNT(*) AS s_cnt, ";
            }
            else
            {
                qry += " sum(d.sup_amt) AS s_sup_amt, sum(d.vat) AS s_vat, sum(d.dc) AS s_dc, sum(d.tot_amt) AS s_tot_amt, COUNT(*) AS s_cnt, ";
            }
            qry += " 0 AS t_sup_amt, 0 AS t_vat, 0 AS t_tot_amt, 0 AS t_cnt, ";
            qry += " 0 AS r_sup_amt, 0 AS r_vat, 0 AS r_dc, 0 AS r_tot_amt, 0 AS r_cnt";
            qry += " FROM sale_m AS m";
            qry += " INNER JOIN sale_d AS d ON m.midx = d.midx";
            qry += " WHERE";
            // The office value and the date texts are inserted into the SQL directly, so they must
            // already be in a form the database accepts.
            qry += string.Format(" m.ocode = {0}", this.cmbOffice.SelectedValue);
            qry += string.Format(" AND m.dealdate BETWEEN '{0}' and '{1}'", this.dtpDate.Text1, this.dtpDate.Text2);
            qry += " GROUP BY m.ccode, m.ocode";
            qry += " UNION ALL";
            qry += " SELECT ";
            qry += " m.ccode, m.ocode, ";
            qry += " 0 AS s_sup_amt, 0 AS s_vat, 0 AS s_dc, 0 AS s_tot_amt, 0 AS s_cnt,";
            // The invoice total is built from supply plus VAT rather than read from a stored total
            // column.
            qry += " sum(d.sup_amt) AS t_sup_amt, sum(d.vat) AS t_vat, (sum(d.sup_amt) + sum(d.vat)) AS t_tot_amt, COUNT(*) AS t_cnt,";
            qry += " 0 AS r_sup_amt, 0 AS r_vat, 0 AS r_dc, 0 AS r_tot_amt, 0 AS r_cnt   ";
            qry += " FROM sale_tax_m AS m";
            qry += " INNER JOIN sale_tax_d AS d ON m.midx = d.midx";
            qry += " WHERE";
            qry += string.Format(" m.ocode = {0}", this.cmbOffice.SelectedValue);
            // The times are added so that invoices written at any hour on the end date still fall
            // inside the range. The sales and receipt filters compare the bare dates.
            qry += string.Format(" AND m.writedate BETWEEN '{0}' and '{1}'", this.dtpDate.Text1 + " 00:00:00", this.dtpDate.Text2 + " 23:59:59");
            qry += " GROUP BY m.ccode, m.ocode";
            qry += " UNION ALL";
            qry += " SELECT ";
            qry += " m.ccode, m.ocode, ";
            qry += " 0 AS s_sup_amt, 0 AS s_vat, 0 AS s_dc, 0 AS s_tot_amt, 0 AS s_cnt,";
            qry += " 0 AS t_sup_amt, 0 AS t_vat, 0 AS t_tot_amt, 0 AS t_cnt, ";
            // A receipt amount counts entirely as supply, with no VAT and no discount.
            qry += " sum(m.amount) AS r_sup_amt, 0 AS r_vat, 0 AS r_dc, sum(m.amount) AS r_tot_amt, COUNT(*) AS r_cnt ";
            qry += " FROM receive AS m";
            qry += " WHERE";
            qry += string.Format(" m.ocode = {0}", this.cmbOffice.SelectedValue);
            qry += string.Format(" AND m.dealdate BETWEEN '{0}' and '{1}'", this.dtpDate.Text1, this.dtpDate.Text2);
            qry += " AND m.dealtype = 1";
            qry += " GROUP BY m.ccode, m.ocode";
            qry += " ) AS a";
            qry += " GROUP BY a.ccode, a.ocode) AS a";
            // These are inner joins, so aggregated rows whose customer or office code has no
            // matching master row drop out of the result.
            qry += " INNER JOIN customers AS c ON a.ccode = c.code)";
            qry += " INNER JOIN offices AS o ON a.ocode = o.code)";
            return qry;
        }
        #endregion

        /// <summary>
        /// Works through each row of m_dtTable_Select and splits its totals into supply and VAT
        /// according to m_printvat, m_vattype and the rounding option. It then recomputes the n_
        /// and tt_ columns. It returns at once when the table is null or empty.
        /// </summary>
        private void ReceiveCalcVat()
        {
            if (m_dtTable_Select == null)
                return;

            int i = 0;
            int taxYnBack = 0;
            int roundType = 0;
            int rowCount = 0;
            int vatType = 0;

            // roundType 0 truncates, 1 rounds and 2 rounds up. Any other value leaves the computed
            // figures at 0.
            roundType = GVar.ConfigDB.OptTaxRoundType;

            double sSupAmt = 0;
            double sAddVat = 0;
            double sTotAmt = 0;
            double tSupAmt = 0;
            double tAddVat = 0;
            double rSupAmt = 0;
            double tTotAmt = 0;
            double rAddVat = 0;
            double rTotAmt = 0;


            rowCount = m_dtTable_Select.Rows.Count;
            if (rowCount == 0)
                return;
            for (i = 0; i <= rowCount - 1; i++)
            {
                DataRow row = m_dtTable_Select.Rows[i];
                int.Parse(row["tax_yn"].ToString());
                // The base values come from the _back columns, so calling this again after a mode
                // change starts from the query's figures and does not compound earlier
                // adjustments.
                taxYnBack = int.Parse(row["tax_yn_back"].ToString());
                vatType = int.Parse(row["vattype"].ToString());
                sTotAmt = double.Parse(row["s_tot_amt_back"].ToString());
                tTotAmt = double.Parse(row["t_tot_amt_back"].ToString());
                rTotAmt = double.Parse(row["r_tot_amt_back"].ToString());

                // The figures are reset for each row so an unknown roundType cannot carry over the
                // previous row's values.
                sSupAmt = 0;
                sAddVat = 0;
                tSupAmt = 0;
                tAddVat = 0;
                rSupAmt = 0;
                rAddVat = 0;

                if (roundType == 0)
                {
                    // Supply is the total divided by SUPPLY_C. The quotient is first rounded to 5
                    // decimals so floating-point noise, such as 99999.999999, does not truncate
                    // one unit short.
                    sSupAmt = System.Math.Truncate(System.Math.Round(sTotAmt / GVar.ConfigDB.SUPPLY_C, 5));
                    // sAddVat is VAT charged on top of the total treated as supply. Only the
                    // m_vattype 2 branch uses it.
                    sAddVat = System.Math.Truncate(sTotAmt * GVar.ConfigDB.VAT_C);

                    tSupAmt = System.Math.Truncate(System.Math.Round(tTotAmt / GVar.ConfigDB.SUPPLY_C, 5));
                    tAddVat = System.Math.Truncate(tTotAmt * GVar.ConfigDB.VAT_C);

                    rSupAmt = System.Math.Truncate(System.Math.Round(rTotAmt / GVar.ConfigDB.SUPPLY_C, 5));
                    rAddVat = System.Math.Truncate(rTotAmt * GVar.ConfigDB.VAT_C);

                }
                else if (roundType == 1)
                {
                    // The outer Math.Round uses .NET's default round-half-to-even, so 2.5 becomes
                    // 2 and 3.5 becomes 4.
                    sSupAmt = System.Math.Round(System.Math.Round((sTotAmt / GVar.ConfigDB.SUPPLY_C), 5));
                    sAddVat = System.Math.Round(sTotAmt * GVar.ConfigDB.VAT_C);

                    tSupAmt = System.Math.Round(System.Math.Round((tTotAmt / GVar.ConfigDB.SUPPLY_C), 5));
                    tAddVat = System.Math.Round(tTotAmt * GVar.ConfigDB.VAT_C);

                    rSupAmt = System.Math.Round(System.Math.Round((rTotAmt / GVar.ConfigDB.SUPPLY_C), 5));
                    rAddVat = System.Math.Round(rTotAmt * GVar.ConfigDB.VAT_C);

                }
                else if (roundType == 2)
                {
                    sSupAmt = System.Math.Ceiling(System.Math.Round((sTotAmt / GVar.ConfigDB.SUPPLY_C), 5));
                    sAddVat = System.Math.Ceiling(sTotAmt * GVar.ConfigDB.VAT_C);

                    tSupAmt = System.Math.Ceiling(System.Math.Round((tTotAmt / GVar.ConfigDB.SUPPLY_C), 5));
                    tAddVat = System.Math.Ceiling(tTotAmt * GVar.ConfigDB.VAT_C);

                    rSupAmt = System.Math.Ceiling(System.Math.Round((rTotAmt / GVar.ConfigDB.SUPPLY_C), 5));
                    rAddVat = System.Math.Ceiling(rTotAmt * GVar.ConfigDB.VAT_C);
                }

                // Mode 1 follows each customer's own tax type. Taxable rows (2) split the total
                // into supply and VAT. All other rows show the whole total as supply with zero
                // VAT.
                if (m_printvat == 1)
                {
                    row["tax_yn"] = taxYnBack;
                    if (taxYnBack == 2)
                    {
                        row["s_sup_amt"] = sSupAmt;
                        // VAT is taken as the total minus the rounded supply, so supply plus VAT
                        // always equals the original total whatever rounding was applied.
                        row["s_vat"] = sTotAmt - sSupAmt;
                        row["s_tot_amt"] = GMod.ConvertToDouble(row["s_sup_amt"].ToString()) + GMod.ConvertToDouble(row["s_vat"].ToString());
                        row["t_sup_amt"] = tSupAmt;
                        row["t_vat"] = tTotAmt - tSupAmt;
                        row["t_tot_amt"] = GMod.ConvertToDouble(row["t_sup_amt"].ToString()) + GMod.ConvertToDouble(row["t_vat"].ToString());
                        row["r_sup_amt"] = rSupAmt;
                        row["r_vat"] = rTotAmt - rSupAmt;
                        row["r_tot_amt"] = GMod.ConvertToDouble(row["r_sup_amt"].ToString()) + GMod.ConvertToDouble(row["r_vat"].ToString());

                    }
                    else
                    {
                        row["s_sup_amt"] = double.Parse(row["s_tot_amt_back"].ToString());
                        row["s_vat"] = 0;
                        row["s_tot_amt"] = double.Parse(row["s_tot_amt_back"].ToString());

                        row["t_sup_amt"] = double.Parse(row["t_tot_amt_back"].ToString());
                        row["t_vat"] = 0;
                        row["t_tot_amt"] = double.Parse(row["t_tot_amt_back"].ToString());

                        row["r_sup_amt"] = double.Parse(row["r_tot_amt_back"].ToString());
                        row["r_vat"] = 0;
                        row["r_tot_amt"] = double.Parse(row["r_tot_amt_back"].ToString());

                    }
                }
                else if (m_printvat == 2)
                {
                    // Mode 2 marks every row as taxable. Customers with vattype 2 are split as
                    // VAT-inclusive. For the others, m_vattype decides how the split is done.
                    row["tax_yn"] = 2;
                    if (vatType == 2)
                    {
                        row["s_sup_amt"] = sSupAmt;
                        row["s_vat"] = sTotAmt - sSupAmt;
                        row["s_tot_amt"] = GMod.ConvertToDouble(row["s_sup_amt"].ToString()) + GMod.ConvertToDouble(row["s_vat"].ToString());

                        row["t_sup_amt"] = tSupAmt;
                        row["t_vat"] = tTotAmt - tSupAmt;
                        row["t_tot_amt"] = GMod.ConvertToDouble(row["t_sup_amt"].ToString()) + GMod.ConvertToDouble(row["t_vat"].ToString());

                        row["r_sup_amt"] = rSupAmt;
                        row["r_vat"] = rTotAmt - rSupAmt;
                        row["r_tot_amt"] = GMod.ConvertToDouble(row["r_sup_amt"].ToString()) + GMod.ConvertToDouble(row["r_vat"].ToString());

                    }
                    else
                    {
                        if (m_vattype == 1)
                        {
                            // With m_vattype 1 the total is treated as VAT-inclusive and split, so
                            // the total stays the same.
                            row["s_sup_amt"] = sSupAmt;
                            row["s_vat"] = sTotAmt - sSupAmt;
                            row["s_tot_amt"] = GMod.ConvertToDouble(row["s_sup_amt"].ToString()) + GMod.ConvertToDouble(row["s_vat"].ToString());

                            row["t_sup_amt"] = tSupAmt;
                            row["t_vat"] = tTotAmt - tSupAmt;
                            row["t_tot_amt"] = GMod.ConvertToDouble(row["t_sup_amt"].ToString()) + GMod.ConvertToDouble(row["t_vat"].ToString());

                            row["r_sup_amt"] = rSupAmt;
                            row["r_vat"] = rTotAmt - rSupAmt;
                            row["r_tot_amt"] = GMod.ConvertToDouble(row["r_sup_amt"].ToString()) + GMod.ConvertToDouble(row["r_vat"].ToString());
                        }
                        else if (m_vattype == 2)
                        {
                            // With m_vattype 2 the whole total becomes supply and VAT is added on
                            // top, so the printed total grows by sAddVat. Any other m_vattype
                            // leaves the row's amounts as they were.
                            row["s_sup_amt"] = sTotAmt;
                            row["s_vat"] = sAddVat;
                            row["s_tot_amt"] = GMod.ConvertToDouble(row["s_sup_amt"].ToString()) + GMod.ConvertToDouble(row["s_vat"].ToString());
                            row["t_sup_amt"] = tTotAmt;
                            row["t_vat"] = tAddVat;
                            row["t_tot_amt"] = GMod.ConvertToDouble(row["t_sup_amt"].ToString()) + GMod.ConvertToDouble(row["t_vat"].ToString());
                            row["r_sup_amt"] = rTotAmt;
                            row["r_vat"] = rAddVat;
                            row["r_tot_amt"] = GMod.ConvertToDouble(row["r_sup_amt"].ToString()) + GMod.ConvertToDouble(row["r_vat"].ToString());
                        }

                    }
                }
                else if (m_printvat == 3)
                {
                    // Modes 3 and 4 only set a different tax_yn. Both show the full original total
                    // as supply with zero VAT.
                    row["tax_yn"] = 3;
                    row["s_sup_amt"] = double.Parse(row["s_tot_amt_back"].ToString());
                    row["s_vat"] = 0;
                    row["s_tot_amt"] = double.Parse(row["s_tot_amt_back"].ToString());

                    row["t_sup_amt"] = double.Parse(row["t_tot_amt_back"].ToString());
                    row["t_vat"] = 0;
                    row["t_tot_amt"] = double.Parse(row["t_tot_amt_back"].ToString());

                    row["r_sup_amt"] = double.Parse(row["r_tot_amt_back"].ToString());
                    row["r_vat"] = 0;
                    row["r_tot_amt"] = double.Parse(row["r_tot_amt_back"].ToString());

                }
                else if (m_printvat == 4)
                {
                    row["tax_yn"] = 4;
                    row["s_sup_amt"] = double.Parse(row["s_tot_amt_back"].ToString());
                    row["s_vat"] = 0;
                    row["s_tot_amt"] = double.Parse(row["s_tot_amt_back"].ToString());

                    row["t_sup_amt"] = double.Parse(row["t_tot_amt_back"].ToString());
                    row["t_vat"] = 0;
                    row["t_tot_amt"] = double.Parse(row["t_tot_amt_back"].ToString());

                    row["r_sup_amt"] = double.Parse(row["r_tot_amt_back"].ToString());
                    row["r_vat"] = 0;
                    row["r_tot_amt"] = double.Parse(row["r_tot_amt_back"].ToString());

                }
                // These repeat the SQL's n_ and tt_ formulas on the adjusted columns, so the
                // remaining and covered amounts match the new supply and VAT split.
                row["n_sup_amt"] = GMod.ConvertToDouble(row["s_sup_amt"].ToString()) - GMod.ConvertToDouble(row["t_sup_amt"].ToString()) - GMod.ConvertToDouble(row["r_sup_amt"].ToString());
                row["n_vat"] = GMod.ConvertToDouble(row["s_vat"].ToString()) - GMod.ConvertToDouble(row["t_vat"].ToString()) - GMod.ConvertToDouble(row["r_vat"].ToString());
                row["n_tot_amt"] = GMod.ConvertToDouble(row["n_sup_amt"].ToString()) + GMod.ConvertToDouble(row["n_vat"].ToString());
                row["tt_sup_amt"] = GMod.ConvertToDouble(row["t_sup_amt"].ToString()) + GMod.ConvertToDouble(row["r_sup_amt"].ToString());
                row["tt_vat"] = GMod.ConvertToDouble(row["t_vat"].ToString()) + GMod.ConvertToDouble(row["r_vat"].ToString());
                row["tt_tot_amt"] = GMod.ConvertToDouble(row["tt_sup_amt"].ToString()) + GMod.ConvertToDouble(row["tt_vat"].ToString());
                // AcceptChanges resets the RowState to Unchanged, so these computed values are not
                // reported as pending edits.
                row.AcceptChanges();
            }
        }

        /// <summary>
        /// Runs the search the same way a click on btnQuery would.
        /// </summary>
        private void searchManageBox_Query(object sender, EventArgs e)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbHideData_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // RemovedItems is empty when nothing was deselected, as on a first selection. That
            // case is skipped so setting the initial value does not start a query.
            if (e.RemovedItems.Count == 0) return;

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbOfficeCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        #region DevExpress 데이타 그리드 메뉴

        /// <summary>
        /// Returns the key-field value of the row behind a grid row handle. Negative handles give
        /// null.
        /// </summary>
        private string GetRowKey(int _rowHandle)
        {
            if (_rowHandle < 0) return null;

            return (dataGrid1.GetRow(_rowHandle) as DataRowView).Row[m_dbObject.KeyField].ToString();
        }

        #endregion

        #region event Handler

        /// <summary>
        /// The search runs first. The project finder is then cleared and limited to the found
        /// customer's code, or to -1 when the lookup failed. This happens only when projects are in
        /// use.
        /// </summary>
        private void fbCustomers_AfterFind(object sender, bool succ)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            if (succ)
            {
                if (m_bProjectUseYn)
                {
                    fbProject.ClearTextAndCode();
                    ((ProjectFindWindow.Params)fbProject.Parms).CCode = fbCustomers.GetCodeToInt(0);
                }
            }
            else
            {
                if (m_bProjectUseYn)
                {
                    fbProject.ClearTextAndCode();
                    ((ProjectFindWindow.Params)fbProject.Parms).CCode = -1;
                }
            }
        }

        /// <summary>
        /// A successful project lookup also switches project filtering on. A failed lookup leaves
        /// chkProject and m_bProjectView unchanged before the search runs.
        /// </summary>
        private void fbProject_AfterFind(object sender, bool succ)
        {
            if (succ)
            {
                chkProject.IsChecked = true;
                m_bProjectView = true;
            }
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void chkProject_Click(object sender, RoutedEventArgs e)
        {
            // Unchecking clears the chosen project and turns off project filtering. Checking only
            // turns the filter on.
            if (chkProject.IsChecked == false)
            {
                fbProject.ClearTextAndCode();
                m_bProjectView = false;
            }
            else
            {
                m_bProjectView = true;
            }
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Saves the selection under the control's name in m_cfgForm. When SelectedValue is null,
        /// the stored value is written back unchanged, with "-1" as the default if none exists. The
        /// guard also skips combos that have no items.
        /// </summary>
        private void cmbGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || this.cmbGroup1.Items.Count == 0) return;

            if (this.cmbGroup1.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbGroup1", this.cmbGroup1.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbGroup1", m_cfgForm.GetValue("cmbGroup1", "-1"));
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || this.cmbGroup2.Items.Count == 0) return;

            if (this.cmbGroup2.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbGroup2", this.cmbGroup2.SelectedValue.ToString());

            }
            else
            {
                m_cfgForm.SetValue("cmbGroup2", m_cfgForm.GetValue("cmbGroup2", "-1"));
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void cmbGroup3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || this.cmbGroup3.Items.Count == 0) return;

            if (this.cmbGroup3.SelectedValue != null)
            {
                m_cfgForm.SetValue("cmbGroup3", this.cmbGroup3.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("cmbGroup3", m_cfgForm.GetValue("cmbGroup3", "-1"));
            }

            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Acts only when m_ChangeOcodeSearchYn is set. When the office actually changes, the
        /// customer finder is pointed at the new office in SALE mode and the chosen customer is
        /// cleared. The search runs whether or not the office changed.
        /// </summary>
        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || this.cmbOffice.Items.Count == 0) return;
            if (m_ChangeOcodeSearchYn == true)
            {
                if (m_parm_cust.Ocode != int.Parse(this.cmbOffice.SelectedValue.ToString()))
                {
                    m_parm_cust.Ocode = int.Parse(this.cmbOffice.SelectedValue.ToString());
                    m_parm_cust.BizMode = BizMode.SALE;
                    fbCustomers.Parms = m_parm_cust;
                    fbCustomers.SetTextCode(System.DBNull.Value, System.DBNull.Value);
                }
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }

        }

        /// <summary>
        /// The selected index is always saved. The search runs only when an employee is chosen.
        /// </summary>
        private void CmbUserType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            m_cfgForm.SetValue("CmbUserType", this.CmbUserType.SelectedIndex.ToString());

            if (fbEmployees.Code != string.Empty)
                btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void fbEmployees_AfterFind(object sender, bool succ)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Saves the checkbox state. When checked, the three serial boxes are locked and set to
        /// "0". When unchecked, the boxes are unlocked and filled with the next serials from
        /// SetStartSerial.
        /// </summary>
        private void chkAutoSn_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("chkAutoSn", this.chkAutoSn.IsChecked.ToString());
            this.txtTaxSn.IsEnabled = !(chkAutoSn.IsChecked ?? false);
            this.txtBookNo.IsEnabled = !(chkAutoSn.IsChecked ?? false);
            this.txtIsueNo.IsEnabled = !(chkAutoSn.IsChecked ?? false);
            if (chkAutoSn.IsChecked == true)
            {
                this.txtTaxSn.Text = "0";
                this.txtBookNo.Text = "0";
                this.txtIsueNo.Text = "0";
            }
            else
            {
                SetStartSerial();
            }
        }

        /// <summary>
        /// Fills in the next tax serial, book number and issue number for the selected office, or
        /// for the login user's office when none is selected. Matching rows are limited to those
        /// whose writedate text begins with the year of the range's end date.
        /// </summary>
        private void SetStartSerial()
        {
            string query_where;
            if (this.cmbOffice.SelectedValue == null)
            {
                query_where = " ocode = " + GVar.LoginUser.OfficeCode.ToString();
            }
            else
            {
                query_where = " ocode = " + this.cmbOffice.SelectedValue?.ToString();
            }
            query_where += " and writedate like '" + dtpDate.SelectedDate2.Year.ToString() + "%'";

            // taxsn comes from GetNextCode with width 6. The book number is the highest existing
            // bookno1.
            this.txtTaxSn.Text = m_dbObject.GetNextCode(query_where, "taxsn", 6).ToString();
            string lastbookno = m_dbObject.GetMaxCode(query_where, "bookno1", 3).ToString();
            // A maximum of 0 means no book exists yet that year, so numbering starts at book
            // "001".
            if ((int.Parse(lastbookno)) == 0)
            {
                this.txtBookNo.Text = "001";
            }
            else
            {
                this.txtBookNo.Text = lastbookno;
            }
            // The issue number is the next bookno2 inside the chosen book only.
            query_where += " and bookno1 = " + (int.Parse(this.txtBookNo.Text)).ToString();
            string lastisueno = m_dbObject.GetNextCode(query_where, "bookno2", 3).ToString();
            // A result longer than 3 characters means the book is full. For example, book 005
            // whose next issue would be "1000" moves to book "006" with issue "001".
            if (lastisueno.Length > 3)
            {
                this.txtBookNo.Text = (int.Parse(this.txtBookNo.Text) + 1).ToString().PadLeft(3, '0');
                lastisueno = "001";
            }
            this.txtIsueNo.Text = lastisueno;
        }

        /// <summary>
        /// This handler and the next form a radio pair. Each saves its own state and the opposite
        /// value for its partner so the two stored flags never agree, then calls Set_Form and runs
        /// the search again.
        /// </summary>
        private void rdoRePrn_Take_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("rdoRePrn_Take", this.rdoRePrn_Take.IsChecked.ToString());
            if (this.rdoRePrn_Take.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoRePrn_Stand", "False");
            }
            else
            {
                m_cfgForm.SetValue("rdoRePrn_Stand", "True");
            }
            Set_Form();
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void rdoRePrn_Stand_Click(object sender, RoutedEventArgs e)
        {
            m_cfgForm.SetValue("rdoRePrn_Stand", this.rdoRePrn_Stand.IsChecked.ToString());
            if (this.rdoRePrn_Stand.IsChecked == true)
            {
                m_cfgForm.SetValue("rdoRePrn_Take", "False");
            }
            else
            {
                m_cfgForm.SetValue("rdoRePrn_Take", "True");
            }
            Set_Form();
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }
        #endregion
    }
}
