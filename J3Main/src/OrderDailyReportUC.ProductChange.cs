/*
 * Handles the daily order report screen's events. Filter controls save their choices to the form
 * settings, a double-click opens the matching order-entry panel, and a product-change action
 * rewrites the product, quantity split and amounts on the selected order lines. Both the product
 * search box and the change action pick the product search window type from PC settings, and the
 * change action keeps only the first row of the picked table in m_prodFindedTable. For delivered
 * sale orders the change also recomputes the linked destination detail rows through sale_ord_sd,
 * unless they were invoiced or already changed. The remaining code fills keepqty once per product
 * code in m_dtTable, and splits selected rows into one table per customer for the delivery request
 * printout.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Drawing.Printing;


using MjLib;
using MjWpfForms;


using J3Main.DbObject;
using J3Main.BaseClasses;
using J3Main.UserControls;
using DevExpress.Xpf.Grid;

namespace J3Main {
    public partial class OrderDailyReportUC : MdiChildCommon {

#region 생성자, 초기 함수
        /// <summary>
        /// With the project add-on on, picking a customer clears the project box and narrows its
        /// search to that customer. m_parm is shared with fbProject, so its CCode must be set
        /// before Parms is reassigned.
        /// </summary>
        void fbCustomersBuy_AfterFind(object sender, bool succ) {
            if (GVar.ConfigDB.AddonProjectManage) {
                this.fbProject.ClearTextAndCode();
                this.m_parm.CCode = this.fbCustomersBuy.GetCodeToInt();
                this.fbProject.Parms = this.m_parm;
            }
        }

        /// <summary>
        /// The authority check runs before any data is loaded. A user without view rights gets the
        /// form closed, and nothing is queried.
        /// </summary>
        private void MdiChildCommon_ContentRendered(object sender, EventArgs e) {
            if (GVar.Auth.CheckAuth(this.GetType().Name, m_BizMode.ToString(), DbObject.AuthorityType.VIEW_OR_USE, false, true, true) == false) {
                this.Close();
                return;
            }
            RefreshSheet(false);
            dtpDate.Focus();

        }

        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (e.RemovedItems.Count == 0) { return; }
        }

        /// <summary>
        /// The RemovedItems guard skips a change that had no previous selection, so the first
        /// assignment does not overwrite the saved setting.
        /// </summary>
        private void cmbProductGroup1_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (e.RemovedItems.Count == 0) { return; }

            if (cmbProductGroup1.SelectedValue != null) {
                m_cfgForm.SetValue("일자별주문현황_상품그룹1", cmbProductGroup1.SelectedValue.ToString());
            } else {
                // With nothing selected, the stored value is written back unchanged, or "-1" if
                // none was stored, so the key always holds a value.
                m_cfgForm.SetValue("일자별주문현황_상품그룹1", m_cfgForm.GetValue("일자별주문현황_상품그룹1", "-1"));
            }

        }

        /// <summary>
        /// Same rule as product group 1, applied to the second group setting.
        /// </summary>
        private void cmbProductGroup2_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (e.RemovedItems.Count == 0) { return; }

            if (cmbProductGroup2.SelectedValue != null) {
                m_cfgForm.SetValue("일자별주문현황_상품그룹2", cmbProductGroup2.SelectedValue.ToString());
            } else {
                m_cfgForm.SetValue("일자별주문현황_상품그룹2", m_cfgForm.GetValue("일자별주문현황_상품그룹2", "-1"));
            }

        }

        /// <summary>
        /// One handler serves several checkboxes. The Tag selects the setting: 0 stores the
        /// subtotal-only flag, and 1 stores the hide-delivery flag and toggles the six consignee
        /// and shipping columns. The sheet is reloaded in both cases.
        /// </summary>
        private void Checkbox_Click(object sender, RoutedEventArgs e) {
            // The checked state is saved as its "True"/"False" text and parsed back into a bool to
            // drive column visibility.
            string sValue = ((CheckBox)sender).IsChecked.ToString();
            bool bValue = bool.Parse(sValue);

            switch (int.Parse(((CheckBox)sender).Tag.ToString())) {
                case 0:
                    m_cfgForm.SetValue("일자별주문현황_소계만", sValue);
                    break;
                case 1:
                    m_cfgForm.SetValue("일자별주문현황_배송정보숨김", sValue);
                    dataGrid1.Columns["consignee_name"].Visible = !bValue;
                    dataGrid1.Columns["consignee_telno"].Visible = !bValue;
                    dataGrid1.Columns["consignee_hpno"].Visible = !bValue;
                    dataGrid1.Columns["consignee_address"].Visible = !bValue;
                    dataGrid1.Columns["transport_msg"].Visible = !bValue;
                    dataGrid1.Columns["tracking_number"].Visible = !bValue;
                    break;
            }
            RefreshSheet(false);
        }

        /// <summary>
        /// Stores the period type as the combo index. The RemovedItems guard keeps the initial
        /// selection from rewriting the setting.
        /// </summary>
        private void cmbType_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (e.RemovedItems.Count == 0) { return; }
            m_cfgForm.SetValue("일자별주문현황_기간구분", cmbType.SelectedIndex.ToString());
        }

        /// <summary>
        /// The category popup's result becomes the category filter. The grid is emptied so rows
        /// loaded under the old filter are not shown with the new one.
        /// </summary>
        private void btnProduct_Click(object sender, RoutedEventArgs e) {
            ProductCategoryPopUpWindow wnd = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            wnd.Owner = this.Owner;
            if (wnd.ShowDialog() == true) {
                cmbProductCategory.SelectedValue = wnd.Code2_Sub_Result;

                dataGrid1.ItemsSource = null;
            }
        }
        /// <summary>
        /// A left double-click on a row that has an order id opens that order. Rows with an empty
        /// midx do not open anything.
        /// </summary>
        private void dataGrid1_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            if (e.ChangedButton != System.Windows.Input.MouseButton.Left) { return; }
            var rowData = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            if (rowData == null) { return; }
            if (rowData["midx"].ToString() == string.Empty) { return; }

            int order_state = 0;
            string sControlName = string.Empty;
            // With the Zalrenex add-on, double-clicking a consignee or shipping cell does nothing.
            // Those cells are handled elsewhere rather than opening the order.
            if (GVar.ConfigDB.AddonZalrenex) {
                TableView view = dataGrid1.View as TableView;
                GridViewHitInfoBase hitInfo = view.CalcHitInfo(e.OriginalSource as System.Windows.DependencyObject);
                if (hitInfo != null && hitInfo.RowHandle >= 0 && hitInfo.Column != null) {
                    if (hitInfo.Column.FieldName == "consignee_name" || hitInfo.Column.FieldName == "consignee_telno" || hitInfo.Column.FieldName == "consignee_hpno" || hitInfo.Column.FieldName == "consignee_address" || hitInfo.Column.FieldName == "transport_msg" || hitInfo.Column.FieldName == "tracking_number") {
                        return;
                    }
                }
            }
            // The order-entry panel is chosen by business mode. In BUY mode with the Allalor
            // add-on, foreign rows use the foreign panel and order state 1; all other buy rows use
            // the plain buy panel.
            if (m_BizMode == BizMode.BUY) {
                if (GVar.ConfigDB.AddonAllalor) {
                    if ((bool)rowData["foreign_allalor"] == false) {
                        sControlName = "SaleOrderSaveUC_BUY";
                    } else {
                        sControlName = "SaleOrderSaveUC_BUY_Foreign";
                        order_state = 1;
                    }
                } else {
                    sControlName = "SaleOrderSaveUC_BUY";
                }

            } else if (m_BizMode == BizMode.SALE) {
                sControlName = "SaleOrderSaveUC_SALE";
            }
            if (rowData != null) {
                SaleOrderSaveUC saveWindow = null;
                // An open panel with that tag is reused and reloaded with this order. Only when
                // none is open is a new panel created and shown.
                saveWindow = ((MainWindow)Application.Current.MainWindow).GetPanelByTagName(sControlName, true) as SaleOrderSaveUC;

                if (saveWindow == null) {
                    if (GVar.ConfigDB.AddonAllalor) {
                        // Only the Allalor build passes order_state, so a foreign buy order opens
                        // in state 1.
                        saveWindow = new SaleOrderSaveUC(m_BizMode, Int32.Parse(rowData["midx"].ToString()), order_state);
                        ((MainWindow)Application.Current.MainWindow).MdiChildShow(saveWindow);
                    } else { 
                        saveWindow = new SaleOrderSaveUC(m_BizMode, Int32.Parse(rowData["midx"].ToString()));
                        ((MainWindow)Application.Current.MainWindow).MdiChildShow(saveWindow);
                    }
                } else {
                    saveWindow.RefreshDataTable(Int32.Parse(rowData["midx"].ToString()), false);
                }
            }
        }

        private void btnOutTypeAll_Click(object sender, RoutedEventArgs e) {
            chkOutType1.IsChecked = true;
            chkOutType2.IsChecked = true;
            chkOutType3.IsChecked = true;
        }

#endregion

#region 상품변경

        /// <summary>
        /// A new product pick invalidates the grid contents, so they are cleared until the next
        /// refresh.
        /// </summary>
        private void fbProduct_AfterFind(object sender, bool succ) {
            this.dataGrid1.ItemsSource = null;
        }

        /// <summary>
        /// On focus, the search box's parameter type is swapped to match the PC setting.
        /// Parms.ToString() gives the nested type name, so it matches only when the box holds one
        /// of the other two window types. In that case a fresh multi-select parameter object
        /// replaces it; otherwise the existing parameters are kept.
        /// </summary>
        private void fbProduct_GotFocus(object sender, RoutedEventArgs e) {
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False"))) {
                if (this.fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || this.fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params") {
                    var wnd = new ProductDalvazoFindWindow.Params("");

                    wnd.IsAllowMultiSelect = true;
                    wnd.IsMultiQtyView = false;
                    this.fbProduct.Parms = wnd;
                }
            } else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False"))) {
                if (this.fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || this.fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params") {
                    var wnd = new ProductInformalFindWindow.Params("");

                    wnd.IsAllowMultiSelect = true;
                    wnd.IsMultiQtyView = false;
                    this.fbProduct.Parms = wnd;
                }
            } else {
                if (this.fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || this.fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params") {
                    var wnd = new ProductFindWindow.Params("");

                    wnd.IsAllowMultiSelect = true;
                    wnd.IsMultiQtyView = false;
                    this.fbProduct.Parms = wnd;
                }
            }
        }
        /// <summary>
        /// Replaces the product on the selected order lines with the first product picked in a
        /// search window. For each line it recomputes the price, amounts and box/bowl/piece split
        /// and updates the row in m_TableName_D. For delivered sale lines it also updates the
        /// destination sale rows.
        /// </summary>
        private void btnProdChange_Click(object sender, RoutedEventArgs e) {
            if (dataGrid1.SelectedItems.Count == 0) { return; }
            // trueRow first counts selected rows that have an order id. It is later reused to
            // count rows actually updated.
            int trueRow = 0;
            foreach (DataRowView item in dataGrid1.SelectedItems) {
                if (GMod.ConvertToInt(item.Row["midx"]) != 0) {
                    trueRow++;
                }
            }
            if (trueRow == 0) {
                MsgBox.ShowInformation(Properties.Resources.Str05005);
                return;
            }

            // The three branches differ only in the search window type and in how the storage code
            // for stock display is chosen. Each branch fills m_prodFindedTable.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", "False"))) {
                var parms = new ProductDalvazoFindWindow.Params("");

                parms.IsAllowProdAddNew = true; //신규상품을 등록할수 있는 버튼표기유무
                parms.BizMode = m_BizMode;
                parms.IsGetByBarCode = true;
                // The customer code is passed so the search shows that customer's matched prices.
                parms.Ccode = fbCustomersBuy.GetCodeToInt();   //상품검색시 거래처와 매칭되는 단가를 표시하기 위해 거래처코드를 셋팅

                if (m_cfgForm.GetValue("기본창고_재고보기", "False") == "True") {
                    parms.Scode = GVar.LoginUser.StoreHouseCode;
                }
                if (GVar.ConfigDB.AddonProductSet) {
                    // With product sets on, set type 0 blocks picking a set and allows multi-set
                    // selection. BUY mode also allows multi-set selection.
                    parms.IsProdSetNoSelect = GVar.ConfigDB.ProductSetType == 0;
                    parms.IsProdSetMulti = m_BizMode == BizMode.BUY || GVar.ConfigDB.ProductSetType == 0;
                }

                IFindBox findBox = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(findBox, parms, Window.GetWindow(this));
            } else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", "False"))) {
                var parms = new ProductInformalFindWindow.Params("");

                parms.IsAllowProdAddNew = true; //신규상품을 등록할수 있는 버튼표기유무
                parms.BizMode = m_BizMode;
                parms.IsGetByBarCode = true;
                parms.Ccode = fbCustomersBuy.GetCodeToInt();   //상품검색시 거래처와 매칭되는 단가를 표시하기 위해 거래처코드를 셋팅

                if (this.m_cfgForm.GetValue("기본창고_재고보기", "False") == "True") {
                    // In the informal window, storage type "0" shows the user's own storage. Any
                    // other value asks StoreHousesTable for the office's first storage.
                    if (this.m_cfgForm.GetValue("재고보기_창고구분", "0") == "0") {
                        parms.Scode = GVar.LoginUser.StoreHouseCode;
                    } else {
                        string sSecondStorageCode = string.Empty;
                        parms.Scode = StoreHousesTable.GetFirstData(GVar.Db, GVar.LoginUser.OfficeCode, out sSecondStorageCode, false);
                    }
                }

                if (GVar.ConfigDB.AddonProductSet) {
                    parms.IsProdSetNoSelect = GVar.ConfigDB.ProductSetType == 0;
                    parms.IsProdSetMulti = m_BizMode == BizMode.BUY || GVar.ConfigDB.ProductSetType == 0;
                }

                IFindBox findBox = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(findBox, parms, Window.GetWindow(this));
            } else {
                var parms = new ProductFindWindow.Params("");

                parms.IsAllowProdAddNew = true; //신규상품을 등록할수 있는 버튼표기유무
                parms.BizMode = m_BizMode;
                parms.IsGetByBarCode = true;
                parms.Ccode = fbCustomersBuy.GetCodeToInt();   //상품검색시 거래처와 매칭되는 단가를 표시하기 위해 거래처코드를 셋팅

                if (this.m_cfgForm.GetValue("기본창고_재고보기", "False") == "True") {
                    parms.Scode = GVar.LoginUser.StoreHouseCode;
                }

                if (GVar.ConfigDB.AddonProductSet) {
                    parms.IsProdSetNoSelect = GVar.ConfigDB.ProductSetType == 0;
                    parms.IsProdSetMulti = m_BizMode == BizMode.BUY || GVar.ConfigDB.ProductSetType == 0;
                }

                IFindBox findBox = new ProductTable.DataFind();
                m_prodFindedTable = TableBase.ShowMuitiFindWindow(findBox, parms, Window.GetWindow(this));
            }

            // If the search was cancelled or returned nothing, no change is made. Only row 0 of
            // the picked table supplies the new product, even when several were picked.
            if (m_prodFindedTable != null && m_prodFindedTable.Rows.Count > 0) {
                if (MsgBox.ShowYesNo(string.Format("선택한 {0} 건을 [{1}] 상품으로 변경하시겠습니까?", trueRow.ToString(), m_prodFindedTable.Rows[0]["name"].ToString()), Properties.Resources.Str05088) == System.Windows.MessageBoxResult.No) { return; }

                int officeCode = GVar.LoginUser.OfficeCode;
                int pcode = (int)m_prodFindedTable.Rows[0]["code"];
                string pname = m_prodFindedTable.Rows[0]["name"].ToString();
                string pnorm = m_prodFindedTable.Rows[0]["norm"].ToString();
                int packqty = (int)m_prodFindedTable.Rows[0]["packqty"];
                int bowlpackqty = (int)m_prodFindedTable.Rows[0]["bowlpackqty"];

                double dBox_qty, dBowl_qty, dPce_qty;
                SaleMstTable mstTable = new SaleMstTable(GVar.Db, m_BizMode);
                SaleDetTable detTable = new SaleDetTable(GVar.Db, m_BizMode);

                bool bDestSaleData = false;
                // The tax type comes from the new product's tax_yn and applies to every changed
                // line.
                TaxType iTaxType = (TaxType)Convert.ToSByte(m_prodFindedTable.Rows[0]["tax_yn"]);
                trueRow = 0;
                foreach (DataRowView item in dataGrid1.SelectedItems) {
                    var row = item.Row;

                    if (GMod.ConvertToInt(row["midx"]) != 0) {
                        int midx = (int)row["midx"];
                        int seq = (int)row["seq"];
                        int ccode = (int)row["ccode"];
                        double daQty = (double)row["qty"];
                        double dPrice = 0;
                        bool bEnablePriceChanged = false;
                        double dSupAmt = 0.0, dVatAmt = 0.0, dTotAmt = 0.0;
                        double dDc = 0;

                        // 납품자료라면, 반대매출의 매출자료와 비교하여 상품 변경유무 파악
                        if ((double)row["delivery_qty"] != 0) {
                            if (m_BizMode == BizMode.BUY) {
                                continue;
                            }
                            string sQry = "SELECT COUNT(*) FROM sale_ord_sd o INNER JOIN sale_d s ON o.dest_midx = s.midx AND o.dest_seq = s.seq WHERE o.midx = " + midx.ToString() + " AND o.seq = " + seq.ToString() + " AND (s.taxno IS NOT NULL OR s.pcode <> " + row["pcode"].ToString() + ")";
                            var temp = GVar.Db.ExecuteScalarObject(sQry);
                            if (temp != null && temp != System.DBNull.Value && Convert.ToInt32(temp) > 0) {
                                bDestSaleData = true;
                                continue;
                            }
                        }

                        dBox_qty = 0d;
                        dBowl_qty = 0d;
                        dPce_qty = 0d;
                        // The original quantity is split into box, bowl and piece counts using the
                        // new product's pack sizes.
                        GMod.CalculateQtyToBox(daQty, packqty, bowlpackqty, out dBox_qty, out dBowl_qty, out dPce_qty);

                        // The price is looked up for the new product and this line's customer at
                        // the order date. The product's buy, sale and base prices are passed
                        // along.
                        dPrice = FnPrice.GetCustPrice(GVar.Db, pcode, ccode, m_BizMode, officeCode, Convert.ToDateTime(row["orddate"]), -1,
                          (double)m_prodFindedTable.Rows[0]["buyprice"], (double)m_prodFindedTable.Rows[0]["saleprice"], (double)m_prodFindedTable.Rows[0]["baseprice"],
                          false, false, false);
                        // Whether the last price came from a special price is kept, because it is
                        // passed to the discount lookup.
                        bEnablePriceChanged = FnPrice.LastPriceKind == FnPrice.PriceKind.SPECIAL;

                        // A zero price leaves supply, VAT, total and discount at 0. Those zeros
                        // are what the update writes.
                        if (dPrice != 0) {
                            var customerRow = GVar.Db.GetDataRow("SELECT vattype, sale_dcrate AS dcrate FROM customers WHERE code = " + ccode.ToString());
                            TaxCalculateType iVatType;
                            iVatType = (TaxCalculateType)GMod.ConvertToInt(customerRow["vattype"]);

                            // The amount base is qty × price rounded to OptAmtDecNum places, half
                            // away from zero. For example, 3 × 1234.5 = 3703.5 becomes 3704 with 0
                            // places.
                            FnPrice.GetAmtVatTot(Math.Round(daQty * dPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), iTaxType, iVatType, out dSupAmt, out dVatAmt, out dTotAmt, 0d);

                            bool bFlag;
                            // When bFlag is true, the returned value is a new unit price and the
                            // amounts are recomputed from it. Otherwise it is a discount amount,
                            // and the amounts are recomputed only if it is nonzero.
                            double _dDcValue = FnPrice.GetAllDiscount(GVar.Db, m_BizMode, Convert.ToDateTime(row["orddate"]), ccode, pcode, (double)customerRow["dcrate"], daQty, dPrice, bEnablePriceChanged, dTotAmt, out bFlag);
                            if (bFlag == true) {
                                dPrice = _dDcValue;
                                FnPrice.GetAmtVatTot(Math.Round(daQty * dPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), iTaxType, iVatType, out dSupAmt, out dVatAmt, out dTotAmt, dDc);
                            } else {
                                dDc = _dDcValue;
                                if (dDc != 0) {
                                    FnPrice.GetAmtVatTot(Math.Round(daQty * dPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), iTaxType, iVatType, out dSupAmt, out dVatAmt, out dTotAmt, dDc);
                                }
                            }
                        }

                        StringBuilder sb = new StringBuilder();
                        string sQry2 = string.Empty;
                        // Text fields double backslashes and single quotes before they go into the
                        // UPDATE. The row is matched on midx and seq.
                        sb.AppendFormat("UPDATE {0} SET ", m_TableName_D);
                        sb.AppendFormat(" pcode = {0}", pcode);
                        sb.AppendFormat(", pname = '{0}'", pname.Replace("\\", "\\\\").Replace("'", "''"));
                        sb.AppendFormat(", pnorm = '{0}'", pnorm.Replace("\\", "\\\\").Replace("'", "''"));
                        sb.AppendFormat(", price = {0}", dPrice);
                        sb.AppendFormat(", sup_amt = {0}", dSupAmt);
                        sb.AppendFormat(", vat = {0}", dVatAmt);
                        sb.AppendFormat(", dc = {0}", dDc);
                        sb.AppendFormat(", tot_amt = {0}", dTotAmt);
                        sb.AppendFormat(", tax_type = {0}", (int)iTaxType);
                        sb.AppendFormat(", box_qty = {0}", dBox_qty);
                        sb.AppendFormat(", pce_qty = {0}", dPce_qty);
                        sb.AppendFormat(", bowl_qty = {0}", dBowl_qty);
                        sb.Append(", data_updated = NOW()");
                        sb.AppendFormat(", data_updater = {0}", GVar.LoginUser.UserCode);


                        sb.AppendFormat(" WHERE midx = {0}", midx);
                        sb.AppendFormat(" AND seq = {0}", seq);
                        sQry2 = sb.ToString();
                        
                        // Only rows the database reports as updated count toward the final
                        // message.
                        if (GVar.Db.ExecuteNonQuery(sQry2) > 0) { trueRow++; }

                        // For delivered lines, every destination sale row linked through
                        // sale_ord_sd gets the same product change. Each is recomputed from its
                        // own quantity and saved through detTable with its master row.
                        if ((double)row["delivery_qty"] != 0) {
                            string sQry3 = "SELECT dest_midx, dest_seq FROM sale_ord_sd WHERE midx = " + midx.ToString() + " AND seq = " + seq.ToString();
                            var destRows = GVar.Db.GetDataTable(sQry3, true, false);
                            foreach (DataRow destRow in destRows.Rows) {
                                var _sb = new StringBuilder();
                                _sb.Append("select s.*");
                                _sb.AppendFormat(" from {0} s", mstTable.TableName);
                                _sb.AppendFormat(" where s.midx={0}", destRow["dest_midx"]);

                                // A destination row is updated only when both its master row and
                                // its detail row still exist.
                                DataRow dtrParent = GVar.Db.GetDataRow(_sb.ToString());
                                if (dtrParent != null) {
                                    _sb.Clear();

                                    _sb.Append("select a.*");
                                    _sb.AppendFormat(" from {0} a", detTable.TableName);
                                    _sb.AppendFormat(" where a.midx={0}", destRow["dest_midx"]);
                                    _sb.AppendFormat(" and a.seq={0}", destRow["dest_seq"]);

                                    DataRow dtrDest = GVar.Db.GetDataRow(_sb.ToString());
                                    if (dtrDest != null) {
                                        daQty = (double)dtrDest["qty"];
                                        dBox_qty = 0d;
                                        dBowl_qty = 0d;
                                        dPce_qty = 0d;
                                        GMod.CalculateQtyToBox(daQty, packqty, bowlpackqty, out dBox_qty, out dBowl_qty, out dPce_qty);

                                        // Customer VAT type and discount rate come from the order
                                        // line's customer, not from the destination sale's master.
                                        var customerRow = GVar.Db.GetDataRow("SELECT vattype, sale_dcrate AS dcrate FROM customers WHERE code = " + ccode.ToString());
                                        TaxCalculateType iVatType;
                                        iVatType = (TaxCalculateType)GMod.ConvertToInt(customerRow["vattype"]);

                                        FnPrice.GetAmtVatTot(Math.Round(daQty * dPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), iTaxType, iVatType, out dSupAmt, out dVatAmt, out dTotAmt, 0d);

                                        bool bFlag;
                                        double _dDcValue = FnPrice.GetAllDiscount(GVar.Db, m_BizMode, Convert.ToDateTime(row["orddate"]), ccode, pcode, (double)customerRow["dcrate"], daQty, dPrice, bEnablePriceChanged, dTotAmt, out bFlag);
                                        // Same pricing rule as the order line. Here a replaced
                                        // price also resets the discount to 0 before the amounts
                                        // are recomputed.
                                        if (bFlag == true) {
                                            dPrice = _dDcValue;
                                            dDc = 0;
                                            FnPrice.GetAmtVatTot(Math.Round(daQty * dPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), iTaxType, iVatType, out dSupAmt, out dVatAmt, out dTotAmt, dDc);
                                        } else {
                                            dDc = _dDcValue;
                                            if (dDc != 0) {
                                                FnPrice.GetAmtVatTot(Math.Round(daQty * dPrice, GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero), iTaxType, iVatType, out dSupAmt, out dVatAmt, out dTotAmt, dDc);
                                            }
                                        }

                                        dtrDest["pcode"] = pcode;
                                        dtrDest["pname"] = pname;
                                        dtrDest["pnorm"] = pnorm;
                                        dtrDest["price"] = dPrice;
                                        dtrDest["sup_amt"] = dSupAmt;
                                        dtrDest["vat"] = dVatAmt;
                                        dtrDest["dc"] = dDc;
                                        dtrDest["tot_amt"] = dTotAmt;
                                        dtrDest["tax_type"] = (int)iTaxType;
                                        dtrDest["box_qty"] = dBox_qty;
                                        dtrDest["bowl_qty"] = dBowl_qty;
                                        dtrDest["pce_qty"] = dPce_qty;
                                        dtrDest["data_updater"] = GVar.LoginUser.UserCode;

                                        // Saving goes through detTable.UpdateRow with the parent
                                        // row, not through a raw UPDATE like the order line.
                                        detTable.UpdateRow(dtrDest, dtrParent);
                                    }
                                }
                            }
                        }
                    }
                }
                // The warning form is used whenever at least one line was skipped because its
                // delivered sale data had changed or was invoiced.
                if (bDestSaleData) {
                    MsgBox.ShowExclamation(string.Format("{0} 건의 주문의 상품을 변경 하였습니다.\n\n납품 후 상품이 변경되었거나 (세금)계산서가 발행된 매출자료가 있습니다.", trueRow), "");
                } else {
                    MsgBox.ShowInformation(string.Format("{0} 건의 주문의 상품을 변경 하였습니다.", trueRow));
                }
                RefreshSheet(false);
            }
        }
#endregion

#region cmbUserType 컨트롤
        /// <summary>
        /// Saves the user-type index. The RemovedItems guard skips the initial selection.
        /// </summary>
        private void CmbUserType_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (e.RemovedItems.Count == 0) { return; }
            m_cfgForm.SetValue("cmbUserType", cmbUserType.SelectedIndex.ToString());
        }

#endregion

        #region KEEPSTOCK

        /// <summary>
        /// Fills keepqty only where it is still null. Each lookup is by product code and the user's
        /// office. AcceptChanges keeps these filled values from marking rows as edited.
        /// </summary>
        private void RefreshSheetStock_Allalor() {
            if (m_dtTable == null) { return; }
            if (m_dtTable.Rows.Count == 0) { return; }

            for (int i = 0; i < m_dtTable.Rows.Count; i++) {
                var row = m_dtTable.Rows[i];

                if (row["keepqty"] == DBNull.Value) {
                    double? dKeepStock = null;

                    dKeepStock = StockCurrentTable.GetAllalorKeepStock((int)row["pcode"], GVar.LoginUser.OfficeCode);
                    // If no keep-stock value exists, the row stays null and is not copied to other
                    // rows.
                    if (dKeepStock == null) {
                        row["keepqty"] = DBNull.Value;
                        row.AcceptChanges();
                        continue;
                    } else {
                        row["keepqty"] = dKeepStock;
                        row.AcceptChanges();
                    }
                    // After a lookup, the value is copied to every other row with the same pcode.
                    // Those rows are then no longer null, so the loop skips them and each product
                    // is looked up once.
                    AutoKeepStockLine_Allalor(row);
                }
            }
        }

        /// <summary>
        /// Copies the given row's keepqty to rows with the same product code whose keepqty is still
        /// null. Rows that already have a value are left unchanged.
        /// </summary>
        private void AutoKeepStockLine_Allalor(DataRow _dtRow) {
            if (m_dtTable == null) { return; }
            if (m_dtTable.Rows.Count > 0) {
                string filter = string.Empty;
                filter += " pcode = " + _dtRow["pcode"].ToString();

                var rows = m_dtTable.Select(filter);
                if (rows.Length != 0) {
                    for (int j = 0; j < rows.Length; j++) {
                        if (rows[j]["keepqty"] == DBNull.Value) {
                            if (_dtRow["keepqty"] == DBNull.Value) { rows[j]["keepqty"] = DBNull.Value; } else { rows[j]["keepqty"] = (double)_dtRow["keepqty"]; }
                            rows[j].AcceptChanges();
                        }
                    }
                }
            }
        }

        #endregion

        #region 납품요청서

        /// <summary>
        /// Builds the delivery request printout. It requires at least one selected row with an
        /// order id and an available printer, copies those rows with a vendor column, and passes
        /// them on with the distinct customer codes.
        /// </summary>
        private void btnDeliveryRequest_Click(object sender, RoutedEventArgs e) {

            #region 체크 박스 체크
            int trueRowCount = 0;
            string sCcode_key = string.Empty;
            DataTable dtCopy_Req = null;

            if (dataGrid1.SelectedItems.Count == 0) {
                System.Windows.MessageBox.Show("납품요청서를 출력할 자료를 선택하여 주십시오.", "확인");
                return;
            }

            foreach (DataRowView item in dataGrid1.SelectedItems) {
                if (GMod.ConvertToInt(item.Row["midx"]) != 0) {
                    trueRowCount++;
                }
            }

            if (trueRowCount == 0) {
                System.Windows.MessageBox.Show("선택한 자료중 납품요청 데이터가 있는 건이 한건도 없습니다.\n\n다시 선택하여 주십시오.", "확인");
                return;
            }
            #endregion

            // Stops before building anything if the print server has no print queues.
            var ps = new System.Printing.PrintServer();
            if (ps.GetPrintQueues().Count() == 0) {
                System.Windows.MessageBox.Show(Properties.Resources.Str04062, Properties.Resources.Str01055);
                return;
            }


            #region 출력용(체크한 것만) DataTable 생성
            // Clone copies only the schema, so the print table holds just the imported selected
            // rows.
            dtCopy_Req = this.m_dtTable.Clone();

            foreach (DataRowView item in dataGrid1.SelectedItems) {
                if (GMod.ConvertToInt(item.Row["midx"]) != 0) {
                    dtCopy_Req.ImportRow(item.Row);

                    // sCcode_key collects distinct customer codes in first-seen order. Commas are
                    // added around both sides of the check so a code like 1 does not match inside
                    // 12. Codes 12, 5 and 12 give "12,5".
                    if (sCcode_key == "") {
                        sCcode_key = item.Row["ccode"].ToString();
                    } else if (!("," + sCcode_key + ",").Contains("," + item.Row["ccode"].ToString() + ",")) {
                        sCcode_key += "," + item.Row["ccode"].ToString();
                    }
                }
            }

            DataColumn col1 = new DataColumn("vendor", typeof(string));
            dtCopy_Req.Columns.Add(col1);
            SetVendorName(dtCopy_Req);
            #endregion

            DeliveryRequest_Mast(dtCopy_Req, sCcode_key);
        }

        /// <summary>
        /// Fills vendor from the customer alias of the order master in midx_cnt. A midx_cnt of "0"
        /// gives an empty vendor.
        /// </summary>
        private void SetVendorName(DataTable _dtTable_Copy) {
            string sQry = string.Empty;
            if (_dtTable_Copy == null) { return; }
            if (_dtTable_Copy.Rows.Count == 0) { return; }

            for (int i = 0; i < _dtTable_Copy.Rows.Count; i++) {
                var row = _dtTable_Copy.Rows[i];

                if (row["midx_cnt"].ToString() == "0") {
                    row["vendor"] = string.Empty;
                } else {
                    sQry = "SELECT c.comp_alias FROM sale_ord_m AS m INNER JOIN customers AS c ON m.ccode = c.code WHERE m.midx = " + row["midx_cnt"].ToString();
                    row["vendor"] = GVar.Db.ExecuteScalar(sQry, false);
                }
            }
            // AcceptChanges leaves the filled table with no pending edits.
            _dtTable_Copy.AcceptChanges();
        }

        /// <summary>
        /// Splits the rows into one table per customer code, in the order of the key list. The
        /// progress dialog advances once per customer.
        /// </summary>
        private void DeliveryRequest_Mast(DataTable _dtCopy, string _sCcode_key) {
            int i = 0;
            int j = 0;
            string sFilter = string.Empty;
            string[] sCcode_key = _sCcode_key.Split(',');
            DataTable[] dtCopy_Req = new System.Data.DataTable[sCcode_key.Length];

            MjWpfForms.ProgressDialog dlg = new ProgressDialog();
            dlg.Show(this.Owner, "납품요청서 자료 생성중..", sCcode_key.Length);

            for (i = 0; i < sCcode_key.Length; i++) {
                dtCopy_Req[i] = _dtCopy.Clone();

                sFilter = "ccode = " + sCcode_key[i];
                // Rows are ordered by invoice number descending, then product code ascending.
                var rows = _dtCopy.Select(sFilter, "invoiceno_cnt desc, pcode1 asc");
                if (rows.Length != 0) {
                    for (j = 0; j < rows.Length; j++) {
                        dtCopy_Req[i].ImportRow(rows[j]);
                    }
                    // The sort is set on the view and materialized with ToTable, so the table
                    // passed on keeps that row order.
                    dtCopy_Req[i].DefaultView.Sort = "invoiceno_cnt desc, pcode1 asc";
                    dtCopy_Req[i] = dtCopy_Req[i].DefaultView.ToTable();
                }
                dlg.Increase();
            }
            dlg.Close();

            // All per-customer tables are handed on together once the progress dialog is closed.
            DeliveryRequest_Det(dtCopy_Req);
        }
        #endregion      
    }

}
