/*
 * Adds one numeric grid column per row of m_multiDt, up to _multipricecnt, and fills each product
 * row with a price computed from the multi_price table, a configured base price and the rounding
 * settings. Select_Multi or Select_Multi_Find creates the Multi_Price<seq> fields on dataGrid1 and
 * m_dtTable. Add_MultiPrice then queries prices with the screen's filters and passes each matching
 * row to DispRealMPriceInfo. A separate keep-stock path fills keep_ord_qty and keepqty per row and
 * copies the result to other rows of the same product. SetPickingQty and SetOrderQty cache
 * per-product totals that GetPickingQty and GetOrderQty look up, and the remaining handlers save
 * filter settings and refresh or requery the sheet.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using DevExpress.Xpf.Grid;
using MjLib;
using J3Main.UserControls;
using MjWpfForms;
using Microsoft.Win32;
using DevExpress.XtraPrinting;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Editors;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
	public partial class StockFinalReportUC : MdiChildCommon
	{
		/// <summary>
		/// 상품 다중단가 목록의 단가 Grid 컬럼 Set
		/// </summary>
		private void Select_Multi(string _code = "", DataRow tmpRow = null)
		{
			//기존 Column 뒤로 붙이기
			int c = dataGrid1.Columns.Count - 1;

			// When tmpRow is given, the fields are added only to tmpRow's table and no grid
			// columns are created. In that case the grid's format conditions are cleared and
			// column changes are batched between BeginUpdate and EndUpdate.
			if (tmpRow != null)
			{
				dataview.FormatConditions.Clear();
				dataGrid1.Columns.BeginUpdate();
			}

			int r = 0;
			// Reads the first _multipricecnt rows of m_multiDt in order, so that count must not
			// exceed m_multiDt.Rows.Count. Field and column names are Multi_Price plus the row's
			// seq: seq 3 gives Multi_Price3, which DispRealMPriceInfo later writes into.
			for (int i = 1; i <= _multipricecnt; i++)
			{
				DataRow m_dr = m_multiDt.Rows[r];

				GridColumn multi_col = new GridColumn();
				multi_col.Header = m_dr["pricename"];
				multi_col.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
				multi_col.FieldName = "Multi_Price" + m_multiDt.Rows[r]["seq"].ToString();
				multi_col.Name = "Multi_Price" + m_multiDt.Rows[r]["seq"].ToString();
				// New columns follow the existing ones, starting at the old column count minus one
				// and rising by one per price.
				multi_col.VisibleIndex = c++;

				// A hidden value of "1" keeps the column out of view and also out of the column
				// chooser.
				if (m_multiDt.Rows[r]["hidden"].ToString() == "1")
				{
					multi_col.Visible = false;
					multi_col.ShowInColumnChooser = false;
				}
				else
				{
					multi_col.Visible = true;
					multi_col.ShowInColumnChooser = true;
				}

				if (tmpRow != null)
				{
					tmpRow.Table.Columns.Add(multi_col.FieldName, (typeof(double)));
				}
				else
				{
					// Without tmpRow the column goes to both the grid and m_dtTable as a double
					// field, formatted with the configured price decimal count. m_dtTable must not
					// already hold a field of that name, or Add throws.
					dataGrid1.Columns.Add(multi_col);
					m_dtTable.Columns.Add(multi_col.FieldName, (typeof(double)));
					dataGrid1.SetColumnTypeNumber(multi_col.Name, GVar.ConfigDB.OptPriceDecNum, true, false, true);
				}
				r++;
			}
			if (tmpRow != null)
			{
				dataGrid1.Columns.EndUpdate();
			}

			//가격 금액을 계산해서 넣자
			Add_MultiPrice(_code, tmpRow);
		}

		private void Add_MultiPrice(string _code="", DataRow tmpRow = null)
		{
			// Nothing is filled until m_dtTable exists.
			if (m_dtTable == null) return;
			
			DataTable m_Multi_dt = new DataTable();

			string sql = GetSqlSelect_MultiPrice();
			string sSubWhere = string.Empty;
			// The clause list always begins with this biztype condition, so the WHERE is always
			// added below.
			sSubWhere += string.Format(" AND b.biztype = {0}", 1);
			if (fbOffices.Code != "" && fbOffices.Code != null)
			{
				// A single office filters by its code. A multi-office result is a fragment placed
				// right after the column name, so it carries its own operator, like the "=" + code
				// form built in fbOffices_AfterFind.
				if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
				{
					sSubWhere += String.Format(" AND b.ocode = {0}", fbOffices.Code);
				}
				else
				{
					sSubWhere += String.Format(" AND b.ocode {0}", fbOffices.ResultMutiCode);
				}

				sSubWhere += " AND b.ocode = d.ocode";
			}

			// The product_d hidden filter applies only when the database setting and this form's
			// setting are both true; the form setting defaults to True.
			if (bool.Parse(GVar.ConfigDB.GetValue("사업장별지정상품만검색", "False")) &&
				bool.Parse(m_cfgForm.GetValue("최종재고현황_사업장별지정상품만검색", "True")))
			{
				sSubWhere += " AND d.hidden = 0";
			}

			if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
			{
				// A product code above zero replaces the name, category and norm filters. A
				// non-numeric code makes int.Parse throw.
				if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
				{
					sSubWhere += " AND a.code = " + fbProduct.Code;
				}
				else
				{
					if (fbProduct.Text != string.Empty)
					{
						sSubWhere += " AND a.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
					}
					// Category is a prefix match on code2, so a selected value of 01 matches 01,
					// 0102 and so on.
					if (cmbProductCategory.SelectedIndex > 0)
					{
						sSubWhere += " AND c.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
					}
					// 규격/사이즈가 있으면 추가
					if (txtNorm.Text != string.Empty)
					{
						// Norm has only a leading wildcard, so it matches values that end with the
						// typed text.
						sSubWhere += " AND a.norm LIKE '%" + EscapeSqlText(txtNorm.Text) + "'";
					}
				}
			}
			else
			{
				sSubWhere += String.Format(" AND a.code  {0}", fbProduct.ResultMutiCode);
				if (txtNorm.Text != string.Empty)
				{
					sSubWhere += " AND a.norm LIKE '%" + EscapeSqlText(txtNorm.Text) + "'";
				}
			}

			if (cmbProductCategory2.SelectedIndex > 0)
			{
				sSubWhere += String.Format(" AND a.prod_cate_code2 = {0}", cmbProductCategory2.SelectedValue);
			}
			if (cmbProductCategory3.SelectedIndex > 0)
			{
				sSubWhere += String.Format(" AND a.prod_cate_code3 = {0}", cmbProductCategory3.SelectedValue);
			}
			if (cmbMaker.Text != string.Empty && cmbMaker.SelectedIndex > 0)
			{
				sSubWhere += String.Format(" AND a.maker_code = {0}", cmbMaker.SelectedValue);
			}
			if (cmbProdVat.SelectedIndex > 0)
			{
				// Index 0 means no filter; index 1 maps to tax_yn 0 and index 2 to tax_yn 1.
				sSubWhere += " AND a.tax_yn = " + (cmbProdVat.SelectedIndex - 1);
			}
			if (sSubWhere != string.Empty)
			{
				// Substring(4) strips the leading " AND", turning " AND b.biztype = 1 AND ..."
				// into " WHERE b.biztype = 1 AND ...".
				sql += " WHERE" + sSubWhere.Substring(4);
			}
			// Grouping on every selected column collapses identical result rows. Ordering by code
			// and then seq keeps each product's prices in seq order.
			sql += " group by a.code, b.nidx, b.ocode, b.biztype, b.pcode, b.seq, b.price, b.price_type, b.biztype";
			sql += " ORDER BY a.code, b.seq";
			m_Multi_dt = GVar.Db.GetDataTable(sql, true, false);
			// With tmpRow only that one row is priced; otherwise every row of m_dtTable is.
			int ibreak = m_dtTable.Rows.Count;
			if (tmpRow != null)
				ibreak = 1;

			System.Data.DataRow dtrow = null;
			for (int i = 0; i < ibreak; i++)
			{
				dtrow = m_dtTable.Rows[i];
				if (tmpRow != null) { dtrow = tmpRow; }
				// Price rows are matched on product code, so a product gets one Multi_Price value
				// per seq returned. Products with no matching price rows keep their current cell
				// values.
				DataRow[] dtRows = m_Multi_dt.Select(" code = " + dtrow["pcode"].ToString());
				if (dtRows.Length > 0)
				{
					int j = 0;
					foreach (DataRow dtrow_multi in dtRows)
					{
						int cseq = GMod.ConvertToInt(dtrow_multi["seq"].ToString());
						DispRealMPriceInfo(cseq, dtrow, dtrow_multi);
						j++;
					}
				}
			}
		}

		/// <summary>
		/// 다중단가 RealTime으로 가져오기
		/// </summary>
		/// <param name="_c">다중단가 순번</param>
		/// <param name="_dtrow">상품의 데이터 row</param>
		/// <param name="_dtrow_multi">다중단가 데이터 row</param>
		private void DispRealMPriceInfo(int _c, DataRow _dtrow, DataRow _dtrow_multi)
		{
			double dPrice = 0;
			double iBaseP = 0;
			double iPrice = 0;

			// price_type picks how price is used. Type 0 takes it as is, type 1 adds it to the
			// base price, and type 2 treats it as a percentage of the base. Any other type leaves
			// the result at 0.
			iPrice = double.Parse(_dtrow_multi["price"].ToString());
			int priceType = int.Parse(_dtrow_multi["price_type"].ToString());

			// 다중단가 기준가
			string sMulti = GVar.ConfigPC.GetValue("매출_다중단가", "BuyPrice").ToString();
			switch (sMulti)
			{
				case "BuyPrice":
					_mPriceType = 0;
					break;
				case "SalePrice":
					_mPriceType = 1;
					break;
				case "BasePrice":
					_mPriceType = 2;
					break;
				default:
					break;
			}
			// The base price used below comes from the 다중단가계산기준Sale setting. 0 reads buyprice, 1
			// saleprice and 2 baseprice from the product row; other values leave the base at 0.
			_mPriceType = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Sale", "0"));

			switch (_mPriceType)
			{
				case 0:
					iBaseP = double.Parse(_dtrow["buyprice"].ToString());
					break;
				case 1:
					iBaseP = double.Parse(_dtrow["saleprice"].ToString());
					break;
				case 2:
					iBaseP = double.Parse(_dtrow["baseprice"].ToString());
					break;
			}

			if (priceType == 0)
			{
				//정액
				dPrice = iPrice;
			}
			else if (priceType == 1)
			{
				dPrice = iBaseP + iPrice;
			}
			else if (priceType == 2)
			{
				// Example: base 12,345 and price 110 give 12,345 × 1.1 = 13,579.5, rounded to the
				// configured price decimals with halves away from zero.
				dPrice = Math.Round(iBaseP * (iPrice / 100), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
			}

			int Round = 0;
			int Digits = 0;
			int _i;

			// 원단위처리 selects the unit rounding mode: 1 rounds, 2 rounds up, 3 rounds down, and
			// anything else does nothing. 원단위자리수 gives the digit count. Values that cannot be
			// parsed count as 0.
			if (int.TryParse(GVar.ConfigDB.GetValue("원단위처리", "0"), out _i))
				Round = _i;
			if (int.TryParse(GVar.ConfigDB.GetValue("원단위자리수", "0"), out _i))
				Digits = _i;

			// 다중단가 금액이 정액이면 제외
			if(priceType != 0 && Round != 0)
			{
				// The unit is 10 to the power of |Digits| + 1, so Digits 0 gives 10 and Digits 1
				// gives 100. With Digits 1, 13,579.5 / 100 = 135.795. Mode 1 gives 13,600, mode 2
				// also gives 13,600, and mode 3 gives 13,500.
				Double PowerDigit = Math.Pow(10, Math.Abs(Digits) + 1);
				switch (Round)
				{
					case 1:
						dPrice = Math.Round(dPrice / PowerDigit, MidpointRounding.AwayFromZero) * PowerDigit;
						break;
					case 2:
						dPrice = Math.Ceiling(dPrice / PowerDigit) * PowerDigit;
						break;
					case 3:
						dPrice = Math.Floor(dPrice / PowerDigit) * PowerDigit;
						break;
				}
			}

			// The Multi_Price<seq> field must already exist on the row's table, or the indexer
			// throws.
			_dtrow["Multi_Price" + _c.ToString()] = dPrice;
		}

		private string GetSqlSelect_MultiPrice()
		{
			string ret = string.Empty;
			// Builds only the SELECT and FROM parts; Add_MultiPrice appends WHERE, GROUP BY and
			// ORDER BY.
			ret = "select a.code, b.nidx, b.ocode, b.biztype, b.pcode, b.seq, b.price, b.price_type, b.biztype FROM ";

			// This extra opening parenthesis pairs with the one closed after the
			// office_x_product_category join. Both checks must give the same answer for the
			// parentheses to balance.
			if (m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode))
			{
				ret = ret + " (";
			}
			ret = ret + " (((product_m as a";
			ret = ret + " LEFT JOIN";
			// Derived table b keeps only multi_price rows whose price name has viewyn = 1. The
			// LEFT JOIN still keeps products without such rows, with null price columns.
			ret = ret + " (SELECT a.* FROM";
			ret = ret + " multi_price AS a";
			ret = ret + " INNER JOIN multi_price_name AS b ON (a.biztype = b.biztype AND a.seq = b.seq AND b.viewyn = 1)) AS b ON a.code = b.pcode)";
			ret = ret + " inner join product_category as c on a.prod_cate_code = c.code)";
			ret = ret + " inner join product_d as d on a.code = d.pcode)";
			
			if (m_bOfficePCategoryView && ProductCategoryTable.GetOfficeXProudctCateogry(GVar.LoginUser.OfficeCode))
			{
				// Limits products to the categories assigned to the login user's office.
				ret = ret + " INNER JOIN office_x_product_category i on i.prod_cate_code = a.prod_cate_code and i.ocode = " + GVar.LoginUser.OfficeCode.ToString();
				ret = ret + ")";
			}

			return ret;
		}

		/// <summary>
		/// 상품 다중단가 찾기 버튼 클릭시 상품 다중단가 목록에 있는 명을 그리드 컬럼으로 보여주기 ?
		/// </summary>
		/// <param name="_code"></param>
		/// <param name="tmpRow"></param>
		private void Select_Multi_Find(string _code = "", DataRow tmpRow = null, bool bFirstFind = false)
		{
			// As in Select_Multi, c starts one below the current column count, so new columns are
			// appended after existing ones.
			int c = dataGrid1.Columns.Count - 1;
			int col_c = dataGrid1.Columns.Count;

			int r = 0;

			// On a first find every existing Multi_Price column is removed, so all of them are
			// rebuilt from m_multiDt below.
			if (bFirstFind)
				DeleteMutilPrice();

			for (int i = 1; i <= _multipricecnt; i++)
			{
				DataRow m_dr = m_multiDt.Rows[r];

				// Otherwise an existing column is kept and only its header is refreshed. m_dtTable
				// gains the field only if it lacks it, so repeated runs do not hit duplicate-name
				// errors.
				if (!bFirstFind && dataGrid1.Columns.GetColumnByFieldName("Multi_Price" + m_multiDt.Rows[r]["seq"].ToString()) != null)
				{
					dataGrid1.Columns.GetColumnByFieldName("Multi_Price" + m_multiDt.Rows[r]["seq"].ToString()).Header = m_dr["pricename"];
					var visibleIndex = dataGrid1.Columns.GetColumnByFieldName("Multi_Price" + m_multiDt.Rows[r]["seq"].ToString()).VisibleIndex;
					if (m_dtTable != null && !m_dtTable.Columns.Contains("Multi_Price" + m_multiDt.Rows[r]["seq"].ToString()))
						m_dtTable.Columns.Add("Multi_Price" + m_multiDt.Rows[r]["seq"].ToString(), (typeof(double)));
				}
				else
				{
					GridColumn multi_col = new GridColumn();
					multi_col.Header = m_dr["pricename"];
					multi_col.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
					multi_col.FieldName = "Multi_Price" + m_multiDt.Rows[r]["seq"].ToString();
					multi_col.Name = "Multi_Price" + m_multiDt.Rows[r]["seq"].ToString();
					multi_col.VisibleIndex = c++;
					// Unlike Select_Multi, columns created here are visible whatever their hidden
					// flag.
					multi_col.Visible = true;

					if (tmpRow != null)
					{
						tmpRow.Table.Columns.Add(multi_col.FieldName, (typeof(double)));
					}
					else
					{
						dataGrid1.Columns.Add(multi_col);
						dataGrid1.SetColumnTypeNumber(multi_col.Name, GVar.ConfigDB.OptPriceDecNum, true, false, true);
						if (m_dtTable != null)
							m_dtTable.Columns.Add(multi_col.FieldName, (typeof(double)));
					}
				}
				r++;
			}
			Add_MultiPrice(_code, tmpRow);
		}

		private void DeleteMutilPrice()
		{
			string sql = string.Empty;
			int sCNT = 0;

			// The highest seq in multi_price decides how many columns are removed, from
			// Multi_Price1 up to Multi_PriceN. A max seq of 3 removes Multi_Price1, 2 and 3 where
			// present, and IFNULL makes an empty table give 0, so nothing is removed.
			sql = "SELECT IFNULL(MAX(a.seq),0) AS seq FROM multi_price AS a";
			if (!string.IsNullOrEmpty(GVar.Db.ExecuteScalar(sql)))
			{
				sCNT = int.Parse(GVar.Db.ExecuteScalar(sql));
				for (int i = 0; i < sCNT; i++)
				{
					if (dataGrid1.Columns.GetColumnByFieldName("Multi_Price" + (i + 1).ToString()) != null)
						dataGrid1.Columns.Remove(dataGrid1.Columns.GetColumnByFieldName("Multi_Price" + (i + 1).ToString()));
				}
			}
		}

		// 2017-07-27
		private void RefreshSheetStock_Allalor()
		{
			// Walks m_dtTable in order. After a successful lookup, SetAllalorKeepStock copies its
			// result to other rows of the same product, so that product is not looked up again.
			if (m_dtTable == null)
			{
				return;
			}

			if (m_dtTable.Rows.Count == 0)
			{
				return;
			}

			for (int i = 0; i < m_dtTable.Rows.Count; i++)
			{
				DataRow dr = m_dtTable.Rows[i];

				// Only rows where both reserved columns are still null are computed. Rows that
				// were already filled, including through AutoKeepStockLine_Allalor, are skipped.
				if (dr["keep_ord_qty"] == DBNull.Value && dr["keepqty"] == DBNull.Value)
				{
					SetAllalorKeepStock(dr);
				}
			}
		}
		
		// 2017-07-27
		private void SetAllalorKeepStock(DataRow _nRow)
		{
			// Product codes of 1 or below get null keep values and no lookup. The cast needs pcode
			// to hold a boxed int.
			if ((int)_nRow["pcode"] <= 1)
			{
				_nRow["keep_ord_qty"] = DBNull.Value;
				_nRow["keepqty"] = DBNull.Value;
				return;
			}

			// Stock is read for the login office unless exactly one office is chosen in fbOffices.
			// A multi-office selection also falls back to the login office.
			int sOCode = GVar.LoginUser.OfficeCode;

			if (fbOffices.Code != "" && fbOffices.Code != null)
			{
				if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
				{
					sOCode = int.Parse(fbOffices.Code);
				}
			}

			double dQty = 0;
			double? dCurrentQty = StockCurrentTable.GetRowStock_Allalor((int)_nRow["pcode"], sOCode);

			// When no current stock is found both fields stay null, so the row is tried again on
			// the next pass.
			if (!dCurrentQty.HasValue)
			{
				_nRow["keep_ord_qty"] = DBNull.Value;
				_nRow["keepqty"] = DBNull.Value;
				return;
			}

			double dOrderQty = StockCurrentTable.GetOrderQty_Allalor((int)_nRow["pcode"], 0);

			// Example: current stock 50 and order quantity 12 give keepqty 38, with keep_ord_qty
			// holding the 12.
			dQty = (double)dCurrentQty.Value - dOrderQty;

			_nRow["keep_ord_qty"] = dOrderQty;
			_nRow["keepqty"] = dQty;
			// AcceptChanges clears the row's modified state, so these computed values do not show
			// up as pending changes in m_dtTable.
			_nRow.AcceptChanges();

			AutoKeepStockLine_Allalor(_nRow);
		}

		// 2017-07-27
		private void AutoKeepStockLine_Allalor(DataRow _dtRow)
		{
			if (m_dtTable == null)
			{
				return;
			}

			if (m_dtTable.Rows.Count > 0)
			{
				string sCon = string.Empty;
				sCon = sCon + " pcode = " + _dtRow["pcode"].ToString();
				// Selects every row with the same pcode. Only rows still null in both fields are
				// filled, so rows already computed, including the source row, are left as they
				// are.
				DataRow[] drs = m_dtTable.Select(sCon);
				if (drs.Length > 0)
				{
					for (int i = 0; i < drs.Length; i++)
					{
						if (drs[i]["keep_ord_qty"] == DBNull.Value && drs[i]["keepqty"] == DBNull.Value)
						{
							if (_dtRow["keepqty"] == DBNull.Value)
							{
								drs[i]["keep_ord_qty"] = DBNull.Value;
								drs[i]["keepqty"] = DBNull.Value;
							}
							else
							{
								// The casts need both source fields to hold doubles, which
								// SetAllalorKeepStock writes just before calling this.
								drs[i]["keep_ord_qty"] = (double)_dtRow["keep_ord_qty"];
								drs[i]["keepqty"] = (double)_dtRow["keepqty"];
							}

							drs[i].AcceptChanges();
						}
					}
				}
			}
		}

		private void chkKeepQty_Click(object sender, RoutedEventArgs e)
		{
			// The checkbox state is stored in the form settings before the refresh, so the refresh
			// sees the new value.
			m_cfgForm.SetValue("chkKeepQty", chkKeepQty.IsChecked.ToString());
			RefreshSheet(false, false);
		}

		/// <summary>
		/// 오늘자 피킹건에 대한 별도 쿼리
		/// </summary>
		private void SetPickingQty()
		{
			// The cache is cleared first, so GetPickingQty returns 0 if no table comes back.
			m_dtTable_picking = null;

			string sql = string.Empty;

			sql = "SELECT d.pcode, IFNULL(SUM(d.qty), 0) AS qty";
			sql += " FROM sale_ord_m AS m";
			sql += " INNER JOIN sale_ord_d AS d ON m.midx = d.midx";
			sql += " INNER JOIN product_m AS p ON d.pcode = p.code";
			sql += " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code";
			sql += " WHERE";
			// Only today's sale orders count, with the date written as yyyy-MM-dd, and only lines
			// with a non-empty picking_num.
			sql += " m.orddate = '" + DateTime.Today.ToString("yyyy-MM-dd") + "'";

			// Only a single selected office adds an office filter; a multi-office selection sums
			// across all offices.
			if (fbOffices.Code != "" && fbOffices.Code != null)
			{
				if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
				{
					sql += " AND m.ocode = " + fbOffices.Code;
				}
			}
			sql += " AND d.picking_num <> ''";
			// Hidden products and set products are left out.
			sql += " AND p.hidden = 0";
			sql += " AND p.set_yn = 0 ";
			if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
			{
				if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
				{
					sql += " AND d.pcode = " + fbProduct.Code;
				}
				else
				{
					if (fbProduct.Text != string.Empty)
					{
						sql += " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
					}

					if (cmbProductCategory.SelectedIndex > 0)
					{
						sql += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
					}

					/* 규격/사이즈가 있으면 추가해서 검색 대상을 제한한다 */
					if (txtNorm.Text != string.Empty)
					{
						sql += " AND p.norm LIKE '%" + EscapeSqlText(txtNorm.Text) + "'";
					}
				}
			}
			else
			{
				sql += String.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);
				if (txtNorm.Text != string.Empty)
				{
					sql += " AND p.norm LIKE '%" + EscapeSqlText(txtNorm.Text) + "'";
				}
			}

			if (cmbProductCategory2.SelectedIndex > 0)
			{
				sql += " AND p.prod_cate_code2 = " + cmbProductCategory2.SelectedValue?.ToString();
			}
			if (cmbProductCategory3.SelectedIndex > 0)
			{
				sql += " AND p.prod_cate_code3 = " + cmbProductCategory3.SelectedValue?.ToString();
			}
			if (cmbProdVat.SelectedIndex > 0)
			{
				sql += " AND p.tax_yn = " + (cmbProdVat.SelectedIndex - 1);
			}
			// Grouping by pcode gives at most one row per product, which the lookup in
			// GetPickingQty relies on.
			sql += " GROUP BY d.pcode";
			
			m_dtTable_picking = GVar.Db.GetDataTable(sql, true, true);
		}

		/// <summary>
		/// 오늘 재고 가실행건 피킹 수량 가져오기
		/// </summary>
		/// <param name="_sPcode"></param>
		/// <returns></returns>
		private double GetPickingQty(string _sPcode)
		{
			double dPickingQty = 0;

			if (m_dtTable_picking != null && m_dtTable_picking.Rows.Count > 0)
			{
				// _sPcode goes straight into the filter expression, so it must be a numeric code.
				// No match, or more than one match, gives 0.
				System.Data.DataRow[] rows = m_dtTable_picking.Select(" pcode = " + _sPcode);
				if (rows.Length == 1)
				{
					dPickingQty = double.Parse(rows[0]["qty"].ToString());
				}
			}

			return dPickingQty;
		}

		/// <summary>
		/// 미입고잔량(전체) 가져오기
		/// </summary>
		private void SetOrderQty()
		{
			m_dtTable_order = null;

			string sql = string.Empty;

			// Sums the outstanding quantity per product, ordered minus received, across buy orders
			// of any date. The WHERE keeps only lines with a positive remainder, so an
			// over-received line such as qty 10 with 12 received does not reduce another line's
			// 40.
			sql = "SELECT d.pcode, IFNULL(SUM(d.qty - d.out_tot_qty), 0) AS qty";
			sql += " FROM buy_ord_m AS m";
			sql += " INNER JOIN buy_ord_d AS d ON m.midx = d.midx";
			sql += " INNER JOIN product_m AS p ON d.pcode = p.code";
			sql += " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code";
			sql += " WHERE";
			sql += " d.qty - d.out_tot_qty > 0";

			if (fbOffices.Code != "" && fbOffices.Code != null)
			{
				if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null)
				{
					sql += " AND m.ocode = " + fbOffices.Code;
				}
			}
			sql += " AND p.hidden = 0";
			sql += " AND p.set_yn = 0 ";
			if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
			{
				if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0)
				{
					sql += " AND d.pcode = " + fbProduct.Code;
				}
				else
				{
					if (fbProduct.Text != string.Empty)
					{
						sql += " AND p.name LIKE '" + EscapeSqlText(fbProduct.Text) + "'";
					}

					if (cmbProductCategory.SelectedIndex > 0)
					{
						sql += " AND pc.code2 LIKE '" + cmbProductCategory.SelectedValue?.ToString() + "%'";
					}

					/* 규격/사이즈가 있으면 추가해서 검색 대상을 제한한다 */
					if (txtNorm.Text != string.Empty)
					{
						sql += " AND p.norm LIKE '%" + EscapeSqlText(txtNorm.Text) + "'";
					}
				}
			}
			else
			{
				sql += String.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);
				if (txtNorm.Text != string.Empty)
				{
					sql += " AND p.norm LIKE '%" + EscapeSqlText(txtNorm.Text) + "'";
				}
			}

			if (cmbProductCategory2.SelectedIndex > 0)
			{
				sql += " AND p.prod_cate_code2 = " + cmbProductCategory2.SelectedValue?.ToString();
			}
			if (cmbProductCategory3.SelectedIndex > 0)
			{
				sql += " AND p.prod_cate_code3 = " + cmbProductCategory3.SelectedValue?.ToString();
			}
			if (cmbProdVat.SelectedIndex > 0)
			{
				sql += " AND p.tax_yn = " + (cmbProdVat.SelectedIndex - 1);
			}
			sql += " GROUP BY d.pcode";

			m_dtTable_order = GVar.Db.GetDataTable(sql, true, true);
		}

		/// <summary>
		/// 오늘 재고 가실행건 미입고잔량 가져오기
		/// </summary>
		/// <param name="_sPcode"></param>
		/// <returns></returns>
		private double GetOrderQty(string _sPcode)
		{
			double dOrderQty = 0;

			if (m_dtTable_order != null && m_dtTable_order.Rows.Count > 0)
			{
				// Uses the same rules as GetPickingQty: the result is 0 when the cache is missing
				// or empty, or when there is no single match.
				System.Data.DataRow[] rows = m_dtTable_order.Select(" pcode = " + _sPcode);
				if (rows.Length == 1)
				{
					dOrderQty = double.Parse(rows[0]["qty"].ToString());
				}
			}

			return dOrderQty;
		}

		private void fbOffices_AfterFind(object sender, bool succ)
		{
			if (succ)
			{
				// The old results are dropped before the storehouse lists and the sheet are
				// rebuilt.
				dataGrid1.ItemsSource = null;

				// With the AddonGoldentr option the multi-select storehouse combo is refilled and
				// its current text is passed on to InitLoadPlace. Otherwise the single storehouse
				// combo is used.
				if (GVar.ConfigDB.AddonGoldentr)
				{
					string textValue = "";
					textValue = FillComboBoxUtil.GetComboBoxEditString(cmbStoreHouses_Multi);

					if (fbOffices.ResultMutiCode != "" && fbOffices.ResultDataTable.Rows.Count > 0)
					{
						FillComboBoxUtil.Fill(cmbStoreHouses_Multi, DbObject.StoreHousesTable.GetFillComboBoxMultiData(fbOffices.ResultMutiCode, ""), FillComboBoxUtil.TopItemType.ALL);
						InitLoadPlace(fbOffices.ResultMutiCode, cmbStoreHouses.SelectedValue, textValue);
					}
					else
					{
						// A single office is turned into the same fragment form as a multi-office
						// result by prefixing "=" to its code.
						FillComboBoxUtil.Fill(cmbStoreHouses_Multi, DbObject.StoreHousesTable.GetFillComboBoxMultiData("=" + fbOffices.Code, ""), FillComboBoxUtil.TopItemType.ALL);
						InitLoadPlace(int.Parse(fbOffices.Code), cmbStoreHouses.SelectedValue, textValue);
					}
				}
				else
				{
					// 2017-07-27
					if (fbOffices.ResultMutiCode != "" && fbOffices.ResultDataTable.Rows.Count > 0)
					{
						FillComboBoxUtil.Fill(cmbStoreHouses, DbObject.StoreHousesTable.GetFillComboBoxMultiData(fbOffices.ResultMutiCode, ""), FillComboBoxUtil.TopItemType.ALL, null);
						InitLoadPlace(fbOffices.ResultMutiCode, cmbStoreHouses.SelectedValue, "");
					}
					else
					{
						// For one office without the add-on, the login user's storehouse is
						// preselected.
						FillComboBoxUtil.Fill(cmbStoreHouses, DbObject.StoreHousesTable.GetFillComboBoxData(int.Parse(fbOffices.Code), ""), FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);
						InitLoadPlace(int.Parse(fbOffices.Code), cmbStoreHouses.SelectedValue, "");
					}
				}
				RefreshSheet(false, false);
			}
		}

		private void fbCustomersBuy_AfterFind(object sender, bool succ)
		{
			if (!succ) return;

			// A successful find reruns the query through the query button's click.
			ControlsUtil.PerformClick(btnQuery);
		}

		private void cmbProdType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// A change with no removed item, such as the first selection, is ignored. So is a
			// change on an empty list.
			if (e.RemovedItems.Count == 0 || cmbProdType.Items.Count == 0)
			{
				return;
			}

			if (cmbProdType.SelectedValue != null)
			{
				m_cfgForm.SetValue("cmbProdType", cmbProdType.SelectedValue.ToString());
			}
			else
			{
				// A null selection writes the stored value back (default -1), so the saved choice
				// stays as it was.
				m_cfgForm.SetValue("cmbProdType", m_cfgForm.GetValue("cmbProdType", "-1"));
			}

			RefreshSheet(false, false);
		}

		private void cmbProdVat_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// As with the product type combo, a change with no removed item does not requery.
			if (e.RemovedItems.Count == 0)
			{
				return;
			}
			ControlsUtil.PerformClick(btnQuery);
		}

		private void dataview_HiddenColumnChooser(object sender, RoutedEventArgs e)
		{
			// If col_lastdate is among the columns listed in the column chooser, its VisibleIndex
			// is saved under StockFinalReport_lastdate_idx in the grid settings.
			foreach (ColumnBase columnBase in dataGrid1.View.ColumnChooserColumns)
			{
				GridColumn gc = (GridColumn)columnBase;
				if (gc == col_lastdate)
				{
					m_cfgGrid.SetValue("StockFinalReport_lastdate_idx", col_lastdate.VisibleIndex.ToString());
				}
			}
		}

		//아래쪽 전체 재고조정 버튼 클릭
		private void btnStockOffset_Click(object sender, RoutedEventArgs e)
		{
			// Stock offset runs only with the subtotal view checked; otherwise a message is shown
			// and nothing else happens.
			if (!chkSubTotal.IsChecked.Value)
			{
				MessageBox.Show("상단 검색조건의 [소계 보기]에 체크된 상태에서만 가능합니다!", GMod.GetApplicationProductName());
				return;
			}
			StockOffset();
		}

		//재고 조정기능
		private bool StockOffset()
		{
			// Returns false when validation fails, when nothing is copied, or when the dialog is
			// not confirmed. Only a confirmed dialog refreshes the sheet and returns true.
			if (!IsValidDataCopy())
			{
				return false;
			}
			var copyRows = CopySelectedRows();

			// An empty copy shows the no-negative-stock message and stops before any dialog opens.
			if (copyRows.Rows.Count <= 0)
			{
				MessageBox.Show("조회된 자료에 마이너스 재고 내역이 없습니다.", GMod.GetApplicationProductName());
				return false;
			}
			bool? result = new GoldenSaleOfficeDialog(GVar.LoginUser.OfficeCode, copyRows)
			{
				Owner = Owner
			}.ShowDialog();
			// A null or false dialog result counts as a cancel and leaves the sheet as it is.
			if (result != true)
			{
				return false;
			}
			RefreshSheet(false, false);
			return true;
		}
	}
}
