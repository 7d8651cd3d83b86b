/*
 * Builds A4 receipt pages in a print preview window. ReceiptPrintA4AllLine walks every slip in
 * m_printDataList and every page of it, clears the canvas and picks the document page by a running
 * counter, then calls the form, watermark, header, product and bottom drawers in that order.
 * ReceiptPrintA4AllForm draws the fixed grid, captions and footer from a margin-shifted origin.
 * ReceiptPrintA4HalfBigoBottom places the amount cells for one or two half-sheet copies. The
 * methods share m_receiptOptions and the window's page state, and the product index returned for
 * one page is fed into the call for the next page.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Printing;
using MjLib;
using Binding = System.Windows.Data.Binding;
using System.Linq;
using System.Windows;





namespace J3Main.BaseClasses {
    public partial class ReceiptPrint {

        #region A4용지 프린트(코드일자, 품목/규격, 수량)





        /// <summary>
        /// Fills the amount row of a half-A4 slip for one page. The per-customer or configured
        /// currency prefix goes before each amount. Up to two copies are drawn, upper and lower,
        /// and option checks decide which copies appear, on which page, and which amounts.
        /// </summary>
        private void ReceiptPrintA4HalfBigoBottom(PrintPreviewWindow _win, PrintData _data, int pageIndex) {
            // 총액 인쇄
            if (m_receiptOptions.IsPrintTotalAmount) {
                Color fontColor = Colors.Black;

                // Every amount cell is an offset from this origin, so marginX and marginY shift
                // all cells together.
                double x = 18.5 + m_receiptOptions.marginX;
                double y = 12.5 + m_receiptOptions.marginY;

                // 화폐 기호
                string currencyUnit = string.Empty;
                // Only a positive converted customer code allows the per-customer currency lookup
                // below.
                int iTo_Code = GMod.ConvertToInt(_data.To.Code);

                // The per-customer currency comes from the customers table as returned. The
                // configured Unit is trimmed and gets one trailing space. When neither applies, or
                // Unit is blank after trimming, the prefix stays empty.
                if (m_receiptOptions.UnitCust && iTo_Code > 0) {
                    string strSql = "SELECT currency_unit FROM customers where code=" + iTo_Code.ToString();
                    currencyUnit = GVar.Db.ExecuteScalar(strSql);
                } else if (!m_receiptOptions.Unit.TrimEnd().Equals(string.Empty)) {
                    currencyUnit = m_receiptOptions.Unit.TrimEnd() + " ";
                }

                bool isPrintReceivable;
                // The slip's own setting wins. Type 1 forces receivables on and type 2 forces them
                // off. Any other value uses the global IsPrintReceivable option.
                if (_data.iPrintReceivableType == 1) { //인쇄
                    isPrintReceivable = true;
                } else if (_data.iPrintReceivableType == 2) { //미인쇄
                    isPrintReceivable = false;
                } else {
                    isPrintReceivable = m_receiptOptions.IsPrintReceivable;
                }
                // The previous-receivable cell also needs isPrintReceivable. Both switches must be
                // on.
                bool isPrintBeforeReceivable = m_receiptOptions.IsPrintBeforeReceivable;

                // Two passes, one per half sheet. PrintA4HalfPaperUpDown 1 draws only the upper
                // copy, because pass 1 breaks. Mode 2 skips pass 0 and draws only the lower copy.
                // Other modes draw both copies.
                for (int workCount = 0; workCount < 2; workCount++) {
                    if (workCount == 0 && m_receiptOptions.PrintA4HalfPaperUpDown == 2) {
                        continue;
                    }
                    if (workCount == 1 && m_receiptOptions.PrintA4HalfPaperUpDown == 1) {
                        break;
                    }
                    // The lower copy moves down 148. Mode 0 always moves it. Other modes except 1
                    // move it only when m_bPrintBack is false; otherwise it is drawn at the
                    // unshifted y. Example with zero margins and mode 0: the upper row sits at
                    // 12.5 + 114.5 = 127 and the lower row at 160.5 + 114.5 = 275.
                    if (workCount == 1 && m_receiptOptions.PrintA4HalfPaperUpDown != 1 && (m_receiptOptions.PrintA4HalfPaperUpDown == 0 || !_win.m_bPrintBack)) {
                        y = y + 148;
                    }

                    // PrintTotalAmountType 0 limits amounts to the first page and 1 limits them to
                    // the last page; other values print on every page. With PageCount 3 and type
                    // 1, only pageIndex 2 gets amounts. A rejected page breaks before drawing
                    // either copy.
                    if (m_receiptOptions.PrintTotalAmountType == 0 && pageIndex != 0) {
                        break;
                    }
                    if (m_receiptOptions.PrintTotalAmountType == 1 && pageIndex != _data.PageCount - 1) {
                        break;
                    }

                    // The grand total is Amount + Vat, rounded to OptAmtDecNum places with
                    // midpoints away from zero. It is skipped when it sums to zero unless
                    // IsShowZeroAmount is set. Example: 10000 + 1000 prints the prefix followed by
                    // SetComma applied to 11000.
                    if (m_receiptOptions.IsShowZeroAmount || (_data.Total.Amount + _data.Total.Vat) != 0) {
                        // Amounts appear only in sale mode or when the user may see buy prices.
                        // Otherwise the total cell stays blank.
                        if (IsBizMode == BizMode.SALE || GVar.Auth.IsShowBuyPrice) {
                            string strValue = currencyUnit;
                            strValue += _win.SetComma(Math.Round(_data.Total.Amount + _data.Total.Vat, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                            // With AddonBrinelix1937Yn on and the customer's NoPrintAmt equal to
                            // 1, the cell is still drawn but with empty text. Every amount below
                            // repeats this rule.
                            if (GVar.ConfigDB.AddonBrinelix1937Yn && _data.To.NoPrintAmt == 1) { strValue = string.Empty; }
                            // Cells share the row at y + 114.5: supply at x + 12, VAT at x + 47.5,
                            // total at x + 86.5, previous receivable at x + 122.5, receivable at x
                            // + 156.
                            _win.Document.AddBorder(_win.Border(x + 86.5, y + 114.5, 27, 8.5, strValue, fontColor, m_receiptOptions.BottomFontSize, TextAlignment.Right, true, false, false, true, true));
                        }
                    }
                    // The supply and VAT cells need IsPrintSupplyPriceVat plus the same sale-mode
                    // or buy-price permission as the total. Each cell checks its own zero rule.
                    if (m_receiptOptions.IsPrintSupplyPriceVat) {
                        if (IsBizMode == BizMode.SALE || GVar.Auth.IsShowBuyPrice) {
                            if (m_receiptOptions.IsShowZeroAmount || _data.Total.Amount != 0) {
                                string strValue = currencyUnit + _win.SetComma(Math.Round(_data.Total.Amount, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                                if (GVar.ConfigDB.AddonBrinelix1937Yn && _data.To.NoPrintAmt == 1) { strValue = string.Empty; }
                                _win.Document.AddBorder(_win.Border(x + 12, y + 114.5, 30.5, 8.5, strValue, fontColor, m_receiptOptions.BottomFontSize, TextAlignment.Right, true, false, false, true, true));
                            }
                            if (m_receiptOptions.IsShowZeroAmount || _data.Total.Vat != 0) {
                                if (IsBizMode == BizMode.SALE || GVar.Auth.IsShowBuyPrice) {
                                    string strValue = currencyUnit + _win.SetComma(Math.Round(_data.Total.Vat, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                                    if (GVar.ConfigDB.AddonBrinelix1937Yn && _data.To.NoPrintAmt == 1) { strValue = string.Empty; }
                                    _win.Document.AddBorder(_win.Border(x + 47.5, y + 114.5, 30, 8.5, strValue, fontColor, m_receiptOptions.BottomFontSize, TextAlignment.Right, true, false, false, true, true));
                                }
                            }
                        }
                    }
                    // Receivable cells ignore the sale-mode or buy-price permission. They depend
                    // only on the slip or global receivable switch and the zero rule.
                    if (isPrintReceivable) {
                        // 이전 미입금액
                        if ((m_receiptOptions.IsShowZeroAmount || _data.Total.BeforeRecvbl != 0) && isPrintBeforeReceivable) {
                            string strValue = currencyUnit + _win.SetComma(Math.Round(_data.Total.BeforeRecvbl, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                            if (GVar.ConfigDB.AddonBrinelix1937Yn && _data.To.NoPrintAmt == 1) { strValue = string.Empty; }
                            _win.Document.AddBorder(_win.Border(x + 122.5, y + 114.5, 25.5, 8.5, strValue, fontColor, m_receiptOptions.BottomFontSize, TextAlignment.Right, true, false, false, true, true));
                        }

                        // 미입금액
                        if (m_receiptOptions.IsShowZeroAmount || _data.Total.Recvbl != 0) {
                            // The current receivable prints whenever receivables are on, even when
                            // the previous-receivable cell is turned off.
                            string strValue = currencyUnit + _win.SetComma(Math.Round(_data.Total.Recvbl, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                            if (GVar.ConfigDB.AddonBrinelix1937Yn && _data.To.NoPrintAmt == 1) { strValue = string.Empty; }
                            _win.Document.AddBorder(_win.Border(x + 156, y + 114.5, 26.5, 8.5, strValue, fontColor, m_receiptOptions.BottomFontSize, TextAlignment.Right, true, false, false, true, true));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the whole preview document. _isDrawForm is stored as m_bPrintBack, which the form
        /// drawer reads when choosing the last column caption. The page count is set before
        /// InitializeDocument, and DrawPage runs once after every page has been drawn.
        /// </summary>
        private void ReceiptPrintA4AllLine(PrintPreviewWindow _win, bool _isDrawForm, int _productLineNumber) {
            _win.m_bPrintBack = _isDrawForm;
            _win.m_PageCount = m_totalPageCount;

            if (m_receiptOptions.IsContinuePrint) {
                // Continuous print repeats each slip PrintSheetCount times, so the page total is
                // multiplied. Example: 3 pages × 2 sheets = 6 pages.
                _win.m_PageCount = m_totalPageCount * m_receiptOptions.PrintSheetCount;
            }
            _win.InitializeDocument();

            // nPageCnt is the position across all slips and copies. It selects CurrentPageIndex
            // and must advance exactly once per drawn page to stay within m_PageCount.
            int nPageCnt = 0;
            foreach (var _data in m_printDataList) {
                int pageCount = _data.PageCount;
                // productIndex carries the product position from one page of a slip to the next.
                // It is reset for every slip.
                int productIndex = 0;

                // The slip's notice overwrites the shared option, so ReceiptPrintA4AllForm sees
                // this slip's notice. The last slip's notice remains in m_receiptOptions after the
                // loop.
                if (m_receiptOptions.IsAskPrintNotice) {
                    m_receiptOptions.Notice = _data.Notice;
                    m_receiptOptions.NoticeColor = _data.NoticeColor;
                }

                if (m_receiptOptions.IsContinuePrint) {
                    #region 연속인쇄

                    // Each copy redraws all pages of the slip, one after another.
                    for (int printCount = 0; printCount < m_receiptOptions.PrintSheetCount; printCount++) {
                        // A later copy restarts at the first product. The first copy already
                        // starts at 0.
                        if (printCount > 0) productIndex = 0;
                        // These Total flags are reset to false before each copy, so every copy
                        // starts in the same state.
                        _data.Total.IsPrintDc = false;
                        _data.Total.IsPrintQty = false;
                        _data.Total.IsPrintReceive = false;
                        for (int pageIndex = 0; pageIndex < pageCount; pageIndex++) {
                            // The canvas is cleared per page so drawings from the previous page do
                            // not carry over.
                            _win.pageCanvas.Children.Clear();
                            _win.Document.CurrentPageIndex = nPageCnt;
                            var page = _win.Document.CurrentPage;
                            //------------------------------이곳부터 출력 필요한 form/content 내용을 Draw---------------------------------//

                            // 상단줄
                            ReceiptPrintA4AllForm(_win, pageIndex, pageCount - 1, _productLineNumber);

                            // 워터마크
                            ReceiptPrintWatermark(_win);

                            // A form-only slip gets the grid and watermark but no customer,
                            // product or bottom content.
                            if (!_data.OnlyPrintForm) {
                                // 거래처 정보
                                ReceiptPrintA4AllHeader(_win, _data, pageIndex);

                                // 제품 정보
                                productIndex = ReceiptPrintA4AllProduct(_win, _data, _productLineNumber, pageIndex, productIndex, pageCount-1);

                                // Stock-move printing skips the bottom section.
                                if (!m_stockMove) {
                                    // 아래줄
                                    ReceiptPrintA4AllBottom(_win, _data, pageIndex, 0);
                                }
                            }
                            // Only the first copy's page positions are recorded. Example: a 2-page
                            // slip printed twice from position 0 records 0 and 1; pages 2 and 3
                            // are not recorded.
                            if (printCount == 0) { sPrintList.Add(nPageCnt); }
                            nPageCnt++;
                            //------------------------------이곳에서 출력 필요한 form/content 내용을 Draw---------------------------------//
                        }
                    }

                    #endregion
                } else {
                    #region 정상인쇄

                    // Normal print draws each page once and records no page list.
                    for (int pageIndex = 0; pageIndex < pageCount; pageIndex++) {
                        _win.pageCanvas.Children.Clear();
                        _win.Document.CurrentPageIndex = nPageCnt;
                        var page = _win.Document.CurrentPage;
                        //------------------------------이곳부터 출력 필요한 form/content 내용을 Draw---------------------------------//

                        // 상단줄
                        ReceiptPrintA4AllForm(_win, pageIndex, pageCount - 1, _productLineNumber);
                        // 워터마크
                        ReceiptPrintWatermark(_win);

                        if (!_data.OnlyPrintForm) {
                            // 거래처 정보
                            ReceiptPrintA4AllHeader(_win, _data, pageIndex);

                            // 제품 정보
                            productIndex = ReceiptPrintA4AllProduct(_win, _data, _productLineNumber, pageIndex, productIndex, pageCount - 1);

                            if (!m_stockMove) {
                                // 아래줄
                                ReceiptPrintA4AllBottom(_win, _data, pageIndex, 0);
                            }
                        }
                        // The counter advances per page across slips, so the second slip's first
                        // page follows the first slip's last page.
                        nPageCnt++;
                        //------------------------------이곳에서 출력 필요한 form/content 내용을 Draw---------------------------------//
                    }
                    #endregion
                }
                
            }

            // 연속인쇄 이 메일발송용
            if (m_receiptOptions.IsContinuePrint) {
                // The recorded first-copy pages go to the window as m_iContinue_Email_Pages.
                _win.m_iContinue_Email_Pages = new int[sPrintList.Count];
                _win.m_iContinue_Email_Pages = sPrintList.ToArray();
            }
            // All pages are drawn before the window renders them.
            _win.DrawPage();
        }

        /// <summary>
        /// Draws the fixed A4 form for one page: the frame, date and party blocks, product rows,
        /// column dividers, captions, remarks and totals strip. The notice setting and the 42-line
        /// option change the lower rows, and several options change the captions.
        /// </summary>
        private void ReceiptPrintA4AllForm(PrintPreviewWindow _win, int _currentPageIndex, int _lastPageIndex, int _productLineNumber) {

            // Every form line and caption uses this one color. Only the optional 42-line sub-lines
            // are black.
            Color colorNavy = m_BlueColor;

            // The form's origin is 13 and 25 plus the margins. The date box extends 4 above it, to
            // y - 4.
            double x = 13d + m_receiptOptions.marginX;
            double y = 25d + m_receiptOptions.marginY;

            // 비고 사용 체크
            bool useNotice = false;
            // The notice band needs the option and a non-empty notice. In last-page mode it shows
            // only when _currentPageIndex equals _lastPageIndex, for example page 2 of 3.
            // Otherwise it shows only on page 0.
            if (m_receiptOptions.IsUseNotice && !string.IsNullOrEmpty(m_receiptOptions.Notice)) {
                if (m_receiptOptions.IsLastPageUseNoticeView) {
                    useNotice = (_currentPageIndex == _lastPageIndex);
                } else if (_currentPageIndex == 0) {
                    useNotice = true;
                }
            }

            // 테두리
            _win.Document.AddLine(_win.Line(x, y + 8, x + 184.5, y + 8, colorNavy, 2 ) );
            // The outer frame runs from y + 8 to y + 254 and is 184.5 wide. The date cell above it
            // is separate.
            _win.Document.AddLine(_win.Line(x, y + 254, x + 184.5, y + 254, colorNavy, 2 ) );
            _win.Document.AddLine(_win.Line(x, y + 8, x, y + 254, colorNavy, 2 ) );
            _win.Document.AddLine(_win.Line(x + 184.5, y + 8, x + 184.5, y + 254, colorNavy, 2 ) );

            // 일자
            _win.Document.AddLine(_win.Line(x + 64, y - 4, x + 119, y - 4, colorNavy, 1 ) );
            // The title box spans x + 64 to x + 119, from y - 4 to y + 7. The title text is placed
            // inside it at x + 68.
            _win.Document.AddLine(_win.Line(x + 64, y + 7, x + 119, y + 7,  colorNavy, 1 ) );
            _win.Document.AddLine(_win.Line(x + 64, y - 4, x + 64, y + 7, colorNavy, 1 ) );
            _win.Document.AddLine(_win.Line(x + 119, y - 4, x + 119, y + 7,  colorNavy, 1 ) );
            // The date label cell spans x to x + 63. Its divider at x + 11 separates the label
            // from the value.
            _win.Document.AddLine(_win.Line(x, y, x + 63, y, colorNavy, 2 ) );
            _win.Document.AddLine(_win.Line(x, y, x, y + 8, colorNavy, 2 ) );
            _win.Document.AddLine(_win.Line(x + 63, y, x + 63, y + 8, colorNavy, 2 ) );
            _win.Document.AddLine(_win.Line(x + 11, y, x + 11, y + 8, colorNavy, 1 ) );

            // 공급자
            _win.Document.AddLine(_win.Line(x + 5, y + 16.5, x + 85.5, y + 16.5, colorNavy, 1 ) );
            // Supplier rows fall every 8.5 from y + 8 to y + 42. The short verticals split off the
            // name and item sub-cells.
            _win.Document.AddLine(_win.Line(x + 5, y + 25, x + 85.5, y + 25, colorNavy, 1 ) );
            _win.Document.AddLine(_win.Line(x + 5, y + 33.5, x + 85.5, y + 33.5, colorNavy, 1 ) );
            _win.Document.AddLine(_win.Line(x + 5, y + 8, x + 5, y + 42, colorNavy, 1 ) );
            _win.Document.AddLine(_win.Line(x + 11, y + 8, x + 11, y + 42, colorNavy, 1 ) );
            _win.Document.AddLine(_win.Line(x + 58, y + 16.5, x + 58, y + 25, colorNavy, 1 ) );
            _win.Document.AddLine(_win.Line(x + 64, y + 16.5, x + 64, y + 25, colorNavy, 1 ) );
            _win.Document.AddLine(_win.Line(x + 39, y + 33.5, x + 39, y + 42, colorNavy, 1 ) );
            _win.Document.AddLine(_win.Line(x + 45, y + 33.5, x + 45, y + 42, colorNavy, 1 ) );

            // 공급받는자
            _win.Document.AddLine(_win.Line(x + 90.5, y + 16.5, x + 184.5, y + 16.5, colorNavy, 1 ) );
            // The recipient block mirrors the supplier block from x + 90.5 to the right edge.
            _win.Document.AddLine(_win.Line(x + 90.5, y + 25, x + 184.5, y + 25, colorNavy, 1 ) );
            _win.Document.AddLine(_win.Line(x + 90.5, y + 33.5, x + 184.5, y + 33.5, colorNavy, 1 ) );
            _win.Document.AddLine(_win.Line(x + 85.5, y + 8, x + 85.5, y + 42, colorNavy, 1 ) );
            _win.Document.AddLine(_win.Line(x + 90.5, y + 8, x + 90.5, y + 42, colorNavy, 1 ) );
            _win.Document.AddLine(_win.Line(x + 96.5, y + 8, x + 96.5, y + 42, colorNavy, 1 ) );
            _win.Document.AddLine(_win.Line(x + 143.5, y + 16.5, x + 143.5, y + 25, colorNavy, 1 ) );
            _win.Document.AddLine(_win.Line(x + 149.5, y + 16.5, x + 149.5, y + 25, colorNavy, 1 ) );
            _win.Document.AddLine(_win.Line(x + 128.5, y + 33.5, x + 128.5, y + 42, colorNavy, 1 ) );
            _win.Document.AddLine(_win.Line(x + 134.5, y + 33.5, x + 134.5, y + 42, colorNavy, 1 ) );

            //라인
            _win.Document.AddLine(_win.Line(x, y + 42, x + 184.5, y + 42, colorNavy, 1 ) );

            #region 상세 테두리
            // Product row lines fall every 8.5 from y + 50.5 to y + 212, which makes 20 lines. The
            // header row sits between y + 42 and y + 50.5.
            _win.Document.AddLine(_win.Line(x, y + 50.5, x + 184.5, y + 50.5, colorNavy, 1 ));
            _win.Document.AddLine(_win.Line(x, y + 59, x + 184.5, y + 59, colorNavy, 1 ));
            _win.Document.AddLine(_win.Line(x, y + 67.5, x + 184.5, y + 67.5, colorNavy, 1 ));
            _win.Document.AddLine(_win.Line(x, y + 76, x + 184.5, y + 76, colorNavy, 1 ));
            _win.Document.AddLine(_win.Line(x, y + 84.5, x + 184.5, y + 84.5, colorNavy, 1 ));
            _win.Document.AddLine(_win.Line(x, y + 93, x + 184.5, y + 93, colorNavy, 1 ));
            _win.Document.AddLine(_win.Line(x, y + 101.5, x + 184.5, y + 101.5, colorNavy, 1 ));
            _win.Document.AddLine(_win.Line(x, y + 110, x + 184.5, y + 110, colorNavy, 1 ));
            _win.Document.AddLine(_win.Line(x, y + 118.5, x + 184.5, y + 118.5, colorNavy, 1 ));
            _win.Document.AddLine(_win.Line(x, y + 127, x + 184.5, y + 127, colorNavy, 1 ));
            _win.Document.AddLine(_win.Line(x, y + 135.5, x + 184.5, y + 135.5, colorNavy, 1 ));
            _win.Document.AddLine(_win.Line(x, y + 144, x + 184.5, y + 144, colorNavy, 1 ));
            _win.Document.AddLine(_win.Line(x, y + 152.5, x + 184.5, y + 152.5, colorNavy, 1 ));
            _win.Document.AddLine(_win.Line(x, y + 161, x + 184.5, y + 161, colorNavy, 1 ));
            _win.Document.AddLine(_win.Line(x, y + 169.5, x + 184.5, y + 169.5, colorNavy, 1 ));
            _win.Document.AddLine(_win.Line(x, y + 178, x + 184.5, y + 178, colorNavy, 1 ));
            _win.Document.AddLine(_win.Line(x, y + 186.5, x + 184.5, y + 186.5, colorNavy, 1 ));
            _win.Document.AddLine(_win.Line(x, y + 195, x + 184.5, y + 195, colorNavy, 1 ));
            _win.Document.AddLine(_win.Line(x, y + 203.5, x + 184.5, y + 203.5, colorNavy, 1 ));
            _win.Document.AddLine(_win.Line(x, y + 212, x + 184.5, y + 212, colorNavy, 1 ));

            // With 42 lines and the dot option, a black line sits 4 below each navy row line, from
            // 54.5 to 216, to double the rows.
            if (_productLineNumber == 42 && m_receiptOptions.Is42LineDotYn) {
                // 제품 라인 추가
                _win.Document.AddLine(_win.Line(x, y + 54.5, x + 184.5, y + 54.5, Colors.Black, 1, true));
                _win.Document.AddLine(_win.Line(x, y + 63, x + 184.5, y + 63, Colors.Black, 1, true));
                _win.Document.AddLine(_win.Line(x, y + 71.5, x + 184.5, y + 71.5, Colors.Black, 1, true));
                _win.Document.AddLine(_win.Line(x, y + 80, x + 184.5, y + 80, Colors.Black, 1, true));
                _win.Document.AddLine(_win.Line(x, y + 88.5, x + 184.5, y + 88.5, Colors.Black, 1, true));
                _win.Document.AddLine(_win.Line(x, y + 97, x + 184.5, y + 97, Colors.Black, 1, true));
                _win.Document.AddLine(_win.Line(x, y + 105.5, x + 184.5, y + 105.5, Colors.Black, 1, true));
                _win.Document.AddLine(_win.Line(x, y + 114, x + 184.5, y + 114, Colors.Black, 1, true));
                _win.Document.AddLine(_win.Line(x, y + 122.5, x + 184.5, y + 122.5, Colors.Black, 1, true));
                _win.Document.AddLine(_win.Line(x, y + 131, x + 184.5, y + 131, Colors.Black, 1, true));
                _win.Document.AddLine(_win.Line(x, y + 139.5, x + 184.5, y + 139.5, Colors.Black, 1, true));
                _win.Document.AddLine(_win.Line(x, y + 148, x + 184.5, y + 148, Colors.Black, 1, true));
                _win.Document.AddLine(_win.Line(x, y + 156.5, x + 184.5, y + 156.5, Colors.Black, 1, true));
                _win.Document.AddLine(_win.Line(x, y + 165, x + 184.5, y + 165, Colors.Black, 1, true));
                _win.Document.AddLine(_win.Line(x, y + 173.5, x + 184.5, y + 173.5, Colors.Black, 1, true));
                _win.Document.AddLine(_win.Line(x, y + 182, x + 184.5, y + 182, Colors.Black, 1, true));
                _win.Document.AddLine(_win.Line(x, y + 190.5, x + 184.5, y + 190.5, Colors.Black, 1, true));
                _win.Document.AddLine(_win.Line(x, y + 199, x + 184.5, y + 199, Colors.Black, 1, true));
                _win.Document.AddLine(_win.Line(x, y + 207.5, x + 184.5, y + 207.5, Colors.Black, 1, true));
                _win.Document.AddLine(_win.Line(x, y + 216, x + 184.5, y + 216, Colors.Black, 1, true));
                // 비고란
                if (!useNotice) {
                    // This extra sub-line goes in only when the notice band does not take the
                    // space below y + 212.
                    _win.Document.AddLine(_win.Line(x, y + 224.5, x + 184.5, y + 224.5, Colors.Black, 1, true));
                }
            }
            #endregion

            // Without a notice, this line turns y + 212 to y + 229 into two more product rows.
            // With a notice, that 17-unit band stays merged.
            if (!useNotice) {
                _win.Document.AddLine(_win.Line(x, y + 220.5, x + 184.5, y + 220.5, colorNavy, 1 ));
            }
            _win.Document.AddLine(_win.Line(x, y + 229, x + 184.5, y + 229, colorNavy, 1 ));

            var dlineHeight = 0.0;
            if (useNotice) {
                // -17 stops the column dividers at y + 212, the top of the merged notice band (229
                // - 17 = 212).
                dlineHeight = -17.0;
            }

            // These dividers at 79, 90.5, 111, 132.5 and 159 separate the columns captioned unit,
            // quantity, price, amount and the last column.
            _win.Document.AddLine(_win.Line(x + 79, y + 42, x + 79, y + 229 + dlineHeight, colorNavy, 1 ) );
            _win.Document.AddLine(_win.Line(x + 90.5, y + 42, x + 90.5, y + 229 + dlineHeight, colorNavy, 1 ) );
            _win.Document.AddLine(_win.Line(x + 111, y + 42, x + 111, y + 229 + dlineHeight, colorNavy, 1 ) );
            _win.Document.AddLine(_win.Line(x + 132.5, y + 42, x + 132.5, y + 229 + dlineHeight, colorNavy, 1 ) );
            _win.Document.AddLine(_win.Line(x + 159, y + 42, x + 159, y + 229 + dlineHeight, colorNavy, 1 ) );

            // The remarks block, y + 229 to y + 245.5, has a label column 11 wide.
            _win.Document.AddLine(_win.Line(x + 11, y + 229, x + 11, y + 245.5, colorNavy, 1 ) );

            // The totals strip runs from y + 245.5 to y + 254. The verticals below bound its label
            // and value cells.
            _win.Document.AddLine(_win.Line(x, y + 245.5, x + 184.5, y + 245.5, colorNavy, 1 ) );

            _win.Document.AddLine(_win.Line(x + 11, y + 245.5, x + 11, y + 254, colorNavy, 1 ) );
            _win.Document.AddLine(_win.Line(x + 41.5, y + 245.5, x + 41.5, y + 254, colorNavy, 1 ) );
            _win.Document.AddLine(_win.Line(x + 46.5, y + 245.5, x + 46.5, y + 254, colorNavy, 1 ) );
            _win.Document.AddLine(_win.Line(x + 74.5, y + 245.5, x + 74.5, y + 254, colorNavy, 1 ) );
            _win.Document.AddLine(_win.Line(x + 79, y + 245.5, x + 79, y + 254, colorNavy, 1 ) );
            _win.Document.AddLine(_win.Line(x + 111, y + 245.5, x + 111, y + 254, colorNavy, 1 ) );
            _win.Document.AddLine(_win.Line(x + 119, y + 245.5, x + 119, y + 254, colorNavy, 1 ) );
            _win.Document.AddLine(_win.Line(x + 146, y + 245.5, x + 146, y + 254, colorNavy, 1 ) );
            _win.Document.AddLine(_win.Line(x + 153.5, y + 245.5, x + 153.5, y + 254, colorNavy, 1 ) );

            // 입력선 추가
            if (m_receiptOptions.IsProdSplitNorm || GVar.ConfigDB.AddonCp2201Yn) {
                // The split divider is a 0.3-wide border at x + 79 - NormLen, spanning y + 50.5 to
                // y + 229 (50.5 + 178.5). Example: NormLen 20 puts it at x + 59.
                double nLen = m_receiptOptions.NormLen;
                double LX = 79d - nLen;
                _win.Document.AddBorder(_win.Border(x + LX, y + 50.5, 0.3, 178.5, "", colorNavy, 1000, TextAlignment.Center, false, false, true, true, true));
            }

            #region 일자~미수금
            // The title comes from m_Title and sits inside the box drawn above.
            _win.Document.AddText(_win.Text(x + 68, y - 4,  m_Title, colorNavy, 28, true, "" ));
            _win.Document.AddText(_win.Text(x + 2, y + 1.5, "일자", colorNavy, 13, false, "" ));

            // Labels for the narrow vertical cells are stacked one character per line.
            _win.Document.AddText(_win.Text(x + 1, y + 13, "공", colorNavy, 12, false, "" ));
            _win.Document.AddText(_win.Text(x + 1, y + 23, "급", colorNavy, 12, false, "" ));
            _win.Document.AddText(_win.Text(x + 1, y + 33, "자", colorNavy, 12, false, "" ));

            _win.Document.AddText(_win.Text(x + 5.5, y + 8.5, "등록", colorNavy, 10, false, "" ));
            _win.Document.AddText(_win.Text(x + 5.5, y + 12, "번호", colorNavy, 10, false, "" ));
            _win.Document.AddText(_win.Text(x + 5.5, y + 19, "상호", colorNavy, 10, false, "" ));
            _win.Document.AddText(_win.Text(x + 59.5, y + 17, "성", colorNavy, 10, false, "" ));
            _win.Document.AddText(_win.Text(x + 59.5, y + 21, "명", colorNavy, 10, false, "" ));
            _win.Document.AddText(_win.Text(x + 5.5, y + 27.5, "주소", colorNavy, 10, false, "" ));
            _win.Document.AddText(_win.Text(x + 5.5, y + 36, "업태", colorNavy, 10, false, "" ));
            _win.Document.AddText(_win.Text(x + 40.5, y + 34, "종", colorNavy, 10, false, "" ));
            _win.Document.AddText(_win.Text(x + 40.5, y + 38, "목", colorNavy, 10, false, "" ));

            _win.Document.AddText(_win.Text(x + 86.5, y + 13, "공", colorNavy, 12, false, "" ));
            _win.Document.AddText(_win.Text(x + 86.5, y + 18, "급", colorNavy, 12, false, "" ));
            _win.Document.AddText(_win.Text(x + 86.5, y + 23, "받", colorNavy, 12, false, "" ));
            _win.Document.AddText(_win.Text(x + 86.5, y + 28, "는", colorNavy, 12, false, "" ));
            _win.Document.AddText(_win.Text(x + 86.5, y + 33, "자", colorNavy, 12, false, "" ));
            _win.Document.AddText(_win.Text(x + 91, y + 8.5, "등록", colorNavy, 10, false, "" ));
            _win.Document.AddText(_win.Text(x + 91, y + 12, "번호", colorNavy, 10, false, "" ));
            _win.Document.AddText(_win.Text(x + 91, y + 19, "상호", colorNavy, 10, false, "" ));
            _win.Document.AddText(_win.Text(x + 145, y + 17, "성", colorNavy, 10, false, "" ));
            _win.Document.AddText(_win.Text(x + 145, y + 21, "명", colorNavy, 10, false, "" ));
            _win.Document.AddText(_win.Text(x + 91, y + 27.5, "주소", colorNavy, 10, false, "" ));
            _win.Document.AddText(_win.Text(x + 91, y + 36, "업태", colorNavy, 10, false, "" ));
            _win.Document.AddText(_win.Text(x + 130, y + 34, "종", colorNavy, 10, false, "" ));
            _win.Document.AddText(_win.Text(x + 130, y + 38, "목", colorNavy, 10, false, "" ));

            // The column captions sit on the header row at y + 44, each aligned to the dividers
            // drawn above.
            _win.Document.AddText(_win.Text(x + 5, y + 44,  "코드/일자", colorNavy, 14, false, "" ));
            _win.Document.AddText(_win.Text(x + 43, y + 44, "품  목 / 규  격", colorNavy, 14, false, "" ));
            _win.Document.AddText(_win.Text(x + 80, y + 44, "단 위", colorNavy, 14, false, "" ));
            _win.Document.AddText(_win.Text(x + 96, y + 44, "수  량", colorNavy, 14, false, "" ));

            // The box-quantity sub-caption has two forms. The first applies when boxes are used
            // without bowls, and the second adds the bowl part when both are used.
            if (m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse && !GVar.IsBowlUse) {
                _win.Document.AddBorder(_win.Border(x + 91, y + 47.5, 23, 4.25, "(박스/낱개/합계)", colorNavy, 9.0, TextAlignment.Left, false, false, false, true, true));
            } else if (m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse && GVar.IsBowlUse) {
                _win.Document.AddBorder(_win.Border(x + 89, y + 47.5, 23, 4.25, "(박스/볼/낱개/합계)", colorNavy, 9.0, TextAlignment.Left, false, false, false, true, true));
            }
            _win.Document.AddText(_win.Text(x + 116, y + 44, "단   가", colorNavy, 14, false, "" ));
            // Under AddonMarsaYn, the price column also gets the box sub-caption.
            if (GVar.ConfigDB.AddonMarsaYn && m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse) {
                _win.Document.AddBorder(_win.Border(x + 111, y + 47.5, 23, 4.25, "(박스/낱개/합계)", colorNavy, 9.0, TextAlignment.Left, false, false, false, true, true));
            }

            _win.Document.AddText(_win.Text(x + 139, y + 44, "금    액", colorNavy, 14, false, "" ));
            // The last caption is picked by first match. Type 6 with VAT gives barcode. A form
            // background plus a nonzero type with VAT, or the remark options, gives remarks. Then
            // type 5 gives project name, and anything else gives tax. So type 5 with VAT and
            // m_bPrintBack true shows remarks.
            if (m_receiptOptions.PrintVatRemarksType == 6 && m_receiptOptions.IsPrintVat) {
                _win.Document.AddText(_win.Text(x + 166, y + 44, "바코드", colorNavy, 14, false, ""));
            } else if (((m_receiptOptions.PrintVatRemarksType != 0 && m_receiptOptions.IsPrintVat) || (m_receiptOptions.IsBigoYN && m_receiptOptions.IsPrintVatRemarks)) && _win.m_bPrintBack) {
                _win.Document.AddText(_win.Text(x + 166, y + 44, "비   고", colorNavy, 14, false, ""));
            } else if (m_receiptOptions.PrintVatRemarksType == 5 && m_receiptOptions.IsPrintVat) {
                _win.Document.AddText(_win.Text(x + 166, y + 44, "프로젝트명", colorNavy, 14, false, ""));
            } else {
                _win.Document.AddText(_win.Text(x + 166, y + 44, "세   액", colorNavy, 14, false, ""));
            }

            // The remarks label is drawn in the left cell of the remarks block.
            _win.Document.AddText(_win.Text(x + 3.5, y + 232.5, "비", colorNavy, 13, false, "" ));
            _win.Document.AddText(_win.Text(x + 3.5, y + 238, "고", colorNavy, 13, false, "" ));

            // These labels fill the totals strip cells, alternating with the value cells drawn
            // between the dividers.
            _win.Document.AddText(_win.Text(x + 2, y + 245.5, "공 급", colorNavy, 12, false, "" ));
            _win.Document.AddText(_win.Text(x + 2, y + 249.5, "가 액", colorNavy, 12, false, "" ));
            _win.Document.AddText(_win.Text(x + 42.5, y + 245.5, "세", colorNavy, 12, false, "" ));
            _win.Document.AddText(_win.Text(x + 42.5, y + 249.5, "액", colorNavy, 12, false, "" ));
            _win.Document.AddText(_win.Text(x + 75, y + 245.5, "합", colorNavy, 12, false, "" ));
            _win.Document.AddText(_win.Text(x + 75, y + 249.5, "계", colorNavy, 12, false, "" ));

            // The receivable and receiver labels use size 8 to fit the narrow cells at x + 111 and
            // x + 146.
            _win.Document.AddText(_win.Text(x + 112, y + 248.5, "미수금", colorNavy, 8, false, "" ));
            _win.Document.AddText(_win.Text(x + 146.5, y + 248.5, "인수자", colorNavy, 8, false, "" ));

            // The footer below the frame is hidden when b_BottomMjView is set. Otherwise the fixed
            // default text prints, unless the slip-bottom option is on and m_SlipBottomMj_From is
            // non-empty; in that case m_SlipBottomMj_To prints instead.
            if (!b_BottomMjView) {
                if (!m_bSlipBottomMjYn || m_SlipBottomMj_From == string.Empty) {
                    _win.Document.AddText(_win.Text(x + 121, y + 254.5, "천년경영(수발주관리) 문의:1500-0000 support.example", colorNavy, 11d, false, ""));
                } else {
                    _win.Document.AddText(_win.Text(x + 121, y + 254.5, m_SlipBottomMj_To, colorNavy, 11d, false, ""));
                }
            }
            #endregion
        }
        #endregion


    }
}
