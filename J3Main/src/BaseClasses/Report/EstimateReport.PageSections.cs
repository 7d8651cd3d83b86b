/*
 * Fills a printed estimate from a master DataRow, an office DataRow and the option table m_Items,
 * writing each header and footer value into two parallel sets of controls, the ph_/pf_ set and the
 * rh_/rf_ set. SetPageHeader sets customer, document, supplier and contact text, and sizes, wraps
 * and aligns the customer name and title by their length. SetDetail can drop rows whose tot_amt is
 * 0, makes m_dDatatable the report's DataSource and binds each detail cell to a column.
 * SetPageFooter fills the remarks and binds the sum cells to base.DataSource, so those sums
 * reflect the filtered table only if SetDetail has already run.
 */
#region Usings
using System;
using System.Collections.Generic;

using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.Parameters;

using MjLib;
using J3Main.Properties;
using J3Main.DbObject;
using System.Drawing;
using System.Data;
#endregion

namespace J3Main.BaseClasses.Report
{        
    public partial class EstimateReport : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Both arguments are cast to DataRow, so passing any other object throws
        /// InvalidCastException before any label changes.
        /// </summary>
        private void SetPageHeader(object dataSource, object officeRow)
        {
            DataRow drMaster = (DataRow)dataSource;
            DataRow drOffice = (DataRow)officeRow;

            lblMidx.Text = "No. " + drMaster[ "midx" ].ToString();
            lblMidx2.Text = "No. " + drMaster[ "midx" ].ToString();

           //견적서 인쇄 견적번호 설정에 따른 표시여부
            if (((bool)m_Items["견적서인쇄_견적번호인쇄"]) && (m_Items["견적서인쇄_일자설정"].ToString() != string.Empty))
            { lblEstimateNo.Text = string.Format("[{0:yyyy-MM-dd} No.{1}]", drMaster[ "estidate" ], drMaster[ "midx" ].ToString()); }
            else
            { lblEstimateNo.Visible = false; }

            //견적서 인쇄 - 일자설정에 따른 표시
            if ( m_Items["견적서인쇄_일자설정"].ToString() != string.Empty )
            {
                // The date-format setting is spliced into a composite format string, so a setting
                // of "yyyy.MM.dd" yields "{0:yyyy.MM.dd}". The bracketed estimate number above is
                // also hidden whenever this setting is empty, even if number printing is on.
                ph_Estidate.Text = string.Format("{0:" + m_Items["견적서인쇄_일자설정"].ToString() + "}", drMaster[ "estidate" ]);
                rh_Estidate.Text = string.Format("{0:" + m_Items["견적서인쇄_일자설정"].ToString() + "}", drMaster[ "estidate" ]);
            }
                
            //견적서 인쇄 - 거래처명을 길이에 따른 설정
            if ( drMaster["comp_name"].ToString().Length > 12 )
            {
                // Customer names over 12 characters get a 10.3pt font with wrapping. The checks
                // below can override this: for a 25-character name this block runs first and the
                // 20-or-more block then replaces the font with 8.5pt.
                ph_cust_name.Font = new System.Drawing.Font("맑은 고딕", 10.3F);
                ph_cust_name.WordWrap = true;

                rh_cust_name.Font = new System.Drawing.Font("맑은 고딕", 10.3F);
                rh_cust_name.WordWrap = true;
            }

            //견적서 인쇄 - 거래처명을 길이에 따른 설정
            if (   drMaster["comp_name"].ToString().Length > 16 )
            {
                // Names of 17 or more characters are left-aligned with padding 15. For 17 to 19
                // characters the inner block replaces that alignment and padding, so only names of
                // 20 or more keep this layout.
                ph_cust_name.TextAlignment = TextAlignment.MiddleLeft;
                ph_cust_name.Padding = 15;                
                rh_cust_name.TextAlignment = TextAlignment.MiddleLeft;
                rh_cust_name.Padding = 15;

                //견적서 인쇄 - 공급받는자의 거래처명 길이가 20미만일시
                if ( drMaster["comp_name"].ToString().Length < 20 )
                {    
                    // The alignment comes from the integer field m_iTopBorder_PageRowIndex cast to
                    // the TextAlignment enum, and padding drops to 2. An 18-character name
                    // therefore ends with a 10.3pt wrapped font, this alignment and padding 2.
                    ph_cust_name.TextAlignment = (TextAlignment)m_iTopBorder_PageRowIndex;
                    ph_cust_name.Padding = 2;

                    rh_cust_name.TextAlignment = (TextAlignment)m_iTopBorder_PageRowIndex;
                    rh_cust_name.Padding = 2;
                }
            }

          

            if (drMaster["comp_name"].ToString().Length >= 20)
            {
                ph_cust_name.Font = new System.Drawing.Font("맑은 고딕", 8.5F);
                ph_cust_name.WordWrap = true;

                rh_cust_name.Font = new System.Drawing.Font("맑은 고딕", 8.5F);
                rh_cust_name.WordWrap = true;

                // Both header table rows are set to 11 units shorter than xrTableRow21, which
                // gives the smaller 8.5pt name less vertical space.
                xrTableRow1.HeightF = xrTableRow21.HeightF - 11.0F;
                xrTableRow20.HeightF = xrTableRow21.HeightF - 11.0F;
            }
            




            // Every customer label is cleared before filling, so a field with no data and no Empty
            // print type prints blank instead of any designer text.
            ph_cust_name.Text = "";
            ph_cust_Title.Text = "";
            ph_cust_Paytype.Text = "";
            ph_cust_Validate.Text = "";
            ph_cust_Telno.Text = "";
            ph_cust_Deliverydate.Text = "";

            rh_cust_name.Text = "";
            rh_cust_Title.Text = "";
            rh_cust_Paytype.Text = "";
            rh_cust_Validate.Text = "";
            rh_cust_Telno.Text = "";
            rh_cust_Deliverydate.Text = "";
            ph_cust_Refer.Text = "";
            rh_cust_Refer.Text = "";

            // The print type "Empty" prints a blank form: labels appear without the customer's
            // values, and the name itself is left empty.
            if ( !printType.Equals("Empty")  )
            {
                ph_cust_name.Text = drMaster["comp_name"].ToString();
                rh_cust_name.Text = drMaster["comp_name"].ToString();
            }

            // This pattern repeats for title, refer, paytype and validate. A non-empty value gives
            // label, space and value. An empty value gives the label alone in Empty mode, and
            // stays blank otherwise.
            if (drMaster["title"].ToString() != string.Empty )
            {
                ph_cust_Title.Text = Resources.Str01006 + " " + drMaster["title"].ToString();
                rh_cust_Title.Text = Resources.Str01006 + " " + drMaster["title"].ToString();
            }
            else if ( printType.Equals("Empty")  )
            {
                ph_cust_Title.Text = Resources.Str01006 + " ";
                rh_cust_Title.Text = Resources.Str01006 + " ";
            }
            // When the string KorPad returns for width 46 no longer contains the whole title, the
            // title is redrawn left-aligned in 6pt with no space after the label. An empty title
            // is always contained, so this block is skipped for it.
            if( !GMod.KorPad(drMaster["title"].ToString(), 46, false).Contains(drMaster["title"].ToString()) )
            {
                ph_cust_Title.TextAlignment = TextAlignment.MiddleLeft;
                rh_cust_Title.TextAlignment = TextAlignment.MiddleLeft;
                ph_cust_Title.Text = Resources.Str01006 + drMaster["title"].ToString();
                rh_cust_Title.Text = Resources.Str01006 + drMaster["title"].ToString();
                ph_cust_Title.Font = new System.Drawing.Font("맑은 고딕", 6F, System.Drawing.FontStyle.Regular);
                rh_cust_Title.Font = new System.Drawing.Font("맑은 고딕", 6F, System.Drawing.FontStyle.Regular);
            }
            if (drMaster["refer"].ToString() != string.Empty )
            {
                ph_cust_Refer.Text = Resources.Str00167 + " " + drMaster["refer"].ToString();
                rh_cust_Refer.Text = Resources.Str00167 + " " + drMaster["refer"].ToString();
            }
            else if ( printType.Equals("Empty")  )
            {
                ph_cust_Refer.Text = Resources.Str00167 + " ";
                rh_cust_Refer.Text = Resources.Str00167 + " ";
            }
            if (drMaster["paytype"].ToString() != string.Empty )
            {
                ph_cust_Paytype.Text = Resources.Str03724 + " " + drMaster["paytype"].ToString();
                rh_cust_Paytype.Text = Resources.Str03724 + " " + drMaster["paytype"].ToString();
            }
            else if ( printType.Equals("Empty")  )
            {
                ph_cust_Paytype.Text = Resources.Str03724 + " ";
                rh_cust_Paytype.Text = Resources.Str03724 + " ";
            }
            if (drMaster["validate"].ToString() != string.Empty )
            {
                ph_cust_Validate.Text = Resources.Str00244 + " " + drMaster["validate"].ToString();
                rh_cust_Validate.Text = Resources.Str00244 + " " + drMaster["validate"].ToString();
            }
            else if ( printType.Equals("Empty")  )
            {
                ph_cust_Validate.Text = Resources.Str00244 + " ";
                rh_cust_Validate.Text = Resources.Str00244 + " ";
            }
            // By default the phone line shows telno under the Str02224 label. A number-type
            // setting of "1" switches it to hpno under the Str00037 label.
            string telNo = drMaster["telno"].ToString();
            string strTelNo = Resources.Str02224;
            if( m_Items["견적서인쇄_번호종류"].ToString() == "1" )
            {
                telNo = drMaster[ "hpno" ].ToString();
                strTelNo = Resources.Str00037;
            }

            if ( !printType.Equals("Empty")  )
            {
                // When both phone and fax are present they share one line, separated by two
                // spaces.
                if ( telNo != string.Empty && drMaster[ "faxno" ].ToString().ToString() != string.Empty)
                {
                    ph_cust_Telno.Text = strTelNo + " " + telNo + "  " + Resources.Str03725 + " " + drMaster[ "faxno" ].ToString();
                    rh_cust_Telno.Text = strTelNo + " " + telNo + "  " + Resources.Str03725 + " " + drMaster[ "faxno" ].ToString();
                }
                else
                {
                    // At most one of the two blocks below can run here, because the case where
                    // both values are present was handled above. A lone phone or a lone fax is
                    // shown by itself, and if both are empty the line stays blank.
                    if ( telNo != string.Empty )
                    {
                        ph_cust_Telno.Text = strTelNo + " " + telNo;
                        rh_cust_Telno.Text = strTelNo + " " + telNo;
                    }
                   
                    if ( drMaster["faxno"].ToString() != string.Empty )
                    {
                        ph_cust_Telno.Text = Resources.Str03725 + " " + drMaster[ "faxno" ].ToString();
                        rh_cust_Telno.Text = Resources.Str03725 + " " + drMaster[ "faxno" ].ToString();
                    }
                }
            }
            else if ( printType.Equals("Empty")  )
            {
                // In Empty mode the phone and fax labels print with gaps left for writing by hand.
                ph_cust_Telno.Text = strTelNo + "   " + Resources.Str03725 + " ";
                rh_cust_Telno.Text = strTelNo + "   " + Resources.Str03725 + " ";
            }
           
            if ((bool)m_Items["견적서인쇄_납품예정일인쇄"])
            {
                ph_cust_Deliverydate.Text = Resources.Str00237 + " " ;
                // The date is formatted yyyy-MM-dd. A DBNull deliverydate formats to an empty
                // string, leaving only the label.
                ph_cust_Deliverydate.Text += string.Format("{0:yyyy-MM-dd}", drMaster["deliverydate"]);

                rh_cust_Deliverydate.Text = Resources.Str00237 + " ";
                rh_cust_Deliverydate.Text += string.Format("{0:yyyy-MM-dd}", drMaster["deliverydate"]);

            }
                
            // Supplier details come from the office row and print only when this option is on;
            // otherwise these labels keep whatever text they already had.
            if ((bool)m_Items["견적서인쇄_공급자정보인쇄"])
            {
                ph_comp_sn.Text = drOffice["comp_sn"].ToString();
                ph_comp_name.Text = drOffice["comp_name"].ToString();
                ph_ceo_name.Text = drOffice["ceo_name"].ToString();
                // A non-empty detail address is printed on a second line under the main address.
                // Without one, the main address prints alone with wrapping enabled.
                if (drOffice["addr_d"].ToString() != "" && drOffice["addr_d"].ToString() != null)
                { ph_addr_m.Text = drOffice["addr_m"].ToString() + "\n" +   drOffice["addr_d"].ToString(); }
                else
                { ph_addr_m.WordWrap = true; ph_addr_m.Text = drOffice["addr_m"].ToString(); }
                ph_biz_status.Text = drOffice["biz_status"].ToString();
                // Business items longer than 18 characters drop to a 7pt font to fit the cell.
                if (drOffice["biz_item"].ToString().Length > 18) { ph_biz_item.Font = new System.Drawing.Font("맑은 고딕", 7F, System.Drawing.FontStyle.Regular); }
                ph_biz_item.Text = drOffice["biz_item"].ToString();
                ph_telno.Text = drOffice["telno1"].ToString();
                ph_faxno.Text = drOffice["faxno"].ToString();

                rh_comp_sn.Text = drOffice["comp_sn"].ToString();
                rh_comp_name.Text = drOffice["comp_name"].ToString();
                rh_ceo_name.Text = drOffice["ceo_name"].ToString();
                if (drOffice["addr_d"].ToString() != "" && drOffice["addr_d"].ToString() != null)
                {
                    rh_addr_m.Text = drOffice["addr_m"].ToString() + "\n" + drOffice["addr_d"].ToString();
                }
                else 
                { rh_addr_m.WordWrap = true; rh_addr_m.Text = drOffice["addr_m"].ToString(); }
                rh_biz_status.Text = drOffice["biz_status"].ToString();
                if (drOffice["biz_item"].ToString().Length > 18) { rh_biz_item.Font = new System.Drawing.Font("맑은 고딕", 7F, System.Drawing.FontStyle.Regular); }
                rh_biz_item.Text = drOffice["biz_item"].ToString();
                rh_telno.Text = drOffice["telno1"].ToString();
                rh_faxno.Text = drOffice["faxno"].ToString();
            }

            // The estimate phrase is taken directly from the settings and does not depend on the
            // master row.
            ph_estimateMungu.Text = m_Items[ "견적서인쇄_견적문구" ].ToString();
            rh_estimateMungu.Text = m_Items[ "견적서인쇄_견적문구" ].ToString();

            // Contact details are written only to the rh_ labels; the ph_ set has no counterpart
            // here.
            if( (bool)m_Items["견적서인쇄_담당자인쇄"] )
            {
                // The project contact is used only when the project add-on is enabled and project
                // info printing is on. In every other case the order's own contact is used.
                if( GVar.ConfigDB.AddonProjectManage && (bool)m_Items[ "견적서인쇄_프로젝트정보인쇄" ] ) //프로젝트 담당자
                {
                    rh_charge_name.Text = Resources.Str00239 + drMaster[ "const_cust_charge_name" ].ToString();
                    // Str05346 is used as a composite format that receives the project mobile
                    // number and fax number as its two arguments.
                    rh_charge_hp_no.Text = string.Format( Resources.Str05346, drMaster[ "const_hpno" ].ToString(), drMaster[ "const_faxno" ].ToString() );
                }
                else//오더 담당자
                {
                    rh_charge_name.Text = Resources.Str00239 + drMaster[ "charge_name" ].ToString();
                    rh_charge_hp_no.Text = Resources.Str00389 + drMaster[ "charge_hp_no" ].ToString();
                }
            }
            // The main and detail project addresses are joined with no separator between them.
            if( GVar.ConfigDB.AddonProjectManage && (bool)m_Items["견적서인쇄_프로젝트주소인쇄"] ) //프로젝트 주소
                { rh_const_addr.Text = drMaster[ "const_addr_m" ].ToString() + drMaster[ "const_addr_d" ].ToString(); }
        }

