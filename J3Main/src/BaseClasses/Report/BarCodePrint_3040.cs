/*
 * Lays out an A4 page of barcode labels from a DataTable, each table row filling one sheet row.
 * The constructor picks a font size from the PC configuration. setDetail then makes the table the
 * DataSource, lets setViewText turn an eight-number layout string into text bindings, removed
 * cells, new widths and deleted rows, optionally shifts the barcodes for two database users, and
 * binds the four barcodes. While printing, Detail_BeforePrint reads each row's "no" value and sets
 * the page break. Order matters: the width references are read before any row changes, and
 * DataSource is set before any binding uses it.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;

namespace J3Main.BaseClasses.Report
{
    /// <summary>
    /// One DataTable row fills one sheet row. Columns suffixed _1 to _4 feed the four labels, and
    /// "no" drives page breaks.
    /// </summary>
    public class BarCodePrint_3040 : XtraReport
    {
        /// <summary>
        /// Read only by setViewText during construction, so changing it afterwards does not rebuild
        /// the layout.
        /// </summary>
        private string m_sViewTextSettings;
        /// <summary>
        /// Taken from xrTableRow6, whose weights are 0.522 per label column and 0.131 per gap out
        /// of about 2.481. Spread over the 1900-wide table, that gives 400 and 100.
        /// </summary>
        private float m_defualtWidth, m_defualtWidth2;
        /// <summary>
        /// Height in 0.1 mm given to Detail on both paths of setViewText. It replaces the designer
        /// height of about 339.
        /// </summary>
        private const float m_detailSize = 270;
        /// <summary>
        /// Sheet rows per page, used in Detail_BeforePrint.
        /// </summary>
        private const int m_iPageMaxRow = 10;
        /// <summary>
        /// One Font instance is assigned to all 32 text cells (16 setViewText calls, two cells
        /// each), so this single value sizes every text line.
        /// </summary>
        private Font m_FontStyle;


        /// <summary>
        /// The font is chosen before setDetail because setViewText applies it to the text cells.
        /// </summary>
        public BarCodePrint_3040(DataTable _dt, string _sViewTextSettings)
        {
            // Must come first, because it creates every control that the following lines read or
            // change.
            InitializeComponent();
            // These are read before setDetail edits any row. xrTableRow6 is never changed, so its
            // first two cells keep the designer widths of one label column and one gap.
            m_defualtWidth = deFaultSizeCell.WidthF;
            m_defualtWidth2 = deFaultSizeCell2.WidthF;
            m_sViewTextSettings = _sViewTextSettings;

            // Only these eight strings match. Any other stored value leaves m_FontStyle unset.
            switch (GVar.ConfigPC.GetValue("일반바코드프린터_폰트크기", "8.25"))
            {
                // The match is on the exact stored text, so a value written as "8.0" or "8,25"
                // hits no case.
                case "5.5":
                    m_FontStyle = new Font("굴림체", 5.5f); break;

                case "6":
                    m_FontStyle = new Font("굴림체", 6f); break;

                case "6.5":
                    m_FontStyle = new Font("굴림체", 6.5f); break;

                case "7.5":
                    m_FontStyle = new Font("굴림체", 7.5f); break;

                case "7.75":
                    m_FontStyle = new Font("굴림체", 7.75f); break;

                case "8":
                    m_FontStyle = new Font("굴림체", 8f); break;

                case "8.25":
                    m_FontStyle = new Font("굴림체", 8.25f); break;

                case "8.5":
                    m_FontStyle = new Font("굴림체", 8.5f); break;
            }

            setDetail(_dt);
        }
        /// <summary>
        /// Each DataBindings.Add in setViewText and below passes DataSource as its source object,
        /// so DataSource has to be assigned before setViewText runs. The barcode shift happens
        /// after the text layout, so it sees the cells that remain.
        /// </summary>
        private void setDetail(DataTable _dt)
        {
            DataSource = _dt;
            setViewText();


            // evdeto 바코드 사이즈
            if (GVar.Db.DbUser.Equals("dranoro") || GVar.Db.DbUser.Equals("evdeto"))
            {
                bool bIs = false;

                if (GVar.Db.DbUser.Equals("evdeto"))
                {
                    // When the flag is absent, the default "False" applies and the barcodes stay
                    // where the designer put them.
                    bIs = bool.Parse(GVar.ConfigDB.GetValue("arrk97바코드사이즈", "False", true));
                }

                // bIs stays false for dranoro. bool.Parse throws on a stored value other than
                // True or False.
                if (bIs)
                {
                    // The Point cast truncates Y to an int; the designer Y is almost 0, so it
                    // becomes 0. Each barcode moves to x = 20 (2 mm) and narrows from 400 to 385.
                    xrBarCode1.LocationF = new Point(20, (int)xrBarCode1.LocationF.Y); xrBarCode1.WidthF = xrBarCode1.WidthF - 15f;
                    xrBarCode2.LocationF = new Point(20, (int)xrBarCode2.LocationF.Y); xrBarCode2.WidthF = xrBarCode2.WidthF - 15f;
                    xrBarCode3.LocationF = new Point(20, (int)xrBarCode3.LocationF.Y); xrBarCode3.WidthF = xrBarCode3.WidthF - 15f;
                    xrBarCode4.LocationF = new Point(20, (int)xrBarCode4.LocationF.Y); xrBarCode4.WidthF = xrBarCode4.WidthF - 15f;

                    // setViewText has already run by this point. In single-value rows these left
                    // cells are no longer in their rows. In two-value rows this pushes the left
                    // value against the right edge of its roughly 200-wide cell.
                    xrCell1_1.TextAlignment = TextAlignment.TopRight; xrCell2_1.TextAlignment = TextAlignment.TopRight; xrCell3_1.TextAlignment = TextAlignment.TopRight; xrCell4_1.TextAlignment = TextAlignment.TopRight;
                    xrCell1_3.TextAlignment = TextAlignment.TopRight; xrCell2_3.TextAlignment = TextAlignment.TopRight; xrCell3_3.TextAlignment = TextAlignment.TopRight; xrCell4_3.TextAlignment = TextAlignment.TopRight;
                    xrCell1_5.TextAlignment = TextAlignment.TopRight; xrCell2_5.TextAlignment = TextAlignment.TopRight; xrCell3_5.TextAlignment = TextAlignment.TopRight; xrCell4_5.TextAlignment = TextAlignment.TopRight;
                    xrCell1_7.TextAlignment = TextAlignment.TopRight; xrCell2_7.TextAlignment = TextAlignment.TopRight; xrCell3_7.TextAlignment = TextAlignment.TopRight; xrCell4_7.TextAlignment = TextAlignment.TopRight;
                }
            }

            // These are bound after setViewText. The DataTable must have pce_bcode_1 to
            // pce_bcode_4, one per label in a sheet row.
            xrBarCode1.DataBindings.Add("Text", DataSource, "pce_bcode_1");
            xrBarCode2.DataBindings.Add("Text", DataSource, "pce_bcode_2");
            xrBarCode3.DataBindings.Add("Text", DataSource, "pce_bcode_3");
            xrBarCode4.DataBindings.Add("Text", DataSource, "pce_bcode_4");
        }
        /// <summary>
        /// m_sViewTextSettings holds eight integers separated by ';'. They are left/right pairs for
        /// xrTableRow1, xrTableRow2, xrTableRow4 and xrTableRow5 in that order; xrTableRow3 carries
        /// the barcodes. Fewer than eight entries, or one that is not an integer, throws here. For
        /// example, "1;3;0;2;0;0;0;0" puts name left and price right on the first line and the code
        /// alone, right-aligned, on the second, and deletes the two lines below the barcode.
        /// </summary>
        private void setViewText()
        {
            // With an empty string the designer layout stays as it is, the 8.25 pt font and all
            // text rows, and only the detail height is set. m_FontStyle is never applied in that
            // case.
            if (m_sViewTextSettings != string.Empty)
            {
                // Split keeps empty entries, so a trailing ';' produces an empty entry that
                // int.Parse rejects. Entries after the eighth are ignored.
                string[] tempArry = m_sViewTextSettings.Split(';');

                if (tempArry.Length != 0)
                {
                    // The cell prefixes count text lines and skip the barcode row, so xrCell3_
                    // cells belong to xrTableRow4 and xrCell4_ cells belong to xrTableRow5. Each
                    // group of four calls handles one label column, and the last argument is that
                    // column's field suffix.
                    setViewText(xrTableRow1, xrCell1_1, xrCell1_2, int.Parse(tempArry[0]), int.Parse(tempArry[1]), "1");
                    setViewText(xrTableRow2, xrCell2_1, xrCell2_2, int.Parse(tempArry[2]), int.Parse(tempArry[3]), "1");
                    setViewText(xrTableRow4, xrCell3_1, xrCell3_2, int.Parse(tempArry[4]), int.Parse(tempArry[5]), "1");
                    setViewText(xrTableRow5, xrCell4_1, xrCell4_2, int.Parse(tempArry[6]), int.Parse(tempArry[7]), "1");

                    setViewText(xrTableRow1, xrCell1_3, xrCell1_4, int.Parse(tempArry[0]), int.Parse(tempArry[1]), "2");
                    setViewText(xrTableRow2, xrCell2_3, xrCell2_4, int.Parse(tempArry[2]), int.Parse(tempArry[3]), "2");
                    setViewText(xrTableRow4, xrCell3_3, xrCell3_4, int.Parse(tempArry[4]), int.Parse(tempArry[5]), "2");
                    setViewText(xrTableRow5, xrCell4_3, xrCell4_4, int.Parse(tempArry[6]), int.Parse(tempArry[7]), "2");

                    setViewText(xrTableRow1, xrCell1_5, xrCell1_6, int.Parse(tempArry[0]), int.Parse(tempArry[1]), "3");
                    setViewText(xrTableRow2, xrCell2_5, xrCell2_6, int.Parse(tempArry[2]), int.Parse(tempArry[3]), "3");
                    setViewText(xrTableRow4, xrCell3_5, xrCell3_6, int.Parse(tempArry[4]), int.Parse(tempArry[5]), "3");
                    setViewText(xrTableRow5, xrCell4_5, xrCell4_6, int.Parse(tempArry[6]), int.Parse(tempArry[7]), "3");

                    setViewText(xrTableRow1, xrCell1_7, xrCell1_8, int.Parse(tempArry[0]), int.Parse(tempArry[1]), "4");
                    setViewText(xrTableRow2, xrCell2_7, xrCell2_8, int.Parse(tempArry[2]), int.Parse(tempArry[3]), "4");
                    setViewText(xrTableRow4, xrCell3_7, xrCell3_8, int.Parse(tempArry[4]), int.Parse(tempArry[5]), "4");
                    setViewText(xrTableRow5, xrCell4_7, xrCell4_8, int.Parse(tempArry[6]), int.Parse(tempArry[7]), "4");

                    // These calls run only after all sixteen setViewText calls. By then each
                    // single-value row has lost its four left cells and holds seven cells: four
                    // values and three gaps.
                    setResize(xrTableRow1, int.Parse(tempArry[0]), int.Parse(tempArry[1])); // 상단 1
                    setResize(xrTableRow2, int.Parse(tempArry[2]), int.Parse(tempArry[3]));
                    setResize(xrTableRow4, int.Parse(tempArry[4]), int.Parse(tempArry[5]));
                    setResize(xrTableRow5, int.Parse(tempArry[6]), int.Parse(tempArry[7]));

                    // 270 × 10 rows = 2700, which fits in the 2840 left on A4 after the top margin
                    // (2970 − 130).
                    Detail.HeightF = m_detailSize;
                }
            }
            else
            {
                Detail.HeightF = m_detailSize;
            }
        }
        /// <summary>
        /// Runs after all the setViewText calls. In a one-value row the left cells are already
        /// gone, so each remaining value cell takes the full label width (m_defualtWidth, about 400
        /// of the 1900 table) and the spacer after it takes m_defualtWidth2 (about 100). That gives
        /// 4 × 400 + 3 × 100 = 1900. Rows set to 0;0 are deleted outright.
        /// </summary>
        private void setResize(XRTableRow _row, int _case, int _case2)
        {
            // A negative entry matches neither branch. For "-1;0", setViewText binds nothing and
            // this method changes nothing, so the row keeps its designer cells and widths.
            if (_case == 0 && _case2 == 0)
            {
                xrTable1.DeleteRow(_row);
            }
            else if (_case > 0 && _case2 == 0 || _case == 0 && _case2 > 0)
            {
                // Rows are matched by their designer name, so a renamed row is skipped here.
                if (_row.Name == "xrTableRow1")
                {
                    // After the left cell is removed, the NextCell of a value cell is the gap cell
                    // that follows it (xrTableCell11 here). That gap is set to 100 so the row
                    // still adds up to 1900.
                    xrCell1_2.WidthF = m_defualtWidth;
                    xrCell1_2.NextCell.WidthF = m_defualtWidth2;

                    xrCell1_4.WidthF = m_defualtWidth;
                    xrCell1_4.NextCell.WidthF = m_defualtWidth2;

                    xrCell1_6.WidthF = m_defualtWidth;
                    xrCell1_6.NextCell.WidthF = m_defualtWidth2;

                    // The last cell has no spacer after it, so only its own width is set.
                    xrCell1_8.WidthF = m_defualtWidth;
                }
                else if (_row.Name == "xrTableRow2")
                {
                    xrCell2_2.WidthF = m_defualtWidth;
                    xrCell2_2.NextCell.WidthF = m_defualtWidth2;

                    xrCell2_4.WidthF = m_defualtWidth;
                    xrCell2_4.NextCell.WidthF = m_defualtWidth2;

                    xrCell2_6.WidthF = m_defualtWidth;
                    xrCell2_6.NextCell.WidthF = m_defualtWidth2;

                    xrCell2_8.WidthF = m_defualtWidth;
                }
                else if (_row.Name == "xrTableRow4")
                {
                    xrCell3_2.WidthF = m_defualtWidth;
                    xrCell3_2.NextCell.WidthF = m_defualtWidth2;

                    xrCell3_4.WidthF = m_defualtWidth;
                    xrCell3_4.NextCell.WidthF = m_defualtWidth2;

                    xrCell3_6.WidthF = m_defualtWidth;
                    xrCell3_6.NextCell.WidthF = m_defualtWidth2;

                    xrCell3_8.WidthF = m_defualtWidth;
                }
                else if (_row.Name == "xrTableRow5")
                {
                    xrCell4_2.WidthF = m_defualtWidth;
                    xrCell4_2.NextCell.WidthF = m_defualtWidth2;

                    xrCell4_4.WidthF = m_defualtWidth;
                    xrCell4_4.NextCell.WidthF = m_defualtWidth2;

                    xrCell4_6.WidthF = m_defualtWidth;
                    xrCell4_6.NextCell.WidthF = m_defualtWidth2;

                    xrCell4_8.WidthF = m_defualtWidth;
                }
            }
        }
        /// <summary>
        /// _case picks the field for the left cell and _case2 for the right: 1 name_, 2 pce_bcode_,
        /// 3 price_, 4 norm_, 5 code1_, 6 maker_. Each is suffixed with _BindingNum, so label
        /// column n reads its own columns. Values outside 1 to 6 bind nothing.
        /// </summary>
        private void setViewText(XRTableRow _row, XRTableCell _cell, XRTableCell _cell2, int _case, int _case2, string _BindingNum)
        {
            // The font is set before the early return, so every cell passed in gets the configured
            // font.
            _cell.Font = m_FontStyle;
            _cell2.Font = m_FontStyle;

            if (_case == 0 && _case2 == 0)
            {
                return; // 변경 없이 리턴
            }

            // When only one value is set, the left cell is dropped and _cell2 shows that value. It
            // is left-aligned if it came from the left slot and right-aligned if from the right,
            // keeping its side of the label. setResize then widens it.
            if (_case > 0 && _case2 == 0 || _case == 0 && _case2 > 0)
            {
                // The left cell is removed whichever slot held the value. That leaves _cell2 as
                // the only text cell in this column for setResize to widen.
                _row.Cells.Remove(_cell);

                int iDataPoint = 0;

                // Example: "3;0" gives iDataPoint 3, TopLeft alignment and a binding to price_n.
                // "0;3" gives the same binding but TopRight alignment.
                if (_case > 0)
                {
                    iDataPoint = _case;
                    _cell2.TextAlignment = TextAlignment.TopLeft;
                }
                else
                {
                    iDataPoint = _case2;
                    // For "0;3", the price ends up right-aligned in a 400-wide cell, so its right
                    // edge lines up with the right end of the barcode in the same column.
                    _cell2.TextAlignment = TextAlignment.TopRight;
                }

                // The same 1 to 6 mapping as the two-value branch. A value above 6 leaves the cell
                // unbound, but setResize still gives it the full column width.
                switch (iDataPoint)
                {
                    case 1:

                        _cell2.DataBindings.Add("Text", DataSource, "name_" + _BindingNum);
                        break;

                    case 2:

                        _cell2.DataBindings.Add("Text", DataSource, "pce_bcode_" + _BindingNum);
                        break;

                    case 3:

                        _cell2.DataBindings.Add("Text", DataSource, "price_" + _BindingNum);
                        break;

                    case 4:

                        _cell2.DataBindings.Add("Text", DataSource, "norm_" + _BindingNum);
                        break;

                    case 5:

                        _cell2.DataBindings.Add("Text", DataSource, "code1_" + _BindingNum);
                        break;

                    case 6:

                        _cell2.DataBindings.Add("Text", DataSource, "maker_" + _BindingNum);
                        break;

                }
            }
            else if (_case > 0 && _case2 > 0)
            {
                // Both slots are set, so no cell is removed and no alignment is changed here. The
                // left cell has no alignment of its own and the right cell is TopRight, so "1;3"
                // prints the name on the left and the price on the right. The same field may be
                // picked twice: "2;2" binds pce_bcode_n to both cells.
                switch (_case)
                {
                    case 1:
                        _cell.DataBindings.Add("Text", DataSource, "name_" + _BindingNum);
                        break;

                    case 2:
                        _cell.DataBindings.Add("Text", DataSource, "pce_bcode_" + _BindingNum);
                        break;

                    case 3:
                        _cell.DataBindings.Add("Text", DataSource, "price_" + _BindingNum);
                        break;

                    case 4:
                        _cell.DataBindings.Add("Text", DataSource, "norm_" + _BindingNum);
                        break;

                    case 5:
                        _cell.DataBindings.Add("Text", DataSource, "code1_" + _BindingNum);
                        break;

                    case 6:
                        _cell.DataBindings.Add("Text", DataSource, "maker_" + _BindingNum);
                        break;
                }

                switch (_case2)
                {
                    case 1:
                        _cell2.DataBindings.Add("Text", DataSource, "name_" + _BindingNum);
                        break;

                    case 2:
                        _cell2.DataBindings.Add("Text", DataSource, "pce_bcode_" + _BindingNum);
                        break;

                    case 3:
                        _cell2.DataBindings.Add("Text", DataSource, "price_" + _BindingNum);
                        break;

                    case 4:
                        _cell2.DataBindings.Add("Text", DataSource, "norm_" + _BindingNum);
                        break;

                    case 5:
                        _cell2.DataBindings.Add("Text", DataSource, "code1_" + _BindingNum);
                        break;

                    case 6:
                        _cell2.DataBindings.Add("Text", DataSource, "maker_" + _BindingNum);
                        break;

                }
            }
        }

        /// <summary>
        /// Each Detail band prints one row of four labels. When "no" is a multiple of 10 (10, 20,
        /// …), a page break follows that row, except after the last entry. Every other row clears
        /// the break, so the designer's BeforeBandExceptFirstEntry never takes effect.
        /// </summary>
        private void Detail_BeforePrint(object sender, PrintEventArgs e)
        {
            // Because DataSource is a DataTable, GetCurrentRow yields the DataRowView of the row
            // being printed, and the DataTable must have a "no" column. Example: no = 20 gives 20
            // % 10 = 0, so a break follows that row; no = 21 gives 1, so the next row prints on
            // the same page.
            if (GMod.ConvertToInt(((DataRowView)GetCurrentRow()).Row["no"].ToString()) % m_iPageMaxRow == 0)
            {
                // The ExceptLastEntry form prevents an empty trailing page when the final row's
                // "no" is itself a multiple of 10.
                Detail.PageBreak = DevExpress.XtraReports.UI.PageBreak.AfterBandExceptLastEntry;
            }
            else
            {
                Detail.PageBreak = DevExpress.XtraReports.UI.PageBreak.None;
            }
        }

        private IContainer components = null;
        /// <summary>
        /// InitializeComponent wires its BeforePrint to Detail_BeforePrint. Its designer HeightF
        /// and PageBreak are both replaced at run time, by setViewText and by Detail_BeforePrint.
        /// </summary>
        private DetailBand Detail;
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        /// <summary>
        /// The table is 1900 wide at x = 0. With left and right margins of 90 and 85, the printable
        /// width is 2100 − 175 = 1925, so the table fits with 25 to spare.
        /// </summary>
        private XRTable xrTable1;
        private XRTableRow xrTableRow5;
        private XRTableCell xrCell4_4;
        private XRTableCell xrTableCell2;
        private XRTableCell xrCell4_6;
        private XRTableCell xrTableCell6;
        private XRTableCell xrCell4_8;
        private XRTableRow xrTableRow1;
        private XRTableCell xrTableCell11;
        private XRTableCell xrCell1_4;
        private XRTableCell xrTableCell13;
        private XRTableCell xrCell1_6;
        private XRTableCell xrCell1_8;
        /// <summary>
        /// The barcode row has four 400-wide cells, each holding one barcode, with 100-wide gaps
        /// between them. setViewText and setResize never touch this row, so it keeps all seven
        /// cells whatever the layout string says.
        /// </summary>
        private XRTableRow xrTableRow3;
        private XRTableCell xrTableCell19;
        private XRTableCell xrTableCell20;
        private XRTableCell xrTableCell21;
        private XRTableCell xrTableCell22;
        private XRTableCell xrTableCell23;
        private XRTableCell xrTableCell24;
        private XRTableCell xrTableCell25;
        /// <summary>
        /// Has the same seven weights as the barcode row and no content. That makes its first two
        /// cells a stable reference for one column width and one gap width.
        /// </summary>
        private XRTableRow xrTableRow6;
        private XRTableCell deFaultSizeCell;
        private XRTableCell xrTableCell30;
        private XRTableCell xrTableCell31;
        private XRTableCell xrTableCell32;
        private XRTableCell xrTableCell33;
        private XRTableCell xrTableCell34;
        private XRTableCell xrCell1_7;
        private XRTableRow xrTableRow2;
        private XRTableCell xrTableCell49;
        private XRTableCell xrCell2_4;
        private XRTableCell xrTableCell52;
        private XRTableCell xrCell2_6;
        private XRTableCell xrTableCell55;
        private XRTableCell xrCell2_8;
        private XRTableRow xrTableRow4;
        private XRTableCell xrCell3_1;
        private XRTableCell xrTableCell63;
        private XRTableCell xrCell3_4;
        private XRTableCell xrTableCell66;
        private XRTableCell xrCell3_6;
        private XRTableCell xrTableCell69;
        private XRTableCell xrCell3_7;
        private XRTableCell xrCell3_8;
        private XRTableCell xrCell4_1;
        private XRTableCell xrCell4_7;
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
        private XRTableCell xrCell1_1;
        /// <summary>
        /// Code 128 with the automatic character set and ShowText off. The code number appears as
        /// readable text only if a text line selects field 2. Because ProcessNullValues is
        /// SuppressAndShrink, a null pce_bcode_ value suppresses the barcode for that label.
        /// </summary>
        private XRBarCode xrBarCode1;
        private XRBarCode xrBarCode2;
        private XRBarCode xrBarCode3;
        private XRBarCode xrBarCode4;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Dpi 254 with ReportUnit TenthsOfAMillimeter means every size here is in 0.1 mm; A4 is
        /// 2100 × 2970.
        /// </summary>
        private void InitializeComponent()
        {
            DevExpress.XtraPrinting.BarCode.Code128Generator code128Generator1 = new DevExpress.XtraPrinting.BarCode.Code128Generator();
            DevExpress.XtraPrinting.BarCode.Code128Generator code128Generator2 = new DevExpress.XtraPrinting.BarCode.Code128Generator();
            DevExpress.XtraPrinting.BarCode.Code128Generator code128Generator3 = new DevExpress.XtraPrinting.BarCode.Code128Generator();
            DevExpress.XtraPrinting.BarCode.Code128Generator code128Generator4 = new DevExpress.XtraPrinting.BarCode.Code128Generator();
            this.Detail = new DetailBand();
            this.xrTable1 = new XRTable();
            this.xrTableRow1 = new XRTableRow();
            this.xrCell1_1 = new XRTableCell();
            this.xrCell1_2 = new XRTableCell();
            this.xrTableCell11 = new XRTableCell();
            this.xrCell1_3 = new XRTableCell();
            this.xrCell1_4 = new XRTableCell();
            this.xrTableCell13 = new XRTableCell();
            this.xrCell1_5 = new XRTableCell();
            this.xrCell1_6 = new XRTableCell();
            this.xrTableCell15 = new XRTableCell();
            this.xrCell1_7 = new XRTableCell();
            this.xrCell1_8 = new XRTableCell();
            this.xrTableRow2 = new XRTableRow();
            this.xrCell2_1 = new XRTableCell();
            this.xrCell2_2 = new XRTableCell();
            this.xrTableCell49 = new XRTableCell();
            this.xrCell2_3 = new XRTableCell();
            this.xrCell2_4 = new XRTableCell();
            this.xrTableCell52 = new XRTableCell();
            this.xrCell2_5 = new XRTableCell();
            this.xrCell2_6 = new XRTableCell();
            this.xrTableCell55 = new XRTableCell();
            this.xrCell2_7 = new XRTableCell();
            this.xrCell2_8 = new XRTableCell();
            this.xrTableRow3 = new XRTableRow();
            this.xrTableCell19 = new XRTableCell();
            this.xrBarCode1 = new XRBarCode();
            this.xrTableCell20 = new XRTableCell();
            this.xrTableCell21 = new XRTableCell();
            this.xrBarCode2 = new XRBarCode();
            this.xrTableCell22 = new XRTableCell();
            this.xrTableCell23 = new XRTableCell();
            this.xrBarCode3 = new XRBarCode();
            this.xrTableCell24 = new XRTableCell();
            this.xrTableCell25 = new XRTableCell();
            this.xrBarCode4 = new XRBarCode();
            this.xrTableRow4 = new XRTableRow();
            this.xrCell3_1 = new XRTableCell();
            this.xrCell3_2 = new XRTableCell();
            this.xrTableCell63 = new XRTableCell();
            this.xrCell3_3 = new XRTableCell();
            this.xrCell3_4 = new XRTableCell();
            this.xrTableCell66 = new XRTableCell();
            this.xrCell3_5 = new XRTableCell();
            this.xrCell3_6 = new XRTableCell();
            this.xrTableCell69 = new XRTableCell();
            this.xrCell3_7 = new XRTableCell();
            this.xrCell3_8 = new XRTableCell();
            this.xrTableRow5 = new XRTableRow();
            this.xrCell4_1 = new XRTableCell();
            this.xrCell4_2 = new XRTableCell();
            this.xrTableCell5 = new XRTableCell();
            this.xrCell4_3 = new XRTableCell();
            this.xrCell4_4 = new XRTableCell();
            this.xrTableCell2 = new XRTableCell();
            this.xrCell4_5 = new XRTableCell();
            this.xrCell4_6 = new XRTableCell();
            this.xrTableCell6 = new XRTableCell();
            this.xrCell4_7 = new XRTableCell();
            this.xrCell4_8 = new XRTableCell();
            this.xrTableRow6 = new XRTableRow();
            this.deFaultSizeCell = new XRTableCell();
            this.deFaultSizeCell2 = new XRTableCell();
            this.xrTableCell30 = new XRTableCell();
            this.xrTableCell31 = new XRTableCell();
            this.xrTableCell32 = new XRTableCell();
            this.xrTableCell33 = new XRTableCell();
            this.xrTableCell34 = new XRTableCell();
            this.TopMargin = new TopMarginBand();
            this.BottomMargin = new BottomMarginBand();
            ((ISupportInitialize)(this.xrTable1)).BeginInit();
            ((ISupportInitialize)(this)).BeginInit();
            // 
            // Detail
            // 
            this.Detail.Controls.AddRange(new XRControl[] {
            this.xrTable1});
            this.Detail.Dpi = 254F;
            this.Detail.DrillDownExpanded = false;
            this.Detail.HeightF = 339.1477F;
            this.Detail.Name = "Detail";
            this.Detail.Padding = new PaddingInfo(0, 0, 0, 0, 254F);
            this.Detail.PageBreak = DevExpress.XtraReports.UI.PageBreak.BeforeBandExceptFirstEntry;
            this.Detail.SnapLinePadding = new PaddingInfo(25, 25, 25, 0, 254F);
            this.Detail.StylePriority.UsePadding = false;
            this.Detail.TextAlignment = TextAlignment.TopLeft;
            this.Detail.BeforePrint += new PrintEventHandler(this.Detail_BeforePrint);
            // 
            // xrTable1
            // 
            this.xrTable1.Borders = BorderSide.None;
            this.xrTable1.Dpi = 254F;
            this.xrTable1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
            this.xrTable1.Name = "xrTable1";
            this.xrTable1.Rows.AddRange(new XRTableRow[] {
            this.xrTableRow1,
            this.xrTableRow2,
            this.xrTableRow3,
            this.xrTableRow4,
            this.xrTableRow5,
            this.xrTableRow6});
            this.xrTable1.SizeF = new SizeF(1900F, 338.3198F);
            this.xrTable1.StylePriority.UseBorders = false;
            // 
            // xrTableRow1
            // 
            this.xrTableRow1.Cells.AddRange(new XRTableCell[] {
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
            this.xrCell1_8});
            this.xrTableRow1.Dpi = 254F;
            this.xrTableRow1.Name = "xrTableRow1";
            this.xrTableRow1.Weight = 0.10274086508344216D;
            // 
            // xrCell1_1
            // 
            this.xrCell1_1.CanGrow = false;
            this.xrCell1_1.Dpi = 254F;
            this.xrCell1_1.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrCell1_1.Name = "xrCell1_1";
            this.xrCell1_1.Padding = new PaddingInfo(0, 0, 0, 0, 254F);
            this.xrCell1_1.StylePriority.UseFont = false;
            this.xrCell1_1.StylePriority.UsePadding = false;
            this.xrCell1_1.Weight = 0.26118462739310117D;
            this.xrCell1_1.WordWrap = false;
            // 
            // xrCell1_2
            // 
            this.xrCell1_2.CanGrow = false;
            this.xrCell1_2.Dpi = 254F;
            this.xrCell1_2.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrCell1_2.Name = "xrCell1_2";
            this.xrCell1_2.StylePriority.UseFont = false;
            this.xrCell1_2.StylePriority.UseTextAlignment = false;
            this.xrCell1_2.TextAlignment = TextAlignment.TopRight;
            this.xrCell1_2.Weight = 0.26118464103309585D;
            this.xrCell1_2.WordWrap = false;
            // 
            // xrTableCell11
            // 
            this.xrTableCell11.CanGrow = false;
            this.xrTableCell11.Dpi = 254F;
            this.xrTableCell11.Name = "xrTableCell11";
            this.xrTableCell11.RowSpan = 0;
            this.xrTableCell11.Weight = 0.13059231749686315D;
            // 
            // xrCell1_3
            // 
            this.xrCell1_3.CanGrow = false;
            this.xrCell1_3.Dpi = 254F;
            this.xrCell1_3.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrCell1_3.Name = "xrCell1_3";
            this.xrCell1_3.StylePriority.UseFont = false;
            this.xrCell1_3.Text = "\r\n";
            this.xrCell1_3.Weight = 0.2611846237433913D;
            this.xrCell1_3.WordWrap = false;
            // 
            // xrCell1_4
            // 
            this.xrCell1_4.CanGrow = false;
            this.xrCell1_4.Dpi = 254F;
            this.xrCell1_4.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrCell1_4.Name = "xrCell1_4";
            this.xrCell1_4.StylePriority.UseFont = false;
            this.xrCell1_4.StylePriority.UseTextAlignment = false;
            this.xrCell1_4.TextAlignment = TextAlignment.TopRight;
            this.xrCell1_4.Weight = 0.2611846337067943D;
            this.xrCell1_4.WordWrap = false;
            // 
            // xrTableCell13
            // 
            this.xrTableCell13.CanGrow = false;
            this.xrTableCell13.Dpi = 254F;
            this.xrTableCell13.Name = "xrTableCell13";
            this.xrTableCell13.RowSpan = 0;
            this.xrTableCell13.Weight = 0.13059231292272072D;
            // 
            // xrCell1_5
            // 
            this.xrCell1_5.CanGrow = false;
            this.xrCell1_5.Dpi = 254F;
            this.xrCell1_5.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrCell1_5.Name = "xrCell1_5";
            this.xrCell1_5.StylePriority.UseFont = false;
            this.xrCell1_5.Weight = 0.2611846289236466D;
            this.xrCell1_5.WordWrap = false;
            // 
            // xrCell1_6
            // 
            this.xrCell1_6.CanGrow = false;
            this.xrCell1_6.Dpi = 254F;
            this.xrCell1_6.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrCell1_6.Name = "xrCell1_6";
            this.xrCell1_6.StylePriority.UseFont = false;
            this.xrCell1_6.StylePriority.UseTextAlignment = false;
            this.xrCell1_6.TextAlignment = TextAlignment.TopRight;
            this.xrCell1_6.Weight = 0.26118461896024353D;
            this.xrCell1_6.WordWrap = false;
            // 
            // xrTableCell15
            // 
            this.xrTableCell15.CanGrow = false;
            this.xrTableCell15.Dpi = 254F;
            this.xrTableCell15.Name = "xrTableCell15";
            this.xrTableCell15.RowSpan = 0;
            this.xrTableCell15.Weight = 0.1305923122226703D;
            // 
            // xrCell1_7
            // 
            this.xrCell1_7.CanGrow = false;
            this.xrCell1_7.Dpi = 254F;
            this.xrCell1_7.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrCell1_7.Name = "xrCell1_7";
            this.xrCell1_7.StylePriority.UseFont = false;
            this.xrCell1_7.Weight = 0.26118463153386634D;
            this.xrCell1_7.WordWrap = false;
            // 
            // xrCell1_8
            // 
            this.xrCell1_8.CanGrow = false;
            this.xrCell1_8.Dpi = 254F;
            this.xrCell1_8.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrCell1_8.Name = "xrCell1_8";
            this.xrCell1_8.StylePriority.UseFont = false;
            this.xrCell1_8.StylePriority.UseTextAlignment = false;
            this.xrCell1_8.TextAlignment = TextAlignment.TopRight;
            this.xrCell1_8.Weight = 0.2611846514606724D;
            this.xrCell1_8.WordWrap = false;
            // 
            // xrTableRow2
            // 
            this.xrTableRow2.Cells.AddRange(new XRTableCell[] {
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
            this.xrCell2_8});
            this.xrTableRow2.Dpi = 254F;
            this.xrTableRow2.Name = "xrTableRow2";
            this.xrTableRow2.Weight = 0.10274087037973012D;
            // 
            // xrCell2_1
            // 
            this.xrCell2_1.CanGrow = false;
            this.xrCell2_1.Dpi = 254F;
            this.xrCell2_1.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrCell2_1.Name = "xrCell2_1";
            this.xrCell2_1.Padding = new PaddingInfo(0, 0, 0, 0, 254F);
            this.xrCell2_1.StylePriority.UseFont = false;
            this.xrCell2_1.StylePriority.UsePadding = false;
            this.xrCell2_1.Weight = 0.26118462424969546D;
            this.xrCell2_1.WordWrap = false;
            // 
            // xrCell2_2
            // 
            this.xrCell2_2.CanGrow = false;
            this.xrCell2_2.Dpi = 254F;
            this.xrCell2_2.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrCell2_2.Name = "xrCell2_2";
            this.xrCell2_2.StylePriority.UseFont = false;
            this.xrCell2_2.StylePriority.UseTextAlignment = false;
            this.xrCell2_2.TextAlignment = TextAlignment.TopRight;
            this.xrCell2_2.Weight = 0.2611846242496955D;
            this.xrCell2_2.WordWrap = false;
            // 
            // xrTableCell49
            // 
            this.xrTableCell49.CanGrow = false;
            this.xrTableCell49.Dpi = 254F;
            this.xrTableCell49.Name = "xrTableCell49";
            this.xrTableCell49.Weight = 0.13059231749686315D;
            // 
            // xrCell2_3
            // 
            this.xrCell2_3.CanGrow = false;
            this.xrCell2_3.Dpi = 254F;
            this.xrCell2_3.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrCell2_3.Name = "xrCell2_3";
            this.xrCell2_3.StylePriority.UseFont = false;
            this.xrCell2_3.Weight = 0.2611846237433913D;
            this.xrCell2_3.WordWrap = false;
            // 
            // xrCell2_4
            // 
            this.xrCell2_4.CanGrow = false;
            this.xrCell2_4.Dpi = 254F;
            this.xrCell2_4.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrCell2_4.Name = "xrCell2_4";
            this.xrCell2_4.StylePriority.UseFont = false;
            this.xrCell2_4.StylePriority.UseTextAlignment = false;
            this.xrCell2_4.TextAlignment = TextAlignment.TopRight;
            this.xrCell2_4.Weight = 0.2611846337067943D;
            this.xrCell2_4.WordWrap = false;
            // 
            // xrTableCell52
            // 
            this.xrTableCell52.CanGrow = false;
            this.xrTableCell52.Dpi = 254F;
            this.xrTableCell52.Name = "xrTableCell52";
            this.xrTableCell52.Weight = 0.13059231292272072D;
            // 
            // xrCell2_5
            // 
            this.xrCell2_5.CanGrow = false;
            this.xrCell2_5.Dpi = 254F;
            this.xrCell2_5.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrCell2_5.Name = "xrCell2_5";
            this.xrCell2_5.StylePriority.UseFont = false;
            this.xrCell2_5.Weight = 0.2611846289236465D;
            this.xrCell2_5.WordWrap = false;
            // 
            // xrCell2_6
            // 
            this.xrCell2_6.CanGrow = false;
            this.xrCell2_6.Dpi = 254F;
            this.xrCell2_6.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrCell2_6.Name = "xrCell2_6";
            this.xrCell2_6.StylePriority.UseFont = false;
            this.xrCell2_6.StylePriority.UseTextAlignment = false;
            this.xrCell2_6.TextAlignment = TextAlignment.TopRight;
            this.xrCell2_6.Weight = 0.26118463888704957D;
            this.xrCell2_6.WordWrap = false;
            // 
            // xrTableCell55
            // 
            this.xrTableCell55.CanGrow = false;
            this.xrTableCell55.Dpi = 254F;
            this.xrTableCell55.Name = "xrTableCell55";
            this.xrTableCell55.Weight = 0.1305923122226703D;
            // 
            // xrCell2_7
            // 
            this.xrCell2_7.CanGrow = false;
            this.xrCell2_7.Dpi = 254F;
            this.xrCell2_7.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrCell2_7.Name = "xrCell2_7";
            this.xrCell2_7.StylePriority.UseFont = false;
            this.xrCell2_7.Weight = 0.26118463153386634D;
            this.xrCell2_7.WordWrap = false;
            // 
            // xrCell2_8
            // 
            this.xrCell2_8.CanGrow = false;
            this.xrCell2_8.Dpi = 254F;
            this.xrCell2_8.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrCell2_8.Name = "xrCell2_8";
            this.xrCell2_8.StylePriority.UseFont = false;
            this.xrCell2_8.StylePriority.UseTextAlignment = false;
            this.xrCell2_8.TextAlignment = TextAlignment.TopRight;
            this.xrCell2_8.Weight = 0.2611846514606724D;
            this.xrCell2_8.WordWrap = false;
            // 
            // xrTableRow3
            // 
            this.xrTableRow3.Cells.AddRange(new XRTableCell[] {
            this.xrTableCell19,
            this.xrTableCell20,
            this.xrTableCell21,
            this.xrTableCell22,
            this.xrTableCell23,
            this.xrTableCell24,
            this.xrTableCell25});
            this.xrTableRow3.Dpi = 254F;
            this.xrTableRow3.Name = "xrTableRow3";
            this.xrTableRow3.Weight = 0.4387312787564158D;
            // 
            // xrTableCell19
            // 
            this.xrTableCell19.CanGrow = false;
            this.xrTableCell19.Controls.AddRange(new XRControl[] {
            this.xrBarCode1});
            this.xrTableCell19.Dpi = 254F;
            this.xrTableCell19.Name = "xrTableCell19";
            this.xrTableCell19.Weight = 0.5223692484993909D;
            // 
            // xrBarCode1
            // 
            this.xrBarCode1.AutoModule = true;
            this.xrBarCode1.BorderWidth = 1F;
            this.xrBarCode1.Dpi = 254F;
            this.xrBarCode1.Font = new Font("굴림체", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrBarCode1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1.144409E-05F);
            this.xrBarCode1.Module = 5.08F;
            this.xrBarCode1.Name = "xrBarCode1";
            this.xrBarCode1.Padding = new PaddingInfo(0, 0, 0, 0, 254F);
            this.xrBarCode1.ProcessNullValues = ValueSuppressType.SuppressAndShrink;
            this.xrBarCode1.ShowText = false;
            this.xrBarCode1.SizeF = new SizeF(400F, 157.5F);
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
            this.xrTableCell20.Weight = 0.13059231749686315D;
            // 
            // xrTableCell21
            // 
            this.xrTableCell21.CanGrow = false;
            this.xrTableCell21.Controls.AddRange(new XRControl[] {
            this.xrBarCode2});
            this.xrTableCell21.Dpi = 254F;
            this.xrTableCell21.Name = "xrTableCell21";
            this.xrTableCell21.Weight = 0.5223692773769916D;
            // 
            // xrBarCode2
            // 
            this.xrBarCode2.AnchorHorizontal = HorizontalAnchorStyles.Left;
            this.xrBarCode2.AutoModule = true;
            this.xrBarCode2.Dpi = 254F;
            this.xrBarCode2.Font = new Font("굴림체", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrBarCode2.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1.144409E-05F);
            this.xrBarCode2.Module = 5.08F;
            this.xrBarCode2.Name = "xrBarCode2";
            this.xrBarCode2.Padding = new PaddingInfo(0, 0, 0, 0, 254F);
            this.xrBarCode2.ProcessNullValues = ValueSuppressType.SuppressAndShrink;
            this.xrBarCode2.ShowText = false;
            this.xrBarCode2.SizeF = new SizeF(400F, 157.5F);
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
            this.xrTableCell22.Weight = 0.13059231292272072D;
            // 
            // xrTableCell23
            // 
            this.xrTableCell23.CanGrow = false;
            this.xrTableCell23.Controls.AddRange(new XRControl[] {
            this.xrBarCode3});
            this.xrTableCell23.Dpi = 254F;
            this.xrTableCell23.Name = "xrTableCell23";
            this.xrTableCell23.Weight = 0.52236924788389D;
            // 
            // xrBarCode3
            // 
            this.xrBarCode3.AutoModule = true;
            this.xrBarCode3.Dpi = 254F;
            this.xrBarCode3.Font = new Font("굴림체", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrBarCode3.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1.144409E-05F);
            this.xrBarCode3.Module = 5.08F;
            this.xrBarCode3.Name = "xrBarCode3";
            this.xrBarCode3.Padding = new PaddingInfo(0, 0, 0, 0, 254F);
            this.xrBarCode3.ProcessNullValues = ValueSuppressType.SuppressAndShrink;
            this.xrBarCode3.ShowText = false;
            this.xrBarCode3.SizeF = new SizeF(399.9999F, 157.5F);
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
            this.xrTableCell24.Weight = 0.1305923122226703D;
            // 
            // xrTableCell25
            // 
            this.xrTableCell25.CanGrow = false;
            this.xrTableCell25.Controls.AddRange(new XRControl[] {
            this.xrBarCode4});
            this.xrTableCell25.Dpi = 254F;
            this.xrTableCell25.Name = "xrTableCell25";
            this.xrTableCell25.Weight = 0.5223692829945388D;
            // 
            // xrBarCode4
            // 
            this.xrBarCode4.AutoModule = true;
            this.xrBarCode4.Dpi = 254F;
            this.xrBarCode4.Font = new Font("굴림체", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrBarCode4.LocationFloat = new DevExpress.Utils.PointFloat(0.0001220703F, 1.144409E-05F);
            this.xrBarCode4.Module = 5.08F;
            this.xrBarCode4.Name = "xrBarCode4";
            this.xrBarCode4.Padding = new PaddingInfo(0, 0, 0, 0, 254F);
            this.xrBarCode4.ProcessNullValues = ValueSuppressType.SuppressAndShrink;
            this.xrBarCode4.ShowText = false;
            this.xrBarCode4.SizeF = new SizeF(399.9999F, 157.5F);
            this.xrBarCode4.StylePriority.UseFont = false;
            this.xrBarCode4.StylePriority.UsePadding = false;
            code128Generator4.CharacterSet = DevExpress.XtraPrinting.BarCode.Code128Charset.CharsetAuto;
            this.xrBarCode4.Symbology = code128Generator4;
            // 
            // xrTableRow4
            // 
            this.xrTableRow4.Cells.AddRange(new XRTableCell[] {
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
            this.xrCell3_8});
            this.xrTableRow4.Dpi = 254F;
            this.xrTableRow4.Name = "xrTableRow4";
            this.xrTableRow4.Weight = 0.10274086599885013D;
            // 
            // xrCell3_1
            // 
            this.xrCell3_1.CanGrow = false;
            this.xrCell3_1.Dpi = 254F;
            this.xrCell3_1.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrCell3_1.Name = "xrCell3_1";
            this.xrCell3_1.Padding = new PaddingInfo(0, 0, 0, 3, 254F);
            this.xrCell3_1.StylePriority.UseFont = false;
            this.xrCell3_1.StylePriority.UsePadding = false;
            this.xrCell3_1.Weight = 0.26118462424969546D;
            this.xrCell3_1.WordWrap = false;
            // 
            // xrCell3_2
            // 
            this.xrCell3_2.CanGrow = false;
            this.xrCell3_2.Dpi = 254F;
            this.xrCell3_2.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrCell3_2.Name = "xrCell3_2";
            this.xrCell3_2.StylePriority.UseFont = false;
            this.xrCell3_2.StylePriority.UseTextAlignment = false;
            this.xrCell3_2.TextAlignment = TextAlignment.TopRight;
            this.xrCell3_2.Weight = 0.2611846242496955D;
            this.xrCell3_2.WordWrap = false;
            // 
            // xrTableCell63
            // 
            this.xrTableCell63.CanGrow = false;
            this.xrTableCell63.Dpi = 254F;
            this.xrTableCell63.Name = "xrTableCell63";
            this.xrTableCell63.Weight = 0.13059231749686315D;
            // 
            // xrCell3_3
            // 
            this.xrCell3_3.CanGrow = false;
            this.xrCell3_3.Dpi = 254F;
            this.xrCell3_3.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrCell3_3.Name = "xrCell3_3";
            this.xrCell3_3.StylePriority.UseFont = false;
            this.xrCell3_3.Weight = 0.2611846237433913D;
            this.xrCell3_3.WordWrap = false;
            // 
            // xrCell3_4
            // 
            this.xrCell3_4.CanGrow = false;
            this.xrCell3_4.Dpi = 254F;
            this.xrCell3_4.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrCell3_4.Name = "xrCell3_4";
            this.xrCell3_4.StylePriority.UseFont = false;
            this.xrCell3_4.StylePriority.UseTextAlignment = false;
            this.xrCell3_4.TextAlignment = TextAlignment.TopRight;
            this.xrCell3_4.Weight = 0.2611846337067943D;
            this.xrCell3_4.WordWrap = false;
            // 
            // xrTableCell66
            // 
            this.xrTableCell66.CanGrow = false;
            this.xrTableCell66.Dpi = 254F;
            this.xrTableCell66.Name = "xrTableCell66";
            this.xrTableCell66.Weight = 0.13059231292272072D;
            // 
            // xrCell3_5
            // 
            this.xrCell3_5.CanGrow = false;
            this.xrCell3_5.Dpi = 254F;
            this.xrCell3_5.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrCell3_5.Name = "xrCell3_5";
            this.xrCell3_5.StylePriority.UseFont = false;
            this.xrCell3_5.Weight = 0.2611846289236465D;
            this.xrCell3_5.WordWrap = false;
            // 
            // xrCell3_6
            // 
            this.xrCell3_6.CanGrow = false;
            this.xrCell3_6.Dpi = 254F;
            this.xrCell3_6.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrCell3_6.Name = "xrCell3_6";
            this.xrCell3_6.StylePriority.UseFont = false;
            this.xrCell3_6.StylePriority.UseTextAlignment = false;
            this.xrCell3_6.TextAlignment = TextAlignment.TopRight;
            this.xrCell3_6.Weight = 0.26118463888704957D;
            this.xrCell3_6.WordWrap = false;
            // 
            // xrTableCell69
            // 
            this.xrTableCell69.CanGrow = false;
            this.xrTableCell69.Dpi = 254F;
            this.xrTableCell69.Name = "xrTableCell69";
            this.xrTableCell69.Weight = 0.1305923122226703D;
            // 
            // xrCell3_7
            // 
            this.xrCell3_7.CanGrow = false;
            this.xrCell3_7.Dpi = 254F;
            this.xrCell3_7.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrCell3_7.Name = "xrCell3_7";
            this.xrCell3_7.StylePriority.UseFont = false;
            this.xrCell3_7.Weight = 0.26118463153386634D;
            this.xrCell3_7.WordWrap = false;
            // 
            // xrCell3_8
            // 
            this.xrCell3_8.CanGrow = false;
            this.xrCell3_8.Dpi = 254F;
            this.xrCell3_8.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrCell3_8.Name = "xrCell3_8";
            this.xrCell3_8.StylePriority.UseFont = false;
            this.xrCell3_8.StylePriority.UseTextAlignment = false;
            this.xrCell3_8.TextAlignment = TextAlignment.TopRight;
            this.xrCell3_8.Weight = 0.2611846514606724D;
            this.xrCell3_8.WordWrap = false;
            // 
            // xrTableRow5
            // 
            this.xrTableRow5.Cells.AddRange(new XRTableCell[] {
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
            this.xrCell4_8});
            this.xrTableRow5.Dpi = 254F;
            this.xrTableRow5.Name = "xrTableRow5";
            this.xrTableRow5.Weight = 0.10274086599885013D;
            // 
            // xrCell4_1
            // 
            this.xrCell4_1.CanGrow = false;
            this.xrCell4_1.Dpi = 254F;
            this.xrCell4_1.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrCell4_1.Name = "xrCell4_1";
            this.xrCell4_1.Padding = new PaddingInfo(0, 0, 0, 3, 254F);
            this.xrCell4_1.StylePriority.UseFont = false;
            this.xrCell4_1.StylePriority.UsePadding = false;
            this.xrCell4_1.Weight = 0.26118462424969546D;
            this.xrCell4_1.WordWrap = false;
            // 
            // xrCell4_2
            // 
            this.xrCell4_2.CanGrow = false;
            this.xrCell4_2.Dpi = 254F;
            this.xrCell4_2.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrCell4_2.Name = "xrCell4_2";
            this.xrCell4_2.StylePriority.UseFont = false;
            this.xrCell4_2.StylePriority.UseTextAlignment = false;
            this.xrCell4_2.TextAlignment = TextAlignment.TopRight;
            this.xrCell4_2.Weight = 0.2611846242496955D;
            this.xrCell4_2.WordWrap = false;
            // 
            // xrTableCell5
            // 
            this.xrTableCell5.CanGrow = false;
            this.xrTableCell5.Dpi = 254F;
            this.xrTableCell5.Name = "xrTableCell5";
            this.xrTableCell5.Weight = 0.13059231749686315D;
            // 
            // xrCell4_3
            // 
            this.xrCell4_3.CanGrow = false;
            this.xrCell4_3.Dpi = 254F;
            this.xrCell4_3.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrCell4_3.Name = "xrCell4_3";
            this.xrCell4_3.StylePriority.UseFont = false;
            this.xrCell4_3.Weight = 0.2611846237433913D;
            this.xrCell4_3.WordWrap = false;
            // 
            // xrCell4_4
            // 
            this.xrCell4_4.CanGrow = false;
            this.xrCell4_4.Dpi = 254F;
            this.xrCell4_4.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrCell4_4.Name = "xrCell4_4";
            this.xrCell4_4.StylePriority.UseFont = false;
            this.xrCell4_4.StylePriority.UseTextAlignment = false;
            this.xrCell4_4.TextAlignment = TextAlignment.TopRight;
            this.xrCell4_4.Weight = 0.2611846337067943D;
            this.xrCell4_4.WordWrap = false;
            // 
            // xrTableCell2
            // 
            this.xrTableCell2.CanGrow = false;
            this.xrTableCell2.Dpi = 254F;
            this.xrTableCell2.Name = "xrTableCell2";
            this.xrTableCell2.Weight = 0.13059231292272072D;
            // 
            // xrCell4_5
            // 
            this.xrCell4_5.CanGrow = false;
            this.xrCell4_5.Dpi = 254F;
            this.xrCell4_5.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrCell4_5.Name = "xrCell4_5";
            this.xrCell4_5.StylePriority.UseFont = false;
            this.xrCell4_5.Weight = 0.2611846289236465D;
            this.xrCell4_5.WordWrap = false;
            // 
            // xrCell4_6
            // 
            this.xrCell4_6.CanGrow = false;
            this.xrCell4_6.Dpi = 254F;
            this.xrCell4_6.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrCell4_6.Name = "xrCell4_6";
            this.xrCell4_6.StylePriority.UseFont = false;
            this.xrCell4_6.StylePriority.UseTextAlignment = false;
            this.xrCell4_6.TextAlignment = TextAlignment.TopRight;
            this.xrCell4_6.Weight = 0.26118463888704957D;
            this.xrCell4_6.WordWrap = false;
            // 
            // xrTableCell6
            // 
            this.xrTableCell6.CanGrow = false;
            this.xrTableCell6.Dpi = 254F;
            this.xrTableCell6.Name = "xrTableCell6";
            this.xrTableCell6.Weight = 0.1305923122226703D;
            // 
            // xrCell4_7
            // 
            this.xrCell4_7.CanGrow = false;
            this.xrCell4_7.Dpi = 254F;
            this.xrCell4_7.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrCell4_7.Name = "xrCell4_7";
            this.xrCell4_7.StylePriority.UseFont = false;
            this.xrCell4_7.Weight = 0.26118463153386634D;
            this.xrCell4_7.WordWrap = false;
            // 
            // xrCell4_8
            // 
            this.xrCell4_8.CanGrow = false;
            this.xrCell4_8.Dpi = 254F;
            this.xrCell4_8.Font = new Font("굴림체", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(129)));
            this.xrCell4_8.Name = "xrCell4_8";
            this.xrCell4_8.StylePriority.UseFont = false;
            this.xrCell4_8.StylePriority.UseTextAlignment = false;
            this.xrCell4_8.TextAlignment = TextAlignment.TopRight;
            this.xrCell4_8.Weight = 0.2611846514606724D;
            this.xrCell4_8.WordWrap = false;
            // 
            // xrTableRow6
            // 
            this.xrTableRow6.Cells.AddRange(new XRTableCell[] {
            this.deFaultSizeCell,
            this.deFaultSizeCell2,
            this.xrTableCell30,
            this.xrTableCell31,
            this.xrTableCell32,
            this.xrTableCell33,
            this.xrTableCell34});
            this.xrTableRow6.Dpi = 254F;
            this.xrTableRow6.Name = "xrTableRow6";
            this.xrTableRow6.Weight = 0.12773189392153628D;
            // 
            // deFaultSizeCell
            // 
            this.deFaultSizeCell.CanGrow = false;
            this.deFaultSizeCell.Dpi = 254F;
            this.deFaultSizeCell.Name = "deFaultSizeCell";
            this.deFaultSizeCell.Weight = 0.5223692484993909D;
            // 
            // deFaultSizeCell2
            // 
            this.deFaultSizeCell2.CanGrow = false;
            this.deFaultSizeCell2.Dpi = 254F;
            this.deFaultSizeCell2.Name = "deFaultSizeCell2";
            this.deFaultSizeCell2.Weight = 0.13059231749686315D;
            // 
            // xrTableCell30
            // 
            this.xrTableCell30.CanGrow = false;
            this.xrTableCell30.Dpi = 254F;
            this.xrTableCell30.Name = "xrTableCell30";
            this.xrTableCell30.Weight = 0.5223692773769916D;
            // 
            // xrTableCell31
            // 
            this.xrTableCell31.CanGrow = false;
            this.xrTableCell31.Dpi = 254F;
            this.xrTableCell31.Name = "xrTableCell31";
            this.xrTableCell31.Weight = 0.13059231292272072D;
            // 
            // xrTableCell32
            // 
            this.xrTableCell32.CanGrow = false;
            this.xrTableCell32.Dpi = 254F;
            this.xrTableCell32.Name = "xrTableCell32";
            this.xrTableCell32.Weight = 0.52236924788389D;
            // 
            // xrTableCell33
            // 
            this.xrTableCell33.CanGrow = false;
            this.xrTableCell33.Dpi = 254F;
            this.xrTableCell33.Name = "xrTableCell33";
            this.xrTableCell33.Weight = 0.1305923122226703D;
            // 
            // xrTableCell34
            // 
            this.xrTableCell34.CanGrow = false;
            this.xrTableCell34.Dpi = 254F;
            this.xrTableCell34.Name = "xrTableCell34";
            this.xrTableCell34.Weight = 0.5223692829945388D;
            // 
            // TopMargin
            // 
            this.TopMargin.Dpi = 254F;
            this.TopMargin.HeightF = 130F;
            this.TopMargin.Name = "TopMargin";
            this.TopMargin.Padding = new PaddingInfo(0, 0, 0, 0, 254F);
            this.TopMargin.TextAlignment = TextAlignment.TopLeft;
            // 
            // BottomMargin
            // 
            this.BottomMargin.Dpi = 254F;
            this.BottomMargin.HeightF = 0F;
            this.BottomMargin.Name = "BottomMargin";
            this.BottomMargin.Padding = new PaddingInfo(0, 0, 0, 0, 254F);
            this.BottomMargin.TextAlignment = TextAlignment.TopLeft;
            // 
            // BarCodePrint_3040
            // 
            this.Bands.AddRange(new Band[] {
            this.Detail,
            this.TopMargin,
            this.BottomMargin});
            this.Dpi = 254F;
            this.Margins = new Margins(90, 85, 130, 0);
            this.PageHeight = 2970;
            this.PageWidth = 2100;
            this.PaperKind = PaperKind.A4;
            this.ReportUnit = ReportUnit.TenthsOfAMillimeter;
            this.Version = "15.2";
            ((ISupportInitialize)(this.xrTable1)).EndInit();
            ((ISupportInitialize)(this)).EndInit();
        }
    }
}
