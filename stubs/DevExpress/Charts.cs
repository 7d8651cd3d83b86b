// Stand-in for DevExpress.Xpf.Charts: a chart keeps its diagram, series, titles and data members; it draws only plain WPF.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DevExpress.Xpf.Charts
{
	public enum ResolveOverlappingMode { None, Default, HideOverlapped, JustifyAroundPoint, JustifyAllAroundPoint }
	public enum ScaleType { Auto, Qualitative, Numerical, DateTime }

	[ContentProperty("Diagram")]
	public class ChartControl : Control
	{
		public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register("DataSource", typeof(object), typeof(ChartControl));
		public object DataSource { get => GetValue(DataSourceProperty); set => SetValue(DataSourceProperty, value); }
		public Diagram Diagram { get; set; }
		public Legend Legend { get; set; }
		public ObservableCollection<Title> Titles { get; } = new ObservableCollection<Title>();
		public ChartPrintOptions PrintOptions { get; set; } = new ChartPrintOptions();
		public bool AnimationMode { get; set; }
		public bool CrosshairEnabled { get; set; }
		public bool ToolTipEnabled { get; set; }
		/// <summary>
		/// Animate and UpdateData do nothing here, whereas the DevExpress chart replays its series
		/// animations and reloads its data.
		/// </summary>
		public void Animate() { }
		public void UpdateData() { }
		/// <summary>
		/// Hit testing finds nothing in this stub: every call gives a ChartHitInfo with no series,
		/// no point and InSeries false, while DevExpress reports what lies under the point.
		/// </summary>
		public ChartHitInfo CalcHitInfo(Point point) => new ChartHitInfo();
		/// <summary>
		/// Both exports write no file in this stub, unlike DevExpress, which saves the chart as an
		/// image or a PDF at the path.
		/// </summary>
		public void ExportToImage(string path) { }
		public void ExportToPdf(string path) { }
		/// <summary>
		/// No preview window opens and nothing goes to a printer here, unlike the DevExpress chart.
		/// </summary>
		public void ShowPrintPreview(Window owner) { }
		public void Print() { }
	}
	public class ChartHitInfo
	{
		public Series Series => null;
		public SeriesPoint SeriesPoint => null;
		public bool InSeries => false;
	}

	public abstract class ChartElement : FrameworkContentElement { }
	[ContentProperty("Series")]
	public abstract class Diagram : ChartElement
	{
		public ObservableCollection<Series> Series { get; } = new ObservableCollection<Series>();
	}
	public class XYDiagram2D : Diagram
	{
		public static readonly DependencyProperty SeriesAxisYProperty = DependencyProperty.RegisterAttached("SeriesAxisY", typeof(SecondaryAxisY2D), typeof(XYDiagram2D));
		public static SecondaryAxisY2D GetSeriesAxisY(Series series) => (SecondaryAxisY2D)series.GetValue(SeriesAxisYProperty);
		public static void SetSeriesAxisY(Series series, SecondaryAxisY2D value) => series.SetValue(SeriesAxisYProperty, value);
		public AxisX2D AxisX { get; set; } = new AxisX2D();
		public AxisY2D AxisY { get; set; } = new AxisY2D();
		public AxisX2D ActualAxisX => AxisX;
		public AxisY2D ActualAxisY => AxisY;
		public ObservableCollection<SecondaryAxisY2D> SecondaryAxesY { get; } = new ObservableCollection<SecondaryAxisY2D>();
		public bool Rotated { get; set; }
		public bool EnableAxisXNavigation { get; set; }
	}
	public class SimpleDiagram2D : Diagram { }

	public class AxisBase : ChartElement
	{
		public AxisTitle Title { get; set; }
		public Range VisualRange { get; set; }
		public Range WholeRange { get; set; }
		public AxisLabel Label { get; set; } = new AxisLabel();
		public AxisLabel ActualLabel => Label;
		public bool Visible { get; set; } = true;
	}
	public class AxisLabel : ChartElement { public string TextPattern { get; set; } }
	public class ChartPrintOptions
	{
		public PrintSizeMode SizeMode { get; set; }
	}
	public enum PrintSizeMode { None, Stretch, Zoom, ProportionalZoom, NonProportionalZoom }
	public class Axis2D : AxisBase { }
	public class AxisX2D : Axis2D { }
	public class AxisY2D : Axis2D { }
	public class SecondaryAxisY2D : AxisY2D { }
	[ContentProperty("Content")]
	public class TitleBase : ChartElement
	{
		public object Content { get; set; }
		public HorizontalAlignment HorizontalAlignment { get; set; }
		public VerticalAlignment VerticalAlignment { get; set; }
	}
	public class AxisTitle : TitleBase { }
	public enum Dock { Top, Bottom, Left, Right }
	public class Title : TitleBase
	{
		public Dock Dock { get; set; }
		public bool? Visible { get; set; }
	}
	public class Legend : ChartElement
	{
		public HorizontalPosition HorizontalPosition { get; set; }
		public VerticalPosition VerticalPosition { get; set; }
		public bool Visible { get; set; } = true;
	}
	public enum HorizontalPosition { LeftOutside, Left, Center, Right, RightOutside }
	public enum VerticalPosition { TopOutside, Top, Center, Bottom, BottomOutside }
	public class Range : ChartElement
	{
		public object MinValue { get; set; }
		public object MaxValue { get; set; }
		public bool AutoSideMargins { get; set; }
		public void SetMinMaxValues(object min, object max) { MinValue = min; MaxValue = max; }
	}

	public class SeriesLabel : ChartElement
	{
		public string TextPattern { get; set; }
		public bool Visible { get; set; }
		public ResolveOverlappingMode ResolveOverlappingMode { get; set; }
		public double Indent { get; set; }
		public bool ConnectorVisible { get; set; }
		public double ConnectorThickness { get; set; }
	}
	public class SeriesPoint : ChartElement
	{
		public SeriesPoint() { }
		public SeriesPoint(object argument, double value) { Argument = argument?.ToString(); Value = value; }
		public string Argument { get; set; }
		public double Value { get; set; }
		public object Tag { get; set; }
	}
	[ContentProperty("Points")]
	public class Series : ChartElement
	{
		public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register("DataSource", typeof(object), typeof(Series));
		public object DataSource { get => GetValue(DataSourceProperty); set => SetValue(DataSourceProperty, value); }
		public string ArgumentDataMember { get; set; }
		public string ValueDataMember { get; set; }
		public string DisplayName { get; set; }
		public ScaleType ArgumentScaleType { get; set; }
		public ScaleType ValueScaleType { get; set; }
		public bool LabelsVisibility { get; set; }
		public bool ShowInLegend { get; set; } = true;
		public SeriesLabel Label { get; set; } = new SeriesLabel();
		public SeriesLabel ActualLabel => Label;
		public ObservableCollection<SeriesPoint> Points { get; } = new ObservableCollection<SeriesPoint>();
		public object Tag { get; set; }
		public System.Windows.Media.Brush Brush { get; set; }
	}
	public class XYSeries : Series { }
	public class XYSeries2D : XYSeries { }
	public class BarSeries2D : XYSeries2D
	{
		public double BarWidth { get; set; }
		public Bar2DModel Model { get; set; }
		public Bar2DAnimationBase PointAnimation { get; set; }
	}
	public class BarSideBySideSeries2D : BarSeries2D { }
	public class BarStackedSeries2D : BarSeries2D { }
	public class LineSeries2D : XYSeries2D
	{
		public bool MarkerVisible { get; set; }
		public int MarkerSize { get; set; }
		public Marker2DModel MarkerModel { get; set; }
		public SeriesAnimationBase PointAnimation { get; set; }
	}
	public class SplineSeries2D : LineSeries2D { public double LineTension { get; set; } }
	public abstract class Marker2DModel : ChartElement { }
	public class CircleMarker2DModel : Marker2DModel { }
	public class SimpleMarker2DModel : Marker2DModel { }
	public abstract class SeriesAnimationBase : ChartElement { }
	public class Marker2DFadeInAnimation : SeriesAnimationBase { }
	public class Marker2DSlideFromLeftBottomCornerAnimation : SeriesAnimationBase { }
	public class PieSeries2D : Series { }
	public abstract class Bar2DModel : ChartElement { }
	public class TransparentBar2DModel : Bar2DModel { }
	public abstract class Bar2DAnimationBase : SeriesAnimationBase { }
	public class Bar2DFadeInAnimation : Bar2DAnimationBase { }
}
