/*
 * Draws the fixed frame of one receipt page onto the preview window's document, leaving the data
 * to be filled in elsewhere. The page is an A4 half-sheet layout that can hold two stacked copies:
 * a red supplier copy and a blue recipient copy. A two-pass loop chooses which copies to draw from
 * `PrintA4HalfPaperUpDown`. Before the second copy it can draw a dashed cut line and move the
 * origin down. Every shape is placed as an offset from one origin (x, y). Settings come from
 * `m_receiptOptions`, `GVar` and the window's `m_bPrintBack` flag.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Shapes;
using MjLib;
using MjLib.DB;
using System.Data.SqlClient;
using System.Drawing.Printing;
using System.Drawing;
using System.Printing;
using DevExpress.Xpf.Printing;
using System.Windows.Documents.Serialization;
using System.Windows.Xps.Packaging;
using System.Windows.Xps.Serialization;
using DevExpress.XtraPrinting;

using MjWpfForms;
using MjWpfControls;
using MjWpfForms.ZipCode;

namespace J3Main.BaseClasses
{
    public partial class ReceiptPrint
    {
        //전표A4 이면지 출력폼
        private void ReceiptPrintA4HalfForm(PrintPreviewWindow _win, int _currentPageIndex, int _lastPageIndex)
        {
            // The first copy is drawn in red. The colour switches to blue when the second pass
            // starts and stays blue after that.
            System.Windows.Media.Color color = m_RedColor;

            // The origin is a fixed base plus the user's margins. With both margins 0 it is (18.5,
            // 12.5), and every coordinate below is an offset from it.
            double x = 18.5 + m_receiptOptions.marginX;
            double y = 12.5 + m_receiptOptions.marginY;

            bool bNoticeView = false;

            // The notice is shown only when it is enabled and has text. It goes on exactly one
            // page: the last page if `IsLastPageUseNoticeView` is set, otherwise page index 0. For
            // example, with pages 0..2 and the last-page option on, only index 2 gets the notice.
            if (m_receiptOptions.IsUseNotice &&
                !String.IsNullOrEmpty(m_receiptOptions.Notice))
            {
                if (m_receiptOptions.IsLastPageUseNoticeView)
                {
                    bNoticeView = _currentPageIndex == _lastPageIndex;
                }
                else
                {
                    if (_currentPageIndex == 0)
                        bNoticeView = true;
                }
            }

            // Pass 0 draws the upper supplier copy and pass 1 draws the lower recipient copy.
            // `PrintA4HalfPaperUpDown` 2 skips pass 0 and 1 stops before pass 1. Any other value
            // draws both copies.
            for (int i = 0; i < 2; i++)
            {
                if (i == 0 && m_receiptOptions.PrintA4HalfPaperUpDown == 2)
                    continue;

                if (i == 1 && m_receiptOptions.PrintA4HalfPaperUpDown == 1)
                    break;

                if (i == 1 && m_receiptOptions.PrintA4HalfPaperUpDown != 1)
                {
                    // The origin moves down only when not printing on the back, or when both
                    // copies are printed (mode 0). In mode 2 with `m_bPrintBack` true, the
                    // recipient copy is drawn at the original top position instead.
                    if (_win.m_bPrintBack == false || m_receiptOptions.PrintA4HalfPaperUpDown == 0)
                    {
                        // The dashed separator runs from the left edge to `Width - 619` at y +
                        // 136, converted with `Mm2Pixel`. If `Width - 619` is 100 or less, the
                        // loop body never runs and no separator is drawn.
                        for (double x1 = 100; x1 < _win.pageCanvas.Width - 619; x1 += 100)
                        {
                            Line line1 = new Line();
                            line1.X1 = PrintPreviewWindow.Mm2Pixel(0);
                            line1.Y1 = PrintPreviewWindow.Mm2Pixel(y + 136);
                            line1.X2 = PrintPreviewWindow.Mm2Pixel(_win.pageCanvas.Width - 619);
                            line1.Y2 = PrintPreviewWindow.Mm2Pixel(y + 136);
                            line1.Stroke = System.Windows.Media.Brushes.Black;
                            // WPF measures dash lengths in multiples of the stroke thickness, so
                            // this gives 4 units drawn and 3 units skipped.
                            line1.StrokeDashArray = DoubleCollection.Parse("4, 3");
                            _win.Document.AddLine(line1);
                        }

                        // The origin moves 148 down for the lower copy. For example, y = 12.5
                        // becomes 160.5, which places the second frame below the cut line at the
                        // old y + 136.
                        y += (124 + 24);
                    }
                }

                if (i == 1)
                {
                    color = m_BlueColor;
                }

                //명세표
                _win.Document.AddLine(_win.Line(x, y + 8, x + 184.5, y + 8, color, 2, false));
                // The outer frame is 184.5 wide and runs from y + 8 to y + 123, drawn with
                // thickness 2. The title sits above it.
                _win.Document.AddLine(_win.Line(x, y + 123, x + 184.5, y + 123, color, 2, false));
                _win.Document.AddLine(_win.Line(x, y + 8, x, y + 123, color, 2, false));
                _win.Document.AddLine(_win.Line(x + 184.5, y + 8, x + 184.5, y + 123, color, 2, false));
                // This is the title box from x + 64 to x + 119 and from y - 4 to y + 7. It rises
                // above the frame's top edge, so the origin y is not the topmost point.
                _win.Document.AddLine(_win.Line(x + 64, y - 4, x + 119, y - 4, color, 1, false));
                _win.Document.AddLine(_win.Line(x + 64, y + 7, x + 119, y + 7, color, 1, false));
                _win.Document.AddLine(_win.Line(x + 64, y - 4, x + 64, y + 7, color, 1, false));
                _win.Document.AddLine(_win.Line(x + 119, y - 4, x + 119, y + 7, color, 1, false));
                // This is the date box (x to x + 63) with a label divider at x + 11.
                _win.Document.AddLine(_win.Line(x, y, x + 63, y, color, 2, false));
                _win.Document.AddLine(_win.Line(x, y, x, y + 8, color, 2, false));
                _win.Document.AddLine(_win.Line(x + 63, y, x + 63, y + 8, color, 2, false));
                _win.Document.AddLine(_win.Line(x + 11, y, x + 11, y + 8, color, 1, false));
                // This is the receiver box (x + 133 to x + 184.5) with a label divider at x +
                // 145.5.
                _win.Document.AddLine(_win.Line(x + 133, y, x + 184.5, y, color, 2, false));
                _win.Document.AddLine(_win.Line(x + 133, y, x + 133, y + 8, color, 2, false));
                _win.Document.AddLine(_win.Line(x + 184.5, y, x + 184.5, y + 8, color, 2, false));
                _win.Document.AddLine(_win.Line(x + 145.5, y, x + 145.5, y + 8, color, 1, false));
                // The supplier block spans x + 5 to x + 85.5 and the recipient block spans x +
                // 90.5 to x + 184.5. Each is split into four rows 8.5 high at y + 16.5, 25 and
                // 33.5. The short vertical pairs split off the name and item sub-labels.
                _win.Document.AddLine(_win.Line(x + 5, y + 16.5, x + 85.5, y + 16.5, color, 1, false));
                _win.Document.AddLine(_win.Line(x + 5, y + 25, x + 85.5, y + 25, color, 1, false));
                _win.Document.AddLine(_win.Line(x + 5, y + 33.5, x + 85.5, y + 33.5, color, 1, false));
                _win.Document.AddLine(_win.Line(x + 5, y + 8, x + 5, y + 42, color, 1, false));
                _win.Document.AddLine(_win.Line(x + 11, y + 8, x + 11, y + 42, color, 1, false));
                _win.Document.AddLine(_win.Line(x + 58, y + 16.5, x + 58, y + 25, color, 1, false));
                _win.Document.AddLine(_win.Line(x + 64, y + 16.5, x + 64, y + 25, color, 1, false));
                _win.Document.AddLine(_win.Line(x + 39, y + 33.5, x + 39, y + 42, color, 1, false));
                _win.Document.AddLine(_win.Line(x + 45, y + 33.5, x + 45, y + 42, color, 1, false));
                _win.Document.AddLine(_win.Line(x + 90.5, y + 16.5, x + 184.5, y + 16.5, color, 1, false));
                _win.Document.AddLine(_win.Line(x + 90.5, y + 25, x + 184.5, y + 25, color, 1, false));
                _win.Document.AddLine(_win.Line(x + 90.5, y + 33.5, x + 184.5, y + 33.5, color, 1, false));
                _win.Document.AddLine(_win.Line(x + 85.5, y + 8, x + 85.5, y + 42, color, 1, false));
                _win.Document.AddLine(_win.Line(x + 90.5, y + 8, x + 90.5, y + 42, color, 1, false));
                _win.Document.AddLine(_win.Line(x + 96.5, y + 8, x + 96.5, y + 42, color, 1, false));
                _win.Document.AddLine(_win.Line(x + 143.5, y + 16.5, x + 143.5, y + 25, color, 1, false));
                _win.Document.AddLine(_win.Line(x + 149.5, y + 16.5, x + 149.5, y + 25, color, 1, false));
                _win.Document.AddLine(_win.Line(x + 128.5, y + 33.5, x + 128.5, y + 42, color, 1, false));
                _win.Document.AddLine(_win.Line(x + 134.5, y + 33.5, x + 134.5, y + 42, color, 1, false));
                // These lines form the item grid: a header row from y + 42 to y + 50.5, then body
                // rows every 8.5 down to y + 101.5.
                _win.Document.AddLine(_win.Line(x, y + 42, x + 184.5, y + 42, color, 1, false));
                _win.Document.AddLine(_win.Line(x, y + 50.5, x + 184.5, y + 50.5, color, 1, false));
                _win.Document.AddLine(_win.Line(x, y + 59, x + 184.5, y + 59, color, 1, false));
                _win.Document.AddLine(_win.Line(x, y + 67.5, x + 184.5, y + 67.5, color, 1, false));
                _win.Document.AddLine(_win.Line(x, y + 76, x + 184.5, y + 76, color, 1, false));
                _win.Document.AddLine(_win.Line(x, y + 84.5, x + 184.5, y + 84.5, color, 1, false));
                _win.Document.AddLine(_win.Line(x, y + 93, x + 184.5, y + 93, color, 1, false));
                _win.Document.AddLine(_win.Line(x, y + 101.5, x + 184.5, y + 101.5, color, 1, false));

                //공백을 주지 않는다.
                if (bNoticeView == false)
                    _win.Document.AddLine(_win.Line(x, y + 110, x + 184.5, y + 110, color, 1, false));

                _win.Document.AddLine(_win.Line(x, y + 114.5, x + 184.5, y + 114.5, color, 1, false));
                // When the notice is shown, the column dividers are cut back by 13 so they stop at
                // y + 101.5 instead of y + 114.5. This keeps them out of the notice band.
                double interval = 0;
                if (bNoticeView == true)
                    interval = -13;

                _win.Document.AddLine(_win.Line(x + 79, y + 42, x + 79, y + 114.5 + interval, color, 1, false));
                _win.Document.AddLine(_win.Line(x + 90.5, y + 42, x + 90.5, y + 114.5 + interval, color, 1, false));
                _win.Document.AddLine(_win.Line(x + 111, y + 42, x + 111, y + 114.5 + interval, color, 1, false));
                _win.Document.AddLine(_win.Line(x + 132.5, y + 42, x + 132.5, y + 114.5 + interval, color, 1, false));
                _win.Document.AddLine(_win.Line(x + 159, y + 42, x + 159, y + 114.5 + interval, color, 1, false));

                // For the split-spec or lot options, an extra thin vertical divider is drawn
                // inside the item column at x + 79 - NormLen. For example, NormLen 20 puts it at x
                // + 59. It is drawn as a 0.3-wide border with empty text from y + 50.5 to y +
                // 114.5. The notice offset does not shorten it.
                if (m_receiptOptions.IsProdSplitNorm || m_receiptOptions.IsProdLot_Cp2201)
                {
                    double normLen = m_receiptOptions.NormLen;
                    double interval_1 = 79 - normLen;
                    _win.Document.AddBorder(_win.Border(x + interval_1, y + 50.5, 0.3, 64, "", color, 1000, System.Windows.TextAlignment.Center, m_receiptOptions.IsPrintRcptBold));
                }

                // These dividers split the totals row (y + 114.5 to y + 123) into label and value
                // cells for supply amount, tax, total, previous balance and outstanding balance.
                _win.Document.AddLine(_win.Line(x + 11, y + 114.5, x + 11, y + 123, color, 1, false));
                _win.Document.AddLine(_win.Line(x + 43.5, y + 114.5, x + 43.5, y + 123, color, 1, false));
                _win.Document.AddLine(_win.Line(x + 48.5, y + 114.5, x + 48.5, y + 123, color, 1, false));
                _win.Document.AddLine(_win.Line(x + 80.5, y + 114.5, x + 80.5, y + 123, color, 1, false));
                _win.Document.AddLine(_win.Line(x + 85.5, y + 114.5, x + 85.5, y + 123, color, 1, false));
                _win.Document.AddLine(_win.Line(x + 114.5, y + 114.5, x + 114.5, y + 123, color, 1, false));
                _win.Document.AddLine(_win.Line(x + 121.5, y + 114.5, x + 121.5, y + 123, color, 1, false));
                _win.Document.AddLine(_win.Line(x + 149, y + 114.5, x + 149, y + 123, color, 1, false));
                _win.Document.AddLine(_win.Line(x + 156, y + 114.5, x + 156, y + 123, color, 1, false));

                // The title text is placed inside the title box drawn above.
                _win.Document.AddText(_win.Text(x + 68, y - 4, m_Title, color, 28, true, ""));

                // Pass 0 gets the supplier-copy caption and pass 1 gets the recipient-copy
                // caption. The recipient caption starts further left because it is longer.
                if (i == 0)
                    _win.Document.AddText(_win.Text(x + 160, y - 5, "(공급자 보관용)", color, 13, false, ""));
                else
                    _win.Document.AddText(_win.Text(x + 153, y - 5, "(공급받는자 보관용)", color, 13, false, ""));

                _win.Document.AddText(_win.Text(x + 2, y + 1.5, "일자", color, 13, false, ""));
                _win.Document.AddText(_win.Text(x + 134, y + 1.5, "인수자", color, 13, false, ""));

                // Each vertical side label is stacked as one character per line at fixed y steps.
                _win.Document.AddText(_win.Text(x + 1, y + 13, "공", color, 12, false, ""));
                _win.Document.AddText(_win.Text(x + 1, y + 23, "급", color, 12, false, ""));
                _win.Document.AddText(_win.Text(x + 1, y + 33, "자", color, 12, false, ""));

                _win.Document.AddText(_win.Text(x + 5.5, y + 8.5, "등록", color, 10, false, ""));
                _win.Document.AddText(_win.Text(x + 5.5, y + 12, "번호", color, 10, false, ""));
                _win.Document.AddText(_win.Text(x + 5.5, y + 19, "상호", color, 10, false, ""));
                _win.Document.AddText(_win.Text(x + 59.5, y + 17, "성", color, 10, false, ""));
                _win.Document.AddText(_win.Text(x + 59.5, y + 21, "명", color, 10, false, ""));
                _win.Document.AddText(_win.Text(x + 5.5, y + 27.5, "주소", color, 10, false, ""));
                _win.Document.AddText(_win.Text(x + 5.5, y + 36, "업태", color, 10, false, ""));
                _win.Document.AddText(_win.Text(x + 40.5, y + 34, "종", color, 10, false, ""));
                _win.Document.AddText(_win.Text(x + 40.5, y + 38, "목", color, 10, false, ""));

                _win.Document.AddText(_win.Text(x + 86.5, y + 13, "공", color, 12, false, ""));
                _win.Document.AddText(_win.Text(x + 86.5, y + 18, "급", color, 12, false, ""));
                _win.Document.AddText(_win.Text(x + 86.5, y + 23, "받", color, 12, false, ""));
                _win.Document.AddText(_win.Text(x + 86.5, y + 28, "는", color, 12, false, ""));
                _win.Document.AddText(_win.Text(x + 86.5, y + 33, "자", color, 12, false, ""));

                _win.Document.AddText(_win.Text(x + 91, y + 8.5, "등록", color, 10, false, ""));
                _win.Document.AddText(_win.Text(x + 91, y + 12, "번호", color, 10, false, ""));
                _win.Document.AddText(_win.Text(x + 91, y + 19, "상호", color, 10, false, ""));
                _win.Document.AddText(_win.Text(x + 145, y + 17, "성", color, 10, false, ""));
                _win.Document.AddText(_win.Text(x + 145, y + 21, "명", color, 10, false, ""));
                _win.Document.AddText(_win.Text(x + 91, y + 27.5, "주소", color, 10, false, ""));
                _win.Document.AddText(_win.Text(x + 91, y + 36, "업태", color, 10, false, ""));
                _win.Document.AddText(_win.Text(x + 130, y + 34, "종", color, 10, false, ""));
                _win.Document.AddText(_win.Text(x + 130, y + 38, "목", color, 10, false, ""));
                _win.Document.AddText(_win.Text(x + 25, y + 44, "품    목  (규    격)", color, 14, false, ""));
                _win.Document.AddText(_win.Text(x + 80, y + 44, "단 위", color, 14, false, ""));
                _win.Document.AddText(_win.Text(x + 96.5, y + 44, "수  량", color, 14, false, ""));
                // A quantity breakdown sub-label goes under the quantity heading only when box
                // quantities are shown and boxes are in use. The bowl flag chooses between the
                // three-part and four-part wording. When `IsBoxQtyView` is false, no sub-label is
                // drawn.
                if (m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse && !GVar.IsBowlUse)
                    _win.Document.AddBorder(_win.Border(x + 90.5, y + 48, 23, 4.25, "(박스/낱개/합계)", color, 9, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false));
                else if (m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse && GVar.IsBowlUse)
                    _win.Document.AddBorder(_win.Border(x + 90.5, y + 48, 23, 4.25, "(박스/볼/낱개/합계)", color, 9, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false));
                _win.Document.AddText(_win.Text(x + 116, y + 44, "단   가", color, 14, false, ""));


                // This sub-label goes under the unit-price column and is independent of the one
                // above. Both can be drawn on the same copy.
                if (GVar.ConfigDB.AddonMarsaYn && m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse)
                    _win.Document.AddBorder(_win.Border(x + 112, y + 48, 23, 4.25, "(박스/낱개/합계)", color, 9, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false));

                _win.Document.AddText(_win.Text(x + 139, y + 44, "금    액", color, 14, false, ""));

                // The last column heading is chosen in order. Type 6 with VAT printing gives the
                // barcode heading. Next, the remarks heading is used when printing on the back and
                // either a non-zero type with VAT printing, or `IsBigoYN` with
                // `IsPrintVatRemarks`, holds; `&&` binds tighter than `||` here. Next, type 5 with
                // VAT printing gives the project-name heading. Otherwise the tax heading is used.
                // So type 5 while printing on the back shows remarks, not project name.
                if (m_receiptOptions.PrintVatRemarksType == 6 && m_receiptOptions.IsPrintVat)
                    _win.Document.AddText(_win.Text(x + 166, y + 44, "바코드", color, 14, false, ""));
                else
                    if ((m_receiptOptions.PrintVatRemarksType != 0 && m_receiptOptions.IsPrintVat || m_receiptOptions.IsBigoYN && m_receiptOptions.IsPrintVatRemarks) && _win.m_bPrintBack == true)
                        _win.Document.AddText(_win.Text(x + 166, y + 44, "비   고", color, 14, false, ""));
                    else if (m_receiptOptions.PrintVatRemarksType == 5 && m_receiptOptions.IsPrintVat)
                        _win.Document.AddText(_win.Text(x + 166, y + 44, "프로젝트명", color, 14, false, ""));
                    else
                        _win.Document.AddText(_win.Text(x + 166, y + 44, "세   액", color, 14, false, ""));



                // These are the labels for the totals row, aligned with the dividers drawn above.
                _win.Document.AddText(_win.Text(x + 2, y + 114.5, "공 급", color, 12, false, ""));
                _win.Document.AddText(_win.Text(x + 2, y + 118.5, "가 액", color, 12, false, ""));
                _win.Document.AddText(_win.Text(x + 44.5, y + 114.5, "세", color, 12, false, ""));
                _win.Document.AddText(_win.Text(x + 44.5, y + 118.5, "액", color, 12, false, ""));
                _win.Document.AddText(_win.Text(x + 81.5, y + 114.5, "합", color, 12, false, ""));
                _win.Document.AddText(_win.Text(x + 81.5, y + 118.5, "계", color, 12, false, ""));
                _win.Document.AddText(_win.Text(x + 115, y + 117, "전미수", color, 8, false, ""));
                _win.Document.AddText(_win.Text(x + 149.5, y + 117, "미수금", color, 8, false, ""));

                // The footer line under the frame at y + 123.5 is drawn only when `b_BottomMjView`
                // is false.
                if (!b_BottomMjView)
                {
                    if (i == 0)
                    {
                        // The supplier copy uses the custom `From` footer when the custom-footer
                        // flag is on and the text is not empty. Otherwise it falls back to the two
                        // default vendor footer lines.
                        if (m_bSlipBottomMjYn == false || m_SlipBottomMj_From == string.Empty)
                        {
                            _win.Document.AddText(_win.Text(x + 1, y + 123.5, "예시소프트 http://vendor.example", color, 14, false, ""));
                            _win.Document.AddText(_win.Text(x + 121, y + 123.5, "천년경영(수발주관리) 문의:0000-0000 vendor.example", color, 11, false, ""));
                        }
                        else
                        {
                            _win.Document.AddText(_win.Text(x + 1, y + 123.5, m_SlipBottomMj_From, color, 11, false, ""));
                        }
                    }
                    else
                    {
                        // The recipient copy follows the same rule as the supplier copy, using the
                        // custom `To` footer text instead.
                        if (m_bSlipBottomMjYn == false || m_SlipBottomMj_To == string.Empty)
                        {
                            _win.Document.AddText(_win.Text(x + 1, y + 123.5, "예시소프트 http://vendor.example", color, 14, false, ""));
                            _win.Document.AddText(_win.Text(x + 121, y + 123.5, "천년경영(수발주관리) 문의:0000-0000 vendor.example", color, 11, false, ""));
                        }
                        else
                        {
                            _win.Document.AddText(_win.Text(x + 1, y + 123.5, m_SlipBottomMj_To, color, 11, false, ""));
                        }
                    }
                }
            }

        }


    }
}
