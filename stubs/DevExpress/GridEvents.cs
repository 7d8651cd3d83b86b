// Stand-in for DevExpress.Xpf.Grid event arguments and handlers: carry the rows, columns and values they are raised with.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using DevExpress.Data;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.Xpf.Editors;

namespace DevExpress.Xpf.Grid
{
	public delegate void CurrentItemChangedEventHandler(object sender, CurrentItemChangedEventArgs e);
	public delegate void SelectedItemChangedEventHandler(object sender, SelectedItemChangedEventArgs e);
	public delegate void GridSelectionChangedEventHandler(object sender, GridSelectionChangedEventArgs e);
	public delegate void CurrentColumnChangedEventHandler(object sender, CurrentColumnChangedEventArgs e);
	public delegate void GridColumnDataEventHandler(object sender, GridColumnDataEventArgs e);
	public delegate void CustomColumnSortEventHandler(object sender, CustomColumnSortEventArgs e);
	public delegate void RowFilterEventHandler(object sender, RowFilterEventArgs e);
	public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);
	public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);
	public delegate void ShowingEditorEventHandler(object sender, ShowingEditorEventArgs e);
	public delegate void EditorEventHandler(object sender, EditorEventArgs e);
	public delegate void RowDoubleClickEventHandler(object sender, RowDoubleClickEventArgs e);
	public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);
	public delegate void FocusedRowHandleChangedEventHandler(object sender, FocusedRowHandleChangedEventArgs e);
	public delegate void FocusedColumnChangedEventHandler(object sender, FocusedColumnChangedEventArgs e);
	public delegate void GridCellValidationEventHandler(object sender, GridCellValidationEventArgs e);
	public delegate void GridRowValidationEventHandler(object sender, GridRowValidationEventArgs e);
	public delegate void InvalidRowExceptionEventHandler(object sender, InvalidRowExceptionEventArgs e);
	public delegate void ColumnHeaderClickEventHandler(object sender, ColumnHeaderClickEventArgs e);
	public delegate void CellMergeEventHandler(object sender, CellMergeEventArgs e);
	public delegate void CopyingToClipboardEventHandler(object sender, CopyingToClipboardEventArgs e);
	public delegate void PastingFromClipboardEventHandler(object sender, PastingFromClipboardEventArgs e);
	public delegate void HiddenColumnChooserEventHandler(object sender, RoutedEventArgs e);

	public class CurrentItemChangedEventArgs : RoutedEventArgs
	{
		public CurrentItemChangedEventArgs(object source, object oldItem, object newItem) : base(null, source) { OldItem = oldItem; NewItem = newItem; }
		public object OldItem { get; }
		public object NewItem { get; }
	}
	public class SelectedItemChangedEventArgs : RoutedEventArgs
	{
		public SelectedItemChangedEventArgs(DataControlBase source, object oldItem, object newItem) : base(null, source) { OldItem = oldItem; NewItem = newItem; }
		public object OldItem { get; }
		public object NewItem { get; }
		// The grid whose selected item changed (callers count its SelectedItems).
		public new DataControlBase Source => (DataControlBase)base.Source;
	}
	public class GridSelectionChangedEventArgs : RoutedEventArgs
	{
		public GridSelectionChangedEventArgs(DataViewBase source, CollectionChangeAction action, int controllerRow) : base(null, source) { Action = action; ControllerRow = controllerRow; }
		public CollectionChangeAction Action { get; }
		public int ControllerRow { get; }
		public new DataViewBase Source => (DataViewBase)base.Source;
	}
	public class CurrentColumnChangedEventArgs : RoutedEventArgs
	{
		public CurrentColumnChangedEventArgs(object source, ColumnBase oldColumn, ColumnBase newColumn) : base(null, source) { OldColumn = oldColumn; NewColumn = newColumn; }
		public ColumnBase OldColumn { get; }
		public ColumnBase NewColumn { get; }
	}

	public class GridColumnDataEventArgs : EventArgs
	{
		readonly object row;
		public GridColumnDataEventArgs(GridColumn column, int listSourceRowIndex, object row, object value, bool isGetData)
		{ Column = column; ListSourceRowIndex = listSourceRowIndex; this.row = row; Value = value; IsGetData = isGetData; }
		public GridColumn Column { get; }
		public int ListSourceRowIndex { get; }
		public object Value { get; set; }
		public bool IsGetData { get; }
		public bool IsSetData => !IsGetData;
		public object GetListSourceFieldValue(string fieldName) => GridControl.RowValue(row, fieldName);
		public object GetListSourceFieldValue(int listSourceRowIndex, string fieldName) => GridControl.RowValue(((GridControl)Column.OwnerControl).GetRowByListIndex(listSourceRowIndex), fieldName);
	}
	public class CustomColumnSortEventArgs : EventArgs
	{
		public GridColumn Column { get; set; }
		public object Value1 { get; set; }
		public object Value2 { get; set; }
		public int ListSourceRowIndex1 { get; set; }
		public int ListSourceRowIndex2 { get; set; }
		public ColumnSortOrder SortOrder { get; set; }
		public int Result { get; set; }
		public bool Handled { get; set; }
	}
	public class RowFilterEventArgs : EventArgs
	{
		public int ListSourceRowIndex { get; set; }
		public bool Visible { get; set; } = true;
		public bool Handled { get; set; }
	}
	public class CustomColumnDisplayTextEventArgs : EventArgs
	{
		public object Row { get; set; }
		public GridColumn Column { get; set; }
		public object Value { get; set; }
		public string DisplayText { get; set; }
		public int RowHandle { get; set; }
		public int ListSourceIndex { get; set; }
		public bool ShowAsNullText { get; set; }
	}

	public class RowEventArgs : RoutedEventArgs
	{
		public RowEventArgs(DataViewBase view, int rowHandle) : base(null, view) { RowHandle = rowHandle; Row = view?.DataControl?.GetRow(rowHandle); }
		public int RowHandle { get; }
		public object Row { get; }
		public DataViewBase View => (DataViewBase)Source;
	}
	public class CellValueEventArgs : RowEventArgs
	{
		public CellValueEventArgs(DataViewBase view, int rowHandle, ColumnBase column, object value) : base(view, rowHandle) { Column = column as GridColumn; Value = value; }
		public GridColumn Column { get; }
		public object Value { get; set; }
		public object CellValue => Value;
		public GridCell Cell => new GridCell(RowHandle, Column);
	}
	public class CellValueChangedEventArgs : CellValueEventArgs
	{
		public CellValueChangedEventArgs(DataViewBase view, int rowHandle, ColumnBase column, object value, object oldValue) : base(view, rowHandle, column, value) { OldValue = oldValue; }
		public object OldValue { get; }
	}
	public class ShowingEditorEventArgs : CellValueEventArgs
	{
		public ShowingEditorEventArgs(DataViewBase view, int rowHandle, ColumnBase column, object value) : base(view, rowHandle, column, value) { }
		public bool Cancel { get; set; }
	}
	public class EditorEventArgs : CellValueEventArgs
	{
		public EditorEventArgs(DataViewBase view, int rowHandle, ColumnBase column, object value, BaseEdit editor) : base(view, rowHandle, column, value) { Editor = editor; }
		public BaseEdit Editor { get; }
	}
	public class GridRowValidationEventArgs : ValidationEventArgs
	{
		// The view is the source from the start (WPF lets Source be set afterwards only on arguments that already carry their routed event).
		public GridRowValidationEventArgs(DataViewBase view, int rowHandle, object value) : base(view, value, System.Globalization.CultureInfo.CurrentCulture)
		{ RowHandle = rowHandle; Row = view?.DataControl?.GetRow(rowHandle); }
		public int RowHandle { get; }
		public object Row { get; }
		public DataViewBase View => (DataViewBase)Source;
	}
	public class GridCellValidationEventArgs : GridRowValidationEventArgs
	{
		public GridCellValidationEventArgs(DataViewBase view, int rowHandle, ColumnBase column, object value) : base(view, rowHandle, value) { Column = column as GridColumn; }
		public GridColumn Column { get; }
		public object CellValue => Value;
		public GridCell Cell => new GridCell(RowHandle, Column);
	}
	public enum ExceptionMode { DisplayError, ThrowException, NoAction, Ignore }
	public class InvalidRowExceptionEventArgs : RoutedEventArgs
	{
		public int RowHandle { get; set; }
		public string ErrorText { get; set; }
		public string WindowCaption { get; set; }
		public ExceptionMode ExceptionMode { get; set; }
		public Exception Exception { get; set; }
	}

	public class RowDoubleClickEventArgs : RoutedEventArgs
	{
		public RowDoubleClickEventArgs(TableViewHitInfo hitInfo, MouseButton changedButton, DataViewBase source) : base(null, source) { HitInfo = hitInfo; ChangedButton = changedButton; }
		public TableViewHitInfo HitInfo { get; }
		public MouseButton ChangedButton { get; }
		// The view whose row was double-clicked.
		public new DataViewBase Source => (DataViewBase)base.Source;
	}
	public class FocusedRowChangedEventArgs : RoutedEventArgs
	{
		public FocusedRowChangedEventArgs(DataViewBase view, object oldRow, object newRow) : base(null, view) { OldRow = oldRow; NewRow = newRow; }
		public object OldRow { get; }
		public object NewRow { get; }
	}
	public class FocusedRowHandleChangedEventArgs : RoutedEventArgs
	{
		public FocusedRowHandleChangedEventArgs(RowData rowData) { RowData = rowData; }
		public RowData RowData { get; }
	}
	public class FocusedColumnChangedEventArgs : RoutedEventArgs
	{
		public FocusedColumnChangedEventArgs(ColumnBase oldColumn, ColumnBase newColumn) { OldColumn = oldColumn; NewColumn = newColumn; }
		public ColumnBase OldColumn { get; }
		public ColumnBase NewColumn { get; }
	}
	public class ColumnHeaderClickEventArgs : RoutedEventArgs
	{
		public ColumnHeaderClickEventArgs(ColumnBase column) { Column = column; }
		public ColumnBase Column { get; }
		public bool AllowSorting { get; set; } = true;
		public bool IsShift { get; set; }
		public bool IsCtrl { get; set; }
	}
	public class CellMergeEventArgs : EventArgs
	{
		public GridColumn Column { get; set; }
		public int RowHandle1 { get; set; }
		public int RowHandle2 { get; set; }
		public object CellValue1 { get; set; }
		public object CellValue2 { get; set; }
		public bool Merge { get; set; }
		public bool Handled { get; set; }
	}
	public class CopyingToClipboardEventArgs : RoutedEventArgs
	{
		public int[] RowHandles { get; set; }
		public bool Handled { get; set; }
	}
	public class PastingFromClipboardEventArgs : RoutedEventArgs
	{
		public bool Handled { get; set; }
	}
	public class GridMenuEventArgs : RoutedEventArgs { }
	public delegate void GridMenuEventHandler(object sender, GridMenuEventArgs e);
}
