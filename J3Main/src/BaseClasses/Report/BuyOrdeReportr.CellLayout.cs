/*
 * Sets up a DevExpress purchase-order report from the settings held in m_Items. SetDetail points
 * the report at m_dDatatable and binds each detail cell to a column. SetPageFooter builds the
 * remarks text from one DataRow and decides which rf_Sum_* cells get bound or have their summaries
 * switched off. SetCellSize scales header cells from the proportional widths in m_CellWith, using
 * CellWithResize, then copies or merges those widths into the detail and footer cells so the rows
 * line up. SetPageFooter binds to base.DataSource, which SetDetail assigns, so it expects
 * SetDetail to have run first.
 */
using System;
using System.Drawing;
using System.Text;

using DevExpress.XtraReports.UI;
using System.Data;
using DevExpress.XtraPrinting;
using DevExpress.Xpf.Printing;
using System.Windows;

namespace J3Main.BaseClasses.Report {
    public partial class BuyOrdeReportr : DevExpress.XtraReports.UI.XtraReport {


        #region [Function ( 사용자 함수 )]

        /// <summary>
        /// Binds the detail row's cells to columns of m_dDatatable. Cells that a setting leaves
        /// unbound keep whatever Text they already had.
        /// </summary>
        private void SetDetail()
        {
            // Each DataBindings.Add below passes base.DataSource as its source, so it has to be
            // assigned before any binding is made.
            base.DataSource = m_dDatatable;

            this.d_no.DataBindings.Add("Text", base.DataSource, "seq");
            this.d_pname.DataBindings.Add("Text", base.DataSource, "pname");
            // The unboxing cast throws if the m_Items entry is null or is not a bool; every flag
            // read in this file follows the same rule.
            if(((bool)(m_Items["발주서인쇄_규격인쇄"])))
            {
                this.d_norm.DataBindings.Add("Text", base.DataSource, "pnorm");
            }
            // The format string groups thousands and keeps up to five decimals only when they are
            // present. For example, 1234.5 prints as "1,234.5", 1000 as "1,000" and 0 as "0".
            this.d_unit.DataBindings.Add("Text", base.DataSource, "unit_det", "{0:#,##0.#####}");
            if((bool)(m_Items["발주서인쇄_수량을박스낱개로"]))
            {
                // In box/piece mode the cell shows box_pce_qty as it is, with no number format.
                // The header font is fixed at 8 pt so the longer header text fits.
                this.d_qty.DataBindings.Add("Text", base.DataSource, "box_pce_qty");
                this.ph_qty.Font = new Font("맑은 고딕", 8f);

                // A display type of 0 gives a header that lists only the unit breakdown. Any other
                // value appends a total-quantity segment. GVar.IsBowlUse adds one more unit
                // segment in both cases.
                if ((int)(m_Items["발주서인쇄_수량표시type"]) == 0)
                {
                    if (GVar.IsBowlUse)
                    {                        
                        this.ph_qty.Text = "수량(박스/볼/낱개)";
                    }
                    else
                    {
                        this.ph_qty.Text = "수량(박스/낱개)";
                    }
                }
                else
                {
                    if (GVar.IsBowlUse)
                    {
                        this.ph_qty.Text = "수량(박스/볼/낱개/총수량)";
                    }
                    else
                    {
                        this.ph_qty.Text = "수량(박스/낱개/총수량)";
                    }
                }
            }
            else
            {
                // Without box/piece mode the plain numeric qty column is shown, using the same
                // number format as the other amounts.
                this.d_qty.DataBindings.Add("Text", base.DataSource, "qty", "{0:#,##0.#####}");
            }
            // When the price-and-amount flag is false, d_price, d_sup_amt, d_vat and d_tot_amt
            // stay unbound.
            if (((bool)(m_Items["발주서인쇄_단가금액인쇄"])))
            {
                this.d_price.DataBindings.Add("Text", base.DataSource, "price", "{0:#,##0.#####}");
                this.d_sup_amt.DataBindings.Add("Text", base.DataSource, "sup_amt", "{0:#,##0.#####}");
                // VAT and total are bound only when the VAT setting is exactly 1. Any other value
                // leaves those two cells unbound.
                if((int)(m_Items["발주서인쇄_부가세설정"]) == 1)
                {
                    this.d_vat.DataBindings.Add("Text", base.DataSource, "vat", "{0:#,##0.#####}");
                    this.d_tot_amt.DataBindings.Add("Text", base.DataSource, "tot_amt", "{0:#,##0.#####}");
                }
            }
            // A setting of "0" selects the remarks column, and any other string selects
            // prod_remarks. ToString throws if the entry is null.
            string BindRemarks = (m_Items["발주서인쇄_비고종류"].ToString() == "0") ? "remarks" : "prod_remarks";
            this.d_remarks.DataBindings.Add("Text", base.DataSource, BindRemarks);
            this.d_maker_name.DataBindings.Add("Text", base.DataSource, "maker_name");
            this.d_pcode2.DataBindings.Add("Text", base.DataSource, "pcode2");
        }

