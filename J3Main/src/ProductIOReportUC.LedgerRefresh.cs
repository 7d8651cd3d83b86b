/*
 * Builds the per-product stock in/out ledger that dataGrid1 shows, driven by the filter controls
 * on the form. Refresh_Sheet1 composes SQL for the product master rows and for reusable product
 * and category filter fragments. It fetches movement rows with GetInOutQtySQL_Datatable and
 * opening quantities with GetPreQtySQL_Datatable, then joins the three tables in memory. The
 * joined rows are copied into a grid table with display rules for discards, zero quantities,
 * hidden prices and box/piece splits. Subtotals, a balance-driven reordering when buttonIndex is
 * 1, a grand total row, CalcCurQty and add-on enrichment follow before binding. The method reads
 * buttonIndex, writes m_sCalcCol and m_sCalcCol_Stock, and restores the arrow cursor on every
 * early return and at the normal end.
 */
using System;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using MjLib;
using MjWpfControls;
using MjWpfForms;
using MjWpfForms.ZipCode;
using J3Main.DbObject;
using GridControl = DevExpress.Xpf.Grid.GridControl;

namespace J3Main
{
	/// <summary>
	/// ProductIOReportUC.xaml에 대한 상호 작용 논리
	/// </summary>
    public partial class ProductIOReportUC : MdiChildCommon
    {
        /// <summary>
        /// Rebuilds the grid in one pass on the UI thread. The wait dialog and the progress dialog
        /// are opened inside this method, so any new early return needs both the cursor reset and
        /// the matching Close call.
        /// </summary>
        private void Refresh_Sheet1(bool reloadData = true)
        {
            // Set first so the wait cursor covers the whole query chain; each early return below
            // switches it back to the arrow.
            Cursor = Cursors.Wait;

            // sqlDpl ends up holding the product master query. sqlReal is handed by ref to both
            // fetch helpers. sqlGrid is reused for the empty-schema query and later for per-row
            // lookups.
            var sqlDpl = string.Empty;                    //품목별제품
            var sqlReal = string.Empty;                   //실수불
            var sqlGrid = string.Empty;

            // Options.GetLastBeginMonth gives a month string for the selected start date, and
            // appending "-01" turns it into the first day of that month; this is where the window
            // for opening quantities starts.
            string sPreDate = CallaVel.DbObject.Options.GetLastBeginMonth(GVar.Db, dtpDate.SelectedDate1) + "-01";

            // Three settings choose the cost and stock price column names. With m_bRealProdCalYn
            // set, rdoFiFo picks the backf or backa column family and rdoAddVat picks the
            // VAT-inclusive or _novat variant. Without it, the plain cost_amt and price columns
            // are used. Example: real calc on, rdoFiFo unchecked and rdoAddVat unchecked give
            // cost_amt_backa_novat and price_backa_novat. They are fields, so the choice stays in
            // effect after this call returns.
            if (m_bRealProdCalYn)
            {
                // IsChecked is bool?, so comparing it with true treats an indeterminate (null)
                // state the same as unchecked.
                if (rdoFiFo.IsChecked == true)
                {
                    if (rdoAddVat.IsChecked == true)
                    {
                        m_sCalcCol = "cost_amt_backf";
                        m_sCalcCol_Stock = "price_backf";
                    }
                    else
                    {
                        m_sCalcCol = "cost_amt_backf_novat";
                        m_sCalcCol_Stock = "price_backf_novat";
                    }
                }
                else
                {
                    if (rdoAddVat.IsChecked == true)
                    {
                        m_sCalcCol = "cost_amt_backa";
                        m_sCalcCol_Stock = "price_backa";
                    }
                    else
                    {
                        m_sCalcCol = "cost_amt_backa_novat";
                        m_sCalcCol_Stock = "price_backa_novat";
                    }
                }

            }
            else
            {
                m_sCalcCol = "cost_amt";
                m_sCalcCol_Stock = "price";
            }

            // When the helper reports a zero month, the concatenation gives "0000-00-01", which is
            // not a valid date. It is replaced with a low floor date so the opening window starts
            // before any data.
            if (sPreDate == "0000-00-01") { sPreDate = "1900-01-01"; }

            // sProdCateWhere collects AND conditions against the aliases p, s and pc, and
            // sProdWhereInner collects INNER JOIN fragments. Both go to GetPreQtySQL_Datatable, so
            // the receiving query must define those aliases.
            var sProdCateWhere = string.Empty;
            var sProdWhereInner = string.Empty;

            // The opening window runs from the begin-month date to the day before SelectedDate1,
            // so opening quantities never overlap the movements inside the report range.
            var sPreDateStart = sPreDate;
            var sPreDateEnd = string.Empty;
            sPreDateEnd = GMod.AddDay(dtpDate.SelectedDate1, -1, "yyyy-MM-dd");

            sProdCateWhere += " AND p.hidden = 0";

            // Index 0 of the storehouse combo means no storehouse filter; any other selection
            // restricts s.scode to the selected value.
            if (cmbStoreHouses.SelectedIndex > 0) sProdCateWhere += " AND s.scode = " + cmbStoreHouses.SelectedValue;

            // There are three product filter modes, checked in this order: a multi-selection
            // result string, then a single product code above zero, then a name pattern. The
            // category combo can filter only when no product name is given.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                // A non-empty Code must be numeric, because int.Parse throws FormatException
                // otherwise. A code of zero or less falls through to the name filter.
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    // The derived table lists the chosen product plus every child_pcode whose
                    // parent_pcode is that product in product_set, so a set product also brings in
                    // its components. GROUP BY collapses the duplicates that UNION ALL would keep.
                    // Example: product 10 with children 11 and 12 yields pcodes 10, 11 and 12,
                    // joined on s.pcode. The fragment ends with a closing parenthesis, so it must
                    // be spliced where the receiving query has an open join nesting.
                    sProdWhereInner += @" INNER JOIN 
                                    ( SELECT a.pcode FROM(";
                    sProdWhereInner += " SELECT a.code AS pcode FROM product_m AS a";
                    sProdWhereInner += " WHERE";
                    sProdWhereInner += $" a.code = {fbProduct.Code}";
                    sProdWhereInner += " UNION ALL";
                    sProdWhereInner += " SELECT a.child_pcode AS pcode FROM product_set AS a";
                    sProdWhereInner += " INNER JOIN";
                    sProdWhereInner += " (SELECT a.code FROM product_m AS a";
                    sProdWhereInner += " WHERE";
                    sProdWhereInner += $" a.code = {fbProduct.Code}";
                    sProdWhereInner += " GROUP BY a.code";
                    sProdWhereInner += " ) AS b ON a.parent_pcode = b.code) AS a";
                    sProdWhereInner += " GROUP BY a.pcode";
                    sProdWhereInner += ") AS j1";
                    sProdWhereInner += " ON s.pcode = j1.pcode )";

                }
                else
                {
                    // Single quotes are doubled before the text goes into the literal. No wildcard
                    // is added, so LIKE matches the whole name only, unless the user typed SQL
                    // wildcards.
                    if (fbProduct.Text != string.Empty)
                    {
                        sProdWhereInner += " INNER JOIN ( SELECT a.pcode FROM(";
                        sProdWhereInner += " SELECT a.code AS pcode FROM product_m AS a";
                        sProdWhereInner += " WHERE";
                        sProdWhereInner += $" a.name LIKE '{fbProduct.Text?.Replace("'", "''")}'";
                        sProdWhereInner += " UNION ALL";
                        sProdWhereInner += " SELECT a.child_pcode AS pcode FROM product_set AS a";
                        sProdWhereInner += " INNER JOIN";
                        sProdWhereInner += " (SELECT a.code FROM product_m AS a";
                        sProdWhereInner += " WHERE";
                        sProdWhereInner += $" a.name LIKE '{fbProduct.Text?.Replace("'", "''")}'";
                        sProdWhereInner += " GROUP BY a.code";
                        sProdWhereInner += " ) AS b ON a.parent_pcode = b.code) AS a";
                        sProdWhereInner += " GROUP BY a.pcode";
                        sProdWhereInner += ") AS j1";
                        sProdWhereInner += " ON s.pcode = j1.pcode )";
                    }
                    
                    // The category condition is a prefix match on pc.code2, so choosing a category
                    // also keeps codes that start with the same characters. Example: the value 01
                    // matches 01 and 0103.
                    if ((fbProduct.Text == string.Empty) && (cmbProductCategory.SelectedIndex > 0)) sProdCateWhere += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue + "%'";
                    
                }
            }
            else
            {
                // ResultMutiCode is appended right after a.code, so it must carry its own
                // comparison operator and operand. The same string serves both the product lookup
                // and the set-parent lookup.
                sProdWhereInner += " INNER JOIN  ( SELECT a.pcode FROM(";
                sProdWhereInner += " SELECT a.code AS pcode FROM product_m AS a";
                sProdWhereInner += " WHERE";
                sProdWhereInner += $" a.code  {fbProduct.ResultMutiCode}";
                sProdWhereInner += " UNION ALL";
                sProdWhereInner += " SELECT a.child_pcode AS pcode FROM product_set AS a";
                sProdWhereInner += " INNER JOIN";
                sProdWhereInner += " (SELECT a.code FROM product_m AS a";
                sProdWhereInner += " WHERE";
                sProdWhereInner += $" a.code  {fbProduct.ResultMutiCode}";
                sProdWhereInner += " GROUP BY a.code";
                sProdWhereInner += " ) AS b ON a.parent_pcode = b.code) AS a";
                sProdWhereInner += " GROUP BY a.pcode";
                sProdWhereInner += ") AS j1 ";
                sProdWhereInner += " ON s.pcode = j1.pcode )";
            }

            // Product master query: one row per visible product, with its codes, packing
            // quantities, user fields, maker name, tax label and the office's buyprice. keycode is
            // the key later matched against the movement rows.
            sqlDpl += "SELECT p.code AS keycode, p.code1, p.code2,  p.name, p.norm, p.unit, p.packqty, p.set_yn, p.bowlpackqty ";

            sqlDpl += ", p.pce_bcode1 " +
                                     // 사용자 필드 추가 
                                     ", p.user_define1" +
                                     ", p.user_define2" +
                                     ", p.user_define3" +
                                     ", p.user_define4" +
                                     ", p.user_define5" +
                                     ", p.user_define6" +
                                     ", p.user_define7" +
                                     ", p.user_define8" +
                                     ", p.user_define9" +
                                     ", p.user_define10";

            sqlDpl += @", pm.name AS prod_maker ";
            sqlDpl += @", h.name AS tax_name ";

            sqlDpl += ", d.buyprice";

            // With AddonAllalor, buyprice is read a second time under its own alias, so the later
            // cost override can copy it into cost_amt.
            if (GVar.ConfigDB.AddonAllalor)
            {
                sqlDpl += ", d.buyprice AS buyprice_allalor ";
            }

            // Every join is INNER, so a product is left out when it has no matching maker, no tax
            // dictionary row with cate_code 4, or no product_d row for the office. The parentheses
            // nest each join in turn.
            sqlDpl += $" FROM (( product_m AS p";
            sqlDpl += $" INNER JOIN product_maker AS pm ON ( p.maker_code = pm.code )) ";
            sqlDpl += $" INNER JOIN code_dictionary AS h ON (p.tax_yn = h.code AND h.cate_code = 4)) ";

            // This join is added under the same condition as the pc.code2 filter. Products whose
            // prod_cate_code has no product_category row drop out of the master list.
            if ((fbProduct.Text == string.Empty) && (cmbProductCategory.SelectedIndex > 0))
            {
                sqlDpl += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            }
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sqlDpl += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
            }
            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sqlDpl += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
            }

