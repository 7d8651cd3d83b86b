/*
 * Draws the middle item grid of a custom receipt form page into a print preview document, hands
 * the bottom area to the form option window's own drawing routines, and maps generic item-field
 * captions to configured names. The middle routine restores the saved column layout for the form
 * row. It then orders the usable grid columns by visible position and scales their widths to a
 * fixed 184.5-unit table. It writes each column's header text and right-hand divider, and records
 * each column's start, end and field name in the shared m_dtPosition table. Last it draws the
 * horizontal row rules, whose count and spacing depend on half or full page, the notice setting
 * and a few options.
 */
using DevExpress.Xpf.Printing;
using System;
using System.Data;
using System.Windows.Media;
using DevExpress.XtraPrinting;

namespace J3Main.BaseClasses
{
    public partial class ReceiptPrint
    {
        /// <summary>
        /// 중간 품목 영역(항목 헤더와 구분선)을 그린다.
        /// </summary>
        private void ReceiptPrintCustomForm_Middle(PrintPreviewWindow _win, double x, double y, System.Windows.Media.Color mainColor, int iFrom, ReceiptFormOptionWindow _formWin, DataRow dr, bool bHalf, int _currentPageIndex, int _lastPageIndex, int _iPrintLineNumber = 0)
        {
            // Restoring the layout for the form's nidx must come before any column width or
            // visibility is read, so that the widths, visibility and VisibleIndex values used
            // below belong to this form and not to whatever layout the window held before.
            ReceiptFormOptionWindow windw = _formWin;
            windw.RestoreLayout(GMod.ConvertToInt(dr["nidx"]));

            // Only visible columns wider than 5 units count, and the ordering loop below uses the
            // same test, so the scaled widths of the printed columns add up to exactly 184.5.
            double uesd_width = 0;
            double total_width = 0;

            for (int i = 0; i < windw.dataGrid_print.Columns.Count; i++)
            {
                if (windw.dataGrid_print.Columns[i].ActualWidth > 5 && windw.dataGrid_print.Columns[i].Visible == true)
                    uesd_width += windw.dataGrid_print.Columns[i].ActualWidth;
            }

            //선만 그릴때 가운데 유지
            total_width = 184.5;

            // m_x and current_x are offsets from x: m_x is the left edge of the column being drawn
            // and current_x is the running right edge. current_y is one row height (8.5) and is
            // used only as current_y / 4 = 2.125, a small downward nudge for header text.
            double m_x = 0.0;
            double current_x = 0.0;
            double current_y = 8.5;



            // The table is emptied on every call and refilled in the loop below, so after a call
            // it holds only the columns of the page just drawn.
            if (m_dtPosition != null)
                m_dtPosition.Clear();

            // Collects usable column indexes as a comma-separated list in on-screen order, which
            // is then split into arr to drive drawing.
            string stArr = string.Empty;

            int header_nth = 0;

            // header_nth steps 0, 1, 2… in lockstep with j, and each pass picks the column whose
            // VisibleIndex equals it. For example, columns 0, 1 and 2 with VisibleIndex 2, 0 and 1
            // give "1,2,0".
            for (int j = 0; j < windw.dataGrid_print.Columns.Count; j++)
            {
                for (int i = 0; i < windw.dataGrid_print.Columns.Count; i++)
                {
                    if (windw.dataGrid_print.Columns[i].ActualWidth > 5 && windw.dataGrid_print.Columns[i].Visible && header_nth == windw.dataGrid_print.Columns[i].VisibleIndex)
                    {
                        if (stArr != "")
                            stArr += ",";

                        stArr += i.ToString();
                    }
                }
                header_nth++;
            }
            string[] arr = stArr.Split(',');
            // The notice shows only when it is enabled and has text. It then goes on the last page
            // when IsLastPageUseNoticeView is set, and otherwise only on the first page (index 0).
            bool isNoticeView = false;
            if (m_receiptOptions.IsUseNotice && !string.IsNullOrEmpty(m_receiptOptions.Notice))
            {
                if (m_receiptOptions.IsLastPageUseNoticeView)
                {
                    isNoticeView = _currentPageIndex == _lastPageIndex;
                }
                else
                {
                    if (_currentPageIndex == 0)
                    {
                        isNoticeView = true;
                    }
                }
            }

            // calY shortens the column dividers when the notice shows. On a half page, 114.5 - 13
            // = 101.5. On a full page, 229 - 17 = 212. Either way the dividers stop at the last
            // row rule still drawn, leaving an undivided band at the bottom.
            double calY = 0;
            if (isNoticeView)
            {
                if (bHalf)
                {
                    calY = -13;
                }
                else
                {
                    calY = -17;
                }
            }

            // Each pass handles one column in print order: header text, optional sub-caption,
            // right-hand divider, then one position row.
            for (int i = 0; i < arr.Length; i++)
            {
                DataRow nr = m_dtPosition.NewRow();
                m_x = current_x;
                nr["f_start_x"] = m_x;


                // Each column gets a share of 184.5 in proportion to its grid width. With widths
                // 100 and 50 (used 150), the first column spans 0–123 and the second spans
                // 123–184.5.
                current_x += windw.dataGrid_print.Columns[int.Parse(arr[i])].ActualWidth * total_width / uesd_width;
                nr["f_end_x"] = current_x;
                nr["col_name"] = windw.dataGrid_print.Columns[int.Parse(arr[i])].FieldName;

                // size is the caption's character count. The text is centred roughly by starting
                // at the column middle and moving 1.75 units left per character.
                double size = windw.dataGrid_print.Columns[int.Parse(arr[i])].HeaderCaption.ToString().Length;

                // The vat column's caption depends on PrintVatRemarksType. Types 5 and 6 are
                // tested first and are drawn a further 5 units left. Any other non-zero type uses
                // a third caption only when IsPrintVat and m_bPrintBack are both set.
                if (nr["col_name"].ToString() == "vat" && m_receiptOptions.PrintVatRemarksType == 5)
                {
                    _win.Document.AddText(_win.Text(x - 1.75 * size + m_x + (current_x - m_x) / 2 - 5, y + 42 + (current_y / 4), Properties.Resources.Str00077, mainColor, 14, true, ""));
                }
                else if (nr["col_name"].ToString() == "vat" && m_receiptOptions.PrintVatRemarksType == 6)
                {
                    _win.Document.AddText(_win.Text(x - 1.75 * size + m_x + (current_x - m_x) / 2 - 5, y + 42 + (current_y / 4), Properties.Resources.Str00082, mainColor, 14, true, ""));
                }
                else if (nr["col_name"].ToString() == "vat" && (m_receiptOptions.PrintVatRemarksType != 0) && m_receiptOptions.IsPrintVat && _win.m_bPrintBack)
                {
                    _win.Document.AddText(_win.Text(x - 1.75 * size + m_x + (current_x - m_x) / 2, y + 42 + (current_y / 4), Properties.Resources.Str00126, mainColor, 14, true, ""));
                }
                else
                {
                    // All other columns, and vat when no special case applies, show the grid
                    // caption after GetHeaderName has replaced a generic added-field caption with
                    // its configured name.
                    _win.Document.AddText(_win.Text(x - 1.75 * size + m_x + (current_x - m_x) / 2, y + 42 + (current_y / 4), GetHeaderName(windw.dataGrid_print.Columns[int.Parse(arr[i])].HeaderCaption.ToString()), mainColor, 14, true, ""));
                }

                // Under the Str00092 header, a 9-point sub-caption box 4 units below the header
                // text lists the quantity breakdown. The bowl variant is shifted 1.5 units further
                // left to fit its longer text, and neither appears unless box quantity view and
                // box use are on.
                if (GetHeaderName(windw.dataGrid_print.Columns[int.Parse(arr[i])].HeaderCaption.ToString()) == Properties.Resources.Str00092)
                {
                    if (m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse && GVar.IsBowlUse == false)
                    {
                        _win.Document.AddBorder(_win.Border(x - 7.5 + m_x + (current_x - m_x) / 2 - 2, y + 42 + 4 + (current_y / 4), 23, 4.25, "(박스/낱개/합계)", mainColor, 9, System.Windows.TextAlignment.Left, false, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                    }
                    else if (m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse && GVar.IsBowlUse)
                    {
                        _win.Document.AddBorder(_win.Border(x - 7.5 + m_x + (current_x - m_x) / 2 - 3.5, y + 42 + 4 + (current_y / 4), 23, 4.25, "(박스/볼/낱개/합계)", mainColor, 9, System.Windows.TextAlignment.Left, false, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                    }
                }

                // With the AddonMarsaYn config flag, the same box/each/total sub-caption also goes
                // under the "단가" header when box quantity view and box use are on.
                if (GVar.ConfigDB.AddonMarsaYn)
                {

                    if (GetHeaderName(windw.dataGrid_print.Columns[int.Parse(arr[i])].HeaderCaption.ToString()) == "단가" && m_receiptOptions.IsBoxQtyView && GVar.IsBoxUse)
                    {
                        _win.Document.AddBorder(_win.Border(x - 7.5 + m_x + (current_x - m_x) / 2 - 2, y + 42 + 4 + (current_y / 4), 23, 4.25, "(박스/낱개/합계)", mainColor, 9, System.Windows.TextAlignment.Left, false, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", false, false, false, false));
                    }
                }

                // Only each column's right edge gets a divider, so the last one falls at x +
                // 184.5. The dividers run from the header top (y + 42) down to the table bottom,
                // less calY.
                if (bHalf)
                    _win.Document.AddLine(_win.Line(x + current_x, y + 42, x + current_x, y + 114.5 + calY, mainColor, 1, false));
                else
                    _win.Document.AddLine(_win.Line(x + current_x, y + 42, x + current_x, y + 229 + calY, mainColor, 1, false));

                // The row is added after drawing, and its start and end are offsets from x, not
                // absolute page positions.
                m_dtPosition.Rows.Add(nr);
            }

            // Half-page rules: the header band runs from 42 to 50.5, then there is a rule every
            // 8.5 down to 110, and a closing rule at 114.5 leaves a final band only 4.5 high.
            if (bHalf)
            {
                _win.Document.AddLine(_win.Line(x, y + 42, x + 184.5, y + 42, mainColor, 1, false));
                _win.Document.AddLine(_win.Line(x, y + 50.5, x + 184.5, y + 50.5, mainColor, 1, false));
                _win.Document.AddLine(_win.Line(x, y + 59, x + 184.5, y + 59, mainColor, 1, false));
                _win.Document.AddLine(_win.Line(x, y + 67.5, x + 184.5, y + 67.5, mainColor, 1, false));
                _win.Document.AddLine(_win.Line(x, y + 76, x + 184.5, y + 76, mainColor, 1, false));
                _win.Document.AddLine(_win.Line(x, y + 84.5, x + 184.5, y + 84.5, mainColor, 1, false));
                _win.Document.AddLine(_win.Line(x, y + 93, x + 184.5, y + 93, mainColor, 1, false));
                _win.Document.AddLine(_win.Line(x, y + 101.5, x + 184.5, y + 101.5, mainColor, 1, false));
                // When the notice shows, the rule at 110 is dropped, so 101.5 to 114.5 becomes one
                // band with no column dividers.
                if (!isNoticeView)
                {
                    _win.Document.AddLine(_win.Line(x, y + 110, x + 184.5, y + 110, mainColor, 1, false));
                }
                _win.Document.AddLine(_win.Line(x, y + 114.5, x + 184.5, y + 114.5, mainColor, 1, false));
            }
            else
            {
                // For three specific database user names, the full page also gets an 8.5-high
                // border block at 59, 76, 93 and so on up to 195, one on every second row below
                // the header, laid between the same rules as the default layout.
                if (GVar.Db.DbUser == "custuser1" || GVar.Db.DbUser == "custuser2" || GVar.Db.DbUser == "custuser3")
                {
                    _win.Document.AddLine(_win.Line(x, y + 42, x + 184.5, y + 42, mainColor, 1, false));
                    _win.Document.AddLine(_win.Line(x, y + 50.5, x + 184.5, y + 50.5, mainColor, 1, false));
                    _win.Document.AddLine(_win.Line(x, y + 59, x + 184.5, y + 59, mainColor, 1, false));
                    _win.Document.AddBorder(_win.Border(x, y + 59, 184.5, 8.5, "", mainColor, 12, System.Windows.TextAlignment.Left, false, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", true, false, false, false));
                    _win.Document.AddLine(_win.Line(x, y + 67.5, x + 184.5, y + 67.5, mainColor, 1, false));
                    _win.Document.AddLine(_win.Line(x, y + 76, x + 184.5, y + 76, mainColor, 1, false));
                    _win.Document.AddBorder(_win.Border(x, y + 76, 184.5, 8.5, "", mainColor, 12, System.Windows.TextAlignment.Left, false, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", true, false, false, false));
                    _win.Document.AddLine(_win.Line(x, y + 84.5, x + 184.5, y + 84.5, mainColor, 1, false));
                    _win.Document.AddLine(_win.Line(x, y + 93, x + 184.5, y + 93, mainColor, 1, false));
                    _win.Document.AddBorder(_win.Border(x, y + 93, 184.5, 8.5, "", mainColor, 12, System.Windows.TextAlignment.Left, false, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", true, false, false, false));
                    _win.Document.AddLine(_win.Line(x, y + 101.5, x + 184.5, y + 101.5, mainColor, 1, false));
                    _win.Document.AddLine(_win.Line(x, y + 110, x + 184.5, y + 110, mainColor, 1, false));
                    _win.Document.AddBorder(_win.Border(x, y + 110, 184.5, 8.5, "", mainColor, 12, System.Windows.TextAlignment.Left, false, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", true, false, false, false));
                    _win.Document.AddLine(_win.Line(x, y + 118.5, x + 184.5, y + 118.5, mainColor, 1, false));
                    _win.Document.AddLine(_win.Line(x, y + 127, x + 184.5, y + 127, mainColor, 1, false));
                    _win.Document.AddBorder(_win.Border(x, y + 127, 184.5, 8.5, "", mainColor, 12, System.Windows.TextAlignment.Left, false, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", true, false, false, false));
                    _win.Document.AddLine(_win.Line(x, y + 135.5, x + 184.5, y + 135.5, mainColor, 1, false));
                    _win.Document.AddLine(_win.Line(x, y + 144, x + 184.5, y + 144, mainColor, 1, false));
                    _win.Document.AddBorder(_win.Border(x, y + 144, 184.5, 8.5, "", mainColor, 12, System.Windows.TextAlignment.Left, false, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", true, false, false, false));
                    _win.Document.AddLine(_win.Line(x, y + 152.5, x + 184.5, y + 152.5, mainColor, 1, false));
                    _win.Document.AddLine(_win.Line(x, y + 161, x + 184.5, y + 161, mainColor, 1, false));
                    _win.Document.AddBorder(_win.Border(x, y + 161, 184.5, 8.5, "", mainColor, 12, System.Windows.TextAlignment.Left, false, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", true, false, false, false));
                    _win.Document.AddLine(_win.Line(x, y + 169.5, x + 184.5, y + 169.5, mainColor, 1, false));
                    _win.Document.AddLine(_win.Line(x, y + 178, x + 184.5, y + 178, mainColor, 1, false));
                    _win.Document.AddBorder(_win.Border(x, y + 178, 184.5, 8.5, "", mainColor, 12, System.Windows.TextAlignment.Left, false, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", true, false, false, false));
                    _win.Document.AddLine(_win.Line(x, y + 186.5, x + 184.5, y + 186.5, mainColor, 1, false));
                    _win.Document.AddLine(_win.Line(x, y + 195, x + 184.5, y + 195, mainColor, 1, false));
                    _win.Document.AddBorder(_win.Border(x, y + 195, 184.5, 8.5, "", mainColor, 12, System.Windows.TextAlignment.Left, false, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", true, false, false, false));
                    _win.Document.AddLine(_win.Line(x, y + 203.5, x + 184.5, y + 203.5, mainColor, 1, false));
                    _win.Document.AddLine(_win.Line(x, y + 212, x + 184.5, y + 212, mainColor, 1, false));
                    // With the notice showing, the block at 212 and the rule at 220.5 are both
                    // dropped, so 212 to 229 stays one plain band, matching the shortened
                    // dividers.
                    if (!isNoticeView)
                    {
                        _win.Document.AddBorder(_win.Border(x, y + 212, 184.5, 8.5, "", mainColor, 12, System.Windows.TextAlignment.Left, false, false, false, true, true, "", System.Windows.VerticalAlignment.Center, 0, 0, "0", true, false, false, false));
                        _win.Document.AddLine(_win.Line(x, y + 220.5, x + 184.5, y + 220.5, mainColor, 1, false));
                    }
                    _win.Document.AddLine(_win.Line(x, y + 229, x + 184.5, y + 229, mainColor, 1, false));
                }
                else
                {
                    // Default full-page rules run every 8.5 from 42 to 229: (229 - 42) / 8.5 = 22
                    // bands, the first being the header.
                    _win.Document.AddLine(_win.Line(x, y + 42, x + 184.5, y + 42, mainColor, 1, false));
                    _win.Document.AddLine(_win.Line(x, y + 50.5, x + 184.5, y + 50.5, mainColor, 1, false));
                    _win.Document.AddLine(_win.Line(x, y + 59, x + 184.5, y + 59, mainColor, 1, false));
                    _win.Document.AddLine(_win.Line(x, y + 67.5, x + 184.5, y + 67.5, mainColor, 1, false));
                    _win.Document.AddLine(_win.Line(x, y + 76, x + 184.5, y + 76, mainColor, 1, false));
                    _win.Document.AddLine(_win.Line(x, y + 84.5, x + 184.5, y + 84.5, mainColor, 1, false));
                    _win.Document.AddLine(_win.Line(x, y + 93, x + 184.5, y + 93, mainColor, 1, false));
                    _win.Document.AddLine(_win.Line(x, y + 101.5, x + 184.5, y + 101.5, mainColor, 1, false));
                    _win.Document.AddLine(_win.Line(x, y + 110, x + 184.5, y + 110, mainColor, 1, false));
                    _win.Document.AddLine(_win.Line(x, y + 118.5, x + 184.5, y + 118.5, mainColor, 1, false));
                    _win.Document.AddLine(_win.Line(x, y + 127, x + 184.5, y + 127, mainColor, 1, false));
                    _win.Document.AddLine(_win.Line(x, y + 135.5, x + 184.5, y + 135.5, mainColor, 1, false));
                    _win.Document.AddLine(_win.Line(x, y + 144, x + 184.5, y + 144, mainColor, 1, false));
                    _win.Document.AddLine(_win.Line(x, y + 152.5, x + 184.5, y + 152.5, mainColor, 1, false));
                    _win.Document.AddLine(_win.Line(x, y + 161, x + 184.5, y + 161, mainColor, 1, false));
                    _win.Document.AddLine(_win.Line(x, y + 169.5, x + 184.5, y + 169.5, mainColor, 1, false));
                    _win.Document.AddLine(_win.Line(x, y + 178, x + 184.5, y + 178, mainColor, 1, false));
                    _win.Document.AddLine(_win.Line(x, y + 186.5, x + 184.5, y + 186.5, mainColor, 1, false));
                    _win.Document.AddLine(_win.Line(x, y + 195, x + 184.5, y + 195, mainColor, 1, false));
                    _win.Document.AddLine(_win.Line(x, y + 203.5, x + 184.5, y + 203.5, mainColor, 1, false));
                    _win.Document.AddLine(_win.Line(x, y + 212, x + 184.5, y + 212, mainColor, 1, false));
                    // As on the half page, the rule at 220.5 is dropped when the notice shows.
                    if(!isNoticeView)
                    {
                        _win.Document.AddLine(_win.Line(x, y + 220.5, x + 184.5, y + 220.5, mainColor, 1, false));
                    }
                    _win.Document.AddLine(_win.Line(x, y + 229, x + 184.5, y + 229, mainColor, 1, false));

                    // For a 42-line form with Is42LineDotYn set, black lines drawn with the last
                    // Line flag true sit 4 units below each row rule from 50.5 through 220.5. That
                    // splits each of the 21 item rows into two, 42 in all.
                    if (_iPrintLineNumber == 42 && m_receiptOptions.Is42LineDotYn)
                    {
                        _win.Document.AddLine(_win.Line(x, y + 54.5, x + 184.5, y + 54.5, System.Windows.Media.Colors.Black, 1, true));
                        _win.Document.AddLine(_win.Line(x, y + 63, x + 184.5, y + 63, System.Windows.Media.Colors.Black, 1, true));
                        _win.Document.AddLine(_win.Line(x, y + 71.5, x + 184.5, y + 71.5, System.Windows.Media.Colors.Black, 1, true));
                        _win.Document.AddLine(_win.Line(x, y + 80, x + 184.5, y + 80, System.Windows.Media.Colors.Black, 1, true));
                        _win.Document.AddLine(_win.Line(x, y + 88.5, x + 184.5, y + 88.5, System.Windows.Media.Colors.Black, 1, true));
                        _win.Document.AddLine(_win.Line(x, y + 97, x + 184.5, y + 97, System.Windows.Media.Colors.Black, 1, true));
                        _win.Document.AddLine(_win.Line(x, y + 105.5, x + 184.5, y + 105.5, System.Windows.Media.Colors.Black, 1, true));
                        _win.Document.AddLine(_win.Line(x, y + 114, x + 184.5, y + 114, System.Windows.Media.Colors.Black, 1, true));
                        _win.Document.AddLine(_win.Line(x, y + 122.5, x + 184.5, y + 122.5, System.Windows.Media.Colors.Black, 1, true));
                        _win.Document.AddLine(_win.Line(x, y + 131, x + 184.5, y + 131, System.Windows.Media.Colors.Black, 1, true));
                        _win.Document.AddLine(_win.Line(x, y + 139.5, x + 184.5, y + 139.5, System.Windows.Media.Colors.Black, 1, true));
                        _win.Document.AddLine(_win.Line(x, y + 148, x + 184.5, y + 148, System.Windows.Media.Colors.Black, 1, true));
                        _win.Document.AddLine(_win.Line(x, y + 156.5, x + 184.5, y + 156.5, System.Windows.Media.Colors.Black, 1, true));
                        _win.Document.AddLine(_win.Line(x, y + 165, x + 184.5, y + 165, System.Windows.Media.Colors.Black, 1, true));
                        _win.Document.AddLine(_win.Line(x, y + 173.5, x + 184.5, y + 173.5, System.Windows.Media.Colors.Black, 1, true));
                        _win.Document.AddLine(_win.Line(x, y + 182, x + 184.5, y + 182, System.Windows.Media.Colors.Black, 1, true));
                        _win.Document.AddLine(_win.Line(x, y + 190.5, x + 184.5, y + 190.5, System.Windows.Media.Colors.Black, 1, true));
                        _win.Document.AddLine(_win.Line(x, y + 199, x + 184.5, y + 199, System.Windows.Media.Colors.Black, 1, true));
                        _win.Document.AddLine(_win.Line(x, y + 207.5, x + 184.5, y + 207.5, System.Windows.Media.Colors.Black, 1, true));
                        _win.Document.AddLine(_win.Line(x, y + 216, x + 184.5, y + 216, System.Windows.Media.Colors.Black, 1, true));
                        // The split line at 224.5 belongs to the band that the notice merges, so
                        // it is dropped along with the 220.5 rule.
                        if (!isNoticeView)
                        {
                            _win.Document.AddLine(_win.Line(x, y + 224.5, x + 184.5, y + 224.5, System.Windows.Media.Colors.Black, 1, true));
                        }
                    }

                }

            }
        }


        /// <summary>
        /// 하단 정형화된 인쇄물 그리기(기존 재활용버전)
        /// </summary>
        private void ReceiptPrintCustomForm_Bottom(PrintPreviewWindow _win, double x, double y, System.Windows.Media.Color mainColor, int iFrom, ReceiptFormOptionWindow _formWin, int _iBottomType, bool bHalf)
        {
            // _iBottomType is cast straight to the half-page or full-page bottom-form enum, so the
            // caller must pass a value that is valid for the chosen page size.
            if (bHalf)
            {
                _formWin.Draw_Receipt_A4Half_Bottom((ReceiptFormOptionWindow.FormType_HALF_Bottom)_iBottomType, _win, x, y, mainColor, iFrom, _win.Document, 0);
            }
            else
            {
                // iFrom is passed only to the half-page routine, and the full-page call does not
                // use it.
                _formWin.Draw_Receipt_A4ALL_Bottom((ReceiptFormOptionWindow.FormType_ALL_Bottom)_iBottomType, _win, x, y, mainColor, _win.Document, 0);
            }

        }

        /// <summary>
        /// Maps a grid caption to its printed header. Captions equal to Str01794 followed by 1 to
        /// 10 are looked up in config under the key whose suffix is that same number. A non-empty
        /// configured name replaces the caption, and an empty one keeps it. Any other caption is
        /// returned unchanged.
        /// </summary>
        string GetHeaderName(string _HeaderName)
        {
            // Matches are exact string equality, so the caption ending in "10" does not fall into
            // this "1" branch. For example, Str01794 + "3" with a configured name set returns that
            // name, and with it empty returns Str01794 + "3".
            if (_HeaderName == Properties.Resources.Str01794 + "1")
            {
                string _currentName = GVar.ConfigDB.GetValue("상품추가항목명칭_1", "");
                if (_currentName != string.Empty)
                    return _currentName;
                else
                    return Properties.Resources.Str01794 + "1";
            }
            else if (_HeaderName == Properties.Resources.Str01794 + "2")
            {
                string _currentName = GVar.ConfigDB.GetValue("상품추가항목명칭_2", "");
                if (_currentName != string.Empty)
                    return _currentName;
                else
                    return Properties.Resources.Str01794 + "2";
            }
            else if (_HeaderName == Properties.Resources.Str01794 + "3")
            {
                string _currentName = GVar.ConfigDB.GetValue("상품추가항목명칭_3", "");
                if (_currentName != string.Empty)
                    return _currentName;
                else
                    return Properties.Resources.Str01794 + "3";
            }
            else if (_HeaderName == Properties.Resources.Str01794 + "4")
            {
                string _currentName = GVar.ConfigDB.GetValue("상품추가항목명칭_4", "");
                if (_currentName != string.Empty)
                    return _currentName;
                else
                    return Properties.Resources.Str01794 + "4";
            }
            else if (_HeaderName == Properties.Resources.Str01794 + "5")
            {
                string _currentName = GVar.ConfigDB.GetValue("상품추가항목명칭_5", "");
                if (_currentName != string.Empty)
                    return _currentName;
                else
                    return Properties.Resources.Str01794 + "5";
            }
            else if (_HeaderName == Properties.Resources.Str01794 + "6")
            {
                string _currentName = GVar.ConfigDB.GetValue("상품추가항목명칭_6", "");
                if (_currentName != string.Empty)
                    return _currentName;
                else
                    return Properties.Resources.Str01794 + "6";
            }
            else if (_HeaderName == Properties.Resources.Str01794 + "7")
            {
                string _currentName = GVar.ConfigDB.GetValue("상품추가항목명칭_7", "");
                if (_currentName != string.Empty)
                    return _currentName;
                else
                    return Properties.Resources.Str01794 + "7";
            }
            else if (_HeaderName == Properties.Resources.Str01794 + "8")
            {
                string _currentName = GVar.ConfigDB.GetValue("상품추가항목명칭_8", "");
                if (_currentName != string.Empty)
                    return _currentName;
                else
                    return Properties.Resources.Str01794 + "8";
            }
            else if (_HeaderName == Properties.Resources.Str01794 + "9")
            {
                string _currentName = GVar.ConfigDB.GetValue("상품추가항목명칭_9", "");
                if (_currentName != string.Empty)
                    return _currentName;
                else
                    return Properties.Resources.Str01794 + "9";
            }
            else if (_HeaderName == Properties.Resources.Str01794 + "10")
            {
                // The last numbered field is 10, so Str01794 + "11" or higher falls through to the
                // else branch and prints unchanged.
                string _currentName = GVar.ConfigDB.GetValue("상품추가항목명칭_10", "");
                if (_currentName != string.Empty)
                    return _currentName;
                else
                    return Properties.Resources.Str01794 + "10";
            }
            else
                return _HeaderName;
        }
    }
}
