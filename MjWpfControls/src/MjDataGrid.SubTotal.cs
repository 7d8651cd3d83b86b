// MjDataGrid: subtotal and total rows (SubTotalRows) and the "show only subtotals" switch. Subtotal and total rows are the rows whose
// isSubTotal column is not 0. A grid whose screen listens to the switch gets it in its menu:
// switching on hides the other rows and raises ShowOnlySubTotalClick(true); switching off shows
// them again and raises CancelShowOnlySubTotalClick(true), so the screen can reload its sheet.
using System.Data;
using System.Windows.Controls;

namespace MjWpfControls
{
    public delegate void SubTotalClickEventHandler(bool value);

    public partial class MjDataGrid
    {
        const string SubTotalField = SubTotalRows.Field;
        const string SubTotalFilter = "Convert(" + SubTotalField + ", 'System.String') <> '0'";

        public event SubTotalClickEventHandler ShowOnlySubTotalClick;
        public event SubTotalClickEventHandler CancelShowOnlySubTotalClick;

        MenuItem m_mnuShowOnlySubTotal;

        /// <summary>A subtotal row (isSubTotal 1) after each group of rows with the same groupField value, text in textField.</summary>
        public void AddSubTotalRowSingleIndicate(DataTable table, string groupField, string[] sumFields, string text, string textField = "", bool isSubTotalTextAdd = false)
        {
            SubTotalRows.AddSubTotals(table, new[] { groupField }, sumFields, text, textField, isSubTotalTextAdd);
        }

        /// <summary>A subtotal row after each group of rows with the same values in all groupFields.</summary>
        public void AddSubTotalRowMutliIndicate(DataTable table, string[] groupFields, string[] sumFields, string text, string textField = "")
        {
            SubTotalRows.AddSubTotals(table, groupFields, sumFields, text, textField, false);
        }

        /// <summary>The total row (isSubTotal 2) at the end; its groupField stays empty like the subtotal rows'.</summary>
        public void AddGrandTotalSummaryRow(DataTable table, string groupField, string[] sumFields, string text, string textField = "")
        {
            SubTotalRows.AddTotal(table, sumFields, text, textField);
        }

        DataView SourceView()
        {
            var table = ItemsSource as DataTable;
            return table != null ? table.DefaultView : ItemsSource as DataView;
        }

        void AddSubTotalMenu()
        {
            if (ContextMenu != null || (ShowOnlySubTotalClick == null && CancelShowOnlySubTotalClick == null))
                return;
            m_mnuShowOnlySubTotal = new MenuItem { Header = Properties.Resources.ShowOnlySubTotal, IsCheckable = true };
            m_mnuShowOnlySubTotal.Click += (s, e) => ShowOnlySubTotal(m_mnuShowOnlySubTotal.IsChecked);
            ContextMenu = new ContextMenu();
            ContextMenu.Items.Add(m_mnuShowOnlySubTotal);
            ContextMenuOpening += (s, e) =>
            {
                DataView view = SourceView();
                m_mnuShowOnlySubTotal.IsEnabled = view != null && view.Table.Columns.Contains(SubTotalField);
            };
        }

        void ShowOnlySubTotal(bool on)
        {
            DataView view = SourceView();
            view.RowFilter = on ? SubTotalFilter : string.Empty;
            if (on)
                ShowOnlySubTotalClick?.Invoke(true);
            else
                CancelShowOnlySubTotalClick?.Invoke(true);
        }

        /// <summary>New rows come unfiltered: the switch goes off with them.</summary>
        void ResetShowOnlySubTotal()
        {
            if (m_mnuShowOnlySubTotal == null || !m_mnuShowOnlySubTotal.IsChecked)
                return;
            m_mnuShowOnlySubTotal.IsChecked = false;
            DataView view = SourceView();
            if (view != null && view.RowFilter == SubTotalFilter)
                view.RowFilter = string.Empty;
        }
    }
}
