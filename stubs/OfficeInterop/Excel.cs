// Stand-in for Microsoft.Office.Interop.Excel: Excel is not installed, so `new Application()` throws COMException; the other types exist for the callers' signatures only.
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
	public enum XlFileFormat { xlWorkbookDefault = 51, xlOpenXMLWorkbook = 51, xlExcel8 = 56, xlCSV = 6 }
	public enum XlSaveAsAccessMode { xlNoChange = 1, xlShared = 2, xlExclusive = 3 }
	public enum XlAutoFilterOperator { xlAnd = 1, xlOr = 2 }
	public enum XlHAlign { xlHAlignCenter = -4108, xlHAlignLeft = -4131, xlHAlignRight = -4152, xlHAlignGeneral = 1 }
	public enum XlLineStyle { xlContinuous = 1, xlDash = -4115, xlLineStyleNone = -4142 }
	public enum XlBorderWeight { xlHairline = 1, xlThin = 2, xlMedium = -4138, xlThick = 4 }

	public class Application
	{
		public Application() => throw new COMException("Excel is not installed");
		/// <summary>
		/// Workbooks and Sheets give null here, while Excel's Application gives its open workbooks
		/// and the active workbook's sheets; the constructor always throws, so no instance ever
		/// reaches them.
		/// </summary>
		public Workbooks Workbooks => null;
		public Sheets Sheets => null;
		public bool Visible { get; set; }
		public bool DisplayAlerts { get; set; }
		/// <summary>
		/// Quit does nothing here, while Excel's Quit closes the running Excel application.
		/// </summary>
		public void Quit() { }
	}
	public interface Workbooks : IEnumerable
	{
		Workbook Add(object Template = null);
		Workbook Open(string Filename, object UpdateLinks = null, object ReadOnly = null, object Format = null, object Password = null, object WriteResPassword = null, object IgnoreReadOnlyRecommended = null, object Origin = null, object Delimiter = null, object Editable = null, object Notify = null, object Converter = null, object AddToMru = null, object Local = null, object CorruptLoad = null);
		int Count { get; }
	}
	public interface Workbook : _Workbook { }
	public interface _Workbook
	{
		Sheets Worksheets { get; }
		Sheets Sheets { get; }
		void Save();
		void SaveAs(object Filename = null, object FileFormat = null, object Password = null, object WriteResPassword = null, object ReadOnlyRecommended = null, object CreateBackup = null, XlSaveAsAccessMode AccessMode = XlSaveAsAccessMode.xlNoChange, object ConflictResolution = null, object AddToMru = null, object TextCodepage = null, object TextVisualLayout = null, object Local = null);
		void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null);
	}
	public interface Sheets : IEnumerable
	{
		dynamic this[object Index] { get; }
		int Count { get; }
		dynamic Add(object Before = null, object After = null, object Count = null, object Type = null);
	}
	public interface Worksheet
	{
		string Name { get; set; }
		Range Cells { get; }
		Range Columns { get; }
		Range Rows { get; }
		Range UsedRange { get; }
		Range get_Range(object Cell1, object Cell2 = null);
		Range Range { get; }
		void Delete();
	}
	public interface Range : IEnumerable
	{
		dynamic this[object RowIndex, object ColumnIndex = null] { get; set; }
		object Value2 { get; set; }
		dynamic Text { get; }
		object NumberFormat { get; set; }
		object ColumnWidth { get; set; }
		Range EntireColumn { get; }
		Range EntireRow { get; }
		Borders Borders { get; }
		Font Font { get; }
		object HorizontalAlignment { get; set; }
		object Insert(object Shift = null, object CopyOrigin = null);
		void Merge(object Across = null);
		object Delete(object Shift = null);
		Range Rows { get; }
		Range Columns { get; }
		int Count { get; }
		int Row { get; }
		int Column { get; }
		object AutoFit();
		object AutoFilter(object Field = null, object Criteria1 = null, XlAutoFilterOperator Operator = XlAutoFilterOperator.xlAnd, object Criteria2 = null, object VisibleDropDown = null);
	}
}

namespace Microsoft.Office.Interop.Excel
{
	public interface Borders
	{
		object LineStyle { get; set; }
		object Weight { get; set; }
		object Color { get; set; }
	}
	public interface Font
	{
		object Bold { get; set; }
		object Size { get; set; }
		object Color { get; set; }
		object Name { get; set; }
	}
}
