// MjWpfControls.CustomDXGridLocalizer, CustomDockingLocalizer, CustomPrintingLocalizer: Korean texts
// (from Properties.Resources) for the DevExpress grid, docking and printing strings; the program makes
// them active when its language is ko-KR.
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using R = MjWpfControls.Properties.Resources;

namespace MjWpfControls
{
    /// <summary>
    /// Only the group panel, column chooser and column-menu sort and best-fit texts are replaced;
    /// every other grid string keeps the base text.
    /// </summary>
    public class CustomDXGridLocalizer : GridControlLocalizer
    {
        protected override void PopulateStringTable()
        {
            // The base call fills the whole table first, so ids not listed here still have a text,
            // and the AddString calls after it replace the listed ones.
            base.PopulateStringTable();
            // Each R property is read while the table is being built, so the texts follow the
            // resource culture in effect at that moment.
            AddString(GridControlStringId.GridGroupPanelText, R.GridGroupPanelText);
            AddString(GridControlStringId.ColumnChooserCaption, R.ColumnChooserCaption);
            AddString(GridControlStringId.MenuColumnSortAscending, R.MenuColumnSortAscending);
            AddString(GridControlStringId.MenuColumnSortDescending, R.MenuColumnSortDescending);
            AddString(GridControlStringId.MenuColumnClearSorting, R.MenuColumnClearSorting);
            AddString(GridControlStringId.MenuColumnShowColumnChooser, R.MenuColumnShowColumnChooser);
            AddString(GridControlStringId.MenuColumnBestFit, R.MenuColumnBestFit);
        }
    }

    /// <summary>
    /// This replaces only the close, hide, floating, dockable and auto-hide menu texts of the
    /// docking panels.
    /// </summary>
    public class CustomDockingLocalizer : DockingLocalizer
    {
        protected override void PopulateStringTable()
        {
            // As in the grid localizer, the base table is filled first and the listed ids are then
            // replaced.
            base.PopulateStringTable();
            AddString(DockingStringId.MenuItemClose, R.MenuItemClose);
            AddString(DockingStringId.MenuItemHide, R.MenuItemHide);
            AddString(DockingStringId.MenuItemFloating, R.MenuItemFloating);
            AddString(DockingStringId.MenuItemDockable, R.MenuItemDockable);
            AddString(DockingStringId.MenuItemAutoHide, R.MenuItemAutoHide);
        }
    }

    /// <summary>
    /// This replaces only the print, direct print, page setup, zoom and export-file texts of the
    /// printing UI.
    /// </summary>
    public class CustomPrintingLocalizer : PrintingLocalizer
    {
        protected override void PopulateStringTable()
        {
            // The base table is filled first so that unlisted printing ids keep their texts.
            base.PopulateStringTable();
            AddString(PrintingStringId.Print, R.Print);
            AddString(PrintingStringId.PrintDirect, R.PrintDirect);
            AddString(PrintingStringId.PageSetup, R.PageSetup);
            AddString(PrintingStringId.Zoom, R.Zoom);
            AddString(PrintingStringId.ExportFile, R.ExportFile);
        }
    }
}
