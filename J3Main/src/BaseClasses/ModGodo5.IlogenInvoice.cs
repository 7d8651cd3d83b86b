/*
 * Builds printable courier waybill pages in a PrintPreviewWindow, one page per DataTable row.
 * IlogenInvoicePrint makes sure a BarcodeImages folder exists under the application base directory
 * and sizes the window's document to the row count. For each row it clears the canvas, selects the
 * page, hands the row to PrintInvoice_A or PrintInvoice_B depending on a config value, then calls
 * DrawPage. PrintInvoice_A saves the invoice number as a PNG barcode in that folder and places the
 * PNG and the row's fields as positioned borders, all offset by printer margin settings. Sender
 * names and phones, and the _Real receiver ones, go through MaskName and MaskPhone according to
 * config flags; the remaining private helpers mask phone or ID strings, look up a receiver
 * region-code table and turn a goods amount into a banded display code.
 */
using DevExpress.Xpf.Printing;
using MjWpfForms;
using System;
using System.Data;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using J3Main.BaseClasses.Report;
using J3Main.Properties;

namespace J3Main.BaseClasses
{
    public static partial class ModGodo5
    {

        #region <<< 일로젠 운송장  Functions >>>

        /// <summary>
        /// 일로젠 전화번호/주민번호의 일부를 * 로 가려서 반환합니다.
        /// </summary>
        /// <param name="_iType">1:전화번호, 2:주민번호</param>
        /// <param name="_sTemp"></param>
        /// <returns></returns>
        private static string IlogenAsterisk(int _iType, string _sTemp)
        {
            string[] nTemp = new string[3];
            string sResult = string.Empty;

            switch (_iType)
            {
                // The kept prefix grows with length and the rest becomes stars: 2 chars keep 1 and
                // add 1 star, 3 keep 2 and add 1, 4 keep 2 and add 2, 5 keep 3 and add 2. A single
                // character, or an empty string, gives an empty result.
                case 1: //전화번호
                    if (_sTemp != "")
                    {
                        int nKeta = _sTemp.Length;

                        switch (nKeta)
                        {
                            case 2: sResult = _sTemp.Substring(0, 1) + "*"; break;
                            case 3: sResult = _sTemp.Substring(0, 2) + "*"; break;
                            case 4: sResult = _sTemp.Substring(0, 2) + "**"; break;
                            case 5: sResult = _sTemp.Substring(0, 3) + "**"; break;
                        }
                        // Longer values keep the first four characters and star every remaining
                        // one, e.g. an 11-character value keeps 4 characters and gets 7 asterisks.
                        if (nKeta > 5)
                        {
                            sResult = _sTemp.Substring(0, 4);
                            for (int i = 0; i < nKeta - 4; i++)
                            {
                                sResult += "*";
                            }
                        }
                    }
                    break;

                case 2: //주민번호
                    nTemp = new string[3];
                    if (_sTemp != "")
                    {
                        // Splits on hyphens first; with no hyphen the whole value is one part, so
                        // it retries on a space.
                        nTemp = _sTemp.Split('-'); //-을 기준으로 분리
                        if (nTemp.Length == 1) { nTemp = _sTemp.Split(' '); }   //Length가 1이라야 함, ' '로 나누는 것은 DataTable 관련 파싱 될 때
                        // Only the first two parts are kept and the rest is replaced with ****. A
                        // value with fewer than two parts makes nTemp[1] throw, and the catch
                        // turns that into an empty result.
                        try
                        {
                            //뒷자리는 * 처리
                            if (nTemp.Length != 0) { sResult = nTemp[0] + "-" + nTemp[1] + "-" + "****"; }
                        }
                        catch (Exception ex) { sResult = ""; }
                    }
                    break;
            }

            // Any _iType other than 1 or 2 returns the empty string.
            return sResult;
        }

