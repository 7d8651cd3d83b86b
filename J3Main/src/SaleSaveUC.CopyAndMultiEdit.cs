/*
 * Part of the SaleSaveUC slip screen that works on the detail grid dataGrid1 and its table
 * m_dtTableDet. It prepares the product finder, copies or transfers selected detail lines to
 * another slip or office, moves lines to another date or customer, bulk-edits lines, shows stock
 * and total profit, and handles the customer memo and accounting-state widgets. The copy, move and
 * edit paths share one pattern: a validator prunes the grid selection, CopySelectedRows copies the
 * selected rows into a DataTable, and a modal dialog receives that table. When the dialog returns
 * true, its NewMasterIndex drives RefreshDataTable or opens another MDI child. Throughout, the
 * code treats the last row of m_dtTableDet as the blank entry row, so a row count of 1 or less
 * means the slip has no real lines.
 */
using DevExpress.Xpf.Printing;

namespace J3Main {
    public partial class SaleSaveUC : MdiChildCommon {

        #region 그리드 에딧폼 처리
        private void fbProduct_GotFocus(object sender, System.Windows.RoutedEventArgs e) {
            // A customer and at least one detail row are required, because the scode below is read
            // from Rows[Count - 1], which throws on an empty table.
            if (this.fbCustomer.Code == string.Empty || this.m_dtTableDet.Rows.Count == 0) {
                return;
            }
            // With either of these add-ons, the product box is driven by a Params object instead
            // of its own properties. The PC setting picks the full finder when false and the
            // informal finder when true.
            if(GVar.ConfigDB.AddonAllalor || GVar.ConfigDB.AddonMarsaYn) {
                if (!bool.Parse(GVar.ConfigPC.GetValue("상품검색창약식호출", false.ToString()))) {
                    // The default object.ToString returns the full type name, using '+' for nested
                    // types. A new Params is built only when the current object is of the other
                    // finder's type, so an existing object of the right type keeps its settings
                    // and only gets a fresh Scode.
                    if(fbProduct.Parms.ToString() == "J3Main.ProductInformalFindWindow+Params") {
                        ProductFindWindow.Params param = new ProductFindWindow.Params(string.Empty);
                        param.IsAllowProdAddNew = m_bIsAllowProdAddNew;
                        if(GVar.ConfigDB.AddonAllalor) {
                            param.IsAllalorProdSerch = true;
                        }
                        if(GVar.ConfigDB.AddonMarsaYn) {
                            param.Ocode = (int)cmbOffice.SelectedValue;
                        }
                        param.BizMode = m_bizMode;
                        this.fbProduct.Parms = param;
                    }
                    ((ProductFindWindow.Params)this.fbProduct.Parms).Scode = (int)this.m_dtTableDet.Rows[this.m_dtTableDet.Rows.Count - 1]["scode"];
                    // The return skips the plain property setup below, which applies only when
                    // neither add-on is active.
                    return;
                } else {
                    if(fbProduct.Parms.ToString()=="J3Main.ProductFindWindow+Params") {
                        ProductInformalFindWindow.Params param = new ProductInformalFindWindow.Params(string.Empty);
                        param.IsAllowProdAddNew = m_bIsAllowProdAddNew;
                        if(GVar.ConfigDB.AddonAllalor) {
                            param.IsAllalorProdSerch = true;
                        }
                        if(GVar.ConfigDB.AddonMarsaYn) {
                            param.Ocode = (int)cmbOffice.SelectedValue;
                        }
                        param.BizMode = m_bizMode;
                        this.fbProduct.Parms = param;
                    }
                    ((ProductInformalFindWindow.Params)this.fbProduct.Parms).Scode = (int)this.m_dtTableDet.Rows[this.m_dtTableDet.Rows.Count - 1]["scode"];
                    return;
                }
                
            }
            // 신규 추가됐기 때문에 grid 업뎃된 상태.
            this.fbProduct.ccode = this.fbCustomer.GetCodeToInt();
            this.fbProduct.bizmode = this.m_bizMode;
            this.fbProduct.isGetByBarcode = true;
            this.fbProduct.scode = (int)this.m_dtTableDet.Rows[this.m_dtTableDet.Rows.Count - 1]["scode"];
            this.fbProduct.isSearchProduct = true;
        }
        #endregion

        #region 데이터 복사
        /// <summary>
        /// 데이터 복사 판단.
        /// </summary>
        private bool IsValidDataCopy(bool isCopyToOffice, out System.Data.DataTable dtDetClone) {
            // dtDetClone stays null on every false return. Only a confirmed copy gets a table.
            dtDetClone = null;

            string title;
            string msg;
            // An office transfer puts its caption into Str04263. A normal copy uses fixed resource
            // strings.
            if(isCopyToOffice) {
                title = txtCopyToOfficeCaption.Text;
                msg = string.Format(J3Main.Properties.Resources.Str04263,title);
            } else {
                title = J3Main.Properties.Resources.Str00014;
                msg = J3Main.Properties.Resources.MSG_COPY_YN;
            }

            // Empty rows are removed first, so the counts below reflect real lines plus the single
            // entry row.
            m_dbDet.DeleteAllEmptyRows(m_dtTableDet);

            if (MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1) {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.MSG_COPY_SELECT, string.Empty);
                return false;
            }

