/*
 * Draws a paper tax invoice onto a print preview window as positioned text boxes, posts and
 * removes the matching accounting-book entries, and opens a browser to download the invoice XML.
 * Print_Header_Data fills the header, party, date, amount, remark and total areas from the first
 * row of a table. Print_Product_Data fills up to four item lines from every row of a table. Both
 * add the shared margins m_dLeftMargin and m_dUpMargin to a fixed origin and repeat the layout
 * iLoop times, moving the second copy 148 units down. InsertAccountbook builds an accounting
 * master with debit and credit lines from a sale tax record and writes the new master index back
 * to that record. DeleteAccountbook and DownLoadXml act on a single record: DeleteAccountbook
 * removes a master through AccountBookCreate, and DownLoadXml works from the row focused in
 * dataGrid1.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using DevExpress.Xpf.Editors;
using J3Main.BaseClasses;
using J3Main.DbObject;
using MjLib;
using MjLib.DB;

namespace J3Main
{
    public partial class ETaxV3ManageUC : MdiChildCommon
    {
        /// <summary>
        /// Draws every header field of one invoice copy per pass. Only Rows[0] of _dtTable is read,
        /// so the table needs at least one row or the indexer throws. _iFreeTaxForm equal to 1
        /// leaves the tax cells empty. The member flags m_bchkSeal, m_bchkCPPrn, m_bchkTaxZero and
        /// m_bchkPrintBigo, together with m_iPrintDateType, decide which parts are drawn.
        /// </summary>
        private void Print_Header_Data(PrintPreviewWindow _wnd, System.Data.DataTable _dtTable, int iPrintType = 1, int iLoop = 1, int _iFreeTaxForm = 0)
        {
            System.Windows.Media.Color lineColor = System.Windows.Media.Colors.Black;

            // All boxes are placed relative to this origin, so changing the base 25/8 or the
            // margins moves the whole page layout together.
            double dStartX = 25, dStartY = 8;
            double dnextRowY = 148;//2줄이 들어가는 상황이라 Y좌표 148씩 밀려야됨.
            dStartX = dStartX + m_dLeftMargin;
            dStartY = dStartY + m_dUpMargin;
            DataRow drMstRow = _dtTable.Rows[0];

            for (int i = 0; i < iLoop; i++)
            {
                // Only the pass with i equal to 1 adds the 148 offset, so pass 0 draws at the base
                // position and the second copy sits below it.
                if (i == 1)
                {
                    dStartY = dStartY + dnextRowY;
                }

                string date;

                //승인번호
                date = string.Empty;
                date = drMstRow["changebillappv"].ToString();
                // A 24-character approval number is split into three groups of 8 with a label,
                // e.g. 24 chars become label + 8-8-8. Any other length, including empty, is
                // printed as stored with no label.
                if (date != "" && date.Length == 24)
                {
                    date = "승인번호: " + date.Substring(0, 8) + "-" + date.Substring(8, 8) + "-" + date.Substring(16, 8);
                }
                _wnd.Document.AddBorder(_wnd.Border(dStartX + 36, dStartY + 9.2, 60, 4, date, lineColor, 10, System.Windows.TextAlignment.Left, false, false, false, true, true));

                //도장
                if (m_bchkSeal)
                {
                    // Kind 0 takes the office seal path, using the office code stored in the PC
                    // config key and falling back to the login user's office code; int.Parse
                    // throws if that config value is not a whole number. Any other kind takes the
                    // path stored directly in config, which may be empty.
                    if (m_iSealKInd == 0)
                    {
                        _wnd.Document.AddBorder(_wnd.Border(dStartX + 74.5, dStartY + 18, 15, 15, OfficesTable.GetSealFilePath(GVar.Db, int.Parse(GVar.ConfigPC.GetValue("세금계산서인쇄_사업장설정", GVar.LoginUser.OfficeCode.ToString()))), lineColor, 14, System.Windows.TextAlignment.Center, false, true, false, true, true));
                    }
                    else
                    {
                        _wnd.Document.AddBorder(_wnd.Border(dStartX + 74.5, dStartY + 18, 15, 15, GVar.ConfigPC.GetValue("세금계산서인쇄_도장", "").ToString(), lineColor, 14, System.Windows.TextAlignment.Center, false, true, false, true, true));
                    }
                }

                //공급자
                if (m_bchkCPPrn)
                {
                    date = string.Empty;
                    date = drMstRow["o_comp_sn"].ToString();
                    if (date != "")
                    {
                        // A 10-digit number is printed as 3-2-5, e.g. "1234567890" becomes
                        // "123-45-67890". A 13-digit number is printed as 6-7. Any other length is
                        // printed unchanged.
                        if (date.Length == 10)
                        {
                            date = date.Substring(0, 3) + "-" + date.Substring(3, 2) + "-" + date.Substring(5, 5);
                        }
                        else if (date.Length == 13)
                        {
                            date = date.Substring(0, 6) + "-" + date.Substring(6, 7);
                        }
                    }
                    _wnd.Document.AddBorder(_wnd.Border(dStartX + 21.5, dStartY + 13, 62.5, 9, date, lineColor, 16, System.Windows.TextAlignment.Center, true, false, false, true, true));
                    // Each text field goes through KorPad with its own width argument (43, 20, 78,
                    // 32, 37). Those widths are matched to the box sizes here, so change them
                    // together.
                    _wnd.Document.AddBorder(_wnd.Border(dStartX + 21.5, dStartY + 20.8, 38, 9, KorPad(drMstRow["o_comp_name"].ToString(), 43, false), lineColor, 12, System.Windows.TextAlignment.Left, false, false, false, true, true));
                    _wnd.Document.AddBorder(_wnd.Border(dStartX + 63.8, dStartY + 20.8, 16, 9, KorPad(drMstRow["o_ceo_name"].ToString(), 20, false), lineColor, 12, System.Windows.TextAlignment.Center, false, false, false, true, true));
                    _wnd.Document.AddBorder(_wnd.Border(dStartX + 21.5, dStartY + 29.5, 62.5, 9, KorPad(drMstRow["o_addr"].ToString(), 78, false), lineColor, 12, System.Windows.TextAlignment.Left, false, false, false, true, true));
                    _wnd.Document.AddBorder(_wnd.Border(dStartX + 21.5, dStartY + 37.62, 27, 9, KorPad(drMstRow["o_biz_status"].ToString(), 32, false), lineColor, 12, System.Windows.TextAlignment.Left, false, false, false, true, true));
                    _wnd.Document.AddBorder(_wnd.Border(dStartX + 53.5, dStartY + 37.62, 31, 9, KorPad(drMstRow["o_biz_item"].ToString(), 37, false), lineColor, 12, System.Windows.TextAlignment.Left, false, false, false, true, true));
                }

                //공급받는자
                date = string.Empty;
                // The buyer block uses the same number formatting as the supplier block, but
                // unlike it, it is drawn on every pass whatever m_bchkCPPrn holds.
                date = drMstRow["c_comp_sn"].ToString();
                if (date != "")
                {
                    if (date.Length == 10)
                    {
                        date = date.Substring(0, 3) + "-" + date.Substring(3, 2) + "-" + date.Substring(5, 5);
                    }
                    else if (date.Length == 13)
                    {
                        date = date.Substring(0, 6) + "-" + date.Substring(6, 7);
                    }
                }
                _wnd.Document.AddBorder(_wnd.Border(dStartX + 106.5, dStartY + 13, 66, 9, date, lineColor, 16, System.Windows.TextAlignment.Center, true, false, false, true, true));
                _wnd.Document.AddBorder(_wnd.Border(dStartX + 106.5, dStartY + 20.8, 38, 9, KorPad(drMstRow["c_comp_name"].ToString(), 45, false), lineColor, 12, System.Windows.TextAlignment.Left, false, false, false, true, true));
                _wnd.Document.AddBorder(_wnd.Border(dStartX + 149, dStartY + 20.8, 18, 9, KorPad(drMstRow["c_ceo_name"].ToString(), 20, false), lineColor, 12, System.Windows.TextAlignment.Center, false, false, false, true, true));
                _wnd.Document.AddBorder(_wnd.Border(dStartX + 106.5, dStartY + 29.5, 66, 9, KorPad(drMstRow["c_addr"].ToString(), 82, false), lineColor, 12, System.Windows.TextAlignment.Left, false, false, false, true, true));
                _wnd.Document.AddBorder(_wnd.Border(dStartX + 106.5, dStartY + 37.62, 27, 9, KorPad(drMstRow["c_biz_status"].ToString(), 32, false), lineColor, 12, System.Windows.TextAlignment.Left, false, false, false, true, true));
                _wnd.Document.AddBorder(_wnd.Border(dStartX + 138, dStartY + 37.62, 34.5, 9, KorPad(drMstRow["c_biz_item"].ToString(), 32, false), lineColor, 12, System.Windows.TextAlignment.Left, false, false, false, true, true));

                {
                    //작성일자
                    if (m_iPrintDateType == 1) //1.연월일
                    {
                        // Type 1 prints year, month and day. Type 2 prints only year and month.
                        // Any other value leaves the date cells empty.
                        _wnd.Document.AddBorder(_wnd.Border(dStartX + 0, dStartY + 55, 9.3, 8.5, drMstRow["writeyear"].ToString(), lineColor, 14, System.Windows.TextAlignment.Center, false, false, false, true, true));
                        _wnd.Document.AddBorder(_wnd.Border(dStartX + 9.8, dStartY + 55, 7.9, 8.5, drMstRow["writemonth"].ToString(), lineColor, 14, System.Windows.TextAlignment.Center, false, false, false, true, true));
                        _wnd.Document.AddBorder(_wnd.Border(dStartX + 18.2, dStartY + 55, 8, 8.5, drMstRow["writeyday"].ToString(), lineColor, 14, System.Windows.TextAlignment.Center, false, false, false, true, true));
                    }
                    else if (m_iPrintDateType == 2) //2.연월
                    {
                        _wnd.Document.AddBorder(_wnd.Border(dStartX + 0, dStartY + 55, 9.3, 8.5, drMstRow["writeyear"].ToString(), lineColor, 14, System.Windows.TextAlignment.Center, false, false, false, true, true));
                        _wnd.Document.AddBorder(_wnd.Border(dStartX + 9.8, dStartY + 55, 7.9, 8.5, drMstRow["writemonth"].ToString(), lineColor, 14, System.Windows.TextAlignment.Center, false, false, false, true, true));
                    }

                    //03.공급가액
                    int spaceCount = 0;

                    // The blank-cell count is 11 minus the digit count of the supply total. For
                    // example, 1500000 has 7 digits, so 4 is printed. long.Parse throws on text
                    // with decimals or on empty text, and a minus sign counts as one character.
                    spaceCount = 11 - long.Parse(drMstRow["sup_amt_sum"].ToString()).ToString().Length;
                    _wnd.Document.AddBorder(_wnd.Border(dStartX + 27, dStartY + 55, 11.5, 8.5, spaceCount.ToString(), lineColor, 14, System.Windows.TextAlignment.Center, false, false, false, true, true));

                    double dTempSpoin = 4.25;

                    // The supply total is right-aligned into 11 cells 4.25 apart by padding it to
                    // 11 characters. For example, "1500000" fills cells 4 to 10 and leaves cells 0
                    // to 3 blank. A longer string is not cut by PadLeft, so only its first 11
                    // characters appear.
                    for (int i1 = 0; i1 < 11; i1++)
                    {
                        _wnd.Document.AddBorder(_wnd.Border(dStartX + 39 + dTempSpoin * i1, dStartY + 55, 4, 8.5, drMstRow["sup_amt_sum"].ToString().PadLeft(11, ' ').Substring(i1, 1), lineColor, 14, System.Windows.TextAlignment.Center, false, false, false, true, true));
                    }

                    //04.세액
                    if (_iFreeTaxForm != 1) //세율구분이 영세율이면 세액을 안찍는다.
                    {
                        // With m_bchkTaxZero set, the tax is printed in 10 padded cells even when
                        // it is zero. Otherwise it is printed only when it parses to a nonzero
                        // value. An empty vat_sum makes double.Parse throw before the comparison.
                        if (m_bchkTaxZero)
                        {
                            for (int i1 = 0; i1 < 10; i1++)
                            {
                                _wnd.Document.AddBorder(_wnd.Border(dStartX + 85.5 + dTempSpoin * i1, dStartY + 55, 4, 8.5, drMstRow["vat_sum"].ToString().PadLeft(10, ' ').Substring(i1, 1), lineColor, 14, System.Windows.TextAlignment.Center, false, false, false, true, true));
                            }
                        }
                        else
                        {
                            if ((drMstRow["vat_sum"] != null) && double.Parse(drMstRow["vat_sum"].ToString()) != 0)
                            {
                                for (int i1 = 0; i1 < 10; i1++)
                                {
                                    _wnd.Document.AddBorder(_wnd.Border(dStartX + 85.5 + dTempSpoin * i1, dStartY + 55, 4, 8.5, drMstRow["vat_sum"].ToString().PadLeft(10, ' ').Substring(i1, 1), lineColor, 14, System.Windows.TextAlignment.Center, false, false, false, true, true));
                                }
                            }
                        }
                    }

                    date = string.Empty;

                    // The remark is filled only when m_bchkPrintBigo is set. A change reason code
                    // from "01" to "06" then replaces it, so a modified invoice shows its reason
                    // instead of the remark.
                    if (m_bchkPrintBigo)
                    {
                        date = drMstRow["remarks_m"].ToString();
                    }

                    //05.수정 사유
                    if (drMstRow["changereason"].ToString() == "01") { date = "수정사유 : 기재사항 착오"; }
                    if (drMstRow["changereason"].ToString() == "02") { date = "수정사유 : 공급가액 변동"; }
                    if (drMstRow["changereason"].ToString() == "03") { date = "수정사유 : 재화환입"; }
                    if (drMstRow["changereason"].ToString() == "04") { date = "수정사유 : 계약의 해제"; }
                    if (drMstRow["changereason"].ToString() == "05") { date = "수정사유 : 내국신용장 개설"; }
                    if (drMstRow["changereason"].ToString() == "06") { date = "수정사유 : 이중발행 정정"; }

                    // This one box shows the reason text, or the remark if no listed code matched,
                    // or nothing. KorPad receives width 84 for it.
                    _wnd.Document.AddBorder(_wnd.Border(dStartX + 127.8, dStartY + 51, 44.5, 12.7, KorPad(date, 84, false), lineColor, 12, System.Windows.TextAlignment.Left, false, false, false, true, true)); //-- 비고/수정사유

                    //--------------------------------------------------------------------
                    //--06.합계금액(현금)(수표)(어음)(외상미수금)
                    double dTemp = 0;
                    // The total is supply plus tax, e.g. 1500000 + 150000 = 1650000, passed
                    // through SetComma with a leading won sign. GMod.ConvertToDouble is used here
                    // instead of double.Parse.
                    dTemp = GMod.ConvertToDouble(drMstRow["sup_amt_sum"].ToString()) + GMod.ConvertToDouble(drMstRow["vat_sum"].ToString());
                    _wnd.Document.AddBorder(_wnd.Border(dStartX + 1, dStartY + 114.5, 25, 7, "￦" + _wnd.SetComma(dTemp.ToString()), lineColor, 12, System.Windows.TextAlignment.Right, false, false, false, true, true));

                    // The four payment-kind columns are drawn with empty text, so only the total
                    // column carries an amount.
                    _wnd.Document.AddBorder(_wnd.Border(dStartX + 27, dStartY + 114.5, 25.5, 7, "", lineColor, 12, System.Windows.TextAlignment.Right, false, false, false, true, true));
                    _wnd.Document.AddBorder(_wnd.Border(dStartX + 53.8, dStartY + 114.5, 25.5, 7, "", lineColor, 12, System.Windows.TextAlignment.Right, false, false, false, true, true));
                    _wnd.Document.AddBorder(_wnd.Border(dStartX + 80, dStartY + 114.5, 25.5, 7, "", lineColor, 12, System.Windows.TextAlignment.Right, false, false, false, true, true));
                    _wnd.Document.AddBorder(_wnd.Border(dStartX + 107, dStartY + 114.5, 26, 7, "", lineColor, 12, System.Windows.TextAlignment.Right, false, false, false, true, true));

                    //--영수|청구
                    if (drMstRow["recved_yn"].ToString() == "01")
                    {
                        // Only the stored value "01" prints the first label; every other value,
                        // including empty, prints the second.
                        date = "영수";
                    }
                    else
                    {
                        date = "청구";
                    }
                    _wnd.Document.AddBorder(_wnd.Border(dStartX + 152, dStartY + 112.5, 14.5, 7, date, lineColor, 14, System.Windows.TextAlignment.Center, false, false, false, true, true));
                }
            }
        }

        /// <summary>
        /// Draws the item lines of every copy. Rows 0 to 2 are drawn one per line at 8.5 spacing.
        /// From row 3 on, all rows are folded into a single fourth line. With exactly four rows,
        /// that line shows row 3 as it is. With more rows, it shows sums and a count of the extra
        /// items.
        /// </summary>
        private void Print_Product_Data(PrintPreviewWindow _wnd, System.Data.DataTable _dtTable, int iPrintType = 1, int iLoop = 1, int _iFreeTaxForm = 0)
        {
            System.Windows.Media.Color lineColor = System.Windows.Media.Colors.Black;

            double dStartX = 25, dStartY = 8;
            double dnextRowY = 148;//2줄이 들어가는 상황이라 Y좌표 148씩 밀려야됨.
            dStartX = dStartX + m_dLeftMargin;
            dStartY = dStartY + m_dUpMargin;
            int iListCnt = 0; //목록아이템의 개수
            iListCnt = _dtTable.Rows.Count;

            // These accumulators live outside the copy loop. They are not carried into the second
            // copy, because reaching row 3 assigns them fresh values.
            double db_Qty = 0, db_Price = 0, db_Sup_amt = 0, db_Vat = 0;
            string strDealDate = string.Empty; //거래일자 임시변수
            string strProductNm = string.Empty; //첫째줄품목명을 제외한 개수만큼 증가
            string strUnit = string.Empty;

            for (int i = 0; i < iLoop; i++)
            {
                if (i == 1)
                {
                    dStartY = dStartY + dnextRowY;
                }

                double lineSpace = 8.5;

                for (int i1 = 0; i1 < iListCnt; i1++)
                {
                    DataRow drowTable = _dtTable.Rows[i1];

                    // The deal date follows m_iDealDateType for each row. For any type other than
                    // 0, 1 or 2, the value from an earlier row, or empty, stays in place.
                    if (m_iDealDateType == 0) //0.빈칸
                    {
                        strDealDate = string.Empty;
                    }
                    else if (m_iDealDateType == 1) //1.시분
                    {
                        strDealDate = drowTable["dealdate2"].ToString();
                    }
                    else if (m_iDealDateType == 2) //2.월
                    {
                        strDealDate = drowTable["dealmonth"].ToString() + "월";
                    }

                    // Row n is drawn at Y 67.5 + 8.5 × n, so rows 0, 1 and 2 land at 67.5, 76 and
                    // 84.5 above the copy origin.
                    if (i1 < 3)
                    {
                        //--3.거래일자
                        _wnd.Document.AddBorder(_wnd.Border(dStartX + 0.8, dStartY + 67.5 + (lineSpace * i1), 9.5, 9, strDealDate, lineColor, 12, System.Windows.TextAlignment.Center, false, false, false, true, true));

                        //--2.품목
                        _wnd.Document.AddBorder(_wnd.Border(dStartX + 11.5, dStartY + 67.5 + (lineSpace * i1), 52, 9, drowTable["pname"].ToString(), lineColor, m_dFontSize, System.Windows.TextAlignment.Left, false, false, false, true, true)); //-- 2.품명

                        _wnd.Document.AddBorder(_wnd.Border(dStartX + 63.5, dStartY + 67.5 + (lineSpace * i1), 8, 9, drowTable["unit"].ToString(), lineColor, 12, System.Windows.TextAlignment.Center, false, false, false, true, true)); //-- 2.규격

                        //--3.수량(qty)
                        _wnd.Document.AddBorder(_wnd.Border(dStartX + 72.5, dStartY + 67.5 + (lineSpace * i1), 16.5, 9, _wnd.SetComma(drowTable["qty"].ToString()), lineColor, 12, System.Windows.TextAlignment.Right, false, false, false, true, true));

                        //--4.단가
                        _wnd.Document.AddBorder(_wnd.Border(dStartX + 90, dStartY + 67.5 + (lineSpace * i1), 24.5, 9, _wnd.SetComma(drowTable["price"].ToString()), lineColor, 12, System.Windows.TextAlignment.Right, false, false, false, true, true));

                        //--5.공급가액
                        _wnd.Document.AddBorder(_wnd.Border(dStartX + 115.5, dStartY + 67.5 + (lineSpace * i1), 27, 9, _wnd.SetComma(drowTable["sup_amt"].ToString()), lineColor, 12, System.Windows.TextAlignment.Right, false, false, false, true, true));

                        //--6.세액
                        if (_iFreeTaxForm != 1) //세율구분이 영세율이면 세액을 안찍는다.
                        {
                            // Same tax rule as the header: with m_bchkTaxZero, zero amounts are
                            // shown; otherwise a zero or empty-parsing value is skipped. Empty
                            // text makes double.Parse throw.
                            if (m_bchkTaxZero)
                            {
                                _wnd.Document.AddBorder(_wnd.Border(dStartX + 143.5, dStartY + 67.5 + (lineSpace * i1), 28.5, 9, _wnd.SetComma(drowTable["vat"].ToString()), lineColor, 12, System.Windows.TextAlignment.Right, false, false, false, true, true));
                            }
                            else
                            {
                                if ((drowTable["vat"] != null) && double.Parse(drowTable["vat"].ToString()) != 0)
                                {
                                    _wnd.Document.AddBorder(_wnd.Border(dStartX + 143.5, dStartY + 67.5 + (lineSpace * i1), 28.5, 9, _wnd.SetComma(drowTable["vat"].ToString()), lineColor, 12, System.Windows.TextAlignment.Right, false, false, false, true, true));
                                }
                            }
                        }
                    }
                    else if (iListCnt < 4)
                    {
                        //--3.거래일자
                        _wnd.Document.AddBorder(_wnd.Border(dStartX + 0.8, dStartY + 67.5 + (lineSpace * i1), 9.5, 9, strDealDate, lineColor, 12, System.Windows.TextAlignment.Center, false, false, false, true, true));

                        //--2.품목
                        _wnd.Document.AddBorder(_wnd.Border(dStartX + 11.5, dStartY + 67.5 + (lineSpace * i1), 52, 9, drowTable["pname"].ToString(), lineColor, m_dFontSize, System.Windows.TextAlignment.Left, false, false, false, true, true)); //-- 2.품명

                        _wnd.Document.AddBorder(_wnd.Border(dStartX + 63.5, dStartY + 67.5 + (lineSpace * i1), 8, 9, drowTable["unit"].ToString(), lineColor, 12, System.Windows.TextAlignment.Center, false, false, false, true, true)); //-- 2.규격

                        //--3.수량(qty)
                        _wnd.Document.AddBorder(_wnd.Border(dStartX + 72.5, dStartY + 67.5 + (lineSpace * i1), 16.5, 9, _wnd.SetComma(drowTable["qty"].ToString()), lineColor, 12, System.Windows.TextAlignment.Right, false, false, false, true, true));

                        //--4.단가
                        _wnd.Document.AddBorder(_wnd.Border(dStartX + 90, dStartY + 67.5 + (lineSpace * i1), 24.5, 9, _wnd.SetComma(drowTable["price"].ToString()), lineColor, 12, System.Windows.TextAlignment.Right, false, false, false, true, true));

                        //--5.공급가액
                        _wnd.Document.AddBorder(_wnd.Border(dStartX + 115.5, dStartY + 67.5 + (lineSpace * i1), 27, 9, _wnd.SetComma(drowTable["sup_amt"].ToString()), lineColor, 12, System.Windows.TextAlignment.Right, false, false, false, true, true));

                        //--6.세액
                        if (_iFreeTaxForm != 1) //세율구분이 영세율이면 세액을 안찍는다.
                        {
                            if (m_bchkTaxZero)
                            {
                                _wnd.Document.AddBorder(_wnd.Border(dStartX + 143.5, dStartY + 67.5 + (lineSpace * i1), 28.5, 9, _wnd.SetComma(drowTable["vat"].ToString()), lineColor, 12, System.Windows.TextAlignment.Right, false, false, false, true, true));
                            }
                            else
                            {
                                if ((drowTable["vat"] != null) && double.Parse(drowTable["vat"].ToString()) != 0)
                                {
                                    _wnd.Document.AddBorder(_wnd.Border(dStartX + 143.5, dStartY + 67.5 + (lineSpace * i1), 28.5, 9, _wnd.SetComma(drowTable["vat"].ToString()), lineColor, 12, System.Windows.TextAlignment.Right, false, false, false, true, true));
                                }
                            }
                        }
                    }
                    else
                    {
                        //첫 품명읽을 때 그정보를 구한다(수량, 단가, 공급가액, 세액, 품명이름
                        if (i1 == 3)
                        {
                            // Row 3 seeds the merged line with its own date, name, unit and
                            // amounts. Every numeric column must parse, or double.Parse throws.
                            if (m_iDealDateType == 0) //0.빈칸
                            {
                                strDealDate = string.Empty;
                            }
                            else if (m_iDealDateType == 1) //1.시분
                            {
                                strDealDate = drowTable["dealdate2"].ToString();
                            }
                            else if (m_iDealDateType == 2) //2.월
                            {
                                strDealDate = drowTable["dealmonth"].ToString() + "월";
                            }
                            strProductNm = drowTable["pname"].ToString(); //첫품명 개수의 +외~개 있는 해당 데이터

                            db_Qty = double.Parse(drowTable["qty"].ToString());
                            db_Price = double.Parse(drowTable["price"].ToString());
                            db_Sup_amt = double.Parse(drowTable["sup_amt"].ToString());
                            db_Vat = double.Parse(drowTable["vat"].ToString());

                            strUnit = drowTable["unit"].ToString();
                        }
                        else //품명 읽은 후 합한 연산
                        {
                            if (m_iDealDateType == 0) //0.빈칸
                            {
                                strDealDate = string.Empty;
                            }
                            else if (m_iDealDateType == 1) //1.시분
                            {
                                strDealDate = drowTable["dealdate2"].ToString();
                            }
                            else if (m_iDealDateType == 2) //2.월
                            {
                                strDealDate = drowTable["dealmonth"].ToString() + "월";
                            }
                            // Each later row adds its quantity, price, supply and tax to the
                            // running totals and replaces the date. The unit price is summed too,
                            // but it is printed only when row 3 is the sole merged row.
                            db_Qty = db_Qty + double.Parse(drowTable["qty"].ToString());
                            db_Price = db_Price + double.Parse(drowTable["price"].ToString());
                            db_Sup_amt = db_Sup_amt + double.Parse(drowTable["sup_amt"].ToString());
                            db_Vat = db_Vat + double.Parse(drowTable["vat"].ToString());
                        }

                        // The merged line is drawn only once, when the last row has been added,
                        // always in slot 3 (Y 67.5 + 25.5 = 93). For 6 rows, rows 3 to 5 are
                        // merged: the name gets a "외 2건" suffix, unit and price are blank, and
                        // quantity, supply and tax are sums.
                        if (i1 == iListCnt - 1)
                        {
                            //4번째 줄에 나머지 품목을 합쳐서 표현해준다.
                            if (iListCnt - 4 != 0)//만약에 품목명이 한개 이상이면 그 이상.. -> '외~건'의 표현
                            {
                                strProductNm = strProductNm + "외 " + (iListCnt - 4).ToString() + "건";
                            }

                            //--3.거래일자
                            _wnd.Document.AddBorder(_wnd.Border(dStartX + 0.8, dStartY + 67.5 + (lineSpace * 3), 9.5, 9, strDealDate, lineColor, 12, System.Windows.TextAlignment.Center, false, false, false, true, true));

                            //--2.품목
                            _wnd.Document.AddBorder(_wnd.Border(dStartX + 11.5, dStartY + 67.5 + (lineSpace * 3), 52, 9, strProductNm, lineColor, m_dFontSize, System.Windows.TextAlignment.Left, false, false, false, true, true)); //-- 2.품명
                            //만약에 품목명이 한개 이상이면 규격은 공백
                            if (iListCnt - 4 != 0)
                            {
                                _wnd.Document.AddBorder(_wnd.Border(dStartX + 63.5, dStartY + 67.5 + (lineSpace * 3), 8, 9, "", lineColor, 12, System.Windows.TextAlignment.Center, false, false, false, true, true)); //-- 2.규격
                            }
                            else//아니면 DB에 넣어진 규격을 넣어준다.
                            {
                                _wnd.Document.AddBorder(_wnd.Border(dStartX + 63.5, dStartY + 67.5 + (lineSpace * 3), 8, 9, strUnit, lineColor, 12, System.Windows.TextAlignment.Center, false, false, false, true, true)); //-- 2.규격
                            }


                            //--3.수량(qty)
                            _wnd.Document.AddBorder(_wnd.Border(dStartX + 72.5, dStartY + 67.5 + (lineSpace * 3), 16.5, 9, _wnd.SetComma(db_Qty.ToString()), lineColor, 12, System.Windows.TextAlignment.Right, false, false, false, true, true));

                            //--4.단가
                            if (iListCnt - 4 != 0)//만약에 품목명이 한개 이상이면 단가는 공백
                            {
                                _wnd.Document.AddBorder(_wnd.Border(dStartX + 90, dStartY + 67.5 + (lineSpace * 3), 24.5, 9, "", lineColor, 12, System.Windows.TextAlignment.Right, false, false, false, true, true));
                            }
                            else//아니면 DB에 넣어진 단가를 넣어준다.
                            {
                                _wnd.Document.AddBorder(_wnd.Border(dStartX + 90, dStartY + 67.5 + (lineSpace * 3), 24.5, 9, _wnd.SetComma(db_Price.ToString()), lineColor, 12, System.Windows.TextAlignment.Right, false, false, false, true, true));
                            }

                            //--5.공급가액
                            _wnd.Document.AddBorder(_wnd.Border(dStartX + 115.5, dStartY + 67.5 + (lineSpace * 3), 27, 9, _wnd.SetComma(db_Sup_amt.ToString()), lineColor, 12, System.Windows.TextAlignment.Right, false, false, false, true, true));

                            //--6.세액
                            if (_iFreeTaxForm != 1) //세율구분이 영세율이면 세액을 안찍는다.
                            {
                                if (m_bchkTaxZero)
                                {
                                    _wnd.Document.AddBorder(_wnd.Border(dStartX + 143.5, dStartY + 67.5 + (lineSpace * 3), 28.5, 9, _wnd.SetComma(db_Vat.ToString()), lineColor, 12, System.Windows.TextAlignment.Right, false, false, false, true, true));
                                }
                                else
                                {
                                    // Without m_bchkTaxZero, the merged tax is printed only when
                                    // the summed value is nonzero.
                                    if (db_Vat != 0)
                                    {
                                        _wnd.Document.AddBorder(_wnd.Border(dStartX + 143.5, dStartY + 67.5 + (lineSpace * 3), 28.5, 9, _wnd.SetComma(db_Vat.ToString()), lineColor, 12, System.Windows.TextAlignment.Right, false, false, false, true, true));
                                    }
                                }
                            }
                        }
                    }
                }

                //만약 4줄이 채워지지 않으면 아래여백등을 채워준다.
                if (iListCnt < 4)
                {
                    // The end-of-list marker goes in the slot after the last drawn line. For
                    // example, 2 rows put it at 67.5 + 17 = 84.5 and 0 rows put it at 67.5. With 4
                    // or more rows it is fixed at slot 4 (101.5), because extra rows share one
                    // line.
                    _wnd.Document.AddBorder(_wnd.Border(dStartX + 11, dStartY + 67.5 + (8.5 * iListCnt), 52, 9, "====이하여백====", lineColor, 14, System.Windows.TextAlignment.Center, false, false, false, true, true)); //-- 2.품명
                }
                else
                {
                    _wnd.Document.AddBorder(_wnd.Border(dStartX + 11, dStartY + 67.5 + (8.5 * 4), 52, 9, "====이하여백====", lineColor, 14, System.Windows.TextAlignment.Center, false, false, false, true, true)); //-- 2.품명
                }
            }
        }

        /// <summary>
        /// Builds an accounting entry for the sale tax master _iNidx from its detail lines. It adds
        /// one debit line for the total, one credit line per detail for its supply amount, and one
        /// credit line for the summed tax. The debit then equals the sum of the credits. For
        /// example, details of 100000 and 50000 with tax 15000 give a debit of 165000 and credits
        /// of 100000, 50000 and 15000.
        /// </summary>
        private void InsertAccountbook(int _iNidx)
        {
            string sql = string.Empty;
            int iMidx = 0;

            AccountBookCreate acntCreate = new AccountBookCreate(GVar.Db);
            // The inner subquery sums supply and tax per master, so every detail row also carries
            // sumamt and sumvat. All joins are inner, so a master without details or without a
            // matching account_cust row returns no rows.
            sql = " select m.midx, d.seq, m.ccode, c.code, d.pname, d.sup_amt, t.sumamt, t.sumvat ";
            sql += " , m.writedate";
            sql += " from ((sale_tax_m as m";
            sql += " inner join sale_tax_d as d on m.midx = d.midx)";
            sql += " inner join ";
            sql += " (select m.midx, sum(sup_amt) as sumamt, sum(vat) as sumvat, m.writedate from sale_tax_m as m";
            sql += " inner join sale_tax_d as d on m.midx = d.midx";
            sql += " where m.midx = " + _iNidx.ToString();
            sql += " group by m.midx, m.writedate) as t on m.midx = t.midx)";
            sql += " inner join account_cust as c on c.ccode = m.ccode ";
            sql += " where";
            sql += " m.midx = " + _iNidx.ToString();
            sql += " order by d.seq";

            DataTable dtTable = GVar.Db.GetDataTable(sql);
            // Nothing is created or updated when the query is empty.
            if (dtTable.Rows.Count == 0)
                return;

            DateTime writeDate = DateTime.Today;
            DateTime dDate;
            // An unparsable or empty writedate falls back to today's date.
            if (DateTime.TryParse(dtTable.Rows[0]["writedate"].ToString(), out dDate))
            {
                writeDate = dDate;
            }

            // CreateMaster must run before the AddDetail calls on the same AccountBookCreate
            // instance. Its return value is the index later stored on the tax master.
            iMidx = acntCreate.CreateMaster(writeDate, GVar.LoginUser.OfficeCode, DataInputPath.ACNT_AUTO_TAX_SALE, -1, "");
            for (int iRow = 0; iRow < dtTable.Rows.Count; iRow++)
            {
                DataRow dr = dtTable.Rows[iRow];

                // The debit line is added once, on the first row, and uses the grouped sums. The
                // (double) casts throw InvalidCastException if the columns are not stored as
                // double.
                if (iRow == 0)
                    acntCreate.AddDetail(AccountBookType.Debit, "10800", (double)dr["sumamt"] + (double)dr["sumvat"], 0, string.Empty, dr["code"].ToString());

                acntCreate.AddDetail(AccountBookType.Credit, "40100", (double)dr["sup_amt"], 0, dr["pname"].ToString(), dr["code"].ToString());

                // The tax credit is added once, after the last detail credit, so the lines come in
                // a fixed order: debit, then details, then tax.
                if (iRow == dtTable.Rows.Count - 1)
                    acntCreate.AddDetail(AccountBookType.Credit, "25500", (double)dr["sumvat"], 0, string.Empty, dr["code"].ToString());
            }

            sql = "update sale_tax_m set";
            sql += " accountbook_code = " + iMidx.ToString();
            sql += " where";
            sql += " midx = " + _iNidx.ToString();

            // Links the tax master to the new accounting master. It runs only after all lines were
            // added, so a failure while adding lines leaves accountbook_code unchanged.
            GVar.Db.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Returns whatever DeleteMaster reports for the given accounting master index. It does not
        /// touch accountbook_code in sale_tax_m.
        /// </summary>
        private bool DeleteAccountbook(int _iMstIdx)
        {
            AccountBookCreate acntCreate = new AccountBookCreate(GVar.Db);
            if (acntCreate.DeleteMaster(_iMstIdx))
                return true;

            return false;
        }

        //국세청에서 바로 XML을 다운로드 받을수있도록 다운로드 URL을 연다
        private void DownLoadXml() //XML다운로드 URL을 연결 시킴
        {
            //국세청에서 주는 승인번호, 대표거래처관리번호, 발행일자, 사업자번호를 넘김

            string strRequetParameters = string.Empty, strUrl = string.Empty;

            // Builds the download address from the grid row that has focus, the host constant in
            // ModETax_OpenNet and the supplier number shown in txtOCompSn. It then opens the
            // address through the shell.
            string strEbill_db_Host = string.Empty, strTaxApprovalNumber = string.Empty, strDigitalizationManagementNumber = string.Empty, strissueDate = string.Empty, strCompanyNum = string.Empty;

            // drTemp is null when no data row has focus, and the next Row access then throws.
            System.Data.DataRowView drTemp = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as System.Data.DataRowView;

            strEbill_db_Host = BaseClasses.ModETax_OpenNet.EBILL_DB_HOST;

            strTaxApprovalNumber = drTemp.Row["etaxbil_appv_no"].ToString();

            strDigitalizationManagementNumber = drTemp.Row["srvc_busn_mgmt_no"].ToString();

            // The direct DateTime cast throws if isu_date is DBNull. The date goes into the query
            // as yyyyMMdd, e.g. 20240105.
            DateTime dtIssue = (DateTime)drTemp.Row["isu_date"];

            strissueDate = dtIssue.ToString("yyyyMMdd");

            // Dashes typed or formatted into the supplier number are removed, so the query always
            // carries bare digits.
            strCompanyNum = txtOCompSn.Text.Replace("-","");

            strRequetParameters = string.Format("appvNo={0}&srvCode={1}&isuDate={2}&CompanyNum={3}", strTaxApprovalNumber, strDigitalizationManagementNumber, strissueDate, strCompanyNum);

            strUrl = "http://" + strEbill_db_Host + ":7000/downloadXML.jsp";
           
            strUrl = strUrl + "?"+ strRequetParameters;

            // UseShellExecute true hands the address to the system's default handler instead of
            // starting it as a program. No result or error from that handler comes back here.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(strUrl) { CreateNoWindow = false, UseShellExecute = true });
        }


    }
}