        /// <summary>
        /// 일로젠 받는사람 지역코드를 반환합니다.
        /// </summary>
        /// <param name="_sTemp"></param>
        /// <returns></returns>
        private static System.Data.DataTable IlogenRcvDivcd(string _sTemp)
        {
            DataTable dt = null;

            // Empty input skips the lookup and returns null, and any exception from the lookup
            // also yields null, so callers must check for null rather than expect an empty table.
            try
            {
                if (_sTemp != "")
                {
                    String sRcvAdr2 = _sTemp;
                    // The result table arrives through the out parameter; whatever that call
                    // leaves in dt is returned as is.
                    ModIlogen.W_CSharp_NTx_Get_RcvDivCd(sRcvAdr2, out dt);
                }
            }
            catch
            {
                dt = null;
            }

            return dt;
        }

        /// <summary>
        /// 일로젠 물품가액에 따른 Display 변환(소비자단가, V0)함수
        /// </summary>
        /// <param name="_sTemp">소비자 단가</param>
        /// <returns></returns>
        private static string IlogenGetFreigth(string _sTemp)
        {
            double nGoodsAmt = 0;
            string sResult   = string.Empty;

            nGoodsAmt = GMod.ConvertToDouble(_sTemp);

            // Amounts from 1600 to 4999 map to a band letter A–E followed by the second character
            // of the number's string form, e.g. 1800 gives "(A)8" and 3500 gives "(D)5"; exactly
            // 5000 gives "(F)0".
            if (nGoodsAmt >= 1600 && nGoodsAmt < 2000) { sResult = "(A)" + nGoodsAmt.ToString().Substring(1, 1); }
            else if (nGoodsAmt >= 2000 && nGoodsAmt < 2500) { sResult = "(B)" + nGoodsAmt.ToString().Substring(1, 1); }
            else if (nGoodsAmt >= 2500 && nGoodsAmt < 3000) { sResult = "(C)" + nGoodsAmt.ToString().Substring(1, 1); }
            else if (nGoodsAmt >= 3000 && nGoodsAmt < 4000) { sResult = "(D)" + nGoodsAmt.ToString().Substring(1, 1); }
            else if (nGoodsAmt >= 4000 && nGoodsAmt < 5000) { sResult = "(E)" + nGoodsAmt.ToString().Substring(1, 1); }
            else if (nGoodsAmt == 5000) { sResult = "(F)" + nGoodsAmt.ToString().Substring(1, 1); }
            else if (nGoodsAmt > 5000) { sResult = nGoodsAmt.ToString(); }

            // Amounts above 5000 return the plain number, and anything below 1600 returns an empty
            // string.
            return sResult;
        }


