// MjDataGrid: export to an Excel file. The visible columns (in display order) and rows go under an
// optional title and band line into ExpExcel\<name>.xls or .xlsx beside the program, which is then
// reported and, when asked, opened. Texts set by SetExcelLastMergeRowDatas follow the rows, each in one
// row merged over all columns, in the next export.
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DevExpress.Xpf.Grid;
using MjLib;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace MjWpfControls
{
    public partial class MjDataGrid
    {
        /// <summary>
        /// This is consumed once: ExportToExcel reads and clears it at its start, so the texts
        /// apply only to the next export, even one that fails.
        /// </summary>
        string[] m_excelLastMergeRows;

        /// <summary>Texts (lines split by line breaks) the next ExportToExcel writes below the rows, each in a row merged over all columns.</summary>
        public void SetExcelLastMergeRowDatas(string[] datas)
        {
            m_excelLastMergeRows = datas;
        }

        /// <summary>
        /// Writes the grid to ExpExcel\fileName (.xls when isExcelExt97, else .xlsx); returns whether the file was written.
        /// asDisplayed keeps each number column's displayed decimals as the cell format; titleYn puts titleMsg and
        /// subTitleMsg above the table; showBandsHeader adds the band headers over their columns; mergeSameValues
        /// merges equal neighbouring cells of a column; isAllowPrinting sets the sheet up for printing (one page
        /// wide, header line repeated); onlySelection writes only the selected rows. Not used here: imageTable
        /// (product pictures), isAllowSubTotalColor and addMasterSlipNo (this grid marks no subtotal or slip rows) and exportOptionsEx.
        /// </summary>
        public bool ExportToExcel(bool isSkipMsgBox = false, bool isOpenExcel = true, bool isExcelExt97 = false, string fileName = "",
            bool isAllowPrinting = false, bool isAllowSubTotalColor = false, bool mergeSameValues = false, bool showBandsHeader = false,
            DataTable imageTable = null, bool asDisplayed = false, bool titleYn = false, string titleMsg = "", string subTitleMsg = "",
            bool addMasterSlipNo = false, object exportOptionsEx = null, bool onlySelection = false)
        {
            string[] lastRows = m_excelLastMergeRows;
            // The texts are cleared before any early return, so an export with no visible columns
            // also drops them.
            m_excelLastMergeRows = null;
            // Sheet column c is the c-th displayed column; the band merging below relies on this
            // order through IndexOf.
            var columns = Columns.Where(c => c.Visible && c.VisibleIndex >= 0).OrderBy(c => c.VisibleIndex).ToList();
            if (columns.Count == 0)
                return false;
            // Visible indices follow the grid's current sort and filter, so filtered-out rows are
            // not written.
            var rowHandles = onlySelection ? GetSelectedRowHandles().ToList()
                : Enumerable.Range(0, VisibleRowCount).Select(GetRowHandleByVisibleIndex).ToList();

            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExpExcel");
            // Without a file name, the name is built from the current time as yyMMdd_HHmmss.
            // File.Create below overwrites an existing file of the same name.
            string path = Path.Combine(dir, (string.IsNullOrEmpty(fileName) ? "Exp" + DateTime.Now.ToString("yyMMdd_HHmmss") : fileName) + (isExcelExt97 ? ".xls" : ".xlsx"));
            try
            {
                Directory.CreateDirectory(dir);
                // HSSF writes the .xls format and XSSF writes .xlsx. Both implement IWorkbook, so
                // the rest of the method works with either.
                IWorkbook book = isExcelExt97 ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
                // CreateSafeSheetName replaces characters that sheet names do not allow and
                // shortens the name to Excel's 31-character limit.
                ISheet sheet = book.CreateSheet(string.IsNullOrEmpty(titleMsg) ? "Sheet1" : WorkbookUtil.CreateSafeSheetName(titleMsg));
                var bold = book.CreateFont();
                bold.IsBold = true;
                var headStyle = book.CreateCellStyle();
                headStyle.SetFont(bold);
                headStyle.FillForegroundColor = NPOI.HSSF.Util.HSSFColor.Grey25Percent.Index;
                headStyle.FillPattern = FillPattern.SolidForeground;
                headStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                var dateStyle = book.CreateCellStyle();
                dateStyle.DataFormat = book.CreateDataFormat().GetFormat("yyyy-mm-dd");
                // This holds one style per display format, because workbooks cap how many cell
                // styles they can hold and making one style per cell could exceed that cap on
                // large exports.
                var numberStyles = new Dictionary<string, ICellStyle>();

                int r = 0;
                if (titleYn)
                {
                    var titleFont = book.CreateFont();
                    titleFont.IsBold = true;
                    titleFont.FontHeightInPoints = 14;
                    var titleStyle = book.CreateCellStyle();
                    titleStyle.SetFont(titleFont);
                    var cell = sheet.CreateRow(r++).CreateCell(0);
                    cell.SetCellValue(titleMsg);
                    cell.CellStyle = titleStyle;
                    if (!string.IsNullOrEmpty(subTitleMsg))
                        sheet.CreateRow(r++).CreateCell(0).SetCellValue(subTitleMsg);
                    // This skips one row, leaving a blank line between the title block and the
                    // table.
                    r++;
                }
                if (showBandsHeader && Bands.Count > 0)
                {
                    var bandRow = sheet.CreateRow(r);
                    foreach (var band in Bands.Where(b => b.Visible))
                    {
                        // Each band's columns are mapped to their sheet positions and hidden ones
                        // (index −1) are dropped. A band with no shown columns is skipped;
                        // otherwise its header is merged from its leftmost to its rightmost
                        // column.
                        var idx = band.Columns.Select(c => columns.IndexOf(c)).Where(i => i >= 0).ToList();
                        if (idx.Count == 0)
                            continue;
                        var cell = bandRow.CreateCell(idx.Min());
                        cell.SetCellValue(Convert.ToString(band.Header));
                        cell.CellStyle = headStyle;
                        if (idx.Max() > idx.Min())
                            sheet.AddMergedRegion(new CellRangeAddress(r, r, idx.Min(), idx.Max()));
                    }
                    r++;
                }
                // This is remembered for the print setup, which repeats this header line on every
                // page.
                int headerRow = r;
                var head = sheet.CreateRow(r++);
                for (int c = 0; c < columns.Count; c++)
                {
                    var cell = head.CreateCell(c);
                    cell.SetCellValue(Convert.ToString(columns[c].Header ?? columns[c].FieldName));
                    cell.CellStyle = headStyle;
                    // Grid pixels are divided by 7 to give characters, with a minimum of 8, and
                    // multiplied by 256 because widths are in 1/256 character, capped at 255
                    // characters. For example, 140 px gives 20 × 256 = 5120, 35 px gives 8 × 256 =
                    // 2048, and NaN is treated as 100.
                    sheet.SetColumnWidth(c, (int)Math.Min(255 * 256, Math.Max(8, (double.IsNaN(columns[c].Width) ? 100 : columns[c].Width) / 7) * 256));
                }

                int firstData = r;
                foreach (int rowHandle in rowHandles)
                {
                    var row = sheet.CreateRow(r++);
                    for (int c = 0; c < columns.Count; c++)
                    {
                        object value = GetCellValue(rowHandle, columns[c]);
                        // No cell is created for null or DBNull, so such cells read as "" and
                        // MergeSameValues never merges them.
                        if (value == null || value == DBNull.Value)
                            continue;
                        var cell = row.CreateCell(c);
                        if (value is DateTime)
                        {
                            // A date is stored as an Excel date with a yyyy-mm-dd style, so any
                            // time part stays in the value but is not shown.
                            cell.SetCellValue((DateTime)value);
                            cell.CellStyle = dateStyle;
                        }
                        else if (value is IConvertible && !(value is string) && !(value is bool) && !(value is char))
                        {
                            // Numeric values are written as doubles so that Excel can calculate
                            // with them; string, bool and char values fall to the text branch
                            // below.
                            cell.SetCellValue(Convert.ToDouble(value));
                            // A number format is used only when asDisplayed is set and the column
                            // has edit settings with a display format.
                            string format = asDisplayed && columns[c].EditSettings != null ? columns[c].EditSettings.DisplayFormat : null;
                            if (!string.IsNullOrEmpty(format))
                            {
                                ICellStyle style;
                                if (!numberStyles.TryGetValue(format, out style))
                                {
                                    style = book.CreateCellStyle();
                                    // Each pair of single quotes in the display format becomes a
                                    // pair of double quotes in the Excel format string.
                                    style.DataFormat = book.CreateDataFormat().GetFormat(format.Replace("''", "\"\""));
                                    numberStyles[format] = style;
                                }
                                cell.CellStyle = style;
                            }
                        }
                        else
                            cell.SetCellValue(Convert.ToString(value));
                    }
                }

                if (mergeSameValues)
                    MergeSameValues(sheet, firstData, r - 1, columns.Count);
                if (lastRows != null)
                {
                    var wrap = book.CreateCellStyle();
                    wrap.WrapText = true;
                    wrap.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Top;
                    foreach (string text in lastRows)
                    {
                        var row = sheet.CreateRow(r);
                        var cell = row.CreateCell(0);
                        cell.SetCellValue(text);
                        cell.CellStyle = wrap;
                        // The row height grows with the number of lines, so a text with 3 lines
                        // gets three default row heights and a null text gets one.
                        row.HeightInPoints = sheet.DefaultRowHeightInPoints * Math.Max(1, (text ?? string.Empty).Split('\n').Length);
                        // A one-column sheet gets no merge, so no merged region covering a single
                        // cell is ever created.
                        if (columns.Count > 1)
                            sheet.AddMergedRegion(new CellRangeAddress(r, r, 0, columns.Count - 1));
                        r++;
                    }
                }
                if (isAllowPrinting)
                {
                    sheet.FitToPage = true;
                    // FitWidth 1 with FitHeight 0 prints one page wide and as many pages tall as
                    // the rows need.
                    sheet.PrintSetup.FitWidth = 1;
                    sheet.PrintSetup.FitHeight = 0;
                    // Column indexes of −1 select the whole row, so the column header line repeats
                    // at the top of each printed page; the title and band rows do not.
                    sheet.RepeatingRows = new CellRangeAddress(headerRow, headerRow, -1, -1);
                }

                using (var file = File.Create(path))
                    book.Write(file, false);
            }
            catch (Exception ex)
            {
                // Any failure while writing is shown with its message, unless message boxes are
                // skipped, and reported as false.
                if (!isSkipMsgBox)
                    MsgBox.ShowError(ex.Message, GridName);
                return false;
            }

            if (!isSkipMsgBox)
                MsgBox.ShowInformation(path, GridName);
            if (isOpenExcel)
                Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
            return true;
        }

        /// <summary>Merges runs of equal, non-empty text down each column of rows first..last.</summary>
        static void MergeSameValues(ISheet sheet, int first, int last, int columnCount)
        {
            // For each column, start marks the first row of the current run. The loop runs to last
            // + 1 as a sentinel so that the final run is closed too.
            for (int c = 0; c < columnCount; c++)
            {
                int start = first;
                for (int r = first + 1; r <= last + 1; r++)
                {
                    string prev = CellText(sheet, start, c);
                    // For example, A, A, B in rows 5–7: at r = 6 the run continues, at r = 7 rows
                    // 5–6 are merged and start becomes 7, and at r = 8 a single row is left alone.
                    // Empty text never extends a run.
                    if (r <= last && prev.Length > 0 && CellText(sheet, r, c) == prev)
                        continue;
                    if (r - 1 > start)
                        sheet.AddMergedRegion(new CellRangeAddress(start, r - 1, c, c));
                    start = r;
                }
            }
        }

        static string CellText(ISheet sheet, int r, int c)
        {
            var cell = sheet.GetRow(r) == null ? null : sheet.GetRow(r).GetCell(c);
            // A missing row or cell reads as "", and values are compared by their ToString text,
            // so the number 1 and the text "1" count as equal.
            return cell == null ? string.Empty : cell.ToString();
        }
    }
}
