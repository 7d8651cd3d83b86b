/*
 * Builds and runs one aggregate SQL query that returns a signed quantity total for each product,
 * storehouse and office, and also for each rack and rack case when WMS is on, rounded to six
 * decimals. The query is a derived table made of UNION ALL branches, one per kind of stock record:
 * opening balance, stock edits, purchases, purchase set components, moves in and out, sales and
 * sale set components, plus manufacturing and an order work table behind add-on flags. Inflows
 * keep their sign and outflows are multiplied by -1. Every branch reads the same form controls and
 * GVar.ConfigDB flags, so the optional joins and filters must stay in step across branches. The
 * caller supplies extra conditions, a date range and a join fragment that is spliced into every
 * branch.
 */
using DevExpress.Data;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Scheduler;
using DevExpress.XtraReports.UI;
using J3Main;
using J3Main.Modules;
using MjWpfForms.ZipCode;
using System;
using System.Data;
using System.Drawing;
using System.Windows;
using System.Windows.Media;

namespace J3Main
{
    public partial class StockDailyReportUC : J3Main.MdiChildCommon
    {
        /// <summary>
        /// Returns the result as a DataTable with pcode, scode, ocode, rcode and rccode as text
        /// when WMS is on, and pre_qty. sWHERE is appended as is after the built-in WHERE of the
        /// opening, stock-edit, purchase and sale branches, and ', s.ocode' or ', m.ocode' follows
        /// it directly. It must therefore start with a connective such as AND, or with GROUP BY,
        /// and end with an open GROUP BY column list. sAddTable is a format string whose {0}
        /// receives the storehouse column name. sAddTable must not be null, because Regex.Matches
        /// throws on null input.
        /// </summary>
        private System.Data.DataTable GetPreQtySQL_Datatable(string sWHERE, string sDateFrom, string sDateTo, string sAddTable)
        {
            // Sets GetPreQtySQL_Dt to null at the start of every call; this method never assigns
            // it again and only returns the new table.
            GetPreQtySQL_Dt = null;
            // The statement grows by appending fragments in a fixed order. Most fragments begin
            // with a space, so adjacent pieces do not run together.
            String SQL = String.Empty;
            // Doubles every single quote in the product search text so it stays inside the quoted
            // LIKE pattern, for example a'b becomes a''b. A null Text becomes empty here, but the
            // later checks compare fbProduct.Text with string.Empty directly.
            string sProductText = (fbProduct.Text ?? string.Empty).Replace("'", "''");

            // The outer select regroups the rows from all branches and sums their pre_qty. A key
            // that appears in several branches ends up as one row: 10 from opening stock, 5 from
            // purchases and -3 from sales give 12.
            SQL += " SELECT a.pcode, a.scode";
            SQL += " , a.ocode";
            if (GVar.ConfigDB.AddonWms)
            {
                // With WMS on, rack and rack case are cast to text in the result. Every branch
                // below must then supply rcode and rccode in this same position, between ocode and
                // pre_qty, or the UNION ALL column counts would differ.
                SQL += ", CAST(a.rcode AS CHAR) AS rcode";
                SQL += ", CAST(a.rccode AS CHAR) AS rccode";
            }
            // Rounds the summed quantity to six decimal places. The derived table opens with the
            // '(' at the end of this fragment and is closed by ') As a' at the very end.
            SQL += ", ROUND(SUM(a.pre_qty),6) AS pre_qty FROM ( ";

            #region 1.입고(기초재고)
            // Opening-balance branch: reads stock_begin for a single year-month. Each branch
            // starts with a numeric iType tag followed by the same key columns, so the outer query
            // can stack the branches.
            SQL += " SELECT 1 AS iType, s.pcode, s.scode";
            SQL += " , s.ocode";
            if (GVar.ConfigDB.AddonWms)
            {
                // UNION ALL matches columns by position, not by name, so rack must come before
                // rack case here, as in the outer SELECT.
                SQL += ", s.rcode";
                SQL += ", s.rccode";
            }
            // sParenthesis opens in advance one '(' for every optional join that ends with its own
            // ')'. The nested join syntax ((A JOIN B) JOIN C) needs all opening parentheses before
            // the first table is written. One '(' is added for each case-insensitive occurrence of
            // JOIN in sAddTable, so each JOIN in that fragment must close one ')' itself.
            string sParenthesis = String.Empty;
            int nCountJoin = System.Text.RegularExpressions.Regex.Matches(sAddTable, "JOIN", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Count;
            sParenthesis = new string('(', nCountJoin);
            // One more '(' for the office_x_office join, whose fragment ends in '))': one ')'
            // closes its ON clause and the other closes this pre-opened parenthesis.
            if (GVar.ConfigDB.AddonOfficesDirector) sParenthesis += "(";
            // One more '(' for the product_category join. This test must stay identical to the one
            // that adds the join and to the one that adds the pc.code2 filter, or the parentheses
            // go out of balance or the alias pc is unknown. Example: one JOIN in sAddTable, the
            // office director flag on and a category chosen give '((('.
            if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0) sParenthesis += "(";
            // product_m is joined with set_yn = 0, so set products are excluded from this branch.
            // The base join closes its own parenthesis, so sParenthesis covers only the optional
            // joins.
            SQL += ", SUM(s.qty) AS pre_qty FROM " + sParenthesis + "(stock_begin AS s INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0))";
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                // The inner join keeps only rows whose office is listed as a sub_ocode of the
                // logged-in user's office; rows from every other office drop out. The office code
                // is inserted as a bare number.
                SQL += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
            }
            if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
            {
                // Makes the alias pc available for filters on pc.code2. The final ')' of this
                // fragment closes one pre-opened parenthesis.
                SQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
            }
            // Splices in the caller's join fragment with {0} set to scode, so any joined rows are
            // matched on this branch's storehouse column. An empty sAddTable adds nothing.
            SQL += string.Format(sAddTable, "scode");
            // The sentinel '0000-01-01' selects rows with yyyymm 0 and skips parsing. Any other
            // sDateFrom keeps its first six digits after the dashes are removed, so 'YYYY-MM-DD'
            // becomes the integer YYYYMM. Fewer than six characters make Substring throw, and
            // non-digits make int.Parse throw.
            if (sDateFrom == "0000-01-01")
            {
                SQL += " WHERE s.yyyymm = 000000 ";
            }
            else
            {
                SQL += " WHERE s.yyyymm = " + int.Parse(sDateFrom.Replace("-", "").Substring(0, 6));
            }
            // The office filter applies only when an office code is chosen. With no
            // multi-selection the single code is compared with '='. Otherwise ResultMutiCode is
            // appended right after the column, so it must already carry its own operator. Every
            // branch below repeats this shape with its own office column.
            if (fbOffices.Code != "" && fbOffices.Code != null)
            {
                if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
                {
                    // fbOffices.Code is inserted unquoted, so it must be numeric text for the
                    // statement to parse.
                    SQL += string.Format(" AND s.ocode = {0}", fbOffices.Code);
                    // When a join fragment is present, its pd rows are tied to the same office as
                    // the stock row, so the fragment must alias its table as pd and that table
                    // must expose ocode.
                    if (!string.IsNullOrEmpty(sAddTable))
                    {
                        SQL += string.Format(" AND s.ocode = pd.ocode");
                    }
                }
                else
                {
                    // ResultMutiCode follows the column name after a single space, for example a
                    // tail that starts with IN or '='.
                    SQL += string.Format(" AND s.ocode {0}", fbOffices.ResultMutiCode);
                    if (!string.IsNullOrEmpty(sAddTable))
                    {
                        SQL += string.Format(" AND s.ocode = pd.ocode");
                    }
                }
            }
            // The caller's conditions and GROUP BY list come next. ', s.ocode' then extends that
            // list, so opening rows are grouped per office as well.
            SQL += sWHERE;
            SQL += " , s.ocode";

