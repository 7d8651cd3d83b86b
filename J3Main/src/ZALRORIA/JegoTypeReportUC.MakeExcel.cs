/*
 * Exports the report grid to an Excel file under an ExpExcel folder next to the executable, then
 * can post-process and open that file. Before exporting, it changes the grid in place: decimal
 * display formats on Sum summaries and numeric columns are rewritten, percent-masked and
 * non-printing columns are recorded, printing is enabled and cell merging is turned off. The
 * export goes to .xlsx or .xls according to the ExcelExtension setting, with each cell passed
 * through Options_CustomizeCell. When the position argument is 10, Excel is started through COM
 * and the saved workbook gets a title, an office line, note rows and signature labels. The file
 * can then be opened in Excel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Diagnostics;
using System.Reflection;

using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;

using MjLib;
using MjLib.DB;
using MjWpfForms.ZipCode;
using MjWpfControls;
using MjWpfForms;

using Excel = Microsoft.Office.Interop.Excel;

namespace J3Main.ZALRORIA
{
    public partial class JegoTypeReportUC : MdiChildCommon
    {
        #region private void MakeExcel(int _position, bool _isOpen, string _fileName)
        /// <summary>
        /// _position selects the extra Excel post-processing, and only 10 triggers it. _isOpen
        /// launches Excel on the result. _fileName is the base name, to which a timestamp and
        /// extension are added.
        /// </summary>
        private void MakeExcel(int _position, bool _isOpen, string _fileName)
        {
            // Plain string concatenation with no separator, so this relies on BaseDirectory
            // already ending in a path separator.
            string _dirPath = AppDomain.CurrentDomain.BaseDirectory + "ExpExcel";

            DirectoryInfo _di = new DirectoryInfo(_dirPath);
            if (_di.Exists == false)
                _di.Create();

            string _saveDirPath = string.Empty;
            string _fileNmValue = "";
            // The yyMMdd_HHmmss stamp gives six date digits, an underscore and six time digits, so
            // a base name "Report" becomes Report_ followed by those 13 characters. Files from
            // exports made in different seconds do not collide.
            _fileNmValue = _fileName + "_" + DateTime.Now.ToString("yyMMdd_HHmmss");
            _saveDirPath = _dirPath + "\\" + _fileName + "_" + DateTime.Now.ToString("yyMMdd_HHmmss");
            // ExcelExtension 0 means .xlsx and any other value means .xls. The same test at the
            // export step must pick the matching exporter, or the file content would not match its
            // extension.
            if (J3Main.Properties.Settings.Default.ExcelExtension == 0)
            {
                _saveDirPath = _saveDirPath + ".xlsx";
                _fileNmValue += ".xlsx";
            }
            else
            {
                _saveDirPath = _saveDirPath + ".xls";
                _fileNmValue += ".xls";
            }

            // Lines drawn by the view are switched off here, while ShowGridLines is set on the
            // export options further down.
            TableView _view = (TableView)dataGrid_copy.View;
            _view.ShowHorizontalLines = false;
            _view.ShowVerticalLines = false;

            // hitAreaLst gathers percent-masked columns and columns whose printing was forced on.
            // numLst and numLstFormat keep the numeric columns and their format strings from
            // before the rewrite below.
            List<GridColumn> hitAreaLst = new List<GridColumn>();

            List<GridColumn> numLst = new List<GridColumn>();
            List<string> numLstFormat = new List<string>();

            //% Mask가 setting된 Column
            List<GridColumn> per = new List<GridColumn>();

            List<GridColumn> noMerge = new List<GridColumn>();

            //#,#.---이 포함된 그룹합계
            List<GridSummaryItem> gItemLst = new List<GridSummaryItem>();
            List<string> gFormatLst = new List<string>();

            //#,#.---이 포함된 합계
            List<GridSummaryItem> tItemLst = new List<GridSummaryItem>();
            List<string> tFormatLst = new List<string>();

            // 그룹합계 바꿔치기.
            if (dataGrid_copy.GroupSummary != null)
            {
                foreach (GridSummaryItem colItem in dataGrid_copy.GroupSummary)
                {
                    // Only Sum items whose format has a decimal point are changed, and each item's
                    // previous format is kept in the parallel lists at the same index.
                    if (colItem.SummaryType == DevExpress.Data.SummaryItemType.Sum && colItem.DisplayFormat.ToString().Contains("."))
                    {
                        gItemLst.Add(colItem);
                        gFormatLst.Add(colItem.DisplayFormat);

                        // Each optional-decimal pattern is turned into one with a required first
                        // decimal digit, so "{0:#,##0.##}" becomes "{0:#,##0.0#}" and a sum of 5
                        // is shown as 5.0. Any other format containing a dot is cleared to null.
                        if (colItem.DisplayFormat.ToString().Trim() == "{0:#,##0.#}")
                            colItem.DisplayFormat = "{0:#,##0.0}";
                        else if (colItem.DisplayFormat.ToString().Trim() == "{0:#,##0.##}")
                            colItem.DisplayFormat = "{0:#,##0.0#}";
                        else if (colItem.DisplayFormat.ToString().Trim() == "{0:#,##0.###}")
                            colItem.DisplayFormat = "{0:#,##0.0##}";
                        else if (colItem.DisplayFormat.ToString().Trim() == "{0:#,##0.####}")
                            colItem.DisplayFormat = "{0:#,##0.0###}";
                        else
                            colItem.DisplayFormat = null;
                    }
                }
            }

            // 합계 바꿔치기.
            if (dataGrid_copy.TotalSummary != null)
            {
                // Applies the same rewrite as for group summaries to the grand total row,
                // recording the originals in tItemLst and tFormatLst.
                foreach (GridSummaryItem colItem in dataGrid_copy.TotalSummary)
                {
                    if (colItem.SummaryType == DevExpress.Data.SummaryItemType.Sum && colItem.DisplayFormat.ToString().Contains("."))
                    {
                        tItemLst.Add(colItem);
                        tFormatLst.Add(colItem.DisplayFormat);

                        if (colItem.DisplayFormat.ToString().Trim() == "{0:#,##0.#}")
                            colItem.DisplayFormat = "{0:#,##0.0}";
                        else if (colItem.DisplayFormat.ToString().Trim() == "{0:#,##0.##}")
                            colItem.DisplayFormat = "{0:#,##0.0#}";
                        else if (colItem.DisplayFormat.ToString().Trim() == "{0:#,##0.###}")
                            colItem.DisplayFormat = "{0:#,##0.0##}";
                        else if (colItem.DisplayFormat.ToString().Trim() == "{0:#,##0.####}")
                            colItem.DisplayFormat = "{0:#,##0.0###}";
                        else
                            colItem.DisplayFormat = null;
                    }
                }
            }

            // % Col Name Array Setting
            m_PerCentColName.Clear();

            // A single pass over the columns handles percent masks, date widths, numeric formats,
            // printing and merging.
            foreach (GridColumn gc in dataGrid_copy.Columns)
            {
                // The type test uses ActualEditSettings but the cast uses EditSettings, so _tes is
                // null when the column has no explicit settings, and the null check covers that
                // case.
                if (gc.ActualEditSettings.GetType().Equals(typeof(DevExpress.Xpf.Editors.Settings.TextEditSettings)))
                {
                    TextEditSettings _tes = (TextEditSettings)gc.EditSettings;

                    if (_tes != null)
                    {
                        // Only the exact mask string P2 counts as a percent column.
                        if (_tes.Mask.ToString() == "P2")
                        {
                            // If the save path contains either of two fixed report names, break
                            // leaves the whole column loop. The remaining columns, including the
                            // one being checked, then skip the width, format, printing and merge
                            // changes below.
                            if (_saveDirPath.IndexOf("\uC720\uD615\uBCC4\uB9E4\uCD9C\uD604\uD669") > 0)
                                break;
                            if (_saveDirPath.IndexOf("\uC77C\uC790\uBCC4\uB9E4\uCD9C\uD604\uD669") > 0)
                                break;

                            hitAreaLst.Add(gc);
                            m_PerCentColName.Add(gc.FieldName);

                            // The column's current sort direction is applied again through SortBy,
                            // and an unsorted column is left as it is.
                            if (dataGrid_copy.Columns[gc.FieldName].SortOrder == DevExpress.Data.ColumnSortOrder.Ascending)
                            {
                                dataGrid_copy.SortBy(gc, DevExpress.Data.ColumnSortOrder.Ascending);
                            }
                            else if (dataGrid_copy.Columns[gc.FieldName].SortOrder == DevExpress.Data.ColumnSortOrder.Descending)
                            {
                                dataGrid_copy.SortBy(gc, DevExpress.Data.ColumnSortOrder.Descending);
                            }
                        }
                    }
                }

                // Date columns get a fixed width of 130 so their values are not cut off in the
                // export.
                if (gc.EditSettings != null && gc.EditSettings.GetType() == typeof(DevExpress.Xpf.Editors.Settings.DateEditSettings))
                {
                    gc.Width = 130;
                }

                //#,#.--- || #,##0.--- 이 포함된 Column
                if (gc.EditSettings != null)
                {
                    // Both thousands-grouped patterns with a decimal point qualify. The
                    // exact-match rewrite below uses only the #,##0 forms, so a #,###. format
                    // falls into the branch that clears it.
                    if (gc.EditSettings.DisplayFormat.Contains("#,###.") || gc.EditSettings.DisplayFormat.Contains("#,##0."))
                    {
                        numLst.Add(gc);
                        numLstFormat.Add(gc.EditSettings.DisplayFormat);

                        if (gc.EditSettings.DisplayFormat.ToString().Trim() == "{0:#,##0.#}")
                            gc.EditSettings.DisplayFormat = "{0:#,##0.0}";
                        else if (gc.EditSettings.DisplayFormat.ToString().Trim() == "{0:#,##0.##}")
                            gc.EditSettings.DisplayFormat = "{0:#,##0.0#}";
                        else if (gc.EditSettings.DisplayFormat.ToString().Trim() == "{0:#,##0.###}")
                            gc.EditSettings.DisplayFormat = "{0:#,##0.0##}";
                        else if (gc.EditSettings.DisplayFormat.ToString().Trim() == "{0:#,##0.####}")
                            gc.EditSettings.DisplayFormat = "{0:#,##0.0###}";
                        else
                            gc.EditSettings.DisplayFormat = null;
                    }
                }

                //출력이 false인 경우만 출력을 true로 Grid에 변경
                if (!gc.AllowPrinting)
                {
                    // Columns marked as not printable are made printable so the export includes
                    // them, and they are remembered in hitAreaLst.
                    gc.AllowPrinting = true;
                    hitAreaLst.Add(gc);
                }

                //CellMerge이 true인 경우 false로
                if (gc.AllowCellMerge == true)
                {
                    // Merging is turned off so every exported row carries its own value instead of
                    // one merged block, and the affected columns go into noMerge.
                    gc.AllowCellMerge = false;
                    noMerge.Add(gc);
                }
            }

            // Both counters are set to zero immediately before the export that calls
            // Options_CustomizeCell.
            SumCount = 0;
            RowCountJH = 0;

            if (J3Main.Properties.Settings.Default.ExcelExtension == 0)
            {
                // The CustomizeCell handler sends every exported cell to Options_CustomizeCell,
                // and the .xls branch does the same.
                DevExpress.XtraPrinting.XlsxExportOptionsEx _xlsxOption = new DevExpress.XtraPrinting.XlsxExportOptionsEx();
                _xlsxOption.CustomizeCell += (DevExpress.Export.CustomizeCellEventArgs e) =>
                {
                    Options_CustomizeCell(e);
                };

                _xlsxOption.ShowGridLines = true;
                try
                {
                    // A failed export goes to GMod.ExceptionCommon, and the method still carries
                    // on to the post-processing and opening steps.
                    _view.ExportToXlsx(_saveDirPath, _xlsxOption);
                }
                catch (Exception exMess)
                {
                    GMod.ExceptionCommon(exMess);
                }
            }
            else
            {
                DevExpress.XtraPrinting.XlsExportOptionsEx _xlsOption = new DevExpress.XtraPrinting.XlsExportOptionsEx();
                _xlsOption.CustomizeCell += (DevExpress.Export.CustomizeCellEventArgs e) =>
                {
                    Options_CustomizeCell(e);
                };

                _xlsOption.ShowGridLines = true;
                try
                {
                    _view.ExportToXls(_saveDirPath, _xlsOption);
                }
                catch (Exception exMess)
                {
                    GMod.ExceptionCommon(exMess);
                }
            }

            #region 가공
            Excel.Application excel = null;
            Excel.Workbook wb = null;
            Excel.Worksheet ws = null;

            // Only position 10 reopens the exported file in Excel to add the header, notes and
            // signature area.
            if (_position == 10)
            {
                try
                {
                    // Creates the COM object from its class id and casts it to Excel.Application.
                    // This requires Excel to be installed, and with DisplayAlerts off, Save does
                    // not stop at prompts.
                    Type tp = Type.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046"));
                    excel = (Excel.Application)Activator.CreateInstance(tp);
                    excel.DisplayAlerts = false;

                    wb = excel.Workbooks.Open(_saveDirPath
                        , Type.Missing
                        , Type.Missing
                        , Type.Missing
                        , Type.Missing
                        , Type.Missing
                        , Type.Missing
                        , Type.Missing
                        , Type.Missing
                        , Type.Missing
                        , Type.Missing
                        , Type.Missing
                        , Type.Missing
                        , Type.Missing
                        , Type.Missing
                    );
                    // Excel sheet indexes start at 1, so this is the first worksheet that the
                    // export wrote.
                    ws = (Excel.Worksheet)wb.Sheets[1];

                    ((Excel.Range)ws.Rows[1, Type.Missing]).Insert(Type.Missing, Type.Missing);

                    ws.Cells[1, 1] = "원장별 가온로지스 실사내역";

                    // _left is the width of the used range and sets how far the title, office and
                    // note rows are merged. _top is its row count, taken after the title row was
                    // inserted and written.
                    int _left = ws.UsedRange.Columns.Count;				// 사용한 Columns.
                    int _top = ws.UsedRange.Columns.Rows.Count;				// 사용한 Row.

                    //타이틀 문구
                    Excel.Range _titleRange = ws.Range[ws.Cells[1, 1], ws.Cells[1, _left]];
                    // The title row is merged across every used column so the centred bold text
                    // sits over the whole table.
                    _titleRange.Merge(Type.Missing);
                    _titleRange.Font.Bold = true;
                    _titleRange.Font.Size = 18;
                    _titleRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;
                    _titleRange.Borders.LineStyle = Excel.XlLineStyle.xlLineStyleNone;
                    _titleRange.Borders.Weight = Excel.XlBorderWeight.xlMedium;

                    //점포사명
                    ((Excel.Range)ws.Rows[2, Type.Missing]).Insert(Type.Missing, Type.Missing);

                    // A second inserted row holds the logged-in user's office name, right-aligned
                    // and spanning the table width.
                    ws.Cells[2, 1] = GVar.LoginUser.OfficeName;
                    Excel.Range _officeRange = ws.Range[ws.Cells[2, 1], ws.Cells[2, _left]];
                    _officeRange.Merge(Type.Missing);
                    _officeRange.Font.Bold = false;
                    _officeRange.Font.Size = 13;
                    _officeRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;

                    //비고 사항
                    _top = _top + 3;

                    // Suppose the export had 20 rows. The used range is 21 rows after the title,
                    // the office row pushes the data down to row 22, and _top plus 3 puts this
                    // first note on row 24 with one blank row above it. The next two notes follow
                    // on rows 25 and 26.
                    ws.Cells[_top, 1] = " *가온로지스 실사금액 : 가온로지스 실사금액(용역료 산출기준)";
                    Excel.Range _noteRange1 = ws.Range[ws.Cells[_top, 1], ws.Cells[_top, _left]];
                    _noteRange1.Merge(Type.Missing);
                    _noteRange1.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;

                    _top = _top + 1;
                    ws.Cells[_top, 1] = " *누리상회 실사금액 : 누리상회 자체 실사금액";
                    Excel.Range _noteRange2 = ws.Range[ws.Cells[_top, 1], ws.Cells[_top, _left]];
                    _noteRange2.Merge(Type.Missing);
                    _noteRange2.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;

                    _top = _top + 1;
                    ws.Cells[_top, 1] = " *합계금액 : 가온로지스 실사금액 + 누리상회 실사금액";
                    Excel.Range _noteRange3 = ws.Range[ws.Cells[_top, 1], ws.Cells[_top, _left]];
                    _noteRange3.Merge(Type.Missing);
                    _noteRange3.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;

                    //재고조사일
                    _top = _top + 5;
                    // After a gap, one row holds a label in column 5 and year, month and day
                    // labels in columns 6 to 8. The Merge and alignment calls in this block act on
                    // the third note range and not on these cells.
                    ws.Cells[_top, 5] = "재고조사일";
                    _noteRange3.Merge(Type.Missing);
                    _noteRange3.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;

                    ws.Cells[_top, 6] = "년";
                    _noteRange3.Merge(Type.Missing);
                    _noteRange3.HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;

                    ws.Cells[_top, 7] = "월";
                    _noteRange3.Merge(Type.Missing);
                    _noteRange3.HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;

                    ws.Cells[_top, 8] = "일";
                    _noteRange3.Merge(Type.Missing);
                    _noteRange3.HorizontalAlignment = Excel.XlHAlign.xlHAlignRight;

                    //현장담당자 결재란
                    _top = _top + 2;
                    // Two rows lower, and two more after that, each of the two signature lines has
                    // a role label in column 6 and a seal mark in column 8.
                    ws.Cells[_top, 6] = "가온로지스 현장팀장";
                    _noteRange3.Merge(Type.Missing);
                    _noteRange3.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;

                    ws.Cells[_top, 8] = "(인)";
                    _noteRange3.Merge(Type.Missing);
                    _noteRange3.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;

                    //매장담당자 결재란
                    _top = _top + 2;
                    ws.Cells[_top, 6] = "누리상회 매장 담당자";
                    _noteRange3.Merge(Type.Missing);
                    _noteRange3.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;

                    ws.Cells[_top, 8] = "(인)";
                    _noteRange3.Merge(Type.Missing);
                    _noteRange3.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;

                    //저장
                    wb.Save();
                }
                catch (Exception)
                {
                }
                finally
                {
                    // The workbook is closed and Excel quit before the COM references are
                    // released. Releasing the sheet, workbook and application lets the background
                    // Excel process exit instead of staying open.
                    if (wb != null)
                        ((Excel._Workbook)wb).Close(Type.Missing, Type.Missing, Type.Missing);

                    if (excel != null)
                        excel.Quit();

                    if (ws != null)
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(ws);

                    if (wb != null)
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(wb);

                    if (excel != null)
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(excel);
                }
            }
            #endregion

            // Open File in EXCEL
            if (_isOpen)
            {
                // The path is wrapped in quotes so that spaces in the folder or file name reach
                // Excel as a single argument.
                Process.Start("excel.exe", "\"" + _saveDirPath + "\"");
            }
        }
        #endregion
    }
}
