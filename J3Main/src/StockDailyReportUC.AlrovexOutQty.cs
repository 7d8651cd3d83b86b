/*
 * Builds and runs one report query that gives, for each product, warehouse and office code, the
 * quantities sold in the chosen date range, split by the customer's stock group, plus rounded
 * averages over a recent window. Quantities come from two kinds of sale lines: ordinary lines of
 * non-set products and the component rows of set products. Each kind is queried once per stock
 * group, and the results are stacked with UNION ALL. The period half and the average half each
 * fill only their own columns and put zeros in the rest, and a final GROUP BY sums them into one
 * row per key. Every filter is read from the control's current UI state and from the SQL fragments
 * the caller passes in.
 */
using System;
using System.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using MjLib.DB;

using J3Main.Modules;
using DevExpress.Xpf.Grid;
using DevExpress.XtraEditors;
using System.Windows.Media.Animation;
using System.Speech.Synthesis;
using MjLib;

namespace J3Main
{
	public partial class StockDailyReportUC : MdiChildCommon
	{
		/// <summary>
		/// sWHERE is the caller's tail for the plain-line branches. It must contain a GROUP BY
		/// clause and end with its column list, because the stock group test is spliced in before
		/// GROUP BY and ", m.ocode" is appended right after the text. sAddTable is a join fragment
		/// whose {0} receives "scode". When it is non-empty it must define the alias pd, since the
		/// office filters then compare against pd.ocode. The result has the columns pcode, scode,
		/// ocode, out_qty_A/B/C, aver_qty_A/B and total_out_qty.
		/// </summary>
		private DataTable GetOutQtySQL_Datatable_Alrovex(string sWHERE, string sAddTable)
		{
			string sSQL = string.Empty;
			// This is the outermost level. The first half supplies out_qty_A/B/C with zero
			// averages, and the second half supplies aver_qty_A/B and total_out_qty with zero
			// period quantities. Summing per pcode, scode and ocode merges them into one row, and
			// a key found in only one half keeps zeros in the other half's columns.
			sSQL = "SELECT o.pcode, o.scode, o.ocode, SUM(o.out_qty_A) AS out_qty_A, SUM(o.out_qty_B) AS out_qty_B, SUM(o.out_qty_C) AS out_qty_C, SUM(o.aver_qty_A) AS aver_qty_A, SUM(o.aver_qty_B) AS aver_qty_B, SUM(o.total_out_qty) AS total_out_qty";
			sSQL += " FROM(";
			// First half, period quantities. Its six inner branches each fill exactly one of
			// out_qty_A, B or C, according to c.stockgroup 0, 1 or 2, and this level sums them per
			// key with the average columns held at zero.
			sSQL += " SELECT o.pcode, o.scode, o.ocode, SUM(o.out_qty_A) AS out_qty_A, SUM(o.out_qty_B) AS out_qty_B, SUM(o.out_qty_C) AS out_qty_C, 0 AS aver_qty_A, 0 AS aver_qty_B, 0 AS total_out_qty";
			sSQL += " FROM(";
			// Branch 1 counts ordinary sale lines of non-set products (p.set_yn = 0) sold to stock
			// group 0 customers, summed into out_qty_A.
			sSQL += " SELECT s.pcode, s.scode";
			sSQL += " , m.ocode";     //지점코드 추가
			sSQL += ", SUM(s.qty) AS out_qty_A, 0 AS out_qty_B, 0 AS out_qty_C FROM sale_m AS m ";
			sSQL += " INNER JOIN sale_d AS s ON (m.midx = s.midx) INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0) ";
			sSQL += " INNER JOIN customers AS c ON m.ccode = c.code";
			// The category join is added only when no product text is typed and a category past
			// the first entry is picked. The join alone drops products whose category code has no
			// product_category row. Any further condition on pc in this branch can only come from
			// sWHERE, since none is added here.
			if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
			{
				sSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
			}

			// With the office director add-on, only sales whose office is listed in
			// office_x_office as a sub office of the logged-in user's office are kept.
			if (GVar.ConfigDB.AddonOfficesDirector)
				sSQL += " INNER JOIN office_x_office as ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";

			// The caller's join fragment receives "scode" for {0}; an empty sAddTable adds
			// nothing.
			sSQL += string.Format(sAddTable, "scode");
			// The period comes from the two dates of dtpDate, and BETWEEN includes both ends.
			sSQL += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", this.dtpDate.Text1, this.dtpDate.Text2);

			// This office filter repeats in every branch. A single picked code becomes an
			// equality. A multi-selection string in ResultMutiCode is appended straight after
			// m.ocode, so it must carry its own operator.
			if (this.fbOffices.Code != "" && this.fbOffices.Code != null)
			{
				if (this.fbOffices.ResultMutiCode == "" || this.fbOffices.ResultMutiCode == null)
				{
					sSQL += string.Format(" AND m.ocode = {0}", this.fbOffices.Code);

					if (!string.IsNullOrEmpty(sAddTable))
					{
						// Requires the fragment's pd rows to share the sale's office; this is
						// added only when a fragment was given.
						sSQL += string.Format(" AND m.ocode = pd.ocode", new object[0]);
					}
				}
				else
				{
					sSQL += string.Format(" AND m.ocode {0}", this.fbOffices.ResultMutiCode);

					if (!string.IsNullOrEmpty(sAddTable))
					{
						sSQL += string.Format(" AND m.ocode = pd.ocode", new object[0]);
					}
				}
			}

			// Lines with slip type 11 are excluded in every branch, in both the period half and
			// the average half.
			sSQL += " AND s.slip_type <> " + 11;

			// Injects this branch's stock group test ahead of sWHERE's GROUP BY, then appends the
			// office code to the group list so each office stays its own row. Example: a tail "
			// AND x GROUP BY s.pcode, s.scode" becomes " AND x AND c.stockgroup = 0 GROUP BY
			// s.pcode, s.scode , m.ocode".
			sSQL += sWHERE.Replace("GROUP BY", " AND c.stockgroup = 0 GROUP BY");
			sSQL += " , m.ocode";  //지점코드 추가
			sSQL += " UNION ALL";
			// Branch 2 counts components of set products for stock group 0. Each sale_d line is
			// matched to its sale_d_set rows by midx and seq. The component's pcode and qty are
			// counted, while the warehouse is taken from the parent sale line.
			sSQL += " SELECT t.pcode, d.scode AS scode";
			sSQL += ", m.ocode";     //지점코드 추가
			sSQL += ", SUM(t.qty) AS out_qty_A, 0 AS out_qty_B, 0 AS out_qty_C ";

			// The FROM opens one parenthesis for each joined table that later closes with ")".
			// There are three for sale_d, sale_d_set and product_m, plus a fourth only when the
			// product_category join below is added. The two category conditions must stay
			// identical or the nesting no longer balances.
			if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
			{
				sSQL += " FROM ((((sale_m AS m";
			}
			else
			{
				sSQL += " FROM (((sale_m AS m";
			}
			sSQL += " INNER JOIN sale_d AS d ON (m.midx = d.midx))";
			sSQL += " INNER JOIN sale_d_set AS t ON ( d.midx = t.midx AND d.seq = t.seq))";
			sSQL += " INNER JOIN product_m AS p ON ( t.pcode = p.code)) ";
			sSQL += " INNER JOIN customers AS c ON m.ccode = c.code";
			if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
			{
				sSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
			}
			if (GVar.ConfigDB.AddonOfficesDirector)
				sSQL += " INNER JOIN office_x_office as ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";

			// This branch has no alias s, so any s.scode in the fragment is rewritten to d.scode
			// before use.
			sSQL += string.Format(sAddTable, "scode").Replace("s.scode", "d.scode");
			sSQL += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", this.dtpDate.Text1, this.dtpDate.Text2);
			if (this.fbOffices.Code != "" && this.fbOffices.Code != null)
			{
				if (this.fbOffices.ResultMutiCode == "" || this.fbOffices.ResultMutiCode == null)
				{
					sSQL += string.Format(" AND m.ocode = {0}", this.fbOffices.Code);

					if (!string.IsNullOrEmpty(sAddTable))
					{
						sSQL += string.Format(" AND m.ocode = pd.ocode", new object[0]);
					}
				}
				else
				{
					sSQL += string.Format(" AND m.ocode {0}", this.fbOffices.ResultMutiCode);

					if (!string.IsNullOrEmpty(sAddTable))
					{
						sSQL += string.Format(" AND m.ocode = pd.ocode", new object[0]);
					}
				}
			}

			//창고별 타입 하나에서만 다중선택 되도록
			if (GVar.ConfigDB.AddonGoldentr)
			{
				// Set branches apply their own warehouse, rack and product filters, since sWHERE
				// is not appended here. With the multi-warehouse add-on, GetComboBoxEditString
				// turns the selected items into text placed after d.scode. Otherwise only a single
				// pick past index 0 filters, so index 0 adds no warehouse condition.
				if (cmbStoreHouses_Multi.SelectedItems.Count > 0)
				{
					sSQL += " AND d.scode " + FillComboBoxUtil.GetComboBoxEditString(this.cmbStoreHouses_Multi, false);
				}
			}
			else if (this.cmbStoreHouses.SelectedIndex > 0)
			{
				sSQL += " AND d.scode = " + this.cmbStoreHouses.SelectedValue.ToString();
			}

			if (GVar.ConfigDB.AddonWms)
			{
				if (this.cmbRack.SelectedIndex > 0)
				{
					// The rack and rack case filters apply only with the WMS add-on, and again
					// index 0 adds nothing.
					sSQL += " AND d.rcode = " + this.cmbRack.SelectedValue.ToString();
				}
				if (this.cmbRackCase.SelectedIndex > 0)
				{
					sSQL += " AND d.rccode = " + this.cmbRackCase.SelectedValue.ToString();
				}
			}

			// Product filter. A multi-selection in ResultMutiCode wins and is appended after
			// t.pcode. Otherwise a positive numeric Code gives an exact match. int.Parse throws if
			// Code is non-empty but not an integer, and a Code of 0 or below falls through to the
			// name search.
			if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)
			{
				if (!(this.fbProduct.Code == string.Empty) && int.Parse(this.fbProduct.Code) > 0)
				{
					sSQL = sSQL + " AND t.pcode = " + this.fbProduct.Code;
				}
				else if (!(this.fbProduct.Text == string.Empty))
				{
					// The name search keeps the child_pcode rows of product_set whose product name
					// contains the typed text. Single quotes are doubled so the text stays inside
					// the LIKE literal. The subquery is left open so the stock and color
					// conditions below land inside it.
					sSQL = sSQL + " AND t.pcode IN ( SELECT child_pcode FROM product_set AS pset INNER JOIN product_m AS pm ON (pset.child_pcode = pm.code) WHERE pm.name LIKE '%" + this.fbProduct.Text.Replace("'", "''");
					sSQL += "%'";
					//물류는 버리는 재고를 제외해야 함.
					if (this.fbProduct.Code == string.Empty && !chkViewNoPD)
					{
						// While Code is empty, only stock-managed components are kept unless
						// chkViewNoPD is set.
						sSQL += " AND pm.stock_mng_yn = true";
					}

					//제품색상
					byte[] bColroBytes = new byte[4];
					// The picked color is packed as the bytes A, R, G, B and read back as one
					// integer. BitConverter follows the machine's byte order, so on a
					// little-endian machine A=1, R=2, G=3, B=4 gives 0x04030201 = 67305985.
					bColroBytes[0] = this.pceColer_code.Color.A;
					bColroBytes[1] = this.pceColer_code.Color.R;
					bColroBytes[2] = this.pceColer_code.Color.G;
					bColroBytes[3] = this.pceColer_code.Color.B;
					// A packed value of 0, meaning all four channels are zero, adds no color
					// condition. Any other value must equal pm.color_code.
					if (BitConverter.ToInt32(bColroBytes, 0) != 0)
					{
						sSQL += " AND pm.color_code = " + BitConverter.ToInt32(new byte[4]
						{
							this.pceColer_code.Color.A,
							this.pceColer_code.Color.R,
							this.pceColer_code.Color.G,
							this.pceColer_code.Color.B
						}, 0);
					}

					// Closes the IN subquery opened by the name search.
					sSQL += ")";
				}
			}
			else
			{
				sSQL += string.Format(" AND t.pcode  {0}", this.fbProduct.ResultMutiCode);
			}

