/*
 * Lays out the estimate report's item table from the per-column widths in m_CellWith and the
 * options read from m_Items. SetCellSize scales each visible header cell to the table width,
 * copies those widths to the detail row and to both summary rows (pf_ and rf_ cells), then
 * stretches one summary cell to close any gap. CellWithResize does the scaling and relies on
 * m_iLastCellIndex and the running total m_SumCellWith. SetFixedProdLine fixes the detail-row
 * height so a set number of rows fits each page. The BeforePrint handlers and SetCellTopBorders
 * change visibility, text and borders row by row during generation, keeping counters and flags in
 * fields between calls.
 */
using System;

namespace J3Main.BaseClasses.Report
{
    partial class EstimateReport
    {

        // 셀의 인쇄영역 너비에 따른 설정
        private void SetCellSize()
        {
            // Finds the highest visible column index, which becomes m_iLastCellIndex. It must be
            // known before any resizing, because CellWithResize gives that cell the leftover
            // width. Example: positive widths at 0, 1 and 10, with 0 at 11, make 10 the last
            // index.
            for (int i = 0; i < m_CellWith.Length; i++)
            {
                // 입력된 값(길이)이 0보다 클때
                if (m_CellWith[i] > 0)
                {
                    // The option is unboxed with (int), so m_Items must hold a boxed int under
                    // this key or the cast throws InvalidCastException. Under setting 3 the VAT
                    // column 8 is never passed to CellWithResize below, so it is kept out of the
                    // last-index choice. Otherwise a cell that is never sized could become the one
                    // meant to take the remainder.
                    if ((int)m_Items["견적서인쇄_부가세설정"] == 3) // 3:부가세 셀 미사용
                    {
                        if (i != 8) // 8(부가세셀을 제외하고)
                        {
                            m_iLastCellIndex = i;
                        }
                    }
                    else
                    {
                        m_iLastCellIndex = i;
                    }
                }
            }

            if ((int)m_Items["견적서인쇄_부가세설정"] == 1 || (int)m_Items["견적서인쇄_부가세설정"] == 2 || (int)m_Items["견적서인쇄_부가세설정"] == 4) // 1:부가세별도, 부가세포함, 4:부가세선택
            {
                // Calls run in ascending index order, so every proportional cell adds to
                // m_SumCellWith before the last visible cell takes the remainder. Reordering them
                // would leave the last cell too wide.
                CellWithResize(m_CellWith[0], this.ph_pname, 0);    //품명
                CellWithResize(m_CellWith[1], this.ph_norm, 1);     //규격
                CellWithResize(m_CellWith[2], this.ph_unit, 2);     //단위
                CellWithResize(m_CellWith[3], this.ph_qty, 3);      //수량
                CellWithResize(m_CellWith[4], this.ph_packqty, 4);  //박스입수
                CellWithResize(m_CellWith[5], this.ph_dc, 5);       //DC
                CellWithResize(m_CellWith[6], this.ph_price, 6);    //단가
                CellWithResize(m_CellWith[7], this.ph_sup_amt, 7);  //공급가액
                CellWithResize(m_CellWith[8], this.ph_vat, 8);      //부가세
                CellWithResize(m_CellWith[9], this.ph_tot_amt, 9);  //합계
                CellWithResize(m_CellWith[10], this.ph_remarks, 10);//비고
                CellWithResize(m_CellWith[11], this.ph_pcode2, 11);//품목코드
            }
            else
            {
                // Same sequence without VAT column 8, whose header cell keeps its existing width.
                CellWithResize(m_CellWith[0], this.ph_pname, 0);    //품명
                CellWithResize(m_CellWith[1], this.ph_norm, 1);     //규격
                CellWithResize(m_CellWith[2], this.ph_unit, 2);     //단위
                CellWithResize(m_CellWith[3], this.ph_qty, 3);      //수량
                CellWithResize(m_CellWith[4], this.ph_packqty, 4);  //박스입수
                CellWithResize(m_CellWith[5], this.ph_dc, 5);       //DC
                CellWithResize(m_CellWith[6], this.ph_price, 6);    //단가
                CellWithResize(m_CellWith[7], this.ph_sup_amt, 7);  //공급가액
                CellWithResize(m_CellWith[9], this.ph_tot_amt, 9);  //합계
                CellWithResize(m_CellWith[10], this.ph_remarks, 10);//비고
                CellWithResize(m_CellWith[11], this.ph_pcode2, 11);//품목코드
            }

            // 헤더 셀의 WidthF 기준으로 내용 셀의 길이를 설정
            this.d_no.WidthF = this.ph_no.WidthF;
            // A detail cell follows its header cell only when the column is visible; hidden
            // columns keep whatever width they already have.
            if (m_CellWith[0] > 0) this.d_pname.WidthF = this.ph_pname.WidthF;
            if (m_CellWith[1] > 0) this.d_norm.WidthF = this.ph_norm.WidthF;
            if (m_CellWith[2] > 0) this.d_unit.WidthF = this.ph_unit.WidthF;
            if (m_CellWith[3] > 0) this.d_qty.WidthF = this.ph_qty.WidthF;
            if (m_CellWith[4] > 0) this.d_packqty.WidthF = this.ph_packqty.WidthF;
            if (m_CellWith[5] > 0) this.d_dc.WidthF = this.ph_dc.WidthF;
            if (m_CellWith[6] > 0) this.d_price.WidthF = this.ph_price.WidthF;
            if (m_CellWith[7] > 0) this.d_sup_amt.WidthF = this.ph_sup_amt.WidthF;

            // The VAT detail cell is sized only under settings 1, 2 and 4, matching the header
            // branch above.
            if ((int)m_Items["견적서인쇄_부가세설정"] == 1 || (int)m_Items["견적서인쇄_부가세설정"] == 2 || (int)m_Items["견적서인쇄_부가세설정"] == 4) // 1:부가세별도, 부가세포함, 4:부가세선택
            {
                if (m_CellWith[8] > 0) this.d_vat.WidthF = this.ph_vat.WidthF;
                if (m_CellWith[9] > 0) this.d_tot_amt.WidthF = this.ph_tot_amt.WidthF;
            }
            else
            {
                if (m_CellWith[9] > 0) this.d_tot_amt.WidthF = this.ph_tot_amt.WidthF;
            }

            if (m_CellWith[10] > 0) this.d_remarks.WidthF = this.ph_remarks.WidthF;
            if (m_CellWith[11] > 0) this.d_pcode2.WidthF = this.ph_pcode2.WidthF;

            // 헤더 셀의 WidthF 기준으로 합계 셀의 길이를 설정
            this.pf_Title_Sum.WidthF = this.ph_no.WidthF;
            this.rf_Title_Sum.WidthF = this.ph_no.WidthF;
            // The total label spans the number, name, spec and unit columns. With ph_no at 30 and
            // visible widths of 140, 60 and 40, pf_Title_Sum and rf_Title_Sum both become 270.
            if (m_CellWith[0] > 0)
            {
                this.pf_Title_Sum.WidthF += this.ph_pname.WidthF;
                this.rf_Title_Sum.WidthF += this.ph_pname.WidthF;
            }
            if (m_CellWith[1] > 0)
            {
                this.pf_Title_Sum.WidthF += this.ph_norm.WidthF;
                this.rf_Title_Sum.WidthF += this.ph_norm.WidthF;
            }
            if (m_CellWith[2] > 0)
            {
                this.pf_Title_Sum.WidthF += this.ph_unit.WidthF;
                this.rf_Title_Sum.WidthF += this.ph_unit.WidthF;
            }
            // Each numeric summary cell is set, not added, to its own header width, so the totals
            // line up under their columns.
            if (m_CellWith[3] > 0)
            {
                this.pf_Sum_qty.WidthF = this.ph_qty.WidthF;
                this.rf_Sum_qty.WidthF = this.ph_qty.WidthF;
            }
            if (m_CellWith[4] > 0)
            {
                this.pf_Sum_packqty.WidthF = this.ph_packqty.WidthF;
                this.rf_Sum_packqty.WidthF = this.ph_packqty.WidthF;
            }
            if (m_CellWith[5] > 0)
            {
                this.pf_Sum_dc.WidthF = this.ph_dc.WidthF;
                this.rf_Sum_dc.WidthF = this.ph_dc.WidthF;
            }
            if (m_CellWith[6] > 0)
            {
                this.pf_sum_price.WidthF = this.ph_price.WidthF;
                this.rf_sum_price.WidthF = this.ph_price.WidthF;
            }
            if (m_CellWith[7] > 0)
            {
                this.pf_Sum_sup_amt.WidthF = this.ph_sup_amt.WidthF;
                this.rf_Sum_sup_amt.WidthF = this.ph_sup_amt.WidthF;
            }

            if ((int)m_Items["견적서인쇄_부가세설정"] == 1 || (int)m_Items["견적서인쇄_부가세설정"] == 2 || (int)m_Items["견적서인쇄_부가세설정"] == 4) // 1:부가세별도, 부가세포함, 4:부가세선택
            {
                if (m_CellWith[8] > 0)
                {
                    this.pf_Sum_vat.WidthF = this.ph_vat.WidthF;
                    this.rf_Sum_vat.WidthF = this.ph_vat.WidthF;
                }
                if (m_CellWith[9] > 0)
                {
                    this.pf_Sum_tot_amt.WidthF = this.ph_tot_amt.WidthF;
                    this.rf_Sum_tot_amt.WidthF = this.ph_tot_amt.WidthF;
                }
            }
            else
            {
                if (m_CellWith[9] > 0)
                {
                    this.pf_Sum_tot_amt.WidthF = this.ph_tot_amt.WidthF;
                    this.rf_Sum_tot_amt.WidthF = this.ph_tot_amt.WidthF;
                }
            }

            // Remarks and item code share one summary cell, pf_empty/rf_empty. It gets the remarks
            // width, the item-code width, or their sum when both columns are visible.
            if (m_CellWith[10] > 0)
            {
                this.pf_empty.WidthF = this.ph_remarks.WidthF;
                this.rf_empty.WidthF = this.ph_remarks.WidthF;
            }

            if (m_CellWith[11] > 0)
            {
                if (m_CellWith[10] > 0)
                {
                    pf_empty.WidthF += this.ph_pcode2.WidthF;
                    rf_empty.WidthF += this.ph_pcode2.WidthF;
                }
                else
                {
                    this.pf_empty.WidthF = this.ph_pcode2.WidthF;
                    this.rf_empty.WidthF = this.ph_pcode2.WidthF;
                }
            }
            else
            {
                // Reached only when the item-code column is hidden. The gap between header table
                // xrTable_PH2 and each summary table is added to the first visible cell in this
                // order: total, VAT, supply, quantity, box quantity, DC, remarks, then the total
                // label. Example: PH2 at 700 and PF at 688 with a visible total column widen
                // pf_Sum_tot_amt by 12.
                if ((int)m_Items["견적서인쇄_부가세설정"] == 1 || (int)m_Items["견적서인쇄_부가세설정"] == 2 || (int)m_Items["견적서인쇄_부가세설정"] == 4) // 1:부가세별도, 부가세포함, 4:부가세선택
                {
                    if (m_CellWith[9] > 0)
                    {
                        this.pf_Sum_tot_amt.WidthF = this.pf_Sum_tot_amt.WidthF + (xrTable_PH2.WidthF - xrTable_PF.WidthF);
                        this.rf_Sum_tot_amt.WidthF = this.rf_Sum_tot_amt.WidthF + (xrTable_PH2.WidthF - xrTable_RF.WidthF);
                    }
                    else if (m_CellWith[8] > 0)
                    {
                        this.pf_Sum_vat.WidthF = this.pf_Sum_vat.WidthF + (xrTable_PH2.WidthF - xrTable_PF.WidthF);
                        this.rf_Sum_vat.WidthF = this.rf_Sum_vat.WidthF + (xrTable_PH2.WidthF - xrTable_RF.WidthF);
                    }
                    else if (m_CellWith[7] > 0)
                    {
                        this.pf_Sum_sup_amt.WidthF = this.pf_Sum_sup_amt.WidthF + (xrTable_PH2.WidthF - xrTable_PF.WidthF);
                        this.rf_Sum_sup_amt.WidthF = this.rf_Sum_sup_amt.WidthF + (xrTable_PH2.WidthF - xrTable_RF.WidthF);
                    }
                    else if (m_CellWith[3] > 0)
                    {
                        this.pf_Sum_qty.WidthF = this.pf_Sum_qty.WidthF + (xrTable_PH2.WidthF - xrTable_PF.WidthF);
                        this.rf_Sum_qty.WidthF = this.rf_Sum_qty.WidthF + (xrTable_PH2.WidthF - xrTable_RF.WidthF);
                    }
                    else if (m_CellWith[4] > 0)
                    {
                        this.pf_Sum_packqty.WidthF = this.pf_Sum_packqty.WidthF + (xrTable_PH2.WidthF - xrTable_PF.WidthF);
                        this.rf_Sum_packqty.WidthF = this.rf_Sum_packqty.WidthF + (xrTable_PH2.WidthF - xrTable_RF.WidthF);
                    }
                    else if (m_CellWith[5] > 0)
                    {
                        this.pf_Sum_dc.WidthF = this.pf_Sum_dc.WidthF + (xrTable_PH2.WidthF - xrTable_PF.WidthF);
                        this.rf_Sum_dc.WidthF = this.rf_Sum_dc.WidthF + (xrTable_PH2.WidthF - xrTable_RF.WidthF);
                    }
                    else if (m_CellWith[10] > 0)
                    {
                        // This branch widens pf_Remarks and rf_Remarks, not the shared pf_empty
                        // cell sized above.
                        this.pf_Remarks.WidthF = this.pf_Remarks.WidthF + (xrTable_PH2.WidthF - xrTable_PF.WidthF);
                        this.rf_Remarks.WidthF = this.rf_Remarks.WidthF + (xrTable_PH2.WidthF - xrTable_RF.WidthF);
                    }
                    else
                    {
                        this.pf_Title_Sum.WidthF = this.pf_Title_Sum.WidthF + (xrTable_PH2.WidthF - xrTable_PF.WidthF);
                        this.rf_Title_Sum.WidthF = this.rf_Title_Sum.WidthF + (xrTable_PH2.WidthF - xrTable_RF.WidthF);
                    }
                }
                else
                {
                    // Same fallback without the VAT column, which this setting never sizes.
                    if (m_CellWith[9] > 0)
                    {
                        this.pf_Sum_tot_amt.WidthF = this.pf_Sum_tot_amt.WidthF + (xrTable_PH2.WidthF - xrTable_PF.WidthF);
                        this.rf_Sum_tot_amt.WidthF = this.rf_Sum_tot_amt.WidthF + (xrTable_PH2.WidthF - xrTable_RF.WidthF);
                    }
                    else if (m_CellWith[7] > 0)
                    {
                        this.pf_Sum_sup_amt.WidthF = this.pf_Sum_sup_amt.WidthF + (xrTable_PH2.WidthF - xrTable_PF.WidthF);
                        this.rf_Sum_sup_amt.WidthF = this.rf_Sum_sup_amt.WidthF + (xrTable_PH2.WidthF - xrTable_RF.WidthF);
                    }
                    else if (m_CellWith[3] > 0)
                    {
                        this.pf_Sum_qty.WidthF = this.pf_Sum_qty.WidthF + (xrTable_PH2.WidthF - xrTable_PF.WidthF);
                        this.rf_Sum_qty.WidthF = this.rf_Sum_qty.WidthF + (xrTable_PH2.WidthF - xrTable_RF.WidthF);
                    }
                    else if (m_CellWith[4] > 0)
                    {
                        this.pf_Sum_packqty.WidthF = this.pf_Sum_packqty.WidthF + (xrTable_PH2.WidthF - xrTable_PF.WidthF);
                        this.rf_Sum_packqty.WidthF = this.rf_Sum_packqty.WidthF + (xrTable_PH2.WidthF - xrTable_RF.WidthF);
                    }
                    else if (m_CellWith[5] > 0)
                    {
                        this.pf_Sum_dc.WidthF = this.pf_Sum_dc.WidthF + (xrTable_PH2.WidthF - xrTable_PF.WidthF);
                        this.rf_Sum_dc.WidthF = this.rf_Sum_dc.WidthF + (xrTable_PH2.WidthF - xrTable_RF.WidthF);
                    }
                    else if (m_CellWith[10] > 0)
                    {
                        this.pf_Remarks.WidthF = this.pf_Remarks.WidthF + (xrTable_PH2.WidthF - xrTable_PF.WidthF);
                        this.rf_Remarks.WidthF = this.rf_Remarks.WidthF + (xrTable_PH2.WidthF - xrTable_RF.WidthF);
                    }
                    else
                    {
                        this.pf_Title_Sum.WidthF = this.pf_Title_Sum.WidthF + (xrTable_PH2.WidthF - xrTable_PF.WidthF);
                        this.rf_Title_Sum.WidthF = this.rf_Title_Sum.WidthF + (xrTable_PH2.WidthF - xrTable_RF.WidthF);
                    }
                }
            }

            // 내용 셀에 품명, 모델명에 대해서 좌측 끝에 정렬되도록 설정
            this.d_pname.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
            this.d_norm.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;

            // 거래처명 굵게
            if ((bool)m_Items["견적서인쇄_거래처명굵게"])
            {
                // Only FontStyle.Bold is passed, so any other style on the existing font (such as
                // italic) is replaced; family and size are kept. The option must be a boxed bool
                // or the cast throws.
                this.rh_cust_name.Font = new System.Drawing.Font(this.rh_cust_name.Font.FontFamily, this.rh_cust_name.Font.Size, System.Drawing.FontStyle.Bold);
            }            
        }

