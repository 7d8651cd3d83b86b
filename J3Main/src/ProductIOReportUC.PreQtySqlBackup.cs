/*
 * Builds a SQL fragment that LEFT JOINs a derived table b of opening stock quantities onto the
 * caller's product_m row alias p. Six SELECT branches are chained with UNION ALL: stock_begin,
 * stock_edit, purchase detail rows, stock moves counted at their destination, sale detail rows and
 * stock moves counted at their source. Each branch repeats the same optional joins and filters,
 * read from the window's combo boxes, the product finder and GVar settings. The outer GROUP BY
 * then nets all branches into one signed quantity per product and storehouse.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MjLib.DB;
using DevExpress.Xpf.Grid;
using MjLib;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Printing;

namespace J3Main {
    /// <summary>
    /// ProductIOReportUC.xaml에 대한 상호 작용 논리
    /// </summary>
    /// 상품내역서
    public partial class ProductIOReportUC {
        /// <summary>
        /// sWHERE is pasted after each non-move branch's WHERE conditions and before its GROUP BY,
        /// so it must be empty or start with a connector such as " AND". It may only use aliases
        /// that exist in those four branches (s, p, and pc/pc2/pc3 when they are joined). The dates
        /// are quoted into BETWEEN as given, and both ends are inclusive.
        /// </summary>
        private string GetPreQtySQL_BACKUP(string sWHERE, string sDateFrom, string sDateTo) {
            string sqlStr = string.Empty;
            // The opening "LEFT JOIN (" is closed only by the final statement. Each branch yields
            // pcode, scode and pre_qty columns in the same order so that UNION ALL can stack them.
            sqlStr += " LEFT JOIN ( SELECT a.pcode, a.scode, SUM(a.pre_qty) AS pre_qty FROM ( ";

            /// 전기이월
            sqlStr += " SELECT s.pcode, s.scode, SUM(s.qty) AS pre_qty FROM stock_begin AS s INNER JOIN product_m AS p ON (s.pcode = p.code) ";

            /// VAN 사용자 추가 SQL
            if (GVar.ConfigDB.AddonOfficesDirector) {
                // This join keeps only rows whose office is a sub-office of the logged-in user's
                // office. It is added to every branch except the two stock_move branches.
                sqlStr += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
            }

            /// 주력상품, 상품그룹 검색
            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0) {
                // This join is added under exactly the same condition as the pc filter, so the
                // filter never names an alias that is absent. The same holds for the pc2 and pc3
                // joins and their later filters.
                sqlStr += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            }

            // If the pc2 join is added without the matching "AND pc2.code" filter, products are
            // still restricted to those with a category2 row. The two are kept under the same
            // condition.
            if (cmbProductGroup1.SelectedIndex > 0) {
                sqlStr += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
            }

            if (cmbProductGroup2.SelectedIndex > 0) {
                sqlStr += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
            }

            // Opening stock is read for one month only. The dashes are removed from sDateFrom and
            // the first six digits are kept, so a yyyy-MM-dd value becomes the yyyyMM integer. A
            // value shorter than six digits makes Substring throw, and a non-numeric value makes
            // int.Parse throw.
            sqlStr += " WHERE s.yyyymm = " + int.Parse(sDateFrom.Replace("-", "").Substring(0, 6)).ToString();

            /// 사무소 검색
            if (cmbOffice.SelectedIndex > 0) {
                // SelectedIndex 0 is treated as "all", so a filter is added only for a later
                // entry. SelectedValue is inserted unquoted, which means it must be numeric.
                sqlStr += " AND s.ocode = " + cmbOffice.SelectedValue.ToString();
            }

            /// 상품그룹2 검색
            if (cmbProductGroup1.SelectedIndex > 0) {
                // The null-conditional operator turns a null SelectedValue into an empty string.
                // That would leave "pc2.code = " with no value.
                sqlStr += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
            }

            /// 상품그룹3 검색
            if (cmbProductGroup2.SelectedIndex > 0) {
                sqlStr += "  AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
            }

            // The caller's extra conditions are applied here, before grouping, so they filter rows
            // rather than totals.
            sqlStr += sWHERE;

            /// 수정분: 상품코드, 창고코드 기준으로 사용됨(20150605)
            sqlStr += " GROUP BY s.pcode, s.scode";

            // UNION ALL keeps duplicate rows. Two branches with the same pcode and scode therefore
            // both count toward the sum.
            sqlStr += " UNION ALL";


            /// 기초재고
            sqlStr += " SELECT s.pcode, s.scode, SUM(s.qty) AS pre_qty FROM stock_edit AS s INNER JOIN product_m AS p ON (s.pcode = p.code) ";

            /// VAN 사용자 추가 SQL
            if (GVar.ConfigDB.AddonOfficesDirector) {
                sqlStr += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
            }

            /// 주력상품, 상품그룹 검색
            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0) {
                sqlStr += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            }

            if (cmbProductGroup1.SelectedIndex > 0) {
                sqlStr += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
            }

            if (cmbProductGroup2.SelectedIndex > 0) {
                sqlStr += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
            }

            // Inventory edits inside the range are added with their stored sign. The range is
            // inclusive of both ends.
            sqlStr += " WHERE s.dealdate BETWEEN '" + sDateFrom + "' AND '" + sDateTo + "'";

            /// 사무소 검색
            if (cmbOffice.SelectedIndex > 0) {
                sqlStr += " AND s.ocode = " + cmbOffice.SelectedValue.ToString();
            }

            /// 상품그룹2 검색
            if (cmbProductGroup1.SelectedIndex > 0) {
                sqlStr += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
            }

            /// 상품그룹3 검색
            if (cmbProductGroup2.SelectedIndex > 0) {
                sqlStr += "  AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
            }

            sqlStr += sWHERE;

            /// 수정분: 상품코드, 창고코드 기준으로 사용됨(20150605)
            sqlStr += " GROUP BY s.pcode, s.scode";

            sqlStr += " UNION ALL";

            
            /// 구매입고
            sqlStr += " SELECT s.pcode, s.scode, SUM(s.qty) AS pre_qty FROM buy_m AS m ";
            // The date and office fields live on the header row (m), while quantity, product and
            // storehouse come from the detail row (s). Purchases are added as positive quantities.
            sqlStr += " INNER JOIN buy_d AS s ON (m.midx = s.midx) INNER JOIN product_m AS p ON (s.pcode = p.code) ";

            /// VAN 사용자 추가 SQL
            if (GVar.ConfigDB.AddonOfficesDirector) {
                // In this branch and the sale branch, the office link uses the header's ocode, not
                // the detail row's.
                sqlStr += " INNER JOIN office_x_office ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
            }

            /// 주력상품, 상품그룹 검색
            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0) {
                sqlStr += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            }

            if (cmbProductGroup1.SelectedIndex > 0) {
                sqlStr += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
            }

            if (cmbProductGroup2.SelectedIndex > 0) {
                sqlStr += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
            }

            sqlStr += " WHERE m.dealdate BETWEEN '" + sDateFrom + "' AND '" + sDateTo + "'";

            /// 사무소 검색
            if (cmbOffice.SelectedIndex > 0) {
                sqlStr += " AND m.ocode = " + cmbOffice.SelectedValue.ToString();
            }

            /// 상품그룹2 검색
            if (cmbProductGroup1.SelectedIndex > 0) {
                sqlStr += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
            }

            /// 상품그룹3 검색
            if (cmbProductGroup2.SelectedIndex > 0) {
                sqlStr += "  AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
            }

            sqlStr += sWHERE;

            /// 수정분: 상품코드, 창고코드 기준으로 사용됨(20150605)
            sqlStr += " GROUP BY s.pcode, s.scode";

            sqlStr += " UNION ALL";


            /// 재고이동
            sqlStr += " SELECT s.pcode, s.scode_i AS scode, SUM(s.qty) AS pre_qty FROM stock_move AS s INNER JOIN product_m AS p ON (s.pcode = p.code) ";

            /// 주력상품, 상품그룹 검색
            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0) {
                sqlStr += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            }

            if (cmbProductGroup1.SelectedIndex > 0) {
                sqlStr += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
            }

            if (cmbProductGroup2.SelectedIndex > 0) {
                sqlStr += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
            }
            
            // Moves in this branch are credited to the receiving storehouse (scode_i). They do not
            // use sWHERE and instead apply their own product, storehouse and stock-managed filters
            // below.
            sqlStr += " WHERE s.dealdate BETWEEN '" + sDateFrom + "' AND '" + sDateTo + "'";

            /// WMS 스킵이동 아닌 그룹재고만 표기함
            if (GVar.ConfigDB.AddonWms) {
                // The office and storehouse codes of each side are joined into strings and
                // compared. For example, office 1 with storehouse 2 on both sides gives "12" =
                // "12", so that move is left out.
                sqlStr += " AND CONCAT(s.ocode_o, s.scode_o) <> CONCAT(s.ocode_i, s.scode_i)";
            }

            /// 상품그룹2 검색
            if (cmbProductGroup1.SelectedIndex > 0) {
                sqlStr += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
            }

            /// 상품그룹3 검색
            if (cmbProductGroup2.SelectedIndex > 0) {
                sqlStr += "  AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
            }

            /// 사무소 검색
            if (cmbOffice.SelectedIndex > 0) {
                // The office filter is checked against the receiving office. The storehouse filter
                // that follows is checked against the receiving storehouse.
                sqlStr += " AND s.ocode_i = " + cmbOffice.SelectedValue.ToString();
            }

            /// 창고 검색
            if (cmbStoreHouses.SelectedIndex > 0) {
                sqlStr += " AND s.scode_i = " + cmbStoreHouses.SelectedValue.ToString();
            }

            // Only products flagged for stock management are counted in the move branches.
            sqlStr += " AND p.stock_mng_yn = true";     /// 재고관리유무 Y     
            // A non-empty Code must parse as an integer, or int.Parse throws. A positive code
            // filters by code alone and skips the name and category filters.
            if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0) {
                sqlStr += " AND s.pcode = " + this.fbProduct.Code;              /// 상품코드 검색
            } else {
                if (fbProduct.Text != string.Empty) {
                    // Backslashes are doubled and single quotes are doubled before quoting. No
                    // wildcards are added, so the name must match in full unless the text itself
                    // holds % or _.
                    sqlStr += " AND p.name LIKE '" + fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";      /// 상품명 검색
                }

                if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0) {
                    // The selected category value is used as a prefix match on pc.code2. For
                    // example, a value of 01 matches 01, 0101 and 0102.
                    sqlStr += " AND pc.code2 LIKE '" + this.cmbProductCategory.SelectedValue?.ToString() + "%'";  /// 상품분류명 검색
                }
            }

            ///// 수정분: 상품코드별 입고창고코드별만 표기
            sqlStr += " GROUP BY s.pcode, s.scode_i ";


            // The GROUP BY above uses scode_i, so each row's scode column is the receiving
            // storehouse.
            sqlStr += " UNION ALL";


            /// 판매출고
            sqlStr += " SELECT s.pcode, s.scode, SUM(s.qty)*-1 AS pre_qty FROM sale_m AS m ";
            // Sales use the same header/detail layout as purchases. SUM(...)*-1 makes them reduce
            // the opening quantity.
            sqlStr += " INNER JOIN sale_d AS s ON (m.midx = s.midx) INNER JOIN product_m AS p ON (s.pcode = p.code) ";

            /// VAN 사용자 추가 SQL
            if (GVar.ConfigDB.AddonOfficesDirector) {
                sqlStr += " INNER JOIN office_x_office ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
            }

            /// 주력상품, 상품그룹 검색
            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0) {
                sqlStr += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            }

            if (cmbProductGroup1.SelectedIndex > 0) {
                sqlStr += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
            }

            if (cmbProductGroup2.SelectedIndex > 0) {
                sqlStr += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
            }

            // Unlike the purchase branch, the group filters come before the office filter here.
            // Because all conditions are joined with AND, the order does not change the result.
            sqlStr += " WHERE m.dealdate BETWEEN '" + sDateFrom + "' AND '" + sDateTo + "'";

            /// 상품그룹2 검색
            if (cmbProductGroup1.SelectedIndex > 0) {
                sqlStr += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
            }

            /// 상품그룹3 검색
            if (cmbProductGroup2.SelectedIndex > 0) {
                sqlStr += "  AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
            }

            /// 사무소 검색
            if (cmbOffice.SelectedIndex > 0) {
                sqlStr += " AND m.ocode = " + cmbOffice.SelectedValue.ToString();
            }
            // sWHERE is appended after the office filter and before GROUP BY, as in the other
            // non-move branches.
            sqlStr += sWHERE;

            ///// 수정분: 상품코드, 창고코드 기준으로 사용됨(20150605)
            sqlStr += " GROUP BY s.pcode, s.scode";


            sqlStr += " UNION ALL";


            /// 재고이동출고
            sqlStr += " SELECT s.pcode, s.scode_o AS scode, SUM(s.qty)*-1 AS pre_qty FROM stock_move AS s INNER JOIN product_m AS p ON (s.pcode = p.code) ";

            /// 주력상품, 상품그룹 검색
            if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0) {
                sqlStr += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            }

            if (cmbProductGroup1.SelectedIndex > 0) {
                sqlStr += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
            }

            if (cmbProductGroup2.SelectedIndex > 0) {
                sqlStr += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
            }

            // This second stock_move branch reads the same rows as the incoming branch but debits
            // the sending storehouse (scode_o). A move between two storehouses therefore nets to
            // zero overall, while it shifts quantity from one storehouse to the other.
            sqlStr += " WHERE s.dealdate BETWEEN '" + sDateFrom + "' AND '" + sDateTo + "'";

            /// WMS 스킵이동 아닌 그룹재고만 표기함
            if (GVar.ConfigDB.AddonWms) {
                sqlStr += " AND CONCAT(s.ocode_o, s.scode_o) <> CONCAT(s.ocode_i, s.scode_i)";
            }

            /// 상품그룹2 검색
            if (cmbProductGroup1.SelectedIndex > 0) {
                sqlStr += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
            }

            /// 상품그룹3 검색
            if (cmbProductGroup2.SelectedIndex > 0) {
                sqlStr += "  AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
            }

            /// 사무소 검색
            if (cmbOffice.SelectedIndex > 0) {
                // Office and storehouse filters here check the sending side, which mirrors the
                // incoming branch.
                sqlStr += " AND s.ocode_o = " + cmbOffice.SelectedValue.ToString();
            }

            /// 창고 검색
            if (cmbStoreHouses.SelectedIndex > 0) {
                sqlStr += " AND s.scode_o = " + cmbStoreHouses.SelectedValue.ToString();
            }

            sqlStr += " AND p.stock_mng_yn = true";     /// 재고관리유무 Y     
            // These product filters repeat those of the incoming branch so that both sides of a
            // move are counted over the same products.
            if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0) {
                sqlStr += " AND s.pcode = " + this.fbProduct.Code;              /// 상품코드 검색
            } else {
                if (fbProduct.Text != string.Empty) {
                    sqlStr += " AND p.name LIKE '" + fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";      /// 상품명 검색
                }

                if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0) {
                    sqlStr += " AND pc.code2 LIKE '" + this.cmbProductCategory.SelectedValue?.ToString() + "%'";  /// 상품분류명 검색
                }
            }

            ///// 수정분: 상품코드별 출고창고코드별만 표기
            sqlStr += " GROUP BY s.pcode, s.scode_o ";
     
            // The outer GROUP BY adds all branch rows into one pre_qty per product and storehouse.
            // b is joined to p by product code only, so a product held in several storehouses
            // matches several b rows. Because this is a LEFT JOIN, a product with no rows gets a
            // NULL pre_qty rather than being dropped.
            sqlStr += " ) As a GROUP BY a.pcode, a.scode ) AS b on (p.code = b.pcode) ";

            // The text begins with " LEFT JOIN". The caller must place it after a FROM clause that
            // defines the alias p.
            return sqlStr;
        }

    }
}
