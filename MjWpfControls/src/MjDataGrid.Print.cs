// MjDataGrid: printing. PrintDialog lays the visible columns, rows and total row out under the
// content's header, previews it at the print scale stored for this grid, prints through the WPF
// print dialog (or straight to the content's printer) and stores the scale again (SetScaleFactor).
// SetCellColor colours single cells on paper; the content's CellHeightSize keeps rows that tall;
// SendEmail writes the same page as HTML for e-mail.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using DevExpress.XtraReports.UI;

namespace MjWpfControls
{
    public partial class MjDataGrid
    {
        /// <summary>
        /// These are A4 sides in 1/96 inch (210 mm and 297 mm), used when neither the content nor a
        /// print dialog gives a page size. BaseFontSize is in the same unit.
        /// </summary>
        const double PageShortSide = 793.7, PageLongSide = 1122.5, BaseFontSize = 11;

        /// <summary>True when the last PrintDialog sent the grid to a printer.</summary>
        public bool PrintYN { get; private set; }

        public MjDataGridPrintOption mjdatagridprintoption { get; } = new MjDataGridPrintOption();

        /// <summary>
        /// Colours are keyed by row handle and field name, with [0] the background and [1] the
        /// foreground. BuildDocument looks up each printed cell here.
        /// </summary>
        readonly Dictionary<Tuple<int, string>, Brush[]> m_cellColors = new Dictionary<Tuple<int, string>, Brush[]>();

        /// <summary>Colours one cell (row handle, field) on paper; new rows clear the colours.</summary>
        public void SetCellColor(int rowHandle, string fieldName, Brush background, Brush foreground)
        {
            m_cellColors[Tuple.Create(rowHandle, fieldName)] = new[] { background, foreground };
        }

        /// <summary>
        /// Writes what PrintDialog would print (header, visible columns, rows and totals) as an HTML
        /// page to fileName, for sending by e-mail.
        /// </summary>
        public void SendEmail(MjDataGridPrintContent content, string fileName)
        {
            // Columns are filtered only by Visible and ordered by VisibleIndex, the same way as in
            // BuildDocument.
            var columns = Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList();
            var html = new StringBuilder("<html><head><meta charset=\"utf-8\"></head><body>");
            if (!string.IsNullOrEmpty(content.Header.Title))
                html.Append("<h2 style=\"text-align:center\">").Append(WebUtility.HtmlEncode(content.Header.Title)).Append("</h2>");
            html.Append("<table width=\"100%\"><tr><td>").Append(WebUtility.HtmlEncode(content.Header.LeftText ?? string.Empty))
                .Append("</td><td style=\"text-align:center\">").Append(WebUtility.HtmlEncode(content.Header.CenterText ?? string.Empty))
                .Append("</td><td style=\"text-align:right\">").Append(WebUtility.HtmlEncode(content.Header.RightText ?? string.Empty)).Append("</td></tr></table>");
            html.Append("<table border=\"1\" cellspacing=\"0\" cellpadding=\"2\">");
            // Every text is HTML-encoded so that cell contents cannot break the markup; th is used
            // for the header and total lines and td for data.
            Action<IEnumerable<string>, string> line = (texts, tag) => html.Append("<tr>")
                .Append(string.Concat(texts.Select(t => "<" + tag + ">" + WebUtility.HtmlEncode(t) + "</" + tag + ">"))).Append("</tr>");
            line(columns.Select(c => Convert.ToString(c.Header ?? c.FieldName)), "th");
            for (int h = 0; h < VisibleRowCount; h++)
            {
                int rowHandle = GetRowHandleByVisibleIndex(h);
                line(columns.Select(c => CellText(c, GetCellValue(rowHandle, c))), "td");
            }
            if (TotalSummary.Count > 0)
                line(columns.Select(c => TotalText(c)), "th");
            html.Append("</table></body></html>");
            // The UTF-8 encoding matches the meta charset declared in the head.
            File.WriteAllText(fileName, html.ToString(), Encoding.UTF8);
        }
        /// <summary>Set by screens that add a row-number column to what they print.</summary>
        public bool IsPrintNoColumn { get; set; }

