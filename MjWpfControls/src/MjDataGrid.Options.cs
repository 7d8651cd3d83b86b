// MjDataGrid: grid-level settings that screens write in XAML. The view settings (ShowTotalSummary,
// ShowFixedTotalSummary, AllowEditing, AutoWidth, MjShowGroupPanel, MjAllowSort) pass on to the
// view, also to a view set after them; ImeMode="Disabled" turns the input method off; the items of FixedTotalSummary join TotalSummary aligned right, which is how the view's
// fixed summary panel shows them; AutoPopulateColumns / AutoCreateColumns are AutoGenerateColumns as a
// flag; UseWaitCursor shows the wait cursor while new rows load. The rest are held for the screen and
// its styles: its help key, the code of its user-defined data, its master table, edit and shell
// button modes, focused row colours, and whether the user may fix columns, import rows, expand or
// detail groups, use the calculator or the column chooser, whether lines are drawn and whether
// summaries follow the selected rows. Enter moves on to the next cell, as in the maker's grid.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using DevExpress.Xpf.Grid;

namespace MjWpfControls
{
    public partial class MjDataGrid
    {
        static MjDataGrid()
        {
            ItemsSourceProperty.OverrideMetadata(typeof(MjDataGrid), new FrameworkPropertyMetadata((d, e) => ((MjDataGrid)d).OnItemsSourceSet()));
        }

        readonly Dictionary<DependencyProperty, object> m_viewSettings = new Dictionary<DependencyProperty, object>();

        bool ViewSetting(DependencyProperty dp) { return View != null && (bool)View.GetValue(dp); }
        void SetViewSetting(DependencyProperty dp, object value)
        {
            m_viewSettings[dp] = value;
            ApplyViewSettings();
        }

        void ApplyViewSettings()
        {
            if (View == null)
                return;
            foreach (var setting in m_viewSettings)
                if (setting.Key.OwnerType.IsInstanceOfType(View))
                    View.SetValue(setting.Key, setting.Value);
        }

        public bool ShowTotalSummary { get { return ViewSetting(DataViewBase.ShowTotalSummaryProperty); } set { SetViewSetting(DataViewBase.ShowTotalSummaryProperty, value); } }
        public bool ShowFixedTotalSummary { get { return ViewSetting(DataViewBase.ShowFixedTotalSummaryProperty); } set { SetViewSetting(DataViewBase.ShowFixedTotalSummaryProperty, value); } }
        public bool MjAllowSort { get { return ViewSetting(DataViewBase.AllowSortingProperty); } set { SetViewSetting(DataViewBase.AllowSortingProperty, value); } }
        public bool AllowEditing { get { return ViewSetting(DataViewBase.AllowEditingProperty); } set { SetViewSetting(DataViewBase.AllowEditingProperty, value); } }
        public bool AutoWidth { get { return View is TableView && ViewSetting(TableView.AutoWidthProperty); } set { SetViewSetting(TableView.AutoWidthProperty, value); } }
        /// <summary>"Disabled" turns the input method (Korean typing) off in the grid.</summary>
        public string ImeMode { get { return InputMethod.GetIsInputMethodEnabled(this) ? "On" : "Disabled"; } set { InputMethod.SetIsInputMethodEnabled(this, value != "Disabled"); } }
        public bool MjShowGroupPanel { get { return View is GridDataViewBase && ViewSetting(GridDataViewBase.ShowGroupPanelProperty); } set { SetViewSetting(GridDataViewBase.ShowGroupPanelProperty, value); } }

        public GridSummaryItemCollection FixedTotalSummary { get; } = new GridSummaryItemCollection();

        public bool AutoPopulateColumns
        {
            get { return AutoGenerateColumns != AutoGenerateColumnsMode.None; }
            set { AutoGenerateColumns = value ? AutoGenerateColumnsMode.AddNew : AutoGenerateColumnsMode.None; }
        }

        /// <summary>Shows the wait cursor from a new ItemsSource until the grid has drawn its rows.</summary>
        public bool UseWaitCursor { get; set; }
        public bool MjUseWaitCursor { get { return UseWaitCursor; } set { UseWaitCursor = value; } }

        public bool AutoCreateColumns { get { return AutoPopulateColumns; } set { AutoPopulateColumns = value; } }

        static DependencyProperty Dp<T>(string name, T defaultValue)
        {
            return DependencyProperty.Register(name, typeof(T), typeof(MjDataGrid), new PropertyMetadata(defaultValue));
        }