			// The set branch writes its own slip, stock group and grouping clauses. It groups by
			// component code, parent warehouse and office so its columns line up with the plain
			// branch.
			sSQL += " AND d.slip_type <> " + 11;
			sSQL += " AND c.stockgroup = 0";
			sSQL += " GROUP BY t.pcode, d.scode ";
			sSQL += " , m.ocode";  //지점코드 추가
			sSQL += " UNION ALL";
			// Branches 3 and 4 repeat branches 1 and 2 for stock group 1, filling out_qty_B.
			sSQL += " SELECT s.pcode, s.scode";
			sSQL += " , m.ocode";     //지점코드 추가
			sSQL += ", 0 AS out_qty_A, SUM(s.qty) AS out_qty_B, 0 AS out_qty_C FROM sale_m AS m ";
			sSQL += " INNER JOIN sale_d AS s ON (m.midx = s.midx) INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0) ";
			sSQL += " INNER JOIN customers AS c ON m.ccode = c.code";
			if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
			{
				sSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
			}
			if (GVar.ConfigDB.AddonOfficesDirector)
				sSQL += " INNER JOIN office_x_office as ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";

			sSQL += string.Format(sAddTable, "scode");
			sSQL += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", this.dtpDate.Text1, this.dtpDate.Text2);


