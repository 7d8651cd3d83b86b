/*
 * Builds and runs the query behind the second report grid. It chains the slip master and detail
 * tables with customer, product and lookup tables, and can add a derived current-stock table. It
 * then adds a SELECT and GROUP BY chosen by the summary-type combo, and can wrap everything in an
 * outer query that adds load place and purchase customer columns. The form's filter controls shape
 * every piece, the caller supplies the WHERE clause, and the SQL uses MySQL functions such as
 * DATE_FORMAT, DIV, IFNULL and GROUP_CONCAT. The result replaces m_dtTable, gets its aggregate
 * columns renamed and grid columns toggled, may get subtotal rows, and is bound to dataGrid2 while
 * a wait dialog is shown.
 */
#region
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using System.Web.UI;
#endregion

namespace J3Main {
    /// <summary>
    /// Interaction logic for BuySaleTypeReportUC.xaml
    /// </summary>
    public partial class BuySaleTypeReportUC : MdiChildCommon {

        /// <summary>
        /// sWHERE is pasted straight after the FROM chain, so it must start the WHERE clause; the
        /// stock filter further down is added with AND and needs it. The method reads many form
        /// controls and overwrites m_dtTable. If the query throws, it returns before dataGrid2 is
        /// rebound.
        /// </summary>
        private void Refresh_Sheet2(string sWHERE)
        {
            string sQuery = string.Empty;
            string gridFrom = string.Empty;
            string sHaving = string.Empty;
            string sOrderBy = string.Empty;
            // sFrom2 holds the start of an outer "SELECT x.* ... FROM (" wrapper. It stays empty
            // unless load place or purchase customer columns are requested, and sFrom3 later
            // closes it with ") as x" and its joins.
            string sFrom2 = string.Empty;
            string sFrom = string.Empty;
            // Every join in gridFrom ends with ")", so an equal number of "(" must come first.
            // These two unconditional parens pair with the product_category2 and product_category3
            // joins, and the seven on the gridFrom start line pair with the seven fixed joins.
            sFrom += "(";

            sFrom += "(";
            // Each conditional "(" below matches exactly one conditional join added later under
            // the same test (maker, the three customer categories, stock). The tests must stay
            // identical; otherwise the parentheses no longer balance and the SQL fails to parse.
            if (cmbProductMaker.SelectedIndex > 0)
            {
                sFrom += "(";
            }
            if (cmbCustomerCategory.SelectedIndex > 0)
            {
                sFrom += "(";
            }
            if (cmbCustomerCategory2.SelectedIndex > 0)
            {
                sFrom += "(";
            }
            if (cmbCustomerCategory3.SelectedIndex > 0)
            {
                sFrom += "(";
            }

            // This paren closes after the stock LEFT JOIN, at the end of whichever stock branch
            // runs below.
            if (chkStockHide.IsChecked == true)
            {
                sFrom += "(";
            }

            // The dialog stays open through query building and execution. It is closed on each
            // exit path: the error path, the zero-row path, and after the grid is filled.
            WaitDialog wait = new WaitDialog(Owner, Properties.Resources.Str04546);
            gridFrom = " FROM " + sFrom; //1. 테이블의 조인.(상품코드 제외)
            
            // m_TableName_M and m_TableName_D name the slip master and detail tables; they are
            // matched on midx, so each result row starts from one detail line.
            gridFrom += "(((((((" + m_TableName_M + " AS s";
            gridFrom += " INNER JOIN " + m_TableName_D + " AS sd on (s.midx = sd.midx))";
            gridFrom += " INNER JOIN customers AS c on (s.ccode = c.code))";
            gridFrom += " INNER JOIN product_m AS p on (sd.pcode = p.code))";
            // product_d is matched on both product code and the slip's office. Values read from
            // pd, such as saleprice, buyprice, loadplace and cust_buy_code_d, are therefore those
            // of the slip's own office.
            gridFrom += " INNER JOIN product_d AS pd on (p.code = pd.pcode) AND (s.ocode = pd.ocode))";
            gridFrom += " INNER JOIN product_category AS pc on (p.prod_cate_code = pc.code))";
            // pmk is always joined because every summary type selects pmk.name as maker_name. As
            // an INNER JOIN, it drops lines whose product has no maker row.
            gridFrom += " INNER JOIN product_maker as pmk on (p.maker_code = pmk.code))";
            gridFrom += " INNER JOIN storehouses AS sh ON (sd.scode = sh.code))";
            if (GVar.ConfigDB.AddonOfficesDirector)
            { // #2198 사무소 지사 조직 사용하기 옵션 추가
                // Keeps only slips whose office is listed in office_x_office as a sub office of
                // the login user's office. This join carries no closing paren, so none was opened
                // for it.
                gridFrom += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
            }
            gridFrom += " INNER JOIN product_category2 AS pc2 on (p.prod_cate_code2 = pc2.code))";
            gridFrom += " INNER JOIN product_category3 AS pc3 on (p.prod_cate_code3 = pc3.code))";
            // These optional joins are INNER, so turning one on also drops slip lines whose
            // product or customer has no matching row in that lookup table. Each one closes the
            // "(" added under the same condition at the top.
            if (cmbProductMaker.SelectedIndex > 0)
            {
                gridFrom += " INNER JOIN product_maker AS pm on (p.maker_code = pm.code))";
            }
            if (cmbCustomerCategory.SelectedIndex > 0)
            {
                gridFrom += " INNER JOIN customer_category AS cc1 on (c.cust_cate_code = cc1.code))";
            }
            if (cmbCustomerCategory2.SelectedIndex > 0)
            {
                gridFrom += " INNER JOIN customer_category2 AS cc2 on (c.cust_cate2_code = cc2.code))";
            }
            if (cmbCustomerCategory3.SelectedIndex > 0)
            {
                gridFrom += " INNER JOIN customer_category3 AS cc3 on (c.cust_cate3_code = cc3.code))";
            }

            // The accounts join takes the buy or sale account code from product_d, depending on
            // m_bizMode. It has no paren of its own and adds the acntname column in every summary
            // type when the license is on.
            if (GVar.License.IsAcntDbLicensed)
            {
                if (m_bizMode == BizMode.BUY)
                {
                    gridFrom += " INNER JOIN accounts AS ac on pd.acnt_code_buy = ac.code";
                }
                else
                {
                    gridFrom += " INNER JOIN accounts AS ac on pd.acnt_code_sale = ac.code";
                }
            }

            // Current stock is joined through a derived table e, keyed on product and storehouse.
            // The join condition s.ocode = e.ocode then picks the row for the slip's office.
            if (chkStockHide.IsChecked == true)
            {
                // sWhereForStock filters the stock subquery and is extended with key conditions.
                // sWhereForStockDate keeps only the date part for the third union member, which
                // has no alias a.
                string sWhereForStock = string.Empty;
                string sWhereForStockDate = string.Empty;

                // Index 0 of cmbDateType filters on the slip's deal date. Any other index filters
                // on the detail line's creation timestamp.
                if (cmbDateType.SelectedIndex == 0)
                {
                    sWhereForStock += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                }
                else
                {
                    // The upper bound is the end date plus one day minus one second, so the whole
                    // last day is included. An end date of day D becomes D 23:59:59 against a
                    // datetime column.
                    sWhereForStock += string.Format(" WHERE sd.data_created BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd HH:mm:ss}'", dtpDate.Text1, Convert.ToDateTime(dtpDate.Text2).AddDays(1).AddSeconds(-1)); // #5472 자료생성날짜 조회 될 수 있게끔 수정
                }

                // The copy must be taken before the a.pcode / a.scode conditions are added,
                // because the third union part joins no stock_current table.
                sWhereForStockDate = sWhereForStock;

                // These conditions tie stock rows to the subquery's own s and sd aliases, not the
                // outer query's. Only stock rows whose product and storehouse appear on a slip
                // line in the date range are kept.
                sWhereForStock += " AND a.pcode = sd.pcode ";
                sWhereForStock += " AND a.scode = sd.scode ";

                // Both settings of OptUseStockShare build a derived table e with the columns
                // pcode, scode, qty and ocode from three UNION ALL parts. The only difference is
                // where the parenthesis that closes the stock group is written.
                if (GVar.ConfigDB.OptUseStockShare)
                {
                    // The first part takes real quantities from stock_current, matched to slips
                    // through the stock row's office (s.ocode = a.ocode).
                    gridFrom += " LEFT JOIN (SELECT a.pcode, a.scode, a.qty";
                    gridFrom += ", a.ocode ";
                    gridFrom += " FROM " + " ((stock_current AS a"; //재고원장
                    gridFrom += " INNER JOIN " + m_TableName_M + " AS s on (s.ocode = a.ocode))";
                    gridFrom += " INNER JOIN " + m_TableName_D + " AS sd on (s.midx = sd.midx))";
                    gridFrom += sWhereForStock;

                    // Storehouse and office combo selections narrow the stock rows; index 0 means
                    // all, so no condition is added.
                    if (cmbStoreHouses.SelectedIndex > 0)
                        gridFrom += " AND a.scode = " + cmbStoreHouses.SelectedValue;
                    if (cmbOffice.SelectedIndex > 0)
                        gridFrom += " AND a.ocode = " + cmbOffice.SelectedValue;

                    // Grouping collapses the many slip-line matches into one row per stock record.
                    // For example, a product on five slip lines in the range still yields one
                    // stock row.
                    gridFrom += " GROUP BY a.pcode, a.scode, a.ocode, a.qty";
                    gridFrom += " UNION ALL";
                    // The second part adds a zero-quantity row with pcode 1 for each
                    // office–storehouse pair linked in office_x_storehouse. Outer slip lines whose
                    // pcode is 1 then find an e row with qty 0.
                    gridFrom += " SELECT 1 AS pcode, b.code AS scode, 0 AS qty, a.code AS ocode";
                    gridFrom += " FROM ((offices AS a";
                    gridFrom += " INNER JOIN office_x_storehouse AS os ON (a.code = os.ocode))";
                    gridFrom += " INNER JOIN storehouses AS b ON (os.scode = b.code))";
                    gridFrom += " WHERE 1=1";
                    if (cmbOffice.SelectedIndex > 0)
                        gridFrom += " AND a.code = " + cmbOffice.SelectedValue;
                    if (cmbStoreHouses.SelectedIndex > 0)
                        gridFrom += " AND b.code = " + cmbStoreHouses.SelectedValue;
                    gridFrom += " UNION ALL";
                    // The third part adds zero-quantity rows for set products (set_yn <> 0) sold
                    // in the range. It is grouped by product, storehouse and office so each
                    // combination appears once.
                    gridFrom += " (SELECT p.code, sd.scode, 0 AS qty, s.ocode"; 
                    gridFrom += " FROM (("+ m_TableName_M + " AS s";
                    gridFrom += " INNER JOIN " + m_TableName_D + " AS sd ON (s.midx = sd.midx))";
                    gridFrom += " INNER JOIN product_m AS p ON (sd.pcode = p.code))";
                    gridFrom += sWhereForStockDate;
                    if (cmbStoreHouses.SelectedIndex > 0)
                        gridFrom += " AND sd.scode = " + cmbStoreHouses.SelectedValue;
                    if (cmbOffice.SelectedIndex > 0)
                        gridFrom += " AND s.ocode = " + cmbOffice.SelectedValue;
                    gridFrom += " AND p.set_yn <> 0";
                    gridFrom += " GROUP BY p.code, sd.scode, s.ocode)";
                    // The derived table is matched on product, storehouse and office. The second
                    // ")" closes the paren opened for the stock join at the top.
                    gridFrom += ") AS e ON (sd.pcode = e.pcode AND sd.scode = e.scode AND s.ocode = e.ocode ))";
                }
                else
                {
                    // This branch builds the same three-part derived table e. Its stock-paren
                    // close is written as a separate ")" after the join condition.
                    gridFrom += " LEFT JOIN (SELECT a.pcode, a.scode, a.qty";
                    gridFrom += ", a.ocode ";
                    gridFrom += " FROM" +" (( stock_current AS a"; //재고원장
                    gridFrom += " INNER JOIN " + m_TableName_M + " AS s on (s.ocode = a.ocode))";
                    gridFrom += " INNER JOIN " + m_TableName_D + " AS sd on (s.midx = sd.midx))";
                    gridFrom += sWhereForStock;
                    if (cmbStoreHouses.SelectedIndex > 0)
                        gridFrom += " AND a.scode = " + cmbStoreHouses.SelectedValue;
                    if (cmbOffice.SelectedIndex > 0)
                        gridFrom += " AND a.ocode = " + cmbOffice.SelectedValue;
                    
                    gridFrom += " GROUP BY a.pcode, a.scode, a.ocode, a.qty";
                    gridFrom += " UNION ALL";
                    gridFrom += " SELECT 1 AS pcode, b.code AS scode, 0 AS qty, a.code AS ocode";
                    gridFrom += " FROM ((offices AS a";
                    gridFrom += " INNER JOIN office_x_storehouse AS os ON (a.code = os.ocode))";
                    gridFrom += " INNER JOIN storehouses AS b ON (os.scode = b.code))";
                    gridFrom += " WHERE 1=1";
                    if (cmbOffice.SelectedIndex > 0)
                        gridFrom += " AND a.code = " + cmbOffice.SelectedValue;
                    if (cmbStoreHouses.SelectedIndex > 0)
                        gridFrom += " AND b.code = " + cmbStoreHouses.SelectedValue;
                    gridFrom += " UNION ALL";
                    gridFrom += " (SELECT p.code, sd.scode, 0 AS qty, s.ocode";
                    gridFrom += " FROM (("+ m_TableName_M +" AS s";
                    gridFrom += " INNER JOIN " + m_TableName_D + " AS sd ON (s.midx = sd.midx))";
                    gridFrom += " INNER JOIN product_m AS p ON (sd.pcode = p.code))";

                    gridFrom += sWhereForStockDate;
                    if (cmbStoreHouses.SelectedIndex > 0)
                        gridFrom += " AND sd.scode = " + cmbStoreHouses.SelectedValue;
                    if (cmbOffice.SelectedIndex > 0)
                        gridFrom += " AND s.ocode = " + cmbOffice.SelectedValue;
                    gridFrom += " AND p.set_yn <> 0";
                    gridFrom += " GROUP BY p.code, sd.scode, s.ocode)";
                    gridFrom += ") AS e ON (sd.pcode = e.pcode and sd.scode = e.scode and s.ocode = e.ocode )";
                    gridFrom += ")";
                }
            }

            // sWHERE is expected to already contain the WHERE keyword. The stock condition that
            // follows starts with AND.
            gridFrom += sWHERE; //where 1=1 and s.dealdate
            
            // Keeps only the stock row whose office equals the slip's office. Slip rows with no e
            // row in that office are kept, with e left empty.
            if (chkStockHide.IsChecked == true)
            {
                gridFrom += " AND (e.ocode IS NULL OR s.ocode = e.ocode) ";
            }
            

            // The HAVING clause filters groups by their total quantity. It applies to whichever
            // summary type runs, after grouping.
            if (chkDealAmt.IsChecked == true)
            {
                sHaving = " HAVING SUM(sd.qty)";
                string sQtyCheck = string.Empty;
                // cmbAmount indexes 0 to 3 map to <, <=, > and >=. With index 2 and text "10", the
                // clause becomes " HAVING SUM(sd.qty) > 10".
                switch (cmbAmount.SelectedIndex)
                {
                    case 0:
                        sQtyCheck = " < ";
                        break;
                    case 1:
                        sQtyCheck = " <= ";
                        break;
                    case 2:
                        sQtyCheck = " > ";
                        break;
                    case 3:
                        sQtyCheck = " >= ";
                        break;
                }
                decimal dDealQty;
                // If the text does not parse, dDealQty stays 0, so the comparison runs against 0.
                decimal.TryParse(txtDealQty.Text, out dDealQty);
                // The invariant culture always writes "." as the decimal separator. For example,
                // 1.5 stays "1.5" in the SQL on every UI culture.
                sHaving = sHaving + sQtyCheck + dDealQty.ToString(CultureInfo.InvariantCulture);
            }

            // Index 0 sorts by detail name, norm and code; any other index sorts by product code1
            // first. Each summary type appends its own extra sort keys after this.
            if (cmbOrderBy2.SelectedIndex == 0)
            {
                sOrderBy = " ORDER BY sd.pname, sd.pnorm, sd.pcode";
            }
            else
            {
                sOrderBy = " ORDER BY  p.code1, sd.pname, sd.pnorm";
            }

            //170922 #1359
            sFrom2 = string.Empty;
            if (chkViewLoadplace.IsChecked == true || chkViewBuycustname.IsChecked == true)
            {
                // The outer query re-selects every inner column through x.* and adds lookup
                // columns from the joins that sFrom3 appends.
                sFrom2 = "SELECT x.*";

                // pl.loadplace is added only when no load place text is typed and all offices are
                // selected. In the other load-place cases, the inner query already returns
                // pd.loadplace, so x.* carries a loadplace column.
                if (chkViewLoadplace.IsChecked == true && cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty) && cmbOffice.SelectedIndex == 0)
                {
                    sFrom2 += ", pl.loadplace";
                }

                if (chkViewBuycustname.IsChecked == true)
                {
                    sFrom2 += ", buy_name.comp_name AS cust_buy_name";
                }
                sFrom2 += " FROM (";

                // One "(" is added per join that sFrom3 will append. The load place join exists
                // only when load place text is typed or all offices are selected, which is the
                // same test used there.
                if (chkViewLoadplace.IsChecked == true)
                {
                    if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty) || cmbOffice.SelectedIndex == 0)
                    {
                        sFrom2 += "(";
                    }
                }
                // The purchase customer join is always appended when its box is checked, so its
                // paren is unconditional.
                if (chkViewBuycustname.IsChecked == true)
                {
                    sFrom2 += "(";
                }
            }

            // Each case writes its own SELECT list and a GROUP BY that repeats every non-aggregate
            // column it selects. It then appends the shared HAVING and ORDER BY, followed by
            // case-specific sort keys. Every case must keep the sum_qty, sum_dc, sum_vat,
            // sum_sup_amt and sum_tot_amt aliases, because they are renamed after the query runs.
            switch (cmbSumType2.SelectedIndex)
            {
                #region 품목별
                case 0: //품목별
                    // Case 0 summarises per product. Norm is folded into one column unless
                    // grouping by norm is checked, and only this case can return real stock
                    // through jqty.
                    sQuery = sFrom2 + " SELECT sd.pcode as code, p.code1, p.code2, p.pce_bcode1, sd.pname as prod_name, p.packqty";
                    if (chkViewLoadplace.IsChecked == true)
                    {
                        // pd.loadplace comes from the inner query when load place text is typed or
                        // a single office is selected. The same test is repeated in GROUP BY so
                        // the column is grouped whenever it is selected.
                        if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty) || cmbOffice.SelectedIndex > 0)
                        {
                            sQuery += ", pd.loadplace";
                        }
                    }
                    if (chkViewBuycustname.IsChecked == true)
                    {
                        sQuery += ", pd.cust_buy_code_d";
                    }
                    // For pcode 1, the line's own unit is kept; for any other product, the result
                    // is the product's unit. For example, a line unit of "box" on a product whose
                    // unit is "ea" shows "ea", and identical units show the same value.
                    sQuery += ", IF(sd.pcode = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det)) AS unit";
                    sQuery += ", p.bowlpackqty";
                    sQuery += ", p.color_code as color , p.color_name ";
                    sQuery += ", p.pic1, p.pic2, p.pic3, p.pic4, p.pic5, p.pic6";
                    // sup_amt and tot_amt are unqualified. They are summed from whichever joined
                    // table carries those column names.
                    sQuery += ", SUM(sd.qty) AS sum_qty, SUM(sd.dc) AS sum_dc, SUM(sd.vat) AS sum_vat, SUM(sup_amt) AS sum_sup_amt, SUM(tot_amt) AS sum_tot_amt";
                    // With the manual-box check cleared, stored box and piece counts are summed.
                    // With it set, they are derived from the total quantity and the product's pack
                    // sizes.
                    if (GVar.IsBoxUse)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sQuery += ", SUM(sd.box_qty) AS box_qty, SUM(sd.pce_qty) AS pce_qty";
                        }
                        else
                        {
                            // DIV truncates. For example, a total quantity of 27 with packqty 10
                            // gives box_qty 2.
                            sQuery += ", SUM(sd.qty) DIV p.packqty as box_qty";
                            if (GVar.IsBowlUse)
                            {
                                // The remainder after whole boxes is split into bowls and pieces.
                                // With qty 27, packqty 10 and bowlpackqty 3: MOD gives 7, bowls
                                // are 7 DIV 3 = 2, and pce_qty is 7 − 2×3 = 1.
                                sQuery += ", MOD(SUM(sd.qty),p.packqty) - (MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty) * p.bowlpackqty AS pce_qty";
                            }
                            else
                            {
                                // Without bowls, pieces are the whole remainder. For example, 27
                                // with packqty 10 gives pce_qty 7.
                                sQuery += ", MOD(SUM(sd.qty), p.packqty) AS pce_qty";
                            }
                        }
                    }
                    if (GVar.IsBowlUse)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sQuery += ", SUM(sd.bowl_qty) AS bowl_qty";
                        }
                        else
                        {
                            // The bowl count uses the same remainder as the piece formula. For
                            // example, 27 with packqty 10 and bowlpackqty 3 gives bowl_qty 2.
                            sQuery += ", MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty as bowl_qty";
                        }
                    }
                    sQuery += ", pmk.name AS maker_name";
                    sQuery += ", pd.saleprice";
                    sQuery += ", p.prod_wt";
                    sQuery += ", pd.buyprice";
                    if (GVar.License.IsAcntDbLicensed)
                    {
                        sQuery += ", ac.name AS acntname";
                    }
                    sQuery += ", p.set_yn";

                    if (chkStockHide.IsChecked == true)
                    {
                        // Products with stock_mng_yn 0 always show 0. Managed products show the
                        // matched stock quantity, or 0 when no e row matched because of the LEFT
                        // JOIN.
                        sQuery += " ,CASE p.stock_mng_yn WHEN 0 THEN 0 ELSE IFNULL(e.qty, 0) END as jqty, p.stock_mng_yn, sh.name as storehouse"; // #205
                    }
                    else
                    {
                        // Without the stock join, constant jqty and storehouse columns keep the
                        // result shape the grid expects. Those columns are hidden later.
                        sQuery += ", 0 as jqty, p.stock_mng_yn, '' as storehouse "; // #205
                    }
                    sQuery += ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";
                    sQuery += ", pc2.name AS prod_cate_name2, pc3.name AS prod_cate_name3 "; //170906 추가. #1311

                    // Grouping by norm splits a product into one row per norm. Otherwise, the
                    // aggregate below builds a single norm label for all of the product's norms.
                    if (chkGroupbyNorm.IsChecked == true)
                        sQuery += ", sd.pnorm AS norm";
                    else
                        sQuery += ", CASE count(DISTINCT sd.pnorm) when 1 then sd.pnorm Else concat(sd.pnorm, ' 외 ',count(DISTINCT sd.pnorm) - 1,'건') END as norm"; // #5259 규격외병건 그리드 표시개선 요청드립니다.

                    sQuery += gridFrom;

                    // The unit expression is grouped as written in the SELECT, and p.unit is also
                    // grouped, so every non-aggregated column stays in the group key.
                    sQuery += " GROUP BY sd.pcode, p.code1, p.code2, p.pce_bcode1, sd.pname, p.unit, p.packqty";
                    if (chkViewBuycustname.IsChecked == true)
                    {
                        sQuery += ", pd.cust_buy_code_d";
                    }
                    sQuery += ", p.pic1, p.pic2, p.pic3, p.pic4, p.pic5, p.pic6";
                    sQuery += ", IF(sd.pcode = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det))";
                    sQuery += ", p.bowlpackqty";
                    sQuery += ", pmk.name";
                    sQuery += ", pd.saleprice";
                    sQuery += ", p.prod_wt";
                    sQuery += ", pd.buyprice";
                    sQuery += ", p.set_yn";
                    sQuery += ", p.color_code, p.color_name";
                    sQuery += " ,p.stock_mng_yn"; //205
                    sQuery += ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";
                    sQuery += ", pc2.name , pc3.name "; //170906 추가. #1311
                    if (chkStockHide.IsChecked == true)
                    {
                        // Grouping by storehouse name and stock quantity means one product can
                        // yield several rows, one per matched storehouse stock row.
                        sQuery += ", sh.NAME, e.qty"; // #205
                    }
                    if (chkGroupbyNorm.IsChecked == true)
                        sQuery += ", sd.pnorm";

                    if (chkViewLoadplace.IsChecked == true)
                    {
                        if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty) || cmbOffice.SelectedIndex > 0)
                        {
                            sQuery += ", pd.loadplace";
                        }
                    }

                    // sHaving is empty unless the quantity filter is checked, so this appends
                    // nothing in the default case.
                    sQuery += sHaving;
                    sQuery += sOrderBy;
                    break;
                #endregion
                #region 거래처+품목별
                case 1:
                    // Case 1 adds the customer code and names to the group key, giving one row per
                    // product, norm and customer.
                    sQuery += sFrom2 + " SELECT sd.pcode as code, p.code1, p.code2, p.pce_bcode1, sd.pname as prod_name, sd.pnorm as norm, s.ccode, c.comp_name, c.comp_alias, p.packqty, p.pic1, p.pic2, p.pic3, p.pic4, p.pic5, p.pic6";
                    if (chkViewLoadplace.IsChecked == true)
                    {
                        if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty) || cmbOffice.SelectedIndex > 0)
                        {
                            sQuery += ", pd.loadplace";
                        }
                    }
                    if (chkViewBuycustname.IsChecked == true)
                    {
                        sQuery += ", pd.cust_buy_code_d";
                    }
                    sQuery += ", IF(sd.pcode = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det)) AS unit";
                    sQuery += ", p.bowlpackqty";
                    sQuery += ", p.color_code as color , p.color_name ";
                    sQuery += ", SUM(sd.qty) AS sum_qty, SUM(sd.dc) AS sum_dc, SUM(sd.vat) AS sum_vat, SUM(sup_amt) AS sum_sup_amt, SUM(tot_amt) AS sum_tot_amt";

                    if (GVar.IsBoxUse)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sQuery += ", SUM(sd.box_qty) AS box_qty, SUM(sd.pce_qty) AS pce_qty";
                        }
                        else
                        {
                            sQuery += ", SUM(sd.qty) DIV p.packqty as box_qty";
                            if (GVar.IsBowlUse)
                            {
                                sQuery += ", MOD(SUM(sd.qty),p.packqty) - (MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty) * p.bowlpackqty AS pce_qty";
                            }
                            else
                            {
                                sQuery += ", MOD(SUM(sd.qty), p.packqty) AS pce_qty";
                            }
                        }
                    }
                    if (GVar.IsBowlUse)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sQuery += ", SUM(sd.bowl_qty) AS bowl_qty";
                        }
                        else
                        {
                            sQuery += ", MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty as bowl_qty";
                        }
                    }
                    sQuery += ", pmk.name AS maker_name";
                    sQuery += ", pd.saleprice";
                    sQuery += ", p.prod_wt";
                    sQuery += ", pd.buyprice";
                    if (GVar.License.IsAcntDbLicensed)
                    {
                        sQuery += ", ac.name AS acntname";
                    }
                    sQuery += ", p.set_yn";
                    sQuery += ", 0 as jqty, p.stock_mng_yn, '' as storehouse "; // #205
                    sQuery += ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";
                    sQuery += ", pc2.name AS prod_cate_name2, pc3.name AS prod_cate_name3 "; //170906 추가. #1311
                    sQuery += gridFrom;

                    sQuery += " GROUP BY sd.pcode, p.code1, p.code2, p.pce_bcode1, sd.pname, sd.pnorm, p.unit, s.ccode, c.comp_name, c.comp_alias, p.packqty, p.pic1, p.pic2, p.pic3, p.pic4, p.pic5, p.pic6";
                    if (chkViewBuycustname.IsChecked == true)
                    {
                        sQuery += ", pd.cust_buy_code_d";
                    }
                    sQuery += ", IF(sd.pcode = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det))";
                    sQuery += ", p.bowlpackqty";
                    sQuery += ", pmk.name";
                    sQuery += ", pd.saleprice";
                    sQuery += ", p.prod_wt";
                    sQuery += ", pd.buyprice";
                    sQuery += ", p.set_yn";
                    sQuery += ", p.color_code, p.color_name ";
                    sQuery += " ,p.stock_mng_yn"; // #205
                    sQuery += ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";
                    sQuery += ", pc2.name , pc3.name "; //170906 추가. #1311
                    if (chkViewLoadplace.IsChecked == true)
                    {
                        if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty) || cmbOffice.SelectedIndex > 0)
                        {
                            sQuery += ", pd.loadplace";
                        }
                    }
                    sQuery += sHaving;
                    sQuery += sOrderBy;
                    // Customer columns are appended after the shared sort keys, so rows of one
                    // product are ordered by customer within it.
                    sQuery += ", c.comp_name, c.comp_alias, s.ccode";
                    break;
                #endregion
                #region 일별/월별별
                case 2: //일별
                case 3: //월별
                    // sNDate begins with a comma and is reused three times: in the SELECT (aliased
                    // dealdate), in GROUP BY and as a trailing sort key. All three must stay in
                    // step.
                    string sNDate = string.Empty;
                    if (cmbSumType2.SelectedIndex == 2)
                    {
                        sNDate = ", s.dealdate"; //일별
                    }
                    else
                    {
                        // Formatting to year-month makes all days of one month collapse into one
                        // group. For example, two slips dated on different days of the same month
                        // add up in one row.
                        sNDate = ", DATE_FORMAT(s.dealdate, '%Y-%m')";   //월별
                    }
                    sQuery += sFrom2 + " SELECT sd.pcode as code, p.code1, p.code2, p.pce_bcode1, sd.pname as prod_name, sd.pnorm as norm" + sNDate + " as dealdate, p.packqty, p.pic1, p.pic2, p.pic3, p.pic4, p.pic5, p.pic6";
                    if (chkViewLoadplace.IsChecked == true)
                    {
                        if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty) || cmbOffice.SelectedIndex > 0)
                        {
                            sQuery += ", pd.loadplace";
                        }
                    }
                    if (chkViewBuycustname.IsChecked == true)
                    {
                        sQuery += ", pd.cust_buy_code_d";
                    }
                    sQuery += ", IF(sd.pcode = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det)) AS unit";
                    sQuery += ", p.bowlpackqty";
                    sQuery += ", p.color_code as color , p.color_name ";
                    sQuery += ", SUM(sd.qty) AS sum_qty, SUM(sd.dc) AS sum_dc, SUM(sd.vat) AS sum_vat, SUM(sup_amt) AS sum_sup_amt, SUM(tot_amt) AS sum_tot_amt";

                    if (GVar.IsBoxUse)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sQuery += ", SUM(sd.box_qty) AS box_qty, SUM(sd.pce_qty) AS pce_qty";
                        }
                        else
                        {
                            sQuery += ", SUM(sd.qty) DIV p.packqty as box_qty";
                            if (GVar.IsBowlUse)
                            {
                                sQuery += ", MOD(SUM(sd.qty),p.packqty) - (MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty) * p.bowlpackqty AS pce_qty";
                            }
                            else
                            {
                                sQuery += ", MOD(SUM(sd.qty), p.packqty) AS pce_qty";
                            }
                        }
                    }
                    if (GVar.IsBowlUse)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sQuery += ", SUM(sd.bowl_qty) AS bowl_qty";
                        }
                        else
                        {
                            sQuery += ", MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty as bowl_qty";
                        }
                    }
                    sQuery += ", pmk.name AS maker_name";
                    sQuery += ", pd.saleprice";
                    sQuery += ", p.prod_wt";
                    sQuery += ", pd.buyprice";
                    if (GVar.License.IsAcntDbLicensed)
                    {
                        sQuery += ", ac.name AS acntname";
                    }
                    sQuery += ", p.set_yn";
                    sQuery += ", 0 as jqty, p.stock_mng_yn, '' as storehouse "; // #205
                    sQuery += ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";
                    sQuery += ", pc2.name AS prod_cate_name2, pc3.name AS prod_cate_name3 "; //170906 추가. #1311
                    sQuery += gridFrom;

                    sQuery += " GROUP BY sd.pcode, p.code1, p.code2, p.pce_bcode1, sd.pname, sd.pnorm, p.unit, p.packqty, p.pic1, p.pic2, p.pic3, p.pic4, p.pic5, p.pic6";
                    if (chkViewBuycustname.IsChecked == true)
                    {
                        sQuery += ", pd.cust_buy_code_d";
                    }
                    sQuery += ", IF(sd.pcode = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det))";
                    sQuery += ", p.bowlpackqty";
                    if (cmbSumType2.SelectedIndex == 2)
                    {
                        sQuery += ", s.dealdate"; //일별
                    }
                    else
                    {
                        sQuery += ", DATE_FORMAT(s.dealdate, '%Y-%m')";   //월별
                    }
                    sQuery += ", pmk.name";
                    sQuery += ", pd.saleprice";
                    sQuery += ", p.prod_wt";
                    sQuery += ", pd.buyprice";
                    sQuery += ", p.set_yn";
                    sQuery += ", p.color_code, p.color_name ";
                    sQuery += " ,p.stock_mng_yn"; // #205
                    sQuery += ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";
                    sQuery += ", pc2.name , pc3.name "; //170906 추가. #1311
                    if (chkViewLoadplace.IsChecked == true)
                    {
                        if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty) || cmbOffice.SelectedIndex > 0)
                        {
                            sQuery += ", pd.loadplace";
                        }
                    }
                    sQuery += sHaving;
                    sQuery += sOrderBy;
                    // The date expression becomes the last sort key, so each product's rows run in
                    // date or month order.
                    sQuery += sNDate;
                    break;
                #endregion
                #region 단가/수량별
                case 4: //단가/수량별
                    // Case 4 groups by the line's unit price, so the same product sold at two
                    // prices appears as two rows.
                    sQuery += sFrom2 + " SELECT sd.pcode as code, p.code1, p.code2, p.pce_bcode1, sd.pname as prod_name, sd.pnorm as norm, sd.price, p.packqty, p.pic1, p.pic2, p.pic3, p.pic4, p.pic5, p.pic6";
                    if (chkViewLoadplace.IsChecked == true)
                    {
                        if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty) || cmbOffice.SelectedIndex > 0)
                        {
                            sQuery += ", pd.loadplace";
                        }
                    }
                    if (chkViewBuycustname.IsChecked == true)
                    {
                        sQuery += ", pd.cust_buy_code_d";
                    }
                    sQuery += ", IF(sd.pcode = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det)) AS unit";
                    // When the box price option is on, sd.box_price is both selected and grouped,
                    // splitting rows further by box price.
                    if (GVar.ConfigDB.AddonBoxPrice) // #4463 단가별 현황에 박스단가 열을 유틸별로 설정하여 보여주도록 해주세요.
                    {
                        sQuery += ", sd.box_price";
                    }
                    sQuery += ", p.color_code as color , p.color_name ";
                    sQuery += ", p.bowlpackqty";
                    sQuery += ", SUM(sd.qty) AS sum_qty, SUM(sd.dc) AS sum_dc, SUM(sd.vat) AS sum_vat, SUM(sup_amt) AS sum_sup_amt, SUM(tot_amt) AS sum_tot_amt";

                    if (GVar.IsBoxUse)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sQuery += ", SUM(sd.box_qty) AS box_qty, SUM(sd.pce_qty) AS pce_qty";
                        }
                        else
                        {
                            sQuery += ", SUM(sd.qty) DIV p.packqty as box_qty";
                            if (GVar.IsBowlUse)
                            {
                                sQuery += ", MOD(SUM(sd.qty),p.packqty) - (MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty) * p.bowlpackqty AS pce_qty";
                            }
                            else
                            {
                                sQuery += ", MOD(SUM(sd.qty), p.packqty) AS pce_qty";
                            }
                        }
                    }
                    if (GVar.IsBowlUse)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sQuery += ", SUM(sd.bowl_qty) AS bowl_qty";
                        }
                        else
                        {
                            sQuery += ", MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty as bowl_qty";
                        }
                    }
                    sQuery += ", pmk.name AS maker_name";
                    sQuery += ", pd.saleprice";
                    sQuery += ", p.prod_wt";
                    sQuery += ", pd.buyprice";
                    if (GVar.License.IsAcntDbLicensed)
                    {
                        sQuery += ", ac.name AS acntname";
                    }
                    sQuery += ", p.set_yn";
                    sQuery += ", 0 as jqty, p.stock_mng_yn, '' as storehouse "; // #205
                    sQuery += ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";
                    sQuery += ", pc2.name AS prod_cate_name2, pc3.name AS prod_cate_name3 "; //170906 추가. #1311
                    sQuery += gridFrom;

                    sQuery += " GROUP BY sd.pcode, p.code1, p.code2, p.pce_bcode1, sd.pname, sd.pnorm, p.unit, sd.price, p.packqty, p.pic1, p.pic2, p.pic3, p.pic4, p.pic5, p.pic6";
                    if (chkViewBuycustname.IsChecked == true)
                    {
                        sQuery += ", pd.cust_buy_code_d";
                    }
                    sQuery += ", IF(sd.pcode = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det))";
                    if (GVar.ConfigDB.AddonBoxPrice) // #4463 단가별 현황에 박스단가 열을 유틸별로 설정하여 보여주도록 해주세요.
                    {
                        sQuery += ", sd.box_price";
                    }
                    sQuery += ", p.bowlpackqty";
                    sQuery += ", pmk.name";
                    sQuery += ", pd.saleprice";
                    sQuery += ", p.prod_wt";
                    sQuery += ", pd.buyprice";
                    sQuery += ", p.set_yn";
                    sQuery += ", p.color_code, p.color_name ";
                    sQuery += " ,p.stock_mng_yn"; // #205
                    sQuery += ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";
                    sQuery += ", pc2.name , pc3.name "; //170906 추가. #1311
                    if (chkViewLoadplace.IsChecked == true)
                    {
                        if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty) || cmbOffice.SelectedIndex > 0)
                        {
                            sQuery += ", pd.loadplace";
                        }
                    }
                    sQuery += sHaving;
                    sQuery += sOrderBy;
                    // Price is the final sort key, so rows for one product appear ordered by
                    // price.
                    sQuery += ", sd.price";
                    break;
                #endregion
                #region 거래처+일자
                case 5:
                    // Case 5 groups by price and deal date, giving one row per product, norm,
                    // price and day.
                    sQuery += sFrom2 + " SELECT sd.pcode as code, p.code1, p.code2, p.pce_bcode1, sd.pname as prod_name, sd.pnorm as norm, sd.price, s.dealdate, p.packqty, p.pic1, p.pic2, p.pic3, p.pic4, p.pic5, p.pic6";
                    if (chkViewLoadplace.IsChecked == true)
                    {
                        if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty) || cmbOffice.SelectedIndex > 0)
                        {
                            sQuery += ", pd.loadplace";
                        }
                    }
                    if (chkViewBuycustname.IsChecked == true)
                    {
                        sQuery += ", pd.cust_buy_code_d";
                    }
                    sQuery += ", IF(sd.pcode = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det)) AS unit";
                    if (GVar.ConfigDB.AddonBoxPrice) // #4463 단가별 현황에 박스단가 열을 유틸별로 설정하여 보여주도록 해주세요.
                    {
                        sQuery += ", sd.box_price";
                    }
                    sQuery += ", p.color_code as color , p.color_name ";
                    sQuery += ", p.bowlpackqty";
                    sQuery += ", SUM(sd.qty) AS sum_qty, SUM(sd.dc) AS sum_dc, SUM(sd.vat) AS sum_vat, SUM(sup_amt) AS sum_sup_amt, SUM(tot_amt) AS sum_tot_amt";

                    if (GVar.IsBoxUse)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sQuery += ", SUM(sd.box_qty) AS box_qty, SUM(sd.pce_qty) AS pce_qty";
                        }
                        else
                        {
                            sQuery += ", SUM(sd.qty) DIV p.packqty as box_qty";
                            if (GVar.IsBowlUse)
                            {
                                sQuery += ", MOD(SUM(sd.qty),p.packqty) - (MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty) * p.bowlpackqty AS pce_qty";
                            }
                            else
                            {
                                sQuery += ", MOD(SUM(sd.qty), p.packqty) AS pce_qty";
                            }
                        }
                    }
                    if (GVar.IsBowlUse)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sQuery += ", SUM(sd.bowl_qty) AS bowl_qty";
                        }
                        else
                        {
                            sQuery += ", MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty as bowl_qty";
                        }
                    }
                    sQuery += ", pmk.name AS maker_name";
                    sQuery += ", pd.saleprice";
                    sQuery += ", p.prod_wt";
                    sQuery += ", pd.buyprice";
                    if (GVar.License.IsAcntDbLicensed)
                    {
                        sQuery += ", ac.name AS acntname";
                    }
                    sQuery += ", p.set_yn";
                    sQuery += ", 0 as jqty, p.stock_mng_yn, '' as storehouse "; // #205
                    sQuery += ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";
                    sQuery += ", pc2.name AS prod_cate_name2, pc3.name AS prod_cate_name3 "; //170906 추가. #1311
                    sQuery += gridFrom;

                    sQuery += " GROUP BY sd.pcode, p.code1, p.code2, p.pce_bcode1, sd.pname, sd.pnorm, p.unit, sd.price, s.dealdate, p.packqty, p.pic1, p.pic2, p.pic3, p.pic4, p.pic5, p.pic6";
                    if (chkViewBuycustname.IsChecked == true)
                    {
                        sQuery += ", pd.cust_buy_code_d";
                    }
                    sQuery += ", IF(sd.pcode = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det))";
                    if (GVar.ConfigDB.AddonBoxPrice) // #4463 단가별 현황에 박스단가 열을 유틸별로 설정하여 보여주도록 해주세요.
                    {
                        sQuery += ", sd.box_price";
                    }
                    sQuery += ", p.bowlpackqty";
                    sQuery += ", pmk.name";
                    sQuery += ", pd.saleprice";
                    sQuery += ", p.prod_wt";
                    sQuery += ", pd.buyprice";
                    sQuery += ", p.set_yn";
                    sQuery += ", p.color_code, p.color_name ";
                    sQuery += " ,p.stock_mng_yn"; // #205
                    sQuery += ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";
                    sQuery += ", pc2.name , pc3.name "; //170906 추가. #1311
                    if (chkViewLoadplace.IsChecked == true)
                    {
                        if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty) || cmbOffice.SelectedIndex > 0)
                        {
                            sQuery += ", pd.loadplace";
                        }
                    }
                    sQuery += sHaving;
                    sQuery += sOrderBy;
                    // Deal date is appended as the last sort key after price-independent shared
                    // keys.
                    sQuery += ", s.dealdate";
                    break;
                #endregion
                #region 창고별
                case 6: //창고별
                    // Case 6 groups by storehouse code and shows the storehouse name as sname.
                    // That grid column is made visible only for this case.
                    sQuery += sFrom2 + " SELECT sd.pcode as code, p.code1, p.code2, p.pce_bcode1, sd.pname as prod_name, sd.pnorm as norm, sd.price, p.packqty, p.pic1, p.pic2, p.pic3, p.pic4, p.pic5, p.pic6";
                    if (chkViewLoadplace.IsChecked == true)
                    {
                        if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty) || cmbOffice.SelectedIndex > 0)
                        {
                            sQuery += ", pd.loadplace";
                        }
                    }
                    if (chkViewBuycustname.IsChecked == true)
                    {
                        sQuery += ", pd.cust_buy_code_d";
                    }
                    sQuery += ", IF(sd.pcode = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det)) AS unit";
                    if (GVar.ConfigDB.AddonBoxPrice) // #4463 단가별 현황에 박스단가 열을 유틸별로 설정하여 보여주도록 해주세요.
                    {
                        sQuery += ", sd.box_price";
                    }
                    sQuery += ", p.color_code as color , p.color_name ";
                    sQuery += ", p.bowlpackqty";
                    sQuery += ", SUM(sd.qty) AS sum_qty, SUM(sd.dc) AS sum_dc, SUM(sd.vat) AS sum_vat, SUM(sup_amt) AS sum_sup_amt, SUM(tot_amt) AS sum_tot_amt";

                    if (GVar.IsBoxUse)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sQuery += ", SUM(sd.box_qty) AS box_qty, SUM(sd.pce_qty) AS pce_qty";
                        }
                        else
                        {
                            sQuery += ", SUM(sd.qty) DIV p.packqty as box_qty";
                            if (GVar.IsBowlUse)
                            {
                                sQuery += ", MOD(SUM(sd.qty),p.packqty) - (MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty) * p.bowlpackqty AS pce_qty";
                            }
                            else
                            {
                                sQuery += ", MOD(SUM(sd.qty), p.packqty) AS pce_qty";
                            }
                        }
                    }
                    if (GVar.IsBowlUse)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sQuery += ", SUM(sd.bowl_qty) AS bowl_qty";
                        }
                        else
                        {
                            sQuery += ", MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty as bowl_qty";
                        }
                    }
                    sQuery += ", pmk.name AS maker_name";
                    sQuery += ", pd.saleprice";
                    sQuery += ", p.prod_wt";
                    sQuery += ", pd.buyprice";
                    if (GVar.License.IsAcntDbLicensed)
                    {
                        sQuery += ", ac.name AS acntname";
                    }
                    sQuery += ", p.set_yn";
                    sQuery += ", 0 as jqty, p.stock_mng_yn, '' as storehouse "; // #205
                    // The sname alias is separate from the constant storehouse column, so the
                    // stock-only storehouse column stays empty here.
                    sQuery += ", sh.name AS sname";
                    sQuery += ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";
                    sQuery += ", pc2.name AS prod_cate_name2, pc3.name AS prod_cate_name3 "; //170906 추가. #1311
                    sQuery += gridFrom;

                    sQuery += " GROUP BY sd.pcode, p.code1, p.code2, p.pce_bcode1, sd.pname, sd.pnorm, p.unit, sd.price, p.packqty, p.pic1, p.pic2, p.pic3, p.pic4, p.pic5, p.pic6";
                    if (chkViewBuycustname.IsChecked == true)
                    {
                        sQuery += ", pd.cust_buy_code_d";
                    }
                    sQuery += ", IF(sd.pcode = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det))";
                    if (GVar.ConfigDB.AddonBoxPrice) // #4463 단가별 현황에 박스단가 열을 유틸별로 설정하여 보여주도록 해주세요.
                    {
                        sQuery += ", sd.box_price";
                    }
                    sQuery += ", p.bowlpackqty";
                    sQuery += ", pmk.name";
                    sQuery += ", pd.saleprice";
                    sQuery += ", p.prod_wt";
                    sQuery += ", pd.buyprice";
                    sQuery += ", p.set_yn";
                    sQuery += ", p.color_code, p.color_name ";
                    sQuery += " ,p.stock_mng_yn"; // #205
                    // Both the storehouse code and name are grouped, so each storehouse gets its
                    // own row per product and price.
                    sQuery += " ,sd.scode";
                    sQuery += " ,sh.name";
                    sQuery += ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";
                    sQuery += ", pc2.name , pc3.name "; //170906 추가. #1311
                    if (chkViewLoadplace.IsChecked == true)
                    {
                        if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty) || cmbOffice.SelectedIndex > 0)
                        {
                            sQuery += ", pd.loadplace";
                        }
                    }
                    sQuery += sHaving;
                    sQuery += sOrderBy;
                    // Storehouse code is the last sort key.
                    sQuery += ", sd.scode";
                    break;
                #endregion
                #region 거래처+창고
                case 7:
                    // Case 7 groups by customer and price together, giving one row per product,
                    // norm, customer and price.
                    sQuery += sFrom2 + " SELECT sd.pcode as code, p.code1, p.code2, p.pce_bcode1, sd.pname as prod_name, sd.pnorm as norm, s.ccode, c.comp_name, c.comp_alias, sd.price, p.packqty, p.pic1, p.pic2, p.pic3, p.pic4, p.pic5, p.pic6";
                    if (chkViewLoadplace.IsChecked == true)
                    {
                        if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty) || cmbOffice.SelectedIndex > 0)
                        {
                            sQuery += ", pd.loadplace";
                        }
                    }
                    if (chkViewBuycustname.IsChecked == true)
                    {
                        sQuery += ", pd.cust_buy_code_d";
                    }
                    sQuery += ", IF(sd.pcode = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det)) AS unit";
                    if (GVar.ConfigDB.AddonBoxPrice) // #4463 단가별 현황에 박스단가 열을 유틸별로 설정하여 보여주도록 해주세요.
                    {
                        sQuery += ", sd.box_price";
                    }
                    sQuery += ", p.color_code as color , p.color_name ";
                    sQuery += ", p.bowlpackqty";
                    sQuery += ", SUM(sd.qty) AS sum_qty, SUM(sd.dc) AS sum_dc, SUM(sd.vat) AS sum_vat, SUM(sup_amt) AS sum_sup_amt, SUM(tot_amt) AS sum_tot_amt";

                    if (GVar.IsBoxUse)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sQuery += ", SUM(sd.box_qty) AS box_qty, SUM(sd.pce_qty) AS pce_qty";
                        }
                        else
                        {
                            sQuery += ", SUM(sd.qty) DIV p.packqty as box_qty";
                            if (GVar.IsBowlUse)
                            {
                                sQuery += ", MOD(SUM(sd.qty),p.packqty) - (MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty) * p.bowlpackqty AS pce_qty";
                            }
                            else
                            {
                                sQuery += ", MOD(SUM(sd.qty), p.packqty) AS pce_qty";
                            }
                        }
                    }
                    if (GVar.IsBowlUse)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sQuery += ", SUM(sd.bowl_qty) AS bowl_qty";
                        }
                        else
                        {
                            sQuery += ", MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty as bowl_qty";
                        }
                    }
                    sQuery += ", pmk.name AS maker_name";
                    sQuery += ", pd.saleprice";
                    sQuery += ", p.prod_wt";
                    sQuery += ", pd.buyprice";
                    if (GVar.License.IsAcntDbLicensed)
                    {
                        sQuery += ", ac.name AS acntname";
                    }
                    sQuery += ", p.set_yn";
                    sQuery += ", 0 as jqty, p.stock_mng_yn, '' as storehouse "; // #205
                    sQuery += ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";
                    sQuery += ", pc2.name AS prod_cate_name2, pc3.name AS prod_cate_name3 "; //170906 추가. #1311
                    sQuery += gridFrom;

                    sQuery += " GROUP BY sd.pcode, p.code1, p.code2, p.pce_bcode1, sd.pname, sd.pnorm, p.unit, sd.price, s.ccode, c.comp_name, c.comp_alias, p.packqty, p.pic1, p.pic2, p.pic3, p.pic4, p.pic5, p.pic6";
                    if (chkViewBuycustname.IsChecked == true)
                    {
                        sQuery += ", pd.cust_buy_code_d";
                    }
                    sQuery += ", IF(sd.pcode = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det))";
                    if (GVar.ConfigDB.AddonBoxPrice) // #4463 단가별 현황에 박스단가 열을 유틸별로 설정하여 보여주도록 해주세요.
                    {
                        sQuery += ", sd.box_price";
                    }
                    sQuery += ", p.bowlpackqty";
                    sQuery += ", pmk.name";
                    sQuery += ", pd.saleprice";
                    sQuery += ", p.prod_wt";
                    sQuery += ", pd.buyprice";
                    sQuery += ", p.set_yn";
                    sQuery += ", p.color_code, p.color_name ";
                    sQuery += " ,p.stock_mng_yn"; // #205
                    sQuery += ", p.user_define1, p.user_define2, p.user_define3, p.user_define4, p.user_define5, p.user_define6, p.user_define7, p.user_define8, p.user_define9, p.user_define10";
                    sQuery += ", pc2.name , pc3.name "; //170906 추가. #1311
                    if (chkViewLoadplace.IsChecked == true)
                    {
                        if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty) || cmbOffice.SelectedIndex > 0)
                        {
                            sQuery += ", pd.loadplace";
                        }
                    }
                    sQuery += sHaving;
                    sQuery += sOrderBy;
                    // Sorting continues by customer names, customer code and then price within
                    // each product.
                    sQuery += ", c.comp_name, c.comp_alias, s.ccode, sd.price";
                    break;
                    #endregion
            }

            //170922 #1359
            if (chkViewLoadplace.IsChecked == true || chkViewBuycustname.IsChecked == true)
            {
                // sFrom3 closes the inner query as x and appends the lookup joins, each ending in
                // ")" to match the parens written after "FROM (" in sFrom2.
                string sFrom3 = string.Empty;
                sFrom3 += ") as x";

                if (chkViewLoadplace.IsChecked == true)
                {
                    // With a load place typed, the lookup joins on the selected storehouse, or on
                    // any storehouse when all are selected. With
                    // all offices selected, several load places for one product and storehouse are
                    // merged into one list, and empty places are left out.
                    if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
                    {
                        if (cmbStoreHouses.SelectedIndex == 0)
                        {
                            // With all storehouses, distinct product/place pairs are joined on
                            // product only. A product with two load places yields two x rows, and
                            // the WHERE below keeps the one whose place matches the typed text.
                            sFrom3 += " LEFT JOIN (SELECT DISTINCT a.pcode, a.loadplace FROM product_loadplace AS a) AS pl ON (x.code = pl.pcode))";
                        }
                        else if (cmbOffice.SelectedIndex == 0)
                        {
                            // Empty places become NULL, which GROUP_CONCAT skips. For example,
                            // places "A", "" and "A" for one product and storehouse give "A", and
                            // "A" with "B" gives "A,B".
                            sFrom3 += " LEFT JOIN (SELECT a.pcode, a.scode, GROUP_CONCAT(DISTINCT IF(a.loadplace = '', NULL, a.loadplace)) AS loadplace FROM product_loadplace AS a GROUP BY a.pcode, a.scode) AS pl ON (x.code = pl.pcode AND pl.scode = " + cmbStoreHouses.SelectedValue + "))";
                        }
                        else
                        {
                            // With a single office and a single storehouse, product_loadplace rows
                            // for that storehouse are joined directly.
                            sFrom3 += " LEFT JOIN product_loadplace AS pl ON (x.code = pl.pcode AND pl.scode = " + cmbStoreHouses.SelectedValue + "))";
                        }
                    }
                    else if(cmbOffice.SelectedIndex == 0)
                    {
                        // With no text typed and all offices, each product's load places across
                        // its product_d rows are merged into one comma-separated list. This
                        // becomes the pl.loadplace column selected in sFrom2.
                        sFrom3 += " LEFT JOIN (SELECT a.pcode, GROUP_CONCAT(DISTINCT IF(a.loadplace = '', NULL, a.loadplace)) AS loadplace FROM product_d AS a GROUP BY a.pcode) AS pl ON (pl.pcode = x.code))";
                    }
                }

                if (chkViewBuycustname.IsChecked == true)
                {
                    // With a single office, x already holds the purchase customer code from that
                    // office's product_d row, so the customer's name is looked up directly.
                    if(cmbOffice.SelectedIndex > 0)
                    {
                        sFrom3 += " LEFT JOIN customers AS buy_name ON (x.cust_buy_code_d = buy_name.code))";
                    }
                    else
                    {
                        // With all offices, every purchase customer named on any product_d row of
                        // the product is merged into one comma-separated name list per product.
                        sFrom3 += " LEFT JOIN (SELECT b.pcode, GROUP_CONCAT(DISTINCT a.comp_name) AS comp_name from customers a INNER JOIN product_d b ON a.code = b.cust_buy_code_d GROUP BY b.pcode) AS buy_name ON (x.code = buy_name.pcode))";
                    }
                }

                // The typed load place filters the outer rows. Rows whose pl lookup found nothing
                // are dropped, because the comparison with NULL is not true.
                if (chkViewLoadplace.IsChecked == true && !cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
                {
                    // Backslashes and single quotes in the typed text are doubled so the text
                    // stays inside the quoted string literal.
                    sFrom3 += " WHERE pl.loadplace = '" + cmbLoadPlace.Text.ToString().Replace("\\", "\\\\").Replace("'", "''") + "'";
                }

                sQuery += sFrom3;
            }
            try
            {
                // The two false arguments are passed as shown; the returned table replaces
                // m_dtTable outright.
                m_dtTable = GVar.Db.GetDataTable(sQuery, false, false); // #2915 판매현황(품목별) 리포트 조회 시 CLOB타입 조회에러 수정
                // The grid binds to qty, dc, vat, sup_amt and tot_amt, while the SQL names the
                // sums sum_*. Renaming here lets every summary type feed the same grid columns and
                // subtotal list.
                m_dtTable.Columns["sum_qty"].ColumnName = "qty";
                m_dtTable.Columns["sum_dc"].ColumnName = "dc";
                m_dtTable.Columns["sum_vat"].ColumnName = "vat";
                m_dtTable.Columns["sum_sup_amt"].ColumnName = "sup_amt";
                m_dtTable.Columns["sum_tot_amt"].ColumnName = "tot_amt";
                
                // The stock and group-by-norm checkboxes affect only case 0, so they are shown
                // only after a case 0 query.
                if (cmbSumType2.SelectedIndex == 0)
                {
                    chkStockHide.Visibility = Visibility.Visible;
                    chkGroupbyNorm.Visibility = Visibility.Visible;
                }
                else
                {
                    chkStockHide.Visibility = Visibility.Collapsed;
                    chkGroupbyNorm.Visibility = Visibility.Collapsed;
                }

                // Stock quantity and storehouse columns carry real values only when case 0 ran
                // with the stock join, so they are visible only in that combination.
                if (chkStockHide.IsChecked == true && cmbSumType2.SelectedIndex == 0)
                {
                    dataGrid2.Columns["jqty"].Visible = true;
                    dataGrid2.Columns["storehouse"].Visible = true;
                }
                else
                {
                    dataGrid2.Columns["jqty"].Visible = false;
                    dataGrid2.Columns["storehouse"].Visible = false;
                }

                //20171009 창고별 요청. #3284
                if(cmbSumType2.SelectedIndex == 6)
                {
                    // sname is filled only by the per-storehouse summary, case 6.
                    dataGrid2.Columns["sname"].Visible = true;
                }
                else
                {
                    dataGrid2.Columns["sname"].Visible = false;
                }
                
            }
            catch (Exception ex)
            {
                // On failure, the dialog is closed, the exception is handed to the common handler,
                // and dataGrid2 keeps its previous source.
                wait.Close();
                GMod.ExceptionCommon(ex);
                return;
            }

            // On an empty result the dialog is closed here, because the success block below runs
            // only for rows. The grid is still bound to the empty table so old rows disappear.
            if (m_dtTable.Rows.Count == 0)
            {
                wait.Close();
                FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO, false);
            }

            // Binding happens before subtotal rows are added. The subtotal calls below then work
            // on the same m_dtTable.
            dataGrid2.ItemsSource = m_dtTable;
            if (m_dtTable.Rows.Count > 0)
            {
                // With the AddonAllalor option, subtotals apply to any non-product summary, or to
                // the product summary when all storehouses are selected or product subtotals are
                // checked. Without the option, the else-if branch below uses the same test minus
                // the subtotal-by-product case.
                if (GVar.ConfigDB.AddonAllalor) //170809 #1157
                {
                    bool bAddonMoto = false;

                    // Any summary type other than product (index above 0) always qualifies for
                    // subtotals.
                    if (cmbSumType2.SelectedIndex > 0)
                    {
                        bAddonMoto = true;
                    }
                    // For the product summary, a single storehouse qualifies only when subtotals
                    // by product name are checked.
                    if (cmbSumType2.SelectedIndex == 0)
                    {
                        if (cmbStoreHouses.SelectedIndex == 0)
                        { //창고가 전체일 경우
                            bAddonMoto = true;
                        }
                        else
                        {
                            if (chkSubTProd.IsChecked == true)
                            { //일단 품목코드로 합계 이후 규격으로 계산 되도록
                                bAddonMoto = true;
                            }
                        }
                    }

                    if (bAddonMoto)
                    {
                        // Subtotals are added only while the hide-subtotals box is cleared. A null
                        // IsChecked does not equal false, so no subtotals are added then either.
                        if (chkSubTotalHide2.IsChecked == false)                                               //소계숨기기 체크가 해제일 때 소계 표시
                        {
                            string sSubTGroup = string.Empty;

                            //170915 #1157
                            if (chkSubTProd.IsChecked == true)
                            {
                                // Subtotals group rows by product name when the product subtotal
                                // box is checked, and by code1 otherwise.
                                sSubTGroup = "prod_name";         //품목명으로 소계추가
                            }
                            else
                            {
                                sSubTGroup = "code1";             //코드 소계추가
                            }

                            // The totalled columns depend on the box and bowl settings, matching
                            // which quantity columns the query produced. Without box use, only
                            // quantity, amounts, weight and jqty are totalled.
                            if (GVar.IsBoxUse && GVar.IsBowlUse)
                            {
                                //170915 #1157 수정.
                                string[] sSubTnum;
                                sSubTnum = new string[10] { "box_qty", "bowl_qty", "pce_qty", "qty", "sup_amt", "vat", "dc", "tot_amt", "prod_wt", "jqty" };
                                // The call receives m_dtTable, the grouping column, the column
                                // list chosen above, a resource label and the norm column name.
                                dataGrid2.AddSubTotalRowSingleIndicate(m_dtTable, sSubTGroup, sSubTnum, Properties.Resources.Str04549, "norm", false);
                            }
                            else if (GVar.IsBoxUse && !GVar.IsBowlUse)
                            {
                                string[] sSubTnum;
                                sSubTnum = new string[9] { "box_qty", "pce_qty", "qty", "sup_amt", "vat", "dc", "tot_amt", "prod_wt", "jqty" };
                                dataGrid2.AddSubTotalRowSingleIndicate(m_dtTable, sSubTGroup, sSubTnum, Properties.Resources.Str04549, "norm", false);
                            }
                            else
                            {
                                string[] sSubTnum;
                                sSubTnum = new string[7] { "qty", "sup_amt", "vat", "dc", "tot_amt", "prod_wt", "jqty" };
                                dataGrid2.AddSubTotalRowSingleIndicate(m_dtTable, sSubTGroup, sSubTnum, Properties.Resources.Str04549, "norm", false);
                            }
                        }
                    }
                }
                else if (cmbSumType2.SelectedIndex > 0 || (cmbSumType2.SelectedIndex == 0 && cmbStoreHouses.SelectedIndex == 0)) //재고현황(창고별) 유틸별 소계계산 
                {
                    // In this branch, subtotals always group by code1, with the same three column
                    // lists chosen by the box and bowl settings.
                    if (chkSubTotalHide2.IsChecked == false)                                               //소계숨기기 체크가 해제일 때 소계 표시
                    {
                        string sSubTGroup = "code1"; //코드 소계추가

                        if (GVar.IsBoxUse && GVar.IsBowlUse)
                        {
                            //170915 #1157 수정.
                            string[] sSubTnum;
                            // With boxes and bowls both used, all ten quantity and amount columns
                            // are totalled.
                            sSubTnum = new string[10] { "box_qty", "bowl_qty", "pce_qty", "qty", "sup_amt", "vat", "dc", "tot_amt", "prod_wt", "jqty" };
                            dataGrid2.AddSubTotalRowSingleIndicate(m_dtTable, sSubTGroup, sSubTnum, Properties.Resources.Str04549, "norm", false);
                        }
                        else if (GVar.IsBoxUse && !GVar.IsBowlUse)
                        {
                            string[] sSubTnum;
                            // With boxes but no bowls, bowl_qty is left out of the nine totalled
                            // columns.
                            sSubTnum = new string[9] { "box_qty", "pce_qty", "qty", "sup_amt", "vat", "dc", "tot_amt", "prod_wt", "jqty" };
                            dataGrid2.AddSubTotalRowSingleIndicate(m_dtTable, sSubTGroup, sSubTnum, Properties.Resources.Str04549, "norm", false);
                        }
                        else
                        {
                            string[] sSubTnum;
                            // When boxes are not used, only the seven base columns are totalled,
                            // whatever the bowl setting.
                            sSubTnum = new string[7] { "qty", "sup_amt", "vat", "dc", "tot_amt", "prod_wt", "jqty" };
                            dataGrid2.AddSubTotalRowSingleIndicate(m_dtTable, sSubTGroup, sSubTnum, Properties.Resources.Str04549, "norm", false);
                        }
                    }
                }



                // This close and the success message run only when rows were returned. The
                // zero-row case closed the dialog earlier.
                wait.Close();
                FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC, false);
            }
        }

    }
}
