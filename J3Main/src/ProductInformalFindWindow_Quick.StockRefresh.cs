/*
 * Drives the product find window's grid and filters: it sets quantities on selected rows, inverts
 * or clears the selection, and opens set-product dialogs. It also reloads stock figures into the
 * loaded rows. The filter handlers save each choice into m_cfgForm and then raise btnQuery's
 * Click, so every refresh goes through the same query path as pressing the button. The stock
 * refresh methods build SQL over stock_current and copy the results into m_helper.m_dtTable,
 * matching grid column code to result column pcode. RefreshSheetStock depends on m_parms.Scode and
 * m_bAllScodeUse, which GetStorehousesType sets, so that method must run first for the warehouse
 * choice to take effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace J3Main
{
    public partial class ProductInformalFindWindow_Quick : System.Windows.Window, J3Main.BaseClasses.IFindWindow
    {
        #region Form Event Methods.

        /// <summary>
        /// Gives every selected grid row the same quantity; if nothing is selected, only a message
        /// is shown and no input box opens.
        /// </summary>
        private void btnMultyQtyChane_Click(object sender, RoutedEventArgs e)
        {
            if (this.dataGrid1.SelectedItems.Count < 1) { MessageBox.Show(Properties.Resources.Str09210); return; }

            int? _tmpqty = (int?)MjWpfForms.InputBox.ShowNumeric(this, "수량을 입력하세요", 1, "수량입력", 0, true);

            // A null result ends the handler without touching any row.
            if (_tmpqty == null) { return; }

            DataRowView[] objCountRow = null;
            if (dataGrid1.SelectedItems != null)
                objCountRow = dataGrid1.SelectedItems.Cast<DataRowView>().ToArray();

            if (objCountRow != null)
            {
                foreach (DataRowView objSelectedRow in objCountRow)
                {
                    // The value is written to the underlying DataRow and AcceptChanges is not
                    // called, so these quantities stay as pending edits on the rows.
                    objSelectedRow.Row["qty"] = _tmpqty;
                }
            }

        }


        /// <summary>
        /// Does nothing unless AddonMarsaYn is on; the bool returned by DataAddSet is ignored here.
        /// </summary>
        private void btnAddSet_Click(object sender, RoutedEventArgs e)
        {
            if (GVar.ConfigDB.AddonMarsaYn == false)
            {
                return;
            }

            DataAddSet();
        }

        /// <summary>
        /// Opens the set-save dialog in ADDNEW mode and, on OK, refreshes the grid row for the new
        /// code; returns false when the dialog is cancelled, true otherwise.
        /// </summary>
        private bool DataAddSet()
        {
            string _sQuery = string.Empty;
            string _code = string.Empty;

            ProductSetSaveWindow addSetDialog = new ProductSetSaveWindow(SaveMode.ADDNEW, 1);

            addSetDialog.Owner = this;
            // Index 0 is treated as "no product chosen", so the category is prefilled only for
            // later items.
            if (cmbProduct.SelectedIndex > 0)
            {
                // Doubles each backslash, then each single quote, so the value can sit inside the
                // quoted SQL literal; for example a\b'c becomes a\\b''c.
                string _code2 = (cmbProduct.SelectedValue?.ToString() ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''");

                _sQuery = "SELECT a.code FROM product_category AS a";
                _sQuery += $" WHERE a.code2 = '{_code2}'";
                _sQuery += " AND a.lv = 2";
                _code = GVar.Db.ExecuteScalar(_sQuery);

                // Only a non-empty result sets Cate_code, parsed with int.Parse; otherwise the
                // dialog opens without a category.
                if (_code != "")
                {
                    addSetDialog.Cate_code = int.Parse(_code);
                }
            }

            if (addSetDialog.ShowDialog() != true)
            {
                return false;
            }

            _code = addSetDialog.Code;
            // The code from the dialog is passed to RefreshSheetRow in ADDNEW mode.
            RefreshSheetRow(_code, SaveMode.ADDNEW);

            return true;
        }

        private void chkViewBL_Click(object sender, RoutedEventArgs e)
        {
            // The nullable bool is stored as text ("True" or "False") under this key before the
            // query is re-run.
            this.m_cfgForm.SetValue("BL숨김", chkViewBL.IsChecked.ToString());

            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }


        /// <summary>
        /// Fills blqty on every loaded row from GetCp2201BLQty and then accepts the changes, so the
        /// filled values do not show as edits. A null or empty table returns at once.
        /// </summary>
        private void RefreshSheetBLStock_Cp2201()
        {

            if (m_helper.m_dtTable == null) { return; }

            if (m_helper.m_dtTable.Rows.Count == 0) { return; }

            // With stock sharing on, office 0 is passed for every row; otherwise the first row's
            // ocode is used for all rows. For example, if the first row has ocode 3, every lookup
            // uses 3.
            int iOcode = (GVar.ConfigDB.OptUseStockShare == true) ? 0 : ((int)m_helper.m_dtTable.Rows[0]["ocode"]);

            foreach (DataRow dr in m_helper.m_dtTable.Rows)
            {
                dr["blqty"] = DbObject.StockCurrentTable.GetCp2201BLQty((int)dr["pcode"], iOcode);
            }
            m_helper.m_dtTable.AcceptChanges();
            return;
        }

        /// <summary>
        /// Reloads stock into jqty (and keepqty) for rows whose stock_mng_yn is true. A non-empty
        /// _code narrows the query to that one pcode, and rows outside it keep their old values.
        /// The query shape is chosen by stock sharing first, then AddonWms, then the plain case;
        /// m_bAllScodeUse then picks one warehouse or all of them.
        /// </summary>
        private void RefreshSheetStock(string _code = "")
        {
            if (m_helper.m_dtTable == null) { return; }

            string sQuery = string.Empty;

            if (GVar.ConfigDB.OptUseStockShare == true)
            {
                if (m_bAllScodeUse == false)
                {
                    // Stock sharing with one warehouse sums every office's stock in m_parms.Scode
                    // and reports ocode as 1.
                    sQuery = "SELECT a.pcode, 1 AS ocode, a.scode, SUM(qty) AS qty";
                    sQuery += " FROM stock_current AS a";
                    sQuery += " WHERE";

                    sQuery += " a.scode = " + this.m_parms.Scode.ToString();

                    if (_code != "")
                    {
                        sQuery += " AND a.pcode = " + _code;
                    }


                    sQuery += " GROUP BY a.pcode, a.scode";

                }
                else
                {
                    // Stock sharing across all warehouses sums everything per product and reports
                    // both ocode and scode as 1.
                    sQuery = "SELECT a.pcode, 1 AS ocode, 1 AS scode, SUM(qty) AS qty";
                    sQuery += " FROM stock_current AS a";

                    if (_code != "")
                    {
                        sQuery += " WHERE" + " a.pcode = " + _code;
                    }


                    sQuery += " GROUP BY a.pcode ";
                }
            }
            else if (GVar.ConfigDB.AddonWms == true)
            {
                // The WMS case groups by pcode, ocode and scode within one warehouse and office,
                // which yields one row per product.
                sQuery = "SELECT a.pcode, a.ocode, a.scode, SUM(a.qty) AS qty" + " FROM stock_current AS a";
                sQuery += " WHERE";

                sQuery += " a.scode = " + this.m_parms.Scode.ToString();
                sQuery += " AND a.ocode = " + this.m_iOcode.ToString();

                if (_code != "")
                {
                    sQuery += " AND a.pcode = " + _code;
                }

                sQuery += " GROUP BY a.pcode, a.ocode, a.scode";

            }
            else
            {
                if (m_bAllScodeUse == false)
                {
                    // The plain single-warehouse case has no GROUP BY; the pcode primary key built
                    // below needs at most one stock_current row per product for this office and
                    // warehouse.
                    sQuery = "SELECT a.pcode, a.ocode, a.scode, a.qty";
                    sQuery += " FROM stock_current AS a";
                    sQuery += " WHERE";

                    sQuery += " a.scode = " + this.m_parms.Scode.ToString();
                    sQuery += " AND a.ocode = " + this.m_iOcode.ToString();

                    if (_code != "")
                    {
                        sQuery += " AND a.pcode = " + _code;
                    }
                }
                else
                {
                    // The plain all-warehouse case sums across warehouses of office m_iOcode but
                    // labels each row with the current office and m_parms.Scode.
                    sQuery = "SELECT a.pcode, " + this.m_iOcode.ToString() + " AS ocode, " + this.m_parms.Scode.ToString() + " AS scode, SUM(qty) AS qty";
                    sQuery += " FROM stock_current AS a";
                    sQuery += " WHERE";

                    sQuery += " a.ocode = " + this.m_iOcode.ToString();

                    if (_code != "")
                    {
                        sQuery += " AND a.pcode = " + _code;
                    }


                    sQuery += " GROUP BY a.pcode ";
                }
            }

            // 도매클라우드
            if (GVar.ConfigDB.AddonChltmdans)
            {
                // Wraps the base query as z and left-joins summed sale_request quantities to
                // compute keepqty.
                string sBaseQuery = sQuery;

                // For warehouse 1, keepqty is qty minus requested, confirmed, pack-started and
                // pack-done quantities; other warehouses get qty. For example, qty 10 with 2, 1, 0
                // and 3 gives 4. A null qty or a missing join counts as 0.
                sQuery = " SELECT z.*" +
                    ", CASE WHEN z.scode = 1 THEN IFNULL(z.qty, 0) - (IFNULL(sr.request_qty, 0) + IFNULL(sr.confirm_qty, 0) + IFNULL(sr.packstart_qty, 0) + IFNULL(sr.packdone_qty, 0)) ELSE IFNULL(z.qty, 0) END AS keepqty";
                sQuery += " FROM (";
                sQuery += sBaseQuery; //상단 메소드에서 생성된 쿼리 윗 쿼리로 섞어서 사용해야 합니다
                sQuery += ") AS z";
                sQuery += " LEFT JOIN (";

                // Both union branches are re-summed per pcode and labelled ocode 1 and scode 1, so
                // only base rows with ocode 1 and scode 1 find a match.
                sQuery += " SELECT pcode, 1 AS ocode, 1 AS scode";
                sQuery += " , SUM(request_qty) AS request_qty, SUM(confirm_qty) AS confirm_qty";
                sQuery += " , SUM(packstart_qty) AS packstart_qty, SUM(packdone_qty) AS packdone_qty";
                sQuery += " , SUM(non_qty_s) AS non_qty_s";
                sQuery += " FROM (";
                sQuery += " SELECT a.pcode";
                sQuery += $" , SUM(CASE WHEN a.status = {(int)DbObject.SaleRequestTable.SlipStatus.SALE_REQUEST}  THEN a.qty ELSE 0 END) AS request_qty";
                sQuery += $" , SUM(CASE WHEN a.status = {(int)DbObject.SaleRequestTable.SlipStatus.SALE_CONFIRM}  THEN a.qty ELSE 0 END) AS confirm_qty";
                sQuery += $" , SUM(CASE WHEN a.status = {(int)DbObject.SaleRequestTable.SlipStatus.PACK_START} THEN a.qty ELSE 0 END) AS packstart_qty";
                sQuery += $" , SUM(CASE WHEN a.status = {(int)DbObject.SaleRequestTable.SlipStatus.PACK_DONE} THEN a.qty ELSE 0 END) AS packdone_qty";
                sQuery += " , 0 AS non_qty_s";

                sQuery += " FROM sale_request AS a";
                sQuery += " INNER JOIN product_m AS p ON (a.pcode=p.code AND p.set_yn=0)";
                // Counts only requests dated within GetKeepQtyBaseDays days before today (MySQL
                // CURDATE minus INTERVAL).
                sQuery += " WHERE a.dealdate >= CURDATE() - INTERVAL " + GMod.GetKeepQtyBaseDays().ToString() + " DAY";
                sQuery += " GROUP BY a.pcode";
                sQuery += " UNION ALL";
                sQuery += " SELECT ps.child_pcode AS pcode";
                // Set products are split into their children; a set ordered with qty 2 and
                // child_qty 3 adds 6 to that child's quantity.
                sQuery += $" , SUM(CASE WHEN a.status = {(int)DbObject.SaleRequestTable.SlipStatus.SALE_REQUEST}  THEN a.qty * ps.child_qty ELSE 0 END) AS request_qty";
                sQuery += $" , SUM(CASE WHEN a.status = {(int)DbObject.SaleRequestTable.SlipStatus.SALE_CONFIRM}  THEN a.qty * ps.child_qty ELSE 0 END) AS confirm_qty";
                sQuery += $" , SUM(CASE WHEN a.status = {(int)DbObject.SaleRequestTable.SlipStatus.PACK_START} THEN a.qty * ps.child_qty ELSE 0 END) AS packstart_qty";
                sQuery += $" , SUM(CASE WHEN a.status = {(int)DbObject.SaleRequestTable.SlipStatus.PACK_DONE} THEN a.qty * ps.child_qty ELSE 0 END) AS packdone_qty";
                sQuery += " , 0 AS non_qty_s";
                sQuery += " FROM sale_request AS a";
                sQuery += " INNER JOIN product_m AS p ON (a.pcode=p.code AND p.set_yn=1)";
                sQuery += " INNER JOIN product_set AS ps ON a.pcode=ps.parent_pcode";
                sQuery += " WHERE a.dealdate >= CURDATE() - INTERVAL " + GMod.GetKeepQtyBaseDays().ToString() + " DAY";
                sQuery += " GROUP BY ps.child_pcode";
                sQuery += ") AS z";
                sQuery += " GROUP BY pcode";
                sQuery += " ) AS sr ON z.pcode=sr.pcode AND z.ocode=sr.ocode AND z.scode=sr.scode";
            }


            DataTable dtStock = GVar.Db.GetDataTable(sQuery);

            // A null result ends the method and leaves the grid unchanged.
            if (dtStock == null)
            {
                return;
            }

            try
            {
                // The primary key on pcode lets Rows.Find look up each grid row by its code.
                GVar.Db.CreateTablePrimaryKey(dtStock, "pcode");

                foreach (DataRow dr in this.m_helper.m_dtTable.Rows)
                {
                    if ((bool)dr["stock_mng_yn"] == true)
                    {
                        DataRow dr2 = dtStock.Rows.Find(dr["code"]);

                        if (dr2 != null)
                        {
                            dr["jqty"] = dr2["qty"];

                            // 도매클라우드
                            if (GVar.ConfigDB.AddonChltmdans) dr["keepqty"] = dr2["keepqty"];
                            // Accepting each updated row keeps the refreshed stock from appearing
                            // as a pending edit; rows with no match keep their previous jqty.
                            dr.AcceptChanges();
                        }

                    }
                }

                dtStock.Dispose();
            }
            catch
            {
                // Any exception from key creation or copying is swallowed; rows already updated
                // keep their new values.
                dtStock.Dispose();
            }
        }

        private void cmbMaker_pos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // m_SearchMakerYn is cleared while btnMaker_S_pos_Click refills the maker combo, which
            // keeps this handler from re-running the query during the refill.
            if (this.m_SearchMakerYn == false) { return; }

            // An empty RemovedItems means no earlier selection was replaced, as on the first fill,
            // so nothing is saved or queried.
            if (e.RemovedItems.Count == 0 || this.cmbMaker.Items.Count == 0) { return; }

            if (GVar.ConfigDB.AddonAskjay == true && m_bIsTxtFindChanging == true)
            {
                return;
            }


            if (this.cmbMaker.SelectedValue != null)
            {
                this.m_cfgForm.SetValue("cmbMaker", this.cmbMaker.SelectedValue.ToString());
            }
            else
            {
                // With no selected value, the stored value (default "-1") is written back
                // unchanged.
                this.m_cfgForm.SetValue("cmbMaker", this.m_cfgForm.GetValue("cmbMaker", "-1"));
            }

            // m_bProductSYn works as a one-shot suppressor: when set, it is cleared and this
            // selection change does not re-run the query.
            if (m_bProductSYn == false)
            {
                this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
            }

            else
            {
                m_bProductSYn = false;
            }
        }

        private void btnMaker_S_pos_Click(object sender, RoutedEventArgs e)
        {
            // After the maker dialog returns OK, the combo is refilled, the new maker is selected
            // and saved, and the sheet is refreshed once by RefreshSheet(false).
            ProductMakerManageWindow _window = new ProductMakerManageWindow(ProductMakerOrUnit.MAKER_MANGE, true);

            _window.Owner = this.Owner;

            if (_window.ShowDialog() == true)
            {
                m_SearchMakerYn = false;

                //제조사 추가 시 진행 함수                
                J3Main.Modules.FillComboBoxUtil.Fill(this.cmbMaker_pos, DbObject.ProductMakerTable.GetFillComboBoxData(), Modules.FillComboBoxUtil.TopItemType.ALL, this.cmbMaker_pos.SelectedValue);

                this.cmbMaker_pos.SelectedValue = _window.Code_Result;
                this.m_cfgForm.SetValue("cmbMaker_pos", _window.Code_Result.ToString());

                this.RefreshSheet(false);

                m_SearchMakerYn = true;
            }
        }

        private void CalculateStockQtyStSum(string _code = "")
        {
            // This only applies with the Zalletra563 add-on and when the grid has a jqty_total column.
            if (GVar.ConfigDB.AddonZalletra563Yn == false) { return; }

            if (m_helper.m_dtTable == null) { return; }

            if (!m_helper.m_dtTable.Columns.Contains("jqty_total")) { return; }

            RefreshSheetStockStSum(_code);
        }

        /// <summary>
        /// Sums stock per product over every warehouse of office m_iOcode into jqty_total, using
        /// the same key-and-Find copy as RefreshSheetStock.
        /// </summary>
        private void RefreshSheetStockStSum(string _code = "")
        {
            if (m_helper.m_dtTable == null) { return; }

            string sQuery = string.Empty;


            {
                // WHERE 1 = 1 lets each condition be added with a leading AND.
                sQuery = "SELECT a.pcode, SUM(a.qty) AS qty";
                sQuery += " FROM stock_current AS a";
                sQuery += " WHERE 1 = 1";

                sQuery += " AND a.ocode = " + this.m_iOcode.ToString();

                if (_code != "")
                {
                    sQuery += " AND a.pcode = " + _code;
                }


                sQuery += " GROUP BY a.pcode";
            }


            DataTable dtStock = GVar.Db.GetDataTable(sQuery);

            if (dtStock == null)
            {
                return;
            }

            try
            {
                GVar.Db.CreateTablePrimaryKey(dtStock, "pcode");

                foreach (DataRow dr in this.m_helper.m_dtTable.Rows)
                {
                    if ((bool)dr["stock_mng_yn"] == true)
                    {
                        DataRow dr2 = dtStock.Rows.Find(dr["code"]);

                        if (dr2 != null)
                        {
                            dr["jqty_total"] = dr2["qty"];

                            dr.AcceptChanges();
                        }

                    }
                }

                dtStock.Dispose();
            }
            catch
            {
                dtStock.Dispose();
            }
        }

        private void cmbProdType_PopupClosed(object sender, DevExpress.Xpf.Editors.ClosePopupEventArgs e)
        {
            // A cancelled popup leaves the saved filter and the grid as they were.
            if (e.CloseMode == DevExpress.Xpf.Editors.PopupCloseMode.Cancel)
            {
                return;
            }
            string delimiter = ",";
            ObservableCollection<object> selectedItems = cmbProdType.SelectedItems;
            // Takes the first column of each selected row and drops null or empty values; for
            // example, values 1, empty and 3 become "1,3". A null selection stores an empty
            // string.
            IEnumerable<string> validItems =
            	(selectedItems == null ? null : selectedItems
            		.OfType<DataRowView>()
            		.Select(drv => drv.Row[0]?.ToString())
            		.Where(s => !string.IsNullOrEmpty(s))
            	) ?? Enumerable.Empty<string>();
            string result = string.Join(delimiter, validItems);
            this.m_cfgForm.SetValue("제조관리_상품구분", result);
            this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }


        /// <summary>
        /// 상단 오른쪽 버튼 메뉴 클릭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid1_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The context menu opens only when the click lands on a data row (handle 0 or more)
            // whose set_yn reads "1"; other rows and empty space show nothing.
            var view = this.dataview as DevExpress.Xpf.Grid.TableView;
            var hitInfo = view.CalcHitInfo(e.GetPosition(this.dataview));
            if (hitInfo != null && hitInfo.RowHandle >= 0
                && (dataGrid1.GetRow(hitInfo.RowHandle) as DataRowView).Row["set_yn"].ToString() == "1")
            {
                var contextMenu = this.FindResource("gridContextMenu") as ContextMenu;
                if (contextMenu != null)
                {
                    contextMenu.PlacementTarget = this.dataGrid1;
                    contextMenu.IsOpen = true;
                }
            }
        }

        // 세트재고보기
        private void MenuProductSetStockShow_Click(object sender, RoutedEventArgs e)
        {
            // Uses the focused row, not necessarily the clicked one; with no focused row, nothing
            // opens.
            var rowview = dataGrid1.GetFocusedRow() as DataRowView;
            if (rowview == null)
            {
                return;
            }

            int intPcode = GMod.ConvertToInt(rowview.Row["code"]);
            ProductSetStockViewDialog win = new ProductSetStockViewDialog(intPcode);
            win.Owner = this;
            win.ShowDialog();
        }

        /// <summary>
        /// Sets m_parms.Scode and m_bAllScodeUse from the user setting 기본창고기준 (0, 1 or 2). For
        /// settings 0 and 1, the lookup runs only when Scode is still 0. For example, setting 2
        /// with Scode 0 gives the login user's warehouse and all-warehouse mode, so
        /// RefreshSheetStock takes its all-warehouse branch.
        /// </summary>
        private void GetStorehousesType()
        {
            // The flag is reset first, so it ends up true only through the branches below.
            m_bAllScodeUse = false;

            int 기본창고기준설정 = int.Parse(GMod.GetUserConfig("ProductManageUC").GetValue("기본창고기준", "0"));
            string sQuery = string.Empty;

            switch (기본창고기준설정)
            {
                case 0: // 사용자소속지점
                    sQuery = "select ifnull(min(scode),'') as scode from office_x_storehouse where ocode = " + GVar.LoginUser.OfficeCode.ToString();
                    break;
                case 1: // 로그인 계정 기본창고
                    sQuery = "select scode from employees where code = " + GVar.LoginUser.UserCode.ToString();
                    break;
                case 2: // 전체 창고
                    {
                        // A preset warehouse is kept; all-warehouse mode is switched on only when
                        // stock sharing is also on.
                        if (this.m_parms.Scode > 0)
                        {
                            if (GVar.ConfigDB.OptUseStockShare == true)
                            {
                                m_bAllScodeUse = true;
                            }

                            return; ;
                        }

                        if (this.m_parms.Scode == 0)
                        {
                            this.m_parms.Scode = GVar.LoginUser.StoreHouseCode;
                            m_bAllScodeUse = true;
                        }
                    }
                    break;
            }

            // Settings other than 0, 1 and 2 build no query, and this lookup is skipped for
            // settings of 2 or more.
            if (기본창고기준설정 < 2 && m_parms.Scode == 0)
            {
                this.m_parms.Scode = GMod.ConvertToInt(GVar.Db.ExecuteScalar(sQuery));
            }
        }


        /// <summary>
        /// Inverts the selection: it remembers the selected row handles, selects everything, then
        /// unselects the remembered ones. Rows 0 to 4 with 1 and 3 selected end with 0, 2 and 4
        /// selected.
        /// </summary>
        private void btnTurn_Click(object sender, RoutedEventArgs e)
        {
            var row = this.dataGrid1.GetSelectedRowHandles();

            this.dataGrid1.SelectAll();

            for (int i = 0; i < row.Length; i++)
            {
                this.dataGrid1.UnselectItem(row[i]);
            }
        }

        private void btnDeSelectAll_Click(object sender, RoutedEventArgs e)
        {
            dataGrid1.UnselectAll();
        }

        /// <summary>
        /// Follows the maker handler's pattern without the m_SearchMakerYn check, and moves focus
        /// back to the grid after re-querying.
        /// </summary>
        private void cmbProdCateGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || this.cmbProdCateGroup1.Items.Count == 0) { return; }

            if (GVar.ConfigDB.AddonAskjay == true && m_bIsTxtFindChanging == true)
            {
                return;
            }

            if (this.cmbProdCateGroup1.SelectedValue != null)
            {
                this.m_cfgForm.SetValue("cmbProdCateGroup1", this.cmbProdCateGroup1.SelectedValue.ToString());
            }
            else
            {
                this.m_cfgForm.SetValue("cmbProdCateGroup1", this.m_cfgForm.GetValue("cmbProdCateGroup1", "-1"));
            }

            if (m_bProductSYn == false)
            {
                this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

                this.dataGrid1.View.Focus();
            }
            else
            {
                m_bProductSYn = false;
            }
        }

        /// <summary>
        /// Same flow as cmbProdCateGroup1_SelectionChanged, but saved under its own
        /// cmbProdCateGroup2 key.
        /// </summary>
        private void cmbProdCateGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0 || this.cmbProdCateGroup2.Items.Count == 0) { return; }

            if (GVar.ConfigDB.AddonAskjay == true && m_bIsTxtFindChanging == true)
            {
                return;
            }

            if (this.cmbProdCateGroup2.SelectedValue != null)
            {
                this.m_cfgForm.SetValue("cmbProdCateGroup2", this.cmbProdCateGroup2.SelectedValue.ToString());
            }
            else
            {
                this.m_cfgForm.SetValue("cmbProdCateGroup2", this.m_cfgForm.GetValue("cmbProdCateGroup2", "-1"));
            }

            if (m_bProductSYn == false)
            {
                this.btnQuery.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

                this.dataGrid1.View.Focus();
            }
            else
            {
                m_bProductSYn = false;
            }
        }

        #endregion
    }
}
