/*
 * Builds and runs a monthly sales aggregation for the fifth sheet and binds the result to
 * dataGrid5, using one of six summary modes chosen in cmbSumType5 (total, user, customer, product,
 * storehouse, customer with project). Refresh_Sheet5 first counts how many opening parentheses the
 * nested joins need, then builds a FROM clause whose joins each add one closing parenthesis. It
 * appends the caller's WHERE text and adds the mode-specific SELECT, GROUP BY and ORDER BY in
 * MySQL dialect (DATE_FORMAT, IFNULL, IF). The rows land in m_dtTable, and DeleteMonthColumn
 * clears earlier month columns. A per-mode MakeNewTableWithBinding method builds the table that is
 * bound, and total summaries are added for its date columns. DeleteWeekColumn separately strips
 * "Date_" columns and summaries from dataGrid12.
 */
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
        /// <summary>
        /// Removes from dataGrid12 every column, group summary and total summary whose field name
        /// contains "Date_", so they can be rebuilt for a new query.
        /// </summary>
        private void DeleteWeekColumn()
        {
            // Each loop walks backwards so that RemoveAt only shifts items that have already been
            // visited. A forward loop would skip the item that follows each removed one.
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

        /// <summary>
        /// sWHERE is appended verbatim after the last join, so it must already begin with a WHERE
        /// clause. The department filter later adds an " AND ..." to it.
        /// </summary>
        private void Refresh_Sheet5(string sWHERE)
        {
            string sql = string.Empty;
            string userColumn = string.Empty;
            string fromClause = string.Empty;
            string amountExpr = string.Empty;
            string qtyExpr = string.Empty;
            string openParens = string.Empty;
            // The one-year limit is skipped for the three listed database users.
            if (!GVar.Db.DbUser.Equals("tenant_a") && !GVar.Db.DbUser.Equals("tenant_a2") && !GVar.Db.DbUser.Equals("tenant_b"))
            {
                // The date difference is nullable, so it is cast to TimeSpan before TotalDays is
                // read.
                TimeSpan span = (TimeSpan)(this.dtpDate.SelectedDate2 - this.dtpDate.SelectedDate1);
                if (span.TotalDays > 365.0)
                {
                    // The start date is pulled back to one year before the end date and a notice
                    // is shown, but the query still runs with the sWHERE that was passed in.
                    this.dtpDate.SelectedDate1 = this.dtpDate.SelectedDate2.AddYears(-1);
                    MessageBox.Show("월별매출 조회기간은 1년 이내만 가능합니다.", GMod.GetApplicationProductName(), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }
            // Each optional join appended later ends with an extra ")", so every condition here
            // must mirror one of those joins exactly. For example, group 1 and maker selected with
            // no load place gives "((" plus the fixed "(((", five in total. A mismatch produces
            // invalid SQL.
            if (this.cmbProductGroup1.SelectedIndex > 0)
            {
                openParens = openParens + "(";
            }
            if (this.cmbProductGroup2.SelectedIndex > 0)
            {
                openParens = openParens + "(";
            }
            if (this.cmbProductMaker.SelectedIndex > 0)
            {
                openParens = openParens + "(";
            }
            // These three match the customer_category, customer_category2 and customer_category3
            // joins, which are always added.
            openParens = ((openParens + "(") + "(") + "(";
            // Matches the product_loadplace LEFT JOIN, which is added under the same non-blank
            // load-place test.
            if (!this.cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
            {
                openParens = openParens + "(";
            }
            // The dialog is closed on each path that returns: query exception, zero rows, and
            // success.
            WaitDialog waitDialog = new WaitDialog(base.Owner, J3Main.Properties.Resources.Str04546);
            // userColumn is the column joined to employees u, so it decides which person each row
            // is attributed to. In the user mode it is also the grouping key.
            if (this.CmbUserType.SelectedIndex == 0)
            {
                userColumn = "c.charge_code";
            }
            else if (this.CmbUserType.SelectedIndex == 1)
            {
                userColumn = "sd.charge_code";
            }
            else if (this.CmbUserType.SelectedIndex == 2)
            {
                userColumn = "sd.data_creator";
            }
            else if (this.CmbUserType.SelectedIndex == 3)
            {
                userColumn = "pd.sale_charge_code";
            }
            else if (this.CmbUserType.SelectedIndex == 4)
            {
                userColumn = "c.charge_code2";
            }
            else if (this.CmbUserType.SelectedIndex == 5)
            {
                // With only the web-link addon on, the column is c.wlcharge_codeN with N =
                // cmbWlChargeType index + 1. For example, index 2 gives c.wlcharge_code3.
                if (GVar.ConfigDB.AddonCp2201Yn)
                {
                    userColumn = "sd.charge_code_cp";
                }
                else if (GVar.ConfigDB.AddonWeblink)
                {
                    userColumn = "c.wlcharge_code" + (this.cmbWlChargeType.SelectedIndex + 1).ToString();
                }
                else
                {
                    userColumn = "sd.data_creator";
                }
            }
            else
            {
                userColumn = "sd.data_creator";
            }
            // The customer mode always joins u on the customer's charge_code, whatever CmbUserType
            // says.
            if (this.cmbSumType5.SelectedIndex == 2)
            {
                userColumn = "c.charge_code";
            }
            // Mode 5 needs two parentheses, one for the constrt project join and one for the uu
            // employee join.
            if (this.cmbSumType5.SelectedIndex == 5)
            {
                openParens = openParens + "((";
            }
            // Mode 2 adds only the uu join, so only one parenthesis is needed.
            if (this.cmbSumType5.SelectedIndex == 2)
            {
                openParens = openParens + "(";
            }
            // Matches the buycust LEFT JOIN, which is added only under this same permission and
            // mode.
            if (GVar.Auth.IsVisibleCustBuyInfo && (this.cmbSumType5.SelectedIndex == 3))
            {
                openParens = openParens + "(";
            }
            // This test uses the combo's SelectedValue, while the mode switch uses SelectedIndex.
            // Value 0 gets eleven parentheses instead of nine: nine for the fixed joins below and
            // two for the u2 and depart joins added under the same value test.
            if (GMod.ConvertToInt(this.cmbSumType5.SelectedValue) == 0)
            {
                fromClause = " FROM " + openParens + "(((((((((((" + this.m_TableName_M + " AS s";
            }
            else
            {
                fromClause = " FROM " + openParens + "(((((((((" + this.m_TableName_M + " AS s";
            }
            // Nine fixed inner joins, each closed by its own trailing ")". The detail, customer,
            // product, product-detail, category, employee, maker, storehouse and office tables are
            // therefore present in every mode. Product detail is matched on both product code and
            // the header's office.
            fromClause = ((fromClause + " INNER JOIN " + this.m_TableName_D + " AS sd on (s.midx = sd.midx))" + " INNER JOIN customers AS c on (s.ccode = c.code))" + " INNER JOIN product_m AS p on (sd.pcode = p.code))" + " INNER JOIN product_d AS pd on p.code = pd.pcode AND pd.ocode = s.ocode)" + " INNER JOIN product_category AS pc on (p.prod_cate_code = pc.code))" + " INNER JOIN employees AS u on (" + userColumn + " = u.code))" + " INNER JOIN product_maker as pmk on (p.maker_code = pmk.code))" + " INNER JOIN storehouses AS sh ON (sd.scode = sh.code))" + " INNER JOIN offices AS o ON (s.ocode = o.code))"));
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                // This join closes only its own ON parenthesis, so it needs no opening one. It
                // keeps only rows whose office is listed as a sub-office of the login user's
                // office.
                fromClause = string.Concat(new object[] { fromClause, " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = ", GVar.LoginUser.OfficeCode, ")" });
            }
            if (this.cmbProductGroup1.SelectedIndex > 0)
            {
                fromClause = fromClause + " INNER JOIN product_category2 AS pc2 on (p.prod_cate_code2 = pc2.code))";
            }
            if (this.cmbProductGroup2.SelectedIndex > 0)
            {
                fromClause = fromClause + " INNER JOIN product_category3 AS pc3 on (p.prod_cate_code3 = pc3.code))";
            }
            if (this.cmbProductMaker.SelectedIndex > 0)
            {
                fromClause = fromClause + " INNER JOIN product_maker AS pm on (p.maker_code = pm.code))";
            }
            // These customer category joins are inner joins, so a customer whose category codes
            // have no match in these tables drops out of every mode.
            fromClause = (((fromClause + " INNER JOIN customer_category AS cc1 on (c.cust_cate_code = cc1.code))") + " INNER JOIN customer_category2 AS cc2 on (c.cust_cate2_code = cc2.code))") + " INNER JOIN customer_category3 AS cc3 on (c.cust_cate3_code = cc3.code))");
            if (!this.cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
            {
                // A LEFT JOIN keeps products that have no load-place row for the chosen
                // storehouse. The storehouse code is concatenated straight into the SQL text.
                fromClause = fromClause + " LEFT JOIN product_loadplace AS pl ON (pd.pcode = pl.pcode AND pd.ocode = pl.ocode AND pl.scode = " + this.cmbStoreHouses.SelectedValue.ToString() + "))";
            }
            if (GMod.ConvertToInt(this.cmbSumType5.SelectedValue) == 0)
            {
                // The detail creator's department is joined here, and the dp alias is only
                // available in this branch.
                fromClause = (fromClause + " INNER JOIN employees AS u2 ON (sd.data_creator = u2.code))") + " INNER JOIN depart AS dp ON (u2.deptcode = dp.code))";
                if (GMod.ConvertToInt(this.cmbDname5.SelectedValue) != -1)
                {
                    // When a department is picked (value not -1), the filter is appended to
                    // sWHERE. This must happen before sWHERE is added to fromClause just below.
                    sWHERE = sWHERE + string.Format(" AND dp.code = {0}", GMod.ConvertToInt(this.cmbDname5.SelectedValue));
                }
            }
            if (this.cmbSumType5.SelectedIndex == 5)
            {
                fromClause = fromClause + " INNER JOIN constrt AS proj ON (sd.gcode = proj.code))";
            }
            if ((this.cmbSumType5.SelectedIndex == 2) || (this.cmbSumType5.SelectedIndex == 5))
            {
                fromClause = fromClause + " INNER JOIN employees AS uu on (c.charge_code2 = uu.code))";
            }
            if (GVar.Auth.IsVisibleCustBuyInfo && (this.cmbSumType5.SelectedIndex == 3))
            {
                fromClause = fromClause + " LEFT JOIN customers AS buycust ON (buycust.code = pd.cust_buy_code_d))";
            }
            // From here fromClause carries the joins and the full WHERE clause, so each mode adds
            // only its SELECT list in front and GROUP BY/ORDER BY after.
            fromClause = fromClause + sWHERE;
            // Only two explicit false values trigger the fallback to price mode. A null IsChecked
            // is not treated as unchecked.
            if ((this.radioPrice.IsChecked.HasValue && !this.radioPrice.IsChecked.Value) && (this.radioQty.IsChecked.HasValue && !this.radioQty.IsChecked.Value))
            {
                this.radioPrice.IsChecked = true;
            }
            // The amount columns are hidden when price is not selected, and the quantity columns
            // when quantity is not selected.
            this.dataGrid5.SetColumnHidden("tot_amt", this.radioPrice.IsChecked.HasValue && !this.radioPrice.IsChecked.Value);
            this.dataGrid5.SetColumnHidden("avg_amt", this.radioPrice.IsChecked.HasValue && !this.radioPrice.IsChecked.Value);
            this.dataGrid5.SetColumnHidden("tot_qty", this.radioQty.IsChecked.HasValue && !this.radioQty.IsChecked.Value);
            this.dataGrid5.SetColumnHidden("avg_qty", this.radioQty.IsChecked.HasValue && !this.radioQty.IsChecked.Value);
            // The amount excludes VAT only when chkIncVat is explicitly unchecked, otherwise
            // sd.tot_amt is used as is. amountExpr and qtyExpr stay empty unless their radio is
            // checked, and each is only used under that same check.
            if (this.radioPrice.IsChecked.HasValue && this.radioPrice.IsChecked.Value)
            {
                if (this.chkIncVat.IsChecked.HasValue && !this.chkIncVat.IsChecked.Value)
                {
                    amountExpr = "sd.tot_amt - sd.vat";
                }
                else
                {
                    amountExpr = "sd.tot_amt";
                }
            }
            if (this.radioQty.IsChecked.HasValue && this.radioQty.IsChecked.Value)
            {
                qtyExpr = "sd.qty";
            }
            switch (this.cmbSumType5.SelectedIndex)
            {
                // Total mode returns one row per month. The three blank columns and the constant
                // label keep the same shape as the other modes.
                case 0:
                    sql = " SELECT '' AS a, '' AS b, '' AS c, '합계' AS cate_remarks";
                    sql = sql + ", DATE_FORMAT(s.dealdate, '%Y-%m') AS dealdate, 0 as tot_amt";
                    if (this.radioPrice.IsChecked.HasValue && this.radioPrice.IsChecked.Value)
                    {
                        sql = sql + ", SUM(" + amountExpr + ") AS sumval";
                    }
                    if (this.radioQty.IsChecked.HasValue && this.radioQty.IsChecked.Value)
                    {
                        sql = sql + ", SUM(" + qtyExpr + ") AS sumval2";
                    }
                    // dp.name is selected without being grouped. This works because the department
                    // filter leaves a single department, and dp exists only when the combo's value
                    // is 0.
                    if (GMod.ConvertToInt(this.cmbDname5.SelectedValue) != -1)
                    {
                        sql = sql + ", dp.name AS dPart5";
                    }
                    else
                    {
                        sql = sql + ", '' AS dPart5";
                    }
                    sql = sql + fromClause;
                    sql = sql + " GROUP BY DATE_FORMAT(s.dealdate, '%Y-%m')";
                    sql = sql + " ORDER BY DATE_FORMAT(s.dealdate, '%Y-%m')";
                    break;

                case 1:
                    // User mode groups by the chosen userColumn and month, and u.name is the
                    // matching employee's name.
                    sql = " SELECT " + userColumn + ", u.name as charge_name, 0 as tot_amt, DATE_FORMAT(s.dealdate, '%Y-%m') AS dealdate";
                    if (this.radioPrice.IsChecked.HasValue && this.radioPrice.IsChecked.Value)
                    {
                        sql = sql + ", SUM(" + amountExpr + ") AS sumval";
                    }
                    if (this.radioQty.IsChecked.HasValue && this.radioQty.IsChecked.Value)
                    {
                        sql = sql + ", SUM(" + qtyExpr + ") AS sumval2";
                    }
                    sql = sql + fromClause;
                    sql = sql + " GROUP BY u.name, " + userColumn + ", DATE_FORMAT(s.dealdate, '%Y-%m')";
                    // Order option 0 sorts by the employee's name first, and any other option
                    // sorts by code.
                    if (this.cmbOrderBy5.SelectedIndex == 0)
                    {
                        sql = sql + " ORDER BY u.name, " + userColumn + ", DATE_FORMAT(s.dealdate, '%Y-%m')";
                    }
                    else
                    {
                        sql = sql + " ORDER BY " + userColumn + ", DATE_FORMAT(s.dealdate, '%Y-%m')";
                    }
                    break;

                case 2:
                // Customer mode and customer-with-project mode share one query. Mode 5 adds the
                // project code and name to the select, group and order lists.
                case 5:
                    sql = " SELECT s.ccode, c.code1, c.comp_alias, c.comp_name, 0 as tot_amt, DATE_FORMAT(s.dealdate, '%Y-%m') AS dealdate, u.name, uu.name AS name2";
                    // m_isAddrView returns the address as two columns. Otherwise it is one
                    // concatenated column, and the GROUP BY below repeats whichever form is
                    // chosen.
                    if (this.m_isAddrView)
                    {
                        sql = sql + ", c.addr_m AS address, c.addr_d AS address2";
                    }
                    else
                    {
                        sql = sql + ", CONCAT(c.addr_m, ' ', c.addr_d) as address";
                    }
                    if (this.radioPrice.IsChecked.HasValue && this.radioPrice.IsChecked.Value)
                    {
                        sql = sql + ", SUM(" + amountExpr + ") AS sumval";
                    }
                    if (this.radioQty.IsChecked.HasValue && this.radioQty.IsChecked.Value)
                    {
                        sql = sql + ", SUM(" + qtyExpr + ") AS sumval2";
                    }
                    // Every plain customer column selected here must also appear in the GROUP BY
                    // list below, in either order. Adding a column to one list means adding it to
                    // the other.
                    sql = (((sql + ", c.code2") + ", c.zipcode, c.email, c.faxno, c.hpno, c.telno") + ", c.user_define1 as userdefine1, c.user_define2 as userdefine2, c.user_define3 as userdefine3") + ", c.user_define4 as userdefine4, c.user_define5 as userdefine5, c.user_define6 as userdefine6" + ", c.user_define7 as userdefine7, c.user_define8 as userdefine8";
                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        sql = (((sql + ", c.user_define9 as userdefine9, c.user_define10 as userdefine10, c.user_define11 as userdefine11, c.user_define12 as userdefine12") + ", c.user_define13 as userdefine13, c.user_define14 as userdefine14, c.user_define15 as userdefine15, c.user_define16 as userdefine16") + ", c.wlcharge_code1 as wlcharge_name1, c.wlcharge_code2 as wlcharge_name2, c.wlcharge_code3 as wlcharge_name3, c.wlcharge_code4 as wlcharge_name4") + ", c.wlcharge_code5 as wlcharge_name5, c.wlcharge_code6 as wlcharge_name6, c.wlcharge_code7 as wlcharge_name7, c.wlcharge_code8 as wlcharge_name8";
                    }
                    sql = sql + ", cc1.name AS customercategory1, cc2.name AS customercategory2, cc3.name AS customercategory3";
                    if (this.cmbSumType5.SelectedIndex == 5)
                    {
                        sql = sql + ", sd.gcode , proj.const_name";
                    }
                    sql = sql + ", c.remarks AS comp_remarks, c.memo AS comp_memo";
                    // The credit limit is selected only in price mode, and the GROUP BY adds it
                    // under the same test.
                    if (this.radioPrice.IsChecked.HasValue && this.radioPrice.IsChecked.Value)
                    {
                        sql = sql + ", c.limit_amt";
                    }
                    sql = sql + fromClause;
                    sql = sql + " GROUP BY c.comp_alias, c.comp_name, s.ccode, DATE_FORMAT(s.dealdate, '%Y-%m'), c.code1, u.name, uu.name, c.code2";
                    sql = sql + ",c.hpno, c.telno, c.zipcode, c.faxno, c.email";
                    if (this.m_isAddrView)
                    {
                        sql = sql + ", c.addr_m, c.addr_d";
                    }
                    else
                    {
                        sql = sql + ", CONCAT(c.addr_m, ' ', c.addr_d)";
                    }
                    sql = (sql + ", c.user_define1, c.user_define2, c.user_define3, cc1.name, cc2.name, cc3.name") + ", c.user_define4, c.user_define5, c.user_define6, c.user_define7, c.user_define8, c.remarks, c.memo";
                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        sql = (((sql + ", c.user_define9, c.user_define10, c.user_define11, c.user_define12") + ", c.user_define13, c.user_define14, c.user_define15, c.user_define16") + ", c.wlcharge_code1, c.wlcharge_code2, c.wlcharge_code3, c.wlcharge_code4, c.wlcharge_code5, c.wlcharge_code6, c.wlcharge_code7, c.wlcharge_code8");
                    }
                    if (this.radioPrice.IsChecked.HasValue && this.radioPrice.IsChecked.Value)
                    {
                        sql = sql + ", c.limit_amt";
                    }
                    if (this.cmbSumType5.SelectedIndex == 5)
                    {
                        sql = sql + ", proj.const_name, sd.gcode";
                    }
                    if (this.cmbOrderBy5.SelectedIndex == 0)
                    {
                        // In mode 5 the project code sorts between customer and month, so each
                        // customer's projects are listed month by month.
                        sql = sql + " ORDER BY c.comp_alias, s.ccode" + (this.cmbSumType5.SelectedIndex == 5 ? ", sd.gcode" : "") + ", DATE_FORMAT(s.dealdate, '%Y-%m')";
                    }
                    else
                    {
                        sql = sql + " ORDER BY s.ccode" + (this.cmbSumType5.SelectedIndex == 5 ? ", sd.gcode" : "") + ", DATE_FORMAT(s.dealdate, '%Y-%m')";
                    }
                    break;

                case 3:
                    // Product mode wraps a per-product, per-month aggregation in a derived table
                    // a. It then LEFT JOINs current stock and sums it, and IFNULL turns products
                    // with no stock row into 0.
                    sql = "SELECT a.code, a.code1, a.prod_name, a.norm, a.tot_amt";
                    sql = sql + ", a.dealdate";
                    if (this.radioPrice.IsChecked.HasValue && this.radioPrice.IsChecked.Value)
                    {
                        sql = sql + ", a.sumval";
                    }
                    if (this.radioQty.IsChecked.HasValue && this.radioQty.IsChecked.Value)
                    {
                        sql = sql + ", a.sumval2";
                    }
                    sql = sql + ", a.maker_name, a.prod_wt, a.unit";
                    sql = sql + ", a.set_yn";
                    sql = ((sql + ",a.color, a.color_name") + ", a.remarks as prod_remarks") + ", a.user_define1, a.user_define2, a.user_define3, a.user_define4, a.user_define5, a.user_define6, a.user_define7, a.user_define8, a.user_define9, a.user_define10";
                    if (GVar.Auth.IsVisibleCustBuyInfo)
                    {
                        sql = sql + ", a.cust_buy_name";
                    }
                    // Stock is summed per row of a, so a product with sales in several months
                    // shows the same stock total on each month row.
                    sql = sql + ", a.pcode2, IFNULL(SUM(sc.qty), 0) AS stock_fqty FROM (";
                    sql = sql + " SELECT sd.pcode as code, p.code1, sd.pname as prod_name, sd.pnorm as norm, 0 as tot_amt";
                    sql = sql + ", DATE_FORMAT(s.dealdate, '%Y-%m') AS dealdate";
                    if (this.radioPrice.IsChecked.HasValue && this.radioPrice.IsChecked.Value)
                    {
                        sql = sql + ", SUM(" + amountExpr + ") AS sumval";
                    }
                    if (this.radioQty.IsChecked.HasValue && this.radioQty.IsChecked.Value)
                    {
                        sql = sql + ", SUM(" + qtyExpr + ") AS sumval2";
                    }
                    sql = sql + ", pmk.name AS maker_name";
                    sql = sql + ", p.prod_wt";
                    // Product code 1 takes the detail line's unit. Other products take p.unit when
                    // the two differ and sd.unit_det when they are equal, which is the same value.
                    // If either unit is NULL, the comparison is not true and sd.unit_det is taken.
                    sql = sql + ", IF(sd.pcode = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det)) AS unit";
                    sql = sql + ", p.code2 AS pcode2";
                    sql = sql + ", p.set_yn";
                    sql = sql + ",p.color_code as color , p.color_name";
                    sql = sql + ", p.remarks" + ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";
                    if (GVar.Auth.IsVisibleCustBuyInfo)
                    {
                        sql = sql + ", buycust.comp_name AS cust_buy_name";
                    }
                    sql = sql + fromClause;
                    // The GROUP BY repeats the unit expression and also groups by p.unit, which it
                    // reads.
                    sql = sql + " GROUP BY sd.pcode, sd.pname, sd.pnorm, DATE_FORMAT(s.dealdate, '%Y-%m'), p.code1";
                    sql = sql + ", pmk.name";
                    sql = sql + ", p.prod_wt";
                    sql = sql + ", p.unit, p.code2";
                    sql = sql + ", IF(sd.pcode = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det))";
                    sql = sql + ", p.set_yn";
                    sql = sql + ",p.color_code, p.color_name";
                    sql = sql + ", p.remarks" + ",  p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";
                    if (GVar.Auth.IsVisibleCustBuyInfo)
                    {
                        sql = sql + ", buycust.comp_name";
                    }
                    if (this.cmbSumType5.SelectedIndex == 3)
                    {
                        // With all products checked, a UNION ALL adds every non-hidden product
                        // with zero values and dealdate '0000-01', so products with no sales still
                        // appear. Its columns must match the first SELECT in count and order,
                        // including cust_buy_name under the same permission.
                        if (this.chkAllProduct.IsChecked.HasValue && this.chkAllProduct.IsChecked.Value)
                        {
                            sql = sql + " UNION ALL";
                            sql = sql + " SELECT p.code, p.code1, p.name as prod_name, p.norm, 0 as tot_amt";
                            sql = sql + ", '0000-01' AS dealdate";
                            if (this.radioPrice.IsChecked.HasValue && this.radioPrice.IsChecked.Value)
                            {
                                sql = sql + ", 0 as sumval";
                            }
                            if (this.radioQty.IsChecked.HasValue && this.radioQty.IsChecked.Value)
                            {
                                sql = sql + ", 0 as sumval2";
                            }
                            sql = sql + ", pmk.name AS maker_name, p.prod_wt, p.unit, p.code2 AS pcode2";
                            sql = sql + ", p.set_yn";
                            sql = sql + ", p.color_code, p.color_name";
                            // The alias in this branch has no effect, because a UNION takes its
                            // column names from the first SELECT.
                            sql = sql + ", p.remarks AS prod_remakrs" + ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";
                            if (GVar.Auth.IsVisibleCustBuyInfo)
                            {
                                sql = sql + ", buycust.comp_name AS cust_buy_name";
                            }
                            sql = sql + " FROM ";
                            // Two extra parentheses match the product_d and buycust joins, which
                            // are added only under the same permission.
                            if (GVar.Auth.IsVisibleCustBuyInfo)
                            {
                                sql = sql + "((";
                            }
                            sql = sql + "(product_m AS p INNER JOIN product_maker as pmk on (p.maker_code = pmk.code))";
                            if (GVar.Auth.IsVisibleCustBuyInfo)
                            {
                                // The buying customer is read from the product detail row of the
                                // office selected in cmbOffice.
                                sql = sql + string.Format(" INNER JOIN product_d as pd ON (pd.pcode = p.code AND pd.ocode = {0}))", this.cmbOffice.SelectedValue);
                                sql = sql + " LEFT JOIN customers AS buycust ON (buycust.code = pd.cust_buy_code_d))";
                            }
                            sql = sql + " WHERE p.hidden = 0";
                        }
                    }
                    // Closes the derived table a, which holds either the sales rows alone or the
                    // sales rows plus all products.
                    sql = sql + ") AS a";
                    // Office and storehouse conditions sit inside the ON clause, so they limit
                    // which stock rows are summed without dropping products from a.
                    sql = sql + " LEFT JOIN stock_current AS sc ON (a.code = sc.pcode";
                    // With the addon on and the multi-office box explicitly unchecked, a single
                    // office is used, and only when one other than the first item is picked.
                    // Otherwise the multi-select's selected offices are used when there are any.
                    // Without the addon, the single combo is used.
                    if (GVar.ConfigDB.AddonMarsaYn)
                    {
                        if (this.chkOfficeMutil.IsChecked.HasValue && !this.chkOfficeMutil.IsChecked.Value)
                        {
                            if (this.cmbOffice.SelectedIndex > 0)
                            {
                                sql = sql + " AND sc.ocode = " + this.cmbOffice.SelectedValue;
                            }
                        }
                        else if (this.cmbOfficeMutil.SelectedItems.Count > 0)
                        {
                            sql = sql + string.Format(" AND sc.ocode {0}", FillComboBoxUtil.GetComboBoxEditString(this.cmbOfficeMutil, false));
                        }
                    }
                    else if (this.cmbOffice.SelectedIndex > 0)
                    {
                        sql = sql + " AND sc.ocode = " + this.cmbOffice.SelectedValue;
                    }
                    // Storehouse index 0 adds no condition, so stock from all storehouses is
                    // summed.
                    if (this.cmbStoreHouses.SelectedIndex > 0)
                    {
                        sql = sql + " AND sc.scode = " + this.cmbStoreHouses.SelectedValue;
                    }
                    sql = sql + ")";
                    // The outer GROUP BY repeats every column of a that the outer SELECT returns,
                    // so that SUM(sc.qty) is taken per row of a.
                    sql = sql + " GROUP BY a.code, a.code1, a.prod_name, a.norm, a.tot_amt";
                    sql = sql + ", a.dealdate";
                    if (this.radioPrice.IsChecked.HasValue && this.radioPrice.IsChecked.Value)
                    {
                        sql = sql + ", a.sumval";
                    }
                    if (this.radioQty.IsChecked.HasValue && this.radioQty.IsChecked.Value)
                    {
                        sql = sql + ", a.sumval2";
                    }
                    sql = sql + ", a.maker_name, a.prod_wt, a.unit";
                    sql = sql + ", a.pcode2";
                    sql = sql + ", a.set_yn";
                    sql = sql + ", a.color, a.color_name";
                    sql = sql + ", a.remarks, a.user_define1, a.user_define2, a.user_define3, a.user_define4, a.user_define5, a.user_define6, a.user_define7, a.user_define8, a.user_define9, a.user_define10";
                    if (GVar.Auth.IsVisibleCustBuyInfo)
                    {
                        sql = sql + ", a.cust_buy_name";
                    }
                    // Order option 0 sorts by product name first, and any other option sorts by
                    // product code first. Month is always the last key.
                    if (this.cmbOrderBy5.SelectedIndex == 0)
                    {
                        sql = sql + " ORDER BY a.prod_name, a.norm, a.code1, a.code, a.dealdate";
                    }
                    else
                    {
                        sql = sql + " ORDER BY a.code1, a.code, a.prod_name, a.norm, a.dealdate";
                    }
                    break;

                case 4:
                    // Storehouse mode reuses code1 and cate_remarks as column names for the
                    // storehouse code and name. It groups by the header office as well, so one
                    // storehouse used by two offices gives separate rows.
                    sql = " SELECT sd.scode AS code1, sh.name AS cate_remarks, o.comp_name AS oname, 0 as tot_amt, DATE_FORMAT(s.dealdate, '%Y-%m') AS dealdate";
                    if (this.radioPrice.IsChecked.HasValue && this.radioPrice.IsChecked.Value)
                    {
                        sql = sql + ", SUM(" + amountExpr + ") AS sumval";
                    }
                    if (this.radioQty.IsChecked.HasValue && this.radioQty.IsChecked.Value)
                    {
                        sql = sql + ", SUM(" + qtyExpr + ") AS sumval2";
                    }
                    sql = sql + fromClause;
                    sql = sql + " GROUP BY sd.scode, sh.name, o.comp_name, DATE_FORMAT(s.dealdate, '%Y-%m'), s.ocode";
                    if (this.cmbOrderBy5.SelectedIndex == 0)
                    {
                        sql = sql + " ORDER BY sh.name, o.comp_name, sd.scode, s.ocode, DATE_FORMAT(s.dealdate, '%Y-%m')";
                    }
                    else
                    {
                        sql = sql + " ORDER BY sd.scode, s.ocode, sh.name, o.comp_name, DATE_FORMAT(s.dealdate, '%Y-%m')";
                    }
                    break;
            }
            try
            {
                // On failure the method returns early, before m_dtTable is assigned. m_dtTable and
                // the grid keep whatever they held before.
                this.m_dtTable = GVar.Db.GetDataTable(sql, false, false);
            }
            catch (Exception exception)
            {
                waitDialog.Close();
                GMod.ExceptionCommon(exception, true, "");
                return;
            }
            // With zero rows the grid is not cleared, so it still shows the previous result and
            // only the message tells the user.
            if (this.m_dtTable.Rows.Count == 0)
            {
                waitDialog.Close();
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, false, 0x3e8);
            }
            if (this.m_dtTable.Rows.Count > 0)
            {
                DataTable tableinBindingMonthType = null;
                // Earlier month columns are removed before the new table is built, and the builder
                // is chosen by the same index as the SQL switch, so builder and query shape always
                // match.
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
                        // The remaining amount is merged into the table, keyed on its "code"
                        // column. This happens only in customer mode, with the option checked and
                        // price mode active.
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
                // Total summaries are added for the bound table's columns using the configured
                // amount decimals. Columns containing "year_" get totals only when both the addon
                // and m_bAllalor_2022 are on.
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
                waitDialog.Close();
                FloatMsg.Show(J3Main.Properties.Resources.MSG_VIEW_SUCC, false, 0x3e8);
            }
        }
    }
}
