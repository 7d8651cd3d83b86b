/*
 * Builds, runs and shows one MySQL-style summary query over sales rows, grouped by a responsible
 * person. The person column comes from CmbUserType, and the grouping shape comes from cmbSumType4.
 * Refresh_Sheet4 first assembles a shared FROM clause of nested INNER JOINs in sFROM, adding
 * optional joins for the filters that are set. It then appends the caller's sWHERE and builds one
 * SELECT per summary type around that clause. The result is stored in m_dtTable, its sum_* columns
 * are renamed, and it is bound to dataGrid4 with optional per-person subtotal rows. A WaitDialog
 * stays open throughout and is closed once on each exit path.
 */
using System;
using System.ComponentModel;
using System.Windows;

using MjWpfForms;
using MjLib;

using DevExpress.Utils;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.BarCode;
using System.Windows.Controls;
using DevExpress.Data;
using DevExpress.Xpf.Grid;

namespace J3Main
{
    /// <summary>
    /// BuySaleTypeReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BuySaleTypeReportUC : MdiChildCommon
    {
        
        /// <summary>
        /// sWHERE must already hold a complete " WHERE ..." clause, because every later condition
        /// is appended after it with a leading " AND".
        /// </summary>
        private void Refresh_Sheet4(string sWHERE)
        {
            string sSQL = string.Empty;
            string sFROM = string.Empty;
            string sUserCode = string.Empty;
            string sOrderBy = string.Empty;
            string sCloseBracket = string.Empty;
            // sCloseBracket collects one extra "(" for each optional join that ends in an
            // additional ")", so the nesting stays balanced. The optional joins are pc2, pc2's
            // sibling pc3, pm, pl and the stock table e. Any new optional join that closes a level
            // needs a matching condition here, with exactly the same test.
            if (cmbProductGroup1.SelectedIndex > 0) sCloseBracket += "(";
            if (cmbProductGroup2.SelectedIndex > 0) sCloseBracket += "(";
            if (cmbProductMaker.SelectedIndex > 0) sCloseBracket += "(";
            if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty)) sCloseBracket += "(";
            if (cmbSumType4.SelectedIndex == 2 && (chkStockShow4.IsChecked == true)) sCloseBracket += "(";

      // The dialog is created before the slow work starts and must be closed on every exit: in the
      // catch block, in the zero-row branch, or after the subtotals.
      WaitDialog dialog = new WaitDialog(this.Owner, Properties.Resources.Str04546/*"목록을 읽는중입니다.."*/);

            // sUserCode is a column expression reused verbatim in the employees join, the SELECT
            // list, GROUP BY and ORDER BY. Every place that groups by person therefore stays
            // consistent with this choice.
            if (CmbUserType.SelectedIndex == 0)
            {
                sUserCode = "c.charge_code";            // 거래처 담당자별
            }
            else if (CmbUserType.SelectedIndex == 1)
            {
                sUserCode = "sd.charge_code";    // 매출세부 담당자별
            }
            else if (CmbUserType.SelectedIndex == 2)
            {
                sUserCode = "sd.data_creator";          // 매출세부 입력자별
            }
            else if (CmbUserType.SelectedIndex == 3)
            {
                sUserCode = "pd.sale_charge_code"; // 제품상세 매출담당자별
            }
            else if (CmbUserType.SelectedIndex == 4)
            {
                sUserCode = "c.charge_code2"; // 거래처 담당자별2
            }
            else if (CmbUserType.SelectedIndex == 5)
            {
                if (GVar.ConfigDB.AddonCp2201Yn)
                {
                    sUserCode = "sd.charge_code_cp";
                }
                else if (GVar.ConfigDB.AddonWeblink)
                {
                    // The column suffix is the combo index plus one, so index 1 of cmbWlChargeType
                    // yields "c.wlcharge_code2".
                    sUserCode = "c.wlcharge_code" + (cmbWlChargeType.SelectedIndex + 1).ToString();
                }
                else
                {
                    sUserCode = "c.charge_code2"; // 거래처 담당자별2
                }
            }
            else
            {
                sUserCode = "sd.data_creator";
            }

            // The eleven fixed "(" match the eleven mandatory joins below (sd, c, p, pd, pc, u,
            // pmk, sh, cc1, cc2, cc3), each of which closes one level with its trailing ")". The
            // sCloseBracket prefix supplies the levels that the optional joins close.
            sFROM = " FROM " + sCloseBracket
                + "(((((((((((" + m_TableName_M + " AS s";                      // 메인
            sFROM += " INNER JOIN " + m_TableName_D + " AS sd on (s.midx = sd.midx))";  // 세부
            sFROM += " INNER JOIN customers AS c on (s.ccode = c.code))";               // 고객

            sFROM += " INNER JOIN product_m AS p on (sd.pcode = p.code))"; // 제품

            // The pd join is keyed on both product and office, so each detail line picks the
            // product_d row of the sale's own office.
            sFROM += " INNER JOIN product_d AS pd on p.code = pd.pcode AND pd.ocode = s.ocode)"; // 제품

            sFROM += " INNER JOIN product_category AS pc on (p.prod_cate_code = pc.code))";
            // u is the employee named by sUserCode, and u.name is the top-level grouping key of
            // every summary type.
            sFROM += " INNER JOIN employees AS u on (" + sUserCode + " = u.code))";     // 담당자

      sFROM += " INNER JOIN product_maker as pmk on (p.maker_code = pmk.code))";    // 제품maker


      sFROM += " INNER JOIN storehouses AS sh ON (sd.scode = sh.code))";          // 창고

            if (GVar.ConfigDB.AddonOfficesDirector)
            {
                // Unlike the other joins, this ON clause closes only its own parenthesis and uses
                // no nesting level. It limits sales to offices linked to the logged-in user's
                // office.
                sFROM += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")"; // 지점
            }