			if (this.fbOffices.Code != "" && this.fbOffices.Code != null)
			{
				if (this.fbOffices.ResultMutiCode == "" || this.fbOffices.ResultMutiCode == null)
				{
					sSQL += string.Format(" AND m.ocode = {0}", this.fbOffices.Code);

					if (!string.IsNullOrEmpty(sAddTable))
					{
						sSQL += string.Format(" AND m.ocode = pd.ocode", new object[0]);
					}
				}
				else
				{
					sSQL += string.Format(" AND m.ocode {0}", this.fbOffices.ResultMutiCode);

					if (!string.IsNullOrEmpty(sAddTable))
					{
						sSQL += string.Format(" AND m.ocode = pd.ocode", new object[0]);
					}
				}
			}

			sSQL += " AND s.slip_type <> " + 11;

			// Stock group 1 is spliced in here, so these rows land in out_qty_B.
			sSQL += sWHERE.Replace("GROUP BY", " AND c.stockgroup = 1 GROUP BY");
			sSQL += " , m.ocode";  //지점코드 추가
			sSQL += " UNION ALL";
			// Set components for stock group 1 are built exactly like branch 2, including the
			// parenthesis count, which must track the category condition.
			sSQL += " SELECT t.pcode, d.scode AS scode";
			sSQL += ", m.ocode";     //지점코드 추가
			sSQL += ", 0 AS out_qty_A, SUM(t.qty) AS out_qty_B, 0 AS out_qty_C";

			if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
			{
				sSQL += " FROM ((((sale_m AS m";
			}
			else
			{
				sSQL += " FROM (((sale_m AS m";
			}
			sSQL += " INNER JOIN sale_d AS d ON (m.midx = d.midx))";
			sSQL += " INNER JOIN sale_d_set AS t ON ( d.midx = t.midx AND d.seq = t.seq))";
			sSQL += " INNER JOIN product_m AS p ON ( t.pcode = p.code)) ";
			sSQL += " INNER JOIN customers AS c ON m.ccode = c.code";
			if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
			{
				sSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
			}
			if (GVar.ConfigDB.AddonOfficesDirector)
				sSQL += " INNER JOIN office_x_office as ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";

			// The s.scode to d.scode rewrite is needed again, for the same missing alias.
			sSQL += string.Format(sAddTable, "scode").Replace("s.scode", "d.scode");
			sSQL += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", this.dtpDate.Text1, this.dtpDate.Text2);
			if (this.fbOffices.Code != "" && this.fbOffices.Code != null)
			{
				if (this.fbOffices.ResultMutiCode == "" || this.fbOffices.ResultMutiCode == null)
				{
					sSQL += string.Format(" AND m.ocode = {0}", this.fbOffices.Code);

					if (!string.IsNullOrEmpty(sAddTable))
					{
						sSQL += string.Format(" AND m.ocode = pd.ocode", new object[0]);
					}
				}
				else
				{
					sSQL += string.Format(" AND m.ocode {0}", this.fbOffices.ResultMutiCode);

					if (!string.IsNullOrEmpty(sAddTable))
					{
						sSQL += string.Format(" AND m.ocode = pd.ocode", new object[0]);
					}
				}
			}

