// Stand-in for DevExpress.XtraReports.UI: a report keeps its bands, controls, parameters and data source. Its report engine is a renderer
// stand-in: pages are not rendered. Creating the document (CreateDocument, and ShowPreview, Print or an export of a report not yet created)
// walks the data rows and raises BeforePrint on the report, its bands and their controls, so the report classes' own code runs; nothing is
// printed, and an image export writes one blank page of the report's page size.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using DashStyle = System.Drawing.Drawing2D.DashStyle;
using System.IO;
using System.Linq;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.BarCode;
using DevExpress.XtraReports.Parameters;

namespace DevExpress.XtraReports.UI
{
	public enum ReportUnit { HundredthsOfAnInch, TenthsOfAMillimeter, Pixels }
	public enum ValueSuppressType { Leave, Suppress, SuppressAndShrink, MergeByValue, MergeByTag }
	public enum ProcessDuplicatesMode { Leave, Merge, Suppress, SuppressAndShrink }
	public enum SummaryFunc { Sum, Avg, Count, Min, Max, Custom, DCount, RunningSum, Percentage }
	public enum SummaryRunning { None, Group, Page, Report }
	public enum MultiColumnMode { None, UseColumnCount, UseColumnWidth }
	public enum PrintOnPages { AllPages, NotWithReportHeader, NotWithReportFooter, NotWithReportHeaderAndReportFooter }
	public enum XRColumnSortOrder { None, Ascending, Descending }
	public enum PageBreak { None, BeforeBand, AfterBand, BeforeBandExceptFirstEntry, AfterBandExceptLastEntry }
	public enum BandKind { TopMargin, ReportHeader, PageHeader, GroupHeader, Detail, DetailReport, GroupFooter, ReportFooter, PageFooter, BottomMargin, SubBand }
	public enum LineDirection { Horizontal, Vertical, Slant, BackSlant }
	public enum VerticalAnchorStyles { None, Top, Bottom, Both }
	public enum HorizontalAnchorStyles { None, Left, Right, Both }
	public class FormattingRule : Component
	{
		public string Name { get; set; }
		public string Condition { get; set; }
		public object DataSource { get; set; }
		public string DataMember { get; set; }
		public XRFormattingRuleFormatting Formatting { get; } = new XRFormattingRuleFormatting();
	}
	public class XRFormattingRuleFormatting
	{
		public Color ForeColor { get; set; }
		public Color BackColor { get; set; }
		public Font Font { get; set; }
		public DevExpress.Utils.DefaultBoolean Visible { get; set; }
	}

	public class XRBinding
	{
		public XRBinding(string propertyName, object dataSource, string dataMember) : this(propertyName, dataSource, dataMember, null) { }
		public XRBinding(string propertyName, object dataSource, string dataMember, string formatString) { PropertyName = propertyName; DataSource = dataSource; DataMember = dataMember; FormatString = formatString; }
		public string PropertyName { get; }
		public object DataSource { get; }
		public string DataMember { get; }
		public string FormatString { get; set; }
	}
	public class XRBindingCollection : Collection<XRBinding>
	{
		public void AddRange(XRBinding[] items) { foreach (var i in items) Add(i); }
		public XRBinding Add(string propertyName, object dataSource, string dataMember) => Add(propertyName, dataSource, dataMember, null);
		public XRBinding Add(string propertyName, object dataSource, string dataMember, string formatString)
		{
			var b = new XRBinding(propertyName, dataSource, dataMember, formatString);
			Add(b);
			return b;
		}
		public XRBinding this[string propertyName] => this.FirstOrDefault(b => b.PropertyName == propertyName);
	}
	public class ExpressionBinding
	{
		public ExpressionBinding(string eventName, string propertyName, string expression) { EventName = eventName; PropertyName = propertyName; Expression = expression; }
		public string EventName { get; set; }
		public string PropertyName { get; set; }
		public string Expression { get; set; }
	}

	public class StylePriority
	{
		public bool UseBorders { get; set; } = true;
		public bool UseFont { get; set; } = true;
		public bool UseTextAlignment { get; set; } = true;
		public bool UsePadding { get; set; } = true;
		public bool UseBackColor { get; set; } = true;
		public bool UseForeColor { get; set; } = true;
		public bool UseBorderWidth { get; set; } = true;
		public bool UseBorderColor { get; set; } = true;
		public bool UseBorderDashStyle { get; set; } = true;
	}

