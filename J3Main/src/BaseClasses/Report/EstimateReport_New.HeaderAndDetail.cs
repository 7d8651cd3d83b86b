/*
 * Fills the estimate report's header and binds its detail rows. SetPageHeader takes the estimate
 * row and the office row and writes each customer, supplier and contact value into a pair of
 * controls, one prefixed ph_ and one prefixed rh_. Which values appear depends on the print
 * options in m_Items and on printType. SetDetail may drop zero-amount rows from m_dDatatable,
 * makes that table the report's DataSource, and maps each configured column to a detail cell.
 * SetDetailBinding then binds that cell as text or as a formatted number, using IsStringColumn to
 * decide.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace J3Main.BaseClasses.Report
{
    public partial class EstimateReport_New : DevExpress.XtraReports.UI.XtraReport
    {
        /// <summary>
        /// Both arguments are cast straight to DataRow, so any other type throws
        /// InvalidCastException. Each m_Items option read with a (bool) cast must hold a boxed
        /// bool, or the cast throws.
        /// </summary>
        private void SetPageHeader(object dataSource, object officeRow)
        {
            DataRow ro = (DataRow)dataSource;
            DataRow officeData = (DataRow)officeRow;

            // The estimate number goes into both number labels whatever the options are; for a
            // midx of 125 each label reads "No. 125".
            lblMidx.Text = "No. " + ro["midx"].ToString();
            lblMidx2.Text = "No. " + ro["midx"].ToString();
            // The bracketed date-and-number label needs both the number option to be true and a
            // non-empty date format option. If either is missing, the label is hidden rather than
            // left blank.
            if ((bool)m_Items["견적서인쇄_견적번호인쇄"] && m_Items["견적서인쇄_일자설정"].ToString() != string.Empty)
            {
                lblEstimateNo.Text = string.Format("[{0:yyyy-MM-dd} No.{1}]", ro["estidate"], ro["midx"].ToString());
            }
            else
            {
                lblEstimateNo.Visible = false;
            }

            if (m_Items["견적서인쇄_일자설정"].ToString() != string.Empty)
            {
                // The option value is spliced into a composite format string. An option of
                // "yyyy.MM.dd" builds "{0:yyyy.MM.dd}", which is applied to estidate for both date
                // labels.
                ph_Estidate.Text = string.Format("{0:" + m_Items["견적서인쇄_일자설정"].ToString() + "}", ro["estidate"]);
                rh_Estidate.Text = string.Format("{0:" + m_Items["견적서인쇄_일자설정"].ToString() + "}", ro["estidate"]);
            }

            //고객 정보
            if (ro["comp_name"].ToString().Length > 12)
            {
                // Customer names longer than 12 characters shrink to 10.3pt and wrap in both name
                // cells.
                ph_cust_name.Font = new System.Drawing.Font("맑은 고딕", 10.3f);
                ph_cust_name.WordWrap = true;
                rh_cust_name.Font = new System.Drawing.Font("맑은 고딕", 10.3f);
                rh_cust_name.WordWrap = true;
            }
            // Names over 16 characters become left-aligned with padding 15. Names of 17 to 19
            // characters are then reset to centered with padding 2, so only names of 20 or more
            // stay left-aligned. An 18-character name ends up centered, padded 2, at 10.3pt.
            if (ro["comp_name"].ToString().Length > 16)
            {
                ph_cust_name.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
                ph_cust_name.Padding = 15;
                rh_cust_name.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
                rh_cust_name.Padding = 15;
                if (ro["comp_name"].ToString().Length < 20)
                {
                    ph_cust_name.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
                    ph_cust_name.Padding = 2;
                    rh_cust_name.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
                    rh_cust_name.Padding = 2;
                }
            }
            // Names of 20 or more characters override the 10.3pt font with 8.5pt. These names also
            // set the heights of xrTableRow1 and xrTableRow20 to 11 less than xrTableRow21.
            if (ro["comp_name"].ToString().Length >= 20)
            {
                ph_cust_name.Font = new System.Drawing.Font("맑은 고딕", 8.5f);
                ph_cust_name.WordWrap = true;
                rh_cust_name.Font = new System.Drawing.Font("맑은 고딕", 8.5f);
                rh_cust_name.WordWrap = true;
                xrTableRow1.HeightF = xrTableRow21.HeightF - 11;
                xrTableRow20.HeightF = xrTableRow21.HeightF - 11;
            }

            // Every customer field is cleared first. A field whose branch below assigns nothing
            // then prints empty.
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

            // [Some Applications] 인쇄 옵션 '양식인쇄일경우 고객정보 빈값으로 출력'에 따른 코드 추가
            // 해당 내용이 뷰어 조회시 서버에서 고객 정보를 지워버리기에, 출력시에만 적용되도록 여기에 코드 작성
            if (!printType.Equals("Empty"))
            {
                ph_cust_name.Text = ro["comp_name"].ToString();
                rh_cust_name.Text = ro["comp_name"].ToString();
            }

            // A non-empty title prints as the Str01006 label, a space and the title. An empty
            // title prints the bare label only when printType is "Empty"; otherwise it stays
            // blank.
            if (ro["title"].ToString() != string.Empty)
            {
                ph_cust_Title.Text = J3Main.Properties.Resources.Str01006 + " " + ro["title"].ToString();
                rh_cust_Title.Text = J3Main.Properties.Resources.Str01006 + " " + ro["title"].ToString();
            }
            else
            {
                if (printType.Equals("Empty"))
                {
                    ph_cust_Title.Text = J3Main.Properties.Resources.Str01006 + " ";
                    rh_cust_Title.Text = J3Main.Properties.Resources.Str01006 + " ";
                }            
            }
            // The title is checked against GMod.KorPad's result at width 46. When that result does
            // not contain the title, both title cells switch to left alignment and 6pt text. The
            // label and title are then rejoined without the separating space. An empty title is
            // always contained, so it skips this block.
            if (!GMod.KorPad(ro["title"].ToString(), 46, false).Contains(ro["title"].ToString()))
            {
                ph_cust_Title.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
                rh_cust_Title.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
                ph_cust_Title.Text = J3Main.Properties.Resources.Str01006 + ro["title"].ToString();
                rh_cust_Title.Text = J3Main.Properties.Resources.Str01006 + ro["title"].ToString();
                ph_cust_Title.Font = new System.Drawing.Font("맑은 고딕", 6f, System.Drawing.FontStyle.Regular);
                rh_cust_Title.Font = new System.Drawing.Font("맑은 고딕", 6f, System.Drawing.FontStyle.Regular);
            }


            // Reference, pay type and validity follow the same pattern as the title. A value
            // prints after its label and a space. An empty value prints the bare label only in
            // "Empty" mode.
            if (ro["refer"].ToString() != string.Empty)
            {
                ph_cust_Refer.Text = J3Main.Properties.Resources.Str00167 + " " + ro["refer"].ToString();
                rh_cust_Refer.Text = J3Main.Properties.Resources.Str00167 + " " + ro["refer"].ToString();
            }
            else
            {
                if (printType.Equals("Empty"))
                {
                    ph_cust_Refer.Text = J3Main.Properties.Resources.Str00167 + " ";
                    rh_cust_Refer.Text = J3Main.Properties.Resources.Str00167 + " ";
                }
            }

            if (ro["paytype"].ToString() != string.Empty)
            {
                ph_cust_Paytype.Text = J3Main.Properties.Resources.Str03724 + " " + ro["paytype"].ToString();
                rh_cust_Paytype.Text = J3Main.Properties.Resources.Str03724 + " " + ro["paytype"].ToString();
            }
            else
            {
                if (printType.Equals("Empty"))
                {
                    ph_cust_Paytype.Text = J3Main.Properties.Resources.Str03724 + " ";
                    rh_cust_Paytype.Text = J3Main.Properties.Resources.Str03724 + " ";
                }
            }

            if (ro["validate"].ToString() != string.Empty)
            {
                ph_cust_Validate.Text = J3Main.Properties.Resources.Str00244 + " " + ro["validate"].ToString();
                rh_cust_Validate.Text = J3Main.Properties.Resources.Str00244 + " " + ro["validate"].ToString();
            }
            else
            {
                if (printType.Equals("Empty"))
                {
                    ph_cust_Validate.Text = J3Main.Properties.Resources.Str00244 + " ";
                    rh_cust_Validate.Text = J3Main.Properties.Resources.Str00244 + " ";
                }
            }

            // The contact number defaults to telno with the Str02224 label. A number-kind option
            // of exactly "1" switches to hpno with the Str00037 label.
            string _telno = ro["telno"].ToString();
            string _workType = J3Main.Properties.Resources.Str02224;
            if (m_Items["견적서인쇄_번호종류"].ToString() == "1")
            {
                _telno = ro["hpno"].ToString();
                _workType = J3Main.Properties.Resources.Str00037;
            }

            // [Some Applications] 인쇄 옵션 '양식인쇄일경우 고객정보 빈값으로 출력'에 따른 코드 추가
            // 해당 내용이 뷰어 조회시 서버에서 고객 정보를 지워버리기에, 출력시에만 적용되도록 여기에 코드 작성
            if (!printType.Equals("Empty"))
            {
                // When both the chosen number and faxno are present, one line holds both, with two
                // spaces before the fax label. In the else branch at most one of them is
                // non-empty, so at most one assignment runs. If neither is present, the line stays
                // empty.
                if (_telno != string.Empty && ro["faxno"].ToString().ToString() != string.Empty)
                {
                    ph_cust_Telno.Text = _workType + " " + _telno + "  " + J3Main.Properties.Resources.Str03725 + " " + ro["faxno"].ToString();
                    rh_cust_Telno.Text = _workType + " " + _telno + "  " + J3Main.Properties.Resources.Str03725 + " " + ro["faxno"].ToString();
                }
                else
                {
                    if (_telno != string.Empty)
                    {
                        ph_cust_Telno.Text = _workType + " " + _telno;
                        rh_cust_Telno.Text = _workType + " " + _telno;
                    }
                    if (ro["faxno"].ToString() != string.Empty)
                    {
                        ph_cust_Telno.Text = J3Main.Properties.Resources.Str03725 + " " + ro["faxno"].ToString();
                        rh_cust_Telno.Text = J3Main.Properties.Resources.Str03725 + " " + ro["faxno"].ToString();
                    }
                }
            }
            else
            {
                if (printType.Equals("Empty"))
                {
                    // In "Empty" mode the number and fax labels print with no values, so the form
                    // can be filled in by hand.
                    ph_cust_Telno.Text = _workType + "   " + J3Main.Properties.Resources.Str03725 + " ";
                    rh_cust_Telno.Text = _workType + "   " + J3Main.Properties.Resources.Str03725 + " ";
                }              
            }

            // The delivery date prints as yyyy-MM-dd after its label only when the delivery-date
            // option is true; otherwise both cells stay cleared.
            if ((bool)m_Items["견적서인쇄_납품예정일인쇄"])
            { 
                ph_cust_Deliverydate.Text = J3Main.Properties.Resources.Str00237 + " ";
                ph_cust_Deliverydate.Text += string.Format("{0:yyyy-MM-dd}", ro["deliverydate"]);
                rh_cust_Deliverydate.Text = J3Main.Properties.Resources.Str00237 + " ";
                rh_cust_Deliverydate.Text += string.Format("{0:yyyy-MM-dd}", ro["deliverydate"]);
            }

            // 공급자 정보

            if ((bool)m_Items["견적서인쇄_공급자정보인쇄"])
            { 
                // Supplier fields are copied from the office row only when the supplier-info
                // option is true. Otherwise the supplier controls are not touched here.
                ph_comp_sn.Text = officeData["comp_sn"].ToString();
                ph_comp_name.Text = officeData["comp_name"].ToString();
                // A non-empty detail address is placed on a second line after the main address
                // using "\n". Otherwise the main address alone is shown with word wrap on.
                if (officeData["addr_d"].ToString() != "" && officeData["addr_d"].ToString() != null )
                {
                    ph_addr_m.Text = officeData["addr_m"].ToString() + "\n" + officeData["addr_d"].ToString();
                }
                else
                {
                    ph_addr_m.WordWrap = true;
                    ph_addr_m.Text = officeData["addr_m"].ToString();
                }

                ph_biz_status.Text = officeData["biz_status"].ToString();
                // A business item longer than 18 characters drops to 7pt before its text is set.
                if (officeData["biz_item"].ToString().Length > 18)
                {
                    ph_biz_item.Font = new System.Drawing.Font("맑은 고딕", 7f, System.Drawing.FontStyle.Regular);
                }
                ph_biz_item.Text = officeData["biz_item"].ToString();
                ph_telno.Text = officeData["telno1"].ToString();
                ph_faxno.Text = officeData["faxno"].ToString();
                ph_ceo_name.Text = officeData["ceo_name"].ToString();

                // The rh_ supplier controls get the same values and the same address and font
                // rules as the ph_ ones above.
                rh_comp_sn.Text = officeData["comp_sn"].ToString();
                rh_comp_name.Text = officeData["comp_name"].ToString();
                if (officeData["addr_d"].ToString() != "" && officeData["addr_d"].ToString() != null )
                {
                    rh_addr_m.Text = officeData["addr_m"].ToString() + "\n" + officeData["addr_d"].ToString();
                }
                else
                {
                    rh_addr_m.WordWrap = true;
                    rh_addr_m.Text = officeData["addr_m"].ToString();
                }

                rh_biz_status.Text = officeData["biz_status"].ToString();
                if (officeData["biz_item"].ToString().Length > 18)
                {
                    rh_biz_item.Font = new System.Drawing.Font("맑은 고딕", 7f, System.Drawing.FontStyle.Regular);
                }
                rh_biz_item.Text = officeData["biz_item"].ToString();
                rh_telno.Text = officeData["telno1"].ToString();
                rh_faxno.Text = officeData["faxno"].ToString();
                rh_ceo_name.Text = officeData["ceo_name"].ToString();
            }

            // The free-text estimate phrase comes straight from the options and fills both header
            // variants.
            ph_estimateMungu.Text = m_Items["견적서인쇄_견적문구"].ToString();
            rh_estimateMungu.Text = m_Items["견적서인쇄_견적문구"].ToString();
            if ((bool)m_Items["견적서인쇄_담당자인쇄"])
            {
                // Person-in-charge lines go only to rh_ controls. With project management enabled
                // and the project-info option on, Str05346 is used as a composite format string
                // with const_hpno and const_faxno as its two arguments. Otherwise the ordinary
                // charge name and mobile number are used.
                if (GVar.ConfigDB.AddonProjectManage && (bool)m_Items["견적서인쇄_프로젝트정보인쇄"])
                {
                    rh_charge_name.Text = J3Main.Properties.Resources.Str00239 + ro["const_cust_charge_name"].ToString();
                    rh_charge_hp_no.Text = string.Format(J3Main.Properties.Resources.Str05346, ro["const_hpno"].ToString(), ro["const_faxno"].ToString());
                }
                else
                {
                    rh_charge_name.Text = J3Main.Properties.Resources.Str00239 + ro["charge_name"].ToString();
                    rh_charge_hp_no.Text = J3Main.Properties.Resources.Str00389 + ro["charge_hp_no"].ToString();
                }
            }

            // The project address joins const_addr_m and const_addr_d with no separator and is
            // written only to rh_const_addr.
            if (GVar.ConfigDB.AddonProjectManage && (bool)m_Items["견적서인쇄_프로젝트주소인쇄"])
            {
                rh_const_addr.Text = ro["const_addr_m"].ToString() + ro["const_addr_d"].ToString();
            }
        }
        /// <summary>
        /// Must run before the report renders, because it sets the DataSource and adds bindings.
        /// Bindings are added, never cleared, so a second call would add them again.
        /// </summary>
        private void SetDetail()
        {
            int ord;

            // When printing zero amounts is turned off, rows with tot_amt = 0 are removed from
            // m_dDatatable itself. Select returns an array, so removing rows inside the loop does
            // not disturb the iteration. AcceptChanges commits the removals, so later users of
            // m_dDatatable no longer see those rows.
            if (!(bool)m_Items["견적서인쇄_금액0인쇄"])
            {
                foreach (DataRow dr in m_dDatatable.Select("tot_amt = 0"))
                {
                    m_dDatatable.Rows.Remove(dr);
                }
                m_dDatatable.AcceptChanges();
            }

            // The DataSource has to be assigned before any binding below, because every binding
            // passes this DataSource in.
            this.DataSource = m_dDatatable;

            d_no.DataBindings.Add("Text", DataSource, "seq");

            // Report_Col_Sort[i] gives the cell position, from 1 to 24, for column
            // Report_Col_Name[i]. Position n is bound only when m_iLastCellIndex is at least n -
            // 1, and position 1 is always bound. With m_iLastCellIndex at 5, positions 1 to 6 are
            // bound and position 7 is skipped. A position outside 1 to 24 matches no case, so that
            // column is not shown.
            for (int i = 0; i < Report_Col_Name.Length; i++)
            {
                ord = Report_Col_Sort[i];

                switch (ord)
                {
                    case 1:
                        SetDetailBinding(d_1, i);
                        break;
                    case 2:
                        if (m_iLastCellIndex < 1)
                            break;
                        else
                            SetDetailBinding(d_2, i);
                        break;
                    case 3:
                        if (m_iLastCellIndex < 2)
                            break;
                        else
                            SetDetailBinding(d_3, i);
                        break;
                    case 4:
                        if (m_iLastCellIndex < 3)
                            break;
                        else
                            SetDetailBinding(d_4, i);
                        break;
                    case 5:
                        if (m_iLastCellIndex < 4)
                            break;
                        else
                            SetDetailBinding(d_5, i);
                        break;
                    case 6:
                        if (m_iLastCellIndex < 5)
                            break;
                        else
                            SetDetailBinding(d_6, i);
                        break;
                    case 7:
                        if (m_iLastCellIndex < 6)
                            break;
                        else
                            SetDetailBinding(d_7, i);
                        break;
                    case 8:
                        if (m_iLastCellIndex < 7)
                            break;
                        else
                            SetDetailBinding(d_8, i);
                        break;
                    case 9:
                        if (m_iLastCellIndex < 8)
                            break;
                        else
                            SetDetailBinding(d_9, i);
                        break;
                    case 10:
                        if (m_iLastCellIndex < 9)
                            break;
                        else
                            SetDetailBinding(d_10, i);
                        break;
                    case 11:
                        if (m_iLastCellIndex < 10)
                            break;
                        else
                            SetDetailBinding(d_11, i);
                        break;
                    case 12:
                        if (m_iLastCellIndex < 11)
                            break;
                        else
                            SetDetailBinding(d_12, i);
                        break;
                    case 13:
                        if (m_iLastCellIndex < 12)
                            break;
                        else
                            SetDetailBinding(d_13, i);
                        break;
                    case 14:
                        if (m_iLastCellIndex < 13)
                            break;
                        else
                            SetDetailBinding(d_14, i);
                        break;
                    case 15:
                        if (m_iLastCellIndex < 14)
                            break;
                        else
                            SetDetailBinding(d_15, i);
                        break;
                    case 16:
                        if (m_iLastCellIndex < 15)
                            break;
                        else
                            SetDetailBinding(d_16, i);
                        break;
                    case 17:
                        if (m_iLastCellIndex < 16)
                            break;
                        else
                            SetDetailBinding(d_17, i);
                        break;
                    case 18:
                        if (m_iLastCellIndex < 17)
                            break;
                        else
                            SetDetailBinding(d_18, i);
                        break;
                    case 19:
                        if (m_iLastCellIndex < 18)
                            break;
                        else
                            SetDetailBinding(d_19, i);
                        break;
                    case 20:
                        if (m_iLastCellIndex < 19)
                            break;
                        else
                            SetDetailBinding(d_20, i);
                        break;
                    case 21:
                        if (m_iLastCellIndex < 20)
                            break;
                        else
                            SetDetailBinding(d_21, i);
                        break;
                    case 22:
                        if (m_iLastCellIndex < 21)
                            break;
                        else
                            SetDetailBinding(d_22, i);
                        break;
                    case 23:
                        if (m_iLastCellIndex < 22)
                            break;
                        else
                            SetDetailBinding(d_23, i);
                        break;
                    case 24:
                        if (m_iLastCellIndex < 23)
                            break;
                        else
                            SetDetailBinding(d_24, i);
                        break;
                }
            }

        }

        /// <summary>
        /// Binds one detail cell to column i of Report_Col_Name. The cell is bound and styled as
        /// text or as a right-aligned number, depending on IsStringColumn.
        /// </summary>
        private void SetDetailBinding(DevExpress.XtraReports.UI.XRTableCell _cell, int i)
        {

            // Text columns bind without a format string. The unit column is centered, and every
            // other text column is left-aligned.
            if (IsStringColumn(Report_Col_Name[i].ToString()))
            {
                _cell.DataBindings.Add("Text", DataSource, Report_Col_Name[i].ToString());

                if (Report_Col_Name[i].ToString().Equals("unit"))
                {
                    _cell.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
                }
                else
                {
                    _cell.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleLeft;
                }
               
            }
            else
            {
                // When the quantity column is shown and the box/piece option is true, the cell
                // binds box_pce_qty instead of qty. That column has no number format, but it still
                // gets right alignment and a 5-unit right padding.
                if (Report_Col_Name[i].ToString().Equals("qty") && (bool)m_Items["견적서인쇄_수량을박스낱개로"])
                {
                    _cell.DataBindings.Add("Text", DataSource, "box_pce_qty");
                    _cell.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
                    _cell.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0);
                }
                else
                {
                    // Numeric columns use "#,##0.#####". So 1234.5 shows as "1,234.5", 1000 shows
                    // as "1,000", and at most five decimals appear, with any further digits
                    // rounded away.
                    _cell.DataBindings.Add("Text", DataSource, Report_Col_Name[i].ToString(), "{0:#,##0.#####}");
                    _cell.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
                    _cell.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 5, 0, 0);
                }
            }
        }

        /// <summary>
        /// Returns true only for an exact, case-sensitive match with one of seven column names. Any
        /// other name, including null, counts as numeric, and SetDetailBinding formats it as a
        /// number.
        /// </summary>
        public bool IsStringColumn(string _column_Name)
        {
            if (_column_Name == "pname" ||
                _column_Name == "pnorm" ||
                _column_Name == "remarks" ||
                _column_Name == "pcode2" ||
                _column_Name == "unit" ||
                _column_Name == "pcode1" ||
                _column_Name == "maker_name")
            {
                return true;
            }
            return false;
        }
    }
}
