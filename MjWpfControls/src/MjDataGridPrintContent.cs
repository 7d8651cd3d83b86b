// MjWpfControls.MjDataGridPrintContent: what MjDataGrid.PrintDialog puts around the grid on paper:
// a header (title and left/center/right texts, their size and alignment), an optional line above
// it, the orientation, margins (1/100 inch), page size (1/96 inch), the printer, the copies and the
// least row height.
using DevExpress.XtraPrinting;

namespace MjWpfControls
{
    public class MjDataGridPrintContent
    {
        public MjPrintHeader Header { get; } = new MjPrintHeader();
        /// <summary>Line printed above the header.</summary>
        public MjPrintHeader Header_Top { get; } = new MjPrintHeader();
        public bool IsLandscape { get; set; }
        /// <summary>The header's texts all go to the left, over the page's width.</summary>
        public bool LeftHeaderOnly { get; set; }
        public MjPrintMargin Margin { get; } = new MjPrintMargin();
        /// <summary>Page size in 1/96 inch (0: the printer's).</summary>
        public int PageX { get; set; }
        public int PageY { get; set; }
        /// <summary>Pages the grid is fitted into across (0: the columns keep their widths).</summary>
        public int AutoFitToPagesWidth { get; set; }
        /// <summary>Held for the screen (the page has no footer line).</summary>
        public bool PageFooterView { get; set; } = true;
        /// <summary>The printer to print on without asking (empty: the print dialog asks).</summary>
        public string sPrinterName { get; set; }
        public int iPrintNum { get; set; } = 1;
        /// <summary>Least height of a printed row in 1/96 inch, as the rows on screen (0: as the text needs).</summary>
        public int CellHeightSize { get; set; }

        /// <summary>Height of the line above the header, once it is turned on by IsUseHeaderTop(height).</summary>
        public float HeaderTopHeight { get; private set; } = -1;

        public bool IsUseHeaderTop()
        {
            return HeaderTopHeight >= 0 || !Header_Top.IsEmpty;
        }

        /// <summary>Prints the line above the header, at least height points tall.</summary>
        public void IsUseHeaderTop(float height)
        {
            HeaderTopHeight = height;
        }
    }

    public class MjPrintHeader
    {
        public string Title { get; set; }
        public string LeftText { get; set; }
        public string CenterText { get; set; }
        public string RightText { get; set; }
        /// <summary>LeftText is HTML: its tags are left out, br ends a line.</summary>
        public bool LeftHTML { get; set; }
        /// <summary>Text size in points (0: the page's).</summary>
        public float FontSize { get; set; }
        public TextAlignment LeftTextAlignment { get; set; } = TextAlignment.MiddleLeft;
        public TextAlignment CenterTextAlignment { get; set; } = TextAlignment.MiddleCenter;
        public TextAlignment RightTextAlignment { get; set; } = TextAlignment.MiddleRight;
        /// <summary>Held for the screen: the header belongs to a shop order.</summary>
        public bool ShopOrderYn { get; set; }

        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(Title) && string.IsNullOrEmpty(LeftText) && string.IsNullOrEmpty(CenterText) && string.IsNullOrEmpty(RightText); }
        }
    }

    public class MjPrintMargin
    {
        public int Left { get; set; } = 38;
        public int Top { get; set; } = 38;
        public int Right { get; set; } = 38;
        public int Bottom { get; set; } = 38;
    }

    /// <summary>Print settings of a grid: PrintTextFont is the text size in points (0: the default).</summary>
    public class MjDataGridPrintOption
    {
        public double PrintTextFont { get; set; }
    }
}
