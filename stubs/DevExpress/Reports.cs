// Stand-in for DevExpress.XtraReports.UI and DevExpress.XtraPrinting: a report keeps its bands, controls, parameters and data source; it prints and exports nothing.
using System.Collections.ObjectModel;

namespace DevExpress.XtraPrinting
{
	public class Document
	{
		public float ScaleFactor { get; set; } = 1f;
		public int AutoFitToPagesWidth { get; set; }
		public string Name { get; set; }
		public ObservableCollection<Page> Pages { get; } = new ObservableCollection<Page>();
		public int PageCount => Pages.Count;
	}
	public class Page { }
	public class PrintingSystemBase
	{
		public Document Document { get; } = new Document();
		public ObservableCollection<Page> Pages => Document.Pages;
	}
	public class PrintingSystem : PrintingSystemBase { }
}

namespace DevExpress.XtraReports.UI
{
	using DevExpress.XtraPrinting;

	public class XtraReport
	{
		public PrintingSystemBase PrintingSystem { get; } = new PrintingSystem();
		public object DataSource { get; set; }
		public string DataMember { get; set; }
	}
}
