// Stand-in for DevExpress.Utils.Localization: a localizer keeps a string table per id and the active localizer per id kind.
using System.Collections.Generic;

namespace DevExpress.Utils.Localization
{
	public abstract class XtraLocalizer<T> where T : struct
	{
		readonly Dictionary<T, string> table = new Dictionary<T, string>();
		/// <summary>
		/// Active stays null until it is set in this stub, unlike DevExpress, where it starts as
		/// the built-in localizer.
		/// </summary>
		public static XtraLocalizer<T> Active { get; set; }
		protected XtraLocalizer() { PopulateStringTable(); }
		protected virtual void PopulateStringTable() { }
		protected void AddString(T id, string value) => table[id] = value;
		public virtual string GetLocalizedString(T id) => table.TryGetValue(id, out var s) ? s : id.ToString();
	}
	public abstract class DXLocalizer<T> : XtraLocalizer<T> where T : struct { }
}

namespace DevExpress.Xpf.Grid
{
	public enum GridControlStringId { GridGroupPanelText, ColumnChooserCaption, MenuColumnSortAscending, MenuColumnSortDescending, MenuColumnClearSorting, MenuColumnShowColumnChooser, MenuColumnBestFit }
	public class GridControlLocalizer : DevExpress.Utils.Localization.DXLocalizer<GridControlStringId> { }
}
namespace DevExpress.Xpf.Docking.Base
{
	public class DockingLocalizer : DevExpress.Utils.Localization.DXLocalizer<DockingStringId> { }
}
namespace DevExpress.Xpf.Printing
{
	public enum PrintingStringId { Print, PrintDirect, PageSetup, Zoom, ExportFile }
	public class PrintingLocalizer : DevExpress.Utils.Localization.DXLocalizer<PrintingStringId> { }
}
