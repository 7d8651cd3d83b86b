// Stand-in for DevExpress.Xpf.TreeMap, DevExpress.Xpf.LayoutControl and DevExpress.Xpf.Controls: keep what is set; draw only plain WPF.
using System;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.TreeMap
{
	public class TreeMapDataAdapterBase : FrameworkContentElement { public object DataSource { get; set; } }
	public class TreeMapFlatDataAdapter : TreeMapDataAdapterBase
	{
		public string LabelDataMember { get; set; }
		public string ValueDataMember { get; set; }
	}
	public class TreeMapSelectionChangedEventArgs : RoutedEventArgs
	{
		public System.Collections.IList Selection { get; set; } = new System.Collections.ArrayList();
	}
	public class TreeMapControl : Control
	{
		public TreeMapDataAdapterBase DataAdapter { get; set; }
		/// <summary>
		/// SelectionChanged is never raised and nothing is drawn from DataAdapter, unlike
		/// DevExpress, which draws the tree map and raises the event on selection.
		/// </summary>
		public event EventHandler<TreeMapSelectionChangedEventArgs> SelectionChanged;
	}
}

namespace DevExpress.Xpf.LayoutControl
{
	public class LayoutControlBase : Panel { }
	public class FlowLayoutControl : ItemsControl
	{
		public bool AllowItemMoving { get; set; }
		public bool AllowLayerSizing { get; set; }
		public Orientation Orientation { get; set; }
		public Size MaximizedElementOriginalSize { get; set; }
		public event EventHandler<DevExpress.Xpf.Core.ValueChangedEventArgs<Size>> ItemsSizeChanged;
	}
	public class LayoutControl : StackPanel { }
	public class LayoutGroup : StackPanel { public object Header { get; set; } }
	public class LayoutItem : ContentControl { public object Label { get; set; } }
}

namespace DevExpress.Xpf.Controls
{
	public class ControlGroup : ItemsControl
	{
		public int ColSpan { get; set; }
		public double ItemSpace { get; set; }
	}
}