        /// <summary>
        /// dataSource must be a DataRow, or the cast throws. The same text goes to both pf_Remarks
        /// and rf_Remarks, and after that the rf_Sum_* cells are configured.
        /// </summary>
        private void SetPageFooter(Object dataSource)
        {
            DataRow row = (DataRow)dataSource;
            string sRemarks2 = string.Empty;

            if ((bool)(m_Items["발주서인쇄_배송정보인쇄"]))
            {
                int iCnt = 0;
                // A DBNull value converts to "" through ToString, so missing database values are
                // skipped just like empty strings.
                if (row["consignee_name"].ToString() != "")
                {
                    // Name, phone and mobile share one line, each followed by five spaces. Only
                    // the address, memo, tracking, remarks and order-remark parts start on a new
                    // line.
                    sRemarks2 += string.Format("배송처명:{0}     ", row["consignee_name"].ToString());
                    iCnt++;
                }
                if (row["consignee_telno"].ToString() != "")
                {
                    sRemarks2 += string.Format("연락처:{0}     ", row["consignee_telno"].ToString());
                    iCnt++;
                }
                if (row["consignee_hpno"].ToString() != "")
                {
                    sRemarks2 += string.Format("핸드폰:{0}     ", row["consignee_hpno"].ToString());
                    iCnt++;
                }
                // The address block is added when either the zipcode or the main address is
                // present. The "\n" is added only when text already exists, so the remarks never
                // begin with an empty line.
                if (row["consignee_zipcode"].ToString() != "" || row["consignee_addr_m"].ToString() != "")
                {
                    if(sRemarks2 != "")
                    {
                        sRemarks2 += "\n";
                    }

                    string sConsAddr = string.Empty;
                    // With a zipcode, the zipcode is wrapped in parentheses before the main and
                    // detail addresses. For example, zip 12345, main "A" and detail "B" give
                    // "배송주소:(12345)A B".
                    if (row["consignee_zipcode"].ToString() != "")
                    {
                        sConsAddr = string.Format("배송주소:({0}){1} {2}", row["consignee_zipcode"].ToString(), row["consignee_addr_m"].ToString(), row["consignee_addr_d"].ToString());
                    }
                    else
                    {
                        sConsAddr = string.Format("배송주소:{0} {1}", row["consignee_addr_m"].ToString(), row["consignee_addr_d"].ToString());
                    }
                    // Long address and memo lines are broken into pieces of MAX_CONS_SIZE
                    // characters by SubStringText. Tracking number and remarks are appended
                    // without wrapping.
                    sRemarks2 += SubStringText(sConsAddr, MAX_CONS_SIZE);
                }
                if (row["transport_msg"].ToString() != "")
                {
                    if (sRemarks2 != "")
                    {
                        sRemarks2 += "\n";
                    }
                    sRemarks2 += SubStringText(string.Format("배송메모:{0}", row["transport_msg"].ToString()), MAX_CONS_SIZE);
                }
                if (row["tracking_number"].ToString() != "")
                {
                    if (sRemarks2 != "")
                    {
                        sRemarks2 += "\n";
                    }
                    sRemarks2 += string.Format("송장번호:{0}", row["tracking_number"].ToString());
                }
                if (row["remarks"].ToString() != "")
                {
                    if (sRemarks2 != "")
                    {
                        sRemarks2 += "\n";
                    }
                    sRemarks2 += row["remarks"].ToString();
                }
                if (m_Items["발주서인쇄_주문비고"].ToString() != "")
                {
                    if (sRemarks2 != "")
                    {
                        sRemarks2 += "\n";
                    }
                    // For this one database user the order remark is appended as it is. Every
                    // other user gets it prefixed with a "주문비고:" label.
                    if (GVar.Db.DbUser == "user0000001")
                    {
                        sRemarks2 += m_Items["발주서인쇄_주문비고"].ToString();
                    }
                    else
                    {
                        sRemarks2 += string.Format("주문비고:{0}", m_Items["발주서인쇄_주문비고"].ToString());
                    }
                    
                }
                pf_Remarks.Text = sRemarks2;
                rf_Remarks.Text = sRemarks2;
            }
            else
            {
                // With delivery info turned off, the text is just the row's remarks plus the order
                // remark, separated by one newline when both are present.
                sRemarks2 = row["remarks"].ToString();
                if (m_Items["발주서인쇄_주문비고"].ToString() != "")
                {
                    if (sRemarks2 != "")
                    {
                        sRemarks2 += "\n";
                    }
                    if (GVar.Db.DbUser == "user0000001")
                    {
                        sRemarks2 += m_Items["발주서인쇄_주문비고"].ToString();
                    }
                    else
                    {
                        sRemarks2 += string.Format("주문비고:{0}", m_Items["발주서인쇄_주문비고"].ToString());
                    }
                }
                pf_Remarks.Text = sRemarks2;
                rf_Remarks.Text = sRemarks2;
            }
            
            // Binding an rf_Sum_* cell to a detail column lets its summary work over that column.
            // Setting Summary.Running to None turns the summary off for that cell. Only the rf_
            // cells are changed in this block; the pf_ cells are left as they are.
            if (((bool)(m_Items["발주서인쇄_단가금액인쇄"])))
            {
                if ((bool)(m_Items["발주서인쇄_합계인쇄"]))
                {
                    this.rf_Sum_qty.DataBindings.Add("Text", base.DataSource, "qty", "{0:#,##0.#####}");
                    this.rf_Sum_sup_amt.DataBindings.Add("Text", base.DataSource, "sup_amt", "{0:#,##0.#####}");
                    if ((int)(m_Items["발주서인쇄_부가세설정"]) == 1)
                    {
                        this.rf_Sum_vat.DataBindings.Add("Text", base.DataSource, "vat", "{0:#,##0.#####}");
                        this.rf_Sum_tot_amt.DataBindings.Add("Text", base.DataSource, "tot_amt", "{0:#,##0.#####}");
                    }
                }
                else
                {
                    this.rf_Sum_qty.Summary.Running = SummaryRunning.None;
                    this.rf_Sum_sup_amt.Summary.Running = SummaryRunning.None;
                    if ((int)(m_Items["발주서인쇄_부가세설정"]) == 1)
                    {
                        this.rf_Sum_vat.Summary.Running = SummaryRunning.None;
                        this.rf_Sum_tot_amt.Summary.Running = SummaryRunning.None;
                    }
                }
            }
            else
            {
                // When prices are hidden but totals are shown, only the quantity sum is bound, and
                // the amount sums are switched off.
                if ((bool)(m_Items["발주서인쇄_합계인쇄"]))
                {
                    this.rf_Sum_qty.DataBindings.Add("Text", base.DataSource, "qty", "{0:#,##0.#####}");
                    this.rf_Sum_sup_amt.Summary.Running = SummaryRunning.None;
                    if ((int)(m_Items["발주서인쇄_부가세설정"]) == 1)
                    {
                        this.rf_Sum_vat.Summary.Running = SummaryRunning.None;
                        this.rf_Sum_tot_amt.Summary.Running = SummaryRunning.None;
                    }
                }
                else
                {
                    this.rf_Sum_qty.Summary.Running = SummaryRunning.None;
                    this.rf_Sum_sup_amt.Summary.Running = SummaryRunning.None;
                    if ((int)(m_Items["발주서인쇄_부가세설정"]) == 1)
                    {
                        this.rf_Sum_vat.Summary.Running = SummaryRunning.None;
                        this.rf_Sum_tot_amt.Summary.Running = SummaryRunning.None;
                    }
                }
            }
        }