        public static void IlogenInvoicePrint(PrintPreviewWindow _wnd, System.Data.DataTable _dtTable)
        {
            String sPath_Root = string.Empty;

            // PrintInvoice_A later writes barcode PNGs into this same folder, so the folder has to
            // exist before any page is laid out.
            sPath_Root = System.AppDomain.CurrentDomain.BaseDirectory + "BarcodeImages" + @"\";
            try
            {
                System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(sPath_Root);
                // A folder that already exists is left in place. A failure is only written to the
                // console and printing continues, leaving the later PNG export to fail on its own.
                di.Create();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            // The page count must be set before InitializeDocument, and the loop is bounded by it;
            // an empty table produces no pages.
            _wnd.m_PageCount = _dtTable.Rows.Count;
            _wnd.InitializeDocument();
            for (int i = 0; i < _wnd.m_PageCount; i++)
            {
                // The canvas is cleared before each row so every page is drawn from an empty
                // canvas.
                _wnd.pageCanvas.Children.Clear();
                _wnd.Document.CurrentPageIndex = i; 

                Page pi = _wnd.Document.CurrentPage; 

                // Only the exact string "0" selects layout A; the default "1" or any other value
                // uses PrintInvoice_B.
                if (GVar.ConfigDB.GetValue("로젠택배송장양식", "1") == "0") {
                    PrintInvoice_A(_wnd, _dtTable.Rows[i]);
                }
                else {
                    PrintInvoice_B(_wnd, _dtTable.Rows[i]);
                }
                // DrawPage runs after all of the row's borders are added to the current page.
                _wnd.DrawPage(); 
            }
        }


        /// <summary>
        /// Lays out one waybill for one row. Every Border call takes x, y, width and height offset
        /// by the margins, then the content, colour, font size, alignment and flags, so moving a
        /// field means editing its numbers here.
        /// </summary>
        private static void PrintInvoice_A(PrintPreviewWindow _wnd, DataRow _nRow)
        {
            string tmp = string.Empty;
            string tmp2 = string.Empty;

            string sPath_Root = string.Empty;
            string sFontFamily = string.Empty;

            double nPL = 0; //left margin
            double nPU = 0; //up margin


            #region <<< 부착용 송장출력 양식 >>>
            #region <<< 상품명 집합 >>>
            String sProdCollective = string.Empty;
            String sInvoices = string.Empty;
            String sProdNames = string.Empty;
            String sQtys = string.Empty;
            String sProdExtra = string.Empty;
            // With the addon enabled, GetProdCollective also returns the invoice list, names,
            // quantities and extras through out parameters.
            if (GVar.ConfigDB.AddonAllalor)
            {
                sProdCollective = ModGodo5.GetProdCollective(_nRow["invoice"].ToString(), out sInvoices, out sProdNames, out sQtys, out sProdExtra); //상품명 집합, 앞에 상품이 1개일 때 반환 포맷
            }
            // For these four database users the product text is replaced by GetProdCollect,
            // overwriting any value set just above.
            if (GVar.Db.DbUser == "user_alpha" || GVar.Db.DbUser == "user_beta" || GVar.Db.DbUser == "user_gamma" || GVar.Db.DbUser == "user_delta")
            {
                sProdCollective = ModGodo5.GetProdCollect(_nRow["invoice"].ToString());
            }
            #endregion

            #region <<< 출력 항목 노출 여부 >>>
            // Each flag starts true and is cleared when its config key is exactly "True" (default
            // "False"). The flags are passed to MaskName and MaskPhone for the sender fields and
            // the _Real receiver fields only.
            bool bVisible_RcvCustNm_Real = true;
            bool bVisible_RcvHandNo_Real = true;
            bool bVisible_SndCustNm_Real = true;
            bool bVisible_SndHandNo_Real = true;


            // 원본을 노출할 여부를 Config에 따라 재정의
            if (GVar.ConfigDB.GetValue("로젠택배_원본표시_수하인명", "False") == "True") { bVisible_RcvCustNm_Real = false; }
            if (GVar.ConfigDB.GetValue("로젠택배_원본표시_수하인연락처", "False") == "True") { bVisible_RcvHandNo_Real = false; }
            if (GVar.ConfigDB.GetValue("로젠택배_원본표시_송하인명", "False") == "True") { bVisible_SndCustNm_Real = false; }
            if (GVar.ConfigDB.GetValue("로젠택배_원본표시_송하인연락처", "False") == "True") { bVisible_SndHandNo_Real = false; }
            #endregion

            // One font family and colour are shared by every border on the page.
            sFontFamily = "HY견고딕";
            Color cColor = Colors.Black;
            // The margins from user settings are added to every x and y coordinate below, so they
            // shift the whole layout together.
            nPL = nPL + GMod.ConvertToDouble(Settings.Default.Printer_Invoice_LeftMargin); //LeftMargin 설정
            nPU = nPU + GMod.ConvertToDouble(Settings.Default.Printer_Invoice_UpMargin);   //UpMargin 설정

            #region <<< 바코드 출력1-1 >>>
            //Bracket Tag 검출 시 포맷 오류 발생으로 바코드로 대체코딩 진행
            string sInvoiceSql = _nRow["invoice"].ToString().Replace("'", "''");
            // Single quotes in the invoice are doubled so it can sit inside the SQL string
            // literal. The query returns one row (num 1) holding the invoice both as the name and
            // as the barcode value.
            BarCodePrint_Receipt BCR = new BarCodePrint_Receipt(GVar.Db.GetDataTable("SELECT 1 as num, '" + sInvoiceSql + "' as name_1, '" + sInvoiceSql + "' as pce_bcode_1 FROM dual", true, false), 0);
            sPath_Root = System.AppDomain.CurrentDomain.BaseDirectory + "BarcodeImages" + @"\";
            // The file name uses the unescaped invoice, so each invoice overwrites its own PNG on
            // reprint.
            sPath_Root = sPath_Root + _nRow["invoice"].ToString() + ".png";

            // The PNG must be written here, before the Border calls below that receive sPath_Root
            // as their content.
            BCR.ExportToImage(sPath_Root);
            #endregion

            #region <<< 1행 >>>
            tmp = _nRow["invoice"].ToString();
            // An 11-character invoice is split 3-4-4, e.g. "12345678901" becomes "123-4567-8901";
            // other lengths are printed unchanged.
            if (tmp.Length == 11) { tmp = tmp.Substring(0, 3) + "-" + tmp.Substring(3, 4) + "-" + tmp.Substring(7, 4); }
            _wnd.Document.AddBorder(_wnd.Border(nPL + 3, nPU + 3, 40, 9, tmp, cColor, 14, TextAlignment.Left, true, false, false, true, true, sFontFamily, VerticalAlignment.Center));
            _wnd.Document.AddBorder(_wnd.Border(nPL + 60, nPU + 3, 25, 4, "접수일자 " + _nRow["takeDt"].ToString(), cColor, 8, TextAlignment.Left, true, false, false, true, true, sFontFamily, VerticalAlignment.Center));
            // This call passes the PNG path where the others pass text, with the flag after the
            // alignment set to true.
            _wnd.Document.AddBorder(_wnd.Border(nPL + 3, nPU + 11, 40, 22, sPath_Root, cColor, 40, TextAlignment.Center, true, true, false, true, true, sFontFamily, VerticalAlignment.Top, 1, 1));
            _wnd.Document.AddBorder(_wnd.Border(nPL + 46 , nPU + 10, 44, 25, _nRow["a3"].ToString(), cColor, 40, TextAlignment.Center, true, false, false, true, true, sFontFamily, VerticalAlignment.Top, 1, 2));

            //상품명
            if (GVar.Db.DbUser == "user_alpha" || GVar.Db.DbUser == "user_beta" || GVar.Db.DbUser == "user_gamma" || GVar.Db.DbUser == "user_delta")
            {
                // An empty collective result falls back to the row's goodsNm.
                if (sProdCollective == "")
                {
                    _wnd.Document.AddBorder(_wnd.Border(nPL + 3, nPU + 66, 85, 11, _nRow["goodsNm"].ToString(), cColor, 10, TextAlignment.Left, true, false, false, true, true, sFontFamily, VerticalAlignment.Top));
                }
                else
                {
                    _wnd.Document.AddBorder(_wnd.Border(nPL + 3, nPU + 66, 85, 11, sProdCollective, cColor, 10, TextAlignment.Left, true, false, false, true, true, sFontFamily, VerticalAlignment.Top));
                }
            }
            else
            {
                _wnd.Document.AddBorder(_wnd.Border(nPL + 3, nPU + 66, 85, 11, _nRow["goodsNm"].ToString(), cColor, 10, TextAlignment.Left, true, false, false, true, true, sFontFamily, VerticalAlignment.Top));
            }

            // The goods count is printed large (size 30), centred in its own box.
            _wnd.Document.AddBorder(_wnd.Border(nPL + 1, nPU + 77, 24, 10, _nRow["goodscnt"].ToString(), cColor, 30, TextAlignment.Center, true, false, false, true, true, sFontFamily, VerticalAlignment.Center));
            _wnd.Document.AddBorder(_wnd.Border(nPL + 70, nPU + 66, 19, 8, _nRow["freightcode"].ToString(), cColor, 10, TextAlignment.Left, true, false, false, true, true, sFontFamily, VerticalAlignment.Top));
            _wnd.Document.AddBorder(_wnd.Border(nPL + 3, nPU + 88, 44, 12, _nRow["salesnm"].ToString(), cColor, 20, TextAlignment.Left, true, false, false, true, true, sFontFamily, VerticalAlignment.Top, 1, 2));
            _wnd.Document.AddBorder(_wnd.Border(nPL + 48, nPU + 88, 40, 12, "[" + _nRow["a2"].ToString() + "]", cColor, 20, TextAlignment.Right, true, false, false, true, true, sFontFamily, VerticalAlignment.Top, 1, 2));
            #endregion

            #region <<< 2행 >>>
            // tmp2 keeps the formatted invoice because tmp is reused for other fields; it is drawn
            // again near the bottom of this section.
            tmp2 = _nRow["invoice"].ToString();
            if (tmp2.Length == 11) { tmp2 = tmp2.Substring(0, 3) + "-" + tmp2.Substring(3, 4) + "-" + tmp2.Substring(7, 4); }
            _wnd.Document.AddBorder(_wnd.Border(nPL + 90, nPU + 3, 40, 9, tmp2, cColor, 14, TextAlignment.Left, true, false, false, true, true, sFontFamily, VerticalAlignment.Center));

            _wnd.Document.AddBorder(_wnd.Border(nPL + 158, nPU + 3, 25, 4, "접수일자 " + _nRow["takeDt"].ToString(), cColor, 8, TextAlignment.Left, true, false, false, true, true, sFontFamily, VerticalAlignment.Center));
            _wnd.Document.AddBorder(_wnd.Border(nPL + 183, nPU + 3, 12, 4, "No. " + _nRow["takesn"].ToString(), cColor, 10, TextAlignment.Left, true, false, false, true, true, sFontFamily, VerticalAlignment.Center));

            tmp = string.Empty;
            // Sender contact priority: landline (sndTelNo), then mobile (sndHandNo), then the name
            // alone when both are empty.
            if (_nRow["sndTelNo"].ToString() != "")
            {
                tmp = MaskName(_nRow["sndCustNm"].ToString(), bVisible_SndCustNm_Real) + " " + MaskPhone(_nRow["sndTelNo"].ToString(), bVisible_SndHandNo_Real);
            }
            if (tmp == "" && _nRow["sndHandNo"].ToString() != "")
            {
                tmp = MaskName(_nRow["sndCustNm"].ToString(), bVisible_SndCustNm_Real) + " " + MaskPhone(_nRow["sndHandNo"].ToString(), bVisible_SndHandNo_Real);
            }
            if (tmp == "")
            {
                tmp = MaskName(_nRow["sndCustNm"].ToString(), bVisible_SndCustNm_Real);
            }
            // The two address lines follow on new lines, so the box holds three lines.
            tmp = tmp + "\n" + _nRow["sndCustAddr1"].ToString() + "\n" + _nRow["sndCustAddr2"].ToString();
            _wnd.Document.AddBorder(_wnd.Border(nPL + 6, nPU + 39, 82, 13, tmp, cColor, 11, TextAlignment.Left, true, false, false, true, true, sFontFamily, VerticalAlignment.Top));
            // The same sender block is placed a second time in the right-hand section.
            _wnd.Document.AddBorder(_wnd.Border(nPL + 94, nPU + 11, 100, 13, tmp, cColor, 11, TextAlignment.Left, true, false, false, true, true, sFontFamily, VerticalAlignment.Top));
            _wnd.Document.AddBorder(_wnd.Border(nPL + 94, nPU + 23, 60, 4, _nRow["freightcode"].ToString(), cColor, 8, TextAlignment.Left, true, false, false, true, true, sFontFamily, VerticalAlignment.Center));

            //상품명
            _wnd.Document.AddBorder(_wnd.Border(nPL + 158, nPU + 23, 37, 4, _nRow["goodsNm"].ToString(), cColor, 8, TextAlignment.Left, true, false, false, true, true, sFontFamily, VerticalAlignment.Center));

            tmp = string.Empty;
            // This receiver block uses rcvCustNm and its phones unmasked, with the same
            // landline-then-mobile fallback as the sender.
            if (_nRow["rcvTelNo"].ToString() != "")
            {
                tmp = _nRow["rcvCustNm"].ToString() + " " + _nRow["rcvTelNo"].ToString();
            }
            if (tmp == "" && _nRow["rcvHandNo"].ToString() != "")
            {
                tmp = _nRow["rcvCustNm"].ToString() + " " + _nRow["rcvHandNo"].ToString();
            }
            if (tmp == "")
            {
                tmp = _nRow["rcvCustNm"].ToString();
            }
            tmp = tmp + "\n" + _nRow["rcvCustAddr1"].ToString() + "\n" + _nRow["rcvCustAddr2"].ToString();
            _wnd.Document.AddBorder(_wnd.Border(nPL + 6, nPU + 52, 82, 13, tmp, cColor, 11, TextAlignment.Left, true, false, false, true, true, sFontFamily, VerticalAlignment.Top));
            // The receiver block is also drawn twice, once in each section.
            _wnd.Document.AddBorder(_wnd.Border(nPL + 94, nPU + 28, 100, 13, tmp, cColor, 11, TextAlignment.Left, true, false, false, true, true, sFontFamily, VerticalAlignment.Top));

            // The goods count is repeated at two spots in this section.
            _wnd.Document.AddBorder(_wnd.Border(nPL + 184, nPU + 11, 10, 3, _nRow["goodscnt"].ToString(), cColor, 15, TextAlignment.Center, true, false, false, false, true, sFontFamily, VerticalAlignment.Center, 1, 1.4));
            _wnd.Document.AddBorder(_wnd.Border(nPL + 138, nPU + 55, 10, 3, _nRow["goodscnt"].ToString(), cColor, 15, TextAlignment.Center, true, false, false, false, true, sFontFamily, VerticalAlignment.Center, 1, 1.4));
            _wnd.Document.AddBorder(_wnd.Border(nPL + 130, nPU + 4, 25, 6, sPath_Root, cColor, 20, TextAlignment.Center, true, true, false, true, true, sFontFamily, VerticalAlignment.Top, 1, 1));
            _wnd.Document.AddBorder(_wnd.Border(nPL + 95, nPU + 43, 20, 8, _nRow["freightcode"].ToString(), cColor, 12, TextAlignment.Left, true, false, false, true, true, sFontFamily, VerticalAlignment.Center));

            _wnd.Document.AddBorder(_wnd.Border(nPL + 110, nPU + 51, 30, 5, _nRow["goodsNm"].ToString(), cColor, 8, TextAlignment.Left, true, false, false, false, true, sFontFamily, VerticalAlignment.Center));
            // The barcode PNG is placed again, larger, in this section's lower right.
            _wnd.Document.AddBorder(_wnd.Border(nPL + 152, nPU + 40, 43, 20, sPath_Root, cColor, 40, TextAlignment.Center, true, true, false, true, true, sFontFamily, VerticalAlignment.Top, 1, 1));
            _wnd.Document.AddBorder(_wnd.Border(nPL + 170, nPU + 60, 25, 5, tmp2, cColor, 9, TextAlignment.Left, true, false, false, true, true, sFontFamily, VerticalAlignment.Center));
            _wnd.Document.AddBorder(_wnd.Border(nPL + 132, nPU + 63, 30, 8, _nRow["a3"].ToString(), cColor, 13, TextAlignment.Center, true, false, false, true, true, sFontFamily, VerticalAlignment.Top, 1.5, 2));
            _wnd.Document.AddBorder(_wnd.Border(nPL + 94, nPU + 56, 10, 5, _nRow["bran_cd"].ToString(), cColor, 12, TextAlignment.Left, true, false, false, true, true, sFontFamily, VerticalAlignment.Top, 1, 1.3));
            tmp = MaskName(_nRow["sndCustNm"].ToString(), bVisible_SndCustNm_Real);
            _wnd.Document.AddBorder(_wnd.Border(nPL + 101, nPU + 57, 36, 5, tmp, cColor, 11, TextAlignment.Left, true, false, false, false, true, sFontFamily, VerticalAlignment.Top));
            // The landline is preferred; the mobile is used only when sndTelNo is empty, and the
            // mobile flag controls masking for both.
            tmp = MaskPhone(_nRow["sndTelNo"].ToString() != "" ? _nRow["sndTelNo"].ToString() : _nRow["sndHandNo"].ToString(), bVisible_SndHandNo_Real);
            _wnd.Document.AddBorder(_wnd.Border(nPL + 94, nPU + 61, 44, 5, tmp, cColor, 11, TextAlignment.Left, true, false, false, false, true, sFontFamily, VerticalAlignment.Top));


            _wnd.Document.AddBorder(_wnd.Border(nPL + 94, nPU + 65, 46, 5.5, _nRow["sales_nm"].ToString(), cColor, 9, TextAlignment.Left, true, false, false, false, true, sFontFamily, VerticalAlignment.Top));
            tmp = string.Empty;
            // Unlike the earlier receiver block, this one reads the _Real columns and masks them
            // through the receiver flags.
            if (_nRow["rcvTelNo_Real"].ToString() != "")
            {
                tmp = MaskName(_nRow["rcvCustNm_Real"].ToString(), bVisible_RcvCustNm_Real) + " " + MaskPhone(_nRow["rcvTelNo_Real"].ToString(), bVisible_RcvHandNo_Real);
            }
            if (tmp == "" && _nRow["rcvHandNo_Real"].ToString() != "")
            {
                tmp = MaskName(_nRow["rcvCustNm_Real"].ToString(), bVisible_RcvCustNm_Real) + " " + MaskPhone(_nRow["rcvHandNo_Real"].ToString(), bVisible_RcvHandNo_Real);
            }
            if (tmp == "")
            {
                tmp = MaskName(_nRow["rcvCustNm_Real"].ToString(), bVisible_RcvCustNm_Real);
            }
            _wnd.Document.AddBorder(_wnd.Border(nPL + 94, nPU + 72, 100, 5, tmp, cColor, 11, TextAlignment.Left, true, false, false, false, true, sFontFamily, VerticalAlignment.Top));
            // The two address parts are joined with no separator, inside a 25-high box.
            _wnd.Document.AddBorder(_wnd.Border(nPL + 94, nPU + 76, 100, 25, _nRow["rcvCustAddr1"].ToString() + _nRow["rcvCustAddr2"].ToString(), cColor, 14, TextAlignment.Left, true, false, false, true, true, sFontFamily, VerticalAlignment.Top));

            tmp = string.Empty;
            // The raw invoice in brackets, with remarks appended after a space only when present.
            tmp = "[" + _nRow["invoice"].ToString() + "]";
            if (_nRow["remarks"].ToString() != "")
            {
                tmp = tmp + " " + _nRow["remarks"].ToString();
            }
            _wnd.Document.AddBorder(_wnd.Border(nPL + 94, nPU + 97, 100, 5, tmp, cColor, 10, TextAlignment.Left, true, false, false, false, true, sFontFamily, VerticalAlignment.Top));
            #endregion




            #endregion
        }
        #endregion
    }
}