			//창고별 타입 하나에서만 다중선택 되도록
			if (GVar.ConfigDB.AddonGoldentr)
			{
				if (cmbStoreHouses_Multi.SelectedItems.Count > 0)
				{
					sSQL += " AND d.scode " + FillComboBoxUtil.GetComboBoxEditString(this.cmbStoreHouses_Multi, false);
				}
			}
			else if (this.cmbStoreHouses.SelectedIndex > 0)
			{
				sSQL += " AND d.scode = " + this.cmbStoreHouses.SelectedValue.ToString();
			}
			if (GVar.ConfigDB.AddonWms)
			{
				if (this.cmbRack.SelectedIndex > 0)
				{
					sSQL += " AND d.rcode = " + this.cmbRack.SelectedValue.ToString();
				}
				if (this.cmbRackCase.SelectedIndex > 0)
				{
					sSQL += " AND d.rccode = " + this.cmbRackCase.SelectedValue.ToString();
				}
			}

			if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)
			{
				if (!(this.fbProduct.Code == string.Empty) && int.Parse(this.fbProduct.Code) > 0)
				{
					sSQL = sSQL + " AND t.pcode = " + this.fbProduct.Code;
				}
				else if (!(this.fbProduct.Text == string.Empty))
				{
					sSQL = sSQL + " AND t.pcode IN ( SELECT child_pcode FROM product_set AS pset INNER JOIN product_m AS pm ON (pset.child_pcode = pm.code) WHERE pm.name LIKE '%" + this.fbProduct.Text.Replace("'", "''");
					sSQL += "%'";
					//물류는 버리는 재고를 제외해야 함.
					if (this.fbProduct.Code == string.Empty && !chkViewNoPD)
					{
						sSQL += " AND pm.stock_mng_yn = true";
					}

					//제품색상
					byte[] bColroBytes = new byte[4];
					bColroBytes[0] = this.pceColer_code.Color.A;
					bColroBytes[1] = this.pceColer_code.Color.R;
					bColroBytes[2] = this.pceColer_code.Color.G;
					bColroBytes[3] = this.pceColer_code.Color.B;
					if (BitConverter.ToInt32(bColroBytes, 0) != 0)
					{
						sSQL += " AND pm.color_code = " + BitConverter.ToInt32(new byte[4]
						{
							this.pceColer_code.Color.A,
							this.pceColer_code.Color.R,
							this.pceColer_code.Color.G,
							this.pceColer_code.Color.B
						}, 0);
					}

					sSQL += ")";
				}
			}
			else
			{
				sSQL += string.Format(" AND t.pcode  {0}", this.fbProduct.ResultMutiCode);
			}

			sSQL += " AND d.slip_type <> " + 11;
			// The stock group is written directly here, whereas the plain branch gets it spliced
			// into sWHERE.
			sSQL += " AND c.stockgroup = 1";
			sSQL += " GROUP BY t.pcode, d.scode ";
			sSQL += " , m.ocode";  //지점코드 추가
			sSQL += " UNION ALL";
			// Branches 5 and 6 cover stock group 2 and fill out_qty_C. The average half below has
			// no branch for this group.
			sSQL += " SELECT s.pcode, s.scode";
			sSQL += " , m.ocode";       //지점코드 추가
			sSQL += ", 0 AS out_qty_A, 0 AS out_qty_B, SUM(s.qty) AS out_qty_C FROM sale_m AS m ";
			sSQL += " INNER JOIN sale_d AS s ON (m.midx = s.midx) INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0) ";
			sSQL += " INNER JOIN customers AS c ON m.ccode = c.code";
			if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
			{
				sSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
			}
			if (GVar.ConfigDB.AddonOfficesDirector)
				sSQL += " INNER JOIN office_x_office as ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";

			sSQL += string.Format(sAddTable, "scode");
			sSQL += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", this.dtpDate.Text1, this.dtpDate.Text2);


			if (this.fbOffices.Code != "" && this.fbOffices.Code != null)
			{
				if (this.fbOffices.ResultMutiCode == "" || this.fbOffices.ResultMutiCode == null)
				{
					sSQL += string.Format(" AND m.ocode = {0}", this.fbOffices.Code);

					if (!string.IsNullOrEmpty(sAddTable))
					{
						sSQL += string.Format(" AND m.ocode = pd.ocode", new object[0]);
					}
				}
				else
				{
					sSQL += string.Format(" AND m.ocode {0}", this.fbOffices.ResultMutiCode);

					if (!string.IsNullOrEmpty(sAddTable))
					{
						sSQL += string.Format(" AND m.ocode = pd.ocode", new object[0]);
					}
				}
			}

			sSQL += " AND s.slip_type <> " + 11;

			// Stock group 2 is spliced in here, feeding out_qty_C.
			sSQL += sWHERE.Replace("GROUP BY", " AND c.stockgroup = 2 GROUP BY");
			sSQL += " , m.ocode";  //지점코드 추가
			sSQL += " UNION ALL";
			// This last period branch counts set components for stock group 2, with the same
			// filters as the other set branches.
			sSQL += " SELECT t.pcode, d.scode AS scode";
			sSQL += ", m.ocode";     //지점코드 추가
			sSQL += ", 0 AS out_qty_A, 0 AS out_qty_B, SUM(t.qty) AS out_qty_C";