        /// <summary>
        /// m_CellWith holds a proportional width for each column by index: 0 pname, 1 norm, 2 unit,
        /// 3 qty, 4 price, 5 sup_amt, 6 vat, 7 tot_amt, 8 remarks, 9 maker_name, 10 pcode2. A value
        /// of zero or less hides the column from sizing. ph_no is never scaled.
        /// </summary>
        private void SetCellSize()
        {
            // This finds the highest index with a positive width. Indices 6 and 7 count only when
            // the VAT setting is 1. For example, if widths are positive at indices 0 to 8 and the
            // setting is 0, m_iLastCellIndex becomes 5.
            for(int i=0; i<m_CellWith.Length; i++)
            {
                if(m_CellWith[i] > 0)
                {
                    if((int)(m_Items["발주서인쇄_부가세설정"]) == 1 || (i != 7 && i != 6))
                    {
                        m_iLastCellIndex = i;
                    }
                }
            }

            // The calls run in ascending index order, so the cell at m_iLastCellIndex is sized
            // after every other visible one. Its remainder therefore reflects their accumulated
            // m_SumCellWith. Without VAT, indices 6 and 7 are never resized.
            if ((int)(m_Items["발주서인쇄_부가세설정"]) == 1)
            {
                CellWithResize(m_CellWith[0], ph_pname, 0);
                CellWithResize(m_CellWith[1], ph_norm, 1);
                CellWithResize(m_CellWith[2], ph_unit, 2);
                CellWithResize(m_CellWith[3], ph_qty, 3);
                CellWithResize(m_CellWith[4], ph_price, 4);
                CellWithResize(m_CellWith[5], ph_sup_amt, 5);
                CellWithResize(m_CellWith[6], ph_vat, 6);
                CellWithResize(m_CellWith[7], ph_tot_amt, 7);
                CellWithResize(m_CellWith[8], ph_remarks, 8);
                CellWithResize(m_CellWith[9], ph_maker_name, 9);
                CellWithResize(m_CellWith[10], ph_pcode2, 10);
            }
            else
            {
                CellWithResize(m_CellWith[0], ph_pname, 0);
                CellWithResize(m_CellWith[1], ph_norm, 1);
                CellWithResize(m_CellWith[2], ph_unit, 2);
                CellWithResize(m_CellWith[3], ph_qty, 3);
                CellWithResize(m_CellWith[4], ph_price, 4);
                CellWithResize(m_CellWith[5], ph_sup_amt, 5);
                CellWithResize(m_CellWith[8], ph_remarks, 8);
                CellWithResize(m_CellWith[9], ph_maker_name, 9);
                CellWithResize(m_CellWith[10], ph_pcode2, 10);
            }
            // Each visible detail cell copies its header cell's width so the detail columns sit
            // under the header columns. d_no always follows ph_no.
            this.d_no.WidthF = this.ph_no.WidthF;
            if (m_CellWith[0] > 0)
            {
                this.d_pname.WidthF = this.ph_pname.WidthF;
            }
            if (m_CellWith[1] > 0)
            {
                this.d_norm.WidthF = this.ph_norm.WidthF;
            }
            if (m_CellWith[2] > 0)
            {
                this.d_unit.WidthF = this.ph_unit.WidthF;
            }
            if (m_CellWith[3] > 0)
            {
                this.d_qty.WidthF = this.ph_qty.WidthF;
            }
            if (m_CellWith[4] > 0)
            {
                this.d_price.WidthF = this.ph_price.WidthF;
            }
            if (m_CellWith[5] > 0)
            {
                this.d_sup_amt.WidthF = this.ph_sup_amt.WidthF; 
            }            
            if((int)(m_Items["발주서인쇄_부가세설정"]) == 1)
            {
                if (m_CellWith[6] > 0)
                {
                    this.d_vat.WidthF = this.ph_vat.WidthF;
                }
                if (m_CellWith[7] > 0)
                {
                    this.d_tot_amt.WidthF = this.ph_tot_amt.WidthF; 
                }
            }                
            if (m_CellWith[8] > 0)
            {
                this.d_remarks.WidthF = this.ph_remarks.WidthF;
            }
            if (m_CellWith[9] > 0)
            {
                this.d_maker_name.WidthF = this.ph_maker_name.WidthF;
            }
            if (m_CellWith[10] > 0)
            {
                this.d_pcode2.WidthF = this.ph_pcode2.WidthF;
            }

            // The footer "sum" title spans the number, name, spec and unit columns that are
            // visible. For example, ph_no 40, pname 200, norm hidden and unit 60 give a title
            // width of 300.
            this.pf_Title_Sum.WidthF = this.ph_no.WidthF;
            this.rf_Title_Sum.WidthF = this.ph_no.WidthF;
            if(m_CellWith[0] > 0)
            {
                this.pf_Title_Sum.WidthF += this.ph_pname.WidthF;
                this.rf_Title_Sum.WidthF += this.ph_pname.WidthF;
            }           
            if(m_CellWith[1] > 0)
            {
                this.pf_Title_Sum.WidthF += this.ph_norm.WidthF;
                this.rf_Title_Sum.WidthF += this.ph_norm.WidthF;
            }
            if (m_CellWith[2] > 0)
            {
                this.pf_Title_Sum.WidthF += this.ph_unit.WidthF;
                this.rf_Title_Sum.WidthF += this.ph_unit.WidthF;
            }
            if (m_CellWith[3] > 0)
            {
                this.pf_Sum_qty.WidthF = this.ph_qty.WidthF;
                this.rf_Sum_qty.WidthF = this.ph_qty.WidthF;
            }
            // The supply-amount sum also covers the price column, because the footer has no
            // separate price cell when both are shown.
            if (m_CellWith[5] > 0)
            {
                this.pf_Sum_sup_amt.WidthF = this.ph_sup_amt.WidthF;
                this.rf_Sum_sup_amt.WidthF = this.ph_sup_amt.WidthF;
                if (m_CellWith[4] > 0)
                {
                    this.pf_Sum_sup_amt.WidthF += this.ph_price.WidthF;
                    this.rf_Sum_sup_amt.WidthF += this.ph_price.WidthF;
                }
            }
            if ((int)(m_Items["발주서인쇄_부가세설정"]) == 1)
            {
                if (m_CellWith[6] > 0)
                {
                    this.pf_Sum_vat.WidthF = this.ph_vat.WidthF;
                    this.rf_Sum_vat.WidthF = this.ph_vat.WidthF;
                }
                if (m_CellWith[7] > 0)
                {
                    this.pf_Sum_tot_amt.WidthF = this.ph_tot_amt.WidthF;
                    this.rf_Sum_tot_amt.WidthF = this.ph_tot_amt.WidthF;
                }
            }
            // The empty filler cell spans remarks, maker, pcode2, and price when sup_amt is
            // hidden. Its width is set only when at least two of these contribute. For example,
            // remarks 100 plus maker 80 give iCnt 2 and a width of 180. With only one, the filler
            // keeps its existing width.
            if(m_CellWith[8] > 0 || m_CellWith[9] > 0 || m_CellWith[10] > 0)
            {
                float WidthSize = 0;
                int iCnt = 0;
                if(m_CellWith[8] > 0)
                {
                    iCnt++;
                    WidthSize += this.ph_remarks.WidthF;
                }
                if (m_CellWith[9] > 0)
                {
                    iCnt++;
                    WidthSize += this.ph_maker_name.WidthF;
                }
                if (m_CellWith[10] > 0)
                {
                    iCnt++;
                    WidthSize += this.ph_pcode2.WidthF;
                }
                if(m_CellWith[4] > 0 && m_CellWith[5] <= 0)
                {
                    iCnt++;
                    WidthSize += this.ph_price.WidthF;
                }

                if((iCnt - 1) > 0)
                {
                    this.pf_empty.WidthF = WidthSize;
                    this.rf_empty.WidthF = WidthSize;
                }
            }
            // When price is shown without sup_amt, the price width is folded into the VAT sum
            // cell, or into the total sum cell if VAT is hidden, so the footer still covers the
            // price column.
            if(m_CellWith[4] > 0 && m_CellWith[5] <= 0)
            {
                if(m_CellWith[6] > 0 && m_CellWith[7] > 0)
                {
                    this.pf_Sum_vat.WidthF = this.ph_price.WidthF + this.ph_vat.WidthF;
                    this.rf_Sum_vat.WidthF = this.ph_price.WidthF + this.ph_vat.WidthF;
                    this.pf_Sum_tot_amt.WidthF = this.ph_tot_amt.WidthF;
                    this.rf_Sum_tot_amt.WidthF = this.ph_tot_amt.WidthF;
                    this.pf_Sum_vat.WidthF = this.ph_price.WidthF + this.ph_vat.WidthF;
                    this.rf_Sum_vat.WidthF = this.ph_price.WidthF + this.ph_vat.WidthF;
                    this.pf_Sum_tot_amt.WidthF = this.ph_tot_amt.WidthF;
                    this.rf_Sum_tot_amt.WidthF = this.ph_tot_amt.WidthF;
                }
                else if(m_CellWith[6] > 0)
                {
                    this.pf_Sum_vat.WidthF += this.ph_price.WidthF;
                    this.rf_Sum_vat.WidthF += this.ph_price.WidthF;
                }
                else if (m_CellWith[7] > 0)
                {
                    this.pf_Sum_tot_amt.WidthF += this.ph_price.WidthF;
                    this.rf_Sum_tot_amt.WidthF += this.ph_price.WidthF;
                }
            }
            // When pcode2 is hidden, the rightmost visible sum cell takes up the gap between the
            // header table width and its footer table width. For example, if xrTable_PH2 is 800
            // and xrTable_PF is 760, pf_Sum_tot_amt grows by 40. The rf_ cells use xrTable_RF for
            // the same calculation.
            if (m_CellWith[10] <= 0)
            {
                if ((int)(m_Items["발주서인쇄_부가세설정"]) == 1)
                {
                    if (m_CellWith[7] > 0)
                    {
                        this.pf_Sum_tot_amt.WidthF = this.pf_Sum_tot_amt.WidthF + (this.xrTable_PH2.WidthF - this.xrTable_PF.WidthF);
                        this.rf_Sum_tot_amt.WidthF = this.rf_Sum_tot_amt.WidthF + (this.xrTable_PH2.WidthF - this.xrTable_RF.WidthF);
                    }
                    else if (m_CellWith[6] > 0)
                    {
                        this.pf_Sum_vat.WidthF = this.pf_Sum_vat.WidthF + (this.xrTable_PH2.WidthF - this.xrTable_PF.WidthF);
                        this.rf_Sum_vat.WidthF = this.rf_Sum_vat.WidthF + (this.xrTable_PH2.WidthF - this.xrTable_RF.WidthF);
                    }
                    else if (m_CellWith[5] > 0)
                    {
                        this.pf_Sum_sup_amt.WidthF = this.pf_Sum_sup_amt.WidthF + (this.xrTable_PH2.WidthF - this.xrTable_PF.WidthF);
                        this.rf_Sum_sup_amt.WidthF = this.rf_Sum_sup_amt.WidthF + (this.xrTable_PH2.WidthF - this.xrTable_RF.WidthF);
                    }
                    else if (m_CellWith[3] > 0)
                    {
                        this.pf_Sum_qty.WidthF = this.pf_Sum_qty.WidthF + (this.xrTable_PH2.WidthF - this.xrTable_PF.WidthF);
                        this.rf_Sum_qty.WidthF = this.rf_Sum_qty.WidthF + (this.xrTable_PH2.WidthF - this.xrTable_RF.WidthF);
                    }
                    else
                    {
                        this.pf_Title_Sum.WidthF = this.pf_Title_Sum.WidthF + (this.xrTable_PH2.WidthF - this.xrTable_PF.WidthF);
                        this.rf_Title_Sum.WidthF = this.rf_Title_Sum.WidthF + (this.xrTable_PH2.WidthF - this.xrTable_RF.WidthF);
                    }
                }
                else
                {
                    if (m_CellWith[5] > 0)
                    {
                        this.pf_Sum_sup_amt.WidthF = this.pf_Sum_sup_amt.WidthF + (this.xrTable_PH2.WidthF - this.xrTable_PF.WidthF);
                        this.rf_Sum_sup_amt.WidthF = this.rf_Sum_sup_amt.WidthF + (this.xrTable_PH2.WidthF - this.xrTable_RF.WidthF);
                    }
                    else if (m_CellWith[3] > 0)
                    {
                        this.pf_Sum_qty.WidthF = this.pf_Sum_qty.WidthF + (this.xrTable_PH2.WidthF - this.xrTable_PF.WidthF);
                        this.rf_Sum_qty.WidthF = this.rf_Sum_qty.WidthF + (this.xrTable_PH2.WidthF - this.xrTable_RF.WidthF);
                    }
                    else
                    {
                        this.pf_Title_Sum.WidthF = this.pf_Title_Sum.WidthF + (this.xrTable_PH2.WidthF - this.xrTable_PF.WidthF);
                        this.rf_Title_Sum.WidthF = this.rf_Title_Sum.WidthF + (this.xrTable_PH2.WidthF - this.xrTable_RF.WidthF);
                    }
                }
            }
        }

