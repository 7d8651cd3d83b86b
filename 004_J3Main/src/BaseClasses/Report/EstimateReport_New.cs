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

        private bool[] m_bChangeBorders = new bool[10];
        private int m_iLastCellIndex = -1;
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
            this.InitializeComponent();

            // With no detail data, a warning is shown and construction stops before any option is
            // read.
            if (dDataSource == null)
            {
                MsgBox.ShowExclamation(Properties.Resources.Str03651, GMod.GetApplicationProductName());
                return;
            }

            m_cfgForm = GMod.GetUserConfig("EstimateSaveUC", 1);
            printType = type;
            m_Items = Items;

            this.CopyDataTable((System.Data.DataTable)dDataSource);
            DataRow ph = (DataRow)phDataSource;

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
                    RemarkLineCnt += this.GetLineCount(ph["remarks"].ToString(), this.rf_Remarks.Font, estimateRemarkWidthF, 0, 0);
                }

                if ((bool)m_Items["견적서인쇄_계좌번호인쇄"])
                {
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

                d_2.WordWrap = false;
            }
            else
            {
                d_2.WordWrap = true;
                // The old layout takes its rows per page directly from the print options.
                ApageProdRowCnt = Convert.ToInt32(m_Items["견적서인쇄_상품라인수"]);
            }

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
                    FillDetailEmpty(m_dDatatable, 0);
                }
            }

            this.ReportSettings();
            m_PrintGridWith = printGridWith;
            this.m_xrTableWith = this.xrTable_PH1.WidthF;
            this.SetCellSize();

            if ((bool)m_Items["견적서인쇄_구양식사용"] == false)
            {
                // This is only a starting height. It is replaced below once the row count per page
                // is known.
                xrTable_D.HeightF = 41.5f - 9.625f; //31.875
                Detail.HeightF = 41.5f - 9.625f;//31.875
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

            this.SetColumnsName();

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
    }
}

#pragma warning restore 1591