            // These three optional joins are only present when a non-first combo entry is
            // selected. Each ends with "))" and so consumes one "(" from sCloseBracket.
            if (cmbProductGroup1.SelectedIndex > 0)
            {
                sFROM += " INNER JOIN product_category2 AS pc2 on (p.prod_cate_code2 = pc2.code))";            // 대분류
            }

            if (cmbProductGroup2.SelectedIndex > 0)
            {
                sFROM += " INNER JOIN product_category3 AS pc3 on (p.prod_cate_code3 = pc3.code))";            // 중분류
            }

            if (cmbProductMaker.SelectedIndex > 0)
            {
                sFROM += " INNER JOIN product_maker AS pm on (p.maker_code = pm.code))";  // 브랜드 / 제조사
            }

            // The three customer category joins are inner joins, so a customer whose category code
            // has no matching row drops out of every summary.
            sFROM += " INNER JOIN customer_category AS cc1 on (c.cust_cate_code = cc1.code))";              // 유통구분
            sFROM += " INNER JOIN customer_category2 AS cc2 on (c.cust_cate2_code = cc2.code))";             // 거래처 특성
            sFROM += " INNER JOIN customer_category3 AS cc3 on (c.cust_cate3_code = cc3.code))";             // 취급품목             

            // The pl join is added only when load-place text is entered, and it consumes one "("
            // from sCloseBracket. It matches the selected storehouse when one is chosen in
            // cmbStoreHouses; otherwise it matches the sale line's own storehouse sd.scode. The
            // SELECT lists later test the same text to choose between pl.loadplace and
            // pd.loadplace, because pl exists only under this condition.
            if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
                sFROM += " LEFT JOIN product_loadplace AS pl ON (pd.pcode = pl.pcode AND pd.ocode = pl.ocode AND pl.scode = " + (cmbStoreHouses.SelectedIndex > 0 ? cmbStoreHouses.SelectedValue.ToString() : "sd.scode") + "))";


