/*
 * Prints the lines of a held sale as a receipt. The output goes either to a page in a preview
 * window as bordered text rows, or to a serial receipt printer as text lines, depending on
 * m_bPrintDriveTypeYn. PrintSaleHold loads the hold rows and builds a layout table by copying the
 * receipt-type rows position by position. It then picks a line width of 42 or 48 from the settings
 * and walks the layout once per copy, printing a text field, the item table, a field computed at
 * print time, or nothing for each layout row. It relies on static state shared with the rest of
 * the partial class, such as m_iTotalLength, m_wnd and the row counter m_ih, and it calls
 * InitReceipt before anything is loaded. The serial port is opened before the copy loop and closed
 * after it, while driver output is drawn and shown only once every copy is on its page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Media;
using MjLib;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Xps.Packaging;
using DevExpress.Xpf.Printing;
using MjLib.DB;
using System.Windows.Documents;

namespace J3Main.BaseClasses
{
    public static partial class PosReceiptPrint
    {
        /// <summary>
        /// holdNo selects the hold rows, and win is only handed to InitDrivePrint. printCount sets
        /// how many copies are produced. With a printCount of zero or less, the copy loop draws
        /// nothing, yet the serial port is still opened and closed, or the empty window is still
        /// drawn and shown.
        /// </summary>
        public static void PrintSaleHold(string holdNo, Window win,int printCount)
        {
            // dtHoldData holds one row per held item. Its first row also supplies every header
            // field, such as c_comp_name and the columns named by rep_col.
            DataTable dtHoldData = null;
            DataTable dtHoldPrintType = null;
            DataTable dtReceiptType = null;

            string strNowDateTime = string.Empty;
            string strReportName = string.Empty;
            string strTitle00 = string.Empty;
            string strTitle01_01 = string.Empty;
            string strTitle01_02 = string.Empty;
            string strTitle01_03 = string.Empty;
            string strTitle02 = string.Empty;
            int max;
            // buff carries the product text of the current item from the name-building step to the
            // 2-line wrapping call, and it is rebuilt for every item.
            string buff = string.Empty;
            double qty;
            double price;
            double tot_amt;
            // Taken from the item-table layout row, this value later decides which code column, if
            // any, prefixes product names in 2-line mode.
            int nBigFontYn = 0;

            // m_iReceipt is set before InitReceipt is called, so InitReceipt already sees the
            // value 1.
            m_iReceipt = 1;

            InitReceipt();
            // 출력 타입에 맞는 출력물 조회하여 전표 출력
            // 전체 리스트 조회
            dtHoldData = GetSaleHoldData(holdNo);
            // A null result ends the call with a message box only; no port or window has been
            // opened at this point.
            if (dtHoldData == null)
            {
                MessageBox.Show(Properties.Resources.Str09069, Properties.Resources.Str01055);
                return;
            }


            // dtReceiptType is a Copy(), so nothing done here alters the table that GetReceiptType
            // returns. All later edits are made to dtHoldPrintType rows.
            dtReceiptType = GetReceiptType().Copy();
            // InitSaleHoldPrintTypeColumn supplies the table whose rows are filled in next. The
            // two tables are matched by row position, not by any key.
            dtHoldPrintType = InitSaleHoldPrintTypeColumn();

            // Row i of the layout receives every field of row i of the receipt type. Rows[i]
            // throws IndexOutOfRangeException if the receipt-type table has fewer rows than the
            // layout table, so it must have at least as many.
            for (int i = 0; i < dtHoldPrintType.Rows.Count; i++)
            {
                DataRow _row = dtHoldPrintType.Rows[i];
                string _rcol = _row["rep_col"].ToString();

                DataRow _reprow = dtReceiptType.Rows[i];
                if (_reprow != null)
                {
                    _row["rcode"] = _reprow["rcode"];
                    _row["rep_name"] = _reprow["rep_name"];
                    _row["rep_alias"] = _reprow["rep_alias"];
                    _row["rep_col"] = _reprow["rep_col"];
                    _row["rep_type"] = _reprow["rep_type"];
                    _row["data_type"] = _reprow["data_type"];
                    _row["prod_length"] = _reprow["prod_length"];
                    _row["qty_length"] = _reprow["qty_length"];
                    // The spellings price_lenght, vat_lenght and total_lenght are the real column
                    // names and are read again when the item table is laid out. total_length is a
                    // separate column, used for the line width.
                    _row["price_lenght"] = _reprow["price_lenght"];
                    _row["vat_lenght"] = _reprow["vat_lenght"];
                    _row["total_lenght"] = _reprow["total_lenght"];
                    _row["bigfontyn"] = _reprow["bigfontyn"];
                    _row["memo"] = _reprow["memo"];
                    _row["total_length"] = _reprow["total_length"];
                    _row["doublelineyn"] = _reprow["doublelineyn"];
                    _row["vat_printyn"] = _reprow["vat_printyn"];
                }
            }


            if (dtHoldPrintType.Rows.Count > 0)
            {
                // The first layout row's total_length is the starting width, and 42 is used when
                // it converts to 0.
                m_iTotalLength = GMod.ConvertToInt(dtHoldPrintType.Rows[0]["total_length"].ToString());
            }
            //default
            if (m_iTotalLength == 0)
            {
                m_iTotalLength = 42;
            }

            // Every branch of this chain assigns 48 or 42 from the POS settings. The first test
            // gives 48 only when POS_Van is 0, POS_KsnetTermianl is 1, POS_Ksnet1030 is 0 and
            // POS_PrintYn is set. POS_Van values 4, 5, 7 and 8 give 48. POS_Van 10 gives 48 with
            // POS_Ksnet1030 at 0 and 42 otherwise. Every other case gives 42.
            if (Properties.Settings.Default.POS_Van == 0 && Properties.Settings.Default.POS_KsnetTermianl == 1 && Properties.Settings.Default.POS_Ksnet1030 == 0 && Properties.Settings.Default.POS_PrintYn)
            {
                m_iTotalLength = 48;
            }
            else if (Properties.Settings.Default.POS_Van == 4 || Properties.Settings.Default.POS_Van == 5 || Properties.Settings.Default.POS_Van == 7)
            {
                m_iTotalLength = 48;
            }
            else if (Properties.Settings.Default.POS_Van == 8)
            {
                m_iTotalLength = 48;
            }
            else if (Properties.Settings.Default.POS_Van == 10)
            {
                if (Properties.Settings.Default.POS_Ksnet1030 == 0)
                {
                    m_iTotalLength = 48;
                }
                else
                {
                    m_iTotalLength = 42;
                }
            }
            else
            {
                m_iTotalLength = 42;
            }

            // Driver printing then forces 42 whatever the chain chose. A positive POS_Line
            // overrides both: 1 means 48, 2 means 42, and any other positive value leaves the
            // width as it stands.
            if (m_bPrintDriveTypeYn)
            {
                m_iTotalLength = 42;
            }
            if(Properties.Settings.Default.POS_Line > 0)
            {
                
                switch(Properties.Settings.Default.POS_Line)
                {
                    case 1:
                        m_iTotalLength = 48;
                        break;
                    case 2:
                        m_iTotalLength = 42;
                        break;
                }

            }
            // These checks run before any port or window is opened, so a missing or empty layout
            // ends the call with just a message.
            if (dtHoldPrintType == null)
            {
                MessageBox.Show(Properties.Resources.Str09070, Properties.Resources.Str01055);
                return;
            }

            if (dtHoldPrintType.Rows.Count == 0)
            {
                MessageBox.Show(Properties.Resources.Str09071, Properties.Resources.Str01055);
                return;
            }
            m_x = 3;  //기본 x좌표
          
            m_y = 3; //기본 y좌표

            // A receipt printer whose configured name contains both tested substrings starts one
            // unit nearer the edge in both directions.
            if (!Properties.Settings.Default.Printer_PosReceipt.Equals("") && Properties.Settings.Default.Printer_PosReceipt.Contains("SRP") && Properties.Settings.Default.Printer_PosReceipt.Contains("350"))
            {
                m_x = 2;  //기본 x좌표
                m_y = 2;  //기본 y좌표

            }
            // m_w is passed as the width argument of nearly every border drawn in driver mode. It
            // is 60 when PrintControl is 100 and 67 for any other value.
            if (Properties.Settings.Default.PrintControl == 100)
            {
                m_w = 60;
            }
            else
            {
                m_w = 67;
            }

            m_h = 4;  //라인별 기본 높이

            // The title is built once from the first hold row and reused for every copy. A hold
            // table with zero rows throws IndexOutOfRangeException here.
            strTitle00 = dtHoldData.Rows[0]["c_comp_name"].ToString() + " 보류건";

            // Driver mode prepares m_wnd through InitDrivePrint. Serial mode opens the port first
            // and returns without further output here if opening fails.
            if (m_bPrintDriveTypeYn)
            {
                InitDrivePrint(win);
            }
            else
            {
                if (!ModSerialPrint.OpenPortSerial(false, 0))
                {
                    return;
                }
            }

            for (int ii = 0; ii < printCount; ii++)
            {
                // The pass index is stored in the shared field m_iCopyCheck before anything of
                // this copy is drawn.
                m_iCopyCheck = ii;
                if (m_bPrintDriveTypeYn)
                {
                    // Each copy starts on its own page: the canvas is cleared, the current page
                    // becomes index ii, and m_ih restarts at 0. Every border is placed at m_y + 4
                    // * m_ih, and since m_h is also 4, a border m_h tall fills exactly one step of
                    // m_ih. Example: with m_y at 3, the third slot (m_ih 2) sits at 11.
                    m_ih_base = 4;
                    m_ih = 0;
                    m_wnd.pageCanvas.Children.Clear();
                    m_wnd.Document.CurrentPageIndex = ii;
                    var item = m_wnd.Document.CurrentPage;
                    //------------------------------------------------
                    // 전표 타이틀 출력
                    //------------------------------------------------
                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, "", m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                    ++m_ih;

                    // The title border is twice m_h tall at font size 21, so m_ih is advanced
                    // twice after it before the trailing blank slot.
                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h * 2, strTitle00, m_CMainColor, 21, TextAlignment.Center, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                    ++m_ih;

                    ++m_ih;
                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, "", m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                    ++m_ih;
                }
                else
                {
                    // Serial copies begin with PrintInit, then the title and a blank line sent
                    // with the same three flags.
                    ModSerialPrint.PrintInit();
                    ModSerialPrint.PrintDrawText(strTitle00, true, true, true);
                    ModSerialPrint.PrintDrawText(" ", true, true, true);
                }



                // strBuff1 holds the text of the line being built and is reassigned by each branch
                // below. strBuff2 only ever holds a formatted number.
                string strBuff1 = "";
                string strBuff2 = "";

                DataRow m_row;
                // Header fields always read the first hold row, whichever item it belongs to.
                m_row = dtHoldData.Rows[0];
                for (int i = 0; i < dtHoldPrintType.Rows.Count; i++)
                {
                    DataRow _row = dtHoldPrintType.Rows[i];

                    // Layout rows drive the output in order. An rcode of 0 is handed to
                    // PrintSplitLisnes and nothing else is printed for that row. Otherwise
                    // rep_type picks the branch: 0 and 5 are single fields, 1 is the item table, 2
                    // is a field computed at print time, and 3 or any other value prints nothing.
                    // int.Parse throws FormatException if one of these cells is not an integer.
                    if (int.Parse(_row["rcode"].ToString()) == 0)
                    {
                        PrintSplitLisnes();
                        continue;
                    }
                    else if (int.Parse(_row["rep_type"].ToString()) == 0 ||
                        int.Parse(_row["rep_type"].ToString()) == 5)
                    {
                        // Type 5 rows print only when GVar.ConfigDB.AddonPointManage is true; type
                        // 0 rows always pass this test.
                        if (GVar.ConfigDB.AddonPointManage || GMod.ConvertToInt(_row["rep_type"].ToString()) != 5)
                        {

                            if (int.Parse(_row["data_type"].ToString()) == 0)
                            {
                                // The alias is rewritten in the layout row itself, so later copies
                                // already hold the replaced text and the test finds nothing more
                                // to replace. The value is read from the hold column named by
                                // rep_col, and the DataRow indexer throws ArgumentException if no
                                // such column exists.
                                if (_row["rep_alias"].ToString().Contains("거래번호"))
                                {
                                     _row["rep_alias"]= _row["rep_alias"].ToString().Replace("거래번호", "보류번호");
                                }
                                strBuff1 = _row["rep_alias"].ToString() + " " + m_row[_row["rep_col"].ToString()].ToString();

                                if (_row["doublelineyn"].ToString() == "1")
                                {
                                    strTitle02 = string.Empty;
                                    strTitle01_01 = string.Empty;
                                    strTitle01_02 = string.Empty;
                                    strTitle01_03 = string.Empty;
                                    buff = _row["rep_alias"].ToString() + " ";
                                }
                            }
                            else
                            {
                                // Numeric fields keep the alias at the left and pad the amount,
                                // formatted with thousands separators and no decimals, so the line
                                // fills m_iTotalLength. Example: a width of 42 and an alias
                                // measured 8 by GetKoreanLength give max 34, so "12,345" gets 28
                                // leading spaces. A bigfontyn of 1 takes one more column off the
                                // padding.
                                strBuff1 = _row["rep_alias"].ToString();

                                string _col = "";

                                _col = _row["rep_col"].ToString();
                                // The layout column tot_amt is read from tot_amt2 in the hold
                                // data. The tot_amt column itself serves as each item's line total
                                // further down.
                                if (_col.Equals("tot_amt"))
                                    _col = "tot_amt2";

                                strBuff2 = string.Format("{0:#,##0}", double.Parse(m_row[_col].ToString()));
                                max = MjLib.StringUtil.GetKoreanLength(strBuff1);
                                max = m_iTotalLength - max;
                                if (int.Parse(_row["bigfontyn"].ToString()) == 1)
                                    --max;
                                strBuff1 = strBuff1 + strBuff2.PadLeft(max, ' ');
                            }

                            // In driver mode, the fit test compares the GetKoreanLength width with
                            // m_iTotalLength, and a line that fits takes one slot. For a longer
                            // line, a double-line row is split into several slots, a row named
                            // "전표비고" gets one tall border, and any other row gets a double-height
                            // border and two slots.
                            if (m_bPrintDriveTypeYn)
                            {
                                if (int.Parse(_row["bigfontyn"].ToString()) == (int)EmBigFontYn.NO)
                                {
                                    // 42 이하
                                    if (MjLib.StringUtil.GetKoreanLength(strBuff1) <= m_iTotalLength)
                                    {
                                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, strBuff1, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                        ++m_ih;
                                    }
                                    else if (_row["doublelineyn"].ToString() == "1") // 2줄출력일 경우
                                    {
                                        // SetJuso splits the line for the current width into up to
                                        // three parts. Empty parts are skipped, so no blank slot
                                        // is left behind.
                                        SetJuso(strBuff1, m_iTotalLength, out strTitle01_01, out strTitle01_02, out strTitle01_03);
                                        if (strTitle01_01 != "")
                                        {
                                            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, strTitle01_01, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                            ++m_ih;
                                        }
                                        if (strTitle01_02 != "")
                                        {
                                            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, strTitle01_02, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                            ++m_ih;
                                        }
                                        if (strTitle01_03 != "")
                                        {
                                            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, strTitle01_03, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                            ++m_ih;
                                        }

                                    }
                                    else if (_row["rep_name"].ToString() == "전표비고" && strBuff1.Length > m_iTotalLength)
                                    {
                                        // The line count uses the plain character count, not
                                        // GetKoreanLength. Example: 100 characters at width 42
                                        // give Ceiling(2.38) = 3, so the border is 3 * m_h tall
                                        // and m_ih advances three times.
                                        double lineCount = Math.Ceiling(Convert.ToDouble(strBuff1.Length) / Convert.ToDouble(m_iTotalLength));
                                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h * lineCount, strBuff1, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                        for (int iLine = 0; iLine < lineCount; iLine++)
                                        {
                                            ++m_ih;
                                        }
                                    }
                                    else   // 42 초과
                                    {
                                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h * 2, strBuff1, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                        ++m_ih;
                                        ++m_ih;
                                    }
                                }
                                else
                                {
                                    // The big-font variants pass true as the ninth Border
                                    // argument, and for a fitting line they also pass one extra
                                    // unit of width (m_w + 1). The slot counting matches the
                                    // normal-font branch.
                                    if (MjLib.StringUtil.GetKoreanLength(strBuff1) <= m_iTotalLength)
                                    {
                                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w + 1, m_h, strBuff1, m_CMainColor, 12, TextAlignment.Left, true, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                        ++m_ih;
                                    }
                                    else if (_row["doublelineyn"].ToString() == "1") // 2줄출력일 경우
                                    {
                                        SetJuso(strBuff1, m_iTotalLength, out strTitle01_01, out strTitle01_02, out strTitle01_03);
                                        if (strTitle01_01 != "")
                                        {
                                            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, strTitle01_01, m_CMainColor, 12, TextAlignment.Left, true, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                            ++m_ih;
                                        }
                                        if (strTitle01_02 != "")
                                        {
                                            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, strTitle01_02, m_CMainColor, 12, TextAlignment.Left, true, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                            ++m_ih;
                                        }
                                        if (strTitle01_03 != "")
                                        {
                                            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, strTitle01_03, m_CMainColor, 12, TextAlignment.Left, true, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                            ++m_ih;
                                        }
                                    }
                                    else if (_row["rep_name"].ToString() == "전표비고" && strBuff1.Length > m_iTotalLength)
                                    {
                                        double lineCount = Math.Ceiling(Convert.ToDouble(strBuff1.Length) / Convert.ToDouble(m_iTotalLength));
                                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h * lineCount, strBuff1, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                        for (int iLine = 0; iLine < lineCount; iLine++)
                                        {
                                            ++m_ih;
                                        }
                                    }
                                    else
                                    {
                                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h * 2, strBuff1, m_CMainColor, 12, TextAlignment.Left, true, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                        ++m_ih;
                                        ++m_ih;
                                    }
                                }
                            }
                            else
                            {
                                // Serial output has no slots, so each piece is sent as its own
                                // text line. A too-wide rcode 35 row is cut in two: KorPad gives
                                // the first part at the line width, and the second line is the
                                // full text with that part deleted.
                                if (int.Parse(_row["bigfontyn"].ToString()) == (int)EmBigFontYn.NO)
                                {
                                    if (int.Parse(_row["rcode"].ToString()) == 35)
                                    {
                                        if (MjLib.StringUtil.GetKoreanLength(strBuff1) <= m_iTotalLength)
                                        {
                                            ModSerialPrint.PrintDrawText(strBuff1, false, false, true);
                                        }
                                        else
                                        {
                                            string strTemp = KorPad(strBuff1, m_iTotalLength, false, false);
                                            ModSerialPrint.PrintDrawText(strTemp, false, false, true);
                                            ModSerialPrint.PrintDrawText(strBuff1.Replace(strTemp, ""), false, false, true);
                                        }
                                    }
                                    else if (_row["doublelineyn"].ToString() == "1") // 2줄출력일 경우
                                    {
                                        // Each non-empty part from SetJuso goes out as a separate
                                        // line. Rows that are neither rcode 35 nor double-line are
                                        // sent whole as one line.
                                        SetJuso(strBuff1, m_iTotalLength, out strTitle01_01, out strTitle01_02, out strTitle01_03);
                                        if (strTitle01_01 != "")
                                        {
                                            ModSerialPrint.PrintDrawText(strTitle01_01, false, false, true);
                                        }
                                        if (strTitle01_02 != "")
                                        {
                                            ModSerialPrint.PrintDrawText(strTitle01_02, false, false, true);
                                        }
                                        if (strTitle01_03 != "")
                                        {
                                            ModSerialPrint.PrintDrawText(strTitle01_03, false, false, true);

                                        }
                                    }
                                    else
                                    {
                                        ModSerialPrint.PrintDrawText(strBuff1, false, false, true);
                                    }

                                }
                                else
                                {
                                    // Big-font serial lines pass the result of comparing
                                    // EmBigFontYn.YES with 1 as the third argument. The splitting
                                    // rules match the normal-font branch above.
                                    if (int.Parse(_row["rcode"].ToString()) == 35)
                                    {
                                        if (MjLib.StringUtil.GetKoreanLength(strBuff1) <= m_iTotalLength)
                                        {
                                            ModSerialPrint.PrintDrawText(strBuff1, false, false, true);
                                        }
                                        else
                                        {
                                            string strTemp = KorPad(strBuff1, m_iTotalLength, false, false);
                                            ModSerialPrint.PrintDrawText(strTemp, false, (int)EmBigFontYn.YES == 1, true);
                                            ModSerialPrint.PrintDrawText(strBuff1.Replace(strTemp, ""), false, (int)EmBigFontYn.YES == 1, true);
                                        }
                                    }
                                    else if (_row["doublelineyn"].ToString() == "1") // 2줄출력일 경우
                                    {
                                        SetJuso(strBuff1, m_iTotalLength, out strTitle01_01, out strTitle01_02, out strTitle01_03);
                                        if (strTitle01_01 != "")
                                        {
                                            ModSerialPrint.PrintDrawText(strTitle01_01, false, (int)EmBigFontYn.YES == 1, true);
                                        }

                                        if (strTitle01_02 != "")
                                        {
                                            ModSerialPrint.PrintDrawText(strTitle01_02, false, (int)EmBigFontYn.YES == 1, true);
                                        }

                                        if (strTitle01_03 != "")
                                        {
                                            ModSerialPrint.PrintDrawText(strTitle01_03, false, (int)EmBigFontYn.YES == 1, true);
                                        }
                                    }
                                    else
                                    {
                                        ModSerialPrint.PrintDrawText(strBuff1, false, (int)EmBigFontYn.YES == 1, true);
                                    }
                                }
                            }
                        }

                        // continue skips the remaining branches for this layout row, including
                        // type 5 rows that were filtered out above.
                        continue;
                    }
                    else if (int.Parse(_row["rep_type"].ToString()) == 1)
                    {
                        nBigFontYn = int.Parse(_row["bigfontyn"].ToString());

                        {
                            // min is the sum of the column widths, counting the VAT column only
                            // when vat_printyn is "1". On a 48-wide line, a sum under 48 becomes
                            // 26, 6, 8, 8 (or 18, 6, 8, 8, 8 with VAT), summing to 48. On a
                            // 42-wide line, a sum over 42 becomes 20, 6, 8, 8 (or 12, 6, 8, 8, 8),
                            // summing to 42. The widths are written back into the row, so later
                            // copies find exact sums and keep them.
                            double min = 0;
                            if (_row["vat_printyn"].ToString() == "1")
                            {
                                min = GMod.ConvertToDouble(_row["prod_length"].ToString()) + GMod.ConvertToDouble(_row["qty_length"].ToString())
                                            + GMod.ConvertToDouble(_row["price_lenght"].ToString()) + GMod.ConvertToDouble(_row["vat_lenght"].ToString())
                                            + GMod.ConvertToDouble(_row["total_lenght"].ToString());
                            }
                            else
                            {
                                min = GMod.ConvertToDouble(_row["prod_length"].ToString()) + GMod.ConvertToDouble(_row["qty_length"].ToString())
                                            + GMod.ConvertToDouble(_row["price_lenght"].ToString()) + GMod.ConvertToDouble(_row["total_lenght"].ToString());
                            }

                            if (m_iTotalLength == 48)
                            {
                                if (min < 48)
                                {
                                    _row["prod_length"] = 26;
                                    _row["qty_length"] = 6;
                                    _row["price_lenght"] = 8;
                                    if (_row["vat_printyn"].ToString() == "1")
                                    {
                                        _row["prod_length"] = 18;
                                        _row["vat_lenght"] = 8;
                                    }
                                    _row["total_lenght"] = 8;
                                }
                            }
                            else
                            {
                                if (min > 42)
                                {
                                    _row["prod_length"] = 20;
                                    _row["qty_length"] = 6;
                                    _row["price_lenght"] = 8;
                                    if (_row["vat_printyn"].ToString() == "1")
                                    {
                                        _row["prod_length"] = 12;
                                        _row["vat_lenght"] = 8;
                                    }
                                    _row["total_lenght"] = 8;
                                }
                            }
                        }

                        // The title line pads the product title with KorPad to prod_length and the
                        // other titles to their own widths with the extra true argument. The (int)
                        // casts unbox the cells, so these width columns must hold int values; any
                        // other stored type throws InvalidCastException.
                        strBuff1 = KorPad(Properties.Resources.Str02455, (int)_row["prod_length"]);
                        strBuff1 = strBuff1 + KorPad(Properties.Resources.Str00092, (int)_row["qty_length"], true);
                        strBuff1 = strBuff1 + KorPad(Properties.Resources.Str00087, (int)_row["price_lenght"], true);
                        if (_row["vat_printyn"].ToString() == "1")
                        {
                            strBuff1 = strBuff1 + KorPad(Properties.Resources.Str00113, (int)_row["vat_lenght"], true);
                        }
                        strBuff1 = strBuff1 + KorPad(Properties.Resources.Str00442, (int)_row["total_lenght"], true);
                        // A separator follows the title line in both output modes.
                        if (m_bPrintDriveTypeYn)
                        {
                            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, strBuff1, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                            ++m_ih;

                            PrintSplitLisnes();
                        }
                        else
                        {
                            ModSerialPrint.PrintDrawText(strBuff1, false, false, true);
                            PrintSplitLisnes();
                        }

                        // list is cleared for each item and holds either the whole name, or its
                        // shortened first part followed by the remainder. Only list[0] is printed
                        // here.
                        List<string> list = new List<string>();
                        for (int j = 0; j < dtHoldData.Rows.Count; j++)
                        {
                            DataRow row2 = dtHoldData.Rows[j];
                            if (m_b2LineYn)
                            {
                                // In 2-line mode the name is kept whole, prefixed with "*" when
                                // tax_type is 0, and wrapping is left to
                                // PrintWrappedReceiptProductName.
                                buff = (int.Parse(row2["tax_type"].ToString()) == 0 ? "*" : "") + row2["pname"].ToString();

                            }
                            else
                            {
                                // In single-line mode the name is fitted to nKLength, which is two
                                // columns narrower when order numbers are printed. If the trimmed
                                // KorPad result is shorter than the name, the name is split into
                                // that result and the remaining characters; otherwise it is kept
                                // whole.
                                buff = "";

                                string strBuffTxt = row2["pname"].ToString();
                                int nKLength = 0;

                                if (m_bIsPrintOrderNumber)
                                {
                                    nKLength = (int)_row["prod_length"] - 2;
                                }
                                else
                                {
                                    nKLength = (int)_row["prod_length"];
                                }
                                list.Clear();
                                string bufferTes = KorPad(strBuffTxt, nKLength, false).TrimEnd();
                                if (strBuffTxt.Length > bufferTes.Length)
                                {
                                    if (m_b2LineYn)
                                    {
                                        int _yntemp = -2;
                                        if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_2줄인쇄_상품명", false.ToString()) == false.ToString())
                                        {
                                            _yntemp += -2;
                                        }
                                        if (m_bIsPrintOrderNumber)
                                        {
                                            _yntemp += -2;
                                        }
                                        bufferTes = KorPad(strBuffTxt, m_iTotalLength + _yntemp, false).TrimEnd();
                                    }

                                    list.Add(bufferTes);
                                    list.Add(strBuffTxt.Substring(bufferTes.Length, strBuffTxt.Length - bufferTes.Length));
                                }
                                else
                                {
                                    list.Add(strBuffTxt);
                                }

                                if (int.Parse(row2["tax_type"].ToString()) == 0)
                                {
                                    buff = "*";
                                }

                                // User settings are read as strings and compared with
                                // bool.ToString(), so a setting counts as on only when stored as
                                // "True". With this setting off, a non-empty pnorm is appended in
                                // parentheses to the shortened name.
                                if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_2줄인쇄_상품명", false.ToString()) == true.ToString())
                                {
                                    buff += list[0];
                                }
                                else
                                {
                                    buff += list[0];

                                    if (row2["pnorm"].ToString() != "")
                                    {
                                        buff = buff + "(" + row2["pnorm"].ToString() + ")";
                                    }
                                }
                            }

                            // These casts unbox the cells directly, so qty, price and tot_amt must
                            // be double-typed. Any other type, or DBNull, throws
                            // InvalidCastException.
                            qty = (double)row2["qty"];
                            price = (double)row2["price"];
                            tot_amt = (double)row2["tot_amt"];

                            bool isVatInclude = false;
                            // isVatInclude is true only in 2-line mode with the POS_2줄인쇄_상품명
                            // setting on. It then leaves the product column of the first line
                            // empty and is passed on to the wrapping helper.
                            if (m_b2LineYn && GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_2줄인쇄_상품명", false.ToString()) == true.ToString())
                            {
                                isVatInclude = true;
                            }

                            if (m_b2LineYn)
                            {
                                // When bigfontyn is YES_FONTGROUP1 or YES_FONTGROUP2 and the
                                // matching code1 or code2 is non-empty, that code is put in
                                // parentheses before the name. The product column itself holds
                                // pce_bcode1, unless bigfontyn is YES_FONTGROUP3 or isVatInclude
                                // is true, in which case it is left empty.
                                if (nBigFontYn == (int)EmBigFontYn.YES_FONTGROUP1 && row2["code1"].ToString() != "")
                                {
                                    buff = "(" + row2["code1"].ToString() + ")" + buff;
                                }
                                else if (nBigFontYn == (int)EmBigFontYn.YES_FONTGROUP2 && row2["code2"].ToString() != "")
                                {
                                    buff = "(" + row2["code2"].ToString() + ")" + buff;
                                }

                                strBuff1 = KorPad((nBigFontYn == (int)EmBigFontYn.YES_FONTGROUP3 || isVatInclude ? string.Empty : row2["pce_bcode1"].ToString()), ((int)_row["prod_length"]), false);

                            }
                            else
                            {
                                // Three columns are kept free for the order number, which is two
                                // digits and a space, so item 1 gets "01 ". Example: a prod_length
                                // of 20 leaves 17 columns for the name.
                                int _pl = (int)_row["prod_length"];
                                if (m_bIsPrintOrderNumber)
                                {
                                    _pl -= 3;
                                }
                                strBuff1 = KorPad(buff, _pl, false);
                            }

                            // buff takes the number here so that the 2-line wrapping sees it. The
                            // single-line path adds the number to strBuff1 later instead, because
                            // strBuff1 was built from buff before this step.
                            if (m_bIsPrintOrderNumber)
                            {
                                buff = string.Format("{0:00} ", (j + 1)) + buff;
                            }

                            // The quantity uses the format from GVar.ConfigDB.GetQtyStringFormat,
                            // and the price column is added only when its width is positive. The
                            // total is right-aligned with thousands separators. Example: a total
                            // of 15000 in a width of 8 becomes "  15,000".
                            strBuff1 = strBuff1 + (string.Format(GVar.ConfigDB.GetQtyStringFormat(), qty)).PadLeft((int)_row["qty_length"], ' ');
                            if ((int)_row["price_lenght"] > 0)
                            {
                                strBuff1 = strBuff1 + string.Format("{0:#,##0}", price).PadLeft((int)_row["price_lenght"], ' ');
                            }

                            if (_row["vat_printyn"].ToString() == "1")
                            {
                                strBuff1 = strBuff1 + string.Format("{0:#,##0}", price).PadLeft((int)_row["vat_lenght"], ' ');
                            }
                            strBuff1 = strBuff1 + string.Format("{0:#,##0}", tot_amt).PadLeft((int)_row["total_lenght"], ' ');

                            // Each item takes exactly one slot in driver mode, in either the
                            // single-line or the 2-line layout.
                            if (m_bPrintDriveTypeYn)
                            {
                                if (!m_b2LineYn)
                                {
                                    if (m_bIsPrintOrderNumber)
                                    {
                                        strBuff1 = string.Format("{0:00} ", (j + 1)) + strBuff1;
                                    }
                                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, (m_y + m_ih_base * m_ih), m_w, m_h, strBuff1, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                    ++m_ih;
                                }
                                else
                                {
                                    // The helper receives the prefixed name, pnorm, the number
                                    // columns already built, the product width and isVatInclude.
                                    // Its result is drawn as this item's single border.
                                    strBuff1 = PrintWrappedReceiptProductName(buff, row2["pnorm"].ToString(), strBuff1, (int)_row["prod_length"], isVatInclude);

                                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, (m_y + m_ih_base * m_ih), m_w, m_h, strBuff1, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                    ++m_ih;
                                }
                            }
                            else
                            {
                                if (!m_b2LineYn)
                                {
                                    if (m_bIsPrintOrderNumber)
                                    {
                                        strBuff1 = string.Format("{0:00} ", (j + 1)) + strBuff1;
                                    }
                                    ModSerialPrint.PrintDrawText(strBuff1, false, false, true);
                                }
                                else
                                {
                                    strBuff1 = PrintWrappedReceiptProductName(buff, row2["pnorm"].ToString(), strBuff1, (int)_row["prod_length"], isVatInclude);
                                   ModSerialPrint.PrintDrawText(strBuff1, false, false, true);
                                }
                            }

                            // When the POS_할인표시 setting is on and dc is non-zero, an extra line
                            // shows the resource label in the product column, blanks under the
                            // quantity, price and VAT columns, and the discount in the total
                            // column. dc is unboxed as double like the amounts above.
                            if (GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_할인표시", false.ToString()) == true.ToString() && (double)row2["dc"] != 0.0)
                            {
                                strBuff1 = "";
                                strBuff1 = KorPad(Properties.Resources.Str02179, ((int)_row["prod_length"]), false);
                                strBuff1 = strBuff1 + "".PadLeft((int)_row["qty_length"], ' ');
                                strBuff1 = strBuff1 + "".PadLeft((int)_row["price_lenght"], ' ');
                                if (_row["vat_printyn"].ToString() == "1")
                                {
                                    strBuff1 = strBuff1 + "".PadLeft((int)_row["vat_lenght"], ' ');
                                }
                                strBuff1 = strBuff1 + string.Format("{0:#,##0}", (double)row2["dc"]).PadLeft((int)_row["total_lenght"], ' ');
                                if (m_bPrintDriveTypeYn)
                                {
                                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, (m_y + m_ih_base * m_ih), m_w, m_h, strBuff1, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                    ++m_ih;
                                }
                                else
                                {
                                    ModSerialPrint.PrintDrawText(strBuff1, false, false, true);
                                }
                            }
                        }
                    }
                    else if (int.Parse(_row["rep_type"].ToString()) == 2)
                    {
                        // rcode 6 prints the alias and the logged-in user's name. rcode 10 prints
                        // the alias and the current time, with a non-empty POS name added in
                        // parentheses and the whole line cut by KorPad to the width. Example: an
                        // alias of 4, a space, 19 time characters, " (" and ")" already take 27
                        // columns before the name. rcodes 14 and 24 assign nothing.
                        switch (int.Parse(_row["rcode"].ToString()))
                        {
                            case 6: //담당
                                strBuff1 = _row["rep_alias"].ToString() + " " + GVar.LoginUser.UserName;
                                break;
                            case 10: //포스단말기	
                                strBuff1 = Properties.Settings.Default.POS_Name;
                                if (strBuff1 != "")
                                {
                                    strBuff1 = KorPad(_row["rep_alias"].ToString() + " " + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " (" + strBuff1 + ")", m_iTotalLength, false);
                                }
                                else
                                {
                                    strBuff1 = _row["rep_alias"].ToString() + " " + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                                }
                                break;
                            case 14: //신용카드매출일
                            case 24: //현금영수증발행일
                                break;
                        }

                        // The field is drawn in one slot whatever its length. Big-font rows pass
                        // true as the ninth Border argument, or the YES comparison as the serial
                        // third argument.
                        if (m_bPrintDriveTypeYn)
                        {
                            if (int.Parse(_row["bigfontyn"].ToString()) == (int)EmBigFontYn.NO)
                            {
                                m_wnd.Document.AddBorder(m_wnd.Border(m_x, (m_y + m_ih_base * m_ih), m_w, m_h, strBuff1, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                ++m_ih;
                            }
                            else
                            {
                                m_wnd.Document.AddBorder(m_wnd.Border(m_x, (m_y + m_ih_base * m_ih), m_w, m_h, strBuff1, m_CMainColor, 12, TextAlignment.Left, true, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                                ++m_ih;
                            }
                        }
                        else
                        {
                            if (int.Parse(_row["bigfontyn"].ToString()) == (int)EmBigFontYn.NO)
                            {
                                ModSerialPrint.PrintDrawText(strBuff1, false, false, true);
                            }
                            else
                            {
                                ModSerialPrint.PrintDrawText(strBuff1, false, (int)EmBigFontYn.YES == 1, true);
                            }
                        }
                    }
                    else
                    {
                        // Rows of rep_type 3 reach a switch whose cases do nothing, and rows of
                        // any other type are skipped at once, so neither prints anything.
                        if (int.Parse(_row["rep_type"].ToString()) != 3) continue;

                        switch (int.Parse(_row["rcode"].ToString()))
                        {
                            case 28: //공급가
                            case 29: //부가세
                            case 30: //합계
                                break;
                        }
                        continue;
                    }
                }
                // Each copy ends with a bottom margin. The serial printer gets four blank lines
                // plus the POS_하단여백 setting, followed by PrintEnd. Driver mode gets two blank
                // slots plus the same setting.
                if (!m_bPrintDriveTypeYn)
                {
                    for (int k = 0; k < 4 + GMod.ConvertToInt(GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_하단여백","0")); ++k)
                    {
                        ModSerialPrint.PrintDrawText(" ", false, false, true);
                    }
                    ModSerialPrint.PrintEnd();
                }
                else
                {
                    var tmpColor = Colors.White;

                    for (int k = 0; k < 2+GMod.ConvertToInt(GMod.GetUserConfig("PosSetUpWindow", 1).GetValue("POS_하단여백", "0")); ++k)
                    {
                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, (m_y + m_ih_base * m_ih), m_w, m_h, "  ", m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false, false, false, null));
                        ++m_ih;
                    }
                }

                // Each copy takes one count from the first card-type counter that is still
                // positive, checking 01 before 02 before 03. Counters already at zero stay at
                // zero.
                if (m_iCopies_CardType01 > 0)
                {
                    m_iCopies_CardType01--;
                }
                else if (m_iCopies_CardType02 > 0)
                {
                    m_iCopies_CardType02--;
                }
                else if (m_iCopies_CardType03 > 0)
                {
                    m_iCopies_CardType03--;
                }

            }

            // Driver output is drawn with DrawPage and shown with ShowDialog only after every copy
            // has been added. In serial mode, the port opened before the loop is closed here.
            if (m_bPrintDriveTypeYn)
            {
                m_wnd.DrawPage();
                m_wnd.ShowDialog();
            }
            else
            {
                ModSerialPrint.ClosePortSerial();
            }


        }
    }
}
