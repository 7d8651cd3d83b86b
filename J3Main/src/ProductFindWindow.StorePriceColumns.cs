/*
 * Builds and fills the extra columns of the product search grid in three families, each keyed by a
 * field-name prefix: per-warehouse stock ("addstore_"), multi-price slots ("addMutil_") and
 * customer price slots ("addCustP_"). Each family's definition rows are loaded once into a cached
 * DataTable field (m_dtStoreHouses, m_dtMutilPrice, m_dtCustPriceNo) and reloaded lazily when that
 * field is null. A Refresh or Delete method rebuilds the grid columns, a _DtTable method adds
 * same-named double columns with default 0 to m_helper.m_dtTable, and an InData method writes
 * values into those columns. The grid FieldName and the data column name are the same
 * prefix-plus-code string, so the data columns must exist before the InData methods write to them
 * by name. DispRealMPriceInfo turns one multi_price row into a displayed price for both the
 * multi-price and customer-price families.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Data;

using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;

namespace J3Main
{
	public partial class ProductFindWindow : Window, IFindWindow
	{
		/// <summary>
		/// Removes the existing "addstore_" grid columns and appends one numeric column per
		/// warehouse row. The starting visible index comes from the column count read before the
		/// delete, so it still counts the removed store columns.
		/// </summary>
		private void RefreshStoreHouses()
		{
			int iFixedCnt = 0;
			int iVisibleCnt = this.dataGrid1.Columns.Count - 1;
			int iInsertCnt = this.dataGrid1.Columns.Count;

			int iSeqNo = 0;


			DeleteStoreHouses();

			// If the lazy load still leaves the table null, the method returns with the old store
			// columns already removed and no new ones added.
			if (m_dtStoreHouses == null)
			{
				InitStoreHouses();
				if (m_dtStoreHouses == null)
				{
					return;
				}
			}

			// The counter i only sets how many passes run; iSeqNo indexes the rows from 0, so each
			// warehouse row is visited once.
			for (int i = 1; i <= m_dtStoreHouses.Rows.Count; i++)
			{
				DataRow drow = m_dtStoreHouses.Rows[iSeqNo];
				GridColumn gridColumn = new GridColumn();
				// The header is the warehouse name with a fixed suffix.
				gridColumn.Header = ((object)drow["name"].ToString()) + " 재고";
				gridColumn.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
				// For a warehouse with code 3 this gives "addstore_3". RefreshStoreHouses_DtTable
				// and InDataStore build the same string, so the three methods must keep the same
				// format.
				gridColumn.FieldName = "addstore_" + drow["code"].ToString();
				gridColumn.Name = "addstore_" + drow["code"].ToString();
				gridColumn.VisibleIndex = iVisibleCnt++;
				gridColumn.Visible = true;
				((Collection<GridColumn>)this.dataGrid1.Columns).Add(gridColumn);
				// Formats the column as a number with the configured quantity decimal count.
				this.dataGrid1.SetColumnTypeNumber(gridColumn.Name, GVar.ConfigDB.OptQtyDecNum, true, false, true, false); // 2015.04.08
				iSeqNo++;
			}
		}
		
		/// <summary>
		/// Works in two passes. The first pass stores the matching field names in an array laid out
		/// by column index, with empty strings for the other columns. The second pass removes each
		/// match by field name, so removals never shift the indexes the first pass reads. The
		/// Length &gt; 9 check keeps Substring from throwing on short names, and it skips a bare
		/// prefix that has no code after it.
		/// </summary>
		private void DeleteStoreHouses()
		{
			string[] srColName = new string[this.dataGrid1.Columns.Count];
			for (int i = 0; i <= this.dataGrid1.Columns.Count - 1; i++)
			{
				srColName[i] = string.Empty;
				if (((Collection<GridColumn>)this.dataGrid1.Columns)[i].FieldName.ToString().Length > 9 && ((Collection<GridColumn>)this.dataGrid1.Columns)[i].FieldName.ToString().Substring(0, 9) == "addstore_")
				{
					srColName[i] = ((Collection<GridColumn>)this.dataGrid1.Columns)[i].FieldName.ToString();
				}
			}
			for (int i = 0; i < srColName.Length; i++)
			{
				if (srColName[i] != string.Empty)
				{
					((Collection<GridColumn>)this.dataGrid1.Columns).Remove(((ColumnCollectionBase<GridColumn>)this.dataGrid1.Columns).GetColumnByFieldName(srColName[i]));
				}
			}
		}

		/// <summary>
		/// Copies current stock quantities into the "addstore_" cells of m_helper.m_dtTable. Only
		/// rows whose stock_mng_yn is true get values. Other rows, and warehouse/product pairs with
		/// no stock row, keep their existing value, which starts at the column default of 0.
		/// </summary>
		private void InDataStore()
		{
			string sSql = string.Empty;
			string sSql1 = string.Empty;
			string sWhere = string.Empty;

			System.Data.DataTable dt = null;

			if (!GVar.ConfigDB.OptUseStockShare)
			{
				// Without stock sharing, the query reads only this company's rows (ocode =
				// m_iOcode).
				sSql = "SELECT a.pcode, a.ocode, a.scode, a.qty FROM stock_current AS a";
				sSql = sSql + " WHERE a.ocode = " + m_iOcode.ToString();
			}
			else
			{
				// With stock sharing, quantities are summed across companies, so the result has
				// one row per product and warehouse and no ocode column.
				sSql = "SELECT a.pcode, a.scode, SUM(a.qty) AS qty FROM stock_current AS a";
				sSql += " GROUP BY a.pcode, a.scode";
			}
			dt = GVar.Db.GetDataTable(sSql, true, false);
			if ((dt != null) && (dt.Rows.Count > 0))
			{
				for (int i = 0; i < m_helper.m_dtTable.Rows.Count; i++)
				{
					int iCnt;

					DataRow drowR = m_helper.m_dtTable.Rows[i];

					// A direct bool cast: a DBNull in this column throws InvalidCastException.
					if ((bool)drowR["stock_mng_yn"])
					{
						for (iCnt = 0; iCnt < m_dtStoreHouses.Rows.Count; iCnt++)
						{
							// The filter is rebuilt for each warehouse. In shared mode "1=1"
							// stands where the ocode test would go, so the " AND" clauses that
							// follow still form a valid expression. Example: ocode 5, warehouse 2
							// and product 1001 give " ocode = 5 AND scode = 2 AND pcode = 1001".
							sWhere = string.Empty;
							if (GVar.ConfigDB.OptUseStockShare)
							{
								sWhere += " 1=1 ";
							}
							else
							{
								sWhere = sWhere + " ocode = " + m_iOcode.ToString();
							}
							sWhere = sWhere + " AND scode = " + m_dtStoreHouses.Rows[iCnt]["code"].ToString();
							sWhere = sWhere + " AND pcode = " + drowR["pcode"].ToString();

							System.Data.DataRow[] drows = dt.Select(sWhere);
							// A value is written only when exactly one row matches. In shared mode
							// the GROUP BY allows at most one row per product and warehouse.
							if (drows.Length == 1)
							{
								drowR["addstore_" + m_dtStoreHouses.Rows[iCnt]["code"].ToString()] = double.Parse(drows[0]["qty"].ToString());
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds one double column per warehouse to m_helper.m_dtTable, with default 0, so
		/// InDataStore can write the quantities by name. DataColumnCollection.Add throws
		/// DuplicateNameException if a column with the same name already exists.
		/// </summary>
		private void RefreshStoreHouses_DtTable()
		{
			if (m_dtStoreHouses == null)
			{
				InitStoreHouses();
				if (m_dtStoreHouses == null)
				{
					return;
				}
			}

			int iSeqNo = 0;
			for (int i = 1; i <= m_dtStoreHouses.Rows.Count; i++)
			{
				DataRow drow = m_dtStoreHouses.Rows[iSeqNo];
				
				// When the helper table is null the loop still runs but adds nothing.
				if (m_helper.m_dtTable != null)
				{
					DataColumn dt = new DataColumn("addstore_" + drow["code"].ToString(), typeof(double));
					dt.DefaultValue = 0;
					m_helper.m_dtTable.Columns.Add(dt);
				}

				iSeqNo++;
			}
		}

		/// <summary>
		/// Saves the checkbox state under a fixed config key, in the parent's config form when
		/// there is one and otherwise in this window's own. It then re-runs the search by raising
		/// Click on btnQuery. IsChecked is a bool?, so the stored text is "True", "False", or empty
		/// for null.
		/// </summary>
		private void chkViewZero_Click(object sender, RoutedEventArgs e)
		{
			if (this.m_cfgForm_Parent != null)
			{
				this.m_cfgForm_Parent.SetValue("재고0제외", chkViewZero.IsChecked.ToString());
			}
			else
			{
				this.m_cfgForm.SetValue("재고0제외", chkViewZero.IsChecked.ToString());
			}

			this.btnQuery.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
		}

		/// <summary>
		/// Applies the saved grid layout m_cfgGrid only when user_grid_config has at least one row
		/// for this menu id and the logged-in user.
		/// </summary>
		private void ChangeLayoutGrid()
		{
			string sSql = string.Empty;
			string sMenuName = string.Empty;
			string cnt = string.Empty;

			sMenuName = this.m_cfgForm.GetID().ToString();

			sSql = "";
			sSql = "SELECT COUNT(*) as cnt FROM user_grid_config AS a";
			sSql += " WHERE";
			// Doubles backslashes and single quotes so the menu name stays a single string
			// literal.
			sSql = sSql + " a.menu_name = '" + sMenuName.Replace("\\", "\\\\").Replace("'", "''") + "'";
			sSql = sSql + " AND a.user_code = " + GVar.LoginUser.UserCode.ToString();

			cnt = GVar.Db.ExecuteScalar(sSql, false);
			// An empty scalar result skips the layout. A non-numeric result would make
			// double.Parse throw.
			if ((cnt != "") && (double.Parse(cnt) > 0))
			{
				this.dataGrid1.ChangeLayout(this.m_cfgGrid);
			}
		}

		/// <summary>
		/// Loads the visible multi-price slots for the company, ordered by seq. BOTH mode reads the
		/// biztype 1 slots. Because b.hidden = 0 sits in the join condition, a hidden name row does
		/// not join. The slot then gets viewyn 0 from IFNULL and is dropped by the outer viewyn = 1
		/// filter.
		/// </summary>
		private void InitMutilPrice()
		{
			System.Data.DataTable dt = null;
			string sSql = string.Empty;

			sSql = "";
			
			sSql += "SELECT a.seq,";
			// A slot with a blank name is shown as fixed text followed by its seq number.
			sSql += " CASE a.pricename WHEN '' THEN CONCAT('다중단가', CAST(a.seq AS CHAR)) ELSE a.pricename END AS pricename, a.hidden";
			sSql += " FROM";
			sSql += " (SELECT a.ocode, a.biztype, IFNULL(b.pricename, '') AS pricename, a.seq, IFNULL(b.viewyn, 0) AS viewyn, b.hidden";
			sSql += " FROM multi_price AS a";
			sSql += " LEFT JOIN multi_price_name AS b ON a.biztype = b.biztype AND a.seq = b.seq";
			sSql += " AND b.hidden = 0";
			sSql += " WHERE";
			sSql = sSql + " a.ocode = " + m_iOcode.ToString();
			if (m_parms.BizMode == BizMode.BOTH)
			{
				sSql += " AND a.biztype = 1";
			}
			else
			{
				sSql = sSql + " AND a.biztype = " + ((int)m_parms.BizMode).ToString();
			}
			sSql += " GROUP BY a.ocode, a.biztype, IFNULL(b.pricename, ''), a.seq, IFNULL(b.viewyn, 1), b.hidden) AS a";
			sSql += " WHERE";
			sSql += " a.viewyn = 1";
			sSql += " ORDER BY a.seq ASC";
			m_dtMutilPrice = GVar.Db.GetDataTable(sSql, true, false);
		}

		/// <summary>
		/// Rebuilds the "addMutil_" grid columns the same way RefreshStoreHouses rebuilds the store
		/// columns. Here no VisibleIndex is set, the columns appear in the column chooser, and
		/// amount decimals are used.
		/// </summary>
		private void RefreshMutilPrice()
		{
			int iFixedCnt = 0;
			int iVisibleCnt = this.dataGrid1.Columns.Count;
			int iInsertCnt = this.dataGrid1.Columns.Count;

			int iSeqNo = 0;

			DeleteMutilPrice();

			if (m_dtMutilPrice == null)
			{
				InitMutilPrice();
				if (m_dtMutilPrice == null)
				{
					return;
				}
			}

			for (int i = 1; i <= m_dtMutilPrice.Rows.Count; i++)
			{
				DataRow drow = m_dtMutilPrice.Rows[iSeqNo];
				GridColumn gridColumn = new GridColumn();
				gridColumn.Header = drow["pricename"].ToString();
				gridColumn.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
				// For seq 2 this gives "addMutil_2". InDataMutil builds the same name from
				// multi_price.seq.
				gridColumn.FieldName = "addMutil_" + drow["seq"].ToString();
				gridColumn.Name = "addMutil_" + drow["seq"].ToString();
				gridColumn.Visible = true;
				gridColumn.ShowInColumnChooser = true;
				((Collection<GridColumn>)this.dataGrid1.Columns).Add(gridColumn);
				this.dataGrid1.SetColumnTypeNumber(gridColumn.Name, GVar.ConfigDB.OptAmtDecNum, true, false, true, false);
				iSeqNo++;
			}
		}

		/// <summary>
		/// Uses the same two-pass prefix removal as DeleteStoreHouses. "addMutil_" is also 9
		/// characters, which the Length &gt; 9 and Substring(0, 9) checks depend on.
		/// </summary>
		private void DeleteMutilPrice()
		{
			string[] srColName = new string[this.dataGrid1.Columns.Count];
			for (int i = 0; i <= this.dataGrid1.Columns.Count - 1; i++)
			{
				srColName[i] = string.Empty;
				if (((Collection<GridColumn>)this.dataGrid1.Columns)[i].FieldName.ToString().Length > 9 && ((Collection<GridColumn>)this.dataGrid1.Columns)[i].FieldName.ToString().Substring(0, 9) == "addMutil_")
				{
					srColName[i] = ((Collection<GridColumn>)this.dataGrid1.Columns)[i].FieldName.ToString();
				}

			}
			for (int i = 0; i < srColName.Length; i++)
			{
				if (srColName[i] != string.Empty)
				{
					((Collection<GridColumn>)this.dataGrid1.Columns).Remove(((ColumnCollectionBase<GridColumn>)this.dataGrid1.Columns).GetColumnByFieldName(srColName[i]));
				}
			}
		}

		/// <summary>
		/// Adds one double column with default 0 per visible price slot, named to match the grid
		/// columns built by RefreshMutilPrice.
		/// </summary>
		private void RefreshMutilPrice_DtTable()
		{
			if (m_dtMutilPrice == null)
			{
				InitMutilPrice();
				if (m_dtMutilPrice == null)
				{
					return;
				}
			}

			int iSeqNo = 0;
			for (int i = 1; i <= m_dtMutilPrice.Rows.Count; i++)
			{
				DataRow drow = m_dtMutilPrice.Rows[iSeqNo];

				if (m_helper.m_dtTable != null)
				{
					DataColumn dt = new DataColumn("addMutil_" + drow["seq"].ToString(), typeof(double));
					dt.DefaultValue = 0;
					m_helper.m_dtTable.Columns.Add(dt);
				}

				iSeqNo++;
			}
		}

		/// <summary>
		/// Rebuilds only the families whose m_b field and matching argument are both true. All
		/// chosen families are deleted first and then re-added in the order store, multi, customer,
		/// so their columns are appended in that order. When a lazy load leaves a table null, that
		/// family is skipped rather than ending the method.
		/// </summary>
		private void RefreshAddColCombin(bool bStroe, bool bMutil, bool bCustP)
		{
			int iFixedCnt = 0;

			// 2015.04.08
			if (m_bStoreHouses && bStroe)
			{
				DeleteStoreHouses();
			}
			if (m_bMutilPrice && bMutil)
			{
				DeleteMutilPrice();
			}
			if (m_bCustPriceNo && bCustP)
			{ 
				DeleteCustPrice();
			}
			// 2015.04.08

			if ((m_bStoreHouses && bStroe) || (m_bMutilPrice && bMutil) || (m_bCustPriceNo && bCustP)) // 2015.04.08 
			{
				if (m_bStoreHouses && bStroe)
				{
					if (m_dtStoreHouses == null)
					{
						InitStoreHouses();
					}
					if (m_dtStoreHouses != null)
					{
						int iSeqNo = 0;
						for (int i = 1; i <= m_dtStoreHouses.Rows.Count; i++)
						{
							DataRow drow = m_dtStoreHouses.Rows[iSeqNo];
							GridColumn gridColumn = new GridColumn();
							gridColumn.Header = ((object)drow["name"].ToString()) + " 재고";
							gridColumn.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
							gridColumn.FieldName = "addstore_" + drow["code"].ToString();
							gridColumn.Name = "addstore_" + drow["code"].ToString();
							gridColumn.Visible = true;
							gridColumn.ShowInColumnChooser = true;
							((Collection<GridColumn>)this.dataGrid1.Columns).Add(gridColumn);
							this.dataGrid1.SetColumnTypeNumber(gridColumn.Name, GVar.ConfigDB.OptQtyDecNum, true, false, true, false); // 2015.04.08
							iSeqNo++;
						}
					}
				}

				if (m_bMutilPrice && bMutil)
				{
					if (m_dtMutilPrice == null)
					{
						InitMutilPrice();
					}
					if (m_dtMutilPrice != null)
					{
						int iSeqNo = 0;
						for (int i = 1; i <= m_dtMutilPrice.Rows.Count; i++)
						{
							DataRow drow = m_dtMutilPrice.Rows[iSeqNo];

							GridColumn gridColumn = new GridColumn();
							gridColumn.Header = drow["pricename"].ToString();
							gridColumn.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
							gridColumn.FieldName = "addMutil_" + drow["seq"].ToString();
							gridColumn.Name = "addMutil_" + drow["seq"].ToString();
							gridColumn.Visible = true;
							gridColumn.ShowInColumnChooser = true;
							((Collection<GridColumn>)this.dataGrid1.Columns).Add(gridColumn);
							this.dataGrid1.SetColumnTypeNumber(gridColumn.Name, GVar.ConfigDB.OptAmtDecNum, true, false, true, false); // 2015.04.08
							iSeqNo++;
						}
					}
				}

				// Customer columns are built only when m_dtCustPriceNo is already loaded, because
				// this method does not call InitCustPrice. The two fixed columns stay out of the
				// column chooser, and RefreshCustPrice_DtTable later sets which of them is
				// visible.
				if (m_bCustPriceNo && bCustP)
				{
					if (m_dtCustPriceNo != null)
					{
						GridColumn gridColumn = new GridColumn();
						gridColumn.Header = "거래처매입단가";
						gridColumn.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
						gridColumn.FieldName = "addCustP_1";
						gridColumn.Name = "addCustP_1";
						gridColumn.Visible = true;
						gridColumn.ShowInColumnChooser = false;
						((Collection<GridColumn>)this.dataGrid1.Columns).Add(gridColumn);
						this.dataGrid1.SetColumnTypeNumber(gridColumn.Name, GVar.ConfigDB.OptAmtDecNum, true, false, true, false); // 2015.04.08

						gridColumn = new GridColumn();
						gridColumn.Header = "거래처매출단가";
						gridColumn.HorizontalHeaderContentAlignment = HorizontalAlignment.Center;
						gridColumn.FieldName = "addCustP_2";
						gridColumn.Name = "addCustP_2";
						gridColumn.Visible = true;
						gridColumn.ShowInColumnChooser = false;
						((Collection<GridColumn>)this.dataGrid1.Columns).Add(gridColumn);
						this.dataGrid1.SetColumnTypeNumber(gridColumn.Name, GVar.ConfigDB.OptAmtDecNum, true, false, true, false); // 2015.04.08
					}
				}
			}
		}

		/// <summary>
		/// Fills the "addMutil_" cells from multi_price. The b.viewyn = 1 test in WHERE drops any
		/// row without a visible name row, so the left join acts as an inner join. Product rows are
		/// matched on the result table's "code" column, and each price row found is run through
		/// DispRealMPriceInfo into the column for its seq.
		/// </summary>
		private void InDataMutil()
		{
			string sSql = string.Empty;

			System.Data.DataTable dt = null;

			int iCnt;

			sSql = "SELECT a.pcode, a.nidx, a.ocode, a.biztype, a.seq, a.price, a.price_type FROM multi_price AS a";
			sSql += " LEFT JOIN multi_price_name AS b ON a.biztype = b.biztype AND a.seq = b.seq";
			sSql += " AND b.hidden = 0";
			sSql += " WHERE";
			sSql = sSql + " a.ocode = " + m_iOcode.ToString();
			sSql += " AND b.viewyn = 1";
			if (m_parms.BizMode == BizMode.BOTH)
			{
				sSql += " AND a.biztype = 1";
			}
			else
			{
				sSql = sSql + " AND a.biztype = " + ((int)m_parms.BizMode).ToString();
			}
			sSql += " ORDER BY a.pcode, a.seq";

			dt = GVar.Db.GetDataTable(sSql, true, false);
			if ((dt != null) && (dt.Rows.Count > 0))
			{
				for (iCnt = 0; iCnt < m_helper.m_dtTable.Rows.Count; iCnt++)
				{
					DataRow drowR = m_helper.m_dtTable.Rows[iCnt];
					System.Data.DataRow[] drows = dt.Select(" pcode = " + drowR["code"].ToString());
					if (drows.Length > 0)
					{
						foreach (DataRow drowD in drows)
						{
							int iSeqno = GMod.ConvertToInt(drowD["seq"].ToString());

							if (drowR["addMutil_" + iSeqno.ToString()] != null) // 2015.04.08
							{
								drowR["addMutil_" + iSeqno.ToString()] = DispRealMPriceInfo(drowR, drowD);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Computes a displayed price from a product row and one multi_price row. price_type 0 uses
		/// the stored price as is, 1 adds it to a base price, and 2 takes it as a percentage of the
		/// base price, rounded to OptPriceDecNum decimals. Any other type returns 0.
		/// </summary>
		private double DispRealMPriceInfo(System.Data.DataRow _dtrow, System.Data.DataRow _dtrow_multi)
		{
			double _retDB = 0;
			double _dbtmpPrice = 0;
			double _Mprice = 0;
			int _iPriceType;
			int _iCopyFrom = 1;

			_Mprice = double.Parse(_dtrow_multi["price"].ToString());
			_iPriceType = int.Parse(_dtrow_multi["price_type"].ToString());

			// Chooses which config key sets the base price: the Sale key for BOTH and SALE, the
			// Buy key for BUY. Any other mode keeps the default of 1, which means saleprice.
			// int.Parse throws if the config value is not an integer.
			if (m_parms.BizMode == BizMode.BOTH)
			{
				_iCopyFrom = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Sale", "0"));
			}
			else if (m_parms.BizMode == BizMode.SALE)
			{
				_iCopyFrom = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Sale", "0"));
			}
			else if (m_parms.BizMode == BizMode.BUY)
			{
				_iCopyFrom = int.Parse(GVar.ConfigDB.GetValue("다중단가계산기준Buy", "0"));
			}

			// 0 selects buyprice, 1 saleprice and 2 baseprice. Any other value leaves the base at
			// 0.
			switch (_iCopyFrom)
			{
				case 0:
					_dbtmpPrice = double.Parse(_dtrow["buyprice"].ToString());
					break;
				case 1:
					_dbtmpPrice = double.Parse(_dtrow["saleprice"].ToString());
					break;
				case 2:
					_dbtmpPrice = double.Parse(_dtrow["baseprice"].ToString());
					break;
			}

			if (_iPriceType == 0)
			{
				_retDB = _Mprice;
			}
			else if (_iPriceType == 1)
			{
				_retDB = _dbtmpPrice + _Mprice;
			}
			else if (_iPriceType == 2)
			{
				// Example: base 12345 at 90 percent gives 11110.5, which rounds to 11111 when
				// OptPriceDecNum is 0, since halves round away from zero.
				_retDB = Math.Round(_dbtmpPrice * (_Mprice / 100), GVar.ConfigDB.OptPriceDecNum, MidpointRounding.AwayFromZero);
			}
			//#원단위처리(0:사용안함,1:반올림,2:올림,3:내림)
			//#원단위자리수(0이 10원단위를 의미)

			int _iVal;
			int _iTableWonType = 0;
			int _iTableWonDigit = 0;

			if (int.TryParse(GVar.ConfigDB.GetValue("원단위처리", "0"), out _iVal))
			{
				_iTableWonType = _iVal;
			}

			if (int.TryParse(GVar.ConfigDB.GetValue("원단위자리수", "0"), out _iVal))
			{
				_iTableWonDigit = _iVal;
			}

			// Unit rounding applies only to derived prices (type not 0) and only when the rounding
			// type is above 0. Unparseable config values fall back to 0, which turns the rounding
			// off.
			if (_iPriceType != 0 && _iTableWonType > 0)
			{
				// The step is 10 to the power (digit + 1): digit 0 gives 10 and digit 1 gives 100.
				// With step 10, 11111 becomes 11110 under rounding (case 1), 11120 under ceiling
				// (case 2) and 11110 under floor (case 3).
				double _dbVal = Math.Pow(10, Math.Abs(_iTableWonDigit) + 1);

				switch (_iTableWonType)
				{
					case 1:
						// 반올림
						_retDB = Math.Round(_retDB / _dbVal, MidpointRounding.AwayFromZero) * _dbVal;
						break;

					case 2:
						// 올림
						_retDB = Math.Ceiling(_retDB / _dbVal) * _dbVal;
						break;

					case 3:
						// 내림
						_retDB = Math.Floor(_retDB / _dbVal) * _dbVal;
						break;
				}
			}

			return _retDB;
		}

		/// <summary>
		/// Loads the selected customer's biztype and its buy and sale price slot numbers. When no
		/// customer is set (Ccode 0), the cache is set to null, so RefreshAddColCombin skips the
		/// customer columns and InDataCustPrice returns at once.
		/// </summary>
		private void InitCustPrice()
		{
			System.Data.DataTable dt = null;
			string sSql = string.Empty;

			if (m_parms.Ccode == 0)
			{
				m_dtCustPriceNo = null;
				return;
			}

			sSql = "";

			sSql += "SELECT";
			sSql += " a.biztype, a.buy_price_no, a.sale_price_no";
			sSql += " FROM customers AS a";
			sSql += " WHERE";
			sSql = sSql + " a.code = " + m_parms.Ccode.ToString();
			m_dtCustPriceNo = GVar.Db.GetDataTable(sSql, true, false);
		}

		/// <summary>
		/// Uses the same two-pass prefix removal for the "addCustP_" columns, whose prefix is also
		/// 9 characters long.
		/// </summary>
		private void DeleteCustPrice()
		{
			string[] srColName = new string[this.dataGrid1.Columns.Count];
			for (int i = 0; i <= this.dataGrid1.Columns.Count - 1; i++)
			{
				srColName[i] = string.Empty;
				if (((Collection<GridColumn>)this.dataGrid1.Columns)[i].FieldName.ToString().Length > 9 && ((Collection<GridColumn>)this.dataGrid1.Columns)[i].FieldName.ToString().Substring(0, 9) == "addCustP_")
				{
					srColName[i] = ((Collection<GridColumn>)this.dataGrid1.Columns)[i].FieldName.ToString();
				}

			}
			for (int i = 0; i < srColName.Length; i++)
			{
				if (srColName[i] != string.Empty)
				{
					((Collection<GridColumn>)this.dataGrid1.Columns).Remove(((ColumnCollectionBase<GridColumn>)this.dataGrid1.Columns).GetColumnByFieldName(srColName[i]));
				}
			}
		}

		/// <summary>
		/// Only the first customer row is used. biztype 0 shows only the buy column, 1 only the
		/// sale column and 2 both; any other value leaves visibility as it was. The two grid
		/// columns are reached by name, so RefreshAddColCombin must have created them first. The
		/// matching data columns are added afterwards.
		/// </summary>
		private void RefreshCustPrice_DtTable()
		{
			if (m_dtCustPriceNo == null)
			{
				InitCustPrice();
				if (m_dtCustPriceNo == null)
				{
					return;
				}
			}

			if (m_dtCustPriceNo.Rows.Count > 0)
			{
				DataRow drow = m_dtCustPriceNo.Rows[0];

				if (int.Parse(drow["biztype"].ToString()) == 0) // 매입
				{
					((ColumnCollectionBase<GridColumn>)this.dataGrid1.Columns)["addCustP_1"].Visible = true;
					((ColumnCollectionBase<GridColumn>)this.dataGrid1.Columns)["addCustP_2"].Visible = false;
				}
				else if (int.Parse(drow["biztype"].ToString()) == 1) // 매출
				{
					((ColumnCollectionBase<GridColumn>)this.dataGrid1.Columns)["addCustP_1"].Visible = false;
					((ColumnCollectionBase<GridColumn>)this.dataGrid1.Columns)["addCustP_2"].Visible = true;
				}
				else if (int.Parse(drow["biztype"].ToString()) == 2) // 매출&매입
				{
					((ColumnCollectionBase<GridColumn>)this.dataGrid1.Columns)["addCustP_1"].Visible = true;
					((ColumnCollectionBase<GridColumn>)this.dataGrid1.Columns)["addCustP_2"].Visible = true;
				}

				if (m_helper.m_dtTable != null)
				{
					DataColumn dt = new DataColumn("addCustP_1", typeof(double));
					dt.DefaultValue = 0;
					m_helper.m_dtTable.Columns.Add(dt);

					dt = new DataColumn("addCustP_2", typeof(double));
					dt.DefaultValue = 0;
					m_helper.m_dtTable.Columns.Add(dt);
				}
			}
		}

		/// <summary>
		/// Joins products with every multi_price row of the company. For each product row it fills
		/// addCustP_1 from the buy slot (biztype 0, seq buy_price_no) and addCustP_2 from the sale
		/// slot (biztype 1, seq sale_price_no). A cell is written only when exactly one row
		/// matches. DispRealMPriceInfo picks the base price from the window's BizMode, not from the
		/// slot's biztype.
		/// </summary>
		private void InDataCustPrice()
		{
			if (m_dtCustPriceNo == null)
			{
				return;
			}

			string sSql = string.Empty;

			System.Data.DataTable dt = null;

			int iCnt;

			sSql = "SELECT";
			sSql += " a.pcode, a.ocode, a.buyprice, a.saleprice, a.baseprice,";
			sSql += " IFNULL(b.price, '') AS price,";
			sSql += " IFNULL(b.price_type, '') AS price_type,";
			// Products with no multi_price row get biztype and seq of -1, so the slot filters
			// below never match them.
			sSql += " IFNULL(b.biztype, -1) AS biztype,";
			sSql += " IFNULL(b.seq, -1) AS seq";
			sSql += " FROM product_d AS a";
			sSql += " LEFT JOIN multi_price AS b ON a.pcode = b.pcode AND b.ocode = a.ocode";
			sSql += " WHERE";
			sSql = sSql + " a.ocode = " + m_iOcode.ToString();

			dt = GVar.Db.GetDataTable(sSql, true, false);
			if ((dt != null) && (dt.Rows.Count > 0))
			{
				for (iCnt = 0; iCnt < m_helper.m_dtTable.Rows.Count; iCnt++)
				{
					DataRow drowR = m_helper.m_dtTable.Rows[iCnt];

					System.Data.DataRow[] drows;

					drows = dt.Select(" pcode = " + drowR["code"].ToString() + " AND biztype = 0 AND seq = " + m_dtCustPriceNo.Rows[0]["buy_price_no"].ToString());
					if (drows.Length == 1)
					{
						foreach (DataRow drowD in drows)
						{
							if (drowR["addCustP_1"] != null) // 2015.04.08
							{
								drowR["addCustP_1"] = DispRealMPriceInfo(drowR, drowD);
							}
						}
					}

					drows = dt.Select(" pcode = " + drowR["code"].ToString() + " AND biztype = 1 AND seq = " + m_dtCustPriceNo.Rows[0]["sale_price_no"].ToString());
					if (drows.Length == 1)
					{
						foreach (DataRow drowD in drows)
						{
							if (drowR["addCustP_2"] != null) // 2015.04.08
							{
								drowR["addCustP_2"] = DispRealMPriceInfo(drowR, drowD);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets the same quantity on every selected grid row. The prompt defaults to 1, and
		/// cancelling returns null, which ends the method.
		/// </summary>
		private void btnMultyQtyChane_Click(object sender, RoutedEventArgs e)
		{
			if (this.dataGrid1.SelectedItems.Count < 1)
			{
				MessageBox.Show(J3Main.Properties.Resources.Str09210);
				return;
			}

			double? dQty = MjWpfForms.InputBox.ShowNumeric(this, "수량을 입력하세요", 1, "수량입력", 0, true);
			// The cast truncates toward zero: 2.7 becomes 2 and -1.5 becomes -1.
			int? qty = dQty.HasValue ? (int?)(int)dQty.Value : null;
			if (qty == null)
			{
				return;
			}
			
			DataRowView[] r = null;

			if (dataGrid1.SelectedItems != null)
			{ 
				// Copies the selection to an array before the writes, so the loop does not
				// enumerate SelectedItems while the rows change.
				r = dataGrid1.SelectedItems.Cast<DataRowView>().ToArray();
			}

			if (r != null)
			{
				foreach (DataRowView drv in r)
				{
					drv.Row["qty"] = qty;
				}
			}
		}

		/// <summary>
		/// Does nothing unless the AddonMarsaYn config option is on; otherwise it hands off to
		/// DataAddSet.
		/// </summary>
		private void btnAddSet_Click(object sender, RoutedEventArgs e)
		{
			if (!GVar.ConfigDB.AddonMarsaYn) // 애드온에 관련변수   => 매출, 매입 ,재고에서 적용 2013-12-11
			{
				return;
			}

			DataAddSet();
		}

	}
}
