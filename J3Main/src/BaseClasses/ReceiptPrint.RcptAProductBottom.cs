/*
 * Lays out the product rows and the closing section of a receipt. Output is either positioned text
 * boxes in the print preview document or, when m_bContorlCodePrint is set, fixed-width text lines
 * sent through ModSerialPrint.PrintDrawText. ReceiptPrintRCPT_A_Product walks the product list
 * from a start index, rounds quantity, unit price and amount to the configured decimal places, and
 * stores the Y where it stopped in m_dRCPTBottomY. ReceiptPrintRCPT_A_Bottom places totals,
 * receivables, payment, points, memo, issue time, bank accounts and notice text at offsets below
 * that Y, so it must run after the product method for the same receipt. Both read m_receiptOptions
 * to decide what appears, and both hide price and amount figures in SALE mode unless
 * GVar.Auth.IsShowBuyPrice is set.
 */
using J3Main.DbObject;
using MjWpfForms;
using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace J3Main.BaseClasses
{
    public partial class ReceiptPrint
    {
        /// <summary>
        /// Draws every product from _startIndex to the end of _data.ProductList. In preview mode
        /// each row sits at currentY, which advances 4.25 per product in the one-line layout and
        /// 8.5 in the two-line layout (a name row plus a figures row). In control-code mode nothing
        /// advances currentY, so m_dRCPTBottomY ends at the starting position. The method always
        /// returns 0.
        /// </summary>
        private int ReceiptPrintRCPT_A_Product(PrintPreviewWindow _win, PrintData _data, int _pageIndex, int _startIndex)
        {
            // Starts black on every call; only the AddonMelsavia check inside the loop can change
            // it.
            System.Windows.Media.Color txtColor = System.Windows.Media.Colors.Black;
            // Every preview X position in this method is an offset from this margin.
            double dFirstMarginX = m_receiptOptions.marginX;
            // The first product row starts 3 units below m_dRCPTProductY.
            double currentY = m_dRCPTProductY + 3;

            // Declared outside the loop, so whatever getPntDealDate writes into it by reference
            // carries over from one product to the next.
            string dealdate = string.Empty;
            double lineMarginY = 0;
            bool is_bold = m_receiptOptions.IsPrintRcptBold ? true : false; //굵기
            string strProduct = string.Empty;

            // Height of one preview row; the two-line layout uses it twice per product.
            lineMarginY = 4.25;
            for (int i = _startIndex; i < _data.ProductList.Count; i++)
            {
                // Red applies only to the line whose code is 1 and whose name is "사용마일리지", and
                // only with the AddonMelsavia addon on. The colour is set back to black at the end
                // of each pass, so one red line never tints the lines after it.
                ProductInfo _product = _data.ProductList[i];
                if (GVar.ConfigDB.AddonMelsavia == true && _product.Code == Convert.ToInt32(1) && _product.Name == "사용마일리지")
                {
                    txtColor = System.Windows.Media.Colors.Red;
                }

                string product = string.Empty;
                // Rounded half away from zero to OptQtyDecNum places and then passed through
                // SetComma. With 0 places, a quantity of 2.5 becomes 3 and 1.4 becomes 1.
                string qty = _win.SetComma(Math.Round(_product.Qty, GVar.ConfigDB.OptQtyDecNum, MidpointRounding.AwayFromZero).ToString());
                double dPrice;
                // Only these two database users can get a unit price printed net of VAT; every
                // other user gets _product.Price as stored.
                if (GVar.Db.DbUser.Equals("quamevik") || GVar.Db.DbUser.Equals("garvavex"))
				{
                    // With IsPriceADDVat off, the printed unit price leaves out VAT unless the
                    // customer adds VAT on top (ADD_TAX). For ADD_TAX the price is shown unchanged. Only dVat
                    // from GetAmtVatTot is used here; dAmt and dTo are ignored.
                    if (!m_receiptOptions.IsPriceADDVat)
                    {
                        double dAmt;
                        double dVat;
                        double dTo;
                        // Example: if GetAmtVatTot puts 1,000 into dVat for a price of 11,000, the
                        // non-ADD_TAX branch prints 10,000 as the unit price.
                        FnPrice.GetAmtVatTot(_product.Price, (TaxType)_product.Tax_type, (TaxCalculateType)_data.To.Cust_VATType,
                            out dAmt, out dVat, out dTo, 0, IsBizMode);
                        if (_data.To.Cust_VATType == (int)TaxCalculateType.ADD_TAX)
                        {
                            dPrice = _product.Price;
                        }
                        else
                        {
                            dPrice = _product.Price - dVat;
                        }
                    }
                    else
                    {
                        dPrice = _product.Price;
                    }
                }
				else
				{
                    dPrice = _product.Price;
                }

                // Price decimals come from OptPriceDecNum, separate from the quantity and amount
                // settings.
                string price = _win.SetComma(Math.Round(dPrice, GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero).ToString());
                string unit = _product.Unit;
                string amount = string.Empty;
                double _amount = _product.Amount;
                // With IsAddVat on, the line amount includes the line's VAT: Amount 10,000 and Vat
                // 1,000 print as 11,000. With it off, only Amount is shown.
                if (m_receiptOptions.IsAddVat) _amount += _product.Vat;
                amount = _win.SetComma(Math.Round(_amount, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());

                // Cleared on each pass; it only collects text in the control-code branch below.
                strProduct = string.Empty;
                #region 출력옵션에 따른 인쇄물 리스트 변경

                // 순번 출력여부
                if (m_receiptOptions.IsPrintDealSeq) product += string.Format("{0:00} ", i + 1);

                //날짜 출력여부
                if ((m_receiptOptions.IsPrintDealdate == true && !_data.DealdateFrom.Equals(_data.DealdateTo))
                    || (m_receiptOptions.IsPrintDealdate == true && (GVar.Db.DbUser == "calverel" || GVar.Db.DbUser == "lorvozo")))
                {
                    // Reached when the date option is on and either the slip's date range covers
                    // more than one date or the database user is one of the two listed, in which
                    // case even a single-date slip prints dates.
                    string strbefore = string.Empty;
                    getPntDealDate(ref dealdate, ref strbefore, ref product, ref _product, m_receiptOptions.IsAllDealdate);
                }

                //바코드 출력여부
                if (m_receiptOptions.IsPrintBarcode && !_product.Barcode.Equals(String.Empty)) product += string.Format("{0} ", _product.Barcode);

                //상품명 출력
                product += _product.Name;

                // 규격 출력여부
                if (!_product.Norm.Equals("")) product += string.Format("({0})",_product.Norm);
                #endregion
                // Preview path. Each field is its own Border at a fixed X offset from the margin:
                // name at 1, quantity at 16.5, unit at 26, price at 34.5 and amount at 51.5.
                // Column alignment comes from these offsets, with padding only inside each box.
                if (!m_bContorlCodePrint)
                {
                    if (m_receiptOptions.IsTwoLn)
                    {
                        // Two-line layout: the name gets its own row in a box 100 wide, fitted to
                        // 45 by KorPad_8cm, and the figures go one row lower.
                        _win.Document.AddBorder(_win.Border(dFirstMarginX + 1, currentY, 100, 8.5, KorPad_8cm(product, 45, false), txtColor, (double)12,
                            TextAlignment.Left, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));

                        // Moves down to the figures row. The step after the branch then moves past
                        // that row, which gives 8.5 per product in this layout.
                        currentY += lineMarginY;
                        _win.Document.AddBorder(_win.Border(dFirstMarginX + 16.5, currentY, 16, 8.5, qty.PadLeft(7, ' '), txtColor, (double)12,
                            TextAlignment.Right, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));
                        // The unit column is optional; when it is off, its position at 26 stays
                        // empty and the other columns do not shift.
                        if (m_receiptOptions.IsPrintUnit_Recipt)
                        {
                            _win.Document.AddBorder(_win.Border(dFirstMarginX + 26, currentY, 16, 8.5, unit.PadLeft(10, ' '), txtColor, (double)12,
                                TextAlignment.Right, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));
                        }

                        if (m_receiptOptions.IsPrintPrice)
                        {
                            // The price is hidden only in SALE mode for users without
                            // IsShowBuyPrice; in any other mode it is shown whenever IsPrintPrice
                            // is on.
                            if (IsBizMode != BizMode.SALE || GVar.Auth.IsShowBuyPrice)
                            {
                                _win.Document.AddBorder(_win.Border(dFirstMarginX + 34.5, currentY, 20, 8.5, price.PadLeft(10, ' '), txtColor, (double)12,
                                    TextAlignment.Right, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));
                            }
                        }
                        // Same visibility rule as the price, written as a single condition.
                        if (m_receiptOptions.IsPrintAmount && (IsBizMode != BizMode.SALE || GVar.Auth.IsShowBuyPrice))
                        {
                            _win.Document.AddBorder(_win.Border(dFirstMarginX + 51.5, currentY, 20, 8.5, amount.PadLeft(10, ' '), txtColor, (double)12,
                                TextAlignment.Right, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));
                        }
                    }
                    else
                    {
                        // One-line layout: the name box is narrowed to 25 wide and fitted to 13,
                        // and the quantity box starts at offset 16.5 on the same row.
                        _win.Document.AddBorder(_win.Border(dFirstMarginX + 1, currentY, 25, 8.5, KorPad_8cm(product, 13, false), txtColor, (double)12,
                            TextAlignment.Left, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));
                        _win.Document.AddBorder(_win.Border(dFirstMarginX + 16.5, currentY, 16, 8.5, qty.PadLeft(7, ' '), txtColor, (double)12,
                            TextAlignment.Right, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));

                        if (m_receiptOptions.IsPrintUnit_Recipt)
                        {
                            _win.Document.AddBorder(_win.Border(dFirstMarginX + 26, currentY, 16, 8.5, unit.PadLeft(10, ' '), txtColor, (double)12,
                                TextAlignment.Right, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));
                        }
                        if (m_receiptOptions.IsPrintPrice)
                        {
                            if (IsBizMode != BizMode.SALE || GVar.Auth.IsShowBuyPrice)
                            {
                                _win.Document.AddBorder(_win.Border(dFirstMarginX + 34.5, currentY, 20, 8.5, price.PadLeft(10, ' '), txtColor, (double)12,
                                    TextAlignment.Right, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));
                            }
                        }
                        if (m_receiptOptions.IsPrintAmount)
                        {
                            if (IsBizMode != BizMode.SALE || GVar.Auth.IsShowBuyPrice)
                            {
                                _win.Document.AddBorder(_win.Border(dFirstMarginX + 51.5, currentY, 20, 8.5, amount.PadLeft(10, ' '), txtColor, (double)12,
                                    TextAlignment.Right, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));
                            }
                        }
                    }
                    // The only advance for the one-line layout and the second advance for the
                    // two-line layout.
                    currentY += lineMarginY;
                }
                
                else
                {
                    // Control-code path with the two-line layout: the name goes on one text line
                    // and the figures on the next.
                    if (m_receiptOptions.IsTwoLn)
                    {
                        if (m_receiptOptions.IsPrintDealSeq)
                        {
                            // The name is fitted to width 41 when sequence numbers are printed,
                            // and to 42 otherwise.
                            strProduct = KorPad_8cm(product, 41, false);
                        }
                        else
                        {
                            strProduct = KorPad_8cm(product, 42, false);
                        }

                        ModSerialPrint.PrintDrawText(strProduct, false, false, true);
                        strProduct = "";
                        // Figures line: quantity right-aligned in 13, unit fitted to 9, price in 8
                        // and amount in 10, which is 40 columns when everything shows. A hidden
                        // unit or price leaves blanks so later columns keep their place, but a
                        // hidden amount adds nothing, so the line is simply shorter.
                        strProduct += qty.PadLeft(13, ' ');

                        if (m_receiptOptions.IsPrintUnit_Recipt)
                        { strProduct += KorPad_8cm(unit, 9, true); }
                        else
                        {
                            strProduct += "".PadLeft(9, ' ');
                        }

                        if (m_receiptOptions.IsPrintPrice)
                        {
                            if (IsBizMode != BizMode.SALE || GVar.Auth.IsShowBuyPrice)
                            { strProduct += price.PadLeft(8, ' '); }
                            else { strProduct += "".PadLeft(8, ' '); }
                        }
                        else { strProduct += "".PadLeft(8, ' '); }
                        if (m_receiptOptions.IsPrintAmount)
                        {
                            if (IsBizMode != BizMode.SALE || GVar.Auth.IsShowBuyPrice)
                            { strProduct += amount.PadLeft(10, ' '); }
                        }

                        ModSerialPrint.PrintDrawText(strProduct, false, false, true);
                    }
                    else
                    {
                        // One-line control-code layout: name 14, quantity 3, unit 5, price 8 and
                        // amount 10, which is 40 columns. PadLeft never shortens text, so a
                        // 5-character quantity such as 1,000 pushes every later column 2 to the
                        // right. The unit is padded here rather than fitted as in the two-line
                        // layout.
                        strProduct = KorPad_8cm(product, 14, false);
                        strProduct += qty.PadLeft(3, ' ');

                        if (m_receiptOptions.IsPrintUnit_Recipt)
                        { strProduct += unit.PadLeft(5, ' '); }
                        else
                        {
                            strProduct += "".PadLeft(5, ' ');
                        }

                        if (m_receiptOptions.IsPrintPrice)
                        {
                            if (IsBizMode != BizMode.SALE || GVar.Auth.IsShowBuyPrice)
                            { strProduct += price.PadLeft(8, ' '); }
                            else { strProduct += "".PadLeft(8, ' '); }
                        }
                        else { strProduct += "".PadLeft(8, ' '); }
                        if (m_receiptOptions.IsPrintAmount)
                        {
                            if (IsBizMode != BizMode.SALE || GVar.Auth.IsShowBuyPrice)
                            { strProduct += amount.PadLeft(10, ' '); }
                        }

                        ModSerialPrint.PrintDrawText(strProduct, false, false, true);
                    }
                }


                // Guarded by the same addon flag as the switch to red, because only that flag can
                // make the colour anything but black.
                if (GVar.ConfigDB.AddonMelsavia == true)
                {
                    txtColor = System.Windows.Media.Colors.Black;
                }
            }

            // ReceiptPrintRCPT_A_Bottom positions every bottom row as an offset from this value.
            m_dRCPTBottomY = currentY;
            return 0;
        }

        /// <summary>
        /// Draws the closing block below the products. lineMarginY is the running offset below
        /// m_dRCPTBottomY and grows before each preview row. In control-code mode the same rows go
        /// out as text lines, mostly a label fitted to 14 followed by a value right-aligned in 27.
        /// There the growth of lineMarginY does not affect the output.
        /// </summary>
        private void ReceiptPrintRCPT_A_Bottom(PrintPreviewWindow _win, PrintData _data, int pageIndex)
        {
            System.Windows.Media.Color txtColor = System.Windows.Media.Colors.Black;
            double dFirstMarginX = m_receiptOptions.marginX;
            string amount = string.Empty;
            string dc = string.Empty;
            string supply = string.Empty;
            string tax = string.Empty;

            // The first row of the block sits 2 units below the last product row.
            double lineMarginY = 2;
            bool is_bold = m_receiptOptions.IsPrintRcptBold ? true : false; //굵기

            // iPrintReceivableType overrides the option: 1 forces the remaining-receivable row on,
            // 2 forces it off, and any other value falls back to IsPrintReceivable.
            bool printRecvbl = false;
            if (_data.iPrintReceivableType == 1) printRecvbl = true;
            else if (_data.iPrintReceivableType == 2) printRecvbl = false;
            else printRecvbl = m_receiptOptions.IsPrintReceivable;

            // The previous-day receivable row needs both this option and printRecvbl.
            bool printRecvblBf = m_receiptOptions.IsPrintBeforeReceivable;

            // The totals, receivable, payment and points sections all sit inside this check.
            // Turning off IsPrintTotalAmount, or hiding prices in SALE mode, drops all of them,
            // while the memo, issue time, bank and notice rows print either way.
            if (m_receiptOptions.IsPrintTotalAmount)
            {
                if (IsBizMode != BizMode.SALE || GVar.Auth.IsShowBuyPrice)
                {
                    // The sales total is supply plus VAT. For Amount 10,000 and Vat 1,000, this
                    // row shows 11,000, supply shows 10,000 and tax shows 1,000; all four values
                    // use OptAmtDecNum.
                    amount += _win.SetComma(Math.Round(_data.Total.Amount + _data.Total.Vat, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                    dc += _win.SetComma(Math.Round(_data.Total.Dc, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                    supply += _win.SetComma(Math.Round(_data.Total.Amount, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                    tax += _win.SetComma(Math.Round(_data.Total.Vat, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                    if (!m_bContorlCodePrint)
                    {
                        // A separator line, then 3 units down to the first label row.
                        _win.Document.AddText(_win.Text(dFirstMarginX + 1, m_dRCPTBottomY + lineMarginY, "--------------------------------------------------", txtColor, (double)13, is_bold, ""));
                        lineMarginY += 3;
                        if (m_receiptOptions.IsPrintSupplyPriceVat)
                        {
                            // Label rows are 5 units apart. Labels sit at X+1, and values are
                            // right-aligned in a 25.5-wide box at X+45.5, so every value ends at
                            // X+71.
                            _win.Document.AddBorder(_win.Border(dFirstMarginX + 1, m_dRCPTBottomY + lineMarginY, 25, 13, "*공 급 가: ", txtColor, (double)15,
                                TextAlignment.Left, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));
                            _win.Document.AddBorder(_win.Border(dFirstMarginX + 45.5, m_dRCPTBottomY + lineMarginY, 25.5, 13, supply, txtColor, (double)15,
                                TextAlignment.Right, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));
                            lineMarginY += 5.0;
                            _win.Document.AddBorder(_win.Border(dFirstMarginX + 1, m_dRCPTBottomY + lineMarginY, 25, 13, "*부 가 세: ", txtColor, (double)15,
                                TextAlignment.Left, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));
                            _win.Document.AddBorder(_win.Border(dFirstMarginX + 45.5, m_dRCPTBottomY + lineMarginY, 25.5, 13, tax, txtColor, (double)15,
                            TextAlignment.Right, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));

                            lineMarginY += 5.0;
                        }

                        _win.Document.AddBorder(_win.Border(dFirstMarginX + 1, m_dRCPTBottomY + lineMarginY, 25, 13, "*당일매출: ", txtColor, (double)15,
                            TextAlignment.Left, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));
                        _win.Document.AddBorder(_win.Border(dFirstMarginX + 45.5, m_dRCPTBottomY + lineMarginY, 25.5, 13, amount, txtColor, (double)15,
                            TextAlignment.Right, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));

                        lineMarginY += 5.0;
                        _win.Document.AddBorder(_win.Border(dFirstMarginX + 1, m_dRCPTBottomY + lineMarginY, 25, 13, "*할      인: ", txtColor, (double)15,
                            TextAlignment.Left, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));
                        _win.Document.AddBorder(_win.Border(dFirstMarginX + 45.5, m_dRCPTBottomY + lineMarginY, 25.5, 13, dc, txtColor, (double)15,
                            TextAlignment.Right, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));
                    }
                    else
                    {
                        // The control-code separator is a fixed 42 characters rather than a
                        // positioned line.
                        ModSerialPrint.PrintDrawText("------------------------------------------", false, false, true);

                        if (m_receiptOptions.IsPrintSupplyPriceVat)
                        {
                            // A label fitted to 14 plus a value padded to 27 makes a 41-column
                            // line; a longer value widens the line instead of being cut.
                            ModSerialPrint.PrintDrawText(KorPad_8cm("*공 급 가:", 14, false) + supply.PadLeft(27, ' '), false, false, true);
                            ModSerialPrint.PrintDrawText(KorPad_8cm("*부 가 세:", 14, false) + tax.PadLeft(27, ' '), false, false, true);
                        }
                        ModSerialPrint.PrintDrawText(KorPad_8cm("*당일매출:", 14, false) + amount.PadLeft(27, ' '), false, false, true);
                        ModSerialPrint.PrintDrawText(KorPad_8cm("*할    인:", 14, false) + dc.PadLeft(27, ' '), false, false, true);
                    }

                    // The receivable and payment rows exist only in SALE mode; the points section
                    // below prints in any mode.
                    if (IsBizMode == BizMode.SALE)
                    {
                        if (printRecvbl && printRecvblBf)
                        {
                            // Leaves an 8-unit gap before the previous-day receivable row. Without
                            // that row only 3 units are added, so every following row starts 5
                            // units higher.
                            lineMarginY += 8;
                            string bfRecvbl = _win.SetComma(Math.Round(_data.Total.BeforeRecvbl, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());

                            if (!m_bContorlCodePrint)
                            {
                                _win.Document.AddBorder(_win.Border(dFirstMarginX + 1, m_dRCPTBottomY + lineMarginY, 20, 8.5, "*전일미수: ", txtColor, (double)15,
                                    TextAlignment.Left, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));
                                _win.Document.AddBorder(_win.Border(dFirstMarginX + 45.5, m_dRCPTBottomY + lineMarginY, 25.5, 8.5, bfRecvbl, txtColor, (double)15,
                                    TextAlignment.Right, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));
                            }
                            else
                            {
                                ModSerialPrint.PrintDrawText(KorPad_8cm("*전일미수:", 14, false) + bfRecvbl.PadLeft(27, ' '), false, false, true);
                            }
                        }
                        else
                        {
                            lineMarginY += 3;
                        }

                        // 수금 출력
                        if (m_receiptOptions.IsPrintReceive)
                        {
                            lineMarginY += 5;
                            // Three payment figures are prepared: ReceiveTotal for the single-row
                            // form, and ReceiveAmount plus ReceiveDC for the form with a separate
                            // discount row.
                            string payment = _win.SetComma(Math.Round(_data.Total.ReceiveTotal, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                            string paymentAmount = _win.SetComma(Math.Round(_data.Total.ReceiveAmount, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                            string paymentDC = _win.SetComma(Math.Round(_data.Total.ReceiveDC, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());

                            string strPayMent = string.Empty;
                            // Preview font size for the payment label. Only the plain label used
                            // when no payment row is found raises it to 12.
                            double nSize = 10.5;
                            // When Compnidx is false, the composite-payment label is used without
                            // querying. When it is true, the payment row is looked up by
                            // _data.Total.Nidx to label it by payment kind.
                            if (!_data.Total.Compnidx)
                            {
                                strPayMent = "*입금(복합):";
                            }
                            else
                            {
                                // Columns are read by position: 0 dealtype, 1 bank name, 2 amount,
                                // 3 usepoint. Only the first returned row is examined.
                                DataTable dt = GVar.Db.GetDataTable("SELECT dealtype, b.name, r.amount, r.usepoint FROM receive AS r LEFT JOIN bankbook AS bb ON r.bankbook_code = bb.nidx LEFT JOIN bank AS b on bb.bankcode = b.code WHERE r.nidx = " + _data.Total.Nidx, true, false);
                                // No matching payment row gives the plain deposit label, spaced
                                // wider in the preview than in the control-code text.
                                if (dt.Rows.Count == 0)
                                {
                                    if (!m_bContorlCodePrint)
                                    {
                                        strPayMent = "*입      금:"; //입금
                                        nSize = 12;
                                    }
                                    else
                                    {
                                        strPayMent = "*입    금:";
                                    }
                                }
                                else if ((dt.Rows[0][2].ToString()) == "0" && (dt.Rows[0][3].ToString()) != "0")
                                {
                                    // A row whose amount text is "0" while its usepoint is not "0"
                                    // is labelled as a points payment. This test runs before the
                                    // dealtype checks, so it wins whatever the dealtype is.
                                    strPayMent = "*입금(포인트):";
                                }
                                else if (dt.Rows[0][0].ToString() == "0")
                                {
                                    strPayMent = "*입금(현금):";
                                }
                                else if (dt.Rows[0][0].ToString() == "1")
                                {
                                    strPayMent = "*입금(카드):";
                                }
                                else if (dt.Rows[0][0].ToString() == "2")
                                {
                                    strPayMent = "*입금(통장):";
                                }
                                else
                                {
                                    // Any other dealtype takes its name from code group 6 and puts
                                    // it inside the parentheses.
                                    strPayMent += "*입금(";
                                    string grpName = CodeDciotionaryTable.GetNameOrCode(GVar.Db, 6, dt.Rows[0][0].ToString());
                                    // The length is measured in bytes of the default encoding, not
                                    // in characters. A name in non-ASCII letters can therefore
                                    // exceed 6 with fewer than 6 characters and get fitted by
                                    // GMod.KorPad.
                                    if ((Encoding.Default.GetBytes(grpName)).Length > 6)
                                    {
                                        grpName = GMod.KorPad(grpName, 6, false);
                                    }
                                    strPayMent += grpName + ")";
                                }
                            }

                            if (m_receiptOptions.IsReceiveDC)
                            {
                                if (!m_bContorlCodePrint)
                                {
                                    // Payment rows use _data.ReceiveTxtColor instead of txtColor.
                                    // The label uses nSize while the figure is always size 12.
                                    _win.Document.AddBorder(_win.Border(dFirstMarginX + 1, m_dRCPTBottomY + lineMarginY, 20, 8.5, strPayMent, _data.ReceiveTxtColor, (double)nSize,
                                        TextAlignment.Left, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));
                                    _win.Document.AddBorder(_win.Border(dFirstMarginX + 45.5, m_dRCPTBottomY + lineMarginY, 25.5, 8.5, paymentAmount, _data.ReceiveTxtColor, (double)12,
                                        TextAlignment.Right, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));
                                }
                                else
                                {
                                    ModSerialPrint.PrintDrawText(KorPad_8cm(strPayMent, 14, false) + paymentAmount.PadLeft(27, ' '), false, false, true);
                                }

                                // The payment discount row goes 5 units below the payment row.
                                lineMarginY += 5;
                                if (!m_bContorlCodePrint)
                                {
                                    _win.Document.AddBorder(_win.Border(dFirstMarginX + 1, m_dRCPTBottomY + lineMarginY, 20, 8.5, "*입금할인:", _data.ReceiveTxtColor, (double)12,
                                        TextAlignment.Left, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));
                                    _win.Document.AddBorder(_win.Border(dFirstMarginX + 45.5, m_dRCPTBottomY + lineMarginY, 25.5, 8.5, paymentDC, _data.ReceiveTxtColor, (double)12,
                                        TextAlignment.Right, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));
                                }
                                else
                                {
                                    ModSerialPrint.PrintDrawText(KorPad_8cm("*입금할인:", 14, false) + paymentDC.PadLeft(27, ' '), false, false, true);
                                }
                            }
                            else
                            {
                                if (!m_bContorlCodePrint)
                                {
                                    _win.Document.AddBorder(_win.Border(dFirstMarginX + 1, m_dRCPTBottomY + lineMarginY, 20, 8.5, strPayMent, _data.ReceiveTxtColor, (double)nSize,
                                        TextAlignment.Left, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));
                                    _win.Document.AddBorder(_win.Border(dFirstMarginX + 45.5, m_dRCPTBottomY + lineMarginY, 25.5, 8.5, payment, _data.ReceiveTxtColor, (double)12,
                                        TextAlignment.Right, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));
                                }
                                else
                                {
                                    ModSerialPrint.PrintDrawText(KorPad_8cm(strPayMent, 14, false) + payment.PadLeft(27, ' '), false, false, true);
                                }
                            }
                        }

                        // 미수 출력
                        if (printRecvbl)
                        {
                            // The remaining-receivable row prints whenever printRecvbl resolved to
                            // true, with or without the previous-day row.
                            lineMarginY += 5;
                            string recvbl = _win.SetComma(Math.Round(_data.Total.Recvbl, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                            if (!m_bContorlCodePrint)
                            {
                                _win.Document.AddBorder(_win.Border(dFirstMarginX + 1, m_dRCPTBottomY + lineMarginY, 20, 8.5, "*미수잔액:", txtColor, (double)15,
                                    TextAlignment.Left, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));
                                _win.Document.AddBorder(_win.Border(dFirstMarginX + 45.5, m_dRCPTBottomY + lineMarginY, 25.5, 8.5, recvbl, txtColor, (double)15,
                                    TextAlignment.Right, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));
                            }
                            else
                            {
                                ModSerialPrint.PrintDrawText(KorPad_8cm("*미수잔액:", 14, false) + recvbl.PadLeft(27, ' '), false, false, true);
                            }
                        }
                    }

                    // The points section needs both the point-management addon and the print
                    // option.
                    if (GVar.ConfigDB.AddonPointManage && m_receiptOptions.IsPrintPoint)
                    {
                        lineMarginY += 5;
                        // The balance before this slip is rebuilt from the current one: a current
                        // balance of 1,500, with 200 saved and 500 used, gives 1,800.
                        double dBeforePoint = _data.Total.CurPont - _data.Total.SavePoint + _data.Total.UsePoint;//이전포인트
                        if (!m_bContorlCodePrint)
                        {
                            _win.Document.AddText(_win.Text(dFirstMarginX + 1, m_dRCPTBottomY + lineMarginY, "--------------------------------------------------", txtColor, (double)13, is_bold, ""));
                            lineMarginY += 3;
                            _win.Document.AddBorder(_win.Border(dFirstMarginX + 1, m_dRCPTBottomY + lineMarginY, 20, 8.5, "*이전포인트:", txtColor, (double)12,
                                TextAlignment.Left, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));
                            // Points use the fixed #,##0 format, so they print as whole numbers
                            // with separators whatever OptAmtDecNum is.
                            _win.Document.AddBorder(_win.Border(dFirstMarginX + 45.5, m_dRCPTBottomY + lineMarginY, 25.5, 8.5, dBeforePoint.ToString("#,##0"), txtColor, (double)12,
                                TextAlignment.Right, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));

                            // Point rows are packed 4 units apart, tighter than the 5-unit total
                            // rows.
                            lineMarginY += 4.0;
                            _win.Document.AddBorder(_win.Border(dFirstMarginX + 1, m_dRCPTBottomY + lineMarginY, 20, 8.5, "*적립포인트:", txtColor, (double)12,
                                TextAlignment.Left, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));
                            _win.Document.AddBorder(_win.Border(dFirstMarginX + 45.5, m_dRCPTBottomY + lineMarginY, 25.5, 8.5, _data.Total.SavePoint.ToString("#,##0"), txtColor, (double)12,
                                TextAlignment.Right, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));

                            lineMarginY += 4.0;
                            _win.Document.AddBorder(_win.Border(dFirstMarginX + 1, m_dRCPTBottomY + lineMarginY, 20, 8.5, "*사용포인트:", txtColor, (double)12,
                                TextAlignment.Left, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));
                            _win.Document.AddBorder(_win.Border(dFirstMarginX + 45.5, m_dRCPTBottomY + lineMarginY, 25.5, 8.5, _data.Total.UsePoint.ToString("#,##0"), txtColor, (double)12,
                                TextAlignment.Right, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));

                            lineMarginY += 4.0;
                            _win.Document.AddBorder(_win.Border(dFirstMarginX + 1, m_dRCPTBottomY + lineMarginY, 20, 8.5, "*잔여포인트:", txtColor, (double)12,
                                TextAlignment.Left, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));
                            _win.Document.AddBorder(_win.Border(dFirstMarginX + 45.5, m_dRCPTBottomY + lineMarginY, 25.5, 8.5, _data.Total.CurPont.ToString("#,##0"), txtColor, (double)12,
                                TextAlignment.Right, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));

                        }
                        else
                        {
                            ModSerialPrint.PrintDrawText("------------------------------------------", false, false, true);
                            ModSerialPrint.PrintDrawText(KorPad_8cm("*이전포인트", 14, false) + dBeforePoint.ToString("#,##0").PadLeft(27, ' '), false, false, true);
                            ModSerialPrint.PrintDrawText(KorPad_8cm("*적립포인트", 14, false) + _data.Total.SavePoint.ToString("#,##0").PadLeft(27, ' '), false, false, true);
                            ModSerialPrint.PrintDrawText(KorPad_8cm("*사용포인트", 14, false) + _data.Total.UsePoint.ToString("#,##0").PadLeft(27, ' '), false, false, true);
                            ModSerialPrint.PrintDrawText(KorPad_8cm("*잔여포인트", 14, false) + _data.Total.CurPont.ToString("#,##0").PadLeft(27, ' '), false, false, true);
                        }
                    }
                    // Gap after the totals block. It is added even when the SALE and points
                    // sections printed nothing.
                    lineMarginY += 5;
                }
            }

            // The slip memo prints outside the totals check, so it appears even when amounts are
            // hidden.
            if (m_receiptOptions.IsSlipBigo)
            {
                lineMarginY += 2;
                if (!m_bContorlCodePrint)
                {
                    _win.Document.AddBorder(_win.Border(dFirstMarginX + 1, m_dRCPTBottomY + lineMarginY, 20, 8.5, "*전표비고:", txtColor, (double)15,
                        TextAlignment.Left, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));
                    // The memo value box starts at 40.5 and is 30.5 wide, so it ends at X+71 like
                    // the other value columns but has more room.
                    _win.Document.AddBorder(_win.Border(dFirstMarginX + 40.5, m_dRCPTBottomY + lineMarginY, 30.5, 8.5, _data.SlipBigo, txtColor, (double)15,
                        TextAlignment.Right, is_bold, false, false, true, false, "", VerticalAlignment.Center, 0, 0, "0"));
                }
                else
                {
                    ModSerialPrint.PrintDrawText(KorPad_8cm("*전표비고:", 14, false) + _data.SlipBigo.PadLeft(27, ' '), false, false, true);
                }

                // Leaves room after the memo row before the separator and issue time.
                lineMarginY += 5;
            }

            if (!m_bContorlCodePrint)
            {
                _win.Document.AddText(_win.Text(dFirstMarginX + 1, m_dRCPTBottomY + lineMarginY, "--------------------------------------------------", txtColor, (double)13, is_bold, ""));

                lineMarginY += 4;
                // The issue time is the moment of printing, taken from DateTime.Now, not a date
                // stored on the slip.
                _win.Document.AddText(_win.Text(dFirstMarginX + 1, m_dRCPTBottomY + lineMarginY, "*발행일시: " + DateTime.Now.ToString("yyyy.MM.dd HH:mm").ToString(), txtColor, (double)12, is_bold, ""));
            }
            else
            {
                ModSerialPrint.PrintDrawText("------------------------------------------", false, false, true);
                ModSerialPrint.PrintDrawText("*발행일시: " + DateTime.Now.ToString("yyyy.MM.dd HH:mm").ToString(), false, false, true);
            }

            // The bank account lines print when either the general or the customer bank option is
            // on.
            if (m_receiptOptions.IsPrintBankbook || m_receiptOptions.IsCustBankBook)
            {
                lineMarginY += 4;
                string strBankBook1 = string.Empty;
                string strBankBook2 = string.Empty;
                string strBankBook3 = string.Empty;

                string bankbook = string.Empty;
                // The customer's own account text wins when IsCustBankBook is on and the text is
                // not empty. Otherwise MultiBankAccountFullInfo is used when present, and if
                // neither applies, bankbook stays empty.
                if (m_receiptOptions.IsCustBankBook && _data.To.CustBankBook != string.Empty)
                {
                    bankbook = _data.To.CustBankBook;
                }
                else
                {
                    if (_data.MultiBankAccountFullInfo != null)
                    {
                        bankbook = _data.MultiBankAccountFullInfo.ToString();
                    }
                }

                // Comma-separated parts go on up to three lines, the first prefixed with "*", and
                // any part after the third is dropped. For example, "A 123,B 456" gives "*A 123"
                // and "B 456".
                if (bankbook != "")
                {
                    string[] bankbooks = bankbook.Split(',');
                    strBankBook1 = "*" + bankbooks[0];

                    if (bankbooks.Length > 1)
                    { strBankBook2 = bankbooks[1]; }

                    if (bankbooks.Length > 2)
                    { strBankBook3 = bankbooks[2]; }
                }

                // The first line is printed even when it is empty, which leaves a blank row; the
                // second and third lines print only when present.
                if (!m_bContorlCodePrint)
                {
                    _win.Document.AddText(_win.Text(dFirstMarginX + 1, m_dRCPTBottomY + lineMarginY, KorPad_8cm(strBankBook1, 42, false), txtColor, (double)12, is_bold, ""));
                    if (strBankBook2 != "")
                    {
                        lineMarginY += 4;
                        _win.Document.AddText(_win.Text(dFirstMarginX + 1, m_dRCPTBottomY + lineMarginY, KorPad_8cm(strBankBook2, 42, false), txtColor, (double)12, is_bold, ""));
                    }

                    if (strBankBook3 != "")
                    {
                        lineMarginY += 4;
                        _win.Document.AddText(_win.Text(dFirstMarginX + 1, m_dRCPTBottomY + lineMarginY, KorPad_8cm(strBankBook3, 42, false), txtColor, (double)12, is_bold, ""));
                    }
                }
                else
                {
                    ModSerialPrint.PrintDrawText(KorPad_8cm(strBankBook1, 42, false), false, false, true);
                    if (strBankBook2 != "") { ModSerialPrint.PrintDrawText(KorPad_8cm(strBankBook2, 42, false), false, false, true); }
                    if (strBankBook3 != "") { ModSerialPrint.PrintDrawText(KorPad_8cm(strBankBook3, 42, false), false, false, true); }
                }
            }

            #region 전표 공지사항 출력
            if (!m_bContorlCodePrint)
            {
                if (m_receiptOptions.IsUseNotice && m_receiptOptions.Notice.Length > 0)
                {
                    lineMarginY += 4;
                    _win.Document.AddText(_win.Text(dFirstMarginX + 1, m_dRCPTBottomY + lineMarginY, "--------------------------------------------------", txtColor, (double)13, is_bold, ""));

                    // Splitting on each newline character with RemoveEmptyEntries drops blank
                    // notice lines, including the empty piece between "\r" and "\n".
                    string[] strArrNotice = m_receiptOptions.Notice.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                    foreach (string strNotice in strArrNotice)
                    {
                        string strNoticeTemp = strNotice;

                        // Wraps one notice line. The text fitted to 44 is printed, that printed
                        // piece (trimmed) is removed from the remainder, and the trimmed rest goes
                        // on the next 4-unit row until nothing is left.
                        while (strNoticeTemp != string.Empty)
                        {
                            lineMarginY += 4;
                            string NoticeLine = KorPad_8cm(strNoticeTemp, 44, false);

                            _win.Document.AddText(_win.Text(dFirstMarginX + 1, m_dRCPTBottomY + lineMarginY, NoticeLine, txtColor, (double)12, is_bold, ""));

                            if (strNoticeTemp.Length > 0)
                            {
                                // A fitted piece that is only spaces ends the line, so the loop
                                // does not keep printing empty rows.
                                if (NoticeLine.Trim().Length == 0)
                                {
                                    strNoticeTemp = string.Empty;
                                }
                                else
                                {
                                    strNoticeTemp = strNoticeTemp.Replace(NoticeLine.Trim(), "");
                                }
                            }

                            strNoticeTemp = strNoticeTemp.Trim();
                        }
                    }
                }
            }
            else
            {
                if (m_receiptOptions.IsUseNotice && m_receiptOptions.Notice.Length > 0)
                {
                    ModSerialPrint.PrintDrawText("------------------------------------------", false, false, true);
                    string[] strArrNotice = m_receiptOptions.Notice.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    foreach (string strNotice in strArrNotice)
                    {
                        // Control-code output prints each notice line as a single text line with
                        // no wrapping.
                        ModSerialPrint.PrintDrawText(strNotice, false, false, true);
                    }
                }
            }
            #endregion

            if (!m_bContorlCodePrint)
            {
                // Four blank rows 1 unit apart end the preview page. The control-code branch sends
                // four blank lines instead.
                lineMarginY += 1;
                _win.Document.AddText(_win.Text(dFirstMarginX + 1, m_dRCPTBottomY + lineMarginY, " ", txtColor, (double)12, is_bold, ""));
                lineMarginY += 1;
                _win.Document.AddText(_win.Text(dFirstMarginX + 1, m_dRCPTBottomY + lineMarginY, " ", txtColor, (double)12, is_bold, ""));
                lineMarginY += 1;
                _win.Document.AddText(_win.Text(dFirstMarginX + 1, m_dRCPTBottomY + lineMarginY, " ", txtColor, (double)12, is_bold, ""));
                lineMarginY += 1;
                _win.Document.AddText(_win.Text(dFirstMarginX + 1, m_dRCPTBottomY + lineMarginY, " ", txtColor, (double)12, is_bold, ""));
            }
            else
            {
                ModSerialPrint.PrintDrawText("  ", false, false, true);
                ModSerialPrint.PrintDrawText("  ", false, false, true);
                ModSerialPrint.PrintDrawText("  ", false, false, true);
                ModSerialPrint.PrintDrawText("  ", false, false, true);
            }
        }
    }
}
