// Stand-in for DevExpress.Xpf.Printing and DevExpress.Xpf.DocumentViewer (preview windows, preview models, links, export attached settings): plain WPF windows that show no pages and print nothing.
using System.Drawing.Printing;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.DocumentViewer;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports;

namespace DevExpress.XtraReports
{
	public interface IReport
	{
		PrintingSystemBase PrintingSystem { get; }
		void CreateDocument();
	}
}
namespace DevExpress.XtraReports.UI
{
	public partial class XtraReport : IReport { }
}

namespace DevExpress.Xpf.DocumentViewer
{
	public enum CommandBarStyle { Bars, Ribbon, None, Toolbar }
	public class DocumentViewerControl : Control
	{
		public CommandBarStyle CommandBarStyle { get; set; }
		public object DocumentSource { get; set; }
		public double ZoomFactor { get; set; } = 1d;
	}
}

namespace DevExpress.Xpf.Printing
{
	public enum ExportTarget { None, Text, Image, Graphic }
	public static class ExportSettings
	{
		public static readonly DependencyProperty TargetTypeProperty = DependencyProperty.RegisterAttached("TargetType", typeof(TargetType), typeof(ExportSettings), new PropertyMetadata(TargetType.None));
		public static TargetType GetTargetType(DependencyObject d) => (TargetType)d.GetValue(TargetTypeProperty);
		public static void SetTargetType(DependencyObject d, TargetType value) => d.SetValue(TargetTypeProperty, value);
	}
	public enum TargetType { None, Text, Image, Panel, Boolean, PageNumber }
	public static class TextExportSettings
	{
		public static readonly DependencyProperty TextProperty = DependencyProperty.RegisterAttached("Text", typeof(string), typeof(TextExportSettings));
		public static readonly DependencyProperty HorizontalAlignmentProperty = DependencyProperty.RegisterAttached("HorizontalAlignment", typeof(HorizontalAlignment), typeof(TextExportSettings));
		public static string GetText(DependencyObject d) => (string)d.GetValue(TextProperty);
		public static void SetText(DependencyObject d, string value) => d.SetValue(TextProperty, value);
		public static HorizontalAlignment GetHorizontalAlignment(DependencyObject d) => (HorizontalAlignment)d.GetValue(HorizontalAlignmentProperty);
		public static void SetHorizontalAlignment(DependencyObject d, HorizontalAlignment value) => d.SetValue(HorizontalAlignmentProperty, value);
	}

	public interface IDocumentPreviewModel { }
	public class PreviewModelBase : IDocumentPreviewModel
	{
		/// <summary>
		/// Both values are fixed here: a document always reads as empty and never as being built.
		/// DevExpress reports the state of the document behind the model.
		/// </summary>
		public bool IsEmptyDocument => true;
		public bool IsCreating => false;
	}
	public class PrintingSystemPreviewModel : PreviewModelBase
	{
		public bool IsOpenButtonVisible { get; set; } = true;
		public bool IsSaveButtonVisible { get; set; } = true;
		public bool IsDocumentMapVisible { get; set; }
		public bool IsSendVisible { get; set; } = true;
		public PrintingSystemBase PrintingSystem { get; set; }
	}
	public class XtraReportPreviewModel : PrintingSystemPreviewModel
	{
		public XtraReportPreviewModel() { }
		public XtraReportPreviewModel(IReport report) { Report = report; PrintingSystem = report?.PrintingSystem; }
		public IReport Report { get; set; }
		public bool AutoShowParametersPanel { get; set; }
		public bool IsParametersPanelVisible { get; set; }
	}
	public class LinkPreviewModel : PrintingSystemPreviewModel
	{
		public LinkPreviewModel() { }
		public LinkPreviewModel(LinkBase link) { Link = link; PrintingSystem = link?.PrintingSystem; }
		public LinkBase Link { get; set; }
	}

	public class LinkBase
	{
		public PrintingSystemBase PrintingSystem { get; } = new PrintingSystem();
		public bool Landscape { get; set; }
		public PaperKind PaperKind { get; set; }
		public Margins Margins { get; set; } = new Margins(100, 100, 100, 100);
		public string DocumentName { get; set; }
		/// <summary>
		/// CreateDocument, Print, PrintDirect and the exports have empty bodies here. DevExpress
		/// builds the link's pages, sends them to a printer or writes the file.
		/// </summary>
		public void CreateDocument() { }
		public void CreateDocument(bool buildPagesInBackground) { }
		public void Print(string printerName) { }
		public void PrintDirect() { }
		public void ExportToPdf(string path) { }
		public void ExportToXlsx(string path) { }
		public void ExportToImage(string path) { }
	}
	public class PrintableControlLink : LinkBase
	{
		public PrintableControlLink(object printableControl) { PrintableControl = printableControl; }
		public object PrintableControl { get; }
		public DataTemplate PageHeaderTemplate { get; set; }
		public object PageHeaderData { get; set; }
		public DataTemplate PageFooterTemplate { get; set; }
		public object PageFooterData { get; set; }
	}

	public class DocumentPreviewControl : DocumentViewerControl
	{
		public IDocumentPreviewModel Model { get; set; }
	}
	public class DocumentPreviewWindow : Window
	{
		public IDocumentPreviewModel Model { get; set; }
		/// <summary>
		/// Model is only kept, and PreviewControl is never placed in the window's content, so the
		/// window stays blank. DevExpress shows the model's pages in it.
		/// </summary>
		public DocumentPreviewControl PreviewControl { get; } = new DocumentPreviewControl();
	}

	// Shows a plain empty preview window; prints and exports nothing.
	public static class PrintHelper
	{
		public static Window ShowPrintPreview(FrameworkElement owner, IReport report, string documentName = null) => Preview(owner, new XtraReportPreviewModel(report), documentName, false);
		public static Window ShowPrintPreviewDialog(FrameworkElement owner, IReport report, string documentName = null) => Preview(owner, new XtraReportPreviewModel(report), documentName, true);
		public static Window ShowPrintPreview(FrameworkElement owner, LinkBase link, string documentName = null) => Preview(owner, new LinkPreviewModel(link), documentName, false);
		public static Window ShowPrintPreviewDialog(FrameworkElement owner, LinkBase link, string documentName = null) => Preview(owner, new LinkPreviewModel(link), documentName, true);
		static Window Preview(FrameworkElement owner, IDocumentPreviewModel model, string title, bool dialog)
		{
			var w = new DocumentPreviewWindow { Model = model, Title = title ?? "", Owner = owner == null ? null : Window.GetWindow(owner) };
			if (dialog) w.ShowDialog(); else w.Show();
			return w;
		}
		public static void Print(IReport report) { }
		public static void PrintDirect(IReport report) { }
	}
}