			if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
			{
				sSQL += " FROM ((((sale_m AS m";
			}
			else
			{
				sSQL += " FROM (((sale_m AS m";
			}
			sSQL += " INNER JOIN sale_d AS d ON (m.midx = d.midx))";
			sSQL += " INNER JOIN sale_d_set AS t ON ( d.midx = t.midx AND d.seq = t.seq))";
			sSQL += " INNER JOIN product_m AS p ON ( t.pcode = p.code)) ";
			sSQL += " INNER JOIN customers AS c ON m.ccode = c.code";
			if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
			{
				sSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
			}
			if (GVar.ConfigDB.AddonOfficesDirector)
				sSQL += " INNER JOIN office_x_office as ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";

			sSQL += string.Format(sAddTable, "scode").Replace("s.scode", "d.scode");
			sSQL += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", this.dtpDate.Text1, this.dtpDate.Text2);
			if (this.fbOffices.Code != "" && this.fbOffices.Code != null)
			{
				if (this.fbOffices.ResultMutiCode == "" || this.fbOffices.ResultMutiCode == null)
				{
					sSQL += string.Format(" AND m.ocode = {0}", this.fbOffices.Code);

					if (!string.IsNullOrEmpty(sAddTable))
					{
						sSQL += string.Format(" AND m.ocode = pd.ocode", new object[0]);
					}
				}
				else
				{
					sSQL += string.Format(" AND m.ocode {0}", this.fbOffices.ResultMutiCode);

					if (!string.IsNullOrEmpty(sAddTable))
					{
						sSQL += string.Format(" AND m.ocode = pd.ocode", new object[0]);
					}
				}
			}
			//창고별 타입 하나에서만 다중선택 되도록
			if (GVar.ConfigDB.AddonGoldentr)
			{
				if (cmbStoreHouses_Multi.SelectedItems.Count > 0)
				{
					sSQL += " AND d.scode " + FillComboBoxUtil.GetComboBoxEditString(this.cmbStoreHouses_Multi, false);
				}
			}
			else if (this.cmbStoreHouses.SelectedIndex > 0)
			{
				sSQL += " AND d.scode = " + this.cmbStoreHouses.SelectedValue.ToString();
			}
			if (GVar.ConfigDB.AddonWms)
			{
				if (this.cmbRack.SelectedIndex > 0)
				{
					sSQL += " AND d.rcode = " + this.cmbRack.SelectedValue.ToString();
				}
				if (this.cmbRackCase.SelectedIndex > 0)
				{
					sSQL += " AND d.rccode = " + this.cmbRackCase.SelectedValue.ToString();
				}
			}

