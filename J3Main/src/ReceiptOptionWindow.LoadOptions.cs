/*
 * Reads the receipt and statement printing options into this window's properties, mostly from the
 * form settings store m_cfgForm. Each read pairs a key with a default string and parses the result
 * to the property's type. For most options the same key and default are then handed to m_helper,
 * which loads the matching check box or combo box. A few values come from elsewhere: the language
 * and receipt printer from Settings.Default, per-office notices and addon flags from
 * GVar.ConfigDB, and the office seal path from the database. Two blocks also write keys back to
 * m_cfgForm.
 */
using J3Main.DbObject;
using J3Main.Properties;
using MjLib;
using MjWpfForms;
using System;
using System.Windows;
using System.Windows.Media;

namespace J3Main
{
    public partial class ReceiptOptionWindow
    {
        #region ### 로드 시 설정값 불러오기 ###
        /// <summary>
        /// Fills the properties in source order, and several later steps read values set earlier.
        /// IsLoginOffice and Office decide the seal office code, and IsPrintReceivable seeds the
        /// default of 전미수인쇄, so moving a block above the one it reads changes the result. The
        /// method sets Visibility and loads named controls such as chkPrintSeal, so it must run
        /// after those controls exist. Any stored text that int.Parse, double.Parse or bool.Parse
        /// cannot read throws out of the method, and every property after that point is left unset.
        /// </summary>
        public void LoadReceiptOptions()
        {
            //용지, 메일양식
            if (m_StockMove)
            {
                // m_StockMove selects between two key families. The keys ending in _출고명세표 hold the
                // paper and mail layout for that mode, and the plain 용지 and 메일양식 keys serve the
                // other case. Both paper keys fall back to 0.
                PrintPapaerType = int.Parse(m_cfgForm.GetValue("용지_출고명세표", 0.ToString()));
                // Only the mail layout default depends on the UI language. With exactly "ko-KR"
                // the default is 5, and any other value gives 16. The string comparison is ordinal
                // and case-sensitive, so "ko-kr" takes the 16 path.
                if (Settings.Default.Language == "ko-KR")
                {
                    EmailPapaerType = int.Parse(m_cfgForm.GetValue("메일양식_출고명세표", 5.ToString()));
                }
                else
                {
                    EmailPapaerType = int.Parse(m_cfgForm.GetValue("메일양식_출고명세표", 16.ToString()));
                }
            }
            else
            {
                PrintPapaerType = int.Parse(m_cfgForm.GetValue("용지", 0.ToString()));
                if (Settings.Default.Language == "ko-KR")
                {
                    EmailPapaerType = int.Parse(m_cfgForm.GetValue("메일양식", 5.ToString()));
                }
                else
                {
                    EmailPapaerType = int.Parse(m_cfgForm.GetValue("메일양식", 16.ToString()));
                }
            }


            // Margins are parsed as double, so fractional offsets are kept; both use "0" as the
            // default text.
            marginX = double.Parse(m_cfgForm.GetValue("왼쪽여백", "0"));
            marginY = double.Parse(m_cfgForm.GetValue("위쪽여백", "0"));


            //도장인쇄
            IsPrintSeal = bool.Parse(m_cfgForm.GetValue("도장인쇄", true.ToString()));
            // Each m_helper load call after a GetValue receives the same key and default as the
            // property read just above it, so the control and the property start from one stored
            // value. If one default of such a pair is changed, change the other as well. Otherwise
            // a fresh configuration shows a control that disagrees with the property.
            m_helper.LoadSettingCheckBox(chkPrintSeal, "도장인쇄", true);
            //도장
            Seal = m_cfgForm.GetValue("도장", string.Empty);

            // SealSize is a double with default 1.8, so its fraction survives; SealKind is an
            // integer choice with default 0.
            SealSize = double.Parse(m_cfgForm.GetValue("도장사이즈", "1.8"));
            SealKind = int.Parse(m_cfgForm.GetValue("도장종류", "0"));

            //사용프린터
            PrinterName = Settings.Default.Printer_Receipt;
            // defPrintName stays empty unless GMod.DrivePrintYn() returns true. With that check
            // false and no saved receipt printer, PrinterName ends up as the empty string.
            string defPrintName = string.Empty;
            // A non-empty saved name in Settings.Default.Printer_Receipt is used as is. Only an
            // empty saved name leads to the default-queue lookup below.
            if (PrinterName == "")
            {
                if (GMod.DrivePrintYn())
                {
                    // LocalPrintServer opens the local spooler. DefaultPrintQueue is null when no
                    // default printer is set, and the name then stays empty.
                    var printServer = new System.Printing.LocalPrintServer();
                    var printQueueCollection = printServer.DefaultPrintQueue;

                    defPrintName = printQueueCollection?.FullName ?? string.Empty;
                }

                PrinterName = defPrintName;
            }

            //부가세포함
            IsVatInclude = bool.Parse(m_cfgForm.GetValue("부가세포함", false.ToString()));
            m_helper.LoadSettingCheckBox(chkVatInclude, "부가세포함");
            //두장씩인쇄
            if (bool.Parse(m_cfgForm.GetValue("두장씩인쇄", false.ToString())))
            {
                // A true 두장씩인쇄 flag is rewritten as 인쇄매수 = 2, and the flag is stored as false, so
                // this branch runs only while the flag is still true. The value 2 assigned here is
                // then replaced by the read of 인쇄매수 just below, which returns whatever that key
                // holds after the SetValue calls.
                PrintSheetCount = 2;
                m_cfgForm.SetValue("두장씩인쇄", false.ToString());
                m_cfgForm.SetValue("인쇄매수", "2");
            }

            //인쇄매수
            PrintSheetCount = int.Parse(m_cfgForm.GetValue("인쇄매수", "1"));

            //연속인쇄
            IsContinuePrint = bool.Parse(m_cfgForm.GetValue("연속인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkContinuePrint, "연속인쇄");
            //미리보기생략
            IsSkipPreview = bool.Parse(m_cfgForm.GetValue("미리보기생략", false.ToString()));
            m_helper.LoadSettingCheckBox(chkSkipPreview, "미리보기생략");
            //알림판사용
            IsUseNotice = bool.Parse(m_cfgForm.GetValue("알림판사용", false.ToString()));
            m_helper.LoadSettingCheckBox(chkUseNotice, "알림판사용");

            // When 알림판사업장별적용 is true, the notice text and colour come from GVar.ConfigDB under
            // keys suffixed with an office code, so each office can carry its own notice.
            // Otherwise they come from m_cfgForm under 알림판 and 알림판색상.
            if (bool.Parse(m_cfgForm.GetValue("알림판사업장별적용", false.ToString())))
            {
                //알림판
                Notice = GVar.ConfigDB.GetValue("알림판사업장별적용_" + GVar.LoginUser.OfficeCode.ToString());
                //알림판색상
                string noticeColor = GVar.ConfigDB.GetValue("알림판색상사업장별적용_" + GVar.LoginUser.OfficeCode.ToString());
                // With AddonMarsaYn on, the two values just read are read again under m_iOcode,
                // and these second reads replace the first ones. The font size below still uses
                // the login office code, and it reads m_cfgForm rather than GVar.ConfigDB.
                if (GVar.ConfigDB.AddonMarsaYn)
                {
                    Notice = GVar.ConfigDB.GetValue("알림판사업장별적용_" + m_iOcode.ToString());
                    noticeColor = GVar.ConfigDB.GetValue("알림판색상사업장별적용_" + m_iOcode.ToString());
                }
                // The font size goes through GMod.ConvertToInt rather than int.Parse, with "11" as
                // the default text.
                NoticeFontSize = GMod.ConvertToInt(m_cfgForm.GetValue("알림판폰트크기사업장별적용_" + GVar.LoginUser.OfficeCode.ToString()
                                                                                     , "11"));
                // An empty colour string leaves no stored colour, and the notice falls back to
                // black.
                if (noticeColor != string.Empty)
                {
                    // The colour is stored as one signed 32-bit integer and split into four bytes
                    // by BitConverter. Its byte order follows the machine's endianness, and byte 0
                    // becomes alpha. Example on a little-endian machine: -16777216 is 0xFF000000,
                    // giving bytes 00 00 00 FF, so A = 0, R = 0, G = 0 and B = 255.
                    // Convert.ToInt32 throws on text that is not an integer.
                    byte[] colorNum = BitConverter.GetBytes(Convert.ToInt32(noticeColor));

                    Color noticeSelectColor = new Color
                    {
                        A = colorNum[0],
                        R = colorNum[1],
                        G = colorNum[2],
                        B = colorNum[3]
                    };
                    NoticeColor = noticeSelectColor;
                }
                else
                {
                    NoticeColor = Colors.Black;
                }

            }
            else
            {
                //알림판
                Notice = m_cfgForm.GetValue("알림판", string.Empty);
                //알림판색상
                string noticeColor = m_cfgForm.GetValue("알림판색상", "");
                if (noticeColor != string.Empty)
                {
                    // This branch uses the same byte-to-channel split as the per-office branch, so
                    // a number saved under either key decodes to the same colour.
                    byte[] colorNum = BitConverter.GetBytes(Convert.ToInt32(noticeColor));

                    Color noticeSelectColor = new Color
                    {
                        A = colorNum[0],
                        R = colorNum[1],
                        G = colorNum[2],
                        B = colorNum[3]
                    };
                    NoticeColor = noticeSelectColor;
                }
                else
                {
                    NoticeColor = Colors.Black;
                }

                // In this branch the font size key has no office suffix, so every office shares
                // one size.
                NoticeFontSize = GMod.ConvertToInt(m_cfgForm.GetValue("알림판폰트크기", "11"));
            }

            //계좌번호인쇄
            IsPrintBankbook = bool.Parse(m_cfgForm.GetValue("계좌번호인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkBankbook, "계좌번호인쇄");
            //다중계좌번호
            MultiBankBook = m_cfgForm.GetValue("다중계좌번호", string.Empty);
            //계좌번호폰트
            BankbookFontSize = int.Parse(m_cfgForm.GetValue("계좌번호폰트", "1"));
            m_helper.LoadSettingComboBoxIndex(cmbBankbookFontSize, "계좌번호폰트", "1");

            //거래처계좌번호인쇄
            IsCustBankBook = bool.Parse(m_cfgForm.GetValue("거래처계좌번호인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkCustBankBook, "거래처계좌번호인쇄");

            // Only the property is set for 거래처계좌인쇄Type; no control is loaded for it here.
            CustBankType = int.Parse(m_cfgForm.GetValue("거래처계좌인쇄Type", "0"));

            //화폐기호
            Unit = m_cfgForm.GetValue("화폐기호", "￦");
            // Convert.ToBoolean, like bool.Parse, accepts True or False in any letter case and
            // throws on other text.
            UnitCust = System.Convert.ToBoolean(m_cfgForm.GetValue("화폐기호_거래처별적용", false.ToString()));

            //공급자공급받는자빈칸인쇄
            PrintA4HalfPaperUpDown = int.Parse(m_cfgForm.GetValue("공급자공급받는자인쇄", "0"));
            m_helper.LoadSettingComboBoxIndex(cmbPrintA4HalfPaperUpDown, "공급자공급받는자인쇄", "0");

            //반장발행시간인쇄
            IsPrintA4HalfIssueDateTime = bool.Parse(m_cfgForm.GetValue("반장발행시간인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintA4HalfIssueDate, "반장발행시간인쇄");
            //마지막페이지알림판인쇄
            IsLastPageUseNoticeView = bool.Parse(m_cfgForm.GetValue("마지막페이지의알림판인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkLastPageUseNoticeView, "마지막페이지의알림판인쇄");

            #region # 영수증 프린터
            //영수증제목
            ReceiptTypeTitle = m_cfgForm.GetValue("영수증프린터제목", "거 래 명 세 표");
            // IxtatixNotice is free text with an empty default, and no control is loaded for it
            // here.
            IxtatixNotice = m_cfgForm.GetValue("피플앤피쉬알림판", "");
            //과면세 합계금액인쇄
            IsSumAmt = bool.Parse(m_cfgForm.GetValue("과면세합계금액인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkSumAmt, "과면세합계금액인쇄");
            //과면세공급가부가세액구분인쇄
            IsSumAmtEach = bool.Parse(m_cfgForm.GetValue("과면세공급가부가세액구분인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkSumAmtEach, "과면세공급가부가세액구분인쇄");
            //공급자계좌번호인쇄(거래명세표A4반장)
            IsA4HalfPrintBankBook = bool.Parse(m_cfgForm.GetValue("거래명세표_A4반장_공급자_계좌번호_인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkA4HalfPrintBankBook, "거래명세표_A4반장_공급자_계좌번호_인쇄");
            // Several toggles in this section, such as 발행일자인쇄, 발행일자_일자인쇄 and 일련번호인쇄, default to
            // true. Their helper calls pass true as well, so on a fresh configuration the boxes
            // start checked to match.
            IsPrintIssueDate = bool.Parse(m_cfgForm.GetValue("발행일자인쇄", true.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintIssueDate, "발행일자인쇄", true);
            //발행 일자 인쇄
            IsPrintIssueDay = bool.Parse(m_cfgForm.GetValue("발행일자_일자인쇄", true.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintIssueDay, "발행일자_일자인쇄", true);
            //임의발행일자
            IsFreeIssueDate = bool.Parse(m_cfgForm.GetValue("임의발행일자인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkFreeIssueDate, "임의발행일자인쇄");
            // The default is today's date formatted by DateTime.ToString() in the current culture.
            // FreeIssueDate keeps it as text, and nothing here parses it back to a date.
            FreeIssueDate = m_cfgForm.GetValue("임의발행일자", DateTime.Today.ToString());
            //거래일련번호인쇄
            IsPrintDealNum = bool.Parse(m_cfgForm.GetValue("일련번호인쇄", true.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintDealNum, "일련번호인쇄", true);
            //사업장
            Office = int.Parse(m_cfgForm.GetValue("사업장", "1"));
            IsLoginOffice = bool.Parse(m_cfgForm.GetValue("항상로그인사업장", true.ToString()));
            m_helper.LoadSettingCheckBox(chkLoginOffice, "항상로그인사업장", true);
            // Picks the office whose seal is printed. With 항상로그인사업장 set it is the logged-in user's
            // office, otherwise the saved 사업장 number. With AddonMarsaYn on, the next line replaces
            // the login office with m_iOcode but still uses Office when IsLoginOffice is false.
            // Example: IsLoginOffice false and Office 3 gives 3 in both cases.
            var iOcode = IsLoginOffice ? GVar.LoginUser.OfficeCode : Office;
            //멀티공급사업장 사용 시 PC상단에 지정된 사업장코드로 변경한다.
            if (GVar.ConfigDB.AddonMarsaYn) iOcode = IsLoginOffice ? m_iOcode : Office;
            #region # 사업장 직인파일 경로 가져오기
            // The seal file path is looked up in the database for the office code chosen just
            // above. The reads of IsLoginOffice and Office must therefore stay before this call.
            OfficeSeal = DbObject.OfficesTable.GetSealFilePath(GVar.Db, iOcode);
            #endregion
            //거래처관리코드인쇄
            IsPrintCustCode2 = bool.Parse(m_cfgForm.GetValue("거래처관리코드인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintCustCode2, "거래처관리코드인쇄");
            //거래처메모인쇄 ,  공급받는자 거래처메모인쇄.
            IsPrintCustMemo = bool.Parse(m_cfgForm.GetValue("거래처메모인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintCustMemo, "거래처메모인쇄");
            IsPrintCustMemoTo = bool.Parse(m_cfgForm.GetValue("거래처메모인쇄_공급받는자", false.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintCustMemoTo, "거래처메모인쇄_공급받는자");

            //공급자정보인쇄
            IsPrintFromInfo = bool.Parse(m_cfgForm.GetValue("공급자정보인쇄", true.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintFromInfo, "공급자정보인쇄", true);
            // 공급자담당자인쇄
            IsPrintFromCharge = bool.Parse(m_cfgForm.GetValue("공급자담당자인쇄", true.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintFromCharge, "공급자담당자인쇄", true);
            //공급자연락처인쇄
            IsPrintFromTel = bool.Parse(m_cfgForm.GetValue("공급자연락처인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintFromTel, "공급자연락처인쇄");
            //공급자연락처
            PrintFromTel = int.Parse(m_cfgForm.GetValue("공급자연락처", "1"));
            // The supplier contact choice defaults to 1, while the receiver contact choice further
            // down defaults to 0.
            m_helper.LoadSettingComboBoxIndex(cmbPrintFromTel, "공급자연락처", "1");
            //공급자연락처위치
            PrintFromTelLoc = int.Parse(m_cfgForm.GetValue("공급자연락처위치", "0"));
            m_helper.LoadSettingComboBoxIndex(cmbPrintFromTelLoc, "공급자연락처위치", "0");
            //공급받는자폰트
            ToFontSize = int.Parse(m_cfgForm.GetValue("공급받는자폰트", "3"));
            // ToFontSize is read as an integer, but a stored 2 becomes 2.3, so the property holds
            // a fractional size. Stored 2 gives 2.3, and stored 3 stays 3. The combo box is loaded
            // from the raw key, not from the adjusted number.
            if (ToFontSize == 2) ToFontSize = 2.3;
            m_helper.LoadSettingComboBoxIndex(cmbToFontSize, "공급받는자폰트", "3");
            //공급받는자_담당자인쇄
            IsPrintToCharge = bool.Parse(m_cfgForm.GetValue("공급받는자담당자인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintToCharge, "공급받는자담당자인쇄");
            //공급받는자_연락처인쇄
            IsPrintToTel = bool.Parse(m_cfgForm.GetValue("공급받는자연락처인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintToTel, "공급받는자연락처인쇄");
            //공급받는자_연락처
            PrintToTel = int.Parse(m_cfgForm.GetValue("공급받는자연락처", "0"));
            m_helper.LoadSettingComboBoxIndex(cmbPrintToTel, "공급받는자연락처", "0");
            //공급받는자_연락처위치
            PrintToTelLoc = int.Parse(m_cfgForm.GetValue("공급받는자연락처위치", "0"));
            m_helper.LoadSettingComboBoxIndex(cmbPrintToTelLoc, "공급받는자연락처위치", "0");

            //전표비고인쇄
            IsPrintSlipBigo = bool.Parse(m_cfgForm.GetValue("전표비고인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintSlipBigo, "전표비고인쇄");
            //전표비고인쇄유형
            PrintSlipBigo = int.Parse(m_cfgForm.GetValue("비고인쇄유형", "0"));
            m_helper.LoadSettingComboBoxIndex(cmbSlipBigo, "비고인쇄유형", "0");
            //금액0인쇄
            IsPrintZeroAmount = bool.Parse(m_cfgForm.GetValue("금액0인쇄", true.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintZeroAmount, "금액0인쇄", true);
            //영수증프린터진하게
            IsPrintRcptBold = bool.Parse(m_cfgForm.GetValue("영수증프린터진하게", false.ToString()));
            m_helper.LoadSettingCheckBox(chkRcptBold, "영수증프린터진하게");
            // 특이사항인쇄 is read, and its check box loaded, only with AddonMarsaYn on. Otherwise
            // IsUseNote_Brameza keeps whatever value it already held.
            if (GVar.ConfigDB.AddonMarsaYn)
            {
                //특이사항인쇄
                IsUseNote_Brameza = bool.Parse(m_cfgForm.GetValue("특이사항인쇄", false.ToString()));
                m_helper.LoadSettingCheckBox(chkUseNote, "특이사항인쇄");
            }

            #endregion

            //수량0 발행제한
            IsPrintZeroQty = bool.Parse(m_cfgForm.GetValue("수량0발행제한", false.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintZeroQty, "수량0발행제한");

            // 프로젝트명으로 인쇄
            IsProjectNameView = bool.Parse(m_cfgForm.GetValue("프로젝트명으로인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkProjectNameView, "프로젝트명으로인쇄");
            // 프로젝트메일로전송
            IsProjectMail = bool.Parse(m_cfgForm.GetValue("프로젝트메일로전송", false.ToString()));
            m_helper.LoadSettingCheckBox(chkProjectMail, "프로젝트메일로전송");

            // 프로젝트정보로 출력
            IsProjectInfoView = bool.Parse(m_cfgForm.GetValue("프로젝트정보로출력", false.ToString()));
            m_helper.LoadSettingCheckBox(chkProjectInfoView, "프로젝트정보로출력");

            //프로젝트명인쇄위치
            ProjectNamePoint = int.Parse(m_cfgForm.GetValue("프로젝트명인쇄위치", "0"));
            m_helper.LoadSettingComboBoxIndex(cmbProjectNamePoint, "프로젝트명인쇄위치", "0");

            //부가세정보출력
            IsVatTypeView = bool.Parse(m_cfgForm.GetValue("부가세정보출력", false.ToString()));
            m_helper.LoadSettingCheckBox(chkVatTypeView, "부가세정보출력");

            //공급자담당자유형
            PrintCharge = int.Parse(m_cfgForm.GetValue("공급자담당자유형", "0"));
            m_helper.LoadSettingComboBoxIndex(cmbPrintCharge, "공급자담당자유형", "0");
            //공급자폰트
            
            FromFontSize = int.Parse(m_cfgForm.GetValue("공급자폰트", "3"));
            // This is the same 2-to-2.3 adjustment as for ToFontSize; the combo box is loaded from
            // the unadjusted key.
            if(FromFontSize == 2) FromFontSize = 2.3;
            m_helper.LoadSettingComboBoxIndex(cmbFromFontSize, "공급자폰트", "3");
            //프로젝트주소인쇄
            IsProjectAddrView = bool.Parse(m_cfgForm.GetValue("프로젝트주소인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkProjectAddrView, "프로젝트주소인쇄");
            //사업자번호폰트
            CompSnFontSize = int.Parse(m_cfgForm.GetValue("사업자번호폰트", "3"));
            // Same adjustment again: a stored 2 gives a CompSnFontSize of 2.3.
            if (CompSnFontSize == 2) CompSnFontSize = 2.3;
            m_helper.LoadSettingComboBoxIndex(cmbCompSnFontSize, "사업자번호폰트", "3");
            //거래처코드인쇄위치
            IsPrintCustCode2Supplier = int.Parse(m_cfgForm.GetValue("거래처코드인쇄위치", "0"));
            m_helper.LoadSettingComboBoxIndex(cmbPrintCustCode2Supplier, "거래처코드인쇄위치", "0");
            //라인그리기
            Is42LineDotYn = bool.Parse(m_cfgForm.GetValue("거래명세표_42라인_점선추가", false.ToString()));
            m_helper.LoadSettingCheckBox(chk42LineDot, "거래명세표_42라인_점선추가");

            //거래순번인쇄
            IsPrintDealSeq = bool.Parse(m_cfgForm.GetValue("거래순번인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintDealSeq, "거래순번인쇄");

            //================================================================================================
            //일자인쇄
            IsPrintDealdate = bool.Parse(m_cfgForm.GetValue("일자인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintDealdate, "일자인쇄");

            //바코드인쇄
            IsPrintBarcode = bool.Parse(m_cfgForm.GetValue("바코드인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintBarcode, "바코드인쇄");
            //바코드종류
            PrintBarcodeType = int.Parse(m_cfgForm.GetValue("바코드종류", "0"));
            m_helper.LoadSettingComboBoxIndex(cmbPrintBarcodeType, "바코드종류", "0");
            //바코드출력
            PrintBarcodeNo = int.Parse(m_cfgForm.GetValue("바코드출력_번호", "0"));
            m_helper.LoadSettingComboBoxIndex(cmbPrintBarcodeNo, "바코드출력_번호", "0");
            //================================================================================================
            //상품명과규격분리
            IsProdSplitNorm = bool.Parse(m_cfgForm.GetValue("상품명과규격분리", false.ToString()));
            m_helper.LoadSettingCheckBox(chkProdSplitNorm, "상품명과규격분리");
            //거래처별출력상품명
            IsUseCustProdName = bool.Parse(m_cfgForm.GetValue("거래처별출력상품명", false.ToString()));
            m_helper.LoadSettingCheckBox(chkUseCustProdName, "거래처별출력상품명");

            // NormLen (default 20) and NormLen2 on the following lines (default 99) go through
            // GMod conversion helpers instead of Parse. NormLen2 has no control loaded here.
            NormLen = GMod.ConvertToDouble(m_cfgForm.GetValue("규격넓이", "20"));  //MM
            //1. 상품폰트
            ProdNameFontSize = double.Parse(m_cfgForm.GetValue("상품폰트", "12.3"));
            m_helper.LoadSettingComboBox(cmbProdNameFont, "상품폰트", "12.3");

            //2. 기타폰트
            PriceAmtFontSize = int.Parse(m_cfgForm.GetValue("상품명외폰트", "11"));
            m_helper.LoadSettingComboBox(cmbPriceAmtFont, "상품명외폰트", "11");

            //3. 하단폰트
            BottomFontSize = int.Parse(m_cfgForm.GetValue("하단폰트", "13"));
            m_helper.LoadSettingComboBox(cmbBottomFont, "하단폰트", "13");
            //규격글자수
            NormLen2 = GMod.ConvertToInt(m_cfgForm.GetValue("규격글자수", "99"));
            //규격에총재고포함
            IsNormContainStock = bool.Parse(m_cfgForm.GetValue("규격에현재고포함", false.ToString()));
            m_helper.LoadSettingCheckBox(chkNormContainStock, "규격에현재고포함");
            //공급자규격인쇄, 공급받는자규격인쇄
            IsPrintFromNorm = bool.Parse(m_cfgForm.GetValue("공급자규격인쇄", true.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintFromNorm, "공급자규격인쇄", true);
            IsPrintToNorm = bool.Parse(m_cfgForm.GetValue("공급받는자규격인쇄", true.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintToNorm, "공급받는자규격인쇄", true);
            //규격옆상품비고인쇄
            IsPrintNormSideRemarks = bool.Parse(m_cfgForm.GetValue("규격옆상품비고인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintNormSideRemarks, "규격옆상품비고인쇄");
            //동일상품한줄인쇄
            IsPrintSameNorm = bool.Parse(m_cfgForm.GetValue("동일상품한줄인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintSameNorm, "동일상품한줄인쇄");
            //반품건별도집계
            IsReturnProduct = bool.Parse(m_cfgForm.GetValue("반품건별도집계", false.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintReturnProduct, "반품건별도집계");
            //반품내역수량색상구분
            IsReturnColor = bool.Parse(m_cfgForm.GetValue("반품내역수량색상구분", false.ToString()));
            m_helper.LoadSettingCheckBox(chkReturnColor, "반품내역수량색상구분");
            //단가인쇄
            IsPrintPrice = bool.Parse(m_cfgForm.GetValue("단가인쇄", true.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintPrice, "단가인쇄", true);
            //금액인쇄
            IsPrintAmount = bool.Parse(m_cfgForm.GetValue("금액인쇄", true.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintAmount, "금액인쇄", true);
            //세액인쇄
            IsPrintVat = bool.Parse(m_cfgForm.GetValue("세액인쇄", true.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintVat, "세액인쇄", true);
            //금액0표시
            IsShowZeroAmount = bool.Parse(m_cfgForm.GetValue("금액0표시", true.ToString()));
            m_helper.LoadSettingCheckBox(chkShowZeroAmount, "금액0표시", true);
            //금액에세액을더하여표시
            IsAddVat = bool.Parse(m_cfgForm.GetValue("금액에세액을더하여표시", false.ToString()));
            m_helper.LoadSettingCheckBox(chkAmountAddVat, "금액에세액을더하여표시");
            //단가에세액을더하여표시
            IsPriceADDVat = bool.Parse(m_cfgForm.GetValue("단가에세액을더하여표시", true.ToString()));
            m_helper.LoadSettingCheckBox(chkPriceAddVat, "단가에세액을더하여표시", true);
            //비고란비고인쇄
            IsPrintVatRemarks = bool.Parse(m_cfgForm.GetValue("비고란비고인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintVatRemarks, "비고란비고인쇄");

            // 비고유형 and 비고유형1 are separate integer choices. Each has its own property and combo
            // box, and both default to 0.
            PrintVatRemarksType = int.Parse(m_cfgForm.GetValue("비고유형", "0"));
            m_helper.LoadSettingComboBoxIndex(cmbPrintRemarksType, "비고유형", "0");

            PrintVatRemarksType1 = int.Parse(m_cfgForm.GetValue("비고유형1", "0"));
            m_helper.LoadSettingComboBoxIndex(cmbPrintRemarksType1, "비고유형1", "0");
            //============================================================================================
            m_helper.LoadSettingComboBoxIndex(cmbPrintCustCode12, "거래처코드", "0");
            //============================================================================================
            //DC금액합계표시
            IsDcChangeTotal = bool.Parse(m_cfgForm.GetValue("DC금액합계표시", false.ToString()));
            m_helper.LoadSettingCheckBox(chkDcChangeTotal, "DC금액합계표시");
            //수량합계인쇄
            IsPrintQntSum = bool.Parse(m_cfgForm.GetValue("수량합계인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintQntSum, "수량합계인쇄");
            //입금액인쇄
            IsPrintReceive = bool.Parse(m_cfgForm.GetValue("입금액인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintReceive, "입금액인쇄");
            //입금액_거래일자인쇄
            IsPrintReceiveDealDate = bool.Parse(m_cfgForm.GetValue("입금액날짜인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintReceiveDealDate, "입금액날짜인쇄");
            //복합결제구분
            if (m_bComHidden)
                IsReceiveDealType = false;
            else
                IsReceiveDealType = bool.Parse(m_cfgForm.GetValue("복합결제구분", false.ToString()));
            // When m_bComHidden is set, IsReceiveDealType is forced to false without reading
            // 복합결제구분. The check box here is loaded from the stored key in either case.
            m_helper.LoadSettingCheckBox(chkReceiveDealType, "복합결제구분");
            //입금액비고란에인쇄
            IsPrintReceiveBigoPoint = bool.Parse(m_cfgForm.GetValue("입금액비고란에인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintReceiveBigoPoint, "입금액비고란에인쇄");
            //입금액인쇄_거래번호제외
            IsPrintReceiveToday = bool.Parse(m_cfgForm.GetValue("입금액인쇄_거래번호제외", false.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintReceiveToday, "입금액인쇄_거래번호제외");
            //매출구분인쇄
            IsSliptypeView = bool.Parse(m_cfgForm.GetValue("매출구분인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkSliptypeView, "매출구분인쇄");
            //단위인쇄
            IsPrintUnit_Recipt = bool.Parse(m_cfgForm.GetValue("단위인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintUnit_Recipt, "단위인쇄");
            //매출구분정렬
            IsSlipTypeSort = bool.Parse(m_cfgForm.GetValue("매출구분정렬", false.ToString()));
            m_helper.LoadSettingCheckBox(chkSlipTypeSort, "매출구분정렬");
            //입금액색상
            PrintReceiveColor = m_cfgForm.GetValue("입금액색상", "255");
            //박스,낱개표시
            IsBoxQtyView = bool.Parse(m_cfgForm.GetValue("박스/낱개표시", false.ToString()));
            m_helper.LoadSettingCheckBox(chkBoxQtyView, "박스/낱개표시");
            //입금DC표시
            IsReceiveDC = bool.Parse(m_cfgForm.GetValue("입금DC표시", false.ToString()));
            m_helper.LoadSettingCheckBox(chkReceiveDC, "입금DC표시");
            //2줄인쇄
            IsTwoLn = bool.Parse(m_cfgForm.GetValue("2줄인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkTwoLn, "2줄인쇄");
            //수량에단위인쇄
            IsQtyUnit = bool.Parse(m_cfgForm.GetValue("수량에단위인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkQtyUint, "수량에단위인쇄");
            //매출가변동표시유형
            PrevSalePrice = int.Parse(m_cfgForm.GetValue("매출가변동표시유형", "0"));
            m_helper.LoadSettingComboBoxIndex(cmbPrevSalePrice, "매출가변동표시유형", "0");
            //일자전체인쇄
            IsAllPntDealdate = bool.Parse(m_cfgForm.GetValue("일자전체인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkAllPntDealdate, "일자전체인쇄");

            // The lot option is read only with AddonCp2201Yn on; without it IsProdLot_Cp2201 is
            // left unchanged.
            if (GVar.ConfigDB.AddonCp2201Yn)
            {
                //상품 로트번호 인쇄
                IsProdLot_Cp2201 = bool.Parse(m_cfgForm.GetValue("로트인쇄", false.ToString()));
                m_helper.LoadSettingCheckBox(chkPrintLot, "로트인쇄");
            }

            // The addon blocks from here on only switch controls to Visible, and nothing in this
            // method collapses them. With an addon off, its controls keep the visibility they had
            // before the call.
            if (GVar.ConfigDB.AddonProjectManage)
            {
                this.cmbiProjectName.Visibility = Visibility.Visible;
                this.cmbRemarkProjectName.Visibility = Visibility.Visible;
            }

            // cmbUpDown is shown only when the database user name equals one of these three exact
            // strings.
            if (GVar.Db.DbUser == "user0001" || GVar.Db.DbUser == "user0002" || GVar.Db.DbUser == "user0003")
            {
                this.cmbUpDown.Visibility = Visibility.Visible;
            }

            // The negative-stock option is read only with AddonGarmelin on; otherwise
            // IsCurrentQtyMinus is not touched.
            if (GVar.ConfigDB.AddonGarmelin)
            {
                //마이너스재고 상품 표시
                IsCurrentQtyMinus = bool.Parse(m_cfgForm.GetValue("마이너스재고상품표기", false.ToString()));
                m_helper.LoadSettingCheckBox(chkCurrentQtyMinus, "마이너스재고상품표기");
            }

            if (GVar.ConfigDB.AddonCafe24)
            {
                this.cmbCafe24OrderId.Visibility = Visibility.Visible;
            }

            if (GVar.ConfigDB.AddonCustomerProductBigo)
            {
                this.cmbCustProductBigo.Visibility = Visibility.Visible;
                this.cmbiCustProductBigo.Visibility = Visibility.Visible;
            }

            //일자(년도포함)인쇄
            IsAllDealdate = bool.Parse(m_cfgForm.GetValue("일자년도포함인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkAllDealdate, "일자년도포함인쇄");
            //합계금액인쇄
            IsPrintTotalAmount = bool.Parse(m_cfgForm.GetValue("합계금액인쇄", true.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintTotalAmount, "합계금액인쇄", true);
            //합계금액유형
            PrintTotalAmountType = int.Parse(m_cfgForm.GetValue("합계금액유형", "0"));
            m_helper.LoadSettingComboBoxIndex(cmbPrintTotalAmountType, "합계금액유형", "0");
            //공급가부가세인쇄
            IsPrintSupplyPriceVat = bool.Parse(m_cfgForm.GetValue("공급가부가세인쇄", true.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintSupplyPriceVat, "공급가부가세인쇄", true);
            
            //미수금 전미수 인쇄
            IsPrintReceivable = bool.Parse(m_cfgForm.GetValue("미수금전미수인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintReceivable, "미수금전미수인쇄");

            // Seeds the default for 전미수인쇄 once. On the first load the marker 전미수인쇄_초기화 reads
            // false, so the default becomes the 미수금전미수인쇄 value just read, and the marker is stored
            // as true. On later loads the default is false. Example: a first load with
            // IsPrintReceivable true and no 전미수인쇄 key gives true, and a later load with that key
            // still unset gives false.
            bool bPrintBeforeReceivable = false;
            if (!bool.Parse(m_cfgForm.GetValue("전미수인쇄_초기화", false.ToString())))
            {
                bPrintBeforeReceivable = IsPrintReceivable;
                m_cfgForm.SetValue("전미수인쇄_초기화", true.ToString());
            }
            IsPrintBeforeReceivable = bool.Parse(m_cfgForm.GetValue("전미수인쇄", bPrintBeforeReceivable.ToString()));
            // The check box gets the same seeded default, which keeps it in step with the
            // property.
            m_helper.LoadSettingCheckBox(chkPrintBeforeReceivable, "전미수인쇄", bPrintBeforeReceivable);
            //최종미수금표시
            IsShowLastReceivable = bool.Parse(m_cfgForm.GetValue("최종미수금표시", false.ToString()));
            m_helper.LoadSettingCheckBox(chkShowLastReceivable, "최종미수금표시");

            //최종미수금Type
            PrintlastReceivbleType = int.Parse(m_cfgForm.GetValue("최종미수금Type", "0"));
            m_helper.LoadSettingComboBoxIndex(cmbLastReceivableType, "최종미수금Type", "0");

            //매입금차감
            IsAutoCostOffset = bool.Parse(m_cfgForm.GetValue("매입금차감", true.ToString()));
            m_helper.LoadSettingCheckBox(chkAutoCostOffset, "매입금차감", true);
            // AutoCostOffsetType (default 0) is a separate integer choice loaded next to the 매입금차감
            // check box.
            AutoCostOffsetType = int.Parse(m_cfgForm.GetValue("자동상계Type", "0"));
            m_helper.LoadSettingComboBoxIndex(cmbAutoCostOffsetType, "자동상계Type", "0");
            //기간내외상입금합산
            IsReceivableContainReceive = bool.Parse(m_cfgForm.GetValue("기간내외상입금합산", true.ToString()));
            m_helper.LoadSettingCheckBox(chkReceivableContainReceive, "기간내외상입금합산", true);
            //포인트관련출력
            IsPrintPoint = bool.Parse(m_cfgForm.GetValue("포인트관련출력", true.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintPoint, "포인트관련출력", true);
            //전미수계산방법
            IsReceivableType = int.Parse(m_cfgForm.GetValue("전미수계산방법", "0"));
            m_helper.LoadSettingComboBoxIndex(cmbReceivableType, "전미수계산방법", "0");
            //합계금액부가세재계산
            IsReCal = bool.Parse(m_cfgForm.GetValue("합계금액부가세재계산", false.ToString()));
            m_helper.LoadSettingCheckBox(chkReCal, "합계금액부가세재계산");
            //약칭인쇄
            IsCustAbbreviation1 = bool.Parse(m_cfgForm.GetValue("공급자_거래처약칭사용", false.ToString()));
            // Both abbreviation flags are read before either check box is loaded, and each box
            // uses the same key as its property.
            IsCustAbbreviation2 = bool.Parse(m_cfgForm.GetValue("공급받는자_거래처약칭사용", false.ToString()));
            m_helper.LoadSettingCheckBox(chkCustomerAbbreviation1, "공급자_거래처약칭사용");
            m_helper.LoadSettingCheckBox(chkCustomerAbbreviation2, "공급받는자_거래처약칭사용");

            //거래명세표_박스0표시
            IsBoxZeroView = bool.Parse(m_cfgForm.GetValue("거래명세표_박스0표시", true.ToString()));
            m_helper.LoadSettingCheckBox(chkBoxZeroView, "거래명세표_박스0표시", true);
            //거래명세표_볼0표시
            IsBowlZeroView = bool.Parse(m_cfgForm.GetValue("거래명세표_볼0표시", true.ToString()));
            m_helper.LoadSettingCheckBox(chkBowlZeroView, "거래명세표_볼0표시", true);
            //거래명세표_낱개0표시
            IsPceZeroView = bool.Parse(m_cfgForm.GetValue("거래명세표_낱개0표시", true.ToString()));
            m_helper.LoadSettingCheckBox(chkPceZeroView, "거래명세표_낱개0표시", true);
            //거래명세표_비고양식여부
            IsBigoYN = bool.Parse(m_cfgForm.GetValue("거래명세표_비고양식여부", true.ToString()));

            //거래명세표_전표비고인쇄
            IsSlipBigo = bool.Parse(m_cfgForm.GetValue("거래명세표_전표비고인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkSlipBigo, "거래명세표_전표비고인쇄");
            //거래명세표_알림판_출력시묻기
            IsAskPrintNotice = bool.Parse(m_cfgForm.GetValue("알림판_출력시묻기", false.ToString()));

            //거래명세표_할인액빨간색인쇄
            IsDcRed = bool.Parse(m_cfgForm.GetValue("거래명세표_할인액빨간색인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkDcRed, "거래명세표_할인액빨간색인쇄");

            //거래명세표_발행일자요일표시
            IsDayofweek = bool.Parse(m_cfgForm.GetValue("거래명세표_발행일자요일표시", true.ToString()));
            m_helper.LoadSettingCheckBox(chkDayoftheweek, "거래명세표_발행일자요일표시", true);

            //거래명세표_수량합계0표시
            IsQntSumZeroView = bool.Parse(m_cfgForm.GetValue("거래명세표_수량합계0표시", true.ToString()));
            m_helper.LoadSettingCheckBox(chkQntSumZeroView, "거래명세표_수량합계0표시", true);

            //거래명세표_폰트자동조절
            IsAutoFontSize = bool.Parse(m_cfgForm.GetValue("거래명세표_폰트자동조절", false.ToString()));
            m_helper.LoadSettingCheckBox(chkAutoFontSize, "거래명세표_폰트자동조절");

            //거래명세표_상품면세표시
            IsTaxProductMark = bool.Parse(m_cfgForm.GetValue("거래명세표_상품면세표시", false.ToString()));
            m_helper.LoadSettingCheckBox(chkTaxProductMark, "거래명세표_상품면세표시");

            //전지담당자 인쇄
            IsPrintAllCharge = bool.Parse(m_cfgForm.GetValue("전지담당자인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintAllCharge, "전지담당자인쇄");

            //반품색상유형
            ReturnColorType = int.Parse(m_cfgForm.GetValue("반품색상유형", "1"));
            // ReturnColorType defaults to 1 rather than 0, and its combo box is given the same
            // default.
            m_helper.LoadSettingComboBoxIndex(cmbReturnColorType, "반품색상유형", "1");

            //거래처비고폰트
            CustMemoFontSize = int.Parse(m_cfgForm.GetValue("거래처비고폰트", "1"));
            m_helper.LoadSettingComboBoxIndex(cmbCustMemoFont, "거래처비고폰트", "1");

            //전표비고폰트변경
            SlipBigoFontSizeYn = bool.Parse(m_cfgForm.GetValue("거래명세표_전표비고폰트변경", false.ToString()));
            m_helper.LoadSettingCheckBox(chkSlipBigoFont, "거래명세표_전표비고폰트변경");
            //전표비고폰트
            SlipBigoFontSize = int.Parse(m_cfgForm.GetValue("전표비고폰트", "1"));
            m_helper.LoadSettingComboBoxIndex(cmbSlipBigoFont, "전표비고폰트", "1");

            //규격보험코드인쇄
            IsNormToRcpersalarycode = bool.Parse(m_cfgForm.GetValue("규격보험코드인쇄", false.ToString()));
            m_helper.LoadSettingCheckBox(chkNormToRcpersalarycode, "규격보험코드인쇄");

            //모든양식_단위인쇄
            IsPrintUnit = bool.Parse(m_cfgForm.GetValue("모든양식_단위인쇄", true.ToString()));
            m_helper.LoadSettingCheckBox(chkPrintUnit, "모든양식_단위인쇄", true);

            //워터마크인쇄
            m_helper.LoadSettingCheckBox(chkUseWatermark, "워터마크인쇄", false);
            // UseWatermark comes from the check box after m_helper has loaded it, not from
            // GetValue, so it depends on that call having set IsChecked. IsChecked is a nullable
            // bool, and == true maps null to false.
            UseWatermark = chkUseWatermark.IsChecked == true;

            //워터마크인쇄대상
            WatermarkPrintTarget = int.Parse(m_cfgForm.GetValue("워터마크인쇄대상", "0"));
            m_helper.LoadSettingComboBoxIndex(cmbWatermarkTarget, "워터마크인쇄대상", "0");
        }
        #endregion
    }
}
