/*
 * Lays out the header and footer text of one A4 statement page as positioned text boxes. Each box
 * is built by _win.Border and added with _win.Document.AddBorder. Every position is an offset from
 * a page origin taken from the receipt options. The code reads m_receiptOptions, GVar.ConfigDB,
 * the user config and the database user name. Its only write outside the page is to the cmbcust
 * field. Content runs from page number, print time and VAT label through the issue date, supplier,
 * seal and customer blocks, then phone lines, a notes or payment line and a bank account line.
 */
namespace J3Main.BaseClasses
{
    using MjLib;
    using MjLib.Email;
    using MjWpfControls;
    using MjWpfForms;
    using Microsoft.Win32;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Data;
    using System.Data.Common;
    using System.IO.Ports;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Threading;

    public partial class ReceiptPrint
    {
        /// <summary>
        /// Lays out the header block of one A4 statement page. It runs once per page, so every page
        /// repeats the supplier, customer and notes. top_type only matters when the AddonMelsavia
        /// add-on is on: a value of 1 then suppresses the phone-number lines.
        /// </summary>
        private void ReceiptPrintA4AllHeader(PrintPreviewWindow _win, PrintData _data, int pageIndex, int top_type = 0)
        {
            Color black = Colors.Black;
            // The fixed offsets 13 and 25 are added to the user's margin options. Every box below
            // is placed relative to marginX and marginY, so changing a margin option moves the
            // whole layout together.
            double marginX = 13 + this.m_receiptOptions.marginX;
            double marginY = 25 + this.m_receiptOptions.marginY;
            if (this.m_receiptOptions.IsPrintA4HalfIssueDateTime)
            {
                // DateTime.Now is read when this page is laid out, so the stamp is the layout
                // time, not a date from the data.
                string printTimeText = string.Format("출력: {0:MM/dd HH:mm}", DateTime.Now);
                _win.Document.AddBorder(_win.Border(marginX + 70, marginY + 260, 44.5, 5.0, printTimeText, black, 11.0, TextAlignment.Center, false, false, false, true, true, "", VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
            }
            // pageIndex is zero-based and is shown one-based. For example, pageIndex 0 with
            // PageCount 3 prints "(1/3)".
            string pageNumber = string.Format("({0}/{1})", pageIndex + 1, _data.PageCount);
            _win.Document.AddBorder(_win.Border(marginX + 160, marginY - 20, 20.0, 5.0, pageNumber, black, 13.0, TextAlignment.Right, false, false, false, true, true, "", VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
            // A negative VatType skips the label entirely, even when IsVatTypeView is on.
            if (this.m_receiptOptions.IsVatTypeView && _data.VatType >= 0)
            {
                string vatTypeText = string.Empty;
                // Only VatType 0 to 3 have labels. Any other non-negative value leaves vatTypeText
                // empty, and the check below then prints nothing.
                switch (_data.VatType)
                {
                    case 0: vatTypeText = "면세"; break;
                    case 1: vatTypeText = "부가세 포함"; break;
                    case 2: vatTypeText = "부가세 별도"; break;
                    case 3: vatTypeText = "영세"; break;
                }
                if (vatTypeText != string.Empty)
                {
                    _win.Document.AddBorder(_win.Border(marginX + 1, marginY - 5, 30.0, 5.0, vatTypeText, black, 11.0, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, "", VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
                }
            }
            if (this.m_receiptOptions.IsPrintIssueDate)
            {
                string issueDate;
                if (this.m_receiptOptions.IsFreeIssueDate)
                {
                    // With IsFreeIssueDate on, the same date from the options is printed on every
                    // statement instead of the deal's own end date.
                    issueDate = this.m_receiptOptions.FreeIssueDate.Replace("-", string.Empty);
                }
                else
                {
                    // Dashes are removed so that a yyyy-MM-dd value becomes the yyyyMMdd text that
                    // ParseExact requires.
                    issueDate = _data.DealdateTo.Replace("-", string.Empty);
                }
                // ParseExact throws a FormatException for anything that is not exactly eight
                // digits forming a valid date after the dashes are removed. The parsed value is
                // used only to find the weekday.
                DateTime parsedIssueDate = DateTime.ParseExact(issueDate, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                string dayOfWeek = string.Empty;
                // Each DayOfWeek value maps to its one-character weekday name. When IsDayofweek is
                // off, dayOfWeek stays empty.
                if (this.m_receiptOptions.IsDayofweek)
                {
                    if (parsedIssueDate.DayOfWeek == DayOfWeek.Monday)
                    {
                        dayOfWeek = "월";
                    }
                    else if (parsedIssueDate.DayOfWeek == DayOfWeek.Tuesday)
                    {
                        dayOfWeek = "화";
                    }
                    else if (parsedIssueDate.DayOfWeek == DayOfWeek.Wednesday)
                    {
                        dayOfWeek = "수";
                    }
                    else if (parsedIssueDate.DayOfWeek == DayOfWeek.Thursday)
                    {
                        dayOfWeek = "목";
                    }
                    else if (parsedIssueDate.DayOfWeek == DayOfWeek.Friday)
                    {
                        dayOfWeek = "금";
                    }
                    else if (parsedIssueDate.DayOfWeek == DayOfWeek.Saturday)
                    {
                        dayOfWeek = "토";
                    }
                    else if (parsedIssueDate.DayOfWeek == DayOfWeek.Sunday)
                    {
                        dayOfWeek = "일";
                    }
                }
                // The substrings assume the eight-digit yyyyMMdd text checked by ParseExact above.
                // The day part is taken before issueDate is overwritten with the year and month
                // wording.
                string day = issueDate.Substring(6, 2);
                // The year is taken from characters 0 to 3 and the month from characters 4 and 5,
                // with their leading zeros kept. The day is added only when IsPrintIssueDay is
                // set.
                issueDate = string.Format("{0}년 {1}월", issueDate.Substring(0, 4), issueDate.Substring(4, 2));
                if (this.m_receiptOptions.IsPrintIssueDay)
                {
                    issueDate += string.Format(" {0}일", day);
                }
                // The weekday is appended even when IsDayofweek is off. In that case dayOfWeek is
                // empty and only a trailing space is added.
                issueDate += string.Format(" {0}", dayOfWeek);
                string dealNum = string.Empty;
                // DealnumTo must be non-null, because Equals is called on it. An empty deal number
                // prints no suffix.
                if (this.m_receiptOptions.IsPrintDealNum && !_data.DealnumTo.Equals(string.Empty))
                {
                    dealNum = _data.DealnumTo;
                    // The deal number needs at least 12 characters. Characters 6 to 9 and 10 to 11
                    // are joined with a dash, so a value ending in "123405" at those positions
                    // prints "1234-05".
                    dealNum = string.Format("{0}-{1}", dealNum.Substring(6, 4), dealNum.Substring(10, 2));
                }
                // The date text and the deal number are joined by two spaces. When dealNum is
                // empty, the text ends in trailing spaces inside the centered box.
                _win.Document.AddBorder(_win.Border(marginX + 12, marginY, 50.0, 8.0, issueDate + "  " + dealNum, black, 13.0, TextAlignment.Center, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, "", VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
            }
            FromInfo from = _data.From;
            // Font sizes are stored as offsets from 10. For example, a FromFontSize option of 3
            // gives a 13-point supplier font.
            double fromFontSize = this.m_receiptOptions.FromFontSize + 10;
            double compSnFontSize = this.m_receiptOptions.CompSnFontSize + 10;
            if (this.m_receiptOptions.IsPrintFromInfo)
            {
                // The supplier block is printed only with IsPrintFromInfo. The company serial line
                // uses compSnFontSize, and the other supplier lines use fromFontSize. Each text
                // field goes through KorPad with its own length argument.
                _win.Document.AddBorder(_win.Border(marginX + 12, marginY + 8, 72.5, 8.5, from.CompSn, black, compSnFontSize, TextAlignment.Center, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, "", VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
                _win.Document.AddBorder(_win.Border(marginX + 12, marginY + 16.5, 45.0, 8.5, KorPad(from.CompName, 0x34, false), black, fromFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, "", VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
                _win.Document.AddBorder(_win.Border(marginX + 65, marginY + 16.5, 23.0, 8.5, KorPad(from.CeoName, 0x18, false), black, fromFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, "", VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
                // The main and detail address parts are joined with one space, without trimming,
                // before padding.
                _win.Document.AddBorder(_win.Border(marginX + 12, marginY + 25, 72.5, 8.5, KorPad(from.AddrM + " " + from.AddrD, 0x52, false), black, fromFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, "", VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
                _win.Document.AddBorder(_win.Border(marginX + 12, marginY + 33.5, 26.0, 8.5, KorPad(from.BizStats, 0x1c, false), black, fromFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, "", VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
                _win.Document.AddBorder(_win.Border(marginX + 46, marginY + 33.5, 38.5, 8.5, KorPad(from.BizItem, 0x2c, false), black, fromFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, "", VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
            }
            if (this.m_receiptOptions.IsPrintAllCharge)
            {
                string chargeText = string.Format("담당자: {0} ", _data.ChargeName);
                // The charge line shares the top row with the page number, placed at the left edge
                // of the page origin.
                _win.Document.AddBorder(_win.Border(marginX + 1, marginY - 20, 40.0, 5.0, chargeText, black, 11.0, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, "", VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
            }
            if (this.m_receiptOptions.IsPrintSeal)
            {
                // The seal box is square, SealSize times 10 on each side, so SealSize 2 gives 20
                // by 20. Unlike every other box, m_SealPath is passed in the text slot and the
                // sixth argument is true.
                _win.Document.AddBorder(_win.Border(marginX + 76, marginY + 14.75, this.m_receiptOptions.SealSize * 10.0, this.m_receiptOptions.SealSize * 10.0, this.m_SealPath, black, 14.0, TextAlignment.Left, false, true, false, true, true, "", VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
            }
            ToInfo to = _data.To;
            string projectText = string.Empty;
            // The user-config value is compared as a string against bool.ToString output
            // ("True"/"False"). Three fixed database user names pass this check regardless of the
            // stored setting. The same condition is repeated for the customer phone line below.
            if (GVar.ConfigDB.AddonProjectManage && this.m_receiptOptions.IsProjectNameView && ((GMod.GetUserConfig("ReceiptManageUC", 1).GetValue("거래명세표_프로젝트별조회", false.ToString()) == true.ToString()) || ((GVar.Db.DbUser == "demo_user_a") || ((GVar.Db.DbUser == "demo_user_b") || (GVar.Db.DbUser == "demo_user_c")))))
            {
                projectText = to.ConstName;
                // This fixed placeholder name is treated as no project, so neither the project box
                // nor the suffix carries it.
                if (projectText == "(미지정)")
                {
                    projectText = string.Empty;
                }
                if (this.m_receiptOptions.ProjectNamePoint == 1)
                {
                    // With ProjectNamePoint 1, the raw project name is printed in its own box
                    // above the customer block. It happens before getPrintProjectName changes
                    // projectText, and that changed text is then appended to the customer name.
                    _win.Document.AddBorder(_win.Border(marginX + 122, marginY - 7, 38.0, 8.0, projectText, black, 13.0, TextAlignment.Center, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, "", VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
                }
                // The returned text is appended straight onto the customer name below. No
                // separator is added here, so any spacing must come from getPrintProjectName. When
                // the add-on check fails, projectText stays empty.
                projectText = this.getPrintProjectName(projectText);
            }
            double toFontSize = this.m_receiptOptions.ToFontSize + 10;
            // The customer serial uses the same compSnFontSize option as the supplier serial. The
            // other customer lines use toFontSize.
            _win.Document.AddBorder(_win.Border(marginX + 97.5, marginY + 8, 85.0, 8.5, to.CompSn, black, compSnFontSize, TextAlignment.Center, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, "", VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
            // IsCustAbbreviation1 selects the customer's alias over the full company name.
            string custName = this.m_receiptOptions.IsCustAbbreviation1 ? to.CompAlias : to.CompName;
            // Each header call re-reads the customer-code setting into the cmbcust field.
            // int.Parse throws if the stored value is not an integer. When the key is missing, the
            // default "1" selects Code2.
            this.cmbcust = int.Parse(this.m_cfgForm.GetValue("거래처코드", "1"));
            string custText = string.Empty;
            // With IsPrintCustCode2 on, a setting of 0 prefixes Code1 and any other value prefixes
            // Code2. With it off, no code is printed.
            if (this.m_receiptOptions.IsPrintCustCode2 && (this.cmbcust == 0))
            {
                custText = (to.Code1 + " " + custName) + projectText;
            }
            else if (this.m_receiptOptions.IsPrintCustCode2 && (this.cmbcust != 0))
            {
                custText = (to.Code2 + " " + custName) + projectText;
            }
            else
            {
                custText = custName + projectText;
            }
            _win.Document.AddBorder(_win.Border(marginX + 97.5, marginY + 16.5, 45.0, 8.5, KorPad(custText, 0x34, false), black, toFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, "", VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
            _win.Document.AddBorder(_win.Border(marginX + 150.5, marginY + 16.5, 33.0, 8.5, KorPad(to.CeoName, 0x24, false), black, toFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, "", VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
            // Only the customer's detail address is trimmed before joining, unlike the supplier
            // address.
            _win.Document.AddBorder(_win.Border(marginX + 97.5, marginY + 25, 86.0, 8.5, KorPad(to.AddrM + " " + to.AddrD.Trim(), 100, false), black, toFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, "", VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
            _win.Document.AddBorder(_win.Border(marginX + 97.5, marginY + 33.5, 30.0, 8.5, KorPad(to.BizStats, 0x20, false), black, toFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, "", VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
            _win.Document.AddBorder(_win.Border(marginX + 135.5, marginY + 33.5, 50.0, 8.5, KorPad(to.BizItem, 0x38, false), black, toFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, "", VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
            // With the AddonMelsavia add-on and top_type 1, no phone numbers are printed at all.
            if (!GVar.ConfigDB.AddonMelsavia || (top_type != 1))
            {
                // The supplier phone line is gated only by IsPrintFromTel inside the AddonMelsavia
                // check. It sits just above the customer phone line.
                if (this.m_receiptOptions.IsPrintFromTel)
                {
                    _win.Document.AddBorder(_win.Border(marginX + 119.5, marginY - 1, 120.0, 4.25, from.PrintTel, black, 12.0, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, "", VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
                }
                // When the project add-on, IsProjectNameView and the project-view condition all
                // hold, the customer phone prints even if IsPrintToTel is off. In every other
                // case, IsPrintToTel alone decides.
                if (GVar.ConfigDB.AddonProjectManage && this.m_receiptOptions.IsProjectNameView)
                {
                    if ((GMod.GetUserConfig("ReceiptManageUC", 1).GetValue("거래명세표_프로젝트별조회", false.ToString()) == true.ToString()) || ((GVar.Db.DbUser == "demo_user_a") || ((GVar.Db.DbUser == "demo_user_b") || (GVar.Db.DbUser == "demo_user_c"))))
                    {
                        _win.Document.AddBorder(_win.Border(marginX + 119.5, marginY + 3.25, 120.0, 4.25, to.PrintTel, black, 12.0, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, "", VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
                    }
                    else if (this.m_receiptOptions.IsPrintToTel)
                    {
                        _win.Document.AddBorder(_win.Border(marginX + 119.5, marginY + 3.25, 120.0, 4.25, to.PrintTel, black, 12.0, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, "", VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
                    }
                }
                else if (this.m_receiptOptions.IsPrintToTel)
                {
                    _win.Document.AddBorder(_win.Border(marginX + 119.5, marginY + 3.25, 120.0, 4.25, to.PrintTel, black, 12.0, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, "", VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
                }
            }
            // notesText gathers the slip memo first and then the payment summary. Which footer
            // line shows it depends on the AddonMelsavia and user checks further down.
            string notesText = string.Empty;
            if (this.m_receiptOptions.IsPrintSlipBigo && (_data.SlipBigo != ""))
            {
                if (_data.SlipBigo.Split(new char[] { '\n' }).Length != 0)
                {
                    string inputString = string.Empty;
                    // The lines are split on '\n' and rejoined with no separator, so "A\r\nB"
                    // becomes "AB" and the line breaks disappear from the printed memo.
                    for (int i = 0; i < _data.SlipBigo.Split(new char[] { '\n' }).Length; i++)
                    {
                        if (i == (_data.SlipBigo.Split(new char[] { '\n' }).Length - 1))
                        {
                            inputString = inputString + _data.SlipBigo.Split(new char[] { '\n' })[i];
                            continue;
                        }
                        // Every line except the last loses a trailing '\r' of CRLF text, if it has
                        // one. The lines are joined without a separator.
                        string line = _data.SlipBigo.Split(new char[] { '\n' })[i];
                        inputString = inputString + (line.EndsWith("\r") ? line.Substring(0, line.Length - 1) : line);
                    }
                    // The joined memo is cut to its first 100 characters before any label is
                    // added, so the label itself does not count toward that limit.
                    if (inputString.Length > 100)
                    {
                        inputString = inputString.Substring(0, 100);
                    }
                    // A PrintSlipBigo value of 0 prints the memo bare, 1 adds one prefix label,
                    // and any other value adds the other label.
                    if (this.m_receiptOptions.PrintSlipBigo == 0)
                    {
                        notesText = notesText + inputString;
                    }
                    else if (this.m_receiptOptions.PrintSlipBigo == 1)
                    {
                        notesText = notesText + string.Format("거래처메모: {0}", inputString);
                    }
                    else
                    {
                        notesText = notesText + string.Format("거래처비고: {0}", inputString);
                    }
                }
                else if (this.m_receiptOptions.PrintSlipBigo == 0)
                {
                    notesText = notesText + _data.SlipBigo;
                }
                else if (this.m_receiptOptions.PrintSlipBigo == 1)
                {
                    notesText = notesText + string.Format("거래처메모: {0}", _data.SlipBigo);
                }
                else
                {
                    notesText = notesText + string.Format("거래처비고: {0}", _data.SlipBigo);
                }
            }
            // The payment text is added only when payments are enabled, some receive total or
            // offset is non-zero, IsPrintReceiveBigoPoint is set and the totals do not print
            // payments themselves.
            if ((this.m_receiptOptions.IsPrintReceive && ((_data.Total.ReceiveTotal != 0.0) || (_data.Total.ReceiveTotal_OffSet != 0.0))) && (!_data.Total.IsPrintReceive && this.m_receiptOptions.IsPrintReceiveBigoPoint))
            {
                _win.SetComma(Math.Round(_data.Total.ReceiveTotal, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                // Amounts are rounded to OptAmtDecNum decimals with halves rounded away from zero
                // before SetComma formats them. For example, 1234.5 with 0 decimals becomes 1235.
                string receiveAmountText = _win.SetComma(Math.Round(_data.Total.ReceiveAmount, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                string receiveDcText = _win.SetComma(Math.Round(_data.Total.ReceiveDC, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero).ToString());
                string receiveLabel = string.Empty;
                // The label depends on the offset share. A zero offset gets the deposit label, an
                // offset equal to the whole receive total gets the offset label, and a mix gets
                // the combined label.
                if (_data.Total.ReceiveTotal_OffSet == 0.0)
                {
                    receiveLabel = " 입금: ";
                }
                else if (_data.Total.ReceiveTotal_OffSet == _data.Total.ReceiveTotal)
                {
                    receiveLabel = " 상계: ";
                }
                else
                {
                    receiveLabel = " 입금+상계: ";
                }
                if (this.m_receiptOptions.IsReceiveDC)
                {
                    // Only the received amount and, with IsReceiveDC, the received discount are
                    // printed. The receive total itself is not shown.
                    notesText = (notesText + receiveLabel + receiveAmountText + " 입금DC: ") + receiveDcText;
                }
                else
                {
                    notesText = notesText + receiveLabel + receiveAmountText;
                }
                // Each label starts with a space. Trim drops that space when no memo came before
                // it.
                notesText = notesText.Trim();
            }
            // With AddonMelsavia, the footer line at +230 shows product detail remarks instead of
            // notesText alone. The customer phone and both supplier and customer phone lines are
            // also governed by this add-on above.
            if (GVar.ConfigDB.AddonMelsavia)
            {
                string remarksText = string.Empty;
                // The first product with non-empty detail remarks is used, and the loop stops at
                // that product. The remarksText == "" check is always true at this point.
                for (int j = 0; j < _data.ProductList.Count; j++)
                {
                    ProductInfo product = _data.ProductList[j];
                    if ((product.DetRemarks != "") && (remarksText == ""))
                    {
                        remarksText = product.DetRemarks;
                        break;
                    }
                }
                // The memo and payment text are appended only when a detail remark was found.
                // Otherwise the line stays empty, even if notesText has text.
                if ((this.m_receiptOptions.IsPrintSlipBigo || this.m_receiptOptions.IsPrintReceive) && (remarksText != ""))
                {
                    remarksText = remarksText + " " + notesText;
                }
                // This line is added whenever AddonMelsavia is on, even when remarksText is empty.
                // It is wider (200) than the non-add-on notes line (160).
                _win.Document.AddBorder(_win.Border(marginX + 14.5, marginY + 230, 200.0, 4.25, remarksText, black, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, "", VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
            }
            else if (this.m_receiptOptions.IsPrintSlipBigo || this.m_receiptOptions.IsPrintReceive)
            {
                // For three fixed database users, PrintSlipBigo 1 moves the notes to a taller,
                // wider box at +258, near the print-time row. Otherwise they use the usual line at
                // +230.
                if ((GVar.Db.DbUser == "demo_user_d") || ((GVar.Db.DbUser == "demo_user_e") || (GVar.Db.DbUser == "demo_user_f")))
                {
                    if (this.m_receiptOptions.PrintSlipBigo == 1)
                    {
                        _win.Document.AddBorder(_win.Border(marginX + 1, marginY + 258, 185.0, 9.0, notesText, black, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, "", VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
                    }
                    else
                    {
                        _win.Document.AddBorder(_win.Border(marginX + 14.5, marginY + 230, 160.0, 4.25, notesText, black, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, "", VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
                    }
                }
                else
                {
                    _win.Document.AddBorder(_win.Border(marginX + 14.5, marginY + 230, 160.0, 4.25, notesText, black, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, "", VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
                }
            }
            // A customer's own bank-book text takes priority over the configured account list. It
            // is printed only when IsCustBankBook is set and the text is non-empty.
            if (this.m_receiptOptions.IsCustBankBook && (_data.To.CustBankBook != string.Empty))
            {
                _win.Document.AddBorder(_win.Border(marginX + 14.5, marginY + 235, 170.0, 4.25, _data.To.CustBankBook, black, this.m_receiptOptions.PriceAmtFontSize, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, true, true, "", VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
            }
            else if (this.m_receiptOptions.IsPrintBankbook)
            {
                // The configured account text uses BankbookFontSize plus 10, the same
                // offset-from-10 rule as the header fonts. The customer bank-book line instead
                // uses PriceAmtFontSize as it is.
                _win.Document.AddBorder(_win.Border(marginX + 14.5, marginY + 235, 170.0, 4.25, _data.MultiBankAccountFullInfo, black, this.m_receiptOptions.BankbookFontSize + 10.0, TextAlignment.Left, this.m_receiptOptions.IsPrintRcptBold, false, false, false, true, "", VerticalAlignment.Center, 0.0, 0.0, "0", false, false, false, false, null));
            }
        }
    }
}
