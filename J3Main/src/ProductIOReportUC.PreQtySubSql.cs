/*
 * Builds a SQL fragment that opens with UNION ALL, so it can only be appended after another SELECT
 * with the same ten columns. It yields one carry-forward row per product and storehouse, tagged 6.
 * Six inner SELECTs each give pcode, scode and a pre_qty. Rows of stock_begin for the start month,
 * stock_edit, purchase lines and incoming moves add to it, while sales and outgoing moves are
 * negated. The outer query sums them per pcode and scode. Filters come from the form's combo boxes
 * and product boxes, read at call time, plus the caller's sWHERE text.
 */
#nullable disable
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using ICSharpCode.SharpZipLib.Zip;
using J3Main.UserControls;
using MjLib;
using MjLib.DB;
using MjWpfControls;
using MjWpfForms;
using Oracle.ManagedDataAccess.Client;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

#nullable disable
namespace J3Main;

/// <summary>
///     ProductIOReportUC.xaml에 대한 상호 작용 논리
/// </summary>
public partial class ProductIOReportUC : MdiChildCommon
{
	#region 메서드
	/// <summary>
	/// sWHERE is pasted after WHERE conditions, so it must begin with AND or be empty. It goes into
	/// branches 1, 2, 3 and 5 but not the two stock_move branches. sDateFrom and sDateTo are
	/// strings, and the yyyy-MM-dd specifier in string.Format has no effect on strings. They are
	/// therefore placed between quotes exactly as passed.
	/// </summary>
	private string GetPreQtySQL_Sub(string sWHERE, string sDateFrom, string sDateTo)
	{
		string sWhere = string.Empty;

		// The constant columns of the outer row must keep the column count and order of the SELECT
		// this fragment is unioned onto. These are the zero in and out quantities, the blank
		// price, remarks and alias, the fixed dealdate text and tag 6. Changing one side alone
		// breaks the UNION ALL.
		sWhere += " UNION ALL SELECT a.pcode, a.scode, 0 as in_qty, 0 as out_qty, SUM(a.pre_qty) AS pre_qty, '전기이월' as dealdate, 0 as price, '' as remarks, '' AS comp_alias, 6 as tag FROM ( ";

		#region 1. 공장 재고량 (Q'ty)
		sWhere += " SELECT s.pcode, s.scode, 0 as in_qty, 0 as out_qty, SUM(s.qty) AS pre_qty, '' as dealdate, 0 as price, '' as remarks, '' AS comp_alias, 0 as tag FROM stock_begin AS s INNER JOIN product_m AS p ON (s.pcode = p.code) ";
		// When AddonOfficesDirector is on, rows are limited to offices listed as sub_ocode under
		// the logged-in user's office in office_x_office. The same join is repeated in branches 2,
		// 3 and 5 but not in the stock_move branches.
		if (GVar.ConfigDB.AddonOfficesDirector)
		{
			sWhere += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
		}

		// A category join is added only when its filter is active. The alias it creates (pc, pc2
		// or pc3) is referenced later only under the same test, so the join and the condition must
		// be changed together.
		if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
		{
			sWhere += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
		}

		if (cmbProductGroup1.SelectedIndex > 0)
		{
			sWhere += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
		}

		if (cmbProductGroup2.SelectedIndex > 0)
		{
			sWhere += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
		}

		// Only the month of sDateFrom is used. For a value shaped 1234-56-78 the dashes go, the
		// first six digits 123456 stay, and they are emitted unquoted as a number. Fewer than six
		// characters left makes Substring throw, and non-digits make int.Parse throw.
		sWhere += " WHERE s.yyyymm = " + int.Parse(sDateFrom.Replace("-", "").Substring(0, 6));

		// SelectedIndex 0 counts as no selection for every combo box, so a filter applies only
		// from index 1 on. SelectedValue is concatenated without quotes.
		if (cmbOffice.SelectedIndex > 0)
		{
			sWhere += " AND s.ocode = " + cmbOffice.SelectedValue;
		}

		if (cmbProductGroup1.SelectedIndex > 0)
		{
			sWhere += " AND pc2.code = " + cmbProductGroup1.SelectedValue;
		}

		if (cmbProductGroup2.SelectedIndex > 0)
		{
			sWhere += "  AND pc3.code = " + cmbProductGroup2.SelectedValue;
		}

		sWhere += sWHERE;
		sWhere += " GROUP BY s.pcode, s.scode";

		#endregion
		#region 2. 창고 재고량 (Q'ty)
		// Branch 2 sums stock_edit quantities per product and storehouse. BETWEEN includes both
		// end dates of the range.
		sWhere += " UNION ALL";
		sWhere += " SELECT s.pcode, s.scode, 0 as in_qty, 0 as out_qty, SUM(s.qty) AS pre_qty, '' as dealdate, 0 as price, '' as remarks, '' AS comp_alias, 0 as tag FROM stock_edit AS s INNER JOIN product_m AS p ON (s.pcode = p.code) ";
		if (GVar.ConfigDB.AddonOfficesDirector)
		{
			sWhere += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
		}

		if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
		{
			sWhere += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
		}

		if (cmbProductGroup1.SelectedIndex > 0)
		{
			sWhere += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
		}

		if (cmbProductGroup2.SelectedIndex > 0)
		{
			sWhere += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
		}

		sWhere += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);