        /// <summary>
        /// A width of zero or less returns at once, so that cell keeps its current width. Any other
        /// cell gets its share of the table: m_xrTableWith * _cellWith / m_PrintGridWith. For
        /// example, a table of 700, a cell of 150 and a grid of 1050 give 100.
        /// </summary>
        private void CellWithResize(double _cellWith, XRTableCell xrtCell, int iCellIndex)
        {
            if(_cellWith <= 0)
            {
                return;
            }

            float TestWidth = 0;
            // The last visible column gets whatever is left after the scaled cells and ph_no. For
            // example, 700 - 560 - 40 gives 100. This absorbs rounding so the row fills the table
            // width. The last column is not added to m_SumCellWith.
            if(iCellIndex == m_iLastCellIndex)
            {
                TestWidth = m_xrTableWith - m_SumCellWith - ph_no.WidthF;
                xrtCell.WidthF = TestWidth;
                return;
            }

            TestWidth = (float)((m_xrTableWith * _cellWith) / m_PrintGridWith);
            xrtCell.WidthF = TestWidth;
            m_SumCellWith += xrtCell.WidthF;
        }



        /// <summary>
        /// The font shrinks in 0.1 pt steps, keeping its family and style, until the wrapped text
        /// height measured for the control's width fits within its HeightF. For example, a 9 pt
        /// label that is too tall is tried again at 8.9 pt, then 8.8 pt, and so on.
        /// </summary>
        public static void AutoscaleControlText(XRControl control)
        {
            while (MeasureTextWidthPixels(control).Height > control.HeightF)
            {
                control.Font = new Font(control.Font.FontFamily, control.Font.Size - 0.1f, control.Font.Style);
            }
        }