	public class XRControlCollection : Collection<XRControl>
	{
		readonly XRControl owner;
		public XRControlCollection(XRControl owner) { this.owner = owner; }
		public void AddRange(XRControl[] controls) { foreach (var c in controls) Add(c); }
		public XRControl this[string name] => this.FirstOrDefault(c => c.Name == name);
		protected override void InsertItem(int index, XRControl item) { item.Parent = owner; base.InsertItem(index, item); }
	}

	public class XRControl : Component
	{
		public XRControl() { Controls = new XRControlCollection(this); }
		public string Name { get; set; }
		public virtual string Text { get; set; }
		public float Dpi { get; set; } = 100f;
		public int RowSpan { get; set; } = 1;
		public PaddingInfo SnapLinePadding { get; set; }
		public PaddingInfo SnapLineMargin { get; set; }
		public ValueSuppressType ProcessNullValues { get; set; }
		public HorizontalAnchorStyles AnchorHorizontal { get; set; }
		public StringTrimming TextTrimming { get; set; }
		public List<FormattingRule> FormattingRules { get; } = new List<FormattingRule>();
		public Font Font { get; set; }
		public Color ForeColor { get; set; }
		public Color BackColor { get; set; }
		public Color BorderColor { get; set; }
		public BorderSide Borders { get; set; }
		public float BorderWidth { get; set; }
		public BorderDashStyle BorderDashStyle { get; set; }
		public PaddingInfo Padding { get; set; }
		public TextAlignment TextAlignment { get; set; }
		public bool CanGrow { get; set; } = true;
		public bool CanShrink { get; set; }
		public bool WordWrap { get; set; } = true;
		public bool Multiline { get; set; }
		public bool Visible { get; set; } = true;
		public bool KeepTogether { get; set; }
		public object Tag { get; set; }
		public string TextFormatString { get; set; }
		public string StyleName { get; set; }
		public VerticalAnchorStyles AnchorVertical { get; set; }
		public PointFloat LocationFloat { get; set; }
		public PointF LocationF { get => new PointF(LocationFloat.X, LocationFloat.Y); set => LocationFloat = new PointFloat(value.X, value.Y); }
		public SizeF SizeF { get; set; }
		public float WidthF { get => SizeF.Width; set => SizeF = new SizeF(value, SizeF.Height); }
		public float HeightF { get => SizeF.Height; set => SizeF = new SizeF(SizeF.Width, value); }
		public int Width { get => (int)WidthF; set => WidthF = value; }
		public int Height { get => (int)HeightF; set => HeightF = value; }
		public float LeftF { get => LocationFloat.X; set => LocationFloat = new PointFloat(value, LocationFloat.Y); }
		public float TopF { get => LocationFloat.Y; set => LocationFloat = new PointFloat(LocationFloat.X, value); }
		public float RightF => LeftF + WidthF;
		public float BottomF => TopF + HeightF;
		public RectangleF BoundsF { get => new RectangleF(LeftF, TopF, WidthF, HeightF); set { LocationFloat = new PointFloat(value.X, value.Y); SizeF = value.Size; } }
		public StylePriority StylePriority { get; } = new StylePriority();
		public XRBindingCollection DataBindings { get; } = new XRBindingCollection();
		public List<ExpressionBinding> ExpressionBindings { get; } = new List<ExpressionBinding>();
		public XRControlCollection Controls { get; }
		public XRControl Parent { get; internal set; }
		public XRTableCell ToCell() => this as XRTableCell;
		public Band Band => this as Band ?? Parent?.Band;
		public XtraReport RootReport => this as XtraReport ?? Parent?.RootReport;
		public XtraReportBase Report => this as XtraReportBase ?? Parent?.Report;

