/*
 * Lays out one shipping label on a print preview window from a single data row, and supplies two
 * helpers that turn an invoice number into a list of the goods shipped under it. PrintInvoice_B
 * reads configuration to decide whether to build a goods list and which masking flags to pass on.
 * It then writes a barcode image to disk and places every text and image cell through _wnd.Border
 * and _wnd.Document.AddBorder, each at a fixed offset from the printer margins kept in application
 * settings. GetProdCollective and GetProdCollect each query detail rows by invoice number and
 * return an empty string when nothing is found or any step throws. PrintInvoice_B reads that empty
 * string as the signal to print the row's own goodsNm instead.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Data;

namespace J3Main.BaseClasses
{
    public static partial class ModGodo5
    {
        /// <summary>
        /// Reads the invoice, takeDt, takesn, a2, a3, salesnm, sales_nm, goodsNm, goodscnt,
        /// freightcode, bran_cd and remarks columns from _nRow, plus the snd*, rcv* and rcv*_Real
        /// name, phone and address columns, so the row must carry all of them or the DataRow
        /// indexer throws. Nothing is returned: all output is cells added to _wnd.Document, in call
        /// order.
        /// </summary>
        private static void PrintInvoice_B(PrintPreviewWindow _wnd, DataRow _nRow)
        {
            // One buffer reused in turn for the sender block, the receiver block, the masked
            // receiver line and the footer; each use resets it before building its text.
            string sReceiverTelNo = string.Empty;
            string sFontName = string.Empty;
            double dLine_Left = 0;
            double dLine_Top = 0;
            string sInvPath = string.Empty;
            string sProdCollective = string.Empty;
            string sProdQnt = string.Empty;        //품목수
            string sProdTotal = string.Empty;        //총수량
            string sProd_OrdNo = string.Empty;        //주문번호
            string sProd_PinkingNo = string.Empty;        //피킹번호

            //묶음상품표시
            if (GVar.ConfigDB.AddonAllalor == true)
            {
                // Fills sProdCollective and the four out strings from the order detail rows for
                // this invoice. When there are no rows or an error occurs, the list comes back
                // empty and the goods area below falls back to goodsNm.
                sProdCollective = GetProdCollective(
                   _nRow["invoice"].ToString()
                   , out sProdQnt
                   , out sProdTotal
                   , out sProd_OrdNo
                   , out sProd_PinkingNo
                   );
            }

            /*업체별 묶음표시*/
            if (GVar.Db.DbUser == "renvinix17" || GVar.Db.DbUser == "drarenex" || GVar.Db.DbUser == "lanbevan" || GVar.Db.DbUser == "cyrirel")
            {
                // For the four listed database users, the comma-separated list replaces any result
                // from the call above, even when AddonAllalor is also on. In that case the
                // AddonAllalor layout branch still runs, so it shows this list beside the counts
                // and numbers that GetProdCollective produced.
                sProdCollective = GetProdCollect(
                   _nRow["invoice"].ToString()
                   );
            }
            // 원본표시
            bool bReceiver = true;			// 수하인명 마스킹 여부     	true:마스킹에서 제외 false:마스킹 처리
            bool bReceiverTel = true;      // 수하인전화 마스킹 여부
            bool bSender = true;           // 송하인명 마스킹 여부                //true:마스킹에서 제외 false:마스킹 처리
            bool bSenderTel = true;        // 송하인전화 마스킹 여부

            // Each flag starts true and becomes false only when its configuration key holds
            // exactly the string "True" (the default is "False"), so a value such as "true" leaves
            // it true. The flags are used only by the MaskName and MaskPhone calls near the end of
            // the label.
            if (GVar.ConfigDB.GetValue("로젠택배_원본표시_수하인명", "False") == "True")
                bReceiver = false;
            if (GVar.ConfigDB.GetValue("로젠택배_원본표시_수하인연락처", "False") == "True")
                bReceiverTel = false;
            if (GVar.ConfigDB.GetValue("로젠택배_원본표시_송하인명", "False") == "True")
                bSender = false;
            if (GVar.ConfigDB.GetValue("로젠택배_원본표시_송하인연락처", "False") == "True")
                bSenderTel = false;

            // Every cell on the label uses this one font name.
            sFontName = "HY견고딕";

            Color fg = Colors.Black;

            // Both margins start at zero and take the printer invoice margins from application
            // settings. Every cell position below is an offset from these two values, so changing
            // a margin shifts the whole label; for example, a left margin of 2 puts the first
            // invoice number cell at x = 5.
            dLine_Left += GMod.ConvertToDouble(J3Main.Properties.Settings.Default.Printer_Invoice_LeftMargin);
            dLine_Top += GMod.ConvertToDouble(J3Main.Properties.Settings.Default.Printer_Invoice_UpMargin);

            // =============== 바코드 만들기들 ===========================================================
            BaseClasses.Report.BarCodePrint_Receipt BarCodes = new BaseClasses.Report.BarCodePrint_Receipt(GVar.Db.GetDataTable(string.Format("SELECT 1 as num, '{0}' as name_1, '{0}' as pce_bcode_1 FROM dual", _nRow["invoice"].ToString().Replace("'", "''")), true, false), 0);	// 바코드 만들기
            // The barcode is written to BarcodeImages\<invoice>.png under the application base
            // directory; for example, invoice 12345678901 gives ...\BarcodeImages\12345678901.png.
            // A reprint of the same invoice reuses the same file name.
            sInvPath = AppDomain.CurrentDomain.BaseDirectory + @"BarcodeImages\";
            sInvPath += _nRow["invoice"].ToString() + ".png";

            // The image is exported here, ahead of the three Border calls that take sInvPath as
            // their content; those calls differ from the text cells by having their second flag
            // set to true.
            BarCodes.ExportToImage(sInvPath);
            #region NEW LOGEN FORM

            // *** 출고번호 한줄로 표시
            string sInvoiceWithHyphen = _nRow["invoice"].ToString();
            // Only an 11-character invoice is split 3-4-4, so 12345678901 becomes 123-4567-8901;
            // an invoice of any other length is printed unchanged.
            if (sInvoiceWithHyphen.Length == 11)
                sInvoiceWithHyphen = string.Format("{0}-{1}-{2}", sInvoiceWithHyphen.Substring(0, 3)
                    , sInvoiceWithHyphen.Substring(3, 4), sInvoiceWithHyphen.Substring(7, 4));

            // 출고번호 (좌단)
            _wnd.Document.AddBorder(_wnd.Border(
                dLine_Left + 3, dLine_Top + 3
                , 40, 9, sInvoiceWithHyphen, fg, 14, TextAlignment.Left
                , true, false, false, true, true, sFontName, VerticalAlignment.Center));
            // 접수
            _wnd.Document.AddBorder(_wnd.Border(
                dLine_Left + 60, dLine_Top + 3
                , 25, 4, "접수일자 " + _nRow["takeDt"].ToString(), fg, 8, TextAlignment.Left
                , true, false, false, true, true, sFontName, VerticalAlignment.Center));
            // 바코드
            _wnd.Document.AddBorder(_wnd.Border(
                dLine_Left + 3, dLine_Top + 11,
                40, 22, sInvPath, fg, 40, TextAlignment.Center
                , true, true, false, true, true, sFontName, VerticalAlignment.Top, 1, 1));
            // 터미널번호 (중단)
            _wnd.Document.AddBorder(_wnd.Border(
                dLine_Left + 46, dLine_Top + 10, 44, 25, _nRow["a3"].ToString(), fg, 40, TextAlignment.Center
                , true, false, false, true, true, sFontName, VerticalAlignment.Top, 1, 2));

            #region 품목표시
            // AddonAllalor takes priority over the per-user check. Within it, an empty
            // sProdCollective means no detail rows were found or the lookup failed, so the plain
            // goodsNm layout is used.
            if (GVar.ConfigDB.AddonAllalor == true)
            {
                //품목표시 & 주문번호/피킹번호/묶음출고 품목
                //[1] 젤위단줄 주문번호, 피킹번호
                //[2] 묶음출고 품목
                //[3] 품목수, 총수량
                if (sProdCollective == "") //정상일시
                {
                    //품명
                    _wnd.Document.AddBorder(_wnd.Border(
                    dLine_Left + 3, dLine_Top + 39, 85, 38, _nRow["goodsNm"].ToString(), fg, 12, TextAlignment.Left
                    , true, false, false, true, true, sFontName, VerticalAlignment.Top, 0, 0));
                    //마지막줄 품목수
                    _wnd.Document.AddBorder(_wnd.Border(
                    dLine_Left + 1, dLine_Top + 77, 24, 10, _nRow["goodscnt"].ToString(), fg, 30, TextAlignment.Center
                    , true, false, false, true, true, sFontName, VerticalAlignment.Center));
                    // The count appears twice in this layout: large and centred at the left, and
                    // again as a caption at the right, so goodscnt 3 gives "품명 3건".
                    _wnd.Document.AddBorder(_wnd.Border(
                    dLine_Left + 70, dLine_Top + 77, 24, 10, "품명" + ' ' + _nRow["goodscnt"].ToString() + "건", fg, 12, TextAlignment.Left
                    , true, false, false, true, true, sFontName, VerticalAlignment.Center));
                }
                else// 주문번호/피킹번호/품목
                {
                    //주문번호
                    if (sProd_OrdNo != "")
                    {
                        // The order number and the picking number share the line at top offset 39,
                        // and the goods list starts 4 units lower, at 43, so it sits beneath them.
                        // Each of the two is skipped when GetProdCollective left it empty.
                        _wnd.Document.AddBorder(_wnd.Border(
                        dLine_Left + 3, dLine_Top + 39, 30, 4, sProd_OrdNo, fg, 12, TextAlignment.Left, true, false, false, true, true, sFontName,
                        VerticalAlignment.Top, 0, 0));
                    }
                    //표시할 피킹번호가 있을경우. /피킹번호 = 저장된 pickingnum + 피킹행번호
                    if (sProd_PinkingNo != "")
                    {
                        // The picking text has the form picking_num, or picking_num-seq번, as built
                        // in GetProdCollective. This cell passes four extra trailing arguments
                        // that the other cells omit.
                        _wnd.Document.AddBorder(_wnd.Border(
                         dLine_Left + 33, dLine_Top + 39, 37, 4, sProd_PinkingNo, fg, 12, TextAlignment.Left, true, false, false, true, true, sFontName,
                         VerticalAlignment.Top, 0, 0, "0", false, true, false));
                    }
                    //묶음출고 품목
                    _wnd.Document.AddBorder(_wnd.Border(
                    dLine_Left + 3, dLine_Top + 43, 85, 34, sProdCollective, fg, 12, TextAlignment.Left
                    , true, false, false, true, true, sFontName, VerticalAlignment.Top, 0, 0));
                    //품목수
                    _wnd.Document.AddBorder(_wnd.Border(
                    dLine_Left + 1, dLine_Top + 77, 24, 10, "품목수", fg, 12, TextAlignment.Center
                    , true, false, false, true, true, sFontName, VerticalAlignment.Center));
                    //품목수 숫자
                    _wnd.Document.AddBorder(_wnd.Border(
                    dLine_Left + 25, dLine_Top + 77, 24, 10, sProdQnt, fg, 30, TextAlignment.Left
                    , true, false, false, true, true, sFontName, VerticalAlignment.Center));
                    //총수량
                    _wnd.Document.AddBorder(_wnd.Border(
                    dLine_Left + 47, dLine_Top + 77, 24, 10, "총수량", fg, 12, TextAlignment.Left
                    , true, false, false, true, true, sFontName, VerticalAlignment.Center));
                    //총수량 숫자
                    _wnd.Document.AddBorder(_wnd.Border(
                    dLine_Left + 70, dLine_Top + 77, 24, 10, sProdTotal, fg, 30, TextAlignment.Left
                    , true, false, false, true, true, sFontName, VerticalAlignment.Center));
                }
                //출고담당자표시
                if (_nRow["printname_allalor"].ToString() != "")
                {
                    // Drawn at top offset 72, inside the band that the goods list occupies (43 to
                    // 77), whenever printname_allalor is non-empty, whichever branch above ran.
                    _wnd.Document.AddBorder(_wnd.Border(
                       dLine_Left + 3, dLine_Top + 72, 85, 5, "출고담당자 : " + _nRow["printname_allalor"].ToString(), fg, 12, TextAlignment.Left
                       , true, false, false, true, true, sFontName, VerticalAlignment.Top, 0, 0));
                }
            }
            /*업체별 묶음표시*/
            else if (GVar.Db.DbUser == "renvinix17" || GVar.Db.DbUser == "drarenex" || GVar.Db.DbUser == "lanbevan" || GVar.Db.DbUser == "cyrirel")
            {
                // Same fallback test as above. An empty list prints goodsNm; otherwise the
                // comma-separated list from GetProdCollect takes its place, while the count cells
                // still use goodscnt from the row.
                if (sProdCollective == "") //정상일시
                {
                    //품명
                    _wnd.Document.AddBorder(_wnd.Border(
                    dLine_Left + 3, dLine_Top + 39, 85, 38, _nRow["goodsNm"].ToString(), fg, 12, TextAlignment.Left
                    , true, false, false, true, true, sFontName, VerticalAlignment.Top, 0, 0));
                    //마지막줄 품목수
                    _wnd.Document.AddBorder(_wnd.Border(
                    dLine_Left + 1, dLine_Top + 77, 24, 10, _nRow["goodscnt"].ToString(), fg, 30, TextAlignment.Center
                    , true, false, false, true, true, sFontName, VerticalAlignment.Center));
                    _wnd.Document.AddBorder(_wnd.Border(
                    dLine_Left + 70, dLine_Top + 77, 24, 10, "품명" + ' ' + _nRow["goodscnt"].ToString() + "건", fg, 12, TextAlignment.Left
                    , true, false, false, true, true, sFontName, VerticalAlignment.Center));
                }
                else
                {
                    _wnd.Document.AddBorder(_wnd.Border(
                    dLine_Left + 3, dLine_Top + 39, 85, 38, sProdCollective, fg, 12, TextAlignment.Left
                    , true, false, false, true, true, sFontName, VerticalAlignment.Top, 0, 0));
                    //마지막줄 품목수
                    _wnd.Document.AddBorder(_wnd.Border(
                    dLine_Left + 1, dLine_Top + 77, 24, 10, _nRow["goodscnt"].ToString(), fg, 30, TextAlignment.Center
                    , true, false, false, true, true, sFontName, VerticalAlignment.Center));
                    _wnd.Document.AddBorder(_wnd.Border(
                    dLine_Left + 70, dLine_Top + 77, 24, 10, "품명" + ' ' + _nRow["goodscnt"].ToString() + "건", fg, 12, TextAlignment.Left
                    , true, false, false, true, true, sFontName, VerticalAlignment.Center));
                }
            }
            else
            {
                // 품목 
                _wnd.Document.AddBorder(_wnd.Border(
                dLine_Left + 3, dLine_Top + 39, 85, 38, _nRow["goodsNm"].ToString(), fg, 12, TextAlignment.Left
                , true, false, false, true, true, sFontName, VerticalAlignment.Top, 0, 0));
                // Default layout for every other configuration: goods name, large count and the
                // "품명 N건" caption, at the same positions as the fallback cases above.
                _wnd.Document.AddBorder(_wnd.Border(
                dLine_Left + 1, dLine_Top + 77, 24, 10, _nRow["goodscnt"].ToString(), fg, 30, TextAlignment.Center
                , true, false, false, true, true, sFontName, VerticalAlignment.Center));
                _wnd.Document.AddBorder(_wnd.Border(
                dLine_Left + 70, dLine_Top + 77, 24, 10, "품명" + ' ' + _nRow["goodscnt"].ToString() + "건", fg, 12, TextAlignment.Left
                , true, false, false, true, true, sFontName, VerticalAlignment.Center));
            }
            #endregion

            // 지역구분
            _wnd.Document.AddBorder(_wnd.Border(
                dLine_Left + 3, dLine_Top + 88, 44, 12, _nRow["salesnm"].ToString(), fg, 20, TextAlignment.Left
                , true, false, false, true, true, sFontName, VerticalAlignment.Top, 1, 2));
            // 지역구분후면
            _wnd.Document.AddBorder(_wnd.Border(
                dLine_Left + 48, dLine_Top + 88, 40, 12, "[" + _nRow["a2"].ToString() + "]", fg, 20, TextAlignment.Right
                , true, false, false, true, true, sFontName, VerticalAlignment.Top, 1, 2));

            #region 매豆표시

            // 출고번호
            _wnd.Document.AddBorder(_wnd.Border(
                dLine_Left + 90, dLine_Top + 3
                , 40, 9, sInvoiceWithHyphen, fg, 14, TextAlignment.Left
                , true, false, false, true, true, sFontName, VerticalAlignment.Center));
            // 접수
            _wnd.Document.AddBorder(_wnd.Border(
                dLine_Left + 158, dLine_Top + 3
                , 25, 4, "접수일자 " + _nRow["takeDt"].ToString(), fg, 8, TextAlignment.Left
                , true, false, false, true, true, sFontName, VerticalAlignment.Center));
            // 일련번호
            _wnd.Document.AddBorder(_wnd.Border(
                dLine_Left + 183, dLine_Top + 3
                , 12, 4, "No. " + _nRow["takesn"].ToString(), fg, 10, TextAlignment.Left
                , true, false, false, true, true, sFontName, VerticalAlignment.Center));
            // 송하인
            sReceiverTelNo = string.Empty;
            // The sender line uses the first non-empty contact: the phone number, else the hand
            // number, else the name alone. For example, with sndTelNo empty and sndHandNo set, the
            // text is the name, a space and then the hand number.
            if (_nRow["sndTelNo"].ToString() != "")
            {
                sReceiverTelNo = _nRow["sndCustNm"].ToString() + ' ' + _nRow["sndTelNo"].ToString();
            }
            if (sReceiverTelNo == "" && _nRow["sndHandNo"].ToString() != "")
            {
                sReceiverTelNo = _nRow["sndCustNm"].ToString() + ' ' + _nRow["sndHandNo"].ToString();
            }
            // Reached only when both numbers are empty, so the name stands alone.
            if (sReceiverTelNo == "")
            {
                sReceiverTelNo = _nRow["sndCustNm"].ToString();
            }

            // SENDER
            sReceiverTelNo = sReceiverTelNo + '\n' + _nRow["sndCustAddr1"].ToString() + '\n' + _nRow["sndCustAddr2"].ToString();
            // The two address lines are appended on separate lines; this sender block uses the
            // plain snd* columns with no masking call.
            _wnd.Document.AddBorder(_wnd.Border(
                dLine_Left + 94, dLine_Top + 11, 100, 13, sReceiverTelNo, fg, 11, TextAlignment.Left
                , true, false, false, true, true, sFontName, VerticalAlignment.Top));
            // nCode
            _wnd.Document.AddBorder(_wnd.Border(
                dLine_Left + 94, dLine_Top + 23, 60, 4, _nRow["freightcode"].ToString(), fg, 8, TextAlignment.Left
                , true, false, false, true, true, sFontName, VerticalAlignment.Center));
            // 품명
            _wnd.Document.AddBorder(_wnd.Border(
                dLine_Left + 158, dLine_Top + 23, 37, 4, _nRow["goodsNm"].ToString(), fg, 8, TextAlignment.Left
                , true, false, false, true, true, sFontName, VerticalAlignment.Center));

            // 수하인
            sReceiverTelNo = string.Empty;
            // Same first-non-empty rule as the sender, applied to the rcv* columns.
            if (_nRow["rcvTelNo"].ToString() != "")
            {
                sReceiverTelNo = _nRow["rcvCustNm"].ToString() + ' ' + _nRow["rcvTelNo"].ToString();
            }
            if (sReceiverTelNo == "" && _nRow["rcvHandNo"].ToString() != "")
            {
                sReceiverTelNo = _nRow["rcvCustNm"].ToString() + ' ' + _nRow["rcvHandNo"].ToString();
            }
            if (sReceiverTelNo == "")
            {
                sReceiverTelNo = _nRow["rcvCustNm"].ToString();
            }
            // 수하인주소
            sReceiverTelNo = sReceiverTelNo + '\n' + _nRow["rcvCustAddr1"].ToString() + '\n' + _nRow["rcvCustAddr2"].ToString();
            // Receiver block with both address lines, placed 17 units below the sender block at
            // the same left offset.
            _wnd.Document.AddBorder(_wnd.Border(
                dLine_Left + 94, dLine_Top + 28, 100, 13, sReceiverTelNo, fg, 11, TextAlignment.Left
                , true, false, false, true, true, sFontName, VerticalAlignment.Top));

            // goodscnt is drawn again at (184, 11) and at (138, 55); both cells have the fourth
            // flag false and end with the values 1 and 1.4.
            _wnd.Document.AddBorder(_wnd.Border(
                dLine_Left + 184, dLine_Top + 11, 10, 3, _nRow["goodscnt"].ToString(), fg, 15, TextAlignment.Center
                , true, false, false, false, true, sFontName, VerticalAlignment.Center, 1, 1.4));
            _wnd.Document.AddBorder(_wnd.Border(
                dLine_Left + 138, dLine_Top + 55, 10, 3, _nRow["goodscnt"].ToString(), fg, 15, TextAlignment.Center
                , true, false, false, false, true, sFontName, VerticalAlignment.Center, 1, 1.4));
            // Small barcode beside the top invoice number, reusing the image file written earlier.
            _wnd.Document.AddBorder(_wnd.Border(dLine_Left + 130, dLine_Top + 4, 25, 6, sInvPath, fg, 20, TextAlignment.Center
                , true, true, false, true, true, sFontName, VerticalAlignment.Top, 1, 1));
            // freightcode is printed again at (95, 43), in a larger font than the copy at (94,
            // 23).
            _wnd.Document.AddBorder(_wnd.Border(
                dLine_Left + 95, dLine_Top + 43, 20, 8, _nRow["freightcode"].ToString(), fg, 12, TextAlignment.Left
                , true, false, false, true, true, sFontName, VerticalAlignment.Center));
            // Another small copy of goodsNm, alongside the one at (158, 23).
            _wnd.Document.AddBorder(_wnd.Border(
                dLine_Left + 110, dLine_Top + 51, 30, 5, _nRow["goodsNm"].ToString(), fg, 8, TextAlignment.Left
                , true, false, false, false, true, sFontName, VerticalAlignment.Center));

            // Larger barcode using the same image file as the top-left barcode and the small one
            // at (130, 4).
            _wnd.Document.AddBorder(_wnd.Border(dLine_Left + 152, dLine_Top + 40, 43, 20, sInvPath, fg, 40, TextAlignment.Center
                , true, true, false, true, true, sFontName, VerticalAlignment.Top, 1, 1));
            // 출고번호
            _wnd.Document.AddBorder(_wnd.Border(
                dLine_Left + 170, dLine_Top + 60, 25, 5, sInvoiceWithHyphen, fg, 9, TextAlignment.Left
                , true, false, false, true, true, sFontName, VerticalAlignment.Center));
            // 팔렛트코드
            _wnd.Document.AddBorder(_wnd.Border(
                dLine_Left + 132, dLine_Top + 63, 30, 8, _nRow["a3"].ToString(), fg, 13, TextAlignment.Center
                , true, false, false, true, true, sFontName, VerticalAlignment.Top, 1.5, 2));
            // bran_cd sits just left of the masked sender name, which starts at x offset 101.
            _wnd.Document.AddBorder(_wnd.Border(
                dLine_Left + 94, dLine_Top + 56, 10, 5, _nRow["bran_cd"].ToString(), fg, 12, TextAlignment.Left
                , true, false, false, true, true, sFontName, VerticalAlignment.Top, 1, 1.3));
            // 송하인명마스킹

            _wnd.Document.AddBorder(_wnd.Border(
                dLine_Left + 101, dLine_Top + 57, 36, 5, MaskName(_nRow["sndCustNm"].ToString(), bSender), fg, 11, TextAlignment.Left
                , true, false, false, false, true, sFontName, VerticalAlignment.Top));
            //송하인전화
            _wnd.Document.AddBorder(_wnd.Border(
                dLine_Left + 94, dLine_Top + 61, 44, 5, MaskPhone(_nRow["sndTelNo"].ToString(), bSenderTel), fg, 11, TextAlignment.Left
                , true, false, false, false, true, sFontName, VerticalAlignment.Top));

            //송하인도착영업소
            _wnd.Document.AddBorder(_wnd.Border(
                dLine_Left + 94, dLine_Top + 65, 46, 5.5, _nRow["sales_nm"].ToString(), fg, 9, TextAlignment.Left
                , true, false, false, false, true, sFontName, VerticalAlignment.Top));

            // 수하인전화
            sReceiverTelNo = string.Empty;
            // This receiver line reads the *_Real columns, not rcvCustNm, rcvTelNo or rcvHandNo,
            // and passes the name and number through MaskName and MaskPhone with the flags set
            // from configuration. The phone, then hand number, then name-only order still applies,
            // and in the name-only case only the name goes through MaskName.
            if (_nRow["rcvTelNo_Real"].ToString() != "")
            {
                sReceiverTelNo = MaskName(_nRow["rcvCustNm_Real"].ToString(), bReceiver) + ' ' + MaskPhone(_nRow["rcvTelNo_Real"].ToString(), bReceiverTel);
            }
            if (sReceiverTelNo == "" && _nRow["rcvHandNo_Real"].ToString() != "")
            {
                sReceiverTelNo = MaskName(_nRow["rcvCustNm_Real"].ToString(), bReceiver) + ' ' + MaskPhone(_nRow["rcvHandNo_Real"].ToString(), bReceiverTel);
            }
            if (sReceiverTelNo == "")
            {
                sReceiverTelNo = MaskName(_nRow["rcvCustNm_Real"].ToString(), bReceiver);
            }
            // Placed at top offset 72; the receiver address follows at 76 in size 14, with both
            // address lines joined with no separator.
            _wnd.Document.AddBorder(_wnd.Border(
                dLine_Left + 94, dLine_Top + 72, 100, 5, sReceiverTelNo, fg, 11, TextAlignment.Left
                , true, false, false, false, true, sFontName, VerticalAlignment.Top));
            // 수하인주소
            _wnd.Document.AddBorder(_wnd.Border(
                dLine_Left + 94, dLine_Top + 76, 100, 25,
                _nRow["rcvCustAddr1"].ToString() + _nRow["rcvCustAddr2"].ToString(), fg, 14, TextAlignment.Left
                , true, false, false, true, true, sFontName, VerticalAlignment.Top));
            // 비고 + 출고번호
            sReceiverTelNo = string.Empty;
            // The footer always starts with the raw invoice in brackets, such as [12345678901];
            // remarks are appended after a space only when non-empty.
            sReceiverTelNo = '[' + _nRow["invoice"].ToString() + ']';
            if (_nRow["remarks"].ToString() != "")
            {
                sReceiverTelNo = sReceiverTelNo + ' ' + _nRow["remarks"].ToString();
            }
            _wnd.Document.AddBorder(_wnd.Border(
                dLine_Left + 94, dLine_Top + 97, 100, 5, sReceiverTelNo, fg, 10, TextAlignment.Left
                , true, false, false, false, true, sFontName, VerticalAlignment.Top));
            #endregion
            #endregion
        }

        /// <summary>
        /// Builds a newline-separated goods list for one invoice from sale_ord_d joined to
        /// product_m, plus a line count, a quantity total, an order-number caption and a picking
        /// number taken from the first row. For example, rows (A, L, 2) and (B, no pnorm, 3) give
        /// "A L 2개\nB 3개", with _sProdQnt "2" and _sProdTotal "5".
        /// </summary>
        private static string GetProdCollective(
            string _sInvoiceNum
            , out string _sProdQnt
            , out string _sProdTotal
            , out string _sProd_OrdNo
            , out string _sProd_PinkingNo
        )
        {
            string sResult = string.Empty;

            double dProdQnt = 0;		//품목수
            double dProdTotal = 0;		//총수량

            // The out values are cleared first so that every return path, including the early
            // returns and the catch, leaves them assigned. After a failure inside the loop, the
            // order and picking captions may already be filled while the counts stay empty; the
            // caller does not show them because the returned list is empty.
            _sProdQnt = string.Empty;
            _sProdTotal = string.Empty;
            _sProd_OrdNo = string.Empty;
            _sProd_PinkingNo = string.Empty;

            try
            {
                string sDetail = string.Empty;
                string sSql = string.Empty;
                DataTable dt = null;

                sSql = "SELECT d.midx, d.pcode, d.pname, d.pnorm, p.color_name, d.qty";
                sSql += " , d.picking_num, IFNULL(d.picking_confirm_seq,'') AS picking_confirm_seq ";
                sSql += " FROM sale_ord_d AS d";
                sSql += " INNER JOIN product_m AS p ON d.pcode = p.code";
                sSql += " WHERE";
                // Null becomes an empty string, and each single quote in the invoice is doubled
                // before the value is placed inside the quoted literal.
                sSql += " d.invoiceno_det_moto = '" + (_sInvoiceNum ?? "").Replace("'", "''") + "'";
                sSql += " ORDER BY d.seq";

                // The inner join drops detail lines whose pcode has no product_m row, so those
                // lines are missing from both the list and the counts.
                dt = GVar.Db.GetDataTable(sSql, true, true);
                if (dt == null)
                    return sResult;
                if (dt.Rows.Count == 0)
                    return sResult;

                // The order and picking numbers come only from the first row in seq order. For
                // example, picking_num P7 with picking_confirm_seq 2 gives "P7-2번"; when the seq
                // is NULL, IFNULL maps it to an empty string and the result is just P7.
                _sProd_OrdNo = "주문번호 : " + dt.Rows[0]["midx"].ToString();
                if (dt.Rows[0]["picking_num"].ToString() != "")
                {
                    _sProd_PinkingNo = dt.Rows[0]["picking_num"].ToString();
                    if (dt.Rows[0]["picking_confirm_seq"].ToString() != "")
                        _sProd_PinkingNo = _sProd_PinkingNo + "-" + dt.Rows[0]["picking_confirm_seq"].ToString() + "번";
                }

                // Each row adds its pname, then its pnorm when non-empty, then the qty followed by
                // 개; every row after the first is prefixed with a newline.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    sDetail = "";
                    DataRow row = dt.Rows[i];

                    if (sResult == "")
                        sDetail = row["pname"].ToString();
                    else
                        sDetail = "\n" + row["pname"].ToString();
                    if (row["pnorm"].ToString() != "")
                        sDetail = sDetail + " " + row["pnorm"].ToString();
                    sDetail = sDetail + " " + row["qty"].ToString() + "개";
                    sResult = sResult + sDetail;

                    // Double.Parse throws on an empty or non-numeric qty, and the catch then turns
                    // the whole invoice into an empty result. dProdQnt counts rows, not distinct
                    // products.
                    dProdTotal = dProdTotal + Double.Parse(row["qty"].ToString());
                    dProdQnt++;
                }
                _sProdQnt = dProdQnt.ToString();
                _sProdTotal = dProdTotal.ToString();

            }
            catch
            {
                // Any exception yields an empty list, so the label falls back to goodsNm instead
                // of failing.
                return "";
            }
            return sResult;
        }
        /// <summary>
        /// Same lookup against sale_d instead of sale_ord_d, with no picking columns and no out
        /// values, producing a single comma-separated line. For example, rows (A, 2) and (B, 3)
        /// give "A 2개, B 3개".
        /// </summary>
        private static string GetProdCollect(string _sInvoiceNum)
        {
            string sResult = string.Empty;

            double dProdQnt = 0;		//품목수
            double dProdTotal = 0;		//총수량

            try
            {
                string sDetail = string.Empty;
                string sSql = string.Empty;
                DataTable dt = null;

                sSql = "SELECT d.midx, d.pcode, d.pname, d.pnorm, p.color_name, d.qty";
                sSql += " FROM sale_d AS d";
                sSql += " INNER JOIN product_m AS p ON d.pcode = p.code";
                sSql += " WHERE";
                sSql += " d.invoiceno_det_moto = '" + (_sInvoiceNum ?? "").Replace("'", "''") + "'";
                sSql += " ORDER BY d.seq";

                dt = GVar.Db.GetDataTable(sSql, true, true);
                if (dt == null)
                    return sResult;
                if (dt.Rows.Count == 0)
                    return sResult;


                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    sDetail = "";
                    DataRow row = dt.Rows[i];

                    // The first row gets no prefix and each later row gets ", ", so the result
                    // never starts with a separator.
                    if (sResult == "")
                        sDetail = row["pname"].ToString();
                    else
                        sDetail = ", " + row["pname"].ToString();
                    sDetail = sDetail + " " + row["qty"].ToString() + "개";
                    sResult = sResult + sDetail;

                    // A non-numeric qty throws here, and the catch below returns an empty string,
                    // discarding the names gathered so far.
                    dProdTotal = dProdTotal + Double.Parse(row["qty"].ToString());
                    dProdQnt++;
                }
            }
            catch
            {
                return "";
            }
            return sResult;
        }


    }
}
