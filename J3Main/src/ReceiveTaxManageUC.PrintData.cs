/*
 * Builds the tax invoice print layout for ReceiveTaxManageUC by adding text cells at fixed offsets
 * to a PrintPreviewWindow document. It also holds small transaction helpers, a builder for an SQL
 * filter from the grid selection, and two button handlers for electronic tax invoices. Both print
 * methods read m_dtTable_Print: Print_Header_Data takes header values from row 0 only, while
 * Print_Product_Data walks every row for the item lines. Each method draws its content twice, the
 * second copy 148 lower, from a base of 25, 8 plus the shared margins m_dLeftMargin and
 * m_dUpMargin. Flag fields such as m_bchkSeal, m_bchkPrnSerial and m_bchkTaxZero, and the mode
 * fields m_iPrintDateType and m_iDealDateType, decide which cells are drawn.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MjWpfControls;
using MjWpfForms;


using System.Data;
using System.Windows.Media;

using DevExpress.Xpf.Printing;
using System.Net.Http;

using J3Main.BaseClasses;

namespace J3Main
{
    /// <summary>
    /// ReceiveTaxManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ReceiveTaxManageUC : MdiChildCommon
    {
        #region 세금계산서출력
        /// <summary>
        /// Adds every header cell of the invoice to _wnd.Document: phone line, person in charge,
        /// book and serial numbers, seal, the details of both parties, date, totals, remarks and
        /// received-by name. All values come from the first row of m_dtTable_Print, so the table
        /// must hold at least one row or Rows[0] throws. Cells whose flag is off are not added at
        /// all, so nothing is drawn in their place.
        /// </summary>
        private void Print_Header_Data(PrintPreviewWindow _wnd)
        {
            Color cBlack = Colors.Black;

            // iFixedPos and iFixedPosY form the origin that every cell offset below is added to.
            // With m_dLeftMargin 3 and m_dUpMargin 2, the origin is 28, 10, and the book number
            // cell sits at x 28 + 147 = 175.
            double iFixedPos = 25;
            double iFixedPosY = 8;

            // Vertical distance between the two printed copies of the same form, added once before
            // the second pass.
            double idouble = 148;
            iFixedPos = iFixedPos + m_dLeftMargin;
            iFixedPosY = iFixedPosY + m_dUpMargin;

            // Every header value below is read from this one row, whatever other rows the table
            // holds.
            DataRow R1 = m_dtTable_Print.Rows[0];

            // Two passes draw the same header twice. i tells them apart where the copies differ:
            // the phone line shows different numbers, and only the first copy gets the
            // person-in-charge line.
            for (int i = 0; i < 2; i++)
            {
                if (i == 1)
                {
                    // The shift happens once, at the start of pass 1, so every offset in the
                    // second copy is the first copy's offset plus 148; pass 0 keeps the unshifted
                    // origin.
                    iFixedPosY = iFixedPosY + idouble;
                }
                // The phone line changes with the copy: the first reads the telno and faxno
                // columns, the second reads otelno1 and ofaxno, each framed by the prefix text in
                // the string.
                if (m_bchk_Phone)
                {
                    if (i == 0)
                    {
                        string sTelFax = "[수신 T:" + R1["telno"].ToString() + " F:" + R1["faxno"].ToString() + "]";
                        _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 1, iFixedPosY + 0, 80, 4, sTelFax
                                                            , cBlack, 11, TextAlignment.Left, false, false, false, true, true
                                                            , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                    }
                    else
                    {
                        string sTelFax = "[송신 T:" + R1["otelno1"].ToString() + " F:" + R1["ofaxno"].ToString() + "]";
                        _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 1, iFixedPosY + 0, 80, 4, sTelFax
                                                            , cBlack, 11, TextAlignment.Left, false, false, false, true, true
                                                            , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                    }
                }
                // The charge_name line is placed 130 below the copy origin and is added only on
                // pass 0, so the lower copy has none.
                if (m_bchkDamDang)
                {
                    if (i == 0)
                    {
                        //담당자
                        string sCharge = "담당자 : " + R1["charge_name"].ToString();
                        _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 1, iFixedPosY + 130, 80, 5, sCharge
                                                            , cBlack, 11, TextAlignment.Left, false, false, false, true, true
                                                            , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                    }
                }

                // Both book-number parts sit on the copy's top line, 13 apart horizontally (147
                // and 160), using the bookno1 and bookno2 columns as they stand.
                if (m_bchkPrnBookNo)
                {
                    _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 147, iFixedPosY + 0, 8, 6.5, R1["bookno1"].ToString()
                                                        , cBlack, 14, TextAlignment.Center, false, false, false, true, true
                                                        , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                    _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 160, iFixedPosY + 0, 8, 6.5, R1["bookno2"].ToString()
                                                        , cBlack, 14, TextAlignment.Center, false, false, false, true, true
                                                        , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                }
                // The seal image path comes from one of two sources, chosen by m_iSealKInd. Both
                // cells sit at 74.5, 18 from the copy origin and pass true in the tenth argument,
                // where the text cells pass false.
                if(m_bchkSeal)
                {
                    if(m_iSealKInd == 0)
                    {
                        // Mode 0 reads an office code from the PC setting named in the key,
                        // defaulting to the logged-in user's office code, and asks
                        // OfficesTable.GetSealFilePath for that office's seal path. int.Parse
                        // throws if the stored setting is not a whole number.
                        _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 74.5, iFixedPosY + 18, 15, 15, J3Main.DbObject.OfficesTable.GetSealFilePath(GVar.Db
                                                                                        , int.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_사업장설정", GVar.LoginUser.OfficeCode.ToString()))) //인쇄도장
                                                                                    , cBlack, 14, TextAlignment.Center, false,true, false, true, true
                                                                                    , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                    }
                    else
                    {
                        // Any m_iSealKInd other than 0 takes the path straight from the per-PC
                        // seal setting, with an empty string as the default.
                        _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 74.5, iFixedPosY + 18, 15, 15, GVar.ConfigPC.GetValue("세금계산서인쇄_도장", "").ToString() //인쇄도장
                                                                                    , cBlack, 14, TextAlignment.Center, false, true, false, true, true
                                                                                    , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                    }
                   
                }

                // Gap between neighbouring single-character serial cells; the value is reused as
                // the step for the amount digits once reset to 4.25 below.
                double id_gap = 4.2;
                if (m_bchkPrnSerial)
                {
                    // taxsn is spread one character per cell over six cells at steps of 4.2 (x
                    // 147, 151.2 … 168). The column must hold at least six characters, or
                    // Substring throws on the missing position.
                    for (int j = 0; j < 6; j++)
                    {
                        _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 147 + (id_gap * j), iFixedPosY + 6.5, 4.2, 6, R1["taxsn"].ToString().Substring(j, 1)
                                                            , cBlack, 14, TextAlignment.Center, false, false, false, true, true
                                                            , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                    }
                }

                //공급 받는 자
                //사업자등록번호
                //상호
                //대표자명
                //사업장
                //업태
                //종목
                if (m_bchkCPPrn)
                {
                    // The buyer block reads the o-prefixed columns: registration number, name,
                    // CEO, address, business status and item. The number is drawn in size 16 with
                    // the ninth argument true, while the other cells pass 12 and false.
                    _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 21.5, iFixedPosY + 13, 62.5, 9, R1["ocomp_sn"].ToString()
                                                        , cBlack, 16, TextAlignment.Center, true, false, false, true, true
                                                        , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                    // The buyer name, CEO, address, status and item go through KorPad with their
                    // own length (43, 20, 78, 32, 37) and false; each length is tied to the cell
                    // it fills.
                    _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 21.5, iFixedPosY + 20.8, 38, 9, KorPad(R1["ocomp_name"].ToString(), 43,false)
                                                        , cBlack, 12, TextAlignment.Left, false, false, false, true, true
                                                        , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                    _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 63.8, iFixedPosY + 20.8, 16, 9, KorPad(R1["oceo_name"].ToString(), 20,false)
                                                        , cBlack, 12, TextAlignment.Center, false, false, false, true, true
                                                        , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                    _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 21.5, iFixedPosY + 29.5, 62.5, 9, KorPad(R1["oaddr"].ToString(), 78,false)
                                                        , cBlack, 12, TextAlignment.Left, false, false, false, true, true
                                                        , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                    _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 21.5, iFixedPosY + 37.62, 27, 9, KorPad(R1["obiz_status"].ToString(), 32,false)
                                                        , cBlack, 12, TextAlignment.Left, false, false, false, true, true
                                                        , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                    _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 53.5, iFixedPosY + 37.62, 31, 9, KorPad(R1["obiz_item"].ToString(), 37,false)
                                                        , cBlack, 12, TextAlignment.Left, false, false, false, true, true
                                                        , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                }
                //공급하는
                _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 106.5, iFixedPosY + 13, 66, 9, R1["comp_sn"].ToString()
                                                        , cBlack, 16, TextAlignment.Center, true, false, false, true, true
                                                        , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                // The supplier block is always drawn, with no flag, from the unprefixed columns,
                // mirroring the buyer block 85 further right. Its name and item lengths (45, 40)
                // differ from the buyer's (43, 37).
                _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 106.5, iFixedPosY + 20.8, 38, 9, KorPad(R1["comp_name"].ToString(), 45,false)
                                                        , cBlack, 12, TextAlignment.Left, false, false, false, true, true
                                                        , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 149, iFixedPosY + 20.8, 18, 9, KorPad(R1["ceo_name"].ToString(), 20,false)
                                                        , cBlack, 12, TextAlignment.Center, false, false, false, true, true
                                                        , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 106.5, iFixedPosY + 29.5, 66, 9, KorPad(R1["addr"].ToString(), 82,false)
                                                        , cBlack, 12, TextAlignment.Left, false, false, false, true, true
                                                        , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 106.5, iFixedPosY + 37.62, 27, 9, KorPad(R1["biz_status"].ToString(), 32,false)
                                                        , cBlack, 12, TextAlignment.Left, false, false, false, true, true
                                                        , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 138, iFixedPosY + 37.62, 34.5, 9, KorPad(R1["biz_item"].ToString(), 40,false)
                                                        , cBlack, 12, TextAlignment.Left, false, false, false, true, true
                                                        , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                // Date mode 1 prints year, month and day in three adjacent cells; mode 2 prints
                // only year and month. Any other value prints no date at all, leaving those cells
                // empty.
                if (m_iPrintDateType == 1)
                {
                    _wnd.Document.AddBorder(_wnd.Border(iFixedPos, iFixedPosY + 55, 9.3, 8.5, R1["writeyear"].ToString()
                                                        , cBlack, 14, TextAlignment.Center, false, false, false, true, true
                                                        , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                    _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 9.8, iFixedPosY + 55, 7.9, 8.5, R1["writemonth"].ToString()
                                                        , cBlack, 14, TextAlignment.Center, false, false, false, true, true
                                                        , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                    _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 18.2, iFixedPosY + 55, 8, 8.5, R1["writeyday"].ToString()
                                                        , cBlack, 14, TextAlignment.Center, false, false, false, true, true
                                                        , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                }
                else if (m_iPrintDateType == 2)
                {
                    _wnd.Document.AddBorder(_wnd.Border(iFixedPos, iFixedPosY + 55, 9.3, 8.5, R1["writeyear"].ToString()
                                                        , cBlack, 14, TextAlignment.Center, false, false, false, true, true
                                                        , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                    _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 9.8, iFixedPosY + 55, 7.9, 8.5, R1["writemonth"].ToString()
                                                        , cBlack, 14, TextAlignment.Center, false, false, false, true, true
                                                        , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                }


                //총합계금액의 Length 수만큼 Padding Space 추가
                int ipad = 0;
                // ipad counts the unused leading places of the 11-place supply amount. For a
                // total_sup of "00001234500", long.Parse gives 1234500, seven digits, so ipad is
                // 4. The value must parse as a long or this throws.
                ipad = 11 - long.Parse(R1["total_sup"].ToString()).ToString().Length;
                // The count itself, not padding characters, is what gets printed, in its own cell
                // just left of the digit cells.
                _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 27, iFixedPosY + 55, 11.5, 8.5, ipad.ToString()
                                                    , cBlack, 14, TextAlignment.Center, false, false, false, true, true
                                                    , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));


                // Step between amount digit cells. It is set after the serial loop because that
                // loop uses 4.2 for its own cells.
                id_gap = 4.25;
                // total_sup is printed one character per cell, taken from the raw column text and
                // not from the parsed number, so leading zeros in the column show as printed
                // zeros. The text must be at least 11 characters long or Substring throws.
                for (int j = 0; j < 11; j++)
                {
                    _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 39 + (id_gap * j), iFixedPosY + 55, 4, 8.5, R1["total_sup"].ToString().Substring(j, 1)
                                                        , cBlack, 14, TextAlignment.Center, false, false, false, true, true
                                                        , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                }

                // tax_type 0 skips the VAT digits entirely; any nonzero value allows them. It must
                // parse as an int or this throws.
                if (int.Parse(R1["tax_type"].ToString()) != 0)
                {
                    // With m_bchkTaxZero set, the ten VAT digit cells print even when the amount
                    // is zero. Otherwise they print only when total_vat parses to a nonzero
                    // number, so a zero VAT leaves the cells blank.
                    if (m_bchkTaxZero)
                    {
                        // total_vat gets ten cells starting at x 85.5 with the same 4.25 step, so
                        // its text must be at least ten characters.
                        for (int j = 0; j < 10; j++)
                        {
                            _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 85.5 + (id_gap * j), iFixedPosY + 55, 4, 8.5, R1["total_vat"].ToString().Substring(j, 1)
                                                                , cBlack, 14, TextAlignment.Center, false, false, false, true, true
                                                                , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        }
                    }
                    else
                    {
                        // double.Parse reads the column text; a value of "0000000000" parses to 0
                        // and suppresses the ten digit cells.
                        if (R1["total_vat"] != null && double.Parse(R1["total_vat"].ToString()) != 0)
                        {
                            //부가세가 세팅되어있지 않고, 합계금액이 0이 아니면,
                            //세액은 실제 데이터값으로 계산한다.
                            for (int j = 0; j < 10; j++)
                            {
                                _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 85.5 + (id_gap * j), iFixedPosY + 55, 4, 8.5, R1["total_vat"].ToString().Substring(j, 1)
                                                                    , cBlack, 14, TextAlignment.Center, false, false, false, true, true
                                                                    , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            }
                        }
                    }
                }

                //비고
                if (m_bchkPrintBigo)
                {
                    // Remarks are added only when m_bchkPrintBigo is set, with KorPad length 84,
                    // in a 44.5-wide area at 127.8, 51.
                    _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 127.8, iFixedPosY + 51, 44.5, 12.7, KorPad(R1["remarks"].ToString(), 84, false)
                                                        , cBlack, 12, TextAlignment.Left, false, false, false, true, true
                                                        , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                }

                //합계금액
                _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 1, iFixedPosY + 114.5, 25, 7, "￦" + _wnd.SetComma(R1["total"].ToString())
                                                    , cBlack, 12, TextAlignment.Right, false, false, false, true, true
                                                    , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                //현금
                _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 27, iFixedPosY + 114.5, 25.5, 7, ""
                                                    , cBlack, 12, TextAlignment.Right, false, false, false, true, true
                                                    , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                //수표
                _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 53.8, iFixedPosY + 114.5, 25.5, 7, ""
                                                    , cBlack, 12, TextAlignment.Right, false, false, false, true, true
                                                    , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                //어음
                _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 80, iFixedPosY + 114.5, 25.5, 7, ""
                                                    , cBlack, 12, TextAlignment.Right, false, false, false, true, true
                                                    , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                //외상
                _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 107, iFixedPosY + 114.5, 26, 7, ""
                                                    , cBlack, 12, TextAlignment.Right, false, false, false, true, true
                                                    , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                // After the total, which gets a won-sign prefix and SetComma grouping, the cash,
                // cheque, note and credit cells are added with empty text. recved_name is then
                // printed at 152, 112.5, two above that row of cells.
                _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 152, iFixedPosY + 112.5, 14.5, 7, R1["recved_name"].ToString()
                                                    , cBlack, 14, TextAlignment.Center, false, false, false, true, true
                                                    , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
            }
         

        }

        /// <summary>
        /// Adds the item lines to _wnd.Document, once per copy. Up to three rows get their own
        /// line. When there are four or more rows, row 3 and every row after it are merged into one
        /// summary line in the fourth slot. A blank-area marker follows the last used slot.
        /// </summary>
        private void Print_Product_Data(PrintPreviewWindow _wnd)
        {
            Color cBlack = Colors.Black;

            double iFixedPos = 25;
            double iFixedPosY = 8;

            // Same copy spacing and origin as the header, so item lines line up under the header
            // cells of the same copy.
            double idouble = 148;
            iFixedPos = iFixedPos + m_dLeftMargin;
            iFixedPosY = iFixedPosY + m_dUpMargin;

            int iRow = 0;
            // iRow decides the layout: below 4, each row prints on its own; at 4 or above, rows
            // from index 3 on are merged.
            iRow = m_dtTable_Print.Rows.Count;

            // Running totals for the merged line: d_t1 quantity, d_t2 price, d_t3 supply amount,
            // d_t4 VAT. They are reseeded at row 3 on each pass, so the second copy does not add
            // onto the first copy's sums.
            double d_t1 = 0;
            double d_t2 = 0;
            double d_t3 = 0;
            double d_t4 = 0;
            // These locals live outside both loops. sDealDate keeps its previous value when
            // m_iDealDateType is not 0, 1 or 2, because none of the branches below then assign it.
            string sTLabel = string.Empty;
            string sTdItemName = string.Empty;
            string sTunitname = string.Empty;
            string sDealDate = string.Empty;

            // Two passes draw identical item lines, the second 148 lower.
            for (int i = 0; i < 2; i++)
            {

                if (i == 1)
                {
                    iFixedPosY = iFixedPosY + idouble;

                }
                // Line pitch. Slot j is drawn at 67.5 + 8.5 × j below the copy origin, so slot 2
                // is at 84.5 and slot 3 at 93.
                double fixedmar = 8.5;
                // Every row is visited on each pass, including rows beyond the four printable
                // slots, because those rows feed the merged totals.
                for (int j = 0; j < iRow; j++)
                {

                    DataRow D1 = m_dtTable_Print.Rows[j];

                    // Mode 1 prints the full dealdate column, mode 2 prints dealmonth followed by
                    // the month suffix, and mode 0 prints nothing.
                    if(m_iDealDateType == 0)        // 거래일자 인쇄안함
                    {
                        sDealDate = string.Empty;
                    }
                    else if (m_iDealDateType == 1)  //년월일
                    {
                        sDealDate = D1["dealdate"].ToString();
                    }
                    else if (m_iDealDateType == 2)  //월
                    {
                        sDealDate = D1["dealmonth"].ToString() + "월";
                    }


                    // The first three rows print directly into slots 0 to 2, each reading only its
                    // own row.
                    if (j < 3)
                    {
                        
                        // The first two arguments are the horizontal and vertical offsets. The
                        // item name uses m_dFontSize where the other cells pass 12.
                        _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 0.8, iFixedPosY + 67.5 + (fixedmar * j), 9.5, 9, sDealDate
                                                            , cBlack, 12, TextAlignment.Center, false, false, false, true, true
                                                            , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 11.5, iFixedPosY + 67.5 + (fixedmar * j), 52, 9, D1["pname"].ToString()
                                                            , cBlack, m_dFontSize, TextAlignment.Left, false, false, false, true, true
                                                            , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 63.5, iFixedPosY + 67.5 + (fixedmar * j), 8, 9, D1["unit"].ToString()
                                                            , cBlack, 12, TextAlignment.Center, false, false, false, true, true
                                                            , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        // Quantity and price go through SetComma, and a result equal to "0" prints
                        // as an empty cell, so zero quantities and prices stay blank. The supply
                        // amount always prints, even when zero.
                        _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 72.5, iFixedPosY + 67.5 + (fixedmar * j), 16.5, 9, (_wnd.SetComma(D1["qty"].ToString()).Equals("0")) ? string.Empty : _wnd.SetComma(D1["qty"].ToString())
                                                            , cBlack, 12, TextAlignment.Right, false, false, false, true, true
                                                            , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 90, iFixedPosY + 67.5 + (fixedmar * j), 24.5, 9, (_wnd.SetComma(D1["price"].ToString()).Equals("0")) ? string.Empty : _wnd.SetComma(D1["price"].ToString())
                                                            , cBlack, 12, TextAlignment.Right, false, false, false, true, true
                                                            , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 115.5, iFixedPosY + 67.5 + (fixedmar * j), 27, 9, _wnd.SetComma(D1["sup_amt"].ToString())
                                                            , cBlack, 12, TextAlignment.Right, false, false, false, true, true
                                                            , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                        // Row VAT follows the header's rule: none when tax_type is 0, always when
                        // m_bchkTaxZero is set, and otherwise only when the value parses to
                        // nonzero.
                        if (int.Parse(D1["tax_type"].ToString()) != 0)
                        {
                            if (m_bchkTaxZero)
                            {
                                _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 143.5, iFixedPosY + 67.5 + (fixedmar * j), 28.5, 9, _wnd.SetComma(D1["vat"].ToString())
                                                                    , cBlack, 12, TextAlignment.Right, false, false, false, true, true
                                                                    , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            }
                            else
                            {
                                if (D1["vat"] != null && double.Parse(D1["vat"].ToString()) != 0)
                                {
                                    //부가세가 안세팅되어 있을때,
                                    //Txt컨트롤 금액이 0이 아닐때,
                                    _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 143.5, iFixedPosY + 67.5 + (fixedmar * j), 28.5, 9, _wnd.SetComma(D1["vat"].ToString())
                                                                        , cBlack, 12, TextAlignment.Right, false, false, false, true, true
                                                                        , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                }
                            }
                        }

                    }
                    else if (iRow < 4)
                    {
                        _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 0.8, iFixedPosY + 67.5 + (fixedmar * j), 9.5, 9, sDealDate
                                                            , cBlack, 12, TextAlignment.Center, false, false, false, true, true
                                                            , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 11.5, iFixedPosY + 67.5 + (fixedmar * j), 52, 9, D1["pname"].ToString()
                                                            , cBlack, m_dFontSize, TextAlignment.Left, false, false, false, true, true
                                                            , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 63.5, iFixedPosY + 67.5 + (fixedmar * j), 8, 9, D1["unit"].ToString()
                                                            , cBlack, 12, TextAlignment.Center, false, false, false, true, true
                                                            , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 72.5, iFixedPosY + 67.5 + (fixedmar * j), 16.5, 9, (_wnd.SetComma(D1["qty"].ToString()).Equals("0")) ? string.Empty : _wnd.SetComma(D1["qty"].ToString())
                                                            , cBlack, 12, TextAlignment.Right, false, false, false, true, true
                                                            , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 90, iFixedPosY + 67.5 + (fixedmar * j), 24.5, 9, (_wnd.SetComma(D1["price"].ToString()).Equals("0")) ? string.Empty : _wnd.SetComma(D1["price"].ToString())
                                                            , cBlack, 12, TextAlignment.Right, false, false, false, true, true
                                                            , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 115.5, iFixedPosY + 67.5 + (fixedmar * j), 27, 9, _wnd.SetComma(D1["sup_amt"].ToString())
                                                            , cBlack, 12, TextAlignment.Right, false, false, false, true, true
                                                            , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                        if (int.Parse(D1["tax_type"].ToString()) != 0)
                        {
                            if (m_bchkTaxZero)
                            {
                                _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 143.5, iFixedPosY + 67.5 + (fixedmar * j), 28.5, 9, _wnd.SetComma(D1["vat"].ToString())
                                                                    , cBlack, 12, TextAlignment.Right, false, false, false, true, true
                                                                    , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            }
                            else
                            {
                                if (D1["vat"] != null && double.Parse(D1["vat"].ToString()) != 0)
                                {
                                    //부가세가 안세팅되어 있을때,
                                    //Txt컨트롤 금액이 0이 아닐때,
                                    _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 143.5, iFixedPosY + 67.5 + (fixedmar * j), 28.5, 9, _wnd.SetComma(D1["vat"].ToString())
                                                                        , cBlack, 12, TextAlignment.Right, false, false, false, true, true
                                                                        , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                }
                            }
                        }
                    }
                    else
                    {

                        // Rows 3 and beyond, when there are at least four rows, are merged. Row 3
                        // seeds the label, unit and totals, and each later row adds its quantity,
                        // price, supply amount and VAT.
                        if (j == 3)
                        {
                            if (m_iDealDateType == 0)        // 거래일자 인쇄안함
                            {
                                sDealDate = string.Empty;
                            }
                            else if (m_iDealDateType == 1)  //년월일
                            {
                                sDealDate = D1["dealdate"].ToString();
                            }
                            else if (m_iDealDateType == 2)  //월
                            {
                                sDealDate = D1["dealmonth"].ToString() + "월";
                            }

                            // The merged line's label starts as row 3's pname, and its unit is
                            // kept for the case where row 3 is the only merged row.
                            sTLabel = D1["pname"].ToString();
                            // double.Parse throws if any of these columns is empty or not numeric,
                            // so every merged row needs numeric qty, price, sup_amt and vat.
                            d_t1 = double.Parse(D1["qty"].ToString());
                            d_t2 = double.Parse(D1["price"].ToString());
                            d_t3 = double.Parse(D1["sup_amt"].ToString());
                            d_t4 = double.Parse(D1["vat"].ToString());
                            sTunitname = D1["unit"].ToString();



                        }
                        else
                        {
                            if (m_iDealDateType == 0)        // 거래일자 인쇄안함
                            {
                                sDealDate = string.Empty;
                            }
                            else if (m_iDealDateType == 1)  //년월일
                            {
                                sDealDate = D1["dealdate"].ToString();
                            }
                            else if (m_iDealDateType == 2)  //월
                            {
                                sDealDate = D1["dealmonth"].ToString() + "월";
                            }

                            // Price is summed like the other columns, but that sum is shown only
                            // when row 3 is the sole merged row, and then it equals that row's
                            // price.
                            d_t1 = d_t1 + double.Parse(D1["qty"].ToString());
                            d_t2 = d_t2 + double.Parse(D1["price"].ToString());
                            d_t3 = d_t3 + double.Parse(D1["sup_amt"].ToString());
                            d_t4 = d_t4 + double.Parse(D1["vat"].ToString());
                        }

                        // The merged line is drawn once, on the last row, so its date is the last
                        // row's sDealDate and its tax check reads the last row's tax_type.
                        if (j == iRow - 1)
                        {
                            // With six rows, iRow - 4 is 2: the label becomes row 3's pname
                            // followed by the suffix with 2, counting rows 4 and 5 folded in
                            // behind it. With exactly four rows, no suffix is added.
                            if (iRow - 4 != 0)
                            {
                                sTLabel = sTLabel + "외 " + (iRow - 4).ToString() + "건";

                            }


                            // Always slot 3 (y 67.5 + 25.5 = 93), however many rows were merged.
                            _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 0.8, iFixedPosY + 67.5 + (fixedmar * 3), 9.5, 9, sDealDate
                                                           , cBlack, 12, TextAlignment.Center, false, false, false, true, true
                                                           , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 11.5, iFixedPosY + 67.5 + (fixedmar * 3), 52, 9, sTLabel
                                                                    , cBlack, m_dFontSize, TextAlignment.Left, false, false, false, true, true
                                                                    , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                            // Unit and price are left blank whenever more than one row was merged,
                            // since summed prices or a single unit would not describe the group.
                            // With exactly four rows, the line shows row 3's own unit and price.
                            if (iRow - 4 != 0)
                            {
                                _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 63.5, iFixedPosY + 67.5 + (fixedmar * 3), 8, 9, ""
                                                                , cBlack, 12, TextAlignment.Center, false, false, false, true, true
                                                                , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            }
                            else
                            {
                                _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 63.5, iFixedPosY + 67.5 + (fixedmar * 3), 8, 9, sTunitname
                                                                , cBlack, 12, TextAlignment.Center, false, false, false, true, true
                                                                , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            }


                            // The summed quantity uses the same rule as single rows: if SetComma
                            // gives "0", the cell is left empty.
                            _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 72.5, iFixedPosY + 67.5 + (fixedmar * 3), 16.5, 9, (_wnd.SetComma(d_t1.ToString()).Equals("0")) ? string.Empty : _wnd.SetComma(d_t1.ToString())
                                                                , cBlack, 12, TextAlignment.Right, false, false, false, true, true
                                                                , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            if (iRow - 4 != 0)
                            {
                                _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 90, iFixedPosY + 67.5 + (fixedmar * 3), 24.5, 9, ""
                                                                , cBlack, 12, TextAlignment.Right, false, false, false, true, true
                                                                , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            }
                            else
                            {
                                _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 90, iFixedPosY + 67.5 + (fixedmar * 3), 24.5, 9, _wnd.SetComma(d_t2.ToString())
                                                          , cBlack, 12, TextAlignment.Right, false, false, false, true, true
                                                          , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            }


                            // The summed supply amount always prints, even when zero.
                            _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 115.5, iFixedPosY + 67.5 + (fixedmar * 3), 27, 9, _wnd.SetComma(d_t3.ToString())
                                                                , cBlack, 12, TextAlignment.Right, false, false, false, true, true
                                                                , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));

                            // VAT on the merged line follows the single-row rule but tests the
                            // summed d_t4 and the last row's tax_type.
                            if (int.Parse(D1["tax_type"].ToString()) != 0)
                            {
                                if (m_bchkTaxZero)
                                {
                                    _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 143.5, iFixedPosY + 67.5 + (fixedmar * 3), 28.5, 9, _wnd.SetComma(d_t4.ToString())
                                                                        , cBlack, 12, TextAlignment.Right, false, false, false, true, true
                                                                        , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                }
                                else
                                {
                                    if (d_t4 != 0)
                                    {
                                        //부가세가 안세팅되어 있을때,

                                        //Txt컨트롤 금액이 0이 아닐때,
                                        _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 143.5, iFixedPosY + 67.5 + (fixedmar * 3), 28.5, 9, _wnd.SetComma(d_t4.ToString())
                                                                            , cBlack, 12, TextAlignment.Right, false, false, false, true, true
                                                                            , "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                    }
                                }
                            }
                        }
                    }

                }



                // The blank-area marker goes in the first unused slot. With two rows it is slot 2
                // at 67.5 + 17 = 84.5; with no rows it is slot 0. With four or more rows it is
                // always slot 4, right under the merged line.
                if (iRow < 4)
                {
                    _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 11, iFixedPosY + 67.5 + ( fixedmar*iRow)
                                                        , 52, 9, "====이하여백===="
                                                        , cBlack, 14, TextAlignment.Center
                                                        , false, false, false, true, true
                                                        , "", VerticalAlignment.Center, 0, 0, "0"
                                                        , false, false, false, false, null));
                }
                else
                {
                    _wnd.Document.AddBorder(_wnd.Border(iFixedPos + 11, iFixedPosY + 67.5 + (fixedmar * 4)
                                                        , 52, 9, "====이하여백===="
                                                        , cBlack, 14, TextAlignment.Center
                                                        , false, false, false, true, true
                                                        , "", VerticalAlignment.Center, 0, 0, "0"
                                                        , false, false, false, false, null));
                }
            }

        }
        #endregion

        #region 기타 선언 및 함수
        /// <summary>
        /// Sends a statement through GVar.Db that turns autocommit back on for the session, so
        /// later statements commit one by one.
        /// </summary>
        private void SetAutoCommit()
        {
            string sql = string.Empty;
            sql = "SET AUTOCOMMIT = 1";
            GVar.Db.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Turns autocommit off, so later statements stay pending until SetCommit or SetRollback
        /// sends its statement on the same session.
        /// </summary>
        private void SetUnAutoCommit()
        {
            string sql = string.Empty;
            sql = "SET AUTOCOMMIT = 0";
            GVar.Db.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Commits the work pending since autocommit was turned off; with autocommit on there is
        /// nothing pending to commit.
        /// </summary>
        private void SetCommit()
        {
            string sql = string.Empty;
            sql = "commit";
            GVar.Db.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Discards the statements pending since autocommit was turned off.
        /// </summary>
        private void SetRollback()
        {
            string sql = string.Empty;
            sql = "rollback";
            GVar.Db.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Builds an OR filter from the rows selected in dataGrid1, one clause per selected row
        /// matching a.midx and b.seq.
        /// </summary>
        private string PrnSelect_Test()
        {
            string sql = string.Empty;
            // Each selected item is read as a DataRowView, so the grid must be bound to a
            // DataTable view; any other item type throws when cast in the foreach.
            foreach (System.Data.DataRowView rd in this.dataGrid1.SelectedItems)
            {
                // Values are placed into the SQL text as they are, without quotes, so midx and seq
                // must be numeric. Two selected rows give " or (a.midx = 5 and b.seq = 1) or
                // (a.midx = 7 and b.seq = 2)".
                sql += string.Format(" or (a.midx = {0} and b.seq = {1})", rd.Row["midx"].ToString(), rd.Row["seq"].ToString());
            }
            // The string begins with " or", or is empty when nothing is selected, so it only works
            // appended after an existing condition in a WHERE clause.
            return sql;
        }
        #endregion

        #region 전자세금계산서
        /// <summary>
        /// Opens the electronic tax invoice screen, but only after OPNET_LogIn succeeds.
        /// </summary>
        private void btnETaxManage_Nts_Click(object sender, RoutedEventArgs e)
        {
            // On a failed login the handler returns before any screen is created.
            if (!ModETax_OpenNet.OPNET_LogIn(Owner, false))
            {
                return;
            }
            // A new ETaxV3ManageUC is created on each click and handed to the main window's
            // MdiChildShow. The cast throws if Application.Current.MainWindow is not a MainWindow.
            MdiChildCommon uc = new ETaxV3ManageUC();
            ((MainWindow)Application.Current.MainWindow).MdiChildShow(uc);
        }

        /// <summary>
        /// Only shows the notice message box; no e-mail sending takes place.
        /// </summary>
        private void btnETaxManage_Email_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("준비중입니다", "확인");
        }
        #endregion
    }
}
