/*
 * Draws the product-detail body of a statement printed on half an A4 sheet, as an upper copy, a
 * lower copy or both, with one row per product showing name, spec, unit, quantity, price, amount
 * and a configurable remarks column. After the product rows it fills the rest of a fixed 15-row
 * body with optional notice or memo text, tax totals, a discount line, a quantity-total line,
 * payment lines and an end-of-list marker. Every cell is a border added to _win.Document through
 * _win.Border, placed at offsets from the margins ml and mt and shaped by m_receiptOptions and
 * GVar settings. Summary lines are drawn once per statement: flags on _data.Total record that a
 * line was printed, so later calls skip it. The method returns the ProductList index just past the
 * last product drawn.
 */
using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Media;

using J3Main.DbObject;

using MjWpfForms;
using MjWpfControls;

using MjLib;
using MjLib.DB;
using DevExpress.Xpf.Printing;
using System.Globalization;
using System.Data.SqlClient;
using NAudio.MediaFoundation;

namespace J3Main.BaseClasses
{
    public partial class ReceiptPrint
    {
        /// <summary>
        /// Draws one page of the half-A4 body for the products from _startIndex on. _pageIndex is
        /// compared with the notice page index to decide where product rows stop and whether the
        /// notice, memo and totals are drawn. bHalfSumForm swaps the remarks column for a column
        /// showing amount plus VAT. Both copies start at _startIndex, so they show the same
        /// products, and the return value is the index after the last row drawn. If no row is
        /// drawn, for example when _startIndex is at or past ProductList.Count, the result stays 0.
        /// </summary>
        private int ReceiptPrintA4HalfBigoProduct(PrintPreviewWindow _win, PrintData _data, int _pageIndex, int _startIndex, int _lastIndex, bool bHalfSumForm = false)
        {
            // Shared row colour. It is turned red for returned or mileage rows and set back to
            // black at the end of each row, so the summary lines drawn after the product loop
            // start in black.
            System.Windows.Media.Color Color = System.Windows.Media.Colors.Black;

            // Left and top origin of the upper copy, built from fixed base offsets plus the user's
            // margin shifts. Every x and y below is an offset from ml and mt, so changing these
            // moves the whole body.
            double ml = 18.5 + this.m_receiptOptions.marginX;
            double mt = 12.5 + this.m_receiptOptions.marginY;

            // Base font size for the product-name cell. The auto-size option may replace it per
            // row, and the spec and lot cells use a fixed base of 11 instead.
            double fontSize = this.m_receiptOptions.ProdNameFontSize;

            // Holds n + 1 after each product row, so it ends up as the index of the first product
            // not yet printed. Both copies write the same value because they walk the same range.
            int nextSeq = 0;

            // The page that carries the notice, memo and tax totals, and on which product rows
            // stop early. With IsLastPageUseNoticeView it is the last page index passed in.
            // Otherwise it is page 0, so the first page gets these blocks.
            int lastDataIndex = 0;
            if (this.m_receiptOptions.IsLastPageUseNoticeView)
                lastDataIndex = _lastIndex; // 주의사항 있는 페이지
            else
                lastDataIndex = 0;

            // Row of the notice page, counted from 0 on that page, where the product rows end,
            // when the notice page is used.
            int itemLastIndex = 11;
            // Under the AddonMarsaYn layout, having both a notice and a Brameza note stacks two
            // three-row text blocks under the products. The product area therefore loses three
            // more rows: 8 instead of 11 means rows 0..8 (9 rows) end at mt + 50.5 + 9 × 4.25 = mt
            // + 88.75, exactly where the first label cell of that stacked block starts.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                if (this.m_receiptOptions.IsUseNotice && this.m_receiptOptions.Notice.Length > 0 && this.m_receiptOptions.IsUseNote_Brameza &&
                   _data.To.CustMemo2.Length > 0)
                {
                    itemLastIndex -= 3;
                }
            }
            // i = 0 is the upper copy and i = 1 the lower copy. Each pass redraws the same
            // products, and the summary lines use only the lower pass (or the upper pass when only
            // the upper copy is printed) to mark themselves as done.
            for (int i = 0; i < 2; i++)
            {
                // PrintA4HalfPaperUpDown picks the copies drawn. 0 draws both, 1 draws only the
                // upper copy (the break leaves the loop before i = 1), and 2 draws only the lower
                // one (i = 0 is skipped).
                if (i == 0 && this.m_receiptOptions.PrintA4HalfPaperUpDown == 2)
                    continue;
                if (i == 1 && this.m_receiptOptions.PrintA4HalfPaperUpDown == 1)
                    break;
                if (i == 1)
                {
                    // The lower copy is moved down 148 to the second half of the sheet when both
                    // copies are drawn. It is also moved when only the lower copy is drawn and
                    // _win.m_bPrintBack is false. With mode 2 and m_bPrintBack true, it is drawn
                    // at the upper position. Because mt itself is changed, the notice, totals and
                    // summary positions further down follow the same shift.
                    if (this.m_receiptOptions.PrintA4HalfPaperUpDown != 1
                        && (this.m_receiptOptions.PrintA4HalfPaperUpDown == 0 || _win.m_bPrintBack == false))
                        mt += 148;
                }

                // Top of the first product row. Each drawn row adds 4.25, and the summary lines
                // continue from wherever the product rows stopped.
                double mtVer = mt + 50.5;

                //상품라인수
                string billdate = string.Empty;
                // j counts rows drawn on this copy from 0 and caps them at 15. billdate, just
                // above, is declared inside the copy loop and passed by reference to
                // getPntDealDate for every row, so its value carries from row to row within a copy
                // and starts empty for each copy.
                int j = 0;
                for (int n = _startIndex; n < _data.ProductList.Count; n++)
                {
                    // Each pass builds one row: the coloured name or spec text, unit, quantity,
                    // price, amount and remarks cells, all at mtVer.
                    ProductInfo _d = _data.ProductList[n];

                    // color_qty colours the quantity cell, and with ReturnColorType 2 also the
                    // amount and remarks cells. A negative quantity with IsReturnColor turns it
                    // red. With ReturnColorType 0 the shared Color also turns red, so the whole
                    // row is red. Any other row resets both to black.
                    System.Windows.Media.Color color_qty = Color;
                    if (_d.Qty < 0 && m_receiptOptions.IsReturnColor)
                    {
                        color_qty = System.Windows.Media.Colors.Red;
                        if (m_receiptOptions.ReturnColorType == 0)
                            Color = System.Windows.Media.Colors.Red;
                    }
                    else
                    {
                        Color = System.Windows.Media.Colors.Black;
                        color_qty = System.Windows.Media.Colors.Black;
                    }
                    // With the AddonMelsavia option, the product with code 1 and this name is
                    // drawn in red. The reset at the end of the row stops the red from reaching
                    // the next row.
                    if (GVar.ConfigDB.AddonMelsavia == true && _d.Code == 1 && _d.Name == "사용마일리지")
                        Color = System.Windows.Media.Colors.Red;

                    string Ments = string.Empty;
                    // Optional sequence number from the list position, two digits at least. For
                    // example, n = 4 gives "05 " in front of the name.
                    if (m_receiptOptions.IsPrintDealSeq == true)
                        Ments += string.Format("{0:00} ", n + 1);

                    //2019.01.02 (목)
                    if (m_receiptOptions.IsPrintDealdate == true && _data.DealdateFrom.Equals(_data.DealdateTo) == false || m_receiptOptions.IsPrintDealdate == true && (GVar.Db.DbUser == "dbuser01" || GVar.Db.DbUser == "dbuser02"))
                    {
                        // Dates go into the name text when IsPrintDealdate is set and either the
                        // statement spans more than one deal date or the database user is one of
                        // the two listed. getPntDealDate gets billdate, ftrDealDate, Ments and the
                        // row by reference, with IsAllDealdate as a flag.
                        string ftrDealDate = string.Empty;
                        this.getPntDealDate(ref billdate, ref ftrDealDate, ref Ments, ref _d, m_receiptOptions.IsAllDealdate);
                    }

                    // The barcode is added only when it is non-empty, followed by a space so the
                    // name does not run into it.
                    if (m_receiptOptions.IsPrintBarcode == true && _d.Barcode.Equals(string.Empty) == false)
                        Ments += string.Format("{0} ", _d.Barcode);
                    Ments += string.Format("{0}", _d.Name);
                    // The tax mark is added last, in front of the sequence, date, barcode and
                    // name. Tax type 0 gets "* " and every other type gets two spaces, so names
                    // line up in both cases.
                    if (m_receiptOptions.IsTaxProductMark == true)
                    {
                        if (_d.Tax_type == 0)
                            Ments = "* " + Ments;
                        else
                            Ments = "  " + Ments;
                    }

                    // The spec text may carry the product remarks after a space. This combined
                    // value is what the spec cell, or the parenthesised suffix, shows below.
                    string norm = _d.Norm;
                    if (this.m_receiptOptions.IsPrintNormSideRemarks == true)
                        norm += string.Format(" {0}", _d.PRemarks);

                    // The name and spec cells share a 69.5-wide band, and NormLen sets the spec
                    // part. For example, NormLen 20 gives prodlen 49.5: the name cell is ml + 1 to
                    // ml + 48.5 and the spec cell is ml + 50.5 to ml + 68.5. Each cell keeps a
                    // 1-wide gap inside its part.
                    double normlen = this.m_receiptOptions.NormLen;
                    double prodlen = 69.5 - normlen;

                    // Split layout: separate name and spec cells. Otherwise the spec is added to
                    // the name in parentheses and one 68.5-wide cell holds both.
                    if (this.m_receiptOptions.IsProdSplitNorm == true || m_receiptOptions.IsProdLot_Cp2201 == true)
                    {
                        // With the Cp2201 lot option active under its add-on, the spec joins the
                        // name cell and the second cell shows the lot value instead.
                        if (m_receiptOptions.IsProdLot_Cp2201 == true && GVar.ConfigDB.AddonCp2201Yn == true)
                        {
                            string _prn_norm = string.Empty;
                            // The spec is shown per copy: the upper copy (i = 0) uses
                            // IsPrintFromNorm and the lower copy (i = 1) uses IsPrintToNorm. This
                            // lets the two halves differ.
                            if (i == 0 && this.m_receiptOptions.IsPrintFromNorm == true && norm.Equals(string.Empty) == false)
                                _prn_norm = norm;
                            if (i == 1 && this.m_receiptOptions.IsPrintToNorm == true && norm.Equals(string.Empty) == false)
                                _prn_norm = norm;

                            // With IsAutoFontSize, each cell gets the size GMod.AutoFontSize
                            // returns for the base size, the cell width and the text. Without it,
                            // the fixed size is used.
                            if (this.m_receiptOptions.IsAutoFontSize)
                            {
                                double dFnt = GMod.AutoFontSize(fontSize, prodlen - 2, Ments + _prn_norm);
                                _win.Document.AddBorder(_win.Border(ml + 1, mtVer, prodlen - 2, 4.25, Ments + _prn_norm, Color, dFnt, System.Windows.TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold));

                                // The lot cell starts from a base size of 11 rather than the
                                // product-name size, like the spec cells below.
                                dFnt = GMod.AutoFontSize(11, normlen - 2, _d.Lot_Cp2201);
                                _win.Document.AddBorder(_win.Border(ml + prodlen + 1, mtVer, normlen - 2, 4.25, _d.Lot_Cp2201, Color, dFnt, System.Windows.TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold));
                            }
                            else
                            {
                                _win.Document.AddBorder(_win.Border(ml + 1, mtVer, prodlen - 2, 4.25, Ments + _prn_norm, Color,
                            fontSize, System.Windows.TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold));

                                _win.Document.AddBorder(_win.Border(ml + prodlen + 1, mtVer, normlen - 2, 4.25, _d.Lot_Cp2201, Color, 11, System.Windows.TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold));
                            }
                        }
                        else
                        {
                            // Split layout without the lot option: the name cell holds only the
                            // built text. The spec cell is drawn only when the copy's spec flag is
                            // set and the spec is non-empty, so an empty spec leaves the cell
                            // absent rather than blank.
                            if (this.m_receiptOptions.IsAutoFontSize)
                            {
                                double dFnt = GMod.AutoFontSize(fontSize, prodlen - 2, Ments);
                                _win.Document.AddBorder(_win.Border(ml + 1, mtVer, prodlen - 2, 4.25, Ments, Color, dFnt, System.Windows.TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold));

                                // Upper-copy spec cell, at the same position and width as the
                                // lower-copy one, so the two copies line up when both show the
                                // spec.
                                if (i == 0 && this.m_receiptOptions.IsPrintFromNorm == true && norm.Equals(string.Empty) == false)
                                {
                                    dFnt = GMod.AutoFontSize(11, normlen - 2, norm);
                                    _win.Document.AddBorder(_win.Border(ml + prodlen + 1, mtVer, normlen - 2, 4.25, norm, Color, dFnt, System.Windows.TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold));
                                }
                                if (i == 1 && this.m_receiptOptions.IsPrintToNorm == true && norm.Equals(string.Empty) == false)
                                {
                                    dFnt = GMod.AutoFontSize(11, normlen - 2, norm);
                                    _win.Document.AddBorder(_win.Border(ml + prodlen + 1, mtVer, normlen - 2, 4.25, norm, Color, dFnt, System.Windows.TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold));
                                }
                            }
                            else
                            {
                                _win.Document.AddBorder(_win.Border(ml + 1, mtVer, prodlen - 2, 4.25, Ments, Color,
                                    fontSize, System.Windows.TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold));

                                if (i == 0 && this.m_receiptOptions.IsPrintFromNorm == true && norm.Equals(string.Empty) == false)
                                {
                                    _win.Document.AddBorder(_win.Border(ml + prodlen + 1, mtVer, normlen - 2, 4.25, norm, Color,
                                        11, System.Windows.TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold));
                                }

                                if (i == 1 && this.m_receiptOptions.IsPrintToNorm == true && norm.Equals(string.Empty) == false)
                                {
                                    _win.Document.AddBorder(_win.Border(ml + prodlen + 1, mtVer, normlen - 2, 4.25, norm, Color,
                                        11, System.Windows.TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold));
                                }
                            }
                        }
                    }
                    else
                    {
                        // Unsplit layout: the spec is added to the name as "(spec)" only on a copy
                        // whose flag allows it. The 68.5 width spans the whole name-and-spec band.
                        if (i == 0 && this.m_receiptOptions.IsPrintFromNorm == true && norm.Equals(string.Empty) == false)
                            Ments += string.Format("({0})", norm);
                        if (i == 1 && this.m_receiptOptions.IsPrintToNorm == true && norm.Equals(string.Empty) == false)
                            Ments += string.Format("({0})", norm);

                        // The auto-size width here is the full 68.5, because the name and spec
                        // share one cell.
                        if (this.m_receiptOptions.IsAutoFontSize)
                        {
                            double dFnt = GMod.AutoFontSize(fontSize, 68.5, Ments);
                            _win.Document.AddBorder(_win.Border(ml + 1, mtVer, 68.5, 4.25, Ments, Color, dFnt, System.Windows.TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold));
                        }
                        else
                        {
                            _win.Document.AddBorder(_win.Border(ml + 1, mtVer, 68.5, 4.25, Ments, Color,
                                fontSize, System.Windows.TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold));
                        }
                    }

                    // Unit cell at ml + 70.5, 8 wide. It is drawn even when the unit is not
                    // printed, as an empty bordered cell. The three trailing flags passed to
                    // Border differ from the other product cells.
                    string unit = string.Empty;
                    if (m_receiptOptions.IsPrintUnit == true)
                        unit = _d.Unit;

                    // The unit uses the price/amount font size rather than the name font, and
                    // auto-sizes against its fixed 8 width.
                    if (this.m_receiptOptions.IsAutoFontSize)
                    {
                        double dFnt = GMod.AutoFontSize(this.m_receiptOptions.PriceAmtFontSize, 8, unit);
                        _win.Document.AddBorder(_win.Border(ml + 70.5, mtVer, 8, 4.25, unit, Color, dFnt, System.Windows.TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true));
                    }
                    else
                    {
                        _win.Document.AddBorder(_win.Border(ml + 70.5, mtVer, 8, 4.25, unit, Color,
                        this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true));
                    }

                    // The plain quantity is rounded to OptQtyDecNum places, halves away from zero,
                    // then passed through SetComma. Zero gives an empty cell. The box branches
                    // below replace this text completely.
                    string Qty = string.Empty;
                    if (_d.Qty == 0)
                        Qty = string.Empty;
                    else if (_d.Qty < 0 && m_receiptOptions.IsReturnColor)
                    {
                        color_qty = System.Windows.Media.Colors.Red;
                        // This repeats the red setting for negative quantities under
                        // IsReturnColor. The text is built the same way as for other non-zero
                        // quantities.
                        Qty = _win.SetComma(Math.Round(_d.Qty, GVar.ConfigDB.OptQtyDecNum, MidpointRounding.AwayFromZero).ToString());
                    }
                    else
                        Qty = _win.SetComma(Math.Round(_d.Qty, GVar.ConfigDB.OptQtyDecNum, MidpointRounding.AwayFromZero).ToString());
                    // Box view without bowl units shows "box/piece(total)". For example, BoxQty 2,
                    // PceQty 3 and Qty 27 give "2/3(27)". A zero part is blank unless its
                    // zero-view option is on.
                    if (m_receiptOptions.IsBoxQtyView == true && GVar.IsBoxUse == true && GVar.IsBowlUse == false)
                    {
                        if (m_receiptOptions.IsBoxZeroView == true)
                            Qty = string.Format("{0}", _d.BoxQty.ToString());
                        else
                        {
                            if (_d.BoxQty != 0)
                                Qty = string.Format("{0}", _d.BoxQty.ToString());
                            else
                                Qty = string.Empty;
                        }

                        // The slash is always added, so with an empty box part the text starts
                        // with "/". The check below uses that to fall back to the bare total.
                        Qty += "/";

                        if (m_receiptOptions.IsPceZeroView == true)
                            Qty += string.Format("{0}", _d.PceQty.ToString());
                        else
                        {
                            if (_d.PceQty != 0)
                                Qty += string.Format("{0}", _d.PceQty.ToString());
                        }
                        //2019.04.09 UCdp -82로 나와 수량붙여서 반품여부 나타냄
                        Qty = Qty + "(" + _d.Qty.ToString() + ")";

                        // When the box part is blank, the whole text becomes the unformatted Qty.
                        // For example, "/3(3)" becomes "3". This value is not rounded or passed
                        // through SetComma.
                        if (Qty[0].ToString() == "/")
                            Qty = _d.Qty.ToString();

                        // Texts longer than 7 characters, such as "12/10(154)", get a wider
                        // left-aligned 25 cell at ml + 79 in font size 10. Shorter ones are
                        // right-aligned in the 15-wide cell at ml + 76.
                        if (Qty.Length > 7)
                        {
                            _win.Document.AddBorder(_win.Border(ml + 79, mtVer, 25, 4.25, Qty, color_qty,
                                10, System.Windows.TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold));
                        }
                        else
                        {
                            _win.Document.AddBorder(_win.Border(ml + 76, mtVer, 15, 4.25, Qty, color_qty,
                                this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold));
                        }
                    }
                    else if (m_receiptOptions.IsBoxQtyView == true && GVar.IsBoxUse == true && GVar.IsBowlUse == true)
                    {
                        // With bowl units as well, the text is "box/bowl/piece(total)", with each
                        // blank part following its own zero-view option.
                        if (m_receiptOptions.IsBoxZeroView == true)
                            Qty = string.Format("{0}", _d.BoxQty.ToString());
                        else
                        {
                            if (_d.BoxQty != 0)
                                Qty = string.Format("{0}", _d.BoxQty.ToString());
                            else
                                Qty = string.Empty;
                        }

                        Qty += "/";
                        if (m_receiptOptions.IsBowlZeroView == true)
                            Qty += string.Format("{0}", _d.BowlQty.ToString());
                        else
                        {
                            if (_d.BowlQty != 0)
                                Qty += string.Format("{0}", _d.BowlQty.ToString());
                        }

                        Qty += "/";
                        if (m_receiptOptions.IsPceZeroView == true)
                            Qty += string.Format("{0}", _d.PceQty.ToString());
                        else
                        {
                            if (_d.PceQty != 0)
                                Qty += string.Format("{0}", _d.PceQty.ToString());
                        }
                        Qty = Qty + "(" + _d.Qty.ToString() + ")";

                        // Here the fallback to the bare total needs both the box and bowl parts
                        // blank, that is, a leading "//". A blank box with a bowl count, such as
                        // "/4/2(…)", is kept. Qty[1] always exists, because both slashes are
                        // always added.
                        if (Qty[0].ToString() == "/")
                        {
                            if (Qty[1].ToString() == "/")
                                Qty = _d.Qty.ToString();
                        }

                        // The same length rule as the box-only case, with cells shifted 1.5 to the
                        // left to leave room for the longer three-part text.
                        if (Qty.Length > 7)
                        {
                            _win.Document.AddBorder(_win.Border(ml + 77.5, mtVer, 25, 4.25, Qty, color_qty,
                                10, System.Windows.TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold));
                        }
                        else
                        {
                            _win.Document.AddBorder(_win.Border(ml + 74.5, mtVer, 15, 4.25, Qty, color_qty,
                                this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold));
                        }

                    }
                    else
                    {
                        // Without box view, the rounded quantity goes right-aligned into a 9-wide
                        // cell at ml + 80.5.
                        _win.Document.AddBorder(_win.Border(ml + 80.5, mtVer, 9, 4.25, Qty, color_qty,
                            this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold));
                    }

                    // Price, amount and VAT cells all share this visibility rule. In BUY mode they
                    // are hidden unless the user may see buy prices, and then the cells are not
                    // drawn at all.
                    if (this.m_receiptOptions.IsPrintPrice == true)
                    {
                        if (IsBizMode != BizMode.BUY || GVar.Auth.IsShowBuyPrice == true)
                        {
                            // The AddonMarsaYn layout can prefix the unit price with the box
                            // price. Other setups show only the unit price in the same 18.5-wide
                            // cell at ml + 91.5.
                            if (GVar.ConfigDB.AddonMarsaYn == true)
                            {
                                string strPriceVat = string.Empty;
                                string strPriceBoxVat = string.Empty;

                                // With boxes in use, the cell shows "boxprice/unitprice". Each
                                // side is formatted separately and becomes "0" or blank on zero
                                // according to IsShowZeroAmount.
                                if (m_receiptOptions.IsBoxQtyView == true && GVar.IsBoxUse == true)
                                {
                                    if (_d.Price == 0)
                                    {
                                        if (this.m_receiptOptions.IsShowZeroAmount)
                                            strPriceVat = "0";
                                        else
                                            strPriceVat = string.Empty;
                                    }
                                    else
                                    {
                                        // For the two listed database users, a price that does not
                                        // already include VAT (IsPriceADDVat false) goes to
                                        // GetAmtVatTot with the row's tax type and the customer's
                                        // VAT type. The VAT it returns is taken off the price,
                                        // except when Cust_VATType is 2, where the price is kept
                                        // as is.
                                        if (GVar.Db.DbUser.Equals("quamevik") || GVar.Db.DbUser.Equals("nenaratest"))
                                        {
                                            double dPrice = 0;
                                            if (this.m_receiptOptions.IsPriceADDVat == false)
                                            {
                                                double amount = 0;
                                                double vat = 0;
                                                double total = 0;
                                                // Only the vat output is used. Amount and total are
                                                // filled by the call and then ignored here.
                                                J3Main.DbObject.FnPrice.GetAmtVatTot(_d.Price, (TaxType)_d.Tax_type, (TaxCalculateType)_data.To.Cust_VATType, out amount, out vat, out total, 0, IsBizMode);
                                                if (_data.To.Cust_VATType == 2)
                                                {
                                                    dPrice = _d.Price;
                                                }
                                                else
                                                {
                                                    dPrice = _d.Price - vat;
                                                }
                                            }
                                            else
                                            {
                                                dPrice = _d.Price;
                                            }
                                            
                                            // Rounded to OptPriceDecNum places, halves away from
                                            // zero, then passed through SetComma. The other price
                                            // branches use the same rule.
                                            strPriceVat = _win.SetComma(Math.Round(dPrice, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
                                        }
                                        else
                                            strPriceVat = _win.SetComma(Math.Round(_d.Price, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
                                    }

                                    // The box price follows the same zero rule as the unit price,
                                    // but it never goes through the VAT deduction.
                                    if (_d.Box_Price == 0)
                                    {
                                        if (this.m_receiptOptions.IsShowZeroAmount)
                                            strPriceBoxVat = "0";
                                        else
                                            strPriceBoxVat = string.Empty;
                                    }
                                    else
                                        strPriceBoxVat = _win.SetComma(Math.Round(_d.Box_Price, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());

                                    // Box price first, then unit price. If either side is blank
                                    // the slash still appears, for example "/1,000".
                                    strPriceVat = strPriceBoxVat + "/" + strPriceVat;
                                }
                                else
                                {
                                    if (_d.Price == 0)
                                    {
                                        if (this.m_receiptOptions.IsShowZeroAmount)
                                            strPriceVat = "0";
                                        else
                                            strPriceVat = string.Empty;
                                    }
                                    else
                                    {
                                        if (GVar.Db.DbUser.Equals("quamevik") || GVar.Db.DbUser.Equals("nenaratest"))
                                        {
                                            double dPrice = 0;
                                            if (this.m_receiptOptions.IsPriceADDVat == false)
                                            {
                                                double amount = 0;
                                                double vat = 0;
                                                double total = 0;
                                                J3Main.DbObject.FnPrice.GetAmtVatTot(_d.Price, (TaxType)_d.Tax_type, (TaxCalculateType)_data.To.Cust_VATType, out amount, out vat, out total, 0, IsBizMode);
                                                if (_data.To.Cust_VATType == 2)
                                                {
                                                    dPrice = _d.Price;
                                                }
                                                else
                                                {
                                                    dPrice = _d.Price - vat;
                                                }
                                            }
                                            else
                                            {
                                                dPrice = _d.Price;
                                            }
                                            
                                            strPriceVat = _win.SetComma(Math.Round(dPrice, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
                                        }
                                        else
                                            strPriceVat = _win.SetComma(Math.Round(_d.Price, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
                                    }
                                }

                                // When the AddonBrinelix1937Yn add-on is on and the customer has
                                // NoPrintAmt = 1, the price is blanked after formatting. The cell
                                // is still drawn empty. Amount, half-sum and VAT cells apply the
                                // same rule.
                                if (GVar.ConfigDB.AddonBrinelix1937Yn == true && _data.To.NoPrintAmt == 1)
                                {
                                    strPriceVat = string.Empty;
                                }
                                _win.Document.AddBorder(_win.Border(ml + 91.5, mtVer, 18.5, 4.25, strPriceVat, Color,
                                    this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold));
                            }
                            else
                            {
                                // Non-Marsa price: only the unit price, with the same zero rule,
                                // the same VAT deduction for the listed users and the same
                                // blanking rule.
                                string strPriceVat = string.Empty;
                                if (_d.Price == 0)
                                {
                                    if (this.m_receiptOptions.IsShowZeroAmount)
                                        strPriceVat = "0";
                                    else
                                        strPriceVat = string.Empty;
                                }
                                else
                                {
                                    if (GVar.Db.DbUser.Equals("quamevik") || GVar.Db.DbUser.Equals("nenaratest"))
                                    {
                                        double dPrice = 0;
                                        if (this.m_receiptOptions.IsPriceADDVat == false)
                                        {
                                            double amount = 0;
                                            double vat = 0;
                                            double total = 0;
                                            J3Main.DbObject.FnPrice.GetAmtVatTot(_d.Price, (TaxType)_d.Tax_type, (TaxCalculateType)_data.To.Cust_VATType, out amount, out vat, out total, 0, IsBizMode);
                                            if (_data.To.Cust_VATType == 2)
                                            {
                                                dPrice = _d.Price;
                                            }
                                            else
                                            {
                                                dPrice = _d.Price - vat;
                                            }
                                        }
                                        else
                                        {
                                            dPrice = _d.Price;
                                        }
                                        
                                        strPriceVat = _win.SetComma(Math.Round(dPrice, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
                                    }
                                    else
                                        strPriceVat = _win.SetComma(Math.Round(_d.Price, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
                                }
                                if (GVar.ConfigDB.AddonBrinelix1937Yn == true && _data.To.NoPrintAmt == 1)
                                {
                                    strPriceVat = string.Empty;
                                }
                                _win.Document.AddBorder(_win.Border(ml + 91.5, mtVer, 18.5, 4.25, strPriceVat, Color,
                                    this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold));
                            }
                        }
                    }

                    if (this.m_receiptOptions.IsPrintAmount == true)
                    {
                        if (IsBizMode != BizMode.BUY || GVar.Auth.IsShowBuyPrice == true)
                        {
                            // The amount optionally includes the row's VAT when IsAddVat is set.
                            // For example, Amount 10,000 and Vat 1,000 print as 11,000. Rounding
                            // uses OptAmtDecNum, not the price or quantity precision.
                            double dAmount = _d.Amount;
                            if (this.m_receiptOptions.IsAddVat == true)
                            {
                                dAmount += _d.Vat;
                            }

                            string strAmount;
                            if (dAmount == 0)
                            {
                                if (this.m_receiptOptions.IsShowZeroAmount)
                                    strAmount = "0";
                                else
                                    strAmount = string.Empty;
                            }
                            else
                                strAmount = _win.SetComma(Math.Round(dAmount, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());

                            if (GVar.ConfigDB.AddonBrinelix1937Yn == true && _data.To.NoPrintAmt == 1)
                            {
                                strAmount = string.Empty;
                            }
                            // With ReturnColorType 2, the amount takes the quantity colour, so
                            // only quantity, amount and remarks turn red on a return. Type 0
                            // already reddens everything through Color.
                            if (m_receiptOptions.IsReturnColor && m_receiptOptions.ReturnColorType == 2)
                            {
                                _win.Document.AddBorder(_win.Border(ml + 112, mtVer, 22, 4.25, strAmount, color_qty,
                                this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold));
                            }
                            else
                            {
                                _win.Document.AddBorder(_win.Border(ml + 112, mtVer, 22, 4.25, strAmount, Color,
                                this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold));
                            }
                            // The half-sum form adds a fixed amount-plus-VAT cell at ml + 160,
                            // whatever IsAddVat says. It needs IsPrintAmount to be on. Its x range
                            // overlaps the remarks column, which is why the remarks cell below is
                            // drawn only when bHalfSumForm is false.
                            if (bHalfSumForm == true)
                            {
                                double dPriceAmount = _d.Amount + _d.Vat;
                                string strPriceAmount = string.Empty;
                                if (dPriceAmount == 0)
                                {
                                    if (this.m_receiptOptions.IsShowZeroAmount)
                                        strPriceAmount = "0";
                                    else
                                        strPriceAmount = string.Empty;
                                }
                                else
                                    strPriceAmount = _win.SetComma(Math.Round(dPriceAmount, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());

                                if (GVar.ConfigDB.AddonBrinelix1937Yn == true && _data.To.NoPrintAmt == 1)
                                {
                                    strPriceAmount = string.Empty;
                                }
                                _win.Document.AddBorder(_win.Border(ml + 160, mtVer, 23.5, 4.25, strPriceAmount, Color,
                                    this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold));
                            }
                        }

                    }

                    if (this.m_receiptOptions.IsPrintVat == true)
                    {
                        if (IsBizMode != BizMode.BUY || GVar.Auth.IsShowBuyPrice == true)
                        {
                            string Vat = string.Empty;
                            // PrintVatRemarksType chooses what the 22-wide cell at ml + 131 shows.
                            // Type 0 shows the rounded VAT with the zero rule, types 1 to 8 show
                            // the text fields named in the labels, and any other value leaves the
                            // cell empty.
                            if (this.m_receiptOptions.PrintVatRemarksType == 0)
                            {
                                if (_d.Vat == 0)
                                {
                                    if (this.m_receiptOptions.IsShowZeroAmount)
                                        Vat = "0";
                                    else
                                        Vat = string.Empty;
                                }
                                else
                                    Vat = _win.SetComma(Math.Round(_d.Vat, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                            }
                            // 비고 (내용적요)
                            else if (this.m_receiptOptions.PrintVatRemarksType == 1)
                            {
                                Vat = _d.DetRemarks;
                            }
                            // 비고 (품목적요)
                            else if (this.m_receiptOptions.PrintVatRemarksType == 2)
                            {
                                Vat = _d.PRemarks;
                            }
                            // 비고 (원산지정보)
                            else if (this.m_receiptOptions.PrintVatRemarksType == 3)
                            {
                                Vat = _d.LoadPlace;
                            }
                            // 비고 (거래처별 최종판매가)
                            else if (this.m_receiptOptions.PrintVatRemarksType == 4)
                            {
                                // Types 4 and 7 both call GetPrevSalePrice for the customer and
                                // product. They differ only in the flag passed: true for 4, false
                                // for 7.
                                Vat = GetPrevSalePrice(_data.To, _d, true);
                            }
                            // 비고 (공종명)
                            else if (this.m_receiptOptions.PrintVatRemarksType == 5)
                            {
                                ToInfo customerModel = _data.To;

                                Vat = _d.DetConstName;
                            }
                            // 비고 (바코드)
                            else if (this.m_receiptOptions.PrintVatRemarksType == 6)
                            {
                                Vat = _d.VatBarcode;
                            }
                            // 비고 (이전판매가)
                            else if (this.m_receiptOptions.PrintVatRemarksType == 7)
                            {
                                Vat = GetPrevSalePrice(_data.To, _d, false);
                            }
                            // 비고 (거래처 상품 비고)
                            else if (this.m_receiptOptions.PrintVatRemarksType == 8)
                            {
                                Vat = _d.CustProductBigo;
                            }

                            if (GVar.ConfigDB.AddonBrinelix1937Yn == true && _data.To.NoPrintAmt == 1)
                            {
                                Vat = string.Empty;
                            }
                            // The VAT or remarks cell follows the same colour rule as the amount:
                            // it uses the quantity colour only with ReturnColorType 2.
                            if (m_receiptOptions.IsReturnColor && m_receiptOptions.ReturnColorType == 2)
                            {
                                _win.Document.AddBorder(_win.Border(ml + 131, mtVer, 22, 4.25, Vat, color_qty,
                                this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold));
                            }
                            else
                            {
                                _win.Document.AddBorder(_win.Border(ml + 131, mtVer, 22, 4.25, Vat, Color,
                                this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold));
                            }
                        }
                    }

                    // The detail remarks cell at ml + 154.5 is 32.5 wide and left-aligned. It
                    // needs IsPrintVatRemarks and is left out in the half-sum form, whose extra
                    // cell sits in the same band.
                    if (bHalfSumForm == false)
                    {
                        if (this.m_receiptOptions.IsPrintVatRemarks == true)
                        {
                            if (m_receiptOptions.IsReturnColor && m_receiptOptions.ReturnColorType == 2)
                            {
                                _win.Document.AddBorder(_win.Border(ml + 154.5, mtVer, 32.5, 4.25, _d.Remarks, color_qty,
                                this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold));
                            }
                            else
                            {
                                _win.Document.AddBorder(_win.Border(ml + 154.5, mtVer, 32.5, 4.25, _d.Remarks, Color,
                                this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold));
                            }
                        }
                    }
                    // Moves to the next row. The summary lines below start at this final value,
                    // and the number of rows drawn is later derived from it.
                    mtVer += 4.25;

                    nextSeq = n + 1;

                    // Puts back the black that ReturnColorType 0 or the Melsavia mileage row may
                    // have set. These resets run before the early-exit checks, so the row that
                    // ends the loop is reset too.
                    if (m_receiptOptions.IsReturnColor && m_receiptOptions.ReturnColorType == 0)
                    {
                        Color = System.Windows.Media.Colors.Black;
                    }

                    if (GVar.ConfigDB.AddonMelsavia)
                    {
                        Color = System.Windows.Media.Colors.Black;
                    }

                    // On the notice page, product rows stop after row itemLastIndex, leaving the
                    // bottom rows for the notice, memo or totals. Under AddonMarsaYn this happens
                    // when either a notice or a Brameza note exists. Otherwise it happens for a
                    // notice or for the tax-total block (IsSumAmt). With itemLastIndex 11 that is
                    // 12 rows, ending at mt + 101.5, where those blocks start.
                    if (GVar.ConfigDB.AddonMarsaYn)
                    {
                        // 주의사항 있는 페이지 11번재(마지막) 라인에서 강제 Out
                        if (_pageIndex == lastDataIndex && j == itemLastIndex
    && (this.m_receiptOptions.IsUseNotice && this.m_receiptOptions.Notice.Length > 0 || this.m_receiptOptions.IsUseNote_Brameza && _data.To.CustMemo2.Length > 0))
                        {
                            break;
                        }
                    }
                    else
                    {
                        // 주의사항 있는 페이지 11번째(마지막) 라인에서 강제 Out
                        if (_pageIndex == lastDataIndex && j == itemLastIndex && this.m_receiptOptions.IsUseNotice && this.m_receiptOptions.Notice.Length > 0)
                        {
                            break;
                        }

                        if (_pageIndex == lastDataIndex && j == itemLastIndex && this.m_receiptOptions.IsSumAmt)
                        {
                            break;
                        }
                    }

                    // A copy holds at most 15 product rows, j = 0 to 14. The break comes before
                    // the increment, so the row with j = 14 is the last one drawn.
                    if (j == 14)
                        break;
                    j++;
                }

                // lineCnt tracks the free rows of the 15-row body. Notice, memo and totals blocks
                // take rows off first, then the product rows, and each summary line after that
                // needs lineCnt > 0 and uses one row.
                int lineCnt = 15;
                if (GVar.ConfigDB.AddonMarsaYn == true)
                {
                    double mtTmp = 0;
                    bool bNotice = false;
                    bool bNoteM = false;
                    bool bNoticeFirst = false;

                    // bNotice and bNoteM record which text blocks have content. When both are
                    // present, they are stacked with the first label cell at mtTmp = 88.75. That
                    // matches the 9 product rows allowed when itemLastIndex was reduced to 8.
                    if (this.m_receiptOptions.IsUseNotice && this.m_receiptOptions.Notice.Length > 0)
                    {
                        bNotice = true;
                    }
                    if (this.m_receiptOptions.IsUseNote_Brameza && _data.To.CustMemo2.Length > 0)
                    {
                        bNoteM = true;
                    }

                    if (bNotice && bNoteM)
                    {
                        bNoticeFirst = true;
                        mtTmp = 88.75;
                    }

                    // Stacked layout: three one-character label cells run down the left edge at mt
                    // + 88.75, 93 and 97.25, and the notice lines go to the right of them. mtTmp
                    // moves 4.25 per label, so the memo labels continue at 101.5, 105.75 and 110.
                    if (_pageIndex == lastDataIndex && bNoticeFirst == true)
                    {
                        _win.Document.AddBorder(_win.Border(ml, mt + mtTmp, 12, 4.25, "알", this.m_receiptOptions.NoticeColor,
                        this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Center, true, false, false, true));
                        mtTmp += 4.25;
                        _win.Document.AddBorder(_win.Border(ml, mt + mtTmp, 12, 4.25, "림", this.m_receiptOptions.NoticeColor,
                        this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Center, true, false, false, true));
                        mtTmp += 4.25;
                        _win.Document.AddBorder(_win.Border(ml, mt + mtTmp, 12, 4.25, "판", this.m_receiptOptions.NoticeColor,
                        this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Center, true, false, false, true));
                        mtTmp += 4.25;

                        // The notice is split on both CR and LF, and empty entries are dropped, so
                        // a CRLF pair counts as one break and blank lines vanish. Each kept line
                        // goes 4.25 further down.
                        string[] sLine = this.m_receiptOptions.Notice.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                        double mt1 = 0;
                        int nlen = 0;
                        for (int ins = 0; ins < sLine.Length; ins++)
                        {
                            if (ins > 0)
                                mt1 += 4.25;

                            // Each line is cut to at most 56 characters. Shorter lines are used
                            // whole, because Substring with the full length returns the entire
                            // string.
                            nlen = 56;
                            if (sLine[ins].Length < 56)
                                nlen = sLine[ins].Length;


                            // Text cells are 173.7 wide and 12 tall, taller than a 4.25 row. The
                            // first notice line starts at mt + 84.5, so lines stack from there.
                            _win.Document.AddBorder(_win.Border(ml + 11, mt + 84.5 + mt1, 173.7, 12, sLine[ins].Substring(0, nlen), this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Left, true, false, false, true));
                        }
                        // The notice takes three body rows. Together with the memo block below,
                        // lineCnt drops from 15 to 9.
                        lineCnt -= 3;


                        // The memo's label cells continue below the notice labels. The middle cell
                        // is intentionally blank, so the label's two characters sit on the outer
                        // rows.
                        _win.Document.AddBorder(_win.Border(ml, mt + mtTmp, 12, 4.25, "메", this.m_receiptOptions.NoticeColor,
                        this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Center, true, false, false, true));
                        mtTmp += 4.25;
                        _win.Document.AddBorder(_win.Border(ml, mt + mtTmp, 12, 4.25, "", this.m_receiptOptions.NoticeColor,
                        this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Center, true, false, false, true));
                        mtTmp += 4.25;
                        _win.Document.AddBorder(_win.Border(ml, mt + mtTmp, 12, 4.25, "모", this.m_receiptOptions.NoticeColor,
                        this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Center, true, false, false, true));
                        mtTmp += 4.25;

                        // The memo text comes from the customer's CustMemo2 and is split, trimmed
                        // to 56 characters and stacked like the notice, starting at mt + 97.5.
                        string[] sMoit = _data.To.CustMemo2.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                        double mt2 = 0;
                        int nlen2 = 0;
                        for (int ins = 0; ins < sMoit.Length; ins++)
                        {
                            if (ins > 0)
                                mt2 += 4.25;

                            nlen2 = 56;
                            if (sMoit[ins].Length < 56)
                                nlen2 = sMoit[ins].Length;

                            _win.Document.AddBorder(_win.Border(ml + 11, mt + 97.5 + mt2, 173.7, 12, sMoit[ins].Substring(0, nlen2), this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Left, true, false, false, true));
                        }
                        lineCnt -= 3;

                    }
                    else
                    {
                        // When only one of the two blocks exists, it takes the standard three rows
                        // at mt + 101.5 to 114.5, with its text from mt + 97.5. The notice wins
                        // when present. The memo is drawn here only without a notice.
                        if (_pageIndex == lastDataIndex)
                        {
                            if (bNotice == true)
                            {
                                _win.Document.AddBorder(_win.Border(ml, mt + 101.5, 12, 4.25, "알", this.m_receiptOptions.NoticeColor,
                                this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Center, true, false, false, true));
                                _win.Document.AddBorder(_win.Border(ml, mt + 105.75, 12, 4.25, "림", this.m_receiptOptions.NoticeColor,
                                this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Center, true, false, false, true));
                                // The third label cell is 4.5 tall instead of 4.25. The other
                                // label columns use the same size for their last cell.
                                _win.Document.AddBorder(_win.Border(ml, mt + 110, 12, 4.50, "판", this.m_receiptOptions.NoticeColor,
                                this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Center, true, false, false, true));


                                string[] sLine = this.m_receiptOptions.Notice.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                                double mt1 = 0;
                                int nlen = 0;
                                for (int ins = 0; ins < sLine.Length; ins++)
                                {
                                    if (ins > 0)
                                        mt1 += 4.25;

                                    nlen = 56;
                                    if (sLine[ins].Length < 56)
                                        nlen = sLine[ins].Length;


                                    _win.Document.AddBorder(_win.Border(ml + 11, mt + 97.5 + mt1, 173.7, 12, sLine[ins].Substring(0, nlen), this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Left, true, false, false, true));
                                }
                                // One text block uses three rows, leaving 12, which matches the 12
                                // product rows allowed with itemLastIndex 11.
                                lineCnt -= 3;

                            }
                            else if (bNoteM == true)
                            {
                                // Memo-only case: the same positions as the notice-only block,
                                // with the memo's label characters and the customer memo as text.
                                _win.Document.AddBorder(_win.Border(ml, mt + 101.5, 12, 4.25, "메", this.m_receiptOptions.NoticeColor,
                                this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Center, true, false, false, true));
                                _win.Document.AddBorder(_win.Border(ml, mt + 105.75, 12, 4.25, "", this.m_receiptOptions.NoticeColor,
                                this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Center, true, false, false, true));
                                _win.Document.AddBorder(_win.Border(ml, mt + 110, 12, 4.50, "모", this.m_receiptOptions.NoticeColor,
                                this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Center, true, false, false, true));

                                string[] sMoit = _data.To.CustMemo2.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                                double mt1 = 0;
                                int nlen = 0;
                                for (int ins = 0; ins < sMoit.Length; ins++)
                                {
                                    if (ins > 0)
                                        mt1 += 4.25;

                                    nlen = 56;
                                    if (sMoit[ins].Length < 56)
                                        nlen = sMoit[ins].Length;

                                    _win.Document.AddBorder(_win.Border(ml + 11, mt + 97.5 + mt1, 173.7, 12, sMoit[ins].Substring(0, nlen), this.m_receiptOptions.NoticeColor, this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Left, true, false, false, true));
                                }
                                lineCnt -= 3;

                            }

                        }
                    }
                }
                else
                {
                    // 2022.01.10 주의사항문구 최대 15줄 나오도록 수정 및 크기 조정
                    {
                        // A4 변경 위치값
                        if (_pageIndex == lastDataIndex && this.m_receiptOptions.IsUseNotice && this.m_receiptOptions.Notice.Length > 0)
                        {
                            // Non-Marsa notice block: the same three label rows at mt + 101.5, but
                            // with NoticeFontSize in place of the price font for both labels and
                            // text.
                            _win.Document.AddBorder(_win.Border(ml, mt + 101.5, 12, 4.25, "알", this.m_receiptOptions.NoticeColor,
                            this.m_receiptOptions.NoticeFontSize, System.Windows.TextAlignment.Center, true, false, false, true));
                            _win.Document.AddBorder(_win.Border(ml, mt + 105.75, 12, 4.25, "림", this.m_receiptOptions.NoticeColor,
                            this.m_receiptOptions.NoticeFontSize, System.Windows.TextAlignment.Center, true, false, false, true));
                            _win.Document.AddBorder(_win.Border(ml, mt + 110, 12, 4.50, "판", this.m_receiptOptions.NoticeColor,
                            this.m_receiptOptions.NoticeFontSize, System.Windows.TextAlignment.Center, true, false, false, true));


                            // The notice lines are stacked from mt + 97.5, 4.25 apart, with no cap
                            // on how many lines are drawn.
                            string[] sLine = this.m_receiptOptions.Notice.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                            double mt1 = 0;
                            int nlen = 0;
                            // The width passed to KorPad for each notice line is 80 when the
                            // tax-total block is also drawn and 112 otherwise. The totals sit on
                            // the same rows from ml + 108 to the right edge, so the notice gets
                            // the narrower value then.
                            int dincr = 0;
                            if (this.m_receiptOptions.IsSumAmt)
                                dincr = 80;
                            else
                                dincr = 112;
                            for (int ins = 0; ins < sLine.Length; ins++)
                            {
                                if (ins > 0)
                                    mt1 += 4.25;
                                _win.Document.AddBorder(_win.Border(ml + 11, mt + 97.5 + mt1, 173.7, 12, KorPad(sLine[ins], dincr), this.m_receiptOptions.NoticeColor, this.m_receiptOptions.NoticeFontSize, System.Windows.TextAlignment.Left, true, false, false, true));
                            }
                            // The notice takes three body rows. A totals block on the same rows
                            // takes none more; see the check at its end.
                            lineCnt -= 3;

                        }
                    }

                    {
                        // A4 변경 위치값
                        if (_pageIndex == lastDataIndex && this.m_receiptOptions.IsSumAmt == true)
                        {
                            // The tax-total block shares the notice rows at mt + 101.5, 105.75 and
                            // 110. IsSumAmtEach shows taxable supply, taxable VAT and tax-free
                            // supply totals. Otherwise it shows taxable total, tax-free total and
                            // grand total (Amount + Vat). All use whole numbers with thousands
                            // separators.
                            if (this.m_receiptOptions.IsSumAmtEach == true)
                            {
                                _win.Document.AddBorder(_win.Border(ml + 108, mt + 101.5, 50, 4.25, "과세 공급가액 합계", this.m_receiptOptions.NoticeColor,
                                    this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Right, false, false, false, true));
                                // The value cells right-align at ml + 183.5, the same right edge
                                // as the half-sum amount column.
                                _win.Document.AddBorder(_win.Border(ml + 160, mt + 101.5, 23.5, 4.25, string.Format("{0:#,##0}", _data.Total.Tot_TaxY_SupAmt), this.m_receiptOptions.NoticeColor,
                                    this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Right, false, false, false, true));
                                _win.Document.AddBorder(_win.Border(ml + 108, mt + 105.75, 50, 4.25, "과세 부가세액 합계", this.m_receiptOptions.NoticeColor,
                                    this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Right, false, false, false, true));
                                _win.Document.AddBorder(_win.Border(ml + 160, mt + 105.75, 23.5, 4.25, string.Format("{0:#,##0}", _data.Total.Tot_TaxY_Vat), this.m_receiptOptions.NoticeColor,
                                    this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Right, false, false, false, true));
                                _win.Document.AddBorder(_win.Border(ml + 108, mt + 110, 50, 4.25, "면세 공급가액 합계", this.m_receiptOptions.NoticeColor,
                                    this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Right, false, false, false, true));
                                _win.Document.AddBorder(_win.Border(ml + 160, mt + 110, 23.5, 4.25, string.Format("{0:#,##0}", _data.Total.Tot_TaxN_SupAmt), this.m_receiptOptions.NoticeColor,
                                    this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Right, false, false, false, true));
                            }
                            else
                            {
                                _win.Document.AddBorder(_win.Border(ml + 138, mt + 101.5, 15, 4.25, "과세합계", this.m_receiptOptions.NoticeColor,
                                    this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Right, false, false, false, true));
                                _win.Document.AddBorder(_win.Border(ml + 163, mt + 101.5, 20, 4.25, string.Format("{0:#,##0}", _data.Total.Tot_TaxY), this.m_receiptOptions.NoticeColor,
                                    this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Right, false, false, false, true));
                                _win.Document.AddBorder(_win.Border(ml + 138, mt + 105.75, 15, 4.25, "면세합계", this.m_receiptOptions.NoticeColor,
                                    this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Right, false, false, false, true));
                                _win.Document.AddBorder(_win.Border(ml + 163, mt + 105.75, 20, 4.25, string.Format("{0:#,##0}", _data.Total.Tot_TaxN), this.m_receiptOptions.NoticeColor,
                                    this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Right, false, false, false, true));
                                _win.Document.AddBorder(_win.Border(ml + 138, mt + 110, 15, 4.50, "총  합계", this.m_receiptOptions.NoticeColor,
                                    this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Right, false, false, false, true));
                                _win.Document.AddBorder(_win.Border(ml + 163, mt + 110, 20, 4.25, string.Format("{0:#,##0}", (_data.Total.Amount + _data.Total.Vat)), this.m_receiptOptions.NoticeColor,
                                    this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Right, false, false, false, true));
                            }
                            // The totals reserve three rows only if the notice has not already
                            // done so. For example, notice plus totals gives 15 − 3 = 12, not 9,
                            // because both blocks sit side by side on the same three rows.
                            if (lineCnt == 15)
                            {
                                lineCnt -= 3;
                            }
                        }
                    }
                }

                // Takes off the product rows drawn, recovered from how far mtVer moved. For
                // example, 12 rows give (51 / 4.25) = 12, so a notice page with 12 rows leaves 0
                // free rows and no summary line. Convert.ToInt32 rounds to the nearest integer,
                // which absorbs small floating-point error in the division.
                lineCnt -= Convert.ToInt32(((mtVer - (mt + 50.5)) / 4.25));


                //할인라인
                if (lineCnt > 0 && this.m_receiptOptions.IsDcChangeTotal == true)
                {
                    // The discount line is drawn only with IsDcChangeTotal, a non-zero total
                    // discount and no earlier print. It goes into the amount column at ml + 112,
                    // prefixed "DC : ".
                    if (_data.Total.Dc != 0 && !_data.Total.IsPrintDc)
                    {
                        // The discount is rounded to OptAmtDecNum places with halves away from
                        // zero, like the row amounts.
                        string strDC = string.Format("DC : {0}", _win.SetComma(Math.Round(_data.Total.Dc, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString()));

                        _win.Document.AddBorder(_win.Border(ml + 112, mtVer, 22, 4.25, strDC, Color,
                            this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, true));

                        // The flag is set only on the last copy drawn (i = 1, or the upper copy
                        // when only that is printed), so the upper copy does not stop the lower
                        // copy from drawing the same line.
                        if (i == 1 || this.m_receiptOptions.PrintA4HalfPaperUpDown == 1)
                        {
                            _data.Total.IsPrintDc = true;
                        }

                        // The summary lines below each advance mtVer and lineCnt in step, so the
                        // next line lands directly beneath and stops once the body is full.
                        mtVer += 4.25;
                        lineCnt -= 1;
                    }
                }

                //수량합계라인
                if (lineCnt > 0 && this.m_receiptOptions.IsPrintQntSum == true && !_data.Total.IsPrintQty)
                {
                    // A zero total quantity still prints when IsQntSumZeroView is on. Inside this
                    // test a zero total can only arrive with that option set, so it shows "0". The
                    // colour follows the return rule for a negative total.
                    if (_data.Total.Qty != 0 || m_receiptOptions.IsQntSumZeroView)
                    {
                        string Qty;
                        System.Windows.Media.Color color_qty = Color;
                        if (Convert.ToDouble(_data.Total.Qty) == 0)
                        {
                            if (m_receiptOptions.IsQntSumZeroView)
                                Qty = "0";
                            else
                                Qty = string.Empty;
                        }
                        else if (_data.Total.Qty < 0 && m_receiptOptions.IsReturnColor)
                        {
                            color_qty = System.Windows.Media.Colors.Red;
                            Qty = _win.SetComma(Math.Round(_data.Total.Qty, GVar.ConfigDB.OptQtyDecNum, MidpointRounding.AwayFromZero).ToString());
                        }
                        else
                        {
                            Qty = _win.SetComma(Math.Round(_data.Total.Qty, GVar.ConfigDB.OptQtyDecNum, MidpointRounding.AwayFromZero).ToString());
                        }

                        // Label for the quantity-total line, in the name column, using the
                        // quantity colour so a negative total is red there too.
                        _win.Document.AddBorder(_win.Border(ml + 1, mtVer, 79, 4.25, "[수량합계]", color_qty,
                            this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true));

                        // The total quantity uses the same "box/piece(total)" or
                        // "box/bowl/piece(total)" format, fallback and length-based cell choice as
                        // the product rows, built from the _data.Total counts.
                        if (m_receiptOptions.IsBoxQtyView == true && GVar.IsBoxUse == true && GVar.IsBowlUse == false)
                        {
                            if (m_receiptOptions.IsBoxZeroView == true)
                                Qty = string.Format("{0}", _data.Total.BoxQty.ToString());
                            else
                            {
                                if (_data.Total.BoxQty != 0)
                                    Qty = string.Format("{0}", _data.Total.BoxQty.ToString());
                                else
                                    Qty = string.Empty;
                            }

                            Qty += "/";

                            if (m_receiptOptions.IsPceZeroView == true)
                                Qty += string.Format("{0}", _data.Total.PceQty.ToString());
                            else
                            {
                                if (_data.Total.PceQty != 0)
                                    Qty += string.Format("{0}", _data.Total.PceQty.ToString());
                            }

                            Qty = Qty + "(" + _data.Total.Qty.ToString() + ")";

                            if (Qty[0].ToString() == "/")
                                Qty = _data.Total.Qty.ToString();


                            if (Qty.Length > 7)
                            {
                                _win.Document.AddBorder(_win.Border(ml + 79, mtVer, 25, 4.25, Qty, color_qty,
                                    10, System.Windows.TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true));
                            }
                            else
                            {
                                _win.Document.AddBorder(_win.Border(ml + 76, mtVer, 15, 4.25, Qty, color_qty,
                                    this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, true));
                            }
                        }
                        else if (m_receiptOptions.IsBoxQtyView == true && GVar.IsBoxUse == true && GVar.IsBowlUse == true)
                        {
                            if (m_receiptOptions.IsBoxZeroView == true)
                                Qty = string.Format("{0}", _data.Total.BoxQty.ToString());
                            else
                            {
                                if (_data.Total.BoxQty != 0)
                                    Qty = string.Format("{0}", _data.Total.BoxQty.ToString());
                                else
                                    Qty = string.Empty;
                            }

                            Qty += "/";

                            if (m_receiptOptions.IsBowlZeroView == true)
                                Qty += string.Format("{0}", _data.Total.BowlQty.ToString());
                            else
                            {
                                if (_data.Total.BowlQty != 0)
                                    Qty += string.Format("{0}", _data.Total.BowlQty.ToString());
                            }

                            Qty += "/";

                            if (m_receiptOptions.IsPceZeroView == true)
                                Qty += string.Format("{0}", _data.Total.PceQty.ToString());
                            else
                            {
                                if (_data.Total.PceQty != 0)
                                    Qty += string.Format("{0}", _data.Total.PceQty.ToString());
                            }

                            Qty = Qty + "(" + _data.Total.Qty.ToString() + ")";

                            if (Qty[0].ToString() == "/")
                            {
                                if (Qty[1].ToString() == "/")
                                    Qty = _data.Total.Qty.ToString();
                            }

                            if (Qty.Length > 7)
                            {
                                _win.Document.AddBorder(_win.Border(ml + 77.5, mtVer, 25, 4.25, Qty, color_qty,
                                    10, System.Windows.TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true));
                            }
                            else
                            {
                                _win.Document.AddBorder(_win.Border(ml + 74.5, mtVer, 15, 4.25, Qty, color_qty,
                                    this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, true));
                            }
                        }
                        else
                        {
                            _win.Document.AddBorder(_win.Border(ml + 80.5, mtVer, 9, 4.25, Qty, color_qty,
                                this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, true));
                        }

                        // Marked printed only on the last copy drawn on this page, so both halves
                        // show the line and later pages do not repeat it.
                        if (i == 1 || this.m_receiptOptions.PrintA4HalfPaperUpDown == 1)
                        {
                            _data.Total.IsPrintQty = true;
                        }

                        mtVer += 4.25;
                        lineCnt -= 1;
                    }
                }

                // The payment line needs IsPrintReceive, a non-zero payment or offset amount, a
                // free row, and no earlier print on this statement.
                if (lineCnt > 0 && this.m_receiptOptions.IsPrintReceive == true)
                {
                    if (_data.Total.ReceiveTotal != 0 || _data.Total.ReceiveTotal_OffSet != 0)
                    {
                        if (!_data.Total.IsPrintReceive)
                        {
                            // Pre-formatted as whole numbers with thousands separators: the total
                            // received, the paid part and the payment discount. Which ones appear
                            // depends on IsReceiveDC below.
                            string Receive = _data.Total.ReceiveTotal.ToString("#,##0");
                            string ReceiveAmount = _data.Total.ReceiveAmount.ToString("#,##0");
                            string ReceiveDiscount = _data.Total.ReceiveDC.ToString("#,##0");

                            string strVoidPayComplex = string.Empty;

                            // The label depends on how the total splits. With no offset part it is
                            // a payment, with an offset equal to the total it is an offset only,
                            // and anything else is labelled as payment plus offset.
                            if (_data.Total.ReceiveTotal_OffSet == 0) // 입금
                            {
                                // Without Compnidx, the payment is labelled as a mixed payment.
                                // With it, the label comes from the single receive record with id
                                // Total.Nidx.
                                if (_data.Total.Compnidx == false)
                                    strVoidPayComplex = "[ 입  금(복합결제) ]";
                                else
                                {
                                    long receiveNidx = 0;
                                    // A Nidx that does not parse as a long leaves receiveNidx at
                                    // 0. The id is formatted with the invariant culture before it
                                    // is joined into the query. Columns come back as 0 deal type,
                                    // 1 bank name, 2 amount, 3 points used, 4 deal date.
                                    long.TryParse(Convert.ToString(_data.Total.Nidx), out receiveNidx);
                                    DataTable _dt = GVar.Db.GetDataTable("SELECT dealtype, b.name, r.amount, r.usepoint ,r.dealdate FROM receive AS r LEFT JOIN bankbook AS bb ON r.bankbook_code = bb.nidx LEFT JOIN bank AS b on bb.bankcode = b.code WHERE r.nidx = " + receiveNidx.ToString(CultureInfo.InvariantCulture), true, false);
                                    if (_dt != null && _dt.Rows.Count > 0)
                                    {
                                        // With IsPrintReceiveDealDate, the label starts with six
                                        // characters taken from index 5 of the record's date text.
                                        // The method labels below are added after it.
                                        if (this.m_receiptOptions.IsPrintReceiveDealDate == true)
                                            strVoidPayComplex = _dt.Rows[0][4].ToString().Substring(5, 6);

                                        // A record with amount "0" and a non-zero points value is
                                        // labelled as a points payment before its deal type is
                                        // checked. Deal type "0", "1" and "2" get fixed labels,
                                        // and "2" includes the bank name.
                                        if (_dt.Rows[0][2].ToString() == "0" && _dt.Rows[0][3].ToString() != "0")
                                            strVoidPayComplex += "[ 입  금(포인트)]";
                                        else if (_dt.Rows[0][0].ToString() == "0")
                                            strVoidPayComplex += "[ 입  금(현금)]";
                                        else if (_dt.Rows[0][0].ToString() == "1")
                                            strVoidPayComplex += "[ 입  금(카드)]";
                                        else if (_dt.Rows[0][0].ToString() == "2")
                                        {
                                            if (_dt.Rows[0][1] != null)
                                                strVoidPayComplex = "[ 입  금(통장 " + _dt.Rows[0][1].ToString() + ")]";
                                            else
                                                strVoidPayComplex = "[ 입  금(통장 " + _dt.Rows[0][1].ToString() + " 등)]";
                                        }
                                        else
                                        {
                                            strVoidPayComplex += "[ 입  금(";
                                            // Other deal types take their name from code table 6.
                                            // A name over 25 bytes in Encoding.Default is passed
                                            // to GMod.KorPad with 25, since multi-byte characters
                                            // can make the byte count larger than the character
                                            // count.
                                            string dealTypeName = CodeDciotionaryTable.GetNameOrCode(GVar.Db, 6, _dt.Rows[0][0].ToString(), false, false);
                                            if (Encoding.Default.GetBytes(dealTypeName).Length > 25)
                                                dealTypeName = GMod.KorPad(dealTypeName, 25, false);
                                            strVoidPayComplex = strVoidPayComplex + dealTypeName + ")]";
                                        }
                                    }
                                }
                            }
                            else if (_data.Total.ReceiveTotal_OffSet == _data.Total.ReceiveTotal) // 상계
                            {
                                // The whole received amount is an offset.
                                strVoidPayComplex = "[ 상  계 ]";
                            }
                            else // Total
                            {
                                // Part payment and part offset.
                                strVoidPayComplex = "[ 입금 + 상계 ]";
                            }


                            // Compact form: one heading line with the amount. It applies when a
                            // single receive record was looked up (Compnidx) or per-record listing
                            // is off. Otherwise the else branch draws only a heading, and the
                            // per-record block below lists the records under it.
                            if (_data.Total.Compnidx == true || this.m_receiptOptions.IsReceiveDealType == false) // 전표입력 2Depth - 블로킹 해제
                            {
                                // With IsReceiveDC, the paid amount and payment discount show
                                // separately in cells 8.5 tall, two rows high, beside a label
                                // 6.375 tall.
                                if (this.m_receiptOptions.IsReceiveDC == true)
                                {
                                    //2019.05.03 수금에 입금된 금액과 할인금액 따로 출력하도록 스트렁으로 바꿈
                                    if(lineCnt % 2 == 0)
                                    {
                                        // On an even lineCnt the block starts one row lower before
                                        // drawing. For example, lineCnt 4 starts the taller cells
                                        // at the next row, while 3 starts them at the current one.
                                        mtVer += 4.25;
                                    }

                                    _win.Document.AddBorder(_win.Border(ml + 1, mtVer, 79, 6.375, strVoidPayComplex, _data.ReceiveTxtColor,
                                    this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true));

                                    _win.Document.AddBorder(_win.Border(ml + 112, mtVer, 22, 8.5, ReceiveAmount, _data.ReceiveTxtColor,
                                    this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, true));

                                    _win.Document.AddBorder(_win.Border(ml + 159, mtVer, 24, 8.5, string.Format("입금DC: {0}", ReceiveDiscount), _data.ReceiveTxtColor,
                    this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, true));
                                }
                                else
                                {
                                    // Without IsReceiveDC, one row shows the label and the full
                                    // received total in the amount column.
                                    _win.Document.AddBorder(_win.Border(ml + 1, mtVer, 79, 4.25, strVoidPayComplex, _data.ReceiveTxtColor,
                                    this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true));

                                    _win.Document.AddBorder(_win.Border(ml + 112, mtVer, 22, 4.25, Receive, _data.ReceiveTxtColor,
                                    this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, true));
                                }

                                // Marked printed only on the last copy, so both halves show the
                                // payment line.
                                if (i == 1 || this.m_receiptOptions.PrintA4HalfPaperUpDown == 1)
                                {
                                    _data.Total.IsPrintReceive = true;
                                }
                                mtVer += 4.25;
                                lineCnt -= 1;
                            }
                            else
                            {
                                // Heading for the per-record listing, with an empty bordered cell
                                // at ml + 133.5. The printed flag is not set here, which lets the
                                // next block add the records on this same call.
                                _win.Document.AddBorder(_win.Border(ml + 1, mtVer, 79, 4.25, strVoidPayComplex, _data.ReceiveTxtColor,
                                    this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true));

                                _win.Document.AddBorder(_win.Border(ml + 133.5, mtVer, 24.5, 4.25, string.Empty, _data.ReceiveTxtColor,
                                    this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, true));

                                mtVer += 4.25;
                                lineCnt -= 1;
                            }
                        }
                    }
                }

                // The per-record payment lines are printed only while lineCnt has free rows, and
                // only once per statement.
                if (lineCnt > 0 && _data.Total.Compnidx == false && this.m_receiptOptions.IsReceiveDealType && _data.Total.Nidxs != null && !_data.Total.IsPrintReceive)
                {
                    // Lists each payment record returned by GetReceiveInfo for Total.Nidxs. It
                    // runs only in per-record mode (Compnidx false with IsReceiveDealType) and
                    // with payment ids present.
                    string Ments = string.Empty;
                    DataTable dt = GetReceiveInfo(_data.Total.Nidxs);
                    string gitaList = string.Empty;
                    Ments = string.Empty;

                    string Receive = string.Empty;
                    // Stops when either the records or the free rows run out. Records that do not
                    // fit are not carried to a later page, because the flag below is set anyway.
                    for (int ins = 0; ins < dt.Rows.Count && lineCnt > 0; ins++)
                    {
                        Ments = string.Empty;

                        if (this.m_receiptOptions.IsPrintReceiveDealDate == true)
                        {
                            // Each line starts, when enabled, with six characters from index 5 of
                            // the record's date text, followed by the text in column 3. The amount
                            // from column 1 goes into the amount column.
                            Ments = dt.Rows[ins][0].ToString().Substring(5, 6);
                        }
                        Ments += dt.Rows[ins][3].ToString();

                        // The amount is read through GMod.ConvertDbToDouble and rounded to
                        // OptAmtDecNum places with halves away from zero before SetComma.
                        Receive = _win.SetComma(Math.Round(GMod.ConvertDbToDouble(dt.Rows[ins][1]), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());

                        _win.Document.AddBorder(_win.Border(ml + 1, mtVer, 79, 4.25, Ments, _data.ReceiveTxtColor,
        this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true));

                        _win.Document.AddBorder(_win.Border(ml + 112, mtVer, 22, 4.25, Receive, _data.ReceiveTxtColor,
                        this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Right, this.m_receiptOptions.IsPrintRcptBold, false, false, true));

                        mtVer += 4.25;
                        lineCnt -= 1;
                    }
                    // As with the other summary lines, the flag is set only on the last copy
                    // drawn, so the upper half does not suppress the lower half's listing.
                    if (i == 1 || this.m_receiptOptions.PrintA4HalfPaperUpDown == 1)
                    {
                        _data.Total.IsPrintReceive = true;
                    }
                }

                //아래여백라인
                if (lineCnt > 0)
                {
                    // If free rows remain after all summary lines, one centred marker line is
                    // drawn right below them across the name band to show the rest of the body is
                    // empty. Nothing fills the rows under it.
                    string msg = "==== 이 하 여 백 ====";
                    _win.Document.AddBorder(_win.Border(ml, mtVer, 70.5, 4.25, msg, Color,
                        this.m_receiptOptions.PriceAmtFontSize, System.Windows.TextAlignment.Center, this.m_receiptOptions.IsPrintRcptBold, false, false, true));
                }
            }
            // Index of the product after the last row drawn, taken from the final copy. It is 0
            // when the product loop drew nothing.
            return nextSeq;
        }


    }
}
