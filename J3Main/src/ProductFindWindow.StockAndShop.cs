/*
 * Fills and filters the product search grid's backing table, `m_helper.m_dtTable`, and handles the
 * window's filter, selection and context-menu events. Stock and shop data come from separate
 * queries into temporary tables keyed on `pcode`, and their values are copied into matching grid
 * rows by `Rows.Find`. Filter handlers store their choice in `m_cfgForm` and then raise
 * `btnQuery`'s Click event to rerun the search. `GetStorehousesType` sets `m_parms.Scode` and
 * `m_bAllScodeUse`, and `RefreshSheetStock` reads both to choose its query, so the first must run
 * before the second for those values to apply. The flags `m_SearchMakerYn`, `m_NoSelTreeYn` and
 * `m_bIsTxtFindChanging` stop selection handlers from requerying during programmatic changes.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using MjLib;
using MjWpfControls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;

namespace J3Main
{
	public partial class ProductFindWindow : System.Windows.Window, IFindWindow
	{
		/// <summary>
		/// Opens the set-product editor in add mode and returns true only when the dialog returns
		/// true, after adding the new code's row to the grid; false and null results return false.
		/// </summary>
		private bool DataAddSet()
		{
			string sql = string.Empty;
			string categoryCode = string.Empty;
			ProductSetSaveWindow productSetSaveWindow = new ProductSetSaveWindow(SaveMode.ADDNEW, 1, "");
			productSetSaveWindow.Owner = this;
			// Index 0 presets no category; any other item looks up the level-2 category whose
			// `code2` equals the selected value.
			if (this.cmbProduct.SelectedIndex > 0)
			{
				sql = "SELECT a.code FROM product_category AS a";
				// Single quotes are doubled so the selected value stays inside the SQL string
				// literal.
				sql = sql + " WHERE a.code2 = '" + this.cmbProduct.SelectedValue?.ToString().Replace("'", "''") + "'";
				sql += " AND a.lv = 2";
				categoryCode = GVar.Db.ExecuteScalar(sql, false);
				// An empty result leaves `Cate_code` as the constructor set it; a non-numeric
				// result would make `int.Parse` throw.
				if (categoryCode != "")
				{
					productSetSaveWindow.Cate_code = int.Parse(categoryCode);
				}
			}
			bool? dialogResult = productSetSaveWindow.ShowDialog();
			bool cancelResult = false;
			if (dialogResult != null && dialogResult.GetValueOrDefault() != cancelResult)
			{
				this.RefreshSheetRow(productSetSaveWindow.Code, SaveMode.ADDNEW);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Stores the checkbox state as text ("True", "False", or "" when unset) before rerunning
		/// the query.
		/// </summary>
		private void chkViewBL_Click(object sender, RoutedEventArgs e)
		{
			this.m_cfgForm.SetValue("BL숨김", this.chkViewBL.IsChecked.ToString());
			this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
		}

		/// <summary>
		/// Writes the `GetCp2201BLQty` result for each product into `blqty`; an empty or missing
		/// table is left untouched.
		/// </summary>
		private void RefreshSheetBLStock_Jalvinix()
		{
			if (this.m_helper.m_dtTable == null || this.m_helper.m_dtTable.Rows.Count == 0)
			{
				return;
			}
			// With stock sharing on, 0 is passed as the office; otherwise the first row's `ocode`
			// is used for every row.
			int oCodeBase = GVar.ConfigDB.OptUseStockShare ? 0 : ((int)this.m_helper.m_dtTable.Rows[0]["ocode"]);
			foreach (DataRow productRow in this.m_helper.m_dtTable.Rows)
			{
				productRow["blqty"] = StockCurrentTable.GetCp2201BLQty((int)productRow["pcode"], oCodeBase);
			}
			// Accepting changes keeps these computed values from showing as pending edits.
			this.m_helper.m_dtTable.AcceptChanges();
		}

		/// <summary>
		/// Builds one of four stock queries, optionally narrowed to a single product by `_code`,
		/// and copies `qty` into `jqty` of stock-managed rows; example: `_code` "15" adds `AND
		/// a.pcode = 15`.
		/// </summary>
		private void RefreshSheetStock(string _code = "")
		{
			if (this.m_helper.m_dtTable == null)
			{
				return;
			}
			string sql = string.Empty;
			if (GVar.ConfigDB.OptUseStockShare)
			{
				// Shared stock in a single warehouse: quantities are summed per product, and
				// `ocode` is reported as 1.
				if (!this.m_bAllScodeUse)
				{
					sql = "SELECT a.pcode, 1 AS ocode, a.scode, SUM(qty) AS qty";
					sql += " FROM stock_current AS a";
					sql += " WHERE";
					sql = sql + " a.scode = " + this.m_parms.Scode.ToString();
					if (_code != "")
					{
						sql = sql + " AND a.pcode = " + GMod.ConvertToInt(_code).ToString();
					}
					sql += " GROUP BY a.pcode, a.scode";
				}
				else
				{
					// Shared stock across all warehouses: a single total per product, with `ocode`
					// and `scode` both reported as 1.
					sql = "SELECT a.pcode, 1 AS ocode, 1 AS scode, SUM(qty) AS qty";
					sql += " FROM stock_current AS a";
					if (_code != "")
					{
						sql = sql + " WHERE a.pcode = " + GMod.ConvertToInt(_code).ToString();
					}
					sql += " GROUP BY a.pcode ";
				}
			}
			else if (GVar.ConfigDB.AddonWms)
			{
				// WMS: sums per product for the current warehouse and office.
				sql = "SELECT a.pcode, a.ocode, a.scode, SUM(a.qty) AS qty FROM stock_current AS a";
				sql += " WHERE";
				sql = sql + " a.scode = " + this.m_parms.Scode.ToString();
				sql = sql + " AND a.ocode = " + this.m_iOcode.ToString();
				if (_code != "")
				{
					sql = sql + " AND a.pcode = " + GMod.ConvertToInt(_code).ToString();
				}
				sql += " GROUP BY a.pcode, a.ocode, a.scode";
			}
			else if (!this.m_bAllScodeUse)
			{
				// Rows are read as stored, without summing or grouping.
				sql = "SELECT a.pcode, a.ocode, a.scode, a.qty";
				sql += " FROM stock_current AS a";
				sql += " WHERE";
				sql = sql + " a.scode = " + this.m_parms.Scode.ToString();
				sql = sql + " AND a.ocode = " + this.m_iOcode.ToString();
				if (_code != "")
				{
					sql = sql + " AND a.pcode = " + GMod.ConvertToInt(_code).ToString();
				}
			}
			else
			{
				// All warehouses of the office are summed per product, and the current office and
				// warehouse codes are returned as literal columns.
				sql = "SELECT a.pcode, " + this.m_iOcode.ToString() + " AS ocode, " + this.m_parms.Scode.ToString() + " AS scode, SUM(qty) AS qty";
				sql += " FROM stock_current AS a";
				sql += " WHERE";
				sql = sql + " a.ocode = " + this.m_iOcode.ToString();
				if (_code != "")
				{
					sql = sql + " AND a.pcode = " + GMod.ConvertToInt(_code).ToString();
				}
				sql += " GROUP BY a.pcode ";
			}
			// Adds `keepqty`: for warehouse 1, `qty` minus request, confirm, pack-start and
			// pack-done quantities of sale requests within the base-day window; set products count
			// as their children, `qty` × `child_qty`. Example: `qty` 10 with requests of 2 (status
			// 0) and 3 (status 1) gives 5; other warehouses keep `qty`.
			if (GVar.ConfigDB.AddonChltmdans)
			{
				sql = " SELECT z.*" + ", CASE WHEN z.scode = 1 THEN IFNULL(z.qty, 0) - (IFNULL(sr.request_qty, 0) + IFNULL(sr.confirm_qty, 0) + IFNULL(sr.packstart_qty, 0) + IFNULL(sr.packdone_qty, 0)) ELSE IFNULL(z.qty, 0) END AS keepqty" + " FROM (" + sql + ") AS z" + " LEFT JOIN (" + " SELECT pcode, 1 AS ocode, 1 AS scode" + " , SUM(request_qty) AS request_qty, SUM(confirm_qty) AS confirm_qty" + " , SUM(packstart_qty) AS packstart_qty, SUM(packdone_qty) AS packdone_qty" + " , SUM(non_qty_s) AS non_qty_s" + " FROM (" + " SELECT a.pcode" + string.Format(" , SUM(CASE WHEN a.status = {0}  THEN a.qty ELSE 0 END) AS request_qty", 0) + string.Format(" , SUM(CASE WHEN a.status = {0}  THEN a.qty ELSE 0 END) AS confirm_qty", 1) + string.Format(" , SUM(CASE WHEN a.status = {0} THEN a.qty ELSE 0 END) AS packstart_qty", 2) + string.Format(" , SUM(CASE WHEN a.status = {0} THEN a.qty ELSE 0 END) AS packdone_qty", 3) + " , 0 AS non_qty_s" + " FROM sale_request AS a" + " INNER JOIN product_m AS p ON (a.pcode=p.code AND p.set_yn=0)" + " WHERE a.dealdate >= CURDATE() - INTERVAL " + GMod.GetKeepQtyBaseDays().ToString() + " DAY" + " GROUP BY a.pcode" + " UNION ALL" + " SELECT ps.child_pcode AS pcode" + string.Format(" , SUM(CASE WHEN a.status = {0}  THEN a.qty * ps.child_qty ELSE 0 END) AS request_qty", 0) + string.Format(" , SUM(CASE WHEN a.status = {0}  THEN a.qty * ps.child_qty ELSE 0 END) AS confirm_qty", 1) + string.Format(" , SUM(CASE WHEN a.status = {0} THEN a.qty * ps.child_qty ELSE 0 END) AS packstart_qty", 2) + string.Format(" , SUM(CASE WHEN a.status = {0} THEN a.qty * ps.child_qty ELSE 0 END) AS packdone_qty", 3) + " , 0 AS non_qty_s" + " FROM sale_request AS a" + " INNER JOIN product_m AS p ON (a.pcode=p.code AND p.set_yn=1)" + " INNER JOIN product_set AS ps ON a.pcode=ps.parent_pcode" + " WHERE a.dealdate >= CURDATE() - INTERVAL " + GMod.GetKeepQtyBaseDays().ToString() + " DAY" + " GROUP BY ps.child_pcode" + ") AS z" + " GROUP BY pcode" + " ) AS sr ON z.pcode=sr.pcode AND z.ocode=sr.ocode AND z.scode=sr.scode";
			}
			// A null result leaves the grid as it was.
			DataTable stockTable = GVar.Db.GetDataTable(sql, true, false);
			if (stockTable == null)
			{
				return;
			}
			try
			{
				// The key on `pcode` is what lets `Rows.Find` look up a product; an exception here
				// or in the loop is swallowed, and rows already updated keep their new values.
				GVar.Db.CreateTablePrimaryKey(stockTable, new string[]
				{
					"pcode"
				});
				foreach (DataRow productRow in this.m_helper.m_dtTable.Rows)
				{
					if ((bool)productRow["stock_mng_yn"])
					{
						// The grid's `code` column matches the stock table's `pcode`; products
						// with no stock row keep their previous `jqty`.
						DataRow stockRow = stockTable.Rows.Find(productRow["code"]);
						if (stockRow != null)
						{
							productRow["jqty"] = stockRow["qty"];
							if (GVar.ConfigDB.AddonChltmdans)
							{
								productRow["keepqty"] = stockRow["keepqty"];
							}
							productRow.AcceptChanges();
						}
					}
				}
				stockTable.Dispose();
			}
			catch
			{
				stockTable.Dispose();
			}
		}

		/// <summary>
		/// Saves the chosen maker and requeries. Nothing happens while `m_SearchMakerYn` is false,
		/// on a first selection with no removed item, on an empty list, or while AddonAskjay search
		/// text is changing.
		/// </summary>
		private void cmbMaker_pos_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (!this.m_SearchMakerYn)
			{
				return;
			}
			if (e.RemovedItems.Count == 0 || this.cmbMaker_pos.Items.Count == 0)
			{
				return;
			}
			if (GVar.ConfigDB.AddonAskjay && this.m_bIsTxtFindChanging)
			{
				return;
			}
			if (this.cmbMaker_pos.SelectedValue != null)
			{
				this.m_cfgForm.SetValue("cmbMaker_pos", this.cmbMaker_pos.SelectedValue.ToString());
			}
			else
			{
				// With no selection, the stored value is written back unchanged, defaulting to
				// "-1".
				this.m_cfgForm.SetValue("cmbMaker_pos", this.m_cfgForm.GetValue("cmbMaker_pos", "-1"));
			}
			this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
		}

		/// <summary>
		/// When the maker manager returns true, refills the maker list, selects the returned maker
		/// and refreshes the grid.
		/// </summary>
		private void btnMaker_S_pos_Click(object sender, RoutedEventArgs e)
		{
			ProductMakerManageWindow productMakerManageWindow = new ProductMakerManageWindow(ProductMakerOrUnit.MAKER_MANGE, true);
			productMakerManageWindow.Owner = this.Owner;
			bool? dialogResult = productMakerManageWindow.ShowDialog();
			bool saveResult = true;
			if (dialogResult.GetValueOrDefault() == saveResult & dialogResult != null)
			{
				// Clearing the flag keeps the refill and reselection from triggering a second
				// query through `cmbMaker_pos_SelectionChanged`; it is set again after the single
				// refresh.
				this.m_SearchMakerYn = false;
				FillComboBoxUtil.Fill(this.cmbMaker_pos, ProductMakerTable.GetFillComboBoxData(), FillComboBoxUtil.TopItemType.ALL, this.cmbMaker_pos.SelectedValue);
				this.cmbMaker_pos.SelectedValue = productMakerManageWindow.Code_Result;
				this.m_cfgForm.SetValue("cmbMaker_pos", productMakerManageWindow.Code_Result.ToString());
				this.RefreshSheet(false);
				this.m_SearchMakerYn = true;
			}
		}

		/// <summary>
		/// Adds shop columns `p_use`, `opt_yn` and `rep_yn` to the grid table and fills them from
		/// `product_s` by `pcode`. The columns are added before the `try`, so errors there are not
		/// caught.
		/// </summary>
		private void RefreshProduct_Shop_DtTable()
		{
			this.InitProduct_Shop();
			if (this.m_dtProduct_Shop == null)
			{
				return;
			}
			DataColumn column = new DataColumn("p_use", typeof(int))
			{
				DefaultValue = 0
			};
			this.m_helper.m_dtTable.Columns.Add(column);
			column = new DataColumn("opt_yn", typeof(bool))
			{
				DefaultValue = 0
			};
			this.m_helper.m_dtTable.Columns.Add(column);
			column = new DataColumn("rep_yn", typeof(bool))
			{
				DefaultValue = 0
			};
			this.m_helper.m_dtTable.Columns.Add(column);
			try
			{
				GVar.Db.CreateTablePrimaryKey(this.m_dtProduct_Shop, new string[]
				{
					"pcode"
				});
				foreach (DataRow productRow in this.m_helper.m_dtTable.Rows)
				{
					// Rows marked `shop_hidden` keep the column defaults.
					if (!(bool)productRow["shop_hidden"])
					{
						DataRow shopRow = this.m_dtProduct_Shop.Rows.Find(productRow["pcode"]);
						if (shopRow != null)
						{
							productRow["p_use"] = shopRow["p_use"];
							productRow["opt_yn"] = shopRow["opt_yn"];
							productRow["rep_yn"] = shopRow["rep_yn"];
							productRow.AcceptChanges();
						}
					}
				}
				this.m_dtProduct_Shop.Dispose();
				// When the stored option is true, drops rows where both `rep_yn` and `opt_yn` are
				// true. Example: true/true is removed; true/false is kept.
				if (bool.Parse(this.m_cfgForm.GetValue("대표상품제외", false.ToString())))
				{
					string sort = string.Empty;
					// The sort follows `cmbOrderBy`; any other index gives an empty sort, which
					// keeps the table order.
					if (this.cmbOrderBy.SelectedIndex == 0)
					{
						sort = " code1, name, norm ";
					}
					else if (this.cmbOrderBy.SelectedIndex == 1)
					{
						sort = " name, norm, code1 ";
					}
					else if (this.cmbOrderBy.SelectedIndex == 2)
					{
						sort = " code2, name, norm ";
					}
					else if (this.cmbOrderBy.SelectedIndex == 3)
					{
						sort = " data_updated DESC, code1, name, norm ";
					}
					DataRow[] keptRows = this.m_helper.m_dtTable.Select("rep_yn = False OR opt_yn = False", sort);
					// If no rows remain, the unfiltered table stays in place, because
					// `CopyToDataTable` cannot copy an empty array.
					if (keptRows.Length != 0)
					{
						// The copy is a new table with no key, so the key is recreated on the
						// object's key field and the grid is rebound to it.
						this.m_helper.m_dtTable = keptRows.CopyToDataTable<DataRow>();
						GVar.Db.CreateTablePrimaryKey(this.m_helper.m_dtTable, new string[]
						{
							this.m_dbObject.KeyField
						});
						this.dataGrid1.ItemsSource = this.m_helper.m_dtTable;
					}
				}
			}
			catch
			{
				this.m_dtProduct_Shop.Dispose();
			}
		}

		/// <summary>
		/// Loads every `product_s` row; a null result makes `RefreshProduct_Shop_DtTable` return
		/// before adding columns.
		/// </summary>
		private void InitProduct_Shop()
		{
			string sql = string.Empty;
			sql = "";
			sql = " SELECT ps.pcode, ps.p_use, ps.opt_yn, ps.rep_yn FROM product_s AS ps ";
			sql += " ORDER BY ps.pcode ";
			this.m_dtProduct_Shop = GVar.Db.GetDataTable(sql, true, false);
		}

		private void btnExcel_Click(object sender, RoutedEventArgs e)
		{
			GMod.ExportToExcel(this.dataGrid1, false, "", false, false, false, true, false, false, "", "", false, null, false);
		}

		/// <summary>
		/// Reads the stored value back so `IsBomShow` matches exactly what was saved before
		/// requerying.
		/// </summary>
		private void chkBomShow_Click(object sender, RoutedEventArgs e)
		{
			this.m_cfgForm.SetValue("chkBomShow", this.chkBomShow.IsChecked.ToString());
			this.m_parms.IsBomShow = Convert.ToBoolean(this.m_cfgForm.GetValue("chkBomShow", false.ToString()));
			this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
		}

		/// <summary>
		/// Runs the office-wide total only when AddonZalletra563Yn is on and the grid has a
		/// `jqty_total` column.
		/// </summary>
		private void CalculateStockQtyStSum(string _code = "")
		{
			if (!GVar.ConfigDB.AddonZalletra563Yn)
			{
				return;
			}
			if (this.m_helper.m_dtTable == null)
			{
				return;
			}
			if (!this.m_helper.m_dtTable.Columns.Contains("jqty_total"))
			{
				return;
			}
			this.RefreshSheetStockStSum(_code);
		}

		/// <summary>
		/// Sums each product's quantity over every warehouse of the current office into
		/// `jqty_total` for stock-managed rows. `_code` narrows the query to one product, as in
		/// `RefreshSheetStock`.
		/// </summary>
		private void RefreshSheetStockStSum(string _code = "")
		{
			if (this.m_helper.m_dtTable == null)
			{
				return;
			}
			string sql = "SELECT a.pcode, SUM(a.qty) AS qty";
			sql += " FROM stock_current AS a";
			// `1 = 1` lets every following condition start with `AND`.
			sql += " WHERE 1 = 1";
			sql = sql + " AND a.ocode = " + this.m_iOcode.ToString();
			if (_code != "")
			{
				sql = sql + " AND a.pcode = " + GMod.ConvertToInt(_code).ToString();
			}
			sql += " GROUP BY a.pcode";
			DataTable stockTable = GVar.Db.GetDataTable(sql, true, false);
			if (stockTable == null)
			{
				return;
			}
			try
			{
				GVar.Db.CreateTablePrimaryKey(stockTable, new string[]
				{
					"pcode"
				});
				foreach (DataRow productRow in this.m_helper.m_dtTable.Rows)
				{
					if ((bool)productRow["stock_mng_yn"])
					{
						DataRow stockRow = stockTable.Rows.Find(productRow["code"]);
						if (stockRow != null)
						{
							productRow["jqty_total"] = stockRow["qty"];
							productRow.AcceptChanges();
						}
					}
				}
				stockTable.Dispose();
			}
			catch
			{
				stockTable.Dispose();
			}
		}

		/// <summary>
		/// Stores the selected product types as a comma-joined list of each row's first column,
		/// then requeries; cancelling leaves the stored value unchanged.
		/// </summary>
		private void cmbProdType_PopupClosed(object sender, ClosePopupEventArgs e)
		{
			if (e.CloseMode == PopupCloseMode.Cancel)
			{
				return;
			}
			string separator = ",";
			IEnumerable<string> values = null;
			if (this.cmbProdType.SelectedItems != null)
			{
				// Null or empty values are dropped. Example: selections "A", "" and "B" give
				// "A,B"; no selection gives "".
				values = from s in this.cmbProdType.SelectedItems.OfType<DataRowView>().Select((DataRowView drv) => drv.Row[0]?.ToString())
				where !string.IsNullOrEmpty(s)
				select s;
			}
			if (values == null)
			{
				values = Enumerable.Empty<string>();
			}
			string prodTypes = string.Join(separator, values);
			this.m_cfgForm.SetValue("제조관리_상품구분", prodTypes);
			this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
		}

		/// <summary>
		/// Opens the grid context menu only when the right-click lands on a data row (handle ≥ 0)
		/// whose `set_yn` is "1".
		/// </summary>
		private void dataGrid1_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
		{
			TableViewHitInfo tableViewHitInfo = this.dataview.CalcHitInfo(e.GetPosition(this.dataview));
			if (tableViewHitInfo != null && tableViewHitInfo.RowHandle >= 0)
			{
				DataRowView dataRowView = this.dataGrid1.GetRow(tableViewHitInfo.RowHandle) as DataRowView;
				if (dataRowView.Row["set_yn"].ToString() == "1")
				{
					ContextMenu contextMenu = base.FindResource("gridContextMenu") as ContextMenu;
					if (contextMenu != null)
					{
						contextMenu.PlacementTarget = this.dataGrid1;
						contextMenu.IsOpen = true;
					}
				}
			}
		}

		/// <summary>
		/// Shows stock for the focused row's product code; nothing opens when no row is focused.
		/// </summary>
		private void MenuProductSetStockShow_Click(object sender, RoutedEventArgs e)
		{
			DataRowView dataRowView = this.dataGrid1.GetFocusedRow() as DataRowView;
			if (dataRowView == null)
			{
				return;
			}
			ProductSetStockViewDialog productSetStockViewDialog = new ProductSetStockViewDialog(GMod.ConvertToInt(dataRowView.Row["code"]), -1, -1);
			productSetStockViewDialog.Owner = this;
			productSetStockViewDialog.ShowDialog();
		}

		/// <summary>
		/// Chooses the default warehouse from the user's config mode: 0 uses the smallest warehouse
		/// linked to the login office, and 1 uses the login employee's warehouse.
		/// </summary>
		private void GetStorehousesType()
		{
			this.m_bAllScodeUse = false;
			int warehouseMode = int.Parse(GMod.GetUserConfig("ProductManageUC", 1).GetValue("기본창고기준", "0"));
			string sql = string.Empty;
			switch (warehouseMode)
			{
			case 0:
				sql = "select ifnull(min(scode),'') as scode from office_x_storehouse where ocode = " + GVar.LoginUser.OfficeCode.ToString();
				break;
			case 1:
				sql = "select scode from employees where code = " + GVar.LoginUser.UserCode.ToString();
				break;
			// Mode 2 with a warehouse already set returns early, using all warehouses only under
			// stock sharing; with none set, it takes the login user's warehouse and uses all
			// warehouses.
			case 2:
				if (this.m_parms.Scode > 0)
				{
					if (GVar.ConfigDB.OptUseStockShare)
					{
						this.m_bAllScodeUse = true;
					}
					return;
				}
				if (this.m_parms.Scode == 0)
				{
					this.m_parms.Scode = GVar.LoginUser.StoreHouseCode;
					this.m_bAllScodeUse = true;
				}
				break;
			}
			// Modes 0 and 1 query only when no warehouse is set yet; other modes run no query.
			if (warehouseMode < 2 && this.m_parms.Scode == 0)
			{
				this.m_parms.Scode = GMod.ConvertToInt(GVar.Db.ExecuteScalar(sql, false));
			}
		}

		/// <summary>
		/// Inverts the selection: it remembers the selected handles, selects every row, and then
		/// unselects the remembered ones.
		/// </summary>
		private void btnTurn_Click(object sender, RoutedEventArgs e)
		{
			int[] selectedRowHandles = this.dataGrid1.GetSelectedRowHandles();
			this.dataGrid1.SelectAll();
			for (int i = 0; i < selectedRowHandles.Length; i++)
			{
				this.dataGrid1.UnselectItem(selectedRowHandles[i]);
			}
		}

		private void btnDeSelectAll_Click(object sender, RoutedEventArgs e)
		{
			this.dataGrid1.UnselectAll();
		}

		/// <summary>
		/// Stores the first category group choice and requeries, then moves focus to the matching
		/// entry and to the grid. Tree-driven changes, first selections and AddonAskjay typing are
		/// ignored.
		/// </summary>
		private void cmbProdCateGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0 || this.cmbProdCateGroup1.Items.Count == 0)
			{
				return;
			}
			if (this.m_NoSelTreeYn)
			{
				return;
			}
			if (GVar.ConfigDB.AddonAskjay && this.m_bIsTxtFindChanging)
			{
				return;
			}
			// `m_NoSelComboYn` stays true while the query and focus move run, and is cleared
			// afterward.
			this.m_NoSelComboYn = true;
			if (this.cmbProdCateGroup1.SelectedValue != null)
			{
				this.m_cfgForm.SetValue("cmbProdCateGroup1", this.cmbProdCateGroup1.SelectedValue.ToString());
			}
			else
			{
				this.m_cfgForm.SetValue("cmbProdCateGroup1", this.m_cfgForm.GetValue("cmbProdCateGroup1", "-1"));
			}
			this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
			this.FindFocus_M(this.m_cfgForm.GetValue("cmbProdCateGroup1", "-1").ToString());
			this.dataGrid1.View.Focus();
			this.m_NoSelComboYn = false;
		}

		/// <summary>
		/// Same flow as the first group handler, applied to the second category group and its own
		/// stored key.
		/// </summary>
		private void cmbProdCateGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (e.RemovedItems.Count == 0 || this.cmbProdCateGroup2.Items.Count == 0)
			{
				return;
			}
			if (this.m_NoSelTreeYn)
			{
				return;
			}
			if (GVar.ConfigDB.AddonAskjay && this.m_bIsTxtFindChanging)
			{
				return;
			}
			this.m_NoSelComboYn = true;
			if (this.cmbProdCateGroup2.SelectedValue != null)
			{
				this.m_cfgForm.SetValue("cmbProdCateGroup2", this.cmbProdCateGroup2.SelectedValue.ToString());
			}
			else
			{
				this.m_cfgForm.SetValue("cmbProdCateGroup2", this.m_cfgForm.GetValue("cmbProdCateGroup2", "-1"));
			}
			this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
			this.FindFocus_M(this.m_cfgForm.GetValue("cmbProdCateGroup2", "-1").ToString());
			this.dataGrid1.View.Focus();
			this.m_NoSelComboYn = false;
		}

		/// <summary>
		/// Returns an existing column as is, without changing its type or default; returns null for
		/// a null table. A null `defaultValue` keeps `DataColumn`'s own default.
		/// </summary>
		private static DataColumn AddColumn(DataTable dt, string name, Type type, object defaultValue = null)
		{
			if (dt == null)
			{
				return null;
			}
			if (dt.Columns.Contains(name))
			{
				return dt.Columns[name];
			}
			DataColumn dataColumn = new DataColumn(name, type);
			if (defaultValue != null)
			{
				dataColumn.DefaultValue = defaultValue;
			}
			dt.Columns.Add(dataColumn);
			return dataColumn;
		}
	}
}