            // For the daily summary, a derived table a counts rows per employee and deal date. It
            // is joined back on both person and date, and it feeds MIN(a.cnt) in case 3 of the
            // switch.
            if (cmbSumType4.SelectedIndex == 3)
            {
                sFROM += " INNER JOIN ";
                sFROM += " (";
                // MIN(s.ccode) keeps one customer code per group only so that the column is
                // grouped. The count is the part that the outer query uses.
                sFROM += " SELECT ee.code, ee.name, MIN(s.ccode) as ccode, COUNT(*) AS cnt";
                sFROM += ", s.dealdate";

                // Inside this subquery the aliases s, c and ee are local and shadow the outer
                // aliases. Each branch joins ee through the same column that sUserCode picked for
                // that CmbUserType index, so a.code lines up with u.code.
                if (CmbUserType.SelectedIndex == 0) // 거래처 담당자별
                {
                    // The inner derived s is grouped by sale header, so each sale document counts
                    // once; three headers for one person on one day give cnt 3.
                    sFROM += " FROM((";
                    sFROM += " (";
                    sFROM += string.Format(" SELECT sm.midx, sm.ccode, sm.dealdate FROM {0} as sm", m_TableName_M);
                    sFROM += " WHERE";
                    sFROM += string.Format(" sm.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                    sFROM += " GROUP BY sm.midx, sm.ccode, sm.dealdate";
                    sFROM += ") AS s";
                    sFROM += " INNER JOIN customers AS c ON s.ccode = c.code)";
                    sFROM += " INNER JOIN employees AS ee ON c.charge_code = ee.code)";
                }
                else if (CmbUserType.SelectedIndex == 1) // 매출세부 담당자별
                {
                    // Here the inner rows are grouped by header and detail charge_code. One
                    // document therefore counts once for each distinct charge person on its lines.
                    sFROM += " FROM((";
                    sFROM += string.Format(" SELECT sm.midx, sm.ccode, sm.dealdate, sd.charge_code FROM {0} as sm", m_TableName_M);
                    sFROM += " INNER JOIN sale_d AS sd ON sm.midx = sd.midx";
                    sFROM += " WHERE";
                    sFROM += string.Format(" sm.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                    sFROM += " GROUP BY sm.midx, sm.ccode, sm.dealdate, sd.charge_code";
                    sFROM += ") AS s";
                    sFROM += " INNER JOIN employees AS ee ON s.charge_code = ee.code)";
                }
                else if (CmbUserType.SelectedIndex == 2) // 매출세부 입력자별
                {
                    // Here c is the detail table, not customers, and no grouping is applied.
                    // COUNT(*) therefore counts detail lines: one header with four lines counts 4.
                    sFROM += string.Format(" FROM (({0} AS s", m_TableName_M);
                    sFROM += string.Format(" INNER JOIN {0} AS c ON s.midx = c.midx)", m_TableName_D);
                    sFROM += " INNER JOIN employees AS ee ON c.data_creator = ee.code)";
                }
                else if (CmbUserType.SelectedIndex == 3) // 제품상세 매출담당자별
                {
                    // Detail lines join product_d on product and office to reach sale_charge_code,
                    // so the count is again per detail line.
                    sFROM += string.Format(" FROM ((({0} AS s", m_TableName_M);
                    sFROM += string.Format(" INNER JOIN {0} AS c ON s.midx = c.midx)", m_TableName_D);
                    sFROM += " INNER JOIN product_d AS pd ON c.pcode = pd.pcode AND pd.ocode = s.ocode)";
                    sFROM += " INNER JOIN employees AS ee ON pd.sale_charge_code = ee.code)";
                }
                else if (CmbUserType.SelectedIndex == 4) // 거래처 담당자별2
                {
                    // The main table joins customers directly, which gives one row per sale header
                    // without an inner grouping step.
                    sFROM += string.Format(" FROM (({0} AS s", m_TableName_M);
                    sFROM += " INNER JOIN customers AS c ON s.ccode = c.code)";
                    sFROM += " INNER JOIN employees AS ee ON c.charge_code2 = ee.code)";
                }
                else if (CmbUserType.SelectedIndex == 5)
                { // 거래처 담당자별(c.charge_code2, c.wlcharge_code1, c.wlcharge_code2, c.wlcharge_code3)
                    // When the Cp2201 addon is on, the count follows the per-line charge_code_cp,
                    // grouped by header, the same way as the index 1 branch.
                    if (GVar.ConfigDB.AddonCp2201Yn)
                    {
                        // FROM CP2201 은 Sale_d:charge_code_cps
                        sFROM += " FROM((";
                        sFROM += string.Format(" SELECT sm.midx, sm.ccode, sm.dealdate, sd.charge_code_cp FROM {0} as sm", m_TableName_M);
                        sFROM += " INNER JOIN sale_d AS sd ON sm.midx = sd.midx";
                        sFROM += " WHERE";
                        sFROM += string.Format(" sm.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                        sFROM += " GROUP BY sm.midx, sm.ccode, sm.dealdate, sd.charge_code_cp";
                        sFROM += ") AS s";
                        sFROM += " INNER JOIN employees AS ee ON s.charge_code_cp = ee.code)";
                    }
                    else
                    {
                        sFROM += " FROM((";
                        sFROM += " (";
                        sFROM += string.Format(" SELECT sm.midx, sm.ccode, sm.dealdate FROM {0} as sm", m_TableName_M);
                        sFROM += " WHERE";
                        sFROM += string.Format(" sm.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                        sFROM += " GROUP BY sm.midx, sm.ccode, sm.dealdate";
                        sFROM += ") AS s";
                        sFROM += " INNER JOIN customers AS c ON s.ccode = c.code)";
                        // With Weblink on, sUserCode already holds the c.wlcharge_codeN column
                        // chosen above, so the count and the outer u join use the same person
                        // column.
                        if (GVar.ConfigDB.AddonWeblink)
                        {
                            sFROM += " INNER JOIN employees AS ee ON " + sUserCode + " = ee.code)";
                        }
                        else
                        {
                            sFROM += " INNER JOIN employees AS ee ON c.charge_code2 = ee.code)";
                        }
                    }
                }
                // The outer date filter on the subquery repeats the date range. The GROUP BY
                // ee.code, s.dealdate produces one count per person per day.
                sFROM += " WHERE";
                sFROM += string.Format(" s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
                sFROM += " GROUP BY ee.code";
                sFROM += ", s.dealdate";
                sFROM += " )";
                // Joining on u.code and s.dealdate attaches the matching day's count to every sale
                // line of that person and day; MIN then reads it back once per group.
                sFROM += " AS a ON u.code = a.code";
                sFROM += " AND s.dealdate = a.dealdate";
            }

            // Stock is joined only for the per-product summary (index 2) with the stock box
            // checked. The same condition adds one "(" in sCloseBracket and enables the jqty and
            // storehouse columns later.
            if (cmbSumType4.SelectedIndex == 2 && (chkStockShow4.IsChecked == true))//제품
            {
                string sWhere = string.Empty;
        string sMaxWhere = string.Empty;
        // Date type 0 filters by deal date. Any other type filters by the line's creation time up
        // to the last second of the end day: AddDays(1).AddSeconds(-1) turns the end day into that
        // day at 23:59:59.
        if (cmbDateType.SelectedIndex == 0)
        {
          sWhere += string.Format(" WHERE s.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", dtpDate.Text1, dtpDate.Text2);
        }
        else
        {
          // x시점에서 y시점 사이의 재고는 y시점 재고 - x-1시점 재고임.( 6/14부터 6/20까지의 입출고이력을 파악하고싶다면 6/13일 재고를 6/20일 재고에서 차감해야함.)
          sWhere += string.Format(" WHERE sd.data_created BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd HH:mm:ss}'", dtpDate.Text1, Convert.ToDateTime(dtpDate.Text2).AddDays(1).AddSeconds(-1));
        }
        // sMaxWhere keeps the date condition alone, before the a.pcode and a.scode terms are
        // added, because the third UNION branch has no alias a.
        sMaxWhere = sWhere;
        // These terms tie each stock_current row to sale lines of the same product and storehouse
        // in the period, so only stock of products actually sold there is picked up.
        sWhere += " AND a.pcode = sd.pcode ";
                sWhere += " AND a.scode = sd.scode ";

                if (GVar.ConfigDB.OptUseStockShare)
                {
                    // e sums quantities per product, storehouse and office from three UNION ALL
                    // parts. Its closing parenthesis pairs with the "(" that sCloseBracket added
                    // for this join.
                    sFROM += " LEFT JOIN (SELECT a.pcode, a.scode, SUM(a.qty) AS qty, a.ocode";
                    sFROM += " FROM (";
                    sFROM += " SELECT a.pcode, a.scode, a.qty, a.ocode"; // 기존재고
                    sFROM += " FROM  ((stock_current AS a";
                    sFROM += " INNER JOIN " + m_TableName_M + " AS s on (s.ocode = a.ocode))";
                    sFROM += " INNER JOIN " + m_TableName_D + " AS sd on (s.midx = sd.midx))";
                    sFROM += sWhere;
                    if (cmbStoreHouses.SelectedIndex > 0)  sFROM += " AND a.scode = " + cmbStoreHouses.SelectedValue.ToString() ;
                    if (cmbOffice.SelectedIndex > 0)       sFROM += " AND a.ocode = " + cmbOffice.SelectedValue.ToString() ;
          // Joining stock to sale lines repeats each stock row once per matching line. Grouping by
          // qty as well collapses those copies, so a stock row of 50 matched by three lines still
          // contributes 50, not 150.
          sFROM += " GROUP BY a.pcode, a.scode, a.ocode, a.qty";
          sFROM += " UNION ALL";

          // The second part yields one zero-quantity row with product code 1 for every office and
          // storehouse link, filtered by the chosen office and storehouse.
          sFROM += " SELECT 1 AS pcode, b.code AS scode, 0 AS qty, a.code AS ocode"; // 출고이력을 한번이라도 발생한 창고 추출(8월)
          sFROM += " FROM ((offices AS a";
          sFROM += " INNER JOIN office_x_storehouse AS os ON (a.code = os.ocode))";
          sFROM += " INNER JOIN storehouses AS b ON (os.scode = b.code))";
          sFROM += " WHERE 1=1";
                    if (cmbOffice.SelectedIndex > 0)            sFROM += " AND a.code = " + cmbOffice.SelectedValue  ;
                    if (cmbStoreHouses.SelectedIndex > 0)       sFROM += " AND b.code = " + cmbStoreHouses.SelectedValue  ;

                    sFROM += " UNION ALL";

          // The third part adds zero-quantity rows for set products (set_yn not 0) sold in the
          // period. Such a product gets an e row whose summed qty is 0 unless real stock exists
          // for it.
          sFROM += " (SELECT p.code, sd.scode, 0 AS qty, s.ocode";
          sFROM += " FROM ((" + m_TableName_M + " AS s";
          sFROM += " INNER JOIN " + m_TableName_D + " AS sd ON (s.midx = sd.midx))";
          sFROM += " INNER JOIN product_m AS p ON (sd.pcode = p.code))";

          sFROM += sMaxWhere;
                    if (cmbStoreHouses.SelectedIndex > 0)       sFROM += " AND sd.scode = " + cmbStoreHouses.SelectedValue  ;
                    if (cmbOffice.SelectedIndex > 0)            sFROM += " AND s.ocode = " + cmbOffice.SelectedValue  ;
                    sFROM += " AND p.set_yn <> 0";

          sFROM += " GROUP BY p.code, sd.scode, s.ocode)";

          // The outer SUM merges the three parts. A product, storehouse and office key found in
          // both stock_current and the set part sums to the stock quantity, because the set rows
          // add 0.
          sFROM += ") AS a";
          sFROM += " GROUP BY a.pcode, a.scode, a.ocode";
          // The final "))" closes the ON clause and one nesting level, which pairs with the "("
          // added for this case in sCloseBracket.
          sFROM += ") AS e ON (sd.pcode = e.pcode AND sd.scode = e.scode AND s.ocode = e.ocode ))";

                }
                else
                {
          // This branch emits the same three-part derived table e. Here the ON clause closes with
          // a single ")", and the nesting level is closed by the separate ")" appended after it.
          sFROM += " LEFT JOIN (SELECT a.pcode, a.scode, SUM(a.qty) AS qty, a.ocode";
          sFROM += " FROM (";
          sFROM += " SELECT a.pcode, a.scode, a.qty, a.ocode"; // 기존재고
          sFROM += " FROM (( stock_current AS a";
          sFROM += " INNER JOIN " + m_TableName_M + " AS s on (s.ocode = a.ocode))";
          sFROM += " INNER JOIN " + m_TableName_D + " AS sd on (s.midx = sd.midx))";
          sFROM += sWhere;
                    if (cmbStoreHouses.SelectedIndex > 0)  sFROM += " AND a.scode = " + cmbStoreHouses.SelectedValue ;
                    if (cmbOffice.SelectedIndex > 0)       sFROM += " AND a.ocode = " + cmbOffice.SelectedValue ;
          sFROM += " GROUP BY a.pcode, a.scode, a.ocode, a.qty";
          sFROM += " UNION ALL";

          sFROM += " SELECT 1 AS pcode, b.code AS scode, 0 AS qty, a.code AS ocode"; // 출고이력을 한번이라도 발생한 창고 추출(8월)
          sFROM += " FROM ((offices AS a";
          sFROM += " INNER JOIN office_x_storehouse AS os ON (a.code = os.ocode))";
          sFROM += " INNER JOIN storehouses AS b ON (os.scode = b.code))";
          sFROM += " WHERE 1=1";
                    if (cmbOffice.SelectedIndex > 0)            sFROM += " AND a.code = " + cmbOffice.SelectedValue  ;
                    if (cmbStoreHouses.SelectedIndex > 0)       sFROM += " AND b.code = " + cmbStoreHouses.SelectedValue  ;

                    sFROM += " UNION ALL";
          sFROM += " (SELECT p.code, sd.scode, 0 AS qty, s.ocode";
          sFROM += " FROM ((" + m_TableName_M + " AS s";
          sFROM += " INNER JOIN " + m_TableName_D + " AS sd ON (s.midx = sd.midx))";
          sFROM += " INNER JOIN product_m AS p ON (sd.pcode = p.code))";

          sFROM += sMaxWhere;
                    if (cmbStoreHouses.SelectedIndex > 0)       sFROM += " AND sd.scode = " + cmbStoreHouses.SelectedValue  ;
                    if (cmbOffice.SelectedIndex > 0)            sFROM += " AND s.ocode = " + cmbOffice.SelectedValue  ;
                    sFROM += " AND p.set_yn <> 0";

          sFROM += " GROUP BY p.code, sd.scode, s.ocode)";

          sFROM += ") AS a";
          sFROM += " GROUP BY a.pcode, a.scode, a.ocode";
          sFROM += ") AS e ON (sd.pcode = e.pcode and sd.scode = e.scode and s.ocode = e.ocode )";

                    sFROM += ")";
                }      
            }

            // The caller's WHERE is placed after all joins, so it may reference any alias joined
            // above, including pl, pc2, pc3 and pm when their filters are active.
            sFROM += sWHERE;

            // Because e is a LEFT JOIN, lines without stock have a null e.ocode and are kept.
            // Lines whose stock row belongs to another office are dropped.
            if (cmbSumType4.SelectedIndex == 2 && (chkStockShow4.IsChecked == true)) sFROM += " AND (e.ocode IS NULL OR s.ocode = e.ocode) ";
            // The trade-stop filter applies only when no single customer is chosen in fbCustomers.
            // A specific customer is therefore shown even if it has stopped trading.
            if (fbCustomers.Code == string.Empty)
            {
                if (chkTradeStop.IsChecked == true)
                    sFROM += " AND c.tradestop_yn = 0";
            }

            // Every summary type orders by person name, then by the person column; several types
            // append further keys to this.
            sOrderBy = " ORDER BY u.name, " + sUserCode;

            switch (cmbSumType4.SelectedIndex)
            {
                case 0:   // 집계: 전체
                    sSQL = " SELECT u.name as charge_name, " + sUserCode + " as charge_code";
                    // comp_alias and comp_name carry a label of the form 전체(N건), where N is the
                    // number of distinct customers of that person. cnt is fixed at 0.
                    sSQL += ", CONCAT('전체(', CAST(COUNT(DISTINCT ccode) as CHAR),'건)') AS comp_alias, CONCAT('전체(', CAST(COUNT(DISTINCT ccode) as CHAR), '건)') AS comp_name";
                    sSQL += ", SUM(sd.qty) AS sum_qty, SUM(sd.dc) AS sum_dc, SUM(sd.vat) AS sum_vat, SUM(sup_amt) AS sum_sup_amt, SUM(tot_amt) AS sum_tot_amt";
                    sSQL += ", 0 AS cnt";
                    if (GVar.IsBoxUse)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sSQL += ", SUM(sd.box_qty) AS box_qty, SUM(sd.pce_qty) as pce_qty";
                        }
                        else
                        {
                            // In the computed mode, each sale line's qty is split before summing.
                            // With qty 53, packqty 12 and bowlpackqty 4, box_qty is 4 and the
                            // remainder 5 gives bowl_qty 1 and pce_qty 1.
                            sSQL += ", SUM(sd.qty DIV p.packqty) as box_qty";
                            if (GVar.IsBowlUse)
                            {
                                // When bowls are used, pce_qty removes the part of the box
                                // remainder that forms whole bowls, so box, bowl and piece
                                // quantities do not overlap.
                                sSQL += ", SUM(MOD(sd.qty,p.packqty) - (MOD(sd.qty,p.packqty) DIV p.bowlpackqty) * p.bowlpackqty) AS pce_qty";
                            }
                            else
                            {
                                sSQL += ", SUM(MOD(sd.qty, p.packqty)) AS pce_qty";
                            }
                        }
                    }
                    if (GVar.IsBowlUse)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sSQL += ", SUM(sd.bowl_qty) AS bowl_qty";
                        }
                        else
                        {
                            // bowl_qty is the box remainder divided into whole bowls, computed per
                            // line and then summed, which matches the pce_qty formula above.
                            sSQL += ", SUM(MOD(sd.qty,p.packqty) DIV p.bowlpackqty) as bowl_qty";
                        }
                    }

                    sSQL += sFROM;
                    sSQL += " GROUP BY u.name, " + sUserCode;
                    sSQL += sOrderBy;
                    break;
                case 1:   // 집계: 거래처별
                    // The per-customer summary has one row per person and customer, and each row
                    // has cnt 1. Every non-aggregated column added to the SELECT must also be
                    // added to the GROUP BY below.
                    sSQL = " SELECT u.name as charge_name, " + sUserCode + " as charge_code, c.comp_alias, c.comp_name, s.ccode, 1 as cnt";
                    sSQL += ", c.zipcode, c.code2, c.telno ";
                    // m_isAddrView chooses between two separate address columns and one
                    // concatenated addr column, and the GROUP BY below repeats the same choice.
                    if (m_isAddrView) sSQL += ", c.addr_m AS addr, c.addr_d AS addr2";
                    else sSQL += ", CONCAT(c.addr_m, ' ', c.addr_d) as addr";

                    sSQL += ", cc1.name AS customercategory1, cc2.name AS customercategory2, cc3.name AS customercategory3";

                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        sSQL += " , c.user_define9 as userdefine9, c.user_define10 as userdefine10, c.user_define11 as userdefine11, c.user_define12 as userdefine12";
                        sSQL += " , c.user_define13 as userdefine13, c.user_define14 as userdefine14, c.user_define15 as userdefine15, c.user_define16 as userdefine16";
                    }

                    sSQL += ", SUM(sd.qty) AS sum_qty, SUM(sd.dc) AS sum_dc, SUM(sd.vat) AS sum_vat, SUM(sup_amt) AS sum_sup_amt, SUM(tot_amt) AS sum_tot_amt";
                    if (GVar.IsBoxUse)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sSQL += ", SUM(sd.box_qty) AS box_qty, SUM(sd.pce_qty) as pce_qty";
                        }
                        else
                        {
                            sSQL += ", SUM(sd.qty DIV p.packqty) as box_qty";
                            if (GVar.IsBowlUse)
                            {
                                sSQL += ", SUM(MOD(sd.qty,p.packqty) - (MOD(sd.qty,p.packqty) DIV p.bowlpackqty) * p.bowlpackqty) AS pce_qty";
                            }
                            else
                            {
                                sSQL += ", SUM(MOD(sd.qty, p.packqty)) AS pce_qty";
                            }
                        }
                    }
                    if (GVar.IsBowlUse)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sSQL += ", SUM(sd.bowl_qty) AS bowl_qty";
                        }
                        else
                        {
                            sSQL += ", SUM(MOD(sd.qty,p.packqty) DIV p.bowlpackqty) as bowl_qty";
                        }
                    }
                    sSQL += sFROM;
                    // This GROUP BY mirrors the SELECT list column for column, including the
                    // address form and the Weblink user_define columns.
                    sSQL += " GROUP BY u.name, " + sUserCode + ", c.comp_alias, c.comp_name, s.ccode";
                    sSQL += ", c.zipcode, c.code2, c.telno ";
                    if (m_isAddrView) sSQL += ", c.addr_m, c.addr_d";
                    else sSQL += ", CONCAT(c.addr_m, ' ', c.addr_d)";

                    sSQL += ", cc1.name, cc2.name, cc3.name";

                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        sSQL += " , c.user_define9, c.user_define10, c.user_define11, c.user_define12";
                        sSQL += " , c.user_define13, c.user_define14, c.user_define15, c.user_define16";
                    }

                    sSQL += sOrderBy + ", c.comp_alias, c.comp_name, s.ccode";
                    break;
                case 2:   // 집계: 제품별 
                    // Product rows are grouped per person and product. comp_alias and comp_name
                    // are fixed to 전체, so the subtotal label column still has a value.
                    sSQL = " SELECT u.name as charge_name, " + sUserCode + " as charge_code, sd.pcode as code, sd.pname as prod_name, sd.pnorm as norm, '전체' as comp_alias, '전체' as comp_name";
                    // For product code 1 the line's own unit is kept. For any other code the
                    // result equals p.unit: if the units differ p.unit is taken, and if they are
                    // equal both are the same.
                    sSQL += ", IF(sd.pcode = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det)) AS unit";
                    sSQL += ", SUM(sd.qty) AS sum_qty, SUM(sd.dc) AS sum_dc, SUM(sd.vat) AS sum_vat, SUM(sup_amt) AS sum_sup_amt, SUM(tot_amt) AS sum_tot_amt";
                    sSQL += " , p.color_code AS color, p.color_name";
                    sSQL += ", p.packqty, p.bowlpackqty";
                    sSQL += ", pmk.name AS maker_name";
                    sSQL += ", p.prod_wt";
                    if (GVar.IsBoxUse)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sSQL += ", SUM(sd.box_qty) AS box_qty, SUM(sd.pce_qty) as pce_qty";
                        }
                        else
                        {
                            // Unlike the sum-per-line form in the other cases, this splits the
                            // product's total quantity. Two lines of 7 with packqty 12 give box 1
                            // and piece 2 here, but box 0 and piece 14 in the per-line form.
                            sSQL += ", SUM(sd.qty) DIV p.packqty as box_qty";
                            if (GVar.IsBowlUse)
                            {
                                sSQL += ", MOD(SUM(sd.qty),p.packqty) - (MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty) * p.bowlpackqty AS pce_qty";
                            }
                            else
                            {
                                sSQL += ", MOD(SUM(sd.qty), p.packqty) AS pce_qty";
                            }
                        }
                    }
                    if (GVar.IsBowlUse)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sSQL += ", SUM(sd.bowl_qty) AS bowl_qty";
                        }
                        else
                        {
                            sSQL += ", MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty as bowl_qty";
                        }
                    }

                    sSQL += ", pc.cate1_name AS prod_cate_name_l, pc.cate2_name AS prod_cate_name_m, pc.name AS prod_cate_name_s";

                    sSQL += ", p.set_yn";
                    if (GVar.ConfigDB.AddonBoxManage2)
                    {
                        sSQL += ", p.boru_qty as n_bowl_qty ,p.box_qty as n_box_qty";
                    }
                    // The loadplace source must match whether the pl join was added at the
                    // cmbLoadPlace check, or the alias pl would not exist.
                    if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
                        sSQL += ", pl.loadplace";
                    else
                        sSQL += ", pd.loadplace";

                    if (cmbSumType4.SelectedIndex == 2 && (chkStockShow4.IsChecked == true))//제품
                    {
                        // jqty is 0 for products with stock_mng_yn 0, and otherwise the stock from
                        // e, with 0 when no e row matched.
                        sSQL += " ,CASE p.stock_mng_yn WHEN 0 THEN 0 ELSE IFNULL(e.qty, 0) END as jqty, p.stock_mng_yn, sh.name as storehouse";
                    }
                    else
                        sSQL += ", 0 as jqty, p.stock_mng_yn, '' as storehouse ";

                    sSQL += sFROM;
                    // p.packqty and p.bowlpackqty are grouped, which lets the computed box, bowl
                    // and piece expressions use them outside an aggregate.
                    sSQL += " GROUP BY u.name, " + sUserCode + ", sd.pcode, sd.pname, sd.pnorm, p.unit";
                    sSQL += ", IF(sd.pcode = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det))";
                    sSQL += ", p.packqty, p.bowlpackqty";
                    sSQL += ", pmk.name";
                    sSQL += ", p.prod_wt";
                    sSQL += ", p.color_code, p.color_name ";

                    sSQL += ", pc.cate1_name, pc.cate2_name, pc.name";
                    if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
                        sSQL += ", pl.loadplace";
                    else
                        sSQL += ", pd.loadplace";

                    sSQL += ", p.set_yn";
                    if (GVar.ConfigDB.AddonBoxManage2)
                    {
                        sSQL += ", p.boru_qty, p.box_qty";
                    }
                    if (cmbSumType4.SelectedIndex == 2 && (chkStockShow4.IsChecked == true))//제품
                    {
                        // Grouping by sh.name and e.qty splits a product into one row per
                        // storehouse and stock quantity.
                        sSQL += ", sh.name, e.qty"; // 수량 계산 시 색상수량 제외
                    }
                    sSQL += ", p.stock_mng_yn";

                    sSQL += sOrderBy + ", sd.pname, sd.pnorm, sd.pcode";
                    break;
                case 3:   // 일자별: 전체             
                case 4:   // 월별: 전체    
                    // date_sub begins with a comma, so it can be appended directly after
                    // charge_code in SELECT, GROUP BY and ORDER BY.
                    string date_sub = string.Empty;
                    if (cmbSumType4.SelectedIndex == 3)
                    {
                        date_sub = ", s.dealdate";
                    }
                    else
                    {
                        // The monthly summary groups on the deal date formatted as year-month
                        // text, YYYY-MM.
                        date_sub = ", DATE_FORMAT(s.dealdate, '%Y-%m')";
                    }
                    sSQL = " SELECT u.name as charge_name, " + sUserCode + " as charge_code" + date_sub + " as dealdate, '전체' as comp_alias, '전체' as comp_name";
                    sSQL += ", SUM(sd.qty) AS sum_qty, SUM(sd.dc) AS sum_dc, SUM(sd.vat) AS sum_vat, SUM(sup_amt) AS sum_sup_amt, SUM(tot_amt) AS sum_tot_amt";
                    if (GVar.IsBoxUse)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sSQL += ", SUM(sd.box_qty) AS box_qty, SUM(sd.pce_qty) as pce_qty";
                        }
                        else
                        {
                            sSQL += ", SUM(sd.qty DIV p.packqty) as box_qty";
                            if (GVar.IsBowlUse)
                            {
                                sSQL += ", SUM(MOD(sd.qty,p.packqty) - (MOD(sd.qty,p.packqty) DIV p.bowlpackqty) * p.bowlpackqty) AS pce_qty";
                            }
                            else
                            {
                                sSQL += ", SUM(MOD(sd.qty, p.packqty)) AS pce_qty";
                            }
                        }
                    }
                    if (GVar.IsBowlUse)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sSQL += ", SUM(sd.bowl_qty) AS bowl_qty";
                        }
                        else
                        {
                            sSQL += ", SUM(MOD(sd.qty,p.packqty) DIV p.bowlpackqty) as bowl_qty";
                        }
                    }

                    if (cmbSumType4.SelectedIndex == 3)
                    {
                        // The alias a exists only for the daily summary, so cnt is selected only
                        // then. Every line of a person-day carries the same count, so MIN returns
                        // it unchanged.
                        sSQL += ", MIN(a.cnt) as cnt ";
                    }

                    sSQL += sFROM;
                    sSQL += " GROUP BY u.name, " + sUserCode + date_sub;
                    sSQL += sOrderBy + date_sub;
                    break;
                case 5:   // 상세: 거래처별
                    // The detailed per-customer summary gives one row per person, customer and
                    // product. It uses the same unit expression and whole-quantity box split as
                    // the per-product summary.
                    sSQL = " SELECT u.name as charge_name, " + sUserCode + " as charge_code, c.comp_alias, c.comp_name, s.ccode, sd.pcode as code, sd.pname as prod_name, sd.pnorm as norm";
                    sSQL += ", IF(sd.pcode = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det)) AS unit";
                    sSQL += ", SUM(sd.qty) AS sum_qty, SUM(sd.dc) AS sum_dc, SUM(sd.vat) AS sum_vat, SUM(sup_amt) AS sum_sup_amt, SUM(tot_amt) AS sum_tot_amt";
                    sSQL += ", p.packqty, p.bowlpackqty";
                    sSQL += ", p.color_code as color , p.color_name ";
                    sSQL += ", pmk.name AS maker_name";
                    if (GVar.IsBoxUse)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sSQL += ", SUM(sd.box_qty) AS box_qty, SUM(sd.pce_qty) as pce_qty";
                        }
                        else
                        {
                            sSQL += ", SUM(sd.qty) DIV p.packqty as box_qty";
                            if (GVar.IsBowlUse)
                            {
                                sSQL += ", MOD(SUM(sd.qty),p.packqty) - (MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty) * p.bowlpackqty AS pce_qty";
                            }
                            else
                            {
                                sSQL += ", MOD(SUM(sd.qty), p.packqty) AS pce_qty";
                            }
                        }
                    }
                    if (GVar.IsBowlUse)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sSQL += ", SUM(sd.bowl_qty) AS bowl_qty";
                        }
                        else
                        {
                            sSQL += ", MOD(SUM(sd.qty),p.packqty) DIV p.bowlpackqty as bowl_qty";
                        }
                    }
                    sSQL += ", pc.cate1_name AS prod_cate_name_l, pc.cate2_name AS prod_cate_name_m, pc.name AS prod_cate_name_s";
                    sSQL += ", p.set_yn";
                    if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
                        sSQL += ", pl.loadplace";
                    else
                        sSQL += ", pd.loadplace";
                    sSQL += sFROM;
                    // The unit expression is grouped in its full form, just as it was selected,
                    // together with p.unit.
                    sSQL += " GROUP BY u.name, " + sUserCode + ", c.comp_alias, c.comp_name, s.ccode, sd.pcode, sd.pname, sd.pnorm, p.unit";
                    sSQL += ", IF(sd.pcode = 1, sd.unit_det, IF(sd.unit_det <> p.unit, p.unit, sd.unit_det))";
                    sSQL += ", p.packqty, p.bowlpackqty";
                    sSQL += ", pmk.name";
                    sSQL += ", pc.cate1_name, pc.cate2_name, pc.name";
                    if (!cmbLoadPlace.Text.ToString().Trim().Equals(string.Empty))
                        sSQL += ", pl.loadplace";
                    else
                        sSQL += ", pd.loadplace";

                    sSQL += ", p.set_yn";
                    sSQL += ", p.color_code , p.color_name ";
                    if (GVar.ConfigDB.AddonWeblink)
                    {
                        sSQL += ", c.user_define9, c.user_define10, c.user_define11, c.user_define12";
                        sSQL += ", c.user_define13, c.user_define14, c.user_define15, c.user_define16";
                    }
                    sSQL += sOrderBy + ", c.comp_alias, c.comp_name, s.ccode";
                    break;
                case 6:
                    // This summary has one row per person and product category pc.code, with the
                    // category names and maker name shown alongside.
                    sSQL = " SELECT u.name as charge_name, " + sUserCode + " as charge_code, pc.name, '전체' as comp_alias, '전체' as comp_name";
                    sSQL += ", SUM(sd.qty) AS sum_qty, SUM(sd.dc) AS sum_dc, SUM(sd.vat) AS sum_vat, SUM(sup_amt) AS sum_sup_amt, SUM(tot_amt) AS sum_tot_amt";
                    sSQL += ", pmk.name AS maker_name";
                    if (GVar.IsBoxUse)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sSQL += ", SUM(sd.box_qty) AS box_qty, SUM(sd.pce_qty) as pce_qty";
                        }
                        else
                        {
                            sSQL += ", SUM(sd.qty DIV p.packqty) as box_qty";
                            if (GVar.IsBowlUse)
                            {
                                sSQL += ", SUM(MOD(sd.qty,p.packqty) - (MOD(sd.qty,p.packqty) DIV p.bowlpackqty) * p.bowlpackqty) AS pce_qty";
                            }
                            else
                            {
                                sSQL += ", SUM(MOD(sd.qty, p.packqty)) AS pce_qty";
                            }
                        }
                    }
                    if (GVar.IsBowlUse)
                    {
                        if (chkBoxManualYn.IsChecked == false)
                        {
                            sSQL += ", SUM(sd.bowl_qty) AS bowl_qty";
                        }
                        else
                        {
                            sSQL += ", SUM(MOD(sd.qty,p.packqty) DIV p.bowlpackqty) as bowl_qty";
                        }
                    }
                    sSQL += ", pc.cate1_name AS prod_cate_name_l, pc.cate2_name AS prod_cate_name_m, pc.name AS prod_cate_name_s";
                    sSQL += sFROM;
                    // pmk.name is grouped as well, so a category sold under several makers yields
                    // one row per maker.
                    sSQL += " GROUP BY u.name, " + sUserCode + ", pc.code";
                    sSQL += ", pmk.name";
                    sSQL += ", pc.cate1_name, pc.cate2_name, pc.name";
                    sSQL += sOrderBy;
                    break;
                default:
                    break;
            }

            try
            {
                // The result replaces m_dtTable, which is the source for the grid, the row
                // counters and the subtotal rows.
                m_dtTable = GVar.Db.GetDataTable(sSQL, true, false);
                // Renaming the sum_* columns to plain names lets the grid bindings and the
                // subtotal column list below use qty, dc, vat, sup_amt and tot_amt in every
                // summary type.
                m_dtTable.Columns["sum_qty"].ColumnName = "qty";
                m_dtTable.Columns["sum_dc"].ColumnName = "dc";
                m_dtTable.Columns["sum_vat"].ColumnName = "vat";
                m_dtTable.Columns["sum_sup_amt"].ColumnName = "sup_amt";
                m_dtTable.Columns["sum_tot_amt"].ColumnName = "tot_amt";
            }
            catch (Exception ex)
            {
        // A failed query or rename closes the dialog here and returns, so the grid keeps whatever
        // data it held before.
        dialog.Close();
        GMod.ExceptionCommon(ex, true);
                return;
            }

            // The stock columns are shown, and offered in the column chooser, only in the same
            // per-product-with-stock case in which the query filled them.
            if (cmbSumType4.SelectedIndex == 2 && (chkStockShow4.IsChecked == true))//제품
            {
                dataGrid4.Columns["jqty"].Visible = true;
                dataGrid4.Columns["storehouse"].Visible = true;
                dataGrid4.Columns["jqty"].ShowInColumnChooser = true;
                dataGrid4.Columns["storehouse"].ShowInColumnChooser = true;
            }
            else
            {
                dataGrid4.Columns["jqty"].Visible = false;
                dataGrid4.Columns["storehouse"].Visible = false;
                dataGrid4.Columns["jqty"].ShowInColumnChooser = false;
                dataGrid4.Columns["storehouse"].ShowInColumnChooser = false;
            }

            // An empty result closes the dialog here; the subtotal block below is skipped, so the
            // dialog is not closed a second time.
            if (m_dtTable.Rows.Count == 0)
            {
        dialog.Close();
        FloatMsg.Show(Properties.Resources.MSG_ROWS_ZERO);
      }
            // The grid is rebound even when no rows came back, which clears the previous result
            // from view.
            dataGrid4.ItemsSource = m_dtTable;     // 이곳에 바인딩시켜야 검색한 모든 데이터 출력 됨

            // The per-customer summary counts rows by charge_name, and the total summary counts by
            // comp_name; the other types show no row count.
            if (cmbSumType4.SelectedIndex == 1) count_Row("charge_name");      // 행수 보여주기
            else if (cmbSumType4.SelectedIndex == 0) count_Row_Sum("comp_name");    // 행수 0 일때 보여주기

            // Subtotals and the success message are produced only for a non-empty result, and this
            // is the normal path that closes the dialog.
            if (m_dtTable.Rows.Count > 0)
            {
                if (chkSubTotalHide4.IsChecked == false)
                {
                    string[] sGColumn;
                    // The summed columns follow the box and bowl settings, so they name only
                    // columns the SELECT produced under the same GVar flags.
                    if (GVar.IsBoxUse && GVar.IsBowlUse) sGColumn = new string[] { "box_qty", "bowl_qty", "pce_qty", "qty", "sup_amt", "vat", "dc", "tot_amt" };
                    else if (GVar.IsBoxUse && !GVar.IsBowlUse) sGColumn = new string[] { "box_qty", "pce_qty", "qty", "sup_amt", "vat", "dc", "tot_amt" };
                    else sGColumn = new string[] { "qty", "sup_amt", "vat", "dc", "tot_amt" };

                    if (cmbSumType4.SelectedIndex == 2 && chkStockShow4.IsChecked == true)   // 제품
                    {
                        // jqty is appended by copying into an array one slot longer; with box and
                        // bowl use, 8 columns become 9.
                        string[] sGColumn2 = new string[sGColumn.Length + 1];
                        Array.Copy(sGColumn, sGColumn2, sGColumn.Length);
                        sGColumn2[sGColumn2.Length - 1] = "jqty";

                        sGColumn = sGColumn2;
                    }

                    // The total summary (index 0) gets no subtotal rows. The others get one
                    // subtotal per charge_name, with the total label written into comp_alias.
                    if (cmbSumType4.SelectedIndex != 0)
                        dataGrid4.AddSubTotalRowSingleIndicate(m_dtTable, "charge_name", sGColumn, Properties.Resources.Str04549/*총계*/, "comp_alias", false);
                }
        // The dialog is closed before the success message is shown.
        dialog.Close();
        FloatMsg.Show(Properties.Resources.MSG_VIEW_SUCC);
      }
        }

    }
}