        // WidthF에 따른 셀 사이즈 재조정
        private void CellWithResize(double _cellWith, DevExpress.XtraReports.UI.XRTableCell xrtCell, int iCellIndex)
        {
            // Hidden columns return early, so their width is neither changed nor added to
            // m_SumCellWith.
            if (_cellWith <= 0) return;
            float fWith = 0;

            if (iCellIndex == m_iLastCellIndex)
            {
                // The last visible cell takes whatever the table width leaves after the number
                // column and all earlier cells, so rounding in the proportional cells leaves no
                // gap or overflow. Example: m_xrTableWith 700, ph_no 30 and earlier cells
                // totalling 500 give 170. m_SumCellWith must start at zero, since this method only
                // adds to it.
                fWith = m_xrTableWith - m_SumCellWith - this.ph_no.WidthF;
                xrtCell.WidthF = fWith;
            }
            else
            {
                // Each cell gets its share of the table as configured width over m_PrintGridWith.
                // Example: 700 × 200 / 1000 = 140.
                fWith = (float)(m_xrTableWith * _cellWith / m_PrintGridWith);
                xrtCell.WidthF = fWith;
                m_SumCellWith += xrtCell.WidthF;
            }
        }

        /// <summary>
        /// 페이지별 라인수 고정하기 위한 설정
        /// </summary>
        /// <param name="_pageRow">인쇄되는 한페이지에 표시될 최대 행수</param>
        /// <param name="_addHeight">상세행 조절 숫자</param>
        private void SetFixedProdLine(int _pageRow = 0, float _addHeight = 3.0f)
        {
            // 품명, 품목코드 줄바꿈 해제 및 말줄임 표시
            this.d_pname.CanGrow = false;
            // With growth off and ellipsis trimming, long names and codes cannot make a row
            // taller, which would break the fixed row count per page.
            this.d_pname.TextTrimming = System.Drawing.StringTrimming.EllipsisCharacter;
            this.d_pcode2.CanGrow = false;
            this.d_pcode2.TextTrimming = System.Drawing.StringTrimming.EllipsisCharacter;

            this.xrTable_RF.KeepTogether = true;        // 다음 페이지로 합계 cell 이동

            // 페이지마다 합계출력시에는 3, 페이지마다 합계출력이 아닐때는 합계 Cell 높이만큼 더함
            float fSumCellHeight = 0;
            // 페이지마다 합계출력시
            if ((bool)m_Items["견적서인쇄_페이지마다합계인쇄"])
                fSumCellHeight = 3;
            // 데이터가 고정행보다 적을때
            else if (m_dDatatable.Rows.Count <= _pageRow)
                fSumCellHeight = 3;
            else
                fSumCellHeight = this.xrTable_RF.HeightF;

            // 상세 리포트의 기준 높이
            float fDetailApp = Convert.ToSingle(646 - _addHeight + fSumCellHeight);
            // Row height is the available height split evenly over _pageRow rows. Example:
            // per-page totals off, more data rows than a _pageRow of 20, xrTable_RF height 25 and
            // _addHeight 3 give (646 − 3 + 25) / 20 = 33.4. _pageRow must be above 0, because
            // float division by 0 gives infinity instead of throwing.
            this.xrTable_D.HeightF = fDetailApp / (float)_pageRow;
        }


