/*
 * Builds an A4 DevExpress report that prints barcode labels from a DataTable, with five labels
 * across each detail band. The constructor picks a text font from a PC setting and then calls
 * setDetail. setDetail assigns the data source, lets setViewText bind the text lines from a
 * semicolon-separated code string, may move the barcodes for two database users, and binds the
 * five barcodes. The setViewText overload that takes no arguments runs its per-cell overload for
 * every label column first, and only then calls setResize for each text line, because the overload
 * removes the left cells that setResize lays out around. At print time, Detail_BeforePrint reads
 * each row's "no" column to decide where a page ends.
 */
namespace J3Main.BaseClasses.Report
{
    using DevExpress.XtraPrinting;
    using DevExpress.XtraReports.UI;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Drawing.Printing;

    /// <summary>
    /// One detail band prints one strip of five labels across the page. Each label is a barcode
    /// plus up to four text lines, and each text line has a left cell and a right cell. Cells
    /// ending in _2, _4, … _10 are the right cells for label columns 1 to 5.
    /// </summary>
    public class BarCodePrint_3065 : XtraReport
    {
        /// <summary>
        /// Holds the code string passed to the constructor. setViewText reads it as eight integers
        /// split on ';', one left code and one right code for each of text rows 1, 2, 4 and 5, in
        /// that order.
        /// </summary>
        private string m_sViewTextSettings;
        /// <summary>
        /// This is the design width of deFaultSizeCell, whose weight (0.5765) is about the two text
        /// cells of one label added together (0.2883 + 0.2883). By weight in the 1980-wide table,
        /// that is about 1980 × 0.5765 / 3.247 ≈ 352.
        /// </summary>
        private float m_defualtWidth;
        /// <summary>
        /// This is the design width of deFaultSizeCell2, the gap between two labels. By the same
        /// weights it is about 1980 × 0.091 / 3.247 ≈ 55.
        /// </summary>
        private float m_defualtWidth2;
        /// <summary>
        /// Keep these two values in step with the literal 211 in setViewText and the literal 13 in
        /// Detail_BeforePrint.
        /// </summary>
        private const float m_detailSize = 211f;
        /// <summary>
        /// m_detailSize and this constant restate the values used elsewhere; the code reads neither
        /// of them.
        /// </summary>
        private const int m_iPageMaxRow = 13;
        /// <summary>
        /// The constructor sets this from the configured font size, and setViewText assigns it to
        /// both cells of every text line.
        /// </summary>
        private Font m_FontStyle;
        /// <summary>
        /// Dispose disposes this container, but only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private XRTable xrTable1;
        private XRTableRow xrTableRow5;
        private XRTableCell xrCell4_4;
        private XRTableCell xrTableCell2;
        private XRTableCell xrCell4_6;
        private XRTableCell xrTableCell6;
        private XRTableCell xrCell4_8;
        private XRTableCell xrTableCell8;
        private XRTableCell xrCell4_10;
        private XRTableRow xrTableRow1;
        private XRTableCell xrTableCell11;
        private XRTableCell xrCell1_4;
        private XRTableCell xrTableCell13;
        private XRTableCell xrCell1_6;
        private XRTableCell xrCell1_8;
        private XRTableCell xrTableCell17;
        private XRTableCell xrCell1_10;
        /// <summary>
        /// There are nine cells here: five barcode holders and four gaps. setViewText never changes
        /// this row.
        /// </summary>
        private XRTableRow xrTableRow3;
        private XRTableCell xrTableCell19;
        private XRTableCell xrTableCell20;
        private XRTableCell xrTableCell21;
        private XRTableCell xrTableCell22;
        private XRTableCell xrTableCell23;
        private XRTableCell xrTableCell24;
        private XRTableCell xrTableCell25;
        private XRTableCell xrTableCell26;
        private XRTableCell xrTableCell27;
        private XRTableRow xrTableRow6;
        /// <summary>
        /// Its width is read once in the constructor, before any cell is removed, so it always
        /// gives the design label width.
        /// </summary>
        private XRTableCell deFaultSizeCell;
        private XRTableCell xrTableCell30;
        private XRTableCell xrTableCell31;
        private XRTableCell xrTableCell32;
        private XRTableCell xrTableCell33;
        private XRTableCell xrTableCell34;
        private XRTableCell xrTableCell35;
        private XRTableCell xrTableCell36;
        /// <summary>
        /// These five barcodes use Code128 character set A, show no text, and set AutoModule, so
        /// the module width is calculated from the control.
        /// </summary>
        private XRBarCode xrBarCode1;
        private XRBarCode xrBarCode2;
        private XRBarCode xrBarCode3;
        private XRBarCode xrBarCode4;
        private XRBarCode xrBarCode5;
        private XRTableCell xrCell1_7;
        private XRTableCell xrCell1_9;
        private XRTableRow xrTableRow2;
        private XRTableCell xrTableCell49;
        private XRTableCell xrCell2_4;
        private XRTableCell xrTableCell52;
        private XRTableCell xrCell2_6;
        private XRTableCell xrTableCell55;
        private XRTableCell xrCell2_8;
        private XRTableCell xrTableCell58;
        private XRTableCell xrCell2_10;
        private XRTableRow xrTableRow4;
        private XRTableCell xrCell3_1;
        private XRTableCell xrTableCell63;
        private XRTableCell xrCell3_4;
        private XRTableCell xrTableCell66;
        private XRTableCell xrCell3_6;
        private XRTableCell xrTableCell69;
        private XRTableCell xrCell3_7;
        private XRTableCell xrCell3_8;
        private XRTableCell xrTableCell72;
        private XRTableCell xrCell3_9;
        private XRTableCell xrCell3_10;
        private XRTableCell xrCell4_1;
        private XRTableCell xrCell4_7;
        private XRTableCell xrCell4_9;
        private XRTableCell xrCell1_3;
        private XRTableCell xrCell3_3;
        private XRTableCell xrCell4_3;
        private XRTableCell xrCell1_5;
        private XRTableCell xrCell3_5;
        private XRTableCell xrCell4_5;
        private XRTableCell xrTableCell5;
        private XRTableCell deFaultSizeCell2;
        private XRTableCell xrCell3_2;
        private XRTableCell xrCell4_2;
        private XRTableCell xrTableCell15;
        private XRTableCell xrCell1_2;
        private XRTableCell xrCell2_1;
        private XRTableCell xrCell2_2;
        private XRTableCell xrCell2_3;
        private XRTableCell xrCell2_5;
        private XRTableCell xrCell2_7;
        private XRTableCell xrCell2_9;
        private XRTableCell xrCell1_1;

        /// <summary>
        /// _dt needs a "no" column for page breaks and pce_bcode_1 to pce_bcode_5 for the barcodes.
        /// It also needs every text column that the settings string selects, such as name_n or
        /// price_n for each label column n from 1 to 5.
        /// </summary>
        public BarCodePrint_3065(System.Data.DataTable _dt, string _sViewTextSettings)
        {
            // Every field below is null until this runs, so it has to come first.
            this.InitializeComponent();
            // The widths are captured before setViewText removes any cell. setResize later
            // restores the surviving right cells to these design widths.
            this.m_defualtWidth = this.deFaultSizeCell.WidthF;
            this.m_defualtWidth2 = this.deFaultSizeCell2.WidthF;
            this.m_sViewTextSettings = _sViewTextSettings;
            // Only the eight listed strings produce a font. Any other value leaves m_FontStyle
            // unassigned, and setViewText still assigns it to every text cell.
            string s = GVar.ConfigPC.GetValue("일반바코드프린터_폰트크기", "8.25");
            // If the value is null, the font stays unassigned in the same way as for an unlisted
            // size.
            if (s != null)
            {
                switch (s)
                {
                    case "5.5":
                        this.m_FontStyle = new Font("굴림체", 5.5f);
                        break;
                    case "6":
                        this.m_FontStyle = new Font("굴림체", 6f);
                        break;
                    case "6.5":
                        this.m_FontStyle = new Font("굴림체", 6.5f);
                        break;
                    case "7.5":
                        this.m_FontStyle = new Font("굴림체", 7.5f);
                        break;
                    case "7.75":
                        this.m_FontStyle = new Font("굴림체", 7.75f);
                        break;
                    case "8":
                        this.m_FontStyle = new Font("굴림체", 8f);
                        break;
                    case "8.25":
                        this.m_FontStyle = new Font("굴림체", 8.25f);
                        break;
                    case "8.5":
                        this.m_FontStyle = new Font("굴림체", 8.5f);
                        break;
                }
            }
            // This must run after m_FontStyle is chosen, because setViewText copies the font into
            // the cells.
            this.setDetail(_dt);
        }

