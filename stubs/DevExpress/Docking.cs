// Stand-in for DevExpress.Xpf.Docking: a DockLayoutManager keeps its layout tree of groups and panels, activates, closes and hides items and raises their events;
// it draws only plain WPF: its background; the items of a DocumentGroup or TabbedGroup as the tabs of a TabControl (each with a close button where the
// panel may close); the items of any other LayoutGroup side by side along its Orientation, with a splitter between them.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Markup;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking.Base;

namespace DevExpress.Xpf.Docking
{
	using Grid = System.Windows.Controls.Grid;

	public enum ClosePageButtonShowMode { Default, InTabControlHeader, InActiveTabPageHeader, InAllTabPageHeaders, InActiveTabPageAndTabControlHeader, InAllTabPagesAndTabControlHeader, NoWhere }
	public enum ClosingBehavior { Default, HideToClosedPanelsCollection, ImmediatelyRemove }

	public class BaseLayoutItem : ContentControl
	{
		public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(object), typeof(BaseLayoutItem));
		public object Caption { get => GetValue(CaptionProperty); set => SetValue(CaptionProperty, value); }
		public new LayoutGroup Parent { get; internal set; }
		public bool AllowClose { get; set; } = true;
		public bool AllowHide { get; set; } = true;
		public bool AllowFloat { get; set; } = true;
		public bool AllowDock { get; set; } = true;
		public bool AllowMaximize { get; set; } = true;
		public bool ShowCaption { get; set; } = true;
		public bool ShowCloseButton { get; set; } = true;
		public static readonly DependencyProperty ItemHeightProperty = DependencyProperty.Register("ItemHeight", typeof(GridLength), typeof(BaseLayoutItem), new PropertyMetadata(new GridLength(1, GridUnitType.Star)));
		public static readonly DependencyProperty ItemWidthProperty = DependencyProperty.Register("ItemWidth", typeof(GridLength), typeof(BaseLayoutItem), new PropertyMetadata(new GridLength(1, GridUnitType.Star)));
		public GridLength ItemHeight { get => (GridLength)GetValue(ItemHeightProperty); set => SetValue(ItemHeightProperty, value); }
		public GridLength ItemWidth { get => (GridLength)GetValue(ItemWidthProperty); set => SetValue(ItemWidthProperty, value); }
		public bool IsActive { get; internal set; }
		public bool IsHidden { get; set; }
		public bool IsClosed { get; internal set; }
		internal DockLayoutManager manager;
		public DockLayoutManager GetDockLayoutManager() => manager ?? Parent?.GetDockLayoutManager();
	}
	public class ContentItem : BaseLayoutItem
	{
		public UIElement Control { get => Content as UIElement; set => Content = value; }
	}
	public class LayoutPanel : ContentItem
	{
		/// <summary>
		/// AutoHidden only stores the flag in this stub, while in DevExpress setting it to true
		/// moves the panel into an auto-hide bar at the manager's edge.
		/// </summary>
		public bool AutoHidden { get; set; }
	}
	public class DocumentPanel : LayoutPanel
	{
		public DateTime LastActivationDateTime { get; internal set; }
	}

	public class BaseLayoutItemCollection : ObservableCollection<BaseLayoutItem>
	{
		readonly LayoutGroup owner;
		public BaseLayoutItemCollection(LayoutGroup owner) { this.owner = owner; }
		protected override void InsertItem(int index, BaseLayoutItem item) { item.Parent = owner; item.IsClosed = false; base.InsertItem(index, item); owner.GetDockLayoutManager()?.RefreshLayout(); }
		protected override void RemoveItem(int index) { this[index].Parent = null; base.RemoveItem(index); owner.GetDockLayoutManager()?.RefreshLayout(); }
	}

	[ContentProperty("Items")]
	public class LayoutGroup : BaseLayoutItem
	{
		public LayoutGroup() { Items = new BaseLayoutItemCollection(this); }
		public BaseLayoutItemCollection Items { get; }
		public Orientation Orientation { get; set; }
		public int SelectedTabIndex { get; set; }
		public BaseLayoutItem SelectedItem => SelectedTabIndex >= 0 && SelectedTabIndex < Items.Count ? Items[SelectedTabIndex] : null;
		public bool HasVisibleItems => Items.Any(i => !(i is LayoutGroup g) || g.HasVisibleItems);
		public bool HasItems => Items.Count > 0;
		/// <summary>
		/// DestroyOnClosingChildren is stored but never acted on here: Close leaves an emptied
		/// group in the tree, while DevExpress removes a group whose last child closes when this is
		/// true.
		/// </summary>
		public bool DestroyOnClosingChildren { get; set; } = true;
		public void Add(BaseLayoutItem item) => Items.Add(item);
		public void Insert(int index, BaseLayoutItem item) => Items.Insert(Math.Max(0, Math.Min(index, Items.Count)), item);
		public bool Remove(BaseLayoutItem item) => Items.Remove(item);
		public void AddRange(params BaseLayoutItem[] items) { foreach (var i in items) Items.Add(i); }
		internal IEnumerable<BaseLayoutItem> Descendants() => Items.SelectMany(i => new[] { i }.Concat(i is LayoutGroup g ? g.Descendants() : Enumerable.Empty<BaseLayoutItem>()));
	}
	public class TabbedGroup : LayoutGroup { }
	public class BaseLayoutElementMenu
	{
		public MenuInfoBase ItemMenuInfo { get; } = new MenuInfoBase();
	}
	public class ItemContextMenu : BaseLayoutElementMenu { }
	public class MenuInfoBase
	{
		public MenuController MenuController { get; } = new MenuController();
	}
	public class MenuController
	{
		public PopupMenu Menu { get; } = new PopupMenu();
	}
	public class DocumentGroup : TabbedGroup
	{
		public TabContentCacheMode TabContentCacheMode { get; set; }
		public ClosePageButtonShowMode ClosePageButtonShowMode { get; set; }
		public bool ShowDropDownButton { get; set; }
		/// <summary>
		/// MDIStyle is ignored here, so an MDI group still shows its documents as tabs, whereas
		/// DevExpress shows them as child windows inside the group.
		/// </summary>
		public MDIStyle MDIStyle { get; set; }
	}
	public enum MDIStyle { Default, Tabbed, MDI }

	[ContentProperty("LayoutRoot")]
	public class DockLayoutManager : Control
	{
		LayoutGroup layoutRoot;
		readonly Border view = new Border();
		// Each group's element (a TabControl or a Grid), and each item's host in its group's element (a TabItem; in a Grid the item itself,
		// or the panel under its caption) with the splitter before it.
		readonly Dictionary<LayoutGroup, FrameworkElement> groupViews = new Dictionary<LayoutGroup, FrameworkElement>();
		readonly Dictionary<BaseLayoutItem, Host> hosts = new Dictionary<BaseLayoutItem, Host>();
		sealed class Host { public LayoutGroup Group; public FrameworkElement Element; public GridSplitter Splitter = new GridSplitter { ShowsPreview = false }; }
		public DockLayoutManager()
		{
			DockController = new DockController(this);
			AddVisualChild(view);
			AddLogicalChild(view);
			LayoutRoot = new LayoutGroup();
		}
		public LayoutGroup LayoutRoot { get => layoutRoot; set { layoutRoot = value; if (value != null) value.manager = this; RefreshLayout(); } }

		protected override int VisualChildrenCount => 1;
		protected override Visual GetVisualChild(int index) => view;
		protected override Size MeasureOverride(Size constraint) { view.Measure(constraint); return view.DesiredSize; }
		protected override Size ArrangeOverride(Size arrangeBounds) { view.Arrange(new Rect(arrangeBounds)); return arrangeBounds; }
		protected override void OnRender(DrawingContext dc) => dc.DrawRectangle(Background, null, new Rect(RenderSize));

		/// <summary>Shows the layout tree: a DocumentGroup or TabbedGroup is a TabControl of its items (each one's Caption the header, the
		/// active one selected); any other LayoutGroup lays its items side by side along its Orientation, each sized by its ItemWidth or
		/// ItemHeight (a splitter between two items resizes them), a panel under its Caption where ShowCaption is on. A group with no
		/// visible items takes no room. Items that stay keep their hosts, so their content is not reloaded.</summary>
		internal void RefreshLayout()
		{
			var items = Items().ToList();
			foreach (var gone in hosts.Keys.Except(items).ToList()) Release(gone);
			foreach (var gone in groupViews.Keys.Except(items.OfType<LayoutGroup>()).ToList()) groupViews.Remove(gone);
			view.Child = LayoutRoot == null ? null : Show(LayoutRoot);
			if (DockController.ActiveItem != null && hosts.TryGetValue(DockController.ActiveItem, out var active) && active.Element is TabItem tab) tab.IsSelected = true;
		}
		FrameworkElement Show(LayoutGroup group)
		{
			if (!groupViews.TryGetValue(group, out var shown))
			{
				if (group is TabbedGroup)
				{
					var tabs = new TabControl();
					tabs.SelectionChanged += (s, e) => { if (e.OriginalSource == tabs && tabs.SelectedItem is TabItem t) DockController.Activate((BaseLayoutItem)t.Tag); };
					shown = tabs;
				}
				else shown = new Grid();
				groupViews[group] = shown;
			}
			var items = group.Items.ToList();
			bool vertical = group.Orientation == Orientation.Vertical;
			if (shown is Grid grid) { grid.RowDefinitions.Clear(); grid.ColumnDefinitions.Clear(); }
			for (int i = 0; i < items.Count; i++)
			{
				var host = HostOf(items[i], group);
				if (shown is TabControl tabs) { if (tabs.Items.IndexOf(host.Element) != i) { tabs.Items.Remove(host.Element); tabs.Items.Insert(i, host.Element); } continue; }
				grid = (Grid)shown;
				if (host.Element.Parent != grid) { grid.Children.Add(host.Element); grid.Children.Add(host.Splitter); }
				bool visible = IsShown(items[i]), split = visible && i > 0 && IsShown(items[i - 1]);
				DefinitionBase definition = vertical ? new RowDefinition() : (DefinitionBase)new ColumnDefinition();
				var length = vertical ? RowDefinition.HeightProperty : ColumnDefinition.WidthProperty;
				if (visible) BindingOperations.SetBinding(definition, length, new Binding(vertical ? "ItemHeight" : "ItemWidth") { Source = items[i], Mode = BindingMode.TwoWay });
				else definition.SetValue(length, GridLength.Auto);
				if (definition is RowDefinition row) grid.RowDefinitions.Add(row); else grid.ColumnDefinitions.Add((ColumnDefinition)definition);
				foreach (var e in new FrameworkElement[] { host.Element, host.Splitter }) { Grid.SetRow(e, vertical ? i : 0); Grid.SetColumn(e, vertical ? 0 : i); }
				host.Element.Margin = split ? (vertical ? new Thickness(0, 4, 0, 0) : new Thickness(4, 0, 0, 0)) : new Thickness();
				host.Splitter.Visibility = split ? Visibility.Visible : Visibility.Collapsed;
				host.Splitter.ResizeDirection = vertical ? GridResizeDirection.Rows : GridResizeDirection.Columns;
				host.Splitter.HorizontalAlignment = vertical ? HorizontalAlignment.Stretch : HorizontalAlignment.Left;
				host.Splitter.VerticalAlignment = vertical ? VerticalAlignment.Top : VerticalAlignment.Stretch;
				host.Splitter.Width = vertical ? double.NaN : 4;
				host.Splitter.Height = vertical ? 4 : double.NaN;
			}
			shown.Visibility = group.HasVisibleItems ? Visibility.Visible : Visibility.Collapsed;
			return shown;
		}
		static bool IsShown(BaseLayoutItem item) => !(item is LayoutGroup g) || g.HasVisibleItems;
		Host HostOf(BaseLayoutItem item, LayoutGroup group)
		{
			var content = item is LayoutGroup g ? Show(g) : item;
			if (hosts.TryGetValue(item, out var had) && had.Group == group) return had;
			if (had != null) Release(item);
			FrameworkElement host = content;
			if (group is TabbedGroup) host = NewTab(item, content);
			else if (!(item is LayoutGroup) && item.ShowCaption)
			{
				var caption = new TextBlock { Margin = new Thickness(4, 2, 4, 2) };
				caption.SetBinding(TextBlock.TextProperty, new Binding("Caption") { Source = item });
				DockPanel.SetDock(caption, Dock.Top);
				host = new DockPanel { Children = { caption, content } };
			}
			return hosts[item] = new Host { Group = group, Element = host };
		}
		TabItem NewTab(BaseLayoutItem item, FrameworkElement content)
		{
			var tab = new TabItem { Content = content, Tag = item };
			var caption = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
			caption.SetBinding(TextBlock.TextProperty, new Binding("Caption") { Source = item });
			var header = new StackPanel { Orientation = Orientation.Horizontal };
			header.Children.Add(caption);
			// A panel the code lets close has a close button on its tab (on the active tab only, where the group's mode says so): it closes
			// through the DockController, which raises DockItemClosing (a handler may cancel) and DockItemClosed.
			var mode = (item.Parent as DocumentGroup)?.ClosePageButtonShowMode ?? ClosePageButtonShowMode.Default;
			if (item.AllowClose && item.ShowCloseButton && mode != ClosePageButtonShowMode.NoWhere)
			{
				var close = new Button { Content = "×", Focusable = false, Margin = new Thickness(4, 0, 0, 0), Padding = new Thickness(3, 0, 3, 0), ToolTip = DockingStringId.MenuItemClose };
				close.Click += (s, e) => DockController.Close(item);
				// No mode puts a button in the tab control's own header here: InTabControlHeader
				// and InActiveTabPageAndTabControlHeader fall back to a button on the selected
				// tab, and InAllTabPagesAndTabControlHeader to one on every tab, whereas
				// DevExpress adds a button in that header.
				if (mode == ClosePageButtonShowMode.InActiveTabPageHeader || mode == ClosePageButtonShowMode.InActiveTabPageAndTabControlHeader || mode == ClosePageButtonShowMode.InTabControlHeader)
					close.SetBinding(VisibilityProperty, new Binding("IsSelected") { Source = tab, Converter = new BooleanToVisibilityConverter() });
				header.Children.Add(close);
			}
			tab.Header = header;
			return tab;
		}
		// An item that left its group leaves the group's element; its content is let go of its host.
		void Release(BaseLayoutItem item)
		{
			var host = hosts[item];
			hosts.Remove(item);
			if (groupViews.TryGetValue(host.Group, out var shown))
			{
				if (shown is TabControl tabs) tabs.Items.Remove(host.Element);
				else { ((Grid)shown).Children.Remove(host.Element); ((Grid)shown).Children.Remove(host.Splitter); }
			}
			if (host.Element is TabItem tab) tab.Content = null;
			else if (host.Element is DockPanel captioned) captioned.Children.Clear();
		}
		public DockController DockController { get; }
		public ObservableCollection<BaseLayoutItem> DecomposedItems { get; } = new ObservableCollection<BaseLayoutItem>();
		public ObservableCollection<BaseLayoutItem> ClosedPanels { get; } = new ObservableCollection<BaseLayoutItem>();
		public BarManagerActionCollection ContextMenuCustomizations { get; } = new BarManagerActionCollection();
		public ObservableCollection<IControllerAction> ItemSelectorMenuCustomizations { get; } = new ObservableCollection<IControllerAction>();
		/// <summary>
		/// ClosingBehavior is never read here: Close always puts a closed LayoutPanel that is not a
		/// DocumentPanel into ClosedPanels, while DevExpress with ImmediatelyRemove drops it
		/// without keeping it there.
		/// </summary>
		public ClosingBehavior ClosingBehavior { get; set; }
		public bool FloatingMode { get; set; }
		public BaseLayoutItem ActiveDockItem => DockController.ActiveItem;

		public event DockItemCancelEventHandler DockItemClosing;
		public event DockItemClosedEventHandler DockItemClosed;
		public event DockItemActivatedEventHandler DockItemActivated;
		public event DockItemCancelEventHandler DockItemActivating;
		public event DockItemCancelEventHandler DockItemHiding;
		public event DockItemEventHandler DockItemHidden;
		public event DockItemCancelEventHandler DockItemStartDocking;
		/// <summary>
		/// ShowingMenu and DockItemStartDocking are never raised in this stub, which shows no
		/// context menu and no docking drag, unlike DevExpress.
		/// </summary>
		public event ShowingDockMenuEventHandler ShowingMenu;
		public event LayoutItemActivatedEventHandler LayoutItemActivated;

		public BaseLayoutItem[] GetItems() => Items().ToArray();
		public BaseLayoutItem GetItem(string name) => LayoutRoot?.Descendants().FirstOrDefault(i => i.Name == name);
		internal IEnumerable<BaseLayoutItem> Items() => LayoutRoot == null ? Enumerable.Empty<BaseLayoutItem>() : new BaseLayoutItem[] { LayoutRoot }.Concat(LayoutRoot.Descendants());

		internal bool RaiseClosing(BaseLayoutItem item)
		{
			var e = new ItemCancelEventArgs(item);
			DockItemClosing?.Invoke(this, e);
			return !e.Cancel;
		}
		internal void RaiseClosed(BaseLayoutItem item) => DockItemClosed?.Invoke(this, new DockItemClosedEventArgs(item, new[] { item }));
		internal bool RaiseActivating(BaseLayoutItem item)
		{
			var e = new ItemCancelEventArgs(item);
			DockItemActivating?.Invoke(this, e);
			return !e.Cancel;
		}
		internal void RaiseActivated(BaseLayoutItem item, BaseLayoutItem oldItem) => DockItemActivated?.Invoke(this, new DockItemActivatedEventArgs(item, oldItem));
		internal bool RaiseHiding(BaseLayoutItem item)
		{
			var e = new ItemCancelEventArgs(item);
			DockItemHiding?.Invoke(this, e);
			return !e.Cancel;
		}
		internal void RaiseHidden(BaseLayoutItem item) => DockItemHidden?.Invoke(this, new ItemEventArgs(item));
	}

	public interface IDockController
	{
		BaseLayoutItem ActiveItem { get; set; }
		bool Activate(BaseLayoutItem item);
		bool Close(BaseLayoutItem item);
	}
	public class DockController : IDockController
	{
		readonly DockLayoutManager manager;
		BaseLayoutItem active;
		public DockController(DockLayoutManager manager) { this.manager = manager; }
		public BaseLayoutItem ActiveItem { get => active; set => Activate(value); }

		public bool Activate(BaseLayoutItem item) => Activate(item, true);
		/// <summary>
		/// The focus argument is ignored here, so nothing gets keyboard focus, whereas DevExpress
		/// focuses the activated item when the argument is true.
		/// </summary>
		public bool Activate(BaseLayoutItem item, bool focus)
		{
			if (item == active) return true;
			if (item != null && !manager.RaiseActivating(item)) return false;
			var old = active;
			if (old != null) old.IsActive = false;
			active = item;
			if (item != null)
			{
				item.IsActive = true;
				if (item is DocumentPanel dp) dp.LastActivationDateTime = DateTime.Now;
				if (item.Parent != null) item.Parent.SelectedTabIndex = item.Parent.Items.IndexOf(item);
			}
			manager.RefreshLayout();
			manager.RaiseActivated(item, old);
			return true;
		}
		public bool Close(BaseLayoutItem item)
		{
			if (item == null || !item.AllowClose || !manager.RaiseClosing(item)) return false;
			var parent = item.Parent;
			int index = parent?.Items.IndexOf(item) ?? -1;
			parent?.Remove(item);
			item.IsClosed = true;
			if (item is LayoutPanel && !(item is DocumentPanel)) manager.ClosedPanels.Add(item);
			if (item == active)
			{
				active = null;
				item.IsActive = false;
				var next = parent != null && parent.Items.Count > 0 ? parent.Items[Math.Min(index, parent.Items.Count - 1)] : null;
				if (next != null) Activate(next); else manager.RaiseActivated(null, item);
			}
			manager.RaiseClosed(item);
			return true;
		}
		/// <summary>
		/// Hide only raises DockItemHiding and DockItemHidden here, and the item stays in its group
		/// and on screen, unlike DevExpress, which moves the panel into auto-hide.
		/// </summary>
		public bool Hide(BaseLayoutItem item) { if (!manager.RaiseHiding(item)) return false; manager.RaiseHidden(item); return true; }
		public bool Restore(BaseLayoutItem item) { manager.ClosedPanels.Remove(item); manager.LayoutRoot.Add(item); return true; }
		/// <summary>
		/// Dock and Float report success but change nothing here, whereas DevExpress docks the item
		/// into the layout or moves it to a floating window.
		/// </summary>
		public bool Dock(BaseLayoutItem item) => true;
		public bool Float(BaseLayoutItem item) => true;
		public void CloseAllButThis(BaseLayoutItem item) { foreach (var i in item.Parent?.Items.Where(x => x != item).ToList() ?? new List<BaseLayoutItem>()) Close(i); }
	}

	public static class DockLayoutManagerExtension
	{
		public static BaseLayoutItem[] GetItems(DockLayoutManager manager) => manager.Items().ToArray();
		public static BaseLayoutItem GetItem(DockLayoutManager manager, string name) => manager.GetItem(name);
	}
}