        /// <summary>
        /// Shrinks the font in 0.1-point steps until the measured text height fits the control; a
        /// 10 pt font that needs three steps ends at 9.7 pt. Each step allocates a new Font. If the
        /// text never fits, the size drops to zero or below and the Font constructor throws
        /// ArgumentException.
        /// </summary>
        public static void AutoscaleControlText(DevExpress.XtraReports.UI.XRControl control)
        {
            while (MeasureTextWidthPixels(control).Height > control.HeightF)
            {
                control.Font = new System.Drawing.Font(control.Font.FontFamily, control.Font.Size - 0.1f, control.Font.Style);
            }
        }
        /// <summary>
        /// Measures with the owning report's PrintingSystem graphics, so the control must belong to
        /// a report. The graphics font is set first because MeasureString uses it. Control width
        /// goes from report units to document units, and the measured height comes back in report
        /// units; the returned Width stays in document units.
        /// </summary>
        private static System.Drawing.SizeF MeasureTextWidthPixels(DevExpress.XtraReports.UI.XRControl control)
        {
            string text = control.Text;
            ((DevExpress.XtraReports.UI.XtraReport)control.Report.Report).PrintingSystem.Graph.Font = control.Font;
            float width = control.WidthF;
            switch (((DevExpress.XtraReports.UI.XtraReport)control.Report.Report).ReportUnit)
            {
                case DevExpress.XtraReports.UI.ReportUnit.HundredthsOfAnInch:
                    // Example: a width of 200 hundredths of an inch is 2 inches, which is 600
                    // document units (1/300 inch) after the division by 100.
                    width = DevExpress.XtraPrinting.GraphicsUnitConverter.Convert(width, System.Drawing.GraphicsUnit.Inch, System.Drawing.GraphicsUnit.Document) / 100;
                    break;
                case DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter:
                    width = DevExpress.XtraPrinting.GraphicsUnitConverter.Convert(width, System.Drawing.GraphicsUnit.Millimeter, System.Drawing.GraphicsUnit.Document) / 10;
                    break;
            }
            System.Drawing.SizeF sizeF = ((DevExpress.XtraReports.UI.XtraReport)control.Report.Report).PrintingSystem.Graph.MeasureString(text, (int)width);
            float height = 0;
            // For any ReportUnit other than the two handled, width is passed unconverted and
            // height stays 0, so AutoscaleControlText never shrinks the font.
            switch (((DevExpress.XtraReports.UI.XtraReport)control.Report.Report).ReportUnit)
            {
                case DevExpress.XtraReports.UI.ReportUnit.HundredthsOfAnInch:
                    height = DevExpress.XtraPrinting.GraphicsUnitConverter.Convert(sizeF.Height, System.Drawing.GraphicsUnit.Document, System.Drawing.GraphicsUnit.Inch) * 100;
                    break;
                case DevExpress.XtraReports.UI.ReportUnit.TenthsOfAMillimeter:
                    height = DevExpress.XtraPrinting.GraphicsUnitConverter.Convert(sizeF.Height, System.Drawing.GraphicsUnit.Document, System.Drawing.GraphicsUnit.Millimeter) * 10;
                    break;
            }
            return new System.Drawing.SizeF(sizeF.Width, height);
        }

