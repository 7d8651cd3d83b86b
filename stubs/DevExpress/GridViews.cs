// Stand-in for DevExpress.Xpf.Grid views (TableView, TreeListView, CardView): keep the focused row and column of their grid and hold the plain WPF
// DataGrid that shows its rows and the total row under it (so key, mouse and focus events in the rows reach the view); the grid raises the view's
// editing, selection and paste events. A table view's ShowCheckBoxSelectorColumn shows a check column of the selected rows.
// A right-click on a table view is where its grid menu would open: it raises ShowGridMenu, and a handler that sets Handled keeps any menu shut.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Editors;

namespace DevExpress.Xpf.Grid
{
	public enum GridViewNavigationStyle { Row, Cell, None }
	public enum EditorShowMode { Default, MouseDown, MouseDownFocused, MouseUp, MouseUpFocused }
	public enum NewItemRowPosition { None, Top, Bottom }
	[Flags] public enum UseLightweightTemplates { None = 0, Row = 1, GroupRow = 2, TotalSummary = 4, All = 7 }
	public enum ShowUpdateRowButtons { None, OnCellEditorOpen, OnCellValueChange, OnCursor }
	public enum AutoWidthAlgorithm { Default, Fill, ProportionalResize }
	public enum ColumnFilterPopupMode { Default, List, Excel, ExcelSmart }
	public enum BorderStyle { None, Flat, Bevel }
	public enum TouchScrollType { Default, Kinetic, None }

	public abstract class DataViewBase : Control
	{
		static DataViewBase() { IsTabStopProperty.OverrideMetadata(typeof(DataViewBase), new FrameworkPropertyMetadata(false)); }
		UIElement host;
		internal void SetHost(UIElement element)
		{
			if (host != null) RemoveVisualChild(host);
			host = element;
			if (host != null) AddVisualChild(host);
			InvalidateMeasure();
		}
		protected override int VisualChildrenCount => host == null ? 0 : 1;
		protected override Visual GetVisualChild(int index) => host;
		protected override Size MeasureOverride(Size constraint) { if (host == null) return new Size(); host.Measure(constraint); return host.DesiredSize; }
		protected override Size ArrangeOverride(Size arrangeBounds) { host?.Arrange(new Rect(arrangeBounds)); return arrangeBounds; }
		protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e) { base.OnGotKeyboardFocus(e); if (e.NewFocus == this) DataControl?.FocusCell(); }

		protected static DependencyProperty Reg<T>(Type owner, string name, T def, PropertyChangedCallback cb = null) =>
			DependencyProperty.Register(name, typeof(T), owner, new FrameworkPropertyMetadata(def, cb));

		public static readonly DependencyProperty FocusedRowHandleProperty = Reg(typeof(DataViewBase), "FocusedRowHandle", DataControlBase.InvalidRowHandle, (d, e) => ((DataViewBase)d).OnFocusedRowHandleChanged((int)e.OldValue, (int)e.NewValue));
		public static readonly DependencyProperty AllowEditingProperty = Reg(typeof(DataViewBase), "AllowEditing", true);
		public static readonly DependencyProperty NavigationStyleProperty = Reg(typeof(DataViewBase), "NavigationStyle", GridViewNavigationStyle.Cell);
		public static readonly DependencyProperty ShowTotalSummaryProperty = Reg(typeof(DataViewBase), "ShowTotalSummary", false, (d, e) => ((DataViewBase)d).DataControl?.ShowChanges());
		public static readonly DependencyProperty ShowFixedTotalSummaryProperty = Reg(typeof(DataViewBase), "ShowFixedTotalSummary", false);
		public static readonly DependencyProperty ShowColumnHeadersProperty = Reg(typeof(DataViewBase), "ShowColumnHeaders", true);
		public static readonly DependencyProperty AllowSortingProperty = Reg(typeof(DataViewBase), "AllowSorting", true);
		public static readonly DependencyProperty AllowColumnFilteringProperty = Reg(typeof(DataViewBase), "AllowColumnFiltering", true);

