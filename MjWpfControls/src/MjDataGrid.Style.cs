// MjDataGrid: style, saved layout and keyboard/selection helpers of the maker's grid (a DevExpress
// GridControl). SetMjStyle applies a style and reads back the column layout that MjSaveLayout
// stored in the grid's IConfigManager under GridName.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.Xpf.Grid;
using MjLib;

namespace MjWpfControls
{
    public partial class MjDataGrid
    {
        /// <summary>How the grid is used. Flags combine (VIEW | GRID_LAYOUT_CHANGER).</summary>
        [Flags]
        public enum MjDataGridStyle
        {
            /// <summary>Editable, cell by cell.</summary>
            NORMAL = 0,
            /// <summary>Read only; the whole focused row is the selection.</summary>
            VIEW = 1,
            /// <summary>Cells rather than rows are selected.</summary>
            CELL = 2,
            /// <summary>Several rows can be selected (Ctrl/Shift).</summary>
            MULTI_SELECT = 4,
            /// <summary>Several rows, picked by a check box column.</summary>
            CHECKLIST = 8,
            /// <summary>Input lines of a master/detail screen: editable, with a new-line row at the bottom.</summary>
            DETAIL = 16,
            /// <summary>Columns share the grid's width.</summary>
            AUTO_WIDTH = 32,
            /// <summary>The user may move and hide columns (column chooser).</summary>
            GRID_LAYOUT_CHANGER = 64,
        }

        /// <summary>Summary the grid adds by itself in SetMjStyle.</summary>
        public enum CustomSummaryType
        {
            None,
            /// <summary>Shows the total summary row (the sums that AddTotalSummary adds).</summary>
            SUM,
            /// <summary>Shows the total row with a row count under the first visible column.</summary>
            COUNT,
        }

        public delegate bool IsTabStopColumnDelegate(string fieldName);

        public static readonly DependencyProperty MyGridStyleProperty = DependencyProperty.Register("MyGridStyle", typeof(MjDataGridStyle), typeof(MjDataGrid),
            new PropertyMetadata(MjDataGridStyle.NORMAL));

        /// <summary>Style used by SetMjStyle when the caller names none (set in XAML).</summary>
        public MjDataGridStyle MyGridStyle { get { return (MjDataGridStyle)GetValue(MyGridStyleProperty); } set { SetValue(MyGridStyleProperty, value); } }

        string m_gridName;
        /// <summary>Key of this grid's settings in its IConfigManager; the x:Name unless set.</summary>
        public string GridName { get { return string.IsNullOrEmpty(m_gridName) ? Name : m_gridName; } set { m_gridName = value; } }

        /// <summary>Set once SetMjStyle has run.</summary>
        public bool m_bGridInited;
        /// <summary>Set by callers while they change cells from code, so their CellValueChanged handlers skip.</summary>
        public bool isCellValueChangedNotEvent;
        /// <summary>Whether the last key pressed in the grid was Enter (cell validation uses it to keep the cell); screens that move on by code set it.</summary>
        public bool IsEnterKeyPressed { get; set; }

        IConfigManager m_cfgGrid;
        FrameworkElement m_owner;
        string m_defaultLayout;
        string m_subName;
        readonly HashSet<string> m_noneCalcFields = new HashSet<string>();

        /// <summary>The key of the saved layout: per GridName and, when set, per sub name.</summary>
        string LayoutKey { get { return GridName + (string.IsNullOrEmpty(m_subName) ? string.Empty : "_" + m_subName) + "_Layout"; } }

        /// <summary>
        /// From now on the layout is saved and restored under subName (one layout per grouping a
        /// screen shows in the grid); layoutConfig, when an IConfigManager, becomes the grid's config.
        /// </summary>
        public void UpdateSubNameAndLayoutFilePath(string subName, FrameworkElement owner, object layoutConfig = null)
        {
            m_subName = subName;
            m_owner = owner;
            if (layoutConfig is IConfigManager)
                m_cfgGrid = (IConfigManager)layoutConfig;
        }

        /// <summary>Shows the layout saved under the current key (the default layout first).</summary>
        public void RestoreLayout()
        {
            if (m_cfgGrid != null)
                ChangeLayout(m_cfgGrid);
        }

        /// <summary>Fields with text, not numbers: the grid adds no totals for them and drops those it has.</summary>
        public void SetNoneCalcFieldName(string[] fieldNames)
        {
            foreach (string field in fieldNames)
            {
                m_noneCalcFields.Add(field);
                foreach (var item in TotalSummary.Where(s => s.FieldName == field).ToList())
                    TotalSummary.Remove(item);
            }
        }

        public void SetMjStyle(IConfigManager cfgGrid, FrameworkElement owner, MjDataGridStyle? style = null, CustomSummaryType summaryType = CustomSummaryType.None, bool restoreLayout = true)
        {
            m_cfgGrid = cfgGrid;
            m_owner = owner;
            ApplyStyle(style ?? MyGridStyle);
            SetCodeNameMembers();

            if (summaryType != CustomSummaryType.None)
                View.ShowTotalSummary = true;
            if (summaryType == CustomSummaryType.COUNT)
            {
                var first = Columns.Where(c => c.Visible && !m_noneCalcFields.Contains(c.FieldName)).OrderBy(c => c.VisibleIndex).FirstOrDefault();
                if (first != null && !TotalSummary.Any(s => s.FieldName == first.FieldName && s.SummaryType == DevExpress.Data.SummaryItemType.Count))
                    TotalSummary.Add(new GridSummaryItem { FieldName = first.FieldName, SummaryType = DevExpress.Data.SummaryItemType.Count, DisplayFormat = "{0:#,0}" });
            }

            if (m_defaultLayout == null)
                m_defaultLayout = GridLayout.Write(LayoutColumns());
            if (restoreLayout && cfgGrid != null)
                GridLayout.Apply(cfgGrid.GetValue(LayoutKey, string.Empty), LayoutColumns());
            m_bGridInited = true;
        }