        /// <summary>
        /// The text is measured on the printing system's graphics using the control's font. The
        /// width is converted from report units to GraphicsUnit.Document, which is 1/300 inch, to
        /// use as the wrap width. The returned height is converted back to report units, while the
        /// returned width stays in document units.
        /// </summary>
        private static SizeF MeasureTextWidthPixels(XRControl control)
        {
            string text = control.Text;
            ((XtraReport)control.Report.Report).PrintingSystem.Graph.Font = control.Font;

            float controlWidthInMetric = control.WidthF;

            switch (((XtraReport)control.Report.Report).ReportUnit)
            {
                case ReportUnit.HundredthsOfAnInch:
                    // Treating the value as inches gives value*300 document units, and dividing by
                    // 100 gives value*3. For example, a width of 200 hundredths (2 inches) becomes
                    // 600.
                    controlWidthInMetric = GraphicsUnitConverter.Convert(controlWidthInMetric, GraphicsUnit.Inch, GraphicsUnit.Document) / 100;
                    break;
                case ReportUnit.TenthsOfAMillimeter:
                    controlWidthInMetric = GraphicsUnitConverter.Convert(controlWidthInMetric, GraphicsUnit.Millimeter, GraphicsUnit.Document) / 10;
                    break;
                // For any other report unit the width is passed on unconverted. The height below
                // stays 0 in that case, so AutoscaleControlText's loop never shrinks the font.
                default:
                    break;
            }

            // The width is cast to int before measuring, so any fractional document units are
            // dropped from the wrap width.
            System.Drawing.SizeF sizeInMetric = ((XtraReport)control.Report.Report).PrintingSystem.Graph.MeasureString(text, (int)controlWidthInMetric);

            float height = 0;
            switch (((XtraReport)control.Report.Report).ReportUnit)
            {
                case ReportUnit.HundredthsOfAnInch:
                    // This reverses the conversion above: document units are turned into inches,
                    // then multiplied by 100 to get hundredths, matching HeightF.
                    height = GraphicsUnitConverter.Convert(sizeInMetric.Height, GraphicsUnit.Document, GraphicsUnit.Inch) * 100;
                    break;
                case ReportUnit.TenthsOfAMillimeter:
                    height = GraphicsUnitConverter.Convert(sizeInMetric.Height, GraphicsUnit.Document, GraphicsUnit.Millimeter) * 10;
                    break;
                default:
                    break;
            }
            return new System.Drawing.SizeF(sizeInMetric.Width, height);
        }


        /// <summary>
        /// Text that is shorter than length comes back unchanged. Otherwise the text is cut into
        /// chunks of length characters joined by "\n". For example, 25 characters with length 10
        /// give chars 0-9, "\n", 10-19, "\n", 20-24.
        /// </summary>
        private string SubStringText(string text, int length)
        {
            if (length > text.Length)
            {
                return text;
            }

            string ResultText = string.Empty;
            for (int i = 0; i < (text.Length / length); i++)
            {
                ResultText += (text.Substring((i * length), length) + "\n");
            }
            // This appends the tail after the last full chunk. When the text length is an exact
            // multiple of length, the tail is "", so the result ends with "\n".
            ResultText += text.Substring((text.Length / length) * length);
            return ResultText;
        }
        #endregion
    }
}