		public event PrintEventHandler BeforePrint;
		// BeforePrint on this control (its "Text" and "Tag" bindings first take the report's current row), then on its controls unless a
		// handler cancels; a report's bands are walked by the report.
		internal void RaiseBeforePrint(XtraReportBase report)
		{
			var row = report.GetCurrentRow();
			foreach (var b in DataBindings)
			{
				if (row == null || string.IsNullOrEmpty(b.DataMember) || b.DataSource != null && !ReferenceEquals(b.DataSource, report.DataSource) || b.PropertyName != "Text" && b.PropertyName != "Tag") continue;
				object v = report.GetCurrentColumnValue(b.DataMember) ?? report.GetCurrentColumnValue(b.DataMember.Substring(b.DataMember.LastIndexOf('.') + 1));
				if (v is DBNull) v = null;
				if (b.PropertyName == "Tag") Tag = v;
				else Text = v == null ? "" : string.IsNullOrEmpty(b.FormatString) ? Convert.ToString(v) : string.Format(b.FormatString, v);
			}
			var e = new PrintEventArgs();
			BeforePrint?.Invoke(this, e);
			if (e.Cancel || this is XtraReportBase) return;
			foreach (var c in Controls.ToList()) c.RaiseBeforePrint(report);
			if (this is Band band) foreach (var sub in band.SubBands) sub.RaiseBeforePrint(report);
		}
		public event EventHandler AfterPrint;
		public event PrintOnPageEventHandler PrintOnPage;
		public event PreviewMouseEventHandler PreviewClick;
		public event PreviewMouseEventHandler PreviewDoubleClick;

		public XRControl FindControl(string name, bool ignoreCase)
		{
			foreach (var c in Controls)
			{
				if (string.Equals(c.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) return c;
				var f = c.FindControl(name, ignoreCase);
				if (f != null) return f;
			}
			return null;
		}
		public void BeginInit() { }
		public void EndInit() { }
	}

	public class XRLabel : XRControl
	{
		public XRSummary Summary { get; set; } = new XRSummary();
		public bool AutoWidth { get; set; }
		public float Angle { get; set; }
		public ValueSuppressType ProcessDuplicates { get; set; }
		public ProcessDuplicatesMode ProcessDuplicatesMode { get; set; }
		public string NullValueText { get; set; }
		public event TextFormatEventHandler SummaryCalculated;
		public event EventHandler SummaryReset;
		public event EventHandler SummaryRowChanged;
		public event SummaryGetResultHandler SummaryGetResult;
	}
	public class XRSummary
	{
		public XRSummary() { }
		public XRSummary(SummaryRunning running, SummaryFunc func, string formatString) { Running = running; Func = func; FormatString = formatString; }
		public SummaryRunning Running { get; set; }
		public SummaryFunc Func { get; set; }
		public string FormatString { get; set; }
		public bool IgnoreNullValues { get; set; }
	}
	public class TextFormatEventArgs : EventArgs
	{
		public object Value { get; set; }
		public string Text { get; set; }
		public string Format { get; set; }
	}
	public delegate void TextFormatEventHandler(object sender, TextFormatEventArgs e);
	public delegate void SummaryGetResultHandler(object sender, SummaryGetResultEventArgs e);
	public class SummaryGetResultEventArgs : EventArgs
	{
		public object Result { get; set; }
		public bool Handled { get; set; }
	}