		if (cmbOffice.SelectedIndex > 0)
		{
			sWhere += " AND s.ocode = " + cmbOffice.SelectedValue;
		}

		if (cmbProductGroup1.SelectedIndex > 0)
		{
			sWhere += " AND pc2.code = " + cmbProductGroup1.SelectedValue;
		}

		if (cmbProductGroup2.SelectedIndex > 0)
		{
			sWhere += "  AND pc3.code = " + cmbProductGroup2.SelectedValue;
		}

		sWhere += sWHERE;
		sWhere += " GROUP BY s.pcode, s.scode";
		#endregion
		#region 3. 입고만 처리한 구매제품<입고> (Q'ty)
		sWhere += " UNION ALL";
		// Branch 3 sums buy_d line quantities joined to their buy_m header on midx. The header
		// supplies the office column used by the filters.
		sWhere += " SELECT s.pcode, s.scode, 0 as in_qty, 0 as out_qty, SUM(s.qty) AS pre_qty, '' as dealdate, 0 as price, '' as remarks, '' AS comp_alias, 0 as tag FROM buy_m AS m ";
		sWhere += " INNER JOIN buy_d AS s ON (m.midx = s.midx) INNER JOIN product_m AS p ON (s.pcode = p.code) ";
		if (GVar.ConfigDB.AddonOfficesDirector)
		{
			sWhere += " INNER JOIN office_x_office ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
		}

		if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
		{
			sWhere += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
		}

		if (cmbProductGroup1.SelectedIndex > 0)
		{
			sWhere += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
		}

		if (cmbProductGroup2.SelectedIndex > 0)
		{
			sWhere += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
		}

