// Stand-in for DevExpress.Xpf.Grid (GridControl and its rows): keeps items, columns, focus and selection; its view shows the rows in a plain
// WPF DataGrid whose editable cells edit with the editor of the column's EditSettings (opened by Enter, F2, a typed key, or one click on a
// check cell) and raise the view's editing, double-click and paste events; several rows select where MultiSelectMode asks, a CustomRowFilter
// handler hides rows, and a total row under the table shows the summaries.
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
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Linq;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;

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
		public static readonly DependencyProperty SelectionModeProperty = Reg("SelectionMode", MultiSelectMode.None, (d, e) => ((DataControlBase)d).OnSelectionModeChanged());
		public static readonly DependencyProperty CurrentColumnProperty = Reg<ColumnBase>("CurrentColumn", null, (d, e) => ((DataControlBase)d).OnCurrentColumnChanged((ColumnBase)e.OldValue, (ColumnBase)e.NewValue), true);
		public static readonly DependencyProperty ViewProperty = Reg<DataViewBase>("View", null, (d, e) => ((DataControlBase)d).OnViewChanged((DataViewBase)e.OldValue, (DataViewBase)e.NewValue));
		public static readonly DependencyProperty FilterStringProperty = Reg("FilterString", "");
		public static readonly DependencyProperty ShowLoadingPanelProperty = Reg("ShowLoadingPanel", false);
		public static readonly DependencyProperty ShowBorderProperty = Reg("ShowBorder", true);
		// The events the grid raises carry their routed event, as DevExpress's do (the screens tell a handler call made in code, whose
		// arguments have none, by a null RoutedEvent); handlers are still the CLR events' own.
		static RoutedEvent Routed<T>(string name) => EventManager.RegisterRoutedEvent(name, RoutingStrategy.Direct, typeof(T), typeof(DataControlBase));
		public static readonly RoutedEvent CurrentItemChangedEvent = Routed<CurrentItemChangedEventHandler>("CurrentItemChanged");
		public static readonly RoutedEvent SelectedItemChangedEvent = Routed<SelectedItemChangedEventHandler>("SelectedItemChanged");
		public static readonly RoutedEvent SelectionChangedEvent = Routed<GridSelectionChangedEventHandler>("SelectionChanged");
		public static readonly RoutedEvent CurrentColumnChangedEvent = Routed<CurrentColumnChangedEventHandler>("CurrentColumnChanged");

		// What shows: the view, which holds one plain WPF DataGrid of the rows (unsorted), a column per visible column; the DataGrid's current
		// cell is the focused row and CurrentColumn. A cell is edited where the view and the column allow it, with the editor of the column's
		// EditSettings: opening it raises ShowingEditor and ShownEditor, its changes CellValueChanging, and committing it the column's Validate,
		// then the value goes into the row and CellValueChanged is raised. A double-click on a row raises RowDoubleClick. Under the table, the
		// total row (the view's ShowTotalSummary) shows each column's summaries.
		readonly Table table = new Table { AutoGenerateColumns = false, CanUserAddRows = false, CanUserDeleteRows = false, CanUserSortColumns = false, SelectionMode = DataGridSelectionMode.Single, IsSynchronizedWithCurrentItem = false };
		sealed class Table : DataGrid
		{
			internal void Select(IEnumerable items)
			{
				BeginUpdateSelectedItems();
				SelectedItems.Clear();
				foreach (var o in items) SelectedItems.Add(o);
				EndUpdateSelectedItems();
			}
		}
		readonly DockPanel frame = new DockPanel();
		readonly StackPanel totals = new StackPanel { Orientation = Orientation.Horizontal };
		readonly Border totalsBar = new Border { ClipToBounds = true, BorderThickness = new Thickness(0, 1, 0, 0), BorderBrush = SystemColors.ControlDarkBrush, Visibility = Visibility.Collapsed };
		readonly TranslateTransform totalsShift = new TranslateTransform();
		bool showingFocus, firstColumn, columnsShown, focusPending, afterEditPending, hideRequested, editorChanged, showEditorPending, itemsPending, tableSelecting, changesPending, refilterPending, showingCells;
		int commitLock;
		BaseEdit activeEditor, lastEditor;
		object editRow, unselectClicked;
		ColumnBase editColumn;

		static DataControlBase() { IsTabStopProperty.OverrideMetadata(typeof(DataControlBase), new FrameworkPropertyMetadata(false)); }
		protected DataControlBase()
		{
			SelectedItems = new ObservableCollection<object>();
			totals.RenderTransform = totalsShift;
			totalsBar.Child = totals;
			DockPanel.SetDock(totalsBar, Dock.Bottom);
			frame.Children.Add(totalsBar);
			frame.Children.Add(table);
			AddLogicalChild(frame);
			// The total row follows the table's columns as they scroll sideways or are moved.
			table.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler((s, e) => { if ((e.OriginalSource as ScrollViewer)?.TemplatedParent == table) totalsShift.X = -e.HorizontalOffset; }));
			table.ColumnReordered += (s, e) => ShowChanges();
			table.SelectionChanged += OnTableSelectionChanged;
			table.SelectedCellsChanged += (s, e) => { if (CellSelect) SetSelection(table.SelectedCells.Select(c => c.Item).Where(i => FindRow(i) != InvalidRowHandle).Distinct()); };
			table.CurrentCellChanged += OnTableCurrentCellChanged;
			table.BeginningEdit += OnTableBeginningEdit;
			table.MouseDoubleClick += (s, e) =>
			{
				// The element under the mouse now (a click that opened an editor has replaced the cell's text).
				var hit = HitInfo(table.InputHitTest(e.GetPosition(table)) as DependencyObject ?? e.OriginalSource as DependencyObject);
				if (hit.InRow) View.RaiseRowDoubleClick(new RowDoubleClickEventArgs(hit, e.ChangedButton, View));
			};
			// An editor is committed when the focus moves elsewhere in the window (not when a dialog opens over it).
			table.IsKeyboardFocusWithinChanged += (s, e) =>
			{
				if ((bool)e.NewValue || activeEditor == null || (activeEditor as PopupBaseEdit)?.IsPopupOpen == true) return;
				Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() =>
				{
					var focused = Keyboard.FocusedElement as DependencyObject;
					if (!table.IsKeyboardFocusWithin && focused != null && Window.GetWindow(focused) == Window.GetWindow(this)) CloseEditor();
				}));
			};
			// Enter commits the open editor and stays there (or moves to the next cell where the view's EnterMoveNextColumn says so);
			// on a cell with no editor open it opens one. A key handler of the view that handles Enter comes first.
			table.PreviewKeyDown += (s, e) =>
			{
				if (e.Key != Key.Enter || Keyboard.Modifiers != ModifierKeys.None || (activeEditor as PopupBaseEdit)?.IsPopupOpen == true || activeEditor is MemoEdit) return;
				e.Handled = true;
				bool editing = activeEditor != null;
				if (editing && !CloseEditor()) return;
				if ((View as TableView)?.EnterMoveNextColumn == true) View.MoveNextCell();
				else if (!editing) OpenCurrentCell();
			};
			// Ctrl+Up/Down, where several rows are selectable, moves one row and keeps the selection (the DataGrid would jump to the first or
			// last row), so Ctrl+arrow and Space pick rows one by one.
			table.PreviewKeyDown += (s, e) =>
			{
				if (!MultiRow || activeEditor != null || Keyboard.Modifiers != ModifierKeys.Control || e.Key != Key.Up && e.Key != Key.Down) return;
				int h = View.FocusedRowHandle + (e.Key == Key.Up ? -1 : 1);
				if (IsValidRowHandle(h))
				{
					showingFocus = true;
					try { View.FocusedRowHandle = h; } finally { showingFocus = false; }
					ShowFocus();
					table.UpdateLayout();
					FocusCell();
				}
				e.Handled = true;
			};
			// Space on the check-box selector column selects or unselects the focused row.
			table.PreviewKeyDown += (s, e) =>
			{
				if (e.Key != Key.Space || activeEditor != null || CurrentColumn != selectorColumn) return;
				ToggleRow(GetRow(View.FocusedRowHandle));
				e.Handled = true;
			};
			// A key typed on a cell with no editor open opens the cell's editor with that key (as Enter and F2 open it); where rows or cells
			// are selectable (MultiSelectMode), Space is the selection's.
			table.TextInput += (s, e) =>
			{
				if (activeEditor == null && e.OriginalSource is DataGridCell && e.Text.Length > 0 && !char.IsControl(e.Text[0]) && !(SelectionMode != MultiSelectMode.None && e.Text == " ") && table.BeginEdit(e)) e.Handled = true;
			};
			// One click on a check cell toggles it (a click that only focuses the cell would need a second one); a click on the check-box
			// selector column selects or unselects its row (unselects it after the cell's own click, which would select it alone).
			table.PreviewMouseLeftButtonDown += (s, e) =>
			{
				var cell = CellOf(e.OriginalSource as DependencyObject);
				var column = (cell?.Column as CellColumn)?.Column;
				bool check = column != null && column != selectorColumn && IsCheck(column) && column.CellTemplate == null && CanEdit(column);
				if (cell == null || cell.IsEditing || Keyboard.Modifiers != ModifierKeys.None || column != selectorColumn && !check) return;
				bool selected = SelectedItems.Contains(cell.DataContext);
				cell.Focus();
				if (column == selectorColumn) { if (selected) unselectClicked = cell.DataContext; else SelectItem(FindRow(cell.DataContext)); }
				else if (activeEditor != null || table.CurrentCell.Column != cell.Column || !Equals(table.CurrentCell.Item, cell.DataContext)) return;
				else { if (MultiRow) table.SelectedItem = cell.DataContext; table.BeginEdit(e); }
				e.Handled = true;
			};
			table.AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler((s, e) => { if (unselectClicked != null) UnselectItem(FindRow(unselectClicked)); unselectClicked = null; }), true);
			// Ctrl+V on a cell with no editor open raises the view's PastingFromClipboard.
			table.CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste, (s, e) => View?.RaisePastingFromClipboard(new PastingFromClipboardEventArgs()), (s, e) => e.CanExecute = activeEditor == null));
			View = CreateDefaultView();
		}
		protected override int VisualChildrenCount => View == null ? 0 : 1;
		protected override Visual GetVisualChild(int index) => View;
		protected override Size MeasureOverride(Size constraint)
		{
			if (!columnsShown && activeEditor == null) BuildTableColumns();
			if (View == null) return new Size();
			View.Measure(constraint);
			return View.DesiredSize;
		}
		protected override Size ArrangeOverride(Size arrangeBounds) { View?.Arrange(new Rect(arrangeBounds)); return arrangeBounds; }
		protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e) { base.OnGotKeyboardFocus(e); if (e.NewFocus == this) FocusCell(); }

		// The table's columns are rebuilt once, at the next layout, however many columns were added, changed or rows reset before it.
		internal void ShowColumns() { columnsShown = false; InvalidateMeasure(); }
		void BuildTableColumns()
		{
			columnsShown = true;
			table.Columns.Clear();
			if (View is TableView tv && tv.ShowCheckBoxSelectorColumn && MultiRow) table.Columns.Add(new CellColumn(this, selectorColumn) { Width = tv.CheckBoxSelectorColumnWidth > 0 ? tv.CheckBoxSelectorColumnWidth : DataGridLength.Auto });
			foreach (var c in View.VisibleColumns) table.Columns.Add(new CellColumn(this, c));
			ShowChanges();
			Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(ShowFocus));
		}
		// The DataGrid's current cell follows the focused row and CurrentColumn; one asked for while a cell commits is shown after the commit.
		void ShowFocus()
		{
			if (showingFocus) return;
			if (commitLock > 0) { focusPending = true; return; }
			object row = GetRow(View.FocusedRowHandle);
			var col = TableColumn(CurrentColumn) ?? (table.Columns.Contains(table.CurrentCell.Column) ? table.CurrentCell.Column : table.Columns.OfType<CellColumn>().FirstOrDefault(c => c.Column != selectorColumn) ?? table.Columns.FirstOrDefault());
			showingFocus = true;
			try
			{
				if (!MultiRow && !CellSelect && table.SelectedItem != row) table.SelectedItem = row;
				if (row != null && col != null && (table.CurrentCell.Item != row || table.CurrentCell.Column != col)) table.CurrentCell = new DataGridCellInfo(row, col);
				// Once the grid has rows and a current cell, its current column is a real column (not the check-box selector), as in DevExpress;
				// no column was left, so no CurrentColumnChanged is raised for it.
				if (row != null && CurrentColumn == null && col is CellColumn cc && cc.Column != selectorColumn)
				{
					firstColumn = true;
					try { CurrentColumn = cc.Column; } finally { firstColumn = false; }
				}
			}
			finally { showingFocus = false; }
			if (row != null && table.IsLoaded) table.ScrollIntoView(row, col);
		}
		DataGridColumn TableColumn(ColumnBase column) => column == null ? null : table.Columns.OfType<CellColumn>().FirstOrDefault(c => c.Column == column);
		void OnTableSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.OriginalSource == table && MultiRow && !tableSelecting)
			{
				tableSelecting = true;
				try { SetSelection(table.SelectedItems.Cast<object>()); } finally { tableSelecting = false; }
			}
			if (MultiRow || showingFocus || focusPending || e.OriginalSource != table || table.SelectedItem == null) return;
			int h = FindRow(table.SelectedItem);
			showingFocus = true;
			try { if (IsValidRowHandle(h)) View.FocusedRowHandle = h; } finally { showingFocus = false; }
		}
		void OnTableCurrentCellChanged(object sender, EventArgs e)
		{
			if (showingFocus || focusPending) return;
			int h = FindRow(table.CurrentCell.Item);
			showingFocus = true;
			try
			{
				if (table.CurrentCell.Column is CellColumn c) CurrentColumn = c.Column;
				if (IsValidRowHandle(h)) View.FocusedRowHandle = h;
			}
			finally { showingFocus = false; }
		}
		internal void FocusCell()
		{
			var cell = table.CurrentCell.Column?.GetCellContent(table.CurrentCell.Item)?.Parent as DataGridCell;
			if (cell != null) cell.Focus(); else table.Focus();
		}
		static DataGridCell CellOf(DependencyObject d)
		{
			while (d != null && !(d is DataGridCell)) d = d is Visual ? VisualTreeHelper.GetParent(d) : LogicalTreeHelper.GetParent(d);
			return d as DataGridCell;
		}
		internal TableViewHitInfo HitInfo(DependencyObject d)
		{
			DataGridRow row = null; DataGridCell cell = null;
			for (; d != null && d != table && row == null; d = d is Visual ? VisualTreeHelper.GetParent(d) : LogicalTreeHelper.GetParent(d))
			{
				cell = cell ?? d as DataGridCell;
				row = d as DataGridRow;
			}
			return new TableViewHitInfo(row == null ? InvalidRowHandle : FindRow(row.Item), (cell?.Column as CellColumn)?.Column);
		}

		// What a cell shows: the display text of its value (a check box for a check column, the column's CellTemplate where it has one).
		Type FieldType(string field) => rows is DataView v && v.Table != null && v.Table.Columns.Contains(field ?? "") ? v.Table.Columns[field].DataType : null;
		bool IsCheck(ColumnBase c) => c.EditSettings is CheckEditSettings || c.EditSettings == null && FieldType(c.FieldName) == typeof(bool);
		internal FrameworkElement CellElement(ColumnBase column)
		{
			if (column == selectorColumn)
			{
				var s = new CheckBox { IsHitTestVisible = false, Focusable = false, HorizontalAlignment = HorizontalAlignment.Center };
				s.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsSelected") { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(DataGridRow), 1), Mode = BindingMode.OneWay });
				return s;
			}
			if (column.CellTemplate != null)
			{
				var p = new ContentPresenter { ContentTemplate = column.CellTemplate };
				p.SetBinding(ContentPresenter.ContentProperty, CellBinding(column, (row, v) => CellData(row, column, v)));
				return p;
			}
			if (IsCheck(column))
			{
				var c = new CheckBox { IsHitTestVisible = false, Focusable = false, HorizontalAlignment = HorizontalAlignment.Center };
				c.SetBinding(ToggleButton.IsCheckedProperty, CellBinding(column, (row, v) => CheckEdit.IsCheckedValue(v)));
				return c;
			}
			var t = new TextBlock { Margin = new Thickness(2, 0, 2, 0), TextAlignment = column.EditSettings?.HorizontalContentAlignment == EditSettingsHorizontalAlignment.Right ? TextAlignment.Right : TextAlignment.Left };
			t.SetBinding(TextBlock.TextProperty, CellBinding(column, (row, v) => DisplayText(row, column, v)));
			return t;
		}
		MultiBinding CellBinding(ColumnBase column, Func<object, object, object> show)
		{
			string f = column.FieldName;
			var b = new MultiBinding { Mode = BindingMode.OneWay, Converter = new CellConverter(show) };
			b.Bindings.Add(new Binding());
			bool byIndex = rows is DataView || rows.Count > 0 && rows[0] is DataRowView;
			b.Bindings.Add(string.IsNullOrEmpty(f) || column.UnboundType != UnboundColumnType.Bound ? new Binding() : new Binding(byIndex && !System.Text.RegularExpressions.Regex.IsMatch(f, @"^\w+$") ? "[" + f + "]" : f));
			return b;
		}
		sealed class CellConverter : IMultiValueConverter
		{
			readonly Func<object, object, object> show;
			public CellConverter(Func<object, object, object> show) { this.show = show; }
			public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) => show(values[0], values[1] == DependencyProperty.UnsetValue || values[1] == values[0] ? null : values[1]);
			public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => null;
		}
		string DisplayText(object row, ColumnBase column, object value)
		{
			if (column.UnboundType != UnboundColumnType.Bound) value = GetCellValue(FindRow(row), column);
			string text = value == null || value == DBNull.Value ? "" : column.EditSettings?.DisplayText(value) ?? Convert.ToString(value);
			return CustomDisplayText(row, column, value, text);
		}
		protected virtual string CustomDisplayText(object row, ColumnBase column, object value, string text) => text;
		// What a cell template and a cell's editor see as their data: the row, the column, the value and the row's RowData.
		GridCellData CellData(object row, ColumnBase column, object value) => new GridCellData { Row = row, Column = column as GridColumn, Value = value, RowData = new RowData { RowHandle = new RowHandle(FindRow(row)), Row = row } };

		// Editing a cell.
		bool CanEdit(ColumnBase c) => View.NavigationStyle == GridViewNavigationStyle.Cell && !c.ReadOnly && (c.AllowEditing == DefaultBoolean.True || c.AllowEditing == DefaultBoolean.Default && View.AllowEditing);
		void OnTableBeginningEdit(object sender, DataGridBeginningEditEventArgs e)
		{
			var column = (e.Column as CellColumn)?.Column;
			int h = FindRow(e.Row.Item);
			e.Cancel = column == null || !IsValidRowHandle(h) || !CanEdit(column) || !View.RaiseShowingEditor(h, column, GetCellValue(h, column));
		}
		// The editor starts with the cell's value; a change the user or a handler makes in it raises CellValueChanging.
		internal BaseEdit CreateEditor(ColumnBase column, object row)
		{
			// The elements in the settings' buttons (one set for every editor made from them) leave the last editor first.
			(lastEditor as ButtonEdit)?.Buttons.Clear();
			var editor = lastEditor = column.EditSettings?.CreateEditor() ?? (IsCheck(column) ? new CheckEdit() : (BaseEdit)new TextEdit());
			object value = GetCellValue(FindRow(row), column);
			editor.EditMode = EditMode.InplaceActive;
			editor.EditValue = value == DBNull.Value ? null : value;
			editor.DataContext = CellData(row, column, editor.EditValue);
			editor.EditValueChanged += (s, e) =>
			{
				if (activeEditor != editor) return;
				editorChanged = true;
				int h = FindRow(row);
				View.RaiseCellValueChanging(new CellValueChangedEventArgs(View, h, column, e.NewValue, GetCellValue(h, column)));
			};
			editRow = row; editColumn = column;
			return editor;
		}
		// A typed key goes into the new editor, a click on a check cell toggles it; then ShownEditor.
		internal void OpenEditor(BaseEdit editor, RoutedEventArgs args)
		{
			activeEditor = editor;
			editorChanged = hideRequested = false;
			editor.Focus();
			if (args is TextCompositionEventArgs t && editor is TextEditBase te && !(editor is LookUpEditBase) && !(editor is DateEdit)) { te.Text = t.Text; te.CaretIndex = t.Text.Length; }
			else editor.SelectAll();
			if (args is MouseButtonEventArgs && editor is CheckEdit check)
			{
				check.IsChecked = check.IsChecked != true;
				Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() => { if (activeEditor == check) CloseEditor(); }));
			}
			View.RaiseShownEditor(new EditorEventArgs(View, FindRow(editRow), editColumn, editor.EditValue, editor));
		}
		// A changed cell: the column's Validate (its handlers may change the editor's value or hide the editor), then the value goes into
		// the row and CellValueChanged is raised. An invalid value, or one the row refuses, keeps the editor open.
		internal bool CommitEditor(BaseEdit editor)
		{
			if (commitLock > 0) return false;
			if (activeEditor != editor) return true;
			object row = editRow;
			var column = editColumn;
			int h = FindRow(row);
			commitLock++;
			try
			{
				// A date typed into a date cell is the picker's only once its text box loses the focus: it loses it (and takes it back) first.
				if (editor is DateEdit && editor.IsKeyboardFocusWithin) { FocusCell(); editor.Focus(); }
				if (editorChanged && !hideRequested && IsValidRowHandle(h))
				{
					var v = new GridCellValidationEventArgs(View, h, column, editor.EditValue) { RoutedEvent = ColumnBase.ValidateEvent };
					column.RaiseValidate(v);
					if (!v.IsValid && !hideRequested) { editor.ToolTip = v.ErrorContent; return false; }
					if (!hideRequested && !PostValue(editor, h, column)) return false;
				}
			}
			finally { commitLock--; AfterEdit(); }
			EndEditor(editor);
			return true;
		}
		bool PostValue(BaseEdit editor, int h, ColumnBase column)
		{
			object old = GetCellValue(h, column), value = editor.EditValue;
			if (value is string s && s.Length == 0 && FieldType(column.FieldName) is Type t && t != typeof(string)) value = null;
			try { WriteCellValue(h, column, column.FieldName, value); }
			catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidCastException || e is DataException) { editor.ToolTip = e.Message; return false; }
			RaiseCellValueChanged(h, column, old);
			return true;
		}
		internal void EndEditor(BaseEdit editor)
		{
			if (activeEditor != editor) return;
			activeEditor = null;
			hideRequested = false;
			View.RaiseHiddenEditor(new EditorEventArgs(View, FindRow(editRow), editColumn, editor.EditValue, editor));
			AfterEdit();
		}
		// After an edit: the DataGrid's row edit ends (the values are current in the row), and what the screen asked for while the cell
		// committed (a new focused cell, an editor, new rows) is shown.
		void AfterEdit()
		{
			if (afterEditPending) return;
			afterEditPending = true;
			Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() =>
			{
				afterEditPending = false;
				if (commitLock > 0) return;
				if (itemsPending) { itemsPending = false; DropEdit(); table.ItemsSource = Shown; }
				else if (activeEditor == null) table.CommitEdit(DataGridEditingUnit.Row, true);
				if (!columnsShown) InvalidateMeasure();
				if (focusPending) { focusPending = false; ShowFocus(); }
				if (showEditorPending) { showEditorPending = false; OpenCurrentCell(); }
			}));
		}
		// Before the rows are replaced: the open editor is dropped and the row's edit ends.
		void DropEdit() { table.CancelEdit(DataGridEditingUnit.Cell); table.CommitEdit(DataGridEditingUnit.Row, true); }
		internal BaseEdit ActiveEditor => activeEditor;
		internal void OpenCurrentCell()
		{
			if (commitLock > 0 || focusPending) { showEditorPending = true; AfterEdit(); return; }
			if (activeEditor != null) return;
			ShowFocus();
			table.UpdateLayout();
			FocusCell();
			table.BeginEdit();
		}
		internal void HideEditor()
		{
			if (activeEditor == null) return;
			if (commitLock > 0) hideRequested = true;
			else table.CancelEdit(DataGridEditingUnit.Cell);
		}
		// A move made in code (not the table's own, not one a handler makes while a cell commits) first closes the open editor.
		internal bool CloseEditorForMove() => showingFocus || commitLock > 0 || CloseEditor();
		internal bool CloseEditor()
		{
			if (activeEditor != null && commitLock == 0) table.CommitEdit(DataGridEditingUnit.Cell, true);
			return activeEditor == null;
		}
		internal bool CommitEditing() => CloseEditor() && (commitLock > 0 || table.CommitEdit(DataGridEditingUnit.Row, true));
		protected abstract DataViewBase CreateDefaultView();

		public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
		public object CurrentItem { get => GetValue(CurrentItemProperty); set => SetValue(CurrentItemProperty, value); }
		public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
		public IList SelectedItems { get => (IList)GetValue(SelectedItemsProperty); set => SetValue(SelectedItemsProperty, value); }
		public MultiSelectMode SelectionMode { get => (MultiSelectMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
		public ColumnBase CurrentColumn { get => (ColumnBase)GetValue(CurrentColumnProperty); set { if (value == CurrentColumn || CloseEditorForMove()) SetValue(CurrentColumnProperty, value); } }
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
		int selectionLock, dataLock, currentItemLock;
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
			shown = ShownRows();
			ShowRows();
			ShowColumns();
			SelectedItems?.Clear();
			View.FocusedRowHandle = Shown.Count > 0 ? 0 : InvalidRowHandle;
			SyncFocus();
			ShowChanges();
		}
		void ShowRows()
		{
			if (commitLock > 0) { itemsPending = true; AfterEdit(); }
			else { DropEdit(); table.ItemsSource = Shown; }
		}
		// Rows a CustomRowFilter handler hides are not shown: the table shows the others, and row handles count only those (a row's list
		// index stays its index in the rows). The rows are filtered when they load and change, a changed row's own values after the change.
		List<object> shown;
		IList Shown => (IList)shown ?? rows;
		protected virtual bool FiltersRows => false;
		protected virtual bool RowShown(int listIndex) => true;
		List<object> ShownRows() => FiltersRows ? Enumerable.Range(0, rows.Count).Where(RowShown).Select(i => rows[i]).ToList() : null;
		void FilterRows()
		{
			var list = ShownRows();
			if (list == null ? shown == null : shown != null && list.SequenceEqual(shown)) return;
			object focused = GetRow(View.FocusedRowHandle);
			shown = list;
			ShowRows();
			if (IsValidRowHandle(FindRow(focused))) View.FocusedRowHandle = FindRow(focused);
		}
		protected virtual void OnRowsReset() { }
		internal void AddColumnChild(object column) => AddLogicalChild(column);
		internal void RemoveColumnChild(object column) => RemoveLogicalChild(column);
		void OnListChanged(object sender, ListChangedEventArgs e)
		{
			bool changed = e.ListChangedType == ListChangedType.ItemChanged;
			rowsRemoved |= e.ListChangedType == ListChangedType.ItemDeleted;
			if (changed && e.NewIndex >= 0 && e.NewIndex < rows.Count) ShowChanges(rows[e.NewIndex], FiltersRows);
			OnRowsChanged(!changed);
		}
		void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			rowsRemoved |= e.Action == NotifyCollectionChangedAction.Remove;
			OnRowsChanged();
		}
		void OnRowsChanged(bool filter = true)
		{
			if (dataLock > 0) return;
			try
			{
				if (filter) FilterRows();
				// A row removed from the source leaves the selection too, as it does in DevExpress.
				if (filter && SelectedItems.Cast<object>().Any(RemovedRow)) SetSelection(SelectedItems.Cast<object>().Where(o => !RemovedRow(o)));
				// Where rows were removed, the focus the grid moves on from them takes no selection along (OnCurrentItemChanged).
				keepSelection = rowsRemoved;
				rowsRemoved = false;
				int h = View.FocusedRowHandle;
				if (Shown.Count == 0) View.FocusedRowHandle = InvalidRowHandle;
				else if (h == InvalidRowHandle) View.FocusedRowHandle = 0;
				else if (h >= Shown.Count) View.FocusedRowHandle = Shown.Count - 1;
				SyncFocus();
			}
			finally { rowsRemoved = keepSelection = false; }
			ShowChanges();
		}
		bool rowsRemoved, keepSelection;
		bool RemovedRow(object row) => row is DataRowView v ? v.Row.RowState == DataRowState.Detached || v.Row.RowState == DataRowState.Deleted : !rows.Contains(row);
		// What a change shows is shown anew once, after it: the changed rows' cells (an unbound cell asks CustomUnboundColumnData again),
		// the rows a filter shows and the total row.
		readonly HashSet<object> changedRows = new HashSet<object>();
		internal void ShowChanges(object row = null, bool refilter = false)
		{
			if (row != null) changedRows.Add(row);
			refilterPending |= refilter;
			if (changesPending) return;
			changesPending = true;
			Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
			{
				changesPending = false;
				if (refilterPending && dataLock == 0) { refilterPending = false; OnRowsChanged(); }
				var changed = changedRows.ToList();
				changedRows.Clear();
				foreach (var r in changed) ShowRowCells(r);
				ShowTotals();
			}));
		}
		void ShowRowCells(object row)
		{
			if (showingCells || !(table.ItemContainerGenerator.ContainerFromItem(row) is DataGridRow r)) return;
			showingCells = true;
			try
			{
				foreach (var c in table.Columns)
					if (c.GetCellContent(r) is FrameworkElement e && e != activeEditor)
						foreach (var dp in new[] { TextBlock.TextProperty, ToggleButton.IsCheckedProperty, ContentPresenter.ContentProperty })
							BindingOperations.GetMultiBindingExpression(e, dp)?.UpdateTarget();
			}
			finally { showingCells = false; }
		}
		// The total row: under each column the texts of its summaries.
		void ShowTotals()
		{
			totals.Children.Clear();
			totalsBar.Visibility = View?.ShowTotalSummary == true ? Visibility.Visible : Visibility.Collapsed;
			if (totalsBar.Visibility != Visibility.Visible) return;
			var head = new FrameworkElement();
			head.SetBinding(WidthProperty, new Binding("RowHeaderActualWidth") { Source = table });
			totals.Children.Add(head);
			foreach (var c in table.Columns.OrderBy(c => c.DisplayIndex))
			{
				var t = new TextBlock { Text = c is CellColumn cc ? TotalText(cc.Column) : "", TextAlignment = TextAlignment.Right, Padding = new Thickness(2, 1, 2, 1) };
				t.SetBinding(WidthProperty, new Binding("ActualWidth") { Source = c });
				totals.Children.Add(t);
			}
		}
		protected virtual string TotalText(ColumnBase column) => "";
		public void BeginDataUpdate() => dataLock++;
		public void EndDataUpdate() { if (--dataLock <= 0) { dataLock = 0; OnRowsChanged(); } }
		public void RefreshData() => OnRowsChanged();

		// Row handles are the indices of the shown rows (the list indices, where no filter hides a row): the stand-in neither sorts nor groups.
		public int VisibleRowCount => Shown.Count;
		public bool IsValidRowHandle(int rowHandle) => rowHandle >= 0 && rowHandle < Shown.Count;
		public bool IsGroupRowHandle(int rowHandle) => false;
		public object GetRow(int rowHandle) => IsValidRowHandle(rowHandle) ? Shown[rowHandle] : null;
		public object GetRowByListIndex(int listIndex) => listIndex >= 0 && listIndex < rows.Count ? rows[listIndex] : null;
		public int GetRowHandleByListIndex(int listIndex) => shown == null ? GetRowHandleByVisibleIndex(listIndex) : FindRow(GetRowByListIndex(listIndex));
		public int GetListIndexByRowHandle(int rowHandle) => !IsValidRowHandle(rowHandle) ? -1 : shown == null ? rowHandle : rows.IndexOf(shown[rowHandle]);
		public int GetRowHandleByVisibleIndex(int visibleIndex) => IsValidRowHandle(visibleIndex) ? visibleIndex : InvalidRowHandle;
		public int GetRowVisibleIndexByHandle(int rowHandle) => IsValidRowHandle(rowHandle) ? rowHandle : -1;
		public int FindRow(object row) => row == null ? InvalidRowHandle : GetRowHandleByVisibleIndex(Shown.IndexOf(row));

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
		// The text the cell shows (a combo or lookup column's display member, CustomColumnDisplayText's text).
		public string GetCellDisplayText(int rowHandle, string fieldName) => FindColumn(fieldName) is ColumnBase c ? GetCellDisplayText(rowHandle, c) : Convert.ToString(GetCellValue(rowHandle, fieldName));
		public string GetCellDisplayText(int rowHandle, ColumnBase column) => GetRow(rowHandle) is object row && column != null ? DisplayText(row, column, GetCellValue(rowHandle, column)) : Convert.ToString(GetCellValue(rowHandle, column));

		public void SetCellValue(int rowHandle, string fieldName, object value) => SetCellValue(rowHandle, FindColumn(fieldName), fieldName, value);
		public void SetCellValue(int rowHandle, ColumnBase column, object value) => SetCellValue(rowHandle, column, column?.FieldName, value);
		// A value set in code is reported through CellValueChanged as a typed one is (StockCheckManageUC's paste saves each value so,
		// SaleSaveUC2.CopyAndStock forces its name handler through it), but not again for a cell whose own CellValueChanged is running.
		void SetCellValue(int rowHandle, ColumnBase column, string fieldName, object value)
		{
			object old = column != null ? GetCellValue(rowHandle, column) : null;
			if (WriteCellValue(rowHandle, column, fieldName, value) && column != null) RaiseCellValueChanged(rowHandle, column, old);
		}
		readonly HashSet<Tuple<int, ColumnBase>> changingCells = new HashSet<Tuple<int, ColumnBase>>();
		void RaiseCellValueChanged(int rowHandle, ColumnBase column, object old)
		{
			var cell = Tuple.Create(rowHandle, column);
			if (!changingCells.Add(cell)) return;
			try { View.RaiseCellValueChanged(new CellValueChangedEventArgs(View, rowHandle, column, GetCellValue(rowHandle, column), old)); }
			finally { changingCells.Remove(cell); }
		}
		// A field that the rows don't have is left as it is: nothing is written, nothing reported, nothing thrown.
		bool WriteCellValue(int rowHandle, ColumnBase column, string fieldName, object value)
		{
			object row = GetRow(rowHandle);
			if (row == null || string.IsNullOrEmpty(fieldName)) return false;
			if (column != null && column.UnboundType != UnboundColumnType.Bound) UnboundData(column, rowHandle, row, value, false);
			else if (row is DataRowView rv) { if (!rv.Row.Table.Columns.Contains(fieldName)) return false; rv.Row[fieldName] = value ?? DBNull.Value; }   // not through the view: that would start the DataGrid's pending row edit
			else if (TypeDescriptor.GetProperties(row).Find(fieldName, true) is PropertyDescriptor p) p.SetValue(row, value);
			else return false;
			ShowChanges(row);
			return true;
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
			// Where several rows are selectable, the table's clicks and keys select; a move made in code takes a selection of one row (or none) along,
			// but not the move the grid itself makes off removed rows (the screen's own moves from the handlers below follow again).
			bool follow = !MultiRow || !showingFocus && !keepSelection && SelectedItems.Count <= 1;
			keepSelection = false;
			if (selectionLock == 0 && !CellSelect && follow) SetSelection(newItem == null ? new object[0] : new[] { newItem });
			// A handler that reloads its own grid (PrefPanel_24_DB's RefreshData sets ItemsSource) moves the current row again: that move is not raised anew.
			if (currentItemLock > 0) return;
			currentItemLock++;
			try { CurrentItemChanged?.Invoke(this, new CurrentItemChangedEventArgs(this, oldItem, newItem) { RoutedEvent = CurrentItemChangedEvent }); }
			finally { currentItemLock--; }
		}
		void OnSelectedItemChanged(object oldItem, object newItem) =>
			SelectedItemChanged?.Invoke(this, new SelectedItemChangedEventArgs(this, oldItem, newItem) { RoutedEvent = SelectedItemChangedEvent });
		void OnCurrentColumnChanged(ColumnBase oldColumn, ColumnBase newColumn)
		{
			ShowFocus();
			if (firstColumn) return;
			CurrentColumnChanged?.Invoke(this, new CurrentColumnChangedEventArgs(this, oldColumn, newColumn) { RoutedEvent = CurrentColumnChangedEvent });
			View?.RaiseFocusedColumnChanged(oldColumn, newColumn);
		}
		// The view is the grid's child and holds the DataGrid.
		void OnViewChanged(DataViewBase oldView, DataViewBase newView)
		{
			int h = oldView?.FocusedRowHandle ?? InvalidRowHandle;
			if (oldView != null) { oldView.DataControl = null; oldView.SetHost(null); RemoveVisualChild(oldView); RemoveLogicalChild(oldView); }
			ShowChanges();
			InvalidateMeasure();
			if (newView == null) return;
			if (LogicalTreeHelper.GetParent(newView) == null) AddLogicalChild(newView);
			if (VisualTreeHelper.GetParent(newView) == null) AddVisualChild(newView);
			newView.SetHost(frame);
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
			if (MultiRow && !tableSelecting)
			{
				tableSelecting = true;
				try { table.Select(SelectedItems); } finally { tableSelecting = false; }
			}
			var e = new GridSelectionChangedEventArgs(View, CollectionChangeAction.Refresh, InvalidRowHandle) { RoutedEvent = SelectionChangedEvent };
			SelectionChanged?.Invoke(this, e);
			View?.RaiseSelectionChanged(e);
		}
		// With MultiSelectMode Row or MultipleRow the table selects several rows (Ctrl/Shift-click, Shift with the arrows) and the
		// selection is the table's; a selection made in code shows in the table.
		bool MultiRow => SelectionMode == MultiSelectMode.Row || SelectionMode == MultiSelectMode.MultipleRow;
		// With MultiSelectMode Cell or MultipleCell the table selects cells, and the selection (SelectedItems) is the rows of the selected cells.
		bool CellSelect => SelectionMode == MultiSelectMode.Cell || SelectionMode == MultiSelectMode.MultipleCell;
		void OnSelectionModeChanged()
		{
			table.SelectionMode = MultiRow || CellSelect ? DataGridSelectionMode.Extended : DataGridSelectionMode.Single;
			table.SelectionUnit = CellSelect ? DataGridSelectionUnit.Cell : DataGridSelectionUnit.FullRow;
			ShowColumns();
		}
		readonly GridColumn selectorColumn = new GridColumn { FieldName = "DX$CheckboxSelectorColumn", Header = "", AllowEditing = DefaultBoolean.False };
		void ToggleRow(object row)
		{
			if (SelectedItems.Contains(row)) UnselectItem(FindRow(row)); else SelectItem(FindRow(row));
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
		public void SelectAll() => SetSelection(Shown.Cast<object>());
		public void UnselectAll() => SetSelection(new object[0]);
		public System.Data.DataRow GetDataRow(int rowHandle) => (GetRow(rowHandle) as DataRowView)?.Row;
		public int[] GetSelectedRowHandles()
		{
			if (SelectionMode == MultiSelectMode.None) return IsValidRowHandle(View.FocusedRowHandle) ? new[] { View.FocusedRowHandle } : new int[0];
			return SelectedItems.Cast<object>().Select(FindRow).Where(IsValidRowHandle).OrderBy(h => h).ToArray();
		}
		public IList SortedSelectedItems => GetSelectedRowHandles().Select(GetRow).ToList();
	}

	// A grid column in the DataGrid: its cells come from the grid (CellElement), and an edited cell holds the column's editor.
	sealed class CellColumn : DataGridColumn
	{
		internal readonly ColumnBase Column;
		readonly DataControlBase grid;
		public CellColumn(DataControlBase grid, ColumnBase column)
		{
			this.grid = grid;
			Column = column;
			Header = column.Header ?? column.FieldName;
			if (!double.IsNaN(column.Width)) Width = column.Width;
		}
		protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem) => grid.CellElement(Column);
		protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem) => grid.CreateEditor(Column, dataItem);
		protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs) { grid.OpenEditor((BaseEdit)editingElement, editingEventArgs); return null; }
		protected override bool CommitCellEdit(FrameworkElement editingElement) => grid.CommitEditor((BaseEdit)editingElement);
		protected override void CancelCellEdit(FrameworkElement editingElement, object uneditedValue) => grid.EndEditor((BaseEdit)editingElement);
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
			TotalSummary.CollectionChanged += (s, e) => ShowChanges();
			GroupSummary = new GridSummaryItemCollection();
			SortInfo = new GridSortInfoCollection();
		}
		protected override DataViewBase CreateDefaultView() => new TableView();
		protected override ColumnBase FindColumn(string fieldName) => Columns.GetColumnByFieldName(fieldName);
		protected override object UnboundData(ColumnBase column, int rowHandle, object row, object value, bool get)
		{
			var e = new GridColumnDataEventArgs((GridColumn)column, GetListIndexByRowHandle(rowHandle), row, value, get);
			CustomUnboundColumnData?.Invoke(this, e);
			return e.Value;
		}

		public GridColumnCollection Columns { get; }
		internal void AdoptColumn(GridColumn column) { if (!Columns.Contains(column)) Columns.Add(column); }
		// The columns in the order they show, hidden ones at their places; a move to a visible index renumbers the places (VisibleIndex).
		internal List<GridColumn> OrderedColumns() => Columns.OrderBy(c => c.Place).ToList();
		internal void MoveColumn(GridColumn column, int visibleIndex)
		{
			var order = OrderedColumns();
			if (visibleIndex < 0 || order.TakeWhile(c => c != column).Count(c => c.Visible) == visibleIndex) return;
			order.Remove(column);
			var shown = order.Where(c => c.Visible).ToList();
			order.Insert(visibleIndex < shown.Count ? order.IndexOf(shown[visibleIndex]) : order.Count, column);
			for (int i = 0; i < order.Count; i++) order[i].Place = i;
		}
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
		protected override bool FiltersRows => CustomRowFilter != null;
		protected override bool RowShown(int listIndex)
		{
			var e = new RowFilterEventArgs { ListSourceRowIndex = listIndex };
			CustomRowFilter(this, e);
			return !e.Handled || e.Visible;
		}
		public static readonly RoutedEvent EndSortingEvent = EventManager.RegisterRoutedEvent("EndSorting", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(GridControl));
		public event RoutedEventHandler EndSorting;
		public event CustomSummaryEventHandler CustomSummary;
		public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;
		protected override string CustomDisplayText(object row, ColumnBase column, object value, string text)
		{
			if (CustomColumnDisplayText == null) return text;
			int h = FindRow(row);
			var e = new CustomColumnDisplayTextEventArgs { Row = row, Column = column as GridColumn, Value = value, DisplayText = text, RowHandle = h, ListSourceIndex = GetListIndexByRowHandle(h) };
			CustomColumnDisplayText(this, e);
			return e.DisplayText;
		}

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

		public void RefreshRow(int rowHandle) => ShowChanges(GetRow(rowHandle));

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
			EndSorting?.Invoke(this, new RoutedEventArgs(EndSortingEvent, this));
		}
		public void ClearSorting() { SortInfo.Clear(); EndSorting?.Invoke(this, new RoutedEventArgs(EndSortingEvent, this)); }

		// Summaries computed over the rows (Sum, Count, Min, Max, Average; Custom asks CustomSummary, an empty cell's FieldValue being null).
		// Each total is kept: one asked for while totals are being calculated (a CustomSummary handler asking for another) is the one
		// already stored, as in DevExpress.
		readonly Dictionary<GridSummaryItem, object> totalValues = new Dictionary<GridSummaryItem, object>();
		bool calculatingTotals;
		public object GetTotalSummaryValue(GridSummaryItem item)
		{
			if (calculatingTotals) return totalValues.TryGetValue(item, out object stored) ? stored : null;
			calculatingTotals = true;
			try { return totalValues[item] = TotalSummaryValue(item); }
			finally { calculatingTotals = false; }
		}
		object TotalSummaryValue(GridSummaryItem item)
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
						e.SummaryProcess = CustomSummaryProcess.Calculate; e.RowHandle = h; e.Row = GetRow(h); e.FieldValue = GetCellValue(h, item.FieldName) is object v && v != DBNull.Value ? v : null;
						CustomSummary?.Invoke(this, e);
					}
					e.SummaryProcess = CustomSummaryProcess.Finalize;
					CustomSummary?.Invoke(this, e);
					return e.TotalValue;
			}
			return null;
		}
		public void UpdateTotalSummary() => ShowChanges();
		protected override string TotalText(ColumnBase column)
		{
			try { return string.Join(" ", TotalSummary.Where(s => s.Visible && (string.IsNullOrEmpty(s.ShowInColumn) ? s.FieldName : s.ShowInColumn) == column.FieldName).Select(s => BaseEdit.Format(GetTotalSummaryValue(s), s.DisplayFormat))); }
			catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException) { return ""; }
		}
		public void UpdateGroupSummary() { }

		// Layout: XML with one property node a column, whose child property nodes (Name, FieldName, Width, ActualWidth, Visible,
		// VisibleIndex) callers read back by their name attribute (EstimateCustomWindow.UpdateLayout); a column with no width set
		// is saved as 100 wide, the width the project prints such a column with (MjDataGrid.Print.cs).
		public void SaveLayoutToStream(Stream stream)
		{
			XElement Property(string name, object value) => new XElement("property", new XAttribute("name", name), value);
			new XElement("XtraSerializer", Columns.Select(c => new XElement("property", new XAttribute("name", "Column"),
				Property("Name", c.Name ?? ""), Property("FieldName", c.FieldName), Property("Width", c.Width),
				Property("ActualWidth", double.IsNaN(c.Width) ? 100d : c.ActualWidth), Property("Visible", c.Visible), Property("VisibleIndex", c.VisibleIndex)))).Save(stream);
		}
		// The columns are shown or hidden first, then put at their visible indexes from the first on, so that each lands where it was.
		public void RestoreLayoutFromStream(Stream stream)
		{
			var indexes = new List<Tuple<GridColumn, int>>();
			foreach (var node in XElement.Load(stream).Elements("property"))
			{
				Func<string, string> value = name => node.Elements("property").FirstOrDefault(p => (string)p.Attribute("name") == name)?.Value;
				var c = Columns.GetColumnByFieldName(value("FieldName") ?? "");
				if (c == null) continue;
				indexes.Add(Tuple.Create(c, XmlConvert.ToInt32(value("VisibleIndex")))); c.Width = XmlConvert.ToDouble(value("Width")); c.Visible = XmlConvert.ToBoolean(value("Visible"));
			}
			foreach (var t in indexes.OrderBy(t => t.Item2)) t.Item1.VisibleIndex = t.Item2;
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
			if (item.Place < 0) item.Place = Count;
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
