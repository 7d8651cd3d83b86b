// Stand-in for DevExpress.Xpf.Bars (bar items, links, popup menus, menu customization actions): keeps items and raises ItemClick; draws only plain WPF.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Bars
{
	public interface IControllerAction { }
	public class BarManagerActionCollection : ObservableCollection<IControllerAction> { }
	public class RemoveBarItemAndLinkAction : FrameworkContentElement, IControllerAction
	{
		public string ItemName { get; set; }
		public int ItemLinkIndex { get; set; } = -1;
	}
	public class InsertBarItemLinkAction : FrameworkContentElement, IControllerAction
	{
		public BarItemLinkBase ItemLink { get; set; }
		public int ItemLinkIndex { get; set; } = -1;
	}

	public class ItemClickEventArgs : RoutedEventArgs
	{
		public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
		public BarItem Item { get; }
		public BarItemLink Link { get; }
	}
	public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

	public class BarItem : FrameworkContentElement, IControllerAction
	{
		public object Content { get; set; }
		public object Glyph { get; set; }
		public object Hint { get; set; }
		public bool IsEnabled { get; set; } = true;
		public bool IsVisible { get; set; } = true;
		public event ItemClickEventHandler ItemClick;
		public void PerformClick() => ItemClick?.Invoke(this, new ItemClickEventArgs(this, null));
	}
	public class BarButtonItem : BarItem { }
	public class BarCheckItem : BarItem
	{
		public bool? IsChecked { get; set; }
	}
	public class BarSubItem : BarItem
	{
		public ObservableCollection<BarItemLinkBase> ItemLinks { get; } = new ObservableCollection<BarItemLinkBase>();
	}
	public class BarItemLinkBase : FrameworkContentElement, IControllerAction
	{
		public bool IsVisible { get; set; } = true;
	}
	public class BarItemLink : BarItemLinkBase
	{
		public BarItem Item { get; set; }
		public string BarItemName { get; set; }
	}
	public class BarButtonItemLink : BarItemLink { }
	public class BarCheckItemLink : BarItemLink { }
	public class BarItemLinkSeparator : BarItemLinkBase { }

	public class PopupMenu : ContextMenu
	{
		public ObservableCollection<BarItemLinkBase> ItemLinks { get; } = new ObservableCollection<BarItemLinkBase>();
		public new ObservableCollection<object> Items { get; } = new ObservableCollection<object>();
		/// <summary>
		/// ShowPopup and ClosePopup do nothing in this stub, so no menu ever opens, while the
		/// DevExpress PopupMenu opens at the given control and closes again.
		/// </summary>
		public void ShowPopup(UIElement control) { }
		public void ClosePopup() { }
	}
}