        public void PrintDialog(MjDataGridPrintContent content, bool fitToPageWidth = false, Window owner = null, bool showPreview = true)
        {
            // A positive AutoFitToPagesWidth forces star-sized columns even when the caller passes
            // false.
            fitToPageWidth |= content.AutoFitToPagesWidth > 0;
            PrintJob(content, owner, showPreview, (scale, page) => BuildDocument(content, fitToPageWidth, scale, page));
        }

        /// <summary>Prints the first count grids, each under its own content and from a new page, in one job (page settings from the first content).</summary>
        public void PrintDialog(MjDataGridPrintContent[] contents, MjDataGrid[] grids, int count, bool showPreview = true)
        {
            // The count is clipped to the shorter array, and nothing is printed when it is not
            // positive.
            count = Math.Min(count, Math.Min(contents.Length, grids.Length));
            if (count <= 0)
                return;
            PrintJob(contents[0], null, showPreview, (scale, page) =>
            {
                // Every grid builds its own document at the same scale and page size, and the
                // later documents' blocks are moved into the first one.
                FlowDocument doc = grids[0].BuildDocument(contents[0], contents[0].AutoFitToPagesWidth > 0, scale, page);
                for (int i = 1; i < count; i++)
                {
                    FlowDocument part = grids[i].BuildDocument(contents[i], contents[i].AutoFitToPagesWidth > 0, scale, page);
                    var blocks = part.Blocks.ToList();
                    // The blocks are detached from part first because a block can belong to only
                    // one document. blocks[0] always exists, since BuildDocument always adds a
                    // header line.
                    part.Blocks.Clear();
                    // The page break makes each later grid start on a new page.
                    blocks[0].BreakPageBefore = true;
                    doc.Blocks.AddRange(blocks);
                }
                return doc;
            });
        }

        void PrintJob(MjDataGridPrintContent content, Window owner, bool showPreview, Func<double, Size, FlowDocument> build)
        {
            // The flag is reset so that it reflects only this job; Print sets it after sending the
            // document.
            PrintYN = false;
            var report = new XtraReport { DataSource = ItemsSource };
            float scale;
            string stored = m_cfgGrid == null ? null : m_cfgGrid.GetValue(GridName + "_ScaleFactor", "1");
            // The report's ScaleFactor carries the chosen scale between preview and printing. The
            // stored text is parsed with the current culture, and a missing, unparsable or
            // non-positive value gives 1.
            report.PrintingSystem.Document.ScaleFactor = float.TryParse(stored, NumberStyles.Float, CultureInfo.CurrentCulture, out scale) && scale > 0 ? scale : 1f;

            // The owner falls back in turn to m_owner when it is a Window, then the window
            // containing m_owner, then the window containing this grid.
            owner = owner ?? (m_owner as Window) ?? (m_owner != null ? Window.GetWindow(m_owner) : null) ?? Window.GetWindow(this);
            if (showPreview)
                ShowPreview(content, owner, report, build);
            else
                Print(content, report, build);

            // The scale is stored only after an actual print, so closing the preview without
            // printing keeps the old value.
            if (PrintYN && m_cfgGrid != null)
                SetScaleFactor(report, m_cfgGrid);
        }

        void ShowPreview(MjDataGridPrintContent content, Window owner, XtraReport report, Func<double, Size, FlowDocument> build)
        {
            var reader = new FlowDocumentReader { ViewingMode = FlowDocumentReaderViewingMode.Page };
            var scales = new ComboBox { Width = 80, ItemsSource = new[] { 50, 60, 70, 80, 90, 100, 110, 120, 130, 150 } };
            // A stored 0.8 selects 80. A scale not in the list, such as 0.85, leaves nothing
            // selected and falls back to 100.
            scales.SelectedItem = (int)Math.Round(report.PrintingSystem.Document.ScaleFactor * 100);
            if (scales.SelectedItem == null)
                scales.SelectedItem = 100;
            var print = new Button { Content = Properties.Resources.Print, Width = 80, Margin = new Thickness(8, 0, 0, 0) };
            var bar = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(6) };
            bar.Children.Add(new TextBlock { Text = Properties.Resources.PrintScale, VerticalAlignment = VerticalAlignment.Center });
            bar.Children.Add(scales);
            bar.Children.Add(print);
            var dock = new DockPanel();
            DockPanel.SetDock(bar, Dock.Top);
            dock.Children.Add(bar);
            dock.Children.Add(reader);

