/*
 * Draws one A4 page of a custom-form receipt into the print preview document. It first lays out
 * product rows from `_startIndex` until the page budget runs out, then adds any trailing blocks
 * that fit in the remaining line budget: notice, tax sums, DC, quantity total, payment lines and
 * the closing marker. Column geometry comes from `m_dtPosition` rows (`col_name`, `f_start_x`,
 * `f_end_x`), which are offsets added to the page's left start. Each cell's text comes from
 * `sResultPrintData` and its alignment from `sResultTextAlignment`. Flags on `_data.Total`
 * (`IsPrintDc`, `IsPrintQty`, `IsPrintReceive`) record blocks already drawn, so repeated calls
 * with the same data skip them. The method returns the index one past the last product drawn on
 * this page.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Media;

using J3Main.BaseClasses.Report;

using MjLib;
using MjLib.DB;


namespace J3Main.BaseClasses
{
    public partial class ReceiptPrint
    {
        //A4 보고서형 전용 Work
        private int ReceiptPrintA4AllCustomForm_Product(PrintPreviewWindow _win, PrintData _data, int _productLineNumber, int _pageIndex, int _startIndex, int _lastIndex)
        {
            #region 초기화
            
            // 품목내역 컬러
            Color _color = Colors.Black;
            // 진하게 여부
            bool _isBold = false;
            // Only 21-line pages set this flag. It is passed into the same `Border` argument slot
            // for the product cells and the `V` marker.
            if(_productLineNumber == 21){
                _isBold = true;
            }

            // 왼쪽 시작 (~8+5)
            double _x = 13 + m_receiptOptions.marginX;
            // 상단 시작
            double _y = 25 + m_receiptOptions.marginY;

            // 상품 폰트
            double _fontsize = m_receiptOptions.ProdNameFontSize;

            #endregion

            int _notePrintIndex = 0;
            // Product rows start 50.5 below `_y`. The same 50.5 offset is used near the end of the
            // method to count how many rows this call drew.
            double _startYPosition = _y + 50.5;


            //data
            string _data1 = string.Empty;
            // `_fontAmt` is the row height, not a font size. Every drawn row adds it to
            // `_startYPosition`.
            double _fontAmt = 0;

            // 21-line pages use double-height rows of 8.5, other pages use 4.25. Both fill the
            // same band: 21 × 8.5 = 178.5 = 42 × 4.25.
            if (_productLineNumber == 21)
            {
                _fontAmt = 8.5;
            }
            else
            {
                _fontAmt = 4.25;
            }

            // Counts rows drawn on this page, starting at 0. It is compared against the page
            // limits just before it is incremented.
            int _rowCount = 0;

            // Picks the page that carries the notice and sum blocks. With
            // `IsLastPageUseNoticeView` on, it is the page whose index equals `_lastIndex`.
            // Otherwise it is the page whose index is 0.
            int _lastPage = 0; // 마지막 페이지
            // 마지막 페이지에 항상 추가 data 출력
            if (m_receiptOptions.IsLastPageUseNoticeView)
            {
                _lastPage = _lastIndex;
            }
            else
            {
                _lastPage = 0;
            }

            // `_pNameStartX` is the left edge for the quantity-total and payment labels. It is
            // replaced by the `pname` column start only when drawing begins at product 0.
            double _pNameStartX = _x + 1;
            double _totalStartX = _x + 1;

            // Width of the amount field used for totals and payment amounts. It stays 0 unless a
            // fallback or a matching `amount`/`sup_amt` column sets it.
            double _totalAmtStartX = 0;

            bool _amountXYColCheck = false;
            #region 컬럼 체크
            // Looks for an `amount` column anywhere in the layout. When none exists, the total
            // fields below fall back to fixed coordinates.
            for (int j = 0; j < m_dtPosition.Rows.Count; j++)
            {
                if (m_dtPosition.Rows[j]["col_name"].ToString() == "amount")
                {
                    _amountXYColCheck = true;
                    break;
                }
            }

            if (!_amountXYColCheck)
            {
                // Fallback position: 133.5 is assigned directly as the start with a width of 24.5,
                // matching the fixed DC field further down.
                _totalStartX = 133.5;
                _totalAmtStartX = 24.5;
            }
            #endregion

            #region 거래번호 바코드
            // The deal-number barcode is drawn only for two specific database users, and only in
            // sale mode.
            if (GVar.Db.DbUser == "shopuser01" || GVar.Db.DbUser == "shopuser02")
            {
                if (IsBizMode == BizMode.SALE)
                {
                    // Single quotes in `DealnumFrom` are doubled before it is concatenated into
                    // the query, and a null deal number becomes an empty string there. The report
                    // is built from the returned row.
                    DevExpress.XtraReports.UI.XtraReport _report = new BarCodePrint_Receipt(m_db.GetDataTable("SELECT 1 as num, dealnum as name_1, dealnum AS pce_bcode_1 FROM sale_m WHERE dealnum = '" + (_data.DealnumFrom ?? string.Empty).Replace("'", "''") + "'", true, false), 0);
                    // The image is written to a `BarcodeImages` folder under the application base
                    // directory, one PNG per deal number.
                    string _imagePath = AppDomain.CurrentDomain.BaseDirectory + "BarcodeImages\\";
                    try
                    {
                        System.IO.DirectoryInfo _dir = new System.IO.DirectoryInfo(_imagePath);
                        // `DirectoryInfo.Create` does nothing when the folder already exists. Any
                        // failure is only written to the console, and the export below still runs.
                        _dir.Create();
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                    // The file name reuses the raw deal number, so exporting the same deal again
                    // writes to the same file.
                    _imagePath = _imagePath + _data.DealnumFrom + ".png";
                    _report.ExportToImage(_imagePath);
                    // The exported image is placed 71.3 left of the page start at a fixed height.
                    // Its text is then drawn underneath as three dash-separated groups.
                    _win.Document.AddImage(_win.Image(_x - 71.3, 6, 300, 8, _imagePath, _color, 14, TextAlignment.Left, false, true, false, true, true));
                    // Splits the deal number at 6, 4 and 2 characters, e.g. `123456789012` becomes
                    // `123456-7890-12`. The value must have at least 12 characters for these
                    // `Substring` calls.
                    _win.Document.AddBorder(_win.Border(_x + 9, 20, 300, 4,
                        _data.DealnumFrom.Substring(0, 6) + "-" + _data.DealnumFrom.Substring(6, 4) + "-" + _data.DealnumFrom.Substring(10, 2), _color, 11, TextAlignment.Left,
                        m_receiptOptions.IsPrintRcptBold, false, false, false, true, "", VerticalAlignment.Center));
                }
            }
            #endregion

            #region print m_dtPosition
            // One iteration draws one product row. The loop ends at the list end or through the
            // page-full `break` further down.
            for (int i = _startIndex; i < _data.ProductList.Count; i++)
            {
                var _info = _data.ProductList[i];
                // With the Melsavia add-on, the row with `Code` 1 and that exact name is drawn in
                // red. The colour is put back to black after the row.
                if (GVar.ConfigDB.AddonMelsavia)
                {
                    if (_info.Code == 1 && _info.Name == "사용마일리지")
                    {
                        _color = Colors.Red;
                    }
                }

                // Products with a negative current quantity get a `V` marker in a 2-wide cell just
                // left of the page start.
                if (m_receiptOptions.IsCurrentQtyMinus && _info.CurrentQty < 0)
                {
                    _win.Document.AddBorder(_win.Border(_x - 4, _startYPosition, 2, _fontAmt, "V", Colors.Black, 8, TextAlignment.Right,
                        m_receiptOptions.IsPrintRcptBold, false, false, _isBold, true, "", VerticalAlignment.Center));
                }

                #region 품목 내역 루프

                // Each position row yields one cell for this product. The same loop also records
                // where total amounts and labels should later be placed.
                foreach (DataRow _dr in m_dtPosition.Rows)
                {
                    string _dr1 = string.Empty;
                    // Alignment decides a 1-unit inset. Left-aligned cells start 1 further right,
                    // and right-aligned cells are 1 narrower so text stays off the right border.
                    System.Windows.TextAlignment _textAlign = sResultTextAlignment(_dr["col_name"].ToString());

                    int _istart = 0;
                    int _iend = 0;
                    if (_textAlign == TextAlignment.Left)
                    {
                        _istart = 1;
                    }

                    if (_textAlign == TextAlignment.Right)
                    {
                        _iend = 1;
                    }

                    // The sequence prefix uses the product's list position plus one, two digits
                    // wide: index 4 gives `05 `.
                    if (_dr["col_name"].ToString() == "pname" || _dr["col_name"].ToString() == "pname_pnorm")
                    {
                        if (m_receiptOptions.IsPrintDealSeq)
                        {
                            _dr1 += String.Format("{0:00} ", (i + 1));
                        }
                    }

                    #region 인쇄 일 표시
                    // The date prefix is added in two cases. The first is a name column when the
                    // option is on and the from/to dates differ. The second applies to the two
                    // listed users, for every column, whenever the option is on.
                    if (((_dr["col_name"].ToString() == "pname" || _dr["col_name"].ToString() == "pname_pnorm")
                        && (m_receiptOptions.IsPrintDealdate &&
                            !_data.DealdateFrom.Equals(_data.DealdateTo))) ||
                        m_receiptOptions.IsPrintDealdate && (GVar.Db.DbUser == "shopuser03" || GVar.Db.DbUser == "shopuser04"))
                    {
                        // `_ddate` is local to this cell and not read afterwards.
                        string _ddate = string.Empty;

                        // `_data1` is declared outside both loops. Whatever `getPntDealDate`
                        // stores in it through `ref` carries over to later columns and later
                        // products.
                        getPntDealDate(ref _data1, ref _ddate, ref _dr1, ref _info, m_receiptOptions.IsAllDealdate);
                    }
                    #endregion

                    // The column's own text is appended after any sequence or date prefix already
                    // in `_dr1`.
                    _dr1 += sResultPrintData(_info, _dr["col_name"].ToString(), _win, _data.To, _productLineNumber);

                    if (_dr["col_name"].ToString() == "pname" || _dr["col_name"].ToString() == "pname_pnorm")
                    {
                        // With the tax mark option, tax type 0 gets a `* ` prefix and other types
                        // get two spaces, so names stay aligned either way.
                        if (m_receiptOptions.IsTaxProductMark)
                        {
                            if (_info.Tax_type == 0)
                            {
                                _dr1 = "* " + _dr1;
                            }
                            else
                            {
                                _dr1 = "  " + _dr1;
                            }
                        }
                    }

                    //삭제분 수량 붉은색 작업
                    Color _returncolor = _color;
                    // Return colouring for negative quantities: type 0 turns the whole row red,
                    // while type 2 turns only the VAT, amount, supply amount and sum columns red.
                    if (_info.Qty < 0 && m_receiptOptions.IsReturnColor)
                    {
                        if (m_receiptOptions.ReturnColorType == 0)
                        {
                            _returncolor = Colors.Red;
                        }
                        else if (m_receiptOptions.ReturnColorType == 2)
                        {
                            if (_dr["col_name"].ToString() == "vat" ||
                                _dr["col_name"].ToString() == "amount" ||
                                _dr["col_name"].ToString() == "sup_amt" ||
                                _dr["col_name"].ToString() == "sum_amount")
                            {

                                _returncolor = Colors.Red;
                            }
                        }
                    }

                    // The `qty` column turns red for a negative quantity whenever `IsReturnColor`
                    // is on, whatever `ReturnColorType` is.
                    if (_dr["col_name"].ToString() == "qty")
                    {
                        if (_info.Qty < 0 && m_receiptOptions.IsReturnColor)
                        {
                            _returncolor = Colors.Red;
                        }
                    }

                    // An MX-type barcode replaces the text of the `prod_bcode` column, but only
                    // for products that have a barcode and only on 7- or 21-line pages.
                    if (m_receiptOptions.IsPrintBarcode)
                    {
                        if (!_info.Barcode.Equals(string.Empty) && _dr["col_name"].ToString().Equals("prod_bcode") &&
                            m_receiptOptions.PrintBarcodeType == (int)DbConstList.BarCodeType.MX_Code)
                        {
                            if (_productLineNumber == 7 ||
                                _productLineNumber == 21)
                            {
                                // The image x and y are both halved relative to the text
                                // coordinates, plus 0.1 vertically, and `_dr1` is handed to
                                // `_win.Image`. The readable barcode value is drawn 5.3 lower in a
                                // font of size 8.
                                _win.Document.AddImage(_win.Image((_x + (double)_dr["f_start_x"]) / 2, (_startYPosition/2) + 0.1,
                                    (double)_dr["f_end_x"] - (double)_dr["f_start_x"] - _iend, 6, _dr1, _returncolor,
                                    14, TextAlignment.Left, false, true, false, true, true));
                                _win.Document.AddBorder(_win.Border(_x + (double)_dr["f_start_x"], _startYPosition+5.3,
                                    (double)_dr["f_end_x"] - (double)_dr["f_start_x"]- _iend, 4,
                                    _info.Barcode_Only.ToString(), _color, 8, TextAlignment.Center, m_receiptOptions.IsPrintRcptBold, false, false, false, true, "", VerticalAlignment.Center));

                                // `continue` skips the normal text cell and the number and
                                // total-position checks below for this column.
                                continue;
                            }
                        }
                    }
                    // Auto size asks `GMod.AutoFontSize` for a size derived from the base product
                    // font, the cell width and the text. The other branch uses the configured size
                    // as is.
                    if (m_receiptOptions.IsAutoFontSize)
                    {
                        double fsize = GMod.AutoFontSize(_fontsize, (double)_dr["f_end_x"] - (double)_dr["f_start_x"] - _iend, _dr1);
                        _win.Document.AddBorder(_win.Border(_x + (double)_dr["f_start_x"] + _istart, _startYPosition, (double)_dr["f_end_x"] - (double)_dr["f_start_x"]- _iend, _fontAmt, _dr1, _returncolor, fsize, _textAlign,
                            m_receiptOptions.IsPrintRcptBold, false, false, _isBold, true, "", VerticalAlignment.Center));
                    }
                    else
                    {
                        _win.Document.AddBorder(_win.Border(_x + (double)_dr["f_start_x"] + _istart, _startYPosition, (double)_dr["f_end_x"] - (double)_dr["f_start_x"]- _iend, _fontAmt, _dr1, _returncolor, _fontsize, _textAlign,
                            m_receiptOptions.IsPrintRcptBold, false, false, _isBold, true, "", VerticalAlignment.Center));
                    }

                    #region 품번
                    // The number column gets an extra cell holding the sequence, inset by 2 and
                    // drawn with the bold-style flag on. This is in addition to the cell already
                    // drawn for it above.
                    string _dr2 = string.Empty;
                    _dr2 += string.Format("{0:00} ", (i + 1));

                    if (_dr["col_name"].ToString() == "number")
                    {
                        _win.Document.AddBorder(_win.Border(_x + (double)_dr["f_start_x"] + 2, _startYPosition, (double)_dr["f_end_x"] - (double)_dr["f_start_x"], _fontAmt, _dr2, _color, _fontsize, TextAlignment.Left,
                            m_receiptOptions.IsPrintRcptBold, false, false, true, true, "", VerticalAlignment.Center));
                    }


                    #endregion

                    //가로 품목내역 합이 총합계금액 시작 위치
                    if (_dr["col_name"].ToString() == "pname" && _startIndex == 0)
                    {
                        // Only set when the page starts at product 0. On later pages the default
                        // `_x + 1` stays.
                        _pNameStartX = _x + (double)_dr["f_start_x"] + _istart;
                    }

                    #region Is Amount End X
                    //총합계 금액 시작위치
                    if (_dr["col_name"].ToString() == "amount" && _pageIndex == _lastIndex)
                    {
                        // The amount column defines where total values go, but only on the page
                        // whose index equals `_lastIndex`.
                        _totalStartX = _x + (double)_dr["f_start_x"] + _istart;
                        _totalAmtStartX = (double)_dr["f_end_x"] - (double)_dr["f_start_x"] - _iend;
                    }
                    else if (_dr["col_name"].ToString() == "sup_amt" && _pageIndex == _lastIndex)
                    {
                        //합계 금액 컬럼이 없을 경우 공급가액 합계금액위치
                        if (m_dtPosition.Select("col_name = 'amount'").Length == 0)
                        {
                            _totalStartX = _x + (double)_dr["f_start_x"] + _istart;
                            _totalAmtStartX = (double)_dr["f_end_x"] - (double)_dr["f_start_x"] - _iend;
                        }
                    }
                    #endregion
                }

                #endregion

                // Moves to the next row. The closing section divides the total advance by
                // `_fontAmt` to know how many rows were used.
                _startYPosition += _fontAmt;
                // If the loop breaks right after this row, the returned value is the index of the
                // first product not yet drawn.
                _notePrintIndex = i + 1;

                if (GVar.ConfigDB.AddonMelsavia)
                {
                    _color = Colors.Black;
                }
                //특별내용 출력 조건 확인 
                int iEndindex = 0;

                if (_productLineNumber == 21)
                {
                    // This is a row count on the page, compared with _rowCount. With 21 lines it
                    // is 18, leaving rows for the double-height notice or sum block. With 42 lines
                    // it is 37.
                    iEndindex = _productLineNumber - 3;
                }
                else
                {
                    // Other line counts reserve 5 rows, e.g. 42 − 5 = 37.
                    iEndindex = _productLineNumber - 5;
                }

                // The check runs before `_rowCount` is incremented, so stopping at count n means n
                // + 1 rows were drawn. On the notice/sum page with 21 lines, it stops at 18, i.e.
                // 19 rows. On any page, stopping at `_productLineNumber - 1` gives a full 21 or 42
                // rows.
                if ((_pageIndex == _lastPage && _rowCount == iEndindex && m_receiptOptions.IsUseNotice && m_receiptOptions.Notice.Length != 0) ||
                (_pageIndex == _lastPage && _rowCount == iEndindex && m_receiptOptions.IsSumAmt) ||
                _rowCount == _productLineNumber - 1)
                {
                    break;
                }

                _rowCount++;
            }
            #endregion

            {
                // Line budget for the trailing blocks. It starts at the page's row count, loses
                // rows reserved for the notice and sum band, then loses the product rows drawn.
                int _lineNumber = _productLineNumber;

                #region NOTE


                #region 중앙 특별공지 사항

                //마지막 페이지에서만 출력 

                if (_pageIndex == _lastPage && m_receiptOptions.IsUseNotice && m_receiptOptions.Notice.Length != 0)
                {
                    // Three single characters are stacked at 212, 216.25 and 220.5 below `_y` to
                    // form the notice label. They sit in an 11-wide column to the left of the
                    // notice text.
                    _win.Document.AddBorder(_win.Border(_x, _y + 212, 11, 4.25, "알", m_receiptOptions.NoticeColor, m_receiptOptions.NoticeFontSize, TextAlignment.Center,
                        true, false, false, true, true, "", VerticalAlignment.Center));
                    _win.Document.AddBorder(_win.Border(_x, _y + 216.25, 11, 4.25, "림", m_receiptOptions.NoticeColor, m_receiptOptions.NoticeFontSize, TextAlignment.Center,
                        true, false, false, true, true, "", VerticalAlignment.Center));
                    _win.Document.AddBorder(_win.Border(_x, _y + 220.5, 11, 4.5, "판", m_receiptOptions.NoticeColor, m_receiptOptions.NoticeFontSize, TextAlignment.Center,
                        true, false, false, true, true, "", VerticalAlignment.Center));
                    // Splitting on both CR and LF characters with `RemoveEmptyEntries` keeps CRLF
                    // pairs and blank lines from producing empty notice lines.
                    string[] _notice = m_receiptOptions.Notice.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                    double _investing = 0;
                    int _addSpace = 0;

                    // The width handed to `KorPad` depends on the sum block sharing the band: 80
                    // with per-tax sums, 88 with the combined sums, 112 with no sums.
                    if (m_receiptOptions.IsSumAmt)
                    {
                        if (m_receiptOptions.IsSumAmtEach)
                        {
                            _addSpace = 80;
                        }
                        else
                        {
                            _addSpace = 88;
                        }
                    }
                    else
                    {
                        _addSpace = 112;
                    }

                    // Notice lines start at 208.5 below `_y` and step down 4.25 each. Every line
                    // is drawn 11 tall and 173.7 wide starting 11 right of the label.
                    for (int i = 0; i < _notice.Length; i++)
                    {
                        if (i > 0)
                        {
                            _investing += 4.25;
                        }
                        _win.Document.AddBorder(_win.Border(_x + 11, _y + 208.5 + _investing, 173.7, 11, KorPad(_notice[i], _addSpace, false), m_receiptOptions.NoticeColor, m_receiptOptions.NoticeFontSize, TextAlignment.Left,
                            true, false, false, true, true, "", VerticalAlignment.Center));
                    }

                    // Reserves the band's rows from the budget: 2 double-height rows on 21-line
                    // pages, 4 single rows otherwise. This matches the earlier row stop of 19 or
                    // 38 products.
                    if (_productLineNumber == 21)
                    {
                        _lineNumber = _lineNumber - 2;
                    }
                    else
                    {
                        _lineNumber = _lineNumber - 4;
                    }
                }


                #endregion

                #region SUM AMT

                // The sum block uses the same three heights as the notice label, so both share one
                // band on the same page.
                if (_pageIndex == _lastPage && m_receiptOptions.IsSumAmt)
                {
                    double _startAmount = 0;
                    double _startSupVat = 0;
                    // Per-tax mode prints three label/value pairs at fixed x offsets 108 and 160:
                    // taxable supply, taxable VAT and tax-free supply.
                    if (m_receiptOptions.IsSumAmtEach)
                    {
                        _win.Document.AddBorder(_win.Border(_x + 108, _y + 212, 50, 4.25, "과세 공급가액 합계", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize,
                            TextAlignment.Right, false, false, false, true, true));
                        _win.Document.AddBorder(_win.Border(_x + 160, _y + 212, 23.5, 4.25, string.Format("{0:#,##0}", _data.Total.Tot_TaxY_SupAmt), m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true));

                        _win.Document.AddBorder(_win.Border(_x + 108, _y + 216.25, 50, 4.25, "과세 부가세액 합계", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right,
                            false, false, false, true, true));
                        _win.Document.AddBorder(_win.Border(_x + 160, _y + 216.25, 23.5, 4.25, string.Format("{0:#,##0}", _data.Total.Tot_TaxY_Vat), m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right,
                            false, false, false, true, true));

                        _win.Document.AddBorder(_win.Border(_x + 108, _y + 220.5, 50, 4.25, "면세 공급가액 합계", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right,
                            false, false, false, true, true));
                        _win.Document.AddBorder(_win.Border(_x + 160, _y + 220.5, 23.5, 4.25, string.Format("{0:#,##0}", _data.Total.Tot_TaxN_SupAmt), m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right,
                            false, false, false, true, true));

                    }
                    else
                    {
                        // Searches columns ending at or beyond 143, rightmost start first. The
                        // first column that starts before 163 and is at least 20 wide sets the
                        // value x to its end + `_x` − 21.
                        DataRow[] _positionData = m_dtPosition.Select(string.Format("f_end_x >= '{0}'", 143), "f_start_x DESC");
                        if (_positionData != null && _positionData.Length > 0)
                        {
                            for (int i = 0; i < _positionData.Length; i++)
                            {
                                DataRow _iDrRow = _positionData[i];
                                if (_startSupVat == 0 && Convert.ToDouble(_iDrRow["f_start_x"].ToString()) < 163)
                                {
                                    if (Convert.ToDouble(_iDrRow["f_end_x"].ToString()) - Convert.ToDouble(_iDrRow["f_start_x"].ToString()) < 20)
                                    {
                                        continue;
                                    }

                                    _startSupVat = Convert.ToDouble(_iDrRow["f_end_x"].ToString()) + _x - 21;
                                    // If that column is at least 35 wide, the label goes 15 left
                                    // of the value in the same column. E.g. column 150–185: the
                                    // value is at `_x` + 164 and the label at `_x` + 149.
                                    if (Math.Round(Convert.ToDouble(_iDrRow["f_end_x"].ToString()) - Convert.ToDouble(_iDrRow["f_start_x"].ToString())) >= 35)
                                    {
                                        _startAmount = _startSupVat - 15;
                                    }
                                    continue;
                                }

                                // Otherwise a later column at least 20 wide whose end lies left of
                                // the value x holds the label, 15 before its end. Columns starting
                                // at 163 or beyond match neither branch and are passed over.
                                if (_startAmount == 0 && _startSupVat != 0)
                                //합계금액 폭 
                                {
                                    if ((Convert.ToDouble(_iDrRow["f_end_x"].ToString())) - Convert.ToDouble(_iDrRow["f_start_x"].ToString()) < 20)
                                    {
                                        continue;
                                    }

                                    if (Convert.ToDouble(_iDrRow["f_end_x"].ToString()) + _x < _startSupVat)
                                    {
                                        _startAmount = Convert.ToDouble(_iDrRow["f_end_x"].ToString()) + _x - 15;
                                        continue;
                                    }
                                }
                            }
                        }
                        //시작 위치 설정
                        if (_startAmount == 0)
                        {
                            _startAmount = _x + 143;
                        }

                        if (_startSupVat == 0)
                        {
                            _startSupVat = _x + 143 + 20;
                        }

                        _win.Document.AddBorder(_win.Border(_startAmount, _y + 212, 15, 4.25, "과세합계", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize,
                            TextAlignment.Right, false, false, false, true, true));
                        _win.Document.AddBorder(_win.Border(_startSupVat, _y + 212, 20, 4.25, string.Format("{0:#,##0}", _data.Total.Tot_TaxY), m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right,
                            false, false, false, true, true));

                        _win.Document.AddBorder(_win.Border(_startAmount, _y + 216.25, 15, 4.25, "면세합계", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right,
                            false, false, false, true, true));
                        _win.Document.AddBorder(_win.Border(_startSupVat, _y + 216.25, 20, 4.25, string.Format("{0:#,##0}", _data.Total.Tot_TaxN), m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right,
                            false, false, false, true, true));


                        _win.Document.AddBorder(_win.Border(_startAmount, _y + 220.5, 15, 4.5, "총  합계", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right,
                            false, false, false, true, true));
                        // The grand total is computed here as `Amount` plus `Vat` from
                        // `_data.Total`.
                        _win.Document.AddBorder(_win.Border(_startSupVat, _y + 220.5, 20, 4.25,
                            string.Format("{0:#,##0}", (_data.Total.Amount + _data.Total.Vat)), m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right,
                            false, false, false, true, true));
                    }

                    // Takes the band's rows from the budget only if the notice block has not
                    // already done so. After the notice, the budget is no longer 21 or 42, so
                    // nothing is taken twice.
                    if (_productLineNumber == 21)
                    {
                        if (_lineNumber == 21)
                        {
                            _lineNumber = _lineNumber - 2;
                        }
                    }
                    else
                    {
                        if (_lineNumber == 42)
                        {
                            _lineNumber = _lineNumber - 4;
                        }
                    }
                }
                #endregion

                // Subtracts the drawn product rows. E.g. 19 rows at 8.5 advance 161.5, and 161.5 /
                // 8.5 = 19, so 21 − 2 − 19 = 0 leaves no room for the later blocks.
                _lineNumber = _lineNumber - Convert.ToInt32((_startYPosition - (_y + 50.5)) /
                                                            (_fontAmt));

                #region DC
                // Each trailing block below needs at least one budget row. Each one that prints
                // moves down a row and uses one, so earlier blocks can crowd out later ones.
                if (_lineNumber > 0 && m_receiptOptions.IsDcChangeTotal && _data.Total.Dc != 0 && !_data.Total.IsPrintDc)
                {
                    string _strDC = "DC : {0}";
                    // Amounts are rounded to the configured decimal count, with midpoints away
                    // from zero, before comma formatting.
                    string _total = string.Format(_strDC, _win.SetComma(System.Math.Round(_data.Total.Dc, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString()));

                    // The DC line uses the fixed total position 133.5 + `_x` with width 24.5,
                    // independent of the layout columns.
                    _win.Document.AddBorder(_win.Border(_x + 133.5, _startYPosition, 24.5, _fontAmt, _total, _color, m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true));

                    // Marks DC as printed on the shared totals, so a later call with the same data
                    // skips it.
                    _data.Total.IsPrintDc = true;

                    _startYPosition += _fontAmt;
                    _lineNumber--;
                }
                #endregion

                #region print Qty Sum
                // The quantity total prints once per totals object. A zero total is shown only
                // when `IsQntSumZeroView` is on.
                if (_lineNumber > 0 && m_receiptOptions.IsPrintQntSum && !_data.Total.IsPrintQty)
                {
                    if (_data.Total.Qty != 0 || m_receiptOptions.IsQntSumZeroView == true)
                    {
                        string _data2;
                        Color _totalquantycolor = _color;

                        if (System.Convert.ToDouble(_data.Total.Qty) == 0)
                        {
                            if (m_receiptOptions.IsQntSumZeroView == true)
                            {
                                _data2 = "0";
                            }
                            else
                            {
                                _data2 = string.Empty;
                            }
                        }
                        else if (_data.Total.Qty < 0 && m_receiptOptions.IsReturnColor)
                        {
                            _totalquantycolor = Colors.Red;
                            _data2 = _win.SetComma(System.Math.Round(_data.Total.Qty, GVar.ConfigDB.OptQtyDecNum, MidpointRounding.AwayFromZero).ToString());
                        }
                        else
                        {

                            _data2 = _win.SetComma(System.Math.Round(_data.Total.Qty, GVar.ConfigDB.OptQtyDecNum, MidpointRounding.AwayFromZero).ToString());
                        }

                        #region 수량합계 출력

                        _win.Document.AddBorder(_win.Border(_pNameStartX, _startYPosition, 79, _fontAmt, "[수량합계]", _totalquantycolor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Left,
                            m_receiptOptions.IsPrintRcptBold, false, false, true, true));


                        // Box view without box use builds `box/pieces(total)`. E.g. box 0 with
                        // zero view off, 5 pieces, total 5 gives `/5(5)`, which starts with `/`
                        // and is reduced to `5`.
                        if (m_receiptOptions.IsBoxQtyView && !GVar.IsBoxUse)
                        {
                            if (m_receiptOptions.IsBoxZeroView)
                            {
                                _data2 = _data.Total.BoxQty.ToString();
                            }
                            else if (_data.Total.BoxQty == 0)
                            {
                                _data2 = string.Empty;
                            }
                            else
                            {
                                _data2 = _data.Total.BoxQty.ToString();
                            }

                            _data2 += "/";

                            if (m_receiptOptions.IsPceZeroView)
                            {
                                _data2 += _data.Total.PceQty.ToString();
                            }
                            else if (_data.Total.PceQty != 0)
                            {
                                _data2 += _data.Total.PceQty.ToString();
                            }

                            _data2 += "(" + _data.Total.Qty.ToString() + ")";

                            if (_data2[0].ToString() == "/")
                            {
                                _data2 = _data.Total.Qty.ToString();
                            }

                        }
                        else if (m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse)
                        {
                            // With box use, a bowl part is added: `box/bowl/pieces(total)`. The
                            // text is reduced to the plain total only when both box and bowl parts
                            // are empty, i.e. it starts with `//`.
                            if (m_receiptOptions.IsBoxZeroView)
                            {
                                _data2 = _data.Total.BoxQty.ToString();
                            }
                            else if (_data.Total.BoxQty == 0)
                            {
                                _data2 = string.Empty;
                            }
                            else
                            {
                                _data2 = _data.Total.BoxQty.ToString();
                            }

                            _data2 += "/";

                            if (m_receiptOptions.IsBowlZeroView)
                            {
                                _data2 += _data.Total.BowlQty.ToString();
                            }
                            else if (_data.Total.BowlQty != 0)
                            {
                                _data2 += _data.Total.BowlQty.ToString();
                            }

                            _data2 += "/";

                            if (m_receiptOptions.IsPceZeroView)
                            {
                                _data2 += _data.Total.PceQty.ToString();
                            }
                            else if (_data.Total.PceQty != 0)
                            {
                                _data2 += _data.Total.PceQty.ToString();
                            }

                            _data2 += "(" + _data.Total.Qty.ToString() + ")";

                            if (_data2[0].ToString() == "/")
                            {
                                if (_data2[1].ToString() == "/")
                                {
                                    _data2 = _data.Total.Qty.ToString();
                                }
                            }
                        }

                        // The quantity value goes into the `qty` column, shifted 1 left and
                        // right-aligned. Without a `qty` column only the label is drawn.
                        foreach (DataRow _dr3 in m_dtPosition.Rows)
                        {
                            if (_dr3["col_name"].ToString() == "qty")
                            {
                                _win.Document.AddBorder(_win.Border(_x + (double)_dr3["f_start_x"] - 1, _startYPosition, (double)_dr3["f_end_x"] - (double)_dr3["f_start_x"], _fontAmt, _data2, _totalquantycolor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right,
                                    m_receiptOptions.IsPrintRcptBold, false, false, true, true));
                            }
                        }

                        // Marks the quantity total as printed on the shared totals.
                        _data.Total.IsPrintQty = true;

                        _startYPosition += _fontAmt;
                        _lineNumber--;
                        #endregion
                    }
                }
                #endregion


                #region print ReceiveMoney

                if (_lineNumber > 0 && m_receiptOptions.IsPrintReceive)
                {
                    // Payment lines need a non-zero receipt total or offset amount, and print once
                    // per totals object.
                    if (_data.Total.ReceiveTotal != 0 || _data.Total.ReceiveTotal_OffSet != 0)
                    {
                        if (!_data.Total.IsPrintReceive)
                        {
                            if (!m_receiptOptions.IsPrintReceiveBigoPoint)
                            {
                                #region 미수금액 Start X
                                // Recomputes the total value position the same way as the product
                                // loop. It is needed because that loop may draw no cells on this
                                // call.
                                foreach (DataRow _data3 in m_dtPosition.Rows)
                                {
                                    System.Windows.TextAlignment _align = sResultTextAlignment(_data3["col_name"].ToString());

                                    int _istart = 0;
                                    int _iend = 0;
                                    if (_align == TextAlignment.Left)
                                    {
                                        _istart = 1;
                                    }

                                    if (_align == TextAlignment.Right)
                                    {
                                        _iend = 1;
                                    }
                                    //총합계 금액 시작위치
                                    if (_data3["col_name"].ToString() == "amount" && _pageIndex == _lastIndex)
                                    {
                                        _totalStartX = _x + (double)_data3["f_start_x"] + _istart;
                                        _totalAmtStartX = (double)_data3["f_end_x"] - (double)_data3["f_start_x"] - _iend;
                                    }
                                    else if (_data3["col_name"].ToString() == "sup_amt" && _pageIndex == _lastIndex)
                                    {
                                        //합계 금액 컬럼이 없을 경우 공급가액 합계금액위치
                                        if (m_dtPosition.Select(string.Format("col_name = '{0}'", "amount")).Length == 0)
                                        {
                                            _totalStartX = _x + (double)_data3["f_start_x"] + _istart;
                                            _totalAmtStartX = (double)_data3["f_end_x"] - (double)_data3["f_start_x"] - _iend;
                                        }
                                    }
                                }
                                #endregion
                                string _total = _win.SetComma(System.Math.Round(_data.Total.ReceiveTotal, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                                string _amount = _win.SetComma(System.Math.Round(_data.Total.ReceiveAmount, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                                string _dc = _win.SetComma(System.Math.Round(_data.Total.ReceiveDC, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString()); //입금DC:ReceiveDC
                                string _label = string.Empty; //거래유형구분 타이틀

                                #region 입금 구분
                                // Label choice: no offset means a payment. A non-zero offset equal
                                // to the receipt total means an offset only. Any other offset
                                // means a payment plus an offset.
                                if (_data.Total.ReceiveTotal_OffSet == 0)
                                {
                                    if (!_data.Total.Compnidx)
                                    {
                                        _label = "[ 입  금(복합결제) ]";
                                    }
                                    else
                                    {
                                        // Reads the single receive row for `Nidx`. Column order
                                        // matters below: 0 deal type, 1 bank name, 2 amount, 3
                                        // used points, 4 deal date.
                                        DataTable _dt = GVar.Db.GetDataTable("SELECT dealtype, b.name, r.amount, r.usepoint ,r.dealdate " +
                                                           " FROM receive AS r LEFT JOIN bankbook AS bb ON r.bankbook_code = bb.nidx " +
                                                           "LEFT JOIN bank AS b on bb.bankcode = b.code " +
                                                           "WHERE r.nidx = " + _data.Total.Nidx, true, false);

                                        if (m_receiptOptions.IsPrintReceiveDealDate)
                                        {
                                            // Optional date prefix: six characters of the deal
                                            // date text starting at index 5.
                                            _label = _dt.Rows[0][4].ToString().Substring(5, 6);
                                        }

                                        // A zero amount with non-zero used points is labelled as
                                        // points. Otherwise deal type 0, 1 and 2 map to fixed
                                        // labels, and any other type takes its name from the code
                                        // dictionary.
                                        if (_dt.Rows[0][2].ToString() == "0" &&
                                            _dt.Rows[0][3].ToString() != "0")
                                        {
                                            _label += "[ 입  금(포인트)]";
                                        }
                                        else if (_dt.Rows[0][0].ToString() == "0")
                                        {
                                            _label += "[ 입  금(현금)]";
                                        }
                                        else if (_dt.Rows[0][0].ToString() == "1")
                                        {
                                            _label += "[ 입  금(카드)]";
                                        }
                                        else if (_dt.Rows[0][0].ToString() == "2")
                                        {
                                            if (_dt.Rows[0][1] != null)
                                            {
                                                // The bankbook label is assigned with `=`, so it
                                                // replaces the optional date prefix instead of
                                                // appending to it.
                                                _label = "[ 입  금(통장 " + _dt.Rows[0][1].ToString() + ")]";
                                            }
                                            else
                                            {
                                                _label = "[ 입  금(통장 " + _dt.Rows[0][1].ToString() + " 등)]";
                                            }

                                        }
                                        else
                                        {
                                            _label += "[ 입  금(";

                                            string _codeName = DbObject.CodeDciotionaryTable.GetNameOrCode(GVar.Db, (int)DbConstList.CodeDictionaryID.입금카드, _dt.Rows[0][0].ToString(), false);

                                            _label = _label + _codeName + ")]";
                                        }

                                    }
                                }
                                else if (_data.Total.ReceiveTotal_OffSet == _data.Total.ReceiveTotal)
                                {
                                    _label = "[ 상  계 ]";
                                }
                                else
                                {
                                    _label = "[ 입금 + 상계 ]";
                                }
                                #endregion

                                // A single summary line prints when the payment is not composite
                                // or per-type listing is off. With `IsReceiveDC`, it shows the
                                // amount plus a separate DC field at `_x` + 159; otherwise it
                                // shows the receipt total.
                                if (_data.Total.Compnidx || m_receiptOptions.IsReceiveDealType == false)
                                {
                                    if (m_receiptOptions.IsReceiveDC == true)
                                    {
                                        _win.Document.AddBorder(_win.Border(_pNameStartX, _startYPosition, 79, _fontAmt, _label, _data.ReceiveTxtColor, 11, System.Windows.TextAlignment.Left,
                                    m_receiptOptions.IsPrintRcptBold, false, false, true, true));
                                        _win.Document.AddBorder(_win.Border(_totalStartX, _startYPosition, _totalAmtStartX, _fontAmt, _amount, _data.ReceiveTxtColor, 11, System.Windows.TextAlignment.Right,
                                            m_receiptOptions.IsPrintRcptBold, false, false, true, true));
                                        _win.Document.AddBorder(_win.Border(_x + 159, _startYPosition, 24.5, _fontAmt, "입금DC: " + _dc, _data.ReceiveTxtColor, 11, System.Windows.TextAlignment.Right,
                                            m_receiptOptions.IsPrintRcptBold, false, false, true, true));
                                    }
                                    else
                                    {
                                        _win.Document.AddBorder(_win.Border(_pNameStartX, _startYPosition, 79, _fontAmt, _label, _data.ReceiveTxtColor, 11, System.Windows.TextAlignment.Left,
                                    m_receiptOptions.IsPrintRcptBold, false, false, true, true));
                                        _win.Document.AddBorder(_win.Border(_totalStartX, _startYPosition, _totalAmtStartX, _fontAmt, _total, _data.ReceiveTxtColor, 11, System.Windows.TextAlignment.Right,
                                            m_receiptOptions.IsPrintRcptBold, false, false, true, true));

                                    }

                                    _data.Total.IsPrintReceive = true;

                                    _startYPosition += _fontAmt;
                                    _lineNumber--;
                                }
                                else
                                {
                                    // Otherwise only the label prints here with an empty amount
                                    // field. The individual payments come from the block below.
                                    _win.Document.AddBorder(_win.Border(_pNameStartX, _startYPosition, 79, _fontAmt, _label, _data.ReceiveTxtColor, 11, System.Windows.TextAlignment.Left,
                                    m_receiptOptions.IsPrintRcptBold, false, false, true, true));
                                    _win.Document.AddBorder(_win.Border(_totalStartX, _startYPosition, _totalAmtStartX, _fontAmt, string.Empty, _data.ReceiveTxtColor, 11, System.Windows.TextAlignment.Right,
                                        m_receiptOptions.IsPrintRcptBold, false, false, true, true));
                                    _data.Total.IsPrintReceive = true;

                                    _startYPosition += _fontAmt;
                                    _lineNumber--;
                                }
                            }
                        }
                    }
                }

                #endregion

                #region 복합결제 입금내역 추가
                // These lines print on the last page only and stop when no row is left. Each one
                // lowers _lineNumber, so a large count can stop the closing marker from printing.
                if (_pageIndex == _lastIndex && !(_data.Total.Compnidx) && m_receiptOptions.IsReceiveDealType && _data.Total.Nidxs != null)
                {
                    // `GetReceiveInfo` rows are read by position: column 0 supplies the optional
                    // date prefix, 1 the amount and 3 the label text.
                    DataTable _nidxs = GetReceiveInfo(_data.Total.Nidxs);
                    string _compLabeltype = string.Empty;

                    string _PrintPayAmt = string.Empty;
                    // The loop also stops when the budget reaches zero, so later payments are not
                    // drawn on this page.
                    for (int i = 0; i < _nidxs.Rows.Count && _lineNumber > 0; i++)
                    {
                        _compLabeltype = string.Empty;
                        if (m_receiptOptions.IsPrintReceiveDealDate == true)
                        {
                            // Same six-character date slice from index 5 as the single payment
                            // label.
                            _compLabeltype = _nidxs.Rows[i][0].ToString().Substring(5, 6);
                        }
                        _compLabeltype += _nidxs.Rows[i][3].ToString();
                        _PrintPayAmt = _win.SetComma(System.Math.Round(GMod.ConvertDbToDouble(_nidxs.Rows[i][1]), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());

                        _win.Document.AddBorder(_win.Border(_pNameStartX, _startYPosition, 79, _fontAmt, _compLabeltype, _data.ReceiveTxtColor, 11, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
                        _win.Document.AddBorder(_win.Border(_totalStartX, _startYPosition, _totalAmtStartX , _fontAmt, _PrintPayAmt, _data.ReceiveTxtColor, 11, System.Windows.TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true));

                        _startYPosition += _fontAmt;
                        _lineNumber--;
                    }
                }
                #endregion

                // The closing marker needs one remaining budget row and is drawn 79.5 wide from
                // the page start.
                if (_lineNumber > 0 )
                {
                    #region ==== 이 하 여 백 ====

                    string _end = "==== 이 하 여 백 ====";
                    _win.Document.AddBorder(_win.Border(_x, _startYPosition, 79.5, 4.25, _end, _color, 11, TextAlignment.Center,
                        m_receiptOptions.IsPrintRcptBold, false, false, true, true));
                    #endregion
                }
            }



            // Returns the index after the last product drawn; 0 if the product loop did not run.
            return _notePrintIndex;

            #endregion

        }
    }
}
