/*
 * Builds and runs a weekly sales report query, limited to a 12-week span, and shows the result in
 * dataGrid12. Refresh_Sheet12 checks the date range, then builds a FROM clause of nested inner
 * joins from the current filter choices and appends the caller's WHERE text. It then picks one
 * SELECT shape per summary type in cmbSumType12, loads the rows into m_dtTable, and passes them
 * with the start, end and last week numbers to the matching MakeNewTableWithBinding*_Week builder.
 * The builder's table becomes the grid source, and each column whose name contains "Date_" gets a
 * sum total. The query event runs the same path as the query button.
 */
using System;
using System.Data;
using System.Windows;

using DevExpress.Data;
using DevExpress.Xpf.Grid;

using J3Main.Modules;

using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    public partial class BuySaleTypeReportUC : MdiChildCommon
    {
        #region 조회 --> Refresh_Sheet12()
        /// <summary>
        /// 조회
        /// </summary>
        private void Refresh_Sheet12(string sWHERE)
        {
            string sFROM = string.Empty;
            string sSELECT = string.Empty;
            string sUSER = string.Empty;
            string sVALUE = string.Empty;
            string sFROM_QUERY = string.Empty;

            // DateTime.Parse throws if either date text of the range picker does not parse, and
            // nothing here catches it.
            DateTime SDate1 = DateTime.Parse(this.dtpDate.Text1);
            DateTime SDate2 = DateTime.Parse(this.dtpDate.Text2);

            int SStartWeek;
            int SEndWeek;

            int SSumStartWeek1;
            int SSumEndWeek1;

            int SSumStartWeek2;
            int iLastWeek;

            SStartWeek = GetOfWeek(dtpDate.Text1);
            SEndWeek = GetOfWeek(dtpDate.Text2);

            // Gives the week number of 31 December of the start year, so a range that crosses into
            // the next year can be measured. The same value is also computed in SQL as lastWeek
            // and passed to every table builder.
            iLastWeek = GetOfWeek(SDate1.Year.ToString() + "-12-31");

            // Across a year boundary the span is the weeks left in the first year plus the weeks
            // used in the second. Example: start week 50, last week 52, end week 10 gives 2 + 10 =
            // 12 and passes, while end week 11 gives 13 and is rejected.
            if (SDate1.Year != SDate2.Year)
            {
                SSumStartWeek1 = iLastWeek - SStartWeek;
                SSumEndWeek1 = SEndWeek;

                if (SSumStartWeek1 + SSumEndWeek1 > 12)
                {
                    MessageBox.Show("12주 이내로만 조회 가능합니다.", GMod.GetApplicationProductName(), MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }
            }
            else
            {
                // Within one year the span is a plain difference. Example: weeks 8 to 20 give 12
                // and pass, and weeks 7 to 20 give 13 and show the 12-week message.
                SSumStartWeek2 = SEndWeek - SStartWeek;

                if (SSumStartWeek2 > 12)
                {
                    MessageBox.Show("12주 이내로만 조회 가능합니다.", GMod.GetApplicationProductName(), MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }
            }

            // Each optional join below closes one extra parenthesis, so one "(" is prepended here
            // for each of them under the same condition. The opening and closing counts must stay
            // equal, or the SQL will not parse.
            if (this.cmbProductGroup1.SelectedIndex > 0) sFROM_QUERY += "(";
            if (this.cmbProductGroup2.SelectedIndex > 0) sFROM_QUERY += "(";
            if (this.cmbProductMaker.SelectedIndex > 0) sFROM_QUERY += "(";

            sFROM_QUERY += "(";            //일할 경우
            sFROM_QUERY += "(";            //선시공 일할 경우
            sFROM_QUERY += "(";            //조정부터 메인테이블
            // This matches the uu join, which is added only when grouping by customer or customer site.
            if (this.cmbSumType12.SelectedIndex == 2 || this.cmbSumType12.SelectedIndex == 5) sFROM_QUERY += "(";
            if (!this.cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty)) sFROM_QUERY += "(";

            // The wait dialog is created only after both range checks pass. The code closes it on
            // each later exit: query failure, no rows, and success.
            WaitDialog waitDialog = new WaitDialog(this.Owner, J3Main.Properties.Resources.Str04546);

            // The user type picks the employee code column that is joined to employees as u. That
            // choice decides whose name appears as u.name and which column the salesperson
            // grouping uses.
            if (this.CmbUserType.SelectedIndex == 0)
            {
                sUSER = "c.charge_code";
            }
            else if (this.CmbUserType.SelectedIndex == 1)
            {
                sUSER = "sd.charge_code";
            }
            else if (this.CmbUserType.SelectedIndex == 2)
            {
                sUSER = "sd.data_creator";
            }
            else if (this.CmbUserType.SelectedIndex == 3)
            {
                sUSER = "pd.sale_charge_code";
            }
            else if (this.CmbUserType.SelectedIndex == 4)
            {
                sUSER = "c.charge_code2";
            }
            else if (this.CmbUserType.SelectedIndex == 5)
            {
                // Index 5 depends on the installed add-ons. With the weblink add-on, the wl charge
                // type combo picks a numbered column, so its index 0 maps to c.wlcharge_code1.
                if (GVar.ConfigDB.AddonCp2201Yn)
                {
                    sUSER = "sd.charge_code_cp";
                }
                else if (GVar.ConfigDB.AddonWeblink)
                {
                    sUSER = "c.wlcharge_code" + (this.cmbWlChargeType.SelectedIndex + 1).ToString();
                }
                else
                {
                    sUSER = "sd.data_creator";
                }
            }
            else
            {
                sUSER = "sd.data_creator";
            }

            // The customer grouping always joins u on the customer's main charge code, whatever
            // the user type combo says.
            if (this.cmbSumType12.SelectedIndex == 2)
            {
                sUSER = "c.charge_code";
            }

            // This is the opener for the constrt join that only the customer-site grouping adds.
            if (this.cmbSumType12.SelectedIndex == 5)
            {
                sFROM_QUERY += "(";
            }

            // The date summary adds two more joins, u2 and dp, so its fixed prefix has two more
            // "(" than the other types. The test is made on SelectedValue, the same test used for
            // those joins below.
            if (GMod.ConvertToInt(this.cmbSumType12.SelectedValue) == 0)
            {
                sFROM = " FROM " + sFROM_QUERY + "(((((((((((" + this.m_TableName_M + " AS s";
            }
            else
            {
                sFROM = " FROM " + sFROM_QUERY + "(((((((((" + this.m_TableName_M + " AS s";
            }

            // Each join ends with "))": one paren closes its ON clause and one closes an opener
            // from the prefix. The nine joins from here to offices use up the nine fixed openers.
            sFROM = sFROM + " INNER JOIN " + this.m_TableName_D + " AS sd on (s.midx = sd.midx))";
            sFROM += " INNER JOIN customers AS c on (s.ccode = c.code))";
            sFROM += " INNER JOIN product_m AS p on (sd.pcode = p.code))";
            sFROM += " INNER JOIN product_d AS pd on p.code = pd.pcode AND pd.ocode = s.ocode)";
            sFROM += " INNER JOIN product_category AS pc on (p.prod_cate_code = pc.code))";
            // The sUSER column chosen above links the line to its employee. Because this is an
            // inner join, rows whose chosen code has no employee row are dropped.
            sFROM = sFROM + " INNER JOIN employees AS u on (" + sUSER + " = u.code))";
            sFROM += " INNER JOIN product_maker as pmk on (p.maker_code = pmk.code))";
            sFROM += " INNER JOIN storehouses AS sh ON (sd.scode = sh.code))";
            sFROM += " INNER JOIN offices AS o ON (s.ocode = o.code))";

            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                // This join closes only its own ON parenthesis, so it needs no opener. It keeps
                // only offices listed as sub offices of the logged-in user's office.
                sFROM += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
            }

            // The product group and maker joins are added only when the matching combo has a
            // selection past index 0, which mirrors the openers added at the top.
            if (this.cmbProductGroup1.SelectedIndex > 0)
            {
                sFROM += " INNER JOIN product_category2 AS pc2 on (p.prod_cate_code2 = pc2.code))";
            }
            if (this.cmbProductGroup2.SelectedIndex > 0)
            {
                sFROM += " INNER JOIN product_category3 AS pc3 on (p.prod_cate_code3 = pc3.code))";
            }
            if (this.cmbProductMaker.SelectedIndex > 0)
            {
                sFROM += " INNER JOIN product_maker AS pm on (p.maker_code = pm.code))";
            }
            // These three customer category joins use up the remaining three fixed openers, so
            // every row must have a matching row in all three category tables.
            sFROM += " INNER JOIN customer_category AS cc1 on (c.cust_cate_code = cc1.code))";
            sFROM += " INNER JOIN customer_category2 AS cc2 on (c.cust_cate2_code = cc2.code))";
            sFROM += " INNER JOIN customer_category3 AS cc3 on (c.cust_cate3_code = cc3.code))";

            if (!this.cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
            {
                // This is a LEFT JOIN so that products without a load place row in the chosen
                // storehouse, or in the line's own storehouse when all are selected, are still kept.
                sFROM = sFROM + " LEFT JOIN product_loadplace AS pl ON (pd.pcode = pl.pcode AND pd.ocode = pl.ocode AND pl.scode = " + (this.cmbStoreHouses.SelectedIndex > 0 ? this.cmbStoreHouses.SelectedValue.ToString() : "sd.scode") + "))";
            }

            // Adds the line creator and that creator's department for the date summary only. The
            // two fixed openers it needs come from the longer prefix.
            if (GMod.ConvertToInt(this.cmbSumType12.SelectedValue) == 0)
            {
                sFROM += " INNER JOIN employees AS u2 ON (sd.data_creator = u2.code))";
                sFROM += " INNER JOIN depart AS dp ON (u2.deptcode = dp.code))";
            }
            if (this.cmbSumType12.SelectedIndex == 5)
            {
                sFROM += " INNER JOIN constrt AS proj ON (sd.gcode = proj.code))";
            }

            if (this.cmbSumType12.SelectedIndex == 2 || this.cmbSumType12.SelectedIndex == 5)
            {
                sFROM += " INNER JOIN employees AS uu ON (c.charge_code2 = uu.code))";
            }

            // The caller's condition text is appended as given, directly after the last join and
            // before any GROUP BY.
            sFROM += sWHERE;

            // If neither radio button is checked, the price radio is checked, so sVALUE always
            // gets an expression.
            if (this.radioPrice12.IsChecked == false && this.radioQty12.IsChecked == false)
            {
                this.radioPrice12.IsChecked = true;
            }

            // A price total uses tot_amt, less vat unless the VAT checkbox is ticked. A quantity
            // total uses qty.
            if (this.radioPrice12.IsChecked == true)
            {
                if (this.chkIncVat12.IsChecked == false)
                {
                    sVALUE = "sd.tot_amt - sd.vat";
                }
                else
                {
                    sVALUE = "sd.tot_amt";
                }
            }
            else if (this.radioQty12.IsChecked == true)
            {
                sVALUE = "sd.qty";
            }

            // Every shape selects SUM(sVALUE) as sumval, WEEK(s.dealdate, 1) as week, the raw deal
            // date, and lastWeek, which is the week of 31 December of the start year. These are
            // the columns the week builders use.
            switch (this.cmbSumType12.SelectedIndex)
            {
                case 0: //일자
                    // The date summary has no grouping key of its own. It fills the label columns
                    // with empty text and a fixed total label, and sums per deal date and week.
                    sSELECT = " SELECT '' AS a, '' AS b, '' AS c, '합계' AS cate_remarks";
                    sSELECT += ", 0 as tot_amt";
                    sSELECT = sSELECT + ", SUM(" + sVALUE + ") AS sumval";
                    sSELECT += ", WEEK(s.dealdate, 1) AS week";
                    sSELECT += string.Format(", WEEK('{0}', 1) AS lastWeek", (DateTime.Parse(this.dtpDate.Text1).Year.ToString() + "-12-31"));
                    sSELECT += ", s.dealdate";
                    sSELECT += sFROM;
                    sSELECT += " GROUP BY s.dealdate, week";
                    sSELECT += " ORDER BY s.dealdate, week";
                    break;
                case 1: //영업사원별
                    // Groups per employee by the code column chosen in sUSER and that employee's
                    // name. It also gives the deal date as a year-month text.
                    sSELECT = " SELECT " + sUSER + ", u.name as charge_name, 0 as tot_amt, DATE_FORMAT(s.dealdate, '%Y-%m') AS dealdate";
                    sSELECT = sSELECT + ", SUM(" + sVALUE + ") AS sumval";
                    sSELECT += ", WEEK(s.dealdate, 1) AS week";
                    sSELECT += string.Format(", WEEK('{0}', 1) AS lastWeek", (DateTime.Parse(this.dtpDate.Text1).Year.ToString() + "-12-31"));
                    sSELECT += ", s.dealdate";
                    sSELECT += sFROM;
                    sSELECT = sSELECT + " GROUP BY u.name, " + sUSER + ", week, dealdate";

                    // Order index 0 sorts by name first. Any other index sorts by code.
                    if (this.cmbOrderBy12.SelectedIndex == 0)
                    {
                        sSELECT = sSELECT + " ORDER BY u.name, " + sUSER + ", s.dealdate, week";
                    }
                    else
                    {
                        sSELECT = sSELECT + " ORDER BY " + sUSER + ", s.dealdate, week";
                    }
                    break;
                case 2: //거래처별
                case 5: //거래처-현장
                    // Customer and customer-site groupings share this query. The site grouping
                    // only adds the gcode and const_name columns to both the select and the group
                    // lists, and gcode to the sort order.
                    sSELECT = " SELECT s.ccode, c.code1, c.comp_alias, c.comp_name, 0 as tot_amt, DATE_FORMAT(s.dealdate, '%Y-%m') AS dealdate, u.name";
                    sSELECT += ", CONCAT(c.addr_m, ' ', c.addr_d) as address";
                    sSELECT = sSELECT + ", SUM(" + sVALUE + ") AS sumval";
                    sSELECT += ", c.code2";
                    sSELECT += ", c.zipcode, c.email, c.faxno, c.hpno, c.telno";

                    // Each customer column added to the select list here also has to be added to
                    // the GROUP BY below, and that includes the columns guarded by the weblink
                    // add-on.
                    sSELECT += ", c.user_define1 as userdefine1, c.user_define2 as userdefine2, c.user_define3 as userdefine3";
                    if (GVar.ConfigDB.AddonWeblink == true)
                    {
                        sSELECT += ", c.user_define4 as userdefine4, c.user_define5 as userdefine5, c.user_define6 as userdefine6";
                        sSELECT += ", c.user_define7 as userdefine7, c.user_define8 as userdefine8";
                        sSELECT += ", c.user_define9 as userdefine9, c.user_define10 as userdefine10, c.user_define11 as userdefine11, c.user_define12 as userdefine12";
                        sSELECT += ", c.user_define13 as userdefine13, c.user_define14 as userdefine14, c.user_define15 as userdefine15, c.user_define16 as userdefine16";

                        sSELECT += ", c.wlcharge_code1 as wlcharge_name1, c.wlcharge_code2 as wlcharge_name2, c.wlcharge_code3 as wlcharge_name3, c.wlcharge_code4 as wlcharge_name4";
                        sSELECT += ", c.wlcharge_code5 as wlcharge_name5, c.wlcharge_code6 as wlcharge_name6, c.wlcharge_code7 as wlcharge_name7, c.wlcharge_code8 as wlcharge_name8";
                    }
                    sSELECT += ", cc1.name AS customercategory1, cc2.name AS customercategory2, cc3.name AS customercategory3";
                    if (this.cmbSumType12.SelectedIndex == 5)
                    {
                        sSELECT += ", sd.gcode , proj.const_name";
                    }
                    sSELECT += ", WEEK(s.dealdate, 1) AS week";
                    sSELECT += string.Format(", WEEK('{0}', 1) AS lastWeek", (DateTime.Parse(this.dtpDate.Text1).Year.ToString() + "-12-31"));
                    sSELECT += ", s.dealdate";
                    // uu is the employee behind the customer's second charge code. It is safe to
                    // select here because the uu join is added for both index 2 and index 5.
                    sSELECT += ", uu.name as charge2";
                    sSELECT += sFROM;
                    sSELECT += " GROUP BY c.comp_alias, c.comp_name, s.ccode, week, dealdate, c.code1, u.name, c.code2";
                    sSELECT += ", CONCAT(c.addr_m, ' ', c.addr_d), c.hpno, c.telno, c.zipcode, c.faxno, c.email";

                    sSELECT += ", c.user_define1, c.user_define2, c.user_define3";
                    if (GVar.ConfigDB.AddonWeblink == true)
                    {
                        sSELECT += ", c.user_define4, c.user_define5, c.user_define6, c.user_define7, c.user_define8";
                        sSELECT += ", c.user_define9, c.user_define10, c.user_define11, c.user_define12";
                        sSELECT += ", c.user_define13, c.user_define14, c.user_define15, c.user_define16";

                        sSELECT += ", c.wlcharge_code1, c.wlcharge_code2, c.wlcharge_code3, c.wlcharge_code4, c.wlcharge_code5, c.wlcharge_code6, c.wlcharge_code7, c.wlcharge_code8";
                    }
                    sSELECT += ", cc1.name, cc2.name, cc3.name";
                    if (this.cmbSumType12.SelectedIndex == 5)
                    {
                        sSELECT += ", proj.const_name, sd.gcode";
                    }
                    if (this.cmbOrderBy12.SelectedIndex == 0)
                    {
                        sSELECT += " ORDER BY c.comp_alias, s.ccode" + (this.cmbSumType12.SelectedIndex == 5 ? ", sd.gcode" : "") + ", s.dealdate, week";
                    }
                    else
                    {
                        sSELECT += " ORDER BY s.ccode" + (this.cmbSumType12.SelectedIndex == 5 ? ", sd.gcode" : "") + ", s.dealdate, week";
                    }
                    break;
                case 3: //제품
                    // Product totals are built in a derived table a. The outer query then adds
                    // current stock for each row and groups again by all columns of a.
                    sSELECT = "SELECT a.code, a.code1, a.prod_name, a.norm, a.tot_amt";
                    sSELECT += ", a.dealdate, a.week, a.lastweek, a.sumval, a.maker_name, a.prod_wt, a.unit";
                    sSELECT += ", a.set_yn";

                    sSELECT += ",a.color, a.color_name";
                    // IFNULL turns products with no matching stock rows into a stock quantity of
                    // 0, instead of null.
                    sSELECT += ", a.pcode2, IFNULL(SUM(sc.qty), 0) AS stock_fqty FROM (";
                    sSELECT += " SELECT sd.pcode as code, p.code1, sd.pname as prod_name, sd.pnorm as norm, 0 as tot_amt";
                    sSELECT = sSELECT + ", SUM(" + sVALUE + ") AS sumval";
                    sSELECT += ", pmk.name AS maker_name";
                    sSELECT += ", p.prod_wt";
                    sSELECT += ", p.unit, p.code2 AS pcode2";
                    sSELECT += ", p.set_yn";
                    sSELECT += ",p.color_code as color , p.color_name";
                    sSELECT += ", WEEK(s.dealdate, 1) AS week, s.dealdate";
                    sSELECT += string.Format(", WEEK('{0}', 1) AS lastWeek", (DateTime.Parse(this.dtpDate.Text1).Year.ToString() + "-12-31"));
                    sSELECT += sFROM;
                    sSELECT += " GROUP BY sd.pcode, sd.pname, sd.pnorm, week, dealdate, p.code1";
                    sSELECT += ", pmk.name";
                    sSELECT += ", p.prod_wt";
                    sSELECT += ", p.unit, p.code2";
                    sSELECT += ", p.set_yn";
                    sSELECT += ",p.color_code, p.color_name";

                    if (this.cmbSumType12.SelectedIndex == 3)
                    {
                        if (this.chkAllProduct12.IsChecked == true)
                        {
                            // With the all-products box ticked, every product that is not hidden
                            // is added with a sumval of 0 and empty week and date. Products with
                            // no sales in the range still appear this way. UNION ALL needs this
                            // column list to keep the same count and order as the first select.
                            sSELECT += " UNION ALL";
                            sSELECT += " SELECT p.code, p.code1, p.name as prod_name, p.norm, 0 as tot_amt";
                            sSELECT += ", 0 as sumval";
                            sSELECT += ", pmk.name AS maker_name, p.prod_wt, p.unit, p.code2 AS pcode2";
                            sSELECT += ", p.set_yn";
                            sSELECT += ", p.color_code, p.color_name";
                            sSELECT += ", '' AS week, '' AS dealdate, '' as lastweek";
                            sSELECT += " FROM product_m AS p INNER JOIN product_maker as pmk on (p.maker_code = pmk.code)";
                            sSELECT += " WHERE p.hidden = 0";
                        }
                    }
                    sSELECT += ") AS a";
                    // The office and storehouse filters are placed in the ON clause, not in a
                    // WHERE. That way they limit only which stock rows are summed and never remove
                    // a product row.
                    sSELECT += " LEFT JOIN stock_current AS sc ON (a.code = sc.pcode";
                    // With the multi-office add-on and its checkbox ticked, the condition text
                    // built from the multi-select combo is appended right after "sc.ocode".
                    // Without it, a single office is compared only when one past index 0 is
                    // selected.
                    if (GVar.ConfigDB.AddonMarsaYn)
                    {
                        if (this.chkOfficeMutil.IsChecked == false)
                        {
                            if (this.cmbOffice.SelectedIndex > 0)
                            {
                                sSELECT = sSELECT + " AND sc.ocode = " + this.cmbOffice.SelectedValue?.ToString();
                            }
                        }
                        else
                        {
                            if (this.cmbOfficeMutil.SelectedItems.Count > 0)
                            {
                                sSELECT = sSELECT + " AND sc.ocode " + J3Main.Modules.FillComboBoxUtil.GetComboBoxEditString(this.cmbOfficeMutil, false);
                            }
                        }
                    }
                    else
                    {
                        if (this.cmbOffice.SelectedIndex > 0)
                        {
                            sSELECT = sSELECT + " AND sc.ocode = " + this.cmbOffice.SelectedValue?.ToString();
                        }
                    }
                    if (this.cmbStoreHouses.SelectedIndex > 0)
                        sSELECT = sSELECT + " AND sc.scode = " + this.cmbStoreHouses.SelectedValue?.ToString();

                    // Closes the ON clause that was opened at the stock_current join.
                    sSELECT += ")";
                    // The outer GROUP BY lists every column of a. This way the stock sum is
                    // computed per row of a, and sales rows are not merged.
                    sSELECT += " GROUP BY a.code, a.code1, a.prod_name, a.norm, a.tot_amt";
                    sSELECT += ", a.week, a.dealdate, a.sumval, a.maker_name, a.prod_wt, a.unit";
                    sSELECT += ", a.pcode2";
                    sSELECT += ", a.set_yn";
                    sSELECT += ", a.color, a.color_name";
                    if (this.cmbOrderBy12.SelectedIndex == 0)
                    {
                        sSELECT += " ORDER BY a.prod_name, a.norm, a.code1, a.code, a.dealdate, a.week";
                    }
                    else
                    {
                        sSELECT += " ORDER BY a.code1, a.code, a.prod_name, a.norm, a.dealdate, a.week";
                    }
                    break;
                case 4: //실출고창고별
                    // Groups by the storehouse the goods actually left from, together with its
                    // office. The office code is also a group key, so the same storehouse under
                    // two offices gives separate rows.
                    sSELECT = " SELECT sd.scode AS code1, sh.name AS cate_remarks, o.comp_name AS oname, 0 as tot_amt";
                    sSELECT = sSELECT + ", SUM(" + sVALUE + ") AS sumval";
                    sSELECT += ", WEEK(s.dealdate, 1) AS week";
                    sSELECT += string.Format(", WEEK('{0}', 1) AS lastWeek", (DateTime.Parse(this.dtpDate.Text1).Year.ToString() + "-12-31"));
                    sSELECT += ", s.dealdate";
                    sSELECT += sFROM;
                    sSELECT += " GROUP BY sd.scode, sh.name, o.comp_name, week, dealdate, s.ocode";
                    if (this.cmbOrderBy12.SelectedIndex == 0)
                    {
                        sSELECT += " ORDER BY sh.name, o.comp_name, sd.scode, s.ocode, s.dealdate, week";
                    }
                    else
                    {
                        sSELECT += " ORDER BY sd.scode, s.ocode, sh.name, o.comp_name, s.dealdate, week";
                    }
                    break;
            }

            // On a query error the dialog is closed and the error is reported, and the grid keeps
            // its previous source.
            try
            {
                this.m_dtTable = GVar.Db.GetDataTable(sSELECT, false);
            }
            catch (Exception exception)
            {
                waitDialog.Close();

                GMod.ExceptionCommon(exception, true, "");

                return;
            }
            // With zero rows, the grid is not touched and only the no-rows message is shown.
            if (this.m_dtTable.Rows.Count == 0)
            {
                waitDialog.Close();
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, false);
                return;
            }
            else if (this.m_dtTable.Rows.Count > 0)
            {
                DataTable dt = null;

                // Called before the new table is built, so the week columns from an earlier query
                // do not remain in the grid.
                DeleteWeekColumn();

                // Each summary index goes to its own builder. The week bounds and the year's last
                // week let the builder lay out the columns for the range, including one that
                // crosses a year.
                switch (this.cmbSumType12.SelectedIndex)
                {
                    case 0: //일자
                        dt = this.MakeNewTableWithBinding1_Week(this.m_dtTable, SStartWeek, SEndWeek, iLastWeek);
                        break;
                    case 1: //영업사원별
                        dt = this.MakeNewTableWithBinding2_Week(this.m_dtTable, SStartWeek, SEndWeek, iLastWeek);
                        break;
                    case 2: //거래처별
                        dt = MakeNewTableWithBinding3_Week(this.m_dtTable, SStartWeek, SEndWeek, iLastWeek);
                        break;
                    case 3: //제품
                        dt = this.MakeNewTableWithBinding4_Week(this.m_dtTable, SStartWeek, SEndWeek, iLastWeek);
                        break;
                    case 4: //실출고창고별
                        dt = this.MakeNewTableWithBinding5_Week(this.m_dtTable, SStartWeek, SEndWeek, iLastWeek);
                        break;
                    case 5: //거래처-현장
                        dt = this.MakeNewTableWithBinding6_Week(this.m_dtTable, SStartWeek, SEndWeek, iLastWeek);
                        break;
                }

                this.dataGrid12.ItemsSource = dt;

                // A sum total is added only for columns whose name contains "Date_", using the
                // configured number of amount decimals.
                for (int iCol = 0; iCol < dt.Columns.Count; iCol++)
                {
                    if (dt.Columns[iCol].ColumnName.Contains("Date_") == true)
                    {
                        this.dataGrid12.AddTotalSummary(dt.Columns[iCol].ColumnName, GVar.ConfigDB.OptAmtDecNum, SummaryItemType.Sum);
                    }
                }

                // Closed only after the grid is bound and its totals are set.
                waitDialog.Close();
                FloatMsg.Show(J3Main.Properties.Resources.MSG_VIEW_SUCC, false);
            }
        }
        #endregion

        #region 이벤트 --> btnClose_Click(), searchManageBox_Query()
        /// <summary>
        /// Closes this report window.
        /// </summary>
        private void btnClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Searching from the manage box clicks the query button, so both go through the same query
        /// path.
        /// </summary>
        private void searchManageBox_Query(object sender, System.EventArgs e)
        {
            ControlsUtil.PerformClick(this.btnQuery);
        }
        #endregion
    }
}
