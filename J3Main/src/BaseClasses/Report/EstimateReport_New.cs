/*
 * Builds a printable estimate as a DevExpress report from a header row, a detail DataTable and a
 * dictionary of print options. The constructor creates the controls, copies the detail table and
 * picks the old or new layout. It then works out item rows per page from the remark line count,
 * shows or hides the header and footer bands and pads the detail rows. Next it sets band and row
 * heights and fills the header, detail and footer. Last it sets the total-amount text and, if zero
 * amounts are to be hidden, attaches a print handler to the table cells. The fields m_Items,
 * m_dDatatable and m_iDetailRow carry data between these steps, and the copied table is released
 * before the constructor ends.
 */
#pragma warning disable 1591

namespace J3Main.BaseClasses.Report
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Drawing.Printing;
    using DevExpress.XtraPrinting;
    using DevExpress.XtraReports.UI;
    using MjLib;

    /// <summary>
    ///  견적서 인쇄용
    /// </summary>
    public partial class EstimateReport_New : DevExpress.XtraReports.UI.XtraReport
    {
        #region fields

        /// <summary>
        /// Ten flags that start out all false; the constructor shown never sets them.
        /// </summary>
        private bool[] m_bChangeBorders = new bool[10];
        /// <summary>
        /// Starts at -1, which lies outside any 0-based cell index.
        /// </summary>
        private int m_iLastCellIndex = -1;
        /// <summary>
        /// Holds the type argument passed to the constructor; it stays empty if construction stops
        /// early.
        /// </summary>
        private string printType = "";

        #endregion

        #region construtors
        /// <summary>
        /// 견적서내역_Detail 탭에 대한 프린트 출력(저장된 견적서 프린트)
        /// </summary>
        /// <param name="phDataSource"></param>
        /// <param name="dDataSource"></param>
        /// <param name="pfDataSource"></param>
        /// <param name="officeRow"></param>
        /// <param name="hangle_tot_amt"></param>
        /// <param name="CellWith"></param>
        /// <param name="printGridWith"></param>
        /// <param name="Items"></param>
        /// <param name="type"></param>
        public EstimateReport_New(Object phDataSource, Object dDataSource, Object pfDataSource, Object officeRow, string hangle_tot_amt, double[] CellWith, double printGridWith, Dictionary<string, object> Items, string type)
        {
            // This must run first, because every later step reads or writes the bands and cells
            // created here.
            this.InitializeComponent();

            // With no detail data, a warning is shown and construction stops before any option is
            // read.
            if (dDataSource == null)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str03651, GMod.GetApplicationProductName());
                // The early return leaves m_Items, the copied table and all layout settings unset,
                // so the report keeps only its empty bands.
                return;
            }

            // The user configuration is read only after the null check, so a missing detail table
            // never loads it.
            m_cfgForm = GMod.GetUserConfig("EstimateSaveUC", 1);
            printType = type;
            m_Items = Items;

            // dDataSource must be a DataTable and phDataSource a DataRow with a "remarks" column;
            // otherwise the casts or the later column lookups throw.
            this.CopyDataTable((System.Data.DataTable)dDataSource);
            DataRow ph = (DataRow)phDataSource;

            // This default is overwritten in both layout branches below.
            int ApageProdRowCnt = 20;
            int RemarkLineCnt = 0;

            // Width used to count how many lines the remarks wrap to. It is the page width minus
            // both margins and the title memo column, scaled by 0.952.
            float estimateRemarkWidthF = (this.PageWidth - this.Margins.Left - this.Margins.Right - this.rf_Title_Memo.WidthF) * 0.952f;
            // Every option read with a (bool) cast must be present in Items and boxed as bool, or
            // the cast throws.
            if ((bool)m_Items["견적서인쇄_구양식사용"] == false)
            {
                if ((bool)m_Items["견적서인쇄_견적비고인쇄"])
                {
                    // Counts the lines the remark text wraps to at the given width and in the
                    // remarks cell's font.
                    RemarkLineCnt += this.GetLineCount(ph["remarks"].ToString(), this.rf_Remarks.Font, estimateRemarkWidthF, 0, 0);
                }

                if ((bool)m_Items["견적서인쇄_계좌번호인쇄"])
                {
                    // A non-empty account number always counts as exactly one extra line, however
                    // long it is.
                    if(m_Items["견적서인쇄_계좌번호"].ToString() != string.Empty)
                    {
                        RemarkLineCnt++;
                    }
                }

                // Up to 4 remark lines fit in the footer's base height. Each extra line takes one
                // item row from the 20 per page; for example, 7 lines gives 20 - 3 = 17 rows.
                if (RemarkLineCnt > 4)
                {
                    ApageProdRowCnt = 20 - (RemarkLineCnt - 4);
                }
                else
                {
                    ApageProdRowCnt = 20;
                }

                // Rows in the new layout get a fixed height later, so the cell does not wrap and
                // each item stays on one row.
                d_2.WordWrap = false;
            }
            else
            {
                d_2.WordWrap = true;
                // The old layout takes its rows per page directly from the print options.
                ApageProdRowCnt = Convert.ToInt32(m_Items["견적서인쇄_상품라인수"]);
            }

            // Items are counted before FillDetailEmpty adds padding rows, so the padding never
            // changes this count.
            m_iDetailRow = m_dDatatable.Rows.Count;

            // A trailing row with an empty pname is not counted as an item. This assumes the table
            // has at least one row.
            if (m_dDatatable.Rows[m_dDatatable.Rows.Count - 1]["pname"].ToString().Equals(""))
            {
                m_iDetailRow = m_iDetailRow - 1;
            }

            // The new layout and per-page totals use page header and footer bands, and the detail
            // is padded to full pages. In the new layout, the final-page total option moves the
            // totals into the report footer instead.
            if ((bool)m_Items["견적서인쇄_페이지마다합계인쇄"] || (bool)m_Items["견적서인쇄_구양식사용"] == false)
            {
                tm_PageInfo.Visible = false;
                ReportHeader.Visible = false;
                ReportFooter.Visible = false;
                if ((bool)m_Items["견적서인쇄_마지막장총합계"] && (bool)m_Items["견적서인쇄_구양식사용"] == false)
                {
                    PageFooter.Visible = false;
                    ReportFooter.Visible = true;
                }
                lblEstimateNo.Visible = false;
                // Rows per page here already account for the remark lines that push into the
                // footer.
                FillDetailEmpty(m_dDatatable, ApageProdRowCnt);
            }
            else
            {
                rh_PageInfo.Visible = false;
                PageHeader.Visible = false;
                PageFooter.Visible = false;

                // In the old layout with one final total, padding to a page's row count applies
                // only when all items fit on one page.
                if (m_dDatatable.Rows.Count <= ApageProdRowCnt)
                {
                    FillDetailEmpty(m_dDatatable, ApageProdRowCnt);
                }
                else
                {
                    // For example, with 20 rows per page, 18 items take the branch above, while 25
                    // items come here with 0.
                    FillDetailEmpty(m_dDatatable, 0);
                }
            }

            this.ReportSettings();
            // Both widths are stored before SetCellSize is called.
            m_PrintGridWith = printGridWith;
            this.m_xrTableWith = this.xrTable_PH1.WidthF;
            this.SetCellSize();

            if ((bool)m_Items["견적서인쇄_구양식사용"] == false)
            {
                // This is only a starting height. It is replaced below once the row count per page
                // is known.
                xrTable_D.HeightF = 41.5f - 9.625f; //31.875
                Detail.HeightF = 41.5f - 9.625f;//31.875
                // KeepTogether stops the report footer table from being split across two pages.
                xrTable_RF.KeepTogether = true;
                float dif = 0;

                if (RemarkLineCnt > 4)
                {
                    int attach_line = RemarkLineCnt - 4;
                    // Each remark line past the fourth adds 17.306665 to the footer; for example,
                    // 6 lines add 2 × 17.306665 ≈ 34.61.
                    dif = 17.306665f * attach_line;
                    ReportFooter.HeightF += dif;                                                    
                    PageFooter.HeightF += dif;
                    xrTable_RF.HeightF += dif;
                    xrTable_PF.HeightF += dif;

                    //신규 양식에서 라인이 늘어날 경우 기본 높이를 재설정 해주는 부분
                    float newHeight = PageFooter.HeightF;
                    // After the footer grows, both total rows are fixed at 38. The report footer,
                    // page footer and both footer tables then all take the grown page footer
                    // height, so they stay equal.
                    xrTableRow9.HeightF = 38;
                    xrTableRow10.HeightF = 38;
                    ReportFooter.HeightF = newHeight;
                    PageFooter.HeightF = newHeight;
                    xrTable_RF.HeightF = newHeight;
                    xrTable_PF.HeightF = newHeight;
                }

                // The detail area's height (649 minus the footer growth) is shared evenly across
                // the rows. With no extra lines and 20 rows, each row is 32.45; with 7 remark
                // lines, (649 - 51.92) / 17 ≈ 35.12.
                float breakLine = 646 - dif + 3;
                xrTable_D.HeightF = breakLine / ApageProdRowCnt;
                Detail.HeightF = breakLine / ApageProdRowCnt;
            }
            else
            {
                float dif = 0;
                //비고란이 넘어갈경우 높이를 넘어간 만큼 더 늘려준다.
                if ((bool)m_Items["견적서인쇄_비고길면_비고높이_자동"])
                {
                    int RemarkLineCnt_cal = 0;
                    if ((bool)m_Items["견적서인쇄_견적비고인쇄"])
                    {
                        RemarkLineCnt_cal += this.GetLineCount(ph["remarks"].ToString(), this.rf_Remarks.Font, estimateRemarkWidthF, 0, 0);
                    }
                    if ((bool)m_Items["견적서인쇄_계좌번호인쇄"])
                    {
                        if (m_Items["견적서인쇄_계좌번호"].ToString() != string.Empty)
                        {
                            RemarkLineCnt_cal++;
                        }
                    }

                    if (RemarkLineCnt_cal > 4)
                    {
                        int attach_line = RemarkLineCnt_cal - 4;
                        dif = 17.306665f * attach_line;
                        ReportFooter.HeightF += dif;
                        PageFooter.HeightF += dif;
                        xrTable_RF.HeightF += dif;
                        xrTable_PF.HeightF += dif;

                        //신규 양식에서 라인이 늘어날 경우 기본 높이를 재설정 해주는 부분
                        float newHeight = PageFooter.HeightF;
                        xrTableRow9.HeightF = 38;
                        xrTableRow10.HeightF = 38;
                        ReportFooter.HeightF = newHeight;
                        PageFooter.HeightF = newHeight;
                        xrTable_RF.HeightF = newHeight;
                        xrTable_PF.HeightF = newHeight;
                    }
                }
                if ((bool)m_Items["견적서인쇄_라인수고정"])
                {
                    // The fixed line count gets the footer growth as well, so the item rows can
                    // leave room for the longer footer.
                    SetFixedProdLine(ApageProdRowCnt, dif);
                }

                // Old-layout detail cells grow and wrap, so long text makes a row taller instead
                // of being cut off.
                this.d_1.CanGrow = true;
                this.d_1.WordWrap = true;
                this.d_2.CanGrow = true;
                this.d_2.WordWrap = true;
                this.d_3.CanGrow = true;
                this.d_3.WordWrap = true;
                this.d_4.CanGrow = true;
                this.d_4.WordWrap = true;
                this.d_5.CanGrow = true;
                this.d_5.WordWrap = true;
                this.d_6.CanGrow = true;
                this.d_6.WordWrap = true;
                this.d_7.CanGrow = true;
                this.d_7.WordWrap = true;
                this.d_8.CanGrow = true;
                this.d_8.WordWrap = true;
                this.d_9.CanGrow = true;
                this.d_9.WordWrap = true;
                this.d_10.CanGrow = true;
                this.d_10.WordWrap = true;
                this.d_11.CanGrow = true;
                this.d_11.WordWrap = true;
                this.d_12.CanGrow = true;
                this.d_12.WordWrap = true;
                this.d_13.CanGrow = true;
                this.d_13.WordWrap = true;
                this.d_14.CanGrow = true;
                this.d_14.WordWrap = true;
                this.d_16.CanGrow = true;
                this.d_16.WordWrap = true;
                this.d_17.CanGrow = true;
                this.d_17.WordWrap = true;
                this.d_18.CanGrow = true;
                this.d_18.WordWrap = true;
                this.d_19.CanGrow = true;
                this.d_19.WordWrap = true;
                this.d_20.CanGrow = true;
                this.d_20.WordWrap = true;
                this.d_21.CanGrow = true;
                this.d_21.WordWrap = true;
                this.d_22.CanGrow = true;
                this.d_22.WordWrap = true;
                this.d_23.CanGrow = true;
                this.d_23.WordWrap = true;
                this.d_24.CanGrow = true;
                this.d_24.WordWrap = true;
                this.d_25.CanGrow = true;
                this.d_25.WordWrap = true;
            }

            // These run after all band heights are final.
            this.SetPageHeader(phDataSource, officeRow);
            this.SetDetail();
            this.SetPageFooter(phDataSource);

            // Column names are set after the detail has been filled.
            this.SetColumnsName();

            // The page header total always gets the text at first; the report header total depends
            // on the option below.
            this.ph_Sum_tot_amt.Text = hangle_tot_amt;

            if ((bool)m_Items["견적서인쇄_합계인쇄"])
            {
                this.rh_Sum_tot_amt.Text = hangle_tot_amt;
            }
            else
            {
                this.rh_Sum_tot_amt.Text = "";
            }

            // Excluding the total overrides the choice just made, so this check must come after
            // it.
            if ((bool)m_Items["견적서인쇄_합계금액인쇄제외"])
            {
                this.rh_Sum_tot_amt.Text = "";
                this.ph_Sum_tot_amt.Text = "";
            }

            // Clearing these locals and parameters only drops this method's own references; the
            // caller's objects are left as they are.
            ph = null;

            phDataSource = null;
            dDataSource = null;
            pfDataSource = null;
            officeRow = null;
            hangle_tot_amt = string.Empty;
            // The copied table is released here, so nothing after this point may use m_dDatatable.
            m_dDatatable = null;

            #region "견적서인쇄_금액0표시"

            // The handler is attached only when zero amounts are not to be shown. It reaches only
            // tables placed directly in a band, not tables nested deeper.
            if ((bool)m_Items["견적서인쇄_금액0표시"] == false)
            {
                // Only the bands' direct child controls are checked, and a cell is hooked only
                // when that control is an XRTable.
                foreach (XRControl band in this.Bands)
                {
                    foreach (XRControl cBand in band.Controls)
                    {
                        XRTable xTable = cBand as XRTable;
                        if (xTable != null)
                        {
                            foreach (XRTableRow row in xTable.Rows)
                            {
                                foreach (XRTableCell cell in row.Cells)
                                {
                                    // The constructor runs once, so each cell gets this handler a
                                    // single time.
                                    cell.BeforePrint += new PrintEventHandler(this.Control_BeforePrint);
                                }
                            }
                        }
                    }
                }
            }

            #endregion
        }
        #endregion

        #region inherited methods
        /// <summary>
        /// DataTable 객체에 대해서 Copy 하는 기능을 제공합니다.
        /// </summary>
        /// <param name="table"></param>
        private void CopyDataTable(DataTable table)
        {
            // Working on a copy keeps changes made by this report off the caller's table.
            this.m_dDatatable = table.Copy();
        }
        #endregion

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
            this.ph_PageInfo = new XRPageInfo() { Name = "ph_PageInfo" };
            this.lbl_Title_Report = new XRLabel() { Name = "lbl_Title_Report" };
            this.d_1 = new XRTableCell() { Name = "d_1" };
            this.d_2 = new XRTableCell() { Name = "d_2" };
            this.d_3 = new XRTableCell() { Name = "d_3" };
            this.d_4 = new XRTableCell() { Name = "d_4" };
            this.d_7 = new XRTableCell() { Name = "d_7" };
            this.d_8 = new XRTableCell() { Name = "d_8" };
            this.d_9 = new XRTableCell() { Name = "d_9" };
            this.d_10 = new XRTableCell() { Name = "d_10" };
            this.ph_PicSeal = new XRPictureBox() { Name = "ph_PicSeal" };
            this.PageFooter = new PageFooterBand() { Name = "PageFooter" };
            this.xrTable_PF = new XRTable() { Name = "xrTable_PF" };
            this.xrTableRow10 = new XRTableRow() { Name = "xrTableRow10" };
            this.pf_Title_Sum = new XRTableCell() { Name = "pf_Title_Sum" };
            this.pf_5 = new XRTableCell() { Name = "pf_5" };
            this.pf_9 = new XRTableCell() { Name = "pf_9" };
            this.pf_10 = new XRTableCell() { Name = "pf_10" };
            this.pf_11 = new XRTableCell() { Name = "pf_11" };
            this.pf_14 = new XRTableCell() { Name = "pf_14" };
            this.xrTableRow13 = new XRTableRow() { Name = "xrTableRow13" };
            this.pf_Title_Memo = new XRTableCell() { Name = "pf_Title_Memo" };
            this.pf_Remarks = new XRTableCell() { Name = "pf_Remarks" };
            this.xrTableRow14 = new XRTableRow() { Name = "xrTableRow14" };
            this.xrTableCell33 = new XRTableCell() { Name = "xrTableCell33" };
            this.ReportFooter = new ReportFooterBand() { Name = "ReportFooter" };
            this.xrTable_RF = new XRTable() { Name = "xrTable_RF" };
            this.xrTableRow9 = new XRTableRow() { Name = "xrTableRow9" };
            this.rf_Title_Sum = new XRTableCell() { Name = "rf_Title_Sum" };
            this.rf_5 = new XRTableCell() { Name = "rf_5" };
            this.rf_9 = new XRTableCell() { Name = "rf_9" };
            this.rf_10 = new XRTableCell() { Name = "rf_10" };
            this.rf_11 = new XRTableCell() { Name = "rf_11" };
            this.rf_14 = new XRTableCell() { Name = "rf_14" };
            this.xrTableRow11 = new XRTableRow() { Name = "xrTableRow11" };
            this.rf_Title_Memo = new XRTableCell() { Name = "rf_Title_Memo" };
            this.rf_Remarks = new XRTableCell() { Name = "rf_Remarks" };
            this.xrTableRow12 = new XRTableRow() { Name = "xrTableRow12" };
            this.xrTableCell18 = new XRTableCell() { Name = "xrTableCell18" };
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
            this.ph_1 = new XRTableCell() { Name = "ph_1" };
            this.ph_2 = new XRTableCell() { Name = "ph_2" };
            this.ph_3 = new XRTableCell() { Name = "ph_3" };
            this.ph_4 = new XRTableCell() { Name = "ph_4" };
            this.ph_7 = new XRTableCell() { Name = "ph_7" };
            this.ph_8 = new XRTableCell() { Name = "ph_8" };
            this.ph_9 = new XRTableCell() { Name = "ph_9" };
            this.ph_10 = new XRTableCell() { Name = "ph_10" };
            this.ph_11 = new XRTableCell() { Name = "ph_11" };
            this.lblEstimateNo = new XRLabel() { Name = "lblEstimateNo" };
            this.ph_12 = new XRTableCell() { Name = "ph_12" };
            this.d_12 = new XRTableCell() { Name = "d_12" };
            this.rh_charge_name = new XRLabel() { Name = "rh_charge_name" };
            this.pf_8 = new XRTableCell() { Name = "pf_8" };
            this.rf_8 = new XRTableCell() { Name = "rf_8" };
            this.d_PicBlank = new XRPictureBox() { Name = "d_PicBlank" };
            this.rh_charge_hp_no = new XRLabel() { Name = "rh_charge_hp_no" };
            this.d_6 = new XRTableCell() { Name = "d_6" };
            this.pf_7 = new XRTableCell() { Name = "pf_7" };
            this.rf_7 = new XRTableCell() { Name = "rf_7" };
            this.ph_6 = new XRTableCell() { Name = "ph_6" };
            this.d_5 = new XRTableCell() { Name = "d_5" };
            this.pf_6 = new XRTableCell() { Name = "pf_6" };
            this.rf_6 = new XRTableCell() { Name = "rf_6" };
            this.ph_5 = new XRTableCell() { Name = "ph_5" };
            this.pf_2 = new XRTableCell() { Name = "pf_2" };
            this.pf_3 = new XRTableCell() { Name = "pf_3" };
            this.pf_4 = new XRTableCell() { Name = "pf_4" };
            this.rf_2 = new XRTableCell() { Name = "rf_2" };
            this.rf_3 = new XRTableCell() { Name = "rf_3" };
            this.rf_4 = new XRTableCell() { Name = "rf_4" };
            this.d_13 = new XRTableCell() { Name = "d_13" };
            this.d_14 = new XRTableCell() { Name = "d_14" };
            this.pf_12 = new XRTableCell() { Name = "pf_12" };
            this.pf_13 = new XRTableCell() { Name = "pf_13" };
            this.rf_12 = new XRTableCell() { Name = "rf_12" };
            this.rf_13 = new XRTableCell() { Name = "rf_13" };
            this.ph_13 = new XRTableCell() { Name = "ph_13" };
            this.ph_14 = new XRTableCell() { Name = "ph_14" };
            this.pf_1 = new XRTableCell() { Name = "pf_1" };
            this.rf_1 = new XRTableCell() { Name = "rf_1" };
            this.rh_const_addr = new XRLabel() { Name = "rh_const_addr" };
            this.d_11 = new XRTableCell() { Name = "d_11" };
            this.ph_15 = new XRTableCell() { Name = "ph_15" };
            this.d_15 = new XRTableCell() { Name = "d_15" };
            this.pf_25 = new XRTableCell() { Name = "pf_25" };
            this.xrTableCell20 = new XRTableCell() { Name = "xrTableCell20" };
            this.rf_25 = new XRTableCell() { Name = "rf_25" };
            this.xrTableCell21 = new XRTableCell() { Name = "xrTableCell21" };
            this.d_16 = new XRTableCell() { Name = "d_16" };
            this.d_17 = new XRTableCell() { Name = "d_17" };
            this.d_18 = new XRTableCell() { Name = "d_18" };
            this.d_19 = new XRTableCell() { Name = "d_19" };
            this.d_20 = new XRTableCell() { Name = "d_20" };
            this.d_21 = new XRTableCell() { Name = "d_21" };
            this.d_22 = new XRTableCell() { Name = "d_22" };
            this.d_23 = new XRTableCell() { Name = "d_23" };
            this.d_24 = new XRTableCell() { Name = "d_24" };
            this.d_25 = new XRTableCell() { Name = "d_25" };
            this.pf_15 = new XRTableCell() { Name = "pf_15" };
            this.pf_16 = new XRTableCell() { Name = "pf_16" };
            this.pf_17 = new XRTableCell() { Name = "pf_17" };
            this.pf_18 = new XRTableCell() { Name = "pf_18" };
            this.pf_19 = new XRTableCell() { Name = "pf_19" };
            this.pf_20 = new XRTableCell() { Name = "pf_20" };
            this.pf_21 = new XRTableCell() { Name = "pf_21" };
            this.pf_22 = new XRTableCell() { Name = "pf_22" };
            this.pf_23 = new XRTableCell() { Name = "pf_23" };
            this.pf_24 = new XRTableCell() { Name = "pf_24" };
            this.rf_15 = new XRTableCell() { Name = "rf_15" };
            this.rf_16 = new XRTableCell() { Name = "rf_16" };
            this.rf_17 = new XRTableCell() { Name = "rf_17" };
            this.rf_18 = new XRTableCell() { Name = "rf_18" };
            this.rf_19 = new XRTableCell() { Name = "rf_19" };
            this.rf_20 = new XRTableCell() { Name = "rf_20" };
            this.rf_21 = new XRTableCell() { Name = "rf_21" };
            this.rf_22 = new XRTableCell() { Name = "rf_22" };
            this.rf_23 = new XRTableCell() { Name = "rf_23" };
            this.rf_24 = new XRTableCell() { Name = "rf_24" };
            this.ph_16 = new XRTableCell() { Name = "ph_16" };
            this.ph_17 = new XRTableCell() { Name = "ph_17" };
            this.ph_18 = new XRTableCell() { Name = "ph_18" };
            this.ph_19 = new XRTableCell() { Name = "ph_19" };
            this.ph_20 = new XRTableCell() { Name = "ph_20" };
            this.ph_21 = new XRTableCell() { Name = "ph_21" };
            this.ph_22 = new XRTableCell() { Name = "ph_22" };
            this.ph_23 = new XRTableCell() { Name = "ph_23" };
            this.ph_24 = new XRTableCell() { Name = "ph_24" };
            this.ph_25 = new XRTableCell() { Name = "ph_25" };
            this.xrTbRow.Cells.AddRange(new XRTableCell[] { this.d_no, this.d_1, this.d_2, this.d_3, this.d_4, this.d_7, this.d_8, this.d_9, this.d_10 });
            this.xrTableRow10.Cells.AddRange(new XRTableCell[] { this.pf_Title_Sum, this.pf_5, this.pf_9, this.pf_10, this.pf_11, this.pf_14 });
            this.xrTableRow13.Cells.AddRange(new XRTableCell[] { this.pf_Title_Memo, this.pf_Remarks });
            this.xrTableRow14.Cells.AddRange(new XRTableCell[] { this.xrTableCell33 });
            this.xrTableRow9.Cells.AddRange(new XRTableCell[] { this.rf_Title_Sum, this.rf_5, this.rf_9, this.rf_10, this.rf_11, this.rf_14 });
            this.xrTableRow11.Cells.AddRange(new XRTableCell[] { this.rf_Title_Memo, this.rf_Remarks });
            this.xrTableRow12.Cells.AddRange(new XRTableCell[] { this.xrTableCell18 });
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
            this.xrTableRow8.Cells.AddRange(new XRTableCell[] { this.ph_no, this.ph_1, this.ph_2, this.ph_3, this.ph_4, this.ph_7, this.ph_8, this.ph_9, this.ph_10, this.ph_11, this.ph_12, this.d_12, this.pf_8, this.rf_8, this.d_6, this.pf_7, this.rf_7, this.ph_6, this.d_5, this.pf_6, this.rf_6, this.ph_5, this.pf_2, this.pf_3, this.pf_4, this.rf_2, this.rf_3, this.rf_4, this.d_13, this.d_14, this.pf_12, this.pf_13, this.rf_12, this.rf_13, this.ph_13, this.ph_14, this.pf_1, this.rf_1, this.d_11, this.ph_15, this.d_15, this.pf_25, this.xrTableCell20, this.rf_25, this.xrTableCell21, this.d_16, this.d_17, this.d_18, this.d_19, this.d_20, this.d_21, this.d_22, this.d_23, this.d_24, this.d_25, this.pf_15, this.pf_16, this.pf_17, this.pf_18, this.pf_19, this.pf_20, this.pf_21, this.pf_22, this.pf_23, this.pf_24, this.rf_15, this.rf_16, this.rf_17, this.rf_18, this.rf_19, this.rf_20, this.rf_21, this.rf_22, this.rf_23, this.rf_24, this.ph_16, this.ph_17, this.ph_18, this.ph_19, this.ph_20, this.ph_21, this.ph_22, this.ph_23, this.ph_24, this.ph_25 });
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

#pragma warning restore 1591
