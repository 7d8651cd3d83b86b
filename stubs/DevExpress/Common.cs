// Stand-in for DevExpress.Data, DevExpress.Utils and the shared enums of the DevExpress controls.
namespace DevExpress.Data
{
	public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
	public enum SummaryItemType { Sum, Min, Max, Count, Average, Custom, None }
	public enum ColumnSortOrder { None, Ascending, Descending }
	public delegate void CustomSummaryEventHandler(object sender, CustomSummaryEventArgs e);
	public enum CustomSummaryProcess { Start, Calculate, Finalize }
	public class CustomSummaryEventArgs : System.EventArgs
	{
		public CustomSummaryEventArgs(object item, CustomSummaryProcess process, object fieldValue, int rowHandle)
		{ Item = item; SummaryProcess = process; FieldValue = fieldValue; RowHandle = rowHandle; }
		public object Item { get; }
		public CustomSummaryProcess SummaryProcess { get; set; }
		public object FieldValue { get; set; }
		public object TotalValue { get; set; }
		public bool TotalValueReady { get; set; }
		public int RowHandle { get; set; }
		/// <summary>
		/// IsTotalSummary is fixed at true and IsGroupSummary at false in this stub, while
		/// DevExpress sets them by whether a total or a group summary is being computed.
		/// </summary>
		public bool IsTotalSummary => true;
		public object Row { get; set; }
		public bool IsGroupSummary => false;
	}

}

namespace DevExpress.Utils
{
	public enum DefaultBoolean { True, False, Default }
}

namespace DevExpress.XtraGrid
{
	public enum ColumnSortMode { Default, Value, DisplayText, Custom }
}

namespace DevExpress.XtraEditors.Controls
{
	// An item of a checked list: the value it stands for and the text shown for it.
	public class CheckedListBoxItem
	{
		public CheckedListBoxItem(object value, string description) { Value = value; Description = description; }
		public object Value { get; set; }
		public string Description { get; set; }
		public override string ToString() => Description;
	}
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
	public enum ErrorType { None, Default, Information, Warning, Critical, User1, User2, User3, User4, User5, User6, User7, User8, User9 }
}

namespace DevExpress.Export
{
	public enum ExportType { Default, DataAware, WYSIWYG }
	public delegate void CustomizeCellEventHandler(CustomizeCellEventArgs e);
	public class CustomizeCellEventArgs
	{
		public string ColumnFieldName { get; set; }
		public object Value { get; set; }
		public bool Handled { get; set; }
		public int RowHandle { get; set; }
		public int DataSourceRowIndex { get; set; }
		public int DocumentRow { get; set; }
		public XlFormattingObject Formatting { get; set; } = new XlFormattingObject();
	}
	public class XlFormattingObject
	{
		public System.Drawing.Color BackColor { get; set; }
		public XlCellFont Font { get; set; } = new XlCellFont();
		public string NumberFormat { get; set; }
	}
	public class XlCellFont
	{
		public System.Drawing.Color Color { get; set; }
		public bool Bold { get; set; }
		public string Name { get; set; }
		public double Size { get; set; }
	}
}
