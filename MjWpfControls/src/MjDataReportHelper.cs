// MjWpfControls.MjDataReportHelper: builds a report from a grid: the content's title and header line
// over a table of the grid's visible columns (headers on every page, one row a data row, each cell
// bound to its field with the column's display format), landscape as the content says.
using System;
using System.Data;
using System.Linq;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace MjWpfControls
{
    public class MjDataReportHelper
    {
        /// <summary>
        /// Height of every line in the report: each header line, the column-title row and each
        /// detail row. The report header is two of these tall.
        /// </summary>
        const float RowHeight = 25f;

        public XtraReport GenerateReport(MjDataGrid grid, DataTable table, MjDataGridPrintContent content)
        {
            var report = new XtraReport { DataSource = table, Landscape = content.IsLandscape };
            // Only grid columns that are visible and also exist in the DataTable are printed,
            // sorted by on-screen position. A visible grid column with no table column is left
            // out, so no cell is bound to a missing field.
            var columns = grid.Columns.Where(c => c.Visible && table.Columns.Contains(c.FieldName)).OrderBy(c => c.VisibleIndex).ToList();
            // Printable width between the margins. Every band spans this width, and columns share
            // it by weight rather than by their own widths.
            float width = report.PageWidth - report.Margins.Left - report.Margins.Right;

            var header = new ReportHeaderBand();
            header.Controls.Add(Label(content.Header.Title, 0, width, TextAlignment.MiddleCenter));
            // The second header line is split into thirds: left text at 0, centre text at width/3,
            // right text at width*2/3. For a width of 900 these start at 0, 300 and 600, and each
            // is 300 wide.
            header.Controls.Add(Label(content.Header.LeftText, RowHeight, width / 3, TextAlignment.MiddleLeft));
            header.Controls.Add(Label(content.Header.CenterText, RowHeight, width / 3, TextAlignment.MiddleCenter, width / 3));
            header.Controls.Add(Label(content.Header.RightText, RowHeight, width / 3, TextAlignment.MiddleRight, width * 2 / 3));
            header.HeightF = RowHeight * 2;

            var titles = new XRTableRow();
            var cells = new XRTableRow();
            foreach (var column in columns)
            {
                // The title cell and the data cell get the same weight, so each title stays over
                // its column. Weights are relative: grid widths of 100 and 200 give the first
                // column one third of the table and the second two thirds.
                titles.Cells.Add(new XRTableCell { Text = Convert.ToString(column.Header ?? column.FieldName), Weight = Weight(column.Width), Borders = BorderSide.All });
                var cell = new XRTableCell { Weight = Weight(column.Width), Borders = BorderSide.All };
                string format = column.EditSettings == null ? null : column.EditSettings.DisplayFormat;
                // A null data member binds the cell to the report's DataSource, so the detail band
                // repeats once per table row. A display format of "N2" becomes "{0:N2}", and no
                // format binds the raw value.
                cell.DataBindings.Add("Text", null, column.FieldName, string.IsNullOrEmpty(format) ? null : "{0:" + format + "}");
                cells.Cells.Add(cell);
            }
            // Titles go in the page header band, so they are repeated on every page, not only the
            // first.
            var pageHeader = new PageHeaderBand { HeightF = RowHeight };
            pageHeader.Controls.Add(Table(titles, width));
            var detail = new DetailBand { HeightF = RowHeight };
            detail.Controls.Add(Table(cells, width));

            report.Bands.AddRange(new Band[] { header, pageHeader, detail });
            return report;
        }

        /// <summary>
        /// A NaN or non-positive width falls back to 100, so such a column still gets a share of
        /// the table.
        /// </summary>
        static double Weight(double columnWidth)
        {
            return double.IsNaN(columnWidth) || columnWidth <= 0 ? 100 : columnWidth;
        }

        static XRLabel Label(string text, float top, float width, TextAlignment align, float left = 0)
        {
            // Null text becomes empty. Every label is RowHeight tall and placed at the given left
            // and top offsets.
            return new XRLabel { Text = text ?? string.Empty, TextAlignment = align, LocationFloat = new PointFloat(left, top), SizeF = new System.Drawing.SizeF(width, RowHeight) };
        }

        static XRTable Table(XRTableRow row, float width)
        {
            // The table takes the full printable width and one row height. Each cell's width then
            // follows from its weight.
            var table = new XRTable { SizeF = new System.Drawing.SizeF(width, RowHeight) };
            table.Rows.Add(row);
            return table;
        }
    }
}