        /// <summary>
        /// SetDetail mutates m_dDatatable itself, so any later use of that table sees the filtered
        /// rows.
        /// </summary>
        private void SetDetail()
        {
            //견적서 인쇄 금액0인쇄 설정 여부
            if (!(bool)m_Items["견적서인쇄_금액0인쇄"])
            {
                // Select returns a separate array of matching rows, which is why rows can be
                // removed from the table inside this loop. AcceptChanges then commits the
                // deletions.
                foreach (DataRow dr in m_dDatatable.Select("tot_amt = 0"))
                    m_dDatatable.Rows.Remove(dr);
                m_dDatatable.AcceptChanges();
            }

            // DataSource must be set before the bindings below, because each binding takes the
            // DataSource value at the moment Add is called.
            DataSource = m_dDatatable;         

            

            d_no.DataBindings.Add("Text", DataSource, "seq");
            d_pname.DataBindings.Add("Text", DataSource, "pname");

            if ((bool)m_Items[ "견적서인쇄_규격인쇄" ])
            {
                d_norm.DataBindings.Add("Text", DataSource, "pnorm");
            }
            
            // The format "#,##0.#####" groups thousands and keeps up to five decimals while
            // dropping trailing zeros: 1234.5 prints as "1,234.5", and 1000 prints as "1,000".
            d_unit.DataBindings.Add("Text", DataSource, "unit", "{0:#,##0.#####}");
            
            //수량을 박스낱개로 설정여부
            if ((bool)m_Items["견적서인쇄_수량을박스낱개로"])
                d_qty.DataBindings.Add("Text", DataSource, "box_pce_qty");
            else
                d_qty.DataBindings.Add("Text", DataSource, "qty", "{0:#,##0.#####}");

            // The pack quantity and discount cells are always bound; only spec, quantity, price
            // and amount cells depend on options.
            d_packqty.DataBindings.Add("Text", DataSource, "packqty", "{0:#,##0.#####}");
            
            d_dc.DataBindings.Add("Text", DataSource, "dc", "{0:#,##0.#####}");

            //견적서 인쇄 - 단가/금액 인쇄여부 설정에 따른 세팅
            if ((bool)m_Items["견적서인쇄_단가/금액인쇄"])
            {
                // Price and amount cells are bound only when price/amount printing is on.
                // Otherwise they stay unbound and show no row data.
                d_price.DataBindings.Add("Text", DataSource, "price", "{0:#,##0.#####}");
                d_sup_amt.DataBindings.Add("Text", DataSource, "sup_amt", "{0:#,##0.#####}");

                //견적서 인쇄시 부가세 포함 체크시 
                if (d_vat != null)
                {
                    // VAT setting values 1, 2 and 4 also bind the vat column; any other value
                    // binds tot_amt only. Both bindings sit inside the d_vat null check, so
                    // tot_amt is bound only when d_vat exists.
                    if ((int)m_Items["견적서인쇄_부가세설정"] == 1 || (int)m_Items["견적서인쇄_부가세설정"] == 2 || (int)m_Items["견적서인쇄_부가세설정"] == 4)
                    {
                        d_vat.DataBindings.Add("Text", DataSource, "vat", "{0:#,##0.#####}");
                        d_tot_amt.DataBindings.Add("Text", DataSource, "tot_amt", "{0:#,##0.#####}");
                    }
                    else
                    {
                        d_tot_amt.DataBindings.Add("Text", DataSource, "tot_amt", "{0:#,##0.#####}");
                    }
                }
            }
            
            // Remarks and pcode2 are bound whatever the option settings are.
            d_remarks.DataBindings.Add("Text", DataSource, "remarks");

            d_pcode2.DataBindings.Add("Text", DataSource, "pcode2");
        }		

