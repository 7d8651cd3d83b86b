// Print_Background of SaleTaxManageUC: the tax invoice form frame (boxes, lines, headings) that its print
// path (SaleTaxManageUC.CancelAndVat/.13) draws before Print_Header_Data and Print_Product_Data. SaleTaxManageUC has
// no copy of its own; this is the one its sibling SaleTaxBatchManageUC draws for the same form.
using System;
using System.Data;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace J3Main
{
    public partial class SaleTaxManageUC
    {
        /// <summary>
        /// 여기서 프린트 버퍼 출력되면 된다
        /// </summary>
        private void Print_Background(PrintPreviewWindow _wnd)
        {
            // sPaperGB selects the heading variant used below. An empty etax_appv_no gives an
            // empty label. A non-empty approval number gives "수정 전자" when cng_reason is also set,
            // or "전자" otherwise. Later code compares against these exact strings, so changing one
            // here means changing every comparison in the heading and prefix branches.
            string sPaperGB = string.Empty;
            bool b_TaxGB = false;
            // Only the first row of m_dtTable_Print is read. The indexer throws if the table has
            // no rows, so callers must load at least one row before the frame is drawn.
            System.Data.DataRow dRow = m_dtTable_Print.Rows[0];

            if (dRow["etax_appv_no"].ToString() != "")
            {
                if (dRow["cng_reason"].ToString() != "")
                    sPaperGB = "수정 전자";
                else
                    sPaperGB = "전자";
            }
            else
                sPaperGB = "";

            // tax_type must parse as an integer, or int.Parse throws. Zero sets b_TaxGB false, and
            // any other value sets it true. When true, the form gains the tax-amount columns and a
            // wider amount band. When false, the form has a remarks column instead.
            if (int.Parse(dRow["tax_type"].ToString()) == 0)
                b_TaxGB = false;
            else
                b_TaxGB = true;

            System.Windows.Media.Color oStrokeColor;
            if (this.m_iPaperStyle == 1)
                oStrokeColor = Colors.Red;
            else
                oStrokeColor = Colors.LightPink;

            #region 좌표 설정
            // These are base offsets, in the same units the dashed line hands to Mm2Pixel. dGap is
            // the vertical distance between the first and second copy on the page.
            double dLeft = 25;
            double dTop = 8;
            double dGap = 148;

            // The user margins are added once here. Every later coordinate is built from
            // dLeft/dTop, so the whole form shifts together.
            dLeft = dLeft + this.m_dLeftMargin;
            dTop = dTop + this.m_dUpMargin;

            // One pass runs for each 100-unit step below the canvas width, and x itself is not
            // used. Each pass adds the same dashed cut line at dTop+140. That is below the first
            // copy, which ends at dTop+122, and above the second, which starts at dTop+148.
            for (double x = 100; x < _wnd.pageCanvas.Width; x = x + 100)
            {
                Line l = new Line();

                l.X1 = PrintPreviewWindow.Mm2Pixel(0);
                l.Y1 = PrintPreviewWindow.Mm2Pixel(dTop + 140);
                l.X2 = PrintPreviewWindow.Mm2Pixel(dLeft + 185);
                l.Y2 = PrintPreviewWindow.Mm2Pixel(dTop + 140);
                l.Stroke = System.Windows.Media.Brushes.Black;
                l.StrokeDashArray = DoubleCollection.Parse("4, 3");
                _wnd.Document.AddLine(l);
            }
            // 출력 페이지 확인용
            _wnd.Document.AddText(_wnd.Text(dLeft, dTop - 5, "페이지넘버 : " + (_wnd.Document.CurrentPageIndex + 1), oStrokeColor, 10, false, ""));
            #endregion

            #region 한장 그리기
            // Two identical frames are drawn: pass 0 is the supplier's copy and pass 1 is the
            // recipient's copy. Only the vertical offset, the stroke colour, the bank-account line
            // and the copy label in parentheses differ between them.
            for (int i = 0; i < 2; i++)
            {
                if (i == 1)
                {
                    // dTop is advanced exactly once, so the second copy starts 148 below the
                    // first. With dTop 8 and no margin, that is 156. The colour switch also
                    // persists for every later element of that pass.
                    dTop = dTop + dGap;

                    if (this.m_iPaperStyle == 1)
                        oStrokeColor = Colors.Blue;
                    else
                        oStrokeColor = Colors.LightBlue;
                }

                // 계좌번호 출력
                if (i == 1 && this.m_sBankAccount != "")
                    _wnd.Document.AddText(_wnd.Text(dLeft, dTop - 5, "계좌번호 : " + this.m_sBankAccount, oStrokeColor, 14, false, ""));

                // The outer box is 172.5 wide and 122 tall, with stroke 2. Most interior lines use
                // stroke 1 so the border stands out.
                _wnd.Document.AddLine(_wnd.Line(dLeft, dTop, dLeft + 172.5, dTop, oStrokeColor, 2));
                _wnd.Document.AddLine(_wnd.Line(dLeft, dTop + 122, dLeft + 172.5, dTop + 122, oStrokeColor, 2));

                _wnd.Document.AddLine(_wnd.Line(dLeft, dTop, dLeft, dTop + 122, oStrokeColor, 2));
                _wnd.Document.AddLine(_wnd.Line(dLeft + 172.5, dTop, dLeft + 172.5, dTop + 122, oStrokeColor, 2));

                // This is the book/serial number box in the top-right corner, from x 147 to 172.5
                // and y 0 to 13. The top half is split at 160 for the volume and number labels.
                // The lower half, below 6.5, is divided at 151.5, 155.5, 164 and 168 into digit
                // cells.
                _wnd.Document.AddLine(_wnd.Line(dLeft + 147, dTop, dLeft + 147, dTop + 13, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft + 160, dTop, dLeft + 160, dTop + 13, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft + 147, dTop + 6.5, dLeft + 172.5, dTop + 6.5, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft + 151.5, dTop + 6.5, dLeft + 151.5, dTop + 13, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft + 155.5, dTop + 6.5, dLeft + 155.5, dTop + 13, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft + 164, dTop + 6.5, dLeft + 164, dTop + 13, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft + 168, dTop + 6.5, dLeft + 168, dTop + 13, oStrokeColor, 1));

                // This line closes the 13-high title band that the party sections hang from.
                _wnd.Document.AddLine(_wnd.Line(dLeft, dTop + 13, dLeft + 172.5, dTop + 13, oStrokeColor, 1));
                _wnd.Document.AddText(_wnd.Text(dLeft + 1, dTop + 8.5, "(별지 제11호 서식)", oStrokeColor, 10, false, ""));

                // Style 0 draws the electronic prefix separately in black, followed by the plain
                // title in the stroke colour. The longer amended prefix starts further left (12
                // instead of 25) so it does not run into the title at 36. With an empty prefix, an
                // empty text is still added at 25.
                if (this.m_iPaperStyle == 0)
                {
                    if (sPaperGB == "수정 전자")
                        _wnd.Document.AddText(_wnd.Text(dLeft + 12, dTop + 3, sPaperGB, Colors.Black, 21, true, ""));
                    else
                        _wnd.Document.AddText(_wnd.Text(dLeft + 25, dTop + 3, sPaperGB, Colors.Black, 21, true, ""));

                    if (b_TaxGB == false)
                        _wnd.Document.AddText(_wnd.Text(dLeft + 36, dTop + 3, "계       산       서", oStrokeColor, 21, true, ""));
                    else
                        _wnd.Document.AddText(_wnd.Text(dLeft + 36, dTop + 3, "세  금  계  산  서", oStrokeColor, 21, true, ""));
                }
                else
                {
                    // For any style other than 0, the whole title, prefix included, is one
                    // coloured string. Longer titles start further left: plain titles at 36,
                    // electronic at 32 or 21, amended at 29 or 18.
                    if (b_TaxGB == false)
                    {
                        if (sPaperGB == "수정 전자")
                            _wnd.Document.AddText(_wnd.Text(dLeft + 29, dTop + 3, "수 정 전 자 계  산  서", oStrokeColor, 21, true, ""));
                        else if (sPaperGB == "전자")
                            _wnd.Document.AddText(_wnd.Text(dLeft + 32, dTop + 3, "전   자   계   산   서", oStrokeColor, 21, true, ""));
                        else
                            _wnd.Document.AddText(_wnd.Text(dLeft + 36, dTop + 3, "계       산       서", oStrokeColor, 21, true, ""));
                    }
                    else
                    {
                        if (sPaperGB == "수정 전자")
                            _wnd.Document.AddText(_wnd.Text(dLeft + 18, dTop + 3, "수 정 전 자 세 금 계 산 서", oStrokeColor, 21, true, ""));
                        else if (sPaperGB == "전자")
                            _wnd.Document.AddText(_wnd.Text(dLeft + 21, dTop + 3, "전  자  세  금  계  산  서", oStrokeColor, 21, true, ""));
                        else
                            _wnd.Document.AddText(_wnd.Text(dLeft + 36, dTop + 3, "세  금  계  산  서", oStrokeColor, 21, true, ""));
                    }
                }

                // 국세청 승인번호 출력
                if (dRow["etax_appv_no"].ToString() != "" && dRow["etax_appv_no"].ToString().Length == 24)
                {
                    string sAppvNo = dRow["etax_appv_no"].ToString();

                    _wnd.Document.AddText(_wnd.Text(dLeft + 36, dTop + 9, "승인번호: " + sAppvNo.Substring(0, 8) + "-" + sAppvNo.Substring(8, 8) + "-" + sAppvNo.Substring(16, 8), Colors.Black, 10, false, ""));
                }

                // The opening parenthesis is shared by both copies. The closing one sits at 104.5
                // on the first copy and 106.5 on the second, to fit the differently spaced label
                // between them.
                _wnd.Document.AddText(_wnd.Text(dLeft + 83.5, dTop + 3, "(", oStrokeColor, 21, true, ""));

                if (i == 0)
                {
                    _wnd.Document.AddText(_wnd.Text(dLeft + 86, dTop + 2, "공  급  자", oStrokeColor, 15, false, ""));
                    _wnd.Document.AddText(_wnd.Text(dLeft + 86, dTop + 6.5, "보  관  용", oStrokeColor, 15, false, ""));
                    _wnd.Document.AddText(_wnd.Text(dLeft + 104.5, dTop + 3, ")", oStrokeColor, 21, true, ""));
                }
                else
                {
                    _wnd.Document.AddText(_wnd.Text(dLeft + 86, dTop + 2, "공급받는자", oStrokeColor, 15, false, ""));
                    _wnd.Document.AddText(_wnd.Text(dLeft + 85.8, dTop + 6.5, "보   관   용", oStrokeColor, 15, false, ""));
                    _wnd.Document.AddText(_wnd.Text(dLeft + 106.5, dTop + 3, ")", oStrokeColor, 21, true, ""));
                }

                // These are the captions for the corner box drawn by the lines at the top: book
                // number and serial number on the left, and volume and number in the upper cells.
                _wnd.Document.AddText(_wnd.Text(dLeft + 131.5, dTop + 0.5, "책 번 호", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 131.5, dTop + 7, "일련번호", oStrokeColor, 13.1, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 156, dTop + 0.5, "권", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 168.5, dTop + 0.5, "호", oStrokeColor, 14, false, ""));

                // The party sections use 8.5-high rows. The loops below draw thin lines at 13,
                // 21.5, 30 and 38.5 (13 + 8.5·w for w = 0..3). The lines at 13 and 30 are also
                // drawn bold, so the bold ones frame the registration-number and name rows.
                double dGap_Y = 8.5;

                // The supplier block spans x 5.5 to 84.5. The strip from 0 to 5.5 holds its
                // vertical label, one character per text.
                _wnd.Document.AddLine(_wnd.Line(dLeft + 5.5, dTop + 13, dLeft + 84.5, dTop + 13, oStrokeColor, 2));
                _wnd.Document.AddLine(_wnd.Line(dLeft + 5.5, dTop + 30, dLeft + 84.5, dTop + 30, oStrokeColor, 2));

                for (int w = 0; w < 4; w++)
                    _wnd.Document.AddLine(_wnd.Line(dLeft + 5.5, dTop + 13 + (dGap_Y * w), dLeft + 84.5, dTop + 13 + (dGap_Y * w), oStrokeColor, 1));

                // The recipient block mirrors the supplier block from x 90 to 172.5, and its
                // vertical label sits in the strip from 84.5 to 90.
                _wnd.Document.AddLine(_wnd.Line(dLeft + 90, dTop + 13, dLeft + 172.5, dTop + 13, oStrokeColor, 2));
                _wnd.Document.AddLine(_wnd.Line(dLeft + 90, dTop + 30, dLeft + 172.5, dTop + 30, oStrokeColor, 2));

                for (int w = 0; w < 4; w++)
                    _wnd.Document.AddLine(_wnd.Line(dLeft + 90, dTop + 13 + (dGap_Y * w), dLeft + 172.5, dTop + 13 + (dGap_Y * w), oStrokeColor, 1));

                // The thin line at 46.5 closes both party blocks across the full width. A bold
                // segment is later laid over its left part, sized by tax type.
                _wnd.Document.AddLine(_wnd.Line(dLeft + 0, dTop + 46.5, dLeft + 172.5, dTop + 46.5, oStrokeColor, 1));
                // The bold verticals at 5.5 and 84.5, with the bold lines at 13 and 30, box the
                // registration and name rows. The thin verticals that follow run down to 46.5.
                _wnd.Document.AddLine(_wnd.Line(dLeft + 5.5, dTop + 13, dLeft + 5.5, dTop + 30, oStrokeColor, 2));
                _wnd.Document.AddLine(_wnd.Line(dLeft + 84.5, dTop + 13, dLeft + 84.5, dTop + 30, oStrokeColor, 2));

                _wnd.Document.AddLine(_wnd.Line(dLeft + 5.5, dTop + 13, dLeft + 5.5, dTop + 46.5, oStrokeColor, 1));
                // x 21 separates the caption column from the value cells. The short verticals at
                // 48.5/53 (rows 38.3 to 46.5) enclose the item-type caption. Those at 59/63.5
                // (rows 21.5 to 30) enclose the name caption.
                _wnd.Document.AddLine(_wnd.Line(dLeft + 21, dTop + 13, dLeft + 21, dTop + 46.5, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft + 48.5, dTop + 38.3, dLeft + 48.5, dTop + 46.5, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft + 53, dTop + 38.3, dLeft + 53, dTop + 46.5, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft + 59, dTop + 21.5, dLeft + 59, dTop + 30, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft + 63.5, dTop + 21.5, dLeft + 63.5, dTop + 30, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft + 84.5, dTop + 13, dLeft + 84.5, dTop + 46.5, oStrokeColor, 1));

                _wnd.Document.AddLine(_wnd.Line(dLeft + 90, dTop + 13, dLeft + 90, dTop + 30, oStrokeColor, 2));
                _wnd.Document.AddLine(_wnd.Line(dLeft + 90, dTop + 13, dLeft + 90, dTop + 46.5, oStrokeColor, 1));
                // These recipient verticals repeat the supplier layout shifted right. 48.5 becomes
                // 133 and 53 becomes 137.5 (+84.5); 59 becomes 144 and 63.5 becomes 148.5 (+85).
                _wnd.Document.AddLine(_wnd.Line(dLeft + 106, dTop + 13, dLeft + 106, dTop + 46.5, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft + 133, dTop + 38.3, dLeft + 133, dTop + 46.5, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft + 137.5, dTop + 38.3, dLeft + 137.5, dTop + 46.5, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft + 144, dTop + 21.5, dLeft + 144, dTop + 30, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft + 148.5, dTop + 21.5, dLeft + 148.5, dTop + 30, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft + 172.5, dTop + 13, dLeft + 172.5, dTop + 46.5, oStrokeColor, 1));

                _wnd.Document.AddText(_wnd.Text(dLeft + 1, dTop + 17, "공", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 1, dTop + 27, "급", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 1, dTop + 37, "자", oStrokeColor, 14, false, ""));

                _wnd.Document.AddText(_wnd.Text(dLeft + 6, dTop + 14.5, "등록번호", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 6.3, dTop + 21, "상     호", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 6.7, dTop + 25, "(법인명)", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 6.3, dTop + 29.8, "사 업 장", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 6.7, dTop + 33.8, "주    소", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 6.3, dTop + 39.8, "업     태", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 59.3, dTop + 21, "성", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 59.3, dTop + 25, "명", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 79.5, dTop + 23.5, "(인)", oStrokeColor, 10, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 49, dTop + 37.9, "종", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 49, dTop + 41.9, "목", oStrokeColor, 14, false, ""));

                _wnd.Document.AddText(_wnd.Text(dLeft + 85.5, dTop + 17, "공", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 85.5, dTop + 22, "급", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 85.5, dTop + 27, "받", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 85.5, dTop + 32, "는", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 85.5, dTop + 37, "자", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 90.7, dTop + 14.5, "등록번호", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 91, dTop + 21, "상     호", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 91.4, dTop + 25, "(법인명)", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 91, dTop + 29.8, "사 업 장", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 91.4, dTop + 33.8, "주    소", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 91, dTop + 39.8, "업     태", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 144.2, dTop + 21, "성", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 144.2, dTop + 25, "명", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 167, dTop + 23.5, "(인)", oStrokeColor, 10, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 133.5, dTop + 37.9, "종", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 133.5, dTop + 41.9, "목", oStrokeColor, 14, false, ""));

                // The amount band runs from 46.5 to 64. Without tax it ends at 85.5, which holds
                // only the supply amount. With tax it extends to 127.6 to hold a tax-amount field
                // as well. Both of its bold edges follow that width.
                if (b_TaxGB == false)
                {
                    _wnd.Document.AddLine(_wnd.Line(dLeft + 0, dTop + 46.5, dLeft + 85.5, dTop + 46.5, oStrokeColor, 2));
                    _wnd.Document.AddLine(_wnd.Line(dLeft + 0, dTop + 64, dLeft + 85.5, dTop + 64, oStrokeColor, 2));
                }
                else
                {
                    _wnd.Document.AddLine(_wnd.Line(dLeft + 0, dTop + 46.5, dLeft + 127.6, dTop + 46.5, oStrokeColor, 2));
                    _wnd.Document.AddLine(_wnd.Line(dLeft + 0, dTop + 64, dLeft + 127.6, dTop + 64, oStrokeColor, 2));
                }

                // At 51 a full-width line separates the band's captions from the digit-label row.
                // The line at 55, whose width depends on tax type, separates the digit labels from
                // the value row.
                _wnd.Document.AddLine(_wnd.Line(dLeft + 0, dTop + 51, dLeft + 172.5, dTop + 51, oStrokeColor, 1));

                if (b_TaxGB == false)
                    _wnd.Document.AddLine(_wnd.Line(dLeft + 0, dTop + 55, dLeft + 85.5, dTop + 55, oStrokeColor, 1));
                else
                    _wnd.Document.AddLine(_wnd.Line(dLeft + 0, dTop + 55, dLeft + 127.6, dTop + 55, oStrokeColor, 1));

                _wnd.Document.AddLine(_wnd.Line(dLeft + 0, dTop + 64, dLeft + 172.5, dTop + 64, oStrokeColor, 1));
                // The date part is split into year, month and day at 9.5 and 18. The vertical at
                // 26.5 runs the full band height to separate the date from the blank-count cell.
                // The one at 39 starts the digit cells.
                _wnd.Document.AddLine(_wnd.Line(dLeft + 9.5, dTop + 51, dLeft + 9.5, dTop + 64, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft + 18, dTop + 51, dLeft + 18, dTop + 64, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft + 26.5, dTop + 46.5, dLeft + 26.5, dTop + 64, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft + 39, dTop + 51, dLeft + 39, dTop + 64, oStrokeColor, 1));

                // Digit cells are 4.2 wide, starting at 43.5. Without tax, 11 lines reach 43.5 +
                // 4.2·10 = 85.5, and only the tenth runs up to 46.5 to close the section. With
                // tax, 21 lines reach 127.5. The tenth, at 85.5, divides supply amount from tax,
                // and the twentieth closes the band beside the bold edge at 127.6.
                double dGab = 4.2;

                if (b_TaxGB == false)
                {
                    for (int w = 0; w < 11; w++)
                    {
                        if (w == 10)
                            _wnd.Document.AddLine(_wnd.Line(dLeft + 43.5 + (dGab * w), dTop + 46.5, dLeft + 43.5 + (dGab * w), dTop + 64, oStrokeColor, 1));
                        else
                            _wnd.Document.AddLine(_wnd.Line(dLeft + 43.5 + (dGab * w), dTop + 51, dLeft + 43.5 + (dGab * w), dTop + 64, oStrokeColor, 1));
                    }
                    _wnd.Document.AddLine(_wnd.Line(dLeft + 85.5, dTop + 46.5, dLeft + 85.5, dTop + 64, oStrokeColor, 2));
                }
                else
                {
                    for (int w = 0; w < 21; w++)
                    {
                        if (w == 10 || w == 20)
                            _wnd.Document.AddLine(_wnd.Line(dLeft + 43.5 + (dGab * w), dTop + 46.5, dLeft + 43.5 + (dGab * w), dTop + 64, oStrokeColor, 1));
                        else
                            _wnd.Document.AddLine(_wnd.Line(dLeft + 43.5 + (dGab * w), dTop + 51, dLeft + 43.5 + (dGab * w), dTop + 64, oStrokeColor, 1));
                    }
                    _wnd.Document.AddLine(_wnd.Line(dLeft + 127.6, dTop + 46.5, dLeft + 127.6, dTop + 64, oStrokeColor, 2));
                }

                _wnd.Document.AddText(_wnd.Text(dLeft + 6.3, dTop + 46.2, "작     성", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 2.8, dTop + 50.4, "년", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 11.7, dTop + 50.4, "월", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 20, dTop + 50.4, "일", oStrokeColor, 14, false, ""));

                _wnd.Document.AddText(_wnd.Text(dLeft + 40, dTop + 46.2, "공     급     가     액", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 27.5, dTop + 50.4, "공란수", oStrokeColor, 14, false, ""));
                // The supply amount has 11 digit labels, from hundreds of billions down to units.
                // The first sits in the cell from 39 to 43.5 and the rest follow about 4.2 apart,
                // each inside one digit cell.
                _wnd.Document.AddText(_wnd.Text(dLeft + 39.4, dTop + 50.4, "백", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 43.8, dTop + 50.4, "십", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 48, dTop + 50.4, "억", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 52.2, dTop + 50.4, "천", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 56.4, dTop + 50.4, "백", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 60.6, dTop + 50.4, "십", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 65, dTop + 50.4, "만", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 69.2, dTop + 50.4, "천", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 73.3, dTop + 50.4, "백", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 77.4, dTop + 50.4, "십", oStrokeColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 81.4, dTop + 50.4, "일", oStrokeColor, 14, false, ""));
                // Without tax, the remarks caption fills the space to the right of 85.5. With tax,
                // 10 more digit labels from 85.8 fill the tax field, and the tax and remarks
                // captions are placed over it and to the right of 127.6.
                if (b_TaxGB == false)
                {
                    _wnd.Document.AddText(_wnd.Text(dLeft + 110, dTop + 46.2, "비                        고", oStrokeColor, 14, false, ""));
                }
                else
                {
                    _wnd.Document.AddText(_wnd.Text(dLeft + 85.8, dTop + 50.4, "십", oStrokeColor, 14, false, ""));
                    _wnd.Document.AddText(_wnd.Text(dLeft + 90, dTop + 50.4, "억", oStrokeColor, 14, false, ""));
                    _wnd.Document.AddText(_wnd.Text(dLeft + 94.2, dTop + 50.4, "천", oStrokeColor, 14, false, ""));
                    _wnd.Document.AddText(_wnd.Text(dLeft + 98.5, dTop + 50.4, "백", oStrokeColor, 14, false, ""));
                    _wnd.Document.AddText(_wnd.Text(dLeft + 102.5, dTop + 50.4, "십", oStrokeColor, 14, false, ""));
                    _wnd.Document.AddText(_wnd.Text(dLeft + 106.8, dTop + 50.4, "만", oStrokeColor, 14, false, ""));
                    _wnd.Document.AddText(_wnd.Text(dLeft + 111, dTop + 50.4, "천", oStrokeColor, 14, false, ""));
                    _wnd.Document.AddText(_wnd.Text(dLeft + 115.2, dTop + 50.4, "백", oStrokeColor, 14, false, ""));
                    _wnd.Document.AddText(_wnd.Text(dLeft + 119.3, dTop + 50.4, "십", oStrokeColor, 14, false, ""));
                    _wnd.Document.AddText(_wnd.Text(dLeft + 123.3, dTop + 50.4, "일", oStrokeColor, 14, false, ""));

                    _wnd.Document.AddText(_wnd.Text(dLeft + 96.5, dTop + 46.2, "세          액", oStrokeColor, 14, false, ""));
                    _wnd.Document.AddText(_wnd.Text(dLeft + 140, dTop + 46.2, "비          고", oStrokeColor, 14, false, ""));
                }

                // The item table starts with a 4-high caption band (64 to 68), followed by rows
                // 8.5 high down to 110.5. The line at 114.5 stops at 133.5 so the last cell stays
                // undivided for the closing phrase.
                _wnd.Document.AddLine(_wnd.Line(dLeft, dTop + 68, dLeft + 172.5, dTop + 68, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft, dTop + 76.5, dLeft + 172.5, dTop + 76.5, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft, dTop + 85, dLeft + 172.5, dTop + 85, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft, dTop + 93.5, dLeft + 172.5, dTop + 93.5, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft, dTop + 102, dLeft + 172.5, dTop + 102, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft, dTop + 110.5, dLeft + 172.5, dTop + 110.5, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft, dTop + 114.5, dLeft + 133.5, dTop + 114.5, oStrokeColor, 1));
                // The column dividers at 10.9, 63.5, 72, 89.7, 115 and 143 match the captions that
                // follow: date, item/spec, unit, quantity, unit price, supply amount, and a last
                // column.
                _wnd.Document.AddLine(_wnd.Line(dLeft + 10.9, dTop + 64, dLeft + 10.9, dTop + 110.5, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft + 63.5, dTop + 64, dLeft + 63.5, dTop + 110.5, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft + 72, dTop + 64, dLeft + 72, dTop + 110.5, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft + 89.7, dTop + 64, dLeft + 89.7, dTop + 110.5, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft + 115, dTop + 64, dLeft + 115, dTop + 110.5, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft + 143, dTop + 64, dLeft + 143, dTop + 110.5, oStrokeColor, 1));
                // The totals row is split every 26.5 (26.5, 53, 79.5, 106, 133.5) into five
                // payment cells, with the remaining 39 units on the right for the closing phrase.
                _wnd.Document.AddLine(_wnd.Line(dLeft + 26.5, dTop + 110.5, dLeft + 26.5, dTop + 122, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft + 53, dTop + 110.5, dLeft + 53, dTop + 122, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft + 79.5, dTop + 110.5, dLeft + 79.5, dTop + 122, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft + 106, dTop + 110.5, dLeft + 106, dTop + 122, oStrokeColor, 1));
                _wnd.Document.AddLine(_wnd.Line(dLeft + 133.5, dTop + 110.5, dLeft + 133.5, dTop + 122, oStrokeColor, 1));

                _wnd.Document.AddText(_wnd.Text(dLeft + 2, dTop + 63.7, "월일", oStrokeColor, 13, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 23.6, dTop + 63.7, "품   목   /   규   격", oStrokeColor, 13, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 64.4, dTop + 63.7, "단위", oStrokeColor, 13, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 76.2, dTop + 63.7, "수  량", oStrokeColor, 13, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 96, dTop + 63.7, "단     가", oStrokeColor, 13, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 120.3, dTop + 63.7, "공 급 가 액", oStrokeColor, 13, false, ""));
                // The item table's last column is headed as remarks on a non-tax form and as tax
                // amount otherwise, matching b_TaxGB.
                if (b_TaxGB == false)
                    _wnd.Document.AddText(_wnd.Text(dLeft + 150.3, dTop + 63.7, "비       고", oStrokeColor, 13, false, ""));
                else
                    _wnd.Document.AddText(_wnd.Text(dLeft + 150.3, dTop + 63.7, "세       액", oStrokeColor, 13, false, ""));

                _wnd.Document.AddText(_wnd.Text(dLeft + 4.5, dTop + 110.1, "합 계 금 액", oStrokeColor, 13, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 32.3, dTop + 110.1, "현       금", oStrokeColor, 13, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 58.8, dTop + 110.1, "수       표", oStrokeColor, 13, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 85.2, dTop + 110.1, "어       음", oStrokeColor, 13, false, ""));
                _wnd.Document.AddText(_wnd.Text(dLeft + 109.1, dTop + 110.1, "외 상 미 수 금", oStrokeColor, 13, false, ""));
                // This phrase is set lower than the other captions (113.5 against 110.1) so it
                // sits inside the tall undivided cell from 133.5 to 172.5.
                _wnd.Document.AddText(_wnd.Text(dLeft + 136, dTop + 113.5, "이 금액을           함.", oStrokeColor, 14, false, ""));

                // When b_BottomMjView is false, two footer texts are printed at dTop+122, right
                // under the outer box of each copy. The second copy's footer lands at 270 when the
                // base top is 8 and there is no margin.
                if (this.b_BottomMjView == false)
                {
                    _wnd.Document.AddText(_wnd.Text(dLeft + 2, dTop + 122, "샘플회사 http://vendor.example", oStrokeColor, 14, false, ""));

                    _wnd.Document.AddText(_wnd.Text(dLeft + 107.8, dTop + 122, "천년경영(수발주관리) 문의:0000-0000 vendor.example", oStrokeColor, 11, false, ""));
                }
            }
            #endregion
        }
    }
}
