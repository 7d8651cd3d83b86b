/*
 * Draws the empty frame of a half-A4 slip, one or two copies per page, by adding lines, bordered
 * boxes and fixed labels to the preview window's document; no item values are placed here. The
 * copy loop runs at most twice: pass 0 is the supplier copy in m_RedColor, pass 1 the receiver
 * copy in m_BlueColor, and PrintA4HalfPaperUpDown picks which passes run. Every shape of a copy is
 * an offset from the two margin locals, so raising m_nMarginY before pass 1 moves that whole copy
 * down. The page index decides whether the notice layout is used, and option flags and GVar
 * settings choose some headings and extra guides.
 */
using MjLib;
using MjWpfForms;
using System.Printing;
using System.Speech.Synthesis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace J3Main.BaseClasses
{
  public partial class ReceiptPrint
  {
    /// <summary>
    /// Builds the frame for one page; _currentPageIndex and _lastPageIndex only decide whether the
    /// notice layout applies, and bHalfSumForm only changes the heading of the last item column.
    /// </summary>
    private void ReceiptPrintA4HalfBigoForm(PrintPreviewWindow _win, int _currentPageIndex, int _lastPageIndex,bool bHalfSumForm=false)
    {
      // Stays red for pass 0 and is switched to blue at the start of pass 1; the colour is never
      // switched back.
      Color clr = m_RedColor;

      // Fixed base offsets plus the user's margin options; e.g. marginX 2 and marginY -1 give 20.5
      // and 11.5, and every shape below is placed relative to these.
      double m_nMarginX = 18.5 + m_receiptOptions.marginX;
      double m_nMarginY = 12.5 + m_receiptOptions.marginY;

      // True only when notices are enabled with non-empty text and this is the chosen page: the
      // last page if IsLastPageUseNoticeView is set, otherwise the first page (index 0).
      bool bUseNotice = false;
      if (m_receiptOptions.IsUseNotice && !string.IsNullOrEmpty(m_receiptOptions.Notice))
      {
        // A one-page slip has index 0 as both first and last, so the notice layout is used there
        // under either setting.
        if (m_receiptOptions.IsLastPageUseNoticeView)
        {
          if (_currentPageIndex == _lastPageIndex)
            bUseNotice = true;
        }
        else
        {
          if (_currentPageIndex == 0)
            bUseNotice = true;
        }
      }

      // Pass 0 draws the supplier copy and pass 1 the receiver copy; m_nMarginY is changed inside
      // the loop, so pass order matters.
      for (int i = 0; i < 2; i++)
      {
        // Mode 2 skips the supplier copy and draws only the receiver copy.
        if (i == 0 && m_receiptOptions.PrintA4HalfPaperUpDown == 2)
          continue;
        // Mode 1 stops after the supplier copy, so only one copy is drawn.
        if (i == 1 && m_receiptOptions.PrintA4HalfPaperUpDown == 1)
          break;

        // Reaching here with i == 1 already means the mode is not 1, since mode 1 left the loop
        // above.
        if (i == 1 && m_receiptOptions.PrintA4HalfPaperUpDown != 1)
        {
          // With mode 0, or when m_bPrintBack is off, the receiver copy goes below the supplier
          // copy; in mode 2 with m_bPrintBack on, the receiver copy keeps the top position and no
          // separator is drawn.
          if (m_receiptOptions.PrintA4HalfPaperUpDown == 0 || !_win.m_bPrintBack)
          {
            // Adds a dashed separator at m_nMarginY + 136, converted with Mm2Pixel, before the
            // margin is shifted for the second copy.
            for (double j = 100; j < _win.pageCanvas.Width - 99 - 520; j += 100)
            {
              Line line = new Line();
              line.X1 = PrintPreviewWindow.Mm2Pixel(0);
              line.Y1 = PrintPreviewWindow.Mm2Pixel(m_nMarginY + 136);
              line.X2 = PrintPreviewWindow.Mm2Pixel(_win.pageCanvas.Width - 99 - 520);

              line.Y2 = PrintPreviewWindow.Mm2Pixel(m_nMarginY + 136);
              line.Stroke = Brushes.Black;
              line.StrokeDashArray = DoubleCollection.Parse("4, 3");

              _win.Document.AddLine(line);
            }

            // Moves every shape of the receiver copy down by 148; e.g. a margin of 12.5 becomes
            // 160.5, so its outer box spans 168.5 to 283.5.
            m_nMarginY += 148;
          }
        }

        // From here on the receiver copy uses the blue colour.
        if (i == 1)
          clr = m_BlueColor;

        // Top and bottom edges of the main box at +8 and +123, then its left and right edges, all
        // drawn at thickness 2; the box is 184.5 wide.
        _win.Document.AddLine(_win.Line(m_nMarginX, m_nMarginY + 8, m_nMarginX + 184.5, m_nMarginY + 8, clr, 2));

        _win.Document.AddLine(_win.Line(m_nMarginX, m_nMarginY + 123, m_nMarginX + 184.5, m_nMarginY + 123, clr, 2));

        _win.Document.AddLine(_win.Line(m_nMarginX, m_nMarginY + 8, m_nMarginX, m_nMarginY + 123, clr, 2));
        _win.Document.AddLine(_win.Line(m_nMarginX + 184.5, m_nMarginY + 8, m_nMarginX + 184.5, m_nMarginY + 123, clr, 2));

        // Title box from x +64 to +119 that rises above the margin line to y -4 and ends at +7,
        // just above the main box.
        _win.Document.AddLine(_win.Line(m_nMarginX + 64, m_nMarginY - 4, m_nMarginX + 119, m_nMarginY - 4, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX + 64, m_nMarginY + 7, m_nMarginX + 119, m_nMarginY + 7, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX + 64, m_nMarginY - 4, m_nMarginX + 64, m_nMarginY + 7, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX + 119, m_nMarginY - 4, m_nMarginX + 119, m_nMarginY + 7, clr, 1));

        // Small box at the top left (x 0 to 63, y 0 to 8), split at x +11 into a label cell and a
        // value cell.
        _win.Document.AddLine(_win.Line(m_nMarginX, m_nMarginY, m_nMarginX + 63, m_nMarginY, clr, 2));
        _win.Document.AddLine(_win.Line(m_nMarginX, m_nMarginY, m_nMarginX, m_nMarginY + 8, clr, 2));
        _win.Document.AddLine(_win.Line(m_nMarginX + 63, m_nMarginY, m_nMarginX + 63, m_nMarginY + 8, clr, 2));
        _win.Document.AddLine(_win.Line(m_nMarginX + 11, m_nMarginY, m_nMarginX + 11, m_nMarginY + 8, clr, 1));

        // Matching box at the top right from x +133 to +184.5, split at x +145.5.
        _win.Document.AddLine(_win.Line(m_nMarginX + 133, m_nMarginY, m_nMarginX + 184.5, m_nMarginY, clr, 2));
        _win.Document.AddLine(_win.Line(m_nMarginX + 133, m_nMarginY, m_nMarginX + 133, m_nMarginY + 8, clr, 2));
        _win.Document.AddLine(_win.Line(m_nMarginX + 184.5, m_nMarginY, m_nMarginX + 184.5, m_nMarginY + 8, clr, 2));
        _win.Document.AddLine(_win.Line(m_nMarginX + 145.5, m_nMarginY, m_nMarginX + 145.5, m_nMarginY + 8, clr, 1));

        // Supplier block on the left (x +5 to +85.5): rows at 16.5, 25.0 and 33.5 up to 42, with
        // short dividers that cut off the labelled cells of the second and fourth rows.
        _win.Document.AddLine(_win.Line(m_nMarginX + 5, m_nMarginY + 16.5, m_nMarginX + 85.5, m_nMarginY + 16.5, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX + 5, m_nMarginY + 25.0, m_nMarginX + 85.5, m_nMarginY + 25.0, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX + 5, m_nMarginY + 33.5, m_nMarginX + 85.5, m_nMarginY + 33.5, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX + 5, m_nMarginY + 8, m_nMarginX + 5, m_nMarginY + 42, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX + 11, m_nMarginY + 8, m_nMarginX + 11, m_nMarginY + 42, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX + 58, m_nMarginY + 16.5, m_nMarginX + 58, m_nMarginY + 25.0, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX + 64, m_nMarginY + 16.5, m_nMarginX + 64, m_nMarginY + 25.0, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX + 39, m_nMarginY + 33.5, m_nMarginX + 39, m_nMarginY + 42, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX + 45, m_nMarginY + 33.5, m_nMarginX + 45, m_nMarginY + 42, clr, 1));
        // Receiver block on the right (x +90.5 to +184.5) with the same row heights as the
        // supplier block, its dividers moved right by 85.5 from those of the supplier block.
        _win.Document.AddLine(_win.Line(m_nMarginX + 90.5, m_nMarginY + 16.5, m_nMarginX + 184.5, m_nMarginY + 16.5, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX + 90.5, m_nMarginY + 25.0, m_nMarginX + 184.5, m_nMarginY + 25.0, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX + 90.5, m_nMarginY + 33.5, m_nMarginX + 184.5, m_nMarginY + 33.5, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX + 85.5, m_nMarginY + 8, m_nMarginX + 85.5, m_nMarginY + 42, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX + 90.5, m_nMarginY + 8, m_nMarginX + 90.5, m_nMarginY + 42, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX + 96.5, m_nMarginY + 8, m_nMarginX + 96.5, m_nMarginY + 42, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX + 143.5, m_nMarginY + 16.5, m_nMarginX + 143.5, m_nMarginY + 25.0, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX + 149.5, m_nMarginY + 16.5, m_nMarginX + 149.5, m_nMarginY + 25.0, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX + 128.5, m_nMarginY + 33.5, m_nMarginX + 128.5, m_nMarginY + 42, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX + 134.5, m_nMarginY + 33.5, m_nMarginX + 134.5, m_nMarginY + 42, clr, 1));

        // Item grid rows 8.5 apart from +42 to +110; the first row is the heading row and the last
        // band from +110 to +114.5 is only 4.5 high.
        _win.Document.AddLine(_win.Line(m_nMarginX, m_nMarginY + 42, m_nMarginX + 184.5, m_nMarginY + 42, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX, m_nMarginY + 50.5, m_nMarginX + 184.5, m_nMarginY + 50.5, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX, m_nMarginY + 59, m_nMarginX + 184.5, m_nMarginY + 59, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX, m_nMarginY + 67.5, m_nMarginX + 184.5, m_nMarginY + 67.5, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX, m_nMarginY + 76, m_nMarginX + 184.5, m_nMarginY + 76, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX, m_nMarginY + 84.5, m_nMarginX + 184.5, m_nMarginY + 84.5, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX, m_nMarginY + 93, m_nMarginX + 184.5, m_nMarginY + 93, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX, m_nMarginY + 101.5, m_nMarginX + 184.5, m_nMarginY + 101.5, clr, 1));
        // With the notice layout this row line is left out, so together with the shortened
        // dividers below the band from +101.5 to +114.5 has no inner lines.
        if (!bUseNotice)
          _win.Document.AddLine(_win.Line(m_nMarginX, m_nMarginY + 110, m_nMarginX + 184.5, m_nMarginY + 110, clr, 1));

        _win.Document.AddLine(_win.Line(m_nMarginX, m_nMarginY + 114.5, m_nMarginX + 184.5, m_nMarginY + 114.5, clr, 1));

        // Shortens the item column dividers by 13: with the notice they end at +101.5 instead of
        // +114.5.
        double nEpCardGapY = 0;
        if (bUseNotice)
          nEpCardGapY = -13;

        // Item column dividers at x +69.5, +79.5, +90.5, +111, +135 and +154, each running from
        // the heading row down to the end given by nEpCardGapY.
        _win.Document.AddLine(_win.Line(m_nMarginX + 69.5, m_nMarginY + 42, m_nMarginX + 69.5, m_nMarginY + 114.5 + nEpCardGapY, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX + 79.5, m_nMarginY + 42, m_nMarginX + 79.5, m_nMarginY + 114.5 + nEpCardGapY, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX + 90.5, m_nMarginY + 42, m_nMarginX + 90.5, m_nMarginY + 114.5 + nEpCardGapY, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX + 111, m_nMarginY + 42, m_nMarginX + 111, m_nMarginY + 114.5 + nEpCardGapY, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX + 135, m_nMarginY + 42, m_nMarginX + 135, m_nMarginY + 114.5 + nEpCardGapY, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX + 154, m_nMarginY + 42, m_nMarginX + 154, m_nMarginY + 114.5 + nEpCardGapY, clr, 1));

        //규격 나누기 옵션
        if (m_receiptOptions.IsProdSplitNorm || m_receiptOptions.IsProdLot_Cp2201)
        {
          // NormLen is the width set aside left of the +69.5 divider; e.g. NormLen 15 places the
          // extra divider at x +54.5.
          double nNormWidth = m_receiptOptions.NormLen;
          double nPosX = 69.5 - nNormWidth;

          // Thin bordered strip from +50.5 down 64 to +114.5; it does not use nEpCardGapY, so it
          // keeps that length even with the notice layout.
          _win.Document.AddBorder(_win.Border(m_nMarginX + nPosX, m_nMarginY + 50.5, 0.3, 64, "", clr, 1000, TextAlignment.Center, false, false, true, true, true, ""));
        }

        // Dividers of the totals row between +114.5 and +123, splitting it into label and value
        // cells.
        _win.Document.AddLine(_win.Line(m_nMarginX + 11, m_nMarginY + 114.5, m_nMarginX + 11, m_nMarginY + 123, clr, 1));

        _win.Document.AddLine(_win.Line(m_nMarginX + 43.5, m_nMarginY + 114.5, m_nMarginX + 43.5, m_nMarginY + 123, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX + 48.5, m_nMarginY + 114.5, m_nMarginX + 48.5, m_nMarginY + 123, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX + 78.5, m_nMarginY + 114.5, m_nMarginX + 78.5, m_nMarginY + 123, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX + 83.5, m_nMarginY + 114.5, m_nMarginX + 83.5, m_nMarginY + 123, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX + 114.5, m_nMarginY + 114.5, m_nMarginX + 114.5, m_nMarginY + 123, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX + 121.5, m_nMarginY + 114.5, m_nMarginX + 121.5, m_nMarginY + 123, clr, 1));

        _win.Document.AddLine(_win.Line(m_nMarginX + 149, m_nMarginY + 114.5, m_nMarginX + 149, m_nMarginY + 123, clr, 1));
        _win.Document.AddLine(_win.Line(m_nMarginX + 156, m_nMarginY + 114.5, m_nMarginX + 156, m_nMarginY + 123, clr, 1));

        // The title is placed at x +68, inside the title box drawn above.
        _win.Document.AddText(_win.Text(m_nMarginX + 68, m_nMarginY - 4, m_Title, clr, 28, true, ""));
        // The copy caption follows the pass: supplier's copy for pass 0, receiver's copy for pass
        // 1, placed 7 further left because that text is longer.
        if (i == 0)
          _win.Document.AddText(_win.Text(m_nMarginX + 160, m_nMarginY - 5, "(공급자 보관용)", clr, 13, false, ""));
        else
          _win.Document.AddText(_win.Text(m_nMarginX + 153, m_nMarginY - 5, "(공급받는자 보관용)", clr, 13, false, ""));

        // Labels of the two small top boxes, each placed in the left cell made by the +11 and
        // +145.5 dividers.
        _win.Document.AddText(_win.Text(m_nMarginX + 2, m_nMarginY + 1.5, "일자", clr, 13, false, ""));

        _win.Document.AddText(_win.Text(m_nMarginX + 134, m_nMarginY + 1.5, "인수자", clr, 13, false, ""));

        // first item          
        _win.Document.AddText(_win.Text(m_nMarginX + 001.0, m_nMarginY + 013.0, "공", clr, 12, false, ""));
        // Vertical block title written one character per line at x +1, inside the cell between the
        // box edge and the +5 divider.
        _win.Document.AddText(_win.Text(m_nMarginX + 001.0, m_nMarginY + 023.0, "급", clr, 12, false, ""));
        _win.Document.AddText(_win.Text(m_nMarginX + 001.0, m_nMarginY + 033.0, "자", clr, 12, false, ""));

        // Field labels of the supplier block; two-character labels that do not fit are split over
        // two lines, e.g. the label at +8.5 and +12.0 in the first row.
        _win.Document.AddText(_win.Text(m_nMarginX + 005.5, m_nMarginY + 008.5, "등록", clr, 10, false, ""));
        _win.Document.AddText(_win.Text(m_nMarginX + 005.5, m_nMarginY + 012.0, "번호", clr, 10, false, ""));
        _win.Document.AddText(_win.Text(m_nMarginX + 005.5, m_nMarginY + 019.0, "상호", clr, 10, false, ""));
        _win.Document.AddText(_win.Text(m_nMarginX + 059.5, m_nMarginY + 017.0, "성", clr, 10, false, ""));
        _win.Document.AddText(_win.Text(m_nMarginX + 059.5, m_nMarginY + 021.0, "명", clr, 10, false, ""));
        _win.Document.AddText(_win.Text(m_nMarginX + 005.5, m_nMarginY + 027.5, "주소", clr, 10, false, ""));
        _win.Document.AddText(_win.Text(m_nMarginX + 005.5, m_nMarginY + 036.0, "업태", clr, 10, false, ""));
        _win.Document.AddText(_win.Text(m_nMarginX + 040.5, m_nMarginY + 034.0, "종", clr, 10, false, ""));
        _win.Document.AddText(_win.Text(m_nMarginX + 040.5, m_nMarginY + 038.0, "목", clr, 10, false, ""));

        // second item
        _win.Document.AddText(_win.Text(m_nMarginX + 086.5, m_nMarginY + 013.0, "공", clr, 12, false, ""));
        // Receiver title is five characters, so its lines are 5 apart instead of 10 to fit between
        // +13 and +33.
        _win.Document.AddText(_win.Text(m_nMarginX + 086.5, m_nMarginY + 018.0, "급", clr, 12, false, ""));
        _win.Document.AddText(_win.Text(m_nMarginX + 086.5, m_nMarginY + 023.0, "받", clr, 12, false, ""));
        _win.Document.AddText(_win.Text(m_nMarginX + 086.5, m_nMarginY + 028.0, "는", clr, 12, false, ""));
        _win.Document.AddText(_win.Text(m_nMarginX + 086.5, m_nMarginY + 033.0, "자", clr, 12, false, ""));

        // Same field labels as the supplier block, moved right by 85.5.
        _win.Document.AddText(_win.Text(m_nMarginX + 091.0, m_nMarginY + 008.5, "등록", clr, 10, false, ""));
        _win.Document.AddText(_win.Text(m_nMarginX + 091.0, m_nMarginY + 012.0, "번호", clr, 10, false, ""));
        _win.Document.AddText(_win.Text(m_nMarginX + 091.0, m_nMarginY + 019.0, "상호", clr, 10, false, ""));
        _win.Document.AddText(_win.Text(m_nMarginX + 145.0, m_nMarginY + 017.0, "성", clr, 10, false, ""));
        _win.Document.AddText(_win.Text(m_nMarginX + 145.0, m_nMarginY + 021.0, "명", clr, 10, false, ""));
        _win.Document.AddText(_win.Text(m_nMarginX + 091.0, m_nMarginY + 027.5, "주소", clr, 10, false, ""));
        _win.Document.AddText(_win.Text(m_nMarginX + 091.0, m_nMarginY + 036.0, "업태", clr, 10, false, ""));
        _win.Document.AddText(_win.Text(m_nMarginX + 130.0, m_nMarginY + 034.0, "종", clr, 10, false, ""));
        _win.Document.AddText(_win.Text(m_nMarginX + 130.0, m_nMarginY + 038.0, "목", clr, 10, false, ""));

        // Headings of the item grid, each centred by hand in its column between the dividers drawn
        // above.
        _win.Document.AddText(_win.Text(m_nMarginX + 021.5, m_nMarginY + 044.0, "품    목  (규    격)", clr, 14, false, ""));
        _win.Document.AddText(_win.Text(m_nMarginX + 070.7, m_nMarginY + 044.0, "단위", clr, 14, false, ""));
        _win.Document.AddText(_win.Text(m_nMarginX + 081.0, m_nMarginY + 044.0, "수 량", clr, 14, false, ""));

        // Adds a small caption under the quantity heading that shows how the quantity is split; it
        // needs IsBoxQtyView and GVar.IsBoxUse, and GVar.IsBowlUse picks the longer caption,
        // placed 2 further left.
        if (m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse && !GVar.IsBowlUse)//박스만 사용
          _win.Document.AddBorder(_win.Border(m_nMarginX + 75, m_nMarginY + 47.5, 23.0, 4.25, "(박스/낱개/합계)", clr, 9, TextAlignment.Left, false, false, false, true, true, ""));

        else if (m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse && GVar.IsBowlUse)//박스+볼 사용
          _win.Document.AddBorder(_win.Border(m_nMarginX + 73, m_nMarginY + 47.5, 23.0, 4.25, "(박스/볼/낱개/합계)", clr, 9, TextAlignment.Left, false, false, false, true, true, ""));

        // Unit-price heading; with AddonMarsaYn, IsBoxQtyView and GVar.IsBoxUse all set, the same
        // split caption is also shown under this column.
        _win.Document.AddText(_win.Text(m_nMarginX + 095.3, m_nMarginY + 044.0, "단   가", clr, 14, false, ""));

        //애드온 사용 시 단가란에 박스수량 표시
        if (GVar.ConfigDB.AddonMarsaYn && m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse)
          _win.Document.AddBorder(_win.Border(m_nMarginX + 90.3, m_nMarginY + 47.5, 23.0, 4.25, "(박스/낱개/합계)", clr, 9, TextAlignment.Left, false, false, false, true, true, ""));

        // Amount heading between the +111 and +135 dividers.
        _win.Document.AddText(_win.Text(m_nMarginX + 117.0, m_nMarginY + 044.0, "금    액", clr, 14, false, ""));

        //비고
        if(m_receiptOptions.PrintVatRemarksType == 6)//바코드타입
        {
          // PrintVatRemarksType 6 turns the tax column into a barcode column; any other value
          // keeps the tax heading.
          _win.Document.AddText(_win.Text(m_nMarginX + 138.5, m_nMarginY + 044.0, "바 코 드", clr, 14, false, ""));
        }
        else
        {
          _win.Document.AddText(_win.Text(m_nMarginX + 138.5, m_nMarginY + 044.0, "세   액", clr, 14, false, ""));
        }

        //비고 합계 폼
        if (bHalfSumForm)
        {
          // bHalfSumForm changes only the last column heading, from remarks to total; no other
          // layout changes.
          _win.Document.AddText(_win.Text(m_nMarginX + 163.0, m_nMarginY + 044.0, "합   계", clr, 14, false, ""));
        }
        else
        {
          _win.Document.AddText(_win.Text(m_nMarginX + 163.0, m_nMarginY + 044.0, "비   고", clr, 14, false, ""));
        }

        _win.Document.AddText(_win.Text(m_nMarginX + 002.0, m_nMarginY + 114.5, "공 급", clr, 12, false, ""));
        _win.Document.AddText(_win.Text(m_nMarginX + 002.0, m_nMarginY + 118.5, "가 액", clr, 12, false, ""));

        _win.Document.AddText(_win.Text(m_nMarginX + 044.5, m_nMarginY + 114.5, "세", clr, 12, false, ""));
        _win.Document.AddText(_win.Text(m_nMarginX + 044.5, m_nMarginY + 118.5, "액", clr, 12, false, ""));

        _win.Document.AddText(_win.Text(m_nMarginX + 079.5, m_nMarginY + 114.5, "합", clr, 12, false, ""));
        _win.Document.AddText(_win.Text(m_nMarginX + 079.5, m_nMarginY + 118.5, "계", clr, 12, false, ""));

        // Smaller size 8 labels so they fit the narrower cells between +114.5 and +121.5 and
        // between +149 and +156.
        _win.Document.AddText(_win.Text(m_nMarginX + 115.0, m_nMarginY + 117.0, "전미수", clr, 8, false, ""));
        _win.Document.AddText(_win.Text(m_nMarginX + 149.5, m_nMarginY + 117.0, "미수금", clr, 8, false, ""));

        // Footer text goes at +123.5, just below the main box, and is left out when b_BottomMjView
        // is set.
        if (!b_BottomMjView)
        {
          if (i == 0)
          {
            // Supplier copy: the built-in two-part footer is used unless m_bSlipBottomMjYn is on
            // and m_SlipBottomMj_From is not empty, in which case that single text replaces it.
            if (m_bSlipBottomMjYn == false || m_SlipBottomMj_From == string.Empty)
            {
              _win.Document.AddText(_win.Text(m_nMarginX + 1.0, m_nMarginY + 123.5, "샘플소프트 http://www.vendor.example", clr, 14, false, ""));
              _win.Document.AddText(_win.Text(m_nMarginX + 121, m_nMarginY + 123.5, "천년경영(수발주관리) 문의:0000-0000 vendor.example", clr, 11, false, ""));
            }
            else
            {
              _win.Document.AddText(_win.Text(m_nMarginX + 1.0, m_nMarginY + 123.5, m_SlipBottomMj_From, clr, 11, false, ""));
            }
          }
          else
          {
            // Receiver copy follows the same rule, using m_SlipBottomMj_To as its custom footer.
            if (m_bSlipBottomMjYn == false || m_SlipBottomMj_To == string.Empty)
            {

              _win.Document.AddText(_win.Text(m_nMarginX + 1.0, m_nMarginY + 123.5, "샘플소프트 http://www.vendor.example", clr, 14, false, ""));
              _win.Document.AddText(_win.Text(m_nMarginX + 121, m_nMarginY + 123.5, "천년경영(수발주관리) 문의:0000-0000 vendor.example", clr, 11, false, ""));
            }
            else
            {
              _win.Document.AddText(_win.Text(m_nMarginX + 1.0, m_nMarginY + 123.5, m_SlipBottomMj_To, clr, 11, false, ""));
            }
          }
        }
      }
    }

  }
}