            // Each fixed branch ends with UNION ALL so the next SELECT can follow. UNION ALL keeps
            // duplicate rows, so two sources that report identical quantities are both summed
            // instead of collapsing into one row.
            SQL += " UNION ALL";
            #endregion

            #region 2.추가입고
            // Stock-edit branch: stock_edit rows dated from sDateFrom to sDateTo, both ends
            // included, are summed with the sign they carry.
            SQL += " SELECT 2 AS iType, s.pcode, s.scode";
            SQL += " , s.ocode";
            if (GVar.ConfigDB.AddonWms)
            {
                SQL += ", s.rcode";
                SQL += ", s.rccode";
            }
            // Same FROM shape as the opening branch. sParenthesis is computed once and shared by
            // every branch, so each branch must add exactly the same optional joins under the same
            // conditions.
            SQL += ", SUM(s.qty) AS pre_qty FROM " + sParenthesis + "(stock_edit AS s INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0))";
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                SQL += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
            }
            if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
            {
                SQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
            }
            SQL += string.Format(sAddTable, "scode");
            // sDateFrom and sDateTo are strings, so string.Format ignores the yyyy-MM-dd specifier
            // and inserts them as passed. Callers must already pass them in a form the database
            // compares as dates.
            SQL += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
            if (fbOffices.Code != "" && fbOffices.Code != null)
            {
                if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
                {
                    SQL += string.Format(" AND s.ocode = {0}", fbOffices.Code);
                    if (!string.IsNullOrEmpty(sAddTable))
                    {
                        SQL += string.Format(" AND s.ocode = pd.ocode");
                    }
                }
                else
                {
                    SQL += string.Format(" AND s.ocode {0}", fbOffices.ResultMutiCode);
                    if (!string.IsNullOrEmpty(sAddTable))
                    {
                        SQL += string.Format(" AND s.ocode = pd.ocode");
                    }
                }
            }
            // Same caller-supplied tail as the opening branch, so sWHERE must hold only conditions
            // that are valid for stock_edit aliased as s.
            SQL += sWHERE;
            SQL += " , s.ocode";

            SQL += " UNION ALL";
            #endregion