        protected override void Dispose(bool disposing)
        {
            // components is never assigned in this class, so this branch only matters if a
            // designer adds one.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This runs once for each data row before the band prints, so every row decides its own
        /// break.
        /// </summary>
        private void Detail_BeforePrint(object sender, PrintEventArgs e)
        {
            // Every row whose "no" is a multiple of 13 ends a page. For example, rows 13 and 26
            // break. AfterBandExceptLastEntry prevents a blank trailing page when the last row is
            // itself a multiple of 13. The data table must have a "no" column.
            if ((GMod.ConvertToInt(((DataRowView) this.GetCurrentRow()).Row["no"].ToString()) % 13) == 0)
            {
                this.Detail.PageBreak = PageBreak.AfterBandExceptLastEntry;
            }
            else
            {
                this.Detail.PageBreak = PageBreak.None;
            }
        }

        /// <summary>
        /// All units are tenths of a millimetre. A4 is 2100 x 2970. The table is 1980 wide, and the
        /// margins are 17 + 49, so 2046 fits. At the configured height, 13 x 211 = 2743, plus the
        /// top margin of 100 gives 2843, which fits. At the design height, 13 x 285 = 3705 would
        /// not fit.
        /// </summary>
        private void InitializeComponent()
        {
            this.Detail = new DevExpress.XtraReports.UI.DetailBand();
            this.xrTable1 = new DevExpress.XtraReports.UI.XRTable();
            this.xrTableRow1 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrCell1_1 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell1_2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell11 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell1_3 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell1_4 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell13 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell1_5 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell1_6 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell15 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell1_7 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell1_8 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell17 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell1_9 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell1_10 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow2 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrCell2_1 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell2_2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell49 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell2_3 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell2_4 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell52 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell2_5 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell2_6 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell55 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell2_7 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell2_8 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell58 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell2_9 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell2_10 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow3 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrTableCell19 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrBarCode1 = new DevExpress.XtraReports.UI.XRBarCode();
            this.xrTableCell20 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell21 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrBarCode2 = new DevExpress.XtraReports.UI.XRBarCode();
            this.xrTableCell22 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell23 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrBarCode3 = new DevExpress.XtraReports.UI.XRBarCode();
            this.xrTableCell24 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell25 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrBarCode4 = new DevExpress.XtraReports.UI.XRBarCode();
            this.xrTableCell26 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell27 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrBarCode5 = new DevExpress.XtraReports.UI.XRBarCode();
            this.xrTableRow4 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrCell3_1 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell3_2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell63 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell3_3 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell3_4 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell66 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell3_5 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell3_6 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell69 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell3_7 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell3_8 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell72 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell3_9 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell3_10 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow5 = new DevExpress.XtraReports.UI.XRTableRow();
            this.xrCell4_1 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell4_2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell5 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell4_3 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell4_4 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell4_5 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell4_6 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell6 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell4_7 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell4_8 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell8 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell4_9 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrCell4_10 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableRow6 = new DevExpress.XtraReports.UI.XRTableRow();
            this.deFaultSizeCell = new DevExpress.XtraReports.UI.XRTableCell();
            this.deFaultSizeCell2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell30 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell31 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell32 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell33 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell34 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell35 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell36 = new DevExpress.XtraReports.UI.XRTableCell();
            this.TopMargin = new DevExpress.XtraReports.UI.TopMarginBand();
            this.BottomMargin = new DevExpress.XtraReports.UI.BottomMarginBand();
            this.xrTable1.BeginInit();
            this.BeginInit();
            this.Detail.Controls.AddRange(new XRControl[] { this.xrTable1 });
            this.Detail.Dpi = 254f;
            this.Detail.DrillDownExpanded = false;
            this.Detail.HeightF = 285f;
            this.Detail.Name = "Detail";
            this.Detail.Padding = new PaddingInfo(0, 0, 0, 0, 254f);
            this.Detail.SnapLinePadding = new PaddingInfo(0x19, 0x19, 0x19, 0, 254f);
            this.Detail.StylePriority.UsePadding = false;
            this.Detail.TextAlignment = TextAlignment.TopLeft;
            this.Detail.BeforePrint += new PrintEventHandler(this.Detail_BeforePrint);
            this.xrTable1.Borders = BorderSide.None;
            this.xrTable1.Dpi = 254f;
            this.xrTable1.LocationFloat = new DevExpress.Utils.PointFloat(0f, 0f);
            this.xrTable1.Name = "xrTable1";
            this.xrTable1.Rows.AddRange(new XRTableRow[] { this.xrTableRow1, this.xrTableRow2, this.xrTableRow3, this.xrTableRow4, this.xrTableRow5, this.xrTableRow6 });
            this.xrTable1.SizeF = new SizeF(1980f, 279f);
            this.xrTable1.StylePriority.UseBorders = false;
            this.xrTable1.StylePriority.UseTextAlignment = false;
            this.xrTable1.TextAlignment = TextAlignment.TopLeft;
            this.xrTableRow1.Cells.AddRange(new XRTableCell[] { this.xrCell1_1, this.xrCell1_2, this.xrTableCell11, this.xrCell1_3, this.xrCell1_4, this.xrTableCell13, this.xrCell1_5, this.xrCell1_6, this.xrTableCell15, this.xrCell1_7, this.xrCell1_8, this.xrTableCell17, this.xrCell1_9, this.xrCell1_10 });
            this.xrTableRow1.Dpi = 254f;
            this.xrTableRow1.Name = "xrTableRow1";
            this.xrTableRow1.Weight = 0.20493561626190004;
            this.xrCell1_1.CanGrow = false;
            this.xrCell1_1.Dpi = 254f;
            this.xrCell1_1.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell1_1.Name = "xrCell1_1";
            this.xrCell1_1.Padding = new PaddingInfo(0, 0, 0, 3, 254f);
            this.xrCell1_1.StylePriority.UseFont = false;
            this.xrCell1_1.StylePriority.UsePadding = false;
            this.xrCell1_1.Weight = 0.2882712598815889;
            this.xrCell1_1.WordWrap = false;
            this.xrCell1_2.CanGrow = false;
            this.xrCell1_2.Dpi = 254f;
            this.xrCell1_2.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell1_2.Name = "xrCell1_2";
            this.xrCell1_2.StylePriority.UseFont = false;
            this.xrCell1_2.StylePriority.UseTextAlignment = false;
            this.xrCell1_2.TextAlignment = TextAlignment.TopRight;
            this.xrCell1_2.Weight = 0.28827125359477757;
            this.xrCell1_2.WordWrap = false;
            this.xrTableCell11.CanGrow = false;
            this.xrTableCell11.Dpi = 254f;
            this.xrTableCell11.Name = "xrTableCell11";
            this.xrTableCell11.RowSpan = 0;
            this.xrTableCell11.Weight = 0.09096861654609016;
            this.xrCell1_3.CanGrow = false;
            this.xrCell1_3.Dpi = 254f;
            this.xrCell1_3.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell1_3.Multiline = true;
            this.xrCell1_3.Name = "xrCell1_3";
            this.xrCell1_3.StylePriority.UseFont = false;
            this.xrCell1_3.Text = "\r\n";
            this.xrCell1_3.Weight = 0.28827126619528204;
            this.xrCell1_3.WordWrap = false;
            this.xrCell1_4.CanGrow = false;
            this.xrCell1_4.Dpi = 254f;
            this.xrCell1_4.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell1_4.Name = "xrCell1_4";
            this.xrCell1_4.StylePriority.UseFont = false;
            this.xrCell1_4.StylePriority.UseTextAlignment = false;
            this.xrCell1_4.TextAlignment = TextAlignment.TopRight;
            this.xrCell1_4.Weight = 0.28827126619528204;
            this.xrCell1_4.WordWrap = false;
            this.xrTableCell13.CanGrow = false;
            this.xrTableCell13.Dpi = 254f;
            this.xrTableCell13.Name = "xrTableCell13";
            this.xrTableCell13.RowSpan = 0;
            this.xrTableCell13.Weight = 0.09096861197194771;
            this.xrCell1_5.CanGrow = false;
            this.xrCell1_5.Dpi = 254f;
            this.xrCell1_5.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell1_5.Name = "xrCell1_5";
            this.xrCell1_5.StylePriority.UseFont = false;
            this.xrCell1_5.Weight = 0.2882712514487313;
            this.xrCell1_5.WordWrap = false;
            this.xrCell1_6.CanGrow = false;
            this.xrCell1_6.Dpi = 254f;
            this.xrCell1_6.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell1_6.Name = "xrCell1_6";
            this.xrCell1_6.StylePriority.UseFont = false;
            this.xrCell1_6.StylePriority.UseTextAlignment = false;
            this.xrCell1_6.TextAlignment = TextAlignment.TopRight;
            this.xrCell1_6.Weight = 0.2882712514487313;
            this.xrCell1_6.WordWrap = false;
            this.xrTableCell15.CanGrow = false;
            this.xrTableCell15.Dpi = 254f;
            this.xrTableCell15.Name = "xrTableCell15";
            this.xrTableCell15.RowSpan = 0;
            this.xrTableCell15.Weight = 0.09096861492588715;
            this.xrCell1_7.CanGrow = false;
            this.xrCell1_7.Dpi = 254f;
            this.xrCell1_7.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell1_7.Name = "xrCell1_7";
            this.xrCell1_7.StylePriority.UseFont = false;
            this.xrCell1_7.Weight = 0.28827124509411467;
            this.xrCell1_7.WordWrap = false;
            this.xrCell1_8.CanGrow = false;
            this.xrCell1_8.Dpi = 254f;
            this.xrCell1_8.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell1_8.Name = "xrCell1_8";
            this.xrCell1_8.StylePriority.UseFont = false;
            this.xrCell1_8.StylePriority.UseTextAlignment = false;
            this.xrCell1_8.TextAlignment = TextAlignment.TopRight;
            this.xrCell1_8.Weight = 0.2882712640223541;
            this.xrCell1_8.WordWrap = false;
            this.xrTableCell17.CanGrow = false;
            this.xrTableCell17.Dpi = 254f;
            this.xrTableCell17.Name = "xrTableCell17";
            this.xrTableCell17.RowSpan = 0;
            this.xrTableCell17.Weight = 0.09096861501629439;
            this.xrCell1_9.CanGrow = false;
            this.xrCell1_9.Dpi = 254f;
            this.xrCell1_9.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell1_9.Name = "xrCell1_9";
            this.xrCell1_9.StylePriority.UseFont = false;
            this.xrCell1_9.Weight = 0.2882712563634062;
            this.xrCell1_9.WordWrap = false;
            this.xrCell1_10.CanGrow = false;
            this.xrCell1_10.Dpi = 254f;
            this.xrCell1_10.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell1_10.Name = "xrCell1_10";
            this.xrCell1_10.StylePriority.UseFont = false;
            this.xrCell1_10.StylePriority.UseTextAlignment = false;
            this.xrCell1_10.TextAlignment = TextAlignment.TopRight;
            this.xrCell1_10.Weight = 0.2882715024262528;
            this.xrCell1_10.WordWrap = false;
            this.xrTableRow2.Cells.AddRange(new XRTableCell[] { this.xrCell2_1, this.xrCell2_2, this.xrTableCell49, this.xrCell2_3, this.xrCell2_4, this.xrTableCell52, this.xrCell2_5, this.xrCell2_6, this.xrTableCell55, this.xrCell2_7, this.xrCell2_8, this.xrTableCell58, this.xrCell2_9, this.xrCell2_10 });
            this.xrTableRow2.Dpi = 254f;
            this.xrTableRow2.Name = "xrTableRow2";
            this.xrTableRow2.Weight = 0.2049356241404534;
            this.xrCell2_1.CanGrow = false;
            this.xrCell2_1.Dpi = 254f;
            this.xrCell2_1.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell2_1.Name = "xrCell2_1";
            this.xrCell2_1.Padding = new PaddingInfo(0, 0, 0, 3, 254f);
            this.xrCell2_1.StylePriority.UseFont = false;
            this.xrCell2_1.StylePriority.UsePadding = false;
            this.xrCell2_1.Weight = 0.2882712567413891;
            this.xrCell2_1.WordWrap = false;
            this.xrCell2_2.CanGrow = false;
            this.xrCell2_2.Dpi = 254f;
            this.xrCell2_2.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell2_2.Name = "xrCell2_2";
            this.xrCell2_2.StylePriority.UseFont = false;
            this.xrCell2_2.StylePriority.UseTextAlignment = false;
            this.xrCell2_2.TextAlignment = TextAlignment.TopRight;
            this.xrCell2_2.Weight = 0.28827125674138915;
            this.xrCell2_2.WordWrap = false;
            this.xrTableCell49.CanGrow = false;
            this.xrTableCell49.Dpi = 254f;
            this.xrTableCell49.Name = "xrTableCell49";
            this.xrTableCell49.Weight = 0.09096861022907765;
            this.xrCell2_3.CanGrow = false;
            this.xrCell2_3.Dpi = 254f;
            this.xrCell2_3.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell2_3.Name = "xrCell2_3";
            this.xrCell2_3.StylePriority.UseFont = false;
            this.xrCell2_3.Weight = 0.28827124727024894;
            this.xrCell2_3.WordWrap = false;
            this.xrCell2_4.CanGrow = false;
            this.xrCell2_4.Dpi = 254f;
            this.xrCell2_4.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell2_4.Name = "xrCell2_4";
            this.xrCell2_4.StylePriority.UseFont = false;
            this.xrCell2_4.StylePriority.UseTextAlignment = false;
            this.xrCell2_4.TextAlignment = TextAlignment.TopRight;
            this.xrCell2_4.Weight = 0.28827124096083595;
            this.xrCell2_4.WordWrap = false;
            this.xrTableCell52.CanGrow = false;
            this.xrTableCell52.Dpi = 254f;
            this.xrTableCell52.Name = "xrTableCell52";
            this.xrTableCell52.Weight = 0.09096861196434819;
            this.xrCell2_5.CanGrow = false;
            this.xrCell2_5.Dpi = 254f;
            this.xrCell2_5.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell2_5.Name = "xrCell2_5";
            this.xrCell2_5.StylePriority.UseFont = false;
            this.xrCell2_5.Weight = 0.28827125145193716;
            this.xrCell2_5.WordWrap = false;
            this.xrCell2_6.CanGrow = false;
            this.xrCell2_6.Dpi = 254f;
            this.xrCell2_6.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell2_6.Name = "xrCell2_6";
            this.xrCell2_6.StylePriority.UseFont = false;
            this.xrCell2_6.StylePriority.UseTextAlignment = false;
            this.xrCell2_6.TextAlignment = TextAlignment.TopRight;
            this.xrCell2_6.Weight = 0.2882712514519372;
            this.xrCell2_6.WordWrap = false;
            this.xrTableCell55.CanGrow = false;
            this.xrTableCell55.Dpi = 254f;
            this.xrTableCell55.Name = "xrTableCell55";
            this.xrTableCell55.Weight = 0.09096861491828778;
            this.xrCell2_7.CanGrow = false;
            this.xrCell2_7.Dpi = 254f;
            this.xrCell2_7.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell2_7.Name = "xrCell2_7";
            this.xrCell2_7.StylePriority.UseFont = false;
            this.xrCell2_7.Weight = 0.288271245097321;
            this.xrCell2_7.WordWrap = false;
            this.xrCell2_8.CanGrow = false;
            this.xrCell2_8.Dpi = 254f;
            this.xrCell2_8.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell2_8.Name = "xrCell2_8";
            this.xrCell2_8.StylePriority.UseFont = false;
            this.xrCell2_8.StylePriority.UseTextAlignment = false;
            this.xrCell2_8.TextAlignment = TextAlignment.TopRight;
            this.xrCell2_8.Weight = 0.288271238787908;
            this.xrCell2_8.WordWrap = false;
            this.xrTableCell58.CanGrow = false;
            this.xrTableCell58.Dpi = 254f;
            this.xrTableCell58.Name = "xrTableCell58";
            this.xrTableCell58.Weight = 0.09096860869928143;
            this.xrCell2_9.CanGrow = false;
            this.xrCell2_9.Dpi = 254f;
            this.xrCell2_9.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell2_9.Name = "xrCell2_9";
            this.xrCell2_9.StylePriority.UseFont = false;
            this.xrCell2_9.Weight = 0.288271237438373;
            this.xrCell2_9.WordWrap = false;
            this.xrCell2_10.CanGrow = false;
            this.xrCell2_10.Dpi = 254f;
            this.xrCell2_10.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell2_10.Name = "xrCell2_10";
            this.xrCell2_10.StylePriority.UseFont = false;
            this.xrCell2_10.StylePriority.UseTextAlignment = false;
            this.xrCell2_10.TextAlignment = TextAlignment.TopRight;
            this.xrCell2_10.Weight = 0.28827160337840574;
            this.xrCell2_10.WordWrap = false;
            this.xrTableRow3.Cells.AddRange(new XRTableCell[] { this.xrTableCell19, this.xrTableCell20, this.xrTableCell21, this.xrTableCell22, this.xrTableCell23, this.xrTableCell24, this.xrTableCell25, this.xrTableCell26, this.xrTableCell27 });
            this.xrTableRow3.Dpi = 254f;
            this.xrTableRow3.Name = "xrTableRow3";
            this.xrTableRow3.Weight = 0.47079804192681846;
            this.xrTableCell19.CanGrow = false;
            this.xrTableCell19.Controls.AddRange(new XRControl[] { this.xrBarCode1 });
            this.xrTableCell19.Dpi = 254f;
            this.xrTableCell19.Name = "xrTableCell19";
            this.xrTableCell19.Text = "123";
            this.xrTableCell19.Weight = 0.5765425134827782;
            this.xrBarCode1.AutoModule = true;
            this.xrBarCode1.BorderWidth = 1f;
            this.xrBarCode1.Dpi = 254f;
            this.xrBarCode1.Font = new Font("굴림체", 9f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrBarCode1.LocationFloat = new DevExpress.Utils.PointFloat(0f, 1.144409E-05f);
            this.xrBarCode1.Module = 5.08f;
            this.xrBarCode1.Name = "xrBarCode1";
            this.xrBarCode1.Padding = new PaddingInfo(0, 0, 0, 0, 100f);
            this.xrBarCode1.ProcessNullValues = DevExpress.XtraReports.UI.ValueSuppressType.SuppressAndShrink;
            this.xrBarCode1.ShowText = false;
            this.xrBarCode1.SizeF = new SizeF(348.5899f, 83.42001f);
            this.xrBarCode1.StylePriority.UseBorderWidth = false;
            this.xrBarCode1.StylePriority.UseFont = false;
            this.xrBarCode1.StylePriority.UsePadding = false;
            DevExpress.XtraPrinting.BarCode.Code128Generator generator = new DevExpress.XtraPrinting.BarCode.Code128Generator();
            generator.CharacterSet = DevExpress.XtraPrinting.BarCode.Code128Charset.CharsetA;
            this.xrBarCode1.Symbology = generator;
            this.xrTableCell20.CanGrow = false;
            this.xrTableCell20.Dpi = 254f;
            this.xrTableCell20.Name = "xrTableCell20";
            this.xrTableCell20.Weight = 0.09124354920986384;
            this.xrTableCell21.CanGrow = false;
            this.xrTableCell21.Controls.AddRange(new XRControl[] { this.xrBarCode2 });
            this.xrTableCell21.Dpi = 254f;
            this.xrTableCell21.Name = "xrTableCell21";
            this.xrTableCell21.Weight = 0.576542488231085;
            this.xrBarCode2.AnchorHorizontal = HorizontalAnchorStyles.Left;
            this.xrBarCode2.AutoModule = true;
            this.xrBarCode2.Dpi = 254f;
            this.xrBarCode2.Font = new Font("굴림체", 9f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrBarCode2.LocationFloat = new DevExpress.Utils.PointFloat(0f, 1.144409E-05f);
            this.xrBarCode2.Module = 5.08f;
            this.xrBarCode2.Name = "xrBarCode2";
            this.xrBarCode2.Padding = new PaddingInfo(0, 0, 0, 0, 254f);
            this.xrBarCode2.ProcessNullValues = DevExpress.XtraReports.UI.ValueSuppressType.SuppressAndShrink;
            this.xrBarCode2.ShowText = false;
            this.xrBarCode2.SizeF = new SizeF(348.5898f, 83.42001f);
            this.xrBarCode2.StylePriority.UseFont = false;
            this.xrBarCode2.StylePriority.UsePadding = false;
            DevExpress.XtraPrinting.BarCode.Code128Generator generator2 = new DevExpress.XtraPrinting.BarCode.Code128Generator();
            generator2.CharacterSet = DevExpress.XtraPrinting.BarCode.Code128Charset.CharsetA;
            this.xrBarCode2.Symbology = generator2;
            this.xrTableCell22.CanGrow = false;
            this.xrTableCell22.Dpi = 254f;
            this.xrTableCell22.Name = "xrTableCell22";
            this.xrTableCell22.Weight = 0.09096861196434819;
            this.xrTableCell23.CanGrow = false;
            this.xrTableCell23.Controls.AddRange(new XRControl[] { this.xrBarCode3 });
            this.xrTableCell23.Dpi = 254f;
            this.xrTableCell23.Name = "xrTableCell23";
            this.xrTableCell23.Weight = 0.5765425029038743;
            this.xrBarCode3.AutoModule = true;
            this.xrBarCode3.Dpi = 254f;
            this.xrBarCode3.Font = new Font("굴림체", 9f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrBarCode3.LocationFloat = new DevExpress.Utils.PointFloat(0f, 1.144409E-05f);
            this.xrBarCode3.Module = 5.08f;
            this.xrBarCode3.Name = "xrBarCode3";
            this.xrBarCode3.Padding = new PaddingInfo(0, 0, 0, 0, 254f);
            this.xrBarCode3.ProcessNullValues = DevExpress.XtraReports.UI.ValueSuppressType.SuppressAndShrink;
            this.xrBarCode3.ShowText = false;
            this.xrBarCode3.SizeF = new SizeF(348.5899f, 83.42001f);
            this.xrBarCode3.StylePriority.UseFont = false;
            this.xrBarCode3.StylePriority.UsePadding = false;
            DevExpress.XtraPrinting.BarCode.Code128Generator generator3 = new DevExpress.XtraPrinting.BarCode.Code128Generator();
            generator3.CharacterSet = DevExpress.XtraPrinting.BarCode.Code128Charset.CharsetA;
            this.xrBarCode3.Symbology = generator3;
            this.xrTableCell24.CanGrow = false;
            this.xrTableCell24.Dpi = 254f;
            this.xrTableCell24.Name = "xrTableCell24";
            this.xrTableCell24.Weight = 0.09096861491828778;
            this.xrTableCell25.CanGrow = false;
            this.xrTableCell25.Controls.AddRange(new XRControl[] { this.xrBarCode4 });
            this.xrTableCell25.Dpi = 254f;
            this.xrTableCell25.Name = "xrTableCell25";
            this.xrTableCell25.Weight = 0.576542483885229;
            this.xrBarCode4.AutoModule = true;
            this.xrBarCode4.Dpi = 254f;
            this.xrBarCode4.Font = new Font("굴림체", 9f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrBarCode4.LocationFloat = new DevExpress.Utils.PointFloat(0.0002441406f, 1.144409E-05f);
            this.xrBarCode4.Module = 5.08f;
            this.xrBarCode4.Name = "xrBarCode4";
            this.xrBarCode4.Padding = new PaddingInfo(0, 0, 0, 0, 254f);
            this.xrBarCode4.ProcessNullValues = DevExpress.XtraReports.UI.ValueSuppressType.SuppressAndShrink;
            this.xrBarCode4.ShowText = false;
            this.xrBarCode4.SizeF = new SizeF(348.5898f, 83.42001f);
            this.xrBarCode4.StylePriority.UseFont = false;
            this.xrBarCode4.StylePriority.UsePadding = false;
            DevExpress.XtraPrinting.BarCode.Code128Generator generator4 = new DevExpress.XtraPrinting.BarCode.Code128Generator();
            generator4.CharacterSet = DevExpress.XtraPrinting.BarCode.Code128Charset.CharsetA;
            this.xrBarCode4.Symbology = generator4;
            this.xrTableCell26.CanGrow = false;
            this.xrTableCell26.Dpi = 254f;
            this.xrTableCell26.Name = "xrTableCell26";
            this.xrTableCell26.Weight = 0.09096860869928143;
            this.xrTableCell27.CanGrow = false;
            this.xrTableCell27.Controls.AddRange(new XRControl[] { this.xrBarCode5 });
            this.xrTableCell27.Dpi = 254f;
            this.xrTableCell27.Name = "xrTableCell27";
            this.xrTableCell27.Weight = 0.5762679018359925;
            this.xrBarCode5.AutoModule = true;
            this.xrBarCode5.Dpi = 254f;
            this.xrBarCode5.Font = new Font("굴림체", 9f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrBarCode5.LocationFloat = new DevExpress.Utils.PointFloat(0.0001220703f, 1.144409E-05f);
            this.xrBarCode5.Module = 5.08f;
            this.xrBarCode5.Name = "xrBarCode5";
            this.xrBarCode5.Padding = new PaddingInfo(0, 0, 0, 0, 254f);
            this.xrBarCode5.ProcessNullValues = DevExpress.XtraReports.UI.ValueSuppressType.SuppressAndShrink;
            this.xrBarCode5.ShowText = false;
            this.xrBarCode5.SizeF = new SizeF(348.5898f, 83.42001f);
            this.xrBarCode5.StylePriority.UseFont = false;
            this.xrBarCode5.StylePriority.UsePadding = false;
            DevExpress.XtraPrinting.BarCode.Code128Generator generator5 = new DevExpress.XtraPrinting.BarCode.Code128Generator();
            generator5.CharacterSet = DevExpress.XtraPrinting.BarCode.Code128Charset.CharsetA;
            this.xrBarCode5.Symbology = generator5;
            this.xrTableRow4.Cells.AddRange(new XRTableCell[] { this.xrCell3_1, this.xrCell3_2, this.xrTableCell63, this.xrCell3_3, this.xrCell3_4, this.xrTableCell66, this.xrCell3_5, this.xrCell3_6, this.xrTableCell69, this.xrCell3_7, this.xrCell3_8, this.xrTableCell72, this.xrCell3_9, this.xrCell3_10 });
            this.xrTableRow4.Dpi = 254f;
            this.xrTableRow4.Name = "xrTableRow4";
            this.xrTableRow4.Weight = 0.20493562020117695;
            this.xrCell3_1.CanGrow = false;
            this.xrCell3_1.Dpi = 254f;
            this.xrCell3_1.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell3_1.Name = "xrCell3_1";
            this.xrCell3_1.Padding = new PaddingInfo(0, 0, 0, 3, 254f);
            this.xrCell3_1.StylePriority.UseFont = false;
            this.xrCell3_1.StylePriority.UsePadding = false;
            this.xrCell3_1.Weight = 0.288271256739252;
            this.xrCell3_1.WordWrap = false;
            this.xrCell3_2.CanGrow = false;
            this.xrCell3_2.Dpi = 254f;
            this.xrCell3_2.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell3_2.Name = "xrCell3_2";
            this.xrCell3_2.StylePriority.UseFont = false;
            this.xrCell3_2.StylePriority.UseTextAlignment = false;
            this.xrCell3_2.TextAlignment = TextAlignment.TopRight;
            this.xrCell3_2.Weight = 0.288271256739252;
            this.xrCell3_2.WordWrap = false;
            this.xrTableCell63.CanGrow = false;
            this.xrTableCell63.Dpi = 254f;
            this.xrTableCell63.Name = "xrTableCell63";
            this.xrTableCell63.Weight = 0.09096861023414346;
            this.xrCell3_3.CanGrow = false;
            this.xrCell3_3.Dpi = 254f;
            this.xrCell3_3.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell3_3.Name = "xrCell3_3";
            this.xrCell3_3.StylePriority.UseFont = false;
            this.xrCell3_3.Weight = 0.28827124726811154;
            this.xrCell3_3.WordWrap = false;
            this.xrCell3_4.CanGrow = false;
            this.xrCell3_4.Dpi = 254f;
            this.xrCell3_4.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell3_4.Name = "xrCell3_4";
            this.xrCell3_4.StylePriority.UseFont = false;
            this.xrCell3_4.StylePriority.UseTextAlignment = false;
            this.xrCell3_4.TextAlignment = TextAlignment.TopRight;
            this.xrCell3_4.Weight = 0.28827126619635085;
            this.xrCell3_4.WordWrap = false;
            this.xrTableCell66.CanGrow = false;
            this.xrTableCell66.Dpi = 254f;
            this.xrTableCell66.Name = "xrTableCell66";
            this.xrTableCell66.Weight = 0.09096861196941411;
            this.xrCell3_5.CanGrow = false;
            this.xrCell3_5.Dpi = 254f;
            this.xrCell3_5.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell3_5.Name = "xrCell3_5";
            this.xrCell3_5.StylePriority.UseFont = false;
            this.xrCell3_5.Weight = 0.2882712514498001;
            this.xrCell3_5.WordWrap = false;
            this.xrCell3_6.CanGrow = false;
            this.xrCell3_6.Dpi = 254f;
            this.xrCell3_6.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell3_6.Name = "xrCell3_6";
            this.xrCell3_6.StylePriority.UseFont = false;
            this.xrCell3_6.StylePriority.UseTextAlignment = false;
            this.xrCell3_6.TextAlignment = TextAlignment.TopRight;
            this.xrCell3_6.Weight = 0.2882712514498001;
            this.xrCell3_6.WordWrap = false;
            this.xrTableCell69.CanGrow = false;
            this.xrTableCell69.Dpi = 254f;
            this.xrTableCell69.Name = "xrTableCell69";
            this.xrTableCell69.Weight = 0.09096861492335359;
            this.xrCell3_7.CanGrow = false;
            this.xrCell3_7.Dpi = 254f;
            this.xrCell3_7.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell3_7.Name = "xrCell3_7";
            this.xrCell3_7.StylePriority.UseFont = false;
            this.xrCell3_7.Weight = 0.2882712450951836;
            this.xrCell3_7.WordWrap = false;
            this.xrCell3_8.CanGrow = false;
            this.xrCell3_8.Dpi = 254f;
            this.xrCell3_8.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell3_8.Name = "xrCell3_8";
            this.xrCell3_8.StylePriority.UseFont = false;
            this.xrCell3_8.StylePriority.UseTextAlignment = false;
            this.xrCell3_8.TextAlignment = TextAlignment.TopRight;
            this.xrCell3_8.Weight = 0.2882712640234229;
            this.xrCell3_8.WordWrap = false;
            this.xrTableCell72.CanGrow = false;
            this.xrTableCell72.Dpi = 254f;
            this.xrTableCell72.Name = "xrTableCell72";
            this.xrTableCell72.Weight = 0.09096861501376063;
            this.xrCell3_9.CanGrow = false;
            this.xrCell3_9.Dpi = 254f;
            this.xrCell3_9.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell3_9.Name = "xrCell3_9";
            this.xrCell3_9.StylePriority.UseFont = false;
            this.xrCell3_9.Weight = 0.28827125636447504;
            this.xrCell3_9.WordWrap = false;
            this.xrCell3_10.CanGrow = false;
            this.xrCell3_10.Dpi = 254f;
            this.xrCell3_10.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell3_10.Name = "xrCell3_10";
            this.xrCell3_10.StylePriority.UseFont = false;
            this.xrCell3_10.StylePriority.UseTextAlignment = false;
            this.xrCell3_10.TextAlignment = TextAlignment.TopRight;
            this.xrCell3_10.Weight = 0.28827152766442027;
            this.xrCell3_10.WordWrap = false;
            this.xrTableRow5.Cells.AddRange(new XRTableCell[] { this.xrCell4_1, this.xrCell4_2, this.xrTableCell5, this.xrCell4_3, this.xrCell4_4, this.xrTableCell2, this.xrCell4_5, this.xrCell4_6, this.xrTableCell6, this.xrCell4_7, this.xrCell4_8, this.xrTableCell8, this.xrCell4_9, this.xrCell4_10 });
            this.xrTableRow5.Dpi = 254f;
            this.xrTableRow5.Name = "xrTableRow5";
            this.xrTableRow5.Weight = 0.20493562020117695;
            this.xrCell4_1.CanGrow = false;
            this.xrCell4_1.Dpi = 254f;
            this.xrCell4_1.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell4_1.Name = "xrCell4_1";
            this.xrCell4_1.Padding = new PaddingInfo(0, 0, 0, 3, 254f);
            this.xrCell4_1.StylePriority.UseFont = false;
            this.xrCell4_1.StylePriority.UsePadding = false;
            this.xrCell4_1.Weight = 0.2882712567424579;
            this.xrCell4_1.WordWrap = false;
            this.xrCell4_2.CanGrow = false;
            this.xrCell4_2.Dpi = 254f;
            this.xrCell4_2.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell4_2.Name = "xrCell4_2";
            this.xrCell4_2.StylePriority.UseFont = false;
            this.xrCell4_2.StylePriority.UseTextAlignment = false;
            this.xrCell4_2.TextAlignment = TextAlignment.TopRight;
            this.xrCell4_2.Weight = 0.28827125674245796;
            this.xrCell4_2.WordWrap = false;
            this.xrTableCell5.CanGrow = false;
            this.xrTableCell5.Dpi = 254f;
            this.xrTableCell5.Name = "xrTableCell5";
            this.xrTableCell5.Weight = 0.09096861022654411;
            this.xrCell4_3.CanGrow = false;
            this.xrCell4_3.Dpi = 254f;
            this.xrCell4_3.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell4_3.Name = "xrCell4_3";
            this.xrCell4_3.StylePriority.UseFont = false;
            this.xrCell4_3.Weight = 0.2882712472713179;
            this.xrCell4_3.WordWrap = false;
            this.xrCell4_4.CanGrow = false;
            this.xrCell4_4.Dpi = 254f;
            this.xrCell4_4.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell4_4.Name = "xrCell4_4";
            this.xrCell4_4.StylePriority.UseFont = false;
            this.xrCell4_4.StylePriority.UseTextAlignment = false;
            this.xrCell4_4.TextAlignment = TextAlignment.TopRight;
            this.xrCell4_4.Weight = 0.288271240961905;
            this.xrCell4_4.WordWrap = false;
            this.xrTableCell2.CanGrow = false;
            this.xrTableCell2.Dpi = 254f;
            this.xrTableCell2.Name = "xrTableCell2";
            this.xrTableCell2.Weight = 0.0909686119618146;
            this.xrCell4_5.CanGrow = false;
            this.xrCell4_5.Dpi = 254f;
            this.xrCell4_5.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell4_5.Name = "xrCell4_5";
            this.xrCell4_5.StylePriority.UseFont = false;
            this.xrCell4_5.Weight = 0.288271251453006;
            this.xrCell4_5.WordWrap = false;
            this.xrCell4_6.CanGrow = false;
            this.xrCell4_6.Dpi = 254f;
            this.xrCell4_6.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell4_6.Name = "xrCell4_6";
            this.xrCell4_6.StylePriority.UseFont = false;
            this.xrCell4_6.StylePriority.UseTextAlignment = false;
            this.xrCell4_6.TextAlignment = TextAlignment.TopRight;
            this.xrCell4_6.Weight = 0.28827125145300597;
            this.xrCell4_6.WordWrap = false;
            this.xrTableCell6.CanGrow = false;
            this.xrTableCell6.Dpi = 254f;
            this.xrTableCell6.Name = "xrTableCell6";
            this.xrTableCell6.Weight = 0.09096860860634128;
            this.xrCell4_7.CanGrow = false;
            this.xrCell4_7.Dpi = 254f;
            this.xrCell4_7.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell4_7.Name = "xrCell4_7";
            this.xrCell4_7.StylePriority.UseFont = false;
            this.xrCell4_7.Weight = 0.2882712514078029;
            this.xrCell4_7.WordWrap = false;
            this.xrCell4_8.CanGrow = false;
            this.xrCell4_8.Dpi = 254f;
            this.xrCell4_8.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell4_8.Name = "xrCell4_8";
            this.xrCell4_8.StylePriority.UseFont = false;
            this.xrCell4_8.StylePriority.UseTextAlignment = false;
            this.xrCell4_8.TextAlignment = TextAlignment.TopRight;
            this.xrCell4_8.Weight = 0.288271238788977;
            this.xrCell4_8.WordWrap = false;
            this.xrTableCell8.CanGrow = false;
            this.xrTableCell8.Dpi = 254f;
            this.xrTableCell8.Name = "xrTableCell8";
            this.xrTableCell8.Weight = 0.09096860869674774;
            this.xrCell4_9.CanGrow = false;
            this.xrCell4_9.Dpi = 254f;
            this.xrCell4_9.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell4_9.Name = "xrCell4_9";
            this.xrCell4_9.StylePriority.UseFont = false;
            this.xrCell4_9.Weight = 0.28827123743944194;
            this.xrCell4_9.WordWrap = false;
            this.xrCell4_10.CanGrow = false;
            this.xrCell4_10.Dpi = 254f;
            this.xrCell4_10.Font = new Font("굴림체", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0x81);
            this.xrCell4_10.Name = "xrCell4_10";
            this.xrCell4_10.StylePriority.UseFont = false;
            this.xrCell4_10.StylePriority.UseTextAlignment = false;
            this.xrCell4_10.TextAlignment = TextAlignment.TopRight;
            this.xrCell4_10.Weight = 0.28827160337892005;
            this.xrCell4_10.WordWrap = false;
            this.xrTableRow6.Cells.AddRange(new XRTableCell[] { this.deFaultSizeCell, this.deFaultSizeCell2, this.xrTableCell30, this.xrTableCell31, this.xrTableCell32, this.xrTableCell33, this.xrTableCell34, this.xrTableCell35, this.xrTableCell36 });
            this.xrTableRow6.Dpi = 254f;
            this.xrTableRow6.Name = "xrTableRow6";
            this.xrTableRow6.Weight = 0.17170283418263296;
            this.deFaultSizeCell.CanGrow = false;
            this.deFaultSizeCell.Dpi = 254f;
            this.deFaultSizeCell.Name = "deFaultSizeCell";
            this.deFaultSizeCell.Weight = 0.5765425134849158;
            this.deFaultSizeCell2.CanGrow = false;
            this.deFaultSizeCell2.Dpi = 254f;
            this.deFaultSizeCell2.Name = "deFaultSizeCell2";
            this.deFaultSizeCell2.Weight = 0.09096861022654411;
            this.xrTableCell30.CanGrow = false;
            this.xrTableCell30.Dpi = 254f;
            this.xrTableCell30.Name = "xrTableCell30";
            this.xrTableCell30.Weight = 0.5765424882332228;
            this.xrTableCell31.CanGrow = false;
            this.xrTableCell31.Dpi = 254f;
            this.xrTableCell31.Name = "xrTableCell31";
            this.xrTableCell31.Weight = 0.0909686119618146;
            this.xrTableCell32.CanGrow = false;
            this.xrTableCell32.Dpi = 254f;
            this.xrTableCell32.Name = "xrTableCell32";
            this.xrTableCell32.Weight = 0.5765425029060119;
            this.xrTableCell33.CanGrow = false;
            this.xrTableCell33.Dpi = 254f;
            this.xrTableCell33.Name = "xrTableCell33";
            this.xrTableCell33.Weight = 0.09096862122516713;
            this.xrTableCell34.CanGrow = false;
            this.xrTableCell34.Dpi = 254f;
            this.xrTableCell34.Name = "xrTableCell34";
            this.xrTableCell34.Weight = 0.5765424775779541;
            this.xrTableCell35.CanGrow = false;
            this.xrTableCell35.Dpi = 254f;
            this.xrTableCell35.Name = "xrTableCell35";
            this.xrTableCell35.Weight = 0.09096860869674774;
            this.xrTableCell36.CanGrow = false;
            this.xrTableCell36.Dpi = 254f;
            this.xrTableCell36.Name = "xrTableCell36";
            this.xrTableCell36.Weight = 0.5765428408183619;
            this.TopMargin.Dpi = 254f;
            this.TopMargin.HeightF = 100f;
            this.TopMargin.Name = "TopMargin";
            this.TopMargin.Padding = new PaddingInfo(0, 0, 0, 0, 254f);
            this.TopMargin.TextAlignment = TextAlignment.TopLeft;
            this.BottomMargin.Dpi = 254f;
            this.BottomMargin.HeightF = 0f;
            this.BottomMargin.Name = "BottomMargin";
            this.BottomMargin.Padding = new PaddingInfo(0, 0, 0, 0, 254f);
            this.BottomMargin.TextAlignment = TextAlignment.TopLeft;
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] { this.Detail, this.TopMargin, this.BottomMargin });
            this.Dpi = 254f;
            this.Margins = new Margins(0x11, 0x31, 100, 0);
            this.PageHeight = 0xb92;
            this.PageWidth = 0x834;
            this.PaperKind = PaperKind.A4;
            this.ReportUnit = ReportUnit.TenthsOfAMillimeter;
            this.Version = "15.2";
            this.xrTable1.EndInit();
            this.EndInit();
        }

        /// <summary>
        /// Binds the table and the text cells, applies an optional per-user layout, and then binds
        /// the barcodes. The constructor calls it once.
        /// </summary>
        private void setDetail(System.Data.DataTable _dt)
        {
            // The data source has to be set first, because every binding added below refers to
            // base.DataSource.
            base.DataSource = _dt;
            // setViewText must run before the per-user block below. That block changes alignment
            // on left cells, and setViewText may already have removed those cells from their rows.
            this.setViewText();
            // For the two listed database users, an optional DB setting shifts each barcode to x =
            // 20 and narrows it by 15 (1.5 mm). It also right-aligns the left text cells. Only the
            // second user reads the setting; the first always keeps the design layout.
            if (GVar.Db.DbUser.Equals("shopuser01") || GVar.Db.DbUser.Equals("shopuser02"))
            {
                // flag stays false for the first user, so the block below is skipped for that
                // user.
                bool flag = false;
                if (GVar.Db.DbUser.Equals("shopuser02"))
                {
                    // bool.Parse only accepts "True" or "False", ignoring case and surrounding
                    // spaces. Any other stored value throws FormatException and stops
                    // construction.
                    flag = bool.Parse(GVar.ConfigDB.GetValue("shopuser02바코드사이즈", "False", true));
                }
                if (flag)
                {
                    // Building a Point truncates Y to an integer.
                    this.xrBarCode1.LocationF = new Point(20, (int) this.xrBarCode1.LocationF.Y);
                    this.xrBarCode1.WidthF -= 15f;
                    this.xrBarCode2.LocationF = new Point(20, (int) this.xrBarCode2.LocationF.Y);
                    this.xrBarCode2.WidthF -= 15f;
                    this.xrBarCode3.LocationF = new Point(20, (int) this.xrBarCode3.LocationF.Y);
                    this.xrBarCode3.WidthF -= 15f;
                    this.xrBarCode4.LocationF = new Point(20, (int) this.xrBarCode4.LocationF.Y);
                    this.xrBarCode4.WidthF -= 15f;
                    this.xrBarCode5.LocationF = new Point(20, (int) this.xrBarCode5.LocationF.Y);
                    this.xrBarCode5.WidthF -= 15f;
                    // These alignments only show on text lines where both codes were set. On lines
                    // with one code, setViewText has already removed these left cells from their
                    // rows.
                    this.xrCell1_1.TextAlignment = TextAlignment.TopRight;
                    this.xrCell2_1.TextAlignment = TextAlignment.TopRight;
                    this.xrCell3_1.TextAlignment = TextAlignment.TopRight;
                    this.xrCell4_1.TextAlignment = TextAlignment.TopRight;
                    this.xrCell1_3.TextAlignment = TextAlignment.TopRight;
                    this.xrCell2_3.TextAlignment = TextAlignment.TopRight;
                    this.xrCell3_3.TextAlignment = TextAlignment.TopRight;
                    this.xrCell4_3.TextAlignment = TextAlignment.TopRight;
                    this.xrCell1_5.TextAlignment = TextAlignment.TopRight;
                    this.xrCell2_5.TextAlignment = TextAlignment.TopRight;
                    this.xrCell3_5.TextAlignment = TextAlignment.TopRight;
                    this.xrCell4_5.TextAlignment = TextAlignment.TopRight;
                    this.xrCell1_7.TextAlignment = TextAlignment.TopRight;
                    this.xrCell2_7.TextAlignment = TextAlignment.TopRight;
                    this.xrCell3_7.TextAlignment = TextAlignment.TopRight;
                    this.xrCell4_7.TextAlignment = TextAlignment.TopRight;
                    this.xrCell1_9.TextAlignment = TextAlignment.TopRight;
                    this.xrCell2_9.TextAlignment = TextAlignment.TopRight;
                    this.xrCell3_9.TextAlignment = TextAlignment.TopRight;
                    this.xrCell4_9.TextAlignment = TextAlignment.TopRight;
                }
            }
            // The barcode for label column n comes from pce_bcode_n. Null values are suppressed
            // and shrink, so an empty slot prints no bars.
            this.xrBarCode1.DataBindings.Add("Text", base.DataSource, "pce_bcode_1");
            this.xrBarCode2.DataBindings.Add("Text", base.DataSource, "pce_bcode_2");
            this.xrBarCode3.DataBindings.Add("Text", base.DataSource, "pce_bcode_3");
            this.xrBarCode4.DataBindings.Add("Text", base.DataSource, "pce_bcode_4");
            this.xrBarCode5.DataBindings.Add("Text", base.DataSource, "pce_bcode_5");
        }

        /// <summary>
        /// This is called after setViewText for the same row and codes. If both codes are 0, the
        /// whole text line is deleted. If exactly one code is set, the left cell has already been
        /// removed, so each right cell and the spacer after it go back to the captured widths. The
        /// last label column has no spacer. If both codes are set, the row is unchanged.
        /// </summary>
        private void setResize(XRTableRow _row, int _case, int _case2)
        {
            // Example: with the settings "1;3;0;0;…", the pair for row 2 is (0, 0), so xrTableRow2
            // is removed and that text line disappears from every label.
            if ((_case == 0) && (_case2 == 0))
            {
                this.xrTable1.DeleteRow(_row);
            }
            else if ((((_case > 0) && (_case2 == 0)) || ((_case == 0) && (_case2 > 0))) && (_row.Name == "xrTableRow1"))
            {
                // For each column, the right cell gets the full label width (about 352) and the
                // gap after it gets about 55. This puts back the design gap even though the left
                // cell has gone.
                this.xrCell1_2.WidthF = this.m_defualtWidth;
                this.xrCell1_2.NextCell.WidthF = this.m_defualtWidth2;
                this.xrCell1_4.WidthF = this.m_defualtWidth;
                this.xrCell1_4.NextCell.WidthF = this.m_defualtWidth2;
                this.xrCell1_6.WidthF = this.m_defualtWidth;
                this.xrCell1_6.NextCell.WidthF = this.m_defualtWidth2;
                this.xrCell1_8.WidthF = this.m_defualtWidth;
                this.xrCell1_8.NextCell.WidthF = this.m_defualtWidth2;
                this.xrCell1_10.WidthF = this.m_defualtWidth;
            }
            else
            {
                if ((((_case > 0) && (_case2 == 0)) || ((_case == 0) && (_case2 > 0))) && (_row.Name == "xrTableRow2"))
                {
                    this.xrCell2_2.WidthF = this.m_defualtWidth;
                    this.xrCell2_2.NextCell.WidthF = this.m_defualtWidth2;
                    this.xrCell2_4.WidthF = this.m_defualtWidth;
                    this.xrCell2_4.NextCell.WidthF = this.m_defualtWidth2;
                    this.xrCell2_6.WidthF = this.m_defualtWidth;
                    this.xrCell2_6.NextCell.WidthF = this.m_defualtWidth2;
                    this.xrCell2_8.WidthF = this.m_defualtWidth;
                    this.xrCell2_8.NextCell.WidthF = this.m_defualtWidth2;
                    this.xrCell2_10.WidthF = this.m_defualtWidth;
                    return;
                }
                // The row named xrTableRow4 carries the cells named xrCell3_*, because the barcode
                // row sits between the text lines.
                if ((((_case > 0) && (_case2 == 0)) || ((_case == 0) && (_case2 > 0))) && (_row.Name == "xrTableRow4"))
                {
                    this.xrCell3_2.WidthF = this.m_defualtWidth;
                    this.xrCell3_2.NextCell.WidthF = this.m_defualtWidth2;
                    this.xrCell3_4.WidthF = this.m_defualtWidth;
                    this.xrCell3_4.NextCell.WidthF = this.m_defualtWidth2;
                    this.xrCell3_6.WidthF = this.m_defualtWidth;
                    this.xrCell3_6.NextCell.WidthF = this.m_defualtWidth2;
                    this.xrCell3_8.WidthF = this.m_defualtWidth;
                    this.xrCell3_8.NextCell.WidthF = this.m_defualtWidth2;
                    this.xrCell3_10.WidthF = this.m_defualtWidth;
                    return;
                }
                // The row named xrTableRow5 carries the cells named xrCell4_*. When both codes are
                // set, or a code is negative, none of these branches match and the row keeps its
                // design widths.
                if ((((_case > 0) && (_case2 == 0)) || ((_case == 0) && (_case2 > 0))) && (_row.Name == "xrTableRow5"))
                {
                    this.xrCell4_2.WidthF = this.m_defualtWidth;
                    this.xrCell4_2.NextCell.WidthF = this.m_defualtWidth2;
                    this.xrCell4_4.WidthF = this.m_defualtWidth;
                    this.xrCell4_4.NextCell.WidthF = this.m_defualtWidth2;
                    this.xrCell4_6.WidthF = this.m_defualtWidth;
                    this.xrCell4_6.NextCell.WidthF = this.m_defualtWidth2;
                    this.xrCell4_8.WidthF = this.m_defualtWidth;
                    this.xrCell4_8.NextCell.WidthF = this.m_defualtWidth2;
                    this.xrCell4_10.WidthF = this.m_defualtWidth;
                }
            }
        }

        /// <summary>
        /// Turns the settings string into data bindings and cell layout, then sets the band height.
        /// setDetail calls it after the data source is set.
        /// </summary>
        private void setViewText()
        {
            // If the string is empty, nothing is bound, but the band is still shrunk so that 13
            // strips fit on a page.
            if (this.m_sViewTextSettings != string.Empty)
            {
                // Every int.Parse below reads only the first eight fields. Fewer than eight throws
                // IndexOutOfRangeException, a field that is not a number throws FormatException,
                // and fields beyond the eighth are ignored.
                string[] strArray = this.m_sViewTextSettings.Split(new char[] { ';' });
                if (strArray.Length != 0)
                {
                    // Text lines map to table rows 1, 2, 4 and 5. Row 3 holds the barcodes. The
                    // last argument picks the label column, which becomes the column-name suffix.
                    this.setViewText(this.xrTableRow1, this.xrCell1_1, this.xrCell1_2, int.Parse(strArray[0]), int.Parse(strArray[1]), "1");
                    this.setViewText(this.xrTableRow2, this.xrCell2_1, this.xrCell2_2, int.Parse(strArray[2]), int.Parse(strArray[3]), "1");
                    this.setViewText(this.xrTableRow4, this.xrCell3_1, this.xrCell3_2, int.Parse(strArray[4]), int.Parse(strArray[5]), "1");
                    this.setViewText(this.xrTableRow5, this.xrCell4_1, this.xrCell4_2, int.Parse(strArray[6]), int.Parse(strArray[7]), "1");
                    this.setViewText(this.xrTableRow1, this.xrCell1_3, this.xrCell1_4, int.Parse(strArray[0]), int.Parse(strArray[1]), "2");
                    this.setViewText(this.xrTableRow2, this.xrCell2_3, this.xrCell2_4, int.Parse(strArray[2]), int.Parse(strArray[3]), "2");
                    this.setViewText(this.xrTableRow4, this.xrCell3_3, this.xrCell3_4, int.Parse(strArray[4]), int.Parse(strArray[5]), "2");
                    this.setViewText(this.xrTableRow5, this.xrCell4_3, this.xrCell4_4, int.Parse(strArray[6]), int.Parse(strArray[7]), "2");
                    this.setViewText(this.xrTableRow1, this.xrCell1_5, this.xrCell1_6, int.Parse(strArray[0]), int.Parse(strArray[1]), "3");
                    this.setViewText(this.xrTableRow2, this.xrCell2_5, this.xrCell2_6, int.Parse(strArray[2]), int.Parse(strArray[3]), "3");
                    this.setViewText(this.xrTableRow4, this.xrCell3_5, this.xrCell3_6, int.Parse(strArray[4]), int.Parse(strArray[5]), "3");
                    this.setViewText(this.xrTableRow5, this.xrCell4_5, this.xrCell4_6, int.Parse(strArray[6]), int.Parse(strArray[7]), "3");
                    this.setViewText(this.xrTableRow1, this.xrCell1_7, this.xrCell1_8, int.Parse(strArray[0]), int.Parse(strArray[1]), "4");
                    this.setViewText(this.xrTableRow2, this.xrCell2_7, this.xrCell2_8, int.Parse(strArray[2]), int.Parse(strArray[3]), "4");
                    this.setViewText(this.xrTableRow4, this.xrCell3_7, this.xrCell3_8, int.Parse(strArray[4]), int.Parse(strArray[5]), "4");
                    this.setViewText(this.xrTableRow5, this.xrCell4_7, this.xrCell4_8, int.Parse(strArray[6]), int.Parse(strArray[7]), "4");
                    this.setViewText(this.xrTableRow1, this.xrCell1_9, this.xrCell1_10, int.Parse(strArray[0]), int.Parse(strArray[1]), "5");
                    this.setViewText(this.xrTableRow2, this.xrCell2_9, this.xrCell2_10, int.Parse(strArray[2]), int.Parse(strArray[3]), "5");
                    this.setViewText(this.xrTableRow4, this.xrCell3_9, this.xrCell3_10, int.Parse(strArray[4]), int.Parse(strArray[5]), "5");
                    this.setViewText(this.xrTableRow5, this.xrCell4_9, this.xrCell4_10, int.Parse(strArray[6]), int.Parse(strArray[7]), "5");
                    // Resizing must follow all the setViewText calls, because those calls remove
                    // the left cells that the resize depends on. Deleting rows here also keeps the
                    // calls above from running on rows that are gone.
                    this.setResize(this.xrTableRow1, int.Parse(strArray[0]), int.Parse(strArray[1]));
                    this.setResize(this.xrTableRow2, int.Parse(strArray[2]), int.Parse(strArray[3]));
                    this.setResize(this.xrTableRow4, int.Parse(strArray[4]), int.Parse(strArray[5]));
                    this.setResize(this.xrTableRow5, int.Parse(strArray[6]), int.Parse(strArray[7]));
                    // This shrinks the band to fit 13 strips on a page; see the arithmetic at
                    // InitializeComponent.
                    this.Detail.HeightF = 211f;
                }
            }
            else
            {
                this.Detail.HeightF = 211f;
            }
        }

        /// <summary>
        /// Binds one label's left and right cell on one text line. Codes 1 to 6 select name_,
        /// pce_bcode_, price_, norm_, code1_ or maker_, followed by the label column number in
        /// _BindingNum.
        /// </summary>
        private void setViewText(XRTableRow _row, XRTableCell _cell, XRTableCell _cell2, int _case, int _case2, string _BindingNum)
        {
            // The font is applied before the early return, so it reaches cells in rows that
            // setResize later deletes.
            _cell.Font = this.m_FontStyle;
            // Both cells get the font even if one of them is removed below, because the font is
            // set before the branches.
            _cell2.Font = this.m_FontStyle;
            // When both codes are 0, nothing is bound; setResize deletes the row afterwards.
            if ((_case == 0) && (_case2 == 0))
            {
                return;
            }
            // When both codes are set, each cell keeps its design alignment: left cells as the
            // table default, right cells top-right.
            if ((_case > 0) && (_case2 > 0))
            {
                // A code outside 1 to 6 binds nothing, and the cell prints empty.
                switch (_case)
                {
                    case 1:
                        // Example: _case 1 with _BindingNum "3" binds this cell's Text to column
                        // name_3 of the data table.
                        _cell.DataBindings.Add("Text", base.DataSource, "name_" + _BindingNum);
                        break;

                    case 2:
                        _cell.DataBindings.Add("Text", base.DataSource, "pce_bcode_" + _BindingNum);
                        break;

                    case 3:
                        _cell.DataBindings.Add("Text", base.DataSource, "price_" + _BindingNum);
                        break;

                    case 4:
                        _cell.DataBindings.Add("Text", base.DataSource, "norm_" + _BindingNum);
                        break;

                    case 5:
                        _cell.DataBindings.Add("Text", base.DataSource, "code1_" + _BindingNum);
                        break;

                    case 6:
                        _cell.DataBindings.Add("Text", base.DataSource, "maker_" + _BindingNum);
                        break;
                }
                // The right code is checked on its own, so a left code of 7 with a right code of 3
                // still binds price_n on the right.
                switch (_case2)
                {
                    case 1:
                        _cell2.DataBindings.Add("Text", base.DataSource, "name_" + _BindingNum);
                        break;

                    case 2:
                        _cell2.DataBindings.Add("Text", base.DataSource, "pce_bcode_" + _BindingNum);
                        break;

                    case 3:
                        _cell2.DataBindings.Add("Text", base.DataSource, "price_" + _BindingNum);
                        break;

                    case 4:
                        _cell2.DataBindings.Add("Text", base.DataSource, "norm_" + _BindingNum);
                        break;

                    case 5:
                        _cell2.DataBindings.Add("Text", base.DataSource, "code1_" + _BindingNum);
                        break;

                    case 6:
                        _cell2.DataBindings.Add("Text", base.DataSource, "maker_" + _BindingNum);
                        break;
                }
            }
            else if (((_case > 0) && (_case2 == 0)) || ((_case == 0) && (_case2 > 0)))
            {
                // The left cell is removed so the right cell can take the label's full width in
                // setResize. The field keeps the side it was chosen for: a left code is
                // left-aligned, a right code is right-aligned.
                _row.Cells.Remove(_cell);
                int num = 0;
                if (_case > 0)
                {
                    num = _case;
                    // Example: the pair (4, 0) shows norm_n in the right cell, left-aligned, so it
                    // reads like a left-side field across the whole label.
                    _cell2.TextAlignment = TextAlignment.TopLeft;
                }
                else
                {
                    num = _case2;
                    // Example: the pair (0, 3) shows price_n in the same right cell, but
                    // right-aligned.
                    _cell2.TextAlignment = TextAlignment.TopRight;
                }
                // num now holds the single non-zero code. A value above 6 binds nothing, and the
                // remaining cell prints empty.
                switch (num)
                {
                    case 1:
                        _cell2.DataBindings.Add("Text", base.DataSource, "name_" + _BindingNum);
                        break;

                    case 2:
                        _cell2.DataBindings.Add("Text", base.DataSource, "pce_bcode_" + _BindingNum);
                        break;

                    case 3:
                        _cell2.DataBindings.Add("Text", base.DataSource, "price_" + _BindingNum);
                        break;

                    case 4:
                        _cell2.DataBindings.Add("Text", base.DataSource, "norm_" + _BindingNum);
                        break;

                    case 5:
                        _cell2.DataBindings.Add("Text", base.DataSource, "code1_" + _BindingNum);
                        break;

                    case 6:
                        _cell2.DataBindings.Add("Text", base.DataSource, "maker_" + _BindingNum);
                        break;
                }
            }
        }
    }
}
