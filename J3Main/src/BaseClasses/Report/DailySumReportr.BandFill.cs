/*
 * Fills the bands of a DevExpress daily summary report from four DataTables: purchases (buy),
 * sales, income and outlay. The detail setup methods bind each table to its cells with a
 * thousands-separator number format. They remove header and detail columns whose print options in
 * m_Items are false, and blank cells whose configured width is below 10. SetDetail does this with
 * hard-coded option keys; SetDetail2 does it by index through parallel key and cell arrays, and
 * also hides a whole table when none of its widths reaches 10. The BeforePrint handler attaches
 * red-text rules for negative values, and SetPageFooter writes twelve footer totals.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraEditors;
using MjWpfForms;

namespace J3Main.BaseClasses.Report
{
    /// <summary>
    /// 일계표(기본적인) 보고서
    /// </summary>
    public partial class DailySumReportr : DevExpress.XtraReports.UI.XtraReport
    {

        /// <summary>
        /// Attaches a negative-value formatting rule to each numeric cell. salenumericColumn and
        /// saleDetailName are walked in step through idx, so saleDetailName must hold at least as
        /// many entries as salenumericColumn. Each name is used twice: the bare name for the
        /// purchase cell bound to buyDatatable, and the name plus "2" for the sales cell bound to
        /// saleDatatable. For income and outlay, the same string serves as both the column name and
        /// the control name. Each run adds fresh rules to the sheet and to the cells.
        /// </summary>
        private void DailySumReportr_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            int idx = 0;

            foreach (var ID in salenumericColumn)
            {
                string cname = saleDetailName[idx];
                // A cell that is not found, or is not an XRTableCell, comes back as null;
                // FormattingRuleAdd then skips it without creating a rule.
                var field = FindControl(cname, false) as XRTableCell;
                FormattingRuleAdd(buyDatatable, ID, field);

                var field2 = FindControl(cname+"2", false) as XRTableCell;
                FormattingRuleAdd(saleDatatable, ID, field2);
                idx++;
            }
            foreach (var name in incomeNumericColumn)
            {
                var field = FindControl(name, false) as XRTableCell;
                FormattingRuleAdd(incomeDatatable, name, field);
            }
            foreach (var name in outlayNumericColumn)
            {
                var field = FindControl(name, false) as XRTableCell;
                FormattingRuleAdd(outlayDatatable, name, field);
            }
        }


        /// <summary>
        /// Builds one rule per cell that colours the text red when the given column is negative;
        /// for example, columnName "cash" gives the condition "cash &lt; 0". The rule is registered
        /// in the report's FormattingRuleSheet and also attached to the cell. A null cell returns
        /// before any rule is created, so the sheet gains nothing for missing cells.
        /// </summary>
        private void FormattingRuleAdd(DataTable dt, string columnName, XRTableCell cellName)
        {
            if (cellName == null) return;
            var formattingRule = new FormattingRule();
            FormattingRuleSheet.Add(formattingRule);
            formattingRule.DataSource = dt;
            // The rule reads the same DataMember as the report itself, and its DataSource is the
            // table passed in.
            formattingRule.DataMember = this.DataMember;
            formattingRule.Condition = string.Concat(columnName, " < 0");
            formattingRule.Formatting.ForeColor = Color.Red;
            cellName.FormattingRules.Add(formattingRule);
        }



        /// <summary>
        /// Binds all four tables and then removes or blanks columns through a fixed chain of option
        /// checks. Some option pairs jointly control one income/outlay column, so the order of the
        /// nested checks matters.
        /// </summary>
        private void SetDetail()
        {
            //매입내역
            if (!GVar.Auth.IsShowBuyPrice)
            {
                // When the user may not see purchase prices, sumtot and sumdc are set to DBNull in
                // every purchase row, so those bound cells print empty. This changes the shared
                // buyDatatable in place, and a null or empty table is left untouched.
                if (buyDatatable != null
                    && buyDatatable.Rows.Count > 0)
                {
                    foreach (DataRow dr in buyDatatable.Rows)
                    {
                        dr["sumtot"] = DBNull.Value;
                        dr["sumdc"] = DBNull.Value;
                    }
                }
            }

            buyTable_Report.DataSource = buyDatatable;
            // The unboxing cast needs a bool value stored under this key. The option chooses
            // between the short alias and the full name for the counterparty column.
            if ((bool)m_Items["일계표_매입/매출처약칭사용"])
                d_cname.DataBindings.Add("Text", buyDatatable, "comp_alias");
            else
                d_cname.DataBindings.Add("Text", buyDatatable, "comp_name");
            // The format shows thousands separators and up to five optional decimals. For example,
            // 1234567.5 prints as "1,234,567.5", 1000 prints as "1,000", and DBNull prints as
            // empty text.
            d_sale.DataBindings.Add("Text", buyDatatable, "sumtot", "{0:#,##0.#####}");
            d_dc.DataBindings.Add("Text", buyDatatable, "sumdc", "{0:#,##0.#####}");
            d_cash.DataBindings.Add("Text", buyDatatable, "cash", "{0:#,##0.#####}");
            d_bank.DataBindings.Add("Text", buyDatatable, "bank", "{0:#,##0.#####}");
            d_card.DataBindings.Add("Text", buyDatatable, "credit", "{0:#,##0.#####}");
            d_bill.DataBindings.Add("Text", buyDatatable, "bill", "{0:#,##0.#####}");
            d_totrecv.DataBindings.Add("Text", buyDatatable, "totrecv", "{0:#,##0.#####}");
            d_sangge.DataBindings.Add("Text", buyDatatable, "sangge", "{0:#,##0.#####}");

            //매출내역
            saleTable_Report.DataSource = saleDatatable;
            if ((bool)m_Items["일계표_매입/매출처약칭사용"])
                d_cname2.DataBindings.Add("Text", saleDatatable, "comp_alias");
            else
                d_cname2.DataBindings.Add("Text", saleDatatable, "comp_name");
            d_sale2.DataBindings.Add("Text", saleDatatable, "sumtot", "{0:#,##0.#####}");
            d_dc2.DataBindings.Add("Text", saleDatatable, "sumdc", "{0:#,##0.#####}");
            d_cash2.DataBindings.Add("Text", saleDatatable, "cash", "{0:#,##0.#####}");
            d_bank2.DataBindings.Add("Text", saleDatatable, "bank", "{0:#,##0.#####}");
            d_card2.DataBindings.Add("Text", saleDatatable, "credit", "{0:#,##0.#####}");
            d_bill2.DataBindings.Add("Text", saleDatatable, "bill", "{0:#,##0.#####}");
            d_totrecv2.DataBindings.Add("Text", saleDatatable, "totrecv", "{0:#,##0.#####}");
            d_sangge2.DataBindings.Add("Text", saleDatatable, "sangge", "{0:#,##0.#####}");

            //입금내역
            incomeTable_Report.DataSource = incomeDatatable;
            // The income and outlay name columns take no format string, so their text is shown as
            // stored.
            income_acntname.DataBindings.Add("Text", incomeDatatable, "acntname");
            income_1_d.DataBindings.Add("Text", incomeDatatable, "accountname");
            income_cash.DataBindings.Add("Text", incomeDatatable, "income_cash", "{0:#,##0.#####}");
            income_bank.DataBindings.Add("Text", incomeDatatable, "income_bank", "{0:#,##0.#####}");
            income_card.DataBindings.Add("Text", incomeDatatable, "income_card", "{0:#,##0.#####}");
            income_tot.DataBindings.Add("Text", incomeDatatable, "income_tot", "{0:#,##0.#####}");

            //출금내역
            outlayTable_Report.DataSource = outlayDatatable;
            outlay_acntname.DataBindings.Add("Text", outlayDatatable, "acntname");
            outlay_1_d.DataBindings.Add("Text", outlayDatatable, "accountname");
            outlay_cash.DataBindings.Add("Text", outlayDatatable, "outlay_cash", "{0:#,##0.#####}");
            outlay_bank.DataBindings.Add("Text", outlayDatatable, "outlay_bank", "{0:#,##0.#####}");
            outlay_card.DataBindings.Add("Text", outlayDatatable, "outlay_card", "{0:#,##0.#####}");
            outlay_tot.DataBindings.Add("Text", outlayDatatable, "outlay_tot", "{0:#,##0.#####}");

            

            // Each header cell in an _H table is deleted together with its detail cell in the
            // matching _D table, which keeps headers aligned over values. xrTable1 and xrTable2
            // are the income header and detail, and xrTable4 and xrTable3 are the outlay header
            // and detail. The name option also removes the acntname column from the income and
            // outlay tables.
            if (!(bool)m_Items["일계표(일반)_매입처인쇄"])
            {
                buyTable_H.DeleteColumn(ph_cname); buyTable_D.DeleteColumn(d_cname);
                saleTable_H.DeleteColumn(ph_cname2); saleTable_D.DeleteColumn(d_cname2);

                xrTable1.DeleteColumn(income_acntname_H); xrTable2.DeleteColumn(income_acntname);
                xrTable4.DeleteColumn(outlay_acntname_H); xrTable3.DeleteColumn(outlay_acntname);
            }

            if (!(bool)m_Items["일계표(일반)_매입금액인쇄"])
            {
                buyTable_H.DeleteColumn(ph_sale); buyTable_D.DeleteColumn(d_sale);
                saleTable_H.DeleteColumn(ph_sale2); saleTable_D.DeleteColumn(d_sale2);

                // The income_1 and outlay_1 columns, which display accountname, are removed only
                // when both the amount option and the D/C option are false.
                if (!(bool)m_Items["일계표(일반)_D/C금액인쇄"])
                {
                    xrTable1.DeleteColumn(income_1); xrTable2.DeleteColumn(income_1_d);
                    xrTable4.DeleteColumn(outlay_1); xrTable3.DeleteColumn(outlay_1_d);
                }
            }
            // A width below 10 keeps the column but empties its header and detail text, so the
            // column still takes space. Index 1 covers the amount column in all four tables.
            if (m_CellWidth[1] < 10)
            {
                ph_sale.Text = ""; d_sale.Text = "";
                ph_sale2.Text = ""; d_sale2.Text = "";

                income_1.Text = ""; income_1_d.Text = "";
                outlay_1.Text = ""; outlay_1_d.Text = "";
            }


            // The D/C columns depend only on their own option, regardless of whether the amount
            // columns were removed above.
            if (!(bool)m_Items["일계표(일반)_D/C금액인쇄"])
            {
                buyTable_H.DeleteColumn(ph_dc); buyTable_D.DeleteColumn(d_dc);
                saleTable_H.DeleteColumn(ph_dc2); saleTable_D.DeleteColumn(d_dc2);
            }

            if (m_CellWidth[2] < 10)
            {
                ph_dc.Text = ""; d_dc.Text = "";
                ph_dc2.Text = ""; d_dc2.Text = "";
            }


            if (!(bool)m_Items["일계표(일반)_현금지불인쇄"])
            {
                buyTable_H.DeleteColumn(ph_cash); buyTable_D.DeleteColumn(d_cash);
                saleTable_H.DeleteColumn(ph_cash2); saleTable_D.DeleteColumn(d_cash2);
               
                xrTable1.DeleteColumn(income_cash_H); xrTable2.DeleteColumn(income_cash);
                xrTable4.DeleteColumn(outlay_cash_H); xrTable3.DeleteColumn(outlay_cash);
            }

            if (!(bool)m_Items["일계표(일반)_통장지불인쇄"])
            {
                buyTable_H.DeleteColumn(ph_bank); buyTable_D.DeleteColumn(d_bank);
                saleTable_H.DeleteColumn(ph_bank2); saleTable_D.DeleteColumn(d_bank2);
             
                xrTable1.DeleteColumn(income_bank_H); xrTable2.DeleteColumn(income_bank);
                xrTable4.DeleteColumn(outlay_bank_H); xrTable3.DeleteColumn(outlay_bank);
            }
            if (!(bool)m_Items["일계표(일반)_카드지불인쇄"])
            {
                buyTable_H.DeleteColumn(ph_card); buyTable_D.DeleteColumn(d_card);
                saleTable_H.DeleteColumn(ph_card2); saleTable_D.DeleteColumn(d_card2);

                xrTable1.DeleteColumn(income_card_H); xrTable2.DeleteColumn(income_card);
                xrTable4.DeleteColumn(outlay_card_H); xrTable3.DeleteColumn(outlay_card);
            }

            // The same option removes the bill columns from the purchase and sales tables, but the
            // income_tot and outlay_tot columns from the income and outlay tables.
            if (!(bool)m_Items["일계표(일반)_기타지불인쇄"])
            {
                buyTable_H.DeleteColumn(ph_bill); buyTable_D.DeleteColumn(d_bill);
                saleTable_H.DeleteColumn(ph_bill2); saleTable_D.DeleteColumn(d_bill2);

                xrTable1.DeleteColumn(income_tot_H); xrTable2.DeleteColumn(income_tot);
                xrTable4.DeleteColumn(outlay_tot_H); xrTable3.DeleteColumn(outlay_tot);
            }


           
            // income_2 and outlay_2 are removed only when both the payment-total option and the
            // set-off option are false.
            if (!(bool)m_Items["일계표(일반)_지불합계인쇄"])
            {
                buyTable_H.DeleteColumn(ph_totrecv); buyTable_D.DeleteColumn(d_totrecv);
                saleTable_H.DeleteColumn(ph_totrecv2); saleTable_D.DeleteColumn(d_totrecv2);

                if (!(bool)m_Items["일계표(일반)_상계금액인쇄"])
                {
                    xrTable1.DeleteColumn(income_2); xrTable2.DeleteColumn(income_2_d);
                    xrTable4.DeleteColumn(outlay_2_H); xrTable3.DeleteColumn(outlay_2_d);
                }
            }
              

            if (!(bool)m_Items["일계표(일반)_상계금액인쇄"])
            {
                buyTable_H.DeleteColumn(ph_sangge); buyTable_D.DeleteColumn(d_sangge);
                saleTable_H.DeleteColumn(ph_sangge2); saleTable_D.DeleteColumn(d_sangge2);
            }

            
        }


        /// <summary>
        /// Performs the same bindings as SetDetail, then handles column removal by index through
        /// parallel arrays. Each flag array m_DeleteColumn through m_DeleteColumn4 records which
        /// indexes were removed.
        /// </summary>
        private void SetDetail2()
        {
            
            //매입내역
            if (!GVar.Auth.IsShowBuyPrice)
            {
                if (buyDatatable != null
                    && buyDatatable.Rows.Count > 0)
                {
                    foreach (DataRow dr in buyDatatable.Rows)
                    {
                        dr["sumtot"] = DBNull.Value;
                        dr["sumdc"] = DBNull.Value;
                    }
                }
            }

            buyTable_Report.DataSource = buyDatatable;
            if ((bool)m_Items["일계표_매입/매출처약칭사용"])
                d_cname.DataBindings.Add("Text", buyDatatable, "comp_alias");
            else
                d_cname.DataBindings.Add("Text", buyDatatable, "comp_name");
            d_sale.DataBindings.Add("Text", buyDatatable, "sumtot", "{0:#,##0.#####}");
            d_dc.DataBindings.Add("Text", buyDatatable, "sumdc", "{0:#,##0.#####}");
            d_cash.DataBindings.Add("Text", buyDatatable, "cash", "{0:#,##0.#####}");
            d_bank.DataBindings.Add("Text", buyDatatable, "bank", "{0:#,##0.#####}");
            d_card.DataBindings.Add("Text", buyDatatable, "credit", "{0:#,##0.#####}");
            d_bill.DataBindings.Add("Text", buyDatatable, "bill", "{0:#,##0.#####}");
            d_totrecv.DataBindings.Add("Text", buyDatatable, "totrecv", "{0:#,##0.#####}");
            d_sangge.DataBindings.Add("Text", buyDatatable, "sangge", "{0:#,##0.#####}");

            //매출내역
            saleTable_Report.DataSource = saleDatatable;
            if ((bool)m_Items["일계표_매입/매출처약칭사용"])
                d_cname2.DataBindings.Add("Text", saleDatatable, "comp_alias");
            else
                d_cname2.DataBindings.Add("Text", saleDatatable, "comp_name");
            d_sale2.DataBindings.Add("Text", saleDatatable, "sumtot", "{0:#,##0.#####}");
            d_dc2.DataBindings.Add("Text", saleDatatable, "sumdc", "{0:#,##0.#####}");
            d_cash2.DataBindings.Add("Text", saleDatatable, "cash", "{0:#,##0.#####}");
            d_bank2.DataBindings.Add("Text", saleDatatable, "bank", "{0:#,##0.#####}");
            d_card2.DataBindings.Add("Text", saleDatatable, "credit", "{0:#,##0.#####}");
            d_bill2.DataBindings.Add("Text", saleDatatable, "bill", "{0:#,##0.#####}");
            d_totrecv2.DataBindings.Add("Text", saleDatatable, "totrecv", "{0:#,##0.#####}");
            d_sangge2.DataBindings.Add("Text", saleDatatable, "sangge", "{0:#,##0.#####}");

            //입금내역
            incomeTable_Report.DataSource = incomeDatatable;
            income_acntname.DataBindings.Add("Text", incomeDatatable, "acntname");
            income_1_d.DataBindings.Add("Text", incomeDatatable, "accountname");
            income_cash.DataBindings.Add("Text", incomeDatatable, "income_cash", "{0:#,##0.#####}");
            income_bank.DataBindings.Add("Text", incomeDatatable, "income_bank", "{0:#,##0.#####}");
            income_card.DataBindings.Add("Text", incomeDatatable, "income_card", "{0:#,##0.#####}");
            income_tot.DataBindings.Add("Text", incomeDatatable, "income_tot", "{0:#,##0.#####}");

            //출금내역
            outlayTable_Report.DataSource = outlayDatatable;
            outlay_acntname.DataBindings.Add("Text", outlayDatatable, "acntname");
            outlay_1_d.DataBindings.Add("Text", outlayDatatable, "accountname");
            outlay_cash.DataBindings.Add("Text", outlayDatatable, "outlay_cash", "{0:#,##0.#####}");
            outlay_bank.DataBindings.Add("Text", outlayDatatable, "outlay_bank", "{0:#,##0.#####}");
            outlay_card.DataBindings.Add("Text", outlayDatatable, "outlay_card", "{0:#,##0.#####}");
            outlay_tot.DataBindings.Add("Text", outlayDatatable, "outlay_tot", "{0:#,##0.#####}");
            
            // Purchase and sales use indexes 0 to 8, and income and outlay use only 0 to 5. The
            // key and cell arrays must therefore be at least 9 and 6 long respectively. Each
            // sItemsKey entry pairs with the header and detail cells at the same index.
            for (int i = 0; i < 9; i++)
            {
                if (!(bool)m_Items[sItemsKey[i]])
                {
                    buyTable_H.DeleteColumn(xRTableCellKey_H[i]);
                    buyTable_D.DeleteColumn(xRTableCellKey_D[i]);
                    m_DeleteColumn[i] = true;
                }
                if (!(bool)m_Items[sItemsKey2[i]])
                {
                    saleTable_H.DeleteColumn(xRTableCellKey_H2[i]);
                    saleTable_D.DeleteColumn(xRTableCellKey_D2[i]);
                    m_DeleteColumn2[i] = true;
                }
                if (i < 6)
                {
                    if (!(bool)m_Items[sItemsKey3[i]])
                    {
                        xrTable1.DeleteColumn(xRTableCellKey_H3[i]);
                        xrTable2.DeleteColumn(xRTableCellKey_D3[i]);
                        m_DeleteColumn3[i] = true;
                    }
                    if (!(bool)m_Items[sItemsKey4[i]])
                    {
                        xrTable4.DeleteColumn(xRTableCellKey_H4[i]);
                        xrTable3.DeleteColumn(xRTableCellKey_D4[i]);
                        m_DeleteColumn4[i] = true;
                    }
                }
            }

            // chk counts the widths of at least 10. Index 0 has no blanking case but is still
            // counted, so a wide index 0 alone keeps the table visible.
            int chk = 0;
            for (int i = 0; i < m_CellWidth.Length; i++)
            {
                //컬럼 숨김에 따른 숨김
                if (m_CellWidth[i] < 10)
                {
                    switch (i)
                    {
                        case 1: ph_sale.Text = ""; d_sale.Text = ""; break;
                        case 2: ph_dc.Text = ""; d_dc.Text = ""; break;
                        case 3: ph_cash.Text = ""; d_cash.Text = ""; break;
                        case 4: ph_bank.Text = ""; d_bank.Text = ""; break;
                        case 5: ph_card.Text = ""; d_card.Text = ""; break;
                        case 6: ph_bill.Text = ""; d_bill.Text = ""; break;
                        case 7: ph_totrecv.Text = ""; d_totrecv.Text = ""; break;
                        case 8: ph_sangge.Text = ""; d_sangge.Text = ""; break;
                    }
                }
                else
                {
                    chk++;
                }
            }
            // When no width reaches 10, the whole purchase table is hidden instead of printing
            // blank cells. For example, widths {0, 5, 8, 0, 0, 0, 0, 0, 0} leave chk at 0, while
            // any single 10 keeps the table.
            if(chk == 0)
            {
                this.buyTable_Report.Visible = false;
            }
            // chk is reset so that the next table starts its count from zero.
            chk = 0;



            // Sales uses the same index-to-column mapping as purchases, applied to the cells
            // suffixed with 2.
            for (int i = 0; i < m_CellWidth2.Length; i++)
            {
                //컬럼 숨김에 따른 숨김
                if (m_CellWidth2[i] < 10)
                {
                    switch (i)
                    {
                        case 1: ph_sale2.Text = ""; d_sale2.Text = ""; break;
                        case 2: ph_dc2.Text = ""; d_dc2.Text = ""; break;
                        case 3: ph_cash2.Text = ""; d_cash2.Text = ""; break;
                        case 4: ph_bank2.Text = ""; d_bank2.Text = ""; break;
                        case 5: ph_card2.Text = ""; d_card2.Text = ""; break;
                        case 6: ph_bill2.Text = ""; d_bill2.Text = ""; break;
                        case 7: ph_totrecv2.Text = ""; d_totrecv2.Text = ""; break;
                        case 8: ph_sangge2.Text = ""; d_sangge2.Text = ""; break;
                    }
                }
                else
                {
                    chk++;
                }
            }
            if (chk == 0)
            {
                this.saleTable_Report.Visible = false;
            }
            chk = 0;



            // For income, index 1 is the accountname column, indexes 2 to 4 are cash, bank and
            // card, and index 5 is income_2.
            for (int i = 0; i < m_CellWidth3.Length; i++)
            {
                //컬럼 숨김에 따른 숨김
                if (m_CellWidth3[i] < 10)
                {
                    switch (i)
                    {
                        case 1: income_1.Text = ""; income_1_d.Text = ""; break;
                        case 2: income_cash_H.Text = ""; income_cash.Text = ""; break;
                        case 3: income_bank_H.Text = ""; income_bank.Text = ""; break;
                        case 4: income_card_H.Text = ""; income_card.Text = ""; break;
                        case 5: income_2.Text = ""; income_2_d.Text = ""; break;
                    }
                }
                else
                {
                    chk++;
                }
            }

            // An income table with no width of at least 10 is hidden as a whole.
            if (chk == 0)
            {
                this.incomeTable_Report.Visible = false;
            }
            chk = 0;

            // Outlay mirrors income, and case 5 clears outlay_2_H with outlay_2_d.
            for (int i = 0; i < m_CellWidth4.Length; i++)
            {
                //컬럼 숨김에 따른 숨김
                if (m_CellWidth4[i] < 10)
                {
                    switch (i)
                    {
                        case 1: outlay_1.Text = ""; outlay_1_d.Text = ""; break;
                        case 2: outlay_cash_H.Text = ""; outlay_cash.Text = ""; break;
                        case 3: outlay_bank_H.Text = ""; outlay_bank.Text = ""; break;
                        case 4: outlay_card_H.Text = ""; outlay_card.Text = ""; break;
                        case 5: outlay_2_H.Text = ""; outlay_2_d.Text = ""; break;
                    }
                }
                else
                {
                    chk++;
                }
            }
            if (chk == 0)
            {
                this.outlayTable_Report.Visible = false;
            }
            chk = 0;
        }



        /// <summary>
        /// Writes twelve footer values in groups of three per category: the day, the previous day,
        /// and the all column. The groups run in the order cash, bank, unpaid and arrear. txt must
        /// hold at least 12 entries; a shorter array throws once the index runs past its end, after
        /// the earlier fields are already set.
        /// </summary>
        private void SetPageFooter(string[] txt)
        {


            txtThedayCash.Text = txt[0];
            txtLastdayCash.Text = txt[1];
            txtAllCash.Text = txt[2];

            txtThedayBank.Text = txt[3];
            txtLastdayBank.Text = txt[4];
            txtAllBank.Text = txt[5];

            txtThedayUnpaid.Text = txt[6];
            txtLastdayUnpaid.Text = txt[7];
            txtAllUnpaid.Text = txt[8];

            txtThedayArrear.Text = txt[9];
            txtLastdayArrear.Text = txt[10];
            txtAllArrear.Text = txt[11];
        }


    }
}
