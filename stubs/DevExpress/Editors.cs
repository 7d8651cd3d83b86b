// Stand-in for DevExpress.Xpf.Editors (TextEdit, ComboBoxEdit, DateEdit, SpinEdit, CheckEdit...): keep EditValue and raise its change events; draw only plain WPF.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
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

	public class BaseEdit : Control
	{
		protected static DependencyProperty Reg<T>(Type owner, string name, T def, PropertyChangedCallback cb = null, bool twoWay = false) =>
			DependencyProperty.Register(name, typeof(T), owner, new FrameworkPropertyMetadata(def, twoWay ? FrameworkPropertyMetadataOptions.BindsTwoWayByDefault : 0, cb));

		public static readonly DependencyProperty EditValueProperty = Reg<object>(typeof(BaseEdit), "EditValue", null, (d, e) => ((BaseEdit)d).OnEditValueChanged(e.OldValue, e.NewValue), true);
		public static readonly DependencyProperty IsReadOnlyProperty = Reg(typeof(BaseEdit), "IsReadOnly", false);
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
		public bool ValidateOnTextInput { get; set; }
		public bool HasValidationError { get; private set; }
		public BaseEditSettings Settings { get; set; }

		public event EditValueChangedEventHandler EditValueChanged;
		public event EditValueChangingEventHandler EditValueChanging;
		public event ValidationEventHandler Validate;

		bool reverting;
		protected virtual void OnEditValueChanged(object oldValue, object newValue)
		{
			if (reverting) return;
			var changing = new EditValueChangingEventArgs(oldValue, newValue);
			EditValueChanging?.Invoke(this, changing);
			if (changing.IsCancel) { reverting = true; EditValue = oldValue; reverting = false; return; }
			DisplayText = FormatDisplay(newValue);
			EditValueChanged?.Invoke(this, new EditValueChangedEventArgs(oldValue, newValue));
		}
		protected virtual string FormatDisplay(object value) =>
			value is IFormattable f && !string.IsNullOrEmpty(DisplayFormatString) ? f.ToString(DisplayFormatString.Replace("{0:", "").TrimEnd('}'), CultureInfo.CurrentCulture) : Convert.ToString(value);

		public bool DoValidate()
		{
			var e = new ValidationEventArgs(EditValue, CultureInfo.CurrentCulture);
			Validate?.Invoke(this, e);
			HasValidationError = !e.IsValid;
			return e.IsValid;
		}
		public void SelectAll() { }
		public void ClearError() => HasValidationError = false;
	}

	public class TextEditBase : BaseEdit
	{
		public static readonly DependencyProperty TextProperty = Reg(typeof(TextEditBase), "Text", "", (d, e) => ((TextEditBase)d).OnTextChanged((string)e.NewValue), true);
		public static readonly DependencyProperty MaskProperty = Reg(typeof(TextEditBase), "Mask", "");
		public static readonly DependencyProperty MaskTypeProperty = Reg(typeof(TextEditBase), "MaskType", MaskType.None);
		public static readonly DependencyProperty TextWrappingProperty = Reg(typeof(TextEditBase), "TextWrapping", TextWrapping.NoWrap);
		public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
		public string Mask { get => (string)GetValue(MaskProperty); set => SetValue(MaskProperty, value); }
		public MaskType MaskType { get => (MaskType)GetValue(MaskTypeProperty); set => SetValue(MaskTypeProperty, value); }
		public TextWrapping TextWrapping { get => (TextWrapping)GetValue(TextWrappingProperty); set => SetValue(TextWrappingProperty, value); }
		public bool MaskUseAsDisplayFormat { get; set; }
		public CultureInfo MaskCulture { get; set; }
		public CharacterCasing CharacterCasing { get; set; }
		public int MaxLength { get; set; }
		public bool AcceptsReturn { get; set; }
		public bool AcceptsTab { get; set; }
		public TextAlignment TextAlignment { get; set; }
		public int SelectionStart { get; set; }
		public int SelectionLength { get; set; }
		public int CaretIndex { get; set; }
		public string SelectedText { get; set; }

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
		public string Password { get => Text; set => Text = value; }
	}
	[System.Windows.Markup.ContentProperty("Buttons")]
	public class ButtonEdit : TextEdit
	{
		public bool AllowDefaultButton { get; set; } = true;
		public bool IsTextEditable { get; set; } = true;
		public ObservableCollection<ButtonInfoBase> Buttons { get; } = new ObservableCollection<ButtonInfoBase>();
		public event RoutedEventHandler DefaultButtonClick;
	}
	public class PopupBaseEdit : ButtonEdit
	{
		public bool IsPopupOpen { get; set; }
		public void ShowPopup() => IsPopupOpen = true;
		public void ClosePopup() => IsPopupOpen = false;
		public event RoutedEventHandler PopupOpened;
		public event ClosePopupEventHandler PopupClosed;
	}
	public class MemoEdit : PopupBaseEdit { }

	// Items editors: EditValue is the ValueMember of the selected item (the item itself without a ValueMember).
	public class LookUpEditBase : PopupBaseEdit
	{
		public static readonly DependencyProperty ItemsSourceProperty = Reg<object>(typeof(LookUpEditBase), "ItemsSource", null);
		public static readonly DependencyProperty SelectedItemProperty = Reg<object>(typeof(LookUpEditBase), "SelectedItem", null, (d, e) => ((LookUpEditBase)d).OnSelectedItemChanged(e.NewValue), true);
		public static readonly DependencyProperty SelectedIndexProperty = Reg(typeof(LookUpEditBase), "SelectedIndex", -1, (d, e) => ((LookUpEditBase)d).OnSelectedIndexChanged((int)e.NewValue), true);
		public static readonly DependencyProperty DisplayMemberProperty = Reg(typeof(LookUpEditBase), "DisplayMember", "");
		public static readonly DependencyProperty ValueMemberProperty = Reg(typeof(LookUpEditBase), "ValueMember", "");
		public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
		public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
		public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
		public string DisplayMember { get => (string)GetValue(DisplayMemberProperty); set => SetValue(DisplayMemberProperty, value); }
		public string ValueMember { get => (string)GetValue(ValueMemberProperty); set => SetValue(ValueMemberProperty, value); }
		public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();
		public bool AutoComplete { get; set; }
		public bool IncrementalFiltering { get; set; }
		public bool ImmediatePopup { get; set; }
		public BaseEditStyleSettings StyleSettings { get; set; }
		public DataTemplate ItemTemplate { get; set; }
		public event RoutedEventHandler SelectedIndexChanged;

		public IList ItemsList
		{
			get
			{
				object s = ItemsSource;
				if (s == null) return Items;
				if (s is System.Data.DataTable t) return t.DefaultView;
				if (s is IListSource ls && !(s is IList)) return ls.GetList();
				return s as IList ?? ((IEnumerable)s).Cast<object>().ToList();
			}
		}
		protected static object Member(object item, string member)
		{
			if (item == null || string.IsNullOrEmpty(member)) return item;
			if (item is System.Data.DataRowView rv) return rv.Row.Table.Columns.Contains(member) ? rv[member] : null;
			return TypeDescriptor.GetProperties(item).Find(member, true)?.GetValue(item);
		}
		public object GetDisplayValueByKeyValue(object key) => Member(FindItem(key), DisplayMember);
		protected object FindItem(object value)
		{
			foreach (var it in ItemsList) if (Equals(Member(it, ValueMember), value) || Convert.ToString(Member(it, ValueMember)) == Convert.ToString(value) && value != null) return it;
			return null;
		}

		bool syncing;
		void OnSelectedItemChanged(object item)
		{
			if (syncing) return;
			syncing = true;
			SelectedIndex = item == null ? -1 : ItemsList.IndexOf(item);
			EditValue = Member(item, ValueMember);
			syncing = false;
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
				syncing = false;
				SelectedIndexChanged?.Invoke(this, new RoutedEventArgs());
			}
			base.OnEditValueChanged(oldValue, newValue);
		}
		protected override string FormatDisplay(object value) => Convert.ToString(Member(FindItem(value), DisplayMember) ?? value);
		protected override string EditValueToText(object value) => FormatDisplay(value);
		protected override object TextToEditValue(string text)
		{
			foreach (var it in ItemsList) if (Convert.ToString(Member(it, DisplayMember)) == text) return Member(it, ValueMember);
			return text;
		}
	}
	public class ComboBoxEdit : LookUpEditBase
	{
		public ObservableCollection<object> SelectedItems { get; } = new ObservableCollection<object>();
		public void SelectAllItems() { SelectedItems.Clear(); foreach (var i in ItemsList) SelectedItems.Add(i); }
		public void UnselectAllItems() => SelectedItems.Clear();
		public bool ApplyItemTemplateToSelectedItem { get; set; }
	}
	public class ListBoxEdit : LookUpEditBase
	{
		public SelectionMode SelectionMode { get; set; }
		public ObservableCollection<object> SelectedItems { get; } = new ObservableCollection<object>();
	}

	public class DateEdit : PopupBaseEdit
	{
		public static readonly DependencyProperty DateTimeProperty = Reg(typeof(DateEdit), "DateTime", DateTime.MinValue, (d, e) => ((DateEdit)d).EditValue = e.NewValue, true);
		public static readonly DependencyProperty MinValueProperty = Reg(typeof(DateEdit), "MinValue", DateTime.MinValue);
		public static readonly DependencyProperty MaxValueProperty = Reg(typeof(DateEdit), "MaxValue", DateTime.MaxValue);
		public DateTime DateTime { get => (DateTime)GetValue(DateTimeProperty); set => SetValue(DateTimeProperty, value); }
		public DateTime MinValue { get => (DateTime)GetValue(MinValueProperty); set => SetValue(MinValueProperty, value); }
		public DateTime MaxValue { get => (DateTime)GetValue(MaxValueProperty); set => SetValue(MaxValueProperty, value); }
		public bool ShowClearButton { get; set; }
		public bool ShowToday { get; set; }
		protected override object TextToEditValue(string text) => DateTime.TryParse(text, out var d) ? (object)d : null;
		protected override void OnEditValueChanged(object oldValue, object newValue)
		{
			if (newValue is DateTime d) DateTime = d;
			base.OnEditValueChanged(oldValue, newValue);
		}
	}

	public class SpinEdit : TextEdit
	{
		public static readonly DependencyProperty ValueProperty = Reg(typeof(SpinEdit), "Value", 0m, (d, e) => ((SpinEdit)d).EditValue = e.NewValue, true);
		public decimal Value { get => (decimal)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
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
		public static readonly DependencyProperty IsCheckedProperty = Reg<bool?>(typeof(CheckEdit), "IsChecked", false, (d, e) => ((CheckEdit)d).EditValue = e.NewValue, true);
		public static readonly DependencyProperty ContentProperty = Reg<object>(typeof(CheckEdit), "Content", null);
		public bool? IsChecked { get => (bool?)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
		public object Content { get => GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
		public bool IsThreeState { get; set; }
		public event RoutedEventHandler Checked;
		public event RoutedEventHandler Unchecked;
		protected override void OnEditValueChanged(object oldValue, object newValue)
		{
			bool? v = newValue as bool?;
			if (v != IsChecked) IsChecked = v;
			base.OnEditValueChanged(oldValue, newValue);
			(v == true ? Checked : Unchecked)?.Invoke(this, new RoutedEventArgs());
		}
	}

	public class PopupColorEdit : PopupBaseEdit
	{
		public static readonly DependencyProperty ColorProperty = Reg(typeof(PopupColorEdit), "Color", Colors.Transparent, (d, e) => ((PopupColorEdit)d).EditValue = e.NewValue, true);
		public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
	}
	public class ProgressBarEdit : BaseEdit
	{
		public double Minimum { get; set; }
		public double Maximum { get; set; } = 100;
		public double Value { get => Convert.ToDouble(EditValue ?? 0d); set => EditValue = value; }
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
		public GlyphKind GlyphKind { get; set; }
		public bool IsDefaultButton { get; set; }
		public bool AllowDefaultButtonAction { get; set; }
		public event RoutedEventHandler Click;
	}

	public class BaseEditStyleSettings : DependencyObject { }
	public class CheckedComboBoxStyleSettings : BaseEditStyleSettings { }
	public class ComboBoxStyleSettings : BaseEditStyleSettings { }
	public class RadioComboBoxStyleSettings : BaseEditStyleSettings { }

	public delegate void ValidationEventHandler(object sender, ValidationEventArgs e);
	public class ValidationEventArgs : RoutedEventArgs
	{
		public ValidationEventArgs(object value, CultureInfo culture) { Value = value; Culture = culture; }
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
	}
	[System.Windows.Markup.ContentProperty("Buttons")]
	public class ButtonEditSettings : TextEditSettings
	{
		public bool IsTextEditable { get; set; } = true;
		public bool AutoComplete { get; set; }
		public ObservableCollection<ButtonInfoBase> Buttons { get; } = new ObservableCollection<ButtonInfoBase>();
		public event RoutedEventHandler DefaultButtonClick;
	}
	public class PopupBaseEditSettings : ButtonEditSettings { }
	public class MemoEditSettings : PopupBaseEditSettings
	{
		public bool AcceptsReturn { get; set; }
		public bool AcceptsTab { get; set; }
	}
	public class PasswordBoxEditSettings : TextEditSettings { }
	public class LookUpEditSettingsBase : PopupBaseEditSettings
	{
		public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(object), typeof(LookUpEditSettingsBase));
		public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
		public string DisplayMember { get; set; }
		public string ValueMember { get; set; }
		public bool IncrementalSearch { get; set; }
		public DataTemplate ItemTemplate { get; set; }
		public BaseEditStyleSettings StyleSettings { get; set; }
		public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();
	}
	public class ComboBoxEditSettings : LookUpEditSettingsBase
	{
		public bool ApplyItemTemplateToSelectedItem { get; set; }
	}
	public class DateEditSettings : PopupBaseEditSettings { }
	public class SpinEditSettings : TextEditSettings
	{
		public decimal? MinValue { get; set; }
		public decimal? MaxValue { get; set; }
		public bool IsFloatValue { get; set; }
	}
	public class CheckEditSettings : BaseEditSettings
	{
		public bool IsThreeState { get; set; }
	}
	public class PopupColorEditSettings : PopupBaseEditSettings { }
	public class ProgressBarEditSettings : BaseEditSettings
	{
		public ProgressBarDisplayMode DisplayMode { get; set; }
		public System.Windows.Data.IValueConverter DisplayTextConverter { get; set; }
		public bool ShowText { get; set; }
		public double Minimum { get; set; }
		public double Maximum { get; set; } = 100;
	}
}
