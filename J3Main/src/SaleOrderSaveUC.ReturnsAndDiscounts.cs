/*
 * Applies bulk edits and return-order handling to the sale order entry screen. Bulk edits cover
 * etc_price, percent or amount discounts, and order closing. Each bulk edit writes the new value
 * into every selected detail row and pushes it through UpdateDetail while a ProgressDialog counts
 * rows. The loop stops at the first rejected row and reverts it. When m_isNewMaster is false, the
 * master is refreshed at the end. Allalor add-on combo handlers save master fields only for saved
 * orders that are not being refreshed. Return orders are built by copying an existing order's
 * master and details with negated quantities and amounts, and the rows already inserted are
 * deleted if any detail fails.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.LookUp;
using J3Main.BaseClasses;
using J3Main.DbObject;
using J3Main.Modules;
using J3Main.UserControls;
using MjLib;
using MjWpfControls;
using MjWpfForms;

namespace J3Main
{
    /// <summary>
    /// 주문등록 및 수정하는 마스터 화면입니다.
    /// </summary>
    public partial class SaleOrderSaveUC : MdiChildCommon
    {
        #region 기타비용일괄변경 버튼 클릭 ***

        /// <summary>
        /// Calls IsValidChangePriceYn first, because that method also removes the trailing blank
        /// entry row from the selection. The confirmation then shows the count of rows that will
        /// actually be changed.
        /// </summary>
        private void btnChangeEtcPrice_Click(object sender, RoutedEventArgs e)
        {
            string _sTitle = "기타비용변경";

            if (!this.IsValidChangePriceYn(_sTitle)) return;

            if (MsgBox.ShowYesNo(string.Format(J3Main.Properties.Resources.Str04311, _sTitle, this.dataGrid1.SelectedItems.Count), _sTitle) == MessageBoxResult.No) return;

            // iRow is the row's position in m_dtTableDet, looked up again for each row and passed
            // to UpdateDetail.
            int iRow = -1;
            double dPrice = double.Parse(txtChangeEtcPrice.Text);

            ProgressDialog pd = new ProgressDialog();
            pd.Show(Application.Current.MainWindow, "기타비용일괄변경중...", this.dataGrid1.SelectedItems.Count);


            // Rows are processed in selection order. If UpdateDetail fails on, say, the third of
            // five rows, the first two keep the new etc_price, the third is reverted and the last
            // two are never touched.
            foreach (System.Data.DataRowView drv in this.dataGrid1.SelectedItems)
            {
                drv.Row["etc_price"] = dPrice;

                iRow = this.m_dtTableDet.Rows.IndexOf(drv.Row);

                if (!this.UpdateDetail(drv.Row, ConstantField.C_ETC_PRICE, iRow))
                {
                    // RejectChanges reverts every pending change on the row since its last
                    // AcceptChanges, not only etc_price.
                    drv.Row.RejectChanges();
                    break;
                }

                pd.Increase();
            }

            pd.Close();

            // A saved master gets UpdateMaster with the data-updated field even when the loop
            // stopped early on a failed row.
            if (!this.m_isNewMaster)
            {
                this.UpdateMaster(ConstantField.C_DATA_UPDATED);
            }

            // The input box is reset to 0 after every run, including a run that failed partway.
            txtChangeEtcPrice.Text = "0";
        }

        #endregion

        /// <summary>
        /// Deletes empty rows first so the row count reflects real data. The last row of
        /// m_dtTableDet is treated as the blank entry row, so a count of 1 or less means nothing
        /// has been entered yet.
        /// </summary>
        private bool IsValidChangePriceYn(string _sTitle)
        {
            this.m_dbDet.DeleteAllEmptyRows(this.m_dtTableDet);

            if (this.MasterIndex == -1 || this.m_dtTableDet.Rows.Count <= 1)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04308, _sTitle);
                return false;
            }

            if (!this.CheckEditable(false)) return false;

            // The last list index is converted to a grid row handle because selection checks and
            // UnselectItem work with handles, not table indexes.
            int iBlankRowHandle = this.dataGrid1.GetRowHandleByListIndex(this.m_dtTableDet.Rows.Count - 1);

            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04308, _sTitle);

                return false;
            }

            // A selection made up only of the blank entry row counts as no selection.
            if (this.dataGrid1.SelectedItems.Count == 1 && this.dataGrid1.GetSelectedRowHandles()[0] == iBlankRowHandle)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04308, _sTitle);

                return false;
            }

            // Removing the blank row from the selection keeps the bulk loops from writing values
            // into it.
            this.dataGrid1.UnselectItem(iBlankRowHandle);

            return true;
        }

        /// <summary>
        /// An event with no removed item is the control's first selection rather than a change from
        /// a previous value, so it is ignored.
        /// </summary>
        private void cmbPurchasetype_allalor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 0) return;

            // Runs only when the Allalor add-on is on, the screen is in SALE mode, and
            // m_iAllalorType is 1.
            if (GVar.ConfigDB.AddonAllalor && this.m_bizMode == BizMode.SALE && this.m_iAllalorType == 1)
            {
                // Index 0 is pushed back to the remembered m_iPurchasetype when that value is
                // nonzero. For example, with 2 stored, choosing 0 sets the index to 2. That fires
                // this handler again with index 2, which takes the else branch, saves if needed
                // and stores 2 again.
                if (this.cmbPurchasetype_allalor.SelectedIndex == 0)
                {
                    if (m_iPurchasetype != 0)       // 2023-06-09  구매자구분 Combo자동변경 때문에 이전 ComboIdx보관
                    {
                        cmbPurchasetype_allalor.SelectedIndex = m_iPurchasetype;
                    }
                    
                }
                else
                {
                    // On an unsaved order, the customer lookup is rerun. If the customer is
                    // flagged trade-stop and IsSaleStopYn confirms it, the screen is reset through
                    // btnNew and the method returns without remembering the new index.
                    if (this.MasterIndex == -1)          // 보조Customer바꾸기 1
                    {
                        if (this.fbCustomer.Text != "")
                        {
                            CustomerAfter();    // 수동실행하기

                            if ((bool)m_dtRowCust[ConstantField.C_TRADESTOP_YN])
                            {
                                if (DbObject.CustomersTable.IsSaleStopYn(fbCustomer.Text, true))
                                {
                                    ControlsUtil.PerformClick(btnNew);
                                    this.fbCustomer.Focus();
                                    return;
                                }
                            }
                        }
                    }
                    else if (MasterIndex != -1 && !this.m_isRefreshMaster)
                    {
                        // When ChangedAssign returns false, the handler returns before
                        // UpdateMaster runs and before m_iPurchasetype is updated.
                        if (!DbObject.TableBase.ChangedAssign(m_dtRowMst, ConstantField.C_PURCHASETYPE_ALLALOR, cmbPurchasetype_allalor.SelectedIndex))
                            return;

                        this.UpdateMaster(ConstantField.C_PURCHASETYPE_ALLALOR);
                    }

                    // Records the accepted index so a later switch back to 0 can be reverted to
                    // it.
                    m_iPurchasetype = cmbPurchasetype_allalor.SelectedIndex; // 2023-06-09  구매자구분 Combo자동변경 때문에 이전 ComboIdx보관
                }                
            }
        }


        
        private void dataGrid1_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// Shows a short floating notice when at least one row was closed; otherwise shows a
        /// blocking message box.
        /// </summary>
        private void btnDeadlineOrder_Click(object sender, RoutedEventArgs e)
        {
            if (DeallineDetail() > 0)
            {
                FloatMsg.Show("발주마감이 처리되었습니다.", this, false, 1000);
            }
            else
            {
                MessageBox.Show("[발주마감] 할 자료가 없거나\n이미 [발주마감] 처리가 완료 되었습니다.", "확인");
            }
        }

        /// <summary>
        /// Returns how many selected rows OrderDelivery reported as processed, or 0 when there is
        /// nothing to close or the user cancels.
        /// </summary>
        private int DeallineDetail()
        {
            bool existData = false;
            int iResult = 0;
            double dblR_afterqty = 0;

            // A missing master, or a table that holds only the blank row, ends the method before
            // any selection is made.
            if (this.MasterIndex == -1 || this.m_dtTableDet.Rows.Count <= 1) return 0;

            // 추가된 행을 선택했음
            bool bDeletedRow;                                          // 데이터삭제를 원함
            // SelectRowsToDelete sets up the grid selection and reports through bDeletedRow. A
            // false return from it ends the method with 0.
            if (!J3Main.DbObject.TableBase.SelectRowsToDelete(this.dataGrid1, this.m_dtTableDet, out bDeletedRow, true, m_dbDet.KeyField2)) return 0;


            //데이터가 있는지 확인
            foreach (System.Data.DataRowView drv in dataGrid1.SelectedItems)
            {
                // The remaining quantity is qty minus out_tot_qty. For example, qty 10 with 7
                // already out leaves 3, so the row qualifies. This first pass only looks for one
                // qualifying row before the user is asked to confirm.
                dblR_afterqty =Convert.ToDouble(drv.Row["qty"]) - Convert.ToDouble(drv.Row["out_tot_qty"]);

                if (dblR_afterqty > 0)
                {
                    existData = true;
                    break;
                }
            }


            if (!existData)
            {
                return 0;
            }
            else
            {
                if (MsgBox.ShowYesNo("정말 발주마감을 처리하시겠습니까?"
                    , "발주마감", false) == MessageBoxResult.No)
                {
                    // Only when bDeletedRow is set is the selection cleared on cancel. Otherwise
                    // the user's own selection is left as it was.
                    if(bDeletedRow) this.dataGrid1.UnselectAll();  // 취소했으므로 추가된 행의 선택을 취소
                    return 0;
                }



                bool bl_Row = false;

                foreach (System.Data.DataRowView drv in dataGrid1.SelectedItems)
                {
                    // Each selected row is checked again. A row with qty 10 and out_tot_qty 10 has
                    // a remainder of 0 and is skipped. A row with a remainder of 3 gets an
                    // OrderCancel delivery of 3 dated today.
                    dblR_afterqty = Convert.ToDouble(drv.Row[ConstantField.C_QTY]) - Convert.ToDouble(drv.Row[ConstantField.C_OUT_TOT_QTY]);

                    if (dblR_afterqty > 0)
                    {
                        bl_Row = m_dbDet.OrderDelivery(drv.Row, dblR_afterqty, OrderProceedType.OrderCancel, DateTime.Today,
                                                         string.Empty, 0, 0, false, true) > 0;

                        // A row counts as closed only when OrderDelivery returns more than 0. Rows
                        // that fail are not counted and do not stop the loop.
                        if (bl_Row) iResult = iResult + 1;
                    }
                }

                return iResult;
            }
        }
        #region cmbReturnyn_allalor_SelectionChanged - 반품유무 콤보박스 값 변경 시점 ***

        /// <summary>
        /// 반품유무 콤보박스 값 변경 시점입니다.
        /// </summary>
        private void cmbReturnyn_allalor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An event with no removed item is the first selection and is ignored, as in the
            // purchase-type handler.
            if (e.RemovedItems.Count == 0) return;

            if (GVar.ConfigDB.AddonAllalor && m_bizMode == BizMode.SALE)
            {
                // On an unsaved order, the return-search button is enabled for every index except
                // 0.
                if (this.MasterIndex == -1)
                {
                    if (this.cmbReturnyn_allalor.SelectedIndex == 0) this.btn_Return_Find.IsEnabled = false;
                    else this.btn_Return_Find.IsEnabled = true;
                }

                // A saved order that is not being refreshed saves the new index into the master.
                // Nothing is written when ChangedAssign reports no change.
                if (MasterIndex != -1 && !this.m_isRefreshMaster)
                { 
                    if (!DbObject.TableBase.ChangedAssign(m_dtRowMst, ConstantField.C_RETURNYN_ALLALOR, cmbReturnyn_allalor.SelectedIndex))
                        return;

                    this.UpdateMaster(ConstantField.C_RETURNYN_ALLALOR);
                }
            }
        }

        #endregion

        #region btn_Return_Find_Click - 반품검색 버튼 클릭 시점 ***

        private void btn_Return_Find_Click(object sender, RoutedEventArgs e)
        {
            // Both options are read from form settings as the strings True or False. Any other
            // stored text counts as false.
            bool keepSearch = this.m_cfgForm.GetValue("전표검색거래처유지", "False") == "True";
            bool keepWindow = this.m_cfgForm.GetValue("검색창유지", "False") == "True";
            if (m_bizMode == BizMode.SALE)
            {
                // Modal path: the find window is filtered by the current customer only when one is
                // selected and keepSearch is on; otherwise customer 0 is passed. A confirmed
                // result with a positive master index loads that order into this screen.
                if (!keepWindow)
                {
                    SaleOrderFindWindow frmFind;

                    if (fbCustomer.Code == string.Empty || !keepSearch) frmFind = new SaleOrderFindWindow(this.m_bizMode, 0, this.m_iCustType, true);
                    else frmFind = new SaleOrderFindWindow(this.m_bizMode, this.fbCustomer.GetCodeToInt(), this.m_iCustType, true);

                    frmFind.Owner = this.Owner;

                    if (frmFind.ShowDialog() == true && frmFind.ResultMasterIdx > 0)
                    {
                        this.RefreshDataTable(frmFind.ResultMasterIdx, true);
                        this.dataGrid1.Focus();
                    }
                }
                else
                {
                    // Modeless path: an already open find window is looked up by type and by the
                    // bizMode name, so one window is reused per mode.
                    Window existWindow = ControlsUtil.GetExistWindow(typeof(SaleOrderFindWindow), m_bizMode.ToString());

                    //찾기창이 열려있지 않으면 화면을 연다
                    if (existWindow == null)
                    {
                        if (fbCustomer.Code == string.Empty || !keepSearch) existWindow = new SaleOrderFindWindow(this.m_bizMode, 0, this.m_iCustType, true);
                        else existWindow = new SaleOrderFindWindow(this.m_bizMode, this.fbCustomer.GetCodeToInt(), this.m_iCustType, true);

                        existWindow.Show();
                    }
                    //찾기창이 이미 열려있고 커서가 다른 거래처에 있다면 찾기창의 거래처를 이동시킨다
                    else
                    {
                        if (fbCustomer.Code != string.Empty)
                        {
                            // An open window is moved to the current customer only when a customer
                            // code is present and keepSearch is on. With the Allalor add-on, the
                            // customer type is always passed along.
                            if (keepSearch) ((SaleOrderFindWindow)existWindow).ChangeCustomer(fbCustomer.GetCodeToInt(), fbCustomer.Text);
                        }
                        if (GVar.ConfigDB.AddonAllalor) ((SaleOrderFindWindow)existWindow).ChangeCustType_Allalor(this.m_iCustType);

                        existWindow.Focus();
                    }
                }
            }
        }

        #endregion


        #region GetRetrunIdx - 반품주문 마스터 생성 (master인덱스 구하기) ***

        /// <summary>
        /// 반품주문을 생성하고 중딴을 넘긴다.
        /// </summary>
        /// <param name="_iMidx">반품주문서의 마스터인덱스를 받음</param>
        /// <returns>마스터인덱스 반환</returns>
        private int GetRetrunIdx(int _iMidx)
        {
            // Builds a return order from order _iMidx and returns the new master index, or -1 on
            // any failure. The master is inserted before the details because each detail row
            // copies its midx.
            int iNewRetruenMidx = -1;
            
            if (_iMidx == -1) return -1;

            string lsSql = string.Empty;
            System.Data.DataTable ltMstDetList;

            // The join returns one row per detail, each holding both master and detail columns,
            // ordered by seq. Any row can supply the master fields, and the first one is used.
            lsSql = "SELECT m.*, b.* FROM sale_ord_m AS m";
            lsSql += " INNER JOIN sale_ord_d AS b ON m.midx = b.midx";
            lsSql += " WHERE";
            lsSql += " m.midx = " + _iMidx.ToString(); ;
            lsSql += " ORDER BY b.seq";
            ltMstDetList = GVar.Db.GetDataTable(lsSql, true, false);

            if(ltMstDetList == null) return -1;
            if(ltMstDetList.Rows.Count == 0) return -1;

            // One timestamp is taken for the whole return order and passed to both the master and
            // the detail exports.
            DateTime d_NowDate = DateTime.Now;
            System.Data.DataRow _dtRowMst = null;
            DbObject.TableBase _dbMst = new DbObject.SaleOrderMstTable(GVar.Db, BizMode.SALE);
            System.Data.DataTable _dtTableMst = GVar.Db.GetEmptyDataTable(_dbMst.TableName);

            _dtRowMst = _dbMst.GetNewRow(_dtTableMst) as System.Data.DataRow;

            iNewRetruenMidx =  this.ExportToOrdMaster_Return(_dbMst, _dtRowMst, ltMstDetList.Rows[0], d_NowDate);

            // A failed master insert returns at once with nothing to roll back, since no detail
            // has been written yet.
            if (iNewRetruenMidx == -1) return iNewRetruenMidx;

            J3Main.DbObject.TableBase _dbDet = null;
            System.Data.DataTable _dtTableDet = null;

            _dbDet = new DbObject.SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);
            _dtTableDet = GVar.Db.GetEmptyDataTable(_dbDet.TableName);

            foreach (System.Data.DataRow ltRow in ltMstDetList.Rows)
            {
                System.Data.DataRow _dtRowDet = _dbDet.GetNewRow(_dtTableDet); ;

                // On the first failed detail, OrdDelRollBack removes the new master and whatever
                // details were already inserted, and -1 is returned.
                if (!this.ExportToOrdDetail_Return(ltRow, _dtRowDet, _dtRowMst, _dbDet, d_NowDate))
                {
                    this.OrdDelRollBack(iNewRetruenMidx);
                    return -1;
                }
            }

            return iNewRetruenMidx;
        }

        #endregion
        #region ExportToOrdMaster_Return - 반품주문 마스터 생성 ***

        /// <summary>
        /// 반품주문의 행을 생성하고 마스터인덱스를 반환한다.
        /// </summary>
        /// <returns>마스터인덱스를 반환</returns>
        private int ExportToOrdMaster_Return(DbObject.TableBase _dbMst, System.Data.DataRow _dtRowMst, System.Data.DataRow _nRow_Ord, DateTime _destDate)
        {
            // The order date takes the full timestamp while the delivery date is today with no
            // time. Route, input type and order state start at 0, and the return flag is set to 1.
            // Customer codes, remarks and consignee/shipping fields are copied from the source
            // order.
            _dtRowMst[ConstantField.C_ORDDATE] = _destDate;
            _dtRowMst[ConstantField.C_DELIVERYDATE] = DateTime.Today;
            _dtRowMst[ConstantField.C_ROUTE] = 0;
            _dtRowMst[ConstantField.C_CCODE] = _nRow_Ord[ConstantField.C_CCODE];
            _dtRowMst[ConstantField.C_OCODE] = _nRow_Ord[ConstantField.C_OCODE];
            _dtRowMst[ConstantField.C_INPUT_TYPE] = 0;
            _dtRowMst[ConstantField.C_ORDSTATE] = 0;
            _dtRowMst[ConstantField.C_RETURNYN_ALLALOR] = 1;
            _dtRowMst[ConstantField.C_DATA_CREATOR] = GVar.LoginUser.UserCode;
            _dtRowMst[ConstantField.C_DATA_UPDATER] = GVar.LoginUser.UserCode;

            _dtRowMst[ConstantField.C_REMARKS] = _nRow_Ord[ConstantField.C_REMARKS];
            _dtRowMst[ConstantField.C_CONSIGNEE_NAME] = _nRow_Ord[ConstantField.C_CONSIGNEE_NAME];
            _dtRowMst[ConstantField.C_CONSIGNEE_ZIPCODE] = _nRow_Ord[ConstantField.C_CONSIGNEE_ZIPCODE];
            _dtRowMst[ConstantField.C_CONSIGNEE_ADDR_M] = _nRow_Ord[ConstantField.C_CONSIGNEE_ADDR_M];
            _dtRowMst[ConstantField.C_CONSIGNEE_ADDR_D] = _nRow_Ord[ConstantField.C_CONSIGNEE_ADDR_D];
            _dtRowMst[ConstantField.C_CONSIGNEE_TELNO] = _nRow_Ord[ConstantField.C_CONSIGNEE_TELNO];
            _dtRowMst[ConstantField.C_CONSIGNEE_HPNO] = _nRow_Ord[ConstantField.C_CONSIGNEE_HPNO];
            _dtRowMst[ConstantField.C_TRANSPORT_MSG] = _nRow_Ord[ConstantField.C_TRANSPORT_MSG];
            _dtRowMst[ConstantField.C_TRACKING_NUMBER] = _nRow_Ord[ConstantField.C_TRACKING_NUMBER];
            _dtRowMst[ConstantField.C_FREIGHT_TERM] = _nRow_Ord[ConstantField.C_FREIGHT_TERM];

            // The row must pass IsValidInput before InsertRow runs; either failure returns -1
            // without an insert.
            if (!_dbMst.IsValidInput(SaveMode.ADDNEW, _dtRowMst))
            {
                return -1;
            }
            if (!_dbMst.InsertRow(_dtRowMst, true))
            {
                return -1;
            }

            // midx is read back from the row after InsertRow, so the cast expects InsertRow to
            // have filled it with an int.
            return (int)_dtRowMst["midx"];
        }

        #endregion
        #region ExportToOrdDetail_Return - 반품주문 상세 생성 ***

        /// <summary>
        /// 생성할 주문서행의 정보를 DataRow형태로 반환한다.
        /// </summary>
        /// <param name="_nRow">카운트 주문서의 행</param>
        /// <param name="_dtRowOrdMst">주문서 마스터 행</param>
        /// <param name="_dbOrdDet">반품주문서의 상세 객체</param>
        /// <param name="_destDate">일자</param>
        /// <returns>반품주문서의 상세 행</returns>
        private bool ExportToOrdDetail_Return(System.Data.DataRow _nRow, System.Data.DataRow _dtRowOrdDet, System.Data.DataRow _dtRowOrdMst, DbObject.TableBase _dbOrdDet, DateTime _destDate)
        {
            
            // Each copied detail keeps the source seq but points to the new master. Quantities and
            // amounts are negated while the unit price is kept. For example, qty 5 with tot_amt
            // 50000 becomes -5 and -50000 at the same price.
            _dtRowOrdDet["midx"] = _dtRowOrdMst["midx"];
            _dtRowOrdDet["seq"] = _nRow["seq"];
            _dtRowOrdDet["pcode"] = _nRow["pcode"];
            _dtRowOrdDet["pname"] = _nRow["pname"];
            _dtRowOrdDet["pnorm"] = _nRow["pnorm"];
            // The direct (double) casts require these source columns to be non-null doubles. A
            // DBNull value would throw here instead of returning false.
            _dtRowOrdDet["qty"] = (double)_nRow["qty"] * -1;
            _dtRowOrdDet["price"] = _nRow["price"];
            _dtRowOrdDet["sup_amt"] = (double)_nRow["sup_amt"] * -1;
            _dtRowOrdDet["vat"] = (double)_nRow["vat"] * -1;
            _dtRowOrdDet["dc"] = (double)_nRow["dc"] * -1;
            _dtRowOrdDet["tot_amt"] = (double)_nRow["tot_amt"] * -1;
            _dtRowOrdDet["tax_type"] = _nRow["tax_type"];
            _dtRowOrdDet["box_qty"] = (double)_nRow["box_qty"] * -1;
            _dtRowOrdDet["bowl_qty"] = (double)_nRow["bowl_qty"] * -1;
            _dtRowOrdDet["pce_qty"] = (double)_nRow["pce_qty"] * -1;
            _dtRowOrdDet["remarks"] = "";
            _dtRowOrdDet["input_type"] = DataInputPath.NONE;
            // midx_cnt_retrun and seq_cnt_retrun record the source order's midx and seq on each
            // return line.
            _dtRowOrdDet["midx_cnt_retrun"] = _nRow["midx"];
            _dtRowOrdDet["seq_cnt_retrun"] = _nRow["seq"];
            _dtRowOrdDet["data_creator"] = GVar.LoginUser.UserCode;
            _dtRowOrdDet["data_updater"] = GVar.LoginUser.UserCode;

            if (!_dbOrdDet.IsValidInput(SaveMode.ADDNEW, _dtRowOrdDet))
            {
                return false;
            }

            // The detail is inserted against the master row it belongs to.
            if (!_dbOrdDet.InsertRow(_dtRowOrdDet, _dtRowOrdMst, true, false))
            {
                return false;
            }

            return true;
        }

        #endregion
        #region OrdDelRollBack - 반품주문 생성 실패시 롤백 ***

        /// <summary>
        /// Deletes the details of master _iNidx one by one by midx and seq. The master itself is
        /// removed only after a fresh count shows no details left under it.
        /// </summary>
        private void OrdDelRollBack(int _iNidx)
        {
            string tcSql = string.Empty;
            bool tblEmpty = false;

            System.Data.DataTable tcDetList;

            //Detail 및 master 데이터를 찾는다
            tcSql = "SELECT b.midx, b.seq";
            tcSql += " FROM sale_ord_m AS a";
            tcSql += " INNER JOIN sale_ord_d AS b ON a.midx = b.midx";
            tcSql += " WHERE";
            tcSql = tcSql + " b.midx = " + _iNidx.ToString(); ;
            tcDetList = GVar.Db.GetDataTable(tcSql, true, false);

            // A null query result ends the method without deleting anything.
            if(tcDetList == null) return;
            if(tcDetList.Rows.Count == 0) tblEmpty = true;

            DbObject.SaleOrderMstTable dbM = new DbObject.SaleOrderMstTable(GVar.Db, BizMode.SALE);
            DbObject.SaleOrderDetTable dbD = new DbObject.SaleOrderDetTable(GVar.Db, BizMode.SALE, BelnenorMakeType.BASIC);

            // When the join finds no detail rows, only an empty master can remain. It is deleted
            // if sale_ord_d really has no rows for this midx.
            if (tblEmpty)
            {
                //DETAIL 행이 없는데 지울 매출마스터에 Detail행이 데이터가 남아있지 않으면 Master행을 지운다.
                int Rcountm = GVar.Db.GetRowCount("sale_ord_d", "midx = " + _iNidx.ToString(), true);

                if (Rcountm == 0) dbM.DeleteEmptyMaster(_iNidx);
                return;
            }

            // 입력된 것들을 삭제한다
           for (int i = 0; i < tcDetList.Rows.Count; i++)
            {
                dbD.DeleteRow(_iNidx.ToString(), tcDetList.Rows[i]["seq"].ToString(), true);
            }

            //DETAIL 행을 지운 마지막에 지울 매출마스터에 Detail행이 데이터가 남아있지 않으면 Master행을 지운다.
           int Rcount = GVar.Db.GetRowCount("sale_ord_d", "midx = " + _iNidx.ToString(), true);

           if (Rcount == 0) dbM.DeleteEmptyMaster(_iNidx);
           GVar.Db.ExecuteNonQuerySilent(tcSql);
        }

        #endregion


        /// <summary>
        /// The return code can be edited only on a saved order whose return combo is at index 1. In
        /// every other case the editor is closed so the cell keeps its value.
        /// </summary>
        private void GridColumn_returncode_Validate(object sender, GridCellValidationEventArgs e)
        {
            if (MasterIndex == -1)
            {
                dataGrid1.View.HideEditor();    // 값 변경이 안되도록 처리
                return;
            }

            if (cmbReturnyn_allalor.SelectedIndex != 1)       // 반품주문자료아닌
            {
                System.Windows.MessageBox.Show("반품주문자료인 경우에만 입력가능합니다.", J3Main.Properties.Resources.Str01055);
                dataGrid1.View.HideEditor();    // 값 변경이 안되도록 처리
                return;
            }

            DataRowView drv = (DataRowView)e.Row;

            // The typed text seeds the find window; a null value is passed as an empty string.
            FindWindowParamsBase param = new AllalorSaleOrdRCateFindWindow.Params(e.Value == null ? string.Empty : e.Value.ToString());
            System.Data.DataRow r = J3Main.DbObject.TableBase.ShowFindWindow(new J3Main.DbObject.AllalorRcTable.DataFind(), param, Window.GetWindow(this));
            // When a row is picked, the editor shows its name while the data row stores its code
            // in the return-code field.
            if (r != null)
            {
                dataGrid1.View.ActiveEditor.EditValue = r[ConstantField.C_NAME];
                drv.Row[ConstantField.C_RETURNCODE_ALLALOR] = r[ConstantField.C_CODE];
                return;
            }

            // When nothing is picked, the editor is closed, and if Enter was pressed the focus
            // stays on this cell.
            dataGrid1.View.HideEditor();    // 값 변경이 안되도록 처리

            if (dataGrid1.IsEnterKeyPressed) dataGrid1.StayCurrentCell(e);
        }


        #region ButtonEditSettings_DefaultAllalorButtonClick - value값, 직접입력창 닫기 ***

        private void ButtonEditSettings_DefaultAllalorButtonClick(object sender, RoutedEventArgs e)
        {
            // BeginInvoke runs CellAllalorButtonClick after the current button-click handling has
            // finished, rather than inside it.
            Dispatcher.BeginInvoke(new Action(CellAllalorButtonClick));
        }

        private void CellAllalorButtonClick()
        {
            if (MasterIndex == -1) return;
            if (dataGrid1.View.ActiveEditor == null) return;


            // Both paths end with an empty editor value. An empty value is first set to 1, so the
            // final assignment always replaces a non-empty value.
            if (dataGrid1.View.ActiveEditor.EditValue == null || dataGrid1.View.ActiveEditor.EditValue.ToString() == string.Empty)
            {
                dataGrid1.View.ActiveEditor.EditValue = 1;
            }

            dataGrid1.View.ActiveEditor.EditValue = string.Empty;


            // When tableView1 has no active editor, the editor on dataGrid1.View is closed and
            // shown again.
            if (tableView1.ActiveEditor == null)
            {
                dataGrid1.View.CloseEditor();
                dataGrid1.View.ShowEditor();
            }
        }

        #endregion



        #region btnChangeTotalDcP1_Click - 전체변경 - [%] 클릭 시점 ***

        /// <summary>
        /// 주문서 전체 수정하기 - [전체 DC 변경] - [%] 옵션
        /// </summary>
        private void btnChangeTotalDcP1_Click(object sender, RoutedEventArgs e)
        {
            // Whole-order percent discount: IsValidChangeDcYn with type 0 selects every row except
            // the blank entry row. Percentages of 0 or less are refused.
            string _sTitle = "[전체%할인]";

            if (!this.IsValidChangeDcYn(_sTitle, 0)) return;

            double dPercent = double.Parse(txtChangeTotalDcP1.Text);
            if (dPercent <= 0)
            {
                MessageBox.Show("할인율이 잘못되었습니다.", "확인");
                this.txtChangeTotalDcP1.Focus();
                return;
            }

            if (MsgBox.ShowYesNo(string.Format(J3Main.Properties.Resources.Str04311, _sTitle, this.dataGrid1.SelectedItems.Count), _sTitle) == MessageBoxResult.No) return;


            AllalorChangeDc(dPercent, 0);

            this.txtChangeTotalDcP1.Text = "0";
        }
        #endregion
        #region btnChangeTotalDcP2_Click - 전체변경 - [금액] 클릭 시점 ***

        /// <summary>
        /// 주문서 전체 수정하기 - [전체 DC 변경] - [금액] 옵션
        /// </summary>
        private void btnChangeTotalDcP2_Click(object sender, RoutedEventArgs e)
        {
            // Whole-order amount discount: only 0 is refused, so negative amounts are accepted.
            // The same amount is set on every row rather than split, so 1000 over three rows gives
            // each row a dc of 1000.
            string _sTitle = "[전체금액할인]";

            if (!this.IsValidChangeDcYn(_sTitle, 0)) return;

            double dAmount = double.Parse(txtChangeTotalDcP2.Text);

            if (dAmount == 0)
            {
                MessageBox.Show("0이 아닌 할인액을 입력하여 주십시오.", "확인");
                txtChangeTotalDcP2.Focus();
                return;
            }

            if (MsgBox.ShowYesNo(string.Format(J3Main.Properties.Resources.Str04311, _sTitle, this.dataGrid1.SelectedItems.Count), _sTitle) == MessageBoxResult.No) return;

            AllalorChangeDc(dAmount, 1);

            this.txtChangeTotalDcP2.Text = "0";
        }
        #endregion

        #region btnChangeSelDcP1_Click - 개별변경 - [%] 클릭 시점 ***

        /// <summary>
        /// 주문서 개별 수정하기 - [개별 DC 변경] - [%] 옵션
        /// </summary>
        private void btnChangeSelDcP1_Click(object sender, RoutedEventArgs e)
        {
            // Selected-rows variant of the percent discount: the user's selection is validated
            // instead of selecting all rows.
            string _sTitle = "[개별%할인]";

            if (!this.IsValidChangeDcYn(_sTitle, 1)) return;         // 2023-04-20    1 - 개별옵션

            double dPercent = double.Parse(txtChangeSelDcP1.Text);
            if (dPercent <= 0)
            {
                MessageBox.Show("할인율이 잘못되었습니다.", "확인");
                this.txtChangeSelDcP1.Focus();
                return;
            }

            if (MsgBox.ShowYesNo(string.Format(J3Main.Properties.Resources.Str04311, _sTitle, this.dataGrid1.SelectedItems.Count), _sTitle) == MessageBoxResult.No) return;

            AllalorChangeDc(dPercent, 0);

            this.txtChangeSelDcP1.Text = "0";

        }
        #endregion
        #region btnChangeSelDcP2_Click - 개별변경 - [금액] 클릭 시점 ***

        /// <summary>
        /// 주문서 개별 수정하기 - [개별 DC 변경] - [금액] 옵션
        /// </summary>
        private void btnChangeSelDcP2_Click(object sender, RoutedEventArgs e)
        {
            // Selected-rows variant of the amount discount: 0 is refused, and each selected row
            // receives the full amount.
            string _sTitle = "[개별금액할인]";

            if (!this.IsValidChangeDcYn(_sTitle, 1)) return;     // 2023-04-20     1 - 개별옵션

            double dMoney = double.Parse(txtChangeSelDcP2.Text);

            if (dMoney == 0)
            {
                MessageBox.Show("0이 아닌 할인액을 입력하여 주십시오.", "확인");
                txtChangeSelDcP2.Focus();
                return;
            }

            if (MsgBox.ShowYesNo(string.Format(J3Main.Properties.Resources.Str04311, _sTitle, this.dataGrid1.SelectedItems.Count), _sTitle) == MessageBoxResult.No) return;

            AllalorChangeDc(dMoney, 1);

            this.txtChangeSelDcP2.Text = "0";
        }
        #endregion

        #region IsValidChangeDcYn - Sel여부 - 개별일 때 콜 한다 - 1 - 개별옵션 확인***

        /// <summary>
        /// 선택되었는가 확인 및 Blank포함확인
        /// </summary>
        private bool IsValidChangeDcYn(string _sTitle, int _iType = 0)
        {
            // Type 0 skips DeleteAllEmptyRows and CheckEditable, then selects all rows and drops
            // the last one, which is the blank entry row. Any other type uses the same checks as
            // IsValidChangePriceYn on the current selection.
            if (_iType == 0)
            {
                if (this.MasterIndex == -1 || this.m_dtTableDet.Rows.Count <= 1)
                {
                    MsgBox.ShowInformation("아직 입력된 내용이 없습니다.", _sTitle);
                    return false;
                }

                // SelectAll replaces whatever the user had selected, so the whole-order buttons
                // ignore the current selection.
                this.dataGrid1.SelectAll();

                int iBlankRowHandle = dataGrid1.GetRowHandleByListIndex(m_dtTableDet.Rows.Count - 1);
                dataGrid1.UnselectItem(iBlankRowHandle);
                return true;
            }

            this.m_dbDet.DeleteAllEmptyRows(this.m_dtTableDet);

            if (this.MasterIndex == -1 || this.m_dtTableDet.Rows.Count <= 1)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04308, _sTitle);
                return false;
            }

            if (!this.CheckEditable(false)) return false;

            int iBlankRowHandle2 = this.dataGrid1.GetRowHandleByListIndex(this.m_dtTableDet.Rows.Count - 1);

            if (this.dataGrid1.SelectedItems.Count == 0)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04308, _sTitle);
                return false;
            }

            if (this.dataGrid1.SelectedItems.Count == 1 && this.dataGrid1.GetSelectedRowHandles()[0] == iBlankRowHandle2)
            {
                MsgBox.ShowInformation(J3Main.Properties.Resources.Str04308, _sTitle);
                return false;
            }

            this.dataGrid1.UnselectItem(iBlankRowHandle2);

            return true;
        }

        #endregion

        /// <summary>
        /// Writes a discount into C_DC of each selected row, where type 0 treats _dDC as a percent
        /// and type 1 as a fixed amount. Each row goes through UpdateDetail, and the loop stops on
        /// the first failure after reverting that row.
        /// </summary>
        private void AllalorChangeDc(double _dDC, int _iType)       //type 0 - %, 1 - 금액
        {
            int iRow = -1;
            ProgressDialog pd = new ProgressDialog();
            pd.Show(Application.Current.MainWindow, "할인일괄변경중...", this.dataGrid1.SelectedItems.Count);

            if (_iType == 0)
            {
                double dCalcDc = 0;

                foreach (System.Data.DataRowView drv in this.dataGrid1.SelectedItems)
                {
                    // The percent discount is based on sup_amt + vat + the row's dc as originally
                    // loaded. That base is rounded to OptAmtDecNum places with ties away from
                    // zero. For example, 9000 + 900 + 100 at 10% gives 1000. Because the original
                    // dc version is read, running the same percent twice before saving does not
                    // build on the first result.
                    dCalcDc = Math.Round((
                                   (double)drv.Row[ConstantField.C_SUP_AMT]
                                 + (double)drv.Row[ConstantField.C_VAT]
                                 + (double)drv.Row[ConstantField.C_DC, DataRowVersion.Original])
                                 * (_dDC / 100), GVar.ConfigDB.OptAmtDecNum, MidpointRounding.AwayFromZero);

                    // DiscountRoundUpDown applies one more rounding step to the computed discount
                    // before it is stored.
                    dCalcDc = DbObject.FnPrice.DiscountRoundUpDown(dCalcDc);     // 2023-09-11
                    drv.Row[ConstantField.C_DC] = dCalcDc;

                    iRow = this.m_dtTableDet.Rows.IndexOf(drv.Row);

                    if (!this.UpdateDetail(drv.Row, ConstantField.C_DC, iRow))
                    {
                        drv.Row.RejectChanges();
                        break;
                    }

                    pd.Increase();
                }
            }
            else
            {
                foreach (System.Data.DataRowView drv in this.dataGrid1.SelectedItems)
                {
                    // In amount mode the value is written as given, with no rounding and no
                    // relation to the row's totals.
                    drv.Row[ConstantField.C_DC] = _dDC;

                    iRow = this.m_dtTableDet.Rows.IndexOf(drv.Row);

                    if (!this.UpdateDetail(drv.Row, ConstantField.C_DC, iRow))
                    {
                        drv.Row.RejectChanges();
                        break;
                    }

                    pd.Increase();
                }
            }

            pd.Close();

            // As in the etc_price change, a saved master is refreshed once after the loop,
            // including after an early stop.
            if (!this.m_isNewMaster)
            {
                this.UpdateMaster(ConstantField.C_DATA_UPDATED);
            }
        }
    }
}