        // 셀의 상단 테두리 설정 및 원복
        private void SetCellTopBorders(DevExpress.XtraReports.UI.XRTableCell _cell, int _CellIndex)
        {
            // 설정 후 현재 행이 다음 페이지일때 원복한다.
            if (m_bChangeBorders[_CellIndex])
            {
                // m_bChangeBorders records, per cell index, that an earlier row got a top border.
                // This restores the plain borders before the current row is checked; only cell 0,
                // the leftmost, gets a Left border.
                if (_CellIndex == 0)
                    _cell.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;
                else
                    _cell.Borders = DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;

                m_bChangeBorders[_CellIndex] = false;
            }

            // 처음 페이지일때 행이 일치할때 변경한다.
            // 현재 행 인덱스가 첫번째 페이지일때
            if (this.Pages.Count == 0)
            {
                // While no page has been produced yet, only the exact row
                // m_iTopBorder_FirstRowIndex is marked.
                if (this.CurrentRowIndex == m_iTopBorder_FirstRowIndex)
                {
                    if (_CellIndex == 0)
                        _cell.Borders = DevExpress.XtraPrinting.BorderSide.All;
                    else
                        _cell.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;

                    m_bChangeBorders[_CellIndex] = true;
                }
            }
            // 현재 행 인덱스가 첫번째 페이지가 아닐때
            else if (this.CurrentRowIndex % m_iTopBorder_PageRowIndex == m_iTopBorder_FirstRowIndex)
            {
                // On later pages the row index is taken modulo m_iTopBorder_PageRowIndex: with a
                // first index of 2 and 20 rows per page, rows 22, 42 and so on get the top border.
                // m_iTopBorder_PageRowIndex must be non-zero here, or the % throws
                // DivideByZeroException.
                if (_CellIndex == 0)
                    _cell.Borders = DevExpress.XtraPrinting.BorderSide.All;
                else
                    _cell.Borders = DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Right | DevExpress.XtraPrinting.BorderSide.Bottom;

                m_bChangeBorders[_CellIndex] = true;
            }

        }