            var win = new Window { Title = content.Header.Title ?? GridName, Width = 900, Height = 700, Content = dock };
            if (owner != null && owner.IsVisible)
            {
                win.Owner = owner;
                win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            Action show = () =>
            {
                // Each change of selection rewrites ScaleFactor and rebuilds the preview, using
                // the content's page size or A4 because no print dialog exists yet.
                report.PrintingSystem.Document.ScaleFactor = (int)scales.SelectedItem / 100f;
                reader.Document = build(report.PrintingSystem.Document.ScaleFactor, PageSize(content, null));
            };
            scales.SelectionChanged += delegate { show(); };
            print.Click += delegate
            {
                // The preview closes only after printing, so cancelling the print dialog keeps it
                // open.
                if (Print(content, report, build))
                    win.Close();
            };
            // The first build happens before ShowDialog, which blocks until the window closes, so
            // PrintJob stores the scale afterwards.
            show();
            win.ShowDialog();
        }

        bool Print(MjDataGridPrintContent content, XtraReport report, Func<double, Size, FlowDocument> build)
        {
            var dlg = new System.Windows.Controls.PrintDialog();
            // A named printer is looked up among local and connected queues by full or short name.
            // When it is found the dialog is skipped; an unknown name falls back to the dialog.
            System.Printing.PrintQueue queue = string.IsNullOrEmpty(content.sPrinterName) ? null : new System.Printing.LocalPrintServer()
                .GetPrintQueues(new[] { System.Printing.EnumeratedPrintQueueTypes.Local, System.Printing.EnumeratedPrintQueueTypes.Connections })
                .FirstOrDefault(q => q.FullName == content.sPrinterName || q.Name == content.sPrinterName);
            if (queue != null)
                dlg.PrintQueue = queue;
            if (content.IsLandscape)
                dlg.PrintTicket.PageOrientation = System.Printing.PageOrientation.Landscape;
            // An iPrintNum below 1 still prints one copy.
            dlg.PrintTicket.CopyCount = Math.Max(1, content.iPrintNum);
            if (queue == null && dlg.ShowDialog() != true)
                return false;
            // The document is built after the dialog so that the page can take the chosen
            // printer's printable area, unless the content gives PageX and PageY.
            var doc = build(report.PrintingSystem.Document.ScaleFactor, PageSize(content, dlg));
            dlg.PrintDocument(((IDocumentPaginatorSource)doc).DocumentPaginator, content.Header.Title ?? GridName);
            PrintYN = true;
            return true;
        }

        static Size PageSize(MjDataGridPrintContent content, System.Windows.Controls.PrintDialog dlg)
        {
            // Sizes are chosen in order: the content's own page size, then the printer's printable
            // area, then A4 turned to the content's orientation.
            if (content.PageX > 0 && content.PageY > 0)
                return new Size(content.PageX, content.PageY);
            if (dlg != null)
                return new Size(dlg.PrintableAreaWidth, dlg.PrintableAreaHeight);
            return content.IsLandscape ? new Size(PageLongSide, PageShortSide) : new Size(PageShortSide, PageLongSide);
        }

