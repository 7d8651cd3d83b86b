/*
 * Builds the payment-related receipts of the static PosReceiptPrint class and fetches their data.
 * Printing goes either to the preview window m_wnd, as bordered text rows, or to a serial receipt
 * printer through ModSerialPrint, depending on m_bPrintDriveTypeYn. In window mode every row is
 * placed at m_y + m_ih_base * m_ih, and m_ih is advanced after each row. Callers must therefore
 * set m_ih and m_ih_base before drawing and must keep the increments in step. The query helpers
 * build SQL text over receive, VAN, customer, office, receipt-layout and tax-refund tables and
 * return a DataTable from GVar.Db. Set and Test2 split long text across indented rows using
 * m_iTotalLength.
 */
using System;
using System.Linq;
using System.Data;
using MjLib;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Printing;
using System.Windows.Documents;
using DevExpress.XtraPrinting;
using DevExpress.Xpf.DocumentViewer;
using DevExpress.Xpf.Core;
using Microsoft.Win32;
using System.Windows.Controls.Primitives;
using Newtonsoft.Json;
using PdfSharp.Pdf;
using PdfSharp.Drawing;
using J3Main.Properties;

namespace J3Main.BaseClasses
{
    public static partial class PosReceiptPrint
    {
        /// <summary>
        /// Prints sTemp1 on one row, or on two or three rows when it is wider than m_iTotalLength.
        /// The text is cut with KorPad. The remainder is found by removing every occurrence of the
        /// first row's text from the input, so a repeated fragment is removed as well. That
        /// remainder goes on indented rows, and each row moves m_ih down by one.
        /// </summary>
        static void Set(string sTemp1)
        {
            string KsTemp1 = KorPad(sTemp1, m_iTotalLength, false, false);

            // Equal trimmed strings mean the whole text fits, so control skips to the single row
            // at the end of the method.
            if (sTemp1.Trim() != KsTemp1.Trim())
            {
                string KsTemp2 = sTemp1.Replace(KsTemp1, "");
                // A remainder no wider than m_iTotalLength by GetKoreanLength is printed as one
                // indented second row. A longer remainder is handed to Test2.
                if (StringUtil.GetKoreanLength(KsTemp2) <= m_iTotalLength)
                {
                    // The row offset is m_ih_base times the row counter. For example, with
                    // m_ih_base 4 and m_ih 3 the row is drawn at m_y + 12. Incrementing m_ih
                    // afterwards keeps the next row from overlapping this one.
                    m_wnd.Document.AddBorder(
                        m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, KsTemp1, m_CMainColor, 12, System.Windows.TextAlignment.Left, false, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                    m_ih++;

                    // The ten leading spaces indent the continuation row under the first row's
                    // text.
                    string KsTemp3 = new string(' ', 10) + KsTemp2;
                    m_wnd.Document.AddBorder(
                        m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, KsTemp3, m_CMainColor, 12, System.Windows.TextAlignment.Left, false, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                    m_ih++;
                    return;
                }

                m_wnd.Document.AddBorder(
                    m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, KsTemp1, m_CMainColor, 12, System.Windows.TextAlignment.Left, false, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                m_ih++;
                // Test2 adds at most one more row, so the text it prints is whatever its own
                // KorPad call returns from this remainder.
                Test2(sTemp1.Replace(KsTemp1, ""));
                return;
            }

            m_wnd.Document.AddBorder(
                m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, KsTemp1, m_CMainColor, 12, System.Windows.TextAlignment.Left, false, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
            m_ih++;
        }

        /// <summary>
        /// Prints one continuation row. The text is padded or cut by KorPad to m_iTotalLength - 9
        /// and prefixed with ten spaces. For example, with m_iTotalLength 42 the text width is 33.
        /// </summary>
        static void Test2(string sTemp)
        {
            string KsTemp1 = KorPad(sTemp, m_iTotalLength - 9, false, false);
            // An empty KorPad result adds no row and leaves m_ih unchanged.
            if (KsTemp1 != string.Empty)
            {
                m_wnd.Document.AddBorder(
                    m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, (new string(' ', 10)) + KsTemp1, m_CMainColor, 12, System.Windows.TextAlignment.Left, false, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                m_ih++;
            }
        }

        /// <summary>
        /// Double-Byte 문자를 고려한 문자열(src)의 길이가 toLength보다 크면 잘라서(toLength길이의 문자열을 만드는 것이 아니다!) suffixStr를 붙인다.
        /// Get substring of specified display length
        /// </summary>
        public static string GetShortString(string src, double toLength, string suffixStr)
        {
            // len holds the accumulated display width. Characters in the Unicode OtherLetter
            // category, such as Hangul syllables, count 1.85 and every other character counts 1.
            double len = 0;
            int i, n;
            string s = src;


            for (i = 0, n = s.Length; i < n; i++)
            {
                char ch = s[i];
                // Comparing the category's name string is equivalent to comparing it with
                // UnicodeCategory.OtherLetter.
                if (char.GetUnicodeCategory(ch).ToString() == "OtherLetter")
                    len += 1.85;
                else
                    len += 1;

                // The loop stops at the first character that pushes the width past toLength. i is
                // then that character's index, so the character is excluded. For example, with
                // "가나다ab" and toLength 5 the widths run 1.85, 3.7, 5.55, which gives i = 2 and
                // "가나" plus the suffix.
                if (len > toLength)
                    break;
            }

            string reStr = "";

            // The suffix is added only when characters were dropped. A string that fits
            // completely, including an empty one, comes back unchanged.
            if (s.Length > i)
            {
                reStr = s.Substring(0, i) + suffixStr;
            }
            else
            {
                reStr = s.Substring(0, i);
            }



            return reStr;
        }

        /// <summary>
        /// Splits datas into chunks of at most ten characters, cutting each chunk at the last comma
        /// inside its ten-character window, and writes each chunk and a separator to the console.
        /// It runs length / 10 + 1 times. For example, "ab,cd,ef,gh,ij" (14 characters) gives
        /// "ab,cd,ef" first, because the last comma in "ab,cd,ef,g" is at index 8, and then
        /// "gh,ij".
        /// </summary>
        static void Test(string datas)
        {
            try
            {
                int startPoint = 0;
                int cutCount = 0;
                int maxLength = 10;

                char findWord = ',';

                int wordTotalCount = datas.Length;
                int cycleCnt = (wordTotalCount / maxLength);
                for (int i = 0; i < cycleCnt + 1; i++)
                {
                    // The final window is shorter than ten characters, so it takes everything left
                    // with no comma search.
                    if ((startPoint + maxLength) > wordTotalCount)
                    {
                        cutCount = wordTotalCount - startPoint;
                    }
                    else
                    {
                        cutCount = datas.Substring(startPoint, maxLength).LastIndexOf(findWord);
                    }

                    string temp = datas.Substring(startPoint, cutCount);
                    // Adding one steps past the comma so that the next chunk does not start with
                    // it.
                    startPoint = startPoint + cutCount + 1;


                    Console.WriteLine(temp);
                    Console.WriteLine("================================");
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Splits sTemp into indented lines for display. The array size is its Korean display
        /// length divided by 29, plus one. While the remaining text is wider than 29, each entry
        /// takes the first m_iTotalLength - 26 characters with a ten-space indent; for example, 16
        /// characters when m_iTotalLength is 42. The count is in characters, not display width.
        /// </summary>
        static string[] Substinng(string sTemp)
        {
            int KiTemp1 = StringUtil.GetKoreanLength(sTemp) / 29 + 1;
            string[] Ssplit = new string[KiTemp1];

            string nextLine = sTemp;

            string tmpnextLine = String.Empty;
            for (int i = 0; i < Ssplit.Length; i++)
            {
                if (StringUtil.GetKoreanLength(nextLine) > 29)
                {
                    tmpnextLine = nextLine.Substring(0, m_iTotalLength - 26);
                    Ssplit[i] = new string(' ', 10) + tmpnextLine;
                    nextLine = nextLine.Substring(m_iTotalLength - 26);
                }
                else
                {
                    // Text that fits is stored with an eleven-space indent.
                    Ssplit[i] = new string(' ', 11) + nextLine;
                }
            }

            return Ssplit;
        }

        /// <summary>
        /// Returns receive record _mkey shaped as a single receipt item line with a fixed item name
        /// and quantity 1. dc is negated for display. real_amt is amount + dc + savepoint; for
        /// example, amount 10000, dc 500 and savepoint 0 give 10500.
        /// </summary>
        static DataTable GetMisuExData(int _mkey)
        {
            //미수금 수금 품명 표기방법 
            string s = " select ";
            s += " '미수금입금' as pname, '' as pnorm, 1 as qty, m.dc * -1 as dc, ";
            s += " m.amount as tot_amt, (m.amount + m.dc + m.`savepoint`) as real_amt, 1 as tax_type";
            s += ", m.remarks, m.approvaltype";
            s += " from receive as m ";
            s += " where ";
            s += " m.nidx = " + _mkey.ToString();

            return GVar.Db.GetDataTable(s);
        }

        /// <summary>
        /// Returns the VAN approval rows joined with their output rows for one approval number. A
        /// null number is treated as empty, which matches no row because empty numbers are
        /// excluded.
        /// </summary>
        static DataTable GetMisuVan(String _agreeno)
        {
            string s = "SELECT a.code, a.sno, a.price, a.vat, a.allot, a.agreeno, b.memno, b.memcom, a.cashtype";
            s += " FROM vanindata AS a";
            s += " INNER JOIN vanoutdata AS b ON a.agreeno = b.agreeno";
            s += " WHERE";
            s += " a.agreeno <> ''";
            // Backslashes and single quotes are doubled so the value stays inside the quoted SQL
            // literal.
            s += String.Format(" AND a.agreeno = '{0}'", (_agreeno ?? String.Empty).Replace("\\", "\\\\").Replace("'", "''"));

            return GVar.Db.GetDataTable(s);
        }

        /// <summary>
        /// Builds the header and totals for a single receive record.
        /// </summary>
        static DataTable GetMisuSumData(int _mkey)
        {
            string s = " SELECT ";
            s += " o.comp_name AS o_comp_name, o.ceo_name, o.comp_sn, ";
            s += " o.zipcode AS o_zipcode, o.addr_m AS o_addr_m, o.addr_d AS o_addr_d, ";
            s += " o.telno1 AS o_telno, c.comp_name AS c_comp_name, c.zipcode AS c_zipcode, ";
            s += " c.addr_m AS c_addr_m, c.addr_d AS c_addr_d, c.telno AS c_telno, ";
            s += " c.hpno AS c_hpno, ";
            s += " '' AS remarks, ";
            // The zip code is wrapped in parentheses only when it is non-empty, then joined with
            // both address parts using spaces.
            s += " CONCAT(CASE o.zipcode WHEN '' THEN '' ELSE CONCAT('(',o.zipcode,')') END,' ',o.addr_m, ' ', o.addr_d) AS o_addr, ";
            s += " CONCAT(CASE c.zipcode WHEN '' THEN '' ELSE CONCAT('(',c.zipcode,')') END,' ',c.addr_m, ' ', c.addr_d) AS c_addr, ";
            s += " a.*,";
            // bf_point restores the customer's points to their value before this receipt. For
            // example, cur_pt 1000, s_point 50 and u_point 200 give 1000 - 50 + 200 = 1150.
            s += " c.cur_pt, (c.cur_pt - a.s_point + a.u_point) as bf_point, c.code, c.biztype";
            s += ", a.sale_dc AS sale_dc2";
            s += " FROM ((";
            s += " SELECT a.dealdate, a.dealnum, a.tot_amt, a.real_amt, a.midx, a.ccode, a.ocode, a.sup_notax, a.sup_tax, a.vat, ";
            // The summed dc from the inner query is negated here as sale_dc, while the joined
            // record's dc is summed unchanged.
            s += " SUM(a.amount1) AS cash_amount, SUM(a.amount2) AS card_amount, SUM(a.dc) as dc, (a.sale_dc * -1) AS sale_dc, SUM(a.s_point) as s_point,";
            s += " SUM(a.u_point) AS u_point, SUM(a.changemoney) AS changemoney,";
            // receive_money adds cash, card and change. receive_total adds cash, card, dc and used
            // points.
            s += " SUM(a.amount1) + SUM(a.amount2) + SUM(a.changemoney) as receive_money, ";
            s += " SUM(a.amount1) + SUM(a.amount2) + SUM(a.dc) + SUM(a.u_point) as receive_total ";
            s += " FROM (";
            s += " SELECT a.*, ";
            // A missing joined record makes dealtype 10. That value matches no case, so both
            // amounts become 0. Dealtypes 0 and 2 count as cash and dealtype 1 counts as card.
            s += " CASE IFNULL(b.dealtype,10) WHEN 0 THEN b.amount WHEN 2 THEN b.amount ELSE 0 END AS amount1, ";
            s += " CASE IFNULL(b.dealtype,10) WHEN 1 THEN b.amount ELSE 0 END AS amount2, ";
            s += " IFNULL(b.dc,0) AS dc,";
            s += " IFNULL(b.`savepoint`,0) as s_point,";
            s += " IFNULL(b.usepoint,0) as u_point,";
            s += " IFNULL(b.changemoney,0) as changemoney";
            s += " FROM (";
            s += " SELECT a.dealdate, a.dealnum, a.midx, a.ccode, a.ocode, SUM(tot_amt) AS tot_amt, sum(real_amt) as real_amt, ";
            s += " SUM(sup_amt1) AS sup_notax, SUM(sup_amt2) AS sup_tax, SUM(vat) AS vat, sum(dc) as sale_dc ";
            s += " FROM (";
            s += " select ";
            // Supply, tax-free and VAT columns are fixed at 0 for this kind of record, and dealnum
            // is empty.
            s += " m.dealdate, '' as dealnum, m.nidx as midx, m.ccode, m.ocode, m.amount as tot_amt, ";
            s += " (m.amount + m.dc + m.`savepoint`) as real_amt, 0 as sup_amt1, 0 as sup_amt2, 0 as vat, ";
            s += " m.dc as dc from receive as m ";
            s += " WHERE m.nidx = " + _mkey.ToString();
            s += " ) AS a ";
            s += " GROUP BY a.dealdate, a.dealnum, a.midx, a.ccode, a.ocode) AS a ";
            s += " LEFT JOIN receive AS b ON a.midx = b.nidx) AS a ";
            s += " GROUP BY a.dealdate, a.dealnum, a.tot_amt, a.midx, a.ccode, a.ocode, a.sup_notax, a.sup_tax, a.vat, a.sale_dc, a.real_amt) AS a";
            // Because of the inner joins, a record whose customer or office is missing yields no
            // row.
            s += " INNER JOIN customers AS c ON a.ccode = c.code)";
            s += " INNER JOIN offices AS o ON a.ocode = o.code";

            return GVar.Db.GetDataTable(s);
        }

        static DataTable GetReceiptType()
        {
            /*
             수령증 형태 조회
             rcode = 코드값
             rep_name = 라벨명
             rep_col = 컬럼명
             rep_type = 구분
             data_type = 후행 문자
             prod_length = 품명, 규격 총합 길이
             qty_length = 수량 길이
             price_lenght = 단가 길이
             vat_lenght = 부가세 길이
             vat_printyn = 부가세 출력 여부
             total_lenth = 합계 길이 
             bigfontyn = 폰트 사용 여부
            */
            string s = " select d.rcode, b.rep_name, b.rep_alias, b.rep_col, b.rep_type, b.data_type, ";
            // The layout is chosen by the static m_iReceipt, so it must be set before this query
            // runs.
            s += " d.prod_length, d.qty_length, d.price_lenght, d.vat_lenght, d.vat_printyn, d.total_lenght, d.bigfontyn, d.`memo`, m.total_length, d.doublelineyn from receipt_m as m  ";
            s += " inner join receipt_d as d on m.nidx = d.nidx ";
            // The label table name comes from GMod.GetTransTable, and GMod.GetTransWhr appends its
            // condition on alias b.
            s += " left join " + GMod.GetTransTable("receipt_base") + " as b on d.rcode = b.code ";
            s += " where ";
            s += " m.nidx = " + m_iReceipt.ToString();
            s += GMod.GetTransWhr("b");
            // Sorting by seq makes the rows come back in the order the receipt fields are printed.
            s += " order by d.seq ";

            return GVar.Db.GetDataTable(s);
        }

        /// <summary>
        /// Returns the office of the logged-in user, with both address parts joined without a
        /// separator.
        /// </summary>
        static DataTable GetTaxRefundOffice()
        {
            string s = "";
            s = "";
            s += "SELECT o.comp_name, o.comp_sn, CONCAT(o.addr_m, o.addr_d) AS addr, o.ceo_name, o.telno1";
            s += " FROM offices AS o";
            s += " WHERE";
            s += " o.code = " + GVar.LoginUser.OfficeCode.ToString();

            return GVar.Db.GetDataTable(s);
        }

        /// <summary>
        /// Returns tax-refund rows joined to receive through taxRefund_Key.
        /// </summary>
        static DataTable GetTaxRefundExData(int _mkey, bool _RecvCancelYn = false, int taxRefundCancelNidx = -1)
        {
            string s = "";
            s = "";
            s += "SELECT r.dealdate, r.amount, t.recv_vat, t.dpl_tax, t.ic_tax, t.recv_tot_price, t.SerialNumber, t.agreeno, t.agreedate, t.refund_price, t.refund_type, t.total_qty, t.terminalID, t.data_created";
            s += ", t.passport_Number, t.passport_Name, t.passport_NA";
            s += " FROM receive AS r";
            s += " INNER JOIN taxrefunddata AS t ON r.taxRefund_Key = t.midx";
            s += " WHERE";

            // A positive taxRefundCancelNidx selects that single receive record and only refund
            // rows with a negative recv_tot_price. Any value of 0 or below, including the default
            // -1, selects by deal index instead.
            if (taxRefundCancelNidx > 0)
            {
                s += " r.nidx = " + taxRefundCancelNidx.ToString();
                s += " AND t.recv_tot_price < 0";
            }
            else
            {
                s += " r.dealidx = " + _mkey.ToString();
            }

            return GVar.Db.GetDataTable(s);
        }

        /// <summary>
        /// Prints m_iCopy copies of a cash receipt for key iKey, either on the preview window or on
        /// the serial printer. It then optionally repeats the output on the second and third serial
        /// ports.
        /// </summary>
        static void PrintRcptCash(int iKey, Window win)
        {
            DataTable dtTemp = null;
            string sTemp = string.Empty;

            string sTempRcptComp = string.Empty;

            //현금영수증 조회
            dtTemp = GetCashData(iKey).Copy();
            // A null table shows a message and prints nothing.
            if (dtTemp == null)
            {
                System.Windows.MessageBox.Show(Resources.Str09077, Resources.Str01055);
                return;
            }
            else
            {
                //상호(사용처)
                sTempRcptComp = Resources.Str00915;
                // Row 0 is read without a row-count check, so the cash data must contain at least
                // one row.
                if (dtTemp.Rows[0]["submemo"].ToString() != "")
                    sTempRcptComp += "(" + dtTemp.Rows[0]["submemo"].ToString() + ")";
            }


            // If the serial port fails to open, the method returns before any copy is printed and
            // before the sub-ports are tried.
            if (m_bPrintDriveTypeYn) InitDrivePrint(win);
            else
            {
                if (ModSerialPrint.OpenPortSerial(false) == false) return;
            }

            for (int k = 0; k < m_iCopy; k++)
            {
                // The current copy index is stored in the shared static field m_iCopyCheck.
                m_iCopyCheck = k;
                if (m_bPrintDriveTypeYn)
                {
                    // Each copy starts its own page with row counter 0 and a row pitch of 4. The
                    // canvas is cleared so rows from earlier copies are not redrawn.
                    m_ih_base = 4;
                    m_ih = 0;

                    m_wnd.pageCanvas.Children.Clear();
                    m_wnd.Document.CurrentPageIndex = k;
                    Page dp = m_wnd.Document.CurrentPage;

                    //공백 한줄
                    m_wnd.Document.AddBorder(
                        m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, "", m_CMainColor, 11, System.Windows.TextAlignment.Left, false, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                    m_ih++;



                    // The title row is double height, so m_ih is advanced twice to leave room for
                    // it.
                    m_wnd.Document.AddBorder(
                        m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h * 2, sTempRcptComp, m_CMainColor, 21, System.Windows.TextAlignment.Center, false, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                    m_ih++;
                    m_ih++;

                    //공백 한줄
                    m_wnd.Document.AddBorder(
                        m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, "", m_CMainColor, 11, System.Windows.TextAlignment.Left, false, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                    m_ih++;


                    //회사명
                    sTemp = Resources.Str09056 + " " + dtTemp.Rows[0]["comp_name"].ToString();
                    m_wnd.Document.AddBorder(
                        m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sTemp, m_CMainColor, 11, System.Windows.TextAlignment.Left, false, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                    m_ih++;


                    //주소
                    sTemp = Resources.Str09059 + " " + dtTemp.Rows[0]["addr"].ToString();
                    // An address wider than m_iTotalLength gets a double-height border and two
                    // rows instead of being cut.
                    if (StringUtil.GetKoreanLength(sTemp) <= m_iTotalLength)
                    {
                        m_wnd.Document.AddBorder(
                            m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sTemp, m_CMainColor, 11, System.Windows.TextAlignment.Left, false, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                        m_ih++;
                    }
                    else
                    {
                        m_wnd.Document.AddBorder(
                            m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h * 2, sTemp, m_CMainColor, 11, System.Windows.TextAlignment.Left, false, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                        m_ih++;
                        m_ih++;
                    }

                    //사업자번호
                    sTemp = Resources.Str09078 + " " + dtTemp.Rows[0]["comp_sn"].ToString();
                    m_wnd.Document.AddBorder(
                        m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sTemp, m_CMainColor, 11, System.Windows.TextAlignment.Left, false, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                    m_ih++;

                    //대표자
                    sTemp = Resources.Str09079 + " " + dtTemp.Rows[0]["ceo_name"].ToString();
                    m_wnd.Document.AddBorder(
                        m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sTemp, m_CMainColor, 11, System.Windows.TextAlignment.Left, false, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                    m_ih++;

                    //전화번호
                    sTemp = Resources.Str09060 + " " + dtTemp.Rows[0]["telno"].ToString();
                    m_wnd.Document.AddBorder(
                        m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sTemp, m_CMainColor, 11, System.Windows.TextAlignment.Left, false, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                    m_ih++;

                    //구분 라인
                    PrintSplitLisnes();

                    // The amount is parsed as a double in the current culture and formatted with
                    // thousands separators and no decimals. For example, 12345.6 becomes "12,346".
                    String sTempMoney = String.Format("{0:#,##0}", Double.Parse(dtTemp.Rows[0]["amount"].ToString()));
                    //승인번호
                    sTemp = Resources.Str09080 + " " + ModVan.m_dbRowVanIn["sno"].ToString();
                    m_wnd.Document.AddBorder(
                        m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sTemp, m_CMainColor, 11, System.Windows.TextAlignment.Left, false, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                    m_ih++;


                    //사용구분
                    sTemp = Resources.Str02529 + " " + dtTemp.Rows[0]["remarks"].ToString();
                    m_wnd.Document.AddBorder(
                        m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sTemp, m_CMainColor, 11, System.Windows.TextAlignment.Left, false, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                    m_ih++;

                    //금액
                    sTemp = Resources.Str02625 + " " + sTempMoney;
                    m_wnd.Document.AddBorder(
                        m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sTemp, m_CMainColor, 11, System.Windows.TextAlignment.Left, false, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                    m_ih++;


                    //날짜(승인일시)
                    sTemp = Resources.Str09081 + " " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    m_wnd.Document.AddBorder(
                        m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sTemp, m_CMainColor, 11, System.Windows.TextAlignment.Left, false, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                    m_ih++;

                    //대행사명
                    sTemp = Resources.Str09076 + " " + ModVan.m_dbRowVanOut["memcom"].ToString();
                    // Same two-row rule as the address, applied to the memcom value from
                    // ModVan.m_dbRowVanOut.
                    if (StringUtil.GetKoreanLength(sTemp) <= m_iTotalLength)
                    {
                        m_wnd.Document.AddBorder(
                            m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h, sTemp, m_CMainColor, 11, System.Windows.TextAlignment.Left, false, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                        m_ih++;
                    }
                    else
                    {
                        m_wnd.Document.AddBorder(
                            m_wnd.Border(m_x, m_y + (m_ih_base * m_ih), m_w, m_h * 2, sTemp, m_CMainColor, 11, System.Windows.TextAlignment.Left, false, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                        m_ih++;
                        m_ih++;
                    }

                    //구분 라인
                    PrintSplitLisnes();
                }
                else
                {
                    //============================================
                    //시리얼 영수증 프린터
                    ModSerialPrint.PrintInit();

                    //공백 한줄
                    ModSerialPrint.PrintDrawText(" ", false, false, true);

                    //상호(사용처)
                    ModSerialPrint.PrintDrawText(sTempRcptComp, true, true, true);
                    // In serial mode the lines are sent without width checks. Wrapping, if any, is
                    // left to ModSerialPrint.
                    ModSerialPrint.PrintDrawText(" ", true, true, true);

                    //회사명
                    ModSerialPrint.PrintDrawText(Resources.Str09056 + " " + dtTemp.Rows[0]["comp_name"].ToString());

                    //주소
                    ModSerialPrint.PrintDrawText(Resources.Str09059 + " " + dtTemp.Rows[0]["addr"].ToString());

                    //사업자번호
                    ModSerialPrint.PrintDrawText(Resources.Str09078 + " " + dtTemp.Rows[0]["comp_sn"].ToString());

                    //대표자
                    ModSerialPrint.PrintDrawText(Resources.Str09079 + " " + dtTemp.Rows[0]["ceo_name"].ToString());

                    //전화번호
                    ModSerialPrint.PrintDrawText(Resources.Str09060 + " " + dtTemp.Rows[0]["telno"].ToString());

                    //구분 라인
                    PrintSplitLisnes();

                    String sTempMoney = String.Format("{0:#,##0}", Double.Parse(dtTemp.Rows[0]["amount"].ToString()));

                    //승인번호
                    ModSerialPrint.PrintDrawText(Resources.Str09080 + " " + ModVan.m_dbRowVanIn["sno"].ToString());

                    //사용구분
                    ModSerialPrint.PrintDrawText(Resources.Str02529 + " " +  dtTemp.Rows[0]["remarks"].ToString());

                    //금액
                    ModSerialPrint.PrintDrawText(Resources.Str02625 + " " + sTempMoney);


                    //날짜(승인일시)
                    ModSerialPrint.PrintDrawText(Resources.Str09081 + " " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

                    //대행사명
                    ModSerialPrint.PrintDrawText(Resources.Str09076 + " " + ModVan.m_dbRowVanOut["memcom"].ToString());

                    //구분 라인
                    PrintSplitLisnes();

                    // Inside this branch m_bPrintDriveTypeYn is false, so every serial copy ends
                    // with three blank lines and PrintEnd.
                    if (!m_bPrintDriveTypeYn)
                    {
                        //인쇄 끝나면 3줄 띄우고 자르기
                        for (int i = 0; i < 3; i++)
                        {
                            ModSerialPrint.PrintDrawText(" ", false, false, true);
                        }
                        ModSerialPrint.PrintEnd();
                    }
                    //============================================
                }
            }

            // Window mode renders all copy pages at once and shows them modally after the loop.
            // Serial mode only closes the port here.
            if (m_bPrintDriveTypeYn)
            {
                m_wnd.DrawPage();
                m_wnd.ShowDialog();
            }
            else ModSerialPrint.ClosePortSerial();
            //============================================
            //서브 시리얼 영수증 프린터
            if (Settings.Default.POS_OpenMultiPort && GVar.ConfigDB.AddonZalletra563Yn)
            {
                for (int i = 0; i < m_iCopy; i++)
                {
                    // Ports 2 and 3 are opened separately for each copy. A port that fails to open
                    // is skipped for that copy without affecting the other.
                    if (ModSerialPrint.OpenPortSerial2(false) == true)
                    {
                        ModSerialPrint.PrintInit2();

                        ModSerialPrint.PrintDrawText2();

                        ModSerialPrint.PrintEnd2();
                        ModSerialPrint.ClosePortSerial2();
                    }

                    if (ModSerialPrint.OpenPortSerial3(false) == true)
                    {
                        ModSerialPrint.PrintInit3();

                        ModSerialPrint.PrintDrawText3();

                        ModSerialPrint.PrintEnd3();
                        ModSerialPrint.ClosePortSerial3();
                    }
                }
            }
            //============================================
        }
    }
}