        private void d_PicBlank_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            // m_iCountRow counts earlier calls, so the blank picture shows only on the call where
            // exactly m_iDetailRow calls have passed. It never shows when that count is 0 or when
            // the 이하여백생략 option is true.
            if (m_iCountRow == m_iDetailRow && m_iCountRow != 0 && (bool)m_Items["견적서인쇄_이하여백생략"] == false)
            {
                d_PicBlank.Visible = true;
            }
            else
            {
                d_PicBlank.Visible = false;
            }
            // The counter advances after the test, so with m_iDetailRow at 5 the picture appears
            // on the sixth call.
            m_iCountRow++;
        }

        // 값이 0인 셀은 빈값으로 출력
        private void Control_BeforePrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            DevExpress.XtraReports.UI.XRTableCell _control = (sender as DevExpress.XtraReports.UI.XRTableCell);

            // 0 값은 빈값으로 표시
            if (_control != null && _control.Text == "0")
            {
                // Only the exact text "0" is blanked; values formatted like "0.00" or "0,000"
                // stay. Senders that are not an XRTableCell are ignored through the as-cast.
                _control.Text = "";
            }
        }

        // 셀 너비에 따른 텍스트 줄 수를 구하는 함수
        private int GetLineCount(string text, System.Drawing.Font font, float cellWidth, float paddingTop = 0f, float paddingBottom = 0f)
        {
            // The 1×1 bitmap exists only to provide a Graphics for measuring, and the using blocks
            // dispose both.
            using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(1, 1))
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
            {
                System.Drawing.StringFormat sf = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
                // GenericTypographic drops the extra GDI+ padding and LineLimit keeps only whole
                // lines, so the height is a whole number of lines. The width is truncated to int,
                // so 99.9 becomes 99.
                sf.FormatFlags |= System.Drawing.StringFormatFlags.LineLimit;

                System.Drawing.SizeF size = g.MeasureString(text, font, (int)cellWidth, sf);
                // Example: text 36 high with a line height of 12 and no padding gives 3 lines; a
                // top padding of 2 gives 38 / 12 = 3.17, rounded up to 4.
                float textHeight = size.Height;
                // 폰트 높이
                float lineHeight = font.GetHeight(g);
                // 필요한 줄 수 계산
                return (int)Math.Ceiling((textHeight + paddingTop + paddingBottom) / lineHeight);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer components container when present, then lets XtraReport
            // release its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