	public class XRTableCell : XRLabel
	{
		public double Weight { get; set; } = 1d;
		public XRTableRow Row => Parent as XRTableRow;
		public XRTableCell NextCell { get { var r = Row; int i = r?.Cells.IndexOf(this) ?? -1; return i >= 0 && i + 1 < r.Cells.Count ? r.Cells[i + 1] : null; } }
		public XRTableCell PreviousCell { get { var r = Row; int i = r?.Cells.IndexOf(this) ?? -1; return i > 0 ? r.Cells[i - 1] : null; } }
	}
	public class XRTableCellCollection : Collection<XRTableCell>
	{
		readonly XRTableRow owner;
		public XRTableCellCollection(XRTableRow owner) { this.owner = owner; }
		public void AddRange(XRTableCell[] cells) { foreach (var c in cells) Add(c); }
		public XRTableCell this[string name] => this.FirstOrDefault(c => c.Name == name);
		protected override void InsertItem(int index, XRTableCell item) { item.Parent = owner; base.InsertItem(index, item); owner.Controls.Add(item); }
		protected override void RemoveItem(int index) { owner.Controls.Remove(this[index]); base.RemoveItem(index); }
	}
	public class XRTableRow : XRControl
	{
		public XRTableRow() { Cells = new XRTableCellCollection(this); }
		public XRTableCellCollection Cells { get; }
		public double Weight { get; set; } = 1d;
		public XRTable Table => Parent as XRTable;
	}
	public class XRTableRowCollection : Collection<XRTableRow>
	{
		readonly XRTable owner;
		public XRTableRowCollection(XRTable owner) { this.owner = owner; }
		public void AddRange(XRTableRow[] rows) { foreach (var r in rows) Add(r); }
		public XRTableRow FirstRow => Count > 0 ? this[0] : null;
		public XRTableRow LastRow => Count > 0 ? this[Count - 1] : null;
		protected override void InsertItem(int index, XRTableRow item) { item.Parent = owner; base.InsertItem(index, item); owner.Controls.Add(item); }
		protected override void RemoveItem(int index) { owner.Controls.Remove(this[index]); base.RemoveItem(index); }
	}
	public class XRTable : XRControl
	{
		public XRTable() { Rows = new XRTableRowCollection(this); }
		public XRTableRowCollection Rows { get; }
		public void BeginInit(bool suspendLayout) { }
		public void AdjustSize() { }
		public void SuspendLayout() { }
		public void ResumeLayout() { }
		public void PerformLayout() { }
		public void InsertColumnToRight(XRTableCell baseCell) { foreach (var r in Rows) r.Cells.Insert(r.Cells.IndexOf(baseCell) + 1, new XRTableCell()); }
		public void DeleteRow(XRTableRow row) => Rows.Remove(row);
		public void DeleteColumn(XRTableCell cell) { foreach (var r in Rows) if (r.Cells.Contains(cell)) r.Cells.Remove(cell); }
	}

	public class XRPictureBox : XRControl
	{
		public Image Image { get; set; }
		public string ImageUrl { get; set; }
		public ImageSizeMode Sizing { get; set; }
		public ImageAlignment ImageAlignment { get; set; }
	}
	public class XRBarCode : XRControl
	{
		public BarCodeGeneratorBase Symbology { get; set; }
		public bool ShowText { get; set; } = true;
		public float Module { get; set; }
		public bool AutoModule { get; set; }
		public BarCodeOrientation Orientation { get; set; }
		public TextAlignment Alignment { get; set; }
	}
	public class XRLine : XRControl
	{
		public int LineWidth { get; set; } = 1;
		public DashStyle LineStyle { get; set; }
		public LineDirection LineDirection { get; set; }
	}
	public class XRPanel : XRControl { }
	public class XRCheckBox : XRControl
	{
		public bool Checked { get; set; }
	}
	public class XRRichText : XRControl
	{
		public string Rtf { get; set; }
	}
	public class XRShape : XRControl { }
	public class XRPageInfo : XRLabel
	{
		public PageInfo PageInfo { get; set; }
		public string Format { get; set; }
		public int StartPageNumber { get; set; } = 1;
	}
	public class XRSubreport : XRControl
	{
		public XtraReport ReportSource { get; set; }
	}
	public class XRCrossBandControl : XRControl
	{
		public Band StartBand { get; set; }
		public Band EndBand { get; set; }
		public PointFloat StartPointFloat { get; set; }
		public PointFloat EndPointFloat { get; set; }
	}
	public class XRCrossBandBox : XRCrossBandControl { }
	public class XRCrossBandControlCollection : Collection<XRCrossBandControl>
	{
		public void AddRange(XRCrossBandControl[] items) { foreach (var i in items) Add(i); }
	}
	public class XRCrossBandLine : XRCrossBandControl { }
	public class XRPageBreak : XRControl { }
	public class XRChart : XRControl { }

	public class XRControlStyle
	{
		public string Name { get; set; }
		public Color BackColor { get; set; }
		public Color ForeColor { get; set; }
		public Color BorderColor { get; set; }
		public BorderSide Borders { get; set; }
		public float BorderWidth { get; set; }
		public Font Font { get; set; }
		public PaddingInfo Padding { get; set; }
		public TextAlignment TextAlignment { get; set; }
		public StyleUsing StyleUsing { get; } = new StyleUsing();
	}
	public class StyleUsing
	{
		public bool UseBackColor { get; set; }
		public bool UseFont { get; set; }
		public bool UseBorders { get; set; }
	}
	public class XRControlStyleSheet : Collection<XRControlStyle>
	{
		public void AddRange(XRControlStyle[] styles) { foreach (var s in styles) Add(s); }
		public XRControlStyle this[string name] => this.FirstOrDefault(s => s.Name == name);
	}