            // 모두 선택된 경우 phatomrow를 선택으로 처리하지 않는다.
            bool clearAfterCopy = false;
            // When nothing is selected, or only the entry row is, the whole grid is selected
            // instead. clearAfterCopy remembers this, so a No answer can restore an empty
            // selection.
            int newRowHandleIndex = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1); 
            if (dataGrid1.SelectedItems.Count == 0) {
                dataGrid1.SelectAll();
                clearAfterCopy = true;
            } else if(dataGrid1.SelectedItems.Count == 1 && dataGrid1.GetSelectedRowHandles()[0] == newRowHandleIndex) {
                dataGrid1.SelectAll();
                clearAfterCopy = true;
            }
            // The entry row is always dropped from the selection. CopySelectedRows relies on that
            // when it compares counts.
            dataGrid1.UnselectItem(newRowHandleIndex);

            #region 견적자료 체크, 전표비고 오류 수정
            int[] rowIndex = dataGrid1.GetSelectedRowHandles();
            if (rowIndex == null || rowIndex.Length == 0) {
                return false;
            }
            bool isEst = false;
            int bim = -1;
            // Non-negative handles are mapped to list indexes. Rows with slip_type 10 or 11 are
            // deselected and flagged, so they are never copied.
            foreach (int row in rowIndex) {
                if (row >= 0) {
                    bim = dataGrid1.GetListIndexByRowHandle(row);
                    if (int.Parse(m_dtTableDet.Rows[bim]["slip_type"].ToString()) == 10 || int.Parse(m_dtTableDet.Rows[bim]["slip_type"].ToString()) == 11) {
                        dataGrid1.UnselectItem(row);
                        isEst = true;
                    }
                }
            }
            // The count is taken after those rows are deselected, so the prompt shows how many
            // lines will actually be copied.
            msg += string.Format(J3Main.Properties.Resources.Str04246, dataGrid1.SelectedItems.Count);
            #endregion

            // On No, any select-all done above is undone before the method returns false.
            if (MjLib.MsgBox.ShowYesNo(msg, title, false) == System.Windows.MessageBoxResult.No) {
                if (clearAfterCopy) {
                    dataGrid1.UnselectAll();
                }
                return false;
            }

            if (isEst) {
                msg += string.Format("\n{0}", J3Main.Properties.Resources.Str14286);
            }

