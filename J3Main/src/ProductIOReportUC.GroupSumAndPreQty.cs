/*
 * Builds report data for a product in/out screen. One part is in-memory grouping over DataTables.
 * The other builds a SQL fragment that derives each product's prior stock quantity per storehouse
 * from the on-screen filters. GetGroupBySum and GetGroupedBy both collapse a table to its distinct
 * group keys and fill aggregate columns. GetGroupBySum sums by parsing each value as a double.
 * GetGroupedBy hands the aggregate expression to DataTable.Compute. GetPreQtySQL reads the form's
 * combo boxes, product finder and global config flags directly. It returns a LEFT JOIN subquery
 * that only works inside an outer query aliasing the product table as p.
 */
using MjWpfForms;
using MjWpfControls;
using MjLib;
using MjLib.DB;
using DevExpress.Xpf.Grid;
using System;
using System.Windows;
using System.Data;

namespace J3Main
{
	/// <summary>
	/// ProductIOReportUC.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class ProductIOReportUC : MdiChildCommon
	{
		/// <summary>
		/// 그룹화된 데이타 테이블 반환
		/// </summary>
		/// <param name="dt">데이타 테이블</param>
		/// <param name="sumColumnNames">합산할 컬럼명-배열</param>
		/// <param name="groupByColumnNames">그룹화할 컬럼명</param>
		/// <param name="reAllColumn">원본 테이블의 숫자, 문자열의 형식을 반영할 지 여부</param>
		/// <returns></returns>
		private DataTable GetGroupBySum(DataTable dt, string[] sumColumnNames, string[] groupByColumnNames, bool reAllColumn)
		{
			// Stays null until the grouped table is built, so an exception thrown before ToTable
			// makes the method return null instead of the input.
			DataTable dtNew = null;

			try
			{
				// Empty or missing input is returned unchanged rather than as a new table, so
				// callers may receive the original instance.
				if (dt == null || dt.Rows.Count < 1) { return dt; }
				if (sumColumnNames == null || sumColumnNames.Length < 1) { return dt; }
				if (groupByColumnNames == null || groupByColumnNames.Length < 1) { return dt; }

				// 새로 만들 그룹 테이블 생성
				dtNew = dt.DefaultView.ToTable(true, groupByColumnNames);

				// 새로 만든 테이블에 필요한 컬럼 생성
				if (reAllColumn)
				{
					// Copies every non-key column with its original type. Only the sum columns are
					// written later, so any other copied column stays DBNull in every group row.
					for (int i = 0; i < dt.Columns.Count; i++)
					{
						if (!dtNew.Columns.Contains(dt.Columns[i].ColumnName))
						{
							var newcol = new DataColumn(dt.Columns[i].ColumnName, dt.Columns[i].DataType);
							dtNew.Columns.Add(newcol);
						}
					}
				}
				else
				{
					// Sum column names missing from the source are skipped here. The summing loop
					// below still reads them, so they fail there and land in the catch.
					for (int i = 0; i < sumColumnNames.Length; i++)
					{
						if (dt.Columns.Contains(sumColumnNames[i]))
						{
							var newcol = new DataColumn(sumColumnNames[i], dt.Columns[sumColumnNames[i]].DataType);
							dtNew.Columns.Add(newcol);
						}
					}
				}

				// 그룹 테이블과 원본 테이블을 그룹핑하여 SUM()
				for (int i = 0; i < dtNew.Rows.Count; i++)
				{
					// 그룹화 Filter 생성
					string sFilter = " 1=1 ";
					// Builds an equality filter on every group key, for example " 1=1 AND pcode =
					// '7'AND scode = '2'". It matches source rows that share this group row's key
					// values.
					foreach (string coln in groupByColumnNames)
					{
						sFilter = sFilter + "AND " + coln + " = '" + dtNew.Rows[i][coln].ToString() + "'";
					}

					// SUM
					DataRow[] dr = dt.Select("(" + sFilter + ")");
					foreach (DataRow dr1 in dr)
					{
						foreach (string coln in sumColumnNames)
						{
							// The first pass reads DBNull from the new cell, whose ToString is
							// empty, so TryParse leaves dSum at 0. Non-numeric source values are
							// likewise counted as 0.
							double dSum = 0;
							double dTar = 0;
							double.TryParse(dtNew.Rows[i][coln].ToString(), out dSum);
							double.TryParse(dr1[coln].ToString(), out dTar);
							// Accumulates row by row. Source rows (A,2), (A,3), (B,5) give group A
							// 0+2=2, then 2+3=5, and group B 5.
							dtNew.Rows[i][coln] = dSum + dTar;
						}
					}
				}
			}
			catch (Exception ex)
			{
				// The error is reported and swallowed, so the caller gets whatever dtNew held at
				// that moment, possibly only partly summed.
				GMod.ExceptionCommon(ex, true, "");
			}

			return dtNew;
		}

		/// <summary>
		/// 지정한 그룹 기준에 따른 합산을 수행한 DataTable 반환
		/// </summary>
		/// <param name="dt"></param>
		/// <param name="columnNamesInDt"></param>
		/// <param name="groupByColumnNames"></param>
		/// <param name="typeOfCalculation"></param>
		/// <returns></returns>
		private DataTable GetGroupedBy(DataTable dt, string columnNamesInDt, string groupByColumnNames, string typeOfCalculation)
		{
			// Supports exactly one group column. columnNamesInDt is a comma-separated list, and
			// empty strings return the source table untouched.
			if (columnNamesInDt == string.Empty || groupByColumnNames == string.Empty) return dt;
			// Distinct values of the single group column become the rows of the result.
			DataTable dtNew = dt.DefaultView.ToTable(true, groupByColumnNames);
			// The group column may appear in the list. It is excluded from the added columns
			// because ToTable already created it.
			string[] arrTemp = columnNamesInDt.Split(',');
			for (int i = 0; i < arrTemp.Length; i++)
				if (arrTemp[i] != groupByColumnNames)
					dtNew.Columns.Add(arrTemp[i]);
			// typeOfCalculation is placed before the column name, so "SUM" with column qty yields
			// the expression "SUM(qty)". It is evaluated over source rows whose group column
			// equals this row's value.
			for (int i = 0; i < dtNew.Rows.Count; i++)
				for (int j = 0; j < arrTemp.Length; j++)
					if (arrTemp[j] != groupByColumnNames)
						dtNew.Rows[i][j] = dt.Compute(typeOfCalculation + "(" + arrTemp[j] + ")", groupByColumnNames + " = '" + dtNew.Rows[i][groupByColumnNames].ToString() + "'");
			return dtNew;
		}

		/// <summary>
		/// 전기재고를 계산하기 위한 SQL문 작성
		/// </summary>
		/// <param name="sWHERE">WHERE절</param>
		/// <returns>SQL문</returns>
		private string GetPreQtySQL(string sWHERE, string sDateFrom, string sDateTo)
		{
			// The result is a join fragment, not a full statement. Each UNION ALL branch yields
			// pcode, scode and a signed pre_qty, and all branches are wrapped as derived table b.
			string SQL = string.Empty;

			// 기초재고액
			SQL += " LEFT JOIN (  ";
			// First branch holds opening balances from stock_begin for the month of sDateFrom.
			SQL += " SELECT s.pcode, s.scode, SUM(s.qty) AS pre_qty FROM stock_begin AS s INNER JOIN product_m AS p ON (s.pcode = p.code) ";
			// When the office-director add-on is on, rows are limited to sub-offices of the
			// logged-in user's office.
			if (GVar.ConfigDB.AddonOfficesDirector)
				SQL += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
			if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
				SQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
			if (cmbProductGroup1.SelectedIndex > 0)
				SQL += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
			if (cmbProductGroup2.SelectedIndex > 0)
				SQL += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
			// The yyyymm key is the first six digits of sDateFrom with dashes removed, parsed as
			// an integer. A date string shorter than six digits after that removal throws here.
			SQL += " WHERE s.yyyymm = " + int.Parse(sDateFrom.Replace("-", "").Substring(0, 6)).ToString();
			if (cmbOffice.SelectedIndex > 0)
				SQL += " AND s.ocode = " + cmbOffice.SelectedValue.ToString();
			if (cmbProductGroup1.SelectedIndex > 0)
				SQL += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
			if (cmbProductGroup2.SelectedIndex > 0)
				SQL += "  AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
			// sWHERE is appended after the form filters, so it must begin with " AND" and may only
			// use aliases s, p and the optional pc, pc2 and pc3.
			SQL += sWHERE;
			SQL += " GROUP BY s.pcode, s.scode";

			SQL += " UNION ALL";
			// Stock adjustments in the date range add to the prior quantity.
			SQL += " SELECT s.pcode, s.scode, SUM(s.qty) AS pre_qty FROM stock_edit AS s INNER JOIN product_m AS p ON (s.pcode = p.code) ";
			if (GVar.ConfigDB.AddonOfficesDirector)
				SQL += " INNER JOIN office_x_office ox ON (s.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
			if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
				SQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
			if (cmbProductGroup1.SelectedIndex > 0)
				SQL += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
			if (cmbProductGroup2.SelectedIndex > 0)
				SQL += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
			SQL += " WHERE s.dealdate BETWEEN '" + sDateFrom + "' AND '" + sDateTo + "'";
			if (cmbOffice.SelectedIndex > 0)
				SQL += " AND s.ocode = " + cmbOffice.SelectedValue.ToString();
			if (cmbProductGroup1.SelectedIndex > 0)
				SQL += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
			if (cmbProductGroup2.SelectedIndex > 0)
				SQL += "  AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
			SQL += sWHERE;
			SQL += " GROUP BY s.pcode, s.scode";

			SQL += " UNION ALL";
			// Purchase lines add to the quantity. Office and date come from the header m, while
			// product and storehouse come from detail s.
			SQL += " SELECT s.pcode, s.scode, SUM(s.qty) AS pre_qty FROM buy_m AS m ";
			SQL += " INNER JOIN buy_d AS s ON (m.midx = s.midx) INNER JOIN product_m AS p ON (s.pcode = p.code) ";
			if (GVar.ConfigDB.AddonOfficesDirector)
				SQL += " INNER JOIN office_x_office ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
			if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
				SQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
			if (cmbProductGroup1.SelectedIndex > 0)
				SQL += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
			if (cmbProductGroup2.SelectedIndex > 0)
				SQL += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
			SQL += " WHERE m.dealdate BETWEEN '" + sDateFrom + "' AND '" + sDateTo + "'";
			if (cmbOffice.SelectedIndex > 0)
				SQL += " AND m.ocode = " + cmbOffice.SelectedValue.ToString();
			if (cmbProductGroup1.SelectedIndex > 0)
				SQL += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
			if (cmbProductGroup2.SelectedIndex > 0)
				SQL += "  AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
			SQL += sWHERE;
			SQL += " GROUP BY s.pcode, s.scode";

			SQL += " UNION ALL";
			// Moves count as inbound on the receiving storehouse, so scode_i is renamed scode to
			// line up with the other branches.
			SQL += " SELECT s.pcode, s.scode_i AS scode, SUM(s.qty) AS pre_qty FROM stock_move AS s INNER JOIN product_m AS p ON (s.pcode = p.code) ";
			if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
				SQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
			if (cmbProductGroup1.SelectedIndex > 0)
				SQL += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
			if (cmbProductGroup2.SelectedIndex > 0)
				SQL += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
			SQL += " WHERE s.dealdate BETWEEN '" + sDateFrom + "' AND '" + sDateTo + "'";
			// With the WMS add-on, moves whose office plus storehouse pair is the same on both
			// sides are left out of the totals.
			if (GVar.ConfigDB.AddonWms)
				SQL += " AND CONCAT(s.ocode_o, s.scode_o) <> CONCAT(s.ocode_i, s.scode_i)";
			if (cmbProductGroup1.SelectedIndex > 0)
				SQL += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
			if (cmbProductGroup2.SelectedIndex > 0)
				SQL += "  AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
			if (cmbOffice.SelectedIndex > 0)
				SQL += " AND s.ocode_i = " + cmbOffice.SelectedValue.ToString();
			// The storehouse filter is applied only to the two stock_move branches.
			if (cmbStoreHouses.SelectedIndex > 0)
				SQL += " AND s.scode_i = " + cmbStoreHouses.SelectedValue.ToString();
			// This branch builds its own product filters instead of appending sWHERE, and it only
			// counts stock-managed products.
			SQL += " AND p.stock_mng_yn = true";
			// A non-empty product code must parse as an integer. A positive code filters by that
			// exact product, and otherwise the name and category filters apply.
			if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
			{
				SQL += " AND s.pcode = " + fbProduct.Code;
			}
			else
			{
				if (fbProduct.Text != string.Empty)
					SQL += " AND p.name LIKE '" + fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";
				if (cmbProductCategory.SelectedIndex > 0)
					SQL += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
			}
			SQL += " GROUP BY s.pcode, s.scode_i ";

			SQL += " UNION ALL";
			// Sale lines are negated so they reduce the prior quantity.
			SQL += " SELECT s.pcode, s.scode, SUM(s.qty)*-1 AS pre_qty FROM sale_m AS m ";
			SQL += " INNER JOIN sale_d AS s ON (m.midx = s.midx) INNER JOIN product_m AS p ON (s.pcode = p.code) ";
			if (GVar.ConfigDB.AddonOfficesDirector)
				SQL += " INNER JOIN office_x_office ox ON (m.ocode = ox.sub_ocode AND ox.ocode = " + GVar.LoginUser.OfficeCode.ToString() + ")";
			if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
				SQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
			if (cmbProductGroup1.SelectedIndex > 0)
				SQL += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
			if (cmbProductGroup2.SelectedIndex > 0)
				SQL += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
			SQL += " WHERE m.dealdate BETWEEN '" + sDateFrom + "' AND '" + sDateTo + "'";
			if (cmbProductGroup1.SelectedIndex > 0)
				SQL += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
			if (cmbProductGroup2.SelectedIndex > 0)
				SQL += "  AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
			if (cmbOffice.SelectedIndex > 0)
				SQL += " AND m.ocode = " + cmbOffice.SelectedValue.ToString();
			SQL += sWHERE;
			SQL += " GROUP BY s.pcode, s.scode";

			SQL += " UNION ALL";
			// The outbound side of each move is negated against the sending storehouse scode_o,
			// balancing the inbound branch above.
			SQL += " SELECT s.pcode, s.scode_o AS scode, SUM(s.qty)*-1 AS pre_qty FROM stock_move AS s INNER JOIN product_m AS p ON (s.pcode = p.code) ";
			if (fbProduct.Text == string.Empty && cmbProductCategory.SelectedIndex > 0)
				SQL += " INNER JOIN product_category AS pc ON (p.prod_cate_code = pc.code)";
			if (cmbProductGroup1.SelectedIndex > 0)
				SQL += " INNER JOIN product_category2 as pc2 on (p.prod_cate_code2 = pc2.code)";
			if (cmbProductGroup2.SelectedIndex > 0)
				SQL += " INNER JOIN product_category3 as pc3 on (p.prod_cate_code3 = pc3.code)";
			SQL += " WHERE s.dealdate BETWEEN '" + sDateFrom + "' AND '" + sDateTo + "'";
			if (GVar.ConfigDB.AddonWms)
				SQL += " AND CONCAT(s.ocode_o, s.scode_o) <> CONCAT(s.ocode_i, s.scode_i)";
			if (cmbProductGroup1.SelectedIndex > 0)
				SQL += " AND pc2.code = " + cmbProductGroup1.SelectedValue?.ToString();
			if (cmbProductGroup2.SelectedIndex > 0)
				SQL += "  AND pc3.code = " + cmbProductGroup2.SelectedValue?.ToString();
			if (cmbOffice.SelectedIndex > 0)
				SQL += " AND s.ocode_o = " + cmbOffice.SelectedValue.ToString();
			if (cmbStoreHouses.SelectedIndex > 0)
				SQL += " AND s.scode_o = " + cmbStoreHouses.SelectedValue.ToString();
			SQL += " AND p.stock_mng_yn = true";
			if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
			{
				SQL += " AND s.pcode = " + fbProduct.Code;
			}
			else
			{
				if (fbProduct.Text != string.Empty)
					SQL += " AND p.name LIKE '" + fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";
				if (cmbProductCategory.SelectedIndex > 0)
					SQL += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
			}

			// 거래처별로 검색
			if (fbCustomersBuy.Code != "" && fbCustomersBuy.Code != null)
				SQL += " AND m.ccode = " + fbCustomersBuy.Code;
			// The customer filter is appended only to this final branch, just before its GROUP BY.
			SQL += " GROUP BY s.pcode, s.scode_o ";
			// The union can hold several rows per product and storehouse, and the join to p
			// matches on product code only, so the outer query decides how those rows combine.
			SQL += " ) AS b on (p.code = b.pcode) ";
			return SQL;
		}
	}
}