	public class Band : XRControl
	{
		public PageBreak PageBreak { get; set; }
		public bool KeepTogetherWithDetailReports { get; set; }
		public virtual BandKind BandKind => BandKind.Detail;
		public List<SubBand> SubBands { get; } = new List<SubBand>();
	}
	public class SubBand : Band { public override BandKind BandKind => BandKind.SubBand; }
	public class DetailBand : Band
	{
		public MultiColumn MultiColumn { get; } = new MultiColumn();
		public List<GroupField> SortFields { get; } = new List<GroupField>();
		public bool DrillDownExpanded { get; set; }
		public override BandKind BandKind => BandKind.Detail;
	}
	public class MultiColumn
	{
		public int ColumnCount { get; set; }
		public float ColumnWidth { get; set; }
		public float ColumnSpacing { get; set; }
		public MultiColumnMode Mode { get; set; }
	}
	public class PageHeaderBand : Band { public PrintOnPages PrintOn { get; set; } public override BandKind BandKind => BandKind.PageHeader; }
	public class PageFooterBand : Band { public PrintOnPages PrintOn { get; set; } public override BandKind BandKind => BandKind.PageFooter; }
	public class ReportHeaderBand : Band { public override BandKind BandKind => BandKind.ReportHeader; }
	public class ReportFooterBand : Band { public bool PrintAtBottom { get; set; } public override BandKind BandKind => BandKind.ReportFooter; }
	public class TopMarginBand : Band { public override BandKind BandKind => BandKind.TopMargin; }
	public class BottomMarginBand : Band { public override BandKind BandKind => BandKind.BottomMargin; }
	public class GroupField
	{
		public GroupField() { }
		public GroupField(string fieldName) { FieldName = fieldName; }
		public GroupField(string fieldName, XRColumnSortOrder sortOrder) { FieldName = fieldName; SortOrder = sortOrder; }
		public string FieldName { get; set; }
		public XRColumnSortOrder SortOrder { get; set; } = XRColumnSortOrder.Ascending;
	}
	public class GroupFieldCollection : Collection<GroupField>
	{
		public void AddRange(GroupField[] fields) { foreach (var f in fields) Add(f); }
	}
	public class GroupHeaderBand : Band
	{
		public GroupFieldCollection GroupFields { get; } = new GroupFieldCollection();
		public int Level { get; set; }
		public bool RepeatEveryPage { get; set; }
		public override BandKind BandKind => BandKind.GroupHeader;
	}
	public class GroupFooterBand : Band
	{
		public int Level { get; set; }
		public bool PrintAtBottom { get; set; }
		public override BandKind BandKind => BandKind.GroupFooter;
	}

	public class BandCollection : Collection<Band>
	{
		readonly XRControl owner;
		public BandCollection(XRControl owner) { this.owner = owner; }
		public void AddRange(Band[] bands) { foreach (var b in bands) Add(b); }
		public Band this[BandKind kind] => this.FirstOrDefault(b => b.BandKind == kind);
		public Band GetBandByType(Type type) => this.FirstOrDefault(b => type.IsInstanceOfType(b));
		protected override void InsertItem(int index, Band item) { item.Parent = owner; base.InsertItem(index, item); owner.Controls.Add(item); }
	}

