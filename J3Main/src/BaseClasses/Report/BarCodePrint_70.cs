/*
 * Prints an A4 sheet of product labels, five across each Detail band, with two text rows above a
 * row of Code 128 barcodes and two text rows below it. The constructor builds the layout, reads
 * the label and gap widths from the spare bottom row and picks a font from the PC settings, then
 * setDetail binds the DataTable. setDetail calls setViewText, which binds each label's cells
 * through the per-cell overload and then calls setResize to widen single-field rows or delete
 * empty ones. For one account, setDetail may then shift the barcodes, and in every case it binds
 * them. While printing, Detail_BeforePrint reads each row's "no" value to force a page break after
 * every fourteenth row, and all other layout changes happen once, in the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace J3Main.BaseClasses.Report
{
    /// <summary>
    /// Label sheet report with five labels across each Detail band. Every data row carries five
    /// products as columns suffixed _1 to _5, such as name_1 or pce_bcode_3. Sizes are in tenths of
    /// a millimetre (Dpi 254, ReportUnit TenthsOfAMillimeter).
    /// </summary>
    public class BarCodePrint_70 : DevExpress.XtraReports.UI.XtraReport
    {

        /// <summary>
        /// Settings string passed to the constructor. It is held until setViewText splits it into
        /// its eight field codes.
        /// </summary>
        string m_sViewTextSettings;
        /// <summary>
        /// Full width of one label column, copied from deFaultSizeCell. setResize gives this width
        /// to the cell that remains when a row shows only one field.
        /// </summary>
        float m_defualtWidth;
        /// <summary>
        /// Width of the gap between two labels, copied from deFaultSizeCell2. setResize writes it
        /// back into the gap cell that follows each widened cell.
        /// </summary>
        float m_defualtWidth2;
        /// <summary>
        /// Band height used once rows are trimmed: 190 tenths of a millimetre is 19 mm. Fourteen
        /// bands take 2660, which fits the 2820 left on an A4 page of 2970 after the 150 top
        /// margin.
        /// </summary>
        const float m_detailSize = 190;

        /// <summary>
        /// A forced page break follows every data row whose "no" is a multiple of this.
        /// </summary>
        const int m_iPageMaxRow = 14;

        /// <summary>
        /// Stays null when the font setting matches no case in the constructor's switch, and
        /// setViewText assigns whatever value it holds to every text cell.
        /// </summary>
        System.Drawing.Font m_FontStyle;

        /// <summary>
        /// Dispose releases this container only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The only band that repeats per data row. setViewText sets its height, and
        /// Detail_BeforePrint sets its PageBreak for each row.
        /// </summary>
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        /// <summary>
        /// Holds all six rows. setResize deletes from it any text row whose pair of codes is 0 and
        /// 0.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTable xrTable1;
        /// <summary>
        /// Fourth text row, the lower of the two below the barcodes. The seventh and eighth setting
        /// codes drive it.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow5;
        /// <summary>
        /// Text cells are named xrCellR_C, where R is the text row from 1 to 4. Label n uses C =
        /// 2n-1 for its left cell and C = 2n for its right cell, so xrCell4_3 and xrCell4_4 belong
        /// to label 2.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell xrCell4_4;
        /// <summary>
        /// In the text rows, the xrTableCellNN cells are the gaps between labels. setResize reaches
        /// them only through NextCell of the right-hand cell before them.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell2;
        private DevExpress.XtraReports.UI.XRTableCell xrCell4_6;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell6;
        private DevExpress.XtraReports.UI.XRTableCell xrCell4_8;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell8;
        private DevExpress.XtraReports.UI.XRTableCell xrCell4_10;
        /// <summary>
        /// First text row, the top one above the barcodes. The first and second setting codes drive
        /// it.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow1;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell11;
        private DevExpress.XtraReports.UI.XRTableCell xrCell1_4;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell13;
        private DevExpress.XtraReports.UI.XRTableCell xrCell1_6;
        private DevExpress.XtraReports.UI.XRTableCell xrCell1_8;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell17;
        private DevExpress.XtraReports.UI.XRTableCell xrCell1_10;
        /// <summary>
        /// Barcode row: five wide cells, each holding one barcode, with four gap cells between
        /// them. No settings code changes this row.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell19;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell20;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell21;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell22;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell23;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell24;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell25;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell26;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell27;
        /// <summary>
        /// Row that holds no data. Its first two cells define the reference label and gap widths.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow6;
        private DevExpress.XtraReports.UI.XRTableCell deFaultSizeCell;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell30;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell31;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell32;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell33;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell34;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell35;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell36;
        /// <summary>
        /// The five barcodes are bound to pce_bcode_1 to pce_bcode_5 in setDetail, whatever the
        /// settings string says.
        /// </summary>
        private DevExpress.XtraReports.UI.XRBarCode xrBarCode1;
        private DevExpress.XtraReports.UI.XRBarCode xrBarCode2;
        private DevExpress.XtraReports.UI.XRBarCode xrBarCode3;
        private DevExpress.XtraReports.UI.XRBarCode xrBarCode4;
        private DevExpress.XtraReports.UI.XRBarCode xrBarCode5;
        private DevExpress.XtraReports.UI.XRTableCell xrCell1_7;
        private DevExpress.XtraReports.UI.XRTableCell xrCell1_9;
        /// <summary>
        /// Second text row, just above the barcodes. The third and fourth setting codes drive it.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow2;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell49;
        private DevExpress.XtraReports.UI.XRTableCell xrCell2_4;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell52;
        private DevExpress.XtraReports.UI.XRTableCell xrCell2_6;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell55;
        private DevExpress.XtraReports.UI.XRTableCell xrCell2_8;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell58;
        private DevExpress.XtraReports.UI.XRTableCell xrCell2_10;
        /// <summary>
        /// Third text row, just below the barcodes. The fifth and sixth setting codes drive it.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow4;
        private DevExpress.XtraReports.UI.XRTableCell xrCell3_1;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell63;
        private DevExpress.XtraReports.UI.XRTableCell xrCell3_4;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell66;
        private DevExpress.XtraReports.UI.XRTableCell xrCell3_6;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell69;
        private DevExpress.XtraReports.UI.XRTableCell xrCell3_7;
        private DevExpress.XtraReports.UI.XRTableCell xrCell3_8;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell72;
        private DevExpress.XtraReports.UI.XRTableCell xrCell3_9;
        private DevExpress.XtraReports.UI.XRTableCell xrCell3_10;
        private DevExpress.XtraReports.UI.XRTableCell xrCell4_1;
        private DevExpress.XtraReports.UI.XRTableCell xrCell4_7;
        private DevExpress.XtraReports.UI.XRTableCell xrCell4_9;
        private DevExpress.XtraReports.UI.XRTableCell xrCell1_3;
        private DevExpress.XtraReports.UI.XRTableCell xrCell3_3;
        private DevExpress.XtraReports.UI.XRTableCell xrCell4_3;
        private DevExpress.XtraReports.UI.XRTableCell xrCell1_5;
        private DevExpress.XtraReports.UI.XRTableCell xrCell3_5;
        private DevExpress.XtraReports.UI.XRTableCell xrCell4_5;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell5;
        private DevExpress.XtraReports.UI.XRTableCell deFaultSizeCell2;
        private DevExpress.XtraReports.UI.XRTableCell xrCell3_2;
        private DevExpress.XtraReports.UI.XRTableCell xrCell4_2;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell15;
        private DevExpress.XtraReports.UI.XRTableCell xrCell1_2;
        private DevExpress.XtraReports.UI.XRTableCell xrCell2_1;
        private DevExpress.XtraReports.UI.XRTableCell xrCell2_2;
        private DevExpress.XtraReports.UI.XRTableCell xrCell2_3;
        private DevExpress.XtraReports.UI.XRTableCell xrCell2_5;
        private DevExpress.XtraReports.UI.XRTableCell xrCell2_7;
        private DevExpress.XtraReports.UI.XRTableCell xrCell2_9;
        private DevExpress.XtraReports.UI.XRTableCell xrCell1_1;

        /// <summary>
        /// InitializeComponent must run before the reference widths are read, and the font must be
        /// chosen before setDetail, because setViewText applies m_FontStyle to every text cell.
        /// </summary>
        public BarCodePrint_70(System.Data.DataTable _dt, string _sViewTextSettings)
        {
           
            // Every control field above stays null until this call returns.
            InitializeComponent();

            // These widths come from xrTableRow6, which holds no data. They are about 348.6 for a
            // label column and 55.0 for a gap (1962.9 × 0.5765 / 3.2466 and 1962.9 × 0.0910 /
            // 3.2466).
            this.m_defualtWidth = this.deFaultSizeCell.WidthF;
            this.m_defualtWidth2 = this.deFaultSizeCell2.WidthF;

            // setViewText reads this field later, once setDetail has assigned DataSource.
            this.m_sViewTextSettings = _sViewTextSettings;

            // The match is exact string comparison, so "8.0" selects none of these cases; "8.25"
            // is used when the setting is absent.
            switch (GVar.ConfigPC.GetValue("일반바코드프린터_폰트크기", "8.25"))
            {
                // These cases use the two-argument Font constructor, so the style is Regular and
                // the size is in points. Unlike the designer fonts, they pass no GDI character
                // set.
                case "5.5":
                    this.m_FontStyle = new System.Drawing.Font("굴림체", 5.50f);
                    break;
                case "6":
                    this.m_FontStyle = new System.Drawing.Font("굴림체", 6.00f);
                    break;
                case "6.5":
                    this.m_FontStyle = new System.Drawing.Font("굴림체", 6.50f);
                    break;
                case "7.5":
                    this.m_FontStyle = new System.Drawing.Font("굴림체", 7.50f);
                    break;
                case "7.75":
                    this.m_FontStyle = new System.Drawing.Font("굴림체", 7.75f);
                    break;
                case "8":
                    this.m_FontStyle = new System.Drawing.Font("굴림체", 8.00f);
                    break;
                case "8.25":
                    this.m_FontStyle = new System.Drawing.Font("굴림체", 8.25f);
                    break;
                case "8.5":
                    this.m_FontStyle = new System.Drawing.Font("굴림체", 8.50f);
                    break;
            }

            setDetail(_dt);

        }

        /// <summary>
        /// Order matters here: bind the source, lay out the text rows, then move the barcodes if
        /// needed, and bind the barcodes last.
        /// </summary>
        private void setDetail(System.Data.DataTable _dt)
        {
            // DataSource must be assigned first, because every DataBindings.Add below and in
            // setViewText binds to this.DataSource.
            this.DataSource = _dt;

            // This call removes and resizes cells, so the alignment changes further down act on
            // the layout it leaves behind.
            setViewText();

            // Only the second account reads the resize flag; for the first, bResize stays false.
            if (GVar.Db.DbUser.Equals("welnenia999") || GVar.Db.DbUser.Equals("evdeto"))
            {
                // This stays false unless the second account's stored flag parses as true.
                bool bResize = false;

                if (GVar.Db.DbUser.Equals("evdeto"))
                {
                    // bool.Parse throws FormatException unless the stored value is "True" or
                    // "False" (any case).
                    bResize = bool.Parse(GVar.ConfigDB.GetValue("arrk97바코드사이즈", "False", true));

                }

                // When true, each barcode moves right within its cell and narrows, and the left
                // cells of two-field rows switch to right alignment.
                if (bResize)
                {
                    // Each barcode moves from X 0 to X 20 and shrinks from 348.59 to 333.59, so
                    // its right edge ends near 353.6 instead of 348.6. The cast truncates the
                    // designer Y of 1.14e-05 to 0.
                    this.xrBarCode1.LocationF = new Point(20, (int)this.xrBarCode1.LocationF.Y);
                    // The width is reduced after the move, so the shift and the narrowing apply
                    // together. For example, 348.59 becomes 333.59.
                    this.xrBarCode1.WidthF -= 15;

                    // Same shift for barcode 2. Barcodes 4 and 5 start at tiny non-zero X values,
                    // but each one still lands at exactly 20.
                    this.xrBarCode2.LocationF = new Point(20, (int)this.xrBarCode2.LocationF.Y);
                    this.xrBarCode2.WidthF -= 15;

                    this.xrBarCode3.LocationF = new Point(20, (int)this.xrBarCode3.LocationF.Y);
                    this.xrBarCode3.WidthF -= 15;

                    this.xrBarCode4.LocationF = new Point(20, (int)this.xrBarCode4.LocationF.Y);
                    this.xrBarCode4.WidthF -= 15;

                    this.xrBarCode5.LocationF = new Point(20, (int)this.xrBarCode5.LocationF.Y);
                    this.xrBarCode5.WidthF -= 15;


                    // This runs after setViewText, so it only shows in rows that print two fields;
                    // in single-field rows these left cells were already removed from the row.
                    this.xrCell1_1.TextAlignment = TextAlignment.TopRight; 
                    // Left cell of label 1 in the second text row.
                    this.xrCell2_1.TextAlignment = TextAlignment.TopRight; 
                    this.xrCell3_1.TextAlignment = TextAlignment.TopRight; 
                    this.xrCell4_1.TextAlignment = TextAlignment.TopRight; 


                    // The left cells of label 2 in all four text rows follow, then labels 3 to 5
                    // in the same pattern.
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

            // The barcodes are bound whatever the settings say. SuppressAndShrink in the designer
            // hides a barcode whose value is null, e.g. a last data row holding fewer than five
            // products.
            this.xrBarCode1.DataBindings.Add("Text", this.DataSource, "pce_bcode_1");
            // All five bindings name columns that must exist in the DataTable under exactly these
            // names.
            this.xrBarCode2.DataBindings.Add("Text", this.DataSource, "pce_bcode_2");
            this.xrBarCode3.DataBindings.Add("Text", this.DataSource, "pce_bcode_3");
            this.xrBarCode4.DataBindings.Add("Text", this.DataSource, "pce_bcode_4");
            this.xrBarCode5.DataBindings.Add("Text", this.DataSource, "pce_bcode_5");

        }

        /// <summary>
        /// Applies the settings string: eight integers separated by ';', one pair per text row,
        /// left field then right field. The rows are xrTableRow1 and xrTableRow2 above the barcode
        /// and xrTableRow4 and xrTableRow5 below it. The codes are 0 = none, 1 = name, 2 =
        /// pce_bcode, 3 = price, 4 = norm, 5 = code1 and 6 = maker.
        /// </summary>
        private void setViewText()
        {
            // A null string passes this test and then fails in Split. An empty string skips all
            // text binding; Detail still takes the fixed height.
            if (this.m_sViewTextSettings != string.Empty)
            {
                // Only indices 0 to 7 are read, so extra parts are ignored. For example, a
                // trailing ';' yields an empty ninth part that is never parsed.
                string[] sd = this.m_sViewTextSettings.Split(';');

                // Split always returns at least one element. The indices below therefore need
                // eight parts: fewer throws IndexOutOfRangeException, and non-numbers throw
                // FormatException.
                if (sd.Length != 0)
                {
                    // Example: "1;3;0;0;2;0;0;4" puts name left and price right in the first row
                    // and deletes the second row. The third row shows pce_bcode left-aligned at
                    // full width; the fourth shows norm right-aligned.
                    setViewText(this.xrTableRow1, this.xrCell1_1, this.xrCell1_2, int.Parse(sd[0]), int.Parse(sd[1]), "1");
                    // Label 1 in the other three text rows. Each row reuses the same pair of codes
                    // for all five labels.
                    setViewText(this.xrTableRow2, this.xrCell2_1, this.xrCell2_2, int.Parse(sd[2]), int.Parse(sd[3]),  "1");
                    setViewText(this.xrTableRow4, this.xrCell3_1, this.xrCell3_2, int.Parse(sd[4]), int.Parse(sd[5]),  "1");
                    setViewText(this.xrTableRow5, this.xrCell4_1, this.xrCell4_2, int.Parse(sd[6]), int.Parse(sd[7]), "1");

                    // Label 2 uses cells _3 and _4 with suffix "2", so code 1 here binds to
                    // name_2.
                    setViewText(this.xrTableRow1, this.xrCell1_3, this.xrCell1_4, int.Parse(sd[0]), int.Parse(sd[1]),  "2");
                    setViewText(this.xrTableRow2, this.xrCell2_3, this.xrCell2_4, int.Parse(sd[2]), int.Parse(sd[3]),  "2");
                    setViewText(this.xrTableRow4, this.xrCell3_3, this.xrCell3_4, int.Parse(sd[4]), int.Parse(sd[5]),  "2");
                    setViewText(this.xrTableRow5, this.xrCell4_3, this.xrCell4_4, int.Parse(sd[6]), int.Parse(sd[7]), "2");

                    // Label 3: cells _5 and _6, suffix "3".
                    setViewText(this.xrTableRow1, this.xrCell1_5, this.xrCell1_6, int.Parse(sd[0]), int.Parse(sd[1]), "3");
                    setViewText(this.xrTableRow2, this.xrCell2_5, this.xrCell2_6, int.Parse(sd[2]), int.Parse(sd[3]), "3");
                    setViewText(this.xrTableRow4, this.xrCell3_5, this.xrCell3_6, int.Parse(sd[4]), int.Parse(sd[5]), "3");
                    setViewText(this.xrTableRow5, this.xrCell4_5, this.xrCell4_6, int.Parse(sd[6]), int.Parse(sd[7]), "3");

                    // Label 4: cells _7 and _8, suffix "4".
                    setViewText(this.xrTableRow1, this.xrCell1_7, this.xrCell1_8, int.Parse(sd[0]), int.Parse(sd[1]), "4");
                    setViewText(this.xrTableRow2, this.xrCell2_7, this.xrCell2_8, int.Parse(sd[2]), int.Parse(sd[3]), "4");
                    setViewText(this.xrTableRow4, this.xrCell3_7, this.xrCell3_8, int.Parse(sd[4]), int.Parse(sd[5]), "4");
                    setViewText(this.xrTableRow5, this.xrCell4_7, this.xrCell4_8, int.Parse(sd[6]), int.Parse(sd[7]),  "4");

                    // Label 5: cells _9 and _10, suffix "5". These cells sit last in each row and
                    // have no gap cell after them.
                    setViewText(this.xrTableRow1, this.xrCell1_9, this.xrCell1_10, int.Parse(sd[0]), int.Parse(sd[1]), "5");
                    setViewText(this.xrTableRow2, this.xrCell2_9, this.xrCell2_10, int.Parse(sd[2]), int.Parse(sd[3]), "5");
                    setViewText(this.xrTableRow4, this.xrCell3_9, this.xrCell3_10, int.Parse(sd[4]), int.Parse(sd[5]), "5");
                    setViewText(this.xrTableRow5, this.xrCell4_9, this.xrCell4_10, int.Parse(sd[6]), int.Parse(sd[7]),  "5");

                    // Must follow all setViewText calls. Those calls remove cells, and setResize
                    // then restores the widths of what remains or deletes the row outright.
                    this.setResize(this.xrTableRow1, int.Parse(sd[0]), int.Parse(sd[1]));
                    // Same resize pass for the other three text rows, using the same code pairs as
                    // their setViewText calls.
                    this.setResize(this.xrTableRow2, int.Parse(sd[2]), int.Parse(sd[3]));
                    this.setResize(this.xrTableRow4, int.Parse(sd[4]), int.Parse(sd[5]));
                    this.setResize(this.xrTableRow5, int.Parse(sd[6]), int.Parse(sd[7]));

                    // The height is fixed whatever number of text rows survive.
                    this.Detail.HeightF = m_detailSize;

                }
            }
            else
            {
                // With no settings, no text cell is bound and all four text rows stay. The cells
                // keep the designer's 8.25 font, because setViewText(row, ...) never runs to
                // replace it.
                this.Detail.HeightF = m_detailSize;
            }
        }

        /// <summary>
        /// A pair of 0 and 0 deletes the row. Exactly one positive value widens the remaining cell
        /// of each label to the full label width and resets the gap after it to the gap width, so
        /// columns line up with the barcode row. Two positive values change nothing. Negative
        /// values match no branch.
        /// </summary>
        private void setResize(DevExpress.XtraReports.UI.XRTableRow _row,int _case,int _case2)
        {
            // This deletes the row when the pair is 0 and 0; any other pair either widens cells or
            // leaves the row unchanged.
            if (_case == 0 && _case2 == 0)
            {
                this.xrTable1.DeleteRow(_row);
            }
            else if ((_case > 0 && _case2 == 0) || (_case == 0 && _case2 > 0))
            {
                // These strings must equal the designer Name values, or nothing is resized.
                if (_row.Name == "xrTableRow1")
                {
                    // Worked widths: each text cell weighs about 0.2883 of a row weight of about
                    // 3.2466. On 1962.9 that is about 174.3 per cell, so the surviving cell grows
                    // to about 348.6, the width of the left and right cells together.
                    this.xrCell1_2.WidthF = this.m_defualtWidth;
                    this.xrCell1_2.NextCell.WidthF = this.m_defualtWidth2;

                    // Label 2's surviving cell gets the same width, and its gap cell after it is
                    // reset to about 55.0.
                    this.xrCell1_4.WidthF = this.m_defualtWidth;
                    this.xrCell1_4.NextCell.WidthF = this.m_defualtWidth2;

                    this.xrCell1_6.WidthF = this.m_defualtWidth;
                    this.xrCell1_6.NextCell.WidthF = this.m_defualtWidth2;

                    this.xrCell1_8.WidthF = this.m_defualtWidth;
                    this.xrCell1_8.NextCell.WidthF = this.m_defualtWidth2;

                    // The fifth label's cell is last in the row and has no gap cell after it.
                    this.xrCell1_10.WidthF = this.m_defualtWidth;
                }
                else if (_row.Name == "xrTableRow2")
                {
                    // Same widening for the second text row, cell by cell, matching the first.
                    this.xrCell2_2.WidthF = this.m_defualtWidth;
                    this.xrCell2_2.NextCell.WidthF = this.m_defualtWidth2;

                    this.xrCell2_4.WidthF = this.m_defualtWidth;
                    this.xrCell2_4.NextCell.WidthF = this.m_defualtWidth2;

                    this.xrCell2_6.WidthF = this.m_defualtWidth;
                    this.xrCell2_6.NextCell.WidthF = this.m_defualtWidth2;

                    this.xrCell2_8.WidthF = this.m_defualtWidth;
                    this.xrCell2_8.NextCell.WidthF = this.m_defualtWidth2;

                    this.xrCell2_10.WidthF = this.m_defualtWidth;
                }
                else if (_row.Name == "xrTableRow4")
                {
                    // Same widening for the third text row.
                    this.xrCell3_2.WidthF = this.m_defualtWidth;
                    this.xrCell3_2.NextCell.WidthF = this.m_defualtWidth2;

                    this.xrCell3_4.WidthF = this.m_defualtWidth;
                    this.xrCell3_4.NextCell.WidthF = this.m_defualtWidth2;

                    this.xrCell3_6.WidthF = this.m_defualtWidth;
                    this.xrCell3_6.NextCell.WidthF = this.m_defualtWidth2;

                    this.xrCell3_8.WidthF = this.m_defualtWidth;
                    this.xrCell3_8.NextCell.WidthF = this.m_defualtWidth2;

                    this.xrCell3_10.WidthF = this.m_defualtWidth;
                }
                else if (_row.Name == "xrTableRow5")
                {
                    // Same widening for the fourth text row.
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
        /// Binds one label's two cells in a row to columns suffixed with _BindingNum, which runs
        /// from "1" to "5".
        /// </summary>
        private void setViewText(DevExpress.XtraReports.UI.XRTableRow _row, DevExpress.XtraReports.UI.XRTableCell _cell, DevExpress.XtraReports.UI.XRTableCell _cell2, int _case, int _case2, string _BindingNum)
        {
            // The font is set even when the pair is 0 and 0, because that row is deleted later in
            // setResize.
            _cell.Font = this.m_FontStyle;
            // Both cells get the font before the branch below, so the left cell has it even if it
            // is then removed from the row.
            _cell2.Font = this.m_FontStyle;

            // For 0 and 0 both cells stay unbound here, and setResize later deletes the whole row.
            if (_case == 0 && _case2 == 0)
            {
            }
            else if ((_case > 0 && _case2 == 0) || (_case == 0 && _case2 > 0))
            {
                // With one field, the left cell is dropped and _cell2 carries the text alone.
                _row.Cells.Remove(_cell);

                // Holds the single positive code, whichever slot it came from.
                int iCase = 0;

                // Alignment follows the slot the field came from: a left-slot field prints
                // left-aligned, a right-slot field right-aligned.
                if (_case > 0)
                {
                    // Left-slot example: a pair of 3 and 0 gives iCase 3, so _cell2 shows price_n
                    // aligned left.
                    iCase = _case;
                    _cell2.TextAlignment = TextAlignment.TopLeft; 
                }
                else
                {
                    // Right-slot example: a pair of 0 and 5 gives iCase 5, so _cell2 shows code1_n
                    // aligned right.
                    iCase = _case2;
                    _cell2.TextAlignment = TextAlignment.TopRight; 


                }

                // Codes outside 1 to 6 bind nothing, and the cell stays blank.
                switch (iCase)
                {
                    // The column name is the field prefix plus the label number. For example,
                    // "name_" + "4" gives name_4.
                    case 1:
                        _cell2.DataBindings.Add("Text", this.DataSource, "name_" + _BindingNum);
                        break;
                    case 2:
                        _cell2.DataBindings.Add("Text", this.DataSource, "pce_bcode_" + _BindingNum);
                        break;
                    case 3:
                        _cell2.DataBindings.Add("Text", this.DataSource, "price_" + _BindingNum);
                        break;
                    case 4:
                        _cell2.DataBindings.Add("Text", this.DataSource, "norm_" + _BindingNum);
                        break;
                    case 5:
                        _cell2.DataBindings.Add("Text", this.DataSource, "code1_" + _BindingNum);
                        break;
                    case 6:
                        _cell2.DataBindings.Add("Text", this.DataSource, "maker_" + _BindingNum);
                        break;

                }
            }
            else if (_case > 0 && _case2 > 0)
            {
                // Both cells stay, each bound to its own field.
                switch(_case)
                {
                    // The left cell gets the field for _case. It keeps its designer alignment,
                    // since none is set here.
                    case 1:
                        _cell.DataBindings.Add("Text", this.DataSource, "name_" + _BindingNum);
                        break;
                    case 2:
                        _cell.DataBindings.Add("Text", this.DataSource, "pce_bcode_" + _BindingNum);
                        break;
                    case 3:
                        _cell.DataBindings.Add("Text", this.DataSource, "price_" + _BindingNum);
                        break;
                    case 4:
                        _cell.DataBindings.Add("Text", this.DataSource, "norm_" + _BindingNum);
                        break;
                    case 5:
                        _cell.DataBindings.Add("Text", this.DataSource, "code1_" + _BindingNum);
                        break;
                    case 6:
                        _cell.DataBindings.Add("Text", this.DataSource, "maker_" + _BindingNum);
                        break;
                }

                // The right cell gets the field for _case2 and keeps the designer's TopRight.
                // Example: 1 and 3 for label 2 binds the left cell to name_2 and the right cell to
                // price_2.
                switch (_case2)
                {
                    case 1:
                        _cell2.DataBindings.Add("Text", this.DataSource, "name_" + _BindingNum);
                        break;
                    case 2:
                        _cell2.DataBindings.Add("Text", this.DataSource, "pce_bcode_" + _BindingNum);
                        break;
                    case 3:
                        _cell2.DataBindings.Add("Text", this.DataSource, "price_" + _BindingNum);
                        break;
                    case 4:
                        _cell2.DataBindings.Add("Text", this.DataSource, "norm_" + _BindingNum);
                        break;
                    case 5:
                        _cell2.DataBindings.Add("Text", this.DataSource, "code1_" + _BindingNum);
                        break;
                    case 6:
                        _cell2.DataBindings.Add("Text", this.DataSource, "maker_" + _BindingNum);
                        break;
                }

            }
        }

        /// <summary>
        /// The band is reused for every data row, so PageBreak is set on each call. Without the
        /// reset to None, one break would carry over to every later row.
        /// </summary>
        private void Detail_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            // Example: rows with no 14 and 28 end their pages. A value of 0 also counts as a
            // multiple of 14.
            if ((GMod.ConvertToInt(((DataRowView)this.GetCurrentRow()).Row["no"].ToString())) % m_iPageMaxRow == 0)
            {
                // ExceptLastEntry avoids a blank trailing page when the row count is an exact
                // multiple of 14.
                this.Detail.PageBreak = PageBreak.AfterBandExceptLastEntry;
            }
            else
            {
                // Rows whose "no" is not a multiple of 14 print straight after the previous row on
                // the same page.
                this.Detail.PageBreak = PageBreak.None;
            }
        }

        /// <summary>
        /// Frees the component container before the report's own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Skipped when called from a finalizer, that is, when disposing is false, or when no
            // container exists.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Runs on every path, so the base report is always disposed.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: xrTableRow3 holds the five barcodes, and xrTableRow6 only fixes the
        /// reference widths read in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            DevExpress.XtraPrinting.BarCode.Code128Generator code128Generator1 = new DevExpress.XtraPrinting.BarCode.Code128Generator();
            DevExpress.XtraPrinting.BarCode.Code128Generator code128Generator2 = new DevExpress.XtraPrinting.BarCode.Code128Generator();
            DevExpress.XtraPrinting.BarCode.Code128Generator code128Generator3 = new DevExpress.XtraPrinting.BarCode.Code128Generator();
            DevExpress.XtraPrinting.BarCode.Code128Generator code128Generator4 = new DevExpress.XtraPrinting.BarCode.Code128Generator();
            DevExpress.XtraPrinting.BarCode.Code128Generator code128Generator5 = new DevExpress.XtraPrinting.BarCode.Code128Generator();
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
            ((System.ComponentModel.ISupportInitialize)(this.xrTable1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Detail
            // 
            this.Detail.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrTable1});
            this.Detail.Dpi = 254F;
            this.Detail.DrillDownExpanded = false;
            this.Detail.HeightF = 264F;
            this.Detail.Name = "Detail";
            this.Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.Detail.SnapLinePadding = new DevExpress.XtraPrinting.PaddingInfo(25, 25, 25, 0, 254F);
            this.Detail.StylePriority.UsePadding = false;
            this.Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            this.Detail.BeforePrint += new System.Drawing.Printing.PrintEventHandler(this.Detail_BeforePrint);
            // 
            // xrTable1
            // 
            this.xrTable1.Borders = DevExpress.XtraPrinting.BorderSide.None;
            this.xrTable1.Dpi = 254F;
            this.xrTable1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrTable1.Name = "xrTable1";
            this.xrTable1.Rows.AddRange(new DevExpress.XtraReports.UI.XRTableRow[] {
            this.xrTableRow1,
            this.xrTableRow2,
            this.xrTableRow3,
            this.xrTableRow4,
            this.xrTableRow5,
            this.xrTableRow6});
            this.xrTable1.SizeF = new System.Drawing.SizeF(1962.9F, 264F);
            this.xrTable1.StylePriority.UseBorders = false;
            // 
            // xrTableRow1
            // 
            this.xrTableRow1.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrCell1_1,
            this.xrCell1_2,
            this.xrTableCell11,
            this.xrCell1_3,
            this.xrCell1_4,
            this.xrTableCell13,
            this.xrCell1_5,
            this.xrCell1_6,
            this.xrTableCell15,
            this.xrCell1_7,
            this.xrCell1_8,
            this.xrTableCell17,
            this.xrCell1_9,
            this.xrCell1_10});
            this.xrTableRow1.Dpi = 254F;
            this.xrTableRow1.Name = "xrTableRow1";
            this.xrTableRow1.Weight = 0.20493561626190004D;
            // 
            // xrCell1_1
            // 
            this.xrCell1_1.CanGrow = false;
            this.xrCell1_1.Dpi = 254F;
            this.xrCell1_1.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell1_1.Name = "xrCell1_1";
            this.xrCell1_1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 3, 254F);
            this.xrCell1_1.StylePriority.UseFont = false;
            this.xrCell1_1.StylePriority.UsePadding = false;
            this.xrCell1_1.Weight = 0.2882712598815889D;
            this.xrCell1_1.WordWrap = false;
            // 
            // xrCell1_2
            // 
            this.xrCell1_2.CanGrow = false;
            this.xrCell1_2.Dpi = 254F;
            this.xrCell1_2.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell1_2.Name = "xrCell1_2";
            this.xrCell1_2.StylePriority.UseFont = false;
            this.xrCell1_2.StylePriority.UseTextAlignment = false;
            this.xrCell1_2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.xrCell1_2.Weight = 0.28827125359477757D;
            this.xrCell1_2.WordWrap = false;
            // 
            // xrTableCell11
            // 
            this.xrTableCell11.CanGrow = false;
            this.xrTableCell11.Dpi = 254F;
            this.xrTableCell11.Name = "xrTableCell11";
            this.xrTableCell11.RowSpan = 0;
            this.xrTableCell11.Weight = 0.09096861654609016D;
            // 
            // xrCell1_3
            // 
            this.xrCell1_3.CanGrow = false;
            this.xrCell1_3.Dpi = 254F;
            this.xrCell1_3.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell1_3.Multiline = true;
            this.xrCell1_3.Name = "xrCell1_3";
            this.xrCell1_3.StylePriority.UseFont = false;
            this.xrCell1_3.Text = "\r\n";
            this.xrCell1_3.Weight = 0.28827126619528204D;
            this.xrCell1_3.WordWrap = false;
            // 
            // xrCell1_4
            // 
            this.xrCell1_4.CanGrow = false;
            this.xrCell1_4.Dpi = 254F;
            this.xrCell1_4.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell1_4.Name = "xrCell1_4";
            this.xrCell1_4.StylePriority.UseFont = false;
            this.xrCell1_4.StylePriority.UseTextAlignment = false;
            this.xrCell1_4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.xrCell1_4.Weight = 0.28827126619528204D;
            this.xrCell1_4.WordWrap = false;
            // 
            // xrTableCell13
            // 
            this.xrTableCell13.CanGrow = false;
            this.xrTableCell13.Dpi = 254F;
            this.xrTableCell13.Name = "xrTableCell13";
            this.xrTableCell13.RowSpan = 0;
            this.xrTableCell13.Weight = 0.09096861197194771D;
            // 
            // xrCell1_5
            // 
            this.xrCell1_5.CanGrow = false;
            this.xrCell1_5.Dpi = 254F;
            this.xrCell1_5.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell1_5.Name = "xrCell1_5";
            this.xrCell1_5.StylePriority.UseFont = false;
            this.xrCell1_5.Weight = 0.2882712514487313D;
            this.xrCell1_5.WordWrap = false;
            // 
            // xrCell1_6
            // 
            this.xrCell1_6.CanGrow = false;
            this.xrCell1_6.Dpi = 254F;
            this.xrCell1_6.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell1_6.Name = "xrCell1_6";
            this.xrCell1_6.StylePriority.UseFont = false;
            this.xrCell1_6.StylePriority.UseTextAlignment = false;
            this.xrCell1_6.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.xrCell1_6.Weight = 0.2882712514487313D;
            this.xrCell1_6.WordWrap = false;
            // 
            // xrTableCell15
            // 
            this.xrTableCell15.CanGrow = false;
            this.xrTableCell15.Dpi = 254F;
            this.xrTableCell15.Name = "xrTableCell15";
            this.xrTableCell15.RowSpan = 0;
            this.xrTableCell15.Weight = 0.09096861492588715D;
            // 
            // xrCell1_7
            // 
            this.xrCell1_7.CanGrow = false;
            this.xrCell1_7.Dpi = 254F;
            this.xrCell1_7.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell1_7.Name = "xrCell1_7";
            this.xrCell1_7.StylePriority.UseFont = false;
            this.xrCell1_7.Weight = 0.28827124509411467D;
            this.xrCell1_7.WordWrap = false;
            // 
            // xrCell1_8
            // 
            this.xrCell1_8.CanGrow = false;
            this.xrCell1_8.Dpi = 254F;
            this.xrCell1_8.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell1_8.Name = "xrCell1_8";
            this.xrCell1_8.StylePriority.UseFont = false;
            this.xrCell1_8.StylePriority.UseTextAlignment = false;
            this.xrCell1_8.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.xrCell1_8.Weight = 0.2882712640223541D;
            this.xrCell1_8.WordWrap = false;
            // 
            // xrTableCell17
            // 
            this.xrTableCell17.CanGrow = false;
            this.xrTableCell17.Dpi = 254F;
            this.xrTableCell17.Name = "xrTableCell17";
            this.xrTableCell17.RowSpan = 0;
            this.xrTableCell17.Weight = 0.09096861501629439D;
            // 
            // xrCell1_9
            // 
            this.xrCell1_9.CanGrow = false;
            this.xrCell1_9.Dpi = 254F;
            this.xrCell1_9.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell1_9.Name = "xrCell1_9";
            this.xrCell1_9.StylePriority.UseFont = false;
            this.xrCell1_9.Weight = 0.2882712563634062D;
            this.xrCell1_9.WordWrap = false;
            // 
            // xrCell1_10
            // 
            this.xrCell1_10.CanGrow = false;
            this.xrCell1_10.Dpi = 254F;
            this.xrCell1_10.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell1_10.Name = "xrCell1_10";
            this.xrCell1_10.StylePriority.UseFont = false;
            this.xrCell1_10.StylePriority.UseTextAlignment = false;
            this.xrCell1_10.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.xrCell1_10.Weight = 0.2882715024262528D;
            this.xrCell1_10.WordWrap = false;
            // 
            // xrTableRow2
            // 
            this.xrTableRow2.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrCell2_1,
            this.xrCell2_2,
            this.xrTableCell49,
            this.xrCell2_3,
            this.xrCell2_4,
            this.xrTableCell52,
            this.xrCell2_5,
            this.xrCell2_6,
            this.xrTableCell55,
            this.xrCell2_7,
            this.xrCell2_8,
            this.xrTableCell58,
            this.xrCell2_9,
            this.xrCell2_10});
            this.xrTableRow2.Dpi = 254F;
            this.xrTableRow2.Name = "xrTableRow2";
            this.xrTableRow2.Weight = 0.2049356241404534D;
            // 
            // xrCell2_1
            // 
            this.xrCell2_1.CanGrow = false;
            this.xrCell2_1.Dpi = 254F;
            this.xrCell2_1.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell2_1.Name = "xrCell2_1";
            this.xrCell2_1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 3, 254F);
            this.xrCell2_1.StylePriority.UseFont = false;
            this.xrCell2_1.StylePriority.UsePadding = false;
            this.xrCell2_1.Weight = 0.2882712567413891D;
            this.xrCell2_1.WordWrap = false;
            // 
            // xrCell2_2
            // 
            this.xrCell2_2.CanGrow = false;
            this.xrCell2_2.Dpi = 254F;
            this.xrCell2_2.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell2_2.Name = "xrCell2_2";
            this.xrCell2_2.StylePriority.UseFont = false;
            this.xrCell2_2.StylePriority.UseTextAlignment = false;
            this.xrCell2_2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.xrCell2_2.Weight = 0.28827125674138915D;
            this.xrCell2_2.WordWrap = false;
            // 
            // xrTableCell49
            // 
            this.xrTableCell49.CanGrow = false;
            this.xrTableCell49.Dpi = 254F;
            this.xrTableCell49.Name = "xrTableCell49";
            this.xrTableCell49.Weight = 0.09096861022907765D;
            // 
            // xrCell2_3
            // 
            this.xrCell2_3.CanGrow = false;
            this.xrCell2_3.Dpi = 254F;
            this.xrCell2_3.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell2_3.Name = "xrCell2_3";
            this.xrCell2_3.StylePriority.UseFont = false;
            this.xrCell2_3.Weight = 0.28827124727024894D;
            this.xrCell2_3.WordWrap = false;
            // 
            // xrCell2_4
            // 
            this.xrCell2_4.CanGrow = false;
            this.xrCell2_4.Dpi = 254F;
            this.xrCell2_4.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell2_4.Name = "xrCell2_4";
            this.xrCell2_4.StylePriority.UseFont = false;
            this.xrCell2_4.StylePriority.UseTextAlignment = false;
            this.xrCell2_4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.xrCell2_4.Weight = 0.28827124096083595D;
            this.xrCell2_4.WordWrap = false;
            // 
            // xrTableCell52
            // 
            this.xrTableCell52.CanGrow = false;
            this.xrTableCell52.Dpi = 254F;
            this.xrTableCell52.Name = "xrTableCell52";
            this.xrTableCell52.Weight = 0.09096861196434819D;
            // 
            // xrCell2_5
            // 
            this.xrCell2_5.CanGrow = false;
            this.xrCell2_5.Dpi = 254F;
            this.xrCell2_5.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell2_5.Name = "xrCell2_5";
            this.xrCell2_5.StylePriority.UseFont = false;
            this.xrCell2_5.Weight = 0.28827125145193716D;
            this.xrCell2_5.WordWrap = false;
            // 
            // xrCell2_6
            // 
            this.xrCell2_6.CanGrow = false;
            this.xrCell2_6.Dpi = 254F;
            this.xrCell2_6.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell2_6.Name = "xrCell2_6";
            this.xrCell2_6.StylePriority.UseFont = false;
            this.xrCell2_6.StylePriority.UseTextAlignment = false;
            this.xrCell2_6.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.xrCell2_6.Weight = 0.2882712514519372D;
            this.xrCell2_6.WordWrap = false;
            // 
            // xrTableCell55
            // 
            this.xrTableCell55.CanGrow = false;
            this.xrTableCell55.Dpi = 254F;
            this.xrTableCell55.Name = "xrTableCell55";
            this.xrTableCell55.Weight = 0.09096861491828778D;
            // 
            // xrCell2_7
            // 
            this.xrCell2_7.CanGrow = false;
            this.xrCell2_7.Dpi = 254F;
            this.xrCell2_7.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell2_7.Name = "xrCell2_7";
            this.xrCell2_7.StylePriority.UseFont = false;
            this.xrCell2_7.Weight = 0.288271245097321D;
            this.xrCell2_7.WordWrap = false;
            // 
            // xrCell2_8
            // 
            this.xrCell2_8.CanGrow = false;
            this.xrCell2_8.Dpi = 254F;
            this.xrCell2_8.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell2_8.Name = "xrCell2_8";
            this.xrCell2_8.StylePriority.UseFont = false;
            this.xrCell2_8.StylePriority.UseTextAlignment = false;
            this.xrCell2_8.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.xrCell2_8.Weight = 0.288271238787908D;
            this.xrCell2_8.WordWrap = false;
            // 
            // xrTableCell58
            // 
            this.xrTableCell58.CanGrow = false;
            this.xrTableCell58.Dpi = 254F;
            this.xrTableCell58.Name = "xrTableCell58";
            this.xrTableCell58.Weight = 0.09096860869928143D;
            // 
            // xrCell2_9
            // 
            this.xrCell2_9.CanGrow = false;
            this.xrCell2_9.Dpi = 254F;
            this.xrCell2_9.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell2_9.Name = "xrCell2_9";
            this.xrCell2_9.StylePriority.UseFont = false;
            this.xrCell2_9.Weight = 0.288271237438373D;
            this.xrCell2_9.WordWrap = false;
            // 
            // xrCell2_10
            // 
            this.xrCell2_10.CanGrow = false;
            this.xrCell2_10.Dpi = 254F;
            this.xrCell2_10.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell2_10.Name = "xrCell2_10";
            this.xrCell2_10.StylePriority.UseFont = false;
            this.xrCell2_10.StylePriority.UseTextAlignment = false;
            this.xrCell2_10.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.xrCell2_10.Weight = 0.28827160337840574D;
            this.xrCell2_10.WordWrap = false;
            // 
            // xrTableRow3
            // 
            this.xrTableRow3.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrTableCell19,
            this.xrTableCell20,
            this.xrTableCell21,
            this.xrTableCell22,
            this.xrTableCell23,
            this.xrTableCell24,
            this.xrTableCell25,
            this.xrTableCell26,
            this.xrTableCell27});
            this.xrTableRow3.Dpi = 254F;
            this.xrTableRow3.Name = "xrTableRow3";
            this.xrTableRow3.Weight = 0.47079804192681846D;
            // 
            // xrTableCell19
            // 
            this.xrTableCell19.CanGrow = false;
            this.xrTableCell19.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrBarCode1});
            this.xrTableCell19.Dpi = 254F;
            this.xrTableCell19.Name = "xrTableCell19";
            this.xrTableCell19.Text = "123";
            this.xrTableCell19.Weight = 0.5765425134827782D;
            // 
            // xrBarCode1
            // 
            this.xrBarCode1.AutoModule = true;
            this.xrBarCode1.BorderWidth = 1F;
            this.xrBarCode1.Dpi = 254F;
            this.xrBarCode1.Font = new System.Drawing.Font("굴림체", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrBarCode1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1.144409E-05F);
            this.xrBarCode1.Module = 5.08F;
            this.xrBarCode1.Name = "xrBarCode1";
            this.xrBarCode1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
            this.xrBarCode1.ProcessNullValues = DevExpress.XtraReports.UI.ValueSuppressType.SuppressAndShrink;
            this.xrBarCode1.ShowText = false;
            this.xrBarCode1.SizeF = new System.Drawing.SizeF(348.5899F, 83.42001F);
            this.xrBarCode1.StylePriority.UseBorderWidth = false;
            this.xrBarCode1.StylePriority.UseFont = false;
            this.xrBarCode1.StylePriority.UsePadding = false;
            code128Generator1.CharacterSet = DevExpress.XtraPrinting.BarCode.Code128Charset.CharsetAuto;
            this.xrBarCode1.Symbology = code128Generator1;
            // 
            // xrTableCell20
            // 
            this.xrTableCell20.CanGrow = false;
            this.xrTableCell20.Dpi = 254F;
            this.xrTableCell20.Name = "xrTableCell20";
            this.xrTableCell20.Weight = 0.09124354920986384D;
            // 
            // xrTableCell21
            // 
            this.xrTableCell21.CanGrow = false;
            this.xrTableCell21.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrBarCode2});
            this.xrTableCell21.Dpi = 254F;
            this.xrTableCell21.Name = "xrTableCell21";
            this.xrTableCell21.Weight = 0.576542488231085D;
            // 
            // xrBarCode2
            // 
            this.xrBarCode2.AnchorHorizontal = DevExpress.XtraReports.UI.HorizontalAnchorStyles.Left;
            this.xrBarCode2.AutoModule = true;
            this.xrBarCode2.Dpi = 254F;
            this.xrBarCode2.Font = new System.Drawing.Font("굴림체", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrBarCode2.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1.144409E-05F);
            this.xrBarCode2.Module = 5.08F;
            this.xrBarCode2.Name = "xrBarCode2";
            this.xrBarCode2.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.xrBarCode2.ProcessNullValues = DevExpress.XtraReports.UI.ValueSuppressType.SuppressAndShrink;
            this.xrBarCode2.ShowText = false;
            this.xrBarCode2.SizeF = new System.Drawing.SizeF(348.5898F, 83.42001F);
            this.xrBarCode2.StylePriority.UseFont = false;
            this.xrBarCode2.StylePriority.UsePadding = false;
            code128Generator2.CharacterSet = DevExpress.XtraPrinting.BarCode.Code128Charset.CharsetAuto;
            this.xrBarCode2.Symbology = code128Generator2;
            // 
            // xrTableCell22
            // 
            this.xrTableCell22.CanGrow = false;
            this.xrTableCell22.Dpi = 254F;
            this.xrTableCell22.Name = "xrTableCell22";
            this.xrTableCell22.Weight = 0.09096861196434819D;
            // 
            // xrTableCell23
            // 
            this.xrTableCell23.CanGrow = false;
            this.xrTableCell23.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrBarCode3});
            this.xrTableCell23.Dpi = 254F;
            this.xrTableCell23.Name = "xrTableCell23";
            this.xrTableCell23.Weight = 0.5765425029038743D;
            // 
            // xrBarCode3
            // 
            this.xrBarCode3.AutoModule = true;
            this.xrBarCode3.Dpi = 254F;
            this.xrBarCode3.Font = new System.Drawing.Font("굴림체", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrBarCode3.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1.144409E-05F);
            this.xrBarCode3.Module = 5.08F;
            this.xrBarCode3.Name = "xrBarCode3";
            this.xrBarCode3.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.xrBarCode3.ProcessNullValues = DevExpress.XtraReports.UI.ValueSuppressType.SuppressAndShrink;
            this.xrBarCode3.ShowText = false;
            this.xrBarCode3.SizeF = new System.Drawing.SizeF(348.5899F, 83.42001F);
            this.xrBarCode3.StylePriority.UseFont = false;
            this.xrBarCode3.StylePriority.UsePadding = false;
            code128Generator3.CharacterSet = DevExpress.XtraPrinting.BarCode.Code128Charset.CharsetAuto;
            this.xrBarCode3.Symbology = code128Generator3;
            // 
            // xrTableCell24
            // 
            this.xrTableCell24.CanGrow = false;
            this.xrTableCell24.Dpi = 254F;
            this.xrTableCell24.Name = "xrTableCell24";
            this.xrTableCell24.Weight = 0.09096861491828778D;
            // 
            // xrTableCell25
            // 
            this.xrTableCell25.CanGrow = false;
            this.xrTableCell25.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrBarCode4});
            this.xrTableCell25.Dpi = 254F;
            this.xrTableCell25.Name = "xrTableCell25";
            this.xrTableCell25.Weight = 0.576542483885229D;
            // 
            // xrBarCode4
            // 
            this.xrBarCode4.AutoModule = true;
            this.xrBarCode4.Dpi = 254F;
            this.xrBarCode4.Font = new System.Drawing.Font("굴림체", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrBarCode4.LocationFloat = new DevExpress.Utils.PointFloat(0.0002441406F, 1.144409E-05F);
            this.xrBarCode4.Module = 5.08F;
            this.xrBarCode4.Name = "xrBarCode4";
            this.xrBarCode4.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.xrBarCode4.ProcessNullValues = DevExpress.XtraReports.UI.ValueSuppressType.SuppressAndShrink;
            this.xrBarCode4.ShowText = false;
            this.xrBarCode4.SizeF = new System.Drawing.SizeF(348.5898F, 83.42001F);
            this.xrBarCode4.StylePriority.UseFont = false;
            this.xrBarCode4.StylePriority.UsePadding = false;
            code128Generator4.CharacterSet = DevExpress.XtraPrinting.BarCode.Code128Charset.CharsetAuto;
            this.xrBarCode4.Symbology = code128Generator4;
            // 
            // xrTableCell26
            // 
            this.xrTableCell26.CanGrow = false;
            this.xrTableCell26.Dpi = 254F;
            this.xrTableCell26.Name = "xrTableCell26";
            this.xrTableCell26.Weight = 0.09096860869928143D;
            // 
            // xrTableCell27
            // 
            this.xrTableCell27.CanGrow = false;
            this.xrTableCell27.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrBarCode5});
            this.xrTableCell27.Dpi = 254F;
            this.xrTableCell27.Name = "xrTableCell27";
            this.xrTableCell27.Weight = 0.5762679018359925D;
            // 
            // xrBarCode5
            // 
            this.xrBarCode5.AutoModule = true;
            this.xrBarCode5.Dpi = 254F;
            this.xrBarCode5.Font = new System.Drawing.Font("굴림체", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrBarCode5.LocationFloat = new DevExpress.Utils.PointFloat(0.0001220703F, 1.144409E-05F);
            this.xrBarCode5.Module = 5.08F;
            this.xrBarCode5.Name = "xrBarCode5";
            this.xrBarCode5.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.xrBarCode5.ProcessNullValues = DevExpress.XtraReports.UI.ValueSuppressType.SuppressAndShrink;
            this.xrBarCode5.ShowText = false;
            this.xrBarCode5.SizeF = new System.Drawing.SizeF(348.5898F, 83.42001F);
            this.xrBarCode5.StylePriority.UseFont = false;
            this.xrBarCode5.StylePriority.UsePadding = false;
            code128Generator5.CharacterSet = DevExpress.XtraPrinting.BarCode.Code128Charset.CharsetAuto;
            this.xrBarCode5.Symbology = code128Generator5;
            // 
            // xrTableRow4
            // 
            this.xrTableRow4.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrCell3_1,
            this.xrCell3_2,
            this.xrTableCell63,
            this.xrCell3_3,
            this.xrCell3_4,
            this.xrTableCell66,
            this.xrCell3_5,
            this.xrCell3_6,
            this.xrTableCell69,
            this.xrCell3_7,
            this.xrCell3_8,
            this.xrTableCell72,
            this.xrCell3_9,
            this.xrCell3_10});
            this.xrTableRow4.Dpi = 254F;
            this.xrTableRow4.Name = "xrTableRow4";
            this.xrTableRow4.Weight = 0.20493562020117695D;
            // 
            // xrCell3_1
            // 
            this.xrCell3_1.CanGrow = false;
            this.xrCell3_1.Dpi = 254F;
            this.xrCell3_1.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell3_1.Name = "xrCell3_1";
            this.xrCell3_1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 3, 254F);
            this.xrCell3_1.StylePriority.UseFont = false;
            this.xrCell3_1.StylePriority.UsePadding = false;
            this.xrCell3_1.Weight = 0.288271256739252D;
            this.xrCell3_1.WordWrap = false;
            // 
            // xrCell3_2
            // 
            this.xrCell3_2.CanGrow = false;
            this.xrCell3_2.Dpi = 254F;
            this.xrCell3_2.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell3_2.Name = "xrCell3_2";
            this.xrCell3_2.StylePriority.UseFont = false;
            this.xrCell3_2.StylePriority.UseTextAlignment = false;
            this.xrCell3_2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.xrCell3_2.Weight = 0.288271256739252D;
            this.xrCell3_2.WordWrap = false;
            // 
            // xrTableCell63
            // 
            this.xrTableCell63.CanGrow = false;
            this.xrTableCell63.Dpi = 254F;
            this.xrTableCell63.Name = "xrTableCell63";
            this.xrTableCell63.Weight = 0.09096861023414346D;
            // 
            // xrCell3_3
            // 
            this.xrCell3_3.CanGrow = false;
            this.xrCell3_3.Dpi = 254F;
            this.xrCell3_3.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell3_3.Name = "xrCell3_3";
            this.xrCell3_3.StylePriority.UseFont = false;
            this.xrCell3_3.Weight = 0.28827124726811154D;
            this.xrCell3_3.WordWrap = false;
            // 
            // xrCell3_4
            // 
            this.xrCell3_4.CanGrow = false;
            this.xrCell3_4.Dpi = 254F;
            this.xrCell3_4.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell3_4.Name = "xrCell3_4";
            this.xrCell3_4.StylePriority.UseFont = false;
            this.xrCell3_4.StylePriority.UseTextAlignment = false;
            this.xrCell3_4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.xrCell3_4.Weight = 0.28827126619635085D;
            this.xrCell3_4.WordWrap = false;
            // 
            // xrTableCell66
            // 
            this.xrTableCell66.CanGrow = false;
            this.xrTableCell66.Dpi = 254F;
            this.xrTableCell66.Name = "xrTableCell66";
            this.xrTableCell66.Weight = 0.09096861196941411D;
            // 
            // xrCell3_5
            // 
            this.xrCell3_5.CanGrow = false;
            this.xrCell3_5.Dpi = 254F;
            this.xrCell3_5.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell3_5.Name = "xrCell3_5";
            this.xrCell3_5.StylePriority.UseFont = false;
            this.xrCell3_5.Weight = 0.2882712514498001D;
            this.xrCell3_5.WordWrap = false;
            // 
            // xrCell3_6
            // 
            this.xrCell3_6.CanGrow = false;
            this.xrCell3_6.Dpi = 254F;
            this.xrCell3_6.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell3_6.Name = "xrCell3_6";
            this.xrCell3_6.StylePriority.UseFont = false;
            this.xrCell3_6.StylePriority.UseTextAlignment = false;
            this.xrCell3_6.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.xrCell3_6.Weight = 0.2882712514498001D;
            this.xrCell3_6.WordWrap = false;
            // 
            // xrTableCell69
            // 
            this.xrTableCell69.CanGrow = false;
            this.xrTableCell69.Dpi = 254F;
            this.xrTableCell69.Name = "xrTableCell69";
            this.xrTableCell69.Weight = 0.09096861492335359D;
            // 
            // xrCell3_7
            // 
            this.xrCell3_7.CanGrow = false;
            this.xrCell3_7.Dpi = 254F;
            this.xrCell3_7.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell3_7.Name = "xrCell3_7";
            this.xrCell3_7.StylePriority.UseFont = false;
            this.xrCell3_7.Weight = 0.2882712450951836D;
            this.xrCell3_7.WordWrap = false;
            // 
            // xrCell3_8
            // 
            this.xrCell3_8.CanGrow = false;
            this.xrCell3_8.Dpi = 254F;
            this.xrCell3_8.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell3_8.Name = "xrCell3_8";
            this.xrCell3_8.StylePriority.UseFont = false;
            this.xrCell3_8.StylePriority.UseTextAlignment = false;
            this.xrCell3_8.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.xrCell3_8.Weight = 0.2882712640234229D;
            this.xrCell3_8.WordWrap = false;
            // 
            // xrTableCell72
            // 
            this.xrTableCell72.CanGrow = false;
            this.xrTableCell72.Dpi = 254F;
            this.xrTableCell72.Name = "xrTableCell72";
            this.xrTableCell72.Weight = 0.09096861501376063D;
            // 
            // xrCell3_9
            // 
            this.xrCell3_9.CanGrow = false;
            this.xrCell3_9.Dpi = 254F;
            this.xrCell3_9.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell3_9.Name = "xrCell3_9";
            this.xrCell3_9.StylePriority.UseFont = false;
            this.xrCell3_9.Weight = 0.28827125636447504D;
            this.xrCell3_9.WordWrap = false;
            // 
            // xrCell3_10
            // 
            this.xrCell3_10.CanGrow = false;
            this.xrCell3_10.Dpi = 254F;
            this.xrCell3_10.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell3_10.Name = "xrCell3_10";
            this.xrCell3_10.StylePriority.UseFont = false;
            this.xrCell3_10.StylePriority.UseTextAlignment = false;
            this.xrCell3_10.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.xrCell3_10.Weight = 0.28827152766442027D;
            this.xrCell3_10.WordWrap = false;
            // 
            // xrTableRow5
            // 
            this.xrTableRow5.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.xrCell4_1,
            this.xrCell4_2,
            this.xrTableCell5,
            this.xrCell4_3,
            this.xrCell4_4,
            this.xrTableCell2,
            this.xrCell4_5,
            this.xrCell4_6,
            this.xrTableCell6,
            this.xrCell4_7,
            this.xrCell4_8,
            this.xrTableCell8,
            this.xrCell4_9,
            this.xrCell4_10});
            this.xrTableRow5.Dpi = 254F;
            this.xrTableRow5.Name = "xrTableRow5";
            this.xrTableRow5.Weight = 0.20493562020117695D;
            // 
            // xrCell4_1
            // 
            this.xrCell4_1.CanGrow = false;
            this.xrCell4_1.Dpi = 254F;
            this.xrCell4_1.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell4_1.Name = "xrCell4_1";
            this.xrCell4_1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 3, 254F);
            this.xrCell4_1.StylePriority.UseFont = false;
            this.xrCell4_1.StylePriority.UsePadding = false;
            this.xrCell4_1.Weight = 0.2882712567424579D;
            this.xrCell4_1.WordWrap = false;
            // 
            // xrCell4_2
            // 
            this.xrCell4_2.CanGrow = false;
            this.xrCell4_2.Dpi = 254F;
            this.xrCell4_2.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell4_2.Name = "xrCell4_2";
            this.xrCell4_2.StylePriority.UseFont = false;
            this.xrCell4_2.StylePriority.UseTextAlignment = false;
            this.xrCell4_2.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.xrCell4_2.Weight = 0.28827125674245796D;
            this.xrCell4_2.WordWrap = false;
            // 
            // xrTableCell5
            // 
            this.xrTableCell5.CanGrow = false;
            this.xrTableCell5.Dpi = 254F;
            this.xrTableCell5.Name = "xrTableCell5";
            this.xrTableCell5.Weight = 0.09096861022654411D;
            // 
            // xrCell4_3
            // 
            this.xrCell4_3.CanGrow = false;
            this.xrCell4_3.Dpi = 254F;
            this.xrCell4_3.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell4_3.Name = "xrCell4_3";
            this.xrCell4_3.StylePriority.UseFont = false;
            this.xrCell4_3.Weight = 0.2882712472713179D;
            this.xrCell4_3.WordWrap = false;
            // 
            // xrCell4_4
            // 
            this.xrCell4_4.CanGrow = false;
            this.xrCell4_4.Dpi = 254F;
            this.xrCell4_4.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell4_4.Name = "xrCell4_4";
            this.xrCell4_4.StylePriority.UseFont = false;
            this.xrCell4_4.StylePriority.UseTextAlignment = false;
            this.xrCell4_4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.xrCell4_4.Weight = 0.288271240961905D;
            this.xrCell4_4.WordWrap = false;
            // 
            // xrTableCell2
            // 
            this.xrTableCell2.CanGrow = false;
            this.xrTableCell2.Dpi = 254F;
            this.xrTableCell2.Name = "xrTableCell2";
            this.xrTableCell2.Weight = 0.0909686119618146D;
            // 
            // xrCell4_5
            // 
            this.xrCell4_5.CanGrow = false;
            this.xrCell4_5.Dpi = 254F;
            this.xrCell4_5.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell4_5.Name = "xrCell4_5";
            this.xrCell4_5.StylePriority.UseFont = false;
            this.xrCell4_5.Weight = 0.288271251453006D;
            this.xrCell4_5.WordWrap = false;
            // 
            // xrCell4_6
            // 
            this.xrCell4_6.CanGrow = false;
            this.xrCell4_6.Dpi = 254F;
            this.xrCell4_6.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell4_6.Name = "xrCell4_6";
            this.xrCell4_6.StylePriority.UseFont = false;
            this.xrCell4_6.StylePriority.UseTextAlignment = false;
            this.xrCell4_6.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.xrCell4_6.Weight = 0.28827125145300597D;
            this.xrCell4_6.WordWrap = false;
            // 
            // xrTableCell6
            // 
            this.xrTableCell6.CanGrow = false;
            this.xrTableCell6.Dpi = 254F;
            this.xrTableCell6.Name = "xrTableCell6";
            this.xrTableCell6.Weight = 0.09096860860634128D;
            // 
            // xrCell4_7
            // 
            this.xrCell4_7.CanGrow = false;
            this.xrCell4_7.Dpi = 254F;
            this.xrCell4_7.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell4_7.Name = "xrCell4_7";
            this.xrCell4_7.StylePriority.UseFont = false;
            this.xrCell4_7.Weight = 0.2882712514078029D;
            this.xrCell4_7.WordWrap = false;
            // 
            // xrCell4_8
            // 
            this.xrCell4_8.CanGrow = false;
            this.xrCell4_8.Dpi = 254F;
            this.xrCell4_8.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell4_8.Name = "xrCell4_8";
            this.xrCell4_8.StylePriority.UseFont = false;
            this.xrCell4_8.StylePriority.UseTextAlignment = false;
            this.xrCell4_8.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.xrCell4_8.Weight = 0.288271238788977D;
            this.xrCell4_8.WordWrap = false;
            // 
            // xrTableCell8
            // 
            this.xrTableCell8.CanGrow = false;
            this.xrTableCell8.Dpi = 254F;
            this.xrTableCell8.Name = "xrTableCell8";
            this.xrTableCell8.Weight = 0.09096860869674774D;
            // 
            // xrCell4_9
            // 
            this.xrCell4_9.CanGrow = false;
            this.xrCell4_9.Dpi = 254F;
            this.xrCell4_9.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell4_9.Name = "xrCell4_9";
            this.xrCell4_9.StylePriority.UseFont = false;
            this.xrCell4_9.Weight = 0.28827123743944194D;
            this.xrCell4_9.WordWrap = false;
            // 
            // xrCell4_10
            // 
            this.xrCell4_10.CanGrow = false;
            this.xrCell4_10.Dpi = 254F;
            this.xrCell4_10.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell4_10.Name = "xrCell4_10";
            this.xrCell4_10.StylePriority.UseFont = false;
            this.xrCell4_10.StylePriority.UseTextAlignment = false;
            this.xrCell4_10.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
            this.xrCell4_10.Weight = 0.28827160337892005D;
            this.xrCell4_10.WordWrap = false;
            // 
            // xrTableRow6
            // 
            this.xrTableRow6.Cells.AddRange(new DevExpress.XtraReports.UI.XRTableCell[] {
            this.deFaultSizeCell,
            this.deFaultSizeCell2,
            this.xrTableCell30,
            this.xrTableCell31,
            this.xrTableCell32,
            this.xrTableCell33,
            this.xrTableCell34,
            this.xrTableCell35,
            this.xrTableCell36});
            this.xrTableRow6.Dpi = 254F;
            this.xrTableRow6.Name = "xrTableRow6";
            this.xrTableRow6.Weight = 0.17170283418263296D;
            // 
            // deFaultSizeCell
            // 
            this.deFaultSizeCell.CanGrow = false;
            this.deFaultSizeCell.Dpi = 254F;
            this.deFaultSizeCell.Name = "deFaultSizeCell";
            this.deFaultSizeCell.Weight = 0.5765425134849158D;
            // 
            // deFaultSizeCell2
            // 
            this.deFaultSizeCell2.CanGrow = false;
            this.deFaultSizeCell2.Dpi = 254F;
            this.deFaultSizeCell2.Name = "deFaultSizeCell2";
            this.deFaultSizeCell2.Weight = 0.09096861022654411D;
            // 
            // xrTableCell30
            // 
            this.xrTableCell30.CanGrow = false;
            this.xrTableCell30.Dpi = 254F;
            this.xrTableCell30.Name = "xrTableCell30";
            this.xrTableCell30.Weight = 0.5765424882332228D;
            // 
            // xrTableCell31
            // 
            this.xrTableCell31.CanGrow = false;
            this.xrTableCell31.Dpi = 254F;
            this.xrTableCell31.Name = "xrTableCell31";
            this.xrTableCell31.Weight = 0.0909686119618146D;
            // 
            // xrTableCell32
            // 
            this.xrTableCell32.CanGrow = false;
            this.xrTableCell32.Dpi = 254F;
            this.xrTableCell32.Name = "xrTableCell32";
            this.xrTableCell32.Weight = 0.5765425029060119D;
            // 
            // xrTableCell33
            // 
            this.xrTableCell33.CanGrow = false;
            this.xrTableCell33.Dpi = 254F;
            this.xrTableCell33.Name = "xrTableCell33";
            this.xrTableCell33.Weight = 0.09096862122516713D;
            // 
            // xrTableCell34
            // 
            this.xrTableCell34.CanGrow = false;
            this.xrTableCell34.Dpi = 254F;
            this.xrTableCell34.Name = "xrTableCell34";
            this.xrTableCell34.Weight = 0.5765424775779541D;
            // 
            // xrTableCell35
            // 
            this.xrTableCell35.CanGrow = false;
            this.xrTableCell35.Dpi = 254F;
            this.xrTableCell35.Name = "xrTableCell35";
            this.xrTableCell35.Weight = 0.09096860869674774D;
            // 
            // xrTableCell36
            // 
            this.xrTableCell36.CanGrow = false;
            this.xrTableCell36.Dpi = 254F;
            this.xrTableCell36.Name = "xrTableCell36";
            this.xrTableCell36.Weight = 0.5765428408183619D;
            // 
            // TopMargin
            // 
            this.TopMargin.Dpi = 254F;
            this.TopMargin.HeightF = 150F;
            this.TopMargin.Name = "TopMargin";
            this.TopMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.TopMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // BottomMargin
            // 
            this.BottomMargin.Dpi = 254F;
            this.BottomMargin.HeightF = 0F;
            this.BottomMargin.Name = "BottomMargin";
            this.BottomMargin.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.BottomMargin.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
            // 
            // BarCodePrint_70
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail,
            this.TopMargin,
            this.BottomMargin});
            this.Dpi = 254F;
            this.Margins = new System.Drawing.Printing.Margins(64, 61, 150, 0);
            this.PageHeight = 2970;
            this.PageWidth = 2100;
            this.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
            this.Version = "15.2";
            ((System.ComponentModel.ISupportInitialize)(this.xrTable1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
     
    }
}