            // The selection now holds only the confirmed, non-excluded lines, and they are copied
            // into a detached table.
            dtDetClone = CopySelectedRows();
            return true;
        }

        /// <summary>
        /// 데이터 복사 로직.
        /// </summary>
        private bool DataCopy() {

            // Returns false when validation fails or the SaleCopyDialog is cancelled. Otherwise
            // the dialog has done the copy, and this method only reloads or navigates according to
            // the dialog's flags.
            System.Data.DataTable dtDetClone;
            if (!IsValidDataCopy(false, out dtDetClone)) {
                return false;
            }

            SaleCopyDialog saleCopyDialog = new SaleCopyDialog(m_bizMode, m_dtRowMst, dtDetClone, this.fbCustomer.Text);
            saleCopyDialog.Owner = this.Owner;

            int newMasterIndex;
            if (saleCopyDialog.ShowDialog() != true) {
                return false;
            }
            newMasterIndex = saleCopyDialog.NewMasterIndex;

            // 다음 프로그램으로는 이관여부가 정해져있기 때문에 내용 외부로 보여줌.
            if (saleCopyDialog.IsInnerCopy) {
                SaleCopyDialog.CopyTypes copyType = saleCopyDialog.CopyType;
                switch (copyType) {
                case SaleCopyDialog.CopyTypes.REV_IO_SLIP:
                case SaleCopyDialog.CopyTypes.RETURN_GOODS:   // 입금 전표 반품의 경우
                    // 현재 전표를 업데이트 시켜야 한다. 안그러면 주의 창이 뜬다.
                    if (!m_isNewMaster) {
                        // The current master is marked updated before reloading, unless it is a
                        // new, unsaved master.
                        UpdateMaster("data_updated");
                    }
                    RefreshDataTable(newMasterIndex, -1);
                    break;
                case SaleCopyDialog.CopyTypes.ESTIMATE:   // 견적 확인
                    if (MjLib.MsgBox.ShowYesNo(J3Main.Properties.Resources.Str04078, J3Main.Properties.Resources.Str04085, true) == System.Windows.MessageBoxResult.Yes) {
                        EstimateSaveUC formNew = new EstimateSaveUC(newMasterIndex);
                        // MdiChildShow may return a different, already open child. In that case
                        // that child is reloaded to the new slip instead of showing formNew.
                        MdiChildCommon mdiChild = ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(formNew);
                        if (mdiChild != null && mdiChild != formNew) {
                            ((EstimateSaveUC)mdiChild).RefreshDataTable(newMasterIndex);
                        }
                    }
                    break;
                default:
                    break;
                }
                return true;
            }

            // 보낼 프로그램이 잡힌 경우.
            if (saleCopyDialog.IsAskDel) {
                // When the dialog asks for deletion, the delete button on this screen is clicked
                // programmatically.
                J3Main.Modules.ControlsUtil.PerformClick(this.btnDel);
            }

            // cmdReturn stays true, meaning no navigation, unless the new slip has a positive
            // index, the dialog allows a jump, the user agrees, and the target office matches. For
            // example, user office 3 and ToOfficeCode 5 show Str04262 and open nothing.
            bool cmdReturn = true;
            if (newMasterIndex > 0 && !saleCopyDialog.IsNotJump) {
                if (MjLib.MsgBox.ShowYesNo(J3Main.Properties.Resources.Str04078, J3Main.Properties.Resources.Str04085, true) == System.Windows.MessageBoxResult.Yes) {
                    int userOfficeCode = GVar.LoginUser.OfficeCode;
                    // With the Marsa add-on, the office selected in cmbOffice replaces the login
                    // user's office in the comparison.
                    if (GVar.ConfigDB.AddonMarsaYn) {
                        userOfficeCode = (int)cmbOffice.SelectedValue;
                    }
                    // 다른 지점으로 바로 이동 불가(공유지점 제외)
                    if (saleCopyDialog.ToOfficeCode != userOfficeCode) {
                        MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04262, J3Main.Properties.Resources.Str04247);
                    } else {
                        cmdReturn = false;
                    }
                }
            }


            // The copy type chooses the destination. DEFAULT and RETURN_GOODS reload this screen,
            // and the other types open or reuse the matching MDI screen on the new slip.
            if (!cmdReturn) {
                SaleCopyDialog.CopyTypes copyType = saleCopyDialog.CopyType;
                switch (copyType) {
                case SaleCopyDialog.CopyTypes.DEFAULT:
                case SaleCopyDialog.CopyTypes.RETURN_GOODS:
                    RefreshDataTable(newMasterIndex, -1);
                    break;
                case SaleCopyDialog.CopyTypes.REV_IO_SLIP:
                    MdiChildCommon mdiChild;
                    // A reverse slip opens in the opposite mode: SALE becomes BUY, and any other
                    // mode becomes SALE.
                    MdiChildCommon formNew = new SaleSaveUC((m_bizMode == BizMode.SALE) ? BizMode.BUY : BizMode.SALE, newMasterIndex);
                    mdiChild = ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(formNew);
                    if (mdiChild != null && mdiChild != formNew) {
                        ((SaleSaveUC)mdiChild).RefreshDataTable(newMasterIndex, -1);
                    }
                    break;
                case SaleCopyDialog.CopyTypes.ESTIMATE:
                    formNew = new EstimateSaveUC(newMasterIndex);
                    mdiChild = ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(formNew);
                    if (mdiChild != null && mdiChild != formNew) {
                        ((EstimateSaveUC)mdiChild).RefreshDataTable(newMasterIndex);
                    }
                    break;
                case SaleCopyDialog.CopyTypes.MARSA:
                    // A MARSA copy opens an order screen in the current biz mode. ORDER below
                    // always uses BUY.
                    SaleOrderSaveUC formNew2 = new SaleOrderSaveUC(m_bizMode, newMasterIndex, 0, 0);
                    MdiChildCommon mdiChild2 = ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(formNew2);
                    if (mdiChild2 != null && mdiChild2 != formNew2) {
                        ((SaleOrderSaveUC)mdiChild2).RefreshDataTable(newMasterIndex, false);
                    }
                    break;
                case SaleCopyDialog.CopyTypes.ORDER:
                    SaleOrderSaveUC formNew3 = new SaleOrderSaveUC(BizMode.BUY, newMasterIndex, 0, 0);
                    MdiChildCommon mdiChild3 = ((MainWindow)System.Windows.Application.Current.MainWindow).MdiChildShow(formNew3);
                    if (mdiChild3 != null && mdiChild3 != formNew3) {
                        ((SaleOrderSaveUC)mdiChild3).RefreshDataTable(newMasterIndex, false);
                    }
                    break;
                default:
                    break;
                }
            }

            // Returns true whether or not navigation happened, because the copy itself succeeded
            // in the dialog.
            return true;
        }
        /// <summary>
        /// 지점이관
        /// </summary>
        private bool DataCopyToOffice() {
            // Office transfer uses the same validation with isCopyToOffice true.
            // SaleOfficeCopyDialog performs the transfer, and this screen then updates its
            // display.
            System.Data.DataTable dtDetClone;
            if (!IsValidDataCopy(true, out dtDetClone)) {
                return false;
            }

            SaleOfficeCopyDialog saleCopyDialog = new SaleOfficeCopyDialog(m_bizMode, m_dtRowMst, dtDetClone);
            saleCopyDialog.Owner = this.Owner;

            int newMasterIndex;
            if (saleCopyDialog.ShowDialog() != true) {
                return false;
            }
            newMasterIndex = saleCopyDialog.NewMasterIndex;

            // 외부로 보여줌.
            if (GVar.ConfigDB.OptSaleOfficeBigoYn) {
                // With OptSaleOfficeBigoYn, the whole sheet is reloaded when it has real lines.
                if (m_dtTableDet != null && m_dtTableDet.Rows.Count > 1) {
                    RefreshSheet(-1);
                }
            } else {
                // Without that option, each transferred line's counter is raised in the local
                // table, found by its KeyField2 value. For example, 0 becomes 1 and shows ○, and 1
                // becomes 2 and shows 2.
                foreach (System.Data.DataRow drRow in dtDetClone.Rows) {
                    System.Data.DataRow dr = m_dtTableDet.Rows.Find(drRow[m_dbDet.KeyField2]);
                    // Rows that are no longer in m_dtTableDet are skipped.
                    if (dr != null) {
                        int cnt = (int)dr["office_copy_count"];
                        cnt++;
                        dr["office_copy_count"] = cnt;
                        if (cnt == 1) {
                            dr["office_copy_count_display"] = "○";
                        } else {
                            dr["office_copy_count_display"] = cnt;
                        }
                    }
                }
            }

            return true;
        }
        #endregion

        #region 재고 출력
        private void ClearStock() {
            this.txtStock.Text = string.Empty;
        }

        /// <summary>
        /// Fills txtStock for the focused row, but only while pnlStock is visible. The text is
        /// cleared first, so every early return leaves it empty.
        /// </summary>
        private void DisplayStock() {
            if (this.pnlStock.Visibility != System.Windows.Visibility.Visible) {
                return;
            }
            ClearStock();
            if (tableView1.FocusedRowHandle < 0) {
                return;
            }
            int rowhandle = tableView1.FocusedRowHandle;
            System.Data.DataRowView drvRow = dataGrid1.GetRow(rowhandle) as System.Data.DataRowView;
            if (drvRow == null) {
                return;
            }
            // A null stock, which includes pcode of 1 or less, leaves the text empty before the
            // stock-managed flag is checked.
            double? stock = GetRowStock(drvRow.Row);

            if (stock == null) { return; }
            // 비재고면 표시 안함.
            bool isMngStock = (bool)drvRow["stock_mng_yn"];

            // Box child stock display needs AddonBoxManage2, the DB flag, and set_yn 2. Set stock
            // display needs AddonProductSet, SALE mode, the form flag, and set_yn 1.
            int set_yn = GMod.ConvertToInt(drvRow.Row["set_yn"]);
            bool isBoxBowlChildStockDisplay = 
                (GVar.ConfigDB.AddonBoxManage2 && (GVar.ConfigDB.GetValue("박스상품재고_구성품재고_표시", false.ToString()) == true.ToString())) ? set_yn == 2 : false;

            bool isProductSetStockDisplay = (GVar.ConfigDB.AddonProductSet && m_bizMode == BizMode.SALE && m_cfgForm.GetValue("세트상품가용재고표시", false.ToString()) == true.ToString()) ?
                set_yn == 1 : false;

            // A non-stock item shows the non-stock label unless one of the two special displays
            // applies.
            if (!isMngStock && !isBoxBowlChildStockDisplay && !isProductSetStockDisplay) {
                txtStock.Text = "비재고";
                return;
            }

            int packQty = (int)drvRow.Row["packqty"];
            int bowlPackQty = (int)drvRow.Row["bowlpackqty"];
            if (isBoxBowlChildStockDisplay) {
                // Shared stock uses ocode 0. Otherwise the master's office is used. packQty is
                // replaced by the value the helper returns.
                int ocode = (GVar.ConfigDB.OptUseStockShare) ? 0 : (int)m_dtRowMst["ocode"];
                double childQty;
                GMod.GetBoxBowlChildQtyAndPackQty(GMod.ConvertToInt(drvRow.Row["pcode"]), ocode, GMod.ConvertToInt(drvRow.Row["scode"]), out childQty, out packQty);
                
                double box, remainder;
                GMod.CalculateQtyToBox(childQty, packQty, out box, out remainder);
                txtStock.Text = box.ToString() + "/" + remainder.ToString();
            } else if (isProductSetStockDisplay) {
                double setStock = GetProductSetStock(GMod.ConvertToInt(drvRow.Row["ocode"]), GMod.ConvertToInt(drvRow.Row["scode"]), GMod.ConvertToInt(drvRow.Row["pcode"]));
                txtStock.Text = string.Format("{0:#,##0.#####}", setStock);
            } else if ((GVar.IsBoxUse && packQty > 0) || (GVar.IsBowlUse && bowlPackQty > 0)) {
                double box, bowl, remainder;
                if (GVar.IsBowlUse) {
                    GMod.CalculateQtyToBox((double)stock, packQty, bowlPackQty, out box, out bowl, out remainder);
                    txtStock.Text = box.ToString() + "/" + bowl.ToString() + "/" + remainder.ToString();
                } else {
                    GMod.CalculateQtyToBox((double)stock, packQty, out box, out remainder);
                    txtStock.Text = box.ToString() + "/" + remainder.ToString();
                }

            } else {
                // The "#,##0.#####" format adds digit grouping and trims trailing zeros. For
                // example, 1234.5 shows as "1,234.5" and 1000 as "1,000".
                txtStock.Text = string.Format("{0:#,##0.#####}", stock);
            }
        }

        /// <summary>
        /// Runs the add-on-specific refreshes first. Then, only while col_jqty is visible, it
        /// writes the row's stock into jqty.
        /// </summary>
        private void RefreshRowStock(System.Data.DataRow _dtRow) {
            if (GVar.ConfigDB.AddonCp2201Yn) {
                RefreshRowBLStock_Cp2201(_dtRow);
            }
            if (GVar.ConfigDB.AddonExpriation) {
                if (m_bizMode == BizMode.SALE) {
                    this.RefreshSheetExpSaleRow(_dtRow);
                } else if (IsBuyExpOutRow(_dtRow)) {
                    this.RefreshSheetExpSaleRow(_dtRow);
                }
            }
            if (GVar.ConfigDB.AddonLotManage && m_bizMode == BizMode.SALE) { // 임시 로트 체크용
                this.RefreshSheetLotCodeSaleRow(_dtRow);
            }

            if (!col_jqty.Visible) { return; }
            double? stock = GetRowStock(_dtRow);
            // jqty becomes DBNull when there is no stock value or the item is not stock-managed.
            if (stock == null || !(bool)_dtRow["stock_mng_yn"]) {
                _dtRow["jqty"] = System.DBNull.Value;
            } else {
                _dtRow["jqty"] = stock;
            }
            // AcceptChanges marks the row Unchanged, so the jqty write does not count as a user
            // edit. It also commits any other pending edits on that row.
            _dtRow.AcceptChanges();
        }
        /// <summary>
        /// Returns null for pcode of 1 or less, meaning the row has no real product. Otherwise it
        /// reads the cached current stock for the product, office and scode, with office 0 when
        /// stock is shared.
        /// </summary>
        private double? GetRowStock(System.Data.DataRow _dtRow) {
            int pcode = (int)_dtRow["pcode"];
            if (pcode <= 1) { return null; }
            int ocode = (GVar.ConfigDB.OptUseStockShare) ? 0 : (int)m_dtRowMst["ocode"];
            int scode = (int)_dtRow["scode"];
            return DbObject.StockCurrentTable.GetQtyInCache(GVar.Db, pcode, ocode, scode);
        }

        #endregion

        #region 총이익 처리
        private void ClearTotProfit() {
            txtTotProfitAmt.Text = string.Empty;
            txtTotProfitRate.Text = string.Format("({0:P2})",0);  //예. 12% > 0.12 > 12.00%
        }

        /// <summary>
        /// Runs only in SALE mode, with pnlTotProfit visible and the buy-price permission granted.
        /// Otherwise the previous text stays.
        /// </summary>
        private void DisplayTotProfit() {
            if (m_bizMode == BizMode.BUY) { return; }
            if (this.pnlTotProfit.Visibility != System.Windows.Visibility.Visible) {
                return;
            }
            if (!GVar.Auth.IsShowBuyPrice) {
                return;
            }

            ClearTotProfit();

            if (m_dtTableDet == null || m_dtTableDet.Rows.Count <= 1) {
                return;
            }

            // m_total[3] is used as the supply total. The buy total is the sum of buyprice × qty
            // over all rows, skipping rows where either value is DBNull.
            double totalSupplyPrice = m_total[3];
            double totalBuyPrice = 0;

            foreach (System.Data.DataRow dtRow in m_dtTableDet.Rows) {
                if (dtRow["buyprice"] != System.DBNull.Value && dtRow["qty"] != System.DBNull.Value) {
                    totalBuyPrice += (double)dtRow["buyprice"] * (double)dtRow["qty"];
                }
            }
            
            object totalRate = null;
            // With supply 1000 and buy 800: type 0 gives 0.2, shown as 20.00%; type 1 gives 0.25;
            // type 2 gives 1.25; type 3 gives 0.8. A zero denominator or another type leaves the
            // 0% set by ClearTotProfit.
            switch (GVar.ConfigDB.OptProfitFormulaType) {
            case 0:
                if(totalSupplyPrice != 0 ) {
                    totalRate = (totalSupplyPrice - totalBuyPrice) / totalSupplyPrice;
                }
                break;
            case 1:
                if (totalBuyPrice != 0) {
                    totalRate = (totalSupplyPrice - totalBuyPrice) / totalBuyPrice;
                }
                break;
            case 2:
                if (totalBuyPrice != 0) {
                    totalRate = totalSupplyPrice / totalBuyPrice;
                }
                break;
            case 3:
                if (totalSupplyPrice != 0) {
                    totalRate = totalBuyPrice / totalSupplyPrice;
                }
                break;
            }
            if (totalRate != null) { txtTotProfitRate.Text = string.Format("({0:P2})",totalRate); }

            // The amount is always supply minus buy, 200 in the example above, even when no rate
            // could be computed.
            txtTotProfitAmt.Text = string.Format("{0:#,##0.#####}", totalSupplyPrice - totalBuyPrice);
        }
        #endregion

        #region 고객 메모 윈도우 처리
        /// <summary>
        /// 고객 메모창을 표시함.
        /// </summary>
        private void RefreshCustomerMemoWindow(bool _isShowWindow, int _ccode, string _cname) {

            // Without the Cp2201 add-on, the memo window is modeless and kept to one instance. An
            // open window is switched to the new customer and focused even when _isShowWindow is
            // false.
            if (!GVar.ConfigDB.AddonCp2201Yn) {
                System.Windows.Window cmw = J3Main.Modules.ControlsUtil.GetExistWindow(typeof(CustomerMemoWindow));
                if (cmw == null) {
                    if (_isShowWindow) {
                        cmw = new CustomerMemoWindow(_ccode, _cname);
                        cmw.Owner = Owner;
                        cmw.Show();
                    }
                } else {
                    ((CustomerMemoWindow)cmw).ChangeCustomer(_ccode, _cname);
                    cmw.Focus();
                }
            } else {
                // With Cp2201, the memo opens as a modal dialog, only when none is open and
                // showing was requested. An already open window is left unchanged.
                System.Windows.Window cmw = J3Main.Modules.ControlsUtil.GetExistWindow(typeof(CustomerMemoWindow));
                if (cmw == null) {
                    if (_isShowWindow) {
                        CustomerMemoWindow cmwW = new CustomerMemoWindow(_ccode, _cname);
                        cmwW.Owner = Owner;
                        cmwW.ShowDialog();

                        string memo = string.Empty;
                        // After the dialog closes, the customer's memo is read back from the
                        // customers table, so txtMemo_Cp2201 shows what was saved.
                        memo = GVar.Db.ExecuteScalar("SELECT a.memo FROM customers AS a WHERE a.code = " + _ccode.ToString(),false);
                        this.txtMemo_Cp2201.Text = memo;
                    }
                }
            }
        }

        /// <summary>
        /// Bold blue marks a customer that has a memo. Normal black means none.
        /// </summary>
        private void SetIndicateCustMemo(bool _isExistMemo) {
            if (_isExistMemo) {
                btnMemo.FontWeight = System.Windows.FontWeights.Bold;
                btnMemo.Foreground = System.Windows.Media.Brushes.Blue;
            } else {
                btnMemo.FontWeight = System.Windows.FontWeights.Normal;
                btnMemo.Foreground = System.Windows.Media.Brushes.Black;
            }
        }
        #endregion

        private void ShowCustomerInfoWindow(int _ccode) {
            // Code 0 means no customer is selected, so an information message is shown instead of
            // the edit window.
            if (_ccode == 0) {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04056, string.Empty);
                return;
            }
            new CustomersSaveWindow(SaveMode.EDIT, false) {
                Code = _ccode.ToString(),
                Owner = this.Owner,
                BizType = m_bizMode
            }.ShowDialog();
        }

        #region 복수 레코드 선택체인지/삭제/공백
        private System.Data.DataTable CopySelectedRows() {
            // Callers must already have removed the entry row from the selection. A count of
            // Rows.Count - 1 then means every real line is selected.
            System.Data.DataTable dtDetClone;
            // 데이터 검사가 완료되는 것은 하나이상 선택된 ROW이고
            // 선택된 row중 phatom행이 있다는 것임. 
            // 즉 모든 ROW가 선택된 것인데
            // phatomRow만 선택되지 않은 상태인지만 체크하면 됨.
            if (dataGrid1.SelectedItems.Count == m_dtTableDet.Rows.Count - 1) {
                // The full copy keeps the table order, and the trailing entry row is then removed.
                // For example, 5 rows with 4 selected takes this branch.
                dtDetClone = m_dtTableDet.Copy();
                dtDetClone.Rows.RemoveAt(dtDetClone.Rows.Count - 1);
            } else {
                // A partial selection copies only the schema, then imports each selected row in
                // grid sort order. Each row is found by its KeyField2 value with Rows.Find, which
                // searches the table's primary key.
                dtDetClone = m_dtTableDet.Clone();
                foreach (System.Data.DataRowView view in dataGrid1.SortedSelectedItems) {
                    dtDetClone.ImportRow(m_dtTableDet.Rows.Find(view[m_dbDet.KeyField2]));
                }
            }
            return dtDetClone;
        }

        private bool IsValidSelectedEdit(string _title,bool _RenlevikTemp=false) {
            // Unlike IsValidDataCopy, this validator never selects everything. An empty selection,
            // or one holding only the entry row, is rejected with Str04308.
            m_dbDet.DeleteAllEmptyRows(m_dtTableDet);
            #region UDI 체크
            if(GVar.ConfigDB.AddonRenlevik) {
                // This array is used only to reject an empty selection. The loop below reads a
                // fresh array of handles, so deselecting inside the loop does not change what it
                // iterates.
                int[] rowIndex = dataGrid1.GetSelectedRowHandles();
                if(rowIndex == null || rowIndex.Length == 0) { return false; }
                bool isEst = false;
                // With the Renlevik add-on, lines tied to a UDI are deselected. Each message is shown
                // at most once per call, because isEst is shared by both checks.
                foreach(int row in dataGrid1.GetSelectedRowHandles()) {
                    System.Data.DataRowView vr =(System.Data.DataRowView)dataGrid1.GetRow(row);
                    // UDI and supplier lines are only blocked when _RenlevikTemp is false. Shipped-UDI
                    // lines are blocked in every case.
                    if(!_RenlevikTemp) {
                        if(!string.IsNullOrEmpty(vr["udi"].ToString()) || !string.IsNullOrEmpty(vr["mdeqsuply"].ToString())) {
                            if(!isEst) {
                                isEst = true;
                                if(isEst) {
                                    System.Windows.MessageBox.Show("UDI 사용 중인 내역은 수정할 수 없습니다.");
                                }
                            }
                            dataGrid1.UnselectItem(row);
                        }
                    }
                    // A line with non-empty midx and seq is deselected when CheckStock_Udi reports
                    // shipped UDI stock for it.
                    if(!vr.Row["midx"].ToString().Equals("")&& !vr.Row["seq"].ToString().Equals("") && DbObject.SaleDetTable.CheckStock_Udi(GVar.Db,int.Parse(vr.Row["midx"].ToString()),int.Parse(vr.Row["seq"].ToString()))) {
                        if(!isEst) {
                            isEst = true;
                            if(isEst) {
                                System.Windows.MessageBox.Show("UDI 상품이 출고된 내역은 수정할 수 없습니다.");
                            }
                        }
                        dataGrid1.UnselectItem(row);
                    }
                }
            }
            #endregion
            if (MasterIndex == -1 || m_dtTableDet.Rows.Count <= 1) {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04308, _title);
                return false;
            }

            // CheckEditable must pass before the selection checks run.
            if (!CheckEditable(0, true, true)) {
                return false;
            }

            int newRowHandleIndex = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);
            if (dataGrid1.SelectedItems.Count == 0) {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04308, _title);
                return false;
            } else if (dataGrid1.SelectedItems.Count == 1 && dataGrid1.GetSelectedRowHandles()[0] == newRowHandleIndex) {
                MjLib.MsgBox.ShowInformation(J3Main.Properties.Resources.Str04308, _title);
                return false;
            }
            // The entry row is removed from the selection, which CopySelectedRows expects.
            dataGrid1.UnselectItem(newRowHandleIndex);

            return true;
        }

        /// <summary>
        /// Bulk-edits the selected lines through SaleDetMutilSaveWindow. It then marks the master
        /// updated, broadcasts a data change, and reloads the slip with focus on the same line.
        /// </summary>
        private bool MutilEdit() {
            #region 예외처리
            string title = J3Main.Properties.Resources.Str00055;
            if (!IsValidSelectedEdit(title)) {
                return false;
            }
            // The add-on steps run between validation and the count check, and the selection is
            // checked again after them.
            if (GVar.ConfigDB.AddonExpriation) {
                ExpriationExemptionT();
            }
            if (GVar.ConfigDB.AddonLotManage) {
                LotCodeExemptionT();
            }
            if (GVar.ConfigDB.AddonBelnenor) {
                this.LotNumExemptionT();
            }
            if(bAllalor2023) {
                AllalorExemptionT();
            }
            if (dataGrid1.SelectedItems.Count == 0) { return false; }
            // 멀티 수정의 경우 확인 창 표시.
            if (MjLib.MsgBox.ShowYesNo(string.Format(J3Main.Properties.Resources.Str04311, title, dataGrid1.SelectedItems.Count), title) == System.Windows.MessageBoxResult.No) {
                return false;
            }
            #endregion

            #region 로직
            System.Data.DataTable dtDetClone = CopySelectedRows();
            // The dialog gets a one-row copy of the master with its primary key set on KeyField,
            // plus the selected detail lines.
            System.Data.DataTable dtMstClone = m_dtTableMst.Clone();
            dtMstClone.ImportRow(m_dtRowMst);
            GVar.Db.CreateTablePrimaryKey(dtMstClone, new string[] { m_dbMst.KeyField });

            SaleDetMutilSaveWindow party = new SaleDetMutilSaveWindow(m_bizMode, dtMstClone, dtDetClone);
            party.Owner = this.Owner;

            if (party.ShowDialog() != true) {
                return false;
            }
            if (!m_isNewMaster) {
                UpdateMaster("data_updated");
            }
            SaleManageUC.SendDataChangedMsg(m_bizMode, 1);
            // The focused line's seq is remembered so RefreshDataTable can restore focus. The
            // value is -1 when there is no row or seq is DBNull.
            int selectedRow = -1;
            System.Data.DataRowView view = dataGrid1.GetRow(tableView1.FocusedRowHandle) as System.Data.DataRowView;
            if (view != null && view.Row["seq"] != System.DBNull.Value) {
                selectedRow = (int)view.Row["seq"];
            }
            RefreshDataTable(MasterIndex, selectedRow);
            #endregion
            return true;
        }

        /// <summary>
        /// Moves selected lines to another slip chosen in SaleMoveDialog. Besides the shared
        /// validation, it needs DEL permission and IsValidDeleteSelectedRows, because the lines are
        /// removed from this slip.
        /// </summary>
        private bool DetailsDateChange() {
            #region 예외처리
            string title = J3Main.Properties.Resources.Str00057;
            if (!IsValidSelectedEdit(title)) {
                return false;
            }
            if (!GVar.Auth.CheckAuth(this.GetType().Name, m_bizMode.ToString(), DbObject.AuthorityType.DEL, false)) {
                return false;
            }
            if (GVar.ConfigDB.AddonExpriation) {
                ExpriationExemptionT();
            }
            if (GVar.ConfigDB.AddonLotManage) {
                LotCodeExemptionT();
            }
            if (GVar.ConfigDB.AddonBelnenor) {
                this.LotNumExemptionT();
            }
            if(bAllalor2023) {
                AllalorExemptionT();
            }
            if (dataGrid1.SelectedItems.Count == 0) { return false; }
            if (!m_dbDet.IsValidDeleteSelectedRows(dataGrid1, MasterIndex)) {
                return false;
            }
            // 이동 확인.
            string title2;
            bool isMoveAll = false;
            // When every real line is selected, the move is a full move with its own prompt.
            // Otherwise the prompt states the number of lines.
            if (dataGrid1.SelectedItems.Count == m_dtTableDet.Rows.Count - 1) {
                title2 = J3Main.Properties.Resources.Str04309;
                isMoveAll = true;
            } else {
                title2 = string.Format(J3Main.Properties.Resources.Str04311, title, dataGrid1.SelectedItems.Count);
            }
            if (MjLib.MsgBox.ShowYesNo(title2, title) == System.Windows.MessageBoxResult.No) {
                return false;
            }
            #endregion

            #region 로직
            System.Data.DataTable dtDetMove = CopySelectedRows();

            SaleMoveDialog saleMoveDialog = new SaleMoveDialog(m_bizMode, m_dtTableMst, dtDetMove, isMoveAll, null);
            saleMoveDialog.Owner = this.Owner;

            if (saleMoveDialog.ShowDialog() != true) {
                return false;
            }
            int newMasterIndex = saleMoveDialog.NewMasterIndex;

            // The master is marked updated only when DeleteDetail2 returns a positive count and
            // the master is not new.
            if (DeleteDetail2() > 0) {
                if (!m_isNewMaster) {
                    UpdateMaster("data_updated");
                }
            }
            // The user can open the destination slip. If they decline after a full move, a new
            // empty slip is started, because this slip has no lines left.
            if (MjLib.MsgBox.ShowYesNo(J3Main.Properties.Resources.Str04310, J3Main.Properties.Resources.Str04312, true) == System.Windows.MessageBoxResult.Yes) {
                RefreshDataTable(newMasterIndex,-1);
            } else if (isMoveAll) {
                DoNewSlip(false);
            }

            #endregion

            return true;
        }

        private bool DetailsCutomerChange() {
            // When the form setting is false, the whole slip is selected, so the change applies to
            // every line unless the user has enabled line-by-line selection.
            bool isSelect = System.Convert.ToBoolean(m_cfgForm.GetValue("거래처변경시개별전표선택", false.ToString()));
            if(!isSelect) {
                dataGrid1.SelectAll();
            }

            #region 예외처리
            string title = J3Main.Properties.Resources.Str00056;
            if (!IsValidSelectedEdit(title)) {
                return false;
            }
            if (GVar.ConfigDB.AddonExpriation) {
                ExpriationExemptionT();
            }
            if (GVar.ConfigDB.AddonLotManage) {
                LotCodeExemptionT();
            }
            if(bAllalor2023) {
                AllalorExemptionT();
            }
            if (GVar.ConfigDB.AddonBelnenor) {
                this.LotNumExemptionT();
            }
            if (dataGrid1.SelectedItems.Count == 0) { return false; }

            // IsValidSlipType must pass. Otherwise a message is shown and nothing changes.
            if(!IsValidSlipType()) {
                MjLib.MsgBox.ShowInformation("반품/폐기 자료는 거래처 변경할 수 없습니다.", string.Empty);
                return false;
            }

            bool isMoveAll = false;
            // A full move skips the permission and delete checks. A partial move needs both,
            // because its lines are deleted from this slip afterwards.
            if (dataGrid1.SelectedItems.Count == m_dtTableDet.Rows.Count - 1) {
                isMoveAll = true;
            } else {
                // NOTE 전체 이동은 권한 상관없이 실행.(아래 SaleCustChangeDialog에서 전체 이동 방식으로 동작하는 것도 권한체크 안해줌.)
                if (!GVar.Auth.CheckAuth(this.GetType().Name, m_bizMode.ToString(), DbObject.AuthorityType.DEL, false)) {
                    return false;
                }
                if (!m_dbDet.IsValidDeleteSelectedRows(dataGrid1, MasterIndex)) {
                    return false;
                }
            }
            string msg2 = J3Main.Properties.Resources.Str04298;
            // With line-by-line selection, the generic Str04298 prompt is replaced by one that
            // states the line count.
            if(isSelect) {
            msg2 = string.Format(J3Main.Properties.Resources.Str04311, title, dataGrid1.SelectedItems.Count); // [{0}] {1}개 항목을 이동합니까?'
            }
            if (MjLib.MsgBox.ShowYesNo(msg2, title, false) == System.Windows.MessageBoxResult.No) {
                return false;
            }
            #endregion

            #region 로직
            System.Data.DataTable dtDetClone = CopySelectedRows();

            SaleCustChangeDialog saleCopyDialog = new SaleCustChangeDialog(m_bizMode, m_dtRowMst, dtDetClone, isMoveAll);
            saleCopyDialog.Owner = this.Owner;

            int newMasterIndex;
            if (saleCopyDialog.ShowDialog() != true) {
                return false;
            }
            newMasterIndex = saleCopyDialog.NewMasterIndex;
            // Local lines are deleted only for a partial move. A full move is handled by the
            // dialog itself.
            if(!isMoveAll) {
                if (DeleteDetail2() > 0) {
                    if (!m_isNewMaster) {
                        UpdateMaster("data_updated");
                    }
                }
            }
            // The screen always reloads to the slip the dialog returns.
            RefreshDataTable(newMasterIndex, -1);
            #endregion

            return true;
        }
        #endregion

        private void btnTest_Click(object sender, System.Windows.RoutedEventArgs e) {
            // Shows a progress dialog, blocks on a test message box, then closes the progress
            // dialog.
            MjWpfForms.ProgressDialog pd = new MjWpfForms.ProgressDialog();
            pd.Show(this.Owner, J3Main.Properties.Resources.Str04059, 1000);
            System.Windows.MessageBox.Show("test!");
            pd.Close();
        }

        private void RefreshAcntState() {
            // Does nothing unless the accounting DB is licensed. Without a master, the state is
            // treated as 0.
            if (!GVar.License.IsAcntDbLicensed) { return; }
            sbyte acntStat = 0;
            if (MasterIndex != -1 && m_dtRowMst != null) {
                // acnt_stat indexes three-element arrays, so it must be 0, 1 or 2.
                acntStat = System.Convert.ToSByte(m_dtRowMst["acnt_stat"]);
            }
            string[] acntviews = new string[3] { J3Main.Properties.Resources.Str00101, J3Main.Properties.Resources.Str04313, J3Main.Properties.Resources.Str04314};
            System.Windows.Media.SolidColorBrush[] colors = new System.Windows.Media.SolidColorBrush[] { System.Windows.Media.Brushes.Red, System.Windows.Media.Brushes.Blue, System.Windows.Media.Brushes.Blue };
            lblAcntStat.Content = acntviews[acntStat];
            lblAcntStat.Foreground = colors[acntStat];
            // State 0 is red and offers the add button. States 1 and 2 are blue and offer the
            // delete button.
            if (acntStat == 0) {
                this.btnAcntAdd.Visibility = System.Windows.Visibility.Visible;
                this.btnAcntDel.Visibility = System.Windows.Visibility.Hidden;
            } else if (acntStat == 1) {
                this.btnAcntAdd.Visibility = System.Windows.Visibility.Hidden;
                this.btnAcntDel.Visibility = System.Windows.Visibility.Visible;
            } else {
                this.btnAcntAdd.Visibility = System.Windows.Visibility.Hidden;
                this.btnAcntDel.Visibility = System.Windows.Visibility.Visible;
            }
            // With the accounting license, the AcntAddYn permission overrides the add button's
            // visibility from the state logic above.
            if (GVar.License.IsAcntLicensed) {
                if (GVar.Auth.GetValue("AcntAddYn", DbObject.AuthorityType.VIEW_OR_USE)) {
                    this.btnAcntAdd.Visibility = System.Windows.Visibility.Visible;
                } else {
                    this.btnAcntAdd.Visibility = System.Windows.Visibility.Hidden;
                }
            }

        }
    }
}
