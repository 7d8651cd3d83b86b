/*
 * Draws the blank grid and fixed labels of an A4 half-page receipt form onto a print preview
 * window, either once or as two stacked copies. The single method loops over two copies: the first
 * is drawn in red and the second in blue, and each has its own keep-copy caption and footer. The
 * paper option PrintA4HalfPaperUpDown picks which copies are drawn. When the second copy is drawn,
 * a dashed cut line is added and the vertical origin moves down so it sits on the lower half.
 * Every line and text position is an offset from the shared origin marginR_X/marginR_Y.
 */
using J3Main;
using MjLib;
using MjWpfControls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace J3Main.BaseClasses
{
    public partial class ReceiptPrint
    {
        /// <summary>
        /// Adds lines, text and borders to _win.Document and draws no item data; field values are
        /// expected to be placed by other drawing code at the same offsets.
        /// </summary>
        private void ReceiptPrintA4HalfForm_ChukSan(                                        //반경,90mm용지 양식
                                                            PrintPreviewWindow _win)
        {
            // Starts red for the first copy and is switched to blue before the second copy is
            // drawn.
            Color line_color = m_RedColor;
            // Both origins are fixed base offsets plus the user's margin options, so moving the
            // whole form only needs marginX/marginY. With zero margins the origin is (18.5, 12.5).
            double marginR_X = 18.5 + m_receiptOptions.marginX, marginR_Y = 12.5 + m_receiptOptions.marginY;
            // marginR_X 종이 양식 전체 좌표를 조절하기 위해서! Y축은 본 양식 왼쪽에 20.7이라고 기준이 되어 있으니 이해!!!

            for (int i = 0; i < 2; i++)
            {
                // Value 2 skips the first (red) copy and value 1 stops before the second (blue)
                // copy, so 1 draws only red, 2 only blue, and any other value draws both.
                if (i == 0 && m_receiptOptions.PrintA4HalfPaperUpDown == 2)     //아래로 출력
                    continue;
                else if (i == 1 && m_receiptOptions.PrintA4HalfPaperUpDown == 1) //위로/실제 인쇄용지 한은 보관용
                    break;


                // Reached only for the second copy, which already means the option is not 1, so
                // this block decides whether the blue copy moves to the lower half.
                if (i == 1 && m_receiptOptions.PrintA4HalfPaperUpDown != 1) //위로/실제 인쇄용지 한은 보관용
                {
                    // The blue copy is shifted down when back printing is off or both copies are
                    // drawn (option 0). With back printing on and option 2, the blue copy stays at
                    // the top origin.
                    if (!_win.m_bPrintBack || m_receiptOptions.PrintA4HalfPaperUpDown == 0)
                    {
                        // Draws the dashed horizontal separator between the two halves, 136 below
                        // the current origin.
                        for (double j = 100; j < (_win.pageCanvas.Width - 619); j += 100)
                        {
                            Line aLine = new Line();
                            aLine.X1 = PrintPreviewWindow.Mm2Pixel(0);
                            aLine.Y1 = PrintPreviewWindow.Mm2Pixel(marginR_Y + 136);
                            aLine.X2 = PrintPreviewWindow.Mm2Pixel(_win.pageCanvas.Width - 619);
                            aLine.Y2 = PrintPreviewWindow.Mm2Pixel(marginR_Y + 136);
                            aLine.Stroke = Brushes.Black;
                            aLine.StrokeDashArray = DoubleCollection.Parse(@"4, 3");
                            _win.Document.AddLine(aLine);
                        }
                        // Moves the origin for the blue copy. With zero margins, marginR_Y goes
                        // from 12.5 to 160.5 and the separator lies at 148.5. marginR_Y is not
                        // reset afterwards, which is harmless because only the second pass reaches
                        // here.
                        marginR_Y += 148;
                    }
                }

                // Every later line and label in this pass takes this colour, including the title.
                if (i == 1) //실제 인쇄용지 한은 보관용
                    line_color = m_BlueColor;

                //공급자 외부 사각형
                _win.Document.AddLine(_win.Line(marginR_X, marginR_Y + 8, marginR_X + 184.5, marginR_Y + 8, line_color, 2));           //상단 수평
                _win.Document.AddLine(_win.Line(marginR_X, marginR_Y + 123, marginR_X + 184.5, marginR_Y + 123, line_color, 2));        //하단 수평
                _win.Document.AddLine(_win.Line(marginR_X, marginR_Y + 8, marginR_X, marginR_Y + 123, line_color, 2));                  //좌측 수직
                _win.Document.AddLine(_win.Line(marginR_X + 184.5, marginR_Y + 8, marginR_X + 184.5, marginR_Y + 123, line_color, 2));  //우측 수직

                // The title box is 55 wide (64 to 119) and starts 4 above the origin, so it rises
                // above the date and receiver cells on either side.
                _win.Document.AddLine(_win.Line(marginR_X + 64, marginR_Y - 4, marginR_X + 119, marginR_Y - 4, line_color));            //제목 외부 사각형 윗쪽 수평
                _win.Document.AddLine(_win.Line(marginR_X + 64, marginR_Y + 7, marginR_X + 119, marginR_Y + 7, line_color));           //제목 외부 사각형 아래쪽 수평
                _win.Document.AddLine(_win.Line(marginR_X + 64, marginR_Y - 4, marginR_X + 64, marginR_Y + 7, line_color));             //제목 외부 사각형 좌측 수직
                _win.Document.AddLine(_win.Line(marginR_X + 119, marginR_Y - 4, marginR_X + 119, marginR_Y + 7, line_color));           //제목 외부 사각형 우측 수직

                // The date cell runs from 0 to 63 with a divider at 11 between the label and the
                // value area. It has no bottom line of its own because the frame top at +8 closes
                // it.
                _win.Document.AddLine(_win.Line(marginR_X, marginR_Y, marginR_X + 63, marginR_Y, line_color, 2));                       //일자 외부 사각형 위쪽 수평
                _win.Document.AddLine(_win.Line(marginR_X, marginR_Y, marginR_X, marginR_Y + 8, line_color, 2));                        //일자 외부 사각형 좌측 수직
                _win.Document.AddLine(_win.Line(marginR_X + 63, marginR_Y, marginR_X + 63, marginR_Y + 8, line_color, 2));              //일자 외부 사각형 우측 수직
                _win.Document.AddLine(_win.Line(marginR_X + 11, marginR_Y, marginR_X + 11, marginR_Y + 8, line_color));                 //일자 외부 사각형 가운데 수직

                // The receiver cell runs from 133 to the right edge (184.5), with its label and
                // value split at 145.5.
                _win.Document.AddLine(_win.Line(marginR_X + 133, marginR_Y, marginR_X + 184.5, marginR_Y, line_color, 2));              //인수자 외부 사각형 위쪽 수평
                _win.Document.AddLine(_win.Line(marginR_X + 133, marginR_Y, marginR_X + 133, marginR_Y + 8, line_color, 2));           //인수자 외부 사각형 좌측 수직
                _win.Document.AddLine(_win.Line(marginR_X + 184.5, marginR_Y, marginR_X + 184.5, marginR_Y + 8, line_color, 2));        //인수자 외부 사각형 우측 수직
                _win.Document.AddLine(_win.Line(marginR_X + 145.5, marginR_Y, marginR_X + 145.5, marginR_Y + 8, line_color));           //인수자 외부 사각형 가운데 수직

                // The supplier block fills the left half, 5 to 85.5. Its rows are separated at
                // 16.5, 25 and 33.5, giving four 8.5-high rows from 8 to 42: registration number,
                // name, address and business type.
                _win.Document.AddLine(_win.Line(marginR_X + 5, marginR_Y + 16.5, marginR_X + 85.5, marginR_Y + 16.5, line_color));      //공급자 내부 사각형 위쪽 수평 등록번호
                _win.Document.AddLine(_win.Line(marginR_X + 5, marginR_Y + 25, marginR_X + 85.5, marginR_Y + 25, line_color));          //공급자 내부 사각형 가운데 수평 상호
                _win.Document.AddLine(_win.Line(marginR_X + 5, marginR_Y + 33.5, marginR_X + 85.5, marginR_Y + 33.5, line_color));      //공급자 내부 사각형 3분위 수평 주소
                // The strip from 0 to 5 holds the vertical supplier caption, and 5 to 11 holds the
                // row labels.
                _win.Document.AddLine(_win.Line(marginR_X + 5, marginR_Y + 8, marginR_X + 5, marginR_Y + 42, line_color));              //공급자 내부 사각형 거래처 구분 갯벌 수직 
                _win.Document.AddLine(_win.Line(marginR_X + 11, marginR_Y + 8, marginR_X + 11, marginR_Y + 42, line_color));            //공급자 내부 사각형 업태 구분 갯벌 수직 
                // The pair at 58 and 64 only spans the name row, boxing the label for the
                // representative's name.
                _win.Document.AddLine(_win.Line(marginR_X + 58, marginR_Y + 16.5, marginR_X + 58, marginR_Y + 25, line_color));         //공급자 내부 사각형 가운데 수직 상호 성명 구분
                _win.Document.AddLine(_win.Line(marginR_X + 64, marginR_Y + 16.5, marginR_X + 64, marginR_Y + 25, line_color));         //공급자 내부 사각형 가운데 수직 상호 성명 구분
                // The pair at 39 and 45 only spans the last row, boxing the label for the business
                // item.
                _win.Document.AddLine(_win.Line(marginR_X + 39, marginR_Y + 33.5, marginR_X + 39, marginR_Y + 42, line_color));         //공급자 내부 사각형 4분위 수직 업종 구분
                _win.Document.AddLine(_win.Line(marginR_X + 45, marginR_Y + 33.5, marginR_X + 45, marginR_Y + 42, line_color));         //공급자 내부 사각형 4분위 수직 업종 구분

                // The buyer block mirrors the supplier block on the right, from 85.5 to 184.5,
                // using the same row heights.
                _win.Document.AddLine(_win.Line(marginR_X + 90.5, marginR_Y + 16.5, marginR_X + 184.5, marginR_Y + 16.5, line_color)); //공급받는자 내부 사각형 위쪽 수평 등록번호
                _win.Document.AddLine(_win.Line(marginR_X + 90.5, marginR_Y + 25, marginR_X + 184.5, marginR_Y + 25, line_color));     //공급받는자 내부 사각형 가운데 수평 상호
                _win.Document.AddLine(_win.Line(marginR_X + 90.5, marginR_Y + 33.5, marginR_X + 184.5, marginR_Y + 33.5, line_color)); //공급받는자 내부 사각형 3분위 수평 주소
                // Here the caption strip is 85.5 to 90.5 and the label strip is 90.5 to 96.5,
                // which places the buyer fields 5 further right than the supplier fields.
                _win.Document.AddLine(_win.Line(marginR_X + 85.5, marginR_Y + 8, marginR_X + 85.5, marginR_Y + 42, line_color));         //공급받는자 내부 사각형 거래처 구분 갯벌 수직 
                _win.Document.AddLine(_win.Line(marginR_X + 90.5, marginR_Y + 8, marginR_X + 90.5, marginR_Y + 42, line_color));         //공급받는자 내부 사각형 업태 구분 갯벌 수직 
                _win.Document.AddLine(_win.Line(marginR_X + 96.5, marginR_Y + 8, marginR_X + 96.5, marginR_Y + 42, line_color));         //공급받는자 내부 사각형 업태 구분 갯벌 수직 
                _win.Document.AddLine(_win.Line(marginR_X + 143.5, marginR_Y + 16.5, marginR_X + 143.5, marginR_Y + 25, line_color));     //공급받는자 내부 사각형 가운데 수직 상호 성명 구분
                _win.Document.AddLine(_win.Line(marginR_X + 149.5, marginR_Y + 16.5, marginR_X + 149.5, marginR_Y + 25, line_color));     //공급받는자 내부 사각형 가운데 수직 상호 성명 구분
                _win.Document.AddLine(_win.Line(marginR_X + 128.5, marginR_Y + 33.5, marginR_X + 128.5, marginR_Y + 42, line_color));     //공급받는자 내부 사각형 4분위 수직 업종 구분
                _win.Document.AddLine(_win.Line(marginR_X + 134.5, marginR_Y + 33.5, marginR_X + 134.5, marginR_Y + 42, line_color));     //공급받는자 내부 사각형 4분위 수직 업종 구분


                // Draws horizontal rules at 42, 50.5, 59, 67.5, 76, 84.5, 93 and 101.5, which is
                // eight lines in steps of 8.5. They form the header row plus six item rows, and
                // the steps add up exactly in floating point so 101.5 is included.
                for (double j = 42.0; j <= 101.5; j += 8.5) // 내용 표
                {
                    _win.Document.AddLine(_win.Line(marginR_X, marginR_Y + j, marginR_X + 184.5, marginR_Y + j, line_color));
                }
                // These two rules close a 4.5-high band below the last item row and an 8.5-high
                // row above the totals row, which runs from 114.5 to the frame bottom at 123.
                _win.Document.AddLine(_win.Line(marginR_X, marginR_Y + 106, marginR_X + 184.5, marginR_Y + 106, line_color));
                _win.Document.AddLine(_win.Line(marginR_X, marginR_Y + 114.5, marginR_X + 184.5, marginR_Y + 114.5, line_color));

                // The column dividers run from 42 to 106, so they split the item rows and the 4.5
                // band but not the row at 106–114.5 or the totals row.
                _win.Document.AddLine(_win.Line(marginR_X + 50, marginR_Y + 42, marginR_X + 50, marginR_Y + 106, line_color));        //>> 품목
                _win.Document.AddLine(_win.Line(marginR_X + 79, marginR_Y + 42, marginR_X + 79, marginR_Y + 106, line_color));        //>> 이력번호

                _win.Document.AddLine(_win.Line(marginR_X + 90.5, marginR_Y + 42, marginR_X + 90.5, marginR_Y + 106, line_color));    //>> 단위
                _win.Document.AddLine(_win.Line(marginR_X + 111, marginR_Y + 42, marginR_X + 111, marginR_Y + 106, line_color));      //>> 수량

                _win.Document.AddLine(_win.Line(marginR_X + 132.5, marginR_Y + 42, marginR_X + 132.5, marginR_Y + 106, line_color));  //>> 단가
                _win.Document.AddLine(_win.Line(marginR_X + 159, marginR_Y + 42, marginR_X + 159, marginR_Y + 106, line_color));      //>> 금액

                // The totals row is split into label/value pairs: supply amount (0–11/11–43.5),
                // tax (43.5–48.5/48.5–80.5), total (80.5–85.5/85.5–114.5), previous balance
                // (114.5–121.5/121.5–149) and outstanding (149–156/156–184.5).
                _win.Document.AddLine(_win.Line(marginR_X + 11, marginR_Y + 114.5, marginR_X + 11, marginR_Y + 123, line_color));     //하단 수직 일자 구분 갯벌
                _win.Document.AddLine(_win.Line(marginR_X + 43.5, marginR_Y + 114.5, marginR_X + 43.5, marginR_Y + 123, line_color));  //하단 수직 공급가액 구분 갯벌
                _win.Document.AddLine(_win.Line(marginR_X + 48.5, marginR_Y + 114.5, marginR_X + 48.5, marginR_Y + 123, line_color));  //하단 수직 세액 구분 갯벌
                _win.Document.AddLine(_win.Line(marginR_X + 80.5, marginR_Y + 114.5, marginR_X + 80.5, marginR_Y + 123, line_color));  //하단 수직 합계 구분 갯벌
                _win.Document.AddLine(_win.Line(marginR_X + 85.5, marginR_Y + 114.5, marginR_X + 85.5, marginR_Y + 123, line_color));  //하단 수직 전미수 미수금 구분 갯벌
                _win.Document.AddLine(_win.Line(marginR_X + 114.5, marginR_Y + 114.5, marginR_X + 114.5, marginR_Y + 123, line_color));  //하단 수직 전미수 미수금 구분 갯벌 미수금
                _win.Document.AddLine(_win.Line(marginR_X + 121.5, marginR_Y + 114.5, marginR_X + 121.5, marginR_Y + 123, line_color));  //하단 수직 전미수 미수금 구분 갯벌 차액
                _win.Document.AddLine(_win.Line(marginR_X + 149, marginR_Y + 114.5, marginR_X + 149, marginR_Y + 123, line_color));  //하단 수직 전미수 미수금 구분 갯벌
                _win.Document.AddLine(_win.Line(marginR_X + 156, marginR_Y + 114.5, marginR_X + 156, marginR_Y + 123, line_color));  //하단 수직 전미수 미수금 구분 갯벌


                //////// Text영역!!!!
                _win.Document.AddText(_win.Text(marginR_X + 68, marginR_Y - 4, m_Title, line_color, 28, true));
                // The caption tells which party keeps the copy: supplier on the red copy, buyer on
                // the blue one. The longer buyer caption starts 7 further left.
                if (i == 0)                                                                                     //불은색 버전 
                    _win.Document.AddText(_win.Text(marginR_X + 160, marginR_Y - 5, "(공급자 보관용)", line_color, 13));
                else                                                                                            //파란색 버전
                    _win.Document.AddText(_win.Text(marginR_X + 153, marginR_Y - 5, "(공급받는자 보관용)", line_color, 13));

                // The labels are offset from the cell dividers drawn above, so the two must be
                // moved together.
                _win.Document.AddText(_win.Text(marginR_X + 2, marginR_Y + 1.5, "일자", line_color, 13));
                _win.Document.AddText(_win.Text(marginR_X + 134, marginR_Y + 1.5, "인수자", line_color, 13));

                // The supplier caption is stacked one character per row in the 0–5 strip.
                _win.Document.AddText(_win.Text(marginR_X + 1, marginR_Y + 13, "공", line_color, 12));
                _win.Document.AddText(_win.Text(marginR_X + 1, marginR_Y + 23, "급", line_color, 12));
                _win.Document.AddText(_win.Text(marginR_X + 1, marginR_Y + 33, "자", line_color, 12));

                // Two-line labels are split across 8.5 and 12 so they fit in one 8.5-high row.
                _win.Document.AddText(_win.Text(marginR_X + 5.5, marginR_Y + 8.5, "등록", line_color));
                _win.Document.AddText(_win.Text(marginR_X + 5.5, marginR_Y + 12, "번호", line_color));

                _win.Document.AddText(_win.Text(marginR_X + 5.5, marginR_Y + 19, "상호", line_color));
                _win.Document.AddText(_win.Text(marginR_X + 59.5, marginR_Y + 17, "성", line_color));
                _win.Document.AddText(_win.Text(marginR_X + 59.5, marginR_Y + 21, "명", line_color));

                _win.Document.AddText(_win.Text(marginR_X + 5.5, marginR_Y + 27.5, "주소", line_color));

                _win.Document.AddText(_win.Text(marginR_X + 5.5, marginR_Y + 36, "업태", line_color));
                _win.Document.AddText(_win.Text(marginR_X + 40.5, marginR_Y + 34, "종", line_color));
                _win.Document.AddText(_win.Text(marginR_X + 40.5, marginR_Y + 38, "목", line_color));


                // The buyer caption has five characters, so it uses a 5 step instead of the
                // supplier's 10.
                _win.Document.AddText(_win.Text(marginR_X + 86.5, marginR_Y + 13, "공", line_color, 12));
                _win.Document.AddText(_win.Text(marginR_X + 86.5, marginR_Y + 18, "급", line_color, 12));
                _win.Document.AddText(_win.Text(marginR_X + 86.5, marginR_Y + 23, "받", line_color, 12));
                _win.Document.AddText(_win.Text(marginR_X + 86.5, marginR_Y + 28, "는", line_color, 12));
                _win.Document.AddText(_win.Text(marginR_X + 86.5, marginR_Y + 33, "자", line_color, 12));

                _win.Document.AddText(_win.Text(marginR_X + 91, marginR_Y + 8.5, "등록", line_color));
                _win.Document.AddText(_win.Text(marginR_X + 91, marginR_Y + 12, "번호", line_color));

                _win.Document.AddText(_win.Text(marginR_X + 91, marginR_Y + 19, "상호", line_color));
                _win.Document.AddText(_win.Text(marginR_X + 145, marginR_Y + 17, "성", line_color));
                _win.Document.AddText(_win.Text(marginR_X + 145, marginR_Y + 21, "명", line_color));

                _win.Document.AddText(_win.Text(marginR_X + 91, marginR_Y + 27.5, "주소", line_color));

                _win.Document.AddText(_win.Text(marginR_X + 91, marginR_Y + 36, "업태", line_color));
                _win.Document.AddText(_win.Text(marginR_X + 130, marginR_Y + 34, "종", line_color));
                _win.Document.AddText(_win.Text(marginR_X + 130, marginR_Y + 38, "목", line_color));

                // The column headers sit in the 42–50.5 header row, each placed inside the column
                // between the dividers drawn above.
                _win.Document.AddText(_win.Text(marginR_X + 19, marginR_Y + 44, "품    목", line_color, 14));
                _win.Document.AddText(_win.Text(marginR_X + 55, marginR_Y + 44, "이 력 번 호", line_color, 14));
                _win.Document.AddText(_win.Text(marginR_X + 80, marginR_Y + 44, "단 위", line_color, 14));
                _win.Document.AddText(_win.Text(marginR_X + 96.5, marginR_Y + 44, "수  량", line_color, 14));

                // A smaller subtitle under the quantity header shows the quantity breakdown. It
                // appears only when box quantities are shown and boxes are in use, and it adds the
                // bowl unit when bowls are also in use.
                if (m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse && !GVar.IsBowlUse)
                {
                    _win.Document.AddBorder(_win.Border(marginR_X + 92.5, marginR_Y + 48, 23, 4.25, "(박스/낱개/합계)", line_color, 9, TextAlignment.Left));
                }
                else if (m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse && GVar.IsBowlUse)
                {
                    // It starts 2 further left than the two-unit version to fit the longer text.
                    _win.Document.AddBorder(_win.Border(marginR_X + 90.5, marginR_Y + 48, 23, 4.25, "(박스/볼/낱개/합계)", line_color, 9, TextAlignment.Left));
                }

                _win.Document.AddText(_win.Text(marginR_X + 116, marginR_Y + 44, "단   가", line_color, 14));
                // The unit-price header gets the same box breakdown subtitle only when the add-on
                // flag is also set. Bowls are not considered here.
                if (GVar.ConfigDB.AddonMarsaYn && m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse)
                {
                    _win.Document.AddBorder(_win.Border(marginR_X + 112, marginR_Y + 48, 23, 4.25, "(박스/낱개/합계)", line_color, 9, TextAlignment.Left));
                }
                _win.Document.AddText(_win.Text(marginR_X + 139, marginR_Y + 44, "금    액", line_color, 14));

                // The last column's header is chosen in order: barcode, then remarks, then project
                // name, then tax. For example, type 5 with VAT printing and back printing on
                // matches the remarks branch first, because 5 is non-zero, so project name appears
                // only when back printing is off.
                if (m_receiptOptions.PrintVatRemarksType == 6 && m_receiptOptions.IsPrintVat)
                {
                    _win.Document.AddText(_win.Text(marginR_X + 166, marginR_Y + 44, "바코드", line_color, 14));
                }
                else if (((m_receiptOptions.PrintVatRemarksType != 0 && m_receiptOptions.IsPrintVat) || (m_receiptOptions.IsBigoYN && m_receiptOptions.IsPrintVatRemarks)) && _win.m_bPrintBack) //비고
                {
                    // Remarks require back printing. Without it, VAT remarks of type 5 fall
                    // through to project name, and other non-zero types fall through to tax.
                    _win.Document.AddText(_win.Text(marginR_X + 166, marginR_Y + 44, "비   고", line_color, 14));
                }
                else if (m_receiptOptions.PrintVatRemarksType == 5 && m_receiptOptions.IsPrintVat)
                {
                    _win.Document.AddText(_win.Text(marginR_X + 166, marginR_Y + 44, "프로젝트명", line_color, 14));
                }
                else
                {
                    _win.Document.AddText(_win.Text(marginR_X + 166, marginR_Y + 44, "세   액", line_color, 14));
                }

                // The totals labels fill the narrow label cells of the 114.5–123 row. Each
                // two-line label uses offsets 114.5 and 118.5.
                _win.Document.AddText(_win.Text(marginR_X + 2, marginR_Y + 114.5, "공 급", line_color, 12));
                _win.Document.AddText(_win.Text(marginR_X + 2, marginR_Y + 118.5, "가 액", line_color, 12));

                _win.Document.AddText(_win.Text(marginR_X + 44.5, marginR_Y + 114.5, "세", line_color, 12));
                _win.Document.AddText(_win.Text(marginR_X + 44.5, marginR_Y + 118.5, "액", line_color, 12));

                _win.Document.AddText(_win.Text(marginR_X + 81.5, marginR_Y + 114.5, "합", line_color, 12));
                _win.Document.AddText(_win.Text(marginR_X + 81.5, marginR_Y + 118.5, "계", line_color, 12));

                // The previous balance and outstanding labels use size 8 and sit at 117, so the
                // abbreviated text fits centred in their 7-wide cells.
                _win.Document.AddText(_win.Text(marginR_X + 115, marginR_Y + 117, "전미수", line_color, 8));  //전미수에서 약자형으로 바꿈
                _win.Document.AddText(_win.Text(marginR_X + 149.5, marginR_Y + 117, "미수금", line_color, 8));

                //재판매용 폼에서는 안보이게 하기!
                // b_BottomMjView==> false 이면 출력!!!

                if (!b_BottomMjView)
                {
                    // The footer goes just below the frame at 123.5. The red copy uses the
                    // supplier-side custom text and the blue copy uses the buyer-side text.
                    if (i == 0) //위의 불은색 버전 
                    {
                        // The built-in two-part footer is used when custom footers are off or this
                        // copy's custom text is empty. Otherwise the custom text replaces both
                        // parts.
                        if (!m_bSlipBottomMjYn || m_SlipBottomMj_From == string.Empty)
                        {
                            _win.Document.AddText(_win.Text(marginR_X + 1, marginR_Y + 123.5, "샘플소프트 http://www.vendor.example", line_color, 14));
                            _win.Document.AddText(_win.Text(marginR_X + 121, marginR_Y + 123.5, "천년경영(수발주관리) 문의:0000-0000 www.vendor.example", line_color, 11));
                        }
                        else
                            _win.Document.AddText(_win.Text(marginR_X + 1, marginR_Y + 123.5, m_SlipBottomMj_From, line_color, 11));
                    }
                    else
                    {
                        // Same rule as the red copy, but using the buyer-side text.
                        if (!m_bSlipBottomMjYn || m_SlipBottomMj_To == string.Empty)
                        {
                            _win.Document.AddText(_win.Text(marginR_X + 1, marginR_Y + 123.5, "샘플소프트 http://www.vendor.example", line_color, 14));
                            _win.Document.AddText(_win.Text(marginR_X + 121, marginR_Y + 123.5, "천년경영(수발주관리) 문의:0000-0000 www.vendor.example", line_color, 11));
                        }
                        else
                            _win.Document.AddText(_win.Text(marginR_X + 1, marginR_Y + 123.5, m_SlipBottomMj_To, line_color, 11));
                    }
                }
            }
        }
    }
}
