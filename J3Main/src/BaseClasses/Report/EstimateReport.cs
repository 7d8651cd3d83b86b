/*
 * Builds a printable quotation as a DevExpress XtraReport. InitializeComponent creates its bands
 * and controls in code: a detail table of product rows, a page header and a report header holding
 * matching sets of company and customer cells, and page and report footers holding totals and
 * remarks. The constructor does the work in a fixed order. It copies the detail table, picks the
 * product line count from the settings dictionary and the remark length, pads the copy, and hides
 * one header/footer pair. It then sizes the columns and row heights, fills the header, detail and
 * footer, and sets the total text passed in as hangle_tot_amt. The settings stay in m_Items for
 * the report's life, but the working DataTable is dropped once construction ends. When zero
 * amounts are to be hidden, each table cell placed directly in a band gets a BeforePrint handler,
 * and the blank picture in the detail band always has its own handler.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MjLib;
using DevExpress.XtraReports.UI;
using System.Drawing;
using DevExpress.XtraReports.Parameters;
using System.Drawing.Printing;

namespace J3Main.BaseClasses.Report
{
    public partial class EstimateReport : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Set by CopyDataTable and read for row counts and padding during construction only.
        /// </summary>
        private DataTable m_dDatatable = null;
        /// <summary>
        /// Holds 0 until the constructor stores printGridWith, which happens after ReportSettings
        /// has already run.
        /// </summary>
        private double m_PrintGridWith = 0;
        /// <summary>
        /// Holds the caller's array itself, because assigning an array copies only the reference.
        /// </summary>
        private double[] m_CellWith = null;

        private float m_SumCellWith = 0;
        /// <summary>
        /// Designed width of the page header table xrTable_PH1, read after ReportSettings has run.
        /// </summary>
        private float m_xrTableWith = 0;

        /// <summary>
        /// Kept exactly as the caller passed it and read again at many points in the constructor.
        /// </summary>
        private Dictionary<string, object> m_Items;

        /// <summary>
        /// Ten flags, all false at creation because bool arrays start zeroed.
        /// </summary>
        private bool[] m_bChangeBorders = new bool[10];

        private const int m_iTopBorder_FirstRowIndex = 23;
        private const int m_iTopBorder_PageRowIndex = 32;
        private int m_iLastCellIndex = 0;   // 행합계에 합산할 셀의 위치
        private int m_iCountRow = 0;        // 견적서 상품 라인 수 - 제품라인
        private int m_iDetailRow = 0;       // 상품명의 실제 상품리스트 row수

        /// <summary>
        /// Stays null, because InitializeComponent creates no container.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DetailBand Detail;
        private TopMarginBand TopMargin;
        private BottomMarginBand BottomMargin;
        private PageHeaderBand PageHeader;
        private XRLabel lblMidx;
        /// <summary>
        /// Single-row detail table; in the new layout its height is set equal to the Detail band's
        /// height.
        /// </summary>
        private XRTable xrTable_D;
        private XRTableRow xrTbRow;
        private XRTableCell d_no;
        private XRTableCell d_remarks;
        private XRPageInfo ph_PageInfo;
        private XRLabel lbl_Title_Report;
        private XRTableCell d_pname;
        private XRTableCell d_norm;
        private XRTableCell d_unit;
        private XRTableCell d_qty;
        private XRTableCell d_price;
        private XRTableCell d_sup_amt;
        private XRTableCell d_vat;
        private XRTableCell d_tot_amt;
        private XRPictureBox ph_PicSeal;
        private PageFooterBand PageFooter;
        /// <summary>
        /// Three rows: the summary row xrTableRow10, the memo row and a third row, all resized
        /// together when the remarks grow.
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
        /// <summary>
        /// Same three-row shape as xrTable_PF; both tables are kept at one height in the
        /// constructor.
        /// </summary>
        private XRTable xrTable_RF;
        private XRTableRow xrTableRow9;
        private XRTableCell rf_Title_Sum;
        private XRTableCell rf_Sum_qty;
        private XRTableCell rf_Sum_sup_amt;
        private XRTableCell rf_Sum_vat;
        private XRTableCell rf_Sum_tot_amt;
        private XRTableCell rf_empty;
        private XRTableRow xrTableRow11;
        /// <summary>
        /// Its width is subtracted from the printable page width when the constructor counts remark
        /// lines.
        /// </summary>
        private XRTableCell rf_Title_Memo;
        /// <summary>
        /// Its font is the one used to measure how many lines the remarks wrap to.
        /// </summary>
        private XRTableCell rf_Remarks;
        private XRTableRow xrTableRow12;
        private XRTableCell xrTableCell18;
        private XRTableCell xrTableCell20;
        /// <summary>
        /// Eleven rows of company and customer fields shown on every page when the page header is
        /// used.
        /// </summary>
        private XRTable xrTable_PH1;
        private XRTableRow xrTableRow2;
        private XRTableCell ph_Title_Report;
        private XRTableRow xrTableRow1;
        private XRTableCell ph_Estidate;
        private XRTableCell xrTableCell2;
        private XRTableCell ph_comp_sn;
        private XRTableRow xrTableRow15;
        private XRTableCell xrTableCell4;
        private XRTableCell xrTableCell5;
        private XRTableCell xrTableCell6;
        private XRTableCell xrTableCell8;
        private XRTableRow xrTableRow3;
        private XRTableCell ph_cust_Telno;
        private XRTableCell xrTableCell27;
        private XRTableCell xrTableCell11;
        private XRTableCell ph_comp_name;
        private XRTableCell xrTableCell7;
        private XRTableCell ph_ceo_name;
        private XRTableRow xrTableRow16;
        private XRTableCell ph_cust_Title;
        private XRTableCell xrTableCell16;
        private XRTableCell xrTableCell24;
        private XRTableCell xrTableCell26;
        private XRTableCell xrTableCell31;
        private XRTableCell xrTableCell32;
        private XRTableRow xrTableRow4;
        private XRTableCell ph_cust_Refer;
        private XRTableCell xrTableCell28;
        private XRTableCell xrTableCell15;
        private XRTableCell ph_addr_m;
        private XRTableRow xrTableRow5;
        private XRTableCell ph_cust_Paytype;
        private XRTableCell xrTableCell29;
        private XRTableCell xrTableCell19;
        private XRTableCell ph_biz_item1;
        private XRTableRow xrTableRow17;
        private XRTableCell ph_cust_Validate;
        private XRTableCell xrTableCell36;
        private XRTableCell xrTableCell37;
        private XRTableCell ph_biz_status;
        private XRTableCell xrTableCell39;
        private XRTableCell ph_biz_item;
        private XRTableRow xrTableRow18;
        private XRTableCell ph_cust_Deliverydate;
        private XRTableCell xrTableCell42;
        private XRTableCell xrTableCell43;
        private XRTableCell xrTableCell44;
        private XRTableCell xrTableCell45;
        private XRTableCell xrTableCell46;
        private XRTableRow xrTableRow6;
        private XRTableCell ph_estimateMungu;
        private XRTableCell xrTableCell30;
        private XRTableCell xrTableCell23;
        private XRTableCell ph_telno;
        private XRTableCell xrTableCell25;
        private XRTableCell ph_faxno;
        private XRTableRow xrTableRow7;
        private XRTableCell ph_Title_Sum;
        /// <summary>
        /// Receives hangle_tot_amt unless the total is excluded from printing.
        /// </summary>
        private XRTableCell ph_Sum_tot_amt;
        private XRTableCell xrTableCell1;
        private XRTableCell ph_cust_name;
        private XRTableCell xrTableCell3;
        private XRTableCell xrTableCell9;
        private XRTableCell xrTableCell10;
        private ReportHeaderBand ReportHeader;
        /// <summary>
        /// Eleven rows mirroring xrTable_PH1, shown once at the start when the report header is
        /// used.
        /// </summary>
        private XRTable xrTable_RH1;
        private XRTableRow xrTableRow19;
        private XRTableCell rh_Title_Report;
        private XRLabel lbl_Title_Report2;
        private XRLabel lblMidx2;
        private XRTableRow xrTableRow20;
        private XRTableCell rh_Estidate;
        private XRTableCell xrTableCell14;
        private XRTableCell xrTableCell17;
        private XRTableCell rh_comp_sn;
        private XRTableRow xrTableRow21;
        private XRTableCell xrTableCell22;
        private XRTableCell rh_cust_name;
        private XRTableCell xrTableCell38;
        private XRTableCell xrTableCell40;
        private XRTableCell xrTableCell41;
        private XRTableCell xrTableCell47;
        private XRTableCell xrTableCell48;
        private XRTableCell xrTableCell49;
        private XRTableRow xrTableRow22;
        private XRTableCell rh_cust_Telno;
        private XRTableCell xrTableCell51;
        private XRTableCell xrTableCell52;
        private XRTableCell rh_comp_name;
        private XRTableCell xrTableCell54;
        private XRTableCell rh_ceo_name;
        private XRTableRow xrTableRow23;
        private XRTableCell rh_cust_Title;
        private XRTableCell xrTableCell57;
        private XRTableCell xrTableCell58;
        private XRTableCell xrTableCell59;
        private XRTableCell xrTableCell60;
        private XRTableCell xrTableCell61;
        private XRTableRow xrTableRow24;
        private XRTableCell rh_cust_Refer;
        private XRTableCell xrTableCell63;
        private XRTableCell xrTableCell64;
        private XRTableCell rh_addr_m;
        private XRTableRow xrTableRow25;
        private XRTableCell rh_cust_Paytype;
        private XRTableCell xrTableCell67;
        private XRTableCell xrTableCell68;
        private XRTableCell xrTableCell69;
        private XRTableRow xrTableRow26;
        private XRTableCell rh_cust_Validate;
        private XRTableCell xrTableCell71;
        private XRTableCell xrTableCell72;
        private XRTableCell rh_biz_status;
        private XRTableCell xrTableCell74;
        private XRTableCell rh_biz_item;
        private XRTableRow xrTableRow27;
        private XRTableCell rh_cust_Deliverydate;
        private XRTableCell xrTableCell77;
        private XRTableCell xrTableCell78;
        private XRTableCell xrTableCell79;
        private XRTableCell xrTableCell80;
        private XRTableCell xrTableCell81;
        private XRTableRow xrTableRow28;
        private XRTableCell rh_estimateMungu;
        private XRTableCell xrTableCell83;
        private XRTableCell xrTableCell84;
        private XRTableCell rh_telno;
        private XRTableCell xrTableCell86;
        private XRTableCell rh_faxno;
        private XRTableRow xrTableRow29;
        private XRTableCell rh_Title_Sum;
        /// <summary>
        /// Filled only when the total-printing setting is on and the exclusion setting is off.
        /// </summary>
        private XRTableCell rh_Sum_tot_amt;
        private XRPictureBox rh_PicSeal;
        private XRPageInfo rh_PageInfo;
        /// <summary>
        /// Lives in the top margin; it is the page number left visible when the report header and
        /// footer are used.
        /// </summary>
        private XRPageInfo tm_PageInfo;
        private GroupHeaderBand GroupHeader1;
        private XRTable xrTable_PH2;
        private XRTableRow xrTableRow8;
        private XRTableCell ph_no;
        private XRTableCell ph_pname;
        private XRTableCell ph_norm;
        private XRTableCell ph_unit;
        private XRTableCell ph_qty;
        private XRTableCell ph_price;
        private XRTableCell ph_sup_amt;
        private XRTableCell ph_vat;
        private XRTableCell ph_tot_amt;
        private XRTableCell ph_remarks;
        private XRLabel lblEstimateNo;
        private XRTableCell ph_pcode2;
        private XRTableCell d_pcode2;
        private XRLabel rh_charge_name;
        private XRTableCell pf_sum_price;
        private XRTableCell rf_sum_price;
        /// <summary>
        /// Sits in the detail band with a BeforePrint handler wired at the end of
        /// InitializeComponent.
        /// </summary>
        private XRPictureBox d_PicBlank;
        private XRLabel rh_charge_hp_no;
        private XRTableCell d_dc;
        private XRTableCell pf_Sum_dc;
        private XRTableCell rf_Sum_dc;
        private XRTableCell ph_dc;
        private XRTableCell d_packqty;
        private XRTableCell pf_Sum_packqty;
        private XRTableCell rf_Sum_packqty;
        private XRTableCell ph_packqty;
        private XRLabel rh_const_addr;

        /// <summary>
        /// Starts empty and takes the constructor's type argument only when detail data is present.
        /// </summary>
        private String printType = "";

        /// <summary>
        /// Builds a quotation in one of two layouts, chosen by "견적서인쇄_구양식사용". It sets the product
        /// line count, sizes the footers to the remarks, then fills the header, detail and footer.
        /// </summary>
        public EstimateReport(object phDataSource, object dDataSource, object pfDataSource, object officeRow, string hangle_tot_amt,
            double[] CellWith, double printGridWith, Dictionary<string, object> Items, string type)
        {
            // Must run first, because every band, table and cell used below is created here; any
            // earlier access would hit null fields.
            this.InitializeComponent();

            // Without detail data only the message is shown. The report keeps its designer layout
            // and none of the settings below are applied.
            if (dDataSource == null)
            {
                MsgBox.ShowExclamation(J3Main.Properties.Resources.Str03651, GMod.GetApplicationProductName());
                // After this early exit m_Items and m_dDatatable stay null and printType stays
                // empty, so nothing later may depend on them.
                return;
            }

            this.printType = type;

            this.m_Items = Items;

            // The cast throws if dDataSource is not a DataTable.
            CopyDataTable((DataTable)dDataSource);

            // The header source must be a single DataRow. It supplies the remarks here and is
            // passed on again to SetPageHeader and SetPageFooter.
            DataRow phRow = (DataRow)phDataSource;

            // Both layout branches below reassign this, so 20 is only a starting value.
            int minLine = 20;       // 최소 라인수

            // Filled only in the new layout; in the old layout it stays 0 and a separate counter
            // is used.
            int romarkLine = 0;     // 계좌 + 비고 라인수

            // This is the width left beside the memo title cell, scaled to 95.2%. It is used only
            // to count how many lines the remarks wrap to.
            float remarksWidth = (base.PageWidth - base.Margins.Left - base.Margins.Right - this.rf_Title_Memo.WidthF) * 0.952f;

            // Every key read from Items must be present and, except the account number and line
            // count, hold a bool. Otherwise the lookup or the cast throws.
            if ((bool)this.m_Items["견적서인쇄_구양식사용"] == false)
            {
                // Remarks count only when remark printing is on. GetLineCount gets the report
                // footer's remark font, the narrowed width, and 0 for the last two arguments.
                if ((bool)this.m_Items["견적서인쇄_견적비고인쇄"])
                {
                    romarkLine = romarkLine + GetLineCount(
                        phRow["remarks"].ToString(),
                        this.rf_Remarks.Font,
                        remarksWidth,
                        0,
                        0
                    );
                }

                // The account number takes one extra line only when printing is enabled and the
                // text is not empty.
                if ((bool)this.m_Items["견적서인쇄_계좌번호인쇄"] && this.m_Items["견적서인쇄_계좌번호"].ToString() != string.Empty)
                {
                    romarkLine++;                    
                }

                if (romarkLine > 4)
                {
                    // Each remark line beyond the fourth takes one product line away. For example,
                    // 7 remark lines leave 20 - 3 = 17 product lines.
                    minLine = 20 - (romarkLine - 4);
                }
                else
                {
                    minLine = 20;
                }

                // In the new layout d_norm must not wrap, because detail rows get a fixed height
                // further down.
                this.d_norm.WordWrap = false;
            }
            else
            {
                this.d_norm.WordWrap = true;
                // The old layout takes the product line count from settings, and remark length
                // never reduces it.
                minLine = Convert.ToInt32(this.m_Items["견적서인쇄_상품라인수"]);
            }

            // 실제 견적서 상품리스트 라인수
            this.m_iDetailRow = this.m_dDatatable.Rows.Count;
            // The copied table must hold at least one row here. A trailing row with an empty pname
            // is not counted as a real product line.
            if (this.m_dDatatable.Rows[this.m_dDatatable.Rows.Count - 1]["pname"].ToString().Equals(""))
            {
                this.m_iDetailRow--;
            }

            // Per-page totals or the new layout use the page header and footer, and the report
            // header and footer are hidden. Detail rows are always padded to minLine here.
            if ((bool)this.m_Items["견적서인쇄_페이지마다합계인쇄"] || (bool)this.m_Items["견적서인쇄_구양식사용"] == false)
            {
                // This branch leaves ph_PageInfo in the page header as the visible page number;
                // the other branch leaves tm_PageInfo in the top margin.
                this.tm_PageInfo.Visible = false;
                this.ReportHeader.Visible = false;
                this.ReportFooter.Visible = false;

                // In the new layout with the total on the last page only, the report footer
                // replaces the page footer.
                if ((bool)this.m_Items["견적서인쇄_마지막장총합계"] && (bool)this.m_Items["견적서인쇄_구양식사용"] == false)
                {
                    this.PageFooter.Visible = false;
                    this.ReportFooter.Visible = true;
                }

                // lblEstimateNo is in the detail band and is hidden only in this branch.
                this.lblEstimateNo.Visible = false;

                FillDetailEmpty(m_dDatatable, minLine);
            }
            else
            {
                this.rh_PageInfo.Visible = false;
                this.PageHeader.Visible = false;
                this.PageFooter.Visible = false;

                // With neither per-page totals nor the new layout, padding happens only when the
                // rows fit within minLine. Otherwise 0 is passed as the count.
                if (m_dDatatable.Rows.Count <= minLine)
                {
                    FillDetailEmpty(m_dDatatable, minLine);
                }
                else
                {
                    FillDetailEmpty(m_dDatatable, 0);
                }
            }

            // Column widths are stored before ReportSettings is called. The grid width and the
            // header table's designed width are stored just before SetCellSize is called.
            this.m_CellWith = CellWith;

            // Runs with the padded table and the caller's widths already in place, but it still
            // sees 0 in m_PrintGridWith.
            ReportSettings();

            this.m_PrintGridWith = printGridWith;
            // Read after ReportSettings, so any width change that call makes to xrTable_PH1 is
            // what SetCellSize sees.
            this.m_xrTableWith = this.xrTable_PH1.WidthF;

            SetCellSize();

            if ((bool)this.m_Items["견적서인쇄_구양식사용"] == false)
            {
                // In the new layout every detail row has the fixed height computed below, so these
                // cells must neither grow nor wrap.
                this.d_pname.CanGrow = false;
                this.d_pname.WordWrap = false;

                this.d_pcode2.CanGrow = false;
                this.d_pcode2.WordWrap = false;

                this.d_remarks.CanGrow = false;
                this.d_remarks.WordWrap = false;

                // Keeps the report footer table from splitting across pages, which matters once
                // its height grows below.
                this.xrTable_RF.KeepTogether = true;

                // Stays 0 when the remarks fit in four lines, so the detail height below uses the
                // full 646.
                float addHeight = 0;

                if (romarkLine > 4)
                {
                    int overLineCount = romarkLine - 4;

                    // Each remark line beyond the fourth adds 17.306665 to the footer. For
                    // example, 6 lines gives 2 over and adds 34.61333.
                    addHeight = (17.306665F * overLineCount);

                    this.ReportFooter.HeightF = this.ReportFooter.HeightF + addHeight;
                    this.PageFooter.HeightF = this.PageFooter.HeightF + addHeight;
                    this.xrTable_RF.HeightF = this.xrTable_RF.HeightF + addHeight;
                    this.xrTable_PF.HeightF = this.xrTable_PF.HeightF + addHeight;

                    // This must be read after the growth above. The summary rows are then pinned
                    // to 38, and both footers and both footer tables are reset to this one height
                    // so they stay equal.
                    float rowHight = this.PageFooter.HeightF;

                    this.xrTableRow9.HeightF = 38;
                    this.xrTableRow10.HeightF = 38;

                    this.ReportFooter.HeightF = rowHight;
                    this.PageFooter.HeightF = rowHight;

                    this.xrTable_RF.HeightF = rowHight;
                    this.xrTable_PF.HeightF = rowHight;
                }

                // The detail area is 646 high in total. Footer growth comes out of it, and the
                // rest is split evenly over minLine rows. With no extra remark lines that is 646 /
                // 20 = 32.3 per row. With 6 remark lines, minLine is 18 and addHeight is 34.61, so
                // each row is 611.39 / 18 ≈ 33.97.
                float totalHeight = 646 - (float)addHeight;
                this.xrTable_D.HeightF = (totalHeight / minLine);
                // The band and its table get the same height, so the single detail row fills the
                // band.
                this.Detail.HeightF = (totalHeight / minLine);
            }
            else
            {
                // In the old layout addHeight stays 0 unless automatic remark height is on. This
                // value is what SetFixedProdLine receives.
                float addHeight = 0f;

                // This repeats the new layout's remark line count and footer growth, but here
                // minLine is left unchanged.
                if ((bool)this.m_Items["견적서인쇄_비고길면_비고높이_자동"] == true)
                {
                    // Counted the same way as romarkLine, but kept separate because romarkLine is
                    // never filled in this layout.
                    int romarkAddLine = 0;
                    if ((bool)this.m_Items["견적서인쇄_견적비고인쇄"])
                    {
                        romarkAddLine = romarkAddLine + GetLineCount(
                            phRow["remarks"].ToString(),
                            this.rf_Remarks.Font,
                            remarksWidth,
                            0,
                            0
                        );
                    }

                    if ((bool)this.m_Items["견적서인쇄_계좌번호인쇄"] && this.m_Items["견적서인쇄_계좌번호"].ToString() != string.Empty)
                    {
                        romarkAddLine++;
                    }

                    if (romarkAddLine > 4)
                    {
                        int overLineCount = romarkAddLine - 4;

                        // Same 17.306665 per extra line as the new layout. For example, 5 lines
                        // gives 1 over and adds 17.306665.
                        addHeight = (17.306665F * overLineCount);

                        this.ReportFooter.HeightF = this.ReportFooter.HeightF + addHeight;
                        this.PageFooter.HeightF = this.PageFooter.HeightF + addHeight;
                        this.xrTable_RF.HeightF = this.xrTable_RF.HeightF + addHeight;
                        this.xrTable_PF.HeightF = this.xrTable_PF.HeightF + addHeight;

                        float rowHight = this.PageFooter.HeightF;

                        this.xrTableRow9.HeightF = 38;
                        this.xrTableRow10.HeightF = 38;

                        this.ReportFooter.HeightF = rowHight;
                        this.PageFooter.HeightF = rowHight;

                        this.xrTable_RF.HeightF = rowHight;
                        this.xrTable_PF.HeightF = rowHight;
                    }
                }

                // Without the fixed line count setting, the detail height stays as designed and
                // addHeight is not used further.
                if ((bool)this.m_Items["견적서인쇄_라인수고정"])
                {
                    // Gets the line count from settings and the footer growth, which is 0 unless
                    // automatic remark height found more than four lines.
                    SetFixedProdLine(minLine, addHeight);
                }                    
            }

            // These run after all sizing and padding, while m_dDatatable still holds the padded
            // copy; it is cleared only further down.
            SetPageHeader(phDataSource, officeRow);
            SetDetail();
            SetPageFooter(phDataSource);

            // Set after SetPageHeader, so this text replaces anything that call may have put in
            // the cell.
            this.ph_Sum_tot_amt.Text = hangle_tot_amt;

            // ph_Sum_tot_amt is always set above, while rh_Sum_tot_amt depends on this setting.
            // The exclusion setting below runs last and clears both, so it overrides this one.
            if ((bool)this.m_Items["견적서인쇄_합계인쇄"])
            {
                this.rh_Sum_tot_amt.Text = hangle_tot_amt;
            }
            else
            {
                this.rh_Sum_tot_amt.Text = "";
            }

            if ((bool)this.m_Items["견적서인쇄_합계금액인쇄제외"])
            {
                this.rh_Sum_tot_amt.Text = "";
                this.ph_Sum_tot_amt.Text = "";
            }

            // Parameters are passed by value, so these assignments clear only the local
            // references. The caller's objects are untouched.
            phDataSource = null;
            dDataSource = null;
            pfDataSource = null;

            officeRow = null;
            hangle_tot_amt = string.Empty;

            // The working copy is released once the bands are filled. Nothing that runs after
            // construction can read m_dDatatable.
            m_dDatatable = null;

            // Zero amounts are hidden through a BeforePrint handler on every cell. Only tables
            // placed directly in a band are reached, and nested containers are not walked.
            if ((bool)this.m_Items["견적서인쇄_금액0표시"] == false)
            {
                // Bands also includes the margin and group header bands. Cells of every directly
                // placed table are hooked, header label cells as well as amount cells.
                foreach (DevExpress.XtraReports.UI.Band band in this.Bands)
                {
                    foreach (XRControl control in band.Controls)
                    {
                        XRTable table = control as XRTable;
                        // Labels, pictures and page info controls fail the cast and are skipped.
                        if (table != null)
                        {
                            foreach (XRTableRow row in table.Rows)
                            {
                                foreach (XRTableCell cell in row.Cells)
                                {
                                    // Each cell belongs to exactly one row, so it gets a single
                                    // subscription per constructed report.
                                    cell.BeforePrint += Control_BeforePrint;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Padding rows are added to this copy, so the caller's DataTable keeps only its own rows.
        /// </summary>
        private void CopyDataTable(DataTable table)
        {
            // Copy brings both the schema and the rows, so the row count and the pname column read
            // later match the caller's table.
            m_dDatatable = table.Copy();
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
            this.lblMidx = new XRLabel() { Name = "lblMidx" };
            this.xrTable_D = new XRTable() { Name = "xrTable_D" };
            this.xrTbRow = new XRTableRow() { Name = "xrTbRow" };
            this.d_no = new XRTableCell() { Name = "d_no" };
            this.d_remarks = new XRTableCell() { Name = "d_remarks" };
            this.ph_PageInfo = new XRPageInfo() { Name = "ph_PageInfo" };
            this.lbl_Title_Report = new XRLabel() { Name = "lbl_Title_Report" };
            this.d_pname = new XRTableCell() { Name = "d_pname" };
            this.d_norm = new XRTableCell() { Name = "d_norm" };
            this.d_unit = new XRTableCell() { Name = "d_unit" };
            this.d_qty = new XRTableCell() { Name = "d_qty" };
            this.d_price = new XRTableCell() { Name = "d_price" };
            this.d_sup_amt = new XRTableCell() { Name = "d_sup_amt" };
            this.d_vat = new XRTableCell() { Name = "d_vat" };
            this.d_tot_amt = new XRTableCell() { Name = "d_tot_amt" };
            this.ph_PicSeal = new XRPictureBox() { Name = "ph_PicSeal" };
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
            this.xrTable_PH1 = new XRTable() { Name = "xrTable_PH1" };
            this.xrTableRow2 = new XRTableRow() { Name = "xrTableRow2" };
            this.ph_Title_Report = new XRTableCell() { Name = "ph_Title_Report" };
            this.xrTableRow1 = new XRTableRow() { Name = "xrTableRow1" };
            this.ph_Estidate = new XRTableCell() { Name = "ph_Estidate" };
            this.xrTableCell2 = new XRTableCell() { Name = "xrTableCell2" };
            this.ph_comp_sn = new XRTableCell() { Name = "ph_comp_sn" };
            this.xrTableRow15 = new XRTableRow() { Name = "xrTableRow15" };
            this.xrTableCell4 = new XRTableCell() { Name = "xrTableCell4" };
            this.xrTableCell5 = new XRTableCell() { Name = "xrTableCell5" };
            this.xrTableCell6 = new XRTableCell() { Name = "xrTableCell6" };
            this.xrTableCell8 = new XRTableCell() { Name = "xrTableCell8" };
            this.xrTableRow3 = new XRTableRow() { Name = "xrTableRow3" };
            this.ph_cust_Telno = new XRTableCell() { Name = "ph_cust_Telno" };
            this.xrTableCell27 = new XRTableCell() { Name = "xrTableCell27" };
            this.xrTableCell11 = new XRTableCell() { Name = "xrTableCell11" };
            this.ph_comp_name = new XRTableCell() { Name = "ph_comp_name" };
            this.xrTableCell7 = new XRTableCell() { Name = "xrTableCell7" };
            this.ph_ceo_name = new XRTableCell() { Name = "ph_ceo_name" };
            this.xrTableRow16 = new XRTableRow() { Name = "xrTableRow16" };
            this.ph_cust_Title = new XRTableCell() { Name = "ph_cust_Title" };
            this.xrTableCell16 = new XRTableCell() { Name = "xrTableCell16" };
            this.xrTableCell24 = new XRTableCell() { Name = "xrTableCell24" };
            this.xrTableCell26 = new XRTableCell() { Name = "xrTableCell26" };
            this.xrTableCell31 = new XRTableCell() { Name = "xrTableCell31" };
            this.xrTableCell32 = new XRTableCell() { Name = "xrTableCell32" };
            this.xrTableRow4 = new XRTableRow() { Name = "xrTableRow4" };
            this.ph_cust_Refer = new XRTableCell() { Name = "ph_cust_Refer" };
            this.xrTableCell28 = new XRTableCell() { Name = "xrTableCell28" };
            this.xrTableCell15 = new XRTableCell() { Name = "xrTableCell15" };
            this.ph_addr_m = new XRTableCell() { Name = "ph_addr_m" };
            this.xrTableRow5 = new XRTableRow() { Name = "xrTableRow5" };
            this.ph_cust_Paytype = new XRTableCell() { Name = "ph_cust_Paytype" };
            this.xrTableCell29 = new XRTableCell() { Name = "xrTableCell29" };
            this.xrTableCell19 = new XRTableCell() { Name = "xrTableCell19" };
            this.ph_biz_item1 = new XRTableCell() { Name = "ph_biz_item1" };
            this.xrTableRow17 = new XRTableRow() { Name = "xrTableRow17" };
            this.ph_cust_Validate = new XRTableCell() { Name = "ph_cust_Validate" };
            this.xrTableCell36 = new XRTableCell() { Name = "xrTableCell36" };
            this.xrTableCell37 = new XRTableCell() { Name = "xrTableCell37" };
            this.ph_biz_status = new XRTableCell() { Name = "ph_biz_status" };
            this.xrTableCell39 = new XRTableCell() { Name = "xrTableCell39" };
            this.ph_biz_item = new XRTableCell() { Name = "ph_biz_item" };
            this.xrTableRow18 = new XRTableRow() { Name = "xrTableRow18" };
            this.ph_cust_Deliverydate = new XRTableCell() { Name = "ph_cust_Deliverydate" };
            this.xrTableCell42 = new XRTableCell() { Name = "xrTableCell42" };
            this.xrTableCell43 = new XRTableCell() { Name = "xrTableCell43" };
            this.xrTableCell44 = new XRTableCell() { Name = "xrTableCell44" };
            this.xrTableCell45 = new XRTableCell() { Name = "xrTableCell45" };
            this.xrTableCell46 = new XRTableCell() { Name = "xrTableCell46" };
            this.xrTableRow6 = new XRTableRow() { Name = "xrTableRow6" };
            this.ph_estimateMungu = new XRTableCell() { Name = "ph_estimateMungu" };
            this.xrTableCell30 = new XRTableCell() { Name = "xrTableCell30" };
            this.xrTableCell23 = new XRTableCell() { Name = "xrTableCell23" };
            this.ph_telno = new XRTableCell() { Name = "ph_telno" };
            this.xrTableCell25 = new XRTableCell() { Name = "xrTableCell25" };
            this.ph_faxno = new XRTableCell() { Name = "ph_faxno" };
            this.xrTableRow7 = new XRTableRow() { Name = "xrTableRow7" };
            this.ph_Title_Sum = new XRTableCell() { Name = "ph_Title_Sum" };
            this.ph_Sum_tot_amt = new XRTableCell() { Name = "ph_Sum_tot_amt" };
            this.xrTableCell1 = new XRTableCell() { Name = "xrTableCell1" };
            this.ph_cust_name = new XRTableCell() { Name = "ph_cust_name" };
            this.xrTableCell3 = new XRTableCell() { Name = "xrTableCell3" };
            this.xrTableCell9 = new XRTableCell() { Name = "xrTableCell9" };
            this.xrTableCell10 = new XRTableCell() { Name = "xrTableCell10" };
            this.ReportHeader = new ReportHeaderBand() { Name = "ReportHeader" };
            this.xrTable_RH1 = new XRTable() { Name = "xrTable_RH1" };
            this.xrTableRow19 = new XRTableRow() { Name = "xrTableRow19" };
            this.rh_Title_Report = new XRTableCell() { Name = "rh_Title_Report" };
            this.lbl_Title_Report2 = new XRLabel() { Name = "lbl_Title_Report2" };
            this.lblMidx2 = new XRLabel() { Name = "lblMidx2" };
            this.xrTableRow20 = new XRTableRow() { Name = "xrTableRow20" };
            this.rh_Estidate = new XRTableCell() { Name = "rh_Estidate" };
            this.xrTableCell14 = new XRTableCell() { Name = "xrTableCell14" };
            this.xrTableCell17 = new XRTableCell() { Name = "xrTableCell17" };
            this.rh_comp_sn = new XRTableCell() { Name = "rh_comp_sn" };
            this.xrTableRow21 = new XRTableRow() { Name = "xrTableRow21" };
            this.xrTableCell22 = new XRTableCell() { Name = "xrTableCell22" };
            this.rh_cust_name = new XRTableCell() { Name = "rh_cust_name" };
            this.xrTableCell38 = new XRTableCell() { Name = "xrTableCell38" };
            this.xrTableCell40 = new XRTableCell() { Name = "xrTableCell40" };
            this.xrTableCell41 = new XRTableCell() { Name = "xrTableCell41" };
            this.xrTableCell47 = new XRTableCell() { Name = "xrTableCell47" };
            this.xrTableCell48 = new XRTableCell() { Name = "xrTableCell48" };
            this.xrTableCell49 = new XRTableCell() { Name = "xrTableCell49" };
            this.xrTableRow22 = new XRTableRow() { Name = "xrTableRow22" };
            this.rh_cust_Telno = new XRTableCell() { Name = "rh_cust_Telno" };
            this.xrTableCell51 = new XRTableCell() { Name = "xrTableCell51" };
            this.xrTableCell52 = new XRTableCell() { Name = "xrTableCell52" };
            this.rh_comp_name = new XRTableCell() { Name = "rh_comp_name" };
            this.xrTableCell54 = new XRTableCell() { Name = "xrTableCell54" };
            this.rh_ceo_name = new XRTableCell() { Name = "rh_ceo_name" };
            this.xrTableRow23 = new XRTableRow() { Name = "xrTableRow23" };
            this.rh_cust_Title = new XRTableCell() { Name = "rh_cust_Title" };
            this.xrTableCell57 = new XRTableCell() { Name = "xrTableCell57" };
            this.xrTableCell58 = new XRTableCell() { Name = "xrTableCell58" };
            this.xrTableCell59 = new XRTableCell() { Name = "xrTableCell59" };
            this.xrTableCell60 = new XRTableCell() { Name = "xrTableCell60" };
            this.xrTableCell61 = new XRTableCell() { Name = "xrTableCell61" };
            this.xrTableRow24 = new XRTableRow() { Name = "xrTableRow24" };
            this.rh_cust_Refer = new XRTableCell() { Name = "rh_cust_Refer" };
            this.xrTableCell63 = new XRTableCell() { Name = "xrTableCell63" };
            this.xrTableCell64 = new XRTableCell() { Name = "xrTableCell64" };
            this.rh_addr_m = new XRTableCell() { Name = "rh_addr_m" };
            this.xrTableRow25 = new XRTableRow() { Name = "xrTableRow25" };
            this.rh_cust_Paytype = new XRTableCell() { Name = "rh_cust_Paytype" };
            this.xrTableCell67 = new XRTableCell() { Name = "xrTableCell67" };
            this.xrTableCell68 = new XRTableCell() { Name = "xrTableCell68" };
            this.xrTableCell69 = new XRTableCell() { Name = "xrTableCell69" };
            this.xrTableRow26 = new XRTableRow() { Name = "xrTableRow26" };
            this.rh_cust_Validate = new XRTableCell() { Name = "rh_cust_Validate" };
            this.xrTableCell71 = new XRTableCell() { Name = "xrTableCell71" };
            this.xrTableCell72 = new XRTableCell() { Name = "xrTableCell72" };
            this.rh_biz_status = new XRTableCell() { Name = "rh_biz_status" };
            this.xrTableCell74 = new XRTableCell() { Name = "xrTableCell74" };
            this.rh_biz_item = new XRTableCell() { Name = "rh_biz_item" };
            this.xrTableRow27 = new XRTableRow() { Name = "xrTableRow27" };
            this.rh_cust_Deliverydate = new XRTableCell() { Name = "rh_cust_Deliverydate" };
            this.xrTableCell77 = new XRTableCell() { Name = "xrTableCell77" };
            this.xrTableCell78 = new XRTableCell() { Name = "xrTableCell78" };
            this.xrTableCell79 = new XRTableCell() { Name = "xrTableCell79" };
            this.xrTableCell80 = new XRTableCell() { Name = "xrTableCell80" };
            this.xrTableCell81 = new XRTableCell() { Name = "xrTableCell81" };
            this.xrTableRow28 = new XRTableRow() { Name = "xrTableRow28" };
            this.rh_estimateMungu = new XRTableCell() { Name = "rh_estimateMungu" };
            this.xrTableCell83 = new XRTableCell() { Name = "xrTableCell83" };
            this.xrTableCell84 = new XRTableCell() { Name = "xrTableCell84" };
            this.rh_telno = new XRTableCell() { Name = "rh_telno" };
            this.xrTableCell86 = new XRTableCell() { Name = "xrTableCell86" };
            this.rh_faxno = new XRTableCell() { Name = "rh_faxno" };
            this.xrTableRow29 = new XRTableRow() { Name = "xrTableRow29" };
            this.rh_Title_Sum = new XRTableCell() { Name = "rh_Title_Sum" };
            this.rh_Sum_tot_amt = new XRTableCell() { Name = "rh_Sum_tot_amt" };
            this.rh_PicSeal = new XRPictureBox() { Name = "rh_PicSeal" };
            this.rh_PageInfo = new XRPageInfo() { Name = "rh_PageInfo" };
            this.tm_PageInfo = new XRPageInfo() { Name = "tm_PageInfo" };
            this.GroupHeader1 = new GroupHeaderBand() { Name = "GroupHeader1" };
            this.xrTable_PH2 = new XRTable() { Name = "xrTable_PH2" };
            this.xrTableRow8 = new XRTableRow() { Name = "xrTableRow8" };
            this.ph_no = new XRTableCell() { Name = "ph_no" };
            this.ph_pname = new XRTableCell() { Name = "ph_pname" };
            this.ph_norm = new XRTableCell() { Name = "ph_norm" };
            this.ph_unit = new XRTableCell() { Name = "ph_unit" };
            this.ph_qty = new XRTableCell() { Name = "ph_qty" };
            this.ph_price = new XRTableCell() { Name = "ph_price" };
            this.ph_sup_amt = new XRTableCell() { Name = "ph_sup_amt" };
            this.ph_vat = new XRTableCell() { Name = "ph_vat" };
            this.ph_tot_amt = new XRTableCell() { Name = "ph_tot_amt" };
            this.ph_remarks = new XRTableCell() { Name = "ph_remarks" };
            this.lblEstimateNo = new XRLabel() { Name = "lblEstimateNo" };
            this.ph_pcode2 = new XRTableCell() { Name = "ph_pcode2" };
            this.d_pcode2 = new XRTableCell() { Name = "d_pcode2" };
            this.rh_charge_name = new XRLabel() { Name = "rh_charge_name" };
            this.pf_sum_price = new XRTableCell() { Name = "pf_sum_price" };
            this.rf_sum_price = new XRTableCell() { Name = "rf_sum_price" };
            this.d_PicBlank = new XRPictureBox() { Name = "d_PicBlank" };
            this.rh_charge_hp_no = new XRLabel() { Name = "rh_charge_hp_no" };
            this.d_dc = new XRTableCell() { Name = "d_dc" };
            this.pf_Sum_dc = new XRTableCell() { Name = "pf_Sum_dc" };
            this.rf_Sum_dc = new XRTableCell() { Name = "rf_Sum_dc" };
            this.ph_dc = new XRTableCell() { Name = "ph_dc" };
            this.d_packqty = new XRTableCell() { Name = "d_packqty" };
            this.pf_Sum_packqty = new XRTableCell() { Name = "pf_Sum_packqty" };
            this.rf_Sum_packqty = new XRTableCell() { Name = "rf_Sum_packqty" };
            this.ph_packqty = new XRTableCell() { Name = "ph_packqty" };
            this.rh_const_addr = new XRLabel() { Name = "rh_const_addr" };
            this.xrTbRow.Cells.AddRange(new XRTableCell[] { this.d_no, this.d_remarks, this.d_pname, this.d_norm, this.d_unit, this.d_qty, this.d_price, this.d_sup_amt, this.d_vat, this.d_tot_amt });
            this.xrTableRow10.Cells.AddRange(new XRTableCell[] { this.pf_Title_Sum, this.pf_Sum_qty, this.pf_Sum_sup_amt, this.pf_Sum_vat, this.pf_Sum_tot_amt, this.pf_empty });
            this.xrTableRow13.Cells.AddRange(new XRTableCell[] { this.pf_Title_Memo, this.pf_Remarks });
            this.xrTableRow14.Cells.AddRange(new XRTableCell[] { this.xrTableCell33, this.xrTableCell34 });
            this.xrTableRow9.Cells.AddRange(new XRTableCell[] { this.rf_Title_Sum, this.rf_Sum_qty, this.rf_Sum_sup_amt, this.rf_Sum_vat, this.rf_Sum_tot_amt, this.rf_empty });
            this.xrTableRow11.Cells.AddRange(new XRTableCell[] { this.rf_Title_Memo, this.rf_Remarks });
            this.xrTableRow12.Cells.AddRange(new XRTableCell[] { this.xrTableCell18, this.xrTableCell20 });
            this.xrTableRow2.Cells.AddRange(new XRTableCell[] { this.ph_Title_Report });
            this.xrTableRow1.Cells.AddRange(new XRTableCell[] { this.ph_Estidate, this.xrTableCell2, this.ph_comp_sn });
            this.xrTableRow15.Cells.AddRange(new XRTableCell[] { this.xrTableCell4, this.xrTableCell5, this.xrTableCell6, this.xrTableCell8 });
            this.xrTableRow3.Cells.AddRange(new XRTableCell[] { this.ph_cust_Telno, this.xrTableCell27, this.xrTableCell11, this.ph_comp_name, this.xrTableCell7, this.ph_ceo_name });
            this.xrTableRow16.Cells.AddRange(new XRTableCell[] { this.ph_cust_Title, this.xrTableCell16, this.xrTableCell24, this.xrTableCell26, this.xrTableCell31, this.xrTableCell32 });
            this.xrTableRow4.Cells.AddRange(new XRTableCell[] { this.ph_cust_Refer, this.xrTableCell28, this.xrTableCell15, this.ph_addr_m });
            this.xrTableRow5.Cells.AddRange(new XRTableCell[] { this.ph_cust_Paytype, this.xrTableCell29, this.xrTableCell19, this.ph_biz_item1 });
            this.xrTableRow17.Cells.AddRange(new XRTableCell[] { this.ph_cust_Validate, this.xrTableCell36, this.xrTableCell37, this.ph_biz_status, this.xrTableCell39, this.ph_biz_item });
            this.xrTableRow18.Cells.AddRange(new XRTableCell[] { this.ph_cust_Deliverydate, this.xrTableCell42, this.xrTableCell43, this.xrTableCell44, this.xrTableCell45, this.xrTableCell46 });
            this.xrTableRow6.Cells.AddRange(new XRTableCell[] { this.ph_estimateMungu, this.xrTableCell30, this.xrTableCell23, this.ph_telno, this.xrTableCell25, this.ph_faxno });
            this.xrTableRow7.Cells.AddRange(new XRTableCell[] { this.ph_Title_Sum, this.ph_Sum_tot_amt, this.xrTableCell1, this.ph_cust_name, this.xrTableCell3, this.xrTableCell9, this.xrTableCell10 });
            this.xrTableRow19.Cells.AddRange(new XRTableCell[] { this.rh_Title_Report });
            this.xrTableRow20.Cells.AddRange(new XRTableCell[] { this.rh_Estidate, this.xrTableCell14, this.xrTableCell17, this.rh_comp_sn });
            this.xrTableRow21.Cells.AddRange(new XRTableCell[] { this.xrTableCell22, this.rh_cust_name, this.xrTableCell38, this.xrTableCell40, this.xrTableCell41, this.xrTableCell47, this.xrTableCell48, this.xrTableCell49 });
            this.xrTableRow22.Cells.AddRange(new XRTableCell[] { this.rh_cust_Telno, this.xrTableCell51, this.xrTableCell52, this.rh_comp_name, this.xrTableCell54, this.rh_ceo_name });
            this.xrTableRow23.Cells.AddRange(new XRTableCell[] { this.rh_cust_Title, this.xrTableCell57, this.xrTableCell58, this.xrTableCell59, this.xrTableCell60, this.xrTableCell61 });
            this.xrTableRow24.Cells.AddRange(new XRTableCell[] { this.rh_cust_Refer, this.xrTableCell63, this.xrTableCell64, this.rh_addr_m });
            this.xrTableRow25.Cells.AddRange(new XRTableCell[] { this.rh_cust_Paytype, this.xrTableCell67, this.xrTableCell68, this.xrTableCell69 });
            this.xrTableRow26.Cells.AddRange(new XRTableCell[] { this.rh_cust_Validate, this.xrTableCell71, this.xrTableCell72, this.rh_biz_status, this.xrTableCell74, this.rh_biz_item });
            this.xrTableRow27.Cells.AddRange(new XRTableCell[] { this.rh_cust_Deliverydate, this.xrTableCell77, this.xrTableCell78, this.xrTableCell79, this.xrTableCell80, this.xrTableCell81 });
            this.xrTableRow28.Cells.AddRange(new XRTableCell[] { this.rh_estimateMungu, this.xrTableCell83, this.xrTableCell84, this.rh_telno, this.xrTableCell86, this.rh_faxno });
            this.xrTableRow29.Cells.AddRange(new XRTableCell[] { this.rh_Title_Sum, this.rh_Sum_tot_amt });
            this.xrTableRow8.Cells.AddRange(new XRTableCell[] { this.ph_no, this.ph_pname, this.ph_norm, this.ph_unit, this.ph_qty, this.ph_price, this.ph_sup_amt, this.ph_vat, this.ph_tot_amt, this.ph_remarks, this.ph_pcode2, this.d_pcode2, this.pf_sum_price, this.rf_sum_price, this.d_dc, this.pf_Sum_dc, this.rf_Sum_dc, this.ph_dc, this.d_packqty, this.pf_Sum_packqty, this.rf_Sum_packqty, this.ph_packqty });
            this.xrTable_D.Rows.AddRange(new XRTableRow[] { this.xrTbRow });
            this.xrTable_PF.Rows.AddRange(new XRTableRow[] { this.xrTableRow10, this.xrTableRow13, this.xrTableRow14 });
            this.xrTable_RF.Rows.AddRange(new XRTableRow[] { this.xrTableRow9, this.xrTableRow11, this.xrTableRow12 });
            this.xrTable_PH1.Rows.AddRange(new XRTableRow[] { this.xrTableRow2, this.xrTableRow1, this.xrTableRow15, this.xrTableRow3, this.xrTableRow16, this.xrTableRow4, this.xrTableRow5, this.xrTableRow17, this.xrTableRow18, this.xrTableRow6, this.xrTableRow7 });
            this.xrTable_RH1.Rows.AddRange(new XRTableRow[] { this.xrTableRow19, this.xrTableRow20, this.xrTableRow21, this.xrTableRow22, this.xrTableRow23, this.xrTableRow24, this.xrTableRow25, this.xrTableRow26, this.xrTableRow27, this.xrTableRow28, this.xrTableRow29 });
            this.xrTable_PH2.Rows.AddRange(new XRTableRow[] { this.xrTableRow8 });
            this.Detail.Controls.AddRange(new XRControl[] { this.lblMidx, this.xrTable_D, this.lbl_Title_Report, this.lbl_Title_Report2, this.lblMidx2, this.lblEstimateNo, this.d_PicBlank });
            this.TopMargin.Controls.AddRange(new XRControl[] { this.tm_PageInfo });
            this.PageHeader.Controls.AddRange(new XRControl[] { this.ph_PageInfo, this.ph_PicSeal, this.xrTable_PH1, this.xrTable_PH2 });
            this.PageFooter.Controls.AddRange(new XRControl[] { this.xrTable_PF });
            this.ReportFooter.Controls.AddRange(new XRControl[] { this.xrTable_RF });
            this.ReportHeader.Controls.AddRange(new XRControl[] { this.xrTable_RH1, this.rh_PicSeal, this.rh_PageInfo, this.rh_charge_name, this.rh_charge_hp_no, this.rh_const_addr });
            this.Bands.AddRange(new Band[] { this.TopMargin, this.ReportHeader, this.PageHeader, this.GroupHeader1, this.Detail, this.ReportFooter, this.PageFooter, this.BottomMargin });
            this.d_PicBlank.BeforePrint += new System.Drawing.Printing.PrintEventHandler(this.d_PicBlank_BeforePrint);
        }
    }
}
