/*
 * Builds one large MySQL UNION ALL query that lists stock receipts and issues line by line, then
 * runs it and returns the rows. The sources are purchases, purchase set components, storehouse
 * moves, stock adjustments, production, reverse production, sales, sale bundle components and
 * work-order material input. Each branch is a SELECT with the same columns in the same order and
 * is tagged with inoutDiv (0 receipt, 1 issue) and a sect number, so the rows stack into one
 * table. The form's filter controls decide which branches appear and which WHERE conditions each
 * gets: term, customer, customer and product categories, office, storehouse, product, remarks and
 * employee. The add-on switches under GVar.ConfigDB also add branches and columns. cmbInOutView
 * picks the receipt half, the issue half or both, and the finished SQL text goes back to the
 * caller through the ref parameter before the query runs.
 */
using System.Data;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Windows.Controls;
using MjLib;
using MjLib.DB;
using MjWpfForms;
using MjWpfControls;
using System.Collections.Generic;
using DevExpress.Xpf.Core;
using System;
using DevExpress.XtraReports.UI;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Bars;

namespace J3Main
{
    public partial class ProductIOReportUC : MdiChildCommon
    {
        /// <summary>The makemode column: 0 normal production, 1 reverse production (its column comment).</summary>
        enum MakeMode { Make = 0, Return = 1 }

