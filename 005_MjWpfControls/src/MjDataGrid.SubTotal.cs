// MjDataGrid: the "show only subtotals" switch. Subtotal and total rows are the rows whose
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
        const string SubTotalField = "isSubTotal";
        const string SubTotalFilter = "Convert(" + SubTotalField + ", 'System.String') <> '0'";

        public event SubTotalClickEventHandler ShowOnlySubTotalClick;
        public event SubTotalClickEventHandler CancelShowOnlySubTotalClick;

        MenuItem m_mnuShowOnlySubTotal;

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