        FlowDocument BuildDocument(MjDataGridPrintContent content, bool fitToPageWidth, double scale, Size page)
        {
            // Margins are scaled by 0.96, so 100 becomes 96. PrintTextFont is converted from
            // points to pixels, so 9 pt gives 12, and then multiplied by scale, so 12 at 0.8 gives
            // 9.6. ColumnWidth equal to the page width keeps the text in one column.
            var doc = new FlowDocument
            {
                PageWidth = page.Width,
                PageHeight = page.Height,
                ColumnWidth = page.Width,
                PagePadding = new Thickness(content.Margin.Left * 0.96, content.Margin.Top * 0.96, content.Margin.Right * 0.96, content.Margin.Bottom * 0.96),
                FontSize = (mjdatagridprintoption.PrintTextFont > 0 ? mjdatagridprintoption.PrintTextFont * 96 / 72 : BaseFontSize) * scale,
                FontFamily = FontFamily,
            };
            if (content.IsUseHeaderTop())
                doc.Blocks.Add(HeaderLine(content.Header_Top, content.LeftHeaderOnly, content.HeaderTopHeight * 96 / 72));
            if (!string.IsNullOrEmpty(content.Header.Title))
                doc.Blocks.Add(new Paragraph(new Run(content.Header.Title)) { TextAlignment = TextAlignment.Center, FontSize = BaseFontSize * scale * 1.6, FontWeight = FontWeights.Bold });
            doc.Blocks.Add(HeaderLine(content.Header, content.LeftHeaderOnly, 0));

            var columns = Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList();
            var table = new Table { CellSpacing = 0, BorderBrush = Brushes.Gray, BorderThickness = new Thickness(0.5) };
            foreach (var c in columns)
            {
                // Widths that are missing or not positive become 100. When fitting, star widths
                // share the page in proportion to the grid widths; otherwise each column is its
                // grid width times scale, so 150 at 0.8 gives 120.
                double width = double.IsNaN(c.Width) || c.Width <= 0 ? 100 : c.Width;
                table.Columns.Add(new TableColumn { Width = fitToPageWidth ? new GridLength(width, GridUnitType.Star) : new GridLength(width * scale) });
            }
            var group = new TableRowGroup();
            table.RowGroups.Add(group);
            group.Rows.Add(TableLine(columns.Select(c => Convert.ToString(c.Header ?? c.FieldName)), columns, true));
            for (int h = 0; h < VisibleRowCount; h++)
            {
                int rowHandle = GetRowHandleByVisibleIndex(h);
                // A CellHeightSize of 0 gives plain paragraph cells, while a positive one,
                // multiplied by scale, sets each cell's minimum height.
                TableRow line = TableLine(columns.Select(c => CellText(c, GetCellValue(rowHandle, c))), columns, false, content.CellHeightSize * scale);
                for (int i = 0; i < columns.Count; i++)
                {
                    Brush[] colors;
                    // Only cells set through SetCellColor change colour; the rest keep the table's
                    // default look.
                    if (m_cellColors.TryGetValue(Tuple.Create(rowHandle, columns[i].FieldName), out colors))
                    {
                        line.Cells[i].Background = colors[0];
                        line.Cells[i].Foreground = colors[1];
                    }
                }
                group.Rows.Add(line);
            }
            // The total row appears only when summaries exist, and a column without a visible
            // summary gets an empty cell.
            if (TotalSummary.Count > 0)
                group.Rows.Add(TableLine(columns.Select(c => TotalText(c)), columns, true));
            doc.Blocks.Add(table);
            return doc;
        }

