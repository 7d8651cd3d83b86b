/*
 * Lays out a Korean tax invoice on a preprinted form as text boxes placed at fixed coordinates,
 * and mails the result. Print_Header_Data and Print_Product_Data each draw two copies of the form
 * on one sheet, with the second copy shifted 148 units down. Both read their data, margins and
 * options from shared state: m_dtTable, m_dLeftMargin, m_dUpMargin, the m_bchk flags and the type
 * indexes. The header takes every party, date and total from the first table row only. The item
 * section prints up to three rows one per line and folds any further rows into a single summary
 * line. SendMail configures a PrintPreviewWindow, calls RePrint on it, captures the pages as PDF
 * files with the cancel print type, asks for an email login and then opens a send window addressed
 * to a customer chosen from the grid selection.
 */
using MjLib;
using MjWpfForms;
using J3Main.DbObject;
using System;
using System.Data;
using System.Printing;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Printing;
using MjWpfControls;
using MjLib.DB;

namespace J3Main
{
    public partial class ETaxV3ManageUC : MdiChildCommon
    {
        /// <summary>
        /// 사용자 입력용지에 대한 정보가 표시되는 Page
        /// </summary>
        /// <param name="_wnd"></param>
        #region 페이지 정보 표시

        private void Print_Header_Data(PrintPreviewWindow _wnd)
        {
            #region 프린트 좌표세팅

            // Every box is drawn in black. topPos is the horizontal origin and takes the left
            // margin; upMargin is the vertical origin and takes the top margin. Shifting both by
            // the user's margins moves the whole layout as one piece, so it can be aligned with
            // the paper.
            var brush = System.Windows.Media.Colors.Black;
            var topPos = 25d;
            var upMargin = 8d;

            // This is the vertical distance between the two copies. It is added to upMargin once,
            // before the second pass, so every coordinate of the second copy lands 148 units below
            // the same field on the first copy.
            var frm_eight = 148d;

            topPos += m_dLeftMargin;
            upMargin += m_dUpMargin;

            #endregion

            // Rows[0] throws IndexOutOfRangeException when m_dtTable has no rows, so this method
            // needs at least one row. Later rows never affect the header.
            var row = m_dtTable.Rows[0];                        // 상단부 입력은 첫 데이터만 사용

            // Pass 0 draws the first copy and pass 1 the second. Almost every field is the same on
            // both passes; only the phone/fax line and the contact-person line differ, as
            // described below.
            for (var forPage = 0; forPage < 2; forPage++)
            {
                if (forPage == 1)                               // 1,2 페이지 출력 데이터 위치 세팅
                {
                    upMargin += frm_eight;
                }

                // 상단부 입력

                if (m_bchk_Phone)
                {
                    // The first copy shows the receiving party's telephone and fax (telno, faxno).
                    // The second copy shows the sending party's (otelno1, ofaxno). Both use the
                    // same 80 by 4 box at the top left.
                    if (forPage == 0)
                    {
                        string strTelFax = "[수신 T:" + row["telno"].ToString() + " F:" + row["faxno"].ToString() + "]";

                        _wnd.Document.AddBorder(_wnd.Border(topPos + 1, upMargin, 80.0, 4.0, strTelFax, brush, 11.0F,
                            TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center));
                    }
                    else
                    {
                        string strOtelFax = "[송신 T:" + row["otelno1"].ToString() + " F:" + row["ofaxno"].ToString() + "]";

                        _wnd.Document.AddBorder(_wnd.Border(topPos + 1, upMargin, 80.0, 4.0, strOtelFax, brush, 11.0F,
                            TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center));
                    }
                }

                // The contact-person line sits 130 units below the copy's origin and is printed on
                // the first copy only.
                if (m_bchkDamDang && forPage == 0)
                {
                    string strCharge = "담당자 : " + row["charge_name"].ToString();

                    _wnd.Document.AddBorder(_wnd.Border(topPos + 1, upMargin + 130, 80.0, 5.0, strCharge, brush, 11.0F,
                            TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center));
                }

                if (m_bchkPrnBookNo)
                {
                    // The two book numbers go into narrow 8-wide boxes at x+147 and x+160 on the
                    // top line. They are drawn at 14pt and centred.
                    var strBook1 = row["bookno1"].ToString();
                    var strBook2 = row["bookno2"].ToString();

                    _wnd.Document.AddBorder(_wnd.Border(topPos + 147, upMargin, 8.0, 6.5, strBook1, brush, 14.0F,
                            TextAlignment.Center, false, false, false, true, true, "", VerticalAlignment.Center));

                    _wnd.Document.AddBorder(_wnd.Border(topPos + 160, upMargin, 8.0, 6.5, strBook2, brush, 14.0F,
                            TextAlignment.Center, false, false, false, true, true, "", VerticalAlignment.Center));
                }

                // The seal is a 15 by 15 box at x+74.5, y+18. Unlike the text boxes, its content
                // is a file path and its second boolean flag is set.
                if (m_bchkSeal == true)
                {
                    // For kind 0, the path comes from OfficesTable for an office code stored in PC
                    // config; the logged-in user's office code is the default. Int32.Parse throws
                    // if the stored value is not an integer. Any other kind uses a path stored
                    // directly in PC config, with an empty string as the default.
                    if (m_iSealKInd == 0)                           // 공급받는 사업자 도장
                    {
                        _wnd.Document.AddBorder(_wnd.Border(topPos + 74.5, upMargin + 18, 15.0, 15.0,
                            OfficesTable.GetSealFilePath(GVar.Db, Int32.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_사업장설정", GVar.LoginUser.OfficeCode.ToString()))),
                            brush, 14.0F, TextAlignment.Center, false, true, false, true, true, "", VerticalAlignment.Center));
                    }
                    else
                    {
                        _wnd.Document.AddBorder(_wnd.Border(topPos + 74.5, upMargin + 18, 15.0, 15.0,
                            GVar.ConfigPC.GetValue("세금계산서인쇄_도장", "").ToString(), brush, 14.0F, TextAlignment.Center,
                            false, true, false, true, true, "", VerticalAlignment.Center));
                    }
                }

                // 공급받는사업장 일련번호 라벨
                var left = 4.2d;
                // The serial number is drawn one character per 4.2-wide box starting at x+147,
                // directly below the book numbers.
                if (m_bchkPrnSerial)
                {
                    // Exactly six characters of taxsn are placed. A shorter value makes Substring
                    // throw ArgumentOutOfRangeException, and characters after the sixth are
                    // dropped.
                    for (var i = 0; i < 6; i++)
                    {
                        _wnd.Document.AddBorder(_wnd.Border(topPos + 147 + left * i, upMargin + 6.5, left, 6.0,
                            row["taxsn"].ToString().Substring(i, 1), brush, 14.0F, TextAlignment.Center, false, false, false, true, true,
                            "", VerticalAlignment.Center));
                    }
                }

                // 공급자 정보 출력
                if (m_bchkCPPrn)
                {
                    // ocomp_sn is drawn at 16pt with the first boolean flag set. The supplier
                    // boxes below are filled with KorPad results built with lengths 43, 20, 78, 32
                    // and 37.
                    _wnd.Document.AddBorder(_wnd.Border(topPos + 21.5, upMargin + 13, 62.5, 9.0,
                        row["ocomp_sn"].ToString(), brush, 16F, TextAlignment.Center, true, false, false, true, true,
                        "", VerticalAlignment.Center));

                    _wnd.Document.AddBorder(_wnd.Border(topPos + 21.5, upMargin + 20.8, 38.0, 9.0,
                        KorPad(row["ocomp_name"].ToString(), 43, false), brush, 12F, TextAlignment.Left, false, false, false, true, true,
                        "", VerticalAlignment.Center));

                    _wnd.Document.AddBorder(_wnd.Border(topPos + 63.8, upMargin + 20.8, 16.0, 9.0,
                        KorPad(row["oceo_name"].ToString(), 20, false), brush, 12F, TextAlignment.Center, false, false, false, true, true,
                        "", VerticalAlignment.Center));

                    _wnd.Document.AddBorder(_wnd.Border(topPos + 21.5, upMargin + 29.5, 62.5, 9.0,
                        KorPad(row["oaddr"].ToString(), 78, false), brush, 12F, TextAlignment.Left, false, false, false, true, true,
                        "", VerticalAlignment.Center));

                    _wnd.Document.AddBorder(_wnd.Border(topPos + 21.5, upMargin + 37.62, 27.0, 9.0,
                        KorPad(row["obiz_status"].ToString(), 32, false), brush, 12F, TextAlignment.Left, false, false, false, true, true,
                        "", VerticalAlignment.Center));

                    _wnd.Document.AddBorder(_wnd.Border(topPos + 53.5, upMargin + 37.62, 31.0, 9.0,
                        KorPad(row["obiz_item"].ToString(), 37, false), brush, 12F, TextAlignment.Left, false, false, false, true, true,
                        "", VerticalAlignment.Center));
                }

                // 공급받는 사업자 정보

                _wnd.Document.AddBorder(_wnd.Border(topPos + 106.5, upMargin + 13, 66.0, 9.0,
                        row["comp_sn"].ToString(), brush, 16F, TextAlignment.Center, true, false, false, true, true,
                        "", VerticalAlignment.Center));

                // The receiver block has no option and is always printed. It mirrors the supplier
                // layout, shifted to x+106.5, with KorPad lengths of 45, 20, 82, 32 and 40. The
                // ceo_name box sits at x+149 and biz_item at x+138.
                _wnd.Document.AddBorder(_wnd.Border(topPos + 106.5, upMargin + 20.8, 38.0, 9.0,
                       KorPad(row["comp_name"].ToString(), 45, false), brush, 12F, TextAlignment.Left, false, false, false, true, true,
                       "", VerticalAlignment.Center));

                _wnd.Document.AddBorder(_wnd.Border(topPos + 149, upMargin + 20.8, 18.0, 9.0,
                       KorPad(row["ceo_name"].ToString(), 20, false), brush, 12F, TextAlignment.Center, false, false, false, true, true,
                       "", VerticalAlignment.Center));

                _wnd.Document.AddBorder(_wnd.Border(topPos + 106.5, upMargin + 29.5, 66.0, 9.0,
                       KorPad(row["addr"].ToString(), 82, false), brush, 12F, TextAlignment.Left, false, false, false, true, true,
                       "", VerticalAlignment.Center));

                _wnd.Document.AddBorder(_wnd.Border(topPos + 106.5, upMargin + 37.62, 27.0, 9.0,
                       KorPad(row["biz_status"].ToString(), 32, false), brush, 12F, TextAlignment.Left, false, false, false, true, true,
                       "", VerticalAlignment.Center));

                _wnd.Document.AddBorder(_wnd.Border(topPos + 138.0, upMargin + 37.62, 34.5, 9.0,
                       KorPad(row["biz_item"].ToString(), 40, false), brush, 12F, TextAlignment.Left, false, false, false, true, true,
                       "", VerticalAlignment.Center));

                // Date type 1 fills the year, month and day boxes along y+55. Type 2 fills only
                // the year and month. Any other value leaves all date boxes empty.
                if (m_iPrintDateType == 1)
                {
                    _wnd.Document.AddBorder(_wnd.Border(topPos + 0, upMargin + 55.0, 9.3, 8.5,
                        row["writeyear"].ToString(), brush, 14F, TextAlignment.Center, false, false, false, true, true,
                       "", VerticalAlignment.Center));

                    _wnd.Document.AddBorder(_wnd.Border(topPos + 9.8, upMargin + 55.0, 7.9, 8.5,
                        row["writemonth"].ToString(), brush, 14F, TextAlignment.Center, false, false, false, true, true,
                       "", VerticalAlignment.Center));

                    _wnd.Document.AddBorder(_wnd.Border(topPos + 18.2, upMargin + 55, 8, 8.5,
                        row["writeyday"].ToString(), brush, 14F, TextAlignment.Center, false, false, false, true, true,
                       "", VerticalAlignment.Center));
                }
                else if (m_iPrintDateType == 2)
                {
                    _wnd.Document.AddBorder(_wnd.Border(topPos + 0, upMargin + 55.0, 9.3, 8.5,
                        row["writeyear"].ToString(), brush, 14F, TextAlignment.Center, false, false, false, true, true,
                       "", VerticalAlignment.Center));

                    _wnd.Document.AddBorder(_wnd.Border(topPos + 9.8, upMargin + 55.0, 7.9, 8.5,
                        row["writemonth"].ToString(), brush, 14F, TextAlignment.Center, false, false, false, true, true,
                       "", VerticalAlignment.Center));
                }

                // 하단부 입력

                var chNUSu = 0;
                // This counts the unused digit positions of an 11-position supply amount, and the
                // count is printed in its own box. long.Parse ignores leading spaces and zeros.
                // For example, a total_sup of "    1500000" (11 characters) parses to 1500000,
                // which has 7 digits, so 11 - 7 = 4. A minus sign counts as one position.
                chNUSu = 11 - long.Parse(row["total_sup"].ToString()).ToString().Length;

                _wnd.Document.AddBorder(_wnd.Border(topPos + 27, upMargin + 55.0, 11.5, 8.5, chNUSu.ToString(),
                    brush, 14F, TextAlignment.Center, false, false, false, true, true, "", 
                       VerticalAlignment.Center));

                // left is reused here as a 4.25 pitch for both the supply and the VAT digit rows.
                left = 4.25;
                // Each of the 11 characters of the raw total_sup string goes into its own box
                // starting at x+39. The column therefore must arrive already padded to at least 11
                // characters; a shorter string makes Substring throw ArgumentOutOfRangeException.
                for (var i = 0; i < 11; i++)
                {
                    _wnd.Document.AddBorder(_wnd.Border(topPos + 39 + left * i, upMargin + 55.0, 4.0, 8.5,
                        row["total_sup"].ToString().Substring(i, 1), brush, 14F, TextAlignment.Center, false, 
                        false, false, true, true, "", VerticalAlignment.Center));
                }

                // VAT digits are considered only when tax_type parses to a non-zero integer.
                // Int32.Parse throws if tax_type is empty or not numeric.
                if (Int32.Parse(row["tax_type"].ToString()) != 0)
                {
                    // With m_bchkTaxZero set, the VAT digits are printed even when the amount is
                    // zero. Ten characters of total_vat fill boxes from x+85.5 at the 4.25 pitch,
                    // so the column needs at least ten characters.
                    if (m_bchkTaxZero)
                    {
                        for (var i = 0; i < 10; i++)
                        {
                            _wnd.Document.AddBorder(_wnd.Border(topPos + 85.5 + left * i, upMargin + 55.0, 4.0, 8.5,
                                row["total_vat"].ToString().Substring(i, 1), brush, 14F, TextAlignment.Center, false, 
                                false, false, true, true, "", VerticalAlignment.Center));
                        }
                    }
                    else
                    {
                        if (row["total_vat"] != null)
                        {
                            // The padded string is converted here only to test for zero. A value
                            // such as "         0" converts to 0, and the VAT boxes are then left
                            // blank.
                            if (Convert.ToDouble(row["total_vat"].ToString()) != 0)
                            {
                                for (var i = 0; i < 10; i++)
                                {
                                    _wnd.Document.AddBorder(_wnd.Border(topPos + 85.5 + left * i, upMargin + 55.0, 4.0, 8.5,
                                        row["total_vat"].ToString().Substring(i, 1), brush, 14F, TextAlignment.Center, false, 
                                        false, false, true, true, "", VerticalAlignment.Center));
                                }
                            }
                        }
                    }
                }

                // The remarks box is 44.5 by 12.7, next to the VAT digits. The text is passed
                // through KorPad with length 84.
                if (m_bchkPrintBigo == true)
                {
                    _wnd.Document.AddBorder(_wnd.Border(topPos + 127.8, upMargin + 51.0, 44.5, 12.7,
                        KorPad(row["remarks"].ToString(), 84, false), brush, 12F, TextAlignment.Left, false, false, false, true, true,
                        "", VerticalAlignment.Center));
                }

                // The grand total is formatted by SetComma, prefixed with the won sign and
                // right-aligned at x+1 on the y+114.5 line.
                _wnd.Document.AddBorder(_wnd.Border(topPos + 1.0, upMargin + 114.5, 25, 7.0, 
                    "￦" + _wnd.SetComma(row["total"].ToString()), brush, 12F, TextAlignment.Right, 
                        false, false, false, true, true, "", VerticalAlignment.Center));

                _wnd.Document.AddBorder(_wnd.Border(topPos + 27, upMargin + 114.5, 25.5, 7.0, 
                     "", brush, 12F, TextAlignment.Right, false, false, false, true, true, "", 
                        VerticalAlignment.Center));

                _wnd.Document.AddBorder(_wnd.Border(topPos + 53.8, upMargin + 114.5, 25.5, 7.0, "", brush, 12F, 
                      TextAlignment.Right, false, false, false, true, true, "", 
                        VerticalAlignment.Center));

                _wnd.Document.AddBorder(_wnd.Border(topPos + 80, upMargin + 114.5, 25.5, 7.0, "", brush, 12F, 
                   TextAlignment.Right, false, false, false, true, true, "", 
                        VerticalAlignment.Center));

                _wnd.Document.AddBorder(_wnd.Border(topPos + 107, upMargin + 114.5, 26.0, 7.0, "", brush, 12F, 
                    TextAlignment.Right, false, false, false, true, true, "",
                        VerticalAlignment.Center));

                // recved_name is placed at the far right, slightly above the total line (y+112.5),
                // at 14pt.
                _wnd.Document.AddBorder(_wnd.Border(topPos + 152.0, upMargin + 112.5, 14.5, 7.0, row["recved_name"].ToString(), brush, 14F,
                     TextAlignment.Center, false, false, false, true, true,
                        "", VerticalAlignment.Center));
            }
        }

        #endregion

        #region 내역 2 표시

        private void Print_Product_Data(PrintPreviewWindow _wnd)
        {
            #region 출력 좌표 세팅

            var brush = System.Windows.Media.Colors.Black;
            var topPos = 25d;
            var upMargin = 8d;

            var frm_eight = 148d;

            topPos += m_dLeftMargin;
            upMargin += m_dUpMargin;

            #endregion

            // The row count is read once, so all passes and the marker position use the same
            // value.
            var allRowCount = 0;
            allRowCount = m_dtTable.Rows.Count;

            // These accumulators and strings are declared outside the page loop. Row 3 re-seeds
            // them on each pass instead of adding to the previous values, so the second copy does
            // not double the totals.
            double quantity = 0;
            double price = 0;
            double sup_amt = 0;
            double tax_amt = 0;
            
            string sDate = string.Empty, pname = string.Empty, strDealDate = string.Empty, unit = string.Empty;


            for (var forPage = 0; forPage < 2; forPage++)
            {
                if (forPage == 1)
                {
                    upMargin += frm_eight;
                }

                // 8.5 is the vertical pitch between item lines.
                var rowTopMargin = 8.5;

                for (int forRow = 0; forRow < allRowCount; forRow++)
                {
                    var row = m_dtTable.Rows[forRow];

                    // The deal-date text is chosen for every row. Type 0 gives an empty string,
                    // type 1 uses dealdate as stored, and type 2 adds the month suffix to
                    // dealmonth. Any other type keeps the string from the previous row, or from
                    // the previous pass.
                    if (m_iDealDateType == 0)   //거래일자 출력 x
                    {
                        strDealDate = string.Empty;
                    }
                    else if (m_iDealDateType == 1)   // YYYYMMDD 형식으로 출력
                    {
                        strDealDate = row["dealdate"].ToString();
                    }
                    else if (m_iDealDateType == 2)   // MM월 형식으로 출력
                    {
                        strDealDate = row["dealmonth"].ToString() + "월";
                    }

                    // Rows with index 0 to 2 print regardless of the total count. The continue
                    // below skips the summary handling for them.
                    if (forRow < 3)                 // 하나의 페이지에 전체 줄 출력
                    {
                        _wnd.Document.AddBorder(_wnd.Border(topPos + 0.8, upMargin + 67.5 + rowTopMargin * forRow, 9.5, 9,
                            strDealDate, brush, 12F, TextAlignment.Center, false, false, false, true, true, "",
                              VerticalAlignment.Center));

                        // The item name box uses the adjustable m_dFontSize; every other item
                        // column is fixed at 12pt.
                        _wnd.Document.AddBorder(_wnd.Border(topPos + 11.5, upMargin + 67.5 + rowTopMargin * forRow, 52, 9,
                            row["pname"].ToString(), brush, m_dFontSize, TextAlignment.Left, false, false, false, true, true, "",
                              VerticalAlignment.Center));

                        _wnd.Document.AddBorder(_wnd.Border(topPos + 63.5, upMargin + 67.5 + rowTopMargin * forRow, 8, 9,
                            row["unit"].ToString(), brush, 12F, TextAlignment.Center, false, false, false, true, true, "",
                              VerticalAlignment.Center));

                        // Quantity and price are left blank when SetComma renders them as "0". The
                        // supply amount is always printed, even when it is zero.
                        _wnd.Document.AddBorder(_wnd.Border(topPos + 72.5, upMargin + 67.5 + rowTopMargin * forRow, 16.5, 9,
                            _wnd.SetComma(row["qty"].ToString()).Equals("0") ? string.Empty : _wnd.SetComma(row["qty"].ToString()), brush, 12F, 
                            TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center));

                        _wnd.Document.AddBorder(_wnd.Border(topPos + 90, upMargin + 67.5 + rowTopMargin * forRow, 24.5, 9,
                                _wnd.SetComma(row["price"].ToString()).Equals("0") ? string.Empty : _wnd.SetComma(row["price"].ToString()), brush, 12F, TextAlignment.Right, false, false, false, true, true,
                                        "", VerticalAlignment.Center));

                        _wnd.Document.AddBorder(_wnd.Border(topPos + 115.5, upMargin + 67.5 + rowTopMargin * forRow, 27, 9, 
                                _wnd.SetComma(row["sup_amt"].ToString()), brush, 12F, TextAlignment.Right, false, false, false, true, true, "",
                                        VerticalAlignment.Center));
                        
                        // The per-row VAT follows the header rule. It appears only for a non-zero
                        // tax_type, and then always with m_bchkTaxZero, or otherwise only when vat
                        // converts to a non-zero number.
                        if (Int32.Parse(row["tax_type"].ToString()) != 0)
                        {
                            if (m_bchkTaxZero == true)
                            {
                                _wnd.Document.AddBorder(_wnd.Border(topPos + 143.5, upMargin + 67.5 + rowTopMargin * forRow, 28.5, 9,
                                        _wnd.SetComma(row["vat"].ToString()), brush, 12F, TextAlignment.Right, false, false, false, true, true,
                                                "", VerticalAlignment.Center));
                            }
                            else
                            {
                                if (row["vat"] != null)
                                {
                                    if (Convert.ToDouble(row["vat"].ToString()) != 0)
                                    {
                                        _wnd.Document.AddBorder(_wnd.Border(topPos + 143.5, upMargin + 67.5 + rowTopMargin * forRow, 28.5, 9,
                                        _wnd.SetComma(row["vat"].ToString()), brush, 12F, TextAlignment.Right, false, false, false, true, true,
                                                "", VerticalAlignment.Center));
                                    }
                                }
                            }
                        }
                        continue;
                    }
                    else if (allRowCount < 4)           // 한장의 페이지에 전체가 출력이 가능한 경우
                    {
                        _wnd.Document.AddBorder(_wnd.Border(topPos + 0.8, upMargin + 67.5 + rowTopMargin * forRow, 9.5, 9,
                             strDealDate, brush, 12F, TextAlignment.Center, false, false, false, true, true, "",
                               VerticalAlignment.Center));

                        _wnd.Document.AddBorder(_wnd.Border(topPos + 11.5, upMargin + 67.5 + rowTopMargin * forRow, 52, 9,
                            row["pname"].ToString(), brush, m_dFontSize, TextAlignment.Left, false, false, false, true, true, "",
                              VerticalAlignment.Center));

                        _wnd.Document.AddBorder(_wnd.Border(topPos + 63.5, upMargin + 67.5 + rowTopMargin * forRow, 8, 9,
                            row["unit"].ToString(), brush, 12F, TextAlignment.Center, false, false, false, true, true, "",
                              VerticalAlignment.Center));

                        _wnd.Document.AddBorder(_wnd.Border(topPos + 72.5, upMargin + 67.5 + rowTopMargin * forRow, 16.5, 9,
                            _wnd.SetComma(row["qty"].ToString()).Equals("0") ? string.Empty : _wnd.SetComma(row["qty"].ToString()), brush, 12F,
                            TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center));

                        _wnd.Document.AddBorder(_wnd.Border(topPos + 90, upMargin + 67.5 + rowTopMargin * forRow, 24.5, 9,
                                _wnd.SetComma(row["price"].ToString()).Equals("0") ? string.Empty : _wnd.SetComma(row["price"].ToString()), brush, 12F, TextAlignment.Right, false, false, false, true, true,
                                        "", VerticalAlignment.Center));

                        _wnd.Document.AddBorder(_wnd.Border(topPos + 115.5, upMargin + 67.5 + rowTopMargin * forRow, 27, 9,
                                _wnd.SetComma(row["sup_amt"].ToString()), brush, 12F, TextAlignment.Right, false, false, false, true, true, "",
                                        VerticalAlignment.Center));

                        if (Int32.Parse(row["tax_type"].ToString()) != 0)
                        {
                            if (m_bchkTaxZero == true)
                            {
                                _wnd.Document.AddBorder(_wnd.Border(topPos + 143.5, upMargin + 67.5 + rowTopMargin * forRow, 28.5, 9,
                                        _wnd.SetComma(row["vat"].ToString()), brush, 12F, TextAlignment.Right, false, false, false, true, true,
                                                "", VerticalAlignment.Center));
                            }
                            else
                            {
                                if (row["vat"] != null)
                                {
                                    if (Convert.ToDouble(row["vat"].ToString()) != 0)
                                    {
                                        _wnd.Document.AddBorder(_wnd.Border(topPos + 143.5, upMargin + 67.5 + rowTopMargin * forRow, 28.5, 9,
                                        _wnd.SetComma(row["vat"].ToString()), brush, 12F, TextAlignment.Right, false, false, false, true, true,
                                                "", VerticalAlignment.Center));
                                    }
                                }
                            }
                        }
                        continue;
                    }
                    else
                    {
                        // Row 3 starts the summary. Its name and unit are kept, and its qty,
                        // price, sup_amt and vat seed the running totals. double.Parse throws
                        // FormatException on an empty or non-numeric cell, so every row from index
                        // 3 on needs numeric values in these four columns.
                        if (forRow == 3)
                        {
                            if (m_iDealDateType == 0)   //거래일자 출력 x
                            {
                                sDate = string.Empty;
                            }
                            else if (m_iDealDateType == 1)   // YYYYMMDD 형식으로 출력
                            {
                                sDate = row["dealdate"].ToString();
                            }
                            else if (m_iDealDateType == 2)   // MM월 형식으로 출력
                            {
                                sDate = row["dealmonth"].ToString() + "월";
                            }

                            pname = row["pname"].ToString();
                            quantity = double.Parse(row["qty"].ToString());
                            price = double.Parse(row["price"].ToString());
                            sup_amt = double.Parse(row["sup_amt"].ToString());
                            tax_amt = double.Parse(row["vat"].ToString());

                            unit = row["unit"].ToString();
                        }
                        else
                        {
                            // Each later row overwrites the date with its own, so the summary line
                            // shows the last row's date. It also adds its four numbers to the
                            // totals.
                            if (m_iDealDateType == 0)   //거래일자 출력 x
                            {
                                sDate = string.Empty;
                            }
                            else if (m_iDealDateType == 1)   // YYYYMMDD 형식으로 출력
                            {
                                sDate = row["dealdate"].ToString();
                            }
                            else if (m_iDealDateType == 2)   // MM월 형식으로 출력
                            {
                                sDate = row["dealmonth"].ToString() + "월";
                            }

                            quantity = quantity + double.Parse(row["qty"].ToString());
                            price = price + double.Parse(row["price"].ToString());
                            sup_amt = sup_amt + double.Parse(row["sup_amt"].ToString());
                            tax_amt = tax_amt + double.Parse(row["vat"].ToString());
                        }

                        // The summary is drawn only once, when the last row has been added, in
                        // slot 3. For example, with 6 rows, rows 3, 4 and 5 are combined: the name
                        // becomes row 3's pname with the "외 2건" suffix (2 = 6 - 4), and quantity,
                        // supply amount and VAT are the sums of the three rows.
                        if (forRow == allRowCount - 1)
                        {

                            // With exactly four rows the summary is just row 3, so no count suffix
                            // is added.
                            if (allRowCount - 4 != 0)
                            {
                                pname = pname + "외 " + (allRowCount - 4).ToString() + "건";
                            }

                            _wnd.Document.AddBorder(_wnd.Border(topPos + 0.8, upMargin + 67.5 + rowTopMargin * 3, 9.5, 9,
                                sDate, brush, 12F, TextAlignment.Center, false, false, false, true, true, "",
                                  VerticalAlignment.Center));

                            _wnd.Document.AddBorder(_wnd.Border(topPos + 11.5, upMargin + 67.5 + rowTopMargin * 3, 52, 9,
                                pname, brush, m_dFontSize, TextAlignment.Left, false, false, false, true, true, "",
                                  VerticalAlignment.Center));

                            // With more than four rows, the unit box gets empty text. With exactly
                            // four, row 3's unit is shown.
                            if (allRowCount - 4 != 0)
                            {
                                _wnd.Document.AddBorder(_wnd.Border(topPos + 63.5, upMargin + 67.5 + rowTopMargin * 3, 8, 9,
                                string.Empty, brush, 12F, TextAlignment.Center, false, false, false, true, true, "",
                                  VerticalAlignment.Center));
                            }
                            else
                            {
                                _wnd.Document.AddBorder(_wnd.Border(topPos + 63.5, upMargin + 67.5 + rowTopMargin * 3, 8, 9,
                                unit, brush, 12F, TextAlignment.Center, false, false, false, true, true, "",
                                  VerticalAlignment.Center));

                            }

                            _wnd.Document.AddBorder(_wnd.Border(topPos + 72.5, upMargin + 67.5 + rowTopMargin * 3, 16.5, 9,
                                _wnd.SetComma(quantity.ToString()).Equals("0") ? string.Empty : _wnd.SetComma(quantity.ToString()), brush, 12F, 
                                TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center));

                            // The summed price is printed only when the summary covers a single
                            // row. Otherwise the price box is left empty even though the sum was
                            // computed.
                            if (allRowCount - 4 != 0)
                            {
                                _wnd.Document.AddBorder(_wnd.Border(topPos + 90, upMargin + 67.5 + rowTopMargin * 3, 24.5, 9,
                                    string.Empty, brush, 12F, TextAlignment.Right, false, false, false, true, true,
                                    "", VerticalAlignment.Center));
                            }
                            else
                            {
                                _wnd.Document.AddBorder(_wnd.Border(topPos + 90, upMargin + 67.5 + rowTopMargin * 3, 24.5, 9,
                                    _wnd.SetComma(price.ToString()), brush, 12F, TextAlignment.Right, false, false, false, true, true,
                                    "", VerticalAlignment.Center));
                            }

                            _wnd.Document.AddBorder(_wnd.Border(topPos + 115.5, upMargin + 67.5 + rowTopMargin * 3, 27, 9,
                                    _wnd.SetComma(sup_amt.ToString()), brush, 12F, TextAlignment.Right, false, false, false, true, true, "",
                                            VerticalAlignment.Center));

                            // tax_type is read from the last row only. The zero-VAT option works
                            // as it does for single rows, but the non-zero test here uses the
                            // summed tax_amt.
                            if (Int32.Parse(row["tax_type"].ToString()) != 0)
                            {
                                if (m_bchkTaxZero == true)
                                {
                                    _wnd.Document.AddBorder(_wnd.Border(topPos + 143.5, upMargin + 67.5 + rowTopMargin * 3, 28.5, 9,
                                            _wnd.SetComma(tax_amt.ToString()), brush, 12F, TextAlignment.Right, false, false, false, true, true,
                                                    "", VerticalAlignment.Center));
                                }
                                else
                                {
                                    if (tax_amt != 0)
                                    {
                                        _wnd.Document.AddBorder(_wnd.Border(topPos + 143.5, upMargin + 67.5 + rowTopMargin * 3, 28.5, 9,
                                        _wnd.SetComma(tax_amt.ToString()), brush, 12F, TextAlignment.Right, false, false, false, true, true,
                                                "", VerticalAlignment.Center));
                                    }
                                }
                            }
                        }
                    }                    
                }

                // The marker is centred in the name column. It goes in slot allRowCount for up to
                // three rows, or in slot 4 after the summary line. With zero rows it lands in slot
                // 0.
                if (allRowCount < 4)
                {
                    _wnd.Document.AddBorder(_wnd.Border(topPos + 11, upMargin + 67.5 + rowTopMargin * allRowCount, 52, 9, 
                        "====" + "이하여백" + "====", brush, 14F, TextAlignment.Center, false, false, false, true, true, "",
                                  VerticalAlignment.Center));
                }
                else
                {
                    _wnd.Document.AddBorder(_wnd.Border(topPos + 11, upMargin + 67.5 + rowTopMargin * 4, 52, 9,
                        "====" + "이하여백" + "====", brush, 14F, TextAlignment.Center, false, false, false, true, true, "",
                                  VerticalAlignment.Center));
                }
            }
        }

        #endregion

        #region 메일 발송

        /// <summary>
        /// 메일발송
        /// </summary>
        /// <param name="bTempYn"></param>
        /// <param name="bMail"></param>
        private void SendMail(bool bTempYn = false, bool bMail = false)
        {

            // This printer name stays empty unless the default print queue is looked up below.
            var strPrinerName = string.Empty;

            // The preview window is built with the true argument. m_bTaxSendMail is set in the
            // initializer and again on the next line, both times from bMail.
            var _wnd = new PrintPreviewWindow(true) { Owner = this.Owner, m_bTaxSendMail = bMail };

            _wnd.m_bTaxSendMail = bMail;


            // When GMod.DrivePrintYn() returns true, the full name of the local default print
            // queue becomes the fallback printer. The null-conditional check covers a machine with
            // no default queue.
            if (GMod.DrivePrintYn())
            {
                LocalPrintServer printServer = new LocalPrintServer();
                PrintQueue default_printer = printServer.DefaultPrintQueue;
                strPrinerName = default_printer?.FullName ?? string.Empty;
            }

            // A non-empty Printer_ETax setting takes precedence over the default queue.
            if (Properties.Settings.Default.Printer_ETax == "")
            {
                _wnd.m_PrintName = strPrinerName;
            }
            else
            {
                _wnd.m_PrintName = Properties.Settings.Default.Printer_ETax;
            }

            // The email paper style is applied after SetPrnSetting has run. In mail mode,
            // therefore, m_iPaperStyle holds the PC-config style index (default "0") when RePrint
            // runs. Convert.ToInt32 throws if the stored value is not numeric.
            SetPrnSetting();

            var iEmail_PaperStyle_Index = Convert.ToInt32(GVar.ConfigPC.GetValue("세금계산서인쇄_이메일양식선택", "0"));
            if (bMail)
            {
                m_iPaperStyle = iEmail_PaperStyle_Index;
            }
            // Whether the preview is skipped follows the m_bchkSkipPreview option, in both print
            // and mail modes.
            _wnd.m_bPreviewSkip = m_bchkSkipPreview;
            if (bMail)
            {
                _wnd.m_sendMail = true;
            }

            if (bMail)
            {
                // The array holds one name, trade_nm of the first table row, which is used to name
                // the captured PDF. Rows[0] throws if m_dtTable is empty.
                _wnd.m_sEmail_CustNames = new string[] { m_dtTable.Rows[0]["trade_nm"].ToString() };            // 메일 보낼 파일이름 
            }

            // The wait cursor covers only RePrint. The capture and the dialogs below run with the
            // arrow cursor.
            Cursor = System.Windows.Input.Cursors.Wait;
            RePrint(_wnd);
            Cursor = System.Windows.Input.Cursors.Arrow;

            // CaptureCanvas is called with the cancel print type and with the page count and names
            // held by the window. The returned paths are stored back on the window, and the first
            // one is attached to the mail below.
            _wnd.m_sEmailPdfPaths = _wnd.CaptureCanvas(PrintPreviewWindow.PrintType.Cancel, _wnd.m_iEmail_Pages, _wnd.m_sEmail_CustNames);

            var Login_window = new EmailLoginWindow()
            {
                Owner = Window.GetWindow(this)
            };
            // The login dialog is shown whether or not bMail is set. The send window follows only
            // in mail mode and only when the dialog returns true.
            var emailSetWindow = Login_window.ShowDialog();

            if (bMail)
            {
                if (emailSetWindow == true)
                {
                    int fFile = 0;
                    string[] s_ck = null;

                    _wnd.Owner = this.Owner;
                    // The printer name is reset to the Printer_ETax setting here, even when that
                    // setting is empty. The earlier fallback to the default queue is not
                    // reapplied.
                    _wnd.m_PrintName = Properties.Settings.Default.Printer_ETax;
                    _wnd.m_sendMail = true;
                    s_ck = _wnd.m_sEmailPdfPaths;

                    string sEMail_Addr = string.Empty;
                    string custName = string.Empty;
                    string sSrvcNo = string.Empty;

                    // Each selected grid row with a non-empty email address overwrites all three
                    // values, so the last such row wins. If no selected row has an address, all
                    // three stay empty.
                    foreach (System.Data.DataRowView drv in dataGrid1.SelectedItems)
                    {
                        if (drv["main_tx_offcr_email_addr"].ToString() != string.Empty)
                        {
                            sEMail_Addr = Convert.ToString(drv["main_tx_offcr_email_addr"]);
                            custName = Convert.ToString(drv["trade_nm"]);
                            sSrvcNo = Convert.ToString(drv["srvc_busn_mgmt_no"]);
                        }
                    }

                    string sCust_Code_Select = string.Empty;
                    // The service number is mapped to a customer code through the first matching
                    // sale_tax_m row. Single quotes are doubled so the value stays inside the SQL
                    // string literal. If the number is empty or no row matches, the code stays
                    // empty.
                    if (!string.IsNullOrEmpty(sSrvcNo))
                    {
                        string sql = string.Empty;
                        sql += "SELECT * FROM sale_tax_m";
                        sql = sql + " WHERE etax_srvc_no = '" + sSrvcNo.Replace("'", "''") + "'";
                        var dtTax = GVar.Db.GetDataTable(sql, true, false);
                        if (dtTax != null && dtTax.Rows.Count > 0)
                        {
                            sCust_Code_Select = dtTax.Rows[0]["ccode"].ToString();
                        }
                    }

                    // The contact list is loaded with whatever code was found, including an empty
                    // code.
                    DataTable dt_customer_contact_card = CustomerContactTable.GetDataTableWithCustomerCode(sCust_Code_Select);

                    // The send window receives the first captured PDF path, fFile = 0, and a
                    // subject built from the office name plus a transmission-cancellation text.
                    // s_ck[0] throws if the capture returned null or an empty array.
                    var frm = new MjWpfForms.Email.SendEmailWindow(GVar.ConfigEmail, GVar.LoginUser.OfficeName, custName, sEMail_Addr, s_ck[0], GVar.CRYPT_KEY, fFile,
                        $"[{GVar.LoginUser.OfficeName}] 국세청 전자계산서 전송취소", true, "", dt_customer_contact_card, m_cfgGridMail, GVar.ConfigDB.OptMailCap)
                    {
                        Owner = Window.GetWindow(this)
                    };
                    Cursor = System.Windows.Input.Cursors.Arrow;

                    // m_nCurPoint, m_bFixedPoint, m_sExprieDate, m_sPtUserID and m_sPtUserName are
                    // copied from the preview window after construction and before ShowDialog, so
                    // the send window starts with the preview window's values.
                    frm.m_nCurPoint = _wnd.m_nCurPoint;
                    frm.m_bFixedPoint = _wnd.m_bFixedPoint;
                    frm.m_sExprieDate = _wnd.m_sExprieDate;
                    frm.m_sPtUserID = _wnd.m_sPtUserID;
                    frm.m_sPtUserName = _wnd.m_sPtUserName;

                    frm.ShowDialog();
                }
            }
        }

        #endregion
    }
}
