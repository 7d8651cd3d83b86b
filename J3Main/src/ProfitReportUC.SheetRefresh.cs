/*
 * Builds the profit report query, runs it and fills the main grid and its total rows. RefreshSheet
 * first checks the configured profit-calculation period, unless real-time mode is on. It then
 * picks the cost column (m_sCalcCol) and the sale expression from the check boxes. Next it writes
 * an outer SELECT over a derived table "a", whose inner text comes from the GetTypeSQL_n method
 * chosen by cmbType; GetTypeSQL_10 is the month-grouped variant. m_sCalcCol must be set before any
 * GetTypeSQL_n runs, because they read it. The event handlers check view authority on first
 * render, choose the product finder's parameter type from PC config, and rerun the query after a
 * product is found.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using J3Main.DbObject;
using MjWpfForms;
using DevExpress.Xpf.Grid;

namespace J3Main
{
    public partial class ProfitReportUC : MdiChildCommon
    {
        #region TYPE 조회 SQL

        /// <summary>
        /// Returns the inner query for report type 10, from the column list after "SELECT" through
        /// GROUP BY and the closing " ) AS a" of the derived table that RefreshSheet opened.
        /// sFidName is the sale expression that RefreshSheet passes as sVat, and it is wrapped here
        /// in SUM(). Every column the outer SELECT reads as a.xxx must exist in this list, so
        /// columns that have no meaning here are filled with '' or 0.
        /// </summary>
        private string GetTypeSQL_10(string sFidName)
        {
            string sSql = string.Empty;
            // When a customer filter is set, cname carries the month plus the customer's name or
            // alias (m_bChangeCompname picks which). Without the filter it carries only the month,
            // so each month becomes one row.
            if ((fbCustomers.Code != string.Empty) && (fbCustomers.Code != null) && (fbCustomers.Code != ""))
            {
                string compname = m_bChangeCompname == true ? "c.comp_name" : "c.comp_alias";

                // LEFT(s.dealdate, 7) keeps the first seven characters of the deal date, and the
                // GROUP BY below uses the same expression, so this label matches the grouping key.
                sSql = " concat(LEFT(s.dealdate, 7),' ', " + compname + ") as cname";
            }
            else
            {
                sSql = " concat(LEFT(s.dealdate, 7), ' ') as cname";
            }

            // With a product filter the real product columns are selected; otherwise constant
            // placeholders keep the same column names for the outer query.
            if ((fbProduct.Code != string.Empty) && (fbProduct.Code != null) && (fbProduct.Code != ""))
            {
                sSql += ", sd.pcode as code, p.code1, p.code2, p.pce_bcode1, sd.pname";

                sSql += " ,p.packqty, p.bowlpackqty";
                sSql += ", sd.pnorm, p.unit, pc.name as pcname";
            }
            else
            {
                sSql += ", '' as code, '' as code1, '' AS code2, '' AS pce_bcode1, '' AS pname";
                sSql += ", 0 as packqty, 0 as bowlpackqty";
                sSql += ", '' AS pnorm, '' AS unit, '' as pcname";
            }

            sSql += ", SUM(sd.box_qty) as sumboxqnt";
            sSql += ", SUM(sd.bowl_qty) as sumbowlqnt";
            sSql += ", SUM(sd.pce_qty) as sumpceqnt";
            sSql += ", SUM(sd.qty) as sumqnt";

            // ucost, usale, prft and rate are placeholders here; the outer SELECT in RefreshSheet
            // computes the real values from cost, sale and sumqnt.
            sSql += ", 0 as ucost";

            // The cost column is built in three pieces: an opening that may carry a discount
            // factor, an optional disposal multiplier, and a closing. When the 기본매입가부가세제외 option
            // is on and m_sCalcCol is sd.cost_amt, the opening adds an extra "(". The closing at
            // the matching test below supplies "))" and the 10/11 factor. Both tests must stay
            // identical, or the parentheses no longer balance.
            if ((m_sCalcCol.Equals("sd.cost_amt") == true) && (bool.Parse(m_cfgForm.GetValue("영업이익현황_기본매입가부가세제외", "False")) == true))
            {
                if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")) == true)
                {
                    // Applies the main supplier discount as (100 - buy_dcrate) / 100, with a null
                    // rate counted as 0. For example, a rate of 5 gives 0.95, so an amount of 2000
                    // becomes 1900.
                    sSql += " , (sum(" + m_sCalcCol + " * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
                }
                else
                {
                    sSql += " , (sum(" + m_sCalcCol;
                }
            }
            else
            {
                if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")) == true)
                {
                    sSql += " ,sum(" + m_sCalcCol + " * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
                }
                else
                {
                    sSql += " ,sum(" + m_sCalcCol;
                }
            }

            // With the disposal check box set, rows with a negative quantity whose remarks contain
            // '(폐기' are multiplied by 0, so they drop out of the cost sum.
            if (chkDisUse.IsChecked == true)
            {
                sSql += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";
            }

            // Removes the VAT share from the summed cost. For example, a sum of 11000 becomes
            // 11000 * 10/11 = 10000.
            if ((m_sCalcCol.Equals("sd.cost_amt") == true) && (bool.Parse(m_cfgForm.GetValue("영업이익현황_기본매입가부가세제외", "False")) == true))
            {
                sSql += ")) * 10/11 as cost";
            }
            else
            {
                sSql += ") as cost";
            }

            // The four back-cost sums are always produced, whatever m_sCalcCol is. Each gets the
            // same discount and disposal options, so the outer query can show them and their
            // per-unit values.
            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")) == true)
            {
                sSql += ", SUM(sd.cost_amt_backf * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            }
            else
            {
                sSql += ", SUM(sd.cost_amt_backf";
            }
            if (chkDisUse.IsChecked == true)
            {
                sSql += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";
            }
            sSql += ") as cost_amt_backf";

            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")) == true)
            {
                sSql += ", SUM(sd.cost_amt_backf_novat * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            }
            else
            {
                sSql += ", SUM(sd.cost_amt_backf_novat";
            }
            if (chkDisUse.IsChecked == true)
            {
                sSql += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";
            }
            sSql += ") as cost_amt_backf_novat";

            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")) == true)
            {
                sSql += ", SUM(sd.cost_amt_backa * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            }
            else
            {
                sSql += ", SUM(sd.cost_amt_backa";
            }
            if (chkDisUse.IsChecked == true)
            {
                sSql += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";
            }
            sSql += ") as cost_amt_backa";

            if (bool.Parse(m_cfgForm.GetValue("영업이익현황_주매입처할인율적용된원가표기", "False")) == true)
            {
                sSql += ", SUM(sd.cost_amt_backa_novat * ((100 - IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) / 100)";
            }
            else
            {
                sSql += ", SUM(sd.cost_amt_backa_novat";
            }
            if (chkDisUse.IsChecked == true)
            {
                sSql += " * IF(sd.qty < 0 AND sd.remarks LIKE '%(폐기%', 0, 1)";
            }
            sSql += ") as cost_amt_backa_novat";

            // sale is the summed sale expression from RefreshSheet, either tot_amt alone or
            // tot_amt minus vat.
            sSql += " , 0 as usale";
            sSql += ", SUM(" + sFidName + ") as sale";

            sSql += ", 0 as prft";
            sSql += ", 0 as rate";
            // buy_dcrate is reported as the largest supplier discount rate in the group, with null
            // treated as 0.
            sSql += ", MAX(IF(c1.buy_dcrate IS NULL, 0, c1.buy_dcrate)) as buy_dcrate";

            // Blank remarks, maker name and base price keep the column set shared with the other
            // report types.
            sSql += " ,'' as remarks ";
            sSql += ", '' as remarks_det";

            sSql += " , '' AS makername";
            sSql += " , 0 AS baseprice";

            // These columns are added under the same AddonMarsaYn test that makes the outer SELECT
            // read a.buyprice and a.boxbuyprice.
            if (GVar.ConfigDB.AddonMarsaYn == true)
            {
                sSql += " , 0 AS buyprice, 0 AS boxbuyprice";
            }

            // Must use the same 수동원가변경 test and default as the outer SELECT, which reads
            // a.cost_self under that condition.
            if (bool.Parse(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString())) == true)
            {
                sSql += " , 0 AS cost_self";
            }

            sSql += " , '' as ecode";

            // makeprice is not aggregated, so under AddonJejoPro it is also added to the GROUP BY
            // below. The outer query uses it to add manufacturing cost per unit.
            if (GVar.ConfigDB.AddonJejoPro == true)
            {
                sSql += " ,IF(d.makeprice IS NULL, 0, d.makeprice) as makeprice";
            }

            // The aliases s, sd, c, c1, p, pc and d used above are not defined in this method, and
            // the GetWhere text follows the column list directly.
            sSql += GetWhere();

            // With a customer filter the grouping adds the customer alias, which gives one row per
            // month per customer.
            if ((fbCustomers.Code != string.Empty) && (fbCustomers.Code != null) && (fbCustomers.Code != ""))
            {
                sSql += " GROUP BY LEFT(s.dealdate, 7), c.comp_alias";

                if (GVar.ConfigDB.AddonJejoPro == true)
                {
                    sSql += " , d.makeprice";
                }

                // Closes the "(" that RefreshSheet opened before " SELECT ", so the outer query
                // can read this result as "a".
                sSql += " ) AS a";
            }
            else
            {
                sSql += " GROUP BY LEFT(s.dealdate, 7)";

                if (GVar.ConfigDB.AddonJejoPro == true)
                {
                    sSql += " , d.makeprice";
                }
                sSql += " ) AS a";
            }

            return sSql;

        }

        #endregion TYPE 조회 SQL

        #region 조회화면 갱신

        /// <summary>
        /// Rebuilds the grid from the database. It validates the calculation period, chooses the
        /// cost and sale expressions, composes the outer and inner SQL, loads the table, adds
        /// subtotal and grand-total rows, and then refreshes the averages, the optional cash book
        /// and the floor grid.
        /// </summary>
        private void RefreshSheet()
        {
            string sSql = string.Empty,
                   sVat = string.Empty,
                   sAdd = string.Empty,
                   sSubtr = string.Empty,
                   sCalConfStart = string.Empty,
                   sCalConfEnd = string.Empty,
                   sCalConfType = string.Empty;

            // These hold the start and end of the stored profit calculation; an empty value means
            // none is stored.
            sCalConfStart = GVar.ConfigDB.GetValue("이익분석_START", "");
            sCalConfEnd = GVar.ConfigDB.GetValue("이익분석_END", "");

            // Maps the stored calculation type to display text, used only in the warning at the
            // date comparison. -1 and any code other than 0 or 1 become empty text.
            sCalConfType = GVar.ConfigDB.GetValue("이익분석_TYPE", "-1");
            if (sCalConfType == "-1")
            {
                sCalConfType = "";
            }
            else if (sCalConfType == "0")
            {
                sCalConfType = Properties.Resources.Str05982;
            }
            else if (sCalConfType == "1")
            {
                sCalConfType = Properties.Resources.Str05986;
            }
            else
            {
                sCalConfType = "";
            }

            if (m_bRealProdCalYn == false) //손익 실시간 이익현황 사용시 조건 체크 X
            {

                // With no stored period the user is offered the calculation window. Yes opens it
                // and leaves without querying; No goes on to query anyway.
                if ((sCalConfStart == "") || (sCalConfEnd == ""))
                {
                    if (MsgBox.ShowYesNo(""
                                         + Properties.Resources.Str06012 + "\n"
                                         + "\n"
                                         + Properties.Resources.Str06010,
                                                        Properties.Resources.Str06011,
                                                        false) == MessageBoxResult.Yes)
                    {
                        var f = new ProfitCalcWindow()
                        {
                            Owner = Window.GetWindow(this),
                            m_sSdate = dtpDate.Text1,
                            m_sEdate = dtpDate.Text2
                        };
                        f.ShowDialog();
                        return;
                    }
                }
                else
                {
                    // Warns when the stored start is later than the chosen start, or the stored
                    // end is later than the chosen end. Either case means the calculation does not
                    // begin at or reach the selected range's bounds. As above, Yes opens the
                    // calculation window for the chosen dates and returns.
                    if ((Convert.ToDateTime(sCalConfStart) > Convert.ToDateTime(dtpDate.Text1))
                        ||
                        (Convert.ToDateTime(sCalConfEnd) > Convert.ToDateTime(dtpDate.Text2))
                        )
                    {
                        if (MsgBox.ShowYesNo(string.Format(Properties.Resources.Str06013, sCalConfStart, sCalConfEnd, sCalConfType),
                                                         Properties.Resources.Str06011,
                                                         false) == MessageBoxResult.Yes)
                        {
                            var f = new ProfitCalcWindow()
                            {
                                Owner = Window.GetWindow(this),
                                m_sSdate = dtpDate.Text1,
                                m_sEdate = dtpDate.Text2
                            };
                            f.ShowDialog();
                            return;
                        }
                    }
                }

            }

            // box_price is shown only when the AddonBoxPrice option is on and type 0 is selected.
            // These are the same conditions under which the outer SELECT reads a.box_price.
            if (GVar.ConfigDB.AddonBoxPrice == false)
            {
                dataGrid1.SetColumnHidden("box_price", true);
            }
            else if (cmbType.SelectedIndex == 0)
            {

                dataGrid1.SetColumnHidden("box_price", false);
            }
            else
            {

                dataGrid1.SetColumnHidden("box_price", true);
            }

            // Chooses the cost column the inner queries sum. The cost-self check box wins in both
            // modes. In real-time mode the FIFO radio picks the backf columns (backa otherwise),
            // and the VAT check box picks the VAT-inclusive column or its _novat form. In stored
            // mode the plain sd.cost_amt is used.
            if (m_bRealProdCalYn == true)
            {
                if (chkCostSelfViewYn.IsChecked == true)
                {
                    m_sCalcCol = "sd.cost_self * sd.qty";
                }
                else
                {
                    if (rdoFiFo.IsChecked == true)
                    {
                        if (chkAddVat.IsChecked == true)
                        {
                            m_sCalcCol = "sd.cost_amt_backf";
                        }
                        else
                        {
                            m_sCalcCol = "sd.cost_amt_backf_novat";
                        }
                    }
                    else
                    {
                        if (chkAddVat.IsChecked == true)
                        {
                            m_sCalcCol = "sd.cost_amt_backa";
                        }
                        else
                        {
                            m_sCalcCol = "sd.cost_amt_backa_novat";
                        }
                    }
                }
            }
            else
            {
                if (chkCostSelfViewYn.IsChecked == true)
                {
                    m_sCalcCol = "sd.cost_self * sd.qty";
                }
                else
                {
                    m_sCalcCol = "sd.cost_amt";
                }
            }

            // 체크전에 초기화 해줌 (체크된 채 다른 타입으로 변경시 TYPE 8 에서 문제줌)
            dataGrid1.ItemsSource = null;
            // Clearing the table here means an early return (query error or empty result) leaves
            // neither the grid nor m_dtTable holding the previous result.
            m_dtTable = null;
            // The wait cursor is restored after the query has run.
            this.Cursor = Cursors.Wait;

            // Builds the sale expression passed to the inner query. Without VAT, tot_amt 1100 and
            // vat 100 give 1000. Types 7 and 8 receive already-summed text; the other types
            // receive a per-row expression for the inner query to sum.
            if (chkAddVat.IsChecked == false)
            {
                if ((cmbType.SelectedIndex == 7) || (cmbType.SelectedIndex == 8))
                {
                    sVat = "sum(sd.tot_amt) - sum(sd.vat)";
                }
                else
                {
                    sVat = "sd.tot_amt - sd.vat";
                }
            }
            else
            {
                if ((cmbType.SelectedIndex == 7) || (cmbType.SelectedIndex == 8))
                {
                    sVat = "sum(sd.tot_amt)";
                }
                else
                {
                    sVat = "sd.tot_amt";
                }
            }

            sSql = "";
            // The outer SELECT reads the derived table "a" and computes per-unit values, profit
            // and rate from its sums.
            sSql = "SELECT";

            sSql += " a.cname";
            sSql += ", a.ecode";

            sSql += " ,a.code";
            sSql += " ,a.code1";
            sSql += " ,a.code2";
            sSql += " ,a.pce_bcode1";
            sSql += " ,a.pname";
            sSql += " ,a.pnorm";

            sSql += " ,a.unit";
            sSql += " ,a.pcname";

            sSql += " ,a.packqty, a.bowlpackqty";
            sSql += " ,a.sumboxqnt";
            sSql += " ,a.sumbowlqnt";
            sSql += " ,a.sumpceqnt";
            sSql += " ,a.sumqnt";

            // With the check box set, a cost of exactly -1 is shown as null in cost and ucost and
            // counted as 0 in prft. Each per-unit division uses 1 in place of a zero sumqnt. For
            // example, cost 500 with sumqnt 0 gives ucost 500 instead of a division by zero.
            if (chkMinusCostNullYn.IsChecked == true)
            {
                if (GVar.ConfigDB.AddonJejoPro == true)
                {
                    // Under AddonJejoPro, makeprice is added per unit to ucost and makeprice *
                    // sumqnt is added to cost and taken from prft. For example, cost 1000, sumqnt
                    // 10 and makeprice 20 give ucost 120 and cost 1200.
                    sSql += " ,IF((a.cost/ IF(a.sumqnt = 0, 1, a.sumqnt)) = -1, null, (a.cost/ IF(a.sumqnt = 0, 1, a.sumqnt))) + ";
                    sSql += " a.makeprice AS ucost";
                    sSql += " ,IF(a.cost = -1, null, a.cost) + ";
                    sSql += " (a.makeprice * IF(a.sumqnt = 0, 1, a.sumqnt)) AS cost";
                    sSql += " ,(a.sale - IF(a.cost = -1, 0, a.cost)) - ";
                    sSql += " (a.makeprice * IF(a.sumqnt = 0, 1, a.sumqnt)) AS prft";
                }
                else
                {
                    sSql += " ,IF((a.cost/ IF(a.sumqnt = 0, 1, a.sumqnt)) = -1, null, (a.cost/ IF(a.sumqnt = 0, 1, a.sumqnt))) AS ucost";

                    sSql += " ,IF(a.cost = -1, null, a.cost) as cost";

                    sSql += " ,(a.sale - IF(a.cost = -1, 0, a.cost)) AS prft";
                }
            }
            else
            {
                if (GVar.ConfigDB.AddonJejoPro == true)
                {
                    sSql += " ,(a.cost/IF(a.sumqnt = 0, 1, a.sumqnt)) + ";
                    sSql += " a.makeprice as ucost";

                    sSql += " ,a.cost + (a.makeprice * IF(a.sumqnt = 0, 1, a.sumqnt)) AS cost";
                    sSql += " ,(a.sale - a.cost)";
                    sSql += " - (a.makeprice * IF(a.sumqnt = 0, 1, a.sumqnt)) AS prft";
                }
                else
                {
                    sSql += " ,(a.cost/IF(a.sumqnt = 0, 1, a.sumqnt)) as ucost";

                    sSql += " ,a.cost";
                    sSql += " ,(a.sale - a.cost) as prft";
                }

                // The per-unit and total back-cost columns are selected only in this branch, so
                // they are absent when the -1-as-null option is checked.
                sSql += " ,(a.cost_amt_backf/IF(a.sumqnt = 0, 1, a.sumqnt)) as ucost_amt_backf";
                sSql += " ,(a.cost_amt_backf_novat/IF(a.sumqnt = 0, 1, a.sumqnt)) as ucost_amt_backf_novat";
                sSql += " ,(a.cost_amt_backa/IF(a.sumqnt = 0, 1, a.sumqnt)) as ucost_amt_backa";
                sSql += " ,(a.cost_amt_backa_novat/IF(a.sumqnt = 0, 1, a.sumqnt)) as ucost_amt_backa_novat";

                sSql += " ,a.cost_amt_backf";
                sSql += " ,a.cost_amt_backf_novat";
                sSql += " ,a.cost_amt_backa";
                sSql += " ,a.cost_amt_backa_novat";
            }

            // usale is the sale per unit, with the same zero-quantity guard: sale 3000 over sumqnt
            // 0 gives 3000.
            sSql += " ,(a.sale/IF(a.sumqnt = 0, 1, a.sumqnt)) as usale";

            sSql += " ,a.sale";

            sAdd = string.Empty;
            sSubtr = string.Empty;

            // sAdd adds manufacturing cost to every cost term in the rate formulas when
            // AddonJejoPro is on; otherwise it is empty and cost is used alone.
            if (GVar.ConfigDB.AddonJejoPro == true)
            {
                sAdd = " + (a.makeprice * IF(a.sumqnt = 0, 1, a.sumqnt))";
                sSubtr = " - (a.makeprice * IF(a.sumqnt = 0, 1, a.sumqnt))";
            }

            // Picks the rate by cmbPriPCT: 0 is margin on sale, 1 is markup on cost, 2 is sale
            // over cost and 3 is cost over sale, each as a percentage. With sale 1000 and cost 800
            // these give 20, 25, 125 and 80. Each result is multiplied by -1 when sale is
            // negative.
            if (chkMinusCostNullYn.IsChecked == true)
            {
                if (cmbPriPCT.SelectedIndex == 0)
                {
                    // For index 0, a sale of 0 gives 0 when cost is also 0 and -100 otherwise.
                    sSql += " ,IF(a.sale = 0, IF(a.cost" + sAdd + " = 0, 0, -100 * IF(a.sale < 0, -1, 1)), ((a.sale - (a.cost" + sAdd + ")) / IF(a.sale = 0, 1, a.sale)) * 100 * IF(a.sale < 0, -1, 1))";
                }
                else if (cmbPriPCT.SelectedIndex == 1)
                {
                    // In the -1-as-null branch a cost of -1 is treated as 0 when testing for zero,
                    // and a zero cost yields null instead of a division.
                    sSql += " ,IF(IF(a.cost = -1, 0, a.cost)" + sAdd + " = 0, null, ((a.sale - IF(a.cost = -1, 0, (a.cost" + sAdd + "))) / (a.cost" + sAdd + ")) * 100 * IF(a.sale < 0, -1, 1))";
                }
                else if (cmbPriPCT.SelectedIndex == 2)
                {
                    sSql += " ,IF(IF(a.cost = -1, 0, a.cost)" + sAdd + " = 0, null, (a.sale / (a.cost" + sAdd + ")) * 100 * IF(a.sale < 0, -1, 1))";
                }
                else if (cmbPriPCT.SelectedIndex == 3)
                {
                    sSql += " ,IF(a.sale = 0, null, ((IF(a.cost = -1, 0, a.cost)" + sAdd + ") / a.sale) * 100 * IF(a.sale < 0, -1, 1))";
                }
            }
            else
            {
                if (cmbPriPCT.SelectedIndex == 0)
                {
                    sSql += " ,IF(a.sale = 0, IF(a.cost" + sAdd + " = 0, 0, -100 * IF(a.sale < 0, -1, 1)), ((a.sale - (a.cost" + sAdd + ")) / IF(a.sale = 0, 1, a.sale)) * 100 * IF(a.sale < 0, -1, 1))";
                }
                else if (cmbPriPCT.SelectedIndex == 1)
                {
                    sSql += " ,IF(a.cost" + sAdd + " = 0, null, ((a.sale - (a.cost" + sAdd + ")) / (a.cost" + sAdd + ")) * 100 * IF(a.sale < 0, -1, 1))";
                }
                else if (cmbPriPCT.SelectedIndex == 2)
                {
                    sSql += " ,IF(a.cost" + sAdd + " = 0, null, (a.sale / (a.cost" + sAdd + ")) * 100 * IF(a.sale < 0, -1, 1))";
                }
                else if (cmbPriPCT.SelectedIndex == 3)
                {
                    sSql += " ,IF(a.sale = 0, null, ((a.cost" + sAdd + ") / a.sale) * 100 * IF(a.sale < 0, -1, 1))";
                }
            }
            // One alias closes whichever rate expression was appended above.
            sSql += " as rate";
            sSql += " ,a.buy_dcrate";

            sSql += " ,a.remarks ";
            sSql += " ,a.remarks_det ";

            sSql += " ,a.makername ";
            sSql += " ,a.baseprice ";

            // Each conditional column below must be produced by the chosen GetTypeSQL_n under the
            // same condition, or the outer query refers to a column that "a" lacks.
            if (GVar.ConfigDB.AddonMarsaYn == true)
            {
                sSql += " , a.buyprice, a.boxbuyprice";
            }

            // midx and seq are read only for type 0 in order type 0, which also sorts by them.
            if (cmbType.SelectedIndex == 0 && cmbOrderType.SelectedIndex == 0)
            {
                sSql += " , a.midx, a.seq ";
            }

            if (GVar.ConfigDB.AddonBoxPrice == true && cmbType.SelectedIndex == 0)
            {
                sSql += ", a.box_price";
            }

            if (cmbType.SelectedIndex == 0)
            {
                sSql += " , a.midx_s";
            }

            if (bool.Parse(GVar.ConfigDB.GetValue("수동원가변경", GVar.IsDefaultCostSelfValue.ToString())) == true)
            {
                sSql += " , a.cost_self";
            }

            // Deal date and customer columns exist only for types 0, 2 and 8; the month types 9
            // and 10 do not select them.
            if (cmbType.SelectedIndex == 0 || cmbType.SelectedIndex == 2 || cmbType.SelectedIndex == 8)
            {
                sSql += " , a.dealdate, a.comp_name, a.comp_alias";
            }

            if (m_bProjectUseYn == true)
            {
                if (cmbType.SelectedIndex == 0)
                {
                    sSql += ", a.const_name";
                }
            }

            if (cmbType.SelectedIndex == 0)
            {
                sSql += ", a.cust_buy_name";
            }

            if (cmbType.SelectedIndex == 0 || cmbType.SelectedIndex == 2 || cmbType.SelectedIndex == 8)
            {
                sSql += ", a.cust_code1, a.cust_code2";
            }

            // prod_wt is read only for types 0 through 6.
            if (cmbType.SelectedIndex == 0 
                || cmbType.SelectedIndex == 1 
                || cmbType.SelectedIndex == 2 
                || cmbType.SelectedIndex == 3 
                || cmbType.SelectedIndex == 4 
                || cmbType.SelectedIndex == 5
                || cmbType.SelectedIndex == 6
                )
            {
                sSql += ", a.prod_wt";
            }

            // Opens the derived table that each GetTypeSQL_n closes with " ) AS a".
            sSql += " FROM ";
            sSql += " ( ";
            sSql += " SELECT ";
            // Appends the inner query for the selected type, then its ORDER BY. For most types,
            // rdoOrdBy_Name chooses ordering by name or by code.
            switch (cmbType.SelectedIndex)
            {
                case 0:
                    sSql += GetTypeSQL_0(sVat);

                    // For type 0 with AddonMarsaYn, a copy of the query is kept in m_sRenewSql
                    // before ORDER BY is appended.
                    if (GVar.ConfigDB.AddonMarsaYn == true)
                    {
                        m_sRenewSql = string.Empty;
                        m_sRenewSql = sSql;
                    }

                    if (cmbOrderType.SelectedIndex == 0)
                    {
                        sSql += " ORDER BY a.dealdate, a.ccode, a.midx, a.seq, a.code";
                    }
                    else
                    {
                        sSql += " ORDER BY a.ccode, a.dealdate, a.code";
                    }
                    break;

                case 1:
                    sSql += GetTypeSQL_1(sVat);

                    if (rdoOrdBy_Name.IsChecked == true)
                    {
                        sSql += " ORDER BY a.pname, a.pnorm";
                    }
                    else
                    {
                        sSql += " ORDER BY a.code1";
                    }
                    break;

                case 2:
                    sSql += GetTypeSQL_2(sVat);

                    if (rdoOrdBy_Name.IsChecked == true)
                    {
                        sSql += " ORDER BY a.comp_alias, a.ccode1, a.pname, a.pnorm";
                    }
                    else
                    {
                        sSql += " ORDER BY a.ccode1, a.code1";
                    }
                    break;

                case 3:
                    sSql += GetTypeSQL_3(sVat);

                    if (rdoOrdBy_Name.IsChecked == true)
                    {
                        sSql += " ORDER BY a.cname, a.pname, a.pnorm";
                    }
                    else
                    {
                        sSql += " ORDER BY a.cname, a.code1";
                    }
                    break;

                case 4:
                    sSql += GetTypeSQL_4(sVat);

                    if (rdoOrdBy_Name.IsChecked == true)
                    {
                        sSql += " ORDER BY a.cname, a.pname, a.pnorm";
                    }
                    else
                    {
                        sSql += " ORDER BY a.cname, a.code1";
                    }
                    break;
                case 5:
                    sSql += GetTypeSQL_5(sVat);

                    if (rdoOrdBy_Name.IsChecked == true)
                    {
                        sSql += " ORDER BY a.cname, a.prod_cate_code,  a.pname, a.pnorm";
                    }
                    else
                    {
                        sSql += " ORDER BY a.prod_cate_code, a.code1";
                    }
                    break;

                case 6:
                    sSql += GetTypeSQL_6(sVat);

                    if (rdoOrdBy_Name.IsChecked == true)
                    {
                        sSql += " ORDER BY a.cname, a.pname, a.pnorm";
                    }
                    else
                    {
                        sSql += " ORDER BY a.cname, a.code1";
                    }
                    break;

                case 7:
                    sSql += GetTypeSQL_7(sVat);
                    
                    if (rdoOrdBy_Name.IsChecked == true)
                    {
                        sSql += " ORDER BY a.cname";
                    }
                    else
                    {
                        sSql += " ORDER BY LEFT(a.pccode, 4)";
                    }
                    break;

                case 8:
                    sSql += GetTypeSQL_8(sVat);
                    
                    if (rdoOrdBy_Name.IsChecked == true)
                    {
                        sSql += " ORDER BY a.comp_alias, a.ccode1";
                    }
                    else
                    {
                        sSql += " ORDER BY a.ccode1";
                    }
                    break;
                case 9:
                    sSql += GetTypeSQL_9(sVat);

                    sSql += " ORDER BY a.dealdate";
                    break;
                case 10:
                    sSql += GetTypeSQL_10(sVat);

                    // Sorting by cname orders the month labels, with the customer text after the
                    // month when a customer filter is set.
                    sSql += " ORDER BY cname";
                    break;
            }

            try
            {
                // On an exception GMod.ExceptionCommon handles it and the method returns, leaving
                // the grid cleared.
                m_dtTable = GVar.Db.GetDataTable(sSql, true, false);
            }
            catch (Exception ex)
            {
                GMod.ExceptionCommon(ex);

                return;
            }

            this.Cursor = Cursors.Arrow;

            // For type 7 an empty result shows up as one row whose sumqnt is null; every other
            // type is treated as empty only at zero rows. In both cases the sum grid is cleared
            // and a no-rows message is shown.
            if (cmbType.SelectedIndex == 7)
            {
                if (m_dtTable.Rows.Count == 1)
                {
                    if (m_dtTable.Rows[0]["sumqnt"] == DBNull.Value)
                    {
                        m_dtTable_Sum = null;
                        dataGrid_Sum.ItemsSource = m_dtTable_Sum;

                        FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);

                        return;
                    }
                }
            }
            else
            {
                if (m_dtTable.Rows.Count == 0)
                {
                    m_dtTable_Sum = null;
                    dataGrid_Sum.ItemsSource = m_dtTable_Sum;

                    FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false, 1000);

                    return;
                }
            }

            // dataGrid1 is bound here, before the total rows are added below.
            dataGrid1.ItemsSource = m_dtTable;

            //하단 합계


            if (m_dtTable.Rows.Count > 0)
            {
                this.Cursor = Cursors.Wait;

                // Only these columns are summed in the total rows. Per-unit values and the rate
                // are not summed.
                string[] scolSum = { "sumboxqnt", "sumbowlqnt", "sumpceqnt", "sumqnt", "cost", "sale", "prft", "cost_amt_backf", "cost_amt_backf_novat", "cost_amt_backa", "cost_amt_backa_novat" };

                string scol = "cname";

                // Types 8, 9 and 10 get only a grand total. The others also get a subtotal per
                // cname, unless the 소계생략 option is true.
                if (cmbType.SelectedIndex == 8 || cmbType.SelectedIndex == 9 || cmbType.SelectedIndex == 10)
                {
                    dataGrid1.AddGrandTotalSummaryRow(m_dtTable, scol, scolSum, Properties.Resources.Str04450, "cname");
                }
                else
                {
                    if (bool.Parse(m_cfgForm.GetValue("영업이익현황_소계생략", "False")) == false)
                    {
                        dataGrid1.AddSubTotalRowSingleIndicate(m_dtTable, scol, scolSum, Properties.Resources.Str04549, "cname", true);
                    }

                    dataGrid1.AddGrandTotalSummaryRow(m_dtTable, scol, scolSum, Properties.Resources.Str04450, "cname");
                }

                // Runs after the total rows have been added to m_dtTable.
                CalcAvgrate_Mast();

                if (chkCashBook.IsChecked == true)
                {
                    ViewCashBook();
                }

                this.Cursor = Cursors.Arrow;

                FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC, false, 1000);
            }

            this.Cursor = Cursors.Wait;
            // SetFloorGrid runs on every path that gets past the empty-result checks.
            SetFloorGrid();
            this.Cursor = Cursors.Arrow;

        }

        #endregion 조회화면 갱신

        #region 컨트롤 이벤트

        /// <summary>
        /// Closes the window on first render when the user lacks view-or-use authority for this
        /// type; otherwise focus moves to the date picker.
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e)
        {
            if (GVar.Auth.CheckAuth(this.GetType().Name, AuthorityType.VIEW_OR_USE, false, true, true) == false)
            {
                Close();
                return;
            }

            dtpDate.Focus();
        }


        #region DataGrid 데이터 검색창

        /// <summary>
        /// Once the product finder returns, a simulated click on btnQuery reruns the report; the
        /// succ flag is not checked.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ)
        {
            btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        // 활성화시
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            // Chooses the finder window by PC config. 코파스상품검색창호출 takes precedence over 상품검색창약식호출,
            // and the plain finder is used when both are false. The current Parms are recognised
            // by their ToString type name, and new multi-select parameters for the selected office
            // are made only when the current ones belong to another finder, so matching parameters
            // are kept as they are.
            int ocode = (int)cmbOffice.SelectedValue;
            bool bDalvazoLoad = bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False"));

            if (bDalvazoLoad == true)
            {
                if ((fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params") || (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params"))
                {
                    ProductDalvazoFindWindow.Params p = new ProductDalvazoFindWindow.Params("");
                    p.IsAllowMultiSelect = true;
                    p.IsMultiQtyView = false;
                    p.Ocode = ocode;
                    fbProduct.Parms = p;
                }
            }
            else
            {
                bool bInformalLoad = bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False"));

                if (bInformalLoad == true)
                {
                    if ((fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params") || (fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params"))
                    {
                        ProductInformalFindWindow.Params p = new ProductInformalFindWindow.Params("");
                        p.IsAllowMultiSelect = true;
                        p.IsMultiQtyView = false;
                        p.Ocode = ocode;
                        fbProduct.Parms = p;

                    }
                }
                else
                {
                    if ((fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params") || (fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params"))
                    {
                        ProductFindWindow.Params p = new ProductFindWindow.Params("");
                        p.IsAllowMultiSelect = true;
                        p.IsMultiQtyView = false;
                        p.Ocode = ocode;
                        fbProduct.Parms = p;
                    }
                }
            }
        }

        #endregion DataGrid 데이터 검색창


        #endregion 컨트롤 이벤트

        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
