// Stand-in for DevExpress.Xpf.Grid (GridControl and its rows): keeps items, columns, focus and selection; shows its rows in a plain WPF DataGrid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using DevExpress.Data;

namespace DevExpress.Xpf.Grid
{
	public enum MultiSelectMode { None, Row, Cell, MultipleRow, MultipleCell }
	public enum AutoGenerateColumnsMode { None, AddNew, KeepOld, RemoveOld }

	public abstract class DataControlBase : Control
	{
		public const int InvalidRowHandle = int.MinValue;
		public const int NewItemRowHandle = -2147483647;
		public const int AutoFilterRowHandle = -2147483646;

		static DependencyProperty Reg<T>(string name, T def, PropertyChangedCallback cb = null, bool twoWay = false) =>
			DependencyProperty.Register(name, typeof(T), typeof(DataControlBase), new FrameworkPropertyMetadata(def, twoWay ? FrameworkPropertyMetadataOptions.BindsTwoWayByDefault : 0, cb));

		public static readonly DependencyProperty ItemsSourceProperty = Reg<object>("ItemsSource", null, (d, e) => ((DataControlBase)d).ResetRows());
		public static readonly DependencyProperty CurrentItemProperty = Reg<object>("CurrentItem", null, (d, e) => ((DataControlBase)d).OnCurrentItemChanged(e.OldValue, e.NewValue), true);
		public static readonly DependencyProperty SelectedItemProperty = Reg<object>("SelectedItem", null, (d, e) => ((DataControlBase)d).OnSelectedItemChanged(e.OldValue, e.NewValue), true);
		public static readonly DependencyProperty SelectedItemsProperty = Reg<IList>("SelectedItems", null);
		public static readonly DependencyProperty SelectionModeProperty = Reg("SelectionMode", MultiSelectMode.None);
		public static readonly DependencyProperty CurrentColumnProperty = Reg<ColumnBase>("CurrentColumn", null, (d, e) => ((DataControlBase)d).CurrentColumnChanged?.Invoke(d, new CurrentColumnChangedEventArgs(d, (ColumnBase)e.OldValue, (ColumnBase)e.NewValue)), true);
		public static readonly DependencyProperty ViewProperty = Reg<DataViewBase>("View", null, (d, e) => ((DataControlBase)d).OnViewChanged((DataViewBase)e.OldValue, (DataViewBase)e.NewValue));
		public static readonly DependencyProperty FilterStringProperty = Reg("FilterString", "");
		public static readonly DependencyProperty ShowLoadingPanelProperty = Reg("ShowLoadingPanel", false);
		public static readonly DependencyProperty ShowBorderProperty = Reg("ShowBorder", true);

		// What shows: one plain WPF DataGrid of the rows (read-only, unsorted), a text column per visible column; its selected row is the focused row.
		readonly DataGrid table = new DataGrid { AutoGenerateColumns = false, IsReadOnly = true, CanUserSortColumns = false, SelectionMode = DataGridSelectionMode.Single, IsSynchronizedWithCurrentItem = false };
		bool showingFocus, columnsShown;

		protected DataControlBase()
		{
			SelectedItems = new ObservableCollection<object>();
			AddVisualChild(table);
			AddLogicalChild(table);
			table.SelectionChanged += OnTableSelectionChanged;
			View = CreateDefaultView();
		}
		protected override int VisualChildrenCount => 1;
		protected override Visual GetVisualChild(int index) => table;
		protected override Size MeasureOverride(Size constraint) { if (!columnsShown) BuildTableColumns(); table.Measure(constraint); return table.DesiredSize; }
		protected override Size ArrangeOverride(Size arrangeBounds) { table.Arrange(new Rect(arrangeBounds)); return arrangeBounds; }

		// The table's columns are rebuilt once, at the next layout, however many columns were added or rows reset before it.
		internal void ShowColumns() { columnsShown = false; InvalidateMeasure(); }
		void BuildTableColumns()
		{
			columnsShown = true;
			table.Columns.Clear();
			bool byIndex = rows is DataView || rows.Count > 0 && rows[0] is DataRowView;
			foreach (var c in View.VisibleColumns)
				table.Columns.Add(new DataGridTextColumn { Header = c.Header ?? c.FieldName, Binding = string.IsNullOrEmpty(c.FieldName) ? null : new System.Windows.Data.Binding(byIndex ? "[" + c.FieldName + "]" : c.FieldName) });
		}
		void ShowFocus()
		{
			object row = GetRow(View.FocusedRowHandle);
			if (table.SelectedItem == row) return;
			showingFocus = true;
			try { table.SelectedItem = row; } finally { showingFocus = false; }
			if (row != null && table.IsLoaded) table.ScrollIntoView(row);
		}
		void OnTableSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (showingFocus || e.OriginalSource != table || table.SelectedItem == null) return;
			int h = FindRow(table.SelectedItem);
			if (IsValidRowHandle(h)) View.FocusedRowHandle = h;
		}
		protected abstract DataViewBase CreateDefaultView();

