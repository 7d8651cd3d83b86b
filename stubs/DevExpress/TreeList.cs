// Stand-in for the DevExpress.Xpf.Grid tree list (TreeListView, TreeListNode): builds its nodes from the grid rows by KeyFieldName/ParentFieldName
// and raises its CellValueChanged/ShowingEditor with the node as the grid edits its cells; draws only plain WPF (the rows as a flat list), exports nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpf.Grid.TreeList;
using DevExpress.XtraPrinting;

namespace DevExpress.Xpf.Grid
{
	public class TreeListNode
	{
		public object Content { get; internal set; }
		public int RowHandle { get; internal set; }
		public TreeListNode ParentNode { get; internal set; }
		public List<TreeListNode> Nodes { get; } = new List<TreeListNode>();
		public bool IsExpanded { get; set; } = true;
		public bool HasChildren => Nodes.Count > 0;
		public int Level => ParentNode == null ? 0 : ParentNode.Level + 1;
		public void ExpandAll() { IsExpanded = true; foreach (var n in Nodes) n.ExpandAll(); }
		public void CollapseAll() { IsExpanded = false; foreach (var n in Nodes) n.CollapseAll(); }
	}

	public class TreeListView : DataViewBase
	{
		public string KeyFieldName { get; set; }
		public string ParentFieldName { get; set; }
		public bool AutoExpandAllNodes { get; set; }
		public bool ShowExpandButtons { get; set; } = true;

		public List<TreeListNode> Nodes
		{
			get
			{
				var grid = DataControl;
				var all = new List<TreeListNode>();
				if (grid == null) return all;
				for (int h = 0; h < grid.VisibleRowCount; h++) all.Add(new TreeListNode { Content = grid.GetRow(h), RowHandle = h });
				var byKey = new Dictionary<string, TreeListNode>();
				foreach (var n in all) { var k = Convert.ToString(GridControl.RowValue(n.Content, KeyFieldName)); if (!byKey.ContainsKey(k)) byKey[k] = n; }
				var roots = new List<TreeListNode>();
				foreach (var n in all)
				{
					if (byKey.TryGetValue(Convert.ToString(GridControl.RowValue(n.Content, ParentFieldName)), out var p) && p != n) { n.ParentNode = p; p.Nodes.Add(n); }
					else roots.Add(n);
				}
				return roots;
			}
		}
		static IEnumerable<TreeListNode> Flatten(IEnumerable<TreeListNode> nodes) => nodes.SelectMany(n => new[] { n }.Concat(Flatten(n.Nodes)));
		public TreeListNode GetNodeByRowHandle(int rowHandle) => Flatten(Nodes).FirstOrDefault(n => n.RowHandle == rowHandle);
		public TreeListNode FocusedNode { get => GetNodeByRowHandle(FocusedRowHandle); set => FocusedRowHandle = value?.RowHandle ?? DataControlBase.InvalidRowHandle; }
		/// <summary>
		/// ExpandAllNodes and CollapseAllNodes do nothing here, unlike DevExpress, which expands or
		/// collapses every node. The Nodes getter also builds new nodes on each read, so an
		/// IsExpanded set on a node is not kept.
		/// </summary>
		public void ExpandAllNodes() { }
		public void CollapseAllNodes() { }
		public void ExportToXlsx(string path) { }
		public void ExportToXlsx(string path, XlsxExportOptions options) { }
		public void ExportToXls(string path) { }

		public new event TreeListCellValueChangedEventHandler CellValueChanged;
		public new event TreeListShowingEditorEventHandler ShowingEditor;
		// The grid's editing events reach the tree list's own handlers too, with the node of the row.
		internal override bool RaiseShowingEditor(int rowHandle, ColumnBase column, object value)
		{
			var e = new TreeListShowingEditorEventArgs(GetNodeByRowHandle(rowHandle), this, column, value) { RoutedEvent = ShowingEditorEvent };
			ShowingEditor?.Invoke(this, e);
			return !e.Cancel && base.RaiseShowingEditor(rowHandle, column, value);
		}
		internal override void RaiseCellValueChanged(CellValueChangedEventArgs e)
		{
			base.RaiseCellValueChanged(e);
			CellValueChanged?.Invoke(this, new TreeListCellValueChangedEventArgs(GetNodeByRowHandle(e.RowHandle), this, e.Column, e.Value, e.OldValue) { RoutedEvent = CellValueChangedEvent });
		}
	}
}

namespace DevExpress.Xpf.Grid.TreeList
{
	public delegate void TreeListCellValueChangedEventHandler(object sender, TreeListCellValueChangedEventArgs e);
	public delegate void TreeListShowingEditorEventHandler(object sender, TreeListShowingEditorEventArgs e);
	public class TreeListCellValueChangedEventArgs : CellValueChangedEventArgs
	{
		public TreeListCellValueChangedEventArgs(TreeListNode node, DataViewBase view, ColumnBase column, object value, object oldValue) : base(view, node?.RowHandle ?? DataControlBase.InvalidRowHandle, column, value, oldValue) { Node = node; }
		public TreeListNode Node { get; }
	}
	public class TreeListShowingEditorEventArgs : ShowingEditorEventArgs
	{
		public TreeListShowingEditorEventArgs(TreeListNode node, DataViewBase view, ColumnBase column, object value) : base(view, node?.RowHandle ?? DataControlBase.InvalidRowHandle, column, value) { Node = node; }
		public TreeListNode Node { get; }
	}
}