        public static readonly DependencyProperty FocusedRowBorderBrushProperty = Dp<Brush>("FocusedRowBorderBrush", null);
        public static readonly DependencyProperty FocusedRowBackgroundProperty = Dp<Brush>("FocusedRowBackground", null);
        public static readonly DependencyProperty FocusedRowForegroundProperty = Dp<Brush>("FocusedRowForeground", null);
        public static readonly DependencyProperty HighlightContentProperty = Dp("HighlightContent", true);
        public static readonly DependencyProperty GradientProperty = Dp("Gradient", true);
        public static readonly DependencyProperty IsGotoLastRowAfterSearchProperty = Dp("IsGotoLastRowAfterSearch", false);
        public static readonly DependencyProperty IsRemoveButtonModeProperty = Dp("IsRemoveButtonMode", false);
        public static readonly DependencyProperty ShellNewButtonModeProperty = Dp("ShellNewButtonMode", "Auto");
        public static readonly DependencyProperty ShellSaveButtonModeProperty = Dp("ShellSaveButtonMode", "Auto");
        public static readonly DependencyProperty ShellSearchButtonModeProperty = Dp("ShellSearchButtonMode", "Auto");

        public Brush FocusedRowBorderBrush { get { return (Brush)GetValue(FocusedRowBorderBrushProperty); } set { SetValue(FocusedRowBorderBrushProperty, value); } }
        public Brush FocusedRowBackground { get { return (Brush)GetValue(FocusedRowBackgroundProperty); } set { SetValue(FocusedRowBackgroundProperty, value); } }
        public Brush FocusedRowForeground { get { return (Brush)GetValue(FocusedRowForegroundProperty); } set { SetValue(FocusedRowForegroundProperty, value); } }
        public bool HighlightContent { get { return (bool)GetValue(HighlightContentProperty); } set { SetValue(HighlightContentProperty, value); } }
        public bool Gradient { get { return (bool)GetValue(GradientProperty); } set { SetValue(GradientProperty, value); } }
        public bool IsGotoLastRowAfterSearch { get { return (bool)GetValue(IsGotoLastRowAfterSearchProperty); } set { SetValue(IsGotoLastRowAfterSearchProperty, value); } }
        public bool IsRemoveButtonMode { get { return (bool)GetValue(IsRemoveButtonModeProperty); } set { SetValue(IsRemoveButtonModeProperty, value); } }
        public string ShellNewButtonMode { get { return (string)GetValue(ShellNewButtonModeProperty); } set { SetValue(ShellNewButtonModeProperty, value); } }
        public string ShellSaveButtonMode { get { return (string)GetValue(ShellSaveButtonModeProperty); } set { SetValue(ShellSaveButtonModeProperty, value); } }
        public string ShellSearchButtonMode { get { return (string)GetValue(ShellSearchButtonModeProperty); } set { SetValue(ShellSearchButtonModeProperty, value); } }

        public string EditMode { get; set; }
        public bool AutoWriteColumns { get; set; }
        public string MasterTableName { get; set; }
        public bool ShowHorizontalLines { get; set; } = true;
        public bool ShowVerticalLines { get; set; } = true;
        public bool ShowColumnChooserCommand { get; set; }
        public bool isRowSelectedSummary { get; set; }
        /// <summary>The PC preference "grid rows on one line" (on by default), for every grid; report screens read it too.</summary>
        public static bool oneline = true;
        public string MjHelpKey { get; set; }
        public string MjUDCDataCode { get; set; }
        public bool CanUserFreezeColumns { get; set; } = true;
        public bool AllowImport { get; set; } = true;
        public bool ShowTotalSummaryPanel { get; set; } = true;
        public bool MjAllowExpanding { get; set; } = true;
        public bool MjShowGroupDetail { get; set; } = true;
        public bool MjShowGroupPanelRow1 { get; set; } = true;
        public bool ShowCustomCalculator { get; set; } = true;

        void OnItemsSourceSet()
        {
            ResetShowOnlySubTotal();
            m_cellColors.Clear();
            if (!UseWaitCursor || Mouse.OverrideCursor == Cursors.Wait)
                return;
            Mouse.OverrideCursor = Cursors.Wait;
            Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() => Mouse.OverrideCursor = null));
        }

        protected override void OnInitialized(EventArgs e)
        {
            ApplyViewSettings();
            // The maker's grid moves on to the next cell with Enter (StayCurrentCell keeps a cell that failed validation).
            if (View is TableView)
                ((TableView)View).EnterMoveNextColumn = true;
            foreach (GridSummaryItem item in FixedTotalSummary)
            {
                if (item.Alignment == GridSummaryItemAlignment.Default)
                    item.Alignment = GridSummaryItemAlignment.Right;
                if (!TotalSummary.Contains(item))
                    TotalSummary.Add(item);
            }
            AddSubTotalMenu();
            base.OnInitialized(e);
        }
    }
}
