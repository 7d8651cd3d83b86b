// Stand-in for DevExpress.Data, DevExpress.Utils and the shared enums of the DevExpress controls.
namespace DevExpress.Data
{
	public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
	public enum SummaryItemType { Sum, Min, Max, Count, Average, Custom, None }
	public enum ColumnSortOrder { None, Ascending, Descending }
}

namespace DevExpress.Utils
{
	public enum DefaultBoolean { True, False, Default }
}

namespace DevExpress.XtraGrid
{
	public enum ColumnSortMode { Default, Value, DisplayText, Custom }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
	public enum ErrorType { None, Default, Information, Warning, Critical, User1, User2, User3, User4, User5, User6, User7, User8, User9 }
}