namespace DevExpress.Xpf.Docking.Base
{
	using DevExpress.Xpf.Docking;

	public enum DockingStringId { MenuItemClose, MenuItemHide, MenuItemFloating, MenuItemDockable, MenuItemAutoHide }

	public class ItemEventArgs : RoutedEventArgs
	{
		public ItemEventArgs(BaseLayoutItem item) { Item = item; }
		public BaseLayoutItem Item { get; }
	}
	public class ItemCancelEventArgs : ItemEventArgs
	{
		public ItemCancelEventArgs(BaseLayoutItem item) : base(item) { }
		public bool Cancel { get; set; }
	}
	public class DockItemActivatedEventArgs : ItemEventArgs
	{
		public DockItemActivatedEventArgs(BaseLayoutItem item, BaseLayoutItem oldItem) : base(item) { OldItem = oldItem; }
		public BaseLayoutItem OldItem { get; }
	}
	public class DockItemClosedEventArgs : ItemEventArgs
	{
		public DockItemClosedEventArgs(BaseLayoutItem item, BaseLayoutItem[] affectedItems) : base(item) { AffectedItems = affectedItems; }
		public BaseLayoutItem[] AffectedItems { get; }
	}
	public class LayoutItemActivatedEventArgs : RoutedEventArgs
	{
		public object Item { get; set; }
		public object OldItem { get; set; }
	}
	public class ShowMenuEventArgs<T> : RoutedEventArgs
	{
		public ShowMenuEventArgs(T menu) { Menu = menu; }
		public T Menu { get; }
	}
	public class ShowingMenuEventArgs : ShowMenuEventArgs<BaseLayoutElementMenu>
	{
		public ShowingMenuEventArgs(BaseLayoutElementMenu menu) : base(menu) { }
		public ObservableCollection<IControllerAction> ActionList { get; } = new ObservableCollection<IControllerAction>();
		public bool Cancel { get; set; }
	}
	public delegate void DockItemCancelEventHandler(object sender, ItemCancelEventArgs e);
	public delegate void DockItemEventHandler(object sender, ItemEventArgs e);
	public delegate void DockItemActivatedEventHandler(object sender, DockItemActivatedEventArgs e);
	public delegate void DockItemClosedEventHandler(object sender, DockItemClosedEventArgs e);
	public delegate void LayoutItemActivatedEventHandler(object sender, LayoutItemActivatedEventArgs e);
	public delegate void ShowingDockMenuEventHandler(object sender, ShowingMenuEventArgs e);
}
