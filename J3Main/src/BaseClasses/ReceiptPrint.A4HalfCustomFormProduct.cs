/*
 * Draws the product rows of a half-A4 custom-form receipt into a print preview document, once for
 * each half of the sheet that prints, then fills the space left in that half with summary lines.
 * Column layout comes from the m_dtPosition rows (col_name, f_start_x, f_end_x), and each cell's
 * text comes from sResultPrintData for the current product. On the page picked by
 * lastPageViewLines, a notice box and a sum box can be drawn. After that, while the row budget
 * lasts, it adds a DC total, a quantity total, receive lines and a blank-below marker. The
 * IsPrintDc, IsPrintQty and IsPrintReceive flags on _data.Total persist across calls, so each
 * summary line prints on only one page.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using System.Windows.Media;
using MjLib;

namespace J3Main.BaseClasses
{
    public partial class ReceiptPrint
    {
        #region private

        /// <summary>
        /// Draws one page of products starting at _startIndex and returns the index just past the
        /// last product drawn. That is 0 when _startIndex is at or past the end of the product
        /// list. _pageIndex is compared with lastPageViewLines to decide whether this page carries
        /// the notice and sum boxes. _lastIndex both picks that page and picks where the receive
        /// amount goes. _productLineNumber is the number of product rows per half, and the value 7
        /// switches to the double-height layout.
        /// </summary>
        private int ReceiptPrintA4HalfCustomForm_Product( PrintPreviewWindow _win, PrintData _data, int _pageIndex, int _startIndex, int _lastIndex, int _productLineNumber = 15 )
        {
            Color printColor = Colors.Black;
            // Origin of the upper half in page units. The option margins shift every element drawn
            // below, because all positions are offsets from these two values.
            double setStartX = 18.5 + m_receiptOptions.marginX;
            double setStartY = 12.5 + m_receiptOptions.marginY;

            double productFontSize = m_receiptOptions.ProdNameFontSize;
            // Stays 0 if the product loop never runs, which happens when _startIndex is not less
            // than ProductList.Count.
            int lastProductIndex = 0;

            int lastPageViewLines = 0;
            // The page that gets the notice and sum boxes. With the option on, it is the page
            // whose index equals _lastIndex; otherwise it is page 0.
            if ( m_receiptOptions.IsLastPageUseNoticeView )
                lastPageViewLines = _lastIndex;
            else
                lastPageViewLines = 0;

            // Row index at which the loop stops early on the notice page. idx starts at 0 and is
            // tested after each row is drawn, so 11 allows 12 rows and 5 allows 6 rows.
            int printLines = 11;
            bool is7lines = false;
            double lineHeihgt = 0;

            // The 7-row layout doubles the row height, so 7 rows of 8.5 fill about the same height
            // as 14 rows of 4.25. is7lines is passed on to each Border call.
            if ( _productLineNumber == 7 )
            {
                lineHeihgt = 8.5;
                printLines = 5;
                is7lines = true;
            }
            else
            {
                lineHeihgt = 4.25;
            }

            double noticeSetStartX = setStartX + 1;
            double qtySetStartX = setStartX + 1;
            double Qty_width = 0;
            bool find = false;
            // Checks whether any column is named "amount". If none is, the receive value falls
            // back to a fixed cell at 133.5 that is 24.5 wide. Otherwise it keeps setStartX + 1
            // and width 0 until the receive block sets the real column.
            for ( int i = 0 ; i < m_dtPosition.Rows.Count ; i++ )
            {
                if ( m_dtPosition.Rows[i][ "col_name" ].ToString() == "amount" )
                {
                    find = true;
                    break;
                }
            }
            if ( find == false )
            {
                qtySetStartX = 133.5;
                Qty_width = 24.5;
            }

            // pn 0 draws the upper half and pn 1 the lower half. PrintA4HalfPaperUpDown 1 draws
            // only the upper half, 2 skips the upper pass, and any other value draws both.
            for ( int pn = 0 ; pn < 2 ; pn++ )
            {
                if ( pn == 0 && m_receiptOptions.PrintA4HalfPaperUpDown == 2 )
                    continue;
                else if ( pn == 1 && m_receiptOptions.PrintA4HalfPaperUpDown == 1 )
                    break;
                else if ( pn == 1 && m_receiptOptions.PrintA4HalfPaperUpDown != 1 )
                {
                    if ( m_receiptOptions.PrintA4HalfPaperUpDown == 0 || ( _win.m_bPrintBack == false ) )     // if it is not a front side to print
                    {
                        // Moves the origin down by 148.4, about half an A4 height, for the lower
                        // half. This happens at most once per call, because pass 1 runs once. In
                        // mode 2 with m_bPrintBack set, the lower pass draws at the upper
                        // position.
                        setStartY += 148.4;
                    }
                }

                double posY = setStartY + 50.5;
                // Passed by ref into getPntDealDate, so its value carries from one product to the
                // next within a half. It is reset for each half.
                string number = string.Empty;
                int idx = 0;

                // Both passes start at _startIndex, so the lower half repeats the same products as
                // the upper half.
                for ( int i = _startIndex ; i < _data.ProductList.Count ; i++ )
                {
                    ProductInfo drProd = _data.ProductList[ i ];

                    if ( GVar.ConfigDB.AddonMelsavia == true )
                    {
                        if ( drProd.Code == 1 && drProd.Name == "사용마일리지" )
                        {
                            printColor = Colors.Red;
                        }
                    }

                    if ( m_receiptOptions.IsCurrentQtyMinus == true && drProd.CurrentQty < 0 )
                    {
                        // Draws a "V" marker 4 units left of the row when the current stock
                        // quantity is below zero.
                        _win.Document.AddBorder( _win.Border( setStartX - 4, posY, 2, lineHeihgt, "V", Colors.Black, 8, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, is7lines, true ) );
                    }

                    #region AddBorder
                    // Each position row is one printed column, and the columns are drawn in table
                    // order.
                    foreach ( DataRow item in m_dtPosition.Rows )
                    {
                        string strLineData = string.Empty;
                        TextAlignment printTextAlignment = sResultTextAlignment( item[ "col_name" ].ToString() );
                        int alignNum1 = 0;
                        int alignNum2 = 0;
                        // Left-aligned cells are inset by 1 and right-aligned cells lose 1 from
                        // their width. For example, a right-aligned column from 20 to 60 draws at
                        // setStartX + 20 with width 39.
                        if ( printTextAlignment == TextAlignment.Left )
                        {
                            alignNum1 = 1;
                        }
                        if ( printTextAlignment == TextAlignment.Right )
                        {
                            alignNum2 = 1;
                        }
                        if ( item[ "col_name" ].ToString() == "pname" || item[ "col_name" ].ToString() == "pname_pnorm")
                        {
                            if ( m_receiptOptions.IsPrintDealSeq == true )
                            {
                                // Adds a two-digit sequence from the absolute list index, so
                                // numbering continues across pages. With _startIndex 15, the first
                                // row prints "16 ".
                                strLineData += string.Format( "{0:00} ", i + 1 );
                            }
                        }
                        // && binds tighter than ||. The date prefix is therefore added either for
                        // a name column when the deal dates differ, or for any column when the DB
                        // user matches one of the two names. Both cases need IsPrintDealdate.
                        if ( ( item[ "col_name" ].ToString() == "pname" || item[ "col_name" ].ToString() == "pname_pnorm")
                            && m_receiptOptions.IsPrintDealdate == true && _data.DealdateFrom.Equals( _data.DealdateTo ) == false
                            || ( m_receiptOptions.IsPrintDealdate == true && ( GVar.Db.DbUser == "user_a" || GVar.Db.DbUser == "user_b" ) )
                            )
                        {
                            string ndDateString = string.Empty;
                            getPntDealDate( ref number, ref ndDateString, ref strLineData, ref drProd, m_receiptOptions.IsAllDealdate );
                        }
                        // The cell value is appended after any sequence and date prefix built
                        // above.
                        strLineData += sResultPrintData( drProd, item[ "col_name" ].ToString(), _win, _data.To, _productLineNumber );

                        if ( item[ "col_name" ].ToString() == "pname" || item["col_name"].ToString() == "pname_pnorm")
                        {
                            if ( m_receiptOptions.IsTaxProductMark == true )
                            {
                                // Tax-type-0 products get "* " in front of the whole text,
                                // including the sequence number. Other products get two spaces so
                                // the names still line up.
                                if ( drProd.Tax_type == 0 )
                                {
                                    strLineData = "* " + strLineData;
                                }
                                else
                                {
                                    strLineData = "  " + strLineData;
                                }
                            }
                        }

                        // Per-cell color starts from the row color. For returns (Qty < 0) with
                        // IsReturnColor on, type 0 makes every cell red, type 2 makes only the
                        // vat, amount, sup_amt and sum_amount cells red, and the qty cell turns
                        // red under any type.
                        Color printColor2 = printColor;
                        if ( drProd.Qty < 0 && m_receiptOptions.IsReturnColor == true )
                        {
                            if ( m_receiptOptions.ReturnColorType == 0 )
                            {
                                printColor2 = Colors.Red;
                            }
                            else if ( m_receiptOptions.ReturnColorType == 2 )
                            {
                                if ( item[ "col_name" ].ToString() == "vat" || item["col_name"].ToString() == "amount" || item["col_name"].ToString() == "sup_amt" || item["col_name"].ToString() == "sum_amount")
                                {
                                    printColor2 = Colors.Red;
                                }
                            }
                        }

                        if ( item[ "col_name" ].ToString() == "qty" )
                        {
                            if ( drProd.Qty < 0 && m_receiptOptions.IsReturnColor == true )
                            {
                                printColor2 = Colors.Red;
                            }
                        }
                        if (m_receiptOptions.IsDcRed == true && item["col_name"].ToString() == "dc")
                        {
                            printColor2 = Colors.Red;
                        }
                        if ( m_receiptOptions.IsPrintBarcode == true && drProd.Barcode.Equals( string.Empty ) == false
                            && item[ "col_name" ].ToString().Equals( "prod_bcode" ) == true )
                        {
                            // Barcode type 4 is drawn as an image only in the 7- and 21-row
                            // layouts. The image is passed halved coordinates, and the plain
                            // barcode text is drawn 5.3 below it. continue skips the normal text
                            // cell for this column; other types and layouts fall through and draw
                            // text.
                            if ( m_receiptOptions.PrintBarcodeType == 4 )
                            {
                                int centerValue = _productLineNumber;

                                if ( centerValue == 7 || centerValue == 21 )
                                {
                                    _win.Document.AddImage( _win.Image( ( setStartX + ( double )item[ "f_start_x" ] ) / 2, posY / 2 + 0.1, (( double )item[ "f_end_x" ] - ( double )item[ "f_start_x" ]) - alignNum2, 6, strLineData, printColor2, 14, TextAlignment.Left, false, true, false, true, true ) );

                                    _win.Document.AddBorder( _win.Border( setStartX + ( double )item[ "f_start_x" ], posY + 5.3, (( double )item[ "f_end_x" ] - ( double )item[ "f_start_x" ]) - alignNum2, 4, drProd.Barcode_Only.ToString(), printColor, 8, TextAlignment.Center, m_receiptOptions.IsPrintRcptBold, false, false, false, true ) );
                                    continue;
                                }
                            }
                        }

                        if ( m_receiptOptions.IsAutoFontSize == true )
                        {
                            // AutoFontSize receives the base size, the usable column width and the
                            // text, and its result replaces the configured size for this cell
                            // only.
                            double reProductFontSize = GMod.AutoFontSize( productFontSize, ( ( double )item[ "f_end_x" ] - ( double )item[ "f_start_x" ] ) - alignNum2, strLineData );
                            _win.Document.AddBorder( _win.Border( setStartX + ( double )item[ "f_start_x" ] + alignNum1, posY, ( ( double )item[ "f_end_x" ] - ( double )item[ "f_start_x" ] ) - alignNum2, lineHeihgt, strLineData,
                                                                printColor2, reProductFontSize, printTextAlignment, m_receiptOptions.IsPrintRcptBold, false, false, is7lines, true ) );
                        }
                        else
                        {
                            _win.Document.AddBorder( _win.Border( setStartX + ( double )item[ "f_start_x" ] + alignNum1, posY, ( ( double )item[ "f_end_x" ] - ( double )item[ "f_start_x" ] ) - alignNum2, lineHeihgt, strLineData,
                                printColor2, productFontSize, printTextAlignment, m_receiptOptions.IsPrintRcptBold, false, false, is7lines, true ) );
                        }

                        if ( item[ "col_name" ].ToString() == "pname" && _startIndex == 0 )
                        {
                            // Runs on every row but always yields the same value, which is the
                            // pname column's left edge on the first page.
                            noticeSetStartX = setStartX + ( double )item[ "f_start_x" ] + alignNum1;
                        }

                        // The number column prints the same absolute index as the sequence prefix,
                        // with a fixed inset of 2 and left alignment regardless of the column's
                        // alignment setting.
                        string strNumber = string.Empty;
                        strNumber += string.Format( "{0:00} ", i + 1 );
                        if ( item[ "col_name" ].ToString() == "number" )
                        {
                            _win.Document.AddBorder( _win.Border( setStartX + ( double )item[ "f_start_x" ] + 2, posY, ( ( double )item[ "f_end_x" ] - ( double )item[ "f_start_x" ] ), lineHeihgt, strNumber, printColor, productFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true ) );
                        }
                    }
                    #endregion

                    posY += lineHeihgt;

                    // One past the absolute index just drawn. If the loop stops early, this is
                    // where the next page should resume.
                    lastProductIndex = i + 1;

                    // Restores black after a return row for type 0. Type 2 colors only per cell
                    // through printColor2, so printColor is not touched there.
                    if ( m_receiptOptions.IsReturnColor == true )
                    {
                        if ( m_receiptOptions.ReturnColorType == 0 )
                        {
                            printColor = Colors.Black;
                        }
                    }

                    if ( GVar.ConfigDB.AddonMelsavia == true )
                    {
                        printColor = Colors.Black;
                    }
                    // The loop stops after _productLineNumber rows per half, because idx counts
                    // from 0 and the check is idx == _productLineNumber - 1. On the page selected
                    // by lastPageViewLines it can also stop earlier, when the per-page row index
                    // idx reaches printLines (11, or 5 for the 7-line layout). That leaves room for
                    // the notice box or the sum box.
                    if ( ( _pageIndex == lastPageViewLines && idx == printLines && m_receiptOptions.IsUseNotice && m_receiptOptions.Notice.Length != 0 ) || ( _pageIndex == lastPageViewLines && idx == printLines && m_receiptOptions.IsSumAmt ) || idx == ( _productLineNumber - 1 ) )
                    {
                        break;
                    }
                    idx++;
                }
                int remainLines = _productLineNumber;
                if ( _pageIndex == lastPageViewLines && m_receiptOptions.IsUseNotice == true && m_receiptOptions.Notice.Length != 0 )
                {
                    // Three stacked label cells, 12 wide, at 101.5, 105.75 and 110 below the
                    // origin. They form the left edge of the notice box.
                    _win.Document.AddBorder( _win.Border( setStartX, setStartY + 101.5, 12, 4.25, "알", m_receiptOptions.NoticeColor, m_receiptOptions.NoticeFontSize, TextAlignment.Center, true, false, false, true, true ) );
                    _win.Document.AddBorder( _win.Border( setStartX, setStartY + 105.75, 12, 4.25, "림", m_receiptOptions.NoticeColor, m_receiptOptions.NoticeFontSize, TextAlignment.Center, true, false, false, true, true ) );
                    _win.Document.AddBorder( _win.Border( setStartX, setStartY + 110, 12, 4.5, "판", m_receiptOptions.NoticeColor, m_receiptOptions.NoticeFontSize, TextAlignment.Center, true, false, false, true, true ) );
                    // The split uses both '\r' and '\n' as separators and drops empty pieces, so
                    // blank lines in the notice are not printed. Each remaining line goes 4.25
                    // lower, starting from 97.5.
                    string[] arrSpec = m_receiptOptions.Notice.Split( System.Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries );
                    double lineAddY = 0;
                    int noticeWidthStandard = 0;
                    // Pad width for KorPad. It is 80 next to the three-line totals box and 88 next
                    // to the combined sum box, and 112 when no sum box shares the area.
                    if ( m_receiptOptions.IsSumAmt == true )
                    {
                        if ( m_receiptOptions.IsSumAmtEach == true )
                            noticeWidthStandard = 80;
                        else
                            noticeWidthStandard = 88;
                    }
                    else
                    {
                        noticeWidthStandard = 64 + 8 + 40;
                    }
                    for ( int i = 0 ; i < arrSpec.Length ; i++ )
                    {
                        if ( i > 0 )
                            lineAddY += 4.25;

                        _win.Document.AddBorder( _win.Border( setStartX + 11, setStartY + 97.5 + lineAddY, 133 + 40.7, 12, KorPad( arrSpec[ i ], noticeWidthStandard, false ), m_receiptOptions.NoticeColor, m_receiptOptions.NoticeFontSize, TextAlignment.Left, true, false, false, true, true ) );
                    }
                    // 3 rows of 4.25 cover the 12.75-high notice band, and in the 7-row layout 1
                    // row of 8.5 covers most of it.
                    if ( _productLineNumber == 7 )
                    {
                        remainLines -= 1;
                    }
                    else
                    {
                        remainLines -= 3;
                    }
                }

                if ( _pageIndex == lastPageViewLines && m_receiptOptions.IsSumAmt == true )
                {
                    double taxYAmtStart = 0;
                    double taxYAmtEnd = 0;
                    // IsSumAmtEach draws three label/value pairs at fixed x 108 and 160. They hold
                    // the taxable supply amount, the taxable VAT and the tax-free supply amount,
                    // in the same vertical band as the notice box.
                    if ( m_receiptOptions.IsSumAmtEach == true )
                    {
                        _win.Document.AddBorder( _win.Border( setStartX + 108, setStartY + 101.5, 50, 4.25, "과세 공급가액 합계", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true ) );
                        _win.Document.AddBorder( _win.Border( setStartX + 160, setStartY + 101.5, 23.5, 4.25, string.Format( "{0:#,##0}", _data.Total.Tot_TaxY_SupAmt ), m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true ) );
                        _win.Document.AddBorder( _win.Border( setStartX + 108, setStartY + 105.75, 50, 4.25, "과세 부가세액 합계", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true ) );
                        _win.Document.AddBorder( _win.Border( setStartX + 160, setStartY + 105.75, 23.5, 4.25, string.Format( "{0:#,##0}", _data.Total.Tot_TaxY_Vat ), m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true ) );
                        _win.Document.AddBorder( _win.Border( setStartX + 108, setStartY + 110, 50, 4.25, "면세 공급가액 합계", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true ) );
                        _win.Document.AddBorder( _win.Border( setStartX + 160, setStartY + 110, 23.5, 4.25, string.Format( "{0:#,##0}", _data.Total.Tot_TaxN_SupAmt ), m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true ) );
                    }
                    else
                    {
                        DataRow[] foundRows;
                        // Picks the columns that reach x 145 or further to the right, so the sum
                        // box lines up with the money columns near the right edge.
                        foundRows = m_dtPosition.Select( string.Format( "f_end_x >= '{0}'", 145 ) );
                        if ( foundRows != null && foundRows.Length > 0)
                        {
                            for ( int i = 0 ; i < foundRows .Length; i++ )
                            {
                                DataRow row = foundRows[ i ];
                                // Label x comes from the first such column that starts left of
                                // 145. Columns narrower than 15 are skipped; up to 35 wide, the
                                // label starts 15 before the column's end; wider columns put it at
                                // the column start. 0 means not yet found.
                                if ( taxYAmtStart == 0 && Convert.ToDouble( row[ "f_start_x" ].ToString() ) < 145 )
                                {
                                    if (Convert.ToDouble(row["f_end_x"].ToString()) - Convert.ToDouble(row["f_start_x"].ToString()) < 15)
                                        continue;
                                    else if (Convert.ToDouble(row["f_end_x"].ToString()) - Convert.ToDouble(row["f_start_x"].ToString()) <= 35)
                                        taxYAmtStart = Convert.ToDouble(row["f_end_x"].ToString()) - 15 + setStartX;
                                    else
                                        taxYAmtStart = Convert.ToDouble( row[ "f_start_x" ].ToString() ) + setStartX;
                                }
                                // Value x comes from the first column at least 20 wide. For
                                // example, with columns 130–160 and 160–185, the label goes at
                                // setStartX + 145. The first column starts left of that and sets
                                // nothing, and the second puts the value at setStartX + 160.
                                if (taxYAmtEnd == 0 && (Convert.ToDouble(row["f_end_x"].ToString()) - Convert.ToDouble(row["f_start_x"].ToString()) >= 20))
                                {
                                    if ((Convert.ToDouble(row["f_start_x"].ToString()) + setStartX) == taxYAmtStart)
                                        taxYAmtEnd = taxYAmtStart + 15;
                                    else if (Convert.ToDouble(row["f_start_x"].ToString()) + setStartX > taxYAmtStart)
                                        taxYAmtEnd = Convert.ToDouble(row["f_start_x"].ToString()) + setStartX;
                                }
                            }
                        }
                        // Fixed positions used when no column in the table qualified.
                        if (taxYAmtStart == 0)
                            taxYAmtStart = setStartX + 117.3;
                        if (taxYAmtEnd == 0)
                            taxYAmtEnd = setStartX + 138;

                        _win.Document.AddBorder(_win.Border(taxYAmtStart, setStartY + 101.5, 15, 4.25, "과세합계", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, false, false, false, true, true));
                        _win.Document.AddBorder(_win.Border(taxYAmtEnd, setStartY + 101.5, 20, 4.25, string.Format("{0:#,##0}", _data.Total.Tot_TaxY), m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true));
                        _win.Document.AddBorder(_win.Border(taxYAmtStart, setStartY + 105.75, 15, 4.25, "면세합계", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, false, false, false, true, true));
                        _win.Document.AddBorder(_win.Border(taxYAmtEnd, setStartY + 105.75, 20, 4.25, string.Format("{0:#,##0}", _data.Total.Tot_TaxN), m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true));
                        _win.Document.AddBorder(_win.Border(taxYAmtStart, setStartY + 110, 15, 4.5, "총  합계", m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, false, false, false, true, true));
                        _win.Document.AddBorder(_win.Border(taxYAmtEnd, setStartY + 110, 20, 4.25, string.Format("{0:#,##0}", _data.Total.Amount + _data.Total.Vat), m_receiptOptions.NoticeColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, false, false, false, true, true));
                    }

                    // The sum box shares the notice band, so it reserves rows only if the notice
                    // has not already taken them, which is when remainLines is still the full
                    // count.
                    if (_productLineNumber == 7)
                    {
                        if (remainLines == 7)
                        {
                            remainLines -= 1;
                        }
                    }
                    else
                    {
                        if (remainLines == 15)
                        {
                            remainLines -= 3;
                        }
                    }
                }

                // Subtracts the product rows drawn in this half. For example, 12 rows in the
                // 15-row layout advance posY by 51, and 51 / 4.25 = 12, so 15 − 3 − 12 leaves no
                // rows and nothing below prints. Convert.ToInt32 rounds, which absorbs
                // floating-point error.
                remainLines -= Convert.ToInt32( ( posY - ( setStartY + 50.5 ) ) / lineHeihgt );

                // The DC total line prints only while rows remain, DC is non-zero and no earlier
                // page printed it. It goes at fixed x 133.5.
                if ( remainLines > 0 && m_receiptOptions.IsDcChangeTotal == true && _data.Total.Dc != 0 )
                {
                    if ( _data.Total.IsPrintDc == false )
                    {
                        string getDcNum = "DC : {0}";
                        // Rounded away from zero to OptAmtDecNum decimals before SetComma adds
                        // separators.
                        getDcNum = string.Format(getDcNum, _win.SetComma(Math.Round(_data.Total.Dc, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString()));
                        _win.Document.AddBorder( _win.Border( setStartX + 133.5, posY, 24.5, 4.25, getDcNum, printColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, is7lines, true ) );
                        // The printed flag is set only on the last pass drawn (the second, or the
                        // first when only the upper half prints). That way the upper half still
                        // draws this line and the lower half draws it too. Once set, later calls
                        // skip it.
                        if ( pn == 1 || m_receiptOptions.PrintA4HalfPaperUpDown == 1 )      // this processing is the data for the half view paper
                        {
                            _data.Total.IsPrintDc = true;
                        }
                        posY += lineHeihgt;
                        remainLines -= 1;
                    }
                }
                // The quantity total prints when it is non-zero or when zero display is enabled,
                // and only once across pages because of IsPrintQty.
                if ( remainLines > 0 && m_receiptOptions.IsPrintQntSum == true )
                {
                    if ( _data.Total.Qty != 0 || m_receiptOptions.IsQntSumZeroView == true )
                    {
                        if ( _data.Total.IsPrintQty == false )
                        {
                            string getQtyNum = string.Empty;
                            Color printColor2 = printColor;
                            if ( Convert.ToDouble( _data.Total.Qty ) == 0 )
                            {
                                if ( m_receiptOptions.IsQntSumZeroView == true )
                                    getQtyNum = "0";
                                else
                                    getQtyNum = string.Empty;
                            }
                            else if ( _data.Total.Qty < 0 && m_receiptOptions.IsReturnColor == true )
                            {
                                printColor2 = Colors.Red;
                                getQtyNum = _win.SetComma( Math.Round(_data.Total.Qty, GVar.ConfigDB.OptQtyDecNum, MidpointRounding.AwayFromZero).ToString() );
                            }
                            else
                            {
                                getQtyNum = _win.SetComma( Math.Round(_data.Total.Qty, GVar.ConfigDB.OptQtyDecNum, MidpointRounding.AwayFromZero).ToString() );
                            }
                            _win.Document.AddBorder( _win.Border( noticeSetStartX, posY, 79, 4.25, "[수량합계]", printColor2, m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true ) );
                            // Box/piece format "box/piece(total)". For example, 2 boxes, 5 pieces
                            // and total 29 give "2/5(29)". If the box part is empty, the text
                            // starts with "/" and collapses to the plain total, which is not
                            // rounded here.
                            if ( m_receiptOptions.IsBoxQtyView == true && GVar.IsBoxUse == true && GVar.IsBowlUse == false )
                            {
                                if ( m_receiptOptions.IsBoxZeroView == true )
                                    getQtyNum = _data.Total.BoxQty.ToString();
                                else if ( _data.Total.BoxQty != 0 )
                                    getQtyNum = _data.Total.BoxQty.ToString();
                                else
                                    getQtyNum = string.Empty;
                                getQtyNum += "/";
                                if ( m_receiptOptions.IsPceZeroView == true )
                                    getQtyNum += _data.Total.PceQty.ToString();
                                else if ( _data.Total.PceQty != 0 )
                                    getQtyNum += _data.Total.PceQty.ToString();
                                getQtyNum += "(" + _data.Total.Qty.ToString() + ")";
                                if ( getQtyNum[ 0 ].ToString() == "/" )
                                    getQtyNum = _data.Total.Qty.ToString();
                            }
                            else if ( m_receiptOptions.IsBoxQtyView == true && GVar.IsBoxUse == true && GVar.IsBowlUse == true )
                            {
                                if ( m_receiptOptions.IsBoxZeroView == true )
                                    getQtyNum = _data.Total.BoxQty.ToString();
                                else if ( _data.Total.BoxQty != 0 )
                                    getQtyNum = _data.Total.BoxQty.ToString();
                                else
                                    getQtyNum = string.Empty;
                                getQtyNum += "/";
                                if ( m_receiptOptions.IsBowlZeroView == true )
                                    getQtyNum += _data.Total.BowlQty.ToString();
                                else if ( _data.Total.BowlQty != 0 )
                                    getQtyNum += _data.Total.BowlQty.ToString();
                                getQtyNum += "/";
                                if ( m_receiptOptions.IsPceZeroView == true )
                                    getQtyNum += _data.Total.PceQty.ToString();
                                else if ( _data.Total.PceQty != 0 )
                                    getQtyNum += _data.Total.PceQty.ToString();
                                getQtyNum += "(" + _data.Total.Qty.ToString() + ")";
                                if ( getQtyNum[ 0 ].ToString() == "/" )
                                {
                                    if ( getQtyNum[ 1 ].ToString() == "/" )
                                        getQtyNum = _data.Total.Qty.ToString();
                                }
                            }
                            // The quantity text is written into every column named "qty",
                            // right-aligned.
                            foreach ( DataRow item in m_dtPosition.Rows )
                            {
                                if ( item[ "col_name" ].ToString() == "qty" )
                                {
                                    _win.Document.AddBorder( _win.Border( setStartX + ( double )item[ "f_start_x" ], posY, ( ( double )item[ "f_end_x" ] - ( double )item[ "f_start_x" ] ), 4.25, getQtyNum, printColor2, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true ) );
                                }
                            }

                            if ( pn == 1 || m_receiptOptions.PrintA4HalfPaperUpDown == 1 )      // this processing is the data for the half view paper
                            {
                                _data.Total.IsPrintQty = true;
                            }
                            posY += lineHeihgt;
                            remainLines -= 1;
                        }
                    }
                }
                // Taken before the receive block can set IsPrintReceive. The per-receive listing
                // below therefore still runs in the same pass that printed the receive summary.
                bool isReceivePending = _data.Total.IsPrintReceive == false;
                if ( remainLines > 0 && m_receiptOptions.IsPrintReceive == true )
                {
                    // Receive lines appear only when there is a received amount or an offset
                    // amount.
                    if ( _data.Total.ReceiveTotal != 0 || _data.Total.ReceiveTotal_OffSet != 0 )
                    {
                        if ( _data.Total.IsPrintReceive == false )
                        {
                            string getRcpmentNum = string.Empty;
                            string getRcpmentNumm = string.Empty;
                            string getRcpmentAmount = string.Empty;
                            string getRcpmentDcNum = string.Empty;
                            foreach ( DataRow item in m_dtPosition.Rows )
                            {
                                TextAlignment printTextAlignment = sResultTextAlignment( item[ "col_name" ].ToString() );
                                int alignNum1 = 0;
                                int alignNum2 = 0;
                                if ( printTextAlignment == TextAlignment.Left )
                                {
                                    alignNum1 = 1;
                                }
                                if ( printTextAlignment == TextAlignment.Right )
                                {
                                    alignNum2 = 1;
                                }
                                // On the page equal to _lastIndex, the value cell takes the amount
                                // column, or the sup_amt column when no amount column exists. On
                                // other pages it keeps the values set before the loop.
                                if ( (item[ "col_name" ].ToString() == "amount" && _pageIndex == _lastIndex)
                                    || (item["col_name"].ToString() == "sup_amt" && _pageIndex == _lastIndex && m_dtPosition.Select("col_name = 'amount'").Length == 0)
                                )
                                {
                                    qtySetStartX = setStartX + ( double )item[ "f_start_x" ] + alignNum1;
                                    Qty_width = ( ( double )item[ "f_end_x" ] - ( double )item[ "f_start_x" ] ) - alignNum2;
                                }
                            }

                            getRcpmentNum = string.Empty;
                            // Label choice: offset 0 means a plain receive, an offset equal to the
                            // total means offset only, and anything else means receive plus
                            // offset.
                            if ( _data.Total.ReceiveTotal_OffSet == 0 )
                            {
                                // Compnidx false uses the combined-payment label. Otherwise the
                                // single receive row is read by Nidx, with columns 0 dealtype, 1
                                // bank name, 2 amount, 3 usepoint and 4 dealdate.
                                if ( _data.Total.Compnidx == false )
                                {
                                    getRcpmentNum = "[ 입  금(복합결제) ]";
                                }
                                else
                                {
                                    DataTable myTable = GVar.Db.GetDataTable("SELECT dealtype, b.name, r.amount, r.usepoint ,r.dealdate " +
                                        " FROM receive AS r LEFT JOIN bankbook AS bb ON r.bankbook_code = bb.nidx LEFT JOIN bank AS b on bb.bankcode = b.code " +
                                        "WHERE r.nidx = " + _data.Total.Nidx.ToString(), true, false);

                                    if(m_receiptOptions.IsPrintReceiveDealDate == true)
                                    {
                                        // Takes characters 5 to 10 of the deal date's text form as
                                        // a prefix. This throws if that text is shorter than 11
                                        // characters.
                                        getRcpmentNum = myTable.Rows[0][4].ToString().Substring(5, 6);
                                    }

                                    // A zero amount with non-zero points gets the points label.
                                    // Otherwise dealtype 0, 1 and 2 map to cash, card and
                                    // bankbook. The bankbook branch assigns the label instead of
                                    // appending it, so the date prefix is not kept there.
                                    if ( myTable.Rows[ 0 ][ 2 ].ToString() == "0" && myTable.Rows[ 0 ][ 3 ].ToString() != "0" )
                                    {
                                        getRcpmentNum += "[ 입  금(포인트)]";
                                    }
                                    else if ( myTable.Rows[ 0 ][ 0 ].ToString() == "0" )
                                    {
                                        getRcpmentNum += "[ 입  금(현금)]";
                                    }
                                    else if ( myTable.Rows[ 0 ][ 0 ].ToString() == "1" )
                                    {
                                        getRcpmentNum += "[ 입  금(카드)]";
                                    }
                                    else if ( myTable.Rows[ 0 ][ 0 ].ToString() == "2" )
                                    {
                                        if ( myTable.Rows[ 0 ][ 1 ] != null )
                                        {
                                            getRcpmentNum = "[ 입  금(통장 " + myTable.Rows[ 0 ][ 1 ].ToString() + ")]";
                                        }
                                        else
                                        {
                                            getRcpmentNum = "[ 입  금(통장 " + myTable.Rows[ 0 ][ 1 ].ToString() + " 등)]";
                                        }
                                    }
                                    else
                                    {
                                        getRcpmentNum += "[ 입  금(";
                                        // Other deal types take their name from code dictionary
                                        // group 6. Names over 25 bytes in the default encoding go
                                        // through KorPad at 25.
                                        string dealName = J3Main.DbObject.CodeDciotionaryTable.GetNameOrCode(GVar.Db, 6, myTable.Rows[0][0].ToString(), false, false);
                                        if (Encoding.Default.GetBytes(dealName).Length > 25)
                                        {
                                            dealName = GMod.KorPad(dealName, 25, false);
                                        }

                                        getRcpmentNum += dealName + ")]";
                                    }
                                }
                            }
                            else if ( _data.Total.ReceiveTotal_OffSet == _data.Total.ReceiveTotal )
                            {
                                getRcpmentNum = "[ 상  계 ]";
                            }
                            else
                            {
                                getRcpmentNum = "[ 입금 + 상계 ]";
                            }

                            getRcpmentNumm = _data.Total.ReceiveTotal.ToString( "#,##0" );              // total
                            getRcpmentAmount = _data.Total.ReceiveAmount.ToString( "#,##0" );         // 실제 금액만
                            getRcpmentDcNum = _data.Total.ReceiveDC.ToString( "#,##0" );            // 입금 할인율만

                            // For a single receive with deal-type listing off, the value cell
                            // shows the total unless receive DC is printed separately. In that
                            // case it shows the amount alone and adds a DC cell at x + 159. All
                            // other cases show ReceiveAmount.
                            bool isSingleReceive = _data.Total.Compnidx == true && m_receiptOptions.IsReceiveDealType == false;
                            string receiveAmountText = getRcpmentAmount;
                            if ( isSingleReceive == true && m_receiptOptions.IsReceiveDC == false )
                            {
                                receiveAmountText = getRcpmentNumm;
                            }

                            _win.Document.AddBorder( _win.Border( noticeSetStartX, posY, 79, 4.25, getRcpmentNum, _data.ReceiveTxtColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true ) );
                            // For these two DB users, the total always goes in a fixed cell at x +
                            // 130 instead of the amount column.
                            if ( GVar.Db.DbUser == "user_c" || GVar.Db.DbUser == "user_d" )
                                _win.Document.AddBorder( _win.Border( setStartX + 130, posY, 24.5, 4.25, getRcpmentNumm, _data.ReceiveTxtColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true ) );
                            else
                                _win.Document.AddBorder( _win.Border( qtySetStartX, posY, Qty_width, 4.25, receiveAmountText, _data.ReceiveTxtColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true ) );
                            if ( isSingleReceive == true && m_receiptOptions.IsReceiveDC == true )
                            {
                                _win.Document.AddBorder( _win.Border( setStartX + 159, posY, 24.5, 4.25, "입금DC: " + getRcpmentDcNum, _data.ReceiveTxtColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true ) );
                            }
                            if ( pn == 1 || m_receiptOptions.PrintA4HalfPaperUpDown == 1 )      // this processing is the data for the half view paper
                            {
                                _data.Total.IsPrintReceive = true;
                            }
                            posY += lineHeihgt;
                            remainLines -= 1;
                        }
                    }
                }
                // Lists each receive of a combined payment on its own row. This loop stops
                // when remainLines runs out.
                if ( remainLines > 0 && isReceivePending && _data.Total.Compnidx == false && m_receiptOptions.IsReceiveDealType == true && _data.Total.Nidxs != null )
                {
                    // Rows from GetReceiveInfo are read as 0 date, 1 amount and 3 label. Each
                    // receive takes one row: the label on the left and the rounded amount in the
                    // value column.
                    DataTable myTable = GetReceiveInfo( _data.Total.Nidxs );
                    string getRcpmentNum = string.Empty;
                    string printMent = string.Empty;
                    for ( int i = 0 ; i < myTable.Rows.Count ; i++ )
                    {
                        if ( remainLines <= 0 )
                            break;
                        getRcpmentNum = string.Empty;
                        if ( m_receiptOptions.IsPrintReceiveDealDate == true )
                        {
                            getRcpmentNum = myTable.Rows[i][0].ToString().Substring(5, 6);
                        }
                        getRcpmentNum += myTable.Rows[i][3].ToString();
                        printMent = _win.SetComma( Math.Round( GMod.ConvertDbToDouble( myTable.Rows[i][1] ), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero ).ToString() );
                        _win.Document.AddBorder( _win.Border( setStartX + 1, posY, 79, 4.25, getRcpmentNum, _data.ReceiveTxtColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true ) );
                        _win.Document.AddBorder( _win.Border( qtySetStartX, posY, Qty_width, 4.25, printMent, _data.ReceiveTxtColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true ) );
                        posY += lineHeihgt;
                        remainLines -= 1;
                    }
                    // The flag is set even when the budget cut the list short, so any receives
                    // left over do not print on a later page.
                    if ( pn == 1 || m_receiptOptions.PrintA4HalfPaperUpDown == 1 )      // this processing is the data for the half view paper
                    {
                        _data.Total.IsPrintReceive = true;
                    }
                }
                // Any rows left after the summary lines get a centered end-of-list marker in the
                // left 79.5 units.
                if ( remainLines > 0 )
                {
                    string printMent3 = "==== 이 하 여 백 ====";
                    _win.Document.AddBorder( _win.Border( setStartX, posY, 79.5, 4.25, printMent3, printColor, m_receiptOptions.PriceAmtFontSize, TextAlignment.Center, m_receiptOptions.IsPrintRcptBold, false, false, true, true ) );
                }
            }

            // Both passes start at the same index, so the value from the last pass drawn matches
            // the first.
            return lastProductIndex;
        }

        #endregion
    }
}
