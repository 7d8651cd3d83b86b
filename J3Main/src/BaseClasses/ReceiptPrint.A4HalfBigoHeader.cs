/*
 * Lays out the header and footer text of one page of an A4 half-sheet receipt form by adding
 * positioned text and image borders to the preview window's document, in up to two passes: one for
 * the upper copy and one for the lower copy. Every position is an offset from marginX and marginY.
 * The second pass moves marginY down before it draws anything, so the same layout lands in the
 * lower half. Visibility, font sizes and placement come from m_receiptOptions, the party data
 * comes from PrintData, and a few switches come from user config. The method also assigns the
 * shared field cmbcust and reads m_SealPath and m_dTelFontSize.
 */
using System;
using System.Windows;

using MjLib;

using System.Linq;
using System.Text;

using System.Windows.Controls;
using System.Windows.Media;
using System.Globalization;

namespace J3Main.BaseClasses
{
    // 인쇄 설정
    public partial class ReceiptPrint
    {
        /// <summary>
        /// Called once per page. pageIndex is zero-based and is used only for the page label. Each
        /// copy is built from one AddBorder call per text or image element, so the two copies
        /// differ only in the branches that test posIndex.
        /// </summary>
        private void ReceiptPrintA4HalfBigoHeader(PrintPreviewWindow _win, PrintData _data, int pageIndex)
        {   
            Color fontColor = Colors.Black;

            // Fixed base offsets plus the user's margin adjustment. Every element below is placed
            // relative to these two values, so changing them shifts the whole header and footer
            // together.
            double marginX = 18.5 + m_receiptOptions.marginX;
            double marginY = 12.5 + m_receiptOptions.marginY;
            // 윗장, 아랫장
            for (int posIndex = 0; posIndex < 2; posIndex++)
            {
                // 윗장 아랫장 선택 2019-08-13
                if (posIndex == 0 && m_receiptOptions.PrintA4HalfPaperUpDown == (int)PaperUpDown.Down)
                    continue;

                // With the Down setting, the first pass was already skipped by the continue above.
                // With Up, this break ends the loop, so only the upper copy is drawn. Any other
                // value draws both copies.
                if (posIndex == 1 && m_receiptOptions.PrintA4HalfPaperUpDown == (int)PaperUpDown.Up)
                    break;

                // Reached at most once per call, because posIndex is 1 only in the last pass. When
                // the setting is 0 or back printing is off, the lower copy moves 148 down; with a
                // zero margin option, marginY goes from 12.5 to 160.5. With Down and back printing
                // on, marginY is left unchanged, so the lower copy is drawn at the upper copy's
                // position.
                if (posIndex == 1 && m_receiptOptions.PrintA4HalfPaperUpDown != (int)PaperUpDown.Up)
                {
                    // 후면 출력 체크가 없을 경우 아래에 출력 2019-08-13
                    if (m_receiptOptions.PrintA4HalfPaperUpDown == 0 || _win.m_bPrintBack == false)
                        marginY += 148;
                }

                // A4 출력 페이지 번호 2019-08-12
                string pageNumber = string.Format("({0}/{1})", pageIndex + 1, _data.PageCount);
                // Drawn on each copy. For pageIndex 0 of a three-page receipt, the label reads
                // "(1/3)".
                _win.Document.AddBorder(_win.Border(marginX + 160, marginY - 10, 20, 5, pageNumber, fontColor, 13, System.Windows.TextAlignment.Right, m_receiptOptions.IsPrintRcptBold));

                // 날짜
                if (m_receiptOptions.IsPrintIssueDate == true)
                {
                    // The issue date is either the user's fixed date or the deal's end date.
                    // Dashes are stripped from either one, so both "yyyy-MM-dd" and "yyyyMMdd"
                    // input end up as eight digits.
                    string FreeIssueDate;

                    if (m_receiptOptions.IsFreeIssueDate)
                        FreeIssueDate = m_receiptOptions.FreeIssueDate.Replace("-", String.Empty);
                    else
                        FreeIssueDate = _data.DealdateTo.Replace("-", String.Empty);

                    // ParseExact throws FormatException unless the stripped text is exactly an
                    // eight-digit yyyyMMdd date. The parsed value is used only to find the
                    // weekday; the printed text is cut from the string itself.
                    DateTime dateissue = DateTime.ParseExact(FreeIssueDate, "yyyyMMdd", CultureInfo.InvariantCulture);
                    string day = string.Empty;
                    if (m_receiptOptions.IsDayofweek == true)
                    {
                        // Maps the weekday to its one-character Korean name.
                        if (dateissue.DayOfWeek == System.DayOfWeek.Monday)
                            day = "월";
                        else if (dateissue.DayOfWeek == System.DayOfWeek.Tuesday)
                            day = "화";
                        else if (dateissue.DayOfWeek == System.DayOfWeek.Wednesday)
                            day = "수";
                        else if (dateissue.DayOfWeek == System.DayOfWeek.Thursday)
                            day = "목";
                        else if (dateissue.DayOfWeek == System.DayOfWeek.Friday)
                            day = "금";
                        else if (dateissue.DayOfWeek == System.DayOfWeek.Saturday)
                            day = "토";
                        else if (dateissue.DayOfWeek == System.DayOfWeek.Sunday)
                            day = "일";
                    }

                    // Cuts the day digits before FreeIssueDate is overwritten with the
                    // year-and-month text.
                    string IssueDay = FreeIssueDate.Substring(6, 2);
                    FreeIssueDate = string.Format("{0}년 {1}월", FreeIssueDate.Substring(0, 4), FreeIssueDate.Substring(4, 2));
                    if (m_receiptOptions.IsPrintIssueDay == true)
                    {
                        FreeIssueDate = FreeIssueDate + string.Format(" {0}일", IssueDay);
                    }
                    FreeIssueDate = FreeIssueDate + string.Format(" {0}", day);

                    // Requires DealnumTo to be at least 12 characters. Characters 6–9 and 10–11
                    // are joined with a dash, so "ABCDEF123407" prints as "1234-07".
                    string DealNum = string.Empty;
                    if (m_receiptOptions.IsPrintDealNum == true && !_data.DealnumTo.Equals(string.Empty))
                    {
                        DealNum = _data.DealnumTo;
                        DealNum = string.Format("{0}-{1}", DealNum.Substring(6, 4), DealNum.Substring(10, 2));
                    }
                    // The date and the deal number share one centered box. They are separated by
                    // two spaces, and an empty DealNum leaves only trailing spaces.
                    _win.Document.AddBorder(_win.Border(marginX + 12, marginY, 50, 8, FreeIssueDate + "  " + DealNum, fontColor, 13, System.Windows.TextAlignment.Center, m_receiptOptions.IsPrintRcptBold));
                }

                // 공급자
                FromInfo from = _data.From;
                // The stored font options are offsets from a base of 10, so a stored 3 gives size
                // 13. These three sizes are shared by both copies and by both parties.
                var fromSize = m_receiptOptions.FromFontSize + 10;
                var companySn = m_receiptOptions.CompSnFontSize + 10;
                var custMemo = m_receiptOptions.CustMemoFontSize + 10;
                if (m_receiptOptions.IsPrintFromInfo == true)
                {
                    // The supplier block is a grid of rows 8.5 apart: registration number; name
                    // and CEO; address; business type and item. Each field is passed through
                    // KorPad with its own length value.
                    _win.Document.AddBorder(_win.Border(marginX + 12, marginY + 8, 72.5, 8.5, from.CompSn, fontColor, companySn, TextAlignment.Center, m_receiptOptions.IsPrintRcptBold));
                    _win.Document.AddBorder(_win.Border(marginX + 12, marginY + 16.5, 45, 8.5, KorPad(from.CompName, 52), fontColor, fromSize, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold));
                    _win.Document.AddBorder(_win.Border(marginX + 65, marginY + 16.5, 23, 8.5, KorPad(from.CeoName, 24), fontColor, fromSize, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold));
                    _win.Document.AddBorder(_win.Border(marginX + 12, marginY + 25, 72.5, 8.5, KorPad(from.AddrM + " " + from.AddrD, 82), fontColor, fromSize, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold));
                    _win.Document.AddBorder(_win.Border(marginX + 12, marginY + 33.5, 26, 8.5, KorPad(from.BizStats, 28), fontColor, fromSize, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold));
                    _win.Document.AddBorder(_win.Border(marginX + 46, marginY + 33.5, 38.5, 8.5, KorPad(from.BizItem, 44), fontColor, fromSize, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold));
                }

                // 도장
                if (m_receiptOptions.IsPrintSeal == true)
                {
                    // The seal image is a square whose side is SealSize times 10. It is placed
                    // over the supplier name row at the right of the supplier block.
                    _win.Document.AddBorder(_win.Border(marginX + 76, marginY + 14.75, m_receiptOptions.SealSize * 10, m_receiptOptions.SealSize * 10,
                                    m_SealPath, fontColor, 14, System.Windows.TextAlignment.Left, isImage: true));
                }

                // constname stays empty unless the project addon and the project-name option are
                // both on. It is appended to the customer name further down.
                ToInfo to = _data.To;
                string constname = string.Empty;
                // 프로젝트명 추가 2019-08-06
                if (GVar.ConfigDB.AddonProjectManage == true && m_receiptOptions.IsProjectNameView == true)
                {
                    // The project view is allowed when the user config flag is stored as "True",
                    // or when the database user is one of a fixed set of names.
                    IConfigManager cfgform = GMod.GetUserConfig("ReceiptManageUC", 1);
                    if (cfgform.GetValue("거래명세표_프로젝트별조회", false.ToString()) == true.ToString()
                        || GVar.Db.DbUser == "demo_user1" || GVar.Db.DbUser == "demo_user2" || GVar.Db.DbUser == "demo_user3")
                    {
                        constname = to.ConstName;

                        // This placeholder name is treated as "no project".
                        if (constname == "(미지정)")
                            constname = string.Empty;

                        // 프로젝트명 위치 상단 2019-08-12
                        if (m_receiptOptions.ProjectNamePoint == 0)
                        {
                            // 21 바이트 초과일 경우 글씨 사이즈 줄이기 2019-08-12
                            if (Encoding.Default.GetByteCount(constname) > 21)
                            {
                                // A name longer than 21 bytes in the system default encoding is
                                // drawn at size 10 instead of 13 and padded with a larger KorPad
                                // value. Because Korean characters usually take two bytes there,
                                // this threshold is reached with fewer Korean characters than
                                // Latin ones.
                                _win.Document.AddBorder(_win.Border(marginX + 146.5, marginY, 37, 8, KorPad(constname, 49), fontColor, 10, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold));
                            }
                            else
                            {
                                _win.Document.AddBorder(_win.Border(marginX + 146.5, marginY, 37, 8, constname, fontColor, 13, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false));
                            }
                        }
                        else if (m_receiptOptions.ProjectNamePoint == 1)
                        {
                            // Position 1 places the name centered, 7 above the copy's top line,
                            // instead of at the top right.
                            _win.Document.AddBorder(_win.Border(marginX + 122, marginY - 7, 38, 8, constname, fontColor, 13, System.Windows.TextAlignment.Center, m_receiptOptions.IsPrintRcptBold, false, false, false));
                        }

                        // 프로젝트명 분리처리 2019-08-23
                        constname = getPrintProjectName(constname);
                    }
                }

                // 공급받는자
                var toCustSize = m_receiptOptions.ToFontSize + 10;
                // The customer registration number uses the supplier's companySn size, not
                // toCustSize.
                _win.Document.AddBorder(_win.Border(marginX + 97.5, marginY + 8, 85, 8.5, to.CompSn, fontColor, companySn, System.Windows.TextAlignment.Center, m_receiptOptions.IsPrintRcptBold));
                // Each copy has its own alias option, so the upper and lower copies can show
                // different customer names.
                string custCode = "";
                if (posIndex == 0)
                    custCode = m_receiptOptions.IsCustAbbreviation1 ? to.CompAlias : to.CompName;
                else
                    custCode = m_receiptOptions.IsCustAbbreviation2 ? to.CompAlias : to.CompName;

                // Reads the customer-code choice from the form config on every pass and stores it
                // in the shared field cmbcust. The default is "1"; int.Parse throws if the stored
                // value is not a number.
                cmbcust = int.Parse(m_cfgForm.GetValue("거래처코드", "1"));
                string toName = string.Empty;
                if (m_receiptOptions.IsPrintCustCode2 == true)
                {
                    // Supplier option 1 adds the customer code only on the upper copy, and 0 adds
                    // it on both copies. Any other value falls to the else branch, which prints no
                    // code.
                    if ((m_receiptOptions.IsPrintCustCode2Supplier == 1 && posIndex == 0) || m_receiptOptions.IsPrintCustCode2Supplier == 0)
                    {
                        // A value of 0 selects Code1; any other value selects Code2. The code is
                        // followed by a space, then the name, then the project text with no
                        // separator.
                        if (cmbcust == 0)   //콤보박스의 검색조건이 사업자코드이면 1
                            toName = to.Code1 + " " + custCode + constname;
                        else
                            toName = to.Code2 + " " + custCode + constname;
                    }
                    else
                    {
                        // Same result as the outer else: the name plus the project text, with no
                        // code.
                        toName = custCode + constname;
                    }
                }
                else
                {
                    toName = custCode + constname;
                }

                // The customer block mirrors the supplier block 85.5 to the right, using the same
                // row offsets and toCustSize. Its address detail is trimmed before it is joined to
                // the main address.
                _win.Document.AddBorder(_win.Border(marginX + 97.5, marginY + 16.5, 45, 8.5, KorPad(toName, 52), fontColor, toCustSize, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold));
                _win.Document.AddBorder(_win.Border(marginX + 150.5, marginY + 16.5, 33, 8.5, KorPad(to.CeoName, 36), fontColor, toCustSize, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold));
                _win.Document.AddBorder(_win.Border(marginX + 97.5, marginY + 25, 86, 8.5, KorPad(to.AddrM + " " + to.AddrD.Trim(), 100), fontColor, toCustSize, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold));
                _win.Document.AddBorder(_win.Border(marginX + 97.5, marginY + 33.5, 30, 8.5, KorPad(to.BizStats, 32), fontColor, toCustSize, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold));
                _win.Document.AddBorder(_win.Border(marginX + 135.5, marginY + 33.5, 48, 8.5, KorPad(to.BizItem, 52), fontColor, toCustSize, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold));

                // The upper copy prints the footer items for the supplier's side. The lower copy,
                // in the else branch, prints its own set at partly different positions.
                if (posIndex == 0)
                {
                    // 인쇄 출력 폰트 사이즈 설정 추가 2019-10-22
                    if (m_receiptOptions.IsA4HalfPrintBankBook == true)
                    {
                        // The company account text goes in the strip 12 above the copy's top line.
                        int bankbookFontSize = m_receiptOptions.BankbookFontSize + 10;
                        _win.Document.AddBorder(_win.Border(marginX + 1.0, marginY - 12, 162.5, 5, _data.MultiBankAccountFullInfo, fontColor, bankbookFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false));
                    }

                    // When project info prints, it takes the place of the usual phone numbers and
                    // charge name.
                    bool isProjectInfoPrinted = false;
                    // 프로젝트별조회 추가 2019-07-28
                    if (GVar.ConfigDB.AddonProjectManage == true && m_receiptOptions.IsProjectInfoView == true)
                    {
                        IConfigManager cfgform = GMod.GetUserConfig("ReceiptManageUC", 1);
                        if (cfgform.GetValue("거래명세표_프로젝트별조회", false.ToString()) == true.ToString()
                            || GVar.Db.DbUser == "demo_user1" || GVar.Db.DbUser == "demo_user2" || GVar.Db.DbUser == "demo_user3")
                        {
                            // Project mode prints the customer phone at the phone slot and the
                            // project contact's name at the bottom left.
                            _win.Document.AddBorder(_win.Border(marginX + 1.0, marginY - 7.0, 61, 7, to.PrintTel, fontColor, m_dTelFontSize, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold));
                            string temp = string.Format("담당자: {0} ", to.ConstCustChargeName);
                            _win.Document.AddBorder(_win.Border(marginX + 1.0, marginY + 130, 40, 5, temp, fontColor, 11, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold));

                            isProjectInfoPrinted = true;
                        }
                    }

                    if (!isProjectInfoPrinted)
                    {
                        // 공급받는자 전화번호 2019-08-19
                        if (m_receiptOptions.IsPrintToTel == true)
                        {
                            // The customer phone and the supplier phone share one slot, 7 above
                            // the copy's top line. Which of them is drawn on this copy depends on
                            // the two location settings.
                            if (m_receiptOptions.PrintToTelLoc == (int)PrintToTelLoc.ToTelLeft || m_receiptOptions.PrintToTelLoc == (int)PrintToTelLoc.ToTelLeftFromTelRight)
                            {
                                _win.Document.AddBorder(_win.Border(marginX + 1.0, marginY - 7.0, 61, 7, to.PrintTel, fontColor, m_dTelFontSize, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold));
                            }
                        }

                        // 공급자
                        if (m_receiptOptions.IsPrintFromTel == true)
                        {
                            if (m_receiptOptions.PrintFromTelLoc == (int)PrintFromTelLoc.FromTelRight || m_receiptOptions.PrintFromTelLoc == (int)PrintFromTelLoc.ToTelLeftFromTelRight)
                            {
                                _win.Document.AddBorder(_win.Border(marginX + 1.0, marginY - 7.0, 61, 7, from.PrintTel, fontColor, m_dTelFontSize, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold));
                            }
                        }

                        // 좌측 하단
                        if (m_receiptOptions.IsPrintFromCharge == true)
                        {
                            // The bottom-left slot, 130 below the top line, shows the document's
                            // charge name here and the project contact in project mode.
                            string temp = string.Format("담당자: {0} ", _data.ChargeName);
                            _win.Document.AddBorder(_win.Border(marginX + 1.0, marginY + 130, 40, 5, temp, fontColor, 11, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold));
                        }
                    }

                    // 인쇄 횟수 추가
                    if (IsBizMode == BizMode.SALE)
                    {
                        // Shown only in SALE mode for a fixed set of database users. It prints
                        // Print_Cnt + 1, the count including this print, so a stored 0 shows as 1.
                        if (GVar.Db.DbUser == "demo_user4" || GVar.Db.DbUser == "demo_user5" || GVar.Db.DbUser == "demo_user6")
                        {
                            string tempa = "인쇄횟수 : {0}";
                            string temp = string.Format(tempa, (_data.Print_Cnt + 1).ToString());
                            _win.Document.AddBorder(_win.Border(marginX + 160, marginY + 130, 20, 5, temp, fontColor, 11, System.Windows.TextAlignment.Right, m_receiptOptions.IsPrintRcptBold));
                        }
                    }

                    // 인쇄일시
                    if (m_receiptOptions.IsPrintA4HalfIssueDateTime == true)
                    {
                        // Uses the local clock at layout time, formatted as month/day and 24-hour
                        // time, for example "출력: 03/07 14:05".
                        string temp = string.Format("출력: {0:MM/dd HH:mm}", DateTime.Now);
                        _win.Document.AddBorder(_win.Border(marginX + 70, marginY + 130, 44.5, 5, temp, fontColor, 11, System.Windows.TextAlignment.Center, m_receiptOptions.IsPrintRcptBold));
                    }

                    // Project remarks and the customer memo use the same bottom-right box, so
                    // project remarks win when both are enabled.
                    bool isProjectRemarkPrinted = false;
                    // 프로젝트별조회 추가 2019-07-28
                    if (GVar.ConfigDB.AddonProjectManage == true && m_receiptOptions.IsProjectInfoView == true)
                    {
                        IConfigManager cfgform = GMod.GetUserConfig("ReceiptManageUC", 1);
                        if (cfgform.GetValue("거래명세표_프로젝트별조회", false.ToString()) == true.ToString()
                            || GVar.Db.DbUser == "demo_user1" || GVar.Db.DbUser == "demo_user2" || GVar.Db.DbUser == "demo_user3")
                        {
                            _win.Document.AddBorder(_win.Border(marginX + 119.5, marginY + 130, 65, 5, KorPad(to.ConstRemarks, 40), fontColor, 11, System.Windows.TextAlignment.Right, m_receiptOptions.IsPrintRcptBold));

                            isProjectRemarkPrinted = true;
                        }
                    }

                    // 공급받는자 메모 출력 설정 추가 2019-09-17
                    if (!isProjectRemarkPrinted && m_receiptOptions.IsPrintCustMemo == true)
                    {
                        // Unlike the project remarks, this memo uses the custMemo font size
                        // instead of a fixed 11.
                        _win.Document.AddBorder(_win.Border(marginX + 119.5, marginY + 130, 65, 5, KorPad(to.CustRemarks, 40), fontColor, custMemo, System.Windows.TextAlignment.Right, m_receiptOptions.IsPrintRcptBold));
                    }

                    // 전표 상단 비고 문자 출력(UI에서 체크해야 나옴) 2019-07-20
                    if (m_receiptOptions.IsPrintSlipBigo)
                    {
                        // Line breaks are removed from the slip remark text, which is then cut to
                        // 62 characters for the upper copy. A 70-character remark prints as its
                        // first 62 characters.
                        string slipBigo = string.Empty;
                        bool slipBigoFontSize = m_receiptOptions.SlipBigoFontSizeYn;
                        double slipBigoFontSizeSet = m_receiptOptions.SlipBigoFontSize + 10;

                        // 비고란 개행 제거 2019-11-20
                        if (_data.SlipBigo.Split('\n').Length > 0)
                        {
                            string slipBigoStr = string.Empty;
                            // Every line except the last loses a trailing carriage return, joining
                            // the lines into one line with no separator.
                            for (int iCnt = 0; iCnt < _data.SlipBigo.Split('\n').Length; iCnt++)
                            {
                                if (iCnt == _data.SlipBigo.Split('\n').Length - 1)
                                    slipBigoStr += _data.SlipBigo.Split('\n')[iCnt];
                                else
                                    slipBigoStr += _data.SlipBigo.Split('\n')[iCnt].TrimEnd('\r');
                            }

                            // Cuts by UTF-16 length, so the limit counts characters, not bytes.
                            if (slipBigoStr.Length >= 62)
                                slipBigoStr = slipBigoStr.Substring(0, 62);

                            slipBigo += slipBigoStr;
                        }
                        else
                        {
                            slipBigo += _data.SlipBigo;
                        }


                        // With the size option off, the remark is drawn at the default size 11;
                        // otherwise it uses the stored offset plus 10.
                        if (slipBigoFontSize == true)
                        {
                            // The box is 1000 wide, 10 above the copy's top line, so the remark is
                            // placed as a single line starting at marginX + 64.
                            _win.Document.AddBorder(_win.Border(marginX + 64, marginY - 10, 1000, 5, slipBigo, fontColor, slipBigoFontSizeSet, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false));
                        }
                        else
                        {
                            _win.Document.AddBorder(_win.Border(marginX + 64, marginY - 10, 1000, 5, slipBigo, fontColor, 11, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false));
                        }
                    }

                    // 부가세 정보 추가 2019-10-21
                    if (m_receiptOptions.IsVatTypeView == true && _data.VatType >= 0)
                    {
                        string vattypestr = string.Empty;
                        // VatType 0 to 3 map to tax-free, VAT included, VAT separate and
                        // zero-rated labels. A value above 3 matches no case and prints nothing,
                        // and negative values are filtered out by the condition above.
                        switch (_data.VatType)
                        {
                            case 0:
                                vattypestr = "면세";
                                _win.Document.AddBorder(_win.Border(marginX + 133, marginY - 5, 30, 5, vattypestr, fontColor, 11, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false));
                                break;
                            case 1:
                                vattypestr = "부가세 포함";
                                _win.Document.AddBorder(_win.Border(marginX + 133, marginY - 5, 30, 5, vattypestr, fontColor, 11, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false));
                                break;
                            case 2:
                                vattypestr = "부가세 별도";
                                _win.Document.AddBorder(_win.Border(marginX + 133, marginY - 5, 30, 5, vattypestr, fontColor, 11, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false));
                                break;
                            case 3:
                                vattypestr = "영세";
                                _win.Document.AddBorder(_win.Border(marginX + 133, marginY - 5, 30, 5, vattypestr, fontColor, 11, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false));
                                break;
                        }
                    }
                } // if (posIndex == 0)
                else
                {
                    // 받는이 담당자(rec iv)
                    string temp = string.Empty;
                    // For the lower copy, the top strip is built up as one string: charge name,
                    // then either the customer's own account or the company account. With charge
                    // "A" and account "B", it reads "담당자: A  B".
                    if (m_receiptOptions.IsPrintToCharge == true)
                    {
                        temp = string.Format("담당자: {0} ", _data.ChargeName);
                    }

                    // 거래처 계좌번호 출력 선택 추가 2019-09-17
                    if (m_receiptOptions.IsCustBankBook == true && _data.To.CustBankBook != string.Empty)
                    {
                        // The customer's own account wins over the company account whenever it is
                        // enabled and non-empty.
                        temp += string.Format("{0} ", _data.To.CustBankBook);
                    }
                    else if (m_receiptOptions.IsPrintBankbook == true)
                    {
                        if (m_receiptOptions.IsPrintToCharge == true)
                        {
                            // The extra leading space separates the account from the charge text;
                            // without the charge text, no space is added.
                            temp += string.Format(" {0}", _data.MultiBankAccountFullInfo);
                        }
                        else
                        {
                            temp += string.Format("{0}", _data.MultiBankAccountFullInfo);
                        }
                    }

                    // 인쇄 출력 폰트 사이즈 설정 추가 2019-10-22
                    int bankbookFontSize = m_receiptOptions.BankbookFontSize + 10;
                    // Added even when temp is empty, so this copy always gets a top-strip border.
                    _win.Document.AddBorder(_win.Border(marginX + 1.0, marginY - 12, 162.5, 5, temp, fontColor, bankbookFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false));

                    // 공급자 전화번호 추가 2019-08-19
                    if (m_receiptOptions.IsPrintFromTel == true)
                    {
                        // On this copy, FromTelLeft or the combined setting shows the supplier
                        // phone. On the upper copy, FromTelRight does.
                        if (m_receiptOptions.PrintFromTelLoc == (int)PrintFromTelLoc.FromTelLeft || m_receiptOptions.PrintFromTelLoc == (int)PrintFromTelLoc.ToTelLeftFromTelRight)
                        {
                            _win.Document.AddBorder(_win.Border(marginX + 1.0, marginY - 7.0, 61, 7, from.PrintTel, fontColor, m_dTelFontSize, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold));
                        }
                    }

                    // 공급받는자 전화번호 2019-08-19
                    if (m_receiptOptions.IsPrintToTel == true)
                    {
                        // On this copy, ToTelRight or the combined setting shows the customer
                        // phone. On the upper copy, ToTelLeft does.
                        if (m_receiptOptions.PrintToTelLoc == (int)PrintToTelLoc.ToTelRight || m_receiptOptions.PrintToTelLoc == (int)PrintToTelLoc.ToTelLeftFromTelRight)
                        {
                            _win.Document.AddBorder(_win.Border(marginX + 1.0, marginY - 7.0, 61, 7, to.PrintTel, fontColor, m_dTelFontSize, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold));
                        }
                    }

                    // 전표 상단 비고 문자 출력(UI에서 체크해야 나옴) 2019-07-20
                    if (m_receiptOptions.IsPrintSlipBigo)
                    {
                        // Same flattening as on the upper copy, but with a 180-character limit and
                        // a box 180 wide, one unit lower.
                        string slipBigoTo = string.Empty;
                        bool slipBigoFontSize = m_receiptOptions.SlipBigoFontSizeYn;
                        double slipBigoFontSizeSet = m_receiptOptions.SlipBigoFontSize + 10;

                        if (_data.SlipBigo.Split('\n').Length > 0)
                        {
                            string slipBigoStr = string.Empty;
                            for (int iCnt = 0; iCnt < _data.SlipBigo.Split('\n').Length; iCnt++)
                            {
                                if (iCnt == _data.SlipBigo.Split('\n').Length - 1)
                                    slipBigoStr += _data.SlipBigo.Split('\n')[iCnt];
                                else
                                    slipBigoStr += _data.SlipBigo.Split('\n')[iCnt].TrimEnd('\r');
                            }

                            // A remark of 200 characters keeps its first 180.
                            if (slipBigoStr.Length >= 180)
                                slipBigoStr = slipBigoStr.Substring(0, 180);

                            slipBigoTo += slipBigoStr;
                        }
                        else
                        {
                            slipBigoTo += _data.SlipBigo;
                        }

                        if (slipBigoFontSize == true)
                        {
                            _win.Document.AddBorder(_win.Border(marginX + 64, marginY - 9, 180, 5, slipBigoTo, fontColor, slipBigoFontSizeSet, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false));
                        }
                        else
                        {
                            _win.Document.AddBorder(_win.Border(marginX + 64, marginY - 9, 180, 5, slipBigoTo, fontColor, 11, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false));
                        }
                    }

                    // A4 하단 명세서
                    // 비고
                    if (m_receiptOptions.IsPrintCustMemoTo == true)
                    {
                        // Sits 2.5 higher than the upper copy's memo box. It has its own switch,
                        // IsPrintCustMemoTo, and no project-remark override.
                        _win.Document.AddBorder(_win.Border(marginX + 119.5, marginY + 127.5, 65, 5, KorPad(to.CustRemarks, 40), fontColor, custMemo, System.Windows.TextAlignment.Right, m_receiptOptions.IsPrintRcptBold));
                    }

                    // 부가세 정보 추가 2019-10-21
                    if (m_receiptOptions.IsVatTypeView == true && _data.VatType >= 0)
                    {
                        string vattypestr = string.Empty;
                        // Same label and position as on the upper copy, relative to this copy's
                        // marginY.
                        switch (_data.VatType)
                        {
                            case 0:
                                vattypestr = "면세";
                                _win.Document.AddBorder(_win.Border(marginX + 133, marginY - 5, 30, 5, vattypestr, fontColor, 11, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false));
                                break;
                            case 1:
                                vattypestr = "부가세 포함";
                                _win.Document.AddBorder(_win.Border(marginX + 133, marginY - 5, 30, 5, vattypestr, fontColor, 11, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false));
                                break;
                            case 2:
                                vattypestr = "부가세 별도";
                                _win.Document.AddBorder(_win.Border(marginX + 133, marginY - 5, 30, 5, vattypestr, fontColor, 11, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false));
                                break;
                            case 3:
                                vattypestr = "영세";
                                _win.Document.AddBorder(_win.Border(marginX + 133, marginY - 5, 30, 5, vattypestr, fontColor, 11, System.Windows.TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false));
                                break;
                        }
                    }
                }

            }

        }
    }
}
