/*
 * Draws the header block of an A4 sheet that holds up to two half-page copies of a trade
 * statement. It draws the page counter, issue date, supplier details and seal, customer details,
 * project name, phone numbers, staff name, memos and slip note as positioned text boxes. Every box
 * goes through `_win.Border` and `_win.Document.AddBorder`. Layout switches come from
 * `m_receiptOptions`, with some gates from `GVar`/`GMod` configuration, and each position is an
 * offset from the shared `marginX`/`marginY` origin. A loop runs once per half. The upper copy and
 * the lower copy print different extras, and the options can suppress either half.
 */
using System.Windows;
using System.Windows.Media;
using MjLib;
using System;
using System.Data;
using MjLib.DB;
using System.Security.Cryptography;
using System.Text;
using DevExpress.Xpf.Grid;

namespace J3Main.BaseClasses
{
    public partial class ReceiptPrint
    {
        /// <summary>
        /// A4 반장 출력 머리부
        /// </summary>
        /// <param name="_win"></param>
        /// <param name="_data"></param>
        /// <param name="pageIndex"></param>
        void ReceiptPrintA4HalfHeader_ChukSan(PrintPreviewWindow _win, PrintData _data, int pageIndex)
        {
            // All boxes in this header use the same black border colour, so changing it here
            // recolours the whole header.
            Color colorBorder = Colors.Black;

            // The fixed base offsets plus the user-configured margins give the origin for both
            // halves; every box position below is relative to this pair.
            double marginX = 18.5 + m_receiptOptions.marginX;
            // marginY is changed inside the loop for the lower half and never reset, which works
            // only because it is raised at most once.
            double marginY = 12.5 + m_receiptOptions.marginY;

            // Pass 0 draws the upper copy and pass 1 the lower copy; several blocks below test `i`
            // to print copy-specific content.
            for (int i = 0; i < 2; i++)
            {
                /////////////////////////////
                // A4 위쪽만 인쇄, 아래쪽마진 조절
                if (i == 0 && m_receiptOptions.PrintA4HalfPaperUpDown == 2) continue;
                // PrintA4HalfPaperUpDown == 1 prints only the upper copy, and == 2 skips the upper
                // copy (the `continue` above). Any other value prints both halves.
                if (i == 1 && m_receiptOptions.PrintA4HalfPaperUpDown == 1) break;
                if (i == 1 && m_receiptOptions.PrintA4HalfPaperUpDown != 1)
                {
                    // The lower copy moves down by 148 when both halves print (mode 0) or when
                    // `m_bPrintBack` is false. In mode 2 with `m_bPrintBack` true, the lower
                    // copy's content stays at the upper position.
                    if (m_receiptOptions.PrintA4HalfPaperUpDown == 0 || _win.m_bPrintBack == false)
                    {
                        marginY += 148;
                    }
                }

                // The page counter "(n/total)" sits 10 above the header origin; pageIndex is
                // zero-based, hence the +1 (index 0 of 3 prints "(1/3)").
                _win.Document.AddBorder(_win.Border(marginX + 160, marginY - 10, 20, 5,
                    string.Format("({0}/{1})", pageIndex + 1, _data.PageCount),
                    colorBorder, 13, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true));

                // The issue date is either a fixed date typed into the options or the statement's
                // closing deal date.
                if (m_receiptOptions.IsPrintIssueDate)
                {
                    string strDate = "";

                    if (m_receiptOptions.IsFreeIssueDate)
                    {
                        // Dashes are stripped so both "YYYY-MM-DD" and "YYYYMMDD" inputs reduce to
                        // eight digits for the fixed-position Substring calls below.
                        strDate = m_receiptOptions.FreeIssueDate.Replace("-", string.Empty);
                    }
                    else
                    {
                        strDate = _data.DealdateTo.Replace("-", string.Empty);
                    }

                    // The day is taken before strDate is overwritten. Any source shorter than
                    // eight characters after stripping, including an empty one, makes these
                    // Substring calls throw.
                    string day = strDate.Substring(6, 2);
                    // Builds the Korean year/month text from digits 0–3 and 4–5. The day part is
                    // appended only when IsPrintIssueDay is set.
                    strDate = string.Format("{0}년 {1}월",
                            strDate.Substring(0, 4), strDate.Substring(4, 2));

                    if (m_receiptOptions.IsPrintIssueDay)
                    {
                        strDate += string.Format(" {0}일", day);
                    }

                    string strDelalnum = string.Empty;

                    // The deal number is added only when the option is on and a number exists.
                    if (m_receiptOptions.IsPrintDealNum && !_data.DealnumTo.Equals(string.Empty))
                    {
                        strDelalnum = _data.DealnumTo;
                        // Keeps characters 6–9 and 10–11 joined by a dash. For "ABCDEF123456" this
                        // prints "1234-56". A non-empty number shorter than 12 characters throws.
                        strDelalnum = string.Format("{0}-{1}",
                            strDelalnum.Substring(6, 4), strDelalnum.Substring(10, 2));
                    }

                    // Date and deal number share one centred box, separated by two spaces. When
                    // the deal number is off, the trailing spaces remain.
                    _win.Document.AddBorder(_win.Border(marginX + 12, marginY, 50, 8,
                        strDate + "  " + strDelalnum,
                        colorBorder, 13, TextAlignment.Center, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
                }

                FromInfo fi = _data.From;
                // Each configured font size is stored as an offset from 10, so an option value of
                // 2 prints at size 12; the same rule applies to the customer, memo, bank and
                // slip-note sizes.
                double fromSize = m_receiptOptions.FromFontSize + 10;
                double compsnSize = m_receiptOptions.CompSnFontSize + 10;
                double custmemoSize = m_receiptOptions.CustMemoFontSize + 10;

                // The supplier block is all or nothing. Registration number, name, representative,
                // address, business type and business item are drawn together in four rows 8.5
                // apart.
                if (m_receiptOptions.IsPrintFromInfo)
                {
                    _win.Document.AddBorder(_win.Border(marginX + 12, marginY + 8, 72.5, 8.5,
                        fi.CompSn,
                        colorBorder, compsnSize, TextAlignment.Center, m_receiptOptions.IsPrintRcptBold, false, false, true, true));

                    // KorPad receives a number that grows with the box width (52 for a 45-wide
                    // box, 84 for a 72.5-wide box). Keep them in step when resizing a box.
                    _win.Document.AddBorder(_win.Border(marginX + 12, marginY + 16.5, 45, 8.5, KorPad(fi.CompName, 52, false),
                        colorBorder, fromSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true));

                    _win.Document.AddBorder(_win.Border(marginX + 65, marginY + 16.5, 23, 8.5, KorPad(fi.CeoName, 24, false),
                        colorBorder, fromSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true));

                    _win.Document.AddBorder(_win.Border(marginX + 12, marginY + 25, 72.5, 8.5, KorPad(fi.AddrM + " " + fi.AddrD, 84, false),
                    colorBorder, fromSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true));

                    _win.Document.AddBorder(_win.Border(marginX + 12, marginY + 33.5, 28, 8.5, KorPad(fi.BizStats, 32, false),
                        colorBorder, fromSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true));

                    _win.Document.AddBorder(_win.Border(marginX + 46, marginY + 33.5, 38.5, 8.5, KorPad(fi.BizItem, 44, false),
                        colorBorder, fromSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
                }

                // The seal box is square with side SealSize × 10. It is the only call here that
                // passes m_SealPath as content and true in the sixth flag position.
                if (m_receiptOptions.IsPrintSeal)
                {
                    _win.Document.AddBorder(_win.Border(marginX + 76, marginY + 14.75, m_receiptOptions.SealSize * 10, m_receiptOptions.SealSize * 10, m_SealPath,
                    colorBorder, 14, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, true, false, true, true));
                }

                ToInfo toinfo = _data.To;
                // prjname stays empty unless the project gate below passes, and it is later
                // appended to the customer name, so the gate also changes that box.
                string prjname = string.Empty;

                // "프로젝트별출력" 이면서 "거래처구분"에서 프로젝트명 check
                if (GVar.ConfigDB.AddonProjectManage && m_receiptOptions.IsProjectNameView)
                {
                    // 계정정보 "거래명세표_프로젝트별조회"
                    if (GMod.GetUserConfig("ReceiptManageUC", 1).GetValue("거래명세표_프로젝트별조회", false.ToString()) == true.ToString()
                        || GVar.Db.DbUser == "sampleuser01"
                        || GVar.Db.DbUser == "sampleuser02"
                        || GVar.Db.DbUser == "sampleuser03"
                        )
                    {
                        // The project gate needs the project add-on, the project-name option, and
                        // either the "거래명세표_프로젝트별조회" user setting saved as the string form of true
                        // or one of the listed database user names. The same test is repeated for
                        // the phone/charge and remarks blocks.
                        prjname = toinfo.ConstName;

                        // The placeholder "(미지정)" ("unspecified") is blanked, so it is printed
                        // neither on its own nor after the customer name.
                        if (prjname == "(미지정)")
                        {
                            prjname = string.Empty;
                        }

                        if (m_receiptOptions.ProjectNamePoint == 0)
                        {
                            // Length is measured in bytes of Encoding.Default, not in characters.
                            // Names over 21 bytes drop from size 13 to size 10 and are passed
                            // through KorPad with a limit of 49.
                            if (Encoding.Default.GetByteCount(prjname) > 21)
                            {
                                _win.Document.AddBorder(_win.Border(marginX + 146.5, marginY, 37, 8, KorPad(prjname, (int)13 + 36, false),
                                    colorBorder, 10, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
                            }
                            else
                            {
                                _win.Document.AddBorder(_win.Border(marginX + 146.5, marginY, 37, 8, prjname,
                                    colorBorder, 13, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true));
                            }
                        }
                        else
                        {
                            // Any ProjectNamePoint other than 0 moves the project name above the
                            // customer block, centred at 7 above the origin.
                            _win.Document.AddBorder(_win.Border(marginX + 122, marginY - 7, 38, 8, prjname,
                                colorBorder, 13, TextAlignment.Center, m_receiptOptions.IsPrintRcptBold, false, false, false, true));

                        }

                    }
                }

                double toSize = m_receiptOptions.ToFontSize + 10;

                // The customer registration number mirrors the supplier row layout but starts at x
                // + 97.5.
                _win.Document.AddBorder(_win.Border(marginX + 97.5, marginY + 8, 85, 8.5,
                    toinfo.CompSn,
                    colorBorder, toSize, TextAlignment.Center, m_receiptOptions.IsPrintRcptBold, false, false, true, true));

                string CompName = "";
                // Each copy has its own abbreviation switch, so the upper and lower halves can
                // show the alias and the full name independently.
                if (i == 0)
                {
                    CompName = m_receiptOptions.IsCustAbbreviation1 ? toinfo.CompAlias : toinfo.CompName;
                }
                else
                {
                    CompName = m_receiptOptions.IsCustAbbreviation2 ? toinfo.CompAlias : toinfo.CompName;
                }

                
                // The code-choice setting is read from the form configuration, defaulting to "1".
                // It is stored in the shared cmbcust field, and int.Parse throws on a non-numeric
                // saved value.
                cmbcust = int.Parse(m_cfgForm.GetValue("거래처코드", "1"));
                // 거래명세 출력 시 거래코드 표시
                cmbcust = int.Parse(m_cfgForm.GetValue("거래처코드", "1"));
                
                string strCompAlias = string.Empty;

                if (m_receiptOptions.IsPrintCustCode2)
                {
                    // A supplier-setting value of 1 adds the customer code only on the upper copy,
                    // and 0 adds it on both. Any other value adds it on neither, although
                    // IsPrintCustCode2 is set.
                    if ((m_receiptOptions.IsPrintCustCode2Supplier == 1 && i == 0)
                        || (m_receiptOptions.IsPrintCustCode2Supplier == 0))
                    {
                        // 구매처 ID
                        // 매출처 ID
                        if (cmbcust == 0)
                        {
                            // A setting of 0 selects Code1 and any other value selects Code2. The
                            // result is "code name project", with no space before the project
                            // name.
                            strCompAlias = toinfo.Code1 + " " + CompName + prjname; //회사 약칭
                        }
                        else
                        {
                            strCompAlias = toinfo.Code2 + " " + CompName + prjname; //회사 약칭
                        }
                    }
                    else
                    {
                        strCompAlias = CompName + prjname;
                    }
                }
                else
                {
                    strCompAlias = CompName + prjname;
                }

                // The composed customer name, with optional code and project, gets a 45-wide box;
                // the representative takes the remaining width of that row from x + 150.5.
                _win.Document.AddBorder(_win.Border(marginX + 97.5, marginY + 16.5, 45, 8.5,
                    KorPad(strCompAlias, 52, false),
                    colorBorder, toSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true));

                _win.Document.AddBorder(_win.Border(marginX + 150.5, marginY + 16.5, 34, 8.5,
                    KorPad(toinfo.CeoName, 36, false),
                    colorBorder, toSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true));

                _win.Document.AddBorder(_win.Border(marginX + 97.5, marginY + 25, 86, 8.5,
                    KorPad(toinfo.AddrM + " " + toinfo.AddrD, 100, false),
                    colorBorder, toSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true));

                _win.Document.AddBorder(_win.Border(marginX + 97.5, marginY + 33.5, 30, 8.5,
                    KorPad(toinfo.BizStats, 32, false),
                    colorBorder, toSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true));

                _win.Document.AddBorder(_win.Border(marginX + 135.5, marginY + 33.5, 48, 8.5,
                    KorPad(toinfo.BizItem, 52, false),
                    colorBorder, toSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true));

                // Everything in this branch prints only on the upper copy.
                if (i == 0)
                {
                    // 은행계좌 checkbox가 체크 되어있으면 출력
                    if (m_receiptOptions.IsA4HalfPrintBankBook)
                    {
                        int bankPrintSize = m_receiptOptions.BankbookFontSize + 10;

                        // The bank account line runs almost the full width (182.5) just above the
                        // page counter's row.
                        _win.Document.AddBorder(_win.Border(marginX + 1, marginY - 10.3, 182.5, 5,
                        _data.MultiBankAccountFullInfo,
                        colorBorder, bankPrintSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true));
                    }

                    // This flag records whether the project phone and staff name were printed, so
                    // the ordinary phone/staff options are skipped rather than drawn over them.
                    bool isPrjInfoPrinted = false;

                    // "프로젝트별출력"
                    // 전표 담당자, 전화번호
                    if (GVar.ConfigDB.AddonProjectManage && m_receiptOptions.IsProjectInfoView)
                    {
                        // 계정정보 "거래명세표_프로젝트별조회"
                        if (GMod.GetUserConfig("ReceiptManageUC", 1).GetValue("거래명세표_프로젝트별조회", false.ToString()) == true.ToString()
                            || GVar.Db.DbUser == "sampleuser01"
                            || GVar.Db.DbUser == "sampleuser02"
                            || GVar.Db.DbUser == "sampleuser03"
                            )
                        {
                            // 받는사람 전화번호
                            _win.Document.AddBorder(_win.Border(marginX + 1, marginY - 6, 61, 6,
                                toinfo.PrintTel,
                                colorBorder, m_dTelFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true));

                            // 전표담당자
                            string ChargeName = string.Format("담당자: {0} ", toinfo.ConstCustChargeName);

                            // In project mode the staff name comes from the customer record
                            // (ConstCustChargeName), not from the slip's ChargeName, and sits at
                            // the bottom of the half, 130 below the origin.
                            _win.Document.AddBorder(_win.Border(marginX + 1, marginY + 130, 40, 5,
                                ChargeName,
                                colorBorder, 11, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true));

                            isPrjInfoPrinted = true;
                        }
                    }

                    if (!isPrjInfoPrinted)
                    {
                        // 연락처
                        // 담당자
                        if (m_receiptOptions.IsPrintToTel)
                        {
                            // Phone location codes split phones across copies. The customer phone
                            // prints on the upper copy for 0 or 2, and the supplier phone (below)
                            // for 1 or 2. The lower copy uses the reverse, so 2 prints both phones
                            // on both copies.
                            if (m_receiptOptions.PrintToTelLoc == 0 || m_receiptOptions.PrintToTelLoc == 2)
                            {
                                _win.Document.AddBorder(_win.Border(marginX + 1, marginY - 6, 61, 6,
                                    toinfo.PrintTel,
                                    colorBorder, m_dTelFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
                            }
                        }

                        if (m_receiptOptions.IsPrintFromTel)
                        {
                            if (m_receiptOptions.PrintFromTelLoc == 1 || m_receiptOptions.PrintFromTelLoc == 2)
                            {
                                // Both phones use the same box at 6 above the origin on this copy.
                                _win.Document.AddBorder(_win.Border(marginX + 1, marginY - 6, 61, 6,
                                fi.PrintTel,
                                colorBorder, m_dTelFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
                            }
                        }
                        

                        if (m_receiptOptions.IsPrintFromCharge)
                        {
                            // Without project mode the staff name is the slip's own ChargeName,
                            // placed in the same bottom-left box as the project staff name.
                            string ChargeName = string.Format("담당자: {0} ", _data.ChargeName);

                            _win.Document.AddBorder(_win.Border(marginX + 1, marginY + 130, 40, 5,
                                ChargeName,
                                colorBorder, 11, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
                        }
                    }

                    if (m_receiptOptions.IsPrintA4HalfIssueDateTime == true)
                    {

                        // The timestamp is taken when the page is laid out, as month/day
                        // hour:minute, not from any stored data.
                        string time = string.Format("출력: {0:MM/dd HH:mm}", DateTime.Now);

                        _win.Document.AddBorder(_win.Border(marginX + 70, marginY + 130, 44.5, 5,
                            time,
                            colorBorder, 11, TextAlignment.Center, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
                    }

                    // This flag works like isPrjInfoPrinted: project remarks and the customer memo
                    // share the bottom-right box, and the project text takes precedence.
                    bool isPrjRemarksPrinted = false;

                    if (GVar.ConfigDB.AddonProjectManage && m_receiptOptions.IsProjectInfoView)
                    {
                        // 계정정보 "거래명세표_프로젝트별조회"
                        if (GMod.GetUserConfig("ReceiptManageUC", 1).GetValue("거래명세표_프로젝트별조회", false.ToString()) == true.ToString()
                            || GVar.Db.DbUser == "sampleuser01"
                            || GVar.Db.DbUser == "sampleuser02"
                            || GVar.Db.DbUser == "sampleuser03"
                            )
                        {
                            // [거래명세표_프로젝트별조회] 설정이 되어있을때는 '받는사람 전송지시문구' 출력
                            _win.Document.AddBorder(_win.Border(marginX + 119.5, marginY + 130, 65, 5,
                                KorPad(toinfo.ConstRemarks, 40, false),
                                colorBorder, 11, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true));

                            isPrjRemarksPrinted = true;

                        }
                    }

                    // The customer memo is drawn only when the project remarks were not, and uses
                    // its own configurable font size.
                    if (!isPrjRemarksPrinted && m_receiptOptions.IsPrintCustMemo)
                    {
                        _win.Document.AddBorder(_win.Border(marginX + 119.5, marginY + 130, 65, 5,
                            KorPad(toinfo.CustRemarks, 40, false),
                            colorBorder, custmemoSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
                    }

                    if (m_receiptOptions.IsPrintSlipBigo)
                    {
                        // 전표 특이사항 추가
                        string slipbigo = string.Format("전표비고: {0}", _data.SlipBigo);

                        // SlipBigoFontSizeYn chooses between the configured size (offset from 10)
                        // and a fixed size 11; the text and position are the same either way.
                        bool printfont = m_receiptOptions.SlipBigoFontSizeYn;

                        double font = m_receiptOptions.SlipBigoFontSize + 10;

                        if (printfont)
                        {
                            // On the upper copy the slip note is limited to width 100, which keeps
                            // it clear of the page counter at x + 160.
                            _win.Document.AddBorder(_win.Border(marginX + 64, marginY - 9, 100, 5,
                                slipbigo,
                                colorBorder, font, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true));
                        }
                        else
                        {
                            _win.Document.AddBorder(_win.Border(marginX + 64, marginY - 9, 100, 5,
                                slipbigo,
                                colorBorder, 11, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true));
                        }
                    }

                }
                else
                {
                    // The lower copy puts staff name and bank details into one line. It starts
                    // empty and is drawn even when nothing is appended.
                    string ChargeName = string.Empty;
                    if (m_receiptOptions.IsPrintToCharge)
                    {
                        ChargeName = string.Format("담당자: {0} ", _data.ChargeName);
                    }

                    // A non-empty customer-specific account overrides the shared account list; the
                    // general bank option is consulted only when there is none.
                    if (m_receiptOptions.IsCustBankBook && _data.To.CustBankBook != string.Empty)
                    {
                        ChargeName += string.Format("{0} ", _data.To.CustBankBook);
                    }
                    else if (m_receiptOptions.IsPrintBankbook)
                    {
                        if (m_receiptOptions.IsPrintToCharge)
                        {
                            // The leading space follows the staff text's own trailing space. With
                            // both options on, the line reads "담당자: name" followed by two spaces
                            // and then the account text.
                            ChargeName += string.Format(" {0}", _data.MultiBankAccountFullInfo);
                        }
                        else
                        {
                            ChargeName += string.Format("{0}", _data.MultiBankAccountFullInfo);
                        }
                    }

                    int bankPrintSize = m_receiptOptions.BankbookFontSize + 10;

                    // This combined line sits 10 above the origin, where the upper copy prints its
                    // bank line.
                    _win.Document.AddBorder(_win.Border(marginX + 1, marginY - 10, 182.5, 5,
                    ChargeName,
                    colorBorder, bankPrintSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true));

                    if (m_receiptOptions.IsPrintFromTel)
                    {
                        // Here the supplier phone uses codes 0 or 2, the reverse of the upper
                        // copy's 1 or 2, so code 0 puts the customer phone on top and the supplier
                        // phone below.
                        if (m_receiptOptions.PrintFromTelLoc == 0 || m_receiptOptions.PrintFromTelLoc == 2)
                        {
                            _win.Document.AddBorder(_win.Border(marginX + 1, marginY - 5, 61, 5,
                                   fi.PrintTel,
                                   colorBorder, m_dTelFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
                        }
                    }

                    if (m_receiptOptions.IsPrintToTel)
                    {
                        if (m_receiptOptions.PrintToTelLoc == 1 || m_receiptOptions.PrintToTelLoc == 2)
                        {
                            _win.Document.AddBorder(_win.Border(marginX + 1, marginY - 5, 61, 6,
                                toinfo.PrintTel,
                                colorBorder, m_dTelFontSize, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
                        }
                    }

                    if (m_receiptOptions.IsPrintSlipBigo)
                    {
                        // 전표 특이사항 추가
                        string slipbigo = string.Format("전표비고: {0}", _data.SlipBigo);

                        bool printfont = m_receiptOptions.SlipBigoFontSizeYn;

                        double font = m_receiptOptions.SlipBigoFontSize + 10;

                        if (printfont)
                        {
                            // On the lower copy the slip note box is 300 wide, unlike 100 on the
                            // upper copy.
                            _win.Document.AddBorder(_win.Border(marginX + 64, marginY - 9, 300, 5,
                                slipbigo,
                                colorBorder, font, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true));
                        }
                        else
                        {
                            _win.Document.AddBorder(_win.Border(marginX + 64, marginY - 9, 300, 5,
                                slipbigo,
                                colorBorder, 11, TextAlignment.Left, m_receiptOptions.IsPrintRcptBold, false, false, false, true));
                        }
                        
                    }

                    // The lower copy's customer memo has its own switch, ignores project remarks,
                    // and sits at 127.5 instead of 130.
                    if (m_receiptOptions.IsPrintCustMemoTo)
                    {
                        _win.Document.AddBorder(_win.Border(marginX + 119.5, marginY + 127.5, 65, 5,
                        KorPad(toinfo.CustRemarks, 40, false),
                        colorBorder, custmemoSize, TextAlignment.Right, m_receiptOptions.IsPrintRcptBold, false, false, true, true));
                    }


                }
            }
        }
    }
}
