/*
 * Renders receipts into a print preview window's document, either with the fixed half-sheet layout
 * or with a layout chosen by a DataRow, and also pads strings to a byte width. Both page builders
 * set the page count on the window, initialize its document, then walk each print data entry page
 * by page: clear the canvas, select the page by a running index, then draw form, watermark,
 * header, product rows and bottom in that order. The product drawer returns a row index that feeds
 * the next page's call, so pages must be drawn in sequence. In continuous mode every entry is
 * drawn once per sheet, and the page indexes from the first pass are handed to the window. The
 * half-sheet custom form draws up to two copies per page through shared top, middle and bottom
 * helpers on one option window, which it closes afterwards.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using DevExpress.Xpf.Printing;
using MjLib;

namespace J3Main.BaseClasses
{
    public partial class ReceiptPrint
    {
        /// <summary>
        /// 영수증 인쇄 - 고정양식 반절 인쇄
        /// </summary>
        /// <param name="_win"> Preview Window </param>
        /// <param name="_isDrawForm"> Form을 그릴지 (Form만 인쇄시) : 데이터는 출력되지 않는다. </param>
        /// <param name="_productLineNumber"> 품목 라인 수 </param>
        private void ReceiptPrintA4HalfSum(PrintPreviewWindow _win, bool _isDrawForm, int _productLineNumber = 15)
        {
            // The form-only flag and the page count are set on the window before
            // InitializeDocument is called.
            _win.m_bPrintBack = _isDrawForm;
            _win.m_PageCount = m_totalPageCount;

            // In continuous mode each entry is printed once per sheet, so the count is multiplied:
            // 2 pages with a sheet count of 3 gives 6.
            if (m_receiptOptions.IsContinuePrint)
                _win.m_PageCount = m_totalPageCount * m_receiptOptions.PrintSheetCount;

            _win.InitializeDocument();

            // Running page index across all entries and sheet passes; it picks the document page
            // and is never reset.
            int page = 0;
            foreach (var printData in m_printDataList)
            {
                int pagecount = printData.PageCount;
                // Row position returned by the product drawer; it restarts for each entry so that
                // entry's products begin at the first row.
                int totalpageIndex = 0;

                // Copies this entry's notice into the shared options object, where it stays until
                // the next entry overwrites it.
                if (m_receiptOptions.IsAskPrintNotice)
                {
                    m_receiptOptions.Notice = printData.Notice;
                    m_receiptOptions.NoticeColor = printData.NoticeColor;
                }

                if (m_receiptOptions.IsContinuePrint)
                {
                    for (int ii = 0; ii < m_receiptOptions.PrintSheetCount; ii++)
                    {
                        // Each later sheet pass restarts the product rows so the same products are
                        // drawn again from the top; the first pass already starts at 0.
                        if (ii > 0)
                            totalpageIndex = 0;
                        // These total flags are switched off before every sheet pass of continuous
                        // printing.
                        printData.Total.IsPrintDc = false;
                        printData.Total.IsPrintQty = false;
                        printData.Total.IsPrintReceive = false;

                        for (int i = 0; i < pagecount; i++)
                        {
                            _win.pageCanvas.Children.Clear();   // window hosting을 할 경우에만 필요
                            _win.Document.CurrentPageIndex = page;
                            Page dp = _win.Document.CurrentPage;

                            // Per page: form, watermark, header, products, then the bottom unless
                            // the stock-move flag is set; the product call's return value carries
                            // the row position into the next page.
                            ReceiptPrintA4HalfBigoForm(_win, i, pagecount - 1, true);
                            ReceiptPrintWatermark(_win, true, 12.5 + m_receiptOptions.marginY, 148);
                            ReceiptPrintA4HalfBigoHeader(_win, printData, i);
                            totalpageIndex = ReceiptPrintA4HalfBigoProduct(_win, printData, i, totalpageIndex, pagecount - 1, true);
                            if (!m_stockMove)
                                ReceiptPrintA4HalfBigoBottom(_win, printData, i);           // 하단 인쇄

                            // Only the first sheet pass records pages. Example: entry A with 2
                            // pages and 3 sheets fills pages 0 to 5 and records 0 and 1; entry B
                            // then starts at 6 and records 6 and 7.
                            if (ii == 0)
                                sPrintList.Add(page);   // 계속 적재

                            page++;
                        }
                    }
                }
                else
                {
                    // Without continuous mode each entry is drawn once, with the same per-page
                    // sequence.
                    for (int i = 0; i < pagecount; i++)
                    {
                        _win.pageCanvas.Children.Clear();   // window hosting을 할 경우에만 필요
                        _win.Document.CurrentPageIndex = page;
                        Page dp = _win.Document.CurrentPage;

                        ReceiptPrintA4HalfBigoForm(_win, i, pagecount - 1, true);
                        ReceiptPrintWatermark(_win, true, 12.5 + m_receiptOptions.marginY, 148);
                        ReceiptPrintA4HalfBigoHeader(_win, printData, i);
                        totalpageIndex = ReceiptPrintA4HalfBigoProduct(_win, printData, i, totalpageIndex, pagecount - 1, true);
                        if (!m_stockMove)
                            ReceiptPrintA4HalfBigoBottom(_win, printData, i);           // 하단 인쇄

                        page++;
                    }
                }
            }

            // The first-pass page indexes collected above are handed to the window.
            if (m_receiptOptions.IsContinuePrint)
            {
                _win.m_iContinue_Email_Pages = new int[] { sPrintList.Count };
                _win.m_iContinue_Email_Pages = sPrintList.ToArray();
            }

            // Called once, after every page has been filled.
            _win.DrawPage();
        }

        #region 커스텀 인쇄

        /// <summary>
        /// Fits text to a UTF-8 byte width: short text is padded with spaces, long text is cut at a
        /// character boundary and then partly refilled, with extra spaces added for non-ASCII
        /// characters. isLeftPad puts the padding on the left.
        /// </summary>
        private string KorPad(string text, int length, bool isLeftPad = false)
        {
            int totalpageIndex = 0;
            // A zero length returns an empty string at once; null text returns a run of spaces as
            // long as length.
            if (length == 0) return "";
            byte[] source;
            byte[] buff = new byte[length];
            // The buffer starts as all spaces, so any unused bytes on the padded side stay spaces.
            for (int ii = 0; ii < buff.Length; ii++)
                buff[ii] = System.Text.Encoding.UTF8.GetBytes(" ")[0];
            if (text == null) return System.Text.Encoding.UTF8.GetString(buff, 0, buff.Length);

            try
            {
                source = System.Text.Encoding.UTF8.GetBytes(text);
            }
            catch (Exception ex)
            {
                return "";
            }
            // Example: "ab" with length 5 gives "ab   ", or "   ab" when isLeftPad is true.
            if (source.Length <= length)
            {
                if (isLeftPad)
                    Array.Copy(source, 0, buff, length - source.Length, source.Length);
                else
                    Array.Copy(source, 0, buff, 0, source.Length);
            }
            else
            {
                // Steps back while the byte at the cut is a UTF-8 continuation byte (10xxxxxx).
                // Example: "가나" is 6 bytes; with length 4, source[4] is a continuation byte,
                // source[3] starts "나", so the cut is 3 and "가" is kept.
                int lastIndex = length;
                while (lastIndex > 0)
                {
                    if ((source[lastIndex] & (byte)0xC0) != (byte)0x80)
                        break;

                    lastIndex--;
                }
                // If the walk reaches 0 the buffer is empty; indexing the last character below
                // then throws, and the catch returns an empty string.
                buff = new byte[lastIndex];
                Array.Copy(source, 0, buff, 0, lastIndex);
            }

            try
            {
                string str = System.Text.Encoding.UTF8.GetString(buff, 0, buff.Length);
                var count = 0;
                if (source.Length > length)
                {
                    // At most two trailing spaces are dropped from the cut text.
                    if (str[str.Length - 1].Equals(' '))
                        str = str.Substring(0, str.Length - 1);
                    if (str[str.Length - 1].Equals(' '))
                        str = str.Substring(0, str.Length - 1);
                    // Counts characters above code 128; each such character allows one step of
                    // refilling below.
                    for (int i = 0; i < str.Length; i++)
                    {
                        if (Convert.ToInt32(str[i]) > 128)
                            count += 1;
                    }
                    // Appends the following characters of the original text, and a character above
                    // 128 uses two steps. Continuing "가" from "가나": count is 1, "나" is wide, it is
                    // appended and the loop ends, returning "가나".
                    for (int i = 0; i < count; i++)
                    {
                        if (Convert.ToInt32(text[str.Length]) > 128)
                            i++;
                        str = str + text[str.Length].ToString();
                        if (text.Length == str.Length)
                            break;
                    }
                }
                else
                {
                    // Text that fits gets one extra space per non-ASCII character beyond the
                    // first: "가나" with length 8 becomes 6 bytes plus 2 padding spaces, then 1 more
                    // space.
                    for (int i = 0; i < str.Length; i++)
                    {
                        if (Convert.ToInt32(str[i]) > 128)
                            count += 1;
                    }
                    for (int i = 0; i < count - 1; i++)
                        str = str + " ";
                }

                if (totalpageIndex % 3 == 1)
                    str = str + " ";
                else if (totalpageIndex % 3 == 2)
                    str = str + "  ";
                return str;
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// Byte-width padding in Encoding.Default. Short text is placed left- or right-aligned in a
        /// space-filled buffer, and long text is cut to exactly length bytes without leaving half
        /// of a two-byte character.
        /// </summary>
        private string KorPad_8cm(string text, int length, bool isLeftPad)
        {
            // A zero length gives an empty string; null text gives length spaces.
            if (length == 0) return "";
            byte[] source;
            byte[] buff = new byte[length];
            for (int ii = 0; ii < buff.Length; ii++)
                buff[ii] = Encoding.Default.GetBytes(" ")[0];
            if (text == null) return Encoding.Default.GetString(buff, 0, buff.Length);

            try
            {
                source = Encoding.Default.GetBytes(text);
            }
            catch (Exception ex)
            {
                return "";
            }
            // Same alignment rule as KorPad: isLeftPad puts the spaces before the text.
            if (source.Length <= length)
            {
                if (isLeftPad)
                    Array.Copy(source, 0, buff, length - source.Length, source.Length);
                else
                    Array.Copy(source, 0, buff, 0, source.Length);
            }
            else
            {
                // Counts the run of high-bit bytes that ends at the cut and treats them as pairs.
                // With four such bytes and length 3 the run is 3 (odd), so byte 2 becomes a space
                // and one whole character plus a space remains.
                int count = 0;
                for (int i = length - 1; i >= 0; i--)
                {
                    if ((source[i] & (byte)0x80) == 0)
                        break;

                    count += 1;
                }
                if (count % 2 == 1)
                    source[length - 1] = Encoding.Default.GetBytes(" ")[0];
                // Exactly length bytes are copied, so both the padded and the cut result span
                // length bytes before decoding.
                Array.Copy(source, 0, buff, 0, length);
            }

            try
            {
                return Encoding.Default.GetString(buff, 0, buff.Length);
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// 영수증 인쇄 - DataRow 양식 기준의 고정양식 반절 인쇄
        /// </summary>
        /// <param name="_win"> Preview Window </param>
        /// <param name="_isDrawForm"> Form을 그릴지 (Form만 인쇄시) : 데이터는 출력되지 않는다. </param>
        /// <param name="dr"> 영수증 정보 </param>
        private void ReceiptPrintCustom(PrintPreviewWindow _win, bool _isDrawForm, DataRow dr)
        {
            // The half-sheet custom form reads this flag back from the window when it decides
            // whether to shift the second copy down.
            _win.m_bPrintBack = _isDrawForm;
            _win.m_PageCount = m_totalPageCount;

            if (m_receiptOptions.IsContinuePrint)
                _win.m_PageCount = m_totalPageCount * m_receiptOptions.PrintSheetCount;

            _win.InitializeDocument();

            int page = 0;
            // Line count comes from r_type modulo 100: 1 gives 21, 2 gives 42, 3 gives 7, anything
            // else 15. Example: 102 gives 42 and takes the full-page branch; 3 gives 7 and takes
            // the half-sheet branch.
            var productLineNum = 15;    // 최대 품목 수
            if (GMod.ConvertToInt(dr["r_type"]) % 100 == 1)
                productLineNum = 21;
            else if (GMod.ConvertToInt(dr["r_type"]) % 100 == 2)
                productLineNum = 42;
            else if (GMod.ConvertToInt(dr["r_type"]) % 100 == 3)
                productLineNum = 7;

            // The position table is created only once, with its three columns, and reused on later
            // calls.
            if (m_dtPosition == null)
            {
                m_dtPosition = new DataTable();
                m_dtPosition.Columns.Add(new DataColumn("f_start_x", typeof(double)));
                m_dtPosition.Columns.Add(new DataColumn("f_end_x", typeof(double)));
                m_dtPosition.Columns.Add(new DataColumn("col_name", typeof(string)));
            }

            foreach (var printData in m_printDataList)
            {
                int pagecount = printData.PageCount;
                int totalpageIndex = 0;

                if (m_receiptOptions.IsAskPrintNotice)
                {
                    m_receiptOptions.Notice = printData.Notice;
                    m_receiptOptions.NoticeColor = printData.NoticeColor;
                }

                if (m_receiptOptions.IsContinuePrint)
                {
                    for (int ii = 0; ii < m_receiptOptions.PrintSheetCount; ii++)
                    {
                        if (ii > 0)
                            totalpageIndex = 0;
                        printData.Total.IsPrintDc = false;
                        printData.Total.IsPrintQty = false;
                        printData.Total.IsPrintReceive = false;

                        for (int i = 0; i < pagecount; i++)
                        {
                            _win.pageCanvas.Children.Clear();   // window hosting을 할 경우에만 필요
                            _win.Document.CurrentPageIndex = page;
                            Page dp = _win.Document.CurrentPage;

                            // Remainder 0 or 3 selects the half-sheet drawers with an offset
                            // watermark; every other value selects the full-page drawers, which
                            // also receive the line count.
                            if (GMod.ConvertToInt(dr["r_type"]) % 100 == 0 || GMod.ConvertToInt(dr["r_type"]) % 100 == 3)
                            {
                                ReceiptPrintA4HalfCustomForm(_win, dr, i, pagecount - 1);
                                ReceiptPrintWatermark(_win, true, 12.5 + m_receiptOptions.marginY, 148);
                                // top_type and bottom_type are cast straight to int, so those
                                // columns must hold int values, whereas r_type goes through
                                // GMod.ConvertToInt.
                                ReceiptPrintA4HalfHeader(_win, printData, i, (int)dr["top_type"]);
                                totalpageIndex = ReceiptPrintA4HalfCustomForm_Product(_win, printData, i, totalpageIndex, pagecount - 1, productLineNum);
                                if (!m_stockMove)
                                    ReceiptPrintA4HalfBottom(_win, printData, i, (int)dr["bottom_type"]);
                            }
                            else
                            {
                                ReceiptPrintA4AllCustomForm(_win, dr, i, pagecount - 1, productLineNum);
                                ReceiptPrintWatermark(_win, false, 0, 0);
                                ReceiptPrintA4AllHeader(_win, printData, i, (int)dr["top_type"]);
                                totalpageIndex = ReceiptPrintA4AllCustomForm_Product(_win, printData, productLineNum, i, totalpageIndex, pagecount - 1);
                                if (!m_stockMove)
                                    ReceiptPrintA4AllBottom(_win, printData, i, (int)dr["bottom_type"]);
                            }

                            // As in the fixed layout, only the first sheet pass records page
                            // indexes.
                            if (ii == 0)
                                sPrintList.Add(page);   // 계속 적재

                            page++;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < pagecount; i++)
                    {
                        _win.pageCanvas.Children.Clear();   // window hosting을 할 경우에만 필요
                        _win.Document.CurrentPageIndex = page;
                        Page dp = _win.Document.CurrentPage;

                        if (GMod.ConvertToInt(dr["r_type"]) % 100 == 0 || GMod.ConvertToInt(dr["r_type"]) % 100 == 3)
                        {
                            ReceiptPrintA4HalfCustomForm(_win, dr, i, pagecount - 1);
                            ReceiptPrintWatermark(_win, true, 12.5 + m_receiptOptions.marginY, 148);
                            // Only the non-continuous path checks OnlyPrintForm. When it is set,
                            // form and watermark are drawn, header, products and bottom are
                            // skipped, and the row position does not advance.
                            if (!printData.OnlyPrintForm)
                            {
                                ReceiptPrintA4HalfHeader(_win, printData, i, (int)dr["top_type"]);
                                totalpageIndex = ReceiptPrintA4HalfCustomForm_Product(_win, printData, i, totalpageIndex, pagecount - 1, productLineNum);
                                if (!m_stockMove)
                                    ReceiptPrintA4HalfBottom(_win, printData, i, (int)dr["bottom_type"]);
                            }
                        }
                        else
                        {
                            ReceiptPrintA4AllCustomForm(_win, dr, i, pagecount - 1, productLineNum);
                            ReceiptPrintWatermark(_win, false, 0, 0);
                            if (!printData.OnlyPrintForm)
                            {
                                ReceiptPrintA4AllHeader(_win, printData, i, (int)dr["top_type"]);
                                totalpageIndex = ReceiptPrintA4AllCustomForm_Product(_win, printData, productLineNum, i, totalpageIndex, pagecount - 1);
                                if (!m_stockMove)
                                    ReceiptPrintA4AllBottom(_win, printData, i, (int)dr["bottom_type"]);
                            }
                        }

                        page++;
                    }
                }
            }

            // The collected first-pass page indexes go to the window.
            if (m_receiptOptions.IsContinuePrint)
            {
                _win.m_iContinue_Email_Pages = new int[] { sPrintList.Count };
                _win.m_iContinue_Email_Pages = sPrintList.ToArray();
            }

            _win.DrawPage();
        }

        /// <summary>
        /// 영수증 인쇄 반절 - 고정양식을 사용하지 않는 경우
        /// </summary>
        /// <param name="_win"></param>
        /// <param name="dr"></param>
        /// <param name="_currentPageIndex"></param>
        /// <param name="_lastPageIndex"></param>
        private void ReceiptPrintA4HalfCustomForm(PrintPreviewWindow _win, DataRow dr, int _currentPageIndex, int _lastPageIndex)
        {
            // The first copy uses red and starts at the margin-adjusted origin; the second copy
            // switches to blue.
            Color mainColor = m_RedColor;
            double x = 18.5 + m_receiptOptions.marginX;
            double y = 12.5 + m_receiptOptions.marginY;
            // One option window serves both copies and is closed after the loop.
            ReceiptFormOptionWindow formWin = new ReceiptFormOptionWindow(_win);

            // PrintA4HalfPaperUpDown chooses the copies: 2 skips the first, 1 stops after the
            // first, and any other value draws both.
            for (int iFrom = 0; iFrom < 2; iFrom++)
            {
                if (iFrom == 0 && m_receiptOptions.PrintA4HalfPaperUpDown == 2)
                    continue;

                if (iFrom == 1 && m_receiptOptions.PrintA4HalfPaperUpDown == 1)
                    break;

                if (iFrom == 1 && m_receiptOptions.PrintA4HalfPaperUpDown != 1)
                {
                    // The second copy is moved down by 148 and a dashed separator is drawn at
                    // y+136, unless form-only printing is on and the mode is not 0; in that case
                    // it is drawn at the first copy's origin.
                    if (_win.m_bPrintBack == false || m_receiptOptions.PrintA4HalfPaperUpDown == 0)
                    {
                        for (double xs = 100; xs < _win.pageCanvas.Width - 619; xs += 100)
                        {
                            Line lineSp = new Line();

                            lineSp.X1 = PrintPreviewWindow.Mm2Pixel(0);
                            lineSp.Y1 = PrintPreviewWindow.Mm2Pixel(y + 136);
                            lineSp.X2 = PrintPreviewWindow.Mm2Pixel(_win.pageCanvas.Width - 619);
                            lineSp.Y2 = PrintPreviewWindow.Mm2Pixel(y + 136);
                            lineSp.Stroke = Brushes.Black;
                            lineSp.StrokeDashArray = System.Windows.Media.DoubleCollection.Parse("4, 3");
                            _win.Document.AddLine(lineSp);
                        }
                        y += 148;
                    }
                }
                if (iFrom == 1)
                    mainColor = m_BlueColor;
                // Top, middle and bottom helpers all receive the same x, y and color, so the y
                // shift above moves the whole second copy.
                ReceiptPrintCustomForm_Top(_win, x, y, mainColor, iFrom, formWin, GMod.ConvertToInt(dr["top_type"]), true);
                ReceiptPrintCustomForm_Middle(_win, x, y, mainColor, iFrom, formWin, dr, true, _currentPageIndex, _lastPageIndex, 0);
                ReceiptPrintCustomForm_Bottom(_win, x, y, mainColor, iFrom, formWin, GMod.ConvertToInt(dr["bottom_type"]), true);
            }
            formWin.Close();
        }

        #region A4 반절 커스텀 인쇄

        /// <summary>
        /// 출력물 공급자, 거래사 상단
        /// </summary>
        /// <param name="_win"></param>
        /// <param name="x">출력 시작 X좌표</param>
        /// <param name="y">출력 시작 Y좌표</param>
        /// <param name="mainColor">강조색</param>
        /// <param name="iFrom">0:공급자출력물,1:공급받는자(거래처)출력물</param>
        /// <param name="_formWin">formWin</param>
        /// <param name="_iTopType"></param>
        /// <param name="bHalf">A4양식반절출력여부</param>
        private void ReceiptPrintCustomForm_Top(PrintPreviewWindow _win, double x, double y, Color mainColor, int iFrom, ReceiptFormOptionWindow _formWin, int _iTopType, bool bHalf)
        {
            // The title is copied onto the option window before drawing. bHalf picks the half or
            // full top drawer and casts the type number to that drawer's enum; the half drawer is
            // also given 123.
            _formWin.m_Title = m_Title;
            if (bHalf)
            {
                _formWin.Draw_Receipt_A4Half_Top((ReceiptFormOptionWindow.FormType_HALF_Top)_iTopType, _win, x, y, mainColor, iFrom, _win.Document, 123);
            }
            else
            {
                _formWin.Draw_Receipt_A4ALL_Top((ReceiptFormOptionWindow.FormType_ALL_Top)_iTopType, _win, x, y, mainColor, _win.Document, false);
            }
        }

        #endregion

        #endregion
    }
}
