/*
 * Draws the fixed background of a paper tax invoice (계산서 when _iFreeTaxForm is 1, otherwise 세금계산서)
 * on the current page of a PrintPreviewWindow: border, header box, supplier and recipient blocks,
 * the date and amount digit grid, the item table and the payment footer. Print_Background only
 * adds lines and captions to _wnd.Document; it writes no invoice values. Positions are millimetre
 * offsets from dLeftMargin and dUpMargin, which is why the dashed line passes them through
 * PrintPreviewWindow.Mm2Pixel. Its shape depends on iPrintType, iLoop, _sLaBType and
 * _iFreeTaxForm, and on the fields m_dLeftMargin, m_dUpMargin, m_iPaperStyle, m_sBankAccount and
 * b_BottomMjView.
 */
using System.ComponentModel;
using System.Data.SqlClient;
using System.Net.Mail;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfForms;
using Newtonsoft.Json;
using System.Windows.Markup;

namespace J3Main
{
    /// <summary>
    ///     ETaxV3ManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class ETaxV3ManageUC : MdiChildCommon, IComponentConnector
    {
        /// <summary>
        /// iLoop is the number of copies stacked on one page: 0 draws only the cut line and page
        /// number, 1 draws one form and 2 adds a second below it. With the defaults (iPrintType 1,
        /// iLoop 1) one red 공급자 보관용 copy is drawn.
        /// </summary>
        private void Print_Background(PrintPreviewWindow _wnd, int iPrintType = 1, int iLoop = 1, string _sLaBType = "", int _iFreeTaxForm = 0)
        {
            // The form colour: blue when iPrintType is 2 (the first copy is then labelled 공급받는자),
            // red for any other value. The second copy (i == 1) is switched to blue.
            var colorBlue = Colors.Blue;

            if (iPrintType == 2)
                colorBlue = Colors.Blue;
            else
                colorBlue = Colors.Red;


            // Base margins of the form in millimetres; m_dLeftMargin and m_dUpMargin are added
            // below so the whole form can be shifted to fit the printer.
            var dLeftMargin = 25.0;
            var dUpMargin = 8.0;
            // Vertical distance between the tops of the two copies. The form is 122 mm tall, so a
            // 148 mm step leaves a 26 mm gap between copies.
            var dManMargin = 148.0;

            // Every later coordinate is relative to these two values, so changing them moves the
            // whole drawing, including the second copy.
            dLeftMargin = dLeftMargin + m_dLeftMargin;
            dUpMargin = dUpMargin + m_dUpMargin;

            //x축 
            for (var dX = 100.0; dX < _wnd.pageCanvas.Width; dX = dX + 100.0)
            {
                // Dashed cut line at dUpMargin + 140 mm, from the page's left edge to dLeftMargin
                // + 185. It falls in the gap between the first copy's bottom (dUpMargin + 122) and
                // the second copy's top (dUpMargin + 148). dX only bounds the loop and is not used
                // in the coordinates.
                var ln_x1 = new Line();
                ln_x1.X1 = PrintPreviewWindow.Mm2Pixel(0);
                ln_x1.Y1 = PrintPreviewWindow.Mm2Pixel(dUpMargin + 140);
                ln_x1.X2 = PrintPreviewWindow.Mm2Pixel(dLeftMargin + 185);
                ln_x1.Y2 = PrintPreviewWindow.Mm2Pixel(dUpMargin + 140);
                ln_x1.Stroke = Brushes.Black;
                ln_x1.StrokeDashArray = DoubleCollection.Parse("4, 3");
                _wnd.Document.AddLine(ln_x1);
            }

            //페이지넘버 
            _wnd.Document.AddText(_wnd.Text(dLeftMargin, dUpMargin - 5, "페이지넘버 : " + (_wnd.Document.CurrentPageIndex + 1), colorBlue, 10));

            // Each pass draws one complete copy. Only i == 0 and i == 1 are told apart: i == 1
            // moves down by dManMargin and turns blue.
            for (var i = 0; i < iLoop; i++)
            {
                // dUpMargin is changed in place, so every later drawing in this pass, and in any
                // pass after it, uses the lowered top. Example: with m_dUpMargin 0, the second
                // copy's top border sits at 8 + 148 = 156 mm.
                if (i == 1)
                {
                    dUpMargin = dUpMargin + dManMargin;
                    colorBlue = Colors.Blue;
                }

                // The bank account line goes above the form's top border (dUpMargin - 5) and is
                // drawn only when m_sBankAccount is not empty.
                if (i == 1)
                {
                    // On the second copy it is plain text at the left edge, at the same height as
                    // the page number is on the first copy.
                    if (m_sBankAccount != "")
                        _wnd.Document.AddText(_wnd.Text(dLeftMargin, dUpMargin - 5, "계좌번호 : " + m_sBankAccount, colorBlue, 10));
                }
                else
                {
                    // On the first copy it appears only for iPrintType 2, right-aligned in a 60 mm
                    // box at dLeftMargin + 112, so it stays clear of the page number at the left.
                    if (iPrintType == 2 && m_sBankAccount != "")
                        _wnd.Document.AddBorder(_wnd.Border(dLeftMargin + 112.0, dUpMargin - 5, 60, 4, "계좌번호 : " + m_sBankAccount, colorBlue, 10, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                }

                //라인
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin, dUpMargin, dLeftMargin + 172.5, dUpMargin, colorBlue, 2));
                // Heavy outer frame, 172.5 mm wide and 122 mm tall; all other lines stay inside
                // it.
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin, dUpMargin + 122.0, dLeftMargin + 172.5, dUpMargin + 122.0, colorBlue, 2));
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin, dUpMargin, dLeftMargin, dUpMargin + 122.0, colorBlue, 2));
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 172.5, dUpMargin, dLeftMargin + 172.5, dUpMargin + 122.0, colorBlue, 2));

                // Top-right header box from x 147 to 172.5 and 13 mm high, split at 6.5 mm into
                // two rows. The lower row is cut into narrow cells at 151.5, 155.5, 164 and 168;
                // the upper row is cut once at 160.
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 147.0, dUpMargin, dLeftMargin + 147.0, dUpMargin + 13, colorBlue));
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 160.0, dUpMargin, dLeftMargin + 160.0, dUpMargin + 13, colorBlue));
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 147.0, dUpMargin + 6.5, dLeftMargin + 172.5, dUpMargin + 6.5, colorBlue));
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 151.5, dUpMargin + 6.5, dLeftMargin + 151.5, dUpMargin + 13, colorBlue));
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 155.5, dUpMargin + 6.5, dLeftMargin + 155.5, dUpMargin + 13, colorBlue));
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 164.0, dUpMargin + 6.5, dLeftMargin + 164.0, dUpMargin + 13, colorBlue));
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 168.0, dUpMargin + 6.5, dLeftMargin + 168.0, dUpMargin + 13, colorBlue));

                // Bottom of the title band; the supplier and recipient blocks start at this height
                // (13).
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin, dUpMargin + 13.0, dLeftMargin + 172.5, dUpMargin + 13.0, colorBlue));

                //문서명
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 1, dUpMargin + 8.5, "(별지 제11호 서식)", colorBlue, 10));
                // m_iPaperStyle 0 draws _sLaBType in black, followed by a fixed blue title. Any
                // other style draws one composed blue title whose x offset depends on its length.
                if (m_iPaperStyle == 0)
                {
                    // Centres the type prefix: the longer "수정 전자" starts at +12, any other
                    // _sLaBType (including empty) at +25. The fixed title always starts at +36.
                    if (_sLaBType == "수정 전자")
                        _wnd.Document.AddText(_wnd.Text(dLeftMargin + 12, dUpMargin + 3, _sLaBType, Colors.Black, 21, true));
                    else
                        _wnd.Document.AddText(_wnd.Text(dLeftMargin + 25.0, dUpMargin + 3, _sLaBType, Colors.Black, 21, true));

                    // The fixed title reads 계산서 for _iFreeTaxForm 1 and 세금계산서 otherwise, so the
                    // caller's prefix goes in front of either.
                    if (_iFreeTaxForm == 1)
                        _wnd.Document.AddText(_wnd.Text(dLeftMargin + 36.0, dUpMargin + 3, "계       산       서", colorBlue, 21, true)); //계산서
                    else
                        _wnd.Document.AddText(_wnd.Text(dLeftMargin + 36.0, dUpMargin + 3, "세  금  계  산  서", colorBlue, 21, true));
                }
                else
                {
                    // For the composed titles the x offset is chosen by text length: a longer
                    // title starts further left (18 or 29 for 수정 titles, 21 or 32 otherwise). This
                    // keeps each title ending near the "(" drawn at +83.5.
                    if (_iFreeTaxForm == 1)
                    {
                        if (_sLaBType == "수정 전자")
                            _wnd.Document.AddText(_wnd.Text(dLeftMargin + 29.0, dUpMargin + 3, "수 정 전 자 계  산  서", colorBlue, 21, true)); //계산서
                        else
                            _wnd.Document.AddText(_wnd.Text(dLeftMargin + 32.0, dUpMargin + 3, "전   자   계   산   서", colorBlue, 21, true)); //계산서
                    }
                    else
                    {
                        if (_sLaBType == "수정 전자")
                            _wnd.Document.AddText(_wnd.Text(dLeftMargin + 18.0, dUpMargin + 3, "수 정 전 자 세 금 계 산 서", colorBlue, 21, true));
                        else
                            _wnd.Document.AddText(_wnd.Text(dLeftMargin + 21.0, dUpMargin + 3, "전  자  세  금  계  산  서", colorBlue, 21, true));
                    }
                }

                // The bracketed copy label to the right of the title. Its closing ")" is placed at
                // +104.5 or +106.5 to match the width of the two-line text inside.
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 83.5, dUpMargin + 3, "(", colorBlue, 21, true));
                // First copy: 공급자 보관용, or 공급받는자 보관용 when iPrintType is 2. The second copy is
                // always 공급받는자 보관용, so a two-copy page holds both parties' copies.
                if (i == 0)
                {
                    if (iPrintType == 2)
                        _wnd.Document.AddText(_wnd.Text(dLeftMargin + 86.0, dUpMargin + 2, "공급받는자", colorBlue, 15));

                    else
                        _wnd.Document.AddText(_wnd.Text(dLeftMargin + 86.0, dUpMargin + 2, "공  급  자", colorBlue, 15));

                    _wnd.Document.AddText(_wnd.Text(dLeftMargin + 86.0, dUpMargin + 6.5, "보  관  용", colorBlue, 15));
                    _wnd.Document.AddText(_wnd.Text(dLeftMargin + 104.5, dUpMargin + 3, ")", colorBlue, 21, true));
                }
                else
                {
                    _wnd.Document.AddText(_wnd.Text(dLeftMargin + 86.0, dUpMargin + 2, "공급받는자", colorBlue, 15));
                    _wnd.Document.AddText(_wnd.Text(dLeftMargin + 85.8, dUpMargin + 6.5, "보   관   용", colorBlue, 15));
                    _wnd.Document.AddText(_wnd.Text(dLeftMargin + 106.5, dUpMargin + 3, ")", colorBlue, 21, true));
                }

                // Captions for the header box cells: 책번호 and 일련번호 on the left, 권 and 호 in the
                // upper row.
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 131.5, dUpMargin + 0.5, "책 번 호", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 131.5, dUpMargin + 7, "일련번호", colorBlue, 13.1));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 156.0, dUpMargin + 0.5, "권", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 168.5, dUpMargin + 0.5, "호", colorBlue, 14));

                //밑에 건 
                var dRowHe = 8.5;

                //공급자 라인 ==========================================
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 5.5, dUpMargin + 13, dLeftMargin + 84.5, dUpMargin + 13, colorBlue, 2));
                // The supplier block spans x 5.5 to 84.5. Its rows are 8.5 mm apart starting at
                // 13, and the rules at 13 and 30 are heavy so the first two rows stand out.
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 5.5, dUpMargin + 30, dLeftMargin + 84.5, dUpMargin + 30, colorBlue, 2));

                // Rows at 13, 21.5, 30 and 38.5 (13 + 8.5 × k for k = 0..3). The block ends at
                // 46.5, where the line drawn at +46.5 closes it.
                for (var k = 0; k < 4; k++)
                    _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 5.5, dUpMargin + 13 + dRowHe * k, dLeftMargin + 84.5, dUpMargin + 13 + dRowHe * k, colorBlue));

                // The same four row rules for the recipient block, which spans x 90 to 172.5.
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 90, dUpMargin + 13, dLeftMargin + 172.5, dUpMargin + 13, colorBlue, 2));
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 90, dUpMargin + 30, dLeftMargin + 172.5, dUpMargin + 30, colorBlue, 2));

                for (var k = 0; k < 4; k++)
                    _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 90, dUpMargin + 13 + dRowHe * k, dLeftMargin + 172.5, dUpMargin + 13 + dRowHe * k, colorBlue));

                // Full-width rule closing both party blocks; the date and amount section starts
                // below it.
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin, dUpMargin + 46.5, dLeftMargin + 172.5, dUpMargin + 46.5, colorBlue));
                // Heavy left and right edges over the first two supplier rows (13 to 30), matching
                // the heavy horizontals there.
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 5.5, dUpMargin + 13, dLeftMargin + 5.5, dUpMargin + 30.0, colorBlue, 2));
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 84.5, dUpMargin + 13, dLeftMargin + 84.5, dUpMargin + 30.0, colorBlue, 2));

                // The thin left edge of the block and the divider at 21.0 that separates the
                // caption column from the value column.
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 5.5, dUpMargin + 13, dLeftMargin + 5.5, dUpMargin + 46.5, colorBlue));
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 21.0, dUpMargin + 13, dLeftMargin + 21.0, dUpMargin + 46.5, colorBlue));

                // Cell for the 종목 caption inside the last row (38.3 to 46.5), between x 48.5 and
                // 53.
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 48.5, dUpMargin + 38.3, dLeftMargin + 48.5, dUpMargin + 46.5, colorBlue));
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 53.0, dUpMargin + 38.3, dLeftMargin + 53, dUpMargin + 46.5, colorBlue));


                // Cell for the 성명 caption in the second row (21.5 to 30), between x 59 and 63.5;
                // the "(인)" mark goes to its right at 79.5.
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 59.0, dUpMargin + 21.5, dLeftMargin + 59.0, dUpMargin + 30, colorBlue));
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 63.5, dUpMargin + 21.5, dLeftMargin + 63.5, dUpMargin + 30, colorBlue));

                // Right edge of the supplier block; the strip from 84.5 to 90 holds the vertical
                // 공급받는자 caption.
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 84.5, dUpMargin + 13, dLeftMargin + 84.5, dUpMargin + 46.5, colorBlue));

                //공급받는자 라인 ============================================
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 90, dUpMargin + 13, dLeftMargin + 90, dUpMargin + 30, colorBlue, 2));
                // The recipient block repeats the supplier grid about 85 mm to the right: 21
                // becomes 106, 48.5 becomes 133 and 59 becomes 144.
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 90, dUpMargin + 13, dLeftMargin + 90, dUpMargin + 46.5, colorBlue));

                // Caption column divider of the recipient block.
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 106, dUpMargin + 13, dLeftMargin + 106, dUpMargin + 46.5, colorBlue));

                // Recipient 종목 cell, matching the supplier's at 48.5 to 53.
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 133, dUpMargin + 38.3, dLeftMargin + 133, dUpMargin + 46.5, colorBlue));
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 137.5, dUpMargin + 38.3, dLeftMargin + 137.5, dUpMargin + 46.5, colorBlue));

                // Recipient 성명 cell, matching the supplier's at 59 to 63.5.
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 144, dUpMargin + 21.5, dLeftMargin + 144, dUpMargin + 30, colorBlue));
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 148.5, dUpMargin + 21.5, dLeftMargin + 148.5, dUpMargin + 30, colorBlue));
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 172.5, dUpMargin + 13, dLeftMargin + 172.5, dUpMargin + 46.5, colorBlue));

                //공급자 Text ==========================================
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 1, dUpMargin + 17, "공", colorBlue, 14));
                // The vertical caption 공급자 is drawn one syllable at a time down the 5.5 mm left
                // strip, 10 mm apart.
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 1, dUpMargin + 27, "급", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 1, dUpMargin + 37, "자", colorBlue, 14));

                // Row captions in the supplier's caption column. 상호/(법인명) and 사업장/주소 take two text
                // lines within one 8.5 mm row.
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 6.0, dUpMargin + 14.5, "등록번호", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 6.3, dUpMargin + 21.0, "상     호", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 6.7, dUpMargin + 25.0, "(법인명)", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 6.3, dUpMargin + 29.8, "사 업 장", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 6.7, dUpMargin + 33.8, "주    소", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 6.3, dUpMargin + 39.8, "업     태", colorBlue, 14));

                // The 성 and 명 syllables stacked in the narrow cell at 59.
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 59.3, dUpMargin + 21.0, "성", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 59.3, dUpMargin + 25.0, "명", colorBlue, 14));

                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 79.5, dUpMargin + 23.5, "(인)", colorBlue, 10));

                // 종 and 목 stacked in the 48.5 cell of the bottom row.
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 49.0, dUpMargin + 37.9, "종", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 49.0, dUpMargin + 41.9, "목", colorBlue, 14));

                //공급받은자 Text ==========================================
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 85.5, dUpMargin + 17, "공", colorBlue, 14));
                // 공급받는자 has five syllables, so they are spaced 5 mm apart instead of the
                // supplier's 10 to fit the same strip.
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 85.5, dUpMargin + 22.0, "급", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 85.5, dUpMargin + 27.0, "받", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 85.5, dUpMargin + 32.0, "는", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 85.5, dUpMargin + 37.0, "자", colorBlue, 14));

                // Recipient captions, shifted about 85 mm from the supplier's.
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 90.7, dUpMargin + 14.5, "등록번호", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 91.0, dUpMargin + 21, "상     호", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 91.4, dUpMargin + 25.0, "(법인명)", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 91.0, dUpMargin + 29.8, "사 업 장", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 91.4, dUpMargin + 33.8, "주    소", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 91.0, dUpMargin + 39.8, "업     태", colorBlue, 14));

                // Recipient 성명 and "(인)" positions.
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 144.2, dUpMargin + 21.0, "성", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 144.2, dUpMargin + 25.0, "명", colorBlue, 14));

                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 167.0, dUpMargin + 23.5, "(인)", colorBlue, 10));

                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 133.5, dUpMargin + 37.9, "종", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 133.5, dUpMargin + 41.9, "목", colorBlue, 14));

                //===========
                if (_iFreeTaxForm == 1)
                {
                    // Heavy top and bottom rules of the date/amount band (46.5 to 64). For the 계산서
                    // form they stop at 85.5 because there is no tax column; the 세금계산서 form
                    // extends them to 127.6 to cover the tax digits.
                    _wnd.Document.AddLine(_wnd.Line(dLeftMargin, dUpMargin + 46.5, dLeftMargin + 85.5, dUpMargin + 46.5, colorBlue, 2));
                    _wnd.Document.AddLine(_wnd.Line(dLeftMargin, dUpMargin + 64, dLeftMargin + 85.5, dUpMargin + 64, colorBlue, 2));
                }
                else
                {
                    _wnd.Document.AddLine(_wnd.Line(dLeftMargin, dUpMargin + 46.5, dLeftMargin + 127.6, dUpMargin + 46.5, colorBlue, 2));
                    _wnd.Document.AddLine(_wnd.Line(dLeftMargin, dUpMargin + 64, dLeftMargin + 127.6, dUpMargin + 64, colorBlue, 2));
                }

                // The sub-rule at 51 separates the band's headings (작성, 공급가액, 세액) from the digit
                // captions below.
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin, dUpMargin + 51, dLeftMargin + 172.5, dUpMargin + 51, colorBlue));

                // The rule at 55 separates the digit captions from the digit cells and stops where
                // the digit grid ends.
                if (_iFreeTaxForm == 1)
                    _wnd.Document.AddLine(_wnd.Line(dLeftMargin, dUpMargin + 55, dLeftMargin + 85.5, dUpMargin + 55, colorBlue));
                else
                    _wnd.Document.AddLine(_wnd.Line(dLeftMargin, dUpMargin + 55, dLeftMargin + 127.6, dUpMargin + 55, colorBlue));

                // Thin full-width rule at 64, on top of the heavy one, so it also reaches across
                // the 비고 area.
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin, dUpMargin + 64, dLeftMargin + 172.5, dUpMargin + 64, colorBlue));

                // Year, month and day cells of 작성 at 0 to 9.5, 9.5 to 18 and 18 to 26.5.
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 9.5, dUpMargin + 51, dLeftMargin + 9.5, dUpMargin + 64, colorBlue));
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 18, dUpMargin + 51, dLeftMargin + 18, dUpMargin + 64, colorBlue));

                // 26.5 closes the date cells. 39 separates the 공란수 cell from the first amount
                // digit.
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 26.5, dUpMargin + 46.5, dLeftMargin + 26.5, dUpMargin + 64, colorBlue));
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 39, dUpMargin + 51, dLeftMargin + 39, dUpMargin + 64, colorBlue));
                // The spacing of the digit cells, in millimetres.
                dRowHe = 4.2;

                //날짜===============================
                if (_iFreeTaxForm == 1)
                {
                    // The 계산서 form has only the supply amount digits: ticks at x = 43.5 + 4.2 × k
                    // for k = 0..10. k = 10 gives 43.5 + 42 = 85.5, the end of the band.
                    for (var k = 0; k < 11; k++)
                    {
                        // That last tick runs up to 46.5, so it also splits the heading row; the
                        // other ticks start at 51, below the headings.
                        if (k == 10)
                            _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 43.5 + dRowHe * k, dUpMargin + 46.5, dLeftMargin + 43.5 + dRowHe * k, dUpMargin + 64, colorBlue));
                        else
                            _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 43.5 + dRowHe * k, dUpMargin + 51, dLeftMargin + 43.5 + dRowHe * k, dUpMargin + 64, colorBlue));
                    }

                    // Heavy right edge of the 계산서 band; 비고 fills the space to its right.
                    _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 85.5, dUpMargin + 46.5, dLeftMargin + 85.5, dUpMargin + 64, colorBlue, 2));
                }
                else
                {
                    // For the 세금계산서 form the grid continues for the tax digits: k = 0..20. k = 10
                    // gives 85.5 (end of the supply amount) and k = 20 gives 43.5 + 84 = 127.5,
                    // about the heavy edge drawn at 127.6.
                    for (var k = 0; k < 21; k++)
                    {
                        // k = 10 and k = 20 run the full height from 46.5, splitting the heading
                        // row into 공급가액, 세액 and 비고.
                        if (k == 10 || k == 20)
                            _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 43.5 + dRowHe * k, dUpMargin + 46.5, dLeftMargin + 43.5 + dRowHe * k, dUpMargin + 64, colorBlue));
                        else
                            _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 43.5 + dRowHe * k, dUpMargin + 51, dLeftMargin + 43.5 + dRowHe * k, dUpMargin + 64, colorBlue));
                    }

                    // Heavy right edge of the tax digits; 비고 fills the area from 127.6 to 172.5.
                    _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 127.6, dUpMargin + 46.5, dLeftMargin + 127.6, dUpMargin + 64, colorBlue, 2));
                }

                // Date captions for the three cells drawn at 0, 9.5 and 18.
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 6.3, dUpMargin + 46.2, "작     성", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 2.8, dUpMargin + 50.4, "년", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 11.7, dUpMargin + 50.4, "월", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 20.0, dUpMargin + 50.4, "일", colorBlue, 14));

                // 11 digit captions from 백 (hundred billions) down to 일 (units) head the supply
                // amount cells. Each sits about 4.2 mm after the last, following the tick spacing.
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 40.0, dUpMargin + 46.2, "공     급     가     액", colorBlue, 14));
                // The 공란수 cell is the one between 26.5 and 39.
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 27.5, dUpMargin + 50.4, "공란수", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 39.4, dUpMargin + 50.4, "백", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 43.8, dUpMargin + 50.4, "십", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 48.0, dUpMargin + 50.4, "억", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 52.2, dUpMargin + 50.4, "천", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 56.4, dUpMargin + 50.4, "백", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 60.6, dUpMargin + 50.4, "십", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 65.0, dUpMargin + 50.4, "만", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 69.2, dUpMargin + 50.4, "천", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 73.3, dUpMargin + 50.4, "백", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 77.4, dUpMargin + 50.4, "십", colorBlue, 14));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 81.4, dUpMargin + 50.4, "일", colorBlue, 14));


                //세액 계산서
                if (_iFreeTaxForm == 1)
                {
                    // With no tax column, the 비고 heading is centred over the wider area right of
                    // 85.5.
                    _wnd.Document.AddText(_wnd.Text(dLeftMargin + 110, dUpMargin + 46.2, "비                        고", colorBlue, 14));
                }
                else
                {
                    // Ten tax digit captions from 십 (ten billions) down to 일, one column narrower
                    // than the supply amount, followed by the 세액 and 비고 headings.
                    _wnd.Document.AddText(_wnd.Text(dLeftMargin + 85.8, dUpMargin + 50.4, "십", colorBlue, 14));
                    _wnd.Document.AddText(_wnd.Text(dLeftMargin + 90.0, dUpMargin + 50.4, "억", colorBlue, 14));
                    _wnd.Document.AddText(_wnd.Text(dLeftMargin + 94.2, dUpMargin + 50.4, "천", colorBlue, 14));
                    _wnd.Document.AddText(_wnd.Text(dLeftMargin + 98.5, dUpMargin + 50.4, "백", colorBlue, 14));
                    _wnd.Document.AddText(_wnd.Text(dLeftMargin + 102.5, dUpMargin + 50.4, "십", colorBlue, 14));
                    _wnd.Document.AddText(_wnd.Text(dLeftMargin + 106.8, dUpMargin + 50.4, "만", colorBlue, 14));
                    _wnd.Document.AddText(_wnd.Text(dLeftMargin + 111.0, dUpMargin + 50.4, "천", colorBlue, 14));
                    _wnd.Document.AddText(_wnd.Text(dLeftMargin + 115.2, dUpMargin + 50.4, "백", colorBlue, 14));
                    _wnd.Document.AddText(_wnd.Text(dLeftMargin + 119.3, dUpMargin + 50.4, "십", colorBlue, 14));
                    _wnd.Document.AddText(_wnd.Text(dLeftMargin + 123.3, dUpMargin + 50.4, "일", colorBlue, 14));
                    _wnd.Document.AddText(_wnd.Text(dLeftMargin + 96.5, dUpMargin + 46.2, "세          액", colorBlue, 14));
                    _wnd.Document.AddText(_wnd.Text(dLeftMargin + 140.0, dUpMargin + 46.2, "비          고", colorBlue, 14));
                }

                //==============
                dRowHe = 8.5;
                // Item table: a 4 mm heading row (64 to 68) and five item rows 8.5 mm tall (68,
                // 76.5, 85, 93.5, 102, 110.5).
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin, dUpMargin + 68, dLeftMargin + 172.5, dUpMargin + 68, colorBlue));
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin, dUpMargin + 76.5, dLeftMargin + 172.5, dUpMargin + 76.5, colorBlue));
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin, dUpMargin + 85, dLeftMargin + 172.5, dUpMargin + 85, colorBlue));
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin, dUpMargin + 93.5, dLeftMargin + 172.5, dUpMargin + 93.5, colorBlue));
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin, dUpMargin + 102, dLeftMargin + 172.5, dUpMargin + 102, colorBlue));
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin, dUpMargin + 110.5, dLeftMargin + 172.5, dUpMargin + 110.5, colorBlue));
                // Rule at 114.5 splits the payment footer into a caption row and a value row. It
                // stops at 133.5 because the last cell holds one two-line text.
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin, dUpMargin + 114.5, dLeftMargin + 133.5, dUpMargin + 114.5, colorBlue));

                // Item columns: 월일 (0 to 10.9), 품목/규격 (to 63.5), 단위 (to 72), 수량 (to 89.7), 단가 (to
                // 115), 공급가액 (to 143), then 세액 or 비고 to the right edge.
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 10.9, dUpMargin + 64, dLeftMargin + 10.9, dUpMargin + 110.5, colorBlue));
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 63.5, dUpMargin + 64, dLeftMargin + 63.5, dUpMargin + 110.5, colorBlue));
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 72.0, dUpMargin + 64, dLeftMargin + 72.0, dUpMargin + 110.5, colorBlue));
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 89.7, dUpMargin + 64, dLeftMargin + 89.7, dUpMargin + 110.5, colorBlue));
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 115, dUpMargin + 64, dLeftMargin + 115, dUpMargin + 110.5, colorBlue));
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 143, dUpMargin + 64, dLeftMargin + 143, dUpMargin + 110.5, colorBlue));

                // Payment footer cells every 26.5 mm (0, 26.5, 53, 79.5, 106) for 합계금액, 현금, 수표, 어음
                // and 외상미수금, with the last cell from 133.5 to 172.5.
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 26.5, dUpMargin + 110.5, dLeftMargin + 26.5, dUpMargin + 122, colorBlue));
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 53, dUpMargin + 110.5, dLeftMargin + 53, dUpMargin + 122, colorBlue));
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 79.5, dUpMargin + 110.5, dLeftMargin + 79.5, dUpMargin + 122, colorBlue));
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 106, dUpMargin + 110.5, dLeftMargin + 106, dUpMargin + 122, colorBlue));
                _wnd.Document.AddLine(_wnd.Line(dLeftMargin + 133.5, dUpMargin + 110.5, dLeftMargin + 133.5, dUpMargin + 122, colorBlue));

                //===============================
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 2, dUpMargin + 63.7, "월일", colorBlue, 13));
                // Headings are drawn at 63.7, just above the 64 rule, so they fall into the 4 mm
                // heading row.
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 23.6, dUpMargin + 63.7, "품   목   /   규   격", colorBlue, 13));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 64.4, dUpMargin + 63.7, "단위", colorBlue, 13));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 76.2, dUpMargin + 63.7, "수  량", colorBlue, 13));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 96.0, dUpMargin + 63.7, "단     가", colorBlue, 13));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 120.3, dUpMargin + 63.7, "공 급 가 액", colorBlue, 13));

                // The last item column is headed 비고 on the 계산서 form and 세액 otherwise, matching the
                // band above.
                if (_iFreeTaxForm == 1)
                    _wnd.Document.AddText(_wnd.Text(dLeftMargin + 150.3, dUpMargin + 63.7, "비       고", colorBlue, 13));    //비고
                else
                    _wnd.Document.AddText(_wnd.Text(dLeftMargin + 150.3, dUpMargin + 63.7, "세       액", colorBlue, 13));    //세액


                // Footer captions, one per 26.5 mm cell.
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 4.5, dUpMargin + 110.1, "합 계 금 액", colorBlue, 13));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 32.3, dUpMargin + 110.1, "현       금", colorBlue, 13));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 58.8, dUpMargin + 110.1, "수       표", colorBlue, 13));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 85.2, dUpMargin + 110.1, "어       음", colorBlue, 13));
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 109.1, dUpMargin + 110.1, "외 상 미 수 금", colorBlue, 13));
                // The sentence in the last footer cell is drawn with a gap between 금액을 and 함.
                _wnd.Document.AddText(_wnd.Text(dLeftMargin + 136.0, dUpMargin + 113.5, "이 금액을           함.", colorBlue, 14));

                // The two footer lines under the form (at 122, just below the frame) are drawn
                // only while b_BottomMjView is false.
                if (!b_BottomMjView)
                {
                    _wnd.Document.AddText(_wnd.Text(dLeftMargin + 2.0, dUpMargin + 122, "예제소프트 http://vendor.example", colorBlue, 14));
                    _wnd.Document.AddText(_wnd.Text(dLeftMargin + 107.8, dUpMargin + 122, "천년경영(수발주관리) 문의:0000-0000 vendor.example", colorBlue, 11));
                }
            }
        }
    }
}