	// A report base walks its data source: GetCurrentColumnValue reads the row at CurrentRowIndex.
	public class XtraReportBase : Band
	{
		public XtraReportBase() { Bands = new BandCollection(this); }
		public BandCollection Bands { get; }
		public new XtraReport Report => RootReport;
		public object DataSource { get; set; }
		public string DataMember { get; set; }
		public string FilterString { get; set; }
		public int CurrentRowIndex { get; set; }
		public int RowCount => DataRows().Count;
		IList DataRows()
		{
			object s = DataSource;
			if (s is DataSet ds) s = string.IsNullOrEmpty(DataMember) ? (ds.Tables.Count > 0 ? ds.Tables[0] : null) : ds.Tables[DataMember];
			if (s is DataTable t) return t.DefaultView;
			if (s is IListSource ls) return ls.GetList();
			return s as IList ?? new object[0];
		}
		public object GetCurrentRow() { var rows = DataRows(); return CurrentRowIndex >= 0 && CurrentRowIndex < rows.Count ? rows[CurrentRowIndex] : null; }
		public object GetCurrentColumnValue(string fieldName)
		{
			object row = GetCurrentRow();
			if (row is DataRowView rv) return rv.Row.Table.Columns.Contains(fieldName) ? rv[fieldName] : null;
			return row == null ? null : TypeDescriptor.GetProperties(row).Find(fieldName, true)?.GetValue(row);
		}
		public T GetCurrentColumnValue<T>(string fieldName) { object v = GetCurrentColumnValue(fieldName); return v == null || v is DBNull ? default(T) : (T)Convert.ChangeType(v, typeof(T)); }
		public object GetPreviousColumnValue(string fieldName) { CurrentRowIndex--; try { return GetCurrentColumnValue(fieldName); } finally { CurrentRowIndex++; } }
		public object GetNextColumnValue(string fieldName) { CurrentRowIndex++; try { return GetCurrentColumnValue(fieldName); } finally { CurrentRowIndex--; } }
		public event EventHandler DataSourceRowChanged;
		// The bands in their places: margins and headers once, the detail bands and detail reports once for each data row (once with no data
		// source), then the footers and margins (at the last row).
		internal void Walk()
		{
			Func<Band, bool> inRows = b => b is DetailBand || b is DetailReportBand;
			Func<Band, bool> closing = b => b is GroupFooterBand || b is ReportFooterBand || b is PageFooterBand || b is BottomMarginBand;
			CurrentRowIndex = 0;
			foreach (var b in Bands.Where(b => !inRows(b) && !closing(b)).ToList()) b.RaiseBeforePrint(this);
			int rows = DataSource == null ? 1 : RowCount;
			for (int i = 0; i < rows; i++)
			{
				CurrentRowIndex = i;
				foreach (var b in Bands.Where(inRows).ToList()) { b.RaiseBeforePrint(this); (b as DetailReportBand)?.Walk(); }
			}
			CurrentRowIndex = Math.Max(0, rows - 1);
			foreach (var b in Bands.Where(closing).ToList()) b.RaiseBeforePrint(this);
		}
	}
	public class DetailReportBand : XtraReportBase
	{
		public int Level { get; set; }
		public override BandKind BandKind => BandKind.DetailReport;
	}

	public partial class XtraReport : XtraReportBase
	{
		public PrintingSystemBase PrintingSystem { get; } = new PrintingSystem();
		public Margins Margins { get; set; } = new Margins(100, 100, 100, 100);
		public PaperKind PaperKind { get; set; } = PaperKind.Letter;
		public string PaperName { get; set; }
		public int PageWidth { get; set; } = 850;
		public int PageHeight { get; set; } = 1100;
		public bool Landscape { get; set; }
		public ReportUnit ReportUnit { get; set; }
		public string Version { get; set; }
		public string DisplayName { get; set; }
		public string PrinterName { get; set; }
		public bool RequestParameters { get; set; } = true;
		public bool ShowPrintMarginsWarning { get; set; }
		public bool ShowPrintStatusDialog { get; set; }
		public bool ShowPreviewMarginLines { get; set; }
		public bool DrawGrid { get; set; }
		public float SnapGridSize { get; set; }
		public PaddingInfo SnapLinePadding { get; set; }
		public string ScriptLanguage { get; set; }
		public XRControlStyleSheet StyleSheet { get; } = new XRControlStyleSheet();
		public List<FormattingRule> FormattingRuleSheet { get; } = new List<FormattingRule>();
		public ParameterCollection Parameters { get; } = new ParameterCollection();
		public XRCrossBandControlCollection CrossBandControls { get; } = new XRCrossBandControlCollection();
		public XRWatermark Watermark { get; } = new XRWatermark();
		public ExportOptions ExportOptions => PrintingSystem.ExportOptions;
		public PageList Pages => PrintingSystem.Document.Pages;