		public DataControlBase DataControl { get; internal set; }
		// A move made in code first closes the open editor, so its value is committed on its own row, as in DevExpress (a handler of that
		// commit that focuses its row again changes nothing); an editor that cannot close (an invalid value) keeps the focus where it is.
		public int FocusedRowHandle { get => (int)GetValue(FocusedRowHandleProperty); set { if (value == FocusedRowHandle || DataControl?.CloseEditorForMove() != false) SetValue(FocusedRowHandleProperty, value); } }
		public bool AllowEditing { get => (bool)GetValue(AllowEditingProperty); set => SetValue(AllowEditingProperty, value); }
		public GridViewNavigationStyle NavigationStyle { get => (GridViewNavigationStyle)GetValue(NavigationStyleProperty); set => SetValue(NavigationStyleProperty, value); }
		public bool ShowTotalSummary { get => (bool)GetValue(ShowTotalSummaryProperty); set => SetValue(ShowTotalSummaryProperty, value); }
		public bool ShowFixedTotalSummary { get => (bool)GetValue(ShowFixedTotalSummaryProperty); set => SetValue(ShowFixedTotalSummaryProperty, value); }
		public bool ShowColumnHeaders { get => (bool)GetValue(ShowColumnHeadersProperty); set => SetValue(ShowColumnHeadersProperty, value); }
		public bool AllowSorting { get => (bool)GetValue(AllowSortingProperty); set => SetValue(AllowSortingProperty, value); }
		public bool AllowColumnFiltering { get => (bool)GetValue(AllowColumnFilteringProperty); set => SetValue(AllowColumnFilteringProperty, value); }
		public object FocusedRow => DataControl?.GetRow(FocusedRowHandle);
		public ColumnBase FocusedColumn { get => DataControl?.CurrentColumn; set { if (DataControl != null) DataControl.CurrentColumn = value; } }
		public EditorShowMode EditorShowMode { get; set; }
		public bool ShowFocusedRectangle { get; set; }
		public bool ShowSearchPanelMRUButton { get; set; }
		public bool AllowScrollAnimation { get; set; }
		public bool FadeSelectionOnLostFocus { get; set; }
		public bool EnableImmediatePosting { get; set; }
		public bool AllowColumnMoving { get; set; }
		public bool AllowFilterEditor { get; set; }
		public bool ShowValidationAttributeErrors { get; set; }
		public bool AllowCascadeUpdate { get; set; }
		public bool AllowPerPixelScrolling { get; set; }
		public UseLightweightTemplates UseLightweightTemplates { get; set; }
		public ObservableCollection<ColumnBase> ColumnChooserColumns { get; } = new ObservableCollection<ColumnBase>();

		// The editor of the cell being edited. ShowEditor opens the focused cell's; HideEditor drops it, CloseEditor and PostEditor commit it.
		public BaseEdit ActiveEditor => DataControl?.ActiveEditor;
		public bool IsEditing => ActiveEditor != null;
		public void ShowEditor() => DataControl?.OpenCurrentCell();
		/// <summary>
		/// The selectAll argument is ignored in this stub and the cell opens as with ShowEditor(),
		/// unlike DevExpress, where true selects all of the editor's text.
		/// </summary>
		public void ShowEditor(bool selectAll) => DataControl?.OpenCurrentCell();
		public void HideEditor() => DataControl?.HideEditor();
		public void CloseEditor() => DataControl?.CloseEditor();
		/// <summary>
		/// PostEditor closes the editor here, just as CloseEditor does, unlike DevExpress, where
		/// PostEditor saves the value and leaves the editor open.
		/// </summary>
		public void PostEditor() => DataControl?.CloseEditor();
		public bool CommitEditing() => DataControl?.CommitEditing() ?? true;
		/// <summary>
		/// The forceCommit argument is ignored in this stub, and the call commits just as
		/// CommitEditing() does.
		/// </summary>
		public bool CommitEditing(bool forceCommit) => CommitEditing();
		/// <summary>
		/// CancelRowEdit does nothing in this stub, unlike DevExpress, which drops the edits
		/// pending on the focused row.
		/// </summary>
		public void CancelRowEdit() { }

