// Stand-in for DevExpress.Xpf.Editors (TextEdit, ButtonEdit, ComboBoxEdit, ListBoxEdit, DateEdit, SpinEdit, CheckEdit, ProgressBarEdit...): each
// editor shows the plain WPF control that does its work (a TextBox, ComboBox, ListBox, DatePicker, CheckBox or ProgressBar), keeps it two-way
// with EditValue and raises EditValueChanging/EditValueChanged and Validate; the settings classes give a grid cell its editor and display text.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Editors.Settings;

namespace DevExpress.Xpf.Editors
{
	public enum MaskType { None, DateTime, DateTimeAdvancingCaret, Numeric, RegEx, Regular, Simple, TimeSpan }
	public enum EditMode { Standalone, InplaceActive, InplaceInactive }
	public enum GlyphKind { None, User, Apply, Cancel, Down, Edit, Up, Left, Right, Plus, Minus, Redo, Regular, Undo, Search, Refresh, Clear, DropDown, Forward, Last, Prev, Next, Last2, First, Previous }

	public delegate void EditValueChangedEventHandler(object sender, EditValueChangedEventArgs e);
	public delegate void EditValueChangingEventHandler(object sender, EditValueChangingEventArgs e);
	public class EditValueChangedEventArgs : RoutedEventArgs
	{
		public EditValueChangedEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
		public object OldValue { get; }
		public object NewValue { get; }
	}
	public class EditValueChangingEventArgs : RoutedEventArgs
	{
		public EditValueChangingEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
		public object OldValue { get; }
		public object NewValue { get; }
		public bool IsCancel { get; set; }
		public bool Handled { get; set; }
	}

	// Every editor shows one plain WPF control (its Inner) that does its work and keeps it two-way with
	// EditValue; key and focus events in that control reach the editor's own handlers.
	public class BaseEdit : Control
	{
		static BaseEdit()
		{
			IsTabStopProperty.OverrideMetadata(typeof(BaseEdit), new FrameworkPropertyMetadata(false));
			KeyboardNavigation.TabNavigationProperty.OverrideMetadata(typeof(BaseEdit), new FrameworkPropertyMetadata(KeyboardNavigationMode.Local));
		}
		public BaseEdit() { SetInner(CreateInner()); }

		protected static DependencyProperty Reg<T>(Type owner, string name, T def, PropertyChangedCallback cb = null, bool twoWay = false) =>
			DependencyProperty.Register(name, typeof(T), owner, new FrameworkPropertyMetadata(def, twoWay ? FrameworkPropertyMetadataOptions.BindsTwoWayByDefault : 0, cb));

		public static readonly DependencyProperty EditValueProperty = Reg<object>(typeof(BaseEdit), "EditValue", null, (d, e) => ((BaseEdit)d).OnEditValueChanged(e.OldValue, e.NewValue), true);
		public static readonly DependencyProperty IsReadOnlyProperty = Reg(typeof(BaseEdit), "IsReadOnly", false, (d, e) => ((BaseEdit)d).ShowReadOnly());
		/// <summary>
		/// ShowBorder is only stored here, so the inner WPF control always keeps its own border,
		/// whereas setting ShowBorder to false in DevExpress hides the editor's border.
		/// </summary>
		public static readonly DependencyProperty ShowBorderProperty = Reg(typeof(BaseEdit), "ShowBorder", true);
		public static readonly DependencyProperty DisplayFormatStringProperty = Reg(typeof(BaseEdit), "DisplayFormatString", "");
		public static readonly DependencyProperty DisplayTextProperty = Reg(typeof(BaseEdit), "DisplayText", "");
		public static readonly DependencyProperty EditModeProperty = Reg(typeof(BaseEdit), "EditMode", EditMode.Standalone);

		public object EditValue { get => GetValue(EditValueProperty); set => SetValue(EditValueProperty, value); }
		public bool IsReadOnly { get => (bool)GetValue(IsReadOnlyProperty); set => SetValue(IsReadOnlyProperty, value); }
		public bool ShowBorder { get => (bool)GetValue(ShowBorderProperty); set => SetValue(ShowBorderProperty, value); }
		public string DisplayFormatString { get => (string)GetValue(DisplayFormatStringProperty); set => SetValue(DisplayFormatStringProperty, value); }
		public string DisplayText { get => (string)GetValue(DisplayTextProperty); protected set => SetValue(DisplayTextProperty, value); }
		public EditMode EditMode { get => (EditMode)GetValue(EditModeProperty); set => SetValue(EditModeProperty, value); }
		/// <summary>
		/// An editor here raises Validate only when focus leaves it or Enter is pressed after a
		/// change, whatever ValidateOnTextInput says, whereas a DevExpress editor with it set
		/// validates as each piece of text is typed.
		/// </summary>
		public bool ValidateOnTextInput { get; set; }
		public bool HasValidationError { get; private set; }
		public BaseEditSettings Settings { get; set; }

		public event EditValueChangedEventHandler EditValueChanged;
		public event EditValueChangingEventHandler EditValueChanging;
		public event ValidationEventHandler Validate;

