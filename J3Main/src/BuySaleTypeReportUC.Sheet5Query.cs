namespace J3Main
{
    using DevExpress.Xpf.Editors;
    using J3Main;
    using J3Main.Modules;
    using MjLib;
    using MjWpfControls;
    using MjWpfForms;
    using Oracle.ManagedDataAccess.Client;
    using System;
    using System.Data;
    using System.Resources;
    using System.Speech;
    using System.Speech.Recognition;
    using System.Windows;
    using System.Windows.Controls;

    public partial class BuySaleTypeReportUC : MdiChildCommon
    {
        private void DeleteWeekColumn()
        {
            for (int i = dataGrid12.Columns.Count - 1; i >= 0; i--)
            {
                if (dataGrid12.Columns[i].FieldName.Contains("Date_"))
                {
                    dataGrid12.Columns.RemoveAt(i);
                }
            }
            for (int j = dataGrid12.GroupSummary.Count - 1; j >= 0; j--)
            {
                if (dataGrid12.GroupSummary[j].FieldName.Contains("Date_"))
                {
                    dataGrid12.GroupSummary.RemoveAt(j);
                }
            }
            for (int k = dataGrid12.TotalSummary.Count - 1; k >= 0; k--)
            {
                if (dataGrid12.TotalSummary[k].FieldName.Contains("Date_"))
                {
                    dataGrid12.TotalSummary.RemoveAt(k);
                }
            }
        }

        private void Refresh_Sheet5(string sWHERE)
        {
            string str = string.Empty;
            string str2 = string.Empty;
            string str3 = string.Empty;
            string str5 = string.Empty;
            string str6 = string.Empty;
            string str7 = string.Empty;
            if (!GVar.Db.DbUser.Equals("tenant_a") && !GVar.Db.DbUser.Equals("tenant_a2") && !GVar.Db.DbUser.Equals("tenant_b"))
            {
                TimeSpan span = (TimeSpan)(this.dtpDate.SelectedDate2 - this.dtpDate.SelectedDate1);
                if (span.TotalDays > 365.0)
                {
                    this.dtpDate.SelectedDate1 = this.dtpDate.SelectedDate2.AddYears(-1);
                    MessageBox.Show("월별매출 조회기간은 1년 이내만 가능합니다.", GMod.GetApplicationProductName(), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }
            if (this.cmbProductGroup1.SelectedIndex > 0)
            {
                str7 = str7 + "(";
            }
            if (this.cmbProductGroup2.SelectedIndex > 0)
            {
                str7 = str7 + "(";
            }
            if (this.cmbProductMaker.SelectedIndex > 0)
            {
                str7 = str7 + "(";
            }
            str7 = ((str7 + "(") + "(") + "(";
            if (!this.cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
            {
                str7 = str7 + "(";
            }
            WaitDialog owner = new WaitDialog(base.Owner, J3Main.Properties.Resources.Str04546);
            if (this.CmbUserType.SelectedIndex == 0)
            {
                str2 = "c.charge_code";
            }
            else if (this.CmbUserType.SelectedIndex == 1)
            {
                str2 = "sd.charge_code";
            }
            else if (this.CmbUserType.SelectedIndex == 2)
            {
                str2 = "sd.data_creator";
            }
            else if (this.CmbUserType.SelectedIndex == 3)
            {
                str2 = "pd.sale_charge_code";
            }
            else if (this.CmbUserType.SelectedIndex == 4)
            {
                str2 = "c.charge_code2";
            }
            else if (this.CmbUserType.SelectedIndex == 5)
            {
                if (GVar.ConfigDB.AddonCp2201Yn)
                {
                    str2 = "sd.charge_code_cp";
                }
                else if (GVar.ConfigDB.AddonWeblink)
                {
                    str2 = "c.wlcharge_code" + (this.cmbWlChargeType.SelectedIndex + 1).ToString();
                }
                else
                {
                    str2 = "sd.data_creator";
                }
            }
            else
            {
                str2 = "sd.data_creator";
            }
            if (this.cmbSumType5.SelectedIndex == 2)
            {
                str2 = "c.charge_code";
            }
            if (this.cmbSumType5.SelectedIndex == 5)
            {
                str7 = str7 + "((";
            }
            if (this.cmbSumType5.SelectedIndex == 2)
            {
                str7 = str7 + "(";
            }
            if (GVar.Auth.IsVisibleCustBuyInfo && (this.cmbSumType5.SelectedIndex == 3))
            {
                str7 = str7 + "(";
            }
            if (GMod.ConvertToInt(this.cmbSumType5.SelectedValue) == 0)
            {
                str3 = " FROM " + str7 + "(((((((((((" + this.m_TableName_M + " AS s";
            }
            else
            {
                str3 = " FROM " + str7 + "(((((((((" + this.m_TableName_M + " AS s";
            }
            string obj2 = ((str3 + " INNER JOIN " + this.m_TableName_D + " AS sd on (s.midx = sd.midx))" + " INNER JOIN customers AS c on (s.ccode = c.code))" + " INNER JOIN product_m AS p on (sd.pcode = p.code))" + " INNER JOIN product_d AS pd on p.code = pd.pcode AND pd.ocode = s.ocode)" + " INNER JOIN product_category AS pc on (p.prod_cate_code = pc.code))" + " INNER JOIN employees AS u on (" + str2 + " = u.code))" + " INNER JOIN product_maker as pmk on (p.maker_code = pmk.code))" + " INNER JOIN storehouses AS sh ON (sd.scode = sh.code))" + " INNER JOIN offices AS o ON (s.ocode = o.code))"));
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                obj2 = string.Concat(new object[] { obj2, " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = ", GVar.LoginUser.OfficeCode, ")" });
            }
            str3 = obj2;
            if (this.cmbProductGroup1.SelectedIndex > 0)
            {
                str3 = str3 + " INNER JOIN product_category2 AS pc2 on (p.prod_cate_code2 = pc2.code))";
            }
            if (this.cmbProductGroup2.SelectedIndex > 0)
            {
                str3 = str3 + " INNER JOIN product_category3 AS pc3 on (p.prod_cate_code3 = pc3.code))";
            }
            if (this.cmbProductMaker.SelectedIndex > 0)
            {
                str3 = str3 + " INNER JOIN product_maker AS pm on (p.maker_code = pm.code))";
            }
            str3 = (((str3 + " INNER JOIN customer_category AS cc1 on (c.cust_cate_code = cc1.code))") + " INNER JOIN customer_category2 AS cc2 on (c.cust_cate2_code = cc2.code))") + " INNER JOIN customer_category3 AS cc3 on (c.cust_cate3_code = cc3.code))");
            if (!this.cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
            {
                str3 = str3 + " LEFT JOIN product_loadplace AS pl ON (pd.pcode = pl.pcode AND pd.ocode = pl.ocode AND pl.scode = " + this.cmbStoreHouses.SelectedValue.ToString() + "))";
            }
            if (GMod.ConvertToInt(this.cmbSumType5.SelectedValue) == 0)
            {
                str3 = (str3 + " INNER JOIN employees AS u2 ON (sd.data_creator = u2.code))") + " INNER JOIN depart AS dp ON (u2.deptcode = dp.code))";
                if (GMod.ConvertToInt(this.cmbDname5.SelectedValue) != -1)
                {
                    sWHERE = sWHERE + string.Format(" AND dp.code = {0}", GMod.ConvertToInt(this.cmbDname5.SelectedValue));
                }
            }
            if (this.cmbSumType5.SelectedIndex == 5)
            {
                str3 = str3 + " INNER JOIN constrt AS proj ON (sd.gcode = proj.code))";
            }
            if ((this.cmbSumType5.SelectedIndex == 2) || (this.cmbSumType5.SelectedIndex == 5))
            {
                str3 = str3 + " INNER JOIN employees AS uu on (c.charge_code2 = uu.code))";
            }
            if (GVar.Auth.IsVisibleCustBuyInfo && (this.cmbSumType5.SelectedIndex == 3))
            {
                str3 = str3 + " LEFT JOIN customers AS buycust ON (buycust.code = pd.cust_buy_code_d))";
            }
            str3 = str3 + sWHERE;
            if ((this.radioPrice.IsChecked.HasValue && !this.radioPrice.IsChecked.Value) && (this.radioQty.IsChecked.HasValue && !this.radioQty.IsChecked.Value))
            {
                this.radioPrice.IsChecked = true;
            }
            this.dataGrid5.SetColumnHidden("tot_amt", this.radioPrice.IsChecked.HasValue && !this.radioPrice.IsChecked.Value);
            this.dataGrid5.SetColumnHidden("avg_amt", this.radioPrice.IsChecked.HasValue && !this.radioPrice.IsChecked.Value);
            this.dataGrid5.SetColumnHidden("tot_qty", this.radioQty.IsChecked.HasValue && !this.radioQty.IsChecked.Value);
            this.dataGrid5.SetColumnHidden("avg_qty", this.radioQty.IsChecked.HasValue && !this.radioQty.IsChecked.Value);
            if (this.radioPrice.IsChecked.HasValue && this.radioPrice.IsChecked.Value)
            {
                if (this.chkIncVat.IsChecked.HasValue && !this.chkIncVat.IsChecked.Value)
                {
                    str5 = "sd.tot_amt - sd.vat";
                }
                else
                {
                    str5 = "sd.tot_amt";
                }
            }
            if (this.radioQty.IsChecked.HasValue && this.radioQty.IsChecked.Value)
            {
                str6 = "sd.qty";
            }
            switch (this.cmbSumType5.SelectedIndex)
            {
                case 0:
                    str = " SELECT '' AS a, '' AS b, '' AS c, '합계' AS cate_remarks";
                    str = str + ", DATE_FORMAT(s.dealdate, '%Y-%m') AS dealdate, 0 as tot_amt";
                    if (this.radioPrice.IsChecked.HasValue && this.radioPrice.IsChecked.Value)
                    {
                        str = str + ", SUM(" + str5 + ") AS sumval";
                    }
                    if (this.radioQty.IsChecked.HasValue && this.radioQty.IsChecked.Value)
                    {
                        str = str + ", SUM(" + str6 + ") AS sumval2";
                    }
                    if (GMod.ConvertToInt(this.cmbDname5.SelectedValue) != -1)
                    {
                        str = str + ", dp.name AS dPart5";
                    }
                    else
                    {
                        str = str + ", '' AS dPart5";
                    }
                    str = str + str3;
                    str = str + " GROUP BY DATE_FORMAT(s.dealdate, '%Y-%m')";
                    str = str + " ORDER BY DATE_FORMAT(s.dealdate, '%Y-%m')";
                    break;

                case 1:
                    str = " SELECT " + str2 + ", u.name as charge_name, 0 as tot_amt, DATE_FORMAT(s.dealdate, '%Y-%m') AS dealdate";
                    if (this.radioPrice.IsChecked.HasValue && this.radioPrice.IsChecked.Value)
                    {
                        str = str + ", SUM(" + str5 + ") AS sumval";
                    }
                    if (this.radioQty.IsChecked.HasValue && this.radioQty.IsChecked.Value)
                    {
                        str = str + ", SUM(" + str6 + ") AS sumval2";
                    }
                    str = str + str3;
                    str = str + " GROUP BY u.name, " + str2 + ", DATE_FORMAT(s.dealdate, '%Y-%m')";
                    if (this.cmbOrderBy5.SelectedIndex == 0)
                    {
                        str = str + " ORDER BY u.name, " + str2 + ", DATE_FORMAT(s.dealdate, '%Y-%m')";
                    }
                    else
                    {
                        str = str + " ORDER BY " + str2 + ", DATE_FORMAT(s.dealdate, '%Y-%m')";
                    }
                    break;

                case 2:
                case 5:
                    str = " SELECT s.ccode, c.code1, c.comp_alias, c.comp_name, 0 as tot_amt, DATE_FORMAT(s.dealdate, '%Y-%m') AS dealdate, u.name, uu.name AS name2";
                    if (this.m_isAddrView)
                    {
                        str = str + ", c.addr_m AS address, c.addr_d AS address2";
                    }
                    else
                    {
                        str = str + ", CONCAT(c.addr_m, ' ', c.addr_d) as address";
                    }
                    if (this.radioPrice.IsChecked.HasValue && this.radioPrice.IsChecked.Value)
                    {
                        str = str + ", SUM(" + str5 + ") AS sumval";
                    }
                    if (this.radioQty.IsChecked.HasValue && this.radioQty.IsChecked.Value)
                    {
                        str = str + ", SUM(" + str6 + ") AS sumval2";
                    }
                    str = (((str + ", c.code2") + ", c.zipcode, c.email, c.faxno, c.hpno, c.telno") + ", c.user_define1 as userdefine1, c.user_define2 as userdefine2, c.user_define3 as userdefine3") + ", c.user_define4 as userdefine4, c.user_define5 as userdefine5, c.user_define6 as userdefine6" + ", c.user_define7 as userdefine7, c.user_define8 as userdefine8";
                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        str = (((str + ", c.user_define9 as userdefine9, c.user_define10 as userdefine10, c.user_define11 as userdefine11, c.user_define12 as userdefine12") + ", c.user_define13 as userdefine13, c.user_define14 as userdefine14, c.user_define15 as userdefine15, c.user_define16 as userdefine16") + ", c.wlcharge_code1 as wlcharge_name1, c.wlcharge_code2 as wlcharge_name2, c.wlcharge_code3 as wlcharge_name3, c.wlcharge_code4 as wlcharge_name4") + ", c.wlcharge_code5 as wlcharge_name5, c.wlcharge_code6 as wlcharge_name6, c.wlcharge_code7 as wlcharge_name7, c.wlcharge_code8 as wlcharge_name8";
                    }
                    str = str + ", cc1.name AS customercategory1, cc2.name AS customercategory2, cc3.name AS customercategory3";
                    if (this.cmbSumType5.SelectedIndex == 5)
                    {
                        str = str + ", sd.gcode , proj.const_name";
                    }
                    str = str + ", c.remarks AS comp_remarks, c.memo AS comp_memo";
                    if (this.radioPrice.IsChecked.HasValue && this.radioPrice.IsChecked.Value)
                    {
                        str = str + ", c.limit_amt";
                    }
                    str = str + str3;
                    str = str + " GROUP BY c.comp_alias, c.comp_name, s.ccode, DATE_FORMAT(s.dealdate, '%Y-%m'), c.code1, u.name, uu.name, c.code2";
                    str = str + ",c.hpno, c.telno, c.zipcode, c.faxno, c.email";
                    if (this.m_isAddrView)
                    {
                        str = str + ", c.addr_m, c.addr_d";
                    }
                    else
                    {
                        str = str + ", CONCAT(c.addr_m, ' ', c.addr_d)";
                    }
                    str = (str + ", c.user_define1, c.user_define2, c.user_define3, cc1.name, cc2.name, cc3.name") + ", c.user_define4, c.user_define5, c.user_define6, c.user_define7, c.user_define8, c.remarks, c.memo";
                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        str = (((str + ", c.user_define9, c.user_define10, c.user_define11, c.user_define12") + ", c.user_define13, c.user_define14, c.user_define15, c.user_define16") + ", c.wlcharge_code1, c.wlcharge_code2, c.wlcharge_code3, c.wlcharge_code4, c.wlcharge_code5, c.wlcharge_code6, c.wlcharge_code7, c.wlcharge_code8");
                    }
                    if (this.radioPrice.IsChecked.HasValue && this.radioPrice.IsChecked.Value)
                    {
                        str = str + ", c.limit_amt";
                    }
                    if (this.cmbSumType5.SelectedIndex == 5)
                    {
                        str = str + ", proj.const_name, sd.gcode";
                    }
                    if (this.cmbOrderBy5.SelectedIndex == 0)
                    {
                        str = str + " ORDER BY c.comp_alias, s.ccode, DATE_FORMAT(s.dealdate, '%Y-%m')";
                    }
                    else
                    {
                        str = str + " ORDER BY s.ccode, DATE_FORMAT(s.dealdate, '%Y-%m')";
                    }
                    break;

                case 3:
                    str = "SELECT a.code, a.code1, a.prod_name, a.norm, a.tot_amt";
                    str = str + ", a.dealdate";
                    if (this.radioPrice.IsChecked.HasValue && this.radioPrice.IsChecked.Value)
                    {
                        str = str + ", a.sumval";
                    }
                    if (this.radioQty.IsChecked.HasValue && this.radioQty.IsChecked.Value)
                    {
                        str = str + ", a.sumval2";
                    }
                    str = str + ", a.maker_name, a.prod_wt, a.unit";
                    str = str + ", a.set_yn";
                    str = ((str + ",a.color, a.color_name") + ", a.remarks as prod_remarks") + ", a.user_define1, a.user_define2, a.user_define3, a.user_define4, a.user_define5, a.user_define6, a.user_define7, a.user_define8, a.user_define9, a.user_define10";
                    if (GVar.Auth.IsVisibleCustBuyInfo)
                    {
                        str = str + ", a.cust_buy_name";
                    }
                    str = str + ", a.pcode2, IFNULL(SUM(sc.qty), 0) AS stock_fqty FROM (";
                    str = str + " SELECT sd.pcode as code, p.code1, sd.pname as prod_name, sd.pnorm as norm, 0 as tot_amt";
                    str = str + ", DATE_FORMAT(s.dealdate, '%Y-%m') AS dealdate";
                    if (this.radioPrice.IsChecked.HasValue && this.radioPrice.IsChecked.Value)
                    {
                        str = str + ", SUM(" + str5 + ") AS sumval";
                    }
                    if (this.radioQty.IsChecked.HasValue && this.radioQty.IsChecked.Value)
                    {
                        str = str + ", SUM(" + str6 + ") AS sumval2";
                    }
                    str = str + ", pmk.name AS maker_name";
                    str = str + ", p.prod_wt";
                    str = str + ", IF(sd.pcode = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det)) AS unit";
                    str = str + ", p.code2 AS pcode2";
                    str = str + ", p.set_yn";
                    str = str + ",p.color_code as color , p.color_name";
                    str = str + ", p.remarks" + ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";
                    if (GVar.Auth.IsVisibleCustBuyInfo)
                    {
                        str = str + ", buycust.comp_name AS cust_buy_name";
                    }
                    str = str + str3;
                    str = str + " GROUP BY sd.pcode, sd.pname, sd.pnorm, DATE_FORMAT(s.dealdate, '%Y-%m'), p.code1";
                    str = str + ", pmk.name";
                    str = str + ", p.prod_wt";
                    str = str + ", p.unit, p.code2";
                    str = str + ", IF(sd.pcode = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det))";
                    str = str + ", p.set_yn";
                    str = str + ",p.color_code, p.color_name";
                    str = str + ", p.remarks" + ",  p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";
                    if (GVar.Auth.IsVisibleCustBuyInfo)
                    {
                        str = str + ", buycust.comp_name";
                    }
                    if (this.cmbSumType5.SelectedIndex == 3)
                    {
                        if (this.chkAllProduct.IsChecked.HasValue && this.chkAllProduct.IsChecked.Value)
                        {
                            str = str + " UNION ALL";
                            str = str + " SELECT p.code, p.code1, p.name as prod_name, p.norm, 0 as tot_amt";
                            str = str + ", '0000-01' AS dealdate";
                            if (this.radioPrice.IsChecked.HasValue && this.radioPrice.IsChecked.Value)
                            {
                                str = str + ", 0 as sumval";
                            }
                            if (this.radioQty.IsChecked.HasValue && this.radioQty.IsChecked.Value)
                            {
                                str = str + ", 0 as sumval2";
                            }
                            str = str + ", pmk.name AS maker_name, p.prod_wt, p.unit, p.code2 AS pcode2";
                            str = str + ", p.set_yn";
                            str = str + ", p.color_code, p.color_name";
                            str = str + ", p.remarks AS prod_remakrs" + ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";
                            if (GVar.Auth.IsVisibleCustBuyInfo)
                            {
                                str = str + ", buycust.comp_name AS cust_buy_name";
                            }
                            str = str + " FROM ";
                            if (GVar.Auth.IsVisibleCustBuyInfo)
                            {
                                str = str + "((";
                            }
                            str = str + "(product_m AS p INNER JOIN product_maker as pmk on (p.maker_code = pmk.code))";
                            if (GVar.Auth.IsVisibleCustBuyInfo)
                            {
                                str = str + string.Format(" INNER JOIN product_d as pd ON (pd.pcode = p.code AND pd.ocode = {0}))", this.cmbOffice.SelectedValue);
                                str = str + " LEFT JOIN customers AS buycust ON (buycust.code = pd.cust_buy_code_d))";
                            }
                            str = str + " WHERE p.hidden = 0";
                        }
                    }
                    str = str + ") AS a";
                    str = str + " LEFT JOIN stock_current AS sc ON (a.code = sc.pcode";
                    if (GVar.ConfigDB.AddonMarsaYn)
                    {
                        if (this.chkOfficeMutil.IsChecked.HasValue && !this.chkOfficeMutil.IsChecked.Value)
                        {
                            if (this.cmbOffice.SelectedIndex > 0)
                            {
                                str = str + " AND sc.ocode = " + this.cmbOffice.SelectedValue;
                            }
                        }
                        else if (this.cmbOfficeMutil.SelectedItems.Count > 0)
                        {
                            str = str + string.Format(" AND sc.ocode {0}", FillComboBoxUtil.GetComboBoxEditString(this.cmbOfficeMutil, false));
                        }
                    }
                    else if (this.cmbOffice.SelectedIndex > 0)
                    {
                        str = str + " AND sc.ocode = " + this.cmbOffice.SelectedValue;
                    }
                    if (this.cmbStoreHouses.SelectedIndex > 0)
                    {
                        str = str + " AND sc.scode = " + this.cmbStoreHouses.SelectedValue;
                    }
                    str = str + ")";
                    str = str + " GROUP BY a.code, a.code1, a.prod_name, a.norm, a.tot_amt";
                    str = str + ", a.dealdate";
                    if (this.radioPrice.IsChecked.HasValue && this.radioPrice.IsChecked.Value)
                    {
                        str = str + ", a.sumval";
                    }
                    if (this.radioQty.IsChecked.HasValue && this.radioQty.IsChecked.Value)
                    {
                        str = str + ", a.sumval2";
                    }
                    str = str + ", a.maker_name, a.prod_wt, a.unit";
                    str = str + ", a.pcode2";
                    str = str + ", a.set_yn";
                    str = str + ", a.color, a.color_name";
                    str = str + ", a.remarks, a.user_define1, a.user_define2, a.user_define3, a.user_define4, a.user_define5, a.user_define6, a.user_define7, a.user_define8, a.user_define9, a.user_define10";
                    if (GVar.Auth.IsVisibleCustBuyInfo)
                    {
                        str = str + ", a.cust_buy_name";
                    }
                    if (this.cmbOrderBy5.SelectedIndex == 0)
                    {
                        str = str + " ORDER BY a.prod_name, a.norm, a.code1, a.code, a.dealdate";
                    }
                    else
                    {
                        str = str + " ORDER BY a.code1, a.code, a.prod_name, a.norm, a.dealdate";
                    }
                    break;

                case 4:
                    str = " SELECT sd.scode AS code1, sh.name AS cate_remarks, o.comp_name AS oname, 0 as tot_amt, DATE_FORMAT(s.dealdate, '%Y-%m') AS dealdate";
                    if (this.radioPrice.IsChecked.HasValue && this.radioPrice.IsChecked.Value)
                    {
                        str = str + ", SUM(" + str5 + ") AS sumval";
                    }
                    if (this.radioQty.IsChecked.HasValue && this.radioQty.IsChecked.Value)
                    {
                        str = str + ", SUM(" + str6 + ") AS sumval2";
                    }
                    str = str + str3;
                    str = str + " GROUP BY sd.scode, sh.name, o.comp_name, DATE_FORMAT(s.dealdate, '%Y-%m'), s.ocode";
                    if (this.cmbOrderBy5.SelectedIndex == 0)
                    {
                        str = str + " ORDER BY sh.name, o.comp_name, sd.scode, s.ocode, DATE_FORMAT(s.dealdate, '%Y-%m')";
                    }
                    else
                    {
                        str = str + " ORDER BY sd.scode, s.ocode, sh.name, o.comp_name, DATE_FORMAT(s.dealdate, '%Y-%m')";
                    }
                    break;
            }
            try
            {
                this.m_dtTable = GVar.Db.GetDataTable(str, false, false);
            }
            catch (Exception exception)
            {
                owner.Close();
                GMod.ExceptionCommon(exception, true, "");
                return;
            }
            if (this.m_dtTable.Rows.Count == 0)
            {
                owner.Close();
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, false, 0x3e8);
            }
            if (this.m_dtTable.Rows.Count > 0)
            {
                DataTable tableinBindingMonthType = null;
                this.DeleteMonthColumn();
                switch (this.cmbSumType5.SelectedIndex)
                {
                    case 0:
                        tableinBindingMonthType = this.MakeNewTableWithBinding1(this.m_dtTable);
                        break;

                    case 1:
                        tableinBindingMonthType = this.MakeNewTableWithBinding2(this.m_dtTable);
                        break;

                    case 2:
                        tableinBindingMonthType = this.MakeNewTableWithBinding3(this.m_dtTable);
                        if ((this.chkInRemainamount.IsChecked.HasValue && this.chkInRemainamount.IsChecked.Value) && (this.radioPrice.IsChecked.HasValue && this.radioPrice.IsChecked.Value))
                        {
                            this.UpdateRemainamount(tableinBindingMonthType, "code");
                        }
                        break;

                    case 3:
                        tableinBindingMonthType = this.MakeNewTableWithBinding4(this.m_dtTable);
                        break;

                    case 4:
                        tableinBindingMonthType = this.MakeNewTableWithBinding5(this.m_dtTable);
                        break;

                    case 5:
                        tableinBindingMonthType = this.MakeNewTableWithBinding6(this.m_dtTable);
                        break;
                }
                this.dataGrid5.ItemsSource = tableinBindingMonthType;
                for (int i = 0; i < tableinBindingMonthType.Columns.Count; i++)
                {
                    if (GVar.ConfigDB.AddonAllalor && this.m_bAllalor_2022)
                    {
                        if (tableinBindingMonthType.Columns[i].ColumnName.Contains("Date_"))
                        {
                            this.dataGrid5.AddTotalSummary(tableinBindingMonthType.Columns[i].ColumnName, GVar.ConfigDB.OptAmtDecNum);
                        }
                        else if (tableinBindingMonthType.Columns[i].ColumnName.Contains("year_"))
                        {
                            this.dataGrid5.AddTotalSummary(tableinBindingMonthType.Columns[i].ColumnName, GVar.ConfigDB.OptAmtDecNum);
                        }
                    }
                    else if (tableinBindingMonthType.Columns[i].ColumnName.Contains("Date_"))
                    {
                        this.dataGrid5.AddTotalSummary(tableinBindingMonthType.Columns[i].ColumnName, GVar.ConfigDB.OptAmtDecNum);
                    }
                }
                owner.Close();
                FloatMsg.Show(J3Main.Properties.Resources.MSG_VIEW_SUCC, false, 0x3e8);
            }
        }
    }
}
