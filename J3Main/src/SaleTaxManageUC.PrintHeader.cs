/*
 * Draws the header and totals of a printed tax invoice onto a print preview window, adding
 * fixed-position text and image boxes to its document with values read from the first row of
 * m_dtTable_Print. Each box is placed at an offset from a left and top origin, which combines
 * fixed values with the user's margins so the text lines up with a preprinted form. m_iUpDown
 * picks the layout: 1 and 2 each draw one copy with a different phone line, and any other value
 * draws two copies, the second 148 units lower. Boolean fields decide which optional items appear.
 * The non-prefixed party block, supply amount, total, amendment boxes and recipient name are drawn
 * in every layout.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MjLib;
using MjWpfForms;
using System.ComponentModel;
using J3Main.DbObject;
using System.Data;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Editors;
using System.Windows.Threading;

namespace J3Main
{
    public partial class SaleTaxManageUC : MdiChildCommon
    {
        /// <summary>
        /// Adds every header box to _wnd.Document in one pass. The caller must fill m_dtTable_Print
        /// first, because only Rows[0] is read and an empty table makes that index throw. Each
        /// parse below (tax_type, total_sup, total_vat, the configured office code) throws on
        /// non-numeric text, and the header then stops partway with the earlier boxes already
        /// added.
        /// </summary>
        private void Print_Header_Data(PrintPreviewWindow _wnd)
        {
            // One colour is used for every box, so changing it here recolours the whole header.
            Color blackColor = Colors.Black;
            // These are the form origin before margins; every x and y passed to Border in this
            // method is an offset from dleft and dbackUp.
            double dleft = 25;
            double dbackUp = 8;


            // User margins shift all boxes together. With margins 3 and 2 the origin becomes (28,
            // 10), and the lower copy in the two-copy layout starts at y 158.
            dleft = dleft + m_dLeftMargin;
            dbackUp = dbackUp + m_dUpMargin;
            // Every field in the header comes from this single row; any further rows are ignored.
            DataRow dr = m_dtTable_Print.Rows[0];

            bool tax_type = false;

            // DBNull converts to an empty string here, so a null tax_type throws FormatException
            // instead of defaulting to 0.
            int i_tax_type = int.Parse(dr["tax_type"].ToString());

            // Any nonzero value, not only 1, sets the flag. The flag later picks the remarks box
            // width, while i_tax_type itself decides whether tax digits print.
            if (i_tax_type == 0)
                tax_type = false;
            else
                tax_type = true;

            // Mode 1 draws one copy whose phone strip has the receive label with telno and faxno,
            // plus the charge person line. Mode 2 draws one copy with the send label and no charge
            // line. Any other value falls through to the two-copy loop.
            if (m_iUpDown == 1)// 한장인쇄
            {
                // 전화번호/팩스번호
                if (m_bchk_Phone == true)
                {
                    // Both numbers share one 80-wide strip at the very top edge of the copy, left
                    // aligned at font 11.
                    string sTelFaxNO = "[수신 T:" + dr["telno"].ToString() + " F:" + dr["faxno"].ToString() + "]";
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 1, dbackUp, 80, 4, sTelFaxNO, blackColor, 11, TextAlignment.Left));
                }

                if (m_bchkDamDang == true)
                {
                    // This line sits 130 below the origin, under the totals row at 114.5, so it
                    // lands at the foot of the copy.
                    string sTelFaxNO = "담당자 : " + dr["charge_name"].ToString();
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 1, dbackUp + 130, 80, 5, sTelFaxNO, blackColor, 11, TextAlignment.Left));
                }

                // 책번호, 일련번호
                if (m_bchkPrnBookNo == true)
                {
                    // Two book number cells sit at x 147 and 160, each 8 wide, leaving a gap of 5
                    // between them on the top row.
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 147, dbackUp, 8, 6.5, dr["bookno1"].ToString(), blackColor, 14, TextAlignment.Center));
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 160, dbackUp, 8, 6.5, dr["bookno2"].ToString(), blackColor, 14, TextAlignment.Center));
                }

                // 직인
                if (m_bchkSeal == true)
                {
                    // Seal kind 0 looks the image path up by office. The office code comes from
                    // the PC config entry for the tax invoice print office, defaults to the
                    // logged-in user's office code, and throws in int.Parse if the stored text is
                    // not numeric. Any other kind takes the path straight from the config seal
                    // entry, which defaults to empty. The 15x15 box at (74.5, 18) overlaps the
                    // right end of the o-prefixed representative name cell, which runs from 63.8
                    // to 79.8.
                    if (m_iSealKInd == 0)
                        _wnd.Document.AddBorder(_wnd.Border(dleft + 74.5, dbackUp + 18, 15, 15, OfficesTable.GetSealFilePath(GVar.Db, int.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_사업장설정", GVar.LoginUser.OfficeCode.ToString()))), blackColor, 14, TextAlignment.Center, false, true));
                    else
                        _wnd.Document.AddBorder(_wnd.Border(dleft + 74.5, dbackUp + 18, 15, 15, GVar.ConfigPC.GetValue("세금계산서인쇄_도장", "").ToString(), blackColor, 14, TextAlignment.Center, false, true));
                }

                // inW is the pitch between single-character cells: 4.2 for the serial and 4.25
                // from the amount row onward.
                double inW = 4.2;
                int i = 0;

                // 일련번호
                if (m_bchkPrnSerial == true)
                {
                    for (i = 0; i <= 5; i++)
                    {
                        // Six serial cells start at x 147 with pitch 4.2, so the last spans 168 to
                        // 172.2. taxsn must hold at least six characters or Substring throws
                        // ArgumentOutOfRangeException, and characters past the sixth are never
                        // drawn.
                        _wnd.Document.AddBorder(_wnd.Border(dleft + 147 + (inW * i), dbackUp + 6.5, 4.2, 6, dr["taxsn"].ToString().Substring(i, 1), blackColor, 14, TextAlignment.Center));
                    }
                }

                // 공급자 정보
                if (m_bchkCPPrn == true)
                {
                    // A non-empty sub number is appended after a slash, so both numbers share the
                    // one 62.5-wide cell at font 16. An empty one prints the main number alone.
                    if (dr["sub_ocomp_sn"].ToString() == "")
                        _wnd.Document.AddBorder(_wnd.Border(dleft + 21.5, dbackUp + 13, 62.5, 9, dr["ocomp_sn"].ToString(), blackColor, 16, TextAlignment.Center, true));
                    else
                        _wnd.Document.AddBorder(_wnd.Border(dleft + 21.5, dbackUp + 13, 62.5, 9, dr["ocomp_sn"].ToString() + "/" + dr["sub_ocomp_sn"].ToString(), blackColor, 16, TextAlignment.Center, true));

                    // The second KorPad argument grows with the box width: 20 for the 16-wide
                    // name, 43 for the 38-wide trade name and 78 for the 62.5-wide address. Keep
                    // the two in step when resizing a cell.
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 21.5, dbackUp + 20.8, 38, 9, KorPad(dr["ocomp_name"].ToString(), 43, false), blackColor, 11, TextAlignment.Left));    // 상호
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 63.8, dbackUp + 20.8, 16, 9, KorPad(dr["oceo_name"].ToString(), 20, false), blackColor, 11, TextAlignment.Center));  // 대표자성명
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 21.5, dbackUp + 29.5, 62.5, 9, KorPad(dr["oaddr"].ToString(), 78, false), blackColor, 11, TextAlignment.Left));  // 사업장 주소
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 21.5, dbackUp + 37.62, 27, 9, KorPad(dr["obiz_status"].ToString(), 32, false), blackColor, 11, TextAlignment.Left));  // 업  태
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 53.5, dbackUp + 37.62, 31, 9, KorPad(dr["obiz_item"].ToString(), 37, false), blackColor, 11, TextAlignment.Left));     // 종  목
                }

                // 사업자번호/종사업장번호
                if (dr["sub_comp_sn"].ToString() == "")
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 106.5, dbackUp + 13, 66, 9, dr["comp_sn"].ToString(), blackColor, 16, TextAlignment.Center, true));
                else
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 106.5, dbackUp + 13, 66, 9, dr["comp_sn"].ToString() + "/" + dr["sub_comp_sn"].ToString(), blackColor, 16, TextAlignment.Center, true));

                // This block is drawn whatever m_bchkCPPrn holds. It mirrors the o-prefixed rows
                // at x 106.5 instead of 21.5, with slightly larger KorPad limits (45, 82, 40).
                _wnd.Document.AddBorder(_wnd.Border(dleft + 106.5, dbackUp + 20.8, 38, 9, KorPad(dr["comp_name"].ToString(), 45, false), blackColor, 11, TextAlignment.Left));     // 상호
                _wnd.Document.AddBorder(_wnd.Border(dleft + 149, dbackUp + 20.8, 18, 9, KorPad(dr["ceo_name"].ToString(), 20, false), blackColor, 11, TextAlignment.Center));     // 대표자성명
                _wnd.Document.AddBorder(_wnd.Border(dleft + 106.5, dbackUp + 29.5, 66, 9, KorPad(dr["addr"].ToString(), 82, false), blackColor, 11, TextAlignment.Left));     // 사업장 주소
                _wnd.Document.AddBorder(_wnd.Border(dleft + 106.5, dbackUp + 37.62, 27, 9, KorPad(dr["biz_status"].ToString(), 32, false), blackColor, 11, TextAlignment.Left));     // 업  태
                _wnd.Document.AddBorder(_wnd.Border(dleft + 138, dbackUp + 37.62, 34.5, 9, KorPad(dr["biz_item"].ToString(), 40, false), blackColor, 11, TextAlignment.Left));     // 종  목

                // 작성일자
                if (m_iPrintDateType == 1)
                {
                    // Date type 1 fills year, month and day cells at x 0, 9.8 and 18.2 on the y 55
                    // row. Type 2 leaves the day cell empty, and any other value prints no date.
                    _wnd.Document.AddBorder(_wnd.Border(dleft, dbackUp + 55, 9.3, 8.5, dr["writeyear"].ToString(), blackColor, 14, TextAlignment.Center));
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 9.8, dbackUp + 55, 7.9, 8.5, dr["writemonth"].ToString(), blackColor, 14, TextAlignment.Center));
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 18.2, dbackUp + 55, 8, 8.5, dr["writeyday"].ToString(), blackColor, 14, TextAlignment.Center));
                }
                else if (m_iPrintDateType == 2)
                {
                    _wnd.Document.AddBorder(_wnd.Border(dleft, dbackUp + 55, 9.3, 8.5, dr["writeyear"].ToString(), blackColor, 14, TextAlignment.Center));
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 9.8, dbackUp + 55, 7.9, 8.5, dr["writemonth"].ToString(), blackColor, 14, TextAlignment.Center));
                }

                //공급가액
                i = 0;
                // This counts the blank leading places in an 11-place supply amount. long.Parse
                // skips leading spaces, and ToString drops leading zeros, so text "      50000"
                // gives 50000, five digits, and 11 - 5 = 6. Twelve or more digits make the count
                // negative, and a minus sign counts toward the length.
                i = 11 - long.Parse(dr["total_sup"].ToString()).ToString().Length;

                // The blank count fills the 11.5-wide cell ending at 38.5, just left of the first
                // digit cell at 39.
                _wnd.Document.AddBorder(_wnd.Border(dleft + 27, dbackUp + 55, 11.5, 8.5, i.ToString(), blackColor, 14, TextAlignment.Center));
                // The wider pitch set here stays in effect for the tax digit loop below.
                inW = 4.25;
                for (i = 0; i <= 10; i++)
                {
                    // Each of the 11 characters of the raw total_sup text fills one 4-wide cell
                    // from x 39, and the last spans 81.5 to 85.5, exactly where the tax cells
                    // begin. Substring reads the unparsed text, so the column needs at least 11
                    // characters. A padding space yields a blank cell.
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 39 + (inW * i), dbackUp + 55, 4, 8.5, dr["total_sup"].ToString().Substring(i, 1), blackColor, 14, TextAlignment.Center));
                }

                // 세액
                if (i_tax_type != 0)
                {
                    // With the zero option set, tax digits print whatever the amount is. Otherwise
                    // they print only when total_vat parses to a nonzero number. When i_tax_type
                    // is 0, no tax digits print at all.
                    if (m_bchkTaxZero == true)
                    {
                        for (i = 0; i <= 9; i++)
                        {
                            // Ten cells start at x 85.5 with pitch 4.25, so the last spans 123.75
                            // to 127.75. total_vat needs at least ten characters for Substring.
                            _wnd.Document.AddBorder(_wnd.Border(dleft + 85.5 + (inW * i), dbackUp + 55, 4, 8.5, dr["total_vat"].ToString().Substring(i, 1), blackColor, 14, TextAlignment.Center));
                        }
                    }
                    else if (dr["total_vat"] != null && Double.Parse(dr["total_vat"].ToString()) != 0)
                    {
                        for (i = 0; i <= 9; i++)
                        {
                            _wnd.Document.AddBorder(_wnd.Border(dleft + 85.5 + (inW * i), dbackUp + 55, 4, 8.5, dr["total_vat"].ToString().Substring(i, 1), blackColor, 14, TextAlignment.Center));
                        }
                    }
                }

                // 적요
                if (m_bchkPrintBigo == true)
                {
                    if (tax_type == false)
                    {
                        // With tax_type false no tax digits are drawn, so the remarks box starts
                        // at 86.3 and stretches 86 over the unused tax cells. Otherwise it starts
                        // at 127.8, just past the last tax cell edge at 127.75, and narrows to
                        // 44.5. Both boxes end at 172.3 and start at y 51, four above the amount
                        // row.
                        _wnd.Document.AddBorder(_wnd.Border(dleft + 86.3, dbackUp + 51, 86, 12.7, KorPad(dr["remarks"].ToString(), 84, false), blackColor, 12, TextAlignment.Left));
                    }
                    else
                    {
                        _wnd.Document.AddBorder(_wnd.Border(dleft + 127.8, dbackUp + 51, 44.5, 12.7, KorPad(dr["remarks"].ToString(), 84, false), blackColor, 12, TextAlignment.Left));
                    }
                }

                // 금액(공급가액+세액)
                _wnd.Document.AddBorder(_wnd.Border(dleft + 1, dbackUp + 114.5, 25, 7, "￦" + _wnd.SetComma(dr["total"].ToString()), blackColor, 12, TextAlignment.Right));

                // 수정사유 항목은 공백으로 처리한다.
                _wnd.Document.AddBorder(_wnd.Border(dleft + 27, dbackUp + 114.5, 25.5, 7, "", blackColor, 12, TextAlignment.Right));
                // Each empty-string call still adds a box, so the four amendment cells from x 27
                // to 133 exist in the document even though nothing shows.
                _wnd.Document.AddBorder(_wnd.Border(dleft + 53.8, dbackUp + 114.5, 25.5, 7, "", blackColor, 12, TextAlignment.Right));
                _wnd.Document.AddBorder(_wnd.Border(dleft + 80, dbackUp + 114.5, 25.5, 7, "", blackColor, 12, TextAlignment.Right));
                _wnd.Document.AddBorder(_wnd.Border(dleft + 107, dbackUp + 114.5, 26, 7, "", blackColor, 12, TextAlignment.Right));
                // The recipient name sits 2 above the totals row at x 152. It is printed as
                // stored, with no KorPad limit.
                _wnd.Document.AddBorder(_wnd.Border(dleft + 152, dbackUp + 112.5, 14.5, 7, dr["recved_name"].ToString(), blackColor, 14, TextAlignment.Center));
            }
            else if (m_iUpDown == 2)
            {
                // Mode 2 repeats mode 1's layout with two differences: the phone strip uses the
                // send label with otelno1 and ofaxno, and no charge person line is drawn.
                if (m_bchk_Phone == true)
                {
                    string sTelFaxNO = "[송신 T:" + dr["otelno1"].ToString() + " F:" + dr["ofaxno"].ToString() + "]";
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 1, dbackUp, 80, 4, sTelFaxNO, blackColor, 11, TextAlignment.Left));
                }

                // 책번호/일련번호
                if (m_bchkPrnBookNo == true)
                {
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 147, dbackUp, 8, 6.5, dr["bookno1"].ToString(), blackColor, 14, TextAlignment.Center));
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 160, dbackUp, 8, 6.5, dr["bookno2"].ToString(), blackColor, 14, TextAlignment.Center));
                }

                // 직인
                if (m_bchkSeal == true)
                {
                    // The seal lookup is the same as in mode 1. Changing the seal source or
                    // position means editing all three layout branches, or the copies will
                    // disagree.
                    if (m_iSealKInd == 0)
                        _wnd.Document.AddBorder(_wnd.Border(dleft + 74.5, dbackUp + 18, 15, 15, OfficesTable.GetSealFilePath(GVar.Db, int.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_사업장설정", GVar.LoginUser.OfficeCode.ToString()))), blackColor, 14, TextAlignment.Center, false, true));
                    else
                        _wnd.Document.AddBorder(_wnd.Border(dleft + 74.5, dbackUp + 18, 15, 15, GVar.ConfigPC.GetValue("세금계산서인쇄_도장", "").ToString(), blackColor, 14, TextAlignment.Center, false, true));
                }

                double inW = 4.2;
                int i = 0;

                if (m_bchkPrnSerial == true)
                {
                    for (i = 0; i <= 5; i++)
                    {
                        _wnd.Document.AddBorder(_wnd.Border(dleft + 147 + (inW * i), dbackUp + 6.5, 4.2, 6, dr["taxsn"].ToString().Substring(i, 1), blackColor, 14, TextAlignment.Center));
                    }
                }

                // 공급자 정보
                if (m_bchkCPPrn == true)
                {
                    // Coordinates match mode 1 exactly. Layout edits here must be copied to the
                    // other branches to keep every mode aligned with the same form.
                    if (dr["sub_ocomp_sn"].ToString() == "")
                        _wnd.Document.AddBorder(_wnd.Border(dleft + 21.5, dbackUp + 13, 62.5, 9, dr["ocomp_sn"].ToString(), blackColor, 16, TextAlignment.Center, true));
                    else
                        _wnd.Document.AddBorder(_wnd.Border(dleft + 21.5, dbackUp + 13, 62.5, 9, dr["ocomp_sn"].ToString() + "/" + dr["sub_ocomp_sn"].ToString(), blackColor, 16, TextAlignment.Center, true));

                    _wnd.Document.AddBorder(_wnd.Border(dleft + 21.5, dbackUp + 20.8, 38, 9, KorPad(dr["ocomp_name"].ToString(), 43, false), blackColor, 11, TextAlignment.Left));    // 상호
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 63.8, dbackUp + 20.8, 16, 9, KorPad(dr["oceo_name"].ToString(), 20, false), blackColor, 11, TextAlignment.Center));  // 대표자성명
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 21.5, dbackUp + 29.5, 62.5, 9, KorPad(dr["oaddr"].ToString(), 78, false), blackColor, 11, TextAlignment.Left));  // 사업장 주소
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 21.5, dbackUp + 37.62, 27, 9, KorPad(dr["obiz_status"].ToString(), 32, false), blackColor, 11, TextAlignment.Left));  // 업  태
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 53.5, dbackUp + 37.62, 31, 9, KorPad(dr["obiz_item"].ToString(), 37, false), blackColor, 11, TextAlignment.Left));     // 종  목
                }

                // 사업자번호/종사업장번호
                if (dr["sub_comp_sn"].ToString() == "")
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 106.5, dbackUp + 13, 66, 9, dr["comp_sn"].ToString(), blackColor, 16, TextAlignment.Center, true));
                else
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 106.5, dbackUp + 13, 66, 9, dr["comp_sn"].ToString() + "/" + dr["sub_comp_sn"].ToString(), blackColor, 16, TextAlignment.Center, true));

                _wnd.Document.AddBorder(_wnd.Border(dleft + 106.5, dbackUp + 20.8, 38, 9, KorPad(dr["comp_name"].ToString(), 45, false), blackColor, 11, TextAlignment.Left));     // 상호
                _wnd.Document.AddBorder(_wnd.Border(dleft + 149, dbackUp + 20.8, 18, 9, KorPad(dr["ceo_name"].ToString(), 20, false), blackColor, 11, TextAlignment.Center));     // 대표자성명
                _wnd.Document.AddBorder(_wnd.Border(dleft + 106.5, dbackUp + 29.5, 66, 9, KorPad(dr["addr"].ToString(), 82, false), blackColor, 11, TextAlignment.Left));     // 사업장 주소
                _wnd.Document.AddBorder(_wnd.Border(dleft + 106.5, dbackUp + 37.62, 27, 9, KorPad(dr["biz_status"].ToString(), 32, false), blackColor, 11, TextAlignment.Left));     // 업  태
                _wnd.Document.AddBorder(_wnd.Border(dleft + 138, dbackUp + 37.62, 34.5, 9, KorPad(dr["biz_item"].ToString(), 40, false), blackColor, 11, TextAlignment.Left));     // 종  목

                // 작성일자
                if (m_iPrintDateType == 1)
                {
                    _wnd.Document.AddBorder(_wnd.Border(dleft, dbackUp + 55, 9.3, 8.5, dr["writeyear"].ToString(), blackColor, 14, TextAlignment.Center));
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 9.8, dbackUp + 55, 7.9, 8.5, dr["writemonth"].ToString(), blackColor, 14, TextAlignment.Center));
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 18.2, dbackUp + 55, 8, 8.5, dr["writeyday"].ToString(), blackColor, 14, TextAlignment.Center));
                }
                else if (m_iPrintDateType == 2)
                {
                    _wnd.Document.AddBorder(_wnd.Border(dleft, dbackUp + 55, 9.3, 8.5, dr["writeyear"].ToString(), blackColor, 14, TextAlignment.Center));
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 9.8, dbackUp + 55, 7.9, 8.5, dr["writemonth"].ToString(), blackColor, 14, TextAlignment.Center));
                }

                i = 0;
                // This uses the same blank-count rule as mode 1, 11 minus the digit count of the
                // parsed supply amount. For example, 1234567 gives 4.
                i = 11 - long.Parse(dr["total_sup"].ToString()).ToString().Length;

                _wnd.Document.AddBorder(_wnd.Border(dleft + 27, dbackUp + 55, 11.5, 8.5, i.ToString(), blackColor, 14, TextAlignment.Center));
                inW = 4.25;
                for (i = 0; i <= 10; i++)
                {
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 39 + (inW * i), dbackUp + 55, 4, 8.5, dr["total_sup"].ToString().Substring(i, 1), blackColor, 14, TextAlignment.Center));
                }

                // Tax digit rules match mode 1: skipped when i_tax_type is 0, and otherwise gated
                // by the zero option or a nonzero total_vat.
                if (i_tax_type != 0)
                {
                    if (m_bchkTaxZero == true)
                    {
                        for (i = 0; i <= 9; i++)
                        {
                            _wnd.Document.AddBorder(_wnd.Border(dleft + 85.5 + (inW * i), dbackUp + 55, 4, 8.5, dr["total_vat"].ToString().Substring(i, 1), blackColor, 14, TextAlignment.Center));
                        }
                    }
                    else if (dr["total_vat"] != null && Double.Parse(dr["total_vat"].ToString()) != 0)
                    {
                        for (i = 0; i <= 9; i++)
                        {
                            _wnd.Document.AddBorder(_wnd.Border(dleft + 85.5 + (inW * i), dbackUp + 55, 4, 8.5, dr["total_vat"].ToString().Substring(i, 1), blackColor, 14, TextAlignment.Center));
                        }
                    }
                }

                // 적요
                if (m_bchkPrintBigo == true)
                {
                    // Remarks text is the row's remarks limited by KorPad to 84. Only the two-copy
                    // layout can replace it with a bank account line.
                    if (tax_type == false)
                    {
                        _wnd.Document.AddBorder(_wnd.Border(dleft + 86.3, dbackUp + 51, 86, 12.7, KorPad(dr["remarks"].ToString(), 84, false), blackColor, 12, TextAlignment.Left));
                    }
                    else
                    {
                        _wnd.Document.AddBorder(_wnd.Border(dleft + 127.8, dbackUp + 51, 44.5, 12.7, KorPad(dr["remarks"].ToString(), 84, false), blackColor, 12, TextAlignment.Left));
                    }
                }

                // The total gets a won sign prefix and SetComma formatting, right aligned in the
                // 25-wide box at x 1.
                _wnd.Document.AddBorder(_wnd.Border(dleft + 1, dbackUp + 114.5, 25, 7, "￦" + _wnd.SetComma(dr["total"].ToString()), blackColor, 12, TextAlignment.Right));

                // 수정사유 항목은 공백으로 처리한다.
                _wnd.Document.AddBorder(_wnd.Border(dleft + 27, dbackUp + 114.5, 25.5, 7, "", blackColor, 12, TextAlignment.Right));
                _wnd.Document.AddBorder(_wnd.Border(dleft + 53.8, dbackUp + 114.5, 25.5, 7, "", blackColor, 12, TextAlignment.Right));
                _wnd.Document.AddBorder(_wnd.Border(dleft + 80, dbackUp + 114.5, 25.5, 7, "", blackColor, 12, TextAlignment.Right));
                _wnd.Document.AddBorder(_wnd.Border(dleft + 107, dbackUp + 114.5, 26, 7, "", blackColor, 12, TextAlignment.Right));
                _wnd.Document.AddBorder(_wnd.Border(dleft + 152, dbackUp + 112.5, 14.5, 7, dr["recved_name"].ToString(), blackColor, 14, TextAlignment.Center));
            }
            else
            {
                // This draws two copies of the same invoice on one page: pass 0 at the original
                // origin and pass 1 after shifting dbackUp by 148. Both passes read the same row,
                // so only the phone label, the charge line and the vertical shift differ.
                for (int iCnt = 0; iCnt <= 1; iCnt++)
                {
                    // The shift is added once, at the start of pass 1, and is never undone. With a
                    // top margin of 0 the lower copy's top strip sits at 8 + 148 = 156.
                    if (iCnt == 1)
                        dbackUp = dbackUp + 148;

                    // 전화번호/팩스번호
                    if (m_bchk_Phone == true)
                    {
                        // Pass 0 (upper copy) gets the receive label from telno and faxno, and
                        // pass 1 (lower copy) gets the send label from otelno1 and ofaxno.
                        if (iCnt == 0)
                        {
                            string sTelFaxNO = "[수신 T:" + dr["telno"].ToString() + " F:" + dr["faxno"].ToString() + "]";
                            _wnd.Document.AddBorder(_wnd.Border(dleft + 1, dbackUp, 80, 4, sTelFaxNO, blackColor, 11, TextAlignment.Left));
                        }
                        else
                        {
                            string sTelFaxNO = "[송신 T:" + dr["otelno1"].ToString() + " F:" + dr["ofaxno"].ToString() + "]";
                            _wnd.Document.AddBorder(_wnd.Border(dleft + 1, dbackUp, 80, 4, sTelFaxNO, blackColor, 11, TextAlignment.Left));
                        }
                    }

                    // The charge person line appears only on the upper copy, 130 below its origin
                    // and 18 above where the lower copy begins.
                    if (m_bchkDamDang == true && iCnt == 0)
                    {
                        string sTelFaxNO = "담당자 : " + dr["charge_name"].ToString();
                        _wnd.Document.AddBorder(_wnd.Border(dleft + 1, dbackUp + 130, 80, 5, sTelFaxNO, blackColor, 11, TextAlignment.Left));
                    }

                    // 책번호/일련번호
                    if (m_bchkPrnBookNo == true)
                    {
                        _wnd.Document.AddBorder(_wnd.Border(dleft + 147, dbackUp, 8, 6.5, dr["bookno1"].ToString(), blackColor, 14, TextAlignment.Center));
                        _wnd.Document.AddBorder(_wnd.Border(dleft + 160, dbackUp, 8, 6.5, dr["bookno2"].ToString(), blackColor, 14, TextAlignment.Center));
                    }

                    // 직인
                    if (m_bchkSeal == true)
                    {
                        if (m_iSealKInd == 0)
                            _wnd.Document.AddBorder(_wnd.Border(dleft + 74.5, dbackUp + 18, 15, 15, OfficesTable.GetSealFilePath(GVar.Db, int.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_사업장설정", GVar.LoginUser.OfficeCode.ToString()))), blackColor, 14, TextAlignment.Center, false, true));
                        else
                            _wnd.Document.AddBorder(_wnd.Border(dleft + 74.5, dbackUp + 18, 15, 15, GVar.ConfigPC.GetValue("세금계산서인쇄_도장", "").ToString(), blackColor, 14, TextAlignment.Center, false, true));
                    }

                    // 일련번호
                    double inW = 4.2;
                    // i is declared inside the loop body, so each pass gets a fresh index.
                    int i = 0;

                    if (m_bchkPrnSerial == true)
                    {
                        for (i = 0; i <= 5; i++)
                        {
                            _wnd.Document.AddBorder(_wnd.Border(dleft + 147 + (inW * i), dbackUp + 6.5, 4.2, 6, dr["taxsn"].ToString().Substring(i, 1), blackColor, 14, TextAlignment.Center));
                        }
                    }

                    // 공급자 정보
                    if (m_bchkCPPrn == true)
                    {
                        if (dr["sub_ocomp_sn"].ToString() == "")
                            _wnd.Document.AddBorder(_wnd.Border(dleft + 21.5, dbackUp + 13, 62.5, 9, dr["ocomp_sn"].ToString(), blackColor, 16, TextAlignment.Center, true));
                        else
                            _wnd.Document.AddBorder(_wnd.Border(dleft + 21.5, dbackUp + 13, 62.5, 9, dr["ocomp_sn"].ToString() + "/" + dr["sub_ocomp_sn"].ToString(), blackColor, 16, TextAlignment.Center, true));

                        _wnd.Document.AddBorder(_wnd.Border(dleft + 21.5, dbackUp + 20.8, 38, 9, KorPad(dr["ocomp_name"].ToString(), 43, false), blackColor, 11, TextAlignment.Left));    // 상호
                        _wnd.Document.AddBorder(_wnd.Border(dleft + 63.8, dbackUp + 20.8, 16, 9, KorPad(dr["oceo_name"].ToString(), 20, false), blackColor, 11, TextAlignment.Center));  // 대표자 성명
                        _wnd.Document.AddBorder(_wnd.Border(dleft + 21.5, dbackUp + 29.5, 62.5, 9, KorPad(dr["oaddr"].ToString(), 78, false), blackColor, 11, TextAlignment.Left));  // 사업장 주소
                        _wnd.Document.AddBorder(_wnd.Border(dleft + 21.5, dbackUp + 37.62, 27, 9, KorPad(dr["obiz_status"].ToString(), 32, false), blackColor, 11, TextAlignment.Left));  // 업  태
                        _wnd.Document.AddBorder(_wnd.Border(dleft + 53.5, dbackUp + 37.62, 31, 9, KorPad(dr["obiz_item"].ToString(), 37, false), blackColor, 11, TextAlignment.Left));     // 종  목
                    }

                    // 사업자번호/종사업장번호
                    if (dr["sub_comp_sn"].ToString() == "")
                        _wnd.Document.AddBorder(_wnd.Border(dleft + 106.5, dbackUp + 13, 66, 9, dr["comp_sn"].ToString(), blackColor, 16, TextAlignment.Center, true));
                    else
                        _wnd.Document.AddBorder(_wnd.Border(dleft + 106.5, dbackUp + 13, 66, 9, dr["comp_sn"].ToString() + "/" + dr["sub_comp_sn"].ToString(), blackColor, 16, TextAlignment.Center, true));

                    _wnd.Document.AddBorder(_wnd.Border(dleft + 106.5, dbackUp + 20.8, 38, 9, KorPad(dr["comp_name"].ToString(), 45, false), blackColor, 11, TextAlignment.Left));     // 상호
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 149, dbackUp + 20.8, 18, 9, KorPad(dr["ceo_name"].ToString(), 20, false), blackColor, 11, TextAlignment.Center));     // 대표자성명
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 106.5, dbackUp + 29.5, 66, 9, KorPad(dr["addr"].ToString(), 82, false), blackColor, 11, TextAlignment.Left));     // 사업장 주소
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 106.5, dbackUp + 37.62, 27, 9, KorPad(dr["biz_status"].ToString(), 32, false), blackColor, 11, TextAlignment.Left));     // 업  태
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 138, dbackUp + 37.62, 34.5, 9, KorPad(dr["biz_item"].ToString(), 40, false), blackColor, 11, TextAlignment.Left));     // 종  목

                    // 작성일자
                    if (m_iPrintDateType == 1)
                    {
                        _wnd.Document.AddBorder(_wnd.Border(dleft, dbackUp + 55, 9.3, 8.5, dr["writeyear"].ToString(), blackColor, 14, TextAlignment.Center));
                        _wnd.Document.AddBorder(_wnd.Border(dleft + 9.8, dbackUp + 55, 7.9, 8.5, dr["writemonth"].ToString(), blackColor, 14, TextAlignment.Center));
                        _wnd.Document.AddBorder(_wnd.Border(dleft + 18.2, dbackUp + 55, 8, 8.5, dr["writeyday"].ToString(), blackColor, 14, TextAlignment.Center));
                    }
                    else if (m_iPrintDateType == 2)
                    {
                        _wnd.Document.AddBorder(_wnd.Border(dleft, dbackUp + 55, 9.3, 8.5, dr["writeyear"].ToString(), blackColor, 14, TextAlignment.Center));
                        _wnd.Document.AddBorder(_wnd.Border(dleft + 9.8, dbackUp + 55, 7.9, 8.5, dr["writemonth"].ToString(), blackColor, 14, TextAlignment.Center));
                    }

                    // Unlike modes 1 and 2, the blank count is kept in its own variable instead of
                    // reusing the loop index. The value is the same, for example 11 - 7 = 4 for a
                    // seven-digit amount.
                    int iLeftCount = 0;
                    iLeftCount = 11 - long.Parse(dr["total_sup"].ToString()).ToString().Length;

                    _wnd.Document.AddBorder(_wnd.Border(dleft + 27, dbackUp + 55, 11.5, 8.5, iLeftCount.ToString(), blackColor, 14, TextAlignment.Center));
                    inW = 4.25;
                    // The pitch was reset to 4.25 just above, and i restarts at 0 here although
                    // the serial loop may have left it at 6.
                    for (i = 0; i <= 10; i++)
                    {
                        _wnd.Document.AddBorder(_wnd.Border(dleft + 39 + (inW * i), dbackUp + 55, 4, 8.5, dr["total_sup"].ToString().Substring(i, 1), blackColor, 14, TextAlignment.Center));
                    }

                    // Tax digits follow the same gate as the single-copy modes and land on the
                    // same columns of each copy.
                    if (i_tax_type != 0)
                    {
                        if (m_bchkTaxZero == true)
                        {
                            for (i = 0; i <= 9; i++)
                            {
                                _wnd.Document.AddBorder(_wnd.Border(dleft + 85.5 + (inW * i), dbackUp + 55, 4, 8.5, dr["total_vat"].ToString().Substring(i, 1), blackColor, 14, TextAlignment.Center));
                            }
                        }
                        else if (dr["total_vat"] != null && Double.Parse(dr["total_vat"].ToString()) != 0)
                        {
                            for (i = 0; i <= 9; i++)
                            {
                                _wnd.Document.AddBorder(_wnd.Border(dleft + 85.5 + (inW * i), dbackUp + 55, 4, 8.5, dr["total_vat"].ToString().Substring(i, 1), blackColor, 14, TextAlignment.Center));
                            }
                        }
                    }

                    // 적요
                    if (m_bchkPrintBigo == true)
                    {
                        string sRemarks = string.Empty;

                        // When the bankbook option is set and an account number is held, the
                        // account label and m_sBankAccount replace the remarks, and this text
                        // skips KorPad. Otherwise the row's remarks are limited by KorPad to 84.
                        // Both copies get the same text.
                        if (m_bBigoBankbookYn == true && m_sBankAccount != "")
                            sRemarks = "계좌번호 : " + m_sBankAccount;
                        else
                            sRemarks = KorPad(dr["remarks"].ToString(), 84, false);

                        // This uses the same width switch as the single-copy modes: the wide box
                        // at 86.3 when no tax digits print, and the narrow box past x 127.75
                        // otherwise.
                        if (tax_type == false)
                        {
                            _wnd.Document.AddBorder(_wnd.Border(dleft + 86.3, dbackUp + 51, 86, 12.7, sRemarks, blackColor, 12, TextAlignment.Left));
                        }
                        else
                        {
                            _wnd.Document.AddBorder(_wnd.Border(dleft + 127.8, dbackUp + 51, 44.5, 12.7, sRemarks, blackColor, 12, TextAlignment.Left));
                        }
                    }

                    // 세금계산서 금액
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 1, dbackUp + 114.5, 25, 7, "￦" + _wnd.SetComma(dr["total"].ToString()), blackColor, 12, TextAlignment.Right));

                    // 수정사유 항목은 공백으로 처리한다.
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 27, dbackUp + 114.5, 25.5, 7, "", blackColor, 12, TextAlignment.Right));
                    // The blank amendment boxes are added on both copies, each at 114.5 below that
                    // copy's own origin.
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 53.8, dbackUp + 114.5, 25.5, 7, "", blackColor, 12, TextAlignment.Right));
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 80, dbackUp + 114.5, 25.5, 7, "", blackColor, 12, TextAlignment.Right));
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 107, dbackUp + 114.5, 26, 7, "", blackColor, 12, TextAlignment.Right));
                    // recved_name is drawn on each copy at 112.5 below its origin, so the lower
                    // copy's name sits 148 below the upper one.
                    _wnd.Document.AddBorder(_wnd.Border(dleft + 152, dbackUp + 112.5, 14.5, 7, dr["recved_name"].ToString(), blackColor, 14, TextAlignment.Center));
                }
            }
        }
    }
}
