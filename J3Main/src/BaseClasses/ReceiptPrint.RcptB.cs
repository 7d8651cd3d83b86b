/*
 * Lays out receipt type B, a narrow slip with a title, customer and seller block, product rows and
 * a totals footer, for each PrintData in m_printDataList. It also lays out a paged half-A4
 * variant. m_bContorlCodePrint picks the output path for the whole run. When it is false, items
 * are added to the PrintPreviewWindow document at millimetre-style coordinates and the pages are
 * drawn at the end. When it is true, the same content goes line by line to ModSerialPrint as
 * padded text. The header, product and bottom steps must run in that order, because they pass
 * vertical positions through the shared fields m_dRCPTProductY and m_dRCPTBottomY.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Security.Cryptography;
using System.Windows.Controls;
using MjLib;
using System.IO.Compression;
using System.IO.Ports;
using System.Windows.Threading;
using System.Windows.Xps.Packaging;

namespace J3Main.BaseClasses
{
    public partial class ReceiptPrint
    {
        #region Form Method
        /// <summary>
        /// Drives one type-B receipt per PrintData. In preview mode each PrintData gets its own
        /// page, indexed by printIdx, and the document is set up once before the loop and drawn
        /// once after it. In serial mode each PrintData is wrapped in its own PrintInit/PrintEnd
        /// pair, and the window is never initialised or drawn.
        /// </summary>
        private void ReceiptPrintRCPT_B(PrintPreviewWindow _win, bool _isDrawForm)
        {
            // The page-back flag and page count must be set before InitializeDocument, which
            // builds the pages that the loop then selects by index.
            if(!m_bContorlCodePrint)
            {
                _win.m_bPrintBack = _isDrawForm;
                _win.m_PageCount = m_totalPageCount;
                _win.InitializeDocument();
            }

            
            int printIdx = 0;
            foreach (PrintData pData in m_printDataList)
            {
                if (!m_bContorlCodePrint)
                {
                    // Clearing the canvas and moving CurrentPageIndex makes the following
                    // AddText/AddBorder calls land on this PrintData's page rather than the
                    // previous one.
                    _win.pageCanvas.Children.Clear();
                    _win.Document.CurrentPageIndex = printIdx;
                    Page page = _win.Document.CurrentPage;
                }

                // Copies the per-slip notice into the shared options object so that the bottom
                // section, which reads m_receiptOptions.Notice, prints this slip's notice. The
                // value stays in the options after the loop ends.
                if (m_receiptOptions.IsAskPrintNotice)
                {
                    m_receiptOptions.Notice = pData.Notice;
                    m_receiptOptions.NoticeColor = pData.NoticeColor;
                }

                if (m_bContorlCodePrint)
                    ModSerialPrint.PrintInit();

                // Order matters here: the header sets m_dRCPTProductY, the product step reads it
                // and sets m_dRCPTBottomY, and the bottom step reads that.
                ReceiptPrintRCPT_B_Form_Header(_win, pData);
                ReceiptPrintRCPT_B_Product(_win, pData, 0, 0);
                // For stock moves only the header and product rows are printed; there is no
                // totals, notice or issue-time footer.
                if (!m_stockMove)
                {
                    ReceiptPrintRCPT_B_Bottom(_win, pData, 0);
                }

                // printIdx advances only in preview mode, so page N of the document holds the N-th
                // PrintData.
                if (m_bContorlCodePrint)
                    ModSerialPrint.PrintEnd();
                else
                    printIdx++;
            }

            if(!m_bContorlCodePrint)
                _win.DrawPage();
        }

        /// <summary>
        /// Writes the title, the recipient line, optional recipient phone lines, the deal date, and
        /// the seller name and phone, followed by the column header between two dashed rules. In
        /// preview mode it records in m_dRCPTProductY where product rows may begin.
        /// </summary>
        private void ReceiptPrintRCPT_B_Form_Header(PrintPreviewWindow _win, PrintData _data)
        {
            Color fontColor = Colors.Black;
            // Takes the first ten characters of DealdateTo and turns hyphens into dots, so
            // "yyyy-MM-dd ..." becomes "yyyy.MM.dd". A string shorter than ten characters makes
            // Substring throw.
            string DealDate = _data.DealdateTo.Substring(0, 10).Replace("-", ".");

            // Margins from the options shift the whole slip. With marginX = 0 and marginY = 0,
            // text starts at x = 4 and y = 5.
            double startX = 4 + m_receiptOptions.marginX;
            double startY = 5 + m_receiptOptions.marginY;

            FromInfo from = _data.From;
            ToInfo to = _data.To;

            bool isBold = m_receiptOptions.IsPrintRcptBold;

            if (!m_bContorlCodePrint)
            {
                // Title
                _win.Document.AddBorder(_win.Border(startX+1, startY, 70, 10, m_receiptOptions.ReceiptTypeTitle, fontColor, 14, TextAlignment.Center, isBold, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false));

                // Content
                string toCompAlias = m_receiptOptions.IsCustAbbreviation1 ? to.CompAlias : to.CompName;

                // The config value is parsed with int.Parse, so a non-numeric setting throws. A
                // missing setting defaults to "1", which selects Code2 below.
                cmbcust = int.Parse(m_cfgForm.GetValue("거래처코드", "1"));
                cmbcust = int.Parse(m_cfgForm.GetValue("거래처코드", "1"));

                string code = string.Empty;
                // The customer code is prefixed only when IsPrintCustCode2 is set. A config value
                // of 0 uses Code1 and any other value uses Code2. Without the option, only the
                // name or alias is printed.
                if (m_receiptOptions.IsPrintCustCode2 && cmbcust == 0)
                {
                    code = to.Code1 + " " + toCompAlias;
                }
                else if (m_receiptOptions.IsPrintCustCode2 && cmbcust != 0)
                {
                    code = to.Code2 + " " + toCompAlias;
                }
                else
                {
                    code = toCompAlias;
                }

                // The recipient text is padded or cut by KorPad_8cm to width 32 before the suffix
                // is appended, keeping the suffix at a steady position on the line.
                _win.Document.AddText(_win.Text(startX + 1, startY + 10, KorPad_8cm(code, 32, false) + " 귀하", fontColor, 14, isBold));

                // With phone lines, the block below sits 7 units lower than without them (date at
                // +25 instead of +18, last rule at +47 instead of +39). A PrintToTel value other
                // than 0, 1 or 2 still uses the lower layout but prints no phone lines.
                if (m_receiptOptions.IsPrintToTel)
                {
                    if (m_receiptOptions.PrintToTel == 0)
                    {
                        _win.Document.AddText(_win.Text(startX + 1, startY + 14, "전화번호: " + to.Telno, fontColor, 12, isBold));
                        _win.Document.AddText(_win.Text(startX + 1, startY + 18, "팩스번호: " + to.Faxno, fontColor, 12, isBold));
                    }
                    else if (m_receiptOptions.PrintToTel == 1)
                    {
                        _win.Document.AddText(_win.Text(startX + 1, startY + 14, "전화번호: " + to.Telno, fontColor, 12, isBold));
                        _win.Document.AddText(_win.Text(startX + 1, startY + 18, "휴대전화: " + to.Hpno, fontColor, 12, isBold));
                    }
                    else if (m_receiptOptions.PrintToTel == 2)
                    {
                        _win.Document.AddText(_win.Text(startX + 1, startY + 14, "휴대전화: " + to.Hpno, fontColor, 12, isBold));
                        _win.Document.AddText(_win.Text(startX + 1, startY + 18, "팩스번호: " + to.Faxno, fontColor, 12, isBold));
                    }

                    _win.Document.AddText(_win.Text(startX + 1, startY + 25, "일자 : " + DealDate, fontColor, 12));
                    _win.Document.AddText(_win.Text(startX + 1, startY + 30, "상호 : " + KorPad_8cm(from.CompName, 32, false), fontColor, 12, isBold));
                    _win.Document.AddText(_win.Text(startX + 1, startY + 35, "TEL  : " + from.Telno, fontColor, 12, false));
                    _win.Document.AddText(_win.Text(startX + 1, startY + 40, "-----------------------------------------------", fontColor, 13, isBold));
                    _win.Document.AddText(_win.Text(startX + 1, startY + 44, "상품명          수량 단위     단가         금액", fontColor, 12, isBold));
                    _win.Document.AddText(_win.Text(startX + 1, startY + 47, "-----------------------------------------------", fontColor, 13, isBold));

                    // Products start 3 below this value. With marginY = 0, that is y = 55 with
                    // phone lines and y = 47 without.
                    m_dRCPTProductY = startY + 47;
                }
                else
                {
                    _win.Document.AddText(_win.Text(startX + 1, startY + 18, "일자 : " + DealDate, fontColor, 12));
                    _win.Document.AddText(_win.Text(startX + 1, startY + 23, "상호 : " + KorPad_8cm(from.CompName, 32, false), fontColor, 12, isBold));
                    _win.Document.AddText(_win.Text(startX + 1, startY + 28, "TEL  : " + from.Telno, fontColor, 12, false));
                    _win.Document.AddText(_win.Text(startX + 1, startY + 32, "-----------------------------------------------", fontColor, 13, isBold));
                    _win.Document.AddText(_win.Text(startX + 1, startY + 36, "상품명          수량 단위     단가         금액", fontColor, 12, isBold));
                    _win.Document.AddText(_win.Text(startX + 1, startY + 39, "-----------------------------------------------", fontColor, 13, isBold));

                    m_dRCPTProductY = startY + 39;
                }
            }
            else
            {
                // The serial path always uses width 25 for the recipient and ignores the
                // customer-code option. The date and seller lines print whether or not phone lines
                // do.
                ModSerialPrint.PrintDrawText(m_receiptOptions.ReceiptTypeTitle, true, true, true);
                ModSerialPrint.PrintDrawText(" ", false, false, true);
                string toCompAlias = m_receiptOptions.IsCustAbbreviation1 ? to.CompAlias : to.CompName;
                ModSerialPrint.PrintDrawText(KorPad_8cm(toCompAlias, 25, false) + " 귀하", false, false, true);
                if (m_receiptOptions.IsPrintToTel)
                {
                    if (m_receiptOptions.PrintToTel == 0)
                    {
                        ModSerialPrint.PrintDrawText("전화번호: " + to.Telno, false, false, true);
                        ModSerialPrint.PrintDrawText("팩스번호: " + to.Faxno, false, false, true);
                    }
                    else if (m_receiptOptions.PrintToTel == 1)
                    {
                        ModSerialPrint.PrintDrawText("전화번호: " + to.Telno, false, false, true);
                        ModSerialPrint.PrintDrawText("휴대번호: " + to.Hpno, false, false, true);
                    }
                    else if (m_receiptOptions.PrintToTel == 2)
                    {
                        ModSerialPrint.PrintDrawText("휴대번호: " + to.Hpno, false, false, true);
                        ModSerialPrint.PrintDrawText("팩스번호: " + to.Faxno, false, false, true);
                    }
                }

                ModSerialPrint.PrintDrawText("일자 : " + DealDate, false, false, true);
                ModSerialPrint.PrintDrawText("상호 : " + KorPad_8cm(from.CompName, 32, false), false, false, true);
                ModSerialPrint.PrintDrawText("TEL  : " + from.Telno, false, false, true);
                ModSerialPrint.PrintDrawText("------------------------------------------", false, false, true);
                // Column headings are padded to widths 14, 5, 8 and 11 so they line up with the
                // padded fields the product rows send in serial mode.
                ModSerialPrint.PrintDrawText(KorPad_8cm("상품명", 14, false) + KorPad_8cm("수량", 5, false) + KorPad_8cm("단위", 8, false) + KorPad_8cm("단가", 11, false) + "금액", false, false, true);
                ModSerialPrint.PrintDrawText("------------------------------------------", false, false, true);
            }

        }
        /// <summary>
        /// Emits one row, or two rows when IsTwoLn is set, for each product from _startIndex to the
        /// end of ProductList, with no page break. In preview mode each row advances y by 4.25, and
        /// the final y is stored in m_dRCPTBottomY for the bottom section. The return value is
        /// always 0.
        /// </summary>
        private int ReceiptPrintRCPT_B_Product(PrintPreviewWindow _win, PrintData _data, int _pageIndex, int _startIndex)
        {
            Color fontColor = Colors.Black;

            double startX = 4 + m_receiptOptions.marginX;
            // Relies on the header having run first. In serial mode the y values are computed but
            // never used.
            double startY = m_dRCPTProductY + 3;

            string line = string.Empty;
            double marginLine = 4.25;
            bool isBold = m_receiptOptions.IsPrintRcptBold;

            for (int i = _startIndex; i < _data.ProductList.Count; i++)
            {
                ProductInfo product = _data.ProductList[i];

                // With the add-on enabled, the product with code 1 and that exact name is drawn in
                // red. The colour is reset to black at the end of each iteration, so it does not
                // spill onto later rows.
                if (GVar.ConfigDB.AddonMelsavia && product.Code == 1 && product.Name == "사용마일리지")
                {
                    fontColor = Colors.Red;
                }

                string name = string.Empty;
                if (m_receiptOptions.IsPrintDealSeq)
                {
                    // Sequence numbers are 1-based and two-digit. Index 0 gives "01 ", and index
                    // 99 and beyond gives three digits.
                    name += string.Format("{0:00} ", (i + 1));
                }
                name += product.Name;

                // The quantity is rounded half away from zero to the configured number of
                // decimals, then comma-formatted. For example, 2.5 with 0 decimals becomes "3",
                // and 1234 becomes "1,234".
                string qty = _win.SetComma((Math.Round(product.Qty, GVar.ConfigDB.OptQtyDecNum, MidpointRounding.AwayFromZero)).ToString());

                double price = 0.0;

                // Only for these two database users, and only when IsPriceADDVat is off, the unit
                // price is reduced by the VAT that GetAmtVatTot computes from it. VAT type 2 keeps
                // the price unchanged. In every other case the stored price is printed as is.
                if (GVar.Db.DbUser.Equals("quamevik") || GVar.Db.DbUser.Equals("nenaratest"))
                {
                    if (!m_receiptOptions.IsPriceADDVat)
                    {
                        double amt = 0.0, vat = 0.0, total = 0.0;

                        J3Main.DbObject.FnPrice.GetAmtVatTot(product.Price, (TaxType)product.Tax_type, (TaxCalculateType)_data.To.Cust_VATType, out amt, out vat, out total, 0, IsBizMode);

                        if (_data.To.Cust_VATType == 2)
                        {
                            price = product.Price;
                        }
                        else
                        {
                            price = product.Price - vat;
                        }
                    }
                    else
                    {
                        price = product.Price;
                    }
                }
                else
                {
                    price = product.Price;
                }

                string curPriceString = _win.SetComma((Math.Round(price, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero)).ToString());
                string unit = product.Unit;
                string totPrice = string.Empty;
                // The amount column shows product.Amount, plus product.Vat when IsAddVat is set.
                // For example, Amount 10000 with Vat 1000 prints "11,000" with 0 amount decimals.
                double curAmount = product.Amount;
                // A non-empty Norm is appended in parentheses after the name, so it counts toward
                // the padded name width below. Norm must not be null, because Equals is called on
                // it.
                if (!product.Norm.Equals(""))
                {
                    name += string.Format("({0})", product.Norm);
                }

                if (m_receiptOptions.IsAddVat)
                {
                    curAmount += product.Vat;
                }
                totPrice = _win.SetComma((Math.Round(curAmount, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero)).ToString());

                line = string.Empty;

                if (!m_bContorlCodePrint)
                {
                    // Two-line layout: the name takes a full-width row, then quantity, unit, price
                    // and amount go in separate right-aligned boxes on the next row, 4.25 lower.
                    // With the advance at the end of the block, each product uses 8.5 units.
                    if (m_receiptOptions.IsTwoLn)
                    {
                        _win.Document.AddBorder(_win.Border(startX+1, startY, 80, 8.5, KorPad_8cm(name, 42, false), fontColor, 12, TextAlignment.Left, isBold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false));

                        startY += marginLine;
                        _win.Document.AddBorder(_win.Border(startX + 16, startY, 12, 8.5, qty.PadLeft(4, ' '), fontColor, 12, TextAlignment.Right, isBold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                        if (m_receiptOptions.IsPrintUnit_Recipt)
                        {
                            _win.Document.AddBorder(_win.Border(startX + 24, startY, 12, 8.5, unit.PadLeft(5, ' '), fontColor, 12, TextAlignment.Right, isBold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                        }

                        // Price and amount are hidden on purchase slips unless the user may see
                        // buy prices. In the boxed layout a hidden column is simply not drawn.
                        if (m_receiptOptions.IsPrintPrice)
                            if (IsBizMode != BizMode.BUY || GVar.Auth.IsShowBuyPrice == true)
                                _win.Document.AddBorder(_win.Border(startX + 35, startY, 15, 8.5, curPriceString.PadLeft(9, ' '), fontColor, 12, TextAlignment.Right, isBold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false));

                        if (m_receiptOptions.IsPrintAmount)
                            if (IsBizMode != BizMode.BUY || GVar.Auth.IsShowBuyPrice == true)
                                _win.Document.AddBorder(_win.Border(startX + 52, startY, 15, 8.5, totPrice.PadLeft(9, ' '), fontColor, 12, TextAlignment.Right, isBold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false));

                    }
                    else
                    {
                        // One-line layout: fixed-width text of name 14, quantity 3, unit 5, price
                        // 8 and amount 10. PadLeft never truncates, so a longer value shifts every
                        // column to its right. Hidden unit or price columns are replaced by blanks
                        // to keep alignment; a hidden amount adds nothing, because it is the last
                        // column.
                        line = KorPad_8cm(name, 14, false);
                        line += qty.PadLeft(3, ' ');
                        if (m_receiptOptions.IsPrintUnit_Recipt)
                        {
                            line += unit.PadLeft(5, ' ');
                        }
                        else
                            line += "".PadLeft(5, ' ');
                        if (m_receiptOptions.IsPrintPrice)
                        {
                            if (IsBizMode != BizMode.BUY || GVar.Auth.IsShowBuyPrice == true)
                            {
                                line += curPriceString.PadLeft(8, ' ');
                            }
                            else
                                line += "".PadLeft(8, ' ');
                        }
                        else
                            line += "".PadLeft(8, ' ');
                        if (m_receiptOptions.IsPrintAmount)
                        {
                            if (IsBizMode != BizMode.BUY || GVar.Auth.IsShowBuyPrice == true)
                            {
                                line += totPrice.PadLeft(10, ' ');
                            }
                        }

                        _win.Document.AddBorder(_win.Border(startX + 1, startY, 75, 8.5, line, fontColor, 12, TextAlignment.Left, isBold, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                    }

                    // Advances y by 4.25 after each product. In the two-line layout this comes on
                    // top of the advance between the two rows.
                    startY += marginLine;
                }
                else
                {
                    // Serial output never prints the unit price. In the two-line form the quantity
                    // is padded to 17 so it lands under the numeric headings, since no name
                    // precedes it.
                    if (m_receiptOptions.IsTwoLn)
                    {
                        line = KorPad_8cm(name, 42, false);
                        ModSerialPrint.PrintDrawText(line, false, false, true);

                        line = "";
                        line += qty.PadLeft(17, ' ');
                        if (m_receiptOptions.IsPrintUnit_Recipt)
                        {
                            line += unit.PadLeft(5, ' ');
                        }
                        else
                            line += "".PadLeft(5, ' ');

                        if (m_receiptOptions.IsPrintAmount)
                        {
                            if (IsBizMode != BizMode.BUY || GVar.Auth.IsShowBuyPrice == true)
                            {
                                line += totPrice.PadLeft(10, ' ');
                            }
                        }
                        ModSerialPrint.PrintDrawText(line, false, false, true);
                    }
                    else
                    {
                        line = KorPad_8cm(name, 14, false);

                        line += qty.PadLeft(3, ' ');
                        if (m_receiptOptions.IsPrintUnit_Recipt)
                        {
                            line += unit.PadLeft(5, ' ');
                        }
                        else
                            line += "".PadLeft(5, ' ');

                        if (m_receiptOptions.IsPrintAmount)
                        {
                            if (IsBizMode != BizMode.BUY || GVar.Auth.IsShowBuyPrice == true)
                            {
                                line += totPrice.PadLeft(10, ' ');


                            }

                        }
                        ModSerialPrint.PrintDrawText(line, false, false, true);
                    }
                }

                if (GVar.ConfigDB.AddonMelsavia)
                {
                    fontColor = Colors.Black;
                }


            }

            // Records where the product block ended, whether or not any product rows were drawn.
            // With an empty list, or a _startIndex past the end, this is m_dRCPTProductY + 3.
            m_dRCPTBottomY = startY;

            return 0;
        }
        /// <summary>
        /// Prints the footer below m_dRCPTBottomY: an optional totals block, an optional slip
        /// remark, a dashed rule with the current time, the optional notice, and four blank rows.
        /// In preview mode, bottomYOffset accumulates the spacing of every row that is drawn, so
        /// later rows move up when earlier ones are skipped.
        /// </summary>
        private void ReceiptPrintRCPT_B_Bottom(PrintPreviewWindow _win, PrintData _data, int pageIndex)
        {
            Color fontColor = Colors.Black;

            double startX = 4 + m_receiptOptions.marginX;

            //bottom
            string totalValue = string.Empty;
            string line = string.Empty;
            double bottomYOffset = 2;
            bool isBold = m_receiptOptions.IsPrintRcptBold;


            bool isRecever;
            // A per-slip setting overrides the option: 1 forces the balance rows on, 2 forces them
            // off, and any other value falls back to IsPrintReceivable.
            if (_data.iPrintReceivableType == 1)
                isRecever = true;
            else if (_data.iPrintReceivableType == 2)
                isRecever = false;
            else
                isRecever = m_receiptOptions.IsPrintReceivable;

            bool isBeForeRecever = m_receiptOptions.IsPrintBeforeReceivable;

            string strTxt_JEONMISU_Title = string.Empty;

            // The whole totals block is skipped if total printing is off, or if this is a purchase
            // slip and the user may not see buy prices. In those cases the previous balance,
            // received and balance rows are suppressed too.
            if (m_receiptOptions.IsPrintTotalAmount)
            {
                if (IsBizMode != BizMode.BUY || GVar.Auth.IsShowBuyPrice == true)
                {
                    // The total is the sum of the net amount and VAT, rounded half away from zero.
                    // For example, Amount 20000 and Vat 2000 print as "22,000".
                    totalValue = _win.SetComma((Math.Round(_data.Total.Amount + _data.Total.Vat, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero)).ToString());
                    line = KorPad_8cm("매  출:", 11, false) + totalValue.PadLeft(27, ' ');

                    if (!m_bContorlCodePrint)
                    {
                        _win.Document.AddText(_win.Text(startX + 1, m_dRCPTBottomY + bottomYOffset, "-----------------------------------------------", fontColor, 13, isBold));
                        bottomYOffset += 3;
                        _win.Document.AddBorder(_win.Border(startX + 1, m_dRCPTBottomY + bottomYOffset, 20, 8.5, "매  출: ", fontColor, 12, TextAlignment.Left, isBold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                        _win.Document.AddBorder(_win.Border(startX + 42, m_dRCPTBottomY + bottomYOffset, 25.5, 8.5, totalValue.ToString(), fontColor, 12, TextAlignment.Right, isBold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                    }
                    else
                    {
                        ModSerialPrint.PrintDrawText("------------------------------------------", false, false, true);
                        ModSerialPrint.PrintDrawText(KorPad_8cm("매  출:", 14, false) + totalValue.PadLeft(27, ' '), false, false, true);

                    }

                    // The previous-balance, received and remaining-balance rows appear only on
                    // sales slips. On other slip types the totals block ends after the total row.
                    if (IsBizMode == BizMode.SALE)
                    {
                        // Preview spacing, traced with every row on and IsReceiveDC set: the rule
                        // is at 2, the total at 5, the previous balance at 10, received at 15, the
                        // discount at 20 and the balance at 25. The trailing +3 then leaves the
                        // offset at 28.
                        if (isRecever && isBeForeRecever)
                        {

                            bottomYOffset += 5;
                            string totalValueBeforeRecvbl = _win.SetComma((Math.Round(_data.Total.BeforeRecvbl, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero)).ToString());
                            line = KorPad_8cm("전미수:", 11, false) + totalValueBeforeRecvbl.PadLeft(27, ' ');

                            strTxt_JEONMISU_Title = "전미수: ";

                            if (!m_bContorlCodePrint)
                            {
                                _win.Document.AddBorder(_win.Border(startX + 1, m_dRCPTBottomY + bottomYOffset, 20, 8.5, strTxt_JEONMISU_Title, fontColor, 12, TextAlignment.Left, isBold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                                _win.Document.AddBorder(_win.Border(startX + 42, m_dRCPTBottomY + bottomYOffset, 25.5, 8.5, totalValueBeforeRecvbl.ToString(), fontColor, 12, TextAlignment.Right, isBold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                            }
                            else
                            {
                                ModSerialPrint.PrintDrawText(KorPad_8cm("전미수:", 14, false) + totalValueBeforeRecvbl.PadLeft(27, ' '), false, false, true);

                            }
                        }


                        if (m_receiptOptions.IsPrintReceive)
                        {
                            bottomYOffset += 5;

                            string totalValueRecvDC = _win.SetComma((Math.Round(_data.Total.ReceiveTotal, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero)).ToString());
                            string totalValueRecv = _win.SetComma((Math.Round(_data.Total.ReceiveAmount, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero)).ToString());
                            string totalValueDC = _win.SetComma((Math.Round(_data.Total.ReceiveDC, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero)).ToString());

                            // With IsReceiveDC, the receipt is split into the received amount and
                            // the discount on two rows. Without it, one row shows ReceiveTotal.
                            // Both variants use the slip's ReceiveTxtColor in preview mode.
                            if (m_receiptOptions.IsReceiveDC)
                            {
                                line = KorPad_8cm("입  금:", 11, false) + totalValueRecv.PadLeft(27, ' ');
                                if (!m_bContorlCodePrint)
                                {
                                    _win.Document.AddBorder(_win.Border(startX + 1, m_dRCPTBottomY + bottomYOffset, 20, 8.5, "입  금: ", _data.ReceiveTxtColor, 12, TextAlignment.Left, isBold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                                    _win.Document.AddBorder(_win.Border(startX + 42, m_dRCPTBottomY + bottomYOffset, 25.5, 8.5, totalValueRecv.ToString(), _data.ReceiveTxtColor, 12, TextAlignment.Right, isBold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                                }
                                else
                                {
                                    ModSerialPrint.PrintDrawText(KorPad_8cm("입  금:", 14, false) + totalValueRecv.PadLeft(27, ' '), false, false, true);

                                }

                                bottomYOffset += 5;
                                line = KorPad_8cm("입금할인:", 11, false) + totalValueDC.PadLeft(27, ' ');
                                if (!m_bContorlCodePrint)
                                {
                                    _win.Document.AddBorder(_win.Border(startX + 1, m_dRCPTBottomY + bottomYOffset, 20, 8.5, "입금할인: ", _data.ReceiveTxtColor, 12, TextAlignment.Left, isBold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                                    _win.Document.AddBorder(_win.Border(startX + 42, m_dRCPTBottomY + bottomYOffset, 25.5, 8.5, totalValueDC.ToString(), _data.ReceiveTxtColor, 12, TextAlignment.Right, isBold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                                }
                                else
                                {
                                    ModSerialPrint.PrintDrawText(KorPad_8cm("입금할인:", 14, false) + totalValueDC.PadLeft(27, ' '), false, false, true);

                                }
                            }
                            else
                            {
                                line = KorPad_8cm("입  금:", 11, false) + totalValueRecvDC.PadLeft(27, ' ');
                                if (!m_bContorlCodePrint)
                                {
                                    _win.Document.AddBorder(_win.Border(startX + 1, m_dRCPTBottomY + bottomYOffset, 20, 8.5, "입  금: ", _data.ReceiveTxtColor, 12, TextAlignment.Left, isBold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                                    _win.Document.AddBorder(_win.Border(startX + 42, m_dRCPTBottomY + bottomYOffset, 25.5, 8.5, totalValueRecvDC.ToString(), _data.ReceiveTxtColor, 12, TextAlignment.Right, isBold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                                }
                                else
                                {
                                    ModSerialPrint.PrintDrawText(KorPad_8cm("입  금:", 14, false) + totalValueRecvDC.PadLeft(27, ' '), false, false, true);

                                }
                            }
                        }

                        if (isRecever)
                        {
                            bottomYOffset += 5;

                            string totalValueRecvbl = _win.SetComma((Math.Round(_data.Total.Recvbl, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero)).ToString());

                            line = KorPad_8cm("총잔액:", 11, false) + totalValueRecvbl.PadLeft(27, ' ');
                            if (!m_bContorlCodePrint)
                            {
                                _win.Document.AddBorder(_win.Border(startX + 1, m_dRCPTBottomY + bottomYOffset, 20, 8.5, "총잔액: ", fontColor, 12, TextAlignment.Left, isBold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                                _win.Document.AddBorder(_win.Border(startX + 42, m_dRCPTBottomY + bottomYOffset, 25.5, 8.5, totalValueRecvbl.ToString(), fontColor, 12, TextAlignment.Right, isBold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false));

                            }
                            else
                            {
                                ModSerialPrint.PrintDrawText(KorPad_8cm("총잔액:", 14, false) + totalValueRecvbl.PadLeft(27, ' '), false, false, true);

                            }


                        }
                    }


                    bottomYOffset += 3;
                }
            }

            // The remark is right-aligned in a 25.5-wide box in preview mode. In serial mode it is
            // padded to 27 characters, but PadLeft does not cut longer text.
            if (m_receiptOptions.IsSlipBigo)
            {
                bottomYOffset += 2;
                string strBigo = "전표비고:";
                if (!m_bContorlCodePrint)
                {
                    _win.Document.AddBorder(_win.Border(startX + 1, m_dRCPTBottomY + bottomYOffset, 20, 8.5, strBigo, fontColor, 12, TextAlignment.Left, isBold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                    _win.Document.AddBorder(_win.Border(startX + 42.5, m_dRCPTBottomY + bottomYOffset, 25.5, 8.5, _data.SlipBigo, fontColor, 12, TextAlignment.Right, isBold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                }
                else
                {
                    ModSerialPrint.PrintDrawText(KorPad_8cm(strBigo, 14, false) + _data.SlipBigo.PadLeft(27, ' '), false, false, true);

                }

                bottomYOffset += 5;
            }

            // The timestamp is the moment of printing, not the deal date shown in the header.
            if (!m_bContorlCodePrint)
            {
                bottomYOffset += 2;
                _win.Document.AddText(_win.Text(startX+1, m_dRCPTBottomY + bottomYOffset, "-----------------------------------------------", fontColor, 13, isBold));
                bottomYOffset += 4;
                _win.Document.AddText(_win.Text(startX+1, m_dRCPTBottomY + bottomYOffset, "*발행일시: " + DateTime.Now.ToString("yyyy.MM.dd HH:mm"), fontColor, 12, isBold));
            }
            else
            {
                ModSerialPrint.PrintDrawText("------------------------------------------", false, false, true);
                ModSerialPrint.PrintDrawText("*발행일시: " + DateTime.Now.ToString("yyyy.MM.dd HH:mm"), false, false, true);
            }

            {
                
                if (!m_bContorlCodePrint)
                {
                    // Notice.Length is read directly, so a null notice throws. One copied from a
                    // PrintData through IsAskPrintNotice must therefore be non-null when
                    // IsUseNotice is set.
                    if (m_receiptOptions.IsUseNotice && m_receiptOptions.Notice.Length != 0)
                    {
                        bottomYOffset += 4;

                        _win.Document.AddText(_win.Text(startX + 1, m_dRCPTBottomY + bottomYOffset, "-----------------------------------------------", fontColor, 13, isBold));

                        // Splitting on the individual characters of NewLine with
                        // RemoveEmptyEntries treats CR and LF alike. It also drops blank lines, so
                        // "a\r\n\r\nb" gives two lines.
                        string[] arrResult = m_receiptOptions.Notice.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                        for (int l = 0; l < arrResult.Length; l++)
                        {
                            string tmpStr = arrResult[l];
                            // Wraps each notice line: KorPad_8cm takes a chunk of width 43, the
                            // chunk's trimmed text is removed from the remainder with Replace, and
                            // the rest is trimmed. The loop ends when the remainder is empty after
                            // trimming, or at once if the chunk is blank, so a blank chunk cannot
                            // repeat.
                            while (tmpStr != string.Empty)
                            {
                                bottomYOffset += 4;

                                string strNotici = KorPad_8cm(tmpStr, 43, false);
                                _win.Document.AddText(_win.Text(startX + 1, m_dRCPTBottomY + bottomYOffset, strNotici, fontColor, 12, isBold));

                                if (tmpStr.Length > 0)
                                {
                                    if (strNotici.Trim().Length == 0) tmpStr = string.Empty;
                                    else tmpStr = tmpStr.Replace(strNotici.Trim(), "");
                                }

                                tmpStr = tmpStr.Trim();
                            }
                        }
                    }
                }
                else
                {
                    if (m_receiptOptions.IsUseNotice && m_receiptOptions.Notice.Length != 0)
                    {
                        ModSerialPrint.PrintDrawText("------------------------------------------", false, false, true);

                        string[] arrResult = m_receiptOptions.Notice.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        // Serial output sends each notice line whole, without wrapping at a fixed
                        // width.
                        foreach( string aline in arrResult )
                        {
                            ModSerialPrint.PrintDrawText(aline, false, false, true);
                        }
                    }

                }
            }

            // Four blank rows, each one unit lower in preview mode, end the slip with empty space
            // below the last text on both paths.
            if (!m_bContorlCodePrint)
            {
                bottomYOffset++;
                _win.Document.AddText(_win.Text(startX + 1, m_dRCPTBottomY + bottomYOffset, " ", fontColor, 12, isBold));
                bottomYOffset++;
                _win.Document.AddText(_win.Text(startX + 1, m_dRCPTBottomY + bottomYOffset, " ", fontColor, 12, isBold));
                bottomYOffset++;
                _win.Document.AddText(_win.Text(startX + 1, m_dRCPTBottomY + bottomYOffset, " ", fontColor, 12, isBold));
                bottomYOffset++;
                _win.Document.AddText(_win.Text(startX + 1, m_dRCPTBottomY + bottomYOffset, " ", fontColor, 12, isBold));
            }
            else
            {
                ModSerialPrint.PrintDrawText(" ", false, false, true);
                ModSerialPrint.PrintDrawText(" ", false, false, true);
                ModSerialPrint.PrintDrawText(" ", false, false, true);
                ModSerialPrint.PrintDrawText(" ", false, false, true);
            }
        }
        /// <summary>
        /// Lays out the half-A4 variant, in preview mode only. Each PrintData may span PageCount
        /// pages, and every page gets the form, a watermark, the header, a slice of products and,
        /// unless it is a stock move, the bottom section. printIdx counts pages across all
        /// PrintData, so the document's pages run in sequence.
        /// </summary>
        private void ReceiptPrintA4Half_ChukSan(PrintPreviewWindow _win, bool _isDrawForm, int _productLineNumber = 15)
        {
            _win.m_bPrintBack = _isDrawForm;
            _win.m_PageCount = m_totalPageCount;
            _win.InitializeDocument();

            int printIdx = 0;

            foreach (PrintData pData in m_printDataList)
            {
                // startIndex restarts at 0 for each PrintData and is carried from page to page
                // inside it. The product step's return value becomes the next page's starting row,
                // so products continue where the previous page stopped.
                int realPageCount = pData.PageCount;
                int startIndex = 0;

                // As in the narrow receipt, the slip's notice is copied into the shared options
                // before any of its pages are drawn.
                if (m_receiptOptions.IsAskPrintNotice)
                {
                    m_receiptOptions.Notice = pData.Notice;
                    m_receiptOptions.NoticeColor = pData.NoticeColor;
                }

                for (int i = 0; i < realPageCount; i++)
                {
                    _win.pageCanvas.Children.Clear();
                    _win.Document.CurrentPageIndex = printIdx;
                    Page page = _win.Document.CurrentPage;

                    ReceiptPrintA4HalfForm_ChukSan(_win);
                    // The watermark's vertical position follows marginY (12.5 + marginY), so it
                    // shifts with the rest of the form.
                    ReceiptPrintWatermark(_win, true, 12.5 + m_receiptOptions.marginY, 148);
                    ReceiptPrintA4HalfHeader_ChukSan(_win, pData, i);
                    // Passes the current page index, the last page index (realPageCount - 1) and
                    // the per-page row limit (_productLineNumber, 15 by default) to the product
                    // step, which decides how many rows fit on this page.
                    startIndex = ReceiptPrintA4HalfProduct_ChukSan(_win, pData, i, startIndex, realPageCount - 1, _productLineNumber);

                    if (!m_stockMove)
                    {
                        ReceiptPrintA4HalfBottom_ChukSan(_win, pData, i);
                    }

                    printIdx++;
                }
            }

            // Draws every prepared page once, after all PrintData have been laid out.
            _win.DrawPage();
        }
        #endregion
    }
}
