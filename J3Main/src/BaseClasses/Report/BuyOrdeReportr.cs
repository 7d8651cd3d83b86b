/*
 * Builds a printable order-sheet report with DevExpress XtraReports, using the order header row,
 * the item table, the supplier's office row and a dictionary of print settings. The constructor
 * copies the item table and pads it with blank rows so every page has the same number of lines.
 * ReportSettings then applies the settings: the seal image, the title, code prefixes, box and
 * piece quantity text, fonts, and removal of hidden columns. The cell sizes are recalculated, and
 * SetPageHeader fills the header labels. InitializeComponent builds the bands and controls in code
 * and hooks BeforePrint handlers on d_PicBlank, d_norm and the report itself. Settings are read by
 * key and unboxed with exact-type casts, so each stored value must already have the type the code
 * casts to.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DevExpress.XtraReports.UI;
using System.Drawing;
using MjLib;
using J3Main.Properties;
using DevExpress.XtraPrinting;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using MjLib.DB;

namespace J3Main.BaseClasses.Report
{
    public partial class BuyOrdeReportr : XtraReport
    {
        /// <summary>
        /// Working copy of the item table. It holds the padded rows while the constructor runs, and
        /// the constructor sets it to null once the page parts have been built.
        /// </summary>
        private DataTable m_dDatatable;
        /// <summary>
        /// Printable width passed in by the caller. It is stored after ReportSettings has removed
        /// columns and before SetCellSize runs.
        /// </summary>
        private double m_PrintGridWith = 0;
        /// <summary>
        /// Per-column widths indexed by fixed position: 0 name, 1 spec, 2 unit, 3 quantity, 4
        /// price, 5 amount, 6 VAT, 7 total, 8 remarks, 9 maker, 10 barcode 2. A width of zero or
        /// less hides that column, so the array needs at least 11 entries.
        /// </summary>
        private double[] m_CellWith = null;
        private float m_SumCellWith = 0;
        /// <summary>
        /// Width of the header table as loaded. It is captured after ReportSettings has run,
        /// because moving the seal also reads this table's width.
        /// </summary>
        private float m_xrTableWith = 0;
        /// <summary>
        /// Print settings keyed by name. Every key read in this class must be present, or the
        /// lookup throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, object> m_Items = null;
        private int m_iLastCellIndex = 0;

        private const int MAX_CONS_SIZE = 65;
        int m_iCountRow = 0;
        /// <summary>
        /// Number of real item lines. It is computed before padding adds blank rows.
        /// </summary>
        int m_iDetailRow = 0;

        private IContainer components;
        /// <summary>
        /// The Detail band holds the title label, the order-number label, the page info, the seal
        /// picture and d_PicBlank. InitializeComponent places the item table xrTable_D in the
        /// PageHeader band, together with both header tables.
        /// </summary>
        private DetailBand Detail;
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private PageHeaderBand PageHeader;
        private XRTable xrTable_PH1;
        private XRTableRow xrTableRow2;
        private XRTableCell ph_Title_Report;
        private XRTableRow xrTableRow1;
        private XRTableCell xrTableCell3;
        private XRTableCell ph_comp_sn;
        private XRTableRow xrTableRow3;
        private XRTableCell xrTableCell9;
        private XRTableCell ph_ceo_name;
        private XRTableRow xrTableRow4;
        private XRTableCell xrTableCell13;
        private XRTableCell xrTableCell15;
        private XRTableCell ph_addr_m;
        private XRTableRow xrTableRow5;
        private XRTableCell lblRefer;
        private XRTableCell xrTableCell19;
        private XRTableCell ph_biz_item;
        private XRTableRow xrTableRow6;
        private XRTableCell ph_mungu;
        private XRTableCell xrTableCell23;
        private XRTableCell ph_faxno;
        private XRTableCell xrTableCell27;
        private XRTableCell xrTableCell28;
        private XRTableCell xrTableCell29;
        private XRTableCell xrTableCell22;
        private XRTableCell xrTableCell30;
        private XRTableCell xrTableCell25;
        private XRLabel xrLabel2;
        private XRLabel lblMidx;
        private XRTableCell xrTableCell7;
        private XRTableCell ph_biz_status;
        private XRTableCell ph_telno1;
        /// <summary>
        /// Item table. Its first row holds the cells of each item line, and its second row holds
        /// the sum title and the total amount written in words.
        /// </summary>
        private XRTable xrTable_D;
        private XRTableRow xrTbRow;
        private XRTableCell d_no;
        private XRTableCell d_remarks;
        private XRTableRow xrTableRow7;
        private XRTableCell ph_Title_Sum;
        private XRTableCell ph_Sum_tot_amt;
        private XRPageInfo xrPageInfo1;
        private XRTableCell xrTableCell11;
        private XRLabel lbl_Title_Report;
        /// <summary>
        /// Column header table. ReportSettings removes cells from it in step with xrTable_D, so the
        /// headers stay aligned over their columns.
        /// </summary>
        private XRTable xrTable_PH2;
        private XRTableRow xrTableRow8;
        private XRTableCell ph_no;
        private XRTableCell ph_pname;
        private XRTableCell ph_unit;
        private XRTableCell ph_price;
        private XRTableCell ph_sup_amt;
        private XRTableCell ph_tot_amt;
        private XRTableCell ph_remarks;
        private XRTableCell d_pname;
        private XRTableCell d_norm;
        private XRTableCell d_unit;
        private XRTableCell d_qty;
        private XRTableCell d_price;
        private XRTableCell d_sup_amt;
        private XRTableCell d_vat;
        private XRTableCell d_tot_amt;
        private XRTableCell ph_norm;
        private XRTableCell ph_qty;
        private XRTableCell ph_vat;
        private XRTableCell ph_comp_name;
        private XRPictureBox PicSeal;
        private PageFooterBand PageFooter;
        /// <summary>
        /// Page footer sum table. Its quantity, amount, VAT, total and filler cells are removed
        /// together with the matching cells in xrTable_RF.
        /// </summary>
        private XRTable xrTable_PF;
        private XRTableRow xrTableRow10;
        private XRTableCell pf_Title_Sum;
        private XRTableCell pf_Sum_qty;
        private XRTableCell pf_Sum_sup_amt;
        private XRTableCell pf_Sum_vat;
        private XRTableCell pf_Sum_tot_amt;
        private XRTableCell pf_empty;
        private XRTableRow xrTableRow13;
        private XRTableCell pf_Title_Memo;
        private XRTableCell pf_Remarks;
        private XRTableRow xrTableRow14;
        private XRTableCell xrTableCell33;
        private XRTableCell xrTableCell34;
        private ReportFooterBand ReportFooter;
        private XRTable xrTable_RF;
        private XRTableRow xrTableRow9;
        private XRTableCell rf_Title_Sum;
        private XRTableCell rf_Sum_qty;
        private XRTableCell rf_Sum_sup_amt;
        private XRTableCell rf_Sum_vat;
        private XRTableCell rf_Sum_tot_amt;
        private XRTableCell rf_empty;
        private XRTableRow xrTableRow11;
        private XRTableCell rf_Title_Memo;
        private XRTableCell rf_Remarks;
        private XRTableRow xrTableRow12;
        private XRTableCell xrTableCell18;
        private XRTableCell xrTableCell20;
        private XRTableCell lblOrddate;
        private XRTableCell xrTableCell1;
        private XRTableRow xrTableRow15;
        private XRTableCell lblTelno;
        private XRTableCell xrTableCell5;
        private XRTableCell xrTableCell6;
        private XRTableCell xrTableCell8;
        private XRTableRow xrTableRow16;
        private XRTableCell lblDeliverydate;
        private XRTableCell xrTableCell12;
        private XRTableCell xrTableCell14;
        private XRTableCell xrTableCell16;
        private XRTableCell xrTableCell24;
        private XRTableCell xrTableCell26;
        private XRTableCell xrTableCell35;
        private XRTableCell lblComp_name;
        private XRTableCell xrTableCell31;
        private XRTableCell d_maker_name;
        private XRTableCell ph_maker_name;
        private XRTableCell ph_pcode2;
        private XRTableCell d_pcode2;
        private XRLabel rh_charge_hp_no;
        private XRLabel rh_charge_name;
        private XRPictureBox d_PicBlank;

        /// <summary>
        /// phDataSource and officeRow are cast to DataRow, and dDataSource to DataTable. The steps
        /// run in a fixed order: copy, padding, settings, sizing, header, detail, footer. Several
        /// steps depend on the ones before them.
        /// </summary>
        public BuyOrdeReportr(object phDataSource, object dDataSource, object pfDataSource, object officeRow, string hangle_tot_amt
        , double[] CellWith, double printGridWith, Dictionary<string, object> Items)
        {
            // All control fields are null until this call creates them, so it has to come before
            // any property is set.
            InitializeComponent();

            // With no item data, the report keeps only the designer layout and none of the
            // settings are applied.
            if (dDataSource == null)
            {
                MsgBox.ShowExclamation("발주서 내용이 없습니다. 다시 확인해 주세요.", ApplicationDetails.ProductName);
                // Returning here leaves every setting unapplied, and the item table is never
                // copied.
                return;
            }

            m_Items = Items;//설정값

            ////원본 Table Copy
            CopyDataTable((DataTable)dDataSource);

            // Counted before FillDetailEmpty, so this is the number of real item lines, not padded
            // rows. A last row with an empty pname is left out of the count.
            m_iDetailRow = m_dDatatable.Rows.Count;
            // Reading the last row by index means the item table must hold at least one row, or
            // this throws.
            if (m_dDatatable.Rows[m_dDatatable.Rows.Count - 1]["pname"].ToString().Equals(""))
            {
                m_iDetailRow--;
            }

            //페이지 당 그리드의 Row 수
            int iGridMaxCount = 20;
            // Lines per page. Convert.ToInt32 accepts any convertible boxed value. A value of 0
            // makes the modulo in FillDetailEmpty throw DivideByZeroException.
            iGridMaxCount = Convert.ToInt32(m_Items["발주서인쇄_상품라인수"]);

            //페이징 처리를 위해 상품내용이 비어있는 Row 추가
            FillDetailEmpty(m_dDatatable, iGridMaxCount);

            //환경설정 문서설정 문서셀너비 적용
            m_CellWith = CellWith;
            // Must run after m_CellWith is set and after padding, because it reads the widths and
            // rewrites rows. It also deletes columns before SetCellSize spreads the remaining
            // widths.
            ReportSettings();

            //출력물 가로 크기
            m_PrintGridWith = printGridWith;

            //Loaded report Xrtable 가로 크기
            m_xrTableWith = xrTable_PH1.WidthF;

            //문서셀너비 비율에 따라 셀 너비 재설정
            SetCellSize();

            //셀 높이 재설정
            SetFixedProdLine(iGridMaxCount);


            //상품명 변경
            this.d_pname.CanGrow = false;
            // Item cells do not grow and trim with an ellipsis, so a long name cannot make a row
            // taller and push lines onto the next page.
            this.d_pname.TextTrimming = StringTrimming.EllipsisCharacter;

            // The spec cell may wrap onto several lines, but since it cannot grow, anything beyond
            // the row height is trimmed with an ellipsis.
            this.d_norm.Multiline = true;
            this.d_norm.WordWrap = true;
            this.d_norm.CanGrow = false;
            this.d_norm.TextTrimming = StringTrimming.EllipsisCharacter;

            this.d_remarks.CanGrow = false;
            this.d_remarks.TextTrimming = StringTrimming.EllipsisCharacter;

            // Barcode 2 stays on one line and neither grows nor wraps, so a long code is cut at
            // the cell edge.
            this.d_pcode2.CanGrow = false;
            this.d_pcode2.WordWrap = false;

            // This sets the quantity header cell, not the detail cell. It wraps within a fixed
            // height and trims any overflow.
            this.ph_qty.CanGrow = false;
            this.ph_qty.TextTrimming = StringTrimming.EllipsisCharacter;
            this.ph_qty.WordWrap = true;

            //Page header band
            SetPageHeader(phDataSource,officeRow);

            //상품 Table Detail
            SetDetail();

            //상품 Table Footer
            
            SetPageFooter(phDataSource);

            //환경설정 단가금액인쇄 여부
            if ((bool)m_Items["발주서인쇄_단가금액인쇄"])
            {
                //총금액(한글)
                this.ph_Sum_tot_amt.Text = hangle_tot_amt;
                
            }
            ////DataSources Clear
            ////크리티컬 섹션에서 액세스 되기 때문에 Clear()를 쓰면 안됨.
            phDataSource = null;
            // Assigning null only drops this constructor's parameter references. The caller's
            // table and rows keep their contents.
            dDataSource = null;
            pfDataSource = null;
            officeRow = null;

            // Only the local parameter is reset here. The header total cell already holds the text
            // when printing of prices is enabled.
            hangle_tot_amt = string.Empty;
            

            //Clear
            m_dDatatable = null;
        }

        /// <summary>
        /// Called only from the constructor after the null check, so table is not null here.
        /// DataTable.Copy copies the schema and the rows.
        /// </summary>
        private void CopyDataTable(DataTable table)
        {
            // Adding box_pce_qty, prefixing names and padding all work on this copy, so the
            // caller's table keeps its original rows and columns.
            m_dDatatable = table.Copy();
        }

        /// <summary>
        /// Applies the print settings to both the controls and m_dDatatable. Column deletions
        /// happen here, before the widths are spread, and the sum title text is assigned only at
        /// the end.
        /// </summary>
        private void ReportSettings()
        {
            string sHtmlTemp;

            //도장인쇄
            if ((bool)m_Items["발주서인쇄_도장인쇄"] && (m_Items["발주서인쇄_도장파일경로"] != null) && (m_Items["발주서인쇄_도장파일경로"].ToString() != "")
                && File.Exists(m_Items["발주서인쇄_도장파일경로"].ToString()))
            {
                // The seal is printed only when enabled and when its path is non-empty and points
                // to an existing file.
                double tmp_No;
                // Unboxing requires the stored value to be a double, so a boxed int here throws
                // InvalidCastException. The (int) and (bool) casts on other settings follow the
                // same rule.
                tmp_No = (double)m_Items["발주서인쇄_도장사이즈"];

                // The picture box loads the seal from the configured file path.
                this.PicSeal.ImageUrl = m_Items["발주서인쇄_도장파일경로"].ToString();

                // 밀리를 픽셀로 전환
                tmp_No = PrintPreviewWindow.Mm2Pixel(tmp_No * 10);
                this.PicSeal.WidthF = (float)tmp_No;
                this.PicSeal.HeightF = (float)tmp_No;
                // The seal is square and its right edge lines up with the right edge of the header
                // table.
                this.PicSeal.LeftF = this.xrTable_PH1.WidthF - this.PicSeal.WidthF;
            }

            //발주서 타이틀
            this.lbl_Title_Report.Text = m_Items["발주서인쇄_제목텍스트"].ToString();

            //발주번호제목
            if (!(bool)m_Items["발주서인쇄_견적번호인쇄"])
                this.lblMidx.Visible = false;

            //규격인쇄
            if (!(bool)m_Items["발주서인쇄_규격인쇄"])
            {
                // Spec is removed from the detail and header tables together, so their columns
                // stay in step. A zero width at index 1 removes the same pair again further down.
                this.xrTable_D.DeleteColumn(this.d_norm);
                this.xrTable_PH2.DeleteColumn(this.ph_norm);
            }

            //코드인쇄
            if ((bool)m_Items["발주서인쇄_코드인쇄"])
            {
                // This runs over every row, padding rows included. Those rows have empty codes, so
                // the checks below leave them unchanged.
                foreach (DataRow row in m_dDatatable.Rows)
                {
                    // Setting 0 prefixes the name with pce_bcode1, and any other value uses
                    // pcode2. An empty code leaves the name as is, so padding rows are untouched.
                    if ((int)m_Items["발주서인쇄_코드설정"] == 0)
                    {
                        if (row["pce_bcode1"].ToString().Length != 0)
                            row["pname"] = row["pce_bcode1"].ToString() + " " + row["pname"];
                    }
                    else
                    {
                        if (row["pcode2"].ToString().Length != 0)
                            row["pname"] = row["pcode2"].ToString() + " " + row["pname"];
                    }
                }
            }

            //수량(박스/낱개)
            if ((bool)m_Items["발주서인쇄_수량을박스낱개로"])
            {
                // The column is added after padding, so padding rows get a null box_pce_qty.
                m_dDatatable.Columns.Add(new DataColumn("box_pce_qty", typeof(string)));

                foreach (DataRow row in m_dDatatable.Rows)
                {
                    // Padding rows are already in the table at this point and have an empty
                    // box_qty, so the first one ends the loop. Any row with an empty box_qty also
                    // stops formatting for every row after it.
                    if (row["box_qty"].ToString() == null)
                        break;

                    if (row["box_qty"].ToString() == "")
                        break;

                    //Bowl 단위가 활성화되어 있는지 확인
                    if (GVar.IsBowlUse)
                    {
                        // Display type 0 shows the breakdown only, type 2 drops the piece count
                        // when there are no loose pieces, and any other value shows the breakdown
                        // followed by the total in parentheses.
                        if ((int)m_Items["발주서인쇄_수량표시type"] == 0)
                        {
                            // The #,##0.##### format gives thousands separators and up to five
                            // decimals, so 1234.5 prints as "1,234.5". Whenever box_qty is
                            // present, bowl_qty, pce_qty and qty must all parse as numbers.
                            row["box_pce_qty"] = string.Format("{0:#,##0.#####}/{1:#,##0.#####}/{2:#,##0.#####}"
                                , double.Parse(row["box_qty"].ToString())
                                , double.Parse(row["bowl_qty"].ToString())
                                , double.Parse(row["pce_qty"].ToString()));
                        }
                        else if ((int)m_Items["발주서인쇄_수량표시type"] == 2
                            && double.Parse(row["pce_qty"].ToString()) <= 0)
                        {
                            // Type 2 applies only when pce_qty is zero or negative. Otherwise it
                            // falls through to the full format in the else branch.
                            row["box_pce_qty"] = string.Format("{0:#,##0.#####}/{1:#,##0.#####}({2:#,##0.#####})"
                                , double.Parse(row["box_qty"].ToString())
                                , double.Parse(row["bowl_qty"].ToString())
                                , double.Parse(row["qty"].ToString()));
                        }
                        else
                        {
                            // With box 3, bowl 2, pieces 5 and total 41, this prints "3/2/5(41)".
                            row["box_pce_qty"] = string.Format("{0:#,##0.#####}/{1:#,##0.#####}/{2:#,##0.#####}({3:#,##0.#####})"
                                , double.Parse(row["box_qty"].ToString())
                                , double.Parse(row["bowl_qty"].ToString())
                                , double.Parse(row["pce_qty"].ToString())
                                , double.Parse(row["qty"].ToString()));
                        }
                    }
                    else
                    {
                        // With no pack size, or one that converts to 0, there are no boxes to
                        // show, so only the total quantity is printed.
                        if (row["packqty"] == null || GMod.ConvertToInt(row["packqty"].ToString()) == 0)
                        {
                            // A pack quantity of 0 skips the box breakdown even when box_qty has a
                            // value. A total of 1500 prints as "1,500".
                            row["box_pce_qty"] = string.Format("{0:#,##0.#####}"
                                    , double.Parse(row["qty"].ToString()));
                        }
                        else if ((int)m_Items["발주서인쇄_수량표시type"] == 0)
                        {
                            // Type 0 with a pack size prints box and pieces only. Box 3 with
                            // pieces 5 prints "3/5".
                            row["box_pce_qty"] = string.Format("{0:#,##0.#####}/{1:#,##0.#####}"
                                , double.Parse(row["box_qty"].ToString())
                                , double.Parse(row["pce_qty"].ToString()));
                        }
                        else if ((int)m_Items["발주서인쇄_수량표시type"] == 2
                            && double.Parse(row["pce_qty"].ToString()) <= 0)
                        {
                            row["box_pce_qty"] = string.Format("{0:#,##0.#####}({1:#,##0.#####})"
                                , double.Parse(row["box_qty"].ToString())
                                , double.Parse(row["qty"].ToString()));
                        }
                        else
                        {
                            // For box 3, pieces 5 and total 41 this prints "3/5(41)". Type 0 drops
                            // the total, and type 2 with no loose pieces prints "3(41)".
                            row["box_pce_qty"] = string.Format("{0:#,##0.#####}/{1:#,##0.#####}({2:#,##0.#####})"
                                , double.Parse(row["box_qty"].ToString())
                                , double.Parse(row["pce_qty"].ToString())
                                , double.Parse(row["qty"].ToString()));
                        }
                    }
                }
            }

            ////문서설정 폰트설정============================================================================================
            
            xrTable_D.Font = new Font("맑은 고딕", float.Parse(m_Items["발주서인쇄_폰트크기"].ToString()), FontStyle.Regular);
            // The font size setting is parsed with float.Parse under the current culture. The same
            // size goes to the detail table, both footers and both remarks cells.
            xrTable_PF.Font = new Font("맑은 고딕", float.Parse(m_Items["발주서인쇄_폰트크기"].ToString()), FontStyle.Regular);
            xrTable_RF.Font = new Font("맑은 고딕", float.Parse(m_Items["발주서인쇄_폰트크기"].ToString()), FontStyle.Regular);
            pf_Remarks.Font = new Font("맑은 고딕", float.Parse(m_Items["발주서인쇄_폰트크기"].ToString()), FontStyle.Regular);
            rf_Remarks.Font = new Font("맑은 고딕", float.Parse(m_Items["발주서인쇄_폰트크기"].ToString()), FontStyle.Regular);

            // 합계금액, 텍스트는 별도로 지정
            pf_Title_Sum.Font = new Font("맑은 고딕", 12, FontStyle.Bold);
            // The memo title in the page footer uses a fixed 9.75 pt bold font, independent of the
            // font size setting.
            pf_Title_Memo.Font = new Font("맑은 고딕", 9.75F, FontStyle.Bold);

            sHtmlTemp = string.Empty;

            // The sum title always starts with this text. Settings 1 and 2 append a second line
            // after a CRLF.
            sHtmlTemp = "합  계  금  액";

            //부가세 설정 0:무부가세, 1:내역서금액은 부가세포함and부가세별도인쇄, 2:내역서금액은 부가세제외and부가세별도인쇄, 3:부가세별도인쇄and내역서금액은 부가세제외
            if ((int)m_Items["발주서인쇄_부가세설정"] == 1)
            {
                // Setting 1 is the only value that keeps the VAT and total columns, as the
                // deletions below show.
                sHtmlTemp += "\r\n(부가세 포함)";
            }
            else
            {
                // For every setting other than 1, the supply-amount header is relabelled. Setting
                // 2 adds a note, while 0 and 3 add nothing to the title.
                if ((int)m_Items["발주서인쇄_부가세설정"] == 2)
                {
                    sHtmlTemp += "\r\n(부가세 별도)";
                }
                // This runs for settings 0, 2 and 3, replacing the designer header text of the
                // supply-amount column.
                this.ph_sup_amt.Text = "금액";
            }

            //상품명 유무
            if (m_CellWith[0] <= 0)
            {
                // A name width of zero or less removes the name column from both tables.
                float iWith;
                // The number column's width is saved and restored, so removing the name column
                // does not change it.
                iWith = this.ph_no.WidthF;

                this.xrTable_D.DeleteColumn(this.d_pname);
                this.xrTable_PH2.DeleteColumn(this.ph_pname);

                this.ph_no.WidthF = iWith;
            }
            //규격 유무
            if (m_CellWith[1] <= 0)
            {
                // The spec pair can already be gone if spec printing was turned off above.
                this.xrTable_D.DeleteColumn(this.d_norm);
                this.xrTable_PH2.DeleteColumn(this.ph_norm);
            }
            //단위 유무
            if (m_CellWith[2] <= 0)
            {
                this.xrTable_D.DeleteColumn(this.d_unit);
                this.xrTable_PH2.DeleteColumn(this.ph_unit);
            }
            //수량 유무
            if (m_CellWith[3] <= 0)
            {
                // Hiding quantity also removes its sum cells from both footer tables, so the
                // footers stay in line with the item columns.
                this.xrTable_D.DeleteColumn(this.d_qty);
                this.xrTable_PH2.DeleteColumn(this.ph_qty);
                this.xrTable_PF.DeleteColumn(this.pf_Sum_qty);
                this.xrTable_RF.DeleteColumn(this.rf_Sum_qty);
            }
            //단가 유무
            if (m_CellWith[4] <= 0)
            {
                this.xrTable_D.DeleteColumn(this.d_price);
                this.xrTable_PH2.DeleteColumn(this.ph_price);
            }

            //금액 유무
            if (m_CellWith[5] <= 0)
            {
                // Amount hides four cells: detail, header and the sums in both footers.
                this.xrTable_D.DeleteColumn(this.d_sup_amt);
                this.xrTable_PH2.DeleteColumn(this.ph_sup_amt);
                this.xrTable_PF.DeleteColumn(this.pf_Sum_sup_amt);
                this.xrTable_RF.DeleteColumn(this.rf_Sum_sup_amt);
            }
            //부가세 유무
            if (m_CellWith[6] <= 0 || (int)m_Items["발주서인쇄_부가세설정"] != 1)
            {
                this.xrTable_D.DeleteColumn(this.d_vat);
                this.xrTable_PH2.DeleteColumn(this.ph_vat);
                this.xrTable_PF.DeleteColumn(this.pf_Sum_vat);
                this.xrTable_RF.DeleteColumn(this.rf_Sum_vat);
            }
            //총금액 유무
            if (m_CellWith[7] <= 0 || (int)m_Items["발주서인쇄_부가세설정"] != 1)
            {
                // Same rule as VAT: the total column survives only when its width is positive and
                // the setting is 1.
                this.xrTable_D.DeleteColumn(this.d_tot_amt);
                this.xrTable_PH2.DeleteColumn(this.ph_tot_amt);
                this.xrTable_PF.DeleteColumn(this.pf_Sum_tot_amt);
                this.xrTable_RF.DeleteColumn(this.rf_Sum_tot_amt);
            }
            //비고 유무
            if (m_CellWith[8] <= 0)
            {
                // Remarks hides only the detail and header cells. The footer filler cell is
                // handled together with barcode 2 below.
                this.xrTable_D.DeleteColumn(this.d_remarks);
                this.xrTable_PH2.DeleteColumn(this.ph_remarks);
            }
            //제조사 유무
            if (m_CellWith[9] <= 0)
            {
                // Maker is removed from the detail and header tables only.
                this.xrTable_D.DeleteColumn(this.d_maker_name);
                this.xrTable_PH2.DeleteColumn(this.ph_maker_name);
            }
            //바코드 2 유무
            if (m_CellWith[10] <= 0)
            {
                // Barcode 2 is removed from the detail and header tables.
                this.xrTable_D.DeleteColumn(this.d_pcode2);
                this.xrTable_PH2.DeleteColumn(this.ph_pcode2);
                
                // The footer filler cell is removed only when remarks, maker and barcode 2 are all
                // hidden.
                if (m_CellWith[9] <= 0 && m_CellWith[8] <= 0)
                {
                    // Both footer filler cells are removed together, so the page footer and report
                    // footer keep the same column count.
                    this.xrTable_PF.DeleteColumn(this.pf_empty);
                    this.xrTable_RF.DeleteColumn(this.rf_empty);
                }
            }

            // Assigned last, after every VAT branch has finished building the text.
            this.ph_Title_Sum.Text = sHtmlTemp;
        }
        /// <summary>
        /// Receives the constructor's working copy, so the rows are removed and added in place on
        /// m_dDatatable.
        /// </summary>
        private void FillDetailEmpty(object dDataSource, int PageRow)
        {
            // The caller passes m_dDatatable itself, so this assignment keeps the same table.
            m_dDatatable = (DataTable)dDataSource;
            // The table must hold at least one row, since the last row is read by index. A
            // trailing row whose seq is "0" or empty is dropped before padding, so it is never
            // counted as an item line.
            if (m_dDatatable.Rows[m_dDatatable.Rows.Count - 1]["seq"].ToString() == "0" || m_dDatatable.Rows[m_dDatatable.Rows.Count - 1]["seq"].ToString() == "")
            {
                // With 21 rows where the last has seq "0", this leaves 20, and at 20 lines per
                // page no padding follows.
                m_dDatatable.Rows.RemoveAt(m_dDatatable.Rows.Count - 1);
            }

            // Pads with blank rows up to the next multiple of PageRow, so every page has the same
            // number of lines. For example, 23 rows at 20 per page become 40. A count already on a
            // multiple, including zero, gets no padding. PageRow must be positive.
            if (m_dDatatable.Rows.Count % PageRow != 0)
            {
                // Blank rows carry no values, so the primary key and every non-null constraint are
                // dropped first; otherwise adding them would be rejected.
                m_dDatatable.PrimaryKey = null;

                // Every column is opened to nulls, not only the key columns, so blank rows can be
                // added to any schema.
                for (int i = 0; i < m_dDatatable.Columns.Count; i++)
                {
                    m_dDatatable.Columns[i].AllowDBNull = true;
                }
                // One row is added before the loop because the count is known not to be a multiple
                // at this point. With 23 rows and 20 per page, 17 rows are added to reach 40.
                DataRow tRow = m_dDatatable.NewRow();
                m_dDatatable.Rows.Add(tRow);

                while (m_dDatatable.Rows.Count % PageRow != 0)
                {
                    DataRow newRow = m_dDatatable.NewRow();
                    m_dDatatable.Rows.Add(newRow);
                }
            }
        }
        /// <summary>
        /// dataSource is the order header row. It supplies midx, orddate, comp_name, telno, faxno,
        /// deliverydate and the charge fields.
        /// </summary>
        private void SetPageHeader(object dataSource, object officeRow)
        {
            DataRow row = (DataRow)dataSource;
            // officeRow is only read when supplier info printing is on, so it may be null when
            // that option is off.
            DataRow Officerow = (DataRow)officeRow;

            // The order number is assigned whether or not its label is visible.
            this.lblMidx.Text = "No. " + row["midx"].ToString();
            // Optional labels are blanked first, so an option that is turned off prints nothing
            // instead of the designer text.
            this.lblOrddate.Text = "";
            this.lblComp_name.Text = "";
            this.lblTelno.Text = "";
            this.lblRefer.Text = "";
            this.lblDeliverydate.Text = "";

            //작성일자
            if (m_Items["발주서인쇄_일자설정"].ToString() != string.Empty)
            {
                // The date setting is inserted as a composite format item, so "yyyy-MM-dd" becomes
                // "{0:yyyy-MM-dd}". A brace inside the setting would break the format string.
                this.lblOrddate.Text = string.Format("{0:" + m_Items["발주서인쇄_일자설정"].ToString() + "}", row["orddate"]);
            }

            //거래처명
            if (row["comp_name"].ToString().Length > 12)
            {
                // Names longer than 12 characters get a smaller font and wrap. A 14-character name
                // changes only these two settings.
                this.lblComp_name.Font = new Font("맑은 고딕", 10.3F);
                this.lblComp_name.WordWrap = true;
            }
            // Names longer than 16 characters are also left-aligned with padding. A 20-character
            // name gets both this change and the one above.
            if (row["comp_name"].ToString().Length > 16)
            {
                this.lblComp_name.TextAlignment = TextAlignment.MiddleLeft;
                this.lblComp_name.Padding = 15;
            }
            this.lblComp_name.Text = row["comp_name"].ToString();

            //참조
            if ((bool)m_Items["발주서인쇄_참조인쇄"])
            {
                // The reference line is built from the settings text, not from the order row.
                this.lblRefer.Text = "참조: " + m_Items["발주서인쇄_참조텍스트"].ToString();
            }
            // The phone and fax line is always filled, even if a column is empty, so it never
            // stays blank the way the optional labels do.
            this.lblTelno.Text = "전화: " + row["telno"].ToString() + "  팩스: " +  row["faxno"].ToString();

            //추가 문구 설정(Temp)
            if ((bool)m_Items["발주서인쇄_납품예정일인쇄"])
            {
                // The delivery date uses the same date format setting as the order date.
                this.lblDeliverydate.Text = "납기희망일: " + string.Format("{0:" + m_Items["발주서인쇄_일자설정"].ToString() + "}", row["deliverydate"]);
            }

            //발주사 문구 설정
            if ((bool)m_Items["발주서인쇄_공급자정보인쇄"])
            {
                // This branch needs officeRow to be a non-null DataRow with these columns.
                // Otherwise ToString on a missing row throws.
                ph_comp_sn.Text = Officerow["comp_sn"].ToString();
                ph_comp_name.Text = Officerow["comp_name"].ToString();
                ph_ceo_name.Text = Officerow["ceo_name"].ToString();
                // When there is a detail address, the main and detail addresses print on two
                // lines; otherwise the main address alone wraps.
                if(Officerow["addr_d"].ToString() != "" && Officerow["addr_d"].ToString() != null)
                {
                    ph_addr_m.Text = Officerow["addr_m"] + "\n" + Officerow["addr_d"];
                }
                else
                {
                    this.ph_addr_m.WordWrap = true;
                    ph_addr_m.Text = Officerow["addr_m"].ToString();
                }
                ph_biz_status.Text = Officerow["biz_status"].ToString(); 
                ph_biz_item.Text = Officerow["biz_item"].ToString();
                // A business item longer than 18 characters drops to a 7 pt font so it fits its
                // cell.
                if (Officerow["biz_item"].ToString().Length > 18)
                {
                    // A 19-character business item drops to 7 pt. An 18-character item keeps the
                    // designer font.
                    this.ph_biz_item.Font = new Font("맑은 고딕", 7, FontStyle.Regular);
                }
                ph_telno1.Text = Officerow["telno1"].ToString(); 
                ph_faxno.Text = Officerow["faxno"].ToString();
            }

            //발주문구
            this.ph_mungu.Text = m_Items["발주서인쇄_발주문구"].ToString();

            //담당자
            if ((bool)m_Items["발주서인쇄_담당자인쇄"])
            {
                // Each label joins a resource string prefix with a value from the order row. When
                // the option is off, the labels keep their designer text.
                this.rh_charge_name.Text = J3Main.Properties.Resources.Str00239 + row["charge_name"].ToString();
                this.rh_charge_hp_no.Text = J3Main.Properties.Resources.Str00389 + row["charge_hp_no"].ToString();
            }
        }

        /// <summary>
        /// 보고서 화면 구성: 밴드와 코드가 쓰는 컨트롤을 만들고 이름을 붙임 (이 클래스의 디자이너 파일이 없어 코드로 작성).
        /// </summary>
        private void InitializeComponent()
        {
            this.Detail = new DetailBand() { Name = "Detail" };
            this.TopMargin = new TopMarginBand() { Name = "TopMargin" };
            this.BottomMargin = new BottomMarginBand() { Name = "BottomMargin" };
            this.PageHeader = new PageHeaderBand() { Name = "PageHeader" };
            this.xrTable_PH1 = new XRTable() { Name = "xrTable_PH1" };
            this.xrTableRow2 = new XRTableRow() { Name = "xrTableRow2" };
            this.ph_Title_Report = new XRTableCell() { Name = "ph_Title_Report" };
            this.xrTableRow1 = new XRTableRow() { Name = "xrTableRow1" };
            this.xrTableCell3 = new XRTableCell() { Name = "xrTableCell3" };
            this.ph_comp_sn = new XRTableCell() { Name = "ph_comp_sn" };
            this.xrTableRow3 = new XRTableRow() { Name = "xrTableRow3" };
            this.xrTableCell9 = new XRTableCell() { Name = "xrTableCell9" };
            this.ph_ceo_name = new XRTableCell() { Name = "ph_ceo_name" };
            this.xrTableRow4 = new XRTableRow() { Name = "xrTableRow4" };
            this.xrTableCell13 = new XRTableCell() { Name = "xrTableCell13" };
            this.xrTableCell15 = new XRTableCell() { Name = "xrTableCell15" };
            this.ph_addr_m = new XRTableCell() { Name = "ph_addr_m" };
            this.xrTableRow5 = new XRTableRow() { Name = "xrTableRow5" };
            this.lblRefer = new XRTableCell() { Name = "lblRefer" };
            this.xrTableCell19 = new XRTableCell() { Name = "xrTableCell19" };
            this.ph_biz_item = new XRTableCell() { Name = "ph_biz_item" };
            this.xrTableRow6 = new XRTableRow() { Name = "xrTableRow6" };
            this.ph_mungu = new XRTableCell() { Name = "ph_mungu" };
            this.xrTableCell23 = new XRTableCell() { Name = "xrTableCell23" };
            this.ph_faxno = new XRTableCell() { Name = "ph_faxno" };
            this.xrTableCell27 = new XRTableCell() { Name = "xrTableCell27" };
            this.xrTableCell28 = new XRTableCell() { Name = "xrTableCell28" };
            this.xrTableCell29 = new XRTableCell() { Name = "xrTableCell29" };
            this.xrTableCell22 = new XRTableCell() { Name = "xrTableCell22" };
            this.xrTableCell30 = new XRTableCell() { Name = "xrTableCell30" };
            this.xrTableCell25 = new XRTableCell() { Name = "xrTableCell25" };
            this.xrLabel2 = new XRLabel() { Name = "xrLabel2" };
            this.lblMidx = new XRLabel() { Name = "lblMidx" };
            this.xrTableCell7 = new XRTableCell() { Name = "xrTableCell7" };
            this.ph_biz_status = new XRTableCell() { Name = "ph_biz_status" };
            this.ph_telno1 = new XRTableCell() { Name = "ph_telno1" };
            this.xrTable_D = new XRTable() { Name = "xrTable_D" };
            this.xrTbRow = new XRTableRow() { Name = "xrTbRow" };
            this.d_no = new XRTableCell() { Name = "d_no" };
            this.d_remarks = new XRTableCell() { Name = "d_remarks" };
            this.xrTableRow7 = new XRTableRow() { Name = "xrTableRow7" };
            this.ph_Title_Sum = new XRTableCell() { Name = "ph_Title_Sum" };
            this.ph_Sum_tot_amt = new XRTableCell() { Name = "ph_Sum_tot_amt" };
            this.xrPageInfo1 = new XRPageInfo() { Name = "xrPageInfo1" };
            this.xrTableCell11 = new XRTableCell() { Name = "xrTableCell11" };
            this.lbl_Title_Report = new XRLabel() { Name = "lbl_Title_Report" };
            this.xrTable_PH2 = new XRTable() { Name = "xrTable_PH2" };
            this.xrTableRow8 = new XRTableRow() { Name = "xrTableRow8" };
            this.ph_no = new XRTableCell() { Name = "ph_no" };
            this.ph_pname = new XRTableCell() { Name = "ph_pname" };
            this.ph_unit = new XRTableCell() { Name = "ph_unit" };
            this.ph_price = new XRTableCell() { Name = "ph_price" };
            this.ph_sup_amt = new XRTableCell() { Name = "ph_sup_amt" };
            this.ph_tot_amt = new XRTableCell() { Name = "ph_tot_amt" };
            this.ph_remarks = new XRTableCell() { Name = "ph_remarks" };
            this.d_pname = new XRTableCell() { Name = "d_pname" };
            this.d_norm = new XRTableCell() { Name = "d_norm" };
            this.d_unit = new XRTableCell() { Name = "d_unit" };
            this.d_qty = new XRTableCell() { Name = "d_qty" };
            this.d_price = new XRTableCell() { Name = "d_price" };
            this.d_sup_amt = new XRTableCell() { Name = "d_sup_amt" };
            this.d_vat = new XRTableCell() { Name = "d_vat" };
            this.d_tot_amt = new XRTableCell() { Name = "d_tot_amt" };
            this.ph_norm = new XRTableCell() { Name = "ph_norm" };
            this.ph_qty = new XRTableCell() { Name = "ph_qty" };
            this.ph_vat = new XRTableCell() { Name = "ph_vat" };
            this.ph_comp_name = new XRTableCell() { Name = "ph_comp_name" };
            this.PicSeal = new XRPictureBox() { Name = "PicSeal" };
            this.PageFooter = new PageFooterBand() { Name = "PageFooter" };
            this.xrTable_PF = new XRTable() { Name = "xrTable_PF" };
            this.xrTableRow10 = new XRTableRow() { Name = "xrTableRow10" };
            this.pf_Title_Sum = new XRTableCell() { Name = "pf_Title_Sum" };
            this.pf_Sum_qty = new XRTableCell() { Name = "pf_Sum_qty" };
            this.pf_Sum_sup_amt = new XRTableCell() { Name = "pf_Sum_sup_amt" };
            this.pf_Sum_vat = new XRTableCell() { Name = "pf_Sum_vat" };
            this.pf_Sum_tot_amt = new XRTableCell() { Name = "pf_Sum_tot_amt" };
            this.pf_empty = new XRTableCell() { Name = "pf_empty" };
            this.xrTableRow13 = new XRTableRow() { Name = "xrTableRow13" };
            this.pf_Title_Memo = new XRTableCell() { Name = "pf_Title_Memo" };
            this.pf_Remarks = new XRTableCell() { Name = "pf_Remarks" };
            this.xrTableRow14 = new XRTableRow() { Name = "xrTableRow14" };
            this.xrTableCell33 = new XRTableCell() { Name = "xrTableCell33" };
            this.xrTableCell34 = new XRTableCell() { Name = "xrTableCell34" };
            this.ReportFooter = new ReportFooterBand() { Name = "ReportFooter" };
            this.xrTable_RF = new XRTable() { Name = "xrTable_RF" };
            this.xrTableRow9 = new XRTableRow() { Name = "xrTableRow9" };
            this.rf_Title_Sum = new XRTableCell() { Name = "rf_Title_Sum" };
            this.rf_Sum_qty = new XRTableCell() { Name = "rf_Sum_qty" };
            this.rf_Sum_sup_amt = new XRTableCell() { Name = "rf_Sum_sup_amt" };
            this.rf_Sum_vat = new XRTableCell() { Name = "rf_Sum_vat" };
            this.rf_Sum_tot_amt = new XRTableCell() { Name = "rf_Sum_tot_amt" };
            this.rf_empty = new XRTableCell() { Name = "rf_empty" };
            this.xrTableRow11 = new XRTableRow() { Name = "xrTableRow11" };
            this.rf_Title_Memo = new XRTableCell() { Name = "rf_Title_Memo" };
            this.rf_Remarks = new XRTableCell() { Name = "rf_Remarks" };
            this.xrTableRow12 = new XRTableRow() { Name = "xrTableRow12" };
            this.xrTableCell18 = new XRTableCell() { Name = "xrTableCell18" };
            this.xrTableCell20 = new XRTableCell() { Name = "xrTableCell20" };
            this.lblOrddate = new XRTableCell() { Name = "lblOrddate" };
            this.xrTableCell1 = new XRTableCell() { Name = "xrTableCell1" };
            this.xrTableRow15 = new XRTableRow() { Name = "xrTableRow15" };
            this.lblTelno = new XRTableCell() { Name = "lblTelno" };
            this.xrTableCell5 = new XRTableCell() { Name = "xrTableCell5" };
            this.xrTableCell6 = new XRTableCell() { Name = "xrTableCell6" };
            this.xrTableCell8 = new XRTableCell() { Name = "xrTableCell8" };
            this.xrTableRow16 = new XRTableRow() { Name = "xrTableRow16" };
            this.lblDeliverydate = new XRTableCell() { Name = "lblDeliverydate" };
            this.xrTableCell12 = new XRTableCell() { Name = "xrTableCell12" };
            this.xrTableCell14 = new XRTableCell() { Name = "xrTableCell14" };
            this.xrTableCell16 = new XRTableCell() { Name = "xrTableCell16" };
            this.xrTableCell24 = new XRTableCell() { Name = "xrTableCell24" };
            this.xrTableCell26 = new XRTableCell() { Name = "xrTableCell26" };
            this.xrTableCell35 = new XRTableCell() { Name = "xrTableCell35" };
            this.lblComp_name = new XRTableCell() { Name = "lblComp_name" };
            this.xrTableCell31 = new XRTableCell() { Name = "xrTableCell31" };
            this.d_maker_name = new XRTableCell() { Name = "d_maker_name" };
            this.ph_maker_name = new XRTableCell() { Name = "ph_maker_name" };
            this.ph_pcode2 = new XRTableCell() { Name = "ph_pcode2" };
            this.d_pcode2 = new XRTableCell() { Name = "d_pcode2" };
            this.rh_charge_hp_no = new XRLabel() { Name = "rh_charge_hp_no" };
            this.rh_charge_name = new XRLabel() { Name = "rh_charge_name" };
            this.d_PicBlank = new XRPictureBox() { Name = "d_PicBlank" };
            this.xrTableRow2.Cells.AddRange(new XRTableCell[] { this.ph_Title_Report });
            this.xrTableRow1.Cells.AddRange(new XRTableCell[] { this.xrTableCell3, this.ph_comp_sn });
            this.xrTableRow3.Cells.AddRange(new XRTableCell[] { this.xrTableCell9, this.ph_ceo_name });
            this.xrTableRow4.Cells.AddRange(new XRTableCell[] { this.xrTableCell13, this.xrTableCell15, this.ph_addr_m });
            this.xrTableRow5.Cells.AddRange(new XRTableCell[] { this.lblRefer, this.xrTableCell19, this.ph_biz_item });
            this.xrTableRow6.Cells.AddRange(new XRTableCell[] { this.ph_mungu, this.xrTableCell23, this.ph_faxno, this.xrTableCell27, this.xrTableCell28, this.xrTableCell29, this.xrTableCell22, this.xrTableCell30, this.xrTableCell25, this.xrTableCell7, this.ph_biz_status, this.ph_telno1 });
            this.xrTbRow.Cells.AddRange(new XRTableCell[] { this.d_no, this.d_remarks });
            this.xrTableRow7.Cells.AddRange(new XRTableCell[] { this.ph_Title_Sum, this.ph_Sum_tot_amt, this.xrTableCell11 });
            this.xrTableRow8.Cells.AddRange(new XRTableCell[] { this.ph_no, this.ph_pname, this.ph_unit, this.ph_price, this.ph_sup_amt, this.ph_tot_amt, this.ph_remarks, this.d_pname, this.d_norm, this.d_unit, this.d_qty, this.d_price, this.d_sup_amt, this.d_vat, this.d_tot_amt, this.ph_norm, this.ph_qty, this.ph_vat, this.ph_comp_name });
            this.xrTableRow10.Cells.AddRange(new XRTableCell[] { this.pf_Title_Sum, this.pf_Sum_qty, this.pf_Sum_sup_amt, this.pf_Sum_vat, this.pf_Sum_tot_amt, this.pf_empty });
            this.xrTableRow13.Cells.AddRange(new XRTableCell[] { this.pf_Title_Memo, this.pf_Remarks });
            this.xrTableRow14.Cells.AddRange(new XRTableCell[] { this.xrTableCell33, this.xrTableCell34 });
            this.xrTableRow9.Cells.AddRange(new XRTableCell[] { this.rf_Title_Sum, this.rf_Sum_qty, this.rf_Sum_sup_amt, this.rf_Sum_vat, this.rf_Sum_tot_amt, this.rf_empty });
            this.xrTableRow11.Cells.AddRange(new XRTableCell[] { this.rf_Title_Memo, this.rf_Remarks });
            this.xrTableRow12.Cells.AddRange(new XRTableCell[] { this.xrTableCell18, this.xrTableCell20, this.lblOrddate, this.xrTableCell1 });
            this.xrTableRow15.Cells.AddRange(new XRTableCell[] { this.lblTelno, this.xrTableCell5, this.xrTableCell6, this.xrTableCell8 });
            this.xrTableRow16.Cells.AddRange(new XRTableCell[] { this.lblDeliverydate, this.xrTableCell12, this.xrTableCell14, this.xrTableCell16, this.xrTableCell24, this.xrTableCell26, this.xrTableCell35, this.lblComp_name, this.xrTableCell31, this.d_maker_name, this.ph_maker_name, this.ph_pcode2, this.d_pcode2 });
            this.xrTable_PH1.Rows.AddRange(new XRTableRow[] { this.xrTableRow2, this.xrTableRow1, this.xrTableRow3, this.xrTableRow4, this.xrTableRow5, this.xrTableRow6 });
            this.xrTable_D.Rows.AddRange(new XRTableRow[] { this.xrTbRow, this.xrTableRow7 });
            this.xrTable_PH2.Rows.AddRange(new XRTableRow[] { this.xrTableRow8 });
            this.xrTable_PF.Rows.AddRange(new XRTableRow[] { this.xrTableRow10, this.xrTableRow13, this.xrTableRow14 });
            this.xrTable_RF.Rows.AddRange(new XRTableRow[] { this.xrTableRow9, this.xrTableRow11, this.xrTableRow12, this.xrTableRow15, this.xrTableRow16 });
            this.Detail.Controls.AddRange(new XRControl[] { this.xrLabel2, this.lblMidx, this.xrPageInfo1, this.lbl_Title_Report, this.PicSeal, this.d_PicBlank });
            this.PageHeader.Controls.AddRange(new XRControl[] { this.xrTable_PH1, this.xrTable_D, this.xrTable_PH2, this.rh_charge_hp_no, this.rh_charge_name });
            this.PageFooter.Controls.AddRange(new XRControl[] { this.xrTable_PF });
            this.ReportFooter.Controls.AddRange(new XRControl[] { this.xrTable_RF });
            this.Bands.AddRange(new Band[] { this.TopMargin, this.PageHeader, this.Detail, this.ReportFooter, this.PageFooter, this.BottomMargin });
            this.d_PicBlank.BeforePrint += new System.Drawing.Printing.PrintEventHandler(this.d_PicBlank_BeforePrint);
            this.BeforePrint += new System.Drawing.Printing.PrintEventHandler(this.BuyOrdeReportr_BeforePrint);
            this.d_norm.BeforePrint += new System.Drawing.Printing.PrintEventHandler(this.d_norm_BeforePrint);
        }
    }
}
