/*
 * Lays out receipt pages for a print preview window by adding positioned text borders and images
 * to its document, page by page, from the prepared print data list and the shared receipt options.
 * The 10-line layout resets the window, then for each print data entry and each of its pages draws
 * a header, up to ten product rows and, unless stock-move mode is set, the totals and footer, and
 * draws all pages once at the end. The product routine returns the list index where the next page
 * must resume, and that value is fed into the next call. A separate routine writes total amounts
 * into the upper and/or lower half of a half-A4 sheet. The barcode layout places one stored image
 * per page, using a mode value and offsets read from the last two entries of the image path list.
 */
namespace J3Main.BaseClasses {
	using System;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;
	using MjLib;
	using J3Main.DbObject;

	public partial class ReceiptPrint{
		#region  PrintA4HalfBottom_ChukSan
        /// <summary>
        /// Writes the totals row at fixed offsets into one or both halves of a half-A4 sheet.
        /// Nothing is drawn unless IsPrintTotalAmount is set and either the biz mode is non-zero or
        /// the user may see buy prices.
        /// </summary>
        private void ReceiptPrintA4HalfBottom_ChukSan(PrintPreviewWindow _win, PrintData _data, int pageIndex){
            if(m_receiptOptions.IsPrintTotalAmount){
                if(IsBizMode != 0 || GVar.Auth.IsShowBuyPrice){
                    System.Windows.Media.Color forecolor = Colors.Black;
                    // Every border below is placed relative to this origin, so the user margins
                    // shift the whole totals block together.
                    double _startX = 18.5 + m_receiptOptions.marginX;
                    double _startY = 12.5 + m_receiptOptions.marginY;
                    string _unit = string.Empty;
                    
                    // With the per-customer unit option and a positive customer code, the currency
                    // unit comes from the customers table as returned. Otherwise the configured
                    // unit is trimmed and followed by one space, e.g. "KRW   " becomes "KRW ". An
                    // empty configured unit leaves no prefix.
                    int cid =  GMod.ConvertToInt(_data.To.Code);
                    if(m_receiptOptions.UnitCust && cid > 0){
                        string sql = "SELECT currency_unit FROM customers where code=" + cid.ToString();
                        _unit = GVar.Db.ExecuteScalar(sql);
                    }else{
                        if(!m_receiptOptions.Unit.TrimEnd().Equals(string.Empty)) _unit = m_receiptOptions.Unit.TrimEnd()+" ";  
                    }
                 
                        // Pass 0 draws the upper half and pass 1 the lower half. Up/down option 2
                        // skips the upper half, option 1 stops before the lower half, and option 0
                        // prints both. The lower pass moves down 148 only when the option is 0 or
                        // the background form is not being printed; with option 2 and the
                        // background printed it keeps the upper position.
                        for(int i = 0; i < 2; i++) {
                            if(i == 0 && m_receiptOptions.PrintA4HalfPaperUpDown == 2) continue;
                            else if (i == 1 && m_receiptOptions.PrintA4HalfPaperUpDown == 1) break;
                            else if(i == 1 && m_receiptOptions.PrintA4HalfPaperUpDown != 1) {
                                if(m_receiptOptions.PrintA4HalfPaperUpDown == 0 || !_win.m_bPrintBack) _startY = _startY + 148;
                            }
                            // These returns leave the whole method, not just the current pass.
                            // Type 0 prints totals only on the first page and type 1 only on the
                            // last. Example: PageCount 3 with type 1 returns at once for pages 0
                            // and 1 and draws on page 2. Any other type draws on every page.
                            if (m_receiptOptions.PrintTotalAmountType == 0 && pageIndex != 0 ) return;
                            if (m_receiptOptions.PrintTotalAmountType == 1 && pageIndex != _data.PageCount - 1) return;

                            string _s1 = _unit;
                            // The grand total is amount plus VAT, rounded to the configured amount
                            // decimals with midpoints away from zero (1234.5 at zero decimals
                            // gives 1235), then passed through SetComma and prefixed with the
                            // unit.
                            _s1 += _win.SetComma(Math.Round(_data.Total.Amount + _data.Total.Vat, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                            _win.Document.AddBorder(_win.Border(_startX + 86.5, _startY + 114.5, 27.0, 8.5, _s1, forecolor, 13.0, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true));

                            // Supply amount and VAT get their own columns only with
                            // IsPrintSupplyPriceVat; they share the grand total's row, height and
                            // font.
                            if(m_receiptOptions.IsPrintSupplyPriceVat) {
                                string _s2 = _unit  + _win.SetComma(Math.Round(_data.Total.Amount, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                                _win.Document.AddBorder(_win.Border(_startX + 12.0, _startY + 114.5, 30.5, 8.5, _s2, forecolor, 13.0, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
                                string _s3 = _unit + _win.SetComma(Math.Round(_data.Total.Vat, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                                _win.Document.AddBorder(_win.Border(_startX + 49.5, _startY + 114.5, 30.0, 8.5, _s3, forecolor, 13.0, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
                            }
                            // Receivable columns appear only in sale mode. The previous receivable
                            // is drawn only when its own option is also set, while the current
                            // receivable always prints in this branch.
                            if(m_receiptOptions.IsPrintReceivable && IsBizMode == BizMode.SALE){
                                if(m_receiptOptions.IsPrintBeforeReceivable) {
                                    string _s4 = _unit + _win.SetComma(Math.Round(_data.Total.BeforeRecvbl, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                                    _win.Document.AddBorder(_win.Border(_startX + 122.5, _startY + 114.5, 25.5, 8.5, _s4, forecolor, 13.0, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
                                }
                                string _s5 = _unit + _win.SetComma(Math.Round(_data.Total.Recvbl, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                                _win.Document.AddBorder(_win.Border(_startX + 157.0, _startY + 114.5, 26.5, 8.5, _s5, forecolor, 13.0, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
                            }
                        }
                    }
                }
            }
		#endregion  PrintA4HalfBottom_ChukSan
		#region  Dot10
        private void ReceiptPrint_DOT10(PrintPreviewWindow _win, bool _isDrawForm) {
            // The back-print flag and the page count across all print data are set before
            // InitializeDocument, so the document is built with them and later drawing sees them.
            _win.m_bPrintBack = _isDrawForm;
            _win.m_PageCount = m_totalPageCount;
            
            _win.InitializeDocument();
            
            //각 Page의 index, 여러거래처 출력을 위한 변수
            int _totalPageIndex = 0;
            // Pages from every print data entry go into one document. _totalPageIndex keeps
            // counting across entries, while the page index passed to the helpers restarts at 0
            // for each entry.
            foreach(PrintData _data in m_printDataList){
                int _pageCount = _data.PageCount;            
                // Reset for each entry so its product listing starts at its first product. After
                // that it carries the index returned by the product routine into the next page.
                int _pageStartIndex = 0;
                if(m_receiptOptions.IsAskPrintNotice){ //출하증 출력여부 확인 후에 요건별 값 매칭후 출력
                    // The notice text and colour are written into the shared options object for
                    // each entry, so the last entry's values remain there after printing.
                    m_receiptOptions.Notice = _data.Notice;
                    m_receiptOptions.NoticeColor = _data.NoticeColor;    
                }

                for(int i = 0; i < _pageCount; i++) {
                    // The canvas is cleared and the target page is selected before any border is
                    // added, so elements from the previous page are not carried over.
                    _win.pageCanvas.Children.Clear();
                    _win.Document.CurrentPageIndex = _totalPageIndex;
                    Page _pageCanvas = _win.Document.CurrentPage;
                    
                    ReceiptPrint_DOT10_Header(_win, _data, i);
                    // The returned value is the product index where this entry's next page
                    // resumes. Up to 10 rows are drawn per page.
                    _pageStartIndex = ReceiptPrint_DOT10_Product(_win, _data, i, _pageStartIndex, _pageCount - 1, 10);
                    // With m_stockMove set, only the header and product rows are drawn. The
                    // totals, bank account and user-defined lines are left out.
                    if(!m_stockMove)
                    ReceiptPrint_DOT10_Bottom(_win, _data, i);
                    _totalPageIndex++;
                }
            }
            // The pages are rendered once, after every page of every entry has been filled.
            _win.DrawPage();
        }
        
        /// <summary>
        /// Draws the issue date, deal number, phone numbers, page label and receiver block. All
        /// positions are offsets from an origin of 16,13 plus the user margins.
        /// </summary>
        private void ReceiptPrint_DOT10_Header(PrintPreviewWindow _win, PrintData _data, int pageIndex) {
            System.Windows.Media.Color _foreColor = System.Windows.Media.Colors.Black;
            double _startX = 16.0 + m_receiptOptions.marginX;
            double _startY = 13.0 + m_receiptOptions.marginY;
            
            if(m_receiptOptions.IsPrintIssueDate) {
                // Header - 출력일자 인쇄
                string _issueDate;
                // The free issue date is used when set; otherwise the deal's end date is used.
                // After dashes are removed, the text must have at least eight characters in
                // yyyyMMdd order, because substrings are read at 0, 4 and 6. For example,
                // "yyyy-MM-dd" becomes "yyyy.MM", or "yyyy.MM.dd" with the day option.
                if(m_receiptOptions.IsFreeIssueDate) {
                    _issueDate= m_receiptOptions.FreeIssueDate.Replace("-", string.Empty);
                }else {
                    _issueDate = _data.DealdateTo.Replace("-", string.Empty);
                }
                string _issueDay = _issueDate.Substring(6,2);
                _issueDate = string.Format("{0}.{1}", _issueDate.Substring(0,4), _issueDate.Substring(4,2));
                if(m_receiptOptions.IsPrintIssueDay) {
                    _issueDate += string.Format(".{0}", _issueDay);
                }
                
                Border _issueDateBorder = _win.Border(
                    _startX + 12.0, _startY + 6.0, 
                    50.0, 4.0, 
                    _issueDate, _foreColor, 13.0, 
                    TextAlignment.Left, 
                    m_receiptOptions.IsPrintRcptBold,
                    false, false, true, true
                );                                
                _win.Document.AddBorder(_issueDateBorder);
                
                // Header - 문서번호 인쇄
                string _dealnum = string.Empty;
                // The deal number is handled only inside the issue-date block. Without
                // IsPrintDealNum, or with an empty number, an empty border is still added. Numbers
                // containing "ORD" print in full. Others must have at least 12 characters and
                // become characters 6–9 and 10–11 joined by a hyphen, e.g. "S00000123401" prints
                // "1234-01".
                if(m_receiptOptions.IsPrintDealNum && !_data.DealnumTo.Equals(string.Empty)) {
                    _dealnum = _data.DealnumTo;
                    if(!_dealnum.Contains("ORD")) {
                        _dealnum = string.Format("{0}-{1}", _dealnum.Substring(6,4), _dealnum.Substring(10,2));
                    }
                }
                Border _dealnumBorder = _win.Border(
                    _startX + 12.0, _startY + 0.0, 
                    50.0, 4.0, 
                    _dealnum, _foreColor, 13.0, 
                    TextAlignment.Left, 
                    m_receiptOptions.IsPrintRcptBold,
                    false, false, true, true
                );
                _win.Document.AddBorder(_dealnumBorder);
            }
            
            // The helper turns the two phone options into a layout code. Code 1 prints the
            // sender's phone and code 2 the receiver's, both at y+6. Code 3 prints both, with the
            // sender moved up to y+2. Any other value prints no phone.
            int _printTel = Cal_DOT10_PrintTel_Pos(
                m_receiptOptions.IsPrintFromTel,
                m_receiptOptions.IsPrintToTel);
            switch(_printTel) {
            case 1:
                // 보내는 사람 표시
                Border _fromTelBorder = _win.Border(
                    _startX + 62.0, _startY + 6.0,
                    80.0, 6.0,
                    _data.From.PrintTel, _foreColor, 14.0,
                    TextAlignment.Left,
                    m_receiptOptions.IsPrintRcptBold,
                    false, false, false, true
                );
                _win.Document.AddBorder(_fromTelBorder);
                break;
            case 2:
                // 받는 사람 표시
                Border _toTelBorder = _win.Border(
                    _startX + 62.0, _startY + 6.0,
                    80.0, 6.0,
                    _data.To.PrintTel, _foreColor, 14.0,
                    TextAlignment.Left,
                    m_receiptOptions.IsPrintRcptBold,
                    false, false, false, true
                );
                _win.Document.AddBorder(_toTelBorder);
                break;
            case 3:
                // 보내는 사람 표시
                Border _fromTelBorderUp = _win.Border(
                    _startX + 62.0, _startY + 2.0,
                    80.0, 6.0,
                    _data.From.PrintTel, _foreColor, 14.0,
                    TextAlignment.Left,
                    m_receiptOptions.IsPrintRcptBold,
                    false, false, false, true
                );
                _win.Document.AddBorder(_fromTelBorderUp);
                
                // 받는 사람 표시
                Border _toTelBorderDown = _win.Border(
                    _startX + 62.0, _startY + 6.0,
                    80.0, 6.0,
                    _data.To.PrintTel, _foreColor, 14.0,
                    TextAlignment.Left,
                    m_receiptOptions.IsPrintRcptBold,
                    false, false, false, true
                );
                _win.Document.AddBorder(_toTelBorderDown);
                break;
            }
            
            // Header - 페이지 No. 출력
            string _pageName = string.Format("{0}/{1}쪽", pageIndex + 1, _data.PageCount);
            // The page label counts pages within this entry, not the document-wide index, so the
            // second page of a three-page entry reads "2/3쪽".
            Border _pageBorder = _win.Border(
                _startX + 140.0, _startY + 4.0, 
                20.0, 4.0, 
                _pageName, _foreColor, 14.0,
                TextAlignment.Right, 
                m_receiptOptions.IsPrintRcptBold,
                false, false, true, true
            );
            _win.Document.AddBorder(_pageBorder);
            
            // 받는이
            ToInfo _totalInfo = _data.To;
            // The receiver font is the option value plus 10. The business number line is 3 points
            // larger and always bold, whatever IsPrintRcptBold says. Name, CEO and address are 1
            // point larger.
            double _fontSize = m_receiptOptions.ToFontSize + 10;
            // 상호명  
            Border _compSnName = _win.Border(
                    _startX + 118.0, _startY + 11.0, 
                    80.0, 6.0, 
                    _totalInfo.CompSn, _foreColor, _fontSize + 3, 
                    TextAlignment.Left, 
                    true,
                    false, false, true, true
            );
            _win.Document.AddBorder(_compSnName);

            // The alias replaces the full company name when the abbreviation option is on.
            string _custName = m_receiptOptions.IsCustAbbreviation2 ? _totalInfo.CompAlias : _totalInfo.CompName;
            // cmbcust is reread from the form configuration on every header call, defaulting to
            // "1" when missing; int.Parse throws if the stored value is not an integer. With
            // IsPrintCustCode2, 0 selects Code1 and any other value selects Code2. Example: Code1
            // "A12" and name "X" give "A12 X".
            cmbcust = int.Parse(m_cfgForm.GetValue("거래처코드", "1"));
            string _code = string.Empty;
            if(m_receiptOptions.IsPrintCustCode2 && cmbcust == 0)
            {
                _code = _totalInfo.Code1 + " " + _custName;
            }else if(m_receiptOptions.IsPrintCustCode2 && cmbcust != 0) {
                _code = _totalInfo.Code2 + " " + _custName;
            }
            else
            {
                _code = _custName;
            }

                // 상호
                Border _compName = _win.Border(
                    _startX + 118.0, _startY + 17.0, 
                    42.0, 6.0, 
                    _code, _foreColor, _fontSize + 1, 
                    TextAlignment.Left, 
                    m_receiptOptions.IsPrintRcptBold,
                    false, false, false, true
                );

                // The name and CEO borders share the y+17 row, with the CEO starting 52 further
                // right. The address joins its two parts with one space.
                _win.Document.AddBorder(_compName);
            // 대표자
            Border _ceoName = _win.Border(
                _startX + 170.0, _startY + 17.0, 
                42.0, 6.0, 
                _totalInfo.CeoName, _foreColor, _fontSize + 1, 
                TextAlignment.Left, 
                m_receiptOptions.IsPrintRcptBold,
                false, false, false, true
            );
            _win.Document.AddBorder(_ceoName);
            
            // 주소
            Border _custAddr = _win.Border(
                _startX + 118.0, _startY + 23.0, 
                100.0, 6.0, 
                _totalInfo.AddrM + " " + _totalInfo.AddrD, _foreColor, _fontSize + 1, 
                TextAlignment.Left, 
                m_receiptOptions.IsPrintRcptBold,
                false, false, false, true
            );
            _win.Document.AddBorder(_custAddr);
        }
        
        /// <summary>
        /// 거래명세서 품목정보 인쇄
        /// Start: 42mm
        /// </summary>
        /// <param name="_win">거래명세서FORSM</param>
        /// <param name="_data">거래정보(거래처, 요약정보, 품목정보)</param>
        /// <param name="_pageIndex">Page INDEX</param>
        /// <param name="_startIndex">품목정보 시작INDEX</param>
        /// <param name="_lastIndex">마지막 Page INDEX</param>
        /// <param name="_productLineNumber">한 Page의 라인 수</param>
        /// <returns>다음 시작IDX</returns>
        private int ReceiptPrint_DOT10_Product(PrintPreviewWindow _win, PrintData _data, int _pageIndex, int _startIndex, int _lastIndex, int _productLineNumber = 10) {
            
            // 색상
            System.Windows.Media.Color _foreColor = System.Windows.Media.Colors.Black;
            // This uses the same origin as the header, so product rows stay aligned with it when
            // margins change.
            double _startX = 16.0 + m_receiptOptions.marginX;
            double _startY = 13.0 + m_receiptOptions.marginY;
            double _height = 6.0;
            // Rows start 42 below the origin and step by 6, so row n (counting from 0) sits at
            // _startY+42+6n. The end marker test relies on this to recover the number of rows
            // drawn.
            double _productY = _startY + 42;
            
            double _prodFontSize = m_receiptOptions.ProdNameFontSize;
            // Returned as the next start index; it stays 0 if the loop body never runs.
            int _dealSeq = 0;
            // _dd6 lives outside the loop, so the value the date helper sets by reference carries
            // from one row to the next within this page. _dd7 starts empty on every row.
            string _dd6 = string.Empty;
            int _line=0;    //10줄 제어를 위한 카운드 변수
            // Runs from the given start index and stops at the end of the list or after
            // _productLineNumber rows, whichever comes first.
            for(int i = _startIndex; i < _data.ProductList.Count; i++) {
                ProductInfo _info = _data.ProductList[i];
                System.Windows.Media.Color _qtyForeColor = _foreColor;
                // A negative quantity with return colouring makes the quantity red. Return colour
                // type 0 also makes the whole row red until it is reset at the end of the row.
                // Non-negative rows reset both colours to black.
                if(_info.Qty < 0 && m_receiptOptions.IsReturnColor) {
                    _qtyForeColor = Colors.Red;
                    if (m_receiptOptions.ReturnColorType == 0) _foreColor = Colors.Red;
                } else {
                    _foreColor = Colors.Black;
                    _qtyForeColor = Colors.Black;
                }
                // 적립금폰트 red
                if(GVar.ConfigDB.AddonMelsavia && _info.Code==1 && _info.Name=="사용마일리지") _foreColor = Colors.Red;
                
                string _productInfo = string.Empty;
                // The sequence uses the absolute list index plus one, in two digits, so numbering
                // continues across pages: index 4 prints "05 " and the eleventh product prints "11
                // " on page two.
                if(m_receiptOptions.IsPrintDealSeq) {
                    _productInfo += string.Format("{0:00} ", i + 1);
                }
                // A deal-date prefix is added when the date range spans more than one date, or,
                // with the same option, for two specific database user names even when the range
                // is a single date. The helper builds the text and is told whether to print every
                // date.
                if((m_receiptOptions.IsPrintDealdate && !_data.DealdateFrom.Equals(_data.DealdateTo))
                 ||(m_receiptOptions.IsPrintDealdate && (GVar.Db.DbUser=="calverel"  || GVar.Db.DbUser == "lorvozo") )){
                    
                    //매입처 외출하증 출하일자 출력 옵션 파라미터
                    string _dd7 = string.Empty;
                    getPntDealDate(ref _dd6, ref _dd7, ref _productInfo, ref _info, m_receiptOptions.IsAllDealdate);
                }
                
                if(m_receiptOptions.IsPrintBarcode && !_info.Barcode.Equals(string.Empty)) {
                    _productInfo += string.Format("{0} ", _info.Barcode);
                }
                // The name and the norm, separated by two spaces, finish one left-aligned text
                // that also holds the sequence, date and barcode, in a border 95 wide.
                _productInfo += string.Format("{0}", _info.Name);
                string _norm = _info.Norm;
                double _normLen = m_receiptOptions.NormLen;
                _productInfo += string.Format("  {0}", _info.Norm);
                Border _productBorder = _win.Border(
                    _startX, _productY, 
                    95.0, _height,
                    _productInfo, _foreColor, 14.0, 
                    TextAlignment.Left, 
                    m_receiptOptions.IsPrintRcptBold,
                    false, false, false, true
                );
                _win.Document.AddBorder(_productBorder);
                
                string _qty;
                // A zero quantity prints blank; otherwise it is rounded to the quantity decimals.
                // Both non-zero branches produce the same text, and the return branch only sets
                // the red quantity colour again.
                if(_info.Qty == 0) {
                    _qty = string.Empty;
                } else if(_info.Qty < 0 && m_receiptOptions.IsReturnColor) {
                    _qtyForeColor = Colors.Red;
                    _qty = _win.SetComma(Math.Round(_info.Qty, GVar.ConfigDB.OptQtyDecNum, MidpointRounding.AwayFromZero).ToString());
                } else {
                    _qty = _win.SetComma(Math.Round(_info.Qty, GVar.ConfigDB.OptQtyDecNum, MidpointRounding.AwayFromZero).ToString());
                }
                
                // When box units are on and bowl units are off, the text from above is replaced by
                // "box/pieces(total)". Example: Box 2, Pce 3, Qty 27 gives "2/3(27)". With a zero
                // box hidden, the text starts with "/" and falls back to the plain total "27";
                // with zero pieces hidden it reads "2/(27)". The totals here are not rounded.
                if(m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse && !GVar.IsBowlUse) {
                    if(m_receiptOptions.IsBoxZeroView) {
                        _qty = _info.BoxQty.ToString();
                    } else if(_info.BoxQty != 0) {
                        _qty = _info.BoxQty.ToString();
                    } else {
                        _qty = string.Empty;
                    }
                    _qty += "/";
                    if(m_receiptOptions.IsPceZeroView) {
                        _qty += _info.PceQty.ToString();
                    } else if(_info.PceQty != 0) {
                        _qty += _info.PceQty.ToString();
                    }
                    _qty = _qty + "(" + _info.Qty.ToString() + ")";
                    if(_qty[0].ToString() == "/")  _qty = _info.Qty.ToString();
                }
                //원활 (단위 합침)
                if(m_receiptOptions.IsQtyUnit){
                    // The unit follows one space, so a blank quantity still prints a leading space
                    // before the unit.
                    _qty = _qty+" "+_info.Unit;
                }
                Border _qtyBorder = _win.Border(
                    _startX + 87.5, 
                    _productY, 
                    17.0, 
                    _height,
                    _qty,
                    _qtyForeColor,
                    14.0,
                    TextAlignment.Right, 
                    m_receiptOptions.IsPrintRcptBold,
                    false, false, true, true);
                _win.Document.AddBorder(_qtyBorder);
                
                // The price column needs IsPrintPrice plus the same biz mode or buy-price
                // permission that guards the totals.
                if(m_receiptOptions.IsPrintPrice) {
                    if(IsBizMode != 0 || GVar.Auth.IsShowBuyPrice) {
                        // With AddonMarsaYn, box mode prints "box price/unit price" and the price
                        // border is drawn even in smart-order mode. Without it, only the unit
                        // price is built, and the border is skipped when IsToolSmartOrder is set.
                        if(GVar.ConfigDB.AddonMarsaYn) {
                            string _price = string.Empty;
                            string _boxPrice = string.Empty;
                            if(m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse) {
                                
                                //20190526 웹도매 단가 부가세 포함 처리
                                if(_info.Price == 0) {
                                    if(m_receiptOptions.IsShowZeroAmount) {
                                        _price = "0";
                                    } else {
                                        _price = string.Empty;
                                    }
                                }
                                else if (GVar.Db.DbUser.Equals("quamevik") || GVar.Db.DbUser.Equals("garvavex"))
                                {
                                    // For the two listed database users, with IsPriceADDVat off,
                                    // GetAmtVatTot is called with the price, the item's tax type
                                    // and the customer's VAT type. For VAT type 2 the price prints
                                    // unchanged; for other types the call's second output is
                                    // subtracted. If that output is 100, a price of 1100 prints
                                    // from 1000.
                                    double _prodPr = 0;

                                    if(!m_receiptOptions.IsPriceADDVat)
                                    {
                                        double _a = 0;
                                        double _b = 0;
                                        double _c = 0;
                                        FnPrice.GetAmtVatTot(_info.Price, (TaxType)_info.Tax_type, (TaxCalculateType)_data.To.Cust_VATType, out _a, out _b, out _c, 0, IsBizMode);

                                        if (_data.To.Cust_VATType == 2)
                                        {
                                            _prodPr = _info.Price;
                                        }else{
                                            _prodPr = _info.Price - _b;
                                        }
                                    }
                                    else
                                    {
                                        _prodPr = _info.Price;
                                    }

                                    _price = _win.SetComma(Math.Round(_prodPr, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
                                }
                                else
                                {
                                    _price = _win.SetComma(Math.Round(_info.Price, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
                                }

                                // The box price uses the same zero handling with no user-specific
                                // adjustment. A zero unit price with zero display off leaves text
                                // ending in a slash.
                                if(_info.Box_Price == 0) {
                                    if(m_receiptOptions.IsShowZeroAmount) {
                                        _boxPrice = "0";
                                    } else {
                                        _boxPrice = string.Empty;
                                    }
                                } else {
                                    _boxPrice = _win.SetComma(Math.Round(_info.Box_Price, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
                                }
                                _price = _boxPrice + "/" + _price;
                            } else {
                                if(_info.Price == 0) {
                                    if(m_receiptOptions.IsShowZeroAmount) {
                                        _price = "0";
                                    } else {
                                        _price = string.Empty;
                                    }
                                }

                                else if (GVar.Db.DbUser.Equals("quamevik") || GVar.Db.DbUser.Equals("garvavex"))
                                {
                                    // This repeats the same user-specific price adjustment as the
                                    // box branch, for rows shown without box prices.
                                    double _prodPr = 0;

                                    if(!m_receiptOptions.IsPriceADDVat)
                                    {
                                        double _a = 0;
                                        double _b = 0;
                                        double _c = 0;
                                        FnPrice.GetAmtVatTot(_info.Price, (TaxType)_info.Tax_type, (TaxCalculateType)_data.To.Cust_VATType, out _a, out _b, out _c, 0, IsBizMode);

                                        if (_data.To.Cust_VATType == 2)
                                        {
                                            _prodPr = _info.Price;
                                        }else{
                                            _prodPr = _info.Price - _b;
                                        }
                                    }
                                    else
                                    {
                                        _prodPr = _info.Price;
                                    }

                                    _price = _win.SetComma(Math.Round(_prodPr, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
                                }
                                else
                                {
                                    _price = _win.SetComma(Math.Round(_info.Price, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
                                }
                            }

                            Border _priceBorder = _win.Border(
                                _startX + 104.5, 
                                _productY, 
                                27.0, 
                                _height,
                                _price, _foreColor, 
                                14.0,
                                TextAlignment.Right, 
                                m_receiptOptions.IsPrintRcptBold,
                                false, false, true, true);
                            _win.Document.AddBorder(_priceBorder);
                        } else {
                            // Without AddonMarsaYn, only the unit price is built, using the same
                            // zero handling and user-specific adjustment as above.
                            string _price = string.Empty;
                            if(_info.Price == 0) {
                                if(m_receiptOptions.IsShowZeroAmount) {
                                    _price = "0";
                                } else {
                                    _price = string.Empty;
                                }
                            }

                            else if (GVar.Db.DbUser.Equals("quamevik") || GVar.Db.DbUser.Equals("garvavex"))
                            {
                                double _prodPr = 0;

                                if(!m_receiptOptions.IsPriceADDVat)
                                {
                                    double _a = 0;
                                    double _b = 0;
                                    double _c = 0;
                                    FnPrice.GetAmtVatTot(_info.Price, (TaxType)_info.Tax_type, (TaxCalculateType)_data.To.Cust_VATType, out _a, out _b, out _c, 0, IsBizMode);

                                    if (_data.To.Cust_VATType == 2)
                                    {
                                        _prodPr = _info.Price;
                                    }else{
                                        _prodPr = _info.Price - _b;
                                    }
                                }
                                else
                                {
                                    _prodPr = _info.Price;
                                }

                                _price = _win.SetComma(Math.Round(_prodPr, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
                            }
                            else
                            {
                                _price = _win.SetComma(Math.Round(_info.Price, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
                            }
                            // 출하증
                            if(!m_receiptOptions.IsToolSmartOrder)
                            {
                            // Smart-order printing leaves the price column out, but only on this
                            // path.
                            Border _priceBorder = _win.Border(
                                _startX + 104.5, 
                                _productY, 
                                27.0, 
                                _height,
                                _price, _foreColor, 
                                14.0,
                                TextAlignment.Right, 
                                m_receiptOptions.IsPrintRcptBold,
                                false, false, true, true);
                            _win.Document.AddBorder(_priceBorder);
                            }
                        }
                    }
                }
                
                if(m_receiptOptions.IsPrintAmount) {
                    if(IsBizMode != 0 || GVar.Auth.IsShowBuyPrice) {
                        // With IsAddVat, the line VAT is added to the amount before rounding, so
                        // 1000 plus 100 prints from 1100. The zero test applies to that sum.
                        double _d = _info.Amount;
                        if(m_receiptOptions.IsAddVat) {
                            _d += _info.Vat;
                        }
                        
                        string _amount;
                        if(_d == 0) {
                            if(m_receiptOptions.IsShowZeroAmount) {
                                _amount = "0";
                            } else {
                                _amount = string.Empty;
                            }
                        } else {
                            _amount = _win.SetComma(Math.Round(_d, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                        }
                        // 출하증
                        if(!m_receiptOptions.IsToolSmartOrder)
                        {
                        
                            // With return colour type 2, the amount uses the quantity colour, so
                            // only negative rows get a red amount. Other types use the row colour.
                            if(m_receiptOptions.IsReturnColor && m_receiptOptions.ReturnColorType == 2){ 
                                Border _amountBorder1 = _win.Border(
                                    _startX + 131.5, 
                                    _productY, 
                                    29.0, 
                                    _height,
                                    _amount,
                                    _qtyForeColor,
                                    14.0,
                                    TextAlignment.Right, 
                                    m_receiptOptions.IsPrintRcptBold,
                                    false, false, true, true);
                                _win.Document.AddBorder(_amountBorder1);
                            }else{
                                Border _amountBorder2 = _win.Border(
                                    _startX + 131.5, 
                                    _productY, 
                                    29.0, 
                                    _height,
                                    _amount,
                                    _foreColor,
                                    14.0,
                                    TextAlignment.Right, 
                                    m_receiptOptions.IsPrintRcptBold,
                                    false, false, true, true);
                                _win.Document.AddBorder(_amountBorder2);
                            }
                        }
                   }
                }
                
                // Remarks are drawn at x+175 on every row, whatever the price and amount options
                // are, in the row colour.
                Border _remarkBorder = _win.Border(
                    _startX + 160 + 15, 
                    _productY, 
                    29.0, 
                    _height,
                    _info.Remarks,
                    _foreColor,
                    14.0,
                    TextAlignment.Left, 
                    m_receiptOptions.IsPrintRcptBold,
                    false, false, false, true);
                _win.Document.AddBorder(_remarkBorder);
                    
                // Moves down one row height. The end marker later divides this offset by the same
                // height to count the rows.
                _productY += _height;
                 
                //일련번호 부여
                _dealSeq = i+1;

                // 적요 색상값 초기설정으로
                if(m_receiptOptions.IsReturnColor && m_receiptOptions.ReturnColorType == 0){
                    // Resets the row colour so a red returned row does not carry into the next
                    // row's remark or price text.
                    _foreColor = Colors.Black;
                }
                // 적립금폰트 red
                if(GVar.ConfigDB.AddonMelsavia) _foreColor = Colors.Black;
                
                //10줄까지만 출력됨.
                if(_line == _productLineNumber-1) break;
                // _line counts the rows drawn before this one. The break fires once it reaches
                // _productLineNumber-1, that is, after the tenth row when 10 is passed.
                _line += 1;
            }

            // In the last page, it displays the end of list.
            if(_productLineNumber - Convert.ToInt32((_productY - (_startY + 42)) / _height) > 0) {
                // The row count is recovered from the Y offset divided by 6, and Convert.ToInt32
                // rounds to the nearest integer, which absorbs floating error. The marker goes in
                // the next row slot when fewer than 10 rows were drawn: 3 rows give 10-3=7>0, so
                // it lands in the fourth slot. A full page of 10 rows gets no marker, even on the
                // last page.
                string _end = "== 이    하    여    백 ==";
                Border _endBorder = _win.Border(
                    _startX + 63.0, _productY, 
                    63.0, _height,
                    _end, _foreColor, 
                    14.0,
                    TextAlignment.Center, 
                    m_receiptOptions.IsPrintRcptBold,
                    false, false, true, true);
                _win.Document.AddBorder(_endBorder);
            }                
            // Example with 23 products: page 0 starts at 0 and returns 10, page 1 returns 20, and
            // page 2 draws 3 rows, returns 23 and adds the end marker.
            return _dealSeq;
        }
        
        /// <summary>
        /// Draws the totals only under the total-amount option and the price permission. The bank
        /// account and user-defined lines below sit outside those conditions and are drawn whenever
        /// this method runs.
        /// </summary>
        private void ReceiptPrint_DOT10_Bottom(PrintPreviewWindow _win, PrintData _data, int pageIndex) {
            System.Windows.Media.Color _foreColor = System.Windows.Media.Colors.Black;
            double _startX = 16.0 + m_receiptOptions.marginX;
            double _startY = 13.0 + m_receiptOptions.marginY;
            
            if(m_receiptOptions.IsPrintTotalAmount) {
            if(IsBizMode != 0 || GVar.Auth.IsShowBuyPrice) {
                string __unit = string.Empty;
                
                // The unit prefix follows the same rule as the half-A4 totals: the unit stored for
                // the customer, or the configured unit trimmed and followed by one space.
                int cid =  GMod.ConvertToInt(_data.To.Code);
                if(m_receiptOptions.UnitCust && cid > 0){
                    string sql = "SELECT currency_unit FROM customers where code=" + cid.ToString();
                    __unit = GVar.Db.ExecuteScalar(sql);
                }else{
                    if(!m_receiptOptions.Unit.TrimEnd().Equals(string.Empty)) __unit = m_receiptOptions.Unit.TrimEnd()+" ";  
                }
                
               
                    string _s1 = __unit;
                    _s1 += _win.SetComma(Math.Round(_data.Total.Amount + _data.Total.Vat, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                    
                    // 출하증
                    if(!m_receiptOptions.IsToolSmartOrder)
                    {
                        // The grand total sits at x+57, supply at x+89.5 and VAT at x+122, all
                        // 32.5 wide on the y+113 row. All three are suppressed in smart-order
                        // mode.
                        Border _totalBorder1 = _win.Border(
                            _startX + 41.5 + 15.5, _startY + 113.0, 
                            32.5 + 0, 6.0, 
                            _s1, _foreColor, 15.0, 
                            TextAlignment.Right, 
                            m_receiptOptions.IsPrintRcptBold,
                            false, false, true, true);
                        _win.Document.AddBorder(_totalBorder1);
                    }
                    
                    if(m_receiptOptions.IsPrintSupplyPriceVat) {
                        string _s2 = __unit + _win.SetComma(Math.Round(_data.Total.Amount, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                        // 출하증
                        if(!m_receiptOptions.IsToolSmartOrder)
                        {
                        
                            Border _totalBorder2 = _win.Border(
                                _startX + 74 + 15.5, _startY + 113.0, 
                                32.5 + 0, 6.0, 
                                _s2, _foreColor, 15.0, 
                                TextAlignment.Right, 
                                m_receiptOptions.IsPrintRcptBold,
                                false, false, true, true);
                            _win.Document.AddBorder(_totalBorder2);
                        
                            string _s3 = __unit + _win.SetComma(Math.Round(_data.Total.Vat, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                            Border _totalBorder3 = _win.Border(
                                _startX + 122, _startY + 113.0, 
                                32.5 + 0, 6.0, 
                                _s3, _foreColor, 15.0, 
                                TextAlignment.Right, 
                                m_receiptOptions.IsPrintRcptBold,
                                false, false, true, true);
                            _win.Document.AddBorder(_totalBorder3);
                        }    
                    }
                }
                }
                
                //거래처 계좌 출력
                string _bankAccount = string.Empty;
                // The customer's own account is preferred when its option is on and the text is
                // non-empty. Otherwise the multi-account text is used if IsPrintBankbook is set,
                // else the text is empty. The border at y+104 is added in every case.
                if (m_receiptOptions.IsCustBankBook && _data.To.CustBankBook!= string.Empty){
                    _bankAccount = _data.To.CustBankBook;
                }else if(m_receiptOptions.IsPrintBankbook) {
                    _bankAccount = _data.MultiBankAccountFullInfo;
                }
                
                Border _bankBorder = _win.Border(
                    _startX + 1.0, _startY + 104.0, 
                    95.0, 4.0, 
                    _bankAccount, _foreColor, 14.0,
                    TextAlignment.Left, 
                    m_receiptOptions.IsPrintRcptBold, false,false,false,true);
                _win.Document.AddBorder(_bankBorder);

                // Labels come from configuration keys ending in _1 to _3. An empty value falls
                // back to a resource string for that position.
                string[] _userDefine = new string[3]{ "", "", ""};
                for (int i = 1; i <= _userDefine.Length; ++i)
                {
                    _userDefine[i - 1] = GVar.ConfigDB.GetValue("거래처추가항목명칭_" + i.ToString(), string.Empty);
                }
                // The three lines are skipped when the receiver's ConstName equals resource
                // Str03961. Otherwise they stack at y+108, y+112 and y+116 as "label:value".
                if(_data.To.ConstName !=  Properties.Resources.Str03961){
                    double _sm = 4.0;
                    double _second = 108.0;
                    Border _userDefine1 = _win.Border(
                        _startX + 1.0, _startY + _second, 
                        80.0, 4.0, 
                        (_userDefine[0] != string.Empty ? _userDefine[0] : Properties.Resources.Str01697) + ":" + _data.To.CustUserDefine1,
                        _foreColor, 14.0,
                        TextAlignment.Left, 
                        m_receiptOptions.IsPrintRcptBold, false,false,false,true);
                    _win.Document.AddBorder(_userDefine1);
                    
                    _second += _sm;
                    Border _userDefine2 = _win.Border(
                        _startX + 1.0, _startY + _second, 
                        80.0, 4.0, 
                        (_userDefine[1] != string.Empty ? _userDefine[1] : Properties.Resources.Str01698) + ":" + _data.To.CustUserDefine2,
                        _foreColor, 14.0,
                        TextAlignment.Left, 
                        m_receiptOptions.IsPrintRcptBold,
                        false, false, false, true
                    );
                    _win.Document.AddBorder(_userDefine2);
                    
                    _second += _sm;
                    Border _userDefine3 = _win.Border(
                        _startX + 1.0, _startY + _second, 
                        80.0, 4.0, 
                        (_userDefine[2] != string.Empty ? _userDefine[2] : Properties.Resources.Str01708) + ":" + _data.To.CustUserDefine3,
                        _foreColor, 14.0,
                        TextAlignment.Left, 
                        m_receiptOptions.IsPrintRcptBold,
                        false, false, false, true
                    );
                    _win.Document.AddBorder(_userDefine3);
                }
            }
        #endregion  Dot10

        #region  A4Barcode
		/// <summary>
		/// Every entry of m_ListImagePath except the last two is an image file, one per page. The
		/// second-to-last entry is a mode compared with "70", and the last holds two numbers split
		/// by '#'. Example: ["p1.png","p2.png","70","1.5#-2"] gives two pages. With fewer than two
		/// entries, the index math or double.Parse throws.
		/// </summary>
		private void ReceiptPrintA4Barcode(PrintPreviewWindow _win, bool _isDrawForm){
			_win.m_bPrintBack = _isDrawForm;
			_win.m_PageCount = m_totalPageCount;
			_win.pageCanvas.Children.Clear();
			_win.InitializeDocument();

			int _totalPageIndex = 0;

			var _getlastpath = m_ListImagePath[m_ListImagePath.Count - 1];
			var buffer = _getlastpath.Split('#').ToList();
			// Parsed with the current culture's number format. The first value is added to the
			// second coordinate passed to Image, and the second value to the first.
			var _X_dis = double.Parse(buffer[0]);
			var _Y_dis = double.Parse(buffer[1]);

			// Stops before the two trailing non-image entries.
			for(int i = 0; i < m_ListImagePath.Count-2; i++) 
			{
				_win.pageCanvas.Children.Clear();
				_win.Document.CurrentPageIndex = _totalPageIndex;
				Page _pageCanvas = _win.Document.CurrentPage;

				// The bitmap is opened only to read its pixel size; both dimensions are divided by
				// 11.8 for the drawn size, so 1180 pixels give 100. It is disposed after the image
				// is added, which releases the file.
				System.Drawing.Bitmap _bitmap = new System.Drawing.Bitmap(m_ListImagePath[i]);

				// Mode "70" uses a base position of 3.5 and 7.5; any other mode uses 4.5 and 6.5.
				// The offsets are added on top.
				if(m_ListImagePath[m_ListImagePath.Count - 2].Equals("70"))
					_win.Document.AddImage(_win.Image(3.5 + _Y_dis,7.5 + _X_dis, _bitmap.Width/11.8f, _bitmap.Height/11.8f, m_ListImagePath[i], Colors.Black, 14.0, TextAlignment.Left, false, true, false, true, true));
				else
					_win.Document.AddImage(_win.Image(4.5 + _Y_dis,6.5 + _X_dis, _bitmap.Width/11.8f, _bitmap.Height/11.8f, m_ListImagePath[i], Colors.Black, 14.0, TextAlignment.Left, false, true, false, true, true));
							
                if(_bitmap!=null) _bitmap.Dispose();
                // Each image occupies its own page, so the page index advances once per image.
                _totalPageIndex++;
			}
			// All image pages are rendered in a single call after the loop.
			_win.DrawPage();
		}
		#endregion  A4Barcode
		}
}
