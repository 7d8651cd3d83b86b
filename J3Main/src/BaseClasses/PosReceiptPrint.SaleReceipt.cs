/*
 * Prints the sales receipt for one sale key. When m_bPrintDriveTypeYn is set, each copy is built
 * as bordered text rows on a page of m_wnd.Document, and the pages are drawn and shown once all
 * copies are done; otherwise text lines go to a serial receipt printer through ModSerialPrint.
 * PrintRcptSale loads the sale item rows, the summary row, the receipt layout rows and the card
 * approval rows, and settles the line width in characters from the printer settings. Then, for
 * each copy, it walks the layout rows in table order, branching on rcode and rep_type to emit
 * label lines, right-aligned amounts, the item table, header facts, card approval blocks, a
 * barcode or the footer memo. Driver-mode placement relies on the shared row cursor m_ih, which
 * advances once per row added so each row lands below the last. After the copies, optional passes
 * print to two more serial ports and, with AddonZalletra563Yn, an order-number slip with a
 * barcode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using MjLib;
using System.Data;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Text;
using J3Main.Properties;
using System.Security.Cryptography;
using Oracle.ManagedDataAccess.Client;
using ZXing;
using System.Printing;
using System.Windows.Xps;


namespace J3Main.BaseClasses
{
    public static partial class PosReceiptPrint
    {
        #region 매출관련 영수증 출력
        /// <summary>
        /// iKey selects the sale for GetSaleExData, GetSaleSumData and GetVanData. win is used only
        /// by InitDrivePrint, and _RecvCancelYn is passed unchanged to the two sale loaders. The
        /// method reads and writes static fields of the partial class, among them m_iTotalLength,
        /// m_ih, m_iCopyCheck and the m_iCopies_CardType counters, so two overlapping calls would
        /// share and disturb that state.
        /// </summary>
        private static void PrintRcptSale(int iKey, Window win, bool _RecvCancelYn = false)
        {
            //프린트 미출력
            if (m_iCopy == 0)
            {
                return;
            }

            // These buffers are shared by every branch of the layout loop. sRcptMsg is reused for
            // every printed line and is not cleared between layout rows. sHead, sBody and sTail
            // receive the up-to-three parts that SetJuso returns for rows flagged doublelineyn.
            string sRcptMsg             = string.Empty;
            string sRcptAmt             = string.Empty;
            string sHead                = string.Empty;
            string sBody                = string.Empty;
            string sTail                = string.Empty;
            string sCompareText         = string.Empty;
            string sPName               = string.Empty;
            int iStrLen                 = 0;
            int iReceipType             = 0;
            double dQty                 = 0;
            double dPrice               = 0;
            double dVat                 = 0;
            double dTotalAmt            = 0;
            double dEventDcAmt          = 0;
            string sDcName              = string.Empty;
            string setDcName            = string.Empty;

            // Item rows of the sale. In the rep_type 1 branch each row becomes one item line, with
            // an optional discount line after it. Its qty, price, vat, tot_amt and dc columns are
            // unboxed there with (double), so they must be stored as double values.
            var tbSaleEx		        = GetSaleExData(iKey, _RecvCancelYn).Copy();
            if (tbSaleEx == null)
            {
                MessageBox.Show(Resources.Str09069, Resources.Str01055);
                return;
            }
            var tbSaleSum		        = GetSaleSumData(iKey, _RecvCancelYn).Copy();
            if (tbSaleSum == null)
            {
                MessageBox.Show(Resources.Str09069, Resources.Str01055);
                return;
            }
            // The layout table is copied because the rep_type 1 branch overwrites the column-width
            // fields of its row. Those writes land on this copy and, since the same copy is
            // reused, they persist for every later copy in the loop. Each row of this table
            // becomes one step of the printed receipt, in table order.
            var tbReceiptType	        = GetReceiptType().Copy();
            if (tbReceiptType.Rows.Count > 0)
            {
                m_iTotalLength          = GMod.ConvertToInt(tbReceiptType.Rows[0]["total_length"].ToString());
            }            
            if (m_iTotalLength == 0)
            {
                m_iTotalLength = 42;
            }

            // This chain assigns m_iTotalLength in every branch, choosing 48 or 42 characters from
            // the POS_Van, POS_KsnetTermianl, POS_Ksnet1030 and POS_PrintYn settings. Example:
            // POS_Van 10 with POS_Ksnet1030 0 gives 48, POS_Van 10 with POS_Ksnet1030 1 gives 42,
            // and a POS_Van value matched by no branch falls to 42. The two blocks below can still
            // replace the result.
            if (J3Main.Properties.Settings.Default.POS_Van == 0 && J3Main.Properties.Settings.Default.POS_KsnetTermianl == 1 && J3Main.Properties.Settings.Default.POS_Ksnet1030 == 0 && J3Main.Properties.Settings.Default.POS_PrintYn)
            {
                m_iTotalLength = 48;
            }
            else if (J3Main.Properties.Settings.Default.POS_Van == 4 || J3Main.Properties.Settings.Default.POS_Van == 5 || J3Main.Properties.Settings.Default.POS_Van == 7 || J3Main.Properties.Settings.Default.POS_Van == 8 || J3Main.Properties.Settings.Default.POS_Van == 9)
            {
                m_iTotalLength = 48;
            }
            else if (J3Main.Properties.Settings.Default.POS_Van == 10)
            {
                //ksnetktc-ex
                if (J3Main.Properties.Settings.Default.POS_Ksnet1030 == 0)
                {
                    m_iTotalLength = 48;
                }
                else
                {
                    m_iTotalLength = 42;
                }
            }
            else
            {
                m_iTotalLength = 42;
            }

            // In driver mode the width is set again, and both inner branches assign it. It becomes
            // 48 only when POS_Van is 10 and POS_Ksnet1030 is 0; otherwise it is 42.
            if (m_bPrintDriveTypeYn) //드라이버 방식
            {
                //ksnetktc-ex
                if (J3Main.Properties.Settings.Default.POS_Van == 10)
                {
                    if (J3Main.Properties.Settings.Default.POS_Ksnet1030 == 0)
                    {
                        m_iTotalLength = 48;
                    }
                    else
                    {
                        m_iTotalLength = 42;
                    }
                }
                else
                {
                    m_iTotalLength = 42;
                }
            }

            //라인수 직접입력
            if (J3Main.Properties.Settings.Default.POS_Line > 0)
            {
                // A positive POS_Line setting has the last word: 1 forces 48 and 2 forces 42. Any
                // other positive value leaves the width chosen by the blocks above. Example:
                // driver mode picks 42, then POS_Line 1 turns it into 48.
                switch(J3Main.Properties.Settings.Default.POS_Line)
                {
                    case 1:
                        m_iTotalLength = 48;
                        break;
                    case 2:
                        m_iTotalLength = 42;
                        break;
                }
            }


            if (tbReceiptType == null)
            {
                MessageBox.Show(Resources.Str09070, Resources.Str01055);
                return;
            }
            if (tbReceiptType.Rows.Count == 0)
            {
                MessageBox.Show(Resources.Str09071, Resources.Str01055);
                return;
            }

            // Card approval rows for the sale. They are used only by the rcode 28 card section,
            // and only when m_iReceipType is above zero and this table has rows.
            var tbVan		            = GetVanData(iKey).Copy();
            // The receipt title is the POS_영수증제목 user setting. When that setting is empty, the
            // o_comp_name column of the summary row is used instead. The title is printed centered
            // at font size 21 in driver mode, and with all three PrintDrawText flags true on the
            // serial printer.
            string _posReceiptTitle     = GMod.GetUserConfig("PosSetUpWindow", 1).GetValue(@"POS_영수증제목", "");
            // dr is the single summary row read throughout the loop, for totals, dc, dealnum,
            // card_amount and the company name, so tbSaleSum must hold at least one row.
            var dr                      = tbSaleSum.Rows[0];
            if (_posReceiptTitle == "")
            {
                _posReceiptTitle        = dr["o_comp_name"].ToString();
            }

            //드라이버 방식
            if (m_bPrintDriveTypeYn)
            {
                // The output target is prepared once, before the copy loop. InitDrivePrint sets up
                // the page window for driver mode. The serial path opens port 0, and if that fails
                // the method returns before anything is printed.
                InitDrivePrint(win);
            }
            else
            {
                if (!ModSerialPrint.OpenPortSerial(false, 0))
                {
                    return;
                }
            }

            //미수금을 출력할꺼라면 구해놓어야지
            double dSakAmt  = 0, dMisoAmt = 0;
            // Balances are fetched only when receipt_d has rows whose nidx equals m_iReceipt and
            // whose rcode is 14 or 24; those are the two header rows that print them. Otherwise
            // dSakAmt and dMisoAmt stay 0, which also makes the POS_입금액미수금포함 option below add
            // nothing. GetBaln fills both values through out parameters, from the summary row and
            // the sale key.
            if (GVar.Db.GetRowCount("receipt_d", "nidx = " + m_iReceipt.ToString() + " AND rcode IN ( 14, 24 ) ", false) > 0)
            {
                GetBaln(dr, false, iKey, out dSakAmt, out dMisoAmt);
            }


            // Each pass rebuilds the whole receipt from the layout table. In driver mode the copy
            // number is used as the document page index. On the serial printer each copy is framed
            // by PrintInit and PrintEnd. The card-type counters are decremented at the end of each
            // pass, so later copies can print a different card label.
            for (int iCount = 0; iCount < m_iCopy; iCount++)
            {
                //추가
                m_iCopyCheck = iCount;

                if (m_bPrintDriveTypeYn)
                {
                    //제목
                    m_ih_base = 4;
                    // m_ih is the driver-mode row cursor. Each row is placed at m_y + m_ih_base *
                    // m_ih, and m_ih then advances once for a normal row and twice for a
                    // double-height (m_h * 2) row. Starting from 0, the title block uses rows 0 to
                    // 3: a blank row, the two-row title, and another blank row. The first layout
                    // row therefore lands at m_ih 4.
                    m_ih            = 0;
                    // The canvas is emptied and the page index set to the copy number before any
                    // row is added, so copy 0 is built at page index 0, copy 1 at page index 1,
                    // and so on.
                    m_wnd.pageCanvas.Children.Clear();
                    m_wnd.Document.CurrentPageIndex = iCount;
                    _               = m_wnd.Document.CurrentPage;
                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, "", m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                    m_ih++;
                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h * 2, _posReceiptTitle, m_CMainColor, 21, TextAlignment.Center, false, false, false, true, true));
                    m_ih++;
                    m_ih++;
                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, "", m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                    m_ih++;
                }
                else
                {
                    //제목
                    ModSerialPrint.PrintInit();
                    // Serial copies start with PrintInit. The title goes out with all three flags
                    // true, unlike the body lines, and is followed by one blank line.
                    ModSerialPrint.PrintDrawText(_posReceiptTitle, true, true, true);
                    ModSerialPrint.PrintDrawText(" ", true, true, true);
                }

                //할인
                double dDcAmt = 0;
                // The sale-level discount is parsed once per copy. Text that double.Parse rejects,
                // such as an empty string, is swallowed and leaves dDcAmt at 0, so
                // discount-excluded amounts then show the raw column value.
                try
                {
                    dDcAmt      = double.Parse(dr["dc"].ToString());
                }
                catch (Exception ex) { }
                // Layout rows are handled strictly in table order. rcode 0 is a separator row,
                // sent to PrintSplitLisnes in both output modes. All other rows branch on
                // rep_type: 0 and 5 are label/value lines, 1 is the item table, 2 header facts, 3
                // card-area items and 4 the footer memo. int.Parse needs integer text in rcode and
                // rep_type; anything else throws and stops the receipt partway.
                for (var iPrint = 0; iPrint < tbReceiptType.Rows.Count; iPrint++)
                {
                    var drType = tbReceiptType.Rows[iPrint];

                    if (int.Parse(drType["rcode"].ToString()) == 0)
                    {
                        PrintSplitLisnes();
                        continue;
                    }

                    int iRepType = int.Parse(drType["rep_type"].ToString());
                    if (iRepType == 0 || iRepType == 5)
                    {
                        // rep_type 5 rows are printed like type 0 rows, but they are skipped
                        // entirely unless AddonPointManage is on.
                        if (!GVar.ConfigDB.AddonPointManage && GMod.ConvertToInt(drType["rep_type"].ToString()) == 5)
                        {
                            continue;
                        }

                        // data_type 0 prints the alias and the rep_col column as plain text. Any
                        // other data_type treats that column as a number and right-aligns it at
                        // the end of the line.
                        if (int.Parse(drType["data_type"].ToString()) == 0)
                        {
                            // The alias, one space, and the summary column named by rep_col. That
                            // column name must exist in the summary table or the DataRow indexer
                            // throws.
                            sRcptMsg                = drType["rep_alias"].ToString() + @" " + dr[drType["rep_col"].ToString()].ToString();

                            //35.영수증 비고 긴 내용 있을때 출력
                            if (drType["doublelineyn"].ToString() == "1")
                            {
                                // For rows flagged doublelineyn, the SetJuso outputs are reset
                                // here, so parts left over from an earlier layout row can't be
                                // printed again for this one.
                                sHead               = "";
                                sBody               = "";
                                sTail               = "";
                                sCompareText        = drType["rep_alias"].ToString() + @" ";
                            }
                        }
                        else
                        {
                            sRcptMsg                = drType["rep_alias"].ToString();
                            // The amount is formatted with thousands separators and no decimals,
                            // so 1234567.6 becomes "1,234,568". double.Parse throws if the column
                            // is empty or not numeric.
                            sRcptAmt                = String.Format("{0:#,##0}", double.Parse(dr[drType["rep_col"].ToString()].ToString()));

                            #region 할인분제외 표시 방식 적용 / #마지막 거래금액은 제외한다.
                            // bDcChcek marks rows whose rep_name matches one of four resource
                            // names. Only those rows can have the sale discount subtracted, and
                            // only when the option below is on. rep_name is compared with
                            // object.Equals, which compares text when the value is a string.
                            bool bDcChcek = false;
                            if (drType["rep_name"].Equals(Resources.Str09039) || drType["rep_name"].Equals(Resources.Str09042) || drType["rep_name"].Equals(Resources.Str09040) || drType["rep_name"].Equals(Resources.Str09041))
                            {
                                bDcChcek = true;
                            }
                            // User settings come back as text, so the option counts as on only
                            // when the stored value equals true.ToString(), which is "True".
                            // Stored values such as "true" or "1" count as off. The other option
                            // checks below compare the same way.
                            if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_영수증_할인금액제외", false.ToString()) == true.ToString())
                            {
                                if (bDcChcek)
                                {
                                    if (drType["rep_name"].Equals(Resources.Str09041) || drType["rep_name"].Equals(Resources.Str09040))
                                    {
                                        // For two of the four names, the discount is subtracted
                                        // only when receive_total equals receive_money; when they
                                        // differ, the full column value is printed. Example:
                                        // column 10,000, discount 1,000, and both receive fields
                                        // 10,000 print 9,000. With receive_money 8,000 it prints
                                        // 10,000.
                                        double dtotalAmt        = double.Parse(dr["receive_total"].ToString());
                                        double dtotalAmt2       = double.Parse(dr["receive_money"].ToString());

                                        //미수금이면 그냥 원금액 출력
                                        if (dtotalAmt != dtotalAmt2)
                                        {
                                            sRcptAmt            = String.Format("{0:#,##0}", double.Parse(dr[drType["rep_col"].ToString()].ToString()));
                                        }
                                        else
                                        {
                                            sRcptAmt            = String.Format("{0:#,##0}", double.Parse(dr[drType["rep_col"].ToString()].ToString()) - dDcAmt);
                                        }
                                    }
                                    else 
                                    {
                                        // The other two names get the discount subtracted whenever
                                        // the option is on. A discount larger than the value gives
                                        // a negative text such as "-500".
                                        sRcptAmt                = String.Format("{0:#,##0}", double.Parse(dr[drType["rep_col"].ToString()].ToString()) - dDcAmt);
                                    }
                                }
                            }
                            //미수금 전표처럼 받음금액 + 미수금 포함된 금액으로 표시
                            if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_입금액미수금포함", false.ToString()) == true.ToString())
                            {
                                // With POS_입금액미수금포함 on, some rows are rebuilt from the raw column
                                // plus dMisoAmt. Those are rows whose rep_alias (not rep_name)
                                // equals the Str09039 text, or equals Str09042 once spaces are
                                // removed. This replaces any discount-adjusted value set above.
                                // Example: column 10,000 and dMisoAmt 3,000 print 13,000, even if
                                // the discount option had produced 9,000.
                                if (drType["rep_alias"].ToString() == Resources.Str09039 || drType["rep_alias"].ToString().Replace(" ", "") == Resources.Str09042)
                                {
                                    sRcptAmt = String.Format("{0:#,##0}", (double.Parse(dr[drType["rep_col"].ToString()].ToString()) + dMisoAmt));
                                }
                            }
                            #endregion
                            // The amount is left-padded to the width remaining after the alias, so
                            // label plus amount fill m_iTotalLength. Example: width 42 and an
                            // alias measured at 8 give a pad width of 34, so "9,000" gets 29
                            // leading spaces. Big-font rows take one column less. The alias must
                            // be narrower than the line, because a negative width makes PadLeft
                            // throw ArgumentOutOfRangeException.
                            iStrLen                 = StringUtil.GetKoreanLength(sRcptMsg);
                            iStrLen                 = m_iTotalLength - iStrLen;
                            if (int.Parse(drType["bigfontyn"].ToString()) == 1) 
                            {
                                iStrLen             -= 1;
                            }
                            sRcptMsg                += sRcptAmt.PadLeft(iStrLen, ' ');
                        }

                        // A driver-mode line that fits m_iTotalLength takes one row. A longer line
                        // is handled in one of three ways. With doublelineyn "1", SetJuso splits
                        // it into up to three rows. The "전표비고" row is sized by character count.
                        // Anything else gets one double-height row.
                        if (m_bPrintDriveTypeYn)
                        {
                            //일반크기
                            if (int.Parse(drType["bigfontyn"].ToString()) == 0)
                            {
                                if (StringUtil.GetKoreanLength(sRcptMsg) <= m_iTotalLength)
                                {
                                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sRcptMsg, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                                    m_ih++;
                                }
                                else
                                {
                                    if (drType["doublelineyn"].ToString() == "1")
                                    {
                                        // SetJuso splits the message against m_iTotalLength into
                                        // head, body and tail. Empty parts are skipped, so m_ih
                                        // advances by one to three rows depending on how many
                                        // parts came back.
                                        SetJuso(sRcptMsg, m_iTotalLength, out sHead, out sBody, out sTail);
                                        if (sHead != "")
                                        {
                                            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sHead, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                                            m_ih++;
                                        }
                                        if (sBody != "")
                                        {
                                            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sBody, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                                            m_ih++;
                                        }
                                        if (sTail != "")
                                        {
                                            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sTail, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                                            m_ih++;
                                        }
                                    }
                                    //비고 - 너무 긴 비고의 경우 표시 길이 체크
                                    else if (drType["rep_name"].ToString() == "전표비고" && sRcptMsg.Length > m_iTotalLength)
                                    {
                                        // The note row is sized by character count, not by the
                                        // measured width. Example: 100 characters at width 42 give
                                        // ceil(2.38) = 3, so the border is three rows tall and
                                        // m_ih advances by 3. A line whose GetKoreanLength exceeds
                                        // the width but whose Length does not, such as 30
                                        // characters measured above 42, skips this branch and gets
                                        // the two-row layout below.
                                        double dCount = Math.Ceiling(Convert.ToDouble(sRcptMsg.Length) / Convert.ToDouble(m_iTotalLength));
                                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h * dCount, sRcptMsg, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                                        for (int i = 0; i < dCount; i++)
                                        {
                                            m_ih++;
                                        }
                                    }
                                    else
                                    {
                                        // Any other over-long line gets a fixed two-row border,
                                        // whatever its length, and m_ih moves by exactly two.
                                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h * 2, sRcptMsg, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                                        m_ih++;
                                        m_ih++;
                                    }
                                }
                            }
                            else
                            {
                                // Big-font rows follow the same rules as the normal-size block
                                // above. The single-row case is one unit wider (m_w + 1), and most
                                // calls pass true as the first flag after the alignment, where
                                // normal rows pass false.
                                if (StringUtil.GetKoreanLength(sRcptMsg) <= m_iTotalLength)
                                {
                                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w + 1, m_h, sRcptMsg, m_CMainColor, 12, TextAlignment.Left, true, false, false, true, true));
                                    m_ih++;
                                }
                                else
                                {
                                    if (drType["doublelineyn"].ToString() == "1")
                                    {
                                        SetJuso(sRcptMsg, m_iTotalLength, out sHead, out sBody, out sTail);
                                        if (sHead != "")
                                        {
                                            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sHead, m_CMainColor, 12, TextAlignment.Left, true, false, false, true, true));
                                            m_ih++;
                                        }
                                        if (sBody != "")
                                        {
                                            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sBody, m_CMainColor, 12, TextAlignment.Left, true, false, false, true, true));
                                            m_ih++;
                                        }
                                        if (sTail != "")
                                        {
                                            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sTail, m_CMainColor, 12, TextAlignment.Left, true, false, false, true, true));
                                            m_ih++;
                                        }
                                    }
                                    else if (drType["rep_name"].ToString() == "전표비고" && sRcptMsg.Length > m_iTotalLength)
                                    {
                                        double dCount = Math.Ceiling(Convert.ToDouble(sRcptMsg.Length) / Convert.ToDouble(m_iTotalLength));
                                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h * dCount, sRcptMsg, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                                        for (int i = 0; i < dCount; i++)
                                        {
                                            m_ih++;
                                        }
                                    }
                                    else
                                    {
                                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h * 2, sRcptMsg, m_CMainColor, 12, TextAlignment.Left, true, false, false, true, true));
                                        m_ih++;
                                        m_ih++;
                                    }
                                }
                            }
                        }
                        else
                        {
                            //일반크기
                            if (int.Parse(drType["bigfontyn"].ToString()) == 0)
                            {
                                // For rcode 35 on the serial printer, a line that fits is sent as
                                // is. A longer line is cut by KorPad to the line width, and the
                                // remainder goes out as a second line with no further width check.
                                if (int.Parse(drType["rcode"].ToString()) == 35) //고객요청 필드는 그냥 출력해준다.
                                {
                                    if (StringUtil.GetKoreanLength(sRcptMsg) <= m_iTotalLength)
                                    {
                                        ModSerialPrint.PrintDrawText(sRcptMsg, false, false, true);
                                    }
                                    else
                                    {
                                        string sTemp = KorPad(sRcptMsg, m_iTotalLength, false, false);
                                        ModSerialPrint.PrintDrawText(sTemp, false, false, true);
                                        // The remainder is made by removing the first line's text
                                        // with Replace. Replace drops every occurrence of that
                                        // text, not only the leading one, so the same text
                                        // repeated later in the message also disappears from the
                                        // second line.
                                        ModSerialPrint.PrintDrawText(sRcptMsg.Replace(sTemp, ""), false, false, true);
                                    }
                                }
                                else
                                {
                                    // For other serial rows, doublelineyn "1" sends the non-empty
                                    // SetJuso parts as separate lines. Otherwise the whole message
                                    // is sent in one PrintDrawText call, with no width check.
                                    if (drType["doublelineyn"].ToString() == "1")
                                    {
                                        SetJuso(sRcptMsg, m_iTotalLength, out sHead, out sBody, out sTail);
                                        if (sHead != "")
                                        {
                                            ModSerialPrint.PrintDrawText(sHead, false, false, true);
                                        }
                                        if (sBody != "")
                                        {
                                            ModSerialPrint.PrintDrawText(sBody, false, false, true);
                                        }
                                        if (sTail != "")
                                        {
                                            ModSerialPrint.PrintDrawText(sTail, false, false, true);
                                        }
                                    }
                                    else
                                    {
                                        ModSerialPrint.PrintDrawText(sRcptMsg, false, false, true);
                                    }
                                }
                            }
                            else
                            {
                                //큰크기
                                if (int.Parse(drType["rcode"].ToString()) == 35) //고객요청 필드는 그냥 출력해준다.
                                {
                                    if (StringUtil.GetKoreanLength(sRcptMsg) <= m_iTotalLength)
                                    {
                                        ModSerialPrint.PrintDrawText(sRcptMsg, false, false, true);
                                    }
                                    else
                                    {
                                        string sTemp = KorPad(sRcptMsg, m_iTotalLength, false, false);
                                        ModSerialPrint.PrintDrawText(sTemp, false, true, true);
                                        ModSerialPrint.PrintDrawText(sRcptMsg.Replace(sTemp, ""), false, true, true);
                                    }
                                }
                                else
                                {
                                    // Big-font serial rows use the same rules as the normal-size
                                    // block, with the second PrintDrawText flag set to true.
                                    if (drType["doublelineyn"].ToString() == "1")
                                    {
                                        SetJuso(sRcptMsg, m_iTotalLength, out sHead, out sBody, out sTail);
                                        if (sHead != "")
                                        {
                                            ModSerialPrint.PrintDrawText(sHead, false, true, true);
                                        }
                                        if (sBody != "")
                                        {
                                            ModSerialPrint.PrintDrawText(sBody, false, true, true);
                                        }
                                        if (sTail != "")
                                        {
                                            ModSerialPrint.PrintDrawText(sTail, false, true, true);
                                        }
                                    }
                                    else
                                    {
                                        ModSerialPrint.PrintDrawText(sRcptMsg, false, true, true);
                                    }
                                }
                            }
                        }

                        // An extra order-number line follows the dealnum row when
                        // AddonZalletra563Yn is on or the database user is one fixed demo account
                        // name. Equals on the boxed rep_col value compares text, so it matches
                        // only the exact lowercase "dealnum".
                        if ((GVar.ConfigDB.AddonZalletra563Yn || GVar.Db.DbUser.Equals("demo_user01")) && drType["rep_col"].Equals("dealnum"))
                        {
                            // The order number is characters 6 to 9 of dealnum, read as an
                            // integer, so leading zeros vanish. Example: "1234560042" gives "0042"
                            // and prints 42. dealnum must be at least 10 characters long with
                            // digits in that span, or Substring or Convert.ToInt32 throws.
                            int iNbos = Convert.ToInt32(dr["dealnum"].ToString().Substring(6, 4));
                            string sNbos = String.Format("*주문번호: {0}", iNbos);
                            if (m_bPrintDriveTypeYn)
                            {
                                m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sNbos, m_CMainColor, 12, TextAlignment.Left, true, false, false, true, true));
                                m_ih++;
                            }
                            else
                            {
                                ModSerialPrint.PrintDrawText(sNbos, false, true, true);
                            }
                        }
                    }
                    else
                    {
                        switch (int.Parse(drType["rep_type"].ToString()))
                        {
                            case 1: //영수증 상세
                                // In the item table, bigfontyn is not a font flag. Its value goes
                                // to iReceipType, which later picks which extra code (code1, code2
                                // or loadplace) is put in front of the product name. The value 4
                                // blanks the first column in the two-line layout.
                                iReceipType = int.Parse(drType["bigfontyn"].ToString());
                                double dProdLength = 0;
                                // dProdLength is the sum of the configured column widths, with
                                // vat_lenght included only when vat_printyn is "1". Later code
                                // reads the same fields with an (int) unboxing cast, so these
                                // columns must be stored as Int32.
                                if (drType["vat_printyn"].ToString() == "1")
                                {
                                    dProdLength = GMod.ConvertToDouble(drType["prod_length"].ToString()) + GMod.ConvertToDouble(drType["qty_length"].ToString()) + GMod.ConvertToDouble(drType["price_lenght"].ToString()) + GMod.ConvertToDouble(drType["vat_lenght"].ToString()) + GMod.ConvertToDouble(drType["total_lenght"].ToString());
                                }
                                else
                                {
                                    dProdLength = GMod.ConvertToDouble(drType["prod_length"].ToString()) + GMod.ConvertToDouble(drType["qty_length"].ToString()) + GMod.ConvertToDouble(drType["price_lenght"].ToString()) + GMod.ConvertToDouble(drType["total_lenght"].ToString());
                                }
                                // Column widths are normalised to the line width. On a
                                // 48-character line, a layout totalling less than 48 is widened to
                                // 26/6/8/8, or 18/6/8/8/8 with VAT; both sum to 48. On a
                                // 42-character line, a layout totalling more than 42 is narrowed
                                // to 20/6/8/8, or 12/6/8/8/8; both sum to 42. A 48-line layout of
                                // 48 or more, or a 42-line layout of 42 or less, keeps its
                                // configured widths.
                                if (m_iTotalLength == 48)
                                {
                                    if (dProdLength < 48)
                                    {
                                        drType["prod_length"]           = 26;
                                        drType["qty_length"]            = 6;
                                        drType["price_lenght"]          = 8;
                                        if (drType["vat_printyn"].ToString() == "1")
                                        {
                                            drType["prod_length"]       = 18;
                                            drType["vat_lenght"]        = 8;
                                        }
                                        drType["total_lenght"]          = 8;
                                    }
                                }
                                else
                                {
                                    if (dProdLength > 42)
                                    {
                                        drType["prod_length"]           = 20;
                                        drType["qty_length"]            = 6;
                                        drType["price_lenght"]          = 8;
                                        if (drType["vat_printyn"].ToString() == "1")
                                        {
                                            drType["prod_length"]       = 12;
                                            drType["vat_lenght"]        = 8;
                                        }
                                        drType["total_lenght"]          = 8;
                                    }
                                }


                                // This is the header row of the item table. The resource labels
                                // for product, quantity, price, optional VAT and total are fitted
                                // to the same widths as the item lines so the columns line up. The
                                // numeric columns pass true as the third KorPad argument.
                                sRcptMsg            = KorPad(Resources.Str02455, (int)(drType["prod_length"]), false, false);
                                sRcptMsg            += KorPad(Resources.Str00092, (int)(drType["qty_length"]), true, false);
                                sRcptMsg            += KorPad(Resources.Str00087, (int)(drType["price_lenght"]), true, false);
                                if (drType["vat_printyn"].ToString() == "1")
                                {
                                    sRcptMsg        += KorPad(Resources.Str00113, (int)(drType["vat_lenght"]), true, false);
                                }
                                sRcptMsg            += KorPad(Resources.Str00442, (int)(drType["total_lenght"]), true, false);
                                // In both modes the header row is followed by a PrintSplitLisnes
                                // call before the first item line.
                                if (m_bPrintDriveTypeYn)
                                {
                                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sRcptMsg, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                                    m_ih++;
                                    PrintSplitLisnes();
                                }
                                else
                                {
                                    ModSerialPrint.PrintDrawText(sRcptMsg, false, false, true);
                                    PrintSplitLisnes();
                                }



                                // temp is cleared for each item row. In the single-line layout it
                                // holds either the whole product name, or the part that fits the
                                // product column followed by the rest.
                                List<string> temp = new List<string>();
                                for (int iRcpt = 0; iRcpt < tbSaleEx.Rows.Count; iRcpt++)
                                {
                                    var dr2 = tbSaleEx.Rows[iRcpt];
                                    // In the two-line layout the name is kept whole, prefixed with
                                    // "*" when tax_type is 0. It is laid out later by
                                    // PrintWrappedReceiptProductName together with pnorm.
                                    if (m_b2LineYn)
                                    {
                                        sPName              = (int.Parse(dr2["tax_type"].ToString()) == 0 ? "*" : "") + dr2["pname"].ToString();
                                    }
                                    else
                                    {
                                        // In the single-line layout the name is fitted into the
                                        // product column. The column is two characters narrower
                                        // when order numbers are printed.
                                        sPName              = "";
                                        var sname           = dr2["pname"].ToString();
                                        int len             = 0;
                                        if (m_bIsPrintOrderNumber)
                                        {
                                            len             = (int)(drType["prod_length"]) - 2;
                                        }
                                        else
                                        {
                                            len = (int)(drType["prod_length"]);
                                        }
                                        temp.Clear();
                                        // KorPad cuts the name to len and TrimEnd removes any
                                        // padding, so a shorter result means the name did not fit.
                                        // Only temp[0] goes into the line, so the single-line
                                        // layout shows just the part that fits.
                                        string errorString  = KorPad(sname, len, false, false).TrimEnd();
                                        if (sname.Length > errorString.Length)
                                        {
                                            if (m_b2LineYn)
                                            {
                                                int i2      = -2;
                                                if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_2줄인쇄_상품명", false.ToString()) == false.ToString())
                                                {
                                                    i2      += -2;
                                                }
                                                if (m_bIsPrintOrderNumber)
                                                {
                                                    i2      += -2;
                                                }
                                                errorString = KorPad(sname, m_iTotalLength + i2, false, false).TrimEnd();
                                            }
                                            temp.Add(errorString);
                                            temp.Add(sname.Substring(errorString.Length, sname.Length - errorString.Length));
                                        }
                                        else
                                        {
                                            temp.Add(sname);
                                        }

                                        //18.12.27 과세구분표시
                                        if (int.Parse(dr2["tax_type"].ToString()) == 0)
                                        {
                                            sPName = "*";
                                        }
                                        // pnorm is appended in parentheses unless POS_2줄인쇄_상품명 is
                                        // on. The combined text is cut again to iPrintLen when the
                                        // line is built, so a long pnorm can be clipped off the
                                        // end.
                                        if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_2줄인쇄_상품명", false.ToString()) == true.ToString())
                                        {
                                            sPName          += temp[0];
                                        }
                                        else
                                        {
                                            sPName          += temp[0];
                                            if (dr2["pnorm"].ToString() != "")
                                            {
                                                sPName      += "(" + dr2["pnorm"].ToString() + ")";
                                            }
                                        }

                                    }

                                    // The numeric columns are unboxed with (double), so each must
                                    // hold a double. A DBNull or a value of another numeric type
                                    // throws InvalidCastException.
                                    dQty            = (double)dr2["qty"];
                                    dPrice          = (double)dr2["price"];
                                    dVat            = (double)dr2["vat"];
                                    dTotalAmt       = (double)dr2["tot_amt"];
                                    // With AddonHanForYu, each item also reads its discounted
                                    // total tot_amt_dc and its event name. setDcName is cleared
                                    // for every row and set only when the row's dc is non-zero and
                                    // the name is not empty. It then decides both the total column
                                    // and the label of the discount line below.
                                    if (GVar.ConfigDB.AddonHanForYu)
                                    {
                                        //이벤트 할인 표시 설정
                                        double eventDc  = double.Parse(dr2["dc"].ToString());
                                        dEventDcAmt     = double.Parse(dr2["tot_amt_dc"].ToString());
                                        sDcName         = dr2["han_eventdc_name"].ToString();
                                        setDcName       = string.Empty;
                                        if (eventDc != 0 && sDcName != "")
                                        {
                                            setDcName   = sDcName;
                                        }
                                    }


                                    //한줄 2줄
                                    bool b2Line1        = m_b2LineYn && GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_2줄인쇄_상품명", false.ToString()) == true.ToString();
                                    // In the two-line layout, iReceipType 1 or 2 puts code1 or
                                    // code2 in parentheses before the name when that column is
                                    // non-empty. iReceipType 3 adds loadplace, but only with
                                    // AddonZalletra563Yn. Example: code1 "A12" and name "*Milk"
                                    // give "(A12)*Milk".
                                    if (m_b2LineYn)
                                    {
                                        //  보조상품명 추가
                                        if (iReceipType == 1)
                                        {
                                            if (dr2["code1"].ToString() != "")
                                            {
                                                sPName = "(" + dr2["code1"].ToString() + ")" + sPName;
                                            }
                                        }
                                        else if (iReceipType == 2)
                                        {
                                            if (dr2["code2"].ToString() != "")
                                            {
                                                sPName = "(" + dr2["code2"].ToString() + ")" + sPName;
                                            }
                                        }
                                        else if ((iReceipType == 3) && (GVar.ConfigDB.AddonZalletra563Yn) && (dr2["loadplace"].ToString() != ""))
                                        {
                                            sPName = "(" + dr2["loadplace"].ToString() + ")" + sPName;
                                        }

                                        // In the two-line layout the first line's product column
                                        // carries pce_bcode1 instead of the name. That column is
                                        // left blank when iReceipType is 4 or b2Line1 is set.
                                        sRcptMsg        = KorPad(iReceipType == 4 || b2Line1 ? "" : dr2["pce_bcode1"].ToString(), (int)(drType["prod_length"]), false, false);
                                    }
                                    else
                                    {
                                        // The single-line layout reserves three columns for the
                                        // "NN " order prefix added just before printing. With
                                        // prod_length 20, the name gets 17 columns and "01 "
                                        // brings the product part back to 20.
                                        int iPrintLen   = (int)(drType["prod_length"]);
                                        if (m_bIsPrintOrderNumber)
                                        {
                                            iPrintLen -= 3;
                                        }
                                        sRcptMsg        = KorPad(sPName, iPrintLen, false, false);
                                    }
                                    // This prefix on sPName reaches the printed text only through
                                    // PrintWrappedReceiptProductName in the two-line layout; the
                                    // single-line layout prefixes sRcptMsg instead. The number is
                                    // the row position plus one, at least two digits, so the 100th
                                    // item prints "100 " and its line shifts by one column.
                                    if (m_bIsPrintOrderNumber)
                                    {
                                        sPName = string.Format("{0:00} ", iRcpt + 1) + sPName;
                                    }

                                    // The quantity uses the format from
                                    // GVar.ConfigDB.GetQtyStringFormat and is right-aligned in
                                    // qty_length. PadLeft never cuts, so a value wider than its
                                    // column pushes the rest of the line to the right.
                                    sRcptMsg        += String.Format(GVar.ConfigDB.GetQtyStringFormat(), dQty).PadLeft((int)(drType["qty_length"]), ' ');

                                    // A price_lenght of 0 leaves the price column out of the item
                                    // lines.
                                    if ((int)(drType["price_lenght"]) > 0)
                                    {
                                        sRcptMsg += String.Format(@"{0:#,##0}", dPrice).PadLeft((int)(drType["price_lenght"]), ' ');
                                    }

                                    if (drType["vat_printyn"].ToString() == "1")
                                    {
                                        sRcptMsg += String.Format(@"{0:#,##0}", dVat).PadLeft((int)(drType["vat_lenght"]), ' ');
                                    }

                                    #region 할인표시
                                    // In the total column, tot_amt_dc is printed only with
                                    // AddonHanForYu, POS_할인표시 on and an event name for the row. In
                                    // every other case tot_amt is printed.
                                    if (GVar.ConfigDB.AddonHanForYu)
                                    {
                                        if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_할인표시", false.ToString()) == true.ToString())
                                        {
                                            if (setDcName != "")
                                            {
                                                sRcptMsg += String.Format(@"{0:#,##0}", dEventDcAmt).PadLeft((int)(drType["total_lenght"]), ' ');
                                            }
                                            else
                                            {
                                                sRcptMsg += String.Format(@"{0:#,##0}", dTotalAmt).PadLeft((int)(drType["total_lenght"]), ' ');
                                            }
                                        }
                                        else
                                        {
                                            sRcptMsg        += String.Format(@"{0:#,##0}", dTotalAmt).PadLeft((int)(drType["total_lenght"]), ' ');
                                        }
                                    }
                                    else
                                    {
                                        sRcptMsg            += String.Format(@"{0:#,##0}", dTotalAmt).PadLeft((int)(drType["total_lenght"]), ' ');
                                    }
                                    #endregion


                                    // Each item adds exactly one row in driver mode. In the
                                    // two-line layout the text passes through
                                    // PrintWrappedReceiptProductName first, but m_ih still
                                    // advances by one, so the returned text sits in a one-row
                                    // border.
                                    if (m_bPrintDriveTypeYn)
                                    {
                                        if (!m_b2LineYn)
                                        {
                                            if (m_bIsPrintOrderNumber)
                                            {
                                                sRcptMsg = string.Format("{0:00} ", iRcpt + 1) + sRcptMsg;
                                            }
                                            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sRcptMsg, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                                            m_ih++;
                                        }
                                        else
                                        {
                                            sRcptMsg = PrintWrappedReceiptProductName(sPName, dr2["pnorm"].ToString(), sRcptMsg, (int)(drType["prod_length"]), b2Line1);
                                            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sRcptMsg, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                                            m_ih++;
                                        }
                                    }
                                    else
                                    {
                                        if (!m_b2LineYn)
                                        {
                                            if (m_bIsPrintOrderNumber)
                                            {
                                                sRcptMsg = string.Format("{0:00} ", iRcpt + 1) + sRcptMsg;
                                            }
                                            ModSerialPrint.PrintDrawText(sRcptMsg, false, false, true);
                                        }
                                        else
                                        {
                                            sRcptMsg = PrintWrappedReceiptProductName(sPName, dr2["pnorm"].ToString(), sRcptMsg, (int)(drType["prod_length"]), b2Line1);
                                            ModSerialPrint.PrintDrawText(sRcptMsg, false, false, true);
                                        }
                                    }

                                    #region 할인 표시 - 전표에 할인이 있을때만 출력
                                    // A discount line follows an item only when POS_할인표시 is on and
                                    // the row's dc is non-zero. It shows the event name
                                    // (AddonHanForYu with a name) or the Str02179 label, then
                                    // blank quantity, price and VAT columns, then the dc amount in
                                    // the total column. Example: widths 20/6/8/8 and dc 500 give a
                                    // 20-column label, 14 spaces and "     500", 42 characters in
                                    // all.
                                    if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_할인표시", false.ToString()) == true.ToString())
                                    {
                                        if ((double)dr2["dc"] != 0)
                                        {
                                            sRcptMsg        = "";
                                            if (GVar.ConfigDB.AddonHanForYu)
                                            {
                                                if (setDcName != "")
                                                {
                                                    sRcptMsg = KorPad(setDcName, (int)(drType["prod_length"]), false, true);
                                                }
                                                else
                                                {
                                                    sRcptMsg = KorPad(Resources.Str02179, (int)(drType["prod_length"]), false, true);
                                                }
                                            }
                                            else
                                            {
                                                sRcptMsg = KorPad(Resources.Str02179, (int)(drType["prod_length"]), false, false);
                                            }



                                            sRcptMsg        += "".PadLeft((int)(drType["qty_length"]), ' ');
                                            sRcptMsg        += "".PadLeft((int)(drType["price_lenght"]), ' ');
                                            if (drType["vat_printyn"].ToString() == "1")
                                            {
                                                sRcptMsg    += "".PadLeft((int)(drType["vat_lenght"]), ' ');
                                            }
                                            sRcptMsg        += String.Format(@"{0:#,##0}", (double)dr2["dc"]).PadLeft((int)(drType["total_lenght"]), ' ');

                                            if (m_bPrintDriveTypeYn)
                                            {
                                                m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sRcptMsg, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                                                m_ih++;
                                            }
                                            else
                                            {
                                                ModSerialPrint.PrintDrawText(sRcptMsg, false, false, true);
                                            }
                                        }
                                    }
                                    #endregion
                                }
                                break;
                            case 2: //프린터 상단부 기본정보
                                // Header facts by rcode. 37 prints data_created reformatted as
                                // yyyy-MM-dd HH:mm:ss, and Convert.ToDateTime throws on text it
                                // can't parse. 6 prints the logged-in user name, 10 the current
                                // clock time, and 14 and 24 the balances fetched before the loop.
                                switch (int.Parse(drType["rcode"].ToString()))
                                {
                                    case 37:
                                        DateTime curr_sell_date = Convert.ToDateTime(dr["data_created"].ToString()); //주문등록 일시
                                        sRcptMsg = string.Format("{0} {1}", drType["rep_alias"].ToString(), curr_sell_date.ToString("yyyy-MM-dd HH:mm:ss")); //주문등록 일시
                                        break;

                                    case 6: //담당
                                        sRcptMsg = drType["rep_alias"].ToString() + @" " + GVar.LoginUser.UserName; // 작성자
                                        break;

                                    case 10:    //현재 시각 출력
                                        // When POS_Name is set, the time line gets that name in
                                        // parentheses and is cut to the line width by KorPad, so a
                                        // long name can be truncated. Without a name, the line is
                                        // not cut.
                                        sRcptMsg = J3Main.Properties.Settings.Default.POS_Name;
                                        if (sRcptMsg != "")
                                        {
                                            sRcptMsg = KorPad(drType["rep_alias"].ToString() + @" " + DateTime.Now.ToString(@"yyyy-MM-dd HH:mm:ss") + @" (" + sRcptMsg + ")", m_iTotalLength, false, false);
                                        }
                                        else
                                        {
                                            sRcptMsg = drType["rep_alias"].ToString() + @" " + DateTime.Now.ToString(@"yyyy-MM-dd HH:mm:ss");
                                        }
                                        break;

                                    case 14:    //받은금액 = 지점별 입금금액(미수금 사용자)
                                        sRcptMsg                = drType["rep_alias"].ToString();
                                        // rcode 14 prints dMisoAmt and rcode 24 prints dSakAmt.
                                        // Both are right-aligned like the type 0 amount lines, but
                                        // without the one-column big-font adjustment, and both are
                                        // 0 when GetBaln was skipped.
                                        sRcptAmt                = String.Format("{0:#,##0}", dMisoAmt);
                                        iStrLen                 = StringUtil.GetKoreanLength(sRcptMsg);
                                        iStrLen                 = m_iTotalLength - iStrLen;
                                        sRcptMsg                += sRcptAmt.PadLeft(iStrLen, ' '); // 금액
                                        break;
                                    case 24:    //미수금 = 지점별 미입금금액
                                        sRcptMsg                = drType["rep_alias"].ToString();
                                        sRcptAmt                = String.Format("{0:#,##0}", dSakAmt);
                                        iStrLen                 = StringUtil.GetKoreanLength(sRcptMsg);
                                        iStrLen                 = m_iTotalLength - iStrLen;
                                        sRcptMsg                += sRcptAmt.PadLeft(iStrLen, ' '); // 금액
                                        break;
                                }

                                // In driver mode a type 2 row always takes exactly one row,
                                // however long its text.
                                if (m_bPrintDriveTypeYn)
                                {
                                    if (int.Parse(drType["bigfontyn"].ToString()) == 0)
                                    {
                                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sRcptMsg, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                                        m_ih++;
                                    }
                                    else
                                    {
                                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sRcptMsg, m_CMainColor, 12, TextAlignment.Left, true, false, false, true, true));
                                        m_ih++;
                                    }
                                }
                                else
                                {
                                    if (int.Parse(drType["bigfontyn"].ToString()) == 0)
                                    {
                                        ModSerialPrint.PrintDrawText(sRcptMsg, false, false, true);
                                    }
                                    else
                                    {
                                        ModSerialPrint.PrintDrawText(sRcptMsg, false, true, true);
                                    }
                                }
                                break;
                            case 3:  //카드전용영역
                                switch (int.Parse(drType["rcode"].ToString()))
                                {
                                    case 28: //카드영수증 처리

                                        // The approval details are printed only when the static
                                        // m_iReceipType, not the item table's local iReceipType,
                                        // is above zero and approval rows exist. Each approval row
                                        // prints its own block. Approval types 4 and 5 share the
                                        // first layout; all other types use the second layout
                                        // below.
                                        if (m_iReceipType > 0 && tbVan != null && tbVan.Rows.Count > 0)
                                        {
                                            for (int iRowVan = 0; iRowVan < tbVan.Rows.Count; iRowVan++)
                                            {
                                                var drVan = tbVan.Rows[iRowVan];
                                                if (int.Parse(drVan["approvaltype"].ToString()) == 4 || int.Parse(drVan["approvaltype"].ToString()) == 5)
                                                {
                                                    PrintSplitLisnes();
                                                    if (m_bPrintDriveTypeYn)
                                                    {
                                                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, String.Format("<{0}>", Resources.Str02498), m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                                                        m_ih++;
                                                    }
                                                    else
                                                    {
                                                        ModSerialPrint.PrintDrawText(String.Format("<{0}>", Resources.Str02498), false, false, true);
                                                    }
                                                    PrintSplitLisnes();

                                                    sRcptMsg = "";
                                                    // The types 4 and 5 block is a bracketed Str02498
                                                    // heading between separators, followed by sno,
                                                    // memcom, memno, the price with thousands
                                                    // separators, the installment line and agreeno. In
                                                    // driver mode each takes one row, with no width
                                                    // check.
                                                    sRcptMsg = Resources.Str02506 + @" " + drVan["sno"].ToString();
                                                    if (m_bPrintDriveTypeYn)
                                                    {
                                                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sRcptMsg, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                                                        m_ih++;
                                                    }
                                                    else
                                                    {
                                                        ModSerialPrint.PrintDrawText(sRcptMsg, false, false, true);
                                                    }

                                                    sRcptMsg = "";
                                                    sRcptMsg = Resources.Str09072 + @" " + drVan["memcom"].ToString();
                                                    if (m_bPrintDriveTypeYn)
                                                    {
                                                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sRcptMsg, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                                                        m_ih++;
                                                    }
                                                    else
                                                    {
                                                        ModSerialPrint.PrintDrawText(sRcptMsg, false, false, true);
                                                    }
                                                    sRcptMsg   = "";
                                                    sRcptMsg   = Resources.Str09073 + @" " + drVan["memno"].ToString();
                                                    if (m_bPrintDriveTypeYn)
                                                    {
                                                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sRcptMsg, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                                                        m_ih++;
                                                    }
                                                    else
                                                    {
                                                        ModSerialPrint.PrintDrawText(sRcptMsg, false, false, true);
                                                    }
                                                    sRcptMsg   = "";


                                                    sRcptMsg = Resources.Str02658 + @" " + String.Format(@"{0:#,##0}", double.Parse(drVan["price"].ToString()));
                                                    if (m_bPrintDriveTypeYn)
                                                    {
                                                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sRcptMsg, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                                                        m_ih++;
                                                    }
                                                    else
                                                    {
                                                        ModSerialPrint.PrintDrawText(sRcptMsg, false, false, true);
                                                    }

                                                    sRcptMsg = "";
                                                    // Installment text: an allot of "00" or empty uses
                                                    // Str09074. Otherwise the number is reparsed to drop
                                                    // leading zeros, so "03" becomes "3" followed by
                                                    // Str09075. A non-numeric allot makes int.Parse
                                                    // throw.
                                                    if (drVan["allot"].ToString() == "00" || drVan["allot"].ToString() == "")
                                                    {
                                                        sRcptMsg = Resources.Str09074;
                                                    }
                                                    else
                                                    {
                                                        sRcptMsg = int.Parse(drVan["allot"].ToString()).ToString() + Resources.Str09075;
                                                    }
                                                    sRcptMsg = Resources.Str02671 + " " + sRcptMsg;
                                                    if (m_bPrintDriveTypeYn)
                                                    {
                                                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sRcptMsg, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                                                        m_ih++;
                                                    }
                                                    else
                                                    {
                                                        ModSerialPrint.PrintDrawText(sRcptMsg, false, false, true);
                                                    }

                                                    sRcptMsg = "";
                                                    sRcptMsg = Resources.Str02529 + @" " + drVan["agreeno"].ToString();
                                                    if (m_bPrintDriveTypeYn)
                                                    {
                                                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sRcptMsg, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                                                        m_ih++;
                                                    }
                                                    else
                                                    {
                                                        ModSerialPrint.PrintDrawText(sRcptMsg, false, false, true);
                                                    }

                                                    //밴잔액
                                                    if (ModVan.m_VanKind == ModVan.VanKind.VK_NICE_KCP && !string.IsNullOrEmpty(ModVan.m_sBalance.ToString()) && ModVan.m_sBalance.ToString().Contains(':'))
                                                    {
                                                        sRcptMsg = "";
                                                        // m_sBalance is read as "label: amount원...". The
                                                        // text before the first ':' is the label. The text
                                                        // after it, cut at the first '원' and trimmed, must
                                                        // parse as Int32. Example: "Bal : 12000원" prints
                                                        // "Bal: 12,000원". Text after a second ':' is
                                                        // ignored, and the same shared balance is printed
                                                        // for every qualifying approval row.
                                                        sRcptMsg = ModVan.m_sBalance.Split(':')[0].Trim().ToString() + ": " + string.Format(@"{0:#,0}", Convert.ToInt32(ModVan.m_sBalance.Split(':')[1].Trim().Split('원')[0].ToString())) + @"원";
                                                        if (m_bPrintDriveTypeYn)
                                                        {
                                                            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sRcptMsg, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                                                            m_ih++;
                                                        }
                                                        else
                                                        {
                                                            ModSerialPrint.PrintDrawText(sRcptMsg, false, false, true);
                                                        }
                                                    }

                                                    //신한카드 대표가맹점 이슈(18.03.06): 영수증에 카드영수증구분 추가
                                                    if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_카드영수증구분", false.ToString()) == true.ToString())
                                                    {
                                                        // With POS_카드영수증구분 on, the first of
                                                        // m_iCopies_CardType01, 02 and 03 that is above zero
                                                        // picks the label, and the counters drop at the end
                                                        // of each copy. Example: counters 1, 1, 0 with two
                                                        // copies print Str09084 on the first copy and
                                                        // Str09085 on the second.
                                                        sRcptMsg = string.Empty;
                                                        if (m_iCopies_CardType01 > 0)
                                                        {
                                                            sRcptMsg = Resources.Str09084;
                                                        }
                                                        else if (m_iCopies_CardType02 > 0)
                                                        {
                                                            sRcptMsg = Resources.Str09085;
                                                        }
                                                        else if (m_iCopies_CardType03 > 0)
                                                        {
                                                            sRcptMsg = Resources.Str09086;
                                                        }

                                                        if (sRcptMsg != string.Empty)
                                                        {
                                                            if (m_bPrintDriveTypeYn)
                                                            {
                                                                m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sRcptMsg, m_CMainColor, 12, TextAlignment.Center, false, false, false, true, true));
                                                                m_ih++;
                                                            }
                                                            else
                                                            {
                                                                // On the serial printer the label is right-padded to
                                                                // 15 characters before sending; the driver path
                                                                // centres it instead.
                                                                sRcptMsg = sRcptMsg.PadRight(15, ' ');
                                                                ModSerialPrint.PrintDrawText(sRcptMsg, false, false, true);
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // For approval types other than 4 and 5, a title is
                                                    // taken from approvaltype 1, 2 or 3, followed by
                                                    // sno, agreeno, price and memcom lines. Only the
                                                    // memcom line is checked for width, and it takes two
                                                    // rows in driver mode when it is too long.
                                                    PrintSplitLisnes();
                                                    if (int.Parse(drVan["approvaltype"].ToString()) == 1)
                                                    {
                                                        sRcptMsg = Resources.Str09087;
                                                    }
                                                    else if (int.Parse(drVan["approvaltype"].ToString()) == 2)
                                                    {
                                                        sRcptMsg = Resources.Str09088;
                                                    }
                                                    else if (int.Parse(drVan["approvaltype"].ToString()) == 3)
                                                    {
                                                        sRcptMsg = Resources.Str09089;
                                                    }
                                                    if (m_bPrintDriveTypeYn)
                                                    {
                                                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sRcptMsg, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                                                        m_ih++;
                                                    }
                                                    else
                                                    {
                                                        ModSerialPrint.PrintDrawText(sRcptMsg, false, false, true);
                                                    }


                                                    PrintSplitLisnes();

                                                    sRcptMsg = "";
                                                    sRcptMsg = Resources.Str09080 + @" " + drVan["sno"].ToString();
                                                    if (m_bPrintDriveTypeYn)
                                                    {
                                                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sRcptMsg, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                                                        m_ih++;
                                                    }
                                                    else
                                                    {
                                                        ModSerialPrint.PrintDrawText(sRcptMsg, false, false, true);
                                                    }

                                                    sRcptMsg = "";
                                                    sRcptMsg = Resources.Str02529 + @" " + drVan["agreeno"].ToString();
                                                    if (m_bPrintDriveTypeYn)
                                                    {
                                                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sRcptMsg, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                                                        m_ih++;
                                                    }
                                                    else
                                                    {
                                                        ModSerialPrint.PrintDrawText(sRcptMsg, false, false, true);
                                                    }

                                                    sRcptMsg = "";
                                                    sRcptMsg = Resources.Str02625 + String.Format(@"{0:#,##0}", double.Parse(drVan["price"].ToString()));
                                                    if (m_bPrintDriveTypeYn)
                                                    {
                                                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sRcptMsg, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                                                        m_ih++;
                                                    }
                                                    else
                                                    {
                                                        ModSerialPrint.PrintDrawText(sRcptMsg, false, false, true);
                                                    }

                                                    sRcptMsg = "";
                                                    sRcptMsg = Resources.Str09076 + @" " + drVan["memcom"].ToString();
                                                    if (m_bPrintDriveTypeYn)
                                                    {
                                                        if (StringUtil.GetKoreanLength(sRcptMsg) <= m_iTotalLength)
                                                        {
                                                            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sRcptMsg, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                                                            m_ih++;
                                                        }
                                                        else
                                                        {
                                                            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h * 2, sRcptMsg, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                                                            m_ih++;
                                                            m_ih++;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        ModSerialPrint.PrintDrawText(sRcptMsg, false, false, true);
                                                    }
                                                }
                                            }
                                        }
                                        break;
                                    case 29: //본인-비본인  
                                        sRcptMsg = ""; 
                                        // rcode 29 compares the sale's card_amount with 50000.
                                        // Strictly above prints Str09090; exactly 50000 or less
                                        // prints Str09091. double.Parse throws if card_amount is
                                        // empty.
                                        if (double.Parse(dr["card_amount"].ToString()) > 50000)
                                        {
                                            sRcptMsg = Resources.Str09090;
                                        }
                                        else
                                        {
                                            sRcptMsg = Resources.Str09091;
                                        }
                                        if (m_bPrintDriveTypeYn)
                                        {
                                            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sRcptMsg, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                                            m_ih++;
                                        }
                                        else
                                        {
                                            ModSerialPrint.PrintDrawText(sRcptMsg, false, false, true);
                                        }
                                        break;
                                    case 30: //바코드
                                        // rcode 30 prints dealnum as a barcode on the serial
                                        // printer only. In driver mode this layout row adds
                                        // nothing and m_ih does not move.
                                        if (!m_bPrintDriveTypeYn)
                                        {
                                            sRcptMsg = dr["dealnum"].ToString();
                                            ModSerialPrint.PrintBarCode(sRcptMsg, -1, 2, 60, 2);
                                        }
                                        break;
                                }
                                break;

                            case 4: //하단부 문구
                                //고객요청
                                sRcptMsg = drType["memo"].ToString().Trim();
                                if (sRcptMsg != "")
                                {
                                    // The trimmed memo is split into lines by turning each CRLF
                                    // into '|'. A literal '|' in the memo therefore also starts a
                                    // new line, while a lone LF does not. Each piece is printed on
                                    // its own.
                                    sRcptMsg = sRcptMsg.Replace("\r\n", "|");
                                    var sMsg2 = sRcptMsg.Split('|');
                                    if (sMsg2.Length > 0)
                                    {
                                        for (int i = 0; i < sMsg2.Length; i++)
                                        {
                                            sRcptMsg = sMsg2[i];
                                            if (m_bPrintDriveTypeYn)
                                            {
                                                // In driver mode a memo line takes one row if it
                                                // fits the measured width, otherwise one
                                                // double-height row, whatever its length.
                                                if (StringUtil.GetKoreanLength(sRcptMsg) <= m_iTotalLength)
                                                {
                                                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sRcptMsg, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                                                    m_ih++;
                                                }
                                                else
                                                {
                                                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h * 2, sRcptMsg, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                                                    m_ih++;
                                                    m_ih++;
                                                }
                                            }
                                            else
                                            {
                                                if (StringUtil.GetKoreanLength(sRcptMsg) <= m_iTotalLength)
                                                {
                                                    ModSerialPrint.PrintDrawText(sRcptMsg, false, false, true);
                                                }
                                                else
                                                {
                                                    // On the serial printer each memo piece is cut into
                                                    // chunks whose Encoding.Default byte count fits
                                                    // m_iTotalLength. Characters are added one at a time
                                                    // while the remaining budget iPos allows. Example:
                                                    // if each Korean character counts as 2 bytes, a
                                                    // 30-character line at width 42 prints 21 characters
                                                    // (42 bytes) and then the remaining 9.
                                                    int iStart = 0;
                                                    while(iStart < sRcptMsg.Length)
                                                    {
                                                        int iPos = m_iTotalLength;
                                                        int iEnd = iStart;
                                                        while( iPos > 0 && iEnd < sRcptMsg.Length)
                                                        {
                                                            int iby = Encoding.Default.GetByteCount( sRcptMsg[iEnd].ToString());
                                                            if( iPos - iby < 0 ) {
                                                                break;
                                                            }
                                                            iPos -= iby;
                                                            iEnd++;
                                                        }

                                                        string str   = sRcptMsg.Substring(iStart, iEnd - iStart);
                                                        // 한글 자르기
                                                        if( iPos == 0 &&
                                                            iEnd < sRcptMsg.Length &&
                                                            Encoding.Default.GetByteCount(sRcptMsg[iEnd - 1].ToString()) == 1 &&
                                                            Encoding.Default.GetByteCount( str) > m_iTotalLength ) 
                                                        {
                                                            // The chunk loses its last character only when all
                                                            // of these hold: the byte budget was used up
                                                            // exactly, more text remains, the last character is
                                                            // single-byte, and the chunk's byte count still
                                                            // exceeds the width.
                                                            str = str.Substring(0, str.Length - 1 );
                                                        }
                                                        ModSerialPrint.PrintDrawText(str, false, false, true);
                                                        // iStart moves to the end of the chunk, so the outer
                                                        // loop repeats until it reaches the end of the
                                                        // piece.
                                                        iStart = iEnd;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }

                // A serial copy ends with 4 blank lines plus the POS_하단여백 setting, and then
                // PrintEnd. A driver copy gets 2 blank rows plus the same setting. Example:
                // POS_하단여백 "3" gives 7 blank lines on the serial printer and 5 rows in driver
                // mode.
                if (!m_bPrintDriveTypeYn)
                {
                    for (int iRow = 0; iRow < 4 + GMod.ConvertToInt(GMod.GetUserConfig("PosSetUpWindow", 1).GetValue(@"POS_하단여백", "0")); iRow++)
                    {
                        ModSerialPrint.PrintDrawText(" ", false, false, true);
                    }
                    ModSerialPrint.PrintEnd();
                }
                else
                {
                    Color cWhite = Colors.White;

                    for (int iRow = 0; iRow < 2 + GMod.ConvertToInt(GMod.GetUserConfig("PosSetUpWindow", 1).GetValue(@"POS_하단여백", "0")); iRow++)
                    {
                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, "  ", m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true));
                        m_ih++;
                    }
                }

                //ADD 신한카드 대표가맹점 카드 출력 갯수 초기화(18.03.06)
                if (m_iCopies_CardType01 > 0)
                {
                    // Exactly one card-type counter drops per copy, in 01, 02, 03 order, whether
                    // or not the card label was printed. With counters 2, 1, 0 and three copies,
                    // the labels run Str09084, Str09084, Str09085.
                    m_iCopies_CardType01--;
                }
                else if (m_iCopies_CardType02 > 0)
                {
                    m_iCopies_CardType02--;
                }
                else if (m_iCopies_CardType03 > 0)
                {
                    m_iCopies_CardType03--;
                }
            }

            if (m_bPrintDriveTypeYn)
            {
                // In driver mode the pages are drawn only after every copy has been built, and the
                // window is then shown with ShowDialog. The serial path closes the port opened
                // before the loop.
                m_wnd.DrawPage();
                m_wnd.ShowDialog();
            }
            else
            {
                ModSerialPrint.ClosePortSerial();
            }


            //멀티포트 추가 출력 옵션
            if (J3Main.Properties.Settings.Default.POS_OpenMultiPort && GVar.ConfigDB.AddonZalletra563Yn)
            {
                // Extra ports run only with POS_OpenMultiPort and AddonZalletra563Yn. Each copy
                // opens, prints to and closes port 2 and then port 3 separately, so a port that
                // fails to open is skipped without affecting the other. PrintDrawText2 and
                // PrintDrawText3 are called with no text, so what they send is decided inside
                // ModSerialPrint.
                for (int iCount = 0; iCount < m_iCopy; iCount++)
                {
                    if (ModSerialPrint.OpenPortSerial2(false))
                    {
                        ModSerialPrint.PrintInit2();
                        ModSerialPrint.PrintDrawText2();
                        ModSerialPrint.PrintEnd2();
                        ModSerialPrint.ClosePortSerial2();
                    }

                    if (ModSerialPrint.OpenPortSerial3(false))
                    {
                        ModSerialPrint.PrintInit3();
                        ModSerialPrint.PrintDrawText3();
                        ModSerialPrint.PrintEnd3();
                        ModSerialPrint.ClosePortSerial3();
                    }
                }
            }


            //주문번호, 바코드 추출하여 출력
            if (GVar.ConfigDB.AddonZalletra563Yn)
            {

                // The order-number slip is printed once per call, after all copies, and it always
                // goes through serial port 0, even when the receipt itself was printed in driver
                // mode. If the port can't be opened, only this slip is skipped, because nothing
                // else follows.
                if (!ModSerialPrint.OpenPortSerial(false, 0))
                {
                    return;
                }

                ModSerialPrint.PrintInit();

                //dr - 맨 처음 취득한 전표        //dcode- 전표번호
                string dCode = dr["dealnum"].ToString();

                // This uses the same extraction as the dealnum layout row, characters 6 to 9 as an
                // integer, so "1234560042" prints 42. dealnum must be at least 10 characters long
                // with digits in that span.
                int nbos = Convert.ToInt32(dCode.Substring(6, 4));

                string sNbos = String.Format("주문번호 : {0}", nbos);


                // The order number is printed with all three flags true, as the title is. It is
                // followed by a blank line, a barcode of the full dealnum and another blank line
                // before PrintEnd and the port close.
                ModSerialPrint.PrintDrawText(sNbos, true, true, true);
                ModSerialPrint.PrintDrawText(" ", true, true, true);

                //전표번호 바코드 출력
                ModSerialPrint.PrintBarCode(dCode, -1, 2, 60, 2);

                ModSerialPrint.PrintDrawText(" ", false, false, true);

                ModSerialPrint.PrintEnd();
                ModSerialPrint.ClosePortSerial();
            }
        }
        #endregion
    }
}
