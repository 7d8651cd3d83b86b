/*
 * Lays out an A4 page of barcode labels, four across, where each DataTable row becomes one band
 * row of four labels: a Code 128 barcode between up to four short text lines. The constructor
 * builds the layout from InitializeComponent, reads the label and gap widths from the spacer row
 * and picks a font from the PC setting. It then calls setDetail, which binds the table and calls
 * setViewText to bind the text lines and setResize to drop or re-widen them. Last, setDetail binds
 * the barcodes. At print time Detail_BeforePrint decides, for each row, whether a page break
 * follows it. The font, the two saved widths and this.DataSource are the state the steps share, so
 * the order of calls in the constructor matters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Xml.Linq;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting.BarCode;
using DevExpress.XtraPrinting;

namespace J3Main.BaseClasses.Report
{
  /// <summary>
  /// 일반 바코드 출력용 - A4 (페이지 사이즈 2100 * 2970 / Dpi 254)
  /// </summary>
  public class BarCodePrint_40 : DevExpress.XtraReports.UI.XtraReport
    {
        #region Declare - 변수 및 속성, 생성자

        /// <summary>
        /// Eight semicolon-separated numbers, two per text line (left slot, then right slot), for
        /// the lines in xrTableRow1, 2, 4 and 5. Each number is 0 for none, 1 name, 2 pce_bcode, 3
        /// price, 4 norm, 5 code1 or 6 maker. An empty string binds no text at all.
        /// </summary>
        private string m_sViewTextSettings = string.Empty;
        /// <summary>
        /// Width of one label column, read once from deFaultSizeCell. setResize gives it back to a
        /// lone data cell.
        /// </summary>
        private float m_defualtWidth = 0;
        /// <summary>
        /// Width of one gap between label columns, read from deFaultSizeCell2. setResize gives it
        /// back to the cell after each lone data cell.
        /// </summary>
        private float m_defualtWidth2 = 0;
        /// <summary>
        /// Band height in tenths of a millimetre (27 mm) when text settings are applied.
        /// </summary>
        private const float m_detailSize = 270f;
        /// <summary>
        /// Label rows per page; see Detail_BeforePrint.
        /// </summary>
        private const int m_iPageMaxRow = 10;

        /// <summary>
        /// Chosen once in the constructor and given to every text cell by setViewText, which
        /// replaces the 8.25-point font each cell gets in InitializeComponent.
        /// </summary>
        private System.Drawing.Font m_FontStyle;
        #endregion

        #region Constructor - 생성자
        /// <summary>
        /// _dt needs a "no" column, pce_bcode_1..4, and, per the settings, name_n, price_n, norm_n,
        /// code1_n or maker_n for n 1..4. One DataTable row is one row of four labels.
        /// </summary>
        public BarCodePrint_40(DataTable _dt, string _sViewTextSettings)
        {
            // Every later step reads or changes the cells, rows and barcodes that this call
            // creates, so it has to come first.
            InitializeComponent();
            // Captured right after InitializeComponent, before any cell is removed, so these hold
            // the designer widths. One label column has weight 0.5224 of 2.4813 across 1900, about
            // 400; one gap is about 100 (4×400 + 3×100 = 1900). setResize restores them.
            m_defualtWidth = this.deFaultSizeCell.WidthF;
            m_defualtWidth2 = this.deFaultSizeCell2.WidthF;

            m_sViewTextSettings = _sViewTextSettings;

            // Matched on the exact text of the setting, not its numeric value, so only these eight
            // strings select a size.
            string sz = GVar.ConfigPC.GetValue("일반바코드프린터_폰트크기", "8.25");
            switch (sz)
            {
                // Each case keeps the same 굴림체 face the cells get in InitializeComponent and
                // changes only the point size.
                case "5.5": m_FontStyle = new System.Drawing.Font("굴림체", 5.5f); break;
                case "6": m_FontStyle = new System.Drawing.Font("굴림체", 6f); break;
                case "6.5": m_FontStyle = new System.Drawing.Font("굴림체", 6.5f); break;
                case "7.5": m_FontStyle = new System.Drawing.Font("굴림체", 7.5f); break;
                case "7.75": m_FontStyle = new System.Drawing.Font("굴림체", 7.75f); break;
                case "8": m_FontStyle = new System.Drawing.Font("굴림체", 8f); break;
                case "8.25": m_FontStyle = new System.Drawing.Font("굴림체", 8.25f); break;
                case "8.5": m_FontStyle = new System.Drawing.Font("굴림체", 8.5f); break;
            }

            // setViewText applies m_FontStyle to every text cell, so the font must be chosen
            // before this call.
            setDetail(_dt);
            
        }
        #endregion

        #region Method - 함수        
        /// <summary>
        /// 레포트에 조회한 데이터를 세팅한다.
        /// </summary>
        /// <param name="_dt"></param>
        private void setDetail(DataTable _dt)
        {
            // Bound before setViewText, whose DataBindings refer to this.DataSource.
            this.DataSource = _dt;
            // setViewText also sets Detail.HeightF to 270 on both of its branches. That replaces
            // the 352 from InitializeComponent.
            setViewText();


            //WELNENIA 용(레벨32, or 바코드수동설정모드)
            if (GVar.Db.DbUser.Equals("welnenia999") || GVar.Db.DbUser.Equals("cytavik97"))
            {
                // Only the second user name reads the flag; for the first, it stays false and this
                // block changes nothing.
                bool m_IsSizeCheck = false;
                // bool.Parse accepts only "true" or "false" text, in any letter case and with
                // surrounding white space. Any other stored value throws FormatException here.
                if (GVar.Db.DbUser.Equals("cytavik97"))
                {
                    //cytavik97 바코드 사이즈 조정은 DB에서 설정해서 사용하도록 추가하였습니다. 2016.02.19
                    m_IsSizeCheck = bool.Parse(GVar.ConfigDB.GetValue("cytavik97바코드사이즈", "False", true));
                }

                if (m_IsSizeCheck)
                {
                    //cytavik97는 바코드의 가로위치와 넓이를 조정. 2016.02.17
                    this.xrBarCode1.LocationF = new Point(20, (int)this.xrBarCode1.LocationF.Y);
                    // Point(20, (int)Y) truncates Y, so the Y of 1.144409E-05 set in
                    // InitializeComponent becomes 0. Each barcode moves from x 0 to x 20, and its
                    // width drops from 400 to 385.
                    this.xrBarCode1.WidthF = this.xrBarCode1.WidthF - 15f;
                    // The same shift and narrowing are applied to the other three barcodes, so all
                    // four label columns stay alike.
                    this.xrBarCode2.LocationF = new Point(20, (int)this.xrBarCode2.LocationF.Y);
                    this.xrBarCode2.WidthF = this.xrBarCode2.WidthF - 15f;
                    this.xrBarCode3.LocationF = new Point(20, (int)this.xrBarCode3.LocationF.Y);
                    this.xrBarCode3.WidthF = this.xrBarCode3.WidthF - 15f;
                    this.xrBarCode4.LocationF = new Point(20, (int)this.xrBarCode4.LocationF.Y);
                    this.xrBarCode4.WidthF = this.xrBarCode4.WidthF - 15f;

                    // The odd cells are the left slot of each line. On lines with one field,
                    // setViewText has already removed them from their row.
                    this.xrCell1_1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
                    this.xrCell2_1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
                    this.xrCell3_1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
                    this.xrCell4_1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;

                    // The _3, _5 and _7 cells are the left slots of label columns 2 to 4, just as
                    // _1 is for column 1.
                    this.xrCell1_3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
                    this.xrCell2_3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
                    this.xrCell3_3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
                    this.xrCell4_3.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;

                    this.xrCell1_5.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
                    this.xrCell2_5.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
                    this.xrCell3_5.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
                    this.xrCell4_5.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;

                    this.xrCell1_7.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
                    this.xrCell2_7.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
                    this.xrCell3_7.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
                    this.xrCell4_7.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
                }
            }

            // The designer sets SuppressAndShrink, so a null pce_bcode_n prints no barcode for
            // that label.
            this.xrBarCode1.DataBindings.Add("Text", this.DataSource, "pce_bcode_1");
            // Label column n in a band reads pce_bcode_n from the same DataTable row. This matches
            // the "1" to "4" suffixes that setViewText uses for the text cells.
            this.xrBarCode2.DataBindings.Add("Text", this.DataSource, "pce_bcode_2");
            this.xrBarCode3.DataBindings.Add("Text", this.DataSource, "pce_bcode_3");
            this.xrBarCode4.DataBindings.Add("Text", this.DataSource, "pce_bcode_4");
        }

        /// <summary>
        /// 설정값에 따라 ViewText를 세팅한다.
        /// </summary>
        private void setViewText()
        {
            // With empty settings, no text cell gets a binding or a new font. The cells keep their
            // InitializeComponent text (xrCell1_3 holds "\r\n"), so only the barcodes show data.
            if (m_sViewTextSettings != string.Empty)
            {
                String[] tmpArray = m_sViewTextSettings.Split(';');

                // Split always returns at least one element, so this passes for any non-empty
                // string. Fewer than eight entries throw IndexOutOfRangeException, and non-numeric
                // entries throw FormatException.
                if (tmpArray.Length > 0)
                {
                    //왼쪽부터
                    setViewText(this.xrTableRow1, this.xrCell1_1, this.xrCell1_2, int.Parse(tmpArray[0]), int.Parse(tmpArray[1]), "1");
                    setViewText(this.xrTableRow2, this.xrCell2_1, this.xrCell2_2, int.Parse(tmpArray[2]), int.Parse(tmpArray[3]), "1");
                    // xrTableRow4 is the third text line; xrTableRow3 holds the barcodes.
                    setViewText(this.xrTableRow4, this.xrCell3_1, this.xrCell3_2, int.Parse(tmpArray[4]), int.Parse(tmpArray[5]), "1");
                    setViewText(this.xrTableRow5, this.xrCell4_1, this.xrCell4_2, int.Parse(tmpArray[6]), int.Parse(tmpArray[7]), "1");

                    // Label columns 2 to 4 reuse the same eight numbers and change only the suffix
                    // of the bound column names. So every label in a band shows the same fields in
                    // the same places.
                    setViewText(this.xrTableRow1, this.xrCell1_3, this.xrCell1_4, int.Parse(tmpArray[0]), int.Parse(tmpArray[1]), "2");
                    setViewText(this.xrTableRow2, this.xrCell2_3, this.xrCell2_4, int.Parse(tmpArray[2]), int.Parse(tmpArray[3]), "2");
                    setViewText(this.xrTableRow4, this.xrCell3_3, this.xrCell3_4, int.Parse(tmpArray[4]), int.Parse(tmpArray[5]), "2");
                    setViewText(this.xrTableRow5, this.xrCell4_3, this.xrCell4_4, int.Parse(tmpArray[6]), int.Parse(tmpArray[7]), "2");

                    setViewText(this.xrTableRow1, this.xrCell1_5, this.xrCell1_6, int.Parse(tmpArray[0]), int.Parse(tmpArray[1]), "3");
                    setViewText(this.xrTableRow2, this.xrCell2_5, this.xrCell2_6, int.Parse(tmpArray[2]), int.Parse(tmpArray[3]), "3");
                    setViewText(this.xrTableRow4, this.xrCell3_5, this.xrCell3_6, int.Parse(tmpArray[4]), int.Parse(tmpArray[5]), "3");
                    setViewText(this.xrTableRow5, this.xrCell4_5, this.xrCell4_6, int.Parse(tmpArray[6]), int.Parse(tmpArray[7]), "3");

                    setViewText(this.xrTableRow1, this.xrCell1_7, this.xrCell1_8, int.Parse(tmpArray[0]), int.Parse(tmpArray[1]), "4");
                    setViewText(this.xrTableRow2, this.xrCell2_7, this.xrCell2_8, int.Parse(tmpArray[2]), int.Parse(tmpArray[3]), "4");
                    setViewText(this.xrTableRow4, this.xrCell3_7, this.xrCell3_8, int.Parse(tmpArray[4]), int.Parse(tmpArray[5]), "4");
                    setViewText(this.xrTableRow5, this.xrCell4_7, this.xrCell4_8, int.Parse(tmpArray[6]), int.Parse(tmpArray[7]), "4");

                    // This must run after all the setViewText calls above, because those remove
                    // the left cells first. setResize then deletes lines whose pair is 0/0 and
                    // re-widens lines that show one field.
                    setResize(this.xrTableRow1, int.Parse(tmpArray[0]), int.Parse(tmpArray[1]));
                    // setResize finds the row by its Name property, so these four rows must keep
                    // the names set in InitializeComponent.
                    setResize(this.xrTableRow2, int.Parse(tmpArray[2]), int.Parse(tmpArray[3]));
                    setResize(this.xrTableRow4, int.Parse(tmpArray[4]), int.Parse(tmpArray[5]));
                    setResize(this.xrTableRow5, int.Parse(tmpArray[6]), int.Parse(tmpArray[7]));

                    // 270 tenths of a millimetre per label row: 10 rows × 270 = 2700, plus the 130
                    // top margin gives 2830, inside the 2970 page.
                    this.Detail.HeightF = m_detailSize;
                }
            }
            else
            {
                // The band is shrunk to 270 here too, so ten rows still fit on a page when no text
                // is shown.
                this.Detail.HeightF = m_detailSize;
            }
        }

        /// <summary>
        /// 필요없는 SpaceBar변경한다.
        /// </summary>
        /// <param name="_row"></param>
        /// <param name="_case"></param>
        /// <param name="_case2"></param>
        private void setResize(DevExpress.XtraReports.UI.XRTableRow _row, int _case, int _case2)
        {
            // With both values 0, the whole line goes from all four label columns, since one
            // setting pair covers the same line of every label.
            if (_case == 0 && _case2 == 0)
            {
                // Only a 0/0 pair reaches this line. setViewText returned early for that pair, so
                // the row is deleted with all eleven of its cells still in place and unbound.
                this.xrTable1.DeleteRow(_row);
            }
            else if ((_case > 0 && _case2 == 0) || (_case == 0 && _case2 > 0))
            {
                // Rows are matched by their designer Name, so a renamed row falls through every
                // branch. The data cell gets the whole label column (about 400) and its gap cell
                // (NextCell) is reset, so the single field no longer shares the column. _8 is last
                // in the row and has no gap after it.
                if (_row.Name == "xrTableRow1")
                {
                    // With _1, _3, _5 and _7 removed, row 1 holds _2, xrTableCell11, _4,
                    // xrTableCell13, _6, xrTableCell15 and _8. Here each data cell becomes about
                    // 400 and each gap about 100, for 4×400 + 3×100 = 1900.
                    this.xrCell1_2.WidthF = m_defualtWidth;
                    this.xrCell1_2.NextCell.WidthF = m_defualtWidth2;
                    this.xrCell1_4.WidthF = m_defualtWidth;
                    this.xrCell1_4.NextCell.WidthF = m_defualtWidth2;
                    this.xrCell1_6.WidthF = m_defualtWidth;
                    this.xrCell1_6.NextCell.WidthF = m_defualtWidth2;
                    this.xrCell1_8.WidthF = m_defualtWidth;
                }
                else if (_row.Name == "xrTableRow2")
                {
                    // Rows 2, 4 and 5 get the same widths on their own cells. When a line shows
                    // two fields, no branch here runs, and each of its eight text cells keeps its
                    // weight of 0.2612 of 2.4813 across 1900, about 200.
                    this.xrCell2_2.WidthF = m_defualtWidth;
                    this.xrCell2_2.NextCell.WidthF = m_defualtWidth2;
                    this.xrCell2_4.WidthF = m_defualtWidth;
                    this.xrCell2_4.NextCell.WidthF = m_defualtWidth2;
                    this.xrCell2_6.WidthF = m_defualtWidth;
                    this.xrCell2_6.NextCell.WidthF = m_defualtWidth2;
                    this.xrCell2_8.WidthF = m_defualtWidth;
                }
                else if (_row.Name == "xrTableRow4")
                {
                    this.xrCell3_2.WidthF = m_defualtWidth;
                    this.xrCell3_2.NextCell.WidthF = m_defualtWidth2;
                    this.xrCell3_4.WidthF = m_defualtWidth;
                    this.xrCell3_4.NextCell.WidthF = m_defualtWidth2;
                    this.xrCell3_6.WidthF = m_defualtWidth;
                    this.xrCell3_6.NextCell.WidthF = m_defualtWidth2;
                    this.xrCell3_8.WidthF = m_defualtWidth;
                }
                else if (_row.Name == "xrTableRow5")
                {
                    this.xrCell4_2.WidthF = m_defualtWidth;
                    this.xrCell4_2.NextCell.WidthF = m_defualtWidth2;
                    this.xrCell4_4.WidthF = m_defualtWidth;
                    this.xrCell4_4.NextCell.WidthF = m_defualtWidth2;
                    this.xrCell4_6.WidthF = m_defualtWidth;
                    this.xrCell4_6.NextCell.WidthF = m_defualtWidth2;
                    this.xrCell4_8.WidthF = m_defualtWidth;
                }
            }
        }

        /// <summary>
        /// 조회한 데이터를 각칸에 Binding한다.
        /// </summary>
        /// <param name="_row"></param>
        /// <param name="_cell">왼쪽의 제목이 설정되어있는 칸</param>
        /// <param name="_cell2">오른쪽의 데이터가 설정되어있는 칸</param>
        private void setViewText(DevExpress.XtraReports.UI.XRTableRow _row, DevExpress.XtraReports.UI.XRTableCell _cell, DevExpress.XtraReports.UI.XRTableCell _cell2, int _case, int _case2, string _BindingNum)
        {
            // The font is set even on unused lines, so every text cell follows the configured
            // size.
            _cell.Font = m_FontStyle;
            _cell2.Font = m_FontStyle;

            if (_case == 0 && _case2 == 0)
            {
                // Nothing is removed or bound for a 0/0 pair. setResize later deletes the whole
                // row, so no more work is needed here.
                return;
            }
            else if ((_case > 0 && _case2 == 0) || (_case == 0 && _case2 > 0))
            {

                // With one field, the left cell is removed and the right cell shows the value. It
                // is aligned left when the value came from the left slot and right when it came
                // from the right slot.
                _row.Cells.Remove(_cell);
                // Case holds whichever slot is non-zero, so a single field always goes into
                // _cell2, the cell that stays in the row.
                int Case = 0;
                if (_case > 0)
                {
                    Case = _case;
                    _cell2.TextAlignment = TextAlignment.TopLeft;
                }
                else
                {
                    Case = _case2;
                    _cell2.TextAlignment = TextAlignment.TopRight;
                }

                // Values outside 1..6 bind nothing. Negative values match no branch here or in
                // setResize, so the line stays in place but blank.
                switch (Case)
                {
                    // The column name is the field plus the label column, e.g. Case 3 with "2"
                    // binds "price_2".
                    case 1: _cell2.DataBindings.Add("Text", this.DataSource, "name_" + _BindingNum); break;
                    // Code 2 prints the same pce_bcode_n value that the barcode in xrTableRow3
                    // encodes, this time as plain text.
                    case 2:
                        _cell2.DataBindings.Add("Text", this.DataSource, "pce_bcode_" + _BindingNum); break;
                    case 3: _cell2.DataBindings.Add("Text", this.DataSource, "price_" + _BindingNum); break;
                    case 4: _cell2.DataBindings.Add("Text", this.DataSource, "norm_" + _BindingNum); break;
                    case 5: _cell2.DataBindings.Add("Text", this.DataSource, "code1_" + _BindingNum); break;
                    case 6: _cell2.DataBindings.Add("Text", this.DataSource, "maker_" + _BindingNum); break;
                }

            }
            else if (_case > 0 && _case2 > 0)
            {
                // With two fields, both cells stay, and the right cell keeps the TopRight
                // alignment set in InitializeComponent. A value outside 1 to 6 in one slot leaves
                // only that cell unbound, while the other cell still binds.
                switch (_case)
                {
                    case 1: _cell.DataBindings.Add("Text", this.DataSource, "name_" + _BindingNum); break;
                    case 2: _cell.DataBindings.Add("Text", this.DataSource, "pce_bcode_" + _BindingNum); break;
                    case 3: _cell.DataBindings.Add("Text", this.DataSource, "price_" + _BindingNum); break;
                    case 4: _cell.DataBindings.Add("Text", this.DataSource, "norm_" + _BindingNum); break;
                    case 5: _cell.DataBindings.Add("Text", this.DataSource, "code1_" + _BindingNum); break;
                    case 6: _cell.DataBindings.Add("Text", this.DataSource, "maker_" + _BindingNum); break;
                }

                switch (_case2)
                {
                    case 1: _cell2.DataBindings.Add("Text", this.DataSource, "name_" + _BindingNum); break;
                    case 2: _cell2.DataBindings.Add("Text", this.DataSource, "pce_bcode_" + _BindingNum); break;
                    case 3: _cell2.DataBindings.Add("Text", this.DataSource, "price_" + _BindingNum); break;
                    case 4: _cell2.DataBindings.Add("Text", this.DataSource, "norm_" + _BindingNum); break;
                    case 5: _cell2.DataBindings.Add("Text", this.DataSource, "code1_" + _BindingNum); break;
                    case 6: _cell2.DataBindings.Add("Text", this.DataSource, "maker_" + _BindingNum); break;
                }
            }
        }
        #endregion

        #region Event - 이벤트
        /// <summary>
        /// The cast to DataRowView depends on DataSource being the DataTable set in setDetail, and
        /// "no" must exist in every row. For example, a "no" of 7 leaves PageBreak at None, and a
        /// "no" of 20 breaks after that row.
        /// </summary>
        private void Detail_BeforePrint(object sender, PrintEventArgs e)
        {
            // Each band prints one row of four labels. A row whose "no" is a multiple of 10 (10,
            // 20, ...) ends the page, which gives ten label rows per page. ExceptLastEntry stops a
            // final multiple of ten from adding a blank page. The designer's AfterBand is
            // overwritten here for every row.
            if (GMod.ConvertToInt(((DataRowView)GetCurrentRow()).Row["no"].ToString()) % m_iPageMaxRow == 0)
            {
                Detail.PageBreak = DevExpress.XtraReports.UI.PageBreak.AfterBandExceptLastEntry;
            }
            else
            {
                // The same band object is reused for every row, so the break has to be reset each
                // time. Otherwise a break set on row 10 would carry on to rows 11 and later.
                Detail.PageBreak = DevExpress.XtraReports.UI.PageBreak.None;
            }
        }
        #endregion

        #region Designer generated code

        /// <summary>
        /// Never assigned in this class, so the check in Dispose does not pass and only
        /// base.Dispose does work.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraReports.UI.DetailBand Detail;
        private DevExpress.XtraReports.UI.TopMarginBand TopMargin;
        private DevExpress.XtraReports.UI.BottomMarginBand BottomMargin;
        private DevExpress.XtraReports.UI.XRTable xrTable1;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow5;
        private DevExpress.XtraReports.UI.XRTableCell xrCell4_4;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell2;
        private DevExpress.XtraReports.UI.XRTableCell xrCell4_6;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell6;
        private DevExpress.XtraReports.UI.XRTableCell xrCell4_8;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow1;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell11;
        private DevExpress.XtraReports.UI.XRTableCell xrCell1_4;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell13;
        private DevExpress.XtraReports.UI.XRTableCell xrCell1_6;
        private DevExpress.XtraReports.UI.XRTableCell xrCell1_8;
        /// <summary>
        /// Holds the four barcode cells and three gaps. It is never passed to setViewText or
        /// setResize, so the barcode row is never removed or re-widened.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow3;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell19;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell20;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell21;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell22;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell23;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell24;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell25;
        /// <summary>
        /// An empty spacer row. Its first two cells have the weights of one barcode cell and one
        /// gap, which is why the constructor reads the default widths from them.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow6;
        /// <summary>
        /// Weight 0.5224 of 2.4813 across 1900 gives about 400, the same as xrTableCell19, which
        /// holds the first barcode.
        /// </summary>
        private DevExpress.XtraReports.UI.XRTableCell deFaultSizeCell;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell30;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell31;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell32;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell33;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell34;
        private DevExpress.XtraReports.UI.XRTableCell xrCell1_7;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow2;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell49;
        private DevExpress.XtraReports.UI.XRTableCell xrCell2_4;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell52;
        private DevExpress.XtraReports.UI.XRTableCell xrCell2_6;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell55;
        private DevExpress.XtraReports.UI.XRTableCell xrCell2_8;
        private DevExpress.XtraReports.UI.XRTableRow xrTableRow4;
        private DevExpress.XtraReports.UI.XRTableCell xrCell3_1;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell63;
        private DevExpress.XtraReports.UI.XRTableCell xrCell3_4;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell66;
        private DevExpress.XtraReports.UI.XRTableCell xrCell3_6;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell69;
        private DevExpress.XtraReports.UI.XRTableCell xrCell3_7;
        private DevExpress.XtraReports.UI.XRTableCell xrCell3_8;
        private DevExpress.XtraReports.UI.XRTableCell xrCell4_1;
        private DevExpress.XtraReports.UI.XRTableCell xrCell4_7;
        private DevExpress.XtraReports.UI.XRTableCell xrCell1_3;
        private DevExpress.XtraReports.UI.XRTableCell xrCell3_3;
        private DevExpress.XtraReports.UI.XRTableCell xrCell4_3;
        private DevExpress.XtraReports.UI.XRTableCell xrCell1_5;
        private DevExpress.XtraReports.UI.XRTableCell xrCell3_5;
        private DevExpress.XtraReports.UI.XRTableCell xrCell4_5;
        private DevExpress.XtraReports.UI.XRTableCell xrTableCell5;
        /// <summary>
        /// Weight 0.1306 of 2.4813 across 1900 gives about 100, the same as each gap cell in the
        /// text rows.
        /// </summary>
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
        private DevExpress.XtraReports.UI.XRTableCell xrCell1_1;
        private DevExpress.XtraReports.UI.XRBarCode xrBarCode1;
        private DevExpress.XtraReports.UI.XRBarCode xrBarCode2;
        private DevExpress.XtraReports.UI.XRBarCode xrBarCode3;
        private DevExpress.XtraReports.UI.XRBarCode xrBarCode4;

        /// <summary>
        /// Disposes any components container and then lets XtraReport release the bands and
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a 1900 by 352 table at 254 dpi, in tenths of a millimetre. The row weights 0.1027
        /// for each text line, 0.4387 for the barcode row and 0.1277 for the spacer give heights of
        /// about 37, 158 and 46. The side margins of 90 and 85 plus the 1900-wide table come to
        /// 2075, inside the 2100 page width.
        /// </summary>
        private void InitializeComponent()
        {
            DevExpress.XtraPrinting.BarCode.Code128Generator code128Generator1 = new DevExpress.XtraPrinting.BarCode.Code128Generator();
            DevExpress.XtraPrinting.BarCode.Code128Generator code128Generator2 = new DevExpress.XtraPrinting.BarCode.Code128Generator();
            DevExpress.XtraPrinting.BarCode.Code128Generator code128Generator3 = new DevExpress.XtraPrinting.BarCode.Code128Generator();
            DevExpress.XtraPrinting.BarCode.Code128Generator code128Generator4 = new DevExpress.XtraPrinting.BarCode.Code128Generator();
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
            this.xrTableRow6 = new DevExpress.XtraReports.UI.XRTableRow();
            this.deFaultSizeCell = new DevExpress.XtraReports.UI.XRTableCell();
            this.deFaultSizeCell2 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell30 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell31 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell32 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell33 = new DevExpress.XtraReports.UI.XRTableCell();
            this.xrTableCell34 = new DevExpress.XtraReports.UI.XRTableCell();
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
            this.Detail.HeightF = 352F;
            this.Detail.Name = "Detail";
            this.Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.Detail.PageBreak = DevExpress.XtraReports.UI.PageBreak.AfterBand;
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
            this.xrTable1.SizeF = new System.Drawing.SizeF(1900F, 352F);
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
            this.xrCell1_8});
            this.xrTableRow1.Dpi = 254F;
            this.xrTableRow1.Name = "xrTableRow1";
            this.xrTableRow1.Weight = 0.10274086508344216D;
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
            this.xrCell1_1.Weight = 0.26118462739310117D;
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
            this.xrCell1_3.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell1_3.Multiline = true;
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
            this.xrCell1_4.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell1_4.Name = "xrCell1_4";
            this.xrCell1_4.StylePriority.UseFont = false;
            this.xrCell1_4.StylePriority.UseTextAlignment = false;
            this.xrCell1_4.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopRight;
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
            this.xrCell1_5.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell1_5.Name = "xrCell1_5";
            this.xrCell1_5.StylePriority.UseFont = false;
            this.xrCell1_5.Weight = 0.2611846289236466D;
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
            this.xrCell1_7.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell1_7.Name = "xrCell1_7";
            this.xrCell1_7.StylePriority.UseFont = false;
            this.xrCell1_7.Weight = 0.26118463153386634D;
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
            this.xrCell1_8.Weight = 0.2611846514606724D;
            this.xrCell1_8.WordWrap = false;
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
            this.xrCell2_8});
            this.xrTableRow2.Dpi = 254F;
            this.xrTableRow2.Name = "xrTableRow2";
            this.xrTableRow2.Weight = 0.10274087037973012D;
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
            this.xrCell2_1.Weight = 0.26118462424969546D;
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
            this.xrCell2_3.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell2_3.Name = "xrCell2_3";
            this.xrCell2_3.StylePriority.UseFont = false;
            this.xrCell2_3.Weight = 0.2611846237433913D;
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
            this.xrCell2_5.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell2_5.Name = "xrCell2_5";
            this.xrCell2_5.StylePriority.UseFont = false;
            this.xrCell2_5.Weight = 0.2611846289236465D;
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
            this.xrCell2_7.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell2_7.Name = "xrCell2_7";
            this.xrCell2_7.StylePriority.UseFont = false;
            this.xrCell2_7.Weight = 0.26118463153386634D;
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
            this.xrCell2_8.Weight = 0.2611846514606724D;
            this.xrCell2_8.WordWrap = false;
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
            this.xrTableCell25});
            this.xrTableRow3.Dpi = 254F;
            this.xrTableRow3.Name = "xrTableRow3";
            this.xrTableRow3.Weight = 0.4387312787564158D;
            // 
            // xrTableCell19
            // 
            this.xrTableCell19.CanGrow = false;
            this.xrTableCell19.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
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
            this.xrBarCode1.Font = new System.Drawing.Font("굴림체", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrBarCode1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 1.144409E-05F);
            this.xrBarCode1.Module = 5.08F;
            this.xrBarCode1.Name = "xrBarCode1";
            this.xrBarCode1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.xrBarCode1.ProcessNullValues = DevExpress.XtraReports.UI.ValueSuppressType.SuppressAndShrink;
            this.xrBarCode1.ShowText = false;
            this.xrBarCode1.SizeF = new System.Drawing.SizeF(400F, 157.5F);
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
            this.xrTableCell21.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrBarCode2});
            this.xrTableCell21.Dpi = 254F;
            this.xrTableCell21.Name = "xrTableCell21";
            this.xrTableCell21.Weight = 0.5223692773769916D;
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
            this.xrBarCode2.SizeF = new System.Drawing.SizeF(400F, 157.5F);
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
            this.xrTableCell23.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrBarCode3});
            this.xrTableCell23.Dpi = 254F;
            this.xrTableCell23.Name = "xrTableCell23";
            this.xrTableCell23.Weight = 0.52236924788389D;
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
            this.xrBarCode3.SizeF = new System.Drawing.SizeF(399.9999F, 157.5F);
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
            this.xrTableCell25.Controls.AddRange(new DevExpress.XtraReports.UI.XRControl[] {
            this.xrBarCode4});
            this.xrTableCell25.Dpi = 254F;
            this.xrTableCell25.Name = "xrTableCell25";
            this.xrTableCell25.Weight = 0.5223692829945388D;
            // 
            // xrBarCode4
            // 
            this.xrBarCode4.AutoModule = true;
            this.xrBarCode4.Dpi = 254F;
            this.xrBarCode4.Font = new System.Drawing.Font("굴림체", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrBarCode4.LocationFloat = new DevExpress.Utils.PointFloat(0.0001220703F, 1.144409E-05F);
            this.xrBarCode4.Module = 5.08F;
            this.xrBarCode4.Name = "xrBarCode4";
            this.xrBarCode4.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 254F);
            this.xrBarCode4.ProcessNullValues = DevExpress.XtraReports.UI.ValueSuppressType.SuppressAndShrink;
            this.xrBarCode4.ShowText = false;
            this.xrBarCode4.SizeF = new System.Drawing.SizeF(399.9999F, 157.5F);
            this.xrBarCode4.StylePriority.UseFont = false;
            this.xrBarCode4.StylePriority.UsePadding = false;
            code128Generator4.CharacterSet = DevExpress.XtraPrinting.BarCode.Code128Charset.CharsetAuto;
            this.xrBarCode4.Symbology = code128Generator4;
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
            this.xrCell3_8});
            this.xrTableRow4.Dpi = 254F;
            this.xrTableRow4.Name = "xrTableRow4";
            this.xrTableRow4.Weight = 0.10274086599885013D;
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
            this.xrCell3_1.Weight = 0.26118462424969546D;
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
            this.xrCell3_3.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell3_3.Name = "xrCell3_3";
            this.xrCell3_3.StylePriority.UseFont = false;
            this.xrCell3_3.Weight = 0.2611846237433913D;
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
            this.xrCell3_5.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell3_5.Name = "xrCell3_5";
            this.xrCell3_5.StylePriority.UseFont = false;
            this.xrCell3_5.Weight = 0.2611846289236465D;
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
            this.xrCell3_7.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell3_7.Name = "xrCell3_7";
            this.xrCell3_7.StylePriority.UseFont = false;
            this.xrCell3_7.Weight = 0.26118463153386634D;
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
            this.xrCell3_8.Weight = 0.2611846514606724D;
            this.xrCell3_8.WordWrap = false;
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
            this.xrCell4_8});
            this.xrTableRow5.Dpi = 254F;
            this.xrTableRow5.Name = "xrTableRow5";
            this.xrTableRow5.Weight = 0.10274086599885013D;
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
            this.xrCell4_1.Weight = 0.26118462424969546D;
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
            this.xrCell4_3.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell4_3.Name = "xrCell4_3";
            this.xrCell4_3.StylePriority.UseFont = false;
            this.xrCell4_3.Weight = 0.2611846237433913D;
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
            this.xrCell4_5.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell4_5.Name = "xrCell4_5";
            this.xrCell4_5.StylePriority.UseFont = false;
            this.xrCell4_5.Weight = 0.2611846289236465D;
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
            this.xrCell4_7.Font = new System.Drawing.Font("굴림체", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.xrCell4_7.Name = "xrCell4_7";
            this.xrCell4_7.StylePriority.UseFont = false;
            this.xrCell4_7.Weight = 0.26118463153386634D;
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
            this.xrCell4_8.Weight = 0.2611846514606724D;
            this.xrCell4_8.WordWrap = false;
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
            // BarCodePrint_40
            // 
            this.Bands.AddRange(new DevExpress.XtraReports.UI.Band[] {
            this.Detail,
            this.TopMargin,
            this.BottomMargin});
            this.Dpi = 254F;
            this.Margins = new System.Drawing.Printing.Margins(90, 85, 130, 0);
            this.PageHeight = 2970;
            this.PageWidth = 2100;
            this.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.ReportUnit = DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter;
            this.Version = "15.2";
            ((System.ComponentModel.ISupportInitialize)(this.xrTable1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        #endregion
    }
}
