// MjWpfControls.MjDataGridPrintContent: what MjDataGrid.PrintDialog puts around the grid on paper:
// a header (title and left/center/right texts), an optional line above it, and the orientation.
namespace MjWpfControls
{
    public class MjDataGridPrintContent
    {
        public MjPrintHeader Header { get; } = new MjPrintHeader();
        /// <summary>Line printed above the header.</summary>
        public MjPrintHeader Header_Top { get; } = new MjPrintHeader();
        public bool IsLandscape { get; set; }

        public bool IsUseHeaderTop()
        {
            return !Header_Top.IsEmpty;
        }
    }

    public class MjPrintHeader
    {
        public string Title { get; set; }
        public string LeftText { get; set; }
        public string CenterText { get; set; }
        public string RightText { get; set; }

        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(Title) && string.IsNullOrEmpty(LeftText) && string.IsNullOrEmpty(CenterText) && string.IsNullOrEmpty(RightText); }
        }
    }
}
