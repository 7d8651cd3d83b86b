/*
 * Draws the summary amounts at the foot of a half-A4 receipt form, and drives the page-by-page
 * layout of a second half-A4 form variant. ReceiptPrintA4HalfBottom picks one of three bottom
 * layouts from bottom_type and places right-aligned amount boxes on the preview window's document,
 * once or twice per sheet depending on the upper/lower half setting. ReceiptPrintA4HalfBigo walks
 * every entry of m_printDataList, selects each page on the shared document in turn, and calls the
 * form, watermark, header, product and bottom drawers in that order before DrawPage renders the
 * result. The product drawer's returned row count is carried from one page to the next. Both
 * methods read the shared m_receiptOptions, and the driver also writes the notice fields into it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Drawing.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Cryptography;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.Parameters;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using Newtonsoft.Json;

namespace J3Main.BaseClasses
{
    public partial class ReceiptPrint
    {
        #region 제품 10행 전용 폼 Method 

        /// <summary>
        /// Adds the bottom summary boxes for one page, with the layout chosen by bottom_type: 0
        /// draws grand total, supply amount, VAT, previous balance and outstanding balance; 1 draws
        /// grand total, total including the previous balance, amount received, previous balance and
        /// outstanding balance; 2 draws the same boxes as 0 and then a project name. Any other
        /// bottom_type value draws nothing. Every amount is rounded to GVar.ConfigDB.OptAmtDecNum
        /// places, midpoint away from zero, and is prefixed with a unit string. Coordinates are
        /// offsets from a start point that already includes the user's margin settings.
        /// </summary>
        private void ReceiptPrintA4HalfBottom(PrintPreviewWindow _win, PrintData _data, int pageIndex, int bottom_type)
        {
            // Layout 0 places the grand total at x+86.5, supply amount at x+12, VAT at x+49.5,
            // previous balance at x+122.5 and outstanding balance at x+157, all on the row at
            // y+114.5 with height 8.5.
            if (bottom_type == 0)
            {
                //폼하단 <합계금액> 영역 출력
                if (m_receiptOptions.IsPrintTotalAmount == true)
                {
                    System.Windows.Media.Color color = System.Windows.Media.Colors.Black;

                    // Base origin of the form. The margins from the options shift every box drawn
                    // below by the same amount.
                    double start_x = 18.5 + m_receiptOptions.marginX;
                    double start_y = 12.5 + m_receiptOptions.marginY;

                    string temp = string.Empty;
                    // The customer code is converted to an int, so a code that does not convert to
                    // a positive number never uses the per-customer unit lookup.
                    int Cust = GMod.ConvertToInt(_data.To.Code);

                    // Unit prefix rule: with UnitCust on and a positive code, the customer's
                    // stored currency_unit is used exactly as returned. Otherwise a non-blank Unit
                    // option is trimmed at the end and gets one space added, so "$  " becomes "$
                    // ". If neither applies, the prefix stays empty.
                    if (m_receiptOptions.UnitCust && Cust > 0)
                    {
                        string sql = "SELECT currency_unit FROM customers where code=" + Cust.ToString();
                        temp = GVar.Db.ExecuteScalar(sql);
                    }
                    else if (!m_receiptOptions.Unit.TrimEnd().Equals(string.Empty))
                    {
                        temp = m_receiptOptions.Unit.TrimEnd() + " ";
                    }

                    bool isPrintReceivable;

                    // iPrintReceivableType on the print data overrides the option: 1 forces the
                    // receivable boxes on, 2 forces them off, and any other value falls back to
                    // IsPrintReceivable.
                    if (_data.iPrintReceivableType == 1)
                        isPrintReceivable = true;
                    else if (_data.iPrintReceivableType == 2)
                        isPrintReceivable = false;
                    else
                        isPrintReceivable = m_receiptOptions.IsPrintReceivable;

                    bool isPrintBeforeReceivable = m_receiptOptions.IsPrintBeforeReceivable;

                    // Two passes, one per half of the sheet. PrintA4HalfPaperUpDown 1 draws only
                    // the upper half, because the second pass breaks. Value 2 skips the first pass
                    // and draws only the second. Value 0 draws both, and the second pass sits 148
                    // lower. For a nonzero value with m_bPrintBack set, the second pass keeps the
                    // upper position.
                    for (int i = 0; i < 2; i++)
                    {
                        if (i == 0 && m_receiptOptions.PrintA4HalfPaperUpDown == 2)
                        {
                            continue;
                        }
                        else if (i == 1 && m_receiptOptions.PrintA4HalfPaperUpDown == 1)
                        {
                            break;
                        }
                        else if (i == 1 && m_receiptOptions.PrintA4HalfPaperUpDown != 1)
                        {
                            // The lower-half offset is skipped only when a half was chosen
                            // (nonzero setting) and the window's m_bPrintBack flag is set. In that
                            // case the single copy is drawn at the top position.
                            if (m_receiptOptions.PrintA4HalfPaperUpDown != 0 && _win.m_bPrintBack)
                            {
                            }
                            else
                            {
                                start_y += 148;
                            }
                        }

                        // PrintTotalAmountType 0 shows totals only on the first page, and 1 only
                        // on the last page. For example, with PageCount 3 and type 1, only
                        // pageIndex 2 gets past these checks. Because this is a return and not a
                        // continue, a rejected page leaves the method on the first pass it
                        // reaches, so nothing is drawn for that page.
                        if (m_receiptOptions.PrintTotalAmountType == 0 && pageIndex != 0)
                        {
                            return;
                        }

                        if (m_receiptOptions.PrintTotalAmountType == 1 && pageIndex != _data.PageCount - 1)
                        {
                            return;
                        }

                        // 총금액
                        if (m_receiptOptions.IsShowZeroAmount || _data.Total.Amount + _data.Total.Vat != 0)
                        {
                            // Totals are shown in sales mode, or in any other mode only when the
                            // user is allowed to see buying prices.
                            if (IsBizMode == BizMode.SALE || GVar.Auth.IsShowBuyPrice == true)
                            {
                                string str = temp;
                                // Grand total is Amount plus Vat. For example, 10000 + 1000 with 0
                                // decimals gives 11000, and 1234.5 would round away from zero to
                                // 1235, before it goes through SetComma and gets the unit prefix.
                                str += _win.SetComma(Math.Round(_data.Total.Amount + _data.Total.Vat, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                                // When the AddonBrinelix1937Yn setting is on and the customer's
                                // NoPrintAmt is 1, the text is blanked, but the box below is still
                                // added, so the cell is drawn with no amount.
                                if (GVar.ConfigDB.AddonBrinelix1937Yn == true)
                                {
                                    if (_data.To.NoPrintAmt == 1)
                                        str = string.Empty;
                                }
                                // Box is 27 wide and 8.5 high, right-aligned and vertically
                                // centred, using the configured bottom font size.
                                _win.Document.AddBorder(_win.Border(start_x + 86.5, start_y + 114.5, 27, 8.5, str, color, m_receiptOptions.BottomFontSize, System.Windows.TextAlignment.Right, true, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                            }
                        }

                        // 공급가
                        if (m_receiptOptions.IsPrintSupplyPriceVat == true)
                            if (IsBizMode == BizMode.SALE || GVar.Auth.IsShowBuyPrice == true)
                            {
                                if (m_receiptOptions.IsShowZeroAmount || _data.Total.Amount != 0)
                                {
                                    string str = temp + _win.SetComma(Math.Round(_data.Total.Amount, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                                    if (GVar.ConfigDB.AddonBrinelix1937Yn == true)
                                    {
                                        if (_data.To.NoPrintAmt == 1)
                                            str = string.Empty;
                                    }
                                    _win.Document.AddBorder(_win.Border(start_x + 12, start_y + 114.5, 30.5, 8.5, str, color, m_receiptOptions.BottomFontSize, System.Windows.TextAlignment.Right, true, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                                }
                                // 부가세
                                if (m_receiptOptions.IsShowZeroAmount || _data.Total.Vat != 0)
                                {
                                    string str = temp + _win.SetComma(Math.Round(_data.Total.Vat, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                                    if (GVar.ConfigDB.AddonBrinelix1937Yn == true)
                                    {
                                        if (_data.To.NoPrintAmt == 1)
                                            str = string.Empty;
                                    }
                                    _win.Document.AddBorder(_win.Border(start_x + 49.5, start_y + 114.5, 30, 8.5, str, color, m_receiptOptions.BottomFontSize, System.Windows.TextAlignment.Right, true, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                                }
                            }
                        // 판매일 경우만 미수금 출력
                        if (isPrintReceivable && IsBizMode == BizMode.SALE)
                        {
                            //<전회이월>
                            if ((m_receiptOptions.IsShowZeroAmount || _data.Total.BeforeRecvbl != 0) && isPrintBeforeReceivable == true)
                            {
                                string str = temp + _win.SetComma(Math.Round(_data.Total.BeforeRecvbl, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                                if (GVar.ConfigDB.AddonBrinelix1937Yn == true)
                                {
                                    if (_data.To.NoPrintAmt == 1)
                                        str = string.Empty;
                                }
                                _win.Document.AddBorder(_win.Border(start_x + 122.5, start_y + 114.5, 25.5, 8.5, str, color, m_receiptOptions.BottomFontSize, System.Windows.TextAlignment.Right, true, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                            }

                            //<미수잔액>
                            if (m_receiptOptions.IsShowZeroAmount || _data.Total.Recvbl != 0)
                            {
                                string str = temp + _win.SetComma(Math.Round(_data.Total.Recvbl, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                                if (GVar.ConfigDB.AddonBrinelix1937Yn == true)
                                {
                                    if (_data.To.NoPrintAmt == 1)
                                        str = string.Empty;
                                }
                                // The outstanding balance box sits at the right edge of the totals
                                // row, 26.5 wide.
                                _win.Document.AddBorder(_win.Border(start_x + 157, start_y + 114.5, 26.5, 8.5, str, color, m_receiptOptions.BottomFontSize, System.Windows.TextAlignment.Right, true, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                            }
                        }
                    }
                }
            }
            else if (bottom_type == 1)
            {
                //폼하단 <합계금액> 영역 출력
                if (m_receiptOptions.IsPrintTotalAmount == true)
                {
                    System.Windows.Media.Color color = System.Windows.Media.Colors.Black;

                    double start_x = 0;
                    // These two database users get an origin 1.5 further left than everyone else.
                    // This moves every box in this layout.
                    if (GVar.Db.DbUser == "user_alpha" || GVar.Db.DbUser == "user_bravo")
                        start_x = 17.0 + m_receiptOptions.marginX;
                    else
                        start_x = 18.5 + m_receiptOptions.marginX;

                    double start_y = 12.5 + m_receiptOptions.marginY;

                    string temp = string.Empty;
                    int Cust = GMod.ConvertToInt(_data.To.Code);

                    if (m_receiptOptions.UnitCust && Cust > 0)
                    {
                        string sql = "SELECT currency_unit FROM customers where code=" + Cust.ToString();
                        temp = GVar.Db.ExecuteScalar(sql);
                    }
                    else if (!m_receiptOptions.Unit.TrimEnd().Equals(string.Empty))
                    {
                        temp = m_receiptOptions.Unit.TrimEnd() + " ";
                    }

                    bool isPrintReceivable;

                    if (_data.iPrintReceivableType == 1)
                        isPrintReceivable = true;
                    else if (_data.iPrintReceivableType == 2)
                        isPrintReceivable = false;
                    else
                        isPrintReceivable = m_receiptOptions.IsPrintReceivable;

                    bool isPrintBeforeReceivable = m_receiptOptions.IsPrintBeforeReceivable;

                    for (int i = 0; i < 2; i++)
                    {
                        if (i == 0 && m_receiptOptions.PrintA4HalfPaperUpDown == 2)
                        {
                            continue;
                        }
                        else if (i == 1 && m_receiptOptions.PrintA4HalfPaperUpDown == 1)
                        {
                            break;
                        }
                        else if (i == 1 && m_receiptOptions.PrintA4HalfPaperUpDown != 1)
                        {
                            if (m_receiptOptions.PrintA4HalfPaperUpDown != 0 && _win.m_bPrintBack)
                            {
                            }
                            else
                            {
                                start_y += 148;
                            }
                        }

                        if (m_receiptOptions.PrintTotalAmountType == 0 && pageIndex != 0)
                        {
                            return;
                        }

                        if (m_receiptOptions.PrintTotalAmountType == 1 && pageIndex != _data.PageCount - 1)
                        {
                            return;
                        }

                        // 총금액
                        if (m_receiptOptions.IsShowZeroAmount || _data.Total.Amount + _data.Total.Vat != 0)
                        {
                            if (IsBizMode == BizMode.SALE || GVar.Auth.IsShowBuyPrice == true)
                            {
                                string str = temp;
                                str += _win.SetComma(Math.Round(_data.Total.Amount + _data.Total.Vat, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                                if (GVar.ConfigDB.AddonBrinelix1937Yn == true)
                                {
                                    if (_data.To.NoPrintAmt == 1)
                                        str = string.Empty;
                                }
                                // In this layout the grand total sits at x+50 instead of x+86.5.
                                _win.Document.AddBorder(_win.Border(start_x + 50, start_y + 114.5, 27, 8.5, str, color, m_receiptOptions.BottomFontSize, System.Windows.TextAlignment.Right, true, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                            }
                        }

                        // Cumulative total: Amount + Vat + BeforeRecvbl. For example, 10000 + 1000
                        // + 5000 gives 16000. It is drawn even when receivables are switched off,
                        // as long as the sales or buy-price permission holds.
                        if (m_receiptOptions.IsShowZeroAmount || _data.Total.Amount + _data.Total.Vat + _data.Total.BeforeRecvbl != 0)
                            if (IsBizMode == BizMode.SALE || GVar.Auth.IsShowBuyPrice == true)
                            {
                                string str = temp + _win.SetComma(Math.Round(_data.Total.Amount + _data.Total.Vat + _data.Total.BeforeRecvbl, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                                if (GVar.ConfigDB.AddonBrinelix1937Yn == true)
                                {
                                    if (_data.To.NoPrintAmt == 1)
                                        str = string.Empty;
                                }
                                _win.Document.AddBorder(_win.Border(start_x + 82, start_y + 114.5, 30.5, 8.5, str, color, m_receiptOptions.BottomFontSize, System.Windows.TextAlignment.Right, true, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                            }

                        // The amount received is gated only by the zero rule. Unlike the other
                        // boxes, it does not check sales mode or buy-price permission.
                        if (m_receiptOptions.IsShowZeroAmount || _data.Total.ReceiveTotal != 0)
                        {
                            string str = temp + _win.SetComma(Math.Round(_data.Total.ReceiveTotal, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                            if (GVar.ConfigDB.AddonBrinelix1937Yn == true)
                            {
                                if (_data.To.NoPrintAmt == 1)
                                    str = string.Empty;
                            }
                            _win.Document.AddBorder(_win.Border(start_x + 116, start_y + 114.5, 30, 8.5, str, color, m_receiptOptions.BottomFontSize, System.Windows.TextAlignment.Right, true, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                        }

                        // 판매일 경우만 미수금 출력
                        if (isPrintReceivable && IsBizMode == BizMode.SALE)
                        {
                            //<전회이월>
                            if ((m_receiptOptions.IsShowZeroAmount || _data.Total.BeforeRecvbl != 0) && isPrintBeforeReceivable == true)
                            {
                                string str = temp + _win.SetComma(Math.Round(_data.Total.BeforeRecvbl, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                                if (GVar.ConfigDB.AddonBrinelix1937Yn == true)
                                {
                                    if (_data.To.NoPrintAmt == 1)
                                        str = string.Empty;
                                }
                                // In layout 1 the previous balance is drawn at the far left, x+15,
                                // ahead of the totals.
                                _win.Document.AddBorder(_win.Border(start_x + 15, start_y + 114.5, 25.5, 8.5, str, color, m_receiptOptions.BottomFontSize, System.Windows.TextAlignment.Right, true, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                            }

                            //<미수잔액>
                            if (m_receiptOptions.IsShowZeroAmount || _data.Total.Recvbl != 0)
                            {
                                string str = temp + _win.SetComma(Math.Round(_data.Total.Recvbl, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                                if (GVar.ConfigDB.AddonBrinelix1937Yn == true)
                                {
                                    if (_data.To.NoPrintAmt == 1)
                                        str = string.Empty;
                                }
                                _win.Document.AddBorder(_win.Border(start_x + 156.5, start_y + 114.5, 26.5, 8.5, str, color, m_receiptOptions.BottomFontSize, System.Windows.TextAlignment.Right, true, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                            }
                        }
                    }
                }
            }
            else if (bottom_type == 2)//거래명세표 더장
            {
                // Here the origin is computed outside the IsPrintTotalAmount check, because the
                // project-name loop below also needs it when totals are turned off.
                System.Windows.Media.Color color = System.Windows.Media.Colors.Black;

                double start_x = 18.5 + m_receiptOptions.marginX;
                double start_y = 12.5 + m_receiptOptions.marginY;

                //폼하단 <합계금액> 영역 출력
                if (m_receiptOptions.IsPrintTotalAmount == true)
                {
                    string temp = string.Empty;
                    int Cust = GMod.ConvertToInt(_data.To.Code);

                    if (m_receiptOptions.UnitCust && Cust > 0)
                    {
                        string sql = "SELECT currency_unit FROM customers where code=" + Cust.ToString();
                        temp = GVar.Db.ExecuteScalar(sql);
                    }
                    else if (!m_receiptOptions.Unit.TrimEnd().Equals(string.Empty))
                    {
                        temp = m_receiptOptions.Unit.TrimEnd() + " ";
                    }

                    bool isPrintReceivable;

                    if (_data.iPrintReceivableType == 1)
                        isPrintReceivable = true;
                    else if (_data.iPrintReceivableType == 2)
                        isPrintReceivable = false;
                    else
                        isPrintReceivable = m_receiptOptions.IsPrintReceivable;

                    bool isPrintBeforeReceivable = m_receiptOptions.IsPrintBeforeReceivable;

                    for (int i = 0; i < 2; i++)
                    {
                        if (i == 0 && m_receiptOptions.PrintA4HalfPaperUpDown == 2)
                        {
                            continue;
                        }
                        else if (i == 1 && m_receiptOptions.PrintA4HalfPaperUpDown == 1)
                        {
                            break;
                        }
                        else if (i == 1 && m_receiptOptions.PrintA4HalfPaperUpDown != 1)
                        {
                            if (m_receiptOptions.PrintA4HalfPaperUpDown != 0 && _win.m_bPrintBack)
                            {
                            }
                            else
                            {
                                start_y += 148;
                            }
                        }

                        if (m_receiptOptions.PrintTotalAmountType == 0 && pageIndex != 0)
                        {
                            return;
                        }

                        // A return here also skips the project-name loop at the end, so pages
                        // rejected by PrintTotalAmountType get no project name either.
                        if (m_receiptOptions.PrintTotalAmountType == 1 && pageIndex != _data.PageCount - 1)
                        {
                            return;
                        }

                        if (m_receiptOptions.IsShowZeroAmount || _data.Total.Amount + _data.Total.Vat != 0)
                        {
                            if (IsBizMode == BizMode.SALE || GVar.Auth.IsShowBuyPrice == true)
                            {
                                string str = temp;
                                str += _win.SetComma(Math.Round(_data.Total.Amount + _data.Total.Vat, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                                if (GVar.ConfigDB.AddonBrinelix1937Yn == true)
                                {
                                    if (_data.To.NoPrintAmt == 1)
                                        str = string.Empty;
                                }
                                _win.Document.AddBorder(_win.Border(start_x + 86.5, start_y + 114.5, 27, 8.5, str, color, m_receiptOptions.BottomFontSize, System.Windows.TextAlignment.Right, true, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                            }
                        }

                        // 공급가
                        if (m_receiptOptions.IsPrintSupplyPriceVat == true)
                            if (IsBizMode == BizMode.SALE || GVar.Auth.IsShowBuyPrice == true)
                            {
                                if (m_receiptOptions.IsShowZeroAmount || _data.Total.Amount != 0)
                                {
                                    string str = temp + _win.SetComma(Math.Round(_data.Total.Amount, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                                    if (GVar.ConfigDB.AddonBrinelix1937Yn == true)
                                    {
                                        if (_data.To.NoPrintAmt == 1)
                                            str = string.Empty;
                                    }
                                    _win.Document.AddBorder(_win.Border(start_x + 12, start_y + 114.5, 30.5, 8.5, str, color, m_receiptOptions.BottomFontSize, System.Windows.TextAlignment.Right, true, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                                }
                                // 부가세
                                if (m_receiptOptions.IsShowZeroAmount || _data.Total.Vat != 0)
                                {
                                    // The VAT box repeats the permission test that its enclosing
                                    // block already checked.
                                    if (IsBizMode == BizMode.SALE || GVar.Auth.IsShowBuyPrice == true)
                                    {
                                        string str = temp + _win.SetComma(Math.Round(_data.Total.Vat, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                                        if (GVar.ConfigDB.AddonBrinelix1937Yn == true)
                                        {
                                            if (_data.To.NoPrintAmt == 1)
                                                str = string.Empty;
                                        }
                                        _win.Document.AddBorder(_win.Border(start_x + 49.5, start_y + 114.5, 30, 8.5, str, color, m_receiptOptions.BottomFontSize, System.Windows.TextAlignment.Right, true, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                                    }
                                }
                            }
                        // 판매일 경우만 미수금 출력
                        if (isPrintReceivable && IsBizMode == BizMode.SALE)
                        {
                            //<전회이월>
                            if ((m_receiptOptions.IsShowZeroAmount || _data.Total.BeforeRecvbl != 0) && isPrintBeforeReceivable == true)
                            {
                                string str = temp + _win.SetComma(Math.Round(_data.Total.BeforeRecvbl, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                                if (GVar.ConfigDB.AddonBrinelix1937Yn == true)
                                {
                                    if (_data.To.NoPrintAmt == 1)
                                        str = string.Empty;
                                }
                                _win.Document.AddBorder(_win.Border(start_x + 122.5, start_y + 114.5, 25.5, 8.5, str, color, m_receiptOptions.BottomFontSize, System.Windows.TextAlignment.Right, true, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                            }

                            //<미수잔액>
                            if (m_receiptOptions.IsShowZeroAmount || _data.Total.Recvbl != 0)
                            {
                                string str = temp + _win.SetComma(Math.Round(_data.Total.Recvbl, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                                if (GVar.ConfigDB.AddonBrinelix1937Yn == true)
                                {
                                    if (_data.To.NoPrintAmt == 1)
                                        str = string.Empty;
                                }
                                _win.Document.AddBorder(_win.Border(start_x + 157, start_y + 114.5, 26.5, 8.5, str, color, m_receiptOptions.BottomFontSize, System.Windows.TextAlignment.Right, true, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                            }
                        }
                    }
                }

                // The origin is reset because the totals loop may already have added 148 for the
                // lower half. Without the reset, the project name loop would start from the lower
                // half.
                start_y = 12.5 + m_receiptOptions.marginY;

                // Same half-sheet selection as the totals loop, so the project name appears on the
                // same halves as the amounts.
                for (int i = 0; i < 2; i++)
                {
                    if (i == 0 && m_receiptOptions.PrintA4HalfPaperUpDown == 2)
                    {
                        continue;
                    }
                    else if (i == 1 && m_receiptOptions.PrintA4HalfPaperUpDown == 1)
                    {
                        break;
                    }
                    else if (i == 1 && m_receiptOptions.PrintA4HalfPaperUpDown != 1)
                    {
                        if (m_receiptOptions.PrintA4HalfPaperUpDown != 0 && _win.m_bPrintBack)
                        {
                        }
                        else
                        {
                            start_y += 148;
                        }
                    }

                    ToInfo to = _data.To;
                    string constName = string.Empty;
                    // The project name is drawn only when project management is enabled, the form
                    // option IsProjectNameView is on, and either the user setting for per-project
                    // receipt lookup is stored as true or the database user is one of three listed
                    // names.
                    if (GVar.ConfigDB.AddonProjectManage == true)
                    {
                        if (m_receiptOptions.IsProjectNameView)
                        {
                            // 프로젝트별 조회시 설정값 거래명세표에 저장 (폼편집창에서 선택한 값 init에서도 사용 하도록...)
                            if (GMod.GetUserConfig("ReceiptManageUC", 1).GetValue("거래명세표_프로젝트별조회", false.ToString())
                                == true.ToString() || GVar.Db.DbUser == "user_charlie" || GVar.Db.DbUser == "user_delta" || GVar.Db.DbUser == "user_echo")
                            {
                                constName = to.ConstName;
                                // The placeholder project name "(미지정)" is printed as an empty box.
                                if (constName == "(미지정)")
                                    constName = string.Empty;

                                // ProjectNamePoint 0 puts the name below the totals row, at x+140
                                // and y+122.5. Value 1 puts it 12 above the form origin, at x+122.
                                // Any other value draws no name. Both use font size 13, centred,
                                // with bold taken from IsPrintRcptBold.
                                if (m_receiptOptions.ProjectNamePoint == 0)
                                {
                                    _win.Document.AddBorder(_win.Border(start_x + 140, start_y + 122.5, 38, 8, constName, color, 13, System.Windows.TextAlignment.Center, m_receiptOptions.IsPrintRcptBold, false, false, false, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                                }
                                else if (m_receiptOptions.ProjectNamePoint == 1)
                                {
                                    _win.Document.AddBorder(_win.Border(start_x + 122, start_y - 12, 38, 8, constName, color, 13, System.Windows.TextAlignment.Center, m_receiptOptions.IsPrintRcptBold, false, false, false, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                                }

                                constName = getPrintProjectName(constName);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds every page of this form variant into the preview window's document and then draws
        /// it. The page count set before InitializeDocument must match the number of pages visited
        /// in the loop, since each page is selected by its running index. In continuous print, each
        /// print-data entry is repeated PrintSheetCount times, so the page count is multiplied by
        /// that number.
        /// </summary>
        private void ReceiptPrintA4HalfBigo(PrintPreviewWindow _win, bool _isDrawForm)
        {
            // The form-drawing flag is stored on the window, where later drawing code, such as the
            // half-sheet placement in ReceiptPrintA4HalfBottom, reads it as m_bPrintBack.
            _win.m_bPrintBack = _isDrawForm;
            _win.m_PageCount = m_totalPageCount;
            if (m_receiptOptions.IsContinuePrint)
                _win.m_PageCount = m_totalPageCount * m_receiptOptions.PrintSheetCount;

            // The document is initialised only after the page count is set, so that the
            // CurrentPageIndex values assigned below fall inside it.
            _win.InitializeDocument();

            // Running page index across all print data and all copies. It is never reset between
            // entries.
            int index = 0;
            foreach (var _data in m_printDataList)
            {
                int pageCount = _data.PageCount;

                // When notices are prompted per print, each entry's notice and colour are copied
                // into the shared options before its pages are drawn. The header and form drawers
                // then see the current entry's notice.
                if (m_receiptOptions.IsAskPrintNotice == true)
                {
                    m_receiptOptions.Notice = _data.Notice;
                    m_receiptOptions.NoticeColor = _data.NoticeColor;
                }

                // Row counter carried between pages of one entry. Each product call returns the
                // updated value and it is passed to the next page. It starts at 0 for every entry.
                int totalRow = 0;

                if (m_receiptOptions.IsContinuePrint)
                {
                    // 연속 출력이면 매수값만큼 출력
                    for (int i = 0; i < m_receiptOptions.PrintSheetCount; i++)
                    {
                        // Each extra copy restarts the row count, so every copy numbers its rows
                        // from the start.
                        if (i > 0)
                            totalRow = 0;

                        // These total flags are cleared before every copy, so each copy starts
                        // with discount, quantity and receive printing set to false.
                        _data.Total.IsPrintDc = false;
                        _data.Total.IsPrintQty = false;
                        _data.Total.IsPrintReceive = false;

                        for (int j = 0; j < pageCount; j++)
                        {
                            // The canvas is cleared before each page so nothing from the previous
                            // page carries over.
                            _win.pageCanvas.Children.Clear();
                            _win.Document.CurrentPageIndex = index;
                            var page = _win.Document.CurrentPage;

                            // The form is drawn first, then the watermark at the form origin with
                            // a 148 step between halves, then header, products and bottom. Later
                            // layers are added on top of the earlier ones. With OnlyPrintForm set,
                            // only the blank form and watermark are produced.
                            ReceiptPrintA4HalfBigoForm(_win, j, pageCount - 1, false);
                            ReceiptPrintWatermark(_win, true, 12.5 + m_receiptOptions.marginY, 148);
                            if (_data.OnlyPrintForm == false)
                            {
                                ReceiptPrintA4HalfBigoHeader(_win, _data, j);
                                totalRow = ReceiptPrintA4HalfBigoProduct(_win, _data, j, totalRow, pageCount - 1, false);
                                // 출고이동의 거래명세표 출력에서는 합계금액 출력안함
                                if (m_stockMove == false)
                                {
                                    ReceiptPrintA4HalfBigoBottom(_win, _data, j);
                                }
                            }

                            // Only the page indices of the first copy are collected into
                            // sPrintList. For example, with two entries of 2 pages each and
                            // PrintSheetCount 3, the indices recorded are 0, 1, 6 and 7.
                            if (i == 0)
                            {
                                sPrintList.Add(index);
                            }

                            ++index;
                        }
                    }
                }
                else
                {
                    // Without continuous print, each entry's pages are drawn once, in order, with
                    // the same layering as above.
                    for (int j = 0; j < pageCount; j++)
                    {
                        _win.pageCanvas.Children.Clear();
                        _win.Document.CurrentPageIndex = index;
                        var page = _win.Document.CurrentPage;

                        ReceiptPrintA4HalfBigoForm(_win, j, pageCount - 1, false);
                        ReceiptPrintWatermark(_win, true, 12.5 + m_receiptOptions.marginY, 148);
                        if (_data.OnlyPrintForm == false)
                        {
                            ReceiptPrintA4HalfBigoHeader(_win, _data, j);
                            totalRow = ReceiptPrintA4HalfBigoProduct(_win, _data, j, totalRow, pageCount - 1, false);
                            // 출고이동의 거래명세표 출력에서는 합계금액 출력안함
                            if (m_stockMove == false)
                            {
                                ReceiptPrintA4HalfBigoBottom(_win, _data, j);
                            }
                        }

                        ++index;
                    }
                }
            }

            // In continuous mode, the first-copy page indices collected above are handed to the
            // window as m_iContinue_Email_Pages.
            if (m_receiptOptions.IsContinuePrint)
            {
                _win.m_iContinue_Email_Pages = new int[] { sPrintList.Count };
                _win.m_iContinue_Email_Pages = sPrintList.ToArray();
            }

            // Renders the pages that were built into the document. This runs only after every page
            // has been laid out.
            _win.DrawPage();
        }

        #endregion


    }
}