        /// <summary>
        /// The master row is cast to DataRow exactly as in SetPageHeader.
        /// </summary>
        private void SetPageFooter(object dataSource)
        {
            DataRow drMaster = (DataRow)dataSource;

            //견적서 인쇄시 계좌번호 설정에 따른 셋팅
            if ((bool)m_Items["견적서인쇄_계좌번호인쇄"] && m_Items["견적서인쇄_계좌번호"].ToString() != string.Empty)
            {
                // GetFullData receives the stored account key and GVar.Db, and its returned text
                // replaces any existing footer remark text.
                string strBankBook = BankbookTable.GetFullData(m_Items["견적서인쇄_계좌번호"].ToString(), GVar.Db);

                pf_Remarks.Text = strBankBook;
                rf_Remarks.Text = strBankBook;

                // Project remarks take precedence over estimate remarks, so at most one of the two
                // is added under the bank text, on a new line.
                if( GVar.ConfigDB.AddonProjectManage && (bool)m_Items[ "견적서인쇄_프로젝트정보인쇄" ] ) //프로젝트 비고
                {
                    pf_Remarks.Text += "\r\n" + drMaster[ "const_remarks" ].ToString() ;
                    rf_Remarks.Text += "\r\n" + drMaster[ "const_remarks" ].ToString() ;
                }//견적서 인쇄시 견적비고 인쇄가 체크되어 있는 경우 표시
                else if ( (bool)m_Items["견적서인쇄_견적비고인쇄"])
                {
                    pf_Remarks.Text += "\r\n" + drMaster["remarks"].ToString();
                    rf_Remarks.Text += "\r\n" + drMaster["remarks"].ToString();
                }
            }
            else if( GVar.ConfigDB.AddonProjectManage && (bool)m_Items[ "견적서인쇄_프로젝트정보인쇄" ] ) //프로젝트 비고
            {
                // Without bank text, the remark is appended to the label's existing text with no
                // line break in front of it.
                pf_Remarks.Text += drMaster[ "const_remarks" ].ToString() ;
                rf_Remarks.Text += drMaster[ "const_remarks" ].ToString() ;
            }//견적서 인쇄시 견적비고 인쇄가 체크되어 있는 경우 표시
            else if ((bool)m_Items["견적서인쇄_견적비고인쇄"])
            {
                pf_Remarks.Text += drMaster["remarks"].ToString();
                rf_Remarks.Text += drMaster["remarks"].ToString();
            }

            //견적서 인쇄시 합계인쇄가 체크되어 있는 경우 표시
            if ((bool)m_Items["견적서인쇄_합계인쇄"])
            {
                // The sum cells are bound to the same columns as the detail cells, using
                // base.DataSource, which is the table set in SetDetail.
                this.rf_Sum_qty.DataBindings.Add("Text", base.DataSource, "qty", "{0:#,##0.#####}");
                this.rf_Sum_packqty.DataBindings.Add("Text", base.DataSource, "packqty", "{0:#,##0.#####}");
                this.rf_Sum_dc.DataBindings.Add("Text", base.DataSource, "dc", "{0:#,##0.#####}");
                this.rf_Sum_sup_amt.DataBindings.Add("Text", base.DataSource, "sup_amt", "{0:#,##0.#####}");

                this.pf_Sum_qty.DataBindings.Add("Text", base.DataSource, "qty", "{0:#,##0.#####}");
                this.pf_Sum_packqty.DataBindings.Add("Text", base.DataSource, "packqty", "{0:#,##0.#####}");
                this.pf_Sum_dc.DataBindings.Add("Text", base.DataSource, "dc", "{0:#,##0.#####}");
                this.pf_Sum_sup_amt.DataBindings.Add("Text", base.DataSource, "sup_amt", "{0:#,##0.#####}");

                //견적서 인쇄시 부가세 포함 체크되어 있는 경우 표시
                if ((int)m_Items["견적서인쇄_부가세설정"] == 1 || (int)m_Items["견적서인쇄_부가세설정"] == 2 || (int)m_Items["견적서인쇄_부가세설정"] == 4)
                {
                    // The same VAT values 1, 2 and 4 decide the vat binding here as in SetDetail,
                    // which keeps the footer columns matching the detail columns.
                    this.rf_Sum_vat.DataBindings.Add("Text", base.DataSource, "vat", "{0:#,##0.#####}");
                    this.rf_Sum_tot_amt.DataBindings.Add("Text", base.DataSource, "tot_amt", "{0:#,##0.#####}");

                    this.pf_Sum_vat.DataBindings.Add("Text", base.DataSource, "vat", "{0:#,##0.#####}");
                    this.pf_Sum_tot_amt.DataBindings.Add("Text", base.DataSource, "tot_amt", "{0:#,##0.#####}");
                }
                else
                {
                    this.rf_Sum_tot_amt.DataBindings.Add("Text", base.DataSource, "tot_amt", "{0:#,##0.#####}");
                    this.pf_Sum_tot_amt.DataBindings.Add("Text", base.DataSource, "tot_amt", "{0:#,##0.#####}");
                }
            }
            else
            {
                // With totals off, running summaries are switched off for every sum cell that the
                // matching totals-on branch would have bound.
                this.rf_Sum_qty.Summary.Running = SummaryRunning.None;
                this.rf_Sum_packqty.Summary.Running = SummaryRunning.None;
                this.rf_Sum_dc.Summary.Running = SummaryRunning.None;
                this.rf_Sum_sup_amt.Summary.Running = SummaryRunning.None;

                this.pf_Sum_qty.Summary.Running = SummaryRunning.None;
                this.pf_Sum_packqty.Summary.Running = SummaryRunning.None;
                this.pf_Sum_dc.Summary.Running = SummaryRunning.None;
                this.pf_Sum_sup_amt.Summary.Running = SummaryRunning.None;

                if ((int)m_Items["견적서인쇄_부가세설정"] == 1 || (int)m_Items["견적서인쇄_부가세설정"] == 2 || (int)m_Items["견적서인쇄_부가세설정"] == 4)
                {
                    this.rf_Sum_vat.Summary.Running = SummaryRunning.None;
                    this.rf_Sum_tot_amt.Summary.Running = SummaryRunning.None;

                    this.pf_Sum_vat.Summary.Running = SummaryRunning.None;
                    this.pf_Sum_tot_amt.Summary.Running = SummaryRunning.None;
                }
                else
                {
                    this.rf_Sum_tot_amt.Summary.Running = SummaryRunning.None;

                    this.pf_Sum_tot_amt.Summary.Running = SummaryRunning.None;
                }
            }

            //견적서 인쇄시 페이지마다 합계인쇄가 체크되어 있으며, 라인수 고정이 선택 안되어 있는 경우 표시
            if ((bool)m_Items["견적서인쇄_페이지마다합계인쇄"] && !((bool)m_Items["견적서인쇄_라인수고정"]))
            {
                // Full borders on every cell of xrTableRow10 apply only when per-page totals are
                // on and the line count is not fixed.
                for (int i = 0; i < this.xrTableRow10.Cells.Count; i++)
                    this.xrTableRow10.Cells[i].Borders = BorderSide.All;
            }
        }
    }
}
