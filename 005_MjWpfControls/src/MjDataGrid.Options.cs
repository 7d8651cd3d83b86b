// MjDataGrid: grid-level settings that screens write in XAML. ShowTotalSummary and
// ShowFixedTotalSummary pass on to the view (also to a view set after them); the items of
// FixedTotalSummary join TotalSummary aligned right, which is how the view's fixed summary panel
// shows them. The rest are held for the screen: its help key, the code of its user-defined data,
// and whether the user may fix columns or import rows.
using DevExpress.Xpf.Grid;

namespace MjWpfControls
{
    public partial class MjDataGrid
    {
        bool? m_showTotalSummary, m_showFixedTotalSummary;

        public bool ShowTotalSummary
        {
            get { return View.ShowTotalSummary; }
            set { m_showTotalSummary = value; ApplyViewOptions(); }
        }

        public bool ShowFixedTotalSummary
        {
            get { return View.ShowFixedTotalSummary; }
            set { m_showFixedTotalSummary = value; ApplyViewOptions(); }
        }

        public GridSummaryItemCollection FixedTotalSummary { get; } = new GridSummaryItemCollection();

        public string MjHelpKey { get; set; }
        public string MjUDCDataCode { get; set; }
        public bool CanUserFreezeColumns { get; set; } = true;
        public bool AllowImport { get; set; } = true;
        public bool ShowTotalSummaryPanel { get; set; } = true;

        void ApplyViewOptions()
        {
            if (View == null)
                return;
            if (m_showTotalSummary.HasValue)
                View.ShowTotalSummary = m_showTotalSummary.Value;
            if (m_showFixedTotalSummary.HasValue)
                View.ShowFixedTotalSummary = m_showFixedTotalSummary.Value;
        }

        protected override void OnInitialized(System.EventArgs e)
        {
            ApplyViewOptions();
            foreach (GridSummaryItem item in FixedTotalSummary)
            {
                if (item.Alignment == GridSummaryItemAlignment.Default)
                    item.Alignment = GridSummaryItemAlignment.Right;
                if (!TotalSummary.Contains(item))
                    TotalSummary.Add(item);
            }
            base.OnInitialized(e);
        }
    }
}
