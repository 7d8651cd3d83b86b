/*
 * Works out order quantities for the stock-safety grid and handles its remaining UI events.
 * SetOrderQty first calls RefreshOrd to load outstanding purchase-order balances into
 * m_dtTable_Ord. It then walks m_dtTable to fill the order quantity, box, bowl and piece split,
 * outstanding orders and line amount. Grid_CellValueChanged repeats the split and amount when the
 * user edits out_qty. btnPrint2_Click temporarily changes column print flags, the grid source and
 * a header, then restores them. ExportToBuyOrder turns selected rows with a positive out_qty into
 * items for SaleOrderToBuyOrderDialog. The other handlers clear the grid when a filter changes,
 * open product editors, pick the product finder type and save category choices to m_cfgForm.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MjLib;
using DevExpress.Xpf.Grid;

namespace J3Main
{
    /// <summary>
    ///  적정보유량 현황
    /// </summary>
    public partial class StockSafeManageUC : MdiChildCommon
    {
        /// <summary>
        /// 발주잔량 조회
        /// </summary>
        void RefreshOrd()
        {
            // 발주내역(입고예정일 적용)
            string szSql = string.Empty;
            // Remaining quantity per order line is ordered qty minus delivered minus cancelled,
            // summed per product over all orders with no date limit. Only the office, product and
            // add-on search filters apply here, not the stock-managed, hidden, maker or category
            // filters used elsewhere.
            szSql = "SELECT d.pcode, SUM(d.qty - d.delivery_qty - d.cancel_qty) AS sumqnt ";
            szSql += " FROM buy_ord_m AS m INNER JOIN buy_ord_d AS d";
            szSql += " ON m.midx = d.midx";
            szSql += " INNER JOIN product_m AS p ON d.pcode = p.code";
            szSql += " WHERE 1=1";
            if (cmbOffice.SelectedIndex > 0)
            {
                szSql += " AND m.ocode = " + cmbOffice.SelectedValue?.ToString();
            }
            if (fbProduct.ResultMutiCode == "" || fbProduct.ResultMutiCode == null)
            {
                if (fbProduct.Code != string.Empty
                    && int.Parse(fbProduct.Code) > 0)
                {
                    szSql += " AND p.code = " + fbProduct.Code;
                }
                else
                {
                    if (fbProduct.Text != string.Empty)
                    {
                        // Backslashes are doubled as well as single quotes, then the text is used
                        // as the whole LIKE pattern.
                        szSql += " AND p.name LIKE '" + fbProduct.Text.Replace("\\", "\\\\").Replace("'", "''") + "'";
                    }
                }
            }
            else
            {
                szSql += string.Format(" AND p.code  {0}", fbProduct.ResultMutiCode);
            }

            if (GVar.ConfigDB.AddonAllalor == true && txtFind.Text != string.Empty && m_FindSetupWindow.SelCount() > 0)
            {
                szSql += " AND (" + m_FindSetupWindow.GetSQL(txtFind.Text, false, false) + ")";
            }

            szSql += " GROUP BY d.pcode ";
            szSql += " ORDER BY d.pcode ";

            // Read by SetOrderQty; a null or empty result leaves ord_qty unset there.
            m_dtTable_Ord = GVar.Db.GetDataTable(szSql, true, false);
        }

        /// <summary>
        /// 발주필요량을 계산한다.
        /// </summary>
        private void SetOrderQty()
        {
            // Must run first so the ord_qty values below come from current order data.
            RefreshOrd();

            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                // min_qty, max_qty and cur_qty must hold numeric text, because double.Parse throws
                // on an empty value.
                double d최소보유량 = double.Parse(m_dtTable.Rows[i]["min_qty"].ToString());
                double d최대보유량 = double.Parse(m_dtTable.Rows[i]["max_qty"].ToString());
                double d현재보유량 = double.Parse(m_dtTable.Rows[i]["cur_qty"].ToString());
                double d발주수량 = 0;

                // 203-02253, 적정보유량에 확정 출고량 추가
                if (m_dtTableStockUp != null && m_dtTableStockUp.Rows.Count > 0)
                {
                        // ex_qty is filled from the stock-up table before the mode branches,
                        // because the order-based mode below reads it as its threshold.
                        DataRow[] dr = m_dtTableStockUp.Select(" code = " + m_dtTable.Rows[i]["pcode"].ToString()) ;
                        if (dr.Length > 0)
                        {
                            m_dtTable.Rows[i]["ex_qty"] = dr[0]["sumqty"];
                        }
                    
                }

                // 적정기준
                if (out_assort.SelectedIndex == 0)
                {
                    // A missing maximum falls back to the minimum, both in the row and in the
                    // local value used below.
                    if (d최대보유량 <= 0) {
                        m_dtTable.Rows[i]["max_qty"] = d최소보유량;
                        d최대보유량 = d최소보유량;
                    }

                    // Order up to the maximum only when stock is below the minimum. With min 10,
                    // max 30 and current 4 the order is 26; with current 12 it is 0.
                    if (d현재보유량 >= d최대보유량) d발주수량 = 0;
                    else if (d현재보유량 >= d최소보유량) d발주수량 = 0;
                    else if (d현재보유량 < d최소보유량) d발주수량 = d최대보유량 - d현재보유량;
                }

                // 발주기준
                else if (out_assort.SelectedIndex == 1)
                {
                    // In order-based mode ex_qty is the threshold and the target. With ex_qty 15
                    // and current 5 the order is 10.
                    d최소보유량 = double.Parse(m_dtTable.Rows[i]["ex_qty"].ToString());
                    if (d현재보유량 < d최소보유량)
                        d발주수량 = d최소보유량 - d현재보유량;
                }
            
                // out_qty and the split are only written for a positive order, so other rows keep
                // whatever values they already had.
                if (d발주수량 > 0)
                {
                    m_dtTable.Rows[i]["out_qty"] = d발주수량;
                       
                    // A positive packqty is required before dividing by it.
                    if (int.Parse(m_dtTable.Rows[i]["packqty"].ToString()) > 0)
                    {
                        if (GVar.IsBowlUse)
                        {
                            double Box, Pcs, Bowl;
                            // With bowl units enabled the quantity is split into box, bowl and
                            // piece counts using both pack sizes.
                            GMod.CalculateQtyToBox(d발주수량, GMod.ConvertToInt(m_dtTable.Rows[i]["packqty"].ToString()),
                                GMod.ConvertToInt(m_dtTable.Rows[i]["bowlpackqty"].ToString()), out Box, out Bowl, out Pcs);
                            m_dtTable.Rows[i]["box_qty"] = Box;
                            m_dtTable.Rows[i]["piece_qty"] = Pcs;
                            m_dtTable.Rows[i]["bowl_qty"] = Bowl;
                        }
                        else
                        {
                            // With packqty 12, an order of 26 gives 2 boxes and 2 pieces. The int
                            // casts drop any fractional part.
                            int x박스수량 = (int)(d발주수량 / int.Parse(m_dtTable.Rows[i]["packqty"].ToString()));
                            int x낱개수량 = (int)(d발주수량 % int.Parse(m_dtTable.Rows[i]["packqty"].ToString()));
                            m_dtTable.Rows[i]["box_qty"] = x박스수량;
                            m_dtTable.Rows[i]["piece_qty"] = x낱개수량;
                        }
                    }
                }

                // 발주수량
                if (m_dtTable_Ord != null && m_dtTable_Ord.Rows.Count > 0)
                {
                    string pcode = m_dtTable.Rows[i]["pcode"].ToString();

                    // RefreshOrd groups by pcode, so this normally matches one row; the loop sums
                    // whatever rows do match.
                    DataRow[] drord = m_dtTable_Ord.Select("pcode = " + pcode);

                    int nOrdQty = 0;
                    foreach (DataRow row in drord)
                    {
                        nOrdQty += GMod.ConvertToInt(row["sumqnt"].ToString());
                    }

                    // ord_qty is only written when the order table has rows, which leaves earlier
                    // values in place otherwise.
                    m_dtTable.Rows[i]["ord_qty"] = nOrdQty;
                }
                // Line amount is out_qty as an integer times buyprice, the same formula
                // Grid_CellValueChanged uses.
                m_dtTable.Rows[i]["price2"] = GMod.ConvertToInt(m_dtTable.Rows[i]["out_qty"].ToString()) * GMod.ConvertToDouble(m_dtTable.Rows[i]["buyprice"].ToString());

                // When the user may not see buy prices of other offices and another office is
                // selected, the price and amount are blanked after the calculation.
                if (GVar.Auth.OtherOfficeBPriceHide
                    && cmbOffice.SelectedIndex > 0 && GMod.ConvertToInt(cmbOffice.SelectedValue) != GVar.LoginUser.OfficeCode)
                {
                    m_dtTable.Rows[i]["buyprice"] = System.DBNull.Value;
                    m_dtTable.Rows[i]["price2"] = System.DBNull.Value;
                }
            }
            // Commits the computed values so these updates do not leave rows marked as modified.
            m_dtTable.AcceptChanges();
        }


        /// <summary>
        /// Works through grid cell values, using i as the grid row index, and chooses the mode from
        /// cmbAssort instead of out_assort.
        /// </summary>
        private void SetOrderQty_OLD()
        {
            for (int i = 0; i < m_dtTable.Rows.Count; i++)
            {
                double d최소보유량 = double.Parse(dataGrid1.GetCellValue(i, "min_qty").ToString());
                double d최대보유량 = double.Parse(dataGrid1.GetCellValue(i, "max_qty").ToString());
                double d현재보유량 = double.Parse(dataGrid1.GetCellValue(i, "cur_qty").ToString());
                double d발주수량 = 0;

                // 적정기준
                if (cmbAssort.SelectedIndex == 0)
                {
                    if (d최대보유량 <= 0)
                        dataGrid1.SetCellValue(i, "max_qty", d최소보유량);
                    if (d현재보유량 < d최소보유량)
                        d발주수량 = d최대보유량 - d현재보유량;
                }

                // 발주기준
                else if (cmbAssort.SelectedIndex == 1)
                {
                    // 203-04857, 발주기준일때는 발주기준량(발주기준하면서 ex_qty에 넣음) 이하일 경우에 발주수량이 나와야 함.
                    d최소보유량 = double.Parse(dataGrid1.GetCellValue(i, "ex_qty").ToString());
                    if (d현재보유량 < d최소보유량)
                        d발주수량 = d최소보유량 - d현재보유량;
                }

                // 발주수량, 박스당수량으로 나눠 박스수와 단품수 계산
                if (d발주수량 > 0)
                {
                    dataGrid1.SetCellValue(i, "out_qty", d발주수량);
                    if (int.Parse(m_dtTable.Rows[i]["packqty"].ToString()) > 0)
                    {
                        dataGrid1.SetCellValue(i, "box_qty", (int)(d발주수량 / int.Parse(m_dtTable.Rows[i]["packqty"].ToString())));
                        dataGrid1.SetCellValue(i, "piece_qty", (int)(d발주수량 % int.Parse(m_dtTable.Rows[i]["packqty"].ToString())));
                    }
                }
            }
        }

        /// <summary>
        /// Only edits to out_qty trigger a recalculation.
        /// </summary>
        private void Grid_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            if (e.OldValue == e.Value) return;

            if (e.Column.FieldName == "out_qty")
            {
                // Changes are batched between BeginDataUpdate and EndDataUpdate so the grid
                // refreshes once.
                dataGrid1.BeginDataUpdate();

                // The row handle is converted to a list index because sorting or filtering makes
                // handles differ from positions in m_dtTable.
                if (double.Parse(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["packqty"].ToString()) > 0)
                {
                    double.Parse(e.Value.ToString());
                    // Box and piece counts are recomputed from the edited out_qty only when the
                    // product has a pack size.
                    GMod.ReCalculateBoxQty(m_dtTable, dataGrid1.GetListIndexByRowHandle(e.RowHandle), "box_qty", "piece_qty", "out_qty");
                }

                m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["price2"] = GMod.ConvertToInt(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["out_qty"].ToString()) * GMod.ConvertToDouble(m_dtTable.Rows[dataGrid1.GetListIndexByRowHandle(e.RowHandle)]["buyprice"].ToString());

                dataGrid1.EndDataUpdate();
            }
        }

        /// <summary>
        /// Clearing the grid forces a new search after a filter change. An event with no removed
        /// items, such as the first selection, is ignored.
        /// </summary>
        private void cmbProductCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;
            dataGrid1.ItemsSource = null;
        }

        private void GridView_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }

        private void cmbOffice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            dataGrid1.ItemsSource = null;
            // The unboxing cast needs SelectedValue to be an int. The storehouse list is rebuilt
            // for the new office with an ALL entry and the login user's storehouse preselected.
            int nOfficeCode = (int)cmbOffice.SelectedValue;
            J3Main.Modules.FillComboBoxUtil.Fill(cmbStoreHouses, J3Main.DbObject.StoreHousesTable.GetFillComboBoxData(nOfficeCode), J3Main.Modules.FillComboBoxUtil.TopItemType.ALL, GVar.LoginUser.StoreHouseCode);

        }

        private void dtpDate_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
        }

        private void btnPrint2_Click(object sender, RoutedEventArgs e)
        {
            // The current print flags are saved here and restored after printing.
            bool[] bools = new bool[dataGrid1.Columns.Count];
            for (int i = 0; i < dataGrid1.Columns.Count; i++)
            {
                bools[i] = dataGrid1.Columns[i].AllowPrinting;

                // In box mode only the code, name, spec, pack size, order quantity, row number and
                // box columns print. buyprice prints only when the user may see buy prices.
                if (GVar.IsBoxUse)
                {
                    if (dataGrid1.Columns[i].FieldName != "pcode2" && dataGrid1.Columns[i].FieldName != "pname"
                        && dataGrid1.Columns[i].FieldName != "norm" && dataGrid1.Columns[i].FieldName != "packqty"
                        && dataGrid1.Columns[i].FieldName != "out_qty" && dataGrid1.Columns[i].FieldName != "RowNumber"
                        && dataGrid1.Columns[i].FieldName != "box_qty"
                        && (dataGrid1.Columns[i].FieldName != "buyprice" || !GVar.Auth.IsShowBuyPrice))
                    {
                        dataGrid1.Columns[i].AllowPrinting = false;
                    }
                    else
                    {
                        dataGrid1.Columns[i].AllowPrinting = true;
                    }
                }
                else
                {
                    // When the user may see buy prices, only the code, name, spec, pack size,
                    // order quantity, row number and buyprice columns print.
                    if (dataGrid1.Columns[i].FieldName != "pcode2" && dataGrid1.Columns[i].FieldName != "pname"
                        && dataGrid1.Columns[i].FieldName != "norm" && dataGrid1.Columns[i].FieldName != "packqty"
                        && dataGrid1.Columns[i].FieldName != "out_qty" && dataGrid1.Columns[i].FieldName != "RowNumber"
                        && dataGrid1.Columns[i].FieldName != "buyprice" && GVar.Auth.IsShowBuyPrice)
                    {
                        dataGrid1.Columns[i].AllowPrinting = false;
                    }
                    else
                    {
                        dataGrid1.Columns[i].AllowPrinting = true;
                    }
                }
            }

            if (m_bPrintExistsOutQty)
            {
                // Clone copies only the schema. Rows with a positive out_qty are copied in by
                // value, and the grid shows this copy while printing.
                DataTable dt = m_dtTable.Clone();
                for (int i = 0; i < m_dtTable.Rows.Count; i++)
                {
                    if (GMod.ConvertToInt(m_dtTable.Rows[i]["out_qty"]) > 0)
                    {
                        DataRow dr = dt.NewRow();
                        dr.ItemArray = m_dtTable.Rows[i].ItemArray;
                        dt.Rows.Add(dr);
                    }
                }
                dataGrid1.ItemsSource = dt; 
            }

            if (GVar.Auth.IsShowBuyPrice)
            {
                // The buyprice header is changed for the printout and set back after the print
                // dialog closes.
                dataGrid1.Columns["buyprice"].Header = Properties.Resources.Str00108; // "원가 / 공급단가";
            }

            MjWpfControls.MjDataGridPrintContent header
                = new MjWpfControls.MjDataGridPrintContent();

            header.Header.Title = Properties.Resources.Str00524; //"적정보유량 발주명세서";
            header.Header.LeftText = GVar.LoginUser.OfficeName;
            // The print header shows dtpDate as yyyy-MM-dd next to the Str04989 resource text.
            header.Header.CenterText = Properties.Resources.Str04989 + " " + dtpDate.DateTime.ToString("yyyy-MM-dd") + " )";
            header.IsLandscape = false;

            dataGrid1.PrintDialog(header, false);

            if (m_bPrintExistsOutQty)
            {
                // Puts the full table back after the filtered print.
                dataGrid1.ItemsSource = m_dtTable;
            }

            if (GVar.Auth.IsShowBuyPrice)
            {
                dataGrid1.Columns["buyprice"].Header = Properties.Resources.Str00087; // "원가";
            }

            // 인쇄 속성 잠시동안 변경한 값 원상복귀.
            for (int i = 0; i < dataGrid1.Columns.Count; i++)
            {
                dataGrid1.Columns[i].AllowPrinting = bools[i];
            }
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // Works on the focused row and does nothing when no row is focused or its pcode is
            // empty.
            DataRowView drv = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            if (drv == null) return;

            string szPCode = drv.Row["pcode"].ToString();

            if (szPCode == string.Empty) 
            {
                dataGrid1.Focus();
                return;
            }

            new ProductSaveWindow(SaveMode.EDIT) { Owner = Owner, Code = szPCode }.ShowDialog();

            // The notice is shown until the user answers Yes once; the true value stored then
            // stops it for later edits. The grid is not refreshed after the edit.
            if (m_cfgForm.GetValue("적정보유량_상품수정설명", false.ToString()) == false.ToString()
                && MjLib.MsgBox.ShowYesNo(Properties.Resources.Str06718 + "\n" + Properties.Resources.Str06716, GMod.GetApplicationProductName(), true) == MessageBoxResult.Yes)
            {
                m_cfgForm.SetValue("적정보유량_상품수정설명", true.ToString());
            }

            dataGrid1.Focus();
        }

        private void fbCustomersBuy_AfterFind(object sender, bool succ)
        {
        }

        private void cmbAssort_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count < 1) return;
        }

        private void out_assort_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count < 1) return;
        }

        private void dtpStockZero_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
        }

        private void cmbAssort2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count < 1) return;
        }

        private void dataview_RowDoubleClick(object sender, DevExpress.Xpf.Grid.RowDoubleClickEventArgs e)
        {
            // Only left double-clicks open the editor. Clicks on out_qty or buyprice are ignored
            // so those cells can be edited in place.
            if (e.ChangedButton != MouseButton.Left) return;

            if (dataGrid1.CurrentColumn.FieldName == "out_qty" || dataGrid1.CurrentColumn.FieldName == "buyprice") return;

            DataRowView drv = dataGrid1.GetRow(dataGrid1.View.FocusedRowHandle) as DataRowView;
            if (drv == null) return;
            string szCode = drv.Row["pcode"].ToString();

            if (szCode == string.Empty)
            {
                dataGrid1.Focus();
                return;
            }

            new ProductSaveWindow(SaveMode.EDIT) { Owner = Owner, Code = szCode }.ShowDialog();

            if (m_cfgForm.GetValue("적정보유량_상품수정설명", false.ToString()) == false.ToString()
                && MjLib.MsgBox.ShowYesNo(Properties.Resources.Str06718 + "\n" + Properties.Resources.Str06716, GMod.GetApplicationProductName(), true) == MessageBoxResult.Yes)
            {
                m_cfgForm.SetValue("적정보유량_상품수정설명", true.ToString());
            }

            dataGrid1.Focus();
        }

        private void btnProduct_Click(object sender, RoutedEventArgs e)
        {
            // On OK the chosen category is applied to the combo, and the grid is cleared so
            // results match the new filter.
            ProductCategoryPopUpWindow widnow = new ProductCategoryPopUpWindow(ProductCategoryPopUpWindow.ProductType.SEARCH);
            widnow.Owner = this.Owner;
            bool? dlg = widnow.ShowDialog();
            if (dlg == true)
            {
                cmbProductCategory.SelectedValue = widnow.Code2_Sub_Result;
                dataGrid1.ItemsSource = null;
            }
        }

        private void MdiChildCommon_MdiTabActivated(object sender, DevExpress.Xpf.Docking.Base.DockItemActivatedEventArgs ea)
        {
            // Passes the currently focused element to BugFixGridFocus when the tab is activated.
            System.Windows.IInputElement element = FocusManager.GetFocusedElement(this);
            BugFixGridFocus(dataGrid1, element);
            
        }

  
        private void cmbProductCategory2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // With no selection the stored value is written back unchanged, using "-1" when none
            // exists.
            if (cmbProductCategory2.SelectedValue != null)
            {
                m_cfgForm.SetValue("적정보유량미달현황_상품그룹1", cmbProductCategory2.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("적정보유량미달현황_상품그룹1", m_cfgForm.GetValue("적정보유량미달현황_상품그룹1", "-1"));
            }
        }

        private void cmbProductCategory3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            if (cmbProductCategory3.SelectedValue != null)
            {
                m_cfgForm.SetValue("적정보유량미달현황_상품그룹2", cmbProductCategory3.SelectedValue.ToString());
            }
            else
            {
                m_cfgForm.SetValue("적정보유량미달현황_상품그룹2", m_cfgForm.GetValue("적정보유량미달현황_상품그룹2", "-1"));
            }
        }

        /// <summary>
        /// Returns true only when the buy-order dialog closes with OK. Every validation failure or
        /// cancel returns false.
        /// </summary>
        private bool ExportToBuyOrder()
        {
            if (m_dtTable == null || m_dtTable.Rows.Count <= 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04972, "");
                return false;
            }

            int rowN = 0;
            if(dataGrid1.SelectedItems.Count == 0)
            {
                System.Windows.MessageBox.Show("발주 처리할 데이터를 선택하여 주십시오.", Properties.Resources.Str01055);
                return false;
            }
            // The count sizes the item array exactly. The fill loop below uses the same out_qty >
            // 0 test, so index i never passes rowN - 1.
            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                if (double.Parse(drv.Row["out_qty"].ToString()) > 0)
                {
                    rowN++;
                }
            }

            if (rowN == 0)
            {
                MsgBox.ShowInformation(Properties.Resources.Str04971, "");
                return false;
            }

            // 선택한 데이터들에 대해 발주 처리 하시겠습니까?"
            if(MessageBoxResult.No == MsgBox.ShowYesNo(string.Format(Properties.Resources.Str08507, rowN), Properties.Resources.Str00301))
            {
                return false;
            }

            // Kept in the buyOrdMast field. The office comes from the login user rather than
            // cmbOffice, and dtpDate is used as both order and delivery date.
            buyOrdMast = new SaleOrderToBuyOrderDialog.BuyOrderMaster();
            buyOrdMast.OfficeCode = GVar.LoginUser.OfficeCode;
            buyOrdMast.OrderDate = dtpDate.DateTime;
            buyOrdMast.DlivDate = dtpDate.DateTime;

            SaleOrderToBuyOrderDialog.BuyOrderItem[] buyOrderItem
                = new SaleOrderToBuyOrderDialog.BuyOrderItem[rowN];

            int i = -1;

            MjWpfForms.ProgressDialog progressDlg = new MjWpfForms.ProgressDialog();
            progressDlg.Show(Owner, "발주처리대상데이터 생성중...", rowN);
            foreach (DataRowView drv in dataGrid1.SelectedItems)
            {
                if (double.Parse(drv.Row["out_qty"].ToString()) > 0)
                {
                    i++;
                    buyOrderItem[i] = new SaleOrderToBuyOrderDialog.BuyOrderItem();

                    // The direct casts need pcode and packqty stored as int and tax_yn as sbyte;
                    // any other column type throws InvalidCastException.
                    buyOrderItem[i].ProductCode = (int)drv["pcode"];
                    buyOrderItem[i].ProductName = drv["pname"].ToString();
                    buyOrderItem[i].ProductNorm = drv["norm"].ToString();
                    buyOrderItem[i].Quantity = double.Parse(drv.Row["out_qty"].ToString());
                    buyOrderItem[i].BoxQty = double.Parse(drv.Row["box_qty"].ToString());
                    buyOrderItem[i].PieceQty = double.Parse(drv.Row["piece_qty"].ToString());
                    // Pack sizes are passed only when the box-price add-on is on.
                    if (GVar.ConfigDB.AddonBoxPrice)
                    {
                        buyOrderItem[i].PackQty = (int)drv["packqty"];
                        buyOrderItem[i].BowlPackQty = (int)drv["bowlpackqty"];
                    }
                    buyOrderItem[i].TaxType = (TaxType)(SByte)drv["tax_yn"];
                    buyOrderItem[i].Remarks = drv.Row["remarks"].ToString();
                    buyOrderItem[i].unit_det = drv.Row["unit"].ToString();

                    if (progressDlg != null)
                        progressDlg.Increase();
                }
            }

            if (progressDlg != null)
            {
                progressDlg.Close();
            }

            // The dialog receives only the rows with a positive out_qty, in the order they were
            // selected.
            bool? result = new SaleOrderToBuyOrderDialog(buyOrdMast, buyOrderItem, m_cfgForm, SaleOrderToBuyOrderDialog.CreateModes.NEW_MODE)
            {
                Owner = this.Owner
            }.ShowDialog();

            if (result != true)
            {
                return false;
            }

            MsgBox.ShowInformation(string.Format(Properties.Resources.Str04091, rowN), ""); //발주서가 정상 등록 되었습니다.
            
            return true;
        }

        private void btnExportToBuyOrder_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ExportToBuyOrder();
        }

        private void fbProduct_AfterFind(object sender, bool succ)
        {
            // Clears the grid after a product search so results match the new filter.
            dataGrid1.ItemsSource = null;
        }

        private void fbProduct_GotFocus(object sender, RoutedEventArgs e)
        {
            // Three finder types are chosen by two PC settings, and the first setting wins. Params
            // are replaced only when the current type, compared by its ToString name, is one of
            // the other two, so existing params of the wanted type are kept.
            if (bool.Parse(GVar.ConfigPC.GetValue("코파스상품검색창호출", false.ToString())) == true)
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params")
                {
                    J3Main.ProductDalvazoFindWindow.Params parms = new J3Main.ProductDalvazoFindWindow.Params("");
                    parms.IsShowBoxData = false;
                    parms.IsShowSetData = false;
                    parms.IsStockReportYn = true;
                    fbProduct.Parms = parms;
                }
            }
            else if (bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", false.ToString())) == false)
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    J3Main.ProductFindWindow.Params parms = new J3Main.ProductFindWindow.Params("");
                    parms.IsShowBoxData = false;
                    parms.IsShowSetData = false;
                    parms.IsStockReportYn = true;
                    fbProduct.Parms = parms;
                }
            }
            else
            {
                if (fbProduct.Parms.ToString() == "J3Main.ProductFindWindow+Params" || fbProduct.Parms.ToString() == "J3Main.ProductDalvazoFindWindow+Params")
                {
                    J3Main.ProductInformalFindWindow.Params parms = new J3Main.ProductInformalFindWindow.Params("");
                    parms.IsShowBoxData = false;
                    parms.IsShowSetData = false;
                    parms.IsStockReportYn = true;
                    fbProduct.Parms = parms;
                }
            }                   
        }

        private void btnMaker_S_Click(object sender, RoutedEventArgs e)
        {
            // After the maker window closes with OK, the maker list is rebuilt keeping the current
            // selection, then the maker it returned is selected.
            ProductMakerManageWindow window = new ProductMakerManageWindow(ProductMakerOrUnit.MAKER_MANGE, true);
            window.Owner = this.Owner;
            bool? dlg = window.ShowDialog();
            if (dlg == true)
            {
                J3Main.Modules.FillComboBoxUtil.Fill(cmbMaker, J3Main.DbObject.ProductMakerTable.GetFillComboBoxData(), J3Main.Modules.FillComboBoxUtil.TopItemType.ALL, cmbMaker.SelectedValue);
                cmbMaker.SelectedValue = window.Code_Result;
            }
        }
    }
}