			if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)
			{
				if (!(this.fbProduct.Code == string.Empty) && int.Parse(this.fbProduct.Code) > 0)
				{
					sSQL = sSQL + " AND t.pcode = " + this.fbProduct.Code;
				}
				else if (!(this.fbProduct.Text == string.Empty))
				{
					sSQL = sSQL + " AND t.pcode IN ( SELECT child_pcode FROM product_set AS pset INNER JOIN product_m AS pm ON (pset.child_pcode = pm.code) WHERE pm.name LIKE '%" + this.fbProduct.Text.Replace("'", "''");
					sSQL += "%'";
					//물류는 버리는 재고를 제외해야 함.
					if (this.fbProduct.Code == string.Empty && !chkViewNoPD)
					{
						sSQL += " AND pm.stock_mng_yn = true";
					}

					//제품색상
					byte[] bColroBytes = new byte[4];
					bColroBytes[0] = this.pceColer_code.Color.A;
					bColroBytes[1] = this.pceColer_code.Color.R;
					bColroBytes[2] = this.pceColer_code.Color.G;
					bColroBytes[3] = this.pceColer_code.Color.B;
					if (BitConverter.ToInt32(bColroBytes, 0) != 0)
					{
						sSQL += " AND pm.color_code = " + BitConverter.ToInt32(new byte[4]
						{
							this.pceColer_code.Color.A,
							this.pceColer_code.Color.R,
							this.pceColer_code.Color.G,
							this.pceColer_code.Color.B
						}, 0);
					}
					sSQL += ")";
				}
			}
			else
			{
				sSQL += string.Format(" AND t.pcode  {0}", this.fbProduct.ResultMutiCode);
			}

			sSQL += " AND d.slip_type <> " + 11;
			// The group 2 filter closes the set-component rows of the period half.
			sSQL += " AND c.stockgroup = 2";
			sSQL += " GROUP BY t.pcode, d.scode ";
			sSQL += " , m.ocode";  //지점코드 추가
			// Closes the six-branch union and sums A, B and C per product, warehouse and office. A
			// key sold to only one group keeps zeros in the other two columns.
			sSQL += " ) AS o";
			sSQL += " GROUP BY o.pcode, o.scode, o.ocode";  //지점코드 추가
			// Second half, averages over a recent window that ends yesterday, independent of the
			// dtpDate range.
			sSQL += " UNION ALL";
			// The window starts N days before today, where N is txtAvgQtyCalcDays with the text
			// "0" mapped to 1. It ends yesterday, so it spans N whole days. Example: N = 7 on day
			// D covers D-7 through D-1. Convert.ToInt32 throws if the box does not hold an
			// integer.
			string sAverFromDate = Convert.ToDateTime(DateTime.Now.AddDays(Convert.ToInt32((this.txtAvgQtyCalcDays.Text == "0" ? "1" : this.txtAvgQtyCalcDays.Text)) * -1)).ToString("yyyy-MM-dd");
			string sAverToDate = Convert.ToDateTime(DateTime.Now.AddDays(-1)).ToString("yyyy-MM-dd");
			// For the divisor, only the exact text "0" becomes 1. Any other text is parsed as an
			// invariant-culture decimal and written back in invariant form, so a decimal point,
			// not a comma, reaches the SQL.
			string sDivideNum = this.txtDivideNum.Text == "0" ? "1" : Convert.ToDecimal(this.txtDivideNum.Text, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
			// Each average is the summed quantity divided by sDivideNum and rounded to two places.
			// total_out_qty is the rounded average of groups 0 and 1 together, and the period half
			// sets it to zero, so the final total_out_qty is this value alone. Example: A = 1, B =
			// 1, divisor 3 gives 0.33, 0.33 and 0.67, so the parts need not add up to the total.
			sSQL += " SELECT o.pcode, o.scode, o.ocode, 0 AS out_qty_A, 0 AS out_qty_B, 0 AS out_qty_C, ROUND(SUM(o.aver_qty_A)/" + sDivideNum + ", 2) AS aver_qty_A, ROUND(SUM(o.aver_qty_B)/" + sDivideNum + ", 2) AS aver_qty_B, ROUND(SUM(o.aver_qty_A + o.aver_qty_B)/" + sDivideNum + ", 2) AS total_out_qty";
			sSQL += " FROM(";
			// The average branches mirror the period branches for stock groups 0 and 1 only, with
			// the window dates in place of dtpDate.
			sSQL += " SELECT s.pcode, s.scode";
			sSQL += " , m.ocode";     //지점코드 추가
			sSQL += ", SUM(s.qty) AS aver_qty_A, 0 AS aver_qty_B FROM sale_m AS m ";
			sSQL += " INNER JOIN sale_d AS s ON (m.midx = s.midx) INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0) ";
			sSQL += " INNER JOIN customers AS c ON m.ccode = c.code";
			if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
			{
				sSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
			}
			if (GVar.ConfigDB.AddonOfficesDirector)
				sSQL += " INNER JOIN office_x_office as ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";

			sSQL += string.Format(sAddTable, "scode");
			// The window values are already yyyy-MM-dd strings, and a format specifier has no
			// effect on a string argument.
			sSQL += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sAverFromDate, sAverToDate);

			if (this.fbOffices.Code != "" && this.fbOffices.Code != null)
			{
				if (this.fbOffices.ResultMutiCode == "" || this.fbOffices.ResultMutiCode == null)
				{
					sSQL += string.Format(" AND m.ocode = {0}", this.fbOffices.Code);

					if (!string.IsNullOrEmpty(sAddTable))
					{
						sSQL += string.Format(" AND m.ocode = pd.ocode", new object[0]);
					}
				}
				else
				{
					sSQL += string.Format(" AND m.ocode {0}", this.fbOffices.ResultMutiCode);

					if (!string.IsNullOrEmpty(sAddTable))
					{
						sSQL += string.Format(" AND m.ocode = pd.ocode", new object[0]);
					}
				}
			}

			sSQL += " AND s.slip_type <> " + 11;

			// This is the same splice as in the period half, with group 0 feeding aver_qty_A.
			sSQL += sWHERE.Replace("GROUP BY", " AND c.stockgroup = 0 GROUP BY");
			sSQL += " , m.ocode";  //지점코드 추가
			sSQL += " UNION ALL";
			// Set components for group 0 within the window, summed into aver_qty_A.
			sSQL += " SELECT t.pcode, d.scode AS scode";
			sSQL += ", m.ocode";     //지점코드 추가
			sSQL += ", SUM(t.qty) AS aver_qty_A, 0 AS aver_qty_B ";

			if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
			{
				sSQL += " FROM ((((sale_m AS m";
			}
			else
			{
				sSQL += " FROM (((sale_m AS m";
			}
			sSQL += " INNER JOIN sale_d AS d ON (m.midx = d.midx))";
			sSQL += " INNER JOIN sale_d_set AS t ON ( d.midx = t.midx AND d.seq = t.seq))";
			sSQL += " INNER JOIN product_m AS p ON ( t.pcode = p.code)) ";
			sSQL += " INNER JOIN customers AS c ON m.ccode = c.code";
			if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
			{
				sSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
			}
			if (GVar.ConfigDB.AddonOfficesDirector)
				sSQL += " INNER JOIN office_x_office as ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";

			// The fragment is rewritten to d.scode as in every set branch.
			sSQL += string.Format(sAddTable, "scode").Replace("s.scode", "d.scode");
			sSQL += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sAverFromDate, sAverToDate);
			if (this.fbOffices.Code != "" && this.fbOffices.Code != null)
			{
				if (this.fbOffices.ResultMutiCode == "" || this.fbOffices.ResultMutiCode == null)
				{
					sSQL += string.Format(" AND m.ocode = {0}", this.fbOffices.Code);

					if (!string.IsNullOrEmpty(sAddTable))
					{
						sSQL += string.Format(" AND m.ocode = pd.ocode", new object[0]);
					}
				}
				else
				{
					sSQL += string.Format(" AND m.ocode {0}", this.fbOffices.ResultMutiCode);

					if (!string.IsNullOrEmpty(sAddTable))
					{
						sSQL += string.Format(" AND m.ocode = pd.ocode", new object[0]);
					}
				}
			}


			//창고별 타입 하나에서만 다중선택 되도록
			if (GVar.ConfigDB.AddonGoldentr)
			{
				if (cmbStoreHouses_Multi.SelectedItems.Count > 0)
				{
					sSQL += " AND d.scode " + FillComboBoxUtil.GetComboBoxEditString(this.cmbStoreHouses_Multi, false);
				}
			}
			else if (this.cmbStoreHouses.SelectedIndex > 0)
			{
				sSQL += " AND d.scode = " + this.cmbStoreHouses.SelectedValue.ToString();
			}
			if (GVar.ConfigDB.AddonWms)
			{
				if (this.cmbRack.SelectedIndex > 0)
				{
					sSQL += " AND d.rcode = " + this.cmbRack.SelectedValue.ToString();
				}
				if (this.cmbRackCase.SelectedIndex > 0)
				{
					sSQL += " AND d.rccode = " + this.cmbRackCase.SelectedValue.ToString();
				}
			}

			// The product filter is identical to the other set branches, including the open
			// subquery closed after the color test.
			if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)
			{
				if (!(this.fbProduct.Code == string.Empty) && int.Parse(this.fbProduct.Code) > 0)
				{
					sSQL = sSQL + " AND t.pcode = " + this.fbProduct.Code;
				}
				else if (!(this.fbProduct.Text == string.Empty))
				{
					sSQL = sSQL + " AND t.pcode IN ( SELECT child_pcode FROM product_set AS pset INNER JOIN product_m AS pm ON (pset.child_pcode = pm.code) WHERE pm.name LIKE '%" + this.fbProduct.Text.Replace("'", "''");
					sSQL += "%'";
					//물류는 버리는 재고를 제외해야 함.
					if (this.fbProduct.Code == string.Empty && !chkViewNoPD)
					{
						sSQL += " AND pm.stock_mng_yn = true";
					}

					//제품색상
					byte[] bColroBytes = new byte[4];
					bColroBytes[0] = this.pceColer_code.Color.A;
					bColroBytes[1] = this.pceColer_code.Color.R;
					bColroBytes[2] = this.pceColer_code.Color.G;
					bColroBytes[3] = this.pceColer_code.Color.B;
					if (BitConverter.ToInt32(bColroBytes, 0) != 0)
					{
						sSQL += " AND pm.color_code = " + BitConverter.ToInt32(new byte[4]
						{
							this.pceColer_code.Color.A,
							this.pceColer_code.Color.R,
							this.pceColer_code.Color.G,
							this.pceColer_code.Color.B
						}, 0);
					}

					sSQL += ")";
				}
			}
			else
			{
				sSQL += string.Format(" AND t.pcode  {0}", this.fbProduct.ResultMutiCode);
			}

			// Group 0 is written directly for the set branch of aver_qty_A.
			sSQL += " AND d.slip_type <> " + 11;
			sSQL += " AND c.stockgroup = 0";
			sSQL += " GROUP BY t.pcode, d.scode ";
			sSQL += " , m.ocode";  //지점코드 추가
			sSQL += " UNION ALL";
			// Plain lines of stock group 1 within the window, summed into aver_qty_B.
			sSQL += " SELECT s.pcode, s.scode";
			sSQL += " , m.ocode";       //지점코드 추가
			sSQL += ", 0 AS aver_qty_A, SUM(s.qty) AS aver_qty_B FROM sale_m AS m ";
			sSQL += " INNER JOIN sale_d AS s ON (m.midx = s.midx) INNER JOIN product_m AS p ON (s.pcode = p.code AND p.set_yn = 0) ";
			sSQL += " INNER JOIN customers AS c ON m.ccode = c.code";
			if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
			{
				sSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
			}
			if (GVar.ConfigDB.AddonOfficesDirector)
				sSQL += " INNER JOIN office_x_office as ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";

			sSQL += string.Format(sAddTable, "scode");
			sSQL += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sAverFromDate, sAverToDate);


			if (this.fbOffices.Code != "" && this.fbOffices.Code != null)
			{
				if (this.fbOffices.ResultMutiCode == "" || this.fbOffices.ResultMutiCode == null)
				{
					sSQL += string.Format(" AND m.ocode = {0}", this.fbOffices.Code);

					if (!string.IsNullOrEmpty(sAddTable))
					{
						sSQL += string.Format(" AND pd.ocode = pb.ocode", new object[0]);
					}
				}
				else
				{
					sSQL += string.Format(" AND m.ocode {0}", this.fbOffices.ResultMutiCode);

					if (!string.IsNullOrEmpty(sAddTable))
					{
						sSQL += string.Format(" AND m.ocode = pd.ocode", new object[0]);
					}
				}
			}

			sSQL += " AND s.slip_type <> " + 11;

			// Group 1 is spliced into sWHERE for aver_qty_B.
			sSQL += sWHERE.Replace("GROUP BY", " AND c.stockgroup = 1 GROUP BY");
			sSQL += " , m.ocode";  //지점코드 추가
			sSQL += " UNION ALL";
			// Set components of stock group 1 within the window, the last average branch.
			sSQL += " SELECT t.pcode, d.scode AS scode";
			sSQL += ", m.ocode";     //지점코드 추가
			sSQL += ", 0 AS aver_qty_A, SUM(t.qty) AS aver_qty_B";

			if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
			{
				sSQL += " FROM ((((sale_m AS m";
			}
			else
			{
				sSQL += " FROM (((sale_m AS m";
			}
			sSQL += " INNER JOIN sale_d AS d ON (m.midx = d.midx))";
			sSQL += " INNER JOIN sale_d_set AS t ON ( d.midx = t.midx AND d.seq = t.seq))";
			sSQL += " INNER JOIN product_m AS p ON ( t.pcode = p.code)) ";
			sSQL += " INNER JOIN customers AS c ON m.ccode = c.code";
			if (this.fbProduct.Text == string.Empty && this.cmbProductCategory.SelectedIndex > 0)
			{
				sSQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code))";
			}
			if (GVar.ConfigDB.AddonOfficesDirector)
				sSQL += " INNER JOIN office_x_office as ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode + ")";

			sSQL += string.Format(sAddTable, "scode").Replace("s.scode", "d.scode");
			sSQL += string.Format(" WHERE m.dealdate BETWEEN '{0:yyyy-MM-dd}' AND '{1:yyyy-MM-dd}'", sAverFromDate, sAverToDate);

			if (this.fbOffices.Code != "" && this.fbOffices.Code != null)
			{
				if (this.fbOffices.ResultMutiCode == "" || this.fbOffices.ResultMutiCode == null)
				{
					sSQL += string.Format(" AND m.ocode = {0}", this.fbOffices.Code);

					if (!string.IsNullOrEmpty(sAddTable))
					{
						sSQL += string.Format(" AND pd.ocode = pb.ocode", new object[0]);
					}
				}
				else
				{
					sSQL += string.Format(" AND m.ocode {0}", this.fbOffices.ResultMutiCode);

					if (!string.IsNullOrEmpty(sAddTable))
					{
						sSQL += string.Format(" AND m.ocode = pd.ocode", new object[0]);
					}
				}
			}


			if (GVar.ConfigDB.AddonGoldentr)
			{
				if (cmbStoreHouses_Multi.SelectedItems.Count > 0)
				{
					sSQL += " AND d.scode " + FillComboBoxUtil.GetComboBoxEditString(this.cmbStoreHouses_Multi, false);
				}
			}
			else if (this.cmbStoreHouses.SelectedIndex > 0)
			{
				sSQL += " AND d.scode = " + this.cmbStoreHouses.SelectedValue.ToString();
			}
			if (GVar.ConfigDB.AddonWms)
			{
				if (this.cmbRack.SelectedIndex > 0)
				{
					sSQL += " AND d.rcode = " + this.cmbRack.SelectedValue.ToString();
				}
				if (this.cmbRackCase.SelectedIndex > 0)
				{
					sSQL += " AND d.rccode = " + this.cmbRackCase.SelectedValue.ToString();
				}
			}

			// Same product filter as the other set branches; a non-numeric Code throws here too.
			if (this.fbProduct.ResultMutiCode == "" || this.fbProduct.ResultMutiCode == null)
			{
				if (!(this.fbProduct.Code == string.Empty) && int.Parse(this.fbProduct.Code) > 0)
				{
					sSQL = sSQL + " AND t.pcode = " + this.fbProduct.Code;
				}
				else if (!(this.fbProduct.Text == string.Empty))
				{
					sSQL = sSQL + " AND t.pcode IN ( SELECT child_pcode FROM product_set AS pset INNER JOIN product_m AS pm ON (pset.child_pcode = pm.code) WHERE pm.name LIKE '%" + this.fbProduct.Text.Replace("'", "''");
					sSQL += "%'";
					//물류는 버리는 재고를 제외해야 함.
					if (this.fbProduct.Code == string.Empty && !chkViewNoPD)
					{
						sSQL += " AND pm.stock_mng_yn = true";
					}

					//제품색상
					byte[] bColroBytes = new byte[4];
					bColroBytes[0] = this.pceColer_code.Color.A;
					bColroBytes[1] = this.pceColer_code.Color.R;
					bColroBytes[2] = this.pceColer_code.Color.G;
					bColroBytes[3] = this.pceColer_code.Color.B;
					if (BitConverter.ToInt32(bColroBytes, 0) != 0)
					{
						sSQL += " AND pm.color_code = " + BitConverter.ToInt32(new byte[4]
						{
							this.pceColer_code.Color.A,
							this.pceColer_code.Color.R,
							this.pceColer_code.Color.G,
							this.pceColer_code.Color.B
						}, 0);
					}
					sSQL += ")";
				}
			}
			else
			{
				sSQL += string.Format(" AND t.pcode  {0}", this.fbProduct.ResultMutiCode);
			}

			sSQL += " AND d.slip_type <> " + 11;
			// The group 1 filter ends the four-branch average union.
			sSQL += " AND c.stockgroup = 1";
			sSQL += " GROUP BY t.pcode, d.scode ";
			sSQL += " , m.ocode";  //지점코드 추가
			// Closes the four average branches and sums them per key, and the division in the
			// select above is applied to those sums.
			sSQL += " ) AS o";
			sSQL += " GROUP BY o.pcode, o.scode, o.ocode";  //지점코드 추가
			// Closes the FROM opened at the top, so both halves are merged per product, warehouse
			// and office.
			sSQL += " ) AS o";
			sSQL += " GROUP BY o.pcode, o.scode, o.ocode";  //지점코드 추가

			// The whole query is sent in one call, and the table GVar.Db.GetDataTable returns is
			// passed back unchanged.
			DataTable dt1 = GVar.Db.GetDataTable(sSQL, true, false);
			return dt1;
		}
	}
}
