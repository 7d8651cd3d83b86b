/*
 * Loads stock figures into the product search grid, adds set products and handles the grid's
 * filter and selection controls. The stock SQL is picked from the stock-share, WMS and
 * all-storehouse settings and reads stock_current. Its results are copied into the grid's backing
 * table m_helper.m_dtTable by finding each row's code in a table keyed on pcode. Filter handlers
 * store their choice in m_cfgForm and re-run the search by raising btnQuery's Click event.
 * GetStorehousesType sets m_parms.Scode and m_bAllScodeUse, and the stock queries read both
 * values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    public partial class ProductFindWindow_Quick : Window, IFindWindow
    {
        /// <summary>
        /// Returns false only when both price tables exist and differ in row count or row contents;
        /// in every other case it returns true.
        /// </summary>
        private bool MutilCompare()
        {
            bool same = true;
            if (this.m_dtMutilPrice != null && this.m_dtMutilPrice_Back != null)
            {
                if (this.m_dtMutilPrice.Rows.Count != this.m_dtMutilPrice_Back.Rows.Count)
                    return false;
                // DataRowComparer.Default compares rows by column values, not by reference. Except
                // works on sets, so duplicates count once: {A,A,B} against {A,B,B} has equal
                // counts of 3 and both differences are empty, so the tables count as the same.
                IEnumerable<DataRow> onlyInBack = this.m_dtMutilPrice_Back.AsEnumerable().Except<DataRow>((IEnumerable<DataRow>)this.m_dtMutilPrice.AsEnumerable(), (IEqualityComparer<DataRow>)DataRowComparer.Default);
                IEnumerable<DataRow> onlyInCurrent = this.m_dtMutilPrice.AsEnumerable().Except<DataRow>((IEnumerable<DataRow>)this.m_dtMutilPrice_Back.AsEnumerable(), (IEqualityComparer<DataRow>)DataRowComparer.Default);
                same = onlyInCurrent.Count<DataRow>() + onlyInBack.Count<DataRow>() == 0;
            }
            else if (this.m_dtMutilPrice == null && this.m_dtMutilPrice_Back == null)
                same = true;
            return same;
        }

        /// <summary>
        /// Writes one whole-number quantity into the qty column of every selected grid row. Nothing
        /// changes if no row is selected or the input box is cancelled.
        /// </summary>
        private void btnMultyQtyChane_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid1.SelectedItems.Count < 1)
            {
                MessageBox.Show(Properties.Resources.Str09210);
                return;
            }
            double? inputValue = MjWpfForms.InputBox.ShowNumeric(this, "수량을 입력하세요", 1d, "수량입력", 0, true);
            // The cast drops the fraction toward zero, so an entry of 2.7 becomes 2. A cancelled
            // box gives null and the method leaves at the next check.
            int? qty = inputValue.HasValue ? (int?)(int)inputValue.GetValueOrDefault() : null;
            if (!qty.HasValue)
                return;
            // The selected items are cast to DataRowView, so the grid must be bound to a DataTable
            // view for the cast to succeed.
            DataRowView[] selectedRows = (DataRowView[])null;
            if (this.dataGrid1.SelectedItems != null)
                selectedRows = System.Linq.Enumerable.ToArray<DataRowView>(
                    Enumerable.Cast<DataRowView>((IEnumerable)this.dataGrid1.SelectedItems));
            if (selectedRows == null)
                return;
            foreach (DataRowView dataRowView in selectedRows)
                dataRowView.Row["qty"] = qty;
        }
        
        /// <summary>
        /// Set entry is reachable only when the AddonMarsaYn setting is on.
        /// </summary>
        private void btnAddSet_Click(object sender, RoutedEventArgs e)
        {
            if (!GVar.ConfigDB.AddonMarsaYn)
                return;
            this.DataAddSet();
        }
        
        /// <summary>
        /// Opens the set-save dialog in add-new mode and returns true only when it is confirmed.
        /// The grid row for the new code is then refreshed.
        /// </summary>
        private bool DataAddSet()
        {
            string code;
            ProductSetSaveWindow saveWindow = new ProductSetSaveWindow(SaveMode.ADDNEW, 1, "");
            saveWindow.Owner = this;
            // Only a product combo selection past the first entry presets the dialog's category.
            if (this.cmbProduct.SelectedIndex > 0)
            {
                string sql = "SELECT a.code FROM product_category AS a";
                string code2 = this.cmbProduct.SelectedValue?.ToString() ?? "";
                // Backslashes and single quotes are doubled so the value stays inside the quoted
                // literal, e.g. O'Neil becomes O''Neil.
                string filteredSql = sql + " WHERE a.code2 = '" + code2.Replace("\\", "\\\\").Replace("'", "''") + "'";
                string level2Sql = filteredSql + " AND a.lv = 2";
                string cateCode = GVar.Db.ExecuteScalar(level2Sql, false);
                // An empty scalar result leaves Cate_code unset. int.Parse throws on any other
                // non-numeric text.
                if (cateCode != "")
                    saveWindow.Cate_code = int.Parse(cateCode);
            }
            if (saveWindow.ShowDialog() != true)
                return false;
            code = saveWindow.Code;
            this.RefreshSheetRow(code, SaveMode.ADDNEW);
            return true;
        }

        private void chkViewBL_Click(object sender, RoutedEventArgs e)
        {
            // A nullable bool prints as "True", "False" or an empty string. Raising Click runs
            // btnQuery's handlers as if the user had pressed it.
            this.m_cfgForm.SetValue("BL숨김", this.chkViewBL.IsChecked.ToString());
            this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }
        
        /// <summary>
        /// Sets blqty on every grid row, using the ocode of the first row, or 0 when stock sharing
        /// is on.
        /// </summary>
        private void RefreshSheetBLStock_Jalvinix()
        {
            if (this.m_helper.m_dtTable == null)
                return;
            if (this.m_helper.m_dtTable.Rows.Count == 0)
                return;
            // The cast expects ocode to hold a boxed int; any other stored type throws here.
            int ocode = !GVar.ConfigDB.OptUseStockShare ? (int)this.m_helper.m_dtTable.Rows[0]["ocode"] : 0;
            foreach (DataRow row in (InternalDataCollectionBase)this.m_helper.m_dtTable.Rows)
                row["blqty"] = StockCurrentTable.GetCp2201BLQty((int)row["pcode"], ocode);
            // AcceptChanges marks the new values as unchanged, so they are not left as pending
            // edits in the grid table.
            this.m_helper.m_dtTable.AcceptChanges();
        }
        
        /// <summary>
        /// Builds a stock query for one product code, or for all products when _code is empty, and
        /// copies qty (and keepqty under the addon) into the grid's jqty column. Example with
        /// sharing and WMS off, one storehouse, Scode 3, m_iOcode 1: "... WHERE a.scode = 3 AND
        /// a.ocode = 1", with no grouping.
        /// </summary>
        private void RefreshSheetStock(string _code = "")
        {
            if (this.m_helper.m_dtTable == null)
                return;
            string sql = string.Empty;

            if (GVar.ConfigDB.OptUseStockShare)
            {
                // With stock sharing on, office data is summed together and reported as ocode 1.
                // The next branch limits the sum to the current storehouse.
                if (!this.m_bAllScodeUse)
                {
                    sql = "SELECT a.pcode, 1 AS ocode, a.scode, SUM(qty) AS qty";
                    string sqlPart = sql + " FROM stock_current AS a";
                    sql = sqlPart + " WHERE" + " a.scode = " + this.m_parms.Scode.ToString();
                    if (_code != "")
                        sql = sql + " AND a.pcode = " + _code;
                    sql += " GROUP BY a.pcode, a.scode";
                }
                else
                {
                    // All storehouses are summed per product, and both ocode and scode are
                    // reported as the constant 1.
                    sql = "SELECT a.pcode, 1 AS ocode, 1 AS scode, SUM(qty) AS qty";
                    string sqlPart = sql + " FROM stock_current AS a";
                    if (_code != "")
                        sqlPart = sqlPart + " WHERE a.pcode = " + _code;
                    sql = sqlPart + " GROUP BY a.pcode ";
                }
            }
            else if (GVar.ConfigDB.AddonWms)
            {
                // In WMS mode, quantities for this office and storehouse are summed per product.
                sql = "SELECT a.pcode, a.ocode, a.scode, SUM(a.qty) AS qty FROM stock_current AS a";
                string sqlPart = sql + " WHERE" + " a.scode = " + this.m_parms.Scode.ToString();
                sql = sqlPart + " AND a.ocode = " + this.m_iOcode.ToString();
                if (_code != "")
                    sql = sql + " AND a.pcode = " + _code;
                sql += " GROUP BY a.pcode, a.ocode, a.scode";
            }
            else if (!this.m_bAllScodeUse)
            {
                sql = "SELECT a.pcode, a.ocode, a.scode, a.qty";
                string sqlPart = sql + " FROM stock_current AS a";
                sql = sqlPart + " WHERE" + " a.scode = " + this.m_parms.Scode.ToString();
                sql = sql + " AND a.ocode = " + this.m_iOcode.ToString();
                if (_code != "")
                    sql = sql + " AND a.pcode = " + _code;
            }
            else
            {
                // All storehouses of office m_iOcode are summed per product. The current ocode and
                // scode are reported as constants so the result keeps the same columns as the
                // other branches.
                sql = "SELECT a.pcode, " + this.m_iOcode.ToString() + " AS ocode, " + this.m_parms.Scode.ToString() + " AS scode, SUM(qty) AS qty";
                string sqlPart = sql + " FROM stock_current AS a";
                sql = sqlPart + " WHERE" + " a.ocode = " + this.m_iOcode.ToString();
                if (_code != "")
                    sql = sql + " AND a.pcode = " + _code;
                sql += " GROUP BY a.pcode ";
            }
            // keepqty is the stock left after open sale requests from the last GetKeepQtyBaseDays
            // days. Set products count as child_qty of each child. sr only carries ocode 1 and
            // scode 1, so other rows get a null join and IFNULL turns it into 0. Example:
            // storehouse 1, qty 10, request 2 and confirm 3 give keepqty 5; other storehouses keep
            // keepqty equal to qty.
            if (GVar.ConfigDB.AddonChltmdans)
            {
                // When the Torrovik addon is on, the stock query built above is wrapped as
                // subquery z and joined to open sale requests, so every branch above must return
                // pcode, ocode, scode and qty for the join on z.ocode and z.scode.
                sql = 
                    " SELECT z.*"
                + ", CASE"
                + " WHEN z.scode = 1 THEN IFNULL(z.qty, 0) - (IFNULL(sr.request_qty, 0) + IFNULL(sr.confirm_qty, 0) + IFNULL(sr.packstart_qty, 0) + IFNULL(sr.packdone_qty, 0))"
                + " ELSE IFNULL(z.qty, 0)"
                + " END AS keepqty"
                + " FROM (" 
                + sql
                + ") AS z"
                + " LEFT JOIN ("
                + " SELECT pcode, 1 AS ocode, 1 AS scode"
                + " , SUM(request_qty) AS request_qty, SUM(confirm_qty) AS confirm_qty"
                + " , SUM(packstart_qty) AS packstart_qty, SUM(packdone_qty) AS packdone_qty"
                + " , SUM(non_qty_s) AS non_qty_s"
                + " FROM ("
                + " SELECT a.pcode"
                + " , SUM(CASE WHEN a.status = 0  THEN a.qty ELSE 0 END) AS request_qty"
                + " , SUM(CASE WHEN a.status = 1  THEN a.qty ELSE 0 END) AS confirm_qty"
                + " , SUM(CASE WHEN a.status = 2 THEN a.qty ELSE 0 END) AS packstart_qty"
                + " , SUM(CASE WHEN a.status = 3 THEN a.qty ELSE 0 END) AS packdone_qty"
                + " , 0 AS non_qty_s"
                + " FROM sale_request AS a"
                + " INNER JOIN product_m AS p ON (a.pcode=p.code AND p.set_yn=0)"
                + " WHERE a.dealdate >= CURDATE() - INTERVAL " + GMod.GetKeepQtyBaseDays().ToString() + " DAY"
                + " GROUP BY a.pcode"
                + " UNION ALL"
                + " SELECT ps.child_pcode AS pcode"
                + " , SUM(CASE WHEN a.status = 0  THEN a.qty * ps.child_qty ELSE 0 END) AS request_qty"
                + " , SUM(CASE WHEN a.status = 1  THEN a.qty * ps.child_qty ELSE 0 END) AS confirm_qty"
                + " , SUM(CASE WHEN a.status = 2 THEN a.qty * ps.child_qty ELSE 0 END) AS packstart_qty"
                + " , SUM(CASE WHEN a.status = 3 THEN a.qty * ps.child_qty ELSE 0 END) AS packdone_qty"
                + " , 0 AS non_qty_s"
                + " FROM sale_request AS a"
                + " INNER JOIN product_m AS p ON (a.pcode=p.code AND p.set_yn=1)"
                + " INNER JOIN product_set AS ps ON a.pcode=ps.parent_pcode"
                + " WHERE a.dealdate >= CURDATE() - INTERVAL " + GMod.GetKeepQtyBaseDays().ToString() + " DAY"
                + " GROUP BY ps.child_pcode)"
                + " AS z"
                + " GROUP BY pcode"
                + " ) AS sr ON z.pcode=sr.pcode AND z.ocode=sr.ocode AND z.scode=sr.scode";
            }

            // A null result leaves the grid as it was.
            DataTable stockTable = GVar.Db.GetDataTable(sql, true, false);
            if (stockTable == null)
                return;
            try
            {
                // Rows.Find needs a primary key; without one it throws.
                GVar.Db.CreateTablePrimaryKey(stockTable, new string[1] { "pcode" });
                foreach (DataRow gridRow in (InternalDataCollectionBase)this.m_helper.m_dtTable.Rows)
                {
                    // Only stock-managed rows are updated. A row without a matching stock row
                    // keeps its earlier jqty.
                    if ((bool)gridRow["stock_mng_yn"])
                    {
                        // The grid's code column is matched against the stock table's pcode key.
                        DataRow stockRow = stockTable.Rows.Find(gridRow["code"]);
                        if (stockRow != null)
                        {
                            gridRow["jqty"] = stockRow["qty"];
                            if (GVar.ConfigDB.AddonChltmdans)
                                gridRow["keepqty"] = stockRow["keepqty"];
                            gridRow.AcceptChanges();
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
        /// Saves the maker filter and re-runs the search. It is skipped while m_SearchMakerYn is
        /// false, which the maker dialog handler sets during its combo refill, and when nothing was
        /// deselected, as on the first selection.
        /// </summary>
        private void cmbMaker_pos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!this.m_SearchMakerYn)
                return;
            if (e.RemovedItems.Count == 0 || this.cmbMaker_pos.Items.Count == 0)
                return;
            if (GVar.ConfigDB.AddonAskjay && this.m_bIsTxtFindChanging)
                return;
            if (this.cmbMaker_pos.SelectedValue != null)
                this.m_cfgForm.SetValue("cmbMaker_pos", this.cmbMaker_pos.SelectedValue.ToString());
            else
                this.m_cfgForm.SetValue("cmbMaker_pos", this.m_cfgForm.GetValue("cmbMaker_pos", "-1"));
            // m_bProductSYn suppresses one query and is then cleared.
            if (!this.m_bProductSYn)
            {
                this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            }
            else
            {
                this.m_bProductSYn = false;
            }
        }
        
        /// <summary>
        /// Opens maker management. Owner is set to this window's own owner, not to this window.
        /// </summary>
        private void btnMaker_S_pos_Click(object sender, RoutedEventArgs e)
        {
            ProductMakerManageWindow makerWindow = new ProductMakerManageWindow(ProductMakerOrUnit.MAKER_MANGE, true)
            {
                Owner = Owner
            };
            bool? nullable1 = makerWindow.ShowDialog();
            // A null or false dialog result maps to case 0 and does nothing.
            switch (nullable1.HasValue ? (nullable1.GetValueOrDefault() ? 1 : 0) : 0)
            {
                case 0:
                    break;
                case 1:
                    // The flag keeps cmbMaker_pos_SelectionChanged from querying during the refill
                    // and reselection. RefreshSheet runs once with the new maker, and the flag is
                    // restored afterwards.
                    this.m_SearchMakerYn = false;
                    Modules.FillComboBoxUtil.Fill(this.cmbMaker_pos, ProductMakerTable.GetFillComboBoxData(), Modules.FillComboBoxUtil.TopItemType.ALL, this.cmbMaker_pos.SelectedValue);
                    this.cmbMaker_pos.SelectedValue = makerWindow.Code_Result;
                    this.m_cfgForm.SetValue("cmbMaker_pos", makerWindow.Code_Result.ToString());
                    this.RefreshSheet(false);
                    this.m_SearchMakerYn = true;
                    break;
            }
        }
        
        /// <summary>
        /// Adds p_use, opt_yn and rep_yn to the grid table and fills them from product_s. These
        /// columns must not already exist: Columns.Add throws on a duplicate name, and that happens
        /// before the try.
        /// </summary>
        private void RefreshProduct_Shop_DtTable()
        {
            this.InitProduct_Shop();
            if (this.m_dtProduct_Shop == null)
                return;
            DataColumn pUseColumn = new DataColumn("p_use", typeof(int));
            pUseColumn.DefaultValue = 0;
            this.m_helper.m_dtTable.Columns.Add(pUseColumn);
            DataColumn optYnColumn = new DataColumn("opt_yn", typeof(bool));
            optYnColumn.DefaultValue = 0;
            this.m_helper.m_dtTable.Columns.Add(optYnColumn);
            DataColumn repYnColumn = new DataColumn("rep_yn", typeof(bool));
            repYnColumn.DefaultValue = false;
            this.m_helper.m_dtTable.Columns.Add(repYnColumn);
            try
            {
                GVar.Db.CreateTablePrimaryKey(this.m_dtProduct_Shop, new string[1] { "pcode" });
                foreach (DataRow gridRow in (InternalDataCollectionBase)this.m_helper.m_dtTable.Rows)
                {
                    // Rows with shop_hidden set keep the column defaults.
                    if (!(bool)gridRow["shop_hidden"])
                    {
                        // Unlike the stock refresh, this match uses the grid's pcode column.
                        DataRow shopRow = this.m_dtProduct_Shop.Rows.Find(gridRow["pcode"]);
                        if (shopRow != null)
                        {
                            gridRow["p_use"] = shopRow["p_use"];
                            gridRow["opt_yn"] = shopRow["opt_yn"];
                            gridRow["rep_yn"] = shopRow["rep_yn"];
                            gridRow.AcceptChanges();
                        }
                    }
                }
                this.m_dtProduct_Shop.Dispose();
                // When the 대표상품제외 setting is true, rows with both rep_yn and opt_yn true are
                // dropped. The rest are sorted by the cmbOrderBy index 0 to 4; any other index
                // gives an empty sort and keeps table order.
                if (bool.Parse(this.m_cfgForm.GetValue("대표상품제외", false.ToString())))
                {
                    string sort = string.Empty;
                    if (this.cmbOrderBy.SelectedIndex == 0)
                        sort = " code1, name, norm ";
                    else if (this.cmbOrderBy.SelectedIndex == 1)
                        sort = " name, norm, code1 ";
                    else if (this.cmbOrderBy.SelectedIndex == 2)
                        sort = " code2, name, norm ";
                    else if (this.cmbOrderBy.SelectedIndex == 3)
                        sort = " data_updated DESC, code1, name, norm ";
                    else if (this.cmbOrderBy.SelectedIndex == 4)
                        sort = " norm, code, name ";
                    DataRow[] keptRows = this.m_helper.m_dtTable.Select("rep_yn = False OR opt_yn = False", sort);
                    // If the filter leaves no rows, the unfiltered table stays bound.
                    if (keptRows.Length != 0)
                    {
                        // CopyToDataTable builds a new table without a primary key, so the key is
                        // recreated on m_dbObject.KeyField and the grid is rebound to the new
                        // table.
                        this.m_helper.m_dtTable = keptRows.CopyToDataTable<DataRow>();
                        GVar.Db.CreateTablePrimaryKey(this.m_helper.m_dtTable, new string[1] { this.m_dbObject.KeyField });
                        this.dataGrid1.ItemsSource = this.m_helper.m_dtTable;
                    }
                }
            }
            catch
            {
                // Disposing again after a dispose inside the try does no harm for a DataTable.
                this.m_dtProduct_Shop.Dispose();
            }
        }

        /// <summary>
        /// Loads every product_s row into m_dtProduct_Shop. The result may be null, and
        /// RefreshProduct_Shop_DtTable checks for that.
        /// </summary>
        private void InitProduct_Shop()
        {
            string sql = string.Empty;
            sql = "";
            sql = sql + " SELECT ps.pcode, ps.p_use, ps.opt_yn, ps.rep_yn FROM product_s AS ps ";
            sql += " ORDER BY ps.pcode ";
            this.m_dtProduct_Shop = GVar.Db.GetDataTable(sql, true, false);
        }
        
        private void CalculateStockQtyStSum(string _code = "")
        {
            // The store-total stock refresh runs only with the Evbeto addon and only when the
            // grid table has a jqty_total column.
            if (!GVar.ConfigDB.AddonZalletra563Yn || this.m_helper.m_dtTable == null || !this.m_helper.m_dtTable.Columns.Contains("jqty_total"))
                return;
            this.RefreshSheetStockStSum(_code);
        }

        /// <summary>
        /// Sums qty per product over all storehouses of office m_iOcode and writes it to
        /// jqty_total, with the same matching, stock_mng_yn filter and error handling as
        /// RefreshSheetStock.
        /// </summary>
        private void RefreshSheetStockStSum(string _code = "")
        {
            if (this.m_helper.m_dtTable == null)
                return;
            string sql = string.Empty;
            sql = "SELECT a.pcode, SUM(a.qty) AS qty";
            string sqlPart = sql + " FROM stock_current AS a";
            // WHERE 1 = 1 lets every condition that follows be appended with AND.
            sql = sqlPart + " WHERE 1 = 1";
            sql = sql + " AND a.ocode = " + this.m_iOcode.ToString();
            if (_code != "")
                sql = sql + " AND a.pcode = " + _code;
            sql += " GROUP BY a.pcode";
            DataTable stockTable = GVar.Db.GetDataTable(sql, true, false);
            if (stockTable == null)
                return;
            try
            {
                GVar.Db.CreateTablePrimaryKey(stockTable, new string[1] { "pcode" });
                foreach (DataRow gridRow in (InternalDataCollectionBase)this.m_helper.m_dtTable.Rows)
                {
                    if ((bool)gridRow["stock_mng_yn"])
                    {
                        DataRow stockRow = stockTable.Rows.Find(gridRow["code"]);
                        if (stockRow != null)
                        {
                            gridRow["jqty_total"] = stockRow["qty"];
                            gridRow.AcceptChanges();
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
        /// A cancelled popup changes nothing. Otherwise the first column of each selected row is
        /// joined with commas, skipping empty values: selections holding 1 and 3 give "1,3", and no
        /// selection gives an empty string. The result is saved and the search re-run.
        /// </summary>
        private void cmbProdType_PopupClosed(object sender, ClosePopupEventArgs e)
        {
            if (e.CloseMode == PopupCloseMode.Cancel)
                return;
            
            string prodTypes = string.Join(",", this.cmbProdType.SelectedItems?
                .OfType<System.Data.DataRowView>()
                .Select(drv => drv.Row[0]?.ToString())
                .Where(s => !string.IsNullOrEmpty(s))
            ?? Enumerable.Empty<string>());
            this.m_cfgForm.SetValue("제조관리_상품구분", prodTypes);
            this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
        }
        
        private void dataGrid1_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A negative RowHandle means the hit is not on a data row, so the menu opens only over
            // data rows whose set_yn reads "1".
            TableViewHitInfo tableViewHitInfo = this.dataview.CalcHitInfo(e.GetPosition((IInputElement)this.dataview));
            if (tableViewHitInfo != null && tableViewHitInfo.RowHandle >= 0 && (this.dataGrid1.GetRow(tableViewHitInfo.RowHandle) as DataRowView).Row["set_yn"].ToString() == "1" && this.FindResource("gridContextMenu") is ContextMenu menu)
            {
                menu.PlacementTarget = this.dataGrid1;
                menu.IsOpen = true;
            }
        }
        
        /// <summary>
        /// Opens the set stock view for the focused row's code as a modal child of this window.
        /// Nothing more happens after it closes, whatever the result.
        /// </summary>
        private void MenuProductSetStockShow_Click(object sender, RoutedEventArgs e)
        {
            if (!(this.dataGrid1.GetFocusedRow() is DataRowView focusedRow) || new ProductSetStockViewDialog(GMod.ConvertToInt(focusedRow.Row["code"]), -1, -1)
            {
                Owner = this
            }.ShowDialog() != true)
                return;
        }
        
        /// <summary>
        /// Chooses the default storehouse from the 기본창고기준 user setting. 0 takes the lowest scode
        /// linked to the login office, and 1 takes the employee's scode. 2 keeps a passed Scode
        /// above 0, with all-storehouse mode only under stock sharing; a Scode of 0 is replaced by
        /// the user's storehouse and turns on all-storehouse mode.
        /// </summary>
        private void GetStorehousesType()
        {
            this.m_bAllScodeUse = false;
            int storehouseBasis = int.Parse(GMod.GetUserConfig("ProductManageUC", 1).GetValue("기본창고기준", "0"));
            string sql = string.Empty;
            switch (storehouseBasis)
            {
                case 0:
                    sql = "select ifnull(min(scode),'') as scode from office_x_storehouse where ocode = " + GVar.LoginUser.OfficeCode.ToString();
                    break;
                case 1:
                    sql = "select scode from employees where code = " + GVar.LoginUser.UserCode.ToString();
                    break;
                case 2:
                    if (this.m_parms.Scode > 0)
                    {
                        if (GVar.ConfigDB.OptUseStockShare)
                            this.m_bAllScodeUse = true;
                        return;
                    }
                    if (this.m_parms.Scode == 0)
                    {
                        this.m_parms.Scode = GVar.LoginUser.StoreHouseCode;
                        this.m_bAllScodeUse = true;
                        break;
                    }
                    break;
            }
            // Only bases 0 and 1 run the query, and only when no Scode was passed. Example: basis
            // 0 with Scode 0 ends with the office's lowest linked scode.
            if (storehouseBasis >= 2 || this.m_parms.Scode != 0)
                return;
            this.m_parms.Scode = GMod.ConvertToInt(GVar.Db.ExecuteScalar(sql, false));
        }
        
        /// <summary>
        /// Inverts the selection. The handles must be captured before SelectAll, which would
        /// otherwise make every row look selected.
        /// </summary>
        private void btnTurn_Click(object sender, RoutedEventArgs e)
        {
            int[] selectedRowHandles = this.dataGrid1.GetSelectedRowHandles();
            this.dataGrid1.SelectAll();
            for (int index = 0; index < selectedRowHandles.Length; ++index)
                this.dataGrid1.UnselectItem(selectedRowHandles[index]);
        }
        
        private void btnDeSelectAll_Click(object sender, RoutedEventArgs e)
        {
            this.dataGrid1.UnselectAll();
        }
        
        /// <summary>
        /// Saves the category group filter and re-runs the search. m_NoSelComboYn stays true while
        /// the query and FindFocus_M run and is cleared afterwards.
        /// </summary>
        private void cmbProdCateGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || this.cmbProdCateGroup1.Items.Count == 0 || this.m_NoSelTreeYn || GVar.ConfigDB.AddonAskjay && this.m_bIsTxtFindChanging)
                return;
            this.m_NoSelComboYn = true;
            if (this.cmbProdCateGroup1.SelectedValue != null)
                this.m_cfgForm.SetValue("cmbProdCateGroup1", this.cmbProdCateGroup1.SelectedValue.ToString());
            else
                this.m_cfgForm.SetValue("cmbProdCateGroup1", this.m_cfgForm.GetValue("cmbProdCateGroup1", "-1"));
            this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            this.FindFocus_M(this.m_cfgForm.GetValue("cmbProdCateGroup1", "-1").ToString());
            this.dataGrid1.View.Focus();
            this.m_NoSelComboYn = false;
        }
        
        /// <summary>
        /// Same flow as cmbProdCateGroup1_SelectionChanged, for the second category group.
        /// </summary>
        private void cmbProdCateGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || this.cmbProdCateGroup2.Items.Count == 0 || this.m_NoSelTreeYn || GVar.ConfigDB.AddonAskjay && this.m_bIsTxtFindChanging)
                return;
            this.m_NoSelComboYn = true;
            if (this.cmbProdCateGroup2.SelectedValue != null)
                this.m_cfgForm.SetValue("cmbProdCateGroup2", this.cmbProdCateGroup2.SelectedValue.ToString());
            else
                this.m_cfgForm.SetValue("cmbProdCateGroup2", this.m_cfgForm.GetValue("cmbProdCateGroup2", "-1"));
            this.btnQuery.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
            this.FindFocus_M(this.m_cfgForm.GetValue("cmbProdCateGroup2", "-1").ToString());
            this.dataGrid1.View.Focus();
            this.m_NoSelComboYn = false;
        }
        
        /// <summary>
        /// The hook can only be added once the window has a native handle, which exists by
        /// SourceInitialized.
        /// </summary>
        private void MainWindow_SourceInitialized(object sender, EventArgs e)
        {
            if (PresentationSource.FromVisual(this) is System.Windows.Interop.HwndSource hwndSource)
                hwndSource.AddHook(new System.Windows.Interop.HwndSourceHook(this.WndProc));
        }

        /// <summary>
        /// A system close, from the title-bar button or Alt+F4, is marked handled so the default
        /// close is skipped and btnClose's click path runs instead.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_SYSCOMMAND && wParam.ToInt32() == SC_CLOSE)
            {
                handled = true;
                ControlsUtil.PerformClick(this.btnClose);
            }
            return IntPtr.Zero;
        }
        
        /// <summary>
        /// Runs at ContextIdle so the focus changes apply after activation has finished. The grid
        /// editor gets keyboard focus first. When the 2차검색여부 setting is on, the 2차검색종류 value 0 to 5
        /// then moves focus to a search box or, for 4, to the qty column.
        /// </summary>
        private void Window_Activated(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke((Delegate)new Action(() =>
            {
                if (!(this.dataGrid1.View is TableView tableView))
                    return;
                tableView.ShowEditor();
                System.Windows.Input.Keyboard.Focus((IInputElement)tableView);
                if (!bool.Parse(this.m_cfgForm.GetValue("2차검색여부", false.ToString())))
                    return;
                switch (GMod.ConvertToInt(this.m_cfgForm.GetValue("2차검색종류", "0")))
                {
                    case 0:
                        this.txtPname.Focus();
                        break;
                    case 1:
                        this.txtPnorm.Focus();
                        break;
                    case 2:
                        this.txtRemarks.Focus();
                        break;
                    case 3:
                        this.txtLoadplace.Focus();
                        break;
                    case 4:
                        // The qty column gets focus only in multi-quantity view with at least one
                        // row; otherwise focus stays on the grid editor.
                        if (!this.m_parms.IsMultiQtyView || this.m_helper.m_dtTable == null || this.m_helper.m_dtTable.Rows.Count <= 0)
                            break;
                        this.dataGrid1.View.Focus();
                        this.dataGrid1.CurrentColumn = ((ColumnCollectionBase<GridColumn>)this.dataGrid1.Columns)["qty"];
                        this.dataGrid1.View.Focusable = true;
                        break;
                    case 5:
                        this.txtNameSearch.Focus();
                        break;
                }
            }), System.Windows.Threading.DispatcherPriority.ContextIdle, new object[0]);
        }
    }
}
