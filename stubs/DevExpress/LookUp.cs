// Stand-in for DevExpress.Xpf.Grid.LookUp (a LookUpEdit is a combo over its items, also in a grid cell) and the grid's cell/row element types that styles target: keep their values; draw only plain WPF.
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;

namespace DevExpress.Xpf.Grid.LookUp
{
	public class LookUpEdit : LookUpEditBase
	{
		public bool AutoPopulateColumns { get; set; } = true;
		public bool IsPopupAutoWidth { get; set; }
		public GridControl PopupContentControl => null;
	}
	public class LookUpEditSettings : LookUpEditSettingsBase
	{
		public bool AutoPopulateColumns { get; set; } = true;
		public bool IsPopupAutoWidth { get; set; }
		internal override BaseEdit CreateEditor() => FillLookUp(new LookUpEdit());
	}
}

namespace DevExpress.Xpf.Grid
{
	public class LightweightCellEditor : ContentControl
	{
		public GridCellData CellData => DataContext as GridCellData;
	}
	public class GridCellData
	{
		public object Value { get; set; }
		public GridColumn Column { get; set; }
		public object Row { get; set; }
		public RowData RowData { get; set; }
	}
	public class RowControl : ContentControl { }
	public class CellContentPresenter : ContentControl { }
}
