/*
 * Lays out the estimate report's table columns from per-column widths and a display order, then
 * handles per-row appearance while the report prints. SetCellSize sizes the header cells first
 * through CellWithResize, then copies each header width to the matching detail, page-footer and
 * report-footer cells, so header sizing must come before the copies. CellWithResize shares the
 * running sum m_SumCellWith and the index m_iLastCellIndex with SetCellSize, and those two decide
 * which cell takes up the remaining table width. SetFixedProdLine fixes the detail row height and
 * AutoscaleControlText shrinks a control's font until its text fits. SetCellTopBorders and
 * d_PicBlank_BeforePrint change borders and visibility row by row as rows print.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using DevExpress.XtraScheduler.Reporting;
using J3Main.BaseClasses.Report;
using MjWpfForms;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Linq;

namespace J3Main.BaseClasses.Report {
    public partial class EstimateReport_New : XtraReport {
        /// <summary>
        /// Returns true only for five exact, case-sensitive column keys; any other string,
        /// including null, gives false.
        /// </summary>
        public bool IsGetCount(string _column) {
            if (_column == "qty" || _column == "sup_amt" || _column == "tot_amt" || _column == "vat" || _column == "dc") {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Columns are matched by sort position: for header slot j (cell ph_{j+1}), the width comes
        /// from the entry of Report_Col_Width whose Report_Col_Sort value is j + 1. Cells whose
        /// slot has no positive width are never touched here and keep the widths they already have.
        /// Each step after the header loop copies ph_* widths, so the header loop must run first.
        /// </summary>
        private void SetCellSize() {

            //출력되는 칼럼 개수 체크
            for (int j = 0; j < m_iColCount; j++) {
                // Every positive entry of Report_Col_Width adds one to m_iLastCellIndex, whatever
                // value it held before. CellWithResize compares that total with the zero-based
                // slot j to pick the cell that fills the remaining width. This count runs in array
                // order, not sort order.
                if (Report_Col_Width[j] > 0) {
                    m_iLastCellIndex++;
                }
            }

            //헤더 셀크기 설정
            for (int j = 0; j < Report_Col_Name.Length; j++) {
                // Array.IndexOf returns the first array position whose sort value equals the
                // one-based slot number, or -1 when no column is sorted into that slot. For
                // example, if Report_Col_Sort is {2, 1, 3}, slot j = 0 finds i = 1 and takes
                // Report_Col_Width[1].
                int i = Array.IndexOf(Report_Col_Sort, j + 1);

                double cellWith = 0;

                // A slot that no column is sorted into gets width 0, so CellWithResize returns at
                // once and the header cell keeps its current width.
                if (i == -1) {
                    cellWith = 0;
                } else {
                    cellWith = Report_Col_Width[i];
                }

                // Slot numbers 1 to 25 map to the header cells ph_1 to ph_25. Any later entry in
                // Report_Col_Name reaches the default branch and sizes nothing.
                switch (j + 1) {
                    case 1:
                        CellWithResize(cellWith, ph_1, j);
                        break;
                    case 2:
                        CellWithResize(cellWith, ph_2, j);
                        break;
                    case 3:
                        CellWithResize(cellWith, ph_3, j);
                        break;
                    case 4:
                        CellWithResize(cellWith, ph_4, j);
                        break;
                    case 5:
                        CellWithResize(cellWith, ph_5, j);
                        break;
                    case 6:
                        CellWithResize(cellWith, ph_6, j);
                        break;
                    case 7:
                        CellWithResize(cellWith, ph_7, j);
                        break;
                    case 8:
                        CellWithResize(cellWith, ph_8, j);
                        break;
                    case 9:
                        CellWithResize(cellWith, ph_9, j);
                        break;
                    case 10:
                        CellWithResize(cellWith, ph_10, j);
                        break;
                    case 11:
                        CellWithResize(cellWith, ph_11, j);
                        break;
                    case 12:
                        CellWithResize(cellWith, ph_12, j);
                        break;
                    case 13:
                        CellWithResize(cellWith, ph_13, j);
                        break;
                    case 14:
                        CellWithResize(cellWith, ph_14, j);
                        break;
                    case 15:
                        CellWithResize(cellWith, ph_15, j);
                        break;
                    case 16:
                        CellWithResize(cellWith, ph_16, j);
                        break;
                    case 17:
                        CellWithResize(cellWith, ph_17, j);
                        break;
                    case 18:
                        CellWithResize(cellWith, ph_18, j);
                        break;
                    case 19:
                        CellWithResize(cellWith, ph_19, j);
                        break;
                    case 20:
                        CellWithResize(cellWith, ph_20, j);
                        break;
                    case 21:
                        CellWithResize(cellWith, ph_21, j);
                        break;
                    case 22:
                        CellWithResize(cellWith, ph_22, j);
                        break;
                    case 23:
                        CellWithResize(cellWith, ph_23, j);
                        break;
                    case 24:
                        CellWithResize(cellWith, ph_24, j);
                        break;
                    case 25:
                        CellWithResize(cellWith, ph_25, j);
                        break;
                    default:
                        break;
                }
            }

            // The number column takes the header number cell's width unchanged, because
            // CellWithResize reserves ph_no.WidthF out of the table width rather than scaling it.
            d_no.WidthF = ph_no.WidthF;
            //행 셀 크기 설정
            for (int j = 0; j < Report_Col_Name.Length; j++) {
                int i = Array.IndexOf(Report_Col_Sort, j + 1);

                double cellWith = 0;

                if (i == -1) {
                    cellWith = 0;
                } else {
                    cellWith = Report_Col_Width[i];
                }

                // A detail cell copies its header cell's width only when the slot's configured
                // width is positive, the same test CellWithResize used. Detail cells for hidden
                // slots therefore stay as they were.
                switch (j + 1) {
                    case 1:
                        if (cellWith > 0)
                            d_1.WidthF = ph_1.WidthF;
                        break;
                    case 2:
                        if (cellWith > 0)
                            d_2.WidthF = ph_2.WidthF;
                        break;
                    case 3:
                        if (cellWith > 0)
                            d_3.WidthF = ph_3.WidthF;
                        break;
                    case 4:
                        if (cellWith > 0)
                            d_4.WidthF = ph_4.WidthF;
                        break;
                    case 5:
                        if (cellWith > 0)
                            d_5.WidthF = ph_5.WidthF;
                        break;
                    case 6:
                        if (cellWith > 0)
                            d_6.WidthF = ph_6.WidthF;
                        break;
                    case 7:
                        if (cellWith > 0)
                            d_7.WidthF = ph_7.WidthF;
                        break;
                    case 8:
                        if (cellWith > 0)
                            d_8.WidthF = ph_8.WidthF;
                        break;
                    case 9:
                        if (cellWith > 0)
                            d_9.WidthF = ph_9.WidthF;
                        break;
                    case 10:
                        if (cellWith > 0)
                            d_10.WidthF = ph_10.WidthF;
                        break;
                    case 11:
                        if (cellWith > 0)
                            d_11.WidthF = ph_11.WidthF;
                        break;
                    case 12:
                        if (cellWith > 0)
                            d_12.WidthF = ph_12.WidthF;
                        break;
                    case 13:
                        if (cellWith > 0)
                            d_13.WidthF = ph_13.WidthF;
                        break;
                    case 14:
                        if (cellWith > 0)
                            d_14.WidthF = ph_14.WidthF;
                        break;
                    case 15:
                        if (cellWith > 0)
                            d_15.WidthF = ph_15.WidthF;
                        break;
                    case 16:
                        if (cellWith > 0)
                            d_16.WidthF = ph_16.WidthF;
                        break;
                    case 17:
                        if (cellWith > 0)
                            d_17.WidthF = ph_17.WidthF;
                        break;
                    case 18:
                        if (cellWith > 0)
                            d_18.WidthF = ph_18.WidthF;
                        break;
                    case 19:
                        if (cellWith > 0)
                            d_19.WidthF = ph_19.WidthF;
                        break;
                    case 20:
                        if (cellWith > 0)
                            d_20.WidthF = ph_20.WidthF;
                        break;
                    case 21:
                        if (cellWith > 0)
                            d_21.WidthF = ph_21.WidthF;
                        break;
                    case 22:
                        if (cellWith > 0)
                            d_22.WidthF = ph_22.WidthF;
                        break;
                    case 23:
                        if (cellWith > 0)
                            d_23.WidthF = ph_23.WidthF;
                        break;
                    case 24:
                        if (cellWith > 0)
                            d_24.WidthF = ph_24.WidthF;
                        break;
                    case 25:
                        if (cellWith > 0)
                            d_25.WidthF = ph_25.WidthF;
                        break;
                    default:
                        break;
                }
            }

            // The footer title cells sit above the number column, so they take the number column's
            // width.
            pf_Title_Sum.WidthF = ph_no.WidthF;
            rf_Title_Sum.WidthF = ph_no.WidthF;

            //푸터 셀크기 설정
            for (int j = 0; j < Report_Col_Name.Length; j++) {
                int i = Array.IndexOf(Report_Col_Sort, j + 1);

                double cellWith = 0;

                if (i == -1) {
                    cellWith = 0;
                } else {
                    cellWith = Report_Col_Width[i];
                }

                // The page-footer (pf_) and report-footer (rf_) cells for each visible slot copy
                // the header width, which keeps totals lined up under their header columns.
                switch (j + 1) {
                    case 1:
                        if (cellWith > 0) {
                            pf_1.WidthF = ph_1.WidthF;
                            rf_1.WidthF = ph_1.WidthF;
                        }

                        break;
                    case 2:
                        if (cellWith > 0) {
                            pf_2.WidthF = ph_2.WidthF;
                            rf_2.WidthF = ph_2.WidthF;
                        }

                        break;
                    case 3:
                        if (cellWith > 0) {
                            pf_3.WidthF = ph_3.WidthF;
                            rf_3.WidthF = ph_3.WidthF;
                        }

                        break;
                    case 4:
                        if (cellWith > 0) {
                            pf_4.WidthF = ph_4.WidthF;
                            rf_4.WidthF = ph_4.WidthF;
                        }

                        break;
                    case 5:
                        if (cellWith > 0) {
                            pf_5.WidthF = ph_5.WidthF;
                            rf_5.WidthF = ph_5.WidthF;
                        }

                        break;
                    case 6:
                        if (cellWith > 0) {
                            pf_6.WidthF = ph_6.WidthF;
                            rf_6.WidthF = ph_6.WidthF;
                        }

                        break;
                    case 7:
                        if (cellWith > 0) {
                            pf_7.WidthF = ph_7.WidthF;
                            rf_7.WidthF = ph_7.WidthF;
                        }

                        break;
                    case 8:
                        if (cellWith > 0) {
                            pf_8.WidthF = ph_8.WidthF;
                            rf_8.WidthF = ph_8.WidthF;
                        }

                        break;
                    case 9:
                        if (cellWith > 0) {
                            pf_9.WidthF = ph_9.WidthF;
                            rf_9.WidthF = ph_9.WidthF;
                        }

                        break;
                    case 10:
                        if (cellWith > 0) {
                            pf_10.WidthF = ph_10.WidthF;
                            rf_10.WidthF = ph_10.WidthF;
                        }

                        break;
                    case 11:
                        if (cellWith > 0) {
                            pf_11.WidthF = ph_11.WidthF;
                            rf_11.WidthF = ph_11.WidthF;
                        }

                        break;
                    case 12:
                        if (cellWith > 0) {
                            pf_12.WidthF = ph_12.WidthF;
                            rf_12.WidthF = ph_12.WidthF;
                        }

                        break;
                    case 13:
                        if (cellWith > 0) {
                            pf_13.WidthF = ph_13.WidthF;
                            rf_13.WidthF = ph_13.WidthF;
                        }

                        break;
                    case 14:
                        if (cellWith > 0) {
                            pf_14.WidthF = ph_14.WidthF;
                            rf_14.WidthF = ph_14.WidthF;
                        }

                        break;
                    case 15:
                        if (cellWith > 0) {
                            pf_15.WidthF = ph_15.WidthF;
                            rf_15.WidthF = ph_15.WidthF;
                        }

                        break;
                    case 16:
                        if (cellWith > 0) {
                            pf_16.WidthF = ph_16.WidthF;
                            rf_16.WidthF = ph_16.WidthF;
                        }

                        break;
                    case 17:
                        if (cellWith > 0) {
                            pf_17.WidthF = ph_17.WidthF;
                            rf_17.WidthF = ph_17.WidthF;
                        }

                        break;
                    case 18:
                        if (cellWith > 0) {
                            pf_18.WidthF = ph_18.WidthF;
                            rf_18.WidthF = ph_18.WidthF;
                        }

                        break;
                    case 19:
                        if (cellWith > 0) {
                            pf_19.WidthF = ph_19.WidthF;
                            rf_19.WidthF = ph_19.WidthF;
                        }

                        break;
                    case 20:
                        if (cellWith > 0) {
                            pf_20.WidthF = ph_20.WidthF;
                            rf_20.WidthF = ph_20.WidthF;
                        }

                        break;
                    case 21:
                        if (cellWith > 0) {
                            pf_21.WidthF = ph_21.WidthF;
                            rf_21.WidthF = ph_21.WidthF;
                        }

                        break;
                    case 22:
                        if (cellWith > 0) {
                            pf_22.WidthF = ph_22.WidthF;
                            rf_22.WidthF = ph_22.WidthF;
                        }

                        break;
                    case 23:
                        if (cellWith > 0) {
                            pf_23.WidthF = ph_23.WidthF;
                            rf_23.WidthF = ph_23.WidthF;
                        }

                        break;
                    case 24:
                        if (cellWith > 0) {
                            pf_24.WidthF = ph_24.WidthF;
                            rf_24.WidthF = ph_24.WidthF;
                        }

                        break;
                    case 25:
                        if (cellWith > 0) {
                            pf_25.WidthF = ph_25.WidthF;
                            rf_25.WidthF = ph_25.WidthF;
                        }

                        break;
                    default:
                        break;
                }
            }

            // Both memo rows in the two footer tables begin with a title cell as wide as the
            // number column.
            pf_Title_Memo.WidthF = ph_no.WidthF;
            xrTableCell18.WidthF = ph_no.WidthF;
            rf_Title_Memo.WidthF = ph_no.WidthF;
            xrTableCell33.WidthF = ph_no.WidthF;

            //비고 칸 크기 차이 보정
            pf_Remarks.WidthF = pf_Remarks.WidthF + (xrTable_PH2.WidthF - xrTable_PF.WidthF);
            // Each remarks cell is widened by the gap between the header table and its own footer
            // table, and shrinks when that gap is negative. For example, with a header table 700
            // wide and a page-footer table 690 wide, pf_Remarks grows by 10 so the two tables end
            // at the same edge.
            rf_Remarks.WidthF = rf_Remarks.WidthF + (xrTable_PH2.WidthF - xrTable_RF.WidthF);

            //거래처명 굵은체
            if ((bool)m_Items["견적서인쇄_거래처명굵게"]) {
                // The rebuilt font keeps the family and size but has only the Bold style, so any
                // italic or underline on the customer name is dropped.
                rh_cust_name.Font = new Font(rh_cust_name.Font.FontFamily, rh_cust_name.Font.Size, FontStyle.Bold);
            }
        }

        /// <summary>
        /// A column with a positive width gets m_xrTableWith * width / m_PrintGridWith, so the grid
        /// widths are scaled down to the report table width. The last counted cell is handled
        /// differently and takes whatever width is left.
        /// </summary>
        private void CellWithResize(double _cellWith, XRTableCell xrtCell, int iCellIndex) {
            // Zero or negative widths mean the column is not printed, so the cell is not changed
            // and does not count toward the running sum.
            if (_cellWith <= 0) { return; }

            float fWithResize = 0;

            // The last cell fills the remainder: the table width minus the number cell minus all
            // the cells sized before it. For example, with a table 700 wide, cells before it
            // summing to 550 and ph_no at 50, it becomes 100. It is not added to m_SumCellWith.
            if (iCellIndex == m_iLastCellIndex)
            {         
                fWithResize = m_xrTableWith - m_SumCellWith - ph_no.WidthF;
                xrtCell.WidthF = fWithResize;
                return;
            }
            // For example, with m_xrTableWith 700, m_PrintGridWith 1400 and a column width 200,
            // the cell becomes 100.
            fWithResize = (float)(m_xrTableWith * _cellWith / m_PrintGridWith);

            xrtCell.WidthF = fWithResize;
            // The running sum feeds the remainder calculation of the last cell, so every cell
            // before it must be sized before it is.
            m_SumCellWith += xrtCell.WidthF;
        }

        /// <summary>
        /// Gives every detail row the same height by spreading a fixed total over _pageRow rows.
        /// </summary>
        private void SetFixedProdLine(int _pageRow = 0, float _addHeight = 0) {
            // These two cells stop growing with long text and cut it off with an ellipsis, so
            // their text cannot stretch a row past the height set below.
            d_1.CanGrow = false;
            d_1.TextTrimming = StringTrimming.EllipsisCharacter;
            d_12.CanGrow = false;
            d_12.TextTrimming = StringTrimming.EllipsisCharacter;

            // The report-footer table is kept together, so it is not split across two pages.
            xrTable_RF.KeepTogether = true;

            float RF_Height = 0;

            // The report-footer table's own height is added to the space only when totals are not
            // printed on every page and there are more data rows than _pageRow. Otherwise only 3
            // is added.
            if ((bool)m_Items["견적서인쇄_페이지마다합계인쇄"]) {
                RF_Height = 3;
            } else if (m_dDatatable.Rows.Count <= _pageRow) {
                RF_Height = 3;
            } else {
                RF_Height = xrTable_RF.HeightF;
            }

            // For example, with _addHeight 0, RF_Height 3 and _pageRow 20, the total is 649 and
            // each detail row is 32.45 high.
            float Report_HeightF = 646 - _addHeight + RF_Height;

            xrTable_D.HeightF = Report_HeightF / _pageRow;
        }
        /// <summary>
        /// Lowers the font size in steps of 0.1 and builds a new Font each time, until the measured
        /// text height fits the control's height. If the size reaches zero before the text fits,
        /// the Font constructor throws.
        /// </summary>
        public static void AutoscaleControlText(XRControl control) {
            while (MeasureTextWidthPixels(control).Height > control.HeightF) {
                control.Font = new Font(control.Font.FontFamily,
                    control.Font.Size - .1F, control.Font.Style);
            }
        }
        /// <summary>
        /// Measures the control's text wrapped to its width, using the printing system's graphics
        /// object, whose font is changed to the control's font as a side effect. Only the height is
        /// converted back to report units. The width is returned as measured.
        /// </summary>
        private static SizeF MeasureTextWidthPixels(XRControl control) {
            string text = control.Text;
            ((XtraReport)control.Report.Report).PrintingSystem.Graph.Font = control.Font;
            // GraphicsUnit.Document is 1/300 inch, so the width is turned into document units
            // before measuring. For any ReportUnit other than the two handled cases, the width
            // passes through unconverted.
            float controlWidth = control.WidthF;
            // Convert the report units to 1/100th inch units.
            switch (((XtraReport)control.Report.Report).ReportUnit) {
                // For example, 200 hundredths of an inch: Convert treats 200 as inches and gives
                // 60000 document units, and dividing by 100 gives 600, which is 2 inches.
                case ReportUnit.HundredthsOfAnInch:
                    controlWidth = GraphicsUnitConverter.Convert(controlWidth,
                        GraphicsUnit.Inch, GraphicsUnit.Document) / 100f;
                    break;
                case ReportUnit.TenthsOfAMillimeter:
                    controlWidth = GraphicsUnitConverter.Convert(controlWidth,
                        GraphicsUnit.Millimeter, GraphicsUnit.Document) / 10f;
                    break;
            }

            // The width is cast to int, so any fraction is dropped before the text is wrapped.
            SizeF size = ((XtraReport)control.Report.Report).PrintingSystem.Graph.
                MeasureString(text, (int)controlWidth);

            // For unhandled report units the height stays 0, so AutoscaleControlText's loop never
            // runs and the font is left as is.
            float controlsize = 0;

            // Converts the control width units to report units.
            switch (((XtraReport)control.Report.Report).ReportUnit) {

                case ReportUnit.HundredthsOfAnInch:
                    controlsize = GraphicsUnitConverter.Convert(size.Height, GraphicsUnit.Document, GraphicsUnit.Inch) * 100f;
                    break;
                case ReportUnit.TenthsOfAMillimeter:
                    controlsize = GraphicsUnitConverter.Convert(size.Height, GraphicsUnit.Document, GraphicsUnit.Millimeter) * 10f;
                    break;
            }


            // For example, a measured height of 150 document units is 0.5 inch, returned as 50 in
            // hundredths of an inch.
            return new SizeF(size.Width, controlsize);
        }
        /// <summary>
        /// Cells are reused from row to row, so a top border added for one row must be taken off
        /// again on the next call for that cell index. m_bChangeBorders records which cells still
        /// carry one. Cell 0 keeps its left border because it is the leftmost cell.
        /// </summary>
        private void SetCellTopBorders(XRTableCell _cell, int _CellIndex) {
            // Clearing the flag here means a top border lasts for only one row unless the checks
            // below set it again.
            if (m_bChangeBorders[_CellIndex]) {
                if (_CellIndex == 0) {
                    _cell.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom;
                } else {
                    _cell.Borders = BorderSide.Right | BorderSide.Bottom;
                }

                m_bChangeBorders[_CellIndex] = false;
            }

            // While Pages is still empty, only the row matching m_iTopBorder_FirstRowIndex exactly
            // gets a top border. Once pages exist, the match is repeated every
            // m_iTopBorder_PageRowIndex rows, which must then be nonzero or the integer modulo
            // throws.
            if (Pages.Count == 0) {
                if (base.CurrentRowIndex == m_iTopBorder_FirstRowIndex) {
                    if (_CellIndex == 0) {
                        _cell.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom | BorderSide.Top;
                    } else {
                        _cell.Borders = BorderSide.Top | BorderSide.Right | BorderSide.Bottom;
                    }

                    m_bChangeBorders[_CellIndex] = true;

                    return;
                }
            } else {
                // For example, with m_iTopBorder_PageRowIndex 20 and m_iTopBorder_FirstRowIndex 0,
                // rows 20, 40 and 60 get a top border.
                if ((base.CurrentRowIndex % m_iTopBorder_PageRowIndex) == m_iTopBorder_FirstRowIndex) {
                    if (_CellIndex == 0) {
                        _cell.Borders = BorderSide.Left | BorderSide.Right | BorderSide.Bottom | BorderSide.Top;
                    } else {
                        _cell.Borders = BorderSide.Top | BorderSide.Right | BorderSide.Bottom;
                    }

                    m_bChangeBorders[_CellIndex] = true;
                }
            }
        }

        /// <summary>
        /// The blank filler picture shows only when the number of earlier calls equals
        /// m_iDetailRow, that number is not zero, and the setting to skip the blank space below is
        /// off. For example, with m_iDetailRow 5 it shows on the sixth call.
        /// </summary>
        private void d_PicBlank_BeforePrint(object sender, PrintEventArgs e) {
            if ((m_iCountRow) == m_iDetailRow && m_iCountRow != 0 && !(bool)m_Items["견적서인쇄_이하여백생략"]) {
                d_PicBlank.Visible = true;
            } else {
                d_PicBlank.Visible = false;
            }
            // The counter goes up on every call whether the picture was shown or not, so it counts
            // how many times this handler has run.
            m_iCountRow++;
        }
    }
}
