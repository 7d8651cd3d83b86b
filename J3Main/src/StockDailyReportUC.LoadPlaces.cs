/*
 * Builds per-storehouse load-place data and grid columns for the stock daily report, fills
 * order-based schedule quantities into the report table, and turns positive-stock rows into stock
 * move plan records. LoadStorehousesLoadplace yields the storehouse table that
 * AddLoadplaceGridColumns turns into columns and that UpdateProductLoadplaces pairs with the
 * report rows in m_dtTable to query load places into m_product_loadplaces. SetScheduleQty relies
 * on GetProdCommonWhere, which reads the same m_dtTable and the filter controls, so both need
 * m_dtTable loaded first. Added columns carry an add_loadplace_ prefix so
 * ClearLoadplaceGridColumns can find and remove them.
 */
using DevExpress.Xpf.Grid;
using J3Main.DbObject;
using J3Main.UserControls;
using MjLib;
using MjWpfForms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace J3Main {
	public partial class StockDailyReportUC : MdiChildCommon {
		/// <summary>
		/// Returns null on empty input. Otherwise _storehouses is a comma-separated code list
		/// placed as-is into the IN clause, and only non-hidden storehouses linked to the login
		/// user's non-hidden office come back, each with code and name.
		/// </summary>
		private DataTable LoadStorehousesLoadplace(string _storehouses) {
			if (string.IsNullOrEmpty(_storehouses)) {
				return null;
			}

			//창고에 따른 적재장소 가져오기
			string sql = "SELECT s.code, s.name";
			sql += " FROM storehouses s";
			sql += " INNER JOIN office_x_storehouse os ON os.scode = s.code";
			sql += " INNER JOIN offices o ON os.ocode = o.code";
			sql += string.Format(" WHERE os.ocode = {0} AND o.hidden = 0 AND s.hidden = 0", GVar.LoginUser.OfficeCode);
			sql += " AND s.code IN (" + _storehouses + ")";

			return GVar.Db.GetDataTable(sql);
		}

		/// <summary>
		/// Builds IN lists from the storehouse codes and the distinct product codes of the report
		/// rows, and returns null if either table is null or empty.
		/// </summary>
		private DataTable LoadProductLoadplace(DataTable _storehouses, DataTable _products) {
			if (_storehouses == null || _storehouses.Rows.Count == 0 || _products == null || _products.Rows.Count == 0) {
				return null;
			}

			int[] storehouseList = _storehouses.AsEnumerable().Select(r => r.Field<int>("code")).ToArray();
			// A null pcode becomes 0, so rows without a product add a 0 to the list. Distinct
			// keeps the list short when many rows share a product, e.g. pcodes 5, 5, null give
			// "5,0".
			int[] pcodeList = _products.AsEnumerable().Select(r => r.Field<int?>("pcode") ?? 0).Distinct().ToArray();
			
			string sql = "SELECT pl.scode, pl.pcode, pl.loadplace";
			sql += " FROM product_loadplace pl";
			sql += string.Format(" WHERE pl.ocode = {0} AND pl.scode IN ({1})", GVar.LoginUser.OfficeCode, string.Join(",", storehouseList));
			sql += " AND pl.pcode IN (" + string.Join(",", pcodeList) + ")";

			return GVar.Db.GetDataTable(sql);
		}

		/// <summary>
		/// Adds one unbound string column per storehouse row. The field name is add_loadplace_ plus
		/// the code (code 3 gives add_loadplace_3), the header is the resource text followed by the
		/// storehouse name in parentheses, and the Tag is the code as text. Calling this twice
		/// without ClearLoadplaceGridColumns adds the columns again.
		/// </summary>
		private void AddLoadplaceGridColumns(DataTable _storehouses) {
			if (_storehouses == null) {
				return;
			}

			string fieldName = string.Empty;
			foreach (DataRow row in _storehouses.Rows) {
				fieldName = string.Format("add_loadplace_{0}", row["code"]);

				GridColumn column = new GridColumn();
				column.FieldName = fieldName;
				column.Header = string.Format("{0}({1})", J3Main.Properties.Resources.Str00551, row["name"]);
				column.Tag = row["code"].ToString();
				column.HorizontalHeaderContentAlignment = System.Windows.HorizontalAlignment.Center;
				column.Visible = true;
				column.ShowInColumnChooser = true;
				column.UnboundType = DevExpress.Data.UnboundColumnType.String;

				dataGrid1.Columns.Add(column);
			}
		}

		/// <summary>
		/// Field names are collected first and removed in a second loop, because removing while
		/// indexing over Columns would shift later columns down and skip some. Matching uses
		/// Contains, so any column whose field name holds the prefix anywhere is removed.
		/// </summary>
		private void ClearLoadplaceGridColumns() {
			List<string> removeList = new List<string>();

			for (int i = 0; i < dataGrid1.Columns.Count; i++) {
				if (dataGrid1.Columns[i].FieldName.Contains("add_loadplace_")) {
					removeList.Add(dataGrid1.Columns[i].FieldName);
				}
			}

			for (int i = 0; i < removeList.Count; i++) {
				dataGrid1.Columns.Remove(dataGrid1.Columns.GetColumnByFieldName(removeList[i]));
			}

			removeList.Clear();
			removeList = null;
		}

		/// <summary>
		/// Leaves m_product_loadplaces unchanged when either the storehouse table or the report
		/// table is missing or empty, so it may keep results from an earlier load.
		/// </summary>
		private void UpdateProductLoadplaces() {
			if (m_storeHouses_loadplace == null || m_storeHouses_loadplace.Rows.Count == 0) {
				return;
			}

			if (m_dtTable == null || m_dtTable.Rows.Count == 0) {
				return;
			}

			m_product_loadplaces = LoadProductLoadplace(m_storeHouses_loadplace, m_dtTable);
		}

		/// <summary>
		/// Requires one office (a code and no multi-selection), a specific storehouse (index 0 is
		/// treated as not a single storehouse), and loaded rows. It then copies each row with
		/// positive cur_qty and a product code into a new stock move plan from that storehouse to
		/// the one picked in the dialog.
		/// </summary>
		private void btnAddStockMovePlan_Click(object sender, RoutedEventArgs e) {
			if (string.IsNullOrEmpty(fbOffices.Code) ||! string.IsNullOrEmpty(fbOffices.ResultMutiCode)) {
				MsgBox.ShowInformation("단일 사업장을 선택해주세요.", "");
				return;
			}

			if (cmbStoreHouses.SelectedIndex == 0) {
				MsgBox.ShowInformation("단일 창고를 선택해주세요.", "");
				return;
			}
			
			if (m_dtTable == null || m_dtTable.Rows.Count == 0) {
				MsgBox.ShowInformation(J3Main.Properties.Resources.Str04308, "");
				return;
			}

			// Rows with zero or negative stock or no product are left out.
			DataRow[] rows = m_dtTable.Select("cur_qty > 0 AND pcode IS NOT NULL");
			if (rows == null || rows.Length == 0) {
				MsgBox.ShowInformation("현재고가 0보다 큰 상품만 가능합니다.", "");
				return;
			}

			int ocode_io = fbOffices.GetCodeToInt(0);
			int scode_o = GMod.ConvertToInt(cmbStoreHouses.SelectedValue);

			StockMovePlanEditWindow wnd = new StockMovePlanEditWindow(ocode_io, scode_o);
			// ShowDialog returns bool?, so only an explicit false cancels and null would continue.
			if (wnd.ShowDialog() == false) {
				return;
			}

			DateTime dealDate = wnd.DealDate;
			int scode_i = wnd.InScode;
			StockMovePlanTable smpt = new StockMovePlanTable(GVar.Db);
			DataTable dtTable = smpt.GetEmptyDataTable();

			int cnt = rows.Length;
			ProgressDialog pd = new ProgressDialog();
			pd.Show(Owner, "재고이동계획 추가...", cnt);
			for (int i = 0; i < cnt; i++) {
				DataRow orow = rows[i];

				DataRow newRow = smpt.GetNewRow(dtTable);
				newRow["dealdate"] = dealDate.ToString("yyyy-MM-dd");

				// The out and in office are the same, so the plan moves stock between storehouses
				// within one office.
				newRow["ocode_o"] = ocode_io;
				newRow["ocode_i"] = ocode_io;
				newRow["scode_o"] = scode_o;
				newRow["scode_i"] = scode_i;
				newRow["pcode"] = orow["pcode"];
				newRow["qty"] = GMod.ConvertToDouble(orow["cur_qty"]);
				newRow["qty_box"] = GMod.ConvertToDouble(orow["box_qty"]);
				newRow["qty_bowl"] = GMod.ConvertToDouble(orow["bowl_qty"]);
				newRow["qty_ea"] = GMod.ConvertToDouble(orow["piece_qty"]);
				newRow["price"] = GMod.ConvertToDouble(orow["buyprice"]);
				newRow["remarks"] = string.Empty;

				newRow["data_creator"] = GVar.LoginUser.UserCode;
				newRow["data_updater"] = GVar.LoginUser.UserCode;

				// Each row is inserted as soon as it is built. The progress dialog advances once
				// per row, and the count shown afterward is the number of filtered rows.
				smpt.InsertRow(newRow, false);
				pd.Increase();
			}
			pd.Close();

			MsgBox.ShowInformation(string.Format("{0}건의 자료가 저장되었습니다.", cnt), "");

			smpt = null;
			dtTable.Dispose();
			dtTable = null;
		}

		/// <summary>
		/// データを取得
		/// </summary>
		private void SetScheduleQty() {
			// Sums the open order quantity (qty minus out_tot_qty) and its amount per office and
			// product, for orders with a delivery date within 50 days either side of today. It
			// then writes those sums into schedule_qty and schedule_total of every matching report
			// row. Report rows with no matching order keep their previous values.
			string sql = string.Empty;
			string whereText = string.Empty;

			if (m_dtTable == null) {
				return;
			}

			if (m_dtTable.Rows.Count == 0) {
				return;
			}

			whereText = GetProdCommonWhere();

			//データを取得
			sql = "SELECT";
			sql += " a.ocode, b.pcode,";
			sql += " SUM(b.qty - b.out_tot_qty) AS total_sche_qty,";
			sql += " SUM((b.qty - b.out_tot_qty) * b.price) AS total_amount";
			sql += " FROM buy_ord_m AS a";
			sql += " INNER JOIN buy_ord_d AS b ON a.midx = b.midx";
			sql += " INNER JOIN product_m AS p ON b.pcode = p.code";
			sql += " INNER JOIN product_category AS pc ON p.prod_cate_code = pc.code";
			sql += " WHERE";
			sql += " 1 = 1";
			sql += " AND a.deliverydate BETWEEN CURDATE() - INTERVAL 50 DAY AND CURDATE() + INTERVAL 50 DAY";
			sql += whereText;
			sql += " GROUP BY a.ocode, b.pcode";

			DataTable dtTable = GVar.Db.GetDataTable(sql);
			if (dtTable == null) {
				return;
			}
			if (dtTable.Rows.Count == 0) {
				return;
			}

			string selectSql = string.Empty;
			foreach (DataRow row in dtTable.Rows) {
				// Matches on both pcode and ocode, so a product ordered by two offices updates
				// each office's rows separately.
				selectSql = "pcode = " + row["pcode"].ToString();
				selectSql += " AND ocode = " + row["ocode"].ToString();

				DataRow[] rows = m_dtTable.Select(selectSql);
				if (rows.Length > 0) {
					for (int j = 0; j < rows.Length; j++) {
						rows[j]["schedule_qty"] = row["total_sche_qty"];
						rows[j]["schedule_total"] = row["total_amount"];
					}
				}
			}
		}

		/// <summary>
		/// 条件の生成
		/// </summary>
		/// <returns></returns>
		private string GetProdCommonWhere() {
			// Returns an empty string when no rows are loaded. Otherwise it joins every row's
			// pcode into a list. If the list's UTF-8 byte count is at most maxSize, the condition
			// is just that IN list; otherwise the filter is rebuilt from the screen controls
			// instead.
			string whereText = string.Empty;
			if (m_dtTable == null) {
				return whereText;
			}
			if (m_dtTable.Rows.Count == 0) {
				return whereText;
			}
			
			// Duplicates are not removed here, so a product on several rows appears several times.
			string strCodes = string.Join(",", m_dtTable.AsEnumerable().Select(row => row["pcode"].ToString()).ToArray());
			int byteLength2 = Encoding.UTF8.GetByteCount(strCodes);
			int maxSize = 314573;
			
			if (byteLength2 > maxSize) {
				if (GVar.ConfigDB.AddonWms) {
					if (cmbRack.SelectedIndex > 0) {
						whereText += " AND b.rcode = " + cmbRack.SelectedValue.ToString();
					}
					if (cmbRackCase.SelectedIndex > 0) {
						whereText += " AND b.rccode = " + cmbRackCase.SelectedValue.ToString();
					}
				}

				if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null) {
					// A single product code takes priority; the name text and first category
					// filters apply only when no code is set.
					if (fbProduct.Code != string.Empty && int.Parse(fbProduct.Code) > 0) {
						whereText += " AND b.pcode = " + fbProduct.Code;
					} else {
						if (fbProduct.Text != string.Empty) {
							whereText += " AND b.name LIKE '%" + fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "%'";
						}
						if (cmbProductCategory.SelectedIndex > 0) {
							whereText += " AND pc.code2 LIKE '%" + cmbProductCategory.SelectedValue?.ToString() + "%'";
						}
					}
				} else {
					// ResultMutiCode is appended directly after the column, so it must already
					// contain its own operator and values.
					whereText += string.Format(" AND b.pcode  {0}", fbProduct.ResultMutiCode);
				}

				if (cmbMaker.Text != string.Empty && cmbMaker.SelectedIndex > 0) {
					whereText += " AND p.maker_code = " + cmbMaker.SelectedValue?.ToString();
				}

				// The product type filter applies only with AddonJejoPro enabled and a
				// non-negative selected value.
				if (GVar.ConfigDB.AddonJejoPro && cmbProdType.SelectedValue != null && GMod.ConvertToInt(cmbProdType.SelectedValue) >= 0) {
					whereText += string.Format(" AND p.prod_type = {0}", cmbProdType.SelectedValue);
				}
				if (cmbProductCategory2.SelectedIndex > 0) {
					whereText += " AND p.prod_cate_code2 = " + cmbProductCategory2.SelectedValue?.ToString();
				}
				if (cmbProductCategory3.SelectedIndex > 0) {
					whereText += " AND p.prod_cate_code3 = " + cmbProductCategory3.SelectedValue?.ToString();
				}

				// A single office code becomes an equality test; a multi-selection is appended
				// with its own operator, as for products.
				if (fbOffices.Code != "" && fbOffices.Code != null) {
					if (fbOffices.ResultMutiCode == "" || fbOffices.ResultMutiCode == null) {
						whereText += string.Format(" AND a.ocode = {0}", fbOffices.Code);
					} else {
						whereText += string.Format(" AND a.ocode {0}", fbOffices.ResultMutiCode);
					}
				}
			} else {
				whereText += string.Format(" AND b.pcode in ({0})", strCodes);
			}

			return whereText;
		}
	}
}