            #region 3.매입
            // Purchase branch: buy_d lines joined to their buy_m header. The office and date come
            // from the header, so ocode is m.ocode, while the storehouse comes from the line.
            SQL += " SELECT 3 AS iType, s.pcode, s.scode";
            SQL += " , m.ocode";
            if (GVar.ConfigDB.AddonWms)
            {
                SQL += ", s.rcode";
                SQL += ", s.rccode";
            }
            // The two literal parentheses belong to the fixed joins buy_m to buy_d and to
            // product_m; sParenthesis adds the optional ones in front.
            SQL += ", SUM(s.qty) AS pre_qty FROM " + sParenthesis + "((buy_m AS m ";
            SQL += " INNER JOIN buy_d AS s ON (m.midx = s.midx)) INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0))";
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                // The office restriction here uses the header office m.ocode, the same column the
                // office filter and the grouping use.
                SQL += " INNER JOIN office_x_office ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
            }
            if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
            {
                SQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
            }
            SQL += string.Format(sAddTable, "scode");
            // The date range is taken from the purchase header, so every line of one slip falls in
            // or out together.
            SQL += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
            if (fbOffices.Code != "" && fbOffices.Code != null)
            {
                if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
                {
                    SQL += string.Format(" AND m.ocode = {0}", fbOffices.Code);
                    if (!string.IsNullOrEmpty(sAddTable))
                    {
                        SQL += string.Format(" AND m.ocode = pd.ocode");
                    }
                }
                else
                {
                    SQL += string.Format(" AND m.ocode {0}", fbOffices.ResultMutiCode);
                    if (!string.IsNullOrEmpty(sAddTable))
                    {
                        SQL += string.Format(" AND m.ocode = pd.ocode");
                    }
                }
            }
            SQL += sWHERE;
            // This branch has no trailing UNION ALL. The optional manufacturing branches and the
            // purchase-set branch each start with their own, so turning an add-on off never leaves
            // a dangling UNION ALL before ') As a'.
            SQL += " , m.ocode";

            #endregion

            #region 3-1.제조입고
            // Added only when either of the two add-on flags is set. Unlike the sWHERE branches,
            // these branches build their own storehouse, rack, product, category, maker and
            // product-type filters and their own GROUP BY from the form controls.
            if (GVar.ConfigDB.AddonJejoPro || GVar.ConfigDB.AddonBritetiaCST)
            {
                SQL += " UNION ALL";
                // makelist_d lines whose header has makemode 1 enter with a positive qty and iType
                // 9. The matching branch in 9-1-1 subtracts makelist_d lines whose header has
                // makemode 0.
                SQL += " SELECT 9 AS iType, s.pcode, s.scode";
                SQL += " , s.ocode";
                if (GVar.ConfigDB.AddonWms)
                {
                    SQL += ", s.rcode";
                    SQL += ", s.rccode";
                }
                SQL += " , SUM(s.qty) AS pre_qty";
                // Two literal parentheses match the fixed joins to makelist_d and to product_m.
                SQL += " FROM " + sParenthesis + "((makelist_m AS m";
                SQL += " INNER JOIN makelist_d AS s ON(m.midx = s.midx))";
                // product_m is joined here without set_yn = 0, so the manufacturing branches do
                // not exclude set products.
                SQL += " INNER JOIN product_m AS p ON(s.pcode = p.code))";
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    SQL += " INNER JOIN office_x_office as ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                }
                if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
                {
                    SQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
                }
                // The caller's join fragment is spliced in here too, so the count of JOIN words in
                // sParenthesis applies to this branch as well.
                SQL += string.Format(sAddTable, "scode");
                SQL += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
                // Only headers with makemode 1; the integer is written into the statement as a
                // literal.
                SQL += " AND m.makemode = " + (1);
                if (fbOffices.Code != "" && fbOffices.Code != null)
                {
                    if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
                    {
                        // The office filter compares the detail line's own ocode, while the pd tie
                        // below uses the header office m.ocode.
                        SQL += string.Format(" AND s.ocode = {0}", fbOffices.Code);
                        if (!string.IsNullOrEmpty(sAddTable))
                        {
                            SQL += string.Format(" AND m.ocode = pd.ocode");
                        }
                    }
                    else
                    {
                        SQL += string.Format(" AND s.ocode {0}", fbOffices.ResultMutiCode);
                        if (!string.IsNullOrEmpty(sAddTable))
                        {
                            SQL += string.Format(" AND m.ocode = pd.ocode");
                        }
                    }
                }
                // When the add-on flag tested here is set, the multi-select storehouse list is
                // used and its rendered condition is appended after s.scode. Otherwise the single
                // combo filters only when an entry past index 0 is chosen, so index 0 means no
                // storehouse filter.
                if (GVar.ConfigDB.AddonGoldentr)
                {
                    if (this.cmbStoreHouses_Multi.SelectedItems.Count > 0)
                    {
                        SQL += " AND s.scode " + FillComboBoxUtil.GetComboBoxEditString(this.cmbStoreHouses_Multi, false);
                    }
                }
                else
                {
                    if (this.cmbStoreHouses.SelectedIndex > 0) SQL += " AND s.scode = " + this.cmbStoreHouses.SelectedValue;
                }
                if (GVar.ConfigDB.AddonWms)
                {
                    // Rack and rack case filters apply only with WMS on. As with the storehouse
                    // combo, index 0 means no filter, and the selected value is inserted unquoted.
                    if (this.cmbRack.SelectedIndex > 0) SQL += " AND s.rcode = " + this.cmbRack.SelectedValue;
                    if (this.cmbRackCase.SelectedIndex > 0) SQL += " AND s.rccode = " + this.cmbRackCase.SelectedValue;
                }
                // Product filter precedence: a multi-selection wins. Without one, a product code
                // above 0 is matched exactly. Without a code, the typed name is searched, and the
                // category filter applies only when no name is typed. A null or non-numeric Code
                // makes int.Parse throw.
                if (this.fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                {
                    if (this.fbProduct.Code != string.Empty && int.Parse(this.fbProduct.Code) > 0)
                    {
                        SQL += " AND s.pcode = " + this.fbProduct.Code;
                    }
                    else
                    {
                        if (this.fbProduct.Text != string.Empty)
                        {
                            // The name search goes through product_set. It collects parent_pcode
                            // for every set whose child product name contains the text, so a row
                            // is kept when its product is a set with a matching child.
                            SQL += " AND s.pcode IN ( SELECT parent_pcode FROM product_set AS pset INNER JOIN product_m AS pm ON (pset.child_pcode = pm.code) WHERE pm.name LIKE '%" + sProductText;
                            SQL += "%' ";
                            // Unless chkViewNoPD is set, only children with stock_mng_yn true
                            // count, and only while no product code is selected.
                            if (fbProduct.Code == string.Empty && chkViewNoPD == false)
                            {
                                SQL += " AND pm.stock_mng_yn = true";
                            }
                            // The colour picker value is packed into an int from its A, R, G and B
                            // bytes with BitConverter, which follows the machine's byte order. On
                            // a little-endian machine A is the lowest byte, so A 255 with R, G and
                            // B at 0 gives 255. When all four bytes are 0 the result is 0 and the
                            // colour filter is skipped.
                            if (BitConverter.ToInt32(new byte[] { pceColer_code.Color.A, pceColer_code.Color.R, pceColer_code.Color.G, pceColer_code.Color.B }, 0) != 0) SQL += " AND pm.color_code = " + BitConverter.ToInt32(new byte[] { pceColer_code.Color.A, pceColer_code.Color.R, pceColer_code.Color.G, pceColer_code.Color.B }, 0);
                            SQL += " )";
                        }
                        if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
                        {
                            // The category filter keeps any pc.code2 that contains the selected
                            // value. It relies on the pc join added above under the same
                            // condition.
                            SQL += " AND pc.code2 LIKE '%" + this.cmbProductCategory.SelectedValue + "%'";
                        }
                    }
                }
                else
                {
                    // A multi-selection of products is appended as its own comparison tail after
                    // s.pcode, replacing every code, name and category test.
                    SQL += string.Format(" AND s.pcode  {0}", fbProduct.ResultMutiCode);
                }
                // The maker filter applies only when the combo shows text and an entry past index
                // 0 is selected.
                if (this.cmbMaker.Text != string.Empty && this.cmbMaker.SelectedIndex > 0) SQL += " AND p.maker_code = " + this.cmbMaker.SelectedValue;
                if (GVar.ConfigDB.AddonJejoPro)
                {
                    // When the flag tested here is set, a product-type filter applies if the
                    // selected value is not null and GMod.ConvertToInt gives 0 or more; a negative
                    // value means no filter.
                    if (this.cmbProdType.SelectedValue != null && GMod.ConvertToInt(this.cmbProdType.SelectedValue) >= 0)
                    {
                        SQL += string.Format(" AND p.prod_type = {0}", this.cmbProdType.SelectedValue);
                    }
                }
                // The branch groups by its own key columns, so it yields one row per product,
                // storehouse and office, and per rack and case with WMS on.
                SQL += " GROUP BY s.pcode, s.scode ";
                SQL += " , s.ocode";
                if (GVar.ConfigDB.AddonWms)
                {
                    SQL += ", s.rcode ";
                    SQL += ", s.rccode ";
                }

                SQL += " UNION ALL";
                // makelist_m header rows with makemode 0 enter with their good quantity, qty minus
                // badqty, and iType 10. For example, qty 100 with badqty 5 adds 95. The first
                // branch of 9-1 subtracts the same expression for makemode 1 headers.
                SQL += " SELECT 10 AS iType, s.pcode, s.scode";
                SQL += " , s.ocode";
                if (GVar.ConfigDB.AddonWms)
                {
                    SQL += ", s.rcode";
                    SQL += ", s.rccode";
                }
                // Good quantity is qty less badqty per header row; the difference is taken before
                // summing, so the result equals total qty minus total badqty.
                SQL += ", SUM(s.qty - s.badqty) AS pre_qty";
                // makelist_m itself is aliased s here, so pcode, scode, ocode and the rack columns
                // all come from the header row.
                SQL += " FROM " + sParenthesis + "(makelist_m AS s";
                SQL += " INNER JOIN product_m AS p ON(s.pcode = p.code))";
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    SQL += " INNER JOIN office_x_office as ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                }
                if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
                {
                    SQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
                }
                SQL += string.Format(sAddTable, "scode");
                SQL += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
                // Only headers with makemode 0 are counted in this branch.
                SQL += " AND s.makemode = " + (0);
                if (fbOffices.Code != "" && fbOffices.Code != null)
                {
                    if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
                    {
                        SQL += string.Format(" AND s.ocode = {0}", fbOffices.Code);
                        if (!string.IsNullOrEmpty(sAddTable))
                        {
                            SQL += string.Format(" AND s.ocode = pd.ocode");
                        }
                    }
                    else
                    {
                        SQL += string.Format(" AND s.ocode {0}", fbOffices.ResultMutiCode);
                        if (!string.IsNullOrEmpty(sAddTable))
                        {
                            SQL += string.Format(" AND s.ocode = pd.ocode");
                        }
                    }
                }
                if (GVar.ConfigDB.AddonGoldentr)
                {
                    if (this.cmbStoreHouses_Multi.SelectedItems.Count > 0)
                    {
                        SQL += " AND s.scode " + FillComboBoxUtil.GetComboBoxEditString(this.cmbStoreHouses_Multi, false);
                    }
                }
                else
                {
                    if (this.cmbStoreHouses.SelectedIndex > 0) SQL += " AND s.scode = " + this.cmbStoreHouses.SelectedValue;
                }
                if (GVar.ConfigDB.AddonWms)
                {
                    if (this.cmbRack.SelectedIndex > 0) SQL += " AND s.rcode = " + this.cmbRack.SelectedValue;
                    if (this.cmbRackCase.SelectedIndex > 0) SQL += " AND s.rccode = " + this.cmbRackCase.SelectedValue;
                }
                if (this.fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                {
                    if (this.fbProduct.Code != string.Empty && int.Parse(this.fbProduct.Code) > 0)
                    {
                        SQL += " AND s.pcode = " + this.fbProduct.Code;
                    }
                    else
                    {
                        if (this.fbProduct.Text != string.Empty)
                        {
                            SQL += " AND s.pcode IN ( SELECT parent_pcode FROM product_set AS pset INNER JOIN product_m AS pm ON (pset.child_pcode = pm.code) WHERE pm.name LIKE '%" + sProductText;
                            SQL += "%' ";
                            if (fbProduct.Code == string.Empty && chkViewNoPD == false)
                            {
                                SQL += " AND pm.stock_mng_yn = true";
                            }
                            if (BitConverter.ToInt32(new byte[] { pceColer_code.Color.A, pceColer_code.Color.R, pceColer_code.Color.G, pceColer_code.Color.B }, 0) != 0) SQL += " AND pm.color_code = " + BitConverter.ToInt32(new byte[] { pceColer_code.Color.A, pceColer_code.Color.R, pceColer_code.Color.G, pceColer_code.Color.B }, 0);
                            SQL += " )";
                        }
                        if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
                        {
                            SQL += " AND pc.code2 LIKE '%" + this.cmbProductCategory.SelectedValue + "%'";
                        }
                    }
                }
                else
                {
                    SQL += string.Format(" AND s.pcode  {0}", fbProduct.ResultMutiCode);
                }
                if (this.cmbMaker.Text != string.Empty && this.cmbMaker.SelectedIndex > 0) SQL += " AND p.maker_code = " + this.cmbMaker.SelectedValue;
                if (GVar.ConfigDB.AddonJejoPro)
                {
                    if (this.cmbProdType.SelectedValue != null && GMod.ConvertToInt(this.cmbProdType.SelectedValue) >= 0)
                    {
                        SQL += string.Format(" AND p.prod_type = {0}", this.cmbProdType.SelectedValue);
                    }
                }
                // The same key columns as the SELECT, taken from the header, so this branch
                // returns one row per key.
                SQL += " GROUP BY s.pcode, s.scode ";
                SQL += " , s.ocode";
                if (GVar.ConfigDB.AddonWms)
                {
                    SQL += ", s.rcode ";
                    SQL += ", s.rccode ";
                }
            }
            #endregion

            #region 4.매입세트품목
            // Purchase set-component branch: every buy_d line is expanded into its buy_d_set rows
            // by midx and seq. The component code ds.pcode and its qty are counted, with
            // storehouse and rack from the parent line and office from the header.
            SQL += " UNION ALL";
            SQL += " SELECT 8 AS iType, ds.pcode, s.scode";
            SQL += " , m.ocode";
            if (GVar.ConfigDB.AddonWms)
            {
                SQL += ", s.rcode";
                SQL += ", s.rccode";
            }
            SQL += ", SUM(ds.qty) AS pre_qty ";
            SQL += " FROM ";
            SQL += sParenthesis;
            // Four literal parentheses match the four fixed joins to buy_d, buy_d_set, product_m
            // and customers. The inner join to customers keeps only lines whose header customer
            // exists there.
            SQL += " ((((buy_m AS m";
            SQL += " INNER JOIN buy_d AS s on (m.midx = s.midx))";
            SQL += " INNER JOIN buy_d_set as ds on (s.midx = ds.midx AND s.seq = ds.seq))";
            // product_m joins on the component code with no set_yn condition, so components count
            // whatever their set flag.
            SQL += " INNER JOIN product_m as p on (ds.pcode = p.code))";
            SQL += " INNER JOIN customers as c on (m.ccode = c.code))";
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                SQL += " INNER JOIN office_x_office as ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
            }
            if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
            {
                SQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
            }
            SQL += string.Format(sAddTable, "scode");
            SQL += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
            if (fbOffices.Code != "" && fbOffices.Code != null)
            {
                if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
                {
                    SQL += string.Format(" AND m.ocode = {0}", fbOffices.Code);
                    if (!string.IsNullOrEmpty(sAddTable))
                    {
                        SQL += string.Format(" AND m.ocode = pd.ocode");
                    }
                }
                else
                {
                    SQL += string.Format(" AND m.ocode {0}", fbOffices.ResultMutiCode);
                    if (!string.IsNullOrEmpty(sAddTable))
                    {
                        SQL += string.Format(" AND m.ocode = pd.ocode");
                    }
                }
            }
            if (GVar.ConfigDB.AddonGoldentr)
            {
                if (this.cmbStoreHouses_Multi.SelectedItems.Count > 0)
                {
                    // The rendered multi-select condition is applied to the parent line's
                    // storehouse, since set rows carry none of their own.
                    SQL += " AND s.scode " + FillComboBoxUtil.GetComboBoxEditString(this.cmbStoreHouses_Multi, false);
                }
            }
            else
            {
                if (this.cmbStoreHouses.SelectedIndex > 0) SQL += " AND s.scode = " + this.cmbStoreHouses.SelectedValue;
            }
            if (GVar.ConfigDB.AddonWms)
            {
                if (this.cmbRack.SelectedIndex > 0) SQL += " AND s.rcode = " + this.cmbRack.SelectedValue;
                if (this.cmbRackCase.SelectedIndex > 0) SQL += " AND s.rccode = " + this.cmbRackCase.SelectedValue;
            }
            if (this.fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (this.fbProduct.Code != string.Empty && int.Parse(this.fbProduct.Code) > 0)
                {
                    // A selected product code is matched against the component code, not against
                    // the set code on the purchase line.
                    SQL += " AND ds.pcode = " + this.fbProduct.Code;
                }
                else if (this.fbProduct.Text != string.Empty)
                {
                    // The name search keeps components that are themselves parent codes in
                    // product_set with a matching child name.
                    SQL += " AND ds.pcode IN ( SELECT parent_pcode FROM product_set AS pset INNER JOIN product_m AS pm ON (pset.child_pcode = pm.code) WHERE pm.name LIKE '%" + sProductText;
                    SQL += "%' ";
                    if (fbProduct.Code == string.Empty && chkViewNoPD == false)
                    {
                        SQL += " AND pm.stock_mng_yn = true";
                    }
                    if (BitConverter.ToInt32(new byte[] { pceColer_code.Color.A, pceColer_code.Color.R, pceColer_code.Color.G, pceColer_code.Color.B }, 0) != 0) SQL += " AND pm.color_code = " + BitConverter.ToInt32(new byte[] { pceColer_code.Color.A, pceColer_code.Color.R, pceColer_code.Color.G, pceColer_code.Color.B }, 0);
                    SQL += " )";
                }
            }
            else
            {
                SQL += string.Format(" AND ds.pcode  {0}", fbProduct.ResultMutiCode);
            }
            // Grouped by component and by the parent line's storehouse, so the same component
            // bought in different sets in one storehouse merges into a single row.
            SQL += " GROUP BY ds.pcode, s.scode ";
            SQL += " , m.ocode";
            if (GVar.ConfigDB.AddonWms)
            {
                SQL += ", s.rcode ";
                SQL += ", s.rccode ";
            }
            #endregion

            // Joins the always-present set-component branch to the stock-move branches.
            SQL += " UNION ALL";

            #region 5.재고이동입고
            // Move-in branch: stock_move rows counted on their receiving side. scode_i, ocode_i
            // and the _i rack columns are renamed scode, ocode, rcode and rccode so they line up
            // with the other branches. Each move therefore appears twice in the union, positive
            // here and negative in the move-out branch.
            SQL += " SELECT 4 AS iType, s.pcode, s.scode_i AS scode";
            SQL += " , s.ocode_i AS ocode ";
            if (GVar.ConfigDB.AddonWms)
            {
                SQL += ", s.rcode_i AS rcode";
                SQL += ", s.rccode_i AS rccode";
            }
            SQL += ", SUM(s.qty) AS pre_qty FROM " + sParenthesis + "(stock_move AS s INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0))";
            // Here the category join comes before the office join. The order does not affect the
            // balance, because each optional join closes exactly one pre-opened parenthesis.
            if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
            {
                SQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
            }
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                SQL += " INNER JOIN office_x_office as ox ON (s.ocode_i = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
            }
            // The caller's join fragment is tied to the receiving storehouse scode_i.
            SQL += string.Format(sAddTable, "scode_i");
            SQL += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
            if (fbOffices.Code != "" && fbOffices.Code != null)
            {
                if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
                {
                    SQL += string.Format(" AND s.ocode_i = {0}", fbOffices.Code);
                    if (!string.IsNullOrEmpty(sAddTable))
                    {
                        SQL += string.Format(" AND s.ocode_i = pd.ocode");
                    }
                }
                else
                {
                    SQL += string.Format(" AND s.ocode_i {0}", fbOffices.ResultMutiCode);
                    if (!string.IsNullOrEmpty(sAddTable))
                    {
                        SQL += string.Format(" AND s.ocode_i = pd.ocode");
                    }
                }
            }
            if (GVar.ConfigDB.AddonGoldentr)
            {
                if (this.cmbStoreHouses_Multi.SelectedItems.Count > 0)
                {
                    SQL += " AND s.scode_i " + FillComboBoxUtil.GetComboBoxEditString(this.cmbStoreHouses_Multi, false);
                }
            }
            else
            {
                if (this.cmbStoreHouses.SelectedIndex > 0) SQL += " AND s.scode_i = " + this.cmbStoreHouses.SelectedValue;
            }
            if (GVar.ConfigDB.AddonWms)
            {
                if (this.cmbRack.SelectedIndex > 0) SQL += " AND s.rcode_i = " + this.cmbRack.SelectedValue;
                if (this.cmbRackCase.SelectedIndex > 0) SQL += " AND s.rccode_i = " + this.cmbRackCase.SelectedValue;
            }
            // In the move branches the product filters are built here rather than taken from
            // sWHERE. Without a product code, and unless chkViewNoPD is set, only products with
            // stock_mng_yn true are counted.
            if (this.fbProduct.Code == string.Empty && chkViewNoPD == false)
            {
                SQL += " AND p.stock_mng_yn = true";
            }
            // The colour test reads the moved product's own color_code, because these branches
            // join product_m directly on s.pcode.
            if (BitConverter.ToInt32(new byte[] { pceColer_code.Color.A, pceColer_code.Color.R, pceColer_code.Color.G, pceColer_code.Color.B }, 0) != 0) SQL += " AND p.color_code = " + BitConverter.ToInt32(new byte[] { pceColer_code.Color.A, pceColer_code.Color.R, pceColer_code.Color.G, pceColer_code.Color.B }, 0);
            if (this.fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (this.fbProduct.Code != string.Empty && int.Parse(this.fbProduct.Code) > 0)
                {
                    SQL += " AND s.pcode = " + this.fbProduct.Code;
                }
                else
                {
                    // The typed name is matched against the moved product's own name, not through
                    // product_set as in the set and manufacturing branches.
                    if (this.fbProduct.Text != string.Empty) SQL += " AND p.name LIKE '%" + sProductText + "%'";
                    if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
                    {
                        SQL += " AND pc.code2 LIKE '%" + this.cmbProductCategory.SelectedValue + "%'";
                    }
                }
            }
            else
            {
                SQL += string.Format(" AND s.pcode  {0}", fbProduct.ResultMutiCode);
            }
            if (this.cmbMaker.Text != string.Empty && this.cmbMaker.SelectedIndex > 0) SQL += " AND p.maker_code = " + this.cmbMaker.SelectedValue;
            if (GVar.ConfigDB.AddonJejoPro)
            {
                if (this.cmbProdType.SelectedValue != null && GMod.ConvertToInt(this.cmbProdType.SelectedValue) >= 0)
                {
                    SQL += string.Format(" AND p.prod_type = {0}", this.cmbProdType.SelectedValue);
                }
            }
            // The grouping uses the raw _i column names, because the aliases from the SELECT are
            // not used here.
            SQL += " GROUP BY s.pcode, s.scode_i ";
            SQL += " , s.ocode_i";
            if (GVar.ConfigDB.AddonWms)
            {
                SQL += ", s.rcode_i ";
                SQL += ", s.rccode_i ";
            }
            #endregion

            SQL += " UNION ALL";

            #region 6.판매
            // Sale branch: sale_d lines with their sale_m header, made negative by *-1, so lines
            // of 3 and 2 give -5. Lines whose slip_type is 11 are left out.
            SQL += " SELECT 5 AS iType, s.pcode, s.scode";
            SQL += " , m.ocode";
            if (GVar.ConfigDB.AddonWms)
            {
                SQL += ", s.rcode";
                SQL += ", s.rccode";
            }
            // The whole sum is negated after SUM, so each line's own sign is kept inside the total
            // before the flip.
            SQL += ", SUM(s.qty)*-1 AS pre_qty FROM " + sParenthesis + "((sale_m AS m ";
            SQL += " INNER JOIN sale_d AS s ON (m.midx = s.midx)) INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0))";
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                SQL += " INNER JOIN office_x_office as ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
            }
            if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
            {
                SQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
            }
            // The join fragment is tied to the line storehouse scode, like the other non-move
            // branches.
            SQL += string.Format(sAddTable, "scode");
            SQL += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
            SQL += " AND s.slip_type <> " + 11;
            if (fbOffices.Code != "" && fbOffices.Code != null)
            {
                if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
                {
                    SQL += string.Format(" AND m.ocode = {0}", fbOffices.Code);
                    if (!string.IsNullOrEmpty(sAddTable))
                    {
                        SQL += string.Format(" AND m.ocode = pd.ocode");
                    }
                }
                else
                {
                    SQL += string.Format(" AND m.ocode {0}", fbOffices.ResultMutiCode);
                    if (!string.IsNullOrEmpty(sAddTable))
                    {
                        SQL += string.Format(" AND m.ocode = pd.ocode");
                    }
                }
            }
            // As in the other sWHERE branches, the caller supplies the remaining filters and the
            // GROUP BY list, and ', m.ocode' adds the header office to it.
            SQL += sWHERE;
            SQL += " , m.ocode";
            #endregion

            SQL += " UNION ALL";

            #region 7.재고이동출고
            // Move-out branch: the same stock_move rows as the move-in branch, keyed by the
            // sending side (_o columns) and made negative. Moving 4 units from storehouse A to B
            // gives -4 for A here and +4 for B in the move-in branch.
            SQL += " SELECT 6 AS iType, s.pcode, s.scode_o AS scode";
            SQL += " , s.ocode_o AS ocode ";
            if (GVar.ConfigDB.AddonWms)
            {
                SQL += ", s.rcode_o AS rcode";
                SQL += ", s.rccode_o AS rccode";
            }
            SQL += ", SUM(s.qty)*-1 AS pre_qty FROM " + sParenthesis + "(stock_move AS s INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0))";
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                SQL += " INNER JOIN office_x_office as ox ON (s.ocode_o = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
            }
            if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
            {
                SQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
            }
            // The join fragment is tied to the sending storehouse scode_o.
            SQL += string.Format(sAddTable, "scode_o");
            SQL += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
            if (fbOffices.Code != "" && fbOffices.Code != null)
            {
                if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
                {
                    SQL += string.Format(" AND s.ocode_o = {0}", fbOffices.Code);
                    if (!string.IsNullOrEmpty(sAddTable))
                    {
                        SQL += string.Format(" AND s.ocode_o = pd.ocode");
                    }
                }
                else
                {
                    SQL += string.Format(" AND s.ocode_o {0}", fbOffices.ResultMutiCode);
                    if (!string.IsNullOrEmpty(sAddTable))
                    {
                        SQL += string.Format(" AND s.ocode_o = pd.ocode");
                    }
                }
            }
            if (GVar.ConfigDB.AddonGoldentr)
            {
                if (this.cmbStoreHouses_Multi.SelectedItems.Count > 0)
                {
                    SQL += " AND s.scode_o " + FillComboBoxUtil.GetComboBoxEditString(this.cmbStoreHouses_Multi, false);
                }
            }
            else
            {
                if (this.cmbStoreHouses.SelectedIndex > 0) SQL += " AND s.scode_o = " + this.cmbStoreHouses.SelectedValue;
            }
            if (GVar.ConfigDB.AddonWms)
            {
                if (this.cmbRack.SelectedIndex > 0) SQL += " AND s.rcode_o = " + this.cmbRack.SelectedValue;
                if (this.cmbRackCase.SelectedIndex > 0) SQL += " AND s.rccode_o = " + this.cmbRackCase.SelectedValue;
            }
            // Same stock-managed rule as the move-in branch, so both sides of a move are filtered
            // alike.
            if (this.fbProduct.Code == string.Empty && chkViewNoPD == false)
            {
                SQL += " AND p.stock_mng_yn = true";
            }
            if (BitConverter.ToInt32(new byte[] { pceColer_code.Color.A, pceColer_code.Color.R, pceColer_code.Color.G, pceColer_code.Color.B }, 0) != 0) SQL += " AND p.color_code = " + BitConverter.ToInt32(new byte[] { pceColer_code.Color.A, pceColer_code.Color.R, pceColer_code.Color.G, pceColer_code.Color.B }, 0);
            if (this.fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (this.fbProduct.Code != string.Empty && int.Parse(this.fbProduct.Code) > 0)
                {
                    SQL += " AND s.pcode = " + this.fbProduct.Code;
                }
                else
                {
                    // Name match on the product itself, mirroring the move-in branch so the two
                    // sides stay symmetric.
                    if (this.fbProduct.Text != string.Empty) SQL += " AND p.name LIKE '%" + sProductText + "%'";
                    if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
                    {
                        SQL += " AND pc.code2 LIKE '%" + this.cmbProductCategory.SelectedValue + "%'";
                    }
                }
            }
            else
            {
                SQL += string.Format(" AND s.pcode  {0}", fbProduct.ResultMutiCode);
            }
            if (this.cmbMaker.Text != string.Empty && this.cmbMaker.SelectedIndex > 0) SQL += " AND p.maker_code = " + this.cmbMaker.SelectedValue;
            if (GVar.ConfigDB.AddonJejoPro)
            {
                if (this.cmbProdType.SelectedValue != null && GMod.ConvertToInt(this.cmbProdType.SelectedValue) >= 0)
                {
                    SQL += string.Format(" AND p.prod_type = {0}", this.cmbProdType.SelectedValue);
                }
            }
            // Grouped by the sending key columns under their raw _o names.
            SQL += " GROUP BY s.pcode, s.scode_o ";
            SQL += " , s.ocode_o";
            if (GVar.ConfigDB.AddonWms)
            {
                SQL += ", s.rcode_o ";
                SQL += ", s.rccode_o ";
            }
            #endregion

            SQL += " UNION ALL";

            #region 8.판매세트품목
            // Sale set-component branch: each sale_d line is expanded into its sale_d_set rows by
            // midx and seq. The component code and qty are used, negated, with storehouse and rack
            // from the parent line and office from the header.
            SQL += " SELECT 7 AS iType, dset.pcode, s.scode AS scode";
            SQL += " , m.ocode";
            if (GVar.ConfigDB.AddonWms)
            {
                SQL += ", s.rcode AS rcode";
                SQL += ", s.rccode AS rccode";
            }
            SQL += ", SUM(dset.qty)*-1 AS pre_qty";
            SQL += " FROM " + sParenthesis + "(((sale_m AS m ";
            SQL += " INNER JOIN sale_d AS s ON (m.midx = s.midx))";
            SQL += " INNER JOIN sale_d_set AS dset ON (s.midx = dset.midx AND s.seq = dset.seq))";
            // product_m is joined on the component code with no set_yn condition.
            SQL += " INNER JOIN product_m AS p ON (p.code = dset.pcode))";
            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                SQL += " INNER JOIN office_x_office as ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
            }
            if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
            {
                SQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
            }
            SQL += string.Format(sAddTable, "scode");
            SQL += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
            // The same slip_type 11 exclusion as the sale branch, so a skipped sale line
            // contributes nothing through its components either.
            SQL += " AND s.slip_type <> " + 11;
            if (fbOffices.Code != "" && fbOffices.Code != null)
            {
                if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
                {
                    SQL += string.Format(" AND m.ocode = {0}", fbOffices.Code);
                    if (!string.IsNullOrEmpty(sAddTable))
                    {
                        SQL += string.Format(" AND m.ocode = pd.ocode");
                    }
                }
                else
                {
                    SQL += string.Format(" AND m.ocode {0}", fbOffices.ResultMutiCode);
                    if (!string.IsNullOrEmpty(sAddTable))
                    {
                        SQL += string.Format(" AND m.ocode = pd.ocode");
                    }
                }
            }
            if (GVar.ConfigDB.AddonGoldentr)
            {
                if (this.cmbStoreHouses_Multi.SelectedItems.Count > 0)
                {
                    SQL += " AND s.scode " + FillComboBoxUtil.GetComboBoxEditString(this.cmbStoreHouses_Multi, false);
                }
            }
            else
            {
                if (this.cmbStoreHouses.SelectedIndex > 0) SQL += " AND s.scode = " + this.cmbStoreHouses.SelectedValue;
            }
            if (GVar.ConfigDB.AddonWms)
            {
                if (this.cmbRack.SelectedIndex > 0) SQL += " AND s.rcode = " + this.cmbRack.SelectedValue;
                if (this.cmbRackCase.SelectedIndex > 0) SQL += " AND s.rccode = " + this.cmbRackCase.SelectedValue;
            }
            if (this.fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (this.fbProduct.Code != string.Empty && int.Parse(this.fbProduct.Code) > 0)
                {
                    SQL += " AND dset.pcode = " + this.fbProduct.Code;
                }
                else if (this.fbProduct.Text != string.Empty)
                {
                    // The name search goes through product_set again, so a component row is kept
                    // when its own code is a parent whose child name matches.
                    SQL += " AND dset.pcode IN ( SELECT parent_pcode FROM product_set AS pset INNER JOIN product_m AS pm ON (pset.child_pcode = pm.code) WHERE pm.name LIKE '%" + sProductText;
                    SQL += "%'";
                    if (fbProduct.Code == string.Empty && chkViewNoPD == false)
                    {
                        SQL += " AND pm.stock_mng_yn = true";
                    }
                    if (BitConverter.ToInt32(new byte[] { pceColer_code.Color.A, pceColer_code.Color.R, pceColer_code.Color.G, pceColer_code.Color.B }, 0) != 0) SQL += " AND pm.color_code = " + BitConverter.ToInt32(new byte[] { pceColer_code.Color.A, pceColer_code.Color.R, pceColer_code.Color.G, pceColer_code.Color.B }, 0);
                    SQL += ")";
                }
            }
            else
            {
                // A multi-selection of products applies to the component code dset.pcode.
                SQL += string.Format(" AND dset.pcode  {0}", fbProduct.ResultMutiCode);
            }
            if (this.cmbMaker.Text != string.Empty && this.cmbMaker.SelectedIndex > 0) SQL += " AND p.maker_code = " + this.cmbMaker.SelectedValue;
            if (GVar.ConfigDB.AddonJejoPro)
            {
                if (this.cmbProdType.SelectedValue != null && GMod.ConvertToInt(this.cmbProdType.SelectedValue) >= 0)
                {
                    SQL += string.Format(" AND p.prod_type = {0}", this.cmbProdType.SelectedValue);
                }
            }
            // Grouped by component and by the parent line's storehouse and header office.
            SQL += " GROUP BY dset.pcode, s.scode ";
            SQL += " , m.ocode";
            if (GVar.ConfigDB.AddonWms)
            {
                SQL += ", s.rcode ";
                SQL += ", s.rccode ";
            }
            #endregion

            #region 9.마스터판매
            // Only when the add-on flag tested here is set: rows of the joined work table, linked
            // to sale_ord_m by midx, are subtracted per product, storehouse and office. The
            // header's dealdate decides whether a row falls in the date range.
            if (GVar.ConfigDB.AddonBelnenor)
            {
                SQL += " UNION ALL";
                SQL += " SELECT 11 AS iType, s.pcode, s.scode";
                SQL += " , s.ocode";
                //택배테이블은 출고창고/렉/셀 관련 내용 없음
                if (GVar.ConfigDB.AddonWms)
                {
                    // Constant zeros fill the rack slots so the column count matches the WMS
                    // layout. After the outer cast to text these rows group under rack and case
                    // '0'.
                    SQL += ", 0 AS rcode";
                    SQL += ", 0 AS rccode";
                }
                // The quantity is negated, so these rows lower stock like sales do.
                SQL += ", SUM(s.qty) * -1 AS pre_qty";
                SQL += " FROM " + sParenthesis;
                SQL += "((sale_ord_m AS m";
                SQL += " INNER JOIN makeord_belnenor_w AS s ON (m.midx = s.midx))";
                SQL += " INNER JOIN product_m AS p ON (s.pcode = p.code))";
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    SQL += " INNER JOIN office_x_office as ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                }
                if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
                {
                    SQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
                }
                SQL += string.Format(sAddTable, "scode");
                SQL += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
                if (fbOffices.Code != "" && fbOffices.Code != null)
                {
                    if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
                    {
                        SQL += string.Format(" AND s.ocode = {0}", fbOffices.Code);
                        if (!string.IsNullOrEmpty(sAddTable))
                        {
                            SQL += string.Format(" AND s.ocode = pd.ocode");
                        }
                    }
                    else
                    {
                        SQL += string.Format(" AND s.ocode {0}", fbOffices.ResultMutiCode);
                        if (!string.IsNullOrEmpty(sAddTable))
                        {
                            SQL += string.Format(" AND s.ocode = pd.ocode");
                        }
                    }
                }
                // The storehouse filter is applied here; this branch adds no rack or rack case
                // filter.
                if (GVar.ConfigDB.AddonGoldentr)
                {
                    if (this.cmbStoreHouses_Multi.SelectedItems.Count > 0)
                    {
                        SQL += " AND s.scode " + FillComboBoxUtil.GetComboBoxEditString(this.cmbStoreHouses_Multi, false);
                    }
                }
                else
                {
                    if (this.cmbStoreHouses.SelectedIndex > 0) SQL += " AND s.scode = " + this.cmbStoreHouses.SelectedValue;
                }
                if (this.fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                {
                    if (this.fbProduct.Code != string.Empty && int.Parse(this.fbProduct.Code) > 0)
                    {
                        SQL += " AND s.pcode = " + this.fbProduct.Code;
                    }
                    else
                    {
                        if (this.fbProduct.Text != string.Empty)
                        {
                            SQL += " AND s.pcode IN ( SELECT parent_pcode FROM product_set AS pset INNER JOIN product_m AS pm ON (pset.child_pcode = pm.code) WHERE pm.name LIKE '%" + sProductText;
                            SQL += "%' ";
                            if (fbProduct.Code == string.Empty && chkViewNoPD == false)
                            {
                                SQL += " AND pm.stock_mng_yn = true";
                            }
                            if (BitConverter.ToInt32(new byte[] { pceColer_code.Color.A, pceColer_code.Color.R, pceColer_code.Color.G, pceColer_code.Color.B }, 0) != 0) SQL += " AND pm.color_code = " + BitConverter.ToInt32(new byte[] { pceColer_code.Color.A, pceColer_code.Color.R, pceColer_code.Color.G, pceColer_code.Color.B }, 0);
                            SQL += " )";
                        }
                        if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
                        {
                            SQL += " AND pc.code2 LIKE '%" + this.cmbProductCategory.SelectedValue + "%'";
                        }
                    }
                }
                else
                {
                    SQL += string.Format(" AND s.pcode  {0}", fbProduct.ResultMutiCode);
                }
                if (this.cmbMaker.Text != string.Empty && this.cmbMaker.SelectedIndex > 0) SQL += " AND p.maker_code = " + this.cmbMaker.SelectedValue;
                if (GVar.ConfigDB.AddonJejoPro)
                {
                    if (this.cmbProdType.SelectedValue != null && GMod.ConvertToInt(this.cmbProdType.SelectedValue) >= 0)
                    {
                        SQL += string.Format(" AND p.prod_type = {0}", this.cmbProdType.SelectedValue);
                    }
                }
                // The group list has no rack columns, because the constant zeros need none.
                SQL += " GROUP BY s.pcode, s.scode ";
                SQL += " , s.ocode";
            }
            #endregion

            #region 9-1.제조출고
            // Reverse manufacturing branches under the same two flags as 3-1. Headers with
            // makemode 1 subtract qty minus badqty, and detail lines of makemode 0 headers
            // subtract qty. Example: a makemode 0 header of 100 with 5 bad adds 95 to its product,
            // and its detail lines of 60 and 40 subtract those amounts from their own products.
            if (GVar.ConfigDB.AddonJejoPro || GVar.ConfigDB.AddonBritetiaCST)
            {
                #region 제조출고/손망실
                SQL += " UNION ALL";
                SQL += " SELECT 10 AS iType, s.pcode, s.scode";
                SQL += " , s.ocode";
                if (GVar.ConfigDB.AddonWms)
                {
                    SQL += ", s.rcode";
                    SQL += ", s.rccode";
                }
                // (qty - badqty) * -1 per group: qty 20 and badqty 2 give -18.
                SQL += ", SUM(s.qty - s.badqty) * -1 AS pre_qty";
                // The header table is aliased s, as in the positive header branch, so both read
                // the same columns.
                SQL += " FROM " + sParenthesis + "(makelist_m AS s";
                SQL += " INNER JOIN product_m AS p ON(s.pcode = p.code))";
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    SQL += " INNER JOIN office_x_office as ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                }
                if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
                {
                    SQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
                }
                SQL += string.Format(sAddTable, "scode");
                SQL += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
                // Only headers with makemode 1, the opposite of the makemode 0 header branch in
                // 3-1.
                SQL += " AND s.makemode = " + (1);
                if (fbOffices.Code != "" && fbOffices.Code != null)
                {
                    if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
                    {
                        SQL += string.Format(" AND s.ocode = {0}", fbOffices.Code);
                        if (!string.IsNullOrEmpty(sAddTable))
                        {
                            SQL += string.Format(" AND s.ocode = pd.ocode");
                        }
                    }
                    else
                    {
                        SQL += string.Format(" AND s.ocode {0}", fbOffices.ResultMutiCode);
                        if (!string.IsNullOrEmpty(sAddTable))
                        {
                            SQL += string.Format(" AND s.ocode = pd.ocode");
                        }
                    }
                }
                if (GVar.ConfigDB.AddonGoldentr)
                {
                    if (this.cmbStoreHouses_Multi.SelectedItems.Count > 0)
                    {
                        SQL += " AND s.scode " + FillComboBoxUtil.GetComboBoxEditString(this.cmbStoreHouses_Multi, false);
                    }
                }
                else
                {
                    if (this.cmbStoreHouses.SelectedIndex > 0) SQL += " AND s.scode = " + this.cmbStoreHouses.SelectedValue;
                }
                if (GVar.ConfigDB.AddonWms)
                {
                    if (this.cmbRack.SelectedIndex > 0) SQL += " AND s.rcode = " + this.cmbRack.SelectedValue;
                    if (this.cmbRackCase.SelectedIndex > 0) SQL += " AND s.rccode = " + this.cmbRackCase.SelectedValue;
                }
                if (this.fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                {
                    if (this.fbProduct.Code != string.Empty && int.Parse(this.fbProduct.Code) > 0)
                    {
                        SQL += " AND s.pcode = " + this.fbProduct.Code;
                    }
                    else
                    {
                        if (this.fbProduct.Text != string.Empty)
                        {
                            SQL += " AND s.pcode IN ( SELECT parent_pcode FROM product_set AS pset INNER JOIN product_m AS pm ON (pset.child_pcode = pm.code) WHERE pm.name LIKE '%" + sProductText;
                            SQL += "%' ";
                            if (fbProduct.Code == string.Empty && chkViewNoPD == false)
                            {
                                SQL += " AND pm.stock_mng_yn = true";
                            }
                            if (BitConverter.ToInt32(new byte[] { pceColer_code.Color.A, pceColer_code.Color.R, pceColer_code.Color.G, pceColer_code.Color.B }, 0) != 0) SQL += " AND pm.color_code = " + BitConverter.ToInt32(new byte[] { pceColer_code.Color.A, pceColer_code.Color.R, pceColer_code.Color.G, pceColer_code.Color.B }, 0);
                            SQL += " )";
                        }
                        if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
                        {
                            SQL += " AND pc.code2 LIKE '%" + this.cmbProductCategory.SelectedValue + "%'";
                        }
                    }
                }
                else
                {
                    SQL += string.Format(" AND s.pcode  {0}", fbProduct.ResultMutiCode);
                }
                if (this.cmbMaker.Text != string.Empty && this.cmbMaker.SelectedIndex > 0) SQL += " AND p.maker_code = " + this.cmbMaker.SelectedValue;
                if (GVar.ConfigDB.AddonJejoPro)
                {
                    if (this.cmbProdType.SelectedValue != null && GMod.ConvertToInt(this.cmbProdType.SelectedValue) >= 0)
                    {
                        SQL += string.Format(" AND p.prod_type = {0}", this.cmbProdType.SelectedValue);
                    }
                }
                // Grouped by the header keys, matching the SELECT list so every selected column is
                // aggregated or grouped.
                SQL += " GROUP BY s.pcode, s.scode ";
                SQL += " , s.ocode";
                if (GVar.ConfigDB.AddonWms)
                {
                    SQL += ", s.rcode";
                    SQL += ", s.rccode";
                }
                #endregion

                #region 9-1-1.제조출고
                SQL += " UNION ALL";
                // Detail lines of makemode 0 headers are subtracted by their full qty; the date
                // and mode come from the header m.
                SQL += " SELECT 9 AS iType, s.pcode, s.scode";
                SQL += " , s.ocode";
                if (GVar.ConfigDB.AddonWms)
                {
                    SQL += ", s.rcode";
                    SQL += ", s.rccode";
                }
                // No badqty here: the whole detail qty is negated.
                SQL += ", SUM(s.qty) * -1 AS pre_qty";
                SQL += " FROM " + sParenthesis + "((makelist_m AS m";
                SQL += " INNER JOIN makelist_d AS s ON(m.midx = s.midx))";
                SQL += " INNER JOIN product_m AS p ON(s.pcode = p.code))";
                if (GVar.ConfigDB.AddonOfficesDirector)
                {
                    SQL += " INNER JOIN office_x_office as ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + "))";
                }
                if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
                {
                    SQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
                }
                SQL += string.Format(sAddTable, "scode");
                SQL += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);
                // Only headers with makemode 0, the opposite of the positive detail branch in 3-1.
                SQL += " AND m.makemode = " + (0);
                if (fbOffices.Code != "" && fbOffices.Code != null)
                {
                    if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
                    {
                        SQL += string.Format(" AND s.ocode = {0}", fbOffices.Code);
                        if (!string.IsNullOrEmpty(sAddTable))
                        {
                            SQL += string.Format(" AND s.ocode = pd.ocode");
                        }
                    }
                    else
                    {
                        SQL += string.Format(" AND s.ocode {0}", fbOffices.ResultMutiCode);
                        if (!string.IsNullOrEmpty(sAddTable))
                        {
                            SQL += string.Format(" AND s.ocode = pd.ocode");
                        }
                    }
                }
                if (GVar.ConfigDB.AddonGoldentr)
                {
                    if (this.cmbStoreHouses_Multi.SelectedItems.Count > 0)
                    {
                        SQL += " AND s.scode " + FillComboBoxUtil.GetComboBoxEditString(this.cmbStoreHouses_Multi, false);
                    }
                }
                else
                {
                    if (this.cmbStoreHouses.SelectedIndex > 0) SQL += " AND s.scode = " + this.cmbStoreHouses.SelectedValue;
                }
                if (GVar.ConfigDB.AddonWms)
                {
                    if (this.cmbRack.SelectedIndex > 0) SQL += " AND s.rcode = " + this.cmbRack.SelectedValue;
                    if (this.cmbRackCase.SelectedIndex > 0) SQL += " AND s.rccode = " + this.cmbRackCase.SelectedValue;
                }
                if (this.fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
                {
                    if (this.fbProduct.Code != string.Empty && int.Parse(this.fbProduct.Code) > 0)
                    {
                        SQL += " AND s.pcode = " + this.fbProduct.Code;
                    }
                    else
                    {
                        if (this.fbProduct.Text != string.Empty)
                        {
                            SQL += " AND s.pcode IN ( SELECT parent_pcode FROM product_set AS pset INNER JOIN product_m AS pm ON (pset.child_pcode = pm.code) WHERE pm.name LIKE '%" + sProductText;
                            SQL += "%' ";
                            if (fbProduct.Code == string.Empty && chkViewNoPD == false)
                            {
                                SQL += " AND pm.stock_mng_yn = true";
                            }
                            if (BitConverter.ToInt32(new byte[] { pceColer_code.Color.A, pceColer_code.Color.R, pceColer_code.Color.G, pceColer_code.Color.B }, 0) != 0) SQL += " AND pm.color_code = " + BitConverter.ToInt32(new byte[] { pceColer_code.Color.A, pceColer_code.Color.R, pceColer_code.Color.G, pceColer_code.Color.B }, 0);
                            SQL += " )";
                        }
                        if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
                        {
                            SQL += " AND pc.code2 LIKE '%" + this.cmbProductCategory.SelectedValue + "%'";
                        }
                    }
                }
                else
                {
                    SQL += string.Format(" AND s.pcode  {0}", fbProduct.ResultMutiCode);
                }
                if (this.cmbMaker.Text != string.Empty && this.cmbMaker.SelectedIndex > 0) SQL += " AND p.maker_code = " + this.cmbMaker.SelectedValue;
                if (GVar.ConfigDB.AddonJejoPro)
                {
                    if (this.cmbProdType.SelectedValue != null && GMod.ConvertToInt(this.cmbProdType.SelectedValue) >= 0)
                    {
                        SQL += string.Format(" AND p.prod_type = {0}", this.cmbProdType.SelectedValue);
                    }
                }
                // Grouped by the detail line's own product, storehouse and office.
                SQL += " GROUP BY s.pcode, s.scode ";
                SQL += " , s.ocode";
                if (GVar.ConfigDB.AddonWms)
                {
                    SQL += ", s.rcode ";
                    SQL += ", s.rccode ";
                }
                #endregion
            }
            #endregion

            #region return 구문
            // Closes the derived table and regroups across all branches. The key list must match
            // the outer SELECT, including rcode and rccode with WMS on.
            SQL += " ) As a GROUP BY a.pcode, a.scode ";
            SQL += " , a.ocode";
            if (GVar.ConfigDB.AddonWms)
            {
                // Grouping on the text-cast columns works because each branch provides rcode and
                // rccode in the same position.
                SQL += ", a.rcode";
                SQL += ", a.rccode";
            }

            // Runs the finished statement through GVar.Db.GetDataTable and returns its table
            // directly.
            return GVar.Db.GetDataTable(SQL, true, false);
            #endregion
        }
    }
}
