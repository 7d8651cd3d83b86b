/*
 * Builds a year-by-year sales query for the sheet bound to dataGrid11, runs it into m_dtTable and
 * reshapes the result into year columns. Refresh_Sheet11 first picks the column that links slips
 * to the employees table, then assembles a nested-join FROM clause whose opening parentheses must
 * match the joins chosen, then a select and group-by pair for the sum type in cmbSumType10. The
 * summed value is an amount, with or without VAT, or a quantity. After the fetch, one
 * MakeNewTableWithBinding_year method per sum type builds the table that is bound, and total
 * summaries are added to matching columns.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Data;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    public partial class BuySaleTypeReportUC : MdiChildCommon
    {
        /// <summary>
        /// sWHERE is the caller's filter text; in the department case one more condition is
        /// appended to this local copy before it is used.
        /// </summary>
        private void Refresh_Sheet11(string sWHERE)
        {
            string strQuery = string.Empty;
            string strJoin = string.Empty;
            string strGroupBy = string.Empty;
            // strMakerDate holds the expression placed inside every SUM(...) below. It is set from
            // the price and quantity radios and the VAT check.
            string strMakerDate = string.Empty;
            // strCha collects the opening parentheses that pair with the optional joins and the
            // always-added customer category joins; the base count is added when the FROM text is
            // built.
            string strCha = string.Empty;

            if (cmbProductGroup1.SelectedIndex > 0)
                strCha += "(";
            if (cmbProductGroup2.SelectedIndex > 0)
                strCha += "(";
            if (cmbProductMaker.SelectedIndex > 0)
                strCha += "(";

            // These three pair with the three customer category joins, which this sheet always
            // adds.
            strCha += "(";
            strCha += "(";
            strCha += "(";

            if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
                strCha += "(";
            // This one pairs with the uu join, which is added under the same condition.
            if (cmbSumType10.SelectedIndex == 1 || cmbSumType10.SelectedIndex == 2)
                strCha += "(";

            var dlgMsg = new WaitDialog(Owner, Properties.Resources.Str04546);
            // strGroupBy names the column whose value must match an employee code. It feeds the u
            // join and, in the salesperson mode, the select and group-by lists. Example:
            // CmbUserType index 1 links each line's own charge_code to u.
            if (CmbUserType.SelectedIndex == 0)
            {
                strGroupBy = "c.charge_code";
            }
            else if (CmbUserType.SelectedIndex == 1)
            {
                strGroupBy = "sd.charge_code";
            }
            else if (CmbUserType.SelectedIndex == 2)
            {
                strGroupBy = "sd.data_creator";
            }

            else if (CmbUserType.SelectedIndex == 3)
            {
                strGroupBy = "pd.sale_charge_code"; // 담당자가 3번
            }
            else if (CmbUserType.SelectedIndex == 4)
            {
                strGroupBy = "c.charge_code2";
            }
            else if (CmbUserType.SelectedIndex == 5)
            {
                if (GVar.ConfigDB.AddonCp2201Yn)
                {
                    strGroupBy = "sd.charge_code_cp";
                }
                else if (GVar.ConfigDB.AddonWeblink)
                {
                    // The web link type index is zero-based, so index 0 selects wlcharge_code1 and
                    // index 7 selects wlcharge_code8.
                    strGroupBy = "c.wlcharge_code" + (cmbWlChargeType.SelectedIndex + 1);
                }
                else
                {
                    strGroupBy = "sd.data_creator";
                }
            }
            else
            {
                strGroupBy = "sd.data_creator";
            }

            // cmbSumType5 index 2 overrides every choice above and always links through the
            // customer's charge_code.
            if (cmbSumType5.SelectedIndex == 2)
            {
	            strGroupBy = "c.charge_code";
            }


            // Nine literal parentheses pair with the nine joins that always follow (sd, c, p, pd,
            // pc, u, pmk, sh, o). When cmbSumType10's value is 0, two more pair with the u2 and dp
            // joins added further down under the same test.
            if (GMod.ConvertToInt(cmbSumType10.SelectedValue) == 0)
                strJoin = " FROM " + strCha + "(((((((((((" + m_TableName_M + " AS s";
            else
                strJoin = " FROM " + strCha + "(((((((((" + m_TableName_M + " AS s";

            strJoin = strJoin + " INNER JOIN " + m_TableName_D + " AS sd on (s.midx = sd.midx))";
            strJoin += " INNER JOIN customers AS c on (s.ccode = c.code))";
            strJoin += " INNER JOIN product_m AS p on (sd.pcode = p.code))";
            strJoin += " INNER JOIN product_d AS pd on p.code = pd.pcode AND pd.ocode = s.ocode)";
            strJoin += " INNER JOIN product_category AS pc on (p.prod_cate_code = pc.code))";
            // Because u is an inner join in every mode, lines whose chosen employee column has no
            // matching employee row are left out of all totals.
            strJoin = strJoin + " INNER JOIN employees AS u on (" + strGroupBy + " = u.code))";



            if (cmbSumType10.SelectedIndex == 1 || cmbSumType10.SelectedIndex == 2)
                strJoin += " INNER JOIN employees AS uu on (c.charge_code2 = uu.code))";
            strJoin += " INNER JOIN product_maker as pmk on (p.maker_code = pmk.code))";
            strJoin += " INNER JOIN storehouses AS sh ON (sd.scode = sh.code))";
            strJoin += " INNER JOIN offices AS o ON (s.ocode = o.code))";

            // The closing parenthesis here only ends the ON clause, so strCha counts no opening
            // parenthesis for this join.
            if ( GVar.ConfigDB.AddonOfficesDirector )
			{
                strJoin = strJoin + " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
            }

            if (cmbProductGroup1.SelectedIndex > 0)
                strJoin += " INNER JOIN product_category2 AS pc2 on (p.prod_cate_code2 = pc2.code))";
            if (cmbProductGroup2.SelectedIndex > 0)
                strJoin += " INNER JOIN product_category3 AS pc3 on (p.prod_cate_code3 = pc3.code))";
            if (cmbProductMaker.SelectedIndex > 0)
                strJoin += " INNER JOIN product_maker AS pm on (p.maker_code = pm.code))";

            // Unlike Sheet 10, this sheet always adds the three customer category joins as inner
            // joins, so customers whose category codes have no matching rows never appear.
            strJoin += " INNER JOIN customer_category AS cc1 on (c.cust_cate_code = cc1.code))";
            strJoin += " INNER JOIN customer_category2 AS cc2 on (c.cust_cate2_code = cc2.code))";
            strJoin += " INNER JOIN customer_category3 AS cc3 on (c.cust_cate3_code = cc3.code))";

            // Load places come from the chosen storehouse or, when none is chosen, from each
            // line's storehouse; the LEFT JOIN keeps lines that have no load place row.
            if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
                strJoin = strJoin + " LEFT JOIN product_loadplace AS pl ON (pd.pcode = pl.pcode AND pd.ocode = pl.ocode AND pl.scode = " + (cmbStoreHouses.SelectedIndex > 0 ? cmbStoreHouses.SelectedValue.ToString() : "sd.scode") + "))";

            if (GMod.ConvertToInt(cmbSumType10.SelectedValue) == 0)
            {
                strJoin += " INNER JOIN employees AS u2 ON (sd.data_creator = u2.code))";
                strJoin += " INNER JOIN depart AS dp ON (u2.deptcode = dp.code))";
                // A department choice other than -1 is appended to sWHERE with AND, so it relies
                // on sWHERE already holding a WHERE condition. dp is only joined in this branch,
                // which is why the filter is added here.
                if (GMod.ConvertToInt(cmbDname5.SelectedValue) != -1)
                    sWHERE += ($" AND dp.code = {GMod.ConvertToInt(cmbDname5.SelectedValue)}");
            }

            // sWHERE is appended after every join, so any alias joined above can be used in it.
            strJoin += sWHERE;

            // 단가 수량 선택 및 부가세 체크
            if (radioPrice11.IsChecked == false && radioQty11.IsChecked == false)
            {
                radioPrice11.IsChecked = true;
            }
            if (radioPrice11.IsChecked == true)
            {
                // Example: a line with tot_amt 11000 and vat 1000 adds 10000 when VAT is excluded
                // and 11000 when it is included.
                if (chkIncVat11.IsChecked == false)
                {
                    strMakerDate = "sd.tot_amt - sd.vat"; // 단가 계산시 부가세제외로 계산됨
                }
                else
                {
                    strMakerDate = "sd.tot_amt";
                }
            }
            else if (radioQty11.IsChecked == true)
            {
                strMakerDate = "sd.qty";
            }

            // 합계 유형 선택
            switch (cmbSumType10.SelectedIndex)
            {
                case 0: // ※ 기간순매출액
                    // The total mode returns one row per year. The blank a, b and c columns, the
                    // literal label and the zero tot_amt are fixed values, not data.
                    strQuery = " SELECT '' AS a, '' AS b, '' AS c, '합계' AS cate_remarks";
                    strQuery = strQuery + ", DATE_FORMAT(s.dealdate, '%Y') AS dealdate, 0 as tot_amt";
                    strQuery = strQuery + ", SUM(" + strMakerDate + ") AS sumval";
                    // dp is joined only when cmbSumType10's value is 0, so dp.name is selected
                    // only when a department is chosen; otherwise dPart5 is an empty string.
                    if (GMod.ConvertToInt(cmbDname5.SelectedValue) != -1)
                        strQuery = strQuery + ", dp.name AS dPart5";
                    else
                        strQuery = strQuery + ", '' AS dPart5";
                    strQuery += strJoin;
                    strQuery = strQuery + " GROUP BY DATE_FORMAT(s.dealdate, '%Y')";
                    strQuery = strQuery + " ORDER BY DATE_FORMAT(s.dealdate, '%Y')";
                    break;

                case 1: // ※ 영업사원별
                    // strGroupBy appears in the select list without an alias, so the name of that
                    // result column depends on which employee column was chosen.
                    strQuery = " SELECT " + strGroupBy + ", u.name as charge_name, 0 as tot_amt, DATE_FORMAT(s.dealdate, '%Y') AS dealdate, uu.name AS charge_name2";
                    strQuery = strQuery + ", SUM(" + strMakerDate + ") AS sumval";
                    strQuery += strJoin;
                    // Every non-summed column is listed in the group-by, which gives one row per
                    // employee, year and second charge name; the sort choice comes from
                    // cmbOrderBy10.
                    strQuery = strQuery + " GROUP BY u.name, " + strGroupBy + ", DATE_FORMAT(s.dealdate, '%Y'), uu.name";
                    if (cmbOrderBy10.SelectedIndex == 0)
                    {
                        strQuery = strQuery + " ORDER BY u.name, " + strGroupBy + ", DATE_FORMAT(s.dealdate, '%Y')";
                    }
                    else
                    {
                        strQuery = strQuery + " ORDER BY " + strGroupBy + ", DATE_FORMAT(s.dealdate, '%Y')";
                    }
                    break;

                case 2: // ※ 거래처별
                    strQuery = " SELECT s.ccode, c.code1, c.comp_alias, c.comp_name, 0 as tot_amt, DATE_FORMAT(s.dealdate, '%Y') AS dealdate, u.name, uu.name AS name2";
                    // The address comes either as two separate columns or as one concatenated
                    // column, and the group-by list below has to use the same form.
                    if (m_isAddrView)
                    {
                        strQuery += ", c.addr_m AS address, c.addr_d AS address2";
                    }
                    else
                    {
                        strQuery += ", CONCAT(c.addr_m, ' ', c.addr_d) as address";
                    }
                    strQuery = strQuery + ", SUM(" + strMakerDate + ") AS sumval";
                    strQuery += ", c.code2";
                    strQuery += ", c.zipcode, c.email, c.faxno, c.hpno, c.telno";
                    strQuery += ", c.user_define1 as userdefine1, c.user_define2 as userdefine2, c.user_define3 as userdefine3";
                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        strQuery += ", c.user_define4 as userdefine4, c.user_define5 as userdefine5, c.user_define6 as userdefine6";
                        strQuery += ", c.user_define7 as userdefine7, c.user_define8 as userdefine8";
                        strQuery += ", c.user_define9 as userdefine9, c.user_define10 as userdefine10, c.user_define11 as userdefine11, c.user_define12 as userdefine12";
                        strQuery += ", c.user_define13 as userdefine13, c.user_define14 as userdefine14, c.user_define15 as userdefine15, c.user_define16 as userdefine16";
                        strQuery += ", c.wlcharge_code1 as wlcharge_name1, c.wlcharge_code2 as wlcharge_name2, c.wlcharge_code3 as wlcharge_name3, c.wlcharge_code4 as wlcharge_name4";
                        strQuery += ", c.wlcharge_code5 as wlcharge_name5, c.wlcharge_code6 as wlcharge_name6, c.wlcharge_code7 as wlcharge_name7, c.wlcharge_code8 as wlcharge_name8";
                    }
                    strQuery += ", cc1.name AS customercategory1, cc2.name AS customercategory2, cc3.name AS customercategory3";
                    strQuery += ", uu.name AS charge_name2";
                    strQuery += strJoin;
                    // This list repeats every non-summed column of the select, including the
                    // address form and the addon columns, under the same conditions.
                    strQuery = strQuery + " GROUP BY c.comp_alias, c.comp_name, s.ccode, DATE_FORMAT(s.dealdate, '%Y'), c.code1, u.name, uu.name, c.code2";
                    strQuery += ",c.hpno, c.telno, c.zipcode, c.faxno, c.email";
                    if (m_isAddrView)
                    {
                        strQuery += ", c.addr_m, c.addr_d";
                    }
                    else
                    {
                        strQuery += ", CONCAT(c.addr_m, ' ', c.addr_d)";
                    }
                    strQuery += ", c.user_define1, c.user_define2, c.user_define3";
                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        strQuery += ", c.user_define4, c.user_define5, c.user_define6, c.user_define7, c.user_define8";
                        strQuery += ", c.user_define9, c.user_define10, c.user_define11, c.user_define12";
                        strQuery += ", c.user_define13, c.user_define14, c.user_define15, c.user_define16";
                        strQuery += ", c.wlcharge_code1, c.wlcharge_code2, c.wlcharge_code3, c.wlcharge_code4, c.wlcharge_code5, c.wlcharge_code6, c.wlcharge_code7, c.wlcharge_code8";
                    }
                    strQuery += ", cc1.name, cc2.name, cc3.name";
                    
                    // This mode takes its sort choice from cmbOrderBy5, not cmbOrderBy10.
                    if (cmbOrderBy5.SelectedIndex == 0)
                    {
                        strQuery = strQuery + " ORDER BY c.comp_alias, s.ccode, DATE_FORMAT(s.dealdate, '%Y')";
                    }
                    else
                    {
                        strQuery = strQuery + " ORDER BY s.ccode, DATE_FORMAT(s.dealdate, '%Y')";
                    }
                    break;

                case 3: // ※ 품목별
                    // The product mode wraps a per-product, per-year aggregate in the derived
                    // table a and left joins current stock to it. a.sumval is a group key, not
                    // summed again, so several stock rows for one product add up stock_fqty
                    // without multiplying the sales value. IFNULL turns a product with no stock
                    // rows into 0.
                    strQuery = "SELECT a.code, a.code1, a.prod_name, a.norm, a.tot_amt";
                    strQuery += ", a.dealdate, a.sumval, a.maker_name, a.prod_wt, a.unit";
                    strQuery += ", a.set_yn";
                    strQuery += ",a.color, a.color_name";
                    strQuery += ", a.remarks AS prod_remarks";
                    strQuery += ", a.user_define1, a.user_define2, a.user_define3, a.user_define4, a.user_define5, a.user_define6, a.user_define7, a.user_define8, a.user_define9, a.user_define10";
                    strQuery += ", a.pcode2, IFNULL(SUM(sc.qty), 0) AS stock_fqty FROM (";
                    strQuery += " SELECT sd.pcode as code, p.code1, sd.pname as prod_name, sd.pnorm as norm, 0 as tot_amt";
                    strQuery += ", DATE_FORMAT(s.dealdate, '%Y') AS dealdate";
                    strQuery = strQuery + ", SUM(" + strMakerDate + ") AS sumval";
                    strQuery += ", pmk.name AS maker_name";
                    strQuery += ", p.prod_wt";
                    strQuery += ", p.code2 AS pcode2";
                    // As in Sheet 10, any product code other than 1 ends up with p.unit here; only
                    // code 1 keeps the line's unit.
                    strQuery += ", IF(sd.pcode = 1, sd.unit_det, IF(sd.unit_det <>  p.unit, p.unit, sd.unit_det)) AS unit";
                    strQuery += ", p.set_yn";
                    strQuery += ",p.color_code as color , p.color_name";
                    strQuery += ", p.remarks";
                    strQuery += ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";
                    strQuery += strJoin;
                    strQuery += " GROUP BY sd.pcode, sd.pname, sd.pnorm, DATE_FORMAT(s.dealdate, '%Y'), p.code1";
                    strQuery += ", pmk.name";
                    strQuery += ", p.prod_wt";
                    strQuery += ", p.code2";
                    strQuery += ", IF(sd.pcode = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det))";
                    strQuery += ", p.set_yn";
                    strQuery += ",p.color_code, p.color_name";
                    strQuery += ", p.remarks";
                    strQuery += ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";
                    // With cmbSumType5 index 3 and all products checked, every product that is not
                    // hidden is added with sumval 0 and dealdate '0000-01', so products without
                    // sales also appear. This branch must keep the same column count and order as
                    // the first select, whose column names the union result takes.
                    if (cmbSumType5.SelectedIndex == 3)
                    {
                        if (chkAllProduct.IsChecked == true)
                        {
                            strQuery += " UNION ALL";
                            strQuery += " SELECT p.code, p.code1, p.name as prod_name, p.norm, 0 as tot_amt";
                            strQuery += ", '0000-01' AS dealdate, 0 as sumval";
                            strQuery += ", pmk.name AS maker_name, p.prod_wt, p.code2 AS pcode2, p.unit";
                            strQuery += ", p.set_yn";
                            strQuery += ", p.color_code, p.color_name";
                            strQuery += ", p.remarks";
                            strQuery += ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";
                            strQuery += " FROM product_m AS p INNER JOIN product_maker as pmk on (p.maker_code = pmk.code)";
                            strQuery += " WHERE p.hidden = 0";
                        }
                    }
                    strQuery += ") AS a";
                    // The office and storehouse conditions go into the ON clause of the LEFT JOIN,
                    // so they only narrow which stock rows are summed and never remove product
                    // rows.
                    strQuery += " LEFT JOIN stock_current AS sc ON (a.code = sc.pcode";

                    if (GVar.ConfigDB.AddonMarsaYn)
                    {
                        if (chkOfficeMutil.IsChecked == false)
                        {
                            // With no office chosen (index 0), stock is summed across all offices.
                            if (cmbOffice.SelectedIndex > 0)
                                strQuery = strQuery + " AND sc.ocode = " + cmbOffice.SelectedValue?.ToString();
                        }
                        else
                        {
                            if (cmbOfficeMutil.SelectedItems.Count > 0)
                            {
                                // The text from GetComboBoxEditString is placed directly after
                                // sc.ocode, so it has to supply its own comparison as well as the
                                // values.
                                strQuery += string.Format(" AND sc.ocode {0}", FillComboBoxUtil.GetComboBoxEditString(cmbOfficeMutil, false));
                            }
                        }
                    }
                    else
                    {
                        if (cmbOffice.SelectedIndex > 0)
                            strQuery = strQuery + " AND sc.ocode = " + cmbOffice.SelectedValue?.ToString();
                    }

                    if (cmbStoreHouses.SelectedIndex > 0)
                        strQuery = strQuery + " AND sc.scode = " + cmbStoreHouses.SelectedValue?.ToString();
                    // This closes the ON clause opened with the stock join.
                    strQuery += ")";
                    strQuery += " GROUP BY a.code, a.code1, a.prod_name, a.norm, a.tot_amt";
                    strQuery += ", a.dealdate, a.sumval, a.maker_name, a.prod_wt, a.unit";
                    strQuery += ", a.pcode2";
                    strQuery += ", a.set_yn";
                    strQuery += ", a.color, a.color_name";
                    strQuery += ", a.remarks";
                    strQuery += ", a.user_define1, a.user_define2, a.user_define3, a.user_define4, a.user_define5, a.user_define6, a.user_define7, a.user_define8, a.user_define9, a.user_define10";

                    // The year is the last sort key, so each product's years stay together.
                    if (cmbOrderBy10.SelectedIndex == 0)
                    {
                        strQuery += " ORDER BY a.prod_name, a.norm, a.code1, a.code, a.dealdate";
                    }
                    else
                    {
                        strQuery += " ORDER BY a.code1, a.code, a.prod_name, a.norm, a.dealdate";
                    }
                    break;

                case 4: // ※ 창고별
                    // The storehouse mode also groups by s.ocode, so one storehouse used by two
                    // offices gives two rows per year.
                    strQuery = " SELECT sd.scode AS code1, sh.name AS cate_remarks, o.comp_name AS oname, 0 as tot_amt, DATE_FORMAT(s.dealdate, '%Y') AS dealdate";
                    strQuery = strQuery + ", SUM(" + strMakerDate + ") AS sumval";
                    strQuery += strJoin;
                    strQuery = strQuery + " GROUP BY sd.scode, sh.name, o.comp_name, DATE_FORMAT(s.dealdate, '%Y'), s.ocode";

                    if (cmbOrderBy10.SelectedIndex == 0)
                    {
                        strQuery = strQuery + " ORDER BY sh.name, o.comp_name, sd.scode, s.ocode, DATE_FORMAT(s.dealdate, '%Y')";
                    }
                    else
                    {
                        strQuery = strQuery + " ORDER BY sd.scode, s.ocode, sh.name, o.comp_name, DATE_FORMAT(s.dealdate, '%Y')";
                    }

                    break;
            }

            try
            {
                // Failures close the wait dialog, report the exception and leave the method, so
                // the grid keeps its previous contents.
                m_dtTable = GVar.Db.GetDataTable(strQuery, false);
            }
            catch (Exception ex)
            {
                dlgMsg.Close();
                GMod.ExceptionCommon(ex);
                return;
            }

            // On zero rows, the dialog is closed and a message is shown; dataGrid11 is rebound
            // only in the branch below, so it keeps what it showed before.
            if (m_dtTable.Rows.Count == 0)
            {
                dlgMsg.Close();
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false);
            }

            if (m_dtTable.Rows.Count > 0)
            {
                // DeleteYearColumn runs before the reshaped table is built and bound.
                DeleteYearColumn();
                DataTable dtReturn = null;
                // 합계 유형 선택
                switch (cmbSumType10.SelectedIndex)
                {
                    // Each sum type has its own reshaping method, chosen by the same index that
                    // built the query, so each method receives the columns of its own select
                    // branch.
                    case 0: // ※ 기간순매출액
                        dtReturn = MakeNewTableWithBinding_year1(m_dtTable);
                        break;

                    case 1: // ※ 영업사원별 
                        dtReturn = MakeNewTableWithBinding_year2(m_dtTable);

                        break;

                    case 2: // ※ 거래처별
                        dtReturn = MakeNewTableWithBinding_year3(m_dtTable);
                        break;

                    case 3: // ※ 품목별
                        dtReturn = MakeNewTableWithBinding_year4(m_dtTable);
                        break;

                    case 4: // ※ 창고별 
                        dtReturn = MakeNewTableWithBinding_year5(m_dtTable);
                        break;
                }

                // The reshaped table, not m_dtTable, is what the grid shows.
                dataGrid11.ItemsSource = dtReturn;
                for (int i = 0; i < dtReturn.Columns.Count; i++)
                {
                    // Summaries are sums that use the configured number of amount decimals.
                    // Columns whose names contain "Date_" always get one; columns containing
                    // "year_" get one only when the addon flag and m_bAllalor_2022 are both set.
                    if (GVar.ConfigDB.AddonAllalor && m_bAllalor_2022)
                    {
                        if (dtReturn.Columns[i].ColumnName.Contains("Date_"))
                            dataGrid11.AddTotalSummary(dtReturn.Columns[i].ColumnName, GVar.ConfigDB.OptAmtDecNum, SummaryItemType.Sum);
                        else if (dtReturn.Columns[i].ColumnName.Contains("year_"))
                            dataGrid11.AddTotalSummary(dtReturn.Columns[i].ColumnName, GVar.ConfigDB.OptAmtDecNum, SummaryItemType.Sum);
                    }
                    else
                    {
                        if (dtReturn.Columns[i].ColumnName.Contains("Date_"))
                            dataGrid11.AddTotalSummary(dtReturn.Columns[i].ColumnName, GVar.ConfigDB.OptAmtDecNum, SummaryItemType.Sum);
                    }
                }

                // The wait dialog is closed here only after binding and summaries are done.
                dlgMsg.Close();
                FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC, false);
            }
        }
    }
}
