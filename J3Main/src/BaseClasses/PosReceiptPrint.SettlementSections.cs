/*
 * Prints three cash-settlement sections of a POS receipt as fixed-width text lines. The first
 * gives per-type receipt counts and amounts for a shift. The second gives the opening cash plus
 * cash taken in, which make up the expected drawer total. The third gives a per-denomination cash
 * count and its difference from that expected total. Every line goes one of two ways, chosen by
 * m_bPrintDriveTypeYn: it is drawn as a bordered text block on m_wnd.Document at height m_y plus
 * m_ih_base times the shared row counter m_ih, which then increments, or it is sent to
 * ModSerialPrint.PrintDrawText; because m_ih is shared, sections printed one after another stack
 * downward in call order.
 */
using MjWpfForms;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace J3Main.BaseClasses
{
    public static partial class PosReceiptPrint
    {
        #region 정산서
        /// <summary>
        /// Prints the receipts section for the shift identified by _iCode, or an all-zero section
        /// when _iCode is -1. A user setting chooses between two layouts: one row per type showing
        /// the combined cnt3/amount3 figures, or a block per type that splits the figures into
        /// three count/amount pairs. Totals are summed in the same pass that prints the rows.
        /// </summary>
        private static void PrnRcpt_3_Recv(int _iCode)
        {
            // True when each type block is split into three row pairs; set once from the config
            // below.
            bool bR1;
            string sValue = String.Empty;
            // Running totals across all rows: d1/d2 sum cnt1/amount1, d3/d4 sum cnt2/amount2, and
            // d5/d6 sum cnt3/amount3. The unsplit layout uses only d5/d6.
            double d1 = 0;
            double d2 = 0;
            double d3 = 0;
            double d4 = 0;
            double d5 = 0;
            double d6 = 0;
            System.Data.DataTable dt;

            // A missing key yields the default "False" and so the unsplit layout. Any stored text
            // other than exactly "False", case included, turns splitting on.
            if (GMod.GetUserConfig("PosChgCashierSetUpWindow").GetValue("POS_정산서미수금분리", false.ToString()) == false.ToString())
            {
                //분리x
                bR1 = false;
            }
            else
            {
                //분리o
                bR1 = true;
            }

            //입금 내역
            string sDash = string.Empty;
            // Padding a one-dash string with dashes to width m_iTotalLength - 27 yields that many
            // dashes on each side of the 12-wide title. For a width of 42 this gives 15 + 12 + 15
            // = 42 characters. A width below 27 makes PadLeft throw, and a width of 27 or 28 still
            // leaves one dash per side.
            sDash = "-".PadLeft(m_iTotalLength - 27, '-') + KorPad("＊입금내역＊", 12, false, false) + "-".PadLeft(m_iTotalLength - 27, '-');
            // Drive mode places the line at the current row height and advances m_ih so the next
            // line lands below it. Otherwise the line goes straight to
            // ModSerialPrint.PrintDrawText. Every line in this file follows this same pattern.
            if (m_bPrintDriveTypeYn == true)
            {
                m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sDash, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                m_ih++;
            }
            else
            {
                ModSerialPrint.PrintDrawText(sDash, false, false, true);
            }

            // -1 means there is no shift to report. No query runs; a fixed list of five
            // payment-type rows plus a total row is printed, each with a count and amount of 0,
            // and the method returns.
            if (_iCode == -1)
            {
                //결과 내역없음
                sValue = KorPad(J3Main.Properties.Resources.Str00245, 22);          //현금
                // Row layout for this section: a label field of width 22 given to KorPad, the
                // count right-aligned in 7 characters, and the amount right-aligned in 13. The
                // "#,##0" format inserts group separators and rounds away decimals, so 1234567.6
                // prints as 1,234,568 and 0 prints as 0.
                sValue += string.Format("{0:#,##0}", 0).PadLeft(7, ' ');
                sValue += string.Format("{0:#,##0}", 0).PadLeft(13, ' ');
                if (m_bPrintDriveTypeYn == true)
                {
                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sValue, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                    m_ih++;
                }
                else
                {
                    ModSerialPrint.PrintDrawText(sValue, false, false, true);
                }

                sValue = KorPad(J3Main.Properties.Resources.Str00894, 22);          //신용카드
                sValue += string.Format("{0:#,##0}", 0).PadLeft(7, ' ');
                sValue += string.Format("{0:#,##0}", 0).PadLeft(13, ' ');
                if (m_bPrintDriveTypeYn == true)
                {
                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sValue, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                    m_ih++;
                }
                else
                {
                    ModSerialPrint.PrintDrawText(sValue, false, false, true);
                }

                sValue = KorPad(J3Main.Properties.Resources.Str09099, 22);          //신용카드(간편결제)
                sValue += string.Format("{0:#,##0}", 0).PadLeft(7, ' ');
                sValue += string.Format("{0:#,##0}", 0).PadLeft(13, ' ');
                if (m_bPrintDriveTypeYn == true)
                {
                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sValue, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                    m_ih++;
                }
                else
                {
                    ModSerialPrint.PrintDrawText(sValue, false, false, true);
                }

                sValue = KorPad(J3Main.Properties.Resources.Str00456, 22);          //직불카드
                sValue += string.Format("{0:#,##0}", 0).PadLeft(7, ' ');
                sValue += string.Format("{0:#,##0}", 0).PadLeft(13, ' ');
                if (m_bPrintDriveTypeYn == true)
                {
                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sValue, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                    m_ih++;
                }
                else
                {
                    ModSerialPrint.PrintDrawText(sValue, false, false, true);
                }

                sValue = KorPad(J3Main.Properties.Resources.Str01755, 22);             //선불카드
                sValue += string.Format("{0:#,##0}", 0).PadLeft(7, ' ');
                sValue += string.Format("{0:#,##0}", 0).PadLeft(13, ' ');
                if (m_bPrintDriveTypeYn == true)
                {
                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sValue, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                    m_ih++;
                }
                else
                {
                    ModSerialPrint.PrintDrawText(sValue, false, false, true);
                }

                sValue = KorPad(J3Main.Properties.Resources.Str09095, 22);          //합계
                sValue += string.Format("{0:#,##0}", 0).PadLeft(7, ' ');
                sValue += string.Format("{0:#,##0}", 0).PadLeft(13, ' ');
                if (m_bPrintDriveTypeYn == true)
                {
                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sValue, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                    m_ih++;
                    // Returning here or falling through to the return below ends the method the
                    // same way in either output mode.
                    return;
                }
                else
                {
                    ModSerialPrint.PrintDrawText(sValue, false, false, true);
                }
                return;
            }

            // One DataTable row per type. Each row must carry rtype plus cnt1/amount1,
            // cnt2/amount2 and cnt3/amount3, all of which are read as text and then parsed.
            dt = GetDataWorkshift(_iCode);

            // Rows print in the order the table holds them. An empty table prints no type rows,
            // and the totals below then show 0.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                System.Data.DataRow dr = dt.Rows[i];

                if (!bR1)
                {
                    // Only the combined third pair is summed and printed in this layout.
                    // Double.Parse reads the column text in the current culture, so a DBNull
                    // column, whose text is empty, throws FormatException and stops the section
                    // partway through.
                    d5 += Double.Parse(dr["cnt3"].ToString());
                    d6 += Double.Parse(dr["amount3"].ToString());

                    // The type name from rtype becomes the row label, in the same 22/7/13 layout
                    // as the zero rows.
                    sValue = KorPad(dr["rtype"].ToString(), 22);
                    sValue += string.Format("{0:#,##0}", Double.Parse(dr["cnt3"].ToString())).PadLeft(7, ' ');
                    sValue += string.Format("{0:#,##0}", Double.Parse(dr["amount3"].ToString())).PadLeft(13, ' ');
                    if (m_bPrintDriveTypeYn == true)
                    {
                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sValue, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                        m_ih++;
                    }
                    else
                    {
                        ModSerialPrint.PrintDrawText(sValue, false, false, true);
                    }
                }
                else
                {
                    // All three pairs are totalled because the split layout prints a total for
                    // each pair after the loop.
                    d1 += Double.Parse(dr["cnt1"].ToString());
                    d2 += Double.Parse(dr["amount1"].ToString());
                    d3 += Double.Parse(dr["cnt2"].ToString());
                    d4 += Double.Parse(dr["amount2"].ToString());
                    d5 += Double.Parse(dr["cnt3"].ToString());
                    d6 += Double.Parse(dr["amount3"].ToString());

                    //타이틀
                    sValue = KorPad((dr["rtype"].ToString() + " ").PadRight(40, '-'), 40);
                    // The line just built is the type's heading: rtype, a space, then dashes
                    // filling out to 40 characters. A 3-character type name is followed by its
                    // space and 36 dashes.
                    if (m_bPrintDriveTypeYn == true)
                    {
                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sValue, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                        m_ih++;
                    }
                    else
                    {
                        ModSerialPrint.PrintDrawText(sValue, false, false, true);
                    }

                    //모은전표
                    sValue = KorPad(J3Main.Properties.Resources.Str09100, 21);           //모은전표
                    // Sub-rows in the split layout use a label field of width 21 instead of 22,
                    // with the same 7 and 13 widths for count and amount. This first sub-row shows
                    // cnt1/amount1.
                    sValue += string.Format("{0:#,##0}", Double.Parse(dr["cnt1"].ToString())).PadLeft(7, ' ');
                    sValue += string.Format("{0:#,##0}", Double.Parse(dr["amount1"].ToString())).PadLeft(13, ' ');
                    if (m_bPrintDriveTypeYn == true)
                    {
                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sValue, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                        m_ih++;
                    }
                    else
                    {
                        ModSerialPrint.PrintDrawText(sValue, false, false, true);
                    }

                    //미수금
                    sValue = KorPad(J3Main.Properties.Resources.Str09101, 21);          //미수금
                    // The second sub-row shows the cnt2/amount2 pair.
                    sValue += string.Format("{0:#,##0}", Double.Parse(dr["cnt2"].ToString())).PadLeft(7, ' ');
                    sValue += string.Format("{0:#,##0}", Double.Parse(dr["amount2"].ToString())).PadLeft(13, ' ');
                    if (m_bPrintDriveTypeYn == true)
                    {
                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sValue, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                        m_ih++;
                    }
                    else
                    {
                        ModSerialPrint.PrintDrawText(sValue, false, false, true);
                    }

                    //모은전표+미수금
                    sValue = KorPad(J3Main.Properties.Resources.Str09102, 21);          //모은전표+미수금
                    // The third sub-row shows cnt3/amount3, the same figures the unsplit layout
                    // prints as the type's only row.
                    sValue += string.Format("{0:#,##0}", Double.Parse(dr["cnt3"].ToString())).PadLeft(7, ' ');
                    sValue += string.Format("{0:#,##0}", Double.Parse(dr["amount3"].ToString())).PadLeft(13, ' ');
                    if (m_bPrintDriveTypeYn == true)
                    {
                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sValue, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                        m_ih++;
                    }
                    else
                    {
                        ModSerialPrint.PrintDrawText(sValue, false, false, true);
                    }
                }
            }
            // Totals: the unsplit layout prints one summed row; the split layout prints a heading
            // and three summed rows that mirror each type block. For example, two types with cnt3
            // of 2 and 3 and amount3 of 10000 and 5500 give a total row showing 5 and 15,500.
            if (!bR1)
            {
                //합계
                sValue = KorPad(J3Main.Properties.Resources.Str09095, 22);          //합계
                sValue += string.Format("{0:#,##0}", d5).PadLeft(7, ' ');
                sValue += string.Format("{0:#,##0}", d6).PadLeft(13, ' ');
                if (m_bPrintDriveTypeYn == true)
                {
                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sValue, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                    m_ih++;
                    return;
                }
                else
                {
                    ModSerialPrint.PrintDrawText(sValue, false, false, true);
                }
            }
            else
            {
                //합계
                sValue = KorPad(J3Main.Properties.Resources.Str09095 + " ".PadRight(40, '-'), 40);
                // The line just built is the totals heading: the Str09095 text, a space and 39
                // dashes, handed to KorPad with width 40.
                if (m_bPrintDriveTypeYn == true)
                {
                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sValue, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                    m_ih++;
                }
                else
                {
                    ModSerialPrint.PrintDrawText(sValue, false, false, true);
                }

                // d1 to d6 now hold the sum of each pair over all rows. They print in the same
                // order as the sub-rows inside each type block.
                sValue = KorPad(J3Main.Properties.Resources.Str09100, 21);           //모은전표
                sValue += string.Format("{0:#,##0}", d1).PadLeft(7, ' ');
                sValue += string.Format("{0:#,##0}", d2).PadLeft(13, ' ');
                if (m_bPrintDriveTypeYn == true)
                {
                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sValue, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                    m_ih++;
                }
                else
                {
                    ModSerialPrint.PrintDrawText(sValue, false, false, true);
                }

                sValue = KorPad(J3Main.Properties.Resources.Str09101, 21);          //미수금
                sValue += string.Format("{0:#,##0}", d3).PadLeft(7, ' ');
                sValue += string.Format("{0:#,##0}", d4).PadLeft(13, ' ');
                if (m_bPrintDriveTypeYn == true)
                {
                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sValue, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                    m_ih++;
                }
                else
                {
                    ModSerialPrint.PrintDrawText(sValue, false, false, true);
                }

                sValue = KorPad(J3Main.Properties.Resources.Str09102, 21);          //미수금+모은전표
                sValue += string.Format("{0:#,##0}", d5).PadLeft(7, ' ');
                sValue += string.Format("{0:#,##0}", d6).PadLeft(13, ' ');
                if (m_bPrintDriveTypeYn == true)
                {
                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sValue, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                    m_ih++;
                    return;
                }
                else
                {
                    ModSerialPrint.PrintDrawText(sValue, false, false, true);
                }
            }
        }
        #endregion

        #region 포스 시재
        /// <summary>
        /// Prints the cash-on-hand section for closing key _iCode: the opening amount, the cash
        /// taken in, and their sum as the expected drawer total. Each figure starts at 0 and stays
        /// 0 when its query returns no row.
        /// </summary>
        private static void PrnRcpt_4_SiJe(int _iCode)
        {
            string sValue, sQuery;
            // d1 is the opening cash, d2 the cash received, d3 = d1 + d2, and d4 an optional extra
            // total that is added into d2.
            double d1 = 0, d2 = 0, d3 = 0, d4 = 0;

            // Here the flag is on only when the stored text is exactly "True". Any other value, or
            // a missing key, leaves d4 at 0 and skips the extra lookup.
            if (GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_시재확인시모든현금내역", false.ToString()) == true.ToString())
            {
                d4 = J3Main.DbObject.RecvPayTable.GetPosSiJeTotal(_iCode);
            }

            // The closing key is written into the SQL text as a decimal integer. The posmoney row
            // with itype 0 supplies the opening amount.
            sQuery = " select amount from posmoney ";
            sQuery += " where ";
            sQuery += " itype = 0 ";
            sQuery += " and pos_close_key = " + _iCode;
            System.Data.DataTable dt = GVar.Db.GetDataTable(sQuery);
            // Only the first matching row is read, so if several posmoney rows share the key, the
            // rest are ignored.
            if (dt.Rows.Count > 0)
            {
                d1 = Double.Parse(dt.Rows[0]["amount"].ToString());
            }
            dt = null;

            // An aggregate without grouping returns one row even when nothing matches. ifnull
            // turns that row's NULL sum into 0, so Double.Parse below gets a number rather than
            // empty text.
            sQuery = " select ifnull(sum(amount),0) as cashamount from receive ";
            sQuery += " where ";
            sQuery += " dealtype = 0 ";
            // The integer literals render as "10" and "11", so only receive rows with input_type
            // 10 or 11 and dealtype 0 are summed.
            sQuery += " and input_type in (" + 10.ToString() + "," + 11.ToString() + ")";
            sQuery += " and pos_close_key = " + _iCode;
            dt = GVar.Db.GetDataTable(sQuery);
            if (dt.Rows.Count > 0)
            {
                //현금수납액 +포스수납시 신용카드 이벤트 옵션시 현금수납액
                d2 = Double.Parse(dt.Rows[0]["cashamount"].ToString());
            }

            // The extra total joins the cash taken in before the sum, so it appears in the second
            // row and in the expected total. Example: opening 100,000, receipts 350,000 and extra
            // 20,000 print as 100,000, 370,000 and 470,000.
            d2 += d4;

            //당일시제
            d3 = d1 + d2;

            //＊시재내역＊
            string sDash = string.Empty;
            // Uses the same centred-title scheme as the receipts heading: m_iTotalLength - 27
            // dashes on each side of a 12-wide title.
            sDash = "-".PadLeft(m_iTotalLength - 27, '-') + KorPad("＊시재내역＊", 12, false, false) + "-".PadLeft(m_iTotalLength - 27, '-');
            if (m_bPrintDriveTypeYn == true)
            {
                m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sDash, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                m_ih++;
            }
            else
            {
                ModSerialPrint.PrintDrawText(sDash, false, false, true);
            }

            //초기시재
            sValue = KorPad(J3Main.Properties.Resources.Str09103, 29);
            // These rows use a label field of width 29 and a 13-wide right-aligned amount, with no
            // count column.
            sValue += string.Format("{0:#,##0}", d1).PadLeft(13, ' ');
            if (m_bPrintDriveTypeYn == true)
            {
                m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sValue, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                m_ih++;
            }
            else
            {
                ModSerialPrint.PrintDrawText(sValue, false, false, true);
            }

            //거래현금수입
            sValue = KorPad(J3Main.Properties.Resources.Str09104, 29);
            sValue += string.Format("{0:#,##0}", d2).PadLeft(13, ' ');
            if (m_bPrintDriveTypeYn == true)
            {
                m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sValue, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                m_ih++;
            }
            else
            {
                ModSerialPrint.PrintDrawText(sValue, false, false, true);
            }

            //당일시재
            sValue = KorPad(J3Main.Properties.Resources.Str09105, 29);

            sValue += string.Format("{0:#,##0}", d3).PadLeft(13, ' ');
            if (m_bPrintDriveTypeYn == true)
            {
                m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sValue, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                m_ih++;
                return;
            }
            else
            {
                ModSerialPrint.PrintDrawText(sValue, false, false, true);
            }
            return;
        }
        #endregion

        #region 화폐 단위별 시재
        /// <summary>
        /// Prints the per-denomination cash count stored on the workshift row whose code is _iCode,
        /// then its grand total, then the difference between the expected drawer total and that
        /// count. The count is read by _iCode, while the opening amount, cash received and optional
        /// extra total are all read by _iBackCode.
        /// </summary>
        private static void PrnRcpt_5_Money(int _iCode, int _iBackCode)
        {
            string sValue, sQuery;
            // d0 is the optional extra total and d1 the opening cash. d2 is cash received plus d0,
            // d3 the expected total d1 + d2, and d4 the counted total from workshift.
            double d1 = 0, d2 = 0, d3 = 0, d4 = 0, d0 = 0;

            // Applies the same exact-"True" check as the cash-on-hand section, but looks up the
            // extra total by _iBackCode.
            if (GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_시재확인시모든현금내역", false.ToString()) == true.ToString())
            {
                d0 = J3Main.DbObject.RecvPayTable.GetPosSiJeTotal(_iBackCode);
            }

            int i;
            // These are parallel arrays indexed 0 to 7, from the largest face value (50000) to the
            // smallest (10), matching the qty columns read below. amCnt holds piece counts, amTot
            // holds counts times face value, and str_money holds the row labels.
            double[] amTot = new double[8];
            double[] amCnt = new double[8];

            string[] str_money = new string[8];


            /*
            50000원권
            10000원권
            5000원권
            1000원권
            500원주화
            100원주화
            50원주화
            10원주화
             */
            for (i = 0; i < 8; i++) { amTot[i] = 0; amCnt[i] = 0; }
            // The label order must match the amCnt/amTot order, since row i prints str_money[i]
            // beside amCnt[i] and amTot[i].
            str_money[0] = J3Main.Properties.Resources.Str02693;
            str_money[1] = J3Main.Properties.Resources.Str02695;
            str_money[2] = J3Main.Properties.Resources.Str02696;
            str_money[3] = J3Main.Properties.Resources.Str02697;
            str_money[4] = J3Main.Properties.Resources.Str02698;
            str_money[5] = J3Main.Properties.Resources.Str02699;
            str_money[6] = J3Main.Properties.Resources.Str02700;
            str_money[7] = J3Main.Properties.Resources.Str02701;

            /******************* 시재금 자료 가져오기 ***************************/
            sQuery = " select  ";
            // The database does the multiplication: each tot column is quantity times face value,
            // and totsum adds all eight. For example, 3 of 50000 and 4 of 1000, with the rest 0,
            // give tot50000 of 150,000, tot1000 of 4,000 and totsum of 154,000.
            sQuery += " a.qty50000 * 50000 as tot50000, a.qty10000 * 10000 as tot10000, a.qty5000 * 5000 as tot5000, a.qty1000 * 1000 as tot1000, ";
            sQuery += " a.qty500 * 500 as tot500, a.qty100 * 100 as tot100, a.qty50 * 50 as tot50, a.qty10 * 10 as tot10, ";
            sQuery += " a.qty50000, a.qty10000, a.qty5000, a.qty1000, a.qty500, a.qty100, a.qty50, a.qty10, ";
            sQuery += " (a.qty50000 * 50000) + (a.qty10000 * 10000) + (a.qty5000 * 5000) + (a.qty1000 * 1000) +  ";
            sQuery += " (a.qty500 * 500) + (a.qty100 * 100) +  (a.qty50 * 50) + (a.qty10 * 10 ) as totsum ";
            sQuery += " from workshift as a ";
            sQuery += " where ";
            sQuery += " a.code = " + _iCode;
            // Only the first workshift row with this code is used. With no row, every count and
            // total and d4 all stay 0.
            System.Data.DataTable dt = GVar.Db.GetDataTable(sQuery);

            if (dt.Rows.Count > 0)
            {
                System.Data.DataRow dr = dt.Rows[0];

                // These are unboxing casts, so each column must come back typed exactly as double.
                // An integer, decimal or DBNull value throws InvalidCastException instead of being
                // converted.
                amCnt[0] = (double)dr["qty50000"];
                amCnt[1] = (double)dr["qty10000"];
                amCnt[2] = (double)dr["qty5000"];
                amCnt[3] = (double)dr["qty1000"];
                amCnt[4] = (double)dr["qty500"];
                amCnt[5] = (double)dr["qty100"];
                amCnt[6] = (double)dr["qty50"];
                amCnt[7] = (double)dr["qty10"];

                amTot[0] = (double)dr["tot50000"];
                amTot[1] = (double)dr["tot10000"];
                amTot[2] = (double)dr["tot5000"];
                amTot[3] = (double)dr["tot1000"];
                amTot[4] = (double)dr["tot500"];
                amTot[5] = (double)dr["tot100"];
                amTot[6] = (double)dr["tot50"];
                amTot[7] = (double)dr["tot10"];

                // totsum equals the sum of the eight amTot values, since both come from products
                // on the same row.
                d4 = (double)dr["totsum"];
            }
            dt = null;

            /********************* POS 초기시재 **********************/
            sQuery = " select amount from posmoney ";
            sQuery += " where ";
            sQuery += " itype = 0 ";
            // From here, the opening amount and cash received are gathered exactly as in the
            // cash-on-hand section, but keyed by _iBackCode.
            sQuery += " and pos_close_key = " + _iBackCode;
            dt = GVar.Db.GetDataTable(sQuery);
            if (dt.Rows.Count > 0)
            {
                d1 = Double.Parse(dt.Rows[0]["amount"].ToString());
            }
            dt = null;

            sQuery = " select ifnull(sum(amount),0) as cashamount from receive ";
            sQuery += " where ";
            sQuery += " dealtype = 0 ";
            sQuery += " and input_type in (" + 10.ToString() + "," + 11.ToString() + ")";
            sQuery += " and pos_close_key = " + _iBackCode;
            dt = GVar.Db.GetDataTable(sQuery);
            if (dt.Rows.Count > 0)
            {
                //현금수납액 +포스수납시 신용카드 이벤트 옵션시 현금수납액
                d2 = Double.Parse(dt.Rows[0]["cashamount"].ToString());
            }

            // Adding d0 before the sum keeps the expected total equal to what the cash-on-hand
            // section prints for the same key and setting.
            d2 += d0;

            //당일시제
            d3 = d1 + d2;

            // PrintSplitLisnes is called before the denomination rows; this section prints no
            // title of its own.
            PrintSplitLisnes();
            for (i = 0; i < 8; i++)
            {
                // Each denomination row has a label field of width 10 passed to KorPad with true,
                // the piece count right-aligned in 19, and the amount in 13. For example, a count
                // of 3 at 50000 shows 3 and 150,000.
                sValue = KorPad(str_money[i], 10, true);
                sValue += string.Format("{0:#,##0}", amCnt[i]).PadLeft(19, ' ');
                sValue += string.Format("{0:#,##0}", amTot[i]).PadLeft(13, ' ');
                if (m_bPrintDriveTypeYn == true)
                {
                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sValue, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                    m_ih++;
                }
                else
                {
                    ModSerialPrint.PrintDrawText(sValue, false, false, true);
                }
            }

            //현금시재 합계
            sValue = KorPad(J3Main.Properties.Resources.Str09095, 29);
            // The total row shows the database's totsum rather than re-adding amTot.
            sValue += string.Format("{0:#,##0}", d4).PadLeft(13, ' ');
            if (m_bPrintDriveTypeYn == true)
            {
                m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sValue, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                m_ih++;
            }
            else
            {
                ModSerialPrint.PrintDrawText(sValue, false, false, true);
            }

            //당일차액
            sValue = KorPad(J3Main.Properties.Resources.Str09106, 29);
            // The difference is the expected total minus the counted total. Expected 470,000 and
            // counted 465,000 print 5,000, and a count above the expected amount prints a negative
            // value such as -2,000.
            sValue += string.Format("{0:#,##0}", d3 - d4).PadLeft(13, ' ');
            if (m_bPrintDriveTypeYn == true)
            {
                m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sValue, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                m_ih++;
                return;
            }
            else
            {
                ModSerialPrint.PrintDrawText(sValue, false, false, true);
            }

        }
        #endregion
    }
}