		// The stand-in lays out no pages: creating the document runs the report's own code (BeforePrint on the report, then Walk), and the
		// document stays empty. Printing, previewing and exporting create it first when it was not created; they print and write nothing,
		// but an image export, which writes one blank page image of the report's page size.
		bool documentCreated;
		public void CreateDocument() { documentCreated = true; RaiseBeforePrint(this); Walk(); }
		public void CreateDocument(bool buildPagesInBackground) => CreateDocument();
		void Document() { if (!documentCreated) CreateDocument(); }
		public void Print() => Document();
		public void Print(string printerName) => Document();
		public bool? PrintDialog() => false;
		public void ShowPreview() => Document();
		public void ShowPreviewDialog() => Document();
		public void ExportToPdf(string path) => Document();
		public void ExportToPdf(Stream stream) => Document();
		public void ExportToPdf(string path, PdfExportOptions options) => Document();
		public void ExportToPdf(Stream stream, PdfExportOptions options) => Document();
		public void ExportToImage(string path) => ExportToImage(path, new ImageExportOptions());
		public void ExportToImage(Stream stream) => ExportToImage(stream, new ImageExportOptions());
		public void ExportToImage(string path, ImageExportOptions options) { using (var stream = File.Create(path)) ExportToImage(stream, options); }
		public void ExportToImage(Stream stream, ImageExportOptions options)
		{
			Document();
			double perInch = ReportUnit == ReportUnit.TenthsOfAMillimeter ? 254 : ReportUnit == ReportUnit.Pixels ? 96 : 100;
			using (var page = new Bitmap(Math.Max(1, (int)Math.Round(PageWidth / perInch * options.Resolution)), Math.Max(1, (int)Math.Round(PageHeight / perInch * options.Resolution))))
			{
				page.SetResolution(options.Resolution, options.Resolution);
				using (var g = Graphics.FromImage(page)) g.Clear(Color.White);
				page.Save(stream, options.Format ?? System.Drawing.Imaging.ImageFormat.Png);
			}
		}
		public void ExportToImage(string path, System.Drawing.Imaging.ImageFormat format) => ExportToImage(path, new ImageExportOptions(format));
		public void ExportToImage(Stream stream, System.Drawing.Imaging.ImageFormat format) => ExportToImage(stream, new ImageExportOptions(format));
		public void ExportToXlsx(string path) => Document();
		public void ExportToXlsx(string path, XlsxExportOptions options) => Document();
		public void ExportToXls(string path) => Document();
		public void ExportToXls(string path, XlsExportOptions options) => Document();
		public void ExportToHtml(string path) => Document();
		public void ExportToRtf(string path) => Document();
		public void ExportToText(string path) => Document();
		public void ExportToCsv(string path) => Document();
		public void ExportToMail(string path) => Document();
		public void SaveLayout(string path) { }
		public void SaveLayout(Stream stream) { }
		public void LoadLayout(string path) { }
		public void LoadLayout(Stream stream) { }
		public void SaveLayoutToXml(string path) { }
		public static XtraReport FromFile(string path, bool loadState) => new XtraReport();
		public event EventHandler ParametersRequestSubmit;
		public event EventHandler ParametersRequestBeforeShow;
	}
	public class XRWatermark
	{
		public string Text { get; set; }
		public Image Image { get; set; }
		public Color ForeColor { get; set; }
		public Font Font { get; set; }
		public int TextTransparency { get; set; }
		public int ImageTransparency { get; set; }
		public bool ShowBehind { get; set; }
	}

	public delegate void PrintOnPageEventHandler(object sender, PrintOnPageEventArgs e);
	public class PrintOnPageEventArgs : EventArgs
	{
		public PrintOnPageEventArgs(int pageIndex, int pageCount) { PageIndex = pageIndex; PageCount = pageCount; }
		public int PageIndex { get; }
		public int PageCount { get; }
		public bool Cancel { get; set; }
	}
	public delegate void PreviewMouseEventHandler(object sender, PreviewMouseEventArgs e);
	public class PreviewMouseEventArgs : EventArgs
	{
		public object Brick { get; set; }
		public object PreviewControl { get; set; }
	}
}

namespace DevExpress.XtraReports.Parameters
{
	using System.Collections.ObjectModel;
	using System.Linq;
	public class Parameter : Component
	{
		public string Name { get; set; }
		public object Value { get; set; }
		public Type Type { get; set; } = typeof(string);
		public string Description { get; set; }
		public bool Visible { get; set; } = true;
		public bool MultiValue { get; set; }
	}
	public class ParameterCollection : Collection<Parameter>
	{
		public Parameter this[string name] => this.FirstOrDefault(p => p.Name == name);
		public void AddRange(Parameter[] parameters) { foreach (var p in parameters) Add(p); }
	}
}