        /// <summary>
        /// VIEW makes the grid read-only with row navigation, unless the view's XAML or code edits the grid (editor or cell-value handlers
        /// on the view, a column's Validate handler, a column opened with AllowEditing True): such a grid's view is opened (also where its
        /// XAML locks it) and the columns locked one by one stay read-only; where the XAML opens columns one by one, or nothing but columns
        /// opened in code edits, only the opened columns edit. CHECKLIST turns the check-box selector column on; no style turns it off.
        /// </summary>
        void ApplyStyle(MjDataGridStyle style)
        {
            bool view = (style & MjDataGridStyle.VIEW) != 0;
            bool locked = view && !View.HandlesEditing && !Columns.Any(c => c.HandlesValidate || c.AllowEditing == DevExpress.Utils.DefaultBoolean.True);
            if (!view || locked)
                View.AllowEditing = !locked;
            else if (Columns.Any(c => c.OpenedInView) || !View.HandlesEditing && !Columns.Any(c => c.HandlesValidate))
                View.AllowEditing = false;
            else
                View.AllowEditing = true;
            View.NavigationStyle = locked ? GridViewNavigationStyle.Row : GridViewNavigationStyle.Cell;

            if ((style & MjDataGridStyle.CHECKLIST) != 0 || (style & MjDataGridStyle.MULTI_SELECT) != 0)
                SelectionMode = MultiSelectMode.MultipleRow;
            else if ((style & MjDataGridStyle.CELL) != 0)
                SelectionMode = MultiSelectMode.Cell;
            else
                SelectionMode = MultiSelectMode.Row;

            var table = View as TableView;
            if (table != null)
            {
                if ((style & MjDataGridStyle.CHECKLIST) != 0)
                    table.ShowCheckBoxSelectorColumn = true;
                table.NewItemRowPosition = (style & MjDataGridStyle.DETAIL) != 0 && !view ? NewItemRowPosition.Bottom : NewItemRowPosition.None;
                table.AutoWidth = (style & MjDataGridStyle.AUTO_WIDTH) != 0;
                table.AllowColumnMoving = (style & MjDataGridStyle.GRID_LAYOUT_CHANGER) != 0;
            }
        }

        IEnumerable<GridLayout.Column> LayoutColumns()
        {
            return Columns.Where(c => !string.IsNullOrEmpty(c.FieldName)).Select(c => new GridLayout.Column(c.FieldName,
                () => c.VisibleIndex, v => c.VisibleIndex = v,
                () => c.Width, v => c.Width = v,
                () => c.Visible, v => c.Visible = v));
        }

        /// <summary>Stores the columns' order, width and visibility in cfgGrid (the grid's own config when null).</summary>
        public void MjSaveLayout(IConfigManager cfgGrid = null)
        {
            var cfg = cfgGrid ?? m_cfgGrid;
            if (cfg != null)
                cfg.SetValue(LayoutKey, GridLayout.Write(LayoutColumns()));
        }

        /// <summary>Switches the grid to another config and shows the layout stored there.</summary>
        public void ChangeLayout(IConfigManager cfgGrid)
        {
            m_cfgGrid = cfgGrid;
            GridLayout.Apply(m_defaultLayout ?? string.Empty, LayoutColumns());
            GridLayout.Apply(cfgGrid.GetValue(LayoutKey, string.Empty), LayoutColumns());
        }

        /// <summary>Puts the columns back as they were before any saved layout was applied.</summary>
        public void RestoreDefaultLayout()
        {
            GridLayout.Apply(m_defaultLayout ?? string.Empty, LayoutColumns());
        }

        /// <summary>Gives the rows of the grid's table view this height (after a restored layout, which may change it).</summary>
        public void SetRowHeight(double height)
        {
            var table = View as TableView;
            if (table != null)
                table.MinRowHeight = height;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            IsEnterKeyPressed = e.Key == Key.Enter || e.Key == Key.Return;
            base.OnPreviewKeyDown(e);
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            IsEnterKeyPressed = false;
            base.OnPreviewMouseDown(e);
        }

        /// <summary>After Enter on a cell that failed validation, keeps the focus on that cell instead of the next one.</summary>
        public void StayCurrentCell(GridCellValidationEventArgs e)
        {
            int rowHandle = e.RowHandle;
            var column = e.Column as GridColumn;
            Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() =>
            {
                View.FocusedRowHandle = rowHandle;
                if (column != null)
                    CurrentColumn = column;
            }));
        }

        /// <summary>On a multi-row grid, moving the current row without Ctrl/Shift selects just that row.</summary>
        public void RowChangedSelection(CurrentItemChangedEventArgs e)
        {
            if (SelectionMode != MultiSelectMode.MultipleRow || (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) != 0)
                return;
            BeginSelection();
            UnselectAll();
            if (e.NewItem != null)
                SelectItem(FindRow(e.NewItem));
            EndSelection();
        }

        /// <summary>Value of the focused cell, or null.</summary>
        public object GetFocusedValue()
        {
            return CurrentColumn == null ? null : GetCellValue(View.FocusedRowHandle, CurrentColumn);
        }

        /// <summary>First visible column (left to right) that the caller counts as a tab stop.</summary>
        public GridColumn GetFirstTabColumn(IsTabStopColumnDelegate isTabStop)
        {
            return Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).FirstOrDefault(c => isTabStop(c.FieldName));
        }
    }
}
