/*
 * Prints two kinds of POS slips from database rows: a payment slip for receive records looked up
 * by deal index, and a shift settlement report made of a header, a per-category product summary
 * and three more sections that user settings can switch off. Both printers follow one pattern.
 * When m_bPrintDriveTypeYn is true they lay out bordered text rows on m_wnd's document, one page
 * per copy, and show it after all copies are built; otherwise they open the main serial port,
 * stream text for each copy and close the port. Layout rows are placed through the shared row
 * cursor m_ih, which every section helper reads and advances, so sections must run in order within
 * a copy. When both multi-port output and the addon flag are on, each copy also triggers output on
 * two more serial ports afterwards.
 */
using DevExpress.Xpf.Printing;
using J3Main.Properties;
using MjLib;
using MjWpfForms;
using System;
using System.Data;
using System.Linq;
using System.Windows;

namespace J3Main.BaseClasses
{
    public static partial class PosReceiptPrint
    {
        /// <summary>
        /// Builds and prints the slip for iKey, repeated m_iCopy times, on either the document
        /// window or the serial printer. The company fields, address, amount and remarks come from
        /// row 0 of GetCashData_New, and the number line comes from row 0 of GetVanData, so both
        /// lookups must return at least one row.
        /// </summary>
        private static void PrintRcptCash_New(int iKey, Window win)
        {
            #region 외상결제 내역서
            DataTable dtbl = null;
            DataTable dtbl2 = null;
            string title = string.Empty;
            string str = string.Empty;

            string asd = string.Empty;

            // Both tables are fetched once and then reused for every copy, so each copy prints
            // identical data. Only the printed time is read again inside the loop.
            dtbl = GetCashData_New(iKey).Copy();//현금결제 데이터 검색

            //수납카드
            dtbl2 = GetVanData(iKey).Copy();

            // On this branch a message box built from two resource strings is shown, and the
            // method returns before any port or window is opened, so nothing needs closing.
            if (dtbl == null)
            {
                MessageBox.Show(Resources.Str09077, Resources.Str01055);
                return;
            }

            title = Resources.Str00915;

            // A non-empty submemo is appended to the title in parentheses. For example, submemo
            // "A" turns the base title T into "T(A)". An empty submemo leaves the base title
            // unchanged.
            str = dtbl.Rows[0]["submemo"].ToString();
            if (str != "")
            {
                title = title + "(" + str + ")";
            }

            // The output target is prepared once, before the copy loop. If the serial port fails
            // to open, the method returns immediately and prints nothing, including on the extra
            // ports further down.
            if (m_bPrintDriveTypeYn == true)
            {
                InitDrivePrint(win);
            }
            else
            {
                if (ModSerialPrint.OpenPortSerial(false) == false) return;
            }
            // Each pass renders one full copy. In document mode the pass index also selects the
            // page, so copy j lands on page j.
            for (int j = 0; j < m_iCopy; j++)
            {
                // The current copy index is stored in the shared field before any rows are drawn,
                // so helpers called during this pass see the right value.
                m_iCopyCheck = j;

                if (m_bPrintDriveTypeYn == true)
                {
                    // The row cursor is reset for every page. Each row is placed at y = m_y +
                    // m_ih_base * m_ih, so with base 4 the third row (m_ih = 2) sits at m_y + 8.
                    m_ih_base = 4;
                    m_ih = 0;

                    // The canvas is cleared so rows from the previous copy are not carried onto
                    // this page.
                    m_wnd.pageCanvas.Children.Clear();
                    m_wnd.Document.CurrentPageIndex = j;
                    Page ps = m_wnd.Document.CurrentPage;

                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, "", m_CMainColor, 11, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false));
                    m_ih = m_ih + 1;

                    // The title uses a double-height box and font size 21, so the cursor advances
                    // two rows. This keeps the next row from overlapping it.
                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h * 2, title, m_CMainColor, 21, TextAlignment.Center, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false));
                    m_ih = m_ih + 1;
                    m_ih = m_ih + 1;

                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, "", m_CMainColor, 11, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false));
                    m_ih = m_ih + 1;

                    asd = Resources.Str09056 + " " + dtbl.Rows[0]["comp_name"].ToString();
                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, asd, m_CMainColor, 11, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false));
                    m_ih = m_ih + 1;

                    asd = Resources.Str09059 + " " + dtbl.Rows[0]["addr"].ToString();
                    // The address is measured with StringUtil.GetKoreanLength and compared against
                    // m_iTotalLength. If it fits, it gets one row; if it is longer, it gets a
                    // double-height box and the cursor moves two rows.
                    if (StringUtil.GetKoreanLength(asd) <= m_iTotalLength)
                    {
                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, asd, m_CMainColor, 11, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false));
                        m_ih = m_ih + 1;
                    }
                    else
                    {
                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h * 2, asd, m_CMainColor, 11, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false));
                        m_ih = m_ih + 1;
                        m_ih = m_ih + 1;
                    }
                    asd = Resources.Str09078 + " " + dtbl.Rows[0]["comp_sn"].ToString();
                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, asd, m_CMainColor, 11, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false));
                    m_ih = m_ih + 1;

                    asd = Resources.Str09079 + " " + dtbl.Rows[0]["ceo_name"].ToString();
                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, asd, m_CMainColor, 11, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false));
                    m_ih = m_ih + 1;

                    asd = Resources.Str09060 + " " + dtbl.Rows[0]["telno"].ToString();
                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, asd, m_CMainColor, 11, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false));
                    m_ih = m_ih + 1;

                    PrintSplitLisnes();

                    // The amount is parsed as a double and shown with thousands separators and no
                    // decimals. For example, 12345.6 prints as "12,346". A value that cannot be
                    // parsed throws here.
                    str = string.Format("{0:#,##0}", double.Parse(dtbl.Rows[0]["amount"].ToString()));

                    // The number from the card data is printed only when it has 11 characters or
                    // fewer. For example, an 8-character value is shown, but a 16-character value
                    // leaves only the label followed by a blank.
                    if (dtbl2.Rows[0]["sno"].ToString().Length <= 11)
                    {
                        asd = Resources.Str09080 + " " + dtbl2.Rows[0]["sno"].ToString(); ;
                    }
                    else
                    {
                        asd = Resources.Str09080 + " ";
                    }
                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, asd, m_CMainColor, 11, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false));
                    m_ih = m_ih + 1;

                    asd = Resources.Str02529 + " " + dtbl.Rows[0]["remarks"].ToString();
                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, asd, m_CMainColor, 11, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false));
                    m_ih = m_ih + 1;

                    asd = Resources.Str02625 + " " + str;
                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, asd, m_CMainColor, 11, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false));
                    m_ih = m_ih + 1;

                    // The print time is taken at render time for each copy, formatted as
                    // year-month-day then hours:minutes:seconds, so copies made across a second
                    // boundary can differ.
                    asd = Resources.Str09081 + " " + DateTime.Now.ToString("yyyy-" + "MM-" + "dd HH:mm:ss");
                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, asd, m_CMainColor, 11, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false));
                    m_ih = m_ih + 1;

                    PrintSplitLisnes();
                }
                else
                {
                    // The serial layout prints the same fields in the same order as the document
                    // layout. Here the address is always a single text line, since the serial path
                    // does no width check.
                    ModSerialPrint.PrintInit();

                    ModSerialPrint.PrintDrawText(" ", false, false, true);

                    // Both flags are true only for the title and the blank line after it, which
                    // sets them apart from the body lines.
                    ModSerialPrint.PrintDrawText(title, true, true, true);
                    ModSerialPrint.PrintDrawText(" ", true, true, true);

                    asd = Resources.Str09056 + " " + dtbl.Rows[0]["comp_name"].ToString(); ;
                    ModSerialPrint.PrintDrawText(asd, false, false, true);
                    asd = Resources.Str09059 + " " + dtbl.Rows[0]["addr"].ToString();
                    ModSerialPrint.PrintDrawText(asd, false, false, true);

                    asd = Resources.Str09078 + " " + dtbl.Rows[0]["comp_sn"].ToString(); ;
                    ModSerialPrint.PrintDrawText(asd, false, false, true);
                    asd = Resources.Str09079 + " " + dtbl.Rows[0]["ceo_name"].ToString(); ;
                    ModSerialPrint.PrintDrawText(asd, false, false, true);
                    asd = Resources.Str09060 + " " + dtbl.Rows[0]["telno"].ToString(); ;
                    ModSerialPrint.PrintDrawText(asd, false, false, true);
                    PrintSplitLisnes();

                    str = string.Format("{0:#,##0}", double.Parse(dtbl.Rows[0]["amount"].ToString()));

                    if (dtbl2.Rows[0]["sno"].ToString().Length <= 11)
                    {
                        asd = Resources.Str09080 + " " + dtbl2.Rows[0]["sno"].ToString();
                    }
                    else
                    {
                        asd = Resources.Str09080 + " ";
                    }
                    ModSerialPrint.PrintDrawText(asd, false, false, true);


                    asd = Resources.Str02529 + " " + dtbl.Rows[0]["remarks"].ToString();
                    ModSerialPrint.PrintDrawText(asd, false, false, true);

                    asd = Resources.Str02625 + " " + str;
                    ModSerialPrint.PrintDrawText(asd, false, false, true);
                    asd = Resources.Str09081 + " " + DateTime.Now.ToString("yyyy-" + "MM-" + "dd HH:mm:ss");
                    ModSerialPrint.PrintDrawText(asd, false, false, true);
                    PrintSplitLisnes();

                    // Three blank lines are fed before PrintEnd, and PrintEnd is called once per
                    // copy, so each copy is finished on its own.
                    if (m_bPrintDriveTypeYn == false)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            ModSerialPrint.PrintDrawText(" ", false, false, true);
                        }
                        ModSerialPrint.PrintEnd();
                    }
                }
            }

            // In document mode the pages are drawn once, after all copies are added, and then
            // shown as a modal dialog. The extra-port block below runs only after ShowDialog
            // returns.
            if (m_bPrintDriveTypeYn == true)
            {
                m_wnd.DrawPage();

                m_wnd.ShowDialog();
            }
            else
            {
                ModSerialPrint.ClosePortSerial();
            }

            // This runs whether the main output went to the document window or the serial port.
            // Each secondary port is opened, printed and closed inside every iteration, and a port
            // that fails to open is skipped for that iteration without stopping the other port.
            if (Settings.Default.POS_OpenMultiPort && GVar.ConfigDB.AddonZalletra563Yn)
            {
                for (int f = 0; f < m_iCopy; f++)
                {
                    // 주방
                    if (ModSerialPrint.OpenPortSerial2(false))
                    {
                        ModSerialPrint.PrintInit2();
                        ModSerialPrint.PrintDrawText2();
                        ModSerialPrint.PrintEnd2();
                        ModSerialPrint.ClosePortSerial2();
                    }

                    // 음료
                    if (ModSerialPrint.OpenPortSerial3(false))
                    {
                        ModSerialPrint.PrintInit3();
                        ModSerialPrint.PrintDrawText3();
                        ModSerialPrint.PrintEnd3();
                        ModSerialPrint.ClosePortSerial3();
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// Fetches the company details and the receive row for one receive record, matched on nidx,
        /// by an inner join on offices. A receive whose ocode has no matching office returns no
        /// rows.
        /// </summary>
        private static DataTable GetCashData(int _mkey) //현금영수증
        {
            string strSql1 = " select b.comp_name AS comp_name, b.ceo_name, b.comp_sn, ";
            // The zip code is wrapped in parentheses only when it is non-empty. For example,
            // zipcode "12345" with parts "A" and "B" gives "(12345) A B", while an empty zip gives
            // " A B" with a leading space.
            strSql1 += " CONCAT(CASE b.zipcode WHEN '' THEN '' ELSE CONCAT('(',b.zipcode,')') END,' ',b.addr_m, ' ', b.addr_d) AS addr, ";
            strSql1 += " b.telno1 AS telno, a.amount, a.submemo, a.remarks, a.approvaltype";
            strSql1 += " from receive as a ";
            strSql1 += " inner join offices as b on a.ocode = b.code ";
            strSql1 += " where ";
            strSql1 = strSql1 + " a.nidx =  " + _mkey.ToString();
            return GVar.Db.GetDataTable(strSql1, true, false);
        }
        /// <summary>
        /// Returns the same columns as GetCashData but filters on a.dealidx instead of a.nidx, so a
        /// single deal can match more than one receive row. Callers read only row 0.
        /// </summary>
        private static DataTable GetCashData_New(int _mkey) //현금영수증
        {
            string strSql1 = " select b.comp_name AS comp_name, b.ceo_name, b.comp_sn, ";
            strSql1 += " CONCAT(CASE b.zipcode WHEN '' THEN '' ELSE CONCAT('(',b.zipcode,')') END,' ',b.addr_m, ' ', b.addr_d) AS addr, ";
            strSql1 += " b.telno1 AS telno, a.amount, a.submemo, a.remarks, a.approvaltype";
            strSql1 += " from receive as a ";
            strSql1 += " inner join offices as b on a.ocode = b.code ";
            strSql1 += " where ";
            strSql1 = strSql1 + " a.dealidx =  " + _mkey.ToString();
            return GVar.Db.GetDataTable(strSql1, true, false);
        }

        /// <summary>
        /// Prints the settlement report for workshift iKey. It first works out the previous shift
        /// of the same employee and office, then prints the header and the optional sections for
        /// each copy.
        /// </summary>
        private static void PrintRcptAccounts(int iKey, Window win)
        {
            string strSql;
            int iBackCode = -1;


            // When workshift iKey does not exist, iBackCode stays -1 and the report is still
            // printed.
            strSql = " select a.regucode, a.ocode from workshift as a ";
            strSql += " where ";
            strSql = strSql + " a.code = " + iKey.ToString();
            DataTable dtb = GVar.Db.GetDataTable(strSql, true, false);
            if (dtb.Rows.Count > 0)
            {
                DataRow DR = dtb.Rows[0];

                // The previous shift is the highest code below iKey that has the same regucode and
                // ocode. ifnull makes the query return -1 when there is none. For example, with
                // shifts 5, 9 and 14 for the same pair and iKey 14, iBackCode becomes 9.
                strSql = " select ifnull(max(code),-1) as backcode from workshift as a ";
                strSql += " where   ";
                strSql = strSql + " a.regucode = " + ((int)DR["regucode"]).ToString();
                strSql = strSql + " and a.ocode = " + ((int)DR["ocode"]).ToString();
                strSql = strSql + " and a.code < " + iKey.ToString();
                iBackCode = int.Parse(GVar.Db.ExecuteScalar(strSql, false).ToString());
            }

            if (m_bPrintDriveTypeYn == true)
            {
                InitDrivePrint(win);
            }
            else
            {
                if (ModSerialPrint.OpenPortSerial(false) == false)
                    return;
            }

            // The structure matches the slip printer: a page reset or serial init for each copy,
            // then the sections in a fixed order that all share the m_ih cursor.
            for (int f = 0; f < m_iCopy; f++)
            {
                m_iCopyCheck = f;

                if (m_bPrintDriveTypeYn == true)
                {
                    m_ih_base = 4;
                    m_ih = 0;

                    m_wnd.pageCanvas.Children.Clear();
                    m_wnd.Document.CurrentPageIndex = f;
                    Page ps = m_wnd.Document.CurrentPage;
                }
                else
                {
                    ModSerialPrint.PrintInit();
                }

                #region 1. 정산서 헤드

                // The header receives both keys, while the later sections shown here receive only
                // iBackCode, and the currency section receives both.
                PrnRcpt_1_Head(iKey, iBackCode);

                #endregion

                #region 2. 품목집계

                // Each section check compares the stored setting with the string "False", and
                // "False" is also the default. So a section prints when its setting is missing or
                // "False", and is skipped for any other stored value.
                if (GMod.GetUserConfig("PosChgCashierSetUpWindow", 1).GetValue("POS_정산서품목내역", false.ToString()) == false.ToString())
                {
                    PrnRcpt_2_Prod(iBackCode);
                }

                #endregion

                #region 3. 영수집계

                if (GMod.GetUserConfig("PosChgCashierSetUpWindow", 1).GetValue("POS_정산서결제내역", false.ToString()) == false.ToString())
                {
                    PrnRcpt_3_Recv(iBackCode);
                }

                #endregion

                #region 4. 시재정보

                if (GMod.GetUserConfig("PosChgCashierSetUpWindow", 1).GetValue("POS_정산서시재정보", false.ToString()) == false.ToString())
                {
                    PrnRcpt_4_SiJe(iBackCode);
                }

                #endregion

                #region 5. 화폐정보

                // 체크 표시 여부
                if (GMod.GetUserConfig("PosChgCashierSetUpWindow", 1).GetValue("POS_정산서화폐정보", false.ToString()) == false.ToString())
                {
                    PrnRcpt_5_Money(iKey, iBackCode);
                }
                #endregion

                // The serial copy is closed with three blank lines and PrintEnd. Document copies
                // need no closing step, because the pages are drawn after the loop.
                if (m_bPrintDriveTypeYn == false)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        ModSerialPrint.PrintDrawText(" ", false, false, true);
                    }
                    ModSerialPrint.PrintEnd();
                }
            }

            if (m_bPrintDriveTypeYn == true)
            {
                m_wnd.DrawPage();

                m_wnd.ShowDialog();
            }
            else
            {
                ModSerialPrint.ClosePortSerial();
            }

            // This is the same extra-port output as in the slip printer: once per copy, with each
            // port opened and closed independently.
            if (Settings.Default.POS_OpenMultiPort && GVar.ConfigDB.AddonZalletra563Yn)
            {
                for (int f = 0; f < m_iCopy; f++)
                {
                    // 주방
                    if (ModSerialPrint.OpenPortSerial2(false))
                    {
                        ModSerialPrint.PrintInit2();
                        ModSerialPrint.PrintDrawText2();
                        ModSerialPrint.PrintEnd2();
                        ModSerialPrint.ClosePortSerial2();
                    }

                    // 음료
                    if (ModSerialPrint.OpenPortSerial3(false))
                    {
                        ModSerialPrint.PrintInit3();
                        ModSerialPrint.PrintDrawText3();
                        ModSerialPrint.PrintEnd3();
                        ModSerialPrint.ClosePortSerial3();
                    }
                }
            }
        }

        /// <summary>
        /// Prints the report title, the covered period, the employee name, an optional data-start
        /// time and the print time. The period starts at the previous shift (_iBackCode) when one
        /// exists, otherwise at the current shift _iCode, and it ends at the current shift's time.
        /// </summary>
        static void PrnRcpt_1_Head(int _iCode, int _iBackCode)
        {
            string strSql, strTitle;
            string strEname = string.Empty;
            string toCText = string.Empty;
            string sText = string.Empty;

            DateTime beginDate = System.DateTime.Now;
            DateTime endDate = System.DateTime.Now;
            DateTime dataBeginDate = System.DateTime.Now;

            // A title set in the user config replaces the fixed default. An empty or missing
            // setting falls back to the default.
            strTitle = GMod.GetUserConfig("PosChgCashierSetUpWindow", 1).GetValue("POS_정산서제목", "");
            if (strTitle == "")
                strTitle = "매출정산 내역서";

            DataTable dtbl;

            // With a previous shift, the period begins at that shift's shifttime. The data-start
            // time comes from the created time of the first posmoney row with itype 0 tied to that
            // shift, and falls back to the shifttime when no such row exists.
            if (_iBackCode != -1)
            {
                strSql = " select a.shifttime, b.name as reguname from workshift as a ";
                strSql += " left join employees as b on a.regucode = b.code ";
                strSql += " where ";
                strSql = strSql + " a.code = " + _iBackCode.ToString();

                dtbl = GVar.Db.GetDataTable(strSql, true, false);
                if (dtbl.Rows.Count > 0)
                {
                    DataRow dr = dtbl.Rows[0];
                    beginDate = Convert.ToDateTime(dr["shifttime"].ToString());

                    strSql = "SELECT *";
                    strSql += " FROM posmoney";
                    strSql += string.Format(" WHERE itype = 0 AND pos_close_key = {0}", _iBackCode);
                    
                    DataTable posmoneyTable = GVar.Db.GetDataTable(strSql, true, false);
                    if (posmoneyTable.Rows.Count > 0)
                    {
                        dataBeginDate = Convert.ToDateTime(posmoneyTable.Rows[0]["data_created"].ToString());
                    }
                    else
                    {
                        dataBeginDate = Convert.ToDateTime(dr["shifttime"].ToString());
                    }
                }
            }

            // The current shift supplies the employee name and the end time. If its row is
            // missing, every date keeps DateTime.Now from initialisation and the name stays empty.
            strSql = " select a.shifttime, b.name as reguname from workshift as a ";
            strSql += " left join employees as b on a.regucode = b.code ";
            strSql += " where ";
            strSql = strSql + " a.code = " + _iCode.ToString();

            dtbl = GVar.Db.GetDataTable(strSql, true, false);
            if (dtbl.Rows.Count > 0)
            {
                DataRow dr = dtbl.Rows[0];
                strEname = dr["reguname"].ToString();

                // Without a previous shift, both start values are set from the current shift
                // itself, so the period begins and ends at the same time.
                if (_iBackCode == -1)
                {
                    beginDate = Convert.ToDateTime(dr["shifttime"].ToString());
                    dataBeginDate = Convert.ToDateTime(dr["shifttime"].ToString());
                }
                endDate = Convert.ToDateTime(dr["shifttime"].ToString());
            }
            // The period text has the form year-month-day hours:minutes, then " ~ ", then
            // month-day hours:minutes. The end omits the year, so a period that crosses a year
            // boundary shows only the start year.
            toCText = beginDate.ToString("yyyy")
                + "-" + beginDate.ToString("MM")
                + "-" + beginDate.ToString("dd")
                + " " + beginDate.ToString("HH:mm")
                + " ~ " + endDate.ToString("MM")
                + "-" + endDate.ToString("dd")
                + " " + endDate.ToString("HH:mm");

            if (m_bPrintDriveTypeYn == true)
            {
                m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h * 2, strTitle
                                , m_CMainColor, 21, TextAlignment.Center, false, false, false, true, true, "", VerticalAlignment.Center, 0d, 0d, "0", false, false));
                m_ih = m_ih + 1;
                m_ih = m_ih + 1;

                m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, "", m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false));
                m_ih = m_ih + 1;

                sText = toCText;
                m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sText, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false));
                m_ih = m_ih + 1;

                sText = Resources.Str09092 + " " + strEname;
                m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sText, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false));
                m_ih = m_ih + 1;

                // The default here is "True", so the data-start line is printed only when the
                // setting is stored explicitly as "False". This is the opposite of the section
                // toggles in PrintRcptAccounts.
                if (GMod.GetUserConfig("PosChgCashierSetUpWindow", 1).GetValue("POS_정산서시작일자인쇄안함", true.ToString()) == false.ToString())
                {
                    sText = Resources.Str02521 + " " + dataBeginDate.ToString("yyyy-" + "MM-" + "dd HH:mm:ss");
                    m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sText, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false));
                    m_ih = m_ih + 1;
                }

                sText = Resources.Str09093 + " " + System.DateTime.Now.ToString("yyyy-" + "MM-" + "dd HH:mm:ss");
                m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sText, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false));
                m_ih = m_ih + 1;
            }
            else
            {
                // Serial output prints the same lines in the same order. The only difference is
                // that the blank line sits after the title instead of a blank bordered row.
                ModSerialPrint.PrintDrawText(strTitle, true, true, true);
                ModSerialPrint.PrintDrawText(" ", false, false, true);
                ModSerialPrint.PrintDrawText(toCText, false, false, true);
                ModSerialPrint.PrintDrawText(Resources.Str09092 + " " + strEname, false, false, true);

                if (GMod.GetUserConfig("PosChgCashierSetUpWindow", 1).GetValue("POS_정산서시작일자인쇄안함", true.ToString()) == false.ToString())
                {
                    ModSerialPrint.PrintDrawText(Resources.Str02521 + " " + dataBeginDate.ToString("yyyy-" + "MM-" + "dd HH:mm:ss"), false, false, true);
                }
                ModSerialPrint.PrintDrawText(Resources.Str09093 + " " + System.DateTime.Now.ToString("yyyy-" + "MM-" + "dd HH:mm:ss"), false, false, true);
            }
        }

        /// <summary>
        /// Prints sales quantity and amount per product category for pos_close_key _iCode, followed
        /// by a total row and the taxable and non-taxable amount lines. Only POS and offline-POS
        /// sales are included.
        /// </summary>
        static void PrnRcpt_2_Prod(int _iCode)
        {
            string strSql;
            int iChk;
            string sText;
            double dSumQty = 0, dSumAmt = 0, dSumVat = 0, dSumNoVat = 0;
            string title = string.Empty;

            // The heading is a run of dashes on each side of a 12-wide label.
            // PadLeft(m_iTotalLength - 27) yields that many dashes, so m_iTotalLength 42 gives 15
            // + 12 + 15 = 42 characters. This requires m_iTotalLength to be at least 27.
            title = "-".PadLeft(m_iTotalLength - 27, '-') + KorPad("＊매출내역＊", 12, false, false) + "-".PadLeft(m_iTotalLength - 27, '-');
            // The config value picks the grouping level. 0 rolls up to the grandparent category, 1
            // to the parent, and 2 to the product's own category. A non-numeric value throws in
            // Convert.ToInt32.
            iChk = Convert.ToInt32(GMod.GetUserConfig("PosChgCashierSetUpWindow", 1).GetValue("POS_정산서품목집계", "0"));

            if (m_bPrintDriveTypeYn == true)
            {
                m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, title
                                    , m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false));
                m_ih = m_ih + 1;

                sText = Resources.Str09094;
                m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sText, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false));
                m_ih = m_ih + 1;

                PrintSplitLisnes();
            }
            else
            {
                ModSerialPrint.PrintDrawText(title, false, false, true);
                ModSerialPrint.PrintDrawText(Resources.Str09094, false, false, true);
                PrintSplitLisnes();
            }

            strSql = "";

            // The inner joins drop products whose category chain lacks the level being grouped.
            // For example, with level 0, a product whose category has a parent but no grandparent
            // is left out of both the rows and the total.
            if (iChk == 0)
            {
                strSql = " select c3.code, c3.name as pcname, sum(d.qty) as sumqnt, sum(d.tot_amt) as sumtot from sale_m as s  ";
                strSql += " inner join sale_d as d on s.midx = d.midx ";
                strSql += " inner join product_m as p on p.code = d.pcode ";
                strSql += " inner join product_category as c on p.prod_cate_code = c.code ";
                strSql += " inner join product_category as c2 on c.parent_code = c2.code ";
                strSql += " inner join product_category as c3 on c2.parent_code = c3.code ";
                strSql += " where ";
                strSql = strSql + " s.pos_close_key = " + _iCode.ToString();
                // POS and offline-POS sales (input types 10 and 11) are summed; returns count
                // toward the totals with whatever sign they are stored with.
                strSql = strSql + " and s.input_type in ( " + ((int)DataInputPath.POS).ToString() + "," + ((int)DataInputPath.OFFLINE_POS).ToString() + ") ";
                strSql += " group by c3.code, c3.name ";
                strSql += " order by c3.code ";
            }
            else if (iChk == 1)
            {
                strSql = " select c2.code, c2.name as pcname, sum(d.qty) as sumqnt, sum(d.tot_amt) as sumtot from sale_m as s ";
                strSql += " inner join sale_d as d on s.midx = d.midx ";
                strSql += " inner join product_m as p on p.code = d.pcode ";
                strSql += " inner join product_category as c on p.prod_cate_code = c.code ";
                strSql += " inner join product_category as c2 on c.parent_code = c2.code ";
                strSql += " where ";
                strSql = strSql + " s.pos_close_key = " + _iCode.ToString();
                strSql = strSql + " and s.input_type in ( " + ((int)DataInputPath.POS).ToString() + "," + ((int)DataInputPath.OFFLINE_POS).ToString() + ") ";
                strSql += " group by c2.code, c2.name ";
                strSql += " order by c2.code ";
            }
            else if (iChk == 2)
            {
                strSql = " select c.code, c.name as pcname, sum(d.qty) as sumqnt, sum(d.tot_amt) as sumtot from sale_m as s ";
                strSql += " inner join sale_d as d on s.midx = d.midx ";
                strSql += " inner join product_m as p on p.code = d.pcode ";
                strSql += " inner join product_category as c on p.prod_cate_code = c.code ";
                strSql += " where ";
                strSql = strSql + " s.pos_close_key = " + _iCode.ToString();
                strSql = strSql + " and s.input_type in ( " + ((int)DataInputPath.POS).ToString() + "," + ((int)DataInputPath.OFFLINE_POS).ToString() + ") ";
                strSql += " group by c.code, c.name ";
                strSql += " order by c.code ";
            }

            // Each row adds to the running quantity and amount totals as it is printed. The cells
            // are unboxed as double, so the summed columns must come back from the database as
            // double.
            DataTable dtbl = GVar.Db.GetDataTable(strSql, true, false);
            if (dtbl.Rows.Count > 0)
            {
                for (int i = 0; i < dtbl.Rows.Count; i++)
                {
                    DataRow dr = dtbl.Rows[i];

                    string pcname = dr["pcname"].ToString();

                    dSumQty += (double)(dr["sumqnt"]);
                    dSumAmt += (double)(dr["sumtot"]);

                    // Each row has a fixed 42-column layout: the name padded to 22 by KorPad, the
                    // quantity right-aligned in 7, and the amount right-aligned in 13. For
                    // example, quantity 1234 becomes "  1,234".
                    sText = KorPad(pcname, 22, false, false);
                    sText += string.Format("{0:#,##0}", (double)(dr["sumqnt"])).PadLeft(7, ' ');
                    sText += string.Format("{0:#,##0}", (double)(dr["sumtot"])).PadLeft(13, ' ');

                    if (m_bPrintDriveTypeYn == true)
                    {
                        m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sText, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false));
                        m_ih = m_ih + 1;
                    }
                    else
                    {
                        ModSerialPrint.PrintDrawText(sText, false, false, true);
                    }
                }
            }

            // The total row uses the same 22/7/13 layout, so its figures line up under the
            // category rows. When there are no rows, it prints 0 and 0.
            sText = KorPad(Resources.Str09095, 22, false, false);
            sText += string.Format("{0:#,##0}", dSumQty).PadLeft(7, ' ');
            sText += string.Format("{0:#,##0}", dSumAmt).PadLeft(13, ' ');

            if (m_bPrintDriveTypeYn == true)
            {
                m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sText, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false));
                m_ih = m_ih + 1;
            }
            else
            {
                ModSerialPrint.PrintDrawText(sText, false, false, true);
            }
            PrintSplitLisnes();

            strSql = "";

            dtbl = null;

            // Each sale line's tot_amt is split by its vat column. Lines with vat 0 count as
            // non-taxable, and all others count their full tot_amt as taxable. For example, a 1000
            // line with vat 0 and a 2000 line with vat 182 give novatamt 1000 and vatamt 2000.
            strSql = " select  ";
            strSql += " ifnull(sum(a.novatamt),0) as novatamt,  ";
            strSql += " ifnull(sum(a.vatamt),0) as vatamt ";
            strSql += " from ";
            strSql += " (select ";
            strSql += " case when d.vat = 0 then d.tot_amt else 0 end as novatamt, ";
            strSql += " case when d.vat <> 0 then d.tot_amt else 0 end as vatamt ";
            strSql += " from (((sale_m as s ";
            strSql += " inner join sale_d as d on s.midx = d.midx) ";
            strSql += " inner join product_m as p on p.code = d.pcode) ";
            strSql += " inner join product_category as c on p.prod_cate_code = c.code) ";
            strSql += " where ";
            strSql = strSql + " s.pos_close_key =" + _iCode.ToString();
            strSql = strSql + " and s.input_type in ( " + ((int)DataInputPath.POS).ToString() + "," + ((int)DataInputPath.OFFLINE_POS).ToString() + ") ";
            strSql += " ) as a ";

            dtbl = GVar.Db.GetDataTable(strSql, true, false);

            // The outer SUM returns a single row even when no lines match, and ifnull turns those
            // sums into 0, so both totals fall back to zero rather than staying unset.
            if (dtbl.Rows.Count > 0)
            {
                dSumVat = (double)dtbl.Rows[0]["vatamt"];
                dSumNoVat = (double)dtbl.Rows[0]["novatamt"];
            }

            // Each label is padded to 29 and its amount right-aligned in 13, which matches the
            // 42-column width of the rows above.
            sText = KorPad(Resources.Str09096, 29, false, false);
            sText += string.Format("{0:#,##0}", dSumVat).PadLeft(13, ' ');

            if (m_bPrintDriveTypeYn == true)
            {
                m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sText, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false));
                m_ih = m_ih + 1;
            }
            else
            {
                ModSerialPrint.PrintDrawText(sText, false, false, true);
            }

            sText = KorPad(Resources.Str09097, 29, false, false);
            sText += string.Format("{0:#,##0}", dSumNoVat).PadLeft(13, ' ');

            if (m_bPrintDriveTypeYn == true)
            {
                m_wnd.Document.AddBorder(m_wnd.Border(m_x, m_y + m_ih_base * m_ih, m_w, m_h, sText, m_CMainColor, 12, TextAlignment.Left, false, false, false, true, true, "", VerticalAlignment.Center, 0, 0, "0", false, false));
                m_ih = m_ih + 1;
            }
            else
            {
                ModSerialPrint.PrintDrawText(sText, false, false, true);
            }
        }
    }
}