            // The office condition sits inside the product_d ON clause. buyprice therefore comes
            // from exactly one office: the selected one, or the login user's office when none is
            // chosen.
            sqlDpl += @" INNER JOIN product_d as d on (p.code = d.pcode ";

            if (cmbOffice.SelectedIndex > 0)
            {
                sqlDpl += $" AND d.ocode = {cmbOffice.SelectedValue}";
            }
            else
                sqlDpl += $" AND d.ocode = {GVar.LoginUser.OfficeCode}";


            sqlDpl += @" )";

            // 1=1 lets every later condition start with AND, whichever of them are added.
            sqlDpl += $" WHERE 1=1 ";

            // When the no-stock checkbox is unchecked, only products with stock management enabled
            // are listed. A null state adds no filter, because only false is tested.
            if (chkNoStockView.IsChecked == false) sqlDpl += $" AND p.stock_mng_yn <> 0";
            

            sqlDpl += " AND p.hidden = 0 ";

            // Repeats the product filter choice with alias j2 joined on p.code and appends it to
            // the same sProdWhereInner. The fragment given to the opening quantity query therefore
            // carries both the j1 join on s.pcode and the j2 join on p.code; sqlDpl itself
            // receives neither.
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                {
                    sProdWhereInner += "INNER JOIN (SELECT a.pcode FROM(";
                    sProdWhereInner += " SELECT a.code AS pcode FROM product_m AS a";
                    sProdWhereInner += " WHERE";
                    sProdWhereInner += $" a.code = {fbProduct.Code}";
                    sProdWhereInner += " UNION ALL";
                    sProdWhereInner += " SELECT a.child_pcode AS pcode FROM product_set AS a";
                    sProdWhereInner += " INNER JOIN";
                    sProdWhereInner += " (SELECT a.code FROM product_m AS a";
                    sProdWhereInner += " WHERE";
                    sProdWhereInner += $" a.code = {fbProduct.Code}";
                    sProdWhereInner += " GROUP BY a.code";
                    sProdWhereInner += " ) AS b ON a.parent_pcode = b.code) AS a";
                    sProdWhereInner += " GROUP BY a.pcode";
                    sProdWhereInner += ") AS j2 ";
                    sProdWhereInner += " ON p.code = j2.pcode )";

                }
                else
                {
                    if (fbProduct.Text != string.Empty)
                    {
                        sProdWhereInner += " INNER JOIN ( SELECT a.pcode FROM(";
                        sProdWhereInner += " SELECT a.code AS pcode FROM product_m AS a";
                        sProdWhereInner += " WHERE";
                        sProdWhereInner += $" a.name LIKE '{fbProduct.Text?.Replace("'", "''")}'";
                        sProdWhereInner += " UNION ALL";
                        sProdWhereInner += " SELECT a.child_pcode AS pcode FROM product_set AS a";
                        sProdWhereInner += " INNER JOIN";
                        sProdWhereInner += " (SELECT a.code FROM product_m AS a";
                        sProdWhereInner += " WHERE";
                        sProdWhereInner += $" a.name LIKE '{fbProduct.Text?.Replace("'", "''")}'";
                        sProdWhereInner += " GROUP BY a.code";
                        sProdWhereInner += " ) AS b ON a.parent_pcode = b.code) AS a";
                        sProdWhereInner += " GROUP BY a.pcode";
                        sProdWhereInner += ") AS j2 ";
                        sProdWhereInner += " ON p.code = j2.pcode )";
                    }
                        
                    // Same category prefix rule as above, applied when no product name is given.
                    if ((fbProduct.Text == string.Empty) && (cmbProductCategory.SelectedIndex > 0)) sProdCateWhere += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue + "%'";
                }
            }
            else
            {
                sProdWhereInner += " INNER JOIN  ( SELECT a.pcode FROM (";
                sProdWhereInner += " SELECT a.code AS pcode FROM product_m AS a";
                sProdWhereInner += " WHERE";
                sProdWhereInner += $" a.code  {fbProduct.ResultMutiCode}";
                sProdWhereInner += " UNION ALL";
                sProdWhereInner += " SELECT a.child_pcode AS pcode FROM product_set AS a";
                sProdWhereInner += " INNER JOIN";
                sProdWhereInner += " (SELECT a.code FROM product_m AS a";
                sProdWhereInner += " WHERE";
                sProdWhereInner += $" a.code  {fbProduct.ResultMutiCode}";
                sProdWhereInner += " GROUP BY a.code";
                sProdWhereInner += " ) AS b ON a.parent_pcode = b.code) AS a";
                sProdWhereInner += " GROUP BY a.pcode";
                sProdWhereInner += ") as j2";
                sProdWhereInner += " ON p.code = j2.pcode )";
            }

            // Variant 5 sorts products by code1 first, and every other variant sorts by name. The
            // LINQ join below keeps this product order in its output.
            if (buttonIndex == 5)
                sqlDpl += " ORDER BY  p.code1, p.name, p.norm, p.code, p.code2";
            else
                sqlDpl += " ORDER BY p.name, p.norm, p.code, p.code1, p.code2";

            // The wait dialog stays open through the three fetches and the row building. It is
            // closed before the subtotal stage, or on any early return.
            var dlg = new WaitDialog(this.Owner, J3Main.Properties.Resources.Str04546);

            //품목별재품 쿼리
            var tableDpl = GVar.Db.GetDataTable(sqlDpl);

            // A null product table ends the refresh without touching the grid; the cursor and the
            // dialog are restored first.
            if (tableDpl == null)
            {
                Cursor = Cursors.Arrow;
                dlg.Close();
                return;
            }

            //NewBox 계산법 적용 수불현황하고 같이 사용
            if (GVar.ConfigDB.AddonBoxManage2 && GVar.ConfigDB.OptNewBoxCalc)
            {
                // When both box options are on, ApplyNewBoxPackQty is applied to tableDpl, keyed
                // by the keycode column, before any packqty value is read from it.
                GMod.ApplyNewBoxPackQty(tableDpl, "keycode");
            }

            // sqlReal is cleared and passed by ref, so the helper can hand back the SQL it ran.
            // The same variable is then passed by ref again to the opening quantity fetch.
            sqlReal = string.Empty;
            var tableReal = GetInOutQtySQL_Datatable(ref sqlReal);

            // Same early exit as above, here when the movement query yields null.
            if (tableReal == null)
            {
                Cursor = Cursors.Arrow;
                dlg.Close();
                return;
            }

            var orderby = string.Empty;

            // orderby fixes the order of movement rows inside each product block, because the LINQ
            // join emits inner matches in their table order. Variants 0 and 5 sort by date, then
            // direction. Variant 3 sorts by creation time, and variant 4 by date, then update
            // time. An unlisted variant leaves orderby empty, which keeps the order the helper
            // returned.
            if (buttonIndex == 0 || buttonIndex == 5)
            {
                orderby = "keycode, dealdate, inoutDiv, sect, midx, seq ";
            }
            else if (buttonIndex == 1)
            {
                //품목별수불현황 항목 정렬을 입고 - 출고 - 출수정 - 입수정 순으로가자 20200730
                if (GVar.Db.DbUser.Contains("demo_user1") ||
                    GVar.Db.DbUser.Contains("demo_user2") ||
                    GVar.Db.DbUser.Contains("demo_user3") ||
                    GVar.Db.DbUser.Contains("demo_user4") ||
                    GVar.Db.DbUser.Contains("demo_user5"))
                {
                    // For the listed database user names, a computed sortcol ranks each movement:
                    // pure inbound 0, pure outbound 1, negative outbound with no inbound 2,
                    // anything else 3. Example: in_qty 5 with out_qty 0 gives 0; in_qty 0 with
                    // out_qty -3 gives 2; in_qty -2 gives 3. Sorting on it after dealdate puts
                    // inbound rows ahead of outbound ones on the same day.
                    tableReal.Columns.Add("sortcol", typeof(int), "IIF(in_qty > 0 AND out_qty = 0, 0, IIF(in_qty = 0 AND out_qty > 0, 1, IIF(out_qty < 0 AND in_qty = 0, 2, 3)))");
                    orderby = "keycode, scode, dealdate, sortcol, inoutDiv_temp, sect, midx, seq ";
                }
                else
                {
                    // All other users get rows grouped by inoutDiv first, then by product,
                    // storehouse and date.
                    orderby = "inoutDiv, keycode, scode, dealdate, sect, midx, seq ";
                }
             
            }
            else if (buttonIndex == 3)
            {
                //데이터 생성일 순으로 정렬
                orderby = "data_created, dealdate, keycode, scode, midx, seq";
            }
            else if (buttonIndex == 4)
            {
                orderby = "dealdate, data_updated, keycode, scode, midx, seq";
            }

            // The sort applies only to DefaultView, so ToTable copies the rows out in that order;
            // the LINQ query below enumerates tableReal itself, not its view.
            tableReal.DefaultView.Sort = orderby;
            tableReal = tableReal.DefaultView.ToTable();

            // Opening quantities are fetched with the filter fragments and the window before the
            // report start. They are then matched to ledger rows by product and storehouse.
            var tablePreQty = GetPreQtySQL_Datatable(sProdWhereInner, sProdCateWhere, sPreDateStart, sPreDateEnd, ref sqlReal);

            if (tablePreQty == null)
            {
                Cursor = Cursors.Arrow;
                dlg.Close();
                return;
            }

            // 품목별재품이랑 합치자
            var dpl = from dpl_table in tableDpl.AsEnumerable()
                      join b in tableReal.AsEnumerable() on dpl_table.Field<int>("keycode") equals b.Field<int>("keycode")
                      join table_b in tablePreQty.AsEnumerable()
                      on new { pcode = dpl_table.Field<int>("keycode"), scode = b.Field<int>("scode") }
                      equals new { pcode = table_b.Field<int>("pcode"), scode = table_b.Field<int>("scode") }
                      into dpl_pre
                      from c in dpl_pre.DefaultIfEmpty()
                      select new
                      {
                          // tableDpl and tableReal are inner joined on keycode, so a product with
                          // no row in tableReal produces nothing here. tablePreQty is left joined
                          // on both pcode and scode, and a missing match gives pre_qty 0. Results
                          // follow tableDpl's order, with each product's movements in tableReal's
                          // sorted order. cur_qty and the box, piece and bowl counts start at zero
                          // here.
                          keycode = dpl_table.Field<int>("keycode"),
                          code1 = dpl_table.Field<string>("code1"),
                          code2 = dpl_table.Field<string>("code2"),
                          pce_bcode1 = dpl_table.Field<string>("pce_bcode1"),
                          scode = b == null ? 0 : b.Field<int>("scode"),
                          name = dpl_table.Field<string>("name"),
                          pnorm = b == null ? string.Empty : b.Field<string>("pnorm"),
                          unit = dpl_table.Field<string>("unit"),
                          prodmaker = dpl_table.Field<string>("prod_maker"),
                          packqty = dpl_table.Field<int>("packqty"),
                          bowlpackqty = dpl_table.Field<int>("bowlpackqty"),
                          set_yn = int.Parse(dpl_table["set_yn"].ToString()),
                          sect = b == null ? 0 : int.Parse(b["sect"].ToString()),
                          dealdate = b == null ? string.Empty : b.Field<DateTime>("dealdate").ToString("yyyy-MM-dd"),
                          price = b == null ? 0 : b.Field<double>("price"),
                          cost_amt = b == null ? 0 : b.Field<double>("cost_amt"),
                          in_qty = b == null ? 0 : GMod.ConvertToDouble(b["in_qty"].ToString()),
                          out_qty = b == null ? 0 : GMod.ConvertToDouble(b["out_qty"].ToString()),
                          pre_qty = c == null ? 0 : GMod.ConvertToDouble(c["pre_qty"].ToString()),
                          remarks = b == null ? string.Empty : b.Field<string>("remarks"),
                          slip_type = b == null ? 0 : int.Parse(b["slip_type"].ToString()),

                          cust_remarks = b == null ? string.Empty : b.Field<string>("cust_remarks"),
                          cur_qty = 0,
                          box_qty = 0,
                          piece_qty = 0,
                          bowl_qty = 0,
                          inoutDiv = b == null ? 0 : int.Parse(b["inoutDiv"].ToString()),
                          inoutDiv_temp = b == null ? 0 : int.Parse(b["inoutDiv_temp"].ToString()),
                          data_created = DateTime.Parse(b["data_created"].ToString()).ToString("yyyy-MM-dd HH:mm:ss"),
                          ccode = b == null ? 0 : int.Parse(b["ccode"].ToString()),
                          data_updated= DateTime.Parse(b["data_updated"].ToString()).ToString("yyyy-MM-dd HH:mm:ss"),
                          data_creator = b.Field<int>("data_creator"),
                          data_updater = b.Field<int>("data_updater"),
                          ocode= int.Parse(b["ocode"].ToString()),
                          midx = int.Parse(b["midx"].ToString()),
                          seq = int.Parse(b["seq"].ToString()),
                          user_define1 = dpl_table.Field<string>("user_define1"),
                          user_define2 = dpl_table.Field<string>("user_define2"),
                          user_define3 = dpl_table.Field<string>("user_define3"),
                          user_define4 = dpl_table.Field<string>("user_define4"),
                          user_define5 = dpl_table.Field<string>("user_define5"),
                          user_define6 = dpl_table.Field<string>("user_define6"),
                          user_define7 = dpl_table.Field<string>("user_define7"),
                          user_define8 = dpl_table.Field<string>("user_define8"),
                          user_define9 = dpl_table.Field<string>("user_define9"),
                          user_define10 = dpl_table.Field<string>("user_define10"),
                          loadplace = b == null ? string.Empty : b.Field<string>("loadplace"),

                          // addonBoxPrice
                          box_price = GVar.ConfigDB.AddonBoxPrice ? double.Parse(b["box_price"].ToString()) : 0.0,
                          // 유통기한
                          expriation_date_bigo = GVar.ConfigDB.AddonExpriation ? b.Field<string>("expriation_date_bigo") : string.Empty,
                          // 무역관리
                          lot_code_bigo = GVar.ConfigDB.AddonLotManage ? b.Field<string>("lot_code_bigo") : string.Empty,

                          charge_code = b == null ? 0 : GMod.ConvertToInt(b["charge_code"].ToString()),
                          cust_charge_code = b == null ? 0 : GMod.ConvertToInt(b["cust_charge_code"].ToString()),
                          //어류관리
                          fish_qty = GVar.ConfigDB.AddonWeblink ? double.Parse(b["fish_qty"].ToString()) : 0.0,
                          tax_name = dpl_table.Field<string>("tax_name"),
                          buyprice_allalor = GVar.ConfigDB.AddonAllalor ? double.Parse(dpl_table["buyprice_allalor"].ToString()) : 0.0,
                          buyprice = double.Parse(dpl_table["buyprice"].ToString()),
                          // 판매처,공급처
                          officeNameIn = b["officeNameIn"].ToString(),
                          officeNameOut = b["officeNameOut"].ToString()

                      };

            // WHERE 1 != 1 returns no rows, but still yields a table with the product_m column
            // types plus the literal placeholder columns. The remaining grid columns are added by
            // hand below, and every column name written to a DataRow later must exist.
            sqlGrid = @" SELECT p.code1, p.code2, p.pce_bcode1, p.name, p.norm, p.unit, p.packqty, p.bowlpackqty, p.set_yn, 
                                '' as cust_remarks,  0 as box_qty, 0 as piece_qty, 0 as bowl_qty, 0 as inoutDiv, '' as data_created, 0 as sect, 0 as slip_type, '' AS prod_maker
                                , 0 as in_box, 0 as out_box, 0 as in_piece, 0 as out_piece
                                , 0 as inoutDiv_temp
                            FROM product_m as p 
                           WHERE 1 != 1; ";

            var table = GVar.Db.GetDataTable(sqlGrid);

            // pcode holds the product key. It is the subtotal group column and the key that the
            // reordering passes compare.
            table.Columns.Add("pcode", typeof(int));
            table.Columns.Add("scode", typeof(int));
            table.Columns.Add("dealdate", typeof(string));
            table.Columns.Add("price", typeof(double));
            table.Columns.Add("cost_amt", typeof(double));
            table.Columns.Add("remarks", typeof(string));
            table.Columns.Add("in_qty", typeof(double));
            table.Columns.Add("out_qty", typeof(double));
            table.Columns.Add("pre_qty", typeof(double));
            table.Columns.Add("cur_qty", typeof(double));
            // These columns exist only with AddonSoltelio and are filled per row after the totals
            // are built.
            if (GVar.ConfigDB.AddonSoltelio)
            {
                table.Columns.Add("ccode", typeof(int));
                table.Columns.Add("prod_remarks", typeof(string));
                table.Columns.Add("prod_cate_name", typeof(string));

            }
            table.Columns.Add("sname", typeof(string));

            table.Columns.Add("midx", typeof(int));
            table.Columns.Add("seq", typeof(int));

            table.Columns.Add("user_define1", typeof(string));
            table.Columns.Add("user_define2", typeof(string));
            table.Columns.Add("user_define3", typeof(string));
            table.Columns.Add("user_define4", typeof(string));
            table.Columns.Add("user_define5", typeof(string));
            table.Columns.Add("user_define6", typeof(string));
            table.Columns.Add("user_define7", typeof(string));
            table.Columns.Add("user_define8", typeof(string));
            table.Columns.Add("user_define9", typeof(string));
            table.Columns.Add("user_define10", typeof(string));

            table.Columns.Add("data_updated", typeof(string));
            table.Columns.Add("data_creator", typeof(int));
            table.Columns.Add("data_updater", typeof(int));
            table.Columns.Add("ucost", typeof(double));

            table.Columns.Add("loadplace", typeof(string));

            // Add-on columns are created only when their flag is set. Every write to them below
            // checks the same flag, since writing to an absent column throws.
            if (GVar.ConfigDB.AddonBoxPrice)
                table.Columns.Add("box_price", typeof(double));

            if (GVar.ConfigDB.AddonExpriation)
                table.Columns.Add("expriation_date_bigo", typeof(string));
            if (GVar.ConfigDB.AddonLotManage)
                table.Columns.Add("lot_code_bigo", typeof(string));
            table.Columns.Add("charge_code", typeof(int));
            table.Columns.Add("cust_charge_code", typeof(int));

            if (GVar.ConfigDB.AddonWeblink)
                table.Columns.Add("fish_qty", typeof(double));

            //사업자과세구분
            table.Columns.Add("tax_name", typeof(string));
            
            //ALLALOR 인경우
            if (GVar.ConfigDB.AddonAllalor)
            {
                table.Columns.Add("buyprice_allalor", typeof(double));
            }
            table.Columns.Add("buyprice", typeof(double));
            //판매처, 공급처
            table.Columns.Add("officeNameIn", typeof(string));
            table.Columns.Add("officeNameOut", typeof(string));

            foreach (var v in dpl)
            {
                // Fields skipped below stay DBNull and show blank: dealdate when empty, price and
                // cost_amt for hidden offices, in and out quantities of zero, and the box splits
                // when packqty is zero.
                DataRow dr = table.NewRow();

                dr["pcode"] = v.keycode;
                dr["code1"] = v.code1;
                dr["code2"] = v.code2;
                dr["pce_bcode1"] = v.pce_bcode1;
                dr["scode"] = v.scode;
                dr["name"] = v.name;
                dr["norm"] = v.pnorm;
                dr["unit"] = v.unit;
                dr["prod_maker"] = v.prodmaker;
                dr["packqty"] = v.packqty;
                dr["bowlpackqty"] = v.bowlpackqty;

                dr["set_yn"] = v.set_yn;

                if (v.dealdate != string.Empty)
                    dr["dealdate"] = v.dealdate;

                // With OtherOfficeBPriceHide on, price and cost are filled only for movements
                // whose ocode is the login user's office.
                if (!GVar.Auth.OtherOfficeBPriceHide || v.ocode == GVar.LoginUser.OfficeCode)
                {
                    dr["price"] = v.price;
                    dr["cost_amt"] = v.cost_amt;
                }
                
                // Zero quantities stay DBNull, so the grid shows blanks instead of zeros.
                if (v.in_qty != 0)
                    dr["in_qty"] = v.in_qty;
                if (v.out_qty != 0)
                    dr["out_qty"] = v.out_qty;
                dr["pre_qty"] = v.pre_qty;
                dr["sect"] = v.sect;
                dr["remarks"] = v.remarks;
                dr["slip_type"] = v.slip_type;
                dr["cust_remarks"] = v.cust_remarks;
                dr["cur_qty"] = v.cur_qty;
                dr["box_qty"] = v.box_qty;
                dr["piece_qty"] = v.piece_qty;
                dr["bowl_qty"] = v.bowl_qty;
                dr["inoutDiv"] = v.inoutDiv;
                dr["inoutDiv_temp"] = v.inoutDiv_temp;
                dr["midx"] = v.midx;
                dr["seq"] = v.seq;

                dr["user_define1"] = v.user_define1;
                dr["user_define2"] = v.user_define2;
                dr["user_define3"] = v.user_define3;
                dr["user_define4"] = v.user_define4;
                dr["user_define5"] = v.user_define5;
                dr["user_define6"] = v.user_define6;
                dr["user_define7"] = v.user_define7;
                dr["user_define8"] = v.user_define8;
                dr["user_define9"] = v.user_define9;
                dr["user_define10"] = v.user_define10;
                dr["loadplace"] = v.loadplace;

                dr["data_created"] = v.data_created;
                dr["data_updated"] = v.data_updated;
                dr["data_creator"] = v.data_creator;
                dr["data_updater"] = v.data_updater;

                // addonBoxPrice
                if (GVar.ConfigDB.AddonBoxPrice)
                    dr["box_price"] = v.box_price;

                // 유통기한
                if (GVar.ConfigDB.AddonExpriation)
                    dr["expriation_date_bigo"] = v.expriation_date_bigo;
                // 무역관리
                if (GVar.ConfigDB.AddonLotManage)
                    dr["lot_code_bigo"] = v.lot_code_bigo;

                dr["charge_code"] = v.charge_code;
                dr["cust_charge_code"] = v.cust_charge_code;

                // 어류관리
                if (GVar.ConfigDB.AddonWeblink)
                    dr["fish_qty"] = v.fish_qty;

                dr["tax_name"] = v.tax_name;

                // Splits quantities into whole boxes and leftover pieces. Example: packqty 12 and
                // in_qty 30 give in_box 2 and in_piece 6. out_qty -30 gives out_box -2 and
                // out_piece -6, since Math.Truncate rounds toward zero and % keeps the sign of the
                // dividend. A zero packqty is skipped, because double division by zero would give
                // Infinity or NaN.
                if (v.packqty != 0)
                {
                    dr["in_box"] = Math.Truncate((v.in_qty / v.packqty));
                    dr["out_box"] = Math.Truncate((v.out_qty / v.packqty));

                    dr["in_piece"] = v.in_qty % v.packqty;
                    dr["out_piece"] = v.out_qty % v.packqty;
                }

                // A row is hidden when the quantity on its own side is zero: inoutDiv 0 with no
                // in_qty, or inoutDiv 1 with no out_qty.
                bool bVisible = true;

                // A discard movement appears twice. The first row is always added with one remark.
                // A copy with out_qty negated and a second remark follows, if the hide rules allow
                // it. Example: out_qty 4 yields one row with 4 and one with -4. The copy is also
                // hidden when sect is 1, inoutDiv is 0 and in_qty is negative.
                if (v.slip_type == (int)SaleType.Discard)
                {
                    dr["remarks"] = J3Main.Properties.Resources.Str04919;

                    table.Rows.Add(dr);

                    DataRow dr1 = table.NewRow();

                    // dr1 receives a cloned value array, so it holds the values dr has at this
                    // point and shares no storage with dr.
                    dr1.ItemArray = (object[])dr.ItemArray.Clone();
                    dr1["out_qty"] = v.out_qty * -1;
                    dr1["remarks"] = J3Main.Properties.Resources.Str04920;

                    if (v.sect == 1 && v.inoutDiv == 0 && v.in_qty < 0)
                    {
                        bVisible = false;
                    }
                    if (v.inoutDiv == 0 && v.in_qty == 0) bVisible = false;
                    if (v.inoutDiv == 1 && v.out_qty == 0) bVisible = false;

                    if (bVisible)
                        table.Rows.Add(dr1);
                }
                else
                {
                    if (v.inoutDiv == 0 && v.in_qty == 0) bVisible = false;
                    if (v.inoutDiv == 1 && v.out_qty == 0) bVisible = false;

                    if (bVisible)
                        table.Rows.Add(dr);
                }

                // These columns are written after dr may already be in table.Rows. The writes
                // still land in the table, because dr is the same row object.
                if (GVar.ConfigDB.AddonSoltelio)
                {
                    dr["ccode"] = v.ccode;
                }
                if (GVar.ConfigDB.AddonAllalor)
                {
                    dr["buyprice_allalor"] = v.buyprice_allalor;
                }
                dr["buyprice"] = v.buyprice;
                //판매처, 공급처
                dr["officeNameIn"] = v.officeNameIn;
                dr["officeNameOut"] = v.officeNameOut;
            }

            // The empty message is shown, but the method carries on. With no rows, the whole total
            // stage is skipped and the grid keeps its previous source.
            if (table.Rows.Count == 0) FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO);

            dlg.Close();

            if (table.Rows.Count > 0)
            {
                //원가는 품목마스터에 등록된 가격으로 표시
                if (GVar.ConfigDB.AddonAllalor)
                {
                    if (table != null && table.Rows.Count > 0)
                    {
                        foreach (DataRow dr in table.Rows)
                        {
                            // With AddonAllalor, every row's cost_amt is replaced by the master
                            // buyprice read from product_d.
                            dr["cost_amt"] = dr["buyprice_allalor"];
                        }
                    }
                }

                // bCalc is never changed, so the reordering runs whenever buttonIndex is 1. loop
                // allows the restart in the second reordering only once.
                bool bCalc = true;  // 재고분석
                bool loop = false;
                ProgressDialog progressDialog = new ProgressDialog();
                // The progress maximum is the row count before subtotal rows are added, and
                // Increase is called only for some rows, so the bar may not reach its end.
                progressDialog.Show(this.Owner, J3Main.Properties.Resources.Str04546, table.Rows.Count);
                // AddPreQtyRow receives the grid table and the opening quantity table. The double
                // it returns is kept for the text written into the grand total row.
                double dSumPreAmt = AddPreQtyRow(table, tablePreQty);
                string[] sSubTotalSumCols;
                // Subtotals are grouped by pcode and sum the quantity and box/piece columns, plus
                // fish_qty with AddonWeblink. The label goes into the name column, which is how
                // the later passes recognise subtotal rows.
                var sSubTotalGroup = "pcode";
                
                if (GVar.ConfigDB.AddonWeblink)
                {
                    sSubTotalSumCols = new string[] { "in_qty", "out_qty", "fish_qty", "in_box", "out_box", "in_piece", "out_piece" };
                }
                else
                {
                    sSubTotalSumCols = new string[] { "in_qty", "out_qty", "in_box", "out_box", "in_piece", "out_piece" };
                }
                dataGrid1.AddSubTotalRowSingleIndicate(table, sSubTotalGroup, sSubTotalSumCols, J3Main.Properties.Resources.Str04549, "name");
              
                // The listed database user names get a different reordering. Here the last name
                // must match exactly, while the sort check above accepts any user name that
                // contains it.
                if (GVar.Db.DbUser.Contains("demo_user1") ||
                    GVar.Db.DbUser.Contains("demo_user2") ||
                    GVar.Db.DbUser.Contains("demo_user3") ||
                    GVar.Db.DbUser.Contains("demo_user4") ||
                    GVar.Db.DbUser.Equals("demo_user5"))
                {
                    // 셋팅 전 출고 최종값으로 기초수량 계산 
                    if (buttonIndex == 1)
                    {
                        if (bCalc == true)
                        {
                            // bcheck is 1 once a row has been copied to vTab, so each row is moved
                            // only once. temp_cur_qty records a running balance, temp_pcode is the
                            // block key used in Select filters, and temp_sort feeds the order of
                            // outbound rows.
                            var dataColumn = new DataColumn("bcheck", typeof(int));  //1이면 체크된거임
                            dataColumn.DefaultValue = 0;
                            table.Columns.Add(dataColumn);

                            var dataColumn3 = new DataColumn("temp_cur_qty", typeof(double));
                            dataColumn3.DefaultValue = 0;
                            table.Columns.Add(dataColumn3);

                            var dataColumn4 = new DataColumn("temp_pcode", typeof(string));
                            dataColumn4.DefaultValue = 0;
                            table.Columns.Add(dataColumn4);

                            var dataColumn5 = new DataColumn("temp_sort", typeof(int));
                            dataColumn5.DefaultValue = 0;
                            table.Columns.Add(dataColumn5);

                            // vTab starts as an empty copy of the schema. Rows are copied into it
                            // in the new order, and it replaces table at the end.
                            DataTable vTab = new DataTable();
                            vTab = table.Clone();
                            vTab.Clear();

                            string sBackUpPcode = string.Empty;

                            double dCurqty = 0;

                            //기초수량 일경우 수량 셋팅 뺀다.
                            foreach (DataRow row in table.Rows)
                            {
                                // First pass: only on the first row of each pcode block does
                                // temp_sort rank the row. The ranks are 1 for a unit equal to
                                // resource Str04009, 2 for pure inbound or a negative outbound, 3
                                // for outbound and 5 for negative inbound; later rows keep 0.
                                // temp_pcode is then set to the current pcode on every row.
                                if (sBackUpPcode != row["pcode"].ToString())
                                {
                                    //합계가 제일 뒤로 가도록 셋팅한다.
                                    if (row["name"].ToString().Contains(J3Main.Properties.Resources.Str04549) == true)
                                    {
                                        row["temp_pcode"] = sBackUpPcode;
                                        row["temp_sort"] = 6;
                                    }

                                    sBackUpPcode = row["pcode"].ToString();

                                    if (row["unit"].ToString() == J3Main.Properties.Resources.Str04009)
                                    {
                                        row["temp_sort"] = 1;
                                    }
                                    else if (row["inoutdiv_temp"].ToString() == "0"
                                        && GMod.ConvertToDouble(row["in_qty"]) > 0
                                        && GMod.ConvertToDouble(row["out_qty"]) == 0)
                                    {
                                        row["temp_sort"] = 2;
                                    }
                                    else if (row["inoutdiv_temp"].ToString() == "1"
                                        && GMod.ConvertToDouble(row["out_qty"]) > 0)
                                    {
                                        row["temp_sort"] = 3;
                                    }
                                    else if (row["inoutdiv_temp"].ToString() == "0"
                                        && GMod.ConvertToDouble(row["in_qty"]) == 0
                                        && GMod.ConvertToDouble(row["out_qty"]) < 0)
                                    {
                                        row["temp_sort"] = 2;
                                    }
                                    else if (row["inoutdiv_temp"].ToString() == "0"
                                        && GMod.ConvertToDouble(row["in_qty"]) < 0)
                                    {
                                        row["temp_sort"] = 5;
                                    }
                                }

                                row["temp_pcode"] = sBackUpPcode;
                            }

                            DataRow[] arrRow;
                            int iIndex;

                            {
                                {
                                    // Second pass: rows are walked in order while dCurqty keeps a
                                    // running balance, reset to zero whenever temp_pcode changes.
                                    arrRow = new DataRow[0];
                                    iIndex = -1;

                                    for (int i = 0; i < table.Rows.Count; i++)
                                    {
                                        if (sBackUpPcode != table.Rows[i]["temp_pcode"].ToString())
                                        {
                                            dCurqty = 0;
                                            sBackUpPcode = table.Rows[i]["temp_pcode"].ToString();
                                        }

                                        //체크되지 않은 놈
                                        if (table.Rows[i]["bcheck"].ToString() != "1")
                                        {
                                            //기초재고 최종값 구하기용
                                            if (table.Rows[i]["unit"].ToString() == J3Main.Properties.Resources.Str04009)
                                            {
                                                // A row whose unit equals Str04009 takes its cur_qty
                                                // as the running balance and is copied across in
                                                // place.
                                                dCurqty = GMod.ConvertToDouble(table.Rows[i]["cur_qty"]);
                                                table.Rows[i]["bcheck"] = 1;  //체크함
                                                vTab.Rows.Add(table.Rows[i].ItemArray);  //vTab에 집어넣음
                                            }
                                            else if (table.Rows[i]["name"].ToString().Contains(J3Main.Properties.Resources.Str04549) == true)
                                            {
                                                table.Rows[i]["bcheck"] = 1;
                                                vTab.Rows.Add(table.Rows[i].ItemArray);
                                            }
                                            else
                                            {
                                                // An inbound row raises the balance and is copied
                                                // across; inbound means positive in_qty, or negative
                                                // out_qty, with inoutdiv_temp 0. Right after it,
                                                // still-unchecked outbound rows of the same block
                                                // are pulled forward in dealdate, temp_sort, midx,
                                                // seq order until the balance drops to zero or
                                                // below.
                                                if (table.Rows[i]["inoutdiv_temp"].ToString() == "0"
                                                    && (GMod.ConvertToDouble(table.Rows[i]["in_qty"]) > 0 
                                                    || GMod.ConvertToDouble(table.Rows[i]["out_qty"]) < 0))  //입고이면 플러스
                                                {
                                                    if (table.Rows[i]["inoutdiv_temp"].ToString() == "0"
                                                        && GMod.ConvertToDouble(table.Rows[i]["in_qty"]) > 0)
                                                    {
                                                        dCurqty = dCurqty + GMod.ConvertToDouble(table.Rows[i]["in_qty"]);
                                                        table.Rows[i]["temp_cur_qty"] = dCurqty;
                                                        table.Rows[i]["bcheck"] = 1;  //체크함
                                                        vTab.Rows.Add(table.Rows[i].ItemArray);
                                                    }
                                                    else if (table.Rows[i]["inoutdiv_temp"].ToString() == "0"
                                                        && GMod.ConvertToDouble(table.Rows[i]["out_qty"]) < 0)
                                                    {
                                                        // out_qty is negative here, so subtracting it raises
                                                        // the balance. Example: balance 5 and out_qty -2
                                                        // give 7.
                                                        dCurqty = dCurqty - GMod.ConvertToDouble(table.Rows[i]["out_qty"]);
                                                        table.Rows[i]["temp_cur_qty"] = dCurqty;
                                                        table.Rows[i]["bcheck"] = 1;  //체크함
                                                        vTab.Rows.Add(table.Rows[i].ItemArray);
                                                    }

                                                    // 박스단위면 제외
                                                    arrRow = table.Select("bcheck = 0 and (out_qty > 0 or in_qty < 0) and temp_pcode ='" + sBackUpPcode + "' and unit <> '" + J3Main.Properties.Resources.Str04009 + "'", "dealdate, temp_sort, midx, seq")
                                                        .Where(row => !row.Field<string>("name").Contains(J3Main.Properties.Resources.Str04549)) //합계면 제외
                                                        .ToArray<DataRow>();

                                                    // Candidates are unchecked rows of the same block
                                                    // with out_qty above zero or in_qty below zero.
                                                    // Str04009-unit rows and rows whose name holds the
                                                    // subtotal label are excluded.
                                                    for (int j = 0; j < arrRow.Length; j++)
                                                    {
                                                        iIndex = -1;

                                                        //기초재고가 0개면 넘어가자
                                                        if (dCurqty <= 0) break;

                                                        // Example: after an inbound row the balance is 10,
                                                        // and outbound rows of 4 and 7 follow. 4 leaves 6, 7
                                                        // leaves -1, and the loop stops at the next
                                                        // candidate. The balance is written to the inbound
                                                        // row i, not to the consumed row.
                                                        if (dCurqty > 0 && arrRow[j]["inoutdiv_temp"].ToString() == "1"
                                                            && GMod.ConvertToDouble(arrRow[j]["out_qty"]) > 0)
                                                        {
                                                            dCurqty = dCurqty - GMod.ConvertToDouble(arrRow[j]["out_qty"]);
                                                            table.Rows[i]["temp_cur_qty"] = dCurqty; 
                                                            iIndex = table.Rows.IndexOf((DataRow)arrRow[j]);
                                                            table.Rows[iIndex]["bcheck"] = 1;  //체크함
                                                            vTab.Rows.Add(table.Rows[iIndex].ItemArray);
                                                        }
                                                        else if (arrRow[j]["inoutdiv_temp"].ToString() == "1"
                                                        && GMod.ConvertToDouble(arrRow[j]["out_qty"]) < 0)
                                                        {
                                                        }
                                                        else if (arrRow[j]["inoutdiv_temp"].ToString() == "0" && GMod.ConvertToDouble(arrRow[j]["in_qty"]) < 0)
                                                        {
                                                            // A negative inbound row lowers the balance by
                                                            // adding its in_qty. Rows with inoutdiv_temp 1 and a
                                                            // negative out_qty are left where they are.
                                                            dCurqty = dCurqty + GMod.ConvertToDouble(arrRow[j]["in_qty"]);
                                                            table.Rows[i]["temp_cur_qty"] = dCurqty;
                                                            iIndex = table.Rows.IndexOf((DataRow)arrRow[j]);
                                                            table.Rows[iIndex]["bcheck"] = 1;  //체크함
                                                            vTab.Rows.Add(table.Rows[iIndex].ItemArray);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Any other row is copied at its own position,
                                                    // unless an earlier inbound row already pulled it
                                                    // forward and set bcheck.
                                                    table.Rows[i]["bcheck"] = 1;  //체크함
                                                    vTab.Rows.Add(table.Rows[i].ItemArray);  //vTab에 집어넣음
                                                }

                                                progressDialog.Increase();
                                            }
                                        }
                                    }
                                    // Each row reaches vTab exactly once, either at its own index
                                    // or when pulled forward, because bcheck stops a second copy.
                                    table = vTab;
                                }
                            }
                        }
                    }
                }
                else if (buttonIndex == 1)
                {
                    // 셋팅 전 출고 최종값으로 기초수량 계산 
                    if (bCalc == true)
                    {
                        // Other users: the same bcheck and temp_cur_qty columns drive an
                        // interleaving scan. iIndex points at the last copied row, whose pcode
                        // (sPcode) and temp_cur_qty carry the running balance. While the balance
                        // is positive, outbound rows are taken next; while it is zero or below,
                        // inbound rows are.
                        var dataColumn = new DataColumn("bcheck", typeof(int));  //1이면 체크된거임
                        dataColumn.DefaultValue = 0;
                        table.Columns.Add(dataColumn);

                        var dataColumn3 = new DataColumn("temp_cur_qty", typeof(double));
                        dataColumn3.DefaultValue = 0;
                        table.Columns.Add(dataColumn3);
                       
                        DataTable vTab = new DataTable();
                        vTab = table.Clone();
                        vTab.Clear();

                        //기초수량 일경우 수량 셋팅 뺀다.
                        int iDeleteCount = 0;
                        int iIndex = 0;
                        string sPcode = string.Empty;

                        for (int i=0; i < table.Rows.Count; i++)
                        {
                            bool bExeRow = false;

                            // sPcode is read from the last copied row, not from row i. A new block
                            // therefore starts only once every row of the previous pcode is in
                            // vTab.
                            sPcode = table.Rows[iIndex]["pcode"].ToString();

                            DataRow[] BackUpRows = new DataRow[0];
                            DataRow[] sourceColumns = new DataRow[0];

                            if (GMod.ConvertToInt(table.Rows[i]["bcheck"].ToString()) == 0)
                            {
                                if (sPcode != string.Empty)
                                {
                                    // Equal counts of sPcode rows in vTab and in table mean that
                                    // block is finished.
                                    BackUpRows = vTab.Select("pcode = " + sPcode);
                                    sourceColumns = table.Select("pcode = " + sPcode);
                                }

                                if (table.Rows[i]["unit"].ToString() == J3Main.Properties.Resources.Str04009)
                                {
                                    // A Str04009-unit row starts a block and seeds the balance
                                    // from its cur_qty. It is accepted only at the very start or
                                    // once the previous block is finished.
                                    if (iIndex == 0 || BackUpRows.Length == sourceColumns.Length)
                                    {
                                        table.Rows[i]["temp_cur_qty"] = table.Rows[i]["cur_qty"];
                                        table.Rows[i]["bcheck"] = 1;
                                        iIndex = i;
                                        bExeRow = true;
                                    }
                                }
                                else if (table.Rows[i]["name"].ToString().Contains(J3Main.Properties.Resources.Str04549) == true)
                                {
                                    if (BackUpRows.Length == sourceColumns.Length)
                                    {
                                        table.Rows[i]["bcheck"] = 1;
                                        iIndex = i;
                                        bExeRow = true;
                                    }
                                }
                                else if (i == 0)
                                {
                                        // The very first row, when it is inbound, seeds the
                                        // balance with its in_qty.
                                        if (GMod.ConvertToDouble(table.Rows[i]["in_qty"].ToString()) != 0)
                                        {
                                        table.Rows[i]["temp_cur_qty"] = table.Rows[i]["in_qty"];
                                        table.Rows[i]["bcheck"] = 1;
                                        iIndex = i;
                                        bExeRow = true;
                                    }
                                }
                                else if (GMod.ConvertToDouble(table.Rows[iIndex]["temp_cur_qty"].ToString()) > 0)
                                {
                                    // With a positive balance, an inbound row is taken only when
                                    // every remaining unchecked row of the block is inbound.
                                    // Otherwise the scan jumps to the first unchecked outbound
                                    // row. Setting i to that index minus one works because
                                    // continue runs i++ first.
                                    if (GMod.ConvertToDouble(table.Rows[i]["in_qty"].ToString()) != 0) //입고면
                                    {
                                        BackUpRows = table.Select("bcheck = 0 and in_qty <> 0 AND pcode =" + sPcode);
                                        sourceColumns = table.Select("bcheck = 0 AND pcode =" + sPcode);

                                        if (BackUpRows.Length == sourceColumns.Length && table.Rows[i]["pcode"].ToString() == sPcode)
                                        {
                                            table.Rows[i]["temp_cur_qty"] = GMod.ConvertToDouble(table.Rows[iIndex]["temp_cur_qty"].ToString()) + GMod.ConvertToDouble(table.Rows[i]["in_qty"].ToString());
                                            table.Rows[i]["bcheck"] = 1;
                                            iIndex = i;
                                            bExeRow = true;
                                        }
                                        else
                                        {
                                            //출고값 찾기
                                            DataRow[] dr = new DataRow[0];

                                            //출고값으로 체크해보자
                                            dr = table.Select("bcheck = 0 and out_qty <> 0 AND pcode =" + sPcode);
                                            
                                            if (dr.Length != 0)
                                            {
                                                i = table.Rows.IndexOf(dr[0]) - 1;
                                                continue;
                                            }
                                        }
                                    }
                                    else //출고면
                                    {
                                        // With a positive balance, an outbound row of the same
                                        // pcode subtracts its out_qty. Example: balance 8 and
                                        // out_qty 3 give 5.
                                        if (sPcode != string.Empty)
                                        {
                                            if (sPcode == table.Rows[i]["pcode"].ToString())
                                            {
                                                table.Rows[i]["temp_cur_qty"] = GMod.ConvertToDouble(table.Rows[iIndex]["temp_cur_qty"].ToString()) - GMod.ConvertToDouble(table.Rows[i]["out_qty"].ToString());
                                                table.Rows[i]["bcheck"] = 1;
                                                iIndex = i;
                                                bExeRow = true;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // With a balance of zero or below, inbound rows of the same
                                    // pcode are taken first. A negative out_qty is added, so it
                                    // lowers the balance: 3 and -2 give 1. A positive outbound row
                                    // is taken only when all remaining rows of the block are
                                    // outbound; otherwise the scan jumps to the first unchecked
                                    // inbound row.
                                    BackUpRows = table.Select("bcheck = 0 and out_qty <> 0 AND pcode =" + sPcode);
                                    // sourceColumns excludes rows whose name is exactly the
                                    // literal shown, so such a row does not count as pending in
                                    // this comparison.
                                    sourceColumns = table.Select("bcheck = 0 AND name <> '[소계]' AND pcode =" + sPcode);

                                    if (GMod.ConvertToDouble(table.Rows[i]["in_qty"].ToString()) != 0) //입고면
                                    {
                                        if (table.Rows[i]["pcode"].ToString() == sPcode)
                                        {
                                            table.Rows[i]["temp_cur_qty"] = GMod.ConvertToDouble(table.Rows[iIndex]["temp_cur_qty"].ToString()) + GMod.ConvertToDouble(table.Rows[i]["in_qty"].ToString());
                                            table.Rows[i]["bcheck"] = 1;
                                            iIndex = i;
                                            bExeRow = true;
                                        }
                                    }
                                    else if (GMod.ConvertToDouble(table.Rows[i]["out_qty"].ToString()) < 0)  // -면
                                    {
                                        if (table.Rows[i]["pcode"].ToString() == sPcode)
                                        {
                                            table.Rows[i]["temp_cur_qty"] = GMod.ConvertToDouble(table.Rows[iIndex]["temp_cur_qty"].ToString()) + GMod.ConvertToDouble(table.Rows[i]["out_qty"].ToString());
                                            table.Rows[i]["bcheck"] = 1;
                                            iIndex = i;
                                            bExeRow = true;
                                        }
                                    }
                                    else if (BackUpRows.Length == sourceColumns.Length && table.Rows[i]["pcode"].ToString() == sPcode)
                                    {
                                        table.Rows[i]["temp_cur_qty"] = GMod.ConvertToDouble(table.Rows[iIndex]["temp_cur_qty"].ToString()) - GMod.ConvertToDouble(table.Rows[i]["out_qty"].ToString());
                                        table.Rows[i]["bcheck"] = 1;
                                        iIndex = i;
                                        bExeRow = true;
                                    }
                                    else
                                    {
                                        //입고값 찾기
                                        DataRow[] dr = new DataRow[0];

                                        //입고값으로 체크해보자
                                        dr = table.Select("bcheck = 0 and in_qty <> 0 AND pcode =" + sPcode);

                                        if (dr.Length != 0)
                                        {
                                            i = table.Rows.IndexOf(dr[0]) - 1;
                                            continue;
                                        }
                                    }
                                }
                            }

                            if (bExeRow == true)
                            {
                                // Only rows accepted in this step are copied. iDeleteCount counts
                                // them and is also what the stop test measures.
                                vTab.Rows.Add(table.Rows[i].ItemArray);  //vTab에 집어넣음
                                progressDialog.Increase();
                                iDeleteCount = iDeleteCount + 1;
                            }

                            // The scan stops once every row has been copied.
                            if (iDeleteCount == table.Rows.Count || vTab.Rows.Count == table.Rows.Count)
                            {
                                break;
                            }

                            //for문 맨 끝을 조회할때 체크가 안찍힌 경우 포인터를 source의 그 인덱스로 이동 시킨다.
                            if (vTab.Rows.Count == table.Rows.Count - 1)
                            {
                                DataRow[] dr = table.Select("bcheck = 0");

                                if (dr.Length != 0)
                                {
                                    i = table.Rows.IndexOf(dr[0]) - 1;
                                    continue;
                                }
                            }

                            //체크가 안찍힌 놈은 다시 포인터를 돌리도록
                            if (i == table.Rows.Count - 1 && iDeleteCount < table.Rows.Count - 1)
                            {
                                DataRow[] dr = table.Select("bcheck = 0");

                                if (dr.Length != 0)
                                {
                                    i = table.Rows.IndexOf(dr[0]) - 1;
                                    continue;
                                }
                            }

                            // If the balance has gone negative while the block still has both
                            // unchecked inbound and outbound rows, the scan restarts once from the
                            // top. i becomes 0, then 1 after i++, and loop blocks a second
                            // restart.
                            if (GMod.ConvertToDouble(table.Rows[iIndex]["temp_cur_qty"].ToString()) < 0 && loop == false 
                                && sPcode != string.Empty
                                && table.Select("bcheck = 0 and out_qty <> 0 AND pcode =" + sPcode).Length != 0 
                                && table.Select("bcheck = 0 and in_qty <> 0 AND pcode =" + sPcode).Length != 0)
                            {
                                i = 0;
                                loop = true;
                            }
                        }

                        // table is replaced with the reordered copy; only rows accepted by the
                        // scan are carried over.
                        table = vTab;
                    }
                }

                // Closed here whether or not a reordering ran.
                progressDialog.Close();

                // The grand total row is added after the reordering, so it is not moved; the next
                // statement relies on it being the table's last row.
                dataGrid1.AddGrandTotalSummaryRow(table, sSubTotalGroup, sSubTotalSumCols, J3Main.Properties.Resources.Str04450, "name");

                // The grand total's norm cell shows the Str04913 label and the opening amount,
                // rounded to OptAmtDecNum decimals with halves away from zero. Example: 1234.5
                // with 0 decimals shows 1235.
                table.Rows[(table.Rows.Count - 1)]["norm"] = J3Main.Properties.Resources.Str04913 + " " + Math.Round(dSumPreAmt, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);

                // CalcCurQty runs on the final row order, after the reordering and the totals, so
                // any running value it derives follows the displayed sequence.
                CalcCurQty(table);

                if (GVar.ConfigDB.AddonSoltelio)
                {
                    for (var i = 0; i <= table.Rows.Count - 1; i++)
                    {
                        // Only rows whose code1 converts to a number above zero are looked up.
                        // Each such row costs one query for product remarks and category name,
                        // plus a storehouse name lookup when scode is above zero.
                        if (GMod.ConvertToInt(table.Rows[i]["code1"]) > 0)
                        {
                            if (GMod.ConvertToInt(table.Rows[i]["pcode"]) > 0)
                            {
                                //결과 찾기
                                sqlGrid = "";
                                sqlGrid = "SELECT a.remarks AS prod_remarks, b.name AS prod_cate_name";
                                sqlGrid += " FROM product_m AS a INNER JOIN product_category AS b ON a.prod_cate_code = b.code";
                                sqlGrid += " WHERE a.code = " + table.Rows[i]["pcode"].ToString();
                                var row = GVar.Db.GetDataRow(sqlGrid);
                                table.Rows[i]["prod_remarks"] = row["prod_remarks"];
                                table.Rows[i]["prod_cate_name"] = row["prod_cate_name"];
                            }
                            if (GMod.ConvertToInt(table.Rows[i]["scode"]) > 0)
                            {
                                table.Rows[i]["sname"] = StoreHousesTable.GetName(table.Rows[i]["scode"].ToString(), GVar.Db);
                            }
                        }
                    }
                }
                else
                {
                    // Without AddonSoltelio, storehouse names are filled only when this form
                    // setting is true. It defaults to false, and its stored text must be something
                    // bool.Parse accepts.
                    if (bool.Parse(m_cfgForm.GetValue("수불현황_창고보기", false.ToString())) == true)
                    {
                        for (var i = 0; i <= table.Rows.Count - 1; i++)
                        {
                            if (GMod.ConvertToInt(table.Rows[i]["code1"]) > 0)
                            {
                                if (GMod.ConvertToInt(table.Rows[i]["scode"]) > 0)
                                {
                                    table.Rows[i]["sname"] = StoreHousesTable.GetName(table.Rows[i]["scode"].ToString(), GVar.Db);
                                }
                            }
                        }
                    }
                }

                // SetExpriation and SetLotCode each return a table, and a copy of that result
                // replaces table before binding. The lot step works on the output of the expiry
                // step.
                if (GVar.ConfigDB.AddonExpriation && table != null && table.Rows.Count > 0)
                {
                    DataTable vTab = new DataTable();
                    vTab = SetExpriation(table).Copy();
                    table = vTab;
                }
                // 무역관리
                if (GVar.ConfigDB.AddonLotManage && table != null && table.Rows.Count > 0)
                {
                    DataTable vTab = new DataTable();
                    vTab = SetLotCode(table).Copy();
                    table = vTab;
                }
                
                // The table produced by all the passes, with subtotal and total rows as ordinary
                // rows, becomes the grid source.
                dataGrid1.ItemsSource = table;

                FloatMsg.Show(J3Main.Properties.Resources.MSG_VIEW_SUCC);
            }
            
            // Reached on both the empty and the filled path, restoring the arrow cursor set at the
            // start.
            Cursor = Cursors.Arrow;

            // Returns keyboard focus to this control after the dialogs have closed.
            this.Focus();
        }
    }
}
