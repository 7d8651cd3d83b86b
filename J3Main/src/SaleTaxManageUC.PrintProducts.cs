/*
 * Lays out the item lines of a printed sales tax form by placing fixed-size text boxes on a print
 * preview document, one box per column per item row. Print_Product_Data reads every row of
 * m_dtTable_Print and builds each box with _wnd.Border at an offset from the margins m_dLeftMargin
 * and m_dUpMargin. It then passes each box to _wnd.Document.AddBorder. The form has four item
 * slots: the first three rows each get their own slot, and rows from the fourth on are merged into
 * the fourth slot as one summed line. The fields m_iUpDown, m_iDealDateType, m_bchkTaxZero,
 * m_bchkUseSaleBigo and m_dFontSize choose how many copies are drawn, the date text, when VAT
 * shows and the item-name font size. Those fields and the table must be filled before the call.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.UI;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using MjWpfControls;
using DevExpress.Xpf.Bars;
using System.Data;
using DevExpress.Xpf.Docking;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using DevExpress.XtraScheduler;
using OpenNETCF.Desktop.Communication;
using System.Net.Mail;
using Oracle.ManagedDataAccess.Client;

#pragma warning disable 1591

namespace J3Main
{
    public partial class SaleTaxManageUC : MdiChildCommon
    {
        /// <summary>
        /// Draws the item rows onto the document of _wnd and returns nothing. The table and the
        /// setting fields are only read here. With m_iUpDown equal to 1 or 2 the rows are drawn
        /// once near the top. Any other value draws the same rows twice, the second copy 148 lower.
        /// Each drawn copy ends with a filler line below the last used slot. Expected row columns
        /// are dealdate, dealmonth, pname, unit, qty, price, sup_amt, vat, tax_type and remarks2.
        /// </summary>
        private void Print_Product_Data(PrintPreviewWindow _wnd)
        {
            // One colour is shared by every box this method creates, so changing it here recolours
            // the whole item area.
            System.Windows.Media.Color color = System.Windows.Media.Colors.Black;
            // 25 and 8 are the fixed origin of the item area before the user margins are added.
            double startX = 25;
            double startY = 8;
            // Example: with m_dLeftMargin 2 and m_dUpMargin 3, startX becomes 27 and startY
            // becomes 11. The first item row's top then sits at 11 + 67.5 = 78.5.
            startX += m_dLeftMargin;//여백 줌
            startY += m_dUpMargin;//여백 줌
            // intCnt drives every slot decision below. With zero rows the loops do nothing and
            // only the filler line is drawn, at slot 0.
            int intCnt = 0;
            intCnt = m_dtTable_Print.Rows.Count;
            // These four totals only feed the merged fourth line. They are reseeded from the
            // fourth row rather than added to, so their starting value here is never printed.
            double _qty = 0;
            double _price = 0;
            double _supAmt = 0;
            double _vat = 0;
            // Keeps the date text of the row being drawn. If m_iDealDateType is not 0, 1 or 2, it
            // is never assigned and stays empty for every row.
            string _dealDate = string.Empty;
            // _Name and _unit hold the fourth row's name and unit for the merged line. The unit
            // only prints when there are exactly four rows.
            string _Name = string.Empty;
            string _unit = string.Empty;

            // Layout value 1 draws a single copy of the item area at startY.
            if (m_iUpDown == 1)//위쪽에 2개
            {
                // Row pitch: slot k starts at startY + 67.5 + 8.5 * k. Example: slot 3 starts 25.5
                // below slot 0, and every box is 9 high.
                double down = 8.5;//세로간격
                // Rows are visited in table order, so the table's order decides which three rows
                // get their own slots and which row names the merged line.
                for (int i = 0; i < intCnt; i++)
                {
                    DataRow dr = m_dtTable_Print.Rows[i];
                    // The date is picked before the slot check, so each of the first three rows
                    // shows its own date.
                    if (m_iDealDateType == 0)//입력안함
                    {
                        _dealDate = string.Empty;
                    }
                    else if (m_iDealDateType == 1)//일자
                    {
                        _dealDate = dr["dealdate"].ToString();
                    }
                    else if (m_iDealDateType == 2)//월
                    {
                        // Example: a dealmonth of "3" becomes "3월".
                        _dealDate = dr["dealmonth"].ToString() + "월";
                    }
                    // Indexes 0 to 2 each print in their own slot, at the row position given by i.
                    if (i < 3)//3행까지만
                    {
                        // Date column: left edge startX + 0.8, width 9.5, centred, font 12. The
                        // other columns follow to the right at fixed offsets.
                        _wnd.Document.AddBorder(_wnd.Border(startX+0.8, startY + 67.5 + down * i, 9.5, 9, _dealDate, color, 12, TextAlignment.Center, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        // Only the item-name column uses m_dFontSize; every other item box uses
                        // font 12.
                        _wnd.Document.AddBorder(_wnd.Border(startX + 11.5, startY + 67.5 + down * i, 52, 9, dr["pname"].ToString(), color, m_dFontSize, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        _wnd.Document.AddBorder(_wnd.Border(startX + 63.5, startY + 67.5 + down * i, 8, 9, dr["unit"].ToString(), color, 12, TextAlignment.Center, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        // Quantity goes through SetComma. When the formatted text is exactly "0",
                        // the box is left blank instead of printing a zero.
                        _wnd.Document.AddBorder(_wnd.Border(startX + 72.5, startY + 67.5 + down * i, 16.5, 9, _wnd.SetComma(dr["qty"].ToString()).Equals("0") ? string.Empty : _wnd.SetComma(dr["qty"].ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        // Unit price follows the same rule: a price whose SetComma text is "0"
                        // prints as an empty box.
                        _wnd.Document.AddBorder(_wnd.Border(startX + 90, startY + 67.5 + down * i, 24.5, 9, _wnd.SetComma(dr["price"].ToString()).Equals("0") ? string.Empty : _wnd.SetComma(dr["price"].ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        // Supply amount has no zero check, so it always prints, even when it is 0.
                        _wnd.Document.AddBorder(_wnd.Border(startX + 115.5, startY + 67.5 + down * i, 27, 9, _wnd.SetComma(dr["sup_amt"].ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        // tax_type is read as an integer. Any non-zero value fills the VAT column,
                        // and zero fills the same position with remarks2 instead. int.Parse throws
                        // if the cell text is blank or not a whole number.
                        if (int.Parse(dr["tax_type"].ToString()) != 0)//과세
                        {
                            // With m_bchkTaxZero set, the VAT box is drawn for a taxed row even
                            // when its VAT is 0.
                            if (m_bchkTaxZero)
                            {
                                _wnd.Document.AddBorder(_wnd.Border(startX + 143.5, startY + 67.5 + down * i, 28.5, 9, _wnd.SetComma(dr["vat"].ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            }
                            else if (dr["vat"] != null && double.Parse(dr["vat"].ToString()) != 0)
                            {
                                // Without m_bchkTaxZero, VAT is drawn only when it parses to a
                                // non-zero number. double.Parse throws on a blank or non-numeric
                                // vat cell.
                                _wnd.Document.AddBorder(_wnd.Border(startX + 143.5, startY + 67.5 + down * i, 28.5, 9, _wnd.SetComma(dr["vat"].ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            }
                        }
                        else//영세
                        {
                            // For a zero tax_type row, remarks2 is printed in the VAT column's
                            // place (x + 143.5, width 28.5), and only when m_bchkUseSaleBigo is
                            // set. Otherwise that column stays empty.
                            if (m_bchkUseSaleBigo)
                            {
                                _wnd.Document.AddBorder(_wnd.Border(startX + 143.5, startY + 67.5 + down * i, 28.5, 9, dr["remarks2"].ToString(), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            }
                        }
                    }
                    else if (intCnt < 4)//4건보다 적을때
                    {
                        _wnd.Document.AddBorder(_wnd.Border(startX + 0.8, startY + 67.5 + down * i, 9.5, 9, _dealDate, color, 12, TextAlignment.Center, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        _wnd.Document.AddBorder(_wnd.Border(startX + 11.5, startY + 67.5 + down * i, 52, 9, dr["pname"].ToString(), color, m_dFontSize, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        _wnd.Document.AddBorder(_wnd.Border(startX + 63.5, startY + 67.5 + down * i, 8, 9, dr["unit"].ToString(), color, 12, TextAlignment.Center, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        _wnd.Document.AddBorder(_wnd.Border(startX + 72.5, startY + 67.5 + down * i, 16.5, 9, _wnd.SetComma(dr["qty"].ToString()).Equals("0") ? string.Empty : _wnd.SetComma(dr["qty"].ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        _wnd.Document.AddBorder(_wnd.Border(startX + 90, startY + 67.5 + down * i, 24.5, 9, _wnd.SetComma(dr["price"].ToString()).Equals("0") ? string.Empty : _wnd.SetComma(dr["price"].ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        _wnd.Document.AddBorder(_wnd.Border(startX + 115.5, startY + 67.5 + down * i, 27, 9, _wnd.SetComma(dr["sup_amt"].ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        if (int.Parse(dr["tax_type"].ToString()) != 0)//과세
                        {
                            if (m_bchkTaxZero)
                            {
                                _wnd.Document.AddBorder(_wnd.Border(startX + 143.5, startY + 67.5 + down * i, 28.5, 9, _wnd.SetComma(dr["vat"].ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            }
                            else if (dr["vat"] != null && double.Parse(dr["vat"].ToString()) != 0)
                            {
                                _wnd.Document.AddBorder(_wnd.Border(startX + 143.5, startY + 67.5 + down * i, 28.5, 9, _wnd.SetComma(dr["vat"].ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            }
                        }
                        else//영세
                        {
                            if (m_bchkUseSaleBigo)
                            {
                                _wnd.Document.AddBorder(_wnd.Border(startX + 143.5, startY + 67.5 + down * i, 28.5, 9, dr["remarks2"].ToString(), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            }
                        }
                    }
                    else//4건째부터
                    {
                        // Rows from index 3 on share slot 3. Index 3 seeds the totals and the
                        // name, so sums left over from an earlier pass are discarded rather than
                        // added to.
                        if (i == 3)//4건째
                        {
                            // The date is chosen again with the same rule; the merged line shows
                            // whichever date was set last.
                            if (m_iDealDateType == 0)//입력안함
                            {
                                _dealDate = string.Empty;
                            }
                            else if (m_iDealDateType == 1)//일자
                            {
                                _dealDate = dr["dealdate"].ToString();
                            }
                            else if (m_iDealDateType == 2)//월
                            {
                                _dealDate = dr["dealmonth"].ToString()+"월";
                            }
                            // The fourth row's name is the base of the merged line's text; later
                            // rows' names are not shown.
                            _Name = dr["pname"].ToString();
                            // All four amounts of the fourth row are parsed as doubles. A blank or
                            // non-numeric cell makes double.Parse throw, so these columns must
                            // hold numbers for every row from the fourth on.
                            _qty = double.Parse(dr["qty"].ToString());
                            _price = double.Parse(dr["price"].ToString());
                            _supAmt = double.Parse(dr["sup_amt"].ToString());
                            _vat = double.Parse(dr["vat"].ToString());
                            // The unit is stored because it is printed only if this fourth row
                            // turns out to be the last one.
                            _unit = dr["unit"].ToString();
                        }
                        else//4건째 누적
                        {
                            // For rows after the fourth, the date is overwritten each time, so the
                            // merged line carries the last row's date.
                            if (m_iDealDateType == 0)//입력안함
                            {
                                _dealDate = string.Empty;
                            }
                            else if (m_iDealDateType == 1)//일자
                            {
                                _dealDate = dr["dealdate"].ToString();
                            }
                            else if (m_iDealDateType == 2)//월
                            {
                                _dealDate = dr["dealmonth"].ToString() + "월";
                            }
                            // Quantity, price, supply amount and VAT are added into the running
                            // totals. Example: quantities 2, 3 and 5 on rows 4 to 6 give 10.
                            _qty += double.Parse(dr["qty"].ToString());
                            // Prices are summed as well, but the summed price only prints when
                            // there are exactly four rows. With more rows, the price box is blank.
                            _price += double.Parse(dr["price"].ToString());
                            _supAmt += double.Parse(dr["sup_amt"].ToString());
                            _vat += double.Parse(dr["vat"].ToString());
                        }
                        // The merged line is drawn once, on the last row, after all totals are
                        // complete.
                        if (i == intCnt - 1)//마지막 행일 때
                        {
                            // intCnt - 4 is the number of rows merged in beyond the fourth.
                            // Example: 7 rows give 3, and the name becomes the fourth row's pname
                            // followed by "외 3건".
                            if (intCnt - 4 != 0)
                            {
                                _Name = _Name + "외 " + (intCnt - 4).ToString() + "건";
                            }
                            // The merged line always uses slot 3 (down * 3), whatever the row
                            // count.
                            _wnd.Document.AddBorder(_wnd.Border(startX + 0.8, startY + 67.5 + down * 3, 9.5, 9, _dealDate, color, 12, TextAlignment.Center, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            _wnd.Document.AddBorder(_wnd.Border(startX + 11.5, startY + 67.5 + down * 3, 52, 9, _Name, color, m_dFontSize, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            // When more than four rows are merged, the unit box is drawn empty,
                            // because the rows may differ in unit.
                            if (intCnt - 4 != 0)//5건이상일 때
                            {
                                _wnd.Document.AddBorder(_wnd.Border(startX + 63.5, startY + 67.5 + down * 3, 8, 9, string.Empty, color, 12, TextAlignment.Center, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            }
                            else//4건일 때
                            {
                                // With exactly four rows, the merged line is just the fourth row,
                                // so its own unit is shown.
                                _wnd.Document.AddBorder(_wnd.Border(startX + 63.5, startY + 67.5 + down * 3, 8, 9, _unit, color, 12, TextAlignment.Center, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            }
                            // The summed quantity is blanked when its SetComma text is "0", the
                            // same rule as the single rows.
                            _wnd.Document.AddBorder(_wnd.Border(startX + 72.5, startY + 67.5 + down * 3, 16.5, 9, _wnd.SetComma(_qty.ToString()).Equals("0") ? string.Empty : _wnd.SetComma(_qty.ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            // With more than four rows, the price box is drawn but left empty.
                            if (intCnt - 4 != 0)
                            {
                                _wnd.Document.AddBorder(_wnd.Border(startX + 90, startY + 67.5 + down * 3, 24.5, 9, string.Empty, color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            }
                            else//4건 일 때
                            {
                                // With exactly four rows, the price prints with no zero check, so
                                // a zero price shows here even though a zero price on the first
                                // three rows is blanked.
                                _wnd.Document.AddBorder(_wnd.Border(startX + 90, startY + 67.5 + down * 3, 24.5, 9, _wnd.SetComma(_price.ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            }
                            // The summed supply amount always prints.
                            _wnd.Document.AddBorder(_wnd.Border(startX + 115.5, startY + 67.5 + down * 3, 27, 9, _wnd.SetComma(_supAmt.ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            // dr is the last row here, so the last row's tax_type alone decides
                            // between VAT and remarks2 for the whole merged line.
                            if (int.Parse(dr["tax_type"].ToString()) != 0)//과세
                            {
                                if (m_bchkTaxZero)
                                {
                                    // With m_bchkTaxZero set, the summed VAT prints even when it
                                    // is 0.
                                    _wnd.Document.AddBorder(_wnd.Border(startX + 143.5, startY + 67.5 + down * 3, 28.5, 9, _wnd.SetComma(_vat.ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                }
                                else if (_vat != 0)
                                {
                                    // Otherwise, the summed VAT prints only when the total is
                                    // non-zero.
                                    _wnd.Document.AddBorder(_wnd.Border(startX + 143.5, startY + 67.5 + down * 3, 28.5, 9, _wnd.SetComma(_vat.ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                }
                            }
                            else//영세
                            {
                                // For a zero tax_type on the last row, that row's remarks2 fills
                                // the VAT position, if m_bchkUseSaleBigo is set.
                                if (m_bchkUseSaleBigo)
                                {
                                    _wnd.Document.AddBorder(_wnd.Border(startX + 143.5, startY + 67.5 + down * 3, 28.5, 9, dr["remarks2"].ToString(), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                }
                            }
                        }
                    }
                }
                // The filler line goes in the first unused slot: slot intCnt when fewer than four
                // rows exist, otherwise slot 4, just under the merged line. Example: 2 rows put it
                // at startY + 67.5 + 17.
                if (intCnt < 4)
                {
                    // The filler box starts at startX + 11, width 52, font 14 and centred, so it
                    // spans roughly the item-name column.
                    _wnd.Document.AddBorder(_wnd.Border(startX + 11, startY + 67.5 + down * intCnt, 52, 9, "====이하여백====", color, 14, TextAlignment.Center, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                }
                else
                {
                    _wnd.Document.AddBorder(_wnd.Border(startX + 11, startY + 67.5 + down * 4, 52, 9, "====이하여백====", color, 14, TextAlignment.Center, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                }
            }
            else if (m_iUpDown == 2)//위 아래 한개씩
            {
                // Layout value 2 runs exactly the same steps as value 1 and draws one copy at
                // startY. Only the final branch draws two copies.
                double down = 8.5;//세로간격
                // Each row is handled as in the first layout: three own slots, then one merged
                // line for the rest.
                for (int i = 0; i < intCnt; i++)
                {
                    DataRow dr = m_dtTable_Print.Rows[i];
                    // The date text follows m_iDealDateType and is set before the slot choice, so
                    // each of the first three rows shows its own date.
                    if (m_iDealDateType == 0)//입력안함
                    {
                        _dealDate = string.Empty;
                    }
                    else if (m_iDealDateType == 1)//일자
                    {
                        _dealDate = dr["dealdate"].ToString();
                    }
                    else if (m_iDealDateType == 2)//월
                    {
                        _dealDate = dr["dealmonth"].ToString() + "월";
                    }
                    // Indexes 0 to 2 print one per slot, at startY + 67.5 + 8.5 * i.
                    if (i < 3)//3행까지만
                    {
                        _wnd.Document.AddBorder(_wnd.Border(startX + 0.8, startY + 67.5 + down * i, 9.5, 9, _dealDate, color, 12, TextAlignment.Center, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        _wnd.Document.AddBorder(_wnd.Border(startX + 11.5, startY + 67.5 + down * i, 52, 9, dr["pname"].ToString(), color, m_dFontSize, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        _wnd.Document.AddBorder(_wnd.Border(startX + 63.5, startY + 67.5 + down * i, 8, 9, dr["unit"].ToString(), color, 12, TextAlignment.Center, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        // A quantity or price whose SetComma text is "0" is left blank, while the
                        // supply amount below always prints.
                        _wnd.Document.AddBorder(_wnd.Border(startX + 72.5, startY + 67.5 + down * i, 16.5, 9, _wnd.SetComma(dr["qty"].ToString()).Equals("0") ? string.Empty : _wnd.SetComma(dr["qty"].ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        _wnd.Document.AddBorder(_wnd.Border(startX + 90, startY + 67.5 + down * i, 24.5, 9, _wnd.SetComma(dr["price"].ToString()).Equals("0") ? string.Empty : _wnd.SetComma(dr["price"].ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        _wnd.Document.AddBorder(_wnd.Border(startX + 115.5, startY + 67.5 + down * i, 27, 9, _wnd.SetComma(dr["sup_amt"].ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        // A non-zero tax_type gives the VAT column; zero gives remarks2 in the
                        // same place, under the same flags as the first layout.
                        if (int.Parse(dr["tax_type"].ToString()) != 0)//과세
                        {
                            if (m_bchkTaxZero)
                            {
                                _wnd.Document.AddBorder(_wnd.Border(startX + 143.5, startY + 67.5 + down * i, 28.5, 9, _wnd.SetComma(dr["vat"].ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            }
                            else if (dr["vat"] != null && double.Parse(dr["vat"].ToString()) != 0)
                            {
                                // Without m_bchkTaxZero, only a non-zero VAT is drawn.
                                _wnd.Document.AddBorder(_wnd.Border(startX + 143.5, startY + 67.5 + down * i, 28.5, 9, _wnd.SetComma(dr["vat"].ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            }
                        }
                        else//영세
                        {
                            if (m_bchkUseSaleBigo)
                            {
                                // remarks2 shows only when m_bchkUseSaleBigo is set.
                                _wnd.Document.AddBorder(_wnd.Border(startX + 143.5, startY + 67.5 + down * i, 28.5, 9, dr["remarks2"].ToString(), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            }
                        }
                    }
                    else if (intCnt < 4)//4건보다 적을때
                    {
                        _wnd.Document.AddBorder(_wnd.Border(startX + 0.8, startY + 67.5 + down * i, 9.5, 9, _dealDate, color, 12, TextAlignment.Center, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        _wnd.Document.AddBorder(_wnd.Border(startX + 11.5, startY + 67.5 + down * i, 52, 9, dr["pname"].ToString(), color, m_dFontSize, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        _wnd.Document.AddBorder(_wnd.Border(startX + 63.5, startY + 67.5 + down * i, 8, 9, dr["unit"].ToString(), color, 12, TextAlignment.Center, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        _wnd.Document.AddBorder(_wnd.Border(startX + 72.5, startY + 67.5 + down * i, 16.5, 9, _wnd.SetComma(dr["qty"].ToString()).Equals("0") ? string.Empty : _wnd.SetComma(dr["qty"].ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        _wnd.Document.AddBorder(_wnd.Border(startX + 90, startY + 67.5 + down * i, 24.5, 9, _wnd.SetComma(dr["price"].ToString()).Equals("0") ? string.Empty : _wnd.SetComma(dr["price"].ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        _wnd.Document.AddBorder(_wnd.Border(startX + 115.5, startY + 67.5 + down * i, 27, 9, _wnd.SetComma(dr["sup_amt"].ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        if (int.Parse(dr["tax_type"].ToString()) != 0)//과세
                        {
                            if (m_bchkTaxZero)
                            {
                                _wnd.Document.AddBorder(_wnd.Border(startX + 143.5, startY + 67.5 + down * i, 28.5, 9, _wnd.SetComma(dr["vat"].ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            }
                            else if (dr["vat"] != null && double.Parse(dr["vat"].ToString()) != 0)
                            {
                                _wnd.Document.AddBorder(_wnd.Border(startX + 143.5, startY + 67.5 + down * i, 28.5, 9, _wnd.SetComma(dr["vat"].ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            }
                        }
                        else//영세
                        {
                            if (m_bchkUseSaleBigo)
                            {
                                _wnd.Document.AddBorder(_wnd.Border(startX + 143.5, startY + 67.5 + down * i, 28.5, 9, dr["remarks2"].ToString(), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            }
                        }
                    }
                    else//4건째부터
                    {
                        // Index 3 reseeds the totals, name and unit, which later rows add to.
                        if (i == 3)//4건째
                        {
                            if (m_iDealDateType == 0)//입력안함
                            {
                                _dealDate = string.Empty;
                            }
                            else if (m_iDealDateType == 1)//일자
                            {
                                _dealDate = dr["dealdate"].ToString();
                            }
                            else if (m_iDealDateType == 2)//월
                            {
                                _dealDate = dr["dealmonth"].ToString() + "월";
                            }
                            // Amounts are parsed with double.Parse, so blank cells from the fourth
                            // row on stop the drawing with an exception.
                            _Name = dr["pname"].ToString();
                            _qty = double.Parse(dr["qty"].ToString());
                            _price = double.Parse(dr["price"].ToString());
                            _supAmt = double.Parse(dr["sup_amt"].ToString());
                            _vat = double.Parse(dr["vat"].ToString());
                            _unit = dr["unit"].ToString();
                        }
                        else//4건째 누적
                        {
                            // Later rows keep replacing the date, so the merged line shows the
                            // date of the final row.
                            if (m_iDealDateType == 0)//입력안함
                            {
                                _dealDate = string.Empty;
                            }
                            else if (m_iDealDateType == 1)//일자
                            {
                                _dealDate = dr["dealdate"].ToString();
                            }
                            else if (m_iDealDateType == 2)//월
                            {
                                _dealDate = dr["dealmonth"].ToString() + "월";
                            }
                            // Running totals for the merged line; the price total only prints when
                            // there are exactly four rows.
                            _qty += double.Parse(dr["qty"].ToString());
                            _price += double.Parse(dr["price"].ToString());
                            _supAmt += double.Parse(dr["sup_amt"].ToString());
                            _vat += double.Parse(dr["vat"].ToString());
                        }
                        // The merged line is written once, when the loop reaches the last row.
                        if (i == intCnt - 1)//마지막 행일 때
                        {
                            // Example: 5 rows give intCnt - 4 = 1, so the name gets the "외 1건"
                            // suffix and the unit and price boxes are left empty.
                            if (intCnt - 4 != 0)
                            {
                                _Name = _Name + "외 " + (intCnt - 4).ToString() + "건";
                            }
                            _wnd.Document.AddBorder(_wnd.Border(startX + 0.8, startY + 67.5 + down * 3, 9.5, 9, _dealDate, color, 12, TextAlignment.Center, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            // The merged name uses the item-name font m_dFontSize, like the single
                            // rows.
                            _wnd.Document.AddBorder(_wnd.Border(startX + 11.5, startY + 67.5 + down * 3, 52, 9, _Name, color, m_dFontSize, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            if (intCnt - 4 != 0)//5건이상일 때
                            {
                                _wnd.Document.AddBorder(_wnd.Border(startX + 63.5, startY + 67.5 + down * 3, 8, 9, string.Empty, color, 12, TextAlignment.Center, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            }
                            else//4건일 때
                            {
                                _wnd.Document.AddBorder(_wnd.Border(startX + 63.5, startY + 67.5 + down * 3, 8, 9, _unit, color, 12, TextAlignment.Center, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            }
                            _wnd.Document.AddBorder(_wnd.Border(startX + 72.5, startY + 67.5 + down * 3, 16.5, 9, _wnd.SetComma(_qty.ToString()).Equals("0") ? string.Empty : _wnd.SetComma(_qty.ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            if (intCnt - 4 != 0)
                            {
                                _wnd.Document.AddBorder(_wnd.Border(startX + 90, startY + 67.5 + down * 3, 24.5, 9, string.Empty, color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            }
                            else//4건 일 때
                            {
                                // The exactly-four-rows case prints the price without the
                                // zero-to-blank rule.
                                _wnd.Document.AddBorder(_wnd.Border(startX + 90, startY + 67.5 + down * 3, 24.5, 9, _wnd.SetComma(_price.ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            }
                            _wnd.Document.AddBorder(_wnd.Border(startX + 115.5, startY + 67.5 + down * 3, 27, 9, _wnd.SetComma(_supAmt.ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            // The last row's tax_type settles the VAT or remarks2 choice for the
                            // merged line.
                            if (int.Parse(dr["tax_type"].ToString()) != 0)//과세
                            {
                                if (m_bchkTaxZero)
                                {
                                    _wnd.Document.AddBorder(_wnd.Border(startX + 143.5, startY + 67.5 + down * 3, 28.5, 9, _wnd.SetComma(_vat.ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                }
                                else if (_vat != 0)
                                {
                                    // The summed VAT shows when non-zero, or always when
                                    // m_bchkTaxZero is set.
                                    _wnd.Document.AddBorder(_wnd.Border(startX + 143.5, startY + 67.5 + down * 3, 28.5, 9, _wnd.SetComma(_vat.ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                }
                            }
                            else//영세
                            {
                                if (m_bchkUseSaleBigo)
                                {
                                    // The last row's remarks2 is used for a zero tax_type, if
                                    // m_bchkUseSaleBigo is set.
                                    _wnd.Document.AddBorder(_wnd.Border(startX + 143.5, startY + 67.5 + down * 3, 28.5, 9, dr["remarks2"].ToString(), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                }
                            }
                        }
                    }
                }
                // The filler line takes slot intCnt for fewer than four rows, otherwise slot 4.
                if (intCnt < 4)
                {
                    _wnd.Document.AddBorder(_wnd.Border(startX + 11, startY + 67.5 + down * intCnt, 52, 9, "====이하여백====", color, 14, TextAlignment.Center, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                }
                else
                {
                    _wnd.Document.AddBorder(_wnd.Border(startX + 11, startY + 67.5 + down * 4, 52, 9, "====이하여백====", color, 14, TextAlignment.Center, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                }
            }
            else//위 아래한개씩
            {
                // The same item area is drawn twice from the same table: pass 0 at the top and
                // pass 1 lower down.
                for (int j = 0; j < 2; j++)//2번 반복
                {
                    // Only the second pass moves the origin; the shift is applied once because the
                    // loop runs exactly twice.
                    if (j == 1)//아래쪽일때
                    {
                        // startY itself is increased, so every y position in the second pass,
                        // including the filler line, is 148 lower. Example: slot 0 moves from
                        // startY + 67.5 to startY + 215.5.
                        startY += 148;//반으로 나눴으니까 148mm밑부터
                    }

                    // Same row pitch as the other layouts, so the second copy keeps identical
                    // spacing.
                    double down = 8.5;//세로간격
                    // Each pass walks all rows again from index 0 and repeats the same slot logic.
                    for (int i = 0; i < intCnt; i++)
                    {
                        DataRow dr = m_dtTable_Print.Rows[i];
                        // The date is taken afresh per row in each pass, so both copies show the
                        // same dates.
                        if (m_iDealDateType == 0)//입력안함
                        {
                            _dealDate = string.Empty;
                        }
                        else if (m_iDealDateType == 1)//일자
                        {
                            _dealDate = dr["dealdate"].ToString();
                        }
                        else if (m_iDealDateType == 2)//월
                        {
                            _dealDate = dr["dealmonth"].ToString() + "월";
                        }
                        // The first three rows print in their own slots in both copies.
                        if (i < 3)//3행까지만
                        {
                            _wnd.Document.AddBorder(_wnd.Border(startX + 0.8, startY + 67.5 + down * i, 9.5, 9, _dealDate, color, 12, TextAlignment.Center, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            _wnd.Document.AddBorder(_wnd.Border(startX + 11.5, startY + 67.5 + down * i, 52, 9, dr["pname"].ToString(), color, m_dFontSize, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            _wnd.Document.AddBorder(_wnd.Border(startX + 63.5, startY + 67.5 + down * i, 8, 9, dr["unit"].ToString(), color, 12, TextAlignment.Center, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            // Quantity and price are blanked when their SetComma text is "0".
                            _wnd.Document.AddBorder(_wnd.Border(startX + 72.5, startY + 67.5 + down * i, 16.5, 9, _wnd.SetComma(dr["qty"].ToString()).Equals("0") ? string.Empty : _wnd.SetComma(dr["qty"].ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            _wnd.Document.AddBorder(_wnd.Border(startX + 90, startY + 67.5 + down * i, 24.5, 9, _wnd.SetComma(dr["price"].ToString()).Equals("0") ? string.Empty : _wnd.SetComma(dr["price"].ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            // The supply amount always prints, zero or not.
                            _wnd.Document.AddBorder(_wnd.Border(startX + 115.5, startY + 67.5 + down * i, 27, 9, _wnd.SetComma(dr["sup_amt"].ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            // A non-zero tax_type gives the VAT column; zero gives remarks2, as in
                            // the single-copy layouts.
                            if (int.Parse(dr["tax_type"].ToString()) != 0)//과세
                            {
                                if (m_bchkTaxZero)
                                {
                                    _wnd.Document.AddBorder(_wnd.Border(startX + 143.5, startY + 67.5 + down * i, 28.5, 9, _wnd.SetComma(dr["vat"].ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                }
                                else if (dr["vat"] != null && double.Parse(dr["vat"].ToString()) != 0)
                                {
                                    // Without m_bchkTaxZero, a zero VAT leaves the box undrawn.
                                    _wnd.Document.AddBorder(_wnd.Border(startX + 143.5, startY + 67.5 + down * i, 28.5, 9, _wnd.SetComma(dr["vat"].ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                }
                            }
                            else//영세
                            {
                                if (m_bchkUseSaleBigo)
                                {
                                    // remarks2 shows in the VAT position only when
                                    // m_bchkUseSaleBigo is set.
                                    _wnd.Document.AddBorder(_wnd.Border(startX + 143.5, startY + 67.5 + down * i, 28.5, 9, dr["remarks2"].ToString(), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                }
                            }
                        }
                        else if (intCnt < 4)//4건보다 적을때
                        {
                            _wnd.Document.AddBorder(_wnd.Border(startX + 0.8, startY + 67.5 + down * i, 9.5, 9, _dealDate, color, 12, TextAlignment.Center, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            _wnd.Document.AddBorder(_wnd.Border(startX + 11.5, startY + 67.5 + down * i, 52, 9, dr["pname"].ToString(), color, m_dFontSize, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            _wnd.Document.AddBorder(_wnd.Border(startX + 63.5, startY + 67.5 + down * i, 8, 9, dr["unit"].ToString(), color, 12, TextAlignment.Center, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            _wnd.Document.AddBorder(_wnd.Border(startX + 72.5, startY + 67.5 + down * i, 16.5, 9, _wnd.SetComma(dr["qty"].ToString()).Equals("0") ? string.Empty : _wnd.SetComma(dr["qty"].ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            _wnd.Document.AddBorder(_wnd.Border(startX + 90, startY + 67.5 + down * i, 24.5, 9, _wnd.SetComma(dr["price"].ToString()).Equals("0") ? string.Empty : _wnd.SetComma(dr["price"].ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            _wnd.Document.AddBorder(_wnd.Border(startX + 115.5, startY + 67.5 + down * i, 27, 9, _wnd.SetComma(dr["sup_amt"].ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            if (int.Parse(dr["tax_type"].ToString()) != 0)//과세
                            {
                                if (m_bchkTaxZero)
                                {
                                    _wnd.Document.AddBorder(_wnd.Border(startX + 143.5, startY + 67.5 + down * i, 28.5, 9, _wnd.SetComma(dr["vat"].ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                }
                                else if (dr["vat"] != null && double.Parse(dr["vat"].ToString()) != 0)
                                {
                                    _wnd.Document.AddBorder(_wnd.Border(startX + 143.5, startY + 67.5 + down * i, 28.5, 9, _wnd.SetComma(dr["vat"].ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                }
                            }
                            else//영세
                            {
                                if (m_bchkUseSaleBigo)
                                {
                                    _wnd.Document.AddBorder(_wnd.Border(startX + 143.5, startY + 67.5 + down * i, 28.5, 9, dr["remarks2"].ToString(), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                }
                            }
                        }
                        else//4건째부터
                        {
                            // At index 3 each pass starts its totals again. Without this
                            // reseeding, the second copy would add onto the first copy's sums.
                            if (i == 3)//4건째
                            {
                                if (m_iDealDateType == 0)//입력안함
                                {
                                    _dealDate = string.Empty;
                                }
                                else if (m_iDealDateType == 1)//일자
                                {
                                    _dealDate = dr["dealdate"].ToString();
                                }
                                else if (m_iDealDateType == 2)//월
                                {
                                    _dealDate = dr["dealmonth"].ToString() + "월";
                                }
                                // _Name is reassigned from the fourth row here, so the "외 N건"
                                // suffix added in pass 0 is not carried into pass 1.
                                _Name = dr["pname"].ToString();
                                _qty = double.Parse(dr["qty"].ToString());
                                _price = double.Parse(dr["price"].ToString());
                                _supAmt = double.Parse(dr["sup_amt"].ToString());
                                // double.Parse requires numeric vat and amount cells for every row
                                // from the fourth on, in both passes.
                                _vat = double.Parse(dr["vat"].ToString());
                                _unit = dr["unit"].ToString();
                            }
                            else//4건째 누적
                            {
                                // Later rows overwrite the date, so the merged line shows the last
                                // row's date.
                                if (m_iDealDateType == 0)//입력안함
                                {
                                    _dealDate = string.Empty;
                                }
                                else if (m_iDealDateType == 1)//일자
                                {
                                    _dealDate = dr["dealdate"].ToString();
                                }
                                else if (m_iDealDateType == 2)//월
                                {
                                    _dealDate = dr["dealmonth"].ToString() + "월";
                                }
                                // Running totals for the merged line: 3 extra rows add 3 values
                                // into each total.
                                _qty += double.Parse(dr["qty"].ToString());
                                _price += double.Parse(dr["price"].ToString());
                                _supAmt += double.Parse(dr["sup_amt"].ToString());
                                _vat += double.Parse(dr["vat"].ToString());
                            }
                            // The merged line is drawn when the last row is reached, once per
                            // pass.
                            if (i == intCnt - 1)//마지막 행일 때
                            {
                                if (intCnt - 4 != 0)
                                {
                                    // Example: 6 rows give the fourth row's name plus "외 2건", with
                                    // rows at indexes 3 to 5 summed.
                                    _Name = _Name + "외 " + (intCnt - 4).ToString() + "건";
                                }
                                _wnd.Document.AddBorder(_wnd.Border(startX + 0.8, startY + 67.5 + down * 3, 9.5, 9, _dealDate, color, 12, TextAlignment.Center, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                _wnd.Document.AddBorder(_wnd.Border(startX + 11.5, startY + 67.5 + down * 3, 52, 9, _Name, color, m_dFontSize, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                // When rows were merged, the unit box is empty; with exactly four
                                // rows, the fourth row's unit is shown.
                                if (intCnt - 4 != 0)//5건이상일 때
                                {
                                    _wnd.Document.AddBorder(_wnd.Border(startX + 63.5, startY + 67.5 + down * 3, 8, 9, string.Empty, color, 12, TextAlignment.Center, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                }
                                else//4건일 때
                                {
                                    _wnd.Document.AddBorder(_wnd.Border(startX + 63.5, startY + 67.5 + down * 3, 8, 9, _unit, color, 12, TextAlignment.Center, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                }
                                _wnd.Document.AddBorder(_wnd.Border(startX + 72.5, startY + 67.5 + down * 3, 16.5, 9, _wnd.SetComma(_qty.ToString()).Equals("0") ? string.Empty : _wnd.SetComma(_qty.ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                // The price box is empty when rows were merged and shows the
                                // fourth row's price with exactly four rows.
                                if (intCnt - 4 != 0)
                                {
                                    _wnd.Document.AddBorder(_wnd.Border(startX + 90, startY + 67.5 + down * 3, 24.5, 9, string.Empty, color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                }
                                else//4건 일 때
                                {
                                    _wnd.Document.AddBorder(_wnd.Border(startX + 90, startY + 67.5 + down * 3, 24.5, 9, _wnd.SetComma(_price.ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                }
                                // The summed supply amount always prints at slot 3.
                                _wnd.Document.AddBorder(_wnd.Border(startX + 115.5, startY + 67.5 + down * 3, 27, 9, _wnd.SetComma(_supAmt.ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                // The last row's tax_type decides whether the merged line shows
                                // the summed VAT or that row's remarks2.
                                if (int.Parse(dr["tax_type"].ToString()) != 0)//과세
                                {
                                    if (m_bchkTaxZero)
                                    {
                                        _wnd.Document.AddBorder(_wnd.Border(startX + 143.5, startY + 67.5 + down * 3, 28.5, 9, _wnd.SetComma(_vat.ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                    }
                                    else if (_vat != 0)
                                    {
                                        // The summed VAT is drawn when non-zero, or always when
                                        // m_bchkTaxZero is set.
                                        _wnd.Document.AddBorder(_wnd.Border(startX + 143.5, startY + 67.5 + down * 3, 28.5, 9, _wnd.SetComma(_vat.ToString()), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                    }
                                }
                                else//영세
                                {
                                    if (m_bchkUseSaleBigo)
                                    {
                                        // The last row's remarks2 is shown for a zero tax_type,
                                        // under m_bchkUseSaleBigo.
                                        _wnd.Document.AddBorder(_wnd.Border(startX + 143.5, startY + 67.5 + down * 3, 28.5, 9, dr["remarks2"].ToString(), color, 12, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                    }
                                }
                            }
                        }
                    }
                    // Each pass ends with its own filler line, at slot intCnt for fewer than four
                    // rows, otherwise slot 4. On pass 1 it uses the already shifted startY.
                    if (intCnt < 4)
                    {
                        // Example: 3 rows on pass 1 place the filler at startY + 67.5 + 25.5,
                        // where startY already includes the 148 shift.
                        _wnd.Document.AddBorder(_wnd.Border(startX + 11, startY + 67.5 + down * intCnt, 52, 9, "====이하여백====", color, 14, TextAlignment.Center, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                    }
                    else
                    {
                        // With four or more rows, the filler sits at slot 4, directly below the
                        // merged line in each copy.
                        _wnd.Document.AddBorder(_wnd.Border(startX + 11, startY + 67.5 + down * 4, 52, 9, "====이하여백====", color, 14, TextAlignment.Center, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                    }
                }
            }
        }
    }
}