		// The events the view raises carry their routed event, as the grid's do; handlers are still the CLR events' own.
		static RoutedEvent Routed<T>(string name) => EventManager.RegisterRoutedEvent(name, RoutingStrategy.Direct, typeof(T), typeof(DataViewBase));
		public static readonly RoutedEvent CellValueChangedEvent = Routed<CellValueChangedEventHandler>("CellValueChanged");
		public static readonly RoutedEvent CellValueChangingEvent = Routed<CellValueChangedEventHandler>("CellValueChanging");
		public static readonly RoutedEvent ShowingEditorEvent = Routed<ShowingEditorEventHandler>("ShowingEditor");
		public static readonly RoutedEvent ShownEditorEvent = Routed<EditorEventHandler>("ShownEditor");
		public static readonly RoutedEvent HiddenEditorEvent = Routed<EditorEventHandler>("HiddenEditor");
		public static readonly RoutedEvent RowDoubleClickEvent = Routed<RowDoubleClickEventHandler>("RowDoubleClick");
		public static readonly RoutedEvent FocusedRowChangedEvent = Routed<FocusedRowChangedEventHandler>("FocusedRowChanged");
		public static readonly RoutedEvent FocusedRowHandleChangedEvent = Routed<FocusedRowHandleChangedEventHandler>("FocusedRowHandleChanged");
		public static readonly RoutedEvent FocusedColumnChangedEvent = Routed<FocusedColumnChangedEventHandler>("FocusedColumnChanged");
		public static readonly RoutedEvent SelectionChangedEvent = Routed<GridSelectionChangedEventHandler>("SelectionChanged");
		public static readonly RoutedEvent PastingFromClipboardEvent = Routed<PastingFromClipboardEventHandler>("PastingFromClipboard");
		public event CellValueChangedEventHandler CellValueChanged;
		public event CellValueChangedEventHandler CellValueChanging;
		public event ShowingEditorEventHandler ShowingEditor;
		public event EditorEventHandler ShownEditor;
		public event EditorEventHandler HiddenEditor;
		public event RowDoubleClickEventHandler RowDoubleClick;
		public event FocusedRowChangedEventHandler FocusedRowChanged;
		public event FocusedRowHandleChangedEventHandler FocusedRowHandleChanged;
		public event FocusedColumnChangedEventHandler FocusedColumnChanged;
		public event GridSelectionChangedEventHandler SelectionChanged;
		public event ColumnHeaderClickEventHandler ColumnHeaderClick;
		public event GridRowValidationEventHandler ValidateRow;
		public event InvalidRowExceptionEventHandler InvalidRowException;
		public event CopyingToClipboardEventHandler CopyingToClipboard;
		public event PastingFromClipboardEventHandler PastingFromClipboard;
		public event HiddenColumnChooserEventHandler HiddenColumnChooser;

		// Whether editor or cell-value handlers hang on the view (MjDataGrid's VIEW style leaves such a grid editable).
		internal bool HandlesEditing => ShowingEditor != null || ShownEditor != null || CellValueChanging != null || CellValueChanged != null;
		internal virtual bool RaiseShowingEditor(int rowHandle, ColumnBase column, object value)
		{
			var e = new ShowingEditorEventArgs(this, rowHandle, column, value) { RoutedEvent = ShowingEditorEvent };
			ShowingEditor?.Invoke(this, e);
			return !e.Cancel;
		}
		internal void RaiseShownEditor(EditorEventArgs e) { e.RoutedEvent = ShownEditorEvent; ShownEditor?.Invoke(this, e); }
		internal void RaiseHiddenEditor(EditorEventArgs e) { e.RoutedEvent = HiddenEditorEvent; HiddenEditor?.Invoke(this, e); }
		internal void RaiseCellValueChanging(CellValueChangedEventArgs e) { e.RoutedEvent = CellValueChangingEvent; CellValueChanging?.Invoke(this, e); }
		internal virtual void RaiseCellValueChanged(CellValueChangedEventArgs e) { e.RoutedEvent = CellValueChangedEvent; CellValueChanged?.Invoke(this, e); }
		internal void RaiseRowDoubleClick(RowDoubleClickEventArgs e) { e.RoutedEvent = RowDoubleClickEvent; RowDoubleClick?.Invoke(this, e); }
		internal void RaiseFocusedColumnChanged(ColumnBase oldColumn, ColumnBase newColumn) => FocusedColumnChanged?.Invoke(this, new FocusedColumnChangedEventArgs(oldColumn, newColumn) { RoutedEvent = FocusedColumnChangedEvent });
		internal void RaiseSelectionChanged(GridSelectionChangedEventArgs e) { e.RoutedEvent = SelectionChangedEvent; SelectionChanged?.Invoke(this, e); }
		internal void RaisePastingFromClipboard(PastingFromClipboardEventArgs e) { e.RoutedEvent = PastingFromClipboardEvent; PastingFromClipboard?.Invoke(this, e); }

