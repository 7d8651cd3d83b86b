/*
 * Lays out an RCPT_A style receipt, either into the preview window's document or, when
 * m_bContorlCodePrint is set, as text lines sent through ModSerialPrint. The driver walks
 * m_printDataList and gives each PrintData its own page in window mode, or its own
 * PrintInit/PrintEnd bracket in serial mode. For each item it calls the header, then the product
 * section, then the amount section unless m_stockMove is set, in that order. The header writes
 * sender and customer details, the deal date and number, and the column captions. In window mode
 * it leaves the Y of the caption line in m_dRCPTProductY.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Media;

namespace J3Main.BaseClasses {
    public partial class ReceiptPrint {

        /// <summary>
        /// 프린트 실행부 RCPT_A 유형 출력으로한다.
        /// </summary>
        /// <param name="_win">미리보기 윈도우</param>
        /// <param name="_isDrawForm">양식 인쇄여부(미리보기시 true, 프린트시 false)</param>
        private void ReceiptPrintRCPT_A(PrintPreviewWindow _win = null, bool _isDrawForm = true) {
            // Window mode only: the form-background flag and the page count are set and the
            // document is initialized before any page is drawn. _win defaults to null, so window
            // mode needs a window passed in; serial mode never touches it in this method or the
            // header.
            if(!m_bContorlCodePrint) {
                _win.m_bPrintBack = _isDrawForm;
                _win.m_PageCount = this.m_totalPageCount;
                _win.InitializeDocument();
            }
              
            int n = 0;
            // n counts window-mode pages only, so the first PrintData draws on page 0, the second
            // on page 1, and so on. In serial mode n stays 0.
            foreach(PrintData _data in m_printDataList) {   // 1매의 용지에 여러개의 모델을 출력하기 위함
                if(!m_bContorlCodePrint) {
                    // The canvas is cleared and the document moved to page n before drawing, so
                    // each PrintData starts on an empty page.
                    _win.pageCanvas.Children.Clear();

                    _win.Document.CurrentPageIndex = n;
                    var _page = _win.Document.CurrentPage;
                }
                // Copying the notice into the shared options before drawing lets each PrintData
                // carry its own notice and colour. After the loop, the options keep the last
                // item's values.
                if (this.m_receiptOptions.IsAskPrintNotice)
                {
                    this.m_receiptOptions.Notice = _data.Notice;
                    this.m_receiptOptions.NoticeColor = _data.NoticeColor;
                }
                if (m_bContorlCodePrint) {
                    // In serial mode, every PrintData is sent between PrintInit and the matching
                    // PrintEnd at the end of the loop body.
                    ModSerialPrint.PrintInit(); // 강제 줄 바꿈 문제 해결
                }
                this.ReceiptPrintRCPT_A_Form_Header(_win, _data);   // 거래명세서 양식 출력
                // The trailing zeros pass a model index that stays fixed because one model prints
                // per page.
                ReceiptPrintRCPT_A_Product(_win, _data, 0, 0); // 페이지마다 1개의 모델이 출력된다고 했을 때의 모델 인덱스(사용안함, 페이지 당 1개의 모델만 출력 가능하기 때문)

                if(!m_stockMove) {
                    // When m_stockMove is set, the amount section is skipped and only the header
                    // and products print.
                    ReceiptPrintRCPT_A_Bottom(_win, _data, 0);  // 금액 정산부
                }

                if (m_bContorlCodePrint) { // 강제 줄 바꿈
                    ModSerialPrint.PrintEnd();
                } else {
                    n++;
                }
            }

            if(!m_bContorlCodePrint) {
                // Pages are rendered once, after every PrintData has been laid out.
                _win.DrawPage(); // 최종 프린트 발행!
            }
        }
        /// <summary>
        /// RCPT_A 유형 출력 Form Header
        /// </summary>
        /// <param name="_win">미리보기 윈도우</param>
        /// <param name="_data">출력 정보</param>
        private void ReceiptPrintRCPT_A_Form_Header(PrintPreviewWindow _win, PrintData _data) {
            Color fontColor = Colors.Black;

            // DealdateTo needs at least 10 characters. The first ten, in YYYY-MM-DD form, become
            // YYYY.MM.DD, and anything after them is dropped.
            string strdealdateto = _data.DealdateTo.Substring(0, 10).Replace("-", ".");

            string strdealnumto = string.Empty;
            // The deal number drops its first six characters and puts a dash after the next four,
            // so "123456789012" becomes "7890-12". It needs at least 10 characters; an empty value
            // leaves the number blank.
            if(_data.DealnumTo != string.Empty) {
                // YYYYMMDD4444(번호)
                strdealnumto = _data.DealnumTo.Substring(6);
                strdealnumto = strdealnumto.Substring(0, 4) + "-" + strdealnumto.Substring(4, strdealnumto.Length - 4);
            }

            // The header starts at marginX with a top offset of 5, unlike the 13/25 origin of the
            // A4 bottom section.
            double x = this.m_receiptOptions.marginX;
            double y = 5 + this.m_receiptOptions.marginY;

            FromInfo fromInfo = _data.From;

            ToInfo toInfo = _data.To;

            bool _isBold = this.m_receiptOptions.IsPrintRcptBold;

            // IsCustAbbreviation1 switches the customer label from the full company name to its
            // alias, in both output modes.
            string _printToName = this.m_receiptOptions.IsCustAbbreviation1 ? toInfo.CompAlias : toInfo.CompName;

            // Window mode draws everything in this block and returns before the serial code below
            // runs.
            if(!m_bContorlCodePrint) {
                _win.Document.AddBorder(_win.Border(1 + x, y, 70, 10, this.m_receiptOptions.ReceiptTypeTitle, fontColor, 14, TextAlignment.Center, _isBold, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                // Sender lines step down 5 units from y. Names and addresses pass through
                // KorPad_8cm with width 36, while the registration number prints unpadded.
                _win.Document.AddText(_win.Text(1 + x, 10 + y, "*상    호: " + this.KorPad_8cm(fromInfo.CompName, 36, false), fontColor, 12, _isBold, ""));
                _win.Document.AddText(_win.Text(1 + x, 15 + y, "*주    소: " + this.KorPad_8cm(fromInfo.AddrM, 36, false), fontColor, 12, _isBold, ""));
                _win.Document.AddText(_win.Text(1 + x, 20 + y, "           " + this.KorPad_8cm(fromInfo.AddrD, 36, false), fontColor, 12, _isBold, ""));
                _win.Document.AddText(_win.Text(1 + x, 25 + y, "*등록번호: " + fromInfo.CompSn, fontColor, 12, _isBold, ""));
                _win.Document.AddText(_win.Text(1 + x, 30 + y, "*대 표 자: " + this.KorPad_8cm(fromInfo.CeoName, 36, false), fontColor, 12, _isBold, ""));
                // PrintFromTel picks the pair of contact lines at offsets 34 and 38: 0 gives phone
                // and fax, 1 phone and mobile, 2 mobile and fax, and 3 a contact person chosen by
                // PrintCharge. Any other value of either setting draws no contact lines.
                if(this.m_receiptOptions.IsPrintFromTel) {
                    if(this.m_receiptOptions.PrintFromTel == 0) {  // 전화
                        _win.Document.AddText(_win.Text(1 + x, 34 + y, "*전화번호: " + fromInfo.Telno, fontColor, 12, _isBold, ""));
                        _win.Document.AddText(_win.Text(1 + x, 38 + y, "*팩스번호: " + fromInfo.Faxno, fontColor, 12, _isBold, ""));
                    } else if(this.m_receiptOptions.PrintFromTel == 1) {  // 휴대전화
                        _win.Document.AddText(_win.Text(1 + x, 34 + y, "*전화번호: " + fromInfo.Telno, fontColor, 12, _isBold, ""));
                        _win.Document.AddText(_win.Text(1 + x, 38 + y, "*휴대전화: " + fromInfo.Hpno, fontColor, 12, _isBold, ""));
                    } else if(this.m_receiptOptions.PrintFromTel == 2) {  // 팩스
                        _win.Document.AddText(_win.Text(1 + x, 34 + y, "*휴대전화: " + fromInfo.Hpno, fontColor, 12, _isBold, ""));
                        _win.Document.AddText(_win.Text(1 + x, 38 + y, "*팩스번호: " + fromInfo.Faxno, fontColor, 12, _isBold, ""));
                    } else if(this.m_receiptOptions.PrintFromTel == 3) {  // 담당자
                        switch(this.m_receiptOptions.PrintCharge) {
                            case 0 :  // 거래처 담당자
                                _win.Document.AddText(_win.Text(1 + x, 34 + y, "*담당자: " + fromInfo.Charge_name, fontColor, 12, _isBold, ""));
                                _win.Document.AddText(_win.Text(1 + x, 38 + y, "*휴대전화: " + fromInfo.Charge_hp_no, fontColor, 12, _isBold, ""));
                                break;
                            case 1 :  // 입력자
                                _win.Document.AddText(_win.Text(1 + x, 34 + y, "*담당자: " + fromInfo.Creator_name, fontColor, 12, _isBold, ""));
                                _win.Document.AddText(_win.Text(1 + x, 38 + y, "*휴대전화: " + fromInfo.Creator_hp_no, fontColor, 12, _isBold, ""));
                                break;
                        }
                    }
                } else {
                    // Without the from-phone option, a single phone line sits at offset 35.
                    _win.Document.AddText(_win.Text(1 + x, 35 + y, "*전화번호: " + fromInfo.Telno, fontColor, 12, _isBold, ""));
                }

                // cmbcust is a field re-read from the form config on each call and defaults to 1.
                // int.Parse throws if the stored value is not an integer.
                cmbcust = int.Parse(m_cfgForm.GetValue("거래처코드", "1"));
                // With the customer-code option on, cmbcust 0 prints Code1 in brackets. Any other
                // value prints Code2, but only when Code2 is not empty; otherwise the name prints
                // alone.
                if (this.m_receiptOptions.IsPrintCustCode2 && cmbcust == 0) {                
                    _win.Document.AddText(_win.Text(1 + x, 42 + y, "*거 래 처: (" + this.KorPad_8cm(toInfo.Code1, 6, false) + ")  " + this.KorPad(_printToName, 30, false), fontColor, 14, _isBold, ""));
                } else if (this.m_receiptOptions.IsPrintCustCode2 && cmbcust != 0 && toInfo.Code2 != string.Empty) {
                    _win.Document.AddText(_win.Text(1 + x, 42 + y, "*거 래 처: (" + this.KorPad_8cm(toInfo.Code2, 6, false) + ")  " + this.KorPad(_printToName, 30, false), fontColor, 14, _isBold, ""));
                } else {
                    _win.Document.AddText(_win.Text(1 + x, 42 + y, "*거 래 처: " + this.KorPad_8cm(_printToName, 30, false), fontColor, 14, _isBold, ""));
                }
                // The customer-phone option shifts the deal line down. With it, the date line is
                // at 54 and the separator at 60; without it, they are at 49 and 54.
                if(this.m_receiptOptions.IsPrintToTel) {
                    if(this.m_receiptOptions.PrintToTel == 0) {  // 전화
                        _win.Document.AddText(_win.Text(1 + x, 46 + y, "*전화번호: " + toInfo.Telno, fontColor, 12, _isBold, ""));
                        _win.Document.AddText(_win.Text(1 + x, 50 + y, "*팩스번호: " + toInfo.Faxno, fontColor, 12, _isBold, ""));
                    } else if(this.m_receiptOptions.PrintToTel == 1) {  // 휴대전화
                        _win.Document.AddText(_win.Text(1 + x, 46 + y, "*전화번호: " + toInfo.Telno, fontColor, 12, _isBold, ""));
                        _win.Document.AddText(_win.Text(1 + x, 50 + y, "*휴대전화: " + toInfo.Hpno, fontColor, 12, _isBold, ""));
                    } else if(this.m_receiptOptions.PrintToTel == 2) {  // 팩스
                        _win.Document.AddText(_win.Text(1 + x, 46 + y, "*휴대전화: " + toInfo.Hpno, fontColor, 12, _isBold, ""));
                        _win.Document.AddText(_win.Text(1 + x, 50 + y, "*팩스번호: " + toInfo.Faxno, fontColor, 12, _isBold, ""));
                    }
                    _win.Document.AddText(_win.Text(1 + x, 54 + y, "*거래일자: " + strdealdateto + " *거래번호: " + strdealnumto, fontColor, 12, _isBold, ""));
                    _win.Document.AddText(_win.Text(1 + x, 60 + y, "-----------------------------------------------", fontColor, 13, _isBold, ""));
                } else {
                    _win.Document.AddText(_win.Text(1 + x, 49 + y, "*거래일자: " + strdealdateto + " *거래번호: " + strdealnumto, fontColor, 12, _isBold, ""));
                    _win.Document.AddText(_win.Text(1 + x, 54 + y, "--------------------------------------------------", fontColor, 13, _isBold, ""));
                }

                // Column captions are bordered boxes on one row at 56 + y, running left to right
                // from x offset 2 to 56.
                _win.Document.AddBorder(_win.Border(2 + x, 56 + y, 25, 8.5, "상품명", fontColor, 12,
                    TextAlignment.Left, _isBold, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                _win.Document.AddBorder(_win.Border(22 + x, 56 + y, 18, 8.5, "수량", fontColor, 12,
                    TextAlignment.Center, _isBold, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                _win.Document.AddBorder(_win.Border(30 + x, 56 + y, 18, 8.5, "단위", fontColor, 12,
                    TextAlignment.Center, _isBold, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                _win.Document.AddBorder(_win.Border(40 + x, 56 + y, 20, 8.5, "단가", fontColor, 12,
                    TextAlignment.Center, _isBold, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                _win.Document.AddBorder(_win.Border(56 + x, 56 + y, 20, 8.5, "금액", fontColor, 12,
                    TextAlignment.Center, _isBold, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0"));
                _win.Document.AddText(_win.Text(1 + x, 61 + y, "--------------------------------------------------", fontColor, 13, _isBold, ""));
                // m_dRCPTProductY is a field, so the Y of the line below the captions outlives
                // this call. The return keeps the serial code from running in window mode.
                m_dRCPTProductY = 61 + y;
                return;
            }

            // 시리얼 프린터 출력
            string strLine = this.m_receiptOptions.ReceiptTypeTitle;
            // Serial output makes one PrintDrawText call per line. Only the title passes true for
            // the first two flags.
            ModSerialPrint.PrintDrawText(strLine, true, true, true);
            ModSerialPrint.PrintDrawText(" ", false, false, true);
            strLine = "*상    호: " + this.KorPad_8cm(fromInfo.CompName, 30, false);
            ModSerialPrint.PrintDrawText(strLine, false, false, true);

            // The address joins the main and detail parts with a space.
            string strAddress = fromInfo.AddrM + " " + fromInfo.AddrD;
            if(strAddress.Equals(string.Empty)) {
                strLine = "*주    소: ";
            } else {
                strLine = "*주    소: " + this.KorPad_8cm(strAddress, 30, false);
                // When the address exceeds 30 bytes in the default encoding, its first 30 bytes
                // are decoded to find how many characters they cover. The rest of the address is
                // then appended after 12 spaces within the same line string. For a 40-character
                // ASCII address, the first part covers 30 characters and characters 30 to 39
                // follow the spaces.
                if(Encoding.Default.GetBytes(strAddress).Length > 30) {
                    string strFirstLine = string.Empty;
                    byte[] addressBytes = Encoding.Default.GetBytes(strAddress);
                    strFirstLine += Encoding.Default.GetString(addressBytes, 0, 30);
                    strLine = strLine + "            " + this.KorPad_8cm(strAddress.Substring(strFirstLine.Length, strAddress.Length - strFirstLine.Length), 30, false);
                }
            }
            ModSerialPrint.PrintDrawText(strLine, false, false, true);
            strLine = "*등록번호: " + fromInfo.CompSn;
            ModSerialPrint.PrintDrawText(strLine, false, false, true);
            strLine = "*대 표 자: " + fromInfo.CeoName;
            ModSerialPrint.PrintDrawText(strLine, false, false, true);

            // The contact choices mirror the window layout, except that the contact-person case
            // labels its number 전화번호 rather than 휴대전화.
            if(this.m_receiptOptions.IsPrintFromTel) {
                if(this.m_receiptOptions.PrintFromTel == 0) {  // 전화
                    strLine = "*전화번호: " + fromInfo.Telno;
                    ModSerialPrint.PrintDrawText(strLine, false, false, true);
                    strLine = "*팩스번호: " + fromInfo.Faxno;
                    ModSerialPrint.PrintDrawText(strLine, false, false, true);
                } else if(this.m_receiptOptions.PrintFromTel == 1) {  // 휴대전화
                    strLine = "*전화번호: " + fromInfo.Telno;
                    ModSerialPrint.PrintDrawText(strLine, false, false, true);
                    strLine = "*휴대전화: " + fromInfo.Hpno;
                    ModSerialPrint.PrintDrawText(strLine, false, false, true);
                } else if(this.m_receiptOptions.PrintFromTel == 2) {  // 팩스
                    strLine = "*휴대전화: " + fromInfo.Hpno;
                    ModSerialPrint.PrintDrawText(strLine, false, false, true);
                    strLine = "*팩스번호: " + fromInfo.Faxno;
                    ModSerialPrint.PrintDrawText(strLine, false, false, true);
                } else if(this.m_receiptOptions.PrintFromTel == 3) {  // 담당자
                    switch(this.m_receiptOptions.PrintCharge) {
                        case 0 :  // 거래처 담당자
                            strLine = "*담당자: " + fromInfo.Charge_name;
                            ModSerialPrint.PrintDrawText(strLine, false, false, true);
                            strLine = "*전화번호: " + fromInfo.Charge_hp_no;
                            ModSerialPrint.PrintDrawText(strLine, false, false, true);
                            break;
                        case 1 :  // 입력자
                            strLine = "*담당자: " + fromInfo.Creator_name;
                            ModSerialPrint.PrintDrawText(strLine, false, false, true);
                            strLine = "*전화번호: " + fromInfo.Creator_hp_no;
                            ModSerialPrint.PrintDrawText(strLine, false, false, true);
                            break;
                    }
                }
            } else {
                strLine = "*전화번호: " + fromInfo.Telno;
                ModSerialPrint.PrintDrawText(strLine, false, false, true);
            }

            // The serial customer line carries the name only; the customer-code options apply to
            // the window layout alone.
            strLine = "*거 래 처: " + _printToName;
            ModSerialPrint.PrintDrawText(strLine, false, false, true);
            if(this.m_receiptOptions.IsPrintToTel) {
                if(this.m_receiptOptions.PrintToTel == 0) {  // 전화
                    strLine = "*전화번호: " + toInfo.Telno;
                    ModSerialPrint.PrintDrawText(strLine, false, false, true);
                    strLine = "*팩스번호: " + toInfo.Faxno;
                    ModSerialPrint.PrintDrawText(strLine, false, false, true);
                } else if(this.m_receiptOptions.PrintToTel == 1) {  // 휴대전화
                    strLine = "*전화번호: " + toInfo.Telno;
                    ModSerialPrint.PrintDrawText(strLine, false, false, true);
                    strLine = "*휴대전화: " + toInfo.Hpno;
                    ModSerialPrint.PrintDrawText(strLine, false, false, true);
                } else if(this.m_receiptOptions.PrintToTel == 2) {  // 팩스
                    strLine = "*휴대전화: " + toInfo.Hpno;
                    ModSerialPrint.PrintDrawText(strLine, false, false, true);
                    strLine = "*팩스번호: " + toInfo.Faxno;
                    ModSerialPrint.PrintDrawText(strLine, false, false, true);
                }
            }
            strLine = "*거래일자: " + strdealdateto + " *거래번호: " + strdealnumto;
            ModSerialPrint.PrintDrawText(strLine, false, false, true);
            strLine = "------------------------------------------";
            ModSerialPrint.PrintDrawText(strLine, false, false, true);

            // The unit-price caption appears only when price printing is on and, in buy mode, only
            // when the user may see buy prices.
            bool isShowPrice = this.m_receiptOptions.IsPrintPrice && (IsBizMode != BizMode.BUY || GVar.Auth.IsShowBuyPrice);
            // IsTwoLn selects caption widths 10, 10, 8 and 10; otherwise the widths are 14, 5, 8
            // and 11, with 금액 appended unpadded. A hidden unit or price caption is replaced by an
            // empty string passed to KorPad_8cm with the same width, so the width arguments do not
            // change whether or not the caption shows.
            if(this.m_receiptOptions.IsTwoLn) {
                strLine = this.KorPad_8cm("상품명", 10, false);
                strLine += this.KorPad_8cm("수량", 10, false);
                if(this.m_receiptOptions.IsPrintUnit_Recipt) {
                    strLine += this.KorPad_8cm("단위", 8, false);
                } else {
                    strLine += this.KorPad_8cm("", 8, false);
                }
                if(isShowPrice) {
                    strLine += this.KorPad_8cm("단가", 10, false);
                } else {
                    strLine += this.KorPad_8cm("", 10, false);
                }
                strLine += "금액";
            } else {
                strLine = this.KorPad_8cm("상품명", 14, false);
                strLine += this.KorPad_8cm("수량", 5, false);
                if(this.m_receiptOptions.IsPrintUnit_Recipt) {
                    strLine += this.KorPad_8cm("단위", 8, false);
                } else {
                    strLine += this.KorPad_8cm("", 8, false);
                }
                if(isShowPrice) {
                    strLine += this.KorPad_8cm("단가", 11, false);
                } else {
                    strLine += this.KorPad_8cm("", 11, false);
                }
                strLine += "금액";
            }
            ModSerialPrint.PrintDrawText(strLine, false, false, true);
            strLine = "------------------------------------------";
            ModSerialPrint.PrintDrawText(strLine, false, false, true);
        }
    }
}