		public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
		public object CurrentItem { get => GetValue(CurrentItemProperty); set => SetValue(CurrentItemProperty, value); }
		public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
		public IList SelectedItems { get => (IList)GetValue(SelectedItemsProperty); set => SetValue(SelectedItemsProperty, value); }
		public MultiSelectMode SelectionMode { get => (MultiSelectMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
		public ColumnBase CurrentColumn { get => (ColumnBase)GetValue(CurrentColumnProperty); set => SetValue(CurrentColumnProperty, value); }
		public DataViewBase View { get => (DataViewBase)GetValue(ViewProperty); set => SetValue(ViewProperty, value); }
		public string FilterString { get => (string)GetValue(FilterStringProperty); set => SetValue(FilterStringProperty, value); }
		public bool ShowLoadingPanel { get => (bool)GetValue(ShowLoadingPanelProperty); set => SetValue(ShowLoadingPanelProperty, value); }
		public bool ShowBorder { get => (bool)GetValue(ShowBorderProperty); set => SetValue(ShowBorderProperty, value); }
		public AutoGenerateColumnsMode AutoGenerateColumns { get; set; }
		public bool EnableSmartColumnsGeneration { get; set; }

		public event CurrentItemChangedEventHandler CurrentItemChanged;
		public event SelectedItemChangedEventHandler SelectedItemChanged;
		public event GridSelectionChangedEventHandler SelectionChanged;
		public event CurrentColumnChangedEventHandler CurrentColumnChanged;

		// Rows come from ItemsSource: a DataView (DataTable/DataSet through IListSource) or any list.
		IList rows = new object[0];
		protected IList Rows => rows;
		int selectionLock, dataLock;
		bool selectionDirty;

		void ResetRows()
		{
			if (rows is IBindingList bl) bl.ListChanged -= OnListChanged;
			if (rows is INotifyCollectionChanged nc) nc.CollectionChanged -= OnCollectionChanged;
			object s = ItemsSource;
			if (s is DataTable t) s = t.DefaultView;
			else if (s is IListSource ls && !(s is IList)) s = ls.GetList();
			rows = s as IList ?? (s is IEnumerable en ? en.Cast<object>().ToList() : (IList)new object[0]);
			if (rows is IBindingList nbl) nbl.ListChanged += OnListChanged;
			else if (rows is INotifyCollectionChanged nnc) nnc.CollectionChanged += OnCollectionChanged;
			OnRowsReset();
			table.ItemsSource = rows;
			ShowColumns();
			SelectedItems?.Clear();
			View.FocusedRowHandle = rows.Count > 0 ? 0 : InvalidRowHandle;
			SyncFocus();
		}
		protected virtual void OnRowsReset() { }
		internal void AddColumnChild(object column) => AddLogicalChild(column);
		internal void RemoveColumnChild(object column) => RemoveLogicalChild(column);
		void OnListChanged(object sender, ListChangedEventArgs e) => OnRowsChanged();
		void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => OnRowsChanged();
		void OnRowsChanged()
		{
			if (dataLock > 0) return;
			int h = View.FocusedRowHandle;
			if (rows.Count == 0) View.FocusedRowHandle = InvalidRowHandle;
			else if (h == InvalidRowHandle) View.FocusedRowHandle = 0;
			else if (h >= rows.Count) View.FocusedRowHandle = rows.Count - 1;
			SyncFocus();
		}
		public void BeginDataUpdate() => dataLock++;
		public void EndDataUpdate() { if (--dataLock <= 0) { dataLock = 0; OnRowsChanged(); } }
		public void RefreshData() => OnRowsChanged();

		// Row handles are list indices: the stand-in neither sorts nor groups its rows.
		public int VisibleRowCount => rows.Count;
		public bool IsValidRowHandle(int rowHandle) => rowHandle >= 0 && rowHandle < rows.Count;
		public bool IsGroupRowHandle(int rowHandle) => false;
		public object GetRow(int rowHandle) => IsValidRowHandle(rowHandle) ? rows[rowHandle] : null;
		public object GetRowByListIndex(int listIndex) => GetRow(listIndex);
		public int GetRowHandleByListIndex(int listIndex) => IsValidRowHandle(listIndex) ? listIndex : InvalidRowHandle;
		public int GetListIndexByRowHandle(int rowHandle) => IsValidRowHandle(rowHandle) ? rowHandle : -1;
		public int GetRowHandleByVisibleIndex(int visibleIndex) => GetRowHandleByListIndex(visibleIndex);
		public int GetRowVisibleIndexByHandle(int rowHandle) => GetListIndexByRowHandle(rowHandle);
		public int FindRow(object row) => row == null ? InvalidRowHandle : GetRowHandleByListIndex(rows.IndexOf(row));

		public object GetFocusedRow() => GetRow(View.FocusedRowHandle);
		protected abstract ColumnBase FindColumn(string fieldName);
		protected virtual object UnboundData(ColumnBase column, int rowHandle, object row, object value, bool get) => null;
		public object GetCellValue(int rowHandle, string fieldName) => GetCellValue(rowHandle, FindColumn(fieldName), fieldName);
		public object GetCellValue(int rowHandle, ColumnBase column) => GetCellValue(rowHandle, column, column?.FieldName);
		object GetCellValue(int rowHandle, ColumnBase column, string fieldName)
		{
			object row = GetRow(rowHandle);
			if (row == null || string.IsNullOrEmpty(fieldName)) return null;
			if (column != null && column.UnboundType != UnboundColumnType.Bound) return UnboundData(column, rowHandle, row, null, true);
			return RowValue(row, fieldName);
		}
		internal static object RowValue(object row, string fieldName)
		{
			if (row is DataRowView rv) return rv.Row.Table.Columns.Contains(fieldName) ? rv[fieldName] : null;
			return row == null ? null : TypeDescriptor.GetProperties(row).Find(fieldName, true)?.GetValue(row);
		}
		public object GetCellValueByListIndex(int listIndex, string fieldName) => GetCellValue(GetRowHandleByListIndex(listIndex), fieldName);
		public object GetCellValueByListIndex(int listIndex, ColumnBase column) => GetCellValue(GetRowHandleByListIndex(listIndex), column);
		public object GetFocusedRowCellValue(string fieldName) => GetCellValue(View.FocusedRowHandle, fieldName);
		public object GetFocusedRowCellValue(ColumnBase column) => GetCellValue(View.FocusedRowHandle, column);
		public string GetCellDisplayText(int rowHandle, string fieldName) => Convert.ToString(GetCellValue(rowHandle, fieldName));
		public string GetCellDisplayText(int rowHandle, ColumnBase column) => Convert.ToString(GetCellValue(rowHandle, column));

		public void SetCellValue(int rowHandle, string fieldName, object value) => SetCellValue(rowHandle, FindColumn(fieldName), fieldName, value);
		public void SetCellValue(int rowHandle, ColumnBase column, object value) => SetCellValue(rowHandle, column, column?.FieldName, value);
		void SetCellValue(int rowHandle, ColumnBase column, string fieldName, object value)
		{
			object row = GetRow(rowHandle);
			if (row == null || string.IsNullOrEmpty(fieldName)) return;
			if (column != null && column.UnboundType != UnboundColumnType.Bound) UnboundData(column, rowHandle, row, value, false);
			else if (row is DataRowView rv) rv[fieldName] = value ?? DBNull.Value;
			else TypeDescriptor.GetProperties(row).Find(fieldName, true)?.SetValue(row, value);
		}
		public void SetFocusedRowCellValue(string fieldName, object value) => SetCellValue(View.FocusedRowHandle, fieldName, value);
		public void SetFocusedRowCellValue(ColumnBase column, object value) => SetCellValue(View.FocusedRowHandle, column, value);
		public string GetCellDisplayTextByListIndex(int listIndex, string fieldName) => GetCellDisplayText(GetRowHandleByListIndex(listIndex), fieldName);
		public object GetFocusedValue() => View.FocusedColumn == null ? null : GetCellValue(View.FocusedRowHandle, View.FocusedColumn);
		public object CurrentCellValue { get => GetFocusedValue(); set { if (View.FocusedColumn != null) SetCellValue(View.FocusedRowHandle, View.FocusedColumn, value); } }

		internal void SyncFocus()
		{
			object row = GetRow(View.FocusedRowHandle);
			if (!Equals(CurrentItem, row)) CurrentItem = row;
			ShowFocus();
		}
		void OnCurrentItemChanged(object oldItem, object newItem)
		{
			int h = FindRow(newItem), f = View.FocusedRowHandle;
			if (newItem != null ? h != f : IsValidRowHandle(f)) View.FocusedRowHandle = h;
			if (selectionLock == 0 && SelectionMode != MultiSelectMode.Cell) SetSelection(newItem == null ? new object[0] : new[] { newItem });
			CurrentItemChanged?.Invoke(this, new CurrentItemChangedEventArgs(this, oldItem, newItem));
		}
		void OnSelectedItemChanged(object oldItem, object newItem) =>
			SelectedItemChanged?.Invoke(this, new SelectedItemChangedEventArgs(this, oldItem, newItem));
		void OnViewChanged(DataViewBase oldView, DataViewBase newView)
		{
			int h = oldView?.FocusedRowHandle ?? InvalidRowHandle;
			if (oldView != null) oldView.DataControl = null;
			if (newView == null) return;
			newView.DataControl = this;
			if (newView is TableView tv && tv.multiSelectMode.HasValue) SelectionMode = tv.multiSelectMode.Value;
			newView.FocusedRowHandle = h;
		}

		void SetSelection(IEnumerable<object> items)
		{
			var list = items.ToList();
			if (SelectedItems.Count == list.Count && list.All(SelectedItems.Contains)) return;
			SelectedItems.Clear();
			foreach (var o in list) SelectedItems.Add(o);
			SelectionTouched();
		}
		void SelectionTouched()
		{
			SelectedItem = SelectedItems.Count > 0 ? SelectedItems[0] : null;
			if (selectionLock > 0) { selectionDirty = true; return; }
			SelectionChanged?.Invoke(this, new GridSelectionChangedEventArgs(View, CollectionChangeAction.Refresh, InvalidRowHandle));
		}
		public void BeginSelection() => selectionLock++;
		public void EndSelection()
		{
			if (--selectionLock > 0) return;
			selectionLock = 0;
			if (selectionDirty) { selectionDirty = false; SelectionTouched(); }
		}
		public void SelectItem(int rowHandle)
		{
			object row = GetRow(rowHandle);
			if (row == null || SelectedItems.Contains(row)) return;
			SelectedItems.Add(row);
			SelectionTouched();
		}
		public void UnselectItem(int rowHandle)
		{
			object row = GetRow(rowHandle);
			if (row == null || !SelectedItems.Contains(row)) return;
			SelectedItems.Remove(row);
			SelectionTouched();
		}
		public void SelectRange(int startRowHandle, int endRowHandle)
		{
			BeginSelection();
			for (int h = Math.Min(startRowHandle, endRowHandle); h <= Math.Max(startRowHandle, endRowHandle); h++) SelectItem(h);
			EndSelection();
		}
		public void SelectAll() => SetSelection(rows.Cast<object>());
		public void UnselectAll() => SetSelection(new object[0]);
		public System.Data.DataRow GetDataRow(int rowHandle) => (GetRow(rowHandle) as DataRowView)?.Row;
		public int[] GetSelectedRowHandles()
		{
			if (SelectionMode == MultiSelectMode.None) return IsValidRowHandle(View.FocusedRowHandle) ? new[] { View.FocusedRowHandle } : new int[0];
			return SelectedItems.Cast<object>().Select(FindRow).Where(IsValidRowHandle).OrderBy(h => h).ToArray();
		}
		public IList SortedSelectedItems => GetSelectedRowHandles().Select(GetRow).ToList();
	}

	[ContentProperty("Children")]
	public class GridControl : DataControlBase
	{
		// The grid's XAML children: columns, bands and a view go where DevExpress's grid puts them.
		public IList Children { get; }
		class ChildRouter : Collection<object>
		{
			readonly GridControl grid;
			public ChildRouter(GridControl grid) { this.grid = grid; }
			protected override void InsertItem(int index, object item)
			{
				if (item is GridColumn c) grid.Columns.Add(c);
				else if (item is GridControlBand b) grid.Bands.Add(b);
				else if (item is DataViewBase v) grid.View = v;
				else throw new ArgumentException("A grid takes columns, bands or a view.");
				base.InsertItem(index, item);
			}
		}
		public GridControl()
		{
			Children = new ChildRouter(this);
			Columns = new GridColumnCollection(this);
			Columns.CollectionChanged += (s, e) => ShowColumns();
			Bands = new GridBandCollection(this);
			TotalSummary = new GridSummaryItemCollection();
			GroupSummary = new GridSummaryItemCollection();
			SortInfo = new GridSortInfoCollection();
		}
		protected override DataViewBase CreateDefaultView() => new TableView();
		protected override ColumnBase FindColumn(string fieldName) => Columns.GetColumnByFieldName(fieldName);
		protected override object UnboundData(ColumnBase column, int rowHandle, object row, object value, bool get)
		{
			var e = new GridColumnDataEventArgs((GridColumn)column, rowHandle, row, value, get);
			CustomUnboundColumnData?.Invoke(this, e);
			return e.Value;
		}

		public GridColumnCollection Columns { get; }
		internal void AdoptColumn(GridColumn column) { if (!Columns.Contains(column)) Columns.Add(column); }
		public GridBandCollection Bands { get; }
		public GridSummaryItemCollection TotalSummary { get; }
		public GridSummaryItemCollection GroupSummary { get; }
		public GridSortInfoCollection SortInfo { get; }
		public int GroupCount { get; set; }
		public bool AutoExpandAllGroups { get; set; }
		public bool AutoExpandGroups { get; set; }

		public event GridColumnDataEventHandler CustomUnboundColumnData;
		public event CustomColumnSortEventHandler CustomColumnSort;
		public event RowFilterEventHandler CustomRowFilter;
		public event RoutedEventHandler EndSorting;
		public event CustomSummaryEventHandler CustomSummary;
		public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;

		protected override void OnRowsReset()
		{
			if (AutoGenerateColumns == AutoGenerateColumnsMode.None) return;
			if (AutoGenerateColumns == AutoGenerateColumnsMode.RemoveOld) Columns.Clear();
			foreach (PropertyDescriptor p in ItemProperties())
				if (Columns.GetColumnByFieldName(p.Name) == null) Columns.Add(new GridColumn { FieldName = p.Name, Header = p.Name });
		}
		PropertyDescriptorCollection ItemProperties()
		{
			if (Rows is ITypedList tl) return tl.GetItemProperties(null);
			return Rows.Count > 0 ? TypeDescriptor.GetProperties(Rows[0]) : PropertyDescriptorCollection.Empty;
		}

		public void RefreshRow(int rowHandle) { }

		// No groups: every row handle is a data row at the top level.
		public int GetChildRowCount(int rowHandle) => 0;
		public int GetChildRowHandle(int rowHandle, int childIndex) => InvalidRowHandle;
		public int GetParentRowHandle(int rowHandle) => InvalidRowHandle;
		public int GetDataRowHandleByGroupRowHandle(int groupRowHandle) => IsValidRowHandle(groupRowHandle) ? groupRowHandle : InvalidRowHandle;
		public void ExpandAllGroups() { }
		public void CollapseAllGroups() { }
		public void GroupBy(string fieldName) { GroupCount++; }
		public void GroupBy(GridColumn column) { GroupCount++; }
		public void GroupBy(GridColumn column, ColumnSortOrder sortOrder) { column.GroupIndex = GroupCount++; column.SortOrder = sortOrder; }
		public void ClearGrouping() { GroupCount = 0; }
		public void SortBy(GridColumn column) => Sort(column.FieldName, ColumnSortOrder.Ascending);
		public void SortBy(GridColumn column, ColumnSortOrder order) => Sort(column.FieldName, order);
		public void SortBy(string fieldName) => Sort(fieldName, ColumnSortOrder.Ascending);
		void Sort(string fieldName, ColumnSortOrder order)
		{
			SortInfo.Add(new GridSortInfo(fieldName, order == ColumnSortOrder.Descending ? ListSortDirection.Descending : ListSortDirection.Ascending));
			EndSorting?.Invoke(this, new RoutedEventArgs());
		}
		public void ClearSorting() { SortInfo.Clear(); EndSorting?.Invoke(this, new RoutedEventArgs()); }

		// Summaries computed over the rows (Sum, Count, Min, Max, Average; Custom asks CustomSummary).
		public object GetTotalSummaryValue(GridSummaryItem item)
		{
			var vals = Enumerable.Range(0, VisibleRowCount).Select(h => GetCellValue(h, item.FieldName)).Where(v => v != null && v != DBNull.Value).ToList();
			switch (item.SummaryType)
			{
				case SummaryItemType.Count: return VisibleRowCount;
				case SummaryItemType.Sum: return vals.Sum(v => Convert.ToDecimal(v));
				case SummaryItemType.Average: return vals.Count == 0 ? (object)null : vals.Average(v => Convert.ToDecimal(v));
				case SummaryItemType.Min: return vals.Count == 0 ? null : vals.Min();
				case SummaryItemType.Max: return vals.Count == 0 ? null : vals.Max();
				case SummaryItemType.Custom:
					var e = new CustomSummaryEventArgs(item, CustomSummaryProcess.Start, null, InvalidRowHandle);
					CustomSummary?.Invoke(this, e);
					for (int h = 0; h < VisibleRowCount; h++)
					{
						e.SummaryProcess = CustomSummaryProcess.Calculate; e.RowHandle = h; e.Row = GetRow(h); e.FieldValue = GetCellValue(h, item.FieldName);
						CustomSummary?.Invoke(this, e);
					}
					e.SummaryProcess = CustomSummaryProcess.Finalize;
					CustomSummary?.Invoke(this, e);
					return e.TotalValue;
			}
			return null;
		}
		public void UpdateTotalSummary() { }
		public void UpdateGroupSummary() { }

		// Layout: the visible columns' order, width and visibility, one line each.
		public void SaveLayoutToStream(Stream stream)
		{
			var w = new StreamWriter(stream);
			foreach (var c in Columns) w.WriteLine(string.Join("\t", c.FieldName, c.VisibleIndex, c.Width, c.Visible));
			w.Flush();
		}
		public void RestoreLayoutFromStream(Stream stream)
		{
			var r = new StreamReader(stream);
			for (string line; (line = r.ReadLine()) != null;)
			{
				var f = line.Split('\t');
				var c = f.Length == 4 ? Columns.GetColumnByFieldName(f[0]) : null;
				if (c == null) continue;
				c.VisibleIndex = int.Parse(f[1]); c.Width = double.Parse(f[2]); c.Visible = bool.Parse(f[3]);
			}
		}
		public void SaveLayoutToXml(string path) { using (var s = File.Create(path)) SaveLayoutToStream(s); }
		public void RestoreLayoutFromXml(string path) { if (File.Exists(path)) using (var s = File.OpenRead(path)) RestoreLayoutFromStream(s); }
	}

	public class ColumnCollectionBase<T> : ObservableCollection<T> where T : ColumnBase
	{
		readonly DataControlBase owner;
		public ColumnCollectionBase(DataControlBase owner) { this.owner = owner; }
		public T GetColumnByFieldName(string fieldName) => this.FirstOrDefault(c => c.FieldName == fieldName);
		public T GetColumnByName(string name) => this.FirstOrDefault(c => c.Name == name);
		public T this[string fieldName] => GetColumnByFieldName(fieldName) ?? GetColumnByName(fieldName);
		public void BeginUpdate() { }
		public void EndUpdate() { }
		public void AddRange(params T[] columns) { foreach (var c in columns) Add(c); }
		protected override void InsertItem(int index, T item)
		{
			item.OwnerControl = owner;
			if (item.VisibleIndex < 0) item.VisibleIndex = Count;
			base.InsertItem(index, item);
			owner.AddColumnChild(item);
		}
		protected override void RemoveItem(int index)
		{
			owner.RemoveColumnChild(this[index]);
			base.RemoveItem(index);
		}
		protected override void ClearItems()
		{
			foreach (var c in this) owner.RemoveColumnChild(c);
			base.ClearItems();
		}
	}
	public class GridColumnCollection : ColumnCollectionBase<GridColumn>
	{
		public GridColumnCollection(GridControl owner) : base(owner) { }
	}

	public class GridSortInfo
	{
		public GridSortInfo() { }
		public GridSortInfo(string fieldName, ListSortDirection sortOrder) { FieldName = fieldName; SortOrder = sortOrder; }
		public string FieldName { get; set; }
		public ListSortDirection SortOrder { get; set; }
	}
	public class GridSortInfoCollection : ObservableCollection<GridSortInfo>
	{
		public void ClearSorting() => Clear();
		public void ClearAndAddRange(params GridSortInfo[] items) { Clear(); foreach (var i in items) Add(i); }
	}
}
