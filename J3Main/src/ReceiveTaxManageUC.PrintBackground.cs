/*
 * Draws the fixed, pre-printed background of a Korean invoice onto the current preview page: two
 * stacked copies of one ruled form, the supplier's copy above and the recipient's copy below, with
 * borders, grid lines, captions and column headings but no invoice values. The first row of
 * m_dtTable_Print is read only to pick the title prefix (amended electronic, electronic or none)
 * and whether the tax columns are laid out. m_iPaperStyle picks the colours and how the title is
 * composed. Every shape is positioned from BX/BY, which combine fixed offsets with m_dLeftMargin
 * and m_dUpMargin, and is added to _wnd.Document.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;

using MjLib;

namespace J3Main
{
    public partial class ReceiveTaxManageUC : MdiChildCommon
    {
        /// <summary>
        /// Adds a page-number label, a dashed separator and both form copies to _wnd.Document's
        /// current page. Precondition: m_dtTable_Print holds at least one row, and its tax_type
        /// column holds integer text.
        /// </summary>
        private void Print_Background(PrintPreviewWindow _wnd)
        {
            // sTopJu ends as exactly "수정 전자" (amended electronic), "전자" (electronic) or "". The
            // title step compares against these literals, so changing one here means changing
            // those comparisons too.
            String sTopJu = "";
            bool bTax = false;

            // Rows[0] throws IndexOutOfRangeException on an empty table. Later rows are never
            // read.
            DataRow row = m_dtTable_Print.Rows[0];

            // A DBNull value turns into "" through ToString, so a missing approval number gives an
            // empty prefix, the same as a blank one.
            if (row["etax_appv_no"].ToString() != "")
            {
                // cng_reason only matters when etax_appv_no is non-empty; a change reason with no
                // approval number still leaves the prefix empty.
                if (row["cng_reason"].ToString() != "")
                {
                    sTopJu = "수정 전자";
                }
                else
                {
                    sTopJu = "전자";
                }
            }
            else
            {
                sTopJu = "";
            }

            // 0 selects the layout without tax columns; any other integer, negative included,
            // selects the tax layout. int.Parse throws FormatException on "" (also what DBNull
            // gives) or on non-numeric text.
            if (int.Parse(row["tax_type"].ToString()) == 0)
            {
                bTax = false;
            }
            else
            {
                bTax = true;
            }

            Color LineColor;

            // Style 1 uses saturated red for the first copy and blue for the second; any other
            // value uses light pink and light blue. At the title step only style 0 takes the
            // separate black-prefix path, so a value such as 2 gets the light colours combined
            // with style 1's merged titles.
            if (m_iPaperStyle == 1)
            {
                LineColor = Colors.Red;
            }
            else
            {
                LineColor = Colors.LightPink;
            }

            // BX/BY is the top-left corner of the first copy. Each copy's frame is 122 tall, and
            // iSpace 148 is the distance from the top of one copy to the top of the next. With
            // zero margins the first frame spans Y 8..130 and the second spans 156..278, which
            // leaves a 26 gap for the footer text and the separator.
            double BX = 25 + this.m_dLeftMargin;
            double BY = 8 + this.m_dUpMargin;
            double iSpace = 148;

            int addth = 100;
            for (double th = 100; th < _wnd.pageCanvas.Width; th += addth)
            {
                Line lines = new Line();
                lines.X1 = PrintPreviewWindow.Mm2Pixel(0);
                // The Y value BX+140 is not used; the separator sits at BY + 140, and BY still
                // holds the first copy's value here. With zero margins that is 148, inside the gap
                // between 130 and 156.
                lines.Y1 = PrintPreviewWindow.Mm2Pixel(BY + 140);
                // The line runs from the page's left edge to BX + 185, past the frame's right edge
                // at BX + 172.5. This shape is built directly rather than through _wnd.Line, so
                // its coordinates are converted here with Mm2Pixel.
                lines.X2 = PrintPreviewWindow.Mm2Pixel(BX + 185);
                lines.Y2 = PrintPreviewWindow.Mm2Pixel(BY + 140);

                lines.Stroke = System.Windows.Media.Brushes.Black;
                // In WPF, dash array entries are multiples of the stroke thickness: a 4-unit dash
                // followed by a 3-unit gap.
                lines.StrokeDashArray = DoubleCollection.Parse("4, 3");
                _wnd.Document.AddLine(lines);
            }

            // CurrentPageIndex is zero-based, hence the + 1. The label sits 5 above the first
            // frame and uses the first copy's colour, because LineColor has not yet been switched.
            _wnd.Document.AddText(_wnd.Text(BX, BY - 5, "페이지넘버 : " + (_wnd.Document.CurrentPageIndex + 1).ToString(), LineColor, 10, false, ""));

            // nII 0 draws the supplier's copy and nII 1 the recipient's. Both copies share the
            // same relative offsets; only BY, LineColor and a few labels differ.
            for (int nII = 0; nII < 2; nII++)
            {
                if (nII == 1)
                {
                    // BY is updated in place, so the shift must happen only once. Anything drawn
                    // later in this pass, and anything after the loop, sees the lower copy's
                    // origin and colour.
                    BY = BY + iSpace;
                    if (m_iPaperStyle == 1)
                    {
                        LineColor = Colors.Blue;
                    }
                    else
                    {
                        LineColor = Colors.LightBlue;
                    }
                }
                // The account number appears only on the recipient's copy, 5 above its frame, and
                // only when m_sBankAccount is not the empty string.
                if (nII == 1 && m_sBankAccount != "")
                {
                    _wnd.Document.AddText(_wnd.Text(BX, BY - 5, "계좌번호 : " + m_sBankAccount, LineColor, 10, false, ""));
                }
                // Outer frame, 172.5 wide by 122 tall, drawn at thickness 2. The inner rules that
                // follow use 1 except where a block needs a bold edge.
                _wnd.Document.AddLine(_wnd.Line(BX, BY, BX + 172.5, BY, LineColor, 2, false));
                _wnd.Document.AddLine(_wnd.Line(BX, BY + 122, BX + 172.5, BY + 122, LineColor, 2, false));
                _wnd.Document.AddLine(_wnd.Line(BX, BY, BX, BY + 122, LineColor, 2, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 172.5, BY, BX + 172.5, BY + 122, LineColor, 2, false));
                // Top-right number box spans 147..172.5 by 0..13. The line at 6.5 splits it into
                // two rows. The lower row is divided further at 151.5, 155.5, 164 and 168 into
                // small cells.
                _wnd.Document.AddLine(_wnd.Line(BX + 147, BY, BX + 147, BY + 13, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 160, BY, BX + 160, BY + 13, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 147, BY + 6.5, BX + 172.5, BY + 6.5, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 151.5, BY + 6.5, BX + 151.5, BY + 13, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 155.5, BY + 6.5, BX + 155.5, BY + 13, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 164, BY + 6.5, BX + 164, BY + 13, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 168, BY + 6.5, BX + 168, BY + 13, LineColor, 1, false));
                // This rule at 13 closes the header band; every block below starts from 13.
                _wnd.Document.AddLine(_wnd.Line(BX, BY + 13, BX + 172.5, BY + 13, LineColor, 1, false));

                _wnd.Document.AddText(_wnd.Text(BX + 1, BY + 8.5, "(별지 제11호 서식)", LineColor, 10, false, ""));
                // Style 0 draws the prefix in black on its own and the title at a fixed x of +36.
                // The longer amended prefix starts at +12 and the plain electronic one at +25.
                // With an empty prefix an empty text item is still added.
                if (m_iPaperStyle == 0)
                {
                    if (sTopJu == "수정 전자")
                    {
                        _wnd.Document.AddText(_wnd.Text(BX + 12, BY + 3, sTopJu, Colors.Black, 21, true, ""));
                    }
                    else
                    {
                        _wnd.Document.AddText(_wnd.Text(BX + 25, BY + 3, sTopJu, Colors.Black, 21, true, ""));
                    }

                    if (!bTax)
                    {
                        _wnd.Document.AddText(_wnd.Text(BX + 36, BY + 3, "계       산       서", LineColor, 21, true, ""));
                    }
                    else
                    {
                        _wnd.Document.AddText(_wnd.Text(BX + 36, BY + 3, "세  금  계  산  서", LineColor, 21, true, ""));
                    }
                }
                else
                {
                    // Other styles merge the prefix into one title string and move its start left
                    // as the string grows. For a tax invoice the start is +18 for amended, +21 for
                    // electronic and +36 for plain; for an invoice without tax it is +29, +32 and
                    // +36.
                    if (!bTax)
                    {
                        if (sTopJu == "수정 전자")
                        {
                            _wnd.Document.AddText(_wnd.Text(BX + 29, BY + 3, "수 정 전 자 계  산  서", LineColor, 21, true, ""));
                        }
                        else if (sTopJu == "전자")
                        {
                            _wnd.Document.AddText(_wnd.Text(BX + 32, BY + 3, "전   자   계   산   서", LineColor, 21, true, ""));
                        }
                        else
                        {
                            _wnd.Document.AddText(_wnd.Text(BX + 36, BY + 3, "계       산       서", LineColor, 21, true, ""));
                        }
                    }
                    else
                    {
                        if (sTopJu == "수정 전자")
                        {
                            _wnd.Document.AddText(_wnd.Text(BX + 18, BY + 3, "수 정 전 자 세 금 계 산 서", LineColor, 21, true, ""));
                        }
                        else if (sTopJu == "전자")
                        {
                            _wnd.Document.AddText(_wnd.Text(BX + 21, BY + 3, "전  자  세  금  계  산  서", LineColor, 21, true, ""));
                        }
                        else
                        {
                            _wnd.Document.AddText(_wnd.Text(BX + 36, BY + 3, "세  금  계  산  서", LineColor, 21, true, ""));
                        }
                    }

                }
                // The opening parenthesis is fixed at 83.5. The closing one sits at 104.5 for the
                // supplier's labels and at 106.5 for the recipient's wider labels. Each label is
                // two lines at BY + 2 and BY + 6.5.
                _wnd.Document.AddText(_wnd.Text(BX + 83.5, BY + 3, "(", LineColor, 21, true, ""));

                if (nII == 0)
                {
                    _wnd.Document.AddText(_wnd.Text(BX + 86, BY + 2, "공  급  자", LineColor, 15, false, ""));
                    _wnd.Document.AddText(_wnd.Text(BX + 86, BY + 6.5, "보  관  용", LineColor, 15, false, ""));
                    _wnd.Document.AddText(_wnd.Text(BX + 104.5, BY + 3, ")", LineColor, 21, true, ""));
                }
                else
                {
                    _wnd.Document.AddText(_wnd.Text(BX + 86, BY + 2, "공급받는자", LineColor, 15, false, ""));
                    _wnd.Document.AddText(_wnd.Text(BX + 85.8, BY + 6.5, "보   관   용", LineColor, 15, false, ""));
                    _wnd.Document.AddText(_wnd.Text(BX + 106.5, BY + 3, ")", LineColor, 21, true, ""));
                }

                // These captions fill the left part of the top-right box. 권 and 호 are placed at
                // 156 and 168.5, in the upper row next to the dividers at 147 and 160.
                _wnd.Document.AddText(_wnd.Text(BX + 131.5, BY + 0.5, "책 번 호", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 131.5, BY + 7, "일련번호", LineColor, 13.1, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 156, BY + 0.5, "권", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 168.5, BY + 0.5, "호", LineColor, 14, false, ""));

                // 8.5 is the row pitch of the party blocks. The loops below give rows at 13, 21.5,
                // 30 and 38.5, and the block closes at 46.5. The supplier block spans x 5.5..84.5
                // and the recipient block spans 90..172.5.
                double movetodown = 8.5;

                // Bold rules at 13 and 30, together with the bold verticals drawn next, frame the
                // first two rows of each party block (13..30). Thin lines redraw the same rows and
                // columns.
                _wnd.Document.AddLine(_wnd.Line(BX + 5.5, BY + 13, BX + 84.5, BY + 13, LineColor, 2, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 5.5, BY + 30, BX + 84.5, BY + 30, LineColor, 2, false));
                for (int ii = 0; ii < 4; ii++)
                {
                    _wnd.Document.AddLine(_wnd.Line(BX + 5.5, BY + 13 + movetodown * ii, BX + 84.5, BY + 13 + movetodown * ii, LineColor, 1, false));
                }
                _wnd.Document.AddLine(_wnd.Line(BX + 90, BY + 13, BX + 172.5, BY + 13, LineColor, 2, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 90, BY + 30, BX + 172.5, BY + 30, LineColor, 2, false));
                for (int ij = 0; ij < 4; ij++)
                {
                    _wnd.Document.AddLine(_wnd.Line(BX + 90, BY + 13 + movetodown * ij, BX + 172.5, BY + 13 + movetodown * ij, LineColor, 1, false));
                }
                _wnd.Document.AddLine(_wnd.Line(BX + 0, BY + 46.5, BX + 172.5, BY + 46.5, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 5.5, BY + 13, BX + 5.5, BY + 30, LineColor, 2, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 84.5, BY + 13, BX + 84.5, BY + 30, LineColor, 2, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 5.5, BY + 13, BX + 5.5, BY + 46.5, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 21, BY + 13, BX + 21, BY + 46.5, LineColor, 1, false));
                // Short vertical pairs make narrow label cells: 48.5/53 for 종목 in the bottom row,
                // and 59/63.5 for 성명 in the second row. Each pair is mirrored about 84.5 to 85 to
                // the right in the recipient block: 133/137.5 and 144/148.5.
                _wnd.Document.AddLine(_wnd.Line(BX + 48.5, BY + 38.3, BX + 48.5, BY + 46.5, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 53, BY + 38.3, BX + 53, BY + 46.5, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 59, BY + 21.5, BX + 59, BY + 30, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 63.5, BY + 21.5, BX + 63.5, BY + 30, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 84.5, BY + 13, BX + 84.5, BY + 46.5, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 90, BY + 13, BX + 90, BY + 30, LineColor, 2, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 90, BY + 13, BX + 90, BY + 46.5, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 106, BY + 13, BX + 106, BY + 46.5, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 133, BY + 38.3, BX + 133, BY + 46.5, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 137.5, BY + 38.3, BX + 137.5, BY + 46.5, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 144, BY + 21.5, BX + 144, BY + 30, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 148.5, BY + 21.5, BX + 148.5, BY + 30, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 172.5, BY + 13, BX + 172.5, BY + 46.5, LineColor, 1, false));
                // The party names are stacked one character per line in the narrow 0..5.5 strip.
                // 공급받는자 has five characters, so it steps by 5 from 17 to 37 at x 85.5, inside the
                // gap between the two blocks.
                _wnd.Document.AddText(_wnd.Text(BX + 1, BY + 17, "공", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 1, BY + 27, "급", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 1, BY + 37, "자", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 6, BY + 14.5, "등록번호", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 6.3, BY + 21, "상     호", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 6.7, BY + 25, "(법인명)", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 6.3, BY + 29.8, "사 업 장", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 6.7, BY + 33.8, "주    소", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 6.3, BY + 39.8, "업     태", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 59.3, BY + 21, "성", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 59.3, BY + 25, "명", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 79.5, BY + 23.5, "(인)", LineColor, 10, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 49, BY + 37.9, "종", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 49, BY + 41.9, "목", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 85.5, BY + 17, "공", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 85.5, BY + 22, "급", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 85.5, BY + 27, "받", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 85.5, BY + 32, "는", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 85.5, BY + 37, "자", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 90.7, BY + 14.5, "등록번호", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 91, BY + 21, "상     호", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 91.4, BY + 25, "(법인명)", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 91, BY + 29.8, "사 업 장", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 91.4, BY + 33.8, "주    소", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 91, BY + 39.8, "업     태", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 144.2, BY + 21, "성", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 144.2, BY + 25, "명", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 167, BY + 23.5, "(인)", LineColor, 10, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 133.5, BY + 37.9, "종", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 133.5, BY + 41.9, "목", LineColor, 14, false, ""));

                // The amount band runs from 46.5 to 64. Its bold top and bottom edges cover only
                // the supply-amount digit area (to 85.5) without tax, or supply amount plus tax
                // (to 127.6) with tax. The thin rules at 51 and 64 still cross the full width.
                if (!bTax)
                {
                    _wnd.Document.AddLine(_wnd.Line(BX + 0, BY + 46.5, BX + 85.5, BY + 46.5, LineColor, 2, false));
                    _wnd.Document.AddLine(_wnd.Line(BX + 0, BY + 64, BX + 85.5, BY + 64, LineColor, 2, false));
                }
                else
                {
                    _wnd.Document.AddLine(_wnd.Line(BX + 0, BY + 46.5, BX + 127.6, BY + 46.5, LineColor, 2, false));
                    _wnd.Document.AddLine(_wnd.Line(BX + 0, BY + 64, BX + 127.6, BY + 64, LineColor, 2, false));
                }
                _wnd.Document.AddLine(_wnd.Line(BX + 0, BY + 51, BX + 172.5, BY + 51, LineColor, 1, false));
                if (!bTax)
                {
                    _wnd.Document.AddLine(_wnd.Line(BX + 0, BY + 55, BX + 85.5, BY + 55, LineColor, 1, false));
                }
                else
                {
                    _wnd.Document.AddLine(_wnd.Line(BX + 0, BY + 55, BX + 127.6, BY + 55, LineColor, 1, false));
                }
                _wnd.Document.AddLine(_wnd.Line(BX + 0, BY + 64, BX + 172.5, BY + 64, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 9.5, BY + 51, BX + 9.5, BY + 64, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 18, BY + 51, BX + 18, BY + 64, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 26.5, BY + 46.5, BX + 26.5, BY + 64, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 39, BY + 51, BX + 39, BY + 64, LineColor, 1, false));

                // Digit columns start at 43.5 with pitch 4.2. Without tax, ii runs 0..10, so x
                // goes from 43.5 to 85.5. The tenth line reaches up to 46.5 so it also divides the
                // heading row, and it coincides with the bold edge at 85.5.
                movetodown = 4.2;
                if (!bTax)
                {
                    for (int ii = 0; ii < 11; ii++)
                    {
                        if (ii == 10)
                        {
                            _wnd.Document.AddLine(_wnd.Line(BX + 43.5 + ii * movetodown, BY + 46.5, BX + 43.5 + ii * movetodown, BY + 64, LineColor, 1, false));
                        }
                        else
                        {
                            _wnd.Document.AddLine(_wnd.Line(BX + 43.5 + ii * movetodown, BY + 51, BX + 43.5 + ii * movetodown, BY + 64, LineColor, 1, false));
                        }
                    }
                    _wnd.Document.AddLine(_wnd.Line(BX + 85.5, BY + 46.5, BX + 85.5, BY + 64, LineColor, 2, false));
                }
                else
                {
                    for (int ii = 0; ii < 21; ii++)
                    {
                        if (ii == 10 || ii == 20)
                        {
                            _wnd.Document.AddLine(_wnd.Line(BX + 43.5 + ii * movetodown, BY + 46.5, BX + 43.5 + ii * movetodown, BY + 64, LineColor, 1, false));
                        }
                        else
                        {
                            _wnd.Document.AddLine(_wnd.Line(BX + 43.5 + ii * movetodown, BY + 51, BX + 43.5 + ii * movetodown, BY + 64, LineColor, 1, false));
                        }
                    }
                    _wnd.Document.AddLine(_wnd.Line(BX + 127.6, BY + 46.5, BX + 127.6, BY + 64, LineColor, 2, false));
                }

                // Date cells are at 0..9.5, 9.5..18 and 18..26.5, followed by the blank-count cell
                // at 26.5..39. The eleven place-value labels from 39.4 to 81.4 fall one per
                // 4.2-wide digit cell.
                _wnd.Document.AddText(_wnd.Text(BX + 6.3, BY + 46.2, "작     성", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 2.8, BY + 50.4, "년", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 11.7, BY + 50.4, "월", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 20, BY + 50.4, "일", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 40, BY + 46.2, "공     급     가     액", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 27.5, BY + 50.4, "공란수", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 39.4, BY + 50.4, "백", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 43.8, BY + 50.4, "십", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 48, BY + 50.4, "억", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 52.2, BY + 50.4, "천", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 56.4, BY + 50.4, "백", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 60.6, BY + 50.4, "십", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 65, BY + 50.4, "만", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 69.2, BY + 50.4, "천", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 73.3, BY + 50.4, "백", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 77.4, BY + 50.4, "십", LineColor, 14, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 81.4, BY + 50.4, "일", LineColor, 14, false, ""));
                // Without tax, the area right of 85.5 is one remarks cell. With tax, ten more
                // place-value labels fill the tax digits up to 127.6, and remarks moves to the
                // remaining area.
                if (!bTax)
                {
                    _wnd.Document.AddText(_wnd.Text(BX + 110, BY + 46.2, "비                        고", LineColor, 14, false, ""));
                }
                else
                {
                    _wnd.Document.AddText(_wnd.Text(BX + 85.8, BY + 50.4, "십", LineColor, 14, false, ""));
                    _wnd.Document.AddText(_wnd.Text(BX + 90, BY + 50.4, "억", LineColor, 14, false, ""));
                    _wnd.Document.AddText(_wnd.Text(BX + 94.2, BY + 50.4, "천", LineColor, 14, false, ""));
                    _wnd.Document.AddText(_wnd.Text(BX + 98.5, BY + 50.4, "백", LineColor, 14, false, ""));
                    _wnd.Document.AddText(_wnd.Text(BX + 102.5, BY + 50.4, "십", LineColor, 14, false, ""));
                    _wnd.Document.AddText(_wnd.Text(BX + 106.8, BY + 50.4, "만", LineColor, 14, false, ""));
                    _wnd.Document.AddText(_wnd.Text(BX + 111, BY + 50.4, "천", LineColor, 14, false, ""));
                    _wnd.Document.AddText(_wnd.Text(BX + 115.2, BY + 50.4, "백", LineColor, 14, false, ""));
                    _wnd.Document.AddText(_wnd.Text(BX + 119.3, BY + 50.4, "십", LineColor, 14, false, ""));
                    _wnd.Document.AddText(_wnd.Text(BX + 123.3, BY + 50.4, "일", LineColor, 14, false, ""));
                    _wnd.Document.AddText(_wnd.Text(BX + 96.5, BY + 46.2, "세          액", LineColor, 14, false, ""));
                    _wnd.Document.AddText(_wnd.Text(BX + 140, BY + 46.2, "비          고", LineColor, 14, false, ""));
                }

                // Item table: a heading strip from 64 to 68, then five item rows of 8.5 each,
                // ending at 110.5. Below that, a caption strip from 110.5 to 114.5 (up to x 133.5)
                // sits over the value strip that reaches the frame bottom at 122.
                _wnd.Document.AddLine(_wnd.Line(BX + 0, BY + 68, BX + 172.5, BY + 68, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 0, BY + 76.5, BX + 172.5, BY + 76.5, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 0, BY + 85, BX + 172.5, BY + 85, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 0, BY + 93.5, BX + 172.5, BY + 93.5, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 0, BY + 102, BX + 172.5, BY + 102, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 0, BY + 110.5, BX + 172.5, BY + 110.5, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 0, BY + 114.5, BX + 133.5, BY + 114.5, LineColor, 1, false));
                // Column dividers at 10.9, 63.5, 72, 89.7, 115 and 143 form seven item columns.
                // The headings below name them in order: date, item/spec, unit, quantity, unit
                // price, supply amount, and last column.
                _wnd.Document.AddLine(_wnd.Line(BX + 10.9, BY + 64, BX + 10.9, BY + 110.5, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 63.5, BY + 64, BX + 63.5, BY + 110.5, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 72, BY + 64, BX + 72, BY + 110.5, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 89.7, BY + 64, BX + 89.7, BY + 110.5, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 115, BY + 64, BX + 115, BY + 110.5, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 143, BY + 64, BX + 143, BY + 110.5, LineColor, 1, false));
                // The footer is cut at steps of 26.5 to 27.5 into five payment cells: total, cash,
                // check, note and credit. The area from 133.5 to the frame holds the closing
                // sentence, written with a wide blank space in the middle.
                _wnd.Document.AddLine(_wnd.Line(BX + 26.5, BY + 110.5, BX + 26.5, BY + 122, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 53, BY + 110.5, BX + 53, BY + 122, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 79.5, BY + 110.5, BX + 79.5, BY + 122, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 106, BY + 110.5, BX + 106, BY + 122, LineColor, 1, false));
                _wnd.Document.AddLine(_wnd.Line(BX + 133.5, BY + 110.5, BX + 133.5, BY + 122, LineColor, 1, false));
                _wnd.Document.AddText(_wnd.Text(BX + 2, BY + 63.7, "월일", LineColor, 13, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 23.6, BY + 63.7, "품   목   /   규   격", LineColor, 13, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 64.4, BY + 63.7, "단위", LineColor, 13, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 76.2, BY + 63.7, "수  량", LineColor, 13, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 96, BY + 63.7, "단     가", LineColor, 13, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 120.3, BY + 63.7, "공 급 가 액", LineColor, 13, false, ""));
                // The last item column is headed remarks without tax and tax amount with tax, so
                // the tax layout has no remarks column in the item table.
                if (!bTax)
                {
                    _wnd.Document.AddText(_wnd.Text(BX + 150.3, BY + 63.7, "비       고", LineColor, 13, false, ""));
                }
                else
                {
                    _wnd.Document.AddText(_wnd.Text(BX + 150.3, BY + 63.7, "세       액", LineColor, 13, false, ""));
                }
                _wnd.Document.AddText(_wnd.Text(BX + 4.5, BY + 110.1, "합 계 금 액", LineColor, 13, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 32.3, BY + 110.1, "현       금", LineColor, 13, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 58.8, BY + 110.1, "수       표", LineColor, 13, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 85.2, BY + 110.1, "어       음", LineColor, 13, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 109.1, BY + 110.1, "외 상 미 수 금", LineColor, 13, false, ""));
                _wnd.Document.AddText(_wnd.Text(BX + 136, BY + 113.5, "이 금액을           함.", LineColor, 14, false, ""));
                // When b_BottomMjView is false, two vendor credit lines are printed just under
                // each copy's frame at BY + 122. On the lower copy these fall below the second
                // frame.
                if (!this.b_BottomMjView)
                {
                    _wnd.Document.AddText(_wnd.Text(BX + 2, BY + 122, "예시소프트 http://vendor.example", LineColor, 14, false, ""));
                    _wnd.Document.AddText(_wnd.Text(BX + 107.8, BY + 122, "천년경영(수발주관리) 문의:0000-0000 vendor.example", LineColor, 11, false, ""));
                }
            }
        }
    }
}