		sWhere += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);

		if (cmbOffice.SelectedIndex > 0)
		{
			sWhere += " AND m.ocode = " + cmbOffice.SelectedValue;
		}

		if (cmbProductGroup1.SelectedIndex > 0)
		{
			sWhere += " AND pc2.code = " + cmbProductGroup1.SelectedValue;
		}

		if (cmbProductGroup2.SelectedIndex > 0)
		{
			sWhere += "  AND pc3.code = " + cmbProductGroup2.SelectedValue;
		}

		sWhere += sWHERE;
		sWhere += " GROUP BY s.pcode, s.scode";

		#endregion
		#region 4. 입출고 처리한 구매제품<입고> (Q'ty) 
		sWhere += " UNION ALL";
		// Branches 4 and 6 read the same stock_move rows from both ends. Here the quantity is
		// credited to the receiving storehouse scode_i, renamed scode so the union columns line
		// up. Branch 6 debits the sending scode_o. Both apply product and customer filters inline
		// instead of appending sWHERE.
		sWhere += " SELECT s.pcode, s.scode_i AS scode, 0 as in_qty, 0 as out_qty, SUM(s.qty) AS pre_qty, '' as dealdate, 0 as price, '' as remarks, '' AS comp_alias, 0 as tag FROM stock_move AS s INNER JOIN product_m AS p ON (s.pcode = p.code) ";

		if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
		{
			sWhere += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
		}

		if (cmbProductGroup1.SelectedIndex > 0)
		{
			sWhere += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
		}

		if (cmbProductGroup2.SelectedIndex > 0)
		{
			sWhere += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
		}

		sWhere += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);

		if (GVar.ConfigDB.AddonWms)
		{
			// With AddonWms, a move counts only when the concatenated sending office and
			// storehouse differ from the receiving pair. A move within one location therefore
			// neither adds here nor subtracts in branch 6.
			sWhere += " AND CONCAT(s.ocode_o, s.scode_o) <> CONCAT(s.ocode_i, s.scode_i)"; // 입출고 ( 출고 <> 입고 )
		}

		if (cmbProductGroup1.SelectedIndex > 0)
		{
			sWhere += " AND pc2.code = " + cmbProductGroup1.SelectedValue;
		}

		if (cmbProductGroup2.SelectedIndex > 0)
		{
			sWhere += "  AND pc3.code = " + cmbProductGroup2.SelectedValue;
		}

		if (cmbOffice.SelectedIndex > 0)
		{
			sWhere += " AND s.ocode_i = " + cmbOffice.SelectedValue;
		}

		if (cmbStoreHouses.SelectedIndex > 0)
		{
			sWhere += " AND s.scode_i = " + cmbStoreHouses.SelectedValue;
		}

		// Only products flagged stock_mng_yn take part in the move branches.
		sWhere += " AND p.stock_mng_yn = true";

		// A product code above zero selects exactly that pcode. Otherwise the typed name is
		// compared with LIKE after doubling single quotes, with no % added, so it must match the
		// whole name unless the text holds its own wildcards. The category test is a prefix match:
		// a selected value 01 keeps codes 01, 0101 and 0199.
		if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
		{
			sWhere += " AND s.pcode = " + fbProduct.Code;
		}
		else
		{
			if (fbProduct.Text != string.Empty)
			{
				sWhere += " AND p.name LIKE '" + fbProduct.Text.Replace("'", "''") + "'";
			}

			if (cmbProductCategory.SelectedIndex > 0)
			{
				sWhere += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue + "%'";
			}
		}

		// A code in fbCustomersBuy restricts rows by m.ccode; a null or empty code skips the
		// filter.
		if (fbCustomersBuy.Code != "" && fbCustomersBuy.Code != null)
		{
			sWhere += " AND m.ccode = " + fbCustomersBuy.Code;
		}

		sWhere += " GROUP BY s.pcode, s.scode_i ";
		#endregion
		#region 5. 판매제품<출고> (Q'ty)
		sWhere += " UNION ALL";
		// Branch 5 multiplies the summed sale_d quantity by -1, so sales lower the balance. For
		// example, 5 bought and 3 sold in range sum to 5 + (-3) = 2 in the outer query.
		sWhere += " SELECT s.pcode, s.scode, 0 as in_qty, 0 as out_qty, SUM(s.qty)*-1 AS pre_qty, '' as dealdate, 0 as price, '' as remarks, '' AS comp_alias, 0 as tag FROM sale_m AS m ";
		sWhere += " INNER JOIN sale_d AS s ON (m.midx = s.midx) INNER JOIN product_m AS p ON (s.pcode = p.code) ";
		if (GVar.ConfigDB.AddonOfficesDirector)
		{
			sWhere += " INNER JOIN office_x_office ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";
		}

		if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
		{
			sWhere += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
		}

		if (cmbProductGroup1.SelectedIndex > 0)
		{
			sWhere += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
		}

		if (cmbProductGroup2.SelectedIndex > 0)
		{
			sWhere += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
		}

		sWhere += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);

		if (cmbProductGroup1.SelectedIndex > 0)
		{
			sWhere += " AND pc2.code = " + cmbProductGroup1.SelectedValue;
		}

		if (cmbProductGroup2.SelectedIndex > 0)
		{
			sWhere += "  AND pc3.code = " + cmbProductGroup2.SelectedValue;
		}

		if (cmbOffice.SelectedIndex > 0)
		{
			sWhere += " AND m.ocode = " + cmbOffice.SelectedValue;
		}

		sWhere += sWHERE;
		sWhere += " GROUP BY s.pcode, s.scode";
		#endregion
		#region 6. 입출고 처리한 나머지제품<출고> (Q'ty)
		sWhere += " UNION ALL";
		sWhere += " SELECT s.pcode, s.scode_o AS scode, 0 as in_qty, 0 as out_qty, SUM(s.qty)*-1 AS pre_qty, '' as dealdate, 0 as price, '' as remarks, '' AS comp_alias, 0 as tag FROM stock_move AS s INNER JOIN product_m AS p ON (s.pcode = p.code) ";

		if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
		{
			sWhere += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
		}

		if (cmbProductGroup1.SelectedIndex > 0)
		{
			sWhere += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
		}

		if (cmbProductGroup2.SelectedIndex > 0)
		{
			sWhere += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
		}

		sWhere += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sDateFrom, sDateTo);

		if (GVar.ConfigDB.AddonWms)
		{
			sWhere += " AND CONCAT(s.ocode_o, s.scode_o) <> CONCAT(s.ocode_i, s.scode_i)"; // 입출고 ( 출고 <> 입고 )
		}

		if (cmbProductGroup1.SelectedIndex > 0)
		{
			sWhere += " AND pc2.code = " + cmbProductGroup1.SelectedValue;
		}

		if (cmbProductGroup2.SelectedIndex > 0)
		{
			sWhere += "  AND pc3.code = " + cmbProductGroup2.SelectedValue;
		}

		if (cmbOffice.SelectedIndex > 0)
		{
			sWhere += " AND s.ocode_o = " + cmbOffice.SelectedValue;
		}

		if (cmbStoreHouses.SelectedIndex > 0)
		{
			sWhere += " AND s.scode_o = " + cmbStoreHouses.SelectedValue;
		}

		if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
		{
			sWhere += " AND s.pcode = " + fbProduct.Code;
		}
		else
		{
			if (fbProduct.Text != string.Empty)
			{
				sWhere += " AND p.name LIKE '" + fbProduct.Text.Replace("'", "''") + "'";
			}

			if (cmbProductCategory.SelectedIndex > 0)
			{
				sWhere += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue + "%'";
			}
		}

		if (fbCustomersBuy.Code != "" && fbCustomersBuy.Code != null)
		{
			sWhere += " AND m.ccode = " + fbCustomersBuy.Code;
		}

		sWhere += " GROUP BY s.pcode, s.scode_o ";
		#endregion

		// The outer GROUP BY folds all six branches into one row per pcode and scode. A product
		// that has rows in several branches therefore yields a single summed pre_qty.
		sWhere += " ) As a GROUP BY a.pcode, a.scode";

		return sWhere;
	}
	#endregion
}