		FrameworkElement inner;
		protected virtual FrameworkElement CreateInner() => null;
		protected void SetInner(FrameworkElement element)
		{
			if (inner != null) { RemoveVisualChild(inner); RemoveLogicalChild(inner); }
			inner = element;
			if (inner != null) { AddLogicalChild(inner); AddVisualChild(inner); ShowReadOnly(); }
			InvalidateMeasure();
		}
		protected override int VisualChildrenCount => inner == null ? 0 : 1;
		protected override Visual GetVisualChild(int index) => inner;
		protected override Size MeasureOverride(Size constraint) { if (inner == null) return new Size(); inner.Measure(constraint); return inner.DesiredSize; }
		protected override Size ArrangeOverride(Size arrangeBounds) { inner?.Arrange(new Rect(arrangeBounds)); return arrangeBounds; }
		// Focus given to the editor goes on to the control that takes the input.
		protected virtual UIElement FocusTarget => inner;
		protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
		{
			base.OnGotKeyboardFocus(e);
			if (e.NewFocus == this && FocusTarget != null && FocusTarget.Focusable) FocusTarget.Focus();
		}
		protected virtual void ShowReadOnly() { if (inner != null) inner.IsHitTestVisible = !IsReadOnly; }
		// A read-only editor on a form without a text box of its own (date, combo, list, check, password) also refuses the typed text and the
		// keys that would change or drop down its value.
		bool KeysLocked => IsReadOnly && EditMode == EditMode.Standalone && !(FocusTarget is TextBox);
		protected override void OnPreviewTextInput(TextCompositionEventArgs e) { if (KeysLocked) e.Handled = true; base.OnPreviewTextInput(e); }
		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			var key = e.Key == Key.System ? e.SystemKey : e.Key;
			if (KeysLocked && (Array.IndexOf(ChangeKeys, key) >= 0 || (key == Key.V || key == Key.X) && Keyboard.Modifiers.HasFlag(ModifierKeys.Control))) e.Handled = true;
			base.OnPreviewKeyDown(e);
		}
		static readonly Key[] ChangeKeys = { Key.Up, Key.Down, Key.Left, Key.Right, Key.PageUp, Key.PageDown, Key.Home, Key.End, Key.Back, Key.Delete, Key.Space, Key.F4 };
		// A typed property (DateTime, Value, IsChecked, Color) gives EditValue its value only when it differs from the one EditValue holds,
		// so that one change raises EditValueChanging/EditValueChanged once.
		protected void SetEditValue(object value, object current) { if (!Equals(current, value)) EditValue = value; }

		bool reverting, changed;
		protected virtual void OnEditValueChanged(object oldValue, object newValue)
		{
			if (reverting) return;
			var changing = new EditValueChangingEventArgs(oldValue, newValue);
			EditValueChanging?.Invoke(this, changing);
			if (changing.IsCancel) { reverting = true; EditValue = oldValue; reverting = false; return; }
			changed = true;
			DisplayText = FormatDisplay(newValue);
			EditValueChanged?.Invoke(this, new EditValueChangedEventArgs(oldValue, newValue));
		}
		protected virtual string FormatDisplay(object value) => Format(value, DisplayFormatString);
		// A display format is a .NET format ("#,0") or a composite one ("{0:#,0}").
		internal static string Format(object value, string format) =>
			value is IFormattable f && !string.IsNullOrEmpty(format) ? (format.Contains("{0") ? string.Format(CultureInfo.CurrentCulture, format, value) : f.ToString(format, CultureInfo.CurrentCulture)) : Convert.ToString(value);

