/*
 * Prints a receipt for the payment stored under iKey. Output goes either as text lines sent
 * through ModSerialPrint to a serial receipt printer, or, when m_bPrintDriveTypeYn is set, as
 * bordered text blocks placed on m_wnd's page canvas. PrintRcptMisu loads four tables (item rows,
 * a totals row, layout rows and approval data) and fixes the line width from the settings. It then
 * walks the layout rows once per copy, and each row's rep_type picks what is printed. The static
 * fields shared with the rest of PosReceiptPrint (m_iCopy, m_iTotalLength, m_ih and the
 * m_iCopies_CardType counters) carry settings and layout position between steps, and the card-type
 * counters are consumed one per copy. After all copies the driver page is drawn and shown or the
 * serial port is closed, and two more serial ports may then be driven.
 */
using System;
using System.Windows;
using System.Data;
using System.Windows.Controls;
using System.Drawing.Printing;
using J3Main.DbObject;

namespace J3Main.BaseClasses
{
	public static partial class PosReceiptPrint
    {
        /// <summary>
        /// Builds and prints m_iCopy copies of the receipt for iKey, reading the layout from
        /// GetReceiptType and the data from the GetMisu* queries. win is only handed to
        /// InitDrivePrint in driver mode. Every failure to load data shows a message box and
        /// returns before any port is opened or any page is built. The one exception is the serial
        /// port failing to open, which returns without a message.
        /// </summary>
        private static void PrintRcptMisu(int iKey, Window win, bool _RecvCancelYn = false)
        {
            // A copy count of zero ends the call before any database query, message box or printer
            // port is touched.
            if (m_iCopy == 0)
            {
                return;
            }
            //데이타를 읽어서 테이블에 담는다.
            DataTable rd = null;                    //직접입력한 상품리스트
            // rd2 is read only through its first row (sumRow), which supplies the title fallback,
            // every labelled total and the values that the tax split writes back.
            DataTable rd2 = null;                   //수납합계
            // rd3 rows are the receipt layout. Each row names a label (rep_alias), a source column
            // (rep_col), a kind (rep_type), a code (rcode) and font and column-width options, and
            // the rows are printed in table order.
            DataTable rd3 = null;                   //영수증 형식
            // rd4 stays null unless the item table has at least one row. While it is null, the
            // approval section under rcode 28 prints nothing.
            DataTable rd4 = null;                   //차량정보
            // line is reused as the working text for every printed row. Some branches leave it
            // unchanged, and in those cases the previous row's text is printed again.
            string line = string.Empty;             //콘솔로 보낼 문자열
            string amount = string.Empty;           //금액
            // strLine1 to strLine3 receive the up to three pieces SetJuso cuts from a long line;
            // an empty piece is never printed.
            string strLine1 = string.Empty;
            string strLine2 = string.Empty;
            string strLine3 = string.Empty;
            string strTitle = string.Empty;
            string strTempMisu = string.Empty;

            // The item rows here feed both the item list (rep_type 1) and the key used to look up
            // approval data.
            rd = GetMisuExData(iKey).Copy();

            if (rd == null)
            {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str09082, J3Main.Properties.Resources.Str01055);
                return;
            }
            if (rd.Rows.Count > 0)
            {
                // The remarks value of the first item row is the key for the approval lookup. Rows
                // after the first are not consulted here.
                rd4 = GetMisuVan(rd.Rows[0]["remarks"].ToString()).Copy();

                if (rd4 != null)
                {
                    if (rd4.Rows.Count > 0)
                    {
                        // approvaltype is not part of the approval query's result. It is added as
                        // an Int32 column and filled only in the first row from the first item
                        // row, so code reading rd4 finds it alongside sno, cashtype and the other
                        // approval fields.
                        DataColumn column = new DataColumn("approvaltype", System.Type.GetType("System.Int32"));
                        rd4.Columns.Add(column);
                        rd4.Rows[0]["approvaltype"] = rd.Rows[0]["approvaltype"];
                    }
                }
            }

            // The totals row is loaded after the approval data. A null result stops printing with
            // its own message before the layout is even read.
            rd2 = GetMisuSumData(iKey).Copy();

            if (rd2 == null)
            {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str09083, J3Main.Properties.Resources.Str01055);
                return;
            }
            // The layout rows are fetched with no key, so the same layout applies to every receipt
            // printed through this method.
            rd3 = GetReceiptType().Copy();

            if (rd3.Rows.Count > 0)
            {
                // A missing or zero total_length falls back to 42 below. Either way, the settings
                // chain that follows assigns the width again.
                m_iTotalLength = GMod.ConvertToInt(rd3.Rows[0]["total_length"].ToString());
            }

            if (m_iTotalLength == 0)
            {
                m_iTotalLength = 42;
            }
            //폰트로 출력하므로 카드정보가 들어갈 공간이 모자라는 경우 처리
            if (J3Main.Properties.Settings.Default.POS_Van == 0 &&
                J3Main.Properties.Settings.Default.POS_KsnetTermianl == 1 &&
                J3Main.Properties.Settings.Default.POS_Ksnet1030 == 0 &&
                J3Main.Properties.Settings.Default.POS_PrintYn == true)
            {
                // Every branch of this if/else chain assigns m_iTotalLength, so the layout width
                // read above is replaced in all cases. 48 is used for the KSNET terminal
                // combination (POS_Van 0, POS_KsnetTermianl 1, POS_Ksnet1030 0, printing on) and
                // for POS_Van 4, 5 and 8. POS_Van 10 gets 48 only when POS_Ksnet1030 is 0.
                // Everything else gets 42.
                m_iTotalLength = 48;
            }
            else if (J3Main.Properties.Settings.Default.POS_Van == 4 || J3Main.Properties.Settings.Default.POS_Van == 5)
            {
                m_iTotalLength = 48;
            }
            else if (J3Main.Properties.Settings.Default.POS_Van == 8)
            {
                m_iTotalLength = 48;
            }
            else if (J3Main.Properties.Settings.Default.POS_Van == 10)
            {
                if (J3Main.Properties.Settings.Default.POS_Ksnet1030 == 0) m_iTotalLength = 48;
                else m_iTotalLength = 42;
            }
            else
            {
                m_iTotalLength = 42;
            }