        /// <summary>The header's three texts side by side, or all on the left when leftOnly; minHeight in 1/96 inch.</summary>
        static Block HeaderLine(MjPrintHeader header, bool leftOnly, double minHeight)
        {
            string left = header.LeftText ?? string.Empty;
            // With LeftHTML, br tags become line breaks, other tags are stripped and entities are
            // decoded, so "A<br/><b>B</b>&amp;" gives "A", a line break, then "B&".
            if (header.LeftHTML)
                left = WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(left, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase), "<[^>]*>", string.Empty));
            // With leftOnly, the non-empty texts are joined with line breaks into one cell, which
            // takes the left alignment from aligns[0].
            string[] texts = leftOnly ? new[] { string.Join("\n", new[] { left, header.CenterText, header.RightText }.Where(t => !string.IsNullOrEmpty(t))) }
                : new[] { left, header.CenterText ?? string.Empty, header.RightText ?? string.Empty };
            var aligns = new[] { header.LeftTextAlignment, header.CenterTextAlignment, header.RightTextAlignment };
            var table = new Table();
            var row = new TableRow();
            for (int i = 0; i < texts.Length; i++)
            {
                table.Columns.Add(new TableColumn { Width = new GridLength(1, GridUnitType.Star) });
                var paragraph = new Paragraph(new Run(texts[i]));
                if (header.FontSize > 0)
                    paragraph.FontSize = header.FontSize * 96 / 72;
                if (minHeight > 0)
                    paragraph.LineHeight = minHeight;
                row.Cells.Add(new TableCell(paragraph) { TextAlignment = Horizontal(aligns[i]) });
            }
            var group = new TableRowGroup();
            group.Rows.Add(row);
            table.RowGroups.Add(group);
            return table;
        }

        static TextAlignment Horizontal(DevExpress.XtraPrinting.TextAlignment align)
        {
            string name = align.ToString();
            // The name is matched by suffix, so TopRight, MiddleRight and BottomRight all map to
            // Right, and anything unmatched maps to Left.
            return name.EndsWith("Right") ? TextAlignment.Right : name.EndsWith("Center") ? TextAlignment.Center : name.EndsWith("Justify") ? TextAlignment.Justify : TextAlignment.Left;
        }

        /// <summary>One printed row; minHeight (1/96 inch) &gt; 0 keeps each cell at least that tall.</summary>
        static TableRow TableLine(System.Collections.Generic.IEnumerable<string> texts, System.Collections.Generic.IList<GridColumn> columns, bool bold, double minHeight = 0)
        {
            var row = new TableRow();
            int i = 0;
            foreach (var text in texts)
            {
                // Texts and columns are read in step, one column per text, so there must be no
                // more texts than columns.
                var settings = columns[i++].EditSettings;
                // A minimum height needs a TextBlock inside a BlockUIContainer, because a
                // Paragraph has no minimum height; the text wraps within the cell.
                Block block = minHeight > 0 ? new BlockUIContainer(new TextBlock { Text = text, MinHeight = minHeight, TextWrapping = TextWrapping.Wrap }) { Margin = new Thickness(2, 1, 2, 1) }
                    : (Block)new Paragraph(new Run(text)) { Margin = new Thickness(2, 1, 2, 1) };
                row.Cells.Add(new TableCell(block)
                {
                    BorderBrush = Brushes.Gray,
                    BorderThickness = new Thickness(0.5),
                    FontWeight = bold ? FontWeights.Bold : FontWeights.Normal,
                    TextAlignment = settings != null && settings.HorizontalContentAlignment == EditSettingsHorizontalAlignment.Right ? TextAlignment.Right : TextAlignment.Left,
                });
            }
            return row;
        }

        static string CellText(GridColumn column, object value)
        {
            if (value == null || value == DBNull.Value)
                return string.Empty;
            string format = column.EditSettings == null ? null : column.EditSettings.DisplayFormat;
            // The display format applies only to IFormattable values; for example, 1234.5 with
            // "n0" gives "1,235" in an English culture.
            return string.IsNullOrEmpty(format) || !(value is IFormattable) ? Convert.ToString(value) : ((IFormattable)value).ToString(format, CultureInfo.CurrentCulture);
        }

        string TotalText(GridColumn column)
        {
            // All visible summaries for the field are joined with spaces, such as a sum and a
            // count giving "1,200 5"; a summary without a format uses "{0}".
            return string.Join(" ", TotalSummary.Where(s => s.FieldName == column.FieldName && s.Visible)
                .Select(s => string.Format(CultureInfo.CurrentCulture, string.IsNullOrEmpty(s.DisplayFormat) ? "{0}" : s.DisplayFormat, GetTotalSummaryValue(s))));
        }
    }
}
