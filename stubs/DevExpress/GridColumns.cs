// Stand-in for DevExpress.Xpf.Grid columns, bands and summaries: keep what is set (a change of what a column shows redraws the grid's columns); draw nothing.
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.XtraGrid;

namespace DevExpress.Xpf.Grid
{
	public enum FixedStyle { None, Left, Right }
	public enum ColumnFilterMode { Value, DisplayText }
	public enum FilterPopupMode { Default, List, CheckedList, Custom, Excel }
	public enum AutoFilterCondition { Default, Like, Equals, Contains }

	// A star width ("*", "3*") leaves the column without a fixed width (NaN).
	public class ColumnWidthConverter : System.ComponentModel.DoubleConverter
	{
		public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value) =>
			value is string s && s.Trim().EndsWith("*") ? double.NaN : base.ConvertFrom(context, culture, value);
	}

	public abstract class BaseColumn : FrameworkContentElement
	{
		protected static DependencyProperty Reg<T>(string name, T def, PropertyChangedCallback cb = null) =>
			DependencyProperty.Register(name, typeof(T), typeof(BaseColumn), new FrameworkPropertyMetadata(def, cb));
		// A change of what the grid shows of a column shows the grid's columns anew.
		internal static void Shown(DependencyObject d, DependencyPropertyChangedEventArgs e) => (d as ColumnBase)?.OwnerControl?.ShowColumns();
		public static readonly DependencyProperty HeaderProperty = Reg<object>("Header", null, Shown);
		public static readonly DependencyProperty VisibleProperty = Reg("Visible", true, Shown);
		public static readonly DependencyProperty VisibleIndexProperty = Reg("VisibleIndex", -1, Shown);
		public static readonly DependencyProperty WidthProperty = Reg("Width", double.NaN, Shown);
		/// <summary>
		/// Fixed is only stored here and redraws nothing, unlike DevExpress, which moves a fixed
		/// column to the grid's left or right edge.
		/// </summary>
		public static readonly DependencyProperty FixedProperty = Reg("Fixed", FixedStyle.None);
		public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
		public bool Visible { get => (bool)GetValue(VisibleProperty); set => SetValue(VisibleProperty, value); }
		// A grid's column counts its VisibleIndex among the visible columns only (a hidden one has -1), as in DevExpress. The property
		// holds its place among all the grid's columns, hidden ones included, so that a column shown again comes back where it was; a set
		// puts it before the visible column now at that index (past the last one at the end), and -1 leaves it where it is.
		public int VisibleIndex
		{
			get => OwnerGrid is GridControl g ? (Visible ? g.OrderedColumns().Where(c => c.Visible).ToList().IndexOf((GridColumn)this) : -1) : Place;
			set { if (OwnerGrid is GridControl g) g.MoveColumn((GridColumn)this, value); else Place = value; }
		}
		internal int Place { get => (int)GetValue(VisibleIndexProperty); set => SetValue(VisibleIndexProperty, value); }
		GridControl OwnerGrid => this is GridColumn c && c.OwnerControl is GridControl g && g.Columns.Contains(c) ? g : null;
		[System.ComponentModel.TypeConverter(typeof(ColumnWidthConverter))]
		public double Width { get => (double)GetValue(WidthProperty); set => SetValue(WidthProperty, value); }
		public FixedStyle Fixed { get => (FixedStyle)GetValue(FixedProperty); set => SetValue(FixedProperty, value); }
		public HorizontalAlignment HorizontalHeaderContentAlignment { get; set; }
		public double MinWidth { get; set; }
		/// <summary>
		/// ActualWidth here is Width itself, or 0 for an unset width, and ignores MinWidth and
		/// layout, unlike DevExpress, which gives the width the column is drawn at.
		/// </summary>
		public double ActualWidth => double.IsNaN(Width) ? 0 : Width;
		public bool AllowResizing { get; set; } = true;
		public bool AllowPrinting { get; set; } = true;
		public bool AllowMoving { get; set; } = true;
	}

	public abstract class ColumnBase : BaseColumn
	{
		public static readonly DependencyProperty FieldNameProperty = Reg("FieldName", "");
		public static readonly DependencyProperty AllowEditingProperty = Reg("AllowEditing", DefaultBoolean.Default);
		public static readonly DependencyProperty ReadOnlyProperty = Reg("ReadOnly", false);
		public static readonly DependencyProperty EditSettingsProperty = Reg<BaseEditSettings>("EditSettings", null, Shown);
		public static readonly DependencyProperty CellTemplateProperty = Reg<DataTemplate>("CellTemplate", null, Shown);
		public static readonly DependencyProperty HeaderTemplateProperty = Reg<DataTemplate>("HeaderTemplate", null);
		public static readonly DependencyProperty ShowInColumnChooserProperty = Reg("ShowInColumnChooser", true);

		public string FieldName { get => (string)GetValue(FieldNameProperty); set => SetValue(FieldNameProperty, value); }
		public DefaultBoolean AllowEditing { get => (DefaultBoolean)GetValue(AllowEditingProperty); set => SetValue(AllowEditingProperty, value); }
		public bool ReadOnly { get => (bool)GetValue(ReadOnlyProperty); set => SetValue(ReadOnlyProperty, value); }
		public BaseEditSettings EditSettings { get => (BaseEditSettings)GetValue(EditSettingsProperty); set => SetValue(EditSettingsProperty, value); }
		public DataTemplate CellTemplate { get => (DataTemplate)GetValue(CellTemplateProperty); set => SetValue(CellTemplateProperty, value); }
		public DataTemplate HeaderTemplate { get => (DataTemplate)GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }
		public bool ShowInColumnChooser { get => (bool)GetValue(ShowInColumnChooserProperty); set => SetValue(ShowInColumnChooserProperty, value); }
		public BindingBase Binding { get; set; }
		public UnboundColumnType UnboundType { get; set; }
		public string UnboundExpression { get; set; }
		public ColumnSortMode SortMode { get; set; }
		public bool FixedWidth { get; set; }
		public DefaultBoolean AllowSorting { get; set; }
		public bool AllowColumnMRUFilterList { get; set; }
		public bool AllowReadOnlyEditor { get; set; }
		public bool AllowDefaultButton { get; set; }
		public bool IsSmart { get; set; }
		public ColumnFilterMode ColumnFilterMode { get; set; }
		public FilterPopupMode FilterPopupMode { get; set; }
		public AutoFilterCondition AutoFilterCondition { get; set; }
		public HorizontalAlignment HeaderHorzAlignment { get; set; }
		public VerticalAlignment VerticalAlignment { get; set; }
		public Brush Foreground { get; set; }
		public BindingGroup BindingGroup { get; set; }
		public bool ShowValidationAttributeErrors { get; set; }
		public bool EditFormVisible { get; set; } = true;
		public DataControlBase OwnerControl { get; internal set; }
		public Style CellStyle { get; set; }
		public Style ColumnHeaderContentStyle { get; set; }
		public bool? AllowCellMerge { get; set; }
		public int GroupIndex { get; set; } = -1;
		public int SortIndex { get; set; } = -1;
		public DevExpress.Data.ColumnSortOrder SortOrder { get; set; }
		/// <summary>
		/// ActualEditSettings is just EditSettings in this stub, so it is null when none is set,
		/// unlike DevExpress, which supplies default settings for the column.
		/// </summary>
		public BaseEditSettings ActualEditSettings => EditSettings;
		public System.Collections.Generic.IList<GridSummaryItem> TotalSummaries => (OwnerControl as GridControl)?.TotalSummary.Where(s => s.FieldName == FieldName).ToList() ?? new System.Collections.Generic.List<GridSummaryItem>();
		public bool HasTotalSummaries => TotalSummaries.Count > 0;
		public DataViewBase View => OwnerControl?.View;
		/// <summary>
		/// HeaderCaption here is null when there is no Header, unlike DevExpress, which falls back
		/// to a caption made from FieldName.
		/// </summary>
		public string HeaderCaption => Header?.ToString();

		// The grid's commit raises Validate with this routed event, as the grid's own events carry theirs.
		public static readonly RoutedEvent ValidateEvent = EventManager.RegisterRoutedEvent("Validate", RoutingStrategy.Direct, typeof(GridCellValidationEventHandler), typeof(ColumnBase));
		public event GridCellValidationEventHandler Validate;
		internal void RaiseValidate(GridCellValidationEventArgs e) => Validate?.Invoke(this, e);
		internal bool HandlesValidate => Validate != null;
		// Opened by its view's XAML (AllowEditing="True" once the XAML has set the column up), as against opened later in code.
		internal bool OpenedInView { get; private set; }
		public override void EndInit() { base.EndInit(); OpenedInView = AllowEditing == DefaultBoolean.True; }
	}

	public class GridColumnBase : ColumnBase { }
	public class GridColumn : GridColumnBase
	{
		public System.Collections.Generic.IList<GridSummaryItem> GroupSummary => (OwnerControl as GridControl)?.GroupSummary.Where(s => s.FieldName == FieldName).ToList() ?? new System.Collections.Generic.List<GridSummaryItem>();
		public GridControlBand ParentBand { get; internal set; }
	}

	public class BandBase : BaseColumn { }
	[ContentProperty("Columns")]
	public class GridControlBand : BandBase
	{
		public GridControlBand() { Columns = new BandColumnCollection(this); Bands = new ObservableCollection<GridControlBand>(); Bands.CollectionChanged += (s, e) => { if (Grid != null) Attach(Grid); }; }
		public BandColumnCollection Columns { get; }
		public ObservableCollection<GridControlBand> Bands { get; }
		internal GridControl Grid { get; private set; }
		internal void Attach(GridControl grid)
		{
			Grid = grid;
			foreach (var c in Columns) grid.AdoptColumn(c);
			foreach (var b in Bands) b.Attach(grid);
		}
	}

	// Band columns are columns of the grid as well, as in GridControl.Columns.
	public class BandColumnCollection : ObservableCollection<GridColumn>
	{
		readonly GridControlBand owner;
		public BandColumnCollection(GridControlBand owner) { this.owner = owner; }
		protected override void InsertItem(int index, GridColumn item)
		{
			item.ParentBand = owner;
			base.InsertItem(index, item);
			owner.Grid?.AdoptColumn(item);
		}
	}
	public class GridBandCollection : ObservableCollection<GridControlBand>
	{
		readonly GridControl grid;
		public GridBandCollection(GridControl grid) { this.grid = grid; }
		protected override void InsertItem(int index, GridControlBand item)
		{
			base.InsertItem(index, item);
			item.Attach(grid);
		}
		protected override void RemoveItem(int index)
		{
			foreach (var c in this[index].Columns) grid.Columns.Remove(c);
			base.RemoveItem(index);
		}
		protected override void ClearItems()
		{
			foreach (var b in this) foreach (var c in b.Columns) grid.Columns.Remove(c);
			base.ClearItems();
		}
	}

	public class SummaryItemBase : FrameworkContentElement
	{
		public string FieldName { get; set; }
		public SummaryItemType SummaryType { get; set; }
		public string DisplayFormat { get; set; }
		public string ShowInColumn { get; set; }
		public bool Visible { get; set; } = true;
		public GridSummaryItemAlignment Alignment { get; set; }
	}
	public enum GridSummaryItemAlignment { Default, Left, Right }
	public class GridSummaryItem : SummaryItemBase { }
	public class GridSummaryItemCollection : ObservableCollection<GridSummaryItem>
	{
		public GridSummaryItem Add(SummaryItemType summaryType, string fieldName)
		{
			var item = new GridSummaryItem { SummaryType = summaryType, FieldName = fieldName };
			Add(item);
			return item;
		}
	}
}

namespace DevExpress.Xpf.Grid
{
	using DevExpress.Xpf.Core.ConditionalFormatting;
	public class FormatConditionBase : FrameworkContentElement
	{
		public string FieldName { get; set; }
		public string Expression { get; set; }
		public string PredefinedFormatName { get; set; }
		public bool ApplyToRow { get; set; }
		public Format Format { get; set; }
	}
	public class FormatCondition : FormatConditionBase
	{
		public object Value1 { get; set; }
		public object Value2 { get; set; }
		public ConditionRule ValueRule { get; set; }
	}
}

namespace DevExpress.Xpf.Core.ConditionalFormatting
{
	public enum ConditionRule { None, Equal, NotEqual, Between, NotBetween, Less, Greater, GreaterOrEqual, LessOrEqual, Expression }
	public class Format : FrameworkContentElement
	{
		public System.Windows.Media.Brush Background { get; set; }
		public System.Windows.Media.Brush Foreground { get; set; }
		public FontWeight? FontWeight { get; set; }
	}
}