            // Driver printing resets the width to 42 whatever the van settings chose. POS_Line,
            // checked next, can still change it.
            if (m_bPrintDriveTypeYn == true) m_iTotalLength = 42;

            // POS_Line runs last and so has the final say: 1 forces 48 and 2 forces 42. Any other
            // positive value, and zero, keep the width chosen so far.
            if (J3Main.Properties.Settings.Default.POS_Line > 0)
            {
                int iposTempLine = J3Main.Properties.Settings.Default.POS_Line;

                switch (iposTempLine)
                {
                    case 1:
                        m_iTotalLength = 48;
                        break;
                    case 2:
                        m_iTotalLength = 42;
                        break;
                    default:
                        break;
                }
            }

            // The layout checks come after the width logic, so an empty layout shows Str09071 and
            // returns without opening any port.
            if (rd3 == null)
            {
                System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str09070, J3Main.Properties.Resources.Str01055);
                return;
            }
            else
            {
                if (rd3.Rows.Count == 0)
                {
                    System.Windows.MessageBox.Show(J3Main.Properties.Resources.Str09071, J3Main.Properties.Resources.Str01055);
                    return;
                }
            }

            // A non-empty POS_영수증제목 entry in the PosSetUpWindow config is used as the heading.
            // When the entry is empty, the company name from the totals row (o_comp_name) is used.
            strTitle = GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_영수증제목", "");
            DataRow sumRow = rd2.Rows[0];
            if (strTitle == "")
            {
                strTitle = sumRow["o_comp_name"].ToString();
            }
            // Driver mode prepares m_wnd through InitDrivePrint. Serial mode opens the port once
            // for all copies and closes it only after the copy loop. If the port fails to open,
            // the method returns without printing and shows no message.
            if (m_bPrintDriveTypeYn == true)
            {
                InitDrivePrint(win);
            }
            else
            {
                if (ModSerialPrint.OpenPortSerial(false,0) == false)
                {
                    return;
                }
            }

            // Both balances stay 0 unless GetBaln runs, so rcode 14 and 24 rows would then print
            // 0.
            double dBaln = 0;
            double dCarry = 0;

            // GetBaln is called only when receipt_d has a row with rcode 14 or 24 for nidx
            // m_iReceipt. In other words, the balance query runs only if the layout of receipt
            // m_iReceipt actually prints a carried or a remaining balance. The lookup uses
            // m_iReceipt, not iKey.
            if (GVar.Db.GetRowCount("receipt_d", "nidx = " + m_iReceipt.ToString() + " AND rcode IN ( 14, 24 ) ", false) > 0)
            {
                GetBaln(sumRow, true, iKey, out dBaln, out dCarry);
            }

            #region Print
            // Each pass prints one full copy. m_iCopyCheck holds the current copy index for other
            // members of the class that read it.
            for (int ic = 0; ic < m_iCopy; ic++)
            {
                m_iCopyCheck = ic;
                if (m_bPrintDriveTypeYn == false)
                {
                    // Serial header: PrintInit, then a blank line, the title with both flags set,
                    // and another line with both flags set.
                    ModSerialPrint.PrintInit();
                    ModSerialPrint.PrintDrawText(" ", false, false);
                    ModSerialPrint.PrintDrawText(strTitle, true, true);
                    ModSerialPrint.PrintDrawText(" ", true, true);
                }
                else
                {
                    // Driver layout places each block at y = m_y + m_ih_base * m_ih and then
                    // advances the row counter m_ih. With m_ih_base 4, the title starts at m_ih 1
                    // (m_y + 4), is 2 * m_h tall and so takes two increments, and the blank line
                    // after it lands at m_ih 3 (m_y + 12). Clearing the canvas and setting
                    // CurrentPageIndex to ic makes each copy its own page.
                    m_ih_base = 4;
                    m_ih = 0;
                    m_wnd.pageCanvas.Children.Clear();
                    m_wnd.Document.CurrentPageIndex = ic;
                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, "", m_CMainColor, 12d, TextAlignment.Left, false, false, false, true, true, ""));
                    m_ih++;
                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h * 2d, strTitle, m_CMainColor, 21d, TextAlignment.Center, false, false, false, true, true, ""));
                    m_ih++;
                    m_ih++;
                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, "", m_CMainColor, 12d, TextAlignment.Left, false, false, false, true, true, ""));
                    m_ih++;
                }
                
                for (int ir = 0; ir < rd3.Rows.Count; ir++)
                {
                    #region 영수증 항목 만들기
                    // row starts as the layout row, but inside the rep_type 1 branch it is
                    // reassigned to item rows. That is why that branch and the rep_type 2 and 3
                    // branches read layout fields through rd3.Rows[ir].
                    DataRow row = rd3.Rows[ir];
                    // For the row labelled with resource Str09068, the amount is split into
                    // taxable supply and VAT, or booked entirely as non-taxable, depending on
                    // pos_misu_taxtype ("0" means taxable). The split is written back into sumRow so
                    // that later layout rows showing sup_tax, vat or sup_notax print these values.
                    if (row["rep_alias"].ToString().Equals(J3Main.Properties.Resources.Str09068))       // "실수납금액제외"
                    {
                        // rep_col names the column of sumRow to read. A non-numeric or empty value
                        // makes double.Parse throw.
                        double dTmp = double.Parse(sumRow[row["rep_col"].ToString()].ToString());
                        double dSup = 0;
                        double dVat = 0;
                        // Worked case with taxable type "0": for a value of 11000, CalcSupply
                        // produces dSup and dVat is 11000 - dSup. The difference guarantees that
                        // sup_tax + vat equals the original amount. Any other setting, including
                        // the default "1", writes the whole 11000 to sup_notax and leaves sup_tax
                        // and vat untouched.
                        if (GMod.GetUserConfig("PosSetUpWindow").GetValue("pos_misu_taxtype", "1").Equals("0"))
                        {
                            dSup = FnPrice.CalcSupply(dTmp);
                            dVat = dTmp - dSup;
                            sumRow["sup_tax"] = dSup;
                            sumRow["vat"] = dVat;
                        }
                        else
                        {
                            dSup = dTmp;
                            sumRow["sup_notax"] = dSup;
                        }
                    }
                    // rcode 0 is tested before rep_type, so a row with rcode 0 prints only a
                    // separator, whatever its rep_type says.
                    if (int.Parse(row["rcode"].ToString()) == 0)
                    {
                        PrintSplitLisnes();
                    }
                    else if ((int.Parse(row["rep_type"].ToString()) == 0)   //일반 항목
                        || (int.Parse(row["rep_type"].ToString()) == 5))    //포인트 항목
                    {
                        // rep_type 5 (point) rows are printed only when AddonPointManage is on.
                        // rep_type 0 rows always pass this test.
                        if (GVar.ConfigDB.AddonPointManage || (GMod.ConvertToInt(row["rep_type"].ToString()) != 5))
                        {
                            // data_type 0 prints the label and the raw column text separated by a
                            // space. Any other data_type formats the column as a whole-number
                            // amount with thousands separators, right-aligned to the line width.
                            if (int.Parse(row["data_type"].ToString()) == 0)
                            {
                                line = row["rep_alias"].ToString() + " " + sumRow[row["rep_col"].ToString()].ToString();
                            }
                            else
                            {
                                line = row["rep_alias"].ToString();
                                amount = string.Format("{0:#,##0}", double.Parse(sumRow[row["rep_col"].ToString()].ToString()));
                                // The padding width is m_iTotalLength minus the label's
                                // GetKoreanLength. For example, at width 42 with a label length of
                                // 10, "12,345" is left-padded to 32 characters, so the line
                                // reaches 42. If iLen is smaller than the amount's length, PadLeft
                                // adds nothing and the line runs past the width. If iLen is
                                // negative, PadLeft throws ArgumentOutOfRangeException.
                                int iLen = MjLib.StringUtil.GetKoreanLength(line);
                                iLen = m_iTotalLength - iLen;
                                if (int.Parse(row["bigfontyn"].ToString()) == 1)
                                {
                                    // Big-font rows pad one position less than normal rows at the
                                    // same width.
                                    iLen--;
                                }
                                line += amount.PadLeft(iLen, ' ');
                            }
                            if (m_bPrintDriveTypeYn == true)
                            {
                                // In driver mode, a line that fits the width takes one row. An
                                // overlong line with doublelineyn "1" is cut by SetJuso into up to
                                // three one-row blocks. Any other overlong line gets a single
                                // block of height 2 * m_h and advances m_ih twice, so the next
                                // block starts below it.
                                if (int.Parse(row["bigfontyn"].ToString()) == 0)
                                {
                                    if (MjLib.StringUtil.GetKoreanLength(line) <= m_iTotalLength)
                                    {
                                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, line, m_CMainColor, 12d, TextAlignment.Left, false, false, false, true, true, ""));
                                        m_ih++;
                                    }
                                    else if (row["doublelineyn"].ToString() == "1")
                                    {
                                        // SetJuso splits line by m_iTotalLength into at most three
                                        // lines. Empty parts are skipped, so only the lines used
                                        // advance m_ih.
                                        SetJuso(line, m_iTotalLength, out strLine1, out strLine2, out strLine3);
                                        if (strLine1 != "")
                                        {
                                            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, strLine1, m_CMainColor, 12d, TextAlignment.Left, false, false, false, true, true, ""));
                                            m_ih++;
                                        }
                                        if (strLine2 != "")
                                        {
                                            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, strLine2, m_CMainColor, 12d, TextAlignment.Left, false, false, false, true, true, ""));
                                            m_ih++;
                                        }
                                        if (strLine3 != "")
                                        {
                                            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, strLine3, m_CMainColor, 12d, TextAlignment.Left, false, false, false, true, true, ""));
                                            m_ih++;
                                        }
                                    }
                                    else
                                    {
                                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h * 2d, line, m_CMainColor, 12d, TextAlignment.Left, false, false, false, true, true, ""));
                                        m_ih++;
                                        m_ih++;
                                    }
                                }
                                else
                                {
                                    // The big-font driver path mirrors the normal one, block for
                                    // block. The only difference is that the flag right after
                                    // TextAlignment is true here and false there.
                                    if (MjLib.StringUtil.GetKoreanLength(line) <= m_iTotalLength)
                                    {
                                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, line, m_CMainColor, 12d, TextAlignment.Left, true, false, false, true, true, ""));
                                        m_ih++;
                                    }
                                    else if (row["doublelineyn"].ToString() == "1")
                                    {
                                        SetJuso(line, m_iTotalLength, out strLine1, out strLine2, out strLine3);
                                        if (strLine1 != "")
                                        {
                                            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, strLine1, m_CMainColor, 12d, TextAlignment.Left, true, false, false, true, true, ""));
                                            m_ih++;
                                        }
                                        if (strLine2 != "")
                                        {
                                            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, strLine2, m_CMainColor, 12d, TextAlignment.Left, true, false, false, true, true, ""));
                                            m_ih++;
                                        }
                                        if (strLine3 != "")
                                        {
                                            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, strLine3, m_CMainColor, 12d, TextAlignment.Left, true, false, false, true, true, ""));
                                            m_ih++;
                                        }
                                    }
                                    else
                                    {
                                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h * 2d, line, m_CMainColor, 12d, TextAlignment.Left, true, false, false, true, true, ""));
                                        m_ih++;
                                        m_ih++;
                                    }
                                }
                            }
                            else
                            {
                                // Serial mode never measures the line. A doublelineyn row always
                                // goes through SetJuso, even when the text already fits, and a row
                                // without that flag is sent whole. The third PrintDrawText
                                // argument is true only for big-font rows.
                                if (int.Parse(row["bigfontyn"].ToString()) == 0)  //큰폰트 사용안함
                                {
                                    if (row["doublelineyn"].ToString() == "1")  //2줄 표시
                                    {
                                        //주소체크하면서 행을 추가한다.
                                        SetJuso(line, m_iTotalLength, out strLine1, out strLine2, out strLine3);
                                        if (strLine1 != "")
                                        {
                                            ModSerialPrint.PrintDrawText(strLine1, false, false);
                                        }
                                        if (strLine2 != "")
                                        {
                                            ModSerialPrint.PrintDrawText(strLine2, false, false);
                                        }
                                        if (strLine3 != "")
                                        {
                                            ModSerialPrint.PrintDrawText(strLine3, false, false);
                                        }
                                    }
                                    else
                                    {
                                        ModSerialPrint.PrintDrawText(line, false, false);
                                    }
                                }
                                else //큰폰트 사용함(너비만 2배)
                                {
                                    if (row["doublelineyn"].ToString() == "1")  //2줄 표시
                                    {
                                        //주소체크하면서 행을 추가한다.
                                        SetJuso(line, m_iTotalLength, out strLine1, out strLine2, out strLine3);
                                        if (strLine1 != "")
                                        {
                                            ModSerialPrint.PrintDrawText(strLine1, false, true);
                                        }
                                        if (strLine2 != "")
                                        {
                                            ModSerialPrint.PrintDrawText(strLine2, false, true);
                                        }
                                        if (strLine3 != "")
                                        {
                                            ModSerialPrint.PrintDrawText(strLine3, false, true);
                                        }
                                    }
                                    else
                                    {
                                        ModSerialPrint.PrintDrawText(line, false, true);
                                    }
                                }
                            }
                        }

                    }
                    else if ((int.Parse(row["rep_type"].ToString()) == 1))  //1:리스트
                    {
                        #region 프린티용지 한줄 길이에 맞게 재계산
                        // At width 48, the product column absorbs any slack left by the configured
                        // widths. Example: prod 16, qty 6, price 8, VAT off, total 10 sum to 40,
                        // so prod_length becomes 48 - 6 - 8 - 10 = 24. The new value is written
                        // into the layout row itself, so later copies already sum to 48 and are
                        // left as they are. A sum of 48 or more is not changed.
                        if (m_iTotalLength == 48)
                        {
                            int iChLen = 0;                                               //변경된 길이의 합: 체크용
                            iChLen = iChLen + GMod.ConvertToInt(row["prod_length"]);
                            iChLen = iChLen + GMod.ConvertToInt(row["qty_length"]);
                            iChLen = iChLen + GMod.ConvertToInt(row["price_lenght"]);

                            if (row["vat_printyn"].ToString() == "1")
                            {
                                iChLen = iChLen + GMod.ConvertToInt(row["vat_lenght"]);
                            }

                            iChLen = iChLen + GMod.ConvertToInt(row["total_lenght"]);

                            if (iChLen < 48)
                            {
                                iChLen = 48;
                                iChLen = iChLen - GMod.ConvertToInt(row["qty_length"]);
                                iChLen = iChLen - GMod.ConvertToInt(row["price_lenght"]);

                                if (row["vat_printyn"].ToString() == "1")
                                {
                                    iChLen = iChLen - GMod.ConvertToInt(row["vat_lenght"]);
                                }

                                iChLen = iChLen - GMod.ConvertToInt(row["total_lenght"]);
                                row["prod_length"] = iChLen;
                            }
                        }
                        #endregion
                        // The header labels the product, quantity and total columns. The price and
                        // VAT columns get four-space placeholders widened to their column widths.
                        // The (int) casts require those layout columns to be Int32; any other type
                        // throws InvalidCastException.
                        line = KorPad(J3Main.Properties.Resources.Str02455, (int)row["prod_length"], false, false);       //"상품명"
                        line = line + KorPad(J3Main.Properties.Resources.Str00092, (int)row["qty_length"], true, false);  //"수량"

                        line = line + KorPad("    ", (int)row["price_lenght"], true, false);                            //"단가"

                        if (row["vat_printyn"].ToString() == "1")
                        {
                            line = line + KorPad("    ", (int)row["vat_lenght"], true, false);                           //"부가세"
                        }

                        line = line + KorPad(J3Main.Properties.Resources.Str00442, (int)row["total_lenght"], true, false); //"총금액"

                        // The header line is followed by a rule of dashes exactly m_iTotalLength
                        // long. In driver mode each of the two takes one row.
                        if (m_bPrintDriveTypeYn == true)
                        {
                            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, line, m_CMainColor, 12d, TextAlignment.Left, false, false, false, true, true, ""));
                            m_ih++;

                            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, "-".PadLeft(m_iTotalLength, '-'), m_CMainColor, 12d, TextAlignment.Left, false, false, false, true, true, ""));
                            m_ih++;
                        }
                        else
                        {
                            ModSerialPrint.PrintDrawText(line, false, false);
                            ModSerialPrint.PrintDrawText("-".PadLeft(m_iTotalLength, '-'), false, false);
                        }
                        // Every item row is printed, one line each, with widths taken from
                        // rd3.Rows[ir] because row now points at the item row.
                        for (int ik = 0; ik < rd.Rows.Count; ik++)//테이블 자료 전체
                        {
                            row = rd.Rows[ik];
                            strTempMisu = "";
                            // The display name is pname, followed by pnorm in parentheses when
                            // pnorm is non-empty. KorPad then fits the name to prod_length.
                            strTempMisu = strTempMisu + row["pname"].ToString();

                            if (row["pnorm"].ToString() != "")
                            {
                                strTempMisu = strTempMisu + "(" + row["pnorm"].ToString() + ")";
                            }

                            // qty and real_amt are parsed from their text, so a non-numeric value
                            // throws FormatException. The quantity is formatted with the pattern
                            // from GetQtyStringFormat, and the total is rounded to whole units.
                            double dQty = Convert.ToDouble(row["qty"].ToString());
                            double dTotal = Convert.ToDouble(row["real_amt"].ToString());

                            line = KorPad(strTempMisu, (int)rd3.Rows[ir]["prod_length"], false, false);
                            line = line + string.Format(GVar.ConfigDB.GetQtyStringFormat(), dQty).PadLeft((int)rd3.Rows[ir]["qty_length"], ' ');
                            // The price and VAT columns are left blank for these rows; only
                            // quantity and total carry values.
                            line = line + "".PadLeft((int)rd3.Rows[ir]["price_lenght"], ' ');
                            if (rd3.Rows[ir]["vat_printyn"].ToString() == "1")
                            {
                                line = line + "".PadLeft((int)rd3.Rows[ir]["vat_lenght"], ' ');
                            }
                            line = line + string.Format("{0:#,##0}", dTotal).PadLeft((int)rd3.Rows[ir]["total_lenght"], ' ');
                            if (m_bPrintDriveTypeYn == true)
                            {
                                m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, line, m_CMainColor, 12d, TextAlignment.Left, false, false, false, true, true, ""));
                                m_ih++;
                            }
                            else
                            {
                                ModSerialPrint.PrintDrawText(line, false, false);
                            }
                            //바로위체서 출력한 자료의 할인금액을 출력(설정에서 할인표시 : true인경우에만)
                            if ((GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_할인표시", false.ToString()) == true.ToString()) && (double)row["dc"] != 0)
                            {
                                line = "";
                                line = KorPad(J3Main.Properties.Resources.Str02179, (int)rd3.Rows[ir]["prod_length"], false, false);
                                line = line + "".PadLeft((int)rd3.Rows[ir]["qty_length"], ' ');
                                line = line + "".PadLeft((int)rd3.Rows[ir]["price_lenght"], ' ');
                                if (rd3.Rows[ir]["vat_printyn"].ToString() == "1")
                                {
                                    line = line + "".PadLeft((int)rd3.Rows[ir]["vat_lenght"], ' ');
                                }
                                line = line + string.Format("{0:#,##0}", (double)row["dc"]).PadLeft((int)rd3.Rows[ir]["total_lenght"], ' ');
                                if (m_bPrintDriveTypeYn == true)
                                {
                                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, line, m_CMainColor, 12d, TextAlignment.Left, false, false, false, true, true, ""));
                                    m_ih++;
                                }
                                else
                                {
                                    ModSerialPrint.PrintDrawText(line, false, false);
                                }
                            }
                        }

                    }
                    else if ((int.Parse(row["rep_type"].ToString()) == 2)) //2:사용자나 로그인 정보
                    {
                        // rep_type 2 rows print user and session data: 6 is the logged-in user, 10
                        // the print time with the POS name, 14 the carried balance, and 24 the
                        // remaining balance. Any other rcode leaves line as it was, so the
                        // previous line is printed again.
                        switch (int.Parse(rd3.Rows[ir]["rcode"].ToString()))
                        {
                            // rcode 6 prints the label followed by the logged-in user's name.
                            case 6:
                                line = rd3.Rows[ir]["rep_alias"].ToString() + " " + GVar.LoginUser.UserName;
                                break;

                            case 10:
                                // When POS_Name is set, the label, the current time and the name
                                // in parentheses are fitted to the full width by KorPad. Otherwise
                                // only the label and the time are printed.
                                line = J3Main.Properties.Settings.Default.POS_Name;

                                if(line != "")
                                {
                                    line = KorPad(rd3.Rows[ir]["rep_alias"].ToString() + " " + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " (" + line + ")", m_iTotalLength, false, false);
                                }
                                else
                                {
                                    line = rd3.Rows[ir]["rep_alias"].ToString() + " " + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                                }
                                break;
                            // Carried (rcode 14) and remaining (rcode 24) balances use the same
                            // right-alignment as amount rows. Example: at width 42, a label of
                            // length 8 leaves 34 positions for "5,000". The values are those
                            // filled by GetBaln, or 0.
                            case 14:
                                line = rd3.Rows[ir]["rep_alias"].ToString();
                                amount = string.Format("{0:#,##0}", dCarry);

                                int iLen = MjLib.StringUtil.GetKoreanLength(line);
                                iLen = m_iTotalLength - iLen;
                                line = line + amount.PadLeft(iLen, ' ');
                                break;
                            case 24:
                                line = rd3.Rows[ir]["rep_alias"].ToString();
                                amount = string.Format("{0:#,##0}", dBaln);

                                iLen = MjLib.StringUtil.GetKoreanLength(line);
                                iLen = m_iTotalLength - iLen;
                                line = line + amount.PadLeft(iLen, ' ');
                                break;
                        }

                        // The printed line takes one row in driver mode, whatever its length. The
                        // big-font case differs only in the flag after TextAlignment.
                        if (m_bPrintDriveTypeYn == true)
                        {
                            if (int.Parse(rd3.Rows[ir]["bigfontyn"].ToString()) == 0)
                            {
                                m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, line, m_CMainColor, 12d, TextAlignment.Left, false, false, false, true, true, ""));
                                m_ih++;
                            }
                            else
                            {
                                m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, line, m_CMainColor, 12d, TextAlignment.Left, true, false, false, true, true, ""));
                                m_ih++;
                            }
                        }
                        else
                        {
                            if (int.Parse(row["bigfontyn"].ToString()) == 0)
                            {
                                ModSerialPrint.PrintDrawText(line, false, false);
                            }
                            else
                            {
                                ModSerialPrint.PrintDrawText(line, false, true);
                            }
                        }

                    }
                    else if ((int.Parse(row["rep_type"].ToString()) == 3))
                    {
                        switch (int.Parse(rd3.Rows[ir]["rcode"].ToString()))
                        {
                            // continue skips to the next layout row, not to the next copy, so a
                            // receipt type of 0 or less drops only this approval section. Details
                            // print only when rd4 has a row with a non-empty sno.
                            case 28: //신용승인영수증
                                if (m_iReceipType <= 0) continue;

                                if (rd4 != null)
                                {
                                    if (rd4.Rows.Count > 0)
                                    {
                                        if (rd4.Rows[0]["sno"].ToString() != "")
                                        {
                                            // cashtype 0 prints the card section: separator,
                                            // heading, separator, then approval number, merchant
                                            // name, memno, price, installment and agreeno lines.
                                            // Any other cashtype takes the non-card branch below,
                                            // and a non-numeric cashtype throws.
                                            if (int.Parse(rd4.Rows[0]["cashtype"].ToString()) == 0) //카드
                                            {
                                                PrintSplitLisnes();
                                                if (m_bPrintDriveTypeYn == true)
                                                {
                                                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, string.Format("<{0}>", J3Main.Properties.Resources.Str02498), m_CMainColor, 12d, TextAlignment.Left, false, false, false, true, true, ""));
                                                    m_ih++;
                                                }
                                                else
                                                {
                                                    ModSerialPrint.PrintDrawText(string.Format("<{0}>", J3Main.Properties.Resources.Str02498), false, false);
                                                }
                                                PrintSplitLisnes();
                                                line = "";
                                                line = J3Main.Properties.Resources.Str02506 + " " + rd4.Rows[0]["sno"].ToString(); // 신용승인번호
                                                if (m_bPrintDriveTypeYn == true)
                                                {
                                                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, line, m_CMainColor, 12d, TextAlignment.Left, false, false, false, true, true, ""));
                                                    m_ih++;
                                                }
                                                else
                                                {
                                                    ModSerialPrint.PrintDrawText(line, false, false);
                                                }
                                                line = "";
                                                line = J3Main.Properties.Resources.Str09072 + " " + rd4.Rows[0]["memcom"].ToString();// 가맹점명
                                                if (m_bPrintDriveTypeYn == true)
                                                {
                                                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, line, m_CMainColor, 12d, TextAlignment.Left, false, false, false, true, true, ""));
                                                    m_ih++;
                                                }
                                                else
                                                {
                                                    ModSerialPrint.PrintDrawText(line, false, false);
                                                }
                                                line = "";
                                                line = J3Main.Properties.Resources.Str09073 + " " + rd4.Rows[0]["memno"].ToString();
                                                if (m_bPrintDriveTypeYn == true)
                                                {
                                                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, line, m_CMainColor, 12d, TextAlignment.Left, false, false, false, true, true, ""));
                                                    m_ih++;
                                                }
                                                else
                                                {
                                                    ModSerialPrint.PrintDrawText(line, false, false);
                                                }
                                                line = "";
                                                line = J3Main.Properties.Resources.Str02658 + " " + string.Format("{0:#,##0}", double.Parse(rd4.Rows[0]["price"].ToString()));
                                                if (m_bPrintDriveTypeYn == true)
                                                {
                                                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, line, m_CMainColor, 12d, TextAlignment.Left, false, false, false, true, true, ""));
                                                    m_ih++;
                                                }
                                                else
                                                {
                                                    ModSerialPrint.PrintDrawText(line, false, false);
                                                }
                                                line = "";
                                                // An allot of "00" or empty prints the Str09074
                                                // text. Otherwise int.Parse drops leading zeros, so
                                                // "03" prints as "3" followed by Str09075. A
                                                // non-numeric allot throws FormatException.
                                                if (rd4.Rows[0]["allot"].ToString() == "00" || rd4.Rows[0]["allot"].ToString() == "")
                                                {
                                                    line = J3Main.Properties.Resources.Str09074;//"일시불";
                                                }
                                                else
                                                {
                                                    line = int.Parse(rd4.Rows[0]["allot"].ToString()).ToString() + J3Main.Properties.Resources.Str09075;     // "개월";
                                                }
                                                line = J3Main.Properties.Resources.Str02671 + " " + line; // 할부구분
                                                if (m_bPrintDriveTypeYn == true)
                                                {
                                                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, line, m_CMainColor, 12d, TextAlignment.Left, false, false, false, true, true, ""));
                                                    m_ih++;
                                                }
                                                else
                                                {
                                                    ModSerialPrint.PrintDrawText(line, false, false);
                                                }
                                                line = "";
                                                line = J3Main.Properties.Resources.Str02529 + " " + rd4.Rows[0]["agreeno"].ToString();
                                                if (m_bPrintDriveTypeYn == true)
                                                {
                                                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, line, m_CMainColor, 12d, TextAlignment.Left, false, false, false, true, true, ""));
                                                    m_ih++;
                                                }
                                                else
                                                {
                                                    ModSerialPrint.PrintDrawText(line, false, false);
                                                }
                                                #region ((미수)현금영수증재출력) => 카드영수증구분
                                                // With POS_카드영수증구분 on, the first card-type counter
                                                // still above zero picks the label. The counters are
                                                // decremented once per copy after the bottom margin,
                                                // so labels are given out in order. Example:
                                                // counters 1, 1, 0 give copy 0 the Str09084 label
                                                // and copy 1 the Str09085 label. Once all counters
                                                // reach zero, no label is printed.
                                                if (GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_카드영수증구분", System.Boolean.FalseString).Equals(System.Boolean.TrueString))
                                                {
                                                    line = "";
                                                    if (m_iCopies_CardType01 > 0)
                                                    {
                                                        line = J3Main.Properties.Resources.Str09084;   
                                                    }
                                                    else if (m_iCopies_CardType02 > 0)
                                                    {
                                                        line = J3Main.Properties.Resources.Str09085;
                                                    }
                                                    else if (m_iCopies_CardType03 > 0)
                                                    {
                                                        line = J3Main.Properties.Resources.Str09086;
                                                    }
                                                    if (line != "")
                                                    {
                                                        if (m_bPrintDriveTypeYn == true)
                                                        {
                                                            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, line, m_CMainColor, 12d, TextAlignment.Center, false, false, false, true, true, ""));
                                                            m_ih++;
                                                        }
                                                        else
                                                        {
                                                            // Serial output right-pads the label to 15
                                                            // characters. Driver output centres it instead.
                                                            line = line.PadRight(15, ' ');
                                                            ModSerialPrint.PrintDrawText(line, false, false);
                                                        }
                                                    }
                                                }
                                                #endregion
                                            }
                                            else
                                            {
                                                // cashtype 1, 2 and 3 pick the heading text. Any
                                                // other value leaves line holding the text built
                                                // just before, and that text is printed as the
                                                // heading.
                                                PrintSplitLisnes();
                                                //구분(현금,카드..등등)
                                                if (int.Parse(rd4.Rows[0]["cashtype"].ToString()) == 1)                          //현금
                                                {
                                                    line = J3Main.Properties.Resources.Str09087;                                // "<현금영수증>";
                                                }
                                                else if (int.Parse(rd4.Rows[0]["cashtype"].ToString()) == 2)                     //포인트
                                                {
                                                    line = J3Main.Properties.Resources.Str09088;                                //"<포인트사용>";
                                                }
                                                else if (int.Parse(rd4.Rows[0]["cashtype"].ToString()) == 3)                     //상품권
                                                {
                                                    line = J3Main.Properties.Resources.Str09089;                                //"<상품권사용>";
                                                }
                                                if (m_bPrintDriveTypeYn == true)
                                                {
                                                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, line, m_CMainColor, 12d, TextAlignment.Left, false, false, false, true, true, ""));
                                                    m_ih++;
                                                }
                                                else
                                                {
                                                    ModSerialPrint.PrintDrawText(line, false, false);
                                                }
                                                PrintSplitLisnes();
                                                line = "";
                                                line = J3Main.Properties.Resources.Str09080 + " " + rd4.Rows[0]["sno"].ToString();   //"거래일련번호";
                                                if (m_bPrintDriveTypeYn == true)
                                                {
                                                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, line, m_CMainColor, 12d, TextAlignment.Left, false, false, false, true, true, ""));
                                                    m_ih++;
                                                }
                                                else
                                                {
                                                    ModSerialPrint.PrintDrawText(line, false, false);
                                                }
                                                line = "";
                                                line = J3Main.Properties.Resources.Str02529 + " " + rd4.Rows[0]["agreeno"].ToString();//"승인번호";
                                                if (m_bPrintDriveTypeYn == true)
                                                {
                                                    // The approval number block in this branch uses font
                                                    // size 11; the other blocks here use 12.
                                                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, line, m_CMainColor, 11d, TextAlignment.Left, false, false, false, true, true, ""));
                                                    m_ih++;
                                                }
                                                else
                                                {
                                                    ModSerialPrint.PrintDrawText(line, false, false);
                                                }
                                                line = "";
                                                line = J3Main.Properties.Resources.Str02625 + " " + string.Format("{0:#,##0}", double.Parse(rd4.Rows[0]["price"].ToString()));
                                                if (m_bPrintDriveTypeYn == true)
                                                {
                                                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, line, m_CMainColor, 12d, TextAlignment.Left, false, false, false, true, true, ""));
                                                    m_ih++;
                                                }
                                                else
                                                {
                                                    ModSerialPrint.PrintDrawText(line, false, false);
                                                }
                                                line = "";
                                                line = J3Main.Properties.Resources.Str09076 + " " + rd4.Rows[0]["memcom"].ToString(); //"가맹점명 ";
                                                // Only the merchant line in this branch checks its
                                                // length in driver mode: an overlong name gets a
                                                // double-height block and two row advances. The
                                                // serial path sends it whole.
                                                if (m_bPrintDriveTypeYn == true)
                                                {
                                                    if (MjLib.StringUtil.GetKoreanLength(line) <= m_iTotalLength)
                                                    {
                                                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, line, m_CMainColor, 12d, TextAlignment.Left, false, false, false, true, true, ""));
                                                        m_ih++;
                                                    }
                                                    else
                                                    {
                                                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h * 2d, line, m_CMainColor, 12d, TextAlignment.Left, false, false, false, true, true, ""));
                                                        m_ih++;
                                                        m_ih++;
                                                    }
                                                }
                                                else
                                                {
                                                    ModSerialPrint.PrintDrawText(line, false, false);
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                            case 29: //가산세 영수증 ,현금영수증에만 찍히도록 
                                line = "";
                                // The card_amount total from the totals row picks the message.
                                // Only values strictly above 50000 get Str09090, so exactly 50000
                                // prints Str09091.
                                if (double.Parse(sumRow["card_amount"].ToString()) > 50000)
                                {
                                    line = J3Main.Properties.Resources.Str09090;    //"단기카드사용 단순경비율대상 가산세 2.0% 적용";
                                }
                                else
                                {
                                    line = J3Main.Properties.Resources.Str09091;    //"단기카드사용 단순경비율대상 가산세 0.2% 적용";
                                }

                                if (m_bPrintDriveTypeYn == true)
                                {
                                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, line, m_CMainColor, 12d, TextAlignment.Left, false, false, false, true, true, ""));
                                    m_ih++;
                                }
                                else
                                {
                                    ModSerialPrint.PrintDrawText(line, false, false);
                                }
                                break;

                            case 30:
                                // The barcode of dealnum is printed only on the serial printer. In
                                // driver mode this layout row adds nothing and m_ih does not move.
                                if (m_bPrintDriveTypeYn == true)
                                {
                                }
                                else
                                {
                                    line = sumRow["dealnum"].ToString();
                                    ModSerialPrint.PrintBarCode(line, -1, 0x02, 0x3C, 0x02);
                                }
                                break;
                        }

                    }
                    else if ((int.Parse(row["rep_type"].ToString()) == 4))
                    {
                        // rep_type 4 prints the layout row's memo text, trimmed. An empty memo
                        // prints nothing, not even the separator.
                        line = row["memo"].ToString().Trim();
                        if (line != "")
                        {
                            PrintSplitLisnes();
                            // Both CRLF and '|' act as line breaks. For example, "A\r\nB|C"
                            // becomes the three lines A, B and C. A lone "\n" is not split.
                            line = line.Replace("\r\n", "|");

                            string[] arrText = line.Split('|');
                            if (arrText.Length > 0)
                            {
                                for (int jk = 0; jk < arrText.Length; jk++)
                                {
                                    line = arrText[jk];
                                    if (m_bPrintDriveTypeYn == true)
                                    {
                                        if (MjLib.StringUtil.GetKoreanLength(line) <= m_iTotalLength)
                                        {
                                            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, line, m_CMainColor, 12d, TextAlignment.Left, false, false, false, true, true, ""));
                                            m_ih++;
                                        }
                                        else
                                        {
                                            m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h * 2d, line, m_CMainColor, 12d, TextAlignment.Left, false, false, false, true, true, ""));
                                            m_ih++;
                                            m_ih++;
                                        }
                                    }
                                    else
                                    {
                                        if (MjLib.StringUtil.GetKoreanLength(line) <= m_iTotalLength)
                                        {
                                            ModSerialPrint.PrintDrawText(line, false, false);
                                        }
                                        else
                                        {
                                            // On serial, an overlong memo line is printed in two
                                            // parts: the first is fitted to the width by KorPad,
                                            // and the second is the line with that text removed.
                                            // Text longer than two widths therefore stays in the
                                            // second part.
                                            string sTmp = KorPad(line, m_iTotalLength, false, false);
                                            ModSerialPrint.PrintDrawText(sTmp, false, false);
                                            ModSerialPrint.PrintDrawText(line.Replace(sTmp, ""), false, false);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                }

				#region 하단여백
                // Serial copies end with 4 blank lines plus the POS_하단여백 count, then PrintEnd.
                // Driver pages get 2 blank rows plus the same count. A non-numeric setting counts
                // as whatever ConvertToInt returns. The card-type counter decrement that follows
                // runs for every copy, in either mode.
                if (m_bPrintDriveTypeYn == false)
                {
                    for (int i = 0; i < (4 + GMod.ConvertToInt(GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_하단여백", "0"))); i++)
                    {
                        ModSerialPrint.PrintDrawText(" ", false, false);
                    }
                    ModSerialPrint.PrintEnd();
                }
                else
                {
                    // Driver margin rows only advance m_ih on the current page. The page itself is
                    // drawn after all copies are built.
                    for (int i = 0; i < (2 + GMod.ConvertToInt(GMod.GetUserConfig("PosSetUpWindow").GetValue("POS_하단여백", "0"))); i++)
                    {
                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, "  ", m_CMainColor, 12d, TextAlignment.Left, false, false, false, true, true, ""));
                        m_ih++;
                    }
                }

                //카드전용(현금영수증제외)
                if (m_iCopies_CardType01 > 0) m_iCopies_CardType01 -= 1;
                else if (m_iCopies_CardType02 > 0) m_iCopies_CardType02 -= 1;
                else if (m_iCopies_CardType03 > 0) m_iCopies_CardType03 -= 1;
				#endregion
            }

            // Driver mode draws the pages built for each copy and then shows the preview window
            // modally, so this call blocks until the window closes. Serial mode closes the port
            // that was opened once before the copy loop.
            if (m_bPrintDriveTypeYn == true)
            {
                m_wnd.DrawPage();
                m_wnd.ShowDialog();
            }
            else
            {
                ModSerialPrint.ClosePortSerial();
            }

            // When both POS_OpenMultiPort and AddonZalletra563Yn are on, ports 2 and 3 each get
            // m_iCopy open-init-print-end-close cycles. None of these calls receives text from
            // this method. A port that fails to open is skipped for that cycle without a message,
            // and the other port still runs.
            if (J3Main.Properties.Settings.Default.POS_OpenMultiPort && GVar.ConfigDB.AddonZalletra563Yn)
            {
                for (int ic = 0; ic < m_iCopy; ic++)
                {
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
            #endregion Print
        }
    }
}
