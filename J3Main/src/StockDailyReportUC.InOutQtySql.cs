/*
 * Builds a LEFT JOIN clause that attaches, to each product and storehouse row of an outer stock
 * query, the total quantity moved in and out over the selected date range. It reads the form's
 * filter controls directly and joins six UNION ALL branches: purchases, transfers in, positive
 * stock adjustments, sales, transfers out and negative stock adjustments. Each branch emits pcode,
 * scode, the optional rack columns and an in_qty/out_qty pair with the unused side set to zero. An
 * enclosing subquery then sums these per key. The caller passes shared filters as sWHERE and must
 * alias its own tables so that the closing ON clause can bind to them.
 */
using System;
using MjWpfForms;
using System.Printing;
using System.Windows;
using System.Windows.Controls;

using J3Main.Modules;
using MjWpfControls;
using J3Main.UserControls;
using System.Windows.Annotations.Storage;
using System.Windows.Media;
using MjLib.DB;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Printing;

namespace J3Main
{
	public partial class StockDailyReportUC : MdiChildCommon
	{
        /// <summary>
        /// Returns a text that starts with LEFT JOIN, not a WHERE clause, so the caller splices it
        /// in after its own FROM list. sWHERE is appended verbatim to the purchase, adjustment and
        /// sale branches. It has to carry their remaining filters and grouping, because those
        /// branches add no GROUP BY of their own. The two transfer branches build their filters and
        /// grouping inline instead, because their storehouse and rack columns carry _i/_o suffixes.
        /// </summary>
        private String GetInOutQtySQL(String sWHERE)
        {
            String sWhere = String.Empty;

            // The outer derived table re-groups the union by pcode and scode, plus rcode and
            // rccode under WMS. Every branch below must therefore emit exactly these columns in
            // the same order, followed by in_qty and out_qty.
            sWhere += " LEFT JOIN ( SELECT b.pcode, b.scode";
            // The WMS rack columns are added in the select lists, in every branch, in the inline
            // GROUP BY lists and in the final ON clause. Switching the flag affects all of these
            // places together, so a column added in one place but not the others breaks the UNION.
            if (GVar.ConfigDB.AddonWms)
            {
                sWhere += ", b.rcode";
                sWhere += ", b.rccode";
            }
            sWhere += ", SUM(b.in_qty) As in_qty, SUM(b.out_qty) AS out_qty FROM(";

            // 입고
            sWhere += " SELECT s.pcode, s.scode";
            if (GVar.ConfigDB.AddonWms)
            {
                sWhere += ", s.rcode";
                sWhere += ", s.rccode";
            }
            // Purchase lines count only as incoming: SUM(s.qty) goes to in_qty and out_qty is the
            // constant 0, so the later sum adds nothing to the outgoing side.
            sWhere += ", SUM(s.qty) AS in_qty, 0 AS out_qty FROM buy_m AS m ";
            sWhere += " INNER JOIN buy_d AS s ON (m.midx = s.midx) INNER JOIN product_m AS p ON (s.pcode = p.code AND p.stock_mng_yn = true) ";
            // The category table is joined only in the case where the pc.code2 filter can be added
            // further down (no product text, a category chosen). Otherwise the alias pc would not
            // exist.
            if (this.fbProduct.Text == String.Empty && this.cmbProductCategory.SelectedIndex > 0)
            {
                sWhere += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            }
            // product_d is joined only when a load place is selected, which is the same condition
            // under which the d.loadplace filter is appended.
            if (this.cmbLoadPlace.SelectedIndex > 0)
            {
                sWhere += " INNER JOIN product_d AS d ON (d.pcode = p.code) ";
            }
            // BETWEEN includes both ends. For example, Text1 2 and Text2 5 keep rows dated 2
            // through 5. The date texts are placed inside quotes exactly as the picker returns
            // them.
            sWhere += " WHERE m.dealdate BETWEEN '" + this.dtpDate.Text1 + "' AND '" + this.dtpDate.Text2 + "'";
            // 지점 없을 경우 전체
            if (this.fbOffices.Code != "" && this.fbOffices.Code != null)
            {
                // A null or empty office code adds no office filter. ResultMutiCode is appended
                // straight after the column with no operator, so it must carry its own comparison,
                // such as an IN list. The single Code is used only when no multi-selection exists.
                if (this.fbOffices.ResultMutiCode == "" || this.fbOffices.ResultMutiCode == null) sWhere += String.Format(" AND m.ocode = {0}", this.fbOffices.Code);
                else sWhere += String.Format(" AND m.ocode {0}", this.fbOffices.ResultMutiCode);
            }

            // sWHERE is appended right after the office filter, so this branch's grouping comes
            // from the caller and not from this method.
            sWhere += sWHERE;
            sWhere += " UNION ALL";

            // 이동 in
            sWhere += " SELECT s.pcode, s.scode_i AS scode";
            if (GVar.ConfigDB.AddonWms)
            {
                sWhere += ", s.rcode_i AS rcode";
                sWhere += ", s.rccode_i AS rccode";
            }
            sWhere += ", SUM(s.qty) AS in_qty, 0 AS out_qty FROM stock_move AS s INNER JOIN product_m AS p ON (s.pcode = p.code AND p.stock_mng_yn = true) ";
            if (this.fbProduct.Text == String.Empty && this.cmbProductCategory.SelectedIndex > 0)
            {
                sWhere += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            }
            if (this.cmbLoadPlace.SelectedIndex > 0)
            {
                sWhere += " INNER JOIN product_d AS d ON (d.pcode = p.code) ";
            }
            sWhere += " WHERE s.dealdate BETWEEN '" + this.dtpDate.Text1 + "' AND '" + this.dtpDate.Text2 + "'";
            // 지점 없을 경우 전체
            if (this.fbOffices.Code != "" && this.fbOffices.Code != null)
            {
                if (this.fbOffices.ResultMutiCode == "" || this.fbOffices.ResultMutiCode == null) sWhere += String.Format(" AND s.ocode_i = {0}", this.fbOffices.Code);
                else sWhere += String.Format(" AND s.ocode_i {0}", this.fbOffices.ResultMutiCode);
            }

            // The storehouse filter uses the destination column here. With AddonGoldentr, the
            // helper's text for the multi-select combo supplies the operator and list. Otherwise
            // only a single selection with index above 0 adds a filter, so index 0 means no
            // restriction.
            if (GVar.ConfigDB.AddonGoldentr) // 창고 다중
            {
                if (cmbStoreHouses_Multi.SelectedItems.Count > 0)
                {
                    sWhere += " AND s.scode_i " + FillComboBoxUtil.GetComboBoxEditString(cmbStoreHouses_Multi);
                }
            }
            else
            {   // 창고 단일
                if (this.cmbStoreHouses.SelectedIndex > 0)
                {
                    sWhere += " AND s.scode_i = " + this.cmbStoreHouses.SelectedValue.ToString();
                }
            }
            if (GVar.ConfigDB.AddonWms)
            {
                if (this.cmbRack.SelectedIndex > 0) sWhere += " AND s.rcode_i = " + this.cmbRack.SelectedValue.ToString();
                if (this.cmbRackCase.SelectedIndex > 0) sWhere += " AND s.rccode_i = " + this.cmbRackCase.SelectedValue.ToString();
            }

            if (this.fbProduct.Code == String.Empty && !this.chkViewNoPD && !this.chkViewAllProd)
            {
                sWhere += " AND p.stock_mng_yn = true";
            }

            // The colour is packed with BitConverter. On a little-endian machine, A becomes the
            // lowest byte and B the highest. For example, A 255 with R, G and B at 0 gives 255. A
            // colour whose four channels are all 0 gives 0 and adds no colour filter.
            if (BitConverter.ToInt32(new byte[] { this.pceColer_code.Color.A, this.pceColer_code.Color.R, this.pceColer_code.Color.G, this.pceColer_code.Color.B }, 0) != 0)
            {
                sWhere += " AND p.color_code = " + BitConverter.ToInt32(new byte[] { this.pceColer_code.Color.A, this.pceColer_code.Color.R, this.pceColer_code.Color.G, this.pceColer_code.Color.B }, 0).ToString();
            }

            if (cmbLoadPlace.SelectedIndex > 0)
            {
                // Single quotes in the load place are doubled before being placed inside the
                // quoted literal, so a value like a'b becomes a''b.
                sWhere += " AND d.loadplace = '" + cmbLoadPlace.SelectedValue.ToString().Replace("'", "''") + "'";
            }

            // A product code takes precedence over the name and category filters. The empty check
            // runs first, so int.Parse is never called on an empty code, but a non-numeric code
            // throws FormatException. A code of 0 or below falls through to the name and category
            // filters.
            if (this.fbProduct.Code != String.Empty && int.Parse(this.fbProduct.Code) > 0)
            {
                sWhere += " AND s.pcode = " + this.fbProduct.Code;
            }
            else
            {
                if (this.fbProduct.Text != String.Empty)
                {
                    sWhere += " AND p.name LIKE '%" + this.fbProduct.Text.Replace("'", "''") + "%'";
                }
                if (this.cmbProductCategory.SelectedIndex > 0)
                {
                    sWhere += " AND pc.code2 LIKE '%" + this.cmbProductCategory.SelectedValue?.ToString().Replace("'", "''") + "%'";
                }
            }

            if (this.cmbMaker.Text != String.Empty && this.cmbMaker.SelectedIndex > 0)
            {
                sWhere += " AND p.maker_code = " + this.cmbMaker.SelectedValue?.ToString();
            }

            if (GVar.ConfigDB.AddonJejoPro)
            {
                // 제품구분
                if (this.cmbProdType.SelectedValue != null && GMod.ConvertToInt(cmbProdType.SelectedValue) >= 0)
                    sWhere += string.Format(" AND p.prod_type = {0}", cmbProdType.SelectedValue);
            }

            // 구매처 있을 경우 전체
            if (this.fbCustomersBuy.Code != "" && this.fbCustomersBuy.Code != null)
            {
                if (this.fbCustomersBuy.ResultMutiCode == "" || this.fbCustomersBuy.ResultMutiCode == null) sWhere += String.Format(" AND p.cust_buy_code = {0}", this.fbCustomersBuy.Code);
                else sWhere += String.Format(" AND p.cust_buy_code {0}", this.fbCustomersBuy.ResultMutiCode);
            }

            // The transfer-in branch groups by its destination columns because it cannot reuse
            // sWHERE, whose grouping names scode.
            sWhere += " GROUP BY s.pcode, s.scode_i ";
            if (GVar.ConfigDB.AddonWms)
            {
                sWhere += ", s.rcode_i";
                sWhere += ", s.rccode_i";
            }
            sWhere += " UNION ALL";

            // 재고조정 in
            sWhere += " SELECT s.pcode, s.scode";
            if (GVar.ConfigDB.AddonWms)
            {
                sWhere += ", s.rcode";
                sWhere += ", s.rccode";
            }
            // Stock adjustments are split by sign. This branch takes only positive quantities (qty
            // > 0) as incoming, and a later branch takes the negative ones as outgoing.
            sWhere += ", SUM(s.qty) AS in_qty, 0 AS out_qty FROM stock_edit AS s INNER JOIN product_m AS p ON (s.pcode = p.code AND p.stock_mng_yn = true ) ";
            if (this.fbProduct.Text == String.Empty && this.cmbProductCategory.SelectedIndex > 0)
            {
                sWhere += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            }
            if (this.cmbLoadPlace.SelectedIndex > 0)
            {
                sWhere += " INNER JOIN product_d AS d ON (d.pcode = p.code) ";
            }
            sWhere += " WHERE s.dealdate BETWEEN '" + this.dtpDate.Text1 + "' AND '" + this.dtpDate.Text2 + "'";
            sWhere += " AND s.qty > 0 ";

            // 지점 없을 경우 전체
            if (this.fbOffices.Code != "" && this.fbOffices.Code != null)
            {
                if (this.fbOffices.ResultMutiCode == "" || this.fbOffices.ResultMutiCode == null) sWhere += String.Format(" AND s.ocode = {0}", this.fbOffices.Code);
                else sWhere += String.Format(" AND s.ocode {0}", this.fbOffices.ResultMutiCode);
            }

            sWhere += sWHERE;
            sWhere += " UNION ALL";

            // 판매
            sWhere += " SELECT s.pcode, s.scode";
            if (GVar.ConfigDB.AddonWms)
            {
                sWhere += ", s.rcode";
                sWhere += ", s.rccode";
            }
            // Sales count only as outgoing: SUM(s.qty) goes to out_qty and in_qty is 0.
            sWhere += ", 0 AS in_qty, SUM(s.qty) AS out_qty FROM sale_m AS m ";
            sWhere += " INNER JOIN sale_d AS s ON (m.midx = s.midx) INNER JOIN product_m AS p ON (s.pcode = p.code AND p.stock_mng_yn = true ) ";
            if (this.fbProduct.Text == String.Empty && this.cmbProductCategory.SelectedIndex > 0)
            {
                sWhere += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            }
            if (this.cmbLoadPlace.SelectedIndex > 0)
            {
                sWhere += " INNER JOIN product_d AS d ON (d.pcode = p.code) ";
            }
            sWhere += " WHERE m.dealdate BETWEEN '" + this.dtpDate.Text1 + "' AND '" + this.dtpDate.Text2 + "'";

            // 지점 없을 경우 전체
            if (this.fbOffices.Code != "" && this.fbOffices.Code != null)
            {
                if (this.fbOffices.ResultMutiCode == "" || this.fbOffices.ResultMutiCode == null) sWhere += String.Format(" AND m.ocode = {0}", this.fbOffices.Code);
                else sWhere += String.Format(" AND m.ocode {0}", this.fbOffices.ResultMutiCode);
            }

            sWhere += " AND s.slip_type <> " + 11.ToString(); // 이카운트 과판여부 조회 조건에서 제외
            sWhere += sWHERE;
            sWhere += " UNION ALL";

            // 이동 out
            sWhere += " SELECT s.pcode, s.scode_o AS scode";
            if (GVar.ConfigDB.AddonWms)
            {
                sWhere += ", s.rcode_i AS rcode";
                sWhere += ", s.rccode_i AS rccode";
            }
            sWhere += ", 0 AS in_qty, SUM(s.qty) AS out_qty FROM stock_move AS s INNER JOIN product_m AS p ON (s.pcode = p.code AND p.stock_mng_yn = true) ";
            if (this.fbProduct.Text == String.Empty && this.cmbProductCategory.SelectedIndex > 0)
            {
                sWhere += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            }
            if (this.cmbLoadPlace.SelectedIndex > 0)
            {
                sWhere += " INNER JOIN product_d AS d ON (d.pcode = p.code) ";
            }
            sWhere += " WHERE s.dealdate BETWEEN '" + this.dtpDate.Text1 + "' AND '" + this.dtpDate.Text2 + "'";
            // 지점 없을 경우 전체
            if (this.fbOffices.Code != "" && this.fbOffices.Code != null)
            {
                if (this.fbOffices.ResultMutiCode == "" || this.fbOffices.ResultMutiCode == null) sWhere += String.Format(" AND s.ocode_o = {0}", this.fbOffices.Code);
                else sWhere += String.Format(" AND s.ocode_o {0}", this.fbOffices.ResultMutiCode);
            }

            if (GVar.ConfigDB.AddonGoldentr) // 창고 다중
            {
                if (cmbStoreHouses_Multi.SelectedItems.Count > 0)
                {
                    sWhere += " AND s.scode_o " + FillComboBoxUtil.GetComboBoxEditString(cmbStoreHouses_Multi);
                }
            }
            else
            {   // 창고 단일
                if (this.cmbStoreHouses.SelectedIndex > 0)
                {
                    sWhere += " AND s.scode_o = " + this.cmbStoreHouses.SelectedValue.ToString();
                }
            }
            if (GVar.ConfigDB.AddonWms)
            {
                if (this.cmbRack.SelectedIndex > 0) sWhere += " AND s.rcode_o = " + this.cmbRack.SelectedValue.ToString();
                if (this.cmbRackCase.SelectedIndex > 0) sWhere += " AND s.rccode_o = " + this.cmbRackCase.SelectedValue.ToString();
            }

            if (this.fbProduct.Code == String.Empty && !this.chkViewNoPD && !this.chkViewAllProd)
            {
                sWhere += " AND p.stock_mng_yn = true";
            }

            if (BitConverter.ToInt32(new byte[] { this.pceColer_code.Color.A, this.pceColer_code.Color.R, this.pceColer_code.Color.G, this.pceColer_code.Color.B }, 0) != 0)
            {
                sWhere += " AND p.color_code = " + BitConverter.ToInt32(new byte[] { this.pceColer_code.Color.A, this.pceColer_code.Color.R, this.pceColer_code.Color.G, this.pceColer_code.Color.B }, 0).ToString();
            }

            if (cmbLoadPlace.SelectedIndex > 0)
            {
                sWhere += " AND d.loadplace = '" + cmbLoadPlace.SelectedValue.ToString().Replace("'", "''") + "'";
            }

            if (this.fbProduct.Code != String.Empty && int.Parse(this.fbProduct.Code) > 0)
            {
                sWhere += " AND s.pcode = " + this.fbProduct.Code;
            }
            else
            {
                if (this.fbProduct.Text != String.Empty)
                {
                    sWhere += " AND p.name LIKE '%" + this.fbProduct.Text.Replace("'", "''") + "%'";
                }
                if (this.cmbProductCategory.SelectedIndex > 0)
                {
                    sWhere += " AND pc.code2 LIKE '%" + this.cmbProductCategory.SelectedValue?.ToString().Replace("'", "''") + "%'";
                }
            }

            if (this.cmbMaker.Text != String.Empty && this.cmbMaker.SelectedIndex > 0)
            {
                sWhere += " AND p.maker_code = " + this.cmbMaker.SelectedValue?.ToString();
            }

            if (GVar.ConfigDB.AddonJejoPro)
            {
                // 제품구분
                if (this.cmbProdType.SelectedValue != null && GMod.ConvertToInt(cmbProdType.SelectedValue) >= 0)
                    sWhere += string.Format(" AND p.prod_type = {0}", cmbProdType.SelectedValue);
            }

            // 구매처 있을 경우 전체
            if (this.fbCustomersBuy.Code != "" && this.fbCustomersBuy.Code != null)
            {
                if (this.fbCustomersBuy.ResultMutiCode == "" || this.fbCustomersBuy.ResultMutiCode == null) sWhere += String.Format(" AND p.cust_buy_code = {0}", this.fbCustomersBuy.Code);
                else sWhere += String.Format(" AND p.cust_buy_code {0}", this.fbCustomersBuy.ResultMutiCode);
            }

            sWhere += " GROUP BY s.pcode, s.scode_o ";
            if (GVar.ConfigDB.AddonWms)
            {
                sWhere += ", s.rcode_o";
                sWhere += ", s.rccode_o";
            }
            sWhere += " UNION ALL";

            // 재고조정 out
            sWhere += " SELECT s.pcode, s.scode";
            if (GVar.ConfigDB.AddonWms)
            {
                sWhere += ", s.rcode";
                sWhere += ", s.rccode";
            }
            // Negative adjustments are multiplied by -1 so that out_qty stays positive. For
            // example, adjustments of -3 and -2 sum to -5 and are reported as an outgoing 5. A +4
            // adjustment on the same day goes to the positive branch as an incoming 4.
            sWhere += ", 0 AS in_qty, SUM(s.qty)*-1 AS out_qty FROM stock_edit AS s INNER JOIN product_m AS p ON (s.pcode = p.code AND p.stock_mng_yn = true ) ";
            if (this.fbProduct.Text == String.Empty && this.cmbProductCategory.SelectedIndex > 0)
            {
                sWhere += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
            }
            if (this.cmbLoadPlace.SelectedIndex > 0)
            {
                sWhere += " INNER JOIN product_d AS d ON (d.pcode = p.code) ";
            }
            sWhere += " WHERE s.dealdate BETWEEN '" + this.dtpDate.Text1 + "' AND '" + this.dtpDate.Text2 + "'";
            sWhere += " AND s.qty < 0 ";
            // 지점 없을 경우 전체
            if (this.fbOffices.Code != "" && this.fbOffices.Code != null)
            {
                if (this.fbOffices.ResultMutiCode == "" || this.fbOffices.ResultMutiCode == null) sWhere += String.Format(" AND s.ocode = {0}", this.fbOffices.Code);
                else sWhere += String.Format(" AND s.ocode {0}", this.fbOffices.ResultMutiCode);
            }

            sWhere += sWHERE;

            // Every branch's rows are summed per key. For example, a product at one storehouse
            // with purchases 10, transfers in 5 and sales 3 ends up as one row with in_qty 15 and
            // out_qty 3.
            sWhere += " ) As b GROUP BY b.pcode, b.scode ";
            if (GVar.ConfigDB.AddonWms)
            {
                sWhere += ", b.rcode";
                sWhere += ", b.rccode";
            }
            // The ON clause refers to p and sh, and under WMS also to wr and wrc, from the
            // caller's outer query, so those aliases must exist there. Because the join is a LEFT
            // JOIN, outer rows with no movement in the range are kept, and their bb columns are
            // null.
            sWhere += " ) AS bb ON (p.code = bb.pcode AND sh.code = bb.scode";
            if (GVar.ConfigDB.AddonWms)
            {
                sWhere += " AND wr.code = bb.rcode";
                sWhere += " AND wrc.code = bb.rccode";
            }
            sWhere += " )";

            return sWhere;
        }
    }
}