		// A changed value is validated when the user leaves the editor or presses Enter (in a grid cell the grid validates).
		protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnIsKeyboardFocusWithinChanged(e);
			if (!(bool)e.NewValue && changed && EditMode == EditMode.Standalone) DoValidate();
		}
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.Key == Key.Enter && changed && EditMode == EditMode.Standalone) DoValidate();
		}
		public bool DoValidate()
		{
			changed = false;
			var e = new ValidationEventArgs(EditValue, CultureInfo.CurrentCulture);
			Validate?.Invoke(this, e);
			HasValidationError = !e.IsValid;
			return e.IsValid;
		}
		public void SelectAll() => (FocusTarget as TextBox)?.SelectAll();
		public void ClearError() => HasValidationError = false;
	}

	public class TextEditBase : BaseEdit
	{
		public static readonly DependencyProperty TextProperty = Reg(typeof(TextEditBase), "Text", "", (d, e) => ((TextEditBase)d).OnTextChanged((string)e.NewValue), true);
		/// <summary>
		/// The text box here accepts any typed text and shows it unformatted, whatever Mask,
		/// MaskType, MaskUseAsDisplayFormat or MaskCulture hold, whereas in DevExpress a mask
		/// restricts what can be typed.
		/// </summary>
		public static readonly DependencyProperty MaskProperty = Reg(typeof(TextEditBase), "Mask", "");
		public static readonly DependencyProperty MaskTypeProperty = Reg(typeof(TextEditBase), "MaskType", MaskType.None);
		public static readonly DependencyProperty TextWrappingProperty = Reg(typeof(TextEditBase), "TextWrapping", TextWrapping.NoWrap);
		public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
		public string Mask { get => (string)GetValue(MaskProperty); set => SetValue(MaskProperty, value); }
		public MaskType MaskType { get => (MaskType)GetValue(MaskTypeProperty); set => SetValue(MaskTypeProperty, value); }
		public TextWrapping TextWrapping { get => (TextWrapping)GetValue(TextWrappingProperty); set => SetValue(TextWrappingProperty, value); }
		public bool MaskUseAsDisplayFormat { get; set; }
		public CultureInfo MaskCulture { get; set; }

		// The text box, where the editor shows one: its Text is the editor's Text.
		protected TextBox Box { get; private set; }
		protected override FrameworkElement CreateInner() => NewBox();
		protected TextBox NewBox()
		{
			Box = new TextBox { MaxLength = maxLength, AcceptsReturn = acceptsReturn, AcceptsTab = acceptsTab, CharacterCasing = casing, TextAlignment = alignment, VerticalContentAlignment = VerticalAlignment.Center };
			Box.SetBinding(TextBox.TextProperty, new Binding("Text") { Source = this, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
			Box.SetBinding(TextBox.TextWrappingProperty, new Binding("TextWrapping") { Source = this });
			return Box;
		}
		protected override UIElement FocusTarget => Box ?? base.FocusTarget;
		protected virtual bool TextEditable => true;
		protected override void ShowReadOnly() { if (Box != null) Box.IsReadOnly = IsReadOnly || !TextEditable; else base.ShowReadOnly(); }

		int maxLength; bool acceptsReturn, acceptsTab; CharacterCasing casing; TextAlignment alignment;
		public CharacterCasing CharacterCasing { get => casing; set { casing = value; if (Box != null) Box.CharacterCasing = value; } }
		public int MaxLength { get => maxLength; set { maxLength = value; if (Box != null) Box.MaxLength = value; } }
		public bool AcceptsReturn { get => acceptsReturn; set { acceptsReturn = value; if (Box != null) Box.AcceptsReturn = value; } }
		public bool AcceptsTab { get => acceptsTab; set { acceptsTab = value; if (Box != null) Box.AcceptsTab = value; } }
		public TextAlignment TextAlignment { get => alignment; set { alignment = value; if (Box != null) Box.TextAlignment = value; } }
		public int SelectionStart { get => Box?.SelectionStart ?? 0; set { if (Box != null) Box.SelectionStart = value; } }
		public int SelectionLength { get => Box?.SelectionLength ?? 0; set { if (Box != null) Box.SelectionLength = value; } }
		public int CaretIndex { get => Box?.CaretIndex ?? 0; set { if (Box != null) Box.CaretIndex = value; } }
		public string SelectedText { get => Box?.SelectedText ?? ""; set { if (Box != null) Box.SelectedText = value; } }

		bool syncing;
		protected virtual void OnTextChanged(string text)
		{
			if (syncing) return;
			syncing = true; EditValue = TextToEditValue(text); syncing = false;
		}
		protected virtual object TextToEditValue(string text) => text;
		protected virtual string EditValueToText(object value) => Convert.ToString(value);
		protected override void OnEditValueChanged(object oldValue, object newValue)
		{
			if (!syncing) { syncing = true; Text = EditValueToText(newValue); syncing = false; }
			base.OnEditValueChanged(oldValue, newValue);
		}
	}
	public class TextEdit : TextEditBase { }
	public class PasswordBoxEdit : TextEdit
	{
		PasswordBox pass;
		public string Password { get => Text; set => Text = value; }
		protected override FrameworkElement CreateInner()
		{
			pass = new PasswordBox { VerticalContentAlignment = VerticalAlignment.Center };
			pass.PasswordChanged += (s, e) => { if (Text != pass.Password) Text = pass.Password; };
			return pass;
		}
		protected override void OnTextChanged(string text)
		{
			if (pass != null && pass.Password != (text ?? "")) pass.Password = text ?? "";
			base.OnTextChanged(text);
		}
	}
	// The text box with a button for each ButtonInfo and, unless one of them is the default button, a "..." default button.
	[System.Windows.Markup.ContentProperty("Buttons")]
	public class ButtonEdit : TextEdit
	{
		bool allowDefaultButton = true, isTextEditable = true;
		public bool AllowDefaultButton { get => allowDefaultButton; set { allowDefaultButton = value; ShowButtons(); } }
		public bool IsTextEditable { get => isTextEditable; set { isTextEditable = value; ShowReadOnly(); } }
		public ObservableCollection<ButtonInfoBase> Buttons { get; } = new ObservableCollection<ButtonInfoBase>();
		public event RoutedEventHandler DefaultButtonClick;
		protected override bool TextEditable => isTextEditable;

		DockPanel panel;
		protected override FrameworkElement CreateInner()
		{
			panel = new DockPanel();
			NewBox();
			Buttons.CollectionChanged += (s, e) => ShowButtons();
			ShowButtons();
			return panel;
		}
		void ShowButtons()
		{
			if (panel == null) return;
			foreach (var old in panel.Children.OfType<Button>()) old.Content = null;
			panel.Children.Clear();
			var infos = Buttons.OfType<ButtonInfo>().ToList();
			if (allowDefaultButton && !infos.Any(b => b.IsDefaultButton)) infos.Add(new ButtonInfo { IsDefaultButton = true });
			foreach (var info in infos)
			{
				var button = new Button { Content = info.Content ?? "...", ToolTip = info.ToolTip, Focusable = false, MinWidth = 20 };
				DockPanel.SetDock(button, info.IsLeft ? Dock.Left : Dock.Right);
				button.Click += (s, e) => { info.RaiseClick(); if (info.IsDefaultButton) DefaultButtonClick?.Invoke(this, new RoutedEventArgs()); };
				panel.Children.Add(button);
			}
			panel.Children.Add(Box);
		}
	}
	public class PopupBaseEdit : ButtonEdit
	{
		protected override FrameworkElement CreateInner() => NewBox();
		public bool IsPopupOpen { get => PopupOpen; set => PopupOpen = value; }
		/// <summary>
		/// On PopupBaseEdit itself, and on MemoEdit and PopupColorEdit, which don't override it,
		/// IsPopupOpen only stores a flag: ShowPopup opens nothing and raises no PopupOpened,
		/// unlike DevExpress, where it opens the editor's drop-down.
		/// </summary>
		protected virtual bool PopupOpen { get; set; }
		public void ShowPopup() => IsPopupOpen = true;
		public void ClosePopup() => IsPopupOpen = false;
		public event RoutedEventHandler PopupOpened;
		public event ClosePopupEventHandler PopupClosed;
		protected void RaisePopupOpened() => PopupOpened?.Invoke(this, new RoutedEventArgs());
		/// <summary>
		/// The close mode passed here is always Normal, whereas DevExpress reports Cancel when a
		/// popup is dismissed without accepting its value, for example with Escape.
		/// </summary>
		protected void RaisePopupClosed() => PopupClosed?.Invoke(this, new ClosePopupEventArgs(PopupCloseMode.Normal, EditValue));
	}
	public class MemoEdit : PopupBaseEdit
	{
		/// <summary>
		/// The memo is edited in place as a wrapping multi-line text box, whereas DevExpress
		/// MemoEdit shows its text in one line and edits the whole text in a drop-down.
		/// </summary>
		public MemoEdit() { AcceptsReturn = true; TextWrapping = TextWrapping.Wrap; }
	}

	// Items editors: EditValue is the ValueMember of the selected item (the item itself without a ValueMember).
	// They show a ComboBox (a ListBox for ListBoxEdit; a drop-down list of several choices for a checked combo) over ItemsSource.
	public class LookUpEditBase : PopupBaseEdit
	{
		public static readonly DependencyProperty ItemsSourceProperty = Reg<object>(typeof(LookUpEditBase), "ItemsSource", null, (d, e) => ((LookUpEditBase)d).OnItemsChanged());
		public static readonly DependencyProperty SelectedItemProperty = Reg<object>(typeof(LookUpEditBase), "SelectedItem", null, (d, e) => ((LookUpEditBase)d).OnSelectedItemChanged(e.NewValue), true);
		public static readonly DependencyProperty SelectedIndexProperty = Reg(typeof(LookUpEditBase), "SelectedIndex", -1, (d, e) => ((LookUpEditBase)d).OnSelectedIndexChanged((int)e.NewValue), true);
		public static readonly DependencyProperty DisplayMemberProperty = Reg(typeof(LookUpEditBase), "DisplayMember", "", (d, e) => ((LookUpEditBase)d).ShowItems());
		public static readonly DependencyProperty ValueMemberProperty = Reg(typeof(LookUpEditBase), "ValueMember", "");
		public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
		public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
		public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
		public string DisplayMember { get => (string)GetValue(DisplayMemberProperty); set => SetValue(DisplayMemberProperty, value); }
		public string ValueMember { get => (string)GetValue(ValueMemberProperty); set => SetValue(ValueMemberProperty, value); }
		public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();
		public ObservableCollection<object> SelectedItems { get; } = new ObservableCollection<object>();
		/// <summary>
		/// AutoComplete, IncrementalFiltering and ImmediatePopup are only stored: typing doesn't
		/// complete, filter or open the list here, unlike the DevExpress editors, where these
		/// settings do.
		/// </summary>
		public bool AutoComplete { get; set; }
		public bool IncrementalFiltering { get; set; }
		public bool ImmediatePopup { get; set; }
		BaseEditStyleSettings styleSettings;
		public BaseEditStyleSettings StyleSettings { get => styleSettings; set { styleSettings = value; OnStyleSettingsChanged(); } }
		DataTemplate itemTemplate;
		public DataTemplate ItemTemplate { get => itemTemplate; set { itemTemplate = value; ShowItems(); } }
		public event RoutedEventHandler SelectedIndexChanged;

		public LookUpEditBase()
		{
			Items.CollectionChanged += (s, e) => { if (ItemsSource == null) OnItemsChanged(); };
			// One selected item (a plain combo) is SelectedItems' only item; a list of several choices shows SelectedItems.
			SelectedItems.CollectionChanged += (s, e) => SyncItems(() =>
			{
				if (list != null && list.SelectionMode != SelectionMode.Single) { list.SelectedItems.Clear(); foreach (var o in SelectedItems) list.SelectedItems.Add(o); }
				else SelectedItem = SelectedItems.LastOrDefault();
			});
		}

		ComboBox combo;
		protected override FrameworkElement CreateInner()
		{
			combo = new ComboBox { VerticalContentAlignment = VerticalAlignment.Center };
			combo.SetBinding(Selector.SelectedItemProperty, new Binding("SelectedItem") { Source = this, Mode = BindingMode.TwoWay });
			combo.DropDownOpened += (s, e) => RaisePopupOpened();
			combo.DropDownClosed += (s, e) => RaisePopupClosed();
			ShowItems();
			return combo;
		}
		protected override UIElement FocusTarget => (UIElement)list ?? combo;
		protected override bool PopupOpen { get => combo?.IsDropDownOpen ?? false; set { if (combo != null) combo.IsDropDownOpen = value; } }
		protected virtual void OnStyleSettingsChanged() { }

		ListBox list;
		bool itemsSyncing;
		protected ListBox NewList(SelectionMode mode)
		{
			list = new ListBox { SelectionMode = mode };
			if (mode == SelectionMode.Single) list.SetBinding(Selector.SelectedItemProperty, new Binding("SelectedItem") { Source = this, Mode = BindingMode.TwoWay });
			else list.SelectionChanged += (s, e) => SyncItems(() => { SelectedItems.Clear(); foreach (var o in list.SelectedItems) SelectedItems.Add(o); TickedToEditValue(); });
			ShowItems();
			return list;
		}
		void SyncItems(Action sync)
		{
			if (itemsSyncing) return;
			itemsSyncing = true;
			try { sync(); } finally { itemsSyncing = false; }
			OnSelectedItemsShown();
		}
		protected virtual void OnSelectedItemsShown() { }
		// Ticking items of several choices gives EditValue the list of the ticked items' values (ValueMember).
		void TickedToEditValue()
		{
			if (syncing) return;
			syncing = true;
			EditValue = SelectedItems.Select(i => Member(i, ValueMember)).ToList();
			syncing = false;
		}
		// The shown controls take the items anew; the selection follows EditValue (SelectedItems, for several choices).
		void ShowItems()
		{
			var items = ItemsList;
			bool was = syncing;
			syncing = itemsSyncing = true;
			try
			{
				foreach (var c in new ItemsControl[] { combo, list })
				{
					if (c == null) continue;
					c.DisplayMemberPath = null;
					c.ItemTemplate = ItemTemplate;
					if (ItemTemplate == null) c.DisplayMemberPath = DisplayMember;
					c.ItemsSource = items;
				}
				if (list != null && list.SelectionMode != SelectionMode.Single) foreach (var o in SelectedItems) if (items.Contains(o)) list.SelectedItems.Add(o);
			}
			finally { syncing = was; itemsSyncing = false; }
		}
		void OnItemsChanged()
		{
			ShowItems();
			syncing = true;
			var item = FindItem(EditValue);
			SelectedItem = item;
			SelectedIndex = item == null ? -1 : ItemsList.IndexOf(item);
			syncing = false;
		}

		public IList ItemsList => ListOf(ItemsSource, Items);
		internal static IList ListOf(object s, IList items)
		{
			if (s == null) return items;
			if (s is System.Data.DataTable t) return t.DefaultView;
			if (s is IListSource ls && !(s is IList)) return ls.GetList();
			return s as IList ?? ((IEnumerable)s).Cast<object>().ToList();
		}
		protected static object Member(object item, string member)
		{
			if (item == null || string.IsNullOrEmpty(member)) return item;
			if (item is System.Data.DataRowView rv) return rv.Row.Table.Columns.Contains(member) ? rv[member] : null;
			return TypeDescriptor.GetProperties(item).Find(member, true)?.GetValue(item);
		}
		public object GetDisplayValueByKeyValue(object key) => Member(FindItem(key), DisplayMember);
		protected object FindItem(object value) => FindIn(ItemsList, ValueMember, value);
		internal static object FindIn(IList list, string valueMember, object value)
		{
			foreach (var it in list) if (Equals(Member(it, valueMember), value) || Convert.ToString(Member(it, valueMember)) == Convert.ToString(value) && value != null) return it;
			return null;
		}
		// The text a value shows with: its item's DisplayMember, or the value itself.
		internal static string DisplayOf(IList list, string valueMember, string displayMember, object value) => Convert.ToString(Member(FindIn(list, valueMember, value), displayMember) ?? value);

		bool syncing;
		void OnSelectedItemChanged(object item)
		{
			if (syncing) return;
			syncing = true;
			SelectedIndex = item == null ? -1 : ItemsList.IndexOf(item);
			EditValue = Member(item, ValueMember);
			syncing = false;
			SyncItems(() => { SelectedItems.Clear(); if (item != null) SelectedItems.Add(item); });
			SelectedIndexChanged?.Invoke(this, new RoutedEventArgs());
		}
		void OnSelectedIndexChanged(int index)
		{
			if (syncing) return;
			var list = ItemsList;
			SelectedItem = index >= 0 && index < list.Count ? list[index] : null;
		}
		protected override void OnEditValueChanged(object oldValue, object newValue)
		{
			if (!syncing)
			{
				syncing = true;
				var item = FindItem(newValue);
				SelectedItem = item;
				SelectedIndex = item == null ? -1 : ItemsList.IndexOf(item);
				// A list EditValue (of several choices) ticks the items whose ValueMember it holds.
				var values = newValue is IEnumerable several && !(newValue is string) ? several.Cast<object>().ToList() : null;
				if (values != null) { SelectedItems.Clear(); foreach (var i in ItemsList) if (FindIn(values, null, Member(i, ValueMember)) != null) SelectedItems.Add(i); }
				syncing = false;
				if (values == null) SyncItems(() => { SelectedItems.Clear(); if (item != null) SelectedItems.Add(item); });
				SelectedIndexChanged?.Invoke(this, new RoutedEventArgs());
			}
			base.OnEditValueChanged(oldValue, newValue);
		}
		protected override string FormatDisplay(object value) => value is IEnumerable values && !(value is string) ? string.Join(", ", values.Cast<object>().Select(FormatDisplay)) : DisplayOf(ItemsList, ValueMember, DisplayMember, value);
		protected override string EditValueToText(object value) => FormatDisplay(value);
		protected override object TextToEditValue(string text)
		{
			foreach (var it in ItemsList) if (Convert.ToString(Member(it, DisplayMember)) == text) return Member(it, ValueMember);
			return text;
		}
	}
	public class ComboBoxEdit : LookUpEditBase
	{
		public void SelectAllItems() { SelectedItems.Clear(); foreach (var i in ItemsList) SelectedItems.Add(i); }
		public void UnselectAllItems() => SelectedItems.Clear();
		public bool ApplyItemTemplateToSelectedItem { get; set; }

		// A checked combo: the chosen items' text, and a drop-down list where several are chosen.
		TextBox chosen;
		protected override void OnStyleSettingsChanged()
		{
			if (!(StyleSettings is CheckedComboBoxStyleSettings) || chosen != null) return;
			var popup = new Popup { Child = NewList(SelectionMode.Multiple), StaysOpen = false, PlacementTarget = this, MinWidth = 120, MaxHeight = 300 };
			var drop = new ToggleButton { Content = "▼", Focusable = false };
			drop.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsOpen") { Source = popup, Mode = BindingMode.TwoWay });
			popup.Opened += (s, e) => RaisePopupOpened();
			popup.Closed += (s, e) => RaisePopupClosed();
			chosen = new TextBox { IsReadOnly = true, VerticalContentAlignment = VerticalAlignment.Center };
			var panel = new DockPanel();
			DockPanel.SetDock(drop, Dock.Right);
			panel.Children.Add(drop);
			panel.Children.Add(popup);
			panel.Children.Add(chosen);
			SetInner(panel);
			OnSelectedItemsShown();
		}
		protected override void OnSelectedItemsShown() { if (chosen != null) chosen.Text = string.Join(", ", SelectedItems.Select(i => Convert.ToString(Member(i, DisplayMember)))); }
	}
	public class ListBoxEdit : LookUpEditBase
	{
		SelectionMode mode;
		public SelectionMode SelectionMode { get => mode; set { mode = value; SetInner(NewList(value)); } }
		protected override FrameworkElement CreateInner() => NewList(SelectionMode.Single);
	}

	public class DateEdit : PopupBaseEdit
	{
		public static readonly DependencyProperty DateTimeProperty = Reg(typeof(DateEdit), "DateTime", DateTime.MinValue, (d, e) => ((DateEdit)d).SetEditValue(e.NewValue, DateOf(((DateEdit)d).EditValue)), true);
		/// <summary>
		/// MinValue and MaxValue are not given to the DatePicker, so any date can be picked or
		/// typed, whereas DevExpress DateEdit limits the dates to this range.
		/// </summary>
		public static readonly DependencyProperty MinValueProperty = Reg(typeof(DateEdit), "MinValue", DateTime.MinValue);
		public static readonly DependencyProperty MaxValueProperty = Reg(typeof(DateEdit), "MaxValue", DateTime.MaxValue);
		public DateTime DateTime { get => (DateTime)GetValue(DateTimeProperty); set => SetValue(DateTimeProperty, value); }
		public DateTime MinValue { get => (DateTime)GetValue(MinValueProperty); set => SetValue(MinValueProperty, value); }
		public DateTime MaxValue { get => (DateTime)GetValue(MaxValueProperty); set => SetValue(MaxValueProperty, value); }
		/// <summary>
		/// ShowClearButton and ShowToday are only stored: the DatePicker shows no clear button and
		/// no today button either way.
		/// </summary>
		public bool ShowClearButton { get; set; }
		public bool ShowToday { get; set; }

		// A DatePicker whose chosen date is EditValue (null when none).
		DatePicker picker;
		bool picking;
		protected override FrameworkElement CreateInner()
		{
			picker = new DatePicker { VerticalContentAlignment = VerticalAlignment.Center };
			picker.SelectedDateChanged += (s, e) => { if (!picking) EditValue = picker.SelectedDate; };
			picker.CalendarOpened += (s, e) => RaisePopupOpened();
			picker.CalendarClosed += (s, e) => RaisePopupClosed();
			return picker;
		}
		protected override UIElement FocusTarget => picker;
		protected override bool PopupOpen { get => picker?.IsDropDownOpen ?? false; set { if (picker != null) picker.IsDropDownOpen = value; } }
		protected override object TextToEditValue(string text) => DateTime.TryParse(text, out var d) ? (object)d : null;
		static DateTime? DateOf(object value) => value is DateTime d ? d : DateTime.TryParse(value as string, out var p) ? p : (DateTime?)null;
		protected override void OnEditValueChanged(object oldValue, object newValue)
		{
			DateTime? date = DateOf(newValue);
			if (date.HasValue) DateTime = date.Value;
			if (picker != null && picker.SelectedDate != date) { picking = true; picker.SelectedDate = date; picking = false; }
			base.OnEditValueChanged(oldValue, newValue);
		}
	}

	public class SpinEdit : TextEdit
	{
		public static readonly DependencyProperty ValueProperty = Reg(typeof(SpinEdit), "Value", 0m, (d, e) => ((SpinEdit)d).SetEditValue(e.NewValue, decimal.TryParse(Convert.ToString(((SpinEdit)d).EditValue), out var v) ? v : (object)null), true);
		public decimal Value { get => (decimal)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
		/// <summary>
		/// MinValue, MaxValue and Increment are only stored: there are no spin buttons, the arrow
		/// keys don't step the value, and typed numbers are not clamped, unlike DevExpress
		/// SpinEdit.
		/// </summary>
		public decimal? MinValue { get; set; }
		public decimal? MaxValue { get; set; }
		public decimal Increment { get; set; } = 1m;
		public bool IsFloatValue { get; set; }
		protected override object TextToEditValue(string text) => decimal.TryParse(text, out var v) ? (object)v : null;
		protected override void OnEditValueChanged(object oldValue, object newValue)
		{
			if (newValue != null && decimal.TryParse(Convert.ToString(newValue), out var v) && v != Value) Value = v;
			base.OnEditValueChanged(oldValue, newValue);
		}
	}

	public class CheckEdit : BaseEdit
	{
		public static readonly DependencyProperty IsCheckedProperty = Reg<bool?>(typeof(CheckEdit), "IsChecked", false, (d, e) => ((CheckEdit)d).SetEditValue(e.NewValue, IsCheckedValue(((CheckEdit)d).EditValue)), true);
		public static readonly DependencyProperty ContentProperty = Reg<object>(typeof(CheckEdit), "Content", null);
		public bool? IsChecked { get => (bool?)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
		public object Content { get => GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
		public bool IsThreeState { get => box.IsThreeState; set => box.IsThreeState = value; }
		public event RoutedEventHandler Checked;
		public event RoutedEventHandler Unchecked;
		// A CheckBox whose IsChecked and Content are the editor's.
		CheckBox box;
		protected override FrameworkElement CreateInner()
		{
			box = new CheckBox { VerticalAlignment = VerticalAlignment.Center };
			box.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsChecked") { Source = this, Mode = BindingMode.TwoWay });
			box.SetBinding(ContentControl.ContentProperty, new Binding("Content") { Source = this });
			return box;
		}
		// What a value shows: a number is checked where it isn't 0 (the 0/1 columns that queries give, IF(…,0,1)), so that a click
		// toggles what shows; any other value than a bool or a number is neither.
		internal static bool? IsCheckedValue(object value)
		{
			if (value is bool b) return b;
			var code = (value as IConvertible)?.GetTypeCode() ?? TypeCode.Empty;
			return code >= TypeCode.SByte && code <= TypeCode.Decimal ? ((IConvertible)value).ToDouble(CultureInfo.InvariantCulture) != 0 : (bool?)null;
		}
		protected override void OnEditValueChanged(object oldValue, object newValue)
		{
			bool? v = IsCheckedValue(newValue);
			if (v != IsChecked) IsChecked = v;
			base.OnEditValueChanged(oldValue, newValue);
			(v == true ? Checked : Unchecked)?.Invoke(this, new RoutedEventArgs());
		}
	}

	public class PopupColorEdit : PopupBaseEdit
	{
		public static readonly DependencyProperty ColorProperty = Reg(typeof(PopupColorEdit), "Color", default(Color), (d, e) => ((PopupColorEdit)d).SetEditValue(e.NewValue, ((PopupColorEdit)d).EditValue ?? default(Color)), true);
		public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
		// The colour is typed as text (#AARRGGBB or a colour name); an emptied box has no colour (EditValue null, Color 0), as at start.
		protected override object TextToEditValue(string text) { if (string.IsNullOrWhiteSpace(text)) return null; try { return ColorConverter.ConvertFromString(text); } catch (FormatException) { return text; } }
		protected override void OnEditValueChanged(object oldValue, object newValue)
		{
			if (newValue is Color c && c != Color) Color = c;
			else if (newValue == null) Color = default(Color);
			base.OnEditValueChanged(oldValue, newValue);
		}
	}
	public class ProgressBarEdit : BaseEdit
	{
		ProgressBar bar;
		protected override FrameworkElement CreateInner() => bar = new ProgressBar();
		public double Minimum { get => bar.Minimum; set => bar.Minimum = value; }
		public double Maximum { get => bar.Maximum; set => bar.Maximum = value; }
		public double Value { get => Convert.ToDouble(EditValue ?? 0d); set => EditValue = value; }
		protected override void OnEditValueChanged(object oldValue, object newValue)
		{
			bar.Value = double.TryParse(Convert.ToString(newValue), out var v) ? v : 0;
			base.OnEditValueChanged(oldValue, newValue);
		}
	}

	public delegate void ClosePopupEventHandler(object sender, ClosePopupEventArgs e);
	public enum PopupCloseMode { Normal, Cancel, Closing }
	public class ClosePopupEventArgs : RoutedEventArgs
	{
		public ClosePopupEventArgs(PopupCloseMode closeMode, object editValue) { CloseMode = closeMode; EditValue = editValue; }
		public PopupCloseMode CloseMode { get; }
		public object EditValue { get; set; }
	}

	public class ButtonInfoBase : FrameworkContentElement
	{
		public bool IsLeft { get; set; }
		public object ToolTip { get; set; }
	}
	[System.Windows.Markup.ContentProperty("Content")]
	public class ButtonInfo : ButtonInfoBase
	{
		public object Content { get; set; }
		/// <summary>
		/// GlyphKind is not shown: a ButtonInfo without Content shows "..." here, whereas
		/// DevExpress draws the chosen glyph.
		/// </summary>
		public GlyphKind GlyphKind { get; set; }
		public bool IsDefaultButton { get; set; }
		public bool AllowDefaultButtonAction { get; set; }
		public event RoutedEventHandler Click;
		internal void RaiseClick() => Click?.Invoke(this, new RoutedEventArgs());
	}

	public class BaseEditStyleSettings : DependencyObject { }
	public class CheckedComboBoxStyleSettings : BaseEditStyleSettings { }
	public class ComboBoxStyleSettings : BaseEditStyleSettings { }
	public class RadioComboBoxStyleSettings : BaseEditStyleSettings { }

	public delegate void ValidationEventHandler(object sender, ValidationEventArgs e);
	public class ValidationEventArgs : RoutedEventArgs
	{
		public ValidationEventArgs(object value, CultureInfo culture) { Value = value; Culture = culture; }
		protected ValidationEventArgs(object source, object value, CultureInfo culture) : base(null, source) { Value = value; Culture = culture; }
		public object Value { get; }
		public CultureInfo Culture { get; }
		public bool IsValid { get; set; } = true;
		public object ErrorContent { get; set; }
		public DevExpress.XtraEditors.DXErrorProvider.ErrorType ErrorType { get; set; }
		public void SetError(object errorContent) { IsValid = false; ErrorContent = errorContent; }
	}
}

namespace DevExpress.Xpf.Editors.Settings
{
	public enum ProgressBarDisplayMode { Default, Content, Value, TaskbarValueOnly }
	public enum EditSettingsHorizontalAlignment { Default, Left, Right, Center, Stretch }
	public class BaseEditSettings : FrameworkContentElement
	{
		public EditSettingsHorizontalAlignment HorizontalContentAlignment { get; set; }
		public string DisplayFormat { get; set; }
		public bool AllowEditing { get; set; }
		public bool ShowEditorButtons { get; set; }
		public bool ValidateOnTextInput { get; set; }
		public bool AllowNullInput { get; set; }
		// The editor a grid cell of the column edits with, and the text the cell shows for a value.
		internal virtual BaseEdit CreateEditor() => new TextEdit();
		internal virtual string DisplayText(object value) => BaseEdit.Format(value, DisplayFormat);
	}
	public class TextEditSettings : BaseEditSettings
	{
		public string Mask { get; set; }
		public MaskType MaskType { get; set; }
		public bool MaskUseAsDisplayFormat { get; set; }
		public CharacterCasing CharacterCasing { get; set; }
		public TextWrapping TextWrapping { get; set; }
		public int MaxLength { get; set; }
		public bool AllowDefaultButton { get; set; }
		internal override BaseEdit CreateEditor() => Fill(new TextEdit());
		/// <summary>
		/// Only MaxLength and CharacterCasing reach the cell's editor. Mask, MaskType, TextWrapping
		/// and MaskUseAsDisplayFormat do not, whereas in DevExpress a column's settings set up the
		/// editors of its cells.
		/// </summary>
		internal T Fill<T>(T editor) where T : TextEditBase { editor.MaxLength = MaxLength; editor.CharacterCasing = CharacterCasing; return editor; }
	}
	[System.Windows.Markup.ContentProperty("Buttons")]
	public class ButtonEditSettings : TextEditSettings
	{
		public bool IsTextEditable { get; set; } = true;
		public bool AutoComplete { get; set; }
		public ObservableCollection<ButtonInfoBase> Buttons { get; } = new ObservableCollection<ButtonInfoBase>();
		public event RoutedEventHandler DefaultButtonClick;
		public ButtonEditSettings() { AllowDefaultButton = true; }
		// The cell's editor has the settings' buttons; its default button raises the settings' DefaultButtonClick.
		internal override BaseEdit CreateEditor()
		{
			var editor = Fill(new ButtonEdit { IsTextEditable = IsTextEditable, AllowDefaultButton = AllowDefaultButton });
			foreach (var b in Buttons) editor.Buttons.Add(b);
			editor.DefaultButtonClick += (s, e) => DefaultButtonClick?.Invoke(s, e);
			return editor;
		}
	}
	public class PopupBaseEditSettings : ButtonEditSettings
	{
		internal override BaseEdit CreateEditor() => Fill(new PopupBaseEdit());
	}
	public class MemoEditSettings : PopupBaseEditSettings
	{
		public bool AcceptsReturn { get; set; }
		public bool AcceptsTab { get; set; }
		internal override BaseEdit CreateEditor() => Fill(new MemoEdit());
	}
	public class PasswordBoxEditSettings : TextEditSettings
	{
		internal override BaseEdit CreateEditor() => new PasswordBoxEdit();
		// The cell shows one mask character (the PasswordBox's own) for each character of the password, not the password.
		internal override string DisplayText(object value) => new string('●', Convert.ToString(value).Length);
	}
	public class LookUpEditSettingsBase : PopupBaseEditSettings
	{
		public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(object), typeof(LookUpEditSettingsBase), new PropertyMetadata((d, e) => ((LookUpEditSettingsBase)d).ItemsSourceChanged?.Invoke((LookUpEditSettingsBase)d)));
		// New items of a grid column's combo (MjDataGrid gives code/name tables their members).
		internal event Action<LookUpEditSettingsBase> ItemsSourceChanged;
		public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
		public string DisplayMember { get; set; }
		public string ValueMember { get; set; }
		public bool IncrementalSearch { get; set; }
		public DataTemplate ItemTemplate { get; set; }
		public BaseEditStyleSettings StyleSettings { get; set; }
		public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();
		internal override BaseEdit CreateEditor() => FillLookUp(new ComboBoxEdit());
		internal T FillLookUp<T>(T editor) where T : LookUpEditBase
		{
			foreach (var i in Items) editor.Items.Add(i);
			editor.DisplayMember = DisplayMember;
			editor.ValueMember = ValueMember;
			editor.ItemTemplate = ItemTemplate;
			editor.StyleSettings = StyleSettings;
			editor.ItemsSource = ItemsSource;
			return editor;
		}
		internal override string DisplayText(object value) => LookUpEditBase.DisplayOf(LookUpEditBase.ListOf(ItemsSource, Items), ValueMember, DisplayMember, value);
	}
	public class ComboBoxEditSettings : LookUpEditSettingsBase
	{
		public bool ApplyItemTemplateToSelectedItem { get; set; }
	}
	public class DateEditSettings : PopupBaseEditSettings
	{
		internal override BaseEdit CreateEditor() => new DateEdit();
	}
	public class SpinEditSettings : TextEditSettings
	{
		public decimal? MinValue { get; set; }
		public decimal? MaxValue { get; set; }
		public bool IsFloatValue { get; set; }
		internal override BaseEdit CreateEditor() => Fill(new SpinEdit { MinValue = MinValue, MaxValue = MaxValue, IsFloatValue = IsFloatValue });
	}
	public class CheckEditSettings : BaseEditSettings
	{
		public bool IsThreeState { get; set; }
		internal override BaseEdit CreateEditor() => new CheckEdit { IsThreeState = IsThreeState };
	}
	public class PopupColorEditSettings : PopupBaseEditSettings
	{
		internal override BaseEdit CreateEditor() => new PopupColorEdit();
	}
	public class ProgressBarEditSettings : BaseEditSettings
	{
		public ProgressBarDisplayMode DisplayMode { get; set; }
		public System.Windows.Data.IValueConverter DisplayTextConverter { get; set; }
		public bool ShowText { get; set; }
		public double Minimum { get; set; }
		public double Maximum { get; set; } = 100;
		/// <summary>
		/// DisplayMode, ShowText and DisplayTextConverter are not passed on, so the cell's bar
		/// shows no text, unlike DevExpress, where they set the text the bar shows.
		/// </summary>
		internal override BaseEdit CreateEditor() => new ProgressBarEdit { Minimum = Minimum, Maximum = Maximum, IsReadOnly = true };
	}
}
