/*
 * Builds and runs the SQL for the product stock grid, then loads the result into dataGrid1.
 * RefreshSheet reads every filter control directly (office, storehouse, buying customer, maker,
 * product, categories, free-text find). It first runs a per-product sold-quantity query over a
 * stockuseup-day window and stores it in m_dtTableStockUp. It then assembles one large statement
 * around product_m, with LEFT JOINed derived tables for buy and sale quantities in the dtpDuDate
 * period, grouped per product, office and optionally storehouse. After that query, the flag-gated
 * helpers and SetOrderQty work on m_dtTable, a daily stock figure from StockCurrentTable.GetStock
 * is attached by pcode, and only then is the table bound to the grid.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using System.Windows.Controls.Primitives;

using MjLib;
using MjWpfForms;
using System.ComponentModel;
using System.Windows.Media.Animation;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using DevExpress.XtraPrinting;
using MjLib.DB;
using System.ComponentModel.Design.Serialization;
using J3Main.DbObject;
using MjWpfControls;
using Newtonsoft.Json.Linq;

using System.Speech.Synthesis;
using System.Resources;
using Newtonsoft.Json;


namespace J3Main
{
    public partial class StockSafeManageUC : MdiChildCommon
    {
        #region Method
        /// <summary>
        /// Each call rebuilds both tables from scratch from the current state of the WPF filter
        /// controls, so it has to run on the UI thread once the combos hold their items.
        /// </summary>
        private void RefreshSheet(bool isSkipMsgBox = false)
        {
            // The old table is dropped first, so m_dtTable stays null if the main query below
            // throws.
            if (m_dtTable != null) m_dtTable = null;

            this.Cursor = Cursors.Wait;

            string strSQL = string.Empty;
            string groupByOffice = string.Empty;
            string whereClause = string.Empty;
            string havingClause = string.Empty;

            // && binds tighter than ||, so this reads as view-all-stores, or the grouped view with
            // the first storehouse entry. In those modes every buy and sale subquery also selects
            // and groups by d.scode, and its join adds sc.scode = xx.scode, so the totals land on
            // the matching storehouse row of stock_current.
            if (m_bViewAllStore == true || m_bViewGroupBy == true && cmbStoreHouses.SelectedIndex == 0) { groupByOffice = ", d.scode"; }

            // whereClause is pasted into every buy and sale subquery further down, so it may only
            // use aliases all of them define: m, d, p, pc and pb. The subqueries join pb
            // (product_buy) only when fbCustomersBuy.Code is non-empty.
            whereClause = string.Empty;
            whereClause +=
                @" WHERE p.stock_mng_yn = true AND p.code > 1 AND p.hidden = 0";
            // For the office, storehouse and category combos, index 0 means no filter; any higher
            // index adds an equality on the selected value.
            if (cmbOffice.SelectedIndex > 0)
                whereClause += " AND m.ocode = " + cmbOffice.SelectedValue?.ToString();
            if (cmbStoreHouses.SelectedIndex > 0)
                whereClause += " AND d.scode = " + cmbStoreHouses.SelectedValue?.ToString();
            // A non-empty ResultMutiCode is appended straight after the column with no operator,
            // so it must carry the whole comparison itself; otherwise a single customer code is
            // compared with =.
            if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
            {
                if (fbCustomersBuy.Code != string.Empty)
                    whereClause += " AND pb.ccode = " + fbCustomersBuy.Code;
            }
            else
                whereClause += " AND pb.ccode " + fbCustomersBuy.ResultMutiCode;


            // The maker filter starts at index 2, so both of the first two maker entries leave
            // makers unfiltered.
            if (cmbMaker.SelectedIndex > 1)
                whereClause += " AND p.maker_code = " + cmbMaker.SelectedValue?.ToString();

            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                // Code must be empty or parse as an int, since int.Parse throws otherwise; a code
                // of 0 or below falls through to the name and category filters.
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    whereClause += " AND p.code = " + fbProduct.Code;
                else
                {
                    // Backslashes and single quotes are doubled so the text stays inside the
                    // literal. No % is added, so the whole name must match unless the user typed
                    // wildcards.
                    if (fbProduct.Text != string.Empty)
                        whereClause += " AND p.name LIKE '" + fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";

                    // code2 is matched as a prefix: a selected value of 12 matches category codes
                    // 12, 1205 and so on.
                    if (cmbProductCategory.SelectedIndex > 0)
                        whereClause += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                }
            }
            else
                whereClause += string.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);

            // The free-text find applies only when AddonAllalor is set, txtFind is non-empty and
            // at least one field is chosen in m_FindSetupWindow. The returned condition is wrapped
            // in parentheses so an OR inside it cannot break out of the AND chain.
            if (GVar.ConfigDB.AddonAllalor && txtFind.Text != string.Empty)
            {
                if (m_FindSetupWindow.SelCount() > 0)
                    whereClause += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text) + ")";
            }

            if (cmbProductCategory2.SelectedIndex > 0)
                whereClause += " AND p.prod_cate_code2 = " + cmbProductCategory2.SelectedValue?.ToString();
            if (cmbProductCategory3.SelectedIndex > 0)
                whereClause += " AND p.prod_cate_code3 = " + cmbProductCategory3.SelectedValue?.ToString();

            if (m_dtTableStockUp != null) m_dtTableStockUp = null;

            // Start of the query stored in m_dtTableStockUp: per product code, the quantity sold
            // within a window of p.stockuseup days. Derived table A unions direct sales with set
            // sales split into their components, and the outer query sums both halves per code.
            strSQL = " SELECT A.code, SUM(A.sumqty) AS sumqty";
            strSQL += " FROM(";
            strSQL += " SELECT p.code, SUM(d.qty) AS sumqty";
            strSQL += " FROM ((sale_m AS m ";
            strSQL += " INNER JOIN sale_d AS d ON (m.midx = d.midx))";
            strSQL += " INNER JOIN product_m AS p ON (d.pcode = p.code))";
            strSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            // Products with stockuseup 0 have no window and are left out entirely.
            strSQL += " WHERE p.stock_mng_yn = true AND p.code > 1 AND p.hidden = 0";
            strSQL += " AND p.stockuseup <> 0 ";
            if (cmbOffice.SelectedIndex > 0)
                strSQL += " AND m.ocode = " + cmbOffice.SelectedValue?.ToString();
            if (cmbStoreHouses.SelectedIndex > 0)
                strSQL += " AND d.scode = " + cmbStoreHouses.SelectedValue?.ToString();

            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    strSQL += " AND p.code = " + fbProduct.Code;
                else
                {
                    if (fbProduct.Text != string.Empty)
                        strSQL += " AND p.name LIKE '" + fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";

                    if (cmbProductCategory.SelectedIndex > 0)
                        strSQL += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                }
            }
            else
                strSQL += string.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);

            if (GVar.ConfigDB.AddonAllalor && txtFind.Text != string.Empty)
            {
                if (m_FindSetupWindow.SelCount() > 0)
                    strSQL += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text) + ")";
            }

            // With cmbAssort2 at index 0 the window ends on the dtpStockZero date and reaches
            // back; otherwise it starts on that date and reaches forward. For stockuseup 7 and
            // date D, the first form covers D-6 to D and the second D to D+6, seven days inclusive
            // either way.
            if (cmbAssort2.SelectedIndex == 0)
            {
                strSQL += string.Format(" AND m.dealdate BETWEEN DATE_ADD('{0:yyyy-MM-dd}' , INTERVAL (p.stockuseup - 1) * -1 DAY) AND '{1:yyyy-MM-dd}'", dtpStockZero.DateText, dtpStockZero.DateText);
                
            }
            else
            {
                strSQL += string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND  DATE_ADD('{1:yyyy-MM-dd}' , INTERVAL p.stockuseup - 1 DAY) ", dtpStockZero.DateText, dtpStockZero.DateText);
            }


            strSQL += " GROUP BY p.code";
            strSQL += " UNION ALL";
            // Second half of the union: every sold set (d.pcode as parent_pcode in product_set)
            // adds d.qty * child_qty to each child product. Selling 3 sets that each hold 2 of a
            // child adds 6 to that child's sumqty. The product filters here test the child product
            // p, not the set.
            strSQL += " SELECT ps.child_pcode AS code, SUM(d.qty * ps.child_qty) AS sumqty";
            strSQL += " FROM (((sale_m AS m";
            strSQL += " INNER JOIN sale_d AS d ON(m.midx = d.midx))";
            strSQL += " INNER JOIN product_set AS ps ON(ps.parent_pcode = d.pcode))";
            strSQL += " INNER JOIN product_m AS p ON (ps.child_pcode = p.code))";
            strSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            strSQL += " WHERE p.stock_mng_yn = true AND p.code > 1 AND p.hidden = 0";
            strSQL += " AND p.stockuseup <> 0 ";
            if (cmbOffice.SelectedIndex > 0)
                strSQL += " AND m.ocode = " + cmbOffice.SelectedValue?.ToString();
            if (cmbStoreHouses.SelectedIndex > 0)
                strSQL += " AND d.scode = " + cmbStoreHouses.SelectedValue?.ToString();

            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    strSQL += " AND p.code = " + fbProduct.Code;
                else
                {
                    if (fbProduct.Text != string.Empty)
                        strSQL += " AND p.name LIKE '" + fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";

                    if (cmbProductCategory.SelectedIndex > 0)
                        strSQL += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                }
            }
            else
                strSQL += string.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);

            if (GVar.ConfigDB.AddonAllalor && txtFind.Text != string.Empty)
            {
                if (m_FindSetupWindow.SelCount() > 0)
                    strSQL += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text) + ")";
            }

            if (cmbAssort2.SelectedIndex == 0)
            {
                strSQL += string.Format(" AND m.dealdate BETWEEN DATE_ADD('{0:yyyy-MM-dd}' , INTERVAL (p.stockuseup - 1) * -1 DAY) AND '{1:yyyy-MM-dd}'", dtpStockZero.DateText, dtpStockZero.DateText);
            }
            else
            {
                strSQL += string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND  DATE_ADD('{1:yyyy-MM-dd}' , INTERVAL p.stockuseup - 1 DAY) ", dtpStockZero.DateText, dtpStockZero.DateText);
            }


            // Both halves group per code and the outer query sums again, so a product sold both
            // alone and inside sets gets one row with the combined quantity.
            strSQL += " GROUP BY ps.child_pcode) AS A";
            strSQL += " GROUP BY A.code";

            m_dtTableStockUp = GVar.Db.GetDataTable(strSQL);


            // The main grid query starts here, reusing strSQL from empty.
            strSQL = string.Empty;

            strSQL += " SELECT p.code AS pcode, p.code1  AS pcode1, p.code2 AS pcode2, p.pce_bcode1, pc.name as category_name, p.name as pname, p.norm, p.packqty, p.bowlpackqty";
            // In the grouped all-offices view, pd.buyprice is left out of the GROUP BY list
            // further down, so a constant 0 takes its place.
            if (m_bViewGroupBy && cmbOffice.SelectedIndex == 0)
                strSQL += ", 0 AS buyprice";
            else
                strSQL += ", pd.buyprice";
            // Per-storehouse views give one row per storehouse with its own loadplace and min/max.
            // Otherwise the min and max of all product_loadplace rows joined to the product are
            // summed.
            if (m_bViewAllStore || cmbStoreHouses.SelectedIndex > 0)
                strSQL += ", pl.loadplace, IFNULL(pl.min_optimum_qty, 0) as min_qty, IFNULL(pl.max_optimum_qty,0) as max_qty";
            else
                strSQL += ", IFNULL(SUM(pl.min_optimum_qty), 0) as min_qty, IFNULL(SUM(pl.max_optimum_qty),0) as max_qty"; 

            // cur_qty sums the stock_current rows joined under the office and storehouse filters,
            // with 0 when none match. The constant 0 columns only give the result table those
            // columns.
            strSQL += ", IFNULL(SUM(sc.qty),0) as cur_qty, p.remarks, 0 as box_qty, 0 as bowl_qty, 0 as piece_qty, p.tax_yn";
            // In the grouped all-offices view, the buy and sale quantities are summed across the
            // per-office rows of aa, cc and dd, and no customer name is shown. In the other views
            // they are grouped columns taken as they stand.
            if (m_bViewGroupBy && cmbOffice.SelectedIndex == 0)
            {
                strSQL += ", '' AS cust_name";
                // With ProductSetType 1 and AddonProductSet both set, sale_term also adds dd, the
                // sales counted per set component.
                if (GVar.ConfigDB.ProductSetType == 1 && GVar.ConfigDB.AddonProductSet)
                {
                    strSQL += ", IFNULL(sum(aa.sumbqty), 0) AS buy_term, IFNULL(sum(cc.sumsqty), 0) + IFNULL(sum(dd.sumsqty), 0) AS sale_term";
                }
                else
                {
                    strSQL += ", IFNULL(sum(aa.sumbqty), 0) AS buy_term, IFNULL(sum(cc.sumsqty), 0) AS sale_term";
                }
            }
            else
            {
                strSQL += ", c.comp_name AS cust_name";
                if (GVar.ConfigDB.ProductSetType == 1 && GVar.ConfigDB.AddonProductSet)
                {
                    strSQL += ", IFNULL(aa.sumbqty, 0) AS buy_term, IFNULL(cc.sumsqty, 0) + IFNULL(dd.sumsqty, 0) AS sale_term";
                }
                else
                {
                    strSQL += ", IFNULL(aa.sumbqty, 0) AS buy_term, IFNULL(cc.sumsqty, 0) AS sale_term";
                }
            }
            strSQL += ", 0 AS out_qty, 0 AS ex_qty";
                strSQL += ", 0 AS ord_qty";
            strSQL += ", k.name AS maker_name";
            strSQL += ", 0 AS price2";
            strSQL += ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";
            // Columns under AddonAllalor must stay in step with the same flag in the GROUP BY list
            // below, and with the del, tbuy and tsale joins that exist only under that flag.
            if (GVar.ConfigDB.AddonAllalor)
                strSQL += ", p.prod_wt, p.goods_cbm";
            strSQL += " , p.stockuseup";
            // sname and scode come from the storehouses join added near the end, which is built
            // only under this same condition.
            if (m_bViewAllStore || cmbStoreHouses.SelectedIndex > 0)
            {
                strSQL += ", sh.name AS sname";
                strSQL += ", sh.code AS scode";
            }
            // These m_bAllalor_2022 product columns are repeated under the same flag in the GROUP
            // BY list.
            if (m_bAllalor_2022)
            {
                strSQL += ", p.growth_rate, p.ver_name, p.moqqty, p.product_period_mt";
            }
            strSQL += ", p.unit";
            if (GVar.ConfigDB.AddonAllalor)
            {
                // The amounts are selected only under AddonAllalor, because only under that flag
                // do the subqueries compute sumbtotal and sumstotal.
                strSQL += ", IFNULL(aa.sumbtotal, 0) AS bbuy_amount, IFNULL(cc.sumstotal, 0) AS bsale_amount";
                

                // del, tbuy and tsale carry no dealdate filter, so the first and last dates and
                // the tbuy and tsale totals cover all history. aa and cc cover only the dtpDuDate
                // period.
                strSQL += ", IFNULL(del.mindealdate, '') AS firstdate, IFNULL(del.maxdealdate, '') AS lastdate";
                strSQL += ", IFNULL(tbuy.tbuy_qty, 0) AS tbuy_qty, IFNULL(tbuy.tbuy_amount, 0) AS tbuy_amount";
                strSQL += ", IFNULL(tsale.tsale_qty, 0) AS tsale_qty, IFNULL(tsale.tsale_amount, 0) AS tsale_amount";
                
            }

            // The joins are written as nested parenthesised pairs, and each opening parenthesis
            // here is closed by exactly one join below. The base ten close pd, pc, k, c, sc, pl,
            // aa, bb, cc and dd. AddonAllalor adds three for del, tbuy and tsale, and AddonWms
            // adds two for the rack joins. Adding a join means adding one more opening parenthesis
            // under the same condition.
            strSQL += " FROM (((((((((";

            if (GVar.ConfigDB.AddonAllalor)
            {
                strSQL += "(((";
            }
            strSQL += "(";
            if (GVar.ConfigDB.AddonWms)
            {
                strSQL += "((";
            }
            strSQL += " product_m AS p";
            // Only products with a product_d row survive this inner join. With
            // AddonOfficesDirector, those rows are limited to offices listed under the login
            // user's office in office_x_office.
            strSQL += " INNER JOIN product_d AS pd ON (p.code = pd.pcode ";
            if (GVar.ConfigDB.AddonOfficesDirector)
                strSQL += " AND pd.ocode IN (SELECT sub_ocode FROM office_x_office AS a WHERE a.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
            // The first closing parenthesis ends the ON condition; the second ends one level of
            // the nesting opened above.
            if (cmbOffice.SelectedIndex > 0)
                strSQL += " AND pd.ocode = " + cmbOffice.SelectedValue?.ToString() + ")) ";
            else
                strSQL += ")) ";
            strSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
            strSQL += " INNER JOIN product_maker AS k ON ( p.maker_code = k.code ))";
            strSQL += " LEFT JOIN customers AS c ON (c.code = pd.cust_buy_code_d))";

            // The storehouse and office filters sit in the ON clause rather than in WHERE, so
            // products without matching stock still appear, with cur_qty 0 through IFNULL.
            strSQL += " LEFT JOIN stock_current AS sc ON (sc.pcode = pd.pcode";
            if (cmbStoreHouses.SelectedIndex > 0)
                strSQL += " AND sc.scode = " + cmbStoreHouses.SelectedValue?.ToString();
            if (cmbOffice.SelectedIndex > 0)
                strSQL += " AND sc.ocode = " + cmbOffice.SelectedValue?.ToString();
            if (GVar.ConfigDB.AddonOfficesDirector)
                strSQL += " AND sc.ocode IN (SELECT sub_ocode FROM office_x_office AS a WHERE a.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
            strSQL += "))";
            if (GVar.ConfigDB.AddonWms)
            {
                strSQL += " LEFT JOIN wms_rack as r ON (r.code = sc.rcode))";
                strSQL += " LEFT JOIN wms_rack_case as rc ON (rc.rcode = sc.rcode AND rc.code = sc.rccode)) ";
            }

            // Load places must match the product and the product_d office. The storehouse is
            // either the selected one or the stock row's own, so each stock row is paired with its
            // own optimum quantities.
            strSQL += "LEFT JOIN product_loadplace AS pl ON (p.code = pl.pcode";
            strSQL += " AND pd.ocode = pl.ocode";
            if (cmbStoreHouses.SelectedIndex > 0) strSQL += " AND pl.scode = " + cmbStoreHouses.SelectedValue?.ToString();
            else strSQL += " AND pl.scode = sc.scode";
            if (cmbOffice.SelectedIndex > 0) strSQL += " AND pl.ocode = " + cmbOffice.SelectedValue?.ToString();
            strSQL += ")) ";

            // The aa derived table totals buy_d quantities per product over the dtpDuDate period.
            // With a buying customer, its select list always has d.scode, plus m.ocode unless one
            // office is chosen. Without a customer, it has m.ocode only for all offices, and
            // d.scode only through groupByOffice. The opening parentheses count the inner joins
            // that follow: four with a customer (m, p, pc, pd), three without, and one more for
            // office_x_office.
            if (fbCustomersBuy.Code != string.Empty)
            {
                if (cmbOffice.SelectedIndex > 0)
                {
                    strSQL += " LEFT JOIN ( SELECT p.code, SUM(d.qty) AS sumbqty";
                    if (GVar.ConfigDB.AddonAllalor)
                        strSQL += " , SUM(d.qty* d.calc_cost_allalor) AS sumbtotal";
                    strSQL += " , d.scode FROM ";

                    if (GVar.ConfigDB.AddonOfficesDirector)
                        strSQL += "(";

                    strSQL += " (((( buy_d AS d";
                }
                else
                {
                    strSQL += " LEFT JOIN ( SELECT p.code, SUM(d.qty) AS sumbqty";
                    if (GVar.ConfigDB.AddonAllalor)
                        strSQL += " , SUM(d.qty* d.calc_cost_allalor) AS sumbtotal";
                    strSQL += " , m.ocode, d.scode FROM ";

                    if (GVar.ConfigDB.AddonOfficesDirector)
                        strSQL += "(";

                    strSQL += " (((( buy_d AS d";
                }
            }
            else if (cmbOffice.SelectedIndex > 0)
            {
                strSQL += " LEFT JOIN ( SELECT p.code, SUM(d.qty) AS sumbqty";
                if (GVar.ConfigDB.AddonAllalor)
                    strSQL += " , SUM(d.qty* d.calc_cost_allalor) AS sumbtotal";
                strSQL += groupByOffice + " FROM ";

                if (GVar.ConfigDB.AddonOfficesDirector)
                    strSQL += "(";

                strSQL += " ((( buy_d AS d";
            }
            else
            {
                strSQL += " LEFT JOIN ( SELECT p.code, SUM(d.qty) AS sumbqty";
                if (GVar.ConfigDB.AddonAllalor)
                    strSQL += " , SUM(d.qty* d.calc_cost_allalor) AS sumbtotal";
                strSQL += " , m.ocode" + groupByOffice + " FROM ";

                if (GVar.ConfigDB.AddonOfficesDirector)
                    strSQL += "(";

                strSQL += " ((( buy_d AS d";
            }

            strSQL += " INNER JOIN buy_m AS m ON (d.midx = m.midx))";
            strSQL += " INNER JOIN product_m AS p ON (d.pcode = p.code))";
            strSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";

            // With AddonOfficesDirector, only buys made by offices listed under the login user's
            // office are counted.
            if (GVar.ConfigDB.AddonOfficesDirector)
                strSQL += " INNER JOIN office_x_office as ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";

            // The customer filter in whereClause refers to pb, so product_d and product_buy are
            // joined here only when a customer is chosen.
            if (fbCustomersBuy.Code != string.Empty)
            {
                strSQL += " INNER JOIN product_d AS pd ON (p.code = pd.pcode ";
                if (cmbOffice.SelectedIndex > 0)
                    strSQL += " AND pd.ocode = " + cmbOffice.SelectedValue?.ToString() + ")) ";
                else
                    strSQL += ")) ";

                strSQL += " LEFT JOIN product_buy AS pb ON (pd.pcode = pb.pcode AND pd.ocode = pb.ocode) ";
            }
            
            
            strSQL += whereClause;

            // BETWEEN includes both end dates of the dtpDuDate range.
            strSQL += string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDuDate.Text1,
                dtpDuDate.Text2);

            // Set products are excluded from aa; set rows are counted per component through
            // buy_d_set in bb.
            strSQL += " AND p.set_yn <> 1";

            // When one office is chosen, every row already belongs to it, so aa is matched on
            // product alone. With all offices, m.ocode is grouped and matched against sc.ocode, so
            // each office's stock row gets its own totals.
            if (cmbOffice.SelectedIndex > 0)
                strSQL += " GROUP BY p.code " + groupByOffice + " ) AS aa ON (sc.pcode = aa.code";
            else
                strSQL += " GROUP BY p.code, m.ocode" + groupByOffice + " ) AS aa ON (sc.pcode = aa.code AND sc.ocode = aa.ocode";
            if (m_bViewAllStore == true || m_bViewGroupBy && cmbStoreHouses.SelectedIndex == 0) { strSQL += " AND sc.scode = aa.scode"; }
            strSQL += "))";

            // bb counts buy_d_set quantities per s.pcode for the same period and filters. Its
            // parentheses hold one more level than aa because of the buy_d_set join.
            if (fbCustomersBuy.Code != string.Empty)
            {
                if (cmbOffice.SelectedIndex > 0)
                {
                    strSQL += " LEFT JOIN ( SELECT s.pcode as code, SUM(s.qty) as sumbqty, d.scode FROM ";
                    if (GVar.ConfigDB.AddonOfficesDirector)
                        strSQL += "(";
                    strSQL += " (((((buy_d as d";
                }
                else
                {
                    strSQL += " LEFT JOIN ( SELECT s.pcode as code, SUM(s.qty) as sumbqty, m.ocode, d.scode FROM ";
                    if (GVar.ConfigDB.AddonOfficesDirector)
                        strSQL += "(";
                    strSQL += " (((((buy_d as d";
                }
            }
            else if (cmbOffice.SelectedIndex > 0)
            {
                strSQL += " LEFT JOIN ( SELECT s.pcode as code, SUM(s.qty) as sumbqty" + groupByOffice + " FROM ";
                if (GVar.ConfigDB.AddonOfficesDirector)
                    strSQL += "(";
                strSQL += " ((((buy_d as d";
            }
            else
            {
                strSQL += " LEFT JOIN ( SELECT s.pcode as code, SUM(s.qty) as sumbqty, m.ocode" + groupByOffice + " FROM ";
                if (GVar.ConfigDB.AddonOfficesDirector)
                    strSQL += "(";
                strSQL += " ((((buy_d as d";
            }

            strSQL += " INNER JOIN buy_m as m on (d.midx = m.midx))";
            strSQL += " INNER JOIN buy_d_set as s on (s.midx = d.midx AND s.seq = d.seq))";
            strSQL += " INNER JOIN product_m AS p ON (d.pcode = p.code))";
            strSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";

            if (GVar.ConfigDB.AddonOfficesDirector)
                strSQL += " INNER JOIN office_x_office as ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";

            if (fbCustomersBuy.Code != string.Empty)
            {
                strSQL += " INNER JOIN product_d AS pd ON (p.code = pd.pcode ";
                if (cmbOffice.SelectedIndex > 0)
                    strSQL += " AND pd.ocode = " + cmbOffice.SelectedValue?.ToString() + ")) ";
                else
                    strSQL += ")) ";

                strSQL += " LEFT JOIN product_buy AS pb ON (pd.pcode = pb.pcode AND pd.ocode = pb.ocode) ";
            }
            
            
            strSQL += whereClause;

            strSQL += string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDuDate.Text1,
                dtpDuDate.Text2);

            if (cmbOffice.SelectedIndex > 0)
                strSQL += " GROUP BY s.pcode" + groupByOffice + " ) AS bb ON (sc.pcode = bb.code";
            else
                strSQL += " GROUP BY s.pcode, m.ocode" + groupByOffice + " ) AS bb ON (sc.pcode = bb.code AND sc.ocode = bb.ocode";
            if (m_bViewAllStore == true || m_bViewGroupBy && cmbStoreHouses.SelectedIndex == 0) { strSQL += " AND sc.scode = bb.scode"; }
            strSQL += "))";

            // cc follows the same shape as aa, but on sale_d and sale_m: quantities sold per
            // product in the period, plus tot_amt totals under AddonAllalor.
            if (fbCustomersBuy.Code != string.Empty)
            {
                if (cmbOffice.SelectedIndex > 0)
                {
                    strSQL += " LEFT JOIN ( SELECT p.code, SUM(d.qty) AS sumsqty";
                    if (GVar.ConfigDB.AddonAllalor)
                        strSQL += " , SUM(d.tot_amt) AS sumstotal";
                    strSQL += " , d.scode FROM ";

                    if (GVar.ConfigDB.AddonOfficesDirector)
                        strSQL += "(";

                    strSQL += " ((((sale_d AS d";

                }
                else
                {
                    strSQL += " LEFT JOIN ( SELECT p.code, SUM(d.qty) AS sumsqty";
                    if (GVar.ConfigDB.AddonAllalor)
                        strSQL += " , SUM(d.tot_amt) AS sumstotal";
                    strSQL += " , m.ocode, d.scode FROM ";

                    if (GVar.ConfigDB.AddonOfficesDirector)
                        strSQL += "(";

                    strSQL += " ((((sale_d AS d";
                }
            }
            else if (cmbOffice.SelectedIndex > 0)
            {
                strSQL += " LEFT JOIN ( SELECT p.code, SUM(d.qty) AS sumsqty";
                if (GVar.ConfigDB.AddonAllalor)
                    strSQL += " , SUM(d.tot_amt) AS sumstotal";
                strSQL += groupByOffice + " FROM ";

                if (GVar.ConfigDB.AddonOfficesDirector)
                    strSQL += "(";

                strSQL += " (((sale_d AS d";
            }
            else
            {
                strSQL += " LEFT JOIN ( SELECT p.code, SUM(d.qty) AS sumsqty";
                if (GVar.ConfigDB.AddonAllalor)
                    strSQL += " , SUM(d.tot_amt) AS sumstotal";
                strSQL += ", m.ocode" + groupByOffice + "  FROM ";

                if (GVar.ConfigDB.AddonOfficesDirector)
                    strSQL += "(";

                strSQL += " (((sale_d AS d";
            }

            strSQL += " INNER JOIN sale_m AS m ON (d.midx = m.midx))";
            strSQL += " INNER JOIN product_m AS p ON (d.pcode = p.code))";
            strSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";

            if (GVar.ConfigDB.AddonOfficesDirector)
                strSQL += " INNER JOIN office_x_office as ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";

            if (fbCustomersBuy.Code != string.Empty)
            {
                strSQL += " INNER JOIN product_d AS pd ON (p.code = pd.pcode ";
                if (cmbOffice.SelectedIndex > 0)
                    strSQL += " AND pd.ocode = " + cmbOffice.SelectedValue?.ToString() + ")) ";
                else
                    strSQL += ")) ";

                strSQL += " LEFT JOIN product_buy AS pb ON (pd.pcode = pb.pcode AND pd.ocode = pb.ocode) ";
            }
            

            strSQL += whereClause;

            strSQL += string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDuDate.Text1,
                dtpDuDate.Text2);

            strSQL += " AND p.set_yn <> 1";

            if (cmbOffice.SelectedIndex > 0)
                strSQL += " GROUP BY p.code" + groupByOffice + " ) AS cc ON (sc.pcode = cc.code";
            else
                strSQL += " GROUP BY p.code, m.ocode" + groupByOffice + " ) AS cc ON (sc.pcode = cc.code AND sc.ocode = cc.ocode";
            if (m_bViewAllStore == true || m_bViewGroupBy && cmbStoreHouses.SelectedIndex == 0) { strSQL += " AND sc.scode = cc.scode"; }
            strSQL += "))";


            // dd counts sale_d_set quantities in the period and joins product_m on the component
            // code s.pcode, so the product filters test the component. It feeds sale_term when
            // product sets are enabled.
            if (fbCustomersBuy.Code != string.Empty)
            {
                if (cmbOffice.SelectedIndex > 0)
                {
                    strSQL += " LEFT JOIN ( SELECT s.pcode as code, SUM(s.qty) as sumsqty, d.scode FROM ";
                    if (GVar.ConfigDB.AddonOfficesDirector)
                        strSQL += "(";
                    strSQL += " (((((sale_d as d";
                }
                else
                {
                    strSQL += " LEFT JOIN ( SELECT s.pcode as code, SUM(s.qty) as sumsqty, m.ocode, d.scode FROM ";
                    if (GVar.ConfigDB.AddonOfficesDirector)
                        strSQL += "(";
                    strSQL += " (((((sale_d as d";
                }
            }
            else if (cmbOffice.SelectedIndex > 0)
            {
                strSQL += " LEFT JOIN ( SELECT s.pcode as code, SUM(s.qty) as sumsqty" + groupByOffice + " FROM ";
                if (GVar.ConfigDB.AddonOfficesDirector)
                    strSQL += "(";
                strSQL += " ((((sale_d as d";
            }
            else
            {
                strSQL += " LEFT JOIN ( SELECT s.pcode as code, SUM(s.qty) as sumsqty, m.ocode" + groupByOffice + " FROM ";
                if (GVar.ConfigDB.AddonOfficesDirector)
                    strSQL += "(";
                strSQL += " ((((sale_d as d";
            }

            strSQL += " INNER JOIN sale_m as m on (d.midx = m.midx))";
            strSQL += " INNER JOIN sale_d_set as s on (s.midx = d.midx AND s.seq = d.seq))";
            strSQL += " INNER JOIN product_m AS p ON (s.pcode = p.code))";
            strSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";

            if (GVar.ConfigDB.AddonOfficesDirector)
                strSQL += " INNER JOIN office_x_office as ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";

            if (fbCustomersBuy.Code != string.Empty)
            {
                strSQL += " INNER JOIN product_d AS pd ON (p.code = pd.pcode ";
                if (cmbOffice.SelectedIndex > 0)
                    strSQL += " AND pd.ocode = " + cmbOffice.SelectedValue?.ToString() + ")) ";
                else
                    strSQL += ")) ";

                strSQL += " LEFT JOIN product_buy AS pb ON (pd.pcode = pb.pcode AND pd.ocode = pb.ocode) ";
            }
            
            
            strSQL += whereClause;

            strSQL += string.Format(" AND m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDuDate.Text1,
                dtpDuDate.Text2);

            if (cmbOffice.SelectedIndex > 0)
                strSQL += " GROUP BY s.pcode" + groupByOffice + ") AS dd ON (sc.pcode = dd.code";
            else
                strSQL += " GROUP BY s.pcode, m.ocode" + groupByOffice + ") AS dd ON (sc.pcode = dd.code AND sc.ocode = dd.ocode";
            if (m_bViewAllStore == true || m_bViewGroupBy && cmbStoreHouses.SelectedIndex == 0) { strSQL += " AND sc.scode = dd.scode"; }
            strSQL += "))";

            // Three more derived tables exist only under AddonAllalor, each keyed like aa: del
            // (first and last buy date), tbuy (buy quantity and cost) and tsale (sale quantity and
            // amount).
            if (GVar.ConfigDB.AddonAllalor)
            {
                if (cmbOffice.SelectedIndex > 0) 
                {
                    strSQL += " LEFT JOIN ( SELECT p.code, MIN(m.dealdate) AS mindealdate, MAX(m.dealdate) AS maxdealdate";
                    strSQL += groupByOffice + " FROM ";

                    if (GVar.ConfigDB.AddonOfficesDirector)
                        strSQL += "(";

                    // Here the customer join gets its own opening parenthesis, so the closing pair
                    // after the pd join has one to match.
                    if (fbCustomersBuy.Code != string.Empty)
                        strSQL += "(";

                    strSQL += " ((( buy_d AS d";
                }
                else
                {
                    strSQL += " LEFT JOIN ( SELECT p.code, MIN(m.dealdate) AS mindealdate, MAX(m.dealdate) AS maxdealdate";
                    strSQL += " , m.ocode" + groupByOffice + " FROM ";

                    if (GVar.ConfigDB.AddonOfficesDirector)
                        strSQL += "(";

                    if (fbCustomersBuy.Code != string.Empty)
                        strSQL += "(";

                    strSQL += " ((( buy_d AS d";
                }

                strSQL += " INNER JOIN buy_m AS m ON (d.midx = m.midx))";
                strSQL += " INNER JOIN product_m AS p ON (d.pcode = p.code))";
                strSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";


                if (fbCustomersBuy.Code != string.Empty)
                {
                    strSQL += " INNER JOIN product_d AS pd ON (p.code = pd.pcode ";
                    if (cmbOffice.SelectedIndex > 0)
                        strSQL += " AND pd.ocode = " + cmbOffice.SelectedValue?.ToString() + ")) ";
                    else
                        strSQL += ")) ";

                    strSQL += " LEFT JOIN product_buy AS pb ON (pd.pcode = pb.pcode AND pd.ocode = pb.ocode) ";
                }

                if (GVar.ConfigDB.AddonOfficesDirector)
                    strSQL += " INNER JOIN office_x_office as ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";

                // No dealdate condition follows, unlike in aa and cc.
                strSQL += whereClause;
                strSQL += " AND p.set_yn <> 1";

                if (cmbOffice.SelectedIndex > 0)
                    strSQL += " GROUP BY p.code " + groupByOffice + " ) AS del ON (sc.pcode = del.code";
                else
                    strSQL += " GROUP BY p.code, m.ocode" + groupByOffice + " ) AS del ON (sc.pcode = del.code AND sc.ocode = del.ocode";
                if (m_bViewAllStore == true || m_bViewGroupBy && cmbStoreHouses.SelectedIndex == 0) { strSQL += " AND sc.scode = del.scode"; }
                strSQL += "))";

                if (fbCustomersBuy.Code != string.Empty)
                {
                    if (cmbOffice.SelectedIndex > 0)
                    {
                        strSQL += " LEFT JOIN ( SELECT p.code, SUM(d.qty) AS tbuy_qty, SUM(d.qty* d.calc_cost_allalor) AS tbuy_amount";
                        strSQL += " , d.scode FROM ";

                        if (GVar.ConfigDB.AddonOfficesDirector)
                            strSQL += "(";

                        strSQL += " (((( buy_d AS d";
                    }
                    else
                    {
                        strSQL += " LEFT JOIN ( SELECT p.code, SUM(d.qty) AS tbuy_qty, SUM(d.qty* d.calc_cost_allalor) AS tbuy_amount";
                        strSQL += " , m.ocode, d.scode FROM ";

                        if (GVar.ConfigDB.AddonOfficesDirector)
                            strSQL += "(";

                        strSQL += " (((( buy_d AS d";
                    }
                }
                else if (cmbOffice.SelectedIndex > 0)
                {
                    strSQL += " LEFT JOIN ( SELECT p.code, SUM(d.qty) AS tbuy_qty, SUM(d.qty* d.calc_cost_allalor) AS tbuy_amount";
                    strSQL += groupByOffice + " FROM ";

                    if (GVar.ConfigDB.AddonOfficesDirector)
                        strSQL += "(";

                    strSQL += " ((( buy_d AS d";
                }
                else
                {
                    strSQL += " LEFT JOIN ( SELECT p.code, SUM(d.qty) AS tbuy_qty, SUM(d.qty* d.calc_cost_allalor) AS tbuy_amount";
                    strSQL += " , m.ocode" + groupByOffice + " FROM ";

                    if (GVar.ConfigDB.AddonOfficesDirector)
                        strSQL += "(";

                    strSQL += " ((( buy_d AS d";
                }

                strSQL += " INNER JOIN buy_m AS m ON (d.midx = m.midx))";
                strSQL += " INNER JOIN product_m AS p ON (d.pcode = p.code))";
                strSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";

                if (GVar.ConfigDB.AddonOfficesDirector)
                    strSQL += " INNER JOIN office_x_office as ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";

                if (fbCustomersBuy.Code != string.Empty)
                {
                    strSQL += " INNER JOIN product_d AS pd ON (p.code = pd.pcode ";
                    if (cmbOffice.SelectedIndex > 0)
                        strSQL += " AND pd.ocode = " + cmbOffice.SelectedValue?.ToString() + ")) ";
                    else
                        strSQL += ")) ";

                    strSQL += " LEFT JOIN product_buy AS pb ON (pd.pcode = pb.pcode AND pd.ocode = pb.ocode) ";
                }
                
                
                strSQL += whereClause;
                strSQL += " AND p.set_yn <> 1";

                if (cmbOffice.SelectedIndex > 0)
                    strSQL += " GROUP BY p.code " + groupByOffice + " ) AS tbuy ON (sc.pcode = tbuy.code";
                else
                    strSQL += " GROUP BY p.code, m.ocode" + groupByOffice + " ) AS tbuy ON (sc.pcode = tbuy.code AND sc.ocode = tbuy.ocode";
                if (m_bViewAllStore == true || m_bViewGroupBy && cmbStoreHouses.SelectedIndex == 0) { strSQL += " AND sc.scode = tbuy.scode"; }
                strSQL += "))";

                if (fbCustomersBuy.Code != string.Empty)
                {
                    if (cmbOffice.SelectedIndex > 0)
                    {
                        strSQL += " LEFT JOIN ( SELECT p.code, SUM(d.qty) AS tsale_qty, SUM(d.tot_amt) AS tsale_amount";
                        strSQL += " , d.scode FROM ";

                        if (GVar.ConfigDB.AddonOfficesDirector)
                            strSQL += "(";

                        strSQL += " ((((sale_d AS d";
                    }
                    else
                    {
                        strSQL += " LEFT JOIN ( SELECT p.code, SUM(d.qty) AS tsale_qty, SUM(d.tot_amt) AS tsale_amount";
                        strSQL += " , m.ocode, d.scode FROM ";

                        if (GVar.ConfigDB.AddonOfficesDirector)
                            strSQL += "(";

                        strSQL += " ((((sale_d AS d";
                    }
                }
                else if (cmbOffice.SelectedIndex > 0)
                {
                    strSQL += " LEFT JOIN ( SELECT p.code, SUM(d.qty) AS tsale_qty, SUM(d.tot_amt) AS tsale_amount";
                    strSQL += groupByOffice + " FROM ";

                    if (GVar.ConfigDB.AddonOfficesDirector)
                        strSQL += "(";

                    strSQL += " (((sale_d AS d";
                }
                else
                {
                    strSQL += " LEFT JOIN ( SELECT p.code, SUM(d.qty) AS tsale_qty, SUM(d.tot_amt) AS tsale_amount";
                    strSQL += ", m.ocode" + groupByOffice + "  FROM ";

                    if (GVar.ConfigDB.AddonOfficesDirector)
                        strSQL += "(";

                    strSQL += " (((sale_d AS d";
                }

                strSQL += " INNER JOIN sale_m AS m ON (d.midx = m.midx))";
                strSQL += " INNER JOIN product_m AS p ON (d.pcode = p.code))";
                strSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";

                if (GVar.ConfigDB.AddonOfficesDirector)
                    strSQL += " INNER JOIN office_x_office as ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + "))";

                if (fbCustomersBuy.Code != string.Empty)
                {
                    strSQL += " INNER JOIN product_d AS pd ON (p.code = pd.pcode ";
                    if (cmbOffice.SelectedIndex > 0)
                        strSQL += " AND pd.ocode = " + cmbOffice.SelectedValue?.ToString() + ")) ";
                    else
                        strSQL += ")) ";

                    strSQL += " LEFT JOIN product_buy AS pb ON (pd.pcode = pb.pcode AND pd.ocode = pb.ocode) ";
                }
                
               
                strSQL += whereClause;
                strSQL += " AND p.set_yn <> 1";

                if (cmbOffice.SelectedIndex > 0)
                    strSQL += " GROUP BY p.code" + groupByOffice + " ) AS tsale ON (sc.pcode = tsale.code";
                else
                    strSQL += " GROUP BY p.code, m.ocode" + groupByOffice + " ) AS tsale ON (sc.pcode = tsale.code AND sc.ocode = tsale.ocode";
                if (m_bViewAllStore == true || m_bViewGroupBy && cmbStoreHouses.SelectedIndex == 0) { strSQL += " AND sc.scode = tsale.scode"; }
                strSQL += "))";

            }

            // The storehouses join comes last and is not parenthesised, so it sits outside the
            // nesting.
            if (m_bViewAllStore || cmbStoreHouses.SelectedIndex > 0) strSQL += " LEFT JOIN storehouses AS sh ON sh.code = sc.scode";

            strSQL += " WHERE p.stock_mng_yn = true AND p.code > 1 AND p.hidden = 0 AND p.set_yn <> 1";

            // With all offices, product_d has one row per office. This keeps only rows whose
            // office matches the stock row, or products with no stock row at all, so one office's
            // product row is not crossed with another office's stock.
            if (cmbOffice.SelectedIndex == 0)
                strSQL += " AND ( pd.ocode = sc.ocode  OR sc.pcode is NULL) ";

            if (cmbProductCategory.SelectedIndex > 0)
                strSQL += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";

            // cmbAssort narrows only the per-storehouse views. Index 1 keeps products with a
            // positive minimum, and index 2 further keeps those below it: minimum 10 with stock 4
            // is kept, stock 12 is not. Index 3 keeps products with a nonzero stockuseup.
            if (cmbAssort.SelectedIndex > -1)
            {
                if (m_bViewAllStore || cmbStoreHouses.SelectedIndex > 0)
                {
                    switch (cmbAssort.SelectedIndex)
                    {
                        case 1:
                        case 2:
                            strSQL += " AND pl.min_optimum_qty > 0";

                            if (cmbAssort.SelectedIndex == 2)
                            {
                                // With one storehouse, the stock row is compared directly, and
                                // missing stock counts as 0. In the all-storehouse view the test
                                // moves to HAVING on the grouped row, comparing the summed stock
                                // with the largest minimum.
                                if (cmbStoreHouses.SelectedIndex > 0)
                                    strSQL += " AND IFNULL(sc.qty, 0) < pl.min_optimum_qty";
                                else
                                    havingClause += " HAVING SUM(sc.qty) < MAX(pl.min_optimum_qty)";
                            }

                            break;
                        case 3:
                            strSQL += " AND p.stockuseup <> 0";
                            break;
                        default:
                            break;
                    }
                }
            }

            if (cmbProductCategory2.SelectedIndex > 0)
                strSQL += " AND p.prod_cate_code2 = " + cmbProductCategory2.SelectedValue?.ToString();
            if (cmbProductCategory3.SelectedIndex > 0)
                strSQL += " AND p.prod_cate_code3 = " + cmbProductCategory3.SelectedValue?.ToString();

            // The main query filters the customer on pd.cust_buy_code_d, while the subqueries use
            // pb.ccode.
            if (fbCustomersBuy.ResultMutiCode == "" || fbCustomersBuy.ResultMutiCode == null)
            {
                if (fbCustomersBuy.Code != string.Empty)
                    strSQL += " AND pd.cust_buy_code_d = " + fbCustomersBuy.Code;
            }
            else
                strSQL += " AND pd.cust_buy_code_d " + fbCustomersBuy.ResultMutiCode;


            if (cmbMaker.SelectedIndex > 1)
                strSQL += " AND p.maker_code = " + cmbMaker.SelectedValue?.ToString();

            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
                    strSQL += " AND p.code = " + fbProduct.Code;
                else
                {
                    if (fbProduct.Text != string.Empty)
                        strSQL += " AND p.name LIKE '" + fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";

                    if (cmbProductCategory.SelectedIndex > 0)
                        strSQL += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
                }
            }
            else
                strSQL += string.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);

            if (GVar.ConfigDB.AddonAllalor && txtFind.Text != string.Empty)
            {
                if (m_FindSetupWindow.SelCount() > 0)
                    strSQL += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text) + ")";
            }


            // bool.Parse accepts only True or False in any case, and the default is False. When
            // set, product_d rows marked hidden are excluded.
            if (bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False")))
            {
                strSQL += " AND pd.hidden = 0";
            }

            // These conditions test columns of LEFT JOINed rack tables, so a row with no matching
            // rack has NULL there and is dropped.
            if(GVar.ConfigDB.AddonWms)
                strSQL += " AND r.hidden = 0 AND rc.hidden = 0";

            // Every non-aggregated SELECT column must appear in this list under the same
            // condition; the blocks below repeat the SELECT blocks flag for flag.
            strSQL += " GROUP BY p.code, p.code1, p.code2, pc.name, p.norm, p.packqty, p.bowlpackqty, p.remarks, p.name, ";
            strSQL += " p.pce_bcode1, p.tax_yn";
            // In the grouped all-offices view these columns are summed or replaced by constants,
            // so they stay out of the grouping and each product collapses across offices.
            if (m_bViewGroupBy != true || cmbOffice.SelectedIndex != 0)
                strSQL += ", c.comp_name, pd.buyprice, aa.sumbqty, bb.sumbqty, cc.sumsqty, dd.sumsqty";
            strSQL += ", k.name ";
            strSQL += ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";
            if (GVar.ConfigDB.AddonAllalor)
                strSQL += ", p.prod_wt, p.goods_cbm";
            strSQL += " , p.stockuseup";
            if (m_bAllalor_2022)
            {
                strSQL += ", p.growth_rate, p.ver_name, p.moqqty, p.product_period_mt";
            }

            if (m_bViewAllStore || cmbStoreHouses.SelectedIndex > 0)
            {
                strSQL += ", sh.name";
                strSQL += ", sh.code";
            }

            strSQL += ", p.unit";

            // HAVING has to come after GROUP BY and before ORDER BY, which is why it is appended
            // here.
            if (havingClause != string.Empty)
            {
                strSQL += havingClause;
            }

            strSQL += " ORDER BY p.name, p.norm, p.code";

            try
            {
                m_dtTable = GVar.Db.GetDataTable(strSQL);

                // keep_ord_qty and keepqty are added as double columns only when missing, so the
                // table has them before RefreshSheetStock_Allalor runs. That helper runs only when
                // col_keepqty is visible and chkKeepQty is checked.
                if (GVar.ConfigDB.AddonAllalor)
                {
                    if (m_dtTable.Columns.IndexOf("keep_ord_qty") == -1)
                    {
                        DataColumn col = new DataColumn("keep_ord_qty", typeof(double));
                        m_dtTable.Columns.Add(col);
                    }
                    if (m_dtTable.Columns.IndexOf("keepqty") == -1)
                    {
                        DataColumn col = new DataColumn("keepqty", typeof(double));
                        m_dtTable.Columns.Add(col);
                    }

                    if (col_keepqty.Visible && chkKeepQty.IsChecked == true)
                        RefreshSheetStock_Allalor();

                }

                // SetOrderQty runs for every view, after the AddonAllalor columns exist and before
                // the grid is bound.
                SetOrderQty();

                if (GVar.ConfigDB.AddonAllalor && m_bAllalor_2022)
                {
                    RefreshSheetEtcInfo_Allalor();
                }

                // 당일 수량조회
                string strLarge = string.Empty;
                string strMidium = string.Empty;
                string strSmall = string.Empty;
                string strPcode1 = string.Empty;
                // -1 is passed as the product when no single product is chosen or a
                // multi-selection is active; the multi-selection goes to GetStock as its own
                // argument.
                string strPcode = fbProduct.Code;
                if (string.IsNullOrEmpty(strPcode) || !string.IsNullOrEmpty(fbProduct.ResultMutiCode))
                    strPcode = "-1";
                // Only the middle category is passed; the large, small and pcode1 values stay
                // empty. The GetStock call that follows casts the office and storehouse
                // SelectedValue straight to int, so both must hold int values or the cast throws.
                if (cmbProductCategory.SelectedIndex > 0)
                    strMidium = cmbProductCategory.SelectedValue.ToString();

                // 재고수량 Get
                DataTable dtTmp = StockCurrentTable.GetStock(GVar.Db, dtpDuDate.SelectedDate2, (int)cmbOffice.SelectedValue, (int)cmbStoreHouses.SelectedValue, GMod.ConvertToInt(strPcode), strMidium, strSmall, strLarge, strPcode1, fbProduct.ResultMutiCode);


                // The returned table, when present, is keyed on pcode.
                if (dtTmp != null)
                    GVar.Db.CreateTablePrimaryKey(dtTmp, new string[] { "pcode" });

                // 현재고수량.
                if (dtTmp != null && m_dtTable != null)
                {
                    // dtJoin copies only pcode and cur_qty, under the new name cur_qty_Daily, so
                    // the added column does not clash with the query's own cur_qty.
                    DataTable dtJoin = new DataTable();
                    DataColumn idColumn = new DataColumn("pcode", typeof(int));
                    idColumn.DefaultValue = 0;
                    dtJoin.Columns.Add(idColumn);
                    idColumn = new DataColumn("cur_qty_Daily", typeof(double));
                    idColumn.DefaultValue = 0;
                    dtJoin.Columns.Add(idColumn);

                    foreach (DataRow dr in dtTmp.Rows)
                    {
                        DataRow row = dtJoin.NewRow();
                        row["pcode"] = dr["pcode"];
                        row["cur_qty_Daily"] = dr["cur_qty"];
                        dtJoin.Rows.Add(row);
                    }

                    GVar.Db.CreateTablePrimaryKey(dtJoin, new string[] { "pcode" });
                                        
                    // m_dtTable, dtJoin, the key column and the column list go to JoinTwoTables
                    // before binding, so the grid receives cur_qty_Daily along with the rest.
                    GVar.Db.JoinTwoTables(m_dtTable, dtJoin, "pcode", new string[] { "cur_qty_Daily" });

                }
                // The grid is bound only after all columns have been added and filled.
                dataGrid1.ItemsSource = m_dtTable;


            }


            catch (Exception ex)
            {
                // On failure, GMod.ExceptionCommon receives the exception and the method returns
                // before the messages below.
                GMod.ExceptionCommon(ex, true);
                return;
            }

            // A brief floating message reports either an empty result or success; focus moves to
            // the grid only when rows exist.
            if (m_dtTable.Rows.Count == 0)
                FloatMsg.Show(J3Main.Properties.Resources.MSG_ROWS_ZERO, false, 1000);
            else
            {
                FloatMsg.Show(J3Main.Properties.Resources.MSG_VIEW_SUCC, false, 1000);
                dataGrid1.View.Focus();
            }

            // pcode becomes the key of m_dtTable only with one office and one storehouse chosen.
            // In other views a product can have several rows, one per storehouse or office group,
            // so pcode need not be unique there.
            if (cmbOffice.SelectedIndex > 0 && cmbStoreHouses.SelectedIndex > 0)
                GVar.Db.CreateTablePrimaryKey(m_dtTable, new string[] { "pcode" });

            // The cursor set to Wait at the start is restored once the grid and messages are done.
            this.Cursor = Cursors.Arrow;

        }
        
        #endregion

    }
}