        #region [부분: 쿼리 ==> GetInOutQtySQL_Datatable]
        /// <summary>
        /// Reads the filter controls and appends each branch's SELECT, FROM and WHERE text to sSQl
        /// in a fixed order. It copies the finished text into sReturnSql and returns the DataTable
        /// produced by GVar.Db.GetDataTable. Because filters are appended as plain text at the end
        /// of the string, every condition attaches to whichever SELECT the string currently ends
        /// with. A new branch must therefore write its full WHERE clause before the next " UNION
        /// ALL" is added, and any condition added after a branch closes lands only on that last
        /// branch.
        /// </summary>
        private DataTable GetInOutQtySQL_Datatable(ref string sReturnSql)
        {
            // The whole statement is one string grown by concatenation; nothing is parameterised,
            // so every value that reaches it is pasted in as literal SQL text.
            string sSQl = string.Empty;
            // The shared field is cleared at the start, so no table from an earlier run stays
            // referenced; this method returns the new table and does not store it in the field
            // itself.
            this.GetInOutQtySQL_Dt = null;

            #region [거래처보기 SQL: sSQL1]
            // sSQL1 holds the customer display column. It is reused as cust_remarks in the slip
            // branches and as the first argument of the CONCAT labels in the set and bundle
            // branches.
            string sSQL1 = string.Empty;
            // bool.Parse accepts only "True" or "False", ignoring case, so any other stored text
            // throws FormatException before any SQL is built; the default argument passed to
            // GetValue is false.ToString(), which is "False".
            if (bool.Parse(GMod.GetUserConfig("CustomersFindWindow", 1).GetValue("거래처검색_상호명보기", false.ToString())))
            {
                // When the setting parses to true, rows show the customer's comp_name column;
                // otherwise the else branch selects comp_alias.
                sSQL1 = sSQL1 + "c.comp_name";
            }
            else
            {
                sSQL1 = sSQL1 + "c.comp_alias";
            }
            #endregion

            // Doubles every backslash and every single quote so the remark text can be placed
            // inside the single-quoted LIKE literals below; for example a\b's becomes a\\b''s.
            // Percent and underscore are left as typed, so they still act as LIKE wildcards. A
            // null Text is treated as empty.
            string sRemarks = (txtRemarks.Text ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");
            // The product name gets the same escaping. It is compared with LIKE without added
            // percent signs, so it matches a whole product name unless the user typed % or _
            // themselves.
            string sProductName = (fbProduct.Text ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");

            // isChecked is reused for every checkbox test below. Each test is GetValueOrDefault()
            // & HasValue, which is true only when the box is checked, so a null (indeterminate)
            // state counts as unchecked.
            bool? isChecked;
            // cmbInOutView index 1 builds only this receipt half and index 2 only the issue half
            // further down; index 0 builds both and puts a UNION ALL between them. Any other index
            // also passes both tests, but no UNION ALL is placed between the halves.
            if (cmbInOutView.SelectedIndex != 2)
            //매입
            {
                #region [매입]
                // First receipt branch: ordinary purchase lines from buy_m and buy_d, with in_qty
                // taken from the line qty and out_qty fixed at 0.0. When the receipt half is
                // present, this column list fixes the result names for the whole UNION ALL. Every
                // later SELECT must give the same number of columns in the same positions,
                // whatever aliases it uses.
                sSQl = sSQl + " SELECT s.pcode AS keycode, s.scode, s.qty as in_qty, 0.0 as out_qty, m.dealdate";
                // chkNoBuyVat decides whether purchase prices leave out VAT; the same box is read
                // again for the set-component branch.
                isChecked = chkNoBuyVat.IsChecked;
                if (isChecked.GetValueOrDefault() == true & isChecked.HasValue == true)
                {
                    // The price is the net unit price: tot_amt 11000, vat 1000 and qty 10 give
                    // (11000 - 1000) / 10 = 1000. A cost_amt of -1 means no stored cost, and the
                    // same net unit price is used in its place; any other cost_amt is returned as
                    // stored, without dividing by qty. A zero qty would make the division NULL in
                    // MySQL, which IFNULL turns into 0.
                    sSQl = sSQl + ", IFNULL((s.tot_amt - s.vat) / s.qty , 0) as price, IFNULL(IF(s.cost_amt = -1, (s.tot_amt - s.vat) / s.qty, s.cost_amt), 0) AS cost_amt";
                }
                else
                {
                    // Gross variant: the same line gives 11000 / 10 = 1100 as both the price and
                    // the -1 fallback cost.
                    sSQl = sSQl + ", IFNULL(s.tot_amt / s.qty, 0) as price, IFNULL(IF(s.cost_amt = -1, s.tot_amt / s.qty, s.cost_amt), 0) AS cost_amt";
                }
                // The constant columns tag where the row came from: inoutDiv 0 marks a receipt and
                // sect 1 a slip line. slip_type, midx and seq let a row be traced back to its
                // purchase line.
                sSQl = sSQl + ", s.remarks, " + sSQL1 + " AS cust_remarks, 0 AS inoutDiv, s.data_created, s.data_updated,  1 AS sect , s.slip_type, s.midx, s.`seq`";
                // ccode is the purchase header's customer code; it is passed through and not used
                // as a filter in this SELECT list.
                sSQl = sSQl + ", m.ccode";
                sSQl = sSQl + " , s.data_creator, s.data_updater";
                // ocode comes from the purchase header, not from the line.
                sSQl = sSQl + " , m.ocode AS ocode";
                // loadplace comes from the product_loadplace LEFT JOIN at the end of the FROM
                // clause and is NULL when no location row exists.
                sSQl = sSQl + " , pl.loadplace";

                // Each add-on flag adds exactly one column. The same flags are tested in the same
                // order in every branch, which keeps the column count equal across the UNION ALL.
                // A branch with no real data for a column supplies a constant such as 0 or '' in
                // its place.
                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    sSQl = sSQl + ", s.box_price";
                }
                if (GVar.ConfigDB.AddonExpriation)
                {
                    // CONCAT(IFNULL(x, ''), '') turns a NULL expiration date into an empty string
                    // and makes the column text; the lot code column below uses the same pattern.
                    sSQl = sSQl + ", CONCAT(IFNULL(s.expriation_date, ''), '') AS expriation_date_bigo";
                }
                if (GVar.ConfigDB.AddonLotManage)
                {
                    sSQl = sSQl + ", CONCAT(IFNULL(s.lot_code, ''), '') AS lot_code_bigo";
                }
                // IFNULL gives 0 when the customer or the purchase line has no employee code, so
                // both columns are always numeric.
                sSQl = sSQl + " , IFNULL(c.charge_code, 0) AS cust_charge_code, IFNULL(s.charge_code, 0) AS charge_code";
                if (GVar.ConfigDB.AddonWeblink)
                {
                    sSQl = sSQl + ", s.fish_qty";
                }
                // inoutDiv_temp is 0 in every receipt branch; the issue branches compute it from
                // the sign of their quantity.
                sSQl = sSQl + ", 0 AS inoutDiv_temp";
                // pnorm is read from the purchase line itself; the move, adjustment and production
                // branches take it from product_m instead.
                sSQl = sSQl + ", s.pnorm";

                // Receipt rows fill officeNameIn and leave officeNameOut empty; officeName repeats
                // the header's office name so the grid has one office column that is always
                // filled.
                sSQl = sSQl + ", o.comp_name AS officeNameIn, '' AS officeNameOut, o.comp_name As officeName";

                // The FROM clause uses nested parentheses, as in ((A JOIN B) JOIN C). Each
                // condition below opens one "(" here, and the same condition appends the matching
                // ")" after its join further down. The counts of opening and closing parentheses
                // must stay equal, so adding or removing a join means changing both places under
                // the same condition.
                sSQl = sSQl + " FROM ";
                // The office-director add-on adds a join, so it needs its own opening parenthesis
                // here.
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    sSQl = sSQl + "(";
                }
                // Category combos at index 0 mean no filter; only a real selection adds a join and
                // therefore a parenthesis.
                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    sSQl = sSQl + "(";
                }
                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    sSQl = sSQl + "(";
                }
                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    sSQl = sSQl + "(";
                }
                // The product category join is skipped whenever a product name is typed, so its
                // parenthesis is skipped under the same condition.
                if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                {
                    sSQl = sSQl + "(";
                }
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    sSQl = sSQl + "(";
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    sSQl = sSQl + "(";
                }
                // int.Parse runs whenever Code is not the empty string, so Code must then hold an
                // integer; a null or non-numeric Code throws before any SQL is sent. This "("
                // pairs with the ")" closing the product restriction join.
                if ((fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0) || (fbProduct.Text != string.Empty))
                {
                    sSQl = sSQl + "(";
                }
                // This "(" plus the four at the start of the next fragment are fixed. They are
                // closed by the ")" after the buy_d, product_m, customers, offices and
                // product_loadplace joins.
                sSQl = sSQl + "(";
                // buy_m is the purchase header and buy_d the purchase line table joined to it.
                sSQl = sSQl + " ((((buy_m AS m";
                // Header and lines join on midx, so each purchase line becomes one row that
                // carries its header's date, customer and office.
                sSQl = sSQl + " INNER JOIN buy_d AS s on (m.midx = s.midx)";

                sSQl = sSQl + ")";
                // p.set_yn = 0 keeps only lines whose product is not a set; lines with any other
                // set_yn are left out of this branch.
                sSQl = sSQl + " INNER JOIN product_m AS p on (s.pcode = p.code AND p.set_yn = 0)";


                sSQl = sSQl + ")";
                // INNER JOIN: a purchase whose customer code has no customers row is not listed.
                sSQl = sSQl + " INNER JOIN customers AS c on (m.ccode = c.code)";
                sSQl = sSQl + ")";
                // offices supplies the office name used in the three office columns.
                sSQl = sSQl + " INNER JOIN offices AS o ON (m.ocode = o.code)";
                sSQl = sSQl + ")";
                // With the office-director add-on, only headers whose office is listed as a
                // sub_ocode under the logged-in user's office in office_x_office are kept. A user
                // office with no such rows sees no purchases.
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    // The login office code is pasted in as a number, and the trailing ")" closes
                    // the "(" opened for this add-on.
                    sSQl = sSQl + " INNER JOIN office_x_office ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                    sSQl = sSQl + ")";
                }

                // The category tables are joined only for a real selection. The WHERE condition on
                // c.cust_cate_code below does the actual filtering; the join mainly keeps the
                // parenthesis count consistent.
                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    sSQl = sSQl + " INNER JOIN customer_category as cc on (c.cust_cate_code = cc.code)";
                    sSQl = sSQl + ")";
                }

                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    sSQl = sSQl + " INNER JOIN customer_category2 as cc2 on (c.cust_cate2_code = cc2.code)";
                    sSQl = sSQl + ")";
                }

                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    sSQl = sSQl + " INNER JOIN customer_category3 as cc3 on (c.cust_cate3_code = cc3.code)";
                    sSQl = sSQl + ")";
                }

                // pc is joined only when no product name is typed, the same condition under which
                // the pc.code2 prefix filter can be added.
                if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                {
                    sSQl = sSQl + " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                    sSQl = sSQl + ")";
                }

                // The product group combos filter by product_category2 and product_category3 codes
                // with an exact match.
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    sSQl = sSQl + " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                    sSQl = sSQl + ")";
                }

                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    sSQl = sSQl + " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                    sSQl = sSQl + ")";
                }

                // A multi-selection in ResultMutiCode takes precedence over both the single Code
                // and the typed name; an empty or null value falls through to them.
                if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                {
                    // A positive numeric Code selects by product code. Code "0" or empty falls
                    // through to the typed name.
                    if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    {
                        // Subquery j1 lists the chosen product code plus every child_pcode in
                        // product_set whose parent_pcode is that code, grouped so each code
                        // appears once. Joining s.pcode to it keeps lines for the product and its
                        // components. Example: code 100 with set children 201 and 202 gives j1 =
                        // {100, 201, 202}.
                        sSQl = sSQl + " INNER JOIN ( SELECT a.pcode FROM(";
                        sSQl = sSQl + " SELECT a.code AS pcode FROM product_m AS a";
                        sSQl = sSQl + " WHERE";
                        sSQl = sSQl + " a.code = " + fbProduct.Code;
                        sSQl = sSQl + " UNION ALL";
                        sSQl = sSQl + " SELECT a.child_pcode AS pcode FROM product_set AS a";
                        sSQl = sSQl + " INNER JOIN";
                        sSQl = sSQl + " (SELECT a.code FROM product_m AS a";
                        sSQl = sSQl + " WHERE";
                        sSQl = sSQl + " a.code = " + fbProduct.Code;
                        sSQl = sSQl + " GROUP BY a.code";
                        sSQl = sSQl + " ) AS b ON a.parent_pcode = b.code) AS a";
                        sSQl = sSQl + " GROUP BY a.pcode";
                        sSQl = sSQl + ") AS j1";
                        // The ")" after the ON closes the parenthesis opened for the product
                        // filter.
                        sSQl = sSQl + " ON s.pcode = j1.pcode )";
                    }
                    else if (fbProduct.Text != string.Empty)
                    {
                        // The same expansion is keyed by name. Because the LIKE has no added
                        // wildcards, only products whose name equals the typed text match, unless
                        // % or _ was typed. A set matched by name brings its children along.
                        sSQl = sSQl + " INNER JOIN ( SELECT a.pcode FROM(";
                        sSQl = sSQl + " SELECT a.code AS pcode FROM product_m AS a";
                        sSQl = sSQl + " WHERE";
                        sSQl = sSQl + " a.name LIKE '" + sProductName + "'";
                        sSQl = sSQl + " UNION ALL";
                        sSQl = sSQl + " SELECT a.child_pcode AS pcode FROM product_set AS a";
                        sSQl = sSQl + " INNER JOIN";
                        sSQl = sSQl + " (SELECT a.code FROM product_m AS a";
                        sSQl = sSQl + " WHERE";
                        sSQl = sSQl + " a.name LIKE '" + sProductName + "'";
                        sSQl = sSQl + " GROUP BY a.code";
                        sSQl = sSQl + " ) AS b ON a.parent_pcode = b.code) AS a";
                        sSQl = sSQl + " GROUP BY a.pcode";
                        sSQl = sSQl + ") AS j1";
                        sSQl = sSQl + " ON s.pcode = j1.pcode )";
                    }
                }
                else
                {
                    // ResultMutiCode is pasted straight after "a.code", so it must be a complete
                    // predicate tail with its own operator, for example an IN list. The same text
                    // is used for both the product lookup and the parent lookup.
                    sSQl = sSQl + " INNER JOIN  ( SELECT a.pcode FROM(";
                    sSQl = sSQl + " SELECT a.code AS pcode FROM product_m AS a";
                    sSQl = sSQl + " WHERE";
                    // Two spaces between a.code and the inserted text make no difference to the
                    // SQL.
                    sSQl = sSQl + string.Format(" a.code  {0}", fbProduct.ResultMutiCode);
                    sSQl = sSQl + " UNION ALL";
                    sSQl = sSQl + " SELECT a.child_pcode AS pcode FROM product_set AS a";
                    sSQl = sSQl + " INNER JOIN";
                    sSQl = sSQl + " (SELECT a.code FROM product_m AS a";
                    sSQl = sSQl + " WHERE";
                    sSQl = sSQl + string.Format(" a.code  {0}", fbProduct.ResultMutiCode);
                    sSQl = sSQl + " GROUP BY a.code";
                    sSQl = sSQl + " ) AS b ON a.parent_pcode = b.code) AS a";
                    sSQl = sSQl + " GROUP BY a.pcode";
                    sSQl = sSQl + ") AS j1 ";
                    // This close is appended unconditionally in this branch, whereas the matching
                    // "(" above depends on Code or Text.
                    sSQl = sSQl + " ON s.pcode = j1.pcode )";
                }

                // LEFT JOIN keeps lines that have no location row; loadplace is matched on header
                // office, line storehouse and line product together.
                sSQl = sSQl + " LEFT JOIN product_loadplace AS pl ON (pl.ocode = m.ocode AND pl.scode = s.scode AND pl.pcode = s.pcode)";
                // Closes the outermost fixed parenthesis opened before the header table.
                sSQl = sSQl + ")";
                // Term filter: dtpDate.Text1 and Text2 are formatted as yyyy-MM-dd, and BETWEEN
                // includes both end dates.
                isChecked = chkTerm.IsChecked;
                if (isChecked.GetValueOrDefault() == true & isChecked.HasValue == true)
                {
                    // The dates are compared with the header's dealdate.
                    sSQl = sSQl + string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                }
                else
                {
                    // Without a term, "WHERE 1 = 1" is emitted so every filter that follows can
                    // begin with AND.
                    sSQl = sSQl + " WHERE 1 = 1 ";
                }

                // A customer multi-selection replaces the single customer code. When neither is
                // set, no customer condition is added and purchases from every customer are
                // listed.
                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                {
                    // The single customer code is inserted as a bare number.
                    if (fbCustomersBuy.Code != "" && fbCustomersBuy.Code != null)
                    {
                        sSQl = sSQl + string.Format(" and m.ccode = {0}", fbCustomersBuy.Code);
                    }
                }
                else
                {
                    // As with products, the multi-selection text must bring its own operator,
                    // because it is placed directly after m.ccode.
                    sSQl = sSQl + string.Format(" and m.ccode {0}", fbCustomersBuy.ResultMutiCode);
                }


                // The selected category value is inserted unquoted, so it has to be a numeric
                // code.
                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    sSQl = sSQl + " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue?.ToString();
                }

                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    sSQl = sSQl + " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue?.ToString();
                }

                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    sSQl = sSQl + " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue?.ToString();
                }


                // Office and storehouse use the header office and the line storehouse; index 0 in
                // either combo means all.
                if (cmbOffice.SelectedIndex > 0)
                {
                    sSQl = sSQl + " AND m.ocode = " + cmbOffice.SelectedValue?.ToString();
                }

                // Purchase lines carry their own storehouse scode, which is the column this filter
                // tests.
                if (cmbStoreHouses.SelectedIndex > 0)
                {
                    sSQl = sSQl + " AND s.scode = " + cmbStoreHouses.SelectedValue?.ToString();
                }

                // The category prefix filter applies only when no product is chosen by
                // multi-selection, code or name.
                if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                {
                    // int.Parse is reached only when Code is non-empty, so an empty Code skips
                    // straight to the name test.
                    if (fbProduct.Code == string.Empty || int.Parse(fbProduct.Code) == 0)
                    {
                        if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                        {
                            // Prefix match on pc.code2 that also takes sub-categories; for example
                            // '01' matches '0101' and '0102'.
                            sSQl = sSQl + " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                        }
                    }
                }

                // Group filters are exact matches on the joined category tables' own code column.
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    sSQl = sSQl + " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
                }

                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    sSQl = sSQl + " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
                }

                // Zero-quantity purchase lines are dropped.
                sSQl = sSQl + " AND  s.qty <> 0";
                #region [비고검색 => 매입]
                // Substring match anywhere in the line remarks, using the escaped text.
                if (!string.IsNullOrEmpty(txtRemarks.Text))
                {
                    sSQl = sSQl + " AND s.remarks LIKE '%" + sRemarks + "%'";
                }
                #endregion
                #region [담당자 검색]
                // CmbUserType index 0 filters on the customer's charge_code and index 1 on
                // charge_code2; any other index ignores the chosen employee. The employee code
                // goes in as a bare number.
                if (CmbUserType.SelectedIndex == 0)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        sSQl = sSQl + string.Format(" AND c.charge_code = {0}", fbEmployees.Code);
                    }
                }
                else if (CmbUserType.SelectedIndex == 1)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        sSQl = sSQl + string.Format(" AND c.charge_code2 = {0}", fbEmployees.Code);
                    }
                }
                #endregion

                // Second receipt branch: purchased set components from buy_d_set, matched to their
                // purchase line on midx and seq. keycode is the component's pcode, while the money
                // columns still come from the parent purchase line.
                sSQl = sSQl + " UNION ALL";
                // in_qty is the component quantity, not the parent line quantity.
                sSQl = sSQl + " SELECT ds.pcode AS keycode, s.scode, ds.qty AS in_qty, 0.0 AS out_qty, m.dealdate";

                // The same VAT checkbox as the plain purchase branch decides net or gross prices
                // here.
                isChecked = chkNoBuyVat.IsChecked;
                if (isChecked.GetValueOrDefault() == true & isChecked.HasValue == true)
                {
                    // The price divides the parent line total, net of VAT, by the component
                    // quantity; tot_amt 12000, vat 0 and ds.qty 4 give 3000. The -1 cost fallback
                    // uses the same figure, and any other stored cost_amt is returned unchanged.
                    sSQl = sSQl + ", IFNULL((s.tot_amt - s.vat) / ds.qty , 0) as price, IFNULL(IF(s.cost_amt = -1, (s.tot_amt - s.vat) / ds.qty, s.cost_amt), 0) AS cost_amt";
                }
                else
                {
                    // Gross variant of the same per-component division.
                    sSQl = sSQl + ", IFNULL(s.tot_amt / ds.qty, 0) as price, IFNULL(IF(s.cost_amt = -1, s.tot_amt / ds.qty, s.cost_amt), 0) AS cost_amt";
                }
                // remarks come from the parent purchase line because components have no remarks
                // column of their own here.
                sSQl = sSQl + ", s.remarks,  ";

                // The customer column is built from the parent line product's set_yn. For 0 it
                // shows only the customer name; 1 and 2 add the line's product name and line
                // quantity after a fixed label. Any set_yn outside 0 to 2 gives NULL, because the
                // CASE has no ELSE.
                sSQl = sSQl + " CASE p.set_yn ";
                sSQl = sSQl + " WHEN 0 THEN CONCAT( " + sSQL1 + " )";
                // For set_yn 1, the CONCAT joins the customer name, a fixed label, the parent line
                // pname and its qty in parentheses.
                sSQl = sSQl + " WHEN 1 THEN CONCAT( " + sSQL1 + ", ' / 세트: ', s.pname, ' (', s.qty, ')')";
                // For set_yn 2, boru_x_box_yn picks one of two labels; a value other than 0 or 1
                // leaves the inner CASE NULL, and CONCAT with NULL is NULL.
                sSQl = sSQl + " WHEN 2 THEN";
                sSQl = sSQl + "     CASE  p.boru_x_box_yn";
                sSQl = sSQl + "         WHEN 0 THEN CONCAT( " + sSQL1 + ", ' / 볼: ', s.pname, ' (', s.qty, ')')";
                sSQl = sSQl + "         WHEN 1 THEN CONCAT( " + sSQL1 + ", ' / 박스: ', s.pname, ' (', s.qty, ')') ";
                sSQl = sSQl + "         END  ";
                // The CASE result takes the cust_remarks position, matching the first SELECT.
                sSQl = sSQl + " END AS cust_remarks, ";
                // The component row keeps inoutDiv 0 and sect 1 like an ordinary purchase line,
                // with midx and seq from the parent line.
                sSQl = sSQl + " 0 As inoutDiv, s.data_created, s.data_updated, 1 AS sect,  s.slip_type, s.midx, s.`seq`";
                sSQl = sSQl + ", m.ccode";
                sSQl = sSQl + " , s.data_creator, s.data_updater";
                sSQl = sSQl + " , m.ocode AS ocode";
                // loadplace is looked up for the parent line's product, not the component.
                sSQl = sSQl + " , pl.loadplace";
                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    sSQl = sSQl + ", s.box_price";
                }
                if (GVar.ConfigDB.AddonExpriation)
                {
                    sSQl = sSQl + ", CONCAT(IFNULL(s.expriation_date, ''), '') AS expriation_date_bigo";
                }
                if (GVar.ConfigDB.AddonLotManage)
                {
                    sSQl = sSQl + ", CONCAT(IFNULL(s.lot_code, ''), '') AS lot_code_bigo";
                }
                sSQl = sSQl + " , IFNULL(c.charge_code, 0) AS cust_charge_code, IFNULL(s.charge_code, 0) AS charge_code";
                if (GVar.ConfigDB.AddonWeblink)
                {
                    sSQl = sSQl + ", s.fish_qty";
                }
                sSQl = sSQl + ", 0 AS inoutDiv_temp";
                sSQl = sSQl + ", s.pnorm";

                // The office columns are filled the same way as in the plain purchase branch.
                sSQl = sSQl + ", o.comp_name AS officeNameIn, '' AS officeNameOut, o.comp_name As officeName";

                // Five fixed parentheses open here and one more follows. These six close after
                // buy_d, buy_d_set, product_m, customers, offices and product_loadplace.
                sSQl = sSQl + " FROM (((((";


                // This sixth fixed "(" is the one closed after the product_loadplace LEFT JOIN.
                sSQl = sSQl + "(";
                // The optional parentheses come after the fixed ones here, the reverse of the
                // plain purchase branch; only their count has to match.
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    sSQl = sSQl + "(";
                }

                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    sSQl = sSQl + "(";
                }
                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    sSQl = sSQl + "(";
                }
                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    sSQl = sSQl + "(";
                }
                if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                {
                    sSQl = sSQl + "(";
                }
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    sSQl = sSQl + "(";
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    sSQl = sSQl + "(";
                }
                // Opens the parenthesis closed by the component product restriction join; Code
                // must parse as an integer whenever it is non-empty.
                if ((fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0) || (fbProduct.Text != string.Empty))
                {
                    sSQl = sSQl + "(";
                }

                // Each join fragment below ends with one extra ")" that closes one of the fixed
                // parentheses.
                sSQl = sSQl + " buy_m AS m";
                // Header and lines join on midx exactly as in the plain purchase branch.
                sSQl = sSQl + " INNER JOIN buy_d AS s on (m.midx = s.midx))";
                // Components are matched on both midx and seq, so each purchase line expands to
                // one row per component.
                sSQl = sSQl + " INNER JOIN buy_d_set as ds on (s.midx = ds.midx AND s.seq = ds.seq))";
                // product_m is joined on the parent line's pcode with no set_yn filter, so set
                // lines do appear here; the component product itself is not joined to product_m.
                sSQl = sSQl + " INNER JOIN product_m as p on (s.pcode = p.code))";
                // INNER JOIN on customers: purchases whose customer code is missing are dropped,
                // as in the first branch.
                sSQl = sSQl + " INNER JOIN customers as c on (m.ccode = c.code))";
                // offices gives the header office name for the office columns.
                sSQl = sSQl + " INNER JOIN offices AS o ON (m.ocode = o.code))";
                // Here the office-director join and its closing ")" sit in one fragment, ending in
                // "))".
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    // Same sub-office rule as the plain purchase branch: only sub-offices of the
                    // login office pass.
                    sSQl = sSQl + " INNER JOIN office_x_office ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
                }

                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    sSQl = sSQl + " INNER JOIN customer_category as cc on (c.cust_cate_code = cc.code)";
                    sSQl = sSQl + ")";
                }

                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    sSQl = sSQl + " INNER JOIN customer_category2 as cc2 on (c.cust_cate2_code = cc2.code)";
                    sSQl = sSQl + ")";
                }

                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    sSQl = sSQl + " INNER JOIN customer_category3 as cc3 on (c.cust_cate3_code = cc3.code)";
                    sSQl = sSQl + ")";
                }

                if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                {
                    sSQl = sSQl + " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                    sSQl = sSQl + ")";
                }

                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    sSQl = sSQl + " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                    sSQl = sSQl + ")";
                }

                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    sSQl = sSQl + " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                    sSQl = sSQl + ")";
                }

                // Product restriction for components: the same three ways of choosing a product as
                // above.
                if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                {
                    if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    {
                        // Alias j2 is joined on ds.pcode, so choosing a component product finds it
                        // even when it was bought as part of a set.
                        sSQl = sSQl + " INNER JOIN (SELECT a.pcode FROM(";
                        sSQl = sSQl + " SELECT a.code AS pcode FROM product_m AS a";
                        sSQl = sSQl + " WHERE";
                        sSQl = sSQl + " a.code = " + fbProduct.Code;
                        sSQl = sSQl + " UNION ALL";
                        sSQl = sSQl + " SELECT a.child_pcode AS pcode FROM product_set AS a";
                        sSQl = sSQl + " INNER JOIN";
                        sSQl = sSQl + " (SELECT a.code FROM product_m AS a";
                        sSQl = sSQl + " WHERE";
                        sSQl = sSQl + " a.code = " + fbProduct.Code;
                        sSQl = sSQl + " GROUP BY a.code";
                        sSQl = sSQl + " ) AS b ON a.parent_pcode = b.code) AS a";
                        sSQl = sSQl + " GROUP BY a.pcode";
                        sSQl = sSQl + ") AS j2 ";
                        // The ")" closes the parenthesis opened for the product filter.
                        sSQl = sSQl + " ON ds.pcode = j2.pcode )";
                    }
                    else if (fbProduct.Text != string.Empty)
                    {
                        sSQl = sSQl + " INNER JOIN ( SELECT a.pcode FROM(";
                        sSQl = sSQl + " SELECT a.code AS pcode FROM product_m AS a";
                        sSQl = sSQl + " WHERE";
                        sSQl = sSQl + " a.name LIKE '" + sProductName + "'";
                        sSQl = sSQl + " UNION ALL";
                        sSQl = sSQl + " SELECT a.child_pcode AS pcode FROM product_set AS a";
                        sSQl = sSQl + " INNER JOIN";
                        sSQl = sSQl + " (SELECT a.code FROM product_m AS a";
                        sSQl = sSQl + " WHERE";
                        sSQl = sSQl + " a.name LIKE '" + sProductName + "'";
                        sSQl = sSQl + " GROUP BY a.code";
                        sSQl = sSQl + " ) AS b ON a.parent_pcode = b.code) AS a";
                        sSQl = sSQl + " GROUP BY a.pcode";
                        sSQl = sSQl + ") AS j2 ";
                        sSQl = sSQl + " ON ds.pcode = j2.pcode )";
                    }
                }
                else
                {
                    // Multi-selection variant; the pasted text must again carry its own operator.
                    sSQl = sSQl + " INNER JOIN  ( SELECT a.pcode FROM (";
                    sSQl = sSQl + " SELECT a.code AS pcode FROM product_m AS a";
                    sSQl = sSQl + " WHERE";
                    sSQl = sSQl + string.Format(" a.code  {0}", fbProduct.ResultMutiCode);
                    sSQl = sSQl + " UNION ALL";
                    sSQl = sSQl + " SELECT a.child_pcode AS pcode FROM product_set AS a";
                    sSQl = sSQl + " INNER JOIN";
                    sSQl = sSQl + " (SELECT a.code FROM product_m AS a";
                    sSQl = sSQl + " WHERE";
                    sSQl = sSQl + string.Format(" a.code  {0}", fbProduct.ResultMutiCode);
                    sSQl = sSQl + " GROUP BY a.code";
                    sSQl = sSQl + " ) AS b ON a.parent_pcode = b.code) AS a";
                    sSQl = sSQl + " GROUP BY a.pcode";
                    sSQl = sSQl + ") as j2";
                    // Joined on the component pcode, like the single-code case.
                    sSQl = sSQl + " ON ds.pcode = j2.pcode )";
                }

                // Location join on the parent line's office, storehouse and product.
                sSQl = sSQl + " LEFT JOIN product_loadplace AS pl ON (pl.ocode = m.ocode AND pl.scode = s.scode AND pl.pcode = s.pcode)";


                // Closes the last of the six fixed parentheses.
                sSQl = sSQl + ")";
                // Term filter on the header date, as in the first branch.
                isChecked = chkTerm.IsChecked;
                if (isChecked.GetValueOrDefault() == true & isChecked.HasValue == true)
                {
                    sSQl = sSQl + string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                }
                else
                {
                    sSQl = sSQl + " WHERE 1 = 1 ";
                }
                // Customer filter identical to the plain purchase branch, on the header's ccode.
                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                {
                    if (fbCustomersBuy.Code != "" && fbCustomersBuy.Code != null)
                    {
                        sSQl = sSQl + string.Format(" and m.ccode = {0}", fbCustomersBuy.Code);
                    }
                }
                else
                {
                    sSQl = sSQl + string.Format(" and m.ccode {0}", fbCustomersBuy.ResultMutiCode);
                }


                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    sSQl = sSQl + " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue?.ToString();
                }

                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    sSQl = sSQl + " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue?.ToString();
                }

                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    sSQl = sSQl + " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue?.ToString();
                }


                // Header office and line storehouse filters, as in the plain purchase branch.
                if (cmbOffice.SelectedIndex > 0)
                {
                    sSQl = sSQl + " AND m.ocode = " + cmbOffice.SelectedValue?.ToString();
                }

                if (cmbStoreHouses.SelectedIndex > 0)
                {
                    sSQl = sSQl + " AND s.scode = " + cmbStoreHouses.SelectedValue?.ToString();
                }

                if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                {
                    if (fbProduct.Code == string.Empty || int.Parse(fbProduct.Code) == 0)
                    {
                        if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                        {
                            sSQl = sSQl + " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                        }
                    }
                }

                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    sSQl = sSQl + " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
                }

                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    sSQl = sSQl + " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
                }

                // Filters on the parent line's quantity, not the component's; a zero component qty
                // is not excluded here.
                sSQl = sSQl + " AND  s.qty <> 0";
                #region [비고검색 => 매입]
                // Remarks search on the parent line's remarks.
                if (!string.IsNullOrEmpty(txtRemarks.Text))
                {
                    sSQl = sSQl + " AND s.remarks LIKE '%" + sRemarks + "%'";
                }
                #endregion
                #region [담당자 검색]
                if (CmbUserType.SelectedIndex == 0)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        sSQl = sSQl + string.Format(" AND c.charge_code = {0}", fbEmployees.Code);
                    }
                }
                else if (CmbUserType.SelectedIndex == 1)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        sSQl = sSQl + string.Format(" AND c.charge_code2 = {0}", fbEmployees.Code);
                    }
                }
                #endregion

                #region [창고 이동]

                // Moves and stock adjustments carry no customer, so they are added only when the
                // customer picker's Code is exactly the empty string. A null Code skips them as
                // well.
                if (fbCustomersBuy.Code == string.Empty)
                {
                    sSQl = sSQl + " UNION ALL";
                    // Storehouse move receipt: the destination storehouse scode_i becomes scode,
                    // and the moved quantity counts as in_qty.
                    sSQl = sSQl + " SELECT s.pcode AS keycode, s.scode_i AS scode, s.qty AS in_qty, 0 AS out_qty, s.dealdate, ";

                    // The price is read from the stock_move column whose name is held in
                    // m_sCalcCol_Stock; that text is inserted unquoted as a column name.
                    sSQl = sSQl + " s." + m_sCalcCol_Stock + " AS price, ";
                    // cost_amt repeats the same column, so price and cost are equal for moves.
                    sSQl = sSQl + " s." + m_sCalcCol_Stock + " AS cost_amt, ";
                    sSQl = sSQl + " s.remarks, ";

                    // With the JejoPro add-on, movetype 0 gets the plain move label and any other
                    // value gets the variant label. Both labels name the receiving storehouse sh2
                    // first and the sending storehouse sh in parentheses.
                    if (GVar.ConfigDB.AddonJejoPro)
                    {
                        // CONCAT returns NULL if either storehouse name is NULL; both storehouses
                        // are INNER JOINed, so each row has a matching storehouse record.
                        sSQl = sSQl + " CASE s.movetype WHEN 0 THEN concat(concat('창고이동入 ', sh2.name, '入 (',sh.name),'出)') ELSE concat(concat('창고이동入[생산불출] ', sh2.name, '入 (',sh.name),'出)') END as cust_remarks, ";
                    }
                    else
                    {
                        // Without the add-on, every move gets the plain label regardless of
                        // movetype.
                        sSQl = sSQl + " concat(concat('창고이동入 ', sh2.name, '入 (',sh.name),'出)') as cust_remarks , ";
                    }

                    // sect 2 marks moves. midx carries the move's nidx with seq 0, and ccode is 0
                    // because moves have no customer.
                    sSQl = sSQl + " 0 As inoutDiv, s.data_created, s.data_updated, 2 AS sect, 0 AS slip_type, s.nidx AS midx, 0 AS `seq`"; sSQl = sSQl + ", 0 AS ccode";
                    sSQl = sSQl + " , s.data_creator, s.data_updater";
                    // ocode is the constant 1 rather than a move office. The real offices are
                    // shown through o_in and o_out.
                    sSQl = sSQl + " , 1 AS ocode";
                    // loadplace comes from the LEFT JOIN on product_loadplace at the end of this
                    // FROM clause.
                    sSQl = sSQl + " , pl.loadplace";

                    if (GVar.ConfigDB.AddonBoxPrice)
                    {
                        sSQl = sSQl + ",0 AS box_price";
                    }
                    if (GVar.ConfigDB.AddonExpriation)
                    {
                        sSQl = sSQl + ", '' AS expriation_date_bigo";
                    }
                    if (GVar.ConfigDB.AddonLotManage)
                    {
                        sSQl = sSQl + ", '' AS lot_code_bigo";
                    }
                    // Moves have no customer or line employee, so both employee columns are 0.
                    sSQl = sSQl + " , 0 AS cust_charge_code, 0 as charge_code";
                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        sSQl = sSQl + ", 0 AS fish_qty";
                    }
                    sSQl = sSQl + ", 0 AS inoutDiv_temp";
                    // pnorm comes from product_m because stock_move supplies no norm column here.
                    sSQl = sSQl + ", p.norm as pnorm";


                    // officeNameIn is the receiving office, officeNameOut the sending office, and
                    // officeName repeats the receiving one.
                    sSQl = sSQl + ", o_in.comp_name AS officeNameIn, o_out.comp_name AS officeNameOut, o_in.comp_name As officeName";

                    // Six fixed parentheses open in these two fragments. They close after
                    // product_m, sh, o_in, o_out, sh2 and product_loadplace.
                    sSQl = sSQl + " FROM ((((";
                    // No customer-category or office-director parentheses appear in this branch
                    // because those joins are not part of it.
                    sSQl = sSQl + "((";


                    // Optional parentheses for the product category joins and the product
                    // restriction, matched by the ")" those joins append.
                    if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                    {
                        sSQl = sSQl + "(";
                    }
                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sSQl = sSQl + "(";
                    }
                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sSQl = sSQl + "(";
                    }
                    // Code must parse as an integer whenever it is non-empty.
                    if ((fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0) || (fbProduct.Text != string.Empty))
                    {
                        sSQl = sSQl + "(";
                    }

                    // stock_move rows are the base; each row is one move of one product.
                    sSQl = sSQl + " stock_move as s";
                    // Only products that are not sets are listed.
                    sSQl = sSQl + " INNER JOIN product_m as p on (s.pcode = p.code AND p.set_yn = 0)";

                    sSQl = sSQl + ")";
                    // sh is the sending storehouse, joined on scode_o.
                    sSQl = sSQl + " INNER JOIN storehouses as sh on (s.scode_o = sh.code)";
                    sSQl = sSQl + ")";
                    // o_in is the receiving office joined on ocode_i.
                    sSQl = sSQl + " INNER JOIN offices AS o_in ON (s.ocode_i = o_in.code)";
                    sSQl = sSQl + ")";
                    // o_out is the sending office joined on ocode_o; both office joins are INNER,
                    // so a move with an unknown office code is dropped.
                    sSQl = sSQl + " INNER JOIN offices AS o_out ON (s.ocode_o = o_out.code)";
                    sSQl = sSQl + ")";

                    if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                        sSQl = sSQl + ")";
                    }

                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                        sSQl = sSQl + ")";
                    }

                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                        sSQl = sSQl + ")";
                    }

                    // sh2, the receiving storehouse, is joined after the optional category joins,
                    // so its ")" comes after theirs.
                    sSQl = sSQl + " INNER JOIN storehouses AS sh2 on ( s.scode_i = sh2.code )";
                    sSQl = sSQl + ")";
                    // Product restriction for moves, with the same three selection modes.
                    if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                    {
                        if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                        {
                            sSQl = sSQl + " INNER JOIN (SELECT a.pcode FROM(";
                            sSQl = sSQl + " SELECT a.code AS pcode FROM product_m AS a";
                            sSQl = sSQl + " WHERE";
                            sSQl = sSQl + " a.code = " + fbProduct.Code;
                            sSQl = sSQl + " UNION ALL";
                            sSQl = sSQl + " SELECT a.child_pcode AS pcode FROM product_set AS a";
                            sSQl = sSQl + " INNER JOIN";
                            sSQl = sSQl + " (SELECT a.code FROM product_m AS a";
                            sSQl = sSQl + " WHERE";
                            sSQl = sSQl + " a.code = " + fbProduct.Code;
                            sSQl = sSQl + " GROUP BY a.code";
                            sSQl = sSQl + " ) AS b ON a.parent_pcode = b.code) AS a";
                            sSQl = sSQl + " GROUP BY a.pcode";
                            sSQl = sSQl + ") AS j2 ";
                            // Here the restriction joins on p.code, which equals s.pcode through
                            // the product join.
                            sSQl = sSQl + " ON p.code = j2.pcode )";
                        }
                        else if (fbProduct.Text != string.Empty)
                        {
                            sSQl = sSQl + " INNER JOIN ( SELECT a.pcode FROM(";
                            sSQl = sSQl + " SELECT a.code AS pcode FROM product_m AS a";
                            sSQl = sSQl + " WHERE";
                            sSQl = sSQl + " a.name LIKE '" + sProductName + "'";
                            sSQl = sSQl + " UNION ALL";
                            sSQl = sSQl + " SELECT a.child_pcode AS pcode FROM product_set AS a";
                            sSQl = sSQl + " INNER JOIN";
                            sSQl = sSQl + " (SELECT a.code FROM product_m AS a";
                            sSQl = sSQl + " WHERE";
                            sSQl = sSQl + " a.name LIKE '" + sProductName + "'";
                            sSQl = sSQl + " GROUP BY a.code";
                            sSQl = sSQl + " ) AS b ON a.parent_pcode = b.code) AS a";
                            sSQl = sSQl + " GROUP BY a.pcode";
                            sSQl = sSQl + ") AS j2 ";
                            sSQl = sSQl + " ON p.code = j2.pcode )";
                        }
                    }
                    else
                    {
                        sSQl = sSQl + " INNER JOIN  ( SELECT a.pcode FROM (";
                        sSQl = sSQl + " SELECT a.code AS pcode FROM product_m AS a";
                        sSQl = sSQl + " WHERE";
                        sSQl = sSQl + string.Format(" a.code  {0}", fbProduct.ResultMutiCode);
                        sSQl = sSQl + " UNION ALL";
                        sSQl = sSQl + " SELECT a.child_pcode AS pcode FROM product_set AS a";
                        sSQl = sSQl + " INNER JOIN";
                        sSQl = sSQl + " (SELECT a.code FROM product_m AS a";
                        sSQl = sSQl + " WHERE";
                        sSQl = sSQl + string.Format(" a.code  {0}", fbProduct.ResultMutiCode);
                        sSQl = sSQl + " GROUP BY a.code";
                        sSQl = sSQl + " ) AS b ON a.parent_pcode = b.code) AS a";
                        sSQl = sSQl + " GROUP BY a.pcode";
                        sSQl = sSQl + ") as j2";
                        sSQl = sSQl + " ON p.code = j2.pcode )";
                    }

                    // The location shown is the one stored for the sending storehouse and sending
                    // office.
                    sSQl = sSQl + " LEFT JOIN product_loadplace AS pl ON (pl.scode = sh.code AND pl.ocode = s.ocode_o AND pl.pcode = s.pcode)";

                    // Closes the last fixed parenthesis.
                    sSQl = sSQl + ")";
                    // The term filter uses the move's own dealdate because moves have no header
                    // table.
                    isChecked = chkTerm.IsChecked;
                    if (isChecked.GetValueOrDefault() == true & isChecked.HasValue == true)
                    {
                        sSQl = sSQl + string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                    }
                    else
                    {
                        sSQl = sSQl + " WHERE 1 = 1 ";
                    }
                    // The office and storehouse filters use the receiving side, matching this
                    // row's role as a receipt. SelectedValue is dereferenced directly here, so a
                    // real selection must have a bound value.
                    if (cmbOffice.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND s.ocode_i = " + cmbOffice.SelectedValue.ToString();
                    }

                    // The storehouse filter tests the destination storehouse scode_i.
                    if (cmbStoreHouses.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND s.scode_i = " + cmbStoreHouses.SelectedValue.ToString();
                    }

                    // With the WMS add-on, moves are dropped when the sending office and
                    // storehouse codes, written side by side, equal the receiving pair; ocode 1,
                    // scode 5 on both sides gives '15' = '15'.
                    if (GVar.ConfigDB.AddonWms)
                    {
                        // CONCAT of the two numeric codes forms the text compared on each side.
                        sSQl = sSQl + " AND CONCAT(s.ocode_o, s.scode_o) <> CONCAT(s.ocode_i, s.scode_i)";
                    }

                    // Category prefix filter for moves, under the same conditions as the slip
                    // branches.
                    if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                    {
                        if (fbProduct.Code == string.Empty || int.Parse(fbProduct.Code) == 0)
                        {
                            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                            {
                                sSQl = sSQl + " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                            }
                        }
                    }

                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
                    }

                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
                    }

                    #region [비고검색 => 창고이동入]
                    // Moves have no customer, so no customer category or employee filter is
                    // applied in this branch; only remarks are searched.
                    if (!string.IsNullOrEmpty(txtRemarks.Text))
                    {
                        sSQl = sSQl + " AND s.remarks LIKE '%" + sRemarks + "%'";
                    }
                    #endregion


                    #region [재고조정 => 재고조정入]
                    // Stock adjustment receipt from stock_edit, sect 3. Only increases are listed,
                    // through the qty > 0 condition at the end.
                    sSQl = sSQl + " UNION ALL";
                    // The adjustment's own scode and dealdate are used, since stock_edit has no
                    // header.
                    sSQl = sSQl + " SELECT s.pcode AS keycode, s.scode, s.qty AS in_qty, 0 AS out_qty, s.dealdate, ";
                    // Unlike moves, the price is stock_edit's own price column, repeated as
                    // cost_amt.
                    sSQl = sSQl + " s.price, ";
                    sSQl = sSQl + " s.price AS cost_amt, ";
                    // When remarks2 is non-empty it is appended in parentheses; remarks 'count'
                    // with remarks2 'lost' gives 'count, (lost)'. An empty remarks2 returns
                    // remarks alone.
                    sSQl = sSQl + " IF(s.remarks2 = '', s.remarks, CONCAT(s.remarks, ', (', s.remarks2, ')')) AS remarks";
                    // A fixed label fills cust_remarks. inoutDiv 0 marks a receipt, and midx
                    // carries nidx with seq 0.
                    sSQl = sSQl + ", '재고조정入' as cust_remarks, 0 As inoutDiv, s.data_created,  s.data_updated, 3 AS sect, 0 AS slip_type, s.nidx AS midx, 0 AS `seq`"; sSQl = sSQl + ", 0 AS ccode";
                    sSQl = sSQl + " , s.data_creator, s.data_updater";
                    sSQl = sSQl + " , 1 AS ocode";
                    // This branch has no product_loadplace join, so loadplace is an empty string.
                    sSQl = sSQl + " , '' AS loadplace";
                    if (GVar.ConfigDB.AddonBoxPrice)
                    {
                        sSQl = sSQl + ",0 AS box_price";
                    }
                    if (GVar.ConfigDB.AddonExpriation)
                    {
                        sSQl = sSQl + ", '' AS expriation_date_bigo";
                    }
                    if (GVar.ConfigDB.AddonLotManage)
                    {
                        sSQl = sSQl + ", '' AS lot_code_bigo";
                    }
                    // Adjustments have no customer or employee, so both employee columns are 0.
                    sSQl = sSQl + ", 0 AS cust_charge_code, 0 as charge_code";
                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        sSQl = sSQl + ", 0 AS fish_qty";
                    }
                    sSQl = sSQl + ", 0 AS inoutDiv_temp";
                    // pnorm comes from product_m.
                    sSQl = sSQl + ", p.norm as pnorm";

                    // The adjustment office fills officeNameIn and officeName.
                    sSQl = sSQl + ", o.comp_name AS officeNameIn, '' AS officeNameOut, o.comp_name As officeName";

                    // Two fixed parentheses, this one and the one before stock_edit, close after
                    // the product_m and offices joins.
                    sSQl = sSQl + " FROM (";
                    // Optional parentheses follow for the office-director, category and product
                    // joins.
                    if (GVar.ConfigDB.AddonOfficesDirector)
                    {
                        sSQl = sSQl + "(";
                    }
                    if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                    {
                        sSQl = sSQl + "(";
                    }
                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sSQl = sSQl + "(";
                    }
                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sSQl = sSQl + "(";
                    }
                    if ((fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0) || (fbProduct.Text != string.Empty))
                    {
                        sSQl = sSQl + "(";
                    }

                    // The second fixed "(" of this branch.
                    sSQl = sSQl + "(";
                    // stock_edit rows are the base; each row is one quantity change of one product
                    // in one storehouse.
                    sSQl = sSQl + " stock_edit as s";
                    sSQl = sSQl + " INNER JOIN product_m as p on (s.pcode = p.code AND p.set_yn = 0)";

                    sSQl = sSQl + ")";
                    // offices is joined on the adjustment's own office.
                    sSQl = sSQl + " INNER JOIN offices AS o ON (s.ocode = o.code)";
                    sSQl = sSQl + ")";

                    // The office-director join uses the adjustment's own ocode.
                    if (GVar.ConfigDB.AddonOfficesDirector)
                    {
                        // Only adjustments in sub-offices of the login office pass when the add-on
                        // is on.
                        sSQl = sSQl + " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                        sSQl = sSQl + ")";
                    }

                    if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                        sSQl = sSQl + ")";
                    }
                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                        sSQl = sSQl + ")";
                    }

                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                        sSQl = sSQl + ")";
                    }

                    // Product restriction for adjustments, joined on p.code like the move branch.
                    if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                    {
                        if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                        {
                            sSQl = sSQl + " INNER JOIN (SELECT a.pcode FROM(";
                            sSQl = sSQl + " SELECT a.code AS pcode FROM product_m AS a";
                            sSQl = sSQl + " WHERE";
                            sSQl = sSQl + " a.code = " + fbProduct.Code;
                            sSQl = sSQl + " UNION ALL";
                            sSQl = sSQl + " SELECT a.child_pcode AS pcode FROM product_set AS a";
                            sSQl = sSQl + " INNER JOIN";
                            sSQl = sSQl + " (SELECT a.code FROM product_m AS a";
                            sSQl = sSQl + " WHERE";
                            sSQl = sSQl + " a.code = " + fbProduct.Code;
                            sSQl = sSQl + " GROUP BY a.code";
                            sSQl = sSQl + " ) AS b ON a.parent_pcode = b.code) AS a";
                            sSQl = sSQl + " GROUP BY a.pcode";
                            sSQl = sSQl + ") AS j2 ";
                            sSQl = sSQl + " ON p.code = j2.pcode )";
                        }
                        else if (fbProduct.Text != string.Empty)
                        {
                            sSQl = sSQl + " INNER JOIN ( SELECT a.pcode FROM(";
                            sSQl = sSQl + " SELECT a.code AS pcode FROM product_m AS a";
                            sSQl = sSQl + " WHERE";
                            sSQl = sSQl + " a.name LIKE '" + sProductName + "'";
                            sSQl = sSQl + " UNION ALL";
                            sSQl = sSQl + " SELECT a.child_pcode AS pcode FROM product_set AS a";
                            sSQl = sSQl + " INNER JOIN";
                            sSQl = sSQl + " (SELECT a.code FROM product_m AS a";
                            sSQl = sSQl + " WHERE";
                            sSQl = sSQl + " a.name LIKE '" + sProductName + "'";
                            sSQl = sSQl + " GROUP BY a.code";
                            sSQl = sSQl + " ) AS b ON a.parent_pcode = b.code) AS a";
                            sSQl = sSQl + " GROUP BY a.pcode";
                            sSQl = sSQl + ") AS j2 ";
                            sSQl = sSQl + " ON p.code = j2.pcode )";
                        }
                    }
                    else
                    {
                        sSQl = sSQl + " INNER JOIN  ( SELECT a.pcode FROM (";
                        sSQl = sSQl + " SELECT a.code AS pcode FROM product_m AS a";
                        sSQl = sSQl + " WHERE";
                        sSQl = sSQl + string.Format(" a.code  {0}", fbProduct.ResultMutiCode);
                        sSQl = sSQl + " UNION ALL";
                        sSQl = sSQl + " SELECT a.child_pcode AS pcode FROM product_set AS a";
                        sSQl = sSQl + " INNER JOIN";
                        sSQl = sSQl + " (SELECT a.code FROM product_m AS a";
                        sSQl = sSQl + " WHERE";
                        sSQl = sSQl + string.Format(" a.code  {0}", fbProduct.ResultMutiCode);
                        sSQl = sSQl + " GROUP BY a.code";
                        sSQl = sSQl + " ) AS b ON a.parent_pcode = b.code) AS a";
                        sSQl = sSQl + " GROUP BY a.pcode";
                        sSQl = sSQl + ") as j2";
                        sSQl = sSQl + " ON p.code = j2.pcode )";
                    }


                    // No LEFT JOIN closes this FROM clause, so WHERE follows directly after the
                    // product joins.
                    isChecked = chkTerm.IsChecked;
                    if (isChecked.GetValueOrDefault() == true & isChecked.HasValue == true)
                    {
                        sSQl = sSQl + string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                    }
                    else
                    {
                        sSQl = sSQl + " WHERE 1 = 1 ";
                    }
                    // Office and storehouse filters apply to the adjustment's own codes,
                    // dereferencing SelectedValue directly.
                    if (cmbOffice.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND s.ocode = " + cmbOffice.SelectedValue.ToString();
                    }

                    if (cmbStoreHouses.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND s.scode = " + cmbStoreHouses.SelectedValue.ToString();
                    }
                    // Category prefix filter for adjustments, under the same conditions as the
                    // other branches.
                    if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                    {
                        if (fbProduct.Code == string.Empty || int.Parse(fbProduct.Code) == 0)
                        {
                            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                            {
                                sSQl = sSQl + " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                            }
                        }
                    }

                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
                    }

                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
                    }

                    // qty > 0 keeps increases only. Decreases appear in the issue half as
                    // stock_edit rows with qty < 0, so a zero adjustment appears in neither.
                    sSQl = sSQl + " AND s.qty > 0";
                    #endregion
                }
                #region [비고검색 => 재고조정入]
                // This is appended after the customer block closes, so it lands on whatever SELECT
                // the string ends with at this point. That is the adjustment SELECT when the block
                // ran, otherwise the set-component purchase SELECT.
                if (!string.IsNullOrEmpty(txtRemarks.Text))
                {
                    sSQl = sSQl + " AND s.remarks LIKE '%" + sRemarks + "%'";
                }
                #endregion
                #endregion
                #region [역생산]
                // The production branches are added only with either production add-on. They use
                // plain JOIN chains without nested parentheses, so no counts need matching here.
                if (GVar.ConfigDB.AddonJejoPro || GVar.ConfigDB.AddonBritetiaCST)
                {
                    // Reverse production receipt: makelist_d lines under headers with makemode 1,
                    // each line's qty received into its own storehouse, tagged sect 4.
                    sSQl = sSQl + " UNION ALL";
                    sSQl = sSQl + " SELECT";
                    // keycode and scode come from the detail line.
                    sSQl = sSQl + " s.pcode AS keycode, s.scode, ";
                    // The quantity received is the line qty; dealdate comes from the header.
                    sSQl = sSQl + " s.qty AS in_qty, 0 AS out_qty, m.dealdate, ";
                    sSQl = sSQl + " s." + m_sCalcCol_Stock + " AS price, ";
                    sSQl = sSQl + " s." + m_sCalcCol_Stock + " AS cost_amt, ";
                    // remarks is an empty string, so the remarks search further down tests the
                    // header or line remarks columns rather than the output.
                    sSQl = sSQl + " '' AS remarks,";
                    // A fixed label fills cust_remarks.
                    sSQl = sSQl + " '역생산 입고' AS cust_remarks,";
                    sSQl = sSQl + " 0 AS inoutDiv,";
                    sSQl = sSQl + " s.data_created, s.data_updated, ";
                    // A header may have no customer; IFNULL turns its NULL ccode into 0, and the
                    // line's own ocode is used.
                    sSQl = sSQl + " 4 AS sect, 0 AS slip_type, s.midx, s.seq, IFNULL(m.ccode , 0) as ccode, s.data_creator, s.data_updater, s.ocode AS ocode, pl.loadplace";
                    if (GVar.ConfigDB.AddonBoxPrice)
                    {
                        sSQl = sSQl + ",0 AS box_price";
                    }
                    if (GVar.ConfigDB.AddonExpriation)
                    {
                        sSQl = sSQl + ", '' AS expriation_date_bigo";
                    }
                    if (GVar.ConfigDB.AddonLotManage)
                    {
                        sSQl = sSQl + ", '' AS lot_code_bigo";
                    }
                    // charge_code here is the header's data_creator, not an employee field of the
                    // line.
                    sSQl = sSQl + ", IFNULL(c.charge_code, 0) AS cust_charge_code, IFNULL(m.data_creator, 0) AS charge_code";
                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        sSQl = sSQl + ", 0 AS fish_qty";
                    }
                    sSQl = sSQl + ", 0 AS inoutDiv_temp";
                    // The alias norm differs from pnorm in the first SELECT. UNION ALL keeps the
                    // first SELECT's names, so the column still comes out as pnorm, holding an
                    // empty string.
                    sSQl = sSQl + ", '' as norm";

                    // The office names come from the header office.
                    sSQl = sSQl + ", o.comp_name AS officeNameIn, '' AS officeNameOut, o.comp_name As officeName";

                    // makelist_m is the production header, joined to its detail lines on midx.
                    sSQl = sSQl + " FROM makelist_m AS m";
                    // Each header expands to one row per makelist_d line.
                    sSQl = sSQl + " INNER JOIN makelist_d AS s on (m.midx = s.midx)";
                    // The product is joined on the line pcode; no set_yn filter applies to
                    // production lines.
                    sSQl = sSQl + " INNER JOIN product_m AS p on (s.pcode = p.code)";
                    // The offices join uses the header's ocode.
                    sSQl = sSQl + " INNER JOIN offices AS o ON (m.ocode = o.code)";
                    // The office-director join uses the detail line's ocode, while the offices
                    // join uses the header's.
                    if (GVar.ConfigDB.AddonOfficesDirector)
                    {
                        // Same sub-office rule as the other branches, without the
                        // nested-parenthesis form.
                        sSQl = sSQl + " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                    }

                    // Product category and group joins are plain INNER JOINs here.
                    if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                    }

                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                    }

                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                    }

                    // Customers are LEFT JOINed because a production header may have no customer.
                    // A WHERE condition on a c column still drops rows whose c is NULL, so
                    // choosing a customer category or an employee hides production rows without a
                    // customer.
                    sSQl = sSQl + " LEFT JOIN customers AS c on (m.ccode = c.code)";


                    // Category tables are LEFT JOINed as well; the WHERE conditions on c do the
                    // filtering.
                    if (cmbCustomerCategory.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " LEFT JOIN customer_category as cc on (c.cust_cate_code = cc.code)";
                    }

                    if (cmbCustomerCategory2.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " LEFT JOIN customer_category2 as cc2 on (c.cust_cate2_code = cc2.code)";
                    }

                    if (cmbCustomerCategory3.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " LEFT JOIN customer_category3 as cc3 on (c.cust_cate3_code = cc3.code)";
                    }

                    // Location for the line's office, storehouse and product.
                    sSQl = sSQl + " LEFT JOIN product_loadplace AS pl ON (pl.ocode = s.ocode AND pl.scode = s.scode AND pl.pcode = s.pcode)";

                    isChecked = chkTerm.IsChecked;
                    if (isChecked.GetValueOrDefault() == true & isChecked.HasValue == true)
                    {
                        sSQl = sSQl + string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                    }
                    else
                    {
                        sSQl = sSQl + " WHERE 1 = 1 ";
                    }
                    // (int)MakeMode.Return renders as 1, so only reverse-production headers
                    // qualify.
                    sSQl = sSQl + " AND m.makemode = " + ((int)MakeMode.Return).ToString();

                    // Customer filter on the production header's ccode.
                    if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                    {
                        if (fbCustomersBuy.Code != "" && fbCustomersBuy.Code != null)
                        {
                            sSQl = sSQl + string.Format(" and m.ccode = {0}", fbCustomersBuy.Code);
                        }
                    }
                    else
                    {
                        sSQl = sSQl + string.Format(" and m.ccode {0}", fbCustomersBuy.ResultMutiCode);
                    }

                    if (cmbCustomerCategory.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue?.ToString();
                    }

                    if (cmbCustomerCategory2.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue?.ToString();
                    }

                    if (cmbCustomerCategory3.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue?.ToString();
                    }


                    // The office filter tests the line's ocode.
                    if (cmbOffice.SelectedIndex > 0)
                    {
                        // Inserted with ?. like the slip branches; the value is pasted as a
                        // number.
                        sSQl = sSQl + " AND s.ocode = " + cmbOffice.SelectedValue?.ToString();
                    }

                    if (cmbStoreHouses.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND s.scode = " + cmbStoreHouses.SelectedValue?.ToString();
                    }

                    // Production rows filter the product directly on the line, with no
                    // set-component expansion through product_set.
                    if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                    {
                        if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                        {
                            // Exact match on the line pcode; Code has already been parsed as a
                            // positive integer.
                            sSQl = sSQl + " AND s.pcode = " + fbProduct.Code;
                        }
                        else
                        {
                            if (fbProduct.Text != string.Empty)
                            {
                                // Name match through product_m, with no added wildcards.
                                sSQl = sSQl + " AND p.name LIKE '" + sProductName + "'";
                            }

                            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                            {
                                sSQl = sSQl + " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                            }
                        }
                    }
                    else
                    {
                        // The multi-selection text follows s.pcode directly and needs its own
                        // operator.
                        sSQl = sSQl + string.Format(" AND s.pcode  {0}", fbProduct.ResultMutiCode);
                    }

                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
                    }

                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
                    }

                    // Zero-quantity production lines are dropped.
                    sSQl = sSQl + " AND  s.qty <> 0";
                    #region [비고검색 => 역생산]
                    // With JejoPro the search runs on the header remarks; otherwise it runs on the
                    // line remarks.
                    if (!string.IsNullOrEmpty(txtRemarks.Text))
                    {
                        // Only the JejoPro flag chooses here, even though the BritetiaCST flag can
                        // also enable this branch.
                        if (GVar.ConfigDB.AddonJejoPro)
                        {
                            sSQl = sSQl + " AND m.remarks LIKE '%" + sRemarks + "%'";
                        }
                        else
                        {
                            sSQl = sSQl + " AND s.remarks LIKE '%" + sRemarks + "%'";
                        }
                    }
                    #endregion
                    #region [담당자 검색]
                    // Employee filter on the customer's charge fields; production rows without a
                    // customer never match it.
                    if (CmbUserType.SelectedIndex == 0)
                    {
                        if (fbEmployees.Code != "" && fbEmployees.Code != null)
                        {
                            sSQl = sSQl + string.Format(" AND c.charge_code = {0}", fbEmployees.Code);
                        }
                    }
                    else if (CmbUserType.SelectedIndex == 1)
                    {
                        if (fbEmployees.Code != "" && fbEmployees.Code != null)
                        {
                            sSQl = sSQl + string.Format(" AND c.charge_code2 = {0}", fbEmployees.Code);
                        }
                    }
                    #endregion

                    #region [생산입고]
                    // Production receipt: one row per makelist_m header with makemode 0, receiving
                    // the finished product pcode into the header storehouse.
                    sSQl = sSQl + " UNION ALL";
                    sSQl = sSQl + " SELECT";
                    // keycode and scode come from the header, since the finished product is
                    // recorded there.
                    sSQl = sSQl + " m.pcode AS keycode, m.scode,";
                    // in_qty subtracts defects: qty 100 with badqty 3 gives 97.
                    sSQl = sSQl + " m.qty - m.badqty AS in_qty, 0 AS out_qty, m.dealdate,";
                    // The price reads the header column named by m_sCalcCol_Stock, repeated as
                    // cost_amt.
                    sSQl = sSQl + " m." + m_sCalcCol_Stock + " AS price, ";
                    sSQl = sSQl + " m." + m_sCalcCol_Stock + " AS cost_amt, ";
                    sSQl = sSQl + " '' AS remarks,";
                    sSQl = sSQl + " '생산입고' AS cust_remarks,";
                    sSQl = sSQl + " 0 AS inoutDiv,";
                    // midx is the header index and seq is 0, because the row is built from the
                    // header alone; sect 4 as in reverse production.
                    sSQl = sSQl + " m.data_created, m.data_updated, 4 AS sect, 0 AS slip_type, m.midx, 0 AS seq, IFNULL(m.ccode , 0) as ccode, m.data_creator, m.data_updater, m.ocode AS ocode, pl.loadplace";
                    if (GVar.ConfigDB.AddonBoxPrice)
                    {
                        sSQl = sSQl + ",0 AS box_price";
                    }
                    if (GVar.ConfigDB.AddonExpriation)
                    {
                        sSQl = sSQl + ", '' AS expriation_date_bigo";
                    }
                    if (GVar.ConfigDB.AddonLotManage)
                    {
                        sSQl = sSQl + ", '' AS lot_code_bigo";
                    }
                    // charge_code is again the header's data_creator.
                    sSQl = sSQl + ", IFNULL(c.charge_code, 0) AS cust_charge_code, IFNULL(m.data_creator, 0) AS charge_code";
                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        sSQl = sSQl + ", 0 AS fish_qty";
                    }
                    sSQl = sSQl + ", 0 AS inoutDiv_temp";
                    // pnorm comes from the finished product's product_m row.
                    sSQl = sSQl + ", p.norm as pnorm";

                    sSQl = sSQl + ", o.comp_name AS officeNameIn, '' AS officeNameOut, o.comp_name As officeName";

                    // Only the header table is used, with no makelist_d join, so each header gives
                    // exactly one row.
                    sSQl = sSQl + " FROM makelist_m AS m";
                    // The product is joined on the header's finished product.
                    sSQl = sSQl + " INNER JOIN product_m AS p on (m.pcode = p.code)";
                    sSQl = sSQl + " INNER JOIN offices AS o ON (m.ocode = o.code)";
                    if (GVar.ConfigDB.AddonOfficesDirector)
                    {
                        // Here the office-director join uses the header office.
                        sSQl = sSQl + " INNER JOIN office_x_office ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                    }

                    if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                    }

                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                    }

                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                    }

                    // LEFT JOIN, as in reverse production, since a header may lack a customer.
                    sSQl = sSQl + " LEFT JOIN customers AS c on (m.ccode = c.code)";


                    if (cmbCustomerCategory.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " LEFT JOIN customer_category as cc on (c.cust_cate_code = cc.code)";
                    }

                    if (cmbCustomerCategory2.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " LEFT JOIN customer_category2 as cc2 on (c.cust_cate2_code = cc2.code)";
                    }

                    if (cmbCustomerCategory3.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " LEFT JOIN customer_category3 as cc3 on (c.cust_cate3_code = cc3.code)";
                    }

                    // Location for the header's office, storehouse and finished product.
                    sSQl = sSQl + " LEFT JOIN product_loadplace AS pl ON (pl.ocode = m.ocode AND pl.scode = m.scode AND pl.pcode = m.pcode)";
                    isChecked = chkTerm.IsChecked;
                    if (isChecked.GetValueOrDefault() == true & isChecked.HasValue == true)
                    {
                        sSQl = sSQl + string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                    }
                    else
                    {
                        sSQl = sSQl + " WHERE 1 = 1 ";
                    }
                    // (int)MakeMode.Make renders as 0, so only normal production headers qualify.
                    sSQl = sSQl + " AND m.makemode = " + ((int)MakeMode.Make).ToString();

                    if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                    {
                        if (fbCustomersBuy.Code != "" && fbCustomersBuy.Code != null)
                        {
                            sSQl = sSQl + string.Format(" and m.ccode = {0}", fbCustomersBuy.Code);
                        }
                    }
                    else
                    {
                        sSQl = sSQl + string.Format(" and m.ccode {0}", fbCustomersBuy.ResultMutiCode);
                    }

                    if (cmbCustomerCategory.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue?.ToString();
                    }

                    if (cmbCustomerCategory2.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue?.ToString();
                    }

                    if (cmbCustomerCategory3.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue?.ToString();
                    }

                    if (cmbOffice.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND m.ocode = " + cmbOffice.SelectedValue?.ToString();
                    }

                    if (cmbStoreHouses.SelectedIndex > 0)
                    {
                        // The storehouse filter tests the header storehouse, where the finished
                        // goods are received.
                        sSQl = sSQl + " AND m.scode = " + cmbStoreHouses.SelectedValue?.ToString();
                    }

                    // The product filter tests the header's finished product directly.
                    if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                    {
                        if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                        {
                            // Exact match on the header pcode.
                            sSQl = sSQl + " AND m.pcode = " + fbProduct.Code;
                        }
                        else
                        {
                            if (fbProduct.Text != string.Empty)
                            {
                                sSQl = sSQl + " AND p.name LIKE '" + sProductName + "'";
                            }

                            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                            {
                                sSQl = sSQl + " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                            }
                        }
                    }
                    else
                    {
                        sSQl = sSQl + string.Format(" AND m.pcode  {0}", fbProduct.ResultMutiCode);
                    }

                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
                    }

                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
                    }


                    // Filters on the header qty, not qty - badqty, so a header whose badqty equals
                    // its qty still yields a row with in_qty 0.
                    sSQl = sSQl + " AND  m.qty <> 0";
                    #endregion
                }
                #endregion
                #endregion
            }


            #region extra remarks serach
            // This is appended after the last receipt SELECT, so the condition lands only on the
            // final branch. With a production add-on that is the production receipt, where m is
            // makelist_m; otherwise it is the adjustment or set-component SELECT that closed the
            // string.
            if (cmbInOutView.SelectedIndex != 2 && !string.IsNullOrEmpty(txtRemarks.Text))
            {
                // Either production add-on switches the search to m.remarks, because the last
                // SELECT is then the production receipt.
                if (GVar.ConfigDB.AddonJejoPro || GVar.ConfigDB.AddonBritetiaCST)
                {
                    // m is makelist_m here, since the production receipt is the last SELECT built.
                    sSQl = sSQl + " AND m.remarks LIKE '%" + sRemarks + "%'";
                }
                else
                {
                    sSQl = sSQl + " AND s.remarks LIKE '%" + sRemarks + "%'";
                }
            }
            #endregion

            // The UNION ALL between the halves is added only for index 0; with index 1 or 2 just
            // one half is present.
            if (cmbInOutView.SelectedIndex == 0)
            {
                sSQl = sSQl + " UNION ALL";
            }

            // The issue half is built for every index except 1.
            if (cmbInOutView.SelectedIndex != 1)
            //매출
            {
                #region [매출]
                // First issue branch: ordinary sale lines, with out_qty taken from the line qty
                // and in_qty 0. When cmbInOutView is 2, this SELECT comes first and its column
                // list then fixes the result names.
                sSQl = sSQl + " SELECT s.pcode AS keycode, s.scode, 0 AS in_qty, s.qty AS out_qty, m.dealdate ";
                // chkNoSaleVat decides whether sale prices leave out VAT; it is read again for the
                // bundle branch.
                isChecked = chkNoSaleVat.IsChecked;
                if (isChecked.GetValueOrDefault() == true & isChecked.HasValue == true)
                {
                    // cost_amt reads the sale line column named by m_sCalcCol. A value of -1 falls
                    // back to the unit price; any other value is treated as a line total and
                    // divided by qty, so 5000 with qty 10 gives 500. The net price works like the
                    // purchase branch: (tot_amt - vat) / qty.
                    sSQl = sSQl + ", IFNULL((s.tot_amt - s.vat) / s.qty , 0) as price, IFNULL(IF(s." + m_sCalcCol + " = -1, (s.tot_amt - s.vat) / s.qty, s." + m_sCalcCol + " / s.qty), 0) AS cost_amt";
                }
                else
                {
                    // Gross variant: tot_amt / qty for the price and for the -1 fallback.
                    sSQl = sSQl + ", IFNULL(s.tot_amt / s.qty, 0) as price, IFNULL(IF(s." + m_sCalcCol + " = -1, s.tot_amt / s.qty, s." + m_sCalcCol + " / s.qty), 0) AS cost_amt";
                }
                // inoutDiv 1 marks an issue; sect 1 marks a slip line, as on the purchase side.
                sSQl = sSQl + ", s.remarks, " + sSQL1 + " AS cust_remarks , 1 AS inoutDiv, s.data_created, s.data_updated, 1 AS sect, s.slip_type, s.midx, s.`seq`";
                sSQl = sSQl + ", m.ccode";
                sSQl = sSQl + " , s.data_creator, s.data_updater";
                sSQl = sSQl + " , m.ocode AS ocode";
                sSQl = sSQl + " , pl.loadplace";
                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    // box_price is given an explicit alias here; only its position matters in the
                    // union.
                    sSQl = sSQl + ",s.box_price AS box_price";
                }
                if (GVar.ConfigDB.AddonExpriation)
                {
                    // Sale lines supply no expiration date or lot code, so both add-on columns are
                    // empty strings.
                    sSQl = sSQl + ", '' AS expriation_date_bigo";
                }
                if (GVar.ConfigDB.AddonLotManage)
                {
                    sSQl = sSQl + ", '' AS lot_code_bigo";
                }
                sSQl = sSQl + ", IFNULL(c.charge_code, 0) AS cust_charge_code, IFNULL(s.charge_code, 0) AS charge_code";
                if (GVar.ConfigDB.AddonWeblink)
                {
                    sSQl = sSQl + ", s.fish_qty AS fish_qty";
                }
                // inoutDiv_temp is 1 for a non-negative quantity and 0 for a negative one; qty -2
                // gives 0, while out_qty stays -2.
                sSQl = sSQl + ", case when s.qty >= 0 then 1 else 0 end AS inoutDiv_temp";
                sSQl = sSQl + ", s.pnorm";

                // Issue rows fill officeNameOut and leave officeNameIn empty.
                sSQl = sSQl + ", '' AS officeNameIn, o.comp_name AS officeNameOut, o.comp_name As officeName";

                // Five fixed parentheses: four here and one in the next fragment. They close after
                // sale_d, product_m, customers, offices and product_loadplace.
                sSQl = sSQl + " FROM ((((";
                // The fifth fixed "(" is closed after the product_loadplace LEFT JOIN.
                sSQl = sSQl + "(";
                // Optional parentheses follow, each closed by its own join below.
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    sSQl = sSQl + "(";
                }

                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    sSQl = sSQl + "(";
                }
                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    sSQl = sSQl + "(";
                }
                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    sSQl = sSQl + "(";
                }
                if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                {
                    sSQl = sSQl + "(";
                }
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    sSQl = sSQl + "(";
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    sSQl = sSQl + "(";
                }
                if ((fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0) || (fbProduct.Text != string.Empty))
                {
                    sSQl = sSQl + "(";
                }

                // sale_m is the sale header and sale_d the sale line, joined on midx.
                sSQl = sSQl + " sale_m as m";
                sSQl = sSQl + " INNER JOIN sale_d as s on (m.midx = s.midx)";

                sSQl = sSQl + ")";
                // Only lines whose product is not a set; set components are listed by the bundle
                // branch.
                sSQl = sSQl + " INNER JOIN product_m as p on (s.pcode = p.code AND p.set_yn = 0)";

                sSQl = sSQl + ")";
                // INNER JOIN on customers: a sale whose customer is unknown is dropped.
                sSQl = sSQl + " INNER JOIN customers as c on (m.ccode = c.code)";
                sSQl = sSQl + ")";
                sSQl = sSQl + " INNER JOIN offices AS o ON (m.ocode = o.code)";
                sSQl = sSQl + ")";
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    // Same sub-office rule as on the purchase side, on the sale header office.
                    sSQl = sSQl + " INNER JOIN office_x_office ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                    sSQl = sSQl + ")";
                }

                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    sSQl = sSQl + " INNER JOIN customer_category as cc on (c.cust_cate_code = cc.code)";
                    sSQl = sSQl + ")";
                }

                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    sSQl = sSQl + " INNER JOIN customer_category2 as cc2 on (c.cust_cate2_code = cc2.code)";
                    sSQl = sSQl + ")";
                }

                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    sSQl = sSQl + " INNER JOIN customer_category3 as cc3 on (c.cust_cate3_code = cc3.code)";
                    sSQl = sSQl + ")";
                }

                if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                {
                    sSQl = sSQl + " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                    sSQl = sSQl + ")";
                }

                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    sSQl = sSQl + " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                    sSQl = sSQl + ")";
                }

                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    sSQl = sSQl + " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                    sSQl = sSQl + ")";
                }

                // Product restriction for sale lines, with the same set expansion through j1 as
                // for purchases.
                if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                {
                    if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    {
                        sSQl = sSQl + " INNER JOIN ( SELECT a.pcode FROM(";
                        sSQl = sSQl + " SELECT a.code AS pcode FROM product_m AS a";
                        sSQl = sSQl + " WHERE";
                        sSQl = sSQl + " a.code = " + fbProduct.Code;
                        sSQl = sSQl + " UNION ALL";
                        sSQl = sSQl + " SELECT a.child_pcode AS pcode FROM product_set AS a";
                        sSQl = sSQl + " INNER JOIN";
                        sSQl = sSQl + " (SELECT a.code FROM product_m AS a";
                        sSQl = sSQl + " WHERE";
                        sSQl = sSQl + " a.code = " + fbProduct.Code;
                        sSQl = sSQl + " GROUP BY a.code";
                        sSQl = sSQl + " ) AS b ON a.parent_pcode = b.code) AS a";
                        sSQl = sSQl + " GROUP BY a.pcode";
                        sSQl = sSQl + ") AS j1";
                        sSQl = sSQl + " ON s.pcode = j1.pcode )";
                    }
                    else if (fbProduct.Text != string.Empty)
                    {
                        sSQl = sSQl + " INNER JOIN ( SELECT a.pcode FROM(";
                        sSQl = sSQl + " SELECT a.code AS pcode FROM product_m AS a";
                        sSQl = sSQl + " WHERE";
                        sSQl = sSQl + " a.name LIKE '" + sProductName + "'";
                        sSQl = sSQl + " UNION ALL";
                        sSQl = sSQl + " SELECT a.child_pcode AS pcode FROM product_set AS a";
                        sSQl = sSQl + " INNER JOIN";
                        sSQl = sSQl + " (SELECT a.code FROM product_m AS a";
                        sSQl = sSQl + " WHERE";
                        sSQl = sSQl + " a.name LIKE '" + sProductName + "'";
                        sSQl = sSQl + " GROUP BY a.code";
                        sSQl = sSQl + " ) AS b ON a.parent_pcode = b.code) AS a";
                        sSQl = sSQl + " GROUP BY a.pcode";
                        sSQl = sSQl + ") AS j1";
                        sSQl = sSQl + " ON s.pcode = j1.pcode )";
                    }
                }
                else
                {
                    sSQl = sSQl + " INNER JOIN  ( SELECT a.pcode FROM(";
                    sSQl = sSQl + " SELECT a.code AS pcode FROM product_m AS a";
                    sSQl = sSQl + " WHERE";
                    sSQl = sSQl + string.Format(" a.code  {0}", fbProduct.ResultMutiCode);
                    sSQl = sSQl + " UNION ALL";
                    sSQl = sSQl + " SELECT a.child_pcode AS pcode FROM product_set AS a";
                    sSQl = sSQl + " INNER JOIN";
                    sSQl = sSQl + " (SELECT a.code FROM product_m AS a";
                    sSQl = sSQl + " WHERE";
                    sSQl = sSQl + string.Format(" a.code  {0}", fbProduct.ResultMutiCode);
                    sSQl = sSQl + " GROUP BY a.code";
                    sSQl = sSQl + " ) AS b ON a.parent_pcode = b.code) AS a";
                    sSQl = sSQl + " GROUP BY a.pcode";
                    sSQl = sSQl + ") AS j1 ";
                    sSQl = sSQl + " ON s.pcode = j1.pcode )";
                }

                // Location for the header office, line storehouse and line product.
                sSQl = sSQl + " LEFT JOIN product_loadplace AS pl ON (pl.ocode = m.ocode AND pl.scode = s.scode AND pl.pcode = s.pcode)";
                sSQl = sSQl + ")";
                // The term filter uses the sale header date.
                isChecked = chkTerm.IsChecked;
                if (isChecked.GetValueOrDefault() == true & isChecked.HasValue == true)
                {
                    sSQl = sSQl + string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                }
                else
                {
                    sSQl = sSQl + " WHERE 1 = 1 ";
                }


                // The control named fbCustomersBuy also filters the sale side, on the sale
                // header's ccode.
                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                {
                    if (fbCustomersBuy.Code != "" && fbCustomersBuy.Code != null)
                    {
                        sSQl = sSQl + string.Format(" and m.ccode = {0}", fbCustomersBuy.Code);
                    }
                }
                else
                {
                    sSQl = sSQl + string.Format(" and m.ccode {0}", fbCustomersBuy.ResultMutiCode);
                }

                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    sSQl = sSQl + " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue?.ToString();
                }

                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    sSQl = sSQl + " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue?.ToString();
                }

                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    sSQl = sSQl + " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue?.ToString();
                }


                // Header office and line storehouse filters.
                if (cmbOffice.SelectedIndex > 0)
                {
                    sSQl = sSQl + " AND m.ocode = " + cmbOffice.SelectedValue?.ToString();
                }

                if (cmbStoreHouses.SelectedIndex > 0)
                {
                    sSQl = sSQl + " AND s.scode = " + cmbStoreHouses.SelectedValue?.ToString();
                }

                if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                {
                    if (fbProduct.Code == string.Empty || int.Parse(fbProduct.Code) == 0)
                    {
                        if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                        {
                            sSQl = sSQl + " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                        }
                    }
                }

                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    sSQl = sSQl + " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
                }

                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    sSQl = sSQl + " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
                }

                // Zero-quantity sale lines are dropped.
                sSQl = sSQl + " AND  s.qty <> 0";

                if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                {
                    if (fbProduct.Code == string.Empty || int.Parse(fbProduct.Code) == 0)
                    {
                        if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                        {
                            sSQl = sSQl + " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                        }
                    }
                }
                #region [비고검색 => 매출]
                // Remarks search on the sale line remarks.
                if (!string.IsNullOrEmpty(txtRemarks.Text))
                {
                    sSQl = sSQl + " AND s.remarks LIKE '%" + sRemarks + "%'";
                }
                #endregion
                #region [담당자 검색]
                // Employee filter on the customer's charge fields, as on the purchase side.
                if (CmbUserType.SelectedIndex == 0)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        sSQl = sSQl + string.Format(" AND c.charge_code = {0}", fbEmployees.Code);
                    }
                }
                else if (CmbUserType.SelectedIndex == 1)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        sSQl = sSQl + string.Format(" AND c.charge_code2 = {0}", fbEmployees.Code);
                    }
                }
                #endregion

                #region [창고이동]
                // Storehouse move issue, added under the same empty-Code condition as the move
                // receipt. It mirrors that branch, using the sending storehouse scode_o and
                // counting the moved qty as out_qty.
                if (fbCustomersBuy.Code == string.Empty)
                {
                    sSQl = sSQl + " UNION ALL";
                    // The sending storehouse becomes scode, so a move appears once as a receipt of
                    // the receiving storehouse and once as an issue of the sending one.
                    sSQl = sSQl + " SELECT s.pcode AS keycode, s.scode_o AS scode, 0 AS in_qty, s.qty AS out_qty, s.dealdate, ";

                    // Price and cost read the move column named by m_sCalcCol_Stock, as in the
                    // move receipt.
                    sSQl = sSQl + " s." + m_sCalcCol_Stock + " AS price, ";
                    sSQl = sSQl + " s." + m_sCalcCol_Stock + " AS cost_amt, ";
                    sSQl = sSQl + " s.remarks, ";

                    // Here sh is the receiving storehouse and sh2 the sending one, so the label
                    // names the sender first and the receiver in parentheses.
                    if (GVar.ConfigDB.AddonJejoPro)
                    {
                        // Same movetype split as the receipt side: 0 gives the plain label and any
                        // other value the variant label.
                        sSQl = sSQl + " CASE s.movetype WHEN 0 THEN concat(concat('창고이동出 ', sh2.name, '出 (',sh.name),'入)') ELSE concat(concat('창고이동出[생산불출] ', sh2.name, '出 (',sh.name),'入)') END as cust_remarks, ";
                    }
                    else
                    {
                        // Without JejoPro, every move issue gets the plain label.
                        sSQl = sSQl + " concat(concat('창고이동出 ', sh2.name, '出 (',sh.name),'入)') AS cust_remarks,";
                    }

                    // inoutDiv 1 and sect 2 mark a move issue; midx carries nidx with seq 0.
                    sSQl = sSQl + " 1 AS inoutDiv, s.data_created, s.data_updated, 2 AS sect, 0 AS slip_type, s.nidx AS midx, 0 AS `seq`";
                    sSQl = sSQl + ", 0 AS ccode";
                    sSQl = sSQl + " , s.data_creator, s.data_updater";
                    // ocode is the constant 1, as in the move receipt.
                    sSQl = sSQl + " , 1 AS ocode";
                    sSQl = sSQl + " , pl.loadplace";

                    if (GVar.ConfigDB.AddonBoxPrice)
                    {
                        sSQl = sSQl + ",0 AS box_price";
                    }
                    if (GVar.ConfigDB.AddonExpriation)
                    {
                        sSQl = sSQl + ", '' AS expriation_date_bigo";
                    }
                    if (GVar.ConfigDB.AddonLotManage)
                    {
                        sSQl = sSQl + ", '' AS lot_code_bigo";
                    }
                    sSQl = sSQl + ", 0 as cust_charge_code, 0 as charge_code";
                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        sSQl = sSQl + ", 0 AS fish_qty";
                    }
                    // inoutDiv_temp follows the sign of the moved qty.
                    sSQl = sSQl + ", case when s.qty >= 0 then 1 else 0 end AS inoutDiv_temp";
                    sSQl = sSQl + ", p.norm as pnorm";


                    // officeName is the receiving office o_in even on this issue row, while
                    // officeNameOut shows the sender.
                    sSQl = sSQl + ", o_in.comp_name As officeNameIn, o_out.comp_name As officeNameOut, o_in.comp_name As officeName";

                    // Six fixed parentheses across these two fragments. They close after
                    // product_m, sh, sh2, o_out, o_in and product_loadplace.
                    sSQl = sSQl + " FROM ((((";
                    // As in the move receipt, no customer or office-director parentheses are
                    // needed here.
                    sSQl = sSQl + "((";

                    if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                    {
                        sSQl = sSQl + "(";
                    }
                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sSQl = sSQl + "(";
                    }
                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sSQl = sSQl + "(";
                    }
                    if ((fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0) || (fbProduct.Text != string.Empty))
                    {
                        sSQl = sSQl + "(";
                    }

                    // stock_move rows are the base, as in the move receipt.
                    sSQl = sSQl + " stock_move as s";
                    sSQl = sSQl + " INNER JOIN product_m as p on (s.pcode = p.code AND p.set_yn = 0)";

                    sSQl = sSQl + ")";
                    // sh is joined on scode_i here, the reverse of the receipt branch.
                    sSQl = sSQl + " INNER JOIN storehouses as sh on (s.scode_i = sh.code)";

                    sSQl = sSQl + ")";

                    if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                        sSQl = sSQl + ")";
                    }

                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                        sSQl = sSQl + ")";
                    }

                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                        sSQl = sSQl + ")";
                    }

                    // sh2 is the sending storehouse, joined on scode_o after the optional category
                    // joins.
                    sSQl = sSQl + " INNER JOIN storehouses AS sh2 on ( s.scode_o = sh2.code )";

                    sSQl = sSQl + ")";

                    // o_out is the sending office.
                    sSQl = sSQl + " INNER JOIN offices AS o_out ON (s.ocode_o = o_out.code)";
                    sSQl = sSQl + ")";
                    // o_in is the receiving office; both are INNER JOINs.
                    sSQl = sSQl + " INNER JOIN offices AS o_in ON (s.ocode_i = o_in.code)";
                    sSQl = sSQl + ")";
                    // Product restriction joined on p.code, with the same three modes.
                    if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                    {
                        if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                        {
                            sSQl = sSQl + " INNER JOIN (SELECT a.pcode FROM(";
                            sSQl = sSQl + " SELECT a.code AS pcode FROM product_m AS a";
                            sSQl = sSQl + " WHERE";
                            sSQl = sSQl + " a.code = " + fbProduct.Code;
                            sSQl = sSQl + " UNION ALL";
                            sSQl = sSQl + " SELECT a.child_pcode AS pcode FROM product_set AS a";
                            sSQl = sSQl + " INNER JOIN";
                            sSQl = sSQl + " (SELECT a.code FROM product_m AS a";
                            sSQl = sSQl + " WHERE";
                            sSQl = sSQl + " a.code = " + fbProduct.Code;
                            sSQl = sSQl + " GROUP BY a.code";
                            sSQl = sSQl + " ) AS b ON a.parent_pcode = b.code) AS a";
                            sSQl = sSQl + " GROUP BY a.pcode";
                            sSQl = sSQl + ") AS j2 ";
                            sSQl = sSQl + " ON p.code = j2.pcode )";
                        }
                        else if (fbProduct.Text != string.Empty)
                        {
                            sSQl = sSQl + " INNER JOIN ( SELECT a.pcode FROM(";
                            sSQl = sSQl + " SELECT a.code AS pcode FROM product_m AS a";
                            sSQl = sSQl + " WHERE";
                            sSQl = sSQl + " a.name LIKE '" + sProductName + "'";
                            sSQl = sSQl + " UNION ALL";
                            sSQl = sSQl + " SELECT a.child_pcode AS pcode FROM product_set AS a";
                            sSQl = sSQl + " INNER JOIN";
                            sSQl = sSQl + " (SELECT a.code FROM product_m AS a";
                            sSQl = sSQl + " WHERE";
                            sSQl = sSQl + " a.name LIKE '" + sProductName + "'";
                            sSQl = sSQl + " GROUP BY a.code";
                            sSQl = sSQl + " ) AS b ON a.parent_pcode = b.code) AS a";
                            sSQl = sSQl + " GROUP BY a.pcode";
                            sSQl = sSQl + ") AS j2 ";
                            sSQl = sSQl + " ON p.code = j2.pcode )";
                        }
                    }
                    else
                    {
                        sSQl = sSQl + " INNER JOIN  ( SELECT a.pcode FROM (";
                        sSQl = sSQl + " SELECT a.code AS pcode FROM product_m AS a";
                        sSQl = sSQl + " WHERE";
                        sSQl = sSQl + string.Format(" a.code  {0}", fbProduct.ResultMutiCode);
                        sSQl = sSQl + " UNION ALL";
                        sSQl = sSQl + " SELECT a.child_pcode AS pcode FROM product_set AS a";
                        sSQl = sSQl + " INNER JOIN";
                        sSQl = sSQl + " (SELECT a.code FROM product_m AS a";
                        sSQl = sSQl + " WHERE";
                        sSQl = sSQl + string.Format(" a.code  {0}", fbProduct.ResultMutiCode);
                        sSQl = sSQl + " GROUP BY a.code";
                        sSQl = sSQl + " ) AS b ON a.parent_pcode = b.code) AS a";
                        sSQl = sSQl + " GROUP BY a.pcode";
                        sSQl = sSQl + ") as j2";
                        sSQl = sSQl + " ON p.code = j2.pcode )";
                    }

                    // pl.scode is matched to sh, the receiving storehouse, together with the
                    // sending office ocode_o.
                    sSQl = sSQl + " LEFT JOIN product_loadplace AS pl ON (pl.scode = sh.code AND pl.ocode = s.ocode_o AND pl.pcode = s.pcode)";
                    sSQl = sSQl + ")";
                    isChecked = chkTerm.IsChecked;
                    if (isChecked.GetValueOrDefault() == true & isChecked.HasValue == true)
                    {
                        sSQl = sSQl + string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                    }
                    else
                    {
                        sSQl = sSQl + " WHERE 1 = 1 ";
                    }

                    // The same WMS condition as the move receipt drops moves whose source and
                    // destination codes concatenate to the same text.
                    if (GVar.ConfigDB.AddonWms)
                    {
                        sSQl = sSQl + " AND CONCAT(s.ocode_o, s.scode_o) <> CONCAT(s.ocode_i, s.scode_i)";
                    }

                    // Office and storehouse filters use the sending side, since this row is the
                    // issue.
                    if (cmbOffice.SelectedIndex > 0)
                    {
                        // SelectedValue is dereferenced directly here, as in the receipt branch.
                        sSQl = sSQl + " AND s.ocode_o = " + cmbOffice.SelectedValue.ToString();
                    }

                    if (cmbStoreHouses.SelectedIndex > 0)
                    {
                        // The storehouse filter tests the sending storehouse scode_o.
                        sSQl = sSQl + " AND s.scode_o = " + cmbStoreHouses.SelectedValue.ToString();
                    }

                    if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                    {
                        if (fbProduct.Code == string.Empty || int.Parse(fbProduct.Code) == 0)
                        {
                            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                            {
                                sSQl = sSQl + " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                            }
                        }
                    }

                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
                    }

                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
                    }
                    #region [비고검색 => 창고이동出]
                    // Moves have no customer, so only remarks are searched here, with no customer
                    // or employee filter.
                    if (!string.IsNullOrEmpty(txtRemarks.Text))
                    {
                        sSQl = sSQl + " AND s.remarks LIKE '%" + sRemarks + "%'";
                    }
                    #endregion

                    #region [재고조정 => 재고조정出]
                    // Stock adjustment issue: negative stock_edit quantities, sect 3.
                    sSQl = sSQl + " UNION ALL";
                    // The quantity is negated so out_qty is positive: qty -5 gives out_qty 5.
                    sSQl = sSQl + " SELECT s.pcode AS keycode, s.scode, 0 AS in_qty, s.qty*-1 AS out_qty, s.dealdate, ";
                    // Unlike the adjustment receipt, which uses s.price, price and cost here read
                    // the column named by m_sCalcCol_Stock.
                    sSQl = sSQl + " s." + m_sCalcCol_Stock + " AS price, ";
                    sSQl = sSQl + " s." + m_sCalcCol_Stock + " AS cost_amt, ";
                    // remarks and remarks2 are combined the same way as in the adjustment receipt.
                    sSQl = sSQl + " IF(s.remarks2 = '', s.remarks, CONCAT(s.remarks, ', (', s.remarks2, ')')) AS remarks";
                    // inoutDiv 1 marks an issue, with a fixed label in cust_remarks.
                    sSQl = sSQl + ", '재고조정出' as cust_remarks, 1 As inoutDiv, s.data_created, s.data_updated, 3 AS sect, 0 AS slip_type, s.nidx AS midx, 0 AS `seq`";
                    sSQl = sSQl + ", 0 AS ccode";
                    sSQl = sSQl + " , s.data_creator, s.data_updater";
                    sSQl = sSQl + " , 1 AS ocode";
                    // loadplace is NULL here, while the adjustment receipt uses ''.
                    sSQl = sSQl + " , null AS loadplace";
                    if (GVar.ConfigDB.AddonBoxPrice)
                    {
                        sSQl = sSQl + ",0 AS box_price";
                    }
                    if (GVar.ConfigDB.AddonExpriation)
                    {
                        sSQl = sSQl + ", '' AS expriation_date_bigo";
                    }
                    if (GVar.ConfigDB.AddonLotManage)
                    {
                        sSQl = sSQl + ", '' AS lot_code_bigo";
                    }
                    sSQl = sSQl + ", 0 as cust_charge_code, 0 as charge_code";
                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        sSQl = sSQl + ", 0 AS fish_qty";
                    }
                    // s.qty*-1 is positive for every row kept by qty < 0, so inoutDiv_temp is
                    // always 1 here.
                    sSQl = sSQl + ", case when s.qty*-1 >= 0 then 1 else 0 end AS inoutDiv_temp";
                    sSQl = sSQl + ", p.norm as pnorm";


                    // The adjustment office fills officeNameOut and officeName.
                    sSQl = sSQl + ", '' As officeNameIn, o_out.comp_name AS officeNameOut, o_out.comp_name As officeName";

                    // Two fixed parentheses, this one and the next, close after the product_m and
                    // o_out joins.
                    sSQl = sSQl + " FROM (";

                    // The second fixed "(" of this branch.
                    sSQl = sSQl + "(";
                    if (GVar.ConfigDB.AddonOfficesDirector)
                    {
                        sSQl = sSQl + "(";
                    }
                    if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                    {
                        sSQl = sSQl + "(";
                    }
                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sSQl = sSQl + "(";
                    }
                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sSQl = sSQl + "(";
                    }
                    if ((fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0) || (fbProduct.Text != string.Empty))
                    {
                        sSQl = sSQl + "(";
                    }

                    // stock_edit rows are the base, as in the adjustment receipt.
                    sSQl = sSQl + " stock_edit as s";
                    sSQl = sSQl + " INNER JOIN product_m as p on (s.pcode = p.code AND p.set_yn = 0)";

                    sSQl = sSQl + ")";

                    // The office is joined as o_out because this row is an issue.
                    sSQl = sSQl + " INNER JOIN offices AS o_out ON (s.ocode = o_out.code)";
                    sSQl = sSQl + ")";

                    // Sub-office rule on the adjustment's own ocode.
                    if (GVar.ConfigDB.AddonOfficesDirector)
                    {
                        sSQl = sSQl + " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                        sSQl = sSQl + ")";
                    }
                    if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                        sSQl = sSQl + ")";
                    }

                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                        sSQl = sSQl + ")";
                    }

                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                        sSQl = sSQl + ")";
                    }

                    if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                    {
                        if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                        {
                            sSQl = sSQl + " INNER JOIN (SELECT a.pcode FROM(";
                            sSQl = sSQl + " SELECT a.code AS pcode FROM product_m AS a";
                            sSQl = sSQl + " WHERE";
                            sSQl = sSQl + " a.code = " + fbProduct.Code;
                            sSQl = sSQl + " UNION ALL";
                            sSQl = sSQl + " SELECT a.child_pcode AS pcode FROM product_set AS a";
                            sSQl = sSQl + " INNER JOIN";
                            sSQl = sSQl + " (SELECT a.code FROM product_m AS a";
                            sSQl = sSQl + " WHERE";
                            sSQl = sSQl + " a.code = " + fbProduct.Code;
                            sSQl = sSQl + " GROUP BY a.code";
                            sSQl = sSQl + " ) AS b ON a.parent_pcode = b.code) AS a";
                            sSQl = sSQl + " GROUP BY a.pcode";
                            sSQl = sSQl + ") AS j2 ";
                            sSQl = sSQl + " ON p.code = j2.pcode )";
                        }
                        else if (fbProduct.Text != string.Empty)
                        {
                            sSQl = sSQl + " INNER JOIN ( SELECT a.pcode FROM(";
                            sSQl = sSQl + " SELECT a.code AS pcode FROM product_m AS a";
                            sSQl = sSQl + " WHERE";
                            sSQl = sSQl + " a.name LIKE '" + sProductName + "'";
                            sSQl = sSQl + " UNION ALL";
                            sSQl = sSQl + " SELECT a.child_pcode AS pcode FROM product_set AS a";
                            sSQl = sSQl + " INNER JOIN";
                            sSQl = sSQl + " (SELECT a.code FROM product_m AS a";
                            sSQl = sSQl + " WHERE";
                            sSQl = sSQl + " a.name LIKE '" + sProductName + "'";
                            sSQl = sSQl + " GROUP BY a.code";
                            sSQl = sSQl + " ) AS b ON a.parent_pcode = b.code) AS a";
                            sSQl = sSQl + " GROUP BY a.pcode";
                            sSQl = sSQl + ") AS j2 ";
                            sSQl = sSQl + " ON p.code = j2.pcode )";
                        }
                    }
                    else
                    {
                        sSQl = sSQl + " INNER JOIN  ( SELECT a.pcode FROM (";
                        sSQl = sSQl + " SELECT a.code AS pcode FROM product_m AS a";
                        sSQl = sSQl + " WHERE";
                        sSQl = sSQl + string.Format(" a.code  {0}", fbProduct.ResultMutiCode);
                        sSQl = sSQl + " UNION ALL";
                        sSQl = sSQl + " SELECT a.child_pcode AS pcode FROM product_set AS a";
                        sSQl = sSQl + " INNER JOIN";
                        sSQl = sSQl + " (SELECT a.code FROM product_m AS a";
                        sSQl = sSQl + " WHERE";
                        sSQl = sSQl + string.Format(" a.code  {0}", fbProduct.ResultMutiCode);
                        sSQl = sSQl + " GROUP BY a.code";
                        sSQl = sSQl + " ) AS b ON a.parent_pcode = b.code) AS a";
                        sSQl = sSQl + " GROUP BY a.pcode";
                        sSQl = sSQl + ") as j2";
                        sSQl = sSQl + " ON p.code = j2.pcode ) ";
                    }

                    // No LEFT JOIN closes this FROM clause, so WHERE follows the product joins
                    // directly.
                    isChecked = chkTerm.IsChecked;
                    if (isChecked.GetValueOrDefault() == true & isChecked.HasValue == true)
                    {
                        sSQl = sSQl + string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                    }
                    else
                    {
                        sSQl = sSQl + " WHERE 1 = 1 ";
                    }
                    // Office and storehouse filters apply to the adjustment's own codes.
                    if (cmbOffice.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND s.ocode = " + cmbOffice.SelectedValue.ToString();
                    }

                    if (cmbStoreHouses.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND s.scode = " + cmbStoreHouses.SelectedValue.ToString();
                    }

                    if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                    {
                        if (fbProduct.Code == string.Empty || int.Parse(fbProduct.Code) == 0)
                        {
                            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                            {
                                sSQl = sSQl + " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                            }
                        }
                    }

                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
                    }

                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
                    }

                    // Only decreases are listed here, the counterpart of qty > 0 on the receipt
                    // side.
                    sSQl = sSQl + " AND s.qty < 0";
                    #region [비고검색 => 재고조정出]
                    if (!string.IsNullOrEmpty(txtRemarks.Text))
                    {
                        sSQl = sSQl + " AND s.remarks LIKE '%" + sRemarks + "%'";
                    }
                    #endregion
                    #endregion
                }
                #endregion
                #region [묶음 출고]
                // Bundle issue: one row per component in sale_d_set under each sale line. This
                // branch is added whether or not a customer is selected, unlike moves and
                // adjustments.
                sSQl = sSQl + " UNION ALL";
                // keycode is the component pcode and out_qty its quantity, with dealdate from the
                // sale header.
                sSQl = sSQl + " SELECT ds.pcode AS keycode, s.scode, 0 AS in_qty, ds.qty AS out_qty, m.dealdate";

                // The same VAT checkbox as the plain sale branch is read again for component
                // prices.
                isChecked = chkNoSaleVat.IsChecked;
                if (isChecked.GetValueOrDefault() == true & isChecked.HasValue == true)
                {
                    // The correlated subquery counts the component rows of this sale line. Exactly
                    // one component takes its price from the line total; several components use
                    // product_d's saleprice.
                    sSQl = sSQl + ",  (CASE WHEN (SELECT COUNT(*) FROM sale_d_set as sd2 WHERE sd2.midx = s.midx AND sd2.seq = s.seq ) = 1 ";
                    // With one component, tot_amt 6000, vat 0 and ds.qty 3 give 2000. With
                    // several, the price is d.saleprice of the office-matched product_d row.
                    sSQl = sSQl + "  THEN IFNULL((s.tot_amt - s.vat) / ds.qty , 0) ELSE d.saleprice END) as price ";
                    // If the component's m_sCalcCol column holds -1, the line total is spread over
                    // ds2.qty1, the sum of all component quantities of the line: 12000 over
                    // components of 2 and 4 gives 12000 / 6 = 2000. Otherwise the stored value is
                    // divided by the component's own qty.
                    sSQl = sSQl + ", IFNULL(IF(ds." + m_sCalcCol + " = -1, (s.tot_amt - s.vat) / ds2.qty1, ds." + m_sCalcCol + " / ds.qty), 0) AS cost_amt";
                }
                else
                {
                    sSQl = sSQl + ",  (CASE WHEN (SELECT COUNT(*) FROM sale_d_set as sd2 WHERE sd2.midx = s.midx AND sd2.seq = s.seq ) = 1 ";
                    sSQl = sSQl + "  THEN IFNULL(s.tot_amt / ds.qty , 0) ELSE d.saleprice END) as price ";
                    // Gross variant of the same cost rule, using the full tot_amt.
                    sSQl = sSQl + ", IFNULL(IF(ds." + m_sCalcCol + " = -1, s.tot_amt / ds2.qty1, ds." + m_sCalcCol + " / ds.qty), 0) AS cost_amt";
                }
                // remarks come from the parent sale line.
                sSQl = sSQl + ", s.remarks, ";
                sSQl = sSQl + " CASE p.set_yn ";
                // Here set_yn belongs to the component product, because p is joined on ds.pcode.
                // For 0 the label adds the parent line's pcode in brackets, its pname and a fixed
                // suffix.
                sSQl = sSQl + " WHEN 0 THEN CONCAT( " + sSQL1 + ", ' / [', s.pcode , ']', s.pname, '의 구성품')";
                // For 1 and 2 the label adds the parent line's name and quantity, as in the
                // purchase component branch; other set_yn values give NULL.
                sSQl = sSQl + " WHEN 1 THEN CONCAT( " + sSQL1 + ", ' / 세트: ', s.pname, ' (', s.qty, ')')";
                sSQl = sSQl + " WHEN 2 THEN";
                sSQl = sSQl + "     CASE  p.boru_x_box_yn";
                sSQl = sSQl + "         WHEN 0 THEN CONCAT( " + sSQL1 + ", ' / 볼: ', s.pname, ' (', s.qty, ')')";
                sSQl = sSQl + "         WHEN 1 THEN CONCAT( " + sSQL1 + ", ' / 박스: ', s.pname, ' (', s.qty, ')') ";
                sSQl = sSQl + "         END  ";
                sSQl = sSQl + " END AS cust_remarks, ";
                // midx and seq come from the component row, which shares them with its parent
                // line.
                sSQl = sSQl + " 1 As inoutDiv, s.data_created, s.data_updated, 1 AS sect,  s.slip_type, ds.midx, ds.`seq`";
                // ccode is the sale header's customer.
                sSQl = sSQl + ", m.ccode";
                sSQl = sSQl + " , s.data_creator, s.data_updater";
                sSQl = sSQl + " , m.ocode AS ocode";
                // loadplace is looked up for the parent line's pcode, not the component's.
                sSQl = sSQl + " , pl.loadplace";
                if (GVar.ConfigDB.AddonBoxPrice)
                {
                    sSQl = sSQl + ",s.box_price AS box_price";
                }
                if (GVar.ConfigDB.AddonExpriation)
                {
                    sSQl = sSQl + ", '' AS expriation_date_bigo";
                }
                if (GVar.ConfigDB.AddonLotManage)
                {
                    sSQl = sSQl + ", '' AS lot_code_bigo";
                }
                // Employee columns come from the customer and the parent sale line.
                sSQl = sSQl + ", IFNULL(c.charge_code, 0) AS cust_charge_code, IFNULL(s.charge_code, 0) AS charge_code";
                if (GVar.ConfigDB.AddonWeblink)
                {
                    sSQl = sSQl + ", s.fish_qty";
                }
                // inoutDiv_temp follows the sign of the parent line's qty, not the component's.
                sSQl = sSQl + ", case when s.qty >= 0 then 1 else 0 end AS inoutDiv_temp";
                sSQl = sSQl + ", s.pnorm";


                // Issue rows show the header office as officeNameOut and officeName.
                sSQl = sSQl + ", '' As officeNameIn, o.comp_name AS officeNameOut, o.comp_name As officeName";

                // Optional parentheses come first, then one "(" plus seven in the sale_m fragment.
                // Those eight fixed ones close after sale_d, sale_d_set, product_m, product_d,
                // offices, ds2, customers and product_loadplace, each fragment ending with one
                // extra ")".
                sSQl = sSQl + " FROM ";
                // Only the office-director add-on, product category, product groups and product
                // restriction add parentheses here; customer categories are filtered without a
                // join.
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    sSQl = sSQl + "(";
                }

                if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                {
                    sSQl = sSQl + "(";
                }
                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    sSQl = sSQl + "(";
                }
                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    sSQl = sSQl + "(";
                }
                if ((fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0) || (fbProduct.Text != string.Empty))
                {
                    sSQl = sSQl + "(";
                }
                // The single fixed "(" that precedes the seven in the next fragment.
                sSQl = sSQl + "(";

                // The sale header is the innermost table of the nested join.
                sSQl = sSQl + "(((((((sale_m as m";
                // The first extra ")" closes one fixed parenthesis after the lines join.
                sSQl = sSQl + " INNER JOIN sale_d as s on (m.midx = s.midx))";
                // Components join their sale line on midx and seq.
                sSQl = sSQl + " INNER JOIN sale_d_set as ds on (s.midx = ds.midx AND s.seq = ds.seq))";
                // product_m is joined on the component pcode, so category filters below test the
                // component product.
                sSQl = sSQl + " INNER JOIN product_m as p on (ds.pcode = p.code))";
                // product_d supplies saleprice per office. A component without a matching
                // product_d row drops out, since this is an INNER JOIN.
                sSQl = sSQl + " INNER JOIN product_d as d on (ds.pcode = d.pcode ";
                // With an office selected, the product_d row of that office is used. SelectedValue
                // is dereferenced directly.
                if (cmbOffice.SelectedIndex > 0)
                {
                    sSQl = sSQl + " AND d.ocode = " + cmbOffice.SelectedValue.ToString();
                }
                else
                {
                    // Without an office selection, the row for the sale header's office is used.
                    sSQl = sSQl + " AND m.ocode = d.ocode";
                }

                // This ")" closes the ON clause, and the second one closes a fixed parenthesis.
                sSQl = sSQl + " )) ";
                // The header office for the office columns.
                sSQl = sSQl + " INNER JOIN offices AS o ON (m.ocode = o.code))";
                // ds2 sums the component quantities per sale line (midx, seq) and is the divisor
                // for the -1 cost fallback.
                sSQl = sSQl + " INNER JOIN (SELECT midx, seq, SUM(qty) AS qty1 FROM sale_d_set GROUP BY midx, seq) AS ds2 ON (s.midx = ds2.midx AND s.seq = ds2.seq))";

                // The office-director join and its closing ")" sit in one fragment here.
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    // Only sub-offices of the login office pass.
                    sSQl = sSQl + " INNER JOIN office_x_office ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";
                }

                // INNER JOIN on customers, as in the plain sale branch.
                sSQl = sSQl + " INNER JOIN customers as c on (m.ccode = c.code))";

                // The location join also closes a fixed parenthesis, since this branch ends its
                // fixed part here.
                sSQl = sSQl + " LEFT JOIN product_loadplace AS pl ON (pl.ocode = m.ocode AND pl.scode = s.scode AND pl.pcode = s.pcode))";

                // Category joins here carry their own ")" in the same fragment, unlike the slip
                // branches above.
                if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                {
                    // pc is joined on the component product's category.
                    sSQl = sSQl + " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
                }

                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    sSQl = sSQl + " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code))";
                }

                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    sSQl = sSQl + " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code))";
                }

                // Product restriction on the component, with the three selection modes.
                if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                {
                    if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    {
                        sSQl = sSQl + " INNER JOIN (SELECT a.pcode FROM(";
                        sSQl = sSQl + " SELECT a.code AS pcode FROM product_m AS a";
                        sSQl = sSQl + " WHERE";
                        sSQl = sSQl + " a.code = " + fbProduct.Code;
                        sSQl = sSQl + " UNION ALL";
                        sSQl = sSQl + " SELECT a.child_pcode AS pcode FROM product_set AS a";
                        sSQl = sSQl + " INNER JOIN";
                        sSQl = sSQl + " (SELECT a.code FROM product_m AS a";
                        sSQl = sSQl + " WHERE";
                        sSQl = sSQl + " a.code = " + fbProduct.Code;
                        sSQl = sSQl + " GROUP BY a.code";
                        sSQl = sSQl + " ) AS b ON a.parent_pcode = b.code) AS a";
                        sSQl = sSQl + " GROUP BY a.pcode";
                        sSQl = sSQl + ") AS j2 ";
                        // j2 joins on p.code, the component product.
                        sSQl = sSQl + " ON p.code = j2.pcode )";
                    }
                    else if (fbProduct.Text != string.Empty)
                    {
                        sSQl = sSQl + " INNER JOIN ( SELECT a.pcode FROM(";
                        sSQl = sSQl + " SELECT a.code AS pcode FROM product_m AS a";
                        sSQl = sSQl + " WHERE";
                        sSQl = sSQl + " a.name LIKE '" + sProductName + "'";
                        sSQl = sSQl + " UNION ALL";
                        sSQl = sSQl + " SELECT a.child_pcode AS pcode FROM product_set AS a";
                        sSQl = sSQl + " INNER JOIN";
                        sSQl = sSQl + " (SELECT a.code FROM product_m AS a";
                        sSQl = sSQl + " WHERE";
                        sSQl = sSQl + " a.name LIKE '" + sProductName + "'";
                        sSQl = sSQl + " GROUP BY a.code";
                        sSQl = sSQl + " ) AS b ON a.parent_pcode = b.code) AS a";
                        sSQl = sSQl + " GROUP BY a.pcode";
                        sSQl = sSQl + ") AS j2 ";
                        sSQl = sSQl + " ON p.code = j2.pcode )";
                    }
                }
                else
                {
                    sSQl = sSQl + " INNER JOIN  ( SELECT a.pcode FROM (";
                    sSQl = sSQl + " SELECT a.code AS pcode FROM product_m AS a";
                    sSQl = sSQl + " WHERE";
                    sSQl = sSQl + string.Format(" a.code  {0}", fbProduct.ResultMutiCode);
                    sSQl = sSQl + " UNION ALL";
                    sSQl = sSQl + " SELECT a.child_pcode AS pcode FROM product_set AS a";
                    sSQl = sSQl + " INNER JOIN";
                    sSQl = sSQl + " (SELECT a.code FROM product_m AS a";
                    sSQl = sSQl + " WHERE";
                    sSQl = sSQl + string.Format(" a.code  {0}", fbProduct.ResultMutiCode);
                    sSQl = sSQl + " GROUP BY a.code";
                    sSQl = sSQl + " ) AS b ON a.parent_pcode = b.code) AS a";
                    sSQl = sSQl + " GROUP BY a.pcode";
                    sSQl = sSQl + ") as j2";
                    sSQl = sSQl + " ON p.code = j2.pcode )";
                }


                // The term filter uses the sale header date.
                isChecked = chkTerm.IsChecked;
                if (isChecked.GetValueOrDefault() == true & isChecked.HasValue == true)
                {
                    sSQl = sSQl + string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                }
                else
                {
                    sSQl = sSQl + " WHERE 1 = 1 ";
                }

                // Customer filter on the sale header's ccode.
                if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                {
                    if (fbCustomersBuy.Code != "" && fbCustomersBuy.Code != null)
                    {
                        sSQl = sSQl + string.Format(" and m.ccode = {0}", fbCustomersBuy.Code);
                    }
                }
                else
                {
                    sSQl = sSQl + string.Format(" and m.ccode {0}", fbCustomersBuy.ResultMutiCode);
                }

                // Header office filter. Without a selection, product_d is matched to the header
                // office instead, so both paths tie the price row to an office.
                if (cmbOffice.SelectedIndex > 0)
                {
                    sSQl = sSQl + " AND m.ocode = " + cmbOffice.SelectedValue.ToString();
                }

                if (cmbCustomerCategory.SelectedIndex > 0)
                {
                    sSQl = sSQl + " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue?.ToString();
                }

                if (cmbCustomerCategory2.SelectedIndex > 0)
                {
                    sSQl = sSQl + " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue?.ToString();
                }

                if (cmbCustomerCategory3.SelectedIndex > 0)
                {
                    sSQl = sSQl + " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue?.ToString();
                }

                // Line storehouse filter, with SelectedValue dereferenced directly.
                if (cmbStoreHouses.SelectedIndex > 0)
                {
                    sSQl = sSQl + " AND s.scode = " + cmbStoreHouses.SelectedValue.ToString();
                }

                // Category prefix filter on the component product.
                if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                {
                    if (fbProduct.Code == string.Empty || int.Parse(fbProduct.Code) == 0)
                    {
                        if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                        {
                            sSQl = sSQl + " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                        }
                    }
                }

                if (cmbProductGroup1.SelectedIndex > 0)
                {
                    sSQl = sSQl + " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
                }

                if (cmbProductGroup2.SelectedIndex > 0)
                {
                    sSQl = sSQl + " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
                }
                // Zero-quantity components are dropped; the parent line's qty is not tested here.
                sSQl = sSQl + " AND ds.qty <> 0";
                #region [비고검색 => 묶음 출고]
                // Remarks search on the parent sale line.
                if (!string.IsNullOrEmpty(txtRemarks.Text))
                {
                    sSQl = sSQl + " AND s.remarks LIKE '%" + sRemarks + "%'";
                }
                #endregion
                #region [담당자 검색]
                // Employee filter on the customer's charge fields.
                if (CmbUserType.SelectedIndex == 0)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        sSQl = sSQl + string.Format(" AND c.charge_code = {0}", fbEmployees.Code);
                    }
                }
                else if (CmbUserType.SelectedIndex == 1)
                {
                    if (fbEmployees.Code != "" && fbEmployees.Code != null)
                    {
                        sSQl = sSQl + string.Format(" AND c.charge_code2 = {0}", fbEmployees.Code);
                    }
                }
                #endregion
                #endregion

                #region [역생산]

                // Issue side of production, added under the same two add-ons as the receipt side.
                if (GVar.ConfigDB.AddonJejoPro || GVar.ConfigDB.AddonBritetiaCST)
                {
                    // Reverse production issue: makelist_m headers with makemode 1 joined to their
                    // makelist_d lines.
                    sSQl = sSQl + " UNION ALL";
                    sSQl = sSQl + " SELECT";
                    // keycode and scode come from the header, so the header product is the item
                    // issued.
                    sSQl = sSQl + " m.pcode AS keycode, m.scode,";
                    // The header's qty - badqty is issued once per detail line, because the detail
                    // join repeats the header for each line.
                    sSQl = sSQl + " 0 AS in_qty, m.qty - m.badqty AS out_qty, m.dealdate,";
                    // Price and cost come from the header column named by m_sCalcCol_Stock.
                    sSQl = sSQl + " m." + m_sCalcCol_Stock + " AS price, ";
                    sSQl = sSQl + " m." + m_sCalcCol_Stock + " AS cost_amt, ";
                    // remarks names the header product pm with its norm and the line ratio
                    // qty/unitqty rounded to 4 places: qty 10 and unitqty 4 give 2.5000. A zero
                    // unitqty gives NULL in MySQL, and CONCAT then returns NULL.
                    sSQl = sSQl + " CONCAT('역생산: ', pm.name, ' ', pm.norm, '(', ROUND(s.qty/s.unitqty, 4), ')') AS remarks,";
                    // A fixed label fills cust_remarks.
                    sSQl = sSQl + " '역생산 출고' AS cust_remarks,";
                    sSQl = sSQl + " 1 AS inoutDiv,";
                    // sect 2 here, while the reverse-production receipt uses sect 4; midx is the
                    // header index with seq 0.
                    sSQl = sSQl + " m.data_created, m.data_updated, 2 AS sect, 0 AS slip_type, m.midx, 0 AS seq, IFNULL(m.ccode , 0) as ccode, m.data_creator, m.data_updater, m.ocode AS ocode, pl.loadplace";
                    if (GVar.ConfigDB.AddonBoxPrice)
                    {
                        sSQl = sSQl + ",0 AS box_price";
                    }
                    if (GVar.ConfigDB.AddonExpriation)
                    {
                        sSQl = sSQl + ", '' AS expriation_date_bigo";
                    }
                    if (GVar.ConfigDB.AddonLotManage)
                    {
                        sSQl = sSQl + ", '' AS lot_code_bigo";
                    }
                    // charge_code is the header's data_creator, as in the receipt branches.
                    sSQl = sSQl + ", IFNULL(c.charge_code, 0) AS cust_charge_code, IFNULL(m.data_creator, 0) AS charge_code";
                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        sSQl = sSQl + ", 0 AS fish_qty";
                    }
                    // inoutDiv_temp follows the sign of the header qty.
                    sSQl = sSQl + ", case when m.qty >= 0 then 1 else 0 end AS inoutDiv_temp";
                    sSQl = sSQl + ", p.norm as pnorm";


                    // The office names come from the header office.
                    sSQl = sSQl + ", '' As officeNameIn, o.comp_name AS officeNameOut, o.comp_name As officeName";

                    // Header first, then its detail lines.
                    sSQl = sSQl + " FROM makelist_m AS m";
                    // The detail join is what repeats each header row once per line.
                    sSQl = sSQl + " INNER JOIN makelist_d AS s ON(m.midx = s.midx)";
                    // p and pm both join the header's pcode in this branch, so category filters
                    // and remarks refer to the same product.
                    sSQl = sSQl + " INNER JOIN product_m AS p on (m.pcode = p.code)";
                    // pm supplies the name and norm used in the remarks text.
                    sSQl = sSQl + " INNER JOIN product_m AS pm ON(m.pcode = pm.code)";
                    // The offices join uses the header's office.
                    sSQl = sSQl + " INNER JOIN offices AS o ON (m.ocode = o.code)";
                    if (GVar.ConfigDB.AddonOfficesDirector)
                    {
                        // The office-director join uses the header office here, unlike the receipt
                        // branch, which uses the line's office.
                        sSQl = sSQl + " INNER JOIN office_x_office ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                    }

                    if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                    }

                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                    }

                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                    }

                    // LEFT JOIN customers, with the same effect of WHERE filters on c as in the
                    // receipt branches.
                    sSQl = sSQl + " LEFT JOIN customers AS c on (m.ccode = c.code)";


                    if (cmbCustomerCategory.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " LEFT JOIN customer_category as cc on (c.cust_cate_code = cc.code)";
                    }

                    if (cmbCustomerCategory2.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " LEFT JOIN customer_category2 as cc2 on (c.cust_cate2_code = cc2.code)";
                    }

                    if (cmbCustomerCategory3.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " LEFT JOIN customer_category3 as cc3 on (c.cust_cate3_code = cc3.code)";
                    }

                    // Location for the header's office, storehouse and product.
                    sSQl = sSQl + " LEFT JOIN product_loadplace AS pl ON (pl.ocode = m.ocode AND pl.scode = m.scode AND pl.pcode = m.pcode)";

                    isChecked = chkTerm.IsChecked;
                    if (isChecked.GetValueOrDefault() == true & isChecked.HasValue == true)
                    {
                        sSQl = sSQl + string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                    }
                    else
                    {
                        sSQl = sSQl + " WHERE 1 = 1 ";
                    }
                    // Only reverse-production headers, makemode 1.
                    sSQl = sSQl + " AND m.makemode = " + ((int)MakeMode.Return).ToString();

                    if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                    {
                        if (fbCustomersBuy.Code != "" && fbCustomersBuy.Code != null)
                        {
                            sSQl = sSQl + string.Format(" and m.ccode = {0}", fbCustomersBuy.Code);
                        }
                    }
                    else
                    {
                        sSQl = sSQl + string.Format(" and m.ccode {0}", fbCustomersBuy.ResultMutiCode);
                    }

                    if (cmbCustomerCategory.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue?.ToString();
                    }

                    if (cmbCustomerCategory2.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue?.ToString();
                    }

                    if (cmbCustomerCategory3.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue?.ToString();
                    }


                    // Office and storehouse filters test the header.
                    if (cmbOffice.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND m.ocode = " + cmbOffice.SelectedValue?.ToString();
                    }

                    // The storehouse filter tests the header storehouse the product leaves from.
                    if (cmbStoreHouses.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND m.scode = " + cmbStoreHouses.SelectedValue?.ToString();
                    }

                    if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                    {
                        // The product filter tests the header product directly.
                        if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                        {
                            // Exact match on the header pcode.
                            sSQl = sSQl + " AND m.pcode = " + fbProduct.Code;
                        }
                        else
                        {
                            if (fbProduct.Text != string.Empty)
                            {
                                sSQl = sSQl + " AND p.name LIKE '" + sProductName + "'";
                            }

                            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                            {
                                sSQl = sSQl + " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                            }
                        }
                    }
                    else
                    {
                        sSQl = sSQl + string.Format(" AND m.pcode  {0}", fbProduct.ResultMutiCode);
                    }

                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
                    }

                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
                    }


                    // Filters on the header qty.
                    sSQl = sSQl + " AND  m.qty <> 0";

                    #region [담당자 검색]
                    if (CmbUserType.SelectedIndex == 0)
                    {
                        if (fbEmployees.Code != "" && fbEmployees.Code != null)
                        {
                            sSQl = sSQl + string.Format(" AND c.charge_code = {0}", fbEmployees.Code);
                        }
                    }
                    else if (CmbUserType.SelectedIndex == 1)
                    {
                        if (fbEmployees.Code != "" && fbEmployees.Code != null)
                        {
                            sSQl = sSQl + string.Format(" AND c.charge_code2 = {0}", fbEmployees.Code);
                        }
                    }
                    #endregion
                    #region [비고검색 => 역생산]
                    // The remarks search matches the header product's name pm.name rather than any
                    // remarks column.
                    if (!string.IsNullOrEmpty(txtRemarks.Text))
                    {
                        // The escaped remark text is wrapped in % on both sides, so any part of
                        // the name matches.
                        sSQl = sSQl + " AND pm.name LIKE '%" + sRemarks + "%'";
                    }
                    #endregion
                    #region [생산]
                    // Production issue: components consumed by normal production (makemode 0).
                    // Each makelist_d line issues its own product and qty from its own storehouse.
                    sSQl = sSQl + " UNION ALL";
                    sSQl = sSQl + " SELECT";
                    // keycode and scode come from the detail line.
                    sSQl = sSQl + " s.pcode AS keycode, s.scode, ";
                    // out_qty is the line qty, with no defect deduction.
                    sSQl = sSQl + " 0 AS in_qty, s.qty AS out_qty, m.dealdate,";
                    sSQl = sSQl + " s." + m_sCalcCol_Stock + " AS price, ";
                    sSQl = sSQl + " s." + m_sCalcCol_Stock + " AS cost_amt, ";
                    // remarks names the finished product pm and the line's qty/unitqty ratio,
                    // built as in the reverse-production issue.
                    sSQl = sSQl + " CONCAT('생산: ', pm.name, ' ', pm.norm, '(', ROUND(s.qty/s.unitqty, 4), ')') AS remarks,";
                    sSQl = sSQl + " '생산출고' AS cust_remarks,";
                    sSQl = sSQl + " 1 AS inoutDiv,";
                    // ocode is the line's own office, while officeName comes from the header
                    // office join.
                    sSQl = sSQl + " s.data_created, s.data_updated, 2 AS sect, 0 AS slip_type, s.midx, s.seq, IFNULL(m.ccode , 0) as ccode, s.data_creator, s.data_updater, s.ocode AS ocode, pl.loadplace";
                    if (GVar.ConfigDB.AddonBoxPrice)
                    {
                        sSQl = sSQl + ",0 AS box_price";
                    }
                    if (GVar.ConfigDB.AddonExpriation)
                    {
                        sSQl = sSQl + ", '' AS expriation_date_bigo";
                    }
                    if (GVar.ConfigDB.AddonLotManage)
                    {
                        sSQl = sSQl + ", '' AS lot_code_bigo";
                    }
                    // charge_code is the header's data_creator.
                    sSQl = sSQl + ", IFNULL(c.charge_code, 0) AS cust_charge_code, IFNULL(m.data_creator, 0) AS charge_code";
                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        sSQl = sSQl + ", 0 AS fish_qty";
                    }
                    // inoutDiv_temp follows the sign of the line qty.
                    sSQl = sSQl + ", case when s.qty >= 0 then 1 else 0 end AS inoutDiv_temp";
                    sSQl = sSQl + ", p.norm as pnorm";

                    // The office names come from the header office.
                    sSQl = sSQl + ", '' As officeNameIn, o.comp_name AS officeNameOut, o.comp_name As officeName";

                    // Header and lines again, one row per line.
                    sSQl = sSQl + " FROM makelist_m AS m";
                    // Lines join their header on midx.
                    sSQl = sSQl + " INNER JOIN makelist_d AS s on (m.midx = s.midx)";
                    // p is the component product on the line.
                    sSQl = sSQl + " INNER JOIN product_m AS p on (s.pcode = p.code)";
                    // pm is the finished product on the header.
                    sSQl = sSQl + " INNER JOIN product_m AS pm ON(m.pcode = pm.code)";
                    sSQl = sSQl + " INNER JOIN offices AS o ON (m.ocode = o.code)";
                    if (GVar.ConfigDB.AddonOfficesDirector)
                    {
                        // The office-director join uses the line office.
                        sSQl = sSQl + " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                    }

                    if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                    }

                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                    }

                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                    }

                    sSQl = sSQl + " LEFT JOIN customers AS c on (m.ccode = c.code)";


                    if (cmbCustomerCategory.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " LEFT JOIN customer_category as cc on (c.cust_cate_code = cc.code)";
                    }

                    if (cmbCustomerCategory2.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " LEFT JOIN customer_category2 as cc2 on (c.cust_cate2_code = cc2.code)";
                    }

                    if (cmbCustomerCategory3.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " LEFT JOIN customer_category3 as cc3 on (c.cust_cate3_code = cc3.code)";
                    }

                    // Location for the line's office, storehouse and product.
                    sSQl = sSQl + " LEFT JOIN product_loadplace AS pl ON (pl.ocode = s.ocode AND pl.scode = s.scode AND pl.pcode = s.pcode)";

                    isChecked = chkTerm.IsChecked;
                    if (isChecked.GetValueOrDefault() == true & isChecked.HasValue == true)
                    {
                        sSQl = sSQl + string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                    }
                    else
                    {
                        sSQl = sSQl + " WHERE 1 = 1 ";
                    }
                    // Only normal production headers, makemode 0.
                    sSQl = sSQl + " AND m.makemode = " + ((int)MakeMode.Make).ToString();

                    if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                    {
                        if (fbCustomersBuy.Code != "" && fbCustomersBuy.Code != null)
                        {
                            sSQl = sSQl + string.Format(" and m.ccode = {0}", fbCustomersBuy.Code);
                        }
                    }
                    else
                    {
                        sSQl = sSQl + string.Format(" and m.ccode {0}", fbCustomersBuy.ResultMutiCode);
                    }

                    if (cmbCustomerCategory.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue?.ToString();
                    }

                    if (cmbCustomerCategory2.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue?.ToString();
                    }

                    if (cmbCustomerCategory3.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue?.ToString();
                    }

                    // The office filter tests the line office.
                    if (cmbOffice.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND s.ocode = " + cmbOffice.SelectedValue?.ToString();
                    }

                    if (cmbStoreHouses.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND s.scode = " + cmbStoreHouses.SelectedValue?.ToString();
                    }

                    if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                    {
                        // The product filter tests the component on the line.
                        if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                        {
                            sSQl = sSQl + " AND s.pcode = " + fbProduct.Code;
                        }
                        else
                        {
                            if (fbProduct.Text != string.Empty)
                            {
                                sSQl = sSQl + " AND p.name LIKE '" + sProductName + "'";
                            }

                            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                            {
                                sSQl = sSQl + " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                            }
                        }
                    }
                    else
                    {
                        sSQl = sSQl + string.Format(" AND s.pcode  {0}", fbProduct.ResultMutiCode);
                    }

                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
                    }

                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
                    }


                    // Zero-quantity component lines are dropped.
                    sSQl = sSQl + " AND  s.qty <> 0";
                    #region [담당자 검색]
                    if (CmbUserType.SelectedIndex == 0)
                    {
                        if (fbEmployees.Code != "" && fbEmployees.Code != null)
                        {
                            sSQl = sSQl + string.Format(" AND c.charge_code = {0}", fbEmployees.Code);
                        }
                    }
                    else if (CmbUserType.SelectedIndex == 1)
                    {
                        if (fbEmployees.Code != "" && fbEmployees.Code != null)
                        {
                            sSQl = sSQl + string.Format(" AND c.charge_code2 = {0}", fbEmployees.Code);
                        }
                    }
                    #endregion
                    #endregion
                }
                #endregion

                #region [제조업 재고 연계 가상/실제 출고]
                // With JejoPro, the remarks search is appended to the production issue SELECT just
                // built, whose pm is the finished product; that SELECT is always present when
                // JejoPro is on.
                if (GVar.ConfigDB.AddonJejoPro)
                {
                    // Without a remark, no condition is added.
                    if (!string.IsNullOrEmpty(txtRemarks.Text))
                    {
                        // The escaped remark text is matched anywhere in the finished product's
                        // name.
                        sSQl = sSQl + " AND pm.name LIKE '%" + sRemarks + "%'";
                    }
                }
                #endregion
                #region [영작업 => 가상출고]
                // With the AddonBelnenor flag, lines from makeord_belnenor_w under sale_ord_m
                // headers are listed as issues of work-order material input.
                if (GVar.ConfigDB.AddonBelnenor)
                {
                    // Added after all production branches and whether or not a customer is
                    // selected.
                    sSQl = sSQl + " UNION ALL";
                    sSQl = sSQl + " SELECT";
                    sSQl = sSQl + " s.pcode AS keycode, s.scode, ";
                    // out_qty is the work line's qty, with dealdate from the sale_ord_m header.
                    sSQl = sSQl + " 0 AS in_qty, s.qty AS out_qty, m.dealdate,";
                    sSQl = sSQl + " s." + m_sCalcCol_Stock + " AS price, ";
                    sSQl = sSQl + " s." + m_sCalcCol_Stock + " AS cost_amt, ";
                    sSQl = sSQl + " '' AS remarks,";
                    // The label ends with the header midx in parentheses; midx 57 gives a label
                    // ending in '(57)'.
                    sSQl = sSQl + " CONCAT('공정원재료투입','_작업지시번호(', m.midx, ')') AS cust_remarks,";
                    sSQl = sSQl + " 1 AS inoutDiv,";
                    // sect 2, with midx and seq from the work line.
                    sSQl = sSQl + " s.data_created, s.data_updated, 2 AS sect, 0 AS slip_type, s.midx, s.seq, IFNULL(m.ccode , 0) as ccode, s.data_creator, s.data_updater, s.ocode AS ocode, pl.loadplace";
                    if (GVar.ConfigDB.AddonBoxPrice)
                    {
                        sSQl = sSQl + ",0 AS box_price";
                    }
                    if (GVar.ConfigDB.AddonExpriation)
                    {
                        sSQl = sSQl + ", '' AS expriation_date_bigo";
                    }
                    if (GVar.ConfigDB.AddonLotManage)
                    {
                        sSQl = sSQl + ", '' AS lot_code_bigo";
                    }
                    // charge_code is the header's data_creator.
                    sSQl = sSQl + ", IFNULL(c.charge_code, 0) AS cust_charge_code, IFNULL(m.data_creator, 0) AS charge_code";
                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        sSQl = sSQl + ", 0 AS fish_qty";
                    }
                    // inoutDiv_temp follows the sign of the work line qty.
                    sSQl = sSQl + ", case when s.qty >= 0 then 1 else 0 end AS inoutDiv_temp";
                    sSQl = sSQl + ", p.norm as pnorm";

                    // The office names come from the header office.
                    sSQl = sSQl + ", '' As officeNameIn, o.comp_name AS officeNameOut, o.comp_name As officeName";

                    // Dates, customer and header office come from sale_ord_m; storehouse, product
                    // and the office filter come from the work rows.
                    sSQl = sSQl + " FROM sale_ord_m AS m";
                    // Work rows join their header on midx.
                    sSQl = sSQl + " INNER JOIN makeord_belnenor_w AS s on (m.midx = s.midx)";

                    // The product is joined on the work line pcode.
                    sSQl = sSQl + " INNER JOIN product_m AS p on (s.pcode = p.code)";
                    sSQl = sSQl + " INNER JOIN offices AS o ON (m.ocode = o.code)";
                    // The office-director join uses the work line office.
                    if (GVar.ConfigDB.AddonOfficesDirector)
                    {
                        // Only sub-offices of the login office pass.
                        sSQl = sSQl + " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
                    }

                    if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
                    }

                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
                    }

                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
                    }

                    sSQl = sSQl + " LEFT JOIN customers AS c on (m.ccode = c.code)";


                    if (cmbCustomerCategory.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " LEFT JOIN customer_category as cc on (c.cust_cate_code = cc.code)";
                    }

                    if (cmbCustomerCategory2.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " LEFT JOIN customer_category2 as cc2 on (c.cust_cate2_code = cc2.code)";
                    }

                    if (cmbCustomerCategory3.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " LEFT JOIN customer_category3 as cc3 on (c.cust_cate3_code = cc3.code)";
                    }

                    // Location for the work line's office, storehouse and product.
                    sSQl = sSQl + " LEFT JOIN product_loadplace AS pl ON (pl.ocode = s.ocode AND pl.scode = s.scode AND pl.pcode = s.pcode)";

                    isChecked = chkTerm.IsChecked;
                    if (isChecked.GetValueOrDefault() == true & isChecked.HasValue == true)
                    {
                        sSQl = sSQl + string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                    }
                    else
                    {
                        sSQl = sSQl + " WHERE 1 = 1 ";
                    }

                    if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
                    {
                        if (fbCustomersBuy.Code != "" && fbCustomersBuy.Code != null)
                        {
                            sSQl = sSQl + string.Format(" and m.ccode = {0}", fbCustomersBuy.Code);
                        }
                    }
                    else
                    {
                        sSQl = sSQl + string.Format(" and m.ccode {0}", fbCustomersBuy.ResultMutiCode);
                    }

                    if (cmbCustomerCategory.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND c.cust_cate_code = " + cmbCustomerCategory.SelectedValue?.ToString();
                    }

                    if (cmbCustomerCategory2.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND c.cust_cate2_code = " + cmbCustomerCategory2.SelectedValue?.ToString();
                    }

                    if (cmbCustomerCategory3.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND c.cust_cate3_code = " + cmbCustomerCategory3.SelectedValue?.ToString();
                    }

                    // Office and storehouse filters test the work line.
                    if (cmbOffice.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND s.ocode = " + cmbOffice.SelectedValue?.ToString();
                    }

                    if (cmbStoreHouses.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND s.scode = " + cmbStoreHouses.SelectedValue?.ToString();
                    }

                    // Direct product match on the work line, without set expansion.
                    if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                    {
                        if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                        {
                            sSQl = sSQl + " AND s.pcode = " + fbProduct.Code;
                        }
                        else
                        {
                            if (fbProduct.Text != string.Empty)
                            {
                                sSQl = sSQl + " AND p.name LIKE '" + sProductName + "'";
                            }

                            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
                            {
                                sSQl = sSQl + " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                            }
                        }
                    }
                    else
                    {
                        sSQl = sSQl + string.Format(" AND s.pcode  {0}", fbProduct.ResultMutiCode);
                    }

                    if (cmbProductGroup1.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
                    }

                    if (cmbProductGroup2.SelectedIndex > 0)
                    {
                        sSQl = sSQl + " AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
                    }


                    // Zero-quantity work lines are dropped.
                    sSQl = sSQl + " AND  s.qty <> 0";

                    #region [담당자 검색]
                    // The employee filter runs on the customer's charge fields, so work orders
                    // without a customer never match it.
                    if (CmbUserType.SelectedIndex == 0)
                    {
                        if (fbEmployees.Code != "" && fbEmployees.Code != null)
                        {
                            sSQl = sSQl + string.Format(" AND c.charge_code = {0}", fbEmployees.Code);
                        }
                    }
                    else if (CmbUserType.SelectedIndex == 1)
                    {
                        if (fbEmployees.Code != "" && fbEmployees.Code != null)
                        {
                            sSQl = sSQl + string.Format(" AND c.charge_code2 = {0}", fbEmployees.Code);
                        }
                    }
                    #endregion
                }
                #endregion
                #endregion
            }

            // The ref parameter receives the finished SQL before the query runs, so the caller
            // holds the text even if execution then throws.
            sReturnSql = sSQl;
            // The whole statement runs as one query, and its result is returned as is.
            return GVar.Db.GetDataTable(sSQl, true, false);
        }
        #endregion
    }
}