		void OnFocusedRowHandleChanged(int oldHandle, int newHandle)
		{
			var grid = DataControl;
			object oldRow = grid?.CurrentItem;
			grid?.SyncFocus();
			FocusedRowHandleChanged?.Invoke(this, new FocusedRowHandleChangedEventArgs(new RowData { RowHandle = new RowHandle(newHandle), Row = grid?.GetRow(newHandle) }) { RoutedEvent = FocusedRowHandleChangedEvent });
			FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(this, oldRow, grid?.GetRow(newHandle)) { RoutedEvent = FocusedRowChangedEvent });
		}

		public void MoveNextRow() { if (DataControl != null && FocusedRowHandle < DataControl.VisibleRowCount - 1) FocusedRowHandle++; }
		public void MovePrevRow() { if (FocusedRowHandle > 0) FocusedRowHandle--; }
		public void MoveFirstRow() { if (DataControl?.VisibleRowCount > 0) FocusedRowHandle = 0; }
		public void MoveLastRow() { if (DataControl?.VisibleRowCount > 0) FocusedRowHandle = DataControl.VisibleRowCount - 1; }
		public void MoveFocusedRow(int visibleIndex) { if (DataControl != null && DataControl.IsValidRowHandle(visibleIndex)) FocusedRowHandle = visibleIndex; }
		public bool IsRowSelected(int rowHandle) => DataControl != null && DataControl.GetSelectedRowHandles().Contains(rowHandle);
		public void SelectRow(int rowHandle) => DataControl?.SelectItem(rowHandle);
		public void UnselectRow(int rowHandle) => DataControl?.UnselectItem(rowHandle);
		/// <summary>
		/// Neither ScrollIntoView overload scrolls in this stub, unlike DevExpress, which scrolls
		/// the grid until the given row is visible.
		/// </summary>
		public void ScrollIntoView(int rowHandle) { }
		/// <summary>
		/// BestFitColumns leaves every column width as it is in this stub, unlike DevExpress, which
		/// sizes the columns to fit their content.
		/// </summary>
		public void BestFitColumns() { }
		public void ExpandAllGroups() => (DataControl as GridControl)?.ExpandAllGroups();
		public void CollapseAllGroups() => (DataControl as GridControl)?.CollapseAllGroups();
		public void ClearSorting() => (DataControl as GridControl)?.ClearSorting();
		public void ClearGrouping() => (DataControl as GridControl)?.ClearGrouping();
		public void SortGroupBy(string fieldName) => (DataControl as GridControl)?.GroupBy(fieldName);
		public void SortGroupBy(GridColumn column) => (DataControl as GridControl)?.GroupBy(column);
		public bool ShowColumnFooters { get; set; }
		public bool IsColumnMenuEnabled { get; set; } = true;
		public ObservableCollection<FormatConditionBase> FormatConditions { get; } = new ObservableCollection<FormatConditionBase>();
		public ObservableCollection<Bars.IControllerAction> RowCellMenuCustomizations { get; } = new ObservableCollection<Bars.IControllerAction>();
		public RowData FocusedRowData => new RowData { RowHandle = new RowHandle(FocusedRowHandle), Row = FocusedRow };
		/// <summary>
		/// This always gives null in this stub, unlike DevExpress, which returns the element of the
		/// cell when that row is shown.
		/// </summary>
		public FrameworkElement GetCellElementByRowHandleAndColumn(int rowHandle, ColumnBase column) => null;
		public System.Collections.Generic.IList<GridColumn> VisibleColumns => (DataControl as GridControl)?.OrderedColumns().Where(c => c.Visible).ToList() ?? new System.Collections.Generic.List<GridColumn>();
		// Cell moves follow the visible column order of the grid.
		public void MoveNextCell()
		{
			var cols = VisibleColumns;
			int i = cols.IndexOf(FocusedColumn as GridColumn);
			if (i >= 0 && i < cols.Count - 1) FocusedColumn = cols[i + 1];
			else if (cols.Count > 0 && DataControl.VisibleRowCount > FocusedRowHandle + 1) { FocusedRowHandle++; FocusedColumn = cols[0]; }
		}
		public void MovePrevCell()
		{
			var cols = VisibleColumns;
			int i = cols.IndexOf(FocusedColumn as GridColumn);
			if (i > 0) FocusedColumn = cols[i - 1];
			else if (cols.Count > 0 && FocusedRowHandle > 0) { FocusedRowHandle--; FocusedColumn = cols[cols.Count - 1]; }
		}
		public void ScrollIntoView(object row) { }
		public bool IsFocusedView => IsKeyboardFocusWithin;
		public bool ActualShowSearchPanel { get; internal set; }
		public DataTemplate ColumnHeaderTemplate { get; set; }
	}

	public abstract class GridDataViewBase : DataViewBase
	{
		public static readonly DependencyProperty ShowGroupPanelProperty = Reg(typeof(GridDataViewBase), "ShowGroupPanel", true);
		public bool ShowGroupPanel { get => (bool)GetValue(ShowGroupPanelProperty); set => SetValue(ShowGroupPanelProperty, value); }
		public GridControl Grid => DataControl as GridControl;
		public bool AllowGrouping { get; set; }
		public bool ShowGroupedColumns { get; set; }
		public bool ShowGroupFooters { get; set; }
		public bool AllowFixedGroups { get; set; }

	}

	public class GridViewBase : GridDataViewBase { }

	public class TableView : GridViewBase
	{
		public static readonly DependencyProperty AutoWidthProperty = Reg(typeof(TableView), "AutoWidth", false);
		public static readonly DependencyProperty ShowIndicatorProperty = Reg(typeof(TableView), "ShowIndicator", true);
		public static readonly DependencyProperty ShowHorizontalLinesProperty = Reg(typeof(TableView), "ShowHorizontalLines", true);
		public static readonly DependencyProperty ShowVerticalLinesProperty = Reg(typeof(TableView), "ShowVerticalLines", true);
		public static readonly DependencyProperty AllowCellMergeProperty = Reg(typeof(TableView), "AllowCellMerge", false);
		public static readonly DependencyProperty ShowCheckBoxSelectorColumnProperty = Reg(typeof(TableView), "ShowCheckBoxSelectorColumn", false, (d, e) => ((TableView)d).DataControl?.ShowColumns());
		public static readonly DependencyProperty RowStyleProperty = Reg<Style>(typeof(TableView), "RowStyle", null);
		public static readonly DependencyProperty CellStyleProperty = Reg<Style>(typeof(TableView), "CellStyle", null);
		public static readonly DependencyProperty ShowAutoFilterRowProperty = Reg(typeof(TableView), "ShowAutoFilterRow", false);
		public bool AutoWidth { get => (bool)GetValue(AutoWidthProperty); set => SetValue(AutoWidthProperty, value); }
		public bool ShowIndicator { get => (bool)GetValue(ShowIndicatorProperty); set => SetValue(ShowIndicatorProperty, value); }
		public bool ShowHorizontalLines { get => (bool)GetValue(ShowHorizontalLinesProperty); set => SetValue(ShowHorizontalLinesProperty, value); }
		public bool ShowVerticalLines { get => (bool)GetValue(ShowVerticalLinesProperty); set => SetValue(ShowVerticalLinesProperty, value); }
		public bool AllowCellMerge { get => (bool)GetValue(AllowCellMergeProperty); set => SetValue(AllowCellMergeProperty, value); }
		public bool ShowCheckBoxSelectorColumn { get => (bool)GetValue(ShowCheckBoxSelectorColumnProperty); set => SetValue(ShowCheckBoxSelectorColumnProperty, value); }
		public Style RowStyle { get => (Style)GetValue(RowStyleProperty); set => SetValue(RowStyleProperty, value); }
		public Style CellStyle { get => (Style)GetValue(CellStyleProperty); set => SetValue(CellStyleProperty, value); }
		public bool ShowAutoFilterRow { get => (bool)GetValue(ShowAutoFilterRowProperty); set => SetValue(ShowAutoFilterRowProperty, value); }
		internal MultiSelectMode? multiSelectMode;
		public MultiSelectMode MultiSelectMode { get => DataControl?.SelectionMode ?? multiSelectMode ?? MultiSelectMode.None; set { multiSelectMode = value; if (DataControl != null) DataControl.SelectionMode = value; } }
		public NewItemRowPosition NewItemRowPosition { get; set; }
		// Enter, after committing a cell, moves to the next cell.
		public bool EnterMoveNextColumn { get; set; }
		public bool ShowBandsPanel { get; set; }
		public bool AllowBandMoving { get; set; }
		public bool AllowBandResizing { get; set; }
		public bool AllowBandMultiRowMove { get; set; }
		public bool AllowChangeColumnParent { get; set; }
		public bool AllowBestFit { get; set; }
		public bool AllowResizing { get; set; }
		public bool AllowColumnMenu { get; set; }
		public bool AllowMoveColumnToDropArea { get; set; }
		public bool AllowHorizontalScrollingVirtualization { get; set; }
		public ShowUpdateRowButtons ShowUpdateRowButtons { get; set; }
		public static readonly RoutedEvent ShowGridMenuEvent = EventManager.RegisterRoutedEvent("ShowGridMenu", RoutingStrategy.Direct, typeof(GridMenuEventHandler), typeof(TableView));
		public event GridMenuEventHandler ShowGridMenu;
		protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
		{
			base.OnMouseRightButtonUp(e);
			var args = new GridMenuEventArgs { RoutedEvent = ShowGridMenuEvent };
			ShowGridMenu?.Invoke(this, args);
			if (args.Handled) e.Handled = true;
		}
		public bool PrintAutoWidth { get; set; }
		public double IndicatorWidth { get; set; }
		public double MinRowHeight { get; set; }
		public double FixedLineWidth { get; set; }
		public double ColumnsHeaderHeight { get; set; }
		public double TotalSummaryHeight { get; set; }
		public NewItemRowPosition AddNewRowPosition { get; set; }
		public VerticalAlignment AddNewRowAlignment { get; set; }
		public AutoWidthAlgorithm AutoWidthAlgorithm { get; set; }
		public ColumnFilterPopupMode ColumnFilterPopupMode { get; set; }
		public bool FocusCellOnTab { get; set; }
		public bool FocusedRowNavigation { get; set; }
		public System.Windows.Media.Brush OverlayRowForeground { get; set; }
		public double RowAnimationDuration { get; set; }
		public bool ShowBorder { get; set; } = true;
		public bool ShowCheckboxSelectorColumn { get => ShowCheckBoxSelectorColumn; set => ShowCheckBoxSelectorColumn = value; }
		public bool TotalSummaryHorizontalLinesVisible { get; set; }
		public BorderStyle TotalSummaryPanelBorderStyle { get; set; }
		public VerticalAlignment TotalSummaryVerticalContentAlignment { get; set; }
		public TouchScrollType TouchScrollType { get; set; }
		public Brush AlternateRowBackground { get; set; }
		public double CheckBoxSelectorColumnWidth { get; set; }
		public bool RetainSelectionOnClickOutsideCheckBoxSelector { get; set; }
		public bool ShowCheckBoxSelectorInGroupRow { get; set; }
		public bool ShowSelectionRectangle { get; set; }
		/// <summary>
		/// Here each selected row gives one cell, in the focused column, unlike DevExpress, where
		/// the list holds the cells that are actually selected.
		/// </summary>
		public System.Collections.Generic.IList<GridCell> GetSelectedCells() => DataControl == null ? new System.Collections.Generic.List<GridCell>() : DataControl.GetSelectedRowHandles().Select(h => new GridCell(h, FocusedColumn)).ToList();
		/// <summary>
		/// None of the export methods writes a file in this stub, unlike DevExpress, whose
		/// TableView exports write the grid's data to the given path.
		/// </summary>
		public void ExportToXlsx(string path) { }
		public void ExportToXlsx(string path, DevExpress.XtraPrinting.XlsxExportOptions options) { }
		public void ExportToXls(string path) { }
		public void ExportToXls(string path, DevExpress.XtraPrinting.XlsExportOptions options) { }
		public void ExportToPdf(string path) { }
		public void ExportToCsv(string path) { }
		public event CellMergeEventHandler CellMerge;
		public void AddFormatCondition(FormatConditionBase condition) => FormatConditions.Add(condition);
		// The row and cell under an element (or a point of the view).
		public TableViewHitInfo CalcHitInfo(DependencyObject d) => DataControl?.HitInfo(d) ?? new TableViewHitInfo(DataControlBase.InvalidRowHandle, null);
		public TableViewHitInfo CalcHitInfo(Point p) => CalcHitInfo(VisualTreeHelper.HitTest(this, p)?.VisualHit);
	}

	public class CardView : GridViewBase
	{
		public double FixedSize { get; set; }
		public System.Windows.Data.BindingBase CardHeaderBinding { get; set; }
		public DataTemplate CardHeaderTemplate { get; set; }
		readonly System.Collections.Generic.HashSet<int> collapsed = new System.Collections.Generic.HashSet<int>();
		public void CollapseCard(int rowHandle) => collapsed.Add(rowHandle);
		public void ExpandCard(int rowHandle) => collapsed.Remove(rowHandle);
		public bool IsCardExpanded(int rowHandle) => !collapsed.Contains(rowHandle);
	}

	public abstract class GridViewHitInfoBase
	{
		protected GridViewHitInfoBase(int rowHandle, ColumnBase column) { RowHandle = rowHandle; Column = column; }
		public int RowHandle { get; }
		public ColumnBase Column { get; }
		public bool InRow => RowHandle != DataControlBase.InvalidRowHandle;
		public bool InRowCell => InRow && Column != null;
		/// <summary>
		/// This is always false in this stub, unlike DevExpress, where it is true when the hit lies
		/// on a column header.
		/// </summary>
		public bool InColumnHeader => false;
	}
	public class TableViewHitInfo : GridViewHitInfoBase
	{
		public TableViewHitInfo(int rowHandle, ColumnBase column) : base(rowHandle, column) { }
	}

	public class GridCell
	{
		public GridCell(int rowHandle, ColumnBase column) { RowHandle = rowHandle; Column = column; }
		public int RowHandle { get; }
		public ColumnBase Column { get; }
		public string Property => Column?.FieldName;
		public object Value => (Column?.OwnerControl)?.GetCellValue(RowHandle, Column);
	}
	public class RowHandle
	{
		public RowHandle(int value) { Value = value; }
		public int Value { get; }
	}
	public class RowData : ContentControl
	{
		public RowHandle RowHandle { get; set; }
		public object Row { get; set; }
	}

	// The view's commands; the stand-in draws no search panel, it only records that it was asked for.
	public class TableViewCommands
	{
		public TableViewCommands(TableView view) { ShowSearchPanel = new Command(() => view.ActualShowSearchPanel = true); }
		public ICommand ShowSearchPanel { get; }
		class Command : ICommand
		{
			readonly Action run;
			public Command(Action run) { this.run = run; }
			public event EventHandler CanExecuteChanged { add { } remove { } }
			public bool CanExecute(object parameter) => true;
			public void Execute(object parameter) => run();
		}
	}
}
